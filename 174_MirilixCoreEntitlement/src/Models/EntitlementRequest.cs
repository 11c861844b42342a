/*
 * Carries the values for an entitlement request. The constructor copies its five arguments into
 * get-only properties, and the JsonProperty names fix the camel-case keys that Newtonsoft.Json
 * writes when it serializes the object.
 */
using Newtonsoft.Json;

namespace Mirilix.Core.Entitlement.Models
{
    public class EntitlementRequest
    {
        /// <summary>
        /// Arguments are stored as given, with no null or format check.
        /// </summary>
        public EntitlementRequest(string pLicensedItemName, string pVersion, string pHardwareId, string pProcessId, string pIDToken)
        {
            this.licensedItemName = pLicensedItemName;
            this.version = pVersion;
            this.hardwareId = pHardwareId;
            this.processId = pProcessId;
            this.idToken = pIDToken;
        }

        [JsonProperty("licensedItemName")]
        public string licensedItemName { get; }

        [JsonProperty("version")]
        public string version { get; }

        [JsonProperty("hardwareId")]
        public string hardwareId { get; }

        [JsonProperty("processId")]
        public string processId { get; }

        [JsonProperty("idToken")]
        public string idToken { get; }
    }
}
