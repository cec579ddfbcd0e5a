namespace GridViewExtensions
{
	/// <summary>
	/// Defines the time when the filter refresh initially occurs.
	/// </summary>
	public enum RefreshMode
	{
		/// <summary>
		/// Defines that the filter list is updated when characters are entered.
		/// </summary>
		OnInput,

		/// <summary>
		/// Defines that the filter is resumed when the cell enters the editing mode.
		/// </summary>
		OnEnter,

		/// <summary>
		/// Defines that the filter is resumed when the cell leaves the editing mode.
		/// </summary>
		OnLeave,

		/// <summary>
		/// Defines that the filter is resumed when the cell enters or leaves the editing mode.
		/// </summary>
		OnEnterOrLeave,

		/// <summary>
		/// Defines that no initial refresh is made, only at input.
		/// </summary>
		Off
	}
}
