using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using DradeZa.Util;
using Mirilix.Windows.View.NavBar;
using Mirilix.Framework;
using Mirilix.Windows.Properties;

namespace Mirilix.Windows.View.DocumentTab.WebTab
{
    public class WebDocumentTab : ADocumentTab
    {
        protected WebPanel m_oWebPanel = null;

        public string CustomHomePage
        {
            get { return m_strCustomHomePage; }
        }

        private string m_strCustomHomePage;

        /// <summary>
        /// Sets the home page this tab goes to instead of the browser's own (empty for none).
        /// </summary>
        internal void SetCustomHomePage(string pCustomHomePage)
        {
            m_strCustomHomePage = pCustomHomePage;
        }

        private System.ComponentModel.IContainer components;

        #region Constructor/Destructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public WebDocumentTab()
        {
            InitializeComponent();
            // CreateWebPanel is virtual and runs inside this constructor, so a subclass override
            // runs before the subclass constructor body. An override must not rely on anything
            // that body sets.
            CreateWebPanel();
            // This is set after the panel exists. StartPanelDocumentTab replaces it in its own
            // constructor, which runs after this one.
            m_sText = "WebTab"; 
                    
            m_strCustomHomePage = string.Empty;
        }

        internal WebPanel WebPanel
        {
            get { return m_oWebPanel; }
        }

        /// <summary>
        /// Creates the WebPanel.
        /// </summary>
        protected virtual void CreateWebPanel()
        {
            m_oWebPanel = new WebPanel(this);
            m_oWebPanel.WebBrowser.DocumentTitleChanged += new EventHandler(WebBrowser_DocumentTitleChanged);
            m_oWebPanel.WebBrowser.StatusTextChanged += new EventHandler(WebBrowser_StatusTextChanged);
            m_oWebPanel.WebBrowser.GotFocus += new EventHandler(WebBrowser_GotFocus);
        }

        #region Events

        /// <summary>
        /// Event handler called when the document title is parsed from the current html doc. This event
        /// is posted on the form thread. Update the tab title.
        /// </summary>
        /// <param name="sender">The event originator.</param>
        /// <param name="e">Event arguments. Always empty.</param>
        private void WebBrowser_DocumentTitleChanged(object sender, EventArgs e)
        {
            string title = m_oWebPanel.WebBrowser.DocumentTitle;
            if (string.IsNullOrEmpty(title) && m_oWebPanel.WebBrowser.Url != null)
            {
                // Falls back to the full URL when the page has no title, so the tab text is not
                // left blank.
                title = m_oWebPanel.WebBrowser.Url.AbsoluteUri;
            }
            m_sText = title;
            // The tooltip includes the title, so it is rebuilt whenever the title changes.
            UpdateToolTip();
            Invalidate();
        }

        /// <summary>
        /// Event handler called when the browser status text has changed due to the user
        /// hovering over a hyperlink. Update the status message in the status bar.
        /// </summary>
        /// <param name="sender">The event originator.</param>
        /// <param name="e">Event arguments. Always empty.</param>
        void WebBrowser_StatusTextChanged(object sender, EventArgs e)
        {
            // Hovering a link pushes its status text to the application status bar.
            Revu.Application.UpdateStatusMessage(m_oWebPanel.WebBrowser.StatusText);
        }

        /// <summary>
        /// Event handler called when the document view is entered by the user. If a dialog 
        /// was opened on another document view (whose panel is blocking this view), we
        /// need to disable that parent first. But doing that makes the dialog box disappear.
        /// So, we need to set its parent back to this panel.
        /// </summary>
        /// <param name="sender">The event originator.</param>
        /// <param name="e">Event arguments. Always empty.</param>
        protected void WebBrowser_GotFocus(object sender, EventArgs e)
        {
            DocumentViewManager manager = Revu.Application.DockContainer.DocumentViewManager;
            ViewManager activeManager = manager.ActiveViewManager;
            
            //make sure this is our active view which means we need to focus it
            if (activeManager != this.m_oViewManager)
            {
                //make sure we are really in this panel b/c toggle navbar by clicking a 
                //page just in the right place to grab the changing focus
                Point p = m_oWebPanel.WebBrowser.PointToClient(Cursor.Position);
                bool inPanel = m_oWebPanel.WebBrowser.Bounds.Contains(p);
                if (!inPanel)
                    return;
            }
            //bug 3164 -- fine if we have the same view manager but dif tabs
            manager.ActivateViewManager(m_oViewManager);
        }
        #endregion

