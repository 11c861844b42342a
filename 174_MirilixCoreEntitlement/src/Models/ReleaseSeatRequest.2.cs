/*
 * Copies six identifier and token fields from an entitlement model into getter-only properties for
 * JSON serialisation. The attributes give camel-case key names, except BBID, which keeps its
 * capitals.
 */
using Mirilix.Core.Entitlement.Models;
using Newtonsoft.Json;

namespace Mirilix.Core.Entitlement.Models
{
    public class ReleaseSeatRequest
    {
        /// <summary>
        /// pEntitlementModel must not be null. Values are read once here, so later changes to the
        /// model do not reach the request, and AccessToken is not copied.
        /// </summary>
        public ReleaseSeatRequest(IEntitlementModel pEntitlementModel)
        {
            releaseToken = pEntitlementModel.ReleaseToken;
            refreshToken = pEntitlementModel.RefreshToken;
            licenseId = pEntitlementModel.LicenseId;
            hardwareId = pEntitlementModel.HardwareId;
            processId = pEntitlementModel.ProcessId;
            BBID = pEntitlementModel.BBID;
        }

        [JsonProperty("BBID")]
        public string BBID { get; }

        [JsonProperty("releaseToken")]
        public string releaseToken { get; }
        [JsonProperty("refreshToken")]
        public string refreshToken { get; }
        [JsonProperty("licenseId")]
        public string licenseId { get; }
        [JsonProperty("hardwareId")]
        public string hardwareId { get; }
        [JsonProperty("processId")]
        public string processId { get; }
    }
}
