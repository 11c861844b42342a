using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization.Formatters.Binary;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics;
using Mirilix.Common;
using Mirilix.Utilities;
using System.Drawing.Drawing2D;

namespace DradeZa.PDFGraphics.Rendering
{
  /// <summary>
  /// An enumeration of standard PDF graphics colors.
  /// </summary>
  public enum PDFColors
  {
    /// <summary>
    /// White.
    /// </summary>
    White,
    /// <summary>
    /// Black.
    /// </summary>
    Black,
    /// <summary>
    /// Gray.
    /// </summary>
    Gray,
    /// <summary>
    /// LightGray.
    /// </summary>
    LightGray,
    /// <summary>
    /// DarkGray.
    /// </summary>
    DarkGray,
    /// <summary>
    /// Red.
    /// </summary>
    Red,
    /// <summary>
    /// Green.
    /// </summary>
    Green,
    /// <summary>
    /// Blue.
    /// </summary>
    Blue,
    /// <summary>
    /// DarkBlue.
    /// </summary>
    DarkBlue,
    /// <summary>
    /// Cyan.
    /// </summary>
    Cyan,
    /// <summary>
    /// Magenta.
    /// </summary>
    Magenta,
    /// <summary>
    /// Yellow.
    /// </summary>
    Yellow,
    /// <summary>
    /// AliceBlue.
    /// </summary>
    AliceBlue,
    /// <summary>
    /// Transparent.
    /// </summary>
    Transparent,
    /// <summary>
    /// Window.
    /// </summary>
    Window,
    /// <summary>
    /// Control.
    /// </summary>
    Control,
    /// <summary>
    /// ControlDark.
    /// </summary>
    ControlDark,
    /// <summary>
    /// BB_BLUE10.
    /// </summary>
    BB_BLUE10,
    /// <summary>
    /// BB_SELECT.
    /// </summary>
    BB_SELECT,
    /// <summary>
    /// BB_SELECT_LIGHT.
    /// </summary>
    BB_SELECT_LIGHT,
    /// <summary>
    /// BB_TableForeColor.
    /// </summary>
    BB_TableForeColor,
    /// <summary>
    /// BB_TableControlDarkDark.
    /// </summary>
    BB_TableControlDarkDark
  }

}
