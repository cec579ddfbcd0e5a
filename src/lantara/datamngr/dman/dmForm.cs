using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

using GridViewExtensions;
using GridViewExtensions.GridFilterFactories;

using acApp = Autodesk.AutoCAD.ApplicationServices.Application;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using GroupButton = System.Windows.Forms.ToolStripButton;
using GroupButtonAll = System.Windows.Forms.ToolStripSplitButton;

#if NORMAL
using GroupPanel = System.Windows.Forms.ToolStrip;
#else
using GroupPanel = System.Windows.Forms.ToolStripPanel;
#endif

using Color = System.Drawing.Color;
using Exception = System.Exception;
using DataTable = System.Data.DataTable;


namespace lantara.datamngr.dman
{
    public partial class dmForm : Form
    {
        FindAndReplaceForm m_FindAndReplaceForm = null;
        private bool bNoSetAcadAttribute;
        private bool bInternal;
        private DataGridView dgv;
        private IContainer components;
        private ToolTip dmToolTip;
        private StatusStrip dmStatusStrip;
        private ToolStrip dmToolStrip;
        private SplitContainer splitMain;
        private SplitContainer splitRight;
        private Process dmProcess;
        private TabControl dmTopTab;
        private TabPage tabInfo;
        private FilterableDataGrid dataGrid;
        private TreeView treeView;
        private BindingNavigator dgvNavigator;
        private ToolStripLabel bindingNavigatorCountItem;
        private ToolStripButton bindingNavigatorMoveFirstItem;
        private ToolStripButton bindingNavigatorMovePreviousItem;
        private ToolStripTextBox bindingNavigatorPositionItem;
        private ToolStripSeparator bindingNavigatorSeparator1;
        private ToolStripButton bindingNavigatorMoveNextItem;
        private ToolStripButton bindingNavigatorMoveLastItem;
        private ToolStripSeparator bindingNavigatorSeparator2;
        private RichTextBox rtbInfo;
        private ContextMenuStrip contextMenuDataGrid;
        private ToolStripMenuItem menuItemZoom;
        private ToolStripSeparator tsSeparatorDwg1;
        private ToolStripMenuItem menuItemRefresh;
        private ToolStripMenuItem menuItemRefreshAll;
        private ToolStripMenuItem menuItemRefreshSelected;
        private ContextMenuStrip contextMenuTree;
        private ToolStripMenuItem menuTreeRename;
        private ToolStripMenuItem menuTreeAdd;
        private ToolStripMenuItem menuTreeRemove;
        private ToolStripButton tsButLayout1;
        private ToolStripButton tsButLayout2;
        private ToolStripButton tsButLayout3;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripButton tsButCreateTable;
        private ToolStripDropDownButton tsButExternalDwg;
        private ToolStripMenuItem tsItemCloseAll;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem tsItemMaxExternal;
        private ToolStripTextBox tsTbMaxExternal;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem menuTreeEdit;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripButton tsButTableWriteToDwg;
        private ToolStripButton tsButTableOptions;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripButton tsButTableExport;
        private ToolStripButton tsButTableImport;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripSeparator toolStripSeparator9;
        private ToolStripButton tsButTableReadFromDwg;
        private ToolStripButton tsButTableEdit;
        private ToolStripMenuItem tsmiWriteToDwg;
        private ToolStripMenuItem tsmiWriteAll;
        private ToolStripMenuItem tsmiWriteSelected;
        private BindingSource bindSource;
        private TabPage rtbFilter;
        private ComboBox _cmbRefreshMode;
        private TextBox _tbCurrentBaseFilter;
        private CheckBox _chkBaseFiltersEnabled;
        private Label _lblRefreshMode;
        private CheckBox _cbKeepFilters;
        private Button _btnApplyCurrentBaseFilter;
        private Panel _pnlDefaultFactoryProperties;
        private NumericUpDown _nudDistinctFilterMaximum;
        private CheckBox _chkCreateDistinctFilters;
        private Label label2;
        private CheckBox _chkHandleEnumTypes;
        private CheckBox _chkShowInBetweenOperator;
        private Button butCreateView;
        private GridViewExtensions.GridFilterFactories.FullTextSearchGridFilterFactoryTextBox tbFullText;
        private ToolStripDropDownButton tsbutFilter;
        private ToolStripSeparator toolStripSeparator10;
        private ToolStripMenuItem tsmiFilterHide;
        private ToolStripMenuItem tsmiFilterText;
        private System.Windows.Forms.ToolStripMenuItem tsmiFilterFulltext;
        private ToolStripMenuItem tsmiFilterList;
        private ToolStripMenuItem tsmiFilterCheck;
        private ToolStripSeparator toolStripSeparator11;
        private ToolStripMenuItem tsmiFilterOperatorAND;
        private ToolStripMenuItem tsmiFilterOperatorOR;
        private ToolStripMenuItem tsmiFilterClear;
        private ToolStripSeparator toolStripSeparator13;
        private ToolStripSplitButton tsButDb;
        private ToolStripSplitButton tsButUser;
        private ToolStripMenuItem tsmiUserList;
        private ToolStripMenuItem tsmiSetPassword;
        private ToolStripMenuItem tsmiDbRefresh;
        private ToolStripLabel tsLabelUserName;
        private ToolStripLabel tsLabelLogout;
        private ToolStripMenuItem tsmiDbExport;
        private ToolStripMenuItem tsmiDbImport;
        private ToolStripSeparator toolStripSeparator15;
        private ToolStripSeparator toolStripSeparator14;
        private ToolStripSplitButton tsbutOperator;
        private TextBox tbDescription;
        private Label labelDescription;
        private ToolStripMenuItem tsmiBlockMark;
        private ToolStripMenuItem tsmiBlockMarkCreate;
        private ToolStripSeparator toolStripSeparator16;
        private ToolStripMenuItem tsmiBlockMarkRemoveAll;
        private ToolStripMenuItem tsmiBlockMarkRemoveSelected;
        private ToolStripMenuItem tsmiDwgSelect;
        private ToolStripSplitButton tsButTools;
        private ToolStripMenuItem tsmiToolsDwgList;
        private ToolStripMenuItem tsmiToolsDefaultValues;
        private ToolStripSeparator toolStripSeparator12;
        private ToolStripMenuItem tsmiToolsOptions;
        private ToolStripSeparator tsSeparatorDwg2;
        private ToolStripMenuItem menuItemEdit;
        private ToolStripMenuItem menuItemFind;
        private ToolStripSeparator tsSeparatorDwg3;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem tsmiAbout;
        private ToolStripMenuItem tsmiDbNew;
        private ToolStripMenuItem tsmiDbOpen;
        private ToolStripMenuItem tsItemQuitAll;
        private ToolStripMenuItem tsmiSelectDwg2Dgv;
        private ToolStripMenuItem tsmiFilterDuplicity;
        private ToolStripSeparator toolStripSeparator19;
        private ToolStripMenuItem tsmiDuplicityAll;
        private ComboBox cbGridCell = new ComboBox();
        private int m_iHeaderDown = -1;
        private List<DefaultValues> m_defaultValues = new List<DefaultValues>();
        private ToolStripMenuItem tsmiDuplicityNone;
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripMenuItem tsmiDuplicityGo;
        private ToolStripSeparator toolStripSeparator20;
        private ToolStripMenuItem tsmiDbProject;
        private ComboBox cbProject;
        private ToolStripButton tsButGridMode;
        private OutlookGrid dgvTree;
        private ToolStripSplitButton tsButGroup;
        private ToolStripMenuItem tsmiGroupUncheckAll;
        private ToolStripSeparator toolStripMenuItem4;
        private BindingSource bindingSourceGroup;
        private ToolStripMenuItem tsmiGroupRefresh;
        private ToolStripStatusLabel tsStatus;
        private ContextMenuStrip contextMenuMath;
        private ToolStripMenuItem tsmiMathMax;
        private ToolStripMenuItem tsmiMathSum;
        private ToolStripMenuItem tsmiMathAverage;
        private ToolStripMenuItem tsmiMathMin;
        private ToolStripMenuItem tsmiMathCount;
        private ToolStripMenuItem tsmiFilterSave;
        private int m_groupColIndex = -1;
        private ListSortDirection m_groupSortDirection = ListSortDirection.Descending;
        private ImageList imageListTreeView;
        private ToolStripMenuItem tsmiDwgProperties;
        private ToolStripSeparator tsSeparatorCellMenu;
        private ToolStripMenuItem tsmiCalculator;
        private ToolStripMenuItem tsmiFilterCellValue;
        private ToolStripSplitButton tsButGroupAll;
        private ToolStripMenuItem tsmiGroupAllExpand;
        private ToolStripMenuItem tsmiGroupAllCollapse;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem tsmiGroupCheckAll;
        private ToolStripMenuItem tsmiGroupSave;
        private ToolStripSeparator toolStripSeparator17;
        private string m_strLastGroup = "";
        private ToolStripMenuItem tsmiDbSave;
        private string m_strSort = "";
        private bool m_groupRefresh = false;
        private TextBox tbView;
        private ToolStripSeparator toolStripSeparator18;
        private DataSet m_dsGroup = new DataSet();
        private bool m_readOnlyAll = false;
        private ToolStripMenuItem menuTreeDwgList;
        private CDmRowsObject m_selectedCells = null;
        private ToolStripMenuItem tsmiEditSql;
        private ToolStripMenuItem tsmiAppendView;
        private ToolStripMenuItem tsmiAppendQuery;
        private ToolStripSeparator toolStripSeparator21;
        private ToolStripSeparator tsRecentSeparator;
        private ToolStripMenuItem tsmiDbRecent;
        private ToolStripMenuItem tsmiDbConnect;
        private ToolStripSeparator toolStripSeparator22;
        private ToolStripMenuItem tsmiActDeact;
        private ToolStripMenuItem tsmiTrialExtension;
        private ToolStripMenuItem menuItemRefreshSelectedDwg;

