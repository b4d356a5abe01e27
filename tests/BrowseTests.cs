/*
 * Tests OLE DB connection strings for file data sources and rebuilding a file proxy from its
 * serialized path. They also test how browsing in the connection manager dialog writes a data
 * source back. The browse tests replace the static DataConnectionDialog.Prompt with a lambda that
 * fills the provider's builder and answers OK or Cancel. Because that field is shared by every
 * test, each browse test restores the modal default in a finally block.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Data.ConnectionUI;
using Syrofen.ScadaDomain;
using Syrofen.ScadaDomain.Forms;
using Xunit;

namespace ScadaDomain.Tests {
    public class BrowseTests {
        [Fact]
        public void FileConnectionStringsNameTheJetOrAceProvider() {
            // Older Access and Excel formats are expected to name Jet 4.0, with the version in
            // Engine Type or Extended Properties. The version-12 formats name ACE.
            Assert.Equal("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=a.mdb;Jet OLEDB:Engine Type=4",
                         ScadaConnectionManager.CreateOleDatabaseConnectionString(DataSourceType.AccessDatabase70, "a.mdb"));
            Assert.Equal("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=a.xls;Extended Properties=\"Excel 5.0\"",
                         ScadaConnectionManager.CreateOleDatabaseConnectionString(DataSourceType.ExcelWorkbook50, "a.xls"));
            Assert.Equal("Provider=Microsoft.ACE.OLEDB.12.0;Data Source=a.accdb",
                         ScadaConnectionManager.CreateOleDatabaseConnectionString(DataSourceType.AccessDatabase12, "a.accdb"));
            // Only the prefix is checked here, so Excel 2007's extra properties are left unpinned.
            Assert.StartsWith("Provider=Microsoft.ACE.OLEDB.12.0;Data Source=a.xlsx;",
                              ScadaConnectionManager.CreateOleDatabaseConnectionString(DataSourceType.ExcelWorkbook12, "a.xlsx"));
        }

        [Fact]
        public void TheFileProxyIsRebuiltFromItsSerializedForm() {
            string file = Path.GetTempFileName();
            ListLogger logger = new ListLogger();
            // An existing path round-trips to LocalFileName. An empty string gives an empty proxy
            // whose LocalFileName is null.
            Assert.Equal(file, ScadaSupportLibrary.CreateProjectWiseFileProxy(file, false, logger).LocalFileName);
            Assert.Null(ScadaSupportLibrary.CreateProjectWiseFileProxy(string.Empty, false, logger).LocalFileName);
            File.Delete(file);
            // Once the file is gone, EnsureFileIsUpToDate throws and the exception is caught. The
            // result is null, and exactly one log line holds the exception text, which includes
            // the path.
            Assert.Null(ScadaSupportLibrary.CreateProjectWiseFileProxy(file, false, logger));
            Assert.Contains(file, Assert.Single(logger));
        }

        [Theory]
        [InlineData(DataSourceType.OdbcDataSource, "Dsn", "Plant")]
        [InlineData(DataSourceType.SqlDataSource, "Data Source", "scadaserver")]
        public void TheDataSourceIsTakenFromTheBuiltConnectionString(DataSourceType type, string keyword, string dataSource) {
            // The lambda acts as the user by writing one keyword into the provider's builder. The
            // test expects the shown data source to be that keyword's value and the connection
            // string to be just that one pair.
            DataConnectionDialog.Prompt = dialog => {
                dialog.ConnectionStringBuilder[keyword] = dataSource;
                return DialogResult.OK;
            };
            try {
                using (ConnectionManager manager = Dialog.Open(new ScadaConnectionManager())) {
                    // This invokes ShowDataConnectionDialog directly for the given type, without
                    // going through the browse button.
                    manager.Call("ShowDataConnectionDialog", type);
                    Assert.Equal(dataSource, manager.DataSourceFileLocation);
                    Assert.Equal(keyword + "=" + dataSource, manager.ConnectionString);
                }
            } finally {
                // The modal default is put back so later tests don't inherit this answer.
                DataConnectionDialog.Prompt = dialog => dialog.ShowDialog();
            }
        }

        [Fact]
        public void ACancelledBrowseWritesNothingBack() {
            DataConnectionDialog.Prompt = dialog => {
                dialog.ConnectionStringBuilder["Dsn"] = "Plant";
                return DialogResult.OK;
            };
            try {
                using (ConnectionManager manager = Dialog.Open(new ScadaConnectionManager())) {
                    ComboBox types = manager.Get<ComboBox>("comboBoxConnectionType");
                    // The type is chosen by its display text, the same way a user picks from the
                    // combo box.
                    types.SelectedItem = ScadaConnectionManager.GetDataSoureTypeString(DataSourceType.OdbcDataSource);
                    manager.Call("buttonBrowse_Click", null, EventArgs.Empty);
                    Assert.Equal("Dsn=Plant", manager.TextOf("textBoxConnectionString"));
                    // Switching type clears the boxes, so the cancelled browse that follows must
                    // leave them empty rather than restoring the ODBC result.
                    types.SelectedItem = ScadaConnectionManager.GetDataSoureTypeString(DataSourceType.SqlDataSource);
                    DataConnectionDialog.Prompt = dialog => DialogResult.Cancel;
                    manager.Call("buttonBrowse_Click", null, EventArgs.Empty);
                    // Both boxes stay empty, which shows that a cancelled dialog writes nothing
                    // back.
                    Assert.Equal("", manager.TextOf("textBoxConnectionString"));
                    Assert.Equal("", manager.TextOf("textBoxDataSource"));
                }
            } finally {
                DataConnectionDialog.Prompt = dialog => dialog.ShowDialog();
            }
        }
    }
}
