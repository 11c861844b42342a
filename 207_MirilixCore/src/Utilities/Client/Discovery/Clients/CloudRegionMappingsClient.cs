// The discovery factory creates it for the URL that the global index names, and
// GlobalDiscoveryService calls Get(): it reads that URL and gives the region mappings it holds
// (JSON, as the other discovery documents are read).
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Client.Discovery.Models;
using Newtonsoft.Json;

namespace Mirilix.Core.Utilities.Client.Discovery.Clients
{
    public class CloudRegionMappingsClient
    {
        private readonly string _url;

        public CloudRegionMappingsClient(string pUrl)
        {
            _url = pUrl;
        }

        public Task<CloudRegionMappings> Get()
        {
            return Task.Run(() =>
            {
                var request = WebRequest.Create(new Uri(_url));
                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    return JsonConvert.DeserializeObject<CloudRegionMappings>(reader.ReadToEnd());
                }
            });
        }
    }
}
