/*
 * Builds a fresh ISplunkClient on each CreateClient call. The analytics endpoint is found through
 * the discovery service under a fixed id, and a missing URL throws InvalidOperationException. An
 * HttpClient is then made with a retry handler, base address, 30-second timeout and token header,
 * and is handed to a SplunkClient. That SplunkClient disposes the HttpClient along with itself.
 */
using System;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Client;
using Mirilix.Core.Utilities.Client.Discovery.Services;
using Mirilix.Core.Utilities.Client.Handlers;

namespace Mirilix.Core.Utilities.Analytics.Splunk
{
    public class SplunkClientFactory : ISplunkClientFactory
    {
        private const string _id = "Analytics1";

        private readonly IHttpClientFactory _httpClientFactory;
        private readonly IDiscoveryService _discoveryService;
        private readonly string _token;

        public SplunkClientFactory(
            IHttpClientFactory httpClientFactory,
            IDiscoveryService discoveryService, 
            string token)
        {
            _httpClientFactory = httpClientFactory ?? throw new ArgumentNullException(nameof(httpClientFactory));
            _discoveryService = discoveryService ?? throw new ArgumentNullException(nameof(discoveryService));
            // Only null is rejected; an empty token is accepted and sent as-is.
            _token = token ?? throw new ArgumentNullException(nameof(token));
        }

        public async Task<ISplunkClient> CreateClient()
        {
            var api = await _discoveryService.GetApi(_id, true);
            // A null api result and an api with a null FullUrl both lead to the exception below.
            var fullUrl = api?.FullUrl;
            if (fullUrl == null)
            {
                throw new InvalidOperationException("Analytics URL was not discovered.");
            }
            var url = fullUrl;

            // The wait-and-retry handler is the only delegating handler given to the HTTP client
            // factory, and it gets three delays of 1, 5 and 10 seconds.
            var delegatingHandlers = new[] {
                    new WaitAndRetryHandler(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(10))
                };
            var httpClient = _httpClientFactory.Create(delegatingHandlers);
            // The Uri constructor throws UriFormatException when the discovered string is not a
            // valid absolute URI.
            httpClient.BaseAddress = new Uri(url);
            httpClient.Timeout = TimeSpan.FromSeconds(30);
            // The header value is "Splunk " followed by the token; DefaultRequestHeaders applies
            // it to every request this client sends.
            httpClient.DefaultRequestHeaders.Add("Authorization", "Splunk " + _token);
            return new SplunkClient(httpClient);
        }
    }
}
