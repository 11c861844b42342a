/*
 * Represents the absence of an entitlement with fixed values. Every string is empty, and every
 * flag is false except IsValid, which is true. All three expiry dates are DateTime.MaxValue, so a
 * comparison against the current time never finds them passed. Feature flags come from a
 * NoneFeaturesModel created in the constructor, and cloud flags are an empty dictionary.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Entitlement.Services.Implementation;
using Mirilix.Core.Logger;


namespace Mirilix.Core.Entitlement.Models
{
	public class NoneEntitlementModel : IEntitlementModel
	{
        public string AccessToken => string.Empty;
        public string RefreshToken => string.Empty;
        public string ReleaseToken => string.Empty;
        public string LicenseId => string.Empty;
        public string HardwareId => string.Empty;
        public string BBID => string.Empty;
        public string ProcessId => string.Empty;
        public string AccountExternalId => string.Empty;
        public string SalesforceId => string.Empty;
        public string Feature => string.Empty;
        public bool IsTrial => false;
        public bool IsLicenseValid => false;
        public bool IsValid => true;
        public bool IsSeatAquired => false;

        public DateTime SeatExpiration => DateTime.MaxValue;
        public DateTime SubscriptionExpiration => DateTime.MaxValue;
        public DateTime OfflineExpiration => DateTime.MaxValue;
        /// <summary>
        /// The property is evaluated on each read, so it returns the current local time rather than
        /// a fixed moment.
        /// </summary>
        public DateTime SeatIssuedDate => DateTime.Now;

        public NoneFeaturesModel FeatureFlags { get; }
        /// <summary>
        /// The explicit interface member returns the typed property, so interface callers see the
        /// same NoneFeaturesModel instance.
        /// </summary>
        IFeaturesModel IEntitlementModel.FeatureFlags => FeatureFlags;

        public IReadOnlyDictionary<string, bool> CloudFlags { get; } = new Dictionary<string, bool>();

        public NoneEntitlementModel()
        {
            FeatureFlags = new NoneFeaturesModel();
        }

        public bool CompareMatch(IEntitlementModel pModel)
        {
            // This is reference equality only, so a different instance, even another
            // NoneEntitlementModel, does not match.
            return this == pModel;
        }

        public string ReleaseSeatEndpoint { get; set; }
    }
}
