using System;
using System.Windows.Forms;
using GridViewExtensions;

namespace lantara.datamngr.dman
{
	public partial class dmForm : System.Windows.Forms.Form
	{
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(dmForm));
			GridViewExtensions.GridFilterFactories.DefaultGridFilterFactory defaultGridFilterFactory = new GridViewExtensions.GridFilterFactories.DefaultGridFilterFactory();
			this.splitMain = new System.Windows.Forms.SplitContainer();
			this.cbProject = new System.Windows.Forms.ComboBox();
			this.treeView = new System.Windows.Forms.TreeView();
			this.imageListTreeView = new System.Windows.Forms.ImageList(this.components);
			this.splitRight = new System.Windows.Forms.SplitContainer();
			this.dmTopTab = new System.Windows.Forms.TabControl();
			this.rtbFilter = new System.Windows.Forms.TabPage();
			this.tbView = new System.Windows.Forms.TextBox();
			this.tbDescription = new System.Windows.Forms.TextBox();
			this.butCreateView = new System.Windows.Forms.Button();
			this._pnlDefaultFactoryProperties = new System.Windows.Forms.Panel();
			this._nudDistinctFilterMaximum = new System.Windows.Forms.NumericUpDown();
			this._chkCreateDistinctFilters = new System.Windows.Forms.CheckBox();
			this.label2 = new System.Windows.Forms.Label();
			this._chkHandleEnumTypes = new System.Windows.Forms.CheckBox();
			this._chkShowInBetweenOperator = new System.Windows.Forms.CheckBox();
			this._cmbRefreshMode = new System.Windows.Forms.ComboBox();
			this._tbCurrentBaseFilter = new System.Windows.Forms.TextBox();
			this._chkBaseFiltersEnabled = new System.Windows.Forms.CheckBox();
			this.labelDescription = new System.Windows.Forms.Label();
			this._lblRefreshMode = new System.Windows.Forms.Label();
			this._cbKeepFilters = new System.Windows.Forms.CheckBox();
			this._btnApplyCurrentBaseFilter = new System.Windows.Forms.Button();
			this.tabInfo = new System.Windows.Forms.TabPage();
			this.rtbInfo = new System.Windows.Forms.RichTextBox();
			this.tbFullText = new GridViewExtensions.GridFilterFactories.FullTextSearchGridFilterFactoryTextBox();
			this.dgvNavigator = new System.Windows.Forms.BindingNavigator(this.components);
			this.bindSource = new System.Windows.Forms.BindingSource(this.components);
			this.bindingNavigatorCountItem = new System.Windows.Forms.ToolStripLabel();
			this.tsButGridMode = new System.Windows.Forms.ToolStripButton();
			this.tsButGroup = new System.Windows.Forms.ToolStripSplitButton();
			this.tsmiGroupRefresh = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiGroupCheckAll = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiGroupUncheckAll = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
			this.tsButGroupAll = new System.Windows.Forms.ToolStripSplitButton();
			this.tsmiGroupSave = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator17 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiGroupAllExpand = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiGroupAllCollapse = new System.Windows.Forms.ToolStripMenuItem();
			this.tsbutFilter = new System.Windows.Forms.ToolStripDropDownButton();
			this.tsmiFilterClear = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiFilterSave = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiFilterDuplicity = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiDuplicityGo = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator20 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiDuplicityAll = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiDuplicityNone = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripSeparator19 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiFilterText = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiFilterFulltext = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiFilterList = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiFilterCheck = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiFilterHide = new System.Windows.Forms.ToolStripMenuItem();
			this.tsbutOperator = new System.Windows.Forms.ToolStripSplitButton();
			this.tsmiFilterOperatorAND = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiFilterOperatorOR = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
			this.bindingNavigatorMoveFirstItem = new System.Windows.Forms.ToolStripButton();
			this.bindingNavigatorMovePreviousItem = new System.Windows.Forms.ToolStripButton();
			this.bindingNavigatorPositionItem = new System.Windows.Forms.ToolStripTextBox();
			this.bindingNavigatorSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.bindingNavigatorMoveNextItem = new System.Windows.Forms.ToolStripButton();
			this.bindingNavigatorMoveLastItem = new System.Windows.Forms.ToolStripButton();
			this.bindingNavigatorSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.tsButTableEdit = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
			this.tsButTableReadFromDwg = new System.Windows.Forms.ToolStripButton();
			this.tsButTableWriteToDwg = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
			this.tsButTableExport = new System.Windows.Forms.ToolStripButton();
			this.tsButTableImport = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
			this.tsButTableOptions = new System.Windows.Forms.ToolStripButton();
			this.dgvTree = new lantara.datamngr.OutlookGrid();
			this.dataGrid = new GridViewExtensions.FilterableDataGrid();
			this.dmToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.dmStatusStrip = new System.Windows.Forms.StatusStrip();
			this.tsStatus = new System.Windows.Forms.ToolStripStatusLabel();
			this.dmToolStrip = new System.Windows.Forms.ToolStrip();
			this.tsButUser = new System.Windows.Forms.ToolStripSplitButton();
			this.tsmiUserList = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiSetPassword = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator22 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiTrialExtension = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiActDeact = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiAbout = new System.Windows.Forms.ToolStripMenuItem();
			this.tsButDb = new System.Windows.Forms.ToolStripSplitButton();
			this.tsmiDbNew = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiDbOpen = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator15 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiDbSave = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiDbRefresh = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiDbProject = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiDbExport = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiDbImport = new System.Windows.Forms.ToolStripMenuItem();
			this.tsRecentSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiDbRecent = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.tsButCreateTable = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
			this.tsButLayout1 = new System.Windows.Forms.ToolStripButton();
			this.tsButLayout2 = new System.Windows.Forms.ToolStripButton();
			this.tsButLayout3 = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.tsButExternalDwg = new System.Windows.Forms.ToolStripDropDownButton();
			this.tsItemCloseAll = new System.Windows.Forms.ToolStripMenuItem();
			this.tsItemQuitAll = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.tsItemMaxExternal = new System.Windows.Forms.ToolStripMenuItem();
			this.tsTbMaxExternal = new System.Windows.Forms.ToolStripTextBox();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.tsLabelLogout = new System.Windows.Forms.ToolStripLabel();
			this.tsLabelUserName = new System.Windows.Forms.ToolStripLabel();
			this.tsButTools = new System.Windows.Forms.ToolStripSplitButton();
			this.tsmiToolsDwgList = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiToolsDefaultValues = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiDbConnect = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiToolsOptions = new System.Windows.Forms.ToolStripMenuItem();
			this.contextMenuDataGrid = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.menuItemZoom = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiDwgSelect = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiDwgProperties = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiBlockMark = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiBlockMarkCreate = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator16 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiBlockMarkRemoveAll = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiBlockMarkRemoveSelected = new System.Windows.Forms.ToolStripMenuItem();
			this.tsSeparatorDwg1 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiSelectDwg2Dgv = new System.Windows.Forms.ToolStripMenuItem();
			this.tsSeparatorDwg2 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiWriteToDwg = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiWriteAll = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiWriteSelected = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemRefresh = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemRefreshAll = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemRefreshSelectedDwg = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemRefreshSelected = new System.Windows.Forms.ToolStripMenuItem();
			this.tsSeparatorDwg3 = new System.Windows.Forms.ToolStripSeparator();
			this.menuItemEdit = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemFind = new System.Windows.Forms.ToolStripMenuItem();
			this.tsSeparatorCellMenu = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiCalculator = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiFilterCellValue = new System.Windows.Forms.ToolStripMenuItem();
			this.contextMenuTree = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.menuTreeAdd = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiAppendView = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiAppendQuery = new System.Windows.Forms.ToolStripMenuItem();
			this.menuTreeEdit = new System.Windows.Forms.ToolStripMenuItem();
			this.menuTreeRename = new System.Windows.Forms.ToolStripMenuItem();
			this.menuTreeRemove = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator18 = new System.Windows.Forms.ToolStripSeparator();
			this.menuTreeDwgList = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator21 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiEditSql = new System.Windows.Forms.ToolStripMenuItem();
			this.contextMenuMath = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.tsmiMathSum = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiMathAverage = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiMathMax = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiMathMin = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiMathCount = new System.Windows.Forms.ToolStripMenuItem();
			this.dmProcess = new System.Diagnostics.Process();
			this.bindingSourceGroup = new System.Windows.Forms.BindingSource(this.components);
			((System.ComponentModel.ISupportInitialize)(this.splitMain)).BeginInit();
			this.splitMain.Panel1.SuspendLayout();
			this.splitMain.Panel2.SuspendLayout();
			this.splitMain.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitRight)).BeginInit();
			this.splitRight.Panel1.SuspendLayout();
			this.splitRight.Panel2.SuspendLayout();
			this.splitRight.SuspendLayout();
			this.dmTopTab.SuspendLayout();
			this.rtbFilter.SuspendLayout();
			this._pnlDefaultFactoryProperties.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._nudDistinctFilterMaximum)).BeginInit();
			this.tabInfo.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvNavigator)).BeginInit();
			this.dgvNavigator.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.bindSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dgvTree)).BeginInit();
			this.dmStatusStrip.SuspendLayout();
			this.dmToolStrip.SuspendLayout();
			this.contextMenuDataGrid.SuspendLayout();
			this.contextMenuTree.SuspendLayout();
			this.contextMenuMath.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.bindingSourceGroup)).BeginInit();
			this.SuspendLayout();
			// 
			// splitMain
			// 
			resources.ApplyResources(this.splitMain, "splitMain");
			this.splitMain.Name = "splitMain";
			// 
			// splitMain.Panel1
			// 
			this.splitMain.Panel1.Controls.Add(this.cbProject);
			this.splitMain.Panel1.Controls.Add(this.treeView);
			// 
			// splitMain.Panel2
			// 
			this.splitMain.Panel2.Controls.Add(this.splitRight);
			// 
			// cbProject
			// 
			resources.ApplyResources(this.cbProject, "cbProject");
			this.cbProject.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbProject.FormattingEnabled = true;
			this.cbProject.Name = "cbProject";
			this.cbProject.SelectedIndexChanged += new System.EventHandler(this.cbProject_SelectedIndexChanged);
			// 
			// treeView
			// 
			resources.ApplyResources(this.treeView, "treeView");
			this.treeView.HideSelection = false;
			this.treeView.ImageList = this.imageListTreeView;
			this.treeView.Name = "treeView";
			this.treeView.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeView_BeforeLabelEdit);
			this.treeView.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeView_AfterLabelEdit);
			this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
			this.treeView.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView_NodeMouseClick);
			this.treeView.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView_NodeMouseDoubleClick);
			// 
			// imageListTreeView
			// 
			this.imageListTreeView.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTreeView.ImageStream")));
			this.imageListTreeView.TransparentColor = System.Drawing.Color.Transparent;
			this.imageListTreeView.Images.SetKeyName(0, "table_multiple.png");
			this.imageListTreeView.Images.SetKeyName(1, "table.png");
			this.imageListTreeView.Images.SetKeyName(2, "table_filter.png");
			this.imageListTreeView.Images.SetKeyName(3, "weather_sun.png");
			this.imageListTreeView.Images.SetKeyName(4, "sql_db2.png");
			this.imageListTreeView.Images.SetKeyName(5, "sql.png");
			this.imageListTreeView.Images.SetKeyName(6, "sql_dialog.png");
			this.imageListTreeView.Images.SetKeyName(7, "sql_file.gif");
			this.imageListTreeView.Images.SetKeyName(8, "sql_type.png");
			// 
			// splitRight
			// 
			resources.ApplyResources(this.splitRight, "splitRight");
			this.splitRight.Name = "splitRight";
			// 
			// splitRight.Panel1
			// 
			this.splitRight.Panel1.Controls.Add(this.dmTopTab);
			// 
			// splitRight.Panel2
			// 
			this.splitRight.Panel2.Controls.Add(this.tbFullText);
			this.splitRight.Panel2.Controls.Add(this.dgvNavigator);
			this.splitRight.Panel2.Controls.Add(this.dgvTree);
			this.splitRight.Panel2.Controls.Add(this.dataGrid);
			// 
			// dmTopTab
			// 
			resources.ApplyResources(this.dmTopTab, "dmTopTab");
			this.dmTopTab.Controls.Add(this.rtbFilter);
			this.dmTopTab.Controls.Add(this.tabInfo);
			this.dmTopTab.Name = "dmTopTab";
			this.dmTopTab.SelectedIndex = 0;
			// 
			// rtbFilter
			// 
			this.rtbFilter.Controls.Add(this.tbView);
			this.rtbFilter.Controls.Add(this.tbDescription);
			this.rtbFilter.Controls.Add(this.butCreateView);
			this.rtbFilter.Controls.Add(this._pnlDefaultFactoryProperties);
			this.rtbFilter.Controls.Add(this._chkShowInBetweenOperator);
			this.rtbFilter.Controls.Add(this._cmbRefreshMode);
			this.rtbFilter.Controls.Add(this._tbCurrentBaseFilter);
			this.rtbFilter.Controls.Add(this._chkBaseFiltersEnabled);
			this.rtbFilter.Controls.Add(this.labelDescription);
			this.rtbFilter.Controls.Add(this._lblRefreshMode);
			this.rtbFilter.Controls.Add(this._cbKeepFilters);
			this.rtbFilter.Controls.Add(this._btnApplyCurrentBaseFilter);
			resources.ApplyResources(this.rtbFilter, "rtbFilter");
			this.rtbFilter.Name = "rtbFilter";
			this.rtbFilter.UseVisualStyleBackColor = true;
			// 
			// tbView
			// 
			resources.ApplyResources(this.tbView, "tbView");
			this.tbView.Name = "tbView";
			this.tbView.TextChanged += new System.EventHandler(this.tbView_TextUpdate);
			// 
			// tbDescription
			// 
			resources.ApplyResources(this.tbDescription, "tbDescription");
			this.tbDescription.Name = "tbDescription";
			// 
			// butCreateView
			// 
			resources.ApplyResources(this.butCreateView, "butCreateView");
			this.butCreateView.Name = "butCreateView";
			this.butCreateView.UseVisualStyleBackColor = true;
			this.butCreateView.Click += new System.EventHandler(this.butCreateView_Click);
			// 
			// _pnlDefaultFactoryProperties
			// 
			this._pnlDefaultFactoryProperties.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._pnlDefaultFactoryProperties.Controls.Add(this._nudDistinctFilterMaximum);
			this._pnlDefaultFactoryProperties.Controls.Add(this._chkCreateDistinctFilters);
			this._pnlDefaultFactoryProperties.Controls.Add(this.label2);
			this._pnlDefaultFactoryProperties.Controls.Add(this._chkHandleEnumTypes);
			resources.ApplyResources(this._pnlDefaultFactoryProperties, "_pnlDefaultFactoryProperties");
			this._pnlDefaultFactoryProperties.Name = "_pnlDefaultFactoryProperties";
			// 
			// _nudDistinctFilterMaximum
			// 
			resources.ApplyResources(this._nudDistinctFilterMaximum, "_nudDistinctFilterMaximum");
			this._nudDistinctFilterMaximum.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
			this._nudDistinctFilterMaximum.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this._nudDistinctFilterMaximum.Name = "_nudDistinctFilterMaximum";
			this._nudDistinctFilterMaximum.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
			// 
			// _chkCreateDistinctFilters
			// 
			this._chkCreateDistinctFilters.Checked = true;
			this._chkCreateDistinctFilters.CheckState = System.Windows.Forms.CheckState.Checked;
			resources.ApplyResources(this._chkCreateDistinctFilters, "_chkCreateDistinctFilters");
			this._chkCreateDistinctFilters.Name = "_chkCreateDistinctFilters";
			this._chkCreateDistinctFilters.CheckedChanged += new System.EventHandler(this.OnCreateDistinctFiltersCheckedChanged);
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// _chkHandleEnumTypes
			// 
			this._chkHandleEnumTypes.Checked = true;
			this._chkHandleEnumTypes.CheckState = System.Windows.Forms.CheckState.Checked;
			resources.ApplyResources(this._chkHandleEnumTypes, "_chkHandleEnumTypes");
			this._chkHandleEnumTypes.Name = "_chkHandleEnumTypes";
			this._chkHandleEnumTypes.CheckedChanged += new System.EventHandler(this.OnHandleEnumTypesCheckedChanged);
			// 
			// _chkShowInBetweenOperator
			// 
			this._chkShowInBetweenOperator.Checked = true;
			this._chkShowInBetweenOperator.CheckState = System.Windows.Forms.CheckState.Checked;
			resources.ApplyResources(this._chkShowInBetweenOperator, "_chkShowInBetweenOperator");
			this._chkShowInBetweenOperator.Name = "_chkShowInBetweenOperator";
			this.dmToolTip.SetToolTip(this._chkShowInBetweenOperator, resources.GetString("_chkShowInBetweenOperator.ToolTip"));
			this._chkShowInBetweenOperator.CheckedChanged += new System.EventHandler(this.OnShowInBetweenOperatorCheckedChanged);
			// 
			// _cmbRefreshMode
			// 
			this._cmbRefreshMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cmbRefreshMode.FormattingEnabled = true;
			resources.ApplyResources(this._cmbRefreshMode, "_cmbRefreshMode");
			this._cmbRefreshMode.Name = "_cmbRefreshMode";
			this._cmbRefreshMode.SelectedIndexChanged += new System.EventHandler(this.OnSelectedAutoRefreshModeChanged);
			// 
			// _tbCurrentBaseFilter
			// 
			resources.ApplyResources(this._tbCurrentBaseFilter, "_tbCurrentBaseFilter");
			this._tbCurrentBaseFilter.Name = "_tbCurrentBaseFilter";
			// 
			// _chkBaseFiltersEnabled
			// 
			resources.ApplyResources(this._chkBaseFiltersEnabled, "_chkBaseFiltersEnabled");
			this._chkBaseFiltersEnabled.Name = "_chkBaseFiltersEnabled";
			this._chkBaseFiltersEnabled.CheckedChanged += new System.EventHandler(this.OnBaseFiltersEnabledCheckedChanged);
			// 
			// labelDescription
			// 
			resources.ApplyResources(this.labelDescription, "labelDescription");
			this.labelDescription.Name = "labelDescription";
			// 
			// _lblRefreshMode
			// 
			resources.ApplyResources(this._lblRefreshMode, "_lblRefreshMode");
			this._lblRefreshMode.Name = "_lblRefreshMode";
			// 
			// _cbKeepFilters
			// 
			resources.ApplyResources(this._cbKeepFilters, "_cbKeepFilters");
			this._cbKeepFilters.Name = "_cbKeepFilters";
			this._cbKeepFilters.CheckedChanged += new System.EventHandler(this.OnKeepFiltersCheckedChanged);
			// 
			// _btnApplyCurrentBaseFilter
			// 
			resources.ApplyResources(this._btnApplyCurrentBaseFilter, "_btnApplyCurrentBaseFilter");
			this._btnApplyCurrentBaseFilter.Name = "_btnApplyCurrentBaseFilter";
			this._btnApplyCurrentBaseFilter.Click += new System.EventHandler(this.OnApplyCurrentBaseFilterClick);
			// 
			// tabInfo
			// 
			this.tabInfo.Controls.Add(this.rtbInfo);
			resources.ApplyResources(this.tabInfo, "tabInfo");
			this.tabInfo.Name = "tabInfo";
			this.tabInfo.UseVisualStyleBackColor = true;
			// 
			// rtbInfo
			// 
			resources.ApplyResources(this.rtbInfo, "rtbInfo");
			this.rtbInfo.Name = "rtbInfo";
			this.rtbInfo.ReadOnly = true;
			// 
			// tbFullText
			// 
			resources.ApplyResources(this.tbFullText, "tbFullText");
			this.tbFullText.Name = "tbFullText";
			// 
			// dgvNavigator
			// 
			this.dgvNavigator.AddNewItem = null;
			this.dgvNavigator.BindingSource = this.bindSource;
			this.dgvNavigator.CountItem = this.bindingNavigatorCountItem;
			this.dgvNavigator.CountItemFormat = "{0}";
			this.dgvNavigator.DeleteItem = null;
			this.dgvNavigator.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsButGridMode,
            this.tsButGroup,
            this.tsButGroupAll,
            this.tsbutFilter,
            this.tsbutOperator,
            this.toolStripSeparator10,
            this.bindingNavigatorMoveFirstItem,
            this.bindingNavigatorMovePreviousItem,
            this.bindingNavigatorPositionItem,
            this.bindingNavigatorCountItem,
            this.bindingNavigatorSeparator1,
            this.bindingNavigatorMoveNextItem,
            this.bindingNavigatorMoveLastItem,
            this.bindingNavigatorSeparator2,
            this.tsButTableEdit,
            this.toolStripSeparator9,
            this.tsButTableReadFromDwg,
            this.tsButTableWriteToDwg,
            this.toolStripSeparator6,
            this.tsButTableExport,
            this.tsButTableImport,
            this.toolStripSeparator8,
            this.tsButTableOptions});
			resources.ApplyResources(this.dgvNavigator, "dgvNavigator");
			this.dgvNavigator.MoveFirstItem = this.bindingNavigatorMoveFirstItem;
			this.dgvNavigator.MoveLastItem = this.bindingNavigatorMoveLastItem;
			this.dgvNavigator.MoveNextItem = this.bindingNavigatorMoveNextItem;
			this.dgvNavigator.MovePreviousItem = this.bindingNavigatorMovePreviousItem;
			this.dgvNavigator.Name = "dgvNavigator";
			this.dgvNavigator.PositionItem = this.bindingNavigatorPositionItem;
			// 
			// bindingNavigatorCountItem
			// 
			this.bindingNavigatorCountItem.Name = "bindingNavigatorCountItem";
			resources.ApplyResources(this.bindingNavigatorCountItem, "bindingNavigatorCountItem");
			// 
			// tsButGridMode
			// 
			this.tsButGridMode.CheckOnClick = true;
			this.tsButGridMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.tsButGridMode, "tsButGridMode");
			this.tsButGridMode.Name = "tsButGridMode";
			this.tsButGridMode.Click += new System.EventHandler(this.tsButGridMode_Click);
			// 
			// tsButGroup
			// 
			this.tsButGroup.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsButGroup.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiGroupRefresh,
            this.toolStripSeparator3,
            this.tsmiGroupCheckAll,
            this.tsmiGroupUncheckAll,
            this.toolStripMenuItem4});
			resources.ApplyResources(this.tsButGroup, "tsButGroup");
			this.tsButGroup.Name = "tsButGroup";
			this.tsButGroup.DropDownClosed += new System.EventHandler(this.tsButGroup_DropDownClosed);
			this.tsButGroup.DropDownOpening += new System.EventHandler(this.tsButGroup_DropDownOpening);
			// 
			// tsmiGroupRefresh
			// 
			resources.ApplyResources(this.tsmiGroupRefresh, "tsmiGroupRefresh");
			this.tsmiGroupRefresh.Name = "tsmiGroupRefresh";
			this.tsmiGroupRefresh.Click += new System.EventHandler(this.tsmiGroup_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
			// 
			// tsmiGroupCheckAll
			// 
			resources.ApplyResources(this.tsmiGroupCheckAll, "tsmiGroupCheckAll");
			this.tsmiGroupCheckAll.Name = "tsmiGroupCheckAll";
			this.tsmiGroupCheckAll.Click += new System.EventHandler(this.tsmiGroup_Click);
			// 
			// tsmiGroupUncheckAll
			// 
			resources.ApplyResources(this.tsmiGroupUncheckAll, "tsmiGroupUncheckAll");
			this.tsmiGroupUncheckAll.Name = "tsmiGroupUncheckAll";
			this.tsmiGroupUncheckAll.Click += new System.EventHandler(this.tsmiGroup_Click);
			// 
			// toolStripMenuItem4
			// 
			this.toolStripMenuItem4.Name = "toolStripMenuItem4";
			resources.ApplyResources(this.toolStripMenuItem4, "toolStripMenuItem4");
			// 
			// tsButGroupAll
			// 
			this.tsButGroupAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsButGroupAll.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiGroupSave,
            this.toolStripSeparator17,
            this.tsmiGroupAllExpand,
            this.tsmiGroupAllCollapse});
			resources.ApplyResources(this.tsButGroupAll, "tsButGroupAll");
			this.tsButGroupAll.Name = "tsButGroupAll";
			// 
			// tsmiGroupSave
			// 
			resources.ApplyResources(this.tsmiGroupSave, "tsmiGroupSave");
			this.tsmiGroupSave.Name = "tsmiGroupSave";
			this.tsmiGroupSave.Click += new System.EventHandler(this.tsmiGroup_Click);
			// 
			// toolStripSeparator17
			// 
			this.toolStripSeparator17.Name = "toolStripSeparator17";
			resources.ApplyResources(this.toolStripSeparator17, "toolStripSeparator17");
			// 
			// tsmiGroupAllExpand
			// 
			resources.ApplyResources(this.tsmiGroupAllExpand, "tsmiGroupAllExpand");
			this.tsmiGroupAllExpand.Name = "tsmiGroupAllExpand";
			this.tsmiGroupAllExpand.Click += new System.EventHandler(this.tsmiGroupExpand_Click);
			// 
			// tsmiGroupAllCollapse
			// 
			resources.ApplyResources(this.tsmiGroupAllCollapse, "tsmiGroupAllCollapse");
			this.tsmiGroupAllCollapse.Name = "tsmiGroupAllCollapse";
			this.tsmiGroupAllCollapse.Click += new System.EventHandler(this.tsmiGroupCollapse_Click);
			// 
			// tsbutFilter
			// 
			this.tsbutFilter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbutFilter.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiFilterClear,
            this.tsmiFilterSave,
            this.toolStripSeparator13,
            this.tsmiFilterDuplicity,
            this.toolStripSeparator19,
            this.tsmiFilterText,
            this.tsmiFilterFulltext,
            this.tsmiFilterList,
            this.tsmiFilterCheck,
            this.toolStripSeparator11,
            this.tsmiFilterHide});
			resources.ApplyResources(this.tsbutFilter, "tsbutFilter");
			this.tsbutFilter.Name = "tsbutFilter";
			// 
			// tsmiFilterClear
			// 
			resources.ApplyResources(this.tsmiFilterClear, "tsmiFilterClear");
			this.tsmiFilterClear.Name = "tsmiFilterClear";
			this.tsmiFilterClear.Click += new System.EventHandler(this.tsmiFilter_Click);
			// 
			// tsmiFilterSave
			// 
			resources.ApplyResources(this.tsmiFilterSave, "tsmiFilterSave");
			this.tsmiFilterSave.Name = "tsmiFilterSave";
			this.tsmiFilterSave.Click += new System.EventHandler(this.tsmiFilter_Click);
			// 
			// toolStripSeparator13
			// 
			this.toolStripSeparator13.Name = "toolStripSeparator13";
			resources.ApplyResources(this.toolStripSeparator13, "toolStripSeparator13");
			// 
			// tsmiFilterDuplicity
			// 
			this.tsmiFilterDuplicity.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiDuplicityGo,
            this.toolStripSeparator20,
            this.tsmiDuplicityAll,
            this.tsmiDuplicityNone,
            this.toolStripMenuItem2});
			resources.ApplyResources(this.tsmiFilterDuplicity, "tsmiFilterDuplicity");
			this.tsmiFilterDuplicity.Name = "tsmiFilterDuplicity";
			this.tsmiFilterDuplicity.DropDownClosed += new System.EventHandler(this.tsmiFilterDuplicity_DropDownClosed);
			this.tsmiFilterDuplicity.DropDownOpening += new System.EventHandler(this.tsmiFilterDuplicity_DropDownOpening);
			// 
			// tsmiDuplicityGo
			// 
			resources.ApplyResources(this.tsmiDuplicityGo, "tsmiDuplicityGo");
			this.tsmiDuplicityGo.Name = "tsmiDuplicityGo";
			this.tsmiDuplicityGo.Click += new System.EventHandler(this.tsmiDuplicityGo_Click);
			// 
			// toolStripSeparator20
			// 
			this.toolStripSeparator20.Name = "toolStripSeparator20";
			resources.ApplyResources(this.toolStripSeparator20, "toolStripSeparator20");
			// 
			// tsmiDuplicityAll
			// 
			resources.ApplyResources(this.tsmiDuplicityAll, "tsmiDuplicityAll");
			this.tsmiDuplicityAll.Name = "tsmiDuplicityAll";
			this.tsmiDuplicityAll.Click += new System.EventHandler(this.tsmiDuplicityAll_Click);
			// 
			// tsmiDuplicityNone
			// 
			resources.ApplyResources(this.tsmiDuplicityNone, "tsmiDuplicityNone");
			this.tsmiDuplicityNone.Name = "tsmiDuplicityNone";
			this.tsmiDuplicityNone.Click += new System.EventHandler(this.tsmiDuplicityNone_Click);
			// 
			// toolStripMenuItem2
			// 
			this.toolStripMenuItem2.Name = "toolStripMenuItem2";
			resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
			// 
			// toolStripSeparator19
			// 
			this.toolStripSeparator19.Name = "toolStripSeparator19";
			resources.ApplyResources(this.toolStripSeparator19, "toolStripSeparator19");
			// 
			// tsmiFilterText
			// 
			resources.ApplyResources(this.tsmiFilterText, "tsmiFilterText");
			this.tsmiFilterText.Name = "tsmiFilterText";
			this.tsmiFilterText.Click += new System.EventHandler(this.tsmiFilter_Click);
			// 
			// tsmiFilterFulltext
			// 
			resources.ApplyResources(this.tsmiFilterFulltext, "tsmiFilterFulltext");
			this.tsmiFilterFulltext.Name = "tsmiFilterFulltext";
			this.tsmiFilterFulltext.Click += new System.EventHandler(this.tsmiFilter_Click);
			// 
			// tsmiFilterList
			// 
			resources.ApplyResources(this.tsmiFilterList, "tsmiFilterList");
			this.tsmiFilterList.Name = "tsmiFilterList";
			this.tsmiFilterList.Click += new System.EventHandler(this.tsmiFilter_Click);
			// 
			// tsmiFilterCheck
			// 
			resources.ApplyResources(this.tsmiFilterCheck, "tsmiFilterCheck");
			this.tsmiFilterCheck.Name = "tsmiFilterCheck";
			this.tsmiFilterCheck.Click += new System.EventHandler(this.tsmiFilter_Click);
			// 
			// toolStripSeparator11
			// 
			this.toolStripSeparator11.Name = "toolStripSeparator11";
			resources.ApplyResources(this.toolStripSeparator11, "toolStripSeparator11");
			// 
			// tsmiFilterHide
			// 
			resources.ApplyResources(this.tsmiFilterHide, "tsmiFilterHide");
			this.tsmiFilterHide.Name = "tsmiFilterHide";
			this.tsmiFilterHide.Click += new System.EventHandler(this.tsmiFilter_Click);
			// 
			// tsbutOperator
			// 
			this.tsbutOperator.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbutOperator.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiFilterOperatorAND,
            this.tsmiFilterOperatorOR});
			resources.ApplyResources(this.tsbutOperator, "tsbutOperator");
			this.tsbutOperator.Name = "tsbutOperator";
			// 
			// tsmiFilterOperatorAND
			// 
			this.tsmiFilterOperatorAND.Checked = true;
			this.tsmiFilterOperatorAND.CheckOnClick = true;
			this.tsmiFilterOperatorAND.CheckState = System.Windows.Forms.CheckState.Checked;
			this.tsmiFilterOperatorAND.Name = "tsmiFilterOperatorAND";
			resources.ApplyResources(this.tsmiFilterOperatorAND, "tsmiFilterOperatorAND");
			this.tsmiFilterOperatorAND.Click += new System.EventHandler(this.tsmiFilterOperator_Click);
			// 
			// tsmiFilterOperatorOR
			// 
			this.tsmiFilterOperatorOR.CheckOnClick = true;
			this.tsmiFilterOperatorOR.Name = "tsmiFilterOperatorOR";
			resources.ApplyResources(this.tsmiFilterOperatorOR, "tsmiFilterOperatorOR");
			this.tsmiFilterOperatorOR.Click += new System.EventHandler(this.tsmiFilterOperator_Click);
			// 
			// toolStripSeparator10
			// 
			this.toolStripSeparator10.Name = "toolStripSeparator10";
			resources.ApplyResources(this.toolStripSeparator10, "toolStripSeparator10");
			// 
			// bindingNavigatorMoveFirstItem
			// 
			this.bindingNavigatorMoveFirstItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.bindingNavigatorMoveFirstItem, "bindingNavigatorMoveFirstItem");
			this.bindingNavigatorMoveFirstItem.Name = "bindingNavigatorMoveFirstItem";
			// 
			// bindingNavigatorMovePreviousItem
			// 
			this.bindingNavigatorMovePreviousItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.bindingNavigatorMovePreviousItem, "bindingNavigatorMovePreviousItem");
			this.bindingNavigatorMovePreviousItem.Name = "bindingNavigatorMovePreviousItem";
			// 
			// bindingNavigatorPositionItem
			// 
			resources.ApplyResources(this.bindingNavigatorPositionItem, "bindingNavigatorPositionItem");
			this.bindingNavigatorPositionItem.Name = "bindingNavigatorPositionItem";
			// 
			// bindingNavigatorSeparator1
			// 
			this.bindingNavigatorSeparator1.Name = "bindingNavigatorSeparator1";
			resources.ApplyResources(this.bindingNavigatorSeparator1, "bindingNavigatorSeparator1");
			// 
			// bindingNavigatorMoveNextItem
			// 
			this.bindingNavigatorMoveNextItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.bindingNavigatorMoveNextItem, "bindingNavigatorMoveNextItem");
			this.bindingNavigatorMoveNextItem.Name = "bindingNavigatorMoveNextItem";
			// 
			// bindingNavigatorMoveLastItem
			// 
			this.bindingNavigatorMoveLastItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.bindingNavigatorMoveLastItem, "bindingNavigatorMoveLastItem");
			this.bindingNavigatorMoveLastItem.Name = "bindingNavigatorMoveLastItem";
			// 
			// bindingNavigatorSeparator2
			// 
			this.bindingNavigatorSeparator2.Name = "bindingNavigatorSeparator2";
			resources.ApplyResources(this.bindingNavigatorSeparator2, "bindingNavigatorSeparator2");
			// 
			// tsButTableEdit
			// 
			this.tsButTableEdit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.tsButTableEdit, "tsButTableEdit");
			this.tsButTableEdit.Name = "tsButTableEdit";
			this.tsButTableEdit.Click += new System.EventHandler(this.tsButTableEdit_Click);
			// 
			// toolStripSeparator9
			// 
			this.toolStripSeparator9.Name = "toolStripSeparator9";
			resources.ApplyResources(this.toolStripSeparator9, "toolStripSeparator9");
			// 
			// tsButTableReadFromDwg
			// 
			this.tsButTableReadFromDwg.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.tsButTableReadFromDwg, "tsButTableReadFromDwg");
			this.tsButTableReadFromDwg.Name = "tsButTableReadFromDwg";
			this.tsButTableReadFromDwg.Click += new System.EventHandler(this.tsButTableRefresh_Click);
			// 
			// tsButTableWriteToDwg
			// 
			this.tsButTableWriteToDwg.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.tsButTableWriteToDwg, "tsButTableWriteToDwg");
			this.tsButTableWriteToDwg.Name = "tsButTableWriteToDwg";
			this.tsButTableWriteToDwg.Click += new System.EventHandler(this.tsButTableWriteToDwg_Click);
			// 
			// toolStripSeparator6
			// 
			this.toolStripSeparator6.Name = "toolStripSeparator6";
			resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
			// 
			// tsButTableExport
			// 
			this.tsButTableExport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.tsButTableExport, "tsButTableExport");
			this.tsButTableExport.Name = "tsButTableExport";
			this.tsButTableExport.Click += new System.EventHandler(this.tsButTableExport_Click);
			// 
			// tsButTableImport
			// 
			this.tsButTableImport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.tsButTableImport, "tsButTableImport");
			this.tsButTableImport.Name = "tsButTableImport";
			this.tsButTableImport.Click += new System.EventHandler(this.tsButTableImport_Click);
			// 
			// toolStripSeparator8
			// 
			this.toolStripSeparator8.Name = "toolStripSeparator8";
			resources.ApplyResources(this.toolStripSeparator8, "toolStripSeparator8");
			// 
			// tsButTableOptions
			// 
			this.tsButTableOptions.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.tsButTableOptions, "tsButTableOptions");
			this.tsButTableOptions.Name = "tsButTableOptions";
			this.tsButTableOptions.Click += new System.EventHandler(this.tsButTableOptions_Click);
			// 
			// dgvTree
			// 
			this.dgvTree.AllowUserToAddRows = false;
			this.dgvTree.AllowUserToDeleteRows = false;
			resources.ApplyResources(this.dgvTree, "dgvTree");
			this.dgvTree.CollapseIcon = ((System.Drawing.Image)(resources.GetObject("dgvTree.CollapseIcon")));
			this.dgvTree.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvTree.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
			this.dgvTree.ExpandIcon = ((System.Drawing.Image)(resources.GetObject("dgvTree.ExpandIcon")));
			this.dgvTree.Name = "dgvTree";
			// 
			// dataGrid
			// 
			resources.ApplyResources(this.dataGrid, "dataGrid");
			defaultGridFilterFactory.CreateDistinctGridFilters = false;
			defaultGridFilterFactory.DefaultGridFilterType = typeof(GridViewExtensions.GridFilters.TextGridFilter);
			defaultGridFilterFactory.DefaultShowDateInBetweenOperator = false;
			defaultGridFilterFactory.DefaultShowNumericInBetweenOperator = false;
			defaultGridFilterFactory.HandleEnumerationTypes = true;
			defaultGridFilterFactory.MaximumDistinctValues = 20;
			this.dataGrid.FilterFactory = defaultGridFilterFactory;
			this.dataGrid.Name = "dataGrid";
			// 
			// dmStatusStrip
			// 
			this.dmStatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsStatus});
			resources.ApplyResources(this.dmStatusStrip, "dmStatusStrip");
			this.dmStatusStrip.Name = "dmStatusStrip";
			// 
			// tsStatus
			// 
			this.tsStatus.Name = "tsStatus";
			resources.ApplyResources(this.tsStatus, "tsStatus");
			// 
			// dmToolStrip
			// 
			this.dmToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsButUser,
            this.tsButDb,
            this.toolStripSeparator4,
            this.tsButCreateTable,
            this.toolStripSeparator7,
            this.tsButLayout1,
            this.tsButLayout2,
            this.tsButLayout3,
            this.toolStripSeparator5,
            this.tsButExternalDwg,
            this.tsLabelLogout,
            this.tsLabelUserName,
            this.tsButTools});
			resources.ApplyResources(this.dmToolStrip, "dmToolStrip");
			this.dmToolStrip.Name = "dmToolStrip";
			// 
			// tsButUser
			// 
			this.tsButUser.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.tsButUser.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsButUser.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiUserList,
            this.tsmiSetPassword,
            this.toolStripSeparator22,
            this.tsmiTrialExtension,
            this.tsmiActDeact,
            this.toolStripMenuItem1,
            this.tsmiAbout});
			resources.ApplyResources(this.tsButUser, "tsButUser");
			this.tsButUser.Name = "tsButUser";
			// 
			// tsmiUserList
			// 
			resources.ApplyResources(this.tsmiUserList, "tsmiUserList");
			this.tsmiUserList.Name = "tsmiUserList";
			this.tsmiUserList.Click += new System.EventHandler(this.tsmiUserList_Click);
			// 
			// tsmiSetPassword
			// 
			resources.ApplyResources(this.tsmiSetPassword, "tsmiSetPassword");
			this.tsmiSetPassword.Name = "tsmiSetPassword";
			this.tsmiSetPassword.Click += new System.EventHandler(this.setPasswordToolStripMenuItem_Click);
			// 
			// toolStripSeparator22
			// 
			this.toolStripSeparator22.Name = "toolStripSeparator22";
			resources.ApplyResources(this.toolStripSeparator22, "toolStripSeparator22");
			// 
			// tsmiTrialExtension
			// 
			resources.ApplyResources(this.tsmiTrialExtension, "tsmiTrialExtension");
			this.tsmiTrialExtension.Name = "tsmiTrialExtension";
			this.tsmiTrialExtension.Click += new System.EventHandler(this.tsmiTrialExtension_Click);
			// 
			// tsmiActDeact
			// 
			resources.ApplyResources(this.tsmiActDeact, "tsmiActDeact");
			this.tsmiActDeact.Name = "tsmiActDeact";
			this.tsmiActDeact.Click += new System.EventHandler(this.tsmiActDeact_Click);
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
			// 
			// tsmiAbout
			// 
			resources.ApplyResources(this.tsmiAbout, "tsmiAbout");
			this.tsmiAbout.Name = "tsmiAbout";
			this.tsmiAbout.Click += new System.EventHandler(this.tsmiAbout_Click);
			// 
			// tsButDb
			// 
			this.tsButDb.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsButDb.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiDbNew,
            this.tsmiDbOpen,
            this.toolStripSeparator15,
            this.tsmiDbSave,
            this.tsmiDbRefresh,
            this.toolStripSeparator14,
            this.tsmiDbProject,
            this.tsmiDbExport,
            this.tsmiDbImport,
            this.tsRecentSeparator,
            this.tsmiDbRecent});
			resources.ApplyResources(this.tsButDb, "tsButDb");
			this.tsButDb.Name = "tsButDb";
			this.tsButDb.DropDownOpening += new System.EventHandler(this.tsButDb_DropDownOpening);
			// 
			// tsmiDbNew
			// 
			resources.ApplyResources(this.tsmiDbNew, "tsmiDbNew");
			this.tsmiDbNew.Name = "tsmiDbNew";
			this.tsmiDbNew.Click += new System.EventHandler(this.tsmiDbNew_Click);
			// 
			// tsmiDbOpen
			// 
			resources.ApplyResources(this.tsmiDbOpen, "tsmiDbOpen");
			this.tsmiDbOpen.Name = "tsmiDbOpen";
			this.tsmiDbOpen.Click += new System.EventHandler(this.tsmiDbOpen_Click);
			// 
			// toolStripSeparator15
			// 
			this.toolStripSeparator15.Name = "toolStripSeparator15";
			resources.ApplyResources(this.toolStripSeparator15, "toolStripSeparator15");
			// 
			// tsmiDbSave
			// 
			resources.ApplyResources(this.tsmiDbSave, "tsmiDbSave");
			this.tsmiDbSave.Name = "tsmiDbSave";
			this.tsmiDbSave.Click += new System.EventHandler(this.tsmiDbSave_Click);
			// 
			// tsmiDbRefresh
			// 
			resources.ApplyResources(this.tsmiDbRefresh, "tsmiDbRefresh");
			this.tsmiDbRefresh.Name = "tsmiDbRefresh";
			this.tsmiDbRefresh.Click += new System.EventHandler(this.tsmiDbRefresh_Click);
			// 
			// toolStripSeparator14
			// 
			this.toolStripSeparator14.Name = "toolStripSeparator14";
			resources.ApplyResources(this.toolStripSeparator14, "toolStripSeparator14");
			// 
			// tsmiDbProject
			// 
			resources.ApplyResources(this.tsmiDbProject, "tsmiDbProject");
			this.tsmiDbProject.Name = "tsmiDbProject";
			this.tsmiDbProject.Click += new System.EventHandler(this.tsmiDbProject_Click);
			// 
			// tsmiDbExport
			// 
			resources.ApplyResources(this.tsmiDbExport, "tsmiDbExport");
			this.tsmiDbExport.Name = "tsmiDbExport";
			this.tsmiDbExport.Click += new System.EventHandler(this.tsmiDbExport_Click);
			// 
			// tsmiDbImport
			// 
			resources.ApplyResources(this.tsmiDbImport, "tsmiDbImport");
			this.tsmiDbImport.Name = "tsmiDbImport";
			this.tsmiDbImport.Click += new System.EventHandler(this.tsmiDbImport_Click);
			// 
			// tsRecentSeparator
			// 
			this.tsRecentSeparator.Name = "tsRecentSeparator";
			resources.ApplyResources(this.tsRecentSeparator, "tsRecentSeparator");
			// 
			// tsmiDbRecent
			// 
			resources.ApplyResources(this.tsmiDbRecent, "tsmiDbRecent");
			this.tsmiDbRecent.Name = "tsmiDbRecent";
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
			// 
			// tsButCreateTable
			// 
			this.tsButCreateTable.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.tsButCreateTable, "tsButCreateTable");
			this.tsButCreateTable.Name = "tsButCreateTable";
			this.tsButCreateTable.Click += new System.EventHandler(this.tsButCreateTable_Click);
			// 
			// toolStripSeparator7
			// 
			this.toolStripSeparator7.Name = "toolStripSeparator7";
			resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
			// 
			// tsButLayout1
			// 
			this.tsButLayout1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.tsButLayout1, "tsButLayout1");
			this.tsButLayout1.Name = "tsButLayout1";
			this.tsButLayout1.Click += new System.EventHandler(this.tsButLayout1_Click);
			// 
			// tsButLayout2
			// 
			this.tsButLayout2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.tsButLayout2, "tsButLayout2");
			this.tsButLayout2.Name = "tsButLayout2";
			this.tsButLayout2.Click += new System.EventHandler(this.tsButLayout2_Click);
			// 
			// tsButLayout3
			// 
			this.tsButLayout3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.tsButLayout3, "tsButLayout3");
			this.tsButLayout3.Name = "tsButLayout3";
			this.tsButLayout3.Click += new System.EventHandler(this.tsButLayout3_Click);
			// 
			// toolStripSeparator5
			// 
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
			// 
			// tsButExternalDwg
			// 
			this.tsButExternalDwg.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.tsButExternalDwg.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsButExternalDwg.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsItemCloseAll,
            this.tsItemQuitAll,
            this.toolStripSeparator2,
            this.tsItemMaxExternal,
            this.toolStripSeparator1});
			resources.ApplyResources(this.tsButExternalDwg, "tsButExternalDwg");
			this.tsButExternalDwg.Name = "tsButExternalDwg";
			this.tsButExternalDwg.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
			this.tsButExternalDwg.Click += new System.EventHandler(this.tsButExternalDwg_Click);
			// 
			// tsItemCloseAll
			// 
			resources.ApplyResources(this.tsItemCloseAll, "tsItemCloseAll");
			this.tsItemCloseAll.Name = "tsItemCloseAll";
			this.tsItemCloseAll.Click += new System.EventHandler(this.tsItemCloseAll_Click);
			// 
			// tsItemQuitAll
			// 
			resources.ApplyResources(this.tsItemQuitAll, "tsItemQuitAll");
			this.tsItemQuitAll.Name = "tsItemQuitAll";
			this.tsItemQuitAll.Click += new System.EventHandler(this.tsItemQuitAll_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			// 
			// tsItemMaxExternal
			// 
			this.tsItemMaxExternal.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsTbMaxExternal});
			resources.ApplyResources(this.tsItemMaxExternal, "tsItemMaxExternal");
			this.tsItemMaxExternal.Name = "tsItemMaxExternal";
			// 
			// tsTbMaxExternal
			// 
			this.tsTbMaxExternal.Name = "tsTbMaxExternal";
			resources.ApplyResources(this.tsTbMaxExternal, "tsTbMaxExternal");
			this.tsTbMaxExternal.TextChanged += new System.EventHandler(this.tsTbMaxExternal_TextChanged);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// tsLabelLogout
			// 
			this.tsLabelLogout.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.tsLabelLogout.IsLink = true;
			this.tsLabelLogout.Name = "tsLabelLogout";
			resources.ApplyResources(this.tsLabelLogout, "tsLabelLogout");
			this.tsLabelLogout.Click += new System.EventHandler(this.tsLabelLogout_Click);
			// 
			// tsLabelUserName
			// 
			this.tsLabelUserName.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.tsLabelUserName.Name = "tsLabelUserName";
			resources.ApplyResources(this.tsLabelUserName, "tsLabelUserName");
			// 
			// tsButTools
			// 
			this.tsButTools.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsButTools.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiToolsDwgList,
            this.tsmiToolsDefaultValues,
            this.toolStripSeparator12,
            this.tsmiDbConnect,
            this.tsmiToolsOptions});
			resources.ApplyResources(this.tsButTools, "tsButTools");
			this.tsButTools.Name = "tsButTools";
			// 
			// tsmiToolsDwgList
			// 
			resources.ApplyResources(this.tsmiToolsDwgList, "tsmiToolsDwgList");
			this.tsmiToolsDwgList.Name = "tsmiToolsDwgList";
			this.tsmiToolsDwgList.Click += new System.EventHandler(this.tsmiToolsDwgList_Click);
			// 
			// tsmiToolsDefaultValues
			// 
			resources.ApplyResources(this.tsmiToolsDefaultValues, "tsmiToolsDefaultValues");
			this.tsmiToolsDefaultValues.Name = "tsmiToolsDefaultValues";
			this.tsmiToolsDefaultValues.Click += new System.EventHandler(this.tsmiToolsDefaultValues_Click);
			// 
			// toolStripSeparator12
			// 
			this.toolStripSeparator12.Name = "toolStripSeparator12";
			resources.ApplyResources(this.toolStripSeparator12, "toolStripSeparator12");
			// 
			// tsmiDbConnect
			// 
			resources.ApplyResources(this.tsmiDbConnect, "tsmiDbConnect");
			this.tsmiDbConnect.Name = "tsmiDbConnect";
			this.tsmiDbConnect.Click += new System.EventHandler(this.tsmiDbConnect_Click);
			// 
			// tsmiToolsOptions
			// 
			resources.ApplyResources(this.tsmiToolsOptions, "tsmiToolsOptions");
			this.tsmiToolsOptions.Name = "tsmiToolsOptions";
			this.tsmiToolsOptions.Click += new System.EventHandler(this.tsmiToolsOptions_Click);
			// 
			// contextMenuDataGrid
			// 
			this.contextMenuDataGrid.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemZoom,
            this.tsmiDwgSelect,
            this.tsmiDwgProperties,
            this.tsmiBlockMark,
            this.tsSeparatorDwg1,
            this.tsmiSelectDwg2Dgv,
            this.tsSeparatorDwg2,
            this.tsmiWriteToDwg,
            this.menuItemRefresh,
            this.tsSeparatorDwg3,
            this.menuItemEdit,
            this.menuItemFind,
            this.tsSeparatorCellMenu,
            this.tsmiCalculator,
            this.tsmiFilterCellValue});
			this.contextMenuDataGrid.Name = "contextMenuDataGrid";
			resources.ApplyResources(this.contextMenuDataGrid, "contextMenuDataGrid");
			this.contextMenuDataGrid.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuDataGrid_Opening);
			// 
			// menuItemZoom
			// 
			resources.ApplyResources(this.menuItemZoom, "menuItemZoom");
			this.menuItemZoom.Name = "menuItemZoom";
			this.menuItemZoom.Click += new System.EventHandler(this.menuItemZoom_Click);
			// 
			// tsmiDwgSelect
			// 
			resources.ApplyResources(this.tsmiDwgSelect, "tsmiDwgSelect");
			this.tsmiDwgSelect.Name = "tsmiDwgSelect";
			this.tsmiDwgSelect.Click += new System.EventHandler(this.tsmiDwgSelect_Click);
			// 
			// tsmiDwgProperties
			// 
			resources.ApplyResources(this.tsmiDwgProperties, "tsmiDwgProperties");
			this.tsmiDwgProperties.Name = "tsmiDwgProperties";
			this.tsmiDwgProperties.Click += new System.EventHandler(this.tsmiDwgProperties_Click);
			// 
			// tsmiBlockMark
			// 
			this.tsmiBlockMark.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiBlockMarkCreate,
            this.toolStripSeparator16,
            this.tsmiBlockMarkRemoveAll,
            this.tsmiBlockMarkRemoveSelected});
			resources.ApplyResources(this.tsmiBlockMark, "tsmiBlockMark");
			this.tsmiBlockMark.Name = "tsmiBlockMark";
			// 
			// tsmiBlockMarkCreate
			// 
			resources.ApplyResources(this.tsmiBlockMarkCreate, "tsmiBlockMarkCreate");
			this.tsmiBlockMarkCreate.Name = "tsmiBlockMarkCreate";
			this.tsmiBlockMarkCreate.Click += new System.EventHandler(this.tsmiBlockMarkCreate_Click);
			// 
			// toolStripSeparator16
			// 
			this.toolStripSeparator16.Name = "toolStripSeparator16";
			resources.ApplyResources(this.toolStripSeparator16, "toolStripSeparator16");
			// 
			// tsmiBlockMarkRemoveAll
			// 
			resources.ApplyResources(this.tsmiBlockMarkRemoveAll, "tsmiBlockMarkRemoveAll");
			this.tsmiBlockMarkRemoveAll.Name = "tsmiBlockMarkRemoveAll";
			this.tsmiBlockMarkRemoveAll.Click += new System.EventHandler(this.tsmiBlockMarkRemoveAll_Click);
			// 
			// tsmiBlockMarkRemoveSelected
			// 
			resources.ApplyResources(this.tsmiBlockMarkRemoveSelected, "tsmiBlockMarkRemoveSelected");
			this.tsmiBlockMarkRemoveSelected.Name = "tsmiBlockMarkRemoveSelected";
			this.tsmiBlockMarkRemoveSelected.Click += new System.EventHandler(this.tsmiBlockMarkRemoveSelected_Click);
			// 
			// tsSeparatorDwg1
			// 
			this.tsSeparatorDwg1.Name = "tsSeparatorDwg1";
			resources.ApplyResources(this.tsSeparatorDwg1, "tsSeparatorDwg1");
			// 
			// tsmiSelectDwg2Dgv
			// 
			resources.ApplyResources(this.tsmiSelectDwg2Dgv, "tsmiSelectDwg2Dgv");
			this.tsmiSelectDwg2Dgv.Name = "tsmiSelectDwg2Dgv";
			this.tsmiSelectDwg2Dgv.Click += new System.EventHandler(this.tsmiSelectDwg2Dgv_Click);
			// 
			// tsSeparatorDwg2
			// 
			this.tsSeparatorDwg2.Name = "tsSeparatorDwg2";
			resources.ApplyResources(this.tsSeparatorDwg2, "tsSeparatorDwg2");
			// 
			// tsmiWriteToDwg
			// 
			this.tsmiWriteToDwg.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiWriteAll,
            this.tsmiWriteSelected});
			resources.ApplyResources(this.tsmiWriteToDwg, "tsmiWriteToDwg");
			this.tsmiWriteToDwg.Name = "tsmiWriteToDwg";
			// 
			// tsmiWriteAll
			// 
			resources.ApplyResources(this.tsmiWriteAll, "tsmiWriteAll");
			this.tsmiWriteAll.Name = "tsmiWriteAll";
			this.tsmiWriteAll.Click += new System.EventHandler(this.tsmiWriteSelected_All);
			// 
			// tsmiWriteSelected
			// 
			resources.ApplyResources(this.tsmiWriteSelected, "tsmiWriteSelected");
			this.tsmiWriteSelected.Name = "tsmiWriteSelected";
			this.tsmiWriteSelected.Click += new System.EventHandler(this.tsmiWriteSelected_Click);
			// 
			// menuItemRefresh
			// 
			this.menuItemRefresh.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemRefreshAll,
            this.menuItemRefreshSelectedDwg,
            this.menuItemRefreshSelected});
			resources.ApplyResources(this.menuItemRefresh, "menuItemRefresh");
			this.menuItemRefresh.Name = "menuItemRefresh";
			// 
			// menuItemRefreshAll
			// 
			resources.ApplyResources(this.menuItemRefreshAll, "menuItemRefreshAll");
			this.menuItemRefreshAll.Name = "menuItemRefreshAll";
			this.menuItemRefreshAll.Click += new System.EventHandler(this.menuItemRefreshAll_Click);
			// 
			// menuItemRefreshSelectedDwg
			// 
			resources.ApplyResources(this.menuItemRefreshSelectedDwg, "menuItemRefreshSelectedDwg");
			this.menuItemRefreshSelectedDwg.Name = "menuItemRefreshSelectedDwg";
			this.menuItemRefreshSelectedDwg.Click += new System.EventHandler(this.menuItemRefreshSelectedDwg_Click);
			// 
			// menuItemRefreshSelected
			// 
			resources.ApplyResources(this.menuItemRefreshSelected, "menuItemRefreshSelected");
			this.menuItemRefreshSelected.Name = "menuItemRefreshSelected";
			this.menuItemRefreshSelected.Click += new System.EventHandler(this.menuItemRefreshSelected_Click);
			// 
			// tsSeparatorDwg3
			// 
			this.tsSeparatorDwg3.Name = "tsSeparatorDwg3";
			resources.ApplyResources(this.tsSeparatorDwg3, "tsSeparatorDwg3");
			// 
			// menuItemEdit
			// 
			resources.ApplyResources(this.menuItemEdit, "menuItemEdit");
			this.menuItemEdit.Name = "menuItemEdit";
			this.menuItemEdit.Click += new System.EventHandler(this.menuItemEdit_Click);
			// 
			// menuItemFind
			// 
			resources.ApplyResources(this.menuItemFind, "menuItemFind");
			this.menuItemFind.Name = "menuItemFind";
			this.menuItemFind.Click += new System.EventHandler(this.menuItemFind_Click);
			// 
			// tsSeparatorCellMenu
			// 
			this.tsSeparatorCellMenu.Name = "tsSeparatorCellMenu";
			resources.ApplyResources(this.tsSeparatorCellMenu, "tsSeparatorCellMenu");
			// 
			// tsmiCalculator
			// 
			resources.ApplyResources(this.tsmiCalculator, "tsmiCalculator");
			this.tsmiCalculator.Name = "tsmiCalculator";
			this.tsmiCalculator.Click += new System.EventHandler(this.tsmiCalculator_Click);
			// 
			// tsmiFilterCellValue
			// 
			resources.ApplyResources(this.tsmiFilterCellValue, "tsmiFilterCellValue");
			this.tsmiFilterCellValue.Name = "tsmiFilterCellValue";
			this.tsmiFilterCellValue.Click += new System.EventHandler(this.tsmiFilterCellValue_Click);
			// 
			// contextMenuTree
			// 
			this.contextMenuTree.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuTreeAdd,
            this.tsmiAppendView,
            this.tsmiAppendQuery,
            this.menuTreeEdit,
            this.menuTreeRename,
            this.menuTreeRemove,
            this.toolStripSeparator18,
            this.menuTreeDwgList,
            this.toolStripSeparator21,
            this.tsmiEditSql});
			this.contextMenuTree.Name = "contextMenuTree";
			resources.ApplyResources(this.contextMenuTree, "contextMenuTree");
			// 
			// menuTreeAdd
			// 
			resources.ApplyResources(this.menuTreeAdd, "menuTreeAdd");
			this.menuTreeAdd.Name = "menuTreeAdd";
			this.menuTreeAdd.Click += new System.EventHandler(this.menuTreeAdd_Click);
			// 
			// tsmiAppendView
			// 
			resources.ApplyResources(this.tsmiAppendView, "tsmiAppendView");
			this.tsmiAppendView.Name = "tsmiAppendView";
			this.tsmiAppendView.Click += new System.EventHandler(this.tsmiAppendView_Click);
			// 
			// tsmiAppendQuery
			// 
			resources.ApplyResources(this.tsmiAppendQuery, "tsmiAppendQuery");
			this.tsmiAppendQuery.Name = "tsmiAppendQuery";
			this.tsmiAppendQuery.Click += new System.EventHandler(this.tsmiAppendQuery_Click);
			// 
			// menuTreeEdit
			// 
			resources.ApplyResources(this.menuTreeEdit, "menuTreeEdit");
			this.menuTreeEdit.Name = "menuTreeEdit";
			this.menuTreeEdit.Click += new System.EventHandler(this.menuTreeEdit_Click);
			// 
			// menuTreeRename
			// 
			resources.ApplyResources(this.menuTreeRename, "menuTreeRename");
			this.menuTreeRename.Name = "menuTreeRename";
			this.menuTreeRename.Click += new System.EventHandler(this.menuTreeRename_Click);
			// 
			// menuTreeRemove
			// 
			resources.ApplyResources(this.menuTreeRemove, "menuTreeRemove");
			this.menuTreeRemove.Name = "menuTreeRemove";
			this.menuTreeRemove.Click += new System.EventHandler(this.menuTreeRemove_Click);
			// 
			// toolStripSeparator18
			// 
			this.toolStripSeparator18.Name = "toolStripSeparator18";
			resources.ApplyResources(this.toolStripSeparator18, "toolStripSeparator18");
			// 
			// menuTreeDwgList
			// 
			this.menuTreeDwgList.Image = lantara.datamngr.Properties.Resources.folder_image;
			this.menuTreeDwgList.Name = "menuTreeDwgList";
			resources.ApplyResources(this.menuTreeDwgList, "menuTreeDwgList");
			this.menuTreeDwgList.Click += new System.EventHandler(this.menuTreeDwgList_Click);
			// 
			// toolStripSeparator21
			// 
			this.toolStripSeparator21.Name = "toolStripSeparator21";
			resources.ApplyResources(this.toolStripSeparator21, "toolStripSeparator21");
			// 
			// tsmiEditSql
			// 
			resources.ApplyResources(this.tsmiEditSql, "tsmiEditSql");
			this.tsmiEditSql.Name = "tsmiEditSql";
			this.tsmiEditSql.Click += new System.EventHandler(this.tsi_SqlEditClick);
			// 
			// contextMenuMath
			// 
			this.contextMenuMath.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiMathSum,
            this.tsmiMathAverage,
            this.tsmiMathMax,
            this.tsmiMathMin,
            this.tsmiMathCount});
			this.contextMenuMath.Name = "contextMenuTree";
			this.contextMenuMath.ShowImageMargin = false;
			resources.ApplyResources(this.contextMenuMath, "contextMenuMath");
			this.contextMenuMath.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuMath_Opening);
			// 
			// tsmiMathSum
			// 
			this.tsmiMathSum.Name = "tsmiMathSum";
			resources.ApplyResources(this.tsmiMathSum, "tsmiMathSum");
			this.tsmiMathSum.Tag = "Sum";
			// 
			// tsmiMathAverage
			// 
			resources.ApplyResources(this.tsmiMathAverage, "tsmiMathAverage");
			this.tsmiMathAverage.Name = "tsmiMathAverage";
			this.tsmiMathAverage.Tag = "Average";
			// 
			// tsmiMathMax
			// 
			resources.ApplyResources(this.tsmiMathMax, "tsmiMathMax");
			this.tsmiMathMax.Name = "tsmiMathMax";
			this.tsmiMathMax.Tag = "Max";
			// 
			// tsmiMathMin
			// 
			this.tsmiMathMin.Name = "tsmiMathMin";
			resources.ApplyResources(this.tsmiMathMin, "tsmiMathMin");
			this.tsmiMathMin.Tag = "Min";
			// 
			// tsmiMathCount
			// 
			this.tsmiMathCount.Name = "tsmiMathCount";
			resources.ApplyResources(this.tsmiMathCount, "tsmiMathCount");
			this.tsmiMathCount.Tag = "Count";
			// 
			// dmProcess
			// 
			this.dmProcess.StartInfo.Domain = "";
			this.dmProcess.StartInfo.LoadUserProfile = false;
			this.dmProcess.StartInfo.Password = null;
			this.dmProcess.StartInfo.StandardErrorEncoding = null;
			this.dmProcess.StartInfo.StandardOutputEncoding = null;
			this.dmProcess.StartInfo.UserName = "";
			this.dmProcess.SynchronizingObject = this;
			// 
			// dmForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.splitMain);
			this.Controls.Add(this.dmToolStrip);
			this.Controls.Add(this.dmStatusStrip);
			this.Name = "dmForm";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.dmForm_FormClosed);
			this.Load += new System.EventHandler(this.dmForm_Load);
			this.Shown += new System.EventHandler(this.dmForm_Shown);
			this.splitMain.Panel1.ResumeLayout(false);
			this.splitMain.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitMain)).EndInit();
			this.splitMain.ResumeLayout(false);
			this.splitRight.Panel1.ResumeLayout(false);
			this.splitRight.Panel2.ResumeLayout(false);
			this.splitRight.Panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitRight)).EndInit();
			this.splitRight.ResumeLayout(false);
			this.dmTopTab.ResumeLayout(false);
			this.rtbFilter.ResumeLayout(false);
			this.rtbFilter.PerformLayout();
			this._pnlDefaultFactoryProperties.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._nudDistinctFilterMaximum)).EndInit();
			this.tabInfo.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgvNavigator)).EndInit();
			this.dgvNavigator.ResumeLayout(false);
			this.dgvNavigator.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.bindSource)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dgvTree)).EndInit();
			this.dmStatusStrip.ResumeLayout(false);
			this.dmStatusStrip.PerformLayout();
			this.dmToolStrip.ResumeLayout(false);
			this.dmToolStrip.PerformLayout();
			this.contextMenuDataGrid.ResumeLayout(false);
			this.contextMenuTree.ResumeLayout(false);
			this.contextMenuMath.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.bindingSourceGroup)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
