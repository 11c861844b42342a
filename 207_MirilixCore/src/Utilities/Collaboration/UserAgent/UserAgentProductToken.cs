using System.Linq;

namespace Mirilix.Core.Utilities.Collaboration.UserAgent
{
    /// <summary>
    /// One product token; the name is fixed at construction while version and comment stay
    /// settable.
    /// </summary>
    public class UserAgentProductToken
    {
        private readonly string m_name;
        private string m_version;
        private string m_comment;

        public UserAgentProductToken(string pName)
        {
            m_name = pName;
        }

        public string Name { get { return m_name; } }
        public string Version { get { return m_version; } set { m_version = value; } }
        public string Comment { get { return m_comment; } set { m_comment = value; } }

        /// <summary>
        /// Used to compare user-agent strings between client and Studio. We only care about the 1.2.3.4 version, not
        /// if it's a private build, pdf exchange, or another version.
        /// Warning: If Version is null, this will throw a NullReferenceException.
        /// </summary>
        /// <returns></returns>
        public System.Version GetStrippedVersion()
        {
            // Letters, hyphens and underscores are dropped, so "1.2.3-beta4" becomes "1.2.34".
            var numbersAndPeriods = new[] { '1', '2', '3', '4', '5', '6', '7', '8', '9', '0', '.' };
            var stripped = string.Empty;
            foreach (var c in Version)
            {
                if (numbersAndPeriods.Contains(c))
                {
                    stripped += c;
                }
            }
            var v = stripped.ToArray();
            var s = new string(v);
            // Throws if nothing usable is left or if there are fewer than two or more than four
            // parts, so "7" and "1.2.3.4.5" both fail.
            return new System.Version(s);
        }
    }
}
