/*
 * Integrates Studio projects and sessions with the desktop document core. A lazily created
 * singleton builds the Studio view model on first use. It hands the view model a descriptor of
 * callbacks into the document core, the DMS manager and the input manager. It also picks either a
 * whitelisted or a user-managed server list from machine registry values. File actions on project
 * files return through FileTransition, which opens, replaces, syncs or reopens working copies and
 * ties each open document to a DMS project document, while several public methods block the UI
 * thread on async work by pumping Windows Forms messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using System.Diagnostics;
using System.IO;
using System.Net;
using System.Security.Authentication;
using System.ServiceModel;
using System.ServiceModel.Security;
using Microsoft.Win32;

using DradeZa;
using DradeZa.Annotations;
using DradeZa.Util;

using Mirilix.Core.Localization;
using Mirilix.Windows.DMS;

using Mirilix.Windows.Tabs.Studio.Dialogs;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.Tabs.Studio.Projects.FileTransitions;
using Mirilix.Windows.Tabs.Studio.Sessions;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Authentication;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.Cache.Repositories;
using Mirilix.Studio.Client.Cache.Services;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Cache.Repositories;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Projects.Cache;
using Mirilix.Studio.Client.Projects;
using Mirilix.Studio.Client.SDK.ServerManagement;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Application.ViewModels.Studio.Utils;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Core.Utilities.Cryptography;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Windows.Support;
using Mirilix.Windows.Tabs.Studio.Services;
using Mirilix.Windows.View.DocumentTab;
using Mirilix.Windows.View.DocumentTab.PDFTab;
using Mirilix.Windows.View.DocumentTab.StudioTab;


using PreferencesAlias = DradeZa.APreferences;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Tabs;
using Mirilix.Utilities.Cryptography;
using Mirilix.Windows;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Transitions;
using ISessionMarkupAlertManager = Mirilix.Windows.Tabs.Studio.Sessions.ISessionMarkupAlertManager;
using StudioSessionAttendee = Mirilix.Studio.Client.SDK.Sessions.StudioSessionAttendee;

namespace Mirilix.Windows.Tabs.Studio
{
    using IAlternateAuthenticator = Mirilix.Core.Utilities.Authenticators.IAlternateAuthenticator;
    using ICredentialsProvider = Mirilix.Studio.Client.Authentication.ICredentialsProvider;
    using IHostnameProvider = Mirilix.Core.Utilities.Authenticators.IHostnameProvider;
    using IUserAgentProvider = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IUserAgentProvider;
    using IStudioProjectFile = Mirilix.Studio.Client.SDK.Projects.IStudioProjectFile;
    using PendingChangeItem = Mirilix.Studio.Client.SDK.Projects.Cache.PendingChangeItem;
    using ServerConfig = Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig;
    using ServerList = Mirilix.Studio.Client.SDK.ServerManagement.ServerList;
    using StudioProject = Mirilix.Studio.Client.SDK.Projects.StudioProject;
    using OpenFileTransition = Mirilix.Windows.Tabs.Studio.Projects.FileTransitions.OpenFileTransition;
    using ActiveCheckinFileTransition = Mirilix.Windows.Tabs.Studio.Projects.FileTransitions.ActiveCheckinFileTransition;
    using DMSManager = Mirilix.Framework.DMS.DMSManager;
    using Redline = Mirilix.Framework.Redline;
    public partial class StudioManager
    {
        /// <summary>
        /// Single shared instance. The lambda runs on the first read of Instance, so the core,
        /// input manager, DMS manager and named-user token cache must already exist by then; the
        /// core object is passed as the message service.
        /// </summary>
        private static readonly Lazy<StudioManager> _instance = new Lazy<StudioManager>(() => new StudioManager(Redline.Core, Redline.Core.InputManager, Redline.Core.DMSManager, Revu.Application.NamedUserTokenCache));
        /// <summary>
        /// Built from StudioViewModel, so reading DockTabStudioViewModel first also forces the
        /// Studio view model, server list and all, to be created.
        /// </summary>
        private readonly Lazy<DockTabStudioViewModel> _dockTabViewModel;
        /// <summary>
        /// Deferred because creating the view model reads registry settings, rewrites the saved
        /// server list and may show an error dialog; IsLoaded reports whether this has happened.
        /// </summary>
        private readonly Lazy<StudioViewModel> _studioViewModel;

        /// <summary>
        /// Cache fields filled on first call of the matching Resolve method and reused afterwards;
        /// nothing clears them.
        /// </summary>
        private IStudioCacheService m_oStudioCacheService;
        private IUserAgentProvider m_oUserAgentProvider;
        private IUserCodeProvider m_oUserCodeProvider;

        private IStudioLogger Logger { get; }
        private readonly InputManager _inputManager;
        private readonly IShowMessage _messageManager;
        private readonly IWinDMSManager _dmsManager;
        private readonly INamedUserTokenCache _namedUserTokenCache;
        private readonly IEntitlementService _entitlementService;

        /// <summary>
        /// Reset at the start of each JoinProject and polled every 100 ms while the join command
        /// runs.
        /// </summary>
        private readonly ManualResetEventSlim _joinSync = new ManualResetEventSlim();

        /// <summary>
        /// Features reported as supported while the view model is offline; IsFeatureSupported picks
        /// this set or the online one by the current Online state.
        /// </summary>
        private readonly IEnumerable<Feature> _offlineFeatures = new HashSet<Feature>
        {
            Feature.FileMarkup,
            Feature.FileOpen,
            Feature.MyLocation,
            Feature.StudioLogin,
            Feature.ProjectFileExpandFile,
            Feature.ProjectOpenFile,
            Feature.ProjectFileFilter
        };

        /// <summary>
        /// Features reported as supported while online. A feature in neither set, or only in the
        /// offline set such as ProjectOpenFile's offline partners, is checked against this set
        /// alone once online.
        /// </summary>
        private readonly IEnumerable<Feature> _onlineFeatures = new HashSet<Feature>
        {
            Feature.SignatureStamp,
            Feature.FileMarkup,
            Feature.UserDirectory,
            Feature.ProjectFileFilter,
            Feature.AlertAttendeeOffline,
            Feature.AlertAttendeeOnline,
            Feature.AlertFollow,
            Feature.AlertFollowAll,
            Feature.AlertFollowGroup,
            Feature.AlertFollowYou,
            Feature.Annotate,
            Feature.ChatHistory,
            Feature.ChatHistoryAll,
            Feature.ChatHistoryDocument,
            Feature.ExpandFile,
            Feature.FileOpen,
            Feature.CreateComment,
            Feature.UploadProgress,
            Feature.DownloadProgress,
            Feature.ModifyGroup,
            Feature.MyLocation,
            Feature.ProjectFileExpandFile,
            Feature.ProjectFileCheckIn,
            Feature.ProjectFileReplace,
            Feature.ProjectFileUndoChanges,
            Feature.ProjectFileCheckOut,
            Feature.ProjectOpenFile,
            Feature.ProjectFileEdit,
            Feature.ProjectUploadFile,
            Feature.ProjectFileRead,
            Feature.RemoteChange,
            Feature.RemoteChangeAll,
            Feature.RemoteChangeGroup,
            Feature.RemoteChangeYou,
            Feature.StudioLogin,
            Feature.SyncToMirilixStudio
        };

        public static StudioManager Instance => _instance.Value;

        /// <summary>
        /// These static accessors ask the Studio container on every read rather than caching, so
        /// they follow whatever the container resolves at that moment.
        /// </summary>
        public static Models.Abstractions.IStudioClient Client => Models.StudioContainer.Instance.ResolveStudioClient();

        public static bool IsClientLoaded => Models.StudioContainer.Instance.IsClientLoaded;

        public static Mirilix.Studio.Client.ICredentialsProvider Credentials => Models.StudioContainer.Instance.ResolveCredentialsProvider();

        public static IStudioCacheService StudioCacheService => Models.StudioContainer.Instance.ResolveStudioCacheService();

        public static Mirilix.Studio.Client.Cache.IHostnameProvider HostnameProvider => Models.StudioContainer.Instance.ResolveHostnameProvider();

        public static IUserCodeProvider UserCodeProvider => Models.StudioContainer.Instance.ResolveUserCodeProvider();

        public static IPendingChangesCacheService PendingChangesCacheService => Models.StudioContainer.Instance.ResolvePendingChangesCacheService();

        public StudioViewModel StudioViewModel => _studioViewModel.Value;

        public DockTabStudioViewModel DockTabStudioViewModel => _dockTabViewModel.Value;

        /// <summary>
        /// True once the Studio view model has been created, that is once its project and session
        /// lists have been loaded.
        /// </summary>
        public bool IsLoaded => _studioViewModel.IsValueCreated;

        public ISessionMarkupAlertManager MarkupAlertManager { get; set; }

        /// <summary>
        /// True only when the whitelist manager is in use and it offers no usable server: either an
        /// empty list, or exactly one entry whose URL is blank. Reading it creates the view model
        /// if it does not exist yet.
        /// </summary>
        public bool StudioDisabled => StudioViewModel.ServerListManager is ServerWhiteListManager &&
                                      (!StudioViewModel.ServerListManager.Servers.Any() ||
                                       StudioViewModel.ServerListManager.Servers.Count == 1 && string.IsNullOrWhiteSpace(StudioViewModel.ServerListManager.Servers.Single().ServerUrl));

        /// <summary>
        /// Only stores services and sets up the lazies; no view model, server list or registry
        /// access happens here.
        /// </summary>
        public StudioManager(IShowMessage messageManager, InputManager inputManager, IWinDMSManager dmsManager, INamedUserTokenCache namedUserTokenCache)
        {
            _dmsManager = dmsManager;
            
            // Reader mode follows the application's view mode and is false when no application
            // object exists yet.
            LegacyStudioContainer.Reader = Revu.Application != null && Revu.Application.IsInViewMode;
            // Derives a hyphenated short product name from the brand, e.g. "Name Pro x64" becomes
            // "Name-Pro": the " x64" suffix is removed first, then each space becomes a hyphen.
            LegacyStudioContainer.ProductName = UtilitiesFactory.Worker.GetBrand().ProductNameShort.Replace(" x64", string.Empty).Replace(' ', '-');

            _studioViewModel = new Lazy<StudioViewModel>(CreateStudioViewModel);
            _dockTabViewModel = new Lazy<DockTabStudioViewModel>(() => new DockTabStudioViewModel(StudioViewModel));

            // The logger is assigned after the lazies are declared, which is enough because
            // neither lazy runs until first access.
            Logger = new StudioLogger(CreateLoggerAction(), UtilitiesFactory.Worker.GetAnalytics(), "");
            _inputManager = inputManager;
            _messageManager = messageManager;
            _entitlementService = UtilitiesFactory.Worker.GetEntitlementService();
            _namedUserTokenCache = namedUserTokenCache;
        }

        /// <summary>
        /// Routes Studio log messages into the application's report: Error and Fatal levels go to
        /// the error channel, every other level goes to extended debug output under a
        /// "StudioLogger" tag, both without timestamps.
        /// </summary>
        private static Action<StudioLogger.LogMessage> CreateLoggerAction()
        {
            return message =>
                       {
                           if (message.Level == StudioLogLevels.Error ||
                               message.Level == StudioLogLevels.Fatal)
                           {
                               PDFUtil.Report.Err(message.ToStringNotimestamp());
                           }
                           else
                           {
                               PDFUtil.Report.DebugExtended("StudioLogger", message.ToStringNotimestamp());
                           }
                       };
        }

        /// <summary>
        /// Starts from the server list or whitelist, then applies at most one authentication-only
        /// flag from the Studio registry key. Flags are read in a fixed order and the first one
        /// equal to 1 returns at once, so later flags keep their defaults.
        /// </summary>
        private ServerProvider GetServerProvider()
        {
            ServerProvider serverProvider = GetDefaultOrWhitelistServerProvider();
            try
            {
                // Opened read-only; a missing key leaves the provider exactly as
                // GetDefaultOrWhitelistServerProvider built it.
                RegistryKey studioKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mirilix Software\Revu\Studio", false);
                try
                {
                    if (studioKey != null)
                    {
                        object value = studioKey.GetValue("WindowsAuthenticationOnly");
                        // Values that are absent or do not parse as an integer are skipped. A
                        // value of 0 is still written to the provider as false before the next
                        // flag is checked; e.g. WindowsAuthenticationOnly=0 and
                        // OpenIDAuthenticationOnly=1 leaves Windows false, sets OpenID true and
                        // returns.
                        if (value != null && int.TryParse(value.ToString(), out int windowsOnly))
                        {
                            serverProvider.WindowsAuthenticationOnly = windowsOnly == 1;
                            if (serverProvider.WindowsAuthenticationOnly)
                                return serverProvider;
                        }

                        value = studioKey.GetValue("OpenIDAuthenticationOnly");
                        if (value != null && int.TryParse(value.ToString(), out int openIdOnly))
                        {
                            serverProvider.OpenIDAuthenticationOnly = openIdOnly == 1;
                            if (serverProvider.OpenIDAuthenticationOnly)
                                return serverProvider;
                        }

                        value = studioKey.GetValue("ADFSAuthenticationOnly");
                        if (value != null && int.TryParse(value.ToString(), out int adfsOnly))
                        {
                            serverProvider.ADFSAuthenticationOnly = adfsOnly == 1;
                            if (serverProvider.ADFSAuthenticationOnly)
                                return serverProvider;
                        }

                        value = studioKey.GetValue("BBAuthenticationOnly");
                        if (value != null && int.TryParse(value.ToString(), out int studioOnly))
                        {
                            serverProvider.BBAuthenticationOnly = studioOnly == 1;
                            if (serverProvider.BBAuthenticationOnly)
                                return serverProvider;
                        }

                        value = studioKey.GetValue("BBAzureOpenIdV1Only");
                        if (value != null && int.TryParse(value.ToString(), out int azureOnly))
                        {
                            serverProvider.AzureOpenIdV1AuthenticationOnly = azureOnly == 1;
                            if (serverProvider.AzureOpenIdV1AuthenticationOnly)
                                return serverProvider;
                        }
                    }
                }
                finally
                {
                    // Closed in finally so the key handle is released on every early return.
                    studioKey?.Close();
                }
                return serverProvider;
            }
            catch (Exception)
            {
                // Any registry or parse failure yields the provider with whatever flags were set
                // before the failure.
                return serverProvider;
            }
        }

        /// <summary>
        /// Reconciles the saved server list with a comma-separated AllowedServers registry value.
        /// No key or no value means a provider with a null list; otherwise the saved list is cut
        /// down to whitelisted servers and extended with the missing ones.
        /// </summary>
        private ServerProvider GetDefaultOrWhitelistServerProvider()
        {
            try
            {
                RegistryKey studioKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mirilix Software\Revu\Studio", false);
                if (studioKey == null)
                    return new ServerProvider((ServerList)null);

                string allowedServers;
                try
                {
                    object allowedValue = studioKey.GetValue("AllowedServers");
                    if (allowedValue == null)
                        return new ServerProvider((ServerList)null);

                    allowedServers = allowedValue.ToString();
                }
                finally
                {
                    // Closed before the list is parsed, so the key is released even when parsing
                    // or validation fails later.
                    studioKey.Close();
                }

                List<string> servers = new List<string>();
                if (!string.IsNullOrEmpty(allowedServers))
                {
                    // Entries are trimmed and deduplicated without regard to case, e.g. "a.com,
                    // A.com ,b.com" gives a.com and b.com; the first spelling of a duplicate is
                    // kept.
                    servers = allowedServers.Split(',')
                        .Select(server => server.Trim())
                        .Distinct(StringComparer.CurrentCultureIgnoreCase)
                        .ToList();

                    bool hasInvalidServer = false;
                    // Iterates over a copy because invalid entries are removed from servers inside
                    // the loop.
                    foreach (string server in servers.ToList())
                    {
                        bool isValid = true;
                        try
                        {
                            // An entry counts as valid when it forms a URI with an https scheme
                            // prepended; the Uri object is built only to see whether it throws.
                            new Uri("https://" + server);
                        }
                        catch
                        {
                            isValid = false;
                            hasInvalidServer = true;
                        }

                        if (!isValid)
                            servers.Remove(server);
                    }

                    // A single error message covers all rejected entries; the valid ones are still
                    // used.
                    if (hasInvalidServer)
                        _messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrSomeWhitelistedServersCouldNotBeParsedTheyWillBeRemoved);

                    if (servers.Any())
                    {
                        // Keeps the current preferred URL when it is still whitelisted, compared
                        // case-insensitively, and otherwise switches to the first whitelisted
                        // server.
                        PreferencesAlias.Keg.StudioURL = servers.FirstOrDefault(server => string.Equals(server, PreferencesAlias.Keg.StudioURL, StringComparison.CurrentCultureIgnoreCase))
                                                         ?? servers.First();
                    }
                    else
                    {
                        // With no valid server, or an empty AllowedServers value, the preferred
                        // URL is cleared, and the steps below then strip every saved server.
                        PreferencesAlias.Keg.StudioURL = "";
                    }
                }
                else
                {
                    PreferencesAlias.Keg.StudioURL = "";
                }

                // The saved active server survives only if whitelisted; it then also overrides the
                // preferred URL chosen above.
                ServerList loadedList = ServerListManager.LoadServerList();
                if (loadedList.Active != null)
                {
                    string activeServer = servers.FirstOrDefault(server => string.Equals(server, loadedList.Active.ServerUrl, StringComparison.CurrentCultureIgnoreCase));
                    if (activeServer == null)
                        loadedList.Active = null;
                    else
                        PreferencesAlias.Keg.StudioURL = activeServer;
                }

                // Each saved server is either matched to a whitelisted name, which is then taken
                // off the pending list so it is not added twice, or dropped from the saved list.
                // Example: saved {a, c} with whitelist {a, b} leaves saved {a}, then b is added
                // below.
                foreach (ServerConfig existingServer in loadedList.Servers.ToList())
                {
                    string matchingServer = servers.FirstOrDefault(server => string.Equals(server, existingServer.ServerUrl, StringComparison.CurrentCultureIgnoreCase));
                    if (matchingServer != null)
                        servers.Remove(matchingServer);
                    else
                        loadedList.Servers.Remove(existingServer);
                }

                foreach (string server in servers)
                {
                    // Newly whitelisted servers get a config with only the URL filled in and a
                    // default credential type.
                    loadedList.Servers.Add(new ServerConfig(server, "", "", "", default(StudioCredentialType), null, null));
                }

                // With no surviving active server the first remaining one becomes active, or null
                // when the list ended up empty.
                if (loadedList.Active == null)
                    loadedList.Active = loadedList.Servers.FirstOrDefault();

                return new ServerProvider(loadedList);
            }
            catch
            {
                // Any failure, including loading the saved list, falls back to a provider with no
                // list.
                return new ServerProvider((ServerList)null);
            }
        }

        /// <summary>
        /// True when this user and project have a cache folder under the legacy root but none yet
        /// under the current root, e.g. after upgrading before migration has run.
        /// </summary>
        private bool UseLegacyCachePath(string pUserCode, string pProjectID)
        {
            string legacyPath = Path.Combine(StudioViewModel.Descriptor.StudioBehaviors.LegacyCacheRootPathProvider.GetBasePath(), pUserCode, pProjectID);
            string cachePath = Path.Combine(StudioViewModel.Descriptor.StudioBehaviors.CacheRootPathProvider.GetBasePath(), pUserCode, pProjectID);
            return Directory.Exists(legacyPath) && !Directory.Exists(cachePath);
        }

        /// <summary>
        /// Runs once, through the lazy. It builds the descriptor of host callbacks, chooses the
        /// server list manager, creates the view model and subscribes to its events. Callbacks that
        /// refer to StudioViewModel only run after the lazy has returned this object.
        /// </summary>
        private StudioViewModel CreateStudioViewModel()
        {
            // Makes sure the application's initial mode is settled, presumably because the
            // descriptor and user-code provider depend on view mode.
            Revu.Application.EnsureInitialModeSync();

            ServerProvider serverProvider = GetServerProvider();
            var descriptor = new StudioDescriptor
            {
                StudioBehaviors = new DefaultStudioBehaviors
                {
                    CacheRootPathProvider = ResolveCacheRootPathProvider(),
                    ImplicitCredentials = new WindowsAuthenticator(ResolveUserAgentProvider().GetUserAgent()),
                    GetUserCodeFromUserId = id => ResolveUserCodeProvider().GetUserCodeFor(id.Endpoint.WithoutHttpPrefix, id.Value).ToString("00"),
                    JoinProjectFunction = JoinProjectFunc,
                    ContainsPendingChangesFor = ContainsPendingChangesFor,
                    GetProjectFolderRepository = GetProjectFolderRepository,
                    GetProjectFileRepository = GetProjectFileRepository,
                    UseLegacyCachePath = UseLegacyCachePath
                },
                ServerProvider = serverProvider,
                MainThreadInvoker = Redline.Core.GetInvoker(),
                Documents = Redline.Core.Documents,
                EntitlementService = _entitlementService,
                CreatePendingChange = CreatePendingChange,
                FileTransition = FileTransition,
                CheckIfRevisionDocument = CheckIfRevisionDocument,
                DoBeforeCheckin = DoBeforeCheckin,
                DoBeforeRestoringVersion = DoBeforeRestoringVersion,
                HookDMSFileUpdated = HookDmsFileUpdated,
                OpenProjectDashboard = OpenProjectDashboard,
                CloseProjectDashboard = CloseProjectDashboard,
                LaunchStudioTutorial = DoLaunchStudioTutorial,
                Apply3DPosition = Apply3DPosition,
                Set3DShowMarkups = SetShowMarkups
            };

            // Descriptor callbacks set after the initializer are still in place before the view
            // model is constructed, apart from those assigned further down after construction.
            descriptor.RefreshDocument = doc =>
            {
                ((IRefreshView) Redline.Core).DoViewRefresh(doc, GraphicsUtil.RefreshFlags.General);
            };

            descriptor.RefreshMarkupIcons = markup =>
            {
                // A null markup is ignored rather than refreshing any document.
                if (markup != null)
                {
                    ((IRefreshView) Redline.Core).DoViewRefresh(markup.Document, GraphicsUtil.RefreshFlags.General);
                }
            };

            descriptor.ActivateDocument = doc =>
            {
                ((IActiveDataOLD) Redline.Core).ActivateDocument(doc, true);
            };

            // Posted to the UI thread without waiting. It returns quietly when the document is no
            // longer open, activates its context only if it is not already active, and uses the
            // context's default page position when no position is given.
            descriptor.GotoPagePosition = (document, position, following) =>
                Redline.Core.GetInvoker().BeginInvoke(new Action(() =>
                {
                    var dc = Redline.Core.FindDocumentContext(document);
                    if (dc == null)
                    {
                        return;
                    }
                    if (Redline.Core.ActiveDocumentContext != dc)
                    {
                        Redline.Core.ActivateDocumentContext(dc, true);
                    }
                    var pagePosition = position != null ? new PagePosition(dc, position) : new PagePosition(dc);
                    dc.ApplyPagePosition(pagePosition, following);
                    ((IRefreshView) Redline.Core).DoViewRefresh(document);
                }));
            descriptor.InvalidateDocumentCanvas = () => Redline.Core.ActiveDocumentCanvas.Invalidate();

            // The whitelist, when there is one, fixes the servers; otherwise the saved server list
            // is managed.
            IServerListManager serverListManager = serverProvider.HasWhiteList
                ? (IServerListManager)new ServerWhiteListManager(descriptor.DialogService, serverProvider.WhiteList)
                : new ServerListManager(descriptor.DialogService);
            var studioViewModel = new StudioViewModel(descriptor, serverListManager, Logger);

            studioViewModel.TokenProvider = new StudioNamedUserTokenProvider(_namedUserTokenCache.GetAuthConnection);

            // Saved credentials are always overwritten for an endpoint only when the user logs in
            // with the application's own named-user credentials and the token cache's endpoint
            // starts with this endpoint's host, written without the http prefix.
            studioViewModel.AlwaysOverwriteSavedCredentialsCondition = endpoint =>
            {
                if (StudioViewModel.UseMyRevuLoginCredentials)
                {
                    return _namedUserTokenCache.EndPoint != null && _namedUserTokenCache.EndPoint.StartsWith(endpoint.WithoutHttpPrefix);
                }
                return false;
            };

            // Selects every annotation by the attendee in the active document and moves focus to
            // its view; nothing happens without an active document.
            studioViewModel.FollowAttendee += (attendeeName) =>
                                              {
                                                  if (Redline.Core.ActiveDocumentContext != null)
                                                  {
                                                      var dc = Redline.Core.ActiveDocumentContext;
                                                      if (dc != null)
                                                      {
                                                          dc.SelectAnnotationsByAuthor(attendeeName, true);
                                                          dc.DocumentView.Focus();
                                                      }
                                                  }
                                              };

            // Toggles the author filter in the Markups dock tab; a missing tab or no active
            // document makes it a no-op.
            studioViewModel.ApplyToolChestFilter += (attendeeName) =>
                                                    {
                                                        if (Redline.Core.ActiveDocumentContext != null)
                                                        {
                                                            DockTabMarkup dockTab =
                                                                Redline.Core.DockTabs["Markups"]
                                                            as DockTabMarkup;
                                                            if (dockTab != null)
                                                            {
                                                                dockTab.FilterByAuthorToggle(attendeeName);
                                                            }
                                                        }
                                                    };

            // Processes pending Windows messages synchronously so long-running UI-thread work can
            // keep the window responsive.
            descriptor.PumpMessageLoop = () => System.Windows.Forms.Application.DoEvents();

            // Launches the URL through a synchronous Invoke on the application's UI thread, so the
            // caller waits until the launch call has returned.
            descriptor.LaunchWebTab = s => Revu.Application.GetInvoker().Invoke(new Action(() => Revu.Application.LaunchURL(s, false, false)));

            // Returns the first context showing the document, or null when it is not open.
            descriptor.GetDocumentContext = document => Redline.Core.GetDocumentContexts(document).FirstOrDefault();

            descriptor.CheckoutOnOpen = () => PreferencesAlias.Keg.DMSProjectsCheckoutOnOpen;

            // The five attendees alerted most recently, newest first; attendees whose Alerted is
            // the default DateTime were never alerted and are left out. Attendees are read
            // synchronously from the current session.
            studioViewModel.AttendeeRecentAlerts = () => studioViewModel.SessionViewModel.Session.Attendees.GetAttendeesSync().Where(a => a.Alerted != default(DateTime)).OrderByDescending(a => a.Alerted).Take(5).ToList();
            // Same rule for the user's groups; a user with no group list yields an empty list
            // instead of null.
            studioViewModel.GroupRecentAlerts = () => studioViewModel.StudioUser.Groups?.Where(a => a.Alerted != default(DateTime)).OrderByDescending(a => a.Alerted).Take(5).ToList() ?? new List<StudioGroup>();

            // Logging in runs the cache migration every time; logging out raises SignOutEvent with
            // the view model as sender.
            studioViewModel.PropertyChanged += (pSender, pEventArgs) =>
                                         {
                                             if (pEventArgs.PropertyName == "IsLoggedIn")
                                             {
                                                 if (studioViewModel.IsLoggedIn)
                                                 {
                                                     DoMigrationWorkflow();
                                                 }
                                                 else
                                                 {
                                                     if (SignOutEvent != null)
                                                         SignOutEvent(pSender, pEventArgs);
                                                 }
                                             }
                                         };

            // Switches input to the follow interaction, with the user's own attendee as the one
            // following, and refreshes the active document. Without a self attendee in the
            // session, nothing changes.
            studioViewModel.EnableFollow += () =>
                                {
                                    StudioFollow follow = _inputManager.GetInteraction("StudioFollow") as StudioFollow;
                                    StudioSessionAttendee.MyAttendee mine = studioViewModel.SessionViewModel.Session.Attendees.Self;
                                    if (mine != null)
                                    {
                                        follow.Self = mine;
                                        _inputManager.SetCurrentInteraction("StudioFollow");
                                        ((IRefreshView) Redline.Core).DoViewRefresh(Redline.Core.ActiveDocument);
                                    }
                                };

            descriptor.SetDefaultInteraction = () => _inputManager.SetDefaultInteraction();

            studioViewModel.AlertAttendees += () => StudioViewModel.AlertAttendeeOrGroupCommand.Execute(null);

            studioViewModel.ShowAlertDialog += (obj) =>
                                        {
                                            DialogAlertAttendee.SendAlert(new AlertAttendeeOrGroupViewModel(StudioViewModel), obj);
                                        };

            return studioViewModel;
        }

        public event EventHandler<EventArgs> SignOutEvent;

        /// <summary>
        /// Delegates to the Studio project DMS singleton so that changes to the project's files
        /// reach the DMS documents.
        /// </summary>
        private void HookDmsFileUpdated(StudioProjectViewModel studioProjectViewModel)
        {
            DMSStudioProject.Instance.HookUpFileChangeEvent(studioProjectViewModel);
        }

        private void DoLaunchStudioTutorial()
        {
            // Product tags that select which tutorial pages the workflow wizard offers.
            List<string> products = new List<string> { "COLLAB", "DOC_MGMT", "DRAWINGS", "LOGIN" };
            Revu.Application.WorkflowManager.DoWorkflowWizard(null, false, products);
        }

        private void OpenProjectDashboard(StudioProjectViewModel pStudioProjectViewModel)
        {
            // Reuses the project's dashboard tab if one exists, otherwise creates it, then
            // activates it.
            StudioDashboardTabHeaderControl dashboardTab = Revu.Application.GetOrCreateStudioDashboardTab(pStudioProjectViewModel);
            Revu.Application.MainWorkspaceContainerControl.TryActivateExistingStudioDashboardTab(dashboardTab);
        }

        private void CloseProjectDashboard(StudioProjectViewModel pStudioProjectViewModel)
        {
            Revu.Application.CloseStudioDashboardTab(pStudioProjectViewModel);
        }

        /// <summary>
        /// Project id of the active tab: a dashboard tab gives its project's id, and a PDF tab
        /// gives the id of its Studio project document. Any other tab, or a PDF not from a Studio
        /// project, gives null.
        /// </summary>
        public string GetActiveTabProjectId()
        {
            AWorkspaceTabHeaderControl activeTab = Revu.Application.ActiveWorkspaceControl.ActiveTabHeader;

            var dashboardTab = activeTab as StudioDashboardTabHeaderControl;
            if (dashboardTab != null)
                return dashboardTab.ViewModel?.ProjectViewModel?.Project?.Id?.Value;

            var pdfTab = activeTab as PDFTabHeaderControl;
            if (pdfTab == null)
                return null;

            return (pdfTab.Document.DMSDocument as DMSStudioProjectDocument)?.ProjectId;
        }

        /// <summary>
        /// Makes the folder's project dashboard the active tab and opens the folder in it. The tab
        /// is taken from the active tab when it already shows this project, otherwise from an
        /// existing tab, otherwise a new one is opened; a project the user is not actively in
        /// leaves the method without doing anything.
        /// </summary>
        public void OpenProjectFolderHyperlink(IProjectFolderNode pFolderNode)
        {
            StudioProjectId projectId = pFolderNode.ProjectFolder.Info.Id.ProjectId;
            var dashboardTab = Revu.Application.ActiveWorkspaceControl.ActiveTabHeader as StudioDashboardTabHeaderControl;

            if (dashboardTab == null || dashboardTab.ViewModel.ProjectViewModel.Project.Id.Value != projectId.Value)
            {
                dashboardTab = Revu.Application.ActiveWorkspaceControl.GetDashboardTabHeader(projectId.Value);
                if (dashboardTab != null)
                {
                    Revu.Application.ActiveWorkspaceControl.ActiveTabHeader = dashboardTab;
                }
                else
                {
                    if (!StudioViewModel.ActiveProjects.TryGetValue(projectId.Value, out StudioProjectViewModel projectViewModel))
                        return;

                    OpenProjectDashboard(projectViewModel);
                    dashboardTab = Revu.Application.ActiveWorkspaceControl.ActiveTabHeader as StudioDashboardTabHeaderControl;
                    if (dashboardTab == null)
                        return;
                }
            }

            // Blocks with a message pump until the directory lookup finishes; a folder that cannot
            // be found ends the method silently.
            Task<IDirectoryViewModel> directoryTask = dashboardTab.ViewModel.Documents.GetDirectory(pFolderNode.ProjectFolder.Info.Path);
            WaitToFinishAsyncTask(directoryTask);
            IDirectoryViewModel directory = directoryTask.Result;
            if (directory == null)
                return;

            ((System.Windows.Input.ICommand)directory.OpenCommand).Execute(null);
        }

        /// <summary>
        /// Turns an outside file into a modified working copy of a project file. The tree is
        /// expanded first so a node exists for the file's path. The source is copied over the
        /// working copy, the copy is reopened on the UI thread bound to a new DMS document, and a
        /// Modified pending change is recorded with change notifications for the tree and list.
        /// </summary>
        private async Task CreatePendingChange(StudioProjectItemId pStudioProjectItemId, string pSourcePath, StudioProjectViewModel pViewModel)
        {
            IStudioProjectFile file = pViewModel.Project.FileRepository.GetById(pStudioProjectItemId);
            pViewModel.FileTree.ExpandPath(file.Info.Path);
            IProjectFileNode fileNode = pViewModel.FileTree.GetFileNodeForPath(file.Info.Path);
            var dmsDocument = DMSStudioProjectDocument.FromProjectFile(fileNode, DMSStudioProjectDocument.DocType.WorkingCopy, _inputManager, _dmsManager);
            ReplaceFileWith(fileNode, pSourcePath);

            string workingCopyPath = await file.GetWorkingCopyPath();
            Revu.Application.GetInvoker().Invoke(new Action(() =>
            {
                // Opened with the new DMS document. When the document was already open with
                // another DMS document, that one is told it is closed and replaced, so the open
                // document never keeps two.
                Document document = Redline.Core.Documents.Open(workingCopyPath, false, out Documents.DocumentOpenResultEnu openResult, true, dmsDocument, null, default(CancellationToken), true, false);
                if (openResult == default(Documents.DocumentOpenResultEnu) && document != null)
                {
                    if (document.DMSDocument != null && dmsDocument != document.DMSDocument)
                    {
                        document.DMSDocument.Closed();
                    }
                    document.SetDMSDocument(dmsDocument);
                }
            }));

            // AddOrUpdate keeps one pending change per file even when the file is replaced again.
            PendingChangeItem pendingChange = pViewModel.Project.CreatePendingChangeItem(file, PendingChangeState.Modified);
            pViewModel.Project.PendingChanges.AddOrUpdate(pendingChange);
            pViewModel.NotifyPropertyChanged("FileTree");
            pViewModel.NotifyPropertyChanged("PendingChanges");
        }

        /// <summary>
        /// Closes the file's open working copy, if any, on the UI thread before a version restore
        /// overwrites it.
        /// </summary>
        private void DoBeforeRestoringVersion(IProjectFileNode pFileNode)
        {
            var transition = new OpenFileTransition(pFileNode);
            var doc = transition.SourceWorkingCopy();
            if (doc != null && doc.Document != null)
            {
                Revu.Application.GetInvoker().Invoke(new Action(() =>
                {
                    Revu.Application.CloseDocument(doc.Document, true);
                }));
            }
        }

        /// <summary>
        /// Gives the DMS manager a chance to act on the open working copy, if one exists, before it
        /// is checked in.
        /// </summary>
        private void DoBeforeCheckin(IProjectFileNode pFileNode)
        {
            var workingCopy = GetOpenDocumentFor(pFileNode, DMSStudioProjectDocument.DocType.WorkingCopy);
            if (workingCopy != null)
            {
                _dmsManager.DoBeforeCheckIn(workingCopy);
            }
        }

        /// <summary>
        /// Returns the project file behind a document opened from a Studio project, or null for any
        /// other document.
        /// </summary>
        private IProjectFileNode CheckIfRevisionDocument(Document pDocument)
        {
            if (!(pDocument.DMSDocument is DMSStudioProjectDocument))
                return null;

            return ((DMSStudioProjectDocument)pDocument.DMSDocument).ProjectFile;
        }

        /// <summary>
        /// OpenID client settings come from the Studio registry key; if the key, the client id or
        /// the secret is missing, null is returned instead of partial settings.
        /// </summary>
        private static Mirilix.Core.Application.Authenticators.OpenIDAuthenticator.Settings ReadOpenIDSettings()
        {
            using (RegistryKey studioKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mirilix Software\Revu\Studio", false))
            {
                var clientId = studioKey?.GetValue("OpenIDClientId")?.ToString();
                if (clientId == null)
                    return null;

                var secret = studioKey.GetValue("OpenIDSecret")?.ToString();
                if (secret == null)
                    return null;

                return new Mirilix.Core.Application.Authenticators.OpenIDAuthenticator.Settings { ClientId = clientId, Secret = secret };
            }
        }

        /// <summary>
        /// False unless the file's project is currently active and has a loaded project and pending
        /// change list; then true when any pending change has the file's id.
        /// </summary>
        private bool ContainsPendingChangesFor(StudioProjectFileInfo pProjectFileInfo)
        {
            StudioProjectId projectId = pProjectFileInfo.Id.ProjectId;
            if (!StudioViewModel.ActiveProjects.ContainsKey(projectId.Value))
                return false;

            StudioProjectViewModel projectViewModel = StudioViewModel.ActiveProjects[projectId.Value];
            if (projectViewModel.Project == null || projectViewModel.PendingChanges == null)
                return false;

            return projectViewModel.PendingChanges.Any(p => p.Id == pProjectFileInfo.Id.Value);
        }

        /// <summary>
        /// Title for the server browser dialog, e.g. "Office: host.example" for a named server or
        /// just the URL otherwise. With no active server or empty fields, it falls back to the
        /// preferred server URL, or to the localized Studio name when that URL equals one fixed
        /// hostname.
        /// </summary>
        private string GetBrowserDialogTitle()
        {
            StringBuilder title = new StringBuilder();
            ServerConfig activeServer = StudioViewModel.ServerListManager.ServerList.Active;
            if (activeServer != null)
            {
                if (!activeServer.ServerName.IsNullOrEmpty())
                    title.Append(activeServer.ServerName + ": ");

                if (!activeServer.ServerUrl.IsNullOrEmpty())
                    title.Append(activeServer.ServerUrl ?? "");
            }

            if (title.Length == 0)
                title.Append(ServerURL.Equals("studio.mirilix.com") ? CoreLoc.Regional.StrMirilixStudio : ServerURL);

            return title.ToString();
        }

        /// <summary>
        /// Builds folder and file repositories for one user and project from the same path
        /// function, keyed by user email and public project id. It wraps both in one adapter that
        /// also serves as the file repository.
        /// </summary>
        private IStudioProjectFolderRepository GetProjectFolderRepository(StudioUserId studioUserId, StudioProject studioProject)
        {
            var repositoryFactory = new ProjectItemRepositoryFactory((userEmail, publicProjectID) =>
                new ProjectFolderPathProvider(ResolveUserCodeProvider()).GetPath(new ProjectKey(null, userEmail, publicProjectID)), Logger);

            var folderRepository = repositoryFactory.GetFolderRepo(studioUserId.Value, studioProject.Id.Value);
            var fileRepository = repositoryFactory.GetFileRepo(studioUserId.Value, studioProject.Id.Value);

            return new ProjectFolderRepoAdapter(folderRepository, fileRepository) { Project = studioProject };
        }

        /// <summary>
        /// Returns the adapter made by GetProjectFolderRepository, so the project's folder
        /// repository must be set first; any other folder repository type gives null.
        /// </summary>
        private IStudioProjectFileRepository GetProjectFileRepository(StudioUserId studioUserId, StudioProject studioProject)
        {
            return studioProject.FolderRepository as ProjectFolderRepoAdapter;
        }

        /// <summary>
        /// True when the file is open in any of four document states, checked as conflicted edit,
        /// original copy, rogue edit and working copy; a null node is false.
        /// </summary>
        public bool HasOpenDocumentFor(IProjectFileNode pProjectFile)
        {
            if (pProjectFile == null)
                return false;

            var document = GetOpenDocumentFor(pProjectFile, DMSStudioProjectDocument.DocType.ConflictedEdit);
            if (document == null)
                document = GetOpenDocumentFor(pProjectFile, DMSStudioProjectDocument.DocType.OriginalCopy);
            if (document == null)
                document = GetOpenDocumentFor(pProjectFile, DMSStudioProjectDocument.DocType.RogueEdit);
            if (document == null)
                document = GetOpenDocumentFor(pProjectFile, DMSStudioProjectDocument.DocType.WorkingCopy);

            return document != null;
        }

        /// <summary>
        /// Looks first at the page-set dock tab's document, then at all open documents. Files in
        /// conflict are matched by project-relative path instead of id, and every match must also
        /// be in the requested state; no match gives null.
        /// </summary>
        public DMSStudioProjectDocument GetOpenDocumentFor(IProjectFileNode pProjectFile, DMSStudioProjectDocument.DocType pDocType, Documents pDocuments = null)
        {
            if (pDocuments == null)
                pDocuments = Redline.Core.Documents;

            var pageSetTab = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
            if (pageSetTab != null)
            {
                var pageSetDocument = pageSetTab.PageSetDMSDocument as DMSStudioProjectDocument;
                if (pageSetDocument != null && pageSetDocument.ProjectFile.Id == pProjectFile.Id && pageSetDocument.DocumentState == pDocType)
                    return pageSetDocument;
            }

            List<DMSStudioProjectDocument> studioDocuments = pDocuments.GetActiveAndInactiveDocuments()
                .Where(p => p.DMSDocument is DMSStudioProjectDocument)
                .Select(p => p.DMSDocument as DMSStudioProjectDocument)
                .ToList();

            if (pProjectFile.IsInConflict)
                return studioDocuments.FirstOrDefault(p => p.ProjectFile.ProjectRelativePath == pProjectFile.ProjectRelativePath && p.DocumentState == pDocType);

            return studioDocuments.FirstOrDefault(p => p.ProjectFile.Id == pProjectFile.Id && p.DocumentState == pDocType);
        }

        /// <summary>
        /// Dispatches a project file action. Open, replace, revision, sync and DMS refresh have
        /// their own methods; checkout, offline edit, undo checkout, checkin, project copy and
        /// revert build a transition run by DoFileTransition. Any other action returns false.
        /// </summary>
        private bool FileTransition(FileTransitionArgs pFileTransitionArgs)
        {
            IFileTransition transition = null;
            switch (pFileTransitionArgs.FileAction)
            {
                case ProjectFileAction.Open:
                    return OpenFileTranstion(pFileTransitionArgs);
                case ProjectFileAction.Checkout:
                    transition = new ActiveCheckoutFileTransition(_dmsManager, Logger);
                    break;
                case ProjectFileAction.EditOffline:
                    transition = new ActiveEditOfflineFileTransition(_dmsManager, Logger);
                    break;
                case ProjectFileAction.UndoCheckout:
                    transition = new ActiveUndoCheckoutFileTransition(_dmsManager, Logger);
                    break;
                case ProjectFileAction.Checkin:
                    transition = new ActiveCheckinFileTransition(Logger);
                    break;
                case ProjectFileAction.OpenProjectCopy:
                    transition = new ActiveOpenProjectCopyFileTransition(_dmsManager, Logger);
                    break;
                case ProjectFileAction.RevertChanges:
                    transition = new ActiveRevertChangesFileTransition(Logger);
                    break;
                case ProjectFileAction.ReplaceFile:
                    return ReplaceFileTransition(pFileTransitionArgs);
                case ProjectFileAction.OpenRevision:
                    return OpenFileRevisionTransition(pFileTransitionArgs);
                case ProjectFileAction.SyncFile:
                    return SyncFileTransition(pFileTransitionArgs);
                case ProjectFileAction.RefreshDms:
                    // Waits synchronously for the async DMS refresh to produce its result.
                    return RefreshDmsFileTransition(pFileTransitionArgs).Result;
            }

            if (transition == null)
                return false;

            return DoFileTransition(transition, pFileTransitionArgs);
        }

        /// <summary>
        /// Finds the open document by working copy path and refreshes its checkout state, then
        /// posts a refresh of the File Manager dock tab to the UI thread. It returns false when
        /// that path is not open under an ADMS document.
        /// </summary>
        private async Task<bool> RefreshDmsFileTransition(FileTransitionArgs pFileTransitionArgs)
        {
            string workingCopyPath = await pFileTransitionArgs.FileNode.ProjectFile.GetWorkingCopyPath();
            var dmsDocument = StudioViewModel.Descriptor.Documents[workingCopyPath]?.DMSDocument as ADMSDocument;
            if (dmsDocument == null)
                return false;

            dmsDocument.RefreshCheckOutState();
            Redline.Core.GetInvoker().BeginInvoke(new Action(Redline.Core.DockTabs["File Manager"].Refresh));
            return true;
        }

        /// <summary>
        /// Downloads the file if needed and then updates the open document, inside one token that
        /// is disposed afterwards. Any exception, from either step, returns false.
        /// </summary>
        private bool SyncFileTransition(FileTransitionArgs pTransitionArgs)
        {
            try
            {
                Services.Abstractions.ISyncFileTransition transition = new ActiveSyncFileTransition(Logger);
                using (var token = new ProjectFileToken(pTransitionArgs.FileNode))
                {
                    transition.DownloadIfNecessary(token, pTransitionArgs.ProgressViewMdoel);
                    transition.UpdateActiveDocument(token);
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Opens a downloaded revision. PDFs open in place from the temp file as revision
        /// documents. Other files are moved into a freshly named subfolder, renamed with the
        /// revision number, made read-only, and then opened either through the integration service
        /// for .bex files or with the shell's default program.
        /// </summary>
        private bool OpenFileRevisionTransition(FileTransitionArgs pTransitionArgs)
        {
            var revisionNode = pTransitionArgs.FileNode as ProjectFileRevisionNode;
            if (revisionNode == null)
                return false;

            if (revisionNode.IsPDF)
            {
                var revisionDocument = DMSStudioProjectDocument.CreateRevision(revisionNode, revisionNode.TempFilePath, revisionNode.RevisionNumber, _inputManager, _dmsManager);
                Redline.Core.Documents.Open(revisionNode.TempFilePath, false, out Documents.DocumentOpenResultEnu openResult, false, revisionDocument, null, default(CancellationToken), true, false);
                return true;
            }

            string tempFolder = Path.GetDirectoryName(revisionNode.TempFilePath);
            // Hashes a new GUID and maps each hash byte to a letter A to Z by value mod 26, e.g.
            // byte 27 gives 'B', to make a folder name that differs between calls.
            byte[] hash = BBMD5.ComputeHash(Guid.NewGuid().ToByteArray());
            StringBuilder folderName = new StringBuilder();
            foreach (byte value in hash)
            {
                folderName.Append((char)('A' + value % 26));
            }

            string fileName = Path.GetFileNameWithoutExtension(revisionNode.Label);
            string revision = string.Format("[{0}]", revisionNode.RevisionNumber);
            string extension = Path.GetExtension(revisionNode.Label);
            // E.g. label "Site.dwg" at revision 3 becomes "Site [3].dwg" in that folder, so
            // several revisions of one file can be open side by side.
            string revisionPath = Path.Combine(tempFolder, folderName.ToString(), string.Format("{0} {1}{2}", fileName, revision, extension));

            Directory.CreateDirectory(Path.GetDirectoryName(revisionPath));
            // The file is moved, not copied, so the temp path no longer exists afterwards.
            File.Move(revisionNode.TempFilePath, revisionPath);
            File.SetAttributes(revisionPath, FileAttributes.ReadOnly);

            if (string.Equals(extension, ".bex", StringComparison.OrdinalIgnoreCase))
            {
                var integrationService = new RevuIntegrationService();
                var revisionDocument = DMSStudioProjectDocument.CreateRevision(revisionNode, revisionPath, revisionNode.RevisionNumber, _inputManager, _dmsManager);
                return integrationService.OpenBexFile(revisionDocument);
            }

            // The returned process handle is disposed at once; the method does not wait for the
            // program.
            using (Process.Start(revisionPath)) { }
            return true;
        }

        /// <summary>
        /// Opens a project file. A file that is not yet open goes through the open transition. An
        /// open file is only brought forward when activation is requested, with the activation
        /// marshalled to the UI thread when needed. A node of another type or any exception returns
        /// false.
        /// </summary>
        private bool OpenFileTranstion(FileTransitionArgs pFileTransitionArgs)
        {
            try
            {
                var fileNode = pFileTransitionArgs.FileNode as ProjectFileNode;
                if (fileNode == null)
                    return false;

                IOpenFileTransition transition = new ActiveOpenFileTransition(false, true, _dmsManager, Logger, pFileTransitionArgs.Documents ?? Redline.Core.Documents, pFileTransitionArgs.ActivateDocument);
                using (var token = new ProjectFileToken(fileNode, pFileTransitionArgs.AlternateTempFilePath))
                {
                    if (!fileNode.IsOpen)
                    {
                        transition.UpdateActiveDocument(token);
                        return true;
                    }

                    if (!pFileTransitionArgs.ActivateDocument)
                        return true;

                    if (Revu.Application.GetInvoker().InvokeRequired)
                        Revu.Application.GetInvoker().Invoke(new Action(() => ActivateDocument(fileNode)));
                    else
                        ActivateDocument(fileNode);

                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Prefers the open working copy and falls back to the project copy. It copies the node's
        /// conflict flag onto the document's project file and refreshes its checkout state before
        /// activating it.
        /// </summary>
        private void ActivateDocument(ProjectFileNode pFileNode)
        {
            var transition = new OpenFileTransition(pFileNode);
            DMSStudioProjectDocument dmsDocument = transition.SourceWorkingCopy();
            if (dmsDocument == null)
                dmsDocument = transition.SourceProjectCopy();

            if (dmsDocument != null && dmsDocument.ProjectFile != null && pFileNode != null)
            {
                dmsDocument.ProjectFile.IsInConflict = pFileNode.IsInConflict;
                dmsDocument.RefreshCheckOutState();
            }

            var integrationService = new RevuIntegrationService();
            integrationService.ActivateDocument(dmsDocument);
        }

        /// <summary>
        /// Runs one transition with a token that carries the alternate temp path and rogue-edit
        /// flag; the token is disposed even on failure, and any exception becomes false.
        /// </summary>
        private bool DoFileTransition(IFileTransition pTransition, FileTransitionArgs pTransitionArgs)
        {
            try
            {
                using (var token = new ProjectFileToken(pTransitionArgs.FileNode, pTransitionArgs.AlternateTempFilePath, pTransitionArgs.WasRogueEdit))
                {
                    pTransition.UpdateActiveDocument(token);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The result reports only the replace transition; the working copy is then reopened with a
        /// fresh DMS document, started without waiting for it to finish.
        /// </summary>
        private bool ReplaceFileTransition(FileTransitionArgs pTransitionArgs)
        {
            IFileTransition transition = new ActiveReplaceFileTransition(_dmsManager, Logger, pTransitionArgs.SourcePath);
            bool result = DoFileTransition(transition, pTransitionArgs);
            UpdateDMSDocument(pTransitionArgs.FileNode as ProjectFileNode);
            return result;
        }

        /// <summary>
        /// Reopens the working copy on the UI thread bound to a new working copy DMS document,
        /// closing any other DMS document the open document held, as CreatePendingChange does.
        /// </summary>
        private async Task UpdateDMSDocument(IProjectFileNode pFileNode)
        {
            var dmsDocument = DMSStudioProjectDocument.FromProjectFile(pFileNode, DMSStudioProjectDocument.DocType.WorkingCopy, _inputManager, _dmsManager);
            string workingCopyPath = await pFileNode.ProjectFile.GetWorkingCopyPath();
            Revu.Application.GetInvoker().Invoke(new Action(() =>
            {
                Document document = Redline.Core.Documents.Open(workingCopyPath, false, out Documents.DocumentOpenResultEnu openResult, true, dmsDocument, null, default(CancellationToken), true, false);
                if (openResult == default(Documents.DocumentOpenResultEnu) && document != null)
                {
                    if (document.DMSDocument != null && dmsDocument != document.DMSDocument)
                    {
                        document.DMSDocument.Closed();
                    }
                    document.SetDMSDocument(dmsDocument);
                }
            }));
        }

        /// <summary>
        /// Blocks with a message pump for the working copy path, then overwrites that file with the
        /// given file unless both paths are the same. Either way, it ends by clearing attributes on
        /// the working copy so it is left writable.
        /// </summary>
        public void ReplaceFileWith(IProjectFileNode pProjectFile, string pPathOfNewFile)
        {
            Task<string> workingCopyTask = pProjectFile.ProjectFile.GetWorkingCopyPath();
            WaitToFinishAsyncTask(workingCopyTask);
            string workingCopyPath = workingCopyTask.Result;

            if (workingCopyPath != pPathOfNewFile)
            {
                if (File.Exists(workingCopyPath))
                {
                    // Attributes are reset first because File.Delete refuses read-only files.
                    File.SetAttributes(workingCopyPath, FileAttributes.Normal);
                    File.Delete(workingCopyPath);
                }
                File.Copy(pPathOfNewFile, workingCopyPath);
            }

            if (File.Exists(workingCopyPath))
            {
                File.SetAttributes(workingCopyPath, FileAttributes.Normal);
            }
        }

        /// <summary>
        /// Toggles markup display on the 3D control that shows the annotation and redraws it; the
        /// canvas is cast directly to DocumentCanvas.
        /// </summary>
        private void SetShowMarkups(IDocumentContextCore documentContextCore, Annotation3D annot3d, bool ShowMarkups)
        {
            BB3DControl control3D = (documentContextCore.DocumentCanvas as DocumentCanvas).Get3DControl(annot3d);
            control3D.ShowMarkups = ShowMarkups;
            control3D.Refresh();
        }

        /// <summary>
        /// Makes the annotation's scene active and applies the saved 3D position, passing the
        /// inverse of following as the second argument. Nothing happens when the context or canvas
        /// is not of the expected type or no control shows the annotation.
        /// </summary>
        private void Apply3DPosition(IDocumentContextCore dcc, Annotation3D annotation3D, string Position3D, bool following)
        {
            var documentContext = dcc as DocumentContext;
            BB3DControl control3D = (documentContext?.DocumentCanvas as DocumentCanvas)?.Get3DControl(annotation3D);
            if (control3D != null)
            {
                documentContext.ActiveScene3D = control3D.Scene;
                control3D.Apply3DPosition(Position3D, !following);
            }
        }

        /// <summary>
        /// Adapts the descriptor's join callback: combines endpoint and raw id into a project id
        /// and joins and opens that project.
        /// </summary>
        private async Task<bool> JoinProjectFunc(StudioEndpoint endPoint, StudioUser studioUser, string projectID)
        {
            var projectId = new StudioProjectId(endPoint, projectID);
            return await StudioViewModel.JoinAndOpenStudioProject(projectId, studioUser);
        }

        public void Initialize()
        {   
            // the program's container answers what 223's session layer asks its host
            new RevuStudioContainer();
            // DMS registration comes after the container so the credentials and DMS project
            // services can be resolved.
            RegisterAdmsConfig();
        }

        /// <summary>
        /// Registers the Studio project document factory and a "Studio Project" DMS configuration
        /// carrying the current credentials. It logs a message when the Studio project DMS
        /// singleton did not come into being.
        /// </summary>
        private void RegisterAdmsConfig()
        {
            var dmsMgr = DMSManager.Get();
            dmsMgr.RegisterFactory(new DMSStudioProjectFactory(dmsMgr));
            var credentials = ResolveCredentialsProvider();
            var dmsConfig = _dmsManager.CreateNewDMSConfig("Studio Project", -1);
            dmsConfig.LoginName = credentials.UserName;
            dmsConfig.Password = credentials.Password;
            dmsConfig.Initialize();
            _dmsManager.Add(dmsConfig);

            if (DMSStudioProject.Instance == null)
            {
                PDFUtil.Report.Msg("Studio projects failed to init!");
            }
        }

        /// <summary>
        /// Joins a project inside a progress dialog run through a synchronous Invoke on the UI
        /// thread. It turns off the Studio agreement prompt, starts the join command and polls
        /// every 100 ms until the sync event is set or the command's task has completed or faulted.
        /// Exceptions thrown while starting are shown as error messages.
        /// </summary>
        public virtual void JoinProject(string projectID)
        {
            Redline.Core.GetInvoker().Invoke(new Action(() => DialogStudioProgress.RunProgress(CoreLoc.Translated.StrProjects, 
            false, () => {
                _joinSync.Reset();
                try
                {
                    PreferencesAlias.Keg.ShowStudioAgreement = false;
                    var authenticationTask = StudioViewModel.JoinProjectCommand.ExecuteAsync(projectID, false);

                    while (!_joinSync.IsSet)
                    {
                        if (authenticationTask.IsFaulted || authenticationTask.IsCompleted)
                        {
                            return;
                        }
                        _joinSync.Wait(100);
                    }
                }
                catch (Exception e)
                {
                    _messageManager.DoErrorMessage(e.Message);
                }
            }, _dmsManager, 2000d)));
        }

        /// <summary>
        /// False when the project is not in the active list or its entry has no loaded project.
        /// </summary>
        public virtual bool ActivelyInProject(string projectID)
        {
            if (!StudioViewModel.ActiveProjects.ContainsKey(projectID))
                return false;
            return StudioViewModel.ActiveProjects[projectID]?.Project != null;
        }

        public virtual bool InProject
        {
            get
            {
                return StudioViewModel.ActiveProjects.Any();
            }
        }

        public virtual string ServerURL
        {
            get
            {
                return DradeZa.APreferences.Keg.StudioURL;
            }
        }

        /// <summary>
        /// Project infos from the dock tab's project list; an empty list when that list is null.
        /// </summary>
        public virtual List<StudioProjectInfo> GetProjectInfos()
        {
            List<StudioProjectInfo> list = new List<StudioProjectInfo>();
            if (DockTabStudioViewModel?.ProjectList != null)
            {
                list.AddRange(DockTabStudioViewModel.ProjectList.Select(proj => proj.ProjectInfo));
            }
            return list;
        }

        /// <summary>
        /// Runs the login command inside a progress dialog on the UI thread and waits for it to
        /// finish, so the caller is blocked for the whole login.
        /// </summary>
        public void Login()
        {
            Redline.Core.GetInvoker().Invoke(new Action(() =>
            {
                DialogStudioProgress.RunProgress("Logging In", false, () =>
                {
                    Instance.StudioViewModel
                        .LoginCommandExecute()
                        .ConfigureAwait(false)
                        .GetAwaiter()
                        .GetResult();
                }, _dmsManager, 2000d);
            }));
        }

        public void LeaveProject()
        {

        }

        /// <summary>
        /// Built once and cached. It chains a project-folder path function through the repository
        /// factory into the hierarchy, project and Studio cache services. The user-code provider is
        /// captured when first built; the hostname provider is resolved at that moment too.
        /// </summary>
        public IStudioCacheService ResolveStudioCacheService()
        {
            if (m_oStudioCacheService == null)
            {
                var oResolvedUserCodeProvider = ResolveUserCodeProvider();
                var hostnameProvider = HostnameProvider;

                ProjectItemRepositoryFactory oRepositoryFactory = new ProjectItemRepositoryFactory((userEmail, publicProjectID) =>
                {
                    var pathProvider = new ProjectFolderPathProvider(oResolvedUserCodeProvider);
                    return pathProvider.GetPath(new ProjectKey(null, userEmail, publicProjectID));
                }, Logger);

                ProjectCacheService projectHierarchyCacheService = new ProjectCacheService(new ProjectHierarchyCacheService(hostnameProvider, oRepositoryFactory));

                m_oStudioCacheService = new StudioCacheService(projectHierarchyCacheService);
            }

            return m_oStudioCacheService;
        }

        /// <summary>
        /// Not cached: online, it is the authenticated connection's provider; offline, a new one is
        /// built from Studio preferences on each call.
        /// </summary>
        public IHostnameProvider ResolveHostnameProvider()
        {
            if (StudioViewModel.Online)
                return StudioViewModel.StudioUser.AuthenticatedConnection.HostnameProvider;
            return new OfflineHostnameProvider(StudioViewModel.StudioPreferences);
        }

        /// <summary>
        /// The Studio cache's root folder: the SDK's default, below the user's local application data.
        /// </summary>
        public ICacheRootPathProvider ResolveCacheRootPathProvider()
        {
            return new DefaultCacheRootPathProvider();
        }

        /// <summary>
        /// A new provider on each call; its values are read live from the signed-in user or
        /// preferences.
        /// </summary>
        public ICredentialsProvider ResolveCredentialsProvider()
        {
            return new DummyCredentialsProvider();
        }

        public IUserAgentProvider ResolveUserAgentProvider()
        {
            if (m_oUserAgentProvider == null)
            {
                m_oUserAgentProvider = new DefaultUserAgentProvider();
            }
            return m_oUserAgentProvider;
        }

        /// <summary>
        /// Built once from the view mode, the default path and a user agent factory combining a
        /// fixed cache agent string with the application's user agent.
        /// </summary>
        public IUserCodeProvider ResolveUserCodeProvider()
        {
            if (m_oUserCodeProvider == null)
            {
                var oPathProvider = new DefaultUserCodeProviderPath();
                string sUserAgent = ResolveUserAgentProvider().GetUserAgent();
                m_oUserCodeProvider = new DefaultUserCodeProviderService(Revu.Application.IsInViewMode, oPathProvider, new Mirilix.Studio.Client.UserAgents.UserAgentFactory("Mirilix-Studio-Cache/3.0", sUserAgent));
            }
            return m_oUserCodeProvider;
        }

        /// <summary>
        /// Migrates legacy cache data into the current cache and project cache roots; runs on each
        /// login.
        /// </summary>
        public void DoMigrationWorkflow()
        {
            var legacyPath = StudioViewModel.Descriptor.StudioBehaviors.LegacyCacheRootPathProvider.GetBasePath();

            var newCachePath = StudioViewModel.Descriptor.StudioBehaviors.CacheRootPathProvider.GetBasePath();

            var projectCachePath = StudioViewModel.Descriptor.StudioBehaviors.ProjectCacheRootPathProvider.GetBasePath();

            new StudioMigratorService(legacyPath, newCachePath, projectCachePath).MigrateCache();
        }

        /// <summary>
        /// Clears attributes before deleting so a read-only working copy can still be removed; a
        /// missing file is ignored.
        /// </summary>
        public async Task DeleteProjectCopy(IProjectFileNode pFileNode)
        {
            string sPath = await pFileNode.ProjectFile.GetWorkingCopyPath();
            if (File.Exists(sPath))
            {
                File.SetAttributes(sPath, FileAttributes.Normal);
                File.Delete(sPath);
            }
        }

        /// <summary>
        /// Busy-waits on the calling thread, pumping Windows Forms messages, until the task
        /// completes, is cancelled or faults. It does not rethrow a fault, so callers reading
        /// Result get the exception there.
        /// </summary>
        public static void WaitToFinishAsyncTask(Task pTask)
        {
            while (!pTask.IsCompleted && !pTask.IsCanceled && !pTask.IsFaulted)
            {
                System.Windows.Forms.Application.DoEvents();
            }
        }

        public bool IsFeatureSupported(Feature pFeature)
        {
            if (StudioViewModel.Online)
                return _onlineFeatures.Contains(pFeature);
            return _offlineFeatures.Contains(pFeature);
        }

        /// <summary>
        /// Re-queries the commands that depend on the view mode; nothing is made for it before the
        /// Studio view model is loaded.
        /// </summary>
        public void UpdateView()
        {
            if (!IsLoaded)
                return;

            StudioViewModel?.CreateNewSessionCommand?.RaiseCanExecuteChanged();
            StudioViewModel?.CreateNewProjectCommand?.RaiseCanExecuteChanged();
            DockTabStudioViewModel?.FinishSessionCommand?.RaiseCanExecuteChanged();
            StudioViewModel?.SessionViewModel?.LaunchSettingsCommand?.RaiseCanExecuteChanged();
            StudioViewModel?.SessionViewModel?.UploadSessionDocumentsCommand?.RaiseCanExecuteChanged();
        }

        public bool CancelledLogin { get; set; }

        /// <summary>
        /// Gets a user id token through Windows authentication against the server's WCF hostname.
        /// The call is synchronous and wrapped in a completed task, so failures are thrown to the
        /// caller rather than returned in a faulted task.
        /// </summary>
        private class WindowsAuthenticator : IAlternateAuthenticator, Mirilix.Studio.Client.SDK.IAlternateAuthenticator
        {
            private readonly string userAgent;

            public WindowsAuthenticator(string userAgent)
            {
                this.userAgent = userAgent;
            }

            public Task<string> GetUserIdToken(IHostnameProvider hostnameProvider)
            {
                try
                {
                    return Task.FromResult(WindowsAuthentication.Authenticate(hostnameProvider.WinAuthWcfHostname, userAgent));
                }
                catch (SecurityNegotiationException e)
                {
                    PDFUtil.Report.ErrSilent(e);
                    // Known failures become user-facing errors: an unreachable destination means
                    // the server lacks Windows authentication, failed authentication becomes a
                    // credentials mismatch, and a TLS authentication failure under a web exception
                    // means no secure connection. Anything else is rethrown unchanged after being
                    // logged silently.
                    if (e.InnerException is FaultException fe)
                    {
                        if (fe.Code.SubCode.Name.Equals("DestinationUnreachable", StringComparison.OrdinalIgnoreCase))
                        {
                            throw new StudioException(string.Format(CoreLoc.Translated.StrServerDoesNotSupportWindowsAuthentication, hostnameProvider.DisplayHostname), e);
                        }
                        else if(fe.Code.SubCode.Name.Equals("FailedAuthentication", StringComparison.OrdinalIgnoreCase))
                        {
                            throw new CredentialsMismatchException();
                        }
                    }
                    else if (e.InnerException is WebException we &&
                             we.InnerException is AuthenticationException)
                    {
                        throw new StudioException(string.Format(CoreLoc.Translated.StrUnableEstablishSecureConnection, hostnameProvider.DisplayHostname), e);
                    }

                    throw;
                }
            }

            /// <summary>
            /// The SDK interface is served by the same implementation.
            /// </summary>
            Task<string> Mirilix.Studio.Client.SDK.IAlternateAuthenticator.GetUserToken(Mirilix.Studio.Client.SDK.IHostnameProvider hostnameProvider)
            {
                return GetUserIdToken(hostnameProvider);
            }
        }

        /// <summary>
        /// Credentials come from the signed-in Studio user when there is one and from stored
        /// preferences otherwise.
        /// </summary>
        private class DummyCredentialsProvider : ICredentialsProvider
        {
            public string UserName
            {
                get
                {
                    var myStudioUser = Instance.StudioViewModel.StudioUser;
                    return myStudioUser != null ? myStudioUser.Info.DefaultSessionAttendeeName : PreferencesAlias.Keg.SessionUserName;
                }
            }

            public string Email
            {
                get
                {
                    var myStudioUser = Instance.StudioViewModel.StudioUser;
                    return myStudioUser != null ? myStudioUser.Info.Id.Value : PreferencesAlias.Keg.SessionUserEmail;
                }
                // Writes only the preference, so while a user is signed in, the getter keeps
                // returning that user's id instead of the new value.
                set
                {
                    PreferencesAlias.Keg.SessionUserEmail = value;
                }
            }

            public string Password => PreferencesAlias.Keg.SessionUserPassword;

            public string TempPassword => PreferencesAlias.Keg.SessionUserPassword;

            public bool HasRememberedPassword => !string.IsNullOrEmpty(PreferencesAlias.Keg.SessionUserPassword);

            public StudioCredentialType RequestedAuthMode { get; set; }
        }
    }
}
