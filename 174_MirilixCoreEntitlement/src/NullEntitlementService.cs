/*
 * Implements IEntitlementService with fixed answers and no license work. The events accept
 * handlers but never raise them, every feature query is refused, validation and reload report
 * success, and the fetch calls return completed successful results carrying an explanatory
 * message. A caller can therefore use it where a service is expected and keep running, with only
 * keys outside the entitlement keys reported as entitled. No network call is made, and the
 * HttpClient factories and callbacks passed in are never invoked.
 */
using Mirilix.Core.Entitlement.Models;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Mirilix.Core.Entitlement.MachineLicense;

namespace Mirilix.Core.Entitlement
{
    /// <summary>
    /// This IEntitlementService provides no license functionality - all methods like IsFeatureEnabled will return false
    /// </summary>
    public class NullEntitlementService : IEntitlementService
    {
        /// <summary>
        /// The empty add and remove accessors drop handlers, so subscribers are never stored and
        /// never called.
        /// </summary>
        public event EventHandler EntitlementChanged
        {
            add { }
            remove { }
        }

        public event EventHandler<FetchEntitlementResult> RefreshTaskResultChanged
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Returns the literal text "null", not a null reference or an empty string.
        /// </summary>
        public string ProductPackageName => "null";

        public DateTime LastUpdated => DateTime.MinValue;

        public string LastMessage => string.Empty;

        public string AccountExternalId => string.Empty;

        public string SalesforceId => string.Empty;

        public string BBID => string.Empty;

        public string SplashImage => null;

        public void Initialize() { }

        /// <summary>
        /// Created once per service instance and returned on each access.
        /// </summary>
        public IMachineLicenseEntitlements MachineLicenseEntitlements { get; } = new NullMachineLicenseEntitlements();

        public void RaiseEntitlementChanged()
        {
            // Do Nothing.
            // But still here to make the IEntitlementService interface happy
        }

        /// <summary>
        /// Always reports valid entitlements, even though IsFeatureEnabled refuses every key.
        /// </summary>
        public bool ValidateEntitlements() { return true; }
        public bool IsSeatAquired => false;
        public bool Reload() { return true; }

        public bool IsFeatureEnabled(string key) { return false; }
        public bool IsCloudFeatureEnabled(string key) { return false; }
        /// <summary>
        /// A key that an entitlement feature governs goes through IsFeatureEnabled, which refuses it.
        /// </summary>
        public bool IsFeatureEntitled(string pFeatureKey) { return !EntitlementKeys.IsEntitlementKey(pFeatureKey) || IsFeatureEnabled(pFeatureKey); }

        public void EntitlementChangedSetup(Action pSetupCallback) { }

        public bool IsOfflineExpiration => false;
        /// <summary>
        /// A NumberOfDays of double.MaxValue reports a subscription that does not run out, with no
        /// trial.
        /// </summary>
        public SubscriptionExpirationResult SubscriptionExpiration()
        {
            return new SubscriptionExpirationResult() { NumberOfDays = double.MaxValue, IsTrial = false };
        }
        public void DeleteEntitlementIfExpired() { }

        public void DeleteEntitlement(bool pClearCache) { }

        /// <summary>
        /// Reports Success even though nothing is fetched. DisplayMessage is false, so the
        /// explanatory text is marked as not for display.
        /// </summary>
        public Task<FetchEntitlementResult> RefetchOnUpdate(string accessToken, string userToken, string hardwareId, string version, string revuLang,
            EntitlementEndpoints endpoints, Func<HttpClient> createHttpClient)
        {
            return Task.FromResult(new FetchEntitlementResult()
            {
                Success = true,
                ErrorMessage = "Null entitlement service does not support fetching entitlement",
                DisplayMessage = false
            });
        }

        /// <summary>
        /// An explicit interface implementation, reachable only through an IEntitlementService
        /// reference; it answers the same way as RefetchOnUpdate.
        /// </summary>
        Task<FetchEntitlementResult> IEntitlementService.FetchEntitlement(string accessToken, string userToken, string hardwareId, string version, string revuLang,
            EntitlementEndpoints endpoints, Func<HttpClient> createHttpClient)
        {
            return Task.FromResult(new FetchEntitlementResult()
            {
                Success = true,
                ErrorMessage = "Null entitlement service does not support fetching entitlement",
                DisplayMessage = false
            });
        }

        /// <summary>
        /// Starts no task and invokes none of the callbacks it receives.
        /// </summary>
        public void StartRefreshEntitlementTask(Func<Task<Tuple<string, string>>> getUserToken, string hardwareID, string version, string revuLang, Func<Func<Task>, Task> invokeAction,
            Func<EntitlementEndpoints> endpoints, Func<HttpClient> createHttpClient)
        {
        }

        /// <summary>
        /// Unlike the fetch calls, releasing a seat reports failure. It is not marked offline, and
        /// since IsSeatAquired is always false there is no seat to release.
        /// </summary>
        Task<ReleaseSeatResult> IEntitlementService.ReleaseSeat(bool pNotifyEntitlementChanged)
        {
            return Task.FromResult(new ReleaseSeatResult() { IsOffline = false, Success = false });
        }
    }
}
