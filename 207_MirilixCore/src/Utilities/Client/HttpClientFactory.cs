using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace Mirilix.Core.Utilities.Client
{
    public class HttpClientFactory : IHttpClientFactory
    {
        /// <summary>
        /// Every client built by this factory shares this one handler, so any setting changed on
        /// it, such as auto-redirect, applies to all of them.
        /// </summary>
        private readonly HttpClientHandler _httpClientHandler;

        public HttpClientFactory()
        {
            _httpClientHandler = new HttpClientHandler();
        }

        public HttpClient Create()
        {
            // The handler is not disposed with the client because other clients still use it.
            return new HttpClient(_httpClientHandler, disposeHandler: false);
        }

        public HttpClient Create(IEnumerable<DelegatingHandler> handlers)
        {
            return new HttpClient(CreatePipeline(_httpClientHandler, handlers), disposeHandler: false);
        }

        /// <summary>
        /// Call this before the first request is sent, because a handler rejects property changes
        /// once it has started sending.
        /// </summary>
        public void DisableAutoRedirect()
        {
            _httpClientHandler.AllowAutoRedirect = false;
        }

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
            // The list is walked in reverse so that the first handler given ends up outermost and
            // sees the request first. For example, [A, B] gives A -> B -> primary.
            foreach (DelegatingHandler t in additionalHandlers.Reverse())
            {
                DelegatingHandler dh = t;

                if (dh == null)
                {
                    throw new System.InvalidOperationException("DelegatingHandler is null.");
                }
                // A handler can sit in only one pipeline, so one that already has an inner handler
                // is rejected rather than rewired.
                if (dh.InnerHandler != null)
                {
                    throw new System.InvalidOperationException("DelegatingHandler has non-null InnerHandler.");
                }

                dh.InnerHandler = handler;
                handler = dh;
            }

            return handler;
        }
    }
}
