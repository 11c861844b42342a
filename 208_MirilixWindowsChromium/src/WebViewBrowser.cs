/*
 * Adapts a WPF WebView2 control to the IWebBrowser interface. The constructor hooks the control's
 * initialization, navigation and focus events, and a successful initialization stores the core
 * object and adds the Escape key hook. Navigation events drive Title, IsLoading and Address, whose
 * setters raise change events only when a value actually changes. Navigation commands call
 * CoreWebView2 through null-conditionals, so they do nothing before initialization.
 */
using System;
using System.IO;
using System.Windows.Input;
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Web;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;

namespace Mirilix.Windows.Chromium
{
    public class WebViewBrowser : IWebBrowser, IDisposable
    {
        public event EventHandler DocumentTitleChanged;
        public event EventHandler PageLoadingStateChanged;
        public event EventHandler URLChanged;
        public event EventHandler<DownloadRequest> OnDownloadComplete;
        public event EventHandler<BrowserContextMenuParameters> OnContextMenuRequested;
        public event Action OnEscapeKeyPressed;
        public event Action<bool> BrowserInitializationCompleted;
        public event Action OnWebViewGotFocus;
        public event Action<CoreWebView2NavigationStartingEventArgs> OnNavigationStarting;

        /// <summary>
        /// Stays null until initialization succeeds; a failed initialization leaves it null.
        /// </summary>
        public CoreWebView2 CoreWebView { get; private set; }

        private readonly WebView2 _webView;
        private readonly ILogger _logger;
        private bool _isLoading;
        private string _title;
        private string _address;

        // Dispose of module unused WebViewBrowser for production config OR to shutdown WebView supporting modal window when opening external browser
        public void Dispose ()
        {
            // Disposes the control given to the constructor, so this wrapper owns it from then on.
            _webView.Dispose();
        }

        public WebViewBrowser (WebView2 pWebView, ILogger pLogger)
        {
            _webView = pWebView;
            _webView.CoreWebView2InitializationCompleted += OnCoreWebViewInitializationCompleted;
            _webView.NavigationStarting += OnWebViewNavigationStarting;
            _webView.NavigationCompleted += OnWebViewNavigationCompleted;
            _webView.GotFocus += WebViewGotFocus;
            _logger = pLogger;
        }

        private void WebViewGotFocus (object sender, System.Windows.RoutedEventArgs e)
        {
            OnWebViewGotFocus?.Invoke();
        }

        private void OnCoreWebViewInitializationCompleted (object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            // On failure the error is logged and nothing is raised. As a result,
            // BrowserInitializationCompleted only ever fires with true, and CoreWebView stays
            // null.
            if (!e.IsSuccess)
            {
                _logger.Err(nameof(WebViewBrowser), "Failed webview2 initialization", e.InitializationException);
                return;
            }

            CoreWebView = _webView.CoreWebView2;

            // Key handling is attached only once the core is ready. EventsUnsubscribe removes it,
            // which does nothing if it was never added.
            _webView.KeyDown += WebViewOnKeyDown;

            BrowserInitializationCompleted?.Invoke(e.IsSuccess);
        }

        private void WebViewOnKeyDown (object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                OnEscapeKeyPressed?.Invoke();
            }
        }

        private void EventsUnsubscribe ()
        {
            _webView.NavigationStarting -= OnWebViewNavigationStarting;
            _webView.NavigationCompleted -= OnWebViewNavigationCompleted;
            _webView.GotFocus -= WebViewGotFocus;
            _webView.KeyDown -= WebViewOnKeyDown;
        }

        private void OnWebViewNavigationStarting (object sender, CoreWebView2NavigationStartingEventArgs e)
        {
            // Can be used to interrupt the call before it happens
            _ = e.RequestHeaders;

            // Listeners see these in order: PageLoadingStateChanged, then DocumentTitleChanged
            // with the StrLoading text, then OnNavigationStarting with the raw arguments.
            IsLoading = true;
            Title = CoreLoc.Translated.StrLoading;
            OnNavigationStarting?.Invoke(e);
        }

