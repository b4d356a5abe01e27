/*
 * Provides the modal dialog for editing the SCADA data-source connections held by a
 * ScadaConnectionManager. The constructor deep-copies the manager's connection table so that
 * Cancel can restore it, then LoadForm fills the type combo box, the tree of connection names and
 * the Insert drop-down menu. The tree is given this form as its IUpdateSource. Through that
 * interface, CallBackUpdate validates the detail controls and writes them into a connection,
 * ShowNewSource loads a connection into them, and UpdateName renames a connection in the manager.
 * The browse, advanced-options and test buttons change the detail controls or the per-type
 * date-time delimiter fields, and UpdateConnectionSources later copies those values onto the
 * connection object.
 */
namespace Syrofen.ScadaDomain.Forms {
    #region Using Directives
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Windows.Forms;
    using Syrofen.Framework.Application;
    using Syrofen.Framework.Windows.Forms.Library;
    using Syrofen.ProjectWiseFacade;
    using Syrofen.Support.Library;
    #endregion



    /// <summary>
    /// The SCADA Connection Manager user interface.
    /// </summary>
    public class ConnectionManager : System.Windows.Forms.Form, IUpdateSource {

        #region Private Components

        System.Windows.Forms.Label label3;
        System.Windows.Forms.ComboBox comboBoxConnectionType;
        System.Windows.Forms.Button buttonTestConnection;
        System.Windows.Forms.TextBox textBoxConnectionString;
        System.Windows.Forms.Label label1;
        System.Windows.Forms.Button OK;
        System.Windows.Forms.Button Cancel;
        System.Windows.Forms.Panel panel1;
        System.Windows.Forms.ToolTip toolTip1;
        System.ComponentModel.IContainer components;
        System.Windows.Forms.Panel panel2;
        System.Windows.Forms.ToolBar toolBar1;
        protected System.Windows.Forms.ToolBarButton Insert;
        protected System.Windows.Forms.ToolBarButton Rename;
        protected System.Windows.Forms.ToolBarButton Duplicate;
        protected System.Windows.Forms.ToolBarButton Delete;
        System.Windows.Forms.ImageList imageList1;
        /// <summary>
        /// Tree of connection names. The Text of its selected node is the key this form passes to
        /// ScadaConnectionManager.GetConnection each time it needs the current connection.
        /// </summary>
        ExtendedTreeView ConnectionView;
        System.Windows.Forms.ContextMenu ConnectionSource;
        System.Windows.Forms.MenuItem menuItem1;
        System.Windows.Forms.MenuItem menuItem2;

        #endregion
        //
        // We need the connection strings to be handled in a hashtable, or something
        // that lets us have a Key/Value pair.  A Name, we can have stored in the 
        // ExtendedTreeView, but when we move bits back and forth here, we shouldn't
        // sync the data with the ExtendedTreeViews notion of that same data, since 
        // we'll force a mark and save.
        //
        System.Windows.Forms.GroupBox Details;
        System.Windows.Forms.Label labelConnectionInformation;
        /// <summary>
        /// Deep copy of the manager's connection list, taken in the constructor. Cancel_Click
        /// passes it to SetConnectionList so that edits made while the dialog was open are not
        /// kept.
        /// </summary>
        System.Collections.Hashtable m_originalConnectionsTable;

        //
        // private data used for libdbi connections
        //
        string m_sqlDateTimePrefixForOdbc;
        /// <summary>
        /// These six fields hold the date-time delimiters for three families of data source.
        /// SetDateTimePrefixAndSuffixValues writes a pair and GetDateTimePrefixAndSuffixValues
        /// reads a pair, each choosing the pair from the combo box selection. Oracle shares the OLE
        /// DB pair.
        /// </summary>
        string m_sqlDateTimeSuffixForOdbc;
        string m_sqlDateTimePrefixForOledb;
        string m_sqlDateTimeSuffixForOledb;
        string m_sqlDateTimePrefixForSql;
        string m_sqlDateTimeSuffixForSql;
        /// <summary>
        /// Fallback delimiters that GetDateTimePrefixAndSuffixValues returns when the stored pair
        /// is unset or equal to these. OLE DB and ODBC use '#', and SQL uses a single quote.
        /// </summary>
        private const string m_defaultSqlDateTimePrefixForOledb = "#";
        private const string m_defaultSqlDateTimeSuffixForOledb = "#";
        private const string m_defaultSqlDateTimePrefixForOdbc = "#";
        private const string m_defaultSqlDateTimeSuffixForOdbc = "#";
        private const string m_defaultSqlDateTimePrefixForSql = "'";
        private const string m_defaultSqlDateTimeSuffixforSql = "'";

        /// <summary>
        /// Field-name delimiters. LoadSources loads them from the selected connection, the advanced
        /// options dialog edits them, and UpdateConnectionSources copies them back. Unlike the
        /// date-time values, they are kept as one pair and not per data-source type.
        /// </summary>
        string m_fieldnamePrefix;
        
        private System.Windows.Forms.Button buttonAdvancedOptions;
        private System.Windows.Forms.Button buttonBrowse;
        private System.Windows.Forms.TextBox textBoxDataSource;
        private CitectConnectionControl m_CitectConnectionControl;
        private System.Windows.Forms.Label labelSelectDataSource;
        private System.Windows.Forms.CheckBox checkBoxCustomConnectionString;


        // End private data used for libdbi connections
        string m_fieldnameSuffix;

        /// <summary>
        /// Backing fields for DataSourceFileLocation and ConnectionString. buttonBrowse_Click sets
        /// both to null before each browse, so a cancelled dialog leaves them null.
        /// </summary>
        string m_fileLocation;
        string m_connectionString;

        /// <summary>
        /// Maps the localized name of each connection class to its type name, sorted by the
        /// localized text. A drop-down menu item's Index is its position in this list, and
        /// menuItem1_Click uses that position to find the class to create.
        /// </summary>
        System.Collections.SortedList m_connectionClassNames;
        /// <summary>
        /// Assigned only through the ProjectWiseFileProxy property, which replaces null with a
        /// LocalFileProxy.
        /// </summary>
        Syrofen.ProjectWiseFacade.IFileProxy m_projectWiseFileProxy;
        string projectWiseSerializeString = string.Empty;
        string m_projectWisePath = string.Empty;
        private ScadaConnectionManager m_scadaConnectionManager;
        private ISCADALogger m_logStreamWriter;
        /// <summary>
        /// Help file path set by the static Initialize and passed to the 64-bit ACE warning. It
        /// stays null until Initialize runs.
        /// </summary>
        private static string HelpPath;

        /// <summary>
        /// True only while ShowACE64NotInstalledErrorMessage has its warning open.
        /// </summary>
        public static bool AceError;

