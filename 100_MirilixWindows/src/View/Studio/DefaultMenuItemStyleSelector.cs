/*
 * Style selector that returns its Default style for every item, whatever the item or container.
 */
using System.Windows;
using System.Windows.Controls;

namespace Mirilix.Windows.View.Studio
{
    public class DefaultMenuItemStyleSelector : StyleSelector
    {
        public Style Default { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            return Default;
        }
    }
}
