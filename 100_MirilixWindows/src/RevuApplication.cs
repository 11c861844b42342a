/*
 * Starts the desktop application process and decides what this process should do based on its
 * command line and on two named mutexes. The static constructor creates an awaitable Initialized
 * task and registers a WPF click handler that turns click paths into analytics events. Run builds
 * the preference, theme and WPF singletons, then waits for the argument mutex. It then branches:
 * /login or /logout runs a token-cache flow on a pumped message loop, print commands go to
 * background printing, the launching instance starts logging, analytics and a layered splash form,
 * and any other instance forwards its arguments over IPC. The argument mutex is released when the
 * splash context reports that loading is complete, and Initialized completes at the same point.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Analytics;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interop;
using Mirilix.Core.Utilities.Networking;
using Mirilix.Core.Utilities.Redline;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.FeatureFlags.Core;
using DradeZa.Util;
using Mirilix.Windows.Dependencies;
using Mirilix.Windows.Dialogs.PreferencePanels;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.Preferences;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.Util;
using Microsoft.Win32;
using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Media;
using Mirilix.Framework.Support.Preferences;
using Mirilix.Redline;

namespace Mirilix.Windows
{
    using PreferenceManager = Mirilix.Windows.Support.Preferences.PreferenceManager;
    using PreferenceKegManager = Mirilix.Windows.Support.Preferences.PreferenceKegManager;

#region Classes

    /// <summary>
    /// Provides a borderless form for splash with image transparency.
    /// </summary>
    internal class FormSplash : System.Windows.Forms.Form
    {
        /// <summary>
        /// Flags and blend constants passed to UpdateLayeredWindow in LoadImage; only ULW_ALPHA,
        /// AC_SRC_OVER and AC_SRC_ALPHA are used, so the bitmap's per-pixel alpha controls
        /// transparency.
        /// </summary>
        public const int ULW_COLORKEY = 1;
        public const int ULW_ALPHA = 2;
        public const int ULW_OPAQUE = 4;
        public const byte AC_SRC_OVER = 0;
        public const byte AC_SRC_ALPHA = 1;

        /// <summary>
        /// WM_NCHITTEST is answered with HT_CAPTION so a drag anywhere on the form moves it.
        /// WS_EX_LAYERED is added in CreateParams because UpdateLayeredWindow only works on layered
        /// windows.
        /// </summary>
        private const int WM_NCHITTEST = 0x84;
        private const int HT_CAPTION = 2;
        private const int WS_EX_LAYERED = 0x80000;

        /// <summary>
        /// The window has no border and no taskbar button, and its pixels are pushed straight from
        /// the bitmap in LoadImage.
        /// </summary>
        public FormSplash(string image)
        {
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.ShowInTaskbar = false;
            LoadImage(image);
        }

        public void LoadImage(string image)
        {
            // A null name falls back to "Splash". If the name is unknown, or is not a Bitmap, the
            // as-cast yields null and the built-in Splash resource is used instead.
            var name = image ?? "Splash";
            var bitmap = Properties.Resources.ResourceManager.GetObject(name) as System.Drawing.Bitmap ??
                            Properties.Resources.Splash;
            // A memory DC compatible with the screen holds the selected bitmap and serves as the
            // source DC for UpdateLayeredWindow.
            var screenDc = User32.GetDC(System.IntPtr.Zero);
            var memDc = GDI32.CreateCompatibleDC(screenDc);
            var hBitmap = System.IntPtr.Zero;
            var hOldBitmap = System.IntPtr.Zero;

            try
            {
                hBitmap = bitmap.GetHbitmap(System.Drawing.Color.FromArgb(0));
                hOldBitmap = GDI32.SelectObject(memDc, hBitmap);

                User32.SIZE size = new User32.SIZE(bitmap.Width, bitmap.Height);
                // Centres the splash on the primary screen, e.g. a 1920-wide screen and a 600-wide
                // bitmap give posX = (1920 - 600) / 2 = 660.
                int posX = (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - bitmap.Width) / 2;
                int posY = (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - bitmap.Height) / 2;
                this.Location = new System.Drawing.Point(posX, posY);
                User32.POINT sourcePoint = new User32.POINT(0, 0);
                User32.POINT setPoint = new User32.POINT(posX, posY);
                // SourceConstantAlpha 255 leaves the per-pixel alpha unscaled, and AC_SRC_ALPHA
                // tells the blend to use those per-pixel values.
                User32.BLENDFUNCTION blendFunc32bpp = default(User32.BLENDFUNCTION);
                blendFunc32bpp.BlendOp = AC_SRC_OVER;
                blendFunc32bpp.BlendFlags = 0;
                blendFunc32bpp.SourceConstantAlpha = 255;
                blendFunc32bpp.AlphaFormat = AC_SRC_ALPHA;
                // Copies the whole bitmap, starting at its origin, to setPoint on screen; the
                // colour key 0 is ignored because only ULW_ALPHA is passed.
                User32.UpdateLayeredWindow(this.Handle, screenDc, ref setPoint, ref size, memDc,
                    ref sourcePoint, 0, ref blendFunc32bpp, ULW_ALPHA);
            }
            finally
            {
                // Cleanup runs even if UpdateLayeredWindow throws. The old bitmap is selected back
                // before hBitmap is deleted so the GDI bitmap is no longer selected into memDc
                // when freed, then the DC and the managed bitmap are released.
                User32.ReleaseDC(System.IntPtr.Zero, screenDc);
                if (hBitmap != System.IntPtr.Zero)
                {
                    GDI32.SelectObject(memDc, hOldBitmap);
                    GDI32.DeleteObject(hBitmap);
                }
                GDI32.DeleteDC(memDc);
                bitmap.Dispose();
            }
        }

        /// <summary>
        /// Every other message goes to the base form's normal handling.
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            if (m.Msg == WM_NCHITTEST)
            {
                m.Result = (System.IntPtr)HT_CAPTION;
                return;
            }
            base.WndProc(ref m);
        }

        protected override System.Windows.Forms.CreateParams CreateParams
        {
            get
            {
                // Takes the base parameters and only ORs in the layered style, so the other window
                // styles stay as the base form sets them.
                var ret = base.CreateParams;
                ret.ExStyle |= WS_EX_LAYERED;
                return ret;
            }
        }
    }


    /// <summary>
    /// Holds process-wide startup state as static fields, so each process has one copy, shared by
    /// the click handler, Run and the load-complete callbacks.
    /// </summary>
    public static class RevuApplication
    {
#endregion

#region Fields

        /// <summary>
        /// MUTEX is kept only by the instance that becomes primary and is released in Run's finally
        /// block. ARGUMENT_MUTEX serializes argument handling between starting processes and is
        /// released on each early exit or when loading completes.
        /// </summary>
        internal static BBMutex MUTEX;
        internal static BBMutex ARGUMENT_MUTEX;
        private static System.Windows.Application _wpfApplication;
        private static NetworkAnalytics _networkAnalytics;
        /// <summary>
        /// The semaphore starts at zero, so Initialized (its WaitAsync task) stays pending until
        /// sc_OnRedlineLoadComplete releases it.
        /// </summary>
        private static SemaphoreSlim _initialized;
        public static Task Initialized;

#endregion

#region Events

        /// <summary>
        /// Generic event that is fired when the FormRedline is shown.
        /// </summary>
        public static event System.Action OnRevuWindowShown;

        /// <summary>
        /// Raised from the load-complete callbacks, after the argument mutex has been released.
        /// </summary>
        public static event System.Action OnRedlineLoadComplete;

        #endregion

#region Properties

        /// <summary>
        /// Analytics, Logger and Title resolve through UtilitiesFactory.Worker on each access and
        /// are not cached.
        /// </summary>
        private static Mirilix.Core.Utilities.Interfaces.IAnalytics Analytics
        {
            get
            {
                return UtilitiesFactory.Worker.GetAnalytics();
            }
        }

        private static Mirilix.Core.Logger.ILogger Logger
        {
            get
            {
                return UtilitiesFactory.Worker.GetLogger();
            }
        }

        private static string Title
        {
            get
            {
                return UtilitiesFactory.Worker.GetBrand().ProductNameShort;
            }
        }

        private static string LogFileName
        {
            get
            {
                return "Revu.log";
            }
        }

        #endregion

#region Initialization

        /// <summary>
        /// Runs before any member of the class is first used, so Initialized exists and the click
        /// handler is registered before Run starts.
        /// </summary>
        static RevuApplication()
        {
            _initialized = new SemaphoreSlim(0);
            Initialized = _initialized.WaitAsync();
            UiEventHandler();
        }

        // WPF's UIEventHandler to record any user interface clicks.
        // IET clicks are dumped as their AutomationProperties.AutomationId value, and can be identified through tag 38 in Splunk.
        public static void UiEventHandler()
        {
            // A class handler on UIElement sees PreviewMouseDown in every WPF tree in the process,
            // and it is invoked once for each element the tunnelling event passes through.
            EventManager.RegisterClassHandler(typeof(UIElement), UIElement.PreviewMouseDownEvent, new RoutedEventHandler(PreviewMouseDown));
        }

        public static void PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            try
            {
                // The feature flag is read on every click, so the flag's value can change what is
                // tracked while the application runs.
                if (FeatureFlagsCollection.Current[FeatureFlagDefinition.IETClickTracking])
                {
                    var uiElement = sender as UIElement;

                    // Only the invocation whose sender has no visual parent, the root of the tree,
                    // goes on, so one click produces at most one event.
                    if (uiElement == null || VisualTreeHelper.GetParent(uiElement) != null)
                        return;

                    var element = e.OriginalSource as UIElement;

                    if (element != null)
                    {
                        // A missing automation id is normalized to an empty string so the
                        // path-building below starts from "".
                        var elementId = AutomationProperties.GetAutomationId(element);

                        if (string.IsNullOrEmpty(elementId))
                        {
                            elementId = "";
                        }

                        var parent = VisualTreeHelper.GetParent(element);

                        while (parent != null)
                        {
                            var automationId = AutomationProperties.GetAutomationId(parent);

                            // Builds a dotted path from the root down to the clicked element. For
                            // an element "Save" under parent "Toolbar" under root "Main", the
                            // result is "Main.Toolbar.Save". Ancestors without an id add nothing,
                            // and if the element has no id, the first id found is taken without a
                            // trailing dot.
                            elementId = $"{(string.IsNullOrEmpty(automationId) ? "" : string.IsNullOrEmpty(elementId) ? automationId : automationId + ".")}{elementId}";

                            parent = VisualTreeHelper.GetParent(parent);
                        }

                        // Spaces are stripped from the whole path, including spaces inside
                        // automation ids.
                        elementId = elementId.Replace(" ", "");

                        // Clicks rooted in a PopupRoot are skipped, as are clicks where no element
                        // on the path has an automation id.
                        if (sender.GetType().FullName != "System.Windows.Controls.Primitives.PopupRoot" && !string.IsNullOrEmpty(elementId))
                        {
                            var category = AnalyticsCategory.CaptureUserClick;
                            Analytics.EventTrack(category, elementId);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are reported and swallowed so a tracking failure never disturbs mouse
                // input.
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Run the application. If settings define the show splash window, an instance of the SplashScreenForm will be
        /// shown before the main form is shown
        /// </summary>
        public static int Run(string[] cmdLineArgs)
        {
            // Initializes any singletons we have
            InitializeSingletons();

            // These loggers are set only after InitializeSingletons, so they use the factory
            // configured there.
            Core.Utilities.GenericRegistryValues.Logger = UtilitiesFactory.Worker.GetLogger();
            WinAnalyticsRegistryHelper.Logger = UtilitiesFactory.Worker.GetLogger();

            // The empty do/while below retries WaitOneTimed(25, 3) until it reports Locked, so
            // only one starting process at a time goes on to parse its arguments.
            ARGUMENT_MUTEX = new BBMutex(BBMutex.RevuMainArgumentMutexKey, true);
            MUTEX = new BBMutex(BBMutex.RevuMainMUTEXMutexKey, false);

            // Registers uncaught exception handlers
            UncaughtExceptionHandler.RegisterHandlers();

            // Wait until the argument mutex is acquired
            do
            {
            }
            while (ARGUMENT_MUTEX.WaitOneTimed(25, 3) != MutexState.Locked);

            // Both flags are read in the finally block to decide whether to release MUTEX and stop
            // analytics.
            bool isPrimary = false;
            bool revuAnalyticsStarted = false;

            try
            {
                // A zero-timeout attempt: the process that gets the main mutex keeps it for its
                // lifetime and becomes the primary instance.
                if (MUTEX.WaitOneTimed(0, 3) == MutexState.Locked)
                {
                    isPrimary = true;
                }

                // Process the args to see if we need to open a new window
                string[] args = Environment.GetCommandLineArgs();
                // args[0] is the executable path, so a length of 1 means no arguments were given.
                // A process with no arguments, or the primary one, launches a window; any other
                // process forwards its arguments instead.
                bool startReluApp = (args.Length != 1);
                bool launchPrime = !startReluApp || isPrimary;

                // Accepts "/login [handle] [/prompt]" with the switch in any case, while "/prompt"
                // must match exactly. A handle that fails to parse stays 0. The argument mutex is
                // released before the prompt so other launches are not blocked, and the exit code
                // is 0 on success and -1 otherwise.
                if (args.Length >= 2 && args.Length <= 4 && args[1].ToLower() == "/login")
                {
                    int windowHandle = 0;
                    bool forcePrompt = false;
                    if (args.Length >= 3)
                    {
                        int.TryParse(args[2], out windowHandle);
                    }
                    if (args.Length == 4 && args[3] == "/prompt")
                    {
                        forcePrompt = true;
                    }
                    ARGUMENT_MUTEX.ReleaseMutex();
                    if (LoginPrompt(windowHandle, forcePrompt))
                    {
                        return 0;
                    }
                    return -1;
                }
                else if (args.Length >= 2 && args.Length <= 2 && args[1].ToLower() == "/logout")
                {
                    // Logout runs only when "/logout" is the sole argument, and always uses window
                    // handle 0.
                    ARGUMENT_MUTEX.ReleaseMutex();
                    return Logout(0) ? 0 : -1;
                }
                else
                {
                    FormRedline.IsPrimary = isPrimary;

                    // Seeing if we can start another port of revu. Multiple ports can be started
                    // on a multiple-document process within one application.
                    int maxRevuPorts = 10;

                    // Print commands skip the window path and go to the background-print branch
                    // below.
                    if (!BackgroundActions.CheckArgumentsForPrintCommand(cmdLineArgs))
                    {
                        if (launchPrime)
                        {
                            // If they have set the preference, let's change the language from the system default (which is what the thread culture inherits from Windows) to the value they have set.
                            // If we are unable to read the value from the registry successfully, then we leave the language alone and will use whatever the system language is. We can't log anything at this point.
                            CultureInfo newThreadUiCultureInfo;
                            // Sets the default UI culture before any window or log exists, so all
                            // later threads inherit the preferred language.
                            bool trySetSuccess = LocalizationUtil.TryProcessLanguage(out newThreadUiCultureInfo);
                            if (trySetSuccess)
                            {
                                CultureInfo.DefaultThreadCurrentUICulture = newThreadUiCultureInfo;
                            }

                            // Refuses to start when too many instances are already running,
                            // showing the limit in the message and exiting with 0.
                            if (IsRunningLimitExceed(maxRevuPorts))
                            {
                                ARGUMENT_MUTEX.ReleaseMutex();
                                System.Windows.Forms.MessageBox.Show(String.Format(CoreLoc.Translated.ErrStrRevuLimit, maxRevuPorts.ToString()));
                                return 0;
                            }

                            // Logging starts only after the instance limit check passes and only
                            // on this path; the login and logout paths start their own logs.
                            PDFUtil.Report.StartLog(LogFileName, Title + " " + UtilitiesFactory.Worker.GetBrand().BuildVersion, true, GenericRegistryValues.GetDebugLoggingFlag());

                            String webViewRuntimeVersion;
                            Exception getVersionException;
                            // The WebView2 version is logged either way and is also sent as the
                            // "webview" value when analytics starts.
                            if (Windows.Chromium.BrowserManager.TryGetWebViewRuntimeVersion(out webViewRuntimeVersion, out getVersionException))
                                Logger.Debug("RevuApplication.Run", $"WebView2 version: {webViewRuntimeVersion}");
                            else
                                Logger.Err("RevuApplication.Run", "WebView2 version error", getVersionException);
                            var webBrowser = GenericRegistryValues.GetDefaultWebBrowser();

                            var webBrowserInfo = new List<KeyValuePair<string, string>>
                            {
                                new KeyValuePair<string, string>("webview", webViewRuntimeVersion),
                                new KeyValuePair<string, string>("default_browser", webBrowser)
                            };


                            // revuAnalyticsStarted is set right after Start so the finally block
                            // stops analytics only when it was actually started.
                            Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetAnalytics().Start(null, webBrowserInfo);
                            revuAnalyticsStarted = true;

                            // These calls start background work or catch their own errors, so a
                            // failure in them does not stop the splash from being shown.
                            ParseEventLogForErrors();

                            InitializeNetworkAnalytics();

                            RegisterExternalEventsIntoRevuAnalytics(Admin.Library.Plugin.PluginAnalytics.GetPluginAnalyticsLog, AnalyticsCategory.PluginManager);
                            RegisterExternalEventsIntoRevuAnalytics(GetExcelQtyLinkAnalyticsLog, AnalyticsCategory.ExcelQuantityLinking);

                            var themeAnalyticsAction = BBTheme.Theme.GetType() == typeof(LightTheme) ? "LightThemeAtStartup" : "DarkThemeAtStartup";
                            Analytics.EventTrack(AnalyticsCategory.RevuStartup, themeAnalyticsAction);

                            var colorAnalyticsAction = "InvertColorsAtStartup_" + (PreferenceCan.InvertColors ? "ON" : "OFF");
                            Analytics.EventTrack(AnalyticsCategory.RevuStartup, colorAnalyticsAction);

                            // The splash image comes from the entitlement service, which needs the
                            // factory set in InitializeSingletons. Application.Run blocks on the
                            // splash context's message loop until it ends.
                            // sc_OnRedlineLoadComplete releases the argument mutex and completes
                            // Initialized.
                            SplashContext splashContext = new SplashContext(
                                new FormSplash(UtilitiesFactory.Worker.GetEntitlementService().SplashImage),
                                cmdLineArgs);

                            if (splashContext.Valid)
                            {
                                splashContext.OnRedlineLoadComplete += new PDF.Handler(sc_OnRedlineLoadComplete);
                                splashContext.OnRevuWindowShown += new PDF.Handler(fr_OnRevuWindowShown);

                                System.Windows.Forms.Application.Run( splashContext);
                            }
                        }
                        else
                        {
                            // Attempt to send arguments to the running process if any were specified.                        
                            try
                            {
                                // Send failures are ignored, and the finally block releases the
                                // argument mutex whether or not the arguments were delivered.
                                CreateArgumentsClient();
                            }
                            catch
                            {
                                // Just pass any exception
                            }
                            finally
                            {
                                ARGUMENT_MUTEX.ReleaseMutex();
                            }
                        }
                    }
                    else
                    {
                        // Background printing goes through the same instance-limit check as the
                        // window path.
                        if (IsRunningLimitExceed(maxRevuPorts))
                        {
                            ARGUMENT_MUTEX.ReleaseMutex();
                            System.Windows.Forms.MessageBox.Show(String.Format(CoreLoc.Translated.ErrStrRevuLimit, maxRevuPorts.ToString()));
                            return 0;
                        }

                        BackgroundActions.PerformBackgoundPrint(cmdLineArgs);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any startup exception is shown to the user. FatalRevuException is excluded from
                // the fatal report, and Run still returns 0.
                System.Windows.Forms.MessageBox.Show(ex.Message);
                if (!(ex is FatalRevuException))
                    Analytics.FatalException(ex, "Application.Run");
            }
            finally
            {
                // Releases the main mutex only if this process acquired it, and stops analytics
                // only if it was started.
                if (isPrimary)
                    MUTEX.ReleaseMutex();

                if (revuAnalyticsStarted)
                    UtilitiesFactory.Worker.GetAnalytics().Stop();
            }

            return 0;
        }

        /// <summary>
        /// Sets up a minimal environment with no main window (factory, preferences and dialog
        /// services), parents dialogs to the caller's window handle, and runs the token-cache login
        /// on this thread.
        /// </summary>
        private static bool LoginPrompt(int pWindowHandel, bool pForcePrompt)
        {
            try
            {
                //Start the log
                PDFUtil.Report.StartLog(LogFileName, Title + " " + UtilitiesFactory.Worker.GetBrand().BuildVersion, true, GenericRegistryValues.GetDebugLoggingFlag());

            using (System.Windows.Forms.Control parent = new System.Windows.Forms.Control())
            {
                Mirilix.Windows.Chromium.ChromiumManager.AttachAssemblyResolver();
                //Create the objects that would be expected to work
                WinPDFFactory.Create(true);

                // The keg manager is built against pm before pm.Load() runs.
                PreferenceManager pm = new PreferenceManager(new PreferenceDeploymentProvider(null, null));
                new PreferenceKegManager(pm);
                pm.Load();
                DialogServiceRegistration.Initialize();
                System.Windows.Forms.NativeWindow windowHandelProxy = new System.Windows.Forms.NativeWindow();
                try
                {
                    // Wraps the caller's raw handle so dialogs can use it as their owner; handle 0
                    // becomes IntPtr.Zero.
                    windowHandelProxy.AssignHandle(new IntPtr(pWindowHandel));
                    Revu.ParentWindowOverride = windowHandelProxy;

                    Revu.SetupMultiRevuManager(parent);

                    NamedUserTokenCache cache = new NamedUserTokenCache(
                        UtilitiesFactory.Worker.GetLogger(),
                        UtilitiesFactory.Worker.GetEntitlementService());

                    Task<LoadCacheOrLogInResult> current;
                    // With forcePrompt, the cached token is discarded and the user is prompted;
                    // otherwise the cache is tried first.
                    if (pForcePrompt)
                    {
                        current = cache.LogoutAndPrompt();
                    }
                    else
                    {
                        current = cache.LoadCacheOrLogIn(false, true, true);
                    }

                    // Pumps WinForms messages until the task ends, so the login UI stays
                    // responsive on this thread.
                    while (!(current.IsCompleted || current.IsFaulted || current.IsCanceled))
                    {
                        // Pump messages until the login task finishes
                        System.Windows.Forms.Application.DoEvents();
                    }

                    // If the task faulted or was cancelled, Result throws, and the outer catch
                    // turns that into a false return.
                    return current.Result.Success;
                }
                finally
                {
                    // ReleaseHandle detaches the proxy without destroying the caller's window.
                    windowHandelProxy.ReleaseHandle();
                }
            }
            }
            catch
            {
                //if any error occurred, return false.
            }
        finally
            {
                // The log is closed on every exit path, including success, failure and exceptions.
                PDFUtil.Report.EndLog();
            }
            return false;
        }

        /// <summary>
        /// Follows the same setup as LoginPrompt, but runs cache.Logout and returns that task's
        /// boolean result.
        /// </summary>
        private static bool Logout(int pWindowHandel)
        {
            try
            {
                //Start the log
                PDFUtil.Report.StartLog(LogFileName, Title + " " + UtilitiesFactory.Worker.GetBrand().BuildVersion, true, GenericRegistryValues.GetDebugLoggingFlag());

            using (System.Windows.Forms.Control parent = new System.Windows.Forms.Control())
            {
                Mirilix.Windows.Chromium.ChromiumManager.AttachAssemblyResolver();
                //Create the objects that would be expected to work
                WinPDFFactory.Create(true);
                PreferenceManager pm = new PreferenceManager(new PreferenceDeploymentProvider(null, null));
                new PreferenceKegManager(pm);
                pm.Load();
                DialogServiceRegistration.Initialize();
                
                System.Windows.Forms.NativeWindow windowHandelProxy = new System.Windows.Forms.NativeWindow();
                try
                {
                    windowHandelProxy.AssignHandle(new IntPtr(pWindowHandel));
                    Revu.ParentWindowOverride = windowHandelProxy;

                    Revu.SetupMultiRevuManager(parent);

                    NamedUserTokenCache cache = new NamedUserTokenCache(
                        UtilitiesFactory.Worker.GetLogger(),
                        UtilitiesFactory.Worker.GetEntitlementService());
                    var current = cache.Logout();
                    while (!(current.IsCompleted || current.IsFaulted || current.IsCanceled))
                    {
                        // Pump messages until the logout task finishes
                        System.Windows.Forms.Application.DoEvents();
                        // Waits 50 ms between pumps, so the loop polls rather than spinning
                        // continuously.
                        Task.Delay(50).Wait();
                    }
                    return current.Result;
                }
                finally
                {
                    windowHandelProxy.ReleaseHandle();
                }
            }
            }
            catch
            {
                //if any error occurred, return false.
            }
        finally
            {
                PDFUtil.Report.EndLog();
            }
            return false;
        }


        /// <summary>
        /// Runs on the thread pool. It reads the "Application" event log with settings from the
        /// current user's registry hive and records errors through the analytics object if it
        /// implements IEventLogAnalytics.
        /// </summary>
        private static void ParseEventLogForErrors()
        {
            Task.Run(() =>
            {
                try
                {
                    var parser = new RevuErrorEventLogParser(
                        EventLogParser.FromEventLogName("Application"),
                        new RegistryConfigurationValues(Registry.CurrentUser));

                    parser.RecordRevuEventLogErrors(Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetAnalytics() as Core.Utilities.Analytics.IEventLogAnalytics, Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetEnvironmentInfo());
                }
                catch (Exception e)
                {
                    // Failures are logged and reported as handled exceptions, so startup is never
                    // affected.
                    PDFUtil.Report.Log("Exception thrown parsing event log");
                    Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetAnalytics().HandledException(e, "Parsing event log");
                }
            });
        }

        private static void InitializeNetworkAnalytics()
        {
            try
            {
                // The instance is kept in a static field so it stays referenced after activation;
                // any failure is logged and reported, and startup continues.
                _networkAnalytics = new NetworkAnalytics((INetworkListManager)new NetworkListManager(), Analytics);
                _networkAnalytics.Activate();
            }
            catch (Exception e)
            {
                Logger?.Err(e);
                Analytics?.HandledException(e, null);
            }
        }

        private static bool IsRunningLimitExceed(int revuLimit)
        {
            // The limit is reached at equality, e.g. with 10 instances already running, the 11th
            // start is refused.
            if (MultiRevuManager.GetRunningRevuCount() >= revuLimit)
            {
                return true;
            }
            return false;
        }

        public static void Shutdown()
        {
            // The WPF application is created with explicit shutdown mode, so it ends only through
            // this call; if InitializeSingletons never ran, this does nothing.
            if (_wpfApplication != null)
                _wpfApplication.Shutdown();
        }

        /// <summary>
        /// Order matters: other launches are unblocked first, then subscribers are notified, then
        /// Initialized completes.
        /// </summary>
        static void sc_OnRedlineLoadComplete()
        {
            // Signal that this instance is now started
            ARGUMENT_MUTEX.ReleaseMutex();

            if (OnRedlineLoadComplete != null)
                OnRedlineLoadComplete();

            _initialized.Release();
        }

        /// <summary>
        /// Same as sc_OnRedlineLoadComplete, but it does not release the Initialized semaphore.
        /// </summary>
        static void fr_OnRedlineLoadComplete()
        {
            // Signal that this instance is now started
            ARGUMENT_MUTEX.ReleaseMutex();

            if (OnRedlineLoadComplete != null)
                OnRedlineLoadComplete();
        }

        static void fr_OnRevuWindowShown()
        {
            // Forwards the notification to subscribers of OnRevuWindowShown, if any.
            if (OnRevuWindowShown != null)
                OnRevuWindowShown();
        }


        #region Command Line Arguments Processing

        /// <summary>
        /// This handles the command line parsing
        /// by connecting to the server, sending the 
        /// arguments, then passes them off to the 
        /// redline being started via the Data Channel.
        /// </summary>
        static void CreateArgumentsClient()
        {
            // Makes up to three attempts. Each one registers a per-user client IPC channel, gets a
            // proxy to the running instance's argument server, passes the full argument array,
            // unregisters the channel and brings the returned window to the front.
            string[] args = Environment.GetCommandLineArgs();

            // Retry a few times
            int sendAttempts = 3;
            for (int ii = 0; ii < sendAttempts; ii++)
            {
                System.Runtime.Remoting.Channels.Ipc.IpcChannel clientChannel = null;
                try
                {
                    // The user name in both channel and server names keeps different users'
                    // instances apart.
                    clientChannel = new System.Runtime.Remoting.Channels.Ipc.IpcChannel("RevuArgumentsClient_" + Environment.UserName);
                    System.Runtime.Remoting.Channels.ChannelServices.RegisterChannel(clientChannel, false);

                    string url = "ipc://RevuArgumentServer_" + Environment.UserName + "/RevuRemoteArguments";

                    RemoteArguments remoteArguments = (RemoteArguments)Activator.GetObject(typeof(RemoteArguments), url);

                    remoteArguments.PassArguments(args);
                    IntPtr handle = remoteArguments.GetHwnd();

                    System.Runtime.Remoting.Channels.ChannelServices.UnregisterChannel(clientChannel);

                    // The window is brought forward only when the running instance returned a
                    // non-zero handle.
                    if (handle != IntPtr.Zero)
                    {
                        User32.SetForegroundWindow(handle);
                    }
                }
                catch
                {
                    // The channel is unregistered on failure so the next attempt can register the
                    // same channel name again.
                    if (clientChannel != null)
                    {
                        try { System.Runtime.Remoting.Channels.ChannelServices.UnregisterChannel(clientChannel); }
                        catch { }
                    }

                    // Random(...).Next(1, 10) returns 1 to 9, so each retry sleeps 100 to 900 ms.
                    // The seed mixes the arguments' hash with the current millisecond so
                    // concurrent clients do not retry in step.
                    StringBuilder builder = new StringBuilder();
                    foreach (var item in args)
                    {
                        builder.Append(item);
                    }

                    // Sleep for between .1s and .9s
                    Thread.Sleep(new Random(builder.ToString().GetHashCode() + DateTime.Now.Millisecond).Next(1, 10) * 100);
                    continue;
                }
                // A successful send leaves the loop; only failures reach the continue above.
                break;
            }
        }
        #endregion

        #region Singletons

        /// <summary>
        /// Initialize any singletons
        /// </summary>
        static void InitializeSingletons()
        {
            // Preferences load first because the large-icon, theme and safe-mode settings below
            // read them.
            PreferenceCan.Initialize();
            if (PreferenceCan.UIUseLargeIcons)
            {
                FormsUtil.SetUseLargeIcons();

            }

            // Set the initial theme
            BBTheme.Theme = PreferencePanelOptionsViewModel.GetThemeForBrightness(PreferenceCan.UIBrightness);

            // Forcing software rendering must happen before any WPF window is created to cover the
            // whole process.
            if (PreferenceCan.WPFSafeMode)
                System.Windows.Media.RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;

            // Explicit shutdown mode keeps WPF alive when its windows close, since the main loop
            // is the WinForms one in Run.
            _wpfApplication = new System.Windows.Application();
            _wpfApplication.ShutdownMode = ShutdownMode.OnExplicitShutdown;

            // These dictionaries are merged into application resources in this order, and keys in
            // later dictionaries take precedence over earlier ones.
            LoadWPFStyles(
                    "pack://application:,,,/Mirilix.Windows.UI;component/WPF/Styles/Theme.xaml",
                    "pack://application:,,,/Mirilix.Revu;component/Dialogs/Workflows/WorkflowImages.xaml",
                    "pack://application:,,,/Mirilix.Windows.UI;component/WPF/Styles/ApplicationMenuStyles.xaml",
                    "pack://application:,,,/Mirilix.Revu;component/View/Studio/Components/StudioMenuStyles.xaml",
                    // We have to include this otherwise the primary panel buttons fail to render and instead are being shown as normal gray.
                    "pack://application:,,,/Mirilix.Revu;component/Tabs/ToolChest2/ToolSetResources.xaml"
                );

            // Must be set before Run asks the entitlement service for the splash image.
            UtilitiesFactory.Worker.EntitlementServiceFactory = new EntitlementServiceFactoryJwt();

            UtilitiesFactory.Worker.GetHttpClientFactory().SetProxyCredentialsProvider(new RevuProxyCredentialsProvider());
      }

        static void LoadWPFStyles(params String[] paths)
        {
            // Each path becomes its own ResourceDictionary appended to the application's merged
            // dictionaries; a bad URI throws out of InitializeSingletons.
            System.Collections.ObjectModel.Collection<ResourceDictionary> mergedDictionaries = _wpfApplication.Resources.MergedDictionaries;

            foreach (var path in paths)
            {
                ResourceDictionary res = new ResourceDictionary();
                res.Source = new Uri(path, UriKind.Absolute);
                mergedDictionaries.Add(res);
            }
        }

    #endregion

    #region External Analytics

    /// <summary>
    /// The formatter fills a list passed by ref and may leave it null when there is nothing to
    /// report.
    /// </summary>
    private delegate void EventLogFormatterDelegate(ref List<String> formattedLogs);
    private static void RegisterExternalEventsIntoRevuAnalytics(EventLogFormatterDelegate formatter, AnalyticsCategory category)
    {
      // The task is created, then started; any exception in the formatter or in tracking is
      // swallowed so it cannot reach the task scheduler or startup.
      var sendPluginAnalyticsTask = new Task(() =>
      {
        try
        {
          List<String> loggedFormattedPluginEvents = null;
          formatter(ref loggedFormattedPluginEvents);

          // Each formatted string becomes one analytics event under the given category.
          if (loggedFormattedPluginEvents != null && loggedFormattedPluginEvents.Count > 0)
          {
            foreach (var revuFormattedEvent in loggedFormattedPluginEvents)
            {
              Analytics.EventTrack(category, revuFormattedEvent);
            }
          }
        }
        catch (Exception)
        {
        }
      });

      sendPluginAnalyticsTask.Start();
    }
#endregion



    #region Private Methods

    /// <summary>
    /// Reads the Excel quantity link analytics file (.csv) into formatted log entries and deletes the file.
    /// </summary>
    public static void GetExcelQtyLinkAnalyticsLog(ref List<String> excelLinkFormattedLogs)
    {
      // Reads the analytics setting from machine and user registry locations; when analytics is
      // disabled, the method returns early.
      WinAnalyticsRegistryHelper rm = new WinAnalyticsRegistryHelper("HKEY_LOCAL_MACHINE\\Software\\Mirilix Software\\", "HKEY_CURRENT_USER\\Software\\Mirilix Software\\", new BBRegistry());

      // The initial value is what the finally block checks when the method returns before the real
      // path is known.
      string analyticsFileName = "nofile";

      try
      {
        // Settings were disabled and we should return.
        if (!rm.AnalyticsEnabled)
          return;

        analyticsFileName = GetExcelAnalyticsFilename();

        if (!File.Exists(analyticsFileName))
        {
          // Nothing to report.
          return;
        }
        var eventLines = File.ReadAllLines(analyticsFileName);

        // The list is created only once the file exists, so the caller's list stays null when
        // there is no file.
        excelLinkFormattedLogs = new List<String>();

        if (eventLines.Length > 1)
        {
          // Skip title line; each following line holds two comma separated values.
          for (int lineIndex = 1; lineIndex < eventLines.Length; ++lineIndex)
          {
            String[] splitStr = eventLines[lineIndex].Split(',');

            if (splitStr.Length >= 2)
            {
              String isPrimary = splitStr[0];
              String eventName = splitStr[1];

              String fileMode = isPrimary != null ? isPrimary : "";

              if (!eventName.Trim().Equals(""))
              {
                fileMode += "_" + eventName;
              }

              excelLinkFormattedLogs.Add(fileMode);
            }
          }
        }
      }
      catch (Exception)
      {
      }
      finally
      {
        // Delete the file
        try
        {
          // The file is deleted after reading, even when parsing failed, so each event is reported
          // at most once.
          if (File.Exists(analyticsFileName))
            File.Delete(analyticsFileName);
        }
        catch (Exception)
        {
          // Shouldn't cause excepts, but doesn't matter if we do
        }
      }
    }

    /// <summary>
    /// Returns the CSV path in the common application folder, creating the folder if needed. If
    /// that throws, the bare file name is returned, which resolves against the current directory.
    /// </summary>
    public static String GetExcelAnalyticsFilename()
    {
      // Default file name, this one would not be used realistically. It is used when the logic to derive the appropriate directory has thrown an exception.
      String defaultFileName = "NorveRelQLinkEvents.csv";
      String localFileName = defaultFileName;

      try
      {
        String revuExcelAnalyticFilesDirPath = Core.Utilities.IO.LocalDirectorySource.GetSpecialFolderPath(Core.Utilities.IO.BBFolders.RevuCommon);
        // Check the directory exists. if not, create the dir.
        if (!System.IO.Directory.Exists(revuExcelAnalyticFilesDirPath))
          System.IO.Directory.CreateDirectory(revuExcelAnalyticFilesDirPath);

        localFileName = Path.Combine(revuExcelAnalyticFilesDirPath, defaultFileName);
      }
      catch (Exception) { }

      return localFileName;
    }

    #endregion

  }
#endregion
}
