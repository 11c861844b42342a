/*
 * Wires a Popup to behave as a flyout that closes on an outside click or Escape, once the attached
 * CloseOnClickOutside flag is true. Setting the flag hooks Opened, and each opening attaches key,
 * mouse and scroll handlers, captures the mouse to the popup's child subtree, focuses the popup
 * and marks the tool chest view model's PopupOpen. While captured, losing capture is undone by
 * re-capturing unless a static skip flag is set. Closing detaches the handlers hooked on open,
 * apart from the ScrollViewer ones, and clears PopupOpen. The two static flags are shared by every
 * popup using this behavior.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Mirilix.Windows.UI.WPF;

namespace Mirilix.Windows.Tabs.ToolChest2
{
	using Redline = Mirilix.Framework.Redline;

	internal static class ToolSetFlyoutBehavior
	{
		public static readonly DependencyProperty CloseOnClickOutsideProperty =
			DependencyProperty.RegisterAttached("CloseOnClickOutside", typeof(bool), typeof(ToolSetFlyoutBehavior),
				new PropertyMetadata(false, CloseOnClickOutsideChanged));

		public static bool GetCloseOnClickOutside(DependencyObject obj)
		{
			return (bool)obj.GetValue(CloseOnClickOutsideProperty);
		}

		public static void SetCloseOnClickOutside(DependencyObject obj, bool value)
		{
			obj.SetValue(CloseOnClickOutsideProperty, value);
		}


		private static void CloseOnClickOutsideChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is Popup popup)
			{
				// Removing first means toggling the flag repeatedly leaves at most one Opened
				// subscription from this path.
				popup.Opened -= OnPopupOpened;

				if ((bool)e.NewValue)
				{
					popup.Opened += OnPopupOpened;
				}
			}
		}

		private static void SetDataContextIsOpened(object sender, bool pOpened)
		{
			// Only a popup whose DataContext is an AToolSetModel updates PopupOpen; any other
			// popup is ignored.
			if ((sender as Popup)?.DataContext is AToolSetModel toolSet)
			{
				toolSet.ToolSetManager.DockTabToolChestViewModel.PopupOpen = pOpened;
			}
		}

		private static void OnPopupOpened(object sender, EventArgs eventArgs)
		{
			if (sender is Popup popup)
			{
				popup.PreviewKeyDown += OnPreviewKeyDown;
				popup.Child.PreviewMouseDown += OnPopupPreviewMouseDown;
				popup.Child.MouseMove += OnMouseMove;

				var sv = popup.Child.FindChild<System.Windows.Controls.ScrollViewer>();
				if (null != sv)
				{
					// Detaching before attaching keeps reopening the same popup from stacking
					// handlers on its ScrollViewer.
					sv.PreviewMouseDown -= ToolSetFlyoutBehavior_PreviewMouseDown;
					sv.PreviewMouseUp -= ToolSetFlyoutBehavior_PreviewMouseUp;
					sv.PreviewMouseDown += ToolSetFlyoutBehavior_PreviewMouseDown;
					sv.PreviewMouseUp += ToolSetFlyoutBehavior_PreviewMouseUp;
				}
				popup.Closed += OnPopupClosed;

				Mouse.AddLostMouseCaptureHandler(popup.Child, OnPopupLostMouseCapture);
				// SubTree capture routes clicks outside the popup to its child, so
				// OnPopupPreviewMouseDown can spot them by position.
				Mouse.Capture(popup.Child, CaptureMode.SubTree);
				Keyboard.Focus(popup);

				SetDataContextIsOpened(sender, true);
			}
		}

		/// <summary>
		/// True while a button is held over the popup's ScrollViewer, so a capture change during
		/// scrolling is not reclaimed.
		/// </summary>
		private static bool _skipForScroll = false;
		private static void ToolSetFlyoutBehavior_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			_skipForScroll = false;
		}

		private static void ToolSetFlyoutBehavior_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			_skipForScroll = true;
		}

		private static void OnPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			// If the escape key is pressed then we need to close the popup:
			if (e.Key == System.Windows.Input.Key.Escape) //84738: escape key not working
			{
				e.Handled = true;
				(sender as Popup).IsOpen = false;
			}
		}
		private static void OnMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
		{
			var dc = Redline.Core.ActiveDocumentView?.DocumentCanvas;
			if (dc != null)
			{
				// Converts the screen cursor into canvas client coordinates and forwards a
				// no-button move only when it lies inside the canvas, so the canvas keeps tracking
				// the pointer while the popup holds capture.
				System.Drawing.Point pt = dc.PointToClient(System.Windows.Forms.Cursor.Position);
				if (dc.ClientRectangle.Contains(pt))
				{
					Redline.Core.InputManager.MouseMove(dc, new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.None, 0, pt.X, pt.Y, 0));
				}
			}
		}
		// The popup has captured the mouse so we need to look at the click position to determine if we clicked on the popup itself
		// or something else. If it was somewhere else, we close the popup
		private static bool _skipLostFocus = false;
		private static void OnPopupLostMouseCapture(object sender, MouseEventArgs e)
		{
			var fe = (sender as FrameworkElement);
			// With every button released any scroll gesture is over, so the scroll flag stops
			// blocking re-capture.
			if (Mouse.LeftButton == MouseButtonState.Released && Mouse.MiddleButton == MouseButtonState.Released && Mouse.RightButton == MouseButtonState.Released)
				_skipForScroll = false;
			// Re-captures only while the popup is open and neither flag is set.
			if ((fe.Parent as Popup) is var popup && popup != null && popup.IsOpen && !_skipLostFocus && !_skipForScroll)
				Mouse.Capture(fe, CaptureMode.SubTree);
			// The right-click flag lasts for a single lost-capture event.
			_skipLostFocus = false;
		}

		private static void OnPopupClosed(object sender, EventArgs eventArgs)
		{
			// Resetting both flags stops state left by this popup from affecting the next one.
			_skipLostFocus = false;
			_skipForScroll = false;
			var popup = sender as Popup;
			popup.PreviewKeyDown -= OnPreviewKeyDown;
			if (popup.Child != null)
			{
				Mouse.RemoveLostMouseCaptureHandler(popup.Child, OnPopupLostMouseCapture);
				popup.Child.PreviewMouseDown -= OnPopupPreviewMouseDown;
				popup.Child.MouseMove -= OnMouseMove;
			}

			popup.Closed -= OnPopupClosed;

			SetDataContextIsOpened(sender, false);
		}

		private static void OnPopupPreviewMouseDown(object sender, MouseButtonEventArgs mouseButtonEventArgs)
		{
			_skipLostFocus = false;
			var fe = sender as FrameworkElement;
			if ((fe.Parent as Popup) is var popup && popup != null)
			{
				var test = mouseButtonEventArgs.GetPosition(fe);
				// Position is relative to the child, so anything outside 0..ActualWidth by
				// 0..ActualHeight closes the popup; with a 200-wide child, a click at X 230 closes
				// it.
				if (test.X < 0 || test.X > fe.ActualWidth || test.Y < 0 || test.Y > fe.ActualHeight)
				{
					popup.IsOpen = false;
					return;
				}
				else
				{
					// A right press inside sets the flag so the next capture loss, such as one
					// taken by a context menu, is not reclaimed.
					if (mouseButtonEventArgs.RightButton == MouseButtonState.Pressed)
						_skipLostFocus = true;
				}
			}
		}
	}
}
