namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
  /// <summary>
  /// The buttons shown on an alert.
  /// </summary>
  public enum AlertButtons
  {
    /// <summary>
    /// An Ok button.
    /// </summary>
    Ok = 0,

    /// <summary>
    /// Ok and Cancel buttons.
    /// </summary>
    OkCancel = 1,

    /// <summary>
    /// Yes and No buttons.
    /// </summary>
    YesNo = 2,

    /// <summary>
    /// Yes, No and Cancel buttons.
    /// </summary>
    YesNoCancel = 3
  }

  /// <summary>
  /// The icon shown on an alert.
  /// </summary>
  public enum AlertIcons
  {
    /// <summary>
    /// An information icon.
    /// </summary>
    Information = 0,

    /// <summary>
    /// A warning icon.
    /// </summary>
    Warning = 1,

    /// <summary>
    /// An error icon.
    /// </summary>
    Error = 2,

    /// <summary>
    /// A question icon.
    /// </summary>
    Question = 3,

    /// <summary>
    /// No icon.
    /// </summary>
    None = 4,

    /// <summary>
    /// The product's own icon.
    /// </summary>
    Mirilix = 5,

    /// <summary>
    /// A question icon in the orange of a caution; shown as the question icon.
    /// </summary>
    OrangeQuestion = 6,

    /// <summary>
    /// An announcement; no icon of its own.
    /// </summary>
    Announce = 7,

    /// <summary>
    /// A blank space where the icon would stand.
    /// </summary>
    Blank = 8,

    /// <summary>
    /// A notice that asks the user to confirm a choice; no icon of its own.
    /// </summary>
    Notify = 9
  }
}
