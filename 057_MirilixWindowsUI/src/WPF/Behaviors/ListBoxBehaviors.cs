/*
 * An attached boolean lets a ListBox clear its selection when the mouse is pressed on empty space.
 * Turning it on hooks a tunneling PreviewMouseDown handler, which hit-tests the press point and
 * walks up the visual tree from the hit element until it finds a ListBoxItem, a ScrollBar or the
 * ListBox itself.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Mirilix.Windows.UI.WPF.Behaviors
{
	public static class ListBoxBehaviors
	{
		// DeselectOnEmptySpaceClick
		public static readonly DependencyProperty DeselectOnEmptySpaceClickProperty = DependencyProperty.RegisterAttached("DeselectOnEmptySpaceClick", typeof(bool), typeof(ListBoxBehaviors), new FrameworkPropertyMetadata(false, DeselectOnEmptySpaceClickChanged));

		public static bool GetDeselectOnEmptySpaceClick(DependencyObject obj) => (bool)obj.GetValue(DeselectOnEmptySpaceClickProperty);
		public static void SetDeselectOnEmptySpaceClick(DependencyObject obj, bool val) => obj.SetValue(DeselectOnEmptySpaceClickProperty, val);

		private static void DeselectOnEmptySpaceClickChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			if (obj is ListBox lb)
			{
				// Removing the handler first means that setting the value to true again still
				// leaves only one subscription.
				lb.PreviewMouseDown -= PreviewMouseClick;

				if ((bool)e.NewValue)
				{
					lb.PreviewMouseDown += PreviewMouseClick;
				}
			}
		}

		private static void PreviewMouseClick(object sender, MouseButtonEventArgs e)
		{
			if (sender is ListBox lb)
			{
				HitTestResult result = VisualTreeHelper.HitTest(lb, e.GetPosition(lb));

				// Any press of any button that does not land on an item or a scrollbar clears the
				// selection.
				if(!IsInsideItemOrScrollBar(result?.VisualHit, lb))
				{
					lb.SelectedItem = null;
				}
			}
		}

		private static bool IsInsideItemOrScrollBar(DependencyObject hit, ListBox lb)
		{
			// The walk stops at the ListBox, so ancestors above it are never checked. A null hit,
			// where the press landed on nothing, returns false and so clears the selection.
			while (hit != null && hit != lb)
			{
				if (hit is ListBoxItem || hit is ScrollBar)
				{
					return true;
				}
				hit = VisualTreeHelper.GetParent(hit);
			}
			return false;
		}
	}
}
