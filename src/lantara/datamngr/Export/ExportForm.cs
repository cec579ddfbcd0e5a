/*
 * Moves the rows of the current data-manager table out to, or back in from, four kinds of file:
 * XML, delimited text, a plain Excel sheet, or an Excel cell layout (the Formular page). The
 * bExport flag given to the constructor fixes the direction. cbType picks the format; its items
 * carry the tab pages that were taken out of the tab control, and butOk_Click dispatches on the
 * page shown to one Export or Import method. Exports read rows through GetDataTable. Imports build
 * a DataTable from the file and hand it to Import, which merges it into m_dmForm.CurrentDataTable
 * by its DmColumnDwgId and DmColumnHandle values and writes the table to the database. Excel work
 * uses COM automation: each call starts its own Excel instance and releases it through
 * releaseObject. Formular layouts map Excel column letters to table columns in the dgv grid, and
 * are kept by name in the database or in an exchange file.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Data;
using System.Text.RegularExpressions;
using System.Text;
using Microsoft.Office.Interop.Excel;

using System.Reflection;
using System.IO;
using System.Globalization;
using System.Threading;
using System.Collections;
using System.Diagnostics;

using lantara.datamngr.dman;

using DataTable = System.Data.DataTable;
using Button = System.Windows.Forms.Button;
using Label = System.Windows.Forms.Label;
using TextBox = System.Windows.Forms.TextBox;
using CheckBox = System.Windows.Forms.CheckBox;
using GroupBox = System.Windows.Forms.GroupBox;
using ComboBox = System.Windows.Forms.ComboBox;

namespace lantara.datamngr.Export
{
    /// <summary>
    /// Opened with a dmForm whose CurrentDataTable, CurrentGrid and row lists feed every export and
    /// receive every import. One instance serves only one direction.
    /// </summary>
    public class ExportForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Source of the table, the grid and the visible and selected rows, and the target of
        /// Import. The constructor dereferences it at once, so it must not be null.
        /// </summary>
        private dmForm m_dmForm;
        /// <summary>
        /// False when su.IsExcel returns false or throws. In that case the Excel and Formular pages
        /// never enter cbType, so no Excel path can be chosen.
        /// </summary>
        private bool m_isExcel;

        /// <summary>
        /// Path whose sheet names cbExcelSheet listed last. A drop-down on the same path, compared
        /// case-insensitively, does not start Excel again; while the path is empty, nothing is
        /// read.
        /// </summary>
        private string m_sFileExcel = "";
        /// <summary>
        /// Same cache as m_sFileExcel, but for cbFormularSheet, keyed by the template path or, when
        /// no template is set, the target path.
        /// </summary>
        private string m_sFileFormular = "";

        /// <summary>
        /// True for export, false for import. It is set once in the constructor and chooses the
        /// dialog type, the visible controls and the branch taken in butOk_Click.
        /// </summary>
        private bool m_bExport = true;

        /// <summary>
        /// Index of cbFormularName at its last SelectedIndexChanged. FormularListSave uses it to
        /// find the entry whose text the user may have changed by typing.
        /// </summary>
        private int m_SelectedIndex = -1;

        //==========================================
        public ExportForm(dmForm dmform, bool bExport)
        {
            m_dmForm = dmform;
            m_bExport = bExport;

            gc.SetLanguage();
            InitializeComponent();

            gc.DebugMsg("ExportForm TABLE " + m_dmForm.CurrentDmTableName + " rows=" + m_dmForm.CurrentDataTable.Rows.Count +
                        " cols=" + m_dmForm.CurrentDataTable.Columns.Count);

            // If su.IsExcel fails, the error is logged and treated as no Excel, so the dialog
            // still opens with the text and XML formats.
            try
            {
                m_isExcel = su.IsExcel();
            }catch (Exception ex)
            {
                gc.DebugErrorLog(ex, "ExportForm-test IsExcel");
                m_isExcel = false;
            }


            try
            {
                Option.RestoreWindowStatus(this, "ExportForm");

                gc.LNDM();
                // Adds 26 * 4 = 104 entries, indexes 0 to 103, which GetExcelColumn turns into
                // A..Z, AA..AZ, BA..BZ and CA..CZ. Both combo boxes share this list, so an index
                // means the same column in each.
                for (int i = 0; i < (26 + 26 + 26 + 26); i++)
                {
                    cbColFrom.Items.Add(GetExcelColumn(i));
                    cbColTo.Items.Add(GetExcelColumn(i));
                }
                butOk.Enabled = false;
                tbFile.Text = "";
                // From is set while cbColTo has no selection yet, so
                // cbColFrom_SelectedIndexChanged builds nothing. Setting To to index 51 (AZ) then
                // runs GenerateColumns(true) on the empty grid, creating the 52 columns A..AZ.
                cbColFrom.SelectedIndex = 0;
                cbColTo.SelectedIndex = 51;


                // The single layout row is added only after the columns exist, so it has one cell
                // per column.
                dgv.Rows.Add(1);

                // Every page is taken out of the tab control. Offered pages stay reachable through
                // their ComboItem in cbType, and cbType_SelectedIndexChanged puts the chosen page
                // back, so the page shown names the format everywhere else.
                foreach (TabPage tabPage in new TabPage[] {tabExcel, tabFormular, tabText, tabXml})
                {
                    // Without Excel only Text and XML are offered, so cbType has two items and
                    // Text sits at index 0 instead of 2. This matters for the saved Type index.
                    if (m_isExcel || (tabPage != tabExcel && tabPage != tabFormular))
                    {
                        cbType.Items.Add(new ComboItem(tabPage.Text, tabPage));
                    }
                    tabs.TabPages.Remove(tabPage);
                }
                // Import-only and export-only controls are toggled here. The row-range radios, the
                // schema option and the open-after option only affect GetDataTable, ExportXml and
                // the export branch of butOk_Click.
                chbInsert.Visible = !m_bExport;

                chbOpenAfterExport.Visible = m_bExport;
                chbExcelAllAsText.Visible = m_bExport;
                chbXmlSchema.Visible = m_bExport;
                rbAll.Visible = m_bExport;
                rbFilter.Visible = m_bExport;
                rbSelected.Visible = m_bExport;

                // Import reads an existing sheet, and butOk_Click refuses an empty sheet name. So
                // on import the sheet name can be typed, the form must be picked from stored
                // names, and the layout grid and template are read-only.
                labelTemplate.Enabled = m_bExport;
                tbFormularTemplate.Enabled = m_bExport;
                cbFormularName.DropDownStyle = m_bExport ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
                cbFormularSheet.DropDownStyle = m_bExport ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
                butFormularFile.Visible = m_bExport;
                dgv.Enabled = m_bExport;
                labelColumns.Visible = m_bExport;
                cbColFrom.Visible = m_bExport;
                cbColTo.Visible = m_bExport;
                butFormularSave.Visible = m_bExport;
                butFormularAdd.Visible = m_bExport;
                butFormularCopy.Visible = m_bExport;
                butFormularRemove.Visible = m_bExport;


                if (m_bExport)
                {
                    tbTable.Text = m_dmForm.CurrentNodeName;
                    rbAll.Checked = true;
                    // Row counts are appended to the radio texts, for example "All /120/". Filter
                    // is disabled when the visible count equals the total, since it would give the
                    // same rows as All.
                    rbAll.Text += " /" + m_dmForm.CurrentDataTable.Rows.Count + "/";
                    if (m_dmForm.CurrentDataTable.Rows.Count == m_dmForm.VisibleRowsCount)
                        rbFilter.Enabled = false;
                    else
                        rbFilter.Text += " /" + m_dmForm.VisibleRowsCount + "/";
                    rbSelected.Text += " /" + m_dmForm.SelectedRowsCount + "/";
                }
                else
                {
                    if (m_dmForm.CurrentDataTable == null)
                        Close();
                    else
                        tbTable.Text = m_dmForm.CurrentDataTable.TableName;

                    // The group captions swap so the file group reads as the source. The table
                    // group takes the text returned by gc.S("To_table").
                    gbTo.Text = gbFrom.Text;
                    gbFrom.Text = gc.S("To_table");

                    this.Text = this.Text.Replace("Export", "Import");

                    // On import the header option is fixed on, matching ImportCsv, which always
                    // takes the first line as column names.
                    chbTextHeader.Text = gc.S("Header_exists");
                    chbTextHeader.Enabled = false;
                }

                // RestoreStatus runs last because selecting the saved type and form name fires
                // handlers that need the pages, letter lists and layout grid prepared above.
                RestoreStatus();
            }
            catch (System.Exception ex)
            {
                gc.DebugError(ex, "ExportForm");
            }
        }
        //=============================================
        private void RestoreStatus()
        {
            gc.DebugMsg(" RestoreStatus ");
            // The saved index goes through su.Minimum with the last valid index,
            // cbType.Items.Count - 1, because the list is shorter without Excel. Setting
            // SelectedIndex raises cbType_SelectedIndexChanged, which shows the page.
            int itype = su.Minimum(Option.GetExportInt("Type"), cbType.Items.Count - 1);
            cbType.SelectedIndex = itype;

            // The path is restored after the type. Its TextChanged handler then decides whether OK
            // is enabled.
            tbFile.Text = Option.GetExport("File");
            chbInsert.Checked = Option.GetExportBool("Insert");
            chbOpenAfterExport.Checked = Option.GetExportBool("OpenAfterExport");

            chbXmlSchema.Checked = Option.GetExportBool("XmlSchema");

            // The text header option starts checked each time the dialog opens.
            chbTextHeader.Checked = true;
            cbTextDelimiter.Text = Option.GetExport("TextDelimiter");

            chbExcelAllAsText.Checked = Option.GetExportBool("ExcelAllAsText");
            // ExcelStartRow is stored by SaveStatus as the raw text of the box and read back here
            // as a number, through su.Maximum with 1.
            tbExcelStartRow.Text = (su.Maximum(1, Option.GetExportInt("ExcelStartRow"))).ToString();

            List<string> ss = dbUtil.DmGetFormNames();
            foreach (string s in ss)
            {
                cbFormularName.Items.Add(s);
            }
            // With no stored forms, the dm.VAL_NEW entry is added so the list is never empty and
            // index 0 exists for the fallback below.
            if (cbFormularName.Items.Count == 0)
                cbFormularName.Items.Add(dm.VAL_NEW);


            // Setting Text to the last saved name selects that entry when it is in the list. If it
            // is not, SelectedIndex stays -1 and index 0 is chosen; either way the form loads
            // through cbFormularName_SelectedIndexChanged.
            cbFormularName.Text = Option.GetExport("FormularName");

            if (cbFormularName.SelectedIndex < 0)
                cbFormularName.SelectedIndex = 0;
        }
        //=============================================
        private bool SaveStatus()
        {
            // Common settings are stored every time, but format-specific ones only for the page
            // shown, so the other pages keep their last stored values.
            Option.SetExport("Type", cbType.SelectedIndex);
            Option.SetExport("File", tbFile.Text);
            Option.SetExport("Insert", chbInsert.Checked);
            Option.SetExport("OpenAfterExport", chbOpenAfterExport.Checked);

            bool bRet = true;

            if (tabs.SelectedTab == tabXml)
            {
                Option.SetExport("XmlSchema", chbXmlSchema.Checked);
            }
            if (tabs.SelectedTab == tabText)
            {
                Option.SetExport("TextHeader", chbTextHeader.Checked);
                Option.SetExport("TextDelimiter", cbTextDelimiter.Text);
            }
            if (tabs.SelectedTab == tabExcel)
            {
                Option.SetExport("ExcelAllAsText", chbExcelAllAsText.Checked);
                Option.SetExport("ExcelStartRow", tbExcelStartRow.Text);
            }

            // Only the Formular page can veto the run. FormularSave returns false for an empty or
            // placeholder name, and butOk_Click then stops before touching any file.
            if (tabs.SelectedTab == tabFormular)
            {
                bRet = FormularSave();
            }
            return bRet;
        }
        //=============================================
        private void GenerateColumns(bool bSetStop)
        {
            try
            {

                // iColTo is exclusive. To = AZ (index 51) gives 52, so a full build creates
                // indexes From..51.
                int iColFrom = cbColFrom.SelectedIndex;
                int iColTo = cbColTo.SelectedIndex + 1;

                if (iColFrom < 0)
                    iColFrom = 0;
                // If To comes before From, or lies past 512, the range falls back to From + 52
                // columns. For example, From = C (2) gives indexes 2..53, that is C..BB.
                if (iColTo < iColFrom || iColTo > 512)
                    iColTo = iColFrom + 52;

                // When columns already exist, only the difference is applied, so mappings in the
                // kept columns survive. bSetStop tells which end of the range moved.
                if (dgv.Columns.Count > 0)
                {
                    string lastColName;
                    int iLastCol;
                    if (bSetStop)
                    {
                        // The To end moved. Columns from the new exclusive end up to the current
                        // last column are removed; if the grid must grow instead, adding starts
                        // just after the current last column.
                        lastColName = dgv.Columns[dgv.Columns.Count - 1].Name;
                        iLastCol = GetExcelColumn(lastColName);

                        // Example with grid A..AZ (last index 51): To = Z gives iColTo 26, so
                        // AA..AZ are removed. To = BC (index 54) gives 55, so BA, BB and BC
                        // (52..54) are appended.
                        if (iColTo <= iLastCol)
                        {
                            for (int j = iColTo; j <= iLastCol; j++)
                            {
                                lastColName = GetExcelColumn(j);
                                if (dgv.Columns.Contains(lastColName))
                                    dgv.Columns.Remove(lastColName);
                            }
                            return;
                        }
                        else
                            iColFrom = iLastCol + 1;

                    }
                    else
                    {
                        // The From end moved, and it is compared with the current first column. A
                        // later From removes the columns before it; an earlier From inserts the
                        // missing ones in front.
                        lastColName = dgv.Columns[0].Name;
                        iLastCol = GetExcelColumn(lastColName);

                        // Example with grid C..AZ: From = E removes C and D. From = A sets iColTo
                        // to 2, so A and B are inserted at positions 0 and 1.
                        if (iColFrom >= iLastCol)
                        {
                            for (int j = iLastCol; j < iColFrom; j++)
                            {
                                lastColName = GetExcelColumn(j);
                                if (dgv.Columns.Contains(lastColName))
                                    dgv.Columns.Remove(lastColName);
                            }
                            return;
                        }
                        else
                            iColTo = iLastCol;
                    }



                }
                // Each new column is a combo box column offering an empty entry plus every column
                // name of m_dmForm.CurrentGrid. The chosen name is what export writes to, and
                // import fills from, that Excel column.
                for (int i = 0; i < (iColTo - iColFrom); i++)
                {
                    string s = GetExcelColumn(iColFrom + i);
                    DataGridViewComboBoxColumn column = new DataGridViewComboBoxColumn();

                    column.Items.Add("");
                    foreach (DataGridViewColumn dgvCol in m_dmForm.CurrentGrid.Columns)
                    {
                        column.Items.Add(dgvCol.Name);
                    }
                    column.Name = s;
                    column.HeaderText = s;

                    // Appending keeps the right end in letter order, and inserting at i puts the
                    // new left-end columns ahead of the existing ones in letter order.
                    if (bSetStop)
                        dgv.Columns.Add(column);
                    else
                        dgv.Columns.Insert(i, column);
                }
            }
            catch (System.Exception ex)
            {
                gc.DebugError(ex, "GenerateColumns");
            }
        }
        //=============================================
        private void butFile_Click(object sender, System.EventArgs e)
        {
            // Shared by butFile and butFormularFile. Only the export target gets a save dialog;
            // the template and every import file use an open dialog, and the template must exist.
            FileDialog fileDlg = null;
            if (m_bExport && (sender != butFormularFile))
            {
                fileDlg = new SaveFileDialog();
            }
            else
            {
                fileDlg = new OpenFileDialog();
            }

            su.AddCustomPlaces(fileDlg);
            fileDlg.RestoreDirectory = true;
            fileDlg.CheckPathExists = true;
            fileDlg.CheckFileExists = (sender == butFormularFile);

            fileDlg.Title = "Export to File";
            // The filter follows the page shown: XML, then CSV/TXT, and Excel for both Excel pages
            // and for the template button.
            if (sender == butFile && tabs.TabPages[0] == tabXml)
                fileDlg.Filter = "XML (*.xml)|*.xml|" + "All (*.*)|*.*";
            else
                if (sender == butFile && tabs.TabPages[0] == tabText)
                    fileDlg.Filter = "CSV (*.csv)|*.csv|TXT (*.txt)|*.txt|" + "All (*.*)|*.*";
                else
                    fileDlg.Filter = "Excel XLS (*.xls)|*.xls|" + "Excel XLSX (*.xlsx)|*.xlsx|" +
                                        "All (*.*)|*.*";

            // The dialog starts from the path already in the box it fills. A cancelled dialog or
            // an empty name leaves the box unchanged.
            if (sender == butFormularFile)
                fileDlg.FileName = tbFormularTemplate.Text;
            else
                fileDlg.FileName = tbFile.Text;

            if (fileDlg.ShowDialog(this) == DialogResult.OK &&
                !string.IsNullOrEmpty(fileDlg.FileName))
            {
                if (sender == butFormularFile)
                    tbFormularTemplate.Text = fileDlg.FileName;
                else
                    tbFile.Text = fileDlg.FileName;
            }
        }
        //=============================================
        private void cbType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Swaps the shown page for the one carried by the selected ComboItem, then adjusts the
            // file extension to the new format.
            ComboItem it = cbType.SelectedItem as ComboItem;
            if (it == null ||
                tabs.TabPages.Count > 0 &&
                cbType.SelectedItem == tabs.TabPages[0]) return;

            for (int i = 0; i < tabs.TabPages.Count; i++)
                tabs.TabPages.RemoveAt(i);

            TabPage tabPage = it.Value as TabPage;
            if (tabPage != null)
                tabs.TabPages.Add(tabPage);

            // SetValidExtension runs after the page is added because it reads tabs.SelectedTab to
            // choose the extension.
            SetValidExtension();
        }
        //============================================
        private void tbFile_TextChanged(object sender, System.EventArgs e)
        {
            // OK stays disabled until the path has at least three characters.
            butOk.Enabled = tbFile.Text.Length > 2;
        }
        //============================================
        private int GetExcelColumn(string strCol)
        {
            // Reverse lookup that tries indexes 0..511 until GetExcelColumn(int) gives the same
            // letters; for example "AB" is found at 27. An unknown name returns 0, the same as
            // "A".
            for (int i = 0; i < 512; i++)
            {
                if (strCol.Equals(GetExcelColumn(i)))
                    return i;
            }

            return 0;
        }
        //============================================
        private string GetExcelColumn(int iCol)
        {
            // Maps a 0-based index to letters, treating negatives as 0. 0..25 give A..Z. Above
            // that, the quotient picks the first letter and the remainder the second: 27 gives 27
            // / 26 = 1, so 'A', and 27 - 26 = 1, so 'B', making "AB". Indexes up to 701 (ZZ) stay
            // within the alphabet.
            string s;
            string s1 = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            if (iCol < 0) iCol = 0;
            if (iCol <= 25)
            {
                s = string.Format("{0}", s1[iCol]);
            }
            else
            {
                int i1 = iCol / 26;
                int i2 = iCol - i1 * 26;
                s = string.Format("{0}{1}", s1[i1 - 1], s1[i2]);
            }
            return s;
        }
        //============================================
        private void cbColFrom_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // While cbColTo's index is 0 or -1, a From change builds nothing. This is what lets
            // the constructor set From before To.
            if (cbColTo.SelectedIndex > 0)
                GenerateColumns(false);
        }
        //============================================
        private void cbColTo_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Every To change updates the right end of the layout grid.
            GenerateColumns(true);
        }

        private void SetValidExtension()
        {
            // An empty path is left alone. The wanted extension is .xml, .csv, or .xls for both
            // Excel pages. The test is a substring match, so ".xlsx" contains ".xls" and is kept,
            // while ".txt" on the Text page fails and the name is rebuilt with ".csv".
            if (string.IsNullOrEmpty(tbFile.Text)) return;
            string ext = System.IO.Path.GetExtension(tbFile.Text).ToLower();
            string checkExt = ".xls";
            if (tabs.SelectedTab == tabXml)
                checkExt = ".xml";
            else if (tabs.SelectedTab == tabText)
                checkExt = ".csv";

            string fn = tbFile.Text;
            if (!ext.Contains(checkExt))
            {
                tbFile.Text = su.GetDirectoryName(fn) + "\\" + su.GetFileNameWithoutExtension(fn) + checkExt;
            }
        }
        //=============================================
        private void butOk_Click(object sender, System.EventArgs e)
        {
            // The window position is saved first, so it is kept even when a check below stops the
            // run.
            Option.SaveWindowStatus(this, "ExportForm");
            // The OK button sets no DialogResult (Mono closes a modal form as soon as one is set), so
            // every early return leaves the dialog open, and only a successful run sets OK.
            DialogResult = DialogResult.None;
            if (tbFile.Text.Length < 2) return;
            // SaveStatus runs before any file work, so the options are stored even if the transfer
            // fails. On the Formular page it also saves the layout, and a rejected form name ends
            // the click here.
            if (!SaveStatus()) return;

            // The extension is adjusted before the overwrite and existence checks, so they look at
            // the path actually used.
            SetValidExtension();
            // Export stops when su.OverwriteFile returns false for the target. Import stops when
            // the source is not there.
            if (m_bExport && !su.OverwriteFile(tbFile.Text)) return;
            if (!m_bExport && !su.FileExists(tbFile.Text)) return;
            if (!m_bExport)
            {
                // An import from either Excel page needs a sheet name. Without one, ImportXls
                // would use the table name, and GetSheet would add and read a new, empty sheet.
                if (((tabs.SelectedTab == tabExcel && string.IsNullOrEmpty(cbExcelSheet.Text)) ||
                    (tabs.SelectedTab == tabFormular && string.IsNullOrEmpty(cbFormularSheet.Text))))
                {
                    su.MessageInfo(gc.S("Set_existing_sheet_name"));
                    return;
                }
            }

            bool bRet = false;
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                // The thread culture becomes en-US for the transfer but keeps the user's decimal
                // separator. The original culture is put back after the dispatch.
                CultureInfo ci = Thread.CurrentThread.CurrentCulture;
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator = ci.NumberFormat.NumberDecimalSeparator;

                // Dispatches by the page shown. The Excel and Formular pages share one method in
                // each direction, and that method tells the two apart through tabs.SelectedTab.
                if (m_bExport)
                {
                    if (tabs.SelectedTab == tabXml)
                        bRet = ExportXml();
                    else if (tabs.SelectedTab == tabText)
                        bRet = ExportCsv();
                    else if (tabs.SelectedTab == tabExcel || tabs.SelectedTab == tabFormular)
                        bRet = ExportXls();
                }
                else if (su.FileExists(tbFile.Text))
                {
                    if (tabs.SelectedTab == tabXml)
                        bRet = ImportXml();
                    else if (tabs.SelectedTab == tabText)
                        bRet = ImportCsv();
                    else if (tabs.SelectedTab == tabExcel || tabs.SelectedTab == tabFormular)
                        bRet = ImportXls();
                }

                Thread.CurrentThread.CurrentCulture = ci;

                // Only a true result sets DialogResult OK, which closes the dialog. After an
                // import, unless the NoConfirmWriteToDwg option is set, su.YesNo decides whether
                // m_dmForm.WriteToDwg runs.
                if (bRet)
                {
                    if (!m_bExport)
                    {
                        DialogResult = DialogResult.OK;
                        if (Option.GetLastBool("NoConfirmWriteToDwg") ||
                           su.YesNo(m_dmForm, gc.S("Write_data_to_DWG")))
                        {
                            gc.DebugMsg("Import pred WriteToDwg ");
                            m_dmForm.WriteToDwg();
                        }
                    }
                    else
                    {
                        DialogResult = DialogResult.OK;
                        // The exported file is started with Process.Start only when the option is
                        // checked, the file exists and its name has an extension. Any failure to
                        // start it is ignored.
                        if (chbOpenAfterExport.Checked && File.Exists(tbFile.Text))
                        {
                            try
                            {
                                if (Path.GetExtension(tbFile.Text).Length > 1)
                                    Process.Start(tbFile.Text);
                            }
                            catch
                            { }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // An exception from any transfer ends here and is logged. DialogResult stays None,
                // so the dialog stays open, and the cursor is reset below.
                gc.DebugMsg(ex.Message);
            }
            Cursor.Current = Cursors.Default;

        }
        //===================================
        private DataTable GetDataTable()
        {
            // All returns the live CurrentDataTable itself, not a copy, so callers must not change
            // it. ExportXml copies it before adding it to a DataSet.
            if (rbAll.Checked) return m_dmForm.CurrentDataTable;

            // For Filter and Selected, a schema-only clone is filled from grid rows. AllowDBNull
            // is relaxed so that cells with no value can still be stored.
            DataTable dt = m_dmForm.CurrentDataTable.Clone();
            try
            {
                int i = 0;
                string[] sArray = new string[dt.Columns.Count];

                foreach (DataColumn dc in dt.Columns)
                {
                    sArray[i++] = dc.ColumnName;
                    dc.AllowDBNull = true;
                }

                List<DataGridViewRow> rows = new List<DataGridViewRow>();

                // Selected takes m_dmForm.SelectedRows and Filter takes VisibleRows. Values are
                // read by column name, so the grid needs a column named like each table column.
                if (rbSelected.Checked)
                    rows = m_dmForm.SelectedRows;
                else
                    rows = m_dmForm.VisibleRows;


                foreach (DataGridViewRow dr in rows)
                {
                    DataRow drTable = dt.NewRow();
                    // If copying a row throws, for example for a missing grid column or a value of
                    // the wrong type, the row is logged and not added, and the rest are still
                    // exported.
                    try
                    {
                        foreach (string s in sArray)
                        {
                            drTable[s] = dr.Cells[s].Value;
                        }
                        dt.Rows.Add(drTable);
                    }
                    catch (System.Exception ex)
                    {
                        gc.DebugMsg(ex.Message);
                    }
                }
            }
            catch (System.Exception ex)
            {
                gc.DebugError(ex, "GetDataTable");
            }

            return dt;
        }
        //============================================
        private string GetWriteableValue(object o, string sDelim)
        {
            // Null and DBNull become empty. A value containing the delimiter is wrapped in double
            // quotes: with ";" the value a;b is written as "a;b", while ab is written bare.
            if (o == null || o == DBNull.Value) return "";

            if (o.ToString().IndexOf(sDelim) == -1)
                return o.ToString();
            else
                return "\"" + o.ToString() + "\"";
        }
        //=============================================
        private bool ImportCsv()
        {
            // The file is read through su.File2Array with the delimiter from the Text page, giving
            // one string array per line; the first array is the header.
            string sDelim = Delimiter;

            try
            {
                List<string[]> list = su.File2Array(tbFile.Text, sDelim);

                DataTable dt = new DataTable();

                // Fewer than two lines means no data row, and the import fails without a message
                // from this method.
                if (list == null || list.Count < 2) return false;
                gc.DebugMsg("list.Count = " + list.Count.ToString());

                string[] aTemp = list[0];
                for (int i = 0; i < aTemp.Length; i++)
                {
                    // Header cells are trimmed, and a blank one becomes col_ plus its position, so
                    // a blank third header is col_2. Two equal names make Columns.Add throw, which
                    // the catch turns into a failed import.
                    string s = aTemp[i].Trim();
                    if (s.Length < 1) s = "col_" + i.ToString();
                    dt.Columns.Add(s);
                }
                gc.DebugMsg("dt.Columns=" + dt.Columns.Count.ToString() + " aTemp.Length=" + aTemp.Length.ToString());

                for (int i = 1; i < list.Count; i++)
                {
                    DataRow row = dt.NewRow();
                    aTemp = list[i];
                    // Each line fills the row by position, with cell iCol going to column iCol.
                    for (int iCol = 0; iCol < aTemp.Length; iCol++)
                    {
                        dm.SetValue(row, iCol, aTemp[iCol]);
                    }
                    dt.Rows.Add(row);
                }
                // Import then checks that the handle and id columns exist and merges the rows.
                return Import(dt);
            }
            catch (System.Exception ex)
            {
                gc.DebugError(ex, "ImportXml");
            }

            return false;
        }
        /// <summary>
        /// Empty text means ";", the word TAB in any letter case means a tab character, and any
        /// other text is used exactly as typed. ExportCsv and ImportCsv both read it, so the two
        /// directions agree.
        /// </summary>
        private string Delimiter
        {
            get
            {
                string sDelim = cbTextDelimiter.Text;
                if (string.IsNullOrEmpty(sDelim))
                    sDelim = ";";
                else if (sDelim.Equals("TAB", StringComparison.InvariantCultureIgnoreCase))
                    sDelim = "\t";
                return sDelim;
            }
        }

        /// <summary>
        /// Builds a table from a whole text in two passes. The regex splits comma-separated,
        /// optionally quoted fields into rows; then the first field of each row is split again on
        /// ";" to give the cells.
        /// </summary>
        public DataTable ParseCSV(string inputString)
        {
            // Creates a new DataTable
            DataTable dt = new DataTable();
            // Input under ten characters returns a table with no columns, before the NoData
            // fallback below.
            if (inputString.Length < 10) return dt;

            gc.DebugMsg("ParseCSV inputString.Length="+inputString.Length.ToString());
            try
            {
                // Creates the Regex with the regular expression used to identify a CSV file
                Regex csvRegex = new Regex("((?<field>[^\",\\r\\n]+)|\"(?<field>([^\"]|\"\")+)\")(,|(?<rowbreak>\\r\\n|\\n|$))");

                // Create new ArrayLists for the rows and the fields
                ArrayList RowList = new ArrayList(), FieldList = new ArrayList();

                // Creates two new ints for the total amount columns and the column position
                int column = 0;
                int maxColumns = 0;

                // Two new strings for the string returned in the csv file and the temporary column data
                string eol = "", matchResult = "";

                // Check each part of the input string against the regex
                foreach (Match csvMatch in csvRegex.Matches(inputString))
                {
                    // Store the string of the match
                    matchResult = csvMatch.Result("${field}").Replace("\"\"", "\"");

                    // Stores the rowbreak of the match
                    eol = csvMatch.Result("${rowbreak}");

                    // If the match is not empty, add it to the fieldlist
                    if (matchResult.Length > 0)
                    {
                        // A match adds a field only when it captured text. Inside a quoted field,
                        // a doubled quote has already been turned into one.
                        FieldList.Add(matchResult);
                        column++;
                    }

                    // Line is finished
                    if (eol.Length > 0)
                    {
                        // Add all of the fields in the field list as one row in the rows list
                        RowList.Add(FieldList.ToArray());

                        // Creates a new field list
                        FieldList = new ArrayList();

                        // Checks if there are more columns that are stored in the max columns and eaits accordingly
                        if (column > maxColumns) maxColumns = column;
                        column = 0; // Starts on a new column
                    }
                }

                // Text that ends without a line break still closes its last row here.
                if (eol.Length == 0)
                {
                    RowList.Add(FieldList.ToArray());
                    if (column > maxColumns) maxColumns = column;
                }

                //------------------------------
                //              Columns 
                // Converts the rows and the fields into an array
                Array ra = RowList.ToArray();
                // Column names come from field 0 of the first row, split on ";". In a semicolon
                // file whose lines contain no comma, field 0 is the whole line, so "id;name" gives
                // the columns id and name.
                Array rowArray = (Array)ra.GetValue(0);

                string[] sArray = su.String2Array(rowArray.GetValue(0).ToString(), ";", 0); ;

                gc.DebugMsg("row0 = " + rowArray.GetValue(0).ToString());

                for (int i = 0; i < sArray.Length; i++)
                {
                    string s = sArray[i].Trim();
                    // A blank name becomes col_ plus its position.
                    if (s.Trim().Length < 1) s = "col_" + i.ToString();
                    dt.Columns.Add(s);

                    gc.DebugMsg("col " + i.ToString() + " = " + s);
                }

                //-------------------------------
                //             Rows
                gc.DebugMsg("dt.Columns=" + dt.Columns.Count.ToString() + " ra.Length=" + ra.Length.ToString());

                // Later rows are split the same way and their cells stored by position.
                for (int i = 1; i < ra.Length; i++)
                {
                    DataRow row = dt.NewRow();
                    rowArray = (Array)ra.GetValue(i);
                    sArray = su.String2Array(rowArray.GetValue(0).ToString(), ";", 0); ;

                    for (int iCol = 0; iCol < sArray.Length; iCol++)
                    {
                        dm.SetValue(row, iCol, sArray[iCol]);
                    }
                    dt.Rows.Add(row);
                }
            }
            catch (System.Exception ex)
            {
                gc.DebugError(ex, "ParseCSV");
            }
            // After a parse failure, or a first row with no names, a single NoData column is added
            // so the caller gets at least one column.
            if (dt.Columns.Count == 0)
                dt.Columns.Add("NoData");

            gc.DebugMsg("dt.Columns=" + dt.Columns.Count.ToString() + " dt.Rows=" + dt.Rows.Count.ToString());

            return dt;
        }
        //==============================================
        private bool ExportCsv()
        {
            // Writes UTF-8 text from the rows of GetDataTable. Every header and data line ends
            // with a trailing delimiter, so the columns Id and Name with ";" give the header line
            // "Id;Name;".
            string sDelim = Delimiter;

            DataTable dt = GetDataTable();
            try
            {

                StreamWriter sw;

                // The false argument replaces any existing file instead of appending to it.
                sw = new StreamWriter(tbFile.Text, false, System.Text.Encoding.UTF8);

                string s;
                if (chbTextHeader.Checked)
                {
                    s = "";
                    foreach (DataColumn dc in dt.Columns)
                    {
                        s += dc.ColumnName + sDelim;
                    }

                    sw.WriteLine(s);
                }
                // Values go through GetWriteableValue, so a value holding the delimiter is quoted.
                foreach (DataRow dr in dt.Rows)
                {
                    s = "";
                    foreach (DataColumn dc in dt.Columns)
                    {
                        s += GetWriteableValue(dr[dc.ColumnName], sDelim) + sDelim;
                    }
                    sw.WriteLine(s);
                }
                sw.Close();
            }
            catch (System.Exception ex)
            {
                gc.DebugError(ex, "ExportCsv");
                return false;
            }

            return true;
        }
        //==============================================
        private static void releaseObject(object obj)
        {
            // Releases the object's COM wrapper when it is one, then forces a garbage collection
            // in every case, including after a logged failure.
            try
            {
                if (obj != null && System.Runtime.InteropServices.Marshal.IsComObject(obj))
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(obj);
                }
                obj = null;
            }
            catch (System.Exception ex)
            {
                obj = null;
                gc.DebugError(ex, "ExportForm.releaseObject");
            }
            finally
            {
                GC.Collect();
            }
        }
        //==============================================
        public static Workbook GetWorkbook(Microsoft.Office.Interop.Excel.Application xlApp, string strFile, bool bReadOnly)
        {
            // Returns null for a missing file. Callers then check the file again to tell "create
            // new" from "open failed".
            if (!File.Exists(strFile)) return null;

            try
            {
                gc.DebugMsg("  xlApp.Workbooks.Count" + xlApp.Workbooks.Count.ToString());
                Workbook xlWorkBook;
                // Excel collections are 1-based. A workbook already open in this instance under
                // the same full path, compared case-insensitively, is reused; each non-matching
                // one is released right after it is checked.
                for (int i = 1; i <= xlApp.Workbooks.Count; i++)
                {
                    xlWorkBook = xlApp.Workbooks[i];
                    if (xlWorkBook != null)
                    {
                        gc.DebugMsg("workBook " + i.ToString() + " FN=" + xlWorkBook.FullName + " N=" + xlWorkBook.Name);
                        if (xlWorkBook.FullName.Equals(strFile, StringComparison.InvariantCultureIgnoreCase))
                        {
                            return xlWorkBook;
                        }
                        releaseObject(xlWorkBook);
                    }
                }
                // Otherwise the file is opened, read-only when bReadOnly is set. Any exception is
                // logged and yields null.
                return xlApp.Workbooks.Open(strFile, 0, bReadOnly, 5, "", "", true, XlPlatform.xlWindows, "\t", false, false, 0, true, 1, 0);
            }
            catch (System.Exception ex)
            {
                gc.DebugError(ex, "GetWorkbook: ");
            }
            return null;
        }
        /// <summary>
        /// Lists sheet names by starting an Excel instance, opening the file read-only and closing
        /// it without saving. A missing file gives an empty array; an error is logged and returns
        /// the names gathered so far.
        /// </summary>
        public static string[] GetSheets(string strFile)
        {
            List<string> ss = new List<string>();
            if (!File.Exists(strFile)) return ss.ToArray();

            // The en-US culture is set around the Excel calls and restored before returning, on
            // the error path as well.
            CultureInfo ci = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            object Missing = System.Reflection.Missing.Value;
            try
            {
                Workbook xlWorkBook;
                Worksheet xlSheet;
                Microsoft.Office.Interop.Excel.Application xlApp = new Microsoft.Office.Interop.Excel.Application();

                xlWorkBook = GetWorkbook(xlApp, strFile, true);
                if (xlWorkBook != null)
                {

                    for (int i = 1; i <= xlWorkBook.Worksheets.Count; i++)
                    {
                        xlSheet = (Worksheet)xlWorkBook.Worksheets[i];
                        if (xlSheet != null) ss.Add(xlSheet.Name);
                        // Each sheet wrapper is released right after its name is read.
                        releaseObject(xlSheet);
                    }

                    xlWorkBook.Close(false, Missing, Missing);
                }
                // The workbook is closed before Quit, and the wrappers are released after it.
                xlApp.Quit();

                releaseObject(xlWorkBook);
                releaseObject(xlApp);

            }
            catch (System.Exception ex)
            {
                gc.DebugError(ex, "GetSheets");
            }

            Thread.CurrentThread.CurrentCulture = ci;
            return ss.ToArray();
        }
        /// <summary>
        /// Finds a sheet by exact, case-sensitive name; an empty name becomes "SheetName". If none
        /// matches, a sheet with that name is added after the last one, so an export to a new name
        /// creates the sheet.
        /// </summary>
        public static Worksheet GetSheet(Workbook xlWorkBook, string sSheetName)
        {
            Worksheet sheet;
            Sheets sheets = xlWorkBook.Worksheets;
            if (string.IsNullOrEmpty(sSheetName)) sSheetName = "SheetName";
            for (int i = 1; i <= sheets.Count; i++)
            {
                sheet = (Worksheet)sheets[i];
                if (sheet.Name.ToString().Equals(sSheetName)) return sheet;
            }
            sheet = (Worksheet)xlWorkBook.Sheets.Add(System.Type.Missing, (Worksheet)sheets[sheets.Count],
                System.Type.Missing, System.Type.Missing);
            sheet.Name = sSheetName;

            return sheet;
        }
        //=============================================
        private object GetValue4(Worksheet objSheet, int iRow, object uCol, int iDump)
        {
            // Reads a cell's Value2. uCol is either a 1-based column number or a letter string
            // such as "AB", since Cells accepts both. Any error is swallowed and gives null, the
            // same result as an empty cell.
            try
            {
                try
                {
                    Microsoft.Office.Interop.Excel.Range objRange = (Microsoft.Office.Interop.Excel.Range)objSheet.Cells[iRow, uCol];
                    if (objRange == null) return null;
                    return objRange.Value2;
                }
                catch
                {

                }
            }
            catch (System.Exception ex)
            {
                gc.DebugErrorLog(ex, "GetValue4");
            }
            return null;
        }

        /// <summary>
        /// Wrapper used by both import loops. Callers treat null or blank text as an empty cell.
        /// </summary>
        private object GetValue(Worksheet objSheet, int iRow, object uCol)
        {
            try
            {
                return GetValue4(objSheet, iRow, uCol, 0);
            }
            catch (System.Exception ex)
            {
                gc.DebugErrorLog(ex, "GetValue");
            }
            return null;
        }
        /// <summary>
        /// Writes one cell, addressed like GetValue4, and returns false instead of throwing. The
        /// export loops do not check the result, so one failed cell does not stop an export.
        /// </summary>
        private bool SetValue(Worksheet objSheet, int iRow, object uCol, object uValue)
        {
            try
            {
                try
                {
                    objSheet.Cells[iRow, uCol] = uValue;
                    return true;
                }
                catch
                {

                }
            }
            catch (System.Exception ex)
            {
                gc.DebugErrorLog(ex, "SetValue");
            }
            return false;
        }

        //=============================================
        private bool ImportXls()
        {
            // Reads a sheet into a new DataTable and passes it to Import. The Formular page reads
            // through the layout grid; the Excel page reads a header row and then rows by
            // position.
            try
            {
                DataTable dt = new DataTable();

                string strFile = tbFile.Text;
                bool bFormular = (tabs.SelectedTab == tabFormular);
                gc.DebugMsg("ImportXls strFile=" + strFile + " bFormular=" + bFormular);

                Microsoft.Office.Interop.Excel.Application xlApp;
                Workbook xlWorkBook;
                Worksheet sheet;
                object Missing = System.Reflection.Missing.Value;

                // If the workbook cannot be opened, a warning is shown only when the file exists,
                // then Excel is quit and released before returning false.
                xlApp = new Microsoft.Office.Interop.Excel.Application();
                xlWorkBook = GetWorkbook(xlApp, strFile, false);
                if (xlWorkBook == null)
                {
                    if (su.FileExists(strFile))
                    {
                        su.MessageWarning(gc.S("Problem_to_open_file")+"\n" + strFile);
                        try
                        {
                            xlApp.Quit();
                            releaseObject(xlApp);
                        }
                        catch (System.Exception ex)
                        {
                            gc.DebugMsg("ImportXls/QUIT: " + ex.Message + "\n => " + ex.StackTrace);
                        }
                    }
                    return false;
                }

                Sheets sheets = xlWorkBook.Worksheets;

                string sSheetName;
                int iStartRow;
                // For Formular, the start row is the first data row, at least 1. For Excel it
                // names the header row, and data starts one row lower, at least row 2. An entry of
                // 3 reads the header from row 3 and data from row 4, matching ExportXls, which
                // writes the header at the start row.
                if (bFormular)
                {
                    sSheetName = cbFormularSheet.Text;
                    iStartRow = su.String2Int(tbFormularStartRow.Text);
                    if (iStartRow <= 0) iStartRow = 1;
                }
                else
                {
                    sSheetName = cbExcelSheet.Text;
                    iStartRow = su.String2Int(tbExcelStartRow.Text) + 1;
                    if (iStartRow <= 1) iStartRow = 2;
                }
                // Without a sheet name, the name of the current table is used.
                if (string.IsNullOrEmpty(sSheetName))
                    sSheetName = m_dmForm.CurrentDataTable.TableName;

                sheet = GetSheet(xlWorkBook, sSheetName);

                // Rows.Count is the sheet's full row count, not its used range. The loops below
                // therefore end on the first blank record rather than at this limit.
                int iRows = sheet.Rows.Count;
                int iCols = sheet.Columns.Count;

                gc.DebugMsg("iCols=" + iCols.ToString() + " iRows=" + iRows.ToString() + " iStartRow=" + iStartRow.ToString());

                bool bError = false;
                if (bFormular)
                {
                    string s;
                    // The table's columns are the names chosen in the layout grid, each added once
                    // even when several cells map it.
                    List<string> ss = GetFormularColumns();
                    foreach (string s1 in ss)
                    {
                        if (!dt.Columns.Contains(s1))
                            dt.Columns.Add(s1);
                    }
                    gc.DebugMsg(" dt.Cols=" + dt.Columns.Count.ToString());

                    // Each data row is filled through the layout grid: a cell names the table
                    // column, and the grid column's header gives the Excel column letter. Each
                    // record takes one sheet row per layout row, as on export. A record in which
                    // every mapped cell is blank ends the import.
                    int iLayoutRows = 1;
                    // Example: with a two-row layout and start row 5, records come from rows 5-6,
                    // 7-8 and so on. iLayoutRows counts the layout rows read, so iR steps by the
                    // layout height.
                    for (int iR = iStartRow; iR < iRows; iR += iLayoutRows)
                    {
                        DataRow dataRow = dt.NewRow();
                        bool bEmptyRow = true;
                        iLayoutRows = 0;
                        foreach (DataGridViewRow dgvRow in dgv.Rows)
                        {
                            // The grid's new-row placeholder marks the end of the layout.
                            if (dgvRow.IsNewRow)
                                break;
                            foreach (DataGridViewColumn dgvCol in dgv.Columns)
                            {
                                s = dm.GetCellValue(dgvRow, dgvCol.Name);
                                if (!string.IsNullOrEmpty(s))
                                {
                                    try
                                    {
                                        object o = GetValue(sheet, iR + iLayoutRows, dgvCol.Name);
                                        if (o != null && !string.IsNullOrEmpty(o.ToString().Trim()))
                                        {
                                            dm.SetValue(dataRow, s, o);
                                            bEmptyRow = false;
                                        }
                                    }
                                    catch (System.Exception ex)
                                    {
                                        gc.DebugMsg("ImportXls F1 " + ex.Message);
                                        bError = true;
                                        break;
                                    }
                                }
                            }
                            if (bError)
                                break;
                            iLayoutRows++;
                        }
                        // Reading also stops on a read error or after row 100000. The record that
                        // triggered the stop is not added.
                        if (bError || bEmptyRow || iR > 100000)
                        {
                            gc.DebugMsg("STOP iR=" + iR.ToString()+" bError="+ bError.ToString() + " bEmptyRow=" + bEmptyRow.ToString());
                            break;
                        }

                        dt.Rows.Add(dataRow);
                    }

                }
                else
                {
                    object o;

                    int iEmptyCols = 0;

                    // Header cells are read from column 1 rightwards until a cell with no value, a
                    // fourth empty-text cell, or iCol passing 1000. Blank or repeated names become
                    // col_ plus the 0-based position, so a second "Name" in the third column
                    // becomes col_2.
                    for (int iCol = 0; iCol < iCols; iCol++)
                    {
                        o = GetValue(sheet, iStartRow - 1, iCol + 1);
                        if (o == null || iCol > 1000) break;

                        string s = o.ToString();
                        if (string.IsNullOrEmpty(s)) iEmptyCols++;
                        if (iEmptyCols > 3) break;

                        if (string.IsNullOrEmpty(s) || dt.Columns.Contains(s)) s = "col_" + iCol.ToString();
                        dt.Columns.Add(s);
                    }
                    gc.DebugMsg(" dt.Cols=" + dt.Columns.Count.ToString());

                    // The data loop reads as many columns as headers were accepted, by position.
                    iCols = dt.Columns.Count;
                    for (int iR = iStartRow; iR < iRows; iR++)
                    {
                        DataRow dataRow = dt.NewRow();
                        bool bEmptyRow = true;
                        for (int iCol = 0; iCol < iCols; iCol++)
                        {
                            try
                            {
                                o = GetValue(sheet, iR, iCol + 1);
                                if (o != null && !string.IsNullOrEmpty(o.ToString().Trim()))
                                {
                                    dm.SetValue(dataRow, iCol, o);
                                    bEmptyRow = false;
                                }
                            }
                            catch (System.Exception ex)
                            {
                                gc.DebugMsg("ImportXls F1 " + ex.Message);
                                bError = true;
                                break;
                            }
                        }
                        if (bError || bEmptyRow || iR > 100000)
                        {
                            gc.DebugMsg("STOP iR=" + iR.ToString() + " bEmptyRow=" + bEmptyRow.ToString());
                            break;
                        }

                        dt.Rows.Add(dataRow);
                    }
                }

                gc.DebugMsg("STOP dt.Cols=" + dt.Columns.Count.ToString() + " dt.Rows=" + dt.Rows.Count.ToString());

                // The workbook is closed with saving, Excel is quit and the wrappers released
                // before Import runs, so Excel is gone even if Import fails.
                xlWorkBook.Close(true, Missing, Missing);
                xlApp.Quit();

                releaseObject(sheet);
                releaseObject(xlWorkBook);
                releaseObject(xlApp);
                gc.DebugMsg("pred Import(dt) ");
                return Import(dt);
            }
            catch (System.Exception ex)
            {
                gc.DebugError(ex, "ImportXls");
            }

            return false;
        }

        /// <summary>
        /// Collects every non-empty layout cell, row by row and left to right, up to the new-row
        /// placeholder. Duplicates are kept; ImportXls skips them when adding columns.
        /// </summary>
        private List<string> GetFormularColumns()
        {
            List<string> ss = new List<string>();
            string s;
            foreach (DataGridViewRow dgvRow in dgv.Rows)
            {
                if (dgvRow.IsNewRow)
                    break;
                foreach (DataGridViewColumn dgvCol in dgv.Columns)
                {
                    s = dm.GetCellValue(dgvRow, dgvCol.Name);
                    if (!string.IsNullOrEmpty(s))
                        ss.Add(s);
                }
            }
            return ss;
        }


        private bool ExportXls()
        {
            try
            {
                // Rows come from GetDataTable, so the All, Filter or Selected choice applies.
                DataTable dt = GetDataTable();
                string strFile = tbFile.Text;
                bool bFormular = (tabs.SelectedTab == tabFormular);

                // On the Formular page an existing template is passed to su.FileCopy with the
                // target path before any workbook is opened. The workbook opened below is the one
                // at the target path.
                if (bFormular &&
                    tbFormularTemplate.Text.Length > 1 &&
                    su.FileExists(tbFormularTemplate.Text))
                {
                    su.FileCopy(tbFormularTemplate.Text, strFile);
                }


                Microsoft.Office.Interop.Excel.Application xlApp;
                Workbook xlWorkBook;
                Worksheet sheet;
                object Missing = System.Reflection.Missing.Value;

                xlApp = new Microsoft.Office.Interop.Excel.Application();
                double dExcelVersion = su.String2Double(xlApp.Version);

                gc.DebugMsg("ExcelVersion=" + xlApp.Version + " => " + dExcelVersion.ToString());
                xlWorkBook = GetWorkbook(xlApp, strFile, false);

                bool bNewFormat = false;
                // A null workbook with the file present means opening failed: warn, quit Excel and
                // return false. With no file, a new workbook is created and bNewFormat marks it
                // for SaveAs instead of Save.
                if (xlWorkBook == null)
                {
                    if (File.Exists(strFile))
                    {
                        su.MessageWarning(gc.S("Problem_to_open_file") + "\n" + strFile);
                        try
                        {
                            xlApp.Quit();
                            releaseObject(xlApp);
                        }
                        catch (System.Exception ex)
                        {
                            gc.DebugError(ex, "ExportXls/QUIT: ");
                        }
                        return false;
                    }
                    bNewFormat = true;
                    xlWorkBook = xlApp.Workbooks.Add(Missing);
                }
                Sheets sheets = xlWorkBook.Worksheets;

                string sSheetName;
                int iStartRow;
                if (bFormular)
                {
                    sSheetName = cbFormularSheet.Text;
                    iStartRow = su.String2Int(tbFormularStartRow.Text);
                }
                else
                {
                    sSheetName = cbExcelSheet.Text;
                    iStartRow = su.String2Int(tbExcelStartRow.Text);
                }
                if (string.IsNullOrEmpty(sSheetName))
                    sSheetName = dt.TableName;

                sheet = GetSheet(xlWorkBook, sSheetName);
                // A start row below 1 becomes 1. In the Excel branch this is the header row and
                // data begins one row lower: start 3 puts the names in row 3 and the first record
                // in row 4.
                if (iStartRow <= 0) iStartRow = 1;

                int iRows = dt.Rows.Count;
                int iCols = dt.Columns.Count;

                if (bFormular)
                {
                    // Each data row is written once per layout row, so a record fills as many
                    // sheet rows as the layout has. With two layout rows and start 5, record 1
                    // fills rows 5-6 and record 2 rows 7-8. A mapped name that is not a table
                    // column writes an empty string.
                    int iR = iStartRow;
                    foreach (DataRow dataRow in dt.Rows)
                    {
                        foreach (DataGridViewRow dgvRow in dgv.Rows)
                        {
                            if (dgvRow.IsNewRow)
                                break;
                            foreach (DataGridViewColumn dgvCol in dgv.Columns)
                            {
                                string s = dm.GetCellValue(dgvRow, dgvCol.Name);
                                if (!string.IsNullOrEmpty(s))
                                {
                                    object o;
                                    try { o = dataRow[s]; }
                                    catch { o = ""; }
                                    SetValue(sheet, iR, dgvCol.Name, o);
                                }
                            }
                            iR++;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < iCols; i++)
                    {
                        SetValue(sheet, iStartRow, i + 1, dt.Columns[i].ColumnName);
                    }

                    for (int i = 0; i < iRows; i++)
                    {
                        for (int j = 0; j < iCols; j++)
                        {
                            object o = dt.Rows[i][j];
                            // All-as-text puts an apostrophe before each value, which Excel takes
                            // as a text marker, so numbers are kept as typed. A DBNull then
                            // becomes a lone apostrophe.
                            SetValue(sheet, i + iStartRow + 1, j + 1, chbExcelAllAsText.Checked ? "'" + o.ToString() : o);
                        }
                    }
                }
                // The number passed to SaveAs is 51 for .xlsx and -4143 for any other extension.
                // It only matters for a new workbook.
                int iFileFormat = -4143;
                if (Path.GetExtension(strFile)
                        .Equals(".xlsx", StringComparison.InvariantCultureIgnoreCase))
                    iFileFormat = 51;
                gc.DebugMsg("strFile=" + strFile + " ext=" + Path.GetExtension(strFile) + " => iFileFormat=" + iFileFormat.ToString());

                // An opened workbook, including one at the target path after the template step, is
                // saved in place in its own format.
                if (!bNewFormat)
                {
                    xlWorkBook.Save();
                }
                else
                {
                    xlWorkBook.SaveAs(strFile, iFileFormat, Missing, Missing, Missing, Missing, XlSaveAsAccessMode.xlExclusive, Missing,
                        Missing, Missing, Missing, Missing);
                }
                // Close, Quit and release follow the same order as in ImportXls.
                xlWorkBook.Close(true, Missing, Missing);
                xlApp.Quit();

                releaseObject(sheet);
                releaseObject(xlWorkBook);
                releaseObject(xlApp);
            }
            catch (System.Exception ex)
            {
                gc.DebugError(ex, "ExportXls");
                return false;
            }
            return true;
        }
        //=============================================
        private bool ImportXml()
        {
            // Reads the XML into a DataSet with DTD processing prohibited and no resolver, so no
            // external content is fetched while parsing.
            try
            {
                DataSet ds = new DataSet();
                XmlReaderSettings readerSettings = new XmlReaderSettings();
                readerSettings.DtdProcessing = DtdProcessing.Prohibit;
                readerSettings.XmlResolver = null;
                using (XmlReader xmlReader = XmlReader.Create(tbFile.Text, readerSettings))
                {
                    ds.ReadXml(xmlReader);
                }

                DataTable td = null;
                // A table named like tbTable, compared case-insensitively, is taken; with several
                // matches the last one wins. A DataSet with exactly one table uses it whatever its
                // name. No match leaves null, which Import reports as an invalid file.
                foreach (DataTable t in ds.Tables)
                {
                    if (t.TableName.Equals(tbTable.Text, StringComparison.InvariantCultureIgnoreCase))
                    {
                        td = t;
                    }
                }
                if (ds.Tables.Count == 1)
                {
                    td = ds.Tables[0];
                }

                return Import(td);
            }
            catch (System.Exception ex)
            {
                gc.DebugError(ex, "ImportXml");
            }

            return false;
        }
        //===========================================
        private bool Import(DataTable dt)
        {
            // Rejects a null table, a table with no rows or fewer than two columns, and a table
            // missing DmColumnHandle or DmColumnDwgId. Each case gets a warning that differs only
            // in its final punctuation.
            if (dt == null)
            {
                su.MessageWarning(tbFile.Text + " " + gc.S("is_invalid_dm_export_file") + "!");
                return false;
            }

            if (dt.Rows.Count == 0 ||
                dt.Columns.Count < 2)
            {
                su.MessageWarning(tbFile.Text + " " + gc.S("is_invalid_dm_export_file") + "...");
                return false;
            }
            if (!dt.Columns.Contains(dbUtil.DmColumnHandle) ||
                !dt.Columns.Contains(dbUtil.DmColumnDwgId))
            {
                su.MessageWarning(tbFile.Text + " " + gc.S("is_invalid_dm_export_file")+ ".");
                return false;
            }


            gc.SetLanguage();
            gc.DebugMsg(" Import DataTable dt.Columns=" + dt.Columns.Count.ToString() + " dt.Rows=" + dt.Rows.Count.ToString() +
                        " m_dmForm.CurrentDataTable.RowsCount=" + m_dmForm.CurrentDataTable.Rows.Count.ToString());

            bool bRet = false;
            try
            {
                DataRow dr;
                foreach (DataRow drImport in dt.Rows)
                {
                    // m_dmForm.GetRow is given the row's DmColumnDwgId and DmColumnHandle values
                    // together with chbInsert. A null result skips the imported row.
                    dr = m_dmForm.GetRow(dm.GetValue(drImport, dbUtil.DmColumnDwgId), dm.GetValue(drImport, dbUtil.DmColumnHandle), chbInsert.Checked);

                    if (dr != null)
                    {
                        // Every imported column is copied by name, including the id and handle
                        // themselves.
                        foreach (DataColumn dc in dt.Columns)
                        {
                            dm.SetValue(dr, dc.ColumnName, dm.GetValueObject(drImport, dc.ColumnName));
                        }
                    }
                }
                bRet = true;

                gc.DebugMsg("TABLE " + m_dmForm.CurrentDmTableName + " rows=" + m_dmForm.CurrentDataTable.Rows.Count +
                        " cols=" + m_dmForm.CurrentDataTable.Columns.Count + " imported rows="+ dt.Rows.Count +
                        " cols=" + dt.Columns.Count);
                // The result is the database write, so rows merged in memory but not written still
                // report failure. The current table is reselected in either case.
                bRet = dbUtil.WriteDataTableToDb(m_dmForm.CurrentDataTable);

                m_dmForm.SelectTable(m_dmForm.CurrentDmTableName);
            }
            catch (System.Exception ex)
            {
                gc.DebugError(ex, "ImportDt");
            }

            gc.DebugMsg(" Import DataTable bRet=" + bRet.ToString() );
            return bRet;
        }
        //=============================================
        private bool ExportXml()
        {
            XmlWriter xmlWriter = null;
            bool bRet = true;
            try
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.NewLineHandling = NewLineHandling.Replace;
                settings.NewLineChars = "\r\n";
                settings.Encoding = Encoding.UTF8;
                settings.ConformanceLevel = ConformanceLevel.Document;
                settings.Indent = true;

                xmlWriter = XmlWriter.Create(tbFile.Text, settings);

                // The DataSet name becomes the root element of the written document.
                DataSet ds = new DataSet();
                ds.DataSetName = "dmExport";
                // A copy is added because a DataTable can belong to only one DataSet, and the live
                // table from GetDataTable may already belong to one. The copy is removed again in
                // finally.
                DataTable dt = GetDataTable().Copy();
                ds.Tables.Add(dt);
                try
                {
                    // When checked, the schema is written inline so a later ReadXml gets the
                    // column types; otherwise only the data is written.
                    ds.WriteXml(xmlWriter, chbXmlSchema.Checked ?
                        XmlWriteMode.WriteSchema : XmlWriteMode.IgnoreSchema);
                }
                finally { ds.Tables.Remove(dt); }
            }
            catch (System.Exception ex)
            {
                gc.DebugError(ex, "ExportXml");
                bRet = false;
            }

            // The writer is flushed and closed after the try, so a file is still closed when
            // WriteXml fails part way.
            if (xmlWriter != null)
            {
                xmlWriter.Flush();
                xmlWriter.Close();

            }

            return bRet;

        }
        //=============================================
        private void ExportForm_Load(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Sheet names come from the template when one is set, otherwise from the target file. The
        /// list is rebuilt only when that path changes, because each read starts Excel.
        /// </summary>
        private void cbFormularSheet_DropDown(object sender, EventArgs e)
        {
            string s = tbFormularTemplate.Text;
            if (string.IsNullOrEmpty(s))
                s = tbFile.Text;

            if (m_sFileFormular.Equals(s, StringComparison.InvariantCultureIgnoreCase))
                return;

            m_sFileFormular = s;
            string[] ss = ExportForm.GetSheets(m_sFileFormular);
            cbFormularSheet.Items.Clear();
            foreach (string s1 in ss)
            {
                cbFormularSheet.Items.Add(s1);
            }
        }

        /// <summary>
        /// Same caching as cbFormularSheet_DropDown, keyed by tbFile only.
        /// </summary>
        private void cbExcelSheet_DropDown(object sender, EventArgs e)
        {
            if (m_sFileExcel.Equals(tbFile.Text, StringComparison.InvariantCultureIgnoreCase))
                return;

            m_sFileExcel = tbFile.Text;

            string[] ss = ExportForm.GetSheets(m_sFileExcel);
            cbExcelSheet.Items.Clear();
            foreach (string s1 in ss)
            {
                cbExcelSheet.Items.Add(s1);
            }
        }

        /// <summary>
        /// Stores the type index so the Formular page is restored next time, then saves the form
        /// without writing any file.
        /// </summary>
        private void butFormularSave_Click(object sender, EventArgs e)
        {
            Option.SetExport("Type", cbType.SelectedIndex);
            FormularSave();
        }
        //===============================
        private bool FormularListSave()
        {
            // Makes the stored list of form names match the combo box. The entry at
            // m_SelectedIndex takes the current text when they differ, which is how a typed rename
            // is kept; stored names no longer present are deleted, and the new list is written.
            List<string> ss = new List<string>();

            try
            {
                gc.DebugMsg(" Text="+ cbFormularName.Text);
                gc.DebugMsg(" SelectedIndex=" + m_SelectedIndex.ToString());
            }
            catch (System.Exception ex)
            {
                gc.DebugError(ex, "FormularListSave Test ");
            }

            gc.DebugMsg(" FormularListSave ");
            {
                string s;

                for (int i = 0; i < cbFormularName.Items.Count; i++)
                {
                    s = cbFormularName.Items[i].ToString();
                    gc.DebugMsg(" item = " + s);
                    if (i == m_SelectedIndex)
                    {
                        if (s != cbFormularName.Text)
                        {
                            s = cbFormularName.Text;
                            cbFormularName.Items[i] = s;
                            gc.DebugMsg(" =>" + s);
                        }
                    }
                    ss.Add(s);
                }
            }
            // Forms dropped from the list, including the old name of a renamed form, are removed
            // through dbUtil.DmRemoveForm.
            List<string> ssOld = dbUtil.DmGetFormNames();
            foreach (string s in ssOld)
            {
                if (!ss.Contains(s))
                {
                    gc.DebugMsg(" Remove FORM " + s);
                    dbUtil.DmRemoveForm(s);
                }
            }

            dbUtil.DmSetFormNames(ss);
            return true;
        }
        //===============================
        private bool FormularSave()
        {
            // Empty names and the dm.VAL_NEW placeholder are refused with a message and false.
            // That result also stops butOk_Click on the Formular page.
            if (string.IsNullOrEmpty(cbFormularName.Text) ||
                dm.IsValueNew(cbFormularName.Text))
            {
                su.MessageInfo("'" + cbFormularName.Text + "' "+ gc.S("is_invalid_formular_name"));
                return false;
            }
            try
            {
                // The name is taken before FormularListSave, which may rewrite the combo item, and
                // it becomes the last-used form that RestoreStatus selects.
                string s = cbFormularName.Text;
                FormularListSave();
                Option.SetExport("FormularName", s);
                return FormularSave(s);
            }
            catch (System.Exception ex)
            {
                gc.DebugError(ex, "FormularSave");
            }
            return false;
        }
        //===============================
        private bool FormularSave(string sCurForm)
        {
            // All settings of one form share the category "frm:" plus the name and are written in
            // one call. Its filter selects rows with that dmName, with single quotes doubled for
            // the SQL literal.
            string sCategory = "frm:" + sCurForm;
            gc.DebugMsg(" FormularSave(" + sCurForm + ")");

            List<CDmSettingRow> rows = new List<CDmSettingRow>();

            // These "frm:" keys are the ones cbFormularName_SelectedIndexChanged reads back
            // through GetFormValue.
            rows.Add(new CDmSettingRow(sCategory, sCurForm, "frm:name"));
            rows.Add(new CDmSettingRow(sCategory, tbFormularStartRow.Text, "frm:start"));
            rows.Add(new CDmSettingRow(sCategory, tbFormularTemplate.Text, "frm:templ"));
            rows.Add(new CDmSettingRow(sCategory, cbFormularSheet.Text, "frm:sheet"));
            rows.Add(new CDmSettingRow(sCategory, cbColFrom.Text, "frm:cfrom"));
            rows.Add(new CDmSettingRow(sCategory, cbColTo.Text, "frm:cto"));

            int iNumRow = 0;
            bool isEmptyRow = true;
            string s;
            // Each non-empty layout cell is stored as letter:column with its 1-based layout row.
            // Column C of row 2 mapped to Name gives "C:Name" at position 2.
            foreach (DataGridViewRow dvgRow in dgv.Rows)
            {
                if (dvgRow.IsNewRow)
                    break;
                isEmptyRow = true;
                iNumRow++;
                foreach (DataGridViewColumn dvgCol in dgv.Columns)
                {
                    s = dm.GetCellValue(dvgRow, dvgCol.Name);
                    if (!string.IsNullOrEmpty(s))
                    {
                        isEmptyRow = false;
                        rows.Add(new CDmSettingRow(sCategory, dvgCol.Name + ":" + s, "frm:cell", iNumRow));
                    }
                }
            }
            // Only the last row's emptiness counts. Three rows with an empty third store 3 - 1 =
            // 2, while an empty middle row is still counted.
            if (isEmptyRow) iNumRow--;
            rows.Add(new CDmSettingRow(sCategory, iNumRow.ToString(), "frm:rows"));

            dbUtil.DmInsertToSystemTable(0, rows, "dmName = '" + sCategory.Replace("'", "''") + "'");

            return true;
        }

        private void cbFormularName_TextChanged(object sender, EventArgs e)
        {
            try
            {
                int i = cbFormularName.SelectedIndex;
            }
            catch (System.Exception ex)
            {
                gc.DebugError(ex, "cbFormularName_TextChanged");
            }
            
        }

        /// <summary>
        /// Handles both Add and Copy. Add puts the dm.VAL_NEW placeholder in the list and the text;
        /// FormularSave refuses it, so it cannot be saved until renamed.
        /// </summary>
        private void butFormularAdd_Click(object sender, EventArgs e)
        {
            string s = dm.VAL_NEW;
            // Copy appends "2" to the current name, so Report becomes Report2, registers it and
            // saves the current layout under it. If that name is already stored, it is only
            // selected.
            if (sender == butFormularCopy &&
                cbFormularName.Text != s)
            {
                s = cbFormularName.Text + "2";
                List<string> ss = new List<string>(dbUtil.DmGetFormNames());
                if (!ss.Contains(s))
                {
                    ss.Add(s);
                    dbUtil.DmSetFormNames(ss);
                    FormularSave(s);
                }
            }
            if (!cbFormularName.Items.Contains(s))
                cbFormularName.Items.Add(s);
            // Setting the text selects the entry, which reloads the settings stored under that
            // name through cbFormularName_SelectedIndexChanged.
            cbFormularName.Text = s;
        }

        private void butFormularRemove_Click(object sender, EventArgs e)
        {
            // Nothing is removed when nothing is selected (index -1).
            if (cbFormularName.SelectedIndex < 0)
                return;
            // The remaining list is written at once, which deletes the removed form's settings. An
            // emptied list gets the placeholder back through butFormularAdd_Click, called with
            // this button as sender so the Copy path is not taken.
            cbFormularName.Items.RemoveAt(cbFormularName.SelectedIndex);
            FormularListSave();

            if (cbFormularName.Items.Count == 0)
            {
                butFormularAdd_Click(sender, e);
            }
        }


        //==================================
        private string GetFormValue(DataTable dt, string strTitle)
        {
            // Returns dmValue of the first row whose dmCategory is "frm:" plus strTitle, or "" for
            // a null table or no match. Callers raise the start row and row count to at least 1.
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    if (su.Equals(dbUtil.GetValueStr(dr, "dmCategory"), "frm:" + strTitle))
                        return dbUtil.GetValueStr(dr, "dmValue");
                }
            }
            return "";
        }


        /// <summary>
        /// Loads the selected form into the page: start row, template, sheet, column range and
        /// layout cells. The index is kept for FormularListSave.
        /// </summary>
        private void cbFormularName_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_SelectedIndex = cbFormularName.SelectedIndex;
            gc.DebugMsg(" cbFormularName_SelectedIndexChanged "+ m_SelectedIndex.ToString());
            DataTable dt = dbUtil.DmGetForm(cbFormularName.Text);

            int iStart = su.String2Int(GetFormValue(dt, "start"));
            tbFormularStartRow.Text = Math.Max(1, iStart).ToString();

            tbFormularTemplate.Text = GetFormValue(dt, "templ");

            string s = GetFormValue(dt, "sheet");
            cbFormularSheet.Items.Clear();
            // The stored sheet becomes the only item until the next drop-down reads the real sheet
            // list.
            cbFormularSheet.Items.Add(s);
            cbFormularSheet.Text = s;

            cbColFrom.Text = GetFormValue(dt, "cfrom");
            cbColTo.Text = GetFormValue(dt, "cto");
            // From is applied before To, so the left end is fixed first and the right end then
            // grows or shrinks from there. The rows are cleared right after and rebuilt from the
            // stored cells.
            GenerateColumns(false);
            GenerateColumns(true);

            dgv.Rows.Clear();
            int iRows = su.String2Int(GetFormValue(dt, "rows"));
            if (iRows < 1) iRows = 1;
            // At least one row is added even when no count is stored.
            dgv.Rows.Add(iRows);

            // A null settings table leaves the grid empty.
            if (dt == null)
                return;

            int iRow = 0;
            foreach (DataGridViewRow dgvRow in dgv.Rows)
            {
                iRow++;
                foreach (DataRow dr in dt.Rows)
                {
                    if (su.Equals(dbUtil.GetValueStr(dr, "dmCategory"), "frm:cell"))
                    {
                        if (su.String2Int(dbUtil.GetValueStr(dr, "dmPos")) == iRow)
                        {
                            // array[0] is the column letter and array[1] the table column, as
                            // FormularSave(string) wrote them. A cell with an empty letter is
                            // skipped.
                            string[] array = su.String2Array(dbUtil.GetValueStr(dr, "dmValue"), ":", 2);
                            if (array[0].Length > 0)
                            {
                                dm.SetCellValue(dgvRow, array[0], array[1]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An empty DataError handler keeps the grid from showing its default error dialog, for
        /// example when a stored name is not among a combo column's items.
        /// </summary>
        private void dgv_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {

        }

        private void butFormularExport_Click(object sender, EventArgs e)
        {
            // The exchange file comes from su.GetFileName with the mcf extension.
            // Option.ExportFormFile points the ExpForm calls below at that file.
            string fn = su.GetFileName(this, true, "mcf", "", "Export");
            if (string.IsNullOrEmpty(fn))
                return;

            Option.ExportFormFile = fn;
            // The file's form list is reduced to the current form: every other listed form section
            // is removed, and the list is rewritten with this one name.
            List<string> ss = new List<string>();
            ss.Add(cbFormularName.Text);

            string s;
            foreach (string sFormularName in Option.ExpFormGetItems("ExportFormulars","Item"))
            {
                if (!ss.Contains(sFormularName))
                {
                    gc.DebugMsg(" Remove FORM " + sFormularName);
                    Option.ExpFormRemove("FORM:" + sFormularName);
                }
            }
            Option.ExpFormSetItems("ExportFormulars", "Item", ss.ToArray());



            //prepare to export current active form
            string sFormularName1 = cbFormularName.Text;
            string sKey = "FORM:" + sFormularName1;
            gc.DebugMsg(" FormularSave(" + sFormularName1 + ")");
            Cursor.Current = Cursors.WaitCursor;

            // The form's section is cleared first, so cells that are no longer mapped do not
            // remain.
            Option.ExpFormRemove(sKey);
            Option.ExpFormSet(sKey, "StartRow", tbFormularStartRow.Text);
            Option.ExpFormSet(sKey, "Template", tbFormularTemplate.Text);
            Option.ExpFormSet(sKey, "Sheet", cbFormularSheet.Text);
            Option.ExpFormSet(sKey, "ColFrom", cbColFrom.Text);
            Option.ExpFormSet(sKey, "ColTo", cbColTo.Text);

            int iRow = 0;
            bool isEmptyRow = true;
            // Cells are stored under keys cell_<letter>_<row>, such as cell_C_2. Rows follows the
            // same last-row rule as FormularSave(string).
            foreach (DataGridViewRow dvgRow in dgv.Rows)
            {
                if (dvgRow.IsNewRow)
                    break;
                isEmptyRow = true;
                iRow++;
                foreach (DataGridViewColumn dvgCol in dgv.Columns)
                {
                    s = dm.GetCellValue(dvgRow, dvgCol.Name);
                    if (!string.IsNullOrEmpty(s))
                    {
                        isEmptyRow = false;
                        Option.ExpFormSet(sKey, "cell_" + dvgCol.Name + "_" + iRow.ToString(), s);
                    }
                }
            }
            if (isEmptyRow) iRow--;
            Option.ExpFormSet(sKey, "Rows", iRow);

            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Reads one form from the exchange file into the page, using the keys written by
        /// butFormularExport_Click. The name is added to the list and the form is then stored in
        /// the database with FormularSave(string).
        /// </summary>
        private void ImportFormular(string sCurForm)
        {
            string sKey = "FORM:" + sCurForm;

            if (!cbFormularName.Items.Contains(sCurForm))
                cbFormularName.Items.Add(sCurForm);
            cbFormularName.Text = sCurForm;

            int iStart = Option.ExpFormGetInt(sKey, "StartRow");
            tbFormularStartRow.Text = Math.Max(1, iStart).ToString();

            tbFormularTemplate.Text = Option.ExpFormGet(sKey, "Template");

            string s1 = Option.ExpFormGet(sKey, "Sheet");
            cbFormularSheet.Items.Clear();
            cbFormularSheet.Items.Add(s1);
            cbFormularSheet.Text = s1;

            cbColFrom.Text = Option.ExpFormGet(sKey, "ColFrom");
            cbColTo.Text = Option.ExpFormGet(sKey, "ColTo");
            GenerateColumns(false);
            GenerateColumns(true);

            dgv.Rows.Clear();
            int iRows = Option.ExpFormGetInt(sKey, "Rows");
            if (iRows < 1)
                iRows = 1;

            dgv.Rows.Add(iRows);

            int iRow = 0;
            // Grid rows are numbered from 1 and each column letter is looked up, so only cells
            // inside the current column range are read back.
            foreach (DataGridViewRow dgvRow in dgv.Rows)
            {
                iRow++;
                foreach (DataGridViewColumn dgvCol in dgv.Columns)
                {
                    s1 = Option.ExpFormGet(sKey, "cell_" + dgvCol.Name + "_" + iRow.ToString());
                    if (!string.IsNullOrEmpty(s1))
                    {
                        dm.SetCellValue(dgvRow, dgvCol.Name, s1);
                    }
                }
            }
            FormularSave(sCurForm);
        }

        private void butFormularImport_Click(object sender, EventArgs e)
        {
            // Every form listed in the file is imported in turn. Each is loaded onto the page as
            // it goes, so the last one listed stays shown.
            string fn = su.GetFileName(this, false, "mcf", "", "Import");
            if (string.IsNullOrEmpty(fn))
                return;
            Cursor.Current = Cursors.WaitCursor;

            Option.ExportFormFile = fn;

            List<string> ss = new List<string>(Option.ExpFormGetItems("ExportFormulars", "Item"));

            foreach (string sCurForm in ss)
            {
                ImportFormular(sCurForm);
            }

            Cursor.Current = Cursors.Default;

        }


        //==========================================
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container, which holds the tooltip, along with the form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        //=========================================
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportForm));
            this.butCancel = new Button();
            this.butOk = new Button();
            this.tabs = new TabControl();
            this.tabExcel = new TabPage();
            this.label6 = new Label();
            this.tbExcelStartRow = new TextBox();
            this.chbExcelAllAsText = new CheckBox();
            this.label2 = new Label();
            this.cbExcelSheet = new ComboBox();
            this.tabFormular = new TabPage();
            this.cbColTo = new ComboBox();
            this.cbColFrom = new ComboBox();
            this.labelColumns = new Label();
            this.label5 = new Label();
            this.tbFormularStartRow = new TextBox();
            this.dgv = new DataGridView();
            this.label7 = new Label();
            this.labelTemplate = new Label();
            this.label3 = new Label();
            this.cbFormularSheet = new ComboBox();
            this.butFormularRemove = new Button();
            this.butFormularSave = new Button();
            this.butFormularCopy = new Button();
            this.butFormularImport = new Button();
            this.butFormularExport = new Button();
            this.butFormularAdd = new Button();
            this.butFormularFile = new Button();
            this.cbFormularName = new ComboBox();
            this.tbFormularTemplate = new TextBox();
            this.tabText = new TabPage();
            this.cbTextDelimiter = new ComboBox();
            this.chbTextHeader = new CheckBox();
            this.label1 = new Label();
            this.tabXml = new TabPage();
            this.chbXmlSchema = new CheckBox();
            this.gbFrom = new GroupBox();
            this.chbInsert = new CheckBox();
            this.rbFilter = new RadioButton();
            this.rbAll = new RadioButton();
            this.rbSelected = new RadioButton();
            this.tbTable = new TextBox();
            this.gbTo = new GroupBox();
            this.chbOpenAfterExport = new CheckBox();
            this.butFile = new Button();
            this.tbFile = new TextBox();
            this.cbType = new ComboBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tabs.SuspendLayout();
            this.tabExcel.SuspendLayout();
            this.tabFormular.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv)).BeginInit();
            this.tabText.SuspendLayout();
            this.tabXml.SuspendLayout();
            this.gbFrom.SuspendLayout();
            this.gbTo.SuspendLayout();
            this.SuspendLayout();
            // 
            // butCancel
            // 
            resources.ApplyResources(this.butCancel, "butCancel");
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.Image = global::lantara.datamngr.Properties.Resources.imageCancel;
            this.butCancel.Name = "butCancel";
            this.butCancel.UseVisualStyleBackColor = true;
            // 
            // butOk
            // 
            resources.ApplyResources(this.butOk, "butOk");
            this.butOk.Image = global::lantara.datamngr.Properties.Resources.imageOk;
            this.butOk.Name = "butOk";
            this.butOk.UseVisualStyleBackColor = true;
            this.butOk.Click += new System.EventHandler(this.butOk_Click);
            // 
            // tabs
            // 
            resources.ApplyResources(this.tabs, "tabs");
            this.tabs.Controls.Add(this.tabExcel);
            this.tabs.Controls.Add(this.tabFormular);
            this.tabs.Controls.Add(this.tabText);
            this.tabs.Controls.Add(this.tabXml);
            this.tabs.Name = "tabs";
            this.tabs.SelectedIndex = 0;
            // 
            // tabExcel
            // 
            this.tabExcel.Controls.Add(this.label6);
            this.tabExcel.Controls.Add(this.tbExcelStartRow);
            this.tabExcel.Controls.Add(this.chbExcelAllAsText);
            this.tabExcel.Controls.Add(this.label2);
            this.tabExcel.Controls.Add(this.cbExcelSheet);
            resources.ApplyResources(this.tabExcel, "tabExcel");
            this.tabExcel.Name = "tabExcel";
            this.tabExcel.UseVisualStyleBackColor = true;
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // tbExcelStartRow
            // 
            resources.ApplyResources(this.tbExcelStartRow, "tbExcelStartRow");
            this.tbExcelStartRow.Name = "tbExcelStartRow";
            // 
            // chbExcelAllAsText
            // 
            resources.ApplyResources(this.chbExcelAllAsText, "chbExcelAllAsText");
            this.chbExcelAllAsText.Name = "chbExcelAllAsText";
            this.chbExcelAllAsText.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // cbExcelSheet
            // 
            this.cbExcelSheet.FormattingEnabled = true;
            resources.ApplyResources(this.cbExcelSheet, "cbExcelSheet");
            this.cbExcelSheet.Name = "cbExcelSheet";
            this.cbExcelSheet.SelectedIndexChanged += new System.EventHandler(this.cbType_SelectedIndexChanged);
            this.cbExcelSheet.DropDown += new System.EventHandler(this.cbExcelSheet_DropDown);
            // 
            // tabFormular
            // 
            this.tabFormular.Controls.Add(this.cbColTo);
            this.tabFormular.Controls.Add(this.cbColFrom);
            this.tabFormular.Controls.Add(this.labelColumns);
            this.tabFormular.Controls.Add(this.label5);
            this.tabFormular.Controls.Add(this.tbFormularStartRow);
            this.tabFormular.Controls.Add(this.dgv);
            this.tabFormular.Controls.Add(this.label7);
            this.tabFormular.Controls.Add(this.labelTemplate);
            this.tabFormular.Controls.Add(this.label3);
            this.tabFormular.Controls.Add(this.cbFormularSheet);
            this.tabFormular.Controls.Add(this.butFormularRemove);
            this.tabFormular.Controls.Add(this.butFormularSave);
            this.tabFormular.Controls.Add(this.butFormularCopy);
            this.tabFormular.Controls.Add(this.butFormularImport);
            this.tabFormular.Controls.Add(this.butFormularExport);
            this.tabFormular.Controls.Add(this.butFormularAdd);
            this.tabFormular.Controls.Add(this.butFormularFile);
            this.tabFormular.Controls.Add(this.cbFormularName);
            this.tabFormular.Controls.Add(this.tbFormularTemplate);
            resources.ApplyResources(this.tabFormular, "tabFormular");
            this.tabFormular.Name = "tabFormular";
            this.tabFormular.UseVisualStyleBackColor = true;
            // 
            // cbColTo
            // 
            this.cbColTo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbColTo.FormattingEnabled = true;
            resources.ApplyResources(this.cbColTo, "cbColTo");
            this.cbColTo.Name = "cbColTo";
            this.toolTip1.SetToolTip(this.cbColTo, resources.GetString("cbColTo.ToolTip"));
            this.cbColTo.SelectedIndexChanged += new System.EventHandler(this.cbColTo_SelectedIndexChanged);
            // 
            // cbColFrom
            // 
            this.cbColFrom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbColFrom.FormattingEnabled = true;
            resources.ApplyResources(this.cbColFrom, "cbColFrom");
            this.cbColFrom.Name = "cbColFrom";
            this.toolTip1.SetToolTip(this.cbColFrom, resources.GetString("cbColFrom.ToolTip"));
            this.cbColFrom.SelectedIndexChanged += new System.EventHandler(this.cbColFrom_SelectedIndexChanged);
            // 
            // labelColumns
            // 
            resources.ApplyResources(this.labelColumns, "labelColumns");
            this.labelColumns.Name = "labelColumns";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // tbFormularStartRow
            // 
            resources.ApplyResources(this.tbFormularStartRow, "tbFormularStartRow");
            this.tbFormularStartRow.Name = "tbFormularStartRow";
            // 
            // dgv
            // 
            resources.ApplyResources(this.dgv, "dgv");
            this.dgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv.Name = "dgv";
            this.dgv.ShowCellErrors = false;
            this.dgv.ShowCellToolTips = false;
            this.dgv.ShowRowErrors = false;
            this.dgv.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgv_DataError);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // labelTemplate
            // 
            resources.ApplyResources(this.labelTemplate, "labelTemplate");
            this.labelTemplate.Name = "labelTemplate";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // cbFormularSheet
            // 
            this.cbFormularSheet.FormattingEnabled = true;
            resources.ApplyResources(this.cbFormularSheet, "cbFormularSheet");
            this.cbFormularSheet.Name = "cbFormularSheet";
            this.cbFormularSheet.DropDown += new System.EventHandler(this.cbFormularSheet_DropDown);
            // 
            // butFormularRemove
            // 
            resources.ApplyResources(this.butFormularRemove, "butFormularRemove");
            this.butFormularRemove.Name = "butFormularRemove";
            this.toolTip1.SetToolTip(this.butFormularRemove, resources.GetString("butFormularRemove.ToolTip"));
            this.butFormularRemove.UseVisualStyleBackColor = true;
            this.butFormularRemove.Click += new System.EventHandler(this.butFormularRemove_Click);
            // 
            // butFormularSave
            // 
            resources.ApplyResources(this.butFormularSave, "butFormularSave");
            this.butFormularSave.Name = "butFormularSave";
            this.toolTip1.SetToolTip(this.butFormularSave, resources.GetString("butFormularSave.ToolTip"));
            this.butFormularSave.UseVisualStyleBackColor = true;
            this.butFormularSave.Click += new System.EventHandler(this.butFormularSave_Click);
            // 
            // butFormularCopy
            // 
            resources.ApplyResources(this.butFormularCopy, "butFormularCopy");
            this.butFormularCopy.Name = "butFormularCopy";
            this.toolTip1.SetToolTip(this.butFormularCopy, resources.GetString("butFormularCopy.ToolTip"));
            this.butFormularCopy.UseVisualStyleBackColor = true;
            this.butFormularCopy.Click += new System.EventHandler(this.butFormularAdd_Click);
            // 
            // butFormularImport
            // 
            resources.ApplyResources(this.butFormularImport, "butFormularImport");
            this.butFormularImport.Name = "butFormularImport";
            this.toolTip1.SetToolTip(this.butFormularImport, resources.GetString("butFormularImport.ToolTip"));
            this.butFormularImport.UseVisualStyleBackColor = true;
            this.butFormularImport.Click += new System.EventHandler(this.butFormularImport_Click);
            // 
            // butFormularExport
            // 
            resources.ApplyResources(this.butFormularExport, "butFormularExport");
            this.butFormularExport.Name = "butFormularExport";
            this.toolTip1.SetToolTip(this.butFormularExport, resources.GetString("butFormularExport.ToolTip"));
            this.butFormularExport.UseVisualStyleBackColor = true;
            this.butFormularExport.Click += new System.EventHandler(this.butFormularExport_Click);
            // 
            // butFormularAdd
            // 
            resources.ApplyResources(this.butFormularAdd, "butFormularAdd");
            this.butFormularAdd.Name = "butFormularAdd";
            this.toolTip1.SetToolTip(this.butFormularAdd, resources.GetString("butFormularAdd.ToolTip"));
            this.butFormularAdd.UseVisualStyleBackColor = true;
            this.butFormularAdd.Click += new System.EventHandler(this.butFormularAdd_Click);
            // 
            // butFormularFile
            // 
            resources.ApplyResources(this.butFormularFile, "butFormularFile");
            this.butFormularFile.Name = "butFormularFile";
            this.toolTip1.SetToolTip(this.butFormularFile, resources.GetString("butFormularFile.ToolTip"));
            this.butFormularFile.UseVisualStyleBackColor = true;
            this.butFormularFile.Click += new System.EventHandler(this.butFile_Click);
            // 
            // cbFormularName
            // 
            this.cbFormularName.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            resources.ApplyResources(this.cbFormularName, "cbFormularName");
            this.cbFormularName.Name = "cbFormularName";
            this.cbFormularName.Sorted = true;
            this.cbFormularName.SelectedIndexChanged += new System.EventHandler(this.cbFormularName_SelectedIndexChanged);
            this.cbFormularName.TextChanged += new System.EventHandler(this.cbFormularName_TextChanged);
            // 
            // tbFormularTemplate
            // 
            resources.ApplyResources(this.tbFormularTemplate, "tbFormularTemplate");
            this.tbFormularTemplate.Name = "tbFormularTemplate";
            // 
            // tabText
            // 
            this.tabText.Controls.Add(this.cbTextDelimiter);
            this.tabText.Controls.Add(this.chbTextHeader);
            this.tabText.Controls.Add(this.label1);
            resources.ApplyResources(this.tabText, "tabText");
            this.tabText.Name = "tabText";
            this.tabText.UseVisualStyleBackColor = true;
            // 
            // cbTextDelimiter
            // 
            this.cbTextDelimiter.FormattingEnabled = true;
            this.cbTextDelimiter.Items.AddRange(new object[] {
            resources.GetString("cbTextDelimiter.Items"),
            resources.GetString("cbTextDelimiter.Items1"),
            resources.GetString("cbTextDelimiter.Items2"),
            resources.GetString("cbTextDelimiter.Items3")});
            resources.ApplyResources(this.cbTextDelimiter, "cbTextDelimiter");
            this.cbTextDelimiter.Name = "cbTextDelimiter";
            // 
            // chbTextHeader
            // 
            resources.ApplyResources(this.chbTextHeader, "chbTextHeader");
            this.chbTextHeader.Checked = true;
            this.chbTextHeader.CheckState = CheckState.Checked;
            this.chbTextHeader.Name = "chbTextHeader";
            this.chbTextHeader.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // tabXml
            // 
            this.tabXml.Controls.Add(this.chbXmlSchema);
            resources.ApplyResources(this.tabXml, "tabXml");
            this.tabXml.Name = "tabXml";
            this.tabXml.UseVisualStyleBackColor = true;
            // 
            // chbXmlSchema
            // 
            resources.ApplyResources(this.chbXmlSchema, "chbXmlSchema");
            this.chbXmlSchema.Checked = true;
            this.chbXmlSchema.CheckState = CheckState.Checked;
            this.chbXmlSchema.Name = "chbXmlSchema";
            this.chbXmlSchema.UseVisualStyleBackColor = true;
            // 
            // gbFrom
            // 
            resources.ApplyResources(this.gbFrom, "gbFrom");
            this.gbFrom.Controls.Add(this.chbInsert);
            this.gbFrom.Controls.Add(this.rbFilter);
            this.gbFrom.Controls.Add(this.rbAll);
            this.gbFrom.Controls.Add(this.rbSelected);
            this.gbFrom.Controls.Add(this.tbTable);
            this.gbFrom.Name = "gbFrom";
            this.gbFrom.TabStop = false;
            // 
            // chbInsert
            // 
            resources.ApplyResources(this.chbInsert, "chbInsert");
            this.chbInsert.Name = "chbInsert";
            this.toolTip1.SetToolTip(this.chbInsert, resources.GetString("chbInsert.ToolTip"));
            this.chbInsert.UseVisualStyleBackColor = true;
            // 
            // rbFilter
            // 
            resources.ApplyResources(this.rbFilter, "rbFilter");
            this.rbFilter.Name = "rbFilter";
            this.rbFilter.TabStop = true;
            this.rbFilter.UseVisualStyleBackColor = true;
            // 
            // rbAll
            // 
            resources.ApplyResources(this.rbAll, "rbAll");
            this.rbAll.Name = "rbAll";
            this.rbAll.TabStop = true;
            this.rbAll.UseVisualStyleBackColor = true;
            // 
            // rbSelected
            // 
            resources.ApplyResources(this.rbSelected, "rbSelected");
            this.rbSelected.Name = "rbSelected";
            this.rbSelected.TabStop = true;
            this.rbSelected.UseVisualStyleBackColor = true;
            // 
            // tbTable
            // 
            resources.ApplyResources(this.tbTable, "tbTable");
            this.tbTable.Name = "tbTable";
            this.tbTable.ReadOnly = true;
            // 
            // gbTo
            // 
            resources.ApplyResources(this.gbTo, "gbTo");
            this.gbTo.Controls.Add(this.chbOpenAfterExport);
            this.gbTo.Controls.Add(this.butFile);
            this.gbTo.Controls.Add(this.tbFile);
            this.gbTo.Controls.Add(this.cbType);
            this.gbTo.Controls.Add(this.tabs);
            this.gbTo.Name = "gbTo";
            this.gbTo.TabStop = false;
            // 
            // chbOpenAfterExport
            // 
            resources.ApplyResources(this.chbOpenAfterExport, "chbOpenAfterExport");
            this.chbOpenAfterExport.Checked = true;
            this.chbOpenAfterExport.CheckState = CheckState.Checked;
            this.chbOpenAfterExport.Name = "chbOpenAfterExport";
            this.chbOpenAfterExport.UseVisualStyleBackColor = true;
            // 
            // butFile
            // 
            resources.ApplyResources(this.butFile, "butFile");
            this.butFile.Name = "butFile";
            this.toolTip1.SetToolTip(this.butFile, resources.GetString("butFile.ToolTip"));
            this.butFile.UseVisualStyleBackColor = true;
            this.butFile.Click += new System.EventHandler(this.butFile_Click);
            // 
            // tbFile
            // 
            resources.ApplyResources(this.tbFile, "tbFile");
            this.tbFile.Name = "tbFile";
            this.tbFile.TextChanged += new System.EventHandler(this.tbFile_TextChanged);
            // 
            // cbType
            // 
            this.cbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbType.FormattingEnabled = true;
            resources.ApplyResources(this.cbType, "cbType");
            this.cbType.Name = "cbType";
            this.cbType.SelectedIndexChanged += new System.EventHandler(this.cbType_SelectedIndexChanged);
            // 
            // ExportForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.butCancel;
            this.Controls.Add(this.gbTo);
            this.Controls.Add(this.gbFrom);
            this.Controls.Add(this.butCancel);
            this.Controls.Add(this.butOk);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExportForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.ExportForm_Load);
            this.tabs.ResumeLayout(false);
            this.tabExcel.ResumeLayout(false);
            this.tabExcel.PerformLayout();
            this.tabFormular.ResumeLayout(false);
            this.tabFormular.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv)).EndInit();
            this.tabText.ResumeLayout(false);
            this.tabText.PerformLayout();
            this.tabXml.ResumeLayout(false);
            this.tabXml.PerformLayout();
            this.gbFrom.ResumeLayout(false);
            this.gbFrom.PerformLayout();
            this.gbTo.ResumeLayout(false);
            this.gbTo.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components;
        private Button butCancel;
        private Button butOk;
        /// <summary>
        /// Holds only the page of the chosen format. The constructor removes all four pages and
        /// cbType_SelectedIndexChanged puts one back.
        /// </summary>
        private TabControl tabs;
        private TabPage tabExcel;
        private TabPage tabFormular;
        private GroupBox gbFrom;
        private TabPage tabText;
        private GroupBox gbTo;
        /// <summary>
        /// Items are ComboItem objects whose value is a TabPage. The saved Type setting is an index
        /// into this list.
        /// </summary>
        private ComboBox cbType;
        /// <summary>
        /// Target on export and source on import. Its text also selects the workbook that
        /// cbExcelSheet lists.
        /// </summary>
        private TextBox tbFile;
        private Button butFile;
        private CheckBox chbTextHeader;
        private Label label1;
        private RadioButton rbAll;
        private RadioButton rbSelected;
        private TextBox tbTable;
        private Label label2;
        private ComboBox cbExcelSheet;
        private CheckBox chbExcelAllAsText;
        private Button butFormularFile;
        /// <summary>
        /// Sorted list of stored form names. A typed name replaces the entry at m_SelectedIndex
        /// when the form is saved.
        /// </summary>
        private ComboBox cbFormularName;
        private TextBox tbFormularTemplate;
        private Label label3;
        private ComboBox cbFormularSheet;
        /// <summary>
        /// Layout grid: columns are Excel letters, rows are the sheet rows of one record, and each
        /// cell names a table column.
        /// </summary>
        private DataGridView dgv;
        private Label labelTemplate;
        private Label label6;
        private TextBox tbExcelStartRow;
        private Label label5;
        private TextBox tbFormularStartRow;
        private Label label7;
        /// <summary>
        /// Index into the 104 letters, with the To column included in the range. A change resizes
        /// the right end of dgv.
        /// </summary>
        private ComboBox cbColTo;
        /// <summary>
        /// Index into the same letters. A change resizes the left end of dgv once cbColTo has an
        /// index above 0.
        /// </summary>
        private ComboBox cbColFrom;
        private Label labelColumns;
        private TabPage tabXml;
        private CheckBox chbXmlSchema;
        private RadioButton rbFilter;
        private ComboBox cbTextDelimiter;
        private CheckBox chbOpenAfterExport;
        private CheckBox chbInsert;
        private Button butFormularRemove;
        private Button butFormularAdd;
        private Button butFormularSave;
        private Button butFormularCopy;
        private System.Windows.Forms.ToolTip toolTip1;
        private Button butFormularExport;
        private Button butFormularImport;
    }
}
