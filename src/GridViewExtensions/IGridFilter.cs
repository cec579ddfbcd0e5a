using System.Windows.Forms;
using System;

namespace GridViewExtensions
{
	/// <summary>
	/// Provides the means to control the behavior of filter controls.
	/// </summary>
	public interface IGridFilter : IDisposable
	{
		/// <summary>
		/// Is invoked if any of the filter conditions have changed.
		/// </summary>
		event EventHandler Changed;

		/// <summary>
		/// Gets the <see cref="Control"/> that is responsible to implement the filter interaction.
		/// </summary>
		Control FilterControl { get; }

		/// <summary>
		/// Gets whether a filter is applied.
		/// </summary>
		bool HasFilter { get; }

		/// <summary>
		/// Gets or sets if the filter has to be placed within the header cell manually.
		/// </summary>
		bool UseCustomFilterPlacement { get; set; }

		/// <summary>
		/// Gets the combined filter expression.
		/// </summary>
		/// <param name="columnName">The name of the column that will be part of the filter expression.</param>
		/// <returns>The combined filter expression.</returns>
		string GetFilter(string columnName);

		/// <summary>
		/// Sets the filter expression.
		/// </summary>
		/// <param name="filter">The expression that reflects the filter settings.</param>
		void SetFilter(string filter);

		/// <summary>
		/// Resets the state of the internal filter controls to the initial state.
		/// </summary>
		void Clear();
	}
}
