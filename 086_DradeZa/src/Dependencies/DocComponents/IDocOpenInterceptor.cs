namespace DradeZa.Dependencies.DocComponents
{
    /// <summary>
    /// Provides a way to intercept document open events.
    /// </summary>
    public interface IDocOpenInterceptor
    {
        /// <summary>
        /// Offer interception of a document open event.
        /// </summary>
        /// <param name="pFilenameKey">The intended filename key for the document being opened.</param>
        /// <returns>True if the open event should be intercepted.</returns>
        bool OfferOpenEventInterception(string pFilenameKey);
        
        /// <summary>
        /// Offer interception of a document open event.
        /// </summary>
        /// <param name="pFilenameKey">The intended filename key for the document being opened.</param>
        /// <param name="pOpeningDMSDoc">The operating DMS path, if applicable.</param>
        /// <returns>True if the open event should be intercepted.</returns>
        bool OfferOpenEventInterception(string pFilenameKey, IDocumentSource pOpeningDMSDoc);
    }
}
