using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics;

namespace Mirilix.Windows.View
{
    /// <summary>
    /// Dims the markups of a document context that are filtered out or being moved, by the
    /// preferences' markup dim fraction (none while Annotation.FORCE_NODIMMING is set).
    /// </summary>
    public class AnnotationContextDimInfo : IAnnotationDimInfo
    {
        private readonly Document m_oDocument;

        private AnnotationContextDimInfo(Document pDocument)
        {
            m_oDocument = pDocument;
        }

        /// <summary>
        /// The dim info of the context's document, or null when there is no context.
        /// </summary>
        public static AnnotationContextDimInfo CreateFromContext(DocumentContext pDocumentContext)
        {
            if (pDocumentContext == null || pDocumentContext.Document == null)
            {
                return null;
            }
            return new AnnotationContextDimInfo(pDocumentContext.Document);
        }

        /// <summary>
        /// The dim info of a document while it is the document of the active context (so a print
        /// or search render dims what the view dims), or null when another document is active.
        /// </summary>
        public static AnnotationContextDimInfo CreateIfActive(Document pDocument)
        {
            DocumentContext activeContext = Mirilix.Framework.Redline.Core?.ActiveDocumentContext;
            if (pDocument == null || activeContext == null || activeContext.Document != pDocument)
            {
                return null;
            }
            return CreateFromContext(activeContext);
        }

        public bool AnnotationIsDimmed(Annotation pAnnotation)
        {
            return pAnnotation.Document == m_oDocument && (pAnnotation.Filtered || pAnnotation.Moving) && !Annotation.FORCE_NODIMMING;
        }

        public float AnnotationDimFactor(Annotation pAnnotation)
        {
            return APreferences.Keg.MarkupDimFraction;
        }
    }
}
