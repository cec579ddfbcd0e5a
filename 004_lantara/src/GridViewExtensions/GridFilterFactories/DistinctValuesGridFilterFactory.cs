using System;
using System.Windows.Forms;
using GridViewExtensions.GridFilters;

namespace GridViewExtensions.GridFilterFactories
{
	/// <summary>
	/// Gives every column a list of its distinct values.
	/// </summary>
	public class DistinctValuesGridFilterFactory : GridFilterFactoryBase
	{
		/// <summary>
		/// The most values a list shows; a value beyond them can still be typed.
		/// </summary>
		private const int MaximumListedValues = 1000;

		internal override IGridFilter CreateFilter(DataGridViewColumn column, Type valueType)
		{
			return new DistinctValuesGridFilter(column, valueType, MaximumListedValues);
		}
	}
}
