/*
 * Splits a user-agent string into product tokens with a single regular expression. Parse runs it
 * over the whole input and turns each match into a UserAgentProductToken with a name, an optional
 * version and an optional comment. Empty captures become null rather than empty strings.
 * GetStrippedVersion later reduces a token's version text to digits and dots so that it can be
 * parsed as a System.Version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Mirilix.Utilities.UserAgent
{
    public class UserAgentParser
    {
        /// <summary>
        /// Throws ArgumentNullException for null and FormatException when the pattern matches
        /// nowhere; otherwise returns a list in match order, one token per match.
        /// </summary>
        public IEnumerable<UserAgentProductToken> Parse(string pUserAgent) 
        {
            if (pUserAgent == null) 
            {
                throw new ArgumentNullException("pUserAgent");
            }

            List<UserAgentProductToken> tokens = new List<UserAgentProductToken>();
            
            MatchCollection matches = userAgentRegex.Matches(pUserAgent);
            
            // Name needs at least one token character, so an empty string or an input made only of
            // spaces or parentheses ends here.
            if (matches.Count <= 0) 
            {
                throw new FormatException("Unexpected user-agent format found; to start with, it had no RCP.");
            }

            foreach (Match match in matches) 
            {
                string name = match.Groups["Name"].Value;
                string version = match.Groups["Version"].Value;
                string comment = match.Groups["Comment"].Value;

                UserAgentProductToken token = new UserAgentProductToken(name);
                // An empty Version or Comment group means that part was absent, so the token
                // stores null instead of an empty string.
                token.Version = version.Length > 0 ? version : null;
                token.Comment = comment.Length > 0 ? comment : null;
                
                tokens.Add(token);
            }

            return tokens;
        }

        /// <summary>
        /// Name is one or more token characters, then an optional slash, then a Version of zero or
        /// more token characters. After optional whitespace, an optional group takes an optional
        /// opening parenthesis and everything up to the next closing one as Comment. Example:
        /// "Mozilla/5.0 (X11)" gives Name Mozilla, Version 5.0, Comment X11.
        /// </summary>
        private readonly Regex userAgentRegex = new Regex(@"(?<Name>[!#$%&'*+.^_`|0-9a-zA-Z~-]+)/?(?:(?<Version>[!#$%&'*+.^_`|0-9a-zA-Z~-]*))?\s*(\(?\s*(?<Comment>[^\)]*)\s*\)?)?", RegexOptions.Compiled);
    }

    public class UserAgentProductToken 
    {
        private readonly string _name;
        private string _version;
        private string _comment;

        public UserAgentProductToken(string pName) 
        {
            _name = pName;
        }

        public string Name
        {
            get 
            {
                return _name;
            }
        }

        public string Version
        {
            get 
            {
                return _version;
            }
            set 
            {
                _version = value;
            }
        }

        public string Comment
        {
            get 
            {
                return _comment;
            }
            set 
            {
                _comment = value;
            }
        }

        /// <summary>
        /// Keeps only the digits and dots from Version, in order, and parses the result, so "5.0b"
        /// becomes 5.0. A null Version throws NullReferenceException in the loop. A result with
        /// fewer than two or more than four numeric parts, such as "" or "9", makes the Version
        /// constructor throw.
        /// </summary>
        public Version GetStrippedVersion()
        {
            char[] filterChars = new char[] { '1', '2', '3', '4', '5', '6', '7', '8', '9', '0', '.' };
            string chars = string.Empty;
            foreach (char c in Version)
            {
                if (filterChars.Contains(c))
                {
                    chars += c;
                }
            }
            var stringVersion = new String(chars.ToArray());
            return new Version(stringVersion);
        }

    }
}
