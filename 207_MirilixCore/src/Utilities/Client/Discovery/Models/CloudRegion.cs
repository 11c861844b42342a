/*
 * Read-only record of one cloud region as read from the region-mappings JSON; Json.NET calls the
 * constructor, and any field absent from the payload stays null because every parameter defaults
 * to null.
 */
using Newtonsoft.Json;
using System.Collections.Immutable;

namespace Mirilix.Core.Utilities.Client.Discovery.Models
{
    public class CloudRegion
    {
        [JsonConstructor]
        public CloudRegion(string discoveryAddress = null, string countryFlag = null, string countryFlagXaml = null, string regionName = null, string tokenRegion = null)
        {
            DiscoveryAddress = discoveryAddress;
            CountryFlag = countryFlag;
            CountryFlagXaml = countryFlagXaml;
            RegionName = regionName;
            TokenRegion = tokenRegion;
        }

        public string DiscoveryAddress { get; }

        public string CountryFlag { get; }

        public string CountryFlagXaml { get; }

        public string RegionName { get; }
        
        public string TokenRegion { get; }
    }
}