        #region Constructors and Destructors
        /// <summary>
        /// Initializes a new instance of the <c>ConnectionManager</c> class.
        /// </summary>
        /// <param name = "scadaConnectionManager">ScadaConnectionManager object.</param>
        /// <param name = "logStreamWriter">What to log to (if any).</param>
        public ConnectionManager(ScadaConnectionManager scadaConnectionManager, ISCADALogger logStreamWriter) {
            // InitializeComponent must run before LoadForm, because LoadForm fills the controls
            // that InitializeComponent creates.
            InitializeComponent();
            m_scadaConnectionManager = scadaConnectionManager;
            m_logStreamWriter = logStreamWriter;
            // Hashtable.Clone copies only the table, so the loop replaces each value with that
            // value's own Clone. Without the loop, edits to the live connection objects would also
            // change the saved copy, and Cancel could not undo them. Every value must implement
            // ICloneable, or the cast throws.
            m_originalConnectionsTable = (System.Collections.Hashtable)ScadaConnectionManager.ScadaConnectionList.Clone();
            foreach (System.Collections.DictionaryEntry entry in ScadaConnectionManager.ScadaConnectionList) {
                m_originalConnectionsTable[entry.Key] = ((ICloneable)entry.Value).Clone();
            }
            // Fills the combo box, the tree and the Insert menu from the live list, not from the
            // copy.
            LoadForm();
        }
        #endregion

        #region Private Properties
        private ScadaConnectionManager ScadaConnectionManager {
            get {
                return m_scadaConnectionManager;
            }
        }

        private ISCADALogger LogStreamWriter {
            get {
                return m_logStreamWriter;
            }
        }
        #endregion

        #region Protected Properties
        #endregion

