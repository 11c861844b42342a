/*
 * Starts the desktop application and uses two named mutexes to coordinate separate launches. The
 * argument mutex makes launches take turns while their command lines are handled. The main mutex
 * is held for the whole life of the first instance, which marks it as primary. Run sends each
 * launch down one path: /login or /logout, a background print, forwarding a second launch's
 * arguments to the primary over IPC, or the normal start-up that begins logging and analytics and
 * runs the splash context. Start-up also queues background tasks that turn event-log, plugin and
 * Excel-link records into analytics events, and a static constructor hooks WPF mouse presses for
 * click tracking.
 */
using Mirilix.Admin.Library.Plugin;
using Mirilix.Core.Application;
using Mirilix.Core.Common;
using Mirilix.Core.Utilities.Analytics;
using Mirilix.Core.Utilities.Networking;
using Mirilix.FeatureFlags.Core;
using Mirilix.Wrappers.Revu.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Localization;
using Mirilix.Core.RecentsDb;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Utilities.Interop;
using DradeZa.Util;
using Mirilix.Windows.Localization.Extensions;
using Mirilix.Windows.Support;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.Util;
using Microsoft.Win32;
using System.ServiceModel;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Media;
using Mirilix.Core.Application.Rendering.ApplicationInterface;
using Mirilix.Core.Utilities.Redline;
using Mirilix.Windows.Background;
using Mirilix.Windows.Chromium;
using Mirilix.Windows.Dependencies;
using Mirilix.Windows.Dialogs.PreferencePanels;
using Mirilix.Windows.Support.Preferences;
using System.Globalization;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Revu;
using System.Text;
using Forms = System.Windows.Forms;

namespace Mirilix.Windows
{
    /// <summary>
    /// This class provides the entry point for the running Revu application.
    /// </summary>
    public static class RevuApplication
    {
        #region Variables and Constants
        /// <summary>
        /// Executable mutex object. Indicates that the Revu instance is primary
        /// since this mutex object can only be acquired in the first instance.
        /// </summary>
        internal static BBMutex MUTEX;

        /// <summary>
        /// Executable mutex object. Used to protect the creation and acquisition of the main application MUTEX.
        /// </summary>
        internal static BBMutex ARGUMENT_MUTEX;

        /// <summary>
        /// The underlying WPF application instance. This must be created before any WPF windows are created.
        /// </summary>
        private static Application _wpfApplication;

        /// <summary>
        /// Kept in a static field so the activated network monitor stays referenced for the life of
        /// the process.
        /// </summary>
        private static Mirilix.Core.Utilities.Networking.NetworkAnalytics _networkAnalytics;

        /// <summary>
        /// Like the other properties here, this asks the utilities factory each time it is read, so
        /// it reflects whatever worker is current.
        /// </summary>
        private static IAnalytics Analytics => UtilitiesFactory.Worker.GetAnalytics();

        private static Mirilix.Core.Logger.ILogger Logger => UtilitiesFactory.Worker.GetLogger();

        /// <summary>
        /// Product short name, used with the build version as the log header in Run, LoginPrompt
        /// and Logout.
        /// </summary>
        private static string Title => UtilitiesFactory.Worker.GetBrand().ProductNameShort;

        private static string LogFileName => "Revu.log";

        #endregion

        #region Main Application Methods

        /// <summary>
        /// Runs once, before the first use of the class, so the mouse-press hook is in place before
        /// any WPF window exists.
        /// </summary>
        static RevuApplication()
        {
            UiEventHandler();
        }

        public static void UiEventHandler()
        {
            // A class handler on UIElement sees PreviewMouseDown for every element along the route
            // of every press in the process, not only for elements that subscribe.
            EventManager.RegisterClassHandler(typeof(UIElement), UIElement.PreviewMouseDownEvent, new RoutedEventHandler(PreviewMouseDown));
        }

