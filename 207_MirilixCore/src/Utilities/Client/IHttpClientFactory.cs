using System.Collections.Generic;
using System.Net.Http;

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
    }
}
