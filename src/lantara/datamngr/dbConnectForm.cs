/*
 * A dialog that picks a data source, shows or edits its file or connection string, and saves the
 * choice into the option store and dbUtil. The constructor fills the provider list, then
 * LoadSettings selects the entry matching dbUtil's current method and the stored provider.
 * Changing the selection switches between the file group and the connection group, which share one
 * place on the form. Test and catalog lookup run dbUtil against the typed string only for the
 * length of the call, through WithTypedConnection. OK runs StoreSettings, which checks the input,
 * writes the DB_CONNECT keys and resets dbUtil. The static running flag is shared by every
 * instance.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace lantara.datamngr
{
    /// <summary>
    /// Chooses how the data is reached (XML file, Access file, OLE DB or ODBC connection string)
    /// and stores it in the [DB_CONNECT] keys dbUtil reads. Cancel leaves the settings as they were.
    /// </summary>
    public class dbConnectForm : Form
    {
        /// <summary>
        /// The kind of data source of a list item; it decides the SqlMethod and the page shown.
        /// </summary>
        public enum ProviderType
        {
            /// <summary>
            /// Xml is also the fallback of Method2Type for every method it does not list, Unknown
            /// included.
            /// </summary>
            Xml, Process, Ole, Odbc
        }

        /// <summary>
        /// Static, so every instance shares it; it is set in the constructor and cleared in both
        /// OnFormClosed and Dispose, so a form disposed without being shown still clears it.
        /// </summary>
        private static bool m_bIsRunning = false;
        /// <summary>
        /// Stays "" unless StoreSettings succeeds.
        /// </summary>
        private string m_sConnectionString = "";

        /// <summary>
        /// True from the dialog's creation until it is closed, so that dbUtil does not log in again
        /// or open this dialog a second time meanwhile.
        /// </summary>
        public static bool IsRunning
        {
            get { return m_bIsRunning; }
        }

        /// <summary>
        /// The connection string stored with OK ("" for the file methods).
        /// </summary>
        public string ConnectionString
        {
            get { return m_sConnectionString; }
        }

        /// <summary>
        /// The list is filled before LoadSettings because LoadSettings selects by index; setting
        /// SelectedIndex there raises SelectedIndexChanged, which shows the right group.
        /// </summary>
        public dbConnectForm()
        {
            m_bIsRunning = true;
            gc.SetLanguage();
            InitializeComponent();

            string sHintOle = gc.S("Connect_oledb_hint");
            string sHintOdbc = gc.S("Connect_odbc_hint");
            cbProvider.Items.Add(new cbItemProvider(gc.S("XML_file"), ProviderType.Xml, gc.S("XML_file"), "", gc.S("Connect_xml_hint")));
            cbProvider.Items.Add(new cbItemProvider(gc.S("Access_Database"), ProviderType.Process, gc.S("Access_Database"), "Microsoft Access", gc.S("Connect_access_hint")));
            // The OLE DB entries differ only in the provider name, which TypedConnectionString
            // prepends when the typed string names no provider.
            cbProvider.Items.Add(new cbItemProvider("Microsoft SQL Server (OLE DB)", ProviderType.Ole, "OLE DB", "SQLOLEDB", sHintOle));
            cbProvider.Items.Add(new cbItemProvider("Oracle (OLE DB)", ProviderType.Ole, "OLE DB", "OraOLEDB.Oracle", sHintOle));
            cbProvider.Items.Add(new cbItemProvider("MySQL (OLE DB)", ProviderType.Ole, "OLE DB", "MySQLProv", sHintOle));
            cbProvider.Items.Add(new cbItemProvider("Microsoft Access (OLE DB)", ProviderType.Ole, "OLE DB", "Microsoft.ACE.OLEDB.12.0", sHintOle));
            cbProvider.Items.Add(new cbItemProvider("MySQL / MariaDB (ODBC)", ProviderType.Odbc, "ODBC", "MySQL", sHintOdbc));
            cbProvider.Items.Add(new cbItemProvider("Microsoft SQL Server (ODBC)", ProviderType.Odbc, "ODBC", "SQL Server", sHintOdbc));
            cbProvider.Items.Add(new cbItemProvider("Oracle (ODBC)", ProviderType.Odbc, "ODBC", "Oracle", sHintOdbc));

            LoadSettings();
        }

        private cbItemProvider CurrentItem
        {
            // Null while nothing is selected.
            get { return cbProvider.SelectedItem as cbItemProvider; }
        }

        /// <summary>
        /// Method2Type and Type2Method undo each other for Process, Odbc and Ole; every other value
        /// maps to Xml, so Unknown comes back as Xml.
        /// </summary>
        private static ProviderType Method2Type(dbUtil.SqlMethod method)
        {
            switch (method)
            {
                case dbUtil.SqlMethod.Process: return ProviderType.Process;
                case dbUtil.SqlMethod.Odbc: return ProviderType.Odbc;
                case dbUtil.SqlMethod.Ole: return ProviderType.Ole;
            }
            return ProviderType.Xml;
        }

        private static dbUtil.SqlMethod Type2Method(ProviderType type)
        {
            switch (type)
            {
                case ProviderType.Process: return dbUtil.SqlMethod.Process;
                case ProviderType.Odbc: return dbUtil.SqlMethod.Odbc;
                case ProviderType.Ole: return dbUtil.SqlMethod.Ole;
            }
            return dbUtil.SqlMethod.Xml;
        }

        /// <summary>
        /// Shows the settings in use: the item of the current method and provider, its file or
        /// connection string and catalog.
        /// </summary>
        private void LoadSettings()
        {
            ProviderType type = Method2Type(dbUtil.CurrentSqlMethod);
            string sProvider = Option.Get("DB_CONNECT", "Provider");
            // The item of the stored provider, else the first item of the method.
            int index = -1;
            // Trace with method Odbc and stored provider "Oracle": index 6 (first ODBC entry) is
            // taken, index 7 does not match, and index 8 replaces it because it matches the
            // provider and 6 did not. A later entry with the same provider does not replace an
            // earlier match.
            for (int i = 0; i < cbProvider.Items.Count; i++)
            {
                cbItemProvider item = (cbItemProvider)cbProvider.Items[i];
                if (item.ProviderType == type && (index < 0 || (su.Equals(item.Provider, sProvider) &&
                    !su.Equals(((cbItemProvider)cbProvider.Items[index]).Provider, sProvider))))
                {
                    index = i;
                }
            }
            cbProvider.SelectedIndex = index;

            cbAccessProcess.Text = Option.Get("DB_CONNECT", "AccessProcess");
            // The file methods keep their file path in CurrentCatalog; the connection methods show
            // the string and the catalog.
            if (type == ProviderType.Xml || type == ProviderType.Process)
            {
                tbFile.Text = dbUtil.CurrentCatalog;
            }
            else
            {
                tbConnection.Text = dbUtil.ConnectionString;
                cbCatalog.Text = dbUtil.GetCurrentCatalog();
            }
        }

        private void cbProvider_SelectedIndexChanged(object sender, EventArgs e)
        {
            cbItemProvider item = CurrentItem;
            // Reached while SelectedIndex is -1; both groups are left as they are.
            if (item == null)
            {
                return;
            }
            bool bFile = item.ProviderType == ProviderType.Xml || item.ProviderType == ProviderType.Process;
            gbFile.Visible = bFile;
            gbConnection.Visible = !bFile;
            gbFile.Text = item.TabText;
            gbConnection.Text = item.TabText;
            lblAccessProcess.Visible = item.ProviderType == ProviderType.Process;
            cbAccessProcess.Visible = item.ProviderType == ProviderType.Process;
            butDataLink.Visible = item.ProviderType == ProviderType.Ole;
            lblDescription.Text = item.Description;
        }

        private void butBrowse_Click(object sender, EventArgs e)
        {
            cbItemProvider item = CurrentItem;
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                // False so that a new file name can be entered as well as an existing one.
                dlg.CheckFileExists = false;
                dlg.FileName = tbFile.Text;
                dlg.Title = gc.S("Open_Database_File");
                // With nothing selected, the XML filter is used.
                if (item != null && item.ProviderType == ProviderType.Process)
                {
                    dlg.Filter = gc.S("Access_Database") + " (*.mdb)|*.mdb|" + gc.S("Access_Database") + " (*.accdb)|*.accdb|*.* (*.*)|*.*";
                    dlg.DefaultExt = "mdb";
                }
                else
                {
                    dlg.Filter = gc.S("XML_file") + " (*.xml)|*.xml";
                    dlg.DefaultExt = "xml";
                }
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    tbFile.Text = dlg.FileName;
                }
            }
        }

        private void butDataLink_Click(object sender, EventArgs e)
        {
            string sConnection = tbConnection.Text;
            // The typed text is passed in by reference, and dbUtil may put a new string into it.
            dbUtil.GetDataLinkConnectionString(this, ref sConnection);
            // "" is a cancelled dialog, "?" a dialog that could not be called.
            if (!string.IsNullOrEmpty(sConnection) && sConnection != "?")
            {
                tbConnection.Text = sConnection;
            }
        }

        /// <summary>
        /// The typed connection string; an OLE DB one gets the item's provider when it names none.
        /// </summary>
        private string TypedConnectionString()
        {
            // Example: OLE DB entry with provider "SQLOLEDB" and typed "Data Source=srv" gives
            // "Provider=SQLOLEDB;Data Source=srv". A string that already has "provider=" in any
            // case, an ODBC string or an empty string is returned trimmed and otherwise unchanged.
            string sConnection = tbConnection.Text.Trim();
            cbItemProvider item = CurrentItem;
            if (item != null && item.ProviderType == ProviderType.Ole && sConnection.Length > 0 &&
                sConnection.IndexOf("provider=", StringComparison.OrdinalIgnoreCase) < 0)
            {
                sConnection = "Provider=" + item.Provider + ";" + sConnection;
            }
            return sConnection;
        }

        /// <summary>
        /// Runs a dbUtil call on the typed connection; dbUtil's own method and connection string
        /// are restored afterwards.
        /// </summary>
        private T WithTypedConnection<T>(Func<T> call)
        {
            // Requires a selected item, which every caller checks. The finally block restores
            // dbUtil even when the call throws; the exception still reaches the caller.
            dbUtil.SqlMethod oldMethod = dbUtil.CurrentSqlMethod;
            string oldConnection = dbUtil.ConnectionString;
            try
            {
                dbUtil.CurrentSqlMethod = Type2Method(CurrentItem.ProviderType);
                dbUtil.ConnectionString = TypedConnectionString();
                return call();
            }
            finally
            {
                dbUtil.CurrentSqlMethod = oldMethod;
                dbUtil.ConnectionString = oldConnection;
            }
        }

        private void butTest_Click(object sender, EventArgs e)
        {
            // Does nothing while no entry is selected or the string is empty.
            if (CurrentItem != null && TypedConnectionString().Length > 0)
            {
                WithTypedConnection(() => dbUtil.TestConnection(true));
            }
        }

        private void butCatalogs_Click(object sender, EventArgs e)
        {
            if (CurrentItem == null || TypedConnectionString().Length == 0)
            {
                return;
            }
            DataTable dt = WithTypedConnection(() => dbUtil.GetCatalogs());
            // A null table or one without columns leaves the catalog list untouched.
            if (dt == null || dt.Columns.Count == 0)
            {
                return;
            }
            // The typed catalog is kept and written back after the list is refilled.
            string sCatalog = cbCatalog.Text;
            cbCatalog.Items.Clear();
            // Uses the CATALOG_NAME column when present, otherwise the first column.
            int iCol = dt.Columns.Contains("CATALOG_NAME") ? dt.Columns.IndexOf("CATALOG_NAME") : 0;
            foreach (DataRow row in dt.Rows)
            {
                cbCatalog.Items.Add(su.ToString(row[iCol]));
            }
            cbCatalog.Text = sCatalog;
            // Opens the list only when at least one catalog was found.
            cbCatalog.DroppedDown = cbCatalog.Items.Count > 0;
        }

        /// <summary>
        /// Puts the catalog into the connection string: the value of its Initial Catalog or
        /// Database key, or a new key when it has none.
        /// </summary>
        private static string SetCatalog(string sConnection, string sCatalog, bool bOdbc)
        {
            // Trace: "Server=x;Initial Catalog=old" with "new" splits into two parts; the second
            // has the key "InitialCatalog" once spaces are removed, so it becomes "Initial
            // Catalog=new" and the result is "Server=x;Initial Catalog=new;". Empty parts from
            // ";;" are dropped, and only the first matching key is replaced.
            string[] parts = sConnection.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < parts.Length; i++)
            {
                int eq = parts[i].IndexOf('=');
                string key = eq > 0 ? parts[i].Substring(0, eq).Replace(" ", "") : "";
                if (su.Equals(key, "InitialCatalog") || su.Equals(key, "Database"))
                {
                    // The original key text is kept with its spaces; only the value after '='
                    // changes.
                    parts[i] = parts[i].Substring(0, eq + 1) + sCatalog;
                    return string.Join(";", parts) + ";";
                }
            }
            // With no such key, ODBC gets "Database=" and OLE DB gets "Initial Catalog=": for
            // example "Driver=y" becomes "Driver=y;Database=new;".
            return string.Join(";", parts) + ";" + (bOdbc ? "Database=" : "Initial Catalog=") + sCatalog + ";";
        }

        /// <summary>
        /// Stores the chosen source in [DB_CONNECT] and lets dbUtil take it over. False leaves the
        /// dialog open.
        /// </summary>
        private bool StoreSettings()
        {
            cbItemProvider item = CurrentItem;
            if (item == null)
            {
                // Each validation failure returns before any option is written, so a rejected
                // input leaves the stored settings unchanged.
                return false;
            }
            // The file methods store an empty connection string and keep the file path as the
            // catalog.
            string sConnection = "";
            string sCatalog;
            if (item.ProviderType == ProviderType.Xml || item.ProviderType == ProviderType.Process)
            {
                sCatalog = tbFile.Text.Trim();
                if (sCatalog.Length == 0)
                {
                    su.MessageWarning(gc.S("File_name_is_not_entered"));
                    return false;
                }
            }
            else
            {
                sConnection = TypedConnectionString();
                sCatalog = cbCatalog.Text.Trim();
                if (sConnection.Length == 0)
                {
                    su.MessageWarning(gc.S("Missing_input_parameter"));
                    return false;
                }
                if (sCatalog.Length > 0)
                {
                    sConnection = SetCatalog(sConnection, sCatalog, item.ProviderType == ProviderType.Odbc);
                }
            }

            // The method is stored lowercased, for example SqlMethod.Odbc as "odbc"; SqlType is
            // emptied before dbUtil works it out again.
            Option.Set("DB_CONNECT", "SqlMethod", Type2Method(item.ProviderType).ToString().ToLower());
            Option.Set("DB_CONNECT", "Provider", item.Provider);
            Option.Set("DB_CONNECT", "SqlType", "");
            Option.Set("DB_CONNECT", "ConnectionString", sConnection);
            Option.Set("DB_CONNECT", "CurrentCatalog", sCatalog);
            Option.Set("DB_CONNECT", "AccessProcess", cbAccessProcess.Text.Trim());

            // dbUtil drops the old database and reads the method back; the type follows from the
            // provider, and is stored too.
            dbUtil.Clear();
            dbUtil.CurrentSqlType = dbUtil.SqlType.Unknown;
            dbUtil.CurrentSqlMethod = dbUtil.SqlMethod.Unknown;
            // An XML source leaves SqlType as the "" written above.
            if (dbUtil.CurrentSqlMethod != dbUtil.SqlMethod.Xml)
            {
                Option.Set("DB_CONNECT", "SqlType", dbUtil.CurrentSqlType.ToString().ToLower());
            }
            // Connection string and catalog are set after the method has been read back.
            dbUtil.ConnectionString = sConnection;
            dbUtil.CurrentCatalog = sCatalog;

            // Set only on success, so ConnectionString still reads "" after a rejected OK.
            m_sConnectionString = sConnection;
            return true;
        }

        private void butOk_Click(object sender, EventArgs e)
        {
            try
            {
                // Mono closes a modal form as soon as an OK button's DialogResult is set, so OK is
                // set here only when the input is valid.
                if (StoreSettings())
                {
                    DialogResult = DialogResult.OK;
                }
            }
            catch (Exception ex)
            {
                // An exception is passed to gc.DebugError, and DialogResult stays unset, so the
                // dialog stays open.
                gc.DebugError(ex, "dbConnectForm");
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            m_bIsRunning = false;
            base.OnFormClosed(e);
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblProvider;
        private System.Windows.Forms.ComboBox cbProvider;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.GroupBox gbFile;
        private System.Windows.Forms.Label lblFile;
        private System.Windows.Forms.TextBox tbFile;
        private System.Windows.Forms.Button butBrowse;
        private System.Windows.Forms.Label lblAccessProcess;
        private System.Windows.Forms.ComboBox cbAccessProcess;
        private System.Windows.Forms.GroupBox gbConnection;
        private System.Windows.Forms.Label lblConnection;
        private System.Windows.Forms.TextBox tbConnection;
        private System.Windows.Forms.Button butDataLink;
        private System.Windows.Forms.Button butTest;
        private System.Windows.Forms.Label lblCatalog;
        private System.Windows.Forms.ComboBox cbCatalog;
        private System.Windows.Forms.Button butCatalogs;
        private System.Windows.Forms.Button butOk;
        private System.Windows.Forms.Button butCancel;

        /// <summary>
        /// Clearing the flag here as well covers a form that is disposed without being closed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            m_bIsRunning = false;
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both group boxes have the same location and size; gbConnection starts hidden, and only
        /// the provider selection switches between them. butCancel has DialogResult.Cancel and is
        /// the CancelButton, so Esc closes without storing anything, while butOk has no
        /// DialogResult of its own. cbAccessProcess keeps the default editable style, so text
        /// outside its list can be typed.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblProvider = new System.Windows.Forms.Label();
            this.cbProvider = new System.Windows.Forms.ComboBox();
            this.lblDescription = new System.Windows.Forms.Label();
            this.gbFile = new System.Windows.Forms.GroupBox();
            this.lblFile = new System.Windows.Forms.Label();
            this.tbFile = new System.Windows.Forms.TextBox();
            this.butBrowse = new System.Windows.Forms.Button();
            this.lblAccessProcess = new System.Windows.Forms.Label();
            this.cbAccessProcess = new System.Windows.Forms.ComboBox();
            this.gbConnection = new System.Windows.Forms.GroupBox();
            this.lblConnection = new System.Windows.Forms.Label();
            this.tbConnection = new System.Windows.Forms.TextBox();
            this.butDataLink = new System.Windows.Forms.Button();
            this.butTest = new System.Windows.Forms.Button();
            this.lblCatalog = new System.Windows.Forms.Label();
            this.cbCatalog = new System.Windows.Forms.ComboBox();
            this.butCatalogs = new System.Windows.Forms.Button();
            this.butOk = new System.Windows.Forms.Button();
            this.butCancel = new System.Windows.Forms.Button();
            this.gbFile.SuspendLayout();
            this.gbConnection.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblProvider
            // 
            this.lblProvider.AutoSize = true;
            this.lblProvider.Location = new System.Drawing.Point(12, 15);
            this.lblProvider.Name = "lblProvider";
            this.lblProvider.Text = gc.S("Data_source");
            // 
            // cbProvider
            // 
            this.cbProvider.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbProvider.Location = new System.Drawing.Point(130, 12);
            this.cbProvider.Name = "cbProvider";
            this.cbProvider.Size = new System.Drawing.Size(318, 21);
            this.cbProvider.TabIndex = 0;
            this.cbProvider.SelectedIndexChanged += new System.EventHandler(this.cbProvider_SelectedIndexChanged);
            // 
            // lblDescription
            // 
            this.lblDescription.Location = new System.Drawing.Point(12, 40);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(436, 32);
            // 
            // gbFile
            // 
            this.gbFile.Controls.Add(this.lblFile);
            this.gbFile.Controls.Add(this.tbFile);
            this.gbFile.Controls.Add(this.butBrowse);
            this.gbFile.Controls.Add(this.lblAccessProcess);
            this.gbFile.Controls.Add(this.cbAccessProcess);
            this.gbFile.Location = new System.Drawing.Point(12, 78);
            this.gbFile.Name = "gbFile";
            this.gbFile.Size = new System.Drawing.Size(436, 190);
            this.gbFile.TabIndex = 1;
            // 
            // lblFile
            // 
            this.lblFile.AutoSize = true;
            this.lblFile.Location = new System.Drawing.Point(10, 22);
            this.lblFile.Name = "lblFile";
            this.lblFile.Text = gc.S("Database_File");
            // 
            // tbFile
            // 
            this.tbFile.Location = new System.Drawing.Point(10, 42);
            this.tbFile.Name = "tbFile";
            this.tbFile.Size = new System.Drawing.Size(380, 20);
            this.tbFile.TabIndex = 0;
            // 
            // butBrowse
            // 
            this.butBrowse.Location = new System.Drawing.Point(396, 40);
            this.butBrowse.Name = "butBrowse";
            this.butBrowse.Size = new System.Drawing.Size(30, 23);
            this.butBrowse.TabIndex = 1;
            this.butBrowse.Text = "...";
            this.butBrowse.Click += new System.EventHandler(this.butBrowse_Click);
            // 
            // lblAccessProcess
            // 
            this.lblAccessProcess.AutoSize = true;
            this.lblAccessProcess.Location = new System.Drawing.Point(10, 80);
            this.lblAccessProcess.Name = "lblAccessProcess";
            this.lblAccessProcess.Text = gc.S("Access_process");
            // 
            // cbAccessProcess
            // 
            this.cbAccessProcess.Items.AddRange(new object[] { "", "ProgId", "Interop", "Running", "Moniker" });
            this.cbAccessProcess.Location = new System.Drawing.Point(130, 77);
            this.cbAccessProcess.Name = "cbAccessProcess";
            this.cbAccessProcess.Size = new System.Drawing.Size(150, 21);
            this.cbAccessProcess.TabIndex = 2;
            // 
            // gbConnection
            // 
            this.gbConnection.Controls.Add(this.lblConnection);
            this.gbConnection.Controls.Add(this.tbConnection);
            this.gbConnection.Controls.Add(this.butDataLink);
            this.gbConnection.Controls.Add(this.butTest);
            this.gbConnection.Controls.Add(this.lblCatalog);
            this.gbConnection.Controls.Add(this.cbCatalog);
            this.gbConnection.Controls.Add(this.butCatalogs);
            this.gbConnection.Location = new System.Drawing.Point(12, 78);
            this.gbConnection.Name = "gbConnection";
            this.gbConnection.Size = new System.Drawing.Size(436, 190);
            this.gbConnection.TabIndex = 2;
            this.gbConnection.Visible = false;
            // 
            // lblConnection
            // 
            this.lblConnection.AutoSize = true;
            this.lblConnection.Location = new System.Drawing.Point(10, 22);
            this.lblConnection.Name = "lblConnection";
            this.lblConnection.Text = gc.S("Connection_string");
            // 
            // tbConnection
            // 
            this.tbConnection.Location = new System.Drawing.Point(10, 42);
            this.tbConnection.Multiline = true;
            this.tbConnection.Name = "tbConnection";
            this.tbConnection.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbConnection.Size = new System.Drawing.Size(416, 70);
            this.tbConnection.TabIndex = 0;
            // 
            // butDataLink
            // 
            this.butDataLink.Location = new System.Drawing.Point(10, 118);
            this.butDataLink.Name = "butDataLink";
            this.butDataLink.Size = new System.Drawing.Size(110, 23);
            this.butDataLink.TabIndex = 1;
            this.butDataLink.Text = gc.S("Data_Link");
            this.butDataLink.Click += new System.EventHandler(this.butDataLink_Click);
            // 
            // butTest
            // 
            this.butTest.Location = new System.Drawing.Point(126, 118);
            this.butTest.Name = "butTest";
            this.butTest.Size = new System.Drawing.Size(110, 23);
            this.butTest.TabIndex = 2;
            this.butTest.Text = gc.S("Test_connection");
            this.butTest.Click += new System.EventHandler(this.butTest_Click);
            // 
            // lblCatalog
            // 
            this.lblCatalog.AutoSize = true;
            this.lblCatalog.Location = new System.Drawing.Point(10, 155);
            this.lblCatalog.Name = "lblCatalog";
            this.lblCatalog.Text = gc.S("Catalog");
            // 
            // cbCatalog
            // 
            this.cbCatalog.Location = new System.Drawing.Point(130, 152);
            this.cbCatalog.Name = "cbCatalog";
            this.cbCatalog.Size = new System.Drawing.Size(260, 21);
            this.cbCatalog.TabIndex = 3;
            // 
            // butCatalogs
            // 
            this.butCatalogs.Location = new System.Drawing.Point(396, 151);
            this.butCatalogs.Name = "butCatalogs";
            this.butCatalogs.Size = new System.Drawing.Size(30, 23);
            this.butCatalogs.TabIndex = 4;
            this.butCatalogs.Text = "...";
            this.butCatalogs.Click += new System.EventHandler(this.butCatalogs_Click);
            // 
            // butOk
            // 
            this.butOk.Image = global::lantara.datamngr.Properties.Resources.imageOk;
            this.butOk.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.butOk.Location = new System.Drawing.Point(282, 280);
            this.butOk.Name = "butOk";
            this.butOk.Size = new System.Drawing.Size(80, 27);
            this.butOk.TabIndex = 3;
            this.butOk.Text = gc.S("OK");
            this.butOk.Click += new System.EventHandler(this.butOk_Click);
            // 
            // butCancel
            // 
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.Image = global::lantara.datamngr.Properties.Resources.imageCancel;
            this.butCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.butCancel.Location = new System.Drawing.Point(368, 280);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(80, 27);
            this.butCancel.TabIndex = 4;
            this.butCancel.Text = gc.S("Cancel");
            // 
            // dbConnectForm
            // 
            this.AcceptButton = this.butOk;
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(460, 318);
            this.Controls.Add(this.lblProvider);
            this.Controls.Add(this.cbProvider);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.gbFile);
            this.Controls.Add(this.gbConnection);
            this.Controls.Add(this.butOk);
            this.Controls.Add(this.butCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "dbConnectForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = gc.S("Connect_to_database");
            this.gbFile.ResumeLayout(false);
            this.gbFile.PerformLayout();
            this.gbConnection.ResumeLayout(false);
            this.gbConnection.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
