/*
 * Searches a DataGridView cell by cell for a literal substring of each cell's text from
 * dm.GetCellValue. It can move the current cell to the next match, replace in the current cell, or
 * replace every match in scope. InScope and IsMatch decide which cells count. Replaced builds the
 * new text, and ReplaceCell writes it back through dm.SetCellValue only when the grid and cell are
 * editable. The Match case box governs both the search and the replacement. Each action first
 * calls EndEdit, so a value still being typed into a cell is searched too.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace lantara.datamngr
{
    /// <summary>
    /// Modeless find and replace over the cells of a grid, optionally only in the current cell's
    /// column and with matching case. Replaced values are set on the grid's cells, so its
    /// CellValueChanged handler carries them on (to the drawing and the database).
    /// </summary>
    public class FindAndReplaceForm : Form
    {
        /// <summary>
        /// The grid that every button acts on. When it is null, each action returns without doing
        /// anything.
        /// </summary>
        private DataGridView m_grid;

        public FindAndReplaceForm(DataGridView grid)
        {
            gc.SetLanguage();
            InitializeComponent();
            InitializeForm(grid);
        }

        /// <summary>
        /// Points the dialog at another grid (the window's current one).
        /// </summary>
        public void InitializeForm(DataGridView grid)
        {
            m_grid = grid;
            lblStatus.Text = "";
        }

        private StringComparison Comparison
        {
            get { return chbMatchCase.Checked ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase; }
        }

        private bool IsMatch(DataGridViewCell cell)
        {
            return dm.GetCellValue(cell).IndexOf(tbFind.Text, Comparison) >= 0;
        }

        /// <summary>
        /// A cell in the search: shown, not in the new row or a group row, and in the current
        /// column when the search is limited to it.
        /// </summary>
        private bool InScope(DataGridViewCell cell, int iColumn)
        {
            DataGridViewRow row = cell.OwningRow;
            // Group header rows of an OutlookGrid hold no data values, so they are never matched
            // or replaced.
            if (!cell.Visible || row.IsNewRow || (row is OutlookGridRow && ((OutlookGridRow)row).IsGroupRow))
            {
                return false;
            }
            return !chbColumn.Checked || cell.ColumnIndex == iColumn;
        }

        private bool IsEditable(DataGridViewCell cell)
        {
            return !m_grid.ReadOnly && m_grid.EditMode != DataGridViewEditMode.EditProgrammatically && !dm.IsReadOnly(cell);
        }

        private string Replaced(string sValue)
        {
            RegexOptions options = chbMatchCase.Checked ? RegexOptions.None : RegexOptions.IgnoreCase;
            // The search text is escaped so that it matches literally, and each $ in the
            // replacement is doubled so it is inserted as is. For example, finding "a.b" and
            // replacing with "$1" turns "xa.b" into "x$1".
            return Regex.Replace(sValue, Regex.Escape(tbFind.Text), tbReplace.Text.Replace("$", "$$"), options);
        }

        /// <summary>
        /// Moves to the next matching cell after the current one, row by row, starting again at
        /// the top; false when there is none.
        /// </summary>
        private bool FindNext()
        {
            lblStatus.Text = "";
            if (m_grid == null || tbFind.Text.Length == 0 || m_grid.RowCount == 0 || m_grid.ColumnCount == 0)
            {
                return false;
            }
            m_grid.EndEdit();
            int nCols = m_grid.ColumnCount;
            int nCells = m_grid.RowCount * nCols;
            DataGridViewCell current = m_grid.CurrentCell;
            // Cells are numbered row by row. With 3 columns and the current cell at row 1, column
            // 2, start is 5, so the first cell checked is position 6, which is row 2, column 0.
            int start = current == null ? -1 : current.RowIndex * nCols + current.ColumnIndex;
            int iColumn = current == null ? 0 : current.ColumnIndex;
            // The index wraps modulo nCells, and i runs up to nCells, so the current cell itself
            // is checked last. With no current cell, start is -1 and the search begins at the
            // first cell.
            for (int i = 1; i <= nCells; i++)
            {
                int pos = (start + i) % nCells;
                DataGridViewCell cell = m_grid.Rows[pos / nCols].Cells[pos % nCols];
                if (InScope(cell, iColumn) && IsMatch(cell))
                {
                    // The match becomes the current cell, and the grid scrolls to it.
                    m_grid.CurrentCell = cell;
                    return true;
                }
            }
            lblStatus.Text = string.Format(gc.S("Not_found_1"), tbFind.Text);
            return false;
        }

        private bool ReplaceCell(DataGridViewCell cell)
        {
            // Returns true only when the cell is editable and dm.SetCellValue reports success;
            // Replace all counts these results.
            return IsEditable(cell) && dm.SetCellValue(cell.OwningRow, cell.ColumnIndex, Replaced(dm.GetCellValue(cell)));
        }

        private void butFind_Click(object sender, EventArgs e)
        {
            FindNext();
        }

        /// <summary>
        /// Replaces in the current cell when it matches, then moves to the next match.
        /// </summary>
        private void butReplace_Click(object sender, EventArgs e)
        {
            if (m_grid == null || tbFind.Text.Length == 0)
            {
                return;
            }
            m_grid.EndEdit();
            DataGridViewCell cell = m_grid.CurrentCell;
            // The current cell is only replaced if it matches, so the first click on a
            // non-matching cell just finds the next match.
            if (cell != null && IsMatch(cell))
            {
                ReplaceCell(cell);
            }
            FindNext();
        }

        private void butReplaceAll_Click(object sender, EventArgs e)
        {
            if (m_grid == null || tbFind.Text.Length == 0)
            {
                return;
            }
            m_grid.EndEdit();
            // Without a current cell, the column-only search uses column 0.
            int iColumn = m_grid.CurrentCell == null ? 0 : m_grid.CurrentCell.ColumnIndex;
            // The matches are collected first: a written value may move its row in a sorted grid.
            List<DataGridViewCell> cells = new List<DataGridViewCell>();
            foreach (DataGridViewRow row in m_grid.Rows)
            {
                foreach (DataGridViewCell cell in row.Cells)
                {
                    if (InScope(cell, iColumn) && IsMatch(cell))
                    {
                        cells.Add(cell);
                    }
                }
            }
            int count = 0;
            Cursor savedC = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            foreach (DataGridViewCell cell in cells)
            {
                if (ReplaceCell(cell))
                {
                    count++;
                }
            }
            Cursor.Current = savedC;
            // The count covers only cells actually written, so read-only or rejected cells make it
            // smaller than the number of matches.
            lblStatus.Text = string.Format(gc.S("Replaced_cells_1"), count);
        }

        private void butClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblFind;
        private System.Windows.Forms.TextBox tbFind;
        private System.Windows.Forms.Label lblReplace;
        private System.Windows.Forms.TextBox tbReplace;
        private System.Windows.Forms.CheckBox chbMatchCase;
        private System.Windows.Forms.CheckBox chbColumn;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Button butFind;
        private System.Windows.Forms.Button butReplace;
        private System.Windows.Forms.Button butReplaceAll;
        private System.Windows.Forms.Button butClose;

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
            this.lblFind = new System.Windows.Forms.Label();
            this.tbFind = new System.Windows.Forms.TextBox();
            this.lblReplace = new System.Windows.Forms.Label();
            this.tbReplace = new System.Windows.Forms.TextBox();
            this.chbMatchCase = new System.Windows.Forms.CheckBox();
            this.chbColumn = new System.Windows.Forms.CheckBox();
            this.lblStatus = new System.Windows.Forms.Label();
            this.butFind = new System.Windows.Forms.Button();
            this.butReplace = new System.Windows.Forms.Button();
            this.butReplaceAll = new System.Windows.Forms.Button();
            this.butClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblFind
            // 
            this.lblFind.AutoSize = true;
            this.lblFind.Location = new System.Drawing.Point(12, 15);
            this.lblFind.Name = "lblFind";
            this.lblFind.Text = gc.S("What");
            // 
            // tbFind
            // 
            this.tbFind.Location = new System.Drawing.Point(110, 12);
            this.tbFind.Name = "tbFind";
            this.tbFind.Size = new System.Drawing.Size(210, 20);
            this.tbFind.TabIndex = 0;
            // 
            // lblReplace
            // 
            this.lblReplace.AutoSize = true;
            this.lblReplace.Location = new System.Drawing.Point(12, 43);
            this.lblReplace.Name = "lblReplace";
            this.lblReplace.Text = gc.S("Replace_with");
            // 
            // tbReplace
            // 
            this.tbReplace.Location = new System.Drawing.Point(110, 40);
            this.tbReplace.Name = "tbReplace";
            this.tbReplace.Size = new System.Drawing.Size(210, 20);
            this.tbReplace.TabIndex = 1;
            // 
            // chbMatchCase
            // 
            this.chbMatchCase.AutoSize = true;
            this.chbMatchCase.Location = new System.Drawing.Point(12, 72);
            this.chbMatchCase.Name = "chbMatchCase";
            this.chbMatchCase.TabIndex = 2;
            this.chbMatchCase.Text = gc.S("Match_case");
            // 
            // chbColumn
            // 
            this.chbColumn.AutoSize = true;
            this.chbColumn.Location = new System.Drawing.Point(12, 96);
            this.chbColumn.Name = "chbColumn";
            this.chbColumn.TabIndex = 3;
            this.chbColumn.Text = gc.S("Selected_column_only");
            // 
            // lblStatus
            // 
            this.lblStatus.Location = new System.Drawing.Point(12, 124);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(308, 20);
            // 
            // butFind
            // 
            this.butFind.Location = new System.Drawing.Point(332, 10);
            this.butFind.Name = "butFind";
            this.butFind.Size = new System.Drawing.Size(100, 25);
            this.butFind.TabIndex = 4;
            this.butFind.Text = gc.S("Find_next");
            this.butFind.Click += new System.EventHandler(this.butFind_Click);
            // 
            // butReplace
            // 
            this.butReplace.Location = new System.Drawing.Point(332, 40);
            this.butReplace.Name = "butReplace";
            this.butReplace.Size = new System.Drawing.Size(100, 25);
            this.butReplace.TabIndex = 5;
            this.butReplace.Text = gc.S("Replace");
            this.butReplace.Click += new System.EventHandler(this.butReplace_Click);
            // 
            // butReplaceAll
            // 
            this.butReplaceAll.Location = new System.Drawing.Point(332, 70);
            this.butReplaceAll.Name = "butReplaceAll";
            this.butReplaceAll.Size = new System.Drawing.Size(100, 25);
            this.butReplaceAll.TabIndex = 6;
            this.butReplaceAll.Text = gc.S("Replace_all");
            this.butReplaceAll.Click += new System.EventHandler(this.butReplaceAll_Click);
            // 
            // butClose
            // 
            this.butClose.Location = new System.Drawing.Point(332, 119);
            this.butClose.Name = "butClose";
            this.butClose.Size = new System.Drawing.Size(100, 25);
            this.butClose.TabIndex = 7;
            this.butClose.Text = gc.S("Close");
            this.butClose.Click += new System.EventHandler(this.butClose_Click);
            // 
            // FindAndReplaceForm
            // 
            this.AcceptButton = this.butFind;
            this.CancelButton = this.butClose;
            this.ClientSize = new System.Drawing.Size(444, 156);
            this.Controls.Add(this.lblFind);
            this.Controls.Add(this.tbFind);
            this.Controls.Add(this.lblReplace);
            this.Controls.Add(this.tbReplace);
            this.Controls.Add(this.chbMatchCase);
            this.Controls.Add(this.chbColumn);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.butFind);
            this.Controls.Add(this.butReplace);
            this.Controls.Add(this.butReplaceAll);
            this.Controls.Add(this.butClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "FindAndReplaceForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = gc.S("Find_and_replace");
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
