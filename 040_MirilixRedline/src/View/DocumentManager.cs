/*
 * Manages the document area: a tree of SplitContainers under mainFocusControl whose leaves are
 * ViewManager panes, with a nav bar placed at the bottom. That bar is either startNavBar or one of
 * three bars created on first use. SetRedline must run after construction, because it wires the
 * Documents and Redline events that then drive tab opening and closing, progress display,
 * destinations and actions. mViewManagers lists the panes in creation order and mActiveViewManager
 * is the current one; splitting, switching and unsplitting change the control tree and this list
 * together, and tab cycling and unsplitting step to neighbouring list entries with wrap-around.
 * The profile checks on the nav bars and in the Redline profile menu are kept in step with the
 * active profile.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Forms;
using DradeZa.JavaScript;
using DradeZa.OptionalContent;
using DradeZa.Util;

using Mirilix.Redline.Dialogs;
using Mirilix.Redline.Dialogs.Profiles;
using Mirilix.Redline.DockTabs;
using Mirilix.Redline.Support.Preferences;
using Mirilix.Redline.View.DocumentTab;
using Mirilix.Redline.View.DocumentTab.PackageTab;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Redline.View.DocumentTab.WebTab;
using Mirilix.Redline.View.NavBar;

using Mirilix.Utilities.GUI.Support;


namespace Mirilix.Redline.View
{
    /// <summary>
    /// Also exposes its panes as a read-only sequence through Count, the indexer and the
    /// enumerators, all backed by mViewManagers.
    /// </summary>
    public class DocumentManager : UserControl, IRedlineControl, IEnumerable<ViewManager>
    {
        /// <summary>
        /// Taken from the Redline in SetRedline; every event subscription and every Close call goes
        /// through this object, so it is null until SetRedline runs.
        /// </summary>
        private global::DradeZa.Documents mDocuments;
        private global::Mirilix.Redline.Redline mRedline;
        /// <summary>
        /// Re-entry guard shared by DoUnsplit and DoUnsplitEmpty: while it is true, a nested call
        /// to either one returns without doing anything.
        /// </summary>
        private bool mIsUnsplitting;
        private StartPanelDocumentTab mStartPanelDocumentTab;
        /// <summary>
        /// Every pane in creation order. The order matters: GetPreviousViewManager, DoUnsplit and
        /// tab cycling pick neighbours by index and wrap at both ends.
        /// </summary>
        private List<ViewManager> mViewManagers;
        /// <summary>
        /// Set in CreateInitialViewManager and never null after construction; IsSplit and most
        /// split operations read its Parent chain.
        /// </summary>
        private ViewManager mActiveViewManager;
        /// <summary>
        /// True only while Documents_OnDocClose runs, so Redline_OnDocumentTabClosed skips its own
        /// unsplit and start-page handling while tabs are being removed.
        /// </summary>
        private bool mIsClosingDocument;
        /// <summary>
        /// This bar and the next two stay null until their property getters run for the first time;
        /// NavBarSetVisible, RefreshProfileCombo and the Load handler skip them while they are
        /// null.
        /// </summary>
        private global::Mirilix.Redline.View.NavBar.PDFNavBar mPDFNavBar;
        private global::Mirilix.Redline.View.NavBar.PDFPackageNavBar mPDFPackageNavBar;
        private global::Mirilix.Redline.View.NavBar.WebNavBar mWebNavBar;
        private IContainer components;
        private MainFocusControl mainFocusControl;
        private ContextMenuStrip contextMenuStripEmptyArea;
        private ToolStripMenuItem newToolStripMenuItem;
        private ToolStripMenuItem newWebTabToolStripMenuItem;
        private ToolStripMenuItem createPDFToolStripMenuItem;
        private ToolStripMenuItem combinePDFsToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem openToolStripMenuItem;
        private global::Mirilix.Redline.View.NavBar.StartNavBar startNavBar;
        /// <summary>
        /// InitializeComponent must run first, because CreateInitialViewManager adds the pane to
        /// mainFocusControl, and ShowStartPage then hides that pane. mRedline is still null at this
        /// point, so nothing called here may touch it.
        /// </summary>
        public DocumentManager()
        {
            InitializeComponent();
            mViewManagers = new List<ViewManager>();
            CreateInitialViewManager();
            mStartPanelDocumentTab = new StartPanelDocumentTab();
            ShowStartPage();
            mIsUnsplitting = false;
            mIsClosingDocument = false;
            mainFocusControl.BackColor = ColorUtil.BB_COLOR_TABLE.Gray;
            contextMenuStripEmptyArea.Renderer = ColorUtil.BB_RENDERER;
            contextMenuStripEmptyArea.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
        }
        /// <summary>
        /// Creates a pane, makes it the active one and fills mainFocusControl with it. Unlike
        /// SetActiveViewManager, this assigns mActiveViewManager directly, so no Redline
        /// notifications are sent.
        /// </summary>
        public void CreateInitialViewManager() 
        {
            mActiveViewManager = new ViewManager();
            mViewManagers.Add(mActiveViewManager);
            mActiveViewManager.Dock = DockStyle.Fill;
            mainFocusControl.Controls.Add(mActiveViewManager);
        }
        /// <summary>
        /// Must run once after construction and before any document activity. It hands the Redline
        /// to every existing pane and child bar, then subscribes to the Documents and Redline
        /// events.
        /// </summary>
        public void SetRedline(
          global::Mirilix.Redline.Redline pRedline)
        {
            mRedline = pRedline;
            foreach (ViewManager manager in mViewManagers)
            {
                manager.SetRedline(pRedline);
            }
            mainFocusControl.SetRedline(mRedline);
            startNavBar.SetRedline(mRedline);
            mStartPanelDocumentTab.SetRedline(mRedline);
            mDocuments = mRedline.Documents;
            mDocuments.OnDocOpen += Documents_OnDocOpen;
            mDocuments.OnDocClose += Documents_OnDocClose;
            mDocuments.OnDocReactivate += Documents_OnDocReactivate;
            mDocuments.OnDocumentRemoteDetach += Documents_OnDocumentRemoteDetach;
            mDocuments.OnAction += Documents_OnAction;
            mDocuments.OnDestination += Documents_OnDestination;
            mDocuments.OnFormFieldDoFocus += Documents_OnFormFieldDoFocus;
            mDocuments.OnProgressReset += Documents_OnProgressReset;
            mDocuments.OnProgressLoad += Documents_OnProgressLoad;
            mDocuments.OnProgressDraw += Documents_OnProgressDraw;
            mDocuments.OnProgressDocSave += Documents_OnProgressDocSave;
            mDocuments.OnOpenActionWarning += Documents_OnOpenActionWarning;
            mRedline.OnDocumentTabClosed += Redline_OnDocumentTabClosed;
            mRedline.OnDocumentTabSwitch += Redline_OnDocumentTabSwitch;
            mRedline.OnColorUpdate += Redline_OnColorUpdate;
            // The argument is already the active manager, so SetActiveViewManager finds no change
            // and returns false without notifying the Redline.
            SetActiveViewManager(mActiveViewManager);
        }
        /// <summary>
        /// Reapplies theme colours after a colour change: the split tree under mainFocusControl is
        /// recoloured and the empty-area menu text colour is refreshed.
        /// </summary>
        private void Redline_OnColorUpdate()
        {
            SetDocumentManagerColors(mainFocusControl);
            contextMenuStripEmptyArea.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
        }
        /// <summary>
        /// Recurses down the split tree. A panel goes deeper only when its single child is a
        /// SplitContainer, so the walk stops at a panel holding a ViewManager and at any control
        /// with zero or several children.
        /// </summary>
        private void SetDocumentManagerColors(
          Control pControl)
        {
            if (pControl.Controls.Count == 1)
            {
                Control control = pControl.Controls[0];
                if (control is SplitContainer)
                {
                    SplitContainer splitContainer = control as SplitContainer;
                    splitContainer.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
                    SetDocumentManagerColors(splitContainer.Panel1);
                    SetDocumentManagerColors(splitContainer.Panel2);
                }
            }
        }
        /// <summary>
        /// Returns to the start view: the active pane is hidden and startNavBar moves to z-order
        /// position 1, in front of any other nav bars that share its bounds at higher indices.
        /// </summary>
        private void ShowStartPage()
        {
            mActiveViewManager.Visible = false;
            mainFocusControl.Focus();
            // Layout is suspended around the z-order change, and the finally block resumes it even
            // if SetChildIndex throws.
            SuspendLayout();
            try
            {
                Controls.SetChildIndex(startNavBar, 1);
            }
            finally
            {
                ResumeLayout();
            }
        }
        /// <summary>
        /// Copies mainFocusControl's bounds onto the active pane before showing it, because the
        /// pane was hidden while the start page was up.
        /// </summary>
        private void ShowViewManager()
        {
            mActiveViewManager.Location = mainFocusControl.Location;
            mActiveViewManager.Size = mainFocusControl.Size;
            mActiveViewManager.Visible = true;
        }
        /// <summary>
        /// The setter is only called on panes whose value differs, so panes that already match are
        /// not touched.
        /// </summary>
        public void ShowRulers(bool pShow)
        {
            foreach (ViewManager manager in mViewManagers)
            {
                if (manager.ShowRulers != pShow)
                {
                    manager.ShowRulers = pShow;
                }
            }
        }
        public void LoadUserSettings(XmlNode pXmlNode)
        {
        }
        public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
        }
        /// <summary>
        /// Linear search by ID that returns null when no pane matches. The progress handlers below
        /// use that null to ignore events addressed to a pane that no longer exists.
        /// </summary>
        private ViewManager FindViewManager(int pViewManagerId)
        {
            foreach (ViewManager manager in mViewManagers)
            {
                if (manager.ID == pViewManagerId)
                {
                    return manager;
                }
            }
            return null;
        }
        /// <summary>
        /// Adds a tab for a newly opened document to the active pane, making the pane visible first
        /// if the start page was showing. It then may offer to open the layers and properties dock
        /// tabs.
        /// </summary>
        private void Documents_OnDocOpen(
          global::DradeZa.Document pDocument)
        {
            DocumentView documentView = null;
            try
            {
                if (!mActiveViewManager.Visible)
                {
                    ShowViewManager();
                }
                documentView = ActiveViewManager.DocumentView;
                // BeginRefresh and EndRefresh bracket the tab insertion, and the finally block
                // makes sure EndRefresh runs even if adding the tab throws.
                documentView.BeginRefresh();
                // ApplyDefaultZoom is passed to ᐁ before AddDocumentTab runs; it acts only on PDF
                // tabs and uses the zoom preferences.
                ActiveViewManager.ᐁ(
                  new global::Mirilix.Redline.Redline.DocumentTabHandler(ApplyDefaultZoom));
                ActiveViewManager.AddDocumentTab(pDocument);
            }
            finally
            {
                documentView.EndRefresh();
            }
            global::DradeZa.OptionalContent.OCProperties ocProperties = 
              pDocument.DocCatalog.OCProperties;
            DockTabLayers dockTabLayers;
            // A question is shown only when the document's optional-content properties ask for a
            // layer warning and the layers tab is not already shown. The tab opens only if the
            // user answers OK.
            if (ocProperties != null && ocProperties.ShowLayerWarning)
            {
                dockTabLayers = 
                  mRedline.DockContainer.FindDockTab(typeof(DockTabLayers)) as DockTabLayers;
                if (!dockTabLayers.IsShown && 
                  mRedline.ᐨ().ShowDialog(
                  Dialogs.DialogMessage.DialogMessageEnum.Msg, 
                  Mirilix.Redline.Properties.Resources.ᑡ(), "LayerIndicator", 
                  true) == DialogResult.OK)
                {
                    dockTabLayers.ShowTab();
                }
            }
            global::DradeZa.Forms.Signature.DigitalSignature documentCertificationMdp = 
              pDocument.DocCatalog.PermsDocMDP;
            // The same pattern applies to a certification signature: when PermsDocMDP is present
            // and the properties tab is hidden, answering OK shows that tab.
            if (documentCertificationMdp != null)
            {
                DockTabProperties dockTabProperties = 
                  mRedline.DockContainer.FindDockTab(typeof(DockTabProperties)) as DockTabProperties;
                if (!dockTabProperties.IsShown && mRedline.ᐨ().ShowDialog(
                  Dialogs.DialogMessage.DialogMessageEnum.Msg, 
                  Mirilix.Redline.Properties.Resources.ᑟ(), "CertificateIndicator", true) == 
                  DialogResult.OK)
                {
                    dockTabProperties.ShowTab();
                }
            }
        }
        /// <summary>
        /// Removes a closed document from every pane, drops panes left empty and shows the start
        /// page when one empty pane remains. The flag set here stops Redline_OnDocumentTabClosed
        /// from unsplitting in the middle of this work.
        /// </summary>
        private void Documents_OnDocClose(
          global::DradeZa.Document pDocument)
        {
            try
            {
                mIsClosingDocument = true;
                // Iterates over a copy, because DoUnsplitEmpty removes panes from mViewManagers
                // inside the second loop, and changing a List during foreach would throw
                // InvalidOperationException.
                List<ViewManager> viewManagers = new List<ViewManager>(mViewManagers);
                foreach (ViewManager manager in viewManagers)
                {
                    manager.DocumentView.ᐁ(pDocument);
                    manager.RemoveDocumentTab(pDocument);
                }
                // Records whether the active pane was one of the emptied panes. If it was,
                // mActiveViewManager may refer to a pane that has left the list, so the first
                // remaining pane is made active afterwards.
                bool specialCaseClose = false;
                foreach (ViewManager manager in viewManagers)
                {
                    if (manager.DocumentCount == 0)
                    {
                        if (manager == mActiveViewManager)
                        {
                            specialCaseClose = true;
                        }
                        DoUnsplitEmpty(manager);
                    }
                }
                if (specialCaseClose)
                {
                    SetActiveViewManager(mViewManagers[0]);
                }
                // Shows the start page once a single pane remains and its ᐋ() list is empty.
                if (mViewManagers.Count == 1 && mViewManagers[0].ᐋ().Count == 0)
                {
                    ShowStartPage();
                }
                mRedline.ᐴ();
                PDFNavBar.ClearHistory();
            }
            finally
            {
                // The flag is cleared in finally, so an exception during removal does not leave
                // tab-closed handling switched off.
                mIsClosingDocument = false;
            }
        }
        /// <summary>
        /// Reacts to a tab being closed outside a document close. Nothing happens while
        /// mRedline.ᐱ() is true or while Documents_OnDocClose is running; otherwise an empty active
        /// pane is unsplit and the start page is shown when nothing is left.
        /// </summary>
        private void Redline_OnDocumentTabClosed(
          ADocumentTab pDocumentTab)
        {
            if (!mRedline.ᐱ() && !mIsClosingDocument)
            {
                if (mActiveViewManager.DocumentCount == 0)
                {
                    DoUnsplit();
                }
                if (mViewManagers.Count == 1 && mActiveViewManager.ᐋ().Count == 0)
                {
                    ShowStartPage();
                }
                mRedline.ᐴ();
            }
        }
        /// <summary>
        /// Picks the initial zoom of a new PDF tab from the preferences; other tab types are left
        /// alone. Two-page and two-column layouts read DocumentContinuousDisplay and every other
        /// layout reads DocumentSingleDisplay. The value maps 1 to width fit and 2 to actual size;
        /// 0 and any other value give page fit.
        /// </summary>
        private void ApplyDefaultZoom(
          ADocumentTab pDocumentTab)
        {
            DocumentView documentView = ActiveViewManager.DocumentView;
            PDFDocumentTab pDFDocumentTab = 
              pDocumentTab as PDFDocumentTab;
            if (pDFDocumentTab != null)
            {
                switch (pDFDocumentTab.ᐁ().ᐁ())
                {
                    case PageLayoutEnum.TwoPageRight:
                    case PageLayoutEnum.TwoColumnRight:
                    case PageLayoutEnum.TwoColumnLeft:
                    case PageLayoutEnum.TwoPageLeft:
                        switch (DradeZa.PreferenceKeg.DocumentContinuousDisplay)
                        {
                            case 0:
                            default:
                                documentView.ZoomFit(ZoomFitEnu.Page, pDFDocumentTab, false);
                                break;
                            case 1:
                                documentView.ZoomFit(ZoomFitEnu.Width, pDFDocumentTab, false);
                                break;
                            case 2:
                                documentView.ZoomFit(ZoomFitEnu.Actual, pDFDocumentTab, false);
                                break;
                        }
                        break;
                    default:
                        switch (DradeZa.PreferenceKeg.DocumentSingleDisplay)
                        {
                            case 0:
                            default:
                                documentView.ZoomFit(ZoomFitEnu.Page, pDFDocumentTab, false);
                                break;
                            case 1:
                                documentView.ZoomFit(ZoomFitEnu.Width, pDFDocumentTab, false);
                                break;
                            case 2:
                                documentView.ZoomFit(ZoomFitEnu.Actual, pDFDocumentTab, false);
                                break;
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Brings the switched-to tab's nav bar to z-order position 1 so it is shown over the other
        /// bars at the bottom. A tab without a nav bar leaves the bars as they are, and a hidden
        /// pane is shown first.
        /// </summary>
        private void Redline_OnDocumentTabSwitch(
          ADocumentTab pDocumentTab)
        {
            if (!mActiveViewManager.Visible)
            {
                ShowViewManager();
            }
            ANavBar aNavBar = pDocumentTab.NavBar;
            if (aNavBar != null)
            {
                SuspendLayout();
                try
                {
                    Controls.SetChildIndex(aNavBar, 1);
                }
                finally
                {
                    ResumeLayout();
                }
            }
        }
        private void Documents_OnDocReactivate(
          global::DradeZa.Document pDocument)
        {
            ActivateDocument(pDocument);
        }
        /// <summary>
        /// Passes the document's dirty state to ᐁ on every PDF tab, in every pane, that shows the
        /// detached document.
        /// </summary>
        private void Documents_OnDocumentRemoteDetach(
          global::DradeZa.Document pDocument)
        {
            foreach (ViewManager manager in mViewManagers)
            {
                foreach (ADocumentTab documentTab in manager.ᐋ())
                {
                    PDFDocumentTab pDFDocumentTab = 
                      documentTab as PDFDocumentTab;
                    if (pDFDocumentTab != null && 
                      pDFDocumentTab.Document == pDocument)
                    {
                        pDFDocumentTab.ᐁ(
                          pDocument.IsDirty, false);
                    }
                }
            }
        }
        /// <summary>
        /// Returns the first visible document view under a screen point, or null. Each view's
        /// client rectangle is compared with the point converted into that view's client
        /// coordinates.
        /// </summary>
        public DocumentView GetDocumentViewFromPoint(
          Point pScreenPoint)
        {
            foreach (ViewManager manager in mViewManagers)
            {
                DocumentView documentView = manager.DocumentView;
                if (documentView.Visible)
                {
                    Point pt = documentView.PointToClient(pScreenPoint);
                    if (documentView.ClientRectangle.Contains(pt))
                    {
                        return documentView;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Resets progress on every tab in the addressed pane that shows the document, either as a
        /// PDF tab or as a package tab. Unlike the load, draw and save handlers, this one does not
        /// stop at the first match.
        /// </summary>
        private void Documents_OnProgressReset(
          global::DradeZa.Document pDocument, float pRatio, 
          int pViewManagerId)
        {
            ViewManager viewManager = FindViewManager(pViewManagerId);
            if (viewManager == null)
            {
                return;
            }
            foreach (ADocumentTab documentTab in viewManager.ᐋ())
            {
                if (documentTab is PDFDocumentTab)
                {
                    PDFDocumentTab pDFDocumentTab = 
                      documentTab as PDFDocumentTab;
                    if (pDFDocumentTab.Document == pDocument)
                    {
                        documentTab.ResetProgress();
                        // continue skips the package-tab check for a tab that has already been
                        // handled.
                        continue;
                    }
                }
                if (documentTab is PDFPackageTab)
                {
                    PDFPackageTab pDFPackageTab = 
                      documentTab as PDFPackageTab;
                    if (pDFPackageTab.Document == pDocument)
                    {
                        documentTab.ResetProgress();
                    }
                }
            }
        }
        /// <summary>
        /// Shows load progress on the first tab in the addressed pane whose document owns the page.
        /// The ratio becomes a truncated percentage: 0.456 × 100 = 45.6, stored as 45.
        /// </summary>
        private void Documents_OnProgressLoad(
          Page pPage, float pRatio, int pViewManagerId)
        {
            ViewManager viewManager = FindViewManager(pViewManagerId);
            if (viewManager == null)
            {
                return;
            }
            foreach (ADocumentTab documentTab in viewManager.ᐋ())
            {
                if (documentTab is PDFDocumentTab)
                {
                    PDFDocumentTab pDFDocumentTab = 
                      documentTab as PDFDocumentTab;
                    if (pDFDocumentTab.Document == pPage.Doc)
                    {
                        pDFDocumentTab.ProgressMode = 
                          global::Mirilix.Redline.View.DocumentTab.ADocumentTab.ProgressModeEnu.Load;
                        pDFDocumentTab.Progress = (int)(pRatio * 100f);
                        break;
                    }
                    // A PDF tab for another document moves on to the next tab without reaching the
                    // package-tab test below.
                    continue;
                }
                if (documentTab is PDFPackageTab)
                {
                    PDFPackageTab pDFPackageTab = 
                      documentTab as PDFPackageTab;
                    if (pDFPackageTab.Document == pPage.Doc)
                    {
                        pDFPackageTab.ProgressMode = 
                          global::Mirilix.Redline.View.DocumentTab.ADocumentTab.ProgressModeEnu.Load;
                        pDFPackageTab.Progress = (int)(pRatio * 100f);
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Same matching and percentage rule as the load handler, but it sets Draw mode instead of
        /// Load mode.
        /// </summary>
        private void Documents_OnProgressDraw(
          Page pPage, float pRatio, int pViewManagerId)
        {
            ViewManager viewManager = FindViewManager(pViewManagerId);
            if (viewManager == null)
            {
                return;
            }
            foreach (ADocumentTab documentTab in viewManager.ᐋ())
            {
                if (documentTab is PDFDocumentTab)
                {
                    PDFDocumentTab pDFDocumentTab = 
                      documentTab as PDFDocumentTab;
                    if (pDFDocumentTab.Document == pPage.Doc)
                    {
                        pDFDocumentTab.ProgressMode = 
                          global::Mirilix.Redline.View.DocumentTab.ADocumentTab.ProgressModeEnu.Draw;
                        pDFDocumentTab.Progress = (int)(pRatio * 100f);
                        break;
                    }
                    continue;
                }
                if (documentTab is PDFPackageTab)
                {
                    PDFPackageTab pDFPackageTab = 
                      documentTab as PDFPackageTab;
                    if (pDFPackageTab.Document == pPage.Doc)
                    {
                        pDFPackageTab.ProgressMode = 
                          global::Mirilix.Redline.View.DocumentTab.ADocumentTab.ProgressModeEnu.Draw;
                        pDFPackageTab.Progress = (int)(pRatio * 100f);
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Save progress for the first matching tab. After the percentage is set,
        /// Application.DoEvents runs on the control's thread through Invoke, which blocks until it
        /// returns, so queued messages such as repaints of the progress are processed while the
        /// save continues.
        /// </summary>
        private void Documents_OnProgressDocSave(
          global::DradeZa.Document pDocument, float pRatio, 
          int pViewManagerId)
        {
            ViewManager viewManager = FindViewManager(pViewManagerId);
            if (viewManager == null)
            {
                return;
            }
            foreach (ADocumentTab documentTab in viewManager.ᐋ())
            {
                if (documentTab is PDFDocumentTab)
                {
                    PDFDocumentTab pDFDocumentTab = 
                      documentTab as PDFDocumentTab;
                    if (pDFDocumentTab.Document == pDocument)
                    {
                        pDFDocumentTab.ProgressMode = 
                          global::Mirilix.Redline.View.DocumentTab.ADocumentTab.ProgressModeEnu.Save;
                        pDFDocumentTab.Progress = (int)(pRatio * 100f);
                        Invoke(new global::DradeZa.Documents.Handler(Application.DoEvents));
                        break;
                    }
                    continue;
                }
                if (documentTab is PDFPackageTab)
                {
                    PDFPackageTab pDFPackageTab = 
                      documentTab as PDFPackageTab;
                    if (pDFPackageTab.Document == pDocument)
                    {
                        pDFPackageTab.ProgressMode = 
                          global::Mirilix.Redline.View.DocumentTab.ADocumentTab.ProgressModeEnu.Save;
                        pDFPackageTab.Progress = (int)(pRatio * 100f);
                        Invoke(new global::DradeZa.Documents.Handler(Application.DoEvents));
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Two passes: the first returns a PDF tab for the document only if it is that pane's
        /// active tab; the second falls back to the first pane holding any PDF tab for it. Returns
        /// null when no pane shows the document.
        /// </summary>
        internal PDFDocumentTab FindPDFDocumentTabFromAllManagers(
          global::DradeZa.Document pDocument)
        {
            foreach (ViewManager manager in mViewManagers)
            {
                PDFDocumentTab pDFDocumentTab = 
                  manager.GetTab(pDocument) as PDFDocumentTab;
                if (pDFDocumentTab != null && 
                  manager.ActiveTab == pDFDocumentTab)
                {
                    return pDFDocumentTab;
                }
            }
            foreach (ViewManager manager in mViewManagers)
            {
                PDFDocumentTab pDFDocumentTab = 
                  manager.GetTab(pDocument) as PDFDocumentTab;
                if (pDFDocumentTab != null)
                {
                    return pDFDocumentTab;
                }
            }
            return null;
        }
        /// <summary>
        /// Follows a destination in the active pane at the active tab's current scale; nothing
        /// happens when the active tab is not a PDF tab.
        /// </summary>
        private void Documents_OnDestination(global::DradeZa.Actions.Destination pDestination)
        {
            PDFDocumentTab pDFDocumentTab = ActiveViewManager.ActiveTab as PDFDocumentTab;
            if (pDFDocumentTab == null)
            {
                return;
            }
            GoToDestination(pDestination, pDFDocumentTab.ᐁ().Scale);
        }
        private void Documents_OnAction(
          global::DradeZa.Actions.AAction pAction, 
          JavaScriptEvent pJavaScriptEvent, bool pCheckTrust)
        {
            ExecuteAction(pAction, pJavaScriptEvent, pCheckTrust);
        }
        /// <summary>
        /// Moves to a form field's widget: it sets the current page to the widget's page index and
        /// then focuses the widget. This happens only when the field has a widget and that widget
        /// belongs to the document in the active PDF tab.
        /// </summary>
        private void Documents_OnFormFieldDoFocus(
          AcroFormField pAcroFormField)
        {
            AnnotationWidget widget = pAcroFormField.Widget;
            if (widget == null)
            {
                return;
            }
            PDFDocumentTab pDFDocumentTab = 
              ActiveViewManager.ActiveTab as PDFDocumentTab;
            if (pDFDocumentTab == null)
            {
                return;
            }
            if (pDFDocumentTab.Document != widget.Doc)
            {
                return;
            }
            PDFTabInfo pDFTabInfo = pDFDocumentTab.ᐁ();
            pDFTabInfo.CurrentPageNumber = widget.Page.Index;
            pDFTabInfo.SetFocusedAnnotation(widget, false);
        }
        /// <summary>
        /// Asks a yes/no question built from pMessage, with a warning image and the cancel button
        /// focused by default. Only an explicit Yes returns true.
        /// </summary>
        private bool Documents_OnOpenActionWarning(string pMessage)
        {
            DialogQuestion dialogQuestion = new DialogQuestion();
            dialogQuestion.SetupQuestion(
              Mirilix.Redline.Properties.Resources.ᐁᔫ(), 
              string.Format(
              Mirilix.Redline.Properties.Resources.ᐁᖟ(), 
              pMessage), 
              DialogQuestion.DialogQuestionEnum.Yes_No);
            dialogQuestion.Image = 
              Dialog.DialogBoxImageEnu.Warning;
            dialogQuestion.FocusCancel = true;
            return dialogQuestion.ShowDialog(mRedline) == DialogResult.Yes;
        }
        public ContextMenuStrip ContextMenuStripEmptyArea
        {
            get
            {
                return contextMenuStripEmptyArea;
            }
        }
        public StartPanelDocumentTab StartPanelDocumentTab
        {
            get
            {
                return mStartPanelDocumentTab;
            }
        }
        public ViewManager ActiveViewManager
        {
            get
            {
                return mActiveViewManager;
            }
        }
        /// <summary>
        /// Nav bar of the active pane's current tab, or null when that pane has no active tab.
        /// </summary>
        public ANavBar ActiveNavBar
        {
            get
            {
                ADocumentTab aDocumentTab = ActiveViewManager.ActiveTab;
                if (aDocumentTab == null)
                {
                    return null;
                }
                return aDocumentTab.NavBar;
            }
        }
        /// <summary>
        /// Created on first access. It copies startNavBar's location, size and visibility, so it
        /// matches the shared bottom bar state, and it is added to Controls before it is positioned
        /// and its profile checks are applied.
        /// </summary>
        public global::Mirilix.Redline.View.NavBar.PDFNavBar PDFNavBar
        {
            get
            {
                if (mPDFNavBar == null)
                {
                    try
                    {
                        SuspendLayout();
                        mPDFNavBar = new global::Mirilix.Redline.View.NavBar.PDFNavBar();
                        mPDFNavBar.SuspendLayout();
                        mPDFNavBar.Anchor = 
                          AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                        mPDFNavBar.Location = startNavBar.Location;
                        mPDFNavBar.Size = startNavBar.Size;
                        mPDFNavBar.Visible = startNavBar.Visible;
                        mPDFNavBar.SetRedline(mRedline);
                        Controls.Add(mPDFNavBar);
                        mPDFNavBar.ResumeLayout();
                    }
                    finally
                    {
                        ResumeLayout();
                    }
                    PositionNavBar(mPDFNavBar);
                    ((ANavBar)mPDFNavBar).ᐁ();
                    mPDFNavBar.ᐂ();
                    UpdateProfileChecks(mRedline.ᐚ().ᐁ().ActiveProfile, mPDFNavBar);
                    // Colours are applied at creation only when classic mode is on or brightness
                    // is not equal to 0, as tested by CompareFloat; otherwise the bar keeps its
                    // initial colours.
                    bool uiClassicMode = DradeZa.PreferenceKeg.UIClassicMode;
                    double brightness = DradeZa.PreferenceKeg.UIBrightness;
                    if (uiClassicMode || 
                      !PDFUtil.CompareFloat(0f, (float)brightness))
                    {
                        mPDFNavBar.OnColorUpdate();
                    }
                }
                return mPDFNavBar;
            }
        }

        /// <summary>
        /// Same lazy construction as PDFNavBar, for the package bar, including the ᐂ() call and the
        /// conditional colour update.
        /// </summary>
        public global::Mirilix.Redline.View.NavBar.PDFPackageNavBar PDFPackageNavBar
        {
            get
            {
                if (mPDFPackageNavBar == null)
                {
                    try
                    {
                        SuspendLayout();
                        mPDFPackageNavBar = new global::Mirilix.Redline.View.NavBar.PDFPackageNavBar();
                        mPDFPackageNavBar.SuspendLayout();
                        mPDFPackageNavBar.Anchor = 
                          AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                        mPDFPackageNavBar.Location = startNavBar.Location;
                        mPDFPackageNavBar.Size = startNavBar.Size;
                        mPDFPackageNavBar.Visible = startNavBar.Visible;
                        mPDFPackageNavBar.SetRedline(mRedline);
                        Controls.Add(mPDFPackageNavBar);
                        mPDFPackageNavBar.ResumeLayout();
                    }
                    finally
                    {
                        ResumeLayout();
                    }
                    PositionNavBar(mPDFPackageNavBar);
                    ((ANavBar)mPDFPackageNavBar).ᐁ();
                    mPDFPackageNavBar.ᐂ();
                    UpdateProfileChecks(mRedline.ᐚ().ᐁ().ActiveProfile, mPDFPackageNavBar);
                    bool uiClassicMode = DradeZa.PreferenceKeg.UIClassicMode;
                    double brightness = DradeZa.PreferenceKeg.UIBrightness;
                    if (uiClassicMode || 
                      !PDFUtil.CompareFloat(0f, (float)brightness))
                    {
                        mPDFPackageNavBar.OnColorUpdate();
                    }
                }
                return mPDFPackageNavBar;
            }
        }

        /// <summary>
        /// Same lazy construction for the web bar, except that no ᐂ() call is made after
        /// positioning.
        /// </summary>
        public global::Mirilix.Redline.View.NavBar.WebNavBar WebNavBar
        {
            get
            {
                if (mWebNavBar == null)
                {
                    try
                    {
                        SuspendLayout();
                        mWebNavBar = new global::Mirilix.Redline.View.NavBar.WebNavBar();
                        mWebNavBar.SuspendLayout();
                        mWebNavBar.Anchor = AnchorStyles.Bottom | 
                          AnchorStyles.Left | AnchorStyles.Right;
                        mWebNavBar.Location = startNavBar.Location;
                        mWebNavBar.Size = startNavBar.Size;
                        mWebNavBar.Visible = startNavBar.Visible;
                        mWebNavBar.SetRedline(mRedline);
                        Controls.Add(mWebNavBar);
                        mWebNavBar.ResumeLayout();
                    }
                    finally
                    {
                        ResumeLayout();
                    }
                    PositionNavBar(mWebNavBar);
                    ((ANavBar)mWebNavBar).ᐁ();
                    UpdateProfileChecks(mRedline.ᐚ().ᐁ().ActiveProfile, mWebNavBar);
                    bool uiClassicMode = DradeZa.PreferenceKeg.UIClassicMode;
                    double brightness = DradeZa.PreferenceKeg.UIBrightness;
                    if (uiClassicMode || 
                      !PDFUtil.CompareFloat(0f, (float)brightness))
                    {
                        mWebNavBar.OnColorUpdate();
                    }
                }
                return mWebNavBar;
            }
        }

        public global::Mirilix.Redline.View.NavBar.StartNavBar StartNavBar
        {
            get
            {
                return startNavBar;
            }
        }
        /// <summary>
        /// Rebuilds the profile drop-down of the Redline menu item ᓋ. It adds one entry per
        /// profile, tagged with its ProfileItem and checked when active, then a separator and the
        /// save and manage entries. It also calls ᐁ on every existing nav bar and syncs the check
        /// marks on each of them.
        /// </summary>
        public void RefreshProfileCombo()
        {
            if (mPDFNavBar != null)
            {
                ((ANavBar)mPDFNavBar).ᐁ();
            }
            if (mPDFPackageNavBar != null)
            {
                ((ANavBar)mPDFPackageNavBar).ᐁ();
            }
            if (mWebNavBar != null)
            {
                ((ANavBar)mWebNavBar).ᐁ();
            }
            ((ANavBar)startNavBar).ᐁ();
            ToolStripMenuItem toolStripMenuItem = mRedline.ᓋ;
            // The drop-down is cleared first, so repeated calls do not stack duplicate entries.
            toolStripMenuItem.DropDownItems.Clear();
            List<ProfileItem> profiles = mRedline.ᐚ().ᐁ().Profiles;
            ProfileItem activeProfile = mRedline.ᐚ().ᐁ().ActiveProfile;
            foreach (ProfileItem profileItem in profiles)
            {
                ToolStripMenuItem toolStripMenuItem2 = 
                  new ToolStripMenuItem(profileItem.DisplayName);
                toolStripMenuItem2.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
                toolStripMenuItem2.Tag = profileItem;
                toolStripMenuItem2.Click += new EventHandler(ProfileItem_Click);
                if (profileItem == activeProfile)
                {
                    toolStripMenuItem2.Checked = true;
                }
                toolStripMenuItem.DropDownItems.Add(
                  toolStripMenuItem2);
            }
            toolStripMenuItem.DropDownItems.Add(
              new ToolStripSeparator());
            ToolStripMenuItem toolStripMenuItem3 = 
              new ToolStripMenuItem(Mirilix.Redline.Properties.Resources.ᐁᒤ(),  
              Mirilix.Redline.Properties.Resources.ᓡ());

            toolStripMenuItem3.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            toolStripMenuItem3.Click += new EventHandler(SaveProfile_Click);
            toolStripMenuItem.DropDownItems.Add(toolStripMenuItem3);
            ToolStripMenuItem toolStripMenuItem4 = 
              new ToolStripMenuItem(Mirilix.Redline.Properties.Resources.ᙇ(), 
              Mirilix.Redline.Properties.Resources.ᓟ());

            toolStripMenuItem4.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            toolStripMenuItem4.Click += new EventHandler(ManageProfiles_Click);
            toolStripMenuItem.DropDownItems.Add(toolStripMenuItem4);
            // UpdateProfileChecks returns early for a null bar, so lazy bars that have not been
            // created yet are passed safely.
            UpdateProfileChecks(activeProfile, startNavBar);
            UpdateProfileChecks(activeProfile, mPDFNavBar);
            UpdateProfileChecks(activeProfile, mPDFPackageNavBar);
            UpdateProfileChecks(activeProfile, mWebNavBar);
        }
        /// <summary>
        /// Saves the active profile and reports an error that includes the profile name when
        /// Save(true) returns false.
        /// </summary>
        internal void SaveProfile_Click(object pSender, EventArgs pE)
        {
            if (!mRedline.ᐚ().ᐁ().Save(true))
            {
                mRedline.DoErrorMessage(
                  string.Format(
                  Mirilix.Redline.Properties.Resources.ᐁᑙ(), 
                  mRedline.ᐚ().ᐁ().ActiveProfile.ProfileName));
            }
        }
        /// <summary>
        /// Opens the profile manager only when the Redline agrees to switch to its default
        /// interaction mode; otherwise the click is ignored.
        /// </summary>
        internal void ManageProfiles_Click(object pSender, EventArgs pE)
        {
            if (!mRedline.SetDefaultInteractionModeAndClearInputFlags())
            {
                return;
            }
            DialogManageProfiles dialogManageProfiles = 
              new DialogManageProfiles(mRedline);
            dialogManageProfiles.ShowDialog(mRedline);
        }
        /// <summary>
        /// Applies the clicked profile: the check marks on all nav bars and on the ᓋ menu are
        /// updated, then the profile is made active and the active view gets focus.
        /// </summary>
        internal void ProfileItem_Click(object pSender, EventArgs pE)
        {
            ToolStripMenuItem toolStripMenuItem = 
              pSender as ToolStripMenuItem;
            ProfileItem pProfileItem = 
              toolStripMenuItem.Tag as ProfileItem;
            UpdateProfileChecks(pProfileItem, startNavBar);
            UpdateProfileChecks(pProfileItem, mPDFNavBar);
            UpdateProfileChecks(pProfileItem, mPDFPackageNavBar);
            UpdateProfileChecks(pProfileItem, mWebNavBar);
            ToolStripMenuItem toolStripMenuItem2 = mRedline.ᓋ;
            foreach (ToolStripItem toolStripItem in 
              toolStripMenuItem2.DropDown.Items)
            {
                ToolStripMenuItem toolStripMenuItem3 = 
                  toolStripItem as ToolStripMenuItem;
                if (toolStripMenuItem3 != null)
                {
                    // Entries whose Tag is not a ProfileItem, such as the save and manage entries,
                    // compare as null and end up unchecked unless pProfileItem is itself null. The
                    // separator is not a ToolStripMenuItem and is skipped.
                    toolStripMenuItem3.Checked = 
                      (toolStripMenuItem3.Tag as ProfileItem == 
                      pProfileItem);
                }
            }
            mRedline.ᐚ().ᐁ().ActiveProfile = 
              toolStripMenuItem.Tag as ProfileItem;
            mRedline.ᐴ();
            mRedline.ActiveViewManager.DocumentView.Focus();
        }
        /// <summary>
        /// Sets check marks on a bar's profile split button; a null bar or a bar without that
        /// button is ignored.
        /// </summary>
        private void UpdateProfileChecks(ProfileItem pActiveProfile, ANavBar pANavBar)
        {
            if (pANavBar == null)
            {
                return;
            }
            ToolStripSplitButton profileButton = 
              pANavBar.ProfileButton;
            if (profileButton == null)
            {
                return;
            }
            foreach (ToolStripItem toolStripItem in 
              profileButton.DropDown.Items)
            {
                ToolStripMenuItem toolStripMenuItem = 
                  toolStripItem as ToolStripMenuItem;
                if (toolStripMenuItem != null)
                {
                    toolStripMenuItem.Checked = 
                      (toolStripMenuItem.Tag as ProfileItem == 
                      pActiveProfile);
                }
            }
        }
        /// <summary>
        /// Selects the tab before the active one, crossing into the previous pane when the first
        /// tab is active. Example: panes [A, B] with B active on its first tab; index 1 − 1 = 0
        /// selects A, which becomes active on its last tab. From index 0 the search wraps to the
        /// last pane.
        /// </summary>
        internal void SelectPreviousTab()
        {
            ADocumentTab aDocumentTab = mActiveViewManager.ActiveTab;
            List<ADocumentTab> list1 = mActiveViewManager.ᐋ();
            int count = list1.Count;
            // Does nothing when the active pane has no active tab or an empty ᐋ() list.
            if (aDocumentTab != null && count > 0)
            {
                int num = list1.IndexOf(aDocumentTab);
                if (num > 0)
                {
                    mActiveViewManager.ActiveTab = list1[num - 1];
                }
                else
                {
                    int count2 = mViewManagers.Count;
                    int index = mViewManagers.IndexOf(mActiveViewManager);
                    ViewManager viewManager = null;
                    if (index > 0)
                    {
                        viewManager = mViewManagers[index - 1];
                    }
                    else
                    {
                        viewManager = mViewManagers[count2 - 1];
                    }
                    list1 = viewManager.ᐋ();
                    // An empty target pane stops the move, and the active pane stays where it is.
                    if (list1.Count > 0)
                    {
                        SetActiveViewManager(viewManager);
                        viewManager.ActiveTab = 
                          list1[list1.Count - 1];
                    }
                }
            }
        }
        /// <summary>
        /// Mirror of SelectPreviousTab: it steps forward, and past the last tab it moves to the
        /// next pane's first tab, wrapping from the last pane to index 0. Here the tab is set
        /// before the pane is activated, the reverse of the order used above.
        /// </summary>
        internal void SelectNextTab()
        {
            ADocumentTab aDocumentTab = mActiveViewManager.ActiveTab;
            List<ADocumentTab> list1 = mActiveViewManager.ᐋ();
            int count = list1.Count;
            if (aDocumentTab != null && count > 0)
            {
                int num = list1.IndexOf(aDocumentTab);
                if (num < count - 1)
                {
                    mActiveViewManager.ActiveTab = list1[num + 1];
                }
                else
                {
                    int count2 = mViewManagers.Count;
                    int index = mViewManagers.IndexOf(mActiveViewManager);
                    ViewManager viewManager = null;
                    if (index < count2 - 1)
                    {
                        viewManager = mViewManagers[index + 1];
                    }
                    else
                    {
                        viewManager = mViewManagers[0];
                    }
                    list1 = viewManager.ᐋ();
                    if (list1.Count > 0)
                    {
                        viewManager.ActiveTab = list1[0];
                        SetActiveViewManager(viewManager);
                    }
                }
            }
        }
        /// <summary>
        /// Flips the bottom bar visibility, using startNavBar as the record of the current state.
        /// </summary>
        public void NavBarVisibleToggle()
        {
            NavBarSetVisible(!startNavBar.Visible);
        }
        /// <summary>
        /// startNavBar.Visible is the authoritative state, and bars created later copy it. The
        /// document area is resized so that it ends above the bar; for example, with Height 600 and
        /// a bar 30 high, mainFocusControl becomes 570 tall, or 600 when the bar is hidden.
        /// </summary>
        public void NavBarSetVisible(bool pVisible)
        {
            if (pVisible == startNavBar.Visible)
            {
                return;
            }
            if (mPDFNavBar != null)
            {
                mPDFNavBar.Visible = pVisible;
            }
            if (mPDFPackageNavBar != null)
            {
                mPDFPackageNavBar.Visible = pVisible;
            }
            if (mWebNavBar != null)
            {
                mWebNavBar.Visible = pVisible;
            }
            startNavBar.Visible = pVisible;
            if (pVisible)
            {
                mainFocusControl.Height = Height - startNavBar.Height;
                return;
            }
            mainFocusControl.Height = Height;
        }
        /// <summary>
        /// Flips the orientation of the SplitContainer that directly holds the active pane, then
        /// re-centres that splitter. An unsplit view is left unchanged.
        /// </summary>
        public void ToggleSplitOrientation()
        {
            if (!IsSplit)
            {
                return;
            }
            SplitContainer splitContainer = 
              mActiveViewManager.Parent.Parent as SplitContainer;
            if (splitContainer == null)
            {
                return;
            }
            switch (splitContainer.Orientation)
            {
                case Orientation.Horizontal:
                    splitContainer.Orientation = Orientation.Vertical;
                    break;
                case Orientation.Vertical:
                    splitContainer.Orientation = Orientation.Horizontal;
                    break;
            }
            BalanceSplitSingle(mActiveViewManager);
        }
        /// <summary>
        /// Collapses every split, then, when both documents have PDF tabs in the remaining pane,
        /// shows them in two panes and turns on view synchronisation. Returns false, with the
        /// layout already unsplit, when either tab is missing.
        /// </summary>
        public bool ShowSideBySide(
          global::DradeZa.Document pDocument1, global::DradeZa.Document pDocument2)
        {
            while (IsSplit)
            {
                DoUnsplit();
            }
            PDFDocumentTab pDFDocumentTab1 = 
              mActiveViewManager.GetTab(pDocument1) as PDFDocumentTab;
            PDFDocumentTab pDFDocumentTab2 = 
              mActiveViewManager.GetTab(pDocument2) as PDFDocumentTab;
            if (pDFDocumentTab1 == null || pDFDocumentTab2 == null)
            {
                return false;
            }
            // Activating pDocument1 and then pDocument2 leaves the second as the active tab, which
            // Switch then moves into the other pane.
            mActiveViewManager.ActiveTab = pDFDocumentTab1;
            mActiveViewManager.ActiveTab = pDFDocumentTab2;
            Switch();
            DradeZa.PreferenceKeg.SynchronizeViews = true;
            mRedline.ᐴ();
            return true;
        }
        /// <summary>
        /// Splits the active pane in two: the current pane moves into Panel1 and a new pane in
        /// Panel2 becomes active. The split is refused when CanDoSplit fails or when the parent is
        /// too small.
        /// </summary>
        public void DoSplit(Orientation pOrientation)
        {
            if (!CanDoSplit())
            {
                return;
            }
            ADocumentTab aDocumentTab = mActiveViewManager.ActiveTab;
            if (aDocumentTab == null)
            {
                return;
            }
            if (!aDocumentTab.CanSplit)
            {
                return;
            }
            try
            {
                // ᐈ() is paired with ᐉ() in the finally block, so every exit, including the
                // size-check returns, also runs ᐉ().
                mRedline.ᐈ();
                Control parent = mActiveViewManager.Parent;
                switch (pOrientation)
                {
                    case Orientation.Horizontal:
                        // A horizontal split needs parent height above 2 × 128 plus num. num
                        // includes startNavBar's height only when the parent is mainFocusControl.
                        // Example: a bar 30 high and ᐇ() returning 20 give 306, so a parent 306
                        // pixels tall is refused and one 307 tall is split.
                        int num = (parent == mainFocusControl ? startNavBar.Height : 0) + mActiveViewManager.ᐇ();
                        if (parent.Height <= 128 * 2 + num)
                        {
                            mRedline.DoErrorMessage(
                              Mirilix.Redline.Properties.Resources.ᑓ());
                            return;
                        }
                        break;
                    case Orientation.Vertical:
                        // A vertical split only needs parent width above 256.
                        if (parent.Width <= 128 * 2)
                        {
                            mRedline.DoErrorMessage(
                              Mirilix.Redline.Properties.Resources.ᑓ());
                            return;
                        }
                        break;
                }
                SplitContainer splitContainer = new SplitContainer();
                splitContainer.Dock = DockStyle.Fill;
                splitContainer.Orientation = pOrientation;
                splitContainer.BorderStyle = BorderStyle.None;
                splitContainer.SplitterWidth = 7;
                splitContainer.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
                SplitContainer splitContainer2 = splitContainer;
                // The SplitContainer goes into the old parent before the pane is moved into
                // Panel1, so the parent is never left without a child.
                parent.Controls.Add(splitContainer2);
                parent.Controls.Remove(mActiveViewManager);
                splitContainer2.Panel1.Controls.Add(mActiveViewManager);
                ViewManager viewManager = new ViewManager();
                viewManager.Dock = DockStyle.Fill;
                viewManager.SetRedline(mRedline);
                // The new pane is appended to the end of mViewManagers, so the pane that was
                // active comes just before it in list order.
                mViewManagers.Add(viewManager);
                splitContainer2.Panel2.Controls.Add(viewManager);
                // The new pane receives the split tab through ᐁ, and values from the original
                // pane's ᐕ() and ᐖ() through ᐃ and ᐅ, before it becomes active.
                viewManager.ᐁ(aDocumentTab);
                viewManager.ᐃ(mActiveViewManager.ᐕ());
                viewManager.ᐅ(mActiveViewManager.ᐖ());
                SetActiveViewManager(viewManager);
                viewManager.ᐆ();
                // Centres the new splitter once both panes are in place.
                BalanceSplitSingle(mActiveViewManager);
                PDFNavBar.ClearHistory();
            }
            finally
            {
                mRedline.ᐉ();
            }
        }
        /// <summary>
        /// Merges the active pane into the pane just before it in mViewManagers, wrapping from
        /// index 0 to the last pane. The split container is then replaced by the contents of its
        /// other panel. Does nothing when not split, when an unsplit is already in progress, or
        /// when the expected parents are missing.
        /// </summary>
        public void DoUnsplit()
        {
            if (!IsSplit)
            {
                return;
            }
            if (mIsUnsplitting)
            {
                return;
            }
            try
            {
                mIsUnsplitting = true;
                mRedline.ᐈ();
                SplitContainer splitContainer = 
                  mActiveViewManager.Parent.Parent as SplitContainer;
                if (splitContainer == null)
                {
                    return;
                }
                Panel panel = null;
                if (mActiveViewManager.Parent == splitContainer.Panel1)
                {
                    panel = splitContainer.Panel2;
                }
                else
                {
                    panel = splitContainer.Panel1;
                }
                Control parent = splitContainer.Parent;
                if (parent == null)
                {
                    return;
                }
                // The sibling panel's controls are copied to a list first, because removing the
                // split container and re-adding those controls changes the collections being read.
                List<Control> list1 = new List<Control>();
                foreach (Control control in panel.Controls)
                {
                    list1.Add(control);
                }
                // The sibling's contents take the split container's place in the grandparent,
                // which collapses one level of the tree.
                parent.Controls.Remove(splitContainer);
                parent.Controls.AddRange(list1.ToArray());
                int num3 = mViewManagers.IndexOf(mActiveViewManager);
                int num4 = num3 - 1;
                if (num4 < 0)
                {
                    num4 = mViewManagers.Count - 1;
                }
                ViewManager viewManager1 = mViewManagers[num4];
                List<ADocumentTab> list2 = 
                  new List<ADocumentTab>(viewManager1.ᐋ());
                List<ADocumentTab> list3 = 
                  new List<ADocumentTab>(mActiveViewManager.ᐋ());
                // Chooses the tab to show afterwards. By default it is the target pane's own
                // active tab; if the leaving pane's active tab is a PDF tab whose document the
                // target already shows, the target's tab for that document is used instead.
                ADocumentTab aDocumentTab1 = mActiveViewManager.ActiveTab;
                ADocumentTab aDocumentTab2 = viewManager1.ActiveTab;
                PDFDocumentTab pDFDocumentTab1 = 
                  aDocumentTab1 as PDFDocumentTab;
                if (pDFDocumentTab1 != null)
                {
                    foreach (ADocumentTab current in list2)
                    {
                        PDFDocumentTab pDFDocumentTab2 = 
                          current as PDFDocumentTab;
                        if (pDFDocumentTab2 != null && 
                          pDFDocumentTab2.Document == pDFDocumentTab1.Document)
                        {
                            aDocumentTab2 = pDFDocumentTab2;
                            break;
                        }
                    }
                }
                ViewManager viewManager2 = mActiveViewManager;
                viewManager2.ᐂ(false);
                // Each tab of the leaving pane moves across unless the target already has a PDF
                // tab for the same document, in which case the duplicate is cleaned up instead of
                // moved. If the moved tab was the active one, it stays active after the merge.
                foreach (ADocumentTab item in list3)
                {
                    PDFDocumentTab pDFDocumentTab2 = 
                      item as PDFDocumentTab;
                    bool flag = false;
                    if (pDFDocumentTab2 != null)
                    {
                        foreach (ADocumentTab aDocumentTab3 in list2)
                        {
                            PDFDocumentTab pDFDocumentTab3 = 
                              aDocumentTab3 as PDFDocumentTab;
                            if (pDFDocumentTab3 != null && 
                              pDFDocumentTab2.Document == 
                              pDFDocumentTab3.Document)
                            {
                                flag = true;
                                break;
                            }
                        }
                    }
                    if (!flag)
                    {
                        viewManager1.ᐂ(item, false);
                        if (item == aDocumentTab1)
                        {
                            aDocumentTab2 = item;
                        }
                    }
                    else
                    {
                        item.Cleanup();
                    }
                }
                // The target becomes active before the old pane leaves the list, because
                // SetActiveViewManager reads the previous active pane.
                SetActiveViewManager(viewManager1);
                mViewManagers.Remove(viewManager2);
                viewManager1.ActiveTab = aDocumentTab2;
                mActiveViewManager.DocumentView.Focus();
                PDFNavBar.ClearHistory();
            }
            finally
            {
                mRedline.ᐉ();
                // The re-entry flag is cleared in finally so that a failed unsplit does not block
                // later ones.
                mIsUnsplitting = false;
            }
        }
        /// <summary>
        /// Removes an empty pane that is not necessarily the active one, by lifting the contents of
        /// its sibling panel into the split container's parent. A pane that still has documents, an
        /// unsplit view and a nested call are all ignored. The active pane is not reassigned here;
        /// Documents_OnDocClose does that.
        /// </summary>
        public void DoUnsplitEmpty(ViewManager pViewManager)
        {
            if (pViewManager.DocumentCount > 0)
            {
                return;
            }
            if (!IsSplit)
            {
                return;
            }
            if (mIsUnsplitting)
            {
                return;
            }
            try
            {
                mIsUnsplitting = true;
                mRedline.ᐈ();
                SplitContainer splitContainer = 
                  pViewManager.Parent.Parent as SplitContainer;
                if (splitContainer == null)
                {
                    return;
                }
                Panel panel = null;
                if (pViewManager.Parent == splitContainer.Panel1)
                {
                    panel = splitContainer.Panel2;
                }
                else
                {
                    panel = splitContainer.Panel1;
                }
                Control parent = splitContainer.Parent;
                if (parent == null)
                {
                    return;
                }
                List<Control> list = new List<Control>();
                foreach (Control control in panel.Controls)
                {
                    list.Add(control);
                }
                parent.Controls.Remove(splitContainer);
                parent.Controls.AddRange(list.ToArray());
                // The pane leaves the list only after the control tree has been rebuilt; if it was
                // active, the caller must pick a new active pane.
                mViewManagers.Remove(pViewManager);
            }
            finally
            {
                mRedline.ᐉ();
                mIsUnsplitting = false;
            }
        }
        /// <summary>
        /// Sets the splitter around a pane to half of the two panels' total size. Example: panels
        /// 301 and 300 high give 601, which is odd; when the container sits directly in
        /// mainFocusControl, the control grows by one to 602 and the splitter lands at 301. An odd
        /// total in a nested container is simply halved with truncation.
        /// </summary>
        public void BalanceSplitSingle(ViewManager pViewManager)
        {
            if (!IsSplit)
            {
                return;
            }
            SplitContainer splitContainer = 
              pViewManager.Parent.Parent as SplitContainer;
            if (splitContainer == null)
            {
                return;
            }
            bool flag = splitContainer.Parent == mainFocusControl;
            int num = 0;
            switch (splitContainer.Orientation)
            {
                case Orientation.Horizontal:
                    num = splitContainer.Panel1.Height + 
                      splitContainer.Panel2.Height;
                    if (flag && num % 2 == 1)
                    {
                        Height++;
                        num++;
                    }
                    break;
                case Orientation.Vertical:
                    num = splitContainer.Panel1.Width + 
                      splitContainer.Panel2.Width;
                    if (flag && num % 2 == 1)
                    {
                        Width++;
                        num++;
                    }
                    break;
            }
            splitContainer.SplitterDistance = num / 2;
        }
        /// <summary>
        /// Re-proportions every splitter in the tree by the number of panes on each side, starting
        /// from mainFocusControl; an unsplit view is left alone.
        /// </summary>
        public void BalanceSplit()
        {
            if (!IsSplit)
            {
                return;
            }
            int pLevel = 0;
            BalanceSplitRecursive(mainFocusControl, ref pLevel);
        }
        /// <summary>
        /// pLevel is passed by reference and counts every single-child control visited across the
        /// whole walk, so only the first container reached sees level 1 and may grow the control to
        /// make an odd total even. Each splitter gets its share: one pane against a nested pair
        /// gives 1/3, so a 600-pixel total puts the splitter at 200. Panes reached at the leaves
        /// are zoomed to page fit.
        /// </summary>
        private void BalanceSplitRecursive(Control pControl, ref int pLevel)
        {
            if (pControl.Controls.Count == 1)
            {
                pLevel++;
                Control control = pControl.Controls[0];
                if (control is SplitContainer)
                {
                    SplitContainer splitContainer = control as SplitContainer;
                    int num = CountViewManagers(splitContainer.Panel1);
                    int num2 = CountViewManagers(splitContainer.Panel2);
                    float num3 = num / (float)(num + num2);
                    int num4 = 0;
                    switch (splitContainer.Orientation)
                    {
                        case Orientation.Horizontal:
                            num4 = splitContainer.Panel1.Height + 
                              splitContainer.Panel2.Height;
                            if (pLevel == 1 && num4 % 2 == 1)
                            {
                                Height++;
                                num4++;
                            }
                            break;
                        case Orientation.Vertical:
                            num4 = splitContainer.Panel1.Width + 
                              splitContainer.Panel2.Width;
                            if (pLevel == 1 && num4 % 2 == 1)
                            {
                                Width++;
                                num4++;
                            }
                            break;
                    }
                    splitContainer.SplitterDistance = (int)(num4 * num3);
                    BalanceSplitRecursive(splitContainer.Panel1, ref pLevel);
                    BalanceSplitRecursive(splitContainer.Panel2, ref pLevel);
                    return;
                }
                if (control is ViewManager)
                {
                    ViewManager viewManager = control as ViewManager;
                    viewManager.DocumentView.ZoomFit(ZoomFitEnu.Page);
                }
            }
        }
        /// <summary>
        /// Counts the ViewManager leaves under a panel. A panel that does not hold exactly one
        /// child counts as 0.
        /// </summary>
        private int CountViewManagers(Panel pPanel)
        {
            int num = 0;
            if (pPanel.Controls.Count == 1)
            {
                Control control = pPanel.Controls[0];
                if (control is ViewManager)
                {
                    num++;
                }
                else if (control is SplitContainer)
                {
                    SplitContainer splitContainer = control as SplitContainer;
                    num += CountViewManagers(splitContainer.Panel1);
                    num += CountViewManagers(splitContainer.Panel2);
                }
            }
            return num;
        }
        /// <summary>
        /// Moves the active tab into the previous pane. When the view is not split, a vertical
        /// split is created first with an empty new pane; since that pane is last in the list, it
        /// is the one that precedes the original pane at index 0, so the tab lands there. When the
        /// active pane's ᐋ() list holds exactly one entry, the panes are merged instead.
        /// </summary>
        public void Switch()
        {
            if (!CanSwitch())
            {
                return;
            }
            bool flag = false;
            if (!IsSplit)
            {
                Control parent = mActiveViewManager.Parent;
                SplitContainer splitContainer = new SplitContainer();
                splitContainer.Dock = DockStyle.Fill;
                splitContainer.Orientation = Orientation.Vertical;
                splitContainer.BorderStyle = BorderStyle.None;
                splitContainer.SplitterWidth = 7;
                splitContainer.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
                SplitContainer splitContainer2 = splitContainer;
                parent.Controls.Add(splitContainer2);
                parent.Controls.Remove(mActiveViewManager);
                splitContainer2.Panel1.Controls.Add(mActiveViewManager);
                // Unlike DoSplit, the new pane does not become active here; it only receives the
                // ᐕ() and ᐖ() values from the current pane.
                ViewManager viewManager = new ViewManager();
                viewManager.Dock = DockStyle.Fill;
                viewManager.SetRedline(mRedline);
                mViewManagers.Add(viewManager);
                splitContainer2.Panel2.Controls.Add(viewManager);
                viewManager.ᐃ(mActiveViewManager.ᐕ());
                viewManager.ᐅ(mActiveViewManager.ᐖ());
                flag = true;
            }
            if (ActiveViewManager.ᐋ().Count == 1)
            {
                DoUnsplit();
            }
            else
            {
                ViewManager viewManager = GetPreviousViewManager();
                ADocumentTab aDocumentTab = mActiveViewManager.ActiveTab;
                // The tab is taken from the current pane with ᐁ, the previous pane becomes active,
                // and the tab is added there with ᐂ, in that order.
                ActiveViewManager.ᐁ(aDocumentTab, true, false);
                SetActiveViewManager(viewManager);
                ActiveViewManager.ᐂ(aDocumentTab, true);
            }
            // Balancing, clearing the history and focusing happen only when this call created the
            // split.
            if (flag)
            {
                BalanceSplit();
                PDFNavBar.ClearHistory();
                mActiveViewManager.ᐆ();
                mActiveViewManager.DocumentView.Focus();
            }
        }
        /// <summary>
        /// Neighbour before the active pane in list order, wrapping to the last entry; null when
        /// the view is not split.
        /// </summary>
        private ViewManager GetPreviousViewManager()
        {
            if (!IsSplit)
            {
                return null;
            }
            int index = mViewManagers.IndexOf(mActiveViewManager);
            index--;
            if (index < 0)
            {
                index = mViewManagers.Count - 1;
            }
            return mViewManagers[index];
        }
        /// <summary>
        /// A pane that sits in a split lives in a SplitContainer panel, so its grandparent is the
        /// container. An unsplit pane sits directly in mainFocusControl, whose parent is this
        /// control.
        /// </summary>
        public bool IsSplit
        {
            get
            {
                Control parent = mActiveViewManager.Parent.Parent;
                if (parent is SplitContainer)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Activates the pane that ᐆ() returns for the tab, passes pInfo to the tab's ᐂ, makes the
        /// tab active in that pane, and then passes the pane to mRedline.ᐃ, in that order.
        /// </summary>
        internal void ActivateTabInfo(PDFTabInfo pInfo)
        {
            PDFDocumentTab pDFDocumentTab = pInfo.ᐁ();
            SetActiveViewManager(pDFDocumentTab.ᐆ());
            pDFDocumentTab.ᐂ(pInfo);
            pDFDocumentTab.ᐆ().ActiveTab = pDFDocumentTab;
            mRedline.ᐃ(pDFDocumentTab.ᐆ());
        }
        /// <summary>
        /// When a split view shows the document in more than one pane, only the active pane's PDF
        /// tab is removed and the document stays open, with the pane unsplit if it becomes empty.
        /// Otherwise the document is closed through Documents after CheckClosingFiles agrees.
        /// </summary>
        public void Close(global::DradeZa.Document pDocument)
        {
            if (IsSplit && GetOpenViewCount(pDocument) > 1)
            {
                PDFDocumentTab pDFDocumentTab = 
                  mActiveViewManager.GetTab(pDocument) as PDFDocumentTab;
                if (pDFDocumentTab != null)
                {
                    PDFNavBar.ᐁ(mActiveViewManager, pDFDocumentTab.ᐁ());
                    mActiveViewManager.RemoveDocumentTab(pDocument);
                    if (mActiveViewManager.DocumentCount == 0)
                    {
                        DoUnsplit();
                    }
                    return;
                }
            }
            if (mRedline.CheckClosingFiles(false, new List<global::DradeZa.Document> { pDocument }))
            {
                mDocuments.Close(pDocument, false);
            }
        }
        /// <summary>
        /// Number of panes that have a tab for the document, from 0 up to the pane count.
        /// </summary>
        public int GetOpenViewCount(global::DradeZa.Document pDocument)
        {
            int num = 0;
            foreach (ViewManager manager in mViewManagers)
            {
                if (manager.GetTab(pDocument) != null)
                {
                    num++;
                }
            }
            return num;
        }
        /// <summary>
        /// PDF and package tabs are closed by their document, so the Close(Document) rules apply to
        /// them. Any other tab is removed only when it is in the active pane, and a split pane left
        /// empty is merged away.
        /// </summary>
        public void Close(ADocumentTab pDocumentTab)
        {
            if (pDocumentTab is PDFDocumentTab)
            {
                PDFDocumentTab pDFDocumentTab = 
                  pDocumentTab as PDFDocumentTab;
                Close(pDFDocumentTab.Document);
                return;
            }
            if (pDocumentTab is PDFPackageTab)
            {
                PDFPackageTab packageTab = 
                  pDocumentTab as PDFPackageTab;
                Close(packageTab.Document);
                return;
            }
            if (ActiveViewManager.ᐋ().Contains(pDocumentTab))
            {
                ActiveViewManager.RemoveDocumentTab(pDocumentTab);
                if (IsSplit && ActiveViewManager.DocumentCount == 0)
                {
                    DoUnsplit();
                }
            }
        }
        /// <summary>
        /// Collapses all splits first, so every tab ends up in a single pane, then closes a
        /// snapshot array, because each Close changes the pane's list.
        /// </summary>
        internal void CloseAll()
        {
            while (IsSplit)
            {
                DoUnsplit();
            }
            ADocumentTab[] array = ActiveViewManager.ᐋ().ToArray();
            foreach (ADocumentTab documentTab in array)
            {
                Close(documentTab);
            }
        }
        /// <summary>
        /// Returns true only when the active pane actually changes. Before the switch, the Redline
        /// is told about the outgoing pane; the old and new active tabs are then invalidated and
        /// the new tab gets focus. After the switch, the Redline is told about the tab change, the
        /// new pane and its tab.
        /// </summary>
        internal bool SetActiveViewManager(ViewManager pViewManager)
        {
            bool flag = false;
            ViewManager viewManager = mActiveViewManager;
            if (pViewManager != mActiveViewManager)
            {
                flag = true;
                if (mActiveViewManager != null)
                {
                    mRedline.ᐁ(mActiveViewManager);
                }
                ViewManager viewManager2 = mActiveViewManager;
                mActiveViewManager = pViewManager;
                if (viewManager2.ActiveTab != null)
                {
                    viewManager2.ActiveTab.Invalidate();
                }
                ADocumentTab aDocumentTab = mActiveViewManager.ActiveTab;
                if (aDocumentTab != null)
                {
                    aDocumentTab.Invalidate();
                    aDocumentTab.DoFocus();
                }
            }
            if (flag)
            {
                if (viewManager != null && viewManager.ActiveTab != null)
                {
                    mRedline.ᐁ(viewManager.ActiveTab, mActiveViewManager.ActiveTab);
                }
                mRedline.ᐂ(mActiveViewManager);
                if (mActiveViewManager.ActiveTab != null)
                {
                    mRedline.ᐂ(mActiveViewManager.ActiveTab);
                }
            }
            return flag;
        }
        internal void ActivateDocument(global::DradeZa.Document pDocument)
        {
            ActivateDocument(pDocument, true);
        }
        /// <summary>
        /// Activates the first tab, in pane order, that shows the document as a PDF or package tab;
        /// a null document or no match changes nothing. When pResetScroll is false, the pane's
        /// ᐁ(true) is called before the tab is activated.
        /// </summary>
        internal void ActivateDocument(global::DradeZa.Document pDocument, bool pResetScroll)
        {
            if (pDocument == null)
            {
                return;
            }
            foreach (ViewManager manager in mViewManagers)
            {
                foreach (ADocumentTab documentTab in manager.ᐋ())
                {
                    if (documentTab is PDFDocumentTab)
                    {
                        PDFDocumentTab pDFDocumentTab = 
                          documentTab as PDFDocumentTab;
                        if (pDFDocumentTab.Document != pDocument)
                        {
                            continue;
                        }
                        if (!pResetScroll)
                        {
                            manager.ᐁ(true);
                        }
                        manager.ActiveTab = pDFDocumentTab;
                        return;
                    }
                    if (documentTab is PDFPackageTab)
                    {
                        PDFPackageTab pDFPackageTab = 
                          documentTab as PDFPackageTab;
                        if (pDFPackageTab.Document == pDocument)
                        {
                            if (!pResetScroll)
                            {
                                manager.ᐁ(true);
                            }
                            manager.ActiveTab = pDFPackageTab;
                            return;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Switching is refused when a single pane holds at most one entry in its ᐋ() list. It is
        /// also refused when the active tab is a PDF tab and the previous pane already has a PDF
        /// tab for the same document. When the view is not split, only the first rule applies.
        /// </summary>
        internal bool CanSwitch()
        {
            if (mViewManagers.Count == 1 && mViewManagers[0].ᐋ().Count <= 1)
            {
                return false;
            }
            ViewManager viewManager = GetPreviousViewManager();
            if (viewManager != null)
            {
                PDFDocumentTab pDFDocumentTab = 
                  mActiveViewManager.ActiveTab as PDFDocumentTab;
                if (pDFDocumentTab != null)
                {
                    List<ADocumentTab> list = viewManager.ᐋ();
                    foreach (ADocumentTab aDocumentTab in list)
                    {
                        PDFDocumentTab pDFDocumentTab2 = 
                          aDocumentTab as PDFDocumentTab;
                        if (pDFDocumentTab2 != null && 
                          pDFDocumentTab2.Document == pDFDocumentTab.Document)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Allows at most 16 panes, and requires an active tab that reports CanSplit.
        /// </summary>
        internal bool CanDoSplit()
        {
            if (mViewManagers.Count >= 16)
            {
                return false;
            }
            ADocumentTab aDocumentTab = mActiveViewManager.ActiveTab;
            if (aDocumentTab == null)
            {
                return false;
            }
            if (!aDocumentTab.CanSplit)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Propagates the driving view's PDF tab state to the active PDF tab of every other pane,
        /// which is then refreshed with ᐂ(false). This runs only when the view is split,
        /// SynchronizeViews is on and the view's ᐇ() is the Redline's active pane, so only the
        /// active pane drives the others.
        /// </summary>
        internal void SynchronizeViews(DocumentView pDocumentView)
        {
            if (!IsSplit || !DradeZa.PreferenceKeg.SynchronizeViews)
            {
                return;
            }
            PDFDocumentTab pDFDocumentTab = 
              pDocumentView.DocumentTab as PDFDocumentTab;
            if (pDFDocumentTab == null)
            {
                return;
            }
            if (pDocumentView.ᐇ() != mRedline.ActiveViewManager)
            {
                return;
            }
            PDFTabInfo pDFTabInfo = pDFDocumentTab.ᐁ();
            foreach (ViewManager manager in mViewManagers)
            {
                if (manager.DocumentView == pDocumentView)
                {
                    continue;
                }
                pDFDocumentTab = manager.ActiveTab as PDFDocumentTab;
                if (pDFDocumentTab != null)
                {
                    pDFDocumentTab.ᐁ().ᐁ(pDFTabInfo);
                    manager.DocumentView.ᐂ(false);
                }
            }
        }
        internal void GoToDestination(global::DradeZa.Actions.Destination pDestination, float pTabScale)
        {
            if (pDestination == null)
            {
                return;
            }
            PDFDocumentTab pDFDocumentTab = 
              ActiveViewManager.ActiveTab as PDFDocumentTab;
            if (pDFDocumentTab == null)
            {
                return;
            }
            PDFTabInfo pDFTabInfo = pDFDocumentTab.ᐁ();
            // The page move and zoom apply only when the destination page belongs to the active
            // tab's document; NextAction below still runs when the documents differ.
            if (pDestination != null && pDestination.Page != null && 
              pDFTabInfo.Document == pDestination.Page.Doc)
            {
                switch (pDestination.DesintationType)
                {
                    case global::DradeZa.Actions.Destination.DestinationTypeEnu.Fit:
                    case global::DradeZa.Actions.Destination.DestinationTypeEnu.FitB:
                        pDFTabInfo.SetPage(pDestination.Page.Index, false);
                        ActiveViewManager.DocumentView.ZoomFit(ZoomFitEnu.Page);
                        break;
                    case global::DradeZa.Actions.Destination.DestinationTypeEnu.FitH:
                    case global::DradeZa.Actions.Destination.DestinationTypeEnu.FitBH:
                        pDFTabInfo.SetPage(pDestination.Page.Index, false);
                        ActiveViewManager.DocumentView.ZoomFit(
                          ZoomFitEnu.Width);
                        break;
                    case global::DradeZa.Actions.Destination.DestinationTypeEnu.FitR:
                        pDFTabInfo.SetPage(pDestination.Page.Index, false);
                        float[] @params = pDestination.Params;
                        // FitR parameters are left, bottom, right, top in PDF space. Example: 100,
                        // 200, 300, 500 give a rectangle at (100, 200) that is 200 wide and 300
                        // high, which is converted to screen space before zooming.
                        RectangleF pPDFRectangle = new RectangleF(@params[0], @params[1], @params[2]
                          - @params[0], @params[3] - @params[1]);
                        RectangleF rectangleF = 
                          ActiveViewManager.DocumentView.PDFToScreen(pPDFRectangle);
                        ActiveViewManager.DocumentView.ZoomToRectangle(
                          rectangleF);
                        break;
                    case global::DradeZa.Actions.Destination.DestinationTypeEnu.FitV:
                    case global::DradeZa.Actions.Destination.DestinationTypeEnu.FitBV:
                        pDFTabInfo.SetPage(pDestination.Page.Index, false);
                        ActiveViewManager.DocumentView.ZoomFit(
                          ZoomFitEnu.Height);
                        break;
                    case global::DradeZa.Actions.Destination.DestinationTypeEnu.XYZ:
                        float[] params2 = pDestination.Params;
                        PointF pScreenPoint = 
                          new PointF(params2[0], params2[1]);
                        float num = params2[2];
                        RectangleF cropBox = pDestination.Page.CropBox;
                        // An XYZ target at the crop box's left-bottom corner with zoom 1 is shown
                        // at actual size.
                        if (PDFUtil.CompareFloat(cropBox.Left, pScreenPoint.X) 
                          && PDFUtil.CompareFloat(cropBox.Bottom, pScreenPoint.Y) && 
                          PDFUtil.CompareFloat(num, 1f))
                        {
                            pDFTabInfo.SetPage(pDestination.Page.Index, false);
                            ActiveViewManager.DocumentView.ZoomFit(
                              ZoomFitEnu.Actual);
                            break;
                        }
                        // At that same corner with zoom 0 or −1, the page is set using the
                        // caller's pTabScale, so the current magnification is kept.
                        if (PDFUtil.CompareFloat(cropBox.Left, pScreenPoint.X) 
                          && PDFUtil.CompareFloat(cropBox.Bottom, pScreenPoint.Y) && 
                          (PDFUtil.CompareFloat(num, 0f) || 
                          PDFUtil.CompareFloat(num, -1f)))
                        {
                            pDFTabInfo.SetPage(pDestination.Page.Index, pScreenPoint, true, 
                              pTabScale, true);
                        }
                        else
                        {
                            pDFTabInfo.SetPage(pDestination.Page.Index, pScreenPoint, true, 
                              num, false);
                            // Any other target is placed at its point; a positive zoom becomes a
                            // custom scale, and a zero or negative one calls the active view's
                            // ᐂ(true).
                            if (num > 0f)
                            {
                                pDFTabInfo.SetScale(num, ZoomFitEnu.Custom, true);
                            }
                            else
                            {
                                mRedline.ActiveViewManager.DocumentView.ᐂ(
                                  true);
                            }
                        }
                        mRedline.ᐴ();
                        break;
                }
            }
            if (pDestination.NextAction != null)
            {
                this.ExecuteAction(pDestination.NextAction, null, false);
            }
        }
        /// <summary>
        /// Runs one action and then its Next chain recursively. Chained actions run with the same
        /// trust check, and the recursion depth equals the chain length.
        /// </summary>
        internal void ExecuteAction(global::DradeZa.Actions.AAction pAction, JavaScriptEvent pJavaScriptEvent, 
          bool pCheckTrust)
        {
            // A null action returns at once, which also ends a Next chain.
            if (pAction == null)
            {
                return;
            }
            PDFDocumentTab pDFDocumentTab = 
              mRedline.FindPDFDocumentTab(pAction.Document);
            if (pAction is ActionGoTo)
            {
                // Destinations use the scale of the tab for the action's own document, or 1 when
                // no PDF tab shows that document.
                GoToDestination((pAction as ActionGoTo).Destination, 
                  pDFDocumentTab == null ? 1f : 
                  pDFDocumentTab.ᐁ().Scale);
            }
            else if (pAction is ActionGoToR)
            {
                ActionGoToR actionGoToR = pAction as ActionGoToR;
                // Moves only when Execute returns true; the remote document is activated first
                // unless it is already the active document.
                if (actionGoToR.Execute(null, pCheckTrust))
                {
                    if (actionGoToR.RemoteDocument != mRedline.ActiveDocument)
                    {
                        ActivateDocument(actionGoToR.RemoteDocument);
                    }
                    GoToDestination(actionGoToR.RemoteDestination, 
                      pDFDocumentTab == null ? 1f : 
                      pDFDocumentTab.ᐁ().Scale);
                }
            }
            else if (pAction is ActionGoToE)
            {
                ActionGoToE actionGoToE = pAction as ActionGoToE;
                try
                {
                    if (actionGoToE.Execute(null, pCheckTrust))
                    {
                        if (actionGoToE.TargetDocument != mRedline.ActiveDocument)
                        {
                            ActivateDocument(actionGoToE.TargetDocument);
                        }
                        GoToDestination(actionGoToE.TargetDestination,
                          pDFDocumentTab == null ? 1f : 
                          pDFDocumentTab.ᐁ().Scale);
                    }
                }
                finally
                {
                    // Clear runs in finally, whether Execute succeeds, returns false or throws.
                    actionGoToE.Clear();
                }
            }
            else if (pAction is ActionNamed)
            {
                // Named actions need a PDF tab for the action's document; without one the method
                // returns before the Next chain runs.
                if (pDFDocumentTab == null)
                {
                    return;
                }
                PDFTabInfo info = pDFDocumentTab.ᐁ();
                ActionNamed actionNamed = pAction as ActionNamed;
                switch (actionNamed.Name)
                {
                    case ActionNamed.ActionNamedEnu.FirstPage:
                        info.FirstPage();
                        break;
                    case ActionNamed.ActionNamedEnu.LastPage:
                        info.LastPage();
                        break;
                    case ActionNamed.ActionNamedEnu.NextPage:
                        info.NextPage();
                        break;
                    case ActionNamed.ActionNamedEnu.PrevPage:
                        info.PrevPage();
                        break;
                    case ActionNamed.ActionNamedEnu.Print:
                        mRedline.Print();
                        break;
                    case ActionNamed.ActionNamedEnu.SaveAs:
                        mRedline.SaveAs();
                        break;
                    case ActionNamed.ActionNamedEnu.GoBack:
                        PDFNavBar.Backward();
                        break;
                    case ActionNamed.ActionNamedEnu.SendMail:
                        actionNamed.DoSendMail();
                        break;
                    case ActionNamed.ActionNamedEnu.Delete:
                        mRedline.DocumentDeletePages(
                          mRedline.ᐲ());
                        break;
                    case ActionNamed.ActionNamedEnu.GoToPage:
                        mRedline.GoToPage();
                        break;
                }
            }
            else if (pAction is ActionURI)
            {
                // With WebShowActionURIInTab on, mailto URIs (case-insensitive) are executed
                // directly, URIs accepted by WebPanel.ᐃ go to WebPanel.ᐁ, and any other URI opens
                // as a web tab in the active pane. With the preference off, every URI is executed
                // directly.
                if (DradeZa.PreferenceKeg.WebShowActionURIInTab)
                {
                    string uri = (pAction as ActionURI).URI;
                    if (uri.StartsWith("mailto", StringComparison.OrdinalIgnoreCase))
                    {
                        pAction.Execute(null, pCheckTrust);
                    }
                    else if (WebPanel.ᐃ(uri))
                    {
                        WebPanel.ᐁ(mRedline, uri, false, false);
                    }
                    else
                    {
                        ActiveViewManager.AddWebTab(uri);
                    }
                }
                else
                {
                    pAction.Execute(null, pCheckTrust);
                }
            }
            else
            {
                // Other action types get the JavaScript event; afterwards its flags may request a
                // document refresh, a display refresh or both.
                pAction.Execute(pJavaScriptEvent, pCheckTrust);
                if (pJavaScriptEvent != null)
                {
                    if (pJavaScriptEvent.RefreshDocument)
                    {
                        mRedline.RefreshDocument();
                    }
                    if (pJavaScriptEvent.RefreshDisplay)
                    {
                        mRedline.ᐴ();
                    }
                }
            }
            AAction next = pAction.Next;
            if (next != null)
            {
                this.ExecuteAction(next, pJavaScriptEvent, pCheckTrust);
            }
        }
        /// <summary>
        /// Applies the HorizontalScrollbar preference to the ᐐ() control of each pane, writing
        /// Visible only where it differs.
        /// </summary>
        internal void UpdateHorizontalScrollbars()
        {
            bool horizontalScrollbar = 
              DradeZa.PreferenceKeg.HorizontalScrollbar;
            foreach (ViewManager manager in mViewManagers)
            {
                if (manager.ᐐ().Visible != horizontalScrollbar)
                {
                    manager.ᐐ().Visible = horizontalScrollbar;
                }
            }
        }
        /// <summary>
        /// Places every existing bar at the bottom, sizes the document area above a visible bar,
        /// and sets the minimum size from 128 plus the bar height and the active pane's ᐇ(). This
        /// replaces the 32 × 32 minimum set in InitializeComponent.
        /// </summary>
        private void DocumentManager_Load(object pSender, EventArgs pE)
        {
            if (mPDFNavBar != null)
            {
                PositionNavBar(mPDFNavBar);
            }
            if (mPDFPackageNavBar != null)
            {
                PositionNavBar(mPDFPackageNavBar);
            }
            if (mWebNavBar != null)
            {
                PositionNavBar(mWebNavBar);
            }
            PositionNavBar(startNavBar);
            if (startNavBar.Visible)
            {
                mainFocusControl.Height = Height - startNavBar.Height;
            }
            else
            {
                mainFocusControl.Height = Height;
            }
            MinimumSize = new Size(128, 128 + startNavBar.Height + mActiveViewManager.ᐇ());
        }
        /// <summary>
        /// UpdateSizes runs first so that the bar's Height is current; the bar's top is then Height
        /// minus that height. Example: Height 600 and a bar 30 high give y = 570.
        /// </summary>
        private void PositionNavBar(ANavBar pANavBar)
        {
            pANavBar.UpdateSizes();
            pANavBar.Location = new Point(0, Height - pANavBar.Height);
        }
        public int Count
        {
            get
            {
                return mViewManagers.Count;
            }
        }
        public ViewManager this[int pIndex]
        {
            get
            {
                return mViewManagers[pIndex];
            }
        }
        /// <summary>
        /// Yields directly from mViewManagers, so adding or removing panes during enumeration
        /// throws InvalidOperationException.
        /// </summary>
        public IEnumerator<ViewManager> GetEnumerator()
        {
            foreach (ViewManager manager in mViewManagers)
            {
                yield return manager;
            }
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (ViewManager manager in mViewManagers)
            {
                yield return manager;
            }
        }
        private void newToolStripMenuItem_Click(object pSender, EventArgs pE)
        {
            mRedline.NewFileBlank();
        }
        private void newWebTabToolStripMenuItem_Click(object pSender, EventArgs pE)
        {
            mRedline.NewWebTab();
        }
        private void createPDFToolStripMenuItem_Click(object pSender, EventArgs pE)
        {
            mRedline.NewFileCreate(false);
        }
        private void combinePDFsToolStripMenuItem_Click(object pSender, EventArgs pE)
        {
            mRedline.CombinePDFs();
        }
        private void openToolStripMenuItem_Click(object pSender, EventArgs pE)
        {
            mRedline.Open();
        }
        /// <summary>
        /// Right presses on mainFocusControl itself, such as an empty area while the start page
        /// hides the pane, open the empty-area menu at the screen point.
        /// </summary>
        private void mainFocusControl_MouseDown(object pSender, MouseEventArgs pE)
        {
            if (pE.Button == MouseButtons.Right)
            {
                contextMenuStripEmptyArea.Show(mainFocusControl.PointToScreen(pE.Location));
            }
        }
        /// <summary>
        /// Disposes the components container, which owns the empty-area context menu.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds the child controls and the empty-area menu, and wires their click handlers.
        /// startNavBar is added before mainFocusControl. Colours set here are replaced with theme
        /// colours by the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DocumentManager));
            mainFocusControl = new MainFocusControl();
            contextMenuStripEmptyArea = new ContextMenuStrip(components);
            newToolStripMenuItem = new ToolStripMenuItem();
            newWebTabToolStripMenuItem = new ToolStripMenuItem();
            createPDFToolStripMenuItem = new ToolStripMenuItem();
            combinePDFsToolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItem1 = new ToolStripSeparator();
            openToolStripMenuItem = new ToolStripMenuItem();
            startNavBar = new global::Mirilix.Redline.View.NavBar.StartNavBar();
            contextMenuStripEmptyArea.SuspendLayout();
            SuspendLayout();
            resources.ApplyResources(mainFocusControl, "mainFocusControl");
            mainFocusControl.BackColor = System.Drawing.Color.Gray;
            mainFocusControl.Name = "mainFocusControl";
            mainFocusControl.MouseDown += new MouseEventHandler(mainFocusControl_MouseDown);
            contextMenuStripEmptyArea.ImageScalingSize = new Size(20, 20);
            contextMenuStripEmptyArea.Items.AddRange(new ToolStripItem[]
            {
                newToolStripMenuItem,
                newWebTabToolStripMenuItem,
                createPDFToolStripMenuItem,
                combinePDFsToolStripMenuItem,
                toolStripMenuItem1,
                openToolStripMenuItem
            });
            contextMenuStripEmptyArea.Name = "contextMenuStripEmptyArea";
            resources.ApplyResources(contextMenuStripEmptyArea, "contextMenuStripEmptyArea");
            newToolStripMenuItem.Image = Mirilix.Redline.Properties.Resources.ᐤ();
            newToolStripMenuItem.Name = "newToolStripMenuItem";
            resources.ApplyResources(newToolStripMenuItem, "newToolStripMenuItem");
            newToolStripMenuItem.Click += new EventHandler(newToolStripMenuItem_Click);
            newWebTabToolStripMenuItem.Image = Mirilix.Redline.Properties.Resources.ᕤ();
            newWebTabToolStripMenuItem.Name = "newWebTabToolStripMenuItem";
            resources.ApplyResources(newWebTabToolStripMenuItem, "newWebTabToolStripMenuItem");
            newWebTabToolStripMenuItem.Click += new EventHandler(newWebTabToolStripMenuItem_Click);
            createPDFToolStripMenuItem.Image = Mirilix.Redline.Properties.Resources.ᑅ();
            createPDFToolStripMenuItem.Name = "createPDFToolStripMenuItem";
            resources.ApplyResources(createPDFToolStripMenuItem, "createPDFToolStripMenuItem");
            createPDFToolStripMenuItem.Click += new EventHandler(createPDFToolStripMenuItem_Click);
            combinePDFsToolStripMenuItem.Image = Mirilix.Redline.Properties.Resources.ᐣ();
            combinePDFsToolStripMenuItem.Name = "combinePDFsToolStripMenuItem";
            resources.ApplyResources(combinePDFsToolStripMenuItem, "combinePDFsToolStripMenuItem");
            combinePDFsToolStripMenuItem.Click += new EventHandler(combinePDFsToolStripMenuItem_Click);
            toolStripMenuItem1.Name = "toolStripMenuItem1";
            resources.ApplyResources(toolStripMenuItem1, "toolStripMenuItem1");
            openToolStripMenuItem.Image = Mirilix.Redline.Properties.Resources.ᓎ();
            openToolStripMenuItem.Name = "openToolStripMenuItem";
            resources.ApplyResources(openToolStripMenuItem, "openToolStripMenuItem");
            openToolStripMenuItem.Click += new EventHandler(openToolStripMenuItem_Click);
            resources.ApplyResources(startNavBar, "startNavBar");
            startNavBar.Name = "startNavBar";
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.Color.Gray;
            Controls.Add(startNavBar);
            Controls.Add(mainFocusControl);
            MinimumSize = new Size(32, 32);
            Name = "DocumentManager";
            Load += new EventHandler(DocumentManager_Load);
            contextMenuStripEmptyArea.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
