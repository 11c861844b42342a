/*
 * Represents one line-end style as an owner-drawn combo box or list entry. ToString gives its
 * caption, and DrawItem paints a short horizontal sample line with the end shape at one end.
 * Equals and GetHashCode make items with the same line-end value interchangeable. The dropdown
 * path draws with the color table colors, while list views pass true to use the system background
 * and foreground instead.
 */
using System.Drawing;
using DradeZa.Annotations;
using System.Windows.Forms;
using Mirilix.Utilities.GUI.Support;
using DradeZa.Util;
using System.Drawing.Drawing2D;

namespace Mirilix.Redline.Support.Annotations.ComboBoxItems
{
    public class LineEndItem : AStyleItem
    {
        //MEMBERS////////////////////////////////////////////////
        private Annotation.LineEndEnum myLineEndEnu;
        /// <summary>
        /// True for an item describing the start of a line, false for the end; it only changes
        /// which point of the sample line is passed first when the shape is built.
        /// </summary>
        private bool myStart;

        //INIT////////////////////////////////////////////////
        public LineEndItem(Annotation.LineEndEnum pLineEndEnu, bool pStart)
        {
            myLineEndEnu = pLineEndEnu;
            myStart = pStart;
        }

        //PROPERTIES////////////////////////////////////////////////
        public Annotation.LineEndEnum LineEndEnu
        {
            get
            {
                return myLineEndEnu;
            }
        }

        //STRING RENDERING////////////////////////////////////////////////
        public override string ToString()
        {
            switch (myLineEndEnu)
            {
                case Annotation.LineEndEnum.None:
                    return "None";
                case Annotation.LineEndEnum.Arrow:
                    return "Open";
                case Annotation.LineEndEnum.ClosedArrow:
                    return "Closed";
                case Annotation.LineEndEnum.OpenArrowReversed:
                    return "Open (Reversed)";
                case Annotation.LineEndEnum.ClosedArrowReversed:
                    return "Closed (Reveresed)";
                case Annotation.LineEndEnum.Butt:
                    return "Butt";
                case Annotation.LineEndEnum.Diamond:
                    return "Diamond";
                case Annotation.LineEndEnum.Round:
                    return "Round";
                case Annotation.LineEndEnum.Square:
                    return "Square";
                case Annotation.LineEndEnum.Slash:
                    return "Slash";
            }
            // Any value not listed above falls back to the same caption as None.
            return "None";
        }

        //RENDERING DROPDOWN////////////////////////////////////////////////
        internal override void DrawItem(DrawItemEventArgs e)
        {
            // The dropdown always draws with the toolbar color table rather than the system item
            // colors.
            DrawItem(e, false);
        }

        //RENDERING LIST VIEW////////////////////////////////////////////////
        internal void DrawItem(DrawItemEventArgs e, bool pUseBorderColor)
        {
            Color borderColor;
            Brush itemBackColor = null;

            // Selected wins over disabled when both flags are set, because the branches are
            // checked in this order.
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {//if we are selected, then set the background to the highlight color, and set the border color as black
                if (pUseBorderColor)
                {
                    borderColor = e.ForeColor;
                    e.DrawBackground();
                }
                else
                {
                    borderColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
                    itemBackColor = new SolidBrush(ColorUtil.BB_COLOR_TABLE.ToolbarHighlight);
                }
            }
            else if ((e.State & DrawItemState.Disabled) == DrawItemState.Disabled)
            {//if we are disabled, then set the background to control, and border color to gray text
                if (pUseBorderColor)
                {
                    itemBackColor = new SolidBrush(SystemColors.Control);
                    borderColor = SystemColors.GrayText;
                }
                else
                {
                    itemBackColor = new SolidBrush(SystemColors.Control);
                    borderColor = Color.DarkGray;
                }
            }
            else
            {
                if (pUseBorderColor)
                {
                    e.DrawBackground();
                    borderColor = Color.Black;
                }
                else
                {
                    borderColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
                }
            }
            // Smoothing is off while the background rectangle is filled so its edges stay crisp,
            // and is switched to high quality just before the line and shape are drawn.
            e.Graphics.SmoothingMode = SmoothingMode.None;

            if (itemBackColor != null)
            {
                e.Graphics.FillRectangle(itemBackColor, e.Bounds);
            }
            Pen p = new Pen(borderColor, 2);
            Brush b = new SolidBrush(borderColor);
            // The sample line runs across the item at its vertical middle with a 12 pixel margin
            // on each side. For bounds X 0, Y 10, width 100 and height 20 it goes from (12, 20) to
            // (88, 20). Height uses integer division, so a height of 21 also gives 10.
            Point p0 = new Point(e.Bounds.X + 12, e.Bounds.Height / 2 + e.Bounds.Y);
            Point p1 = new Point(e.Bounds.X + e.Bounds.Width - 12, e.Bounds.Height / 2 + e.Bounds.Y);
            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            e.Graphics.DrawLine(p, p0, p1);
            using (Region clipRegion = new Region(e.Bounds)) { e.Graphics.Clip = clipRegion; }
            GraphicsPath g = null;
            // Start items pass the left point to BuildEndPoint first, and end items pass the right
            // point first.
            if (myStart)
            {
                g = GraphicUtil.BuildEndPoint(p0, p1, myLineEndEnu, 2.5f);
            }
            else
            {
                g = GraphicUtil.BuildEndPoint(p1, p0, myLineEndEnu, 2.5f);
            }

            // The current transform is kept so it can be put back once the mirror below is no
            // longer needed.
            Matrix t = e.Graphics.Transform;
            // The matrix maps y to 2 × centre − y, flipping the drawing vertically about the
            // sample line. With a centre of 20, a path point at y 15 is drawn at y 25, while the
            // line itself at y 20 stays in place.
            using (Matrix mirror = new Matrix(1, 0, 0, -1, 0, (e.Bounds.Y + e.Bounds.Height / 2) * 2f)) { e.Graphics.MultiplyTransform(mirror); }
            // Only the closed shapes are filled with the border color; open arrows, butt and slash
            // are drawn as outline only by DrawPath.
            switch (myLineEndEnu)
            {
                case Annotation.LineEndEnum.Square:
                case Annotation.LineEndEnum.Round:
                case Annotation.LineEndEnum.Diamond:
                case Annotation.LineEndEnum.ClosedArrow:
                case Annotation.LineEndEnum.ClosedArrowReversed:
                    e.Graphics.FillPath(b, g);
                    break;
            }
            e.Graphics.DrawPath(p, g);
            // Restoring the saved transform and resetting the clip keep the mirror and the
            // clipping from affecting later drawing on the same Graphics.
            e.Graphics.Transform = t;
            t.Dispose();
            g.Dispose();
            e.Graphics.ResetClip();
            if (itemBackColor != null)
            {
                itemBackColor.Dispose();
            }
            p.Dispose();
            b.Dispose();
        }

        //EQUALITY////////////////////////////////////////////////
        public override bool Equals(object obj)
        {
            // Only the line-end value is compared, so a start item and an end item with the same
            // value are equal; this matches the hash below.
            return obj is LineEndItem && (obj as LineEndItem).LineEndEnu == this.myLineEndEnu;
        }
        public override int GetHashCode()
        {
            // This hash is derived from LineEndEnu, so equal items hash alike.
            return myLineEndEnu.GetHashCode();
        }
    }
}
