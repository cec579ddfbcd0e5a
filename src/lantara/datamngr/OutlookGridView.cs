namespace lantara.datamngr
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A grid that shows a copy of another grid's rows (taken through DataSourceManager) grouped by
    /// GroupTemplate.Column: every group starts with a header row showing the value and the row
    /// count, and a click on the header row collapses or expands the rows under it.
    /// </summary>
    public class OutlookGrid : DataGridView
    {
        private DataSourceManager dataSource;
        private readonly IOutlookGridGroup groupTemplate = new OutlookGridGroup();

        public OutlookGrid()
        {
            // New rows made by the grid itself are group-grid rows too, so every row casts.
            RowTemplate = new OutlookGridRow();
        }

        public Image CollapseIcon { get; set; }

        public Image ExpandIcon { get; set; }

        /// <summary>
        /// Each group is a clone of this template; its Column is the column the rows are grouped
        /// by (null: no grouping).
        /// </summary>
        public IOutlookGridGroup GroupTemplate
        {
            get { return groupTemplate; }
        }

        /// <summary>
        /// Copies the columns and rows of the given DataGridView; the rows stay ungrouped until the
        /// next Sort.
        /// </summary>
        public void BindData(object dataSource, string dataMember)
        {
            this.dataSource = new DataSourceManager(dataSource, dataMember);
            groupTemplate.Column = null;
            Columns.Clear();
            if (this.dataSource.Columns == null)
                return;
            foreach (string name in this.dataSource.Columns)
            {
                DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
                column.Name = name;
                column.HeaderText = name;
                // Sorting is done by Sort with the rows of a group kept together.
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
                Columns.Add(column);
            }
            FillGrid();
        }

        public int GetColumnIndex(string column)
        {
            return dataSource == null ? -1 : dataSource.GetColumnIndex(column);
        }

        /// <summary>
        /// Stores a value into the copied data of the grid row at rowIndex, so that regrouping
        /// keeps it. The cell itself is set by the caller.
        /// </summary>
        public bool SetValue(int rowIndex, string column, object value)
        {
            if (dataSource == null || rowIndex < 0 || rowIndex >= Rows.Count)
                return false;
            OutlookGridRow row = Rows[rowIndex] as OutlookGridRow;
            if (row == null || row.DataRow == null)
                return false;
            return dataSource.SetValue(dataSource.Rows.IndexOf(row.DataRow), dataSource.GetColumnIndex(column), value);
        }

        public bool SetValue(DataGridViewRow row, string column, string value)
        {
            return row != null && SetValue(row.Index, column, value);
        }

        /// <summary>
        /// Sorts the copied rows and shows them grouped by GroupTemplate.Column.
        /// </summary>
        public void Sort(OutlookGridRowComparer comparer)
        {
            if (dataSource == null || dataSource.Rows == null)
                return;
            dataSource.Sort(comparer);
            FillGrid();
        }

        public void ExpandAll()
        {
            groupTemplate.Collapsed = false;
            FillGrid();
        }

        public void CollapseAll()
        {
            groupTemplate.Collapsed = true;
            FillGrid();
        }

        /// <summary>
        /// Rebuilds the grid rows from the copied rows in their order: a header row each time the
        /// group column's value changes. New groups take Collapsed from the template.
        /// </summary>
        private void FillGrid()
        {
            Rows.Clear();
            if (dataSource == null || dataSource.Rows == null)
                return;
            DataGridViewColumn column = groupTemplate.Column;
            List<DataGridViewRow> rows = new List<DataGridViewRow>();
            IOutlookGridGroup group = null;
            foreach (DataSourceRow dataRow in dataSource.Rows)
            {
                if (column != null)
                {
                    object value = dataRow[column.Index];
                    if (group == null || OutlookGridRowComparer.CompareValues(group.Value, value) != 0)
                    {
                        group = (IOutlookGridGroup)groupTemplate.Clone();
                        group.Value = value;
                        group.ItemCount = 0;
                        OutlookGridRow groupRow = new OutlookGridRow(group, null);
                        groupRow.CreateCells(this);
                        groupRow.Height = group.Height;
                        groupRow.ReadOnly = true;
                        rows.Add(groupRow);
                    }
                    group.ItemCount++;
                }
                object[] values = new object[dataRow.Count];
                ((ICollection)dataRow).CopyTo(values, 0);
                OutlookGridRow row = new OutlookGridRow(null, dataRow);
                row.CreateCells(this, values);
                row.Height = RowTemplate.Height;
                row.Visible = group == null || !group.Collapsed;
                rows.Add(row);
            }
            Rows.AddRange(rows.ToArray());
        }

        private void SetCollapsed(int groupRowIndex, bool collapsed)
        {
            ((OutlookGridRow)Rows[groupRowIndex]).Group.Collapsed = collapsed;
            for (int i = groupRowIndex + 1; i < Rows.Count; i++)
            {
                OutlookGridRow row = Rows[i] as OutlookGridRow;
                if (row == null || row.IsGroupRow)
                    break;
                row.Visible = !collapsed;
            }
            InvalidateRow(groupRowIndex);
        }

        protected override void OnCellClick(DataGridViewCellEventArgs e)
        {
            base.OnCellClick(e);
            OutlookGridRow row = (e.RowIndex >= 0 && e.RowIndex < Rows.Count) ? Rows[e.RowIndex] as OutlookGridRow : null;
            if (row != null && row.IsGroupRow)
                SetCollapsed(e.RowIndex, !row.Group.Collapsed);
        }

        /// <summary>
        /// Keeps the copied data in step with edits made in the grid, so regrouping shows them.
        /// </summary>
        protected override void OnCellValueChanged(DataGridViewCellEventArgs e)
        {
            OutlookGridRow row = (e.RowIndex >= 0 && e.RowIndex < Rows.Count) ? Rows[e.RowIndex] as OutlookGridRow : null;
            if (row != null && row.DataRow != null && e.ColumnIndex >= 0 && e.ColumnIndex < row.DataRow.Count)
                row.DataRow[e.ColumnIndex] = row.Cells[e.ColumnIndex].Value;
            base.OnCellValueChanged(e);
        }

        /// <summary>
        /// A header row is painted as one band across its cells: the collapse or expand icon, then
        /// the group text and the row count, starting at the left of the data area.
        /// </summary>
        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            base.OnCellPainting(e);
            if (e.Handled || e.RowIndex < 0 || e.ColumnIndex < 0 || e.RowIndex >= Rows.Count)
                return;
            OutlookGridRow row = Rows[e.RowIndex] as OutlookGridRow;
            if (row == null || !row.IsGroupRow)
                return;
            IOutlookGridGroup group = row.Group;
            Graphics g = e.Graphics;
            // The band shows as selected only when the whole row is.
            bool selected = row.Selected;
            using (Brush back = new SolidBrush(selected ? e.CellStyle.SelectionBackColor : SystemColors.ControlLight))
                g.FillRectangle(back, e.CellBounds);
            g.DrawLine(SystemPens.ControlDark, e.CellBounds.Left, e.CellBounds.Bottom - 1, e.CellBounds.Right, e.CellBounds.Bottom - 1);

            System.Drawing.Drawing2D.GraphicsState state = g.Save();
            g.IntersectClip(e.CellBounds);
            int x = (RowHeadersVisible ? RowHeadersWidth : 0) + 4;
            int middle = e.CellBounds.Top + e.CellBounds.Height / 2;
            Image icon = group.Collapsed ? ExpandIcon : CollapseIcon;
            if (icon != null)
            {
                g.DrawImage(icon, x, middle - icon.Height / 2, icon.Width, icon.Height);
                x += icon.Width + 4;
            }
            else
            {
                Rectangle box = new Rectangle(x, middle - 4, 8, 8);
                g.FillRectangle(SystemBrushes.Window, box);
                g.DrawRectangle(SystemPens.ControlDarkDark, box);
                g.DrawLine(SystemPens.ControlText, box.Left + 2, middle, box.Right - 2, middle);
                if (group.Collapsed)
                    g.DrawLine(SystemPens.ControlText, box.Left + 4, box.Top + 2, box.Left + 4, box.Bottom - 2);
                x += box.Width + 6;
            }
            using (Font font = new Font(e.CellStyle.Font ?? Font, FontStyle.Bold))
            {
                Rectangle textBounds = new Rectangle(x, e.CellBounds.Top, Math.Max(0, ClientSize.Width - x), e.CellBounds.Height);
                TextRenderer.DrawText(g, group.Text + " (" + group.ItemCount + ")", font, textBounds,
                    selected ? e.CellStyle.SelectionForeColor : SystemColors.ControlText,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix);
            }
            g.Restore(state);
            e.Handled = true;
        }
    }

    /// <summary>
    /// A row of OutlookGrid: either a group header row (Group set) or a data row holding its copied
    /// source row.
    /// </summary>
    public class OutlookGridRow : DataGridViewRow
    {
        public OutlookGridRow()
        {
        }

        internal OutlookGridRow(IOutlookGridGroup group, DataSourceRow dataRow)
        {
            Group = group;
            DataRow = dataRow;
        }

        internal IOutlookGridGroup Group { get; private set; }

        internal DataSourceRow DataRow { get; private set; }

        public bool IsGroupRow
        {
            get { return Group != null; }
        }

        public override object Clone()
        {
            OutlookGridRow row = (OutlookGridRow)base.Clone();
            row.Group = Group;
            row.DataRow = DataRow;
            return row;
        }
    }

    /// <summary>
    /// Orders copied rows by the value in one column; rows with equal values keep the order of the
    /// source grid.
    /// </summary>
    public class OutlookGridRowComparer : IComparer<DataSourceRow>
    {
        private readonly int columnIndex;
        private readonly ListSortDirection direction;

        public OutlookGridRowComparer(int columnIndex, ListSortDirection direction)
        {
            this.columnIndex = columnIndex;
            this.direction = direction;
        }

        public int Compare(DataSourceRow x, DataSourceRow y)
        {
            int result = CompareValues(x[columnIndex], y[columnIndex]);
            if (direction == ListSortDirection.Descending)
                result = -result;
            return result != 0 ? result : x.BoundItem.Index.CompareTo(y.BoundItem.Index);
        }

        /// <summary>
        /// Empty values (null, DBNull) come first; values of one type compare as that type, others
        /// by their text.
        /// </summary>
        internal static int CompareValues(object a, object b)
        {
            bool aEmpty = a == null || a is DBNull;
            bool bEmpty = b == null || b is DBNull;
            if (aEmpty || bEmpty)
                return aEmpty == bEmpty ? 0 : (aEmpty ? -1 : 1);
            if (a.GetType() == b.GetType() && a is IComparable)
                return ((IComparable)a).CompareTo(b);
            return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCulture);
        }
    }

    /// <summary>
    /// The default group: its text is "column header: value".
    /// </summary>
    public class OutlookGridGroup : IOutlookGridGroup
    {
        private string text;

        public OutlookGridGroup()
        {
            Height = 24;
        }

        public DataGridViewColumn Column { get; set; }

        public int Height { get; set; }

        public int ItemCount { get; set; }

        public bool Collapsed { get; set; }

        public object Value { get; set; }

        public string Text
        {
            get { return text ?? (Column == null ? "" : Column.HeaderText + ": ") + Convert.ToString(Value); }
            set { text = value; }
        }

        public int CompareTo(object obj)
        {
            IOutlookGridGroup other = obj as IOutlookGridGroup;
            return OutlookGridRowComparer.CompareValues(Value, other == null ? null : other.Value);
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
