using Mirilix.NORTEVEX;
using SharpDX;

namespace Mirilix.Framework.View.BB3D.Renderers.RSharpDX
{
  /// <summary>
  /// The basic geometry type for <see cref="SharpDXRenderer"/>
  /// </summary>
  public struct SharpDXPositionColored
  {
    /// <summary>
    /// Stride = 28
    /// </summary>
    public const int Stride = 4 * (3 + 4);

    /// <summary>
    /// The points position
    /// </summary>
    public SharpDX.Vector3 Position;

    /// <summary>
    /// The point's diffuse color
    /// </summary>
    public SharpDX.Color4 DiffuseColor;

    private static SharpDX.Color4 Convert(BBColor4 pConvertedColor)
    {
      return new SharpDX.Color4(pConvertedColor.Red, pConvertedColor.Green, pConvertedColor.Blue, pConvertedColor.Alpha);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SharpDXPositionColored"/> struct
    /// </summary>
    /// <param name="pPosition">The position</param>
    public SharpDXPositionColored(Vector3 pPosition)
    {
      Position = pPosition;
      // The default colour is opaque black.
      DiffuseColor = SharpDX.Color4.Black;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SharpDXPositionColored"/> struct
    /// using an unsigned integer color value.
    /// </summary>
    /// <param name="pPosition">The position</param>
    /// <param name="pColor">The color</param>
    public SharpDXPositionColored(Vector3 pPosition, int pColor)
    {
      Position = pPosition;
      // The int colour is unpacked by BBColor4, then copied channel by channel.
      DiffuseColor = Convert(new BBColor4(pColor));
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SharpDXPositionColored"/> struct
    /// using an unsigned integer color value.
    /// </summary>
    /// <param name="pPosition">The position</param>
    /// <param name="pColor">The color</param>
    public SharpDXPositionColored(BBVector3 pPosition, int pColor)
    {
      // Double-precision coordinates are narrowed to float, so large or very precise values lose
      // precision.
      Position = new Vector3((float)pPosition.X, (float)pPosition.Y, (float)pPosition.Z);
      DiffuseColor = Convert(new BBColor4(pColor));
    }
    public SharpDXPositionColored(BBVector3 pPosition, BBColor4 pColor)
    {
      Position = new Vector3((float)pPosition.X, (float)pPosition.Y, (float)pPosition.Z);
      DiffuseColor = Convert(pColor);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SharpDXPositionColored"/> struct
    /// </summary>
    /// <param name="pPosition">The position</param>
    /// <param name="pColor">The color</param>
    public SharpDXPositionColored(Vector3 pPosition, Color4 pColor)
    {
      Position = pPosition;
      DiffuseColor = pColor;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SharpDXPositionColored"/> struct
    /// </summary>
    /// <param name="pPosition">The position</param>
    /// <param name="pColor">The color</param>
    public SharpDXPositionColored(Vector3 pPosition, System.Drawing.Color pColor)
    {
      Position = pPosition;
      DiffuseColor = Convert(new BBColor4(pColor));
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SharpDXPositionColored"/> struct using a <see cref="PositionColored"/>
    /// </summary>
    /// <param name="pPC">The PC.</param>
    public SharpDXPositionColored(PositionColored pPC)
    {
      Position = SharpDXRenderer.Convert(pPC.Position);
      DiffuseColor = Convert(new BBColor4(pPC.DiffuseColor));
    }

    /// <summary>
    /// Finds the bounding box of the list of SharpDX positions.
    /// </summary>
    /// <param name="pPositions">The list of position</param>
    /// <returns>The bounding box</returns>
    internal static SharpDX.BoundingBox Bounds(SharpDXPositionColored[] pPositions)
    {
      var min = pPositions[0].Position;
      var max = min;

      foreach (var p in pPositions)
      {
        var pos = p.Position;

        if (min.X > pos.X)
          min.X = pos.X;
        if (min.Y > pos.Y)
          min.Y = pos.Y;
        if (min.Z > pos.Z)
          min.Z = pos.Z;

        if (max.X < pos.X)
          max.X = pos.X;
        if (max.Y < pos.Y)
          max.Y = pos.Y;
        if (max.Z < pos.Z)
          max.Z = pos.Z;
      }

      return new BoundingBox(min, max);
    }

    /// <summary>
    /// Returns a <see cref="System.String"/> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String" /> that represents this instance.
    /// </returns>
    public override string ToString()
    {
      return
        "P: " + Position +
        "  C: " + DiffuseColor;
    }
  }
}
