using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using BBTheme = Mirilix.Windows.UI.Themes.BBTheme;

namespace Mirilix.Windows.UI.WPF.Behaviors
{
	/// <summary>
	/// ItemsControlDragAdorner Placeholder for the element that is being dragged
	/// </summary>
	internal class ItemsControlDragAdorner : Adorner
	{
		/// <summary>
		/// X and Y follow the drag point while Width and Height keep the size of the drawn items,
		/// so one rectangle gives both position and size.
		/// </summary>
		private Rect _adornerRect;
		private VisualBrush _visualBrush;
		private RectangleGeometry _clipRect;
		private int _itemCount;

		/// <summary>
		/// Initializes a new instance of the <see cref="ItemsControlDragAdorner"/> class.
		/// </summary>
		public ItemsControlDragAdorner(UIElement adornedElement, List<Control> draggedItems)
			: base(adornedElement)
		{
			// At most five non-null items are stacked; three 100x20 items give a 100x60 visual,
			// and the width is taken from the last item added.
			Grid drawTarget = BuildItemsDisplay(draggedItems);

			// Keeps the adorner from becoming the element under the pointer while it follows the
			// drag.
			IsHitTestVisible = false;
			_visualBrush = new VisualBrush(drawTarget);
			_visualBrush.Opacity = 0.60;
			_adornerRect = new Rect(new Size(drawTarget.Width, drawTarget.Height));
			// Counts every dragged item, including nulls and those past the fifth, so the badge
			// can show more than are drawn.
			_itemCount = draggedItems.Count;

			if (adornedElement is FrameworkElement f)
			{
				// Clip the drag adorner to the width of the dragged items and the height of the bound items control
				_clipRect = new RectangleGeometry(new Rect(new Size(drawTarget.Width, f.ActualHeight)));
			}
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="ItemsControlDragAdorner"/> class.
		/// </summary>
		public ItemsControlDragAdorner(UIElement adornedElement, FrameworkElement draggedItem)
			: base(adornedElement)
		{
			IsHitTestVisible = false;
			// Visual brush is a painting brush that paints with a visual
			_visualBrush = new VisualBrush(draggedItem);
			// Set the transparency
			_visualBrush.Opacity = BBTheme.Theme.SelectedOpacity;
			// Set the size
			_adornerRect = new Rect(new Size(draggedItem.ActualWidth, draggedItem.ActualHeight));

			if (adornedElement is FrameworkElement f)
			{
				// Clip the drag element to the width of the dragged item and the height of the bound items control
				_clipRect = new RectangleGeometry(new Rect(new Size(draggedItem.ActualWidth, f.ActualHeight)));
			}
		}
		

		private Grid BuildItemsDisplay(List<Control> items)
		{
			Grid ret = new Grid();

			// Height starts at 0 because it is a running total; the StackPanel default of NaN
			// would stay NaN after each addition.
			StackPanel drawItems = new StackPanel { Height = 0 };

			// i counts drawn items and j walks the list, so null entries are skipped without using
			// up one of the five slots.
			for (int i = 0, j = 0; j < items.Count && i < 5; j++)
			{
				var item = items[j];

				if (item != null)
				{
					VisualBrush brush = new VisualBrush(item);

					Rectangle newRec = new Rectangle
					{
						Width = item.ActualWidth,
						Height = item.ActualHeight,
						Fill = brush
					};

					// Add the rectangles to the grid
					drawItems.Children.Add(newRec);

					// Keep the width of the items and a running total of their height
					drawItems.Width = newRec.Width;
					drawItems.Height += newRec.Height;

					i++;
				}
			}

			ret.Children.Add(drawItems);

			// Set the final height and width of drag visual to those of the stacked items
			ret.Width = drawItems.Width;
			ret.Height = drawItems.Height;

			return ret;
		}

		/// <summary>
		/// Set the position of the drag adorner
		/// </summary>
		public void SetDragPosition(Point pt)
		{
			// Make sure there is meaningful movement before redrawing the adorner
			if (Math.Abs(pt.X - _adornerRect.X) > 3 || Math.Abs(pt.Y - _adornerRect.Y) > 3)
			{
				// Moves of 3 units or less on both axes keep the old position and skip the redraw.
				_adornerRect.X = pt.X;
				_adornerRect.Y = pt.Y;
				InvalidateVisual();
			}
		}

		/// <summary>
		/// Override. Draw the adorner.
		/// </summary>
		protected override void OnRender(DrawingContext drawingContext)
		{
			// Clip the rendered visual if a clip rectangle is provided
			if (_clipRect != null)
			{
				drawingContext.PushClip(_clipRect);
			}

			// Draw the toolbar or control that the drop target is being rendered over. 
			drawingContext.DrawRectangle(_visualBrush, null, _adornerRect);

			// A single item gets no count badge.
			if (_itemCount > 1)
			{
				// overlay bubble
				FormattedText t = new FormattedText(_itemCount.ToString(), System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface(BBTheme.Theme.FontFactory.CreateBodyFont().FontFamily.Name), 12, new SolidColorBrush(Color.FromRgb(BBTheme.Theme.PrimaryTextColor.R, BBTheme.Theme.PrimaryTextColor.G, BBTheme.Theme.PrimaryTextColor.B)), VisualTreeHelper.GetDpi(this).PixelsPerDip);

				// The badge sits 15 right and 20 down from the corner, 18 high, with 6 units of
				// padding each side of the text; text 14 wide gives a 26 wide badge.
				drawingContext.DrawRoundedRectangle(new SolidColorBrush(Color.FromRgb(BBTheme.Theme.RecessedUIColor.R, BBTheme.Theme.RecessedUIColor.G, BBTheme.Theme.RecessedUIColor.B)), new Pen(), new Rect(_adornerRect.Left + 15, _adornerRect.Top + 20, 12 + t.WidthIncludingTrailingWhitespace, 18), 12, 12);
				drawingContext.DrawText(t, new Point(_adornerRect.Left + 21, _adornerRect.Top + 22));
			}
		}
	}

}
