/*
 * Holds the deserialized region data: a case-insensitive map from region key to CloudRegion, and a
 * country-to-region lookup built once in the constructor by inverting the region-to-countries
 * lists. Missing JSON sections become empty dictionaries, so neither public property is ever null.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace Mirilix.Core.Utilities.Client.Discovery.Models
{
    public class CloudRegionMappings
    {
        [JsonConstructor]
        public CloudRegionMappings(IDictionary<string, ImmutableArray<string>> regions = null, IDictionary<string, CloudRegion> resources = null)
        {
            // Default to case-insensitive string key comparison
            RegionToCountries = regions?.ToImmutableDictionary(StringComparer.OrdinalIgnoreCase) ?? ImmutableDictionary<string, ImmutableArray<string>>.Empty;
            CloudRegions = resources?.ToImmutableDictionary(StringComparer.OrdinalIgnoreCase) ?? ImmutableDictionary<string, CloudRegion>.Empty;

            CountryToRegionMapping = ProcessMappings(RegionToCountries);
        }

        private ImmutableDictionary<string, ImmutableArray<string>> RegionToCountries { get; }

        public ImmutableDictionary<string, CloudRegion> CloudRegions { get; }

        public ImmutableDictionary<string, string> CountryToRegionMapping { get; }

        private ImmutableDictionary<string, string> ProcessMappings(ImmutableDictionary<string, ImmutableArray<string>> regionToCountries)
        {
            var mappings = new Dictionary<string, string>();
            foreach (var region in regionToCountries)
            {
                // Inverts region to countries: {"eu": ["de","fr"], "na": ["us"]} yields de→eu,
                // fr→eu, us→na. A country listed under two regions keeps whichever region is
                // enumerated first, and later ones are skipped rather than throwing.
                foreach (var country in region.Value)
                {
                    if (!mappings.ContainsKey(country))
                        mappings[country] = region.Key;
                }
            }

            // The result uses the default comparer, so country lookups here are case-sensitive.
            return mappings.ToImmutableDictionary();
        }
    }
}