        public static void PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            try
            {
                // When the flag is off, the handler does nothing and reports nothing.
                if (FeatureFlagsCollection.Current[RevuFeatureFlags.AutomationIDTrackingEnabled])
                {
                    var senderElement = (sender as UIElement);
                    // The tunnelling preview event reaches each element on the route, but only the
                    // element with no visual parent passes this check. This gives at most one
                    // analytics event per press for each visual root.
                    if (senderElement != null && VisualTreeHelper.GetParent(senderElement) == null)
                    {
                        var originalElement = e.OriginalSource as UIElement;
                        if (originalElement != null)
                        {
                            string eventName = AutomationProperties.GetAutomationId(originalElement);
                            if (string.IsNullOrEmpty(eventName))
                            {
                                // Normalises a null automation id to empty so the string building
                                // below never prepends a stray separator.
                                eventName = "";
                            }
                            // Walks from the clicked element up to the root, prefixing each
                            // ancestor's non-empty automation id with a dot. Ancestors without an
                            // id add nothing. For example, original "Ok", parent "Dialog", an
                            // unnamed panel, then root "Main" gives "Dialog.Ok", then unchanged,
                            // then "Main.Dialog.Ok".
                            for (DependencyObject parent = VisualTreeHelper.GetParent(originalElement); (parent != null); parent = VisualTreeHelper.GetParent(parent))
                            {
                                var p_name = AutomationProperties.GetAutomationId(parent);
                                eventName = string.Format("{0}{1}",
                                    string.IsNullOrEmpty(p_name) ? "" : (string.IsNullOrEmpty(eventName) ? p_name : p_name + "."),
                                    eventName);
                            }
                            // Spaces are stripped, so an id such as "Save As" is tracked as
                            // "SaveAs".
                            eventName = eventName.Replace(" ", "");
                            // Presses whose root is a WPF popup root are not tracked, and neither
                            // are paths with no automation id at all.
                            if (!(sender.GetType().FullName == "System.Windows.Controls.Primitives.PopupRoot") && !string.IsNullOrEmpty(eventName))
                            {
                                AnalyticsCategory analyticsCategory = AnalyticsCategory.UiInteraction;
                                Analytics.EventTrack(analyticsCategory, eventName);
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in tracking is reported and swallowed, so a mouse press never fails
                // because of analytics.
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Fires when Revu is shown
        /// </summary>
        public static event Action OnRevuWindowShown;

        /// <summary>
        /// Fires when Revu has completed loading the file it may have been opened with.
        /// </summary>
        public static event Action OnRedlineLoadComplete;

        /// <summary>
        /// This method welcomes the execution of the primary executable instance.
        /// It also dispatches appropriate messages and performs actions among mutiple Revu instances which can be
        /// called with varying arguments such as (/login, /logout and/or filename).
        /// </summary>
        [STAThread]
        public static int Run(string[] cmdLineArgs)
        {
            // Must run first: it reads preferences to pick the theme and creates the WPF
            // Application, which the comment on _wpfApplication requires before any WPF window.
            InitializeSingletons();
            GenericRegistryValues.Logger = UtilitiesFactory.Worker.GetLogger();
            WinAnalyticsRegistryHelper.Logger = UtilitiesFactory.Worker.GetLogger();

            // Here we are acquiring a mutex named with the shared key
            // RevuMainArgumentMutexKey. It is to make sure the initialization of
            // the main MUTEX object (below) which is ititialized with RevuMainMUTEXMutexKey
            // happens in a serial manner among multiple Revu instances.
            ARGUMENT_MUTEX = new BBMutex(BBMutex.RevuMainArgumentMutexKey);

            // Here we are creating the main mutex named with the shared key
            // RevuMainMUTEXMutexKey.
            MUTEX = new BBMutex(BBMutex.RevuMainMUTEXMutexKey, false);

            // Register handlers to catch unhandled exceptions and report them
            // to analytics
            UncaughtExceptionHandler.RegisterHandlers();

            //Wait on the argument wait handle before processing the command line
            while (ARGUMENT_MUTEX.WaitOneTimed(25, 3) == MutexState.Timeout) ;
            // Both flags are read in the finally block to decide whether to release the main mutex
            // and whether to stop analytics.
            bool isPrimaryInstance = false;
            bool isLoggingStarted = false;
            try
            {
                // This is the primary instance if the mutex can be acquired.
                if (MUTEX.WaitOneTimed(0, 3) == MutexState.Acquired)
                {
                    // The reason that we are trying to acquire the MUTEX (mutex object) immediately
                    // but do not relinquish it right away is that we want it to keep the object
                    // in the acquired state until Revu exits.
                    isPrimaryInstance = true;
                }
                // These are the process's own arguments, in which element 0 is the executable
                // path. A length of 1 therefore means the application was launched with no
                // arguments, while cmdLineArgs is what is handed to printing and the splash
                // context.
                string[] commandLineArgs = Environment.GetCommandLineArgs();
                var processWithArgs = commandLineArgs.Length != 1;
                // Accepts "/login", "/login <windowId>" or "/login <windowId> /prompt". For
                // example, "exe /login 1234 /prompt" gives window id 1234 and forces the prompt. A
                // non-numeric id leaves pWindowId at 0.
                if (commandLineArgs.Length >= 2 && commandLineArgs.Length <= 4 && commandLineArgs[1].ToLower() == "/login")
                {
                    var pWindowId = 0;
                    var pForcePrompt = false;
                    if (commandLineArgs.Length >= 3)
                    {
                        int.TryParse(commandLineArgs[2], out pWindowId);
                    }
                    if (commandLineArgs.Length == 4 && commandLineArgs[3] == "/prompt")
                    {
                        pForcePrompt = true;
                    }
                    // The argument mutex is released before the login UI runs, so other launches
                    // are not held up behind it. The process exit code is 0 on a successful login
                    // and -1 otherwise.
                    ARGUMENT_MUTEX.ReleaseMutex();
                    return LoginPrompt(pWindowId, pForcePrompt) ? 0 : -1;
                }

                // Handle logout perform
                if (commandLineArgs.Length >= 2 && commandLineArgs.Length <= 2 && commandLineArgs[1].ToLower() == "/logout")
                {
                    // Logout is accepted only as the sole argument, and it runs with window handle
                    // 0.
                    ARGUMENT_MUTEX.ReleaseMutex();
                    return Logout(0) ? 0 : -1;
                }

                // Records primary status for the main form before any form is created.
                FormRedline.IsPrimary = isPrimaryInstance;

                // If no arguments are present or this is the primary instance
                // we should be proceeding with the regular process.
                bool isProcessRequired = !processWithArgs || isPrimaryInstance;
                // Maximum number of running instances. The check is ">=", so with 10 already
                // counted a new launch is refused.
                int revuLimit = 10;

                // First check for the print command, it will block until the document has been handed off to the spooler
                if (!BackgroundActions.CheckArgumentsForPrintCommand(cmdLineArgs))
                {
                    // A secondary launch with arguments skips start-up and only forwards its
                    // arguments to the primary in the else branch.
                    if (isProcessRequired)
                    {
                        // The preferred UI culture is set as the default for new threads before
                        // any localized UI, including the limit message below, is shown.
                        if (LocalizationUtil.TryProcessLanguage(out CultureInfo preffedUiCulture))
                        {
                            CultureInfo.DefaultThreadCurrentUICulture = preffedUiCulture;
                        }

                        if (IsRunningLimitExceed(revuLimit))
                        {
                            // Released before the message box, so other launches are not blocked
                            // while this one waits for the user.
                            ARGUMENT_MUTEX.ReleaseMutex();
                            Forms.MessageBox.Show(CoreLoc.Translated.ErrStrRevuLimit.FormatValue(revuLimit.ToString()));
                            return 0;
                        }
                        PDFUtil.Report.StartLog(LogFileName, $"{Title} {UtilitiesFactory.Worker.GetBrand().BuildVersion}",
                            true, GenericRegistryValues.GetDebugLoggingFlag());

                        // Profile the app from the most core point possible
                        UtilitiesFactory.Worker.GetAnalytics().Start();
                        // Set only after Start, so the finally block calls Stop only when Start
                        // ran.
                        isLoggingStarted = true;
                        // These calls start background work and return at once, so start-up is not
                        // delayed by event-log parsing or the analytics imports.
                        ParseEventLogForErrors();
                        InitializeNetworkAnalytics();
                        RegisterExternalEventsIntoRevuAnalytics(PluginAnalytics.GetPluginAnalyticsLog, AnalyticsCategory.Plugins);
                        RegisterExternalEventsIntoRevuAnalytics(GetExcelQtyLinkAnalyticsLog, AnalyticsCategory.ExcelAddOn);
                        
                        // BBTheme.Theme was set from preferences in InitializeSingletons, so this
                        // records the theme in effect at launch.
                        var brightness = (BBTheme.Theme.GetType() == typeof(LightTheme)) ? "LightThemeAtStartup" : "DarkThemeAtStartup";

                        Analytics.EventTrack(AnalyticsCategory.Theme, brightness);

                        // The entitlement service chooses the splash image name, and FormSplash
                        // falls back to its default "Splash" resource when the name is null or not
                        // found.
                        SplashContext sc = new SplashContext(new FormSplash(UtilitiesFactory.Worker.GetEntitlementService().SplashImage), cmdLineArgs);

                        if (sc.Valid)
                        {
                            // The argument mutex taken at the top of Run stays held until the
                            // redline load completes. Launches waiting in the loop above therefore
                            // proceed only after the primary has finished loading.
                            sc.OnRedlineLoadComplete += sc_OnRedlineLoadComplete;
                            sc.OnRevuWindowShown += fr_OnRevuWindowShown;
                            // Blocks on the WinForms message loop until the splash context ends,
                            // which is normally when the application closes.
                            Forms.Application.Run(sc);
                        }
                    }
                    else
                    {
                        try
                        {
                            // Any failure while forwarding is swallowed, and this launch then
                            // simply exits with 0.
                            CreateArgumentsClient();
                        }
                        catch { /* Invalid file parameters */ }
                        finally
                        {
                            // The finally block releases the argument mutex even when forwarding
                            // throws, so the next launch is not blocked.
                            ARGUMENT_MUTEX.ReleaseMutex();
                        }
                    }
                }
                else
                {
                    // The background print path applies the same instance limit as normal
                    // start-up.
                    if (IsRunningLimitExceed(revuLimit))
                    {
                        ARGUMENT_MUTEX.ReleaseMutex();
                        Forms.MessageBox.Show(CoreLoc.Translated.ErrStrRevuLimit.FormatValue(revuLimit.ToString()));
                        return 0;
                    }
                    BackgroundActions.PerformBackgoundPrint(cmdLineArgs);
                }
            }
            catch (Exception ex)
            {
                // Any exception escaping Run is shown to the user. Only exceptions that are not
                // FatalRevuException are sent as fatal analytics events, and Run still returns 0.
                Forms.MessageBox.Show(ex.Message);
                if (!(ex is FatalRevuException))
                {
                    Analytics.FatalException(ex, "Application.Run");
                }
            }
            finally
            {
                // Releasing the main mutex on exit lets the next launch acquire it and become
                // primary.
                if (isPrimaryInstance)
                {
                    MUTEX.ReleaseMutex();
                }
                if (isLoggingStarted)
                {
                    UtilitiesFactory.Worker.GetAnalytics().Stop();
                }
            }
            return 0;
        }

        /// <summary>
        /// Runs the sign-in flow in a separate process, with the window handle given on the command
        /// line used as parent. Returns the login result's Success flag, and false on any
        /// exception.
        /// </summary>
        private static bool LoginPrompt(int pWindowHandel, bool pForcePrompt)
        {
            try
            {
                PDFUtil.Report.StartLog(LogFileName, Title + " " + UtilitiesFactory.Worker.GetBrand().BuildVersion, true, GenericRegistryValues.GetDebugLoggingFlag(), true);
                // A throwaway control is handed to SetupMultiRevuManager and disposed when the
                // login ends.
                using (Forms.Control control = new Forms.Control())
                {
                    ChromiumManager.AttachAssemblyResolver();
                    // Initializes in login-arguments mode, then loads preferences and dialog
                    // services, which the login dialogs rely on.
                    WinPDFFactory.Create(loginArgumentsMode: true);

                    var preferenceManager = new PreferenceManager(new PreferenceDeploymentProvider(null, null));
                    new PreferenceKegManager(preferenceManager);
                    preferenceManager.Load();

                    DialogServiceRegistration.Initialize();
                    var automationLoginParent = new Forms.NativeWindow();
                    try
                    {
                        // Wraps the caller's existing window handle so dialogs can be parented to
                        // it without this process owning that window.
                        automationLoginParent.AssignHandle(new IntPtr(pWindowHandel));
                        Revu.ParentWindowOverride = automationLoginParent;
                        Revu.SetupMultiRevuManager(control);

                        var nameTokenCache = new NamedUserTokenCache(UtilitiesFactory.Worker.GetLogger(),
                        UtilitiesFactory.Worker.GetEntitlementService());
                        // "/prompt" signs out and asks again. Otherwise a cached token is reused
                        // when valid, and the login UI is shown when the cache is invalid.
                        Task<LoadCacheOrLogInResult> task = (pForcePrompt) ? nameTokenCache.LogoutAndPrompt()
                            : nameTokenCache.LoadCacheOrLogIn(false, showLoginOnInvalidCache: true);
                        // Pumps WinForms messages on this STA thread until the task finishes. This
                        // keeps the login UI responsive without a full message loop.
                        while (!task.IsCompleted && !task.IsFaulted && !task.IsCanceled)
                        {
                            Forms.Application.DoEvents();
                        }
                        // For a faulted or cancelled task, Result throws. The outer catch then
                        // turns that into a false return.
                        return task.Result.Success;
                    }
                    finally
                    {
                        // ReleaseHandle only detaches the wrapper; the caller's window is not
                        // destroyed.
                        automationLoginParent.ReleaseHandle();
                    }
                }
            }
            catch { }
            finally
            {
                // Runs on every path, so the log opened at the start of the method is always
                // closed.
                PDFUtil.Report.EndLog();
            }
            return false;
        }

        /// <summary>
        /// Same set-up as LoginPrompt, but it signs the named user out and returns the logout
        /// task's own boolean, or false on any exception.
        /// </summary>
        private static bool Logout(int pWindowHandel)
        {
            try
            {
                PDFUtil.Report.StartLog(LogFileName, Title + " " + UtilitiesFactory.Worker.GetBrand().BuildVersion, true, GenericRegistryValues.GetDebugLoggingFlag(), true);
                using (Forms.Control control = new Forms.Control())
                {
                    ChromiumManager.AttachAssemblyResolver();
                    WinPDFFactory.Create(loginArgumentsMode: true);

                    var preferenceManager = new PreferenceManager(new PreferenceDeploymentProvider(null, null));
                    new PreferenceKegManager(preferenceManager);
                    preferenceManager.Load();

                    DialogServiceRegistration.Initialize();
                    var automationLoginParent = new Forms.NativeWindow();
                    try
                    {
                        automationLoginParent.AssignHandle(new IntPtr(pWindowHandel));
                        Revu.ParentWindowOverride = automationLoginParent;
                        Revu.SetupMultiRevuManager(control);

                        var nameTokenCache = new NamedUserTokenCache(UtilitiesFactory.Worker.GetLogger(),
                            UtilitiesFactory.Worker.GetEntitlementService());
                        Task<bool> task = nameTokenCache.Logout();
                        // The 50 ms delay between message pumps keeps the wait loop from spinning
                        // the CPU while the logout task runs.
                        while (!task.IsCompleted && !task.IsFaulted && !task.IsCanceled)
                        {
                            Forms.Application.DoEvents();
                            Task.Delay(50).Wait();
                        }
                        return task.Result;
                    }
                    finally
                    {
                        automationLoginParent.ReleaseHandle();
                    }
                }
            }
            catch { }
            finally
            {
                PDFUtil.Report.EndLog();
            }
            return false;
        }

        /// <summary>
        /// Fire-and-forget: the Windows "Application" event log is scanned on a thread-pool task,
        /// so start-up does not wait for it.
        /// </summary>
        private static void ParseEventLogForErrors()
        {
            Task.Run(() =>
            {
                try
                {
                    var service_parser = new RevuErrorEventLogParser(EventLogParser.FromEventLogName("Application"), new RegistryConfigurationValues(Registry.CurrentUser));
                    // If the analytics worker does not implement IEventLogAnalytics, the "as" cast
                    // passes null to the parser.
                    service_parser.RecordRevuEventLogErrors(UtilitiesFactory.Worker.GetAnalytics() as IEventLogAnalytics, UtilitiesFactory.Worker.GetEnvironmentInfo());
                }
                catch (Exception e)
                {
                    // Failures are logged and reported as handled exceptions, never rethrown to
                    // start-up.
                    PDFUtil.Report.Log("Exception thrown parsing event log");
                    UtilitiesFactory.Worker.GetAnalytics().HandledException(e, "Parsing event log");
                    
                }
            });
            
        }

        private static void InitializeNetworkAnalytics()
        {
            try
            {
                // Failures in creating or activating the monitor are logged and reported, and
                // start-up continues without network analytics.
                _networkAnalytics = new NetworkAnalytics(new NetworkListManager(), Analytics);

                _networkAnalytics.Activate();
            }
            catch (Exception ex)
            {
                Logger?.Err(ex);
                Analytics?.HandledException(ex);
            }
        }

        
        private static bool IsRunningLimitExceed(int revuLimit)
        {
            // The running count comes from MultiRevuManager. With a limit of 10, any count of 10
            // or more returns true.
            if (MultiRevuManager.GetRunningRevuCount() >= revuLimit)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// This method shuts down the WPF application instance.
        /// </summary>
        public static void Shutdown()
        {
            // The WPF application uses OnExplicitShutdown, so it ends only when this is called.
            if (_wpfApplication != null)
            {
                _wpfApplication.Shutdown();
            }
        }

        private static void sc_OnRedlineLoadComplete()
        {
            // Releases the argument mutex that Run acquired and held through the splash context.
            // It then forwards the event to external subscribers.
            ARGUMENT_MUTEX.ReleaseMutex();
            OnRedlineLoadComplete?.Invoke();
        }

        private static void fr_OnRedlineLoadComplete()
        {
            ARGUMENT_MUTEX.ReleaseMutex();
            OnRedlineLoadComplete?.Invoke();
        }

        private static void fr_OnRevuWindowShown()
        {
            OnRevuWindowShown?.Invoke();
        }


        /// <summary>
        /// Creates an IPC arguments client to pass arguments to the running Revu instance.
        /// </summary>
        private static void CreateArgumentsClient()
        {
            // The full command line, executable path included, is sent to the primary instance.
            var args = Environment.GetCommandLineArgs();
            int tries = 3;
            bool channelRegistered = false;
            // Makes at most three attempts. After the third failure the method returns without
            // forwarding anything.
            for (int i = 0; i < tries; i++)
            {
                try
                {
                    // A channel can be registered only once per process, so a retry after a later
                    // failure reuses the registered channel.
                    if (!channelRegistered)
                    {
                        // The client channel and the server URL both include the user name, so
                        // each Windows user's launches reach only that user's primary instance.
                        ChannelServices.RegisterChannel(new IpcChannel("RevuArgumentsClient_" + Environment.UserName), false);
                        channelRegistered = true;
                    }
                    var url = $"ipc://RevuArgumentServer_{Environment.UserName}/RevuRemoteArguments";
                    RemoteArguments remoteArguments = (RemoteArguments)Activator.GetObject(typeof(RemoteArguments), url);
                    remoteArguments.PassArguments(args);
                    break;
                }
                catch
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (string str_arg in args)
                    {
                        sb.Append(str_arg);
                    }
                    // Backs off a random 100 to 900 ms (Next(1, 10) yields 1 to 9). The seed mixes
                    // the argument text with the current millisecond, so launches started together
                    // tend to retry at different times.
                    Thread.Sleep((new Random(sb.ToString().GetHashCode() + DateTime.Now.Millisecond)).Next(1, 10) * 100);
                }
            }
        }
        
        /// <summary>
        /// Initializes the theme manager and WPF globals.
        /// </summary>
        private static void InitializeSingletons()
        {
            // Preferences must be initialized early to determine theme
            PreferenceCan.Initialize();

            // Preferences are initialized just above, so the large-icon setting is read before any
            // form is created.
            if (PreferenceCan.UIUseLargeIcons)
                FormsUtil.SetUseLargeIcons();

            BBTheme.Theme = PreferencePanelOptionsViewModel.GetThemeForBrightness(PreferenceCan.UIBrightness);

            // OnExplicitShutdown keeps WPF from ending when its windows close, because the
            // process's lifetime is driven by the WinForms message loop in Run.
            _wpfApplication = new Application();
            _wpfApplication.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            // The merged theme and workflow-image dictionaries make these resources available
            // application-wide to WPF windows opened later.
            _wpfApplication.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("pack://application:,,,/Mirilix.Windows.UI;component/WPF/Styles/Theme.xaml") });
            _wpfApplication.Resources.MergedDictionaries.Add(new ResourceDictionary{Source = new Uri("pack://application:,,,/Mirilix.Revu;component/Dialogs/Workflows/WorkflowImages.xaml")});
        }

        /// <summary>
        /// The formatter receives a null list and may leave it null, for example when there is
        /// nothing to report.
        /// </summary>
        private delegate void EventLogFormatterDelegate(ref List<string> formattedLogs);

        private static void RegisterExternalEventsIntoRevuAnalytics(EventLogFormatterDelegate formatter, AnalyticsCategory category)
        {
            // Each formatter runs on its own started task, so file and registry reads stay off the
            // start-up thread.
            Task job = new Task(() =>
            {
                try
                {
                    List<string> eventLogs = null;
                    formatter(ref eventLogs);

                    // Each string the formatter returns becomes one analytics event in the given
                    // category. A null or empty list produces no events.
                    if (eventLogs != null && eventLogs.Count > 0)
                    {
                        foreach (string pluginEvent in eventLogs)
                        {
                            Analytics.EventTrack(category, pluginEvent);
                        }
                    }
                }
                catch (Exception)
                {
                    //nothing to do here
                }
            });
            job.Start();
        }
        
        public static void GetExcelQtyLinkAnalyticsLog(ref List<string> excelLinkFormattedLogs)
        {
            // Checks both machine-wide and per-user registry settings for whether analytics is
            // enabled.
            var analyticsHelper = new WinAnalyticsRegistryHelper("HKEY_LOCAL_MACHINE\\Software\\Mirilix Software\\", "HKEY_CURRENT_USER\\Software\\Mirilix Software\\", new BBRegistry());
            string theFile = "nofile";
            try
            {
                if (!analyticsHelper.AnalyticsEnabled)
                {
                    // When analytics is disabled the list stays null, so the caller tracks
                    // nothing.
                    return;
                }
                theFile = GetExcelAnalyticsFilename();
                if (!File.Exists(theFile))
                {
                    return;
                }
                // The first line is skipped as a header. Each later row with at least two
                // comma-separated fields becomes "action_description", or just "action" when the
                // description is blank. For example, "Insert,Table" gives "Insert_Table" and
                // "Refresh, " gives "Refresh".
                var rawExcelQlinkLogs = File.ReadAllLines(theFile);
                excelLinkFormattedLogs = new List<string>();

                if (rawExcelQlinkLogs.Length > 1)
                {
                    for (int i = 1; i < rawExcelQlinkLogs.Length; i++)
                    {
                        var splitArr = rawExcelQlinkLogs[i].Split(',');
                        // Rows with fewer than two fields are dropped silently.
                        if (splitArr.Length >= 2)
                        {
                            var action = splitArr[0];
                            var actionDesc = splitArr[1];

                            string qlinkFormattedLogs = action ?? "";

                            if (!actionDesc.Trim().Equals(""))
                            {
                                qlinkFormattedLogs = qlinkFormattedLogs + "_" + actionDesc;
                            }
                            excelLinkFormattedLogs.Add(qlinkFormattedLogs);
                        }
                    }
                }
            }
            catch (Exception)
            {
                //nothing to do here
                return;
            }
            finally
            {
                try
                {
                    // Deletes the file whenever it exists, even after a read error, so the same
                    // rows are not reported again on a later start.
                    if (File.Exists(theFile))
                    {
                        File.Delete(theFile);
                    }
                }
                catch (Exception)
                {
                    //nothing to do here
                }
            }
        }

        public static string GetExcelAnalyticsFilename()
        {
            var excelLinkCsvFilename = "NorveRelQLinkEvents" + ".csv";
            var retFilename = excelLinkCsvFilename;
            try
            {
                // Uses the roaming application-data folder and creates it if missing.
                var appDataDirectory = LocalDirectorySource.GetSpecialFolderPath(BBFolders.Roaming);
                if (!Directory.Exists(appDataDirectory))
                {
                    Directory.CreateDirectory(appDataDirectory);
                }
                retFilename = Path.Combine(appDataDirectory, excelLinkCsvFilename);
            }
            catch (Exception)
            {
                //nothing to do here
            }
            // If resolving or creating the folder fails, only the bare file name is returned,
            // which then resolves against the current directory.
            return retFilename;
        }
        
        #endregion
    }
}
