/*
 * Two attached booleans on a ListBoxItem make a mouse press select that item through its parent
 * ListBox. The second one acts only while the right button is down. Each change handler removes
 * and then re-adds its PreviewMouseDown handler, so setting the value to true twice leaves one
 * subscription and setting it to false leaves none. Because the handler runs in the tunneling
 * phase, the selection is set before the item or its content handles the press.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Mirilix.Windows.UI.WPF.Behaviors
{
	/// <summary>
	/// Behaviors for listbox items
	/// </summary>
	public static class ListBoxItemBehaviors
	{
		// SetSelectedItemOnNonFocusableItem
		public static readonly DependencyProperty SetSelectedItemOnNonFocusableItemProperty = DependencyProperty.RegisterAttached("SetSelectedItemOnNonFocusableItem", typeof(bool), typeof(ListBoxItemBehaviors), new FrameworkPropertyMetadata(false, SetSelectedItemOnNonFocusableItemChanged));

		public static bool GetSetSelectedItemOnNonFocusableItem(DependencyObject obj) => (bool)obj.GetValue(SetSelectedItemOnNonFocusableItemProperty);
		public static void SetSetSelectedItemOnNonFocusableItem(DependencyObject obj, bool val) => obj.SetValue(SetSelectedItemOnNonFocusableItemProperty, val);

		private static void SetSelectedItemOnNonFocusableItemChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			if (obj is ListBoxItem lbi)
			{
				lbi.PreviewMouseDown -= Lbi_MouseDown;

				if ((bool)e.NewValue)
				{
					lbi.PreviewMouseDown += Lbi_MouseDown;
				}
			}
		}

		private static void Lbi_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (sender is ListBoxItem lbi)
			{
				// If the item has no ListBox ancestor, nothing changes. ItemFromContainer maps the
				// container back to its data item, so a data-bound list gets the bound object as
				// SelectedItem rather than the ListBoxItem.
				if (lbi.FindAncestor<ListBox>() is var lb && lb != null)
				{
					lb.SelectedItem = lb.ItemContainerGenerator.ItemFromContainer(lbi);
				}
			}
		}

		// SetSelectedItemOnNonFocusableItemRightClickOnly
		public static readonly DependencyProperty SetSelectedItemOnNonFocusableItemRightClickOnlyProperty = DependencyProperty.RegisterAttached("SetSelectedItemOnNonFocusableItemRightClickOnly", typeof(bool), typeof(ListBoxItemBehaviors), new FrameworkPropertyMetadata(false, SetSelectedItemOnNonFocusableItemRightClickOnlyChanged));

		public static bool GetSetSelectedItemOnNonFocusableItemRightClickOnly(DependencyObject obj) => (bool)obj.GetValue(SetSelectedItemOnNonFocusableItemRightClickOnlyProperty);
		public static void SetSetSelectedItemOnNonFocusableItemRightClickOnly(DependencyObject obj, bool val) => obj.SetValue(SetSelectedItemOnNonFocusableItemRightClickOnlyProperty, val);

		private static void SetSelectedItemOnNonFocusableItemRightClickOnlyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			if (obj is ListBoxItem lbi)
			{
				lbi.PreviewMouseDown -= Lbi_RightClickOnly_MouseDown;

				if ((bool)e.NewValue)
				{
					lbi.PreviewMouseDown += Lbi_RightClickOnly_MouseDown;
				}
			}
		}

		private static void Lbi_RightClickOnly_MouseDown(object sender, MouseButtonEventArgs e)
		{
			// RightButton is read from the current mouse state rather than from the button that
			// changed. A left press made while the right button is still held therefore also
			// selects the item.
			if (sender is ListBoxItem lbi && e.RightButton == MouseButtonState.Pressed)
			{
				if (lbi.FindAncestor<ListBox>() is var lb && lb != null)
				{
					lb.SelectedItem = lb.ItemContainerGenerator.ItemFromContainer(lbi);
				}
			}
		}
	}
}
