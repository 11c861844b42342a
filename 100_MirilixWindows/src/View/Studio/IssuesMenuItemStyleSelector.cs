/*
 * Gives RefreshIssuesMenuItemViewModel items, subclasses included, the Refresh style, and every
 * other item, null included, the Default style; an unset style yields null.
 */
using Mirilix.Revu.ViewModel.Core.Studio.Issues.MenuItems;
using System.Windows;
using System.Windows.Controls;

namespace Mirilix.Windows.View.Studio
{
    public class IssuesMenuItemStyleSelector : StyleSelector
    {
        public Style Default { get; set; }

        public Style Refresh { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (item is RefreshIssuesMenuItemViewModel)
            {
                return Refresh;
            }
            return Default;
        }
    }
}
