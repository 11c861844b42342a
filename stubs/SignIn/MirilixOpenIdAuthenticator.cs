using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Studio.Log;

namespace Mirilix.Core.Utilities.Authenticators
{
    /// <summary>
    /// Stand-in for the program's OpenID sign-in with the vendor's identity service (the browser
    /// sign-in, the token request to the server and its refresh), which cannot be had here. It
    /// answers "not signed in": it keeps no token and no token cache, so the program goes its
    /// signed-out way, acquires no seat and finds no entitlement.
    /// </summary>
    public class MirilixOpenIdAuthenticator : AAuthenticator, IOpenIdAuthenticator
    {
        public MirilixOpenIdAuthenticator(IStudioLogger logger,
            IAuthenticationDialogService dialogService,
            IConfigurationProvider configProvider,
            Func<string> getBrowserDialogTitle,
            string userAgent,
            Settings setting = null,
            Func<HttpClient> httpClientFactory = null,
            string tokenFileName = null)
        {
        }

        public bool CachedTokenExists()
        {
            return false;
        }

        public UserTokenResult GetCachedUserToken()
        {
            return TokenResult;
        }

        public Task<UserTokenResult> GetUserTokenAndEmail(IHostnameProvider hostnameProvider, List<IRegionConfig> pRegionConfigList, bool noPrompt, bool pForcePrompt = false, bool pContainRefreshTokenExceptions = false, bool pAllowRedirects = false,
            Func<bool, bool, Task> pCallbackToSignOut = null, bool clearToken = false, bool pForceRefreshToken = false, bool pUseWebViewSignIn = false)
        {
            return Task.FromResult(TokenResult);
        }

        Task<UserTokenResult> IOpenIdAuthenticator.GetUserTokenAndEmail(IHostnameProvider hostnameProvider, List<IRegionConfig> pRegionConfigList, bool noPrompt, bool pForcePrompt, bool pContainRefreshTokenExceptions, bool pAllowRedirects,
            Func<bool, bool, Task> pCallbackToSignOut, bool clearToken, bool pForceRefreshToken)
        {
            return Task.FromResult(TokenResult);
        }

        public Task<UserTokenResult> GetUserTokenAndEmail(IHostnameProvider hostnameProvider, bool noPrompt, bool pForcePrompt = false, bool pClearToken = false, bool pForceRefreshToken = false)
        {
            return Task.FromResult(TokenResult);
        }

        /// <summary>
        /// No identity service is asked here, so there is no configuration address.
        /// </summary>
        public Task<Uri> GetConfigurationPath(IHostnameProvider hostnameProvider)
        {
            return Task.FromResult<Uri>(null);
        }

        public Task<OpenIdConnectConfiguration> GetConfiguration(string configUrl)
        {
            return Task.FromResult<OpenIdConnectConfiguration>(null);
        }

        /// <summary>
        /// Nobody signs in here, so no signed-in address can differ from the expected one.
        /// </summary>
        public bool ShowSwitchedEmailError(string expected, string actual)
        {
            return false;
        }

        public Task<string> GetUserIdToken(IHostnameProvider hostnameProvider)
        {
            return Task.FromResult(TokenResult?.IdToken);
        }

        public Task<Tuple<string, string>> GetUserIdTokenAndAccessToken(IHostnameProvider hostnameProvider, bool pForceRefreshToken)
        {
            return Task.FromResult(new Tuple<string, string>(TokenResult?.IdToken, TokenResult?.AccessToken));
        }

        public Task Logout(bool clearCookies)
        {
            TokenResult = null;
            return Task.CompletedTask;
        }
    }
}
