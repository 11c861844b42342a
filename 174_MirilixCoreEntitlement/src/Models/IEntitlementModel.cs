/*
 * Read-only view of a fetched entitlement: tokens for access, refresh and seat release,
 * identifiers, trial and validity flags, seat and subscription dates, feature and cloud flags, and
 * a match check against another model. ReleaseSeatEndpoint is the only settable member.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Entitlement.JsonConverters.NewtonsoftJson;
using Newtonsoft.Json;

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
		bool IsSeatAquired { get; }

		DateTime SeatExpiration { get; }
		DateTime SubscriptionExpiration { get; }
		DateTime OfflineExpiration { get; }
		DateTime SeatIssuedDate { get; }

		IFeaturesModel FeatureFlags { get; }

		IReadOnlyDictionary<string, bool> CloudFlags { get; }

		bool CompareMatch(IEntitlementModel model);

		string ReleaseSeatEndpoint { get; set; }
	}
}
