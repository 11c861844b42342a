/*
 * Maps a decoded entitlement JWT payload onto IEntitlementModel. Standard claims feed these
 * properties: jti gives the release token, sub gives BBID, and exp and iat give the seat dates.
 * Custom claims carry the license, hardware, process and subscription data. Unix timestamps and
 * boolean claims are read through custom converters. Validity and seat state are computed from the
 * parsed dates against NtpClock, and CompareMatch checks the same fields as the package model.
 */
using Mirilix.Core.Entitlement.Jwt;
using Mirilix.Core.Entitlement.JsonConverters.NewtonsoftJson;
using Mirilix.Core.Entitlement.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Mirilix.Core.Entitlement
{
    /// <summary>
    /// Just like the class PackageEntitlementModel, but when Newtonsoft Json deserializes from a JWT object, each property keeps the same name as the JWT.
    /// </summary>
    internal class PackageEntitlementModelJwt : IEntitlementModel
    {
        [JsonProperty("AccessToken")]
        public string AccessToken { get; set; }

        [JsonProperty("RefreshToken")]
        public string RefreshToken { get; set; }

        /// <summary>
        /// The JWT ID claim serves as the release token, so IsSeatAquired depends on that claim
        /// being present.
        /// </summary>
        [JsonProperty("jti")]
        public string ReleaseToken { get; set; }

        [JsonProperty("lic")]
        public string LicenseId { get; set; }

        [JsonProperty("hw")]
        public string HardwareId { get; set; }

        /// <summary>
        /// The subject claim becomes BBID, the first identity field that CompareMatch checks.
        /// </summary>
        [JsonProperty("sub")]
        public string BBID { get; set; }

        [JsonProperty("pid")]
        public string ProcessId { get; set; }

        [JsonProperty("AccountExternalId")]
        public string AccountExternalId { get; set; }

        [JsonProperty("SalesforceId")]
        public string SalesforceId { get; set; }

        [JsonProperty("Feature")]
        public string Feature { get; set; }

        /// <summary>
        /// Read through BooleanJsonConverter rather than Newtonsoft's default bool handling;
        /// "Valid" below uses the same converter.
        /// </summary>
        [JsonProperty("IsTrial")]
        [JsonConverter(typeof(BooleanJsonConverter))]
        public bool IsTrial { get; set; }

        /// <summary>
        /// The token's own expiry claim is taken as the seat expiry.
        /// </summary>
        [JsonProperty("exp")]
        [JsonConverter(typeof(UnixTimestampToDateTimeJsonConverter))]
        public DateTime SeatExpiration { get; set; }

        [JsonProperty("ibe")]
        [JsonConverter(typeof(UnixTimestampToDateTimeJsonConverter))]
        public DateTime SubscriptionExpiration { get; set; }

        /// <summary>
        /// A payload without rfr leaves this at DateTime.MinValue, which makes IsValid false.
        /// </summary>
        [JsonProperty("rfr")]
        [JsonConverter(typeof(UnixTimestampToDateTimeJsonConverter))]
        public DateTime OfflineExpiration { get; set; }

        /// <summary>
        /// The issue-time claim becomes SeatIssuedDate.
        /// </summary>
        [JsonProperty("iat")]
        [JsonConverter(typeof(UnixTimestampToDateTimeJsonConverter))]
        public DateTime SeatIssuedDate { get; set; }

        [JsonProperty("FeatureFlags")]
        public PackageFeaturesModelJwt FeatureFlags { get; set; }
        IFeaturesModel IEntitlementModel.FeatureFlags => FeatureFlags;

        /// <summary>
        /// An explicit null in the payload is skipped, so the empty-dictionary default remains
        /// instead of null.
        /// </summary>
        [JsonProperty("CloudFlags", NullValueHandling = NullValueHandling.Ignore)]
        public IReadOnlyDictionary<string, bool> CloudFlags { get; set; } = new Dictionary<string, bool>();

        [JsonProperty("Valid")]
        [JsonConverter(typeof(BooleanJsonConverter))]
        public bool IsLicenseValid { get; set; }

        public bool IsValid => OfflineExpiration > NtpClock.UtcNow;
        public bool IsSeatAquired => SeatExpiration > NtpClock.UtcNow && !string.IsNullOrEmpty(ReleaseToken);

        /// <summary>
        /// Has no JsonProperty attribute, so Newtonsoft matches it only by its own property name.
        /// </summary>
        public string ReleaseSeatEndpoint { get; set; }

        /// <summary>
        /// Tokens, license and process ids, and the seat and offline dates are left out of the
        /// comparison, so a renewed seat on an otherwise unchanged entitlement still matches.
        /// </summary>
        public bool CompareMatch(IEntitlementModel model)
        {
            if (this == model) { return true; }
            if (BBID != model.BBID) { return false; }
            if (HardwareId != model.HardwareId) { return false; }
            if (Feature != model.Feature) { return false; }
            if (IsTrial != model.IsTrial) { return false; }
            if (IsLicenseValid != model.IsLicenseValid) { return false; }
            if (SubscriptionExpiration != model.SubscriptionExpiration) { return false; }

            // The other model's flags must be a PackageFeaturesModelJwt. Against a
            // PackageEntitlementModel, whose flags are a PackageFeaturesModel, the cast gives null
            // and the result is false.
            return FeatureFlags?.CompareMatch(model.FeatureFlags as PackageFeaturesModelJwt) == true;
        }
    }
}
