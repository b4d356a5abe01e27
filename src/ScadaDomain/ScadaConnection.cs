/*
 * Holds one database connection's settings and can test them. The Set methods store type,
 * connection string and path without checks, and the interface properties read them back.
 * TestConnection picks an ADO.NET provider from the type, lets appSettings override its invariant
 * name, and opens and closes a real connection. ProviderInvariantName and Supports64bit both
 * derive their answers from DatasourceType alone. Clone makes a shallow copy.
 */
namespace Syrofen.ScadaDomain {
    using System;
    using System.Configuration;
    using System.Data.Common;
    using Syrofen.Framework.Windows.Forms.Library;

    /// <summary>
    /// A connection to a database data source (OLE DB, ODBC, SQL Server or Oracle).
    /// </summary>
    public class ScadaConnection : IScadaConnection, IEditNamable, ICloneable {
        DataSourceType m_datasourceType;
        string m_connectionString;
        string m_dataSourcePath;
        /// <summary>
        /// May be null; TestConnection checks before logging.
        /// </summary>
        ISCADALogger m_logger;

        public ScadaConnection(ISCADALogger logger) {
            m_logger = logger;
            // Only this property gets a default; Name and the SQL prefixes and suffixes start as
            // null.
            ProjectWisePersistenceSerializeString = string.Empty;
        }

        public string Name { get; set; }
        public DataSourceType DatasourceType { get { return m_datasourceType; } }
        public string PersistedConnectionString { get { return m_connectionString; } }
        public string DataSourcePath { get { return m_dataSourcePath; } }
        public string ProjectWisePersistenceSerializeString { get; set; }
        public string DateTimeSQLPrefix { get; set; }
        public string DateTimeSQLSuffix { get; set; }
        public string FieldnameSQLPrefix { get; set; }
        public string FieldnameSQLSuffix { get; set; }

        /// <summary>
        /// The Jet 4.0 OLE DB provider has no 64-bit version.
        /// </summary>
        public bool Supports64bit {
            // AccessDatabase12 and ExcelWorkbook12 fall to the default and return true, as do
            // ODBC, SQL Server, Oracle and ProjectWiseBridgeConfiguration.
            get {
                switch (DatasourceType) {
                    case DataSourceType.AccessDatabase20:
                    case DataSourceType.AccessDatabase70:
                    case DataSourceType.AccessDatabase80:
                    case DataSourceType.ExcelWorkbook30:
                    case DataSourceType.ExcelWorkbook40:
                    case DataSourceType.ExcelWorkbook50:
                    case DataSourceType.ExcelWorkbook80:
                        return false;
                    default:
                        return true;
                }
            }
        }

        public void SetDatasourceType(DataSourceType datasourceType) {
            m_datasourceType = datasourceType;
        }

        public void SetConnectionString(string connectionString) {
            m_connectionString = connectionString;
        }

        public void SetDataSourcePath(string dataSourcePath) {
            m_dataSourcePath = dataSourcePath;
        }

        /// <summary>
        /// Opens and closes a connection through the ADO.NET provider of the data source type.
        /// </summary>
        public virtual ConnectionCheckResults TestConnection(ref string failureMessages) {
            // A null or empty string returns before any provider is loaded, and failureMessages is
            // left untouched.
            if (string.IsNullOrEmpty(PersistedConnectionString)) {
                return ConnectionCheckResults.ConnectionStringNotFound;
            }
            try {
                // The program's appSettings may name another provider for the invariant name.
                string invariantName = ConfigurationManager.AppSettings[ProviderInvariantName] ?? ProviderInvariantName;
                // GetFactory throws for an unregistered name and Open throws for a bad string or
                // unreachable source; both end in the catch below.
                using (DbConnection connection = DbProviderFactories.GetFactory(invariantName).CreateConnection()) {
                    connection.ConnectionString = PersistedConnectionString;
                    connection.Open();
                    connection.Close();
                }
                return ConnectionCheckResults.Success;
            } catch (Exception e) {
                failureMessages = e.Message;
                if (m_logger != null) {
                    m_logger.LogMessage(e.Message);
                }
                return ConnectionCheckResults.Failure;
            }
        }

        public object Clone() {
            // The copy shares the logger and strings with the original; strings are immutable and
            // the Set methods replace fields, so later changes to one copy do not reach the other.
            return MemberwiseClone();
        }

        /// <summary>
        /// The default branch sends every Access and Excel type, and also
        /// ProjectWiseBridgeConfiguration, to OLE DB.
        /// </summary>
        string ProviderInvariantName {
            get {
                switch (DatasourceType) {
                    case DataSourceType.SqlDataSource:
                        return "System.Data.SqlClient";
                    case DataSourceType.OdbcDataSource:
                        return "System.Data.Odbc";
                    case DataSourceType.OracleDataSource:
                        return "System.Data.OracleClient";
                    default:
                        return "System.Data.OleDb";
                }
            }
        }
    }
}
