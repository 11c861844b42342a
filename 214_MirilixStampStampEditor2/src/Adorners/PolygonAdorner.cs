/*
 * Binds the shared vertex editing to a Polygon element by forwarding each point write, index for
 * index, to the adorned path's own SetPointAtIndex.
 */
using Mirilix.Stamp.StampElements;
using System.Windows.Controls;
using Rect = System.Windows.Rect;
using Size = System.Windows.Size;
using System.Windows.Controls.Primitives;

namespace Mirilix.Stamp.StampEditor2.Adorners
{
  class PolygonAdorner : APolyBaseAdorner
  {
    public PolygonAdorner(System.Windows.Shapes.Polygon adornedElement, Canvas parentCanvas)
      : base(adornedElement, parentCanvas)
    {
    }

    protected override void setPointAtIndex(System.Windows.Point value, int i)
    {
      AdornedPathElement.SetPointAtIndex(value, i);
    }
  }
}
