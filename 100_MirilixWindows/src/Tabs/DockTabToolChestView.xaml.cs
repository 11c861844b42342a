/*
 * Code-behind for the tool chest's tree view that keeps the view model and the scrolling in step.
 * Loading finds the tree by name and its scroll parts, then hooks the view model's selection
 * event, size changes and the mouse wheel, so nothing below works until the load handler has run.
 * The view model's ViewWidth follows the presenter's width. A single selected item is scrolled
 * into view by adding up the heights of the tool sets above it. Wheel and arrow-key scrolling are
 * taken over here, and both scroll paths stand aside while a popup is open.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using Mirilix.Revu;
using Mirilix.Windows.UI.WPF;
using Mirilix.Windows.Tabs.ToolChest2;
using DradeZa.Annotations;
using System.Drawing;

namespace Mirilix.Windows.Tabs
{
    /// <summary>
    /// Interaction logic for DockTabToolChestView.xaml
    /// </summary>
    public partial class DockTabToolChestView : UserControl
    {
        /// <summary>
        /// Must match the tree's name in the XAML; otherwise FindName yields null and every handler
        /// becomes a no-op.
        /// </summary>
        public const string MAIN_TREE_VIEW = "MainTreeView";
        public TreeView _TreeView;
        public ScrollContentPresenter _scrollContentPresenter;
        public ScrollViewer _scrollViewer;

        public DockTabToolChestView()
        {
            InitializeComponent();
        }

        void OnLoaded(object sender, RoutedEventArgs e)
        {
            _TreeView = FindName(MAIN_TREE_VIEW) as TreeView;
            var viewModel = _TreeView?.DataContext as DockTabToolChestViewModel;
            if (viewModel is not null)
            {
                // Removing before adding keeps a repeated Loaded event from attaching the handler
                // twice; the same pattern follows for the scroll parts.
                viewModel.OnSelectionChanged -= ToolchestVM_OnSelectionChanged;
                viewModel.OnSelectionChanged += ToolchestVM_OnSelectionChanged;
            }

            _scrollContentPresenter = _TreeView?.FindChild<ScrollContentPresenter>();
            _scrollViewer = _TreeView?.FindChild<ScrollViewer>();

            if (_scrollContentPresenter is not null)
            {
                _scrollContentPresenter.SizeChanged -= ScrollContentPresenter_SizeChanged;
                _scrollContentPresenter.SizeChanged += ScrollContentPresenter_SizeChanged;
            }

            if (_scrollViewer is not null)
            {
                _scrollViewer.PreviewMouseWheel -= ScrollViewer_PreviewMouseWheel;
                _scrollViewer.PreviewMouseWheel += ScrollViewer_PreviewMouseWheel;
            }


            if (viewModel is not null)
            {
                // The first width comes from the whole control; later updates use the scroll
                // presenter's new size.
                viewModel.ViewWidth = ActualWidth;
            }
        }

        private void ToolchestVM_OnSelectionChanged(AToolSetModel pToolsetModel)
        {
            // Only a single selection drives scrolling; none or several leave the view where it
            // is.
            if (pToolsetModel?.SelectedItems?.Count == 1)
            {
                int offset = 0;
                System.Drawing.Rectangle offsetRec = System.Drawing.Rectangle.Empty;
                var viewModel = pToolsetModel.ToolSetManager.DockTabToolChestViewModel;
                // The offset is the sum of the heights of the tool sets before the selected one,
                // e.g. heights 40 and 60 give 100. If the set is not found, offsetRec stays empty
                // at top 0, which scrolls to the top whenever the view is scrolled down.
                foreach (var toolset in viewModel.ToolSets)
                {
                    if (toolset != pToolsetModel)
                    {    
                            offset += toolset.GetHeight();
                            continue;
                    }
                    offsetRec = toolset.GetSelectedItemOffset(offset);
                    break;
                }

                if (_scrollViewer is not null)
                {
                    if (viewModel?.PopupOpen != true)
                    {try
                        {
                            // An item above the viewport is aligned to the top edge; one below is
                            // aligned to the bottom edge. With bottom 500, offset 200 and viewport
                            // 250, 500 > 450, so the view scrolls to 250.
                            if (offsetRec.Top < _scrollViewer.VerticalOffset)
                            {
                                _scrollViewer.ScrollToVerticalOffset(offsetRec.Top);
                                return;
                            }

                            if (offsetRec.Bottom > _scrollViewer.VerticalOffset + _scrollViewer.ViewportHeight)
                            {
                                _scrollViewer.ScrollToVerticalOffset(offsetRec.Bottom - _scrollViewer.ViewportHeight);
                                return;
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var viewModel = _TreeView?.DataContext as DockTabToolChestViewModel;

            if (_scrollViewer is not null)
            {
                if (viewModel?.PopupOpen != true)
                {
                    // The raw wheel delta is used as the distance, so a notch of 120 moves 120
                    // units; a positive delta (wheel up) lowers the offset. Marking the event
                    // handled stops the default scroll from also running.
                    _scrollViewer.ScrollToVerticalOffset(_scrollViewer.VerticalOffset - e.Delta);
                    e.Handled = true;
                }
            }
        }

        private void ScrollContentPresenter_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_TreeView?.DataContext is DockTabToolChestViewModel viewModel)
            {
                viewModel.ViewWidth = e.NewSize.Width;
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Up:
                case Key.Down:
                case Key.Left:
                case Key.Right:
                    if (_TreeView?.DataContext is DockTabToolChestViewModel viewModel && _scrollContentPresenter is not null)
                    {
                        // The view model moves its cursor using the presenter's width and returns
                        // true when it used the key; otherwise the key goes on to the base
                        // handling.
                        if (viewModel.SetCursor(e.Key, _scrollContentPresenter.ActualWidth))
                        {
                            e.Handled = true;
                            return;
                        }
                    }

                    base.OnPreviewKeyDown(e);
                    break;
                default:
                    base.OnPreviewKeyDown(e);
                    break;
            }
        }
    }
}
