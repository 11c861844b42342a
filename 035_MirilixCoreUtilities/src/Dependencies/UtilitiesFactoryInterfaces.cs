using System;
using System.Net;
using Mirilix.Core.Logger;
using Mirilix.Core.Client;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Analytics;
using Mirilix.Core.Utilities.Brand;
using Mirilix.Core.SharedUtilities.IO;

namespace Mirilix.Core.Utilities.Dependencies
{
    /// <summary>
    /// Creates timers and stopwatches through an interface, so tests can supply fakes in place of
    /// real clocks.
    /// </summary>
    public interface ITimeFactory
    {
        ISynchronousTimer CreateSynchronousTimer();
        IStopwatch CreateStopwatch();
    }

    /// <summary>
    /// Root factory for shared services: logging, HTTP, discovery, analytics, branding,
    /// entitlements and file sources. Each Create method returns a new object. For the Get methods
    /// the shown code does not say whether one shared instance is returned. In CreateWebRequest, -1
    /// leaves the timeout or content length unchanged, and any other value overrides it.
    /// </summary>
    public interface IUtilitiesFactory
    {
        //Utilities
        ILogger GetLogger();

        /// <summary>
        /// An empty pAppName is the default. pSkipGUIHeader suppresses the header written when the
        /// log opens.
        /// </summary>
        void OpenLog(ILogger logger, string pFilename, string pAppName = "", bool pSkipGUIHeader = false);        
        string LogFolder { get; }
        bool IsBeta { get; }

        IEnvironmentInfo GetEnvironmentInfo();

        /// <summary>
        /// Obtains an object from which to construct HttpClients.
        /// </summary>
        /// <returns>An IHttpClientFactory.</returns>
        IHttpClientFactory GetHttpClientFactory();

        /// <summary>
        /// Obtains the discovery event service used to query service endpoints.
        /// </summary>
        /// <returns>A DiscoveryServiceClient.</returns>
        IGlobalDiscoveryService GetGlobalDiscoveryService();
        IDiscoveryService GetStudioDiscoveryService();
        /// <summary>
        /// countryCode picks the regional discovery endpoint, while GetStudioDiscoveryService has
        /// no region.
        /// </summary>
        IDiscoveryService GetRegionalDiscoveryService(string countryCode);

        /// <summary>
        /// Gets the product analytics service.
        /// </summary>
        /// <returns>Metrics service</returns>
        IAnalytics GetAnalytics();

        IBrandManager GetBrand();

        IEntitlementService GetEntitlementService();

        /// <summary>
        /// Creates a factory object capable of creating IFileSources.
        /// </summary>
        /// <returns>An IFileSourceFactory.</returns>
        IFileSourceFactory CreateFileSourceFactory();

        /// <summary>
        /// Creates a factory object capable of creating IDirectorySources.
        /// </summary>
        /// <returns>An IDirectorySourceFactory.</returns>
        IDirectorySourceFactory CreateDirectorySourceFactory();

        /// <summary>
        /// Creates a web request.
        /// </summary>
        /// <param name="pUri"></param>
        /// <param name="pOverrideUserAgent"></param>
        /// <param name="pOverrideTimeout"></param>
        /// <param name="pOverrideContentLength">Set this to override the reported content length of a stream. This value should be the number of bytes the stream you're POSTing will write when asked.</param>
        /// <returns></returns>
        WebRequest CreateWebRequest(Uri pUri, string pOverrideUserAgent, int pOverrideTimeout = -1, long pOverrideContentLength = -1);
    }
}
