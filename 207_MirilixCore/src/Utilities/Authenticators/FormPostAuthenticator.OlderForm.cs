/*
 * Obtains an OpenID Connect user token through a form_post sign-in with a PKCE code challenge, and
 * reuses or refreshes a token cached on disk. GetUserTokenAndEmail first tries the in-memory or
 * cached token and refreshes it under an async lock once it falls inside the grace window.
 * Otherwise it builds authorization URLs and opens a web dialog, either with one entry per region
 * or for a single host. OnWebFrameLoaded reads the id_token and code from the posted page, picks a
 * configuration by the environment claim, redeems the code, saves the cache and rebuilds
 * RefreshTokenProc. The verifier created in GetUserTokenAndEmail reaches both BuildURL and
 * OnWebFrameLoaded through closures, so the challenge and the code exchange always belong to the
 * same sign-in call.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Entitlement.DTOs.Responses;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.Helpers;
using Mirilix.Core.Utilities.Networking;
using Mirilix.Core.Utilities.OAuth2;
using Mirilix.Core.Utilities.Requests;
using Mirilix.Core.Utilities.Security.Authentication.AssertionRequests;
using Mirilix.Core.Utilities.Security.Authentication.Token;
using Mirilix.Core.Utilities.Studio.Errors;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Core.Utilities.Threading;
using Mirilix.Core.Utilities.Web;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Utilities.Collections;
using IdentityModel;
using IdentityModel.Client;
using Microsoft.IdentityModel.Tokens;

namespace Mirilix.Core.Utilities.Authenticators
{
   /// <summary>
   /// Authenticator to be used with form_post based Identity Providers using the OpenId-Connect protocol.
   /// </summary>
   public abstract class FormPostAuthenticator : AAuthenticator, IOpenIdAuthenticator, IExpiringAuthenticator, IAlternateAuthenticator
   {

      #region Constants

      /// <summary>
      /// Matched case-insensitively anywhere in an http or https frame URL by OnWebFrameRequest;
      /// such a link is opened outside the dialog.
      /// </summary>
      private const string PRIVACY_LINK = "privacy-policy";

      /// <summary>
      /// Prefix that a mailto URI must also start with, compared case-insensitively, before
      /// OnWebFrameRequest hands it to the OS.
      /// </summary>
      private const string MAIL_LINK = "mailto:";

      /// <summary>
      /// Grace window in seconds added to the current NTP time before comparing with ExpiresOn; a
      /// token expiring in 90 seconds already counts as due, because now+90 is not later than
      /// now+120.
      /// </summary>
      private const int REFRESH_GRACE_PERIOD = 120;

      #endregion

      #region Instance Variables

      /// <summary>
      /// Serialises refresh attempts in GetUserTokenAndEmail so concurrent callers do not send the
      /// same refresh token twice; the expiry is checked again once the lock is held.
      /// </summary>
      private readonly AsyncLock _sync = new AsyncLock();
      /// <summary>
      /// Owns reading, writing and deleting the persisted UserTokenCache; LoadCachedToken retargets
      /// it to the current host before each load.
      /// </summary>
      private readonly UserTokenCacheFileManager _userTokenCacheFileManager;
      /// <summary>
      /// Set only on the interactive path of GetUserTokenAndEmail and invoked by OnWebFrameLoaded
      /// with (false, true) when a token already exists before the new one replaces it.
      /// </summary>
      private Func<bool, bool, Task> _callbackToSignOut;
      /// <Summary>
      /// To support Multi-Region, we need to get config by using claims.
      /// </Summary>
      private Func<string, OpenIdConnectConfiguration, Task<OpenIdConnectConfiguration>> GetConfigByEnviromentClaim;

      #endregion

      #region Constructor

      /// <summary>
      /// Hands every setting to the base and creates the cache manager, passing the optional
      /// tokenFileName on as given.
      /// </summary>
      protected FormPostAuthenticator(
         IStudioLogger logger,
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
         string tokenFileName = null) :
         base(logger,
              dialogService,
              clientId,
              configProvider,
              getBrowserDialogTitle,
              responseType,
              scopes,
              secret,
              responseUrl,
              userNameField,
              userAgent,
              setting,
              httpClientFactory)
      {
         _userTokenCacheFileManager = new UserTokenCacheFileManager(logger, tokenFileName);
      }

      #endregion

      #region Public Methods

      /// <summary>
      /// Delegates entirely to the cache manager; how Save and Load behave afterwards is decided
      /// there.
      /// </summary>
      public void DisableCaching()
      {
         _userTokenCacheFileManager.DisableCaching();
      }

      /// <summary>
      /// Derived types supply the discovery document URL for a host; GetConfig resolves the
      /// provider, calls this and fetches the result.
      /// </summary>
      public abstract Task<Uri> GetConfigurationPath(IHostnameProvider hostnameProvider);

      #endregion

      #region Protected Methods

      /// <summary>
      /// Compared with every frame URL in OnWebFrameRequest; derived types return the URL at which
      /// navigation must be cancelled and treated as complete.
      /// </summary>
      protected virtual string GetRedirectUrl() => string.Empty;

      #endregion

      #region Private Methods

      /// <returns>True if the AccessToken is cached false otherwise</returns>
      private bool SaveCachedToken()
      {
         // Persists only when TokenResult is a UserTokenCache; a null or other result type returns
         // false without touching the cache.
         return TokenResult is UserTokenCache cache && _userTokenCacheFileManager.Save(cache);
      }


      /// <summary>
      /// Check if user has been signed in before
      /// </summary>
      /// <returns>True if the UserTokenCache exists false otherwise</returns>
      public bool CachedTokenExists()
      {
         return _userTokenCacheFileManager.CheckTokenExists();
      }


      /// <returns>True if the an AccessToken has been loaded, false otherwise</returns>
      private async Task<bool> LoadCachedToken(IHostnameProvider hostnameProvider)
      {
         // Selects the cache entry by the host's display name before loading, so which file is
         // read depends on the host; a null provider passes null.
         _userTokenCacheFileManager.UpdateTokenName(hostnameProvider?.DisplayHostname);
         if (_userTokenCacheFileManager.Load(out var cachedToken))
         {
            TokenResult = cachedToken;
            RefreshToken = cachedToken.RefreshToken;
            Config = cachedToken.Config;
            // The reload's result is ignored: a failed fetch is logged by TryRefreshConfig and the
            // Config restored from the cache stays in place.
            if (TokenResult.ExpiresOn <= NtpClock.UtcNowOffset(REFRESH_GRACE_PERIOD))
            {
               // Reload the config to ensure the token endpoint is not a previous endpoint that is not accepting the token anymore
               // e.g. Remote Host may have been switched between requests.
               _ = await TryRefreshConfig(hostnameProvider, null);
            }
            // Built after the possible reload so refreshes use the current token endpoint; the
            // verifier is null because this token was not obtained in this session.
            RefreshTokenProc = RefreshTokenFactoryMethod(
               Config.TokenEndpoint,
               TokenResult.Code,
               Setting.ClientId,
               _responseUrl,
               null,
               _secret,
               Config.UserInfoEndpoint);
            return true;
         }
         // Clears any earlier result so the caller's check of TokenResult sees no token.
         TokenResult = null;
         return false;
      }


      /// <summary>
      /// Turns any exception from the discovery fetch into a logged false, so a cached sign-in is
      /// not aborted by a config error.
      /// </summary>
      private async Task<bool> TryRefreshConfig(IHostnameProvider hostnameProvider, OpenIdConnectConfiguration configuration)
      {
         try
         {
            return await RefreshConfig(hostnameProvider, configuration);
         }
         catch (Exception ex)
         {
            Logger?.ErrorException("Refresh config failed", ex);
            return false;
         }
      }


      /// <summary>
      /// Takes the provider as a factory so a region resolves its host only when its config is
      /// first requested.
      /// </summary>
      private async Task<OpenIdConnectConfiguration> GetConfig(Func<Task<IHostnameProvider>> getHostnameProvider)
      {
         var hostnameProvider = await getHostnameProvider();
         Logger?.Debug("Reading authentication config from " + hostnameProvider?.IdentityServer);
         var configUrl = await GetConfigurationPath(hostnameProvider);
         return await GetConfiguration(configUrl.ToString());
      }


      /// <summary>
      /// A non-null defaultConfig is adopted without any network call; otherwise the config is
      /// fetched. It returns true whenever it completes, and a failed fetch throws before Config is
      /// replaced.
      /// </summary>
      private async Task<bool> RefreshConfig(IHostnameProvider hostnameProvider, OpenIdConnectConfiguration defaultConfig)
      {
         if (defaultConfig != null)
         {
            Config = defaultConfig;
         }
         else
         {
            Config = await GetConfig(() => Task.FromResult(hostnameProvider));
         }
         return true;
      }

      #endregion

      #region IOpenIdAuthenticator Members

      /// <summary>
      /// Get the cached user token result asynchronously, usually used in background process
      /// </summary>
      public UserTokenResult GetCachedUserToken()
      {
         // Unlike LoadCachedToken this does not retarget the cache name, check expiry or reload
         // the config; it only rebinds TokenResult, RefreshToken, Config and RefreshTokenProc from
         // the file.
         if (_userTokenCacheFileManager.CheckTokenExists() && _userTokenCacheFileManager.Load(out var cachedToken))
         {
            TokenResult = cachedToken;
            RefreshToken = cachedToken.RefreshToken;
            Config = cachedToken.Config;
            RefreshTokenProc = RefreshTokenFactoryMethod(
               Config.TokenEndpoint,
               TokenResult.Code,
               Setting.ClientId,
               _responseUrl,
               null,
               _secret,
               Config.UserInfoEndpoint);
            return TokenResult;
         }

         return null;
      }

      /// <summary>
      /// Forwards with no region list and no sign-out callback, with redirects disabled and refresh
      /// exceptions not contained.
      /// </summary>
      public override async Task<UserTokenResult> GetUserTokenAndEmail(IHostnameProvider hostnameProvider, bool noPrompt, bool pForcePrompt = false, bool pClearToken = false, bool pForceRefreshToken = false)
      {
         return await GetUserTokenAndEmail(hostnameProvider, null, noPrompt, pForcePrompt, pClearToken: pClearToken, pForceRefreshToken: pForceRefreshToken);

      }

      /// <Summary>
      /// False if a refresh token exception happens, true otherwise.
      /// </Summary>
      /// <param name="pContainRefreshTokenExceptions"></param>
      public async Task<UserTokenResult> GetUserTokenAndEmail(
         IHostnameProvider hostnameProvider,
         List<IRegionConfig> pRegionConfigList,
         bool noPrompt,
         bool pForcePrompt,
         bool pContainRefreshTokenExceptions = false,
         bool pAllowRedirects = false,
         Func<bool, bool, Task> pCallbackToSignOut = null,
         bool pClearToken = false,
         bool pForceRefreshToken = false)
      {

         // A forced prompt skips the cache. Otherwise a token that is not due is returned as it
         // is, and a due token with a refresh token is refreshed, saved and returned; a null
         // RefreshTokenProc, a missing refresh token or a failed refresh falls through to
         // interactive sign-in.
         if (!pForcePrompt)
         {
            // Load cached user token result if it exists
            if (TokenResult != null || await LoadCachedToken(hostnameProvider))
            {
               // Example: with ExpiresOn at now+300 and no forced refresh, the token is returned
               // unchanged; at now+100 it is due and a refresh is attempted.
               if (TokenResult.ExpiresOn <= NtpClock.UtcNowOffset(REFRESH_GRACE_PERIOD) || pForceRefreshToken)
               {
                  if (RefreshTokenProc != null)
                  {
                     using (await _sync.LockAsync())
                     {
                        // Another caller may have refreshed while this one waited for the lock; in
                        // that case the newer token is returned without a second request.
                        if (TokenResult.ExpiresOn <= NtpClock.UtcNowOffset(REFRESH_GRACE_PERIOD) || pForceRefreshToken)
                        {
                           try
                           {
                              if (string.IsNullOrWhiteSpace(RefreshToken))
                              {
                                 Logger?.Info("Refresh token is null, unable to send a refresh request");
                                 // With no refresh token a token that is not yet due is returned
                                 // unchanged; a due one falls through to interactive sign-in.
                                 if (TokenResult.ExpiresOn > NtpClock.UtcNowOffset(REFRESH_GRACE_PERIOD))
                                    return TokenResult;
                              }
                              else
                              {
                                 Logger?.Info("Token is expired, requesting token refresh...");
                                 TokenResult = await RefreshTokenProc(RefreshToken);
                                 // The save result is ignored, so the refreshed token is returned
                                 // even if it could not be persisted.
                                 SaveCachedToken();
                                 return TokenResult;
                              }
                           }
                           catch (Exception ex) when (ex.Contains<WebException>() && pContainRefreshTokenExceptions)
                           {
                              // Only the direct inner exception is inspected; if it is not a
                              // WebException the failure is handled as a rejected token below.
                              var webEx = ex.InnerException as WebException;
                              if (webEx != null)
                              {
                                 // On connection-level failures the current, possibly expired
                                 // token is returned, so the user stays signed in while offline.
                                 if (webEx.Status == WebExceptionStatus.ConnectFailure ||
                                    webEx.Status == WebExceptionStatus.ConnectionClosed ||
                                    webEx.Status == WebExceptionStatus.NameResolutionFailure ||
                                    webEx.Status == WebExceptionStatus.Timeout ||
                                    webEx.Status == WebExceptionStatus.ConnectFailure)
                                 {
                                    Logger?.ErrorException("Error happened while requesting token refresh, connection issue: " + webEx.Status, webEx);
                                    return TokenResult;
                                 }
                              }

                              Logger?.ErrorException("Error happened while requesting token refresh, reset token :" + (webEx?.Status.ToString() ?? "null"), ex);
                              // Other web failures delete the cache file and fall through to
                              // interactive sign-in; the in-memory TokenResult is left as it is.
                              _userTokenCacheFileManager.Delete();
                           }
                           catch (Exception ex)
                           {
                              // Uncontained errors are logged; only those judged unreachable are
                              // rethrown wrapped, and the rest fall through to sign-in.
                              Logger?.ErrorException("Error happened while requesting token refresh", ex);
                              if (ex.StudioIsUnreachable())
                              {
                                 throw new StudioUnreachableException(ex);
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
         }

         // Overwrites any earlier callback, with null when none is given, before the dialog can
         // raise OnWebFrameLoaded.
         _callbackToSignOut = pCallbackToSignOut;

         // Otherwise, authenticate the user
         var verifier = CryptoRandom.CreateUniqueId(32);


         // Region mode: each region keeps an existing config getter or receives a lazy one, and
         // gets a sign-in URL builder bound to this call's verifier, so whichever region the user
         // picks can be redeemed in OnWebFrameLoaded.
         if (!pRegionConfigList.IsNullOrEmpty())
         {
            foreach (var region in pRegionConfigList)
            {
               if (region.GetOpenIdConfig == null)
               {
                  region.GetOpenIdConfig = async () =>
                  {
                     return await GetConfig(region.GetHostnameProvider);
                  };
               }
               // Replaced on every call so the builder closes over the current verifier, redirect
               // flag and noPrompt value.
               region.GetSignInURL = async () =>
               {
                  return await BuildURL(() => region.GetOpenIdConfig(),
                                       verifier,
                                       Setting.ClientId,
                                       _responseUrl,
                                       _responseType,
                                       _scopes,
                                       pAllowRedirects,
                                       noPrompt,
                                       Logger);
               };
            }
            
            // Maps the token's environment claim to the first region whose TokenRegion is equal to
            // it, compared with string.Equals; e.g. a claim "eu" selects the region with
            // TokenRegion "eu". An empty claim or no match returns defaultConfig.
            GetConfigByEnviromentClaim = async (enviroment, defaultConfig) =>
            {
               if (pRegionConfigList != null && !string.IsNullOrEmpty(enviroment))
               {
                  foreach (var region in pRegionConfigList)
                  {
                     if (enviroment.Equals(region.TokenRegion))
                     {
                        return await region.GetOpenIdConfig();
                     }
                  }
               }
               return defaultConfig;
            };
            // When the dialog returns, TokenResult holds whatever OnWebFrameLoaded stored, or the
            // earlier value if no token was posted.
            await DialogService.ShowSignInWebDialog(pRegionConfigList,
                                      OnWebFrameRequest, 
                                      e => OnWebFrameLoaded(e, verifier), 
                                      _userAgent, 
                                      noPrompt);
         }
         else if (hostnameProvider != null)
         {
            // Single-host mode fetches Config first so BuildURL reads a current config; a fetch
            // failure propagates to the caller here.
            await RefreshConfig(hostnameProvider, null);
            var url = await BuildURL(() => Task.FromResult(Config), verifier, Setting.ClientId, _responseUrl, _responseType, _scopes, 
                                     false, noPrompt, Logger);


            // Only one host is involved, so the environment claim never changes the configuration.
            GetConfigByEnviromentClaim = (environment, defaultConfig) =>
            {
               return Task.FromResult(defaultConfig);
            };
            await DialogService.ShowWebDialog(GetBrowserDialogTitle(), url, OnWebFrameRequest, e => OnWebFrameLoaded(e, verifier), _userAgent, noPrompt, pClearToken: pClearToken);
         }

         // With neither regions nor a host no dialog opens; callers receive an empty
         // UserTokenResult instead of null when no token exists.
         return TokenResult ?? new UserTokenResult();
      }

      /// <summary>
      /// Each call creates a fresh state and nonce; the code challenge comes from the caller's
      /// verifier, and the response mode is form_post with the S256 method.
      /// </summary>
      public static async Task<string> BuildURL(Func<Task<OpenIdConnectConfiguration>> getConfig,
                                                string verifier,
                                                string pClientId,
                                                string redirectUrl,
                                                string responseType,
                                                string scopes,
                                                bool allowLocaleRedirect,
                                                bool noPrompt,
                                                IStudioLogger logger)
      {

         var config = await getConfig();

         var state = CryptoRandom.CreateUniqueId(32);
         var nonce = CryptoRandom.CreateUniqueId(32);
         // The challenge sent here must match the verifier later sent by GetTokenAsync, so both
         // must come from the same verifier string.
         var challenge = ToCodeChallenge(verifier);
         logger?.Debug("Authorization URL is " + config.AuthorizationEndpoint);
         var url = new AuthorizeRequest(new Uri(config.AuthorizationEndpoint))
            .CreateAuthorizeUrl(pClientId,
                                responseType,
                                scopes,
                                redirectUrl,
                                nonce,
                                state,
                                responseMode: OidcConstants.ResponseModes.FormPost,
                                codeChallenge: challenge,
                                codeChallengeMethod: OidcConstants.CodeChallengeMethods.Sha256);
         // Raw parameters are appended to the URL, which already carries a query string with the
         // client id and other parameters.
         if (noPrompt)
         {
            url += "&prompt=none";
         }
         if (allowLocaleRedirect)
         {
            url += "&AllowLocaleRedirect=True";
         }

         return url;
      }


      /// <summary>
      /// Returns true only when the redirect URL is reached, after cancelling it; mail and privacy
      /// links are cancelled and opened externally, but return false.
      /// </summary>
      private bool OnWebFrameRequest(FrameRequestEventArgs e)
      {
         if (e.Url == GetRedirectUrl())
         {
            e.Cancel = true;
            return true;
         }

         if (Uri.TryCreate(e.Url, UriKind.Absolute, out var uri))
         {
            var isMailLink = uri.Scheme == Uri.UriSchemeMailto &&
                             uri.AbsoluteUri.StartsWith(MAIL_LINK, StringComparison.OrdinalIgnoreCase);
            var isPrivacyLink = (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps) &&
                                e.Url.IndexOf(PRIVACY_LINK, StringComparison.OrdinalIgnoreCase) != -1;
            if (isMailLink || isPrivacyLink)
            {
               // The URI is handed to the OS launcher instead of being shown in the sign-in
               // dialog.
               Process.Start(uri.AbsoluteUri);
               e.Cancel = true;
            }
         }

         return false;
      }

      /// <summary>
      /// Returns true when the dialog should finish: after a successful code exchange on a 2xx
      /// page, or on any error class; false keeps it waiting.
      /// </summary>
      private async Task<bool> OnWebFrameLoaded(FrameLoadedEventArgs e, string verifier)
      {
         // This value is logged and treated as a non-final load, so the dialog keeps waiting.
         if (e.HttpStatusCode == -3)
         {
            Logger?.Error("OnWebFrameLoaded StatusCode " + e.HttpStatusCode);
            return false;
         }
         if (e.HttpStatusCode != (int)HttpStatusCode.OK)
         {
            // Every status other than 200, including redirects and other 2xx codes, is tracked in
            // analytics.
            UtilitiesFactory.Worker.GetAnalytics().EventTrack(AnalyticsCategory.RevuSignIn, $"HttpStatusCode:{e.HttpStatusCode}");
         }
         // Integer division groups statuses by class, e.g. 302/100 is 3 and 404/100 is 4; a
         // negative code such as -1 gives 0 and falls to the default case.
         switch (e.HttpStatusCode / 100)
         {
            case 1:
               return false;
            case 3:
               return false;
            case 4:
               Logger?.Error("OnWebFrameLoaded Client Side Error, StatusCode " + e.HttpStatusCode);
               return true;
            case 5:
               Logger?.Error("OnWebFrameLoaded Server Error, StatusCode " + e.HttpStatusCode);
               return true;
            default:
               Logger?.Error("OnWebFrameLoaded Unknown Error, StatusCode " + e.HttpStatusCode);
               return true;
            case 2:
               // A 2xx page without an id_token, such as an intermediate login form, is not final
               // and keeps the dialog open.
               var idToken = await e.HtmlElementProvider.GetValue(OidcConstants.AuthorizeResponse.IdentityToken);
               if (string.IsNullOrEmpty(idToken))
               {
                  return false;
               }

               var code = await e.HtmlElementProvider.GetValue(OidcConstants.AuthorizeResponse.Code);
               DateTimeOffset expiresOn;
               // expiresIn is parsed as a TimeSpan, so "01:00:00" gives 3600 seconds while a bare
               // "3600" parses as that many days; without it the JWT expiry is used, then
               // DefaultExpirationInSeconds.
               if (TimeSpan.TryParse(await e.HtmlElementProvider.GetValue("expiresIn"), out var expiresInTime))
               {
                  expiresOn = NtpClock.UtcNowOffset(expiresInTime.TotalSeconds);
               }
               else
               {
                  expiresOn = AuthenticatorHelper.ExtractExpiresOnFromJwtToken(idToken) ?? NtpClock.UtcNowOffset(DefaultExpirationInSeconds);
               }

               // An existing session is signed out through the callback before the new token
               // overwrites it.
               if (TokenResult != null && _callbackToSignOut != null)
               {
                  await _callbackToSignOut(false, true);
               }

               // The environment claim is read with the same JWT helper that reads the user name,
               // using the environment claim key.
               var enviroment = AuthenticatorHelper.ExtractUserNameFromJwtToken(idToken, AuthenticatorHelper.CLAIMS_KEY_ENVIROMENT);
               var config = Config;
               if (GetConfigByEnviromentClaim != null)
               {
                  config = await GetConfigByEnviromentClaim(enviroment, Config);
               }

               // The code is redeemed at the chosen region's endpoint with the verifier whose
               // challenge was sent in BuildURL.
               var res = await GetTokenAsync(config.TokenEndpoint, code, Setting.ClientId, _responseUrl, verifier, _secret);
               var refreshToken = res.RefreshToken;
               // When the response has no refresh token the previous one is kept and written into
               // the new cache entry.
               if (refreshToken != null)
               {
                  RefreshToken = refreshToken;
               }
               TokenResult = new UserTokenCache(idToken, 
                                                res.AccessToken, 
                                                AuthenticatorHelper.ExtractUserNameFromJwtToken(idToken, _userNameField),
                                                AuthenticatorHelper.ExtractSubjectFromJwtToken(idToken),
                                                expiresOn, code, 
                                                RefreshToken, 
                                                config);
               // The config is saved with the token so LoadCachedToken can restore the endpoints
               // without a fetch.
               SaveCachedToken();

               // Unlike the cached paths, this passes the session's verifier to the refresh
               // factory.
               RefreshTokenProc = RefreshTokenFactoryMethod(
                  config.TokenEndpoint,
                  TokenResult.Code, 
                  Setting.ClientId,
                  _responseUrl,
                  verifier, 
                  _secret, 
                  config.UserInfoEndpoint);
               // Config is replaced last, so it names the endpoint that issued the current token.
               Config = config;
               return true;
         }
      }

      /// <summary>
      /// A blank URL is rejected before any request; otherwise the fetch goes to the configuration
      /// provider.
      /// </summary>
      public async Task<OpenIdConnectConfiguration> GetConfiguration(string configUrl)
      {
         if (string.IsNullOrWhiteSpace(configUrl))
         {
            throw new ArgumentNullException(nameof(configUrl));
         }
         Logger?.Debug($"Retrieving configuration from: {configUrl}");

         return await ConfigurationProvider.GetConfiguration(configUrl);
      }

      /// <summary>
      /// Opens the end-session page only when clearCookies is set and an endpoint and token exist,
      /// and deletes the cache only when clearCookies is set. Errors are logged and swallowed, and
      /// TokenResult is cleared in every case.
      /// </summary>
      public override async Task Logout(bool clearCookies)
      {
         try
         {
            if (clearCookies)
            {
               if (!string.IsNullOrWhiteSpace(Config?.EndSessionEndpoint) && TokenResult != null)
               {
                  // Open the log-out page to invalidate the user sessions from other applications
                  var logoutUrl = $"{Config.EndSessionEndpoint}?{WebUtility.UrlEncode("id_token_hint")}={WebUtility.UrlEncode(TokenResult.IdToken)}";
                  // Opened silently with a loaded callback that returns true for every page.
                  await DialogService.ShowWebDialog(GetBrowserDialogTitle(), logoutUrl, null, e => Task.FromResult(true), _userAgent, true, false);
               }
            }
            if (clearCookies)
            {
               _userTokenCacheFileManager.Delete();
            }
         }
         catch (Exception ex)
         {
            Logger?.ErrorException("Error happened while calling the Logout", ex);
         }
         TokenResult = null;
      }

      /// <summary>
      /// Passes the expected and actual addresses straight to the dialog service and returns its
      /// answer.
      /// </summary>
      public bool ShowSwitchedEmailError(string expected, string actual)
      {
         return DialogService.ShowSwitchedEmailError(expected, actual);
      }

      #endregion

   }
}
