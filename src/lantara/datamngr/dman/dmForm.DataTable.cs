/*
 * Builds the form's navigation tree of tables, filters and queries from the current database,
 * loads the selected node's data into the grid, and restores that table's stored layout from
 * system data: column order, visibility and width, filter mode and values, sort, duplicate search
 * and grouping. FillTreeView empties the grid through SetDataTable(null) before rebuilding the
 * tree, ShowData chooses the data source by node type and passes it to SetDataTable, and
 * _SetDataTable does the binding and the layout. The bound table is kept in m_dt, which GetRow and
 * SetSort later read and change. Load restores the layout and window, and FormClosed saves the
 * selected table, group column and window status before releasing shared state.
 */
using GridViewExtensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;
using Microsoft.Win32;
using lantara.datamngr.dman;
using lantara;
using Autodesk.AutoCAD.Runtime;
using Exception = System.Exception;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace lantara.datamngr.dman {
	public partial class dmForm:Form {

		private void RestoreLayout() {
			// obnova layoutu
			InitOption();
			// The stored "butLayout" value picks the layout: 1 and 3 go to their own buttons, and
			// any other value falls back to layout 2.
			int nLayout=Option.GetLastInt("butLayout");
			if(nLayout==1) tsButLayout1_Click(tsButLayout1,null);
			else if(nLayout==3) tsButLayout3_Click(tsButLayout3,null);else tsButLayout2_Click(tsButLayout2,null);
			tsmiGroupSkinOutlook_Click();
		}

		/// <summary>
		/// Write-only: there is no getter, so only this form's own code reads bNoSetAcadAttribute.
		/// </summary>
		public bool NoSetAcadAttribute {
			set { bNoSetAcadAttribute=value; }
		}

		/// <summary>
		/// Clears and rebuilds the whole tree, sets menu and button visibility from the connection
		/// kind and the user's role, and falls back to table creation or project setup when no
		/// tables are found.
		/// </summary>
		private void FillTreeView() {
			gc.DebugMsg("FillTreeView");
			// When the application is exiting or the tree is being disposed, the form closes
			// instead of filling a control that is going away.
			if(gc.IsExited||treeView==null||treeView.Disposing) { gc.DebugMsg("MUST BY CLOSED"); Close(); return;}
			try {
				m_tnTable=null;
				m_tnView=null;
				m_tnQuery=null;
				treeView.Nodes.Clear();
				// The grid is emptied first so that it never keeps showing data for a node that
				// the rebuild removes.
				SetDataTable(null);
				bool bXml=dbUtil.CurrentSqlMethod==dbUtil.SqlMethod.Xml;
				// XML storage and Access catalogs are treated as file-based: the catalog is added
				// to recent files and the New and Open items are shown, while Save appears only
				// for XML and SQL editing is hidden for XML.
				bool bNatural=bXml||dbUtil.CurrentSqlType==dbUtil.SqlType.Access;
				if(bNatural) Option.AddRecentFile(dbUtil.CurrentCatalog);
				tsmiEditSql.Visible=!bXml;
				tsmiDbNew.Visible=bNatural;
				tsmiDbOpen.Visible=bNatural;
				tsmiDbSave.Visible=bXml;
				tsmiDbExport.Visible=false;
				tsmiDbImport.Visible=false;
				// Without a user the tree stays empty and the role-driven controls below keep
				// whatever state they had before.
				if(dbUtil.CurrentUser==null) { gc.DebugMsg("dbUtil.CurrentUser == null"); return;}
				tsLabelUserName.Text=dbUtil.CurrentUser.Name;
				tsButDb.Enabled=dbUtil.CurrentUser.Role.IsAdminDb;
				tsButCreateTable.Enabled=dbUtil.CurrentUser.Role.IsAdminTable;
				tsmiUserList.Enabled=dbUtil.CurrentUser.Role.IsAdminUser;
				butCreateView.Visible=dbUtil.CurrentUser.Role.IsAdminView;
				tsmiFilterSave.Enabled=dbUtil.CurrentUser.Role.IsAdminView;
				tbView.Visible=dbUtil.CurrentUser.Role.IsAdminView;

				TreeView treeView1=treeView;
				treeView1.Tag=0;
				DataTable dtTables=dbUtil.DmGetTables(dbUtil.TableType.Unknown);
				// With no tables, an empty table prefix together with a project table that has
				// fewer than one row sends the user to project settings; otherwise the table
				// generator opens with an empty name.
				if(dtTables==null||dtTables.Rows.Count==0) {
					gc.DebugMsg("dtTables.Rows.Count == 0");
					if(String.IsNullOrEmpty(dm.UserTablePrefix)&&dbUtil.SqlGetRowsCount(dm.ProjectTableName,"")<1) {
						su.MessageInfo(gc.S("Set_current_project_name_and_valid_table_prefix"));
						tsmiDbProject_Click(null,null);
					} else {
						TableGenerator("");
					}
					return;
				}
				gc.DebugMsg("dtTables="+dtTables.Rows.Count+" DbMethod:"+dbUtil.CurrentSqlMethod+" SqlSchema:"+dbUtil.CurrentSqlType+"\n"+
					" ConnectionString: "+dbUtil.ConnectionString+"\n"+
					" CurrentCatalog: "+dbUtil.CurrentCatalog
				);
				// The loop index selects the pass: 0 creates the tables root and its base tables,
				// 2 the queries root (skipped for XML), and 3 creates no root of its own but hangs
				// filter rows under their parent table nodes.
				string[] nodeLabels= { gc.S("TABLES"), gc.S("Views"), gc.S("Queries"), "Filter" };
				TreeNode tn;
				TreeNode parent;
				string tableName, parentTableName;
				int nPic;
				int nTableType;
				for(int nRoots = 0;nRoots<nodeLabels.Length;nRoots++) {
					if(nRoots==1||(nRoots==2&&bXml)) continue;
					if(nRoots!=3) {
						tn=treeView1.Nodes.Add(nodeLabels[nRoots]);
						if(nRoots==1) {
							nPic=4;
							tn.Tag=NodeType.Views;
						} else if(nRoots==2) {
							nPic=6;
							tn.Tag=NodeType.Queries;
						} else {
							nPic=0;
							tn.Tag=NodeType.Tables;
						}
						tn.ImageIndex=nPic;
						tn.SelectedImageIndex=nPic;
						tn.StateImageIndex=nPic;
						if(nRoots==0) m_tnTable=tn;
						else if(nRoots==1) m_tnView=tn;
						else if(nRoots==2) m_tnQuery=tn;
					}
					// Query names from DmGetQueries become leaf nodes under their root with their
					// own image and tag; the pass then continues so the table rows below are not
					// scanned for it.
					if(nRoots==1||nRoots==2) {
						List<string> tableList;
						if(nRoots==1)
							tableList=dbUtil.DmGetViews();
						else
							tableList=dbUtil.DmGetQueries();
						foreach(string vieName in tableList) {
							TreeNode viewNode= (nRoots==1?m_tnView:m_tnQuery).Nodes.Add(vieName);
							viewNode.Tag= (nRoots==1?NodeType.View:NodeType.Query);
							nPic=nRoots==1?8:7;
							viewNode.ImageIndex=nPic;
							viewNode.SelectedImageIndex=nPic;
							viewNode.StateImageIndex=nPic;
						}
						continue;
					}
					foreach(DataRow row in dtTables.Rows) {
						// The stored type is compared with the enum member's GetHashCode, which
						// for an enum is its underlying integer; base tables are taken only in
						// pass 0 and filters only in pass 3.
						nTableType=su.String2Int(dbUtil.GetValueStr(row,"dmTableType"));
						if(!(
							(nTableType==dbUtil.TableType.BaseTable.GetHashCode()&&nRoots==0)||
							(nTableType==dbUtil.TableType.Filter.GetHashCode()&&nRoots==3)
						)) continue;
						parent=null;
						tableName=dbUtil.GetValueStr(row,"dmName");
						parentTableName=dbUtil.GetValueStr(row,"TABLE_PARENT");
						if(nRoots==0)
							parent=m_tnTable;
						else {
							// A filter is attached to the table node whose text equals its
							// TABLE_PARENT; pass 0 runs first, so the table nodes already exist,
							// and a filter whose parent is not found is dropped.
							foreach(TreeNode node in m_tnTable.Nodes) {
								if(node.Text==parentTableName) {
									parent=node;
									break;
								}
							}
						}
						if(parent!=null) {
							tn=parent.Nodes.Add(tableName);
							// The tooltip reads "<< parent << " followed by the description, or
							// just the description when there is no parent name.
							if(parentTableName.Length>0) tn.ToolTipText="<< "+parentTableName+" << ";
							tn.ToolTipText+=dbUtil.GetValueStr(row,"dmDesc");
							if(nRoots!=0) {
								nPic=2;
								tn.Tag=NodeType.Filter;
							} else {
								nPic=1;
								tn.Tag=NodeType.Table;
							}
							tn.ImageIndex=nPic;
							tn.SelectedImageIndex=nPic;
							tn.StateImageIndex=nPic;
						}
					}
					// This check runs after every table or filter pass, so a pass 0 that adds no
					// base table opens the table generator and leaves the tree unexpanded.
					if(m_tnTable.Nodes.Count==0) {
						gc.DebugMsg("m_tnTable.Nodes.Count == 0");
						TableGenerator("");
						return;
					}
				}
				treeView.ExpandAll();
				gc.DebugMsg("treeView.ExpandAll");
			} catch(Exception ex) {
				gc.DebugError(ex,"FillTreeView");
			}
		}

		/// <summary>
		/// Writes a text value into a column, adding the column when missing; a semicolon becomes a
		/// space and a double quote a single quote. A new non-empty value that differs from a
		/// non-empty existing one is prepended with « as separator, so existing "A" and new "B"
		/// give "B«A"; an empty new value overwrites the cell.
		/// </summary>
		private void SetValue(ref DataRow dr,string strCol,string strValue) {
			try {
				if(!dr.Table.Columns.Contains(strCol)) {
					DataColumn dc=dr.Table.Columns.Add(strCol);
					dc.Caption=strCol;
					dc.ReadOnly=false;
				}
				if(strValue.Contains(";"))
					strValue=strValue.Replace(Convert.ToChar(";"),Convert.ToChar(" "));
				if(strValue.Contains("\""))
					strValue=strValue.Replace(Convert.ToChar("\""),Convert.ToChar("'"));
				if(!String.IsNullOrEmpty(dr[strCol].ToString())&&strValue!=dr[strCol].ToString()&&strValue!="")
					strValue=strValue+"«"+dr[strCol];
				dr[strCol]=strValue;
			} catch(Exception ex) {
				gc.DebugError(ex,"SetValue");
			}
		}

		/// <summary>
		/// Shutdown order: the find form closes, the database and drawing caches are cleared, then
		/// the selected table, group column and window status are saved before the shared instance
		/// is released.
		/// </summary>
		private void dmForm_FormClosed(object sender,FormClosedEventArgs e) {
			try {
				gc.DebugMsg("dmForm_FormClosed");
				if(m_FindAndReplaceForm!=null) m_FindAndReplaceForm.Close();
				dbUtil.Clear();
				acad.ExtDwgClear();
				Option.SetLast("SelectedTable",CurrentNodeName);
				Option.SetGrid("GroupColumnName",m_strLastGroup);
				Option.SaveWindowStatus(this,"dmForm");
				Program.DisposeDm();
				gc.DmForm=null; // IMPORTANT - CREATE NEW FORM
			} catch(Exception ex) {
				gc.DebugError(ex,"dmForm_FormClosed");
			}
		}

		/// <summary>
		/// Close is requested when there is no user, yet the handler still goes on to set up the
		/// grid combo box, restore the window and initialise.
		/// </summary>
		private void dmForm_Load(object sender,EventArgs e) {
			if(dbUtil.CurrentUser==null) {
				Close();
			} else {
				RestoreLayout();
			}
			// The shared combo box lives inside the grid's own controls and stays hidden until a
			// cell uses it; losing focus commits its text.
			cbGridCell.LostFocus+=new EventHandler(cbGridCell_LostFocus);
			cbGridCell.Hide();
			dgv.Controls.Add(cbGridCell);
			Option.RestoreWindowStatus(this,"dmForm");
			Program.InitDm();
		}

		/// <summary>
		/// Commits the combo box text to the cell stored in its Tag; nothing is written when the
		/// box is hidden, the cell or its value is null, or the text equals the current value.
		/// </summary>
		void cbGridCell_LostFocus(object sender,EventArgs e) {
			if(!cbGridCell.Visible)
				return;
			try {
				gc.DebugMsg("cbGridCell_LostFocus cbGridCell.Text="+cbGridCell.Text);
				cbGridCell.Hide();
				DataGridViewCell cell=cbGridCell.Tag as DataGridViewCell;
				if(cell==null||
					cell.Value==null||
					cbGridCell.Text.Equals(cell.Value.ToString()))
					return;
				// The text is converted to the cell's value type before it is written, so a
				// numeric column receives a number and not a string.
				object newVal=su.String2Value(cbGridCell.Text,cell.ValueType);
				gc.DebugMsg("  cell.Value="+cell.Value+" valtype="+cell.ValueType+" cell.OwningColumn.ValueType="+cell.OwningColumn.ValueType+
					" => "+newVal+" valtype="+newVal.GetType());
				// Mono would end the grid's own edit under the list after this and write its old text back.
				if(Type.GetType("Mono.Runtime")!=null) cell.DataGridView.CancelEdit();
				SetValueGrid(cell.DataGridView,cell.RowIndex,cell.OwningColumn.Name,newVal);
				gc.DebugMsg(" pred dataGrid_CellValueChanged internal="+bInternal);
				// After the value is set, the grid's value-changed handler is run directly with
				// this cell's column and row.
				dataGrid_CellValueChanged(cell.DataGridView,new DataGridViewCellEventArgs(cell.ColumnIndex,cell.RowIndex));
			} catch(Exception ex) {
				gc.DebugError(ex,"cbGridCell_LostFocus");
			}
		}

		private void treeView_NodeMouseClick(object sender,TreeNodeMouseClickEventArgs e) {
			// Only right clicks on a tagged node open the menu, and only while a user is logged
			// in.
			if(e.Button==MouseButtons.Right&&e.Node!=null&&e.Node.Tag!=null&&dbUtil.CurrentUser!=null) {
				// The clicked node is selected first so that CurrentNodeType reports it and not
				// the previously selected node.
				treeView.SelectedNode=e.Node;
				NodeType node=CurrentNodeType;
				bool bTableAdmin=dbUtil.CurrentUser.Role.IsAdminTable;
				bool bViewAdmin=dbUtil.CurrentUser.Role.IsAdminView;
				// Renaming is offered for tables to table admins and for queries and filters to
				// view admins; removal also covers views, while Add appears on the tables root or
				// a table and Edit only on a table.
				menuTreeRename.Visible=(bTableAdmin&&node==NodeType.Table)||
					(bViewAdmin&&(node==NodeType.Query||node==NodeType.Filter));
				menuTreeRemove.Visible=(bTableAdmin&&node==NodeType.Table)||
					(bViewAdmin&&(node==NodeType.View||node==NodeType.Query||node==NodeType.Filter));
				menuTreeAdd.Visible=bTableAdmin&&(node==NodeType.Tables||node==NodeType.Table);
				menuTreeEdit.Visible=bTableAdmin&&node==NodeType.Table;
				contextMenuTree.Show(treeView,new System.Drawing.Point(e.X,e.Y));
			}
		}

		private void treeView_NodeMouseDoubleClick(object sender,TreeNodeMouseClickEventArgs e) {
		}

		/// <summary>
		/// Loads the data behind a node into the grid, either its rows or, when bStructure is set
		/// for a table, its column structure.
		/// </summary>
		private void ShowData(TreeNode node,bool bStructure) {
			// Tags whose integer value is below 10 load nothing: the grid and the view name box
			// are cleared.
			if(node==null||node.Tag==null||(int)node.Tag<10) {
				SetDataTable(null);
				tbView.Text="";
				return;
			}
			gc.DebugMsg("ShowData '"+node.Text+"'");
			if(treeView.SelectedNode!=node) treeView.SelectedNode=node;
			NodeType selected=CurrentNodeType;
			Cursor cursor=Cursor.Current;
			Cursor.Current=Cursors.WaitCursor;
			try {
				DataTable dt=null;
				if(selected==NodeType.Filter)
					tbView.Text=node.Text;
				else
					tbView.Text="";
				tbView_TextUpdate(null,null);
				// The root node types leave dt null, which SetDataTable treats as an empty grid.
				if(!(selected==NodeType.Tables||selected==NodeType.Views||selected==NodeType.Queries)) {
					if(selected==NodeType.Table) {
						if(bStructure) {
							dt=dbUtil.GetColumns(node.Text);
						} else {
							dt=dbUtil.SqlGetDataFromTable(node.Text);
						}
					} else if(selected==NodeType.View) {
						dt=dbUtil.SqlGetDataFromView(node.Text);
					} else if(selected==NodeType.Query) {
						dt=dbUtil.SqlGetDataFromQuery(node.Text);
					} else if(selected==NodeType.Filter) {
						// A filter is read together with its parent table's name, taken from the
						// node it hangs under.
						dt=dbUtil.SqlGetDataFromFilter(node.Text,node.Parent.Text);
					}
				}
				SetDataTable(dt);
			} catch(Exception ex) {
				gc.DebugError(ex,"ShowData");
				// On any failure the grid is cleared rather than left showing the previous table.
				SetDataTable(null);
			}
			// The previous cursor comes back on both the success and the failure path.
			Cursor.Current=cursor;
		}

		private void SetDefaultValues() {
			m_defaultValues=DefaultValues.GetDefaultValues();
		}

		public List<DefaultValues> DefaultValuesList {
			get { return m_defaultValues; }
		}

		/// <summary>
		/// Replaces a grid column with a combo box column at the same index, carrying over name,
		/// binding, tooltip, Tag and read-only state; the editable flag is kept in
		/// DefaultCellStyle.Tag and also picks the flat style. Returns false when the column is not
		/// in the grid or anything throws.
		/// </summary>
		private bool CreateCBcolumn(DataGridViewColumn oldColumn,string[] aList,bool bEditable) {
			try {
				if(!dgv.Columns.Contains(oldColumn))
					return false;
				DataGridViewComboBoxColumn comboboxColumn=new DataGridViewComboBoxColumn();
				comboboxColumn.DefaultCellStyle.Tag=bEditable;
				comboboxColumn.Items.AddRange(aList);
				comboboxColumn.FlatStyle=bEditable?FlatStyle.Standard:FlatStyle.Popup;
				comboboxColumn.Name=oldColumn.Name;
				comboboxColumn.DataPropertyName=oldColumn.DataPropertyName;
				comboboxColumn.ToolTipText=oldColumn.ToolTipText;
				comboboxColumn.Tag=oldColumn.Tag;
				comboboxColumn.ReadOnly=oldColumn.ReadOnly;
				int iPos=oldColumn.Index;
				comboboxColumn.DisplayIndex=oldColumn.Index;
				// Cell values are captured row by row before the column is removed and written
				// back into the new column afterwards.
				object[] vals=new object[dgv.RowCount];
				for(int r=0;r<dgv.Rows.Count;r++)
					vals[r]=dgv.Rows[r].Cells[iPos].Value;
				// The filter extender is held in init state while the column is swapped and
				// released after the new column is in place.
				dataGrid.Extender.BeginInit();
				dgv.Columns.Remove(oldColumn);
				dgv.Columns.Insert(iPos,comboboxColumn);
				dataGrid.Extender.EndInit();
				for(int r=0;r<dgv.Rows.Count;r++)
					dgv.Rows[r].Cells[iPos].Value=vals[r];
				return true;
			} catch(Exception ex) {
				gc.DebugError(ex,"CreateCBcolumn");
			}
			return false;
		}

		/// <summary>
		/// Runs _SetDataTable inside a MyCultureOverride scope that is disposed when it returns,
		/// also when it throws.
		/// </summary>
		public void SetDataTable(DataTable dt) {
			using(new MyCultureOverride()) {
				_SetDataTable(dt);
			}
		}

		// Windows moves the column to the position and shifts the others. Mono sorts the columns by
		// the new value and puts the lower column index first on a tie, so a column can land one
		// place off; there the order Windows gives is built and the columns from the first change
		// on are moved to the end one by one.
		static void SetDisplayIndex(DataGridViewColumn column,int pos) {
			if(Type.GetType("Mono.Runtime")==null) { column.DisplayIndex=pos; return; }
			List<DataGridViewColumn> order=new List<DataGridViewColumn>();
			foreach(DataGridViewColumn c in column.DataGridView.Columns) order.Add(c);
			order.Sort((a,b) => a.DisplayIndex.CompareTo(b.DisplayIndex));
			// Example: display order A,B,C,D with D moved to 1 gives from=1 and target order
			// A,D,B,C; D, B and C are then each sent to the end in turn, which leaves A,D,B,C,
			// while columns before from keep their places.
			int from=Math.Min(pos,column.DisplayIndex);
			order.Remove(column);
			order.Insert(pos,column);
			for(int i=from;i<order.Count;i++) order[i].DisplayIndex=order.Count;
		}

		/// <summary>
		/// Binds a table to the grid and restores its stored layout. The three try blocks clear the
		/// grid, bind the data, then apply rights and layout; a failure in either of the first two
		/// sets m_dt to null and stops.
		/// </summary>
		private void _SetDataTable(DataTable dt) {
			// Auto refresh is turned off while columns and filters are rebuilt and set back to the
			// saved mode on the later exits.
			GridViewExtensions.RefreshMode modeRefresh=dataGrid.AutoRefreshMode;
			m_strSort="";
			// The plain grid is shown only when a table is given and group mode is off.
			bool isTable=!GridModeGroup&&dt!=null;
			m_groupRefresh=true;
			Status="";
			gc.DebugMsg("SetDataTable("+(dt==null?"null":dt.TableName)+") GridModeGroup="+GridModeGroup);
			try {
				dataGrid.AutoRefreshMode=GridViewExtensions.RefreshMode.Off;
				dgv.Columns.Clear();
				dgvTree.Columns.Clear();
				bindSource.Filter="";
				dataGrid.ClearFilters();
				if(dgvTree!=null) dgvTree.Visible=false;
				dataGrid.Visible=false;
				dgvNavigator.Enabled=false;
				dataGrid.Enabled=false;
			} catch(Exception ex) {
				gc.DebugError(ex,"SetDataTable0");
				m_dt=null;
				return;
			}
			try {
				if(dt!=null) {
					// In the unlicensed mode rows past dm.UNLEGAL_MAX_ROWS are removed from the
					// end of the table after a warning.
					if(!gc.JeLNDM&&dt.Rows.Count>dm.UNLEGAL_MAX_ROWS) {
						su.MessageWarning(gc.S("TRIAL_limit_has_been_reached"));
						while(dt.Rows.Count>dm.UNLEGAL_MAX_ROWS) dt.Rows.RemoveAt(dt.Rows.Count-1);
					}
					gc.DebugMsg(" dt.Rows.Count="+dt.Rows.Count+" dt.Columns.Count="+dt.Columns.Count);
				}
				// The extender is detached while the binding source changes and reattached to the
				// grid afterwards.
				dataGrid.Extender.DataGridView=null;
				bindSource.DataSource=dt;
				dataGrid.Extender.DataGridView=dgv;
			} catch(Exception ex) {
				gc.DebugError(ex,"SetDataTable1");
				m_dt=null;
				return;
			}
			// m_dt is set only after the binding succeeded, so later code never sees a table that
			// failed to bind.
			m_dt=dt;
			DecimalPlacesChanged();
			dgvNavigator.Enabled=dt!=null;
			try {
				// enable UserEditMode
				_tbCurrentBaseFilter.Text=dataGrid.CurrentTableBaseFilter;
				bool bSet=true;
				string strTable=CurrentDmTableName;
				if(dbUtil.CurrentUser==null) bSet=false;
				// The grid becomes read-only when there is no user, the role cannot modify data,
				// or the NoAllowEdit grid option is set; edits are then possible only from code.
				m_readOnlyAll=!(bSet&&dbUtil.CurrentUser.Role.IsDataModifier)||Option.GetGridBool("NoAllowEdit");
				dgv.EditMode=m_readOnlyAll?DataGridViewEditMode.EditProgrammatically:DataGridViewEditMode.EditOnKeystrokeOrF2;
				dgvTree.EditMode=m_readOnlyAll?DataGridViewEditMode.EditProgrammatically:DataGridViewEditMode.EditOnKeystrokeOrF2;

				tsButTableReadFromDwg.Enabled=bSet&&dbUtil.CurrentUser.Role.IsDataModifier;
				tsButTableEdit.Enabled=bSet&&dbUtil.CurrentUser.Role.IsDataModifier;
				menuItemEdit.Enabled=bSet&&dbUtil.CurrentUser.Role.IsDataModifier;
				tsButTableExport.Enabled=bSet;
				tsButTableImport.Enabled=bSet&&dbUtil.CurrentUser.Role.IsDataModifier;
				tsButTableOptions.Enabled=bSet;
				tsButTableWriteToDwg.Enabled=bSet&&dbUtil.CurrentUser.Role.IsDataModifier;
				menuItemRefresh.Enabled=bSet&&dbUtil.CurrentUser.Role.IsDataModifier;
				menuItemRefreshAll.Enabled=bSet&&dbUtil.CurrentUser.Role.IsDataModifier;
				menuItemRefreshSelected.Enabled=bSet&&dbUtil.CurrentUser.Role.IsDataModifier;
				menuItemRefreshSelectedDwg.Enabled=bSet&&dbUtil.CurrentUser.Role.IsDataModifier;
				menuItemFind.Enabled=bSet&&dbUtil.CurrentUser.Role.IsDataModifier;
				tsmiWriteToDwg.Enabled=bSet&&dbUtil.CurrentUser.Role.IsDataModifier;
				tsmiBlockMark.Enabled=bSet&&dbUtil.CurrentUser.Role.IsDataModifier;
				tsmiWriteAll.Enabled=bSet&&dbUtil.CurrentUser.Role.IsDataModifier;
				tsmiWriteSelected.Enabled=bSet&&dbUtil.CurrentUser.Role.IsDataModifier;
				tsmiToolsOptions.Enabled=true;

				// Edit, read-from-drawing and import are disabled again for views and queries,
				// whose data is not written back.
				bSet=bSet&&dbUtil.CurrentUser.Role.IsDataModifier&&!IsCurrentViewOrQuery;
				tsButTableEdit.Enabled=bSet;
				tsButTableReadFromDwg.Enabled=bSet;
				tsButTableImport.Enabled=bSet;
				// A null table or one with no columns ends here with an empty info box and a
				// hidden grid.
				if(dt==null||dt.TableName==null||dt.Columns.Count==0) {
					rtbInfo.Text="";
					dataGrid.AutoRefreshMode=modeRefresh;
					dataGrid.Visible=false;
					return;
				}
				gc.DebugMsg(" restore layout "+dt.TableName);
				foreach(DataGridViewColumn col in dgv.Columns)
					if(IsSystemColumn(col.Name)) col.Visible=false;
				dgv.Visible=isTable;
				dataGrid.Enabled=isTable;
				int iTable=0;
				// iTable is the filter's id under its parent table or the base table's id; it
				// stays 0 for views, queries and tables whose name contains "_view_sql_", which
				// then skip the stored layout.
				if(!IsCurrentViewOrQuery&&!dt.TableName.Contains("_view_sql_")) {
					if(CurrentNodeType==NodeType.Filter) {
						iTable=dbUtil.DmTableFilterGetId(dt.TableName,CurrentDmTableName);
						tbView.Text=dt.TableName;
						tbView_TextUpdate(null,null);
						if(dt.ExtendedProperties.Contains("Desc"))
							tbDescription.Text=dt.ExtendedProperties["Desc"].ToString();
					} else {
						iTable=dbUtil.DmTableBaseGetId(dt.TableName);
					}
				}
				gc.DebugMsg("CurrentNodeType="+CurrentNodeType+"  VIEW="+dt.TableName+"=>"+iTable+" Parent="+CurrentDmTableName);
				SetInfo(strTable);
				// default values and struct
				if(bSet&&iTable>0) {
					List<CDmColumn> structList=dbUtil.DmGetStructure(strTable);
					if(structList!=null) {
						foreach(CDmColumn cdc in structList) {
							if(!dgv.Columns.Contains(cdc.Name)) {
								gc.DebugMsg(" column "+cdc.Name+" !dgv.Columns.Contains ");
								continue;
							}
							dgv.Columns[cdc.Name].ToolTipText=cdc.Description;
							dgv.Columns[cdc.Name].Tag=cdc.Formula;
							try {
								dgv.Columns[cdc.Name].ReadOnly=cdc.ReadOnly;
							} catch(Exception ex) {
								// A column that rejects the read-only setting is only logged, so
								// the remaining columns are still configured.
								gc.DebugMsg("SetDataTableRO col:"+cdc.Name+" => "+ex.Message);
							}
						}
					}
					// bInternal is raised while default values load and lowered afterwards.
					bInternal=true;
					SetDefaultValues();
					bInternal=false;
				}
				DataTable dtOpt=null;
				if(iTable>0) {
					// SPECIFICITY GROUP COLUMNS
					dtOpt=dbUtil.DmGetSystemData("dmTableId="+iTable+" AND dmCategory='duplicity'");
					if(dtOpt!=null&&dtOpt.Rows.Count>0) {
						List<string> values=new List<string>();
						foreach(DataRow r in dtOpt.Rows)
							values.Add(dbUtil.GetValueStr(r,"dmName"));
						FindDups(values);
					}
					dtOpt=dbUtil.DmGetSystemData("dmTableId="+iTable+" AND dmCategory='group'");
					if(dtOpt!=null&&dtOpt.Rows.Count>0) {
						List<string> values=new List<string>();
						foreach(DataRow r in dtOpt.Rows)
							values.Add(dbUtil.GetValueStr(r,"dmName"));
						tsmiGroupCreate(values);
					}
					dtOpt=dbUtil.DmGetSystemData("dmTableId="+iTable+" AND dmCategory='column'");
				}
				// Without a table id, or when no column rows come back, only the grid mode is
				// applied.
				if(dtOpt==null) {
					gc.DebugMsg(" dtOpt == null");
					tsButGridMode_Click(null,null);
					dataGrid.AutoRefreshMode=modeRefresh;
					return;
				}
				// FILTERS
				DataRow drFilter=dbUtil.SqlGetDataRow(dbUtil.DmTableSystem,"dmTableId="+iTable+" AND dmCategory='filter' ");
				string strFilter="TB";
				string strFilterFT="";
				if(drFilter!=null) {
					strFilter=dbUtil.GetValueStr(drFilter,"dmName");
					strFilterFT=dbUtil.GetValueStr(drFilter,"dmValue");
				}
				if(strFilter=="FT")
					tsmiFilter_Click(tsmiFilterFulltext,null);
				else if(strFilter=="CH")
					tsmiFilter_Click(tsmiFilterCheck,null);
				else if(strFilter=="CB")
					tsmiFilter_Click(tsmiFilterList,null);
				else if(strFilter=="TB")
					tsmiFilter_Click(tsmiFilterText,null);
				if(drFilter!=null&&dbUtil.GetValueStr(drFilter,"dmPos")=="1")
					tsmiFilterOperator_Click(tsmiFilterOperatorOR,null);
				else
					tsmiFilterOperator_Click(tsmiFilterOperatorAND,null);
				GridFilterCollection filterCol=dataGrid.GetGridFilters();
				if(filterCol==null) {
					gc.DebugMsg("!!!! SetDataTable dataGrid.GetGridFilters() == null");
					dataGrid.AutoRefreshMode=modeRefresh;
					tsButGridMode_Click(null,null);
					return;
				}
				// Each column row gives the column name in dmName, its display position in dmPos,
				// and in dmValue three parts split on ';': a hidden flag, a width and a filter
				// value.
				foreach(DataRow r in dtOpt.Rows) {
					strTable=dbUtil.GetValueStr(r,"dmName");
					if(!dgv.Columns.Contains(strTable))
						continue;
					int pos=su.String2Int(dbUtil.GetValueStr(r,"dmPos"));
					string[] opts=su.String2Array(dbUtil.GetValueStr(r,"dmValue"),";",3);
					int len=su.String2Int(opts[1]);
					string filter=opts[2];
					DataGridViewColumn column=dgv.Columns[strTable];
					// A position at or beyond the column count leaves the column where it is, and
					// a width of zero or less keeps the current width.
					if(pos<dgv.Columns.Count) SetDisplayIndex(column,pos);
					column.Visible=!su.String2Bool(opts[0]);
					if(len>0) column.Width=len;
					IGridFilter gf=filterCol[column];
					// Filter values are restored only when a filter row exists and the mode is not
					// full text.
					if(drFilter!=null&&gf!=null&&strFilter!="FT"&&gf.FilterControl!=null) { // RUN TIME !!!
																						  // CHECK
						if(strFilter=="CH") {
							CheckBox cb=gf.FilterControl as CheckBox;
							if(cb!=null) {
								// CH values "0", "1" and "2" map to unchecked, checked and
								// indeterminate; other values leave the box unchanged.
								if(filter=="0") cb.CheckState=CheckState.Unchecked;
								else if(filter=="1") cb.CheckState=CheckState.Checked;
								else if(filter=="2") cb.CheckState=CheckState.Indeterminate;
							}
						}
						// COMBOBOX
						else if(strFilter=="CB") {
							ComboBox cb=gf.FilterControl as ComboBox;
							if(cb!=null) {
								// The stored value is added to the list first so that it can be
								// shown as the selected text.
								cb.Items.Add(filter);
								cb.Text=filter;
							}
						} else {
							GridViewExtensions.GridFilters.NumericGridFilterControl ngf=gf.FilterControl as GridViewExtensions.GridFilters.NumericGridFilterControl;
							if(ngf!=null) {
								// A numeric filter value holds three parts split on '¦': the combo
								// box text and the two text box values; fewer than three parts
								// leaves the control unchanged.
								string[] atrs=filter.Split("¦".ToCharArray());
								if(atrs.Length>2) {
									ngf.ComboBox.Text=atrs[0];
									ngf.TextBox1.Text=atrs[1];
									ngf.TextBox2.Text=atrs[2];
								}
							} else {
								gf.FilterControl.Text=filter;
							}
						}
					}
				}
				if(strFilter=="FT")
					tbFullText.Text=strFilterFT;
				// SORT
				dtOpt=dbUtil.DmGetSystemData("dmTableId="+iTable+" AND dmCategory='sort'");
				if(dtOpt!=null&&dtOpt.Rows.Count>0)
					SetSort(dbUtil.GetValueStr(dtOpt.Rows[0],"dmName"));
				// COLUMN WIDTH
				dtOpt=dbUtil.DmGetSystemData("dmTableId="+iTable+" AND dmCategory='colprop'");
				if(dtOpt!=null&&dtOpt.Rows.Count>0) {
					foreach(DataRow r in dtOpt.Rows) {
						strTable=dbUtil.GetValueStr(r,"dmName");
						if(!dgv.Columns.Contains(strTable))
							continue;
						dgv.Columns[strTable].Width=su.String2Int(dbUtil.GetValueStr(r,"dmPos"));
					}
				}
				dataGrid.AutoRefreshMode=modeRefresh;
			} catch(Exception ex) {
				gc.DebugError(ex,"SetDataTable2");
			}
			// Grid mode is applied at the end of the normal path and also after a failure in the
			// layout block.
			tsButGridMode_Click(null,null);
			gc.DebugMsg(" End SetDataTable ");
		}

		/// <summary>
		/// An empty expression leaves the current sort unchanged; m_dt must already be bound.
		/// </summary>
		private void SetSort(string strSort) {
			if(String.IsNullOrEmpty(strSort))
				return;
			m_strSort=strSort;
			m_dt.DefaultView.Sort=m_strSort;
		}

		/// <summary>
		/// Builds an RTF summary of a base table's system data, leaving out 'column' and 'filter'
		/// rows, and shows it in the info box; an unknown table or a null result clears the box.
		/// </summary>
		private void SetInfo(string strTable) {
			try {
				int iTable=dbUtil.DmTableBaseGetId(strTable);
				if(iTable<=0) {
					rtbInfo.Text="";
					return;
				}
				string rtf="{\\rtf1\\ansi{\\fonttbl\\f0\\fswiss Helvetica;}\\f0\\pard";
				DataTable dtOpt=dbUtil.DmGetSystemData("dmTableId="+iTable+" AND dmCategory<>'column' AND dmCategory<>'filter'");
				if(dtOpt==null) {
					rtbInfo.Text="";
					return;
				}
				string strCateg,strName,strValue,strNX;
				string strCategOld="";
				string strNl=" \\par ";
				string strDiv="|";
				foreach(DataRow r in dtOpt.Rows) {
					strCateg=dbUtil.GetValueStr(r,"dmCategory");
					strName=dbUtil.GetValueStr(r,"dmName");
					strValue=dbUtil.GetValueStr(r,"dmValue");
					strNX=dbUtil.GetValueStr(r,"dmPos");
					// A heading is written whenever the category differs from the previous row's,
					// so a category that comes back after another one gets a second heading.
					if(!strCategOld.Equals(strCateg)) {
						if(rtf.Length>1) rtf+=strNl;
						rtf+="{\\fs32\\insrsid14162141\\charrsid14162141"+strCateg+strNl+"}";
						strCategOld=strCateg;
						// 'struc' rows form one table row per column: 'name' opens the group, each
						// value is followed by '|', and 'readonly' closes it, matching the
						// six-part header.
						if(strCateg=="struc")
							rtf+="{\\b\\fs20\\insrsid14162141\\charrsid4270445   Name"+strDiv+"Description"+strDiv+"Formula"+strDiv+"Type"+strDiv+"Width"+strDiv+"ReadOnly"+strDiv+strNl+"}";
					}
					if(strCateg=="block"||strCateg=="file") {
						rtf+="{\\insrsid14162141 "+strName+"} {"+strNX+". = ";
						// For 'path' the first character is a flag and the rest a path whose
						// backslashes are doubled for RTF, so "1dir\name" gives "dir\\name.dwg"
						// plus "»»»" when the flag converts to true.
						if(strName=="path"&&strValue.Length>0)
							rtf+=strValue.Substring(1).Replace("\\","\\\\")+".dwg "+(su.String2Bool(strValue.Substring(0,1))?"»»»":"")+"\\par";
						else
							rtf+=strValue+strNl+"}";
					} else if(strCateg=="resource") {
						rtf+="{\\fs20\\insrsid14162141\\charrsid4270445 "+
							strName+" = "+strValue+strNl+"}";
					} else if(strCateg=="struc") {
						if(strName=="name")
							rtf+="{\\fs20\\insrsid14162141\\charrsid4270445   ";

						rtf+=strValue+strDiv;
						if(strName=="readonly")
							rtf+=strNl+"}";
					} else {
						rtf+="{\\insrsid14162141 "+strName+" /"+strNX+"/ ";
						rtf+=strValue+"\\par }";
					}
				}
				// The closing brace ends the RTF group opened at the start of the string.
				rtbInfo.Rtf=rtf+"}";
			} catch(Exception ex) {
				gc.DebugError(ex,"SetInfo");
			}
		}

		/// <summary>
		/// Finds the row whose drawing id and handle match, comparing both as numbers, so "007" and
		/// "7" match. Returns null when an argument is null, the table lacks either column, or no
		/// row matches and creation is not allowed.
		/// </summary>
		public DataRow GetRow(string oDwgId,string oHandle,bool bCreateIfNotExists) {
			try {
				if(oDwgId==null) { gc.DebugMsg(" GetRow DwgId == null "); return null;}
				if(oHandle==null) { gc.DebugMsg(" GetRow Handle == null "); return null;}
				DataTable curDataTable=CurrentDataTable;
				if(!(curDataTable.Columns.Contains(dbUtil.DmColumnHandle)&&
					curDataTable.Columns.Contains(dbUtil.DmColumnDwgId))) {
					gc.DebugMsg(" GetRow - NO DM TABLE ");
					return null;
				}
				DataRow row;
				int iDwgId=su.String2Int(oDwgId);
				long iHandle=su.String2Long(oHandle);
				foreach(DataRow r in curDataTable.Rows) {
					if(su.String2Int(dm.GetValue(r,dbUtil.DmColumnDwgId))==iDwgId&&
						su.String2Long(dm.GetValue(r,dbUtil.DmColumnHandle))==iHandle)
						return r;
				}
				// A new row is created only when asked and both ids are non-zero; for example "12"
				// and "345" add a row to m_dt carrying those two values.
				if(!bCreateIfNotExists||iDwgId==0||iHandle==0)
					return null;
				row=m_dt.NewRow();
				dm.SetValue(row,dbUtil.DmColumnDwgId,iDwgId);
				dm.SetValue(row,dbUtil.DmColumnHandle,iHandle);
				m_dt.Rows.Add(row);
				gc.DebugMsg(" GetRow - newRow oDwgId='"+oDwgId+"' oHandle='"+oHandle+"' dt.Rows.Count="+m_dt.Rows.Count);
				return row;
			} catch(Exception ex) {
				gc.DebugError(ex,"GetRow");
			}
			return null;
		}

		private bool IsCurrentViewOrQuery {
			get { return CurrentNodeType==NodeType.View||CurrentNodeType==NodeType.Query; }
		}
	}
}
