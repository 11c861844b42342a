/*
 * Code-behind for a tool set view. While the view is marked opened, a 25 ms WinForms timer polls
 * the cursor. When the cursor has moved, it sends a synthetic mouse move to the input manager for
 * the active document canvas, and Closed stops the polling. Wheel events on a DataGrid are handed
 * to the enclosing ScrollViewer once the grid's own scroller is at its top or bottom. A flag
 * records whether a context menu is open.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Mirilix.Windows.View;
using Point = System.Drawing.Point;
using WinForms = System.Windows.Forms;

namespace Mirilix.Windows.Tabs.ToolChest2
{
    using Redline = Mirilix.Framework.Redline;

    public partial class ToolSetView : UserControl
    {
        /// <summary>
        /// Starts disabled; only Opened and Closed switch it.
        /// </summary>
        private WinForms.Timer _mouseMoveTimer;
        /// <summary>
        /// Canvas-relative cursor position last forwarded, in WinForms coordinates.
        /// </summary>
        private Point _lastPoint;

        public bool IsContextMenuActive { get; internal set; }

        public ToolSetView()
        {
            InitializeComponent();

            _mouseMoveTimer = new WinForms.Timer();
            _mouseMoveTimer.Enabled = false;
            _mouseMoveTimer.Interval = 25;
            _mouseMoveTimer.Tick += _mouseMoveTimer_Tick;
        }

        void _mouseMoveTimer_Tick(object sender, EventArgs e)
        {
            MakeMouseMoveEvent();
        }

        internal void Opened()
        {
            _mouseMoveTimer.Enabled = true;
        }

        internal void Closed()
        {
            _mouseMoveTimer.Enabled = false;
        }

        private void BBMultiSelectDataGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The handler may only be attached to DataGrids; any other sender throws.
            if (!(sender is DataGrid))
            {
                throw new NotImplementedException("IntelligentScroll is only implemented for DataGrids");
            }

            var scrollViewer = this.GetFirstChildOfType<ScrollViewer>(sender as DependencyObject);
            bool shouldScroll = false;

            if (scrollViewer == null)
            {
                return;
            }

            // A positive Delta is wheel-up, which passes outward only at offset 0; a negative
            // Delta passes outward only at the bottom.
            if (e.Delta > 0 && scrollViewer.VerticalOffset == 0)
            {
                shouldScroll = true;
            }

            if (e.Delta < 0 && scrollViewer.VerticalOffset == scrollViewer.ScrollableHeight)
            {
                shouldScroll = true;
            }

            if (shouldScroll)
            {
                var parentScroller = GetParentOfType<ScrollViewer>(scrollViewer);
                // Subtracting Delta moves the parent opposite the wheel value: a Delta of 120 at
                // parent offset 300 scrolls to 180.
                parentScroller?.ScrollToVerticalOffset(parentScroller.VerticalOffset - e.Delta);
            }
        }

        public T GetFirstChildOfType<T>(DependencyObject prop) where T : DependencyObject
        {
            // Depth-first search in child order: each child is tested before its descendants, and
            // the first match wins; null when none is found.
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(prop) - 1; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(prop, i);

                if (child != null)
                {
                    T returnVal = child as T;
                    if (returnVal != null)
                    {
                        return returnVal;
                    }

                    returnVal = GetFirstChildOfType<T>(child);
                    if (returnVal != null)
                    {
                        return returnVal;
                    }
                }
            }

            return null;
        }

        private T GetParentOfType<T>(DependencyObject control) where T : DependencyObject
        {
            DependencyObject parent = control;

            do
            {
                // Starts at the parent, so the control itself is never returned even if it is a T;
                // null when the root is reached without a match.
                parent = VisualTreeHelper.GetParent(parent);
            }
            while (parent != null && (parent is T) == false);

            return parent as T;
        }

        private void MakeMouseMoveEvent()
        {
            try
            {
                var canvas = Redline.Core.ActiveDocumentView?.DocumentCanvas;
                if (canvas != null)
                {
                    Point point = canvas.PointToClient(WinForms.Cursor.Position);
                    // A stationary cursor produces no events, since only a changed point is
                    // forwarded.
                    if (point != _lastPoint)
                    {
                        _lastPoint = point;
                        // No buttons, zero clicks and zero wheel delta, so only the position is
                        // carried.
                        Redline.Core.InputManager.MouseMove(
                            canvas,
                            new WinForms.MouseEventArgs(WinForms.MouseButtons.None, 0, point.X, point.Y, 0)
                        );
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public void ItemsControl_ContextMenuOpening()
        {
            IsContextMenuActive = true;
        }

        public void ItemsControl_ContextMenuClosing()
        {
            IsContextMenuActive = false;
        }
    }
}
