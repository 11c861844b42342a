/*
 * Builds a horizontally scrolling toolbar whose controls come from view-model components, with
 * hover buttons that scroll it left or right. Two bound dependency properties, one for components
 * and one for add-ons, each rebuild their own items control through the injected factory, handing
 * the replaced controls back to the factory first. UpdateButtonState runs after construction, on
 * resize, on scroll and after each rebuild. It compares the summed width of the component items
 * with the viewport to show or hide the scroll buttons. Hovering a button starts an async loop
 * that scrolls one line every 50 ms until the mouse leaves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;

namespace Mirilix.Windows.DynamicPropertiesToolbar
{
    /// <summary>
    /// Interaction logic for DynamicPropertiesToolbar.xaml
    /// </summary>
    public partial class DynamicPropertiesToolbar : UserControl
    {
        /// <summary>
        /// Turns each component into a UIElement and cleans up controls that are replaced; the
        /// static change callbacks reach it through the toolbar instance.
        /// </summary>
        private readonly IDynamicPropertiesToolbarControlFactory _controlFactory;
        /// <summary>
        /// Set on mouse enter and cleared on mouse leave; the scroll loops keep running while these
        /// are true.
        /// </summary>
        private bool _isScrollingLeft;
        private bool _isScrollingRight;
        /// <summary>
        /// Keep one loop per direction, so re-entering a button before its loop's delay ends does
        /// not start a second loop scrolling at double speed.
        /// </summary>
        private bool _isScrollLeftLoopRunning;
        private bool _isScrollRightLoopRunning;

        public DynamicPropertiesToolbar(
            IDynamicPropertiesToolbarControlFactory controlFactory,
            DynamicPropertiesToolbarViewModel vm)
        {
            // Assigned before the bindings below, because setting a binding can fire
            // ComponentsSourceChanged at once, and that callback calls the factory.
            _controlFactory = controlFactory;
            InitializeComponent();
            // The DataContext must be set before SetBinding so the relative paths below resolve
            // against this view model.
            DataContext = vm;

            // The nameof pieces build the path "ActiveToolbar.Components", so switching
            // ActiveToolbar re-evaluates the binding and rebuilds the controls.
            SetBinding(ComponentsSourceProperty, new Binding($"{nameof(vm.ActiveToolbar)}.{nameof(vm.ActiveToolbar.Components)}"));
            SetBinding(AddOnsSourceProperty, new Binding($"{nameof(vm.ActiveToolbar)}.{nameof(vm.ActiveToolbar.AddOns)}"));

            ScrollViewer.ScrollChanged += ScrollViewerOnScrollChanged;
            
            SizeChanged += ScrollViewerOnSizeChanged;
            // Before first layout there are no measured items and the viewport width is 0, so 0 >
            // 0 is false and both buttons start collapsed.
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
        /// Only the items in ToolbarItems are summed, so add-on widths never affect whether the
        /// scroll buttons appear.
        /// </summary>
        private void UpdateButtonState()
        {
            double toolbarTotalWidth = 0;
            foreach (var item in ToolbarItems.Items)
            {
                // Each item is itself the control, because ItemsSource is set to the UIElement
                // list built by the change callbacks.
                var element = item as FrameworkElement;
                toolbarTotalWidth += element.ActualWidth + element.Margin.Left + element.Margin.Right;
            }

            // Example: items of 120 and 200 with 4 on each side give 336, which exceeds a 300-wide
            // viewport, so the scroll buttons are evaluated.
            if (toolbarTotalWidth > ScrollViewer.ActualWidth)
            {
                // The scroll bar is read from the ScrollViewer template to compare Value with
                // Maximum; if the template has no such part, the button visibility stays as it
                // was.
                if (ScrollViewer.Template.FindName("PART_HorizontalScrollBar", ScrollViewer) is System.Windows.Controls.Primitives.ScrollBar scrollBar)
                {
                    ScrollLeftButton.Visibility = (ScrollViewer.HorizontalOffset > 0) ? Visibility.Visible : Visibility.Collapsed;
                    ScrollRightButton.Visibility = (scrollBar.Value == scrollBar.Maximum) ? Visibility.Collapsed : Visibility.Visible;
                }
            }
            else
            {
                // When everything fits, the offset is reset so that no item stays hidden to the
                // left of the viewport.
                ScrollViewer.ScrollToLeftEnd();
                ScrollLeftButton.Visibility = Visibility.Collapsed;
                ScrollRightButton.Visibility = Visibility.Collapsed;
            }
        }

        public static readonly DependencyProperty ComponentsSourceProperty =
            DependencyProperty.Register(nameof(ComponentsSource), typeof(IEnumerable<BaseDynamicPropertiesToolbarComponent>), typeof(DynamicPropertiesToolbar),
                new FrameworkPropertyMetadata(null, ComponentsSourceChanged));

        public static readonly DependencyProperty AddOnsSourceProperty =
            DependencyProperty.Register(nameof(AddOnsSource), typeof(IEnumerable<BaseDynamicPropertiesToolbarComponent>), typeof(DynamicPropertiesToolbar),
                new FrameworkPropertyMetadata(null, AddOnsSourceChanged));

        public IEnumerable<BaseDynamicPropertiesToolbarComponent> ComponentsSource
        {
            get => (IEnumerable<BaseDynamicPropertiesToolbarComponent>)GetValue(ComponentsSourceProperty);
            set => SetValue(ComponentsSourceProperty, value);
        }

        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOnsSource
        {
            get => (IEnumerable<BaseDynamicPropertiesToolbarComponent>)GetValue(AddOnsSourceProperty);
            set => SetValue(AddOnsSourceProperty, value);
        }

        /// <summary>
        /// Rebuilds the component controls: old controls go to the factory for cleanup, and each
        /// new component is built into a control, skipping components for which the factory returns
        /// null. A null new value yields an empty list.
        /// </summary>
        private static void ComponentsSourceChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is DynamicPropertiesToolbar toolbarControl)
            {
                // save any references to controls being removed for dispose
                var oldControls = toolbarControl.ToolbarItems.ItemsSource as IEnumerable<UIElement>;
                // ItemsSource is null until the first rebuild, so the first change has nothing to
                // clean up.
                if (oldControls != null)
                {
                    DisposeToolbarControls(toolbarControl, oldControls);
                }

                var newControls = new List<UIElement>();
                if (e.NewValue is IEnumerable<BaseDynamicPropertiesToolbarComponent> components)
                {
                    foreach (var component in components)
                    {
                        var control = toolbarControl._controlFactory.BuildControl(component);

                        if (control != null)
                        {
                            newControls.Add(control);
                        }
                    }
                }
                // A fresh List is assigned each time, so the next change finds it again through
                // the IEnumerable<UIElement> cast.
                toolbarControl.ToolbarItems.ItemsSource = newControls;

                // Reset Scroll when new controls are loaded
                toolbarControl.ScrollViewer.ScrollToLeftEnd();
                // New controls are not measured yet, so their ActualWidth is still 0 here; the
                // ScrollChanged that follows the extent change corrects the buttons.
                toolbarControl.UpdateButtonState();

                // If focus was trapped within the old controls, move focus to the first control in the new list
                if (oldControls != null && oldControls.Any(x => x.IsKeyboardFocusWithin))
                {
                    // Keeps keyboard focus inside the toolbar by moving it to the first focusable
                    // new control.
                    Keyboard.Focus(newControls.FirstOrDefault(x => x.Focusable));
                }
            }
        }

        /// <summary>
        /// Mirrors ComponentsSourceChanged for the add-on list, but does not reset the scroll
        /// position, since add-ons are not part of the scrolled width.
        /// </summary>
        private static void AddOnsSourceChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is DynamicPropertiesToolbar toolbarControl)
            {
                // save any references to controls being removed for dispose
                var oldControls = toolbarControl.ToolbarAddOns.ItemsSource as IEnumerable<UIElement>;
                if (oldControls != null)
                {
                    DisposeToolbarControls(toolbarControl, oldControls);
                }

                var newControls = new List<UIElement>();
                if (e.NewValue is IEnumerable<BaseDynamicPropertiesToolbarComponent> components)
                {
                    foreach (var component in components)
                    {
                        var control = toolbarControl._controlFactory.BuildControl(component);

                        if (control != null)
                        {
                            newControls.Add(control);
                        }
                    }
                }
                toolbarControl.ToolbarAddOns.ItemsSource = newControls;
                toolbarControl.UpdateButtonState();

                // If focus was trapped within the old controls, move focus to the first control in the new list
                if (oldControls != null && oldControls.Any(x => x.IsKeyboardFocusWithin))
                {
                    Keyboard.Focus(newControls.FirstOrDefault(x => x.Focusable));
                }
            }
        }

        /// <summary>
        /// Hands each replaced control to the factory so it can release whatever the control holds.
        /// </summary>
        private static void DisposeToolbarControls(DynamicPropertiesToolbar toolbar, IEnumerable<UIElement> controls)
        {
            foreach (var control in controls)
            {
                toolbar._controlFactory.CleanUpControl(control);
            }
        }

        /// <summary>
        /// The flag is set before the running check, so a re-enter while the loop is still alive
        /// just keeps that loop going.
        /// </summary>
        private async void ScrollLeftButton_OnMouseEnter(object sender, MouseEventArgs e)
        {
            _isScrollingLeft = true;
            if (_isScrollLeftLoopRunning)
            {
                return;
            }
            _isScrollLeftLoopRunning = true;
            try
            {
                await ScrollLeft();
            }
            finally
            {
                // Cleared in finally so a later hover can start a new loop even if the scroll loop
                // throws.
                _isScrollLeftLoopRunning = false;
            }
        }

        /// <summary>
        /// The do-while always scrolls at least one line per hover, even if the mouse leaves at
        /// once. At 50 ms per step that is about 20 lines a second.
        /// </summary>
        private async Task ScrollLeft()
        {
            do
            {
                ScrollViewer.LineLeft();
                await Task.Delay(50);
            } while (_isScrollingLeft);
        }

        /// <summary>
        /// Same scheme as the left button, using its own pair of flags.
        /// </summary>
        private async void ScrollRightButton_OnMouseEnter(object sender, MouseEventArgs e)
        {
            _isScrollingRight = true;
            if (_isScrollRightLoopRunning)
            {
                return;
            }
            _isScrollRightLoopRunning = true;
            try
            {
                await ScrollRight();
            }
            finally
            {
                _isScrollRightLoopRunning = false;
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
        /// Stops the loop after its current 50 ms delay, when the while condition is next checked.
        /// </summary>
        private void ScrollRightButton_OnMouseLeave(object sender, MouseEventArgs e)
        {
            _isScrollingRight = false;
        }

        private void ScrollLeftButton_OnMouseLeave(object sender, MouseEventArgs e)
        {
            _isScrollingLeft = false;
        }
    }
}
