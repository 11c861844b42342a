using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Windows.Chromium;
using Microsoft.Web.WebView2.Wpf;

namespace Mirilix.Windows.View.DocumentTab.WebTab
{
    /// <summary>
    /// The workspace tab of a web page: it holds the page's browser (a WebView2 control driven by a
    /// WebViewBrowser), which the workspace shows in place of its document view while the tab is active.
    /// The tab's text follows the page's title.
    /// </summary>
    public class WebTabHeaderControl : AWorkspaceTabHeaderControl
    {
        private readonly WebView2 _webView;
        private readonly ElementHost _browserHost;
        private readonly Panel _contentPanel;
        private readonly WebViewBrowser _browser;
        private Action _pendingNavigation;
        private bool _isBrowserReady;

        public WebTabHeaderControl(string pUrl)
        {
            StartUrl = pUrl;
            Text = pUrl;

            _webView = new WebView2();
            _browserHost = new ElementHost { Dock = DockStyle.Fill, Child = _webView };
            _contentPanel = new Panel { Dock = DockStyle.Fill };
            _contentPanel.Controls.Add(_browserHost);

            _browser = new WebViewBrowser(_webView, UtilitiesFactory.Worker.GetLogger());
            _browser.BrowserInitializationCompleted += OnBrowserInitializationCompleted;
            _browser.DocumentTitleChanged += OnDocumentTitleChanged;

            _pendingNavigation = () => _browser.GoTo(pUrl);
            _webView.EnsureCoreWebView2Async().ContinueWith(OnBrowserStartFailed, TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// The address the tab was opened with.
        /// </summary>
        public string StartUrl { get; }

        public WebViewBrowser Browser
        {
            get { return _browser; }
        }

        /// <summary>
        /// The control that shows the page.
        /// </summary>
        public Control BrowserControl
        {
            get { return _browserHost; }
        }

        /// <summary>
        /// What the workspace shows while this tab is active: the page, under the tab's own bars.
        /// </summary>
        public Control ContentControl
        {
            get { return _contentPanel; }
        }

        /// <summary>
        /// Goes to the address; before the browser is ready, it goes there once it is.
        /// </summary>
        public void GoTo(string pUrl)
        {
            RunWhenReady(() => _browser.GoTo(pUrl));
        }

        /// <summary>
        /// Posts the data to the address (a plain navigation when no content type is given).
        /// </summary>
        public void GoTo(string pUrl, byte[] pPostData, string pContentType)
        {
            RunWhenReady(() => _browser.GoTo(pUrl, pPostData, pContentType));
        }

        public void BrowserFocus()
        {
            _browserHost.Focus();
            _browser.WebViewFocus();
        }

        public override void DoFocus()
        {
            BrowserFocus();
        }

        public override void Cleanup()
        {
            _browser.BrowserInitializationCompleted -= OnBrowserInitializationCompleted;
            _browser.DocumentTitleChanged -= OnDocumentTitleChanged;
            _browser.Cleanup();
            _browser.Dispose();
            _contentPanel.Dispose();
            base.Cleanup();
        }

        /// <summary>
        /// The title the tab shows for the page's title.
        /// </summary>
        protected virtual string GetTabTitle(string pPageTitle)
        {
            return pPageTitle;
        }

        /// <summary>
        /// Shows the page's title (see GetTabTitle) on the tab.
        /// </summary>
        protected void UpdateTabTitle()
        {
            var title = GetTabTitle(_browser.Title);
            if (string.IsNullOrEmpty(title))
                return;

            if (InvokeRequired)
                BeginInvoke(new Action(() => Text = title));
            else
                Text = title;
        }

        private void RunWhenReady(Action pNavigation)
        {
            if (_isBrowserReady)
                pNavigation();
            else
                _pendingNavigation = pNavigation;
        }

        private void OnBrowserInitializationCompleted(bool pSuccess)
        {
            _isBrowserReady = pSuccess;
            if (!pSuccess)
                return;

            var navigation = _pendingNavigation;
            _pendingNavigation = null;
            navigation?.Invoke();
        }

        private void OnBrowserStartFailed(Task pTask)
        {
            UtilitiesFactory.Worker.GetLogger().Err(nameof(WebTabHeaderControl), "The web browser could not start", pTask.Exception);
        }

        private void OnDocumentTitleChanged(object pSender, EventArgs e)
        {
            UpdateTabTitle();
        }
    }
}
