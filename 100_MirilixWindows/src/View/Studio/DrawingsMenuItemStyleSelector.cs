/*
 * Picks a style for each drawings menu item. Items of the refresh menu item type get the Refresh
 * style, and every other item, null included, gets Default. Both styles are plain settable
 * properties, so one left unset makes SelectStyle return null for those items.
 */
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Studio.Drawings;
using Mirilix.Revu.ViewModel.Core.Studio.Drawings.MenuItems;
using Mirilix.Studio.Client.SDK;
using Mirilix.Types;
using Mirilix.Windows.PDF;
using Mirilix.Windows.Support;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.Studio;
using Mirilix.Windows.Printing;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input;
using Mirilix.Xaml.Behaviors;
using System.Collections.Concurrent;
using System.Drawing.Printing;
using System.Windows;
using System.Windows.Controls;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Windows;
using Mirilix.Studio.Client;
using Mirilix.Core.Framework;

namespace Mirilix.Windows.View.Studio
{
    public class DrawingsMenuItemStyleSelector : StyleSelector
    {
        public Style Default { get; set; }

        public Style Refresh { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            // The is test also matches subclasses of RefreshDrawingsMenuItemViewModel, so they get
            // the Refresh style too.
            if (item is RefreshDrawingsMenuItemViewModel)
            {
                return Refresh;
            }
            return Default;
        }
    }
}
