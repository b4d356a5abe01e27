/*
 * Checks what TestConnection reports for ODBC, OLE DB file databases, empty connection strings and
 * a Citect server reached over TCP. It also checks which data source types claim 64-bit support,
 * and which need their file to exist on disk. Each test builds a connection with the Connection
 * helper, which sets the type and then the connection string. Results and failure messages are
 * read back through Test.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using Syrofen.ScadaDomain;
using Xunit;

namespace ScadaDomain.Tests {
    public class ConnectionTestTests {
        /// <summary>
        /// TestConnection takes the message by ref, so the out value is first set to empty; a
        /// success therefore leaves the message empty rather than unassigned.
        /// </summary>
        static ConnectionCheckResults Test(IScadaConnection connection, out string failureMessages) {
            failureMessages = string.Empty;
            return connection.TestConnection(ref failureMessages);
        }

        static ScadaConnection Connection(DataSourceType type, string connectionString) {
            ScadaConnection connection = new ScadaConnection(null);
            connection.SetDatasourceType(type);
            connection.SetConnectionString(connectionString);
            return connection;
        }

        [Fact]
        public void OdbcOpensASqliteFileAndFailsOnAMissingDsn() {
            // GetTempFileName creates an empty file on disk, and the SQLite ODBC driver is
            // expected to open it as a database.
            string file = Path.GetTempFileName();
            string message;
            Assert.Equal(ConnectionCheckResults.Success, Test(Connection(DataSourceType.OdbcDataSource, "Driver=SQLite3;Database=" + file), out message));
            // A DSN name that is not configured must give Failure together with a non-empty
            // explanation.
            Assert.Equal(ConnectionCheckResults.Failure, Test(Connection(DataSourceType.OdbcDataSource, "Dsn=NoSuchDsn"), out message));
            Assert.NotEmpty(message);
        }

        [Fact]
        public void AnEmptyConnectionStringIsNotFound() {
            string message;
            Assert.Equal(ConnectionCheckResults.ConnectionStringNotFound, Test(Connection(DataSourceType.SqlDataSource, ""), out message));
            // A CitectConnection whose server has never been set is reported the same way as an
            // empty SQL connection string.
            Assert.Equal(ConnectionCheckResults.ConnectionStringNotFound, Test(new CitectConnection(null), out message));
        }

        [Fact]
        public void OleDbConnectionsOpenTheirFile() {
            string file = Path.GetTempFileName();
            string message;
            ScadaConnection access = Connection(DataSourceType.AccessDatabase12, ScadaConnectionManager.CreateOleDatabaseConnectionString(DataSourceType.AccessDatabase12, file));
            Assert.Equal(ConnectionCheckResults.Success, Test(access, out message));
            // Deleting the file between two tests of the same connection object shows that each
            // call checks the file again instead of reusing the first result.
            File.Delete(file);
            Assert.Equal(ConnectionCheckResults.Failure, Test(access, out message));
            // The failure message has to contain the missing file's full path.
            Assert.Contains(file, message);
            Assert.Equal(ConnectionCheckResults.Failure, Test(Connection(DataSourceType.AccessDatabase12, "Provider=Other;Data Source=" + file), out message));
            // The exact wording of the unregistered-provider error is asserted here, so any change
            // to that text breaks this test.
            Assert.Equal("The 'Other' provider is not registered on the local machine.", message);
        }

        [Fact]
        public void OnlyTheJetTypesLack64bitSupport() {
            // Only the two 80 types report false; the 12 types and ODBC report true.
            Assert.False(Connection(DataSourceType.AccessDatabase80, "").Supports64bit);
            Assert.False(Connection(DataSourceType.ExcelWorkbook80, "").Supports64bit);
            Assert.True(Connection(DataSourceType.AccessDatabase12, "").Supports64bit);
            Assert.True(Connection(DataSourceType.ExcelWorkbook12, "").Supports64bit);
            Assert.True(Connection(DataSourceType.OdbcDataSource, "").Supports64bit);
        }

        [Fact]
        public void OnlyFileDataSourcesNeedTheirFile() {
            string file = Path.GetTempFileName();
            ScadaConnection access = Connection(DataSourceType.AccessDatabase80, "");
            access.SetDataSourcePath(file);
            Assert.True(ScadaConnectionManager.CheckIfScadaFileExists(access));
            File.Delete(file);
            // The same deleted path still passes for ODBC just below, because only file-based
            // types have their path checked.
            Assert.False(ScadaConnectionManager.CheckIfScadaFileExists(access));
            ScadaConnection odbc = Connection(DataSourceType.OdbcDataSource, "");
            odbc.SetDataSourcePath(file);
            Assert.True(ScadaConnectionManager.CheckIfScadaFileExists(odbc));
        }

        [Fact]
        public void CitectConnectsToItsServerPort() {
            // Port 0 lets the operating system pick a free port, which is read back from
            // LocalEndpoint to build the "host:port" server name.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            CitectConnection citect = new CitectConnection(null) { ServerName = "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port };
            string message;
            Assert.Equal(ConnectionCheckResults.Success, Test(citect, out message));
            listener.Stop();
            // Once the listener is stopped, nothing accepts on that port, so the same server name
            // must now fail with a message.
            Assert.Equal(ConnectionCheckResults.Failure, Test(citect, out message));
            Assert.NotEmpty(message);
            // A port that is not numeric must fail with a message rather than throw.
            citect.ServerName = "127.0.0.1:plc";
            Assert.Equal(ConnectionCheckResults.Failure, Test(citect, out message));
            Assert.NotEmpty(message);
            // 70000 is above the largest TCP port number, 65535, so it must also fail.
            citect.ServerName = "127.0.0.1:70000";
            Assert.Equal(ConnectionCheckResults.Failure, Test(citect, out message));
        }
    }
}
