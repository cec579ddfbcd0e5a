using System;
using System.Windows.Forms;

namespace GridViewExtensions.GridFilterFactories
{
	/// <summary>
	/// Common part of the factories: the events and the creation for a column of a known value
	/// type.
	/// </summary>
	public abstract class GridFilterFactoryBase : IGridFilterFactory
	{
		public event EventHandler Changed;

		public event GridFilterEventHandler GridFilterCreated;

		public virtual void BeginGridFilterCreation()
		{
		}

		public virtual void EndGridFilterCreation()
		{
		}

		public IGridFilter CreateGridFilter(DataGridViewColumn column)
		{
			GridFilterEventArgs args = new GridFilterEventArgs(column, CreateFilter(column, GridDataSource.GetValueType(column)));
			if (GridFilterCreated != null)
			{
				GridFilterCreated(this, args);
			}
			return args.GridFilter;
		}

		internal abstract IGridFilter CreateFilter(DataGridViewColumn column, Type valueType);

		/// <summary>
		/// Tells the grid that filters made now would differ, so it makes them again.
		/// </summary>
		protected void OnChanged()
		{
			if (Changed != null)
			{
				Changed(this, EventArgs.Empty);
			}
		}
	}
}
