/*
 * Paints a 32-bit ARGB bitmap that is kept the same size as the control. Callers get a graphics
 * object on the bitmap from GetNewPDFGraphics, draw on it, then call Draw to repaint. The bitmap
 * is replaced on load and on every resize, so earlier drawing and graphics objects made on the old
 * bitmap no longer apply.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using DradeZa.PDFGraphics.Rendering;

namespace DradeZa.Tools.ParsePDF
{
    public partial class PDFParseDocView : UserControl
    {
        Bitmap bmp;
        Size bitmapSize;

        public PDFParseDocView()
        {
            InitializeComponent();
            bmp = null;
            bitmapSize = Size.Empty;
        }

        public System.Drawing.Bitmap Bitmap
        {
            get { return bmp; }
        }

        public System.Drawing.Size BitmapSize
        {
            get { return bitmapSize; }
        }

        public APDFGraphics GetNewPDFGraphics()
        {
            // This is null until the control has had a non-zero size.
            if (bmp == null)
                return null;
            return APDFGraphics.FromImage(bmp, APDFGraphicsType.Normal);
        }

        private void PDFParseDocView_Load(object sender, EventArgs e)
        {
            UpdateSize();
        }

        /// <summary>
        /// Left empty because OnPaint fills the area itself, which avoids an erase before each
        /// blit.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Do Nothing
        }

        internal void Draw()
        {
            this.Refresh();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (bmp != null)
            {
                e.Graphics.DrawImageUnscaled(bmp, new Rectangle(Point.Empty, this.bmp.Size));
            }
            else
            {
                e.Graphics.Clear(Color.Black);
            }
        }

        private void PDFParseDocView_SizeChanged(object sender, EventArgs e)
        {
            UpdateSize();
        }

        /// <summary>
        /// A zero width or height keeps the previous bitmap.
        /// </summary>
        private void UpdateSize()
        {
            if (this.Width > 0 && this.Height > 0)
            {
                if (bmp != null)
                    bmp.Dispose();

                bitmapSize = new Size(this.Width, this.Height);
                bmp = new Bitmap(bitmapSize.Width, bitmapSize.Height, PixelFormat.Format32bppArgb);
            }
        }

        /// <summary>
        /// Needs the bitmap that UpdateSize creates.
        /// </summary>
        internal void SaveBitmap(string fileName, ImageFormat format)
        {
            bmp.Save(fileName, format);
        }
    }
}
