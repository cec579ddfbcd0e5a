using System;
using System.Windows.Forms;
using GridViewExtensions.GridFilters;

namespace GridViewExtensions.GridFilterFactories
{
	/// <summary>
	/// Gives every column a three-state check box: checked keeps the rows with a value, unchecked
	/// the empty ones.
	/// </summary>
	public class NullGridFilterFactory : GridFilterFactoryBase
	{
		internal override IGridFilter CreateFilter(DataGridViewColumn column, Type valueType)
		{
			return new CheckGridFilter(true);
		}
	}
}
