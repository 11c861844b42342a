using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Mirilix.Windows.View.MarkupButtons.PhotoPreview
{
    /// <summary>
    /// Shows a 360 photo (an equirectangular image, twice as wide as high) as a camera inside the
    /// sphere sees it: dragging turns the view, the mouse wheel zooms.
    /// </summary>
    public class SphericalPhotoPreviewControl : Control
    {
        /// <summary>
        /// Wider photos are scaled down to this width when loaded; the view never needs more.
        /// </summary>
        private const int MAX_SOURCE_WIDTH = 4096;
        private const float MIN_FIELD_OF_VIEW = 30f;
        private const float MAX_FIELD_OF_VIEW = 120f;
        private const float DEFAULT_FIELD_OF_VIEW = 90f;

        private int[] m_aSourcePixels;
        private int m_iSourceWidth;
        private int m_iSourceHeight;
        private Bitmap m_oView;

        /// <summary>
        /// The view direction in radians: the yaw turns around the vertical axis, the pitch looks up
        /// (positive) or down.
        /// </summary>
        private double m_dYaw;
        private double m_dPitch;
        private float m_fFieldOfView = DEFAULT_FIELD_OF_VIEW;

        private bool m_bDragging;
        private Point m_oLastMousePoint;

        public SphericalPhotoPreviewControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            BackColor = Color.Black;
            Cursor = Cursors.SizeAll;
        }

        /// <summary>
        /// Copies the photo's pixels (the caller may dispose it afterwards), looks straight ahead at
        /// its centre and shows the control.
        /// </summary>
        public void LoadPreview(Bitmap pImage)
        {
            ReleaseImage();

            Bitmap source = pImage.Width > MAX_SOURCE_WIDTH
                ? new Bitmap(pImage, MAX_SOURCE_WIDTH, Math.Max(1, pImage.Height * MAX_SOURCE_WIDTH / pImage.Width))
                : pImage;
            try
            {
                m_iSourceWidth = source.Width;
                m_iSourceHeight = source.Height;
                m_aSourcePixels = new int[m_iSourceWidth * m_iSourceHeight];
                BitmapData data = source.LockBits(new Rectangle(0, 0, m_iSourceWidth, m_iSourceHeight), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                try
                {
                    for (int y = 0; y < m_iSourceHeight; y++)
                    {
                        Marshal.Copy(IntPtr.Add(data.Scan0, y * data.Stride), m_aSourcePixels, y * m_iSourceWidth, m_iSourceWidth);
                    }
                }
                finally
                {
                    source.UnlockBits(data);
                }
            }
            finally
            {
                if (!ReferenceEquals(source, pImage))
                {
                    source.Dispose();
                }
            }

            m_dYaw = 0;
            m_dPitch = 0;
            m_fFieldOfView = DEFAULT_FIELD_OF_VIEW;
            RenderView();
            Visible = true;
        }

        /// <summary>
        /// Hides the control and lets go of the photo.
        /// </summary>
        public void StopPreview()
        {
            m_bDragging = false;
            Visible = false;
            ReleaseImage();
        }

        private void ReleaseImage()
        {
            m_aSourcePixels = null;
            m_iSourceWidth = 0;
            m_iSourceHeight = 0;
            if (m_oView != null)
            {
                m_oView.Dispose();
                m_oView = null;
            }
        }

        /// <summary>
        /// Projects the sphere onto the control: each pixel's ray from the camera is turned by the
        /// pitch, then the yaw, and its longitude and latitude pick the photo's pixel.
        /// </summary>
        private void RenderView()
        {
            int width = ClientSize.Width;
            int height = ClientSize.Height;
            if (m_aSourcePixels == null || width <= 0 || height <= 0)
            {
                return;
            }

            if (m_oView == null || m_oView.Width != width || m_oView.Height != height)
            {
                m_oView?.Dispose();
                m_oView = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            }

            int[] viewPixels = new int[width * height];
            double focal = (width / 2.0) / Math.Tan(m_fFieldOfView * Math.PI / 360.0);
            double cosYaw = Math.Cos(m_dYaw), sinYaw = Math.Sin(m_dYaw);
            double cosPitch = Math.Cos(m_dPitch), sinPitch = Math.Sin(m_dPitch);

            for (int j = 0; j < height; j++)
            {
                double y = height / 2.0 - j;
                for (int i = 0; i < width; i++)
                {
                    double x = i - width / 2.0;

                    double y1 = y * cosPitch + focal * sinPitch;
                    double z1 = focal * cosPitch - y * sinPitch;
                    double x2 = x * cosYaw + z1 * sinYaw;
                    double z2 = z1 * cosYaw - x * sinYaw;

                    double longitude = Math.Atan2(x2, z2);
                    double latitude = Math.Atan2(y1, Math.Sqrt(x2 * x2 + z2 * z2));

                    int u = (int)((longitude / (2 * Math.PI) + 0.5) * m_iSourceWidth);
                    int v = (int)((0.5 - latitude / Math.PI) * m_iSourceHeight);
                    u = ((u % m_iSourceWidth) + m_iSourceWidth) % m_iSourceWidth;
                    v = Math.Min(Math.Max(v, 0), m_iSourceHeight - 1);

                    viewPixels[j * width + i] = m_aSourcePixels[v * m_iSourceWidth + u];
                }
            }

            BitmapData data = m_oView.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            try
            {
                for (int j = 0; j < height; j++)
                {
                    Marshal.Copy(viewPixels, j * width, IntPtr.Add(data.Scan0, j * data.Stride), width);
                }
            }
            finally
            {
                m_oView.UnlockBits(data);
            }
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (m_oView != null)
            {
                e.Graphics.DrawImageUnscaled(m_oView, 0, 0);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            RenderView();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                m_bDragging = true;
                m_oLastMousePoint = e.Location;
                Focus();
            }
        }

        /// <summary>
        /// The photo follows the mouse: a drag across the control's width turns the view by the
        /// field of view.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!m_bDragging || ClientSize.Width <= 0)
            {
                return;
            }

            double radiansPerPixel = m_fFieldOfView * Math.PI / 180.0 / ClientSize.Width;
            m_dYaw -= (e.X - m_oLastMousePoint.X) * radiansPerPixel;
            m_dPitch += (e.Y - m_oLastMousePoint.Y) * radiansPerPixel;
            m_dPitch = Math.Min(Math.Max(m_dPitch, -Math.PI / 2), Math.PI / 2);
            m_oLastMousePoint = e.Location;
            RenderView();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            m_bDragging = false;
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            float fieldOfView = Math.Min(Math.Max(m_fFieldOfView - e.Delta / 24f, MIN_FIELD_OF_VIEW), MAX_FIELD_OF_VIEW);
            if (fieldOfView != m_fFieldOfView)
            {
                m_fFieldOfView = fieldOfView;
                RenderView();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseImage();
            }
            base.Dispose(disposing);
        }
    }
}
