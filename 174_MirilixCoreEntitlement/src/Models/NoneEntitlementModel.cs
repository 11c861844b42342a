/*
 * Supplies an IEntitlementModel that stands for having no entitlement. Every token and identifier
 * is an empty string, and the flags report no trial, no valid license and no seat. IsValid stays
 * true and the expirations sit at DateTime.MaxValue, so nothing in this model ever lapses.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Core.Entitlement.Models
{
    public class NoneEntitlementModel : IEntitlementModel
    {
        public IReadOnlyDictionary<string, bool> CloudFlags { get; } = new Dictionary<string, bool>();

        public NoneEntitlementModel()
        {
            FeatureFlags = new NoneFeaturesModel();
        }

        public string AccessToken => string.Empty;

        public string RefreshToken => string.Empty;

        public string ReleaseToken => string.Empty;

        public string LicenseId => string.Empty;

        public string HardwareId => string.Empty;

        public string BBID => string.Empty;

        public string ProcessId => string.Empty;

        public string AccountExternalId => string.Empty;

        public string SalesforceId => string.Empty;

        public bool IsTrial => false;

        public bool IsLicenseValid => false;

        public bool IsValid => true;

        public bool IsSeatAquired => false;

        public string Feature => string.Empty;

        public DateTime SeatExpiration => DateTime.MaxValue;

        public DateTime SubscriptionExpiration => DateTime.MaxValue;

        public DateTime OfflineExpiration => DateTime.MaxValue;

        /// <summary>
        /// Unlike the fixed values around it, this is read fresh on each access, so two reads can
        /// differ.
        /// </summary>
        public DateTime SeatIssuedDate => DateTime.Now;

        public NoneFeaturesModel FeatureFlags { get; }
        IFeaturesModel IEntitlementModel.FeatureFlags => FeatureFlags;

        /// <summary>
        /// Reference equality: only the very same instance matches, so two separately created none
        /// models never compare as equal.
        /// </summary>
        public bool CompareMatch(IEntitlementModel pModel)
        {
            return this == pModel;
        }

        public string ReleaseSeatEndpoint { get; set; }
    }
}
