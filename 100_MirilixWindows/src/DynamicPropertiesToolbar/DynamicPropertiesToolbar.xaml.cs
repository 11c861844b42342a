/*
 * Hosts a horizontally scrolling toolbar whose controls are built from component lists on the view
 * model's active toolbar. The constructor binds two dependency properties to
 * ActiveToolbar.Components and ActiveToolbar.AddOns. When either binding delivers a new list, its
 * change callback passes the old controls to the injected factory for clean-up, asks the factory
 * for one control per component and installs the result as an ItemsSource. Scroll and size changes
 * recompute which scroll arrows are shown, and hovering an arrow runs a 50 ms loop that scrolls
 * until the pointer leaves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;

namespace Mirilix.Windows.DynamicPropertiesToolbar
{
	public partial class DynamicPropertiesToolbar : UserControl
	{
		#region Props

		public IEnumerable<BaseDynamicPropertiesToolbarComponent> ComponentsSource
		{
			get { return (IEnumerable<BaseDynamicPropertiesToolbarComponent>)GetValue(ComponentsSourceProperty); }
			set { SetValue(ComponentsSourceProperty, value); }
		}

		/// <summary>
		/// Its change callback rebuilds the ToolbarItems controls whenever the bound
		/// ActiveToolbar.Components value changes.
		/// </summary>
		public static readonly DependencyProperty ComponentsSourceProperty = DependencyProperty.Register(nameof(ComponentsSource),
			typeof(IEnumerable<BaseDynamicPropertiesToolbarComponent>),
			typeof(DynamicPropertiesToolbar), new FrameworkPropertyMetadata(default(IEnumerable<BaseDynamicPropertiesToolbarComponent>), ComponentsSourceChanged));

		public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOnsSource
		{
			get { return (IEnumerable<BaseDynamicPropertiesToolbarComponent>)GetValue(AddOnsSourceProperty); }
			set { SetValue(AddOnsSourceProperty, value); }
		}

		public static readonly DependencyProperty AddOnsSourceProperty = DependencyProperty.Register(nameof(AddOnsSource),
			typeof(IEnumerable<BaseDynamicPropertiesToolbarComponent>),
			typeof(DynamicPropertiesToolbar), new FrameworkPropertyMetadata(default(IEnumerable<BaseDynamicPropertiesToolbarComponent>), AddOnsSourceChanged));

		/// <summary>
		/// Both static change callbacks reach the factory through the toolbar instance, both to
		/// build controls and to clean up old ones.
		/// </summary>
		private readonly IDynamicPropertiesToolbarControlFactory _controlFactory;
		/// <summary>
		/// These flags are set while the pointer is over the matching arrow, and the scroll loops
		/// read them after each step to decide whether to continue.
		/// </summary>
		private bool _isScrollingLeft;
		private bool _isScrollingRight;
		/// <summary>
		/// These fields hold the running loops, so a repeated mouse enter does not start a second
		/// loop while one is still active.
		/// </summary>
		private Task _scrollLeftTask;
		private Task _scrollRightTask;

		#endregion

		#region Ctors

		public DynamicPropertiesToolbar(IDynamicPropertiesToolbarControlFactory controlFactory, DynamicPropertiesToolbarViewModel vm)
		{
			// The factory is stored before the bindings are set, because setting them can fire the
			// change callbacks, which call the factory.
			_controlFactory = controlFactory;
			// This creates the named ScrollViewer, ToolbarItems and arrow buttons, so it must run
			// before anything below uses them.
			InitializeComponent();
			DataContext = vm;
			SetBinding(ComponentsSourceProperty, new Binding("ActiveToolbar.Components"));
			SetBinding(AddOnsSourceProperty, new Binding("ActiveToolbar.AddOns"));
			ScrollViewer.ScrollChanged += ScrollViewerOnScrollChanged;
			SizeChanged += ScrollViewerOnSizeChanged;
			UpdateButtonState();
		}

		private void ScrollViewerOnSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
		{
			UpdateButtonState();
		}

		private void ScrollViewerOnScrollChanged(object sender, ScrollChangedEventArgs scrollChangedEventArgs)
		{
			UpdateButtonState();
		}

		/// <summary>
		/// Adds up the width and both margins of each element in ToolbarItems (add-ons are not
		/// counted) and compares the total with the viewport. For example, items of 120 and 80 with
		/// 5 on each side give 210, which overflows a 200-wide viewer.
		/// </summary>
		private void UpdateButtonState()
		{
			double contentWidth = 0;
			foreach (var c in ToolbarItems.Items)
			{
				var item = c as FrameworkElement;
				contentWidth += item!.ActualWidth + item!.Margin.Left + item!.Margin.Right;
			}

			if (contentWidth > ScrollViewer.ActualWidth)
			{
				// The template's horizontal scroll bar supplies the Value and Maximum that show
				// whether the view already sits at the right end.
				var scrollBar = ScrollViewer.Template.FindName("PART_HorizontalScrollBar", ScrollViewer) as ScrollBar;
				// in horizontal mode, it should be present.
				if (scrollBar is not null)
				{
					// The left arrow appears once any offset exists, and the right arrow hides
					// only when the value equals the maximum exactly.
					ScrollLeftButton.Visibility = ScrollViewer.HorizontalOffset > 0 ? Visibility.Visible : Visibility.Collapsed;
					ScrollRightButton.Visibility = scrollBar.Value == scrollBar.Maximum ? Visibility.Collapsed : Visibility.Visible;
				}
			}
			else
			{
				// reset any scroll
				ScrollViewer.ScrollToLeftEnd();
				// When everything fits there is nothing to scroll, so both arrows are collapsed
				// after the offset is reset.
				ScrollLeftButton.Visibility = Visibility.Collapsed;
				ScrollRightButton.Visibility = Visibility.Collapsed;
			}
		}

		#endregion

		#region Handlers

		/// <summary>
		/// Old controls are released through the factory before new ones are built. Components for
		/// which the factory returns null are skipped, so a null or empty new value yields an empty
		/// list rather than a null ItemsSource.
		/// </summary>
		private static void ComponentsSourceChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var toolbar = sender as DynamicPropertiesToolbar;
			if (toolbar is not null)
			{
				var oldControls = toolbar.ToolbarItems.ItemsSource as IEnumerable<UIElement>;
				if (oldControls is not null)
				{
					DisposeToolbarControls(toolbar, oldControls);
				}
				var controls = new List<UIElement>();
				if (e.NewValue is IEnumerable<BaseDynamicPropertiesToolbarComponent> list)
				{
					foreach (var du in list)
					{
						var graphicsButton = toolbar._controlFactory.BuildControl(du);
						if (graphicsButton is not null)
						{
							controls.Add(graphicsButton);
						}
					}
				}
				toolbar.ToolbarItems.ItemsSource = controls;
				// A new set of items starts from the left edge, and the arrows are then recomputed
				// for the new width.
				toolbar.ScrollViewer.ScrollToLeftEnd();
				toolbar.UpdateButtonState();

				if (oldControls is not null)
				{
					// If any replaced control still reports keyboard focus within it, focus moves
					// to the first focusable new control.
					if (oldControls.Any(x => x.IsKeyboardFocusWithin))
					{
						Keyboard.Focus(controls.FirstOrDefault(x => x.Focusable));
					}
				}
			}
		}

		/// <summary>
		/// Works the same way as ComponentsSourceChanged, but for ToolbarAddOns, and it leaves the
		/// scroll position unchanged.
		/// </summary>
		private static void AddOnsSourceChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var toolbar = sender as DynamicPropertiesToolbar;
			if (toolbar is not null)
			{
				var oldControls = toolbar.ToolbarAddOns.ItemsSource as IEnumerable<UIElement>;
				if (oldControls is not null)
				{
					DisposeToolbarControls(toolbar, oldControls);
				}
				var controls = new List<UIElement>();
				if (e.NewValue is IEnumerable<BaseDynamicPropertiesToolbarComponent> list)
				{
					foreach (var du in list)
					{
						var graphicsButton = toolbar._controlFactory.BuildControl(du);
						if (graphicsButton is not null)
						{
							controls.Add(graphicsButton);
						}
					}
				}
				toolbar.ToolbarAddOns.ItemsSource = controls;
				toolbar.UpdateButtonState();
				
				if (oldControls is not null)
				{
					if (oldControls.Any(x => x.IsKeyboardFocusWithin))
					{
						Keyboard.Focus(controls.FirstOrDefault(x => x.Focusable));
					}
				}
			}
		}

		private static void DisposeToolbarControls(DynamicPropertiesToolbar toolbar, IEnumerable<UIElement> controls)
		{
			foreach (var c in controls)
			{
				toolbar._controlFactory.CleanUpControl(c);
			}
		}

		/// <summary>
		/// The flag is set first, so a loop that is still running sees it as true and carries on. A
		/// new loop starts only when none exists or the last one has finished. For example, leaving
		/// and re-entering within one 50 ms delay keeps the existing loop alive.
		/// </summary>
		private async void ScrollLeftButton_OnMouseEnter(object sender, MouseEventArgs e)
		{
			_isScrollingLeft = true;
			if (_scrollLeftTask is null || _scrollLeftTask.IsCompleted)
			{
				_scrollLeftTask = ScrollLeft();
				await _scrollLeftTask;
			}
		}

		/// <summary>
		/// Scrolls at least one line even if the pointer has already left, then repeats every 50 ms
		/// while the flag stays set.
		/// </summary>
		private async Task ScrollLeft()
		{
			do
			{
				ScrollViewer.LineLeft();
				await Task.Delay(50);
			} while (_isScrollingLeft);
		}

		private async void ScrollRightButton_OnMouseEnter(object sender, MouseEventArgs e)
		{
			_isScrollingRight = true;
			if (_scrollRightTask is null || _scrollRightTask.IsCompleted)
			{
				_scrollRightTask = ScrollRight();
				await _scrollRightTask;
			}
		}

		private async Task ScrollRight()
		{
			do
			{
				ScrollViewer.LineRight();
				await Task.Delay(50);
			} while (_isScrollingRight);
		}


		/// <summary>
		/// Clearing the flag ends the loop after its current delay.
		/// </summary>
		private void ScrollRightButton_OnMouseLeave(object sender, MouseEventArgs e)
		{
			_isScrollingRight = false;
		}
		private void ScrollLeftButton_OnMouseLeave(object sender, MouseEventArgs e)
		{
			_isScrollingLeft = false;
		}

		#endregion
	}
}
