/*
 * Manages named-user sign-in for this Windows client. It builds the list of cloud regions, drives
 * an OpenID authenticator to get tokens, picks the hostname provider for the user's region, and
 * fetches or refreshes the seat entitlement. Login and LoginRefresh share one semaphore and move
 * SignInStatus through Processing to SignedIn, Offline or SignedOut, raising OnLogin and status
 * notifications as they go. Logout and SignOutUser release the seat before they tear down the
 * authenticator and the Studio connection. Entitlement service events feed back into SignInStatus
 * and into broadcasts to other running instances, which those instances handle in Refresh.
 */
using Mirilix.Core.Entitlement;
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Analytics;
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Core.Utilities.Client.Discovery.Models;
using Mirilix.Core.Utilities.Client.Discovery.Services;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Core.Utilities.Threading;
using static Mirilix.Core.Utilities.WebUtil;
using Mirilix.FeatureFlags.Core;
using Mirilix.Fonts;
using DradeZa;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.Model.PDF;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.ServerManagement;
using Mirilix.Windows.Chromium;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Windows.Dependencies;
using Mirilix.Windows.Tabs.Studio;
using Mirilix.Windows.User;
using Mirilix.Windows.User.LanguagePreferences;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Windows.UI.Controls;
using IHostnameProvider = Mirilix.Core.Utilities.Authenticators.IHostnameProvider;
using Mirilix.Framework.Dependencies;
using Mirilix.Redline;

namespace Mirilix.Windows.Support
{
	using Redline = Mirilix.Framework.Redline;
	using PDF = DradeZa;
	public partial class NamedUserTokenCache : INamedUserTokenCache
	{
		#region Constants

		/// <summary>
		/// Passed to LogUseAndPackage, which compares pCommand against these two values to choose
		/// the analytics event name.
		/// </summary>
		private const string SIGN_IN = "Sign In";
		private const string SIGN_OUT = "Sign Out";
		/// <summary>
		/// Cache location name handed to every MirilixOpenIdAuthenticator built by
		/// CreateAuthenticator, so a new authenticator instance can read the token cached by an
		/// earlier one.
		/// </summary>
		private const string LOGIN_CACHE_PATH = "NamedUser";

		#endregion

		#region Events

		/// <summary>
		/// Besides firing before a cached user is loaded, this event is raised by
		/// SetSignInStatusAndNotify, so subscribers also hear about every notified SignInStatus
		/// change.
		/// </summary>
		public event PDF.Handler OnBeforeLoginLoadCachedUser;

		/// <summary>
		/// Raised with token callbacks and the current hostname provider once a sign-in yields a
		/// valid token, or, when sign-in started offline, only after it comes back as SignedIn.
		/// </summary>
		public event HandlerOnLogin OnLogin;

		public event PDF.Handler OnLogOut;

		/// <summary>
		/// Awaited before any seat release; a false result stops both Logout and SignOutUser before
		/// they change any state.
		/// </summary>
		public event PDF.HandlerRetBoolAsync OnBeforeLogOut;

		#endregion

		#region Fields

		private ILogger _logger;
		private IEntitlementService _entitlementService;
		private IAuthenticatedStudioConnection _authConnection;

		private readonly AsyncLock _buildRegionLock = new AsyncLock();
		/// <summary>
		/// Serializes Login and LoginRefresh; both return false at once instead of queuing when the
		/// single slot is already taken.
		/// </summary>
		private SemaphoreSlim _loginLock = new SemaphoreSlim(1, 1);
		/// <summary>
		/// Keeps the background cloud feature flag reads from overlapping.
		/// </summary>
		private SemaphoreSlim _cloudFlagsLock = new SemaphoreSlim(1, 1);
		/// <summary>
		/// True only while Refresh runs, so entitlement changes caused by that refresh do not
		/// broadcast another RefreshUser to the other instances.
		/// </summary>
		private bool _inMultiRevuRefresh;
		private bool _gotCloudFlagsThisSession;
		private bool _gotPreloginCloudFlags;

		/// <summary>
		/// Awaited and cleared by WaitForLoginTask before GetAuthConnection builds a connection.
		/// </summary>
		private Task<bool> _loginTask;

		private MirilixOpenIdAuthenticator _authenticator;
		private IHostnameProvider _hostnameProvider;
		private IRegionConfig _regionConfig;
		/// <summary>
		/// Cached region list built by BuildRegionConfigList; null or empty means it still has to
		/// be built.
		/// </summary>
		private List<IRegionConfig> _regionConfigList;
		private StudioAccessType _studioAccess;

		#endregion

		#region Properties
		public NamedUserSignInStatus SignInStatus { get; private set; }

		public string Email
		{
			get
			{
				// Gives null, not a stale address, whenever there is no authenticator, no token
				// result or the token is not valid.
				return (_authenticator?.TokenResult?.IsValid ?? false)
					? _authenticator?.TokenResult?.Email
					: null;
			}
		}

		public string ServerName
		{
			get
			{
				// For example, region name "EU" while Offline yields "EU - " followed by the
				// translated offline text; with no region config, the translated unknown text is
				// used.
				return string.Concat(_regionConfig?.RegionName ?? CoreLoc.Translated.StrUnknown,
					SignInStatus == NamedUserSignInStatus.Offline ? $@" - {CoreLoc.Translated.StrOffline}" : "");
			}
		}

		public string EndPoint
		{
			// return the DefaultUrl from the hostname provider if available
			get { return ((_hostnameProvider as DiscoveryHostnameProviderAsync)?.DefaultUrl ?? APreferences.Keg.DefaultStudioUrl); }
		}

		public string CloudToolSetServerEndpoint
		{
			get
			{
				// Empty string when no discovery provider has been resolved yet.
				return ((_hostnameProvider as DiscoveryHostnameProviderAsync)?.CloudToolsetSyncServiceEndpoint ?? String.Empty);
			}
		}

		public string IdToken
		{
			// return the IdToken from the authenticator if available
			get { return (_authenticator?.TokenResult?.IdToken ?? String.Empty); }
		}

		public string AccessToken
		{
			// return the AccessToken from the authenticator if available
			get { return (_authenticator?.TokenResult?.AccessToken ?? String.Empty); }
		}

