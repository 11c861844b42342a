/*
 * Hosts a WebView2 browser for signing in, driven by the RevuSignInViewModel found in DataContext.
 * The constructor starts creating the browser environment without waiting for it. When the control
 * finishes initializing, the handlers are attached, the view model's URL is opened, and success is
 * reported; any initialization or browser-process failure is reported to the view model and closes
 * the window. Navigation start and completion events are paired by navigation id under one lock,
 * so a start that arrives after its completion, or after Navigate has retired its id, is
 * cancelled. Completed loads go to the view model's frame commands, HTTP failures raise a message
 * box and an analytics event, and GetValue lets the view model read hidden form fields from the
 * page.
 */
using System.Threading.Tasks;
using System.Windows;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Logger;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Web;
using Mirilix.Revu.ViewModel.Core.RevuSignIn;
using Mirilix.Windows.Chromium;
using Mirilix.Core.Utilities;
using Mirilix.Windows.UI.WPF;
using Microsoft.Web.WebView2.Core;
using System;
using System.Collections.Generic;
using Mirilix.Core.Application;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Dialogs;
using Mirilix.Windows.View.DocumentTab.WebTab;
using Mirilix.Windows.UI.WPF.Controls;
using System.ComponentModel;
using System.Net;
using Newtonsoft.Json;

namespace Mirilix.Windows.Dialogs.RevuSignIn
{
    using Redline = Mirilix.Framework.Redline;

    public partial class RevuSignInWindow : BBWindow, IHtmlElementProvider
    {
        private readonly ILogger _logger;
        /// <summary>
        /// Guards both navigation collections, which Navigate, OnNavigationStarting and
        /// OnNavigationCompleted all update.
        /// </summary>
        private readonly object _navLock;
        /// <summary>
        /// Ids treated as finished. RequestToNavigate refuses any starting event whose id is in
        /// this set. Ids are only ever added, never removed.
        /// </summary>
        private readonly HashSet<ulong> _completeNavigationIds;
        /// <summary>
        /// Starting arguments keyed by navigation id, held until the matching completion removes
        /// them.
        /// </summary>
        private readonly Dictionary<ulong, CoreWebView2NavigationStartingEventArgs> _navigationEvents;

        private RevuSignInViewModel _vm;
        /// <summary>
        /// Browser version from the created environment, passed along with failure reports; it
        /// stays null if the failure happens before the environment exists.
        /// </summary>
        private string _runtimeVersion;
        /// <summary>
        /// Set when the window closes so that Navigate no longer touches the disposed control.
        /// </summary>
        private bool _isDisposed;

        public RevuSignInWindow()
        {
            _navLock = new object();
            _logger = UtilitiesFactory.Worker.GetLogger();
            _completeNavigationIds = new HashSet<ulong>();
            _navigationEvents = new Dictionary<ulong, CoreWebView2NavigationStartingEventArgs>();

            InitializeComponent();
            // InitializeAsync is async void, so the constructor returns before the browser is
            // ready. Its exceptions are caught and handled inside the method.
            InitializeAsync();
        }

        private async void InitializeAsync()
        {
            try
            {
                // The handler is attached before EnsureCoreWebView2Async runs, so the completion
                // event can't be missed.
                webView.CoreWebView2InitializationCompleted += ControlInitialized;

                CoreWebView2EnvironmentOptions o = new CoreWebView2EnvironmentOptions()
                {
                    AllowSingleSignOnUsingOSPrimaryAccount = true
                };
                // In sign-in debugging mode, verbose browser logging is written to the log path
                // from BrowserManager.
                if (BrowserManager.SignInDebugging)
                    o.AdditionalBrowserArguments = "--enable-logging --v=1 --log-file=" + BrowserManager.GetLogsPath("SignInDebug");

                // A null browser folder makes WebView2 use the installed runtime, with user data
                // stored under the cache path.
                CoreWebView2Environment env = await CoreWebView2Environment.CreateAsync(null, BrowserManager.GetCachePath(), o);
                _runtimeVersion = env.BrowserVersionString;
                await webView.EnsureCoreWebView2Async(env);
            }
            catch (Exception e)
            {
                _logger.Err(nameof(RevuSignInWindow), "WebView2 initialization failed", e);
                ReportFailureAndClose(e);
            }
        }

