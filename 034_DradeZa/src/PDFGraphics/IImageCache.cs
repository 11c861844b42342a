using System;
using System.Threading.Tasks;

using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;

namespace DradeZa.PDFGraphics
{
    /// <summary>
    /// Cache keyed by document and image stream reference; the graphics factory is part of every
    /// lookup, so one image can be cached separately per rendering backend.
    /// </summary>
    public interface IImageCache
    {
        /// <summary>
        /// This is used to retrieve a decoded image.
        /// </summary>
        IRenderableBitmap GetCachedBitmap(Document doc, PDFXRefPtr xrefPtr, IPDFGraphicsFactory pdfGraphicsFactory);


        /// <summary>
        /// This is used to retrieve a decoded image asynchronously.
        /// </summary>
        Task<IRenderableBitmap> GetCachedBitmap(Document doc, PDFXRefPtr xrefPtr, IPDFGraphicsFactory pdfGraphicsFactory, Func<IRenderableBitmap> buildMethod, Page page);


        /// <summary>
        /// This is used to check for the existence of a bitmap based on the document, pdfXrefPtr
        /// </summary>
        /// <returns>If the ImageCache has an item stored for the given document, xrefPtr key</returns>
        bool ContainsKey(Document doc, PDFXRefPtr xrefPtr, IPDFGraphicsFactory pdfGraphicsFactory);


        /// <summary>
        /// Add a decoded image to the document cache
        /// </summary>
        void SetCachedBitmap(Document doc , PDFXRefPtr xrefPtr, IPDFGraphicsFactory pdfGraphicsFactory, IRenderableBitmap pdfBitmap);
    }
}
