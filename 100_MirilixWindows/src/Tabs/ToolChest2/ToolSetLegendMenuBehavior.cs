using Mirilix.Windows.Support;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using Ink = System.Windows.Ink;
using Wf = System.Windows.Forms;
using Mirilix.Core.Utilities.Eventing;

namespace Mirilix.Windows.Tabs.ToolChest2
{
	/// <summary>
	/// Class used to support a sub-menu under the "Change Legend" menu item.
	/// It will display the currently defined legend items and display a menu item with a 
	/// checkmark next to the currently active item.
	/// If no legend items are available the legend menu item will be disabled.
	/// </summary>
	public class ToolSetLegendMenuBehavior
	{
		public static readonly DependencyProperty LegendBuildMenuProperty =
			DependencyProperty.RegisterAttached("LegendBuildMenu", typeof(bool), typeof(ToolSetLegendMenuBehavior),
				new FrameworkPropertyMetadata(false, LegendBuildMenuChanged));

		public static bool GetLegendBuildMenu(DependencyObject obj)
		{
			return (bool)obj.GetValue(LegendBuildMenuProperty);
		}

		public static void SetLegendBuildMenu(DependencyObject obj, bool val)
		{
			obj.SetValue(LegendBuildMenuProperty, val);
		}

		private static void LegendBuildMenuChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			if (obj is MenuItem mi)
			{
				// Throws unless the menu item's parent is a MenuItem. The handler is attached to
				// that parent's SubmenuOpened.
				var sc = (mi.Parent as MenuItem);
				sc.SubmenuOpened -= OnSubmenuOpened;
				if ((bool)e.NewValue)
					sc.SubmenuOpened += OnSubmenuOpened;
			}
		}

		private static void OnSubmenuOpened(object sender, RoutedEventArgs e)
		{
			if ((sender as MenuItem)?.FindName("ToolSetLegend") is MenuItem miLegend)
			{
				List<LegendMenuItem> legendMenuItems = (miLegend?.DataContext as AToolSetModel)?.GetDocumemtLegendMenuItems();
				// Rebuilt on every open. With no legend items, the existing children are left
				// unchanged.
				if (legendMenuItems?.Count > 0)
				{
					miLegend.Items.Clear();

					foreach (LegendMenuItem item in legendMenuItems)
					{
						MenuItem menuItem = new MenuItem();
						menuItem.Header = item.Title;
						// Each command captures its own item and menuItem, because foreach gives a
						// fresh variable per iteration.
						menuItem.Command = new RelayCommand<object>((o) => { item.EventClick(menuItem, null); });
						// Resolves against the item set as DataContext on the next line, so the
						// checkmark follows CheckState.
						menuItem.SetBinding(MenuItem.IsCheckedProperty, "CheckState");
						menuItem.DataContext = item;
						miLegend.Items.Add(menuItem);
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
