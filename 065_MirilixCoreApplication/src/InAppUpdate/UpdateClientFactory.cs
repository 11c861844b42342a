/*
 * Builds a new IUpdateClient on each call. It looks up the service URL by the id UpdatesService1
 * through the discovery service and creates an HttpClient with a WaitAndRetryHandler. It then sets
 * that URL as base address, a 30-second timeout, a bb-os-locale header and the user agent. The
 * caller receives ownership through the returned UpdateClient.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Client;
using Mirilix.Core.Utilities.Client.Discovery.Services;
using Mirilix.Core.Utilities.Client.Handlers;

namespace Mirilix.Core.Application.InAppUpdate
{
    public class UpdateClientFactory : IUpdateClientFactory
    {
        private const string _id = "UpdatesService1";
        private readonly IHttpClientFactory _httpClientFactory;
        private readonly IDiscoveryService _discoveryService;
        private readonly ProductInfoHeaderValue _userAgent;

        public UpdateClientFactory(IHttpClientFactory httpClientFactory, IDiscoveryService discoveryService, string userAgent)
        {
            _httpClientFactory = httpClientFactory ?? throw new ArgumentNullException(nameof(httpClientFactory));
            _discoveryService = discoveryService ?? throw new ArgumentNullException(nameof(discoveryService));
            // Parsed once, so an invalid user-agent string throws when the factory is built, not
            // for each client.
            _userAgent = ProductInfoHeaderValue.Parse(userAgent);
        }

        public async Task<IUpdateClient> CreateClient()
        {
            var discovery = await _discoveryService.GetApi(_id, true);
            // With no discovery result or no URL it throws, so no client exists without a base
            // address.
            var uri = discovery?.FullUrl ?? throw new InvalidOperationException("Update Service URL was not discovered.");
            IEnumerable<DelegatingHandler> handlers = new List<DelegatingHandler>()
            {
                new WaitAndRetryHandler(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(5))
            };

            var httpClient = _httpClientFactory.Create(handlers);
            httpClient.BaseAddress = new Uri(uri);
            httpClient.Timeout = TimeSpan.FromSeconds(30);
            // Sends the installed OS UI culture name, such as en-US, with every request.
            httpClient.DefaultRequestHeaders.Add("bb-os-locale", CultureInfo.InstalledUICulture.Name);
            httpClient.DefaultRequestHeaders.UserAgent.Add(_userAgent);
            return new UpdateClient(httpClient);
        }
    }
}
