/*
 * A ComboBox subclass that adds two untyped dependency properties, PopupContent and Header, with
 * default metadata. The class reads neither of them, so they take effect only where a template,
 * style or binding uses them.
 */
using System.Windows;
using System.Windows.Controls;

namespace Mirilix.Windows.UI.WPF.Controls
{
    public class PopupButton : ComboBox
    {
        public static readonly DependencyProperty PopupContentProperty 
            = DependencyProperty.Register(nameof(PopupContent), typeof(object), typeof(PopupButton),
            new FrameworkPropertyMetadata());

        public static readonly DependencyProperty HeaderProperty 
            = DependencyProperty.Register(nameof(Header), typeof(object), typeof(PopupButton));

        public object PopupContent 
        { 
            get => GetValue(PopupContentProperty); 
            set => SetValue(PopupContentProperty, value); 
        }

        public object Header
        {
            get => GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value); 
        }
    }
}
