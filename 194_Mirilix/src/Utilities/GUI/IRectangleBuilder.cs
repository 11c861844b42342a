/*
 * Mutable float rectangle contract: offsets and per-edge extensions change it in place, and
 * corners and size read it back. GetRectangleF snapshots it, and GetCenteredRectangleF returns a
 * rectangle of the given size.
 */
using System.Drawing;

namespace Mirilix.Utilities.GUI
{
  public interface IRectangleBuilder
  {
    void Offset(float dx, float dy);
    void Offset(PointF offset);
    void ExtendRight(float dx);
    void ExtendLeft(float dx);
    void ExtendTop(float dy);
    void ExtendBottom(float dy);
    void Inflate(float dx, float dy);
    RectangleF GetRectangleF();

    PointF TopLeft { get; }
    PointF TopRight { get; }
    PointF BottomLeft { get; }
    PointF BottomRight { get; }

    float Width { get; set; }

    float Height { get; set; }

    RectangleF GetCenteredRectangleF(SizeF size);
  }
}
