using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Security.Principal;
using System.Threading.Tasks;
using Mirilix.Core.Brand;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.Sal;
using Mirilix.Core.Utilities.Studio.Errors;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Core.Utilities.Threading;
using Mirilix.Core.Utilities.Web;
using IdentityModel;
using IdentityModel.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Mirilix.Core.Utilities.Authenticators
{
    /// <summary>
    /// Provides base class for using openIDconnect token.
    /// </summary>
    /// <seealso cref="Mirilix.Core.Utilities.Authenticators.AAuthenticator" />
    public abstract class FormPostAuthenticator : AAuthenticator, IOpenIdAuthenticator, IExpiringAuthenticator,
        IAlternateAuthenticator
    {
        #region Constants

        private const string PRIVACY_LINK = "privacy-policy";
        private const string MAIL_LINK = "mailto:";
        private const string SUPPORT_LINK = "support.vendor.example";
        /// <summary>
        /// A token counts as due for refresh from 120 seconds before its ExpiresOn. For example, a
        /// token expiring at 10:00:00 is refreshed by any call made at 09:58:00 or later.
        /// </summary>
        private const int REFRESH_GRACE_PERIOD = 120; // Refresh tokens when they are this many seconds away from expiration

        private readonly UserTokenCacheFileManager _userTokenCacheFileManager;
        /// <summary>
        /// Set on every interactive sign-in. OnWebFrameLoaded calls it only when a token already
        /// exists at the moment a new one arrives.
        /// </summary>
        private Func<bool, bool, Task> _callbackToSignOut;
        /// <summary>
        /// True when WebView is disabled at construction. A failed WebView attempt sets it and a
        /// successful one clears it. Logout also reads it to pick which browser ends the server
        /// session.
        /// </summary>
        private bool _useChromiumFallback;
        /// <summary>
        /// Null until the first interactive sign-in. While it stays null, OnWebFrameLoaded
        /// exchanges the code against the current Config.
        /// </summary>
        private Func<string, OpenIdConnectConfiguration, Task<OpenIdConnectConfiguration>> GetConfigByEnviromentClaim;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the redirect URL. This will have to be implemented by the inherited class
        /// </summary>
        protected virtual string GetRedirectUrl() => string.Empty;

        #endregion

        #region Constructors

        /// <summary>
        /// Serialises token refreshes, so concurrent callers do not each send a refresh request
        /// with the same refresh token.
        /// </summary>
        private readonly AsyncLock _sync = new();

        /// <summary>
        /// Initializes a new instance of the <see cref="FormPostAuthenticator"/> class.
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <param name="dialogService">The Dialog service.</param>
        /// <param name="configProvider">The config provider.</param>
        /// <param name="getBrowserDialogTitle">The dialog title func.</param>
        /// <param name="clientId">The client identifier.</param>
        /// <param name="responseType">The response type.</param>
        /// <param name="scopes">The scopes.</param>
        /// <param name="secret">The secret.</param>
        /// <param name="responseUrl">The response URL.</param>
        /// <param name="userNameField">The name of the user property that will be used as the username.</param>
        /// <param name="userAgent">WebBrowser</param>
        /// <param name="setting">Default settings for authenticator</param>
        /// <param name="httpClientFactory">The http client factory.</param>
        /// <param name="tokenFileName">Name of token file</param>
        /// <param name="pIsWebViewEnabled">If webview is enabled</param>
        protected FormPostAuthenticator(IStudioLogger logger,
            IAuthenticationDialogService dialogService,
            IConfigurationProvider configProvider,
            Func<string> getBrowserDialogTitle,
            string clientId,
            string responseType,
            string scopes,
            string secret,
            string responseUrl,
            string userNameField,
            string userAgent,
            Settings setting = null,
            Func<HttpClient> httpClientFactory = null,
            string tokenFileName = null,
            bool pIsWebViewEnabled = false,
            EventHandler pTokenRefreshEvent = null)
            : base(logger, dialogService, clientId, configProvider, getBrowserDialogTitle, responseType, scopes, secret,
                responseUrl, userNameField, userAgent, setting, httpClientFactory, pIsWebViewEnabled,
                pTokenRefreshEvent)
        {
            _userTokenCacheFileManager = new UserTokenCacheFileManager(logger, tokenFileName);
            _useChromiumFallback = !pIsWebViewEnabled;
        }

        #endregion

        #region Public Methods

        public void DisableCaching()
        {
            _userTokenCacheFileManager.DisableCaching();
        }

        /// <summary>
        /// Only a UserTokenCache can be written to disk. Any other UserTokenResult is left unsaved
        /// and false is returned.
        /// </summary>
        private bool SaveCachedToken()
        {
            if (TokenResult is UserTokenCache token)
            {
                return _userTokenCacheFileManager.Save(token);
            }

            return false;
        }

        /// <summary>
        /// Check if cached token exists
        /// </summary>
        /// <returns>true if cache token exists, otherwise false</returns>
        public bool CachedTokenExists()
        {
            return _userTokenCacheFileManager.CheckTokenExists();
        }

        private async Task<bool> LoadCachedToken(IHostnameProvider hostnameProvider)
        {
            // The cache file name follows the display hostname, so each host keeps its own cached
            // token. This must run before Load, or the wrong file is read.
            _userTokenCacheFileManager.UpdateTokenName(hostnameProvider?.DisplayHostname);
            if (_userTokenCacheFileManager.Load(out var result))
            {
                TokenResult = result;
                RefreshToken = result.RefreshToken;
                Config = result.Config;
                // For example, with the NTP clock at 09:58:30 this gives 10:00:30, so a token
                // expiring at 10:00:00 already counts as due.
                var now = NtpClock.UtcNowOffset(REFRESH_GRACE_PERIOD);
                if (TokenResult.ExpiresOn <= now)
                    await TryRefreshConfig(hostnameProvider, null);
                // The verifier of the original sign-in is not part of the cache, so the refresh
                // delegate is built without one here. After an interactive sign-in it is built
                // with the verifier.
                RefreshTokenProc = RefreshTokenFactoryMethod(Config.TokenEndpoint, TokenResult.Code, Setting.ClientId,
                    _responseUrl, null, _secret, Config.UserInfoEndpoint);
                return true;
            }

            TokenResult = null;
            return false;
        }

        private async Task<bool> TryRefreshConfig(IHostnameProvider hostnameProvider,
            OpenIdConnectConfiguration configuration)
        {
            try
            {
                return await RefreshConfig(hostnameProvider, configuration);
            }
            catch (Exception exc)
            {
                Logger?.ErrorException("Refresh config failed", exc);
                return false;
            }
        }

        private async Task<OpenIdConnectConfiguration> GetConfig(Func<Task<IHostnameProvider>> getHostnameProvider)
        {
            var hostnameProvider = await getHostnameProvider();
            Logger?.Debug("Reading authentication config from " + hostnameProvider?.IdentityServer);
            var path = await GetConfigurationPath(hostnameProvider);
            return await GetConfiguration(path.ToString());
        }

        public abstract Task<Uri> GetConfigurationPath(IHostnameProvider hostnameProvider);

        /// <summary>
        /// A supplied configuration is used as is. Only a null one causes the discovery document to
        /// be fetched, and fetch exceptions reach the caller.
        /// </summary>
        private async Task<bool> RefreshConfig(IHostnameProvider hostnameProvider,
            OpenIdConnectConfiguration defaultConfig)
        {
            if (defaultConfig != null)
                Config = defaultConfig;
            else Config = await GetConfig(() => Task.FromResult(hostnameProvider));
            return true;
        }

        /// <summary>
        /// Reads from whatever cache name is currently set and does not check expiry. Returns null
        /// when the file is missing or cannot be loaded.
        /// </summary>
        public UserTokenResult GetCachedUserToken()
        {
            if (_userTokenCacheFileManager.CheckTokenExists() && _userTokenCacheFileManager.Load(out var result))
            {
                TokenResult = result;
                RefreshToken = result.RefreshToken;
                Config = result.Config;
                RefreshTokenProc = RefreshTokenFactoryMethod(Config.TokenEndpoint, TokenResult.Code, Setting.ClientId,
                    _responseUrl, null, _secret, Config.UserInfoEndpoint);
                return TokenResult;
            }

            return null;
        }

        /// <summary>
        /// Obtains the user's access token and email.
        /// </summary>
        /// <param name="hostnameProvider">The hostname provider</param>
        /// <param name="noPrompt">
        /// If set to <c>true</c> no prompts will be shown.
        /// An exception will be thrown if a prompt would be required.
        /// </param>
        /// <param name="pForcePrompt">Force the web sign-in prompt after attempting to refresh with a token.</param>
        /// <param name="pClearToken"> Clear token before sign in.</param>
        /// <param name="pForceRefreshToken">Force refresh token if correct token is available.</param>
        public override async Task<UserTokenResult> GetUserTokenAndEmail(IHostnameProvider hostnameProvider, bool noPrompt,
            bool pForcePrompt = false,
            bool pClearToken = false, bool pForceRefreshToken = false)
        {
            return await GetUserTokenAndEmail(hostnameProvider, null, noPrompt, pForcePrompt, pClearToken: pClearToken,
                pForceRefreshToken: pForceRefreshToken, pUseWebViewSignIn: IsWebViewEnabled);
        }

        /// <summary>
        /// Obtains the user's access token and email asynchronously
        /// </summary>
        /// <param name="hostnameProvider">The hostname provider</param>
        /// <param name="pRegionConfigList">The pRegionConfigList</param>
        /// <param name="noPrompt">
        /// If set to <c>true</c> no prompts will be shown.
        /// An exception will be thrown if a prompt would be required.
        /// </param>
        /// <param name="pAllowRedirects">Allow signin to URL with redirects</param>
        /// <param name="pClearToken"> Clear token before sign in.</param>
        /// <param name="pForcePrompt">Force the web sign-in prompt after attempting to refresh with a token.</param>
        /// <param name="pForceRefreshToken">Force refresh token if correct token is available.</param>
        /// <returns>
        /// The user's access token and any exceptions.
        /// </returns>
        public async Task<UserTokenResult> GetUserTokenAndEmail(IHostnameProvider hostnameProvider,
            List<IRegionConfig> pRegionConfigList, bool noPrompt, bool pForcePrompt,
            bool pContainRefreshTokenExceptions = false, bool pAllowRedirects = false,
            Func<bool, bool, Task> pCallbackToSignOut = null,
            bool pClearToken = false, bool pForceRefreshToken = false, bool pUseWebViewSignIn = false)
        {
            // We need to refresh if we don't have a cached access token that hasn't expired.
            if (!pForcePrompt &&
                (TokenResult != null || await LoadCachedToken(hostnameProvider))) // Already has a cached token
            {
                // Checked once without the lock as a fast path. pForceRefreshToken skips both
                // expiry checks, so a forced call refreshes even right after another caller has.
                if (TokenResult.ExpiresOn <=
                    NtpClock.UtcNowOffset(REFRESH_GRACE_PERIOD) || pForceRefreshToken) // Time to refresh the token...
                {
                    // Without a refresh delegate, an expired token goes straight to interactive
                    // sign-in.
                    if (RefreshTokenProc != null)
                    {
                        // Callers that wait here find the token already replaced when the first
                        // refresh succeeds.
                        using (await _sync.LockAsync())
                        {
                            if (TokenResult.ExpiresOn <= NtpClock.UtcNowOffset(REFRESH_GRACE_PERIOD) ||
                                pForceRefreshToken)
                            {
                                // have to re-check the expiry in case another token refresh task already went through
                                try
                                {
                                    // No refresh request is sent without a refresh token
                                    if (string.IsNullOrWhiteSpace(RefreshToken))
                                    {
                                        // No request is sent. A token that is not yet due is
                                        // returned; a due one falls through to interactive sign-in.
                                        Logger?.Info(
                                            "Refresh token is null, unable to send a refresh request");
                                        if (TokenResult.ExpiresOn > NtpClock.UtcNowOffset(REFRESH_GRACE_PERIOD))
                                            return TokenResult;
                                    }
                                    else
                                    {
                                        Logger?.Info("Token is expired, requesting token refresh...");
                                        var token = await RefreshTokenProc(RefreshToken);
                                        TokenResult = token;
                                        // The save result is ignored, so a failed write still
                                        // returns the new token.
                                        SaveCachedToken();
                                        return TokenResult;
                                    }
                                }
                                catch (Exception exc) when (exc.Contains<WebException>() && pContainRefreshTokenExceptions)
                                {
                                    // Only a WebException that is the direct inner exception is
                                    // inspected. A more deeply nested one takes the reset path
                                    // below.
                                    if (exc.InnerException is WebException webException)
                                    {
                                        if (webException.Status == WebExceptionStatus.ConnectFailure ||
                                            webException.Status == WebExceptionStatus.ConnectionClosed ||
                                            webException.Status == WebExceptionStatus.NameResolutionFailure ||
                                            webException.Status == WebExceptionStatus.Timeout ||
                                            webException.Status == WebExceptionStatus.ConnectFailure)
                                        {
                                            // Connection-type failures keep both the old token and
                                            // the cache file, so a later call can retry once the
                                            // network is back.
                                            Logger?.ErrorException(
                                                $"Error happened while requesting token refresh, connection issue: {webException.Status}",
                                                webException);
                                            return TokenResult;
                                        }
                                    }

                                    Logger?.ErrorException(
                                        $"Error happened while requesting token refresh, reset token :{(exc.InnerException as WebException)?.Status.ToString() ?? "null"}",
                                        exc);
                                    // Any other web failure deletes the cache file and falls
                                    // through to interactive sign-in.
                                    _userTokenCacheFileManager.Delete();
                                }
                                catch (Exception exc)
                                {
                                    // Unless the server is unreachable, the error is swallowed and
                                    // the flow falls through to interactive sign-in.
                                    Logger?.ErrorException("Error happened while requesting token refresh", exc);
                                    if (StudioErrors.StudioIsUnreachable(exc))
                                    {
                                        throw new StudioUnreachableException(exc);
                                    }
                                }
                            }
                            else
                            {
                                return TokenResult;
                            }
                        }
                    }
                }
                else
                {
                    return TokenResult;
                }
            }

            _callbackToSignOut = pCallbackToSignOut;

            // One verifier serves every region URL and the code exchange in OnWebFrameLoaded. The
            // server checks it against the S256 challenge from the URL the user actually signed in
            // through.
            var verifier = CryptoRandom.CreateUniqueId();
            if (!pRegionConfigList.IsNullOrEmpty())
            {
                foreach (var region in pRegionConfigList)
                {
                    // The ??= keeps a config getter the caller already supplied. The URL getter is
                    // replaced on every call so that it carries this call's verifier.
                    region.GetOpenIdConfig ??= async () =>
                        await GetConfig(region.GetHostnameProvider);
                    region.GetSignInURL = async () => await BuildURL(region.GetOpenIdConfig, verifier,
                        Setting.ClientId, _responseUrl, _responseType, _scopes, pAllowRedirects, noPrompt, Logger);
                }

                // Matching uses case-sensitive ordinal comparison, and the first matching region
                // wins. A missing or empty claim, or no match, yields the default config.
                GetConfigByEnviromentClaim = async (environment, defaultConfig) =>
                {
                    if (!string.IsNullOrEmpty(environment))
                    {
                        foreach (var region in pRegionConfigList)
                        {
                            if (environment.Equals(region.TokenRegion))
                            {
                                return await region.GetOpenIdConfig();
                            }
                        }
                    }

                    return defaultConfig;
                };

                if (pUseWebViewSignIn)
                {
                    UtilitiesFactory.Worker.GetLogger()
                        .Debug(nameof(FormPostAuthenticator), $"Using WebView2 for Revu sign in...");
                    var result = await DialogService.ShowRevuSignInWindow(pRegionConfigList, OnWebFrameRequest,
                        async e => await OnWebFrameLoaded(e, verifier), _userAgent, noPrompt);
                    // A failed WebView attempt turns on the fallback, and the Chromium dialog then
                    // runs straight away below.
                    _useChromiumFallback = !result;
                    var done = result ? "Done" : "Failed";
                    UtilitiesFactory.Worker.GetLogger()
                        .Debug(nameof(FormPostAuthenticator), $"Using WebView2 for Revu sign in... {done}");
                }

                if (_useChromiumFallback)
                {
                    UtilitiesFactory.Worker.GetLogger()
                        .Debug(nameof(FormPostAuthenticator), $"Using Chromium for Revu sign in...");
                    await DialogService.ShowSignInWebDialog(pRegionConfigList, OnWebFrameRequest,
                        async e => await OnWebFrameLoaded(e, verifier), _userAgent, noPrompt);
                    UtilitiesFactory.Worker.GetLogger()
                        .Debug(nameof(FormPostAuthenticator), $"Using Chromium for Revu sign in... Done");
                }
            }
            else if (hostnameProvider != null)
            {
                // Always fetches fresh configuration here. An exception is not caught and reaches
                // the caller.
                await RefreshConfig(hostnameProvider, null);
                var signInUrl = await BuildURL(() => Task.FromResult(Config), verifier, Setting.ClientId, _responseUrl,
                    _responseType, _scopes, false, noPrompt, Logger);
                GetConfigByEnviromentClaim = (environment, defaultConfig) => Task.FromResult(defaultConfig);
                // Unlike the region path, once WebView has failed, later calls go straight to
                // Chromium.
                if (pUseWebViewSignIn && !_useChromiumFallback)
                {
                    UtilitiesFactory.Worker.GetLogger()
                        .Debug(nameof(FormPostAuthenticator), $"Using WebView2 for Studio sign in...");
                    var result = await DialogService.ShowWebViewWindow(GetBrowserDialogTitle(), signInUrl,
                        OnWebFrameRequest, async e => await OnWebFrameLoaded(e, verifier), _userAgent, noPrompt,
                        pClearToken);
                    _useChromiumFallback = !result;
                    var done = result ? "Done" : "Failed";
                    UtilitiesFactory.Worker.GetLogger()
                        .Debug(nameof(FormPostAuthenticator), $"Using WebView2 for Studio sign in... {done}");
                }

                if (_useChromiumFallback)
                {
                    UtilitiesFactory.Worker.GetLogger()
                        .Debug(nameof(FormPostAuthenticator), $"Using Chromium for Studio sign in...");
                    await DialogService.ShowWebDialog(GetBrowserDialogTitle(), signInUrl, OnWebFrameRequest,
                        async e => await OnWebFrameLoaded(e, verifier), _userAgent, noPrompt, pClearToken);
                    UtilitiesFactory.Worker.GetLogger()
                        .Debug(nameof(FormPostAuthenticator), $"Using Chromium for Studio sign in... Done");
                }
            }

            // An empty result rather than null when no token was obtained.
            return TokenResult ?? new UserTokenResult();
        }


        /// <summary>
        /// Builds the url.
        /// </summary>
        /// <param name="getConfig">Func which returns the approate server config</param>
        /// <param name="verifier">The PKCE code verifier to use when signing in. Generate a verifier and pass the same verifier to all calls in a session.</param>
        /// <param name="pClientId">The pClientId to use when signing in. This supersedes the ClientId set on the authenticator, if they differ.</param>
        /// <param name="redirectUrl">The redirectUrl to use when signing in. This supersedes the ResponseUrl set on the authenticator, if they differ.</param>
        /// <param name="responseType">The responseType to use when signing in. This supersedes the ResponseType set on the authenticator, if they differ.</param>
        /// <param name="scopes">The scopes to use when signing in. This supersedes the scopes set on the authenticator, if they differ.</param>
        /// <param name="noPrompt">Flags indicating whether to check that the user has been authenticated during a non-interactive request, or to authenticate a user during an interactive request.</param>
        public static async Task<string> BuildURL(Func<Task<OpenIdConnectConfiguration>> getConfig, string verifier,
            string pClientId, string redirectUrl, string responseType, string scopes, bool allowLocaleRedirect,
            bool noPrompt, IStudioLogger logger)
        {
            var config = await getConfig();

            //Generate State and Nonce
            var nonce = CryptoRandom.CreateUniqueId();
            // Every URL built gets its own state and nonce, while the verifier is shared.
            var state = CryptoRandom.CreateUniqueId();

            var challenge = ToCodeChallenge(verifier);

            logger?.Debug("Authorization URL is " + config.AuthorizationEndpoint);
            var authorizeUrl = new AuthorizeRequest(new Uri(config.AuthorizationEndpoint));
            // form_post makes the server post code and id_token to the redirect URL as form
            // fields. OnWebFrameLoaded reads them from that page.
            var authenticationUrl = authorizeUrl.CreateAuthorizeUrl(pClientId, responseType, scopes, redirectUrl,
                state, nonce, responseMode: "form_post", codeChallenge: challenge, codeChallengeMethod: "S256");
            // Under the OpenID Connect standard, the server then returns an error instead of
            // showing any sign-in UI.
            if (noPrompt)
                authenticationUrl += "&prompt=none";
            if (allowLocaleRedirect)
                authenticationUrl += "&AllowLocaleRedirect=True";
            // Appended as raw text, without URL encoding. For example, major 21 and minor 3 adds
            // "&RevuVersion=21_3".
            authenticationUrl +=
                $"&RevuVersion={UtilitiesFactory.Worker.GetBrand().MajorVersion}_{UtilitiesFactory.Worker.GetBrand().MinorVersion}";
            return authenticationUrl;
        }

        /// <summary>
        /// Returns true only when the redirect URL is reached, compared as an exact string, so a
        /// different query or trailing slash does not match. Account links open in the system
        /// browser, and their navigation is cancelled, but false is still returned.
        /// </summary>
        private bool OnWebFrameRequest(FrameRequestEventArgs e)
        {
            // When the browser is redirected to the response URL?
            if (e.Url == GetRedirectUrl())
            {
                e.Cancel = true;
                return true;
            }

            // Handle account management clicks (sign in again, what's new, etc.)

            if (IsAccountManagementLink(e.Url))
            {
                Process.Start(new ProcessStartInfo { FileName = e.Url, UseShellExecute = true });
                e.Cancel = true;
            }


            return false;
        }

        private static bool IsAccountManagementLink(string url)
        {
            if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out var uri))
                return false;

            // Every mailto link counts. Any scheme other than http or https never does.
            if (uri.Scheme == Uri.UriSchemeMailto)
                return true;

            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
                return false;

            return (url.IndexOf(MAIL_LINK, StringComparison.OrdinalIgnoreCase) != -1)
                   || (url.IndexOf(PRIVACY_LINK, StringComparison.OrdinalIgnoreCase) != -1)
                   || (url.IndexOf(SUPPORT_LINK, StringComparison.OrdinalIgnoreCase) != -1);
        }


        /// <summary>
        /// Returns false for -3, 1xx, 3xx, a missing id_token or a missing access token. Returns
        /// true for 4xx, 5xx, other codes and a completed exchange.
        /// </summary>
        private async Task<bool> OnWebFrameLoaded(FrameLoadedEventArgs e, string verifier)
        {
            if (e.HttpStatusCode == -3)
            {
                Logger?.Error("OnWebFrameLoaded StatusCode " + e.HttpStatusCode);
                return false;
            }

            if (e.HttpStatusCode != 200)
            {
                UtilitiesFactory.Worker.GetAnalytics().EventTrack(AnalyticsCategory.RevuSignIn, $"HttpStatusCode:{e.HttpStatusCode}");
                UtilitiesFactory.Worker.GetLogger().Debug(nameof(FormPostAuthenticator), $"{nameof(OnWebFrameLoaded)} http status code {e.HttpStatusCode}");
            }

            // Integer division gives the status class. For example, 302 gives 3, while -2 gives 0
            // and goes to default.
            switch (e.HttpStatusCode / 100)
            {
                case 1:
                case 3:
                    return false;
                case 2:
                    break;
                case 4:
                    Logger?.Error("OnWebFrameLoaded Client Side Error, StatusCode " + e.HttpStatusCode);
                    return true;
                case 5:
                    Logger?.Error("OnWebFrameLoaded Server Error, StatusCode " + e.HttpStatusCode);
                    return true;
                default:
                    Logger?.Error("OnWebFrameLoaded Unknown Error, StatusCode " + e.HttpStatusCode);
                    return true;
            }

            // Most likely received a stale form post
            var responseId = await e.HtmlElementProvider.GetValue("id_token");
            if (string.IsNullOrEmpty(responseId))
                return false;

            var code = await e.HtmlElementProvider.GetValue("code");

            TimeSpan dur;
            DateTimeOffset expiresOn;
            // expiresIn must be TimeSpan text. For example, "01:00:00" gives 3600 seconds, but a
            // bare "3600" parses as 3600 days.
            if (TimeSpan.TryParse(await e.HtmlElementProvider.GetValue("expiresIn"), out dur))
            {
                expiresOn = NtpClock.UtcNowOffset(dur.TotalSeconds);
            }
            else
            {
                // Falls back to the token's own expiry claim, then to DefaultExpirationInSeconds.
                var exDateTime = AuthenticatorHelper.ExtractExpiresOnFromJwtToken(responseId);
                expiresOn = exDateTime ?? NtpClock.UtcNowOffset(DefaultExpirationInSeconds);
            }

            if (TokenResult != null && _callbackToSignOut != null)
            {
                await _callbackToSignOut(false, true);
            }

            // The environment claim picks the region whose token endpoint redeems the code. The
            // verifier passed below must be the one used to build that region's URL.
            var env = AuthenticatorHelper.ExtractFieldFromJwtToken(responseId,
                AuthenticatorHelper.CLAIMS_KEY_ENVIROMENT);
            var config = Config;

            if (GetConfigByEnviromentClaim != null)
            {
                config = await GetConfigByEnviromentClaim(env, Config);
            }


            var result = await GetTokenAsync(config.TokenEndpoint, code, Setting.ClientId, _responseUrl,
                verifier, _secret);

            // The existing TokenResult and cache are left untouched.
            if (result.AccessToken == null)
                return false; // something went wrong..

            var refreshToken = result.RefreshToken;
            // Keeps the previous refresh token when the server does not return a new one.
            if (refreshToken != null)
                RefreshToken = refreshToken;

            TokenResult = new UserTokenCache(
                responseId,
                result.AccessToken,
                AuthenticatorHelper.ExtractFieldFromJwtToken(responseId, _userNameField),
                AuthenticatorHelper.ExtractSubjectFromJwtToken(responseId),
                expiresOn,
                code,
                RefreshToken,
                config);

            SaveCachedToken();
            RefreshTokenProc = RefreshTokenFactoryMethod(config.TokenEndpoint, TokenResult.Code, Setting.ClientId,
                _responseUrl, verifier, _secret, config.UserInfoEndpoint);
            // Config is switched only after the token with its matching config has been saved.
            Config = config;

            return true;
        }

        /// <summary>
        /// Retrieves the configuration found at a given ~/.well-known/openid-configuration URL
        /// </summary>
        /// <param name="configUrl">The sts path</param>
        /// <returns>The OIDC configuration</returns>
        public async Task<OpenIdConnectConfiguration> GetConfiguration(string configUrl)
        {
            // Whitespace-only input also throws ArgumentNullException, not only null.
            if (string.IsNullOrWhiteSpace(configUrl))
                throw new ArgumentNullException(nameof(configUrl));

            Logger?.Debug("Retrieving configuration from: " + configUrl);
            return await ConfigurationProvider.GetConfiguration(configUrl);
        }

        #endregion


        /// <summary>
        /// Logs out the user from the client application and clears cached session state.
        /// </summary>
        /// <param name="clearCookies">If set to <c>true</c> cached webpage state will be removed.</param>
        public override async Task Logout(bool clearCookies)
        {
            try
            {
                if (clearCookies)
                {
                    // The server session can be ended only with both an end-session endpoint and
                    // an id token to send as id_token_hint.
                    if (!string.IsNullOrWhiteSpace(Config?.EndSessionEndpoint)
                        && TokenResult != null)
                    {
                        var endSessionUrl = Config.EndSessionEndpoint + "?" +
                                            WebUtility.UrlEncode("id_token_hint") +
                                            "=" + WebUtility.UrlEncode(TokenResult.IdToken);
                        if (_useChromiumFallback)
                        {
                            await DialogService.ShowWebDialog(GetBrowserDialogTitle(), endSessionUrl, null,
                                e => Task.FromResult(true), _userAgent, true, false);
                        }
                        else
                        {
                            await DialogService.ShowWebViewWindow(GetBrowserDialogTitle(), endSessionUrl, null,
                                e => Task.FromResult(true), _userAgent, true, false);
                        }
                    }
                }

                if (clearCookies)
                {
                    // The cache file is removed only when clearCookies is set.
                    _userTokenCacheFileManager.Delete();
                }
            }
            catch (Exception exc)
            {
                Logger?.ErrorException("Error happened while calling the Logout", exc);
            }

            // Runs even after an error, so the in-memory token is always cleared.
            TokenResult = null;
        }

        /// <summary>
        /// Shows the same email error prompt.
        /// </summary>
        /// <param name="expected">The expected.</param>
        /// <param name="actual">The actual.</param>
        public bool ShowSwitchedEmailError(string expected, string actual)
        {
            return DialogService.ShowSwitchedEmailError(expected, actual);
        }
    }
}
