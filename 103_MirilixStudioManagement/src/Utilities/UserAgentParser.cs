using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Mirilix.Studio.Management.Utilities
{
    /// <summary>
    /// Parses a User-Agent header value into its decomposite values.
    /// </summary>
    public class UserAgentParser
    {
        /// <summary>
        /// Each match is one product token: a name without slash or whitespace, an optional version
        /// after a slash, then an optional parenthesised comment. For "Mozilla/5.0 (Windows NT
        /// 10.0)" this gives Product "Mozilla", ProductVersion "5.0" and Comment "Windows NT 10.0".
        /// </summary>
        private readonly Regex _regex = new Regex(@"(?<Product>[^\/\s]+)\/?(?<ProductVersion>[^\s]*)?(\s?\((?<Comment>[^\)]+)\))?", RegexOptions.Compiled);

        /// <summary>
        /// Parses the User-Agent header value into its constituent values.
        /// </summary>
        /// <param name="pUserAgent">The User-Agent value to parse.</param>
        /// <returns>An IEnumerable{UserAgentProductToken} made up each element in the User-Agent header.</returns>
        /// <exception cref="ArgumentNullException">The pUserAgent argument is a null value.</exception>
        /// <exception cref="FormatException">The pUserAgent cannot be parsed.</exception>
        public IEnumerable<UserAgentProductToken> Parse(string pUserAgent)
        {
            if (pUserAgent == null)
            {
                throw new ArgumentNullException("pUserAgent");
            }

            var productTokens = new List<UserAgentProductToken>();
            var matches = _regex.Matches(pUserAgent);

            // An empty or whitespace-only string yields no match, so it is reported as a format
            // error rather than as an empty result.
            if (matches.Count <= 0)
            {
                throw new FormatException("The string provided could not be parsed into one or more UserAgentProductToken objects.");
            }

            foreach (Match match in matches)
            {
                var product = match.Groups["Product"].Value;
                var version = match.Groups["ProductVersion"].Value;
                var comment = match.Groups["Comment"].Value;
                // Empty version and comment groups become null, so callers test for null and never
                // for an empty string.
                var productToken = new UserAgentProductToken(product)
                {
                    Version = version.Length != 0 ? version : null,
                    Comment = comment.Length != 0 ? comment : null
                };

                productTokens.Add(productToken);
            }

            return productTokens;
        }
    }
}
