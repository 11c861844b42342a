using Mirilix.Studio.Client.StudioServiceReference;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// The data service as the web service layer calls it: every call of the WCF contract, plus
    /// Abort for a request in flight and IsSupported for the features the service behind it answers.
    /// A wrapper over the WCF client or over the local cache stands behind it, so callers never
    /// hold the WCF client itself.
    /// </summary>
    public interface IStudioDataService : IDataService
    {
        /// <summary>
        /// Cancels the request in flight, if the service behind it can be cancelled.
        /// </summary>
        void Abort();

        /// <summary>
        /// True when the service behind it answers the given feature.
        /// </summary>
        bool IsSupported(Feature feature);
    }
}
