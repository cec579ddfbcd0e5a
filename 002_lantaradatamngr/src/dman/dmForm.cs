/*
 * Handles the menu and toolbar actions of the dmForm window. These cover grouping the main grid's
 * rows in a tree grid, and a selection calculator for sum, average, max, min and count. They also
 * fill column filters from selected cell values, list and open recent database files, and handle
 * license activation and the trial title. Block templates can be exported to or imported from
 * semicolon-separated CSV files. Grouping follows one path: tsButGroup_DropDownOpening rebuilds
 * the column items after the first GroupStart fixed entries, and the refresh entry calls
 * tsmiGroupCreate. For several columns, tsmiGroupCreate writes a combined key into a hidden column
 * of m_dt, then tsmiGroupRefresh_Click binds dgvTree to dgv and copies the column settings across.
 * The shared bInternal flag stops the opening handler from rebuilding the items while the code
 * itself reorders them or reopens the dropdown.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;

using GridViewExtensions;

using acad = Autodesk.AutoCAD.ApplicationServices;
using lantara.datamngr.Autocad;

namespace lantara.datamngr.dman
{
    partial class dmForm
    {
        #region Group

        /// <summary>
        /// Gives dgvTree a fixed Tahoma 8.25 pt look: horizontal separators only, no row headers,
        /// 19-pixel rows and no user-added or deleted rows. Any exception is only logged.
        /// </summary>
        private void tsmiGroupSkinOutlook_Click()
        {
            try
            {
                DataGridViewCellStyle normalStyle = new DataGridViewCellStyle();
                normalStyle.BackColor = System.Drawing.SystemColors.Window;
                normalStyle.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                normalStyle.ForeColor = System.Drawing.SystemColors.ControlText;
                normalStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
                normalStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;

                // Setting the same style object as both the normal and the alternating default
                // means the rows are not banded.
                dgvTree.DefaultCellStyle = normalStyle;
                dgvTree.AlternatingRowsDefaultCellStyle = normalStyle;

                DataGridViewCellStyle style = new DataGridViewCellStyle();
                style.Alignment = DataGridViewContentAlignment.MiddleLeft;
                style.BackColor = System.Drawing.SystemColors.Desktop;
                style.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                style.ForeColor = System.Drawing.SystemColors.WindowText;
                style.SelectionBackColor = System.Drawing.SystemColors.Highlight;
                style.SelectionForeColor = System.Drawing.SystemColors.HighlightText;

                dgvTree.RowHeadersDefaultCellStyle = style;

                dgvTree.GridColor = System.Drawing.SystemColors.Control;
                dgvTree.RowTemplate.Height = 19;
    
                dgvTree.BackgroundColor = System.Drawing.SystemColors.Window;
                dgvTree.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;

                dgvTree.RowHeadersVisible = false;
                dgvTree.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.EnableResizing;

                // Copies the main grid's selection mode so both grids select cells or rows the
                // same way.
                dgvTree.SelectionMode = dgv.SelectionMode;

                dgvTree.AllowUserToAddRows = false;
                dgvTree.AllowUserToDeleteRows = false;
                dgvTree.AllowUserToResizeRows = false;
                dgvTree.AllowUserToResizeColumns = true;
                dgvTree.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            }
            catch (System.Exception ex)
            {
                gc.DebugError(ex, "tsmiGroupSkinOutlook_Click");
            }
        }


        /// <summary>
        /// Binds dgvTree to the main grid dgv and the current node, then remembers the current
        /// table as the grouped one. It then copies the settings of every column present in both
        /// grids, so the tree shows the same widths, order, headers, types and styles. The wait
        /// cursor is restored after the try/catch, so it is also restored when an error is logged.
        /// </summary>
        private void tsmiGroupRefresh_Click(object sender, System.EventArgs e)
        {
            Cursor cur = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            try {
                m_groupRefresh = false;
                dgvTree.BindData(dgv, CurrentNodeName);
                m_groupDataTable = CurrentDataTable;
                foreach (DataGridViewColumn colPrat in dgv.Columns)
                {
                    // Columns that exist only in dgvTree keep their own settings.
                    if (dgvTree.Columns.Contains(colPrat.Name))
                    {
                        dgvTree.Columns[colPrat.Name].ReadOnly = colPrat.ReadOnly;
                        dgvTree.Columns[colPrat.Name].Visible = colPrat.Visible;
                        dgvTree.Columns[colPrat.Name].Width = colPrat.Width;
                        dgvTree.Columns[colPrat.Name].DisplayIndex = colPrat.DisplayIndex;
                        dgvTree.Columns[colPrat.Name].HeaderText = colPrat.HeaderText;
                        dgvTree.Columns[colPrat.Name].ToolTipText = colPrat.ToolTipText;
                        // Copying Tag also carries the list of grouped column names stored on the
                        // group column; tsButGroup_DropDownOpening reads it back from dgvTree.
                        dgvTree.Columns[colPrat.Name].Tag = colPrat.Tag;
                        dgvTree.Columns[colPrat.Name].ValueType = colPrat.ValueType;
                        dgvTree.Columns[colPrat.Name].DefaultCellStyle = colPrat.DefaultCellStyle;
                    } // if (dgvTree.Columns.Contains(col.Name))
                } // foreach (DataGridViewColumn col in dgv.Columns)

                // The duplicity column is hidden in the tree even when it is visible in dgv.
                if (dgvTree.Columns.Contains(dmColumnDuplicity))
                {
                    dgvTree.Columns[dmColumnDuplicity].Visible = false;
                }

                // m_strLastGroup names the column to group by; if dgvTree has no such column the
                // index is -1 and the first column is used instead.
                int newColIndex = dgvTree.GetColumnIndex(m_strLastGroup);
                if (newColIndex < 0) newColIndex = 0;

                // The stored group column is cleared before a header click is simulated; a row
                // index of -1 marks a header cell, so dgvTree_CellClick handles it as a click on
                // that column's header.
                m_groupColIndex = -1;
                dgvTree_CellClick(dgvTree, new DataGridViewCellEventArgs(newColIndex, -1));
            } catch (System.Exception ex) {
                gc.DebugError(ex, "tsmiGroupRefresh_Click");
            }
            Cursor.Current = cur;
        }

        /// <summary>
        /// Works only in cell selection mode; otherwise it shows a message and cancels, so the menu
        /// does not open. Empty cells count as 0 and still add to the count. For example, cells 2,
        /// empty and 7 give sum 9, count 3, average 3, max 7 and min 0. Each menu item's Tag holds
        /// its label, and the value is appended after a space.
        /// </summary>
        private void contextMenuMath_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (CurrentGrid.SelectionMode != DataGridViewSelectionMode.CellSelect)
            {
                su.MessageInfo(gc.S("Swith_to_Cell_selection_method_to_calculator"));
                e.Cancel = true;
                return;
            }

            double sum = 0;
            double count = 0;
            double max = 0;
            double min = -64.12;

            try
            {
                double x;
                foreach (DataGridViewCell cell in CurrentGrid.SelectedCells)
                {
                    if (cell.Value == null)
                        x = 0;
                    else
                        x = su.String2Double(cell.Value.ToString());
                    sum += x;
                    count++;
                    // The count == 1 test seeds max from the first cell, so an all-negative
                    // selection such as -5 and -3 gives max -3 rather than the starting 0.
                    if (max < x || count == 1)
                        max = x;

                    // The first selected cell always becomes the minimum, and any later cell
                    // that is smaller replaces it.
                    if (min > x || count == 1)
                        min = x;
                }
                tsmiMathSum.Text = (string)tsmiMathSum.Tag + " " + sum.ToString();
                // With no selected cells, min is shown as 0 and the average label keeps its
                // previous text.
                if (count == 0)
                { min = 0; }
                else
                    tsmiMathAverage.Text = (string)tsmiMathAverage.Tag + " " + (sum / count).ToString();
                tsmiMathMax.Text = (string)tsmiMathMax.Tag + " " + max.ToString();
                tsmiMathMin.Text = (string)tsmiMathMin.Tag + " " + min.ToString();
                tsmiMathCount.Text = (string)tsmiMathCount.Tag + " " + count.ToString();
            }
            catch (System.Exception ex)
            {
                // Errors are only written as a debug message; the menu still opens with whatever
                // labels were already set.
                gc.DebugMsg("contextMenuMath_Opening " + ex.Message);
            }
        }

 
        #endregion // Group


        #region MenuClick

        /// <summary>
        /// Opens the block properties dialog for the selected rows. When the dialog ends with OK
        /// and the option is set, it zooms to them through the same handler the zoom menu uses.
        /// </summary>
        private void tsmiDwgProperties_Click(object sender, System.EventArgs e)
        {
            CDmRowsObject rows = GetSelectedObjects();
            if (rows == null || rows.Rows.Count == 0) //vec je osetrena ak nic nie je vybrate, v databaze je 0 riadkov
            {
                gc.DebugMsg("NONE SELECTED");
                return;
            }
            // The dialog and the zoom both run while the culture override is in effect; the
            // override is disposed when the block ends.
            using (MyCultureOverride mycult = new MyCultureOverride())
            {
            BlockPropertiesForm form = new BlockPropertiesForm(rows);
            if (form.ShowDialog() == DialogResult.OK)
                if (Option.ZoomAfterEdit)
                    menuItemZoom_Click(sender, e);

            } // using (MyCultureOverride mycult = new MyCultureOverride())
        }

        private void tsmiCalculator_Click(object sender, System.EventArgs e)
        {
            // Opens the calculator menu 100 pixels left of and 200 pixels above the mouse pointer;
            // its Opening handler fills in the values.
            contextMenuMath.Show(new System.Drawing.Point(Cursor.Position.X - 100, Cursor.Position.Y - 200));
        }

        /// <summary>
        /// Filters the grid to the values of the selected cells. Each column filter receives the
        /// value of the first selected cell that belongs to its column, so selecting "A" and then
        /// "B" in one column filters on "A" only. If the active filter factory is not the text
        /// factory stored in tsmiFilterText.Tag, it switches to that factory first.
        /// </summary>
        private void tsmiFilterCellValue_Click(object sender, System.EventArgs e)
        {
            if (CurrentGrid.SelectionMode != DataGridViewSelectionMode.CellSelect)
            {
                su.MessageInfo(gc.S("Swith_to_Cell_selection_method_to_filter"));
                return;
            }
            gc.DebugMsg("dataGrid.FilterFactory = " + dataGrid.FilterFactory.ToString());
            // The cast to object makes this a reference comparison with the factory instance kept
            // in the menu item's Tag.
            if ((object)dataGrid.FilterFactory != tsmiFilterText.Tag)
            {
                tsmiFilter_Click(tsmiFilterText, null);
            }

             try
             {
                GridFilterCollection filters = dataGrid.GetGridFilters();
                DataGridViewColumn column;
                IGridFilter filterControl;
                Dictionary<IGridFilter, string> dict = new Dictionary<IGridFilter, string>();
    
                // Automatic refresh is switched off while several filter texts change, so
                // filtering runs once at RefreshFilters; the previous mode is then put back.
                RefreshMode refreshmode = dataGrid.AutoRefreshMode;
                dataGrid.AutoRefreshMode = RefreshMode.Off;
                foreach (DataGridViewCell cell in CurrentGrid.SelectedCells)
                {
                    column = cell.OwningColumn;
                    // A column without a filter gives null here and is skipped by the next test.
                    filterControl = filters[column];
                    // Add
                    if (filterControl != null && filterControl.FilterControl != null && !dict.ContainsKey(filterControl))
                    {
                        dict.Add(filterControl, dm.GetCellValue(cell));
                    }
                } // foreach (DataGridViewCell cell in CurrentGrid.SelectedCells)
                GridViewExtensions.GridFilters.NumericGridFilterControl gridNumeric;
                foreach (KeyValuePair<IGridFilter, string> pair in dict)
                {
                    // A numeric filter gets the same value in both of its text boxes; any other
                    // filter gets it as its control text.
                    gridNumeric = pair.Key.FilterControl as GridViewExtensions.GridFilters.NumericGridFilterControl;
                    if (gridNumeric != null)
                    {
                        gridNumeric.TextBox1.Text = pair.Value;
                        gridNumeric.TextBox2.Text = pair.Value;
                    }
                    else
                        pair.Key.FilterControl.Text = pair.Value;
                }
                dataGrid.RefreshFilters();
                dataGrid.AutoRefreshMode = refreshmode;
            } // try
             catch (System.Exception ex)
             {
                 gc.DebugErrorLog(ex, "tsmiFilterCellValue_Click ");
             }
        }

        /// <summary>
        /// Returns the names of the checked column items, in menu order, starting after the fixed
        /// entries. Each name equals a grid column name.
        /// </summary>
        private List<string> GetGroups()
        {
            List<string> groups = new List<string>();
            for (int i = GroupStart; i < tsButGroup.DropDownItems.Count; i++)
            {
                ToolStripMenuItem ts = tsButGroup.DropDownItems[i] as ToolStripMenuItem;
                if (ts != null && ts.Checked)
                    groups.Add(ts.Name);
            }
            return groups;
        }

        /// <summary>
        /// A null list means the groups are taken from the menu and the tree is refreshed at the
        /// end; a list passed in is applied without refreshing. An empty list does nothing.
        /// </summary>
        private void tsmiGroupCreate(List<string> aList)
        {
            try
            {
                bool allFromGui = false;
                if (aList == null)
                {
                    allFromGui = true;
                    aList = GetGroups();
                }

                if (aList.Count == 0)
                    return;

                // A single column needs no combined key; it becomes the grouping column directly.
                if (aList.Count == 1)
                {
                    m_strLastGroup = aList[0];
                    if (allFromGui)
                        tsmiGroupRefresh_Click(null, null);
                    return;
                }

                DataGridViewColumn group;
                string groupValue;
                // The group column is added to m_dt only once; later calls reuse it and overwrite
                // its values. The grid is disabled and the filter extender is detached from dgv
                // while the column is added, then both are restored.
                if (!m_dt.Columns.Contains(dmColumnGroup))
                {
                    dataGrid.Enabled = false;
                    dataGrid.Extender.DataGridView = null;
                    DataColumn dc = new DataColumn(dmColumnGroup, typeof(string));
                    m_dt.Columns.Add(dc);
                    dataGrid.Extender.DataGridView = dgv;
                    dataGrid.Enabled = true;
                }

                group = dgv.Columns[dmColumnGroup];
                if (group != null)
                {
                    // Storing the column list in the hidden column's Tag lets the dropdown
                    // re-check the same items later.
                    group.Tag = aList;
                    group.Visible = false;
                }

                groupValue = "";
                foreach (DataRow row in m_dt.Rows)
                {
                    // Each row's key joins the listed columns' values, each followed by a space.
                    // For example, Layer "0" and BlockName "Door" give "0 Door ".
                    groupValue = "";
                    foreach (string headerText in aList)
                        groupValue += dm.GetValue(row, headerText) + " ";
                    dm.SetValue(row, dmColumnGroup, groupValue);
                }
                // From now on grouping uses the combined column instead of a real one.
                m_strLastGroup = dmColumnGroup;
                if (allFromGui)
                    tsmiGroupRefresh_Click(null, null);

            } // try
            catch (System.Exception ex)
            {
                gc.DebugErrorLog(ex, "tsmiGroupCreate ");
            }
        }

        /// <summary>
        /// Dispatches the fixed group menu entries. Refresh builds the grouping from the checked
        /// items, and save runs the layout action. Check all and uncheck all set every column item;
        /// clicks from any other sender are ignored.
        /// </summary>
        private void tsmiGroup_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (sender == tsmiGroupRefresh)
                {
                    tsmiGroupCreate(null);
                    return;
                }
                if (sender == tsmiGroupSave)
                {
                    tsButLayout3_Click(sender, e); // Tu nemoze byt menuItemZoom_Click ani tsmiDataAll_Click_Click, lebo sa to tu LEN zapne 
                    tbView.Focus(); // Fokus hodim niekam na blbost, aby doslo k Validate v textBox
                    return;
                }
                bool check = true;
                if (sender == tsmiGroupUncheckAll)
                    check = false;
                else if (sender != tsmiGroupCheckAll)
                    return;

                // bInternal keeps tsButGroup_DropDownOpening from rebuilding the items, which
                // would drop the new check states, when ShowDropDown reopens the menu below.
                bInternal = true;
                for (int i = GroupStart; i < tsButGroup.DropDownItems.Count; i++)
                {
                    ToolStripMenuItem ts = tsButGroup.DropDownItems[i] as ToolStripMenuItem;
                    if (ts != null)
                        ts.Checked = check;
                }
                tsButGroup.ShowDropDown();
                bInternal = false;
            } // try
            catch (System.Exception ex)
            {
                gc.DebugErrorLog(ex, "tsmiGroupClick ");
            }
        }

        /// <summary>
        /// Moves the checked column items to just after the fixed entries and keeps their relative
        /// order. For checked C then E, the list becomes E, C; inserting each at GroupStart gives
        /// C, E again. A null sender, as used by the opening handler, skips reopening the dropdown.
        /// </summary>
        private void tsButGroup_Click(object sender, System.EventArgs e)
        {
            bInternal = true;
            try
            {
                List<ToolStripMenuItem> checkedItems = new List<ToolStripMenuItem>();
                for (int i = GroupStart; i < tsButGroup.DropDownItems.Count; i++)
                {
                    ToolStripMenuItem ts = tsButGroup.DropDownItems[i] as ToolStripMenuItem;
                    if (ts != null && ts.Checked)
                        checkedItems.Insert(0, ts);
                }
                foreach (ToolStripMenuItem ts in checkedItems)
                {
                    tsButGroup.DropDownItems.Remove(ts);
                    tsButGroup.DropDownItems.Insert(GroupStart, ts);
                }
                if (sender != null) // ked je klik na polozku menu
                    tsButGroup.ShowDropDown();
            } // try
            catch (System.Exception ex)
            {
                gc.DebugErrorLog(ex, "tsButGroup_Click ");
            }
            bInternal = false;
        }

        /// <summary>
        /// The first five dropdown entries are fixed commands; every loop over column items starts
        /// at this index.
        /// </summary>
        int GroupStart { get { return 5; } }


        /// <summary>
        /// Always enables refresh only when some item is checked, then stops there if the code
        /// itself is opening the menu. Otherwise it removes all column items and adds one for each
        /// visible column, plus the duplicity column even when hidden. It then checks the items of
        /// the last grouping: the stored list for a combined group, or the single last column name.
        /// </summary>
        private void tsButGroup_DropDownOpening(object sender, System.EventArgs e)
        {
            List<string> aList = GetGroups();
            tsmiGroupRefresh.Enabled = aList.Count > 0;
            if (bInternal)
                return;

            try
            {
                int i;
                // Items are removed from the end so the fixed entries before GroupStart keep their
                // positions.
                while ((i = tsButGroup.DropDownItems.Count - 1) >= GroupStart)
                {
                    tsButGroup.DropDownItems.RemoveAt(i);
                }

                aList = null;
                if (m_strLastGroup == dmColumnGroup && dgvTree.Columns.Contains(dmColumnGroup))
                    aList = dgvTree.Columns[dmColumnGroup].Tag as List<string>;
                else
                {
                    aList = new List<string>();
                    aList.Add(m_strLastGroup);
                }

                ToolStripMenuItem item;
                // prida na koniec ToolStripMenu
                foreach (DataGridViewColumn col in dgv.Columns)
                {
                    if (col != null && (col.Visible || col.Name.Equals(dmColumnDuplicity)))
                    {
                        item = new ToolStripMenuItem(col.Name);
                        // Giving the item the column name lets GetGroups and the name comparison
                        // below return column names.
                        item.Name = col.Name; // pre stringCopmpare funkciu
                        tsButGroup.DropDownItems.Add(item);
                        // A click toggles the check through CheckOnClick and then runs
                        // tsButGroup_Click, which moves the checked items to the top and reopens
                        // the menu.
                        item.Click += new System.EventHandler(tsButGroup_Click);
                        item.CheckOnClick = true;
                    }
                }

                List<ToolStripMenuItem> checkedItems = new List<ToolStripMenuItem>();
                // Matching ignores case. Inserting at index 0 reverses the list, and inserting
                // each item at GroupStart reverses it back, so the items appear in the stored
                // group order.
                foreach (string groupName in aList)
                {
                    for (i = GroupStart; i < tsButGroup.DropDownItems.Count; i++)
                    {
                        item = tsButGroup.DropDownItems[i] as ToolStripMenuItem;
                        if (item != null && item.Name.Equals(groupName, StringComparison.InvariantCultureIgnoreCase))
                            checkedItems.Insert(0, item);
                    }
                }

                foreach (ToolStripMenuItem ts in checkedItems)
                {
                    ts.Checked = true;
                    tsButGroup.DropDownItems.Remove(ts);
                    tsButGroup.DropDownItems.Insert(GroupStart, ts);
                }

                tsmiGroupRefresh.Enabled = checkedItems.Count > 0;
                tsmiGroupUncheckAll.Enabled = checkedItems.Count > 0;

                // Reorders once more with a null sender, so the menu that is already opening is
                // not opened again.
                tsButGroup_Click(null, null);
            } // try
            catch (System.Exception ex)
            {
                gc.DebugErrorLog(ex, "tsButGroup_DropDownOpening ");
            }
        }

        private void tsButGroup_DropDownClosed(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Saves the current data set through dbUtil.
        /// </summary>
        void tsmiDbSave_Click(object sender, System.EventArgs e)
        {
            dbUtil.dsSave();
        }
        
        /// <summary>
        /// Shows the drawing list for the current table as a dialog owned by this form, with the
        /// culture override in effect.
        /// </summary>
        private void menuTreeDwgList_Click(object sender, System.EventArgs e)
        {
            using (MyCultureOverride mycult = new MyCultureOverride())
            {
                List.DwgListForm form = new lantara.datamngr.List.DwgListForm(CurrentDmTableName);
                form.ShowDialog(this);
            } // using (MyCultureOverride mycult = new MyCultureOverride()
        }

        /// <summary>
        /// Rebuilds the recent-files submenu each time the menu opens. Only files that still exist
        /// and end in MDB, CDB or XML, in any case, are listed; the submenu is disabled when none
        /// are left.
        /// </summary>
        private void tsButDb_DropDownOpening(object sender, System.EventArgs e)
        {
            // The items are copied to a list first, because removing them while enumerating the
            // collection itself would break the enumeration.
            List<ToolStripItem> recentItems = new List<ToolStripItem>();
            foreach (ToolStripItem item in tsmiDbRecent.DropDownItems)
                recentItems.Add(item);
            foreach (ToolStripItem item in recentItems)
                tsmiDbRecent.DropDownItems.Remove(item);

            foreach (string fileName in Option.GetRecentFiles())
            {
                if (File.Exists(fileName))
                {
                    if (fileName.EndsWith("MDB", StringComparison.InvariantCultureIgnoreCase)
                        || fileName.EndsWith("CDB", StringComparison.InvariantCultureIgnoreCase) || fileName.EndsWith("XML", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Both Text and Tag hold the full path; the click handler reads Text.
                        ToolStripMenuItem tsFileName = new ToolStripMenuItem(fileName, lantara.datamngr.Properties.Resources.imageNext);
                        tsFileName.Click += new System.EventHandler(RecentMenuItem_Click);
                        tsFileName.Tag = fileName;
                        tsmiDbRecent.DropDownItems.Add(tsFileName);
                    }
                }
            }
            tsmiDbRecent.Enabled = tsmiDbRecent.DropDownItems.Count > 0;
        }

        /// <summary>
        /// Opens a recent file. MDB and CDB files select the Access type, and the method is
        /// switched to Process only when the type was not Access already. Any other file selects
        /// the Xml method with an unknown type. The catalog is then set to the path and the project
        /// open handler does the loading.
        /// </summary>
        void RecentMenuItem_Click(object sender, System.EventArgs e)
        {
            ToolStripItem ts = sender as ToolStripItem;
            if (ts == null)
                return;

            string fileName = ts.Text;
            if (!su.FileExists(fileName))
                return;
            if (fileName.EndsWith("MDB", StringComparison.InvariantCultureIgnoreCase) || fileName.EndsWith("CDB", StringComparison.InvariantCultureIgnoreCase))
            {
                if (dbUtil.CurrentSqlType != dbUtil.SqlType.Access)
                {
                    dbUtil.CurrentSqlMethod = dbUtil.SqlMethod.Process; // Inak xml to nezvlada
                    dbUtil.CurrentSqlType = dbUtil.SqlType.Access;
                }
            }
            else
            {
              dbUtil.CurrentSqlMethod = dbUtil.SqlMethod.Xml; // Inak xml to nezvlada
              dbUtil.CurrentSqlType = dbUtil.SqlType.Unknown;
            }

            dbUtil.CurrentCatalog = ts.Text;
            tsmiDbProject_Click(sender, e);
        }

        /// <summary>
        /// When licensed, asks for confirmation, deactivates, rereads the license state and updates
        /// the title. Otherwise it starts the activation executable, passing a language-specific
        /// XML from the same folder or else the plain one, quoted. If neither exists it passes no
        /// argument. The method returns right after starting the process; p_Exited updates the
        /// state later.
        /// </summary>
        private void tsmiActDeact_Click(object sender, System.EventArgs e)
        {
            if (gc.JeLNDM)
            {
                if (!su.YesNo(gc.S("Do_you_want_to_deactivate_datamanager")))
                    return;
                util.TAlic.Deactivate(false);
                gc.LNDM();
                ShowTrial();
            }
            else
            {
                string f = su.GetTurboFile("TurboActivate", ".exe");
                try
                {
                    string xml = string.Format(@"{0}\TurboActivate{1}.xml", su.GetDirectoryName(f), gc.Language);
                    gc.DebugMsg("xml = " + xml);
                    if (!File.Exists(xml))
                        xml = string.Format(@"{0}\TurboActivate.xml", su.GetDirectoryName(f));

                    string args;
                    if (File.Exists(xml))
                        args = "\"" + xml + "\"";
                    else
                        args = "";

                    gc.DebugMsg(" => xml = " + xml + "\n => ARG=" + args);

                    Process p = new Process
                    {
                        StartInfo = { FileName = f, Arguments = args },
                        EnableRaisingEvents = true
                    };
                    p.Exited += new EventHandler(p_Exited);
                    p.Start();
                }
                catch (System.Exception ex)
                {
                    gc.DebugError(ex, "Activation");
                }
            }
        }
        /// <summary>
        /// Exited is raised on a thread other than the UI thread, so the handler unhooks itself and
        /// uses Invoke to run the license check on the form's thread.
        /// </summary>
        private void p_Exited(object sender, EventArgs e)
        {
            ((Process)sender).Exited -= new EventHandler(p_Exited);
            this.Invoke(new IsActivatedDelegate(CheckIfActivated));
        }
        private delegate void IsActivatedDelegate();
        /// <summary>
        /// Rereads the license state, then updates the menu text and the window title to match.
        /// </summary>
        private void CheckIfActivated()
        {
            gc.LNDM();
            ShowTrial();
        }

        /// <summary>
        /// The title shows DEMO when no trial days remain, otherwise the remaining count; 12 days
        /// give "lantara - datamanager TRIAL #12". The trial extension entry is visible only while
        /// unlicensed.
        /// </summary>
        private void ShowTrial()
        {
            tsmiActDeact.Text = gc.JeLNDM ? gc.S("Deactivate_License") : gc.S("Activate_License");
            tsmiTrialExtension.Visible = !gc.JeLNDM;
            if (gc.JeLNDM)
            {
                Text = "lantara - datamanager";
                return;
            }
            if (gc.TrialDaysRemaining == 0)
                Text = "lantara - datamanager DEMO";
            else
                Text = "lantara - datamanager TRIAL #" + gc.TrialDaysRemaining.ToString();

        }

        /// <summary>
        /// Reads a semicolon-separated CSV chosen by the user and inserts one block per row through
        /// acadUtil. It stops silently if no file is chosen or the file has no rows. It then
        /// reports the inserted count and offers to reload the table from the drawings.
        /// </summary>
        private void tsmiBlockCloneInsertFrom_Click(object sender, System.EventArgs e)
        {
            string fileName;
            fileName = su.GetFileName(this, false, "csv", "", "Block Template sCSV");
            if (string.IsNullOrEmpty(fileName))
                return;

            DataTable dt = su.File2DataTable(fileName, ";");
            if (dt.Rows.Count == 0)
                return;

            int count = lantara.datamngr.Autocad.acadUtil.InsertBlocksFromDataTable(dt);
            if (count == 0)
            {
                su.MessageInfo(gc.S("None_block_inserted"));
                return;
            }
            if (su.YesNo(gc.S("Inserted_blocks") + count.ToString() + "\n\n" + gc.S("Want_actualize_from_dwg")))
                RefreshTable();
        }

        /// <summary>
        /// Builds one row per block of the selected rows: drawing, block name, colour index, layer,
        /// insertion point X/Y/Z and rotation. Each attribute adds an "ATT:tag" value. If an
        /// exception occurs it is logged, and the rows added before it are returned.
        /// </summary>
        DataTable BlockRows2DataTable(CDmRowsObject pRows)
        {
            DataTable dt = new DataTable();
            try
            {
                DataRow row;
                foreach(CBlock block in lantara.datamngr.Autocad.acadUtil.DmRows2BlockList(pRows))
                {
                    row = dt.NewRow();
                    dm.SetValue(row, "DWG", block.dwgName);
                    dm.SetValue(row, "BlockName", block.blockName);
                    dm.SetValue(row, "ColorIndex", block.colorIndex);
                    dm.SetValue(row, "Layer", block.layer);
                    dm.SetValue(row, "PointOrigin_X", block.pointOrigin.X);
                    dm.SetValue(row, "PointOrigin_Y", block.pointOrigin.Y);
                    dm.SetValue(row, "PointOrigin_Z", block.pointOrigin.Z);
                    dm.SetValue(row, "Rotation", block.Rotation);
                    foreach (lantara.datamngr.Autocad.CAttrib attrib in block.pAtribList)
                    {
                        dm.SetValue(row, "ATT:" + attrib.tag, attrib.textString);
                        // A colour index of 0 is not written, so such attributes get no
                        // "ATT:tag:ColorIndex" value.
                        if (attrib.colorIndex != 0)
                            dm.SetValue(row, "ATT:" + attrib.tag + ":ColorIndex", attrib.colorIndex);
                    }
                    dt.Rows.Add(row);
                } // foreach (CBlock block in ...)
            } // try
            catch (System.Exception ex)
            {
                gc.DebugError(ex, "BlockRows2DataTable");
            }
            return dt;
        }

        /// <summary>
        /// Exports the selected blocks in the same semicolon format the import reads. The suggested
        /// file name comes from the first row's block name, so block Door gives "dman_Door.csv".
        /// After saving, the file is opened with its default application.
        /// </summary>
        private void tsmiBlockCloneCreateCSV_Click(object sender, System.EventArgs e)
        {
            CDmRowsObject pRows = GetSelectedObjects();
            if (pRows == null || pRows.Rows.Count == 0) //vec je osetrena ak nic nie je vybrate, v databaze je 0 riadkov
            {
                gc.DebugMsg("NONE SELECTED");
                return;
            }

            DataTable dt;
            dt = BlockRows2DataTable(pRows);
            if (dt.Rows.Count == 0)
                return;

            string fileNameFrom = "dman_" + dm.GetValue(dt.Rows[0], "BlockName") + ".csv";

            string fileName;
            fileName = su.GetFileName(this, true, "csv", fileNameFrom, "Block Template sCSV");
            if (string.IsNullOrEmpty(fileName))
                return;

            su.DataTable2File(dt, fileName, ";");

            if (su.FileExists(fileName))
                Process.Start(fileName);

        }

        /// <summary>
        /// Keeps the project combo box and the tree as wide as the left panel; the tree fills the
        /// panel from its top edge down to 1 pixel above the bottom.
        /// </summary>
        private void splitMain_Panel1_Resize(object sender, System.EventArgs e)
        {
            cbProject.Width = splitMain.Panel1.Width - 0;

            treeView.Width = splitMain.Panel1.Width - 0;
            treeView.Height = splitMain.Panel1.Height - 1 - treeView.Top;
        }

        /// <summary>
        /// Asks for a timed license key; cancelling stops here. The entered text is passed to the
        /// trial extension, and the license state and title are refreshed after the culture
        /// override ends.
        /// </summary>
        private void tsmiTrialExtension_Click(object sender, System.EventArgs e)
        {
            try
            {
                using (MyCultureOverride mycult = new MyCultureOverride())
                {
                    EditStringForm frm = new EditStringForm(gc.S("To_obtain_timed_license_key_contact_"), gc.S("Timed_License"), gc.S("Paste_timed_license_key"), "", false);
                    if (frm.ShowDialog(su.TopMost) != DialogResult.OK)
                        return;
                    util.TAlic.ExtendTrial(frm.m_sName);
                }

                CheckIfActivated();
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "Trial extension");
            }
        }

        /// <summary>
        /// Collects the drawing file of each selected row and refreshes the current table from
        /// those drawings, then selects the table again to reload it. A file appears once per
        /// selected row taken from it.
        /// </summary>
        private void menuItemRefreshSelectedDwg_Click(object sender, System.EventArgs e)
        {
            string tableName = CurrentDmTableName;
            if (string.IsNullOrEmpty(tableName))
                return;

            Cursor cur = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            List<string> files = new List<string>();
            CDmRowsObject pRows = GetSelectedObjects();
            if (pRows == null || pRows.Rows.Count == 0)
            {
                gc.DebugMsg("NONE SELECTED");
                return;
            }
            foreach (CDmRowObjectMulti rowObject in pRows.Rows)
                files.Add(rowObject.File);

            dbUtil.DmTableRefreshDwg(tableName, files);
            SelectTable(CurrentDmTableName);
            Cursor.Current = cur;
        }

        #endregion // Click

        /// <summary>
        /// Disposes the designer's components only when called with disposing set to true, then
        /// lets the base form release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
