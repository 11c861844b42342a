/*
 * Declares the contract for an entitlement service, together with the small value types it takes
 * and returns. Callers pass a user token, hardware id, version, language and a pair of seat
 * endpoint strings to fetch or refetch an entitlement, and get back a FetchEntitlementResult.
 * Releasing a seat yields a ReleaseSeatResult. Two events let callers observe entitlement changes
 * and the outcome of a background refresh, which StartRefreshEntitlementTask sets up from
 * caller-supplied delegates.
 */
using Mirilix.Core.Entitlement.Models;
using System;
using System.Threading.Tasks;

namespace Mirilix.Core.Entitlement
{
    internal enum MutexState
    {
        Disabled,
        Locked,
        Timedout,
        Failed
    }

    /// <summary>
    /// The caller supplies both seat endpoint strings on each fetch, so the service takes acquire
    /// and release addresses from its caller.
    /// </summary>
    public struct EntitlementEndpoints
    {
        public string AcquireSeat;
        public string ReleaseSeat;
    }

    /// <summary>
    /// As a struct, an unset result has Success, DisplayMessage and IsOffline false and
    /// ErrorMessage null.
    /// </summary>
    public struct FetchEntitlementResult
    {
        public bool Success;
        public bool DisplayMessage;
        public string ErrorMessage;
        public bool IsOffline;
    }

    public struct ReleaseSeatResult
    {
        public bool Success;
        public bool IsOffline;
    }

    /// <summary>
    /// A default instance reports zero days and no trial.
    /// </summary>
    public struct SubscriptionExpirationResult
    {
        public double NumberOfDays;
        public bool IsTrial;
    }

    public interface IEntitlementService
    {
        string ProductPackageName { get; }

        DateTime LastUpdated { get; }

        string LastMessage { get; }

        /// <summary>
        /// Account External id
        /// </summary>
        string AccountExternalId { get; }

        string SalesforceId { get; }

        string SplashImage { get; }

        bool IsValid { get; }

        bool IsSeatAquired { get; }

        bool Reload();

        bool IsFeatureEnabled(string key);

        bool IsCloudFeatureEnabled(string key);

        void EntitlementChangedSetup(Action pSetupCallback);

        event EventHandler EntitlementChanged;

        event EventHandler<FetchEntitlementResult> RefreshTaskResultChanged;

        Task<FetchEntitlementResult> RefetchOnUpdate(string userToken, string hardwareId, string version, string revuLang, EntitlementEndpoints endpoints);


        Task<FetchEntitlementResult> FetchEntitlement(string userToken, string hardwareID, string pVersion, string pRevuLang, EntitlementEndpoints endpoints);


        /// <summary>
        /// The token and endpoints come through delegates rather than values, so each refresh can
        /// obtain them anew; invoke receives the work as a Func&lt;Task&gt; and decides how it is
        /// awaited.
        /// </summary>
        void StartRefreshEntitlementTask(Func<Task<string>> getUserToken, 
            string hardwareID, 
            string pVersion, 
            string pRevuLang, 
            Func<Func<Task>, Task> invoke, 
            Func<EntitlementEndpoints> GetEndpoints);


        /// <summary>
        /// Releases previously acquired seat
        /// </summary>
        /// <returns>Releasing Seat results</returns>
        Task<ReleaseSeatResult> ReleaseSeat(bool pNotifyEntitlementChanged);

        void DeleteEntitlement(bool pClearCache);

        void DeleteEntitlementIfExpired();

        bool IsOfflineExpiration { get; }

        SubscriptionExpirationResult SubscriptionExpiration();

        void RaiseEntitlementChanged();
    }
}
