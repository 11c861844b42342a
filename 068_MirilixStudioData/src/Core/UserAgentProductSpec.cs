/*
 * Holds one product entry parsed from a user agent.
 */
using System;

namespace Mirilix.Studio.Data.Core
{
    public class UserAgentProductSpec
    {
        public string ProductToken
        {
            get;
            set;
        }

        public string VersionToken
        {
            get;
            set;
        }

        public string CommentToken
        {
            get;
            set;
        }

        public bool MajorVersionEquals(int majorVersion)
        {
            // Prefix test: major 8 matches "8.0" and "8.12" but not "80.1" or a bare "8", and a
            // null VersionToken throws.
            return this.VersionToken.StartsWith(String.Format("{0}.", majorVersion));
        }
    }
}
