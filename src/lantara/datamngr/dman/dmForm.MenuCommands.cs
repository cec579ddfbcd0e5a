/*
 * Menu, toolbar and grid event handlers for the main data form, which show tables and views from a
 * tree, link grid rows to objects in the open drawing, switch between the flat grid (dgv) and the
 * grouped grid (dgvTree), and search for duplicate rows. Project selection drives most reloading:
 * ReloadProjects fills cbProject, the selection change writes the active project back to the
 * database, and FillTreeView then rebuilds the table tree that SelectTable and SelectView search.
 * The duplicate search adds a numeric column to m_dt, numbers each group of equal rows and filters
 * the grid on it. It also leaves state (the column Tag, m_strLastGroup, m_groupRefresh) that the
 * duplicity menu and grouped mode read later. Many handlers forward to others instead of repeating
 * their work, such as Open to New and None to All.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using GridViewExtensions;
using GridViewExtensions.GridFilters;
using lantara.datamngr.List;

namespace lantara.datamngr.dman
{
    public partial class dmForm : Form
    {
        private void tsmiUserList_Click(object sender, EventArgs e)
        {
            try
            {
                // The culture override is a using block, so it is undone when the dialog closes,
                // including on the early return.
                using (new MyCultureOverride())
                {
                    var dbUserForm = new dbUserForm();
                    // Only the result is checked; the method ends either way, so OK and cancel
                    // lead to the same outcome.
                    if (dbUserForm.ShowDialog(this) != DialogResult.OK)
                    {
                        return;
                    }
                }
            }
            catch (Exception exception)
            {
                gc.DebugError(exception, "tsmiUserList_Click");
            }
        }

        private void setPasswordToolStripMenuItem_Click(object sender, EventArgs e)
        {
            dbLoginForm.ChangePassword();
        }

        private void tsLabelLogout_Click(object sender, EventArgs e)
        {
            // Logout returns the name to show; an empty result means no user is logged in any
            // more.
            tsLabelUserName.Text = dbLoginForm.Logout();
            if (string.IsNullOrEmpty(tsLabelUserName.Text))
            {
                // Clearing the AutoLogin option before closing stops the next start from logging
                // the same user in again without a prompt.
                Option.SetLast("AutoLogin", "0");
                Close();
                return;
            }
            // A different user is now logged in, so the tree is rebuilt for that user's tables.
            FillTreeView();
        }

        /// <summary>
        /// Selects the tree node whose text matches sTableName among the children of m_tnTable; if
        /// no table node matches, the name is tried as a view under the current table. Errors are
        /// logged, not thrown.
        /// </summary>
        public void SelectTable(string sTableName)
        {
            try
            {
                if (string.IsNullOrEmpty(sTableName) || m_tnTable == null || m_tnTable.Nodes == null)
                {
                    return;
                }
                gc.DebugMsg(" SelectTable '" + sTableName + "' m_tnTable.Nodes=" + m_tnTable.Nodes.Count);
                var foundNode = su.FindNode(m_tnTable, sTableName);
                if (foundNode != null)
                {
                    // Setting SelectedNode to the node that is already selected does not raise the
                    // tree's selection event, so that case is noted here and the data is reloaded
                    // by hand.
                    var bRefresh = treeView.SelectedNode == foundNode;
                    treeView.SelectedNode = foundNode;
                    gc.DebugMsg(" bRefresh=" + bRefresh);
                    if (bRefresh)
                    {
                        ShowData(treeView.SelectedNode, false);
                    }
                    return;
                }
                // No table node matched, so the name is treated as a view and searched only under
                // the currently shown table.
                SelectView(sTableName, CurrentDmTableName);
            }
            catch (Exception exception)
            {
                gc.DebugError(exception, "SelectTable");
            }
        }

        /// <summary>
        /// Walks the table nodes and, under each table that matches sTableName (or under every
        /// table when sTableName is empty), looks for a child whose text equals sViewName. The
        /// first match is expanded, scrolled into view and selected; nothing happens when no node
        /// matches.
        /// </summary>
        private void SelectView(string sViewName, string sTableName)
        {
            if (string.IsNullOrEmpty(sViewName))
            {
                return;
            }
            gc.DebugMsg(" SelectView " + sViewName + " sTableName=" + sTableName);
            foreach (TreeNode node in m_tnTable.Nodes)
            {
                if (string.IsNullOrEmpty(sTableName) || su.Equals(node.Text, sTableName))
                {
                    foreach (TreeNode selectedNode in node.Nodes)
                    {
                        if (su.Equals(selectedNode.Text, sViewName))
                        {
                            node.Expand();
                            selectedNode.EnsureVisible();
                            treeView.SelectedNode = selectedNode;
                            return;
                        }
                    }
                }
            }
        }

        private void tbView_TextUpdate(object sender, EventArgs e)
        {
            // Create View is enabled only for a logged-in user whose role allows admin views, with
            // a valid view name typed, and only while a plain table (not a view or query) is
            // shown.
            butCreateView.Enabled = dbUtil.CurrentUser != null && dbUtil.CurrentUser.Role.IsAdminView &&
                                    IsValidViewName(tbView.Text) && !IsCurrentViewOrQuery;
            if (!butCreateView.Enabled)
            {
                // The description is cleared whenever the button is disabled, so it cannot be left
                // behind for a view name that is no longer valid.
                tbDescription.Text = "";
            }
        }

        private void tsmiDbExport_Click(object sender, EventArgs e)
        {
            su.MessageInfo(" export db to xml  ");
        }

        private void tsmiDbImport_Click(object sender, EventArgs e)
        {
            su.MessageInfo(" import db from xml  ");
        }

        private void contextMenuDataGrid_Opening(object sender, CancelEventArgs e)
        {
            // Cell-only entries are shown only in cell selection mode, and filtering by cell value
            // only on the flat grid dgv, not on the grouped grid.
            var flag = CurrentGrid.SelectionMode == DataGridViewSelectionMode.CellSelect;
            tsSeparatorCellMenu.Visible = flag;
            tsmiCalculator.Visible = flag;
            tsmiFilterCellValue.Visible = flag && (CurrentGrid == dgv);
            // The flag is reused: from here on it means that a plain table is shown, and the edit,
            // refresh, find and import items are hidden or disabled for views and queries.
            flag = !IsCurrentViewOrQuery;
            menuItemRefresh.Visible = flag;
            tsmiDwgProperties.Visible = flag;
            menuItemEdit.Visible = flag;
            menuItemFind.Visible = flag;
            tsButTableEdit.Enabled = flag;
            tsButTableReadFromDwg.Enabled = flag;
            tsButTableImport.Enabled = flag;
            // The menu is not opened when no rows are selected or while the first selected cell is
            // being edited, so the grid's own editing context menu is left alone.
            if (SelectedRowsCount <= 0 ||
                (CurrentGrid.SelectedCells.Count > 0 && CurrentGrid.SelectedCells[0].IsInEditMode))
            {
                e.Cancel = true;
            }
        }

        private void tsmiDwgSelect_Click(object sender, EventArgs e)
        {
            // Sends the objects behind the selected grid rows to the drawing for selection; an
            // empty or null result is only logged.
            var selectedObjects = GetSelectedObjects();
            if (selectedObjects == null || selectedObjects.Rows.Count == 0)
            {
                gc.DebugMsg("NONE SELECTED");
                return;
            }
            acadUtil.Select(selectedObjects);
        }

        /// <summary>
        /// Does the reverse of tsmiDwgSelect_Click: reads the objects selected in the drawing and
        /// selects the grid rows that refer to them. The form is hidden while this runs and shown
        /// again at the end, even after an error.
        /// </summary>
        private void tsmiSelectDwg2Dgv_Click(object sender, EventArgs e)
        {
            gc.DebugMsg("tsmiDwgSelect_Click");
            Hide();
            try
            {
                var currentGrid = CurrentGrid;
                var selectedObjects = acadUtil.GetSelectedObjects();
                var flag = false;
                var currentFileName = acad.CurrentFileName;
                var firstIndex = -1;
                var columnNames = new List<string>();
                // In cell mode, the columns of the currently selected cells are remembered and
                // those cells are cleared, so the same columns can be selected again on the
                // matching rows.
                if (currentGrid.SelectionMode == DataGridViewSelectionMode.CellSelect)
                {
                    foreach (DataGridViewCell cell in currentGrid.SelectedCells)
                    {
                        cell.Selected = false;
                        if (!columnNames.Contains(cell.OwningColumn.Name))
                        {
                            columnNames.Add(cell.OwningColumn.Name);
                        }
                    }
                }
                foreach (DataGridViewRow row in currentGrid.Rows)
                {
                    flag = false;
                    var dwgPath = dm.GetDwgPath(row);
                    var handle = su.String2Long(dm.GetCellValue(row, dbUtil.DmColumnHandle));
                    // A row matches only when its drawing path equals the open file and its handle
                    // is in the drawing selection; handles alone are not enough because rows may
                    // come from several drawings.
                    flag = su.Equals(dwgPath, currentFileName) && selectedObjects.Contains(handle);
                    if (currentGrid.SelectionMode != DataGridViewSelectionMode.CellSelect)
                    {
                        // In row mode every row is set, so rows that do not match are deselected.
                        row.Selected = flag;
                    }
                    else if (flag)
                    {
                        foreach (DataGridViewCell cell2 in row.Cells)
                        {
                            if (columnNames.Contains(cell2.OwningColumn.Name))
                            {
                                cell2.Selected = true;
                            }
                        }
                    }
                    // Keeps the lowest index among visible matching rows; for example matches at
                    // visible rows 7, 3 and 12 leave firstIndex at 3.
                    if (flag && row.Visible && ((firstIndex < 0) || (firstIndex > row.Index)))
                    {
                        firstIndex = row.Index;
                    }
                }
                if ((firstIndex >= 0) && currentGrid.Rows[firstIndex].Visible)
                {
                    // Scrolls so the first match is the top row shown; when nothing matched,
                    // firstIndex stays -1 and the view is not moved.
                    currentGrid.FirstDisplayedScrollingRowIndex = firstIndex;
                }
            }
            catch
            {
            }
            Show();
        }

        private void tsmiBlockMarkCreate_Click(object sender, EventArgs e)
        {
            gc.DebugMsg("tsmiBlockMarkCreate_Click");
            var selectedObjects = GetSelectedObjects();
            if (selectedObjects == null || selectedObjects.Rows.Count == 0)
            {
                gc.DebugMsg("NONE SELECTED");
                return;
            }
            // Zooms to the new marks only when creating them succeeded and the ZoomAfterEdit
            // option is on.
            if (acadUtil.MarksCreate(selectedObjects) && Option.ZoomAfterEdit)
            {
                menuItemZoom_Click(sender, e);
            }
        }

        private void tsmiBlockMarkRemoveAll_Click(object sender, EventArgs e)
        {
            // Removes the marks for every object in the table, not only for the selected rows.
            acadUtil.MarksRemove(GetAllObjects());
        }

        private void tsmiBlockMarkRemoveSelected_Click(object sender, EventArgs e)
        {
            var selectedObjects = GetSelectedObjects();
            if (selectedObjects == null || selectedObjects.Rows.Count == 0)
            {
                gc.DebugMsg("NONE SELECTED");
                return;
            }
            acadUtil.MarksRemove(selectedObjects);
        }

        private void tsmiToolsOptions_Click(object sender, EventArgs e)
        {
            // The prefix is saved before the dialog so a change made in Options can be detected
            // afterwards.
            var userTablePrefix = dm.UserTablePrefix;
            using (new MyCultureOverride())
            {
                var optionsForm = new OptionsForm("main");
                if (optionsForm.ShowDialog(this) != DialogResult.OK)
                {
                    // On cancel the options are not reloaded and no refresh is done.
                    return;
                }
            }
            InitOption();
            if (userTablePrefix != dm.UserTablePrefix)
            {
                // A new table prefix means another set of tables, so the whole database view is
                // refreshed.
                tsmiDbRefresh_Click(sender, e);
            }
        }

        private void tsmiToolsDefaultValues_Click(object sender, EventArgs e)
        {
            using (new MyCultureOverride())
            {
                var defaultListForm = new DefaultListForm();
                // Default values are applied again only when the dialog is confirmed with OK.
                if (defaultListForm.ShowDialog(this) == DialogResult.OK)
                {
                    SetDefaultValues();
                }
            }
        }

        private void tsmiToolsDwgList_Click(object sender, EventArgs e)
        {
            using (new MyCultureOverride())
            {
                var dwgListForm = new DwgListForm(null);
                dwgListForm.ShowDialog(this);
            }
        }

        private void menuItemEdit_Click(object sender, EventArgs e)
        {
            // The context menu Edit item does exactly what the toolbar edit button does.
            tsButTableEdit_Click(sender, e);
        }

        /// <summary>
        /// Keeps a single Find and Replace window: the first click creates and shows it as a
        /// top-most owned window, later clicks point it at the current grid and bring it to the
        /// front.
        /// </summary>
        private void menuItemFind_Click(object sender, EventArgs e)
        {
            if (m_FindAndReplaceForm == null)
            {
                m_FindAndReplaceForm = new FindAndReplaceForm(CurrentGrid);
                m_FindAndReplaceForm.FormClosed += FindAndReplaceForm_FormClosed;
                m_FindAndReplaceForm.TopMost = true;
                m_FindAndReplaceForm.Show(this);
                return;
            }
            m_FindAndReplaceForm.InitializeForm(CurrentGrid);
            m_FindAndReplaceForm.BringToFront();
        }

        private void FindAndReplaceForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Clearing the reference when the window closes makes the next Find click create a new
            // window instead of using a closed one.
            m_FindAndReplaceForm = null;
        }

        /// <summary>
        /// Applies the decimal places setting to every double column of dgv and copies the type and
        /// style to the dgvTree column with the same name, so both grids show numbers alike.
        /// </summary>
        public void DecimalPlacesChanged()
        {
            foreach (DataGridViewColumn column in dgv.Columns)
            {
                // The literal is a double, so this matches only columns whose value type is
                // double.
                if (column.ValueType ==  1.34.GetType())
                {
                    // For example, with gc.DecimalPlaces at 3 the format is "F3" and 1.34 is shown
                    // as 1.340.
                    column.DefaultCellStyle.Format = "F" + gc.DecimalPlaces;
                    foreach (DataGridViewColumn column2 in dgvTree.Columns)
                    {
                        if (column.Name == column2.Name)
                        {
                            column2.ValueType = column.ValueType;
                            // The style object is assigned, not copied, so both grids then use the
                            // same style instance.
                            column2.DefaultCellStyle = column.DefaultCellStyle;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the start-up steps once the form is first shown. The order matters: the database is
        /// prepared before tables are read, the grid exists before projects load (the project
        /// selection fills the tree), and the last table is restored only when no table is current
        /// yet.
        /// </summary>
        private void dmForm_Shown(object sender, EventArgs e)
        {
            try
            {
                dbUtil.DmDatabasePrepare();
                if (!gc.JeLNDM)
                {
                    // When gc.JeLNDM is false and tables of unknown type exist, the activation
                    // handler is run before anything else is shown.
                    var dt = dbUtil.DmGetTables(dbUtil.TableType.Unknown);
                    if ((dt != null) && (dt.Rows.Count != 0))
                    {
                        tsmiActDeact_Click(sender, e);
                    }
                }
                InitializeGrid();
                ReloadProjects();
                if (string.IsNullOrEmpty(CurrentDmTableName))
                {
                    // Reopens the table that was selected in the previous session, if any.
                    SelectTable(Option.GetLast("SelectedTable"));
                }
            }
            catch (Exception err)
            {
                gc.DebugError(err, "datamanager initialization problem...");
            }
        }

        private void tsmiAbout_Click(object sender, EventArgs e)
        {
            var text = "lantara - datamanager";
            var credits = "by John Sample\nCopyright 1995-2016 lantaRa Ltd.\n\nwww.lantara.example\noffice@lantara.example";
            // extra is empty here, so the block that adds spacing after it is skipped and nothing
            // is added to the text.
            var extra = "";
            if (!string.IsNullOrEmpty(extra))
            {
                extra = extra + "\n\n";
            }
            var pKey = "";
            // The product key is shown only when one is returned; an empty key adds no line.
            pKey = TurboActivate.GetPKey();
            if (!string.IsNullOrEmpty(pKey))
            {
                pKey = "ProductKey: " + pKey + "\n\n";
            }
            su.MessageInfo("\n" + text + " - version " + gc.GetVersion(".") + "      \n\n" + credits + "\n\n" + extra +
                           pKey);
        }

        /// <summary>
        /// Sets how a combo box cell behaves while it is edited: the cell style Tag holds a boolean
        /// text, and a true value allows typing free text (DropDown) while a missing or false Tag
        /// limits input to the list items (DropDownList).
        /// </summary>
        private void dataGrid_EditingControlShowing(object sender,
            DataGridViewEditingControlShowingEventArgs e)
        {
            if (e.Control.GetType() == typeof(DataGridViewComboBoxEditingControl))
            {
                var dataGridViewComboBoxEditingControl = e.Control as DataGridViewComboBoxEditingControl;
                try
                {
                    if (dataGridViewComboBoxEditingControl == null)
                    {
                        return;
                    }
                    var flag = false;
                    if (e.CellStyle.Tag == null)
                    {
                        gc.DebugMsg("dataGrid_EditingControlShowing ");
                    }
                    else
                    {
                        gc.DebugMsg("dataGrid_EditingControlShowing: e.CellStyle.Tag=" + e.CellStyle.Tag);
                        flag = su.String2Bool(e.CellStyle.Tag.ToString());
                    }
                    dataGridViewComboBoxEditingControl.DropDownStyle = flag
                        ? ComboBoxStyle.DropDown
                        : ComboBoxStyle.DropDownList;
                }
                catch (Exception err)
                {
                    gc.DebugError(err, "dgv_EditingControlShowing");
                }
            }
        }

        /// <summary>
        /// New and Open share this path: the flag tells OpenOrCreateDB whether New was clicked, and
        /// when a database is ready the project dialog is opened next.
        /// </summary>
        private void tsmiDbNew_Click(object sender, EventArgs e)
        {
            if (dbUtil.OpenOrCreateDB(this, tsmiDbNew == sender))
            {
                tsmiDbProject_Click(sender, e);
            }
        }

        private void tsmiDbOpen_Click(object sender, EventArgs e)
        {
            // Sender is the Open item, so the flag passed by tsmiDbNew_Click is false.
            tsmiDbNew_Click(sender, e);
        }

        /// <summary>
        /// Name of the helper column that holds each row's duplicate group number; it is added to
        /// m_dt on demand and skipped when the column menu is built.
        /// </summary>
        private string dmColumnDuplicity => "•Duplicity";

        private string dmColumnGroup => "•MultiGroup";

        /// <summary>
        /// Numbers groups of rows that have equal values in every column of aColumns, writing the
        /// group number (1, 2, ...) into the duplicity column and 0 into rows without a duplicate,
        /// then filters the grid to rows with a number above 0, sorted by group. bInternal is set
        /// while it runs so the duplicity menu is not rebuilt at the same time.
        /// </summary>
        private void FindDups(List<string> aColumns)
        {
            if ((aColumns == null) || (aColumns.Count == 0))
            {
                return;
            }
            bInternal = true;
            try
            {
                if (!m_dt.Columns.Contains(dmColumnDuplicity))
                {
                    // The grid is disabled and the filter extender detached while the new column
                    // is added, then both are restored.
                    dataGrid.Enabled = false;
                    dataGrid.Extender.DataGridView = null;
                    var column = new DataColumn(dmColumnDuplicity, typeof(int));
                    m_dt.Columns.Add(column);
                    dataGrid.Extender.DataGridView = dgv;
                    dataGrid.Enabled = true;
                }
                // The count depends on the column also being in dgv; if it did not appear there,
                // the method stops after adding it.
                if (!dgv.Columns.Contains(dmColumnDuplicity))
                {
                    return;
                }
                var dataGridViewColumn = dgv.Columns[dmColumnDuplicity];
                foreach (DataRow dataRow in m_dt.Rows)
                {
                    // Every row is reset to 0 first so numbers from an earlier search with other
                    // columns do not remain.
                    dm.SetValue(dataRow, dmColumnDuplicity, 0);
                }
                dataGridViewColumn.Tag = null;
                var index = 0;
                var arrayList = new ArrayList();
                var groupCount = 0;
                var dupCount = 0;
                // The last row is not used as a start because a group needs a later row; for
                // example with values A, B, A, C, B row 0 makes group 1 with row 2 and row 1 makes
                // group 2 with row 4.
                for (; (aColumns.Count > 0) && (index < (m_dt.Rows.Count - 1)); index++)
                {
                    // Rows already placed in a group are skipped so each group is counted once and
                    // later members do not start a second group.
                    if (!arrayList.Contains(m_dt.Rows[index]))
                    {
                        var dupRows = FindDups(index, aColumns);
                        if (dupRows.Length != 0)
                        {
                            groupCount++;
                            foreach (DataRow row in dupRows)
                            {
                                arrayList.Add(row);
                                dupCount++;
                                dm.SetValue(row, dmColumnDuplicity, groupCount);
                            }
                        }
                    }
                }
                // The column is shown only when at least one group was found.
                dgv.Columns[dmColumnDuplicity].Visible = groupCount > 0;
                bInternal = false;
                if (groupCount == 0)
                {
                    su.MessageInfo(gc.S("No_duplicites_found"));
                    return;
                }
                // The numeric filter below needs the text filter mode, so that mode is switched on
                // first if another filter factory is active.
                if (dataGrid.FilterFactory != tsmiFilterText.Tag)
                {
                    tsmiFilter_Click(tsmiFilterText, null);
                }
                try
                {
                    var filter = dataGrid.GetGridFilters()[dataGridViewColumn];
                    if ((filter == null) || (filter.FilterControl == null))
                    {
                        return;
                    }
                    var filterControl = filter.FilterControl as NumericGridFilterControl;
                    if (filterControl != null)
                    {
                        // The filter "> 0" keeps only rows that belong to a group, and sorting by
                        // the column puts each group's rows together.
                        filterControl.ComboBox.Text = ">";
                        filterControl.TextBox1.Text = "0";
                        filterControl.TextBox2.Text = "0";
                        dataGrid.RefreshFilters();
                        dgv.Sort(dataGridViewColumn, ListSortDirection.Ascending);
                    }
                    // The Tag stores the columns used so the duplicity menu can check them again
                    // next time, and the tooltip shows them as a comma list.
                    dataGridViewColumn.Tag = aColumns;
                    dataGridViewColumn.ToolTipText = su.Array2String(aColumns, ",");
                    m_strLastGroup = dmColumnDuplicity;
                    // Marks grouping as stale and makes the duplicity column the last grouped
                    // column for the grouped grid.
                    m_groupRefresh = true;
                }
                catch
                {
                }
            }
            catch (Exception err)
            {
                gc.DebugError(err, "FindDups");
            }
            bInternal = false;
        }

        /// <summary>
        /// Collects the row at sourceNdx and every later row equal to it on all given columns. Only
        /// later rows are compared, as earlier rows have already been handled by the caller. A row
        /// with no match gives an empty array instead of a group of one.
        /// </summary>
        private DataRow[] FindDups(int sourceNdx, List<string> aColumns)
        {
            var list = new ArrayList();
            var sourceRow = m_dt.Rows[sourceNdx];
            list.Add(sourceRow);
            for (var i = sourceNdx + 1; i < m_dt.Rows.Count; i++)
            {
                var targetRow = m_dt.Rows[i];
                if (IsDup(sourceRow, targetRow, aColumns))
                {
                    list.Add(targetRow);
                }
            }
            if (list.Count == 1)
            {
                list.Clear();
            }
            return (DataRow[])list.ToArray(typeof(DataRow));
        }

        /// <summary>
        /// Returns true only when the two rows have equal values in every listed column, stopping
        /// at the first difference; an empty column list gives true.
        /// </summary>
        private bool IsDup(DataRow sourceRow, DataRow targetRow, List<string> aColumns)
        {
            var flag = true;
            foreach (var str in aColumns)
            {
                flag = flag && dm.GetValue(sourceRow, str).Equals(dm.GetValue(targetRow, str));
                if (!flag)
                {
                    break;
                }
            }
            return flag;
        }

        /// <summary>
        /// Checks every column entry when sent by the All item and unchecks them all for any other
        /// sender, then opens the menu again so the user can go on choosing.
        /// </summary>
        private void tsmiDuplicityAll_Click(object sender, EventArgs e)
        {
            var flag = sender == tsmiDuplicityAll;
            // The first five drop-down items are fixed entries; column items start at index 5.
            for (var i = 5; i < tsmiFilterDuplicity.DropDownItems.Count; i++)
            {
                var dropDownItem = tsmiFilterDuplicity.DropDownItems[i] as ToolStripMenuItem;
                if (dropDownItem != null)
                {
                    dropDownItem.Checked = flag;
                    dropDownItem.CheckState = dropDownItem.Checked ? CheckState.Checked : CheckState.Unchecked;
                }
            }
            tsmiDuplicityTest_Click(sender, e);
        }

        private void tsmiDuplicityNone_Click(object sender, EventArgs e)
        {
            // Passing the None item as sender makes the flag false, so every column entry is
            // unchecked.
            tsmiDuplicityAll_Click(tsmiDuplicityNone, e);
        }

        /// <summary>
        /// Opens the duplicity drop-down again after a click, so several columns can be checked
        /// without the menu closing each time.
        /// </summary>
        private void tsmiDuplicityTest_Click(object sender, EventArgs e)
        {
            ShowDropDownAgain(tsbutFilter, tsmiFilterDuplicity);
        }

        private void tsmiDuplicityGo_Click(object sender, EventArgs e)
        {
            if (m_dt == null)
            {
                return;
            }
            try
            {
                var aColumns = new List<string>();
                // Only checked entries whose name is still a column of dgv are used; the entry
                // Name is the column name set when the menu was built.
                for (var i = 5; i < tsmiFilterDuplicity.DropDownItems.Count; i++)
                {
                    var dropDownItem = tsmiFilterDuplicity.DropDownItems[i] as ToolStripMenuItem;
                    if ((dropDownItem != null) && dropDownItem.Checked && dgv.Columns.Contains(dropDownItem.Name))
                    {
                        aColumns.Add(dropDownItem.Name);
                    }
                }
                FindDups(aColumns);
            }
            catch (Exception err)
            {
                gc.DebugError(err, "tsmiDuplicityGo_Click");
            }
        }

        /// <summary>
        /// Rebuilds the column entries each time the menu opens: removes all items after the first
        /// five, then adds one checkable entry per visible column except the duplicity column.
        /// Entries are pre-checked from the columns saved in the duplicity column's Tag by the last
        /// search.
        /// </summary>
        private void tsmiFilterDuplicity_DropDownOpening(object sender, EventArgs e)
        {
            // Skipped while FindDups is running, so the menu is not rebuilt during a search.
            if (bInternal)
            {
                return;
            }
            // Removes items until only five are left, indexes 0 to 4, matching the start index 5
            // used by the other duplicity handlers.
            while (tsmiFilterDuplicity.DropDownItems.Count - 1 > 4)
            {
                tsmiFilterDuplicity.DropDownItems.RemoveAt(tsmiFilterDuplicity.DropDownItems.Count - 1);
            }
            List<string> tag = null;
            if (dgv.Columns.Contains(dmColumnDuplicity))
            {
                tag = dgv.Columns[dmColumnDuplicity].Tag as List<string>;
            }
            foreach (DataGridViewColumn column in dgv.Columns)
            {
                if (((column != null) && column.Visible) && !column.Name.Equals(dmColumnDuplicity))
                {
                    var menuItem = new ToolStripMenuItem(column.Name);
                    menuItem.Name = column.Name;
                    tsmiFilterDuplicity.DropDownItems.Add(menuItem);
                    menuItem.Click += tsmiDuplicityTest_Click;
                    menuItem.CheckOnClick = true;
                    menuItem.Checked = su.ContainsList(tag, column.Name);
                    menuItem.CheckState = menuItem.Checked ? CheckState.Checked : CheckState.Unchecked;
                }
            }
        }

        private void tsmiFilterDuplicity_DropDownClosed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Opens the project dialog. On cancel the program exits when the project table is missing,
        /// or when no table prefix is set and the project table has no rows, since no project can
        /// be worked on. A cancel from this menu item keeps the current list; from other callers
        /// such as a new database the projects are reloaded anyway.
        /// </summary>
        private void tsmiDbProject_Click(object sender, EventArgs e)
        {
            try
            {
                using (new MyCultureOverride())
                {
                    var dbProjectForm = new dbProjectForm();
                    if (dbProjectForm.ShowDialog(this) != DialogResult.OK)
                    {
                        if (!dbUtil.ExistsTable(dm.ProjectTableName) ||
                            (string.IsNullOrEmpty(dm.UserTablePrefix) &&
                             (dbUtil.SqlGetRowsCount(dm.ProjectTableName, "") < 1L)))
                        {
                            gc.IsExited = true;
                            Close();
                        }
                        if (sender == tsmiDbProject)
                        {
                            return;
                        }
                    }
                }
                ReloadProjects();
            }
            catch (Exception err)
            {
                gc.DebugError(err, "tsmiDbProject_Click");
            }
        }

        /// <summary>
        /// Fills cbProject with one item per project row, showing dmName with dmPrefix as its
        /// value, and selects the row marked dmActive = "1" or the first one when none is marked.
        /// If several rows are marked, the last one wins.
        /// </summary>
        private void ReloadProjects()
        {
            gc.DebugMsg("ReloadProjects ");
            cbProject.Items.Clear();
            var rows = dbUtil.SqlGetDataRows(dm.ProjectTableName, null);
            if ((rows != null) && (rows.Length != 0))
            {
                gc.DebugMsg(" PROJECTS = " + rows.Length);
                var index = 0;
                foreach (var row in rows)
                {
                    cbProject.Items.Add(new ComboItem(dm.GetValue(row, "dmName"), dm.GetValue(row, "dmPrefix")));
                    if (dm.GetValue(row, "dmActive") == "1")
                    {
                        index = cbProject.Items.Count - 1;
                    }
                }
                if (cbProject.Items.Count > index)
                {
                    // The list was just cleared, so setting the index raises the selection change,
                    // which writes the active project and fills the tree.
                    cbProject.SelectedIndex = index;
                }
            }
            else
            {
                gc.DebugMsg("NO PROJECT!!! ");
                // With no projects there is no selection change to fill the tree, so it is filled
                // here directly.
                FillTreeView();
            }
        }

        /// <summary>
        /// Makes the chosen project active: when its name differs from the one marked active in the
        /// database, the table prefix is switched and the dmActive flags are moved to it. The tree
        /// is refreshed and the cursor restored even when this fails.
        /// </summary>
        private void cbProject_SelectedIndexChanged(object sender, EventArgs e)
        {
            var current = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                var strA = dbUtil.SqlGetField(dm.ProjectTableName, "dmName", "dmActive=1");
                if (!cbProject.Text.Equals(strA))
                {
                    var selectedItem = cbProject.SelectedItem as ComboItem;
                    if (selectedItem != null)
                    {
                        dm.UserTablePrefix = selectedItem.Value.ToString();
                        // All rows are cleared first and then only the chosen name is set, so just
                        // one project stays active.
                        dbUtil.DmUpdateValue(dm.ProjectTableName, "dmActive", "0", "dmActive=1");
                        // Single quotes in the name are doubled so the name fits inside the quoted
                        // SQL text.
                        dbUtil.DmUpdateValue(dm.ProjectTableName, "dmActive", "1", "dmName='" + cbProject.Text.Replace("'", "''") + "'");
                    }
                    else
                    {
                        su.MessageInfo("cbProject.Items = " + cbProject.Items.Count + " cbProject.Text=" +
                                       cbProject.Text);
                    }
                }
            }
            catch (Exception err)
            {
                gc.DebugError(err, "cbProject_SelectedIndexChanged");
            }
            FillTreeView();
            Cursor.Current = current;
        }

        /// <summary>
        /// Switches between the flat grid with its filter and the grouped grid; a null sender
        /// applies the current mode again without toggling it, so the controls can be brought in
        /// line with GridModeGroup.
        /// </summary>
        private void tsButGridMode_Click(object sender, EventArgs e)
        {
            try
            {
                var gridModeGroup = GridModeGroup;
                if (sender != null)
                {
                    gridModeGroup = !gridModeGroup;
                }
                dgvTree.Visible = gridModeGroup;
                tsButGroup.Visible = gridModeGroup;
                tsButGroupAll.Visible = gridModeGroup;
                dataGrid.Visible = !gridModeGroup;
                dgv.Visible = !gridModeGroup;
                dataGrid.Enabled = !gridModeGroup;
                tsbutFilter.Visible = !gridModeGroup;
                tsbutOperator.Enabled = !gridModeGroup;
                // The navigator is enabled only when a table is loaded, in either mode.
                dgvNavigator.Enabled = CurrentDataTable != null;
                GridModeGroup = gridModeGroup;
                if (!gridModeGroup)
                {
                    dgvNavigator.BindingSource = bindSource;
                }
                else
                {
                    dgvNavigator.BindingSource = bindingSourceGroup;
                    // In grouped mode the row count is taken from dgv and written into the
                    // navigator.
                    bindingNavigatorCountItem.Text = dgv.Rows.Count.ToString();
                }
                if (dgvTree.Visible)
                {
                    // The button shows the icon of the mode it will switch to.
                    tsButGridMode.Image = tsmiFilterText.Image;
                }
                else
                {
                    tsButGridMode.Image = tsButGroup.Image;
                }
                // The grouped grid is rebuilt only when it holds another table than the current
                // one or when m_groupRefresh was set, for example by a duplicate search.
                if (gridModeGroup && (CurrentDataTable != null) &&
                    ((m_groupDataTable != CurrentDataTable) || m_groupRefresh))
                {
                    tsmiGroupRefresh_Click(sender, e);
                    Status = gc.S("To_grouping_click_column_header");
                }
                else
                {
                    Status = "";
                }
                if (sender != null)
                {
                    SelectAsOtherGrid();
                }
            }
            catch (Exception err)
            {
                gc.DebugError(err, "tsButGridMode_Click");
            }
        }

        /// <summary>
        /// Write-only; the text goes to the status bar label.
        /// </summary>
        public string Status
        {
            set { tsStatus.Text = value; }
        }

        /// <summary>
        /// Handles clicks on the grouped grid's column headers (RowIndex below 0): groups by the
        /// clicked column and sorts by it. Clicking the same column again flips the direction,
        /// while a new column starts ascending; for example two clicks on one header give
        /// descending, a third ascending.
        /// </summary>
        private void dgvTree_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if ((e.RowIndex < 0) && ((e.ColumnIndex >= 0) && (e.ColumnIndex < dgvTree.Columns.Count)))
                {
                    var current = Cursor.Current;
                    Cursor.Current = Cursors.WaitCursor;
                    var direction = ListSortDirection.Ascending;
                    if (e.ColumnIndex == m_groupColIndex)
                    {
                        direction = m_groupSortDirection != ListSortDirection.Descending
                            ? ListSortDirection.Descending
                            : ListSortDirection.Ascending;
                    }
                    m_groupColIndex = e.ColumnIndex;
                    m_groupSortDirection = direction;
                    // The header of the grouping column is shaded light gray and all others white
                    // smoke, so the grouped column can be seen.
                    foreach (DataGridViewColumn column in dgvTree.Columns)
                    {
                        if ((column.HeaderCell != null) && (column.HeaderCell.Style != null))
                        {
                            try
                            {
                                if (column.Index == e.ColumnIndex)
                                {
                                    column.HeaderCell.Style.BackColor = Color.LightGray;
                                }
                                else
                                {
                                    column.HeaderCell.Style.BackColor = Color.WhiteSmoke;
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    dgvTree.GroupTemplate.Column = dgvTree.Columns[e.ColumnIndex];
                    if (m_strLastGroup != dgvTree.GroupTemplate.Column.Name)
                    {
                        m_strLastGroup = dgvTree.GroupTemplate.Column.Name;
                    }
                    // Sorting with the row comparer orders rows by the grouping column, then every
                    // group is collapsed so only the group rows show.
                    dgvTree.Sort(new OutlookGridRowComparer(e.ColumnIndex, direction));
                    dgvTree.CollapseAll();
                    Cursor.Current = current;
                }
            }
            catch (Exception err)
            {
                gc.DebugError(err, "dgvTree_CellClick");
            }
        }

        private void tsmiGroupExpand_Click(object sender, EventArgs e)
        {
            dgvTree.ExpandAll();
        }

        private void tsmiGroupCollapse_Click(object sender, EventArgs e)
        {
            dgvTree.CollapseAll();
        }

        /// <summary>
        /// Gives the grouped grid a standard look: info-colored cells, visible row headers, grid
        /// lines around every cell and resizable rows. Its selection mode is copied from dgv so
        /// both grids select alike.
        /// </summary>
        private void tsmiGroupSkinStandard_Click(object sender, EventArgs e)
        {
            try
            {
                dgvTree.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells;
                var cellStyle1 = new DataGridViewCellStyle();
                cellStyle1.BackColor = SystemColors.Info;
                cellStyle1.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
                cellStyle1.ForeColor = SystemColors.ControlText;
                cellStyle1.SelectionBackColor = SystemColors.Highlight;
                cellStyle1.SelectionForeColor = SystemColors.HighlightText;
                dgvTree.DefaultCellStyle = cellStyle1;
                dgvTree.AlternatingRowsDefaultCellStyle = cellStyle1;
                var cellStyle2 = new DataGridViewCellStyle();
                cellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
                cellStyle2.BackColor = SystemColors.Desktop;
                cellStyle2.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point,
                    0);
                cellStyle2.ForeColor = SystemColors.WindowText;
                cellStyle2.SelectionBackColor = SystemColors.Highlight;
                cellStyle2.SelectionForeColor = SystemColors.HighlightText;
                dgvTree.RowHeadersDefaultCellStyle = cellStyle2;
                dgvTree.GridColor = SystemColors.ControlDarkDark;
                dgvTree.RowTemplate.Height = 23;
                dgvTree.BackgroundColor = SystemColors.AppWorkspace;
                dgvTree.CellBorderStyle = DataGridViewCellBorderStyle.Single;
                dgvTree.RowHeadersVisible = true;
                dgvTree.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.EnableResizing;
                dgvTree.SelectionMode = dgv.SelectionMode;
                dgvTree.AllowUserToAddRows = false;
                dgvTree.AllowUserToDeleteRows = false;
                dgvTree.AllowUserToResizeRows = true;
                dgvTree.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            }
            catch (Exception err)
            {
                gc.DebugError(err, "tsmiGroupSkinStandard_Click");
            }
        }

        /// <summary>
        /// Gives the grouped grid an Outlook-like look: window-colored cells, horizontal lines
        /// only, no row headers and fixed row height. It takes no event arguments, so it is called
        /// directly, not as a menu handler.
        /// </summary>
        private void tsmiGroupSkinOutlook_Click()
        {
            try
            {
                var cellStyle1 = new DataGridViewCellStyle();
                cellStyle1.BackColor = SystemColors.Window;
                cellStyle1.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
                cellStyle1.ForeColor = SystemColors.ControlText;
                cellStyle1.SelectionBackColor = SystemColors.Highlight;
                cellStyle1.SelectionForeColor = SystemColors.HighlightText;
                dgvTree.DefaultCellStyle = cellStyle1;
                dgvTree.AlternatingRowsDefaultCellStyle = cellStyle1;
                var cellStyle2 = new DataGridViewCellStyle();
                cellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
                cellStyle2.BackColor = SystemColors.Desktop;
                cellStyle2.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
                cellStyle2.ForeColor = SystemColors.WindowText;
                cellStyle2.SelectionBackColor = SystemColors.Highlight;
                cellStyle2.SelectionForeColor = SystemColors.HighlightText;
                dgvTree.RowHeadersDefaultCellStyle = cellStyle2;
                dgvTree.GridColor = SystemColors.Control;
                dgvTree.RowTemplate.Height = 19;
                dgvTree.BackgroundColor = SystemColors.Window;
                dgvTree.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
                dgvTree.RowHeadersVisible = false;
                dgvTree.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.EnableResizing;
                dgvTree.SelectionMode = dgv.SelectionMode;
                dgvTree.AllowUserToAddRows = false;
                dgvTree.AllowUserToDeleteRows = false;
                dgvTree.AllowUserToResizeRows = false;
                dgvTree.AllowUserToResizeColumns = true;
                dgvTree.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            }
            catch (Exception err)
            {
                gc.DebugError(err, "tsmiGroupSkinOutlook_Click");
            }
        }
    }
}
