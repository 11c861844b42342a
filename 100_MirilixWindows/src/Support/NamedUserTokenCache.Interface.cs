/*
 * Defines a cache for the signed-in named user: it loads a cached user or prompts for login,
 * refreshes, logs out, exposes sign-in status, account details and an expiration message, and
 * raises events before cached loading, on login, before logout and on logout.
 */
using System;
using System.Threading.Tasks;
using Mirilix.Core.Utilities;
using DradeZa;
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Studio.Client.SDK;
using Mirilix.Core.Entitlement;

namespace Mirilix.Windows.Support
{
    /// <summary>
    /// Subscribers receive functions rather than token strings, so each call can fetch a token
    /// asynchronously; the second returns a pair of strings.
    /// </summary>
    public delegate void HandlerOnLogin(Func<Task<string>> getUserToken, Func<Task<Tuple<string,string>>> getUserIdTokenAndAccessToken, Mirilix.Core.Utilities.Authenticators.IHostnameProvider discovery);

    public interface INamedUserTokenCache
    {
        event Handler OnBeforeLoginLoadCachedUser;
        event HandlerOnLogin OnLogin;
        event Handler OnLogOut;
        event HandlerRetBoolAsync OnBeforeLogOut;

        Task<IAuthenticatedStudioConnection> GetAuthConnection();
        Task Refresh();
        /// <summary>
        /// Returns a struct pairing a success flag with the subscription expiration result rather
        /// than a bare bool.
        /// </summary>
        Task<LoadCacheOrLogInResult> LoadCacheOrLogIn(bool pForcePrompt, bool pWaitForCompletetion, bool pCanShowDisconnectedWarning);
        Task<bool> LoginRefresh(bool pCanShowDisconnectedWarning);
        Task<bool> Logout();

        NamedUserSignInStatus SignInStatus { get; }
        string Email { get; }
        string ServerName { get; }
        string EndPoint { get; }
        StudioAccessType StudioAccess { get; }

        string GetExpirationMessage(out bool pIsTrialExpired, out bool pIsSubscriptionExpired);
    }
    
    public struct LoadCacheOrLogInResult
    {
        public bool Success;
        public SubscriptionExpirationResult ExpirationResult;
    }
    public enum NamedUserSignInStatus
    {
        Offline,
        Processing,
        SignedIn,
        SignedOut
    }
}
