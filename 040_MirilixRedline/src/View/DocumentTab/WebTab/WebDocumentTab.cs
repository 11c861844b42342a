/*
 * Hosts a web browser inside a document tab. The tab owns a WebPanel whose browser events update
 * the tab caption, the tooltip, the application's status text and the document manager's top view.
 * SetRedline subscribes to the application's tab-switch and tab-close events so the panel is
 * released as the view manager's active control when this tab is left or closed. Cleanup undoes
 * those subscriptions and disposes the browser, except for the start panel tab, which is kept. The
 * remaining methods pass navigation, history, find, print and focus requests through to the
 * browser.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;

using DradeZa.Util;

using Mirilix.Redline.View.NavBar;
using Mirilix.Redline.View.TabBar;

using SearchOption = System.IO.SearchOption;

namespace Mirilix.Redline.View.DocumentTab.WebTab
{
    public class WebDocumentTab : ADocumentTab
    {
        #region Globals

        // The custom home page of this web tab.
        private string
            m_sHomePage;

        // The web panel of the web page control in the tab.
        protected WebPanel
            m_oWebPanel;

        #endregion // Globals
        #region Controls

        #region Components

        /// <summary>
        /// Container created by InitializeComponent and disposed together with the tab.
        /// </summary>
        private IContainer components;

        #endregion // Controls
        
        #endregion // Control Instancers

        #region Dispose

        protected override void Dispose(
            bool bDisposing)
        {
            if (bDisposing
                && components != null)
            {
                components.Dispose();
            }
            base.Dispose(bDisposing);
        }

        #endregion // Dispose

        #region Code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// The custom home page of this web tab.
        /// </summary>
        public string CustomHomePage
        {
            get
            {
                return m_sHomePage;
            }
        }

        public WebDocumentTab()
        {
            InitializeComponent();

            // CreateWebPanel is virtual and runs from this constructor, so an override executes
            // before the deriving class's own constructor body has run.
            this.CreateWebPanel();

            // Placeholder caption shown until the browser reports a document title.
            m_sText = "WebTab";

            // Starts empty; SetHomePage is the only place that changes it.
            m_sHomePage = string.Empty;
        }

        internal WebPanel GetWebPanel()
        {
            return m_oWebPanel;
        }

        /// <summary>
        /// Creates the web panel and hooks up the browser events.
        /// </summary>
        protected virtual void CreateWebPanel()
        {
            // The panel receives this tab as its owner. All three browser handlers below read
            // m_oWebPanel, so it is assigned before they are attached.
            m_oWebPanel = new WebPanel(this);

            m_oWebPanel.WebBrowser.DocumentTitleChanged +=
                new EventHandler(
                    WebBrowser_DocumentTitleChanged);

            m_oWebPanel.WebBrowser.StatusTextChanged +=
                new EventHandler(
                    WebBrowser_StatusTextChanged);

            m_oWebPanel.WebBrowser.GotFocus +=
                new EventHandler(
                    WebBrowser_GotFocus);
        }

        private void WebBrowser_DocumentTitleChanged(
            object sender,
            EventArgs e)
        {
            // Keeps the tab caption in step with the page. It uses the browser title, or the
            // absolute address when the title is empty and an address is loaded. If both are
            // missing, the caption becomes the empty title.
            string sDocumentTitle = m_oWebPanel.WebBrowser.DocumentTitle;

            if (string.IsNullOrEmpty(sDocumentTitle)
                && m_oWebPanel.WebBrowser.Url != null)
            {
                // Url is read only when an address is loaded, as in GetToolTipText.
                sDocumentTitle = m_oWebPanel.WebBrowser.Url.AbsoluteUri;
            }

            m_sText = sDocumentTitle;

            // The tooltip is rebuilt by GetToolTipText, so it picks up the same title and address
            // as the caption.
            UpdateToolTip();

            // Because the redraw of the tab is triggered by "ObjectMoved" event,
            // or when the tab got "Resize", it is safe to just call "Invalidate()" instead of
            // calling "UpdateTabBarAsynchronous()".
            this.Invalidate();
        }

        private void WebBrowser_StatusTextChanged(
            object sender,
            EventArgs e)
        {
            // Forwards each browser status text change to the application.
            m_oRedline.UpdateStatusText(m_oWebPanel.WebBrowser.StatusText);
        }

        protected void WebBrowser_GotFocus(object sender, EventArgs e)
        {
            // Moves this tab's view manager to the top of the document manager whenever the
            // browser itself receives focus.
            m_oRedline.DockContainer.DocumentManager.MoveToTop(m_oViewManager);
        }

        internal override bool UseFixedWidth
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Builds the tooltip from the title and the address. With both, it is the title, a line
        /// break, then the absolute address. With a title but no address, it is the title alone.
        /// With no title, it is the address, or the empty title when there is no address either.
        /// </summary>
        internal override string GetToolTipText()
        {
            string sText = m_oWebPanel.WebBrowser.DocumentTitle;

            if (string.IsNullOrEmpty(sText))
            {
                if (m_oWebPanel.WebBrowser.Url != null)
                {
                    sText = m_oWebPanel.WebBrowser.Url.AbsoluteUri;
                }
            }
            else
            {
                StringBuilder oSB = new StringBuilder();
                oSB.Append(sText);

                Uri oURI = m_oWebPanel.WebBrowser.Url;
                if (oURI != null)
                {
                    oSB.Append("\r\n");
                    oSB.Append(oURI.AbsoluteUri);
                }
                sText = oSB.ToString();
            }

            return sText;
        }

        internal override ANavBar NavBar
        {
            get
            {
                // Web tabs use the navigator's web navigation bar rather than owning one.
                return m_oViewManager.TabBarNavigator.WebNavBar;
            }
        }

        public override void SetRedline(
            Redline pRedline)
        {
            // The subscriptions below go through m_oRedline, so the base call comes first. Cleanup
            // removes the same two subscriptions.
            base.SetRedline(pRedline);

            m_oRedline.OnBeforeDocumentTabSwitch +=
                new Redline.DocumentTabHandler2(
                    OnBeforeDocumentTabSwitch);

            m_oRedline.OnBeforeDocumentTabClose +=
                new Redline.DocumentTabHandler(
                    RedlineOnBeforeDocumentTabCloseEventHandler);

            // The panel is given the same application object as the tab.
            m_oWebPanel.SetRedline(pRedline);
        }

        internal override void Cleanup()
        {
            // The start tab is kept and shown again after Cleanup, so it stays subscribed.
            if (m_oRedline != null && !(this is StartPanelDocumentTab))
            {
                // Removing with a newly created delegate works because delegates compare equal
                // when they wrap the same method on the same instance.
                m_oRedline.OnBeforeDocumentTabSwitch -=
                    new Redline.DocumentTabHandler2(
                        OnBeforeDocumentTabSwitch);

                m_oRedline.OnBeforeDocumentTabClose -=
                    new Redline.DocumentTabHandler(
                        RedlineOnBeforeDocumentTabCloseEventHandler);
            }

            // The browser is disposed only after the base cleanup has run, and the same start-tab
            // exception applies as for the subscriptions.
            base.Cleanup();

            // Dispose the web browser.
            //
            if (!(this is StartPanelDocumentTab))
                m_oWebPanel.WebBrowser.Dispose();
        }

        private void RedlineOnBeforeDocumentTabCloseEventHandler(
            ADocumentTab pDT)
        {
            // Release the areas we are closing as the active control.
            // This ensures that we do not get a CLR exception.
            //
            // The alternative is to catch the exception in the typical locations.
            // They are:
            //      1. GBrainInteraction.OnIdle
            //      2. Redline.OnIdle
            //      3. All event handlers.
            //
            if (pDT == this)
            {
                // Every tab close reaches this handler, so it acts only for this tab. It releases
                // the panel only when this tab is the view manager's active tab.
                if (pDT == m_oViewManager.ActiveTab)
                    m_oViewManager.ReleaseActiveControl(m_oWebPanel);
            }
        }

        internal override void ProcessActivation()
        {
            // The panel becomes the view manager's active control before the application is told
            // that this tab is active.
            m_oViewManager.SetActiveControl(m_oWebPanel);
            m_oRedline.ActiveControl = this;
        }

        internal override void DoFocus()
        {
            // Calls the Focus declared in this class, which focuses the loaded HTML document and
            // does nothing while no document exists.
            Focus();
        }

        private void OnBeforeDocumentTabSwitch(
            ADocumentTab pOldDocumentTab,
            ADocumentTab pNewDocumentTab)
        {
            // Release the web panel when switching to another tab of the same view manager.
            //
            if ((pOldDocumentTab == this)
                && (pNewDocumentTab != null)
                && (pNewDocumentTab.GetViewManager() == m_oViewManager))
            {
                // Switching to a tab of another view manager, or to no tab, leaves the panel as
                // the active control of its view manager.
                m_oViewManager.ReleaseActiveControl(m_oWebPanel);
            }
        }

        #region Public Methods

        internal void SetHomePage(string sHomePage)
        {
            m_sHomePage = sHomePage;
        }

        /// <summary>
        /// Navigates the browser to the given address.
        /// </summary>
        internal void Navigate(string url)
        {
            m_oWebPanel.WebBrowser.Navigate(url);
        }

        /// <summary>
        /// Navigates the browser, posting the given data with a content type header.
        /// </summary>
        internal void Navigate(string url, byte[] dataContent, string header)
        {
            // A null header posts the data as a URL-encoded form.
            if (header == null)
            {
                // new Uri needs an absolute, well-formed address and throws UriFormatException
                // otherwise, before any navigation starts.
                m_oWebPanel.WebBrowser.Navigate(
                    new Uri(url),
                    null,
                    dataContent,
                    "Content-Type: application/x-www-form-urlencoded");
                return;
            }

            // The header is matched after lower-casing and trimming, so " PDF " selects the PDF
            // content type. An empty or all-space header is treated like "html".
            switch (header.ToLower().Trim())
            {
                case "":
                case "html":
                    m_oWebPanel.WebBrowser.Navigate(
                        new Uri(url),
                        null, // targetFrameName: not using, defaults to empty string.
                        dataContent,
                        "Content-Type: application/x-www-form-urlencoded");
                    break;

                case "fdf":
                    m_oWebPanel.WebBrowser.Navigate(
                        new Uri(url),
                        null, // targetFrameName: not using, defaults to empty string.
                        dataContent,
                        "Content-Type: application/vnd.fdf");
                    break;

                case "pdf":
                    m_oWebPanel.WebBrowser.Navigate(
                        new Uri(url),
                        null, // targetFrameName: not using, defaults to empty string.
                        dataContent,
                        "Content-Type: application/pdf");
                    break;

                default:
                    // Any other value is sent as the additional header text exactly as given,
                    // untrimmed and in its original case.
                    m_oWebPanel.WebBrowser.Navigate(
                        new Uri(url),
                        null, // targetFrameName: not using, defaults to empty string.
                        dataContent,
                        header);
                    break;
            }
        }

        internal void Reload()
        {
            m_oWebPanel.WebBrowser.Refresh();
        }

        internal void GoHome()
        {
            try
            {
                // Navigate to the first quick link, or fall back to the browser's home page.
                List<ListViewItem> items = m_oRedline.GetMasterQuickLinkCollection().GetAllItems();
                if (items.Count > 0)
                {
                    // The first quick link's tooltip text is used as the address to open.
                    m_oWebPanel.WebBrowser.Navigate(items[0].ToolTipText);
                }
                else
                {
                    m_oWebPanel.WebBrowser.GoHome();
                }
            }
            catch (Exception ex)
            {
                // Failures, including those from reading the quick link collection, are reported
                // here rather than thrown to the caller.
                PDFUtil.Report.Err(ex);
            }
        }

        internal void ShowFind()
        {
            m_oWebPanel.WebBrowser.ShowFindDialog();
        }

        internal void ShowPrintDialog()
        {
            m_oWebPanel.WebBrowser.ShowPrintDialog();
        }

        internal void Focus()
        {
            // Without a loaded document there is nothing to focus, so the call does nothing.
            if (m_oWebPanel.WebBrowser.Document != null)
            {
                m_oWebPanel.WebBrowser.Document.Focus();
            }
        }

        internal void Stop()
        {
            m_oWebPanel.WebBrowser.Stop();
        }

        internal void GoBack()
        {
            m_oWebPanel.WebBrowser.GoBack();
        }

        internal void GoForward()
        {
            m_oWebPanel.WebBrowser.GoForward();
        }

        internal bool CanGoBack
        {
            get
            {
                try
                {
                    // Any exception from the browser while it reports history state is answered
                    // with false.
                    return m_oWebPanel.WebBrowser.CanGoBack;
                }
                catch
                {
                    return false;
                }
            }
        }

        internal bool CanGoForward
        {
            get
            {
                try
                {
                    // Handled the same way as CanGoBack: any exception yields false.
                    return m_oWebPanel.WebBrowser.CanGoForward;
                }
                catch
                {
                    return false;
                }
            }
        }

        internal string GetDocumentTitle()
        {
            // Returns null rather than an empty string when no document is loaded. This reads the
            // HTML document's title, while the caption handler reads the browser's DocumentTitle.
            if (m_oWebPanel.WebBrowser.Document != null)
            {
                return m_oWebPanel.WebBrowser.Document.Title;
            }
            return null;
        }

        internal string GetDocumentLocationName()
        {
            try
            {
                if (m_oWebPanel.WebBrowser.Url != null)
                {
                    // OriginalString gives the address as it was passed to the Uri, whereas the
                    // caption and tooltip use the normalised AbsoluteUri.
                    return m_oWebPanel.WebBrowser.Url.OriginalString;
                }
                return null;
            }
            catch
            {
                return null;
            }
        }

        internal string GetFavIconPath()
        {
            return m_oWebPanel.WebBrowser.GetFavIconPath();
        }

        #endregion // Public Methods
        internal void AddItem(
            string pType,
            ListViewItem pItem)
        {
            // Forwards the item and its type name to the panel unchanged.
            m_oWebPanel.AddItem(pType, pItem);
        }


        #endregion // Public Methods

    } // End class declaration

} // End namespace declaration