		public string AccountExternalId
		{
			// return the AccountExternalId from the entitlement service
			get { return _entitlementService.AccountExternalId; }
		}

		public string SalesforceId
		{
			// return the SalesforceId from the entitlement service
			get { return _entitlementService.SalesforceId; }
		}

		public StudioAccessType StudioAccess
		{
			get => _studioAccess;
			// Only an actual change does work; when Redline.Core exists it pushes the new access
			// to the Studio view model and dock tab and then refreshes features.
			set
			{
				if (value != _studioAccess)
				{
					_studioAccess = value;
					if (Redline.Core != null)
					{
						UpdateOrgAdminStudioAccess();
						Redline.Core.RefreshFeatures();
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// Starts SignedOut with no region list and subscribes to the entitlement service, so
		/// entitlement changes are broadcast to other instances and refresh-task results can toggle
		/// Offline and SignedIn.
		/// </summary>
		public NamedUserTokenCache(
			ILogger logger,
			IEntitlementService entitlementService)
		{
			SignInStatus = NamedUserSignInStatus.SignedOut;
			_inMultiRevuRefresh = false;
			_logger = logger;
			_regionConfigList = null;

			_entitlementService = entitlementService;
			_entitlementService.EntitlementChanged += EntitlementServiceOnEntitlementChanged;
			_entitlementService.RefreshTaskResultChanged += EntitlementService_RefreshTaskResultChanged;

			_gotCloudFlagsThisSession = false;
			_gotPreloginCloudFlags = false;
		}

		/// <summary>
		/// Reads the studio access claim from the current access token. The disabled value maps to
		/// OrgDisabled and the disallowed value to UserDisabled, while any other value, including a
		/// missing claim or token, leaves access Enabled.
		/// </summary>
		private void UpdateStudioAccess()
		{
			var newAccess = StudioAccessType.Enabled;
			var accessClaimValue = AuthenticatorHelper.ExtractFieldFromJwtToken(_authenticator?.TokenResult?.AccessToken, AuthenticatorHelper.CLAIMS_KEY_BB_STUDIO_ACCESS);
			switch (accessClaimValue)
			{
				case AuthenticatorHelper.ACCESS_DISABLED:
					newAccess = StudioAccessType.OrgDisabled;
					break;
				case AuthenticatorHelper.ACCESS_DISALLOWED:
					newAccess = StudioAccessType.UserDisabled;
					break;
			}
			StudioAccess = newAccess;
		}

		/// <summary>
		/// OrgDisabled disables, hides and closes the Studio tab; every other access level
		/// re-enables the feature only if it is currently disabled. UserDisabled therefore keeps
		/// the tab but still clears IsStudioOrgAdminEnabled on the Studio view model.
		/// </summary>
		private void UpdateOrgAdminStudioAccess()
		{
			var studioVM = StudioManager.Instance?.StudioViewModel;
			if (studioVM != null)
			{
				studioVM.IsStudioOrgAdminEnabled = StudioAccess == StudioAccessType.Enabled;
			}

			var studioTab = Redline.Core.DockTabs.FirstOrDefault(x => x.Key == "Studio");
			if (studioTab != null)
			{
				var studioFeature = Redline.Core.FeatureManager[studioTab.FeatureKey];
				if (studioFeature != null)
				{
					if (StudioAccess == StudioAccessType.OrgDisabled && studioFeature.Enabled)
					{
						studioFeature.Enabled = false;
						studioFeature.Visible = false;
						studioTab.GetDockTab()?.HideTab();
					}
					else if (StudioAccess != StudioAccessType.OrgDisabled && studioFeature.Enabled == false)
					{
						studioFeature.Enabled = true;
						studioFeature.Visible = true;
					}
				}
			}

			// Unsubscribing before subscribing keeps exactly one handler attached no matter how
			// often access is updated.
			Revu.Application.ProfileManager.ActiveProfileChanged -= ProfileManager_ActiveProfileChanged;
			Revu.Application.ProfileManager.ActiveProfileChanged += ProfileManager_ActiveProfileChanged;
		}

		/// <summary>
		/// A profile switch can show the Studio tab again, so it is hidden once more while the
		/// organization has Studio disabled.
		/// </summary>
		private void ProfileManager_ActiveProfileChanged(object sender, EventArgs e)
		{
			var studioTab = Redline.Core.DockTabs.FirstOrDefault(x => x.Key == "Studio");
			if ((studioTab != null) && (StudioAccess == StudioAccessType.OrgDisabled))
			{
				studioTab.GetDockTab()?.HideTab();
			}
		}

		/// <summary>
		/// Runs UpdateStudioAccess through the Redline.Core invoker; if Redline.Core is null,
		/// nothing happens.
		/// </summary>
		private void OnTokenRefresh()
		{
			Redline.Core?.GetInvoker().BeginInvoke(() => UpdateStudioAccess());
		}


		/// <summary>
		/// A null provider gives an EntitlementEndpoints whose three endpoints are all null.
		/// </summary>
		private static EntitlementEndpoints GetEndpoints(
			IHostnameProvider hostnameProvider)
		{
			return new EntitlementEndpoints
			{
				AcquireSeat = hostnameProvider?.AcquireSeatEndpointV2,
				ReleaseSeat = hostnameProvider?.ReleaseSeatEndpointV2,
				PublicKeyEndpoint = hostnameProvider?.PublicKeyEndpoint
			};
		}


		/// <summary>
		/// Returns true only when the seat was released, or when the package is "Unpaid" or "None"
		/// and there is no paid seat to keep. In that case it clears the entitlement and token
		/// cache, drops the authenticator and connection, records the sign-out and signals the
		/// entitlement change.
		/// </summary>
		public async Task<bool> Logout()
		{
			var canLogout = true;
			if (OnBeforeLogOut != null)
			{
				canLogout = await OnBeforeLogOut();
			}

			if (!canLogout)
			{
				return false;
			}

			// The entitlement change is held back here and raised at the end, so listeners see the
			// fully cleared sign-in state.
			var releaseSeatResult = await _entitlementService.ReleaseSeat(pNotifyEntitlementChanged: false);
			if (releaseSeatResult.Success || _entitlementService.ProductPackageName?.Equals("Unpaid") == true || _entitlementService.ProductPackageName?.Equals("None") == true)
			{
				_entitlementService.DeleteEntitlement(true);

				if (_authenticator != null)
				{
					await _authenticator.Logout(true);
					_authenticator = null;
				}

				if (_authConnection != null)
				{
					_authConnection.Disconnect();
					_authConnection = null;
				}

				SignInStatus = NamedUserSignInStatus.SignedOut;
				OnLogOut?.Invoke();

				LogUseAndPackage(SIGN_OUT);

				_entitlementService.RaiseEntitlementChanged();
				return true;
			}

			// A failed release caused by no connectivity keeps the user signed in but marks the
			// session Offline, with notification, once.
			if (releaseSeatResult.IsOffline && SignInStatus != NamedUserSignInStatus.Offline)
			{
				SetSignInStatusAndNotify(NamedUserSignInStatus.Offline);
			}
			return false;
		}

		/// <summary>
		/// Makes sure an authenticator exists, signs out, then forces an interactive prompt. The
		/// prompt runs whether or not Logout succeeded, and the result is that of the new sign-in.
		/// </summary>
		public async Task<LoadCacheOrLogInResult> LogoutAndPrompt()
		{
			if (_authenticator == null)
			{
				_authenticator = CreateAuthenticator();
			}

			await Logout();
			return await LoadCacheOrLogIn(pForcePrompt: true, pWaitForCompletion: true, pCanShowDisconnectedWarning: false);
		}

		/// <summary>
		/// Waits for any pending login task and builds the Studio connection the first time it is
		/// asked for. Prompting is allowed here, and the result is null if building the connection
		/// failed.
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
				// Reuses existing state where it can: the discovery provider for EndPoint and the
				// authenticator are created only if missing.
				_hostnameProvider = _hostnameProvider ?? await GetHostNameProvider(EndPoint);
				_authenticator = _authenticator ?? CreateAuthenticator();

				var prevUser = Email;
				string currentTokenUser = null;
				bool hadPreviousUser = !string.IsNullOrEmpty(prevUser);
				bool currentTokenIsValid = false;
				// Loading the cached token replaces the authenticator's token result, so Email
				// read before and after this call compares this instance's user with the one the
				// primary instance saved.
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
					// Reached when a valid cached user appears where there was none, or when both
					// users are known and differ ignoring case. For example, "a@x" before and
					// "A@X" after is treated as the same user and nothing is reloaded.
					_entitlementService.Reload();
					var regionConfigList = await BuildRegionConfigList();

					await RefreshServer(_authenticator.TokenResult, regionConfigList);
					var hardwareID = GetHardwareId();
					var idToken = _authenticator.TokenResult?.IdToken;
					var version = UtilitiesFactory.Worker.GetBrand().DisplayVersion;
					var revuLang = LocalizationUtil.GetCurrentUiLanguageTag();

					// A new entitlement is fetched only when the reloaded one fails validation or
					// holds no seat; otherwise the reloaded entitlement is kept.
					if (!_entitlementService.ValidateEntitlements() || !_entitlementService.IsSeatAquired)
					{
						var endpoints = GetEndpoints(_hostnameProvider);
						var refreshResult = await _entitlementService.RefetchOnUpdate(_authenticator.TokenResult?.AccessToken, idToken, hardwareID, version, revuLang, endpoints, UtilitiesFactory.Worker.GetHttpClientFactory().Create);
						if (refreshResult.DisplayMessage)
						{
							Redline.Core.DoErrorMessage(refreshResult.ErrorMessage);
						}
					}

					OnLogin?.Invoke(GetLatestToken, GetUserIdTokenAndAccessToken, _hostnameProvider);
					// The periodic refresh task starts only when the UI core exists and the
					// entitlement is valid; it gets its tokens and endpoints through the callbacks
					// on this class.
					if (Redline.Core != null && _entitlementService.ValidateEntitlements())
					{
						_entitlementService.StartRefreshEntitlementTask(
							GetAccessTokenAndIdTokenCallback,
							hardwareID,
							version,
							revuLang,
							Redline.Core.GetInvoker().Invoke<Task>,
							GetEndPointsCallback,
							UtilitiesFactory.Worker.GetHttpClientFactory().Create);
					}
				}
				else if (hadPreviousUser && !currentTokenIsValid)
				{
					// The cached token is gone or invalid, so the user is signed out here with the
					// authenticator cleared but the token cache kept.
					await SignOutUser(true, false);
				}
			}
			finally
			{
				_inMultiRevuRefresh = false;
			}
		}

		/// <summary>
		/// Unlike Logout, this proceeds whenever no seat is held. It sets SignInStatus to SignedOut
		/// unless a sign-in is in progress, records no analytics, and keeps the authenticator unless
		/// pClearAuthenticator is set.
		/// </summary>
		private async Task SignOutUser(bool pClearAuthenticator, bool pClearCache)
		{
			var canLogout = true;
			if (OnBeforeLogOut != null)
			{
				canLogout = await OnBeforeLogOut();
			}

			if (!canLogout)
			{
				return;
			}

			var releaseSeatResult = await _entitlementService.ReleaseSeat(false);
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

				// A sign-in that calls back here before taking the new user keeps its Processing
				// status.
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

		/// <summary>
		/// Returns Success false without signing in while the EULA is not accepted. After a
		/// successful sign-in it records analytics, and if the session is Offline with the
		/// subscription at zero days or less, it deletes the entitlement. Failures and exceptions
		/// fall through, drop an expired entitlement, and report the current expiration.
		/// </summary>
		public async Task<LoadCacheOrLogInResult> LoadCacheOrLogIn(bool pForcePrompt, bool pWaitForCompletion, bool pCanShowDisconnectedWarning)
		{
			try
			{
				if (Revu.Application?.EulaManager != null &&
					!Revu.Application.EulaManager.EulaAlreadyAccepted)
				{
					return new LoadCacheOrLogInResult { Success = false, ExpirationResult = _entitlementService.SubscriptionExpiration() };
				}

				var isLoggedIn = await Login(pForcePrompt, pCanShowDisconnectedWarning);
				if (isLoggedIn)
				{
					LogUseAndPackage(SIGN_IN);
					var expirationResult = _entitlementService.SubscriptionExpiration();
					// Only an offline session deletes a lapsed entitlement here; online, the
					// freshly fetched entitlement is kept.
					if (expirationResult.NumberOfDays <= 0 && SignInStatus == NamedUserSignInStatus.Offline)
					{
						_entitlementService.DeleteEntitlement(true);
					}
					return new LoadCacheOrLogInResult { Success = true, ExpirationResult = expirationResult };
				}
			}
			catch (Exception e)
			{
				// Exceptions are swallowed after their type is sent with the sign-in analytics
				// event, so callers only see Success false.
				LogUseAndPackage(SIGN_IN, e);
				_logger.Err(e);
			}
			_entitlementService.DeleteEntitlementIfExpired();
			return new LoadCacheOrLogInResult { Success = false, ExpirationResult = _entitlementService.SubscriptionExpiration() };
		}

		/// <summary>
		/// Gives null when there is no service or at least eight days remain. Below that, it picks
		/// trial or subscription text. For example, a trial at 1.5 days gets the one-day text, at
		/// 5.3 days the formatted text with 5, and at 0 or less sets pIsTrialExpired. A
		/// subscription follows the same ranges and sets pIsSubscriptionExpired.
		/// </summary>
		public string GetExpirationMessage(out bool pIsTrialExpired, out bool pIsSubscriptionExpired)
		{
			pIsSubscriptionExpired = false;
			pIsTrialExpired = false;
			if (_entitlementService == null)
			{
				return null;
			}

			var expiration = _entitlementService.SubscriptionExpiration();
			if (expiration.NumberOfDays >= 8)
			{
				return null;
			}

			// Fractional days are truncated and negatives clamped to 0 before formatting.
			var intDays = (int)Math.Max(expiration.NumberOfDays, 0);
			if (expiration.IsTrial && expiration.NumberOfDays >= 1 && expiration.NumberOfDays < 2)
			{
				return CoreLoc.Translated.StrWarnTrialExpirationOneDay;
			}
			else if (expiration.IsTrial && expiration.NumberOfDays > 0)
			{
				return string.Format(CoreLoc.Translated.StrWarnTrialExpiration, intDays);
			}
			else if (expiration.IsTrial)
			{
				pIsTrialExpired = true;
				return $@"{CoreLoc.Translated.StrTrialExpiredPleaseSubscribe}";
			}
			else if (expiration.NumberOfDays >= 1 && expiration.NumberOfDays < 2)
			{
				return CoreLoc.Translated.StrWarnSubscriptionExpirationOneDay;
			}
			else if (expiration.NumberOfDays > 0)
			{
				return string.Format(CoreLoc.Translated.StrWarnSubscriptionExpiration, intDays);
			}
			else
			{
				pIsSubscriptionExpired = true;
				return $@"{CoreLoc.Translated.StrSubscriptionExpiredPleaseSubscribe}";
			}
		}

		/// <summary>
		/// Always writes the log line. An analytics event is sent only for sign-in and sign-out;
		/// sign-in also reports the package, the WebView version (or "False" when WebView sign-in
		/// is off), the default token region and whether proxy credentials differ from the
		/// defaults.
		/// </summary>
		private void LogUseAndPackage(string pCommand, Exception pException = null)
		{
			_logger.Log($"Mirilix Named User - {pCommand}", $"User: {(string.IsNullOrEmpty(Email) ? "not signed in" : Email)} |+|  Entitlement: {_entitlementService?.ProductPackageName ?? "none"}");

			string trackingString = null;
			if (pCommand == SIGN_IN)
			{
				trackingString = "SignIn";
			}
			else if (pCommand == SIGN_OUT)
			{
				trackingString = "SignOut";
			}

			if (trackingString != null)
			{
				var dict = new List<KeyValuePair<string, string>>
				{
					new KeyValuePair<string, string>("evName", trackingString),
				};
				if (pCommand == SIGN_IN)
				{
					var verStatus = BrowserManager.TryGetWebViewRuntimeVersion(out var version, out var exception);
					var signInEnabled = FormRedline.IsWebViewSignInEnabled ? version : false.ToString();
					var proxyCreds = Proxy.Credentials != CredentialCache.DefaultCredentials;
					var region = "none";
					// Stays "none" when no regions are built; with regions but no default region
					// the value becomes null.
					if (_regionConfigList != null && _regionConfigList.Count > 0)
					{
						region = _regionConfigList.FirstOrDefault(x => x.DefaultRegion)?.TokenRegion;
					}
					dict.Add(new KeyValuePair<string, string>("package", _entitlementService?.ProductPackageName));
					dict.Add(new KeyValuePair<string, string>("webview", signInEnabled));
					dict.Add(new KeyValuePair<string, string>("region", region));
					dict.Add(new KeyValuePair<string, string>("proxy", proxyCreds.ToString()));
				}
				if (pException != null)
				{
					dict.Add(new KeyValuePair<string, string>("exception", pException.GetType().Name));
				}

				UtilitiesFactory.Worker.GetAnalytics().EventTrack(AnalyticsCategory.SubscriptionServices, dict);
			}
		}

		/// <summary>
		/// Authenticates a Studio connection with OpenId credentials and the current authenticator
		/// and stores it in _authConnection. Any exception is logged and returns false, leaving the
		/// field as it was.
		/// </summary>
		private async Task<bool> InitializeConnection(bool noPrompt)
		{
			try
			{
				var Logger = new StudioLogger(CreateLoggerAction(), UtilitiesFactory.Worker.GetAnalytics(), "");
				var credentialType = StudioCredentialType.OpenId;
				var endpoint = new StudioEndpoint(EndPoint);
				// Discovery is resolved again from EndPoint here, and unlike region lookups web
				// errors are not contained, so an unreachable server ends in the catch below.
				var hostnameProvider = (Mirilix.Studio.Client.SDK.IHostnameProvider)await GetHostNameProvider(EndPoint);

				var behaviors = new DefaultStudioApplicationBehaviors(new StudioDialogService(Redline.Core, null, Logger), Redline.Core?.GetInvoker())
				{
					BBAuthenticator = _authenticator,
					HasInputValidation = true,
					UseHierarchicalPathFix = true,
					StudioSettings = APreferences.Keg
				};

				var userAgent = GetUserAgent();
				_authConnection = await new StudioAuthenticator(Logger, endpoint, userAgent, behaviors, hostnameProvider)
					.Authenticate(credentialType, noPrompt, false);
			}
			catch (Exception e)
			{
				_logger.Err(e);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Each call makes a new authenticator. Sharing LOGIN_CACHE_PATH is what lets the new
		/// instance find a previously cached token. The settings are null when the registry has no
		/// client id or secret.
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
		/// Hashes the ASCII bytes with SHA-256 and encodes them as Base64, so the result is always
		/// 44 characters. Non-ASCII characters become '?' before hashing, and a null input makes
		/// GetBytes throw ArgumentNullException.
		/// </summary>
		public static string HashString(string toEncrypt)
		{
			byte[] bytes = Encoding.ASCII.GetBytes(toEncrypt);
			var sha256 = new SHA256Managed();
			bytes = sha256.ComputeHash(bytes);
			return Convert.ToBase64String(bytes);
		}

		/// <summary>
		/// Tries the motherboard serial first, treating empty or "None" as missing. It then falls
		/// back to the current account's domain SID, and last to the analytics user id from the
		/// registry. Only the hash of the chosen value is returned.
		/// </summary>
		public static string GetHardwareId()
		{
			var serialNumber = MotherboardInfo.SerialNumber;
			if (string.IsNullOrEmpty(serialNumber) ||
				String.Compare(serialNumber, "None", StringComparison.OrdinalIgnoreCase) == 0)
			{
				serialNumber = WindowsIdentity.GetCurrent().User?.AccountDomainSid?.ToString();
				if (string.IsNullOrEmpty(serialNumber))
				{
					serialNumber = new WinAnalyticsRegistryHelper(
						"HKEY_LOCAL_MACHINE\\Software\\Mirilix Software\\",
						"HKEY_CURRENT_USER\\Software\\Mirilix Software\\", new BBRegistry()).AnalyticsUserId;
				}
			}
			return NamedUserTokenCache.HashString(serialNumber);
		}

		/// <summary>
		/// Double-checked lock: the unlocked check skips the lock once a non-empty list is cached,
		/// and the second check stops a waiting caller from rebuilding it. An empty mapping is
		/// stored but still counts as unbuilt, so it is fetched again next time.
		/// </summary>
		private async Task<List<IRegionConfig>> BuildRegionConfigList()
		{
			if (_regionConfigList != null && _regionConfigList.Count > 0)
			{
				return _regionConfigList;
			}

			using (await _buildRegionLock.LockAsync())
			{
				if (_regionConfigList != null && _regionConfigList.Count > 0)
				{
					return _regionConfigList;
				}

				CloudRegionMappings cloudRegionMappings = await UtilitiesFactory.Worker.GetGlobalDiscoveryService().GetCloudRegionMappings();
				// A region saved by RefreshServer after an earlier sign-in takes precedence over
				// any guess from the culture.
				string defaultTokenRegion = WinPreferences.Keg.RevuSignInRegionDefault ?? string.Empty;
				if (string.IsNullOrEmpty(defaultTokenRegion))
				{
					var userCulture = Thread.CurrentThread.CurrentCulture;
					var regionInfo = new RegionInfo(userCulture.Name);
					var region = regionInfo.TwoLetterISORegionName;
					_logger.Debug("NamedUserTokenCache", $"Based on user's culture {userCulture.Name} attempting to guess preferred server for {userCulture.TwoLetterISOLanguageName}");
					//Set the start server based on either region or country
					if ((cloudRegionMappings.CountryToRegionMapping.TryGetValue(region, out string cloudRegion) &&
						cloudRegionMappings.CloudRegions.TryGetValue(cloudRegion, out CloudRegion cloudRegionInfo)) ||
						(cloudRegionMappings.CountryToRegionMapping.TryGetValue("Default", out cloudRegion) &&
						cloudRegionMappings.CloudRegions.TryGetValue(cloudRegion, out cloudRegionInfo)))
					{
						defaultTokenRegion = cloudRegionInfo.TokenRegion;
					}
				}
				var regionConfigList = new List<IRegionConfig>();

				// The authenticator is created here if missing, even though the list itself does
				// not use it.
				if (_authenticator == null)
				{
					_authenticator = CreateAuthenticator();
				}

				// Can't do this from the constructor because we need to download the cloud region mappings and we can't await inside of a constructor
				foreach (var cloudRegionKv in cloudRegionMappings.CloudRegions)
				{
					// Each region resolves its hostname provider lazily with web exceptions
					// contained, so an unreachable region gives a null provider instead of an
					// exception.
					var regionConfig = new RegionConfig(cloudRegionKv.Value, () => { return GetHostNameProvider(cloudRegionKv.Value.DiscoveryAddress, true); });
					regionConfig.DefaultRegion = string.Equals(regionConfig.TokenRegion, defaultTokenRegion);
					regionConfigList.Add(regionConfig);
					
				}
				_regionConfigList = regionConfigList;
			}
			return _regionConfigList;
		}

		/// <summary>
		/// Creates a fresh authenticator, loads the cached token if no user is known, then asks it
		/// for a token, prompting if forced. It resolves the user's region and fetches the
		/// entitlement when needed. It returns false immediately while another sign-in holds the
		/// lock, and the finally block turns any leftover Processing status into SignedOut.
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
				var startedOffline = SignInStatus == NamedUserSignInStatus.Offline;

				_authenticator = CreateAuthenticator();
				UserTokenResult userToken = null;

				if (Email == null)
				{
					userToken = _authenticator.GetCachedUserToken();
				}

				// Processing also tells SignOutUser, which the authenticator may call back during
				// sign-in, to keep this status instead of setting SignedOut.
				SignInStatus = NamedUserSignInStatus.Processing;
				OnBeforeLoginLoadCachedUser?.Invoke();

				IHostnameProvider hostnameProvider = null;
				var allowRedirects = WinPreferences.Keg.RevuSignInAllowRedirects;
				List<IRegionConfig>  regionConfigList = await BuildRegionConfigList();

				// With no regions the warning is shown and sign-in stops; without the warning flag
				// it continues with an empty list.
				if ((regionConfigList?.Count ?? 0) == 0 && pCanShowDisconnectedWarning)
				{
					Redline.DoErrorMessageStatic(String.Format(CoreLoc.Translated.StrCouldntReachServer, EndPoint), null, false);
					return false;
				}

				// hostnameProvider is still null here, so the authenticator picks the server from
				// the region list; SignOutUser is passed for the authenticator to call when it
				// needs to sign out the cached user.
				userToken = await _authenticator.GetUserTokenAndEmail(hostnameProvider, regionConfigList, false, pForcePrompt, true, allowRedirects, SignOutUser);
				rtnResult = _authenticator?.TokenResult?.IsValid == true;
				if (rtnResult)
				{
					// A null provider means the token's region could not be resolved, and the
					// session is treated as Offline.
					hostnameProvider = await RefreshServer(userToken, regionConfigList);
					if (hostnameProvider != null)
					{
						SignInStatus = NamedUserSignInStatus.SignedIn;
					}
					else
					{
						SignInStatus = NamedUserSignInStatus.Offline;
					}

					// A session that began offline waits until the entitlement fetch shows it is
					// back online before raising OnLogin.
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

					// The entitlement is fetched when it is invalid, has no seat, or sign-in
					// started offline; otherwise the cached one is announced as changed.
					if (!_entitlementService.ValidateEntitlements() || !_entitlementService.IsSeatAquired || startedOffline)
					{
						var idToken = _authenticator.TokenResult?.IdToken;
						var fetchEntitlementResult = await _entitlementService.FetchEntitlement(_authenticator.TokenResult?.AccessToken, idToken, hardwareID, version, revuLang, GetEndpoints(hostnameProvider), UtilitiesFactory.Worker.GetHttpClientFactory().Create);
						if (fetchEntitlementResult.IsOffline)
						{
							SetSignInStatusAndNotify(NamedUserSignInStatus.Offline);
						}
						if (fetchEntitlementResult.DisplayMessage)
						{
							Redline.Core.DoErrorMessage(fetchEntitlementResult.ErrorMessage);
						}
						// An offline failure with an expired offline allowance reports the error
						// and removes the entitlement completely.
						if (!fetchEntitlementResult.Success && fetchEntitlementResult.IsOffline && _entitlementService.IsOfflineExpiration)
						{
							Redline.Core.DoErrorMessage(CoreLoc.Translated.ErrStrOfflineExpiration);
							_entitlementService.DeleteEntitlement(true);
						}
					}
					else
					{
						_entitlementService.RaiseEntitlementChanged();
					}

					if (startedOffline && SignInStatus == NamedUserSignInStatus.SignedIn)
					{
						OnLogin?.Invoke(GetLatestToken, GetUserIdTokenAndAccessToken, hostnameProvider);
					}

					// Starts periodic entitlement refresh only when the UI core exists and the
					// entitlement now validates.
					if (Redline.Core != null && _entitlementService.ValidateEntitlements())
					{
						_entitlementService.StartRefreshEntitlementTask(
							GetAccessTokenAndIdTokenCallback,
							hardwareID,
							version,
							revuLang,
							Redline.Core.GetInvoker().Invoke<Task>,
							GetEndPointsCallback,
							UtilitiesFactory.Worker.GetHttpClientFactory().Create);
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
				// Covers the early return for missing regions and an invalid token, so Processing
				// never survives a sign-in attempt.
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
			bool rtnResult = false;
			if (_loginLock.CurrentCount == 0)
			{
				return false;
			}

			await _loginLock.WaitAsync();

			try
			{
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

					// Stored so GetEndPointsCallback and the token callbacks use the newly
					// resolved server.
					_hostnameProvider = hostnameProvider;

					if (!startedOffline)
					{
						OnLogin?.Invoke(GetLatestToken, GetUserIdTokenAndAccessToken, hostnameProvider);
					}

					var hardwareID = GetHardwareId();
					var version = UtilitiesFactory.Worker.GetBrand().DisplayVersion;
					var revuLang = LocalizationUtil.GetCurrentUiLanguageTag();
					var idToken = _authenticator.TokenResult?.IdToken;

					var fetchEntitlementResult = await _entitlementService.FetchEntitlement(_authenticator.TokenResult?.AccessToken, idToken, hardwareID, version, revuLang, GetEndpoints(hostnameProvider), UtilitiesFactory.Worker.GetHttpClientFactory().Create);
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
						_entitlementService.DeleteEntitlement(true);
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
		/// Builds a feature-flag user context: the hardware id before sign-in, or the id from the
		/// id token with the access token as fallback. The organization id is added, and email and
		/// name only for addresses in the listed domains. The flags are then read on a background
		/// task.
		/// </summary>
		private void CheckLaunchDarklyFlags(UserTokenResult pUserToken = null)
		{
			try
			{
				Dictionary<string, string> userContext = null;
				if (pUserToken == null)
				{
					var hwid = GetHardwareId();
					userContext = new Dictionary<string, string>
						{
							{ "key", hwid }
						};
				}
				else
				{
					var legacyId = AuthenticatorHelper.ExtractMirilixIdFromJwtToken(pUserToken?.IdToken);
					if (string.IsNullOrEmpty(legacyId))
					{
						legacyId = AuthenticatorHelper.ExtractMirilixIdFromJwtToken(pUserToken?.AccessToken);
					}
					if (!string.IsNullOrEmpty(legacyId))
					{
						userContext = new Dictionary<string, string>
					{
						{ "key", legacyId }
					};

						var orgId = _entitlementService?.AccountExternalId;
						if (!string.IsNullOrEmpty(orgId))
						{
							userContext.Add("organizationId", orgId);
						}

						var email = AuthenticatorHelper.ExtractFieldFromJwtToken(pUserToken.IdToken, AuthenticatorHelper.CLAIMS_KEY_EMAIL);
						if (email != null && (email.EndsWith("@vendor.example", StringComparison.InvariantCultureIgnoreCase) ||
												email.EndsWith("@staff.vendor.example", StringComparison.InvariantCultureIgnoreCase) ||
												email.EndsWith("@group-bg.example", StringComparison.InvariantCultureIgnoreCase) ||
												email.EndsWith("@group.example", StringComparison.InvariantCultureIgnoreCase)))
						{
							userContext.Add("email", email);

							var name = AuthenticatorHelper.ExtractFieldFromJwtToken(pUserToken.IdToken, AuthenticatorHelper.CLAIMS_KEY_NAME);
							if (!string.IsNullOrEmpty(name))
							{
								userContext.Add("name", name);
							}
						}
					}
				}

				// Without a usable id there is no context, so it logs and returns without reading
				// flags.
				if (userContext != null)
				{
					string webView2Version = "0.0.0.0";
					if(BrowserManager.TryGetWebViewRuntimeVersion(out string ver, out Exception _))
                    {
						webView2Version = ver;
                    }
					userContext.Add("webViewVersion", webView2Version);
				}
				else
				{
					_logger.Debug("NamedUserTokenCache.CheckLDFlags", "Unable to set userContext");
					return;
				}

				var environment = ReleaseEnvironmentEnum.Production;

				// Development wins over QA, and QA over staging; with none of these preferences
				// set, production is used.
				if (APreferences.Keg.UseDevGDS)
				{
					environment = ReleaseEnvironmentEnum.Development;
				}
				else if (APreferences.Keg.UseQaGDS)
				{
					environment = ReleaseEnvironmentEnum.Test;
				}
				else if (APreferences.Keg.UseStageGDS)
				{
					environment = ReleaseEnvironmentEnum.Staging;
				}

				// Runs on a thread-pool thread without awaiting. The outer catch only covers
				// building the context, and the semaphore keeps reads one at a time, recording
				// success separately for pre-login and signed-in reads.
				_ = Task.Run(() =>
				{
					try
					{
						_cloudFlagsLock.Wait();
						if (FeatureFlagsCollection.GetCloudFeatureFlags(userContext, environment, PDFUtil.Report))
						{
							PDFUtil.Report.Debug("Successful read of LD flags.");
							if (pUserToken == null)
							{
								_gotPreloginCloudFlags = true;
							}
							else
							{
								_gotCloudFlagsThisSession = true;
							}
						}
					}
					finally
					{
						_cloudFlagsLock.Release();
					}
				});
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err("NamedUserTokenCache.CheckLDFlags", e);
			}
		}

		/// <summary>
		/// Callback for the entitlement refresh task. It gets a token without prompting and moves
		/// SignInStatus between SignedIn and Offline without notifying; OnLogin is queued on the UI
		/// invoker. The tuple holds the access token then the id token, and either may be null.
		/// </summary>
		private async Task<Tuple<string, string>> GetAccessTokenAndIdTokenCallback()
		{
			IHostnameProvider hostnameProvider = null;
			var allowRedirects = WinPreferences.Keg.RevuSignInAllowRedirects;

			var regionConfigList = await BuildRegionConfigList();
			var tokenResult = await _authenticator.GetUserTokenAndEmail(hostnameProvider, regionConfigList, true, false, true, allowRedirects, null, false, false, false);
			if (_authenticator?.TokenResult?.IsValid == true)
			{
				hostnameProvider = await RefreshServer(tokenResult, regionConfigList);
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

			return new Tuple<string, string>(_authenticator?.TokenResult?.AccessToken, _authenticator?.TokenResult?.IdToken);
		}

		/// <summary>
		/// Reads _hostnameProvider at call time, so the refresh task follows any server change made
		/// by a later sign-in.
		/// </summary>
		private EntitlementEndpoints GetEndPointsCallback()
		{
			return GetEndpoints(_hostnameProvider);
		}

		/// <summary>
		/// Direct assignments to SignInStatus elsewhere do not notify; use this when subscribers
		/// must react to the change.
		/// </summary>
		private void SetSignInStatusAndNotify(NamedUserSignInStatus pStatus)
		{
			SignInStatus = pStatus;
			OnBeforeLoginLoadCachedUser?.Invoke();
		}

		/// <summary>
		/// Reads the environment claim from the id token. It marks the matching region default,
		/// saves it as the preferred region, and switches _hostnameProvider to it, clearing the
		/// flag on every other region. With no token, no claim or no match, the previous provider,
		/// possibly null, is returned unchanged.
		/// </summary>
		private async Task<IHostnameProvider> RefreshServer(UserTokenResult userToken, List<IRegionConfig> regionConfigList)
		{ 
			// Find the defult server and set the _hostnameProvider to it
			if (userToken != null && userToken.IdToken != null)
			{
				var environment = AuthenticatorHelper.ExtractFieldFromJwtToken(userToken.IdToken, AuthenticatorHelper.CLAIMS_KEY_ENVIROMENT);
				if (environment != null)
				{
					foreach (var region in regionConfigList)
					{
						if (environment.Equals(region.TokenRegion))
						{
							WinPreferences.Keg.RevuSignInRegionDefault = environment;
							_regionConfig = region;
							_regionConfig.DefaultRegion = true;
							_hostnameProvider = await _regionConfig.GetHostnameProvider();
						}
						else
						{
							region.DefaultRegion = false;
						}
					}
				}
			}
			return _hostnameProvider;
		}

		/// <summary>
		/// Both values come from the local-machine registry key; if either is missing the result is
		/// null.
		/// </summary>
		private static AAuthenticator.Settings ReadOpenIDSettings()
		{
			var localMachineKey = Registry.LocalMachine;
			using (var mirilixKey = localMachineKey.OpenSubKey("SOFTWARE\\Mirilix Software\\Revu\\Studio", false))
			{
				var clientIdentifier = mirilixKey?.GetValue("OpenIDClientId")?.ToString();
				if (clientIdentifier == null)
				{
					return null;
				}
				var clientSecret = mirilixKey?.GetValue("OpenIDSecret")?.ToString();
				if (clientSecret == null)
				{
					return null;
				}

				return new AAuthenticator.Settings
				{
					ClientId = clientIdentifier,
					Secret = clientSecret
				};
			}
		}

		private string GetBrowserDialogTitle()
		{
			return this.EndPoint;
		}

		private static string GetUserAgent()
		{
			var version = UtilitiesFactory.Worker.GetBrand().DisplayVersion;
			var userAgent = "Mirilix-Revu/" + version;
			// For example, version "21" gives "Mirilix-Revu/21.0 Mirilix-SDK/1.0
			// Mirilix-Studio/2.0".
			if (!userAgent.Contains(@"."))
			{
				userAgent += ".0";
			}
			userAgent += " Mirilix-SDK/1.0 Mirilix-Studio/2.0";
			return userAgent;
		}

		/// <summary>
		/// Error and fatal Studio messages go to the error report with no exception attached; all
		/// other levels are written as extended debug output.
		/// </summary>
		private Action<StudioLogger.LogMessage> CreateLoggerAction()
		{
			return message =>
			{
				// Error is 3 and Critical is 4
				if (message.Level == StudioLogLevels.Error || message.Level == StudioLogLevels.Fatal)
				{
					PDFUtil.Report.Err((Exception)null, message.ToStringNotimestamp());
				}
				else
				{
					PDFUtil.Report.DebugExtended("StudioLogger", message.ToStringNotimestamp());
				}
			};
		}

		private async Task<IHostnameProvider> GetHostNameProvider(string serverUrl, bool pContainWebExceptions = false)
		{
			Uri discUrl = null;
			try
			{
				discUrl = new Uri(serverUrl.StartsWith("http", StringComparison.CurrentCultureIgnoreCase) ? serverUrl : $"https://{serverUrl}");
				return await DiscoveryHostnameProviderAsync.CreateAsync(discUrl);
			}
			catch (Exception e) when (e.Contains<WebException>())
			{
				_logger.Err(nameof(NamedUserTokenCache), $"Unable to retrieve discovery information for the server {discUrl}, possible network connection issue", e);
				if (!pContainWebExceptions)
				{
					throw;
				}
			}
			catch (Exception e)
			{
				_logger.Err(nameof(NamedUserTokenCache), $"Unable to retrieve discovery information for the server {discUrl}", e);
				throw;
			}

			return null;
		}

		/// <summary>
		/// Broadcast failures are logged and swallowed so an entitlement change never fails because
		/// another instance could not be reached.
		/// </summary>
		private void SendMultiRevuUserRefresh()
		{
			try
			{
				Revu.MultiRevuManager?.Broadcast("RefreshUser", new Dictionary<string, string>());
			}
			catch (Exception ex)
			{
				_logger.Err("NamedUserTokenCache", "Error broadcasting to other instances of revu.", ex);
			}
		}

		#region Event Handlers
		private void EntitlementServiceOnEntitlementChanged(object sender, EventArgs e)
		{
			if (!_inMultiRevuRefresh)
			{
				SendMultiRevuUserRefresh();
			}
		}

		/// <summary>
		/// Only toggles between SignedIn and Offline; SignedOut and Processing are left alone so a
		/// background refresh cannot bring a signed-out session back.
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
		#endregion

		/// <summary>
		/// Passed with OnLogin so subscribers always get a token for the currently selected server.
		/// </summary>
		private Task<string> GetLatestToken()
		{
			return _authenticator.GetUserIdToken(_hostnameProvider);
		}

		public Task<Tuple<string, string>> GetUserIdTokenAndAccessToken()
		{
			// Forces a token refresh when ExpiresOn is at or before NtpClock.UtcNowOffset(900)
			// instead of letting a nearly expired token be reused.
			var shouldForce = _authenticator.TokenResult.ExpiresOn <= NtpClock.UtcNowOffset(900);
			return _authenticator.GetUserIdTokenAndAccessToken(_hostnameProvider, shouldForce);
		}

		public string GetAccountsApiEndpoint()
		{
			return _hostnameProvider?.AccountsApiEndpoint;
		}

		/// <summary>
		/// A non-empty local registry preference sets didMigrate. If the account has no preferred
		/// language, the registry language is sent to the account. Otherwise a local preference is
		/// sent instead. Failing both, the account language may replace the local one.
		/// </summary>
		private async Task SyncUsersPreferredLanguage(string preferredLanguage, DateTimeOffset? expiresOn)
		{
			var didMigrate = false;

			// Explicit local language setting
			var localPreference = GenericRegistryValues.TemporaryLanguagePreference;
			if (!localPreference.IsNullOrEmpty())
			{
				didMigrate = true;
			}

			// If undefined, set the user preference based on the local language setting
			if (string.IsNullOrEmpty(preferredLanguage))
			{
				await new IdentityLanguagePreference().PatchUserIdentityLanguagePreference(GenericRegistryValues.LangShortCodeSettingInReg).ConfigureAwait(false);
			}
			else if (didMigrate && !localPreference.IsNullOrEmpty())
			{
				// Explicit local setting always takes precedence
				await new IdentityLanguagePreference().PatchUserIdentityLanguagePreference(localPreference).ConfigureAwait(false);
			}
			else // User preference is defined, migration has occurred
			{
				// Check if a login occurred within an hour time frame
				var hasExpired = false;
				// hasExpired is true when expiresOn is at least 59 minutes after now, and only
				// then can the account language be applied locally.
				if (expiresOn.HasValue &&
					(expiresOn.Value.ToLocalTime()) >= (DateTimeOffset.Now + TimeSpan.FromMinutes(59)).ToLocalTime())
				{
					hasExpired = true;
				}

				//Prevent showing the dialog on every login at startup
				if (hasExpired)
				{
					var userLang = preferredLanguage;
					// Region suffixes are dropped except for "en-GB"; for example "fr-FR" becomes
					// "fr", while a three-part tag such as "zh-Hant-TW" is kept whole.
					if (userLang != "en-GB")
					{
						var splitUserLang = preferredLanguage.Split(new string[] { "-" }, StringSplitOptions.None);
						if (splitUserLang != null && splitUserLang.Count() == 2)
							userLang = splitUserLang[0];
					}
					// The registry language is changed and the notice shown only for a supported
					// language, with syncing enabled, that differs from the current setting.
					if (LocalizationUtilCore.SupportedLanguages.Keys.Contains(userLang) &&
						APreferences.Keg.SyncLanguage &&
						userLang != GenericRegistryValues.LangShortCodeSettingInReg)
					{
						GenericRegistryValues.LangShortCodeSettingInReg = userLang;
						MessageBoxViewModel vm = new MessageBoxViewModel(null, CoreLoc.Translated.StrYourLanguageSettingsHaveChanged.Replace(@"\r\n", "\r\n"), AlertButtons.Ok);
						vm.DialogService.ShowModal(vm, null);
					}
				}
			}
		}
	}
}
