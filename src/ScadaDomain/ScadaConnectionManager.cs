/*
 * Keeps connections in a Hashtable keyed by name, and sets each connection's IEditNamable.Name to
 * its key when the list is replaced or an entry renamed. The static helpers translate between data
 * source types and their localized display text, check whether a file-based source's file exists,
 * and build OLE DB connection strings for the Access and Excel types. Every stored value must
 * implement both IScadaConnection and IEditNamable, since the methods cast to each.
 */
namespace Syrofen.ScadaDomain {
    using System;
    using System.Collections;
    using System.IO;
    using Syrofen.Framework.Windows.Forms.Library;

    /// <summary>
    /// Holds the SCADA connections by name.
    /// </summary>
    public class ScadaConnectionManager {
        Hashtable m_scadaConnectionList = new Hashtable();

        /// <summary>
        /// Returns the live table, not a copy, so callers can add or remove entries directly;
        /// entries added this way keep whatever Name they carry.
        /// </summary>
        public Hashtable ScadaConnectionList {
            get { return m_scadaConnectionList; }
        }

        /// <summary>
        /// Replaces the list; each connection takes its key as its name again.
        /// </summary>
        public void SetConnectionList(Hashtable connectionList) {
            // The passed table is stored, not copied, so later changes to it show up here. Keys
            // must be strings or the cast in the loop throws InvalidCastException.
            m_scadaConnectionList = connectionList;
            foreach (DictionaryEntry entry in connectionList) {
                ((IEditNamable)entry.Value).Name = (string)entry.Key;
            }
        }

        public IScadaConnection GetConnection(string name) {
            // Returns null for an unknown name; a null name makes Hashtable throw
            // ArgumentNullException.
            return (IScadaConnection)m_scadaConnectionList[name];
        }

        public object RenameConnection(string oldName, string newName) {
            // The old key is removed before the new one is added, so renaming to the same name
            // works. For an unknown oldName the connection is null and setting Name throws
            // NullReferenceException. If newName is already a key, Add throws ArgumentException
            // after the old entry is already gone.
            IScadaConnection connection = GetConnection(oldName);
            m_scadaConnectionList.Remove(oldName);
            ((IEditNamable)connection).Name = newName;
            m_scadaConnectionList.Add(newName, connection);
            return connection;
        }

        /// <summary>
        /// False when a file data source names a file that does not exist.
        /// </summary>
        public static bool CheckIfScadaFileExists(IScadaConnection connection) {
            // Server-based types and ProjectWiseBridgeConfiguration have no local file to check.
            // Every Access and Excel type checks DataSourcePath, and File.Exists returns false for
            // a null or empty path.
            switch (connection.DatasourceType) {
                case DataSourceType.OdbcDataSource:
                case DataSourceType.SqlDataSource:
                case DataSourceType.OracleDataSource:
                case DataSourceType.ProjectWiseBridgeConfiguration:
                    return true;
                default:
                    return File.Exists(connection.DataSourcePath);
            }
        }

        public static string GetDataSoureTypeString(DataSourceType datasourceType) {
            return EnumerationText.GetConnectionTypeString(datasourceType);
        }

        /// <summary>
        /// The type whose display text this is; ProjectWiseBridgeConfiguration, which the type list leaves out, for any other text.
        /// </summary>
        public static DataSourceType DataSourceTypeStringToEnum(string text) {
            // Enum.GetValues lists the types in declaration order, so if two types share a display
            // text, the first declared one wins.
            foreach (DataSourceType datasourceType in Enum.GetValues(typeof(DataSourceType))) {
                if (GetDataSoureTypeString(datasourceType) == text) {
                    return datasourceType;
                }
            }
            // Text that matches no type falls through to here; if ProjectWiseBridgeConfiguration's
            // own text matches, the loop has already returned it.
            return DataSourceType.ProjectWiseBridgeConfiguration;
        }

        public static string CreateOleDatabaseConnectionString(DataSourceType datasourceType, string fileName) {
            string format;
            // Each Access and Excel type gets a fixed format with one {0} slot for the file; ODBC,
            // SQL Server, Oracle and ProjectWiseBridgeConfiguration reach the throw.
            switch (datasourceType) {
                case DataSourceType.AccessDatabase20:
                    format = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Jet OLEDB:Engine Type=3";
                    break;
                case DataSourceType.AccessDatabase70:
                    format = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Jet OLEDB:Engine Type=4";
                    break;
                case DataSourceType.AccessDatabase80:
                    format = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Jet OLEDB:Engine Type=5";
                    break;
                case DataSourceType.AccessDatabase12:
                    format = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0}";
                    break;
                case DataSourceType.ExcelWorkbook30:
                    format = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Extended Properties=\"Excel 3.0\"";
                    break;
                case DataSourceType.ExcelWorkbook40:
                    format = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Extended Properties=\"Excel 4.0\"";
                    break;
                case DataSourceType.ExcelWorkbook50:
                    format = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Extended Properties=\"Excel 5.0\"";
                    break;
                case DataSourceType.ExcelWorkbook80:
                    format = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Extended Properties=\"Excel 8.0\"";
                    break;
                case DataSourceType.ExcelWorkbook12:
                    format = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0};Extended Properties=\"Excel 12.0 Xml\"";
                    break;
                default:
                    throw new ArgumentException(datasourceType + " is not an OLE DB file data source.", "datasourceType");
            }
            // The file name is inserted as given. For example, AccessDatabase12 with plant.accdb
            // yields Provider=Microsoft.ACE.OLEDB.12.0;Data Source=plant.accdb.
            return string.Format(format, fileName);
        }
    }
}
