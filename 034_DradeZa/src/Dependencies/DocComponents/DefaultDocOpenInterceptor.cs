namespace DradeZa.Dependencies.DocComponents
{
    /// <summary>
    /// Intercepter for open doucment event is used when the document needs auto in the document loaded handler
    /// 
    /// WARING, Document Open event simply won't run if Open Event is handled!
    /// </summary>
    public class DefaultDocOpenInterceptor : IDocOpenInterceptor
    {
        /// <summary>
        /// Doc for open event interceptor
        /// </summary>
        protected Document Document;

        /// <summary>
        /// Default Constructor for document open event interceptor
        /// </summary>
        /// <param name="pTargetDoc">document</param>
        public DefaultDocOpenInterceptor(Document pTargetDoc)
        {
            Document = pTargetDoc;
        }

        /// <summary>
        /// Default implementation
        /// </summary>
        /// <param name="pFilenameKey">file name</param>
        /// <returns>true/false</returns>
        public virtual bool OfferOpenEventInterception(string pFilenameKey)
        {
            // A document with no file name never matches, so unsaved new documents are not
            // intercepted.
            if (Document == null || string.IsNullOrEmpty(Document.FullFileName))
            {
                return false;
            }
            //This is in place for detecting documents that were saved
            //with a new file name. For example, Save as filename.pdf
            if (Document.FullFileName.ToLower() == pFilenameKey)
            {
                return true;
            }
            // When the name differs, a match can still come from the document-source path
            // comparison; a missing source means no match.
            IDocumentSource source = Document.DMSDocument;
            return source != null && source.PathEqual(pFilenameKey);
        }

        /// <summary>
        /// Look for a named tab based on the dms document key.
        /// </summary>
        /// <param name="pFilenameKey"> filename</param>
        /// <param name="pOpeningDMSDoc">Document Source</param>
        /// <returns>true if 'pFilenameKey' is a match</returns>
        public virtual bool OfferOpenEventInterception(string pFilenameKey, IDocumentSource pOpeningDMSDoc)
        {
            // The opening document source is ignored here; subclasses can override to use it.
            return OfferOpenEventInterception(pFilenameKey);
        }
   }
}
