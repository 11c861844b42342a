/*
 * Holds a rendered bitmap together with the scale it was rendered at; Clone wraps Bitmap.Clone()
 * with the same scale, and Dispose disposes the bitmap.
 */
using DradeZa.PDFGraphics.Rendering;

namespace DradeZa
{
    public class CachedPDFBitmap
    {
        #region Properties

        public PDFBitmap Bitmap;
        public float RenderedScale;

        #endregion

        public CachedPDFBitmap(PDFBitmap bitmap, float renderedScale)
        {
            Bitmap = bitmap;
            RenderedScale = renderedScale;
        }

        public CachedPDFBitmap Clone() => new CachedPDFBitmap(Bitmap.Clone(), RenderedScale);

        public void Dispose() => Bitmap.Dispose();
    }
}
