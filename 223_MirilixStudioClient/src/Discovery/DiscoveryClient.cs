/*
 * Fetches API descriptions from a discovery endpoint. GetApisAsync resolves "discovery/api"
 * against the stored base URL and builds the request through the overridable CreateWebRequest. It
 * sends the request synchronously on a task-pool thread and deserializes the JSON body into a list
 * of Api. Network and parse exceptions are captured by the task and rethrown at the await.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.Discovery
{
    public class DiscoveryClient : IDiscoveryClient
    {
        private readonly string discoveryUrl;

        public DiscoveryClient(Uri discoveryUrl) : this(discoveryUrl.ToString())
        {
            // create string from Uri
        }

        public DiscoveryClient(string discoveryUrl)
        {
            this.discoveryUrl = discoveryUrl;
        }

        public virtual WebRequest CreateWebRequest(Uri uri)
        {
            return WebRequest.CreateHttp(uri);
        }

        public async Task<List<Api>> GetApisAsync()
        {
            var result = await Task.Factory.StartNew(() => {
                var uri = new Uri(discoveryUrl);
                uri = new Uri(uri, "discovery/api");

                var request = CreateWebRequest(uri);
                request.ContentType = "application/json";
                using (WebResponse response = request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                using (var reader = new StreamReader(stream))
                {
                    string json = reader.ReadToEnd();
                    var config = JsonConvert.DeserializeObject<List<Api>>(json);

                    return config;
                }
            });

            return result;
        }
    }
}
