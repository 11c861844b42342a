namespace Mirilix.Windows.PDF.DocComponents
{
    using DradeZa;
    using DradeZa.Dependencies;
    using DradeZa.Dependencies.DocComponents;

    /// <summary>
    /// Defines an IDocOpenInterceptor that can intercept and handle open events for a Document.
    /// </summary>
    public abstract class ADocOpenInterceptorDocComponent : AObjectComponent<DradeZa.Document>, IDocOpenInterceptor
    {
        /// <summary>
        /// Initializes a new instance of the ADocOpenInterceptorDocComponent class.
        /// </summary>
        /// <param name="pTarget">The target document.</param>
        public ADocOpenInterceptorDocComponent(DradeZa.Document pTarget)
            : base(pTarget)
        {
        }

        /// <summary>
        /// Determines if the interceptor should intercept the open event.
        /// </summary>
        /// <param name="pFilenameKey">
        /// The COS file name key that refers to the file name associated with the
        /// document doing the opening.
        /// </param>
        /// <returns>True if the open event should be intercepted.</returns>
        public abstract bool OfferOpenEventInterception(string pFilenameKey);

        /// <summary>
        /// Determines if the interceptor should intercept a non-external open event.
        /// </summary>
        /// <param name="pFilenameKey">
        /// The COS file name key that refers to the file name associated with the
        /// document doing the opening.
        /// </param>
        /// <param name="pOpeningDMSDoc">The DMSDocument representing the source that is performing the event.</param>
        /// <returns>True if the open event should be intercepted.</returns>
        public abstract bool OfferOpenEventInterception(string pFilenameKey, IDocumentSource pOpeningDMSDoc);
    }
}
