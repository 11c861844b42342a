/*
 * Creates HttpClient instances, optionally with a chain of delegating handlers.
 */
using System.Collections.Generic;
using System.Net.Http;

namespace Mirilix.Studio.Services
{
    public interface IHttpClientFactory
    {
        HttpClient Create();
        HttpClient Create(IEnumerable<DelegatingHandler> handlers);
    }
}
