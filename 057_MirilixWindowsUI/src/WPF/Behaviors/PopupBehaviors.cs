/*
 * Enabling the attached boolean hooks the popup's Opened event. Each time the popup opens, the
 * mouse is captured to the popup's child with SubTree mode, so presses anywhere are routed to that
 * child. A press whose position falls outside the child's bounds is marked handled and closes the
 * popup. If capture is lost while the popup is still open, it is taken back. Closing unhooks the
 * handlers added on opening, so reopening does not add them twice.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Mirilix.Windows.UI.WPF.Behaviors
{
	/// <summary>
	/// Closes a popup when the mouse is pressed outside of its content
	/// <code>&lt;Popup behaviors:PopupBehaviors.CloseOnClickOutside="True" /&gt;</code>
	/// </summary>
	public static class PopupBehaviors
	{
		public static readonly DependencyProperty CloseOnClickOutsideProperty = DependencyProperty.RegisterAttached("CloseOnClickOutside", typeof(bool), typeof(PopupBehaviors), new PropertyMetadata(false, CloseOnClickOutsideChanged));

		public static bool GetCloseOnClickOutside(DependencyObject obj) => (bool)obj.GetValue(CloseOnClickOutsideProperty);
		public static void SetCloseOnClickOutside(DependencyObject obj, bool value) => obj.SetValue(CloseOnClickOutsideProperty, value);

		private static void CloseOnClickOutsideChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var popup = d as Popup;

			if (popup != null)
			{
				popup.Opened -= OnPopupOpened;

				if ((bool)e.NewValue)
				{
					popup.Opened += OnPopupOpened;
				}
			}
		}

		private static void OnPopupOpened(object sender, System.EventArgs eventArgs)
		{
			Popup popup = sender as Popup;
			// These three subscriptions match the three removals in OnPopupClosed, one for one.
			popup.Child.PreviewMouseDown += OnPopupPreviewMouseDown;
			popup.Closed += OnPopupClosed;
			Mouse.AddLostMouseCaptureHandler(popup.Child, OnPopupLostMouseCapture);
			Mouse.Capture(popup.Child, CaptureMode.SubTree);
		}

		private static void OnPopupLostMouseCapture(object sender, MouseEventArgs e)
		{
			var child = sender as FrameworkElement;
			var popup = child.Parent as Popup;
			// Capture is taken back only while the child's parent is an open Popup. Once the popup
			// has closed, losing capture is left alone.
			if (popup != null && popup.IsOpen)
			{
				Mouse.Capture(child, CaptureMode.SubTree);
			}
		}

		private static void OnPopupClosed(object sender, System.EventArgs eventArgs)
		{
			Popup popup = sender as Popup;
			Mouse.RemoveLostMouseCaptureHandler(popup.Child, OnPopupLostMouseCapture);
			popup.Child.PreviewMouseDown -= OnPopupPreviewMouseDown;
			popup.Closed -= OnPopupClosed;
		}

		private static void OnPopupPreviewMouseDown(object sender, MouseButtonEventArgs mouseButtonEventArgs)
		{
			var child = sender as FrameworkElement;
			var popup = child.Parent as Popup;
			if (popup != null)
			{
				var mousePos = mouseButtonEventArgs.GetPosition(child);
				// The position is relative to the child, so a press at X = -5 or at X =
				// ActualWidth + 1 counts as outside. Marking it handled stops the rest of the
				// routing for that press.
				if (mousePos.X < 0 || mousePos.X > child.ActualWidth || mousePos.Y < 0 || mousePos.Y > child.ActualHeight)
				{
					mouseButtonEventArgs.Handled = true;
					popup.IsOpen = false;
				}
			}
		}
	}
}
