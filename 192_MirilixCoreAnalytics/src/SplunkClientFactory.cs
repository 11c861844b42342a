/*
 * Builds a new Splunk client on each call. It asks the discovery service for the API registered
 * under a fixed id and fails if no URL comes back. It then creates an HttpClient through the
 * factory with a wait-and-retry handler, sets the discovered base address and a 30-second timeout,
 * and adds a Splunk authorization header that carries the token.
 */
using Mirilix.Core.Client;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Mirilix.Core.Analytics
{
    public class SplunkClientFactory : ISplunkClientFactory
    {
        private const string _id = "Analytics1";

        public SplunkClientFactory(IHttpClientFactory httpClientFactory, IDiscoveryService discoveryService, string token)
        {
            _httpClientFactory = httpClientFactory ?? throw new ArgumentNullException(nameof(httpClientFactory));
            _discoveryService = discoveryService ?? throw new ArgumentNullException(nameof(discoveryService));
            // Only null is rejected; the token is otherwise used as given.
            _token = token ?? throw new ArgumentNullException(nameof(token));
        }

        private readonly IHttpClientFactory _httpClientFactory;
        private readonly IDiscoveryService _discoveryService;
        private readonly string _token;

        public async Task<ISplunkClient> CreateClient()
        {
            var result = await _discoveryService.GetApi(_id, true);
            // A null result or a null FullUrl throws InvalidOperationException, which the
            // uploader's caller logs.
            var host = result?.FullUrl ?? throw new InvalidOperationException("Analytics URL was not discovered.");
            var handlers = new List<DelegatingHandler>() { new WaitAndRetryHandler(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(10)) };
            var client = _httpClientFactory.Create(handlers);

            client.BaseAddress = new Uri(host);
            // HttpClient.Timeout covers the whole send, including the retry handler's waits and
            // repeated attempts.
            client.Timeout = TimeSpan.FromSeconds(30);
            client.DefaultRequestHeaders.Add("Authorization", "Splunk " + _token);
            return new SplunkClient(client);
        }
    }
}
