/*
 * Gets the list of available service APIs from a discovery endpoint and parses the JSON reply into
 * Api records. The constructor normalizes the URL once, GetApisAsync goes through the shared
 * StartupUrlFetcher singleton, and ClearCachedResponse empties that singleton's whole URL cache,
 * not only this client's entry.
 */
using Mirilix.Core.Utilities.Client;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Discovery
{
    public class Api
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Version { get; set; }
        public string RootUrl { get; set; }
        public string FullUrl { get; set; }
        public string Protocol { get; set; }

        /// <summary>
        /// Produces the name and full URL separated by a space, for logs and lists.
        /// </summary>
        public override string ToString()
        {
            return Name + ' ' + FullUrl;
        }
    }

    public class DiscoveryClient
    {
        public DiscoveryClient(Uri discoveryUrl) : this(discoveryUrl.ToString())
        {

        }

        public DiscoveryClient(string discoveryUrl)
        {
            if (!discoveryUrl.Contains("discovery/api"))
            {
                discoveryUrl = new Uri(new Uri(discoveryUrl), "discovery/api").ToString();
            }

            this.discoveryUrl = discoveryUrl;
        }

        public async Task<List<Api>> GetApisAsync()
        {
            // Expects a JSON array whose objects carry Id, Name, Version, RootUrl, FullUrl and
            // Protocol fields.
            string content = await StartupUrlFetcher.Instance.Fetch(discoveryUrl, true);
            return JsonConvert.DeserializeObject<List<Api>>(content);
        }

        public void ClearCachedResponse()
        {
            StartupUrlFetcher.Instance.ClearCachedUrlResponses();
        }

        private readonly string discoveryUrl;
    }
}
