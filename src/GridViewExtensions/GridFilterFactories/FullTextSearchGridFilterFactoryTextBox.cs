using System;
using System.Windows.Forms;
using GridViewExtensions.GridFilters;

namespace GridViewExtensions.GridFilterFactories
{
	/// <summary>
	/// A search box that is also a filter factory: each column gets a filter that keeps the rows
	/// whose value contains the box's text; combined with OR they search all columns.
	/// </summary>
	public class FullTextSearchGridFilterFactoryTextBox : TextBox, IGridFilterFactory
	{
		public event EventHandler Changed;

		public event GridFilterEventHandler GridFilterCreated;

		public void BeginGridFilterCreation()
		{
		}

		public void EndGridFilterCreation()
		{
		}

		public IGridFilter CreateGridFilter(DataGridViewColumn column)
		{
			GridFilterEventArgs args = new GridFilterEventArgs(column, new FullTextGridFilter(this, GridDataSource.GetValueType(column)));
			if (GridFilterCreated != null)
			{
				GridFilterCreated(this, args);
			}
			return args.GridFilter;
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			if (Changed != null)
			{
				Changed(this, EventArgs.Empty);
			}
		}
	}
}
