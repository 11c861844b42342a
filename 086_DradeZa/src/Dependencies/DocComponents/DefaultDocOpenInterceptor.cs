namespace DradeZa.Dependencies.DocComponents
{
    /// <summary>
    /// Describes an implementation of IDocOpenInterceptor that provides interception support for a single
    /// Document.
    /// </summary>
    public class DefaultDocOpenInterceptor : IDocOpenInterceptor
    {
        protected Document Document;

        #region Constructor

        /// <summary>
        /// Constructor. 
        /// </summary>
        /// <param name="pTargetDoc">The document that this interceptor targets.</param>
        public DefaultDocOpenInterceptor(Document pTargetDoc)
        {
            Document = pTargetDoc;
        }
        #endregion

        /// <summary>
        /// Indicates to the static DocumentOpener class, which keeps tracks Document objects, if it should intercept or ignore
        /// the Document open event.
        /// </summary>
        /// <param name="pFilenameKey">The file name key to look for.</param>
        /// <returns>True if this Document object wants to intercept the event.  False otherwise.</returns>
        public virtual bool OfferOpenEventInterception(string pFilenameKey)
        {
            // A document with no file name is never matched, so unsaved documents do not intercept
            // opens.
            if (Document == null || string.IsNullOrEmpty(Document.FullFileName))
            {
                return false;
            }

            // Only the document name is lowered, so the key must already be lower case to match.
            if (Document.FullFileName.ToLower() == pFilenameKey)
            {
                return true;
            }

            // When the local path differs, the document source can still match the key through its
            // own path comparison.
            var dmsDoc = Document.DMSDocument;
            return dmsDoc != null && dmsDoc.PathEqual(pFilenameKey);
        }

        /// <summary>
        /// The opening document source is ignored here; derived classes can override this to use
        /// it.
        /// </summary>
        public virtual bool OfferOpenEventInterception(string pFilenameKey, IDocumentSource pOpeningDMSDoc)
        {
            return OfferOpenEventInterception(pFilenameKey);
        }
    }
}