        #region Protected Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // Releases the ImageList and ToolTip that were registered on components.
            if (disposing && (components != null))  {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectionManager));
            this.label3 = new System.Windows.Forms.Label();
            this.comboBoxConnectionType = new System.Windows.Forms.ComboBox();
            this.buttonTestConnection = new System.Windows.Forms.Button();
            this.textBoxConnectionString = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.Details = new System.Windows.Forms.GroupBox();
            this.checkBoxCustomConnectionString = new System.Windows.Forms.CheckBox();
            this.labelSelectDataSource = new System.Windows.Forms.Label();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.textBoxDataSource = new System.Windows.Forms.TextBox();
            this.buttonAdvancedOptions = new System.Windows.Forms.Button();
            this.m_CitectConnectionControl = new CitectConnectionControl();
            this.OK = new System.Windows.Forms.Button();
            this.Cancel = new System.Windows.Forms.Button();
            this.labelConnectionInformation = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.toolBar1 = new System.Windows.Forms.ToolBar();
            this.Insert = new System.Windows.Forms.ToolBarButton();
            this.ConnectionSource = new System.Windows.Forms.ContextMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.Rename = new System.Windows.Forms.ToolBarButton();
            this.Duplicate = new System.Windows.Forms.ToolBarButton();
            this.Delete = new System.Windows.Forms.ToolBarButton();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.ConnectionView = new ExtendedTreeView();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.Details.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label3
            // 
            this.label3.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // comboBoxConnectionType
            // 
            this.comboBoxConnectionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxConnectionType, "comboBoxConnectionType");
            this.comboBoxConnectionType.Name = "comboBoxConnectionType";
            this.comboBoxConnectionType.SelectedIndexChanged += new System.EventHandler(this.comboBoxConnectionType_SelectedIndexChanged);
            // 
            // buttonTestConnection
            // 
            resources.ApplyResources(this.buttonTestConnection, "buttonTestConnection");
            this.buttonTestConnection.Name = "buttonTestConnection";
            this.buttonTestConnection.Click += new System.EventHandler(this.buttonTestConnection_Click);
            // 
            // textBoxConnectionString
            // 
            resources.ApplyResources(this.textBoxConnectionString, "textBoxConnectionString");
            this.textBoxConnectionString.Name = "textBoxConnectionString";
            this.textBoxConnectionString.ReadOnly = true;
            // 
            // label1
            // 
            this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // Details
            // 
            this.Details.Controls.Add(this.checkBoxCustomConnectionString);
            this.Details.Controls.Add(this.labelSelectDataSource);
            this.Details.Controls.Add(this.buttonBrowse);
            this.Details.Controls.Add(this.textBoxDataSource);
            this.Details.Controls.Add(this.buttonAdvancedOptions);
            this.Details.Controls.Add(this.label1);
            this.Details.Controls.Add(this.label3);
            this.Details.Controls.Add(this.textBoxConnectionString);
            this.Details.Controls.Add(this.comboBoxConnectionType);
            this.Details.Controls.Add(this.buttonTestConnection);
            this.Details.Controls.Add(this.m_CitectConnectionControl);
            resources.ApplyResources(this.Details, "Details");
            this.Details.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.Details.Name = "Details";
            this.Details.TabStop = false;
            // 
            // checkBoxCustomConnectionString
            // 
            resources.ApplyResources(this.checkBoxCustomConnectionString, "checkBoxCustomConnectionString");
            this.checkBoxCustomConnectionString.Name = "checkBoxCustomConnectionString";
            this.checkBoxCustomConnectionString.UseVisualStyleBackColor = true;
            this.checkBoxCustomConnectionString.CheckedChanged += new System.EventHandler(this.checkBoxCustomConnectionString_CheckedChanged);
            // 
            // labelSelectDataSource
            // 
            resources.ApplyResources(this.labelSelectDataSource, "labelSelectDataSource");
            this.labelSelectDataSource.Name = "labelSelectDataSource";
            // 
            // buttonBrowse
            // 
            resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // textBoxDataSource
            // 
            resources.ApplyResources(this.textBoxDataSource, "textBoxDataSource");
            this.textBoxDataSource.Name = "textBoxDataSource";
            this.textBoxDataSource.ReadOnly = true;
            // 
            // buttonAdvancedOptions
            // 
            resources.ApplyResources(this.buttonAdvancedOptions, "buttonAdvancedOptions");
            this.buttonAdvancedOptions.Name = "buttonAdvancedOptions";
            this.buttonAdvancedOptions.Click += new System.EventHandler(this.buttonAdvancedOptions_Click);
            // 
            // m_CitectConnectionControl
            // 
            this.m_CitectConnectionControl.ConnectionMode = Syrofen.ScadaDomain.ConnectionMode.Offline;
            resources.ApplyResources(this.m_CitectConnectionControl, "m_CitectConnectionControl");
            this.m_CitectConnectionControl.Name = "m_CitectConnectionControl";
            this.m_CitectConnectionControl.Password = "null";
            this.m_CitectConnectionControl.Period = 120;
            this.m_CitectConnectionControl.ServerName = "null";
            this.m_CitectConnectionControl.UserName = "null";
            // 
            // OK
            // 
            resources.ApplyResources(this.OK, "OK");
            this.OK.Name = "OK";
            this.OK.Click += new System.EventHandler(this.OK_Click);
            // 
            // Cancel
            // 
            this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.Cancel, "Cancel");
            this.Cancel.Name = "Cancel";
            this.Cancel.Click += new System.EventHandler(this.Cancel_Click);
            // 
            // labelConnectionInformation
            // 
            this.labelConnectionInformation.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.labelConnectionInformation, "labelConnectionInformation");
            this.labelConnectionInformation.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelConnectionInformation.Name = "labelConnectionInformation";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.Details);
            this.panel1.Controls.Add(this.ConnectionView);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.toolBar1);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // toolBar1
            // 
            resources.ApplyResources(this.toolBar1, "toolBar1");
            this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.Insert,
            this.Rename,
            this.Duplicate,
            this.Delete});
            this.toolBar1.Divider = false;
            this.toolBar1.ImageList = this.imageList1;
            this.toolBar1.Name = "toolBar1";
            this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
            // 
            // Insert
            // 
            this.Insert.DropDownMenu = this.ConnectionSource;
            resources.ApplyResources(this.Insert, "Insert");
            this.Insert.Name = "Insert";
            this.Insert.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
            // 
            // ConnectionSource
            // 
            this.ConnectionSource.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem1,
            this.menuItem2});
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 0;
            resources.ApplyResources(this.menuItem1, "menuItem1");
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 1;
            resources.ApplyResources(this.menuItem2, "menuItem2");
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // Rename
            // 
            resources.ApplyResources(this.Rename, "Rename");
            this.Rename.Name = "Rename";
            // 
            // Duplicate
            // 
            resources.ApplyResources(this.Duplicate, "Duplicate");
            this.Duplicate.Name = "Duplicate";
            // 
            // Delete
            // 
            resources.ApplyResources(this.Delete, "Delete");
            this.Delete.Name = "Delete";
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Silver;
            this.imageList1.Images.SetKeyName(0, "");
            this.imageList1.Images.SetKeyName(1, "");
            this.imageList1.Images.SetKeyName(2, "");
            this.imageList1.Images.SetKeyName(3, "");
            // 
            // ConnectionView
            // 
            this.ConnectionView.HideSelection = false;
            resources.ApplyResources(this.ConnectionView, "ConnectionView");
            this.ConnectionView.ItemHeight = 16;
            this.ConnectionView.LabelEdit = true;
            this.ConnectionView.Name = "ConnectionView";
            this.ConnectionView.ShowLines = false;
            this.ConnectionView.ShowPlusMinus = false;
            this.ConnectionView.ShowRootLines = false;
            // 
            // ConnectionManager
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.labelConnectionInformation);
            this.Controls.Add(this.Cancel);
            this.Controls.Add(this.OK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConnectionManager";
            this.ShowInTaskbar = false;
            this.Details.ResumeLayout(false);
            this.Details.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        #endregion

        #region Public Methods

        #region IUpdateSource Members
        /// <summary>
        /// UpdateSources
        /// </summary>
        public object CallBackUpdate(object source, string name, out bool validated) {
            // Validation runs even when source is null, so an invalid detail view still shows its
            // message box and moves focus to the field to fix. A connection is returned only when
            // the input is valid and source is given; otherwise the result is null, and validated
            // reports the outcome of the check.
            validated = ValidateConnectionInput();
            IScadaConnection connection;
            if (validated && source != null) {
               // Writes the detail controls into source, renames it to name and switches the
               // layout to its type.
               connection = UpdateConnectionSources((IScadaConnection)source, name);
            }
            else{
               connection = null;
            }
            return connection;
         }
         ///<summary>
         ///Show new source
         ///</summary>
         public void ShowNewSource(object Source) {
             // Looks the connection up again by name in the manager. The source must therefore
             // implement IEditNamable, and its name must be a key in the connection list;
             // otherwise LoadSources finds nothing and leaves the controls as they are.
             if (Source != null) {
                 LoadSources(((IEditNamable)Source).Name);
             }
         }
         ///<summary>
         ///Update the name
         ///</summary>
         public object UpdateName(object source, string newName, string oldName) {
             // The object returned by RenameConnection replaces source, so the caller gets the
             // object the manager hands back. A null source is returned as it is, without
             // renaming.
             if (source != null) {
                 source = ScadaConnectionManager.RenameConnection(oldName, newName);
             }
             return source;
         }

         /// <summary>
         /// Shows the warning that the 64-bit ACE provider is not installed, linked to a help topic
         /// in HelpPath. The finally block clears AceError even if showing the box throws.
         /// </summary>
         private void ShowACE64NotInstalledErrorMessage()
         {
             try
             {
                 AceError = true;
                 MessageBoxLibrary.ShowWarning(this, TextManager.Current["hs.ErrorACE64NotInstalled"], TextManager.Current["hs.SCADAConnect"], ConnectionManager.HelpPath, @"76016");
             }
             finally
             {
                 AceError = false;
             }
         }
         #endregion

        #endregion


        #region Connection browsing dialog box

        /// <summary>
        /// Tests the selected connection using the values that are on screen. First the detail
        /// controls are written into the connection object; then 64-bit support, file existence and
        /// the file proxy are checked before TestConnection runs. Any exception, including the one
        /// thrown for an unavailable source, ends in the outer catch, which reports it and logs it.
        /// </summary>
        void buttonTestConnection_Click(object sender, System.EventArgs e) {
            try{
                if (ConnectionView.SelectedNode != null) {
                    IScadaConnection sourceConnect = ScadaConnectionManager.GetConnection(ConnectionView.SelectedNode.Text);
                    // Applies the unsaved edits to the stored connection object itself, so the
                    // test uses exactly what the user sees. Cancel later sets the list back to the
                    // copy taken at construction.
                    sourceConnect = UpdateConnectionSources(sourceConnect);
                    // In a 64-bit process, a connection type that reports no 64-bit support is
                    // refused before any connection attempt.
                    if (ProcessLibrary.IsRunningAs64Bit && !sourceConnect.Supports64bit) {
                        MessageBox.Show(TextManager.Current["ScadaConnectionDoesntSupported64bit", sourceConnect.DatasourceType.ToString()], TextManager.Current["ScadaConnect"], MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    } else {
                        // This early return happens before the busy animation is shown, so there
                        // is nothing to hide.
                        if (!ScadaConnectionManager.CheckIfScadaFileExists(sourceConnect)) {
                            MessageBox.Show(this, TextManager.Current["sourceFileDoesNotExist"],
                                TextManager.Current["hs.InformationalMessageBoxTitle"],
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                        Syrofen.Framework.ProjectWiseFacade.NonModalProgress.ShowBusyAnimation("Testing Connection...");
                        // Rebuilds a proxy from the current proxy's serialization. A null result
                        // means the source cannot be reached. The animation is hidden here because
                        // the throw comes before the inner try, so its finally block does not run.
                        if (ScadaSupportLibrary.CreateProjectWiseFileProxy(ProjectWiseFileProxy.Serialize(), false, LogStreamWriter) == null) {
                            Syrofen.Framework.ProjectWiseFacade.NonModalProgress.HideBusyAnimation();
                            LogStreamWriter.LogMessage(TextManager.Current["hs.ConnectionTestSourceUnavailable"]);
                            throw new ApplicationException(TextManager.Current["hs.ConnectionTestSourceUnavailable"]);
                        }
                        // Starts as Failure so that, if TestConnection throws, the finally block
                        // still reports a failure and hides the animation before the exception
                        // reaches the outer catch.
                        ConnectionCheckResults connectionSucceeded = ConnectionCheckResults.Failure;
                        string failureMessages = string.Empty;
                        try {
                            connectionSucceeded = sourceConnect.TestConnection(ref failureMessages);
                        } finally{
                            // Order of messages: success first, then any failure text the
                            // connection returned, then the generic message that no connection
                            // could be made.
                            if (connectionSucceeded == ConnectionCheckResults.Success){
                                MessageBox.Show(this, TextManager.Current["hs.ConnectionTestSucceeded"],
                                                TextManager.Current["hs.InformationalMessageBoxTitle"],
                                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }else if(!string.IsNullOrEmpty(failureMessages)){
                                // In a 64-bit process, a failure text that names the ACE 12.0 OLE
                                // DB provider gets the install warning instead of the raw text.
                                if (ProcessLibrary.IsRunningAs64Bit && failureMessages.Contains("Microsoft.ACE.OLEDB.12.0"))
                                {
                                    ShowACE64NotInstalledErrorMessage();
                                }
                                else
                                {
                                    MessageBox.Show(this, failureMessages, TextManager.Current["hs.InformationalMessageBoxTitle"],
                                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                            }else if(ConnectionCheckResults.ConnectionStringNotFound == connectionSucceeded){
                                MessageBox.Show(this, TextManager.Current["CouldNotEstablishScadaConnection"],
                                    TextManager.Current["hs.InformationalMessageBoxTitle"],
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }else{
                                MessageBox.Show(this, TextManager.Current["CouldNotEstablishScadaConnection"],
                                    TextManager.Current["hs.InformationalMessageBoxTitle"],
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            // Hidden in finally, so the animation closes whether or not
                            // TestConnection threw.
                            Syrofen.Framework.ProjectWiseFacade.NonModalProgress.HideBusyAnimation();
                        }
                    
                    }
                }
            }catch (Exception exceptionError){
                // Applies the same ACE check as the inner block, but to exception messages.
                if (ProcessLibrary.IsRunningAs64Bit && exceptionError.Message.Contains("Microsoft.ACE.OLEDB.12.0"))
                {
                    ShowACE64NotInstalledErrorMessage();
                }
                else
                {
                    MessageBox.Show(this, exceptionError.Message, TextManager.Current["hs.ConnectionTestFailed"],
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                    LogStreamWriter.LogMessage(exceptionError.Message);
                    LogStreamWriter.LogMessage(TextManager.Current["hs.ConnectionTestFailed"]);
                }
                // Every caught exception goes to LogException, in addition to the direct log lines
                // written in the non-ACE branch.
                ScadaSupportLibrary.LogException(exceptionError, LogStreamWriter);
            }
        }

        /// <summary>
        /// Invalid input returns before DialogResult is set, so the dialog stays open with focus on
        /// the field that ValidateConnectionInput chose. Otherwise the last edits are written into
        /// the selected connection before the form closes.
        /// </summary>
        void OK_Click(object sender, System.EventArgs e) {
            if (ValidateConnectionInput() == false) {
                return;
            }
            this.DialogResult = System.Windows.Forms.DialogResult.OK;

            if (ConnectionView.SelectedNode != null) {
                UpdateConnectionSources(ScadaConnectionManager.GetConnection(ConnectionView.SelectedNode.Text),
                                    ConnectionView.SelectedNode.Text);
            }
            this.Close();
        }

        void Cancel_Click(object sender, System.EventArgs e) {
            // Passes the deep copy taken in the constructor back to the manager, replacing the
            // list that the dialog edited.
            ScadaConnectionManager.SetConnectionList(m_originalConnectionsTable);
            this.Close();
        }

        /// <summary>
        /// Insert creates a connection of class ScadaConnection; the items of its drop-down menu
        /// create other classes through menuItem1_Click.
        /// </summary>
        void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e) {
            if (e.Button == Insert) {
                AddConnection("ScadaConnection");
            } else if (e.Button == Rename) {
                ConnectionView.Rename();
            } else if (e.Button == Duplicate) {
                ConnectionView.Duplicate();
            } else if (e.Button == Delete) {
                ConnectionView.Remove();
                // Delete is followed by a refresh, so the detail group and the edit buttons become
                // disabled once the list count reaches zero.
                RefreshUnboundControls();
            }
        }
       
        string FixupConnectionStringIfX64(string connectionString) {
            // Returns the string after OleDbLibrary.FixupOleDbJetConnectionStringsIfX64 has
            // processed it.
            return OleDbLibrary.FixupOleDbJetConnectionStringsIfX64(connectionString);
        }

        void menuItem2_Click(object sender, System.EventArgs e) {
        }

        void menuItem1_Click(object sender, System.EventArgs e) {
            MenuItem obj = (MenuItem)sender;
            // LoadForm gave each item the Index of its position in m_connectionClassNames, so
            // GetByIndex returns the matching type name. For example, the item at Index 2 maps to
            // the class name stored at sorted position 2.
            string connectionClassName = (string)m_connectionClassNames.GetByIndex(obj.Index);
            AddConnection(connectionClassName);
        }

        /// <summary>
        /// Seeds the dialog from the field-name fields and from the date-time pair for the type
        /// currently in the combo box. On OK, the new date-time pair is stored under that same
        /// type, so choosing a different type afterwards reads a different pair. Nothing reaches
        /// the connection object until UpdateConnectionSources runs.
        /// </summary>
        private void buttonAdvancedOptions_Click(object sender, System.EventArgs e) {
            ConnectionAdvancedOptionsForm advancedForm = new ConnectionAdvancedOptionsForm();
            // populate default values with current ones
            advancedForm.FieldnamePrefix = m_fieldnamePrefix;
            advancedForm.FieldnameSuffix = m_fieldnameSuffix;
            string[] dateTimePrefixSuffix = GetDateTimePrefixAndSuffixValues();
            advancedForm.DateTimePrefix = dateTimePrefixSuffix[0];
            advancedForm.DateTimeSuffix = dateTimePrefixSuffix[1];
            if (advancedForm.ShowDialog() == DialogResult.OK) {
                SetDateTimePrefixAndSuffixValues(advancedForm.DateTimePrefix, advancedForm.DateTimeSuffix);
                m_fieldnamePrefix = advancedForm.FieldnamePrefix;
                m_fieldnameSuffix = advancedForm.FieldnameSuffix;
            }
        }

        private void buttonBrowse_Click(object sender, System.EventArgs e)
        {
            // Reads the combo box selection, so a type must already be selected before browsing.
            DataSourceType selectedDataSourceType = ScadaConnectionManager.DataSourceTypeStringToEnum(comboBoxConnectionType.SelectedItem.ToString());
            // Both are set to null first, so the checks at the end update the text boxes only with
            // values from this browse. A cancelled file dialog leaves DataSourceFileLocation null,
            // and then no connection string is built.
            ConnectionString = null;
            DataSourceFileLocation = null;

            switch (selectedDataSourceType)
            {
                //ole db
                case DataSourceType.AccessDatabase20:
                    // File-based types open a file picker filtered to their format. A connection
                    // string is built from the chosen local path only when a file was picked.
                    ShowOpenFileDialog("Access 2.0 (*.mdb) |*.mdb");
                    if (DataSourceFileLocation != null)
                    {
                        ConnectionString = ScadaConnectionManager.CreateOleDatabaseConnectionString(DataSourceType.AccessDatabase20, DataSourceFileLocation);
                    }
                    break;
                case DataSourceType.AccessDatabase70:
                    ShowOpenFileDialog("Access 97/7.0 (3.0)|*.mdb");
                    if (DataSourceFileLocation != null)
                    {
                        ConnectionString = ScadaConnectionManager.CreateOleDatabaseConnectionString(DataSourceType.AccessDatabase70, DataSourceFileLocation);
                    }
                    break;
                case DataSourceType.AccessDatabase80:
                    ShowOpenFileDialog("Access 2003/2002/2000 (4.0) (*.mdb)|*.mdb");
                    if (DataSourceFileLocation != null)
                    {
                        ConnectionString = ScadaConnectionManager.CreateOleDatabaseConnectionString(DataSourceType.AccessDatabase80, DataSourceFileLocation);
                    }
                    break;
                case DataSourceType.AccessDatabase12:
                    ShowOpenFileDialog("Access 2007 (12.0) (*.accdb)|*.accdb");
                    if (DataSourceFileLocation != null)
                    {
                        ConnectionString = ScadaConnectionManager.CreateOleDatabaseConnectionString(DataSourceType.AccessDatabase12, DataSourceFileLocation);
                    }
                    break;
                case DataSourceType.ExcelWorkbook12:
                    ShowOpenFileDialog("Excel 2007 (12.0)|*.xlsx");
                    if (DataSourceFileLocation != null)
                    {
                        ConnectionString = ScadaConnectionManager.CreateOleDatabaseConnectionString(DataSourceType.ExcelWorkbook12, DataSourceFileLocation);
                    }
                    break;
                case DataSourceType.ExcelWorkbook30:
                    ShowOpenFileDialog("Excel 3.0 |*.xls");
                    if (DataSourceFileLocation != null)
                    {
                        ConnectionString = ScadaConnectionManager.CreateOleDatabaseConnectionString(DataSourceType.ExcelWorkbook30, DataSourceFileLocation);
                    }
                    break;
                case DataSourceType.ExcelWorkbook40:
                    ShowOpenFileDialog("Excel 4.0|*.xls");
                    if (DataSourceFileLocation != null)
                    {
                        ConnectionString = ScadaConnectionManager.CreateOleDatabaseConnectionString(DataSourceType.ExcelWorkbook40, DataSourceFileLocation);
                    }
                    break;
                case DataSourceType.ExcelWorkbook50:
                    ShowOpenFileDialog("Excel 95 (5.0)|*.xls");
                    if (DataSourceFileLocation != null)
                    {
                        ConnectionString = ScadaConnectionManager.CreateOleDatabaseConnectionString(DataSourceType.ExcelWorkbook50, DataSourceFileLocation);
                    }
                    break;
                case DataSourceType.ExcelWorkbook80:
                    ShowOpenFileDialog("Excel 2003/XP/2000/97 (8.0)|*.xls");
                    if (DataSourceFileLocation != null)
                    {
                        ConnectionString = ScadaConnectionManager.CreateOleDatabaseConnectionString(DataSourceType.ExcelWorkbook80, DataSourceFileLocation);
                    }
                    break;

                //non ole db
                case DataSourceType.OdbcDataSource:
                    // Server-based types use the data connection dialog, which sets
                    // ConnectionString and DataSourceFileLocation itself.
                    ShowDataConnectionDialog(DataSourceType.OdbcDataSource);
                    break;

                case DataSourceType.SqlDataSource:
                    ShowDataConnectionDialog(DataSourceType.SqlDataSource);
                    break;

                case DataSourceType.OracleDataSource:
                    ShowDataConnectionDialog(DataSourceType.OracleDataSource);
                    break;
            }

            //update the text boxes (we don't want to do this for string based
            //types b/c they already show the string with each change
            if (ConnectionString != null)
            {
                textBoxConnectionString.Text = ConnectionString;
            }
            if (DataSourceFileLocation != null)
            {
                textBoxDataSource.Text = DataSourceFileLocation;
            }
        }

        private void checkBoxCustomConnectionString_CheckedChanged(object sender, System.EventArgs e)
        {
            // A custom string makes the string box editable and disables Browse, so only one of
            // the two ways of setting the string is active at a time.
            textBoxConnectionString.ReadOnly = !checkBoxCustomConnectionString.Checked;
            buttonBrowse.Enabled = !checkBoxCustomConnectionString.Checked;
        }

        private void comboBoxConnectionType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The listed Access and Excel types cannot use a custom string. The checkbox is hidden
            // and unchecked, and if it was checked, its CheckedChanged handler makes the string
            // box read-only again and re-enables Browse.
            DataSourceType selectedSourceType = ScadaConnectionManager.DataSourceTypeStringToEnum(comboBoxConnectionType.SelectedItem.ToString());
            switch (selectedSourceType)
            {
                case DataSourceType.AccessDatabase20:
                case DataSourceType.AccessDatabase70:
                case DataSourceType.AccessDatabase80:
                case DataSourceType.ExcelWorkbook30:
                case DataSourceType.ExcelWorkbook40:
                case DataSourceType.ExcelWorkbook50:
                case DataSourceType.ExcelWorkbook80:
                case DataSourceType.ExcelWorkbook12:
                    checkBoxCustomConnectionString.Hide();
                    checkBoxCustomConnectionString.Checked = false;
                    break;
                default:
                    checkBoxCustomConnectionString.Show();
                    break;
            }
            // Changing the type clears both boxes, so a string is never kept with a different
            // type. This also happens when LoadSources changes the selection, and LoadSources
            // refills the boxes afterwards.
            textBoxDataSource.Clear();
            textBoxConnectionString.Clear();
        }

        #endregion
        /// <summary>
        /// Set by the browse helpers, and by UpdateConnectionSources from textBoxDataSource. Null
        /// means no file or data source was obtained in the current browse.
        /// </summary>
        public string DataSourceFileLocation {
            get {
                return m_fileLocation;
            }
            set {
                m_fileLocation = value;
            }
        }
        /// <summary>
        /// Holds the string built or returned by the last browse. UpdateConnectionSources writes
        /// the text box to the connection, not this property.
        /// </summary>
        public string ConnectionString {
            get {
                return m_connectionString;
            }
            set {
                m_connectionString = value;
            }
        }

        protected System.Windows.Forms.ToolBar ToolBarMain {
            get {
                return toolBar1;
            }
        }
        /// <summary>
        /// Enables the detail group and the Delete, Duplicate and Rename buttons only when the
        /// manager's list holds at least one connection. Insert is not changed here, so a first
        /// connection can still be added.
        /// </summary>
        void RefreshUnboundControls() {
            System.Collections.Hashtable connectionList = ScadaConnectionManager.ScadaConnectionList;

            Details.Enabled = connectionList.Count > 0;
            Delete.Enabled = connectionList.Count > 0;
            Duplicate.Enabled = connectionList.Count > 0;
            Rename.Enabled = connectionList.Count > 0;
        }
        private void LoadForm()
        {
            foreach (DataSourceType datasourceType in Enum.GetValues(typeof(DataSourceType)))
            {
                // ProjectWiseBridgeConfiguration is left out of the list because that type is
                // edited through the Citect control and is never chosen here.
                if (datasourceType != DataSourceType.ProjectWiseBridgeConfiguration)
                {
                    string connectionType = ScadaConnectionManager.GetDataSoureTypeString(datasourceType);
                    comboBoxConnectionType.Items.Add(connectionType);
                }
            }

            if(comboBoxConnectionType != null)
            {
                // Once Sorted is set, the combo box keeps its items in alphabetical order of their
                // display text.
                comboBoxConnectionType.Sorted = true;
            }

            System.Collections.Hashtable connectionList = ScadaConnectionManager.ScadaConnectionList;

            // The tree receives the live list, not the copy, and this form is its IUpdateSource.
            ConnectionView.Initialize(connectionList, TextManager.Current["hs.NewConnectionTemplateName"], this);
            ConnectionView.LoadData(connectionList.Keys);

            // Replaces the menu items created in InitializeComponent with one item per class in
            // ScadaConnectionFactory.ConnectionClasses.
            ConnectionSource.MenuItems.Clear();
            m_connectionClassNames = new SortedList(3);
            foreach (Type t in ScadaConnectionFactory.ConnectionClasses) {
                string localized = TextManager.Current[t.Name];
                // The keys are localized names, so two classes with the same localized text would
                // make Add throw.
                m_connectionClassNames.Add(localized, t.Name);
            }

            for (int i = 0; i < m_connectionClassNames.Count; i++) {
                string key = (string)m_connectionClassNames.GetKey(i);
                // Every item shares menuItem1_Click, and Index carries the item's position; for
                // example, the first key in alphabetical order gets Index 0.
                MenuItem obj = new MenuItem(key, new EventHandler(menuItem1_Click));
                obj.Index = i;
                ConnectionSource.MenuItems.AddRange(new MenuItem[] { obj });
            }

            RefreshUnboundControls();
        }


        /// <summary>
        /// Refuses to add a connection while the current detail view is invalid. The new name comes
        /// from the tree and the object from the factory, by class name. After the connection is
        /// added, the layout switches to its type and the button states are refreshed.
        /// </summary>
        private void AddConnection(string connectionClassName) {
            if (ValidateConnectionInput() == false) {
                return;
            }
            string name = ConnectionView.CreateNewName();
            IScadaConnection connect = ScadaConnectionFactory.CreateConnection(connectionClassName, LogStreamWriter);
            ((IEditNamable)connect).Name = name;
            ConnectionView.Add(name, connect, true);
            ShowConnectionFor(connect.DatasourceType);
            RefreshUnboundControls();
        }
        /// <summary>
        /// Chooses between two layouts. ProjectWiseBridgeConfiguration shows the Citect control and
        /// hides the combo box, string, data source, browse and custom-string controls; every other
        /// type does the reverse. The advanced options and test buttons are not changed, so they
        /// remain visible in both layouts.
        /// </summary>
        void ShowConnectionFor(DataSourceType dataSourceType) {
            bool isPWBC = dataSourceType == DataSourceType.ProjectWiseBridgeConfiguration;

            m_CitectConnectionControl.Visible = isPWBC;

            bool showOldStyleControls = isPWBC == false;
            label1.Visible = showOldStyleControls;
            label3.Visible = showOldStyleControls;
            textBoxConnectionString.Visible = showOldStyleControls;
            comboBoxConnectionType.Visible = showOldStyleControls;
            textBoxDataSource.Visible = showOldStyleControls;
            buttonBrowse.Visible = showOldStyleControls;
            labelSelectDataSource.Visible = showOldStyleControls;
            checkBoxCustomConnectionString.Visible = showOldStyleControls;
        }

        /// <summary>
        /// Copies the detail controls into connect and returns the same object. For ordinary types,
        /// the combo box and string box set the type and the connection string. For
        /// ProjectWiseBridgeConfiguration, connect must be a CitectConnection, as the cast
        /// requires, and takes its server, user, password and period from the Citect control. Both
        /// kinds then receive the data source path, the date-time pair for the current combo box
        /// type, and the field-name delimiters.
        /// </summary>
        IScadaConnection UpdateConnectionSources(IScadaConnection connect) {
            if ((ConnectionView.SelectedNode != null) || (connect != null)) {
                if (connect.DatasourceType != DataSourceType.ProjectWiseBridgeConfiguration) {
                    connect.SetDatasourceType(ScadaConnectionManager.DataSourceTypeStringToEnum(comboBoxConnectionType.SelectedItem.ToString()));
                    connect.SetConnectionString(textBoxConnectionString.Text);
                } else {
                    // This is gross but did not want to change many places where these fingers are "hard coded" into the system as of (6/1/07).
                    CitectConnection c = (CitectConnection)connect;
                    c.ServerName = m_CitectConnectionControl.ServerName;
                    c.UserName = m_CitectConnectionControl.UserName;
                    c.Password = m_CitectConnectionControl.Password;
                    c.Period = m_CitectConnectionControl.Period;
                }

                string[] dateTimePrefixSuffix = GetDateTimePrefixAndSuffixValues();
                // Whatever the text box shows becomes the data source path, including a proxy's
                // local file name placed there by LoadSources.
                DataSourceFileLocation = textBoxDataSource.Text;
                // An empty serialization is not written, so the connection keeps its existing
                // value unless a browse or LoadSources supplied one.
                if (ProjectWiseSerializeString != string.Empty) {
                    connect.ProjectWisePersistenceSerializeString = ProjectWiseSerializeString;
                } 
                connect.SetDataSourcePath(DataSourceFileLocation);
                connect.DateTimeSQLPrefix = dateTimePrefixSuffix[0];
                connect.DateTimeSQLSuffix = dateTimePrefixSuffix[1];
                connect.FieldnameSQLPrefix = m_fieldnamePrefix;
                connect.FieldnameSQLSuffix = m_fieldnameSuffix;
            } //endif
            return connect;
        }
        /// <summary>
        /// Also sets the connection's name and switches to the layout for its type. Callers pass
        /// the name they hold for the connection.
        /// </summary>
        IScadaConnection UpdateConnectionSources(IScadaConnection connect, string name) {
            connect = UpdateConnectionSources(connect);
            ((IEditNamable)connect).Name = name;
            ShowConnectionFor(connect.DatasourceType);
            return connect;
        }
        /// <summary>
        /// Fills the detail controls from the named connection; an unknown name leaves them
        /// unchanged. The combo box selection is set before the boxes are filled, because a type
        /// change clears them.
        /// </summary>
        void LoadSources(string Connectionname) {
            IScadaConnection connect = ScadaConnectionManager.GetConnection(Connectionname);
            if (connect != null) {
                Details.Text = TextManager.Current["hs.ConnectionGroupboxLabel",
                                                   EnumerationText.GetConnectionTypeString(connect.DatasourceType)];

                ShowConnectionFor(connect.DatasourceType);

                if (connect.DatasourceType != DataSourceType.ProjectWiseBridgeConfiguration) {
                    comboBoxConnectionType.Enabled = true;
                    // Selecting by display string relies on GetDataSoureTypeString returning the
                    // same text that LoadForm added to the list.
                    comboBoxConnectionType.SelectedItem = ScadaConnectionManager.GetDataSoureTypeString(connect.DatasourceType);
                } else {
                    comboBoxConnectionType.Enabled = false;
                    m_CitectConnectionControl.ServerName = ((CitectConnection)connect).ServerName;
                    m_CitectConnectionControl.UserName = ((CitectConnection)connect).UserName;
                    m_CitectConnectionControl.Password = ((CitectConnection)connect).Password;
                    m_CitectConnectionControl.Period = ((CitectConnection)connect).Period;
                }

                textBoxConnectionString.Text = connect.PersistedConnectionString;
                // The pair is stored under the combo box type just selected, so this call must
                // come after that assignment.
                SetDateTimePrefixAndSuffixValues(connect.DateTimeSQLPrefix, connect.DateTimeSQLSuffix);
                m_fieldnamePrefix = connect.FieldnameSQLPrefix;
                m_fieldnameSuffix = connect.FieldnameSQLSuffix;
                ProjectWiseSerializeString = connect.ProjectWisePersistenceSerializeString;
                // Rebuilds a proxy from the connection's serialization. The setter turns a null
                // result into a LocalFileProxy, so LocalFileName can be read on the next line.
                ProjectWiseFileProxy = ScadaSupportLibrary.CreateProjectWiseFileProxy(ProjectWiseSerializeString, false, LogStreamWriter);
                // A proxy with a local file shows that file; otherwise the stored DataSourcePath
                // is shown.
                if (ProjectWiseFileProxy.LocalFileName != null) {
                    textBoxDataSource.Text = ProjectWiseFileProxy.LocalFileName;
                } else {
                    textBoxDataSource.Text = connect.DataSourcePath;
                }
            }
        }

        ///<summary>
        ///Hook to do validations at the view level
        ///</summary>
        bool ValidateConnectionInput() {
            // With no node selected, the check passes. For the Citect type, the decision belongs
            // to its control. Other types need a combo box selection and a non-empty string; on
            // failure, a message is shown and focus moves to the control that needs fixing.
            string Caption = TextManager.Current["hs.ValidateMissingInputCaption"];
            if (ConnectionView.SelectedNode == null) {
                return true;
            }

            IScadaConnection connect = ScadaConnectionManager.GetConnection(ConnectionView.SelectedNode.Text);
            if (connect.DatasourceType == DataSourceType.ProjectWiseBridgeConfiguration) {
                return m_CitectConnectionControl.ValidateConnectionInput();
            }
            if (comboBoxConnectionType.SelectedItem == null) {
                MessageBox.Show(this, TextManager.Current["hs.SelectAConnectionType"], Caption);
                comboBoxConnectionType.Focus();
                return false;
            } else if (textBoxConnectionString.Text == null || textBoxConnectionString.Text.Length <= 0) {
                MessageBox.Show(this, TextManager.Current["hs.EnterConnectionString"], Caption);
                textBoxConnectionString.Focus();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs the data connection dialog configured for the given type. On OK, the returned
        /// string becomes ConnectionString and the data source is taken from it. The string is
        /// split on ';', and each piece containing "Dsn" (ODBC) or "Data Source" (the other types)
        /// is split on '='. For example, "Provider=X;Data Source=srv" yields "srv". The last
        /// matching piece wins, and a piece without '=' is used whole.
        /// </summary>
        private void ShowDataConnectionDialog(DataSourceType datasourceType)
        {
            Microsoft.Data.ConnectionUI.DataConnectionDialog dcd = new Microsoft.Data.ConnectionUI.DataConnectionDialog();
            Microsoft.Data.ConnectionUI.DataConnectionConfiguration dcc = new Microsoft.Data.ConnectionUI.DataConnectionConfiguration();

            dcc.LoadConfiguration(dcd, datasourceType);

            Microsoft.Data.ConnectionUI.DataConnectionDialog.Show(dcd);

            // On any other result, both properties keep the null that buttonBrowse_Click set, so
            // the text boxes stay unchanged.
            if (DialogResult.OK == dcd.DialogResult)
            {
                ConnectionString = dcd.ConnectionString;

                string[] connectionStringPieces = dcd.ConnectionString.Split(';');
                foreach (string csPiece in connectionStringPieces)
                {
                    //pull out the data source information
                    if (datasourceType == DataSourceType.OdbcDataSource)
                    {
                        if (csPiece.Contains("Dsn"))
                        {
                            string[] dataSourceElements = csPiece.Split('=');
                            if (dataSourceElements != null)
                            {
                                if (dataSourceElements.Length > 1)
                                {
                                    this.DataSourceFileLocation = dataSourceElements[1];
                                }
                                else
                                {
                                    this.DataSourceFileLocation = dataSourceElements[0];
                                }
                            }
                        }
                    }
                    else
                    {
                        if (csPiece.Contains("Data Source"))
                        {
                            string[] dataSourceElements = csPiece.Split('=');
                            if (dataSourceElements != null)
                            {
                                if (dataSourceElements.Length > 1)
                                {
                                    this.DataSourceFileLocation = dataSourceElements[1];
                                }
                                else
                                {
                                    this.DataSourceFileLocation = dataSourceElements[0];
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// On OK, this stores the proxy's local file name, serialization, path text and the proxy
        /// itself, then calls EnsureFileIsUpToDate on the proxy. On cancel, all four are reset:
        /// location null, both strings empty and a new LocalFileProxy. The empty serialization is
        /// then not written by UpdateConnectionSources.
        /// </summary>
        private void ShowOpenFileDialog(string filter) {
            Syrofen.ProjectWiseFacade.OpenFileWrapper openFileDialog = new OpenFileWrapper();
            openFileDialog.CheckFileExists = true;
            openFileDialog.CheckPathExists = true;
            openFileDialog.DefaultExt = "";
            openFileDialog.Filter = filter;
            openFileDialog.ShowReadOnly = false;
            openFileDialog.Title = TextManager.Current["SCADAConnectOpen"];
            if (openFileDialog.ShowPrompt(null, false) == DialogResult.OK) {
                DataSourceFileLocation = openFileDialog.FileProxy.LocalFileName;
                ProjectWiseSerializeString = openFileDialog.FileProxy.Serialize();
                ProjectWisePath = openFileDialog.FileProxy.ToString();
                ProjectWiseFileProxy = openFileDialog.FileProxy;
                openFileDialog.FileProxy.EnsureFileIsUpToDate();
            } else {
                DataSourceFileLocation = null;
                ProjectWiseSerializeString = string.Empty;
                ProjectWisePath = string.Empty;
                ProjectWiseFileProxy = new LocalFileProxy();
            }
        }

        /// <summary>
        /// Stores the pair in the fields chosen by the combo box text, not by the connection. SQL
        /// and ODBC each have their own pair, Oracle and the Access and Excel types share the OLE
        /// DB pair, and any other type drops the values.
        /// </summary>
        private void SetDateTimePrefixAndSuffixValues(string prefix, string suffix)
        {
            string selectedItem = comboBoxConnectionType.Text;
            DataSourceType selectedSource = ScadaConnectionManager.DataSourceTypeStringToEnum(selectedItem);
            switch (selectedSource)
            {
                case DataSourceType.SqlDataSource:
                    m_sqlDateTimePrefixForSql = prefix;
                    m_sqlDateTimeSuffixForSql = suffix;
                    break;
                case DataSourceType.OdbcDataSource:
                    m_sqlDateTimePrefixForOdbc = prefix;
                    m_sqlDateTimeSuffixForOdbc = suffix;
                    break;
                case DataSourceType.OracleDataSource:
                //NOTE, below we are intentionally falling through all the excel stuff
                case DataSourceType.AccessDatabase20:
                case DataSourceType.AccessDatabase70:
                case DataSourceType.AccessDatabase80:
                case DataSourceType.AccessDatabase12:
                case DataSourceType.ExcelWorkbook30:
                case DataSourceType.ExcelWorkbook40:
                case DataSourceType.ExcelWorkbook50:
                case DataSourceType.ExcelWorkbook80:
                case DataSourceType.ExcelWorkbook12:
                    m_sqlDateTimePrefixForOledb = prefix;
                    m_sqlDateTimeSuffixForOledb = suffix;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Returns [prefix, suffix] for the type in the combo box. A stored pair is returned when
        /// it is set and differs from the defaults; otherwise the defaults are returned. For
        /// example, SQL with "#" and "#" stored returns them, but SQL with both stored values null
        /// returns the single-quote pair. For types without a case, both entries stay null.
        /// </summary>
        private string[] GetDateTimePrefixAndSuffixValues()
        {
            string[] prefixSuffix = new string[2];
            string selectedItem = comboBoxConnectionType.Text;
            DataSourceType selectedSource = ScadaConnectionManager.DataSourceTypeStringToEnum(selectedItem);
            switch (selectedSource)
            {
                case DataSourceType.SqlDataSource:
                    if (!(m_sqlDateTimePrefixForSql == m_defaultSqlDateTimePrefixForSql && m_sqlDateTimeSuffixForSql == m_defaultSqlDateTimeSuffixforSql) && (m_sqlDateTimePrefixForSql != null || m_sqlDateTimeSuffixForSql != null))
                    {
                        prefixSuffix[0] = m_sqlDateTimePrefixForSql;
                        prefixSuffix[1] = m_sqlDateTimeSuffixForSql;
                    }
                    else
                    {
                        prefixSuffix[0] = m_defaultSqlDateTimePrefixForSql;
                        prefixSuffix[1] = m_defaultSqlDateTimeSuffixforSql;
                    }
                    break;
                case DataSourceType.OdbcDataSource:
                    if (!(m_sqlDateTimePrefixForOdbc == m_defaultSqlDateTimePrefixForOdbc && m_sqlDateTimeSuffixForOdbc == m_defaultSqlDateTimeSuffixForOdbc) && (m_sqlDateTimePrefixForOdbc != null || m_sqlDateTimePrefixForOdbc != null))
                    {
                        prefixSuffix[0] = m_sqlDateTimePrefixForOdbc;
                        prefixSuffix[1] = m_sqlDateTimeSuffixForOdbc;
                    }
                    else
                    {
                        prefixSuffix[0] = m_defaultSqlDateTimePrefixForOdbc;
                        prefixSuffix[1] = m_defaultSqlDateTimeSuffixForOdbc;
                    }
                    break;
                case DataSourceType.OracleDataSource:
                //NOTE, below we are intentionally falling through all the excel stuff
                case DataSourceType.AccessDatabase20:
                case DataSourceType.AccessDatabase70:
                case DataSourceType.AccessDatabase80:
                case DataSourceType.AccessDatabase12:
                case DataSourceType.ExcelWorkbook30:
                case DataSourceType.ExcelWorkbook40:
                case DataSourceType.ExcelWorkbook50:
                case DataSourceType.ExcelWorkbook80:
                case DataSourceType.ExcelWorkbook12:
                    if (!(m_sqlDateTimePrefixForOledb == m_defaultSqlDateTimePrefixForOledb && m_sqlDateTimeSuffixForOledb == m_defaultSqlDateTimeSuffixForOledb) && (m_sqlDateTimePrefixForOledb != null || m_sqlDateTimeSuffixForOledb != null))
                    {
                        prefixSuffix[0] = m_sqlDateTimePrefixForOledb;
                        prefixSuffix[1] = m_sqlDateTimeSuffixForOledb;
                    }
                    else
                    {
                        prefixSuffix[0] = m_defaultSqlDateTimePrefixForOledb;
                        prefixSuffix[1] = m_defaultSqlDateTimeSuffixForOledb;
                    }
                    break;
                default:
                    break;
            }

            return prefixSuffix;
        }

        #region Public methods
        /// <summary>
        /// Initializes SCADA Connect.
        /// </summary>
        /// <param name = "appmodel">The IApplication object.</param>
        public static void Initialize(IApplicationModel appmodel) {
            // Until this runs, HelpPath is null. The description must implement
            // IApplicationHelpInformation, or the cast throws.
            HelpPath = ((IApplicationHelpInformation)appmodel.Description).HelpFile;
        }

        /// <summary>
        /// Serialize entire object to store in ProjectWise's attribute column.
        /// </summary>
        private string ProjectWiseSerializeString {
            get {
                return projectWiseSerializeString;
            }
            set {
                projectWiseSerializeString = value;
            }
        }

        /// <summary>
        /// ProjectWise path.
        /// </summary>
        private string ProjectWisePath {
            get {
                return m_projectWisePath;
            }

            set {
                m_projectWisePath = value;
            }

        }

        /// <summary>
        /// ProjectWise File Proxy.
        /// </summary>
        private Syrofen.ProjectWiseFacade.IFileProxy ProjectWiseFileProxy {
            get {
                return m_projectWiseFileProxy;
            }

            set {
                // A null assignment is replaced by a new LocalFileProxy, so the property can be
                // dereferenced after any assignment.
                if (value != null) {
                    m_projectWiseFileProxy = value;
                } else {
                    m_projectWiseFileProxy = new LocalFileProxy();
                }
            }

        }
        #endregion
    }
}
