using System;
using System.Drawing;
using System.Text;
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization.Formatters.Binary;

using Mirilix.Collections;
using Mirilix.Utilities;
using DradeZa.ObjectCaching;
using Mirilix.Common;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;

namespace DradeZa.PDFTypes
{
  /// <summary>
  /// Enum to indicate the image encoding compression scheme used
  /// </summary>
  public enum ImageTypeEnum
  {
    /// <summary>
    /// Unknown encoding scheme
    /// </summary>
    None,
    /// <summary>
    /// BitmapImage
    /// </summary>
    Bitmap,
    /// <summary>
    /// JPeg Encoding
    /// </summary>
    JPEG,
    /// <summary>
    /// Jpeg2000 Encoding
    /// </summary>
    JPEG2000,
    /// <summary>
    /// MonoColor Encoding
    /// </summary>
    BitmapMono,
    /// <summary>
    /// Tiff Encoding
    /// </summary>
    Bitmap_TIFF,
    /// <summary>
    /// Png Encoding
    /// </summary>
    Bitmap_PNG,
    /// <summary>
    /// Zip Encoding
    /// </summary>
    Bitmap_ZIP,
    /// <summary>
    /// Jbig2 Encoding
    /// </summary>
    JBIG2
  }

  /// <summary>
  /// How a PDF string is encoded
  /// </summary>
  public enum PDFStringEncodeEnum : byte
  {
    /// <summary>
    /// No encoding
    /// </summary>
    NONE = 0,
    /// <summary>
    /// Hexadecimal encoding
    /// </summary>
    HEX = 1,
    /// <summary>
    /// Literal encoding
    /// </summary>
    NORMAL = 2
  }
}
