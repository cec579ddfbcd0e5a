/*
 * Edits an ordered list of strings shown in the first column of a grid: the constructor fills the
 * rows, the user adds values in the grid's new row, removes, moves or sorts them, and ListValues
 * reads the result back. dgv_CurrentCellChanged keeps the Up, Down and Remove buttons consistent
 * with the current row; the constructor calls it once directly to set their initial state.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using lantara.datamngr.Properties;

namespace lantara.datamngr.List
{
    public class ListForm : Form
    {
        /// <summary>
        /// A null list gives an empty grid. Any exception while filling the grid is swallowed with
        /// no log.
        /// </summary>
        public ListForm(List<string> aList)
        {
            gc.SetLanguage();

            InitializeComponent();

            try
            {
                Option.RestoreWindowStatus(this, "ListForm");
                if (aList != null)
                {
                    int index;
                    foreach (string val in aList)
                    {
                        index = dgv.Rows.Add();
                        dgv.Rows[index].Cells[0].Value = val;
                    }
                }

                dgv_CurrentCellChanged(null, null);
            }
            catch { }
        }


        /// <summary>
        /// Reads only the first column and skips the new-row placeholder. Semicolons become spaces,
        /// e.g. a;b becomes a b.
        /// </summary>
        public List<string> ListValues
        {
            get
            {
                List<string> result = new List<string>();
                string value;
                foreach (DataGridViewRow dr in dgv.Rows)
                {
                    if (dr.IsNewRow)
                        continue;

                    value = dm.GetCellValue(dr, 0);
                    result.Add(value.Replace(';', ' '));
                }

                return result;
            }
        }

        void butOk_Click(object sender, EventArgs e)
        {
            Option.SaveWindowStatus(this, "ListForm");
        }

        void butSort_Click(object sender, EventArgs e)
        {
            // Sorts the first column's text ascending.
            dgv.Sort(colName, ListSortDirection.Ascending);
        }

        /// <summary>
        /// A negative index means no current row. Focus and EndEdit commit any pending cell edit
        /// before the row is removed.
        /// </summary>
        void butRemove_Click(object sender, EventArgs e)
        {
            int index = dm.CurrentRowIndex(dgv);
            try
            {
                if (index < 0)
                    return;
                try
                {
                    dgv.Focus();
                    dgv.EndEdit();
                    dgv.EndEdit();
                    dgv.EndEdit();
                    dgv.Rows.RemoveAt(index);
                }
                catch (Exception ex)
                {
                    gc.DebugError(ex, "butRemove_Click 1 ");
                }
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "butRemove_Click");
            }
        }

        /// <summary>
        /// Moves the row at iRow1 to position iRow2 instead of exchanging the two rows. Clone does
        /// not carry cell values, so they are copied by hand before the original is removed. The
        /// iRow2 + 1 test keeps the target off the last row, which is the new-row placeholder: with
        /// RowCount 4 (3 values plus the placeholder), iRow2 can be at most 2. It returns true even
        /// when an exception was logged.
        /// </summary>
        bool SwapRows(int iRow1, int iRow2)
        {
            if (iRow1 < 0 || iRow2 < 0 || iRow1 >= dgv.RowCount || iRow2 + 1 >= dgv.RowCount)
                return false;

            try
            {
                DataGridViewRow saveRow = (DataGridViewRow)dgv.Rows[iRow1].Clone();
                foreach (DataGridViewCell cell in dgv.Rows[iRow1].Cells)
                    saveRow.Cells[cell.ColumnIndex].Value = cell.Value;

                dgv.Rows.RemoveAt(iRow1);
                dgv.Rows.Insert(iRow2, saveRow);
                dgv.CurrentCell = dgv.Rows[iRow2].Cells[0];
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "SwapRows");
            }

            return true;
        }


        void butUp_Click(object sender, EventArgs e)
        {
            int index1 = dm.CurrentRowIndex(dgv);
            SwapRows(index1, index1 - 1);
        }

        void butDown_Click(object sender, EventArgs e)
        {
            int index1 = dm.CurrentRowIndex(dgv);
            SwapRows(index1, index1 + 1);
        }

        void dgv_CurrentCellChanged(object sender, EventArgs e)
        {
            // The new-row placeholder cannot be moved or removed.
            bool bOk = dgv.CurrentRow != null && !dgv.CurrentRow.IsNewRow;
            int iRow = dm.CurrentRowIndex(dgv);
            butUp.Enabled = bOk && (iRow > 0);
            // Down requires a data row below the current one, e.g. with RowCount 4 it is enabled
            // at row 1 (1 + 2 < 4) but not at row 2.
            butDown.Enabled = bOk && (iRow + 2 < dgv.RowCount);
            butRemove.Enabled = bOk;
        }

        /// <summary>
        /// Only logs the error; handling the event keeps the grid's default error dialog from
        /// appearing.
        /// </summary>
        void dgv_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            gc.DebugMsg("dgv_DataError ");
        }

        void dgv_CellErrorTextChanged(object sender, DataGridViewCellEventArgs e)
        {
            gc.DebugMsg("dgv_CellErrorTextChanged ");
        }

        void dgv_RowErrorTextChanged(object sender, DataGridViewRowEventArgs e)
        {
            gc.DebugMsg("dgv_RowErrorTextChanged ");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(ListForm));
            this.butCancel = new System.Windows.Forms.Button();
            this.butOk = new System.Windows.Forms.Button();
            this.dgv = new System.Windows.Forms.DataGridView();
            this.butRemove = new System.Windows.Forms.Button();
            this.butUp = new System.Windows.Forms.Button();
            this.butDown = new System.Windows.Forms.Button();
            this.butSort = new System.Windows.Forms.Button();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDesc = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgv)).BeginInit();
            this.SuspendLayout();
            // 
            // butCancel
            // 
            resources.ApplyResources(this.butCancel, "butCancel");
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.Image = global::lantara.datamngr.Properties.Resources.imageCancel;
            this.butCancel.Name = "butCancel";
            this.butCancel.UseVisualStyleBackColor = true;
            // 
            // butOk
            // 
            resources.ApplyResources(this.butOk, "butOk");
            this.butOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.butOk.Image = global::lantara.datamngr.Properties.Resources.imageOk;
            this.butOk.Name = "butOk";
            this.butOk.UseVisualStyleBackColor = true;
            this.butOk.Click += new System.EventHandler(this.butOk_Click);
            // 
            // dgv
            // 
            this.dgv.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.dgv, "dgv");
            this.dgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colName,
            this.colDesc});
            this.dgv.MultiSelect = false;
            this.dgv.Name = "dgv";
            this.dgv.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dgv.CellErrorTextChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_CellErrorTextChanged);
            this.dgv.RowErrorTextChanged += new System.Windows.Forms.DataGridViewRowEventHandler(this.dgv_RowErrorTextChanged);
            this.dgv.CurrentCellChanged += new System.EventHandler(this.dgv_CurrentCellChanged);
            this.dgv.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgv_DataError);
            // 
            // butRemove
            // 
            resources.ApplyResources(this.butRemove, "butRemove");
            this.butRemove.Image = global::lantara.datamngr.Properties.Resources.imageDelete;
            this.butRemove.Name = "butRemove";
            this.butRemove.UseVisualStyleBackColor = true;
            this.butRemove.Click += new System.EventHandler(this.butRemove_Click);
            // 
            // butUp
            // 
            resources.ApplyResources(this.butUp, "butUp");
            this.butUp.Image = global::lantara.datamngr.Properties.Resources.imageArrowUp;
            this.butUp.Name = "butUp";
            this.butUp.UseVisualStyleBackColor = true;
            this.butUp.Click += new System.EventHandler(this.butUp_Click);
            // 
            // butDown
            // 
            resources.ApplyResources(this.butDown, "butDown");
            this.butDown.Image = global::lantara.datamngr.Properties.Resources.imageArrowDown;
            this.butDown.Name = "butDown";
            this.butDown.UseVisualStyleBackColor = true;
            this.butDown.Click += new System.EventHandler(this.butDown_Click);
            // 
            // butSort
            // 
            resources.ApplyResources(this.butSort, "butSort");
            this.butSort.Name = "butSort";
            this.butSort.UseVisualStyleBackColor = true;
            this.butSort.Click += new System.EventHandler(this.butSort_Click);
            // 
            // colName
            // 
            this.colName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colName.FillWeight = 120F;
            resources.ApplyResources(this.colName, "colName");
            this.colName.Name = "colName";
            // 
            // colDesc
            // 
            this.colDesc.FillWeight = 5F;
            resources.ApplyResources(this.colDesc, "colDesc");
            this.colDesc.Name = "colDesc";
            // 
            // ListForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.butDown);
            this.Controls.Add(this.butUp);
            this.Controls.Add(this.butSort);
            this.Controls.Add(this.butRemove);
            this.Controls.Add(this.butCancel);
            this.Controls.Add(this.butOk);
            this.Controls.Add(this.dgv);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ListForm";
            this.ShowIcon = false;
            ((System.ComponentModel.ISupportInitialize)(this.dgv)).EndInit();
            this.ResumeLayout(false);

        }
        private System.ComponentModel.IContainer components;
        private Button butCancel;
        private Button butOk;
        private DataGridView dgv;
        private Button butRemove;
        private Button butUp;
        private Button butDown;
        private Button butSort;
        private DataGridViewTextBoxColumn colName;
        private DataGridViewTextBoxColumn colDesc;
    }
}
