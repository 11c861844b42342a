/*
 * Adds to the standard resize, rotate and move handles a double-click on the move thumb that gives
 * keyboard focus to the adorned element and marks the click handled so it goes no further.
 */
using Mirilix.Stamp.StampElements;
using Rect = System.Windows.Rect;
using Size = System.Windows.Size;
using System.Windows.Input;

using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;

namespace Mirilix.Stamp.StampEditor2.Adorners
{
  public class TextBoxAdorner : ResizeRotateMoveAdorner
  {
    public TextBoxAdorner(FrameworkElement adornedElement, FrameworkElement parentCanvas) : 
      base(adornedElement, parentCanvas)
    {
      m_moveThumb.MouseDoubleClick += m_moveThumb_MouseDoubleClick;
    }

    void m_moveThumb_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      AdornedElement.Focus();
      e.Handled = true;
    }
  }
}