        #endregion

        #region Properties

        internal override bool UseFixedWidth
        {
            get { return true; }
        }

        /// <summary>
        /// Long page titles are cut at the end, so their beginning stays visible.
        /// </summary>
        protected override TabTruncationEnum TabTruncation
        {
            get { return TabTruncationEnum.End; }
        }

        #endregion
		
        /// <summary>
        /// Gets the tooltip text for this document tab.
        /// </summary>
        /// <returns></returns>
        internal override string GetToolTipText()
        {
            string title = m_oWebPanel.WebBrowser.DocumentTitle;
            if (string.IsNullOrEmpty(title))
            {
                Uri uri = m_oWebPanel.WebBrowser.Url;
                if (uri != null)
                {
                    title = uri.AbsoluteUri;
                }
            }
            else
            {
                // The title comes first, then the URL on a second line. For example, title "Home"
                // gives "Home" + CRLF + the absolute URL. With no URL, only the title is returned.
                StringBuilder sb = new StringBuilder();
                sb.Append(title);
                Uri uri = m_oWebPanel.WebBrowser.Url;
                if (uri != null)
                {
                    sb.Append("\r\n");
                    sb.Append(uri.AbsoluteUri);
                }
                title = sb.ToString();
            }
            return title;
        }

        /// <summary>
        /// Gets the nav bar for a web tab.
        /// </summary>
        internal override ANavBar NavBar
        {
            // All web tabs share one navigation bar owned by the document view manager.
            get { return Revu.Application.DockContainer.DocumentViewManager.WebNavBar; }
        }

        /// <summary>
        /// Cleanup the tab. Dispose of the web panel.
        /// </summary>
        internal override void Cleanup()
        {
            base.Cleanup();
            // The start tab's browser survives Cleanup. Every other web tab disposes its browser
            // here, so it must not be used after cleanup.
            if (!(this is StartPanelDocumentTab))
            {
                m_oWebPanel.WebBrowser.Dispose();
            }
        }
        #region Methods

        /// <summary>
        /// Processes the tab closing.
        /// </summary>
        internal override void ProcessClose()
        {
            // The panel is removed on both close and deactivate. ProcessActivate adds it back each
            // time the tab is shown.
            m_oViewManager.RemoveControl(m_oWebPanel);
        }

        /// <summary>
        /// Processes the tab activating.
        /// </summary>
        internal override void ProcessActivate()
        {
            // The panel is added before focus is set, so the active control belongs to the view
            // being shown. An undocked view takes focus on its own form, otherwise the main
            // control does.
            m_oViewManager.AddControl(m_oWebPanel);

            FormUndockedView form = m_oViewManager.ViewParent as FormUndockedView;
            if (form != null)
            {
                form.ActiveControl = this;
            }
            else
            {
                Revu.Application.RevuControl.ActiveControl = this;
            }
        }

        /// <summary>
        /// Processes the tab deactivating.
        /// </summary>
        internal override void ProcessDeactivate()
        {
            m_oViewManager.RemoveControl(m_oWebPanel);
        }

        /// <summary>
        /// Gets focus for this tab.
        /// </summary>
        internal override void DoFocus()
        {
            WebPanelFocus();
        }

        /// <summary>
        /// Sets the custom home page for this tab.
        /// </summary>
        /// <param name="tooltipText">The custom home page.</param>
        internal void SetToolTipText(string tooltipText)
        {
            // The value is returned by CustomHomePage. GetToolTipText does not read it.
            m_strCustomHomePage = tooltipText;
        }

        #region Browser Helper Methods

        /// <summary>
        /// Navigates the browser to the specified url.
        /// </summary>
        /// <param name="strURL">The url to navigate to.</param>
        internal void Navigate(string strURL)
        {
            m_oWebPanel.WebBrowser.Navigate(strURL);
        }

