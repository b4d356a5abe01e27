/*
 * Declares the logging sink and the connection contract that the manager, factory and forms work
 * against. A connection's type, connection string and data source path are read-only here and
 * change only through the Set methods. The SQL prefixes, suffixes and serialized string are plain
 * read-write properties.
 */
namespace Syrofen.ScadaDomain {
    /// <summary>
    /// Where SCADA messages are logged to.
    /// </summary>
    public interface ISCADALogger {
        void LogMessage(string message);
    }

    /// <summary>
    /// A connection to a SCADA data source.
    /// </summary>
    public interface IScadaConnection {
        DataSourceType DatasourceType { get; }
        string PersistedConnectionString { get; }
        string DataSourcePath { get; }
        string ProjectWisePersistenceSerializeString { get; set; }
        string DateTimeSQLPrefix { get; set; }
        string DateTimeSQLSuffix { get; set; }
        string FieldnameSQLPrefix { get; set; }
        string FieldnameSQLSuffix { get; set; }
        bool Supports64bit { get; }
        void SetDatasourceType(DataSourceType datasourceType);
        void SetConnectionString(string connectionString);
        void SetDataSourcePath(string dataSourcePath);
        /// <summary>
        /// failureMessages is passed by ref so an implementation can return a message alongside the
        /// result.
        /// </summary>
        ConnectionCheckResults TestConnection(ref string failureMessages);
    }
}
