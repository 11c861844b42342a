/*
 * Gives an adorned element only the inherited resize, rotate and move behavior, forwarding both
 * constructor arguments unchanged.
 */
using Mirilix.Stamp.StampElements;
using Rect = System.Windows.Rect;
using Size = System.Windows.Size;

using System.Windows;
using System.Windows.Controls.Primitives;

namespace Mirilix.Stamp.StampEditor2.Adorners
{
  class InkAdorner : ResizeRotateMoveAdorner
  {
    public InkAdorner(UIElement adornedElement, FrameworkElement parentCanvas)
      : base(adornedElement, parentCanvas)
    {
    }
  }
}
