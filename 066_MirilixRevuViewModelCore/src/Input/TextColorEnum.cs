namespace Mirilix.Revu.ViewModel.Core.Input
{
  /// <summary>
  /// An enum representing colors of TextField text
  /// </summary>
  public enum TextColorEnum
  {
    /// <summary>
    /// The default color.
    /// </summary>
    Default,

    /// <summary>
    /// Red TextField Text.
    /// </summary>
    Red,

    /// <summary>
    /// Blue Text.
    /// </summary>
    Blue,

    /// <summary>
    /// Black text (the theme's primary text colour where the view has no black of its own).
    /// </summary>
    Black
  }
}
