#region

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Mirilix.Utilities.GUI.Support;

#endregion

namespace Mirilix.Utilities.GUI.TreeListView
{
	/// <summary>
	/// LVSubItem representing a Color, that will be displayed as a colored rectangle.
	/// </summary>
	public class TLSubItemColor : ATLSubItem
	{
		/// <summary>
		/// This is scaled once, when the type is first used.
		/// </summary>
		internal static readonly int ShapeSize = FormsUtil.ScaleUIHiRes(12);

		private Color	 m_Color;
		private ColorShapeEnum  m_Shape;

		public enum ColorShapeEnum {
			Square, Circle, Triangle, Diamond, Checkmark
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="pColor">The color</param>
		public TLSubItemColor(Color pColor)
		{
			m_Color = pColor;
			m_Shape = ColorShapeEnum.Square;
		}

		/// <summary>
		/// Gets the color.
		/// </summary>
		public Color Color
		{
			get { return m_Color; }
		}

		public ColorShapeEnum Shape
		{
			get { return m_Shape; }
			set { m_Shape = value; }
		}

		/// <summary>
		/// Gets a value indicating whether clipping must occur before painting the contents of this LVSubItem.
		/// </summary>
		protected internal override bool ClipWhenDrawing
		{
			// Clipping keeps the shape inside the cell when the cell is smaller than ShapeSize.
			get	{	return true; }
		}

		/// <summary>
		/// Gets the height of the item, which is the parent's standard height.
		/// </summary>
		public override int Height
		{
			get { return m_oParent.StandardHeight; }
		}

		/// <summary>
		/// Paints this LVSubItem. By the time this is called, the graphics object must be translated such that (0,0)
		/// corresponds to this item's location. 
		/// </summary>
		/// <param name="g">Graphics object</param>
		/// <param name="pActive">True if the item is active</param>
		public override void Paint(Graphics g, bool pActive)
		{
			PaintColor(g, Rectangle);
		}

		/// <summary>
		/// Paints the contents of this LVSubItem within the given rectangle. This is used to paint items in popup lists.
		/// </summary>
		/// <param name="g">Graphics object</param>
		/// <param name="pRectangle">Rectangle into which to paint</param>
		/// <param name="pForeColor">Text color</param>
		/// <param name="pActive">True if the item is active</param>
		/// <param name="pAllowMultiline">True if multiline items are allowed</param>
		public override void PaintPopup(Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive, bool pAllowMultiline)
		{
			PaintColor(g, pRectangle);
		}

