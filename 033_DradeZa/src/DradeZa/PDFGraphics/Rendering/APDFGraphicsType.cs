using System;

namespace DradeZa.PDFGraphics.Rendering
{
  /// <summary>
  /// Purpose of a PDF graphics surface
  /// </summary>
  [Flags]
  public enum APDFGraphicsType
  {
    /// <summary>
    /// Normal
    /// </summary>
    Normal = 0,

    /// <summary>
    /// Print
    /// </summary>
    Print = 1,

    /// <summary>
    /// Print preview only
    /// </summary>
    PrintPreviewOnly = 2,

    /// <summary>
    /// Print and preview
    /// </summary>
    PrintAndPreview = 3,

    /// <summary>
    /// Print alpha test
    /// </summary>
    PrintAlphaTest = 4,

    /// <summary>
    /// Print and alpha test
    /// </summary>
    PrintAndAlphaTest = 5,

    /// <summary>
    /// Thumbnail
    /// </summary>
    Thumbnail = 8
  }
}
