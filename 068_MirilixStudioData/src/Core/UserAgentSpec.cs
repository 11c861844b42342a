/*
 * Wraps the product specs parsed from one user agent string and answers lookups by product token,
 * giving null for an absent product instead of throwing.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Studio.Data.Core
{
    class UserAgentSpec
    {
        private IDictionary<string, UserAgentProductSpec> products;

        public UserAgentSpec(string userAgent)
        {
            this.products = StudioUtilities.ParseUserAgentToProductTokens(userAgent);
        }

        public bool HasProduct(string productToken)
        {
            return this.products.ContainsKey(productToken);
        }

        public UserAgentProductSpec GetProductSpec(string productToken)
        {
            if (!this.HasProduct(productToken))
            {
                return null;
            }
            return this.products[productToken];
        }

        public bool ProductMajorVersionEquals(string productToken, int majorVersion)
        {
            // This is the same prefix test as UserAgentProductSpec.MajorVersionEquals, and &&
            // skips the lookup for an absent product, which yields false.
            return this.HasProduct(productToken) && this.GetProductSpec(productToken).VersionToken.StartsWith(String.Format("{0}.", majorVersion)); 
        }
    }
}
