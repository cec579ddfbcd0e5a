namespace lantara.datamngr
{
    partial class dbUserForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(dbUserForm));
            this.butCancel = new System.Windows.Forms.Button();
            this.butOk = new System.Windows.Forms.Button();
            this.dgvUser = new MultiEditDataGridView();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPassword = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colAdminDb = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colAdminUser = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colAdminTable = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colTableModifier = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colAdminView = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgvUser)).BeginInit();
            this.SuspendLayout();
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
            this.butCancel.UseVisualStyleBackColor = true;
            this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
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
            this.butOk.UseVisualStyleBackColor = true;
            this.butOk.Click += new System.EventHandler(this.butOk_Click);
            // 
            // dgvUser
            // 
            this.dgvUser.AccessibleDescription = null;
            this.dgvUser.AccessibleName = null;
            this.dgvUser.AllowDrop = true;
            this.dgvUser.AllowUserToResizeRows = false;
            resources.ApplyResources(this.dgvUser, "dgvUser");
            this.dgvUser.BackgroundImage = null;
            this.dgvUser.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvUser.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colName,
            this.colPassword,
            this.colAdminDb,
            this.colAdminUser,
            this.colAdminTable,
            this.colTableModifier,
            this.colAdminView});
            this.dgvUser.Font = null;
            this.dgvUser.Name = "dgvUser";
            this.dgvUser.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dgvUser.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvUser_CellValueChanged);
            // 
            // colName
            // 
            this.colName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.colName, "colName");
            this.colName.Name = "colName";
            // 
            // colPassword
            // 
            resources.ApplyResources(this.colPassword, "colPassword");
            this.colPassword.Name = "colPassword";
            // 
            // colAdminDb
            // 
            resources.ApplyResources(this.colAdminDb, "colAdminDb");
            this.colAdminDb.Name = "colAdminDb";
            this.colAdminDb.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // colAdminUser
            // 
            resources.ApplyResources(this.colAdminUser, "colAdminUser");
            this.colAdminUser.Name = "colAdminUser";
            this.colAdminUser.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.colAdminUser.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // colAdminTable
            // 
            resources.ApplyResources(this.colAdminTable, "colAdminTable");
            this.colAdminTable.Name = "colAdminTable";
            this.colAdminTable.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // colTableModifier
            // 
            resources.ApplyResources(this.colTableModifier, "colTableModifier");
            this.colTableModifier.Name = "colTableModifier";
            this.colTableModifier.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // colAdminView
            // 
            resources.ApplyResources(this.colAdminView, "colAdminView");
            this.colAdminView.Name = "colAdminView";
            // 
            // dbUserForm
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.dgvUser);
            this.Controls.Add(this.butCancel);
            this.Controls.Add(this.butOk);
            this.Font = null;
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "dbUserForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.dgvUser)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button butCancel;
        private System.Windows.Forms.Button butOk;
        private MultiEditDataGridView dgvUser;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPassword;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colAdminDb;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colAdminUser;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colAdminTable;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colTableModifier;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colAdminView;
    }
}
