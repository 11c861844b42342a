using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering;

namespace Mirilix.Windows.Dialogs.BatchSign
{
    /// <summary>
    /// One item placed on the batch-sign preview (signature, seal or date). Its place and size are
    /// kept in page units from the top-left of the page as displayed, the units the batch-sign
    /// engine places it with; the preview's scale and offset turn them into the control's bounds.
    /// </summary>
    public abstract class BatchSignPreviewControl : Control
    {
        private const int GRIP_SIZE = 8;

        private readonly BatchSignDocumentPreviewViewModel _viewModel;
        private Bitmap _content;
        private bool _moving;
        private bool _resizing;
        private Point _mouseDown;
        private Rectangle _boundsAtMouseDown;

        protected BatchSignPreviewControl(BatchSignDocumentPreviewViewModel pViewModel)
        {
            _viewModel = pViewModel;
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            BackColor = Color.Transparent;
            Visible = false;
        }

        /// <summary>
        /// Raised with the new page rectangle after the user moved or resized the item.
        /// </summary>
        internal event ResizeRectHandler OnRectChanged;

        /// <summary>
        /// Position in page units.
        /// </summary>
        public BBPointF PagePosition { get; private set; }

        /// <summary>
        /// Size in page units.
        /// </summary>
        public BBSizeF PageSize { get; private set; }

        /// <summary>
        /// A locked item stays where it was put (on an existing field) and cannot be dragged.
        /// </summary>
        public bool Locked { get; set; }

        protected virtual bool CanResize => true;

        protected BatchSignDocumentPreviewViewModel ViewModel => _viewModel;

        public void SetPagePosition(BBPointF pPosition)
        {
            PagePosition = pPosition;
            PlaceOnPreview();
        }

        public void SetPageSize(BBSizeF pSize)
        {
            PageSize = pSize;
            PlaceOnPreview();
            RefreshContent();
        }

        /// <summary>
        /// Sets the bounds from the page rectangle at the preview's current scale and offset.
        /// </summary>
        public void PlaceOnPreview()
        {
            var data = _viewModel.Data;
            Bounds = new Rectangle(
                (int)(data.Offset.X + PagePosition.X * data.ScaleX),
                (int)(data.Offset.Y + PagePosition.Y * data.ScaleY),
                System.Math.Max(1, (int)(PageSize.Width * data.ScaleX)),
                System.Math.Max(1, (int)(PageSize.Height * data.ScaleY)));
            RefreshContent();
        }

        /// <summary>
        /// Drops the cached drawing so the next paint draws the content anew.
        /// </summary>
        public void RefreshContent()
        {
            if (_content != null)
            {
                _content.Dispose();
                _content = null;
            }
            Invalidate();
        }

        protected abstract bool DrawContent(APDFGraphics pGraphics);

        protected override void OnPaint(PaintEventArgs e)
        {
            if (Parent != null && Width > 0 && Height > 0)
            {
                _content = _viewModel.DrawPreviewControlContent(this, _content, e.Graphics, _moving || _resizing, DrawContent);
            }
            using (var pen = new Pen(Color.SteelBlue) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash })
            {
                e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left || Locked)
            {
                return;
            }
            _mouseDown = Parent.PointToClient(PointToScreen(e.Location));
            _boundsAtMouseDown = Bounds;
            if (CanResize && e.X >= Width - GRIP_SIZE && e.Y >= Height - GRIP_SIZE)
            {
                _resizing = true;
            }
            else
            {
                _moving = true;
            }
            Capture = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!_moving && !_resizing)
            {
                Cursor = !Locked && CanResize && e.X >= Width - GRIP_SIZE && e.Y >= Height - GRIP_SIZE ? Cursors.SizeNWSE : (Locked ? Cursors.Default : Cursors.SizeAll);
                return;
            }
            Point current = Parent.PointToClient(PointToScreen(e.Location));
            int dx = current.X - _mouseDown.X;
            int dy = current.Y - _mouseDown.Y;
            if (_moving)
            {
                Location = new Point(_boundsAtMouseDown.X + dx, _boundsAtMouseDown.Y + dy);
            }
            else
            {
                Size = new Size(System.Math.Max(GRIP_SIZE * 2, _boundsAtMouseDown.Width + dx), System.Math.Max(GRIP_SIZE * 2, _boundsAtMouseDown.Height + dy));
            }
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!_moving && !_resizing)
            {
                return;
            }
            Capture = false;
            bool resized = _resizing;
            _moving = false;
            _resizing = false;

            var data = _viewModel.Data;
            PagePosition = new BBPointF((Left - data.Offset.X) / data.ScaleX, (Top - data.Offset.Y) / data.ScaleY);
            if (resized)
            {
                PageSize = new BBSizeF(Width / data.ScaleX, Height / data.ScaleY);
            }
            RefreshContent();
            OnRectChanged?.Invoke(new BBRectangle((int)PagePosition.X, (int)PagePosition.Y, (int)PageSize.Width, (int)PageSize.Height));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _content != null)
            {
                _content.Dispose();
                _content = null;
            }
            base.Dispose(disposing);
        }
    }
}
