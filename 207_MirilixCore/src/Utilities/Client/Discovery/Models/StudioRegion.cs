/*
 * Read-only region record (base address, flag, name) that Json.NET builds through the constructor;
 * fields missing from the payload stay null.
 */
using Newtonsoft.Json;

namespace Mirilix.Core.Utilities.Client.Discovery.Models
{
    public class StudioRegion
    {
        [JsonConstructor]
        public StudioRegion(string baseAddress = null, string countryFlag = null, string regionName = null)
        {
            BaseAddress = baseAddress;
            CountryFlag = countryFlag;
            RegionName = regionName;
        }

        public string BaseAddress { get; }

        public string CountryFlag { get; }

        public string RegionName { get; }
    }
}