		private void PaintColor(Graphics graphics, Rectangle pRectangle)
		{
			// The shape keeps a fixed size and is centered in the rectangle, whatever the
			// rectangle's size.
			float halfSize = ShapeSize / 2f;
			PointF center = new PointF(pRectangle.X + pRectangle.Width/2f, 
												pRectangle.Y + pRectangle.Height/2f);

			GraphicsPath path = new GraphicsPath();
			// The Graphics is shared with the rest of the view, so the old mode is restored at the
			// end. Square keeps the current mode, and every other shape switches to HighQuality.
			SmoothingMode oldSmoothing = graphics.SmoothingMode;
			switch (m_Shape)
			{
				case ColorShapeEnum.Square:
					{

						// Corners are truncated to int. With halfSize 6 and center (50.5, 10) the
						// square spans x 44..56 and y 4..16.
						path.AddRectangle(new Rectangle((int)(center.X - halfSize), 
														(int)(center.Y - halfSize),
														(int)(halfSize*2f), (int)(halfSize * 2f)));

					}
					break;
				case ColorShapeEnum.Circle:
					{
						path.AddEllipse(new Rectangle((int)(center.X - halfSize), 
													 (int)(center.Y - halfSize),
													 (int)(halfSize * 2f), (int)(halfSize * 2f)));
						graphics.SmoothingMode = SmoothingMode.HighQuality;
					}
					break;
				case ColorShapeEnum.Triangle:
					{
						PointF[] points = new PointF[3];
						// Angles of 270°, 150° and 30° put the vertices on a circle of radius
						// halfSize. Screen y points down, so 270° is the apex above the center.
						// For halfSize 6 the points are (cx, cy-6), (cx-5.2, cy+3) and (cx+5.2,
						// cy+3).
						double[] angles = new double[3] {Math.PI*3.00/2.00,
															Math.PI*5.00/6.00,
															Math.PI*1.00/6.00};

						for (int i = 0; i < 3; i++)
						{
							double angle = angles[i];
							float x = (float)(halfSize*Math.Cos(angle));
							float y = (float)(halfSize*Math.Sin(angle));
							points[i] = new PointF(center.X + x, center.Y + y);
						}

						// The path is left open, and FillPath closes it from the last point back
						// to the first.
						path.AddLines(points);
						graphics.SmoothingMode = SmoothingMode.HighQuality;
					}
					break;
				case ColorShapeEnum.Diamond:
					{

						path.AddLine(center.X, center.Y - halfSize, center.X + halfSize, center.Y);
						path.AddLine(center.X + halfSize, center.Y, center.X, center.Y + halfSize);
						path.AddLine(center.X, center.Y + halfSize, center.X - halfSize, center.Y);
						path.AddLine(center.X - halfSize, center.Y, center.X, center.Y - halfSize);

						graphics.SmoothingMode = SmoothingMode.HighQuality;
					}
					break;
				case ColorShapeEnum.Checkmark:
					{

						// Offsets are fractions of halfSize, so the outline stays in the same
						// ShapeSize box as the other shapes: x runs from -1 to 1 and y stays
						// within about ±0.75.
						PointF[] points = new PointF[] { new PointF(center.X - 1f*halfSize, center.Y + 0.0204121792695f*halfSize), 		// (x,y)
															new PointF(center.X - 0.7735472f*halfSize, center.Y - 0.2060403499f*halfSize), 		// (x,y)
															new PointF(center.X - 0.2715433f*halfSize, center.Y + 0.2964642613f*halfSize), 		// (x,y)
															new PointF(center.X + 0.7730459f*halfSize, center.Y - 0.7486262347f*halfSize), 	// (x,y)
															new PointF(center.X + 1f*halfSize, center.Y - 0.5226735655f*halfSize), 				// (x,y)
															new PointF(center.X - 0.27093855f*halfSize, center.Y + 0.7486262347f*halfSize) };	// (x,y)

						path.AddLines(points);

						graphics.SmoothingMode = SmoothingMode.HighQuality;
					}
					break;
			}

			Brush brush = new SolidBrush(m_Color);
			graphics.FillPath(brush, path);
			brush.Dispose();
			path.Dispose();

			graphics.SmoothingMode = oldSmoothing;
		}

		public override bool Equals(object obj)
		{
			TLSubItemColor subItemColor = obj as TLSubItemColor;

			if (subItemColor == null) {
				return false;
			}

			// Only the color counts, so two items with different shapes are equal.
			return subItemColor.Color == m_Color;
		}

		public override int GetHashCode ()
		{
			return m_Color.GetHashCode();
		}

		public override string ToString()
		{
			// This is the signed ARGB value, so opaque white prints as -1.
			return m_Color.ToArgb().ToString();
		}

		public override string GetSummaryString(bool pIncludeFormatting = true)
		{
			// Alpha is dropped and the hex is upper case, so R=255, G=128, B=0 gives "#FF8000".
			string text = "#" + BitConverter.ToString(new[] { m_Color.R, m_Color.G, m_Color.B }).Replace("-", "");
			return text;
		}

		public override string GetCopyString(bool pIncludeFormatting = true)
		{
			return GetSummaryString();
		}

		public override int GetPreferredWidth()
		{
			// The width is the shape plus 4 pixels of margin.
			return ShapeSize + 4;
		}

		public override ATLSubItem Clone()
		{
			var copy = new TLSubItemColor(m_Color);
			copy.m_Shape = m_Shape;
			copy.m_oTLView = m_oTLView;
			copy.m_oParent = null;
			copy.m_oLocation = m_oLocation;
			copy.m_iWidth = m_iWidth;
			copy.m_bReadOnly = m_bReadOnly;
			copy.m_oColumn = m_oColumn;
			return copy;
		}
	}
}
