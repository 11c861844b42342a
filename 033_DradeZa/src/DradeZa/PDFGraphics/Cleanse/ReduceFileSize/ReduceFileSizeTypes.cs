using System;
using System.Collections.Generic;

using Mirilix.Framework.Support.Batch;

namespace DradeZa.PDFGraphics.Cleanse.ReduceFileSize
{
  /// <summary>
  /// Supplies the list of batch document items
  /// </summary>
  public delegate List<BatchDocumentItem> GetBatchDocumentItemListHandeler();

  /// <summary>
  /// Image quality levels
  /// </summary>
  public enum ImageQualityLevel
  {
    /// <summary>
    /// None
    /// </summary>
    None = -1,

    /// <summary>
    /// Low
    /// </summary>
    Low = 0,

    /// <summary>
    /// Medium
    /// </summary>
    Medium = 1,

    /// <summary>
    /// High
    /// </summary>
    High = 2
  }

  /// <summary>
  /// Progress stages
  /// </summary>
  public enum ProgressType
  {
    /// <summary>
    /// Analyzing
    /// </summary>
    Analyzing = 0,

    /// <summary>
    /// Reducing
    /// </summary>
    Reducing = 1,

    /// <summary>
    /// Batch analyzing
    /// </summary>
    BatchAnalyzing = 2,

    /// <summary>
    /// Batch reducing
    /// </summary>
    BatchReducing = 3
  }

  /// <summary>
  /// Color depth reduction options
  /// </summary>
  public enum ReduceColorDepthEnum
  {
    /// <summary>
    /// No change
    /// </summary>
    NoChange = -1,

    /// <summary>
    /// 8 bit color
    /// </summary>
    Color8Bit = 0,

    /// <summary>
    /// Grayscale
    /// </summary>
    Grayscale = 1,

    /// <summary>
    /// Monochrome
    /// </summary>
    Monochrome = 2,

    /// <summary>
    /// Full color
    /// </summary>
    FullColor = 3
  }

  /// <summary>
  /// Image formats used when reducing
  /// </summary>
  public enum ReduceImageFormat
  {
    /// <summary>
    /// No change
    /// </summary>
    NoChange = -1,

    /// <summary>
    /// PNG
    /// </summary>
    PNG = 0,

    /// <summary>
    /// JPEG
    /// </summary>
    JPEG = 1,

    /// <summary>
    /// JPEG2000
    /// </summary>
    JPEG2000 = 2,

    /// <summary>
    /// Monochrome TIFF
    /// </summary>
    MonochromeTiff = 3,

    /// <summary>
    /// JBIG2
    /// </summary>
    JBIG2 = 4
  }

  /// <summary>
  /// Font resource kinds
  /// </summary>
  internal enum ResourceFontType
  {
    /// <summary>
    /// Values 0 to 2; Other covers fonts that are neither embedded nor subsetted, so every font
    /// resource falls into exactly one kind.
    /// </summary>
    Embedded = 0,
    Subsetted = 1,
    Other = 2
  }

  /// <summary>
  /// Resource item kinds
  /// </summary>
  internal enum ResourceItemType
  {
    /// <summary>
    /// Lower-case names are used as they stand; values 0 to 4 are fixed, so reordering them would
    /// change stored numbers.
    /// </summary>
    font = 0,
    xobj = 1,
    image = 2,
    gs = 3,
    colorspace = 4
  }
}
