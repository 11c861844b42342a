/*
 * Signs a user in with Google through OpenID Connect in a browser dialog, using the authorization
 * code flow with a PKCE verifier, and caches the resulting ID token until it nears expiry.
 * GetUserTokenAndEmail first returns a cached token or refreshes it under a lock. Failing that, it
 * loads the discovery document, builds an authorize URL and hands navigation callbacks to the
 * dialog service. Those callbacks share one parsed query collection: the start callback fills it
 * from the page title, and the navigating callback reads the code from it to redeem tokens, store
 * TokenResult and set up the refresh procedure. Logout drops the cached token.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using Mirilix.Acme.RevuClient.Models;
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Core.Utilities.BuildVariants;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Http;
using Mirilix.Core.Utilities.Studio.Errors;
using Mirilix.Core.Utilities.Threading;
using Mirilix.Core.Utilities.Threading.Scheduling;
using IdentityModel;
using IdentityModel.Client;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace Mirilix.Common.Utilities.Authenticators
{
    public class GoogleOpenIdAuthenticator : AAuthenticator, IOpenIdAuthenticator, IExpiringAuthenticator, IAlternateAuthenticator
    {
        public const string OPEN_ID_CONFIGURATION = "https://accounts.google.com/.well-known/openid-configuration";
        public const string RESPONSE_TYPE = "code id_token";
        public const string SCOPES = "openid email profile";
        public const string RESPONSE_URL = "urn:ietf:wg:oauth:2.0:oob:auto";

        private const string USER_NAME_FIELD = "email";
        private const string LOGOUT_URL = "https://www.google.com/accounts/Logout";
        /// <summary>
        /// A token expiring within this window counts as expired, so it is refreshed before it
        /// actually lapses.
        /// </summary>
        private const int REFRESH_GRACE_PERIOD = 120; //seconds

        /// <summary>
        /// Serializes refreshes so that callers arriving together with an expiring token cause a
        /// single refresh; the others see the new expiry once they take the lock.
        /// </summary>
        private readonly AsyncLock _sync = new AsyncLock();

        public GoogleOpenIdAuthenticator(IStudioLogger logger, IAuthenticationDialogService dialogService, IConfigurationProvider configProvider, Func<string> getBrowserDialogTitle, string userAgent)
            : base(logger, dialogService, null, configProvider, getBrowserDialogTitle, RESPONSE_TYPE, SCOPES, string.Empty, RESPONSE_URL, USER_NAME_FIELD, userAgent,
                new Settings
                {
                    ClientId = "YOUR_GOOGLE_CLIENT_ID",
                    Secret = "YOUR_GOOGLE_CLIENT_SECRET"
                }, null)
        { }

        /// <summary>
        /// When set, replaces the random nonce so the authorize request carries a fixed value; it
        /// can only be read inside this class.
        /// </summary>
        internal string DefaultNonce { private get; set; } = null;

        /// <summary>
        /// When set, replaces the Google discovery address both here and in GetConfigurationPath.
        /// </summary>
        internal string DefaultOpenIdConfiguration { private get; set; } = null;

        public override async Task<UserTokenResult> GetUserTokenAndEmail(IHostnameProvider hostnameProvider, bool noPrompt)
        {
            return await GetUserTokenAndEmail(hostnameProvider, null, noPrompt);
        }

        public async Task<UserTokenResult> GetUserTokenAndEmail(IHostnameProvider hostnameProvider, OpenIdConnectConfiguration configuration, bool noPrompt)
        {
            // A cached token is returned while it is still valid past the grace period. For
            // example, with ExpiresOn at 10:00:00 and now at 09:58:30, now plus 120 s is 10:00:30,
            // which passes the check, so a refresh is attempted. With no refresh procedure, or
            // after a failed refresh, control falls through to interactive sign-in.
            if (TokenResult != null)
            {
                if (TokenResult.ExpiresOn <= DateTimeOffset.Now.AddSeconds(REFRESH_GRACE_PERIOD))
                {
                    if (RefreshTokenProc != null)
                    {
                        using (await _sync.LockAsync())
                        {
                            if (TokenResult.ExpiresOn <= DateTimeOffset.Now.AddSeconds(REFRESH_GRACE_PERIOD))
                            {
                                try
                                {
                                    // while waiting on lock the token might have already been refreshed, which we check with the above 'if' statement
                                    TokenResult = await RefreshTokenProc(RefreshToken);

                                    return TokenResult;
                                }
                                catch (Exception e)
                                {
                                    Logger?.ErrorException("Error happened while refreshing token", e);

                                    // Any other refresh error is only logged, and the method
                                    // continues to the browser sign-in below.
                                    if (StudioErrors.StudioIsUnreachable(e))
                                        throw new StudioUnreachableException(e);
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

            // A caller-supplied configuration skips the network fetch; the chosen one stays in
            // Config, which the callbacks and Logout read later.
            if (configuration != null)
                Config = configuration;
            else
            {
                Config = await GetConfiguration(DefaultOpenIdConfiguration ?? OPEN_ID_CONFIGURATION);
            }

            // The state and verifier are new for each attempt. The verifier stays in this method's
            // closure because token redemption and later refreshes must send the same value whose
            // hash went into the challenge.
            var nonce = DefaultNonce ?? CryptoRandom.CreateUniqueId(32);
            var state = CryptoRandom.CreateUniqueId(32);
            var verifier = CryptoRandom.CreateUniqueId(32);

            // The S256 method passed below tells the server to check the verifier against this
            // hashed challenge.
            var codeChallenge = ToCodeChallenge(verifier);

            var request = new AuthorizeRequest(new Uri(Config.AuthorizationEndpoint));
            // The fragment response mode makes the provider return its result after the '#' of the
            // redirect.
            var url = request.CreateAuthorizeUrl(
                Setting.ClientId,
                RESPONSE_TYPE,
                SCOPES,
                RESPONSE_URL,
                state,
                nonce,
                responseMode: OidcConstants.ResponseModes.Fragment,
                codeChallenge: codeChallenge,
                codeChallengeMethod: "S256");

            if (noPrompt)
            {
                // Asks the provider to skip all user interaction; the same flag is also passed to
                // the dialog.
                url += "&prompt=none";
            }

            // Written by the navigation-start callback and read by the navigating callback, so it
            // carries the authorization code between them.
            NameValueCollection parsed = null;

            // The dialog reports a title string that is parsed as a query string. A title
            // containing "Error 400" with at most one parsed entry cancels the dialog. A title
            // such as "code=abc&scope=openid" parses to two keys, including code, so the dialog
            // closes. Anything else keeps navigating.
            BrowserNavigationResult ActionOnNavigationStart(string title)
            {
                if (string.IsNullOrEmpty(title))
                {
                    return BrowserNavigationResult.ContinueNavigation;
                }

                parsed = HttpUtility.ParseQueryString(title);

                if (title.Contains("Error 400") && parsed.Count <= 1)
                    return BrowserNavigationResult.CancelBrowserDialog;

                if (parsed.Count > 1 && parsed.AllKeys.Contains("code"))
                    return BrowserNavigationResult.CloseBrowserDialog;

                return BrowserNavigationResult.ContinueNavigation;
            }

            BrowserNavigationResult ActionOnNavigationCompleted(string code)
            {
                return BrowserNavigationResult.ContinueNavigation;
            }

            async Task<bool> ActionOnNavigatingStarted(Uri navigatingUrl)
            {
                // Assumes the start callback has already stored a parsed title that contains the
                // code.
                var code = parsed["code"];
                var retrievedToken = await GetTokenAsync(
                    Config.TokenEndpoint,
                    code,
                    Setting.ClientId,
                    RESPONSE_URL,
                    verifier,
                    Setting.Secret);

                // Expiry comes from ExpiresIn when present. "3600" gives now plus one hour, and an
                // unparsable value leaves seconds at 0, giving now. Otherwise it comes from the
                // access token's JWT expiry, and failing that from DefaultExpirationInSeconds.
                var expire = DateTimeOffset.UtcNow;

                if (!string.IsNullOrEmpty(retrievedToken.ExpiresIn))
                {
                    long seconds;
                    long.TryParse(retrievedToken.ExpiresIn, out seconds);
                    expire = DateTimeOffset.Now.AddSeconds(seconds);
                }
                else
                {
                    var expires = AuthenticatorHelper.ExtractExpiresOnFromJwtToken(retrievedToken.AccessToken);
                    expire = expires.HasValue ? expires.Value : DateTimeOffset.Now.AddSeconds(DefaultExpirationInSeconds);
                }

                // Without an ID token nothing is stored and false goes back to the dialog service,
                // leaving TokenResult unchanged.
                if (retrievedToken.IdToken == null)
                {
                    return false;
                }

                // The ID token, not the access token, becomes the returned token; the user name
                // comes from its email claim.
                TokenResult = new UserTokenResult(
                    retrievedToken.IdToken,
                    AuthenticatorHelper.ExtractUserNameFromJwtToken(retrievedToken.IdToken, USER_NAME_FIELD),
                    AuthenticatorHelper.ExtractSubjectFromJwtToken(retrievedToken.IdToken),
                    expire,
                    code);

                RefreshToken = retrievedToken.RefreshToken;

                // The delegate captures the endpoint, code, verifier and secret so later calls can
                // refresh without the browser; the refresh token itself is supplied each time it
                // is invoked.
                RefreshTokenProc = RefreshTokenFactoryMethod(
                    Config.TokenEndpoint,
                    TokenResult.Code,
                    Setting.ClientId,
                    RESPONSE_URL,
                    verifier,
                    Setting.Secret,
                    Config.UserInfoEndpoint);

                return true;
            }

            // Once the dialog finishes, the result is whatever the navigating callback stored. If
            // sign-in never completed, this is the previous value, possibly null or the expiring
            // token.
            await DialogService.ShowBrowserDialog(
                url,
                GetBrowserDialogTitle,
                (c) => ActionOnNavigationStart(c),
                (c) => ActionOnNavigationCompleted(c),
                async (navigatingUrl) => await ActionOnNavigatingStarted(navigatingUrl),
                null,
                _userAgent,
                noPrompt);

            return TokenResult;
        }

        /// <summary>
        /// The logout page opens only when cookies should be cleared and the loaded configuration
        /// has an end-session endpoint, and it is cancelled at its first navigation callback.
        /// Errors are logged, and the cached token is cleared in every case.
        /// </summary>
        public override async Task Logout(bool clearCookies)
        {
            try
            {
                if (clearCookies)
                {
                    if (!string.IsNullOrWhiteSpace(Config?.EndSessionEndpoint))
                    {
                        await DialogService.ShowBrowserDialog(
                          LOGOUT_URL,
                          GetBrowserDialogTitle,
                          (s) => BrowserNavigationResult.CancelBrowserDialog,
                          null,
                          null,
                          null,
                          _userAgent,
                          false);
                    }
                }
            }
            catch (Exception e)
            {
                Logger?.ErrorException("Error happened while calling the Logout", e);
            }

            TokenResult = null;
        }

        #region bindings

        /// <summary>
        /// The hostname provider is not consulted; the address depends only on
        /// DefaultOpenIdConfiguration.
        /// </summary>
        public Task<Uri> GetConfigurationPath(IHostnameProvider hostnameProvider)
        {
            return Task.FromResult(new Uri(DefaultOpenIdConfiguration ?? OPEN_ID_CONFIGURATION));
        }

        public async Task<OpenIdConnectConfiguration> GetConfiguration(string configUrl)
        {
            return await ConfigurationProvider.GetConfiguration(configUrl);

        }

        #endregion
    }

    /// <summary>
    /// Maps the snake_case keys of a discovery document onto properties through Json.NET
    /// attributes.
    /// </summary>
    class OpenIdConnectConfigurationInfo
    {
        [JsonProperty(PropertyName = "authorization_endpoint")]
        public string AuthorizationEndpoint { get; set; }
        [JsonProperty(PropertyName = "token_endpoint")]
        public string TokenEndpoint { get; set; }
        [JsonProperty(PropertyName = "end_session_endpoint")]
        public string EndSessionEndpoint { get; set; }
        [JsonProperty(PropertyName = "userinfo_endpoint")]
        public string UserInfoEndpoint { get; set; }
        [JsonProperty(PropertyName = "check_session_iframe")]
        public string CheckSessionIframe { get; set; }
    }
}
