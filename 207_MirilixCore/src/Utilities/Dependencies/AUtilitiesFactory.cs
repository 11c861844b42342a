using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.Analytics;
using Mirilix.Core.Utilities.Brand;
using Mirilix.Core.Utilities.Client;
using Mirilix.Core.Utilities.Client.Discovery.Services;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Utilities.IO;
using JetBrains.Annotations;

namespace Mirilix.Core.Utilities.Dependencies
{
    /// <summary>
    /// The base for concrete factories. All members are abstract except the ignored-handles
    /// collection, which this class owns.
    /// </summary>
    public abstract class AUtilitiesFactory : IUtilitiesFactory
    {
        public abstract string LogFolder { get; }
        public abstract bool IsBeta { get; }

        /// <summary>
        /// Settable, so the entitlement service implementation can be chosen at runtime.
        /// </summary>
        public abstract IEntitlementServiceFactory EntitlementServiceFactory { get; set; }

        public abstract ILogger GetLogger();

        public abstract void OpenLog(ILogger logger, string pFilename, string pAppName = "",
            bool pSkipGUIHeader = false);

        public abstract IEnvironmentInfo GetEnvironmentInfo();

        //Temporary method until we are untangled from dependecies
        public abstract IHttpClientFactory GetHttpClientFactory();

        public abstract IGlobalDiscoveryService GetGlobalDiscoveryService();

        public abstract IDiscoveryService GetStudioDiscoveryService();

        public abstract IDiscoveryService GetRegionalDiscoveryService(string countryCode);

        public abstract IAnalytics GetAnalytics();

        public abstract IBrandManager GetBrand();

        public abstract IEntitlementService GetEntitlementService();

        public abstract ISaveOpenUtilities GetSaveOpenUtilities();

        /// <summary>
        /// Each call creates a new factory object.
        /// </summary>
        public abstract IDirectorySourceFactory CreateDirectorySourceFactory();
        public abstract IFileSourceFactory CreateFileSourceFactory();

        /// <summary>
        /// Creates an HTTP web POST asynchronously.
        /// </summary>
        /// <param name="pUri">The request Uri</param>
        /// <param name="pOverrideUserAgent">If not null or empty this will override the User-Agent field</param>
        /// <param name="pContents">The contents we are posting</param>
        /// <param name="pMediType">The media-type we are sending.  ex: "application/json"</param>
        /// <param name="pOverrideTimeout">Allows you to bypass the default timeout using -1</param>
        public abstract Task<HttpResponseMessage> CreateWebRequestPost(Uri pUri, string pOverrideUserAgent,
            string pContents, string pMediType, int pOverrideTimeout = -1);

        /// <summary>
        /// Creates a POST web request (IUtilitiesFactory.OlderForm.cs names it). The proxy follows WebUtil.ProxyRequired; the user agent is set for HTTP requests;
        /// timeout and content length are set only when positive.
        /// </summary>
        public virtual System.Net.WebRequest CreateWebRequest(Uri pUri, string pOverrideUserAgent, int pOverrideTimeout = -1, long pOverrideContentLength = -1L)
        {
            var request = System.Net.WebRequest.Create(pUri);
            request.Proxy = WebUtil.ProxyRequired ? System.Net.WebRequest.GetSystemWebProxy() : null;
            if (request is System.Net.HttpWebRequest httpWebRequest)
            {
                httpWebRequest.UserAgent = pOverrideUserAgent;
            }
            if (pOverrideTimeout > 0) request.Timeout = pOverrideTimeout;
            if (pOverrideContentLength > 0) request.ContentLength = pOverrideContentLength;
            request.Method = "POST";
            return request;
        }

        /// <summary>
        /// Creates an HTTP web POST asynchronously.
        /// </summary>
        /// <param name="pUri">The request Uri</param>
        /// <param name="pOverrideUserAgent">If not null or empty this will override the User-Agent field</param>
        /// <param name="pContents">The contents to upload</param>
        /// <param name="pMediType">The media-type we are sending.  ex: "application/json"</param>
        /// <param name="pOverrideTimeout">Allows you to bypass the default timeout using -1</param>
        public abstract Task<HttpResponseMessage> CreateWebRequestPost(Uri pUri, string pOverrideUserAgent,
            Stream pContents, string pMediType, int pOverrideTimeout = -1);

        /// <summary>
        /// Uses BufferedStream's default 4096-byte buffer. Disposing the result also disposes
        /// pStream.
        /// </summary>
        public Stream CreateBufferedStream(Stream pStream)
        {
            return new BufferedStream(pStream);
        }

        /// <summary>
        /// Created once per factory instance.
        /// </summary>
        private readonly IIgnoredHandlesCollection _ignoredHandles = new IgnoredHandlesCollection();

        /// <summary>
        /// Always returns the same collection, so every caller shares one set of handles.
        /// </summary>
        public IIgnoredHandlesCollection GetIgnoredHandles()
        {
            return _ignoredHandles;
        }
    }
}
