using System;

namespace DradeZa.OptionalContent
{
  /// <summary>
  /// An optional content group
  /// </summary>
  public interface IOCGroup
  {
    /// <summary>
    /// Whether the group is on
    /// </summary>
    bool On { get; }
  }

  /// <summary>
  /// Optional content event types
  /// </summary>
  public enum OCEventTypeEnum
  {
    /// <summary>
    /// View
    /// </summary>
    View = 0,

    /// <summary>
    /// Print
    /// </summary>
    Print = 1,

    /// <summary>
    /// Export
    /// </summary>
    Export = 2
  }

  /// <summary>
  /// Optional content intents
  /// </summary>
  [Flags]
  public enum OCIntentEnum
  {
    /// <summary>
    /// None
    /// </summary>
    None = 0,

    /// <summary>
    /// View
    /// </summary>
    View = 0x1,

    /// <summary>
    /// Design
    /// </summary>
    Design = 0x2,

    /// <summary>
    /// All
    /// </summary>
    All = 0x4
  }

  /// <summary>
  /// Which pages optional content is listed for
  /// </summary>
  public enum OCListModeEnum
  {
    /// <summary>
    /// All pages
    /// </summary>
    AllPages = 0,

    /// <summary>
    /// Visible pages
    /// </summary>
    VisiblePages = 1
  }

  /// <summary>
  /// Optional content overrides
  /// </summary>
  public enum OCOverrideEnum
  {
    /// <summary>
    /// None
    /// </summary>
    None = 0,

    /// <summary>
    /// Print
    /// </summary>
    Print = 1,

    /// <summary>
    /// Export
    /// </summary>
    Export = 2,

    /// <summary>
    /// All
    /// </summary>
    All = 3
  }

  /// <summary>
  /// Optional content states
  /// </summary>
  public enum OCStateEnum
  {
    /// <summary>
    /// On
    /// </summary>
    ON = 0,

    /// <summary>
    /// Off
    /// </summary>
    OFF = 1,

    /// <summary>
    /// Unchanged
    /// </summary>
    Unchanged = 2
  }
}
