using System;
using System.Linq;

namespace Mirilix.Studio.Management.Utilities
{
    /// <summary>
    /// Represents a product token for a User-Agent header in the form of Name/Version (Comment).
    /// </summary>
    public class UserAgentProductToken
    {
        private readonly string _name;
        private string _version;
        private string _comment;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserAgentProductToken"/> class.
        /// </summary>
        public UserAgentProductToken(string pName)
        {
            _name = pName;
        }

        /// <summary>
        /// Gets the product token name.
        /// </summary>
        public string Name => _name;

        /// <summary>
        /// Gets or sets the product token version.
        /// </summary>
        public string Version { get { return _version; } set { _version = value; } }

        /// <summary>
        /// Gets or sets a human-readable commet describing the product token.
        /// </summary>
        public string Comment { get { return _comment; } set { _comment = value; } }

        /// <summary>
        /// Strips all non-digits from the Version. Typically used when version strings are in an incompatible format.
        /// </summary>
        /// <returns>The new Version</returns>
        public Version GetStrippedVersion()
        {
            // Only ASCII digits and dots survive, so "5.0b2" becomes "5.02" and "1.2-rc" becomes
            // "1.2".
            var chars = new[] { '1', '2', '3', '4', '5', '6', '7', '8', '9', '0', '.' };
            // A token parsed without a version holds null, which is treated as empty text here.
            var filteredArray = (Version ?? string.Empty).Where(c => chars.Contains(c)).ToArray();
            var filteredString = new string(filteredArray);
            // Throws when the filtered text is not a valid version, for example when nothing is
            // left or only one number remains, such as "5".
            return new Version(filteredString);
        }
    }
}
