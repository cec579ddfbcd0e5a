namespace GridViewExtensions.GridFilters.EnumerationSources
{
	/// <summary>
	/// Defines the methods used to configure enumeration sources.
	/// </summary>
	public interface IEnumerationSource
	{
		/// <summary>
		/// Gets all values of the source.
		/// </summary>
		object[] AllValues { get; }

		/// <summary>
		/// Gets the filter from a value.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>The filter that represents the value.</returns>
		string GetFilterFromValue(object value);

		/// <summary>
		/// Gets the value from a filter.
		/// </summary>
		/// <param name="filter">A filter which represents a value.</param>
		/// <returns>The value that is represented by the filter.</returns>
		object GetValueFromFilter(string filter);
	}
}
