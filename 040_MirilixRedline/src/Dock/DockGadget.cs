/*
 * Shows a docking drop target: a half-transparent overlay drawn over an optional background bitmap
 * marks where a dragged item would land, and a round selector with four arrows sits at the centre.
 * While something is dragged over the control, the DragOver handler maps the cursor to a
 * GadgetDropState through GetState, stores it and repaints. OnPaint then shades the matching half,
 * or the whole control for Fill, and highlights the matching quarter of the circle. GetState and
 * OnPaint each compute the same centre and 96-pixel square, so the hit test and the drawing must
 * be changed together.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Mirilix.Utilities.GUI.Support;
using System.Drawing.Drawing2D;

namespace Mirilix.Redline.Dock
{
    public class DockGadget : UserControl
    {
        /// <summary>
        /// Where a drop would land: Fill covers the whole control, the others the matching half.
        /// </summary>
        public enum GadgetDropState
        {
            Fill,
            Left,
            Right,
            Top,
            Bottom
        }
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Background image drawn under the overlay; once passed to SetBitmap it is owned by this
        /// control and disposed here.
        /// </summary>
        private Bitmap mBMP;
        /// <summary>
        /// Drop target last computed during a drag; starts as Fill.
        /// </summary>
        private GadgetDropState mState;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
                this.components.Dispose();

            // The bitmap is owned here, so it is released with the control, and the field is
            // cleared so it cannot be drawn or disposed a second time.
            if (disposing && mBMP != null)
            {
                mBMP.Dispose();
                mBMP = null;
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Name = "DockGadget";
            this.Size = new System.Drawing.Size(304, 353);
            this.DragOver += new System.Windows.Forms.DragEventHandler(this.OnDockGadgetDragOver);
            this.ResumeLayout(false);
        }

        public DockGadget()
        {
            InitializeComponent();
            mBMP = null;
            mState = GadgetDropState.Fill;
            // Double buffering keeps the repaint on every DragOver from flickering.
            this.DoubleBuffered = true;
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            if (mBMP != null)
                g.DrawImageUnscaled(mBMP, 0, 0);

            Point center = new Point(this.Width / 2, this.Height / 2);
            // Alpha 128 makes the shading half-transparent so the bitmap stays visible beneath it.
            Brush b = new SolidBrush(Color.FromArgb(128, ColorUtil.BB_COLOR_TABLE.ControlDark));
            switch (mState)
            {
            case GadgetDropState.Fill: g.FillRectangle(b, 0, 0, this.Width, this.Height); break;
            case GadgetDropState.Left: g.FillRectangle(b, 0, 0, this.Width / 2, this.Height); break;
            case GadgetDropState.Top: g.FillRectangle(b, 0, 0, this.Width, this.Height / 2); break;
            case GadgetDropState.Right: g.FillRectangle(b, center.X, 0, this.Width / 2, this.Height); break;
            case GadgetDropState.Bottom: g.FillRectangle(b, 0, center.Y, this.Width, this.Height / 2); break;
            }
            b.Dispose();

            int halfsize = 48;
            // A 96-pixel square centred on the control, the same square GetState tests; at the
            // default 304 by 353 size the centre is (152, 176) and the corner is at (104, 128).
            Rectangle rect = new Rectangle(center.X - halfsize, center.Y - halfsize, 96, 96);

            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.FillEllipse(ColorUtil.BB_COLOR_TABLE.BrushControlHighlight, rect);

            int size = halfsize / 4;
            int sizespacing = halfsize / 8;

            // GDI+ measures angles clockwise from the positive x axis, so each 90-degree wedge is
            // the quarter facing its side: 135 to 225 is left, 225 to 315 top, 315 to 45 right and
            // 45 to 135 bottom, matching the diagonal split in GetState.
            switch (mState)
            {
            case GadgetDropState.Left: g.FillPie(ColorUtil.BB_COLOR_TABLE.BrushControlStickySelected, rect, 135, 90); break;
            case GadgetDropState.Top: g.FillPie(ColorUtil.BB_COLOR_TABLE.BrushControlStickySelected, rect, 225, 90); break;
            case GadgetDropState.Right: g.FillPie(ColorUtil.BB_COLOR_TABLE.BrushControlStickySelected, rect, 315, 90); break;
            case GadgetDropState.Bottom: g.FillPie(ColorUtil.BB_COLOR_TABLE.BrushControlStickySelected, rect, 45, 90); break;
            }

            GraphicsPath gp = new GraphicsPath();

            // 0.5773 times size gives the triangle's half-height; with size 12 that is about 6.9,
            // so the arrow is about 14 pixels tall with its tip 6 pixels inside the circle's left
            // edge.
            float halfsize2 = 0.5773f * size;
            gp.AddLine(rect.X + sizespacing, center.Y, rect.X + sizespacing + size, center.Y - halfsize2);
            gp.AddLine(rect.X + sizespacing + size, center.Y - size / 2, rect.X + sizespacing + size, center.Y + halfsize2);
            gp.CloseFigure();

            g.FillPath(Brushes.White, gp);

            // g.Transform returns a copy of the matrix, so each rotation is applied to m and
            // assigned back; the rotations add up, placing the same left-hand arrow at 90, 180 and
            // 270 degrees around the centre.
            Matrix m = g.Transform;
            m.RotateAt(90, center);
            g.Transform = m;
            g.FillPath(Brushes.White, gp);

            m.RotateAt(90, center);
            g.Transform = m;
            g.FillPath(Brushes.White, gp);

            m.RotateAt(90, center);
            g.Transform = m;
            g.FillPath(Brushes.White, gp);

            m.Dispose();
            gp.Dispose();
        }
        /// <summary>
        /// Takes ownership of pBMP and disposes the bitmap it replaces; passing the current bitmap
        /// again returns early so it is not disposed while still in use. It does not trigger a
        /// repaint.
        /// </summary>
        internal void SetBitmap(Bitmap pBMP)
        {
            if (object.ReferenceEquals(mBMP, pBMP))
                return;

            if (mBMP != null)
                mBMP.Dispose();

            mBMP = pBMP;
        }

        private void OnDockGadgetDragOver(object sender, DragEventArgs e)
        {
            // Drag coordinates arrive in screen space, so they are converted to client coordinates
            // before the hit test.
            Point p = this.PointToClient(new Point(e.X, e.Y));
            mState = GetState(p);
            this.Invalidate();
        }
        /// <summary>
        /// Inside the centre square, the quadrant is split along its diagonal by comparing the
        /// vertical distance from the centre (b) to the horizontal one (a): a slope above 1 picks
        /// Top or Bottom, otherwise Left or Right; outside the square the result is Fill.
        /// </summary>
        internal GadgetDropState GetState(Point pPoint)
        {
            Point center = new Point(this.Width / 2, this.Height / 2);
            int halfsize = 48;
            Rectangle rect = new Rectangle(center.X - halfsize, center.Y - halfsize, 96, 96);

            // The test uses the square, so points in its corners just outside the drawn circle
            // still choose a side.
            if (rect.Contains(pPoint))
            {
                if (pPoint.X >= center.X && pPoint.Y >= center.Y) // Bottomright
                {
                    float a = pPoint.X - center.X, b = pPoint.Y - center.Y;
                    // When a is zero the float division gives infinity, so points straight below
                    // the centre pick Bottom; at the centre itself it gives NaN, the comparison
                    // fails, and the result is Right.
                    float slope = b / a;
                    if (slope > 1.0f) return GadgetDropState.Bottom; else return GadgetDropState.Right;
                }
                else if (pPoint.X >= center.X && pPoint.Y < center.Y) // Topright
                {
                    float a = pPoint.X - center.X, b = center.Y - pPoint.Y;
                    // For (180, 160) with the centre at (152, 176), a = 28 and b = 16, a slope of
                    // about 0.57, so Right; for (160, 130), a = 8 and b = 46, a slope of 5.75, so
                    // Top.
                    float slope = b / a;
                    if (slope > 1.0f) return GadgetDropState.Top; else return GadgetDropState.Right;
                }
                else if (pPoint.X < center.X && pPoint.Y < center.Y) // topleft
                {
                    float a = center.X - pPoint.X, b = center.Y - pPoint.Y;
                    float slope = b / a;
                    if (slope > 1.0f) return GadgetDropState.Top; else return GadgetDropState.Left;
                }
                else if (pPoint.X < center.X && pPoint.Y >= center.Y) // bottomleft
                {
                    float a = center.X - pPoint.X, b = pPoint.Y - center.Y;
                    float slope = b / a;
                    if (slope > 1.0f) return GadgetDropState.Bottom; else return GadgetDropState.Left;
                }
            }

            // Reached only for points outside the square.
            return GadgetDropState.Fill;
        }
    }
}
