/*
 * Holds an immutable description of one API endpoint: id, name, version, root and full URLs, and
 * protocol.
 */
using Newtonsoft.Json;

namespace CalvoNia.Utils
{
    class DiscoveryAPI
    {
        /// <summary>
        /// Newtonsoft matches JSON fields to these constructor parameters by name, because the
        /// properties are get-only.
        /// </summary>
        [JsonConstructor]
        public DiscoveryAPI(string id, string name, string version, string rootUrl, string fullUrl, string protocol)
        {
            this.Id = id;
            this.Name = name;
            this.Version = version;
            this.RootUrl = rootUrl;
            this.FullUrl = fullUrl;
            this.Protocol = protocol;
        }

        public string Id { get; }
        public string Name { get; }
        public string Version { get; }
        public string RootUrl { get; }
        public string FullUrl { get; }
        public string Protocol { get; }
    }


}
