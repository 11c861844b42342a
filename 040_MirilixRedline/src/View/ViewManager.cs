/*
 * Hosts one pane of a tabbed document window: a header strip of document tabs (PDF, package, web
 * and start panel) above a document view with rulers, a flags side view and two scroll bars. It
 * keeps three lists: documentTabs holds every tab it owns, visibleTabs holds the headers currently
 * laid out in display order, and activationOrder holds owned tabs by recency with the most recent
 * last. Tabs come in through AddWebTab, AddDocumentTab, AddTabCopy, AttachTab and InsertTab, and
 * leave through RemoveTab; these paths end in the ActiveTab setter or in LayoutTabs, which decides
 * which headers fit. Vertical scroll events add up in scrollDelta and are applied once on a short
 * timer tick, page by page in the continuous layouts. SetRedline must run before tabs are added,
 * because most of these paths use redline and documentManager.
 */
namespace Mirilix.Redline.View {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    using Microsoft.Ink;

    using DradeZa;
    using DradeZa.Util;
    using Mirilix.Redline.Dialogs.Compare;
    using Mirilix.Redline.Dialogs.PagesManagement;
    using Mirilix.Redline.View.DocumentTab;
    using Mirilix.Redline.View.DocumentTab.PackageTab;
    using Mirilix.Redline.View.DocumentTab.PDFTab;
    using Mirilix.Redline.View.DocumentTab.WebTab;
    using Mirilix.Utilities.GUI.Support;

    using System.Xml;


    //This class manages the ViewManager (i.e. the tab list and the view). 
    //The spliter container needs two panels, one for each view. Therefore we make the ViewManager the panel. 
    public class ViewManager : UserControl, IRedlineControl {
        private IContainer components;
        private Panel panelHeader;
        private Panel panelButtons;
        private Button buttonClose;
        private Button buttonList;
        private ContextMenuStrip contextMenuStripOpenFiles;
        private VScrollBar vScrollBar;
        private DocumentView documentView;
        private Panel panelRulerFrame;
        private Ruler rulerLeft;
        private Ruler rulerTop;
        private Panel panelBody;
        private Panel panelRulerTop;
        private Panel panelSpacer;
        private Panel panelHScrollBar;
        private HScrollBar hScrollBar;
        private Button buttonInsertBlankPage;
        private ToolTip toolTip;
        private FlagsView flagsView;
        private FlagsHeader flagsHeader;
        /// <summary>
        /// Every tab owned by this manager, in the order it was added; LayoutTabs fills leftover
        /// header space from this order.
        /// </summary>
        private List<ADocumentTab> documentTabs;
        /// <summary>
        /// Tabs in the order they were last made active, most recent last; GetMostRecentTab reads
        /// the end of it to pick a successor when the active tab is removed.
        /// </summary>
        private List<ADocumentTab> activationOrder;
        /// <summary>
        /// Tabs whose headers are shown, in left-to-right order; a subset of documentTabs that
        /// LayoutTabs prunes, grows and shrinks to fit the header width.
        /// </summary>
        private List<ADocumentTab> visibleTabs;
        /// <summary>
        /// Current tab; changed through the ActiveTab setter, except in RemoveTab and
        /// RemoveAllTabs, which clear it directly without raising change notifications.
        /// </summary>
        private ADocumentTab activeTab;
        private Redline redline;
        private DocumentManager documentManager;
        private PageLayoutEnum pageLayout;
        /// <summary>
        /// Identifier taken from UniqueID.Get in the constructor and exposed through ID.
        /// </summary>
        private int id;
        /// <summary>
        /// Last NewValue seen by vScrollBar_Scroll; GetScrollPageNumber turns it into a page index.
        /// </summary>
        private int scrollValue;
        /// <summary>
        /// True while the vertical thumb is dragged in a continuous layout; it drives the page
        /// overlay in DrawScrollText and the page jump on EndScroll.
        /// </summary>
        private bool thumbTracking;
        /// <summary>
        /// One-shot timer that batches vertical scroll events; each event restarts it, and its tick
        /// applies scrollDelta. The PageLayout getter retunes its interval.
        /// </summary>
        private System.Windows.Forms.Timer scrollTimer;
        private bool showRulers;
        /// <summary>
        /// Document whose next tab, created by AddDocumentTab, is added hidden instead of being
        /// activated; AddDocumentTab clears it after each call.
        /// </summary>
        private Document hiddenDocument;
        /// <summary>
        /// When true, the next ActiveTab assignment does not focus the tab; the setter clears it in
        /// a finally block, so it lasts for one assignment.
        /// </summary>
        private bool suppressFocus;
        /// <summary>
        /// Stored user choice for the flags view; it applies only while a PDFDocumentTab is active,
        /// and other tabs hide the view regardless.
        /// </summary>
        private bool flagsViewHidden;
        /// <summary>
        /// One-shot callback invoked with the new tab the next time the active tab actually
        /// changes, then cleared.
        /// </summary>
        private Redline.DocumentTabHandler activeTabHandler;
        /// <summary>
        /// Vertical scroll distance, in scroll bar units, gathered since the last timer tick;
        /// positive is downward, and the tick resets it to zero in a finally block.
        /// </summary>
        private int scrollDelta;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // Only the designer container is disposed here; child controls are disposed by the
            // base Control.Dispose, and components holds the open-files menu and the tool tip.
            if (disposing && this.components != null) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree: panelHeader holds the button panel, the flags header and,
        /// later, the tab headers; panelBody holds panelRulerFrame (document view, left ruler, top
        /// ruler panel and flags view), the vertical bar and the horizontal bar panel. Sizes,
        /// docking and positions come from the resource file through ApplyResources, and layout is
        /// suspended until every child is configured.
        /// </summary>
        private void InitializeComponent() {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ViewManager));
            this.panelHeader = new Panel();
            this.panelButtons = new Panel();
            this.buttonClose = new Button();
            this.buttonList = new Button();
            this.flagsHeader = new FlagsHeader();
            this.contextMenuStripOpenFiles = new ContextMenuStrip(this.components);
            this.vScrollBar = new VScrollBar();
            this.panelRulerFrame = new Panel();
            this.rulerLeft = new Ruler();
            this.documentView = new DocumentView();
            this.panelRulerTop = new Panel();
            this.rulerTop = new Ruler();
            this.panelSpacer = new Panel();
            this.flagsView = new FlagsView();
            this.panelBody = new Panel();
            this.panelHScrollBar = new Panel();
            this.buttonInsertBlankPage = new Button();
            this.hScrollBar = new HScrollBar();
            this.toolTip = new ToolTip(this.components);
            this.panelHeader.SuspendLayout();
            this.panelButtons.SuspendLayout();
            this.panelRulerFrame.SuspendLayout();
            this.panelRulerTop.SuspendLayout();
            this.panelBody.SuspendLayout();
            this.panelHScrollBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelHeader
            // 
            this.panelHeader.AllowDrop = true;
            this.panelHeader.BackColor = SystemColors.ControlDark;
            this.panelHeader.Controls.Add(this.panelButtons);
            this.panelHeader.Controls.Add(this.flagsHeader);
            resources.ApplyResources(this.panelHeader, "panelHeader");
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.DragDrop += new DragEventHandler(this.panelHeader_DragDrop);
            this.panelHeader.MouseDown += new MouseEventHandler(this.panelHeader_MouseDown);
            this.panelHeader.Resize += new EventHandler(this.panelHeader_Resize);
            this.panelHeader.DragEnter += new DragEventHandler(this.panelHeader_DragEnter);
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.buttonClose);
            this.panelButtons.Controls.Add(this.buttonList);
            resources.ApplyResources(this.panelButtons, "panelButtons");
            this.panelButtons.Name = "panelButtons";
            // 
            // buttonClose
            // 
            resources.ApplyResources(this.buttonClose, "buttonClose");
            this.buttonClose.Image = Properties.Resources.GetCloseImage();
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.TabStop = false;
            this.buttonClose.Click += new EventHandler(this.buttonClose_Click);
            // 
            // buttonList
            // 
            resources.ApplyResources(this.buttonList, "buttonList");
            this.buttonList.Image = Properties.Resources.GetListImage();
            this.buttonList.Name = "buttonList";
            this.buttonList.TabStop = false;
            this.buttonList.Click += new EventHandler(this.buttonList_Click);
            // 
            // flagsHeader
            // 
            resources.ApplyResources(this.flagsHeader, "flagsHeader");
            this.flagsHeader.Name = "flagsHeader";
            // 
            // contextMenuStripOpenFiles
            // 
            this.contextMenuStripOpenFiles.ImageScalingSize = new Size(20, 20);
            this.contextMenuStripOpenFiles.Name = "contextMenuStripOpenFiles";
            resources.ApplyResources(this.contextMenuStripOpenFiles, "contextMenuStripOpenFiles");
            this.contextMenuStripOpenFiles.Closed += new ToolStripDropDownClosedEventHandler(this.contextMenuStripOpenFiles_Closed);
            this.contextMenuStripOpenFiles.ItemClicked += new ToolStripItemClickedEventHandler(this.contextMenuStripOpenFiles_ItemClicked);
            // 
            // vScrollBar
            // 
            resources.ApplyResources(this.vScrollBar, "vScrollBar");
            this.vScrollBar.Name = "vScrollBar";
            this.vScrollBar.SmallChange = 10;
            this.vScrollBar.MouseCaptureChanged += new EventHandler(this.scrollBar_MouseCaptureChanged);
            this.vScrollBar.Scroll += new ScrollEventHandler(this.vScrollBar_Scroll);
            // 
            // panelRulerFrame
            // 
            this.panelRulerFrame.Controls.Add(this.documentView);
            this.panelRulerFrame.Controls.Add(this.rulerLeft);
            this.panelRulerFrame.Controls.Add(this.panelRulerTop);
            this.panelRulerFrame.Controls.Add(this.flagsView);
            resources.ApplyResources(this.panelRulerFrame, "panelRulerFrame");
            this.panelRulerFrame.Name = "panelRulerFrame";
            // 
            // rulerLeft
            // 
            this.rulerLeft.BackColor = Color.White;
            resources.ApplyResources(this.rulerLeft, "rulerLeft");
            this.rulerLeft.Name = "rulerLeft";
            // 
            // documentView
            // 
            this.documentView.AllowDrop = true;
            this.documentView.BackColor = Color.White;
            this.documentView.Dimmer = false;
            resources.ApplyResources(this.documentView, "documentView");
            this.documentView.Name = "documentView";
            // 
            // panelRulerTop
            // 
            this.panelRulerTop.Controls.Add(this.rulerTop);
            this.panelRulerTop.Controls.Add(this.panelSpacer);
            resources.ApplyResources(this.panelRulerTop, "panelRulerTop");
            this.panelRulerTop.Name = "panelRulerTop";
            // 
            // rulerTop
            // 
            this.rulerTop.BackColor = Color.White;
            resources.ApplyResources(this.rulerTop, "rulerTop");
            this.rulerTop.Name = "rulerTop";
            // 
            // panelSpacer
            // 
            resources.ApplyResources(this.panelSpacer, "panelSpacer");
            this.panelSpacer.Name = "panelSpacer";
            // 
            // flagsView
            // 
            this.flagsView.AllowDrop = true;
            this.flagsView.BackColor = Color.FromArgb(54, 54, 54);
            resources.ApplyResources(this.flagsView, "flagsView");
            this.flagsView.Name = "flagsView";
            // 
            // panelBody
            // 
            this.panelBody.Controls.Add(this.panelRulerFrame);
            this.panelBody.Controls.Add(this.vScrollBar);
            this.panelBody.Controls.Add(this.panelHScrollBar);
            resources.ApplyResources(this.panelBody, "panelBody");
            this.panelBody.Name = "panelBody";
            // 
            // panelHScrollBar
            // 
            this.panelHScrollBar.Controls.Add(this.buttonInsertBlankPage);
            this.panelHScrollBar.Controls.Add(this.hScrollBar);
            resources.ApplyResources(this.panelHScrollBar, "panelHScrollBar");
            this.panelHScrollBar.Name = "panelHScrollBar";
            // 
            // buttonInsertBlankPage
            // 
            resources.ApplyResources(this.buttonInsertBlankPage, "buttonInsertBlankPage");
            this.buttonInsertBlankPage.Image = Properties.Resources.GetInsertBlankPageImage();
            this.buttonInsertBlankPage.Name = "buttonInsertBlankPage";
            this.buttonInsertBlankPage.TabStop = false;
            this.toolTip.SetToolTip(this.buttonInsertBlankPage, resources.GetString("buttonInsertBlankPage.ToolTip"));
            this.buttonInsertBlankPage.Click += new EventHandler(this.buttonInsertBlankPage_Click);
            // 
            // hScrollBar
            // 
            resources.ApplyResources(this.hScrollBar, "hScrollBar");
            this.hScrollBar.Name = "hScrollBar";
            this.hScrollBar.MouseCaptureChanged += new EventHandler(this.scrollBar_MouseCaptureChanged);
            this.hScrollBar.Scroll += new ScrollEventHandler(this.hScrollBar_Scroll);
            // 
            // ViewManager
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panelBody);
            this.Controls.Add(this.panelHeader);
            this.Name = "ViewManager";
            this.Load += new EventHandler(this.ViewManager_Load);
            this.panelHeader.ResumeLayout(false);
            this.panelButtons.ResumeLayout(false);
            this.panelRulerFrame.ResumeLayout(false);
            this.panelRulerTop.ResumeLayout(false);
            this.panelBody.ResumeLayout(false);
            this.panelHScrollBar.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Creates the view manager with its own unique ID and no documents. 
        /// </summary>
        public ViewManager() {
            // The ID is fixed for the life of the control and is taken before InitializeComponent.
            this.id = UniqueID.Get();
            this.scrollValue = 0;
            // The designer controls must exist before the colour and renderer assignments below
            // use them.
            this.InitializeComponent();
            this.documentTabs = new List<ADocumentTab>();
            this.activationOrder = new List<ADocumentTab>();
            this.visibleTabs = new List<ADocumentTab>();
            this.activeTab = null;
            this.redline = null;
            this.documentManager = null;
            // Default layout handed to new PDF tabs by AddDocumentTab; the PageLayout setter
            // replaces it with the last layout chosen.
            this.pageLayout = PageLayoutEnum.ContinuousPageFlow;
            this.hiddenDocument = null;
            this.suppressFocus = false;
            this.thumbTracking = false;
            // The interval of 10 ms is replaced by the PageLayout getter and setter (10 ms for
            // facing layouts, 30 ms otherwise).
            this.scrollTimer = new System.Windows.Forms.Timer();
            this.scrollTimer.Interval = 10;
            this.scrollTimer.Tick += new EventHandler(this.scrollTimer_Tick);
            // Header, scroll bar panel and menu colours come from the shared colour table;
            // Redline_ColorUpdate repeats the same assignments when the theme changes.
            this.SetHeaderBackColor(ColorUtil.BB_COLOR_TABLE.ControlDarkDark);
            this.panelSpacer.BackColor = Color.White;
            this.contextMenuStripOpenFiles.Renderer = ColorUtil.BB_RENDERER;
            this.panelHScrollBar.BackColor = ColorUtil.BB_COLOR_TABLE.ControlDarkDark;
            this.buttonInsertBlankPage.FlatAppearance.BorderColor = this.panelHScrollBar.BackColor;
            this.contextMenuStripOpenFiles.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            // The flags view starts hidden; SetFlagsViewHidden and the ActiveTab setter decide
            // when it shows.
            this.flagsViewHidden = true;
            this.flagsView.Visible = false;
            this.activeTabHandler = null;
        }

        #region IRedlineControl Members

        /***************************************************************************
         * This section is for IRedlineControl that interface. 
         ***************************************************************************/
        public void SetRedline(Redline pRedline) {
            // Must be called once before any tab is added: the document manager is read through
            // the redline's dock container, and the child views, rulers and flags view are bound
            // to the same redline.
            this.redline = pRedline;
            this.documentManager = this.redline.DockContainer.DocumentManager;
            this.documentView.SetRedline(pRedline);
            this.rulerLeft.SetRedline(pRedline);
            this.rulerTop.SetRedline(pRedline);
            // The flags view gets both this manager and the header control so that it can update
            // the header state itself.
            this.flagsView.Initialize(pRedline, this, this.flagsHeader);
            this.documentView.SetViewManager(this);
            // Both event subscriptions go to shared redline events; Redline_ViewRefresh filters
            // for its own manager.
            this.redline.OnViewRefresh += new Redline.ViewHandler(this.Redline_ViewRefresh);
            this.redline.OnColorUpdate += new Redline.RedlineHandler(this.Redline_ColorUpdate);
        }

        /// <summary>
        /// Colors of the view manager tabs could change once theme colors are updated, this 
        /// method will update the colors of the tabs. 
        /// </summary>
        private void Redline_ColorUpdate() {
            // Repeats the constructor's colour setup with the current colour table, then refreshes
            // the list and close button icons, picking the alternate icon set when
            // USE_ALTERNATE_ICONS is set.
            this.panelHScrollBar.BackColor = ColorUtil.BB_COLOR_TABLE.ControlDarkDark;
            this.buttonInsertBlankPage.FlatAppearance.BorderColor = this.panelHScrollBar.BackColor;
            this.contextMenuStripOpenFiles.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            this.SetHeaderBackColor(ColorUtil.BB_COLOR_TABLE.ControlDarkDark);
            // Re-evaluates the list button icon, because its image set depends on both overflow
            // and the icon theme.
            this.UpdateListButtonImage();
            this.buttonClose.Image = ColorUtil.USE_ALTERNATE_ICONS ? Properties.Resources.GetCloseAlternateImage() : Properties.Resources.GetCloseImage();
            this.flagsView.UpdateColors();
        }
        #endregion

        #region IXmlUserSettings Members

        /***************************************************************************
         * This section is for IXmlUserSettings that interface. 
         ***************************************************************************/
        public void LoadUserSettings(XmlNode pXmlNode) {
        }

        public void SaveUserSettings(XmlTextWriter pXmlTextWriter) {
        }
        #endregion

