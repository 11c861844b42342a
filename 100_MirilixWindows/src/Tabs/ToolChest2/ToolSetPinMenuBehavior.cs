/*
 * Fills a "pin to toolbar" submenu each time its parent menu opens, when the attached PinBuildMenu
 * flag is true on a menu item. On opening it reads the tool set from the ToolSetPin item's
 * DataContext, asks the toolbar manager for toolbars matching the tool set's KeyID, and rebuilds
 * the submenu as a new-toolbar entry, a separator, then one checkable entry per toolbar.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Mirilix.Core.Utilities.Eventing;

namespace Mirilix.Windows.Tabs.ToolChest2
{
	class ToolSetPinMenuBehavior
	{
		public static readonly DependencyProperty PinBuildMenuProperty =
			DependencyProperty.RegisterAttached("PinBuildMenu", typeof(bool), typeof(ToolSetPinMenuBehavior),
				new FrameworkPropertyMetadata(false, PinBuildMenuChanged));

		public static bool GetPinBuildMenu(DependencyObject obj)
		{
			return (bool)obj.GetValue(PinBuildMenuProperty);
		}

		public static void SetPinBuildMenu(DependencyObject obj, bool val)
		{
			obj.SetValue(PinBuildMenuProperty, val);
		}

		private static void PinBuildMenuChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			if (obj is MenuItem mi)
			{
				// Only hooked when the menu item's parent is a MenuItem.
				var sc = (mi.Parent as MenuItem);
				if (sc == null) return;
				sc.SubmenuOpened -= OnSubmenuOpened;
				if ((bool)e.NewValue)
					sc.SubmenuOpened += OnSubmenuOpened;
			}
		}

		private static void OnSubmenuOpened(object sender, RoutedEventArgs e)
		{
			if ((sender as MenuItem)?.FindName("ToolSetPin") is MenuItem miPin)
			{
				var toolSet = miPin?.DataContext as AToolSetModel;
				if (toolSet == null) return;
				var pinned = Revu.Application.ToolbarManager.GetToolBarsItems(toolSet.KeyID);
				// A null or empty result leaves the submenu's existing items as they are.
				if (pinned != null && pinned.Length > 0)
				{
					miPin.Items.Clear();
					var newToolbarHeader = Core.Localization.CoreLoc.Translated.StrNewToolbar;
					var newMenuItem = new MenuItem();
					newMenuItem.Header = newToolbarHeader;
					// The lambda captures newMenuItem so PinEvent receives that menu item as its
					// sender.
					newMenuItem.Command = new RelayCommand<object>((o) => { Revu.Application.ToolbarManager.PinEvent(newMenuItem, null); });
					miPin.Items.Add(newMenuItem);
					miPin.Items.Add(new Separator());

					foreach (var item in pinned)
					{
						var menuItem = new MenuItem();
						menuItem.Header = item.Toolbar.ToolStrip.Text;
						menuItem.Command = new RelayCommand<object>((o) => { item.EventHandler(menuItem, null); });
						// IsChecked binds to the toolbar item, which becomes the entry's
						// DataContext on the next line.
						menuItem.SetBinding(MenuItem.IsCheckedProperty, "IsChecked");
						menuItem.DataContext = item;
						// FeatureKey is set again on every opening, tying the toolbar item to this
						// tool set's KeyID.
						item.FeatureKey = toolSet.KeyID;
						miPin.Items.Add(menuItem);
					}
				}
			}
		}

		private static AToolSetItemModel GetDataContextFrom(object pSender)
		{
			if (pSender is FrameworkElement fe)
			{
				return fe.DataContext as AToolSetItemModel;
			}
			return null;
		}
	}
}
