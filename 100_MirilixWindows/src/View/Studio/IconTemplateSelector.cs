/*
 * Picks a data template for an icon by its runtime type: one template for a DrawingBrush and
 * another for a string.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Mirilix.Windows.View.Studio
{
    public class IconTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DrawingBrushTemplate { get; set; }

        public DataTemplate StringTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is DrawingBrush)
            {
                return DrawingBrushTemplate;
            }

            if (item is string)
            {
                return StringTemplate;
            }

            // Any other icon type, including null, gets no template from this selector.
            return null;
        }
    }
}
