/*
 * A web tab that hosts the start panel. It creates a StartPanel as its web panel and supplies a
 * localised caption, a tooltip and the start nav bar. On activation it has the panel load login
 * information when needed, and only then runs the base activation. SetActive shows the tab in
 * whichever view manager already holds it, or adds it to the active one. KeyDown on the tab is
 * passed to the web panel's preview key handler, so shortcuts and focus rotation still work.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
//====================
using Mirilix.Redline.Properties;
using Mirilix.Redline.View.NavBar;

namespace Mirilix.Redline.View.DocumentTab.WebTab
{
    //========================================================================
    //* StartPanelDocumentTab Class
    //* -------------------
    //* implements the web tab that is used to show the Start Panel web panel.
    //* 
    //========================================================================
    public class StartPanelDocumentTab : WebDocumentTab
    {
        private IContainer components;

        public StartPanelDocumentTab()
        {
            InitializeComponent();
            // Set after InitializeComponent, so the localised caption replaces any designer value.
            m_sText = Resources.NavBarTextStartPanelTab;                        //localize the label
        }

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

        #region Web Panel
        protected override void CreateWebPanel()
        {
            m_oWebPanel = new StartPanel(this);
            // The focus handler is attached once each time a panel is created here.
            m_oWebPanel.WebBrowser.GotFocus += new EventHandler(WebBrowser_GotFocus);
        }

        public StartPanel StartPanel
        {
            // Null when no panel exists yet or when the panel is not a StartPanel.
            get { return m_oWebPanel as StartPanel; }
        }
        #endregion

        #region Misc
        internal override bool UseFixedWidth
        {
            get
            {
                // The tab is sized to its caption rather than to a fixed width.
                return false;
            }
        }

        internal override string GetToolTipText()
        {
            return Resources.NavBarTooltipStartPanelTab;
        }

        internal override ANavBar NavBar
        {
            get
            {
                return m_oViewManager.Workspace.StartNavBar;
            }
        }

        /// <summary>
        /// The first view manager whose tabs contain this tab is made active only if it is not
        /// already, then the tab is selected there. If no view holds the tab, it is added to the
        /// active view.
        /// </summary>
        internal void SetActive()
        {
            //find a group that is displaying this tab
            foreach (ViewManager view in m_oRedline.DockContainer.DocumentManager)
            {
                if (view.TabCollection.Contains(this))
                {
                    if (view != m_oRedline.ActiveViewManager)
                    {
                        m_oRedline.DockContainer.DocumentManager.SetActive(view);
                    }
                    view.ActiveTab = this;
                    return;
                }
            }

            //if this tab is not found in any group, then just add it to the active one
            m_oRedline.ActiveViewManager.ActivePage(this);

        }

        internal override void ProcessActivation()
        {
            (m_oWebPanel as StartPanel).LoadLoginInformationWhenNeeded(true);
            base.ProcessActivation();
        }

        internal override void DoFocus()
        {
            m_oWebPanel.WebBrowser.Focus();
        }
        #endregion

        #region Event Handlers
        //web browser needs to positively handle these keydown events, so that the shortcuts and focus rotation
        //work properly.
        private void m_oWebPanel_WebPreviewKeyDown(object sender, KeyEventArgs e)
        {
            ((WebPanel)(m_oWebPanel as StartPanel)).WebPreviewKeyDown(sender, new PreviewKeyDownEventArgs(e.KeyData));
        }
        #endregion

        #region InitializeComponent

        /// <summary>
        /// Besides the designer sizing, this hooks KeyDown to the handler that rebuilds the key
        /// data as PreviewKeyDownEventArgs and passes it to the web panel.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // StartPanelDocumentTab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 17F);
            this.Name = "StartPanelDocumentTab";
            this.Size = new System.Drawing.Size(215, 30);
            this.KeyDown += new KeyEventHandler(m_oWebPanel_WebPreviewKeyDown);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
