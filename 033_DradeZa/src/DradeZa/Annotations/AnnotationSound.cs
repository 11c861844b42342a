using DradeZa.PDFTypes;

namespace DradeZa.Annotations
{
    /// <summary>
    /// Holds a PDF sound annotation.
    /// </summary>
    public class AnnotationSound : AnnotationMarkup
    {
        // Constructor for a sound annotation
        internal AnnotationSound(Document pDoc, Page pParent, PDFDictionary pDict)
            : base(pDoc, pParent, pDict)
        {
        }

        /// <summary>
        /// Constructor for a new sound annotation, without a stored dictionary; internal, so only
        /// this assembly creates one.
        /// </summary>
        internal AnnotationSound(Document pDoc, Page pParent)
            : base(pDoc, pParent)
        {            
        }
    }
}
