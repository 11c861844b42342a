/*
 * A ComboBox subclass that only adds two dependency properties, an arbitrary PopupContent object
 * and a DrawingBrush Image, for templates or bindings to read. It defines no behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Mirilix.Windows.UI.WPF.Controls {
    public class ImagePopupButton : ComboBox {
        public static readonly DependencyProperty PopupContentProperty =
            DependencyProperty.Register("PopupContent", typeof(object), typeof(ImagePopupButton), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty ImageProperty =
            DependencyProperty.Register("Image", typeof(DrawingBrush), typeof(ImagePopupButton));

        public object PopupContent {
            get => GetValue(PopupContentProperty);
            set => SetValue(PopupContentProperty, value);
        }

        public DrawingBrush Image {
            get => GetValue(ImageProperty) as DrawingBrush;
            set => SetValue(ImageProperty, value);
        }
    }
}
