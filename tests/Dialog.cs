/*
 * Opens the Connection Manager form without blocking, with a logger that collects its messages in
 * a list. It also adds connections to the manager and reaches the form's fields and handlers by
 * name through reflection. Get and Call do the reflection, and Press, Select and TextOf are built
 * on top of them. Test parallelization is turned off for the whole assembly, so these tests run
 * one after another.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Syrofen.ScadaDomain;
using Syrofen.ScadaDomain.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ScadaDomain.Tests {
    /// <summary>
    /// Keeps each logged message, in order, so tests can assert on them.
    /// </summary>
    class ListLogger : List<string>, ISCADALogger {
        public void LogMessage(string message) {
            Add(message);
        }
    }

    /// <summary>
    /// The Connection Manager as the host opens it (shown, not modal), with its parts reached by name.
    /// </summary>
    static class Dialog {
        /// <summary>
        /// Covers both public and non-public instance members, so private designer fields and
        /// handlers can be found.
        /// </summary>
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        public static ConnectionManager Open(ScadaConnectionManager manager) {
            ConnectionManager dialog = new ConnectionManager(manager, new ListLogger());
            dialog.Show();
            return dialog;
        }

        public static ScadaConnection Add(ScadaConnectionManager manager, string name, DataSourceType type, string connectionString) {
            ScadaConnection connection = new ScadaConnection(null) { Name = name };
            connection.SetDatasourceType(type);
            connection.SetConnectionString(connectionString);
            // The connection's Name and its key in the list are the same string.
            manager.ScadaConnectionList.Add(name, connection);
            return connection;
        }

        public static T Get<T>(this ConnectionManager dialog, string field) {
            // If the field name is wrong, GetField returns null and the GetValue call throws
            // NullReferenceException.
            return (T)typeof(ConnectionManager).GetField(field, Members).GetValue(dialog);
        }

        public static object Call(this object target, string method, params object[] args) {
            // The method is found by name alone, so an overloaded name throws
            // AmbiguousMatchException.
            return target.GetType().GetMethod(method, Members).Invoke(target, args);
        }

        public static void Press(this ConnectionManager dialog, string toolBarButton) {
            // Calls the toolbar click handler directly, with a null sender and event args that
            // wrap the named button.
            dialog.Call("toolBar1_ButtonClick", null, new ToolBarButtonClickEventArgs(dialog.Get<ToolBarButton>(toolBarButton)));
        }

        public static void Select(this ConnectionManager dialog, string name) {
            TreeView view = dialog.Get<TreeView>("ConnectionView");
            // Only top-level nodes are searched. If several nodes match, the last one stays
            // selected; if none match, the selection does not change.
            foreach (TreeNode node in view.Nodes) {
                if (node.Text == name) {
                    view.SelectedNode = node;
                }
            }
        }

        public static string TextOf(this ConnectionManager dialog, string field) {
            return dialog.Get<Control>(field).Text;
        }
    }
}
