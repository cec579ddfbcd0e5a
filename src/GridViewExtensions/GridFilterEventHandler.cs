namespace GridViewExtensions
{
	/// <summary>
	/// Used for events concerning <see cref="IGridFilter"/> objects.
	/// </summary>
	public delegate void GridFilterEventHandler(object sender, GridFilterEventArgs args);

}
