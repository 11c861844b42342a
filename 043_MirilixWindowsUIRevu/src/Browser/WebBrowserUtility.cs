/*
 * Drives an embedded WinForms WebBrowser, hosted in WPF, through a login flow. The constructor
 * writes per-process Internet Explorer feature-control values to the registry before any
 * navigation can happen. The navigate command pulls the browser out of its WindowsFormsHost and
 * loads Url with custom headers. The navigating and navigated handlers scan the page's forms for
 * an OpenID Connect id token and pass it to the navigation object's LogIn callback. If no token is
 * found, they consult NavFunc and, after navigation, AttemptLogin, then set the CloseWindow and
 * LoggedIn flags that the caller reads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Security.AccessControl;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Microsoft.Win32;

namespace Mirilix.Windows.UI.Revu.Browser
{
    public class WebBrowserUtility : IWebBrowserUtility
    {
        private readonly IMainThreadInvoker _invoker;

        /// <summary>
        /// Protected, so instances come from GetInstance; every construction rewrites the registry
        /// feature values.
        /// </summary>
        protected WebBrowserUtility(IMainThreadInvoker invoker)
        {
            _invoker = invoker;
            SetWebBrowserFeatures();
            BrowserNavigateCommand = new RelayCommand<object>(BrowserNavigateCommandExecute, null);
        }

        public string Url { get; set; }

        public string UserAgent { get; set; }

        public IBBCommand BrowserNavigateCommand { get; set; }

        public static IWebBrowserUtility GetInstance(IMainThreadInvoker invoker)
        {
            return new WebBrowserUtility(invoker);
        }

        /// <summary>
        /// Builds the additional-headers string: the language header is always present, while
        /// User-Agent is added only when it is not null or whitespace.
        /// </summary>
        private string GetHeaders()
        {
            var headers = new Dictionary<string, string>();
            headers.Add("Mirilix-Language", LocalizationUtil.CurrentLanguage.ShortCode);
            if (!String.IsNullOrWhiteSpace(UserAgent))
            {
                headers.Add("User-Agent", UserAgent);
            }

            string headersString = "";
            foreach (var header in headers)
            {
                // Each header ends in CRLF, the separator the WebBrowser additional-headers string
                // expects, for example "Mirilix-Language:en\r\n".
                headersString += header.Key + ":" + header.Value + "\r\n";
            }

            return headersString;
        }

        private void BrowserNavigateCommandExecute(object obj)
        {
            // The command parameter must be a WindowsFormsHost whose child is a WebBrowser; any
            // other argument, including null, is ignored without error.
            var whost = obj as WindowsFormsHost;
            var browser = whost?.Child as WebBrowser;
            if (browser == null) return;

            // A null, empty or relative Url fails TryCreate, so nothing is navigated.
            if (Uri.TryCreate(Url, UriKind.Absolute, out Uri uri))
            {
                browser.Navigate(uri.ToString(), null, null, GetHeaders());
            }
        }

        public void BrowserNavigated(object browser, WebBrowserNavigation wbn, Uri url)
        {
            // Reset first so a close request from an earlier navigation does not carry over to
            // this one.
            wbn.CloseWindow = false;
            var wb = browser as WebBrowser;

            // With no document or forms, the handler returns with CloseWindow false and LoggedIn
            // left as it was.
            if (wb?.Document?.Forms == null) return;

            if (ParseResponseForm(wb.Document.Forms, wbn.LogIn, url))
            {
                wbn.CloseWindow = true;
                wbn.LoggedIn = true;
            }
            else
            {
                // Here NavFunc receives the page title, whereas BrowserNavigating passes the URL.
                // A null NavFunc yields null, which matches no case and falls through to the login
                // attempt.
                var nav = wbn.NavFunc?.Invoke(wb.Document.Title);
                switch (nav)
                {
                    case BrowserNavigationResult.Ignore:
                        return;
                    case BrowserNavigationResult.CloseImmediately:
                        wbn.CloseWindow = true;
                        return;
                }

                // Runs AttemptLogin on the thread pool and blocks the calling thread until it
                // finishes. If AttemptLogin is null, LoggedIn keeps its earlier value and may
                // still close the window.
                Task.Run(async () =>
                {
                    if (wbn.AttemptLogin != null)
                    {
                        wbn.LoggedIn = await wbn.AttemptLogin(url);
                    }

                    if (wbn.LoggedIn)
                    {
                        wbn.CloseWindow = true;
                    }
                }).Wait();
            }
        }

        public void BrowserNavigating(object browser, WebBrowserNavigation wbn, Uri url)
        {
            wbn.CloseWindow = false;
            var wb = browser as WebBrowser;

            if (wb?.Document?.Forms == null) return;

            // A token already present in the outgoing page's forms ends the flow before the new
            // navigation completes.
            if (ParseResponseForm(wb.Document.Forms, wbn.LogIn, url))
            {
                wbn.CloseWindow = true;
                wbn.LoggedIn = true;
            }
            else if (wbn.NavFunc?.Invoke(url.ToString()) == BrowserNavigationResult.CloseImmediately)
            {
                // Only CloseImmediately acts here; Ignore and any other result leave the window
                // open.
                wbn.CloseWindow = true;
                wbn.LoggedIn = false;
            }
        }

        /// <summary>
        /// Stops at the first form that yields a non-null id token, passing that token, the code,
        /// the expiry and the URL to the callback. Later forms are not examined.
        /// </summary>
        private bool ParseResponseForm(HtmlElementCollection documentForms, Action<string, string, TimeSpan?, Uri> loggedIn, Uri url)
        {
            if (documentForms == null)
            {
                return false;
            }

            foreach (var form in documentForms)
            {
                var authForm = new OpenIdConnectAuthHtmlForm((HtmlElement)form);
                var idToken = authForm.IdToken;
                if (idToken != null)
                {
                    loggedIn(idToken, authForm.Code, authForm.ExpiresIn, url);
                    return true;
                }
            }

            return false;
        }

        private static void SetWebBrowserFeatures()
        {
            // At design time the registry is not touched.
            if (LicenseManager.UsageMode != LicenseUsageMode.Runtime)
                return;

            // FeatureControl values are named by the executable's file name, for example
            // "App.exe", so they apply to any process with that name.
            var processName = Path.GetFileName(Process.GetCurrentProcess().MainModule.FileName);
            var programsKey = @"HKEY_CURRENT_USER\Software\Microsoft\Internet Explorer\Main\FeatureControl\";

            Registry.SetValue(programsKey + "FEATURE_BROWSER_EMULATION",
                processName, GetBrowserEmulationMode(), RegistryValueKind.DWord);

            Registry.SetValue(programsKey + "FEATURE_ENABLE_CLIPCHILDREN_OPTIMIZATION",
                processName, 1, RegistryValueKind.DWord);

            Registry.SetValue(programsKey + "FEATURE_AJAX_CONNECTIONEVENTS",
                processName, 1, RegistryValueKind.DWord);

            Registry.SetValue(programsKey + "FEATURE_GPU_RENDERING",
                processName, 1, RegistryValueKind.DWord);

            Registry.SetValue(programsKey + "FEATURE_WEBOC_DOCUMENT_ZOOM",
                processName, 1, RegistryValueKind.DWord);

            // Written as 0, unlike the other features, which are switched on with 1.
            Registry.SetValue(programsKey + "FEATURE_NINPUT_LEGACYMODE",
                processName, 0, RegistryValueKind.DWord);
        }

        /// <summary>
        /// Takes the major version from svcVersion, or from Version if that is absent. For example,
        /// "11.0.9600" gives 11. An unparsable major part leaves 0, which then throws as
        /// unsupported.
        /// </summary>
        private static uint GetBrowserEmulationMode()
        {
            int browserVersion = 0;
            using (var ieKey = Registry.LocalMachine.OpenSubKey(
                @"SOFTWARE\Microsoft\Internet Explorer",
                RegistryKeyPermissionCheck.ReadSubTree,
                RegistryRights.QueryValues))
            {
                var version = ieKey.GetValue("svcVersion");
                if (null == version)
                {
                    version = ieKey.GetValue("Version");
                    if (null == version)
                    {
                        throw new ApplicationException("Microsoft Internet Explorer is required!");
                    }
                }
                int.TryParse(version.ToString().Split('.')[0], out browserVersion);
            }

            if (browserVersion < 7)
            {
                throw new ApplicationException("Unsupported version of Microsoft Internet Explorer!");
            }

            // The default covers every major version above 10, so both 11 and any higher number
            // get 11000.
            UInt32 mode = 11000; // Internet Explorer 11. the most recent version available.
            switch (browserVersion)
            {
                case 7:
                    mode = 7000; // Internet Explorer 7 Embedded Control
                    break;
                case 8:
                    mode = 8000; // Internet Explorer 8 Embedded Control
                    break;
                case 9:
                    mode = 9000; // Internet Explorer 9 Embedded Control
                    break;
                case 10:
                    mode = 10000; // Internet Explorer 10 Embedded Control
                    break;
            }

            return mode;
        }
    }
}
