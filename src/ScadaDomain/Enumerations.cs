namespace Syrofen.ScadaDomain {
    /// <summary>
    /// The kinds of data source a SCADA connection reads from.
    /// </summary>
    public enum DataSourceType {
        AccessDatabase20,
        AccessDatabase70,
        AccessDatabase80,
        AccessDatabase12,
        ExcelWorkbook30,
        ExcelWorkbook40,
        ExcelWorkbook50,
        ExcelWorkbook80,
        ExcelWorkbook12,
        OdbcDataSource,
        SqlDataSource,
        OracleDataSource,
        ProjectWiseBridgeConfiguration
    }

    /// <summary>
    /// The outcome of a connection test.
    /// </summary>
    public enum ConnectionCheckResults {
        Success,
        Failure,
        ConnectionStringNotFound
    }

    /// <summary>
    /// How a Citect connection reaches its server.
    /// </summary>
    public enum ConnectionMode {
        Offline
    }
}
