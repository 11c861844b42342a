using System.Collections.Specialized;

using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;

namespace DradeZa
{
    /// <summary>
    /// Define a collection changed event handler to be used on the document to detect
    /// addition/removal/modification of tracked objects.
    /// </summary>
    public delegate void HandlerCollectionChanged(Document pDocument, object pSourceObject, NotifyCollectionChangedEventArgs pArgs);

    /// <summary>
    /// Hook for tracking large embedded images and the stream resources they add.
    /// </summary>
    public interface ILargeImageTracker
    {
        /// <summary>
        /// Receives the image size in bytes as a float; the returned flag reports the tracker's
        /// decision on the image.
        /// </summary>
        bool LargeImageAdded(float pImageByteSize);
        void ResourceAdd(PDFXRefPtr pdfStreamPtr);
    }
}
