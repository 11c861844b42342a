using DradeZa.PDFTypes;

namespace DradeZa.Annotations
{

    /// <summary>
    /// AnnotationMovie represents a PDF media clip object.
    /// This object is obseleted in PDF version 1.5.
    /// </summary>
    public class AnnotationMovie : Annotation
    {
        /// <summary>
        /// Initializes a new instance of the AnnotationMovie class.
        /// </summary>
        /// <param name="pParent">Parent Page object belongs to.</param>
        /// <param name="pDict">PDFDictionary object that contains the information to instantiate the annotation with.</param>
        internal AnnotationMovie(Page pParent, PDFDictionary pDict) : base(pParent, pDict) { }

        /// <summary>
        /// Initializes a new instance of the AnnotationMovie class.
        /// </summary>
        /// <param name="pParent">Parent Page object belongs to.</param>
        internal AnnotationMovie(Page pParent) : base(pParent) { }
    }
}
