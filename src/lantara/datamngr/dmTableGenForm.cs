/*
 * Builds a database table definition from block attributes found in drawing files, through a tab
 * wizard driven by a chain of Next buttons. The user names the table, lists source drawings in
 * dgvFile (each row is scanned into a path list kept in its Tag), picks block masks in lbRight
 * from a scan of block names, moves attributes between dgvPar1 and dgvPar2, and edits the
 * resulting column rows in dgvStructure. Each SetUp…Button method enables one step from the state
 * of its tab and then re-checks OK through SetUpFinishButton, so OK follows the whole chain. The
 * shared flag m_bInProgress makes the dgvStructure handlers ignore cell writes made by code. On OK
 * the settings rows and one group of rows per column are written through dbUtil, the table is
 * dropped and created again with fixed columns around the user columns, and earlier rows are
 * copied back when the table existed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;

using lantara.datamngr.Components;
using lantara.datamngr.Properties;
using System.IO;




namespace lantara.datamngr
{
    /// <summary>
    /// Wizard form that defines a user table from drawing data in five tabs: table name, source
    /// files, block masks, attributes, and column structure. The tabs after the first are removed
    /// and added again as the user advances, so each step is reachable only after the one before it
    /// is done. On OK the settings rows and the table are written through dbUtil.
    /// </summary>
    public class dmTableGenForm : Form
    {
        /// <summary>
        /// Set only when the constructor finds stored settings for the name it was given.
        /// butOk_Click then reads the existing rows before dropping the table, so they can be
        /// filled into the new one.
        /// </summary>
        private bool bExistTable;
        /// <summary>
        /// Holds the rows of the existing table, read at most once in butOk_Click. It stays null
        /// for a new table and is passed to dbUtil.DmTableFill in both cases.
        /// </summary>
        private DataTable dataOrig;
        /// <summary>
        /// Guard shared by the constructor, dgvStructure_CellValueChanged, dgvStructure_RowsAdded
        /// and SetTag's callers. While it is true, those handlers return without touching the row,
        /// so cell writes made by code do not trigger type or width defaults.
        /// </summary>
        private bool m_bInProgress;

        /// <summary>
        /// Designer container that owns the tooltip component and is released in Dispose.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Pages are removed and added at run time, so code compares SelectedTab with the page
        /// fields rather than with fixed indexes. The one exception is the attribute tab, which is
        /// inserted at index 3.
        /// </summary>
        private TabControl tabsPanel;
        private TabPage tabTable;
        private TabPage tabFile;
        private Button butOk;
        private Button butCancel;
        private TabPage tabBlock;
        private TabPage tabStructure;
        private TextBox tbDbName;
        private Label label1;
        private TextBox tbTableName;
        private Label labelName;
        private Button butDB;
        private ToolTip toolTip;
        private ComboBox cbTemplateTable;
        private Label labelTemplate;
        private RichTextBox rtbInfo;
        private Button butNextTable;
        private Button butNextFile;
        private Button butNextBlock;
        /// <summary>
        /// Each real row holds a folder, a file mask and a subfolder flag. RecountFiles stores the
        /// matching paths as a List&lt;string&gt; in the row's Tag, and GetFiles and
        /// GetSystemTableSettings read the grid from there.
        /// </summary>
        private MultiEditDataGridView dgvFile;
        private Button butAdd;
        private TextBox tbBlockMask;
        /// <summary>
        /// Holds the block masks chosen on the block tab. GetScanDbInfo joins them into the
        /// attribute scan mask, and GetSystemTableSettings saves each one as a "block" settings
        /// row.
        /// </summary>
        private ListBox lbRight;
        private Label labelBlockMask;
        private Button butRemove;
        /// <summary>
        /// One row per table column. A row's Tag is either a CAttrib from a scan or a formula
        /// string from stored settings or typing, and GetFormula and GetCAttrib accept both kinds.
        /// </summary>
        private MultiEditDataGridView dgvStructure;
        private ProgressBar progressBar;
        private Label labelInfo;
        private Button butMatchHelp;
        private Label labelDesignFrom;
        private ComboBox cbDesignFrom;
        private TabPage tabParameter;
        private SplitContainer splitParameter;
        private Button butSelectPar1;
        /// <summary>
        /// Available attributes, each row tagged with its CAttrib. After a scan, attributes without
        /// values are placed here.
        /// </summary>
        private DataGridView dgvPar1;
        private Label labelCount1;
        private Label labelAvailable;
        private Button butSelectPar2;
        private Button butDown;
        private Label labelCount2;
        private Button butUp;
        /// <summary>
        /// Selected attributes. Its visible rows become structure rows in butNextParameter_Click,
        /// in this list's order, so butUp and butDown set the column order.
        /// </summary>
        private DataGridView dgvPar2;
        private Button butParAdd;
        private Label labelSelected;
        private Button butParRemove;
        private MenuStrip menuPar1;
        private ToolStripMenuItem tsmiShowPar;
        /// <summary>
        /// While unchecked, SetParemetersVisibility hides empty attributes in both lists whatever
        /// their entity type filter says.
        /// </summary>
        private ToolStripMenuItem tsmiChbEmptyParameters;
        private Label labelCountHidden;
        private Label labelHidden;
        private Button butNextParameter;
        private MenuStrip menuPar2;
        private ToolStripMenuItem tsmiParStruc;
        /// <summary>
        /// Checked state is computed from the structure whenever it is rebuilt. A click converts
        /// numeric formula columns in tsmiChbStructure_Click.
        /// </summary>
        private ToolStripMenuItem tsmiChbNumericValuesAsString;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem tsmiDefaultVarcharLength;
        /// <summary>
        /// Its text is validated by DefaultVarcharLength. Its TextChanged is wired to
        /// tsmiChbStructure_Click, so each change rewrites the width of every Varchar row.
        /// </summary>
        private ToolStripTextBox tstbVarcharLength;
        private ToolStripSeparator toolStripSeparator2;
        private MenuStrip menuBlock;
        private DataGridView dgvBlock;
        private Label labelBlockSelected;
        private Label labelBlockAvailable;
        private SplitContainer splitBlock;
        private Label labelBlockCountHidden;
        private Label labelBlockHidden;
        private Label labelBlockCount1;
        private Label labelBlockCount2;
        private Button butFileRemove;
        /// <summary>
        /// Visible only when the saved option TGshowColumnFormula is set. Its check state shows or
        /// hides the formula column.
        /// </summary>
        private ToolStripMenuItem tsmiChbShowFldValue;



        /// <summary>
        /// Table name the form was opened with, kept as passed in.
        /// </summary>
        string m_strTableOriginal;

        #region ================================  Constructor ================================ 

        /// <summary>
        /// An empty or unknown name starts a new definition. A name found by LoadDataFrom reopens
        /// that definition on the structure tab.
        /// </summary>
        public dmTableGenForm( string strTable)
        {
            // Assigned before the application check, so the name is kept even when the constructor
            // returns early.
            m_strTableOriginal = strTable;
            // Stays true for the whole setup so the dgvStructure handlers ignore the rows and
            // cells filled here. It is cleared only at the end of the try block.
            m_bInProgress = true;
            // When this check fails, the constructor returns before InitializeComponent, so no
            // control field is created.
            if( ! gc.IsValidApp )
                return;
            gc.SetLanguage();
            // Creates every control and applies the localised resources. All field access below
            // depends on it.
            InitializeComponent();

            try
            {
                tsmiChbShowFldValue.Visible = Option.GetLastBool("TGshowColumnFormula");
                // The formula column starts hidden; tsmiChbShowFldValue toggles it in
                // tsmiChbStructure_Click.
                fldValue.Visible = false;

                // Uses the key "TableGenForm", the same key butOk_Click saves the window state
                // under.
                Option.RestoreWindowStatus(this, "TableGenForm");
                gc.LNDM();

                #region "Nastavenia viditelnosti menu a lokalizacia"
                // The menu strips are placed on the same baseline as the Next button, so all tabs
                // keep their menus in one row at the bottom.
                int iY = butNextFile.Location.Y;
                menuBlock.Location = new System.Drawing.Point(3, iY);
                menuPar1.Location = new System.Drawing.Point(3, iY);
                menuPar2.Location = new System.Drawing.Point(3, iY);
                // menuSource is placed 35 pixels left of butNextFile and anchored to the right, so
                // it stays beside that button when the form is resized.
                menuSource.Location = new System.Drawing.Point(butNextFile.Location.X - 35, iY);
                menuBlock.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Bottom;
                menuPar1.Anchor = menuBlock.Anchor;
                menuPar2.Anchor = menuBlock.Anchor;
                menuSource.Anchor = System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Bottom;

                // All four menus are made visible here. SetVisibilityAvailableBlock hides
                // menuBlock again until a block scan fills the left list.
                menuBlock.Visible = true;
                menuPar1.Visible = true;
                menuPar2.Visible = true;
                menuSource.Visible = true;
                #endregion

                // The read-only database box shows the catalog that dbUtil currently uses.
                tbDbName.Text = dbUtil.CurrentCatalog;
                // The layer mask starts as "*". butNextFile_Click copies this text into the scan's
                // LayerMask.
                tsTbLayerMask.Text = "*";

                #region Nacitanie existujucich tablet pouzitelnych ako sablona
                // Only tables of type 1 are offered as templates. When none exist, the template
                // combo and its label are hidden.
                DataTable baseTab1 = dbUtil.DmGetData(dbUtil.DmTableTable, "dmTableType=1", "dmName");
                // A null result adds no template, which leaves the combo empty and hidden by the
                // check below.
                if (baseTab1 != null)
                {
                    foreach (DataRow row in baseTab1.Rows)
                        cbTemplateTable.Items.Add(dbUtil.GetValueStr(row, "dmName"));
                }
                if (cbTemplateTable.Items.Count == 0)
                {
                    cbTemplateTable.Visible = false;
                    labelTemplate.Visible = false;
                }
                #endregion

                // The form caption is kept in Tag so later caption updates can append "[table]" to
                // the caption, not to the previous caption.
                this.Tag = this.Text;
                // For an empty strTable the caption ends in " []".
                this.Text = Tag  + " ["+strTable+"]";
                tbTableName.Text = strTable;
                #region Inicializacia typov entity
                int pos;
                // The formula combo starts with one empty item, so a row with no formula is still
                // a valid combo value. AddStructureRow and SetTag append each formula they meet.
                fldValue.Items.Clear();
                fldValue.Items.Add("");
                pos = 0;
                // The same entity-type items are built for the attribute filter menu and the block
                // filter menu. They are inserted at index 0 upward, so they sit above the
                // separators and fixed items already in the designer.
                List<EntType> l = su.EnumToList<EntType>();
                foreach (ToolStripMenuItem tsmi in new ToolStripMenuItem[] { tsmiShowPar, tsmiShowBlock })
                {
                    // pos restarts for each menu, so both menus get the entity types from index 0.
                    pos = 0;
                    foreach (EntType et in l)
                    {
                        ToolStripMenuItem tsmi2 = new ToolStripMenuItem(et.ToString());
                        tsmi2.Tag = et;
                        tsmi2.CheckOnClick = true;
                        // Each item stays hidden until a scan finds that entity type.
                        // ConstantAttribute and AnonymousBlock start unchecked, so rows of those
                        // types are hidden by default.
                        tsmi2.Visible = false;
                        tsmi2.Checked = (et != EntType.ConstantAttribute && et != EntType.AnonymousBlock);
                        if (tsmi == tsmiShowPar)
                            tsmi2.Click += new EventHandler(tsmiShowPar_Clicked);
                        else
                            tsmi2.Click += new EventHandler(tsmiShowBlock_Clicked);
                        tsmi.DropDownItems.Insert(pos, tsmi2);
                        pos++;
                    }
                }

                #endregion
                // Starting default width. DefaultVarcharLength reads and checks this text every
                // time a width is needed.
                tstbVarcharLength.Text = "250";
                // The attribute tab exists only after the block step has run. butNextBlock_Click
                // inserts it again at index 3.
                tabsPanel.TabPages.Remove(tabParameter);
                #region Nacitanie dat pre docasnu tabulku
                if (LoadDataFrom(strTable))
                {
                    // The definition exists, so the structure is already computed. The wizard
                    // opens on the structure tab, and the template and database choices are
                    // locked.
                    bExistTable = true;
                    tabsPanel.SelectedTab = tabStructure; // pretoze su udaje vypocitane
                    // The handler is called directly because setting SelectedTab in code does not
                    // run VisibleRegapp for rows loaded here until the event fires. The direct
                    // call makes the regapp column match the loaded rows.
                    tabsPanel_SelectedIndexChanged(null, null);
                    cbTemplateTable.Enabled = false;
                    butDB.Enabled = false;
                }
                else
                {
                    // The database button is disabled in both branches.
                    butDB.Enabled = false;
                    // For a new table only the first tab stays. The table name is prefilled with
                    // the user prefix, and the cursor is placed after it so the user types the
                    // rest.
                    SetDefaultData();
                    tbTableName.Text = dm.UserTablePrefix;
                    tbTableName.SelectionStart = tbTableName.Text.Length;
                 }
                #endregion

                // At least one of model space or layouts must always be scanned.
                // tsmiSourcePar_Clicked keeps the same rule.
                if (!tsmiSourceLayout.Checked)
                    tsmiSourceModel.Checked = true;
                // Steps are checked in chain order: table here, file through
                // tsmiSourceCurrentDwg_Click, then block and attribute. Each one also re-checks
                // OK.
                SetUpNextTableButton();

                // Applies the loaded or default "current drawing" state to the file grid. The
                // handler reads the check state and does not toggle it.
                tsmiSourceCurrentDwg_Click(null, null);

                SetUpNextBlockButton();
                SetUpNextParameterButton();
                m_bInProgress = false;
                // The form's own progress bar stays hidden; no code in this form shows it again.
                progressBar.Visible = false;
                // Focus starts in the table name box, whose text ends in the user prefix for a new
                // table.
                this.ActiveControl = tbTableName;
            }
            catch (System.Exception e)
            {
                gc.DebugError(e, "dmTableGenForm(" + strTable + ")");
            }

        }
        /// <summary>
        /// Fills the file, block and structure tabs from the stored settings of strTable. Returns
        /// false for an empty name or when no settings exist. Once settings are found it returns
        /// true, even if an exception stops the filling part way.
        /// </summary>
        private bool LoadDataFrom(string strTable)
        {
            if (string.IsNullOrEmpty(strTable))
                return false;
            gc.DebugMsg("Nacitam udaje pre '" + strTable + "' ");

            try
            {
                // Settings are read for the base table type with an empty filter. A null result
                // means the name has no stored definition and nothing on the form changes.
                DataTable dt = dbUtil.DmGetSystemData(strTable, "", dbUtil.TableType.BaseTable);
                if (dt == null)
                {
                    gc.DebugMsg("NO DEF ");
                    return false;
                }
                // All entity filters are cleared first. Only the types stored as "resource" rows
                // are checked again below, which restores exactly the saved filter.
                SetCheck(tsmiShowPar, "", false);
                SetCheck(tsmiShowBlock, "", false);

                // The mask list and file grid are emptied before refilling, so a template replaces
                // the current entries instead of adding to them.
                lbRight.Items.Clear();
                dgvFile.Rows.Clear();
                int iRow;
                string strName, strReg, str, strSet;
                // Each settings row is routed by its dmCategory: file, resource, block or struc.
                // Rows of other categories are ignored.
                foreach (DataRow row in dt.Rows)
                {
                    strName = dbUtil.GetValueStr(row, "dmName");
                    strReg = dbUtil.GetValueStr(row, "dmValue");
                    strSet = dbUtil.GetValueStr(row, "dmCategory");
                    if (strSet.Equals("file"))
                    {
                        // Rows.Add fires dgvFile_RowsAdded, which writes default cells that the
                        // lines below then overwrite.
                        iRow = dgvFile.Rows.Add();
                        // The first character is the subfolder flag written by
                        // GetSystemTableSettings, and the rest is the folder plus the file mask.
                        // Example: "1C:\dwg\*" gives subfolders on, folder "C:\dwg" and name "*".
                        str = strReg.Substring(1); // Odstranenie priznaku ako je podskladok v ceste
                        // The extension is added so the two path functions below split a full file
                        // path. They cut the folder at the last separator and strip only this
                        // extension.
                        if (!str.EndsWith(".dwg", StringComparison.CurrentCultureIgnoreCase))
                            str += ".dwg";
                        dgvFile.Rows[iRow].Cells[colFolder.Name].Value = su.GetDirectoryName(str);
                        dgvFile.Rows[iRow].Cells[colFileName.Name].Value = su.GetFileNameWithoutExtension(str);
                        dgvFile.Rows[iRow].Cells[colExtension.Name].Value = "dwg";
                        dgvFile.Rows[iRow].Cells[colSubFolder.Name].Value = su.String2Bool(strReg.Substring(0, 1));
                        dgvFile.Rows[iRow].Cells[colButFile.DisplayIndex].Value = Resources.imageDWG;
                        dgvFile.Rows[iRow].Cells[colButFolder.DisplayIndex].Value = Resources.imageFolder;
                        // Scans the row at once, so its Tag and count are ready before the user
                        // sees the file tab.
                        RecountFiles(iRow);
                    }
                    else if (strSet.Equals("resource"))
                    {
                        gc.DebugMsg("resource "+strName+"="+strReg);
                        if (strName == "design") cbDesignFrom.SelectedIndex = su.String2Int(strReg);
                        else if (strName == "source")
                        {
                            string[] ss = su.String2Array(strReg, ".", 4);
                            tsmiSourceModel.Checked = su.String2Bool(ss[0]);
                            tsmiSourceLayout.Checked = su.String2Bool(ss[1]);
                            tsmiSourceXref.Checked = su.String2Bool(ss[2]);
                            tsmiSourceCurrentDwg.Checked = su.String2Bool(ss[3]);
                        }
                        else
                        {
                            // Any other resource name is an entity type name or a filter item's
                            // control name. It is applied to both filter menus, so a type checked
                            // for blocks is also checked for attributes.
                            bool b = su.String2Bool(strReg);
                            SetCheck(tsmiShowPar, strName, b);
                            SetCheck(tsmiShowBlock, strName, b);
                        }
                    }
                    else if (strSet.Equals("block"))
                    {
                        // Each "block" row is one mask, added in stored order.
                        lbRight.Items.Add(strReg);
                    }
                    else if (strSet.Equals("struc"))
                    {
                        // Bude nacitane  v dbUtil.DmGetStructure(strTable);
                    }
                }

                dgvStructure.Rows.Clear();
                // Columns come from dbUtil.DmGetStructure, not from the "struc" rows passed over
                // in the loop above.
                List<CDmColumn> cols = dbUtil.DmGetStructure(strTable);
                // Starts true, so an empty structure also counts as "all strings". It becomes
                // false at the first column whose type is not Varchar.
                bool bIsAsString = true;
                if (cols != null)
                    foreach (CDmColumn col in cols)
                    {
                        AddStructureRow(col);
                        if (bIsAsString && !su.Equals(col.Type, "Varchar"))
                            bIsAsString = false;
                    }
                tsmiChbNumericValuesAsString.Checked = bIsAsString;
                // Updates the block counters for the restored mask list. The available list is
                // still empty at this point.
                SetCountersBlock();
                SetVisibilityAvailableBlock(false);
            }
            catch (System.Exception e)
            {
                gc.DebugError(e, "LoadDataFrom(" + strTable + ")");
            }

            // Runs after the catch as well, so the filters read before a failure are applied to
            // both lists.
            SetBlockVisibility();
            SetParemetersVisibility();

            return true;
        }

        /// <summary>
        /// Sets the check state of the filter items under tsmiShow. An empty strName applies
        /// bChecked to every item. Otherwise only the item whose entity type name, or control name
        /// when it has no tag, matches strName is changed.
        /// </summary>
        private void SetCheck(ToolStripMenuItem tsmiShow, string strName, bool bChecked)
        {
            ToolStripMenuItem tsmi;
            EntType et;
            string strTag;
            // Separators and other non-menu items are skipped.
            foreach (ToolStripItem tsmi1 in tsmiShow.DropDownItems)
            {
                tsmi = tsmi1 as ToolStripMenuItem;
                if (tsmi == null) continue;
                strTag = tsmi.Name;
                if (tsmi.Tag != null)
                {
                    // Only the items built in the constructor have a tag, and each tag is an
                    // EntType.
                    et = (EntType)tsmi.Tag;
                    strTag = et.ToString();
                }
                // Untagged items such as tsmiChbEmptyParameters and tsMenuLayer match by their
                // control name, which is also the name AddSettingRow writes for them.
                if (string.IsNullOrEmpty(strName) || su.Equals(strName, strTag) )
                    tsmi.Checked = bChecked;
            }

        }
        /// <summary>
        /// Shows or hides the left block list and its counters together. The list holds results
        /// only after a scan, so it stays hidden after loading a stored definition.
        /// </summary>
        private void SetVisibilityAvailableBlock(bool bSet)
        {
            // Six controls switch together, so counters and the filter menu are never shown
            // without the list.
            dgvBlock.Visible = bSet;
            labelBlockAvailable.Visible = bSet;
            labelBlockCount1.Visible = bSet;
            menuBlock.Visible = bSet;
            labelBlockHidden.Visible = bSet; 
            labelBlockCountHidden.Visible = bSet;
        }

        /// <summary>
        /// Starting state for a new table. Only the name tab remains, and the current drawing is
        /// proposed as the first source file.
        /// </summary>
        private void SetDefaultData()
        {
            // tabParameter was already removed by the constructor. Removing these three leaves
            // only the name tab.
            tabsPanel.TabPages.Remove(tabFile);
            tabsPanel.TabPages.Remove(tabBlock);
            tabsPanel.TabPages.Remove(tabStructure);
            dgvStructure.Rows.Clear();

            // Both model space and layouts are scanned by default. GetScanDbInfo reads these
            // checks.
            tsmiSourceModel.Checked = true;
            tsmiSourceLayout.Checked = true;

            // Read before the check below, but used only inside it.
            string strFile = acad.CurrentFileName;
            // A count of 1 means the grid holds only the new-row placeholder. The current file is
            // added only when the grid is still otherwise empty.
            if (acad.CurrentDB != null && dgvFile.Rows.Count == 1)
            {
                // iRow stays 0, the placeholder row, unless the file exists on disk. In that case
                // a real row is added and filled instead.
                int iRow = 0;
                dgvFile.Rows[0].Cells[colButFile.DisplayIndex].Value = Resources.imageDWG;
                dgvFile.Rows[0].Cells[colButFolder.DisplayIndex].Value = Resources.imageFolder;
                if (System.IO.File.Exists(strFile))
                {
                    iRow = dgvFile.Rows.Add();
                }
                dgvFile.Rows[iRow].Cells[colFolder.Name].Value = su.GetDirectoryName(strFile);
                dgvFile.Rows[iRow].Cells[colFileName.Name].Value = su.GetFileNameWithoutExtension(strFile);
                dm.SetCellValue(dgvFile.Rows[iRow], colSubFolder.Name, false);
                dgvFile.Rows[iRow].Cells[colCount.Name].Value = 0;
                dgvFile.Rows[iRow].Cells[colExtension.Name ].Value ="dwg";
                dgvFile.Rows[iRow].Cells[colButFile.DisplayIndex].Value = Resources.imageDWG;
                dgvFile.Rows[iRow].Cells[colButFolder.DisplayIndex ].Value = Resources.imageFolder;
                // Gives the row its path list, so Next on the file tab can be enabled right away.
                RecountFiles(iRow);
            }
        }

        #endregion

        #region ================================  Form Events ================================

        private void dmTableGenForm_Load(object sender, EventArgs e)
        {
        }



        private void dmTableGenForm_FormClosing(object sender, FormClosingEventArgs e)
        {
        }


        private void butCancel_Click(object sender, EventArgs e)
        {
            // Cancel writes nothing. Settings and the table change only in butOk_Click.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        #endregion

        #region ================================  Sample Name ================================

        /// <summary>
        /// The caption shows the normalised name. Reading TableName may itself rewrite the textbox.
        /// </summary>
        private void tbTableName_TextChanged(object sender, EventArgs e)
        {
            // An empty box shows "[]" and does not call TableName, so nothing is normalised while
            // the box is empty.
            this.Text = Tag + " [" + (this.tbTableName.Text.Length > 0 ? TableName : "") + "]";
           
            SetUpNextTableButton();
        }

        /// <summary>
        /// A template loads another table's settings into this form. All tabs are made available so
        /// the user can go straight to OK, while the name typed on the first tab is kept.
        /// </summary>
        private void cbTemplateTable_SelectedIndexChanged(object sender, EventArgs e)
        {
            // LoadDataFrom replaces files, masks, filters and structure with the template's
            // settings. It returns false for a template without stored settings, and then nothing
            // changes.
            if (LoadDataFrom(cbTemplateTable.Text) )
            {
                if (!tabsPanel.TabPages.Contains(tabFile))
                    tabsPanel.TabPages.Add(tabFile);
                if (!tabsPanel.TabPages.Contains(tabBlock))
                    tabsPanel.TabPages.Add(tabBlock);
                if (!tabsPanel.TabPages.Contains(tabStructure))
                    tabsPanel.TabPages.Add(tabStructure);
                // All Next buttons are switched on directly. Later edits run the SetUp methods
                // again and can switch them off.
                butNextTable.Enabled = true;
                butNextFile.Enabled = true;
                butNextBlock.Enabled = true;
                butNextParameter.Enabled = true;
            }
            // Runs last, so the caption and the name check follow the kept name and OK is
            // re-checked with the loaded structure.
            tbTableName_TextChanged(sender, e);
        }

        private void butDB_Click(object sender, EventArgs e)
        {

            try
            {
                dbConnectForm form = new dbConnectForm();
                if (form.ShowDialog(this) != DialogResult.OK)
                    return;
                MessageBox.Show("ConnectionString: " + form.ConnectionString );


            }
            catch (System.Exception e2)
            {
                gc.DebugError(e2, "butDB_Click");
            }
        }

        /// <summary>
        /// The table name counts as given only when it is more than the bare user prefix the field
        /// starts with.
        /// </summary>
        private void SetUpNextTableButton()
        {
            butNextTable.Enabled = 
                ! string.IsNullOrEmpty(tbTableName.Text) 
                && !su.Equals(tbTableName.Text, dm.UserTablePrefix);
            SetUpFinishButton();

        }


        /// <summary>
        /// An existing table name is refused here. Reopening an existing table goes through the
        /// constructor, which never needs this button.
        /// </summary>
        private void butNextTable_Click(object sender, EventArgs e)
        {

            // Reading TableName here also normalises the text before the existence check.
            if (dbUtil.ExistsTable(TableName ))
            {
                su.MessageWarning(string.Format(gc.S("Table_already_exists_1"), TableName ));
                return;
            }
            // Contains stops a second copy of the tab when the user returns to the first tab and
            // presses Next again.
            if (!tabsPanel.TabPages.Contains(tabFile))
                tabsPanel.TabPages.Add(tabFile);
            tabsPanel.SelectedTab = tabFile;

        }

        #endregion

        #region ================================  DataGridFile Events ================================

        private void dgvFile_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Values written by code also raise this event, so every cell change, typed or set,
            // re-checks the file step.
            SetUpNextFileButton();

        }

        private void dgvFile_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            // Removing a row changes the total file count, so the file step is checked again.
            SetUpNextFileButton();
        }

        private void dgvFile_UserAddedRow(object sender, DataGridViewRowEventArgs e)
        {
            try
            {
                // Puts the browse images on the row the user just started. Errors while doing so
                // are ignored.
                e.Row.Cells[colButFile .DisplayIndex].Value = Resources.imageDWG;
                e.Row.Cells[colButFolder.DisplayIndex].Value = Resources.imageFolder;
            }
            catch { }
        }

        private void dgvFile_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            try
            {
                // Fresh rows get defaults: dwg extension, count 0, subfolders off, and empty
                // folder and name.
                for (int i = e.RowIndex; i < e.RowCount; i++)
                {
                    dgvFile.Rows[i].Cells[colExtension.Name].Value = "dwg";
                    dgvFile.Rows[i].Cells[colCount.Name].Value = 0;
                    dgvFile.Rows[i].Cells[colButFile.DisplayIndex].Value = Resources.imageDWG;
                    dgvFile.Rows[i].Cells[colButFolder.DisplayIndex].Value = Resources.imageFolder;
                    dm.SetCellValue(dgvFile.Rows[i], colSubFolder.Name, false);
                    dgvFile.Rows[i].Cells[colFolder.Name].Value = "";
                    dgvFile.Rows[i].Cells[colFileName.Name].Value = "";
                }
            }
            catch { }
        }

        private void dgvFile_UserDeletedRow(object sender, DataGridViewRowEventArgs e)
        {
            SetUpNextTableButton();
        }

        private void dgvFile_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
        }

        /// <summary>
        /// Image columns act as browse buttons: colButFile opens a file dialog and colButFolder
        /// opens a folder dialog. Clicks on headers, index -1, are ignored.
        /// </summary>
        private void dgvFile_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0 )
                return;
            // A click on the last row is a click on the new-row placeholder, so a real row must be
            // added before writing into that index.
            bool bAddRow = (e.RowIndex + 1 == dgvFile.Rows.Count);
            int iRow = e.RowIndex  ;
            try
            {

                // Read before the branch, so both dialogs start in the row's current folder.
                string strFolder = dm.GetCellValue(dgvFile.Rows[iRow], colFolder.Name);
                if (colButFile.Index == e.ColumnIndex)
                {
                    string strFileName = dm.GetCellValue(dgvFile.Rows[iRow], colFileName.Name);
                    string strExt = ".dwg";  
                    // Multiselect is on, so one click can fill several rows.
                    OpenFileDialog dlg = new OpenFileDialog();
                    su.AddCustomPlaces(dlg);
                    dlg.DefaultExt = "dwg";
                    dlg.CheckFileExists = true;
                    dlg.CheckPathExists = true;
                    dlg.Multiselect = true;
                    dlg.RestoreDirectory = true;
                    dlg.Title = "Select DWG File";
                    dlg.Filter = "AutoCAD DWG (*.dwg)|*.dwg||";
                    dlg.InitialDirectory = strFolder;
                    // An empty name or the bare "*" mask leaves the dialog with no preselected
                    // file. Otherwise it proposes folder\name.dwg.
                    if (!string.IsNullOrEmpty(strFileName) && strFileName != "*")
                        dlg.FileName =  strFolder + "\\" + strFileName + strExt;
                    // Cancel, or closing with no file picked, leaves the grid unchanged.
                    if (dlg.ShowDialog(this) != DialogResult.OK
                        || dlg.FileNames.Length == 0)
                        return;
                    gc.DebugMsg("dlg.FileNames count=" + dlg.FileNames.Length +"  FileName="+dlg.FileName );

                    if (bAddRow)
                        dgvFile.Rows.Add();
                    // With several files picked, extra rows are added. The clicked row takes the
                    // first file and the added rows take the rest. All picked files share the
                    // folder of the first.
                    int iExtra = -1;
                    if (dlg.FileNames.Length > 1)
                        iExtra = dgvFile.Rows.Add(dlg.FileNames.Length - 1) - (dlg.FileNames.Length - 2);
                    strFolder = su.GetDirectoryName(dlg.FileNames[0]);
                    strFileName = "";
                    foreach (string file in dlg.FileNames )
                    {
                        strFileName = su.GetFileNameWithoutExtension(file);
                        dm.SetCellValue(dgvFile.Rows[iRow], colFolder.Name, strFolder);
                        dm.SetCellValue(dgvFile.Rows[iRow], colFileName.Name, strFileName);
                        dm.SetCellValue(dgvFile.Rows[iRow], colExtension.Name, "dwg");
                        dm.SetCellValue(dgvFile.Rows[iRow], colSubFolder.Name, false);
                        // Each row is rescanned right after its cells are set, so its Tag and
                        // count match the chosen file.
                        RecountFiles(iRow);
                        iRow = (iRow == e.RowIndex && iExtra > 0) ? iExtra : iRow + 1;
                    }
                }
                else if (colButFolder.Index == e.ColumnIndex)
                {
                    // The folder dialog starts at the row's folder and offers no button for
                    // creating folders.
                    FolderBrowserDialog dlg = new FolderBrowserDialog();
                    dlg.ShowNewFolderButton = false;
                    dlg.SelectedPath = strFolder;
                    if (dlg.ShowDialog(this) != DialogResult.OK )
                        return;
                    if (bAddRow)
                        dgvFile.Rows.Add();
                    dgvFile.Rows[iRow].Cells[colFolder.Name].Value = dlg.SelectedPath;
                    // Choosing a folder means every DWG in it, so the mask becomes "*" and
                    // subfolders are switched on.
                    dgvFile.Rows[iRow].Cells[colFileName.Name].Value = "*";
                    dgvFile.Rows[iRow].Cells[colExtension.Name].Value = "dwg";
                    dgvFile.Rows[iRow].Cells[colSubFolder.Name].Value = true;

                }
                else
                    return;
                // Rescans the row whose cells were just changed.
                RecountFiles(iRow);
                // After a row was added from the placeholder, the next row is the new placeholder.
                // Its text cells are blanked so it does not look like a file entry.
                if (bAddRow && iRow + 2 == dgvFile.Rows.Count )
                {
                    int j = iRow + 1;
                    dgvFile.Rows[j].Cells[colFolder.Name].Value = "";
                    dgvFile.Rows[j].Cells[colFileName.Name].Value = "";
                }

            }
            catch (System.Exception e2)
            {
                gc.DebugError(e2, "CellClick");
            }
        }

        private void dgvFile_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Only the folder, mask and subfolder columns change which files match, so only edits
            // there trigger a rescan.
            if ( e.ColumnIndex == colFolder.Index 
                || e.ColumnIndex == colFileName.Index 
                || e.ColumnIndex == colSubFolder.Index  )
                RecountFiles(e.RowIndex);
        }
        private void dgvFile_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
        }
        #region =====Common Functions  for dgvFile ======
        /// <summary>
        /// Writes a cell by column name. Returns false when the row or column is missing.
        /// </summary>
        private bool SetValue(DataGridViewRow oRow, string sColumn, object oValue)
        {
            if (oRow == null || oRow.Cells[sColumn] == null)
                return false;
            oRow.Cells[sColumn].Value = oValue;
            return true;
        }
        private bool SetValue(DataGridView dgv, int iRow, string sColumn, object oValue)
        {
            // An index past the end is reported as false, not thrown.
            if (iRow >= dgv.Rows.Count) return false;
            return SetValue(dgv.Rows[iRow], sColumn, oValue);
        }
        /// <summary>
        /// Empty or non-numeric cells become whatever su.String2Int yields for them.
        /// </summary>
        private int GetValueInt(DataGridViewRow row, string sColumn)
        {
            return su.String2Int(GetValueStr(row, sColumn));
        }
        private string GetValueStr(DataGridViewRow row, string sColumn)
        {
            // A missing row, a missing cell and a null value all give an empty string, so callers
            // never get null.
            if (row == null || row.Cells[sColumn] == null || row.Cells[sColumn].Value == null)
                return "";
            return row.Cells[sColumn].Value.ToString();
        }
        private string GetValueStr(DataGridView dgv, int iRow, string sColumn)
        {
            // An index past the end gives an empty string, the same as a null cell.
            if (iRow >= dgv.Rows.Count) return "";
            return GetValueStr(dgv.Rows[iRow], sColumn);
        }
        /// <summary>
        /// Returns the cell value only when its runtime type is exactly the one requested.
        /// Otherwise the type's default for bool, int and string, or null for anything else. A cell
        /// holding a boxed int asked as bool therefore gives false.
        /// </summary>
        private object GetValue(DataGridView dgv, int iRow, string sColumn, Type type)
        {
            # region Hlavicka funkcie
            /*
             * Funkcia vrati obsah aktualnej bunky definovanej v parametroch. 
             * Ak hodnota v bunke nie je tak pozadovaneho typu, vrati sa typova inicializacia.
             *  
             * INPUT: 
             *      dgv     - sledovany DataGridView
             *      iRow    - zaznam grydu
             *      sColumn - meno stlpca gridu 
             *  
             * OUTPUT: HODNOTA v bunke definovanej v parametroch 
             *  
             * Melo by fungovat i pri neexistujucom riadku a stlpci Table Gridu.
             */
            #endregion

            if (iRow < dgv.Rows.Count && dgv.Rows[iRow] != null && dgv.Rows[iRow].Cells[sColumn] != null &&
                dgv.Rows[iRow].Cells[sColumn].Value != null && dgv.Rows[iRow].Cells[sColumn].Value.GetType() == type)
                return dgv.Rows[iRow].Cells[sColumn].Value;

            else if (true.GetType() == type)
                return false;
            else if ((1).GetType() == type)
                return 0;
            else if ("".GetType() == type)
                return "";
            else
                return null;
        }
        #endregion

        /// <summary>
        /// Rescans the files matched by one row and stores the resulting path list in the row's
        /// Tag. SetUpNextFileButton and GetFiles read only that Tag, not the text cells.
        /// </summary>
        private void RecountFiles(int iRow)
        {
            try
            {
                if (iRow >= dgvFile.Rows.Count)
                    return;
                // Read through GetValueStr, so null cells arrive as empty strings and fail the
                // check below.
                string strFolder = GetValueStr(dgvFile, iRow, colFolder.Name);
                string strFile = GetValueStr(dgvFile, iRow, colFileName.Name);
                string strExt = GetValueStr(dgvFile, iRow, colExtension.Name);
                // A row without folder or name matches nothing. Its count is set to 0 and no scan
                // is started.
                if (string.IsNullOrEmpty(strFolder) || string.IsNullOrEmpty(strFile))
                {
                    SetUpNextFileButton();
                    dgvFile.Rows[iRow].Cells[colCount.Name].Value = 0;
                    return;
                }
                if (string.IsNullOrEmpty(strExt))
                    strExt = "dwg";
                // GetValue returns false unless the cell holds a real Boolean, so a checkbox cell
                // that was never set means no subfolders.
                Boolean bSubFolder =(Boolean) GetValue(dgvFile, iRow, colSubFolder.Name, typeof(Boolean));
                List<string> lstFiles = new List<string>();

                // The wait cursor covers the disk scan, and the old cursor is put back after it.
                Cursor oldCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                // Pattern is name plus extension, for example "*" and "dwg" give "*.dwg".
                // Subfolders are searched only when the checkbox is ticked.
                su.ScanFiles(strFolder, strFile + "." + strExt, bSubFolder, ref lstFiles);
                dgvFile.Rows[iRow].Tag = lstFiles;
                // The visible count is written from the list size. For example, 12 matched files
                // show 12.
                SetValue(dgvFile, iRow, colCount.Name, lstFiles.Count);

                Cursor.Current = oldCursor;
                // Re-checks the file step with the new path list.
                SetUpNextFileButton();

            }
            catch (System.Exception e)
            {
                gc.DebugError(e, "RecountFiles");
            }
        }

        /// <summary>
        /// Enables Next on the file tab when at least one file is found and every real row has been
        /// scanned. Rows without a path list are shown in pink and block the button. Rows with an
        /// empty list are shown in red but do not block it.
        /// </summary>
        private void SetUpNextFileButton()
        {
            // Starts true and can only turn false. One unscanned row or an exception disables
            // Next.
            Boolean bCountOk = true;
            try{
                int iCount = 0;
                int selVal;
                if (tsmiSourceCurrentDwg.Checked)
                {
                    // The open drawing counts as exactly one file and the grid is ignored.
                    iCount = 1;
                }
                else
                {
                    foreach (DataGridViewRow row in dgvFile.Rows)
                    {
                        if (row.IsNewRow)
                            continue;
                        // A Tag that is not a List<string> means RecountFiles has not stored a
                        // scan for this row.
                        if (row.Tag == null || row.Tag.GetType() != typeof(List<string>))
                        {
                            if (GetValueInt(row, colCount.Name) != 0) // Mono raises CellValueChanged on equal values too
                                SetValue(row, colCount.Name, 0 );
                            row.Cells[colCount.Name].Style.ForeColor = Color.Pink;
                            bCountOk = false;
                            continue;
                        }
                        List<string> names = (List<string>)row.Tag;
                        // Example: rows with 3 and 0 files give iCount 3. The second row turns red
                        // but Next stays on.
                        if (names.Count > 0) 
                            row.Cells[colCount.Name].Style.ForeColor = SystemColors.ControlText;
                        else
                            row.Cells[colCount.Name].Style.ForeColor = Color.Red;

                        iCount += names.Count;
                        // The count is written only when it differs, because each write raises
                        // CellValueChanged and calls this method again.
                        if (names.Count != GetValueInt(row, colCount.Name))
                        {
                            SetValue(row, colCount.Name, names.Count);
                        }
                    }
                }
                if (iCount == 0)
                    bCountOk = false;
                // The sample-size choices depend on how many files exist, and the previous
                // selection is kept when it is still in range. With 4 files the list is DWG_1,
                // DWG_2, DWG_All. The combo is shown only for more than one file.
                selVal = cbDesignFrom.SelectedIndex;
                cbDesignFrom.Visible = iCount > 1;
                labelDesignFrom.Visible = iCount > 1;
                // The items are rebuilt on every call. Example: index 3, DWG_10 with ten or more
                // files, becomes 0 once only 4 files remain, since the list then has just 3 items.
                cbDesignFrom.Items.Clear();
                cbDesignFrom.Items.Add(gc.S("DWG_1"));
                if (iCount >= 3) cbDesignFrom.Items.Add(gc.S("DWG_2"));
                if (iCount >= 5) cbDesignFrom.Items.Add(gc.S("DWG_5"));
                if (iCount >= 10) cbDesignFrom.Items.Add(gc.S("DWG_10"));
                if (iCount >= 2) cbDesignFrom.Items.Add(gc.S("DWG_All"));
                if (selVal < 0 || selVal >= cbDesignFrom.Items.Count) selVal = 0;
                cbDesignFrom.SelectedIndex = selVal;
                
            }
            catch (System.Exception e)
            {
                gc.DebugError(e, "SetUpNextFileButton");
                bCountOk = false;
            }
            butNextFile.Enabled = bCountOk;
            SetUpFinishButton();

        }
        /// <summary>
        /// Maps the sample-size combo index to a file count for GetFiles, where 0 means all files.
        /// No selection (-1) and index 0 both give 1.
        /// </summary>
        private int GetDesign()
        {
            // Example: with 7 files the list is DWG_1, DWG_2, DWG_5, DWG_All. Index 3, All, maps
            // to 10, which still keeps all 7 because GetFiles trims only above that count.
            if (cbDesignFrom.SelectedIndex < 1) return 1;
            if (cbDesignFrom.SelectedIndex == 1) return 2;
            if (cbDesignFrom.SelectedIndex == 2) return 5;
            if (cbDesignFrom.SelectedIndex == 3) return 10;
            // Index 4 exists only with ten or more files and is DWG_All. The 0 tells GetFiles to
            // keep every file.
            return 0;
        }
        /// <summary>
        /// Collects the distinct paths from all scanned rows, then keeps only the first GetDesign()
        /// of them. With the current-drawing option it returns just that file and skips the
        /// trimming.
        /// </summary>
        private List<string > GetFiles()
        {
            gc.DebugMsg("GetFiles()");
            List<string> files = new List<string>();

            int iStartRemove = 0;
            int iStopRemove = 0;
            int iDesign = 0;
            try
            {
                // The current-drawing option returns before the grid is read, so grid rows play no
                // part.
                if (tsmiSourceCurrentDwg.Checked)
                {
                    files.Add(acad.CurrentFileName);
                    return files;
                }
                foreach (DataGridViewRow row in dgvFile.Rows)
                {
                    if (row.IsNewRow) continue;
                    if (row.Tag == null || row.Tag.GetType() != typeof(List<string>)) continue;
                    foreach (string str in (List<string>)row.Tag)
                    {
                        // A path matched by two rows, such as a folder row and a file row inside
                        // it, is kept once, at the position of its first match.
                        if (!files.Contains(str))
                            files.Add(str);
                    }
                }
            }
            catch (System.Exception e)
            {
                gc.DebugError(e, "GetFiles ");
            }
            // Trims from the end down to index iDesign. With 7 files and iDesign 2 the loop
            // removes indexes 6 to 2 and keeps 2. With iDesign 0 the start is count-1, so nothing
            // is removed. The i > 0 check always keeps at least the first file.
            iStartRemove = files.Count - 1;
            iStopRemove = files.Count;
            iDesign = GetDesign();
            if (iDesign > 0)
                iStartRemove = iDesign - 1;
            for (int i = iStopRemove - 1; i > iStartRemove && i > 0; i--)
            {
                files.RemoveAt(i );
            }
            gc.DebugMsg("iDesign=" + iDesign + "  iStartRemove=" + iStartRemove
                + "  iStopRemove=" + iStopRemove + " aTotalFiles=" + files.Count );
            return files;
        }
        #endregion

        #region ================================  SampleResource Events ================================

        /// <summary>
        /// Finds the block-list row for a name, counting only rows that already carry a CBlock.
        /// Returns null when none matches.
        /// </summary>
        private DataGridViewRow GetBlockRow(string blockName)
        {
            foreach (DataGridViewRow row in dgvBlock.Rows)
            {
                if (!su.Equals(blockName, dm.GetCellValue(row, colBlockName.Name)))
                    continue;
                // The Tag check rules out rows that have a matching name but no CBlock attached.
                if (!(row.Tag is CBlock ))
                    continue;
                return row;
            }
            return null;
        }
        /// <summary>
        /// Scans the sample files for all block names and fills the left block list. Rows for the
        /// same block from several files are merged into one.
        /// </summary>
        private void butNextFile_Click(object sender, EventArgs e)
        {
            // The block tab is added on the first run only. Later runs reuse it.
            if (!tabsPanel.TabPages.Contains(tabBlock))
                tabsPanel.TabPages.Add(tabBlock);
            // The left list and its counters are shown because this scan fills them.
            SetVisibilityAvailableBlock(true);
            tabsPanel.SelectedTab = tabBlock;
            Cursor.Current = Cursors.WaitCursor;
            // The list is emptied, so each run, including one started by Enter in the layer mask,
            // starts from nothing.
            dgvBlock.Rows.Clear();
            gc.ProgressCreate(this);
            string strFile = "";
            try
            {
                // Called with butNextFile, so lbRight is ignored when the mask is built.
                CScanDbInfo scanInfo = GetScanDbInfo( butNextFile);
                // This scan only lists names, so the mask is "*" and attributes are not read. With
                // a layer filter, block references are read instead of definitions, so the layer
                // mask can apply.
                scanInfo.strBlockMask = "*";
                scanInfo.ReadAtrib = false;
                scanInfo.LayerMask = tsTbLayerMask.Text;
                scanInfo.ReadBlockDef = !scanInfo.IsLayerFilter;
                scanInfo.ReadBlockRef = !scanInfo.ReadBlockDef;

                // GetFiles already applies the sample-size choice, so only that many files are
                // opened.
                List<string> files = GetFiles();
                gc.DebugMsg("butNextResource_Click aFiles=" + files.Count +
                    "  LayerMask=" + scanInfo.LayerMask+ " IsLayerFilter="+scanInfo.IsLayerFilter );
                gc.DebugMsg(" GetTotalMemory( true )="+System.GC.GetTotalMemory(Type.GetType("Mono.Runtime") == null)
                    +"   GetTotalMemory( false )="+ System.GC.GetTotalMemory( false )); 
                // Gathers the entity types of blocks first listed in this run, for the filter menu
                // below.
                List<EntType> entTypesAvail = new List<EntType>();
                gc.Progress.TotalFiles = files.Count;
                foreach (string path in files)
                {
                    // Cancel is checked before and after each file, so a cancelled scan keeps the
                    // blocks read so far.
                    if (gc.Progress.IsCancelled())
                        break;
                    strFile = path;
                    gc.Progress.CurrentFile++;
                    gc.Progress.Label2 = path;
                    gc.Progress.Label3 = gc.S("file_opening");
                    gc.DebugMsg(" File=" + gc.Progress.CurrentFile + "/" + files.Count);

                    Database db = acad.GetDatabase(path);
                    gc.Progress.PercInCurrentFile = 50;
                    gc.Progress.Label3 = gc.S("blocks_loading");

                    List<CBlock> blocks = acadUtil.GetBlocks(db, scanInfo);
                    // Each database is disposed right after reading, before the grid work, so only
                    // one side database is open at a time.
                    acad.Dispose(db);

                    gc.Progress.Label3 = gc.S("block_list_filling");
                    int iRow;
                    DataGridViewRow row;
                    Boolean bExistBlockFrom = false;
                    string strType;
                    foreach (CBlock block in blocks)
                    {
                        row = GetBlockRow(block.blockName);
                        if (row != null)
                        {
                            CBlock block2 = row.Tag as CBlock;
                            // A block counts as empty only if it is empty in every file. A block
                            // found on different layouts shows the VAL_VARIOUS marker. A differing
                            // entity type is shown as "Type1+Type2".
                            block.isEmpty = block.isEmpty && block2.isEmpty;
                            if (block.layout != block2.layout)
                            {
                                block.layout = dm.VAL_VARIOUS;
                            }
                            strType = block2.entType.ToString();
                            if (block.entType != block2.entType)
                                strType +=   "+"  + block.entType.ToString();
                        }
                        else
                        {
                            iRow = dgvBlock.Rows.Add();
                            row = dgvBlock.Rows[iRow];
                            dm.SetCellValue(row, colBlockName.Name, block.blockName);
                            strType = block.entType.ToString();
                            // A type is recorded only when a block gets its own row. A merged
                            // block's type was recorded when its row was first made.
                            if (!entTypesAvail.Contains(block.entType))
                                entTypesAvail.Add(block.entType);
                        }
                        dm.SetCellValue(row, colBlockFrom.Name, string.IsNullOrEmpty(block.layout) || su.Equals(block.layout,"model") ? "" : block.layout);
                        // A leading "●" marks an empty block. The same marker is used for empty
                        // attributes in the attribute lists.
                        dm.SetCellValue(row, colBlockType.Name, (block.isEmpty ? "●" : " ") + strType);
                        // The Tag becomes the merged block, so the next file compares against the
                        // combined values.
                        row.Tag = block;
                        bExistBlockFrom = bExistBlockFrom || !string.IsNullOrEmpty(dm.GetCellValue(row, colBlockFrom.Name));
                    }
                    // The layout column is shown only if some block comes from a named layout;
                    // "model" and empty count as no layout.
                    colBlockFrom.Visible = bExistBlockFrom;

                    gc.Progress.PercInCurrentFile = 100;
                    if (gc.Progress.IsCancelled())
                        break;
                    // Lets pending window messages, such as a cancel click, run between files.
                    Application.DoEvents();
                }
                acad.ExtDwgClear();
                // Filter items for entity types not found in any file are hidden and unchecked, so
                // they do not survive into the saved settings.
                foreach (var item in tsmiShowBlock.DropDownItems)
                {
                    ToolStripMenuItem tsmi  = item as ToolStripMenuItem;
                    if (tsmi == null || tsmi.Tag == null) continue;
                    bool b = entTypesAvail.Contains((EntType)tsmi.Tag);
                    tsmi.Visible = b;
                    if (!b) tsmi.Checked = false;
                }
                // Applies the filter checks just set to the new rows, which also updates the
                // counters.
                SetBlockVisibility();
                // Sorting after all files puts merged rows in name order whatever the file order.
                dgvBlock.Sort(colBlockName, ListSortDirection.Ascending);
                // the mask holds the rows selected after the fill (Mono selects the first row before its name is set)
                dgvBlock_SelectionChanged(sender, e);
                
                // The column width saved in butNextBlock_Click is restored, with 100 as the lower
                // limit.
                colBlockName.Width = su.Maximum(100, Option.GetLastInt("TGcolBlockWidth") );

            }
            catch (System.Exception e2)
            {
                gc.DebugError(e2, "butNextFile_Click " + strFile + "\n");
            }
            // Runs after the catch, so the progress is closed and the cursor reset on failure too.
            gc.ProgressDestroy();
            Cursor.Current = Cursors.Default;
            gc.DebugMsg("butNextResource_Click END ");

        }


        /// <summary>
        /// Vracia CScanInfo naplnene potrebnymi na zistenie blokov alebo prvkov v bloku
        /// </summary>
        /// <param name="sender">tlacidlo, ktore si vyziadalo skenovanie</param>
        private CScanDbInfo GetScanDbInfo(Control sender)
        {

            // An empty start lets the "*" fallback below apply when no mask is collected.
            string strBlockMask = "";
            CScanDbInfo scanInfo = new CScanDbInfo(strBlockMask);
            scanInfo.bFromXref = tsmiSourceXref.Checked;
            scanInfo.bFromLayouts = tsmiSourceLayout.Checked;
            // Model space is scanned whenever layouts are not, so a scan never has neither.
            scanInfo.bFromModelSpace = !scanInfo.bFromLayouts || tsmiSourceModel.Checked;
            // Only the block button collects lbRight masks. The file button always scans with "*".
            if (sender != butNextFile && sender == butNextBlock)
            {
                foreach (string strOneMask in lbRight.Items)
                {
                    // Masks are joined with commas and the trailing comma is cut below. Example:
                    // "A*" and "B" give "A*,B".
                    strBlockMask = strBlockMask + strOneMask + ",";
                }
            }
            // A length above 1 means at least one mask plus its trailing comma.
            if (strBlockMask.Length > 1)
            {
                scanInfo.strBlockMask = strBlockMask.Substring(0, strBlockMask.Length - 1);
            }
            else
            {
                scanInfo.strBlockMask = "*";
            }
            scanInfo.ReadAllObjects = true;
            return scanInfo;
        }
        #endregion

        #region ================================  SampleSource Events ================================


        /// <summary>
        /// Adds each comma-separated mask from the textbox to the selected list, skipping masks
        /// already there. Blank input is ignored.
        /// </summary>
        private void butAdd_Click(object sender, EventArgs e)
        {
            if (tbBlockMask.Text.Trim().Length == 0)
                return;
            string[] masks = su.String2Array(tbBlockMask.Text, ",", 0);
            foreach (string strMask in masks)
            {
                // Items.Contains compares the strings exactly, so masks differing only in case are
                // both kept.
                if (!lbRight.Items.Contains(strMask ))
                    lbRight.Items.Add(strMask);
            }
            // Counters and Next on the block tab follow the mask list.
            SetCountersBlock();
            SetUpNextBlockButton();
        }

        private void butRemove_Click(object sender, EventArgs e)
        {
            // Removes one item per pass until nothing is selected, because the list changes while
            // items are removed.
            while ( lbRight.SelectedItems.Count > 0)
            {
                lbRight.Items.Remove(lbRight .SelectedItem);
            }
            SetCountersBlock();
            SetUpNextBlockButton();

        }

        private void lbRight_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Double-click removes every selected item, not only the one under the mouse.
            butRemove_Click(null, null);
        }

        /// <summary>
        /// Nastavi enable button na ZDROJ, ktory pozdeji vytvori samostnatu tabulku
        /// V zavislosti od toho, kolko je definovanych zdrojov (polozky v listboxe).
        /// </summary>
        private void SetUpNextBlockButton()
        {
            // Any change to the mask list hides labelInfo.
            labelInfo.Visible = false;
            butNextBlock.Enabled = lbRight.Items.Count > 0;
            SetUpFinishButton();
        }


        #endregion

        #region ================================  SampleParameter Check Box Events ================================

        /// <summary>
        /// Next on the attribute tab needs at least one visible selected attribute. Hidden rows in
        /// the right list do not count.
        /// </summary>
        private void SetUpNextParameterButton()
        {
            int vis = GetVisibledRows(dgvPar2);
            butNextParameter.Enabled = vis > 0;
            SetUpFinishButton();
        }
        /// <summary>
        /// Adds a structure row from a stored column. Its Tag is the formula string, not a CAttrib,
        /// which is why GetFormula and GetCAttrib accept both kinds of Tag.
        /// </summary>
        private int AddStructureRow(CDmColumn dmCol)
        {
            // A null column adds no row and gives -1.
            if (dmCol == null)
                return -1;
            int iRow = dgvStructure.Rows.Add();
            try
            {
                string sTag = dmCol.Formula;
                dgvStructure.Rows[iRow].Tag = sTag;
                // The formula has to be among the combo column's items before the cell gets it,
                // because a value missing from a DataGridViewComboBoxColumn's items raises
                // DataError.
                if (!fldValue.Items.Contains(sTag ))
                    fldValue.Items.Add(sTag);

                // A stored name goes through dm.PrepareColumnName, the same call typed names go
                // through.
                dgvStructure.Rows[iRow].Cells[fldName.Name].Value = dm.PrepareColumnName(dmCol.Name);
                dgvStructure.Rows[iRow].Cells[fldDesc.Name ].Value = dmCol.Description;
                dgvStructure.Rows[iRow].Cells[fldType.Name].Value = dmCol.Type;
                dgvStructure.Rows[iRow].Cells[fldWidth.Name].Value = dmCol.WidthPrecision;
                dgvStructure.Rows[iRow].Cells[fldReadOnly.Name].Value = dmCol.ReadOnly;
                // The flag's value comes from the stored column, while whether the user may change
                // it depends only on the column name.
                dgvStructure.Rows[iRow].Cells[fldReadOnly.Name].ReadOnly = dm.IsReadOnlyAcadAtt(dmCol.Name);
                dgvStructure.Rows[iRow].Cells[fldValue.Name ].Value = sTag;

                if (CAttrib.IsXDataFormula(sTag))
                {
                    // For an XData formula, the part after FormulaXData and one separator
                    // character is the registered application name. It becomes the regapp column
                    // value.
                    string strReg = CAttrib.Formula2TagName(sTag).Substring(acad.FormulaXData.Length + 1);
                    if (!fldRegap.Items.Contains(strReg))
                        fldRegap.Items.Add(strReg);
                    dgvStructure.Rows[iRow].Cells[fldRegap.Name].Value = strReg;
                }
            }
            catch
            {
            }

            return iRow;
        }
        /// <summary>
        /// Reads the attributes of the blocks matching the selected masks from the sample files and
        /// splits them into the two attribute lists. When a structure already exists, it restores
        /// the earlier selection from it.
        /// </summary>
        private void butNextBlock_Click(object sender, EventArgs e)
        {
            gc.DebugMsg("butNextBlock_Click START");

            // Saved at the point the user leaves the block list. butNextFile_Click reads it on the
            // next block scan.
            Option.SetLast("TGcolBlockWidth", colBlockName.Width);
            Cursor oldCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            gc.ProgressCreate(this);
            try
            {
                // Called with butNextBlock, so the attribute scan is limited to the masks in
                // lbRight.
                CScanDbInfo scanInfo = GetScanDbInfo(butNextBlock);

                // Case-insensitive keys merge the same attribute across files whatever its case.
                // The pseudo-attributes for layout, block name, layer, insert point, scale and
                // XData are always offered, and layout only when layouts are scanned.
                Dictionary<string, CAttrib> dicParams = new Dictionary<string, CAttrib>(StringComparer.OrdinalIgnoreCase);
                if (tsmiSourceLayout.Checked)
                    dicParams.Add(acad.FormulaLayout, new CAttrib(acad.FormulaLayout, "model", CAttrib.StorageType.String));
                dicParams.Add(acad.FormulaBlockName, new CAttrib(acad.FormulaBlockName, "X", CAttrib.StorageType.String));
                dicParams.Add(acad.FormulaLayer, new CAttrib(acad.FormulaLayer, "0", CAttrib.StorageType.String));
                dicParams.Add(acad.FormulaInsertX, new CAttrib(acad.FormulaInsertX, 1.0, CAttrib.StorageType.Double));
                dicParams.Add(acad.FormulaInsertY, new CAttrib(acad.FormulaInsertY, 1.0, CAttrib.StorageType.Double));
                dicParams.Add(acad.FormulaInsertZ, new CAttrib(acad.FormulaInsertZ, 1.0, CAttrib.StorageType.Double));
                dicParams.Add(acad.FormulaScale, new CAttrib(acad.FormulaScale, 1.0, CAttrib.StorageType.Double));
                dicParams.Add(acad.FormulaXData, new CAttrib(acad.FormulaXData, "", CAttrib.StorageType.String));

                // Uses the same sample files as the block scan, through GetFiles.
                List<string> files = GetFiles();
                gc.Progress.TotalFiles = files.Count;
                gc.DebugMsg("butNextBlock_Click START LOADING...scanInfo.strBlockMask=" + scanInfo.strBlockMask
                   + " FILES=" + files.Count);
                gc.DebugMsg(" GetTotalMemory( true )=" + System.GC.GetTotalMemory(Type.GetType("Mono.Runtime") == null)
                   + "   GetTotalMemory( false )=" + System.GC.GetTotalMemory(false));
                // The regapp choices are rebuilt from the scanned files, with an empty first item
                // for "no regapp".
                fldRegap.Items.Clear();
                fldRegap.Items.Add("");

                foreach (string path in files)
                {
                    if (gc.Progress.IsCancelled())
                        break;
                    gc.Progress.CurrentFile++;
                    gc.Progress.Label2 = path;
                    gc.Progress.Label3 = gc.S("file_opening");
                    gc.DebugMsg(" File=" + gc.Progress.CurrentFile + "/" + files.Count);

                    Database db = acad.GetDatabase(path);
                    gc.Progress.PercInCurrentFile = 50;
                    gc.Progress.Label3 = gc.S("attributes_loading");
                    gc.DebugMsg(string.Format("file={0} pDoc={1}",  path, 
                        db == null ? "null" : acad.GetFileName(db )));
                    // Every file's call gets the same dictionary by ref, so the attributes from
                    // all sample files end up in one collection.
                    acadUtil.LoadParameters(db, scanInfo, ref dicParams);
                    // Regapp names from every file are added without duplicates to the structure
                    // grid's regapp combo.
                    foreach (string strReg in acadUtil.GetRegApps(db))
                    {
                        if (!fldRegap.Items.Contains(strReg))
                            fldRegap.Items.Add(strReg);
                    }
                    // Each side database is disposed right after reading, as in the block scan.
                    acad.Dispose(db);
                    gc.Progress.PercInCurrentFile = 100;
                    if (gc.Progress.IsCancelled())
                        break;
                   Application.DoEvents();
                }
                acad.ExtDwgClear();
                gc.DebugMsg("butNextBlock_Click STOP LOADING...");

                // Both lists are rebuilt from nothing, which drops any earlier selection. The
                // structure rows restore it below.
                dgvPar1.Rows.Clear();
                dgvPar2.Rows.Clear();
                Boolean bAnyEmpty = false;
                List<EntType> entTypesAvail = new List<EntType>();

                #region  Naplnenie DataGridView s Parametrami
                foreach (KeyValuePair<string, CAttrib> de in dicParams)
                {
                    bAnyEmpty = bAnyEmpty  ||  de.Value.isEmpty;
                    if (!entTypesAvail.Contains(de.Value.entType))
                        entTypesAvail.Add(de.Value.entType);
                    DataGridView dgv;
                    // Empty attributes start in the available list and filled ones start as
                    // selected.
                    if (de.Value.isEmpty)
                        dgv = dgvPar1;
                    else
                        dgv = dgvPar2;
                    int iRow = dgv.Rows.Add();
                    dgv.Rows[iRow].Tag = de.Value;

                    // Cells are written by index: 0 is the name, 1 is the marker plus entity type,
                    // 2 is the storage type.
                    dm.SetCellValue(dgv.Rows[iRow], 0, de.Value.Name);
                    // Marker "●" means empty, "►" means bound to a field, and a blank means
                    // neither. For example, a filled, field-bound attribute of type T shows "►T".
                    dm.SetCellValue(dgv.Rows[iRow], 1,
                        ( de.Value.isEmpty ? "●" 
                            :(de.Value.field == null ? "" :"►" )  ) 
                        + de.Value.entType.ToString());
                    dm.SetCellValue(dgv.Rows[iRow], 2, de.Value.type.ToString());

                }
                // The "empty parameters" filter is disabled when no empty attribute was found.
                if (!bAnyEmpty )
                    tsmiChbEmptyParameters.Enabled = false;
                // Gathers the entity types of attributes reused from the existing structure, for
                // the filter menu below.
                List<EntType> tsmiCheck = new List<EntType>();
                
                #endregion

                gc.DebugMsg("dgvStructure.Rows.Count " + dgvStructure.Rows.Count);
                // More than the new-row placeholder means an existing structure. All attributes
                // are first moved back to the left list, then those matching structure rows are
                // moved right again, one by one.
                if (dgvStructure.Rows.Count > 1)
                {
                    #region Autoselect already used
                    // Odstranit zo zoznamu ne pouzite
                    foreach (DataGridViewRow row in dgvPar2.Rows)
                    {
                        // Rows hidden by a filter are made visible first, so the remove that
                        // follows moves them as well.
                        row.Visible = true;
                        row.Selected = true;
                    }
                    butPar_Click(butParRemove, null); // Presunul som vsetko spat do lavej tabulky

                    // Odznaciet vsetky to nezacinaj znova
                    foreach (DataGridViewRow row in dgvPar1.Rows)
                    {
                        // Nothing may stay selected, because each butPar_Click(butParAdd) below
                        // moves every selected row of the left list.
                        row.Selected = false;
                    }
                    string L1;
                    string L2;
                    bAnyEmpty = false;
                    // Structure rows are handled in order and each add appends, so dgvPar2 ends up
                    // in the structure's column order.
                    foreach (DataGridViewRow row1 in dgvStructure.Rows)
                    {
                        // XData columns have no entry in the scanned lists, so they are added
                        // directly to the right list as Entity rows.
                        if ( CAttrib.IsXDataFormula(GetFormula(row1)))
                        {
                            int iRow = dgvPar2.Rows.Add();
                            CAttrib cAtt = GetCAttrib(row1);
                            dgvPar2.Rows[iRow].Tag = cAtt;
                            dm.SetCellValue(dgvPar2.Rows[iRow], 0, CAttrib.Formula2TagName(GetFormula(row1)));
                            dm.SetCellValue(dgvPar2.Rows[iRow], 1, EntType.Entity.ToString());
                            // Without a CAttrib the XData row is typed String.
                            dm.SetCellValue(dgvPar2.Rows[iRow], 2, cAtt == null ? CAttrib.StorageType.String.ToString() : cAtt.type.ToString());
                            continue;
                        }
                        foreach (DataGridViewRow row2 in dgvPar1.Rows)
                        {                            
                            // spojenie znakov
                            L1 = GetFormula (row2);
                            L2 = GetFormula (row1);

                            EntType et1 = CAttrib.Formula2EntType(L1);
                            EntType et2 = CAttrib.Formula2EntType(L2);
                            // A structure row matches an attribute when both entity type and tag
                            // name agree. Only the first match is moved, because of the break
                            // below.
                            if (et1 == et2 && su.Equals(CAttrib.Formula2TagName(L1), CAttrib.Formula2TagName(L2)))
                            {


                                // Parameter der atributtes are allred in usage doc
                                bAnyEmpty  = bAnyEmpty || (row2.Tag.GetType() == typeof(CAttrib) && ((CAttrib)row2.Tag).isEmpty);
                                // The match is made visible and is the only selected row, so the
                                // add below moves exactly this row.
                                row2.Visible = true;
                                row2.Selected = true;
                                if (!tsmiCheck.Contains(et1))
                                    tsmiCheck.Add(et1);
                                butPar_Click(butParAdd, null);
                                break;
                            }
                         }
                    }
                    gc.DebugMsg("in dgvStructure isEmpty=" + bAnyEmpty );

                    // The empty-parameters filter is checked when a reused column comes from an
                    // empty attribute, so that column does not get hidden.
                    tsmiChbEmptyParameters.Checked = bAnyEmpty ;

                }
                foreach (var item in tsmiShowPar.DropDownItems)
                {
                    ToolStripMenuItem tsmi = item as ToolStripMenuItem;
                    if (tsmi == null || tsmi.Tag == null) continue;
                    EntType et = (EntType)tsmi.Tag;
                    if (entTypesAvail.Contains(et))
                    {
                        tsmi.Visible = true;
                    }
                    else
                    {
                        // Types not found in this scan are unchecked but keep their current
                        // visibility.
                        tsmi.Checked = false;
                    }

                    // Entity types used by the existing structure are forced visible and checked
                    // even if this scan did not find them.
                    if (tsmiCheck.Contains(et))
                    {
                        tsmi.Visible = true;
                        tsmi.Checked = true;
                    }
                }
                #endregion
            }
            catch (System.Exception e2)
            {
                gc.DebugError(e2, "butNextElement_Click");
            }
            // Runs after the catch, so the attribute tab opens even when the scan failed.
            gc.ProgressDestroy();
            if (!tabsPanel.TabPages.Contains(tabParameter))
                tabsPanel.TabPages.Insert(3, tabParameter);
            tabsPanel.SelectedTab = tabParameter;
            // Applies the filters to the new lists, which also updates the counters.
            SetParemetersVisibility();
            SetUpNextParameterButton();
            Cursor.Current = oldCursor;
            gc.DebugMsg("butNextBlock_Click STOP");

        }

        /// <summary>
        /// Returns the row's CAttrib, or builds a new one from a formula-string Tag with an empty
        /// value.
        /// </summary>
        private CAttrib GetCAttrib(DataGridViewRow row)
        {
            if (row.Tag == null ) return null;
            if (row.Tag != null && row.Tag.GetType() == typeof(CAttrib))
                return ((CAttrib)row.Tag);
            string str = row.Tag as string;
            return new CAttrib(CAttrib.Formula2TagName(str), "", CAttrib.Formula2Type(str), CAttrib.Formula2EntType(str));
        }
        /// <summary>
        /// Returns the formula behind a row, from its CAttrib or from its string Tag. A mismatch
        /// with the visible formula cell is only logged, and the CAttrib wins.
        /// </summary>
        private string GetFormula(DataGridViewRow row)
        {
            if (row.Tag == null) return "";
            if (row.Tag != null && row.Tag.GetType() == typeof(CAttrib))
            {
                CAttrib cpar = ((CAttrib)row.Tag);
                // The cell is compared only for structure rows, where the formula cell can be
                // edited.
                if (row.DataGridView == dgvStructure)
                {
                    string sValue = dm.GetCellValue(row, fldValue.Name);
                    if (cpar.Formula != sValue)
                    {
                        gc.DebugMsg("!!GetFormula cpar.Formula != sValue: '" + cpar.Formula + "' != '" + sValue + "'");
                    }
                }
                return cpar.Formula;
            }
            
            // A Tag of any other type gives null here, not an empty string.
            return row.Tag as string;
        }
        /// <summary>
        /// Replaces a structure row's tag with sTag, turning a string Tag into an XData CAttrib
        /// first. On the structure grid it also updates the formula cell, the tooltip and the
        /// description.
        /// </summary>
        private bool SetTag(DataGridViewRow row, string sTag)
        {
            gc.DebugMsg("SetTag="+sTag);
            if (row.Tag == null || row.Tag.GetType() != typeof(CAttrib))
            {
                gc.DebugMsg( "row.Tag !=cAttrib ");
                // The new CAttrib is built on FormulaXData, since this method is reached only from
                // the regapp column.
                row.Tag = new CAttrib(acad.FormulaXData, sTag, CAttrib.StorageType.String);
            }
            if (row.Tag.GetType() == typeof(CAttrib))
            {
                CAttrib cpar = ((CAttrib)row.Tag);
                // Only the tag changes. Formula and description are then read back from the
                // CAttrib.
                cpar.tag = sTag;
                if (row.DataGridView == dgvStructure)
                {
                    string sFormula = cpar.Formula;
                    gc.DebugMsg("sFormula=" + sFormula);
                    row.Cells[fldDesc.Name].ToolTipText = sFormula;
                    // The formula is added to the combo items first, as in AddStructureRow, so the
                    // cell write below does not raise DataError.
                    if (!fldValue.Items.Contains(sFormula))
                        fldValue.Items.Add(sFormula);
                    // These writes raise CellValueChanged, which the caller's m_bInProgress guard
                    // ignores.
                    dm.SetCellValue(row, fldValue.Name, sFormula);
                    dm.SetCellValue(row, fldDesc.Name, cpar.Description);
                }
                return true;
            }
            gc.DebugMsg("  !CAttrib" );

            return false;

        }
        /// <summary>
        /// Builds structure rows from the visible selected attributes. Many columns need a
        /// confirmation in licensed mode, and trial mode stops at dm.UNLEGAL_MAX_COLUMNS.
        /// </summary>
        private void butNextParameter_Click(object sender, EventArgs e)
        {
            // Example: in licensed mode 120 visible rows ask first, while 100 or fewer go straight
            // on.
            int iVisible = GetVisibledRows(dgvPar2);
            if ( gc.JeLNDM
                &&  iVisible > 100 
                && !
                    su.YesNo(string.Format(gc.S("Warning_too_many_columns_1"),iVisible ))
                )
                return;

            if (!tabsPanel.TabPages.Contains(tabStructure))
                tabsPanel.TabPages.Add(tabStructure);
            tabsPanel.SelectedTab = tabStructure;
            Cursor.Current = Cursors.WaitCursor;


            #region "Ak je cely grid je prazdny maze vsetko."
            // The grid is cleared only when every row has a formula. Otherwise rows with a formula
            // are removed, and rows typed by hand, with an empty formula, are kept.
            Boolean bEmptyGrid = true;
            foreach (DataGridViewRow row in dgvStructure.Rows)
            {
                if (row == null || row.IsNewRow )
                    continue;
                if (string.IsNullOrEmpty(su.ToString(row.Cells[fldValue.Name].Value)))
                    bEmptyGrid = false;
            }
            // Example: rows with formulas f1, empty, f2 remove f1 and f2 and keep the hand-typed
            // row.
            if (bEmptyGrid)
                dgvStructure.Rows.Clear();
            else
                for (int i = 0; i < dgvStructure.Rows.Count; i++)
                {
                    if (!string.IsNullOrEmpty(su.ToString(dgvStructure.Rows[i].Cells[fldValue.Name].Value)))
                    {
                        dgvStructure.Rows.RemoveAt(i);
                        // Steps back so the row that moved into index i is checked too.
                        i--;
                    }
                }
            #endregion

            #region "Ak do gridu su viditelnie nuly tak sa automaticky zobrazia. Zaroven zisujem ci sa daju posielat ako String"
            bool isNumericAsString = true;
            int iAvailablePosition = -1;
            foreach (DataGridViewRow row in dgvPar2.Rows)
            {
                // Rows whose Tag is not a CAttrib add nothing, though the limit check below still
                // runs for them.
                CAttrib cpar = row.Tag as CAttrib;
    
                if (row.Visible && cpar != null)
                {

                    // When hand-typed rows were kept, the new rows are inserted from index 0 in
                    // list order, so they come before the kept rows. Otherwise they are appended.
                    if (!bEmptyGrid)        
                        iAvailablePosition++;
                    // Example: kept rows M1, M2 and selected A, B give the order A, B, M1, M2.
                    AddStructureRow(cpar, iAvailablePosition);
                    // Any SQL type other than Varchar clears the flag, so it stays checked only
                    // when every new column is text.
                    if (isNumericAsString && !su.Equals(cpar.SqlType, "Varchar"))
                        isNumericAsString = false;
                }
                // This check runs for every attribute row, visible or not, so the warning comes as
                // soon as the limit is reached.
                if (!gc.JeLNDM
                    && dgvStructure.Rows.Count >= dm.UNLEGAL_MAX_COLUMNS )
                {
                    su.MessageWarning(string.Format(gc.S("TRIAL_limit_reached_2")
                        , gc.S("limit_columns"), dm.UNLEGAL_MAX_COLUMNS));
                    break;
                }
            }
            // Shows the regapp column only when some structure row has an XData formula.
            VisibleRegapp();
            // Setting Checked does not raise Click, so tsmiChbStructure_Click does not run and no
            // column type is changed.
            tsmiChbNumericValuesAsString.Checked = isNumericAsString;
            #endregion
            Cursor.Current = Cursors.Default;
            // Runs after the switch to the structure tab, since OK stays off while the attribute
            // tab is in front.
            SetUpFinishButton();

        }
        /// <summary>
        /// Adds or inserts a structure row for an attribute. iRow -1 appends. Returns the row
        /// index, or -1 for a null attribute.
        /// </summary>
        private int AddStructureRow(CAttrib cpar, int iRow)
        {
            if (cpar == null)
                return -1;
            // Insert shifts the kept rows down, which is how new rows end up in front of them.
            if (iRow == -1)
                iRow = dgvStructure.Rows.Add();
            else
                dgvStructure.Rows.Insert(iRow, 1);
            try
            {
                string sTag = cpar.Formula;
                if (!fldValue.Items.Contains(sTag))
                    fldValue.Items.Add(sTag);

                // Keeps the CAttrib itself as Tag, unlike the CDmColumn overload, which stores a
                // string.
                dgvStructure.Rows[iRow].Tag = cpar;
                dgvStructure.Rows[iRow].Cells[fldName.Name].Value = dm.PrepareColumnName(cpar.Name);
                dgvStructure.Rows[iRow].Cells[fldDesc.Name ].Value = cpar.Description;
                dgvStructure.Rows[iRow].Cells[fldDesc.Name].ToolTipText = sTag;
                dgvStructure.Rows[iRow].Cells[fldType.Name].Value = cpar.SqlType;
                // Only Varchar gets the default width. Other types start with an empty width.
                dgvStructure.Rows[iRow].Cells[fldWidth.Name].Value = dgvStructure.Rows[iRow].Cells[fldType.Name].Value.Equals("Varchar") ? DefaultVarcharLengthStr : "";
                // Attributes bound to a field are always marked read-only and the flag is locked.
                // XData columns below are marked read-only as well.
                dgvStructure.Rows[iRow].Cells[fldReadOnly.Name].Value = cpar.isReadOnly || cpar.field != null; 
                dgvStructure.Rows[iRow].Cells[fldReadOnly.Name].ReadOnly = dm.IsReadOnlyAcadAtt(cpar.Name) || cpar.field != null;
                dgvStructure.Rows[iRow].Cells[fldValue.Name ].Value = sTag;
                if (CAttrib.IsXDataFormula(sTag))
                {
                    dgvStructure.Rows[iRow].Cells[fldReadOnly.Name].Value = true;
                    string strReg = CAttrib.Formula2TagName(sTag).Substring(acad.FormulaXData.Length + 1);
                    if (!fldRegap.Items.Contains(strReg))
                        fldRegap.Items.Add(strReg);
                    dgvStructure.Rows[iRow].Cells[fldRegap.Name].Value = strReg;

                }

            }
            catch
            {
            }

            return iRow;
        }
        #endregion

        #region ================================  SampleStructure Events ================================

        /// <summary>
        /// Fixes the width cell to the column type. Char types and Numeric get an editable default,
        /// with "8,2" for Numeric (precision 8, scale 2). Every other type has no width and its
        /// cell is locked. An empty type is set to Varchar first.
        /// </summary>
        private void SetWidth(DataGridViewRow row)
        {
            try
            {
                // A missing row or cell ends the method without change.
                if (row == null || row.Cells[fldType.Name] == null || row.Cells[fldWidth.Name] == null)
                    return;
                string sType = dm.GetCellValue(row, fldType.Name);
                if (string.IsNullOrEmpty(sType))
                {
                    // This type write raises CellValueChanged again. Callers hold m_bInProgress,
                    // so it is ignored.
                    sType = "Varchar";
                    row.Cells[fldType.Name].Value = sType;
                }
                // Lower-casing lets "Varchar" and "Char" match "char". "Text" does not contain
                // "char", so Text columns get no width.
                sType = sType.ToLower();
                if (sType.Contains("char") || sType.Equals("numeric"))
                {
                    row.Cells[fldWidth.Name].ReadOnly = false;
                    if (row.Cells[fldWidth.Name].Style != null)
                    {
                        row.Cells[fldWidth.Name].Style.ForeColor = row.Cells[fldWidth.Name].Style.BackColor;
                        row.Cells[fldWidth.Name].Style.SelectionForeColor = row.Cells[fldName.Name].Style.SelectionForeColor;
                    }
                    if (sType.Equals("numeric"))
                        row.Cells[fldWidth.Name].Value = "8,2";
                    else
                        row.Cells[fldWidth.Name].Value = DefaultVarcharLengthStr ;
                }
                else
                {
                    row.Cells[fldWidth.Name].Value = "";
                    row.Cells[fldWidth.Name].ReadOnly = true;
                    row.Cells[fldWidth.Name].Style.ForeColor = SystemColors.ControlLightLight ;
                    row.Cells[fldWidth.Name].Style.SelectionForeColor = row.Cells[fldWidth.Name].Style.SelectionBackColor;
                }
            }
            catch (System.Exception e)
            {
                gc.DebugError(e, "SetWidth");
            }
        }
       
        private void dgvStructure_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // The guard stops the cell writes below from re-entering this handler. It also
                // blocks edits while the constructor is still loading.
                if (m_bInProgress || e.RowIndex < 0 || e.RowIndex >= dgvStructure.Rows.Count)
                    return;
                m_bInProgress = true;

                if (e.ColumnIndex == fldName.Index)
                {
                    string strOrig = su.ToString(dgvStructure.Rows[e.RowIndex].Cells[fldName.Index].Value);
                    // Column names are normalised while typing. A new name without a type also
                    // gets the default type and width.
                    string strOrig2 = dm.PrepareColumnName(strOrig);
                    if (!strOrig2.Equals(strOrig))
                    {
                        dgvStructure.Rows[e.RowIndex].Cells[fldName.Index].Value = strOrig2;
                    }
                    if (dm.GetCellValue(dgvStructure.Rows[e.RowIndex], fldType.Name) == "")
                        SetWidth(dgvStructure.Rows[e.RowIndex]);
                }
                else if (e.ColumnIndex == fldType.Index)
                {
                    // A type change resets the width, so a width typed earlier is replaced by the
                    // type's default.
                    SetWidth(dgvStructure.Rows[e.RowIndex]);
                }
                else if (e.ColumnIndex == fldRegap.Index)
                {
                    // Picking a regapp binds the row to that XData and renames it "XD_" plus the
                    // regapp. An empty pick keeps the bare FormulaXData tag.
                    string strReg = acad.FormulaXData;
                    string str = su.ToString(dgvStructure.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
                    if (!string.IsNullOrEmpty(str))
                    {
                        // Example: regapp APP gives the tag FormulaXData + ".APP" and a column
                        // name prepared from "XD_APP".
                        strReg = strReg + "." + str;
                        dgvStructure.Rows[e.RowIndex].Cells[fldName.Name].Value = dm.PrepareColumnName("XD_" + str);
                    }
                    SetTag(dgvStructure.Rows[e.RowIndex], strReg);
                }
                else if (e.ColumnIndex == fldValue.Index)
                {
                    string str = su.ToString(dgvStructure.Rows[e.RowIndex].Cells[fldValue.Index].Value);
                    // A formula typed by hand replaces the row's CAttrib with a plain string Tag.
                    dgvStructure.Rows[e.RowIndex].Tag = str;
                }

                m_bInProgress = false;
                // OK is re-checked after every accepted edit.
                SetUpFinishButton();
            }
            catch (System.Exception e2)
            {
                gc.DebugError(e2, "dgvStructure_CellValueChanged");
            }
        }


        /// <summary>
        /// Rows added by the user without a type default to Varchar with the default width.
        /// </summary>
        private void dgvStructure_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            // Skipped while code fills rows, because those callers set type and width themselves.
            if (m_bInProgress || e.RowIndex >= dgvStructure.Rows.Count)
                return;
            if (su.ToString(dgvStructure.Rows[e.RowIndex].Cells[fldType.Name].Value) == "")
            {
                m_bInProgress = true;
                // The guard keeps the type write from reaching CellValueChanged and SetWidth, so
                // the width set here stays.
                dgvStructure.Rows[e.RowIndex].Cells[fldWidth.Name].Value = DefaultVarcharLengthStr;
                dgvStructure.Rows[e.RowIndex].Cells[fldType.Name].Value = "Varchar";
                m_bInProgress = false;
            }
        }

        #endregion

        #region ================================  Option functions  ================================

        private void tabsPanel_Selected(object sender, TabControlEventArgs e)
        {
            // Any tab change hides the info label.
            labelInfo.Visible = false;
        }

        /// <summary>
        /// OK needs every earlier step valid, the attribute tab not in front, and at least one real
        /// structure row besides the new-row placeholder.
        /// </summary>
        private void SetUpFinishButton()
        {
            // Next on the attribute tab is not part of the check, so a structure loaded from
            // settings can be saved without revisiting that tab.
            butOk.Enabled = tabsPanel.SelectedTab != tabParameter
                && butNextTable.Enabled
                && butNextFile.Enabled
                && butNextBlock.Enabled
                && dgvStructure.Rows.Count > 1;
        }

        /// <summary>
        /// Vratia Tabulku definujucu systemove tabulky
        /// Vycita udaje z objektov od pouzivatela a potom novy z AutoCAD
        /// </summary>
        /// <returns>zoznam riadkov nastavenia alebo null</returns>
        private List<CDmSettingRow> GetSystemTableSettings()
        {
            // Builds the settings rows for the file, resource and block categories. Returns null,
            // after a warning, when no file row is usable.
            List<CDmSettingRow> rowsG = new List<CDmSettingRow>();


            try
            {

                #region File
                string strCategory = "file";

                string strFolder;
                int j = 0;
                // With the current drawing as source, no file rows are written and the empty check
                // is skipped.
                if (!tsmiSourceCurrentDwg.Checked)
                {
                    foreach (DataGridViewRow row in dgvFile.Rows)
                    {
                        if (row.IsNewRow)
                            continue;
                        // Rows with a null mask are skipped and get no index.
                        if (row.Cells[colFileName.Name].Value == null)
                        {
                            gc.DebugMsg("!!!!GetSystemTableSettings row.Cells[colFileName.Name].Value == null");
                            continue;
                        }
                        // j numbers only the rows written, from 1.
                        j++;
                        if (su.String2Bool(su.ToString(row.Cells[colSubFolder.Name].Value)))
                            strFolder = "1";
                        else
                            strFolder = "0";
                        // Stored as subfolder flag, folder, the platform's separator, file mask, for
                        // example "0" + "C:\a" + "\" + "b" gives "0C:\a\b". LoadDataFrom splits the
                        // same form. For MySQL the backslashes are doubled.
                        strFolder += row.Cells[colFolder.Name].Value.ToString();
                        // The separator is added only when missing. For example, "C:\a\" plus "b"
                        // still gives "C:\a\b".
                        if (!strFolder.EndsWith(Path.DirectorySeparatorChar.ToString())) strFolder += Path.DirectorySeparatorChar;
                        strFolder += row.Cells[colFileName.Name].Value.ToString();
                        if (dbUtil.CurrentSqlType == dbUtil.SqlType.MySql)
                            strFolder = strFolder.Replace("\\", "\\\\");


                        // Every file row is named "path". LoadDataFrom tells them apart by
                        // category, not by name.
                        rowsG.Add(new CDmSettingRow ("path", strFolder, strCategory, j));
                    }
                    if (rowsG.Count == 0)
                    {
                        su.MessageWarning(gc.S("Please_check_files_definition"));
                        return null;
                    }
                }
                #endregion

                #region Resource
                strCategory = "resource";
                // The sample-size combo index itself is stored, not the file count. LoadDataFrom
                // puts it straight back into the combo.
                rowsG.Add(new CDmSettingRow("design", cbDesignFrom.SelectedIndex.ToString(), strCategory, 0 ));
                rowsG.Add(new CDmSettingRow("source", (tsmiSourceModel.Checked ? "1" : "0")
                    + "." + (tsmiSourceLayout.Checked ? "1" : "0")
                    + "." + (tsmiSourceXref.Checked ? "1" : "0")
                    + "." + (tsmiSourceCurrentDwg.Checked ? "1" : "0"), strCategory, 0 ));

                // Only checked filter items are written, each with the value "1". Reloading clears
                // all items first, so unchecked types stay off.
                AddSettingRow(rowsG , tsmiShowBlock, strCategory);
                AddSettingRow(rowsG, tsmiShowPar, strCategory);
                #endregion

                #region Block
                strCategory = "block";
                j = 0;
                // Masks keep their list order through the index j.
                foreach (string strMask in lbRight.Items)
                {
                    j++;
                    rowsG.Add(new CDmSettingRow("mask", strMask, strCategory, j ));
                }
                #endregion
            }
            catch (System.Exception e)
            {
                gc.DebugError(e, "GetSystemTableSettings");
            }
            // After an exception, the rows built so far are returned rather than null.
            return rowsG;
        }
        /// <summary>
        /// Appends one resource row per checked filter item under tsmiShow. The name is the entity
        /// type, or the control name when the item has no tag.
        /// </summary>
        private void AddSettingRow(List<CDmSettingRow> listRows, ToolStripMenuItem tsmiShow, String sCategory)
        {
            ToolStripMenuItem tsmi;
            EntType et;
            string strTag;
            foreach (ToolStripItem tsmi1 in tsmiShow.DropDownItems)
            {
                tsmi = tsmi1 as ToolStripMenuItem;
                if (tsmi == null || ! tsmi.Checked ) continue;
                strTag = tsmi.Name;
                if (tsmi.Tag != null)
                {
                    et = (EntType)tsmi.Tag;
                    strTag = et.ToString();
                }
                listRows.Add(new CDmSettingRow(strTag, "1", sCategory, 0 ));
            }

        }

        /// <summary>
        /// Reading TableName normalises the textbox and keeps the cursor at the end. Because of
        /// that, a read can fire TextChanged.
        /// </summary>
        public string TableName
        {
            get
            {
                // The kind passed to dm.PrepareName is "table".
                String str = dm.PrepareName(tbTableName.Text, "table");
                if (str != tbTableName.Text)
                {
                    // Setting Text raises tbTableName_TextChanged, which reads this property
                    // again. That read writes only if normalising changes the text once more.
                    tbTableName.Text = str;
                    tbTableName.SelectionStart = tbTableName.Text.Length;
                }
                return str;
            }
        }

        /// <summary>
        /// Adds the column unless its trimmed name matches an existing one. On a match it warns and
        /// returns false.
        /// </summary>
        private bool AddColumn(ref List<CDmColumn> listCols, CDmColumn oColumn)
        {
            // Names are trimmed before su.Equals compares them, so leading or trailing spaces do
            // not make a name unique.
            foreach (CDmColumn c in listCols)
                if (su.Equals(oColumn.Name.Trim(), c.Name.Trim()))
                {
                    su.MessageWarning(string.Format(gc.S("Column_name_is_duplicate_1"), c.Name ));
                    return false;
                }
            // The column is added only after all existing names are checked.
            listCols.Add(oColumn);
            return true;
 
        }
        /// <summary>
        /// Writes the settings and the column rules, drops the table and creates it again. When the
        /// table existed before, its old data is copied into the new one.
        /// </summary>
        private void butOk_Click(object sender, EventArgs e)
        {
            int iId = -1;
            try
            {
                // Read once, so every step below uses the same normalised name.
                string strTable = TableName;
                gc.DebugMsg("butOk_Click strTable=" + strTable);
                // Saved first, so the window state is kept even if a later check returns.
                Option.SaveWindowStatus(this, "TableGenForm");
                if (!dbUtil.DmDatabasePrepare())
                {
                    su.MessageWarning(gc.S("Invalid_dm_db_structure"));
                    return;
                }
                // A non-positive id stops here, before any settings or table are written.
                int baseId = dbUtil.DmTableBaseGetId(strTable);
                if (baseId <= 0)
                {
                    su.MessageWarning(string.Format(gc.S("Unable writting of table name {0}..."), strTable));
                    return;
         
                }
                Cursor.Current = Cursors.WaitCursor;
                #region Zapisanie pravidiel pre vytvorenie triggera
                List<CDmColumn> listCols = new List<CDmColumn>();
          
                // Fixed columns go around the user's columns: the id first, then the dwg id,
                // handle and flag after them.
                listCols.Add(new CDmColumn(dbUtil.DmColumnId, "INTEGER"));
                string sType;

                // File, resource and block settings come first. The struc and column rows are
                // appended to the same list below.
                List<CDmSettingRow> rows = GetSystemTableSettings();
                // A null list means no usable file rows. Either way nothing is written and the
                // form stays open.
                if (rows == null || rows.Count == 0)
                    return;
                string sName;
                string sCategory = "struc";
                string sDesc;
                string sWidth;
                string sFormula;
                int i = 0;
                gc.ProgressCreate(this);
                gc.Progress.Label2 = gc.S("table") + " "+strTable; 
                gc.Progress.Label3 = gc.S("structure_creating");
                // Rows are read in grid order, which becomes both the column order and the index
                // i.
                foreach (DataGridViewRow row in dgvStructure.Rows)
                {
                    if (row == null || row.IsNewRow)
                        continue;
                    // The formula comes from the row's Tag through GetFormula, not from the
                    // visible cell.
                    sFormula = GetFormula(row);
                    sName = dm.PrepareColumnName(dm.GetCellValue(row, fldName.Name));
                    // Rows whose name prepares to empty are skipped and get no index.
                    if (string.IsNullOrEmpty(sName))
                        continue;
                    sType = dm.GetCellValue(row, fldType.Name);
                    if (sType == "")
                        sType = "VARCHAR";
                    // Upper-cased only for the column definition. The "type" settings row below
                    // stores the type as shown in the grid.
                    sType = sType.ToUpper();
                    sDesc = dm.GetCellValue(row, fldDesc.Name);
                    sWidth = dm.GetCellValue(row, fldWidth.Name);
                    // A char type with no or zero width gets the default length.
                    if (sType.Contains("CHAR") && su.String2Int(sWidth) == 0)
                        sWidth = DefaultVarcharLength.ToString();
                    // On a duplicate name the progress is closed, and the offending cell is
                    // selected and scrolled into view before returning.
                    if ( ! AddColumn(ref listCols, new CDmColumn(sName, sType, sWidth)))
                    { 
                        gc.ProgressDestroy();
                        foreach (DataGridViewCell cell in dgvStructure.SelectedCells)
                            cell.Selected = false;
                        row.Cells[fldName.Name].Selected = true;
                        dgvStructure.FirstDisplayedScrollingRowIndex = row.Index;
                        return;
                    }
                    // i counts accepted columns only, starting at 1.
                    i++;
                    
                    // All rows of one column share the index i, so they are read back as one
                    // column.
                    rows.Add(new CDmSettingRow( "name", sName , sCategory, i ));
                    rows.Add(new CDmSettingRow( "desc", sDesc , sCategory, i ));
                    rows.Add(new CDmSettingRow( "formula", sFormula , sCategory, i ));
                    rows.Add(new CDmSettingRow("type", dm.GetCellValue(row, fldType.Name), sCategory, i));
                    rows.Add(new CDmSettingRow("width", dm.GetCellValue(row, fldWidth.Name), sCategory, i));
                    rows.Add(new CDmSettingRow("readonly",dm.GetCellValue(row, fldReadOnly.Name), sCategory, i));
                    // One extra row per column, in category "column", holds the name with an empty
                    // value.
                    rows.Add(new CDmSettingRow(sName, "", "column", i));
                    

                }


                listCols.Add(new CDmColumn(dbUtil.DmColumnDwgId, "INTEGER"));
                listCols.Add(new CDmColumn(dbUtil.DmColumnHandle, "LONG"));
                listCols.Add(new CDmColumn(dbUtil.DmColumnFlag, "VARCHAR", 250));
                Application.DoEvents();
                gc.DebugMsg("PRED DmInsertToSystemTable " + baseId);
                // Settings of every category except 'query' are replaced by the new rows.
                iId = dbUtil.DmInsertToSystemTable(baseId, rows, "dmCategory<>'query'");
                gc.DebugMsg("PO DmInsertToSystemTable bExistTable=" + bExistTable);


                // The old data must be read before the drop below, since the drop removes it.
                // When the create fails, the table is gone and the data read here is kept for the
                // next OK.
                if (bExistTable && dataOrig == null)
                    dataOrig = dbUtil.GetTableWithUserColumns(strTable);
                #endregion

                Application.DoEvents();
                gc.Progress.Label3 = gc.S("old_table_dropping");
                dbUtil.SqlTableDrop(strTable); 
                gc.Progress.Label3 = gc.S("new_table_creating");
                gc.DebugMsg("PRED CreateTable(" + strTable + ") ");
                bool b = dbUtil.CreateTable(strTable, listCols);
                gc.DebugMsg("PO CreateTable(" + strTable + ") ");

                // The dialog closes as OK only when both the table and the settings were written.
                if (b && iId >= 0)
                {
                    Application.DoEvents();
                    // dataOrig is null for a new table and holds the earlier rows for an existing
                    // one.
                    dbUtil.DmTableFill(strTable, dataOrig);
                    // On a form shown with ShowDialog, setting DialogResult closes it.
                    DialogResult = DialogResult.OK;
                }
            }
            catch (System.Exception e2)
            {
                gc.DebugError(e2, "butOk_Click");
            }
            // Runs on every path after the try, including a failed create.
            gc.ProgressDestroy();
            Cursor.Current = Cursors.Default;
            gc.DebugMsg("butOk_Click END ");
        }

        private void dmTableGenForm_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void dgvStructure_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // With a DataError handler attached, the grid shows no default error dialog, so the
            // problem only reaches the debug log.
            gc.DebugMsg("dgvStructure_DataError " + e.Exception.Message
                +"\n COL="+e.ColumnIndex+" ROW="+e.RowIndex);
            e.Cancel = true;
        }

        private void dgvFile_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Same handling as for dgvStructure: logged instead of the grid's default error
            // dialog.
            gc.DebugMsg("dgvFile_DataError " + e.Exception.Message 
                + "\n COL=" + e.ColumnIndex + " ROW=" + e.RowIndex);
            e.Cancel = true;

        }

        private void dgvFile_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
        }
  
        #region Funkcie pre String Match
        private void butMatchHelp_Click(object sender, EventArgs e)
        {
            try
            {
                // A new context menu is built on every click, one item per localised match rule.
                ContextMenuStrip cmMatchHelp = new ContextMenuStrip();
                ToolStripMenuItem tsmi;
                foreach (string str in new List<string>(){
                        gc.S("match_help_comma"),
                        gc.S("match_help_asterisk"),
                        gc.S("match_help_question"),
                        gc.S("match_help_tilde"),
                        gc.S("match_help_reverse_quote"),
                        gc.S("match_help_pound"),
                        gc.S("match_help_at"),
                        gc.S("match_help_period"),
                        gc.S("match_help_3point"),
                        gc.S("match_help_tilde_3point"),
                        gc.S("match_help_hyphen")
                    })
                {
                    tsmi = new ToolStripMenuItem(str);
                    tsmi.Click += new EventHandler(HelpMenuItem_Click);
                    // The first character of each help text is kept in the item's tag.
                    tsmi.Tag = str.Substring(0, 1);
                    cmMatchHelp.Items.Add(tsmi);
                }
                cmMatchHelp.ShowCheckMargin = false;
                cmMatchHelp.ShowImageMargin = false;
                cmMatchHelp.Show(Cursor.Position);
            }
            catch
            {
            }
        }
      
        private void HelpMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripItem tsmi = sender as ToolStripItem;
            if (tsmi == null) return;
        }
        #endregion

        /// <summary>
        /// Each selected row swaps with its neighbour. A moved row is still selected, so its
        /// current index is used.
        /// </summary>
        private void butUp_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow dr in dgvPar2.SelectedRows)
            {
                // Example: selected row 2 swaps with row 1. On row 0 the target index is -1, which
                // is passed to dm.SwapRows as is.
                dm.SwapRows(dgvPar2, dr.Index, dr.Index - 1);
            }
        }

        private void butDown_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow dr in dgvPar2.SelectedRows)
            {
                // Example: selected row 2 swaps with row 3. On the last row the target is one past
                // the end, passed to dm.SwapRows as is.
                dm.SwapRows(dgvPar2, dr.Index, dr.Index + 1);
            }
        }

        /// <summary>
        /// Toggles between selecting all and none of the chosen list.
        /// </summary>
        private void butSelectPar_Click(object sender, EventArgs e)
        {
            DataGridView dgv;
            if (sender == butSelectPar1)
                dgv = dgvPar1;
            else if (sender == butSelectPar2)
                dgv = dgvPar2;
            else
                return;
            // An empty list has nothing to toggle.
            if (dgv.RowCount == 0)
                return;
            // Example: 5 rows with all 5 selected clears the selection. With 3 selected, all 5
            // become selected.
            if ( dgv.SelectedRows.Count == dgv.RowCount)
                dgv.ClearSelection();
            else
                dgv .SelectAll();
            // Refreshes the counters, which also resets Next on the attribute tab.
            SetCounters();
        }

        /// <summary>
        /// Applies the filters to both attribute lists. Empty attributes are hidden while the empty
        /// filter is off, whatever their type. Otherwise the row follows its entity type's item.
        /// </summary>
        private void SetParemetersVisibility()
        {
            Boolean bIsEmptyHidden = !tsmiChbEmptyParameters.Checked;
            CAttrib cAtt;
            foreach (DataGridView dgv in new DataGridView[] { dgvPar1, dgvPar2 })
            {
                foreach (DataGridViewRow row in dgv.Rows)
                {

                    cAtt = row.Tag as CAttrib;
                    // Rows without a CAttrib keep their visibility.
                    if (cAtt == null) continue;
                    if (bIsEmptyHidden && cAtt.isEmpty)
                        row.Visible = false;
                    else
                        foreach (ToolStripItem tsmi in tsmiShowPar.DropDownItems)
                        {
                            // Separators, untagged items and the empty-parameters item are
                            // skipped, so only entity-type items decide.
                            if (tsmi.Tag == null || !(tsmi is ToolStripMenuItem)) continue;
                            if ((EntType)tsmi.Tag == cAtt.entType)
                            {
                                row.Visible = ((ToolStripMenuItem)tsmi).Checked;
                                break;
                            }
                        }
                }
            }
            SetCounters();
        }
        private int GetVisibledRows(DataGridView dgv)
        {
            int iCounter = 0;
            foreach (DataGridViewRow row in dgv.Rows)
            {
                // Counts by Visible only. Selection plays no part.
                if (row.Visible) iCounter++;
            }
            return iCounter;
        }
        /// <summary>
        /// Hidden count is the total of both lists minus the visible rows in both.
        /// </summary>
        private void SetCounters()
        {
            int count1 = 0; //Viditelne na vyber
            int count2 = 0; //Vybrane
            int count3 = 0; // Skryte
            count1 = GetVisibledRows(dgvPar1);
            count2 = GetVisibledRows(dgvPar2);
            // Example: lists of 10 and 4 rows with 7 and 3 visible give 3 + 1 = 4 hidden.
            count3 = dgvPar1.RowCount - count1 + dgvPar2.RowCount - count2;
            labelCount1.Text = count1.ToString();
            labelCount2.Text = count2.ToString();
            labelCountHidden.Text = count3.ToString();
            // Sets Next directly from the selected count, without calling SetUpFinishButton.
            butNextParameter.Enabled = count2 > 0;

        }
        private void SetCountersBlock()
        {
            int count1 = 0; //Viditelne na vyber
            int count3 = 0; // Skryte
            count1 = GetVisibledRows(dgvBlock);
            count3 = dgvBlock.RowCount - count1 ;
            labelBlockCount1.Text = count1.ToString();
            // The selected count is the number of masks in lbRight, not a row count.
            labelBlockCount2.Text = lbRight.Items.Count.ToString();
            labelBlockCountHidden.Text = count3.ToString();

        }
        private void dgvPar_SelectionChanged(object sender, EventArgs e)
        {
            Boolean isSelected = false;
            if (sender == dgvPar1)
            {
                isSelected = dgvPar1.SelectedRows.Count > 0;
                // Add needs a selection on the left. Remove and the move buttons need one on the
                // right.
                butParAdd.Enabled = isSelected;
            }
            else if (sender == dgvPar2)
            {
                isSelected = dgvPar2.SelectedRows.Count > 0;
                butParRemove.Enabled = isSelected;
                butDown.Enabled = isSelected;
                butUp.Enabled = isSelected;
            }


        }

        private void VisibleRegapp()
        {
            // Hidden unless some structure row has an XData formula. The first one found ends the
            // search.
            fldRegap.Visible = false;
            foreach (DataGridViewRow row in dgvStructure.Rows)
            {
                if (CAttrib.IsXDataFormula(GetFormula(row)))
                {
                    fldRegap.Visible = true;
                    return;
                }
            }

        }
        private void tabsPanel_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Entering the structure tab re-checks the regapp column against the current rows.
            if (tabsPanel.SelectedTab == tabStructure)
                VisibleRegapp();
            // Mono drops and re-adds the grid's new row when dgvFile first gets its handle (the
            // tab's first showing); RowsRemoved then counts a half-built grid, so count again.
            if (tabsPanel.SelectedTab == tabFile)
                SetUpNextFileButton();
        }

        /// <summary>
        /// Moves the selected rows between the two attribute lists. Rows are copied with their
        /// values and Tag, then removed from the source list.
        /// </summary>
        private void butPar_Click(object sender, EventArgs e)
        {
            DataGridView dgv1, dgv2;
            if (sender == butParAdd)
            {
                // Add moves rows left to right and remove moves them right to left. Any other
                // sender does nothing.
                dgv1 = dgvPar1;
                dgv2 = dgvPar2;
            }
            else if (sender == butParRemove)
            {
                dgv1 = dgvPar2;
                dgv2 = dgvPar1;
            }
            else
                return;
            DataGridViewRow rowClone;
            // Works backwards over the selection because rows are removed while looping.
            for (int i = dgv1.SelectedRows.Count - 1; i >= 0; i--)
            {
                DataGridViewRow row = dgv1.SelectedRows[i];
                // Clone copies the row's layout but not its cell values, so the values are copied
                // one by one.
                rowClone = (DataGridViewRow)row.Clone();
                foreach (DataGridViewCell c in row.Cells)
                {
                    rowClone.Cells[c.ColumnIndex].Value = c.Value;
                }
                // The Tag is shared, so the same CAttrib object moves between the lists.
                rowClone.Tag = row.Tag;
                // XData rows never go back to the left list: moving one left only removes it from
                // the right list, and moving one right leaves it in the left list.
                if (dgv1 == dgvPar1 ||  ! CAttrib.IsXDataFormula(GetFormula(rowClone)))
                    dgv2.Rows.Add(rowClone);
                if (dgv1 != dgvPar1 || !CAttrib.IsXDataFormula(GetFormula(row)))
                    dgv1.Rows.Remove(row);
            }

            // Rows left behind, XData rows on an add, are deselected.
            foreach (DataGridViewRow row in dgv1.SelectedRows)
                row.Selected = false;
            // Only a remove re-applies the filters, because rows returning to the left must follow
            // its filter. An add just updates the counters.
            if (sender == butParRemove)
                SetParemetersVisibility();
            else
                SetCounters();

            dgv1.Refresh();
            dgv2.Refresh();
        }
        private void SetBlockVisibility()
        {
            CBlock cBlock;
            foreach (DataGridViewRow row in dgvBlock.Rows)
            {

                // Rows without a CBlock keep their visibility.
                cBlock = row.Tag as CBlock;
                if (cBlock == null) continue;
                foreach (ToolStripItem tsmi in tsmiShowBlock.DropDownItems)
                {
                    if (tsmi.Tag == null || !(tsmi is ToolStripMenuItem)) continue;
                    if ((EntType)tsmi.Tag == cBlock.entType)
                    {
                        // A row follows the check of the item for its entity type. Rows whose type
                        // has no item keep their visibility.
                        row.Visible = ((ToolStripMenuItem)tsmi).Checked;
                        break;
                    }
                }
            }
            // Counters are refreshed after the filters are applied.
            SetCountersBlock();
        }
        private void tsmiShowBlock_Clicked(object sender, EventArgs e)
        {
            SetBlockVisibility();
            // The drop-down is opened again, so several types can be toggled one after another.
            tsmiShowBlock.ShowDropDown();
        }
        private void tsmiShowPar_Clicked(object sender, EventArgs e)
        {
            SetParemetersVisibility();
            // Reopens the attribute filter drop-down for the same reason as for blocks.
            tsmiShowPar.ShowDropDown();
        }

        /// <summary>
        /// Default Varchar length taken from the menu textbox. Anything outside 5 to 250, including
        /// text that is not a number, is reset to 250.
        /// </summary>
        private int DefaultVarcharLength
        {
            get
            {
                // Example: "80" gives 80, while "3" or "300" reset the box to 250.
                int i = su.String2Int(tstbVarcharLength.Text);
                if (i < 5 || i > 250)
                {
                    i = 250;
                    // Writing the box raises its TextChanged, which runs tsmiChbStructure_Click
                    // and sets every Varchar width to 250.
                    tstbVarcharLength.Text = "250";
                }
                return i;
            }
        }

        private string DefaultVarcharLengthStr
        {
            // Text form of the validated length, written into width cells.
            get { return DefaultVarcharLength.ToString(); }
        }
        private void tsmiSourcePar_Clicked(object sender, EventArgs e)
        {
            // Example: unchecking Layout while Model is off turns Model back on.
            if (!tsmiSourceLayout.Checked) tsmiSourceModel.Checked = true;
        }



        #endregion


        #region Menu Structure
        /// <summary>
        /// Handles the structure menu. Changing the default length rewrites all Varchar widths. The
        /// numeric-as-string option switches Integer and Double columns between Varchar and their
        /// numeric type.
        /// </summary>
        private void tsmiChbStructure_Click(object sender, EventArgs e)
        {
            try
            {
                // The formula-column toggle only changes visibility and converts no rows.
                if (sender == tsmiChbShowFldValue)
                {
                    fldValue.Visible = tsmiChbShowFldValue.Checked;
                    return;
                }

                CAttrib.StorageType st;
                foreach (DataGridViewRow row in dgvStructure.Rows)
                {
                    if (row == null || row.IsNewRow) continue;
                    // From the length box, only rows typed Varchar get the new width. Other rows
                    // are untouched.
                    if (sender == tstbVarcharLength)
                    {
                        if (su.Equals("Varchar", row.Cells[fldType.Name].Value as string))
                            row.Cells[fldWidth.Name].Value = DefaultVarcharLengthStr;
                        continue;
                    }
                    // The storage type comes from the formula, whatever type the grid row now
                    // shows.
                    st = CAttrib.Formula2Type(GetFormula(row));
                    // Only columns whose formula is numeric are switched, so a column that really
                    // is text never becomes numeric.
                    if ((st == CAttrib.StorageType.Double || st == CAttrib.StorageType.Integer)
                        && sender == tsmiChbNumericValuesAsString)
                    {
                        // Example: an Integer formula column becomes Varchar with the default
                        // width when checked, and Integer with an empty width when unchecked.
                        if (sender == tsmiChbNumericValuesAsString
                            && tsmiChbNumericValuesAsString.Checked)
                        {
                            row.Cells[fldType.Name].Value = "Varchar";
                            row.Cells[fldWidth.Name].Value = DefaultVarcharLengthStr;
                        }
                        else
                        {
                            row.Cells[fldWidth.Name].Value = "";
                            if (st == CAttrib.StorageType.Double )
                                row.Cells[fldType.Name].Value = "Double";
                            else
                                row.Cells[fldType.Name].Value = "Integer";
                        }
                    }
                }
            }
            catch
            {
            }
        }
        #endregion

        /// <summary>
        /// Selected block names are joined with commas into the mask box, ready for butAdd.
        /// </summary>
        private void dgvBlock_SelectionChanged(object sender, EventArgs e)
        {
            string str = "";
            foreach (DataGridViewRow row in dgvBlock.SelectedRows)
            {
                // Example: selecting blocks A and B puts "A,B" in the mask box.
                if (str.Length > 0) str += ",";
                str += dm.GetCellValue(row, colBlockName.Name);
            }
            tbBlockMask.Text = str;

        }

        private void dgvBlock_DoubleClick(object sender, EventArgs e)
        {
            // Double-click refreshes the mask box from the selection and adds those masks at once.
            dgvBlock_SelectionChanged(sender, e);
            butAdd_Click(null, null);
        }

        /// <summary>
        /// After removing the current file row, the row above it, or the first row, becomes
        /// current.
        /// </summary>
        private void butFileRemove_Click(object sender, EventArgs e)
        {
            // The current row index is taken before the grid is focused and pending edits are
            // ended.
            int i = dm.CurrentRowIndex(dgvFile);
            try
            {
                if (i < 0)
                    return;
                try
                {
                    dgvFile.Focus();
                    dgvFile.EndEdit();
                    dgvFile.EndEdit();
                    dgvFile.EndEdit();
                    // Removing the row raises RowsRemoved, which re-checks the file step.
                    dgvFile.Rows.RemoveAt(i);
                }
                catch (System.Exception e2)
                {
                    gc.DebugError(e2, "butRemove_Click 1 ");
                }
                // Example: removing row 3 makes row 2 current. Removing row 0 keeps index 0.
                i--;
                if( i < 0)
                    i = 0;
                if (i >= 0 && i < dgvFile.RowCount)
                {
                    dgvFile.Rows[i].Selected = true;
                    dgvFile.CurrentCell = dgvFile.Rows[i].Cells[0];
                }
            }
            catch (System.Exception e3)
            {
                gc.DebugError(e3, "butRemove_Click");
            }

        }

        private void tsTbLayerMask_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the layer mask reruns the block scan with that mask.
            if (e.KeyCode == Keys.Return)
            {
                // Enter uz je nastaveny na vybratie zdrojov
                butNextFile_Click(sender, e);
            }
        }


        #region "Odpojeny stlpec regapp"
        /// <summary>
        /// The regapp cell is used only by XData rows. For other rows it is drawn in one colour and
        /// made read-only.
        /// </summary>
        private void dgvStructure_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.ColumnIndex != fldRegap.Index)
                return;
            // Applies only while the regapp column is shown.
            if (!fldRegap.Visible)
                return;
            // XData rows keep their normal look and stay editable.
            if (CAttrib.IsXDataFormula(GetFormula(dgvStructure.Rows[e.RowIndex])))
                return;
            e.CellStyle.BackColor = Color.Lavender;
            // Fore colour equals back colour, so any text in the cell cannot be seen.
            e.CellStyle.ForeColor = e.CellStyle.BackColor;
            dgvStructure.Rows[e.RowIndex].Cells[e.ColumnIndex ].ReadOnly = true;
        }
        #endregion


        private void dgvPar2_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Double-click moves every selected row, not only the one under the mouse.
            butPar_Click(butParRemove, null);
        }

        private void dgvPar1_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Double-click on the left list adds every selected row to the right list.
            butPar_Click(butParAdd, null);

        }


        #region (KONTROLA UDAJOV)




        /// <summary>
        /// With the current drawing as source, the file grid and remove button are hidden, and the
        /// file count becomes 1.
        /// </summary>
        private void tsmiSourceCurrentDwg_Click(object sender, EventArgs e)
        {
            // CheckOnClick has already toggled the item when Click runs, so b reflects the new
            // state. The constructor calls this with nulls to apply the loaded state.
            bool b = !tsmiSourceCurrentDwg.Checked;
            dgvFile.Enabled = b;
            butFileRemove.Enabled = b;
            dgvFile.Visible = b;
            butFileRemove.Visible = b;
            // The file count then comes from the option, as 1, or from the grid.
            SetUpNextFileButton();
        }
        #endregion



        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer's component container, which owns the tooltip.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base Form releases its controls.
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(dmTableGenForm));
            this.splitBlock = new System.Windows.Forms.SplitContainer();
            this.labelBlockCountHidden = new System.Windows.Forms.Label();
            this.dgvBlock = new System.Windows.Forms.DataGridView();
            this.colBlockName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colBlockFrom = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colBlockType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.labelBlockAvailable = new System.Windows.Forms.Label();
            this.labelBlockHidden = new System.Windows.Forms.Label();
            this.menuBlock = new System.Windows.Forms.MenuStrip();
            this.tsmiShowBlock = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsMenuLayer = new System.Windows.Forms.ToolStripMenuItem();
            this.tsTbLayerMask = new System.Windows.Forms.ToolStripTextBox();
            this.labelBlockCount1 = new System.Windows.Forms.Label();
            this.labelBlockCount2 = new System.Windows.Forms.Label();
            this.butRemove = new System.Windows.Forms.Button();
            this.labelBlockSelected = new System.Windows.Forms.Label();
            this.tbBlockMask = new System.Windows.Forms.TextBox();
            this.lbRight = new System.Windows.Forms.ListBox();
            this.butNextBlock = new System.Windows.Forms.Button();
            this.labelBlockMask = new System.Windows.Forms.Label();
            this.butAdd = new System.Windows.Forms.Button();
            this.butMatchHelp = new System.Windows.Forms.Button();
            this.splitParameter = new System.Windows.Forms.SplitContainer();
            this.butSelectPar1 = new System.Windows.Forms.Button();
            this.dgvPar1 = new System.Windows.Forms.DataGridView();
            this.colParName1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colParGroup1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colParType1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.labelCount1 = new System.Windows.Forms.Label();
            this.labelAvailable = new System.Windows.Forms.Label();
            this.butSelectPar2 = new System.Windows.Forms.Button();
            this.butDown = new System.Windows.Forms.Button();
            this.labelCount2 = new System.Windows.Forms.Label();
            this.butUp = new System.Windows.Forms.Button();
            this.dgvPar2 = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.butParAdd = new System.Windows.Forms.Button();
            this.labelSelected = new System.Windows.Forms.Label();
            this.butParRemove = new System.Windows.Forms.Button();
            this.tabsPanel = new System.Windows.Forms.TabControl();
            this.tabTable = new System.Windows.Forms.TabPage();
            this.rtbInfo = new System.Windows.Forms.RichTextBox();
            this.butNextTable = new System.Windows.Forms.Button();
            this.cbTemplateTable = new System.Windows.Forms.ComboBox();
            this.butDB = new System.Windows.Forms.Button();
            this.tbDbName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tbTableName = new System.Windows.Forms.TextBox();
            this.labelTemplate = new System.Windows.Forms.Label();
            this.labelName = new System.Windows.Forms.Label();
            this.tabFile = new System.Windows.Forms.TabPage();
            this.menuSource = new System.Windows.Forms.MenuStrip();
            this.tsmiParSource = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSourceCurrentDwg = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiSourceModel = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSourceLayout = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSourceXref = new System.Windows.Forms.ToolStripMenuItem();
            this.butFileRemove = new System.Windows.Forms.Button();
            this.labelDesignFrom = new System.Windows.Forms.Label();
            this.cbDesignFrom = new System.Windows.Forms.ComboBox();
            this.butNextFile = new System.Windows.Forms.Button();
            this.dgvFile = new lantara.datamngr.MultiEditDataGridView();
            this.colFolder = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colButFolder = new System.Windows.Forms.DataGridViewImageColumn();
            this.colFileName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colButFile = new System.Windows.Forms.DataGridViewImageColumn();
            this.colExtension = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSubFolder = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colCount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tabBlock = new System.Windows.Forms.TabPage();
            this.tabParameter = new System.Windows.Forms.TabPage();
            this.menuPar1 = new System.Windows.Forms.MenuStrip();
            this.tsmiShowPar = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiChbEmptyParameters = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.labelCountHidden = new System.Windows.Forms.Label();
            this.labelHidden = new System.Windows.Forms.Label();
            this.butNextParameter = new System.Windows.Forms.Button();
            this.tabStructure = new System.Windows.Forms.TabPage();
            this.dgvStructure = new lantara.datamngr.MultiEditDataGridView();
            this.fldName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.fldRegap = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.fldValue = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.fldType = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.fldWidth = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.fldReadOnly = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.fldDesc = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.menuPar2 = new System.Windows.Forms.MenuStrip();
            this.tsmiParStruc = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiChbNumericValuesAsString = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiChbShowFldValue = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiDefaultVarcharLength = new System.Windows.Forms.ToolStripMenuItem();
            this.tstbVarcharLength = new System.Windows.Forms.ToolStripTextBox();
            this.butOk = new System.Windows.Forms.Button();
            this.butCancel = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.labelInfo = new System.Windows.Forms.Label();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.splitBlock)).BeginInit();
            this.splitBlock.Panel1.SuspendLayout();
            this.splitBlock.Panel2.SuspendLayout();
            this.splitBlock.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvBlock)).BeginInit();
            this.menuBlock.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitParameter)).BeginInit();
            this.splitParameter.Panel1.SuspendLayout();
            this.splitParameter.Panel2.SuspendLayout();
            this.splitParameter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvPar1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvPar2)).BeginInit();
            this.tabsPanel.SuspendLayout();
            this.tabTable.SuspendLayout();
            this.tabFile.SuspendLayout();
            this.menuSource.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvFile)).BeginInit();
            this.tabBlock.SuspendLayout();
            this.tabParameter.SuspendLayout();
            this.menuPar1.SuspendLayout();
            this.tabStructure.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvStructure)).BeginInit();
            this.menuPar2.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitBlock
            // 
            resources.ApplyResources(this.splitBlock, "splitBlock");
            this.splitBlock.Name = "splitBlock";
            // 
            // splitBlock.Panel1
            // 
            resources.ApplyResources(this.splitBlock.Panel1, "splitBlock.Panel1");
            this.splitBlock.Panel1.Controls.Add(this.labelBlockCountHidden);
            this.splitBlock.Panel1.Controls.Add(this.dgvBlock);
            this.splitBlock.Panel1.Controls.Add(this.labelBlockAvailable);
            this.splitBlock.Panel1.Controls.Add(this.labelBlockHidden);
            this.splitBlock.Panel1.Controls.Add(this.menuBlock);
            this.splitBlock.Panel1.Controls.Add(this.labelBlockCount1);
            this.toolTip.SetToolTip(this.splitBlock.Panel1, resources.GetString("splitBlock.Panel1.ToolTip"));
            // 
            // splitBlock.Panel2
            // 
            resources.ApplyResources(this.splitBlock.Panel2, "splitBlock.Panel2");
            this.splitBlock.Panel2.Controls.Add(this.labelBlockCount2);
            this.splitBlock.Panel2.Controls.Add(this.butRemove);
            this.splitBlock.Panel2.Controls.Add(this.labelBlockSelected);
            this.splitBlock.Panel2.Controls.Add(this.tbBlockMask);
            this.splitBlock.Panel2.Controls.Add(this.lbRight);
            this.splitBlock.Panel2.Controls.Add(this.butNextBlock);
            this.splitBlock.Panel2.Controls.Add(this.labelBlockMask);
            this.splitBlock.Panel2.Controls.Add(this.butAdd);
            this.splitBlock.Panel2.Controls.Add(this.butMatchHelp);
            this.toolTip.SetToolTip(this.splitBlock.Panel2, resources.GetString("splitBlock.Panel2.ToolTip"));
            this.toolTip.SetToolTip(this.splitBlock, resources.GetString("splitBlock.ToolTip"));
            // 
            // labelBlockCountHidden
            // 
            resources.ApplyResources(this.labelBlockCountHidden, "labelBlockCountHidden");
            this.labelBlockCountHidden.Name = "labelBlockCountHidden";
            this.toolTip.SetToolTip(this.labelBlockCountHidden, resources.GetString("labelBlockCountHidden.ToolTip"));
            // 
            // dgvBlock
            // 
            resources.ApplyResources(this.dgvBlock, "dgvBlock");
            this.dgvBlock.AllowUserToAddRows = false;
            this.dgvBlock.AllowUserToDeleteRows = false;
            this.dgvBlock.AllowUserToResizeRows = false;
            this.dgvBlock.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvBlock.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colBlockName,
            this.colBlockFrom,
            this.colBlockType});
            this.dgvBlock.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dgvBlock.Name = "dgvBlock";
            this.dgvBlock.ReadOnly = true;
            this.dgvBlock.RowHeadersVisible = false;
            this.dgvBlock.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvBlock.ShowCellErrors = false;
            this.dgvBlock.ShowCellToolTips = false;
            this.dgvBlock.ShowEditingIcon = false;
            this.dgvBlock.ShowRowErrors = false;
            this.toolTip.SetToolTip(this.dgvBlock, resources.GetString("dgvBlock.ToolTip"));
            this.dgvBlock.SelectionChanged += new System.EventHandler(this.dgvBlock_SelectionChanged);
            this.dgvBlock.DoubleClick += new System.EventHandler(this.dgvBlock_DoubleClick);
            // 
            // colBlockName
            // 
            this.colBlockName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.colBlockName, "colBlockName");
            this.colBlockName.Name = "colBlockName";
            this.colBlockName.ReadOnly = true;
            // 
            // colBlockFrom
            // 
            this.colBlockFrom.FillWeight = 50F;
            resources.ApplyResources(this.colBlockFrom, "colBlockFrom");
            this.colBlockFrom.Name = "colBlockFrom";
            this.colBlockFrom.ReadOnly = true;
            // 
            // colBlockType
            // 
            this.colBlockType.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colBlockType.FillWeight = 80F;
            resources.ApplyResources(this.colBlockType, "colBlockType");
            this.colBlockType.Name = "colBlockType";
            this.colBlockType.ReadOnly = true;
            // 
            // labelBlockAvailable
            // 
            resources.ApplyResources(this.labelBlockAvailable, "labelBlockAvailable");
            this.labelBlockAvailable.Name = "labelBlockAvailable";
            this.toolTip.SetToolTip(this.labelBlockAvailable, resources.GetString("labelBlockAvailable.ToolTip"));
            // 
            // labelBlockHidden
            // 
            resources.ApplyResources(this.labelBlockHidden, "labelBlockHidden");
            this.labelBlockHidden.Name = "labelBlockHidden";
            this.toolTip.SetToolTip(this.labelBlockHidden, resources.GetString("labelBlockHidden.ToolTip"));
            // 
            // menuBlock
            // 
            resources.ApplyResources(this.menuBlock, "menuBlock");
            this.menuBlock.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiShowBlock});
            this.menuBlock.Name = "menuBlock";
            this.toolTip.SetToolTip(this.menuBlock, resources.GetString("menuBlock.ToolTip"));
            // 
            // tsmiShowBlock
            // 
            resources.ApplyResources(this.tsmiShowBlock, "tsmiShowBlock");
            this.tsmiShowBlock.Checked = true;
            this.tsmiShowBlock.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tsmiShowBlock.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsmiShowBlock.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator1,
            this.tsMenuLayer});
            this.tsmiShowBlock.Name = "tsmiShowBlock";
            // 
            // toolStripSeparator1
            // 
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // tsMenuLayer
            // 
            resources.ApplyResources(this.tsMenuLayer, "tsMenuLayer");
            this.tsMenuLayer.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsTbLayerMask});
            this.tsMenuLayer.Name = "tsMenuLayer";
            // 
            // tsTbLayerMask
            // 
            resources.ApplyResources(this.tsTbLayerMask, "tsTbLayerMask");
            this.tsTbLayerMask.Name = "tsTbLayerMask";
            this.tsTbLayerMask.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tsTbLayerMask_KeyDown);
            // 
            // labelBlockCount1
            // 
            resources.ApplyResources(this.labelBlockCount1, "labelBlockCount1");
            this.labelBlockCount1.Name = "labelBlockCount1";
            this.toolTip.SetToolTip(this.labelBlockCount1, resources.GetString("labelBlockCount1.ToolTip"));
            // 
            // labelBlockCount2
            // 
            resources.ApplyResources(this.labelBlockCount2, "labelBlockCount2");
            this.labelBlockCount2.Name = "labelBlockCount2";
            this.toolTip.SetToolTip(this.labelBlockCount2, resources.GetString("labelBlockCount2.ToolTip"));
            // 
            // butRemove
            // 
            resources.ApplyResources(this.butRemove, "butRemove");
            this.butRemove.Image = global::lantara.datamngr.Properties.Resources.imageArrowLeft;
            this.butRemove.Name = "butRemove";
            this.toolTip.SetToolTip(this.butRemove, resources.GetString("butRemove.ToolTip"));
            this.butRemove.UseVisualStyleBackColor = true;
            this.butRemove.Click += new System.EventHandler(this.butRemove_Click);
            // 
            // labelBlockSelected
            // 
            resources.ApplyResources(this.labelBlockSelected, "labelBlockSelected");
            this.labelBlockSelected.Name = "labelBlockSelected";
            this.toolTip.SetToolTip(this.labelBlockSelected, resources.GetString("labelBlockSelected.ToolTip"));
            // 
            // tbBlockMask
            // 
            resources.ApplyResources(this.tbBlockMask, "tbBlockMask");
            this.tbBlockMask.Name = "tbBlockMask";
            this.toolTip.SetToolTip(this.tbBlockMask, resources.GetString("tbBlockMask.ToolTip"));
            // 
            // lbRight
            // 
            resources.ApplyResources(this.lbRight, "lbRight");
            this.lbRight.FormattingEnabled = true;
            this.lbRight.Name = "lbRight";
            this.lbRight.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.toolTip.SetToolTip(this.lbRight, resources.GetString("lbRight.ToolTip"));
            this.lbRight.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lbRight_MouseDoubleClick);
            // 
            // butNextBlock
            // 
            resources.ApplyResources(this.butNextBlock, "butNextBlock");
            this.butNextBlock.Image = global::lantara.datamngr.Properties.Resources.imageNext;
            this.butNextBlock.Name = "butNextBlock";
            this.toolTip.SetToolTip(this.butNextBlock, resources.GetString("butNextBlock.ToolTip"));
            this.butNextBlock.UseVisualStyleBackColor = true;
            this.butNextBlock.Click += new System.EventHandler(this.butNextBlock_Click);
            // 
            // labelBlockMask
            // 
            resources.ApplyResources(this.labelBlockMask, "labelBlockMask");
            this.labelBlockMask.Name = "labelBlockMask";
            this.toolTip.SetToolTip(this.labelBlockMask, resources.GetString("labelBlockMask.ToolTip"));
            // 
            // butAdd
            // 
            resources.ApplyResources(this.butAdd, "butAdd");
            this.butAdd.Image = global::lantara.datamngr.Properties.Resources.imageArrowRight;
            this.butAdd.Name = "butAdd";
            this.toolTip.SetToolTip(this.butAdd, resources.GetString("butAdd.ToolTip"));
            this.butAdd.UseVisualStyleBackColor = true;
            this.butAdd.Click += new System.EventHandler(this.butAdd_Click);
            // 
            // butMatchHelp
            // 
            resources.ApplyResources(this.butMatchHelp, "butMatchHelp");
            this.butMatchHelp.Cursor = System.Windows.Forms.Cursors.Hand;
            this.butMatchHelp.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            this.butMatchHelp.FlatAppearance.BorderSize = 0;
            this.butMatchHelp.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.butMatchHelp.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.butMatchHelp.Image = global::lantara.datamngr.Properties.Resources.imageHelp;
            this.butMatchHelp.Name = "butMatchHelp";
            this.toolTip.SetToolTip(this.butMatchHelp, resources.GetString("butMatchHelp.ToolTip"));
            this.butMatchHelp.UseVisualStyleBackColor = true;
            this.butMatchHelp.Click += new System.EventHandler(this.butMatchHelp_Click);
            // 
            // splitParameter
            // 
            resources.ApplyResources(this.splitParameter, "splitParameter");
            this.splitParameter.Name = "splitParameter";
            // 
            // splitParameter.Panel1
            // 
            resources.ApplyResources(this.splitParameter.Panel1, "splitParameter.Panel1");
            this.splitParameter.Panel1.Controls.Add(this.butSelectPar1);
            this.splitParameter.Panel1.Controls.Add(this.dgvPar1);
            this.splitParameter.Panel1.Controls.Add(this.labelCount1);
            this.splitParameter.Panel1.Controls.Add(this.labelAvailable);
            this.toolTip.SetToolTip(this.splitParameter.Panel1, resources.GetString("splitParameter.Panel1.ToolTip"));
            // 
            // splitParameter.Panel2
            // 
            resources.ApplyResources(this.splitParameter.Panel2, "splitParameter.Panel2");
            this.splitParameter.Panel2.Controls.Add(this.butSelectPar2);
            this.splitParameter.Panel2.Controls.Add(this.butDown);
            this.splitParameter.Panel2.Controls.Add(this.labelCount2);
            this.splitParameter.Panel2.Controls.Add(this.butUp);
            this.splitParameter.Panel2.Controls.Add(this.dgvPar2);
            this.splitParameter.Panel2.Controls.Add(this.butParAdd);
            this.splitParameter.Panel2.Controls.Add(this.labelSelected);
            this.splitParameter.Panel2.Controls.Add(this.butParRemove);
            this.toolTip.SetToolTip(this.splitParameter.Panel2, resources.GetString("splitParameter.Panel2.ToolTip"));
            this.toolTip.SetToolTip(this.splitParameter, resources.GetString("splitParameter.ToolTip"));
            // 
            // butSelectPar1
            // 
            resources.ApplyResources(this.butSelectPar1, "butSelectPar1");
            this.butSelectPar1.Image = global::lantara.datamngr.Properties.Resources.imageSelectAll;
            this.butSelectPar1.Name = "butSelectPar1";
            this.toolTip.SetToolTip(this.butSelectPar1, resources.GetString("butSelectPar1.ToolTip"));
            this.butSelectPar1.UseVisualStyleBackColor = true;
            this.butSelectPar1.Click += new System.EventHandler(this.butSelectPar_Click);
            // 
            // dgvPar1
            // 
            resources.ApplyResources(this.dgvPar1, "dgvPar1");
            this.dgvPar1.AllowUserToAddRows = false;
            this.dgvPar1.AllowUserToDeleteRows = false;
            this.dgvPar1.AllowUserToResizeRows = false;
            this.dgvPar1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvPar1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colParName1,
            this.colParGroup1,
            this.colParType1});
            this.dgvPar1.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dgvPar1.Name = "dgvPar1";
            this.dgvPar1.ReadOnly = true;
            this.dgvPar1.RowHeadersVisible = false;
            this.dgvPar1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvPar1.ShowCellErrors = false;
            this.dgvPar1.ShowCellToolTips = false;
            this.dgvPar1.ShowEditingIcon = false;
            this.dgvPar1.ShowRowErrors = false;
            this.toolTip.SetToolTip(this.dgvPar1, resources.GetString("dgvPar1.ToolTip"));
            this.dgvPar1.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvPar1_CellMouseDoubleClick);
            // 
            // colParName1
            // 
            this.colParName1.FillWeight = 140F;
            resources.ApplyResources(this.colParName1, "colParName1");
            this.colParName1.Name = "colParName1";
            this.colParName1.ReadOnly = true;
            // 
            // colParGroup1
            // 
            this.colParGroup1.FillWeight = 80F;
            resources.ApplyResources(this.colParGroup1, "colParGroup1");
            this.colParGroup1.Name = "colParGroup1";
            this.colParGroup1.ReadOnly = true;
            // 
            // colParType1
            // 
            this.colParType1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colParType1.FillWeight = 50F;
            resources.ApplyResources(this.colParType1, "colParType1");
            this.colParType1.Name = "colParType1";
            this.colParType1.ReadOnly = true;
            // 
            // labelCount1
            // 
            resources.ApplyResources(this.labelCount1, "labelCount1");
            this.labelCount1.Name = "labelCount1";
            this.toolTip.SetToolTip(this.labelCount1, resources.GetString("labelCount1.ToolTip"));
            // 
            // labelAvailable
            // 
            resources.ApplyResources(this.labelAvailable, "labelAvailable");
            this.labelAvailable.Name = "labelAvailable";
            this.toolTip.SetToolTip(this.labelAvailable, resources.GetString("labelAvailable.ToolTip"));
            // 
            // butSelectPar2
            // 
            resources.ApplyResources(this.butSelectPar2, "butSelectPar2");
            this.butSelectPar2.Image = global::lantara.datamngr.Properties.Resources.imageSelectAll;
            this.butSelectPar2.Name = "butSelectPar2";
            this.toolTip.SetToolTip(this.butSelectPar2, resources.GetString("butSelectPar2.ToolTip"));
            this.butSelectPar2.UseVisualStyleBackColor = true;
            this.butSelectPar2.Click += new System.EventHandler(this.butSelectPar_Click);
            // 
            // butDown
            // 
            resources.ApplyResources(this.butDown, "butDown");
            this.butDown.Image = global::lantara.datamngr.Properties.Resources.imageArrowDown;
            this.butDown.Name = "butDown";
            this.toolTip.SetToolTip(this.butDown, resources.GetString("butDown.ToolTip"));
            this.butDown.UseVisualStyleBackColor = true;
            this.butDown.Click += new System.EventHandler(this.butDown_Click);
            // 
            // labelCount2
            // 
            resources.ApplyResources(this.labelCount2, "labelCount2");
            this.labelCount2.Name = "labelCount2";
            this.toolTip.SetToolTip(this.labelCount2, resources.GetString("labelCount2.ToolTip"));
            // 
            // butUp
            // 
            resources.ApplyResources(this.butUp, "butUp");
            this.butUp.Image = global::lantara.datamngr.Properties.Resources.imageArrowUp;
            this.butUp.Name = "butUp";
            this.toolTip.SetToolTip(this.butUp, resources.GetString("butUp.ToolTip"));
            this.butUp.UseVisualStyleBackColor = true;
            this.butUp.Click += new System.EventHandler(this.butUp_Click);
            // 
            // dgvPar2
            // 
            resources.ApplyResources(this.dgvPar2, "dgvPar2");
            this.dgvPar2.AllowDrop = true;
            this.dgvPar2.AllowUserToAddRows = false;
            this.dgvPar2.AllowUserToDeleteRows = false;
            this.dgvPar2.AllowUserToResizeRows = false;
            this.dgvPar2.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvPar2.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.dataGridViewTextBoxColumn2,
            this.dataGridViewTextBoxColumn3});
            this.dgvPar2.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dgvPar2.Name = "dgvPar2";
            this.dgvPar2.ReadOnly = true;
            this.dgvPar2.RowHeadersVisible = false;
            this.dgvPar2.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvPar2.ShowCellErrors = false;
            this.dgvPar2.ShowCellToolTips = false;
            this.dgvPar2.ShowEditingIcon = false;
            this.dgvPar2.ShowRowErrors = false;
            this.toolTip.SetToolTip(this.dgvPar2, resources.GetString("dgvPar2.ToolTip"));
            this.dgvPar2.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvPar2_CellMouseDoubleClick);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.FillWeight = 140F;
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.FillWeight = 80F;
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn3.FillWeight = 50F;
            resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            // 
            // butParAdd
            // 
            resources.ApplyResources(this.butParAdd, "butParAdd");
            this.butParAdd.Image = global::lantara.datamngr.Properties.Resources.imageArrowRight;
            this.butParAdd.Name = "butParAdd";
            this.toolTip.SetToolTip(this.butParAdd, resources.GetString("butParAdd.ToolTip"));
            this.butParAdd.UseVisualStyleBackColor = true;
            this.butParAdd.Click += new System.EventHandler(this.butPar_Click);
            // 
            // labelSelected
            // 
            resources.ApplyResources(this.labelSelected, "labelSelected");
            this.labelSelected.Name = "labelSelected";
            this.toolTip.SetToolTip(this.labelSelected, resources.GetString("labelSelected.ToolTip"));
            // 
            // butParRemove
            // 
            resources.ApplyResources(this.butParRemove, "butParRemove");
            this.butParRemove.Image = global::lantara.datamngr.Properties.Resources.imageArrowLeft;
            this.butParRemove.Name = "butParRemove";
            this.toolTip.SetToolTip(this.butParRemove, resources.GetString("butParRemove.ToolTip"));
            this.butParRemove.UseVisualStyleBackColor = true;
            this.butParRemove.Click += new System.EventHandler(this.butPar_Click);
            // 
            // tabsPanel
            // 
            resources.ApplyResources(this.tabsPanel, "tabsPanel");
            this.tabsPanel.Controls.Add(this.tabTable);
            this.tabsPanel.Controls.Add(this.tabFile);
            this.tabsPanel.Controls.Add(this.tabBlock);
            this.tabsPanel.Controls.Add(this.tabParameter);
            this.tabsPanel.Controls.Add(this.tabStructure);
            this.tabsPanel.Name = "tabsPanel";
            this.tabsPanel.SelectedIndex = 0;
            this.toolTip.SetToolTip(this.tabsPanel, resources.GetString("tabsPanel.ToolTip"));
            this.tabsPanel.SelectedIndexChanged += new System.EventHandler(this.tabsPanel_SelectedIndexChanged);
            this.tabsPanel.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabsPanel_Selected);
            // 
            // tabTable
            // 
            resources.ApplyResources(this.tabTable, "tabTable");
            this.tabTable.Controls.Add(this.rtbInfo);
            this.tabTable.Controls.Add(this.butNextTable);
            this.tabTable.Controls.Add(this.cbTemplateTable);
            this.tabTable.Controls.Add(this.butDB);
            this.tabTable.Controls.Add(this.tbDbName);
            this.tabTable.Controls.Add(this.label1);
            this.tabTable.Controls.Add(this.tbTableName);
            this.tabTable.Controls.Add(this.labelTemplate);
            this.tabTable.Controls.Add(this.labelName);
            this.tabTable.Name = "tabTable";
            this.toolTip.SetToolTip(this.tabTable, resources.GetString("tabTable.ToolTip"));
            this.tabTable.UseVisualStyleBackColor = true;
            // 
            // rtbInfo
            // 
            resources.ApplyResources(this.rtbInfo, "rtbInfo");
            this.rtbInfo.Name = "rtbInfo";
            this.rtbInfo.ReadOnly = true;
            this.toolTip.SetToolTip(this.rtbInfo, resources.GetString("rtbInfo.ToolTip"));
            // 
            // butNextTable
            // 
            resources.ApplyResources(this.butNextTable, "butNextTable");
            this.butNextTable.Image = global::lantara.datamngr.Properties.Resources.imageNext;
            this.butNextTable.Name = "butNextTable";
            this.toolTip.SetToolTip(this.butNextTable, resources.GetString("butNextTable.ToolTip"));
            this.butNextTable.UseVisualStyleBackColor = true;
            this.butNextTable.Click += new System.EventHandler(this.butNextTable_Click);
            // 
            // cbTemplateTable
            // 
            resources.ApplyResources(this.cbTemplateTable, "cbTemplateTable");
            this.cbTemplateTable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTemplateTable.FormattingEnabled = true;
            this.cbTemplateTable.Name = "cbTemplateTable";
            this.toolTip.SetToolTip(this.cbTemplateTable, resources.GetString("cbTemplateTable.ToolTip"));
            this.cbTemplateTable.SelectedIndexChanged += new System.EventHandler(this.cbTemplateTable_SelectedIndexChanged);
            // 
            // butDB
            // 
            resources.ApplyResources(this.butDB, "butDB");
            this.butDB.Name = "butDB";
            this.toolTip.SetToolTip(this.butDB, resources.GetString("butDB.ToolTip"));
            this.butDB.UseVisualStyleBackColor = true;
            this.butDB.Click += new System.EventHandler(this.butDB_Click);
            // 
            // tbDbName
            // 
            resources.ApplyResources(this.tbDbName, "tbDbName");
            this.tbDbName.Name = "tbDbName";
            this.tbDbName.ReadOnly = true;
            this.toolTip.SetToolTip(this.tbDbName, resources.GetString("tbDbName.ToolTip"));
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.toolTip.SetToolTip(this.label1, resources.GetString("label1.ToolTip"));
            // 
            // tbTableName
            // 
            resources.ApplyResources(this.tbTableName, "tbTableName");
            this.tbTableName.Name = "tbTableName";
            this.toolTip.SetToolTip(this.tbTableName, resources.GetString("tbTableName.ToolTip"));
            this.tbTableName.TextChanged += new System.EventHandler(this.tbTableName_TextChanged);
            // 
            // labelTemplate
            // 
            resources.ApplyResources(this.labelTemplate, "labelTemplate");
            this.labelTemplate.Name = "labelTemplate";
            this.toolTip.SetToolTip(this.labelTemplate, resources.GetString("labelTemplate.ToolTip"));
            // 
            // labelName
            // 
            resources.ApplyResources(this.labelName, "labelName");
            this.labelName.Name = "labelName";
            this.toolTip.SetToolTip(this.labelName, resources.GetString("labelName.ToolTip"));
            // 
            // tabFile
            // 
            resources.ApplyResources(this.tabFile, "tabFile");
            this.tabFile.Controls.Add(this.menuSource);
            this.tabFile.Controls.Add(this.butFileRemove);
            this.tabFile.Controls.Add(this.labelDesignFrom);
            this.tabFile.Controls.Add(this.cbDesignFrom);
            this.tabFile.Controls.Add(this.butNextFile);
            this.tabFile.Controls.Add(this.dgvFile);
            this.tabFile.Name = "tabFile";
            this.toolTip.SetToolTip(this.tabFile, resources.GetString("tabFile.ToolTip"));
            this.tabFile.UseVisualStyleBackColor = true;
            // 
            // menuSource
            // 
            resources.ApplyResources(this.menuSource, "menuSource");
            this.menuSource.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiParSource});
            this.menuSource.Name = "menuSource";
            this.toolTip.SetToolTip(this.menuSource, resources.GetString("menuSource.ToolTip"));
            // 
            // tsmiParSource
            // 
            resources.ApplyResources(this.tsmiParSource, "tsmiParSource");
            this.tsmiParSource.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsmiParSource.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiSourceCurrentDwg,
            this.toolStripSeparator5,
            this.tsmiSourceModel,
            this.tsmiSourceLayout,
            this.tsmiSourceXref});
            this.tsmiParSource.Name = "tsmiParSource";
            // 
            // tsmiSourceCurrentDwg
            // 
            resources.ApplyResources(this.tsmiSourceCurrentDwg, "tsmiSourceCurrentDwg");
            this.tsmiSourceCurrentDwg.CheckOnClick = true;
            this.tsmiSourceCurrentDwg.Name = "tsmiSourceCurrentDwg";
            this.tsmiSourceCurrentDwg.Click += new System.EventHandler(this.tsmiSourceCurrentDwg_Click);
            // 
            // toolStripSeparator5
            // 
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            // 
            // tsmiSourceModel
            // 
            resources.ApplyResources(this.tsmiSourceModel, "tsmiSourceModel");
            this.tsmiSourceModel.CheckOnClick = true;
            this.tsmiSourceModel.Name = "tsmiSourceModel";
            this.tsmiSourceModel.Click += new System.EventHandler(this.tsmiSourcePar_Clicked);
            // 
            // tsmiSourceLayout
            // 
            resources.ApplyResources(this.tsmiSourceLayout, "tsmiSourceLayout");
            this.tsmiSourceLayout.CheckOnClick = true;
            this.tsmiSourceLayout.Name = "tsmiSourceLayout";
            this.tsmiSourceLayout.Click += new System.EventHandler(this.tsmiSourcePar_Clicked);
            // 
            // tsmiSourceXref
            // 
            resources.ApplyResources(this.tsmiSourceXref, "tsmiSourceXref");
            this.tsmiSourceXref.CheckOnClick = true;
            this.tsmiSourceXref.Name = "tsmiSourceXref";
            this.tsmiSourceXref.DisplayStyleChanged += new System.EventHandler(this.tsmiSourcePar_Clicked);
            // 
            // butFileRemove
            // 
            resources.ApplyResources(this.butFileRemove, "butFileRemove");
            this.butFileRemove.Image = global::lantara.datamngr.Properties.Resources.imageDelete;
            this.butFileRemove.Name = "butFileRemove";
            this.toolTip.SetToolTip(this.butFileRemove, resources.GetString("butFileRemove.ToolTip"));
            this.butFileRemove.UseVisualStyleBackColor = true;
            this.butFileRemove.Click += new System.EventHandler(this.butFileRemove_Click);
            // 
            // labelDesignFrom
            // 
            resources.ApplyResources(this.labelDesignFrom, "labelDesignFrom");
            this.labelDesignFrom.Name = "labelDesignFrom";
            this.toolTip.SetToolTip(this.labelDesignFrom, resources.GetString("labelDesignFrom.ToolTip"));
            // 
            // cbDesignFrom
            // 
            resources.ApplyResources(this.cbDesignFrom, "cbDesignFrom");
            this.cbDesignFrom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDesignFrom.FormattingEnabled = true;
            this.cbDesignFrom.Name = "cbDesignFrom";
            this.toolTip.SetToolTip(this.cbDesignFrom, resources.GetString("cbDesignFrom.ToolTip"));
            // 
            // butNextFile
            // 
            resources.ApplyResources(this.butNextFile, "butNextFile");
            this.butNextFile.Image = global::lantara.datamngr.Properties.Resources.imageNext;
            this.butNextFile.Name = "butNextFile";
            this.toolTip.SetToolTip(this.butNextFile, resources.GetString("butNextFile.ToolTip"));
            this.butNextFile.UseVisualStyleBackColor = true;
            this.butNextFile.Click += new System.EventHandler(this.butNextFile_Click);
            // 
            // dgvFile
            // 
            resources.ApplyResources(this.dgvFile, "dgvFile");
            this.dgvFile.AllowDrop = true;
            this.dgvFile.AllowUserToOrderColumns = true;
            this.dgvFile.AllowUserToResizeRows = false;
            this.dgvFile.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvFile.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colFolder,
            this.colButFolder,
            this.colFileName,
            this.colButFile,
            this.colExtension,
            this.colSubFolder,
            this.colCount});
            this.dgvFile.Name = "dgvFile";
            this.dgvFile.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dgvFile.ShowCellErrors = false;
            this.dgvFile.ShowRowErrors = false;
            this.toolTip.SetToolTip(this.dgvFile, resources.GetString("dgvFile.ToolTip"));
            this.dgvFile.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvFile_CellClick);
            this.dgvFile.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvFile_CellEndEdit);
            this.dgvFile.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvFile_CellEnter);
            this.dgvFile.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgvFile_CellFormatting);
            this.dgvFile.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dgvFile_CellPainting);
            this.dgvFile.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvFile_CellValueChanged);
            this.dgvFile.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvFile_DataError);
            this.dgvFile.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.dgvFile_RowsAdded);
            this.dgvFile.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.dgvFile_RowsRemoved);
            this.dgvFile.UserAddedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.dgvFile_UserAddedRow);
            this.dgvFile.UserDeletedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.dgvFile_UserDeletedRow);
            // 
            // colFolder
            // 
            this.colFolder.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.colFolder, "colFolder");
            this.colFolder.Name = "colFolder";
            // 
            // colButFolder
            // 
            resources.ApplyResources(this.colButFolder, "colButFolder");
            this.colButFolder.Image = global::lantara.datamngr.Properties.Resources.imageFolder;
            this.colButFolder.Name = "colButFolder";
            this.colButFolder.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // colFileName
            // 
            resources.ApplyResources(this.colFileName, "colFileName");
            this.colFileName.Name = "colFileName";
            // 
            // colButFile
            // 
            resources.ApplyResources(this.colButFile, "colButFile");
            this.colButFile.Image = global::lantara.datamngr.Properties.Resources.imageDWG;
            this.colButFile.Name = "colButFile";
            this.colButFile.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // colExtension
            // 
            resources.ApplyResources(this.colExtension, "colExtension");
            this.colExtension.Name = "colExtension";
            this.colExtension.ReadOnly = true;
            // 
            // colSubFolder
            // 
            resources.ApplyResources(this.colSubFolder, "colSubFolder");
            this.colSubFolder.Name = "colSubFolder";
            // 
            // colCount
            // 
            resources.ApplyResources(this.colCount, "colCount");
            this.colCount.Name = "colCount";
            this.colCount.ReadOnly = true;
            // 
            // tabBlock
            // 
            resources.ApplyResources(this.tabBlock, "tabBlock");
            this.tabBlock.Controls.Add(this.splitBlock);
            this.tabBlock.Cursor = System.Windows.Forms.Cursors.Default;
            this.tabBlock.Name = "tabBlock";
            this.toolTip.SetToolTip(this.tabBlock, resources.GetString("tabBlock.ToolTip"));
            this.tabBlock.UseVisualStyleBackColor = true;
            // 
            // tabParameter
            // 
            resources.ApplyResources(this.tabParameter, "tabParameter");
            this.tabParameter.Controls.Add(this.splitParameter);
            this.tabParameter.Controls.Add(this.menuPar1);
            this.tabParameter.Controls.Add(this.labelCountHidden);
            this.tabParameter.Controls.Add(this.labelHidden);
            this.tabParameter.Controls.Add(this.butNextParameter);
            this.tabParameter.Name = "tabParameter";
            this.toolTip.SetToolTip(this.tabParameter, resources.GetString("tabParameter.ToolTip"));
            this.tabParameter.UseVisualStyleBackColor = true;
            // 
            // menuPar1
            // 
            resources.ApplyResources(this.menuPar1, "menuPar1");
            this.menuPar1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiShowPar});
            this.menuPar1.Name = "menuPar1";
            this.toolTip.SetToolTip(this.menuPar1, resources.GetString("menuPar1.ToolTip"));
            // 
            // tsmiShowPar
            // 
            resources.ApplyResources(this.tsmiShowPar, "tsmiShowPar");
            this.tsmiShowPar.Checked = true;
            this.tsmiShowPar.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tsmiShowPar.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsmiShowPar.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator3,
            this.tsmiChbEmptyParameters,
            this.toolStripSeparator2});
            this.tsmiShowPar.Name = "tsmiShowPar";
            // 
            // toolStripSeparator3
            // 
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            // 
            // tsmiChbEmptyParameters
            // 
            resources.ApplyResources(this.tsmiChbEmptyParameters, "tsmiChbEmptyParameters");
            this.tsmiChbEmptyParameters.CheckOnClick = true;
            this.tsmiChbEmptyParameters.Name = "tsmiChbEmptyParameters";
            this.tsmiChbEmptyParameters.Click += new System.EventHandler(this.tsmiShowPar_Clicked);
            // 
            // toolStripSeparator2
            // 
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            // 
            // labelCountHidden
            // 
            resources.ApplyResources(this.labelCountHidden, "labelCountHidden");
            this.labelCountHidden.Name = "labelCountHidden";
            this.toolTip.SetToolTip(this.labelCountHidden, resources.GetString("labelCountHidden.ToolTip"));
            // 
            // labelHidden
            // 
            resources.ApplyResources(this.labelHidden, "labelHidden");
            this.labelHidden.Name = "labelHidden";
            this.toolTip.SetToolTip(this.labelHidden, resources.GetString("labelHidden.ToolTip"));
            // 
            // butNextParameter
            // 
            resources.ApplyResources(this.butNextParameter, "butNextParameter");
            this.butNextParameter.Image = global::lantara.datamngr.Properties.Resources.imageNext;
            this.butNextParameter.Name = "butNextParameter";
            this.toolTip.SetToolTip(this.butNextParameter, resources.GetString("butNextParameter.ToolTip"));
            this.butNextParameter.UseVisualStyleBackColor = true;
            this.butNextParameter.Click += new System.EventHandler(this.butNextParameter_Click);
            // 
            // tabStructure
            // 
            resources.ApplyResources(this.tabStructure, "tabStructure");
            this.tabStructure.Controls.Add(this.dgvStructure);
            this.tabStructure.Controls.Add(this.menuPar2);
            this.tabStructure.Name = "tabStructure";
            this.toolTip.SetToolTip(this.tabStructure, resources.GetString("tabStructure.ToolTip"));
            this.tabStructure.UseVisualStyleBackColor = true;
            // 
            // dgvStructure
            // 
            resources.ApplyResources(this.dgvStructure, "dgvStructure");
            this.dgvStructure.AllowDrop = true;
            this.dgvStructure.AllowUserToOrderColumns = true;
            this.dgvStructure.AllowUserToResizeRows = false;
            this.dgvStructure.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvStructure.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.fldName,
            this.fldRegap,
            this.fldValue,
            this.fldType,
            this.fldWidth,
            this.fldReadOnly,
            this.fldDesc});
            this.dgvStructure.Name = "dgvStructure";
            this.dgvStructure.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dgvStructure.ShowCellErrors = false;
            this.dgvStructure.ShowRowErrors = false;
            this.toolTip.SetToolTip(this.dgvStructure, resources.GetString("dgvStructure.ToolTip"));
            this.dgvStructure.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgvStructure_CellFormatting);
            this.dgvStructure.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvStructure_CellValueChanged);
            this.dgvStructure.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvStructure_DataError);
            this.dgvStructure.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.dgvStructure_RowsAdded);
            // 
            // fldName
            // 
            this.fldName.FillWeight = 200F;
            resources.ApplyResources(this.fldName, "fldName");
            this.fldName.Name = "fldName";
            // 
            // fldRegap
            // 
            this.fldRegap.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.ComboBox;
            this.fldRegap.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            resources.ApplyResources(this.fldRegap, "fldRegap");
            this.fldRegap.Name = "fldRegap";
            this.fldRegap.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.fldRegap.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // fldValue
            // 
            this.fldValue.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.ComboBox;
            this.fldValue.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            resources.ApplyResources(this.fldValue, "fldValue");
            this.fldValue.MaxDropDownItems = 12;
            this.fldValue.Name = "fldValue";
            // 
            // fldType
            // 
            this.fldType.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            resources.ApplyResources(this.fldType, "fldType");
            this.fldType.Items.AddRange(new object[] {
            "Varchar",
            "Char",
            "Text",
            "Integer",
            "Double",
            "Real",
            "Float",
            "Numeric",
            "Date",
            "DateTime",
            "Boolean"});
            this.fldType.MaxDropDownItems = 10;
            this.fldType.Name = "fldType";
            // 
            // fldWidth
            // 
            resources.ApplyResources(this.fldWidth, "fldWidth");
            this.fldWidth.Name = "fldWidth";
            // 
            // fldReadOnly
            // 
            resources.ApplyResources(this.fldReadOnly, "fldReadOnly");
            this.fldReadOnly.Name = "fldReadOnly";
            // 
            // fldDesc
            // 
            this.fldDesc.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.fldDesc.FillWeight = 150F;
            resources.ApplyResources(this.fldDesc, "fldDesc");
            this.fldDesc.Name = "fldDesc";
            // 
            // menuPar2
            // 
            resources.ApplyResources(this.menuPar2, "menuPar2");
            this.menuPar2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiParStruc});
            this.menuPar2.Name = "menuPar2";
            this.toolTip.SetToolTip(this.menuPar2, resources.GetString("menuPar2.ToolTip"));
            // 
            // tsmiParStruc
            // 
            resources.ApplyResources(this.tsmiParStruc, "tsmiParStruc");
            this.tsmiParStruc.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsmiParStruc.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiChbNumericValuesAsString,
            this.tsmiChbShowFldValue,
            this.toolStripMenuItem1,
            this.tsmiDefaultVarcharLength});
            this.tsmiParStruc.Name = "tsmiParStruc";
            // 
            // tsmiChbNumericValuesAsString
            // 
            resources.ApplyResources(this.tsmiChbNumericValuesAsString, "tsmiChbNumericValuesAsString");
            this.tsmiChbNumericValuesAsString.CheckOnClick = true;
            this.tsmiChbNumericValuesAsString.Name = "tsmiChbNumericValuesAsString";
            this.tsmiChbNumericValuesAsString.Click += new System.EventHandler(this.tsmiChbStructure_Click);
            // 
            // tsmiChbShowFldValue
            // 
            resources.ApplyResources(this.tsmiChbShowFldValue, "tsmiChbShowFldValue");
            this.tsmiChbShowFldValue.CheckOnClick = true;
            this.tsmiChbShowFldValue.Name = "tsmiChbShowFldValue";
            this.tsmiChbShowFldValue.Click += new System.EventHandler(this.tsmiChbStructure_Click);
            // 
            // toolStripMenuItem1
            // 
            resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            // 
            // tsmiDefaultVarcharLength
            // 
            resources.ApplyResources(this.tsmiDefaultVarcharLength, "tsmiDefaultVarcharLength");
            this.tsmiDefaultVarcharLength.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tstbVarcharLength});
            this.tsmiDefaultVarcharLength.Name = "tsmiDefaultVarcharLength";
            // 
            // tstbVarcharLength
            // 
            resources.ApplyResources(this.tstbVarcharLength, "tstbVarcharLength");
            this.tstbVarcharLength.Name = "tstbVarcharLength";
            this.tstbVarcharLength.TextChanged += new System.EventHandler(this.tsmiChbStructure_Click);
            // 
            // butOk
            // 
            resources.ApplyResources(this.butOk, "butOk");
            this.butOk.Image = global::lantara.datamngr.Properties.Resources.imageOk;
            this.butOk.Name = "butOk";
            this.toolTip.SetToolTip(this.butOk, resources.GetString("butOk.ToolTip"));
            this.butOk.UseVisualStyleBackColor = true;
            this.butOk.Click += new System.EventHandler(this.butOk_Click);
            // 
            // butCancel
            // 
            resources.ApplyResources(this.butCancel, "butCancel");
            this.butCancel.Image = global::lantara.datamngr.Properties.Resources.imageCancel;
            this.butCancel.Name = "butCancel";
            this.toolTip.SetToolTip(this.butCancel, resources.GetString("butCancel.ToolTip"));
            this.butCancel.UseVisualStyleBackColor = true;
            this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
            // 
            // progressBar
            // 
            resources.ApplyResources(this.progressBar, "progressBar");
            this.progressBar.Name = "progressBar";
            this.toolTip.SetToolTip(this.progressBar, resources.GetString("progressBar.ToolTip"));
            // 
            // labelInfo
            // 
            resources.ApplyResources(this.labelInfo, "labelInfo");
            this.labelInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelInfo.Name = "labelInfo";
            this.toolTip.SetToolTip(this.labelInfo, resources.GetString("labelInfo.ToolTip"));
            // 
            // toolStripMenuItem3
            // 
            resources.ApplyResources(this.toolStripMenuItem3, "toolStripMenuItem3");
            this.toolStripMenuItem3.CheckOnClick = true;
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            // 
            // toolStripSeparator4
            // 
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            // 
            // toolStripMenuItem4
            // 
            resources.ApplyResources(this.toolStripMenuItem4, "toolStripMenuItem4");
            this.toolStripMenuItem4.CheckOnClick = true;
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            // 
            // toolStripMenuItem5
            // 
            resources.ApplyResources(this.toolStripMenuItem5, "toolStripMenuItem5");
            this.toolStripMenuItem5.CheckOnClick = true;
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            // 
            // toolStripMenuItem6
            // 
            resources.ApplyResources(this.toolStripMenuItem6, "toolStripMenuItem6");
            this.toolStripMenuItem6.CheckOnClick = true;
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            // 
            // dmTableGenForm
            // 
            resources.ApplyResources(this, "$this");
            this.AllowDrop = true;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelInfo);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.butCancel);
            this.Controls.Add(this.butOk);
            this.Controls.Add(this.tabsPanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "dmTableGenForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.toolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.dmTableGenForm_FormClosing);
            this.Load += new System.EventHandler(this.dmTableGenForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dmTableGenForm_KeyDown);
            this.splitBlock.Panel1.ResumeLayout(false);
            this.splitBlock.Panel1.PerformLayout();
            this.splitBlock.Panel2.ResumeLayout(false);
            this.splitBlock.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitBlock)).EndInit();
            this.splitBlock.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvBlock)).EndInit();
            this.menuBlock.ResumeLayout(false);
            this.menuBlock.PerformLayout();
            this.splitParameter.Panel1.ResumeLayout(false);
            this.splitParameter.Panel1.PerformLayout();
            this.splitParameter.Panel2.ResumeLayout(false);
            this.splitParameter.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitParameter)).EndInit();
            this.splitParameter.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvPar1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvPar2)).EndInit();
            this.tabsPanel.ResumeLayout(false);
            this.tabTable.ResumeLayout(false);
            this.tabTable.PerformLayout();
            this.tabFile.ResumeLayout(false);
            this.tabFile.PerformLayout();
            this.menuSource.ResumeLayout(false);
            this.menuSource.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvFile)).EndInit();
            this.tabBlock.ResumeLayout(false);
            this.tabParameter.ResumeLayout(false);
            this.tabParameter.PerformLayout();
            this.menuPar1.ResumeLayout(false);
            this.menuPar1.PerformLayout();
            this.tabStructure.ResumeLayout(false);
            this.tabStructure.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvStructure)).EndInit();
            this.menuPar2.ResumeLayout(false);
            this.menuPar2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion


        #region "data na vytvorenie udajovej tabulky"
        /// <summary>
        /// Column name cell. Edits are normalised in dgvStructure_CellValueChanged, and butOk_Click
        /// prepares the name again before using it.
        /// </summary>
        private DataGridViewTextBoxColumn fldName;
        /// <summary>
        /// Regapp combo, rebuilt from the scanned files in butNextBlock_Click and shown only while
        /// an XData row exists.
        /// </summary>
        private DataGridViewComboBoxColumn fldRegap;
        /// <summary>
        /// Combo column of formulas. Its items grow as rows get formulas, so every cell value is
        /// among them.
        /// </summary>
        private DataGridViewComboBoxColumn fldValue;
        #endregion
        /// <summary>
        /// Items come from the designer list Varchar through Boolean. SetWidth decides width
        /// handling from these names.
        /// </summary>
        private DataGridViewComboBoxColumn fldType;
        /// <summary>
        /// Holds a length such as 250 or a precision and scale such as "8,2". Saved as text in the
        /// "width" setting row.
        /// </summary>
        private DataGridViewTextBoxColumn fldWidth;
        /// <summary>
        /// Value is stored in the "readonly" setting row. Whether the user may change it is set per
        /// row.
        /// </summary>
        private DataGridViewCheckBoxColumn fldReadOnly;


        private DataGridViewTextBoxColumn fldDesc;
        /// <summary>
        /// Folder part of a file row. A folder chosen in the dialog also sets the mask to "*".
        /// </summary>
        private DataGridViewTextBoxColumn colFolder;
        private DataGridViewImageColumn colButFolder;
        private DataGridViewTextBoxColumn colFileName;
        /// <summary>
        /// Image column that works as a button. dgvFile_CellClick compares the clicked column index
        /// with it.
        /// </summary>
        private DataGridViewImageColumn colButFile;
        private DataGridViewTextBoxColumn colExtension;
        /// <summary>
        /// Must hold a real Boolean for RecountFiles to treat subfolders as on.
        /// </summary>
        private DataGridViewCheckBoxColumn colSubFolder;
        /// <summary>
        /// Read-only. Only code writes it, from the row's path list.
        /// </summary>
        private DataGridViewTextBoxColumn colCount;
        /// <summary>
        /// Block names. The list is sorted on this column, and its width is saved between scans.
        /// </summary>
        private DataGridViewTextBoxColumn colBlockName;
        private DataGridViewTextBoxColumn colBlockFrom;
        private DataGridViewTextBoxColumn colBlockType;
        private DataGridViewTextBoxColumn colParName1;
        private DataGridViewTextBoxColumn colParGroup1;
        private DataGridViewTextBoxColumn colParType1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;

        private ToolStripMenuItem tsMenuLayer;
        /// <summary>
        /// Layer mask text. Enter here reruns the block scan.
        /// </summary>
        private ToolStripTextBox tsTbLayerMask;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem toolStripMenuItem3;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem toolStripMenuItem4;
        private ToolStripMenuItem toolStripMenuItem5;
        private ToolStripMenuItem toolStripMenuItem6;
        private MenuStrip menuSource;
        private ToolStripMenuItem tsmiParSource;
        /// <summary>
        /// When checked, only the open drawing is scanned and the file grid is hidden.
        /// </summary>
        private ToolStripMenuItem tsmiSourceCurrentDwg;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripMenuItem tsmiSourceModel;
        private ToolStripMenuItem tsmiSourceLayout;
        private ToolStripMenuItem tsmiSourceXref;
        /// <summary>
        /// Its drop-down holds the entity-type items built in the constructor, followed by the
        /// designer's separator and layer entry.
        /// </summary>
        public ToolStripMenuItem tsmiShowBlock;
    }
}
