/*
 * Maps network connectivity flags to the short strings used for analytics events.
 */
namespace Mirilix.Core.Utilities.Networking
{
    public static class NetworkAnalyticsHelper
    {
        public const string INTERNET = "Internet";
        public const string LOCAL = "Local";
        public const string NONE = "None";

        /// <summary>
        /// Internet flags win over local ones, so IPv4 local plus IPv6 internet gives "Internet";
        /// no matching flag gives "None".
        /// </summary>
        public static string ToAnalyticsString(this NLM_CONNECTIVITY connectivity)
        {
            if (connectivity.HasFlag(NLM_CONNECTIVITY.NLM_CONNECTIVITY_IPV4_INTERNET) ||
                connectivity.HasFlag(NLM_CONNECTIVITY.NLM_CONNECTIVITY_IPV6_INTERNET))
            {
                return INTERNET;
            }
            else if (connectivity.HasFlag(NLM_CONNECTIVITY.NLM_CONNECTIVITY_IPV4_LOCALNETWORK) ||
                     connectivity.HasFlag(NLM_CONNECTIVITY.NLM_CONNECTIVITY_IPV6_LOCALNETWORK))
            {
                return LOCAL;
            }
            else
            {
                return NONE;
            }
        }
    }
}
