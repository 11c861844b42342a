/*
 * Pairs a 3D position with a color; constructors that take a position set it and take the color as
 * a BBColor4, as an Int32 passed to BBColor4, or as black.
 */
using System;

namespace Mirilix.Core.NORTEVEX.Meshing
{
  /// <summary>
  /// Simple Position and Color container
  /// </summary>
  public class PositionColor
  {
    /// <summary>
    /// Leaves Position and Color at their default values until the setters are used.
    /// </summary>
    public PositionColor()
    {

    }

    public PositionColor(BBVector3 pPosition)
    {
      Position = pPosition;
      // Position-only callers get black rather than an unset color.
      Color = BBColor4.Black;
    }

    public PositionColor(BBVector3 pPosition, Int32 pColor)
    {
      Position = pPosition;
      Color = new BBColor4(pColor);
    }

    public PositionColor(BBVector3 pPosition, BBColor4 pColor)
    {
      Position = pPosition;
      Color = pColor;
    }

    public override string ToString()
    {
      return "Position: " + Position + ", Color: " + Color;
    }

    public BBVector3 Position { get; set; }
    public BBColor4 Color { get; set; }
  }
}
