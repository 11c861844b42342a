/*
 * Defines the contract of the entitlement service and the small value types it passes around. The
 * service answers feature checks from the entitlement and from cloud flags, and reports account
 * and package details. It fetches or refreshes the entitlement over HTTP using caller-supplied
 * tokens, hardware id, version, language, endpoints and an HttpClient factory. Seats can be
 * released and the stored entitlement deleted, and offline machine-license state is exposed
 * alongside. Changes surface through the EntitlementChanged and RefreshTaskResultChanged events.
 */
using System;
using System.Net.Cache;
using System.Net.Http;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Mirilix.Core.Entitlement.Models;
using Newtonsoft.Json;
using Mirilix.Core.Entitlement.MachineLicense;
using Mirilix.Core.Entitlement.Jwt;

namespace Mirilix.Core.Entitlement
{
	public interface IEntitlementService
	{
		void Initialize();
		string ProductPackageName { get; }
		DateTime LastUpdated { get; }
		string LastMessage { get; }
		string AccountExternalId { get; }
		string SalesforceId { get; }
		string BBID { get; }
		string SplashImage { get; }
		bool ValidateEntitlements();
		bool IsSeatAquired { get; }
		IMachineLicenseEntitlements MachineLicenseEntitlements { get; }

		bool Reload();
		bool IsFeatureEnabled(string key);
		bool IsCloudFeatureEnabled(string key);
		void EntitlementChangedSetup(Action pSetupCallback);
		event EventHandler EntitlementChanged;
		event EventHandler<FetchEntitlementResult> RefreshTaskResultChanged;
		/// <summary>
		/// Takes the same inputs as FetchEntitlement, and both return a FetchEntitlementResult;
		/// each HttpClient comes from the createHttpClient factory.
		/// </summary>
		Task<FetchEntitlementResult> RefetchOnUpdate(string accessToken , string userToken, string hardwareId, string version, string revuLang, EntitlementEndpoints endpoints, Func<HttpClient> createHttpClient);
		Task<FetchEntitlementResult> FetchEntitlement(string accessToken, string userToken, string hardwareID, string pVersion, string pRevuLang, EntitlementEndpoints endpoints, Func<HttpClient> createHttpClient);
		/// <summary>
		/// Tokens and endpoints arrive as callbacks rather than values, so each call of them can
		/// return current ones; invoke receives the async work to run.
		/// </summary>
		void StartRefreshEntitlementTask(Func<Task<Tuple<string, string>>> getAccessTokenAndUserToken, string hardwareID, string pVersion, string pRevuLang, Func<Func<Task>, Task> invoke, Func<EntitlementEndpoints> GetEndpoints, Func<HttpClient> createHttpClient);
		Task<ReleaseSeatResult> ReleaseSeat(bool pNotifyEntitlementChanged);
		void DeleteEntitlement(bool pClearCache);
		void DeleteEntitlementIfExpired();

		bool IsOfflineExpiration { get; }
		SubscriptionExpirationResult SubscriptionExpiration();

		void RaiseEntitlementChanged();

		/// <summary>
		/// Whether the entitlement allows the command or feature named pFeatureKey: a key that
		/// names an entitlement feature (EntitlementKeys) is allowed only while that feature is
		/// enabled; a key that no entitlement feature governs is not restricted by the entitlement.
		/// </summary>
		bool IsFeatureEntitled(string pFeatureKey);
	}

	internal enum MutexState
	{
		Disabled,
		Locked,
		Timedout,
		Failed
	}

	public struct ReleaseSeatResult
	{
		public bool Success;
		public bool IsOffline;
	}

	public struct SubscriptionExpirationResult
	{
		/// <summary>
		/// A double, so a fraction of a day can be reported.
		/// </summary>
		public double NumberOfDays;
		public bool IsTrial;
	}

	public static class EntitlementNames
	{
		public const string None = "None";
		public const string Unpaid = "Unpaid";
		public const string Unassigned = "Unassigned";
	}

	/// <summary>
	/// Groups the seat acquire, seat release and public-key URLs so they travel as one value.
	/// </summary>
	public struct EntitlementEndpoints
	{
		public string AcquireSeat;
		public string ReleaseSeat;
		public string PublicKeyEndpoint;
	}

	public struct FetchEntitlementResult
	{
		public bool Success;
		public bool DisplayMessage;
		public string ErrorMessage;
		public bool IsOffline;
	}

	/// <summary>
	/// Same fields as FetchEntitlementResult plus the raw ResponseBody.
	/// </summary>
	public struct AuthAcquireResult
	{
		public bool Success;
		public string ResponseBody;
		public bool DisplayMessage;
		public string ErrorMessage;
		public bool IsOffline;
	}
}
