/*
 * Drives the data manager form's grid and tree: right-click menus on grid cells and column
 * headers, hiding and showing columns, the layout buttons, the external drawing dropdown, and
 * creating, editing, dropping and renaming tables from the tree. The form holds two grids, dgv and
 * dgvTree, the latter with OutlookGridRow group rows, and CurrentGrid is whichever one is active;
 * most selection helpers skip group rows so callers see only data rows. Rows in either grid and in
 * the backing DataTable m_dt are matched by the pair of drawing id and handle values, which is how
 * selection and edited values are carried between the two grids and the table. Code-driven edits
 * raise bInternal while they change data. Header menu items carry string tags such as "hide3",
 * "show3", "showall" and "save", which HeaderMenuItem_Click parses.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Data;


using lantara.datamngr.Properties;


namespace lantara.datamngr.dman
{
	public partial class dmForm : Form
	{
		#region GridData

		#region DataGrid Context Menu
		// **  Context Menu  **

		private bool IsSystemColumn(string sColumnName)
		{
			// The comparison ignores case, so "HANDLE" also matches. These columns are never
			// offered in the show-column submenu and are never revealed by "show all".
			return   sColumnName.Equals(dbUtil.DmColumnId,     StringComparison.InvariantCultureIgnoreCase)
				  || sColumnName.Equals(dbUtil.DmColumnDwgId,  StringComparison.InvariantCultureIgnoreCase)
				  || sColumnName.Equals(dbUtil.DmColumnHandle, StringComparison.InvariantCultureIgnoreCase)
				  || sColumnName.Equals(dbUtil.DmColumnFlag,   StringComparison.InvariantCultureIgnoreCase)
				;
		}

        private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            gc.DebugMsg("treeView_AfterSelect Node " + e.Node.Text);

            ShowData(e.Node, false);
        }

        private void dataGrid_MouseDown(object sender, MouseEventArgs e)
		{
			DataGridView.HitTestInfo hit = dgv.HitTest(e.X, e.Y);
			// Stores the index of the header column under the press in m_iHeaderDown, or -1 when
			// the press lands anywhere else; the hit test is made on dgv.
			m_iHeaderDown = hit.Type == DataGridViewHitTestType.ColumnHeader ? hit.ColumnIndex : -1;
		}

		private void dataGrid_MouseUp(object sender, MouseEventArgs e)
		{
			try
			{
				// Only right clicks are handled: a header opens the column menu, and a data cell
				// selects itself and opens the grid context menu.
				if (e.Button == MouseButtons.Right)
				{
					DataGridView.HitTestInfo hti = CurrentGrid.HitTest(e.X, e.Y);
					if (hti != null)
					{
						if (hti.Type == DataGridViewHitTestType.ColumnHeader)
						{
							ShowHeaderMenu(hti.ColumnIndex);
						}
						else
						if (hti.Type == DataGridViewHitTestType.Cell && hti.RowIndex >= 0 && hti.RowIndex < CurrentGrid.Rows.Count
										 && hti.ColumnIndex >= 0 && hti.ColumnIndex < CurrentGrid.Columns.Count)
						{
							// In cell-select mode, a click outside the current selection clears it
							// first, so the menu acts on the clicked cell; a click inside keeps a
							// multi-cell selection intact. A group row in dgvTree returns early,
							// so no selection is made and no menu opens.
							if (CurrentGrid.SelectionMode == DataGridViewSelectionMode.CellSelect)
							{
								DataGridViewCell clickedCell = CurrentGrid.Rows[hti.RowIndex].Cells[hti.ColumnIndex];
								if (!CurrentGrid.SelectedCells.Contains(clickedCell))
								{
									foreach (DataGridViewCell cell in CurrentGrid.SelectedCells)
									{
										cell.Selected = false;
									}
								}
								if (CurrentGrid == dgvTree && clickedCell.OwningRow is OutlookGridRow && ((clickedCell.OwningRow as OutlookGridRow)).IsGroupRow)
								{
									return;
								}
								clickedCell.Selected = true;
							}
							else
							{
								// Row mode follows the same rule with whole rows: an unselected
								// row replaces the selection, and a group row in dgvTree ends the
								// handler without a menu.
								if (!CurrentGrid.SelectedRows.Contains(CurrentGrid.Rows[hti.RowIndex]))
								{
									foreach (DataGridViewRow row in CurrentGrid.SelectedRows)
									{
										row.Selected = false;
									}
								}
								if (CurrentGrid == dgvTree && CurrentGrid.Rows[hti.RowIndex] is OutlookGridRow && ((CurrentGrid.Rows[hti.RowIndex]) as OutlookGridRow).IsGroupRow)
								{
									return;
								}
								CurrentGrid.Rows[hti.RowIndex].Selected = true;
							}

							// The menu opens only when the grid has rows, at the mouse position
							// relative to dataGrid.
							if (CurrentGrid.RowCount > 0)
							{
								contextMenuDataGrid.Show((System.Windows.Forms.Control)dataGrid, new System.Drawing.Point(e.X, e.Y));
							}
						}
					}
				}
			}
			catch (Exception exc)
			{
				gc.DebugErrorLog(exc, "dataGrid_MouseUp");
			}
		}

		/// <summary>
		/// Builds a fresh menu on each call: a hide entry for the clicked column, added only when
		/// the index is in range, a show submenu listing hidden non-system columns, and a
		/// save-layout entry. Tags pair the action with the column index, so hiding column 3 gives
		/// "hide3".
		/// </summary>
		private void ShowHeaderMenu(int iColumn)
		{
			try
			{
				ContextMenuStrip hideMenu = new ContextMenuStrip();
                ToolStripMenuItem mi;

				if (iColumn >= 0 && iColumn < CurrentGrid.ColumnCount)
				{
                    mi = new ToolStripMenuItem(gc.S("Hide_column") + ": " + CurrentGrid.Columns[iColumn].Name, global::lantara.datamngr.Properties.Resources.col_hide, new EventHandler(HeaderMenuItem_Click));
					mi.Tag = "hide" + iColumn.ToString();
					hideMenu.Items.Add(mi);
				}

                mi = new ToolStripMenuItem(gc.S("Show_column") + ": ", global::lantara.datamngr.Properties.Resources.col_show);
				ToolStripItem item;

				foreach (DataGridViewColumn c in CurrentGrid.Columns)
				{
					if (c != null && !c.Visible && !IsSystemColumn(c.Name))
					{
						// Names shorter than two characters are wrapped in quotes so that a
						// one-letter or empty name stays visible in the menu; for example "A" is
						// shown as 'A'.
						item = mi.DropDownItems.Add((c.Name.Length < 2 ? "'" + c.Name + "'" : c.Name), global::lantara.datamngr.Properties.Resources.col_link, new EventHandler(HeaderMenuItem_Click));
                        item.Tag = "show" + c.Index.ToString();
					}

				}

				if (mi.DropDownItems.Count > 0)
				{
					// "Show all" and a separator are added only when two or more columns are
					// hidden. Both are inserted at index 0, so the later insert puts "Show all"
					// above the separator.
					if (mi.DropDownItems.Count > 1)
					{
						mi.DropDownItems.Insert(0, new ToolStripSeparator());

						item = new ToolStripMenuItem(gc.S("Show_all_columns"), global::lantara.datamngr.Properties.Resources.col_all, new EventHandler(HeaderMenuItem_Click));
						item.Tag = "showall";
						mi.DropDownItems.Insert(0, item);
					}

					// add separator
					hideMenu.Items.Add(new ToolStripSeparator());
					hideMenu.Items.Add(mi);
				}

				// add separator
				hideMenu.Items.Add(new ToolStripSeparator());
                // The save-layout entry is always present, even when there is no valid column to
                // hide.
                mi = new ToolStripMenuItem(gc.S("Save_Columns_Layout"), global::lantara.datamngr.Properties.Resources.col_save, new EventHandler(HeaderMenuItem_Click));
				mi.Tag = "save";
				hideMenu.Items.Add(mi);

				// Show the context menu
				hideMenu.Show(Cursor.Position);
			}
			catch
			{
			}
		}

		private void HeaderMenuItem_Click(Object sender, EventArgs e)
		{
			// Retrieve the clicked item
			ToolStripItem item = sender as ToolStripItem;
			// Items without a string tag are ignored; the show submenu parent is one such item.
			if (item == null || !(item.Tag is System.String))
				return;

			try
			{
				string s = item.Tag as string;
				if (s.StartsWith("hide") || s.StartsWith("show"))
				{
					// "showall" is tested inside this branch because it also starts with "show".
					// It reveals every hidden non-system column in both grids.
					if (s == "showall")
					{
						foreach (DataGridViewColumn c in dgv.Columns)
						{
							if (c != null && !c.Visible && !IsSystemColumn(c.Name))
							{
								c.Visible = true;
							}
						}
						foreach (DataGridViewColumn c in dgvTree.Columns)
						{
							if (c != null && !c.Visible && !IsSystemColumn(c.Name))
							{
								c.Visible = true;
							}
						}
					}
					else
					{
						// For a tag such as "show3", Substring(4) yields "3". The same index is
						// then applied to dgv and to dgvTree, each checked against that grid's
						// column count.
						int i = su.String2Int(s.Substring(4));
						if (i >= 0 && i < dgv.Columns.Count)
						{
							dgv.Columns[i].Visible = s.StartsWith("show");
						}
						if (i >= 0 && i < dgvTree.Columns.Count)
						{
							dgvTree.Columns[i].Visible = s.StartsWith("show");
						}
					}
				}
				else if (s.StartsWith("option"))
				{
				}
				else if (s.StartsWith("save"))
				{
					// The "option" branch above does nothing, and "save" stores the layout through
					// SaveColumnLayout(0).
					SaveColumnLayout(0);
				}
			}
			catch (Exception exc)
			{
				gc.DebugError(exc, "HeaderMenuItem_Click");
			}
		}

		public DataTable CurrentDataTable
		{
			get { return m_dt; }
		}

		private void tsButLayout1_Click(object sender, EventArgs e)
		{
			// Layout 1 collapses both left panels, layout 2 opens only splitMain's left panel, and
			// layout 3 opens both. Each button checks itself and unchecks the other two, so they
			// behave like a radio group, and the choice is stored under "butLayout".
			Option.SetLast("butLayout", 1);

			tsButLayout1.CheckState = CheckState.Checked;
			tsButLayout2.CheckState = CheckState.Unchecked;
			tsButLayout3.CheckState = CheckState.Unchecked;

			splitMain.Panel1Collapsed = true;
			splitRight.Panel1Collapsed = true;
		}

		private void tsButLayout2_Click(object sender, EventArgs e)
		{
			Option.SetLast("butLayout", 2);

			tsButLayout1.CheckState = CheckState.Unchecked;
			tsButLayout2.CheckState = CheckState.Checked;
			tsButLayout3.CheckState = CheckState.Unchecked;

			splitMain.Panel1Collapsed = false;
			splitRight.Panel1Collapsed = true;
		}

		private void tsButLayout3_Click(object sender, EventArgs e)
		{
			Option.SetLast("butLayout", 3);

			tsButLayout1.CheckState = CheckState.Unchecked;
			tsButLayout2.CheckState = CheckState.Unchecked;
			tsButLayout3.CheckState = CheckState.Checked;

			splitMain.Panel1Collapsed = false;
			splitRight.Panel1Collapsed = false;
		}

		private void tsTbMaxExternal_TextChanged(object sender, EventArgs e)
		{
            // Every text change writes the parsed value straight to acad.ExtDwgMaximum.
            acad.ExtDwgMaximum = su.String2Int(tsTbMaxExternal.Text);
		}

		private void tsItemCloseAll_Click(object sender, EventArgs e)
		{
			acad.ExtDwgClear(); // nie quit all
		}

		private void tsItemQuitAll_Click(object sender, EventArgs e)
		{
			acad.ExtDwgQuitAll();
		}

		public bool VisibleButExternalDwg
		{
			set { tsButExternalDwg.Visible = value; }
		}

		private void tsButExternalDwg_Click(object sender, EventArgs e)
		{
			try
			{
				// Rebuilds the dropdown each time it is opened. Items from index 5 onward are
				// removed, which keeps the first five entries, and then each external drawing name
				// is added disabled as a read-only list entry. Close-all is enabled only while
				// ExtDwgChangedCount is above zero.
				List<string> list = acad.ExtDwgGetList();
				gc.DebugMsg("tsButExternalDwg.DropDownItems=" + tsButExternalDwg.DropDownItems.Count.ToString() + "  listExt=" + list.Count.ToString());

				// remove all ext_set items
				while (tsButExternalDwg.DropDownItems.Count > 5)// nech sa nezmazu 4 fixed polozky v menu
				{
					tsButExternalDwg.DropDownItems.RemoveAt(5);
				}

				// add new ext_set items
				foreach (string s in list)
				{
					gc.DebugMsg(" ExternalDwg = '" + s + "'");
					tsButExternalDwg.DropDownItems.Add(s).Enabled = false;
				}

				tsItemCloseAll.Enabled = (acad.ExtDwgChangedCount() > 0);
			}
			catch (Exception exc)
			{
				gc.DebugError(exc, "tsButExternalDwg_Click");
				// Any error here clears the external drawing set through ExtDwgClear.
				acad.ExtDwgClear(); // ak je nejaka chyba, tak zmaze vsetko
			}
		}

		private void dataGrid_DataError(object sender, DataGridViewDataErrorEventArgs e)
		{
			gc.DebugMsg("dataGrid_DataError " + e.Exception.Message + "\n COL=" + e.ColumnIndex + " ROW=" + e.RowIndex);
			// somebody sets invalid value
			try
			{
				// Shows the failure on the offending cell, for example "Width = 'abc' " followed
				// by the exception text with "DataGridView" removed. The indices are checked
				// against dgv's row and column counts, and any further exception is swallowed.
				if (e.RowIndex < dgv.Rows.Count && e.ColumnIndex < dgv.Columns.Count)
				{
					dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].ErrorText = String.Format("{0} = '{1}'", dgv.Columns[e.ColumnIndex].Name, dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].Value) + " " + e.Exception.Message.Replace("DataGridView", "");
				}
			}
			catch
			{
			}
		}
		#endregion

		#endregion GridData

		#region Table generator

		private bool TableGenerator(string strTable)
		{
            gc.DebugMsg("TableGenerator " + strTable);
			// The dialog runs under MyCultureOverride and is owned by this form only while the
			// form is visible. An empty name comes from the create buttons, and an existing name
			// comes from the edit menu. On OK the new table name is stored as the last selection,
			// the tree is rebuilt, and that table is selected. A cancelled dialog returns false.
			using (new MyCultureOverride())
			{
				dmTableGenForm tableGenForm = new dmTableGenForm(strTable);
				if (tableGenForm.ShowDialog(this.Visible ? this : null) != System.Windows.Forms.DialogResult.OK)
					return false;
				Option.SetLast("SelectedTable", tableGenForm.TableName);
                gc.DebugMsg("TableGenerator-Pred FillTreeView");
				FillTreeView();
                gc.DebugMsg("TableGenerator-Pred SelectTable '" + tableGenForm.TableName + "'");
				SelectTable(tableGenForm.TableName);
			}
			return true;
		}

		private void tsButCreateTable_Click(object sender, EventArgs e)
		{
			TableGenerator("");
		}
		#endregion

		#region TableActions
		NodeType CurrentNodeType
		{
			get
			{
				// A missing tag or a tag value below 1 gives None. A tag boxed as a plain Int32
				// also gives None and is logged, so only tags stored as NodeType with a value of 1
				// or more reach the final cast.
				if (treeView.SelectedNode == null || treeView.SelectedNode.Tag == null || (int)treeView.SelectedNode.Tag < 1)
					return NodeType.None;
				if (treeView.SelectedNode.Tag.GetType() == ((object)1).GetType())
				{
					gc.DebugMsg("\n\n***** pozri este node type " + treeView.SelectedNode.Tag.ToString() + " \n");
					return NodeType.None;
				}
				return (NodeType)treeView.SelectedNode.Tag;
			}
		}

		public string CurrentNodeName
		{
			get
			{
				// Only nodes whose tag value is 10 or more yield their text; all others give "".
				if (treeView.SelectedNode == null || treeView.SelectedNode.Tag == null || (int)treeView.SelectedNode.Tag < 10)
					return "";
				return treeView.SelectedNode.Text;
			}
		}

		public string CurrentDmTableName
		{
			get
			{
				// For a filter node, the table comes from m_dt's "ParentName" extended property,
				// or "" when that property is absent. For a table node, the node text is used.
				// Every other node type gives "".
				if (CurrentNodeType == NodeType.Filter)
				{
					if (m_dt != null && m_dt.ExtendedProperties.Contains("ParentName"))
						return m_dt.ExtendedProperties["ParentName"].ToString();
					return "";
				}
				if (CurrentNodeType != NodeType.Table)
					return "";
				return CurrentNodeName;
			}
		}

		private void tsButTableRefresh_Click(object sender, System.EventArgs e)
		{
			RefreshTable();
		}

		public bool RefreshTable()
		{
			// Returns false without doing anything when no table is current. Otherwise it shows
			// the wait cursor, refreshes the table through dbUtil, reselects it to reload the
			// grid, and restores the previous cursor. It returns the refresh result even though
			// SelectTable runs in either case.
			string strName = CurrentDmTableName;
			if (string.IsNullOrEmpty(strName))
				return false;

			Cursor cur = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			bool bRet = dbUtil.DmTableRefresh(strName);
			SelectTable(strName);
			Cursor.Current = cur;
			return bRet;
		}

		public bool WriteToDwg()
		{
			// Always writes every row of dgv, whichever grid is active and whatever is selected.
			return acadUtil.WriteToDwg(GetAllObjects());
		}

		private void tsButTableWriteToDwg_Click(object sender, EventArgs e)
		{
			WriteToDwg();
		}

		private void menuItemRefreshAll_Click(object sender, EventArgs e)
		{
			// The refresh-all menu entry reloads the whole current table, the same as the toolbar
			// button.
			RefreshTable();
		}

		private void menuItemRefreshSelected_Click(object sender, EventArgs e)
		{
			// bInternal stays raised while the selected objects are refreshed. The finally block
			// sets it back to false on every exit, including the early return when nothing is
			// selected.
			bInternal = true;
			try
			{
				CDmRowsObject selObject = GetSelectedObjects();
				if (selObject == null || selObject.Rows.Count == 0)
				{
					gc.DebugMsg("NONE SELECTED");
					return;
				}

				dbUtil.RefreshSelected(CurrentDmTableName, selObject);
			}
			finally
			{
				bInternal = false;
			}
		}

		/// <summary>
		/// Uses the first selected row, or else the row of the first selected cell, and builds the
		/// object from that row's drawing path and its handle parsed to a long. Returns null when
		/// no table is loaded, nothing is selected, or an error occurs.
		/// </summary>
		CDmRowObject GetSelectedRow()
		{
			try
			{
				if (CurrentDataTable == null)
					return null;

				// get selected row
				DataGridViewRow row = null;
				if (CurrentGrid.SelectedRows != null && CurrentGrid.SelectedRows.Count > 0)
				{
					row = CurrentGrid.SelectedRows[0];
				}
				else if (CurrentGrid.SelectedCells != null && CurrentGrid.SelectedCells.Count > 0)
				{
					row = CurrentGrid.Rows[CurrentGrid.SelectedCells[0].RowIndex];
				}

				if (row != null)
				{
					return new CDmRowObject(dm.GetDwgPath(row), su.String2Long(dm.GetCellValue(row, dbUtil.DmColumnHandle)));
				}
			}
			catch (Exception exc)
			{
				gc.DebugError(exc, "GetSelectedRow");
			}

			return null;
		}

		CDmRowsObject GetAllObjects()
		{
			// Takes every row of dgv and all its columns, whichever grid is current.
			if (CurrentDataTable == null || dgv.Rows == null)
				return null;

			// get all objects
			CDmRowsObject list = new CDmRowsObject(dgv.Columns);

			foreach (DataGridViewRow row in dgv.Rows)
			{
				list.Add(row);
			}

			return list;
		}

		/// <summary>
		/// Skips group rows and returns null instead of an empty list when only group rows were
		/// selected, so callers need a single null check.
		/// </summary>
		CDmRowsObject GetSelectedRows()
		{
			try
			{
				if (CurrentDataTable == null || CurrentGrid.SelectedRows == null)
					return null;

				// get selected Objects	list
				CDmRowsObject list = new CDmRowsObject(CurrentGrid.Columns);

				foreach (DataGridViewRow row in CurrentGrid.SelectedRows)
				{
					if (row is OutlookGridRow && ((row) as OutlookGridRow).IsGroupRow)
						continue;
					list.Add(row);
				}
				if (list.Count == 0)
					return null;

				return list;
			}
			catch (Exception exc)
			{
				gc.DebugError(exc, "GetSelectedRows");
			}
			return null;
		}

		public List<DataGridViewRow> VisibleRows
		{
			get
			{
				List<DataGridViewRow> list = new List<DataGridViewRow>();

				// Keeps rows that are visible and are not group rows.
				foreach (DataGridViewRow row in CurrentGrid.Rows)
				{
					OutlookGridRow orow = row as OutlookGridRow;
					if (row.Visible && (orow == null || !orow.IsGroupRow))
						list.Add(row);
				}
				return list;
			}
		}

		public List<DataGridViewRow> SelectedRows
		{
			get
			{
				List<DataGridViewRow> list = new List<DataGridViewRow>();

				// Group rows are included here. In cell mode, the Contains check removes
				// duplicates, so three selected cells in one row add that row once.
				if (CurrentGrid.SelectedRows.Count > 0)
				{
					foreach (DataGridViewRow row in CurrentGrid.SelectedRows)
					{
						list.Add(row);
					}
				}
				else if (CurrentGrid.SelectedCells.Count > 0)
				{
					foreach (DataGridViewCell cell in CurrentGrid.SelectedCells)
					{
						if (!list.Contains(cell.OwningRow))
							list.Add(cell.OwningRow);
					}
				}
				return list;
			}
		}

		public int VisibleRowsCount
		{
			get
			{
				int count = 0;
				// For dgv, every row is counted regardless of its Visible flag. For dgvTree, only
				// visible non-group rows are counted.
				if (CurrentGrid == dgv)
				{
					return dgv.Rows.Count;
				}
				else
				{
					foreach (OutlookGridRow row in dgvTree.Rows)
					{
						if (row != null && !row.IsGroupRow && row.Visible)
							count++;
					}
				}
				return count;
			}
		}

		public int SelectedRowsCount
		{

			get
			{
				int count = 0;
				try
				{
					if (CurrentGrid.SelectedRows.Count > 0)
					{
						foreach (DataGridViewRow row in CurrentGrid.SelectedRows)
						{
							if (row is OutlookGridRow && ((row) as OutlookGridRow).IsGroupRow)
								continue;
							count++;
						}
					}
					// When cells are selected, their count replaces the row count and is reduced
					// to distinct non-group rows. For example, two cells in row 4 and one in row 7
					// give 2. If an exception occurs, the count reached so far is returned.
					if (CurrentGrid.SelectedCells.Count > 0)
					{
						count = 0;
						List<DataGridViewRow> list = new List<DataGridViewRow>();
						foreach (DataGridViewCell cell in CurrentGrid.SelectedCells)
						{
							if (cell.OwningRow is OutlookGridRow && ((cell.OwningRow) as OutlookGridRow).IsGroupRow)
								continue;
							if (!list.Contains(cell.OwningRow))
								list.Add(cell.OwningRow);
						}
						count = list.Count;
					}
				}
				catch
				{
				}
				return count;
			}
		}

		private CDmRowsObject GetSelectedObjects()
		{
			// Row and full-row selection modes go to GetSelectedRows; cell-select mode goes to
			// GetSelectedCells.
			if (CurrentGrid.SelectionMode != DataGridViewSelectionMode.CellSelect)
				return GetSelectedRows();
			else
				return GetSelectedCells();
		}

		CDmRowsObject GetSelectedCells()
		{
			try
			{
				if (CurrentGrid.SelectionMode != DataGridViewSelectionMode.CellSelect)
					return GetSelectedRows();

				if (CurrentDataTable == null || CurrentGrid.SelectedCells == null)
					return null;

				// get selected Objects	list
				List<DataGridViewColumn> cols = new List<DataGridViewColumn>();
				List<DataGridViewRow> rows = new List<DataGridViewRow>();

				// Collects the distinct columns and rows behind the selected cells, skipping group
				// rows. For example, cells (row 1, A) and (row 2, B) give columns A and B over
				// rows 1 and 2, so the result covers both columns for both rows.
				foreach (DataGridViewCell cell in CurrentGrid.SelectedCells)
				{
					if (cell.OwningRow is OutlookGridRow && ((cell.OwningRow) as OutlookGridRow).IsGroupRow)
						continue;

					if (!cols.Contains(cell.OwningColumn))
						cols.Add(cell.OwningColumn);

					if (!rows.Contains(cell.OwningRow))
						rows.Add(cell.OwningRow);
				}

				if (rows.Count == 0)
					return null;

				CDmRowsObject list = new CDmRowsObject(cols);
				foreach (DataGridViewRow row in rows)
				{
					list.Add(row);
				}

				return list;
			}
			catch (Exception exc)
			{
				gc.DebugError(exc, "GetSelectedCells");
			}

			return null;
		}

		private bool SelectAsOtherGrid()
		{
			// Mirrors the other grid's selection into CurrentGrid. It first clears the current
			// selection, then matches each selected cell or row by drawing id and handle and
			// selects the cell with the same column name, or the whole row. Hidden matches are
			// skipped. It returns false only when an exception occurs.
			DataGridView otherGrid = dgv;
			if (CurrentGrid == dgv)
				otherGrid = dgvTree;

			try
			{
				string strHandle, strDwgId;

				foreach (DataGridViewCell cell in CurrentGrid.SelectedCells)
				{
					cell.Selected = false; // deselect all
				}
				foreach (DataGridViewRow row in CurrentGrid.SelectedRows)
				{
					row.Selected = false; // deselect all
				}

				int iFirsRow = -1;
				foreach (DataGridViewCell cell in otherGrid.SelectedCells)
				{
					if (cell.OwningRow == null)
						continue;
					// Cells whose row has no handle cannot be matched and are skipped.
					strHandle = dm.GetCellValue(cell.OwningRow, dbUtil.DmColumnHandle);
					if (string.IsNullOrEmpty(strHandle))
						continue;
					strDwgId = dm.GetCellValue(cell.OwningRow, dbUtil.DmColumnDwgId);
					DataGridViewRow rg = GetRow(CurrentGrid, strDwgId, strHandle);
					if (rg != null && rg.Visible && rg.Cells[cell.OwningColumn.Name] != null)
					{
						rg.Cells[cell.OwningColumn.Name].Selected = true;
						if (rg.Visible)
						{
							// Tracks the lowest matched row index so the view can scroll the first
							// mirrored row to the top.
							if (iFirsRow < 0 || iFirsRow > rg.Index)
							{
								iFirsRow = rg.Index;
							}
						}
					}
				}

				foreach (DataGridViewRow row in otherGrid.SelectedRows)
				{
					strHandle = dm.GetCellValue(row, dbUtil.DmColumnHandle);
					strDwgId = dm.GetCellValue(row, dbUtil.DmColumnDwgId);
					DataGridViewRow rg = GetRow(CurrentGrid, strDwgId, strHandle);
					if (rg != null && rg.Visible)
					{
						rg.Selected = true;
						if (rg.Visible)
						{
							if (iFirsRow < 0 || iFirsRow > rg.Index)
							{
								iFirsRow = rg.Index;
							}
						}
					}
				}

				// The scroll happens only when at least one visible match was found.
				if (iFirsRow >= 0 && CurrentGrid.Rows[iFirsRow].Visible)
				{
					CurrentGrid.FirstDisplayedScrollingRowIndex = iFirsRow;
				}

				CurrentGrid.Refresh();

				gc.DebugMsg("SelectAsOtherGrid END");
				return true;

			}
			catch (Exception exc)
			{
				gc.DebugError(exc, "SelectOtherGrid");
			}
			return false;
		}


		public DataGridViewRow GetRow(DataGridView grid, string strDwgId, string strHandle)
		{
			// Returns null for a null or empty grid or for an empty drawing id or handle.
			// Otherwise it scans the rows linearly and returns the first row whose two cell values
			// equal the arguments as exact strings. Group rows in dgvTree are skipped, and a miss
			// is logged.
			if (grid == null || grid.Rows.Count == 0)
				return null;

			if (string.IsNullOrEmpty(strDwgId) || string.IsNullOrEmpty(strHandle))
				return null;

			if (grid == dgvTree)
			{
				foreach (OutlookGridRow row in dgvTree.Rows)
				{
					if (row == null || row.IsGroupRow)
						continue;

					if (strDwgId.Equals(dm.GetCellValue(row, dbUtil.DmColumnDwgId)) && strHandle.Equals(dm.GetCellValue(row, dbUtil.DmColumnHandle)))
						return row;
				}
			}
			else
			{
				foreach (DataGridViewRow row in grid.Rows)
				{
					if (strDwgId.Equals(dm.GetCellValue(row, dbUtil.DmColumnDwgId)) && strHandle.Equals(dm.GetCellValue(row, dbUtil.DmColumnHandle)))
						return row;
				}
			}
			gc.DebugMsg("!!! GetRow( " + grid.Name + ", " + strDwgId.ToString() + ", " + strHandle + " ) => null grid.Rows=" + grid.Rows.Count.ToString());

			return null;
		}

		private bool IsGroupedColumn(string strColumn)
		{
			// A column counts as grouped when it is the last grouping column. It also counts when
			// the last grouping is the combined dmColumnGroup column and the column's name is in
			// the name list stored in that column's Tag.
			if (su.Equals(strColumn, m_strLastGroup))
				return true;
			else if (su.Equals(dmColumnGroup, m_strLastGroup))
			{
				if (dgvTree.Columns.Contains(dmColumnGroup))
				{
					if (su.ContainsList(dgvTree.Columns[dmColumnGroup].Tag as List<string>, strColumn))
						return true;
				}
			}
			return false;
		}

		public bool SetValueGrid(DataGridView grid, int iRow, string strColumn, object oValueNew)
		{
			try
			{
				// Finds the DataRow in m_dt that carries the same drawing id and handle as grid
				// row iRow and writes the value there. bInternal is forced true during the write
				// and then restored to its earlier value. Editing a grouped column sets
				// m_groupRefresh.
				string strHandle = dm.GetCellValue(grid.Rows[iRow], dbUtil.DmColumnHandle);
				string strDwgId = dm.GetCellValue(grid.Rows[iRow], dbUtil.DmColumnDwgId);

				foreach (DataRow row in m_dt.Rows)
				{
					if (strDwgId.Equals(dm.GetValue(row, dbUtil.DmColumnDwgId)) && strHandle.Equals(dm.GetValue(row, dbUtil.DmColumnHandle)))
					{
						bool bIntSet = bInternal;
						bInternal = true;
						bool bRet = dm.SetValue(row, strColumn, oValueNew);
						if (IsGroupedColumn(strColumn))
						{
							m_groupRefresh = true;
						}
						bInternal = bIntSet;
						return bRet;
					}
				}
			}
			catch (Exception exc)
			{
				gc.DebugError(exc, "SetValueGrid");
			}
			// Reached when no DataRow matches or when an error occurs.
			return false;
		}

		public bool SetValueToOtherGrid(DataGridView gridFrom, int iRow, string strColumn, object oValueNew)
		{
			bool bInt = bInternal;
			bInternal = true;
			bool bRet = false;

			try
			{
				// Writes the value to the first matching DataRow in m_dt and then to the matching
				// row of the other grid. When that grid is dgvTree, its own SetValue runs before
				// the cell write, and the cell write's result becomes the return value. bInternal
				// is restored after the catch, so it is restored on error as well.
				DataGridView gridTo = (gridFrom == dgvTree ? dgv : dgvTree);

				// set the same value into both grids
				string strHandle = dm.GetCellValue(gridFrom.Rows[iRow], dbUtil.DmColumnHandle);
				string strDwgId = dm.GetCellValue(gridFrom.Rows[iRow], dbUtil.DmColumnDwgId);

				if (IsGroupedColumn(strColumn))
				{
					m_groupRefresh = true;
				}

				foreach (System.Data.DataRow row in m_dt.Rows)
				{
					if (strDwgId.Equals(dm.GetValue(row, dbUtil.DmColumnDwgId)) && strHandle.Equals(dm.GetValue(row, dbUtil.DmColumnHandle)))
					{
						bRet = dm.SetValue(row, strColumn, oValueNew);
						break;
					}
				}

				// to set value in the second grid
				DataGridViewRow row1 = GetRow(gridTo, strDwgId, strHandle);
				if (row1 != null)
				{
					if (gridTo == dgvTree)
					{
						bRet = dgvTree.SetValue(row1.Index, strColumn, oValueNew);
					}
					bRet = dm.SetCellValue(row1, strColumn, oValueNew);
				}
			}
			catch (Exception exc)
			{
				gc.DebugError(exc, "SetValueToOtherGrid");
			}

			gc.DebugMsg("SetValueToOtherGrid iRow=" + iRow.ToString() + "  strColumn=" + strColumn + " oValueNew=" + oValueNew.ToString() + " => bRet=" + bRet.ToString());
			bInternal = bInt;
			return bRet;
		}

		public bool ChangedField(int iDwgId, long lHandle, string strColumn, string strValueOld, string strValueNew)
		{
			try
			{
				// Only logs the change and returns false.
				gc.DebugMsg("dmForm ChangedField DWG:" + iDwgId.ToString() + "  " + strColumn + " = " + strValueOld + " => " + strValueNew);

				return false;
			}
			catch (Exception exc)
			{
				gc.DebugError(exc, "ChangedField");
			}
			bInternal = false;
			return false;
		}

		private void menuItemZoom_Click(object sender, EventArgs e)
		{
			gc.DebugMsg("menuItemZoom_Click");
			try
			{
				CDmRowsObject list = GetSelectedObjects();
				if (list == null || list.Rows.Count == 0)
				{
					gc.DebugMsg("menuItemZoom_Click NONE SELECTED");
					return;
				}

				// Zooms to the first selected object only, even when several are selected.
				acadUtil.Zoom(list.Rows[0]);
			}
			catch
			{
			}
		}
		#endregion

		#region TreeActions

		private void menuTreeEdit_Click(object sender, EventArgs e)
		{
			string strDmTable = CurrentDmTableName;

			// Only data manager tables open in the generator. Any other non-empty name shows a
			// warning, and an empty name does nothing.
			if (dbUtil.IsDmTable(strDmTable))
				TableGenerator(strDmTable);
			else if (!string.IsNullOrEmpty(strDmTable))
				su.MessageWarning(string.Format(gc.S("Table_is_not_of_datamanager_1"), strDmTable));
		}

		private dbUtil.TableType NoteType2TableType(NodeType nt)
		{
			// Maps tree node types to table types one to one; any other node type gives Unknown.
			if (nt == NodeType.Table)
				return dbUtil.TableType.BaseTable;
			else if (nt == NodeType.Filter)
				return dbUtil.TableType.Filter;
			else if (nt == NodeType.Query)
				return dbUtil.TableType.Query;
			else if (nt == NodeType.View)
				return dbUtil.TableType.View;
			return dbUtil.TableType.Unknown;
		}

		private void menuTreeRemove_Click(object sender, EventArgs e)
		{
			string strSelectedNode = CurrentNodeName;
			if (string.IsNullOrEmpty(strSelectedNode) || treeView.SelectedNode == null || treeView.SelectedNode.Tag == null)
				return;

			NodeType nodeType = CurrentNodeType;
			bool bDropped = false;

			// Base tables get the drop-table prompt, and other node types get the view/SQL prompt
			// and are mapped through NoteType2TableType. The tree is rebuilt only when the drop
			// succeeds.
			if (nodeType == NodeType.Table)
			{
				if (su.YesNo(this, string.Format(gc.S("Do_you_want_to_drop_table_1"), strSelectedNode)))
				{
					bDropped = dbUtil.DmDropTable(strSelectedNode, dbUtil.TableType.BaseTable);
				}
			}
			else if (su.YesNo(this, string.Format(gc.S("Do_you_want_to_drop_viewsql_1"), strSelectedNode)))
			{
				bDropped = dbUtil.DmDropTable(strSelectedNode, NoteType2TableType(nodeType));
			}
			if (bDropped)
			{
				FillTreeView();
			}
		}

		private void menuTreeRename_Click(object sender, EventArgs e)
		{
			// View nodes cannot be renamed. LabelEdit is switched on before BeginEdit and stays on
			// afterwards.
			if (CurrentNodeType == NodeType.View || treeView.SelectedNode == null)
				return;
			treeView.LabelEdit = true;
			treeView.SelectedNode.BeginEdit();
		}

		private void menuTreeAdd_Click(object sender, EventArgs e)
		{
			TableGenerator("");
		}

		private void treeView_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
		}

		#endregion

	}
}
