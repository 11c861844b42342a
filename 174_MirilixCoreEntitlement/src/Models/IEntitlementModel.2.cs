/*
 * Declares the data an entitlement carries: tokens and identifiers, license and trial flags, seat,
 * subscription and offline expiry times, feature flags and cloud flags. CompareMatch tests two
 * models for equivalence, and ReleaseSeatEndpoint is the only member with a setter.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Core.Entitlement.Models
{
  public interface IEntitlementModel
    {
        string AccessToken { get; }
        string RefreshToken { get; }
        string ReleaseToken { get; }
        string LicenseId { get; }
        string HardwareId { get; }
        string BBID { get; }
        string ProcessId { get; }
        string AccountExternalId { get; }
        string SalesforceId { get; }

        string Feature { get; }
        bool IsTrial { get; }
        bool IsLicenseValid { get; }
        bool IsValid { get; }
        bool IsSeatAquired { get; } 

        DateTime SeatExpiration { get; }
        DateTime SubscriptionExpiration { get;  }
        DateTime OfflineExpiration { get; }

        DateTime SeatIssuedDate { get; }

        IFeaturesModel FeatureFlags { get; }

        IReadOnlyDictionary<string, bool> CloudFlags { get; }
        
        bool CompareMatch(IEntitlementModel model);

        #region Json Only Properties (Not to be copied)


        /// <summary>
        /// Because it has a setter, a caller can assign this endpoint after the model is created or
        /// read.
        /// </summary>
        string ReleaseSeatEndpoint { get; set; }




    #endregion

    }
}
