/*
 * Binds the shared vertex editing to any framework element by forwarding each point write, index
 * for index, to the adorned path's own SetPointAtIndex method.
 */
using Mirilix.Stamp.StampElements;
using Rect = System.Windows.Rect;
using Size = System.Windows.Size;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;

namespace Mirilix.Stamp.StampEditor2.Adorners
{
  public class PolylineAdorner : APolyBaseAdorner
  {
    public PolylineAdorner(FrameworkElement adornedElement, FrameworkElement parentCanvas)
      : base(adornedElement, parentCanvas)
    {
    }

    protected override void setPointAtIndex(System.Windows.Point value, int i)
    {
      AdornedPathElement.SetPointAtIndex(value, i);
    }

  }
}
