/*
 * Builds HttpClient instances that all share one HttpClientHandler. Each client gets a fresh
 * proxy-authentication handler sitting directly on that shared handler, optionally wrapped in
 * caller-supplied delegating handlers by CreatePipeline. Clients are created with disposeHandler
 * false, so disposing one client leaves the shared handler usable by the rest. The credentials
 * provider and the redirect setting live on the factory and affect every client it has made.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.Core.Utilities.Client
{
    public class HttpClientFactory : IHttpClientFactory
    {
        private readonly HttpClientHandler _httpClientHandler;
        /// <summary>
        /// Read at each 407 rather than captured when a client is created, so setting a provider
        /// later also affects existing clients.
        /// </summary>
        private IProxyCredentialsProvider _proxyCredentialsProvider;

        public HttpClientFactory()
        {
            _httpClientHandler = new HttpClientHandler();
        }

        public HttpClient Create()
        {
            return new HttpClient(CreateProxyAuthenticationHandler(), disposeHandler: false);
        }

        public HttpClient Create(IEnumerable<DelegatingHandler> handlers)
        {
            return new HttpClient(CreatePipeline(CreateProxyAuthenticationHandler(), handlers), disposeHandler: false);
        }

        private HttpMessageHandler CreateProxyAuthenticationHandler()
        {
            return new ProxyAuthenticationHandler(this) { InnerHandler = _httpClientHandler };
        }

        public void SetProxyCredentialsProvider(IProxyCredentialsProvider provider)
        {
            _proxyCredentialsProvider = provider;
        }

        /// <summary>
        /// HttpClientHandler rejects property changes once it has sent a request, so this must run
        /// before the first request through any client from this factory.
        /// </summary>
        public void DisableAutoRedirect()
        {
            _httpClientHandler.AllowAutoRedirect = false;
        }

        /// <summary>
        /// The first handler in the list ends up outermost: for [A, B] a request flows through A,
        /// then B, then primaryHandler. An empty list returns primaryHandler unchanged.
        /// </summary>
        public static HttpMessageHandler CreatePipeline(HttpMessageHandler primaryHandler, IEnumerable<DelegatingHandler> additionalHandlers)
        {
            if (primaryHandler == null)
            {
                throw new System.ArgumentNullException("primaryHandler");
            }

            if (additionalHandlers == null)
            {
                throw new System.ArgumentNullException("additionalHandlers");
            }

            // Wrap handlers around primaryHandler.
            HttpMessageHandler handler = primaryHandler;
            foreach (DelegatingHandler t in additionalHandlers.Reverse())
            {
                DelegatingHandler dh = t;

                if (dh == null)
                {
                    throw new System.InvalidOperationException("DelegatingHandler is null.");
                }
                // A handler that already has an inner handler is rejected, so one
                // DelegatingHandler instance cannot sit in two pipelines.
                if (dh.InnerHandler != null)
                {
                    throw new System.InvalidOperationException("DelegatingHandler has non-null InnerHandler.");
                }

                dh.InnerHandler = handler;
                handler = dh;
            }

            return handler;
        }

        /// <summary>
        /// Sits next to the shared handler: when the proxy answers 407 and a provider is set, the
        /// provider's credentials are put on the proxy and the request is sent once more.
        /// </summary>
        private class ProxyAuthenticationHandler : DelegatingHandler
        {
            private readonly HttpClientFactory _factory;

            public ProxyAuthenticationHandler(HttpClientFactory factory)
            {
                _factory = factory;
            }

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                HttpResponseMessage response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
                IProxyCredentialsProvider provider = _factory._proxyCredentialsProvider;
                if (response.StatusCode != HttpStatusCode.ProxyAuthenticationRequired || provider == null)
                {
                    return response;
                }

                // With no proxy of its own the handler goes through the system's default proxy.
                IWebProxy proxy = _factory._httpClientHandler.Proxy ?? WebRequest.DefaultWebProxy;
                ICredentials credentials = await provider.GetProxyCredentials().ConfigureAwait(false);
                if (proxy == null || credentials == null)
                {
                    return response;
                }

                // The credentials stay on that proxy object for later requests. The request is
                // resent only once, so a second 407 is returned as is.
                proxy.Credentials = credentials;
                response.Dispose();
                return await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
            }
        }
    }
}
