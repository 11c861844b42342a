/*
 * Maps a user agent string to a StudioServerVersions value by looking for known product tokens,
 * and separately tells whether a user agent gets batch markup notifications. ParseToStudioVersion
 * parses the string into product specs keyed by token, then walks a table of token families, each
 * bound to a rule over the product's version token. The family the loop finds first decides the
 * result, and a user agent with none of them gets Version1_0.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Studio.Data.Core
{
    public class StudioUserAgentParser : IUserAgentParser
    {
        /// <summary>
        /// These names are the keys looked up in the dictionary that ParseUserAgentToProductTokens
        /// returns, and the validators use the same names.
        /// </summary>
        internal static readonly string SteelheadVersioningTokenToken = "steelhead-product-token";
        internal static readonly string SteelheadCompatVersioningTokenToken = "steelhead-compat-product-token";
        internal static readonly string DreamCatcherVersioningTokenToken = "dreamcatcher-product-token";
        internal static readonly string DreamCatcherCompatVersioningTokenToken = "dreamcatcher-compat-product-token";
        internal static readonly string LightsaberVersioningTokenToken = "lightsaber-product-token";

        public Mirilix.Core.Utilities.Collaboration.StudioServerVersions ParseToStudioVersion(string userAgent)
        {
            var tokens = StudioUtilities.ParseUserAgentToProductTokens(userAgent);

            // Dreamcatcher tokens reuse the steelhead rules, so the two families map their
            // versions in the same way.
            var productFamilies = new Dictionary<string, Func<UserAgentProductSpec, Mirilix.Core.Utilities.Collaboration.StudioServerVersions>>()
            {
                { SteelheadVersioningTokenToken, p => ParseSteelheadVersioningProductSpec(p) },
                { DreamCatcherVersioningTokenToken, p => ParseSteelheadVersioningProductSpec(p) },
                { SteelheadCompatVersioningTokenToken, p => ParseSteelheadCompatVersioningProductSpec(p) },
                { DreamCatcherCompatVersioningTokenToken, p => ParseSteelheadCompatVersioningProductSpec(p) },
                { LightsaberVersioningTokenToken, p => ParseLightsaberVersioningProductSpec(p) }
            };

            UserAgentProductSpec productSpecification;
            foreach (var productFamily in productFamilies)
            {
                // A family absent from the user agent is skipped; only a token that is present
                // reaches its rule.
                if (!tokens.TryGetValue(productFamily.Key, out productSpecification)) continue;
                return productFamily.Value(productSpecification);
            }

            // Fallback for any user agent with no known token, including one where parsing finds
            // no products at all.
            return Mirilix.Core.Utilities.Collaboration.StudioServerVersions.Version1_0;
        }

        private Mirilix.Core.Utilities.Collaboration.StudioServerVersions ParseSteelheadVersioningProductSpec(UserAgentProductSpec p)
        {
            // A version starting with "Mirilix" or "Studio" means DREAMCATCHER, and any other
            // version means STEELHEAD.
            if (!p.VersionToken.StartsWith("Mirilix") && !p.VersionToken.StartsWith("Studio"))
            {
                // Example: version token "9.0.1" starts with neither prefix and yields Version2_0,
                // while "Studio/8" yields Version1_0.
                return Mirilix.Core.Utilities.Collaboration.StudioServerVersions.Version2_0;
            }
            return Mirilix.Core.Utilities.Collaboration.StudioServerVersions.Version1_0;
        }

        private Mirilix.Core.Utilities.Collaboration.StudioServerVersions ParseSteelheadCompatVersioningProductSpec(UserAgentProductSpec p)
        {
            // Every compat token maps to Version2_0, whatever its version says.
            return Mirilix.Core.Utilities.Collaboration.StudioServerVersions.Version2_0;
        }

        private Mirilix.Core.Utilities.Collaboration.StudioServerVersions ParseLightsaberVersioningProductSpec(UserAgentProductSpec p)
        {
            // Unlike the steelhead rule, only the "Mirilix" prefix means Version1_0, so a version
            // starting with "Studio" yields Version2_0.
            if (!p.VersionToken.StartsWith("Mirilix"))
            {
                return Mirilix.Core.Utilities.Collaboration.StudioServerVersions.Version2_0;
            }
            return Mirilix.Core.Utilities.Collaboration.StudioServerVersions.Version1_0;
        }

        /// <summary>
        /// Static and independent of ParseToStudioVersion, it parses the string again on each call
        /// and looks only at the steelhead token.
        /// </summary>
        public static bool SupportsBatchMarkupNotifications(string userAgent)
        {
            var tokens = StudioUtilities.ParseUserAgentToProductTokens(userAgent);

            UserAgentProductSpec productSpecification;
            
            // Example: "Mirilix.Studio/8.0.2" qualifies, while "Mirilix.Studio/8.1" does not,
            // because the test is a plain prefix match.
            if (tokens.TryGetValue(SteelheadVersioningTokenToken, out productSpecification))
            {
                // Only a steelhead token whose version starts with "Mirilix.Studio/8.0" gets
                // batch notifications, and every other user agent gets none.
                if (productSpecification.VersionToken.StartsWith("Mirilix.Studio/8.0"))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