        private void ControlInitialized(object sender, CoreWebView2InitializationCompletedEventArgs pArgs)
        {
            // DataContext is read only at this point. If it isn't the expected view model,
            // initialization is treated as failed below.
            if (DataContext is RevuSignInViewModel vm)
                _vm = vm;

            if (!pArgs.IsSuccess || _vm == null)
            {
                _logger.Warn(nameof(RevuSignInWindow), $"WebView2 initialization was not successful. vm: {_vm}, success: {pArgs.IsSuccess}");
                ReportFailureAndClose();
                return;
            }

            webView.CoreWebView2.Settings.IsPasswordAutosaveEnabled = false;
            webView.CoreWebView2.NavigationStarting += OnNavigationStarting;
            webView.CoreWebView2.NavigationCompleted += OnNavigationCompleted;
            webView.CoreWebView2.ProcessFailed += OnProcessFailed;
            // Limits OnWebResourceRequested to requests that match this pattern, across all
            // resource types.
            webView.CoreWebView2.AddWebResourceRequestedFilter("*mirilix.com/*", CoreWebView2WebResourceContext.All);
            webView.CoreWebView2.WebResourceRequested += OnWebResourceRequested;
            webView.CoreWebView2.BasicAuthenticationRequested += OnBasicAuthenticationRequested;

            // The first page loads only when a URL is already set. Later URL changes arrive
            // through PropertyChanged.
            if (!string.IsNullOrEmpty(_vm.Url))
                webView.CoreWebView2.Navigate(_vm.Url);
            _vm.PropertyChanged += VmOnPropertyChanged;
            // Success is reported only after every handler is attached and the first navigation
            // has started.
            _vm.ReportSuccess();
        }

        private void OnBasicAuthenticationRequested(object sender,
            CoreWebView2BasicAuthenticationRequestedEventArgs pArgs)
        {
            _logger.Debug(nameof(RevuSignInWindow),
                "OnBasicAuthenticationRequested Proxy request detected");

            // The deferral keeps the authentication request pending while credentials are found,
            // including a modal prompt; disposing it releases the request.
            using (pArgs.GetDeferral())
            {
                // Stored proxy credentials are tried first. The user is prompted on the UI thread
                // only when none are found.
                NetworkCredential credentials =
                    WebUtil.Proxy.Credentials.GetCredential(new Uri(pArgs.Uri), "Basic");

                if (credentials == null)
                    Redline.Core.GetInvoker().Invoke(() => { credentials = GetCredentials(pArgs.Uri); });

                if (credentials == null)
                {
                    _logger.Debug(nameof(RevuSignInWindow),
                        "OnBasicAuthenticationRequested Failed to obtain proxy credentials");
                    // With no credentials from either source, the authentication request is
                    // cancelled.
                    pArgs.Cancel = true;
                    return;
                }

                pArgs.Response.UserName = credentials.UserName;
                pArgs.Response.Password = credentials.Password;
            }
        }

        private NetworkCredential GetCredentials(string pUri)
        {
            var credentials = new NetworkCredential();
            bool? dialogResult = new GetCredentialsBox {DataContext = credentials, Title = pUri}
                .ShowDialog(Redline.Core.ParentWindow.Handle);
            // Only an explicit OK (true) returns the entered credentials. Cancel or close (false
            // or null) gives null.
            credentials = dialogResult.HasValue && dialogResult.Value ? credentials : null;
            return credentials;
        }

        private void VmOnPropertyChanged(object sender, PropertyChangedEventArgs pArgs)
        {
            if (pArgs.PropertyName == nameof(_vm.Url))
                Navigate(_vm.Url);
        }

        /// <summary>
        /// Before loading the view model's current URL, every navigation that has started but not
        /// finished is marked complete. If one of those ids raises another starting event, for
        /// example on a redirect, RequestToNavigate cancels it.
        /// </summary>
        private void Navigate(string pUrl)
        {
            lock (_navLock)
            {
                try
                {
                    _completeNavigationIds.UnionWith(_navigationEvents.Keys);
                    if (!_isDisposed) 
                        webView.CoreWebView2.Navigate(_vm.Url);
                }
                catch (Exception e)
                {
                    _logger.Err(nameof(RevuSignInWindow), "Navigation failed: " + pUrl, e);
                }
            }
        }

