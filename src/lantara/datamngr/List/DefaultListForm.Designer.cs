namespace lantara.datamngr.List {
    partial class DefaultListForm {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DefaultListForm));
            this.dgv = new System.Windows.Forms.DataGridView();
            this.butCancel = new System.Windows.Forms.Button();
            this.butOk = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.colTable = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colBlock = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colButBlock = new System.Windows.Forms.DataGridViewImageColumn();
            this.colAttribute = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colList = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colBut = new System.Windows.Forms.DataGridViewImageColumn();
            this.colEditable = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgv)).BeginInit();
            this.SuspendLayout();
            // 
            // dgv
            // 
            this.dgv.AccessibleDescription = null;
            this.dgv.AccessibleName = null;
            resources.ApplyResources(this.dgv, "dgv");
            this.dgv.BackgroundImage = null;
            this.dgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colTable,
            this.colBlock,
            this.colButBlock,
            this.colAttribute,
            this.colList,
            this.colBut,
            this.colEditable});
            this.dgv.Font = null;
            this.dgv.MultiSelect = false;
            this.dgv.Name = "dgv";
            this.dgv.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.toolTip1.SetToolTip(this.dgv, resources.GetString("dgv.ToolTip"));
            this.dgv.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_CellValueChanged);
            this.dgv.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dgv_CellBeginEdit);
            this.dgv.CellLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_CellLeave);
            this.dgv.UserAddedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.dgv_UserAddedRow);
            this.dgv.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.dgv_RowsAdded);
            this.dgv.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_CellEndEdit);
            this.dgv.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_CellClick);
            this.dgv.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgv_EditingControlShowing);
            this.dgv.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgv_DataError);
            this.dgv.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgv_KeyDown);
            this.dgv.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_CellEnter);
            this.dgv.SelectionChanged += new System.EventHandler(this.dgv_SelectionChanged);
            // 
            // butCancel
            // 
            this.butCancel.AccessibleDescription = null;
            this.butCancel.AccessibleName = null;
            resources.ApplyResources(this.butCancel, "butCancel");
            this.butCancel.BackgroundImage = null;
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.Font = null;
            this.butCancel.Image = global::lantara.datamngr.Properties.Resources.imageCancel;
            this.butCancel.Name = "butCancel";
            this.toolTip1.SetToolTip(this.butCancel, resources.GetString("butCancel.ToolTip"));
            this.butCancel.UseVisualStyleBackColor = true;
            // 
            // butOk
            // 
            this.butOk.AccessibleDescription = null;
            this.butOk.AccessibleName = null;
            resources.ApplyResources(this.butOk, "butOk");
            this.butOk.BackgroundImage = null;
            this.butOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.butOk.Font = null;
            this.butOk.Image = global::lantara.datamngr.Properties.Resources.imageOk;
            this.butOk.Name = "butOk";
            this.toolTip1.SetToolTip(this.butOk, resources.GetString("butOk.ToolTip"));
            this.butOk.UseVisualStyleBackColor = true;
            this.butOk.Click += new System.EventHandler(this.butOk_Click);
            // 
            // colTable
            // 
            resources.ApplyResources(this.colTable, "colTable");
            this.colTable.Name = "colTable";
            // 
            // colBlock
            // 
            resources.ApplyResources(this.colBlock, "colBlock");
            this.colBlock.Name = "colBlock";
            // 
            // colButBlock
            // 
            this.colButBlock.FillWeight = 25F;
            resources.ApplyResources(this.colButBlock, "colButBlock");
            this.colButBlock.Image = global::lantara.datamngr.Properties.Resources.imageFile;
            this.colButBlock.Name = "colButBlock";
            this.colButBlock.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // colAttribute
            // 
            this.colAttribute.FillWeight = 110F;
            resources.ApplyResources(this.colAttribute, "colAttribute");
            this.colAttribute.Name = "colAttribute";
            // 
            // colList
            // 
            this.colList.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.colList, "colList");
            this.colList.MaxDropDownItems = 25;
            this.colList.Name = "colList";
            // 
            // colBut
            // 
            this.colBut.FillWeight = 25F;
            resources.ApplyResources(this.colBut, "colBut");
            this.colBut.Image = global::lantara.datamngr.Properties.Resources.imageListEdit;
            this.colBut.Name = "colBut";
            this.colBut.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // colEditable
            // 
            this.colEditable.FillWeight = 50F;
            resources.ApplyResources(this.colEditable, "colEditable");
            this.colEditable.Name = "colEditable";
            // 
            // DefaultListForm
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.butCancel);
            this.Controls.Add(this.butOk);
            this.Controls.Add(this.dgv);
            this.Font = null;
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DefaultListForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.toolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.Load += new System.EventHandler(this.DefaultListForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgv)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView dgv;
        private System.Windows.Forms.Button butCancel;
        private System.Windows.Forms.Button butOk;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTable;
        private System.Windows.Forms.DataGridViewTextBoxColumn colBlock;
        private System.Windows.Forms.DataGridViewImageColumn colButBlock;
        private System.Windows.Forms.DataGridViewTextBoxColumn colAttribute;
        private System.Windows.Forms.DataGridViewComboBoxColumn colList;
        private System.Windows.Forms.DataGridViewImageColumn colBut;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colEditable;
    }
}
