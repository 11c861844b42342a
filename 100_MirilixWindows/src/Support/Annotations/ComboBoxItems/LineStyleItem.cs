using System;
using System.Drawing;
using System.Windows.Forms;

using DradeZa.Annotations;
using DradeZa.Util;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Framework.Redline.Support;
using Mirilix.Redline.Support.Annotations.ComboBoxItems;

namespace Mirilix.Windows.Support.Annotations.ComboBoxItems
{
    /// <summary>
    /// A LineStyle entry for the border style comboBox
    /// </summary>
    public class LineStyleItem : AStyleItem
    {
        /// <summary>
        /// Stores our title
        /// </summary>
        private string title;
        /// <summary>
        /// Stores the dash pattern
        /// </summary>
        private float[] pattern;
        /// <summary>
        /// Stores the cloud intensity
        /// </summary>
        private int cloudIntensity;

        /// <summary>
        /// Creates a LineStyleItem
        /// </summary>
        /// <param name="pTitle">The line style title</param>
        /// <param name="pPattern">The pattern for the dash style, null if it is a solid line</param>
        /// <param name="pCloudIntensity">Cloud intensity, 0 for no cloud</param>
        public LineStyleItem(string pTitle, float[] pPattern, int pCloudIntensity)
        {
            this.title = pTitle;
            this.pattern = pPattern;
            this.cloudIntensity = pCloudIntensity;
        }

        /// <summary>
        /// The line style title
        /// </summary>
        public string Title
        {
            get { return title; }
        }
        /// <summary>
        /// The pattern for the dash style
        /// </summary>
        public float[] Pattern
        {
            get { return pattern; }
        }
        /// <summary>
        /// Cloud intensity, 0 for no cloud
        /// </summary>
        public int CloudIntensity
        {
            get { return cloudIntensity; }
        }

        /// <summary>
        /// Returns our title
        /// </summary>
        /// <returns>Our title</returns>
        public override string ToString()
        {
            return title;
        }

        /// <summary>
        /// Draws our item into the Graphics object with colors matching the theme
        /// </summary>
        /// <param name="e"></param>
        public override void DrawItem(DrawItemEventArgs e)
        {
            DrawItem(e, false);
        }

        /// <summary>
        /// Draws our item into the Graphics object using system colors instead of theme colors
        /// when set to preview mode
        /// </summary>
        /// <param name="e"></param>
        /// <param name="pPreviewMode">Whether or not to draw in preview mode (system colors if true)</param>
        internal void DrawItem(DrawItemEventArgs e, bool pPreviewMode)
        {
            Color tempColor;
            if (pPreviewMode)
            {
                if ((e.State & DrawItemState.Disabled) == DrawItemState.Disabled)
                {
                    e.Graphics.FillRectangle(SystemBrushes.Control, e.Bounds);
                    tempColor = SystemColors.GrayText;
                }
                else
                {
                    e.DrawBackground();
                    tempColor = e.ForeColor;
                }
            }
            else
            {
                // Outside preview mode no background is painted. Only the theme foreground color
                // is used.
                tempColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            }
            
            // The 3 is a horizontal inset in pixels at each end of the line. No end markers are
            // drawn in the list.
            DrawLine(e.Graphics,
                e.Bounds,
                ((e.State & DrawItemState.Selected) == DrawItemState.Selected),
                ((e.State & DrawItemState.Disabled) == DrawItemState.Disabled),
                3,
                Annotation.LineEndEnum.None,
                Annotation.LineEndEnum.None,
                tempColor);
        }
        
