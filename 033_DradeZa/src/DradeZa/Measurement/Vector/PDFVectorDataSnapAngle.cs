using System.Linq;

using Mirilix.Common;
using Mirilix.Utilities;
using Mirilix.Collections;
using DradeZa.PDFGraphics.DrawObject;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.DrawImage;

namespace DradeZa.Measurement.Vector
{
	namespace Filters
	{

	}

  /// <summary>
  /// Specifies constraints that are applied when specifying the angle from a pt
  /// </summary>
  public enum PDFVectorDataSnapAngle
  {
    /// <summary>
    /// No constraint
    /// </summary>
    None,

    /// <summary>
    /// Snap angle to multiples of 90 degrees
    /// </summary>
    Degree0,

    /// <summary>
    /// Snap angle to multiples of 45 degrees
    /// </summary>
    Degree45,

    /// <summary>
    /// Snap angle to multiples of 90 degrees
    /// </summary>
    Degree90,

    /// <summary>
    /// Snap angle to multiples of -45 degrees
    /// </summary>
    DegreeMinus45
  }

}
