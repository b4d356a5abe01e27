/*
 * Represents a Citect SCADA server and tests it by opening and at once closing a TCP socket to the
 * configured host and port. The constructor sets the data source type and a default period of 120.
 * TestConnection splits ServerName on ':' and maps its outcome to a check result. An empty name, a
 * connect, or a socket or port-parsing error each give a different result, and the error's message
 * goes into failureMessages.
 */
namespace Syrofen.ScadaDomain {
    using System;
    using System.Net.Sockets;

    /// <summary>
    /// A connection to a Citect SCADA server.
    /// </summary>
    public class CitectConnection : ScadaConnection {
        /// <summary>
        /// This port is used when ServerName has no ':port' part.
        /// </summary>
        const int DefaultPort = 2073;

        public CitectConnection(ISCADALogger logger) : base(logger) {
            SetDatasourceType(DataSourceType.ProjectWiseBridgeConfiguration);
            Period = 120;
        }

        /// <summary>
        /// The server, as host or host:port.
        /// </summary>
        public string ServerName { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public int Period { get; set; }

        /// <summary>
        /// Opens and closes a TCP connection to the server.
        /// </summary>
        public override ConnectionCheckResults TestConnection(ref string failureMessages) {
            if (string.IsNullOrEmpty(ServerName)) {
                return ConnectionCheckResults.ConnectionStringNotFound;
            }
            string[] hostAndPort = ServerName.Split(':');
            try {
                using (TcpClient client = new TcpClient()) {
                    // For example, "scada:2074" connects to host "scada" on port 2074, and "scada"
                    // alone uses 2073. Only the first two segments are read. A non-numeric port
                    // raises FormatException, and a number above the TCP range reaches TcpClient
                    // and raises ArgumentOutOfRangeException.
                    client.Connect(hostAndPort[0], hostAndPort.Length > 1 ? int.Parse(hostAndPort[1]) : DefaultPort);
                }
                return ConnectionCheckResults.Success;
            } catch (Exception e) when (e is SocketException || e is FormatException || e is OverflowException || e is ArgumentOutOfRangeException) {
                // failureMessages is written only here, so on success or an empty name it keeps
                // the caller's value.
                failureMessages = e.Message;
                return ConnectionCheckResults.Failure;
            }
        }
    }
}
