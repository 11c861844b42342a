/*
 * Holds an entitlement read from JSON with Newtonsoft.Json, mapping each stored member to a key of
 * the same name. Validity and seat state are not stored but computed on each read against
 * NtpClock.UtcNow. The entitlement stays valid until OfflineExpiration, and a seat counts as held
 * until SeatExpiration as long as a release token is present. CompareMatch decides whether two
 * models describe the same entitlement from identity, license, trial and subscription fields plus
 * feature flags. It ignores tokens, LicenseId, ProcessId, account ids, seat and offline times, and
 * cloud flags.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Mirilix.Core.Logger;

namespace Mirilix.Core.Entitlement.Models
{
    public class PackageEntitlementModel : IEntitlementModel
    {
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
        /// The comparison is strict, so at exactly OfflineExpiration the model already reads as
        /// invalid. A default DateTime, left when the JSON lacks the key, is earlier than now and
        /// so also reads as invalid.
        /// </summary>
        public bool IsValid => OfflineExpiration > NtpClock.UtcNow;
        /// <summary>
        /// Both conditions must hold: for example, a seat expiring in one hour but with an empty
        /// ReleaseToken still reports false.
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
        
        /// <summary>
        /// This public constant names the JSON key for FeatureFlags and is used by the attribute
        /// below.
        /// </summary>
        public const string FeatureFlags_KEY = "FeatureFlags";
        [JsonProperty(FeatureFlags_KEY)]
        public PackageFeaturesModel FeatureFlags { get; set; }
        IFeaturesModel IEntitlementModel.FeatureFlags => FeatureFlags;

        [JsonProperty("CloudFlags")]
        public IReadOnlyDictionary<string, bool> CloudFlags { get; } = new Dictionary<string, bool>();

        public bool CompareMatch(IEntitlementModel pModel)
        {
            // pModel must not be null, because the checks after this reference test read its
            // members directly.
            if (this == pModel) return true;
            if (BBID != pModel.BBID) return false;
            if (HardwareId != pModel.HardwareId) return false;
            if (Feature != pModel.Feature) return false;
            if (IsTrial != pModel.IsTrial) return false;
            if (IsLicenseValid != pModel.IsLicenseValid) return false;
            // DateTime equality compares ticks only, so values with equal ticks match even if
            // their DateTimeKind differs.
            if (SubscriptionExpiration != pModel.SubscriptionExpiration) return false;
            // A non-package model casts to null, which the features comparison treats as a
            // mismatch, and so is a null FeatureFlags here.
            return FeatureFlags?.CompareMatch(pModel.FeatureFlags as PackageFeaturesModel) == true;
        }


        [JsonProperty("ReleaseSeatEndpoint")]
        public string ReleaseSeatEndpoint { get; set; }
    }
}
