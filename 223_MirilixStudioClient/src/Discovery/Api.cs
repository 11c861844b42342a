/*
 * Plain data holder for one entry of the discovery list, filled from JSON by DiscoveryClient.
 */
namespace Mirilix.Studio.Client.Discovery
{
    public class Api
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Version { get; set; }

        public string RootUrl { get; set; }

        public string FullUrl { get; set; }

        public string Protocol { get; set; }
    }
}
