/*
 * Wraps a Direct2D bitmap as an IPDFBitmap and caches its size in whole pixels along with the
 * scale it was rendered at. Clone and Dispose act on the wrapper only: the Direct2D bitmap is
 * shared between copies and never disposed here.
 */
using System.Drawing;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.DX {
    
    public class PDFBitmapDX : IPDFBitmap, System.IDisposable {
        public PDFBitmapDX(SharpDX.Direct2D1.Bitmap pBmp, float pRenderScale = 1f) {
            _Bitmap = pBmp;
            SharpDX.Size2F size = pBmp.Size;
            // The float size is truncated, so a width of 100.7 becomes 100.
            _Height = (int)size.Height;
            _Width = (int)size.Width;
            _RenderScale = pRenderScale;
        }
        public IPDFBitmap Clone() {
            // No render target is available here, so the copy wraps the same Direct2D bitmap
            // (Dispose never disposes it) and keeps the same render scale.
            SharpDX.Direct2D1.Bitmap clone = Bitmap;
            return new PDFBitmapDX(clone, _RenderScale);
        }
        public void Dispose() {
            // Only the reference is dropped; the Direct2D bitmap stays alive, so clones that share
            // it keep working.
            _Bitmap = null;
            _Width = _Height = 0;
        }
        #region Properties
        private SharpDX.Direct2D1.Bitmap _Bitmap = null;
        public SharpDX.Direct2D1.Bitmap Bitmap { get { return _Bitmap; } }
        public Size Size { get { return new Size(_Width, _Height); } }
        
        private int _Width = 0;
        public int Width { get { return _Width; } }

        private int _Height = 0;
        public int Height { get { return _Height; } }

        private float _RenderScale = 1f;
        public float RenderedScale { get { return _RenderScale; } set { _RenderScale = value; } }
        #endregion
    }
}
