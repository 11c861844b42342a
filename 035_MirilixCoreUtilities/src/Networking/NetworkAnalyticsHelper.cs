namespace Mirilix.Core.Utilities.Networking
{
    /// <summary>
    /// Provides helper methods for getting analytics string from network interfaces.
    /// </summary>
    public static class NetworkAnalyticsHelper
    {
        /// <summary>
        /// Internet connection.
        /// </summary>
        public const string INTERNET = "Internet";

        /// <summary>
        /// Local connection.
        /// </summary>
        public const string LOCAL = "Local";

        /// <summary>
        /// Not connected.
        /// </summary>
        public const string NONE = "None";

        /// <summary>
        /// Gets an analytics string from network connectivity.
        /// </summary>
        /// <param name="connectivity">The <see cref="NLM_CONNECTIVITY"/>.</param>
        /// <returns>The result.</returns>
        public static string ToAnalyticsString(this NLM_CONNECTIVITY connectivity)
        {
            // Internet is checked first because an internet connection usually also carries
            // local-network flags; reversing the order would report Local.
            if (connectivity.HasFlag(NLM_CONNECTIVITY.NLM_CONNECTIVITY_IPV4_INTERNET) ||
                connectivity.HasFlag(NLM_CONNECTIVITY.NLM_CONNECTIVITY_IPV6_INTERNET))
            {
                return INTERNET;
            }
            if (connectivity.HasFlag(NLM_CONNECTIVITY.NLM_CONNECTIVITY_IPV4_LOCALNETWORK) ||
                connectivity.HasFlag(NLM_CONNECTIVITY.NLM_CONNECTIVITY_IPV6_LOCALNETWORK))
            {
                return LOCAL;
            }
            // Any value without internet or local-network flags, including zero or only "no
            // traffic" flags, maps to None.
            return NONE;
        }
    }
}
