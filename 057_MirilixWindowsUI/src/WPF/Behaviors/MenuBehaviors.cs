/*
 * An attached boolean on a MenuItem makes every Click flip the item's IsChecked value. It behaves
 * like a check box item, with the flip done here on each click.
 */
using System.Windows;
using System.Windows.Controls;

namespace Mirilix.Windows.UI.WPF.Behaviors
{
	public class MenuBehaviors
	{
		/// <summary>
		/// Can be used to make clicks on reactive on MenuItems of a type checkBox (flips the isChecked value)
		/// </summary>
		public static readonly DependencyProperty MenuItemToggleIsCheckedProperty = DependencyProperty.RegisterAttached("MenuItemToggle", typeof(bool), typeof(MenuBehaviors), new PropertyMetadata(false, OnMenuItemToggleCheckState));

		public static bool GetMenuItemToggle(DependencyObject obj) => (bool)obj.GetValue(MenuItemToggleIsCheckedProperty);
		public static void SetMenuItemToggle(DependencyObject obj, bool value) => obj.SetValue(MenuItemToggleIsCheckedProperty, value);

		public static void OnMenuItemToggleCheckState(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			if (sender is MenuItem m)
			{
				// Detaching before attaching keeps at most one Click handler per item. Setting the
				// value to false leaves the handler detached.
				m.Click -= MenuItemClick;

				if ((bool)e.NewValue)
				{
					m.Click += MenuItemClick;
				}
			}
		}

		private static void MenuItemClick(object sender, RoutedEventArgs e)
		{
			if (sender is MenuItem m)
			{
				m.IsChecked = !m.IsChecked;
			}
		}
	}
}
