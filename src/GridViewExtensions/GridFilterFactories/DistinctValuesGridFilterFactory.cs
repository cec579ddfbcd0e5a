using System;
using System.Windows.Forms;
using GridViewExtensions.GridFilters;

namespace GridViewExtensions.GridFilterFactories
{
	/// <summary>
	/// Gives every column a list of its distinct values; with distinct filters switched off (the
	/// window's list-filter options) it makes the filters of the default factory.
	/// </summary>
	public class DistinctValuesGridFilterFactory : DefaultGridFilterFactory
	{
		/// <summary>
		/// The most values a list shows; a value beyond them can still be typed.
		/// </summary>
		private const int MaximumListedValues = 1000;

		public DistinctValuesGridFilterFactory()
		{
			CreateDistinctGridFilters = true;
		}

		internal override IGridFilter CreateFilter(DataGridViewColumn column, Type valueType)
		{
			if (!CreateDistinctGridFilters || valueType == typeof(bool) || (valueType.IsEnum && HandleEnumerationTypes))
			{
				return base.CreateFilter(column, valueType);
			}
			return new DistinctValuesGridFilter(column, valueType, MaximumListedValues);
		}
	}
}
