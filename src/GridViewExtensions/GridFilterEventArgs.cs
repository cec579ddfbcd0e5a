using System;
using System.Windows.Forms;

namespace GridViewExtensions
{
	/// <summary>
	/// Arguments of <see cref="GridFilterEventHandler"/>: the column and the filter created for it.
	/// A handler may replace the filter.
	/// </summary>
	public class GridFilterEventArgs : EventArgs
	{
		public GridFilterEventArgs(DataGridViewColumn column, IGridFilter gridFilter)
		{
			Column = column;
			GridFilter = gridFilter;
		}

		/// <summary>
		/// Gets the column the filter belongs to.
		/// </summary>
		public DataGridViewColumn Column { get; private set; }

		/// <summary>
		/// Gets or sets the filter of the column.
		/// </summary>
		public IGridFilter GridFilter { get; set; }
	}
}
