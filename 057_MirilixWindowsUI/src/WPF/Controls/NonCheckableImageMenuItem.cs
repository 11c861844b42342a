/*
 * A MenuItem subclass that adds an Image dependency property holding a DrawingBrush; the getter
 * returns null for any stored value that is not a DrawingBrush.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Mirilix.Windows.UI.WPF.Controls
{
  public class NonCheckableImageMenuItem : MenuItem
  {
    public static readonly DependencyProperty ImageProperty
      = DependencyProperty.Register(nameof(Image), typeof(DrawingBrush), typeof(NonCheckableImageMenuItem));

    public DrawingBrush Image {
      get => GetValue(ImageProperty) as DrawingBrush;
      set => SetValue(ImageProperty, value);
    }
  }
}
