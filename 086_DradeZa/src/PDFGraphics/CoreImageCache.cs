/*
 * Caches renderable bitmaps on the PDF stream that an xref pointer resolves to, keyed by graphics
 * factory, so each factory keeps its own bitmap per image. When the pointer does not resolve to a
 * stream, lookups return null or false and stores do nothing.
 */
using System;
using System.Threading.Tasks;

using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;

namespace DradeZa.PDFGraphics
{
    public class CoreImageCache : IImageCache
    {
        public Task<IRenderableBitmap> GetCachedBitmap(Document doc, PDFXRefPtr xrefPtr, IPDFGraphicsFactory pdfGraphicsFactory, Func<IRenderableBitmap> buildMethod, Page page)
        {
            var pXRefStream = doc.GetXRefItem(xrefPtr) as PDFStream;

            var pImage = new PDFImage(doc, pXRefStream);
            var pRenderableBitmap = pXRefStream?.CachedRenderableBitmaps.GetValue(pdfGraphicsFactory);
            if (pRenderableBitmap == null)
            {
                // On a miss the bitmap is built synchronously, and it is returned whether or not
                // it gets stored.
                pRenderableBitmap = buildMethod();
                // Image-mask bitmaps are never cached, so each request for a mask calls
                // buildMethod again.
                if (!pImage.CheckImageMask())
                {
                    pXRefStream?.CachedRenderableBitmaps.Add(pdfGraphicsFactory, pRenderableBitmap);
                }
            }

            // The returned Task has already completed, because no work is awaited here.
            return Task.FromResult(pRenderableBitmap);
        }

        public IRenderableBitmap GetCachedBitmap(Document doc, PDFXRefPtr xrefPtr, IPDFGraphicsFactory pdfGraphicsFactory)
        {
            var pXRefStream = doc.GetXRefItem(xrefPtr) as PDFStream;

            return pXRefStream?.CachedRenderableBitmaps.GetValue(pdfGraphicsFactory);
        }

        public bool ContainsKey(Document doc, PDFXRefPtr xrefPtr, IPDFGraphicsFactory pdfGraphicsFactory)
        {
            var pXRefStream = doc.GetXRefItem(xrefPtr) as PDFStream;

            return pXRefStream?.CachedRenderableBitmaps.ContainsKey(pdfGraphicsFactory) ?? false;
        }

        public void SetCachedBitmap(Document doc, PDFXRefPtr xrefPtr, IPDFGraphicsFactory pdfGraphicsFactory, IRenderableBitmap pdfBitmap)
        {
            var pXRefStream = doc.GetXRefItem(xrefPtr) as PDFStream;
            pXRefStream?.CachedRenderableBitmaps.Add(pdfGraphicsFactory, pdfBitmap);
        }
    }   
}
