/*
 * Manages the signed-in user's OpenID token together with the matching seat and entitlement state,
 * and keeps the public SignInStatus in step with both. The login paths share one flow: take
 * _loginLock, build or reuse the cached region list, get a token through the authenticator,
 * resolve the server from the token's environment claim in RefreshServer, then fetch or refresh
 * the entitlement and raise OnLogin. Logout and SignOutUser run the reverse order: ask
 * OnBeforeLogOut, release the seat, and only when that is allowed delete the entitlement, log out
 * the authenticator and drop the Studio connection. Refresh rereads the cached token when another
 * instance changes the user, and the entitlement event handlers broadcast changes to other
 * instances or switch between SignedIn and Offline.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Analytics;
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Core.Utilities.Client.Discovery;
using Mirilix.Core.Utilities.Client.Discovery.Models;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.Threading;
using DradeZa;
using DradeZa.Util;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.ServerManagement;
using Mirilix.Types.Core;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Windows.Dependencies;
using Mirilix.Windows.Support;
using Mirilix.Windows.Tabs.Studio;

namespace Mirilix.Windows.Support
{
    public class NamedUserTokenCache : INamedUserTokenCache
    {
        /// <summary>
        /// Labels passed to LogUseAndPackage so the sign-in and sign-out log entries can be told
        /// apart.
        /// </summary>
        private const string SIGN_IN = "Sign In";
        private const string SIGN_OUT = "Sign Out";
        /// <summary>
        /// Passed as the last argument to every MirilixOpenIdAuthenticator this class creates, so
        /// all instances read and write the same cached token.
        /// </summary>
        private const string LOGIN_CACHE_PATH = "NamedUser";
        private readonly Core.Logger.ILogger _logger;
        private readonly IEntitlementService _entitlementService;

        /// <summary>
        /// Created lazily by GetAuthConnection and dropped on sign-out, so the next request builds
        /// it again for the current user.
        /// </summary>
        private IAuthenticatedStudioConnection _authConnection;
        /// <summary>
        /// True only while Refresh runs. EntitlementServiceOnEntitlementChanged checks it so that
        /// an entitlement change caused by another instance's broadcast is not broadcast back to
        /// the others.
        /// </summary>
        private bool _inMultiRevuRefresh;
        private Task<bool> _loginTask;

        /// <summary>
        /// Replaced by CreateAuthenticator in Login and BuildRegionConfigList, and set to null by
        /// Logout. Members that read it at call time, such as Email and the OnLogin callbacks,
        /// always see the newest instance.
        /// </summary>
        private MirilixOpenIdAuthenticator _authenticator;
        private IHostnameProvider _hostnameProvider;
        private IRegionConfig _regionConfig;
        /// <summary>
        /// Built once by BuildRegionConfigList and reused while it holds at least one entry. A null
        /// or empty list makes the next call build it again.
        /// </summary>
        private List<IRegionConfig> _regionConfigList;
        /// <summary>
        /// Has a single slot. Login and LoginRefresh read CurrentCount first and return false at
        /// once if another sign-in holds it, rather than queueing behind it.
        /// </summary>
        private SemaphoreSlim _loginLock = new SemaphoreSlim(1, 1);

        public NamedUserTokenCache(Core.Logger.ILogger logger, IEntitlementService entitlementService)
        {
            SignInStatus = NamedUserSignInStatus.SignedOut;
            _inMultiRevuRefresh = false;
            _logger = logger;
            _regionConfigList = null;

            _entitlementService = entitlementService;
            _entitlementService.EntitlementChanged += EntitlementServiceOnEntitlementChanged;
            _entitlementService.RefreshTaskResultChanged += EntitlementService_RefreshTaskResultChanged;
        }

        /// <summary>
        /// Guards only the build step inside BuildRegionConfigList, so parallel callers do not each
        /// call the discovery service.
        /// </summary>
        private readonly AsyncLock _buildRegionLock = new AsyncLock();

        #region NamedUserTokenCache members

        public event Handler OnBeforeLoginLoadCachedUser;
        public event HandlerOnLogin OnLogin;
        public event Handler OnLogOut;
        public NamedUserSignInStatus SignInStatus { get; private set; }
        public event HandlerRetBoolAsync OnBeforeLogOut;

        /// <summary>
        /// Yields an address only while the current token is valid. A missing authenticator, a
        /// missing token or an expired token all give null, which the login paths treat as "no
        /// user".
        /// </summary>
        public string Email
        {
            get
            {
                if (_authenticator?.TokenResult?.IsValid == true)
                {
                    return _authenticator?.TokenResult?.Email;
                }

                return null;
            }
        }

        /// <summary>
        /// The region name, or the localized "unknown" text when no region is chosen, plus a
        /// localized offline suffix while offline.
        /// </summary>
        public string ServerName => (_regionConfig?.RegionName ?? CoreLoc.Translated.StrUnknown) + (SignInStatus == NamedUserSignInStatus.Offline ? " - " + CoreLoc.Translated.StrOffline : "");

        /// <summary>
        /// Falls back to the stored default Studio URL when no hostname provider has been resolved
        /// yet.
        /// </summary>
        public string EndPoint => ((DiscoveryHostnameProviderAsync)_hostnameProvider)?.DefaultUrl ?? APreferences.Keg.DefaultStudioUrl;

        /// <summary>
        /// Returns an empty string rather than null when there is no authenticator or token.
        /// </summary>
        public string IdToken => _authenticator?.TokenResult?.IdToken ?? string.Empty;

        public string AccountExternalId
        {
            get { return _entitlementService.AccountExternalId; }
        }
        public string SalesforceId
        {
            get { return _entitlementService.SalesforceId; }
        }

        /// <summary>
        /// Either endpoint is null when no hostname provider is given, because of the
        /// null-conditional reads.
        /// </summary>
        private static EntitlementEndpoints GetEndpoints(IHostnameProvider hostnameProvider)
        {
            return new EntitlementEndpoints
            {
                AcquireSeat = hostnameProvider?.AcquireSeatEndpoint,
                ReleaseSeat = hostnameProvider?.ReleaseSeatEndpoint
            };
        }

        /// <summary>
        /// Returns true only when the session was actually cleared. A veto from OnBeforeLogOut, or
        /// a seat release that fails for a paid package, returns false and keeps the user signed
        /// in.
        /// </summary>
        public async Task<bool> Logout()
        {
            var pLogoutConfirmed = true;
            // The awaited handler's result decides whether to go on. With several subscribers,
            // only the last one's return value counts, as with any multicast delegate that returns
            // a value.
            if (OnBeforeLogOut != null)
            {
                pLogoutConfirmed = await OnBeforeLogOut();
            }

            if (pLogoutConfirmed)
            {
                // The seat is released before any local state is cleared, so that its result can
                // stop the logout.
                ReleaseSeatResult releaseSeatResult = await _entitlementService.ReleaseSeat();

                // clear tokens and reset app state
                if (releaseSeatResult.Success || _entitlementService.ProductPackageName?.Equals("Unpaid") == true || _entitlementService.ProductPackageName?.Equals("None") == true)
                {
                    _entitlementService.DeleteEntitlement();

                    if (_authenticator != null)
                    {
                        await _authenticator.Logout();
                        _authenticator = null;
                    }

                    if (_authConnection != null)
                    {
                        _authConnection.Disconnect();
                        _authConnection = null;
                    }

                    SignInStatus = NamedUserSignInStatus.SignedOut;
                    OnLogOut?.Invoke();
                    // Runs after _authenticator is cleared, so Email is null here and the log
                    // entry always reads "not signed in".
                    LogUseAndPackage(SIGN_OUT);
                    _entitlementService.RaiseEntitlementChanged();
                    return true;
                }
                else if (releaseSeatResult.IsOffline && SignInStatus != NamedUserSignInStatus.Offline)
                {
                    SetSignInStatusAndNotify(NamedUserSignInStatus.Offline);
                }
            }

            return false;
        }

        /// <summary>
        /// Makes sure an authenticator exists so Logout can clear its cached token, then forces a
        /// fresh interactive sign-in.
        /// </summary>
        public async Task<LoadCacheOrLogInResult> LogoutAndPrompt()
        {
            if (_authenticator == null)
            {
                _authenticator = CreateAuthenticator();
            }

            await Logout();

            return await LoadCacheOrLogIn(true, true, false);
        }

        /// <summary>
        /// Waits for any pending login task, then builds the Studio connection on first use with
        /// prompting allowed. If that fails, the result stays null.
        /// </summary>
        public async Task<IAuthenticatedStudioConnection> GetAuthConnection()
        {
            await WaitForLoginTask();
            if (_authConnection == null)
            {
                await InitializeConnection(false);
            }

            return _authConnection;
        }

        /// <summary>
        /// Clears the task after awaiting it, so later calls do not await the same finished task
        /// again.
        /// </summary>
        private async Task WaitForLoginTask()
        {
            if (_loginTask != null)
            {
                await _loginTask;
                _loginTask = null;
            }
        }

        /// <summary>
        ///     This is should be used by MultiRevu specifically. It will refresh the user to the latest entitlement
        ///     and will not prompt a login or sign out, just refresh an existing user.
        /// </summary>
        public async Task Refresh()
        {
            try
            {
                _inMultiRevuRefresh = true;
                // Both are created only when missing, because this instance may never have signed
                // in itself.
                _hostnameProvider = _hostnameProvider ?? await GetHostNameProvider(EndPoint);
                _authenticator = _authenticator ?? CreateAuthenticator();

                // Compares the user held in memory before the reload with the user in the shared
                // token cache after it. Reading the cache replaces TokenResult, so Email changes
                // between these two reads.
                var prevUser = Email;
                string currentTokenUser = null;
                bool hadPreviousUser = !string.IsNullOrEmpty(prevUser);
                bool currentTokenIsValid = false;
                if (_authenticator.CachedTokenExists())
                {
                    _authenticator.GetCachedUserToken();
                    currentTokenUser = Email;
                    currentTokenIsValid = !string.IsNullOrEmpty(currentTokenUser);
                }

                //
                // Several cases:
                //   1. Revu was unable to sign in but the primary instance signed in
                //   2. This instance was signed in and the primary was signed out
                //   3. The primary instance lost/gained entitlement
                //   4. The users are different
                //
                if ((currentTokenIsValid && !hadPreviousUser) ||
                    (!string.IsNullOrEmpty(prevUser) && !string.IsNullOrEmpty(currentTokenUser) && !string.Equals(prevUser, currentTokenUser, StringComparison.OrdinalIgnoreCase)))
                {
                    // Reloads the entitlement that the other instance stored, then resolves the
                    // region and server from the new token before deciding whether a fresh fetch
                    // is needed.
                    _entitlementService.Reload();
                    var regionConfigList = await BuildRegionConfigList();

                    await RefreshServer(_authenticator.TokenResult, regionConfigList);
                    var hardwareID = GetHardwareId();
                    var idToken = _authenticator.TokenResult?.IdToken;
                    var version = UtilitiesFactory.Worker.GetBrand().DisplayVersion;
                    var revuLang = LocalizationUtil.GetCurrentUiLanguageTag();

                    // Contacts the entitlement service only when the reloaded entitlement is
                    // invalid or holds no seat. Otherwise the reloaded copy is used as it is.
                    if (!_entitlementService.IsValid || !_entitlementService.IsSeatAquired)
                    {
                        var endpoints = GetEndpoints(_hostnameProvider);
                        var refreshResult = await _entitlementService.RefetchOnUpdate(idToken, hardwareID, version, revuLang, endpoints);
                        if (refreshResult.DisplayMessage)
                        {
                            Redline.Core.DoErrorMessage(refreshResult.ErrorMessage);
                        }
                    }

                    OnLogin?.Invoke(GetLatestToken, GetUserIdTokenAndAccessToken, _hostnameProvider);
                    // Refresh starts the background entitlement refresh only when the application
                    // core exists and the entitlement is valid, the same rule Login uses.
                    if (Redline.Core != null && _entitlementService.IsValid)
                    {
                        _entitlementService.StartRefreshEntitlementTask(
                            GetIdTokenCallback,
                            hardwareID,
                            version,
                            revuLang,
                            Redline.Core.GetInvoker().Invoke<Task>,
                            GetEndPointsCallback);
                    }
                }
                else if (hadPreviousUser && !currentTokenIsValid)
                {
                    await SignOutUser(true, false);
                }
            }
            finally
            {
                _inMultiRevuRefresh = false;
            }
        }

        /// <summary>
        /// Unlike Logout, the session is cleared when the release succeeds or no seat was held. The
        /// caller chooses whether the authenticator object is dropped and whether the cached
        /// entitlement and token are removed. It is also passed to the authenticator as a callback
        /// during sign-in.
        /// </summary>
        private async Task SignOutUser(bool pClearAuthenticator, bool pClearCache)
        {
            var pLogoutConfirmed = true;
            if (OnBeforeLogOut != null)
            {
                pLogoutConfirmed = await OnBeforeLogOut();
            }

            if (pLogoutConfirmed)
            {
                ReleaseSeatResult releaseSeatResult = await _entitlementService.ReleaseSeat();
                // clear tokens and reset app state
                if (releaseSeatResult.Success || !_entitlementService.IsSeatAquired)
                {
                    _entitlementService.DeleteEntitlement(pClearCache);

                    if (_authenticator != null)
                    {
                        await _authenticator.Logout(pClearCache);
                        if (pClearAuthenticator)
                        {
                            _authenticator = null;
                        }
                    }

                    if (_authConnection != null)
                    {
                        _authConnection.Disconnect();
                        _authConnection = null;
                    }

                    // A sign-in that calls back here before taking the new user keeps its
                    // Processing status.
                    if (SignInStatus != NamedUserSignInStatus.Processing)
                    {
                        SignInStatus = NamedUserSignInStatus.SignedOut;
                    }
                    OnLogOut?.Invoke();
                    _entitlementService.RaiseEntitlementChanged();
                }
                else if (releaseSeatResult.IsOffline && SignInStatus != NamedUserSignInStatus.Offline)
                {
                    SetSignInStatusAndNotify(NamedUserSignInStatus.Offline);
                }
            }
        }

        /// <summary>
        /// Returns failure without trying to sign in until the EULA is accepted. Every other path
        /// runs Login and reports the current subscription expiration together with the result.
        /// </summary>
        public async Task<LoadCacheOrLogInResult> LoadCacheOrLogIn(bool pForcePrompt, bool pWaitForCompletion, bool pCanShowDisconnectedWarning)
        {
            try
            {
                var revu = Redline.Core;
                if (revu?.EulaManager != null && !revu.EulaManager.EulaAlreadyAccepted)
                {
                    return new LoadCacheOrLogInResult
                    {
                        Success = false,
                        ExpirationResult = _entitlementService.SubscriptionExpiration()
                    };
                }

                if (await Login(pForcePrompt, pCanShowDisconnectedWarning))
                {
                    LogUseAndPackage(SIGN_IN);

                    var expirationResult = _entitlementService.SubscriptionExpiration();
                    // An offline session cannot renew the entitlement, so one with no days left is
                    // deleted even though sign-in succeeded.
                    if (expirationResult.NumberOfDays <= 0 && SignInStatus == NamedUserSignInStatus.Offline)
                    {
                        _entitlementService.DeleteEntitlement();
                    }

                    return new LoadCacheOrLogInResult
                    {
                        Success = true,
                        ExpirationResult = expirationResult
                    };
                }
            }
            catch (Exception exception)
            {
                // Exceptions are logged and then fall through to the failure result below, so
                // callers never see them.
                LogUseAndPackage(SIGN_IN);
                _logger.Err(exception);
            }

            // On failure, only an expired entitlement is removed. A still-valid cached one stays.
            _entitlementService.DeleteEntitlementIfExpired();
            return new LoadCacheOrLogInResult
            {
                Success = false,
                ExpirationResult = _entitlementService.SubscriptionExpiration()
            };
        }

        /// <summary>
        /// Returns null when no warning is due (8 or more days left). Otherwise the text depends on
        /// trial or subscription and on the days left. For example, 1.5 days on a trial gives the
        /// one-day warning, 5 days gives the formatted warning with 5, and 0 or fewer sets
        /// pIsTrialExpired.
        /// </summary>
        public string GetExpirationMessage(out bool pIsTrialExpired, out bool pIsSubscriptionExpired)
        {
            pIsSubscriptionExpired = false;
            pIsTrialExpired = false;

            if (_entitlementService == null)
            {
                return null;
            }

            var expirationResult = _entitlementService.SubscriptionExpiration();
            if (expirationResult.NumberOfDays >= 8)
            {
                return null;
            }

            // Truncates toward zero and floors at 0. For example, 0.5 days left is still above 0,
            // so it takes the formatted branch with a count of 0.
            int daysToExpire = (int)Math.Max(expirationResult.NumberOfDays, 0);
            string message = string.Empty;

            if (expirationResult.IsTrial && expirationResult.NumberOfDays >= 1 && expirationResult.NumberOfDays < 2)
            {
                message = CoreLoc.Translated.StrWarnTrialExpirationOneDay;
            }
            else if (expirationResult.IsTrial && expirationResult.NumberOfDays > 0)
            {
                message = string.Format(CoreLoc.Translated.StrWarnTrialExpiration, daysToExpire);
            }
            else if (expirationResult.IsTrial)
            {
                pIsTrialExpired = true;
                message = CoreLoc.Translated.StrTrialExpiredPleaseSubscribe;
            }
            else if (expirationResult.NumberOfDays >= 1 && expirationResult.NumberOfDays < 2)
            {
                message = CoreLoc.Translated.StrWarnSubscriptionExpirationOneDay;
            }
            else if (expirationResult.NumberOfDays > 0)
            {
                message = string.Format(CoreLoc.Translated.StrWarnSubscriptionExpiration, daysToExpire);
            }
            else
            {
                pIsSubscriptionExpired = true;
                message = CoreLoc.Translated.StrSubscriptionExpiredPleaseSubscribe;
            }

            return message;
        }

        #endregion

        #region Private Helpers

        /// <summary>
        /// Log user and product package
        /// </summary>
        private void LogUseAndPackage(string pCommand)
        {
            // Email reflects only a valid token, so an expired token is also logged as "not signed
            // in".
            var user = string.IsNullOrEmpty(Email) ? "not signed in" : Email;
            var package = _entitlementService?.ProductPackageName ?? "none";

            _logger.Log($"Mirilix Named User - {pCommand}", "User: " + user + " |+|  Entitlement: " + package);
        }

        /// <summary>
        /// Authenticates a Studio connection that reuses the current OpenID authenticator. On any
        /// exception the error is logged, false is returned and _authConnection keeps its previous
        /// value.
        /// </summary>
        private async Task<bool> InitializeConnection(bool noPrompt)
        {
            try
            {
                var Logger = new StudioLogger(CreateLoggerAction(), UtilitiesFactory.Worker.GetAnalytics());
                var credentialType = StudioCredentialType.UIIfNeeded;
                StudioEndpoint endpoint = new StudioEndpoint(EndPoint);

                // Discovery is looked up without containing web errors, so a network failure is
                // thrown and ends in the catch below.
                var hostNameProvider = await GetHostNameProvider(EndPoint);
                var dialogService = new StudioDialogService(Redline.Core, null, Logger);
                var invoker = Redline.Core?.GetInvoker();

                var userAgent = GetUserAgent();
                DefaultStudioApplicationBehaviors appBehaviors = new DefaultStudioApplicationBehaviors(dialogService, invoker)
                {
                    BBAuthenticator = _authenticator,
                    HasInputValidation = true,
                    UseHierarchicalPathFix = true,
                    StudioSettings = APreferences.Keg
                };
                _authConnection = await new StudioAuthenticator(Logger, endpoint, userAgent, appBehaviors, hostNameProvider).Authenticate(credentialType, noPrompt, false);
            }
            catch (Exception exception)
            {
                _logger.Err(exception);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The dialog service lets the authenticator show the waiting sign-in screen, and
        /// GetBrowserDialogTitle supplies the current endpoint as its title. The settings may be
        /// null when the registry holds no client values.
        /// </summary>
        private MirilixOpenIdAuthenticator CreateAuthenticator()
        {
            // Create Dialog service so we can show the waiting signin screen and change the title to the show the correct server.
            var authLogger = new StudioLogger(CreateLoggerAction(), UtilitiesFactory.Worker.GetAnalytics());
            var dialogService = new StudioDialogService(Redline.Core, null, authLogger);
            var userAgent = GetUserAgent();

            return new MirilixOpenIdAuthenticator(authLogger, dialogService,
                new ConfigurationProvider(), GetBrowserDialogTitle, userAgent, ReadOpenIDSettings(), null, LOGIN_CACHE_PATH);
        }

        /// <summary>
        /// Hashes the ASCII bytes with SHA-256 and returns the Base64 form of the digest. Non-ASCII
        /// characters become '?' before hashing, per Encoding.ASCII.
        /// </summary>
        public static string HashString(string toEncrypt)
        {
            var data = Encoding.ASCII.GetBytes(toEncrypt);
            var sha1 = new SHA256Managed();
            data = sha1.ComputeHash(data);
            return Convert.ToBase64String(data);
        }

        /// <summary>
        /// Tries sources in order: the motherboard serial, unless it is empty or "None"; then the
        /// current user's account domain SID; then the analytics user id from the registry. Only
        /// the hash of the chosen value is returned.
        /// </summary>
        private string GetHardwareId()
        {
            var motherBoardId = MotherboardInfo.SerialNumber;
            if (motherBoardId.IsNullOrEmpty() || string.Compare(motherBoardId, "None", StringComparison.OrdinalIgnoreCase) == 0)
            {
                motherBoardId = WindowsIdentity.GetCurrent().User?.AccountDomainSid?.ToString();
                if (motherBoardId.IsNullOrEmpty())
                {
                    motherBoardId = new WinAnalyticsRegistryHelper("HKEY_LOCAL_MACHINE\\Software\\Mirilix Software\\", "HKEY_CURRENT_USER\\Software\\Mirilix Software\\", new BBRegistry()).AnalyticsUserId;
                }
            }

            return HashString(motherBoardId);
        }

        /// <summary>
        /// Double-checked creation: a quick check without the lock, then a second check inside it,
        /// so that a caller which waited on the lock returns the list another caller just built.
        /// </summary>
        private async Task<List<IRegionConfig>> BuildRegionConfigList()
        {
            if (_regionConfigList != null && _regionConfigList.Count > 0)
            {
                return _regionConfigList;
            }

            //Allow only 1 thread to create new list
            using (await _buildRegionLock.LockAsync())
            {
                //Double check if another thread has already created the list
                if (_regionConfigList != null && _regionConfigList.Count > 0)
                {
                    return _regionConfigList;
                }

                var cloudRegionMapping = await UtilitiesFactory.Worker.GetGlobalDiscoveryService().GetCloudRegionMappings();

                // The region saved at the last successful sign-in wins. Only when none is saved is
                // one guessed from the current culture's country.
                string lastUserRegion = WinPreferences.Keg.RevuSignInRegionDefault ?? string.Empty;
                if (string.IsNullOrEmpty(lastUserRegion))
                {
                    var cultureInfo = System.Threading.Thread.CurrentThread.CurrentCulture;
                    var countryCode = new RegionInfo(cultureInfo.Name).TwoLetterISORegionName;
                    _logger.Debug(nameof(NamedUserTokenCache), $"Based on user's culture {cultureInfo.Name} attempting to guess preferred server for {cultureInfo.TwoLetterISOLanguageName}");
                    // The country's region key is used if both lookups succeed. Otherwise the
                    // "Default" key is tried. If both fail, lastUserRegion stays empty and no
                    // region is marked default.
                    if (cloudRegionMapping.CountryToRegionMapping.TryGetValue(countryCode, out var regionKey) && cloudRegionMapping.CloudRegions.TryGetValue(regionKey, out var cloudRegion) ||
                        cloudRegionMapping.CountryToRegionMapping.TryGetValue("Default", out regionKey) && cloudRegionMapping.CloudRegions.TryGetValue(regionKey, out cloudRegion))
                    {
                        lastUserRegion = cloudRegion.TokenRegion;
                    }
                }

                var newRegionConfigList = new List<IRegionConfig>();
                // Building the list also replaces the authenticator with a new instance.
                _authenticator = CreateAuthenticator();
                foreach (var cloudRegionKv in cloudRegionMapping.CloudRegions)
                {
                    // Each region resolves its hostname provider lazily through this closure, with
                    // web errors contained, so an unreachable region yields null and does not stop
                    // the others.
                    async Task<IHostnameProvider> GetHostNameProviderAsync()
                    {
                        return await GetHostNameProvider(cloudRegionKv.Value.DiscoveryAddress, true);
                    }
                    var regionConfig = new RegionConfig(cloudRegionKv.Value, GetHostNameProviderAsync);
                    // Uses an ordinal, case-sensitive comparison against the remembered or guessed
                    // token region.
                    regionConfig.DefaultRegion = string.Equals(regionConfig.TokenRegion, lastUserRegion);
                    newRegionConfigList.Add(regionConfig);
                }

                _regionConfigList = newRegionConfigList;
            }

            return _regionConfigList;
        }

        /// <summary>
        /// Returns true only when the authenticator ends with a valid token. It returns false at
        /// once without waiting if another sign-in holds the lock.
        /// </summary>
        private async Task<bool> Login(bool pForcePrompt, bool pCanShowDisconnectedWarning)
        {
            bool rtnResult = false;
            if (_loginLock.CurrentCount == 0)
            {
                return false;
            }

            await _loginLock.WaitAsync();

            try
            {
                // Remembered so that an offline-to-online recovery fetches the entitlement again
                // and raises OnLogin only after that fetch.
                var startedOffline = SignInStatus == NamedUserSignInStatus.Offline;

                _authenticator = CreateAuthenticator();
                UserTokenResult userToken = null;

                if (Email == null)
                {
                    userToken = _authenticator.GetCachedUserToken();
                }

                // Processing is the marker the finally block checks. Any exit that does not set
                // SignedIn or Offline is reported as SignedOut.
                SignInStatus = NamedUserSignInStatus.Processing;
                OnBeforeLoginLoadCachedUser?.Invoke();

                IHostnameProvider hostnameProvider = null;
                var allowRedirects = WinPreferences.Keg.RevuSignInAllowRedirects;
                List<IRegionConfig>  regionConfigList = await BuildRegionConfigList();

                // An empty region list stops the sign-in only when warnings may be shown.
                // Otherwise the authenticator is still called with the empty list.
                if ((regionConfigList?.Count ?? 0) == 0 && pCanShowDisconnectedWarning)
                {
                    Redline.DoErrorMessageStatic(String.Format(CoreLoc.Translated.StrCouldntReachServer, EndPoint), null, false);
                    return false;
                }

                // SignOutUser is handed over as the sign-out callback. Its check on the Processing
                // status keeps this sign-in from being reported as signed out while it is in
                // progress.
                userToken = await _authenticator.GetUserTokenAndEmail(hostnameProvider, regionConfigList, false, pForcePrompt, true, allowRedirects, SignOutUser);
                rtnResult = _authenticator?.TokenResult?.IsValid == true;
                if (rtnResult)
                {
                    hostnameProvider = await RefreshServer(userToken, regionConfigList);
                    // Offline here means the token is valid but no server could be resolved for
                    // its region.
                    if (hostnameProvider != null)
                    {
                        SignInStatus = NamedUserSignInStatus.SignedIn;
                    }
                    else
                    {
                        SignInStatus = NamedUserSignInStatus.Offline;
                    }

                    if (!startedOffline)
                    {
                        OnLogin?.Invoke(GetLatestToken, GetUserIdTokenAndAccessToken, hostnameProvider);
                    }
                }

                if (rtnResult)
                {
                    var hardwareID = GetHardwareId();
                    var version = UtilitiesFactory.Worker.GetBrand().DisplayVersion;
                    var revuLang = LocalizationUtil.GetCurrentUiLanguageTag();

                    // A fetch is needed when the entitlement is invalid, holds no seat, or was
                    // last confirmed while offline. Otherwise only the change event is raised.
                    if (!_entitlementService.IsValid || !_entitlementService.IsSeatAquired || startedOffline)
                    {
                        var idToken = _authenticator.TokenResult?.IdToken;
                        var fetchEntitlementResult = await _entitlementService.FetchEntitlement(idToken, hardwareID, version, revuLang, GetEndpoints(hostnameProvider));
                        if (fetchEntitlementResult.IsOffline)
                        {
                            SetSignInStatusAndNotify(NamedUserSignInStatus.Offline);
                        }
                        if (fetchEntitlementResult.DisplayMessage)
                        {
                            Redline.Core.DoErrorMessage(fetchEntitlementResult.ErrorMessage);
                        }
                        // An offline failure with an offline-expired entitlement is reported and
                        // the entitlement removed, so that the token alone does not keep access.
                        if (!fetchEntitlementResult.Success && fetchEntitlementResult.IsOffline && _entitlementService.IsOfflineExpiration)
                        {
                            Redline.Core.DoErrorMessage(CoreLoc.Translated.ErrStrOfflineExpiration);
                            _entitlementService.DeleteEntitlement();
                        }
                    }
                    else
                    {
                        _entitlementService.RaiseEntitlementChanged();
                    }

                    // For a session that started offline, OnLogin was held back above and is
                    // raised here only if the fetch did not switch back to Offline.
                    if (startedOffline && SignInStatus == NamedUserSignInStatus.SignedIn)
                    {
                        OnLogin?.Invoke(GetLatestToken, GetUserIdTokenAndAccessToken, hostnameProvider);
                    }

                    if (Redline.Core != null && _entitlementService.IsValid)
                    {
                        _entitlementService.StartRefreshEntitlementTask(
                            GetIdTokenCallback,
                            hardwareID,
                            version,
                            revuLang,
                            Redline.Core.GetInvoker().Invoke<Task>,
                            GetEndPointsCallback);
                    }
                }
            }
            catch (HttpRequestException ex)
            {
                _logger.Err(ex);
                if (pCanShowDisconnectedWarning)
                {
                    Redline.DoErrorMessageStatic(String.Format(CoreLoc.Translated.StrCouldntReachServer, EndPoint), null, false);
                }

                return false;
            }
            catch (Exception ex)
            {
                SetSignInStatusAndNotify(NamedUserSignInStatus.SignedOut);
                _logger.Err(ex);
                return false;
            }
            finally
            {
                // Runs on every exit, including the early returns, and the lock is always released
                // after the status is settled.
                if (SignInStatus == NamedUserSignInStatus.Processing)
                {
                    SetSignInStatusAndNotify(NamedUserSignInStatus.SignedOut);
                }

                _loginLock.Release();
            }

            return rtnResult;
        }

        /// <summary>
        /// This is a quiet variation of the Login() function. There shouldn't be any prompts for this function, only refreshing the token
        /// automatically.
        /// </summary>
        public async Task<bool> LoginRefresh(bool pCanShowDisconnectedWarning)
        {
            // Same locking and status handling as Login, but it never creates an authenticator,
            // never forces a prompt and never starts the refresh task.
            bool rtnResult = false;
            if (_loginLock.CurrentCount == 0)
            {
                return false;
            }

            await _loginLock.WaitAsync();

            try
            {
                // Requires an existing authenticator with a valid token. Without one the method
                // returns false and the finally block marks the user SignedOut.
                if (_authenticator == null || Email == null)
                {
                    return false;
                }

                var startedOffline = SignInStatus == NamedUserSignInStatus.Offline;
                UserTokenResult userToken = null;

                SignInStatus = NamedUserSignInStatus.Processing;
                OnBeforeLoginLoadCachedUser?.Invoke();

                IHostnameProvider hostnameProvider = null;
                var allowRedirects = WinPreferences.Keg.RevuSignInAllowRedirects;
                List<IRegionConfig> regionConfigList = await BuildRegionConfigList();

                if ((regionConfigList?.Count ?? 0) == 0 && pCanShowDisconnectedWarning)
                {
                    Redline.DoErrorMessageStatic(String.Format(CoreLoc.Translated.StrCouldntReachServer, EndPoint), null, false);
                    return false;
                }

                userToken = await _authenticator.GetUserTokenAndEmail(hostnameProvider, regionConfigList, false, false, true, allowRedirects, SignOutUser);
                rtnResult = _authenticator?.TokenResult?.IsValid == true;
                if (rtnResult)
                {
                    hostnameProvider = await RefreshServer(userToken, regionConfigList);
                    if (hostnameProvider != null)
                    {
                        SignInStatus = NamedUserSignInStatus.SignedIn;
                    }
                    else
                    {
                        SignInStatus = NamedUserSignInStatus.Offline;
                    }

                    _hostnameProvider = hostnameProvider;

                    if (!startedOffline)
                    {
                        OnLogin?.Invoke(GetLatestToken, GetUserIdTokenAndAccessToken, hostnameProvider);
                    }

                    var hardwareID = GetHardwareId();
                    var version = UtilitiesFactory.Worker.GetBrand().DisplayVersion;
                    var revuLang = LocalizationUtil.GetCurrentUiLanguageTag();
                    var idToken = _authenticator.TokenResult?.IdToken;

                    // Always fetches the entitlement with the refreshed token, unlike Login, which
                    // skips the fetch for a valid seat.
                    var fetchEntitlementResult = await _entitlementService.FetchEntitlement(idToken, hardwareID, version, revuLang, GetEndpoints(hostnameProvider));
                    if (fetchEntitlementResult.IsOffline)
                    {
                        SetSignInStatusAndNotify(NamedUserSignInStatus.Offline);
                    }
                    if (fetchEntitlementResult.DisplayMessage)
                    {
                        Redline.Core.DoErrorMessage(fetchEntitlementResult.ErrorMessage);
                    }
                    if (!fetchEntitlementResult.Success && fetchEntitlementResult.IsOffline && _entitlementService.IsOfflineExpiration)
                    {
                        Redline.Core.DoErrorMessage(CoreLoc.Translated.ErrStrOfflineExpiration);
                        _entitlementService.DeleteEntitlement();
                    }

                    if (startedOffline && SignInStatus == NamedUserSignInStatus.SignedIn)
                    {
                        OnLogin?.Invoke(GetLatestToken, GetUserIdTokenAndAccessToken, hostnameProvider);
                    }
                }
            }
            catch (HttpRequestException ex)
            {
                _logger.Err(ex);
                if (pCanShowDisconnectedWarning)
                {
                    Redline.DoErrorMessageStatic(String.Format(CoreLoc.Translated.StrCouldntReachServer, EndPoint), null, false);
                }

                return false;
            }
            catch (Exception ex)
            {
                SetSignInStatusAndNotify(NamedUserSignInStatus.SignedOut);
                _logger.Err(ex);
                return false;
            }
            finally
            {
                if (SignInStatus == NamedUserSignInStatus.Processing)
                {
                    SetSignInStatusAndNotify(NamedUserSignInStatus.SignedOut);
                }

                _loginLock.Release();
            }

            return rtnResult;
        }

        /// <summary>
        /// Given to the entitlement refresh task so that each background refresh first renews the
        /// token and the server, then returns the ID token, which can be null. No sign-out callback
        /// is passed, and OnLogin is raised on the UI invoker because this may run off the UI
        /// thread.
        /// </summary>
        private async Task<string> GetIdTokenCallback()
        {
            IHostnameProvider hostnameProvider = null;
            var allowRedirects = WinPreferences.Keg.RevuSignInAllowRedirects;
            List<IRegionConfig> regionConfigList = await BuildRegionConfigList();
            var userToken = await _authenticator.GetUserTokenAndEmail(hostnameProvider, regionConfigList, true, false, true, allowRedirects, null);
            if (_authenticator?.TokenResult?.IsValid == true)
            {
                hostnameProvider = await RefreshServer(userToken, regionConfigList);
                if (hostnameProvider != null)
                {
                    SignInStatus = NamedUserSignInStatus.SignedIn;
                }
                else
                {
                    SignInStatus = NamedUserSignInStatus.Offline;
                }

                Redline.Core.GetInvoker().BeginInvoke(() =>
                {
                    OnLogin?.Invoke(GetLatestToken, GetUserIdTokenAndAccessToken, hostnameProvider);
                });
            }

            return _authenticator?.TokenResult?.IdToken;
        }

        /// <summary>
        /// Reads _hostnameProvider on every call, so the refresh task picks up a server that
        /// changed after it started.
        /// </summary>
        private EntitlementEndpoints GetEndPointsCallback()
        {
            return GetEndpoints(_hostnameProvider);
        }

        /// <summary>
        ///     Sets the sign in status and triggers the OnBeforeLoginLoadCachedUser callback
        /// </summary>
        private void SetSignInStatusAndNotify(NamedUserSignInStatus pStatus)
        {
            SignInStatus = pStatus;
            OnBeforeLoginLoadCachedUser?.Invoke();
        }

        /// <summary>
        /// Reads the environment claim from the ID token and marks the matching region as default,
        /// clearing the flag on every other region. The match is saved as the preferred region and
        /// its hostname provider is resolved. The field is returned, so with no token, no claim or
        /// no match the previous provider comes back, which may be null.
        /// </summary>
        private async Task<IHostnameProvider> RefreshServer(UserTokenResult userToken, List<IRegionConfig> regionConfigList)
        {
            if (userToken != null && userToken.IdToken != null)
            {
                // Read the server selection from the jwt token and set it into preferences.
                var environment = AuthenticatorHelper.ExtractUserNameFromJwtToken(userToken.IdToken, AuthenticatorHelper.CLAIMS_KEY_ENVIROMENT);
                if (environment != null)
                {
                    // Save this selection to be used next time you sign in and mark it as the default region
                    // to save the time finding the region. 
                    for (var fIdX = 0; fIdX < regionConfigList.Count; ++fIdX)
                    {
                        if (environment.Equals(regionConfigList[fIdX].TokenRegion))
                        {
                            WinPreferences.Keg.RevuSignInRegionDefault = environment;
                            _regionConfig = regionConfigList[fIdX];
                            _regionConfig.DefaultRegion = true;
                            _hostnameProvider = await _regionConfig.GetHostnameProvider();
                        }
                        else
                        {
                            regionConfigList[fIdX].DefaultRegion = false;
                        }
                    }
                }
            }

            return _hostnameProvider;
        }

        /// <summary>
        /// Opens the key read-only and returns null unless both the client id and the secret value
        /// are present.
        /// </summary>
        private static MirilixOpenIdAuthenticator.Settings ReadOpenIDSettings()
        {
            using (var studioKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mirilix Software\Revu\Studio", false))
            {
                string clientId = studioKey?.GetValue("OpenIDClientId")?.ToString();
                if (clientId == null)
                {
                    return null;
                }

                string secret = studioKey?.GetValue("OpenIDSecret")?.ToString();
                if (secret == null)
                {
                    return null;
                }

                return new MirilixOpenIdAuthenticator.Settings
                {
                    ClientId = clientId,
                    Secret = secret
                };
            }
        }

        private string GetBrowserDialogTitle()
        {
            return EndPoint;
        }

        private static string GetUserAgent()
        {
            var revuVersion = UtilitiesFactory.Worker.GetBrand().DisplayVersion;
            string revuUserAgent = "Mirilix-Revu/" + revuVersion;
            // Guarantees a dotted version; for example, a version of "21" becomes
            // "Mirilix-Revu/21.0".
            if (!revuUserAgent.Contains("."))
            {
                revuUserAgent += ".0";
            }

            return revuUserAgent + " Mirilix-SDK/1.0 Mirilix-Studio/2.0";
        }

        /// <summary>
        /// Sends Studio warnings and errors to the error report and every other level to extended
        /// debug output, without timestamps.
        /// </summary>
        private Action<StudioLogger.LogMessage> CreateLoggerAction()
        {
            return message =>
            {
                if (message.Level == Core.Utilities.Studio.Log.StudioLogLevels.Warning
                    || message.Level == Core.Utilities.Studio.Log.StudioLogLevels.Error)
                {
                    PDFUtil.Report.Err(null, message.ToStringNotimestamp());
                }
                else
                {
                    PDFUtil.Report.DebugExtended(nameof(StudioLogger), message.ToStringNotimestamp());
                }
            };
        }

        private async Task<IHostnameProvider> GetHostNameProvider(string serverUrl, bool pContainWebExceptions = false)
        {
            Uri discUrl = null;
            try
            {
                discUrl = new Uri(serverUrl.StartsWith("http", StringComparison.CurrentCultureIgnoreCase) ?
                    serverUrl : $"https://{serverUrl}");
                return await DiscoveryHostnameProviderAsync.CreateAsync(discUrl, null);
            }
            catch (Exception ex) when (ex.Contains<WebException>())
            {
                _logger.Err(nameof(NamedUserTokenCache), $"Unable to retrieve discovery information for the server {discUrl}, possible network connection issue", ex);
                if (pContainWebExceptions)
                {
                    //We're pinging all the regions so one being down shouldn't stop all others. This is an acceptable condition.
                    return null;
                }
                else
                {
                    throw;
                }
            }
            catch (Exception ex)
            {
                _logger.Err(nameof(NamedUserTokenCache), $"Unable to retrieve discovery information for the server {discUrl}", ex);
                throw;
            }
        }

        /// <summary>
        /// Failures in the broadcast are logged and swallowed, so an entitlement change never fails
        /// because another instance cannot be reached.
        /// </summary>
        private void SendMultiRevuUserRefresh()
        {
            try
            {
                Revu.MultiRevuManager?.Broadcast("RefreshUser", new Dictionary<string, string>());
            }
            catch (Exception ex)
            {
                _logger.Err(nameof(NamedUserTokenCache), "Error broadcasting to other instances of revu.", ex);
            }
        }

        #endregion

        #region Event Handlers

        private void EntitlementServiceOnEntitlementChanged(object sender, EventArgs e)
        {
            if (!_inMultiRevuRefresh)
            {
                SendMultiRevuUserRefresh();
            }
        }

        /// <summary>
        /// Only moves between SignedIn and Offline. SignedOut and Processing are left alone
        /// whatever the background refresh reports.
        /// </summary>
        private void EntitlementService_RefreshTaskResultChanged(object sender, FetchEntitlementResult pFetchEntitlementResult)
        {
            if (pFetchEntitlementResult.IsOffline && SignInStatus == NamedUserSignInStatus.SignedIn)
            {
                SetSignInStatusAndNotify(NamedUserSignInStatus.Offline);
            }
            else if (!pFetchEntitlementResult.IsOffline && SignInStatus == NamedUserSignInStatus.Offline)
            {
                SetSignInStatusAndNotify(NamedUserSignInStatus.SignedIn);
            }
        }

        /// <summary>
        /// Handed to OnLogin subscribers. It reads _authenticator and _hostnameProvider when it is
        /// called, not when it is handed over.
        /// </summary>
        private Task<string> GetLatestToken()
        {
            return _authenticator.GetUserIdToken(_hostnameProvider);
        }

        public Task<Tuple<string, string>> GetUserIdTokenAndAccessToken()
        {
            // Asks for a forced refresh when the token's ExpiresOn is at or before the NTP clock
            // moved ahead by the offset of 900, so a token close to expiry is renewed before it is
            // used.
            var forceRefresh = _authenticator.TokenResult.ExpiresOn <= NtpClock.UtcNowOffset(900);
            return _authenticator.GetUserIdTokenAndAccessToken(_hostnameProvider, forceRefresh);
        }
        #endregion
    }
}
