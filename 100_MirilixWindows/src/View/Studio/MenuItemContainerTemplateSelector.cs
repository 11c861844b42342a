/*
 * Container template selector for menus that gives menu-item view models the MenuItem template and
 * null items the Separator template.
 */
using System.Windows;
using System.Windows.Controls;

using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Windows.View.Studio
{
    public class MenuItemContainerTemplateSelector : ItemContainerTemplateSelector
    {
        public ItemContainerTemplate MenuItem { get; set; }

        public ItemContainerTemplate Separator { get; set; }

        public override DataTemplate SelectTemplate(object item, ItemsControl parentItemsControl)
        {
            if (item is IMenuItemViewModel)
            {
                return MenuItem;
            }

            // A null entry in the items list is how a separator is represented here.
            if (item == null)
            {
                return Separator;
            }

            // Any other non-null item gets no template from this selector.
            return null;
        }
    }
}
