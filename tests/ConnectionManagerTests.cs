/*
 * Tests the connection manager dialog over a ScadaConnectionManager. They cover listing,
 * inserting, duplicating, renaming and deleting connections. They also cover how on-screen fields
 * are written back to the selected connection when the selection moves or OK is pressed, and how
 * Cancel restores the list. xUnit builds a new class instance for each test, so each test gets a
 * fresh manager from the field initializer. Connections are added before Dialog.Open, and controls
 * are reached by their names.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using Syrofen.ScadaDomain;
using Syrofen.ScadaDomain.Forms;
using Xunit;

namespace ScadaDomain.Tests {
    public class ConnectionManagerTests {
        readonly ScadaConnectionManager m_manager = new ScadaConnectionManager();

        [Fact]
        public void OpenListsConnectionsTypesAndClassesAndDisablesEditingWhenEmpty() {
            // With no connections, every editing button and the details group are expected to be
            // disabled.
            using (ConnectionManager empty = Dialog.Open(m_manager)) {
                Assert.False(empty.Get<ToolBarButton>("Rename").Enabled);
                Assert.False(empty.Get<ToolBarButton>("Duplicate").Enabled);
                Assert.False(empty.Get<ToolBarButton>("Delete").Enabled);
                Assert.False(empty.Get<GroupBox>("Details").Enabled);
            }
            // The names are added in B, A order so the next assertion shows that the tree sorts
            // them.
            Dialog.Add(m_manager, "B", DataSourceType.OdbcDataSource, "Dsn=b");
            Dialog.Add(m_manager, "A", DataSourceType.OdbcDataSource, "Dsn=a");
            using (ConnectionManager dialog = Dialog.Open(m_manager)) {
                Assert.Equal(new[] { "A", "B" }, dialog.Get<TreeView>("ConnectionView").Nodes.Cast<TreeNode>().Select(n => n.Text));
                string[] types = dialog.Get<ComboBox>("comboBoxConnectionType").Items.Cast<string>().ToArray();
                // Twelve of the thirteen types are expected, in current-culture order and without
                // a Citect entry. Citect connections come from the ConnectionSource menu instead.
                Assert.Equal(12, types.Length);
                Assert.Equal(types.OrderBy(t => t, StringComparer.CurrentCulture), types);
                Assert.DoesNotContain("Citect", types);
                Assert.Equal(new[] { "Citect Connection", "Database Connection" },
                             dialog.Get<ContextMenu>("ConnectionSource").MenuItems.Cast<MenuItem>().Select(m => m.Text));
                Assert.True(dialog.Get<ToolBarButton>("Delete").Enabled);
            }
        }

        [Fact]
        public void InsertAndTheDropDownAddConnectionsUnderUnusedNumbers() {
            // "Connection - 1" is taken, so Insert must pick 2 and the Citect menu item then 3,
            // because a new name takes the first number no item has.
            Dialog.Add(m_manager, "Connection - 1", DataSourceType.OdbcDataSource, "Dsn=a");
            using (ConnectionManager dialog = Dialog.Open(m_manager)) {
                dialog.Press("Insert");
                // Insert is expected to create a plain ScadaConnection, select it, and caption the
                // details with the Access 2.0 text.
                Assert.IsType<ScadaConnection>(m_manager.GetConnection("Connection - 2"));
                Assert.Equal("Connection - 2", dialog.Get<TreeView>("ConnectionView").SelectedNode.Text);
                Assert.Equal("Access 2.0 Connection", dialog.TextOf("Details"));

                // The text typed here is not asserted. The test only checks that the Citect item
                // creates a CitectConnection under the next free number.
                dialog.Get<TextBox>("textBoxConnectionString").Text = "Provider=x";
                dialog.Get<ContextMenu>("ConnectionSource").MenuItems[0].PerformClick();
                Assert.IsType<CitectConnection>(m_manager.GetConnection("Connection - 3"));
                // A Citect connection is expected to show the Citect control in place of the type
                // combo box.
                Assert.True(dialog.Get<Control>("m_CitectConnectionControl").Visible);
                Assert.False(dialog.Get<Control>("comboBoxConnectionType").Visible);
            }
        }

        [Fact]
        public void LeavingAConnectionWritesTheScreenBackAndShowsTheNextOne() {
            ScadaConnection odbc = Dialog.Add(m_manager, "A", DataSourceType.OdbcDataSource, "Dsn=a");
            Dialog.Add(m_manager, "B", DataSourceType.SqlDataSource, "Data Source=b");
            using (ConnectionManager dialog = Dialog.Open(m_manager)) {
                dialog.Select("A");
                Assert.Equal("Dsn=a", dialog.TextOf("textBoxConnectionString"));
                dialog.Get<TextBox>("textBoxConnectionString").Text = "Dsn=changed";
                // Leaving A raises the tree's before-select write-back. That gives A the edited
                // string and the ODBC date-time prefix '#'.
                dialog.Select("B");
                Assert.Equal("Dsn=changed", odbc.PersistedConnectionString);
                Assert.Equal("#", odbc.DateTimeSQLPrefix);
                // B's own string and its SQL Server caption are then shown.
                Assert.Equal("Data Source=b", dialog.TextOf("textBoxConnectionString"));
                Assert.Equal("SQL Server Connection", dialog.TextOf("Details"));
            }
        }

        [Fact]
        public void EditingTheLabelRenamesAndReKeysTheConnection() {
            ScadaConnection connection = Dialog.Add(m_manager, "A", DataSourceType.OdbcDataSource, "Dsn=a");
            using (ConnectionManager dialog = Dialog.Open(m_manager)) {
                dialog.Select("A");
                TreeView view = dialog.Get<TreeView>("ConnectionView");
                // Raising the label edit directly runs the rename check, which rejects an empty or
                // taken label. The manager is expected to hold the same object under the new key
                // only, with Name updated.
                view.Call("OnAfterLabelEdit", new NodeLabelEditEventArgs(view.SelectedNode, "Renamed"));
                Assert.Same(connection, m_manager.GetConnection("Renamed"));
                Assert.Null(m_manager.GetConnection("A"));
                Assert.Equal("Renamed", connection.Name);
            }
        }

        [Fact]
        public void DuplicateCopiesWhatIsOnScreenUnderANewName() {
            ScadaConnection original = Dialog.Add(m_manager, "A", DataSourceType.OdbcDataSource, "Dsn=a");
            using (ConnectionManager dialog = Dialog.Open(m_manager)) {
                dialog.Select("A");
                // Duplicate clones the selected connection and passes the clone through the
                // write-back. So the copy is expected to carry "Dsn=screen" rather than the stored
                // "Dsn=a", under the first free name "Connection - 1", and to end up selected.
                dialog.Get<TextBox>("textBoxConnectionString").Text = "Dsn=screen";
                dialog.Press("Duplicate");
                ScadaConnection copy = (ScadaConnection)m_manager.GetConnection("Connection - 1");
                Assert.NotSame(original, copy);
                Assert.Equal("Dsn=screen", copy.PersistedConnectionString);
                Assert.Equal(DataSourceType.OdbcDataSource, copy.DatasourceType);
                Assert.Equal("Connection - 1", dialog.Get<TreeView>("ConnectionView").SelectedNode.Text);
            }
        }

        [Fact]
        public void DeletingTheLastConnectionEmptiesTheListAndDisablesEditing() {
            Dialog.Add(m_manager, "A", DataSourceType.OdbcDataSource, "Dsn=a");
            using (ConnectionManager dialog = Dialog.Open(m_manager)) {
                dialog.Select("A");
                // Removing the only connection is expected to empty both the manager's list and
                // the tree, and to disable editing again.
                dialog.Press("Delete");
                Assert.Empty(m_manager.ScadaConnectionList);
                Assert.Empty(dialog.Get<TreeView>("ConnectionView").Nodes);
                Assert.False(dialog.Get<ToolBarButton>("Duplicate").Enabled);
            }
        }

        [Fact]
        public void ChoosingATypeClearsTheBoxesAndSetsTheCustomConnectionStringCheckBox() {
            Dialog.Add(m_manager, "A", DataSourceType.OdbcDataSource, "Dsn=a");
            using (ConnectionManager dialog = Dialog.Open(m_manager)) {
                dialog.Select("A");
                ComboBox types = dialog.Get<ComboBox>("comboBoxConnectionType");
                CheckBox custom = dialog.Get<CheckBox>("checkBoxCustomConnectionString");
                // A file type is expected to clear the string box and hide the custom-string check
                // box. A server type shows it, and checking it makes the box editable and disables
                // Browse.
                types.SelectedItem = "Access 2000/2002/2003";
                Assert.Equal("", dialog.TextOf("textBoxConnectionString"));
                Assert.False(custom.Visible);
                types.SelectedItem = "SQL Server";
                Assert.True(custom.Visible);
                custom.Checked = true;
                Assert.False(dialog.Get<TextBox>("textBoxConnectionString").ReadOnly);
                Assert.False(dialog.Get<Button>("buttonBrowse").Enabled);
            }
        }

        [Fact]
        public void DateTimeDefaultsFollowTheConnectionType() {
            Dialog.Add(m_manager, "A", DataSourceType.SqlDataSource, "Data Source=a");
            using (ConnectionManager dialog = Dialog.Open(m_manager)) {
                dialog.Select("A");
                // SQL Server is expected to wrap date-time literals in single quotes, and ODBC and
                // Excel 2007 in '#'.
                Assert.Equal(new[] { "'", "'" }, dialog.Call("GetDateTimePrefixAndSuffixValues"));
                dialog.Get<ComboBox>("comboBoxConnectionType").SelectedItem = "ODBC";
                Assert.Equal(new[] { "#", "#" }, dialog.Call("GetDateTimePrefixAndSuffixValues"));
                dialog.Get<ComboBox>("comboBoxConnectionType").SelectedItem = "Excel 2007";
                Assert.Equal(new[] { "#", "#" }, dialog.Call("GetDateTimePrefixAndSuffixValues"));
            }
        }

        [Fact]
        public void CitectSettingsGoFromTheControlToTheConnectionAndBack() {
            Dialog.Add(m_manager, "A", DataSourceType.OdbcDataSource, "Dsn=a");
            // The Citect connection goes straight into the list with a null logger rather than
            // through Dialog.Add.
            CitectConnection citect = new CitectConnection(null) { Name = "Citect" };
            m_manager.ScadaConnectionList.Add("Citect", citect);
            using (ConnectionManager dialog = Dialog.Open(m_manager)) {
                dialog.Select("Citect");
                CitectConnectionControl control = dialog.Get<CitectConnectionControl>("m_CitectConnectionControl");
                // Values set on the control are expected to reach the connection only when the
                // selection moves to A.
                control.ServerName = "scada:2074";
                control.UserName = "operator";
                control.Period = 60;
                dialog.Select("A");
                Assert.Equal("scada:2074", citect.ServerName);
                Assert.Equal("operator", citect.UserName);
                Assert.Equal(60, citect.Period);
                // After the control is cleared, reselecting Citect must show the stored server
                // again, which shows the control is reloaded from the connection.
                control.ServerName = "";
                dialog.Select("Citect");
                Assert.Equal("scada:2074", control.ServerName);
            }
        }

        [Fact]
        public void OkWritesTheSelectedConnectionBack() {
            ScadaConnection connection = Dialog.Add(m_manager, "A", DataSourceType.OdbcDataSource, "Dsn=a");
            using (ConnectionManager dialog = Dialog.Open(m_manager)) {
                dialog.Select("A");
                dialog.Get<TextBox>("textBoxConnectionString").Text = "Dsn=ok";
                // OK is expected to write the selected connection back and close with
                // DialogResult.OK, with no selection change needed first.
                dialog.Call("OK_Click", null, EventArgs.Empty);
                Assert.Equal(DialogResult.OK, dialog.DialogResult);
                Assert.Equal("Dsn=ok", connection.PersistedConnectionString);
            }
        }

        [Fact]
        public void CancelRestoresTheListAsItWasOpened() {
            Dialog.Add(m_manager, "A", DataSourceType.OdbcDataSource, "Dsn=a");
            using (ConnectionManager dialog = Dialog.Open(m_manager)) {
                dialog.Select("A");
                TreeView view = dialog.Get<TreeView>("ConnectionView");
                TreeNode node = view.SelectedNode;
                dialog.Get<TextBox>("textBoxConnectionString").Text = "Dsn=changed";
                // Insert moves the selection, which writes "Dsn=changed" back to A before the
                // rename and Cancel. Afterwards only A must remain, with its old name and string,
                // so Cancel undoes additions, renames and write-backs alike.
                dialog.Press("Insert");
                view.Call("OnAfterLabelEdit", new NodeLabelEditEventArgs(node, "Renamed"));
                dialog.Call("Cancel_Click", null, EventArgs.Empty);
            }
            Assert.Equal(new[] { "A" }, m_manager.ScadaConnectionList.Keys.Cast<string>());
            ScadaConnection connection = (ScadaConnection)m_manager.GetConnection("A");
            Assert.Equal("A", connection.Name);
            Assert.Equal("Dsn=a", connection.PersistedConnectionString);
        }

        [Fact]
        public void EveryTypeTextNamesItsTypeAndOtherTextNone() {
            foreach (DataSourceType type in Enum.GetValues(typeof(DataSourceType))) {
                // Each type's display text is expected to map back to that type.
                Assert.Equal(type, ScadaConnectionManager.DataSourceTypeStringToEnum(ScadaConnectionManager.GetDataSoureTypeString(type)));
            }
            // An empty string is expected to map to ProjectWiseBridgeConfiguration.
            Assert.Equal(DataSourceType.ProjectWiseBridgeConfiguration, ScadaConnectionManager.DataSourceTypeStringToEnum(""));
        }
    }
}
