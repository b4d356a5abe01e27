/*
 * Prepares a DataConnectionDialog for one data source type. Its title comes from the localized
 * type text, and for ODBC, SQL Server and Oracle it gets a matching ADO.NET connection string
 * builder.
 */
namespace Microsoft.Data.ConnectionUI {
    using System.Data.Odbc;
    using System.Data.OracleClient;
    using System.Data.SqlClient;
    using Syrofen.ScadaDomain;

    /// <summary>
    /// Sets up the data connection dialog for a data source type.
    /// </summary>
    public class DataConnectionConfiguration {
        public void LoadConfiguration(DataConnectionDialog dialog, DataSourceType datasourceType) {
            dialog.Text = EnumerationText.GetConnectionTypeString(datasourceType);
            // Any other type, such as the Access and Excel file types, leaves whatever builder the
            // dialog already has.
            switch (datasourceType) {
                case DataSourceType.OdbcDataSource:
                    dialog.ConnectionStringBuilder = new OdbcConnectionStringBuilder();
                    break;
                case DataSourceType.SqlDataSource:
                    dialog.ConnectionStringBuilder = new SqlConnectionStringBuilder();
                    break;
                case DataSourceType.OracleDataSource:
                    dialog.ConnectionStringBuilder = new OracleConnectionStringBuilder();
                    break;
            }
        }
    }
}