        /// <summary>
        /// Navigates the web browser control to the specified URL and sends post data as specified by the
        /// data type. We support HTML, pdf data and fdf data. The fourth type is for any other situation
        /// in which the content type will be sent as specified.
        /// </summary>
        /// <param name="strURL">The url to navigate to.</param>
        /// <param name="bytData">The form data to get sent to the http request.</param>
        /// <param name="strDataType">The type of data being sent. Can be "html", "pdf", "fdf" or content type.</param>
        internal void Navigate(string strURL, byte[] bytData, string strDataType)
        {
            //post the data with the correct content type so that it knows 
            //how to process received data
            if (strDataType == null)
            {
                // A null type is treated like "html" and posts as URL-encoded form data. The URL
                // must be absolute, since new Uri rejects relative or malformed strings.
                m_oWebPanel.WebBrowser.Navigate(new Uri(strURL),	null, bytData, 
                    "Content-Type: application/x-www-form-urlencoded");
            }
            else
            {
                // Case and surrounding spaces are ignored only for matching. For example, " PDF "
                // selects application/pdf.
                switch (strDataType.ToLower().Trim())
                {
                    case "":
                    case "html":
                        m_oWebPanel.WebBrowser.Navigate(new Uri(strURL), null, bytData, 
                            "Content-Type: application/x-www-form-urlencoded");
                        break;
                    case "fdf":
                        m_oWebPanel.WebBrowser.Navigate(new Uri(strURL), null, bytData, 
                            "Content-Type: application/vnd.fdf");
                        break;
                    case "pdf":
                        m_oWebPanel.WebBrowser.Navigate(new Uri(strURL), null, bytData, 
                            "Content-Type: application/pdf");
                        break;
                    default:
                        // Any other value is passed unchanged as the extra header text, without
                        // trimming or a "Content-Type:" prefix. Callers must supply the complete
                        // header line.
                        m_oWebPanel.WebBrowser.Navigate(new Uri(strURL), null, bytData, strDataType);
                        break;
                }
            }
        }

        /// <summary>
        /// Refreshes the browser.
        /// </summary>
        internal void Refresh()
        {
            m_oWebPanel.WebBrowser.Refresh();
        }

