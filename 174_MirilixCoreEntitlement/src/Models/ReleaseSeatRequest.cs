/*
 * Builds the body of a seat-release call. The constructor snapshots six values from an entitlement
 * model into get-only properties, which serialize under the JsonProperty keys.
 */
using Newtonsoft.Json;

namespace Mirilix.Core.Entitlement.Models
{
    public class ReleaseSeatRequest
    {
        /// <summary>
        /// Reads pEntitlementModel without a null check, so a null model throws here. Values are
        /// captured once, so later changes to the model do not reach this request.
        /// </summary>
        public ReleaseSeatRequest(IEntitlementModel pEntitlementModel)
        {
            this.releaseToken = pEntitlementModel.ReleaseToken;
            this.refreshToken = pEntitlementModel.RefreshToken;
            this.licenseId = pEntitlementModel.LicenseId;
            this.hardwareId = pEntitlementModel.HardwareId;
            this.processId = pEntitlementModel.ProcessId;
            this.BBID = pEntitlementModel.BBID;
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
