/*
 * Holds a package's feature set read from JSON and compares two such sets field by field.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Mirilix.Core.Entitlement.Models
{
    public class PackageFeaturesModel : IFeaturesModel
    {
        [JsonProperty("PackageName")]
        public string PackageName { get; set; }

        [JsonProperty("SplashImage")]
        public string SplashImage { get; set; }

        [JsonProperty("Features")]
        public IReadOnlyDictionary<string, bool> Features { get; set; }

        public bool CompareMatch(PackageFeaturesModel pFeaturesModel)
        {
            // The same reference matches at once, which also covers comparing an instance with
            // itself.
            if (this == pFeaturesModel)
            {
                return true;
            }

            if (pFeaturesModel == null)
            {
                return false;
            }

            // String comparison here is ordinal and case-sensitive, and two null names count as
            // equal.
            if (PackageName != pFeaturesModel.PackageName)
            {
                return false;
            }


            if (SplashImage != pFeaturesModel.SplashImage)
            {
                return false;
            }

            // A null map on either side is a mismatch, even when both are null and the names and
            // images agree.
            if (Features == null || pFeaturesModel.Features == null)
            {
                return false;
            }

            // Equal counts plus every key of this map being found in the other with the same value
            // means both maps hold exactly the same pairs.
            if (Features.Count != pFeaturesModel.Features.Count)
            {
                return false;
            }

            foreach (var pair in Features)
            {
                // The value comes from this map's own entry, so the check that can fail is a key
                // missing from the other map.
                if (!Features.TryGetValue(pair.Key, out bool value) ||
                    !pFeaturesModel.Features.TryGetValue(pair.Key, out bool comparedValue))
                {
                    return false;
                }

                if (value != comparedValue)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