        /// <summary>
        /// Go to home page.
        /// </summary>
        internal void GoHome()
        {
            try
            {
                // The first selected favorite in the application's selected tab wins over the
                // browser's own home page. Its tooltip text is used as the URL.
                List<ListViewItem> selItems = Revu.Application.SelectedTab.GetSelectedFavorites();

                if (selItems.Count > 0)
                {
                    m_oWebPanel.WebBrowser.Navigate(selItems[0].ToolTipText);
                }
                else
                {
                    m_oWebPanel.WebBrowser.GoHome();
                }
            }
            catch(Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Show the find dialog.
        /// </summary>
        internal void Find()
        {
            m_oWebPanel.WebBrowser.ShowFindDialog();
        }

        /// <summary>
        /// Show the print dialog.
        /// </summary>
        internal void Print()
        {
            m_oWebPanel.WebBrowser.ShowPrintDialog();
        }

        /// <summary>
        /// Focus the panel.
        /// </summary>
        internal void WebPanelFocus()
        {
            // Document is null until a page has loaded, and then focusing is skipped.
            if (m_oWebPanel.WebBrowser.Document != null)
                m_oWebPanel.WebBrowser.Document.Focus();
        }

        /// <summary>
        /// Stop loading the page.
        /// </summary>
        internal void Stop()
        {
            m_oWebPanel.WebBrowser.Stop();
        }

        /// <summary>
        /// Navigate back in display history.
        /// </summary>
        internal void GoBack()
        {
            m_oWebPanel.WebBrowser.GoBack();
        }

        /// <summary>
        /// Navigate forward in display history.
        /// </summary>
        internal void GoForward()
        {
            m_oWebPanel.WebBrowser.GoForward();
        }

        /// <summary>
        /// Are we not at the first place in the history?
        /// </summary>
        /// <returns>Can we go back?</returns>
        internal bool CanGoBack
        {
            get
            {
                try
                {
                    // Any exception from the browser reads as "cannot go back", so button-state
                    // updates never throw.
                    return m_oWebPanel.WebBrowser.CanGoBack;
                }
                catch 
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Are we not at the last place in the history?
        /// </summary>
        /// <returns>Can we go forward?</returns>
        internal bool CanGoForward
        {
            get
            {
                try
                {
                    return m_oWebPanel.WebBrowser.CanGoForward;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Gets the current web page's title.
        /// </summary>
        /// <returns>The title.</returns>
        internal string PageTitle
        {
            get
            {
                if (m_oWebPanel.WebBrowser.Document != null)
                {
                    return m_oWebPanel.WebBrowser.Document.Title;
                }
                // Null when no document is loaded yet.
                return null;
            }
        }

        /// <summary>
        /// Gets the current web page's URL.
        /// </summary>
        /// <returns>The URL.</returns>
        internal string PageURL
        {
            get
            {
                try
                {
                    if (m_oWebPanel.WebBrowser.Url != null)
                    {
                        // OriginalString returns the URL as it was given. The title and tooltip
                        // use the normalized AbsoluteUri instead.
                        return m_oWebPanel.WebBrowser.Url.OriginalString;
                    }
                    return null;
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets the path of the current web page's favorite icon file.
        /// </summary>
        /// <returns>The file path.</returns>
        internal string FavIconPath
        {
            get
            {
                return m_oWebPanel.WebBrowser.GetFavIconPath();
            }
        }

        /// <summary>
        /// Highlights text in the web panel.
        /// </summary>
        /// <param name="strText">The text to highlight.</param>
        /// <param name="oItem">The item it was chosen from.</param>
        internal void Highlight( string strText, ListViewItem oItem )
        {
            m_oWebPanel.Highlight(strText, oItem);
        }

        #endregion

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Dispose components...
        /// </summary>
        /// <param name="disposing">Delete controls?</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    // Only the designer container is disposed here. Ordinary web tabs dispose
                    // their browser in Cleanup.
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        
        #endregion
    }

    public class StartPanelDocumentTab : WebDocumentTab
    {
        private System.ComponentModel.IContainer components;

        #region Constructor/Destructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public StartPanelDocumentTab()
        {
            InitializeComponent();
            m_sText = Resources.StrStart;
        }

        protected override void CreateWebPanel()
        {
            // Only GotFocus is hooked here. Title and status changes on the start page never reach
            // the tab text or the status bar, so the tab keeps its resource caption.
            m_oWebPanel = new StartPanel2(this);
            m_oWebPanel.WebBrowser.GotFocus += new EventHandler(WebBrowser_GotFocus);
        }
        #endregion

        #region Properties

        public StartPanel2 StartPanel
        {
            // Null if the panel is not a StartPanel2. The override of CreateWebPanel always
            // creates one.
            get { return m_oWebPanel as StartPanel2; }
        }

        /// <summary>
        /// The start tab sizes to its text, while ordinary web tabs use a fixed width.
        /// </summary>
        internal override bool UseFixedWidth
        {
            get { return false; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the tooltip text for this document tab.
        /// </summary>
        /// <returns></returns>
        internal override string GetToolTipText()
        {
            // The start tab always shows the same resource text, whatever page is loaded.
            return Resources.StrStartPage;
        }

        /// <summary>
        /// Gets the nav bar for a web tab.
        /// </summary>
        internal override ANavBar NavBar
        {
            get { return Revu.Application.DockContainer.DocumentViewManager.StartNavBar; }
        }

        internal void SetFocus()
        {
            // Only the first view manager holding this tab is used. Its manager becomes active if
            // needed and the tab is selected there.
            foreach ( ViewManager viewManager in Revu.Application.DockContainer.DocumentViewManager )
            {
                if ( viewManager.TabsAll.Contains( this ) )
                {
                    if ( viewManager != Revu.Application.ActiveViewManager )
                    {
                        Revu.Application.DockContainer.DocumentViewManager.SetActiveManager( viewManager );
                    }
                    viewManager.ActiveTab = this;
                    return;
                }
            }

            // If no view manager holds the tab yet, it is added to the active one.
            Revu.Application.ActiveViewManager.AddTab( this );
        }

        internal override void ProcessActivate()
        {
            ( m_oWebPanel as StartPanel2 ).RefreshInbox( true );
            base.ProcessActivate();
        }

        internal override void DoFocus()
        {
            // This focuses the browser control itself rather than its document, so it still works
            // before any document is loaded.
            m_oWebPanel.WebBrowser.Focus();
        }

        #endregion
    
        private void this_KeyDown( object sender, KeyEventArgs e )
        {
            ( m_oWebPanel as StartPanel2 ).C_this_KeyDown( sender, new PreviewKeyDownEventArgs( e.KeyData ) );
        }

        #region IDisposable Members

        /// <summary>
        /// Dispose components...
        /// </summary>
        /// <param name="disposing">Delete controls?</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
    
            //
            // StartPanelDocumentTab
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF( 8F, 17F );
            this.Name                = "StartPanelDocumentTab";
            this.Size                = new System.Drawing.Size(215, 30);
            this.KeyDown            += new KeyEventHandler( this_KeyDown );
            this.ResumeLayout(false);
        }
        #endregion
    }
}