        private DataTable m_dt = null;
        private TreeNode m_tnTable = null;
        private TreeNode m_tnView = null;
        private TreeNode m_tnQuery = null;
        private DataTable m_groupDataTable;

        public dmForm()
        {
            gc.IsExited = false;
            if (!gc.IsValidApp)
            {
                su.MessageWarning("Invalid installation...");
                return;
            }
            gc.SetLanguage();
            InitializeComponent();
            ShowTrial();
            try
            {
                dgvNavigator.Enabled = false;
                bindingSourceGroup.DataSource = null;
                m_strLastGroup = Option.GetGrid("GroupColumnName");
                _nudDistinctFilterMaximum.Value = su.Maximum(20, Option.GetGridInt("DistinctValuesCount"));
                _nudDistinctFilterMaximum.ValueChanged += new EventHandler(OnMaximumDistinctValuesChanged);
                dgv = dataGrid.EmbeddedDataGridView;
                contextMenuTree.Opening += new CancelEventHandler(contextMenuTree_Opening);
                dgv.AllowUserToAddRows = false;
                dgv.AllowUserToDeleteRows = false;
                dgv.AllowUserToOrderColumns = true;
                dgv.SelectionMode = DataGridViewSelectionMode.CellSelect;
                dgv.AllowDrop = true;
                dgv.ShowCellErrors = true;
                dgv.ShowRowErrors = true;
                dgv.CellValueChanged += new DataGridViewCellEventHandler(dataGrid_CellValueChanged);
                dgvTree.CellValueChanged += new DataGridViewCellEventHandler(dataGrid_CellValueChanged);
                dgvTree.CellClick += new DataGridViewCellEventHandler(dgvTree_CellClick);
                // Mono raises no CellClick for a header click (Windows does, with row index -1).
                if (Type.GetType("Mono.Runtime") != null)
                    dgvTree.ColumnHeaderMouseClick += (s, e) => dgvTree_CellClick(s, new DataGridViewCellEventArgs(e.ColumnIndex, -1));
                dgv.DataBindingComplete += new DataGridViewBindingCompleteEventHandler(dgv_DataBindingComplete);
                dgv.Sorted += new EventHandler(dgv_Sorted);
                dgv.CellMouseClick += new DataGridViewCellMouseEventHandler(dgv_CellMouseClick);
                dgv.Scroll += new ScrollEventHandler(dgv_Scroll);
                dgvTree.Scroll += new ScrollEventHandler(dgv_Scroll);
                dgv.ColumnAdded += new DataGridViewColumnEventHandler(dgv_ColumnAdded);
                dgv.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(dgv_ColumnHeaderMouseClick);
                dgv.CellBeginEdit += new DataGridViewCellCancelEventHandler(dataGrid_CellBeginEdit);
                dgvTree.CellBeginEdit += new DataGridViewCellCancelEventHandler(dataGrid_CellBeginEdit);
                dgv.CellDoubleClick += new DataGridViewCellEventHandler(dataGrid_CellDoubleClick);
                dgvTree.CellDoubleClick += new DataGridViewCellEventHandler(dataGrid_CellDoubleClick);
                dgv.ColumnDisplayIndexChanged += new DataGridViewColumnEventHandler(dataGrid_ColumnDisplayIndexChanged);
                dgv.MouseUp += new MouseEventHandler(dataGrid_MouseUp);
                dgvTree.MouseUp += new MouseEventHandler(dataGrid_MouseUp);
                dgv.MouseDown += new MouseEventHandler(dataGrid_MouseDown);
                dgv.RowHeaderMouseDoubleClick += new DataGridViewCellMouseEventHandler(dataGrid_RowHeaderMouseDoubleClick);
                // Mono raises no RowHeaderMouseDoubleClick; the double-click comes as the grid's MouseDoubleClick.
                if (Type.GetType("Mono.Runtime") != null)
                    dgv.MouseDoubleClick += (s, e) => { DataGridView.HitTestInfo hit = dgv.HitTest(e.X, e.Y); if (hit.Type == DataGridViewHitTestType.RowHeader) dataGrid_RowHeaderMouseDoubleClick(s, new DataGridViewCellMouseEventArgs(-1, hit.RowIndex, e.X, e.Y, e)); };
                dgv.DataError += new DataGridViewDataErrorEventHandler(dataGrid_DataError);
                dgv.ColumnWidthChanged += new DataGridViewColumnEventHandler(dataGrid_ColumnWidthChanged);
                dgv.CellFormatting += new DataGridViewCellFormattingEventHandler(dgv_CellFormatting);
                dgvTree.CellFormatting += new DataGridViewCellFormattingEventHandler(dgv_CellFormatting);
                dgv.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(dataGrid_EditingControlShowing);
                dgv.SelectionChanged += new EventHandler(dgv_SelectionChanged);
                dataGrid.AfterFiltersChanged += new EventHandler(OnAfterFiltersChanged);
                tsmiFilterText.Tag = dataGrid.FilterFactory;
                tsmiFilterFulltext.Tag = tbFullText;
                tsmiFilterCheck.Tag = new NullGridFilterFactory();
                tsmiFilterList.Tag = new DistinctValuesGridFilterFactory();
                if (dataGrid.FilterFactory != null && dataGrid.FilterFactory is DefaultGridFilterFactory)
                {
                    (dataGrid.FilterFactory as DefaultGridFilterFactory).DefaultShowDateInBetweenOperator = true;
                    (dataGrid.FilterFactory as DefaultGridFilterFactory).DefaultShowNumericInBetweenOperator = true;
                }
                tsmiFilter_Click(tsmiFilterText, null);
                foreach (RefreshMode mode in Enum.GetValues(typeof(RefreshMode)))
                {
                    _cmbRefreshMode.Items.Add(new ComboItem(gc.S("refresh_mode_" + mode.ToString()), mode));
                }
                _cmbRefreshMode.SelectedIndex = su.Minimum(_cmbRefreshMode.Items.Count - 1, Option.GetGridInt("RefreshMode"));
                tsTbMaxExternal.Text = acad.ExtDwgMaximum.ToString();
                dataGrid.DataSource = bindSource;
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "dmForm");
            }
        }

