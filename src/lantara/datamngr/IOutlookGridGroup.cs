/*
 * Describes one row group in a DataGridView: its grouping column, value, label, item count, height
 * and collapsed state. Groups can be compared for ordering and cloned.
 */
namespace lantara.datamngr
{
    using System;
    using System.Windows.Forms;

    public interface IOutlookGridGroup : IComparable, ICloneable
    {
        DataGridViewColumn Column { get; set; }

        int Height { get; set; }

        int ItemCount { get; set; }

        bool Collapsed { get; set; }

        object Value { get; set; }

        string Text { get; set; }
    }
}
