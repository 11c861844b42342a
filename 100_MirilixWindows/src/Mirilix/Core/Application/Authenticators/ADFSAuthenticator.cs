/*
 * Obtains ID and access tokens from an ADFS authority built from the host name provider, looks up
 * the user's email address with the access token, and caches the combined result in one field.
 * GetUserIdToken and GetUserIdTokenAndAccessToken both go through GetUserTokenAndEmail. That
 * method returns the cached result until it is within a minute of expiry, or until a caller forces
 * a refresh, prompt or clear. Resource and client identifiers come from machine-wide registry
 * values when present and fall back to built-in defaults. Logout and any ADAL failure drop the
 * cached result, so the next call asks ADFS again.
 */
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Studio.Client.SDK;
using Mirilix.Windows.Tabs.Studio;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using Microsoft.Win32;
using System;
using System.Threading.Tasks;
using StudioManager = Mirilix.Windows.Tabs.Studio.StudioManager;
using IExpiringAuthenticator = Mirilix.Core.Utilities.Authenticators.IExpiringAuthenticator;
using IAlternateAuthenticator = Mirilix.Core.Utilities.Authenticators.IAlternateAuthenticator;
using IHostnameProvider = Mirilix.Core.Utilities.Authenticators.IHostnameProvider;
using StudioDialogService = Mirilix.Windows.Tabs.Studio.StudioDialogService;
using static Mirilix.Core.Utilities.Dependencies.UtilitiesFactory;

namespace Mirilix.Core.Application.Authenticators
{
    /// <summary>
    /// It attempts to use an on-premise ADFS solution to retrieve the users credentials.
    /// </summary>
    public class ADFSAuthenticator : IExpiringAuthenticator, IAlternateAuthenticator
    {
        /// <summary>
        /// ADAL error code treated as the user cancelling sign-in; matching it makes
        /// GetUserTokenAndEmail return an empty UserTokenResult rather than null.
        /// </summary>
        private const string AuthenticationCancelledCode = "authentication_ui_failed";
        private readonly StudioDialogService _dialogService;

        /// <summary>
        /// Last successful result, shared by every caller of this instance; it is null before the
        /// first sign-in and after Logout or an ADAL failure.
        /// </summary>
        private UserTokenResult existingToken;

        public ADFSAuthenticator(StudioDialogService dialogService)
        {
            _dialogService = dialogService;
        }

        public async Task<string> GetUserIdToken(IHostnameProvider hostnameProvider)
        {
            var result = await GetUserTokenAndEmail(hostnameProvider, false);
            // Prompting is allowed here; the result is null when acquisition failed with an ADAL
            // error other than cancellation.
            return result?.IdToken;
        }

        public async Task<Tuple<string, string>> GetUserIdTokenAndAccessToken(IHostnameProvider hostnameProvider, bool pForceRefreshToken)
        {
            // Both tuple items are null when no token could be obtained; pForceRefreshToken skips
            // the cached result and asks ADFS again.
            var result = await GetUserTokenAndEmail(hostnameProvider, false, pForceRefreshToken: pForceRefreshToken);
            return new Tuple<string, string>(result?.IdToken, result?.AccessToken);
        }

        private static string GetAuthority(IHostnameProvider hostnameProvider)
        {
            return $"https://{hostnameProvider.AdfsHostname}/adfs/";
        }

        private String Resource => "https://studioapis.example/";

        private String ClientId => "YOUR_ADFS_CLIENT_ID";

        private String RedirectURL => "urn:ietf:wg:oauth:2.0:oob";

        public async Task<UserTokenResult> GetUserTokenAndEmail(IHostnameProvider hostnameProvider,
            bool noPrompt, bool pForcePrompt = false, bool pClearToken = false, bool pForceRefreshToken = false)
        {
            // A cached token is reused only while more than one minute of validity remains, so a
            // caller never receives a token that lapses mid-request; a forced refresh or prompt asks anew.
            if (existingToken != null && !pForcePrompt && !pClearToken && !pForceRefreshToken && existingToken.ExpiresOn > DateTimeOffset.Now.AddMinutes(1))
            {
                return existingToken;
            }

            try
            {
                // The second argument turns off authority validation for this context.
                var authenticationContext = new AuthenticationContext(GetAuthority(hostnameProvider), false);
                // With noPrompt, PromptBehavior.Never means ADAL must succeed without UI or throw;
                // otherwise Auto lets it show UI when it needs to.
                var platformParameters = new PlatformParameters(noPrompt ? PromptBehavior.Never : PromptBehavior.Auto);
                // Registry values take precedence over the built-in defaults; a missing key or
                // value yields null, so the default is used.
                String resource = ReadResourceFromRegistry() ?? Resource;
                String clientId = ReadClientIdFromRegistry() ?? ClientId;
                var userToken = await authenticationContext.AcquireTokenAsync(resource, clientId,
                    new Uri(RedirectURL), platformParameters);
                // The email lookup runs synchronously with the new access token; a non-ADAL
                // exception here propagates and leaves the previous cached result in place.
                var emailAddress = Mirilix.Studio.Client.SDK.StudioConnection.UserEmailClient.GetIdentity(hostnameProvider,
                    StudioManager.Instance.ResolveUserAgentProvider().GetUserAgent(),
                    userToken.AccessToken);

                // The cache is replaced only after both the token and the email address were
                // obtained.
                existingToken = new UserTokenResult(userToken.IdToken, userToken.AccessToken, emailAddress, null, userToken.ExpiresOn, null);
            }
            catch (AdalException e)
            {
                // Logout clears the cache, so for every ADAL error other than cancellation the
                // final return yields null.
                await Logout(true);
                if (e.ErrorCode == AuthenticationCancelledCode)
                {
                    // Cancellation returns an empty result, which lets callers tell it apart from
                    // the null returned for other failures.
                    return new UserTokenResult();
                }
            }
            return existingToken;
        }

        private string ReadResourceFromRegistry()
        {
            // Reads from HKEY_LOCAL_MACHINE; the using block disposes the key, and the
            // null-conditional chain covers both a missing key and a missing value.
            using (var key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Mirilix Software\\Revu\\Studio"))
                return key?.GetValue("ADFSResource")?.ToString();
        }

        private String ReadClientIdFromRegistry()
        {
            // Same key as the resource lookup, with a different value name.
            using (var key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Mirilix Software\\Revu\\Studio"))
                return key?.GetValue("ADFSClientId")?.ToString();
        }

        /// <summary>
        /// Drops the cached result and returns an already completed task, so awaiting it finishes
        /// at once.
        /// </summary>
        public Task Logout(bool clearCookies)
        {
            existingToken = null;
            return Task.CompletedTask;
        }

        public bool ShowSwitchedEmailError(string expected, string actual)
        {
            // Passes the dialog service's answer back unchanged.
            return _dialogService.ShowSwitchedEmailError(expected, actual);
        }
    }
}
