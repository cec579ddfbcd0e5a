namespace GridViewExtensions
{
	/// <summary>
	/// Specifies the available logical operators that may be used to combine filter conditions.
	/// </summary>
	public enum LogicalOperators
	{
		/// <summary>
		/// The logical "and"
		/// </summary>
		And,

		/// <summary>
		/// The logical "or".
		/// </summary>
		Or,
	}
}
