// VectorIcon's callers are View/Dialogs/PromptForPasswordControl.cs and
// View/Dialogs/DisplayErrorMessageDialog(.Designer).cs, which place it as a child control, give it
// vector paths (AddPath), a paint callback (SetPaintCallback) and draw the paths from a design box
// onto the control (DrawPaths).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Mirilix.Preview.View.Dialogs
{
    /// <summary>
    /// A small control that shows an icon drawn from vector paths; the owner paints it through the
    /// callback, so the colours stay with the owner.
    /// </summary>
    public class VectorIcon : Control
    {
        private readonly List<GraphicsPath> _paths = new List<GraphicsPath>();
        private Action<Graphics, Rectangle> _paintCallback;

        public VectorIcon()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
        }

        public void SetPaintCallback(Action<Graphics, Rectangle> pPaintCallback)
        {
            _paintCallback = pPaintCallback;
            Invalidate();
        }

        public void AddPath(GraphicsPath pPath)
        {
            _paths.Add(pPath);
            Invalidate();
        }

        /// <summary>
        /// Draws every path with the pen, mapping pSource (the paths' design box) onto pDestination.
        /// The caller's transform is restored afterwards.
        /// </summary>
        public void DrawPaths(Graphics pGraphics, Rectangle pSource, Rectangle pDestination, Pen pPen)
        {
            Matrix oldTransform = pGraphics.Transform;
            using (Matrix transform = GDIUtils.CreateTransform(pSource, pDestination))
            {
                pGraphics.MultiplyTransform(transform);
                foreach (GraphicsPath path in _paths)
                {
                    pGraphics.DrawPath(pPen, path);
                }
            }
            pGraphics.Transform = oldTransform;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_paintCallback != null)
            {
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                _paintCallback(e.Graphics, ClientRectangle);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (GraphicsPath path in _paths)
                {
                    path.Dispose();
                }
                _paths.Clear();
            }
            base.Dispose(disposing);
        }
    }
}
