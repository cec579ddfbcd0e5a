/*
 * Handles the grid, tree and toolbar events of the data manager form: renaming tree nodes, grid
 * options, export and import dialogs, cell editing, filter settings and saving layouts as views. A
 * user cell edit in dataGrid_CellValueChanged flows to the drawing attribute, then to the
 * database, then to the other grid. SetRowValues pushes values the other way, into the database
 * and the in-memory table. The bInternal flag is shared state: programmatic writes set it so that
 * CellValueChanged ignores them. m_groupRefresh is set whenever filters or grouped values change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Odbc;
using System.Drawing;
using System.Windows.Forms;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Application;
using lantara.datamngr.Export;

namespace lantara.datamngr.dman
{
    public partial class dmForm
    {
        private void treeView_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // Handles the end of a label edit in the tree. Label editing is switched off again on
            // every exit path, so it has to be enabled again before each rename. WinForms passes a
            // null Label when the edit is cancelled or the text is unchanged, and that case is
            // treated as a cancel.
            gc.DebugMsg(" treeView_AfterLabelEdit 1 ");
            Status = "";
            treeView.LabelEdit = false;
            if ((e == null) || (e.Node == null) || (e.Label == null))
            {
                e.CancelEdit = true;
                return;
            }
            string sOldName = e.Node.Text;
            string sName = e.Label;
            if (CurrentNodeType == NodeType.Table)
            {
                // Only table names are cleaned of invalid characters and prepared as a table name;
                // for filter and other nodes sName stays equal to the typed label.
                sName = dm.RemoveInvalidChars(e.Label, true);
            }
            if (sName.Length == 0)
            {
                e.CancelEdit = true;
                return;
            }
            if (CurrentNodeType == NodeType.Table)
            {
                sName = dm.PrepareName(sName, "table");
            }
            // If cleaning changed the name, the edit is rejected rather than silently applied, and
            // the status bar offers the corrected name. Typing "my table" might yield a different
            // prepared name, which the user then has to type again.
            if (sName != e.Label)
            {
                e.CancelEdit = true;
                Status = string.Format(gc.S("Name_could_be_changed_to_2"), e.Label, sName);
                gc.DebugMsg("status: " + tsStatus.Text);
                return;
            }
            // Commits the new text to the node before the database is touched; the branches below
            // can still set CancelEdit to revert it.
            e.Node.EndEdit(false);
            gc.DebugMsg(" treeView_AfterLabelEdit " + sOldName + " label " + e.Label + " => " + sName + " CurrentNodeType=" + CurrentNodeType);
            switch (CurrentNodeType)
            {
                case NodeType.Table:
                    {
                        dbUtil.DmTableRename(sOldName, sName);
                        break;
                    }
                default:
                    {
                        // Parent id 0 is used for top-level entries; a filter belongs to its base
                        // table, so its uniqueness and lookup are scoped to that table's id.
                        int iParent = 0;
                        if (CurrentNodeType == NodeType.Filter)
                        {
                            iParent = dbUtil.DmTableBaseGetId(CurrentDmTableName);
                        }
                        int iTableType = (int)NoteType2TableType(CurrentNodeType);
                        // Single quotes are doubled because the names are embedded in SQL string
                        // literals, for example O'Neil becomes O''Neil.
                        string sNameSql = sName.Replace("'", "''");
                        string sOldNameSql = sOldName.Replace("'", "''");

                        // Rejects the rename when another entry with the same name, type and
                        // parent already exists.
                        if (dbUtil.SqlGetRowsCount(dbUtil.DmTableTable, "dmName='" + sNameSql + "' AND dmTableType = " + iTableType + " AND dmTableParent=" + iParent) > 0) // Alredy exists
                        {
                            e.CancelEdit = true;
                            Status = string.Format(gc.S("Table_view_exists_1"), sName);
                            gc.DebugMsg("status: " + tsStatus.Text);
                            return;
                        }

                        // The old name must still match exactly one scope (name, type, parent);
                        // otherwise nothing is updated and the edit is reverted.
                        if (dbUtil.SqlGetRowsCount(dbUtil.DmTableTable, "dmName='" + sOldNameSql + "' AND dmTableType = " + iTableType + " AND dmTableParent=" + iParent) == 0) // Not exists
                        {
                            e.CancelEdit = true;
                            Status = "Table view " + sOldName + " not exists...";
                            gc.DebugMsg("status: " + tsStatus.Text);
                            return;
                        }
                        dbUtil.DmUpdateValueStr(dbUtil.DmTableTable, "dmName", sName, "dmName='" + sOldNameSql + "' AND dmTableType = " + iTableType + " AND dmTableParent=" + iParent);
                        break;
                    }
            }
        }

        #region Option
        /// <summary>
        /// Recomputes edit and selection behaviour from the current user's role and the grid
        /// options; called at setup and again after the options dialog closes with OK.
        /// </summary>
        public void InitOption()
        {
            // With no logged-in user the grids are read-only; otherwise only a role that is a data
            // modifier may edit.
            bool bReadOnly = (dbUtil.CurrentUser != null) ? !dbUtil.CurrentUser.Role.IsDataModifier : true;
            m_readOnlyAll = bReadOnly || Option.GetGridBool("NoAllowEdit");
            // EditProgrammatically blocks keystroke and F2 editing while still allowing code to
            // write cells.
            dgv.EditMode = m_readOnlyAll ? DataGridViewEditMode.EditProgrammatically : DataGridViewEditMode.EditOnKeystrokeOrF2;
            dgvTree.EditMode = m_readOnlyAll ? DataGridViewEditMode.EditProgrammatically : DataGridViewEditMode.EditOnKeystrokeOrF2;
            dgv.AllowDrop = false;
            if (Option.GetGridBool("CellSelect"))
            {
                dgv.SelectionMode = DataGridViewSelectionMode.CellSelect;
            }
            else
            {
                dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            }
            // The tree grid always follows the main grid's selection mode.
            dgvTree.SelectionMode = dgv.SelectionMode;
            MultiEditDataGridView mdgv = dgv as MultiEditDataGridView;
            if (mdgv != null)
            {
                // Copy and paste are enabled only in cell selection mode and only when the option
                // allows it.
                mdgv.AllowCopyPaste = (dgv.SelectionMode == DataGridViewSelectionMode.CellSelect) && Option.GetGridBool("AllowCopyPaste");
            }
        }

        /// <summary>
        /// Opens the grid options dialog; the options are applied and the grid repainted only when
        /// it closes with OK.
        /// </summary>
        private void tsButTableOptions_Click(object sender, EventArgs e)
        {
            using (new MyCultureOverride())
            {
                OptionsForm frm = new OptionsForm("grid");
                if (frm.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
            }
            InitOption();
            CurrentGrid.Refresh();
        }
        #endregion

        #region Export

        /// <summary>
        /// Opens the export dialog only when a table is loaded; the import handler below is
        /// identical except that it passes false instead of true.
        /// </summary>
        private void tsButTableExport_Click(object sender, EventArgs e)
        {
            if (m_dt == null)
            {
                return;
            }
            using (new MyCultureOverride())
            {
                lantara.datamngr.Export.ExportForm exportForm = new lantara.datamngr.Export.ExportForm(this, true);
                exportForm.ShowDialog(this);
            }
        }

        private void tsButTableImport_Click(object sender, EventArgs e)
        {
            if (m_dt == null)
            {
                return;
            }
            using (new MyCultureOverride())
            {
                lantara.datamngr.Export.ExportForm exportForm = new lantara.datamngr.Export.ExportForm(this, false);
                exportForm.ShowDialog(this);
            }
        }
        #endregion Export

        #region Grid Events

        /// <summary>
        /// Double-clicking a cell zooms to the object only when the cell cannot be edited, so
        /// editable cells still enter edit mode normally.
        /// </summary>
        private void dataGrid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (CurrentGrid.ReadOnly || (CurrentGrid == dgvTree) || !IsEditable(e.ColumnIndex, e.RowIndex))
            {
                menuItemZoom_Click(sender, e);
            }
        }

        private void dataGrid_RowHeaderMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            menuItemZoom_Click(sender, e);
        }

        /// <summary>
        /// Opens the edit dialog for the selected rows together with the default value lists;
        /// nothing happens without a selection.
        /// </summary>
        private void tsButTableEdit_Click(object sender, EventArgs e)
        {
            CDmRowsObject selObject = GetSelectedObjects();
            if (selObject == null)
            {
                return;
            }
            using (new MyCultureOverride())
            {
                dmEditForm fDlg = new dmEditForm(selObject, m_defaultValues);
                fDlg.ShowDialog(this);
            }
        }

        // Check Edit Cell Position
        private bool IsEditable(int iCol, int iRow)
        {
            // Any exception while checking is logged and treated as not editable.
            try
            {
                // Global Edit Mode
                if ((dataGrid.DataSource == null) || (dataGrid.DataSource.Count == 0) || (IsCurrentViewOrQuery) ||
                    ((CurrentDataTable != null && CurrentDataTable.TableName.Contains("_view_sql_"))) ||
                    (iCol < 0) || (iRow < 0) || (iCol >= CurrentGrid.ColumnCount) || (iRow >= CurrentGrid.RowCount))
                {
                    // Editing is refused for empty data, views, queries, tables whose name
                    // contains "_view_sql_", and out-of-range indexes; only then is the cell
                    // itself checked for read-only.
                    return false;
                }
                return !dm.IsReadOnly(CurrentGrid.Rows[iRow].Cells[iCol]);
            }
            catch (Exception ee)
            {
                gc.DebugMsg("IsEditable: " + ee.Message);
            }
            return false;
        }

        /// <summary>
        /// Runs before a cell enters edit mode on the main grid. Either it cancels the edit or,
        /// when the column has a list of default values, it places the cbGridCell combo box over
        /// the cell.
        /// </summary>
        private void dataGrid_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            if ((e.RowIndex < 0) || (e.RowIndex >= dgv.Rows.Count) || (e.ColumnIndex < 0) || (e.ColumnIndex >= dgv.Columns.Count))
            {
                return;
            }

            // Edits are cancelled when the whole grid is read-only or IsEditable refuses this
            // position.
            if (m_readOnlyAll || !IsEditable(e.ColumnIndex, e.RowIndex))
            {
                e.Cancel = true;
                return;
            }
            DataGridViewCell cell = dgv.Rows[e.RowIndex].Cells[e.ColumnIndex];
            if (cell.ErrorText.Length > 0)
            {
                // A leftover error text from a failed earlier write is cleared when a new edit
                // starts.
                cell.ErrorText = "";
            }

            bool bIsStyleCategory = false;
            List<string> listValues = DefaultValues.GetList(m_defaultValues, cell, ref bIsStyleCategory);


            if (listValues != null && listValues.Count > 0)
            {
                // Style categories use an editable DropDown, so free text is allowed; every other
                // list uses DropDownList, which restricts input to the list entries.
                cbGridCell.DropDownStyle = (bIsStyleCategory) ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
                string sValue = cell.Value.ToString();
                // The combo keeps a reference to the target cell in its Tag.
                cbGridCell.Tag = cell;

                cbGridCell.Items.Clear();
                foreach (string s in listValues)
                {
                    cbGridCell.Items.Add(s);
                }
                // The current value is added when it is missing from the defaults, so that it can
                // be preselected. With defaults A and B and a cell value C, the list becomes A, B,
                // C and C is selected.
                if (!cbGridCell.Items.Contains(sValue))
                {
                    cbGridCell.Items.Add(sValue);
                }
                cbGridCell.SelectedIndex = cbGridCell.Items.IndexOf(sValue);

                Rectangle rectangle = dgv.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, true);
                cbGridCell.Location = rectangle.Location;
                // GetCellDisplayRectangle returns an empty rectangle for a cell that is scrolled
                // out of view; the size is only applied when it has a width.
                if (rectangle.Size.Width > 0)
                {
                    cbGridCell.Size = rectangle.Size;
                }
                cbGridCell.SelectedValue = dgv.CurrentCell.Value;
                cbGridCell.Show();
            }
        }

        public DataGridView CurrentGrid
        {
            // In group mode the tree grid is the active grid; otherwise the main grid is.
            get { return (GridModeGroup) ? dgvTree : dgv; }
        }

        private string GetCellValue(int iRow, string strCol)
        {
            return dm.GetCellValue(CurrentGrid, iRow, strCol);
        }

        /// <summary>
        /// Maps a formula to a column name. It first checks for an exact column name, then a column
        /// whose Tag holds that formula, then a column whose tag name matches; it returns "" when
        /// none matches.
        /// </summary>
        private string ColumnFormula2Name(string sFormula)
        {
            if (dgv.Columns.Contains(sFormula)) return sFormula;
            foreach (DataGridViewColumn col in dgv.Columns)
            {
                if (su.Equals(col.Tag as string, sFormula)) return col.Name;
            }
            // Nenalezeno
            return ColumnTagName2Name(sFormula);
        }

        private Type GetColumnDataType(string sColumnName)
        {
            foreach (DataColumn col in m_dt.Columns)
            {
                if (su.Equals(col.ColumnName, sColumnName)) return col.DataType;
            }
            // Unknown columns are treated as strings, so the value conversion in SetRowValues
            // falls back to text.
            return "".GetType();
        }


        /// <summary>
        /// Matches against the tag name derived from each column's formula Tag; returns "" when
        /// there is no match.
        /// </summary>
        public string ColumnTagName2Name(string sTagName)
        {
            if (dgv.Columns.Contains(sTagName)) return sTagName;
            foreach (DataGridViewColumn col in dgv.Columns)
            {
                if (su.Equals(dm.Formula2TagName(col.Tag as string), sTagName)) return col.Name;
            }
            return "";
        }

        /// <summary>
        /// Returns the column's formula, taken from its Tag. When the Tag is empty and bOnlyFromTag
        /// is false, the formula is looked up in the database for the current table. The result is
        /// never null: an unknown column, no current table or no formula all give "".
        /// </summary>
        private string ColumnName2Formula(string sColumn, bool bOnlyFromTag)
        {
            if (!dgv.Columns.Contains(sColumn))
            {
                return "";
            }
            string sFormula = dgv.Columns[sColumn].Tag as string;

            if (string.IsNullOrEmpty(sFormula) && !bOnlyFromTag)
            {
                string strTable = CurrentDmTableName;

                if (string.IsNullOrEmpty(strTable))
                {
                    return "";
                }
                sFormula = dbUtil.DmGetFormula(strTable, sColumn);
            }
            if (string.IsNullOrEmpty(sFormula))
            {
                return "";
            }
            return sFormula;
        }

        // Set Data Column Value
        public bool SetRowValues(int iDwgId, long lHandle, List<CDmColumn> listColumns, Dictionary<string, string> mapValues)
        {
            // The previous bInternal value is saved so it can be restored on every exit, including
            // exceptions. This keeps the flag correct when this method runs inside another
            // internal write.
            bool bInternalOld = bInternal;
            try
            {
                if (m_dt == null)
                {
                    return false;
                }

                // DB
                string strFilter = dbUtil.DmColumnDwgId + "=" + iDwgId + " AND " + dbUtil.DmColumnHandle + "=" + lHandle;
                if (!dbUtil.DmUpdateValues(CurrentDmTableName, mapValues, listColumns, strFilter))
                {
                    gc.DebugMsg("SetRowValues !dbUtil.DmUpdateValues");
                    return false;
                }

                DataRow[] rows = m_dt.Select(strFilter);
                if ((rows == null) || (rows.Length == 0))
                {
                    gc.DebugMsg("SetRowValues rows.Length == 0 " + strFilter);
                    return false;
                }

                // Set before any cell is written so that the resulting CellValueChanged events
                // return early and do not write back to the drawing or the database.
                bInternal = true;
                // datagridview Tree
                DataGridViewRow rowGridTree = GetRow(dgvTree, iDwgId.ToString(), lHandle.ToString());

                // Column Data
                foreach (DataRow row in rows)
                {
                    foreach (KeyValuePair<string, string> item in mapValues)
                    {
                        // The map keys are formulas, so each one is translated to a column name of
                        // the grid before use.
                        string strColumn = ColumnFormula2Name(item.Key);
                        string sValue = su.ToString(item.Value);

                        // A change to a column used for grouping marks the grouping for a refresh;
                        // an unchanged value does not.
                        if (IsGroupedColumn(strColumn) && dm.GetValue(row, strColumn) != sValue)
                        {
                            m_groupRefresh = true;
                        }
                        // The string is converted to the column's DataType before being stored. A
                        // failed store is only logged, and the tree grid is not updated for that
                        // key.
                        if (!dm.SetValue(row, strColumn, su.String2Value(sValue, GetColumnDataType(strColumn)))) // Data - treeview - same column!
                        {
                            gc.DebugMsg("SetRowValues !dm.SetValue" + item.Key + " = " + sValue);
                        }
                        else if (rowGridTree != null)
                        {
                            dgvTree.SetValue(rowGridTree, strColumn, sValue);
                            dm.SetCellValue(rowGridTree, strColumn, sValue);
                        }
                    }
                }
                bInternal = bInternalOld;

                gc.DebugMsg("SetRowValues OK rows=" + rows.Length + " mapValues=" + mapValues.Count);
                return true;
            }
            catch
            {
                bInternal = bInternalOld;
            }
            return false;
        }

        /// <summary>
        /// Writes values into the in-memory rows matched by strFilter only. The database is not
        /// updated, the keys are used directly as column names without formula mapping, and
        /// bInternal is not set. Any exception results in false.
        /// </summary>
        public bool SetRowValues2(string strFilter, Dictionary<string, string> mapValues)
        {
            try
            {
                if (m_dt == null)
                {
                    return false;
                }
                DataRow[] rows = m_dt.Select(strFilter);
                if ((rows == null) || (rows.Length == 0))
                {
                    return false;
                }

                string sInfo = "";
                // Column Data
                foreach (DataRow row in rows)
                {
                    foreach (KeyValuePair<string, string> item2 in mapValues)
                    {
                        sInfo += item2.Key + "=" + item2.Value + " ";
                        dm.SetValue(row, item2.Key, item2.Value);
                    }
                }
                gc.DebugMsg(" SetRowValues " + sInfo);
                return true;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Writes one cell under the bInternal guard. It returns false without writing when the row
        /// is null or the cell's string form already equals the new value.
        /// </summary>
        public bool SetCellValue(DataGridViewRow row, string sColumn, object oValue)
        {
            if ((row == null) || (dm.GetCellValue(row, sColumn) == su.ToString(oValue)))
            {
                return false;
            }
            bool bOld = bInternal;
            bInternal = true;
            bool bRes = dm.SetCellValue(row, sColumn, oValue);
            if (bRes)
            {
                gc.DebugMsg("SetCellValue " + sColumn + "=" + su.ToString(oValue) + "  row.Index=" + row.Index + " handle=" + dm.GetCellValue(row, dbUtil.DmColumnHandle));
            }
            else
            {
                gc.DebugMsg("!SetCellValue " + sColumn + "=" + su.ToString(oValue));
            }
            bInternal = bOld;
            return bRes;
        }


        // Data
        private void dataGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView dataGrid = sender as DataGridView;
            if (bInternal || (dataGrid == null) || (e.RowIndex < 0) || (e.ColumnIndex < 0) || (e.RowIndex >= dataGrid.Rows.Count) || (e.ColumnIndex >= dataGrid.Columns.Count))
            {
                return;
            }

            try
            {
                string strTable = CurrentDmTableName;
                if (string.IsNullOrEmpty(strTable))
                {
                    return;
                }
                Cursor oldCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;

                int iRow = e.RowIndex;
                string sId = GetCellValue(iRow, dbUtil.DmColumnId);
                string sFile = GetCellValue(iRow, dbUtil.DmColumnDwgPath);
                string strColumn = dataGrid.Columns[e.ColumnIndex].Name;
                string sHandle = GetCellValue(iRow, dbUtil.DmColumnHandle);

                // The edited value is read as a string. SetAttribute takes it by ref, so the value
                // actually stored in the drawing replaces it before it is written back and saved.
                string val = dm.GetCellValue(dataGrid, iRow, e.ColumnIndex);

                // Tag / formula
                string strFormula = ColumnName2Formula(strColumn, false);

                if (dataGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].ErrorText.Length > 0)
                {
                    dataGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].ErrorText = "";
                }

                gc.DebugMsg("dataGrid_CellValueChanged sFile=" + sFile + " \nstrColumn=" + strColumn + " sId=" + sId + " strHandle=" + sHandle + " strFormula: " + strFormula + "='" + val + "' bNoSetAcadAttribute=" + bNoSetAcadAttribute);
                // Only columns whose formula yields a tag name are written to the drawing; columns
                // without one skip the CAD step and are stored directly.
                string strAttribute = CAttrib.Formula2TagName(strFormula);
                int iRetry = 0;
                if (bNoSetAcadAttribute || string.IsNullOrEmpty(strAttribute) || acadUtil.SetAttribute(sFile, su.String2Long(sHandle), strAttribute, ref val))
                {
                    // Set Value from cad
                    bInternal = true;
                    // Writes the possibly adjusted value back into the cell. bInternal is set
                    // around the write to stop this handler from running again.
                    dm.SetCellValue(dataGrid.Rows[iRow], e.ColumnIndex, val);
                    bInternal = false;
                }
                else
                {
                    gc.DebugMsg("!SetAttribute " + strAttribute + ": " + val);
                    // When the attribute cannot be set, the cell gets an error text, which is
                    // cleared at the next edit of that cell.
                    dataGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].ErrorText = gc.S("Not_attribute_or_property"); //Not Tag or FileName Property!
                }
                if (iRetry == 0)
                {
                    // The database row is addressed by its id column; SetValueToOtherGrid then
                    // copies the value to the grid that was not edited.
                    dbUtil.DmUpdateValue(strTable, strColumn, val, dbUtil.DmColumnId + "=" + sId);
                    SetValueToOtherGrid(dataGrid, iRow, strColumn, val);
                }

                Cursor.Current = oldCursor;

                // Zooming after an edit happens only when drawing attributes are being written and
                // the ZoomAfterEdit option is on.
                if (!bNoSetAcadAttribute && Option.ZoomAfterEdit)
                {
                    menuItemZoom_Click(sender, e);
                }
            }
            catch (Exception ee)
            {
                gc.DebugError(ee, "dataGrid_CellValueChanged");
            }
        }

        

        

        private void dataGrid_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
        }

        private void DataGridColumnsReordered()
        {
        }

        private void dataGrid_ColumnDisplayIndexChanged(object sender, DataGridViewColumnEventArgs e)
        {
        }

        #endregion Grid Events

        #region Grid Context menu

        /// <summary>
        /// Writes only the selected rows to the drawing and does nothing when the selection is
        /// empty.
        /// </summary>
        private void tsmiWriteSelected_Click(object sender, EventArgs e)
        {
            CDmRowsObject selObject = GetSelectedObjects();
            if ((selObject == null) || (selObject.Rows.Count == 0))
            {
                gc.DebugMsg("NONE SELECTED");
                return;
            }
            acadUtil.WriteToDwg(selObject);
        }

        private void tsmiWriteSelected_All(object sender, EventArgs e)
        {
            tsButTableWriteToDwg_Click(sender, e);
        }

        private void OnFilterPositionCheckedChanged(object sender, EventArgs e)
        {
            RadioButton button = sender as RadioButton;
            if (button != null)
            {
                // The radio button's text must match a FilterPosition member name; the comparison
                // ignores case.
                dataGrid.FilterBoxPosition = (GridViewExtensions.FilterPosition)Enum.Parse(typeof(GridViewExtensions.FilterPosition), button.Text, true);
            }
        }

        private void OnOperatorCheckedChanged(object sender, EventArgs e)
        {
            RadioButton button = sender as RadioButton;
            if (button != null)
            {
                dataGrid.Operator = (GridViewExtensions.LogicalOperators)Enum.Parse(typeof(GridViewExtensions.LogicalOperators), button.Text, true);
            }
        }

        private void OnRefreshClick(object sender, EventArgs e)
        {
            dataGrid.RefreshFilters();
        }

        private void OnKeepFiltersCheckedChanged(object sender, EventArgs e)
        {
            dataGrid.KeepFilters = this._cbKeepFilters.Checked;
        }

        private void OnCreateDistinctFiltersCheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // These filter factory settings apply only to the DefaultGridFilterFactory; other
                // factories are left alone, and any exception is swallowed.
                if (dataGrid.FilterFactory == null || !(dataGrid.FilterFactory is GridViewExtensions.GridFilterFactories.DefaultGridFilterFactory))
                {
                    return;
                }
                (dataGrid.FilterFactory as GridViewExtensions.GridFilterFactories.DefaultGridFilterFactory).CreateDistinctGridFilters = this._chkCreateDistinctFilters.Checked;
            }
            catch
            {
            }
        }
        public GridViewExtensions.LogicalOperators Operator
        {
            get { return dataGrid.Operator; }
        }

        public int MaximumDistinctValues
        {
            // The numeric control holds a decimal, which is converted to an int for callers.
            get { return Convert.ToInt32(_nudDistinctFilterMaximum.Value); }
        }

        private void OnMaximumDistinctValuesChanged(object sender, EventArgs e)
        {
            try
            {
                // Persists the current value as the grid option "DistinctValuesCount".
                Option.SetGrid("DistinctValuesCount", Convert.ToInt32(_nudDistinctFilterMaximum.Value));
            }
            catch
            {
            }
        }

        private void OnHandleEnumTypesCheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (dataGrid.FilterFactory == null || !(dataGrid.FilterFactory is GridViewExtensions.GridFilterFactories.DefaultGridFilterFactory))
                {
                    return;
                }
                (dataGrid.FilterFactory as GridViewExtensions.GridFilterFactories.DefaultGridFilterFactory).HandleEnumerationTypes = this._chkHandleEnumTypes.Checked;
            }
            catch
            {
            }
        }
        
        private void OnShowInBetweenOperatorCheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (dataGrid.FilterFactory == null || !(dataGrid.FilterFactory is GridViewExtensions.GridFilterFactories.DefaultGridFilterFactory))
                {
                    return;
                }
                (dataGrid.FilterFactory as GridViewExtensions.GridFilterFactories.DefaultGridFilterFactory).DefaultShowDateInBetweenOperator = this._chkShowInBetweenOperator.Checked;
                (dataGrid.FilterFactory as GridViewExtensions.GridFilterFactories.DefaultGridFilterFactory).DefaultShowNumericInBetweenOperator = this._chkShowInBetweenOperator.Checked;
            }
            catch
            {
            }
        }

        private void OnApplyCurrentBaseFilterClick(object sender, EventArgs e)
        {
            dataGrid.CurrentTableBaseFilter = _tbCurrentBaseFilter.Text;
        }

        private void OnBaseFiltersEnabledCheckedChanged(object sender, EventArgs e)
        {
            bool bEnabled = _chkBaseFiltersEnabled.Checked;
            dataGrid.BaseFilterEnabled = bEnabled;
            _tbCurrentBaseFilter.Enabled = bEnabled;
            _tbCurrentBaseFilter.Visible = bEnabled;
            _btnApplyCurrentBaseFilter.Enabled = bEnabled;
            _btnApplyCurrentBaseFilter.Visible = bEnabled;
        }

        private void OnSelectedAutoRefreshModeChanged(object sender, EventArgs e)
        {
            try
            {
                // Each combo entry carries a RefreshMode in its Value. The option saves the
                // SelectedIndex, not the value, so restoring it depends on the combo's item order.
                ComboItem item = (ComboItem)_cmbRefreshMode.SelectedItem;
                if (item != null && item.Value != null)
                {
                    dataGrid.AutoRefreshMode = (GridViewExtensions.RefreshMode)item.Value;
                }
                Option.SetGrid("RefreshMode",_cmbRefreshMode.SelectedIndex);
            }
            catch
            {
            }
        }

        private void OnAfterFiltersChanged(object sender, EventArgs e)
        {
            // Any filter change marks the grouping for a refresh.
            m_groupRefresh = true;
        }


        #endregion Grid Context menu

        #region DM Tasks

        private bool IsValidViewName(string strName)
        {
            // A name made only of whitespace is invalid.
            if (strName.Trim().Length == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Saves the current grid layout as setting rows for a table or filter id. An id of 0 is
        /// resolved from the selected tree node: a filter node goes through its base table, a table
        /// node by its name, and any other node stays 0 and gets a warning.
        /// </summary>
        private bool SaveColumnLayout(int idTable)
        {
            try
            {
                gc.DebugMsg(" SaveColumnLayout(" + idTable + ") ");
                if (idTable == 0)
                {
                    if (CurrentNodeType == NodeType.Filter)
                    {
                        idTable = dbUtil.DmTableFilterGetId(CurrentNodeName, CurrentDmTableName);
                    }
                    else if (CurrentNodeType == NodeType.Table)
                    {
                        idTable = dbUtil.DmTableBaseGetId(CurrentNodeName);
                    }
                    gc.DebugMsg(" => " + idTable + ") ");
                }
                if (idTable <= 0)
                {
                    su.MessageWarning(string.Format(gc.S("Unable_save_layout_of_table_1"), CurrentNodeName));
                    return false;
                }
                GridViewExtensions.GridFilterCollection filterCollection = dataGrid.GetGridFilters();
                List<CDmSettingRow> listRows = new List<CDmSettingRow>();
                // The category code records which filter factory is active: TB is the default, FT
                // the full-text box, CH the checkbox factory and CB the list factory. The menu
                // items hold their factories in Tag.
                string strCategory = "TB"; // Textbox
                if (dataGrid.FilterFactory == tbFullText)
                {
                    strCategory = "FT";
                }
                else if (dataGrid.FilterFactory == tsmiFilterCheck.Tag)
                {
                    strCategory = "CH";
                }
                else if (dataGrid.FilterFactory == tsmiFilterList.Tag)
                {
                    strCategory = "CB";
                }
                string strValue = "";
                if (dataGrid.FilterFactory == tbFullText)
                {
                    strValue = tbFullText.Text;
                }
                // The first row stores the filter state: category, the full-text text (only for
                // full text), and the operator as 1 for OR or 2 for AND.
                listRows.Add(new CDmSettingRow(strCategory, // Category
                    strValue, // FilterText
                    "filter", // DB Category
                    (tsmiFilterOperatorOR.Checked) ? 1 : 2 // Column - Operator
                    ));

                foreach (DataGridViewColumn column in dgv.Columns)
                {
                    if (IsSystemColumn(column.Name))
                    {
                        continue;
                    }
                    // Each column value has the form hidden;width;filter. For a visible column 120
                    // wide with a checked checkbox filter it is "0;120;1"; an indeterminate
                    // checkbox gives 2.
                    string strHidden = (column.Visible) ? "0;" : "1;";
                    strValue = strHidden + column.Width + ";";
                    GridViewExtensions.IGridFilter filter = filterCollection[column];
                    // Per-column filter text is stored only for active filters and never in
                    // full-text mode, since that text is already in the filter row.
                    if (filter != null && dataGrid.FilterFactory != tbFullText && filter.FilterControl != null && filter.HasFilter)
                    {
                        GridViewExtensions.GridFilters.NumericGridFilterControl num = filter.FilterControl as GridViewExtensions.GridFilters.NumericGridFilterControl;
                        CheckBox chb = filter.FilterControl as CheckBox;
                        if (chb != null)
                        {
                            if (chb.CheckState == CheckState.Unchecked)
                            {
                                strValue += "0";
                            }
                            else if (chb.CheckState == CheckState.Checked)
                            {
                                strValue += "1";
                            }
                            else if (chb.CheckState == CheckState.Indeterminate)
                            {
                                strValue += "2";
                            }
                        }
                        else if (num != null)
                        {
                            // Numeric filters store three parts separated by ¦, namely the combo
                            // text and the two boxes. A combo showing op with boxes 1 and 9 gives
                            // "0;80;op¦1¦9" for a visible column 80 wide.
                            strValue = strValue + num.ComboBox.Text + "¦" + num.TextBox1.Text + "¦" + num.TextBox2.Text;
                        }
                        else if (!string.IsNullOrEmpty(filter.FilterControl.Text))
                        {
                            strValue += filter.FilterControl.Text;
                        }
                    }
                    // Two rows per column: "column" holds the display index and "colprop" holds
                    // the width.
                    listRows.Add(new CDmSettingRow(column.Name, strValue, "column", column.DisplayIndex));
                    listRows.Add(new CDmSettingRow(column.Name, "", "colprop", column.Width));
                }
                // The duplicity column keeps in its Tag the list of columns used for duplicate
                // detection; each one is saved as a "duplicity" row.
                if (dgv.Columns.Contains(dmColumnDuplicity))
                {
                    List<String> gcols = dgv.Columns[dmColumnDuplicity].Tag as List<String>;
                    if (gcols != null)
                    {
                        foreach (String gcol in gcols)
                        {
                            listRows.Add(new CDmSettingRow(gcol, "", "duplicity", 0));
                        }
                    }
                }
                List<String> listGroup = null;
                if (dgvTree.Columns.Contains(dmColumnGroup))
                {
                    listGroup = dgv.Columns[dmColumnGroup].Tag as List<string>;
                }
                else if (dgvTree.Columns.Contains(m_strLastGroup))
                {
                    listGroup = new List<string>();
                    listGroup.Add(m_strLastGroup);
                }
                if (listGroup != null)
                {
                    foreach (string gcol in listGroup)
                    {
                        listRows.Add(new CDmSettingRow(gcol, "", "group", 0));
                    }
                }
                listRows.Add(new CDmSettingRow(m_strSort, "", "sort", 0));

                // The condition lists exactly the six categories written above. The save counts as
                // successful when the call returns a positive number.
                return dbUtil.DmInsertToSystemTable(idTable, listRows, "(dmCategory = 'column' OR dmCategory = 'filter' OR dmCategory = 'duplicity' OR dmCategory = 'group' OR dmCategory = 'sort' OR dmCategory = 'colprop')") > 0;
            }
            catch (Exception ee)
            {
                gc.DebugError(ee, "SaveColumnLayout");
            }
            return false;
        }

        // Save View
        private void butCreateView_Click(object sender, EventArgs e)
        {
            try
            {
                if (m_dt == null || string.IsNullOrEmpty(tbView.Text))
                {
                    return;
                }
                string strView = tbView.Text;
                string sParentTable = CurrentDmTableName;
                // A view needs an existing base table as its parent; a missing parent stops the
                // save with a warning.
                int iParent = dbUtil.DmTableBaseGetId(sParentTable);
                if (iParent <= 0)
                {
                    su.MessageWarning(gc.S("Unknown_parent_table"));
                    return;
                }

                int idTable = dbUtil.DmTableGetId(strView, dbUtil.TableType.Filter, iParent);
                if (idTable <= 0)
                {
                    su.MessageWarning(string.Format(gc.S("Unable_writting_table_1"), strView));
                    return;
                }

                gc.DebugMsg(" butCreateView_Click VIEW='" + strView + "=>" + idTable + " Parent=" + sParentTable + "=>" + iParent);
                Cursor oldCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                // Quotes in the name and description are doubled because both are embedded in SQL
                // literals.
                dbUtil.DmUpdateValues(dbUtil.DmTableTable, "dmName='" + strView.Replace("'", "''") + "', dmDesc='" + tbDescription.Text.Replace("'", "''") + "'", dbUtil.DmColumnId + " = " + idTable);
                // After the layout is saved, the tree is refilled before SelectView looks up the
                // view by name and parent table.
                if (SaveColumnLayout(idTable))
                {
                    dbUtil.dsSave();
                    FillTreeView();
                    tsButLayout2_Click(sender, e);
                    SelectView(strView, sParentTable);
                    dataGrid.RefreshFilters();
                }
                Cursor.Current = oldCursor;
            }
            catch (Exception ee)
            {
                gc.DebugError(ee, "butCreateView_Click");
            }
        }
        #endregion  DM Tasks

        #region Filter

        /// <summary>
        /// One handler for every filter menu item. Hide, Save and Clear are handled first and
        /// return; every other item is expected to carry an IGridFilterFactory in its Tag.
        /// </summary>
        private void tsmiFilter_Click(object sender, EventArgs e)
        {
            try
            {
                if (sender == tsmiFilterHide)
                {
                    tsbutFilter.Image = tsmiFilterHide.Image;
                    // Hiding also hides the full-text box, which is otherwise shown only for the
                    // full-text factory.
                    dataGrid.FilterBoxPosition = GridViewExtensions.FilterPosition.Off;
                    tbFullText.Visible = false;
                    return;
                }
                if (sender == tsmiFilterSave)
                {
                    tsButLayout3_Click(sender, e);
                    tbView.Focus();
                    return;
                }
                if (sender == tsmiFilterClear)
                {
                    dataGrid.ClearFilters();
                    if (dgv.Columns.Contains(dmColumnDuplicity))
                    { // Clear Grouping
                        // Clearing filters also hides the duplicity column, which ends duplicate
                        // grouping.
                        dgv.Columns[dmColumnDuplicity].Visible = false;
                    }
                    return;
                }
                // The filter boxes are moved to the top only when they are not at the enum's
                // default position.
                if (dataGrid.FilterBoxPosition != default(GridViewExtensions.FilterPosition))
                {
                    dataGrid.FilterBoxPosition = GridViewExtensions.FilterPosition.Top;
                }
                ToolStripMenuItem tsmi = (ToolStripMenuItem)sender;
                if (tsmi != null && tsmi.Tag is GridViewExtensions.IGridFilterFactory)
                {
                    tsbutFilter.Image = tsmi.Image;
                    // Existing filters are cleared before the factory is swapped, since they
                    // belong to the old factory.
                    dataGrid.ClearFilters();
                    dataGrid.FilterFactory = tsmi.Tag as GridViewExtensions.IGridFilterFactory;
                    tbFullText.Visible = (tsmi.Tag == tbFullText);
                    if (tbFullText.Visible)
                    {
                        // Full-text search is forced to the OR operator.
                        tsmiFilterOperator_Click(tsmiFilterOperatorOR, e);
                    }
                }
                // The default factory options panel is enabled and shown only for the list filter;
                // the factory's enum and distinct settings follow the same flag.
                bool bDefaultFactories = sender == tsmiFilterList;
                _pnlDefaultFactoryProperties.Enabled = bDefaultFactories;
                GridViewExtensions.GridFilterFactories.DefaultGridFilterFactory fac = dataGrid.FilterFactory as GridViewExtensions.GridFilterFactories.DefaultGridFilterFactory;
                if (fac != null)
                {
                    fac.HandleEnumerationTypes = bDefaultFactories;
                    fac.CreateDistinctGridFilters = bDefaultFactories;
                }
                _pnlDefaultFactoryProperties.Visible = _pnlDefaultFactoryProperties.Enabled;
            }
            catch (Exception ee)
            {
                gc.DebugError(ee, "tsmiFilter_Click");
            }
        }

        /// <summary>
        /// Keeps the AND and OR menu items mutually exclusive and applies the choice to the grid.
        /// When the full-text box is visible, AND is changed back to OR.
        /// </summary>
        private void tsmiFilterOperator_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem tsmi = (ToolStripMenuItem)sender;
            tsmiFilterOperatorAND.Checked = (tsmi == tsmiFilterOperatorAND);
            tsmiFilterOperatorOR.Checked = (tsmi == tsmiFilterOperatorOR);
            if (tbFullText.Visible && tsmiFilterOperatorAND.Checked)
            {
                tsmiFilterOperatorAND.Checked = false;
                tsmiFilterOperatorOR.Checked = true;
            }
            tsbutOperator.Image = (tsmiFilterOperatorAND.Checked) ? Properties.Resources.imageAND : Properties.Resources.imageOR;

            dataGrid.Operator = (tsmiFilterOperatorAND.Checked) ? GridViewExtensions.LogicalOperators.And : GridViewExtensions.LogicalOperators.Or;
        }


        #endregion Filter

        #region MS Access

        /// <summary>
        /// The project handler runs only after the connection dialog closes with OK.
        /// </summary>
        private void tsmiDbConnect_Click(object sender, EventArgs e)
        {
            dbConnectForm connectionForm = new dbConnectForm();
            if (connectionForm.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            tsmiDbProject_Click(sender, e);
        }

        private void tsmiDbRefresh_Click(object sender, EventArgs e)
        {
            // The cached data set is disposed before the tree is refilled, so the tree is rebuilt
            // from freshly loaded data.
            dbUtil.DataSetDispose(false);
            FillTreeView();
        }

        #endregion

    }
}
