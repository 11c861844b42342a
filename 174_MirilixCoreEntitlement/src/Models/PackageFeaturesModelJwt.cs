/*
 * Mirrors PackageFeaturesModel for entitlements read from a JWT, holding the package name, splash
 * image and feature map under the same JSON keys. CompareMatch compares two instances by value.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Mirilix.Core.Entitlement.Models
{
    public class PackageFeaturesModelJwt : IFeaturesModel
    {

        [JsonProperty("PackageName")]
        public string PackageName { get; set; }

        [JsonProperty("SplashImage")]
        public string SplashImage { get; set; }

        [JsonProperty("Features")]
        public IReadOnlyDictionary<string, bool> Features { get; set; }

        /// <summary>
        /// Accepts only the JWT variant, so instances of this class are compared only with each
        /// other.
        /// </summary>
        public bool CompareMatch(PackageFeaturesModelJwt pFeaturesModel)
        {
            if (this == pFeaturesModel) { return true; }
            if (pFeaturesModel == null) { return false; }
            if (PackageName != pFeaturesModel.PackageName) { return false; }
            if (SplashImage != pFeaturesModel.SplashImage) { return false; }

            // A null map on either side fails the match, even if both are null.
            if (Features == null || pFeaturesModel.Features == null) { return false; }
            if (Features.Count != pFeaturesModel.Features.Count) { return false; }
            // With counts already equal, every key of this map must exist in the other with the
            // same value. For example, {X:true} against {Y:true} fails because Y has no X.
            foreach (var key in Features.Keys)
            {
                if (!Features.TryGetValue(key, out var val1)
                    || !pFeaturesModel.Features.TryGetValue(key, out var val2)
                    || val1 != val2) { return false; }
            }
            return true;
        }
    }
}
