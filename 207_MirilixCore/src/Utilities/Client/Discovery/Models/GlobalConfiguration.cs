/*
 * Deserialized studio configuration: Mappings translates one locale key to another, and
 * StudioRegions holds the region for each key. GlobalDiscoveryService.GetRegion applies the first
 * before looking in the second. Both ignore case and become empty, not null, when absent.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace Mirilix.Core.Utilities.Client.Discovery.Models
{
    public class GlobalConfiguration
    {
        [JsonConstructor]
        public GlobalConfiguration(IDictionary<string, string> mappings = null, IDictionary<string, StudioRegion> studioRegions = null)
        {
            Mappings = mappings?.ToImmutableDictionary(StringComparer.OrdinalIgnoreCase) ?? ImmutableDictionary<string, string>.Empty;
            StudioRegions = studioRegions?.ToImmutableDictionary(StringComparer.OrdinalIgnoreCase) ?? ImmutableDictionary<string, StudioRegion>.Empty;
        }

        public ImmutableDictionary<string, string> Mappings { get; }

        public ImmutableDictionary<string, StudioRegion> StudioRegions { get; }
    }
}
