/*
 * Case-insensitive table from resource name to URL; GlobalDiscoveryService reads its "studio" and
 * "cloudregionmappings" entries, and an absent resources section yields an empty table.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace Mirilix.Core.Utilities.Client.Discovery.Models
{
    public class GlobalIndex
    {
        [JsonConstructor]
        public GlobalIndex(IDictionary<string, string> resources = null)
        {
            Resources = resources?.ToImmutableDictionary(StringComparer.OrdinalIgnoreCase) ?? ImmutableDictionary<string, string>.Empty;
        }

        public ImmutableDictionary<string, string> Resources { get; }
    }
}
