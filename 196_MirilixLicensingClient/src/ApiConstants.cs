/*
 * Holds the relative request paths of the licensing web API and the JSON media type as
 * compile-time constants, so each endpoint string is defined in one place.
 */
namespace Mirilix.Licensing.Client
{
    internal sealed class ApiConstants
    {
        /// <summary>
        /// Note the v1 segment; every other path here targets v2.
        /// </summary>
        internal const string TokenRetrievalUri = "api/v1/token/acquiretoken";
        internal const string GetMeUri = "api/v2/getme";
        internal const string LicenseApiUri = "api/v2/license";
        internal const string AuthorizeApiUri = "api/v2/license/{0}/authorize";
        internal const string AuthorizeImagedApiUri = "api/v2/license/{0}/authorizeImaged";
        /// <summary>
        /// Takes three positional arguments in order {0}, {1} and {2}; formatting it with fewer
        /// arguments throws FormatException.
        /// </summary>
        internal const string UnauthorizeApiUri = "api/v2/license/{0}/unauthorize/{1}/{2}";
        internal const string SeatApiUri = "api/v2/seat/{0}";
        internal const string OldestDeviceApiUri = "api/v2/seat/oldest";
        internal const string NamedUserSeatApiUri = "api/v2/seat";
        internal const string AllSeatsEndPoint = "api/v2/license/{0}/seats";
        internal const string PingApiUri = "api/v2/license/{0}/ping";
        internal const string UpdateApiUri = "api/v2/license/{0}";
        internal const string StatusApiUri = "api/v2/license/{0}/status";
        internal const string LogApiUri = "api/v2/log/{0}";
        internal const string JsonContentType = "application/json";
    }
}
