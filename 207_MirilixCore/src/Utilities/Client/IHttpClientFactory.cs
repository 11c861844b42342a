using System.Collections.Generic;
using System.Net.Http;
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.Core.Utilities.Client
{
    public interface IHttpClientFactory
    {
        /// <summary>
        /// Each call returns an HttpClient; who disposes it is not fixed here.
        /// </summary>
        HttpClient Create();
        /// <summary>
        /// Handlers are chained in the order they are enumerated.
        /// </summary>
        HttpClient Create(IEnumerable<DelegatingHandler> handlers);
        /// <summary>
        /// Who is asked for credentials when the proxy answers 407; the clients made before and after
        /// this call all ask it.
        /// </summary>
        void SetProxyCredentialsProvider(IProxyCredentialsProvider provider);
    }
}
