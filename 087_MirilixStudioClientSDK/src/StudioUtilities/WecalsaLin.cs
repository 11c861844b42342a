using System;
using System.Net;
using Mirilix.Core.Utilities;

namespace Mirilix.Studio.Client.SDK.StudioUtilities
{
    /// <summary>
    /// A utility class providing methods for web requests
    /// </summary>
    internal static class WecalsaLin
    {
        /// <summary>
        /// Creates a web request to a specified Uri
        /// </summary>
        /// <param name="pUri">The Uri that the web request will be sent to</param>
        /// <param name="pOverrideUserAgent">A user agent that overrides the default user agent of the web connection</param>
        /// <param name="pOverrideTimeout">An optional override to the default request timeout</param>
        /// <param name="pOverrideContentLength">An optional override to the default content length of the web request</param>
        public static WebRequest CreateWebRequest(Uri pUri, string pOverrideUserAgent, int pOverrideTimeout = -1,
            long pOverrideContentLength = -1)
        {
            // Create request
            var pRequest = WebRequest.Create(pUri);

            // Apply proxy settings
            if (WebUtil.ProxyRequired)
            {
                pRequest.Proxy = WebUtil.Proxy;
            }
            else
            {
                pRequest.Proxy = null; // Normally the Proxy property will provide the system default proxy if unspecified, 
                                       // therefore it must be set to null to specify no proxy, not leave blank
            }

            // For any other scheme the request keeps its own user agent and pOverrideUserAgent is
            // ignored.
            if (pRequest is HttpWebRequest httpWebRequest)
            {
                // Overriding UserAgent is only supported for Http web requests
                httpWebRequest.UserAgent = pOverrideUserAgent;
            }

            // Override timeout and content length if specified
            if (pOverrideTimeout > 0) pRequest.Timeout = pOverrideTimeout;
            // Only positive values override; zero and the default -1 both leave the request's own
            // timeout and content length unchanged.
            if (pOverrideContentLength > 0) pRequest.ContentLength = pOverrideContentLength;
            
            // All BMX requests so far are POST-only.
            pRequest.Method = "POST";

            // The method is always POST, whatever the arguments.
            return pRequest;
        }
    }
}
