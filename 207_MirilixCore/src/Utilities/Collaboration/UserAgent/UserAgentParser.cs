using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Mirilix.Core.Utilities.Collaboration.UserAgent
{
    /// <summary>
    /// Splits a user-agent string into top-level product tokens of the form name, optional
    /// /version, optional parenthesized comment.
    /// </summary>
    public class UserAgentParser
    {
        /// <summary>
        /// Comments cannot nest, since the comment group stops at the first closing parenthesis.
        /// </summary>
        readonly Regex m_regex = new Regex(@"(?<name>[a-zA-Z0-9_\-.]+)(/(?<version>[a-zA-Z0-9_\-.]+))?(\s*(?<comment>\([^)]*\)))?", RegexOptions.Compiled);

        /// <summary>
        /// Parse the specified user-agent string.
        /// </summary>
        /// <param name="pUserAgent">
        /// A user-agent string to parse.
        /// </param>
        /// <returns>
        /// Returns all the top-level product tokens inside the user-agent string with their
        /// names, versions and comments filled in, when appropriate.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown when the <paramref name="pUserAgent"/> reference is null.
        /// </exception>
        /// <exception cref="FormatException">
        /// Thrown when the <paramref name="pUserAgent"/> parameter does not represent a valid user-agent string.
        /// </exception>
        public IEnumerable<UserAgentProductToken> Parse(string pUserAgent)
        {
            if (pUserAgent == null)
            {
                throw new ArgumentNullException("pUserAgent");
            }

            var tokens = new List<UserAgentProductToken>();
            // Matches are taken wherever they occur, so characters the pattern cannot use are
            // skipped silently instead of failing.
            var matchCollection = m_regex.Matches(pUserAgent);

            // Only a string with no usable token at all fails, for example an empty string or one
            // made only of spaces.
            if (matchCollection.Count == 0)
            {
                throw new FormatException("The user-agent string does not comply with the supported format. Comments within comments are not supported.");
            }

            // Iterate through that list and add a new product token to the tokens parameter.
            foreach (Match match in matchCollection)
            {
                var name = match.Groups["name"].Value;
                var version = match.Groups["version"].Value;
                var comment = match.Groups["comment"].Value;

                // Empty groups become null, so callers can tell an absent version or comment by
                // checking for null.
                var token = new UserAgentProductToken(name)
                {
                    Version = version.Length == 0 ? null : version,
                    Comment = comment.Length == 0 ? null : comment
                };

                tokens.Add(token);
            }

            return tokens;
        }
    }
}