        private void OnNavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs pArgs)
        {
            // A null domain means either this id was already completed or the URI couldn't be
            // parsed; both cancel the navigation.
            string aDomain = RequestToNavigate(pArgs);
            if (string.IsNullOrEmpty(aDomain))
            {
                pArgs.Cancel = true;
                return;
            }

            Title = CoreLoc.Translated.StrLoading + " " + aDomain;
            var aFrameRequestArgs = new FrameRequestEventArgs(pArgs.Uri);
            // The view model can cancel the navigation by setting Cancel on the arguments, and
            // that choice is copied back to WebView2.
            if (_vm.FrameRequestCommand != null && _vm.FrameRequestCommand.CanExecute(aFrameRequestArgs))
                _vm.FrameRequestCommand.Execute(aFrameRequestArgs);

            pArgs.Cancel = aFrameRequestArgs.Cancel;
        }

        private string RequestToNavigate(CoreWebView2NavigationStartingEventArgs pArgs)
        {
            lock (_navLock)
            {
                // In the rare case that navigation complete has already been called, skip navigation.
                if (_completeNavigationIds.Contains(pArgs.NavigationId))
                    return null;

                // Stored by id; a repeated starting event for the same id replaces the earlier
                // arguments.
                _navigationEvents[pArgs.NavigationId] = pArgs;
            }

            try
            {
                // A URI that can't be parsed throws, is logged, and returns null, which cancels
                // the navigation.
                return new Uri(pArgs.Uri).Host;
            }
            catch (Exception e)
            {
                _logger.Err(nameof(RevuSignInWindow), "Request to navigate failed: " + pArgs.Uri, e);
            }

            return null;
        }

        private void OnWebResourceRequested(object sender, CoreWebView2WebResourceRequestedEventArgs pArgs)
        {
            // Each request matching the resource filter carries the current UI language short code
            // as a header.
            pArgs.Request.Headers.SetHeader("Mirilix-Language",
                LocalizationUtil.CurrentLanguage.ShortCode);
        }

