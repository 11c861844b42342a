/*
 * Lays out equally sized items in rows, left to right, and creates containers only for the rows
 * visible in the enclosing ScrollViewer. The first item, realized and measured on every measure
 * and arrange pass, sets the cell size, the number of items per row and the total extent. On
 * arrange, the ScrollViewer's visible band is intersected with the panel's band to get a window of
 * item indexes. ArrangePage generates and places those containers, and RecycleChildren removes the
 * rest. Offsets set through IScrollInfo move the panel with a TranslateTransform, and each
 * ScrollChanged of the ancestor ScrollViewer triggers a new arrange.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Mirilix.Core.Graphics;
using Mirilix.Xaml.Behaviors;

namespace Mirilix.Windows.UI.WPF.Controls
{
	/// <summary>
	/// Positions child elements in sequential position from left
	/// to right, wrapping the content to the next line at the
	/// edge of the containing box.
	/// Subsequent ordering happens on the same principle.
	/// If the size of an item does not fit into any row anymore, it breaks into new row(s).
	/// This Panel is VirtualizingPanel, and scrolling is done by page (by rows)
	/// </summary>
	public class VirtualizingWrapPanel : VirtualizingPanel, IScrollInfo
	{
	    /// <summary>
	    /// Half-open index window [First, Last) of the items to realize, plus the cell size and row
	    /// width used to place them.
	    /// </summary>
	    private struct PageArrangement
	    {
	        public int First;
	        public int Last;

	        public int Count => Last - First;

	        public Size ItemSize;

	        public int ItemsPerRow;

	        /// <summary>
	        /// An empty window or a zero dimension makes ArrangePage return at once. This also
	        /// keeps ItemsPerRow out of the divisions that follow.
	        /// </summary>
	        public bool IsEmpty => Count == 0 
	                               || ItemsPerRow == 0
	                               || ItemSize.Width == 0
	                               || ItemSize.Height == 0;
	    }

	    #region private fields

		private ItemsControl m_itemsControl;
		private IItemContainerGenerator m_generator;

		/// <summary>
		/// m_extent is the full scrollable size and m_viewport the last available size seen by
		/// measure. m_offset is the scroll position, which m_trans mirrors with the opposite sign.
		/// </summary>
		private Size m_extent = new Size(0, 0);
		private Size m_viewport = new Size(0, 0);
		private Point m_offset = new Point(0, 0);
		private readonly TranslateTransform m_trans = new TranslateTransform();

		private Stopwatch m_arrangeStopwatch = new Stopwatch();

		#endregion

		public VirtualizingWrapPanel()
		{
			// All children shift together through this transform when a scroll offset is set.
			RenderTransform = m_trans;
		}

		protected override void OnInitialized(System.EventArgs e)
		{
			base.OnInitialized(e);

			// Always activated virtualization
			SetIsVirtualizing(this, true);
			SetVirtualizationMode(this, VirtualizationMode.Recycling);
			// Without an owning ItemsControl or a generator, initialization stops here. Measure
			// and arrange then return early because the first-item size is zero.
			m_itemsControl = ItemsControl.GetItemsOwner(this);

			if (m_itemsControl == null) return;

			var items = InternalChildren;
			m_generator = ItemContainerGenerator;
			if (m_generator == null) return;


			// layout/arrange behort
			var scrollViewer = this.FindAncestor<ScrollViewer>();
			// The scroll handler is attached only if a ScrollViewer ancestor exists when the panel
			// is initialized.
			if (scrollViewer != null)
			{
				scrollViewer.ScrollChanged += ScrollViewer_ScrollChanged;
			}
		}

		// redraw visible rows of layout
		private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
		{
			this.InvalidateArrange();
		}

		/// <summary>
		/// Item 0 is the template for every cell. It is generated, added as a child if new, and
		/// measured against the whole available size, so every cell is assumed to share its desired
		/// size.
		/// </summary>
		private Size GetFirstItemSize(Size availableSize)
		{
			if ((m_itemsControl?.Items?.Count ?? 0) == 0 || m_generator == null) return new Size(0, 0);

			var startPos = m_generator.GeneratorPositionFromIndex(0);
			using (m_generator.StartAt(startPos, GeneratorDirection.Forward, true))
			{
				bool newlyRealized;
				var child = m_generator.GenerateNext(out newlyRealized) as UIElement;
				if (child == null) return new Size(0, 0);

				// Only a newly generated container is added and prepared; an already realized item
				// 0 is reused as it is.
				if (newlyRealized)
				{
					AddInternalChild(child);
					m_generator.PrepareItemContainer(child);
				}

				child.Measure(availableSize);
				return child.DesiredSize;
			}
		}

		protected override Size MeasureOverride(Size availableSize)
		{
			UpdateScrollInfo(availableSize);

			var itemCount = m_itemsControl?.Items?.Count ?? 0;
			if (m_generator == null || itemCount == 0)
			{
				m_extent = new Size(0, 0);
				return new Size(Math.Min(0, availableSize.Width),
								Math.Min(0, availableSize.Height));
			}

			var size = GetFirstItemSize(availableSize);
			// A zero-size first item ends measure early and leaves m_extent unchanged.
			if (size.Width == 0 || size.Height == 0) return size;

			// Example: width 500 and item width 120 give floor(4.17) = 4 per row, and at least 1
			// even when an item is wider than the panel. Then 10 items need ceil(10 / 4) = 3 rows,
			// so with item height 50 the extent is 480 by 150.
			var itemsPerRow = Math.Max(1, (int)Math.Floor(availableSize.Width / size.Width));
			var extendHeight = Math.Ceiling((double)itemCount / itemsPerRow) * size.Height;
			m_extent = new Size(itemsPerRow * size.Width, extendHeight);

			return new Size(
				Math.Min(m_extent.Width, availableSize.Width),
				Math.Min(extendHeight, availableSize.Height));
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			var itemCount = m_itemsControl?.Items?.Count ?? 0;

			var itemSize = GetFirstItemSize(finalSize);
			if (itemSize.Width == 0 || itemSize.Height == 0) return finalSize;

		    m_arrangeStopwatch.Start();

			var itemsPerRow = Math.Max(1, (int)Math.Floor(finalSize.Width / itemSize.Width));

			// Visibility is computed against the ancestor ScrollViewer, so without one no page is
			// arranged.
			var scrollViewer = this.FindAncestor<ScrollViewer>();

			if (scrollViewer == null) return finalSize;

		    // The ScrollViewer's visible band, which falls back to its MaxHeight while no viewport
		    // height is known yet.
		    var scrollViewerRange = new BBLineSegment(0, 
		        scrollViewer.ViewportHeight == 0 ? scrollViewer.MaxHeight : scrollViewer.ViewportHeight);
		    // The panel's band in the same coordinates, from its offset inside the ScrollViewer
		    // and its extent height. Their overlap is the part of the panel on screen.
		    var panelInScrollRange = new BBLineSegment(GetPanelOffsetInScrollViewer(scrollViewer).Y, m_extent.Height);
		    var range = scrollViewerRange.Intersect(panelInScrollRange);

		    if (range.Length > 0)
		    {
                // Example: the overlap starts 120 and ends 420 below the panel's top, with item
                // height 50 and 4 per row. Then first = floor(120 / 50) * 4 = 8 and last =
                // ceil(420 / 50) * 4 = 36, both clamped to the item count. Whole rows are covered,
                // so a partly visible row is included.
                var first = (int)Math.Min(itemCount, Math.Max(0, Math.Floor((range.Start - panelInScrollRange.Start) / itemSize.Height)) * itemsPerRow);
		        var last = Math.Max(0, Math.Min(itemCount, (int)Math.Ceiling((range.End - panelInScrollRange.Start) / itemSize.Height) * itemsPerRow));

                var pageArrangement = new PageArrangement
                {
                    First = first,
                    Last = last,
                    ItemSize = itemSize,
                    ItemsPerRow = itemsPerRow
                };

                ArrangePage(pageArrangement, finalSize);
            }

		    m_arrangeStopwatch.Stop();
            return finalSize;
		}

		/// <summary>
		/// Arranges and virtualized only visible cells, based on
		/// page dimensions and parent SrollViewer control
		/// </summary>
		/// <param name="pageArrangement">Most visible arrangement</param>
		/// <param name="finalSize">Total size of panel</param>
		private void ArrangePage(PageArrangement pageArrangement, Size finalSize)
		{
			if (pageArrangement.IsEmpty) return;

			var childConstraint = pageArrangement.ItemSize;
			double x = 0;
			// Top of the first visible row. Integer division drops the column, so index 8 with 4
			// per row and height 50 is row 2 at y 100.
			var y = pageArrangement.First / pageArrangement.ItemsPerRow * childConstraint.Height;
			var startPos = m_generator.GeneratorPositionFromIndex(pageArrangement.First);
			var childrenInRange = new List<UIElement>();
		    using (m_generator.StartAt(startPos, GeneratorDirection.Forward, true))
		    {
		        for (var i = pageArrangement.First; i < pageArrangement.Last; i++)
		        {
		            bool newlyRealized;
		            var child = m_generator.GenerateNext(out newlyRealized) as UIElement;

		            if (child == null)
		                break;

		            if (newlyRealized)
		            {
		                // A new container is inserted at the child position equal to its item
		                // index when the children collection is long enough, and appended
		                // otherwise. A reused container that is missing from the children is
		                // appended.
		                if (i >= InternalChildren.Count)
		                    AddInternalChild(child);
		                else
		                    InsertInternalChild(i, child);
		                m_generator.PrepareItemContainer(child);
		            }
		            else if (!InternalChildren.Contains(child))
		            {
		                AddInternalChild(child);
		            }

		            childrenInRange.Add(child);
		        }
		    }

		    var panelView = new BBLineSegment(y, finalSize.Height);
		    // Children outside the window that still overlap the band starting at the first
		    // visible row are moved to their grid position, computed from their index.
		    foreach (UIElement child in InternalChildren)
		    {
		        if (child == null)
		            continue;

		        var childIndex = m_itemsControl.ItemContainerGenerator.IndexFromContainer(child);
		        if (childIndex >= pageArrangement.First && childIndex < pageArrangement.Last) continue;

		        var offset = child.TranslatePoint(new Point(0, 0), this);
		        var childRange = new BBLineSegment(offset.Y, child.RenderSize.Height);
		        if (!panelView.IntersectsWith(childRange)) continue;

		        var point = GetArrangePoint(childIndex, pageArrangement);
		        child.Arrange(new Rect(point.X, point.Y, childConstraint.Width, childConstraint.Height));
		    }

			// relayout all children
			foreach (UIElement ch in childrenInRange)
			{
				// Each visible child is measured again and uses its own desired size. Children
				// flow left to right from the first row's y and wrap when the next one would pass
				// the panel width.
				ch.Measure(finalSize);

				childConstraint = ch.DesiredSize;
				// Example: in a width of 500 with 120-wide items, x reaches 480 after four items.
				// Since 480 + 120 > 500, the fifth starts a new row at x 0.
				if (x + childConstraint.Width > finalSize.Width)
				{
					x = 0;
					y += childConstraint.Height;
				}

				ch.Arrange(new Rect(x, y, childConstraint.Width, childConstraint.Height));
				x += childConstraint.Width;
			}

			// Runs after placement so that containers outside the window are removed from the
			// children.
			RecycleChildren(pageArrangement);
		}

		private void RecycleChildren(PageArrangement pageArrangement)
		{
			// Walks backwards so that removing a child does not shift the indexes still to be
			// visited.
			for (var i = this.InternalChildren.Count - 1; i >= 0; i--)
			{
				var child = this.InternalChildren[i];
				if (child == null)
					continue;

				var index = m_itemsControl.ItemContainerGenerator.IndexFromContainer(child);
				// Item 0 stays realized because GetFirstItemSize uses it on every measure and
				// arrange pass.
				if (index == 0)
					continue;

				if (index < pageArrangement.First || index >= pageArrangement.Last)
					RemoveInternalChildRange(i, 1);
			}
		}

		private Point GetArrangePoint(int index, PageArrangement pageArrangement)
		{
			// Example: index 9 with 4 per row and 120 by 50 cells is column 1, row 2, at point
			// (120, 100).
			double x = index % pageArrangement.ItemsPerRow * pageArrangement.ItemSize.Width;
			double y = index / pageArrangement.ItemsPerRow * pageArrangement.ItemSize.Height;

			return new Point(x, y);
		}

		private Point GetPanelOffsetInScrollViewer(ScrollViewer scrollViewer)
		{
			// The panel's top-left corner in ScrollViewer coordinates, including the panel's
			// scroll transform.
			return scrollViewer == null ? new Point(0, 0) : TransformToAncestor(scrollViewer).Transform(new Point(0, 0));
		}

		// Handle offset of scrollviewer
		#region IScrollInfo Members

		private void UpdateScrollInfo(Size availableSize)
		{
			// Scroll info is invalidated only when the available size actually changes, so not
			// every measure makes the owner re-query it.
			if (availableSize == m_viewport) return;

			m_viewport = availableSize;
			InvalidateScrollInfo();
		}

		private void InvalidateScrollInfo()
		{
			ScrollOwner?.InvalidateScrollInfo();
		}

		public bool CanHorizontallyScroll { get; set; }
		public bool CanVerticallyScroll { get; set; }

		public double ExtentHeight => m_extent.Height;
		public double ExtentWidth => m_extent.Width;

		public double ViewportHeight => m_viewport.Height;
		public double ViewportWidth => m_viewport.Width;

		public double HorizontalOffset => m_offset.X;
		public double VerticalOffset => m_offset.Y;

		public ScrollViewer ScrollOwner { get; set; }

		/// <summary>
		/// Line steps move 20 units, wheel steps 40, and page steps a full viewport. Every step
		/// goes through the clamping setters.
		/// </summary>
		public void LineDown() { SetVerticalOffset(VerticalOffset + 20); }
		public void LineLeft() { SetHorizontalOffset(HorizontalOffset - 20); }
		public void LineRight() { SetHorizontalOffset(HorizontalOffset + 20); }
		public void LineUp() { SetVerticalOffset(VerticalOffset - 20); }

		public void MouseWheelDown() { SetVerticalOffset(VerticalOffset + 40); }
		public void MouseWheelLeft() { SetHorizontalOffset(HorizontalOffset - 40); }
		public void MouseWheelRight() { SetHorizontalOffset(HorizontalOffset + 40); }
		public void MouseWheelUp() { SetVerticalOffset(VerticalOffset - 40); }

		public void PageDown() { SetVerticalOffset(VerticalOffset + ViewportHeight); }
		public void PageLeft() { SetHorizontalOffset(HorizontalOffset - ViewportWidth); }
		public void PageRight() { SetHorizontalOffset(HorizontalOffset + ViewportWidth); }
		public void PageUp() { SetVerticalOffset(VerticalOffset - ViewportHeight); }

		public void SetHorizontalOffset(double offset)
		{
			if (offset < 0 || m_viewport.Width >= m_extent.Width)
			{
				offset = 0;
			}
			else
			{
				if (offset + m_viewport.Width >= m_extent.Width)
				{
					offset = m_extent.Width - m_viewport.Width;
				}
			}

			m_offset.X = offset;
			m_trans.X = -offset;

			InvalidateScrollInfo();
			InvalidateMeasure();
		}

		public void SetVerticalOffset(double offset)
		{
			// Clamps the offset to the range 0 to extent minus viewport, and pins it to 0 when the
			// whole extent fits. For example, extent 150, viewport 100 and a requested offset of
			// 80 give 50.
			if (offset < 0 || m_viewport.Height >= m_extent.Height)
			{
				offset = 0;
			}
			else
			{
				if (offset + m_viewport.Height >= m_extent.Height)
				{
					offset = m_extent.Height - m_viewport.Height;
				}
			}

			m_offset.Y = offset;
			// The negative value on the render transform shifts all children at once. Invalidating
			// measure also leads to a new arrange, which realizes the rows that became visible.
			m_trans.Y = -offset;

			InvalidateScrollInfo();
			InvalidateMeasure();
		}

		/// <summary>
		/// Scrolls just enough to bring the container's bounds into the viewport, checking the
		/// bottom before the top and the right before the left. The requested rectangle is returned
		/// unchanged.
		/// </summary>
		public Rect MakeVisible(Visual visual, Rect rectangle)
		{
			var generator = (ItemContainerGenerator)ItemContainerGenerator;
			var element = (UIElement)visual;
			var index = generator.IndexFromContainer(element);

			var elementBounds = new Rect(new Point(0, 0), element.RenderSize);
			var childPosViewPort = element.TransformToAncestor(this).TransformBounds(elementBounds);
			// Converts the container's bounds from panel coordinates to viewport coordinates by
			// removing the current scroll offsets.
			childPosViewPort.Offset(-HorizontalOffset, -VerticalOffset);

			if (childPosViewPort.Bottom > m_viewport.Height)
			{
				// Example: a container whose bottom is at 130 in a viewport 100 high scrolls the
				// panel down by 30.
				SetVerticalOffset(VerticalOffset + (childPosViewPort.Bottom - m_viewport.Height));
			}
			else if (childPosViewPort.Top < 0)
			{
				SetVerticalOffset(VerticalOffset + childPosViewPort.Top);
			}

			if (childPosViewPort.Right > m_viewport.Width)
			{
				SetHorizontalOffset(HorizontalOffset + (childPosViewPort.Right - m_viewport.Width));
			}
			else if (childPosViewPort.Left < 0)
			{
				SetHorizontalOffset(HorizontalOffset + childPosViewPort.Left);
			}

			return rectangle;
		}
		#endregion
	}
}
