/*
 * Arranges fixed-size cells in rows that wrap to the available width, scrolls only vertically, and
 * creates containers just for the rows in view. MeasureOverride sets the column count, extent and
 * viewport, clamps the row offset, and drops containers outside the visible range. It then
 * generates and measures containers starting at the first visible item. ArrangeOverride lays the
 * children out in a grid, shifted up by any offset within a row. Every scroll request goes through
 * MoveTo, which remeasures when the first visible row changes and only re-arranges when the pixel
 * offset changes within the same row.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Mirilix.Windows.UI.WPF.Controls
{
    /// <summary>
    /// Provides a wrap panel that arranges a set of specified-size cells within its bounds. Cells 
    /// are loaded on-demand when virtualization is enabled.
    /// </summary>
    public class VirtualizingCellWrapPanel : VirtualizingPanel, IScrollInfo
    {
        #region Private Members

        /// <summary>
        /// Read from the owner in OnInitialized; when it is null, measuring treats the item count
        /// as zero.
        /// </summary>
        private ItemsControl _itemsControl;
        private UIElementCollection _children;
        private IItemContainerGenerator _generator;

        private ScrollUnit _scrollUnit; // Pixel or Item
        private int _itemCount;     // Number of items

        private int _columnCount;   // Number of columns in the viewport
        private int _rowCount;      // Number of rows

        private Size _cellSize;         // Size of each cell
        private Size _extentPixels;     // Width and height of viewport contents (1 item == 1px)
        private Size _viewportPixels;   // Width and height of viewport (1 item == 1px)

        /// <summary>
        /// These two stay in step: _offsetCells equals floor(_offsetPixels / cell height). In Item
        /// mode _offsetPixels is always a whole number of rows.
        /// </summary>
        private double _offsetPixels;   // Y-offset of viewport contents in (1 item == 1px)
        private int _offsetCells;       // Y-offset of viewport contents in (1 item == 1 cell)

        #endregion Private Members

        #region Dependency Properties

        public static readonly DependencyProperty CellHeightProperty =
            DependencyProperty.Register("CellHeight",
                typeof(double),
                typeof(VirtualizingCellWrapPanel),
                new FrameworkPropertyMetadata(20.0, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static readonly DependencyProperty CellWidthProperty =
            DependencyProperty.Register("CellWidth",
                typeof(double),
                typeof(VirtualizingCellWrapPanel),
                new FrameworkPropertyMetadata(20.0, FrameworkPropertyMetadataOptions.AffectsMeasure));

        #endregion Dependency Properties

        #region Public Properties

        public double CellHeight
        {
            get { return (double)GetValue(CellHeightProperty); }
            set { SetValue(CellHeightProperty, value); }
        }

        public double CellWidth
        {
            get { return (double)GetValue(CellWidthProperty); }
            set { SetValue(CellWidthProperty, value); }
        }

        /// <summary>
        /// The wheel step used in Pixel scroll mode, in device-independent units.
        /// </summary>
        public double PixelScrollOffset
        {
            get;
            set;
        } = 35;

        #endregion Public Properties

        #region IScrollInfo Properties

        public ScrollViewer ScrollOwner { get; set; }

        public bool CanVerticallyScroll { get; set; }
        public bool CanHorizontallyScroll { get; set; }

        public double ExtentWidth { get { return _extentPixels.Width; } }
        public double ExtentHeight { get { return _extentPixels.Height; } }

        public double ViewportWidth { get { return _viewportPixels.Width; } }
        public double ViewportHeight { get { return _viewportPixels.Height; } }

        /// <summary>
        /// The horizontal offset stays 0, so the content always starts at the left edge.
        /// </summary>
        public double HorizontalOffset { get { return 0; } }
        public double VerticalOffset { get { return _offsetPixels; } }

        #endregion

        #region VirtualizingPanel Methods

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            _itemsControl = ItemsControl.GetItemsOwner(this);
            _children = InternalChildren;
            _generator = ItemContainerGenerator;
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            // Cells cannot be fitted to an unbounded width or height, so nothing is realized and
            // the panel asks for no space.
            if (Double.IsInfinity(availableSize.Width) || Double.IsInfinity(availableSize.Height))
            {
                return new Size();
            }

            _cellSize = new Size(CellWidth, CellHeight);
            _itemCount = _itemsControl?.Items.Count ?? 0;

            _scrollUnit = _itemsControl != null ? VirtualizingPanel.GetScrollUnit(_itemsControl) : ScrollUnit.Item;

            // Example: available 100×70, cells 20×20, 23 items. That gives 5 columns, 5 rows, an
            // extent of 100×100 and a viewport of 100×60. The limit is 5×4=20, or 25 in Pixel
            // mode. With _offsetCells at 2, itemOffset is 10 and itemCount is min(20, 13)=13.
            int limit = MeasureViewport(availableSize);
            int itemOffset = AlignOffset();
            int itemCount = Math.Min(limit, _itemCount - itemOffset);

            // Remove child items that will not be visible
            RemoveContainersOutOfRange(itemOffset, itemCount);

            // Remove UIElements (but not the elements they contain) belonging to items that will 
            // not be visible.
            RemoveInternalChildRange(0, _children.Count);

            // Every child was detached above. Containers the generator still holds come back from
            // GenerateNext with newlyRealized false and are not prepared again.
            if (_itemCount == 0)
            {
                return new Size();
            }

            // Passing true to StartAt lets generation begin at a container that already exists
            // instead of skipping it.
            GeneratorPosition startPos = _generator.GeneratorPositionFromIndex(itemOffset);

            using (_generator.StartAt(startPos, GeneratorDirection.Forward, true))
            {
                for (int i = 0; i < itemCount; i++)
                {
                    bool newlyRealized;

                    var child = (UIElement)_generator.GenerateNext(out newlyRealized);

                    AddInternalChild(child);

                    if (newlyRealized)
                    {
                        _generator.PrepareItemContainer(child);
                    }

                    // Children get exactly one cell each, whatever size they would like.
                    child.Measure(_cellSize);
                }
            }

            return availableSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // This is zero or negative. For example, with cell height 20, _offsetCells 2 and
            // _offsetPixels 45, it is 40-45=-5, so the first row starts 5 units above the top.
            double cellTopOffset = (_offsetCells * _cellSize.Height) - _offsetPixels;

            for (int i = 0; i < _children.Count; i++)
            {
                // Child i is the i-th visible item. itemOffset is a whole number of rows, so its
                // column comes straight from i.
                int columnIndex = i % _columnCount;
                int rowIndex = i / _columnCount;
                var location = new Point(columnIndex * _cellSize.Width, rowIndex * _cellSize.Height + cellTopOffset);

                _children[i].Arrange(new Rect(location, _cellSize));
            }

            return finalSize;
        }

        #endregion VirtualizingPanel Methods

        #region VirtualizingWrapPanel Methods

        /// <summary>
        /// Returns how many containers the viewport can need. It also sets the column and row
        /// counts, the extent and the viewport, and tells the scroll owner to read them again.
        /// </summary>
        protected int MeasureViewport(Size availableSize)
        {
            _columnCount = Math.Max((int)Math.Floor(availableSize.Width / _cellSize.Width), 1);
            _rowCount = Math.Max((int)Math.Ceiling((double)_itemCount / _columnCount), 1);

            _extentPixels = new Size(_columnCount * _cellSize.Width, _rowCount * _cellSize.Height);

            // The lower bound of 1 counts a viewport smaller than one cell as showing one cell.
            double columnDisplayCount = ClipValue(availableSize.Width / _cellSize.Width, 1, _columnCount);
            double rowDisplayCount = ClipValue(availableSize.Height / _cellSize.Height, 1, _rowCount);

            // Viewport contains at most FLOOR items, so we have to floor dimensions to ensure 
            // Arrange will arrange a trailing item outside the viewport.
            _viewportPixels = new Size(Math.Floor(columnDisplayCount) * _cellSize.Width,
                                       Math.Floor(rowDisplayCount) * _cellSize.Height);
            ScrollOwner?.InvalidateScrollInfo();

            // Viewport shows at least CEILING items, so we have to ceiling dimensions to ensure 
            // we don't create too few containers for partially visible items.
            int columnDisplayLimit = (int)Math.Ceiling(columnDisplayCount);
            int rowDisplayLimit = (int)Math.Ceiling(rowDisplayCount);

            if (_scrollUnit == ScrollUnit.Pixel)
            {
                // A pixel offset within a row can expose part of one more row at the bottom. With
                // height 60, 20-unit cells and offset 5, four rows are partly visible.
                rowDisplayLimit += 1;
            }

            int itemLimit = columnDisplayLimit * rowDisplayLimit;

            return itemLimit;
        }

        protected int AlignOffset()
        {
            // The widths always match, so this holds when every row fits. Scrolling is then
            // impossible and the offset goes back to the top.
            if (_extentPixels == _viewportPixels)
            {
                _offsetCells = 0;
                _offsetPixels = 0;
                ScrollOwner?.InvalidateScrollInfo();

                return 0;
            }

            if (_offsetCells < 0)
            {
                _offsetCells = 0;
                _offsetPixels = 0;
                ScrollOwner?.InvalidateScrollInfo();

                return 0;
            }

            // This is the last row that can be at the top. For the 100×100 extent and 60-unit
            // viewport it is floor(40/20)=2. A clamped offset lands on a whole row, even in Pixel
            // mode.
            int maxOffset = (int)Math.Floor((_extentPixels.Height - _viewportPixels.Height) / _cellSize.Height);

            if (_offsetCells > maxOffset)
            {
                _offsetCells = maxOffset;
                _offsetPixels = _offsetCells * _cellSize.Height;
                ScrollOwner?.InvalidateScrollInfo();
            }

            return _offsetCells * _columnCount;
        }

        /// <summary>
        /// GeneratorPosition.Index counts realized containers and Offset is the distance from that
        /// container, so Offset 0 means the item itself is realized. Index -1 means the item lies
        /// before the first realized one. The method frees containers beyond the visible range and
        /// then those before it.
        /// </summary>
        protected void RemoveContainersOutOfRange(int visibleIndex, int visibleCount)
        {
            // This covers no items, or an offset at or past the end.
            if (visibleCount <= 0)
            {
                _generator.RemoveAll();

                return;
            }

            var startVisible = _generator.GeneratorPositionFromIndex(visibleIndex);

            var endVisible = _generator.GeneratorPositionFromIndex(visibleIndex + visibleCount - 1);

            var lastGen = _generator.GeneratorPositionFromIndex(_itemCount - 1);

            var endContainer = new GeneratorPosition(lastGen.Index, 0);

            if (endVisible.Index == -1)
            {
                // Everything is out of range
                _generator.RemoveAll();

                return;
            }

            if (startVisible.Index != -1 && startVisible.Offset > 0)
            {
                // This panel was never updated to remove the first item.
                _generator.RemoveAll();

                return;
            }

            // Counts the realized containers after the last visible one, up to the one nearest the
            // last item.
            if (endVisible.Index < endContainer.Index && endVisible.Offset == 0)
            {
                // There is something to remove after the requested visible range.
                int containersToRemove = endContainer.Index - endVisible.Index;

                _generator.Remove(new GeneratorPosition(endVisible.Index + 1, 0), containersToRemove);
            }

            if (startVisible.Index > 0 && startVisible.Offset == 0)
            {
                // There is something to remove before the requested visible range.
                int containersToRemove = startVisible.Index - 0;

                _generator.Remove(new GeneratorPosition(0, 0), containersToRemove);
            }
        }

        /// <summary>
        /// Clamps to [0, extent - viewport] and floors to whole units. Example: cell height 20,
        /// offset 47.6 becomes 47, row 2. The pixel offset is 47 in Pixel mode or 40 in Item mode.
        /// A new row needs containers for other items, so it remeasures; within the same row a
        /// re-arrange is enough.
        /// </summary>
        protected void MoveTo(double offset)
        {
            double maxOffset = _extentPixels.Height - _viewportPixels.Height;
            offset = Math.Floor(ClipValue(offset, 0, maxOffset));

            var newOffsetCells = (int)Math.Floor(offset / _cellSize.Height);
            double newOffsetPixels = _scrollUnit == ScrollUnit.Pixel ? offset : newOffsetCells * _cellSize.Height;

            if (_offsetCells != newOffsetCells)
            {
                _offsetCells = newOffsetCells;
                _offsetPixels = newOffsetPixels;

                InvalidateMeasure();
            }
            else if (newOffsetPixels != _offsetPixels)
            {
                _offsetPixels = newOffsetPixels;

                ScrollOwner?.InvalidateScrollInfo();
                InvalidateArrange();
            }
        }

        #endregion VirtualizingWrapPanel Methods

        #region IScrollInfo Methods

        /// <summary>
        /// Line, page and wheel requests pass unclamped targets; MoveTo clamps them into range.
        /// </summary>
        public void LineUp() { SetVerticalOffset(_offsetPixels - _cellSize.Height); }
        public void LineDown() { SetVerticalOffset(_offsetPixels + _cellSize.Height); }

        public void LineLeft() { /* Not Implemented */ }
        public void LineRight() { /* Not Implemented */ }

        public void PageUp() { SetVerticalOffset(_offsetPixels - _viewportPixels.Height); }
        public void PageDown() { SetVerticalOffset(_offsetPixels + _viewportPixels.Height); }

        public void PageLeft() { /* Not Implemented */ }
        public void PageRight() { /* Not Implemented */ }

        public void MouseWheelUp() { SetVerticalOffset(_offsetPixels - (_scrollUnit == ScrollUnit.Pixel ? PixelScrollOffset : _cellSize.Height)); }
        public void MouseWheelDown() { SetVerticalOffset(_offsetPixels + (_scrollUnit == ScrollUnit.Pixel ? PixelScrollOffset : _cellSize.Height)); }

        public void MouseWheelLeft() { /* Not Implemented */ }
        public void MouseWheelRight() { /* Not Implemented */ }

        public void SetHorizontalOffset(double offset)
        {
            // Not Implemented
        }
        public void SetVerticalOffset(double offset)
        {
            MoveTo(offset);
        }

        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            return Rect.Empty;
        }

        #endregion IScrollInfo Methods

        #region Utility Methods

        /// <summary>
        /// The maximum wins when min exceeds max.
        /// </summary>
        public static double ClipValue(double value, double min, double max)
        {
            return Math.Min(Math.Max(value, min), max);
        }

        public static int ClipValue(int value, int min, int max)
        {
            return Math.Min(Math.Max(value, min), max);
        }

        #endregion Utility Methods
    }
}