        private void OnNavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs pArgs)
        {
            try
            {
                // Returns the host recorded when the navigation started, or null if no start was
                // recorded for this id.
                string aDomain = CompleteNavigation(pArgs);

                // No start record, a proxy-authentication status, an aborted connection or a
                // cancelled operation skips the title change, the error check and the view model
                // notification.
                if (string.IsNullOrEmpty(aDomain)
                    || pArgs.WebErrorStatus == CoreWebView2WebErrorStatus.ValidProxyAuthenticationRequired
                    || pArgs.WebErrorStatus == CoreWebView2WebErrorStatus.ConnectionAborted
                    || pArgs.WebErrorStatus == CoreWebView2WebErrorStatus.OperationCanceled)
                    return;

                Title = CoreLoc.Translated.StrSignIn + ": " + aDomain;
                CheckWebErrorMessage(pArgs);
                // The loaded-frame event uses the browser's current source rather than the URI
                // recorded when navigation started.
                var aContentLoadedArgs = new FrameLoadedEventArgs(webView.Source.AbsoluteUri,
                    pArgs.HttpStatusCode, this);
                if (_vm.FrameLoadedCommand != null && _vm.FrameLoadedCommand.CanExecute(aContentLoadedArgs))
                    _vm.FrameLoadedCommand.Execute(aContentLoadedArgs);
            }
            catch (Exception e)
            {
                _logger.Err(nameof(RevuSignInWindow), "OnNavigationCompleted Unexpected error", e);
            }
        }

        private string CompleteNavigation(CoreWebView2NavigationCompletedEventArgs pArgs)
        {
            lock (_navLock)
            {
                // The id is marked complete before the lookup, so a starting event that arrives
                // later for this id is refused.
                _completeNavigationIds.Add(pArgs.NavigationId);
                if (_navigationEvents.TryGetValue(pArgs.NavigationId,
                        out CoreWebView2NavigationStartingEventArgs aStartArgs))
                {
                    _navigationEvents.Remove(pArgs.NavigationId);
                    try
                    {
                        return new Uri(aStartArgs.Uri).Host;
                    }
                    catch (Exception e)
                    {
                        _logger.Err(nameof(RevuSignInWindow), $"Navigate complete failed: {aStartArgs.Uri}", e);
                    }
                }
            }

            return null;
        }

        protected override void OnClosed(EventArgs e)
        {
            // Set before disposing, so a later URL change doesn't navigate the disposed control.
            _isDisposed = true;
            webView.Dispose();
            base.OnClosed(e);
        }

        private void CheckWebErrorMessage(CoreWebView2NavigationCompletedEventArgs pArgs)
        {
            //HTTP status code from 100-400 means we were able to reach revu backend, so it's safe to continue.  
            //https://en.wikipedia.org/wiki/List_of_HTTP_status_codes
            if (pArgs.HttpStatusCode >= 100 && pArgs.HttpStatusCode < 400)
                return;

            // https://stackoverflow.com/questions/6960520/when-does-a-http-request-return-status-code-0
            // We can hit this condition if the user has clicked on a different page while we were loading the home page
            // If that's the case don't display an error and just allow customers to use the new link the user clicked on
            if (pArgs.HttpStatusCode == -3)
                return;

            // The default message is the code followed by its standard description, for example
            // "404 Not Found".
            string aMessage = $"{pArgs.HttpStatusCode} { System.Web.HttpWorkerRequest.GetStatusDescription(pArgs.HttpStatusCode)}";
            // Code 0 becomes a could-not-reach-server message using the base URL of the current
            // page. Any other negative code (other than -3, which returned earlier) becomes a
            // generic unknown-error message.
            if (pArgs.HttpStatusCode == 0)
                aMessage = string.Format(CoreLoc.Translated.StrCouldntReachServer,
                    WebUtil.GetBaseUrl(webView.CoreWebView2.Source));
            else if (pArgs.HttpStatusCode <= 0)
                aMessage = CoreLoc.Translated.ErrStrAnUnknownErrorHasOccured;

            //Format error strings, but everything else will be localized on backend  
            var vm = new MessageBoxViewModel(CoreLoc.Translated.StrSignIn, CoreLoc.Translated.ErrSigningIntoRevu, aMessage, AlertButtons.Ok);
            vm.DialogService.ShowModalAsync(vm, Redline.Core.ParentWindow);
            _logger.Warn(nameof(RevuSignInViewModel),
                $"Error signing in with WebView2: HTTP error code {pArgs.HttpStatusCode} {pArgs.WebErrorStatus}");

            // The analytics event records the HTTP code and the WebView2 error status next to the
            // logged warning.
            var aProperties = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("evName", "message"),
                    new KeyValuePair<string, string>("code", pArgs.HttpStatusCode.ToString()),
                    new KeyValuePair<string, string>("status", pArgs.WebErrorStatus.ToString())
                };
            UtilitiesFactory.Worker.GetAnalytics().EventTrack(AnalyticsCategory.RevuSignIn, aProperties);
        }

        /// <summary>
        /// Runs a script that finds elements by their name attribute and returns the value of the
        /// first hidden one. The name is serialized as JSON so it is embedded as a quoted string
        /// literal, and null becomes an empty string.
        /// </summary>
        public async Task<string> GetValue(string elementName)
        {
            // here 'elementName' will be the "name" in html, e.g. '__oauth_state__' or 'requesttoken'
            string aCommand = @"
                function f()
                {
                    var elements = document.getElementsByName(" + JsonConvert.SerializeObject(elementName ?? string.Empty) + @");
                    for (e of elements)
                        if (e.type == 'hidden')
                            return e.value;
                    return null;
                } f();";
            try
            {
                // Returns null before the browser is initialized, when the script fails, or when
                // no value is found.
                if (webView.CoreWebView2 != null)
                {
                    var result = await webView.CoreWebView2.ExecuteScriptWithResultAsync(aCommand);
                    if (result.Succeeded)
                    {
                        result.TryGetResultAsString(out string value, out int _);
                        // An empty or missing value is reported as null, so callers only test for
                        // null.
                        return string.IsNullOrEmpty(value) ? null : value;
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Err(nameof(RevuSignInWindow), "Unexpected error processing page", e);
            }

            return null;
        }

        private void OnProcessFailed(object sender, CoreWebView2ProcessFailedEventArgs e)
        {
            _logger.Debug(nameof(RevuSignInWindow), $"WebView2 process ({e.ProcessDescription}) failed. Reason: {e.Reason}, Exit code: {e.ExitCode}, Module path: {e.FailureSourceModulePath}");
            // A browser process failure passes its reason and exit code instead of an exception.
            ReportFailureAndClose(null, e.Reason.ToString(), e.ExitCode);
        }

        /// <summary>
        /// Reads the view model straight from DataContext, so failures that happen before
        /// ControlInitialized sets the field are still reported before the window closes.
        /// </summary>
        private void ReportFailureAndClose(Exception e = null, string pReason = null, int pExitCode = -1)
        {
            (DataContext as RevuSignInViewModel)?.ReportFailure(_runtimeVersion, e, pReason, pExitCode);
            Close();
        }
    }
}