#pragma warning disable 1591
        /// <summary>
        /// Provide public access to allow insert blank page button enabling/diabling. 
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public Button InsertBlankPageButton {
            get {
                return this.buttonInsertBlankPage;
            }
        }

        /// <summary>
        /// Provide access to the number of tabs managed
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public int DocumentCount {
            get {
                // Counts all owned tabs, including those whose headers are hidden for lack of
                // space.
                return this.documentTabs.Count;
            }
        }

        /// <summary>
        /// Provide public access to unique ID of the view manager
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public int ID {
            get {
                return this.id;
            }
        }

        /// <summary>
        /// Add a new web document tab to the document
        /// </summary>
        /// <param name="pURL">The URL that will automatically navigate</param>
        /// <param name="pPostData">The post data to use in navigation</param>
        /// <param name="pContentType">The content type of the post data</param>
        /// <param name="pMakeActive">True if this web page should be active after creating the document</param>
        /// <param name="pGoHome">True if this tab should navigate to the home page regardless of the given URL</param>
        /// <returns>A reference to the new the web document tab</returns>
        public WebDocumentTab AddWebTab(string pURL, byte[] pPostData, string pContentType, bool pMakeActive, bool pGoHome) {
            // The tab is bound to the redline and to this manager before it starts navigating.
            WebDocumentTab lWebDocumentTab = new WebDocumentTab();
            lWebDocumentTab.SetRedline(this.redline);
            lWebDocumentTab.SetViewManager(this);
            // pGoHome overrides the URL; otherwise post data decides between a POST-style
            // navigation and a plain one.
            if (pGoHome) {
                lWebDocumentTab.NavigateHome();
            }
            else {
                if (pPostData != null) {
                    lWebDocumentTab.Navigate(pURL, pPostData, pContentType);
                }
                else {
                    lWebDocumentTab.Navigate(pURL);
                }
            }
            // The header control is parented to panelHeader and recorded in documentTabs before
            // activation, because the ActiveTab setter rejects tabs not in documentTabs.
            this.panelHeader.Controls.Add(lWebDocumentTab);
            this.documentTabs.Add(lWebDocumentTab);

            // Activation updates the header text and size and lays out the tabs through the
            // setter; the else branch runs those same steps by hand.
            if (pMakeActive) {
                this.ActiveTab = lWebDocumentTab;
            }
            else {
                lWebDocumentTab.UpdateHeaderText();
                lWebDocumentTab.UpdateHeaderSize();
                this.LayoutTabs();
            }
            return lWebDocumentTab;
        }

        /// <summary>
        /// Add a new web document tab with the default home page
        /// </summary>
        /// <param name="pURL">The URL that will automatically navigate</param>
        /// <param name="pMakeActive">True if this web page should be active after creating the document</param>
        /// <returns>A reference to the new web document tab</returns>
        public WebDocumentTab AddWebTab(string pURL, Boolean pMakeActive) {
            // Navigates without post data and never goes to the home page.
            return this.AddWebTab(pURL, null, null, pMakeActive, false);
        }

        /// <summary>
        /// Add a new web document tab with the default home page
        /// </summary>
        /// <param name="pURL">the URL that will automatically navigate</param>
        /// <returns>A reference to the new web document tab</returns>
        public WebDocumentTab AddWebTab(string pURL) {
            // Same as the two-argument overload with activation on.
            return this.AddWebTab(pURL, null, null, true, false);
        }

        /// <summary>
        /// Gets the document whose tab is added without being activated
        /// </summary>
        [field: SuppressMessage("Mirilix.Design", "BB1003", Justification="These are not meant to be public")]
        internal Document GetHiddenDocument() {
            // Read by AddDocumentTab to decide whether the new tab stays hidden.
            return this.hiddenDocument;
        }

        /// <summary>
        /// Sets the document whose tab is added without being activated
        /// </summary>
        [field: SuppressMessage("Mirilix.Design", "BB1003", Justification="These are not meant to be public")]
        internal void SetHiddenDocument(Document pDocument) {
            // Affects only the next AddDocumentTab call, which resets it to null.
            this.hiddenDocument = pDocument;
        }

        /// <summary>
        /// Gets whether the next active tab change should not focus the tab
        /// </summary>
        [field: SuppressMessage("Mirilix.Design", "BB1003", Justification="These are not meant to be public")]
        internal Boolean GetSuppressFocus() {
            return this.suppressFocus;
        }

        /// <summary>
        /// Sets whether the next active tab change should not focus the tab
        /// </summary>
        [field: SuppressMessage("Mirilix.Design", "BB1003", Justification="These are not meant to be public")]
        internal void SetSuppressFocus(Boolean pSuppressFocus) {
            // Cleared again by the ActiveTab setter after the next assignment, whether or not the
            // tab changes.
            this.suppressFocus = pSuppressFocus;
        }

        /// <summary>
        /// Add a new document tab to the document
        /// </summary>
        /// <param name="pDocument">The document of the new document tab</param>
        /// <returns>A reference to the new document tab</returns>
        public ADocumentTab AddDocumentTab(Document pDocument) {
            // A document gets at most one tab per manager; an existing tab is activated and
            // returned instead of creating a new one.
            ADocumentTab lExisitingDocumentTab = this.GetTab(pDocument);
            if (lExisitingDocumentTab != null) {
                this.ActiveTab = lExisitingDocumentTab;
                return lExisitingDocumentTab;
            }
            // Checked before the new tab is added, so that the new tab does not count itself as an
            // already-open remote document.
            Boolean lRemotePDFIsOpen = this.IsRemoteDocumentOpen();
            ADocumentTab lNewDocumentTab = null;

            // Package documents get a PDFPackageTab that is loaded before SetRedline is called;
            // plain documents get a PDFDocumentTab bound first and then loaded with this manager's
            // current default page layout.
            if (pDocument.IsPackage) {
                lNewDocumentTab = new PDFPackageTab();
                lNewDocumentTab.SetViewManager(this);
                (lNewDocumentTab as PDFPackageTab).LoadDocument(pDocument);
                lNewDocumentTab.SetRedline(this.redline);
            }
            else { 
                lNewDocumentTab = new PDFDocumentTab();
                lNewDocumentTab.SetRedline(this.redline);
                lNewDocumentTab.SetViewManager(this);
                (lNewDocumentTab as PDFDocumentTab).LoadDocument(pDocument, this.pageLayout);
            }

            // Recorded as owned before any visibility decision, so LayoutTabs and the ActiveTab
            // setter can use it.
            this.panelHeader.Controls.Add(lNewDocumentTab);
            this.documentTabs.Add(lNewDocumentTab);
 
            // && binds tighter than ||, so the tab stays hidden when it is a remote document while
            // another remote document is open, or when it is the document flagged with
            // SetHiddenDocument; otherwise it becomes active.
            if (pDocument.IsRemote && lRemotePDFIsOpen || ReferenceEquals(pDocument, this.hiddenDocument)) {
                lNewDocumentTab.Visible = false;                
                this.LayoutTabs();
            }
            else {
                this.ActiveTab = lNewDocumentTab;
            }

            // The hidden-document flag is cleared on every path that creates a tab, so it affects
            // one call only.
            this.SetHiddenDocument((Document)null);

            return lNewDocumentTab;
        }

        /// <summary>
        /// Only PDFDocumentTab tabs are checked; package tabs do not count as open remote
        /// documents.
        /// </summary>
        private Boolean IsRemoteDocumentOpen() {
            foreach (ADocumentTab lDocTab in this.documentTabs) {
                if (lDocTab is PDFDocumentTab && (lDocTab as PDFDocumentTab).Document.IsRemote) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Provide mangement for the page layout state for documents. Setting to action setting for all
        /// documents that are in this view manager. 
        /// </summary>
        public PageLayoutEnum PageLayout {
            // Reports the active PDF tab's own layout, or this manager's default when no PDF tab
            // is active. Each read also retunes the scroll timer, so reading this property inside
            // the scroll handlers keeps the interval in step with the layout.
            get {
                PDFDocumentTab lDocumentTab = this.activeTab as PDFDocumentTab;
                PageLayoutEnum lLayout = lDocumentTab == null ? this.pageLayout : lDocumentTab.GetTabInfo().GetPageLayout();

                switch (lLayout) {
                    case PageLayoutEnum.FacingContinuous:
                    case PageLayoutEnum.FacingContinuousCoverPage:
                    case PageLayoutEnum.Facing:
                        this.scrollTimer.Interval = 10;
                        break;
                    default:
                        this.scrollTimer.Interval = 30;
                        break;
                }
                return lLayout;
            }
            // Does nothing without an active PDF tab. In EditText mode any requested layout is
            // forced to ContinuousPageFlow.
            set {
                PDFDocumentTab lDocumentTab = this.activeTab as PDFDocumentTab;
                if (lDocumentTab == null) {
                    return;
                }
                if (this.redline.CurrentInteractionMode == InteractionModeEnu.EditText) {
                    value = PageLayoutEnum.ContinuousPageFlow;
                }

                // Work happens only when the layout changes; the new value becomes both the tab's
                // layout and the default for tabs added later.
                if (lDocumentTab.GetTabInfo().GetPageLayout() != value) {
                    lDocumentTab.GetTabInfo().SetPageLayout(value);
                    this.pageLayout = value;
                    switch (lDocumentTab.GetTabInfo().GetPageLayout()) {
                        case PageLayoutEnum.FacingContinuous:
                        case PageLayoutEnum.FacingContinuousCoverPage:
                        case PageLayoutEnum.Facing:
                            this.scrollTimer.Interval = 10;
                            break;
                        default:
                            this.scrollTimer.Interval = 30;
                            break;
                    }

                    // For the fit modes Page, Width, Height and Actual, the view is re-zoomed,
                    // which relays it; for any other scale type the render cache is cleared and
                    // the layout rebuilt in place.
                    switch (lDocumentTab.GetTabInfo().ScaleType) {
                        case ZoomFitEnu.Page:
                        case ZoomFitEnu.Width:
                        case ZoomFitEnu.Height:
                        case ZoomFitEnu.Actual:
                            this.DocumentView.ZoomFit(lDocumentTab.GetTabInfo().ScaleType);
                            break;
                        default:
                            this.DocumentView.GetRenderCache().Clear();
                            this.DocumentView.UpdateLayout(true);
                            this.redline.RefreshPageLayout();
                            break;
                    }
                }
            }
        }
 
        /// <summary>
        /// The scroll bar width comes from the design of the canvas view - various sizing
        /// depends on this. Provide public access. 
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public int VScrollBarWidth {
            // Other sizing depends on this width: Load gives the insert-blank-page button the same
            // width so that it sits under the vertical bar.
            get {
                return this.vScrollBar.Width;
            }
        }

        /// <summary>
        /// Gets or sets the visibility for the ruler 
        /// </summary>
        public bool ShowRulers {
            get {
                return this.showRulers;
            }
            set {
                // One chained assignment shows or hides both rulers, the corner spacer and the top
                // ruler panel together.
                this.showRulers = this.rulerLeft.Visible = this.rulerTop.Visible = this.panelSpacer.Visible = this.panelRulerTop.Visible = value;

                // When rulers are shown and the left ruler's top equals the top ruler's top,
                // rulerLeft is moved to panelRulerTop's position in the child order, which changes
                // the order in which docking places them.
                if (this.showRulers && this.rulerLeft.Top == this.rulerTop.Top /* need to adjust the layout on the left */ ) {
                    PDFUtil.Report.MsgSilent("Attempting to re-layout left ruler position");
                    Int32 lIndex = this.panelRulerFrame.Controls.IndexOf(this.panelRulerTop);
                    this.panelRulerFrame.Controls.SetChildIndex(this.rulerLeft, lIndex);
                }
            }
        }
        
        /// <summary>
        /// Start the refresh timers of both rulers. 
        /// </summary>
        internal void StartRulerTimers() {
            this.rulerLeft.StartRulerTimer();
            this.rulerTop.StartRulerTimer();
        }
        
        /// <summary>
        /// Gets the Header's Height
        /// </summary>
        [SuppressMessage("Mirilix.Design", "BB1003:DeclareTypesInPublicAPIAppropriately", Justification = "These are not meant to be public")]
        internal Int32 GetHeaderHeight() {
            return this.panelHeader.Height;
        }

        /// <summary>
        /// Signals that a mouse refresh event is necessary.
        /// </summary>
        internal void RefreshRulers() {
            // Does nothing while rulers are hidden.
            if (this.showRulers) {
                this.rulerLeft.RefreshMouse(this);
                this.rulerTop.RefreshMouse(this);
            }
        }

        /// <summary>
        /// Changes the background color of the spacer to match the Left and Top rulers.
        /// </summary>
        internal void UpdateSpacerColor() {
            // The corner spacer turns light gray while the mouse is over either ruler and white
            // otherwise.
            Color lColor;

            if (this.rulerLeft.IsMouseOver() || this.rulerTop.IsMouseOver()) {
                lColor = Color.LightGray;
            }
            else {
                lColor = Color.White;
            }

            // The colour is assigned only when it differs, so repeated mouse moves cause no extra
            // repaints.
            if (this.panelSpacer.BackColor != lColor) {
                this.panelSpacer.BackColor = lColor;
            }
        }

        /// <summary>
        /// Adds a copy of the document tab to this view manager and makes it active
        /// </summary>
        [field: SuppressMessage("Mirilix.Design", "BB1003", Justification="These are not meant to be public")]
        internal void AddTabCopy(ADocumentTab pDocumentTab) {
            // Same as the two-argument overload with activation on.
            this.AddTabCopy(pDocumentTab, true);
        }

        /// <summary>
        /// Adds a copy of the document tab to this view manager
        /// </summary>
        [field: SuppressMessage("Mirilix.Design", "BB1003", Justification="These are not meant to be public")]
        internal void AddTabCopy(ADocumentTab pDocumentTab, Boolean pMakeActive) {
            // A null source is ignored.
            if (pDocumentTab == null) return;
            ADocumentTab lNewTab = null;

            // A PDF tab is duplicated: if this manager already shows its document, the existing
            // tab is activated when asked and nothing is added.
            if (pDocumentTab is PDFDocumentTab) {
                PDFDocumentTab lSourceDocumentTab = pDocumentTab as PDFDocumentTab;
                Document lSourceDocument = lSourceDocumentTab.GetTabInfo().Document;
                ADocumentTab lExistingTab = this.GetTab(lSourceDocument);
                if (lExistingTab != null) {
                    if (pMakeActive) {
                        this.ActiveTab = lExistingTab;
                    }
                    return;
                }
                // The new tab is bound to this manager and receives the source tab's info object
                // before CopyDataFrom copies the rest of the source tab's data.
                var lDuplicateDocumentTab = new PDFDocumentTab();
                lDuplicateDocumentTab.SetRedline(this.redline);
                lDuplicateDocumentTab.SetViewManager(this);
                lDuplicateDocumentTab.SetTabInfo(lSourceDocumentTab.GetTabInfo());
                lDuplicateDocumentTab.CopyDataFrom(lSourceDocumentTab);
                lNewTab = lDuplicateDocumentTab;
            }
            else if (pDocumentTab is StartPanelDocumentTab) {
                lNewTab = pDocumentTab;
                lNewTab.SetViewManager(this);
            }

            this.panelHeader.Controls.Add(lNewTab);
            this.documentTabs.Add(lNewTab);
            
            // Inactive copies get header text and size set by hand because the ActiveTab setter,
            // which would do it, is not run.
            if (pMakeActive) {
                this.ActiveTab = lNewTab;
            }
            else {
                lNewTab.UpdateHeaderText();
                lNewTab.UpdateHeaderSize();
                this.LayoutTabs();
            }
        }
        
        /// <summary>
        /// Inserts an existing tab at the specific point on the view
        /// </summary>
        /// <param name="pDocumentTab">The document tab to move or insert</param>
        /// <param name="pPoint">The point to insert the tab (through the tab headers of the view)</param>
        public void InsertTab(ADocumentTab pDocumentTab, PointF pPoint) {
            // The drop index is the first visible tab whose horizontal midpoint lies right of the
            // point. With tabs at Left 5, Width 100 (midpoint 55) and Left 104, Width 80 (midpoint
            // 144), X = 120 gives index 1 and X = 200 gives 2, which appends.
            if (pDocumentTab != null) {
                Int32 lIndex = this.visibleTabs.Count;
                for (Int32 lPos = 0; lPos < this.visibleTabs.Count; lPos++) {
                    if (this.visibleTabs[lPos].Left + this.visibleTabs[lPos].Width/2 > pPoint.X) {
                        lIndex = lPos;
                        break;
                    }
                }
                this.InsertTab(pDocumentTab, lIndex);
            }
        }

        /// <summary>
        /// Inserts an existing tab at the specific point on the view
        /// </summary>
        /// <param name="pDocumentTab">The document tab to move or insert</param>
        /// <param name="pIndex">The index to insert the tab (through the tab headers of the view)</param>
        public void InsertTab(ADocumentTab pDocumentTab, Int32 pIndex) {
            // A tab already owned here is reordered among the visible headers; a tab from another
            // manager is moved over.
            if (pDocumentTab != null) {
                if (ReferenceEquals(pDocumentTab.GetViewManager(), this)) {
                    //This tab is in our manager already
                    if (this.visibleTabs.Contains(pDocumentTab)) {
                        //It's already being displayed on our tabs
                        Int32 oldIndex = this.visibleTabs.IndexOf(pDocumentTab);
                        // The index was computed with the tab still in the list; removing it from
                        // an earlier slot shifts the later tabs left by one. Moving index 0 to
                        // index 3 inserts it at 2, just before the tab that was at 3.
                        if (oldIndex < pIndex) {
                            pIndex--;
                        }
                        this.visibleTabs.Remove(pDocumentTab);
                        // Clamped so that Insert cannot go past the end of the shortened list.
                        if (pIndex > this.visibleTabs.Count) {
                            pIndex = this.visibleTabs.Count;
                        }
                        this.visibleTabs.Insert(pIndex, pDocumentTab);
                        this.LayoutTabs();
                    }
                }
                else {
                    //This is being inserted from another Redline Window
                    ViewManager lOldViewManager = pDocumentTab.GetViewManager();
                    // When the tab is the only one in its source manager, DoUnsplit is called on
                    // the document manager instead of moving the tab here.
                    if (lOldViewManager.GetDocumentTabs().Count == 1) {
                        //Don't stop the tab from being moved to a new view manager just because it is the last tab
                        //Instead, close the view manager we are moving it from

                        /* last visible view manager can not close, so we can do unsplit */
                        documentManager.DoUnsplit();
                    }
                    else {
                        // The tab is removed from the source with active-tab processing on and
                        // cleanup off, so its contents survive the move; the source then relays
                        // its remaining headers.
                        lOldViewManager.RemoveTab(pDocumentTab, true, false);
                        lOldViewManager.LayoutTabs();
                        // This manager becomes the active one before the tab is taken in and
                        // activated.
                        documentManager.SetActiveViewManager(this);
                        pDocumentTab.SetViewManager(this);
                        this.panelHeader.Controls.Add(pDocumentTab);
                        this.documentTabs.Add(pDocumentTab);

                        // The tab is placed in visibleTabs at the drop index before activation, so
                        // that LayoutTabs keeps it at that position rather than appending it.
                        if (pIndex > this.visibleTabs.Count) {
                            pIndex = this.visibleTabs.Count;
                        }
                        this.visibleTabs.Insert(pIndex, pDocumentTab);
                        this.ActiveTab = pDocumentTab;
                    }
                }
            }
        }
        
        /// <summary>
        /// Removes all document tabs that are viewing the document. No validation is done for Override files
        /// </summary>
        /// <param name="pDocument">The document to remove</param>
        public void RemoveDocumentTab(Document pDocument) {
            // Both PDF and package tabs are matched by document reference.
            foreach (ADocumentTab lDocTab in this.documentTabs) {
                if (lDocTab is PDFDocumentTab) {
                    PDFDocumentTab lPDFDocTab = lDocTab as PDFDocumentTab;
                    if (ReferenceEquals(lPDFDocTab.Document, pDocument)) {
                        // The break also ends the foreach right after RemoveTab has changed
                        // documentTabs; continuing the enumeration of the changed list would
                        // throw.
                        this.RemoveDocumentTab(lPDFDocTab);

                        /* Only 1 tab for a document */
                        break;
                    }
                }
                else if (lDocTab is PDFPackageTab) {
                    PDFPackageTab lPDFDocTab = lDocTab as PDFPackageTab;
                    if (ReferenceEquals(lPDFDocTab.Document, pDocument)) {
                        this.RemoveDocumentTab(lPDFDocTab);

                        /* Only 1 tab for a document */
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Remove a document tab from the view manager
        /// </summary>
        /// <param name="pDocumentTab">The document tab to remove</param>
        public void RemoveDocumentTab(ADocumentTab pDocumentTab) {
            // A direct removal picks a new active tab and cleans up the tab's contents.
            this.RemoveTab(pDocumentTab, true, true);
        }
 
        /// <summary>
        /// Get a document tab that is viewing the document
        /// </summary>
        /// <param name="pDocument">The document to search for</param>
        /// <returns>The tab if it is found - or null if it is not</returns>
        public ADocumentTab GetTab(Document pDocument) {
            // Only PDFDocumentTab and PDFPackageTab tabs are checked, by reference identity of
            // their document; the first match is returned.
            foreach (ADocumentTab lDocTab in this.documentTabs) {
                if (lDocTab is PDFDocumentTab && ReferenceEquals((lDocTab as PDFDocumentTab).Document, pDocument)) {
                    return lDocTab;
                }
                else if (lDocTab is PDFPackageTab && ReferenceEquals((lDocTab as PDFPackageTab).Document, pDocument)) {
                    return lDocTab;
                }
            }
            return null;
        }

        /// <summary>
        /// Provide public access to the canvas view 
        /// </summary>
        public DocumentView DocumentView {
            get {
                return this.documentView;
            }
        }

        /// <summary>
        /// Provides the public with access to the current active document tab being 
        /// represented within this view manager.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public ADocumentTab ActiveTab {
            // Assigning a tab that this manager does not own is silently ignored; null is accepted
            // and clears the active tab.
            get {
                return this.activeTab;
            }
            set {
                try {
                    if (value != null && !this.documentTabs.Contains(value)) {
                        //Programming error - invalid tab?
                        return;
                    }
                    // Re-assigning the current tab does nothing apart from the finally block
                    // below.
                    if (!ReferenceEquals(this.activeTab, value)) {
                        // Listeners are told about the change before the field moves, so they can
                        // still read the old tab.
                        this.redline.ProcessActiveTabChanging(this.activeTab /* from */ , value/* to */);
                        this.activeTab = value;

                        if (this.activeTab != null) {
                            this.activeTab.UpdateHeaderText();
                            this.activeTab.UpdateHeaderSize();
                            // The tab moves to the end of activationOrder, keeping a single entry
                            // per tab with the most recent last.
                            if (this.activationOrder.Contains(this.activeTab)) {
                                this.activationOrder.Remove(this.activeTab);
                            }
                            this.activationOrder.Add(this.activeTab);
                            this.activeTab.ProcessActivation();
                        }
                        this.flagsView.SetTab(this.activeTab);

                        // The flags view shows only for PDF document tabs and only when the user
                        // has not hidden it.
                        if (this.activeTab is PDFDocumentTab) {
                            this.flagsView.Visible = !this.flagsViewHidden;
                        }
                        else {
                            this.flagsView.Visible = false;
                        }
                        this.flagsHeader.UpdateState();
                        this.LayoutTabs();

                        // Focus is skipped when SetSuppressFocus was called just before this
                        // assignment.
                        if (!this.suppressFocus && this.activeTab != null) {
                            this.activeTab.DoFocus();
                        }

                        // The handler runs once, after the new tab is laid out and focused, and is
                        // cleared so that later changes do not call it again.
                        if (this.activeTabHandler != null) {
                            this.activeTabHandler(this.activeTab);
                            this.activeTabHandler = null;
                        }

                        this.redline.ProcessActiveTabChanged(this.activeTab);
                    }
                } finally {
                    // Runs on every exit, including the ignored-tab return and exceptions, so
                    // suppression never leaks into a later assignment.
                    this.suppressFocus = false;
                }
            }
        }

        /// <summary>
        /// Set the handler that will be invoked on the next ActiveTab setter
        /// </summary>
        /// <param name="pHandler">The handler that will be invoked on the ActiveTabSetter or null for no handler</param>
        internal void SetActiveTabHandler(Redline.DocumentTabHandler pHandler) {
            // The handler runs only when the ActiveTab setter actually changes the tab; it is
            // dropped after that single call.
            this.activeTabHandler = pHandler;
        }

        /// <summary>
        /// Shows the control over the whole view manager in place of the document body
        /// </summary>
        [field: SuppressMessage("Mirilix.Design", "BB1003", Justification="These are not meant to be public")]
        internal void ShowFullControl(Control pControl) {
            // The given control is added on top and fills the manager, while the document body is
            // hidden; layout is suspended so that both changes land in one pass.
            this.SuspendLayout();
            try {
                this.Controls.Add(pControl);
                pControl.BringToFront();
                pControl.Dock = DockStyle.Fill;
                pControl.Visible = true;
                this.panelBody.Visible = false;
            }
            finally {
                this.ResumeLayout();
            }
        }

        /// <summary>
        /// Removes the control shown over the view manager and shows the document body again
        /// </summary>
        [field: SuppressMessage("Mirilix.Design", "BB1003", Justification="These are not meant to be public")]
        internal void HideFullControl(Control pControl) {
            // The body takes the overlay's location and size before it is shown, then the overlay
            // is hidden and removed if it is still a child.
            this.SuspendLayout();
            try {
                this.panelBody.Location = pControl.Location;
                this.panelBody.Size = pControl.Size;
                this.panelBody.BringToFront();
                this.panelBody.Visible = true;
                pControl.Visible = false;
                if (Controls.Contains(pControl)) {
                    Controls.Remove(pControl);
                }
            }
            finally {
                this.ResumeLayout();
            }
        }

        /// <summary>
        /// Gets the document manager owning this view manager
        /// </summary>
        [field: SuppressMessage("Mirilix.Design", "BB1003", Justification="These are not meant to be public")]
        internal DocumentManager GetDocumentManager() {
            return this.documentManager;
        }
        
        /// <summary>
        /// Gets all document tabs managed by this view manager
        /// </summary>
        [field: SuppressMessage("Mirilix.Design", "BB1003", Justification="These are not meant to be public")]
        internal List<ADocumentTab> GetDocumentTabs() {
            return this.documentTabs;
        }

        /// <summary>
        /// Provide some basic checks to verify we need to close the file, insert or move it, etc. 
        /// </summary>
        internal Boolean CanAcceptTab(ADocumentTab pDocumentTab) {
            // A PDF tab is refused when this manager already has a PDF tab on the same document;
            // any tab is refused when it is already owned here.
            if (pDocumentTab is PDFDocumentTab) {
                foreach (ADocumentTab lTab in this.documentTabs) {
                    if (lTab is PDFDocumentTab && ReferenceEquals((pDocumentTab as PDFDocumentTab).Document, (lTab as PDFDocumentTab).Document)) {
                        return false;
                    }
                }
            }
            return !this.documentTabs.Contains(pDocumentTab);
        }

        /// <summary>
        /// Provides a method to get the most recent document tab that is viewing a document. 
        /// The function will prefer the active tab of the manager - otherwise it will prefer the most 
        /// recently active tab that is no longer active. Null will be returned if there are no managed tabs. 
        /// </summary>
        internal ADocumentTab GetMostRecentTab() {
            // activationOrder is read first, so the latest previously active tab wins; when
            // nothing was ever activated, the last tab added is used, and null comes back with no
            // tabs.
            if (this.activationOrder.Count > 0) {
                return this.activationOrder[this.activationOrder.Count - 1];
            }
            if (this.documentTabs.Count > 0) {
                return this.documentTabs[this.documentTabs.Count - 1];
            }
            return null;
        }

        /// <summary>
        /// Workhorse for removal of a tab from being represented in the view manager. 
        /// </summary>
        /// <param name="pDocumentTab">The document tab to remove</param>
        /// <param name="pProcessActive">True if the manager should select a new active tab</param>
        /// <param name="pCleanup">True if the tab contents can be removed</param>
        internal void RemoveTab(ADocumentTab pDocumentTab, Boolean pProcessActive, Boolean pCleanup) {
            // Tabs not owned here are ignored. The header control is detached and
            // ProcessTabRemoving raised before the tab leaves the lists.
            if (this.documentTabs.Contains(pDocumentTab)) {
                this.panelHeader.Controls.Remove(pDocumentTab);
                this.redline.ProcessTabRemoving(pDocumentTab);
                this.documentTabs.Remove(pDocumentTab);
                
                if (this.activationOrder.Contains(pDocumentTab)) {
                    this.activationOrder.Remove(pDocumentTab);
                }
                
                // Removing the active tab while others remain activates the most recent remaining
                // one through the setter. With no tabs left, activeTab is cleared directly, so no
                // change notifications fire; removing an inactive tab just relays the headers.
                if (pProcessActive) {
                    Int32 lCount = this.documentTabs.Count;
                    if (ReferenceEquals(pDocumentTab, this.activeTab) && lCount > 0) {
                        this.ActiveTab = this.GetMostRecentTab();
                    }
                    else if (lCount == 0) {
                        this.activeTab = null;
                        this.LayoutTabs();
                    }
                    else {
                        this.LayoutTabs();
                    }
                }

                // The tab is detached from this manager before cleanup and before
                // ProcessTabRemoved.
                pDocumentTab.SetViewManager((ViewManager)null);
                
                // Cleanup is skipped when the tab is being moved to another manager and must keep
                // its contents.
                if (pCleanup) {
                    pDocumentTab.Cleanup();
                }
                this.redline.ProcessTabRemoved(pDocumentTab);
            }
        }

        /// <summary>
        /// Removes all document tabs from this view manager
        /// </summary>
        /// <param name="pCleanup">True if cleanup should perform (such as remote document closing)</param>
        internal void RemoveAllTabs(Boolean pCleanup) {
            // Removes from the end so that the indices of tabs not yet visited stay valid;
            // active-tab processing is off because every tab goes.
            for (Int32 i = this.documentTabs.Count - 1; i >= 0; i--) {
                this.RemoveTab(this.documentTabs[i], false, pCleanup);
            }
            // Cleared directly, so the ActiveTab setter and its notifications do not run.
            this.activeTab = null;
            this.LayoutTabs();
        }

        /// <summary>
        /// Insert a document tab to the view manager - assume CanAcceptTab has been performed.
        /// </summary>
        /// <param name="pDocumentTab">The document tab to insert</param>
        /// <param name="pProcessActive">True if the document tab should be active when inserted</param>
        internal void AttachTab(ADocumentTab pDocumentTab, Boolean pProcessActive) {
           
            // The caller is expected to have checked CanAcceptTab; an already-owned tab is
            // ignored.
            if (this.documentTabs.Contains(pDocumentTab)) {
                return;
            }
            
            pDocumentTab.SetViewManager(this);
            this.panelHeader.Controls.Add(pDocumentTab);
            this.documentTabs.Add(pDocumentTab);
            
            if (pProcessActive) {
                this.ActiveTab = pDocumentTab;
            }
            else {
                this.LayoutTabs();
            }            
        }

        /// <summary>
        /// Returns the background color of the tab view
        /// </summary>
        [field: SuppressMessage("Mirilix.Design", "BB1003", Justification="These are not meant to be public")]
        internal Color GetHeaderBackColor() {
            return this.panelHeader.BackColor;
        }

        /// <summary>
        /// Sets the background color of the tab view
        /// </summary>
        [field: SuppressMessage("Mirilix.Design", "BB1003", Justification="These are not meant to be public")]
        internal void SetHeaderBackColor(Color pColor) {
            // The close and list buttons' flat borders take the header colour so that their
            // borders blend in, then the header is repainted.
            this.panelHeader.BackColor = pColor;
            this.buttonClose.FlatAppearance.BorderColor = this.panelHeader.BackColor;
            this.buttonList.FlatAppearance.BorderColor = this.panelHeader.BackColor;
            this.panelHeader.Refresh();
        }

        /// <summary>
        /// Handles a mouse down on one of the document tabs: activates it and shows its context menu on a right click
        /// </summary>
        [field: SuppressMessage("Mirilix.Design", "BB1003", Justification="These are not meant to be public")]
        internal void TabMouseDown(Object pSender, MouseEventArgs pArgs) {
            // Used when the clicked tab is not the active one, or this manager is not the active
            // manager: the matching owned tab is activated, the manager is made active, and a
            // right click opens the tab context menu at the click's screen position.
            if (this.activeTab == null || !ReferenceEquals(this.activeTab, pSender) || !ReferenceEquals(this.documentManager.ActiveViewManager, this)) {
                foreach (ADocumentTab lDocumentTab in this.documentTabs) {
                    if (ReferenceEquals(lDocumentTab, pSender)) {
                        lDocumentTab.HideToolTip();
                        this.ActiveTab = lDocumentTab;
                        this.documentManager.SetActiveViewManager(this);
                        if (pArgs.Button == MouseButtons.Right) {
                            this.redline.DockContainer.ShowTabContextMenu(lDocumentTab.PointToScreen(pArgs.Location));
                        }
                        break;
                    }
                }
            }
            else if (ReferenceEquals(this.activeTab, pSender)) {
                this.activeTab.HideToolTip();
                if (pArgs.Button == MouseButtons.Right) {
                    this.redline.DockContainer.ShowTabContextMenu(this.activeTab.PointToScreen(pArgs.Location));
                } else {
                    this.activeTab.DoFocus();
                }
            }
        }

        /// <summary>
        /// Responsible to layout the tabs. With the exception of the active tab, the 
        /// remaining tabs will get condensed in an even manner. 
        /// </summary>
        internal void LayoutTabs() {
            // Layout needs an active tab and a redline; with either missing the headers are left
            // as they are.
            if (this.activeTab == null || this.redline == null) {
                return;
            }
            
            // A zero-width redline means the window is not laid out yet, and every tab would count
            // as overflowing.
            if (this.redline.Width == 0) {
                /* Initial Log-in can start layout before the tabs are visible */
                return;
            }

            // Drops headers of tabs that are no longer owned; the loop runs backwards so that
            // RemoveAt does not skip entries.
            for (Int32 lIndex = this.visibleTabs.Count - 1; lIndex >= 0; lIndex--) {
                if (!this.documentTabs.Contains(this.visibleTabs[lIndex])) {
                    this.visibleTabs.RemoveAt(lIndex);
                }
            }

            if (this.documentTabs.Count == 0) {
                return;
            }

            /* The button panel and the flags header are removed from this header tab width calculation*/
            Int32 lTabHeaderWidth = this.panelHeader.Width - this.panelButtons.Width - this.flagsHeader.Width;
            //Don't do any layout until the width gets big enough to at least hold the button.
            if (lTabHeaderWidth < 0) {
                return;
            }

            // The active tab is always laid out, so it is appended when missing.
            if (!this.visibleTabs.Contains(this.activeTab)) {
                this.activeTab.Visible = true;
                this.visibleTabs.Add(this.activeTab);
            }

            /* Remove documents that can no longer fit */
            Boolean lClear = false;
            Int32 lUsedWidth = 0;
            foreach (ADocumentTab lDocumentTab in this.visibleTabs) {
                lUsedWidth += lDocumentTab.Width;
            }
            // Shrink pass: while the headers are too wide, the last visible tab is hidden, or the
            // one before it when the last is active. With widths 200, 200, 200 and 450 available,
            // only the third goes. The loop stops once only the active tab remains.
            if (this.visibleTabs.Count > 1) {
                while (lUsedWidth > lTabHeaderWidth) {
                    Int32 lIndex = this.visibleTabs.Count - 1;
                    ADocumentTab lRemoveTab = this.visibleTabs[lIndex];
                    if (ReferenceEquals(lRemoveTab, this.activeTab)) {
                        lIndex--;
                        if (lIndex < 0) {
                            break;
                        }
                        lRemoveTab = this.visibleTabs[lIndex];
                    }
                    lRemoveTab.Visible = false;
                    this.visibleTabs.RemoveAt(lIndex);
                    lUsedWidth -= lRemoveTab.Width;
                    lClear = true;
                }
            }

            // Grow pass, run only when nothing was hidden: tabs that are not visible are added in
            // ownership order while each is narrower than the remaining space. After the first one
            // that does not fit, every later one stays hidden too, so the header order follows
            // documentTabs.
            if (!lClear) {
                /* Add tabs that will fit and are active */
                Int32 lRemaining = lTabHeaderWidth - lUsedWidth;
                bool lOverflow = false;
                for (int lDocumentTabCount = 0; lDocumentTabCount < this.documentTabs.Count; lDocumentTabCount++) {
                    if (!this.visibleTabs.Contains(this.documentTabs[lDocumentTabCount])) {
                        if (!lOverflow && this.documentTabs[lDocumentTabCount].Width < lRemaining) {
                            this.documentTabs[lDocumentTabCount].Visible = true;
                            this.visibleTabs.Add(this.documentTabs[lDocumentTabCount]);
                            lRemaining -= this.documentTabs[lDocumentTabCount].Width;
                        }
                        else {
                            this.documentTabs[lDocumentTabCount].Visible = false;
                            lOverflow = true;
                        }
                    }
                }
            }

            /* Make sure all document tabs in the visible document tabs are in the correct location*/
            Int32 lTracker = 5;
            for (Int32 lIndex = 0; lIndex < this.visibleTabs.Count; lIndex++) {
                ADocumentTab lDocumentTab = this.visibleTabs[lIndex];
                
                // Each header is told its position in the visible order.
                lDocumentTab.SetIndex(lIndex);
                
                if (!lDocumentTab.Visible) {
                    lDocumentTab.Visible = true;
                }
                
                if (ReferenceEquals(lDocumentTab, this.activeTab)) {
                    // The active header is drawn white; the others use the standard control
                    // colour.
                    lDocumentTab.BackColor = Color.White;
                }
                else {
                    lDocumentTab.BackColor = SystemColors.Control;
                }
                
                lDocumentTab.Left = lTracker;
                lDocumentTab.Top = 34 - lDocumentTab.Height;
                lTracker += (lDocumentTab.Width - 1);
            }
            this.panelHeader.Refresh();
            // The list button shows its overflow icon when some owned tabs are left out of the
            // header.
            this.UpdateListButtonImage();
        }

        /// <summary>
        /// Inspects whether or not not all borwser tabs are visible and updates the button icon state;
        /// </summary>
        private void UpdateListButtonImage() {
            // The overflow icon, in the normal or alternate set, is used whenever the visible
            // count differs from the owned count; each image is assigned only when the button's
            // current image is a different reference.
            if (this.visibleTabs.Count != this.documentTabs.Count) {
                if (ColorUtil.USE_ALTERNATE_ICONS)
                {
                    if (!ReferenceEquals(this.buttonList.Image, Properties.Resources.GetListOverflowAlternateImage()))
                    {
                        this.buttonList.Image = Properties.Resources.GetListOverflowAlternateImage();
                    }
                }
                else if (!ReferenceEquals(this.buttonList.Image, Properties.Resources.GetListOverflowImage()))
                {
                    this.buttonList.Image = Properties.Resources.GetListOverflowImage();
                }
            }
            else if (!ReferenceEquals(this.buttonList.Image, Properties.Resources.GetListImage()))
            {
                this.buttonList.Image = Properties.Resources.GetListImage();
            }
        }

        /// <summary>
        /// Resize the controls to fit the new space
        /// </summary>
        private void ViewManager_Load(Object pSender, EventArgs pEventArgs) {
            // Fixes the header height at 34 pixels, the same value LayoutTabs uses to bottom-align
            // tab headers, and places the document view below it.
            this.panelHeader.Height = 34;
            this.documentView.Top = 34;
            this.documentView.Height = this.Height - 34;

            // Centres the list and close buttons vertically; a 34-pixel header with 24-pixel
            // buttons gives a top of 17 - 12 - 1 = 4.
            Int32 lDropListTop = this.panelHeader.Height / 2 - this.buttonList.Height / 2 - 1;
            this.buttonList.Top = lDropListTop;
            this.buttonClose.Top = lDropListTop;

            this.panelHScrollBar.Height = this.hScrollBar.Height;
            this.hScrollBar.Location = new Point(0, 0);
            // The horizontal bar stops one vertical-bar width short, and the insert-blank-page
            // button fills that square below the vertical bar.
            this.hScrollBar.Width = this.panelHScrollBar.Width - this.vScrollBar.Width;
            this.buttonInsertBlankPage.Location = new Point(this.hScrollBar.Width, 0);
            this.buttonInsertBlankPage.Height = this.hScrollBar.Height;
            this.buttonInsertBlankPage.Width = this.vScrollBar.Width;

            this.buttonList.FlatAppearance.BorderColor = this.panelHeader.BackColor;
            this.buttonClose.FlatAppearance.BorderColor = this.panelHeader.BackColor;
        }

        /// <summary>
        /// Display the browser tab drop down list when clicked. 
        /// </summary>
        private void buttonList_Click(Object pSender, EventArgs pEventArgs) {
            // The menu is rebuilt from scratch on every click and cleared again when it closes.
            this.documentManager.SetActiveViewManager(this); // Focus on this manager as potential other one might have the focus

            this.contextMenuStripOpenFiles.Items.Clear();

            List<ADocumentTab> lStartPanelDocumentTabs = new List<ADocumentTab>();
            List<ADocumentTab> lWebDocumentTabs = new List<ADocumentTab>();
            List<ADocumentTab> lPDFDocumentTabs = new List<ADocumentTab>();

            /* Sort documents by type */
            foreach (ADocumentTab lTab in this.documentTabs) {
                if (lTab is StartPanelDocumentTab) {
                    lStartPanelDocumentTabs.Add(lTab);
                }
                else if (lTab is WebDocumentTab) {
                    lWebDocumentTabs.Add(lTab);
                }
                else if( lTab is PDFDocumentTab ) {
                    lPDFDocumentTabs.Add(lTab);
                }
                else if (lTab is PDFPackageTab) {
                    lPDFDocumentTabs.Add(lTab);
                }
            }

            /* Sort each list by name and add */
            lStartPanelDocumentTabs.Sort(this.CompareTabsByText);
            lWebDocumentTabs.Sort(this.CompareTabsByText);
            lPDFDocumentTabs.Sort(this.CompareTabsByText);

            if (lStartPanelDocumentTabs.Count > 0) {
                /* Add Start Panel */
                this.AddMenuItems(lStartPanelDocumentTabs);
                if (lWebDocumentTabs.Count > 0 || lPDFDocumentTabs.Count > 0) {
                    /* Add Separator */
                    this.contextMenuStripOpenFiles.Items.Add(new ToolStripSeparator());
                }
            }

            if (lWebDocumentTabs.Count > 0) {
                /* Add Web Panel */
                this.AddMenuItems(lWebDocumentTabs);
                if (lPDFDocumentTabs.Count > 0) {
                    /* Add Separator */
                    this.contextMenuStripOpenFiles.Items.Add(new ToolStripSeparator());
                }
            }
            
            if (lPDFDocumentTabs.Count > 0) {
                /* Add Document Panel */
                this.AddMenuItems(lPDFDocumentTabs);
            }

            // The menu opens below the button and is shifted left when it would run past the right
            // edge of the screen holding that point.
            Point lPoint = this.buttonList.PointToScreen(new System.Drawing.Point(0, this.buttonList.Height));
            Screen lScreen = System.Windows.Forms.Screen.FromPoint(lPoint);
            if (this.contextMenuStripOpenFiles.Width + lPoint.X > lScreen.Bounds.Right) {
                lPoint.X = lScreen.Bounds.Right - this.contextMenuStripOpenFiles.Width;
            }
            this.contextMenuStripOpenFiles.Show(lPoint);
        }

        /// <summary>
        /// Adds a menu item to the drop down list for each of the given document tabs
        /// </summary>
        private void AddMenuItems(List<ADocumentTab> pDocumentTabs) {
            foreach (ADocumentTab lDocumentTab in pDocumentTabs) {
                ToolStripMenuItem lNewMenuItem = new ToolStripMenuItem();
                // The tab itself is stored in the item's Tag, which ItemClicked uses to activate
                // it; the active tab's item is checked.
                lNewMenuItem.Text = lDocumentTab.Text;
                lNewMenuItem.ToolTipText = lDocumentTab.GetToolTipText();
                lNewMenuItem.Tag = lDocumentTab;
                if (ReferenceEquals(lDocumentTab, this.activeTab)) {
                    lNewMenuItem.Checked = true;
                }
                this.contextMenuStripOpenFiles.Items.Add(lNewMenuItem);
            }
        }

        /// <summary>
        /// Compares two document tabs by their text
        /// </summary>
        private Int32 CompareTabsByText(ADocumentTab pFirst, ADocumentTab pSecond) {
            // Uses culture-sensitive String.CompareTo on the tab text.
            return pFirst.Text.CompareTo(pSecond.Text);
        }

        /// <summary>
        /// Handles the closing of the active tab
        /// </summary>
        private void buttonClose_Click(Object pSender, EventArgs pEventArgs) {
            // Closing goes through the document manager, after making this manager active, so its
            // close handling runs instead of a plain RemoveTab.
            if (this.activeTab != null) {
                this.documentManager.SetActiveViewManager(this);
                this.documentManager.Close(this.activeTab);
            }
        }

        /// <summary>
        /// When insert blank page button is clicked
        /// </summary>
        /// <param name="pSender">This event's sender.</param>
        /// <param name="pEventArgs">This event's arguments.</param>
        private void buttonInsertBlankPage_Click(Object pSender, EventArgs pEventArgs) {
            this.redline.DockContainer.DocumentManager.SetActiveViewManager(this); /* Focus on this tab manager when a insert button is clicked*/

            // Only PDF document tabs can take a blank page; for others the click just activates
            // this manager.
            if (!(this.ActiveTab is PDFDocumentTab)) {
                return;
            }
            PDFDocumentTab lTab = (this.ActiveTab as PDFDocumentTab);
            PDFTabInfo lInfo = lTab.GetTabInfo();
            // The new page goes right after the current page; page numbers here are zero-based, as
            // elsewhere in this class they are compared with PageCount - 1.
            Int32 lPageNumber = lInfo.CurrentPageNumber + 1;
            // The insertion runs inside a document transaction, and TransactionEnd sits in finally
            // so the transaction is closed even if the insertion throws.
            lTab.Document.TransactionStart(Properties.Resources.GetInsertBlankPageText(), DocTransRebuildEnum.All, lInfo.GetTransactionPages(lPageNumber));
            try {
                Page lPage = lTab.GetTabInfo().CurrentPage;
                // The current page's size in points is divided by 72 points per inch, so a 612 by
                // 792 page gives an 8.5 by 11 inch blank page; one page is inserted with the
                // default page style.
                Single lPageWidth = lPage.Width / 72f;
                Single lPageHeight = lPage.Height / 72f;
                DialogInsertBlankPage.ApplyInsertBankPages(lTab.Document, lPageNumber, lPageWidth, lPageHeight, 1, (Page.PageStyleEnum)PDF.PreferenceKeg.DefaultPageStyle);
            }
            finally {
                lTab.Document.TransactionEnd();
            }
            // The view moves to the inserted page, then the document is refreshed and the canvas
            // takes focus.
            lTab.GetTabInfo().SetPage(lPageNumber, true);
            this.redline.RefreshDocument();
            this.documentView.Focus();
        }

        /// <summary>
        /// Lays out the tabs again when the header is resized
        /// </summary>
        private void panelHeader_Resize(Object pSender, EventArgs pEventArgs) {
            this.LayoutTabs();
        }

        /// <summary>
        /// Handle when an item of the open files list is clicked. 
        /// </summary>
        private void contextMenuStripOpenFiles_ItemClicked(object pSender, ToolStripItemClickedEventArgs pArgs) {
            // Clicks without an item, or on an item whose Tag is not a tab such as a separator,
            // are ignored.
            if (pArgs == null || pArgs.ClickedItem == null) {
                return;
            }
            if (pArgs.ClickedItem.Tag is ADocumentTab) {
                this.ActiveTab = (ADocumentTab)pArgs.ClickedItem.Tag;
            }
        }

        /// <summary>
        /// Destroy the drop down menu when it is closed. 
        /// </summary>
        private void contextMenuStripOpenFiles_Closed(Object pSender, ToolStripDropDownClosedEventArgs pArgs) {
            // Items are cleared on close; the list is rebuilt on each open.
            this.contextMenuStripOpenFiles.Items.Clear();
        }

        /// <summary>
        /// Decide whether or not we should accept the drop
        /// </summary>
        private void panelHeader_DragEnter(Object pSender, DragEventArgs pArgs) {
            // Only data carrying exactly one format can be a tab: the format name is resolved with
            // Type.GetType, and the data counts as a tab when ADocumentTab is that type's base
            // class or its base's base class. ADocumentTab itself and deeper subclasses do not
            // match.
            String[] lFormats = pArgs.Data.GetFormats();
            if (lFormats != null && lFormats.Length == 1) {
                Type lDataType = Type.GetType(lFormats[0]);
                Boolean lAllow = false;
                if (lDataType != null) {
                    Type lBaseClass = lDataType.BaseType;
                    for (Int32 i = 0; i < 2; i++) {
                        if (lBaseClass == null) {
                            break;
                        }

                        if (ReferenceEquals(lBaseClass, typeof(ADocumentTab)) ) {
                            lAllow = true;
                            break;
                        }
                        lBaseClass = lBaseClass.BaseType;
                    }
                }

                if (lAllow) {
                    ADocumentTab lTab = (ADocumentTab)pArgs.Data.GetData(lDataType);
                    // A tab from another manager that this one cannot accept gets no effect; a tab
                    // from this same manager is allowed so that it can be reordered.
                    if( !ReferenceEquals(lTab.GetViewManager(), this) && !this.CanAcceptTab(lTab) ) {
                        /* Prevent duplicate copies */
                        pArgs.Effect = DragDropEffects.None;
                    }
                    else {
                        pArgs.Effect = DragDropEffects.Move;
                    }
                    return;
                }
            }

            /* Data is not one of our tabs */
            this.redline.HandleDragEnter(pSender, pArgs);
        }

        /// <summary>
        /// Insert a dropped tab at the drop location
        /// </summary>
        private void panelHeader_DragDrop(Object pSender, DragEventArgs pArgs) {
            // Uses the same tab detection as DragEnter, then inserts the tab at the drop point.
            String[] lFormats = pArgs.Data.GetFormats();
            if (lFormats != null && lFormats.Length == 1) {
                Type lDataType = Type.GetType(lFormats[0]);
                
                Boolean lAllow = false;
                if (lDataType != null) {
                    Type lBaseClass = lDataType.BaseType;
                    for (Int32 i = 0; i < 2; i++) {
                        if (lBaseClass == null) {
                            break;
                        }

                        if (ReferenceEquals(lBaseClass, typeof(ADocumentTab))) {
                            lAllow = true;
                            break;
                        }
                        lBaseClass = lBaseClass.BaseType;
                    }
                }

                if (lAllow) {
                    ADocumentTab lTab = (ADocumentTab)pArgs.Data.GetData(lDataType);
                    // Drop coordinates are in screen space and are converted to header client
                    // coordinates, which InsertTab compares with tab positions.
                    Point lPoint = this.panelHeader.PointToClient(new Point(pArgs.X, pArgs.Y));
                    this.InsertTab(lTab, lPoint);
                    return;
                }
            }

            /* Data is not one of our tabs */
            this.redline.HandleDragDrop(pSender, pArgs);
        }

        /// <summary>
        /// Handle a mouse down in the empty header control panel. 
        /// </summary>
        [SuppressMessage("Mirilix.Design", "BB1007:ProtectedMethodNotAllowed", Justification="This is used for simple event passing in the dock zone")]
        private void panelHeader_MouseDown(Object pSender, MouseEventArgs pArgs) {
            // A click on empty header space activates this manager; a right click also opens the
            // document manager's empty-area menu there.
            this.documentManager.SetActiveViewManager(this); // Focus on this manager as potential other one might have the focus
            if (pArgs.Button == MouseButtons.Right) {
                this.documentManager.ContextMenuStripEmptyArea.Show(this.panelHeader.PointToScreen(pArgs.Location));
            }
        }

        /// <summary>
        /// Resize the controls of the target view manager
        /// </summary>
        private void Redline_ViewRefresh(ViewManager pViewManager) {
            // The refresh event is broadcast to all managers with a target; only the targeted
            // manager with a visible vertical bar updates its scroll bars.
            if (ReferenceEquals(pViewManager, this) && this.vScrollBar.Visible) {
                this.UpdateScrollBars();
            }
        }

        /// <summary>
        /// Gets the panel holding the horizontal scroll bar
        /// </summary>
        [field: SuppressMessage("Mirilix.Design", "BB1003", Justification="These are not meant to be public")]
        internal Panel GetHScrollBarPanel() {
            return this.panelHScrollBar;
        }

        /// <summary>
        /// Do layout on the scroll bar based upon the current active tab
        /// </summary>
        internal void UpdateScrollBars() {
            // Scroll positions come from where the current page sits in the summed document, with
            // a 10-unit gap between pages, minus the tab's view offset; non-PDF tabs leave the
            // bars untouched.
            try {
                PDFDocumentTab lTab = this.activeTab as PDFDocumentTab;
                if (lTab == null) {
                    return;
                }
                
                //Calculate relative By ~ Offset. The total size should be the same for all pages. 
                Single lScale = lTab.GetTabInfo().Scale * Redline.BaseScaleY;
                PDF.Page lPage = lTab.GetTabInfo().CurrentPage;
                SizeF lSize = lTab.Document.GetSummedSize(lPage, 10f, lScale, this.PageLayout, lTab.GetTabInfo().Rotation);
                PointF lPageOffset = lTab.Document.GetPageOffset(lPage, 10f, lScale, this.PageLayout, lTab.GetTabInfo().Rotation);
                PointF lDocumentOffset = lTab.GetTabInfo().Offset;
                Int32 lVerticalScrollTo = (Int32)(lPageOffset.Y - lDocumentOffset.Y);
                Int32 lHorizontalScrollTo = (Int32)(lPageOffset.X - lDocumentOffset.X);
                // The vertical range equals the document's summed height at the current scale and
                // rotation.
                Int32 lMax = (Int32)lSize.Height;

                //Adjust to fit the allowable area. 
                //Choose sensible small and large changes based upon the scroll area
                if (this.vScrollBar.Value > lMax) {
                    this.vScrollBar.Value = lMax;
                }

                this.vScrollBar.Maximum = lMax;
                
                // The computed position is clamped into the range before it is written to Value.
                if (lVerticalScrollTo < this.vScrollBar.Minimum) {
                    this.vScrollBar.Value = this.vScrollBar.Minimum;
                }
                else if (lVerticalScrollTo > lMax) {
                    this.vScrollBar.Value = lMax;
                }
                else {
                    this.vScrollBar.Value = lVerticalScrollTo;
                }
                
                // LargeChange is one view height, so the bar is enabled only when the content is
                // taller than the view; 3000 units of content in a 700-pixel view enables it.
                this.vScrollBar.LargeChange = this.documentView.Height;
                this.vScrollBar.SmallChange = 36;

                this.vScrollBar.Enabled = this.vScrollBar.LargeChange < this.vScrollBar.Maximum;


                // The horizontal bar is updated the same way, but only while its panel is shown.
                if (this.panelHScrollBar.Visible) {
                    Int32 lMaxHorizontal = (Int32)lSize.Width;

                    if (this.hScrollBar.Value > lMaxHorizontal) {
                        this.hScrollBar.Value = lMaxHorizontal;
                    }

                    this.hScrollBar.Maximum = lMaxHorizontal;

                    if (lHorizontalScrollTo < this.hScrollBar.Minimum) {
                        this.hScrollBar.Value = this.hScrollBar.Minimum;
                    }
                    else if (lHorizontalScrollTo > lMaxHorizontal) {
                        this.hScrollBar.Value = lMaxHorizontal;
                    }
                    else {
                        this.hScrollBar.Value = lHorizontalScrollTo;
                    }

                    this.hScrollBar.LargeChange = this.documentView.Width;
                    this.hScrollBar.SmallChange = 36;
                    this.hScrollBar.Enabled = this.hScrollBar.LargeChange < this.hScrollBar.Maximum;
                }
            } catch (Exception ex) {
                PDFUtil.Report.Err(ex);
            }
        }
        
        /// <summary>
        /// Handles the scrolling of the vertical scroll bar
        /// </summary>
        private void vScrollBar_Scroll(Object pSender, ScrollEventArgs pArgs) {
            try {
                Boolean lRedrawQuick = false;

                PDFDocumentTab lTab = this.activeTab as PDFDocumentTab;
                if (lTab == null) {
                    return;
                }

                // Reading PageLayout also retunes the timer interval.
                PageLayoutEnum lLayout = this.PageLayout;

                // Stored before any early return so that GetScrollPageNumber sees the latest thumb
                // position.
                this.scrollValue = pArgs.NewValue;
                
                // An event that does not move the bar matters only in the continuous layouts, when
                // a thumb drag ends: the tab jumps to the page under the thumb, or, if that is
                // already the current page, the mouse is refreshed and the code falls through.
                if (pArgs.NewValue == this.vScrollBar.Value) {
                    switch (lLayout) {
                        case PageLayoutEnum.ContinuousPageFlow:
                        case PageLayoutEnum.ContoinousFacingPageFlow:
                        case PageLayoutEnum.CoverPageAndContinuousPageFlow: {
                            if (pArgs.Type == ScrollEventType.EndScroll && this.thumbTracking) {
                                this.thumbTracking = false;

                                Int32 lNewPage = this.GetScrollPageNumber();
                                if (lNewPage != lTab.GetTabInfo().CurrentPageNumber) {
                                    lTab.GetTabInfo().SetPage(lNewPage, true);
                                    this.scrollDelta = 0;
                                    // After SetPage the event is told to stay at the bar's current
                                    // value, and scrollDelta is cleared so that the timer does not
                                    // scroll again.
                                    pArgs.NewValue = this.vScrollBar.Value;
                                }
                                else {
                                    //When set page is called - mouse refresh is performed - but if it was not performed - do it here. 
                                    this.redline.RefreshMouse(this);
                                    lRedrawQuick = true;
                                }
                            }
                            break;
                        }
                    }
                    
                    if (!lRedrawQuick) {
                        return;
                    }
                }

                // ThumbPosition events are cancelled by restoring OldValue, so the bar does not
                // move for them.
                if (pArgs.Type == ScrollEventType.ThumbPosition) {
                    /* Programmatic scrolling should use down the scroll bars */
                    pArgs.NewValue = pArgs.OldValue;
                    return;
                }

                // Restarting the timer on each event means the tick runs once, an interval after
                // the last event, applying the whole gathered delta.
                this.scrollTimer.Stop();
                // Decrements add their full change. Increments are capped at the last reachable
                // value: with Maximum 3000 and LargeChange 700 the cap is 2300, so Old 2250 to New
                // 2320 adds 50, and an event starting at 2300 adds nothing.
                Int32 lMaxScrollValue = this.vScrollBar.Maximum - this.vScrollBar.LargeChange;
                switch (pArgs.Type) {
                    case ScrollEventType.SmallDecrement:
                    case ScrollEventType.LargeDecrement:
                        this.scrollDelta += (pArgs.NewValue - pArgs.OldValue);
                        break;
                    case ScrollEventType.SmallIncrement:
                    default:
                        if (lMaxScrollValue > pArgs.NewValue) {
                            this.scrollDelta += (pArgs.NewValue - pArgs.OldValue);
                        } else if (lMaxScrollValue > pArgs.OldValue) {
                            this.scrollDelta += (lMaxScrollValue - pArgs.OldValue);
                        }
                        break;
                }

                switch (lLayout) {
                    case PageLayoutEnum.ContinuousPageFlow:
                    case PageLayoutEnum.ContoinousFacingPageFlow:
                    case PageLayoutEnum.CoverPageAndContinuousPageFlow: {
                        switch (pArgs.Type) {
                            // In the continuous layouts a thumb drag only does a quick redraw and
                            // returns without starting the timer; lRedrawQuick is set only on
                            // EndScroll, so it is false here.
                            case ScrollEventType.ThumbTrack: {
                                this.thumbTracking = true;
                                this.documentView.QuickDraw();
                                if (!lRedrawQuick) {
                                    return;
                                }
                                break;
                            }
                        }
                        break;
                    }
                }
                this.scrollTimer.Start();
            } catch (Exception ex) {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Scroll the horizontal scroll bar to the left by the delta
        /// </summary>
        /// <param name="pValue">Scaling</param>
        internal void ScrollLeft(Int32 pValue) {
            if (this.hScrollBar != null) {
                // The jump size comes from FormsUtil.GetScrollJump scaled by pValue; ScrollLeft
                // subtracts it from the bar value and ScrollRight adds it.
                this.ScrollHorizontal(ScrollEventType.SmallDecrement, this.hScrollBar.Value - FormsUtil.GetScrollJump(this.hScrollBar, pValue));
            }
        }

        /// <summary>
        /// Scroll the horizontal scroll bar to the right by the delta
        /// </summary>
        /// <param name="pValue">Scaling</param>
        internal void ScrollRight(Int32 pValue) {
            if (this.hScrollBar != null) {
                this.ScrollHorizontal(ScrollEventType.SmallDecrement, this.hScrollBar.Value + FormsUtil.GetScrollJump(this.hScrollBar, pValue));
            }
        }

        /// <summary>
        /// Does nothing while the horizontal bar is disabled. The target is clamped to [Minimum,
        /// Maximum - LargeChange] and passed through hScrollBar_Scroll as if the bar had moved,
        /// then the event's NewValue is written to the bar, clamped to its range.
        /// </summary>
        private void ScrollHorizontal(ScrollEventType pType, Int32 pValue) {
            if (!this.hScrollBar.Enabled) {
                // Prevent scrolling by anything but the scroll bar
                return;
            }

            if (this.ActiveTab is PDFDocumentTab) {
                (this.ActiveTab as PDFDocumentTab).GetTabInfo();
                Int32 lPreviousScrollValue = this.hScrollBar.Value;
                Int32 lNewScrollValue = pValue;
                if (lNewScrollValue < this.hScrollBar.Minimum) {
                    lNewScrollValue = this.hScrollBar.Minimum;
                }
                if (lNewScrollValue > this.hScrollBar.Maximum - this.hScrollBar.LargeChange) {
                    lNewScrollValue = this.hScrollBar.Maximum - this.hScrollBar.LargeChange;
                }
                if (lPreviousScrollValue != lNewScrollValue && this.hScrollBar.Maximum >= this.hScrollBar.LargeChange) {
                    ScrollEventArgs lEventArgs = new ScrollEventArgs(pType, lPreviousScrollValue, lNewScrollValue);
                    this.hScrollBar_Scroll(this.hScrollBar, lEventArgs);
                    lNewScrollValue = lEventArgs.NewValue;
                    if (lNewScrollValue < this.hScrollBar.Minimum) {
                        this.hScrollBar.Value = this.hScrollBar.Minimum;
                    }
                    else if (lNewScrollValue > this.hScrollBar.Maximum) {
                        this.hScrollBar.Value = this.hScrollBar.Maximum;
                    }
                    else {
                        this.hScrollBar.Value = lNewScrollValue;
                    }
                }
            }
        }

        /// <summary>
        /// Adjusts the document offset when the horizontal scroll bar is scrolled 
        /// </summary>
        private void hScrollBar_Scroll(Object pSender, ScrollEventArgs pArgs) {
            // The horizontal view offset is the current page's X position minus the bar value: a
            // page at X 40 with the bar at 100 gives an offset of -60, moving the content left;
            // the vertical offset is kept.
            try {
                PDFDocumentTab lTab = this.activeTab as PDFDocumentTab;
                if (lTab == null) {
                    return;
                }
                PDFTabInfo lInfo = lTab.GetTabInfo();
                PDF.Page lPage = lInfo.CurrentPage;

                Single lScale = lInfo.Scale * Redline.BaseScaleY;
                PageLayoutEnum lLayout = this.PageLayout;
                Single lPositionX = lTab.Document.GetPageOffset(lPage, 10f, lScale, lLayout, lInfo.Rotation).X;
                Single lOffsetX = lPositionX - pArgs.NewValue;
                lInfo.SetOffset(new PointF(lOffsetX, lInfo.Offset.Y), true);
            } catch (Exception lException) {
                PDFUtil.Report.Err(lException);
            }
        }

        /// <summary>
        /// Get the current page number from the scroll bar
        /// </summary>
        private Int32 GetScrollPageNumber() {
            // Finds the page under scrollValue: it is scaled by GetScrollScale, then page heights
            // plus a 10-unit gap are summed until they pass it. With 800-unit pages and a scaled
            // value of 1700, the sums 810, 1620 and 2430 give page index 2. A negative value
            // leaves the index at -1, which becomes 0.
            PDFDocumentTab lTab = this.activeTab as PDFDocumentTab;
            if (lTab == null) {
                return 0;
            }

            PDFTabInfo lInfo = lTab.GetTabInfo();
            Pages lPages = lInfo.Document.DocCatalog.Pages;
            Int32 newY = this.scrollValue * lInfo.GetScrollScale();

            Int32 newPageNumber = 0;
            Int32 currentPageNumber = -1;
            while (newPageNumber <= newY) {
                newPageNumber += (Int32)(lInfo.GetPageHeight(lPages[++currentPageNumber] /* page */ ) + 10f);//AndOftenPadding
            }

            if (currentPageNumber == -1) {
                currentPageNumber = 0;
            }

            // When the view reaches the end of the range, the last page is reported.
            if (newY + this.vScrollBar.LargeChange > this.vScrollBar.Maximum) {
                currentPageNumber = lPages.Count - 1;
            }

            return currentPageNumber;
        }

        /// <summary>
        /// Draws the scroll text if the scroll bar is currently being used; 
        /// </summary>
        internal void DrawScrollText(Graphics pGraphics) {
            // Drawn only during a vertical thumb drag with a PDF tab active: a 100 by 24 rounded
            // box, 116 pixels from the view's right edge and 28 pixels above its middle, holds the
            // one-based page number, the localized separator text and the page count.
            if (this.thumbTracking) {
                PDFDocumentTab lTab = this.activeTab as PDFDocumentTab;
                if (lTab == null) {
                    return;
                }

                Int32 lPast = this.GetScrollPageNumber();
                Int32 lTotal = lTab.GetTabInfo().Document.DocCatalog.Pages.Count;
                System.Text.StringBuilder lSB = new System.Text.StringBuilder();
                lSB.Append(lPast + 1);
                lSB.Append(" ");
                lSB.Append(Properties.Resources.GetPageOfText());
                lSB.Append(" ");
                lSB.Append(lTotal);

                Int32 lHeight = 24;
                Int32 lWidth = 100;
                Point lPoint = new Point(this.documentView.Width - 116, this.documentView.Height / 2 - 28);

                //Draw the background
                pGraphics.SmoothingMode = SmoothingMode.AntiAlias;
                RectangleF lRectangle = new RectangleF(lPoint.X, lPoint.Y, lWidth, lHeight);
                GraphicsPath lRoundedRectangle = GraphicUtil.BuildRoundedRectangle(lRectangle, 4f);
                pGraphics.FillPath(ColorUtil.BB_COLOR_TABLE.BrushControlDarkDark, lRoundedRectangle);
                lRoundedRectangle.Dispose();

                //Draw the text
                String lString = lSB.ToString();
                Size lSize = TextRenderer.MeasureText(pGraphics, lString, this.Font);
                // The text is centred inside the box using its measured size; the rounded path is
                // disposed once filled.
                Rectangle lTextRectangle = new Rectangle(new Point(lPoint.X + (lWidth - lSize.Width) / 2, lPoint.Y + (lHeight - lSize.Height) / 2), lSize);
                TextRenderer.DrawText(pGraphics, lString, this.Font, lTextRectangle, ColorUtil.BB_COLOR_TABLE.ForeColor);
            }
        }

        /// <summary>
        /// Wrap everything up to the event handler of a timer - this will allow us to only re-scroll once
        /// When scrolling ends, or to stop the bogging down the memory
        /// </summary>
        private void scrollTimer_Tick(Object pSender, EventArgs pEventArgs) {
            // Stopping first makes each tick one-shot; vScrollBar_Scroll starts the timer again on
            // the next event.
            scrollTimer.Stop();
            
            try {
                try {
                    if (this.scrollDelta == 0) {
                        return;
                    }

                    PDFDocumentTab lTab = this.activeTab as PDFDocumentTab;
                    if (lTab == null) {
                        return;
                    }

                    PDFTabInfo lInfo = lTab.GetTabInfo();
                    PDF.Page lPage = lInfo.CurrentPage;

                    Single lScale = lInfo.Scale * Redline.BaseScaleY;
                    PageLayoutEnum lLayout = this.PageLayout;

                    Single lPositionY = 0;
                    PointF lOffset = PointF.Empty;

                    // Repaints are deferred while offsets change; ResetRefresh in the outer
                    // finally releases them on every exit.
                    this.documentView.BeginRefresh();
                          
                    switch (lLayout) {
                        case PageLayoutEnum.ContinuousPageFlow:
                        case PageLayoutEnum.ContoinousFacingPageFlow:
                        case PageLayoutEnum.CoverPageAndContinuousPageFlow: {
                            // In the continuous layouts lFirst means the whole active page was
                            // visible, and a large change is a delta bigger than the active page's
                            // height.
                            Boolean lAtBottom = lInfo.ActivePageBottomVisible;
                            Boolean lAtTop = lInfo.ActivePageTopVisible;
                            Boolean lFirst = lAtBottom && lAtTop;
                            Boolean lMoved = false;

                            Int32 lLimit = (Int32)lInfo.GetActivePageHeight();
                            Boolean lLargeChange = System.Math.Abs(this.scrollDelta) > lLimit;
                            // Scrolling down past the page bottom, or by more than a page, moves
                            // whole pages: each step removes that page's height plus 10 and moves
                            // on until the remainder fits in the new page. A delta of 1700 with
                            // 800-unit pages becomes 890, then 80, moving two pages; the remainder
                            // is then dropped.
                            if (this.scrollDelta > 0) {
                                if (lAtBottom || lLargeChange) {
                                    do {
                                        this.scrollDelta -= lLimit + 10/* AndOftenPadding */;
                                        lMoved = lInfo.MoveNextPage();
                                        lLimit = (Int32)lInfo.GetActivePageHeight();
                                    } while (this.scrollDelta > lLimit);

                                    // After a move, unless the whole page had been visible, the
                                    // new page is fitted again in a fit zoom mode, or has its top
                                    // placed 5 pixels below the view top in custom zoom, when its
                                    // top was hidden or the change was large.
                                    if (lMoved && !lFirst) {
                                        /* Pre fixing the offset will allow the page to move, 
                                         * we would rather just increment a page further */
                                        if (!lAtTop || lLargeChange) {
                                            if (lInfo.ScaleType != ZoomFitEnu.Custom) {
                                                this.documentView.ZoomFit(lInfo.ScaleType);
                                            }
                                            else {
                                                lOffset = lInfo.Offset;
                                                PointF lNewPosition = new PointF(lOffset.X, 5);
                                                lInfo.SetOffset(lNewPosition, false);
                                            }
                                        }
                                    }
                                    this.documentView.EndRefresh();
                                    return;
                                }
                            }
                            else if (this.scrollDelta < 0) {
                                // Scrolling up mirrors the downward case: it moves back first and
                                // then adds that page's height plus 10, so a delta of -900 with
                                // 800-unit pages moves one page and stops at -90.
                                if (lAtTop || lLargeChange) {
                                    do {
                                        lMoved = lInfo.MovePreviousPage();
                                        lLimit = (Int32)lInfo.GetActivePageHeight();
                                        this.scrollDelta += lLimit + 10/* AndOftenPadding */;
                                    } while (this.scrollDelta < -lLimit);

                                    if (lMoved && !lFirst) {
                                        // A large upward move shows the new page's top at 5
                                        // pixels; otherwise, when the page bottom was hidden, the
                                        // page bottom is placed 5 pixels above the view bottom,
                                        // which for a 700-pixel view and an 800-unit page gives Y
                                        // = -105.
                                        if (lLargeChange) {
                                            //Adjust to top
                                            lOffset = lInfo.Offset;
                                            PointF lNewPosition = new PointF(lOffset.X, 5);
                                            lInfo.SetOffset(lNewPosition, false);
                                        }
                                        else if (!lAtBottom) {
                                            //Adjust to bottom
                                            Int32 lHeight = this.documentView.Height;
                                            if (lInfo.ScaleType != ZoomFitEnu.Custom) {
                                                this.documentView.ZoomFit(lInfo.ScaleType);
                                                PointF lNewPosition = lInfo.Offset;
                                                lNewPosition.Y = this.documentView.Height - lLimit - 5;
                                                lInfo.SetOffset(lNewPosition, false);
                                            }
                                            else {
                                                lOffset = lInfo.Offset;
                                                PointF lNewPosition = new PointF(lOffset.X, lHeight - 5 - lLimit);
                                                lInfo.SetOffset(lNewPosition, false);
                                            }
                                        }
                                    }
                                    this.documentView.EndRefresh();
                                    return;
                                }
                            }

                            // A small scroll within a page sets the vertical offset to the page's
                            // Y position minus the bar value, the inverse of the mapping in
                            // UpdateScrollBars.
                            lOffset = lTab.Document.GetPageOffset(lPage, 10f, lScale, lLayout, lInfo.Rotation);
                            lPositionY = lOffset.Y;
                            Single lScrollTo = lPositionY - this.vScrollBar.Value;
                            lOffset = lInfo.Offset;
                            PointF lNewOffset = new PointF(lOffset.X, lScrollTo);
                            lInfo.SetOffset(lNewOffset, false);

                            
                            // The result is then snapped: scrolling down with the page bottom
                            // visible pins that bottom 5 pixels above the view bottom, and
                            // scrolling up with the page top visible pins the top at 5 pixels.
                            if (this.scrollDelta > 0) {
                                if (lInfo.ActivePageBottomVisible) {
                                    Int32 lHeight = this.documentView.Height;
                                    lOffset = lInfo.Offset;
                                    PointF lNewPosition = new PointF(lOffset.X, lHeight - 5 - lLimit);
                                    lInfo.SetOffset(lNewPosition, false);
                                }
                            }
                            else if (lInfo.ActivePageTopVisible) {
                                lOffset = lInfo.Offset;
                                PointF lNewPosition = new PointF(lOffset.X, 5);
                                lInfo.SetOffset(lNewPosition, false);
                            }
                            this.documentView.EndRefresh();

                            break;
                        }
                        // In single and facing layouts, the top of the bar shows the first page at
                        // its top, the bottom of the range shows the last page aligned to the view
                        // bottom, and anything between maps the bar value onto the page offset.
                        default: {
                            lPositionY = lTab.Document.GetPageOffset(lPage, 10f, lScale, lLayout, lInfo.Rotation).Y;
                            if (this.vScrollBar.Value == this.vScrollBar.Minimum) {
                                lInfo.CurrentPageNumber = 0;
                                if (lInfo.ScaleType != ZoomFitEnu.Custom) {
                                    this.documentView.ZoomFit(lInfo.ScaleType);
                                }
                                lOffset = new PointF(lInfo.Offset.X, 5);
                            }
                            else if (this.vScrollBar.Value + this.vScrollBar.LargeChange >= this.vScrollBar.Maximum) {
                                lInfo.CurrentPageNumber = lInfo.PageCount - 1;
                                if (lInfo.ScaleType != ZoomFitEnu.Custom) {
                                    this.documentView.ZoomFit(lInfo.ScaleType);
                                }
                                lOffset = new PointF(lInfo.Offset.X, this.documentView.Height - lInfo.GetActivePageHeight() /* height of page */ - 5);
                            }
                            else {
                                lOffset = new PointF(lInfo.Offset.X, lPositionY - this.vScrollBar.Value);
                            }

                            // Deferred repaints are released before SetOffset is called with its
                            // refresh flag set, so this path repaints once.
                            this.documentView.ResetRefresh();
                            lInfo.SetOffset(lOffset, true);
                            break;
                        }
                    }
                }
                catch (Exception ex) {
                    PDFUtil.Report.Err(ex);
                }
            }
            finally {
                // The delta is cleared on every exit, including early returns and errors, so a
                // stale delta is never reapplied.
                this.documentView.ResetRefresh();
                this.scrollDelta = 0;
            }
        }

        /// <summary>
        /// Scroll events for the view manager based upon the scorll type
        /// </summary>
        private void ScrollVertical(ScrollEventType pType, Int32 pValue) {
            // Shared by wheel and keyboard scrolling. The target is clamped at Minimum; in
            // continuous layouts with the active page top visible it may reach Maximum, and
            // otherwise it stops at Maximum - LargeChange.
            try {
                if (this.ActiveTab is PDFDocumentTab) {
                    PDFTabInfo lDocumentTabInfo = (this.ActiveTab as PDFDocumentTab).GetTabInfo();
                    Int32 lPreviousValue = this.vScrollBar.Value;
                    Int32 lNewValue = pValue;
                    if (lNewValue < this.vScrollBar.Minimum) {
                        lNewValue = this.vScrollBar.Minimum;
                    }
                    switch (lDocumentTabInfo.GetPageLayout()) {
                        case PageLayoutEnum.ContinuousPageFlow:
                        case PageLayoutEnum.ContoinousFacingPageFlow:
                        case PageLayoutEnum.CoverPageAndContinuousPageFlow: {
                            if (lDocumentTabInfo.ActivePageTopVisible) {
                                if (lNewValue > this.vScrollBar.Maximum) {
                                    /* Don't try to handle page flow boundaries at the upper limits */
                                    lNewValue = this.vScrollBar.Maximum;
                                }
                            }
                            else if (lNewValue > this.vScrollBar.Maximum - this.vScrollBar.LargeChange) {
                                lNewValue = this.vScrollBar.Maximum - this.vScrollBar.LargeChange;
                            }
                            break;
                        }
                        default: {
                            if (lNewValue > this.vScrollBar.Maximum - this.vScrollBar.LargeChange) {
                                lNewValue = this.vScrollBar.Maximum - this.vScrollBar.LargeChange;
                            }
                            break;
                        }
                    }

                    if (lPreviousValue != lNewValue && this.vScrollBar.Maximum >= this.vScrollBar.LargeChange) {
                        // The change goes through vScrollBar_Scroll as a SmallDecrement, so the
                        // handler adds the whole difference to scrollDelta without the increment
                        // cap, and the event's NewValue then sets the bar.
                        ScrollEventArgs lEventArgs = new ScrollEventArgs(ScrollEventType.SmallDecrement, lPreviousValue, lNewValue);
                        this.vScrollBar_Scroll(this.vScrollBar, lEventArgs);
                        lNewValue = lEventArgs.NewValue;
                        if (lNewValue < this.vScrollBar.Minimum) {
                            this.vScrollBar.Value = this.vScrollBar.Minimum;
                        }
                        else if (lNewValue > this.vScrollBar.Maximum) {
                            this.vScrollBar.Value = this.vScrollBar.Maximum;
                        }
                        else {
                            this.vScrollBar.Value = lNewValue;
                        }
                    }
                    else {
                        //If there is nothing to scroll - do tabs
                        Int32 lMax;
                        switch (pType) {
                            case ScrollEventType.SmallDecrement:
                            case ScrollEventType.LargeDecrement: {
                                if (lDocumentTabInfo.CurrentPageNumber <= 0) {
                                    break;
                                }
                                else {
                                    lDocumentTabInfo.PrevPage();
                                }
                                break;
                            }
                            // An increment at the bottom of the range goes forward one page unless
                            // on the last, except in the cover-page and facing continuous layouts,
                            // where nothing happens.
                            case ScrollEventType.LargeIncrement:
                            case ScrollEventType.SmallIncrement: {
                                lMax = this.vScrollBar.Maximum - this.vScrollBar.LargeChange;
                                if (lMax < 0) {
                                    lMax = 0;
                                }
                                if (lPreviousValue == lMax) {
                                    switch (lDocumentTabInfo.GetPageLayout()) {
                                        case PageLayoutEnum.CoverPageAndContinuousPageFlow:
                                        case PageLayoutEnum.ContoinousFacingPageFlow:
                                            break;
                                        default:
                                            if (lDocumentTabInfo.CurrentPageNumber < lDocumentTabInfo.PageCount - 1) {
                                                lDocumentTabInfo.NextPage();
                                            }
                                            break;
                                    }
                                }
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex) {
                PDFUtil.Report.Err(ex);
            }
        }
        
        /// <summary>
        /// Scroll the vertical scroll bar up by the delta
        /// </summary>
        /// <param name="pValue"></param>
        internal void ScrollUp(Int32 pValue) {
            // ScrollUp and ScrollDown move by FormsUtil.GetScrollJump scaled by pValue; PageUp and
            // PageDown move by one LargeChange, the view height.
            if (this.vScrollBar != null) {
                this.ScrollVertical(ScrollEventType.SmallDecrement, this.vScrollBar.Value - FormsUtil.GetScrollJump(this.vScrollBar, pValue));
            }
        }

        /// <summary>
        /// Scroll the vertical scroll bar down by the delta
        /// </summary>
        /// <param name="pValue"></param>
        internal void ScrollDown(Int32 pValue) {
            if (this.vScrollBar != null) {
                this.ScrollVertical(ScrollEventType.SmallIncrement, this.vScrollBar.Value + FormsUtil.GetScrollJump(this.vScrollBar, pValue));
            }
        }

        /// <summary>
        /// Scroll up by one large change. 
        /// </summary>
        internal void PageUp() {
            if (this.vScrollBar != null) {
                this.ScrollVertical(ScrollEventType.LargeDecrement, this.vScrollBar.Value - this.vScrollBar.LargeChange);
            }
        }

        /// <summary>
        /// Scroll down by one large change. 
        /// </summary>
        internal void PageDown() {
            if (this.vScrollBar != null) {
                this.ScrollVertical(ScrollEventType.LargeIncrement, this.vScrollBar.Value + this.vScrollBar.LargeChange);
            }
        }

        /// <summary>
        /// Check whether or note the active document tab can be moved to the right
        /// </summary>
        /// <param name="pTab">The active document tab</param>
        /// <returns>True if the move can happen - false otherwise</returns>
        internal Boolean CanMoveTabRight(ADocumentTab pTab) {
            // True only when the tab is visible, is not the active tab, is not the last visible
            // header, and its right neighbour is not the active tab.
            Int32 lIndex = this.visibleTabs.IndexOf(pTab);
            if (lIndex < 0) {
                return false;
            }
            if (ReferenceEquals(this.ActiveTab, pTab)) {
                return false;
            }
            if (lIndex == this.visibleTabs.Count - 1) {
                return false;
            }
            ADocumentTab lRight = this.visibleTabs[lIndex + 1];
            if (ReferenceEquals(this.ActiveTab, lRight)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Makes this view manager the active one when one of its scroll bars captures the mouse. 
        /// </summary>
        private void scrollBar_MouseCaptureChanged(Object pSender, EventArgs pEventArgs) {
            // Capture changes fire when the user grabs a bar, so this pane becomes the active view
            // manager before it scrolls; errors are reported, not thrown.
            try {
                if (ReferenceEquals(this, this.documentManager.ActiveViewManager)) {
                    return;
                }
                this.documentManager.SetActiveViewManager(this);
            }
            catch (Exception ex) {
                PDFUtil.Report.Err(ex);
            }
        }

        #region EVENT HANDLERS

        /// <summary>
        /// These click handlers pass straight through to the matching redline command and keep no
        /// state.
        /// </summary>
        private void newBlank_Click(Object pSender, EventArgs pEventArgs) {
            this.redline.NewFileBlank();
        }

        private void newWebTab_Click(Object pSender, EventArgs pEventArgs) {
            this.redline.NewWebTab();
        }

        private void newFileCreate_Click(Object pSender, EventArgs pEventArgs) {
            this.redline.NewFileCreate(false /* blankTemplateOnly */);
        }

        private void combinePDFs_Click(Object pSender, EventArgs pEventArgs) {
            this.redline.CombinePDFs();
        }

        private void open_Click(Object pSender, EventArgs pEventArgs) {
            this.redline.Open();
        }

        /// <summary>
        /// Gets whether the flags view is hidden
        /// </summary>
        [field: SuppressMessage("Mirilix.Design", "BB1003", Justification="These are not meant to be public")]
        internal Boolean GetFlagsViewHidden() {
            return this.flagsViewHidden;
        }

        /// <summary>
        /// Sets whether the flags view is hidden
        /// </summary>
        [field: SuppressMessage("Mirilix.Design", "BB1003", Justification="These are not meant to be public")]
        internal void SetFlagsViewHidden(Boolean pHidden) {
            // The flag is stored either way; visibility changes now only while a PDF tab is
            // active, and otherwise the ActiveTab setter applies it when a PDF tab is activated.
            this.flagsViewHidden = pHidden;
            if (this.activeTab is PDFDocumentTab) {
                this.flagsView.Visible = !this.flagsViewHidden;
            }
            this.flagsHeader.UpdateState();
        }

        /// <summary>
        /// Gets the width of the flags view
        /// </summary>
        [field: SuppressMessage("Mirilix.Design", "BB1003", Justification="These are not meant to be public")]
        internal Int32 GetFlagsViewWidth() {
            return this.flagsView.Width;
        }

        /// <summary>
        /// Sets the width of the flags view
        /// </summary>
        [field: SuppressMessage("Mirilix.Design", "BB1003", Justification="These are not meant to be public")]
        internal void SetFlagsViewWidth(Int32 pWidth) {
            // Sets the flags view width directly, with no other layout change.
            this.flagsView.Width = pWidth;
        }

        internal void RefreshFlagsTab()
        {
            // Re-points the flags view at the current active tab, which may be null or a tab
            // without flags.
            flagsView.SetTab(activeTab);
        }

        internal void RefreshFlags() {
            // Asks the flags view to reload its flags for the tab it already shows.
            flagsView.RefreshFlags();
        }
        #endregion
    }
}
