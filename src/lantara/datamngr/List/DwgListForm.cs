/*
 * Shows every row of the drawing table in a grid so the user can edit paths, names and
 * descriptions, browse for a file, mass-replace a path fragment, or drop drawings that nothing
 * references, and only writes to the database when OK is clicked. Init fills the grid and, when a
 * table name was given, hides rows whose id that table does not reference; replace, repair and
 * save all skip hidden rows. Replace records each fragment pair in mapReplace and repair queues
 * ids in m_dwgIdsToRemove, changing only the grid. butOk_Click then deletes the queued rows,
 * updates each visible row, and finally applies the recorded pairs to the system path entries.
 * SetStatus colors a path red whenever the file it names cannot be found.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;
using lantara.datamngr.Properties;
using System.Data;

namespace lantara.datamngr.List
{
    public class DwgListForm : Form
    {
        /// <summary>
        /// Table whose drawing-id column limits which rows stay visible; null or empty leaves every
        /// row visible.
        /// </summary>
        string m_strTable;
        /// <summary>
        /// Ids of rows dropped by repair; they leave the grid at once but are deleted from the
        /// drawing table only in butOk_Click.
        /// </summary>
        List<string> m_dwgIdsToRemove = new List<string>();
        /// <summary>
        /// Old-to-new path fragments from each replace; repeating an old fragment overwrites its
        /// new value rather than adding a second entry.
        /// </summary>
        Dictionary<string, string> mapReplace = new Dictionary<string, string>();

        /// <summary>
        /// m_strTable must be stored before Init runs, because Init reads it to decide which rows
        /// to hide.
        /// </summary>
        public DwgListForm(string strTable)
        {
            m_strTable = strTable;
            gc.SetLanguage();
            InitializeComponent();
            Init();
        }

        /// <summary>
        /// A null result from the drawing table leaves the grid empty. Otherwise the distinct ids
        /// in the filter table's drawing-id column are collected first, so each grid row can be
        /// tested against them as it is added.
        /// </summary>
        void Init()
        {
            butReplace.Refresh();
            butRepair.Refresh();

            Option.RestoreWindowStatus(this, "DwgListForm");
            DataTable table = dbUtil.SqlGetDataFromTable(
                dbUtil.DmTableDwg);
            if (table == null)
                return;

            DataTable tableRef = null;
            List<int> dwgIds = new List<int>();
            if (!string.IsNullOrEmpty(m_strTable))
            {
                tableRef = dbUtil.DmGetData(m_strTable, dbUtil.DmColumnDwgId, "", "");
                if (tableRef != null)
                {
                    int id;
                    foreach (DataRow dr in tableRef.Rows)
                    {
                        id = su.String2Int(dbUtil.GetValueStr(dr, dbUtil.DmColumnDwgId));
                        // Duplicates are dropped, e.g. referencing rows with ids 3, 3, 7 give {3,
                        // 7}, and a grid row with id 5 is then hidden.
                        if (!dwgIds.Contains(id))
                        {
                            dwgIds.Add(id);
                            gc.DebugMsg("DWG id=" + id);
                        }
                    }
                }
            }
            
            int pos;
            string dwgPath;
            string strId;
            foreach (DataRow dr in table.Rows)
            {
                pos = dgv.Rows.Add();
                strId = dbUtil.GetValueStr(dr, dbUtil.DmColumnId);
                dgv.Rows[pos].Cells[colId.Name].Value = strId;
                dwgPath = dbUtil.GetValueStr(dr, "dwgPath");
                dgv.Rows[pos].Cells[colPath.Name].Value = dwgPath;
                // SetStatus reads the path cell, so it has to run after that cell is filled.
                SetStatus(dgv.Rows[pos]);
                dgv.Rows[pos].Cells[colName.Name].Value = dbUtil.GetValueStr(dr, "dwgName");
                dgv.Rows[pos].Cells[colDesc.Name].Value = dbUtil.GetValueStr(dr, "dmDesc");
                dgv.Rows[pos].Cells[colVersion.Name].Value = su.GetVersion(dwgPath);
                dgv.Rows[pos].Cells[colButBrowse.DisplayIndex].Value = Resources.imageDWG;

                // Ids are compared as integers through su.String2Int, because the grid cell holds
                // the id as a string.
                if (!string.IsNullOrEmpty(m_strTable) && !dwgIds.Contains(su.String2Int(strId)))
                    dgv.Rows[pos].Visible = false;
            }
        }

        /// <summary>
        /// Window state is saved first, then queued deletions run, then visible rows are updated,
        /// then system paths are rewritten. An exception is logged and skips the remaining steps;
        /// the cursor is still reset.
        /// </summary>
        void butOk_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                Option.SaveWindowStatus(this, "DwgListForm");
                
                foreach (string strId in m_dwgIdsToRemove)
                    dbUtil.DmDeleteRows(dbUtil.DmTableDwg, dbUtil.DmColumnId + "=" + strId);

                String strSql;
                string strValue;
                foreach (DataGridViewRow dr in dgv.Rows)
                {
                    if (!dr.Visible)
                        continue;
                    // Single quotes are doubled so the value fits inside a SQL string literal,
                    // e.g. O'Neil becomes O''Neil.
                    strValue = dr.Cells[colPath.Name].Value.ToString().Replace("'", "''");
                    strSql = "dwgPath='" + strValue + "'" + ",";

                    strValue = dr.Cells[colName.Name].Value.ToString().Replace("'", "''");
                    strSql += "dwgName='" + strValue + "'" + ",";

                    strValue = dr.Cells[colDesc.Name].Value.ToString().Replace("'", "''");
                    strSql += "dmDesc='" + strValue + "'";

                    dbUtil.DmUpdateValues(
                        dbUtil.DmTableDwg,
                        strSql,
                        dbUtil.DmColumnId + "=" + dr.Cells[colId.Name].Value);
                }
                // Runs after the row updates; it touches only system entries and does nothing when
                // no replace was made.
                ReplaceSystemPaths();
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "butOk_Click");
            }
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Reads the system entries with category file and name path, skipping values shorter than
        /// 2 characters. Each recorded pair whose old fragment occurs in the value is applied and
        /// written back at once, so a later pair sees the result of an earlier one. For example,
        /// C:\old\x with the pair C:\old to D:\new becomes D:\new\x.
        /// </summary>
        void ReplaceSystemPaths()
        {
            if (mapReplace.Count == 0)
                return;
            try
            {
                string strSql = "dmCategory = 'file' AND dmName = 'path'";
                DataTable table = dbUtil.DmGetSystemData(strSql);
                if (table == null)
                    return;
                string value;
                string strId;
                foreach (DataRow dr in table.Rows)
                {
                    value = dbUtil.GetValueStr(dr, "dmValue");
                    strId = dbUtil.GetValueStr(dr, dbUtil.DmColumnId);
                    if (value.Length < 2)
                        continue;
                    foreach (KeyValuePair<string, string> pair in mapReplace)
                    {
                        if (!value.Contains(pair.Key))
                            continue;
                        value = value.Replace(pair.Key, pair.Value);
                        strSql = "dmValue='" + value.Replace("'", "''") + "'";
                        dbUtil.DmUpdateValues(
                            dbUtil.DmTableSystem,
                            strSql,
                            dbUtil.DmColumnId + "=" + strId);
                    }
                }
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "ReplaceSystemPaths");
            }
        }

        /// <summary>
        /// Both the old and the new fragment start as the current row's path; ReplaceForm.Replace
        /// edits them through ref, and a false return cancels. The pair is recorded and then
        /// applied to every visible path cell, with each row's status refreshed.
        /// </summary>
        void butReplace_Click(object sender, EventArgs e)
        {
            string str = "";
            string str2 = "";
            if (dgv.CurrentRow != null)
            {
                str = dgv.CurrentRow.Cells[colPath.Name].Value.ToString();
                str2 = str;
            }

            if (!ReplaceForm.Replace(this, ref str, ref str2))
                return;

            if (mapReplace.ContainsKey(str))
                mapReplace[str] = str2;
            else
                mapReplace.Add(str, str2);

            string strPath;
            foreach (DataGridViewRow dr in dgv.Rows)
            {
                if (!dr.Visible)
                    continue;
                strPath = dr.Cells[colPath.Name].Value.ToString();
                dr.Cells[colPath.Name].Value = su.Replace(strPath, str, str2);
                SetStatus(dr);
            }
        }

        /// <summary>
        /// An xref path counts as present only when both its master file and its xref file exist;
        /// any other path is checked directly.
        /// </summary>
        void SetStatus(DataGridViewRow dr)
        {
            string strPath = dr.Cells[colPath.Name].Value.ToString();
            bool bExist = false;
            if (acad.IsXrefPath(strPath))
                bExist = File.Exists(acad.GetValidPathMaster(strPath)) && File.Exists(acad.GetValidPathXref(strPath));
            else
                bExist = File.Exists(strPath);

            if (bExist)
                dr.Cells[colPath.Name].Style.ForeColor = SystemColors.ControlText;
            else
                dr.Cells[colPath.Name].Style.ForeColor = Color.Red;
        }

        /// <summary>
        /// The file check is repeated only when the edited cell is the path column.
        /// </summary>
        void dgv_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            int iRow = e.RowIndex;
            if (colPath.Index == e.ColumnIndex)
                SetStatus(dgv.Rows[iRow]);
        }

        /// <summary>
        /// Handling DataError, even with an empty body, keeps DataGridView from showing its default
        /// error dialog.
        /// </summary>
        void dgv_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {

        }

        void dgv_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks report index -1 and are ignored.
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;

            int iRow = e.RowIndex;
            try
            {
                if (colButBrowse.Index == e.ColumnIndex)
                {
                    // The dialog opens on the row's current path; on OK the path and the name
                    // taken from the chosen file replace the row's values.
                    OpenFileDialog opnFileDialog = new OpenFileDialog();
                    su.AddCustomPlaces(opnFileDialog);
                    opnFileDialog.DefaultExt = "dwg";
                    opnFileDialog.CheckFileExists = true;
                    opnFileDialog.CheckPathExists = true;
                    opnFileDialog.Multiselect = false;
                    opnFileDialog.FileName = dgv.Rows[iRow].Cells[colPath.Name].Value.ToString();
                    opnFileDialog.RestoreDirectory = true;
                    opnFileDialog.Title = "Select DWG File";
                    opnFileDialog.Filter = "AutoCAD DWG (*.dwg)" + "|*.dwg" + "||";
                    if (opnFileDialog.ShowDialog(this) != DialogResult.OK)
                        return;
                    if (string.IsNullOrEmpty(opnFileDialog.FileName))
                        return;

                    dgv.Rows[iRow].Cells[colPath.Name].Value = opnFileDialog.FileName;
                    dgv.Rows[iRow].Cells[colName.Name].Value = su.GetFileNameWithoutExtension(opnFileDialog.FileName);
                }
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "CellClick");
            }
        }

        /// <summary>
        /// For each visible row, every table that has the drawing-id column is checked for a row
        /// with that id, and the search stops at the first match. Rows with no match are queued for
        /// deletion and removed from the grid after the loop, because removing rows while
        /// enumerating dgv.Rows would change the collection being walked.
        /// </summary>
        void butRepair_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                string strDwgId;
                List<DataGridViewRow> toDelete = new List<DataGridViewRow>();
                List< string> tableList = dbUtil.GetTableListWithColumns(
                    new string[] { dbUtil.DmColumnDwgId});
                bool bFound;
                string strSql;
                foreach (DataGridViewRow dr in dgv.Rows)
                {
                    if (!dr.Visible)
                        continue;
                    strDwgId = dm.GetCellValue(dr, colId.Name);
                    // The id is inserted unquoted, so the match is numeric.
                    strSql = dbUtil.DmColumnDwgId + " = " + strDwgId;

                    bFound = false;
                    foreach (string strTable in tableList)
                    {
                        if (dbUtil.SqlGetRowsCount(strTable, strSql) > 0L)
                        {
                            bFound = true;
                            break;
                        }
                    }

                    if (!bFound)
                    {
                        m_dwgIdsToRemove.Add(strDwgId);
                        toDelete.Add(dr);
                    }
                }

                foreach (DataGridViewRow dr in toDelete)
                    dgv.Rows.Remove(dr);
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "butRepair_Click");
            }
            Cursor.Current = Cursors.Default;
        }

        void butSaveAs_Click(object sender, EventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// butOk and butCancel carry a DialogResult, so clicking either one closes the dialog when
        /// it is shown modally.
        /// </summary>
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(DwgListForm));
            this.dgv = new System.Windows.Forms.DataGridView();
            this.butCancel = new System.Windows.Forms.Button();
            this.butOk = new System.Windows.Forms.Button();
            this.butReplace = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.butRepair = new System.Windows.Forms.Button();
            this.butSaveAs = new System.Windows.Forms.Button();
            this.colId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPath = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colButBrowse = new System.Windows.Forms.DataGridViewImageColumn();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colVersion = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDesc = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgv)).BeginInit();
            this.SuspendLayout();
            // 
            // dgv
            // 
            this.dgv.AllowUserToAddRows = false;
            this.dgv.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.dgv, "dgv");
            this.dgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colId,
            this.colPath,
            this.colButBrowse,
            this.colName,
            this.colVersion,
            this.colDesc});
            this.dgv.MultiSelect = false;
            this.dgv.Name = "dgv";
            this.dgv.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dgv.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_CellClick);
            this.dgv.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_CellEndEdit);
            this.dgv.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgv_DataError);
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
            this.butOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.butOk.Image = global::lantara.datamngr.Properties.Resources.imageOk;
            this.butOk.Name = "butOk";
            this.butOk.UseVisualStyleBackColor = true;
            this.butOk.Click += new System.EventHandler(this.butOk_Click);
            // 
            // butReplace
            // 
            resources.ApplyResources(this.butReplace, "butReplace");
            this.butReplace.Name = "butReplace";
            this.toolTip1.SetToolTip(this.butReplace, resources.GetString("butReplace.ToolTip"));
            this.butReplace.UseVisualStyleBackColor = true;
            this.butReplace.Click += new System.EventHandler(this.butReplace_Click);
            // 
            // butRepair
            // 
            resources.ApplyResources(this.butRepair, "butRepair");
            this.butRepair.Name = "butRepair";
            this.toolTip1.SetToolTip(this.butRepair, resources.GetString("butRepair.ToolTip"));
            this.butRepair.UseVisualStyleBackColor = true;
            this.butRepair.Click += new System.EventHandler(this.butRepair_Click);
            // 
            // butSaveAs
            // 
            resources.ApplyResources(this.butSaveAs, "butSaveAs");
            this.butSaveAs.Image = global::lantara.datamngr.Properties.Resources.col_save;
            this.butSaveAs.Name = "butSaveAs";
            this.toolTip1.SetToolTip(this.butSaveAs, resources.GetString("butSaveAs.ToolTip"));
            this.butSaveAs.UseVisualStyleBackColor = true;
            this.butSaveAs.Click += new System.EventHandler(this.butSaveAs_Click);
            // 
            // colId
            // 
            this.colId.FillWeight = 30F;
            resources.ApplyResources(this.colId, "colId");
            this.colId.Name = "colId";
            this.colId.ReadOnly = true;
            this.colId.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // colPath
            // 
            this.colPath.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.colPath, "colPath");
            this.colPath.Name = "colPath";
            // 
            // colButBrowse
            // 
            this.colButBrowse.FillWeight = 25F;
            resources.ApplyResources(this.colButBrowse, "colButBrowse");
            this.colButBrowse.Image = global::lantara.datamngr.Properties.Resources.imageDWG;
            this.colButBrowse.Name = "colButBrowse";
            this.colButBrowse.ReadOnly = true;
            this.colButBrowse.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // colName
            // 
            this.colName.FillWeight = 120F;
            resources.ApplyResources(this.colName, "colName");
            this.colName.Name = "colName";
            // 
            // colVersion
            // 
            this.colVersion.FillWeight = 50F;
            resources.ApplyResources(this.colVersion, "colVersion");
            this.colVersion.Name = "colVersion";
            this.colVersion.ReadOnly = true;
            // 
            // colDesc
            // 
            this.colDesc.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.colDesc, "colDesc");
            this.colDesc.Name = "colDesc";
            // 
            // DwgListForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.butRepair);
            this.Controls.Add(this.butSaveAs);
            this.Controls.Add(this.butReplace);
            this.Controls.Add(this.butCancel);
            this.Controls.Add(this.butOk);
            this.Controls.Add(this.dgv);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DwgListForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.dgv)).EndInit();
            this.ResumeLayout(false);

        }
        private DataGridView dgv;
        private Button butCancel;
        private Button butOk;
        private Button butReplace;
        private System.ComponentModel.IContainer components;
        private ToolTip toolTip1;
        private Button butRepair;
        private Button butSaveAs;
        private DataGridViewTextBoxColumn colId;
        private DataGridViewTextBoxColumn colPath;
        private DataGridViewImageColumn colButBrowse;
        private DataGridViewTextBoxColumn colName;
        private DataGridViewTextBoxColumn colVersion;
        private DataGridViewTextBoxColumn colDesc;
    }
}
