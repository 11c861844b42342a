/*
 * Sets up the main Revu application object and handles its view mode, sign-in and a few user
 * commands. The constructor registers the instance as the application and message sink, then
 * builds the managers in a fixed order: resources, recent files, token cache, the multi-instance
 * manager, OnInitialize, DMS factories, then the control and Studio. It also hooks its own events,
 * theme changes, the entitlement callback and commands sent by other instances. Entitlement, login
 * refresh and start-up all switch modes through SetInViewMode, which raises ViewModeChanged so
 * that OnViewModeChanged can update the context model and show the view-mode message.
 */
using Mirilix.Admin.Library;
using Mirilix.Core.RecentsDb;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interop;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.FeatureFlags.Core;
using DradeZa;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Windows.Chromium;
using Mirilix.Windows.DMS;
using Mirilix.Windows.DMS.SharePoint;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Support.Preferences;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.Markup.Summary;
using Mirilix.Windows.Tabs.Studio;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.Tabs.ToolChest;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.View.Input.Add;
using Mirilix.Windows.View.Input.Edit;
using Mirilix.Windows.View.MarkupButtons.PhotoPreview;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using Mirilix.Framework;
using Mirilix.Framework.DMS.ProjectWise;
using Mirilix.Framework.DMS.SharePoint;
using Mirilix.Framework.DMS.WinFile;
using Mirilix.Framework.View.MarkupButtons.PhotoPreview;
using Mirilix.Redline;
using Mirilix.Framework.Dialogs;
using IAddAnnotation = Mirilix.Windows.View.Input.Add.IAddAnnotation;
using IPhotoPreviewModelFactory = Mirilix.Windows.View.MarkupButtons.PhotoPreview.IPhotoPreviewModelFactory;
using IUserSettings = Mirilix.Types.Core.Interfaces.IUserSettings;
using Mirilix.Core.Localization;
using Mirilix.Core.Application.InAppUpdate;
using Mirilix.Core.Utilities.Brand;
using Mirilix.Windows.InAppUpdate;
using DMSSharePointFactory = Mirilix.Framework.DMS.SharePoint.DMSSharePointFactory;
using SaveAsType = Mirilix.Framework.SaveAsType;

