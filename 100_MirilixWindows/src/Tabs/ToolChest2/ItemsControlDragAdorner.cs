using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Mirilix.Windows.UI.Themes;
using System.Windows.Controls;
using System;
using System.Windows.Shapes;

namespace Mirilix.Windows.Tabs.ToolChest2
{
	/// <summary>
	/// Implements an adorner that looks like the given framework element.
	/// </summary>
	class ItemsControlDragAdorner : Adorner
	{
		/// <summary>
		/// The size of the adorner.
		/// </summary>
		private Rect _adornerRect;

		/// <summary>
		/// The offset within the adorner the user clicked to drag.
		/// </summary>
		private Point _offset;

		/// <summary>
		/// Use a visual brush to display the dragged element.
		/// </summary>
		private VisualBrush _visualBrush;

		/// <summary>
		/// Size to use when clipping
		/// </summary>
		private RectangleGeometry _clipRect;

		/// <summary>
		/// The number of items being dragged
		/// </summary>
		private int _itemCount;

		/// <summary>
		/// Initializes a new instance of the ItemsControlDragAdorner class.
		/// </summary>
		/// <param name="adornedElement">The element being dragged.</param>
		/// <param name="draggedItems">The list of items that are being dragged.</param>
		/// <param name="offset">The offset of the dragged button.</param>
		public ItemsControlDragAdorner(UIElement adornedElement, List<FrameworkElement> draggedItems, Point offset) : base(adornedElement)
		{
			// BB-122731: Tools may be tiled elements, so they 'offset' is dependent on where in the element the user clicked,
			// which could be arbitrary depending on how close they are to the side.
			// Generally around the 70-80% range is where tiled elements are located. Centralize them around their "core" area
			// so they're more pleasing during the drag operation.
			_offset = AdjustOffset(draggedItems, offset);
			// Keeps the drag image out of hit testing, so the element under the pointer still
			// receives the drag and drop events.
			this.IsHitTestVisible = false;

			// Visual brush to get the dragged button.
			Grid holder = BuildItemsDisplay(draggedItems);
			_visualBrush = new VisualBrush(holder) { Opacity = .9 };

			// Starts at the origin with the stack's size; SetDragPosition later moves only X and
			// Y.
			_adornerRect = new Rect(new Size(holder.Width, holder.Height));

			_itemCount = draggedItems.Count;

			// Set up clipping to prevent the adorner from being visible outside of it's parent BB-122712
			var fe = adornedElement as FrameworkElement;
			if (fe != null)
			{
				// Clip is taken from the adorned element's size at construction and is not updated
				// if it resizes; non-FrameworkElements get no clip.
				_clipRect = new RectangleGeometry(new Rect(new Size(fe.ActualWidth, fe.ActualHeight)));
			}
		}

		/// <summary>
		/// When the click X lies outside the first item (below 0 or beyond its ActualWidth), it is moved
		/// to 70% of that ActualWidth and Y is kept. For example, ActualWidth 100 and X 140 give (70, Y).
		/// </summary>
		private static Point AdjustOffset(List<FrameworkElement> draggedItems, Point offset)
		{
			if (draggedItems.Count > 0)
			{
				// Normally, the tool will be somewhere near the middle
				if (offset.X < 0 || offset.X > draggedItems[0].ActualWidth)
				{
					return new Point(draggedItems[0].ActualWidth * 0.7, offset.Y);
				}
			}

			return offset;
		}

