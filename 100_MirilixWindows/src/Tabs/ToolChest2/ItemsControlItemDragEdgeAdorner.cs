/*
 * Draws a 4-unit line in the theme's focused-item colour along one edge of the adorned element, to
 * mark where a dragged item would land. The edge is set at construction and can be changed through
 * Edge, after which the caller must invalidate the visual to redraw it.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.WPF;

namespace Mirilix.Windows.Tabs.ToolChest2
{
	internal class ItemsControlItemDragEdgeAdorner : Adorner
	{
		internal enum EdgeType
		{
			Top,
			Bottom,
			Left,
			Right
		}

		public ItemsControlItemDragEdgeAdorner(UIElement adornedElement, EdgeType edge) : base(adornedElement)
		{
			Edge = edge;
			// Hit testing is off so the marker never catches the mouse and drag events meant for
			// the element beneath it.
			IsHitTestVisible = false;
		}

		public EdgeType Edge { get; set; }

		protected override void OnRender(DrawingContext drawingContext)
		{
			if (AdornedElement is FrameworkElement adornedElement)
			{
				var rect = new Rect(new Size(adornedElement.ActualWidth, adornedElement.ActualHeight));
				var pen = new Pen(new SolidColorBrush(BBTheme.Theme.ItemFocusedColor.ToWPF()), 4.0);
				switch (Edge)
				{
					case EdgeType.Top:
						drawingContext.DrawLine(pen, rect.TopLeft, rect.TopRight);
						break;
					case EdgeType.Bottom:
						drawingContext.DrawLine(pen, rect.BottomLeft, rect.BottomRight);
						break;
					case EdgeType.Left:
						drawingContext.DrawLine(pen, rect.TopLeft, rect.BottomLeft);
						break;
					case EdgeType.Right:
						drawingContext.DrawLine(pen, rect.TopRight, rect.BottomRight);
						break;
					default:
						break;
				}
			}
		}
	}
}
