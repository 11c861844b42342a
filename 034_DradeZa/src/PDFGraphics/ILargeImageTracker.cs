using DradeZa.PDFTypes;

namespace DradeZa.PDFGraphics
{
    /// <summary> This allows tracking of large images added to a PDF document. </summary>
    public interface ILargeImageTracker
    {
        
        /// <summary> A large image has been added to the document. </summary>
        /// <param name="pImageByteSize"> Size of the large image data in bytes. </param>
        /// <returns> false if your code can't handle the large image and the doc should stop processing. </returns>
        bool LargeImageAdded(float pImageByteSize);


        /// <summary> A PDFXRefPtr resource is being added to the document which is being tracked. This resource may already
        /// exist if it was already cached in the document.  If this already exists, it will not cause a second
        /// call to ResourceAdd and LargeImageAdded for the same resource.  This call is not required, instead of
        /// this call, LargeImageAdded will be called for each occurrence.  To conserve memory, it may make sense
        /// to check for existing occurrences of the image using this notification, and avoid double counting
        /// size.
        /// </summary>
        /// <param name="pdfStreamPtr"> PDFXRefPtr of stream to add as a resource </param>
        void ResourceAdd(PDFXRefPtr pdfStreamPtr);
    }
}
