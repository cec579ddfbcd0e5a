using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace GridViewExtensions
{
	/// <summary>
	/// Reaches the data behind a grid: the bound table, a column's data column, type and distinct
	/// values, and the row filter of the bound view.
	/// </summary>
	internal static class GridDataSource
	{
		/// <summary>
		/// The bound table of a grid bound to a BindingSource, DataView or DataTable; else null.
		/// </summary>
		internal static DataTable GetTable(DataGridView grid)
		{
			if (grid == null)
			{
				return null;
			}
			object source = grid.DataSource;
			BindingSource bs = source as BindingSource;
			if (bs != null)
			{
				source = bs.List;
			}
			DataView view = source as DataView;
			if (view != null)
			{
				return view.Table;
			}
			return source as DataTable;
		}

		/// <summary>
		/// The name of the column in the bound data: its DataPropertyName, or its Name when unbound.
		/// </summary>
		internal static string DataName(DataGridViewColumn column)
		{
			return string.IsNullOrEmpty(column.DataPropertyName) ? column.Name : column.DataPropertyName;
		}

		internal static DataColumn GetDataColumn(DataGridViewColumn column)
		{
			DataTable table = GetTable(column.DataGridView);
			string name = DataName(column);
			return (table != null && table.Columns.Contains(name)) ? table.Columns[name] : null;
		}

		/// <summary>
		/// The type of the column's values, without Nullable.
		/// </summary>
		internal static Type GetValueType(DataGridViewColumn column)
		{
			DataColumn dc = GetDataColumn(column);
			Type type = dc != null ? dc.DataType : (column.ValueType ?? typeof(string));
			return Nullable.GetUnderlyingType(type) ?? type;
		}

		/// <summary>
		/// The sorted distinct non-null values of the column over all rows, or null when there are
		/// more than <paramref name="maximum"/>.
		/// </summary>
		internal static List<object> GetDistinctValues(DataGridViewColumn column, int maximum)
		{
			DataColumn dc = GetDataColumn(column);
			if (dc == null)
			{
				return null;
			}
			HashSet<object> set = new HashSet<object>();
			foreach (DataRow row in dc.Table.Rows)
			{
				if (row.RowState == DataRowState.Deleted || row.IsNull(dc))
				{
					continue;
				}
				if (set.Add(row[dc]) && set.Count > maximum)
				{
					return null;
				}
			}
			List<object> values = new List<object>(set);
			try
			{
				values.Sort();
			}
			catch (InvalidOperationException)
			{
				// values that cannot be compared keep the row order
			}
			return values;
		}

		/// <summary>
		/// Sets the row filter of the view the grid shows.
		/// </summary>
		internal static void SetFilter(DataGridView grid, string filter)
		{
			BindingSource bs = grid.DataSource as BindingSource;
			if (bs != null)
			{
				if (bs.SupportsFiltering && (bs.Filter ?? "") != filter)
				{
					bs.Filter = filter;
				}
				return;
			}
			DataView view = grid.DataSource as DataView;
			if (view == null && grid.DataSource is DataTable)
			{
				view = ((DataTable)grid.DataSource).DefaultView;
			}
			if (view != null && view.RowFilter != filter)
			{
				view.RowFilter = filter;
			}
		}

		/// <summary>
		/// Adds a column for each data column the grid does not show yet, when the grid generates its
		/// columns itself; a grid that did not follow a change of its data source gets them so.
		/// </summary>
		internal static void AddMissingColumns(DataGridView grid)
		{
			DataTable table = GetTable(grid);
			if (table == null || !grid.AutoGenerateColumns)
			{
				return;
			}
			foreach (DataColumn dc in table.Columns)
			{
				bool found = false;
				foreach (DataGridViewColumn column in grid.Columns)
				{
					if (string.Equals(DataName(column), dc.ColumnName, StringComparison.OrdinalIgnoreCase))
					{
						found = true;
						break;
					}
				}
				if (found)
				{
					continue;
				}
				DataGridViewColumn added = dc.DataType == typeof(bool) ? (DataGridViewColumn)new DataGridViewCheckBoxColumn() : new DataGridViewTextBoxColumn();
				added.Name = dc.ColumnName;
				added.DataPropertyName = dc.ColumnName;
				added.HeaderText = dc.Caption;
				added.ValueType = dc.DataType;
				grid.Columns.Add(added);
			}
		}
	}
}
