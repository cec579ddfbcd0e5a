/*
 * Keeps a list box of the project table's rows, each wrapped in a ComboItem whose Value is the
 * DataRow, and copies the selected row's name, prefix and description into the edit fields. Add
 * and Change validate with CheckFields, and Remove asks for confirmation. Each then writes through
 * dbUtil, calls dsSave and reloads the list with LoadProjects, so that selection and fields match
 * the table again. OK runs ActivateProject, which may first add the typed project, then clears
 * every active flag, marks the chosen row and sets dm.UserTablePrefix from its prefix. The
 * constructor calls PrepareProjectTable before the first LoadProjects reads that table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;

namespace lantara.datamngr
{
    /// <summary>
    /// Picks, adds, changes and removes the projects of the project table. Each project owns the
    /// tables of its prefix; OK makes the chosen one active (dm.UserTablePrefix).
    /// </summary>
    public class dbProjectForm : Form
    {
        public dbProjectForm()
        {
            gc.SetLanguage();
            InitializeComponent();
            dbUtil.PrepareProjectTable(false);
            LoadProjects(null);
        }

        /// <summary>
        /// Null when nothing is selected or the selected item is not a ComboItem. Otherwise it is
        /// the project row held in the item's Value.
        /// </summary>
        private DataRow SelectedRow
        {
            get
            {
                ComboItem item = lbProjects.SelectedItem as ComboItem;
                return item == null ? null : (DataRow)item.Value;
            }
        }

        /// <summary>
        /// Lists the projects and selects the named one, or the active one when no name is given.
        /// An empty table offers the main project in the fields.
        /// </summary>
        private void LoadProjects(string sSelect)
        {
            lbProjects.Items.Clear();
            // Stays -1 when no row matches. That leaves the list without a selection and the edit
            // fields unchanged.
            int index = -1;
            DataRow[] rows = dbUtil.SqlGetDataRows(dm.ProjectTableName, null);
            if (rows != null)
            {
                foreach (DataRow row in rows)
                {
                    string sName = dm.GetValue(row, "dmName").Trim();
                    lbProjects.Items.Add(new ComboItem(sName, row));
                    // With no name given, the row whose dmActive is "1" is chosen. Otherwise it is
                    // the row whose trimmed name su.Equals matches with sSelect. A later match
                    // replaces an earlier one.
                    if (sSelect == null ? dm.GetValue(row, "dmActive") == "1" : su.Equals(sName, sSelect))
                    {
                        index = lbProjects.Items.Count - 1;
                    }
                }
            }
            // Setting the index raises SelectedIndexChanged, which fills the edit fields from the
            // chosen row.
            lbProjects.SelectedIndex = index;
            if (lbProjects.Items.Count == 0)
            {
                // Offering the main project name lets OK create and activate it in one step,
                // because ActivateProject adds a typed name when nothing is selected.
                tbName.Text = gc.S("Main_Project");
                tbPrefix.Text = "";
                tbDescription.Text = "";
            }
        }

        private void lbProjects_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataRow row = SelectedRow;
            if (row == null)
            {
                return;
            }
            tbName.Text = dm.GetValue(row, "dmName").Trim();
            tbPrefix.Text = dm.GetValue(row, "dmPrefix").Trim();
            tbDescription.Text = dm.GetValue(row, "dmDescription");
        }

        /// <summary>
        /// A prefix starts table names, so only letters, digits and '_' are kept, at most 15.
        /// </summary>
        private static string CleanPrefix(string sPrefix)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in sPrefix)
            {
                // The check c < 128 limits letters and digits to ASCII. For example, "ab-c d1"
                // becomes "abcd1", and a 20-character result is cut to its first 15 characters.
                if ((c < 128 && char.IsLetterOrDigit(c)) || c == '_')
                {
                    sb.Append(c);
                }
            }
            return sb.Length > 15 ? sb.ToString(0, 15) : sb.ToString();
        }

        /// <summary>
        /// Checks the fields against the other projects: a name is needed, and name and prefix
        /// must be unique.
        /// </summary>
        private bool CheckFields(DataRow rowEdited)
        {
            string sName = tbName.Text.Trim();
            if (sName.Length == 0)
            {
                su.MessageInfo(gc.S("Empty_project_name"));
                return false;
            }
            string sPrefix = CleanPrefix(tbPrefix.Text.Trim());
            // When cleaning changed the prefix, the cleaned text is written back into the box, so
            // the user sees the prefix that was checked.
            if (sPrefix != tbPrefix.Text.Trim())
            {
                tbPrefix.Text = sPrefix;
                su.MessageInfo(string.Format(gc.S("Renamed_table_prefix_1"), sPrefix));
            }
            foreach (ComboItem item in lbProjects.Items)
            {
                DataRow row = (DataRow)item.Value;
                // rowEdited is null when adding, so every listed project is compared. When
                // changing, the edited row is skipped so that it does not collide with its own
                // name and prefix.
                if (row == rowEdited)
                {
                    continue;
                }
                if (su.Equals(sName, item.Name))
                {
                    su.MessageInfo(gc.S("Duplicity_project_name"));
                    return false;
                }
                if (su.Equals(sPrefix, dm.GetValue(row, "dmPrefix").Trim()))
                {
                    su.MessageInfo(gc.S("Duplicity_table_prefix"));
                    return false;
                }
            }
            return true;
        }

        private static string WhereId(DataRow row)
        {
            // The id is passed through su.String2Int, so the clause holds a number. For example,
            // an id of "7" gives the id column name followed by "=7".
            return dbUtil.DmColumnId + "=" + su.String2Int(dm.GetValue(row, dbUtil.DmColumnId));
        }

        private bool AddProject()
        {
            if (!CheckFields(null))
            {
                return false;
            }
            string sName = tbName.Text.Trim();
            List<string> cols = new List<string>() { "dmName", "dmPrefix", "dmDescription", "dmActive" };
            // A new project starts inactive (dmActive 0). Only ActivateProject sets the flag.
            List<object> vals = new List<object>() { sName, tbPrefix.Text, tbDescription.Text, 0 };
            if (!dbUtil.DmInsertValues(dm.ProjectTableName, cols, vals))
            {
                return false;
            }
            dbUtil.dsSave();
            // Reloading by name selects the new row, which ActivateProject relies on after it
            // calls AddProject.
            LoadProjects(sName);
            return true;
        }

        private void butAdd_Click(object sender, EventArgs e)
        {
            AddProject();
        }

        private void butChange_Click(object sender, EventArgs e)
        {
            DataRow row = SelectedRow;
            if (row == null || !CheckFields(row))
            {
                return;
            }
            string sName = tbName.Text.Trim();
            string sWhere = WhereId(row);
            // The three columns are updated one at a time with the same id clause, then saved once
            // at the end.
            dbUtil.DmUpdateValueStr(dm.ProjectTableName, "dmName", sName, sWhere);
            dbUtil.DmUpdateValueStr(dm.ProjectTableName, "dmPrefix", tbPrefix.Text, sWhere);
            dbUtil.DmUpdateValueStr(dm.ProjectTableName, "dmDescription", tbDescription.Text, sWhere);
            dbUtil.dsSave();
            LoadProjects(sName);
        }

        /// <summary>
        /// Removes the project entry; the tables of its prefix stay in the database.
        /// </summary>
        private void butRemove_Click(object sender, EventArgs e)
        {
            DataRow row = SelectedRow;
            if (row == null || !su.YesNo(this, string.Format(gc.S("Do_you_want_to_remove_project_1"), lbProjects.Text)))
            {
                return;
            }
            dbUtil.DmDeleteRows(dm.ProjectTableName, WhereId(row));
            dbUtil.dsSave();
            // Reloading with null selects the active project again, or nothing when the removed
            // project was the active one.
            LoadProjects(null);
        }

        /// <summary>
        /// Makes the selected project (or the one typed in, added first) the only active one.
        /// </summary>
        private bool ActivateProject()
        {
            // With nothing selected but a name typed, the project is added first and a failed add
            // stops here. An empty name falls through to the no-project message.
            if (SelectedRow == null && tbName.Text.Trim().Length > 0 && !AddProject())
            {
                return false;
            }
            DataRow row = SelectedRow;
            if (row == null)
            {
                su.MessageInfo(gc.S("No_project_defined"));
                return false;
            }
            // All active flags are cleared before the chosen row is set. In the other order, the
            // clearing update would also reset the flag just set.
            dbUtil.DmUpdateValue(dm.ProjectTableName, "dmActive", "0", "dmActive=1");
            dbUtil.DmUpdateValue(dm.ProjectTableName, "dmActive", "1", WhereId(row));
            dbUtil.dsSave();
            // dm.UserTablePrefix takes the trimmed prefix of the chosen row, which may be empty.
            dm.UserTablePrefix = dm.GetValue(row, "dmPrefix").Trim();
            return true;
        }

        private void butOk_Click(object sender, EventArgs e)
        {
            try
            {
                // Mono closes a modal form as soon as an OK button's DialogResult is set, so OK is
                // set here only when the input is valid.
                if (ActivateProject())
                {
                    DialogResult = DialogResult.OK;
                }
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "dbProjectForm");
            }
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblHint;
        private System.Windows.Forms.ListBox lbProjects;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.TextBox tbName;
        private System.Windows.Forms.Label lblPrefix;
        private System.Windows.Forms.TextBox tbPrefix;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.TextBox tbDescription;
        private System.Windows.Forms.Button butAdd;
        private System.Windows.Forms.Button butChange;
        private System.Windows.Forms.Button butRemove;
        private System.Windows.Forms.Button butOk;
        private System.Windows.Forms.Button butCancel;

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
            this.lblHint = new System.Windows.Forms.Label();
            this.lbProjects = new System.Windows.Forms.ListBox();
            this.lblName = new System.Windows.Forms.Label();
            this.tbName = new System.Windows.Forms.TextBox();
            this.lblPrefix = new System.Windows.Forms.Label();
            this.tbPrefix = new System.Windows.Forms.TextBox();
            this.lblDescription = new System.Windows.Forms.Label();
            this.tbDescription = new System.Windows.Forms.TextBox();
            this.butAdd = new System.Windows.Forms.Button();
            this.butChange = new System.Windows.Forms.Button();
            this.butRemove = new System.Windows.Forms.Button();
            this.butOk = new System.Windows.Forms.Button();
            this.butCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblHint
            // 
            this.lblHint.Location = new System.Drawing.Point(12, 9);
            this.lblHint.Name = "lblHint";
            this.lblHint.Size = new System.Drawing.Size(436, 20);
            this.lblHint.Text = gc.S("Set_project_name_and_prefix");
            // 
            // lbProjects
            // 
            this.lbProjects.IntegralHeight = false;
            this.lbProjects.Location = new System.Drawing.Point(12, 32);
            this.lbProjects.Name = "lbProjects";
            this.lbProjects.Size = new System.Drawing.Size(160, 190);
            this.lbProjects.TabIndex = 0;
            this.lbProjects.SelectedIndexChanged += new System.EventHandler(this.lbProjects_SelectedIndexChanged);
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(184, 32);
            this.lblName.Name = "lblName";
            this.lblName.Text = gc.S("Project_name");
            // 
            // tbName
            // 
            this.tbName.Location = new System.Drawing.Point(184, 50);
            this.tbName.MaxLength = 50;
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(264, 20);
            this.tbName.TabIndex = 1;
            // 
            // lblPrefix
            // 
            this.lblPrefix.AutoSize = true;
            this.lblPrefix.Location = new System.Drawing.Point(184, 78);
            this.lblPrefix.Name = "lblPrefix";
            this.lblPrefix.Text = gc.S("Table_prefix");
            // 
            // tbPrefix
            // 
            this.tbPrefix.Location = new System.Drawing.Point(184, 96);
            this.tbPrefix.MaxLength = 15;
            this.tbPrefix.Name = "tbPrefix";
            this.tbPrefix.Size = new System.Drawing.Size(120, 20);
            this.tbPrefix.TabIndex = 2;
            // 
            // lblDescription
            // 
            this.lblDescription.AutoSize = true;
            this.lblDescription.Location = new System.Drawing.Point(184, 124);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Text = gc.S("Description");
            // 
            // tbDescription
            // 
            this.tbDescription.Location = new System.Drawing.Point(184, 142);
            this.tbDescription.MaxLength = 250;
            this.tbDescription.Multiline = true;
            this.tbDescription.Name = "tbDescription";
            this.tbDescription.Size = new System.Drawing.Size(264, 46);
            this.tbDescription.TabIndex = 3;
            // 
            // butAdd
            // 
            this.butAdd.Location = new System.Drawing.Point(184, 196);
            this.butAdd.Name = "butAdd";
            this.butAdd.Size = new System.Drawing.Size(84, 26);
            this.butAdd.TabIndex = 4;
            this.butAdd.Text = gc.S("Add");
            this.butAdd.Click += new System.EventHandler(this.butAdd_Click);
            // 
            // butChange
            // 
            this.butChange.Location = new System.Drawing.Point(274, 196);
            this.butChange.Name = "butChange";
            this.butChange.Size = new System.Drawing.Size(84, 26);
            this.butChange.TabIndex = 5;
            this.butChange.Text = gc.S("Change");
            this.butChange.Click += new System.EventHandler(this.butChange_Click);
            // 
            // butRemove
            // 
            this.butRemove.Image = global::lantara.datamngr.Properties.Resources.imageDelete;
            this.butRemove.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.butRemove.Location = new System.Drawing.Point(364, 196);
            this.butRemove.Name = "butRemove";
            this.butRemove.Size = new System.Drawing.Size(84, 26);
            this.butRemove.TabIndex = 6;
            this.butRemove.Text = gc.S("Remove");
            this.butRemove.Click += new System.EventHandler(this.butRemove_Click);
            // 
            // butOk
            // 
            this.butOk.Image = global::lantara.datamngr.Properties.Resources.imageOk;
            this.butOk.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.butOk.Location = new System.Drawing.Point(282, 236);
            this.butOk.Name = "butOk";
            this.butOk.Size = new System.Drawing.Size(80, 27);
            this.butOk.TabIndex = 7;
            this.butOk.Text = gc.S("OK");
            this.butOk.Click += new System.EventHandler(this.butOk_Click);
            // 
            // butCancel
            // 
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.Image = global::lantara.datamngr.Properties.Resources.imageCancel;
            this.butCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.butCancel.Location = new System.Drawing.Point(368, 236);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(80, 27);
            this.butCancel.TabIndex = 8;
            this.butCancel.Text = gc.S("Cancel");
            // 
            // dbProjectForm
            // 
            this.AcceptButton = this.butOk;
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(460, 275);
            this.Controls.Add(this.lblHint);
            this.Controls.Add(this.lbProjects);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.tbName);
            this.Controls.Add(this.lblPrefix);
            this.Controls.Add(this.tbPrefix);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.tbDescription);
            this.Controls.Add(this.butAdd);
            this.Controls.Add(this.butChange);
            this.Controls.Add(this.butRemove);
            this.Controls.Add(this.butOk);
            this.Controls.Add(this.butCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "dbProjectForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = gc.S("Projects");
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
