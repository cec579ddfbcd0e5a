using System.Windows.Forms;
using System;

namespace GridViewExtensions
{
	/// <summary>
	/// Provides a default interface to create filters that are based on <see cref="IGridFilter"/>.
	/// </summary>
	public interface IGridFilterFactory
	{
		/// <summary>
		/// Is invoked if any of the filter conditions have changed.
		/// </summary>
		event EventHandler Changed;

		/// <summary>
		/// Is invoked after a grid filter has been created.
		/// </summary>
		event GridFilterEventHandler GridFilterCreated;

		/// <summary>
		/// Is invoked before the grid filters are created.
		/// </summary>
		void BeginGridFilterCreation();

		/// <summary>
		/// Is invoked after the grid filters creation is completed.
		/// </summary>
		void EndGridFilterCreation();

		/// <summary>
		/// Creates an implementation of the <see cref="IGridFilter"/> interface based on the provided <see cref="DataGridViewColumn"/>.
		/// </summary>
		/// <param name="column">The column to create the grid filter for.</param>
		/// <returns>An implementation of the <see cref="IGridFilter"/> interface based on the provided <see cref="DataGridViewColumn"/>.</returns>
		IGridFilter CreateGridFilter(DataGridViewColumn column);
	}
}