        private void tsmiAppendQuery_Click(object sender, EventArgs e)
        {
            tsi_SqlEditClick(tsmiAppendQuery, e);
        }

        private void tsmiAppendView_Click(object sender, EventArgs e)
        {
            List<string> ls = dbUtil.GetAllViews();
            using (new MyCultureOverride())
            {
                var f2 = new ComboBoxForm(ls.ToArray(), true, gc.S("Views_SQL"), "");
                if (f2.ShowDialog(this) == DialogResult.OK && su.ToString(f2.m_curItem) != "")
                {
                    string strView = f2.m_curItem.ToString();
                    dbUtil.DmTableViewGetId(strView);
                    gc.DebugMsg("Query=" + strView);
                    FillTreeView();
                    gc.DebugMsg("tsmiAppendView_Click '" + strView + "'");
                    ShowData(treeView.SelectedNode, false);
                }
            }
        }
        private TreeNode SelectViewQuery(TreeNode tnTarget, string strName)
        {
            try
            {
                if (tnTarget == null)
                {
                    su.MessageInfo("info - tnTarget == null");
                    return null;
                }
                if (!this.treeView.Nodes.Contains(tnTarget))
                {
                    treeView.Nodes.Add(tnTarget);
                }
                TreeNode tn = su.FindNode(tnTarget, strName);
                if (tn == null)
                {
                    tn = tnTarget.Nodes.Add(strName);
                    tn.Tag = (tnTarget == m_tnView ? NodeType.View : NodeType.Query);
                    int i = (tnTarget == m_tnView ? 8 : 7);
                    tn.ImageIndex = i;
                    tn.SelectedImageIndex = i;
                    tn.StateImageIndex = i;
                    if (tnTarget == m_tnView)
                    {
                        dbUtil.DmTableViewGetId(strName);
                    }
                    else
                    {
                        dbUtil.DmTableQueryGetId(strName);
                    }
                }
                treeView.SelectedNode = tn;

                ShowData(treeView.SelectedNode, false);
                return tn;
            }
            catch (System.Exception e)
            {
                gc.DebugError(e, "SelectViewQuery");
            }
            return null;
        }
        private void tsi_SqlEditClick(object sender, EventArgs e)
        {
            try
            {
                string strName = "";
                string sSql = "";
                //new data
                if (sender != tsmiAppendQuery)
                {
                    if (this.CurrentNodeType == NodeType.View)
                    {
                        sSql = dbUtil.DmGetViewSql(CurrentNodeName);
                    }
                    else if (this.CurrentNodeType == NodeType.Query)
                    {
                        strName = CurrentNodeName;
                        sSql = dbUtil.DmGetQuerySql(strName);
                    }
                    else
                    {
                        strName = "";
                    }
                }
                if (string.IsNullOrEmpty(sSql))
                {
                    if (this.CurrentNodeType == NodeType.Table)
                    {
                        sSql = dbUtil.GetSqlJoin(CurrentNodeName);
                    }
                    else if (this.CurrentNodeType == NodeType.View)
                    {
                        sSql = "SELECT * FROM " + CurrentNodeName;
                    }
                }
                using (new MyCultureOverride())
                {
                    EditStringForm f;
                    DataTable dt;
                    while (true)
                    {
                        f = new EditStringForm(sSql, "SQL", "Name", strName);
                        if (f.ShowDialog(this) != DialogResult.OK) //...x was pressed
                        {
                            return;
                        }
                        sSql = f.m_sEdit;
                        dt = dbUtil.SqlGetData(sSql, true);
                        if (dt != null)
                        {
                            break;
                        }
                        f.Dispose();
                    }
                    strName = f.m_sName;
                    f.Dispose();
                    if (strName.Length > 0 && dbUtil.DmSetQuerySql(strName, sSql)) //true=insert
                    {
                        SelectViewQuery(this.m_tnQuery, strName);
                        dt.Dispose();
                    }
                    else //temporary view
                    {
                        dt.TableName = "_view_sql_" + strName;
                        dt.ExtendedProperties.Add("TABLE_TYPE", "VIEW");
                        dt.ExtendedProperties.Add("SQL", sSql);
                        SetDataTable(dt);
                    }
                }
            }
            catch (System.Exception ee)
            {
                gc.DebugError(ee, "tsi_SqlEditClick");
            }
        }
        private void dgv_Scroll(object sender, ScrollEventArgs e)
        {
            if (this.cbGridCell.Visible)
            {
                cbGridCell.Hide();
            }
        }
        private void dgv_ColumnAdded(object sender, DataGridViewColumnEventArgs e)
        {
            e.Column.SortMode = DataGridViewColumnSortMode.NotSortable;
        }
        private void dgv_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex != -1 || e.ColumnIndex < 0 || e.ColumnIndex >= dgv.Columns.Count)
            {
                return;
            }
            if (!(sender is DataGridView))
            {
                return;
            }
            gc.DebugMsg("dgv_CellMouseClick START.Sort=" + m_dt.DefaultView.Sort);
            m_selectedCells = GetSelectedObjects();
            string strSort = this.m_strSort;
            string strCast = dgv.Columns[e.ColumnIndex].Name.ToUpper();
            strSort = strSort.ToUpper();
            bool bAppend = true;
            if ((Control.ModifierKeys & Keys.Control) != Keys.Control)
            {
                if (strSort.Contains(","))
                {
                    strSort = "";
                }
                bAppend = false;
            }
            if (strSort.Contains(strCast + " DESC"))
            {
                strSort = strSort.Replace(strCast + " DESC", strCast + " ASC");
            }
            else if (strSort.Contains(strCast + " ASC"))
            {
                strSort = strSort.Replace(strCast + " ASC", strCast + " DESC");
            }
            else
            {
                if (!bAppend)
                {
                    strSort = "";
                }
                else if (strSort != "")
                {
                    strSort += ",";
                }
                strSort = strSort + strCast + " ASC";
            }
            this.m_strSort = strSort;
            m_dt.DefaultView.Sort = this.m_strSort;
            this.Status = " " + this.m_strSort;
            gc.DebugMsg("dgv_CellMouseClick STOP.Sort=" + m_dt.DefaultView.Sort);
        }
        
        void dgv_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
        }
        private void dgv_Sorted(object sender, EventArgs e)
        {
            gc.DebugMsg("dgv_Sorted");
            RestoreSelected(m_selectedCells);
            m_selectedCells = null;
        }
        private void RestoreSelected(CDmRowsObject rowsObject)
        {
            if (rowsObject == null)
            {
                return;
            }
            try
            {
                DataGridView dg = dgv;
                List<string> ID = rowsObject.GetIds();
                int iBegin = -1;
                if (dg.SelectionMode == DataGridViewSelectionMode.CellSelect)
                {
                    foreach (DataGridViewCell c in dg.SelectedCells)
                    {
                        c.Selected = false;
                    }
                    foreach (DataGridViewRow dr in dg.Rows)
                    {
                        if (ID.Contains(dm.GetCellValue(dr, dbUtil.DmColumnId)))
                        {
                            foreach (DataGridViewColumn dc in rowsObject.Columns)
                            {
                                dr.Cells[dc.Name].Selected = true;
                            }
                            if (dr.Visible)
                            {
                                if (iBegin < 0 || iBegin > dr.Index)
                                {
                                    iBegin = dr.Index;
                                }
                            }
                        }
                    }
                }
                else
                {
                    foreach (DataGridViewRow dr in dg.Rows)
                    {
                        dr.Selected = ID.Contains(dm.GetCellValue(dr, dbUtil.DmColumnId));
                        if (dr.Selected && dr.Visible)
                        {
                            if (iBegin < 0 || iBegin > dr.Index)
                            {
                                iBegin = dr.Index;
                            }
                        }
                    }
                }
                if (iBegin >= 0 && this.CurrentGrid.Rows[iBegin].Visible)
                {
                    dg.FirstDisplayedScrollingRowIndex = iBegin;
                }
            }
            catch (Exception ex)
            {
                gc.DebugErrorLog(ex, "dgv_Sorted");
            }
        }
        private void dgv_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Mono raises only this event for a header click, not CellMouseClick as .NET does, and drags
            // no header: a header released over another one is moved there (dataGrid_MouseDown keeps it).
            if (Type.GetType("Mono.Runtime") == null) return;
            if (m_iHeaderDown < 0 || m_iHeaderDown == e.ColumnIndex) { dgv_CellMouseClick(sender, e); return; }
            SetDisplayIndex(dgv.Columns[m_iHeaderDown], dgv.Columns[e.ColumnIndex].DisplayIndex);
            dgv.Invalidate();   // Mono does not repaint for a new DisplayIndex
        }
        private bool GridModeGroup
        {
            get 
            {
                if (this.tsButGridMode.Tag == null || !(this.tsButGridMode.Tag is bool))
                {
                    tsButGridMode.Tag = Option.GetGridBool("GridModeGroup");
                } 
                return (bool)this.tsButGridMode.Tag;
            }
            set 
            {
                if (this.GridModeGroup != value)
                {
                    Option.SetGrid("GridModeGroup", value);
                }
                tsButGridMode.Tag = value;
            }
        }

        private void contextMenuTree_Opening(object sender, CancelEventArgs e)
        {
            NodeType nt = this.CurrentNodeType;
            tsmiAppendView.Visible = (nt == NodeType.Views || nt == NodeType.View);
            tsmiAppendQuery.Visible = (nt == NodeType.Queries || nt == NodeType.Query);
            menuTreeAdd.Visible = (nt == NodeType.Table || nt == NodeType.Tables) && dbUtil.CurrentUser.Role.IsAdminTable;
            menuTreeEdit.Visible = (nt == NodeType.Table) && dbUtil.CurrentUser.Role.IsAdminTable;
        }
        private void dgv_SelectionChanged(object sender, EventArgs e)
        {
            if (cbGridCell.Visible)
            {
                cbGridCell.Hide();
            }
        }
        private void InitializeGrid()
        {
            try
            {
                DataTable dt = new DataTable();
                dt.Columns.Add("");
                this.dataGrid.Extender.DataGridView = null; //inicializing bindsource and extender
                bindSource.DataSource = dt; //bindingsource contains rows/columns from dt
                this.dataGrid.Extender.DataGridView = this.dgv;  //grid synchronization/refresh rows/columns
                bool orgVisible = this.dataGrid.Visible;
                this.dataGrid.Visible = true;
                this.dgv.Visible = true;
                this.dgv.Visible = orgVisible;
                this.dataGrid.Visible = orgVisible;
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "InitializeGrid");
            }
        }
        private void dgv_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                DataGridView dgv = sender as DataGridView;
                DataGridView dgvT = this.dgvTree;
                if (dm.IsNonAttributeValue(e.Value as string))
                {
                    e.CellStyle.BackColor = Color.Lavender;
                    e.CellStyle.ForeColor = e.CellStyle.BackColor;
                    if (!dm.IsEditableNonAttributeValue)
                    {
                        e.CellStyle.SelectionBackColor = Color.SlateBlue;
                        e.CellStyle.SelectionForeColor = e.CellStyle.SelectionBackColor;
                    }
                }
                else if (!this.IsEditable(e.ColumnIndex, e.RowIndex))
                {
                    e.CellStyle.ForeColor = Color.DarkSlateGray;
                    e.CellStyle.BackColor = Color.Beige;
                    e.CellStyle.SelectionBackColor = Color.SlateBlue;
                }
                else if (dm.IsField(this.CurrentGrid.Rows[e.RowIndex].Cells[e.ColumnIndex]))
                {
                    e.CellStyle.ForeColor = Color.DimGray;
                    e.CellStyle.BackColor = Color.BlanchedAlmond;
                    e.CellStyle.SelectionBackColor = Color.SlateBlue;
                }
                else
                {
                    e.CellStyle.ForeColor = Color.Black;
                    if (this.m_readOnlyAll || this.CurrentGrid.EditMode == DataGridViewEditMode.EditProgrammatically)
                    {
                        e.CellStyle.BackColor = Color.AliceBlue;
                    }
                }
            }
            catch { }
        }
    }
}
