using System.Collections.Generic;
using System.Windows.Forms;

namespace GridViewExtensions
{
	/// <summary>
	/// The filters of a grid, one per column.
	/// </summary>
	public class GridFilterCollection
	{
		private readonly Dictionary<DataGridViewColumn, IGridFilter> m_filters = new Dictionary<DataGridViewColumn, IGridFilter>();

		/// <summary>
		/// Gets the filter of the column, or null when the column has none.
		/// </summary>
		public IGridFilter this[DataGridViewColumn column]
		{
			get
			{
				IGridFilter filter;
				return (column != null && m_filters.TryGetValue(column, out filter)) ? filter : null;
			}
		}

		internal ICollection<DataGridViewColumn> Columns
		{
			get { return m_filters.Keys; }
		}

		internal void Add(DataGridViewColumn column, IGridFilter filter)
		{
			m_filters[column] = filter;
		}

		internal void Remove(DataGridViewColumn column)
		{
			m_filters.Remove(column);
		}
	}
}
