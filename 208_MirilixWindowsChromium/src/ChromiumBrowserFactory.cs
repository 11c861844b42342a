using System;
using System.Collections.Generic;
using System.Net;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Windows.Chromium;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;

namespace Mirilix.Core.Utilities.Web
{
    /// <summary>
    /// Creates the program's embedded browsers: each one a WebView2 control driven by a
    /// <see cref="WebViewBrowser"/>, started with the engine folder, log folder and GPU settings given.
    /// </summary>
    public class ChromiumBrowserFactory : IBrowserFactory
    {
        internal const string _browserExecutable = "msedgewebview2.exe";
        private const string _logFileName = "webview2.log";
        internal const string _userDataFolderName = "WebView2";

        /// <summary>
        /// The engine is looked for in pEnginePath (a fixed-version runtime there is used, else the
        /// installed one); its log and user data go under pLogFolder.
        /// </summary>
        public ChromiumBrowserFactory (string pEnginePath, string pLogFolder, BrowserFactorySettings pSettings)
        {
            _enginePath = pEnginePath;
            _logFolder = pLogFolder;
            _settings = pSettings ?? new BrowserFactorySettings();
        }

        public IWebBrowser Create (string url, bool provideDownloadEvents, bool enableRevuEvents,
            Func<NetworkCredential> funcGetCredentials, Func<IProgressNoUIViewModel> progress)
        {
            WebView2 webView = new WebView2();
            webView.CreationProperties = CreateProperties();

            WebViewBrowser browser = new WebViewBrowser(webView, UtilitiesFactory.Worker.GetLogger());
            if (funcGetCredentials != null)
            {
                browser.BrowserInitializationCompleted += (success) =>
                {
                    if (success)
                    {
                        browser.CoreWebView.BasicAuthenticationRequested += (sender, e) => OnBasicAuthenticationRequested(e, funcGetCredentials);
                    }
                };
            }

            if (!string.IsNullOrEmpty(url) && Uri.TryCreate(url, UriKind.Absolute, out Uri source))
            {
                webView.Source = source;
            }
            return browser;
        }

        // Answers the server's sign-in request with the caller's credentials, or cancels it where there are none
        private static void OnBasicAuthenticationRequested (CoreWebView2BasicAuthenticationRequestedEventArgs e, Func<NetworkCredential> funcGetCredentials)
        {
            NetworkCredential credential = funcGetCredentials();
            if (credential == null)
            {
                e.Cancel = true;
                return;
            }
            e.Response.UserName = credential.UserName;
            e.Response.Password = credential.Password;
        }

        /// <summary>
        /// True where a fixed-version runtime stands in pEnginePath; the browsers then start from it
        /// instead of the installed one.
        /// </summary>
        internal static bool HasFixedRuntime(string pEnginePath)
        {
            return System.IO.File.Exists(System.IO.Path.Combine(pEnginePath, _browserExecutable));
        }

        private CoreWebView2CreationProperties CreateProperties ()
        {
            CoreWebView2CreationProperties properties = new CoreWebView2CreationProperties();
            if (!string.IsNullOrEmpty(_enginePath) && HasFixedRuntime(_enginePath))
            {
                properties.BrowserExecutableFolder = _enginePath;
            }
            if (!string.IsNullOrEmpty(_logFolder))
            {
                properties.UserDataFolder = System.IO.Path.Combine(_logFolder, _userDataFolderName);
            }
            properties.AdditionalBrowserArguments = string.Join(" ", CreateArguments());
            return properties;
        }

        // The engine's command-line switches for the GPU settings and the log file
        private IEnumerable<string> CreateArguments ()
        {
            if (!_settings.UseGpu)
            {
                yield return "--disable-gpu";
            }
            if (!_settings.EnableGpuOptimizations)
            {
                yield return "--disable-gpu-driver-bug-workarounds";
            }
            if (_settings.EnableNativeGpuMemoryBuffers)
            {
                yield return "--enable-native-gpu-memory-buffers";
            }
            if (!string.IsNullOrEmpty(_logFolder))
            {
                yield return "--enable-logging";
                yield return $"--log-file=\"{System.IO.Path.Combine(_logFolder, _logFileName)}\"";
            }
        }

        private readonly string _enginePath;
        private readonly string _logFolder;
        private readonly BrowserFactorySettings _settings;
    }
}