        private void OnWebViewNavigationCompleted (object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            IsLoading = false;
            // Both fallbacks apply when CoreWebView2 is null or its value is null. For example,
            // with no core the title becomes StrWebBrowser and Address becomes empty, which raises
            // URLChanged only if Address was not already empty.
            Title = _webView.CoreWebView2?.DocumentTitle ?? CoreLoc.Translated.StrWebBrowser;
            Address = _webView.CoreWebView2?.Source ?? "";
        }

        public string Title
        {
            get => _title;
            set
            {
                // Comparing first means that assigning the current value again raises no event.
                if (_title != value)
                {
                    _title = value;
                    DocumentTitleChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                if (_isLoading != value)
                {
                    _isLoading = value;
                    PageLoadingStateChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public string Address
        {
            get => _address;
            set
            {
                // Address is not reset when a navigation starts. Two completed navigations to the
                // same URL therefore raise URLChanged only once.
                if (_address != value)
                {
                    _address = value;
                    URLChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public string TooltipText => _webView.CoreWebView2?.StatusBarText;

        public bool CanGoBack  => _webView.CoreWebView2?.CanGoBack ?? false;

        public bool CanGoForward => _webView.CoreWebView2?.CanGoForward ?? false;

        public void GoForward()
        {
            _webView.CoreWebView2?.GoForward();
        }

        public void GoBack()
        {
            _webView.CoreWebView2?.GoBack();
        }

        private bool TryMakeWellFormedAbsoluteUri(string pUri, out string oUri)
        {
            oUri = pUri;
            if (string.IsNullOrEmpty(oUri))
            {
                return false;
            }
            bool hasProtocol = Uri.IsWellFormedUriString(oUri, UriKind.Absolute) || oUri.StartsWith("http:", System.StringComparison.OrdinalIgnoreCase) || oUri.StartsWith("https:", System.StringComparison.OrdinalIgnoreCase) || oUri.Contains("://");
            if (!hasProtocol)
            {
                oUri = $"https://{oUri}";
            }
            return Uri.IsWellFormedUriString(oUri, UriKind.Absolute);
        }
        public void GoTo(string pUri)
        {
            string wellFormedUri;
            if (TryMakeWellFormedAbsoluteUri(pUri, out wellFormedUri))
            {
                _webView.CoreWebView2?.Navigate(wellFormedUri);
            }
            else
            {
                _logger.Warn(nameof(WebViewBrowser), "Web address is not well formed");
            }
        }

        public void GoTo(string pUri, byte[] postData, string contentType)
        {
            string wellFormedUri;
            if (!TryMakeWellFormedAbsoluteUri(pUri, out wellFormedUri))
            {
                _logger.Warn(nameof(WebViewBrowser), "Web address is not well formed");
                return;
            }

            // Without a content type, the post data is ignored and a plain navigation runs. GoTo
            // normalises the already absolute address again, which leaves it unchanged.
            if (string.IsNullOrEmpty(contentType))
            {
                GoTo(wellFormedUri);
                return;
            }

            CoreWebView2WebResourceRequest request = null;
            // postData must not be null, because MemoryStream throws on a null buffer. When
            // CoreWebView2 is missing, request stays null and the navigate call below is skipped
            // too.
            Stream stream = new MemoryStream(postData);
            request = _webView.CoreWebView2?.Environment?.CreateWebResourceRequest(wellFormedUri, "POST", stream, contentType);

            _webView.CoreWebView2?.NavigateWithWebResourceRequest(request);
        }

        public void ReloadPage()
        {
            _webView.CoreWebView2?.Reload();
        }

        public void Stop()
        {
            _webView.CoreWebView2?.Stop();
        }

        public void ShowPrintDialog()
        {
            _webView.CoreWebView2?.ShowPrintUI();
        }

        public void WebViewFocus()
        {
            _webView.Focus();
        }

        public void StopFindingOnPage()
        {
        }

        public void FindOnPagePrev(string text, bool matchCase)
        {
        }

        public void FindOnPageNext(string text, bool matchCase)
        {
        }

        public void RegisterRevuEvent(string key, Action callback)
        {
        }

        public void RegisterRevuEvent(string key, Action<string> callback)
        {
        }

        public void DoBackgroundInitialize()
        {
        }

        public void Cleanup()
        {
            // Stops loading and detaches handlers but keeps the control alive; Dispose has to be
            // called separately to release it.
            Stop();
            EventsUnsubscribe();
        }
    }
}
