using System.Diagnostics.CodeAnalysis;
using DradeZa.PDFTypes;

namespace DradeZa.Annotations
{
    /// <summary>
    /// Holds a PDF movie annotation.
    /// </summary>
    public class AnnotationMovie : Annotation
    {
        // Constructor for a movie annotation
        internal AnnotationMovie(Document pDoc, Page pParent, PDFDictionary pDict)
            : base(pDoc, pParent, pDict)
        {
        }

        /// <summary>
        /// Constructor for a new movie annotation with no stored dictionary; being internal, only
        /// this assembly can call it.
        /// </summary>
        internal AnnotationMovie(Document pDoc, Page pParent)
            : base(pDoc, pParent)
        {           
        }
    }
}