		/// <summary>
		/// Builds an 'image' of the items to display when the user drags. A limited amount
		/// of the tools are shown as a visual stack.
		/// </summary>
		/// <param name="items">The list of items that need to be dragged</param>
		/// <returns>The 'image' of the list.</returns>
		private Grid BuildItemsDisplay(List<FrameworkElement> items)
		{
			Grid grid = new Grid() { HorizontalAlignment = HorizontalAlignment.Left };
			double maxWidth = 0;
			// just show first 5 tools in a stack
			for (int i = Math.Min(items.Count - 1, 4); i >= 0; i--)
			{
				FrameworkElement curTool = items[i];
				if (curTool != null)
				{
					VisualBrush visualBrush = new VisualBrush(curTool);
					var r = new Rectangle()
					{
						Width = curTool.ActualWidth,
						Height = curTool.ActualHeight,
						Fill = visualBrush,
						HorizontalAlignment = HorizontalAlignment.Left,
						VerticalAlignment = VerticalAlignment.Top,
						Margin = new Thickness(i == 0 ? 0 : (curTool.ActualWidth * 0.6) + (i * 0.2 * curTool.ActualWidth), 0, 0, 0)
					};
					// Item i is shifted right by 0.6w + 0.2·i·w. For w = 40 and five items the
					// offsets are 0, 32, 40, 48 and 56, so the stack is 96 wide.
					maxWidth = Math.Max(maxWidth, curTool.ActualWidth + r.Margin.Left);
					grid.Children.Add(r);
				}
			}
			grid.Width = maxWidth;
			// Requires a non-empty list with a non-null first item; otherwise this throws.
			grid.Height = items[0].ActualHeight;

			return grid;
		}

		/// <summary>
		/// Update the location of the adorner.
		/// </summary>
		/// <param name="pt">The new location.</param>
		public void SetDragPosition(Point pt)
		{
			// Only change position and "invalidate" visual if previous position changed enough
			if (System.Math.Abs(pt.X - _offset.X - _adornerRect.X) > 3 ||
				System.Math.Abs(pt.Y - _offset.Y - _adornerRect.Y) > 3)
			{
				// Moves of 3 px or less on both axes are ignored to avoid redraws. The top-left
				// corner is the pointer position minus the grab offset.
				_adornerRect.X = pt.X - _offset.X;
				_adornerRect.Y = pt.Y - _offset.Y;

				// Have the parent refresh our display.
				this.InvalidateVisual();
			}
		}

		/// <summary>
		/// Have this adorned object show our display.
		/// </summary>
		/// <param name="drawingContext">The drawing context to display the element in.</param>
		protected override void OnRender(DrawingContext drawingContext)
		{
			if (_clipRect != null)
			{
				drawingContext.PushClip(_clipRect);
			}
			drawingContext.DrawRectangle(_visualBrush, null, _adornerRect);

			// The count badge appears only for multi-item drags. It is drawn after the image so it
			// sits on top, inside the same clip.
			if (_itemCount > 1)
			{
				DrawItemCount(drawingContext);
			}
		}

		/// <summary>
		/// Display the count of items being dragged.
		/// </summary>
		/// <param name="drawingContext">The context to use for drawing.</param>
		private void DrawItemCount(DrawingContext drawingContext)
		{
			FormattedText formattedText = new FormattedText(_itemCount.ToString(),
				System.Globalization.CultureInfo.CurrentUICulture,
				FlowDirection.LeftToRight,
				new Typeface(BBTheme.Theme.FontFactory.CreateBodyFont().FontFamily.Name),
				12,
				new SolidColorBrush(System.Windows.Media.Color.FromRgb(BBTheme.Theme.PrimaryTextColor.R,
					BBTheme.Theme.PrimaryTextColor.G,
					BBTheme.Theme.PrimaryTextColor.B)),
				System.Windows.Media.VisualTreeHelper.GetDpi(this).PixelsPerDip);

			// Theme colours are rebuilt from RGB only, so the badge is fully opaque. The pill is
			// 18 high and the text width plus 12 wide, starting 4 px in from the image corner.
			drawingContext.DrawRoundedRectangle(new SolidColorBrush(System.Windows.Media.Color.FromRgb(BBTheme.Theme.RecessedUIColor.R,
					BBTheme.Theme.RecessedUIColor.G,
					BBTheme.Theme.RecessedUIColor.B)),
				new Pen(),
				new Rect(_adornerRect.Left + 4, _adornerRect.Top + 4, formattedText.WidthIncludingTrailingWhitespace + 12, 18),
				12, 12);

			// The text starts 6 px inside the pill's left edge (10 − 4), leaving 6 px on the
			// right.
			drawingContext.DrawText(formattedText, new Point(_adornerRect.Left + 10, _adornerRect.Top + 6));
		}
	}
}