namespace Mirilix.Windows
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Primary interface to Revu function
    /// </summary>
    public partial class Revu : Redline, IRedlineContainer, IShowMessage, IUserSettings, IParentForm, IPhotoPreviewModelFactory
    {
        #region Events

        /// <summary>
        /// Determines whether a view switch event has occurred
        /// </summary>
        public event HandlerDocument OnDocumentViewSwitch;
        /// <summary>
        /// Determines whether they should prompts to change security
        /// </summary>
        public event HandlerDocumentRetBool OnPropmtDocumentChangeSecurity;
        /// <summary>
        /// Determines whether they should prompts to change protection
        /// </summary>
        public event HandlerDocumentRetBool OnPropmtDocumentChangeProtection;
        /// <summary>
        /// Determines whether the security has changed
        /// </summary>
        public event HandlerBool OnDocumentChangeSecurity;

        /// <summary>
        /// Determines whether the protection has changed
        /// </summary>
        public event HandlerBool OnDocumentChangeProtection;
        /// <summary>
        /// Event for when view mode is changed
        /// </summary>
        public event EventHandler ViewModeChanged;
        /// <summary>
        /// StudioDashboardTab closed handler
        /// </summary>
        public event StudioDashboardTabHandler OnStudioDashboardTabClosed;

        /// <summary>
        /// StudioDashboardTab activated handler
        /// </summary>
        public event StudioDashboardTabHandler OnStudioDashboardTabActivated;
        /// <summary>
        /// color update handler
        /// </summary>
        public event Handler OnColorUpdate;

        #endregion

        #region Initialization

        /// <summary>
        /// Creates a new instance of Revu
        /// </summary>
        public Revu(RevuControl pControl)
        {
            // Save refrence to application instance
            Application = this;
            // Revu implements IShowMessage, so the instance is also the message manager that
            // messages are sent to.
            _messageManager = this;
            // Save refrence to the control
            m_oRevuControl = pControl;

            // Registers the Resources type and its manifest base name with the high-resolution
            // resource manager before any of the managers below are created.
            HighResResourceManager.Initialize(typeof(Resources), "Mirilix.Windows.Properties.Resources");
            // Win32 call that stops Windows from replacing an unresponsive window of this process
            // with a ghost window.
            User32.DisableProcessWindowsGhosting();

            // The recent-files database is created with a mutex built from RecentFilesMutexKey and
            // a file source from the utilities factory.
            m_oRecentFilesDb = new RecentFilesDb(new BBMutex(RecentFilesDb.RecentFilesMutexKey, true), UtilitiesFactory.Worker.CreateFileSourceFactory());
            // This is a static event, so the handler is attached here, ahead of OnInitialize and
            // the manager setup below.
            Mirilix.Windows.Support.Preferences.PreferenceManager.OnConstructed += PreferenceManager_OnConstructed;
            // EntitlementService is read during construction, so it must already be usable before
            // OnInitialize runs.
            NamedUserTokenCache = new Support.NamedUserTokenCache(UtilitiesFactory.Worker.GetLogger(), EntitlementService);

            // Disable Auto-Hide until everything is loaded
            m_oRevuControl.CachedFullScreen = false;
            m_oRevuControl.CachedMenuStripVisible = true;
            m_oRevuControl.AutoHideTabs = false;
            // The control is marked as not yet shown, and the hover bar is removed and hidden.
            m_oRevuControl.IsShown = false;
            m_oRevuControl.HoverBar = null;
            m_oRevuControl.ShowHoverBar = false;

            //setup multirevumanager, used for detecting other instances of revu running on the same machine
            SetupMultiRevuManager(pControl);

            // Initialize default manager
            m_oAnnotationStateManager = new AnnotationStateManager();

            // Runs after the annotation state manager exists and before any DMS factory is
            // registered.
            OnInitialize();

            // The four DMS factories are registered before DMSManager.Initialize, so they are in
            // place when the manager initializes.
            DMSWinFilesFactory.Register();

            DMSProjectWiseFactory.Register();
            DMSSharePointFactory.Register();
            DMSStudioProjectFactory.Register();

            DMSManager.Initialize();
            // ADMS_CanLogout is asked whenever the DMS manager checks whether logout is allowed.
            DMSManager.CanLogout += ADMS_CanLogout;

            // Revu subscribes to its own events, so raising them reaches the handler methods in
            // this class.
            OnDocumentChangeSecurity += DocumentChangeSecurity;

            OnDocumentChangeProtection += DocumentChangeProtection;

            OnPropmtDocumentChangeSecurity += PromptDocumentChangeSecuritys;

            OnPropmtDocumentChangeProtection += PromptDocumentChangeprotections;

            // SetInViewMode raises ViewModeChanged only after a real switch, and that reaches
            // OnViewModeChanged.
            ViewModeChanged += OnViewModeChanged;
            // The control is initialized only after Revu's own handlers are attached.
            m_oRevuControl.OnInitialize();
            StudioManager.Instance.Initialize();

            ChromiumManager.AttachAssemblyResolver();


            // Every theme change, including one made through the Theme setter, triggers
            // DoColorUpdate.
            BBTheme.ThemeChanged += (sender, eventArgs) =>
            {
                DoColorUpdate();
            };

            // On each entitlement change, the application goes to view mode when
            // Application.MarkupMode is disabled and leaves it when the feature is enabled. False
            // is passed as pClearFullScreenMode.
            EntitlementService.EntitlementChangedSetup(() =>
                SetInViewMode(!EntitlementService.IsFeatureEnabled("Application.MarkupMode"), false));

            // Command sent by another Revu instance; the sender and the argument dictionary are
            // ignored, and only the token cache is refreshed.
            MultiRevuManager.RegisterCommand("RefreshUser", (s, dict) =>
            {
                NamedUserTokenCache.Refresh();
            });

            // Another instance asks for the machine license cache to be refreshed; this instance
            // re-raises its entitlement change so that subscribers, such as the callback above,
            // re-evaluate.
            MultiRevuManager.RegisterCommand(MultiRevuManagerCommands.RefreshMachineLicenseCacheCommand, (s, dict) =>
            {
                EntitlementService.RaiseEntitlementChanged();
            });
            // Done last, once the themes and managers above are set up.
            CheckResolvedThemeFont();
        }

        /// <summary>
        /// The manager is held in a static field, so constructing a second Revu replaces the first
        /// one's manager.
        /// </summary>
        internal static void SetupMultiRevuManager(Control pControl) => _MultiRevuManager = new MultiRevuManager(pControl);
        #endregion

        #region Managers/Manager Controlers

        /// <summary>
        /// gets the main revu application window (FormRedline)
        /// </summary>
        private FormRedline MainWindow => (RevuControl.Parent as FormRedline);

        /// <summary>
        /// The signed-in user's tokens; built with Revu, before its managers, which sign in through it.
        /// </summary>
        public INamedUserTokenCache NamedUserTokenCache { get; }

        #endregion

        #region Themes

        /// <summary>
        /// The getter passes through to BBTheme. The setter suspends drawing and then layout around
        /// the assignment, and resumes them in reverse order, so the window repaints once after the
        /// theme is applied.
        /// </summary>
        public ITheme Theme
        {
            get
            {
                return BBTheme.Theme;
            }
            set
            {
                User32.SuspendDrawing(MainWindow);
                MainWindow.SuspendLayout();
                BBTheme.Theme = value;
                MainWindow.ResumeLayout();
                User32.ResumeDrawing(MainWindow);
            }
        }

        #endregion

        #region UserData

        /// <summary>
        /// Gets whether the application is in view mode
        /// </summary>
        public override bool IsInViewMode => DocSecurityFlags.IsInViewMode;

        #endregion

        /// <summary>
        /// Copies the new mode to the context model. The message appears only in view mode while
        /// markup mode is entitled, that is, when markup was possible; the show-again manager keyed
        /// by KEY_ViewModeMsg can suppress it.
        /// </summary>
        protected void OnViewModeChanged(object sender, EventArgs e)
        {
            this.RevuContextModel.IsViewMode = Revu.Application.IsInViewMode;
            if (Revu.Application.IsInViewMode && this.EntitlementService.IsFeatureEnabled("Application.MarkupMode"))
            {
                this.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK, DialogMessage.DialogMessageEnum.Msg, null, Revu.Application.Title, CoreLoc.Translated.StrViewModeMessage, KEY_ViewModeMsg, false);
            }
        }

        /// <summary>
        /// Awaits the token refresh, shows the refreshed user in the main window, then forces view
        /// mode if markup is not entitled. It never switches out of view mode.
        /// </summary>
        public async Task LoginRefresh(bool pCanShowDisconnectedWarning)
        {
            await NamedUserTokenCache.LoginRefresh(pCanShowDisconnectedWarning);
            UpdateActiveUserData();

            if (!EntitlementService.IsFeatureEnabled("Application.MarkupMode"))
            {
                SetInViewMode(true, false);
            }
        }
        /// <summary>
        /// Clears the displayed user only when the token cache reports a successful logout;
        /// otherwise it returns false and the window is left as is.
        /// </summary>
        public async Task<bool> Logout()
        {
            if (await NamedUserTokenCache.Logout())
            {
                (RevuControl.Parent as FormRedline)?.UpdateActiveUser(null);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true when there is no Studio view model or it is no longer logged in. With
        /// StudioViewModel null, null != true gives true; if the logout leaves it logged in, false
        /// is returned.
        /// </summary>
        private async Task<bool> NamedUserTokenCache_OnLogOut()
        {
            var mirilixStudio = StudioManager.Instance?.StudioViewModel;
            if (mirilixStudio?.IsLoggedIn == true)
            {
                await mirilixStudio.LogoutCommand.ExecuteAsync(null, false);
            }

            return mirilixStudio?.IsLoggedIn != true;
        }

        /// <summary>
        /// The Studio auto-login is started without being awaited. The cloud service setup then
        /// runs on a background task only when a token getter is given.
        /// </summary>
        private void NamedUserTokenCache_OnLogin(Func<Task<string>> getUserToken, Func<Task<Tuple<string, string>>> getUserIdTokenAndAccessToken, IHostnameProvider discovery)
        {
            var mirilixStudio = StudioManager.Instance?.StudioViewModel;
            if (mirilixStudio != null && mirilixStudio.IsLoggedIn == false && mirilixStudio.IsStudioOrgAdminEnabled)
            {
                mirilixStudio.AutoLoginCommand.ExecuteAsync(null, false);
            }

            if (getUserToken != null)
            {
                Task.Run(async () =>
                {
                    try
                    {
                    // Cloud toolsets are initialized only when the "Tool Chest Classic" tab is a
                    // DockTabToolChest and a discovery provider was passed.
                    if (DockTabs["Tool Chest Classic"] is DockTabToolChest && discovery != null)
                    {
                        var cloudToolsets = discovery.CloudToolsetsService;
                        var mirilixCloud = discovery.MirilixCloud;
                        await CloudToolsetService.Instance.Initialize(cloudToolsets, mirilixCloud, getUserToken);
                    }

                    if (discovery != null)
                    {
                        var estimatesService = discovery.MirilixEstimatesService;
                        CloudSummaryService.Instance.Initialize(estimatesService, getUserIdTokenAndAccessToken);
                        // MainWindow is null when the control's parent is not a FormRedline, and
                        // then the subscription URL is not set.
                        MainWindow?.SetMirilixSubscriptionURL(discovery.MirilixSubscription);
                        
                        SuggestionsURL = discovery.Suggestions;
                        
                    }
                    else
                    {
                        // Without a discovery provider, the two endpoints are looked up by name
                        // through the Studio discovery service. A missing API leaves its URL
                        // unchanged, and the estimates summary service is not initialized on this
                        // path.
                        var discoveryservice = UtilitiesFactory.Worker.GetStudioDiscoveryService();
                        if (discoveryservice != null)
                        {
                            var api = await discoveryservice.GetApi("MirilixSubscription", true);
                            if(api != null)
                            {
                                MainWindow?.SetMirilixSubscriptionURL(api.FullUrl);
                            }

                            api = await discoveryservice.GetApi("Suggestions", true);
                            if (api != null)
                            {
                                SuggestionsURL = api.FullUrl;
                            }
                        }


                    }
                    }
                    catch (Exception e)
                    {
                        // Any failure in the background setup is reported and swallowed here,
                        // because nothing awaits the task.
                        PDFUtil.Report.Err(e);
                    }

                });
            }

        }
        /// <summary>
        /// Keeps the Excel live link manager in step with the ExcelLiveLink feature: it is closed
        /// and dropped when the feature is lost, created when it is gained, and otherwise left
        /// alone. Palettes, colour events and the Drawings-to-BIM plugins are refreshed every time.
        /// </summary>
        private void OnEntitlementChanged(object sender, EventArgs e)
        {
            var isExcelLinkEnabled = EntitlementService.IsFeatureEnabled("ExcelLiveLink");
            if (m_oExcelLiveLinkManager != null && !isExcelLinkEnabled)
            {
                m_oExcelLiveLinkManager.CloseLiveLink();
                m_oExcelLiveLinkManager = null;
            }
            else if (m_oExcelLiveLinkManager == null && isExcelLinkEnabled)
            {
                m_oExcelLiveLinkManager = new ExcelLiveLinkManager(this);
            }

            m_oToolbarManager.UpdateColorPalettes();
            m_oAnnotationToolbarManager.ReattachColorSelectionEvents();
            LoadOrUnloadDrawingsToBim();
        }

        private void LoadOrUnloadDrawingsToBim()
        {
            try
            {
                // Check for entitlement.
                var toBimEntitlement = APreferences.Keg.CanDrawingsToBim ||
                                       EntitlementService.IsCloudFeatureEnabled("labs-drawings2bim");

                // Entitlement comes from either the preference or the cloud feature. If entitled
                // with Revit installed but Navisworks missing, the install runs; if not entitled
                // and either plugin is present, the uninstall runs.
                var revitInstalled = GenericRegistryValues.IsRevitLabsInstalled();
                var navisInstalled = GenericRegistryValues.IsNavisworksLabsInstalled();
                if (toBimEntitlement)
                {
                    // Make sure that Drawings to BIM form is downloaded
                    if (!revitInstalled || !navisInstalled)
                    {
                        AdminManager.LaunchAdmin("/instlabs", false, false, true);
                    }
                }
                else
                {
                    // If the plugins are installed, uninstall them when the feature is not available
                    if (revitInstalled || navisInstalled)
                    {
                        AdminManager.LaunchAdmin("/uninstlabs", false, false, true);
                    }
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }


        /// <summary>
        /// Does nothing when the control's parent is not a FormRedline.
        /// </summary>
        public void UpdateActiveUserData()
        {
            (RevuControl.Parent as FormRedline)?.UpdateActiveUser(NamedUserTokenCache);
        }


        /// <summary>
        /// Switched if we are in view mode or not
        /// </summary>
        /// <param name="pViewMode">Determines if we are to go to view mode or out of view mode</param>
        /// <param name="pClearFullScreenMode">if we should clear full screen mode when switching to view mode</param>
        internal void SetInViewMode(bool pViewMode, bool pClearFullScreenMode)
        {
            // Records whether drawing and layout are suspended, so that the catch block resumes
            // them only in that case.
            var suspended = false;
            try
            {
                // Returns early when the mode is unchanged, so ViewModeChanged is not raised.
                if (IsInViewMode == pViewMode)
                    return;

                // if the feature shouldnt be here, dont switch to full mode, or by leaving full mode
                if (EntitlementService?.IsFeatureEnabled("Application.MarkupMode") != true && !pViewMode)
                    return;

                User32.SuspendDrawing(MainWindow);
                MainWindow?.SuspendLayout();
                suspended = true;
                // The nav bar height is captured before the components switch and restored
                // afterwards if it was positive; it is -1 when there is no workspace container.
                var navBarSize = MainWorkspaceContainerControl?.NavBarHeight ?? -1;
                // Returns input to the default interaction before the mode flag changes.
                InputManager?.SetDefaultInteraction();
                // IsInViewMode reads this flag, so it is set before the components below apply the
                // new mode.
                DocSecurityFlags.IsInViewMode = pViewMode;
                MenuManager?.SetViewMode(pViewMode);
                DockContainer?.SetViewMode(pViewMode);
                MainWorkspaceContainerControl?.SetViewMode(pViewMode);
                AnnotationToolbarManager?.SetViewMode(pViewMode);
                ToolbarManager?.SetViewMode(pViewMode);
                StudioManager.Instance?.UpdateView();

                if (navBarSize > 0)
                    MainWorkspaceContainerControl.NavBarHeight = navBarSize;

                RefreshDisplay();
                MainWindow?.ResumeLayout();
                User32.ResumeDrawing(MainWindow);
                suspended = false;

                // Raised only after layout and drawing have resumed; it is not raised when an
                // exception is caught below.
                ViewModeChanged?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                // The exception is reported and counted as handled, and the suspended window is
                // resumed so it is not left frozen.
                PDFUtil.Report?.Err(ex);
                UtilitiesFactory.Worker?.GetAnalytics()?.HandledException(ex, "Catching Exception that was crashing Revu.");
                if (suspended)
                {
                    MainWindow?.ResumeLayout();
                    User32.ResumeDrawing(MainWindow);
                }
            }
        }

        /// <summary>
        /// Puts the application, once, in the mode its entitlement allows (view mode without
        /// Application.MarkupMode) before a reader of the mode such as the Studio view model is
        /// made; from another thread it waits until the main thread has switched. Later changes
        /// come through the entitlement callback. Without an entitlement service the mode stays.
        /// </summary>
        internal void EnsureInitialModeSync()
        {
            if (_initialModeEnsured || EntitlementService == null)
                return;

            // The flag is set before switching, so a repeated or re-entrant call returns at once.
            _initialModeEnsured = true;
            // The target mode is computed on the calling thread; Invoke then blocks until the main
            // thread has applied it.
            bool viewMode = !EntitlementService.IsFeatureEnabled("Application.MarkupMode");
            var invoker = GetInvoker();
            if (invoker != null && invoker.InvokeRequired)
                invoker.Invoke(() => SetInViewMode(viewMode, false));
            else
                SetInViewMode(viewMode, false);
        }

        /// <summary>
        /// Set once by EnsureInitialModeSync and never cleared here.
        /// </summary>
        private bool _initialModeEnsured;

        /// <summary>
        /// For an add-annotation tool other than EllipseCutout, the temp annotation is rebuilt. It
        /// comes from the tool chest's selected item in properties mode, otherwise from the
        /// defaults for the new interaction. Other tools, EllipseCutout included, only clear the
        /// temp annotations they cannot support.
        /// </summary>
        public void ProcessInteractionModeSwitch(string pLastInteraction, string pInteraction)
        {
            var currentInteraction = InputManager.CurrentInteraction;
            var addInteraction = currentInteraction as IAddAnnotation;
            if (addInteraction != null && addInteraction.GetType() != typeof(EllipseCutout))
            {
                //if we are currently creating a markup, lets ditch that
                if (TempAnnotation != null)
                {
                    // Cleared first, so in properties mode with no selected item the temp
                    // annotation stays null.
                    TempAnnotation = null;
                }

                // The feature flag chooses between the new tool chest model and the classic docked
                // tab.
                if (FeatureFlagsCollection.Current[FeatureFlagDefinition.OpenNewToolChest])
                {
                    var model = Application.ToolSetManager.DockTabToolChestViewModel;
                    if (model.IsPropertiesMode)
                    {
                        var selectedItem = model.SelectedItem;
                        if (selectedItem != null)
                        {                        
                            TempAnnotation= selectedItem.PrimaryAnnotation;
                        }
                    }
                    else
                    {
                        TempAnnotation = m_oDefaultsManager.GetDefaultAnnotation(pInteraction);
                    }
                }
                else  //Old ToolChest
                {
                    var oldModel = DockTabs["Tool Chest Classic"] as DockTabToolChest;
                    if (oldModel.IsPropertiesMode)
                    {
                        var selectedItem = oldModel.SelectedItem;
                        if (selectedItem != null)
                        {                        
                            TempAnnotation= selectedItem.PrimaryAnnotation;
                        }
                    }
                    else
                    {
                        TempAnnotation = m_oDefaultsManager.GetDefaultAnnotation(pInteraction);
                    }
                }

                // Built only after TempAnnotation has been chosen above.
                addInteraction.BuildTempAnnotation();
                var context = ActiveDocumentContext;
                if (context != null)
                {
                    var lastInteraction = InputManager.GetInteraction(pLastInteraction);
                    // Going from EditField to AddField keeps the active annotation; every other
                    // switch clears both the context's active annotation and the input annotation.
                    if (!(lastInteraction is EditField && addInteraction is AddField))
                    {
                        context.ActiveAnnotation = null;
                        InputManager.CurrentInputAnnotation = null;
                    }
                }
            }
            else
            {
                // Clear the temp annotations when the new tool doesn't support temp annotations.
                if (!currentInteraction.SupportsTempAnnotations)
                {
                    TempAnnotations.Clear();
                }
            }
        }

        /// <summary>
        /// Select-all leaves an add-annotation tool by returning to the default interaction.
        /// </summary>
        public void ProcessSelectAll()
        {
            if (InputManager.CurrentInteraction is IAddAnnotation)
            {
                InputManager.SetDefaultInteraction();
            }
        }
        #region Status Bar Overloads

        /// <summary>
        /// False when the toolbar manager has not been created yet.
        /// </summary>
        public bool CanPinFeature(string pFeature)
        {
            return m_oToolbarManager != null && m_oToolbarManager.ContainsItem(pFeature);
        }

        /// <summary>
        /// Null when the toolbar manager has not been created yet.
        /// </summary>
        public ToolStripDropDownMenu GetPinDropDown(string pFeature)
        {
            return m_oToolbarManager != null ? m_oToolbarManager.GetPinDropDown(pFeature) : null;
        }

        /// <summary>
        /// Null while ExcelLiveLink is not entitled, because OnEntitlementChanged drops the
        /// manager.
        /// </summary>
        internal ExcelLiveLinkManager ExcelLinkManager => m_oExcelLiveLinkManager;

        #endregion

        public void DoFocus()
        {
            m_oRevuControl.MainWorkspaceContainerControl.DoFocus();
        }

        /// <summary>
        /// Set by the login background task, so it can be written from a thread other than the UI
        /// thread.
        /// </summary>
        public string SuggestionsURL { get; set; }

        private List<string> QueueStudioURLs = new List<string>();

        /// <summary>
        /// Lazy with the default thread-safety mode, so the update process is created once, on the
        /// first access to Value.
        /// </summary>
        private readonly Lazy<InAppUpdateProcess> _inAppUpdate = new Lazy<InAppUpdateProcess>(CreateInAppUpdate);

        /// <summary>
        /// The update process, created on first use from the installed serial number, the brand and the
        /// update service that the utilities factory discovers.
        /// </summary>
        private static InAppUpdateProcess CreateInAppUpdate()
        {
            // The parse result is ignored; a missing or non-numeric serial leaves value at 0.
            int.TryParse(GenericRegistryValues.SerialNumberFromRegistry, out var value);
            IUtilitiesFactory worker = UtilitiesFactory.Worker;
            IBrandManager brand = worker.GetBrand();
            UpdateClientFactory factory = new UpdateClientFactory(worker.GetHttpClientFactory(), worker.GetStudioDiscoveryService(), brand.GetUserAgent());
            return new InAppUpdateProcess(factory, brand, value, PDFUtil.Report, worker.GetAnalytics());
        }

        /// <summary>
        /// Defaults to the Startup invoker; the first call also creates the update process.
        /// </summary>
        public async Task CheckForUpdatesAsync(InAppUpdateProcess.UPDATE_INVOKER updateInvoker = InAppUpdateProcess.UPDATE_INVOKER.Startup)
        {
            await _inAppUpdate.Value.CheckForUpdatesAsync(updateInvoker);
        }

        /// <summary>
        /// Sends the support e-mail; the user chooses to attach the zipped log files (Yes), send without
        /// them (No) or not send (Cancel).
        /// </summary>
        public void HelpReportIssue()
        {
            try
            {
                DialogQuestion dialog = new DialogQuestion();
                dialog.SetupQuestion(CoreLoc.Translated.StrTitleAskAttachLogsSupport, CoreLoc.Translated.StrAskAttachLogsSupport, DialogQuestion.DialogQuestionEnum.Yes_No_Cancel);
                DialogResult result = dialog.ShowDialog();
                if (result == DialogResult.Cancel)
                {
                    return;
                }

                bool attachLogs = result == DialogResult.Yes;
                AdminManager adminManager = new AdminManager((Form)null);
                // Logs are zipped only on Yes; whether feature "Q" is enabled is passed to the
                // zip. On No the attachment path is null.
                string attachmentPath = attachLogs ? adminManager.ZipLogFiles(EntitlementService.IsFeatureEnabled("Q")) : null;
                IBrandManager brand = UtilitiesFactory.Worker.GetBrand();
                AdminManager.SupportEmailInfo emailInfo = new AdminManager.SupportEmailInfo
                {
                    pHandle = ParentWindow.Handle,
                    ProductName = string.Format(brand.ProductNameLongFormat, EntitlementService.ProductPackageName),
                    VersionNumber = brand.BuildVersion,
                    RevuYear = brand.ProductYear
                };
                adminManager.PopulateAndSendSupportEmail(emailInfo, attachmentPath, attachLogs);
            }
            catch (Exception ex)
            {
                // Any failure is logged as a warning with only the exception type name, and is not
                // rethrown.
                UtilitiesFactory.Worker.GetLogger()?.Warn("Revu", "Error " + ex.GetType().Name + " while reporting an issue");
            }
        }

        /// <summary>
        /// Saves the document (the active one when null) as the given type with the settings' prompt, file name,
        /// FDF fields, pages, markups-only choice, DMS choices and rectangle (the defaults when no settings are given).
        /// </summary>
        public bool SaveAs(DradeZa.Document pDocument, SaveAsType pSaveAsType, SaveAsSettings pSettings)
        {
            // Null settings fall back to a default SaveAsSettings and a null document to
            // ActiveDocument; each setting is then passed to the full SaveAs overload.
            SaveAsSettings settings = pSettings ?? new SaveAsSettings();
            return SaveAs(pDocument ?? ActiveDocument, pSaveAsType, settings.Prompt, settings.FileName, settings.FDFNoPassword, settings.FDFFieldList,
                settings.SelectedPages, settings.MarkupsOnly, settings.UseActiveDMS, settings.DisableDMS, settings.RestoreDirectory, settings.Rect);
        }
    }
}
