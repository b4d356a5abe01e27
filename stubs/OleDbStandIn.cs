// Stand-in for the Jet and ACE OLE DB providers, Windows components that Mono lacks; the App.config of a
// program registers it as Syrofen.Stubs.OleDb and names that in place of System.Data.OleDb. Opening a
// connection checks the provider and reads the file named by Data Source.
namespace Syrofen.Stubs.OleDb {
    using System;
    using System.Data;
    using System.Data.Common;
    using System.IO;

    public sealed class OleDbStandInFactory : DbProviderFactory {
        public static readonly OleDbStandInFactory Instance = new OleDbStandInFactory();

        public override DbConnection CreateConnection() {
            return new OleDbStandInConnection();
        }
    }

    public class OleDbStandInConnection : DbConnection {
        ConnectionState m_state;

        public override string ConnectionString { get; set; }
        public override string Database { get { return string.Empty; } }
        public override string DataSource { get { return string.Empty; } }
        public override string ServerVersion { get { return string.Empty; } }
        public override ConnectionState State { get { return m_state; } }

        public override void Open() {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = ConnectionString };
            object provider, dataSource;
            builder.TryGetValue("Provider", out provider);
            if (!"Microsoft.Jet.OLEDB.4.0".Equals(provider) && !"Microsoft.ACE.OLEDB.12.0".Equals(provider)) {
                throw new InvalidOperationException("The '" + provider + "' provider is not registered on the local machine.");
            }
            builder.TryGetValue("Data Source", out dataSource);
            using (File.OpenRead((string)dataSource)) {
            }
            m_state = ConnectionState.Open;
        }

        public override void Close() {
            m_state = ConnectionState.Closed;
        }

        public override void ChangeDatabase(string databaseName) {
            throw new NotSupportedException();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// This gives no command, unlike OleDbConnection, which creates an OleDbCommand; only Open
        /// and Close act here.
        /// </summary>
        protected override DbCommand CreateDbCommand() {
            throw new NotSupportedException();
        }
    }
}
