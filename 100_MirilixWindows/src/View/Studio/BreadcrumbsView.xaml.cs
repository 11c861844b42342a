/*
 * Code-behind for a breadcrumb bar that wraps an incoming IBreadcrumbsViewModel in a
 * DocumentBreadcrumbsDisplayViewModel and then reacts to size changes of the breadcrumb grid. On
 * every size change it first records each breadcrumb button's width under its text. It then
 * compares the control's desired width with its actual width. If the content overflows, it counts
 * trailing breadcrumbs until the remainder fits and passes that count as the first argument of
 * ShiftItems. If there is room, it counts children of the first menu item that would still fit and
 * passes that count as the second argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Mirilix.Revu.ViewModel.Core.Studio.Components;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Windows.UI.WPF;

namespace Mirilix.Windows.View.Studio
{
    using Menu = System.Windows.Controls.Menu;

    /// <summary>
    /// Interaction logic for BreadcrumbsView.xaml
    /// </summary>
    public partial class BreadcrumbsView
    {
        /// <summary>
        /// Widths keyed by breadcrumb text; the first width seen for a text is kept, so two
        /// breadcrumbs with the same text share one entry.
        /// </summary>
        private readonly Dictionary<string, double> _breadcrumbSizes;
        /// <summary>
        /// Stays zero until CacheMenuWidth finds a menu with a positive width, after which it is
        /// never updated.
        /// </summary>
        private double _menuButtonWidth;

        public BreadcrumbsView()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;

            _breadcrumbSizes = new Dictionary<string, double>();
            _menuButtonWidth = 0;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only view models implementing IBreadcrumbsViewModel are wrapped; any other new
            // DataContext is left as set.
            if (e.NewValue is IBreadcrumbsViewModel viewModel)
            {
                DataContext = new DocumentBreadcrumbsDisplayViewModel(viewModel);
            }
        }

        private void Breadcrumbs_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Size handling only works on the wrapper view model, so nothing happens before
            // OnDataContextChanged has replaced the DataContext.
            if (!(DataContext is DocumentBreadcrumbsDisplayViewModel breadcrumbsModel))
            {
                return;
            }

            // Caching runs before the comparison so that buttons rendered since the last pass can
            // be counted below.
            CacheBreadcrumbSizes(sender);
            var desiredWidth = DesiredSize.Width;

            if (desiredWidth > ActualWidth)
            {
                // With one breadcrumb or none, nothing is shifted even when it overflows.
                if (breadcrumbsModel.BreadcrumbItems.Count <= 1)
                {
                    return;
                }


                var offset = 0;
                for (var index = breadcrumbsModel.BreadcrumbItems.Count - 1; index >= 0; index--)
                {
                    var item = breadcrumbsModel.BreadcrumbItems[index];
                    var itemKey = item.Text;
                    // A breadcrumb whose width was never cached stops the whole pass, so no
                    // partial shift is made on incomplete data.
                    if (!_breadcrumbSizes.ContainsKey(itemKey))
                    {
                        return;
                    }

                    // Every breadcrumb except the first has 9 taken off its cached width before it
                    // is subtracted.
                    var border = index > 0 ? 9 : 0;

                    var itemWidth = _breadcrumbSizes[itemKey];
                    // Example: desired 500, actual 400, last breadcrumb at index 3 cached at 120
                    // gives 500 - (120 - 9) = 389, which fits, so offset ends at 1.
                    desiredWidth -= itemWidth - border;

                    offset++;

                    if (desiredWidth < ActualWidth)
                    {
                        break;
                    }
                }

                if (offset > 0)
                {
                    breadcrumbsModel.ShiftItems(offset, 0);
                    // Runs after the shift, since CacheMenuWidth records the menu's width only
                    // once it is positive.
                    CacheMenuWidth();
                }
            }
            else
            {
                if (breadcrumbsModel.MenuItems.Count <= 0)
                {
                    return;
                }

                var offset = 0;
                // Used below to spot the last child, which alone has the menu button width
                // deducted.
                var menuItemsCount = breadcrumbsModel.MenuItems[0].Children.Count();

                foreach (var menuItemViewModel in breadcrumbsModel.MenuItems[0].Children)
                {
                    var itemKey = menuItemViewModel.Text;

                    if (!_breadcrumbSizes.ContainsKey(itemKey))
                    {
                        return;
                    }

                    var itemWidth = _breadcrumbSizes[itemKey];
                    desiredWidth += itemWidth;

                    // Last item requires compensation for the menu button width
                    if (offset == menuItemsCount - 1)
                    {
                        // Example: desired 300, last child 80, menu button 30, actual 360 gives
                        // 300 + 80 - 30 = 350, which still fits, so that child is counted too.
                        desiredWidth -= _menuButtonWidth;
                    }

                    // The break comes before offset++, so only children whose added width keeps
                    // the total under ActualWidth are counted.
                    if (desiredWidth >= ActualWidth)
                    {
                        break;
                    }

                    offset++;
                }

                if (offset > 0)
                {
                    breadcrumbsModel.ShiftItems(0, offset);
                }
            }
        }

        private void CacheBreadcrumbSizes(object sender)
        {
            if (!(sender is Grid breadcrumbsGrid))
            {
                return;
            }

            // Only the last ItemsControl found inside the grid is searched for breadcrumb buttons.
            var breadcrumbsItemsControl = breadcrumbsGrid.FindChildren<ItemsControl>()?.Last();
            var breadcrumbButtons = breadcrumbsItemsControl?.FindChildren<Button>();

            if (breadcrumbButtons != null)
            {
                foreach (var button in breadcrumbButtons)
                {
                    var breadcrumbText = button.FindChild<TextBlock>();
                    if (breadcrumbText != null && !_breadcrumbSizes.ContainsKey(breadcrumbText.Text))
                    {
                        // Records the button's rendered width, so the value depends on the layout
                        // at the time of the first size change that sees it.
                        _breadcrumbSizes.Add(breadcrumbText.Text, button.ActualWidth);
                    }
                }
            }
        }

        private void CacheMenuWidth()
        {
            // Once a positive width has been stored, later calls keep it.
            if (_menuButtonWidth > 0)
            {
                return;
            }

            var menu = this.FindChild<Menu>();
            _menuButtonWidth = menu?.ActualWidth ?? 0;
        }
    }
}
