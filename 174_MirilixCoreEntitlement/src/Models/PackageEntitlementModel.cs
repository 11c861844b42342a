/*
 * Holds an entitlement as a JSON-serializable model whose stored keys are set by the JsonProperty
 * attributes. Validity and seat state are not stored; they are derived from the stored expirations
 * against NtpClock.UtcNow. CompareMatch decides whether another model carries the same
 * entitlement, and TryCreateFromJwt parses a JWT payload into the JWT-shaped model rather than
 * into this class.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Mirilix.Core.Entitlement.Jwt;

namespace Mirilix.Core.Entitlement.Models
{
    public class PackageEntitlementModel : IEntitlementModel
    {
        public const string FeatureFlags_KEY = "FeatureFlags";

        [JsonProperty("CloudFlags")]
        public IReadOnlyDictionary<string, bool> CloudFlags { get; } = new Dictionary<string, bool>();

        public PackageEntitlementModel() { }

        [JsonProperty("AccessToken")]
        public string AccessToken { get; set; }

        [JsonProperty("RefreshToken")]
        public string RefreshToken { get; set; }

        [JsonProperty("ReleaseToken")]
        public string ReleaseToken { get; set; }

        [JsonProperty("LicenseId")]
        public string LicenseId { get; set; }

        [JsonProperty("HardwareId")]
        public string HardwareId { get; set; }

        [JsonProperty("BBID")]
        public string BBID { get; set; }

        [JsonProperty("ProcessId")]
        public string ProcessId { get; set; }

        [JsonProperty("AccountExternalId")]
        public string AccountExternalId { get; set; }

        [JsonProperty("SalesforceId")]
        public string SalesforceId { get; set; }

        [JsonProperty("Feature")]
        public string Feature { get; set; }

        [JsonProperty("IsTrial")]
        public bool IsTrial { get; set; }

        [JsonProperty("IsLicenseValid")]
        public bool IsLicenseValid { get; set; }

        /// <summary>
        /// True while OfflineExpiration is still ahead of NtpClock's time. A default DateTime
        /// (MinValue) makes it false.
        /// </summary>
        public bool IsValid => OfflineExpiration > NtpClock.UtcNow;
 
        /// <summary>
        /// A seat counts as held only when both conditions hold: SeatExpiration is in the future
        /// and a release token is present. Either one alone is not enough.
        /// </summary>
        public bool IsSeatAquired => SeatExpiration > NtpClock.UtcNow && !string.IsNullOrEmpty(ReleaseToken);

        [JsonProperty("SeatExpiration")]
        public DateTime SeatExpiration { get; set; }

        [JsonProperty("SubscriptionExpiration")]
        public DateTime SubscriptionExpiration { get; set; }

        [JsonProperty("OfflineExpiration")]
        public DateTime OfflineExpiration { get; set; }

        [JsonProperty("SeatIssuedDate")]
        public DateTime SeatIssuedDate { get; set; }

        [JsonProperty("FeatureFlags")]
        public PackageFeaturesModel FeatureFlags { get; set; }
        IFeaturesModel IEntitlementModel.FeatureFlags => FeatureFlags;


        /// <summary>
        /// Compares BBID, hardware, feature, trial and license state, subscription expiry and
        /// feature flags. Tokens, license and process ids, and the seat and offline dates are
        /// ignored, so a model that differs only in a refreshed token still matches.
        /// </summary>
        public bool CompareMatch(IEntitlementModel pModel)
        {
            if (this == pModel) { return true; }
            if (BBID != pModel.BBID) { return false; }
            if (HardwareId != pModel.HardwareId) { return false; }
            if (Feature != pModel.Feature) { return false; }
            if (IsTrial != pModel.IsTrial) { return false; }
            if (IsLicenseValid != pModel.IsLicenseValid) { return false; }
            if (SubscriptionExpiration != pModel.SubscriptionExpiration) { return false; }

            // The other model's flags are cast to PackageFeaturesModel, and a flags object of
            // another type becomes null, which fails the match. A null FeatureFlags on this side
            // makes the result false as well.
            return FeatureFlags?.CompareMatch(pModel.FeatureFlags as PackageFeaturesModel) == true;
        }

        [JsonProperty("ReleaseSeatEndpoint")]
        public string ReleaseSeatEndpoint { get; set; }

        [JsonProperty("AccountsApi")]
        public string AccountsApiEndpoint { get; set; }

        /// <summary>
        /// Only the payload section is deserialized; the header and signature parts are split off
        /// and not used here. On success the returned model is a PackageEntitlementModelJwt, not a
        /// PackageEntitlementModel.
        /// </summary>
        public static bool TryCreateFromJwt(string jwt, out IEntitlementModel entitlementModel)
        {
            JwtParseTools.SplitJwt(jwt, out _, out var payload, out _);
            if (JwtParseTools.TryDeserializeJwtSection<PackageEntitlementModelJwt>(payload, out var entitlementJwt))
            {
                entitlementModel = entitlementJwt;
                return true;
            }

            entitlementModel = null;
            return false;
        }
    }
}
