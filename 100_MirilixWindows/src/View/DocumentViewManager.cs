/*
 * Hosts the document viewing area: a tree of ViewManager panes inside the main focus control, the
 * undocked forms that hold further panes, and the nav bars along the bottom edge. Events from the
 * Documents collection enter through the Process* handlers, which find the pane or tab involved by
 * progress ID or by document and update it. Splitting nests SplitContainers and adds managers to
 * cViewManagerList; unsplitting collapses a container and moves or cleans up the leaving pane's
 * tabs. Page navigation history is kept per pane in backward and forward lists and is cleared
 * whenever the pane layout changes. cActiveViewManager and cViewManagerList are the shared state
 * that nearly every method reads, and ActivateViewManager is the single place where the active
 * pane changes and view-switch notifications are raised.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.ServiceModel;
using Mirilix.Core.Graphics;
using Mirilix.Framework;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Dock;
using Mirilix.Framework.Tabs.PageSet;
using Mirilix.Core.Registration;
using Mirilix.Framework.User;
using Mirilix.Framework.View;
using Mirilix.Framework.Dependencies;
using Mirilix.Framework.Tabs;
using DradeZa;
using DradeZa.Measurement;
using DradeZa.Forms;
using DradeZa.Annotations;
using static DradeZa.APreferences;
using DradeZa.OptionalContent;
using DradeZa.Forms.Signature;
using Mirilix.Utilities;
using Mirilix.Utilities.Interop;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.Profiles;
using Mirilix.Windows.PDF;
using Mirilix.Windows.View.DocumentTab;
using Mirilix.Windows.View.DocumentTab.PackageTab;
using Mirilix.Windows.View.DocumentTab.PDFTab;
using Mirilix.Windows.View.NavBar;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Dialogs;
using Mirilix.Redline.Support.Preferences;
using Handler = DradeZa.Handler;
using DockTabProperties = Mirilix.Redline.DockTabs.DockTabProperties;

namespace Mirilix.Windows.View {
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Enumerating this control yields every ViewManager in cViewManagerList, including those owned
    /// by undocked forms. As an IViewContainer it exposes mMainFocusControl as the root of its own
    /// split tree.
    /// </summary>
    public class DocumentViewManager : UserControl, IEnumerable<ViewManager>, IViewContainer {

        #region Member Variables

        /// <summary>
        /// Stays null unless Redline.Core existed when the constructor ran. Close, CloseOther and
        /// the event subscriptions all go through this collection.
        /// </summary>
        private Documents cDocuments;

        /// <summary>
        /// Reentrancy guard for DoUnsplit and DoUnsplitEmpty. While it is true, both methods return
        /// at once, so closing tabs during an unsplit cannot start a second unsplit on the same
        /// container.
        /// </summary>
        private bool cIsCheckingForClosedTabs;
        /// <summary>
        /// Holds every pane, docked or undocked, in creation order. That order drives the
        /// wraparound in SelectLeft and SelectRight, the backwards search in GetNextViewManager and
        /// DoUnsplit, and the index 0 fallback used after the active pane is removed.
        /// </summary>
        private List<ViewManager> cViewManagerList;
        /// <summary>
        /// The pane that receives new tabs, splits and keyboard tab selection. ActivateViewManager
        /// is the only method that reassigns it after construction, apart from
        /// CreateInitialViewManager.
        /// </summary>
        private ViewManager cActiveViewManager;
        /// <summary>
        /// Tracks the undocked forms that are still open. UnsplitAll walks this list to pull their
        /// tabs back, and a form is removed from it when it raises FormClosed.
        /// </summary>
        private List<FormUndockedView> cUndockedViews;

        /// <summary>
        /// Set for the duration of ProcessDocClose. While it is true, ProcessDocumentTabClosed does
        /// nothing, because ProcessDocClose performs its own removal of empty panes afterwards.
        /// </summary>
        private bool cIsClosing;
        /// <summary>
        /// True only while ActivateDocumentTab runs with pFollowing set. Other code reads it
        /// through IsRefreshing.
        /// </summary>
        private bool cIsRefreshing;
        /// <summary>
        /// When true, opening a document replaces the active clean tab instead of adding a new one
        /// (see OpenDocumentInPlace), and the active document view does not redraw.
        /// </summary>
        private bool cIsOpenDocumentInPlace;

        /// <summary>
        /// A single flag shared by every nav bar. It also decides whether mMainFocusControl is
        /// shortened by a nav bar's height.
        /// </summary>
        private bool cIsNavBarVisible;
        /// <summary>
        /// Created on first access through the PDFNavBar property; the package and web bars below
        /// follow the same lazy pattern.
        /// </summary>
        private PDFNavBar cPDFNavBar;
        private PDFPackageNavBar cPDFPackageNavBar;
        private WebNavBar cWebNavBar;
        /// <summary>
        /// Starts with only the start nav bar; each lazily created bar is appended. Profile
        /// refreshes, resizes and hiding of inactive bars iterate this list.
        /// </summary>
        private List<ANavBar> cNavBarList;

        /// <summary>
        /// Positions undone by Backward and available to Forward. The last element is the top of
        /// the stack, and any new navigation recorded by ProcessPagePositionChanged empties it.
        /// </summary>
        private List<DocumentContext.PagePosition> cForwardHistory;
        /// <summary>
        /// Earlier positions in visit order. Backward pops the last element, and
        /// ProcessPagePositionChanged pushes each pane's previous position here.
        /// </summary>
        private List<DocumentContext.PagePosition> cBackwardHistory;
        /// <summary>
        /// The current position of each pane, used as the baseline for the next change. A pane
        /// without an entry has its first reported position stored here instead of creating
        /// history.
        /// </summary>
        private Dictionary<ViewManager, DocumentContext.PagePosition> cHistoryActivePage;
        private System.ComponentModel.IContainer components;
        private Mirilix.Windows.View.MainFocusControl mMainFocusControl;
        private StartNavBar cStartNavBar;

        #endregion

        #region Constructor

        /// <summary>
        /// InitializeComponent must run first because it creates cStartNavBar and
        /// mMainFocusControl, which the following lines use.
        /// </summary>
        public DocumentViewManager() {
            InitializeComponent();

            //Set profile
            cIsNavBarVisible = true;
            // The list must exist before RefreshProfileCombo runs below, because that method
            // iterates it.
            cNavBarList = new List<ANavBar>();
            cNavBarList.Add(cStartNavBar);

            //Set Colors
            SuspendLayout();
            
            // Both colors are set again by ProcessColorUpdate when the core reports a color
            // change.
            BackColor = ColorUtil.BB_COLOR_TABLE.DocumentBackground;
            mMainFocusControl.BackColor = ColorUtil.BB_COLOR_TABLE.DocumentBackground;
            
            // Passing false resumes layout without forcing an immediate layout pass; layout
            // happens on the next normal pass.
            ResumeLayout(false);

            // Both lists are created before CreateInitialViewManager, which adds the first pane to
            // cViewManagerList.
            cViewManagerList = new List<ViewManager>();
            cUndockedViews = new List<FormUndockedView>();
            // After this call the first pane is both cActiveViewManager and the only child of
            // mMainFocusControl.
            CreateInitialViewManager();

            //History
            cBackwardHistory = new List<DocumentContext.PagePosition>();
            cForwardHistory = new List<DocumentContext.PagePosition>();
            // History collections start empty; ClearHistory empties these same three collections
            // later.
            cHistoryActivePage = new Dictionary<ViewManager, DocumentContext.PagePosition>();
            // Builds the profile menu and nav bar check marks; this needs cNavBarList and the
            // application objects it refers to.
            RefreshProfileCombo();
            
            cIsClosing = false;
            cIsCheckingForClosedTabs = false;
            cIsRefreshing = false;
            cIsOpenDocumentInPlace = false;

            // Without a core no document events are subscribed and cDocuments stays null.
            if (Redline.Core != null) {
                cDocuments = Redline.Core.Documents;
                // Open adds or places a tab, opened runs the layer, signature, PDF/A and viewport
                // prompts, close removes tabs and empty panes.
                cDocuments.OnDocOpen += ProcessDocOpen;
                cDocuments.OnDocOpened += ProcessDocOpened;
                cDocuments.OnDocClose += ProcessDocClose;
                cDocuments.OnDocReactivate += ProcessDocReactivate;
                cDocuments.OnRemoteDocumentDetach += ProcessRemoteDocumentDetach;
                cDocuments.OnFormFieldDoFocus += ProcessFormFieldDoFocus;

                // The progress events carry a progress ID that GetAssociatedViewManager maps to
                // the pane whose canvas reported it.
                cDocuments.OnProgressReset += ProcessDocProgressReset;
                cDocuments.OnProgressLoad += ProcessPageProgressLoad;
                cDocuments.OnProgressDraw += ProcessPageProgressDraw;
                cDocuments.OnProgressDocSave += ProcessDocProgressSave;
                cDocuments.OnOpenActionWarning += ProcessOpenActionWarning;

                // Color changes are reapplied by ProcessColorUpdate.
                Redline.Core.OnColorUpdate += ProcessColorUpdate;
            }
            ActivateViewManager(cActiveViewManager);
        }

        #endregion

        #region Properties

        /// <summary>
        /// The setter acts only on a real change. Turning the flag on sends WM_SETREDRAW with FALSE
        /// to the active document view so it stops painting; turning it off sends TRUE and then
        /// calls Refresh, since anything changed while redraw was off has not been painted. Reading
        /// Handle creates the window handle if it does not exist yet.
        /// </summary>
        public bool DocumentOpenInPlace {
            get {
                return cIsOpenDocumentInPlace;
            }
            set {
                if (cIsOpenDocumentInPlace != value) {
                    Control control = cActiveViewManager.DocumentView;
                    // The negated value is passed as the message's redraw argument: true here
                    // means redraw is disabled.
                    User32.SendMessage(control.Handle, WM.SETREDRAW, !value, IntPtr.Zero);
                    cIsOpenDocumentInPlace = value;

                    if (!value) {
                        // Repaints the document view after redraw is re-enabled.
                        control.Refresh();
                    }
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates a pane whose view parent is this control, adds it to cViewManagerList and makes
        /// it fill mMainFocusControl. GetFirstViewManager and ProcessDocOpen read
        /// mMainFocusControl.Controls[0], which after this call is this pane.
        /// </summary>
        public void CreateInitialViewManager() {
            //Initialize
            SuspendLayout();

            cActiveViewManager = new ViewManager();
            //Set the parent of the first viewmanager to this
            cActiveViewManager.SetViewParent(this);
            // The pane becomes the active one directly, without going through ActivateViewManager,
            // so no switch notifications are raised.
            cViewManagerList.Add(cActiveViewManager);
            cActiveViewManager.Dock = DockStyle.Fill;
            mMainFocusControl.Controls.Add(cActiveViewManager);

            ResumeLayout(false);
        }

        /// <summary>
        /// Moves the active tab of the active pane into a new undocked form. The form and its
        /// initial pane are registered before the form is shown, so progress routing, open view
        /// counts and history already include the new pane when the tab arrives.
        /// </summary>
        public void DetachTab() {
            //Can we undock?
            if (!CanUndockTab) {
                // CanUndockTab refuses when the active pane holds a single document and is the
                // only pane in its container.
                return;
            }

            //Create
            FormUndockedView formUndockedView = new FormUndockedView();
            // Unlike UndockTab, no position or size is given; the form is only initialized.
            formUndockedView.InitializeFormUndockedView();
            // Only cUndockedViews is updated when the form closes; see UndockedView_FormClosed.
            formUndockedView.FormClosed += UndockedView_FormClosed;

            //Increment count
            cUndockedViews.Add(formUndockedView);
            // The form's pane joins the shared list, so SelectLeft, SelectRight and
            // GetOpenViewCount see it.
            cViewManagerList.Add(formUndockedView.InitialViewManager);

            //Get the tab to duplicate
            ADocumentTab tab = cActiveViewManager.ActiveTab;

            //Reset the first Document to match the prev, last focused
            formUndockedView.Show(Revu.Application.RevuControl.FindForm());
            // The form is shown, owned by the application's main form, before the tab is moved
            // into it.
            formUndockedView.AddDocumentTab(tab);
        }

        /// <summary>
        /// Returns the active tab to a docked pane. Only PDF document tabs qualify. The loop does
        /// not break, so the pane chosen is the last one in cViewManagerList that is not active, is
        /// not hosted by an undocked form, and has no tab for the same document.
        /// </summary>
        public void ReDockDetachedTab() {
            //Is this a valid undock tab
            PDFDocumentTab activeTab = cActiveViewManager.ActiveTab as PDFDocumentTab;
            if (activeTab == null) {
                return;
            }

            //Find a FormViewManager with this document that doesn't belong to our current document
            ViewManager originalManager = null;
            // For example, with panes [A, B, C] where A is docked without the document, B is
            // undocked and C is active, A is chosen.
            for (int i = 0; i < cViewManagerList.Count; i++) {
                ViewManager viewManager = cViewManagerList[i];
                if (viewManager != cActiveViewManager && !(viewManager.ViewParent is FormUndockedView) &&
                    viewManager.GetTab(activeTab.Document) == null) {
                    originalManager = viewManager;
                }
            }

            //Did we find another view manager to redock to
            if (originalManager != null) {
                // Removal from the active pane happens before the tab is added to the chosen pane,
                // so one tab object moves and no copy is made.
                ADocumentTab t = cActiveViewManager.ActiveTab;

                //Remove it from the current viewManager
                cActiveViewManager.RemoveDocumentTab(t, true, true, false);

                //Re-add that document tab to the other viewmanager
                originalManager.AddDocumentTab(t, true);
            }
        }

        /// <summary>
        /// Creates an undocked form at a rectangle given in the coordinates of the pane area and
        /// either copies or moves the active tab into it. pWindowState is applied before the form
        /// is shown.
        /// </summary>
        public void UndockTab(Rectangle pRect, FormWindowState pWindowState, bool pCloneTab) {
            //Can we undock?
            if (!CanUndockTab) {
                return;
            }

            //Create
            FormUndockedView formUndockedView = new FormUndockedView();
            // Grows the rectangle outward by the form's frame. Example: with BorderWidth 4 and
            // CAPTION_HEIGHT 30, (100, 200, 800, 600) becomes (96, 170, 808, 634): 4 px of border
            // on the left and right, caption and bottom border on the height.
            pRect = new Rectangle(pRect.X - formUndockedView.BorderWidth, pRect.Y - formUndockedView.CAPTION_HEIGHT, pRect.Width + formUndockedView.BorderWidth * 2, pRect.Height + (formUndockedView.CAPTION_HEIGHT + formUndockedView.BorderWidth));
            formUndockedView.Location = pRect.Location;
            formUndockedView.Size = pRect.Size;
            formUndockedView.WindowState = pWindowState;
            // As in DetachTab, only cUndockedViews is updated when the form closes.
            formUndockedView.FormClosed += UndockedView_FormClosed;

            //Increment count
            cUndockedViews.Add(formUndockedView);
            // The new pane is registered before Show so it takes part in routing as soon as the
            // form appears.
            cViewManagerList.Add(formUndockedView.InitialViewManager);

            //Get the tab to duplicate
            ADocumentTab tab = cActiveViewManager.ActiveTab;

            //Reset the first Document to match the prev, last focused
            formUndockedView.Show(Revu.Application.RevuControl.FindForm());
            // With pCloneTab the original stays in the source pane and the form gets a clone;
            // otherwise the tab itself moves.
            if (pCloneTab)
                formUndockedView.CloneDocumentTab(tab);
            else
                formUndockedView.AddDocumentTab(tab);
        }

        /// <summary>
        /// True when the active pane holds more than one document, or when its container holds more
        /// than one pane. A single pane with a single document is never emptied by undocking.
        /// </summary>
        public bool CanUndockTab {
            get {
                //Do we have multiple documents
                if (cActiveViewManager.DocumentCount > 1) {
                    return true;
                }

                //Do we have multiple manager (they'll all have only one document each but if they have none we are none either)
                if (GetViewManagerCount(cActiveViewManager.ViewParent) > 1) {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Removes the closed form from cUndockedViews. Its pane is not removed from
        /// cViewManagerList here; CloseUndockedView does that.
        /// </summary>
        private void UndockedView_FormClosed(object sender, FormClosedEventArgs e) {
            FormUndockedView pUndockedView = sender as FormUndockedView;
            if (cUndockedViews.Contains(pUndockedView)) {
                cUndockedViews.Remove(pUndockedView);
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Reapplies the background color to this control and the main focus control, then walks
        /// the split tree so every SplitContainer picks up the new light color.
        /// </summary>
        private void ProcessColorUpdate() {

            //Set Colors

            BackColor = ColorUtil.BB_COLOR_TABLE.DocumentBackground;
            mMainFocusControl.BackColor = ColorUtil.BB_COLOR_TABLE.DocumentBackground;

            ProcessControl(mMainFocusControl);
        }

        /// <summary>
        /// Descends only through controls with exactly one child. Each SplitContainer gets the
        /// light color and both panels are visited; a ViewManager leaf is left unchanged.
        /// </summary>
        internal void ProcessControl(Control control) {

            if (control.Controls.Count == 1) {
                Control c = control.Controls[0];

                if (c is SplitContainer) {
                    SplitContainer container = c as SplitContainer;
                    container.BackColor = ColorUtil.BB_COLOR_TABLE.ControlLightLight;
                    ProcessControl(container.Panel1);
                    ProcessControl(container.Panel2);
                }
            }
        }

        /// <summary>
        /// Gives focus to the active tab; when the pane has no active tab, the main focus control
        /// takes focus so keyboard input still has a target.
        /// </summary>
        internal void FocusOnActiveTab() {
            ADocumentTab activeTab = cActiveViewManager.ActiveTab;
            if (activeTab != null)
                activeTab.DoFocus();
            else
                mMainFocusControl.Focus();
        }

        /// <summary>
        /// Shows the empty-workspace state: the active pane is hidden and the main focus control
        /// takes focus. The start nav bar follows the shared visibility flag and all other bars are
        /// hidden. ProcessDocClose and ProcessDocumentTabClosed call this when the only docked pane
        /// has no tabs left.
        /// </summary>
        private void ShowStartNavBar() {
            cActiveViewManager.Visible = false;
            mMainFocusControl.Focus();

            SuspendLayout();
            try {
                cStartNavBar.Visible = cIsNavBarVisible;
                foreach (ANavBar n in cNavBarList) {
                    if (n != cStartNavBar) n.Visible = false;
                }
            } finally {
                // ResumeLayout is in finally so layout is never left suspended if a visibility
                // change throws.
                ResumeLayout(false);
            }
        }

        /// <summary>
        /// Reverses ShowStartNavBar: the active pane is given the main focus control's bounds and
        /// made visible again. ProcessDocOpen and ProcessActiveDocumentTabLayoutChanged call it
        /// when the pane is hidden.
        /// </summary>
        private void AddNewHistoryViewManager() {
            cActiveViewManager.Location = mMainFocusControl.Location;
            cActiveViewManager.Size = mMainFocusControl.Size;
            cActiveViewManager.Visible = true;
        }

        /// <summary>
        /// Linear search by the canvas's progress ID; the first match wins. Null means no pane owns
        /// the ID, and every progress handler then ignores the event.
        /// </summary>
        private ViewManager GetAssociatedViewManager(int pProgressID) {
            foreach (ViewManager viewManager in cViewManagerList) {
                if (viewManager.DocumentCanvas.ProgressID == pProgressID) {
                    return viewManager;
                }
            }
            return null;
        }

        /// <summary>
        /// Two passes over cViewManagerList: the first returns a tab for the document only if it is
        /// the active tab of its pane, the second returns any tab for the document. List order
        /// breaks ties in both passes. Null means no pane has a tab for the document.
        /// </summary>
        internal PDFDocumentTab GetAssociatedDocumentTab(Document pDocument) {
            //First find a document Tab not in the active viewmanager
            foreach (ViewManager viewManager in cViewManagerList) {
                PDFDocumentTab docTab = viewManager.GetTab(pDocument) as PDFDocumentTab;
                if (docTab != null && viewManager.ActiveTab == docTab)
                    return docTab;
            }

            //Then we find a tab not shown
            foreach (ViewManager viewManager in cViewManagerList) {
                PDFDocumentTab docTab = viewManager.GetTab(pDocument) as PDFDocumentTab;
                //If it's in this viewmanager then that's our guy, move on
                if (docTab != null)
                    return docTab;
            }

            //If we didn't find any tabs return null
            //This occurs when tabs are not in the active view
            return null;
        }

        /// <summary>
        /// Routes load progress to the first tab in the owning pane whose document is the page's
        /// document. Both PDF tabs and package tabs are matched by Document; other tab types are
        /// skipped.
        /// </summary>
        private void ProcessPageProgressLoad(Page pPage, float pProgress, int pProgressID) {
            ViewManager viewManager = GetAssociatedViewManager(pProgressID);
            if (viewManager == null) {
                return;
            }

            // Indexing TabsAll by count, so the loop reads the list's state at each step.
            for (int i = 0; i < viewManager.TabsAll.Count; i++) {
                ADocumentTab docTab = viewManager.TabsAll[i];
                if (docTab is PDFDocumentTab) {
                    PDFDocumentTab pdfDocTab = docTab as PDFDocumentTab;               
                    if (pdfDocTab.Document == pPage.Document) {
                        // The fraction becomes a whole percentage by truncation: 0.425 gives 42
                        // and 0.999 gives 99.
                        pdfDocTab.SetProgress(ProgressModeEnu.Load, (int)(pProgress * 100));
                        return;
                    }
                }
                else if (docTab is PDFPackageTab) {
                    PDFPackageTab pDFPackageTab = docTab as PDFPackageTab;
                    if (pDFPackageTab.Document == pPage.Document) {
                        pDFPackageTab.SetProgress(ProgressModeEnu.Load, (int)(pProgress * 100));
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Same routing as ProcessPageProgressLoad, reported in draw mode.
        /// </summary>
        private void ProcessPageProgressDraw(Page pPage, float pProgress, int pProgressID) {
            ViewManager viewManager = GetAssociatedViewManager(pProgressID);
            if (viewManager == null) {
                return;
            }

            for (int i = 0; i < viewManager.TabsAll.Count; i++) {
                ADocumentTab docTab = viewManager.TabsAll[i];
                if (docTab is PDFDocumentTab) {
                    PDFDocumentTab pdfDocTab = docTab as PDFDocumentTab;
                    if (pdfDocTab.Document == pPage.Document) {
                        // Truncated percentage, as in the load handler.
                        pdfDocTab.SetProgress(ProgressModeEnu.Draw, (int)(pProgress * 100));
                        return;
                    }
                }
                else if (docTab is PDFPackageTab) {
                    PDFPackageTab pDFPackageTab = docTab as PDFPackageTab;
                    if (pDFPackageTab.Document == pPage.Document) {
                        pDFPackageTab.SetProgress(ProgressModeEnu.Draw, (int)(pProgress * 100));
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the load, draw and save handlers, this one does not stop at the first match, so
        /// every tab in the pane showing the document is reset.
        /// </summary>
        private void ProcessDocProgressReset(Document pDocument, float pProgress, int pProgressID) {
            ViewManager viewManager = GetAssociatedViewManager(pProgressID);
            if (viewManager == null) {
                return;
            }

            for (int i = 0; i < viewManager.TabsAll.Count; i++) {
                ADocumentTab docTab = viewManager.TabsAll[i];
                if (docTab is PDFDocumentTab) {
                    PDFDocumentTab pdfDocTab = docTab as PDFDocumentTab;
                    if (pdfDocTab.Document == pDocument) {
                        docTab.ResetProgress();
                    }
                }
                else if (docTab is PDFPackageTab) {
                    PDFPackageTab pDFPackageTab = docTab as PDFPackageTab;
                    if (pDFPackageTab.Document == pDocument) {
                        docTab.ResetProgress();
                    }
                }
            }
        }

        /// <summary>
        /// Save progress follows the same routing, and after each update the message queue is
        /// pumped so the tab's progress display repaints during the save.
        /// </summary>
        private void ProcessDocProgressSave(Document pDocument, float pProgress, int pProgressID) {
            ViewManager viewManager = GetAssociatedViewManager(pProgressID);
            if (viewManager == null) {
                return;
            }

            for (int i = 0; i < viewManager.TabsAll.Count; i++) {
                ADocumentTab docTab = viewManager.TabsAll[i];
                if (docTab is PDFDocumentTab) {
                    PDFDocumentTab pdfDocTab = docTab as PDFDocumentTab;
                    if (pdfDocTab.Document == pDocument) {
                        // The Invoke below runs Application.DoEvents on the UI thread; DoEvents
                        // processes all queued messages, so other handlers can run before the save
                        // continues.
                        pdfDocTab.SetProgress(ProgressModeEnu.Save, (int)(pProgress * 100));

                        //This forces the progress bar to proc update, otherwise it would lag because we've been doing so much work on the main thread
                        Invoke((Handler)Application.DoEvents);
                        return;
                    }
                }
                else if (docTab is PDFPackageTab) {
                    PDFPackageTab pDFPackageTab = docTab as PDFPackageTab;
                    if (pDFPackageTab.Document == pDocument) {
                        pDFPackageTab.SetProgress(ProgressModeEnu.Save, (int)(pProgress * 100));

                        //This forces the progress bar to proc update, otherwise it would lag because we've been doing so much work on the main thread
                        Invoke((Handler)Application.DoEvents);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Brings a form field into view and focus, but only when its widget exists and belongs to
        /// the document of the active tab of the active pane; any other case is ignored.
        /// </summary>
        private void ProcessFormFieldDoFocus(AcroFormField pField) {
            AnnotationWidget annotField = pField.Widget;

            if (annotField == null) {
                return;
            }

            PDFDocumentTab pdfDocTab = cActiveViewManager.ActiveTab as PDFDocumentTab;
            if (pdfDocTab == null) {
                return;
            }

            if (pdfDocTab.Document != annotField.Document) {
                return;
            }

            DocumentContext document = pdfDocTab.DocumentContext;

            // The page switch and full view refresh happen only when the field is on a page other
            // than the current one.
            int pageIndex = annotField.Page.Index;
            if (pageIndex != document.ActivePageIndex) {
                document.ActivePageIndex = annotField.Page.Index;
                Redline.Core.DoViewRefresh(document.DocumentView);
            }

            // Focus is set after the page switch so the annotation is on the displayed page.
            document.SetFocusedAnnotation(annotField, false);
        }

        /// <summary>
        /// Asks the user whether a document's open action should run. Only an explicit Yes returns
        /// true; No or dismissing the dialog returns false.
        /// </summary>
        private bool ProcessOpenActionWarning(string title) {
            DialogQuestion dlg = new DialogQuestion();
            dlg.SetupQuestion(Properties.Resources.StrWarning,
                string.Format(
                    Properties.Resources.WarnStrOpenActionHarmful, title),
                    DialogQuestion.DialogQuestionEnum.Yes_No);
            dlg.Image = Dialog.DialogBoxImageEnu.General;
            dlg.FocusCancel = true;
            // The dialog is modal to the core's parent window.
            return (dlg.ShowDialog(Redline.Core.ParentWindow) == DialogResult.Yes);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Read-only; ActivateViewManager is the way to change it.
        /// </summary>
        public ViewManager ActiveViewManager {
            get {
                return cActiveViewManager;
            }
        }

        /// <summary>
        /// Falls back to the start nav bar when the active pane has no active tab; otherwise the
        /// tab decides which nav bar belongs to it.
        /// </summary>
        public ANavBar ActiveNavBar {
            get {
                ADocumentTab activeTab = ActiveViewManager.ActiveTab;
                if (activeTab == null)
                    return cStartNavBar;
                return activeTab.NavBar;
            }
        }

        /// <summary>
        /// Created on first access. Setup runs with layout suspended, and the bar is
        /// bottom-anchored, added to cNavBarList and to Controls. A color refresh follows only when
        /// the classic-mode preference is on or the brightness preference differs from 0.
        /// </summary>
        public PDFNavBar PDFNavBar {
            get {
                if (cPDFNavBar == null) {
                    try {
                        SuspendLayout();
                        cPDFNavBar = new PDFNavBar();
                        cPDFNavBar.SuspendLayout();
                        cPDFNavBar.Anchor = AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Right;
                        // Bottom-aligned with the start nav bar: with Left 0, Bottom 700 and a bar
                        // height of 30, the location is (0, 670).
                        cPDFNavBar.Location = new Point(cStartNavBar.Left, cStartNavBar.Bottom - cPDFNavBar.Height);
                        cPDFNavBar.Width = cStartNavBar.Width;
                        cPDFNavBar.Visible = cIsNavBarVisible;
                        cNavBarList.Add(cPDFNavBar);
                        Controls.Add(cPDFNavBar);
                        cPDFNavBar.ResumeLayout();
                    } finally {
                        // Both ResumeLayout calls are balanced with the SuspendLayout calls above;
                        // the outer one is in finally.
                        ResumeLayout();
                    }

                    // Recomputes sizes and snaps the bar to the bottom edge of this control.
                    ProcessNavBarSizeChange(cPDFNavBar);

                    bool darken = WinPreferences.Keg.UIClassicMode;
                    float brighten = WinPreferences.Keg.UIBrightness;
                    // BBMath.Equals is used for the float comparison against 0 rather than the ==
                    // operator.
                    if (darken || !BBMath.Equals(0, brighten))
                        cPDFNavBar.OnColorUpdate();
                }

                return cPDFNavBar;
            }
        }

        /// <summary>
        /// Created on first access like PDFNavBar, but it copies the start bar's location and size
        /// directly. It also builds its toolbar, sets button states and receives the current
        /// profile's check marks before the color check.
        /// </summary>
        public PDFPackageNavBar PDFPackageNavBar {
            get {
                if (cPDFPackageNavBar == null) {
                    try {
                        SuspendLayout();
                        cPDFPackageNavBar = new PDFPackageNavBar();
                        cPDFPackageNavBar.SuspendLayout();
                        cPDFPackageNavBar.Anchor = AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Right;
                        cPDFPackageNavBar.Location = cStartNavBar.Location;
                        cPDFPackageNavBar.Size = cStartNavBar.Size;
                        cPDFPackageNavBar.Visible = cIsNavBarVisible;
                        cNavBarList.Add(cPDFPackageNavBar);
                        Controls.Add(cPDFPackageNavBar);
                        cPDFPackageNavBar.ResumeLayout();
                    } finally {
                        ResumeLayout();
                    }

                    ProcessNavBarSizeChange(cPDFPackageNavBar);

                    cPDFPackageNavBar.CreateToolBar();
                    cPDFPackageNavBar.SetButtonStates();
                    // Marks the current profile in this bar's profile drop-down, since the bar did
                    // not exist when RefreshProfileCombo last ran.
                    ProcessProfileChange(Revu.Application.ProfileManager.CurrentProfile, cPDFPackageNavBar);

                    bool darken = WinPreferences.Keg.UIClassicMode;
                    float brighten = WinPreferences.Keg.UIBrightness;
                    if (darken || !BBMath.Equals(0, brighten))
                        cPDFPackageNavBar.OnColorUpdate();
                }

                return cPDFPackageNavBar;
            }
        }

        /// <summary>
        /// Lazily created like the package bar: toolbar built and profile check marks applied, then
        /// the same color condition.
        /// </summary>
        public WebNavBar WebNavBar {
            get {
                if (cWebNavBar == null) {
                    try {
                        SuspendLayout();
                        cWebNavBar = new WebNavBar();
                        cWebNavBar.SuspendLayout();
                        cWebNavBar.Anchor = AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Right;
                        cWebNavBar.Location = cStartNavBar.Location;
                        cWebNavBar.Size = cStartNavBar.Size;
                        cWebNavBar.Visible = cIsNavBarVisible;
                        cNavBarList.Add(cWebNavBar);
                        Controls.Add(cWebNavBar);
                        cWebNavBar.ResumeLayout();
                    } finally {
                        ResumeLayout();
                    }

                    ProcessNavBarSizeChange(cWebNavBar);
                    cWebNavBar.CreateToolBar();
                    // The current profile is applied here for the same reason as for the package
                    // bar.
                    ProcessProfileChange(Revu.Application.ProfileManager.CurrentProfile, cWebNavBar);

                    bool darken = WinPreferences.Keg.UIClassicMode;
                    float brighten = WinPreferences.Keg.UIBrightness;
                    if (darken || !BBMath.Equals(0, brighten))
                        cWebNavBar.OnColorUpdate();
                }

                return cWebNavBar;
            }
        }

        /// <summary>
        /// Always present; it is created by InitializeComponent.
        /// </summary>
        public StartNavBar StartNavBar {
            get {
                return cStartNavBar;
            }
        }

        #endregion

        #region Profile Combo Box

        /// <summary>
        /// Rebuilds the profile menu from scratch and syncs every profile control. Nav bars and the
        /// toolbar and bar managers refresh their drop-downs first. The menu is cleared, then gets
        /// one item per profile, a separator, the full-screen toggle, a separator, Save and Manage.
        /// Finally every nav bar and both managers mark the current profile.
        /// </summary>
        public void RefreshProfileCombo() {
            foreach (ANavBar nav in cNavBarList) {
                nav.RefreshProfileCombo();
            }

            Revu.Application.ToolbarManager.RefreshProfileDropDown();
            Revu.Application.BarManager.RefreshProfileDropDown();

            //Create Menu
            ToolStripMenuItem mProfilesMenu = Revu.Application.MenuManager.ProfilesMenuItem;

            // Clearing first means repeated calls do not duplicate items; each new item gets its
            // own Click handler.
            mProfilesMenu.DropDownItems.Clear();
            List<ProfileItem> profiles = Revu.Application.ProfileManager.GetProfiles();
            ProfileItem currentProfile = Revu.Application.ProfileManager.CurrentProfile;
            bool isFullScreen = Revu.Application.ProfileManager.FullScreen;

            foreach (ProfileItem profile in profiles) {
                ToolStripMenuItem menuItem = new ToolStripMenuItem(profile.MenuItemName);
                menuItem.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
                // The Tag holds the ProfileItem that MenuItem_Click and ProcessProfileChange read
                // back.
                menuItem.Tag = profile;
                menuItem.Click += MenuItem_Click;
                
                // In full screen no profile item is checked, even the current one.
                if (profile == currentProfile && !isFullScreen) {
                    menuItem.Checked = true;
                }
                
                mProfilesMenu.DropDownItems.Add(menuItem);

            }

            mProfilesMenu.DropDownItems.Add(new ToolStripSeparator());
            // The full-screen item comes from the core's feature manager under the key
            // "Toggle.FullScreen", so it uses that feature's own handler.
            ToolStripMenuItem menuItemFullScreen = Redline.Core.FeatureManager["Toggle.FullScreen"].BuildMenuItem();
            menuItemFullScreen.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            mProfilesMenu.DropDownItems.Add(menuItemFullScreen);

            mProfilesMenu.DropDownItems.Add(new ToolStripSeparator());
            ToolStripMenuItem menuItemSaveProfile = new ToolStripMenuItem(Properties.Resources.StrSaveProfile, Properties.Resources.profile_save);
            menuItemSaveProfile.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            // Save is disabled while the profile manager reports IsCached.
            menuItemSaveProfile.Enabled = !Revu.Application.ProfileManager.IsCached;
            menuItemSaveProfile.Click += SaveProfileToolStripMenuItem_Click;
            mProfilesMenu.DropDownItems.Add(menuItemSaveProfile);

            ToolStripMenuItem menuItemCustomizeProfile = new ToolStripMenuItem(Properties.Resources.StrManageProfiles, Properties.Resources.profile);
            menuItemCustomizeProfile.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            menuItemCustomizeProfile.Click += ManageProfileItems_Click;
            mProfilesMenu.DropDownItems.Add(menuItemCustomizeProfile);

            // Runs over every bar in cNavBarList, including any lazily created ones.
            foreach (ANavBar nav in cNavBarList) {
                ProcessProfileChange(currentProfile, nav);
            }

            //Fix tool strip controls
            Revu.Application.ToolbarManager.ProcessProfileChange(currentProfile);
            Revu.Application.BarManager.ProcessProfileChange(currentProfile);
        }

        /// <summary>
        /// Save(true) returning false is reported with the read-only message and the current
        /// profile's name.
        /// </summary>
        internal void SaveProfileToolStripMenuItem_Click(object pSender, EventArgs pEventArgs) {
            if (!Revu.Application.ProfileManager.Save(true)) {
                Redline.Core.DoErrorMessage(
                    String.Format(Properties.Resources.StrProfileIsReadOnly,
                        Revu.Application.ProfileManager.CurrentProfile.ProfileName));
            }
        }

        /// <summary>
        /// The dialog opens only if the input manager can reset to the default interaction;
        /// otherwise the click is ignored.
        /// </summary>
        internal void ManageProfileItems_Click(object pSender, EventArgs pEventArgs) {
            if (!Redline.Core.InputManager.SetDefaultInteractionAndClearInputFlags()) {
                return;
            }

            Windows.Dialogs.Profiles.DialogManageProfiles dlgManageProfiles = new Windows.Dialogs.Profiles.DialogManageProfiles();
            dlgManageProfiles.ShowDialog(Redline.Core.ParentWindow);
        }

        /// <summary>
        /// Switches to the profile stored in the clicked item's Tag, reloads the full-screen state,
        /// refreshes the display and returns focus to the active canvas.
        /// </summary>
        internal void MenuItem_Click(object sender, EventArgs e) {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            ProfileItem profile = item.Tag as ProfileItem;
            Revu.Application.ProfileManager.CurrentProfile = profile;
            Revu.Application.LoadFullScreen();
            Redline.Core.RefreshDisplay();
            Redline.Core.ActiveDocumentCanvas.Focus();
        }

        /// <summary>
        /// Checks the drop-down item whose Tag refers to the given profile and unchecks all others.
        /// Items whose Tag is not a ProfileItem compare as null and end up unchecked unless profile
        /// is null. Nav bars without a profile button are skipped.
        /// </summary>
        private void ProcessProfileChange(Profiles.ProfileItem profile, ANavBar nav) {
            if (nav != null) {
                ToolStripSplitButton profileButton = nav.ProfileButton;
                if (profileButton != null) {
                    foreach (ToolStripItem item in profileButton.DropDown.Items) {
                        ToolStripMenuItem tsi = item as ToolStripMenuItem;
                        if (tsi != null) {
                            tsi.Checked = (tsi.Tag as Profiles.ProfileItem) == profile;
                        }
                    }
                }
            }
        }

        #endregion

        #region History

        /// <summary>
        /// Records navigation history for a pane. It is ignored while the core is closing, when the
        /// context's Tag is not a PDF tab, or while the tab forces a refresh. Example: a pane whose
        /// baseline is page 3 moves to page 7; page 3 is pushed to backward history, forward
        /// history is emptied and page 7 becomes the baseline.
        /// </summary>
        internal void ProcessPagePositionChanged(DocumentContext pDocumentContext) {
            //Return if we are closing
            PDFDocumentTab pdfDocTab = pDocumentContext.Tag as PDFDocumentTab;
            if (Redline.Core.Closing || pdfDocTab == null || pdfDocTab.ForceRefresh) {
                return;
            }

            //Get the view in which the doc lives
            ViewManager viewManager = pdfDocTab.ViewManager;

            //Check to see if we've started a history for this page
            DocumentContext.PagePosition prevDocPosition = null;
            // The first position reported for a pane only seeds the baseline; no history entry is
            // created.
            if (!cHistoryActivePage.TryGetValue(viewManager, out prevDocPosition)) {
                //If not start one now
                cHistoryActivePage[viewManager] = pDocumentContext.GetPagePosition();
                return;
            }

            //Return if there was no change
            if (prevDocPosition.Equals(pDocumentContext)) {
                return;
            }

            //Remove forward history
            cForwardHistory.Clear();

            //Now we are good so update the history
            cBackwardHistory.Add(prevDocPosition);
            // Forward history has just been cleared, so a new navigation discards the redo path as
            // in a browser.
            cHistoryActivePage[viewManager] = pDocumentContext.GetPagePosition();

            //Refresh Display so buttons can be correctly updated
            Redline.Core.RefreshDisplay();
        }

        /// <summary>
        /// Removes every history entry and baseline that refers to the document, in every pane.
        /// ProcessDocClose calls this when the document is not part of a page set.
        /// </summary>
        private void RemoveDocumentHistory(Document pDocument) {
            //Remove backward history
            for (int i = cBackwardHistory.Count - 1; i >= 0; i--) {
                // The index loop runs from the end so RemoveAt does not shift entries that are
                // still to be visited.
                if (cBackwardHistory[i].DocumentContext.Document == pDocument) {
                    cBackwardHistory.RemoveAt(i);
                }
            }

            //Remove forward history
            for (int i = cForwardHistory.Count - 1; i >= 0; i--) {
                if (cForwardHistory[i].DocumentContext.Document == pDocument) {
                    cForwardHistory.RemoveAt(i);
                }
            }

            //Remove the Pagepositions
            var keys = new List<ViewManager>(cHistoryActivePage.Keys);
            foreach (var key in keys) {
                var pos = cHistoryActivePage[key];
                if (pos != null && pos.DocumentContext.Document == pDocument) {
                    cHistoryActivePage.Remove(key);
                }
            }
        }

        /// <summary>
        /// Removes history for one document in one pane only; entries for the same document in
        /// other panes are kept. The baseline for the pane is dropped only if it points at that
        /// document in that pane.
        /// </summary>
        internal void ProcessTabClose(ViewManager pViewManager, DocumentContext pDocumentContext) {
            //Remove backward history
            for (int i = cBackwardHistory.Count - 1; i >= 0; i--) {
                // Runs from the end so RemoveAt keeps the remaining indices valid; each entry's
                // tab is read through its context's Tag.
                DocumentContext.PagePosition position = cBackwardHistory[i];
                PDFDocumentTab docTab = position.DocumentContext.Tag as PDFDocumentTab;
                if (docTab.Document == pDocumentContext.Document && docTab.ViewManager == pViewManager) {
                    cBackwardHistory.RemoveAt(i);
                }
            }

            //Remove forward history
            for (int i = cForwardHistory.Count - 1; i >= 0; i--) {
                DocumentContext.PagePosition position = cForwardHistory[i];
                PDFDocumentTab docTab = position.DocumentContext.Tag as PDFDocumentTab;
                if (docTab.Document == pDocumentContext.Document && docTab.ViewManager == pViewManager) {
                    cForwardHistory.RemoveAt(i);
                }
            }

            //Remove the Pagepositions
            DocumentContext.PagePosition position2 = null;
            // TryGetValue leaves position2 null when the pane has no baseline, and that case is
            // skipped.
            cHistoryActivePage.TryGetValue(pViewManager, out position2);
            if (position2 != null) {
                PDFDocumentTab docTab = position2.DocumentContext.Tag as PDFDocumentTab;
                if (position2.DocumentContext.Document == pDocumentContext.Document && docTab.ViewManager == pViewManager) {
                    cHistoryActivePage.Remove(pViewManager);
                }
            }
        }

        /// <summary>
        /// Stops the settling timer on every canvas before clearing the backward, forward and
        /// baseline collections. DoSplit, DoUnsplit and Switch call it, so history never spans a
        /// change of pane layout.
        /// </summary>
        public void ClearHistory() {
            foreach (ViewManager v in cViewManagerList) {
                v.DocumentCanvas.StopSettlingTimer();
            }
            cBackwardHistory.Clear();
            cForwardHistory.Clear();
            cHistoryActivePage.Clear();
        }

        /// <summary>
        /// Pops the newest forward entry. If its tab still has a pane, that pane's current baseline
        /// goes to backward history, the popped position becomes the baseline, and the tab is
        /// activated with the selector kept. Otherwise the page set path below is tried.
        /// </summary>
        public void Forward() {
            if (cForwardHistory != null && cForwardHistory.Count > 0) {
                foreach (ViewManager v in cViewManagerList) {
                    v.DocumentCanvas.StopSettlingTimer();
                }

                //Read position
                int originalIndex = cForwardHistory.Count - 1;
                DocumentContext.PagePosition position = cForwardHistory[originalIndex];
                cForwardHistory.RemoveAt(originalIndex);

                //Check the view that is referenced by the position
                //if it's there then we'll restore the position
                //else we'll select it from thumbnails
                PDFDocumentTab docTab = position.DocumentContext.Tag as PDFDocumentTab;
                // The tab's pane is used as the key for the baseline swap.
                ViewManager view = docTab.ViewManager;

                //Restore for a viewmanager
                if (view != null) {
                    DocumentContext.PagePosition posPrev = null;
                    if (cHistoryActivePage.TryGetValue(view, out posPrev)) {
                        cBackwardHistory.Add(posPrev);
                    }
                    cHistoryActivePage[view] = position;
                    ActivateDocumentTab(position, false, true, true);
                }
                //Restore for a page in a pageset
                else {
                    // Page set restore: the file is looked up by the remote path for a DMS
                    // document, otherwise by the base file name, together with the page index.
                    // Nothing happens when the Sets tab or the page set item is missing.
                    DockTabPageSet pSetTab = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
                    if (pSetTab != null) {
                        String fileName;
                        if (position.DocumentContext.Document.DMSDocument != null) {
                            fileName = position.DocumentContext.Document.DMSDocument.RemoteFilePath;
                        } else {
                            fileName = position.DocumentContext.Document.BaseFileName;
                        }

                        int pageIndex = position.PageIndex;

                        //Find out if we can even restore
                        PageSetItem pageSetItem = pSetTab.PageSetBEXFile.GetPageSetItem(fileName, pageIndex);
                        if (pageSetItem != null) {
                            //Save forward history
                            List<DocumentContext.PagePosition> posForwardHistory = new List<DocumentContext.PagePosition>(cForwardHistory);

                            //Go
                            pSetTab.PageSetBEXFile.ActivatePageSetItem(pageSetItem);

                            //Re-add forward history
                            cForwardHistory = new List<DocumentContext.PagePosition>(posForwardHistory);

                            //Now add backward history
                            DocumentContext.PagePosition posCurrent = null;
                            // The active pane's baseline is pushed to backward history and then
                            // removed, so the next reported position seeds a fresh baseline
                            // instead of creating another entry.
                            if (cHistoryActivePage.TryGetValue(cActiveViewManager, out posCurrent)) {
                                cBackwardHistory.Add(posCurrent);
                            }
                            cHistoryActivePage.Remove(cActiveViewManager);
                        }
                    }
                }

                //If we failed then we just won't do anything
                Redline.Core.RefreshDisplay();
            }
        }

        /// <summary>
        /// Mirror of Forward: pops the newest backward entry. When its tab has a pane, that pane's
        /// current baseline goes to forward history and the popped position becomes the baseline.
        /// Otherwise the page set path is tried.
        /// </summary>
        public void Backward() {
            if (cBackwardHistory.Count > 0) {
                foreach (ViewManager v in cViewManagerList) {
                    v.DocumentCanvas.StopSettlingTimer();
                }

                //Read position
                int originalIndex = cBackwardHistory.Count - 1;
                // The newest entry is the one pushed most recently by ProcessPagePositionChanged
                // or Forward.
                DocumentContext.PagePosition position = cBackwardHistory[originalIndex];
                cBackwardHistory.RemoveAt(originalIndex);

                //Check the view that is referenced by the position
                //if it's there then we'll restore the position
                //else we'll select it from thumbnails
                PDFDocumentTab docTab = position.DocumentContext.Tag as PDFDocumentTab;
                ViewManager view = docTab.ViewManager;

                //Restore for a viewmanger
                DocumentContext.PagePosition posPrev = null;
                if (view != null) {
                    if (cHistoryActivePage.TryGetValue(view, out posPrev)) {
                        cForwardHistory.Add(posPrev);
                    }
                    // The baseline is replaced so the next position change compares against the
                    // restored page.
                    cHistoryActivePage[view] = position;
                    ActivateDocumentTab(position, false, true, true);
                }
                //Restore for a page in a pageset
                else {
                    // Same page set lookup as Forward: remote path for DMS documents, base file
                    // name otherwise.
                    DockTabPageSet pSetTab = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
                    if (pSetTab != null) {
                        String fileName;
                        if (position.DocumentContext.Document.DMSDocument != null) {
                            fileName = position.DocumentContext.Document.DMSDocument.RemoteFilePath;
                        } else {
                            fileName = position.DocumentContext.Document.BaseFileName;
                        }

                        int pageIndex = position.PageIndex;

                        //Find out if we can even restore (If not there is no harm)
                        PageSetItem pageSetItem = pSetTab.PageSetBEXFile.GetPageSetItem(fileName, pageIndex);
                        if (pageSetItem != null) {
                            //Save forward history
                            List<DocumentContext.PagePosition> posForwardHistory = new List<DocumentContext.PagePosition>(cForwardHistory);

                            //Go
                            pSetTab.PageSetBEXFile.ActivatePageSetItem(pageSetItem);

                            //Re-add forward history
                            cForwardHistory = new List<DocumentContext.PagePosition>(posForwardHistory);

                            //Now add backward history
                            DocumentContext.PagePosition posCurrent = null;
                            // In this branch the active pane's baseline goes to forward history,
                            // so Forward can return to it, and the baseline is then removed.
                            if (cHistoryActivePage.TryGetValue(cActiveViewManager, out posCurrent)) {
                                cForwardHistory.Add(posCurrent);
                            }
                            cHistoryActivePage.Remove(cActiveViewManager);
                        }
                    }
                }

                //If we failed then we just won't do anything
                Redline.Core.RefreshDisplay();
            }
        }

        /// <summary>
        /// Lets callers enable or disable the Back command.
        /// </summary>
        public bool ContainsBackwardHistory {
            get {
                return cBackwardHistory.Count > 0;
            }
        }

        /// <summary>
        /// Lets callers enable or disable the Forward command.
        /// </summary>
        public bool ContainsForwardHistory {
            get {
                return cForwardHistory.Count > 0;
            }
        }

        #endregion

        #region Tab Selection

        /// <summary>
        /// Moves to the previous tab. At the first tab it wraps to the previous pane in
        /// cViewManagerList, or to the last pane when the active one is at index 0, and selects
        /// that pane's last tab. Example: panes [A, B] with A active on its first tab gives B's
        /// last tab. If that pane has no tabs nothing happens; empty panes are not skipped.
        /// </summary>
        internal void SelectLeft() {
            ADocumentTab activeTab = cActiveViewManager.ActiveTab;
            List<ADocumentTab> tabs = cActiveViewManager.TabsAll;

            int count = tabs.Count;
            // Nothing happens when the active pane has no active tab.
            if (activeTab != null && count > 0) {
                int index = tabs.IndexOf(activeTab);
                if (index > 0) {
                    //We are going left within this viewmanager
                    cActiveViewManager.ActiveTab = tabs[index - 1];
                } else {
                    int viewManagerCount = cViewManagerList.Count;
                    int myIndex = cViewManagerList.IndexOf(cActiveViewManager);

                    ViewManager nextManager = null;
                    if (myIndex > 0) {
                        nextManager = cViewManagerList[myIndex - 1];
                    } else {
                        nextManager = cViewManagerList[viewManagerCount - 1];
                    }

                    tabs = nextManager.TabsAll;
                    if (tabs.Count > 0) {
                        // The pane is activated before its tab is set, so switch notifications see
                        // the pane's previous active tab.
                        ActivateViewManager(nextManager);
                        nextManager.ActiveTab = tabs[tabs.Count - 1];
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of SelectLeft: the next tab, or at the last tab the first tab of the next pane,
        /// wrapping from the last pane to index 0. A pane without tabs stops the move.
        /// </summary>
        internal void SelectRight() {
            ADocumentTab activeTab = cActiveViewManager.ActiveTab;
            List<ADocumentTab> tabs = cActiveViewManager.TabsAll;

            int count = tabs.Count;
            if (activeTab != null && count > 0) {
                int index = tabs.IndexOf(activeTab);
                if (index < count - 1) {
                    //We are going right within this viewmanager
                    cActiveViewManager.ActiveTab = tabs[index + 1];
                } else {
                    int viewManagerCount = cViewManagerList.Count;
                    int myIndex = cViewManagerList.IndexOf(cActiveViewManager);

                    ViewManager nextManager = null;
                    if (myIndex < viewManagerCount - 1) {
                        nextManager = cViewManagerList[myIndex + 1];
                    } else {
                        nextManager = cViewManagerList[0];
                    }

                    tabs = nextManager.TabsAll;
                    if (tabs.Count > 0) {
                        // Here the tab is set before the pane is activated, the reverse of
                        // SelectLeft, so ActivateViewManager sees the new tab as the active one.
                        nextManager.ActiveTab = tabs[0];
                        ActivateViewManager(nextManager);
                    }
                }
            }
        }

        #endregion

        #region Navigation Bar

        /// <summary>
        /// Flips the shared flag through NavBarSetVisible, which does the layout work.
        /// </summary>
        public void NavBarVisibleToggle() {
            NavBarSetVisible(!cIsNavBarVisible);
        }

        public bool IsNavBarVisible() {
            return cIsNavBarVisible;
        }

        /// <summary>
        /// Does nothing when the value is unchanged. Only the active nav bar is shown or hidden,
        /// and the main focus control is shortened by that bar's height: with a height of 700 and a
        /// bar of 30 it becomes 670, and 700 when hidden.
        /// </summary>
        public void NavBarSetVisible(bool pVisible) {
            if (pVisible == cIsNavBarVisible) {
                return;
            }

            cIsNavBarVisible = pVisible;

            ANavBar pdfNavBar = ActiveNavBar;
            pdfNavBar.Visible = cIsNavBarVisible;
            if (pVisible) {
                mMainFocusControl.Height = Height - pdfNavBar.Height;
            } else {
                mMainFocusControl.Height = Height;
            }
        }

        #endregion

        #region Split Viewer

        /// <summary>
        /// A pane sits in a SplitterPanel, so its grandparent is the SplitContainer. The
        /// orientation of that container is swapped, and the split is then halved again through
        /// BalanceSplitSingle.
        /// </summary>
        public void ToggleSplitOrientation() {
            if (!IsSplit) {
                return;
            }

            SplitContainer splitContainer = cActiveViewManager.Parent.Parent as SplitContainer;
            if (splitContainer == null) {
                return;
            }

            switch (splitContainer.Orientation) {
                case Orientation.Horizontal:
                    splitContainer.Orientation = Orientation.Vertical;
                    break;

                case Orientation.Vertical:
                    splitContainer.Orientation = Orientation.Horizontal;
                    break;
            }

            BalanceSplitSingle(cActiveViewManager);
        }

        /// <summary>
        /// Gathers everything into the first docked pane, then shows two documents next to each
        /// other. It returns false when either document has no PDF tab there. On success it splits
        /// and turns on synchronized views as a global preference.
        /// </summary>
        public bool ShowSideBySide(Document pDocument1, Document pDocument2) {
            //Unsplit first
            UnsplitAll();

            //Then show
            PDFDocumentTab docTab1 = cActiveViewManager.GetTab(pDocument1) as PDFDocumentTab;
            PDFDocumentTab docTab2 = cActiveViewManager.GetTab(pDocument2) as PDFDocumentTab;
            if (docTab1 == null || docTab2 == null) {
                return false;
            }

            //Do it like this so the synchronizing is done correctly
            cActiveViewManager.ActiveTab = docTab1;
            cActiveViewManager.ActiveTab = docTab2;

            //Split then sync views
            Switch();
            // The synchronize preference stays on after this call; SynchronizeViews reads it on
            // each canvas change.
            APreferences.Keg.SynchronizeViews = true;

            Redline.Core.RefreshDisplay();
            return true;
        }

        /// <summary>
        /// Splits the active pane and clones its active tab into the new pane. Refreshing is
        /// suspended for the whole operation and resumed in finally, including on the early returns
        /// for too small a view.
        /// </summary>
        public void DoSplit(Orientation pOrientation) {
            //Can we split
            if (!CanSplit()) {
                return;
            }

            ADocumentTab docTab = cActiveViewManager.ActiveTab;
            if (docTab == null) {
                return;
            }

            if (!docTab.CanSplit) {
                return;
            }

            try {
                Redline.Core.DoSuspendRefresh();

                //See if we can split, make sure that we have enough space available in the control to be split
                Control activeManagerParent = cActiveViewManager.Parent;
                switch (pOrientation) {
                    case Orientation.Horizontal: {
                            //We add in the navbar when the view manager sits directly in the main focus control
                            int height = 0;
                            // The start nav bar's height is added only when the pane sits directly
                            // in the main focus control, not when it is already nested in a split.
                            if (activeManagerParent == mMainFocusControl) {
                                height = cStartNavBar.Height;
                            }
                            height += cActiveViewManager.SelectorHeight;

                            // Example: with a nav bar of 30 and a selector of 25, a parent height
                            // of 311 is refused because 311 ≤ 256 + 55, while 312 is allowed.
                            if (activeManagerParent.Height <= 256 + height) {
                                Redline.Core.DoErrorMessage(Mirilix.Windows.Properties.Resources.ErrStrViewTooSmallToSplit);
                                return;
                            }
                        }
                        break;

                    case Orientation.Vertical: {
                            // Vertical splits only compare the parent's width with 256; no bar or
                            // selector height is added.
                            if (activeManagerParent.Width <= 256) {
                                Redline.Core.DoErrorMessage(Mirilix.Windows.Properties.Resources.ErrStrViewTooSmallToSplit);
                                return;
                            }
                        }
                        break;
                }

                //Do the split
                //Create split container
                SplitContainer splitContainer = new SplitContainer();
                // Docked to fill so the container takes the pane's place in its parent.
                splitContainer.Dock = DockStyle.Fill;
                splitContainer.Orientation = pOrientation;
                splitContainer.BorderStyle = BorderStyle.None;
                splitContainer.SplitterWidth = 7;
                splitContainer.BackColor = ColorUtil.BB_COLOR_TABLE.ControlLightLight;
                // The container is added before the pane is removed, and the pane is then placed
                // in Panel1; each split therefore nests one more container in the pane's former
                // parent.
                activeManagerParent.Controls.Add(splitContainer);

                //Place the current viewmanager to panel 1
                activeManagerParent.Controls.Remove(cActiveViewManager);
                splitContainer.Panel1.Controls.Add(cActiveViewManager);

                //Create the second viewmanager
                ViewManager viewManager = new ViewManager();
                // The new pane shares the view parent, so GetViewManagerCount, GetNextViewManager
                // and DoUnsplit treat it as part of the same window.
                viewManager.SetViewParent(cActiveViewManager.ViewParent);
                viewManager.Dock = DockStyle.Fill;
                cViewManagerList.Add(viewManager);
                splitContainer.Panel2.Controls.Add(viewManager);

                //Have the manager set the same tab as the active
                viewManager.CloneAndActivateDocumentTab(docTab);

                // Match the CollapsedWidth and FlagsWidth property between the two viewers
                viewManager.DocumentView.FlagsCollapsed = cActiveViewManager.DocumentView.FlagsCollapsed;
                // Both panes start with the same flags collapsed state and width.
                viewManager.DocumentView.FlagsWidth = cActiveViewManager.DocumentView.FlagsWidth;

                // Match the autohideheader property to revu
                viewManager.AutoHideHeader = Revu.Application.RevuControl.HasMouseDocHeaders();

                //And make sure we focus the activeview manager
                ActivateViewManager(viewManager);

                //And that both get the same treatment
                BalanceSplitSingle(cActiveViewManager);

                // History is cleared because the pane layout has changed.
                ClearHistory();
            } finally {
                // Refreshing resumes here even when an exception occurs.
                Redline.Core.DoResumeRefresh();
            }
        }

        /// <summary>
        /// Removes the active pane from its split and merges its tabs into another pane of the same
        /// window. It returns false when not split, when an unsplit is already running, or when the
        /// container or its parent is missing. The sibling panel's controls replace the container
        /// in its parent.
        /// </summary>
        public bool DoUnsplit() {
            if (!IsSplit)
                return false;

            if (cIsCheckingForClosedTabs)
                return false;

            try {
                // Set before any change so tab closures caused by this method cannot start another
                // unsplit.
                cIsCheckingForClosedTabs = true;
                Redline.Core.DoSuspendRefresh();

                SplitContainer splitContainer = cActiveViewManager.Parent.Parent as SplitContainer;
                if (splitContainer == null) {
                    return false;
                }

                //We only care about the parent
                Panel panel = null;
                // The panel that survives is the one that does not hold the active pane.
                if (cActiveViewManager.Parent == splitContainer.Panel1) {
                    panel = splitContainer.Panel2;
                } else {
                    panel = splitContainer.Panel1;
                }

                Control parent = splitContainer.Parent;
                if (parent == null) {
                    return false;
                }

                //Save the order of the controls
                List<Control> controlList = new List<Control>();
                // The controls are copied first because AddRange below re-parents them, which
                // would change the panel's collection during enumeration.
                foreach (Control c in panel.Controls) {
                    controlList.Add(c);
                }

                // Removing the container detaches both panels; the active pane goes with it and is
                // destroyed below.
                parent.Controls.Remove(splitContainer);

                //Re-Add the controls
                parent.Controls.AddRange(controlList.ToArray());

                //Update the doc tabs belonging to the other viewManager
                int index = cViewManagerList.IndexOf(cActiveViewManager);
                // Searches backwards with wraparound for a pane that shares the active pane's view
                // parent. Example: panes [A, B, C] with A active start at index 2 (C); if C
                // belongs to an undocked form the search moves on to B.
                index--;
                if (index < 0) {
                    index = cViewManagerList.Count - 1;
                }
                ViewManager otherViewManager = cViewManagerList[index];
                while (otherViewManager.ViewParent != cActiveViewManager.ViewParent || otherViewManager == cActiveViewManager) {
                    index--;
                    if (index < 0) {
                        index = cViewManagerList.Count - 1;
                    }
                    otherViewManager = cViewManagerList[index];
                }

                //Figure out whether anything has changed
                List<ADocumentTab> current = new List<ADocumentTab>(otherViewManager.TabsAll);
                // The active pane's tabs are copied before RemoveAllDocumentTabs empties the live
                // list.
                List<ADocumentTab> changed = new List<ADocumentTab>(cActiveViewManager.TabsAll);

                //Try and find a valid activeTab
                ADocumentTab activeTab = cActiveViewManager.ActiveTab;
                ADocumentTab otherActiveTab = otherViewManager.ActiveTab;
                PDFDocumentTab currentPDF = activeTab as PDFDocumentTab;
                // If the other pane already shows the active tab's document, that tab becomes the
                // other pane's active tab.
                if (currentPDF != null) {
                    foreach (ADocumentTab currentTab in current) {
                        PDFDocumentTab currentTabPDF = currentTab as PDFDocumentTab;
                        if (currentTabPDF != null && currentTabPDF.Document == currentPDF.Document) {
                            otherActiveTab = currentTabPDF;
                            break;
                        }
                    }
                }

                //Remove all the additional tabs
                ViewManager viewManager = cActiveViewManager;
                // All tabs are detached from the leaving pane first, then re-homed or cleaned up
                // one by one.
                viewManager.RemoveAllDocumentTabs(false, true);

                // A PDF tab whose document the other pane already shows is cleaned up instead of
                // added; every other tab, including non-PDF ones, moves across.
                foreach (ADocumentTab changedTab in changed) {
                    //Before we add we need to see if this viewmanager has the actual document that's in the other view manager
                    PDFDocumentTab changedPDFDocTab = changedTab as PDFDocumentTab;
                    bool add = false;
                    if (changedPDFDocTab != null) {
                        foreach (ADocumentTab currentTab in current) {
                            PDFDocumentTab currentTabPDF = currentTab as PDFDocumentTab;
                            if (currentTabPDF != null && changedPDFDocTab.Document == currentTabPDF.Document) {
                                add = true;
                                break;
                            }
                        }
                    }

                    //We haven't found a similar document, add it
                    if (!add) {
                        otherViewManager.AddDocumentTab(changedTab, false);
                        //Get out out otherActiveTab if we accidently added it
                        if (changedTab == activeTab) {
                            // If the previously active tab was moved, it stays the active tab
                            // after the merge.
                            otherActiveTab = changedTab;
                        }
                    } else {
                        // Cleanup releases the duplicate tab, since the other pane already has a
                        // tab for the document.
                        changedTab.Cleanup();
                    }
                }

                // Activation happens before the leaving pane is destroyed, so the switch
                // notifications can still read its state.
                ActivateViewManager(otherViewManager);

                //Remove the cActiveViewTab
                cViewManagerList.Remove(viewManager);
                // The pane is removed from the shared list and destroyed; nothing else refers to
                // it after this.
                viewManager.Destroy();

                //If we found a valid view manager activeTab then switch to it
                otherViewManager.ActiveTab = otherActiveTab;

                //this will call OnEnter for DocumentCanvas and set focus on it.
                cActiveViewManager.DocumentView.Focus();

                // History is cleared because a pane has gone.
                ClearHistory();
            } finally {
                Redline.Core.DoResumeRefresh();

                cIsCheckingForClosedTabs = false;

                // The view refresh runs in finally, after refreshing has been resumed, so the
                // remaining pane is repainted on every path.
                Redline.Core.DoViewRefresh(cActiveViewManager.DocumentView);
            }

            return true;
        }

        /// <summary>
        /// Removes the form's pane from the shared list, destroys it and closes the form, which
        /// then leaves cUndockedViews through its FormClosed handler.
        /// </summary>
        public void CloseUndockedView(FormUndockedView pUndockedView, ViewManager pViewManager) {
            cViewManagerList.Remove(pViewManager);
            pViewManager.Destroy();
            pUndockedView.Close();
        }

        /// <summary>
        /// Removes a pane that has no documents. An unsplit pane in an undocked form closes that
        /// form, while an unsplit docked pane stays. A split pane is collapsed like DoUnsplit but
        /// without merging tabs or changing the active pane; ProcessDocClose activates another pane
        /// afterwards when needed.
        /// </summary>
        public void DoUnsplitEmpty(ViewManager pViewManager) {
            if (pViewManager.DocumentCount > 0) {
                return;
            }
            if (cIsCheckingForClosedTabs) {
                return;
            }

            if (!IsSplitInternal(pViewManager)) {
                var undockedView = pViewManager.ViewParent as FormUndockedView;
                if (undockedView != null) {
                    CloseUndockedView(undockedView, pViewManager);
                }
                return;
            }

            try {
                // Same reentrancy guard as DoUnsplit, released in finally.
                cIsCheckingForClosedTabs = true;
                Redline.Core.DoSuspendRefresh();

                SplitContainer splitContainer = pViewManager.Parent.Parent as SplitContainer;
                if (splitContainer == null) {
                    return;
                }

                //We only care about the parent
                Panel panel = null;
                if (pViewManager.Parent == splitContainer.Panel1) {
                    panel = splitContainer.Panel2;
                } else {
                    panel = splitContainer.Panel1;
                }

                Control parent = splitContainer.Parent;
                if (parent == null) {
                    return;
                }

                //Save the order of the controls
                List<Control> controlList = new List<Control>();
                // Controls are copied before re-parenting, as in DoUnsplit.
                foreach (Control c in panel.Controls) {
                    controlList.Add(c);
                }

                parent.Controls.Remove(splitContainer);

                //Re-Add the controls
                parent.Controls.AddRange(controlList.ToArray());

                // The empty pane leaves the list and is destroyed; its sibling panel's controls
                // now sit in the former container's place.
                cViewManagerList.Remove(pViewManager);
                pViewManager.Destroy();
            } finally {
                Redline.Core.DoResumeRefresh();

                cIsCheckingForClosedTabs = false;
            }
        }

        /// <summary>
        /// Puts the splitter of the pane's container at half of the two panels' combined size. When
        /// the container sits directly in the view parent's main focus control and that sum is odd,
        /// this control grows by one pixel first. Example: panels 300 + 301 give 601, so Height
        /// grows by 1, the size becomes 602 and SplitterDistance is 301. Nested containers are
        /// never resized.
        /// </summary>
        public void BalanceSplitSingle(ViewManager pViewManager) {
            if (!IsSplit) {
                return;
            }

            SplitContainer splitContainer = pViewManager.Parent.Parent as SplitContainer;
            if (splitContainer == null) {
                return;
            }

            // Avoid resizing the view that is the parent of ViewManager as it shifts the views around.
            // (changing form size causes SourceCaret artifacts, shifting pages around in SourceCompare)
            bool resizeParent = (splitContainer.Parent == pViewManager.ViewParent.MainFocusControl);

            int size = 0;
            // Horizontal containers stack their panels, so heights are added; vertical containers
            // add widths.
            switch (splitContainer.Orientation) {
                case Orientation.Horizontal:
                    size = splitContainer.Panel1.Height + splitContainer.Panel2.Height;
                    // Make the even ... By resizing the form ...
                    if (resizeParent && (size % 2 == 1)) {
                        this.Height += 1;
                        size++;
                    }
                    break;

                case Orientation.Vertical:
                    size = splitContainer.Panel1.Width + splitContainer.Panel2.Width;
                    // The issue is that there isn't any way to calculate the width of the splitter and get it so it always splits at
                    // half, therefore it ends up 1 pixel off sometimes, to prevent this we simply make the containing form larger so it's always even 
                    if (resizeParent && (size % 2 == 1)) {
                        this.Width += 1;
                        size++;
                    }
                    break;
            }

            // The splitter width itself is not part of the sum, so this is half of the panel space
            // only.
            splitContainer.SplitterDistance = size / 2;
        }

        /// <summary>
        /// Rebalances the whole tree of the active pane's window so each pane gets a share of space
        /// proportional to the number of panes on each side.
        /// </summary>
        public void BalanceSplit() {
            if (!IsSplit) {
                return;
            }

            Control mainFocusControl = cActiveViewManager.ViewParent.MainFocusControl;
            int count = 0;

            BalanceSplit(mainFocusControl, ref count);
        }

        /// <summary>
        /// pCount counts the single-child controls visited so far; only the first, the root
        /// container, may grow this control to make its size even. Example: Panel1 holds 2 panes
        /// and Panel2 holds 1, so the factor is 2/3 and a width of 900 puts the splitter at 600.
        /// </summary>
        private void BalanceSplit(Control pControl, ref int pCount) {
            if (pControl.Controls.Count == 1) {
                pCount += 1;

                Control c = pControl.Controls[0];

                if (c is SplitContainer) {
                    SplitContainer container = c as SplitContainer;

                    int panel1Count = GetNumViewManagers(container.Panel1);
                    int panel2Count = GetNumViewManagers(container.Panel2);
                    // The float division gives the fraction of space for Panel1; both counts are
                    // at least 1 when each panel holds a pane or a container of panes.
                    float factor = (float)panel1Count / (float)(panel1Count + panel2Count);

                    int size = 0;
                    switch (container.Orientation) {
                        case Orientation.Horizontal:
                            size = container.Panel1.Height + container.Panel2.Height;
                            // Make the even ... By resizing the form ... The size is the window size, not the control size hence this if statement
                            if (pCount == 1 && (size % 2 == 1)) {
                                this.Height += 1;
                                size++;
                            }
                            break;

                        case Orientation.Vertical:
                            size = container.Panel1.Width + container.Panel2.Width;
                            // Make the even ... By resizing the form ... The size is the window size, not the control size hence this if statement
                            if (pCount == 1 && (size % 2 == 1)) {
                                this.Width += 1;
                                size++;
                            }
                            break;
                    }

                    // The cast truncates, so a size of 901 with factor 1/3 gives 300.
                    container.SplitterDistance = (int)(size * factor);
                    BalanceSplit(container.Panel1, ref pCount);
                    BalanceSplit(container.Panel2, ref pCount);
                } else if (c is ViewManager) {
                    ViewManager viewManager = c as ViewManager;
                    // Each leaf pane zooms to fit its page after its container's splitter has
                    // moved.
                    viewManager.DocumentCanvas.ZoomFit(ZoomFitEnu.Page);
                }
            }
        }

        /// <summary>
        /// Counts the panes under a panel recursively. A panel with no control or with more than
        /// one control counts as 0.
        /// </summary>
        private int GetNumViewManagers(Panel pPanel) {
            //Just one view manager
            int result = 0;

            if (pPanel.Controls.Count == 1) {
                Control c = pPanel.Controls[0];
                if (c is ViewManager) {
                    result++;
                } else if (c is SplitContainer) {
                    SplitContainer container = c as SplitContainer;
                    result += GetNumViewManagers(container.Panel1);
                    result += GetNumViewManagers(container.Panel2);
                }
            }

            return result;
        }

        /// <summary>
        /// Moves the active tab into another pane. When the window is not split, a vertical split
        /// with an empty new pane in Panel2 is created first; unlike DoSplit, no tab is cloned into
        /// it. Balancing, history clearing and focus follow only when that new split was created.
        /// </summary>
        public void Switch() {
            //See if we can switch
            if (!PassAllSwitchChecks()) {
                return;
            }

            ViewManager viewManagerSplit = null;
            bool needsBalance = false;
            if (!IsSplit) {
                Control activeManagerParent = cActiveViewManager.Parent;

                //Create split container
                SplitContainer splitContainer = new SplitContainer();
                splitContainer.Dock = DockStyle.Fill;
                splitContainer.Orientation = Orientation.Vertical;
                splitContainer.BorderStyle = BorderStyle.None;
                splitContainer.SplitterWidth = 7;
                splitContainer.BackColor = ColorUtil.BB_COLOR_TABLE.ControlLightLight;
                activeManagerParent.Controls.Add(splitContainer);

                //Place the current viewmanager to panel 1
                activeManagerParent.Controls.Remove(cActiveViewManager);
                splitContainer.Panel1.Controls.Add(cActiveViewManager);

                //Create the second viewmanager
                viewManagerSplit = new ViewManager();
                viewManagerSplit.SetViewParent(cActiveViewManager.ViewParent);
                viewManagerSplit.Dock = DockStyle.Fill;
                cViewManagerList.Add(viewManagerSplit);
                splitContainer.Panel2.Controls.Add(viewManagerSplit);

                // Match the CollapsedWidth and FlagsWidth property between the two viewers
                viewManagerSplit.DocumentView.FlagsCollapsed = cActiveViewManager.DocumentView.FlagsCollapsed;
                viewManagerSplit.DocumentView.FlagsWidth = cActiveViewManager.DocumentView.FlagsWidth;

                // Match the autohideheader property to revu
                viewManagerSplit.AutoHideHeader = Revu.Application.RevuControl.HasMouseDocHeaders();

                //And that both get the same treatment
                needsBalance = true;
            }

            //Cover 1 document
            if (ActiveViewManager.TabsAll.Count == 1) {
                // Reached only in an existing split, since PassAllSwitchChecks requires more than
                // one tab when unsplit. The single tab is merged into the other pane by DoUnsplit.
                DoUnsplit();
            } else {
                // The target is the freshly created pane when one was made above, otherwise the
                // nearest other pane in the same window.
                ViewManager viewManager = viewManagerSplit;
                //Try and find the closest viewmanager that isn't us and is valid
                if (viewManager == null) {
                    viewManager = GetNextViewManager();
                }

                //Move the tab to the other viewmanager
                ADocumentTab doc = cActiveViewManager.ActiveTab;
                // The tab is removed from the source pane, the target pane is activated, and then
                // the tab is added so it lands in the now active pane.
                ActiveViewManager.RemoveDocumentTab(doc, true, false, false);
                ActivateViewManager(viewManager);
                ActiveViewManager.AddDocumentTab(doc, true);
            }

            //And make sure we focus the activeview manager
            if (needsBalance) {
                // The new split is evened out and history is cleared because the layout changed.
                BalanceSplit();
                ClearHistory();

                //this will call OnEnter for DocumentCanvas and set focus on it.
                cActiveViewManager.DocumentView.Focus();
            }
        }

        /// <summary>
        /// Returns null when the active pane is not split; otherwise searches backwards with
        /// wraparound, as DoUnsplit does, for a pane with the same view parent that is not the
        /// active one.
        /// </summary>
        private ViewManager GetNextViewManager() {
            if (!IsSplit) {
                return null;
            }

            int index = cViewManagerList.IndexOf(cActiveViewManager);
            index--;
            if (index < 0) {
                index = cViewManagerList.Count - 1;
            }
            ViewManager otherViewManager = cViewManagerList[index];
            while (otherViewManager.ViewParent != cActiveViewManager.ViewParent || otherViewManager == cActiveViewManager) {
                index--;
                if (index < 0) {
                    index = cViewManagerList.Count - 1;
                }
                otherViewManager = cViewManagerList[index];
            }

            return otherViewManager;
        }

        /// <summary>
        /// True when the active pane's grandparent is a SplitContainer.
        /// </summary>
        public bool IsSplit {
            get {
                return IsSplitInternal(cActiveViewManager);
            }
        }

        /// <summary>
        /// A pane's parent is a SplitterPanel when it is split, so the grandparent decides. A pane
        /// with no parent is not split.
        /// </summary>
        private bool IsSplitInternal(ViewManager pViewManager) {
            Control p = pViewManager.Parent;
            if (p == null) {
                return false;
            }

            p = p.Parent;
            if (p is SplitContainer) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Read-only view of the flag that ActivateDocumentTab sets while following.
        /// </summary>
        internal bool IsRefreshing {
            get {
                return cIsRefreshing;
            }
        }

        #endregion

        #region Operations

        /// <summary>
        /// Shows a stored page position, which history navigation relies on. The tab's pane is
        /// activated, and the position is applied immediately, or deferred through an activation
        /// handler while the pane is loading and the tab is not yet active. A full view refresh
        /// runs when the pane changed, when the position cannot use a light refresh, or when the
        /// tab changed; otherwise only a light refresh runs.
        /// </summary>
        internal void ActivateDocumentTab(DocumentContext.PagePosition pPagePosition, bool pFollowing, bool pActivate, bool pKeepSelector) {
            try {
                if (pFollowing) {
                    // Marks the refresh as a follow; the finally block clears the flag on every
                    // path.
                    cIsRefreshing = true;
                }

                DocumentContext documentContext = pPagePosition.DocumentContext;
                PDFDocumentTab docTab = documentContext.Tag as PDFDocumentTab;
                ViewManager viewManager = docTab.ViewManager;

                // ActivateViewManager returns true only when the active pane actually changed,
                // which forces the full refresh.
                bool fullRefresh = ActivateViewManager(viewManager);
                if (!pPagePosition.CanLightRefresh) {
                    fullRefresh = true;
                }

                //Apply the position once the tab has opened, or right away
                if (viewManager.IsLoading() && viewManager.ActiveTab != docTab) {
                    // The deferred delegate captures pPagePosition and pFollowing and runs when
                    // the pane reports that the tab has been activated.
                    viewManager.SetActivationHandler(delegate(DocumentContext pDocumentContext) {
                        pPagePosition.ApplyPosition(pFollowing);
                    });
                } else {
                    pPagePosition.ApplyPosition(pFollowing);
                }

                // The tab is switched only when pActivate or pFollowing is set; with pKeepSelector
                // false the selector is hidden first.
                if (pActivate || pFollowing) {
                    if (viewManager.ActiveTab != docTab) {
                        if (!pKeepSelector) {
                            viewManager.HideSelector(true);
                        }
                        viewManager.ActiveTab = docTab;
                        fullRefresh = true;
                    }
                }

                // The full path refreshes the whole view; the light path only repaints the canvas
                // of the context.
                if (fullRefresh) {
                    Redline.Core.DoViewRefresh(documentContext.DocumentView);
                } else {
                    documentContext.DocumentCanvas.LightRefresh(true);
                }
            } finally {
                cIsRefreshing = false;
            }
        }

        /// <summary>
        /// When the document is shown in more than one pane and the active pane has a PDF tab for
        /// it, only that tab and its history are removed. Otherwise the user is asked through
        /// CheckClosingFiles and, on approval, the whole document is closed through cDocuments.
        /// </summary>
        public void Close(Document pDocument) {
            //Only remove the tab when the document is shown in other views as well
            if (cViewManagerList.Count > 1 && GetOpenViewCount(pDocument) > 1) {
                PDFDocumentTab docTab = cActiveViewManager.GetTab(pDocument) as PDFDocumentTab;
                if (docTab != null) {
                    ProcessTabClose(cActiveViewManager, docTab.DocumentContext);
                    // The second argument is the negation of DocumentOpenInPlace, the same value
                    // ProcessDocClose passes.
                    cActiveViewManager.RemoveDocumentTab(pDocument, !DocumentOpenInPlace, true, false);
                    return;
                }
            }

            // A refusal from CheckClosingFiles leaves the document open.
            if (Revu.Application.CheckClosingFiles(false, new List<Document> { pDocument })) {
                cDocuments.Close(pDocument, false);
            }
        }

        /// <summary>
        /// Closes everything in the active pane except its active tab. In a split, a PDF document
        /// shown in another pane loses only this tab while the rest are closed as documents;
        /// unsplit, every PDF and package document is closed. Tabs of other types are always just
        /// removed.
        /// </summary>
        public void CloseOther() {
            ViewManager viewManager = ActiveViewManager;
            ADocumentTab activeTab = viewManager.ActiveTab;
            List<Document> documents = new List<Document>();
            List<ADocumentTab> tabs = new List<ADocumentTab>();

            if (IsSplit) {
                foreach (ADocumentTab tab in viewManager.TabsAll) {
                    if (tab != activeTab) {
                        if (tab is PDFDocumentTab) {
                            Document document = (tab as PDFDocumentTab).Document;
                            if (GetOpenViewCount(document) > 1) {
                                tabs.Add(tab);
                            } else {
                                documents.Add(document);
                            }
                        } else if (tab is PDFPackageTab) {
                            documents.Add((tab as PDFPackageTab).Document);
                        } else {
                            tabs.Add(tab);
                        }
                    }
                }
            } else {
                foreach (ADocumentTab tab in viewManager.TabsAll) {
                    if (tab != activeTab) {
                        if (tab is PDFDocumentTab) {
                            documents.Add((tab as PDFDocumentTab).Document);
                        } else if (tab is PDFPackageTab) {
                            documents.Add((tab as PDFPackageTab).Document);
                        } else {
                            tabs.Add(tab);
                        }
                    }
                }
            }

            bool closeTabs = true;
            // All documents are checked with one CheckClosingFiles call; if it refuses, none are
            // closed and the tab-only removals below are skipped as well.
            if (documents.Count > 0) {
                if (Revu.Application.CheckClosingFiles(false, documents)) {
                    foreach (Document document in documents) {
                        cDocuments.Close(document, false);
                    }
                } else {
                    closeTabs = false;
                }
            }

            // PDF tabs also have their history pruned before removal; other tabs are removed
            // directly.
            if (closeTabs) {
                foreach (ADocumentTab tab in tabs) {
                    PDFDocumentTab pdfTab = tab as PDFDocumentTab;
                    if (pdfTab != null) {
                        ProcessTabClose(viewManager, pdfTab.DocumentContext);
                        viewManager.RemoveDocumentTab(pdfTab.Document, true, true, false);
                    } else {
                        viewManager.RemoveDocumentTab(tab, true, true, false);
                    }
                }
            }
        }

        /// <summary>
        /// Counts panes that have a tab for the document, not tabs; each pane counts at most once.
        /// </summary>
        public int GetOpenViewCount(Document pDocument) {
            int count = 0;
            foreach (ViewManager viewManager in cViewManagerList) {
                if (viewManager.GetTab(pDocument) != null) {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Counts the leaf panes in a window by reading the first child of its main focus control,
        /// which must have at least one child. A lone pane counts 1; a SplitContainer is counted
        /// recursively.
        /// </summary>
        public int GetViewManagerCount(IViewContainer pContainer) {
            Control mainFocusControl = pContainer.MainFocusControl;
            Control control = mainFocusControl.Controls[0];
            SplitContainer splitContainer = control as SplitContainer;
            if (splitContainer != null) {
                return CountViewManagers(splitContainer);
            }
            return 1;
        }

        /// <summary>
        /// Each panel's first control is either a nested container, which is counted recursively,
        /// or a leaf that counts 1. Example: Panel1 holds a pane and Panel2 holds a container of
        /// two panes, giving 3.
        /// </summary>
        private int CountViewManagers(SplitContainer pSplitContainer) {
            int count = 0;

            Control control = pSplitContainer.Panel1.Controls[0];
            SplitContainer splitContainer = control as SplitContainer;
            if (splitContainer != null) {
                count += CountViewManagers(splitContainer);
            } else {
                count++;
            }

            control = pSplitContainer.Panel2.Controls[0];
            splitContainer = control as SplitContainer;
            if (splitContainer != null) {
                count += CountViewManagers(splitContainer);
            } else {
                count++;
            }

            return count;
        }

        /// <summary>
        /// PDF and package tabs route to Close(Document), which may prompt the user. Other tabs are
        /// removed only if they belong to the active pane; when that empties the pane, a split is
        /// collapsed, or an undocked form is closed and the first pane in the list is activated.
        /// </summary>
        public void Close(ADocumentTab pDocumentTab) {
            if (pDocumentTab is PDFDocumentTab) {
                PDFDocumentTab pdfDocTab = pDocumentTab as PDFDocumentTab;
                Close(pdfDocTab.Document);
                return;
            }

            if (pDocumentTab is PDFPackageTab) {
                PDFPackageTab packageTab = pDocumentTab as PDFPackageTab;
                Close(packageTab.Document);
                return;
            }

            if (cActiveViewManager.TabsAll.Contains(pDocumentTab)) {
                cActiveViewManager.RemoveDocumentTab(pDocumentTab, true, true, false);
                if (cActiveViewManager.DocumentCount == 0) {
                    if (IsSplit) {
                        DoUnsplit();
                        return;
                    }

                    FormUndockedView undockedView = cActiveViewManager.ViewParent as FormUndockedView;
                    if (undockedView != null) {
                        CloseUndockedView(undockedView, cActiveViewManager);
                        ActivateViewManager(cViewManagerList[0]);
                    }
                }
            }
        }

        /// <summary>
        /// UnsplitAll first gathers every tab into the first docked pane. The tabs are copied to an
        /// array because Close removes them from TabsAll while the loop runs.
        /// </summary>
        internal void CloseAll() {
            UnsplitAll();

            ADocumentTab[] tabs = cActiveViewManager.TabsAll.ToArray();
            foreach (ADocumentTab tab in tabs) {
                Close(tab);
            }
        }

        /// <summary>
        /// Collapses all splits and pulls the tabs of undocked forms into the first docked pane.
        /// The forms are walked from last to first; each form's first pane is activated, unsplit
        /// until it is no longer split, and its tabs moved. Finally the main window is unsplit the
        /// same way.
        /// </summary>
        internal void UnsplitAll() {
            ViewManager firstViewManager = GetFirstViewManager(this);

            //Move the tabs of all undocked views back
            for (int i = cUndockedViews.Count - 1; i >= 0; i--) {
                FormUndockedView undockedView = cUndockedViews[i];
                ViewManager viewManager = GetFirstViewManager(undockedView);
                if (viewManager != null) {
                    ActivateViewManager(viewManager);
                    // Each DoUnsplit removes one pane and merges its tabs, so the loop ends when
                    // the active pane no longer sits in a SplitContainer.
                    while (IsSplit) {
                        DoUnsplit();
                    }

                    ADocumentTab[] tabs = cActiveViewManager.TabsAll.ToArray();
                    foreach (ADocumentTab tab in tabs) {
                        // The tabs move without the removal side effects that the other calls
                        // request.
                        cActiveViewManager.RemoveDocumentTab(tab, false, false, false);
                        firstViewManager.AddDocumentTab(tab, false);
                    }
                }
            }

            ActivateViewManager(firstViewManager);
            while (IsSplit) {
                DoUnsplit();
            }
        }

        /// <summary>
        /// Returns the first leaf pane of a window's split tree by following Panel1 at every level.
        /// </summary>
        public ViewManager GetFirstViewManager(IViewContainer pViewContainer) {
            return ProcessGetFirstViewManager(pViewContainer.MainFocusControl);
        }

        /// <summary>
        /// Controls[0] must exist. A pane is returned directly, a container is descended through
        /// Panel1, and any other control gives null.
        /// </summary>
        public ViewManager ProcessGetFirstViewManager(Control pControl) {
            Control control = pControl.Controls[0];
            ViewManager viewManager = control as ViewManager;
            if (viewManager != null) {
                return viewManager;
            }

            SplitContainer splitContainer = control as SplitContainer;
            if (splitContainer != null) {
                return FindFirstViewManager(splitContainer);
            }
            return null;
        }

        /// <summary>
        /// Recurses through Panel1 only, so the result is the top-left-most pane of the tree.
        /// </summary>
        private ViewManager FindFirstViewManager(SplitContainer pSplitContainer) {
            Control control = pSplitContainer.Panel1.Controls[0];
            ViewManager viewManager = control as ViewManager;
            if (viewManager != null) {
                return viewManager;
            }

            SplitContainer splitContainer = control as SplitContainer;
            if (splitContainer != null) {
                return FindFirstViewManager(splitContainer);
            }
            return null;
        }

        /// <summary>
        /// Makes a pane active and raises the switch notifications in order: before-view-switch,
        /// before-context-switch, the assignment, tab state updates for both panes, focus, view
        /// switch, context switch, package switch, and finally nav bar layout. It returns false
        /// without any effect when the pane is already active; ActivateDocumentTab uses the return
        /// value to decide on a full refresh.
        /// </summary>
        internal bool ActivateViewManager(ViewManager pViewManager) {
            ViewManager previousViewManager = cActiveViewManager;
            if (pViewManager == cActiveViewManager) {
                return false;
            }

            // The before-view-switch notification is raised only when the outgoing pane shows a
            // PDF tab.
            if (cActiveViewManager != null && cActiveViewManager.ActiveTab is PDFDocumentTab) {
                Redline.Core.DoBeforeViewSwitch(cActiveViewManager.DocumentView);
            }

            DocumentContext previousContext = previousViewManager != null && previousViewManager.ActiveTab is PDFDocumentTab
                ? (previousViewManager.ActiveTab as PDFDocumentTab).DocumentContext : null;
            DocumentContext nextContext = pViewManager.ActiveTab is PDFDocumentTab
                ? (pViewManager.ActiveTab as PDFDocumentTab).DocumentContext : null;
            // A context switch is signaled when either side has a PDF context, so moving from a
            // PDF tab to a non-PDF tab passes null as the next context.
            bool contextSwitch = previousContext != null || nextContext != null;
            if (contextSwitch && previousViewManager != null && previousViewManager.ActiveTab != null) {
                Redline.Core.DoBeforeDocumentContextSwitch(previousContext, nextContext);
            }

            // Tab states are updated on both panes after the assignment, so each sees which pane
            // is now active.
            cActiveViewManager = pViewManager;
            previousViewManager.UpdateTabStates();
            cActiveViewManager.UpdateTabStates();

            ADocumentTab activeTab = cActiveViewManager.ActiveTab;
            if (activeTab != null) {
                activeTab.DoFocus();
            }

            // The view switch notification is raised only when the incoming pane shows a PDF tab.
            if (nextContext != null) {
                Redline.Core.DoViewSwitch(cActiveViewManager.DocumentView);
            }

            if (contextSwitch) {
                Redline.Core.DoDocumentContextSwitch(nextContext);
            }

            if (cActiveViewManager.ActiveTab is PDFPackageTab) {
                Redline.Core.DoPackageDocumentSwitch((cActiveViewManager.ActiveTab as PDFPackageTab).Document.PackageDocument);
            }

            if (cActiveViewManager.ActiveTab != null) {
                // Shows the nav bar for the new active tab and hides the others.
                ProcessActiveDocumentTabLayoutChanged(cActiveViewManager.ActiveTab);
            }

            return true;
        }

        /// <summary>
        /// Switch is allowed when the pane is split or has more than one tab, and when the other
        /// pane does not already show the active PDF document. A non-PDF active tab skips the
        /// duplicate check.
        /// </summary>
        internal bool PassAllSwitchChecks() {
            if (!IsSplit && cActiveViewManager.TabsAll.Count <= 1) {
                return false;
            }

            //The other view must not already show the active document
            ViewManager nextViewManager = GetNextViewManager();
            if (nextViewManager != null) {
                PDFDocumentTab activeTab = cActiveViewManager.ActiveTab as PDFDocumentTab;
                if (activeTab != null) {
                    List<ADocumentTab> tabs = nextViewManager.TabsAll;
                    foreach (ADocumentTab tab in tabs) {
                        PDFDocumentTab pdfTab = tab as PDFDocumentTab;
                        if (pdfTab != null && pdfTab.Document == activeTab.Document) {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Refuses once the window already holds 16 panes, and when there is no active tab or the
        /// active tab reports that it cannot be split.
        /// </summary>
        internal bool CanSplit() {
            IViewContainer viewParent = cActiveViewManager.ViewParent;
            if (GetViewManagerCount(viewParent) >= 16) {
                return false;
            }

            ADocumentTab activeTab = cActiveViewManager.ActiveTab;
            if (activeTab == null) {
                return false;
            }

            if (!activeTab.CanSplit) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Makes every other pane's active PDF tab follow the given canvas. It runs only when there
        /// is more than one pane, the preference is on, the canvas has a context, and the canvas is
        /// the active one. Each follower then gets a light refresh.
        /// </summary>
        internal void SynchronizeViews(DocumentCanvas pDocumentCanvas) {
            if (cViewManagerList.Count <= 1 || !APreferences.Keg.SynchronizeViews) {
                return;
            }

            DocumentContext documentContext = pDocumentCanvas.DocumentContext;
            if (documentContext == null) {
                return;
            }

            if (pDocumentCanvas != Redline.Core.ActiveDocumentCanvas) {
                return;
            }

            // defaultMode is true when the mode preference equals its enum's default value, that
            // is the member with value 0.
            bool defaultMode = APreferences.Keg.SynchronizeViewsMode == default(APreferences.SynchronizeViewsModeEnum);
            foreach (ViewManager viewManager in cViewManagerList) {
                if (viewManager.DocumentCanvas != pDocumentCanvas) {
                    PDFDocumentTab docTab = viewManager.ActiveTab as PDFDocumentTab;
                    if (docTab != null) {
                        docTab.DocumentContext.SynchronizeWith(documentContext, defaultMode);
                        viewManager.DocumentCanvas.LightRefresh(false);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the scrollbar preferences to every pane. Full screen hides both scrollbars.
        /// Otherwise the horizontal bar follows the preference, the vertical bar is shown, and a
        /// change of side also relayouts the pane's selector. Each property is assigned only when
        /// it differs.
        /// </summary>
        internal void RefreshScrollBars() {
            bool showHorizontal = APreferences.Keg.HorizontalScrollbar;
            bool verticalOnLeft = APreferences.Keg.ShowVerticalScrollbarOnLeft;

            foreach (ViewManager viewManager in cViewManagerList) {
                DocumentView documentView = viewManager.DocumentView;
                if (Revu.Application.ProfileManager.FullScreen) {
                    documentView.HScrollBarPanelVisible = false;
                    documentView.VScrollBarVisible = false;
                } else {
                    if (documentView.HScrollBarPanelVisible != showHorizontal) {
                        documentView.HScrollBarPanelVisible = showHorizontal;
                    }
                    documentView.VScrollBarVisible = true;
                    if (documentView.VScrollBarOnLeft != verticalOnLeft) {
                        documentView.SetVScrollbarSide(verticalOnLeft);
                        viewManager.GetSelector().RefreshLayout();
                    }
                }
            }
        }

        /// <summary>
        /// Reacts to a document being closed: its tabs leave every pane, emptied panes are
        /// collapsed or closed, the first pane is activated if the active one emptied, and the
        /// start screen appears when the only docked pane is empty. History is then pruned, unless
        /// the document belongs to a page set.
        /// </summary>
        private void ProcessDocClose(Document pDocument) {
            try {
                cIsClosing = true;

                // The list is copied because DoUnsplitEmpty removes panes from cViewManagerList
                // during the loops below.
                List<ViewManager> viewManagers = new List<ViewManager>(cViewManagerList);
                foreach (ViewManager viewManager in viewManagers) {
                    viewManager.RemoveDocumentTab(pDocument, !DocumentOpenInPlace, true, false);
                    viewManager.DocumentCanvas.ProcessDocClose(pDocument);
                }

                //Remove the views that are now empty
                bool activeEmptied = false;
                // Runs over the copied list, which may still contain panes already destroyed by an
                // earlier DoUnsplitEmpty in this loop.
                foreach (ViewManager viewManager in viewManagers) {
                    if (viewManager.DocumentCount == 0) {
                        if (viewManager == cActiveViewManager) {
                            activeEmptied = true;
                        }
                        DoUnsplitEmpty(viewManager);
                    }
                }

                List<ViewManager> dockedViewManagers = new List<ViewManager>();
                foreach (ViewManager viewManager in cViewManagerList) {
                    if (!(viewManager.ViewParent is FormUndockedView)) {
                        dockedViewManagers.Add(viewManager);
                    }
                }

                if (activeEmptied) {
                    // Index 0 is the first pane ever created, which stays docked.
                    ActivateViewManager(cViewManagerList[0]);
                }

                // The start screen appears only when exactly one docked pane is left, it has no
                // tabs, and the active pane is not in an undocked form.
                if (dockedViewManagers.Count == 1 && dockedViewManagers[0].TabsAll.Count == 0 && !(cActiveViewManager.ViewParent is FormUndockedView)) {
                    ShowStartNavBar();
                }

                Redline.Core.RefreshDisplay();

                DockTabPageSet pageSetTab = null;
                // IsLoaded is checked first, so an unloaded Sets tab counts as no page set.
                if (Redline.Core.DockTabs.IsLoaded("Sets")) {
                    pageSetTab = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
                }

                // History for a page-set document is kept so Backward can reopen it through the
                // page set; only forward history is dropped.
                if (pageSetTab == null || !pageSetTab.IsInPageSet(pDocument)) {
                    RemoveDocumentHistory(pDocument);
                    foreach (ViewManager v in cViewManagerList) {
                        v.DocumentCanvas.StopSettlingTimer();
                    }
                } else {
                    cForwardHistory.Clear();
                }
            } finally {
                cIsClosing = false;
            }
        }

        /// <summary>
        /// Runs after a tab is closed by the user, but not while the core is closing or while
        /// ProcessDocClose is running. An emptied active pane is collapsed if split, or, if unsplit
        /// and hosted by an undocked form, its form is closed and the first pane is activated
        /// before returning. The start screen check follows.
        /// </summary>
        internal void ProcessDocumentTabClosed(ADocumentTab pDocumentTab) {
            if (!Redline.Core.Closing && !cIsClosing) {
                if (cActiveViewManager.DocumentCount == 0) {
                    if (!IsSplit) {
                        FormUndockedView undockedView = cActiveViewManager.ViewParent as FormUndockedView;
                        if (undockedView != null) {
                            // The close goes through the application's dock container instance of
                            // this class.
                            Revu.Application.DockContainer.DocumentViewManager.CloseUndockedView(undockedView, cActiveViewManager);
                            ActivateViewManager(cViewManagerList[0]);
                            return;
                        }
                    } else {
                        DoUnsplit();
                    }
                }

                List<ViewManager> dockedViewManagers = new List<ViewManager>();
                foreach (ViewManager viewManager in cViewManagerList) {
                    if (!(viewManager.ViewParent is FormUndockedView)) {
                        dockedViewManagers.Add(viewManager);
                    }
                }

                // The same start screen condition as in ProcessDocClose.
                if (dockedViewManagers.Count == 1 && dockedViewManagers[0].TabsAll.Count == 0 && !(cActiveViewManager.ViewParent is FormUndockedView)) {
                    ShowStartNavBar();
                }

                Redline.Core.RefreshDisplay();
            }
        }

        /// <summary>
        /// Places a newly opened document. When the main focus control's first child is a hidden
        /// pane, left by ShowStartNavBar, the active pane is made visible again and that child
        /// becomes the target. The zoom-on-open handler is set before any tab exists. Placement
        /// tries the page set rules, then replacement in place, then appending a tab. The canvas
        /// refresh is bracketed by BeginRefresh and EndRefresh.
        /// </summary>
        private void ProcessDocOpen(Document pDocument, bool pKeepSelector) {
            DocumentCanvas s = null;
            try {
                ViewManager viewManager = cActiveViewManager;
                // Only a direct child pane qualifies; when the first child is a SplitContainer the
                // cast gives null and the active pane is used.
                ViewManager pViewManagerClear = mMainFocusControl.Controls[0] as ViewManager;
                if (pViewManagerClear != null && !pViewManagerClear.Visible)
                {
                    AddNewHistoryViewManager();
                    viewManager = pViewManagerClear;
                }
                // The selector stays visible only when pKeepSelector is true.
                viewManager.HideSelector(!pKeepSelector);

                s = viewManager.DocumentCanvas;
                s.BeginRefresh();

                //Set the zoomtype before we actually open so that the cache can be mapped properly
                viewManager.SetActivationHandler(s.ProcessZoomOpen);

                // The in-place attempt runs only when the page set rules did not place the
                // document.
                bool selected = ActivateExistingDocumentTab(pDocument);
                if (!selected && !OpenDocumentInPlace(pDocument)) {
                    viewManager.AddDocumentTab(pDocument);
                }

                //if we asked to grab the other view manager set it's active
                if (viewManager != cActiveViewManager) {
                    // The target pane is activated if it is not the active one already.
                    ActivateViewManager(viewManager);
                }
            } finally {
                // EndRefresh is in finally so the canvas never stays in refresh mode.
                s.EndRefresh();
            }
        }

        /// <summary>
        /// Replaces the active tab with the new document when in-place opening is on, the active
        /// tab is a PDF tab whose document is open and not dirty, and that document has no DMS
        /// source or its source cannot be edited. The old tab is closed first and the new one
        /// inserted at its index. Example: an old tab at index 2 gives an insert at 2; an index of
        /// -1 is clamped to 0.
        /// </summary>
        private bool OpenDocumentInPlace(Document pDocument) {
            if (cIsOpenDocumentInPlace) {
                PDFDocumentTab prevTab = cActiveViewManager.ActiveTab as PDFDocumentTab;
                Document prevDoc = prevTab != null ? prevTab.Document : null;

                if (prevDoc != null && !prevDoc.IsClosed && !prevDoc.IsDirty) {
                    //We don't want to replace a Microsoft Access document tab
                    DradeZa.Dependencies.IDocumentSource dmsDocPrev = prevDoc.DMSDocument;
                    if (dmsDocPrev == null || !dmsDocPrev.CanEdit(false)) {
                        try {
                            // Header layout is suspended during the close and insert and resumed
                            // in finally, even when false is returned.
                            cActiveViewManager.SuspendHeaderLayout();
                            int index = cActiveViewManager.TabsAll.IndexOf(prevTab);

                            // This goes through Close(ADocumentTab), so a document shown elsewhere
                            // loses only this tab and otherwise the user may be asked to confirm.
                            Close(prevTab);
                            cActiveViewManager.InsertDocumentTab(pDocument, Math.Max(index, 0));
                        } catch (Exception) {
                            // Any exception falls back to false, so ProcessDocOpen appends a
                            // normal tab instead.
                            return false;
                        } finally {
                            cActiveViewManager.ResumeHeaderLayout();
                        }
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Applies the page set placement rules and returns true when it placed the document; false
        /// lets ProcessDocOpen continue. A document outside any page set is never placed here.
        /// </summary>
        private bool ActivateExistingDocumentTab(Document pDocument) {
            DockTabPageSet pageSetTab = null;
            if (Redline.Core.DockTabs.IsLoaded("Sets")) {
                pageSetTab = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
            }

            if (pageSetTab != null && pageSetTab.IsInPageSet(pDocument)) {
                PDFDocumentTab prevTab = cActiveViewManager.ActiveTab as PDFDocumentTab;
                Document prevDoc = prevTab != null ? prevTab.Document : null;

                // The replacement options apply only when the active PDF tab's document is open,
                // clean, not editable through a DMS source, and itself part of the page set.
                if (prevDoc != null && !prevDoc.IsClosed && !prevDoc.IsDirty) {
                    //We don't want to replace a Microsoft Access document tab
                    DradeZa.Dependencies.IDocumentSource dmsDocPrev = prevDoc.DMSDocument;
                    if (dmsDocPrev == null || !dmsDocPrev.CanEdit(false)) {
                        if (pageSetTab.IsInPageSet(prevDoc)) {
                            // The option is read as an int: 0 inserts at the old tab's index and
                            // closes the old tab if the page set allows closing documents, 1
                            // appends, 2 inserts at the front, and any other value returns false.
                            int pageSetOpenDocumentOption = (int)WinPreferences.Keg.PageSetOpenDocumentOption;
                            switch (pageSetOpenDocumentOption) {
                                case 0:
                                    try {
                                        cActiveViewManager.SuspendHeaderLayout();
                                        int index = cActiveViewManager.TabsAll.IndexOf(prevTab);

                                        // Unlike OpenDocumentInPlace, the new tab is inserted
                                        // before the old one is closed.
                                        cActiveViewManager.InsertDocumentTab(pDocument, Math.Max(index, 0));
                                        if (pageSetTab.PageSetBEXFile != null && pageSetTab.PageSetBEXFile.CanCloseDocuments) {
                                            Close(prevTab);
                                        }
                                    } catch (Exception) {
                                        return false;
                                    } finally {
                                        cActiveViewManager.ResumeHeaderLayout();
                                    }
                                    return true;

                                case 1:
                                    cActiveViewManager.AddDocumentTab(pDocument);
                                    return true;

                                case 2:
                                    cActiveViewManager.InsertDocumentTab(pDocument, 0);
                                    return true;

                                default:
                                    return false;
                            }
                        }
                    }
                }

                // Reached when the replacement rules did not apply: 0 appends and 1 inserts at the
                // front; other values fall through to false.
                switch ((int)WinPreferences.Keg.PageSetOpenDocumentEditOption) {
                    case 0:
                        cActiveViewManager.AddDocumentTab(pDocument);
                        return true;

                    case 1:
                        cActiveViewManager.InsertDocumentTab(pDocument, 0);
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Finishes opening a document. If the active pane has a PDF tab for it, the context is
        /// marked opened and the core is told whether that tab is active. A sequence of prompts
        /// follows, each remembered under its own key by the show-again manager: layers,
        /// certification or signatures, PDF/A, and untitled viewports.
        /// </summary>
        private void ProcessDocOpened(Document pDocument) {
            PDFDocumentTab docTab = cActiveViewManager.GetTab(pDocument) as PDFDocumentTab;
            if (docTab != null) {
                DocumentContext document = docTab.DocumentContext;

                // Opened is set before the core is notified so listeners see the final state.
                document.Opened = true;

                bool isActiveTab = (cActiveViewManager.ActiveTab == docTab);
                Redline.Core.DoDocumentContextOpened(document, isActiveTab);
            }

            //Check if layer indicator is on, if so prompt to open layers
            OCProperties ocprops = pDocument.DocCatalog.OCProperties;
            // The layer prompt appears only when the catalog asks for the warning and the Layers
            // tab is not loaded or not docked.
            if (ocprops != null && ocprops.ShowLayerWarning) {
                DockTabLayers layer = null;
                if (Redline.Core.DockTabs.IsLoaded("Layers")) {
                    layer = Redline.Core.DockTabs["Layers"] as DockTabLayers;
                }

                // Tab not showing, ask user whether to show it. 
                // Layer selection are disabled if the tab is not opened.
                if (layer == null || !layer.IsDocked) {
                    DialogResult result = Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.Yes_No,
                        DialogMessage.DialogMessageEnum.Question, Mirilix.Windows.Properties.Resources.MsgStrLayerIndicator, "LayerIndicator");
                    if (result == DialogResult.Yes) {
                        // When the tab was not loaded, it is fetched through the indexer before
                        // ShowTab.
                        if (layer == null) {
                            layer = Redline.Core.DockTabs["Layers"] as DockTabLayers;
                        }
                        layer.ShowTab();
                    }
                }
            }

            //Certification detection
            DigitalSignature perms = pDocument.DocCatalog.PermsDocMDP;
            // A certification signature takes precedence: the else-if below means a certified
            // document never also shows the plain signature prompt.
            if (perms != null && perms.IsCertification) {
                DockTabSignatures signatures = null;
                if (Redline.Core.DockTabs.IsLoaded("Signatures")) {
                    signatures = Redline.Core.DockTabs["Signatures"] as DockTabSignatures;
                }

                // The prompt is skipped when the Signatures tab is loaded and shown.
                bool hideCertificationPrompt = signatures != null && signatures.IsShown;
                if (!hideCertificationPrompt) {
                    DialogResult result = Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.Yes_No,
                        DialogMessage.DialogMessageEnum.Question, Mirilix.Windows.Properties.Resources.MsgStrCertificateIndicator, "CertificateIndicator");
                    if (result == DialogResult.Yes) {
                        Redline.Core.DockTabs["Signatures"].ShowTab();
                    }
                }
            } //Signature detection
            else if (pDocument.DocCatalog.AcroForm != null && pDocument.DocCatalog.AcroForm.IsSigned) {
                // Signed forms get their own prompt, skipped in the same way when the Signatures
                // tab is visible.
                DockTabSignatures signatures = null;
                if (Redline.Core.DockTabs.IsLoaded("Signatures")) {
                    signatures = Redline.Core.DockTabs["Signatures"] as DockTabSignatures;
                }

                bool hideSignaturePrompt = signatures != null && signatures.IsShown;
                if (!hideSignaturePrompt) {
                    DialogResult result = Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.Yes_No,
                        DialogMessage.DialogMessageEnum.Question, Mirilix.Windows.Properties.Resources.MsgStrSignatureIndicator, "SignatureIndicator");
                    if (result == DialogResult.Yes) {
                        Redline.Core.DockTabs["Signatures"].ShowTab();
                    }
                }
            }

            //Certified PDFA detection
            string pdfaConfLevel = pDocument.DocCatalog.PDFArchiveFormat;
            // A non-empty PDF/A conformance level triggers the prompt, with the level inserted
            // into the message.
            if (!string.IsNullOrEmpty(pdfaConfLevel)) {
                DockTabProperties propertiesTab = Redline.Core.DockTabs["Properties"] as DockTabProperties;
                if (!propertiesTab.IsShown) {
                    DialogResult result = Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.Yes_No,
                        DialogMessage.DialogMessageEnum.Question, string.Format(Mirilix.Windows.Properties.Resources.MsgStrPDFAIndicator, pdfaConfLevel), "PDFAIndicator");
                    if (result == DialogResult.Yes) {
                        propertiesTab.ShowTab();
                    }
                }
            }

            // The viewport cleanup is offered only for documents whose security flags allow
            // editing.
            if (pDocument.DocSecurityFlags.CanEdit) {
                DialogResult viewportResult;

                //Check if we should prompt about viewports being in an edit
                //session before checking for untitled ones
                if (!Redline.Core.DialogShowAgainManager.TryGetSavedDialogResult("ViewportWarning", out viewportResult))
                    viewportResult = DialogResult.None;

                // A remembered No skips the scan; a remembered Yes or no stored answer lets the
                // scan and prompt run.
                if (viewportResult != DialogResult.No) {
                    //Prompt if we have untitled viewports
                    bool hasUntitledViewports = false;
                    // The scan stops at the first page with untitled viewports.
                    foreach (var page in pDocument.DocCatalog.Pages) {
                        if (page.HasUntitledViewports) {
                            hasUntitledViewports = true;
                            break;
                        }
                    }

                    if (hasUntitledViewports) {
                        viewportResult = Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.Yes_No,
                            DialogMessage.DialogMessageEnum.Question, Mirilix.Windows.Properties.Resources.MsgStrUntitledViewportQuestion, "ViewportWarning");

                        if (viewportResult == DialogResult.Yes) {
                            try {
                                // All deletions run in one transaction that rebuilds viewports, so
                                // they form one step, and TransactionEnd is in finally.
                                pDocument.TransactionStart(Mirilix.Windows.Properties.Resources.StrClearAllViewports, DocTransRebuildEnum.VIEWPORTS, null);
                                foreach (var page in pDocument.DocCatalog.Pages) {
                                    var viewPorts = page.ViewPorts;
                                    // Iterating from the end keeps indices valid as viewports are
                                    // deleted; read-only and titled viewports are kept.
                                    for (int i = viewPorts.Count - 1; i >= 0; --i) {
                                        ViewPort viewport = viewPorts[i];
                                        if (!viewport.Readonly && viewport.IsUntitled) {
                                            page.DeleteViewport(viewport);
                                        }
                                    }

                                    // The whole-page viewport is not part of the list above, so it
                                    // is checked separately with the same rules.
                                    ViewPort wholePageViewPort = page.ViewPortWholePage;
                                    if (wholePageViewPort != null && !wholePageViewPort.Readonly && wholePageViewPort.IsUntitled)
                                        page.DeleteViewport(wholePageViewPort);
                                }
                            } finally {
                                pDocument.TransactionEnd();
                                Redline.Core.DoViewRefresh();

                                // The measurements tab is refreshed only when it is loaded, and
                                // then for the tab's active page.
                                if (Redline.Core.DockTabs.IsLoaded("Measurements")) {
                                    var measure = Redline.Core.DockTabs["Measurements"] as DockTabMeasure2;
                                    measure.RefreshDisplay(true);
                                    measure.RefreshPage(docTab.DocumentContext.ActivePage);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called whenever the active tab's layout changes, including from ActivateViewManager. A
        /// hidden active pane is shown again. The tab's nav bar follows the shared visibility flag,
        /// the main focus control is shortened by its height, and every other nav bar is hidden. A
        /// tab without a nav bar leaves the bars unchanged.
        /// </summary>
        internal void ProcessActiveDocumentTabLayoutChanged(ADocumentTab pDocumentTab) {
            //Show the active view manager if it is hidden
            if (!cActiveViewManager.Visible) {
                AddNewHistoryViewManager();
            }

            if (pDocumentTab != null) {
                //Set our navbar
                ANavBar navBar = pDocumentTab.NavBar;
                if (navBar != null) {
                    SuspendLayout();
                    try {
                        //Always set the active navbar to be visible
                        if (cIsNavBarVisible) {
                            // Example: a control 700 high with a 30 px bar gives the main focus
                            // control 670.
                            navBar.Visible = cIsNavBarVisible;
                            mMainFocusControl.Height = Height - navBar.Height;
                        } else {
                            navBar.Visible = false;
                            mMainFocusControl.Height = Height;
                        }

                        //Set all other navbars to be invisible
                        foreach (ANavBar n in cNavBarList) {
                            // Bars are compared by reference, so only the tab's own bar stays
                            // visible.
                            if (n != navBar) {
                                n.Visible = false;
                            }
                        }
                    } finally {
                        ResumeLayout();
                    }
                }
            }
        }

        /// <summary>
        /// Updates the title of every PDF tab showing the detached document, in every pane, using
        /// the document's dirty state.
        /// </summary>
        private void ProcessRemoteDocumentDetach(Document pDocument) {
            foreach (var viewManager in cViewManagerList) {
                foreach (var doc in viewManager.TabsAll) {
                    var pdfDoc = doc as PDFDocumentTab;
                    if (pdfDoc != null && pdfDoc.Document == pDocument) {
                        pdfDoc.UpdateDocTitle(pDocument.IsDirty, false);
                    }
                }
            }
        }

        /// <summary>
        /// Hands reactivation to the application, which decides how to bring the document forward.
        /// </summary>
        private void ProcessDocReactivate(Document pDocument) {
            Revu.Application.ActivateDocument(pDocument);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Converts the screen point to each visible canvas's client coordinates and returns the
        /// first canvas that contains it, in cViewManagerList order; null when none does.
        /// </summary>
        public DocumentCanvas GetDocumentCanvasFromPoint(Point pScreenPoint) {
            foreach (ViewManager vm in cViewManagerList) {
                DocumentCanvas canvas = vm.DocumentCanvas;
                if (canvas.Visible) {
                    Point p = canvas.PointToClient(pScreenPoint);
                    if (canvas.ClientRectangle.Contains(p))
                        return canvas;
                }
            }
            return null;
        }

        #endregion

        #region Support Methods

        /// <summary>
        /// Wired to Load in InitializeComponent. Every nav bar is re-snapped to the bottom, the
        /// main focus control is sized by the start nav bar's height, and a minimum size is set.
        /// Example: a bar of 30 and a selector of 25 give a minimum size of 128 × 183.
        /// </summary>
        private void ProcessControlResize(object pSender, System.EventArgs e) {
            foreach (ANavBar n in cNavBarList) {
                ProcessNavBarSizeChange(n);
            }

            if (cIsNavBarVisible) {
                mMainFocusControl.Height = Height - cStartNavBar.Height;
            } else {
                mMainFocusControl.Height = Height;
            }

            MinimumSize = new Size(128, 128 + cStartNavBar.Height + cActiveViewManager.SelectorHeight);
        }

        /// <summary>
        /// Places the bar at the bottom of this control: with Height 700 and a bar of 30 it sits at
        /// y = 670.
        /// </summary>
        private void ProcessNavBarSizeChange(ANavBar pNavBar) {
            pNavBar.UpdateSizes();
            pNavBar.Location = new Point(0, Height - pNavBar.Height);
        }

        #endregion

        #region IEnumerable<ViewManager> Members

        /// <summary>
        /// Counts every pane, including those in undocked forms.
        /// </summary>
        public int Count {
            get {
                return cViewManagerList.Count;
            }
        }

        /// <summary>
        /// Indexes cViewManagerList directly, so an index out of range throws.
        /// </summary>
        public ViewManager this[int pIndex] {
            get {
                return cViewManagerList[pIndex];
            }
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
        /// </returns>
        public IEnumerator<ViewManager> GetEnumerator() {
            // Yields from the live list; adding or removing panes while a caller enumerates makes
            // the next MoveNext throw InvalidOperationException.
            foreach (ViewManager obj in cViewManagerList) {
                yield return obj;
            }
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
        /// </returns>
        System.Collections.IEnumerator IEnumerable.GetEnumerator() {
            // Same live enumeration as the generic version, typed as object.
            foreach (object obj in cViewManagerList) {
                yield return obj;
            }
        }

        #endregion



        /// <summary>
        /// Wired to the main focus control's MouseDown. On a right click the click point, relative
        /// to that control, is converted to screen coordinates for the empty-area context menu.
        /// </summary>
        private void DocumentViewManager_MouseDown(object sender, MouseEventArgs e) {
            if (e.Button == MouseButtons.Right) {
                Point control = mMainFocusControl.PointToScreen(e.Location);
                Revu.Application.MenuManager.ShowEmptyContextMenu(control);
            }
        }

        #region MainFocusControl
        /// <summary>
        /// The root of this window's split tree: its first child is either a ViewManager or a
        /// SplitContainer, which GetViewManagerCount and ProcessGetFirstViewManager rely on.
        /// </summary>
        public Control MainFocusControl {
            get {
                return mMainFocusControl;
            }
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Disposes the designer's component container when present, then the base control.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentViewManager));
            this.mMainFocusControl = new Mirilix.Windows.View.MainFocusControl();
            this.cStartNavBar = new Mirilix.Windows.View.NavBar.StartNavBar();
            this.SuspendLayout();
            // 
            // mMainFocusControl
            // 
            resources.ApplyResources(this.mMainFocusControl, "mainFocusControl");
            this.mMainFocusControl.BackColor = System.Drawing.Color.Gray;
            this.mMainFocusControl.Name = "mainFocusControl";
            this.mMainFocusControl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DocumentViewManager_MouseDown);
            // 
            // cStartNavBar
            // 
            resources.ApplyResources(this.cStartNavBar, "startNavBar");
            this.cStartNavBar.Name = "startNavBar";
            // 
            // DocumentViewManager
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Gray;
            this.Controls.Add(this.cStartNavBar);
            this.Controls.Add(this.mMainFocusControl);
            this.MinimumSize = new System.Drawing.Size(32, 32);
            this.Name = "DocumentViewManager";
            this.Load += new System.EventHandler(this.ProcessControlResize);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
