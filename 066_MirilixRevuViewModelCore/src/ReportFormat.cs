using System;

namespace Mirilix.Revu.ViewModel.Core
{
  /// <summary>
  /// Supported export formats
  /// </summary>
  [Flags]
  public enum ReportFormat
  {
    /// <summary>
    /// Comma-Separated Value
    /// </summary>
    CSV = 1 << 0,

    /// <summary>
    /// Extended Markup Language
    /// </summary>
    XML = 1 << 1,

    /// <summary>
    /// Portable Document Format
    /// </summary>
    PDF = 1 << 2,
    
    /// <summary>
    /// Print
    /// </summary>
    PRINT = 1 << 3,

    /// <summary>
    /// Extended Markup Language which can be consumed directly into the cloud service.
    /// </summary>
    XMLTOBBCLOUD = 1 << 4
  }
}
