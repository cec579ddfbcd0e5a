namespace GridViewExtensions
{
  /// <summary>
  /// Specifies the available position of the filter for <see cref="DataGridViewEx"/> or <see cref="DataGridView"/>.
  /// </summary>
  public enum FilterPosition
  {
    /// <summary>
    /// The filter will be top of the grid.
    /// </summary>
    Top = 0,

    /// <summary>
    /// The filter will be bottom of the grid.
    /// </summary>
    Bottom = 1,

    /// <summary>
    /// No filter will be showing
    /// </summary>
    Off = 2
  }
}
