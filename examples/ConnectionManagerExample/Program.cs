// The host program's part: it creates the domain objects, opens the SCADA Connection Manager until the user
// cancels, and prints the connections after each close.
namespace ConnectionManagerExample {
    using System;
    using System.Collections;
    using System.Windows.Forms;
    using Syrofen.Framework.Application;
    using Syrofen.Framework.Windows.Forms.Library;
    using Syrofen.ScadaDomain;
    using Syrofen.ScadaDomain.Forms;

    /// <summary>
    /// Supplies the application model passed to ConnectionManager.Initialize; Description returns
    /// the object itself, and HelpFile gives a bare file name with no directory.
    /// </summary>
    class HostApplication : IApplicationModel, IApplicationHelpInformation {
        public object Description { get { return this; } }
        public string HelpFile { get { return "ScadaConnect.chm"; } }
    }

    /// <summary>
    /// Writes each message to the console behind a "log: " prefix; one instance is handed to every
    /// dialog the loop opens.
    /// </summary>
    class ConsoleLogger : ISCADALogger {
        public void LogMessage(string message) {
            Console.WriteLine("log: " + message);
        }
    }

    static class Program {
        [STAThread]
        static void Main() {
            // The same manager is passed to every dialog and printed after each close, so whatever
            // a dialog leaves in its list carries into the next pass.
            ScadaConnectionManager manager = new ScadaConnectionManager();
            ISCADALogger logger = new ConsoleLogger();
            // Runs once, before the first dialog is created.
            ConnectionManager.Initialize(new HostApplication());
            DialogResult result;
            // Repeats until a dialog closes with Cancel; any other result, such as OK, prints the
            // list and opens a fresh dialog.
            do {
                // A new dialog each pass; the using block disposes it as soon as ShowDialog
                // returns, before the list is printed.
                using (ConnectionManager dialog = new ConnectionManager(manager, logger)) {
                    result = dialog.ShowDialog();
                }
                Console.WriteLine(result);
                // Hashtable enumeration order is not defined, so connections may print in any
                // order; a value that does not implement IEditNamable makes the cast throw
                // InvalidCastException.
                foreach (DictionaryEntry entry in manager.ScadaConnectionList) {
                    IScadaConnection connection = (IScadaConnection)entry.Value;
                    Console.WriteLine("  {0}: {1} | {2} | {3} | date/time {4} {5} | field name {6} {7}",
                        ((IEditNamable)connection).Name, connection.DatasourceType, connection.PersistedConnectionString,
                        connection.DataSourcePath, connection.DateTimeSQLPrefix, connection.DateTimeSQLSuffix,
                        connection.FieldnameSQLPrefix, connection.FieldnameSQLSuffix);
                    // Only CitectConnection entries get the extra line with server, user and
                    // period.
                    CitectConnection citect = connection as CitectConnection;
                    if (citect != null) {
                        Console.WriteLine("    server {0}, user {1}, period {2}", citect.ServerName, citect.UserName, citect.Period);
                    }
                }
            } while (result != DialogResult.Cancel);
        }
    }
}