        /// <summary>
        /// Draws the item into the Graphics object
        /// </summary>
        /// <param name="g">The graphics object to draw into</param>
        /// <param name="r">The rectangle to draw into</param>
        /// <param name="pSelected"></param>
        /// <param name="pDisabled"></param>
        /// <param name="pXPadding"></param>
        /// <param name="pLineStyleStart"></param>
        /// <param name="pLineStyleEnd"></param>
        /// <param name="c"></param>
        internal void DrawLine(
            Graphics g, 
            Rectangle r,
            bool pSelected,
            bool pDisabled,
            int pXPadding,
            Annotation.LineEndEnum pLineStyleStart, 
            Annotation.LineEndEnum pLineStyleEnd, 
            Color c)
        {
            Color drawColor = c;
            Pen pen = new Pen(drawColor, 2.0f);
            // Both points sit on the vertical middle of r. The integer division rounds down for
            // odd heights.
            Point sp = new Point(r.X + pXPadding, r.Height / 2 + r.Y);
            Point ep = new Point(r.X + r.Width - pXPadding, r.Height / 2 + r.Y);
			
            // A dash pattern takes precedence, so cloudIntensity is ignored whenever a pattern is
            // set.
            if (this.pattern != null)
            {
                pen.DashPattern = this.pattern;
                g.DrawLine(pen, sp, ep);
            }
            else
            {
                bool drawCloud = false;
                int unitWidth = 0;
                switch (this.cloudIntensity)
                {
                    // Any intensity other than 1 or 2, including 0, draws a plain solid line.
                    default:
                        g.DrawLine(pen, sp, ep);
                        break;
                    case 1:
                        drawCloud = true;
                        // Intensity 1 gives larger scallops. With a height of 20 the circles are
                        // 36 pixels wide, against 20 for intensity 2.
                        unitWidth = (int)(r.Height * 1.8F);
                        break;
                    case 2:
                        drawCloud = true;
                        unitWidth = r.Height;
                        break;
                }
                if (drawCloud)
                {
                    // Circles step by unitWidth - 4 so that neighbours overlap by 4 pixels. With a
                    // width of 100 and a unit of 36 that is 94 / 32 + 1 = 3 circles. unitWidth
                    // must be greater than 4, or the division fails.
                    int poolRows = ((r.Width - 6) / (unitWidth - 4)) + 1;
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    // All arcs are clipped to r inset by 3 pixels horizontally and 2 pixels
                    // vertically.
                    g.SetClip(new Rectangle(r.X + 3, r.Y + 2, r.Width - 6, r.Height - 4));
                    for (int a = 0; a < poolRows; a++)
                    {
                        Rectangle innerCloudRect = new Rectangle(r.X + 3 + a * (unitWidth - 4), r.Y + 2, unitWidth, unitWidth);

                        Region oldClip = g.Clip;
                        // This is the ellipse of the next circle. Excluding it from the clip hides
                        // the overlapped part of the current circle, leaving only scalloped arcs.
                        Rectangle newClipRect = new Rectangle(innerCloudRect.X + unitWidth - 4, innerCloudRect.Y, unitWidth, unitWidth);
                        
                        System.Drawing.Drawing2D.GraphicsPath newClip = new System.Drawing.Drawing2D.GraphicsPath();
                        newClip.AddEllipse(newClipRect);
                        Region newClipRegion = new Region();
                        newClipRegion.MakeInfinite();
                        newClipRegion.Xor(newClip);
                        // Intersecting with the saved clip keeps the inset bounds in force.
                        newClipRegion.Intersect(oldClip);

                        g.Clip = newClipRegion;
                        g.DrawEllipse(pen, innerCloudRect);
                        g.Clip = oldClip;
                        oldClip.Dispose();
                        newClipRegion.Dispose();
                        newClip.Dispose();
                    }
                    // The Graphics object belongs to the list item drawing, so its clip must not
                    // leak to later drawing.
                    g.ResetClip();
                }
            }

            if (!pLineStyleStart.Equals(Annotation.LineEndEnum.None) || !pLineStyleEnd.Equals(Annotation.LineEndEnum.None))
            {
                // End markers are always solid, even on dashed styles.
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
				Brush b = new SolidBrush(drawColor);
                
				if (!pLineStyleStart.Equals(Annotation.LineEndEnum.None)) DoNotesLeader(g, pLineStyleStart, b, pen, sp, ep, true);
				if (!pLineStyleEnd.Equals(Annotation.LineEndEnum.None))	DoNotesLeader(g, pLineStyleEnd, b, pen, sp, ep, false);
			
                b.Dispose();
            }
            pen.Dispose();
        }

		/// <summary>
		/// Draws the ends of a line
		/// </summary>
		/// <param name="rg">The graphics object to draw into</param>
		/// <param name="pLineStyle">The type of end to draw</param>
		/// <param name="b">The brush to fill closed points with</param>
		/// <param name="p">The pen to use when drawing lines between points</param>
		/// <param name="sp">The start point of the line</param>
		/// <param name="ep">The end point of the line</param>
		/// <param name="pStart">If the line is the start link or the end link</param>
		private void DoNotesLeader(Graphics rg, Annotation.LineEndEnum pLineStyle, Brush b, Pen p, PointF sp, PointF ep, bool pStart)
		{
			System.Drawing.Drawing2D.GraphicsPath endPath = null;

			if (pStart)
			{
				endPath = GraphicUtil.BuildEndPoint(sp, ep, pLineStyle, 2.5F);
			}
			else
			{
				// For the end marker the point arguments are swapped, so the marker faces the
				// opposite way from the start marker.
				endPath = GraphicUtil.BuildEndPoint(ep, sp, pLineStyle, 2.5F);
			}
            
			System.Drawing.Drawing2D.Matrix oldMatrix = rg.Transform;
			// This mirrors vertically about the horizontal line through sp.Y, so points on the
			// line stay in place while the marker shape is flipped.
			using (System.Drawing.Drawing2D.Matrix mirror = new System.Drawing.Drawing2D.Matrix(1, 0, 0, -1, 0, sp.Y * 2)) rg.MultiplyTransform(mirror);
			// Only closed shapes are filled. Every shape also gets an outline from the pen below.
			switch (pLineStyle)
			{
				case Annotation.LineEndEnum.Square:
				case Annotation.LineEndEnum.Circle:
				case Annotation.LineEndEnum.Diamond:
				case Annotation.LineEndEnum.ClosedArrow:
				case Annotation.LineEndEnum.RClosedArrow:
					rg.FillPath(b, endPath);
					break;
			}
			rg.DrawPath(p, endPath);
			// The saved transform is restored so the mirroring applies only to this marker.
			rg.Transform = oldMatrix;
			oldMatrix.Dispose();
			endPath.Dispose();
			return;            
		}
    }
}
