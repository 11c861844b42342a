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
    XMLTOBBCLOUD = 1 << 4,

    /// <summary>
    /// The spaces cover sheet of a markup summary
    /// </summary>
    Spaces = 1 << 5,

    /// <summary>
    /// Excel workbook
    /// </summary>
    Excel = 1 << 6,

    /// <summary>
    /// Web page
    /// </summary>
    HTML = 1 << 7,

    /// <summary>
    /// The outputs of a markup summary
    /// </summary>
    MarkupList = CSV | XML | PDF | PRINT | Excel | Spaces
  }
}
