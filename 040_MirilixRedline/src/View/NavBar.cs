/*
 * Provides the document toolbar. A left panel holds layout, split and zoom buttons, and a right
 * panel holds page navigation, history, dimmer, shift-key and document property buttons. After
 * SetRedline connects it to the application object, button handlers pass each action to the active
 * view manager or document view. RefreshDisplay then reads state back from them to set enabled,
 * checked and label states. Navigation history lives in three structures shared by
 * activeInfo_OnActiveChange, Forward, Backward and both removeFromHistory overloads: a back stack,
 * a forward stack, and the last recorded position for each view manager. Resize handlers keep both
 * panels sized to their toolbars inside the control.
 */
namespace Mirilix.Redline.View
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Windows.Forms;
    using Properties;
    using Mirilix.Redline;
    using DradeZa;
    using DradeZa.Documents;
    using DradeZa.PDFGraphics;
    using Mirilix.Redline.View.DocumentTab;
    using Mirilix.Redline.Dialogs;
    using Mirilix.Utilities.GUI.Support.FormsUtil;
    using Mirilix.Redline.Support;

    public partial class NavBar : UserControl, IRedlineControl
    {
        #region Instance Variables
        /// <summary>
        /// Application object set by SetRedline. It stays null until then, and RefreshDisplay and
        /// most handlers dereference it.
        /// </summary>
        private Redline redline;
        /// <summary>
        /// Taken from redline.DockContainer in SetRedline. Enumerating it yields each ViewManager,
        /// which is used to stop timers before history moves.
        /// </summary>
        private DocumentManager docManager;
        /// <summary>
        /// Forward stack. Its last element is the next target of Forward. activeInfo_OnActiveChange
        /// empties it whenever a new position is recorded.
        /// </summary>
        private List<PDFTabInfo> fwdNavItems;
        /// <summary>
        /// Back stack. Its last element is the next target of Backward. Entries are positions a
        /// view manager held before it moved.
        /// </summary>
        private List<PDFTabInfo> bckNavItems;
        /// <summary>
        /// Last recorded position for each view manager. This value is what gets pushed onto a
        /// stack when that view manager moves, so each position is taken from its own view manager.
        /// </summary>
        private Dictionary<ViewManager, PDFTabInfo> activeInfos;

        /// <summary>
        /// Page box state: 0 means not focused, 1 means focused but not yet clicked, and 2 means
        /// the first click after focus has been handled. Enter, MouseUp and Leave move it between
        /// these states.
        /// </summary>
        private int pageTextBoxFocusedUnclicked = 0;
        #endregion Instance Variables

        /// <summary>
        /// Selects the padlock image and tooltip that setLockImageEnu shows. RefreshDisplay picks a
        /// value from the document's password flags.
        /// </summary>
        internal enum LockImageEnu { Unlock, Open, Owner, Both };

        #region Constructors
        public NavBar()
        {
            // Designer setup has to run first, because the lines below touch toolbars and buttons
            // it creates.
            InitializeComponent();
            fwdNavItems = new List<PDFTabInfo>();
            bckNavItems = new List<PDFTabInfo>();
            activeInfos = new Dictionary<ViewManager, PDFTabInfo>();
           
            // Assigning a renderer replaces the System render mode set by the designer. Both
            // strips also get the system control colour, so they match.
            toolbarModes.Renderer = new NorraReltripRenderer();
            toolStripNavigation.Renderer = new NorraReltripRenderer();
            toolbarModes.BackColor = System.Drawing.SystemColors.Control;
            toolStripNavigation.BackColor = System.Drawing.SystemColors.Control;
            toolStripButtonShiftKey.Visible = TabletUtil.RECOGNIZER_EXISTS; //only display this button if the machine has the touch platform installed
            // The designer gives the security button no image, so it starts with the open padlock
            // and its tooltip before any document is shown.
            setLockImageEnu(LockImageEnu.Unlock);
        }

        /// <summary>
        /// Has to be called before the control is used, since RefreshDisplay, the history methods
        /// and the button handlers all go through redline and docManager.
        /// </summary>
        public void SetRedline(Redline pRedline)
        {
            redline = pRedline;
            docManager = redline.DockContainer.DocumentManager;
            // The close subscription lets history drop a closed document's entries automatically
            // through onDocumentClose.
            redline.Documents.OnDocClose += new DocumentHandler(onDocumentClose);
        }
        #endregion Constructors

        #region public void LoadUserSettings(XmlNode pXmlNode) -- IRedlineControl implementation
        /// <summary>Loads settings for this control</summary>
        public void LoadUserSettings(System.Xml.XmlNode pXmlNode)
        {
        }
        #endregion public void LoadUserSettings(XmlNode pXmlNode) -- IRedlineControl implementation

        #region public void SaveUserSettings(XmlTextWriter pXmlTextWriter) -- IRedlineControl implementation
        /// <summary>
        /// Saves settings for this control.</summary>
        /// <param name="pXmlTextWriter">Objct to use to write user settings.</param>
        public void SaveUserSettings(System.Xml.XmlTextWriter pXmlTextWriter)
        {
        }
        #endregion public void SaveUserSettings(XmlTextWriter pXmlTextWriter) -- IRedlineControl implementation

        #region internal void setLockImage(LockImageEnu pLockImageEnu)
        /// <summary>Sets the correct lock image in the navigation bar for the specified <see cref="Mirilix.Redline.View.NavBar.LockImageEnu"/>.</summary>
        /// <param name="pLockImageEnu">The new <see cref="Mirilix.Redline.View.NavBar.LockImageEnu"/> to use.</param>
        internal void setLockImageEnu(LockImageEnu pLockImageEnu)
        {
            // Each case sets the image and tooltip as a pair. A value outside the four cases
            // leaves both unchanged.
            switch (pLockImageEnu)
            {
                case LockImageEnu.Unlock:
                    toolStripButtonSecurity.Image = Resources.padlockopen32x32;
                    toolStripButtonSecurity.ToolTipText = Resources.MirilixRevuSECURITY;
                    break;
                case LockImageEnu.Open:
                    toolStripButtonSecurity.Image = Resources.padlockclosed32x32;
                    toolStripButtonSecurity.ToolTipText = Resources.MirilixRevuSECURITYOpenDocumentPasswordAppliedToThisDocument;
                    break;
                case LockImageEnu.Owner:
                    toolStripButtonSecurity.Image = Resources.padlockowner32x32;
                    toolStripButtonSecurity.ToolTipText = Resources.MirilixRevuSECURITYPermissionsPasswordAppliedToThisDocument;
                    break;
                case LockImageEnu.Both:
                    toolStripButtonSecurity.Image = Resources.padlockboth32x32;
                    toolStripButtonSecurity.ToolTipText = Resources.MirilixRevuSECURITYBothPasswordsAppliedToThisDocument;
                    break;
            }
        }
        #endregion internal void setLockImage(LockImageEnu pLockImageEnu)

        #region private void onDocumentClose(Document pDocument)
        /// <summary>
        /// Removes the closed document's entries for every view manager. Unlike the two-argument
        /// overload, this path does not call RefreshDisplay.
        /// </summary>
        private void onDocumentClose(Document pDoc)
        {
            removeFromHistory(pDoc);
        }
        #endregion private void onDocumentClose(Document pDocument)

        #region internal void activeInfo_OnActiveChange(PDFTabInfo pInfo)
        /// <summary>
        /// Records a navigation step when a tab's position changes, and ignores the report while
        /// history is disabled or the tab is loading. The first report for a view manager only
        /// seeds activeInfos and adds no history, and a report equal to the stored one is ignored.
        /// Otherwise the stored position goes onto the back stack, the forward stack is emptied,
        /// and a clone of the new position is stored. Example: stored page 3, report page 7, so the
        /// back stack gains page 3 and page 7 becomes the stored position.
        /// </summary>
        internal void activeInfo_OnActiveChange(PDFTabInfo pPDFTabInfo)
        {
            if (redline.DisableNavHistory() || pPDFTabInfo.getTab().isLoading())
                return;
            ViewManager viewManager = pPDFTabInfo.getTab().getViewManager();
            PDFTabInfo tempInfo = null;
            if (!activeInfos.TryGetValue(viewManager, out tempInfo)){
                activeInfos[viewManager] = pPDFTabInfo.Clone();
                return;
            }
            else if(tempInfo.Equals(pPDFTabInfo))
                return;

            // Moving to a new position starts a new branch, so positions that Forward could have
            // returned to are discarded.
            fwdNavItems.Clear();
            bckNavItems.Add(tempInfo);
            activeInfos[viewManager] = pPDFTabInfo.Clone();
            // Asks the application to refresh the bar so the Backward button picks up the new back
            // entry.
            redline.refreshNavBar();
        }
        #endregion internal void activeInfo_OnActiveChange(PDFTabInfo pInfo)

        #region internal void removeFromHistory(Document pDocument)
        /// <summary>
        /// Removes entries for pDocument from both stacks and from the map of recorded positions,
        /// whichever view manager they belong to.
        /// </summary>
        internal void removeFromHistory(Document pDocument)
        {
            // Walking from the end lets RemoveAt run without skipping items. Example: with matches
            // at 1 and 2, a forward walk would remove 1 and then miss the old item 2, which has
            // shifted into slot 1.
            for (int ii = bckNavItems.Count - 1; ii >= 0; ii--)
            {
                if (bckNavItems[ii].Document == pDocument)
                    bckNavItems.RemoveAt(ii);
            }
            for (int ii = fwdNavItems.Count - 1; ii >= 0; ii--)
            {
                if (fwdNavItems[ii].Document == pDocument)
                    fwdNavItems.RemoveAt(ii);
            }
            // The keys are copied to a list first, because removing from a Dictionary while
            // enumerating its Keys throws InvalidOperationException.
            List<ViewManager> viewManagerList = new List<ViewManager>(activeInfos.Keys);
            PDFTabInfo info;

            foreach(ViewManager vm in viewManagerList)
            {
                info = activeInfos[vm];
                if(info != null && info.Document == pDocument)
                    activeInfos.Remove(vm);
            }
        }
        #endregion internal void removeFromHistory(Document pDocument)

        #region internal void removeFromHistory(ViewManager pViewManager, PDFTabInfo pInfo)
        /// <summary>
        /// A narrower removal that only drops entries whose document matches pInfo.Document and
        /// whose tab belongs to pViewManager. Another view manager showing the same document keeps
        /// its history. The display is refreshed at the end so the Backward and Forward buttons
        /// reflect the trimmed stacks.
        /// </summary>
        internal void removeFromHistory(ViewManager pViewManager, PDFTabInfo pInfo)
        {
            for (int ii = bckNavItems.Count - 1; ii >= 0; ii--)
            {
                if (bckNavItems[ii].Document == pInfo.Document && 
                    bckNavItems[ii].getTab().getViewManager() == pViewManager)
                    bckNavItems.RemoveAt(ii);
            }
            for (int ii = fwdNavItems.Count - 1; ii >= 0; ii--)
            {
                if (fwdNavItems[ii].Document == pInfo.Document && 
                    fwdNavItems[ii].getTab().getViewManager() == pViewManager)
                    fwdNavItems.RemoveAt(ii);
            }
            PDFTabInfo info = null;
            // TryGetValue leaves info null when pViewManager has no entry, and the null check
            // below treats that as nothing to remove.
            activeInfos.TryGetValue(pViewManager, out info);
            if (info != null && info.Document == pInfo.Document &&
                info.getTab().getViewManager() == pViewManager)
                    activeInfos.Remove(pViewManager);
            RefreshDisplay();
        }
        #endregion internal void removeFromHistory(ViewManager pViewManager, PDFTabInfo pInfo)

        #region public void ClearHistory()
        /// <summary>Clears the history of where have we gone.</summary>
        public void ClearHistory()
        {
            // Stops every view's timers before emptying history, as Forward and Backward do before
            // they move.
            foreach (ViewManager viewManager in docManager)
                viewManager.DocumentView.StopTimers();
            bckNavItems.Clear();
            fwdNavItems.Clear();
            // With the map empty, the next activeInfo_OnActiveChange for each view manager only
            // seeds a position and adds no history.
            activeInfos.Clear();
        }
        #endregion public void ClearHistory()

        #region public void Forward()
        /// <summary>Goes foward one tab in the history list.</summary>
        public void Forward()
        {
            // Does nothing when the forward stack is empty.
            if (fwdNavItems != null && fwdNavItems.Count > 0)
            {
                foreach (ViewManager viewManager in docManager)
                    viewManager.DocumentView.StopTimers();
                int indexLast = fwdNavItems.Count - 1;
                PDFTabInfo fwdView = fwdNavItems[indexLast];
                fwdNavItems.RemoveAt(indexLast);
                PDFTabInfo oldView = null;
                ViewManager viewManager = fwdView.getTab().getViewManager();
                // The target view manager's current recorded position goes onto the back stack, so
                // Backward returns to it. If that view manager has no recorded position, nothing
                // is pushed.
                if (activeInfos.TryGetValue(viewManager, out oldView))
                    bckNavItems.Add(oldView);
                // The target is recorded before setView. If the resulting change is reported to
                // activeInfo_OnActiveChange with an equal info, that method returns early and
                // leaves the forward stack intact.
                activeInfos[viewManager] = fwdView;
                
                // The stack entry stays in activeInfos, and setView receives a clone instead of
                // that same object.
                docManager.setView(fwdView.Clone());
                RefreshDisplay();
            }
        }
        #endregion public void Forward()

        #region public void Backward()
        /// <summary>Goes backward one tab in the history list.</summary>
        public void Backward()
        {
            if (bckNavItems.Count > 0)
            {
                foreach (ViewManager viewManager in docManager)
                    viewManager.DocumentView.StopTimers();
                // Mirrors Forward. Example: back holds [A, B], the recorded position for B's view
                // manager is C, and forward is empty. Backward shows B, forward becomes [C], back
                // becomes [A], and the recorded position becomes B.
                int indexLast = bckNavItems.Count - 1;
                PDFTabInfo bckView = bckNavItems[indexLast];
                bckNavItems.RemoveAt(indexLast);
                PDFTabInfo oldView = null;
                ViewManager viewManager = bckView.getTab().getViewManager();
                if (activeInfos.TryGetValue(viewManager, out oldView))
                    fwdNavItems.Add(oldView);
                activeInfos[viewManager] = bckView;

                docManager.setView(bckView.Clone());
                RefreshDisplay();
            }
        }
        #endregion public void Backward()

        #region ContainsBackwardHistory
        /// <summary>Indicates whether or not tehre is a Backward history.</summary>
        /// <returns>Whether or not there is a Backward history.</returns>
        public bool ContainsBackwardHistory
        {
            get { return bckNavItems.Count > 0; }
        }
        #endregion ContainsBackwardHistory

        #region ContainsForwardHistory
        /// <summary>Indicates whether or not tehre is a Forward history.</summary>
        /// <returns>Whether or not there is a Forward history.</returns>
        public bool ContainsForwardHistory
        {
            get { return fwdNavItems.Count > 0; }
        }
        #endregion ContainsForwardHistory

        #region refreshDisplay
        /// <summary>Refreshes the active page display information for the current view.</summary>
        public void RefreshDisplay()
        {
            // The cast yields null for any tab that is not a PDF tab. Page controls and the
            // padlock are updated only for PDF tabs, and the split, layout, zoom, dimmer and shift
            // controls below are updated in every case.
            PDFDocumentTab currentTab = docManager.ActiveViewManager.ActiveTab as PDFDocumentTab;
            int currentPageNumber;
            Page currentPage;
            int pageCount;
            String pageLabel;
            if (currentTab != null)
            {
                // CurrentPageNumber is zero-based. The label shows it plus one, and First is
                // enabled for any page other than 0.
                currentPageNumber = currentTab.getPDFDocumentView().CurrentPageNumber;
                currentPage = currentTab.getPDFDocumentView().CurrentPage;
                // Without a catalog there is no page count, so the branch below disables all four
                // page buttons and clears the box.
                if (currentTab.Document.DocCatalog != null)
                {
                    pageCount = currentTab.Document.DocCatalog.Pages.Count;
                    pageLabel = (currentPage != null) ? currentPage.PageLabel(false) : null;

                    // Example with 10 pages at index 9: Prev and First are enabled, while Next and
                    // Last are disabled.
                    toolStripButtonPrev.Enabled = currentPageNumber > 0; //toolStripPrev navigates to previous document page (not necessarily document page - 1)
                    toolStripButtonNext.Enabled = currentPageNumber < pageCount - 1; //toolStripNext navigates to next document page (not necessarily document page + 1)

                    toolStripButtonFirst.Enabled = currentPageNumber != 0; //toolStripFirst sets the page to the first document page
                    toolStripButtonLast.Enabled = currentPageNumber != pageCount - 1; //toolStripLast sets the page to the last document page

                    //if there is a page label display something like "<page label> (<current page num> of <page count>)"
                    StringBuilder label = new StringBuilder();
                    if (pageLabel != null)
                    {
                        // Example: page label "iv" at index 3 of 10 pages gives "iv (4 <of> 10)".
                        // Without a label it gives "4 <of> 10", where <of> is the resource string.
                        label.Append(pageLabel);
                        label.Append(" (");
                    }
                    label.Append(currentPageNumber + 1);
                    label.Append(" ");
                    label.Append(Resources.MirilixRedlinePAGELABELof);
                    label.Append(" ");
                    label.Append(pageCount);
                    if (pageLabel != null)
                        label.Append(')');

                    toolStripTextBoxPage.Text = label.ToString();

                    // Fits the box to its text plus 4 pixels. It grows to any width but does not
                    // shrink below 100. Example: a width of 124 against 100 widens the box to 124,
                    // and 64 against 124 gives 100. panelRight follows so the strip keeps its full
                    // preferred width.
                    System.Drawing.Size preferredSize = TextRenderer.MeasureText(toolStripTextBoxPage.Text, toolStripTextBoxPage.Font);
                    preferredSize.Width += 4;
                    if (preferredSize.Width > toolStripTextBoxPage.Width)
                    {
                        toolStripTextBoxPage.Width = preferredSize.Width;
                        panelRight.Width = this.toolStripNavigation.PreferredSize.Width;
                    }
                    else if (preferredSize.Width < toolStripTextBoxPage.Width)
                    {
                        toolStripTextBoxPage.Width = Math.Max(100, preferredSize.Width);
                        panelRight.Width = this.toolStripNavigation.PreferredSize.Width;
                    }
                }
                else
                {
                    //no need to navigate to the first/last/prev/next when we have no ddocument catalog
                    toolStripButtonPrev.Enabled = false;
                    toolStripButtonNext.Enabled = false;

                    toolStripButtonFirst.Enabled = false;
                    toolStripButtonLast.Enabled = false;

                    toolStripTextBoxPage.Text = "";
                }

                //toolStripBackward and Forward history navigation
                toolStripButtonBackward.Enabled = bckNavItems.Count > 0;
                // Both history buttons take their state from the stack counts, so a trimmed or
                // emptied stack shows up at the next refresh.
                toolStripButtonForward.Enabled = fwdNavItems.Count > 0;

                // With a user password the padlock is Open, or Both if there is also an owner
                // password or IsRemote. Without a user password it is Owner under the same
                // condition, and Unlock otherwise. IsRemote counts the same as an owner password.
                if (currentTab.Document.SecurityUserPasswordSet)
                {
                    if (currentTab.Document.SecurityOwnerPasswordSet || currentTab.Document.IsRemote)
                        setLockImageEnu(LockImageEnu.Both);
                    else
                        setLockImageEnu(LockImageEnu.Open);
                }
                else
                {
                    if (currentTab.Document.SecurityOwnerPasswordSet || currentTab.Document.IsRemote)
                        setLockImageEnu(LockImageEnu.Owner);
                    else
                        setLockImageEnu(LockImageEnu.Unlock);
                }
            }



            //split buttons are enabled when there are other tabs, unsplit when the view is split
            toolStripButtonSplitHorizontal.Enabled = toolStripButtonSplit.Enabled = redline.DockContainer.DocumentManager.ContainsOtherTabs();
            // Unsplit is enabled only while the view is split.
            toolStripButtonUnsplit.Enabled = redline.DockContainer.DocumentManager.IsSplit;

            //toolStripSinglePage, etc. checked codition
            PageLayoutEnum pageLayout = docManager.ActiveViewManager.PageLayout;
            // Each layout button is checked for its mode. Both side-by-side buttons match the
            // odd-left and odd-right variants, although each click handler sets only one variant.
            toolStripButtonSinglePage.Checked = pageLayout == PageLayoutEnum.SINGLE_PAGE;
            toolStripButtonContinuous.Checked = pageLayout == PageLayoutEnum.CONTINUOUS;
            toolStripButtonSideBySide.Checked = pageLayout == PageLayoutEnum.SIDE_BY_SIDE_ODD_ON_THE_RIGHT
                                                || pageLayout == PageLayoutEnum.SIDE_BY_SIDE_ODD_ON_THE_LEFT;
            toolStripButtonContinuousSbS.Checked = pageLayout == PageLayoutEnum.CONTINUOUS_SIDE_BY_SIDE_ODD_ON_RIGHT
                                                || pageLayout == PageLayoutEnum.CONTINUOUS_SIDE_BY_SIDE_ODD_ON_LEFT;

            //disable view toolbar Page Layouts while in Edit text mode.
            bool inEdit = (redline.CurrentInteractionMode == InteractionModeEnu.EditText);
            // In edit-text mode only these three are disabled; Single Page stays enabled. They are
            // re-enabled at the first refresh outside that mode.
            toolStripButtonContinuous.Enabled   = !inEdit;
            toolStripButtonSideBySide.Enabled   = !inEdit;
            toolStripButtonContinuousSbS.Enabled= !inEdit;

            PDFDocumentTab activeView = docManager.ActiveViewManager.ActiveTab as PDFDocumentTab;
            // Without a PDF tab the fit counts as Custom, so all three zoom buttons are left
            // unchecked.
            ZoomFitEnu fit = activeView == null ? ZoomFitEnu.Custom : activeView.getPDFDocumentView().ScaleType;
            toolStripButtonActualSize.Checked = fit == ZoomFitEnu.Actual;
            toolStripButtonFitPage.Checked = fit == ZoomFitEnu.Page;
            toolStripButtonFitWidth.Checked = fit == ZoomFitEnu.Width;

            //toolStripSplitButtonDimmer
            if (redline.ActiveViewManager.DocumentView.Dimmer)
                toolStripSplitButtonDimmer.Image = Resources.checkeddim;
            else
                toolStripSplitButtonDimmer.Image = Resources.uncheckeddim;


            // Converts the dimmer fraction to a rounded percent; for example 0.3 gives 30, which
            // checks Dimmer30. A value that does not round to 10, 20 and so on up to 100 leaves
            // every item unchecked.
            int value = (int)Math.Round(PDFGraphicsSettings.PAGE_DIMMER * 100);

            toolStripMenuItemDimmer10.Checked = value == 10;
            toolStripMenuItemDimmer20.Checked = value == 20;
            toolStripMenuItemDimmer30.Checked = value == 30;
            toolStripMenuItemDimmer40.Checked = value == 40;
            toolStripMenuItemDimmer50.Checked = value == 50;
            toolStripMenuItemDimmer60.Checked = value == 60;
            toolStripMenuItemDimmer70.Checked = value == 70;
            toolStripMenuItemDimmer80.Checked = value == 80;
            toolStripMenuItemDimmer90.Checked = value == 90;
            toolStripMenuItemDimmer100.Checked = value == 100;
            // The shift button's checked state comes from the config value. Its click handler only
            // writes the config.
            toolStripButtonShiftKey.Checked = redline.getRedlineConfig().SHIFTDown;
        }
        #endregion refreshDisplay

        #region private void toolStripPrev_Click(Object pSender, EventArgs pEventArg)
        /// <summary>Event listener for the toolstrip previous button on nav bar</summary>
        /// <param name="pSender"></param>
        /// <param name="pEventArg"></param>
        private void toolStripPrev_Click(Object pSender, EventArgs pEventArg)
        {
            // Prev, Next, First and Last do nothing unless the active tab is a PDF tab. None of
            // them calls RefreshDisplay itself.
            PDFDocumentTab currentTab = docManager.ActiveViewManager.ActiveTab as PDFDocumentTab;
            if (currentTab != null)
                currentTab.getPDFDocumentView().PrevPage();
        }
        #endregion private void toolStripPrev_Click(Object pSender, EventArgs pEventArg)

        #region private void toolStripNext_Click(Object pSender, EventArgs pEventArg)
        /// <summary>Event listener for the toolstrip next button on nav bar</summary>
        /// <param name="pSender"></param>
        /// <param name="pEventArg"></param>
        private void toolStripNext_Click(Object pSender, EventArgs pEventArg)
        {
            PDFDocumentTab currentTab = docManager.ActiveViewManager.ActiveTab as PDFDocumentTab;
            if (currentTab != null)
                currentTab.getPDFDocumentView().NextPage();
        }
        #endregion private void toolStripNext_Click(Object pSender, EventArgs pEventArg)

        #region private void toolStripFirst_Click(Object pSender, EventArgs pEventArg)
        /// <summary>Event listener for the toolstrip first page button on nav bar</summary>
        /// <param name="pSender"></param>
        /// <param name="pEventArg"></param>
        private void toolStripFirst_Click(Object pSender, EventArgs pEventArg)
        {
            PDFDocumentTab currentTab = docManager.ActiveViewManager.ActiveTab as PDFDocumentTab;
            if (currentTab != null)
                currentTab.getPDFDocumentView().FirstPage();
        }
        #endregion private void toolStripFirst_Click(Object pSender, EventArgs pEventArg)

        #region private void toolStripLast_Click(Object pSender, EventArgs pEventArg)
        /// <summary>Event listener for the toolstrip last page button on nav bar</summary>
        /// <param name="pSender"></param>
        /// <param name="pEventArg"></param>
        private void toolStripLast_Click(Object pSender, EventArgs pEventArg)
        {
            PDFDocumentTab currentTab = docManager.ActiveViewManager.ActiveTab as PDFDocumentTab;
            if (currentTab != null)
                currentTab.getPDFDocumentView().LastPage();
        }
        #endregion private void toolStripLast_Click(Object pSender, EventArgs pEventArg)

        #region private void toolStripBackward_Click(Object pSender, EventArgs pEventArg)
        /// <summary>Event listener for the toolstrip Backward button on nav bar</summary>
        /// <param name="pSender"></param>
        /// <param name="pEventArg"></param>
        private void toolStripBackward_Click(Object pSender, EventArgs pEventArg)
        {
            Backward();
        }
        #endregion private void toolStripBackward_Click(Object pSender, EventArgs pEventArg)

        #region private void toolStripForward_Click(Object pSender, EventArgs pEventArg)
        /// <summary>Event listener for the toolstrip Forward button on nav bar</summary>
        /// <param name="pSender"></param>
        /// <param name="pEventArg"></param>
        private void toolStripForward_Click(Object pSender, EventArgs pEventArg)
        {
            Forward();
        }
        #endregion private void toolStripForward_Click(Object pSender, EventArgs pEventArg)

        #region private void toolStripUnsplit_Click(Object pSender, EventArgs pEventArg)
        /// <summary>Event listener for the unsplit view button on the toolbar</summary>
        /// <param name="pSender"></param>
        /// <param name="pEventArg"></param>
        private void toolStripUnsplit_Click(Object pSender, EventArgs pEventArg)
        {
            // Each split handler changes the split state and then refreshes the bar, so the Split
            // and Unsplit enablement updates.
            redline.DockContainer.DocumentManager.DoUnsplit();
            redline.refreshNavBar();
        }
        #endregion private void toolStripUnsplit_Click(Object pSender, EventArgs pEventArg)

        #region private void toolStripSplit_Click(Object pSender, EventArgs pEventArg)
        /// <summary>Event listener for the split view button on the toolbar</summary>
        /// <param name="pSender"></param>
        /// <param name="pEventArg"></param>
        private void toolStripSplit_Click(Object pSender, EventArgs pEventArg)
        {
            redline.DockContainer.DocumentManager.DoSplit(Orientation.Vertical);
            redline.refreshNavBar();
        }
        #endregion private void toolStripSplit_Click(Object pSender, EventArgs pEventArg)

        #region private void toolStripUnsplitHorizontal_Click(Object pSender, EventArgs pEventArg)
        /// <summary>Event listener for the split view horizontal button on the toolbar</summary>
        /// <param name="pSender"></param>
        /// <param name="pEventArg"></param>
        private void toolStripUnsplitHorizontal_Click(Object pSender, EventArgs pEventArg)
        {
            // Performs a horizontal split. The designer wires it to the split-horizontal button.
            redline.DockContainer.DocumentManager.DoSplit(Orientation.Horizontal);
            redline.refreshNavBar();
        }
        #endregion private void toolStripSplit_Click(Object pSender, EventArgs pEventArg)

        #region private void toolStripSinglePage_Click(Object pSender, EventArgs pEventArg)
        /// <summary>Event listener for the single page button on the toolbar</summary>
        /// <param name="pSender"></param>
        /// <param name="pEventArg"></param>
        private void toolStripSinglePage_Click(Object pSender, EventArgs pEventArg)
        {
            // The layout setters do not refresh the bar here. The checked state updates the next
            // time RefreshDisplay runs.
            redline.DockContainer.DocumentManager.ActiveViewManager.PageLayout = PageLayoutEnum.SINGLE_PAGE;
        }
        #endregion private void toolStripSinglePage_Click(Object pSender, EventArgs pEventArg)

        #region private void toolStripContinuous_Click(Object pSender, EventArgs pEventArg)
        /// <summary>Event listener for the continuous button on the toolbar</summary>
        /// <param name="pSender"></param>
        /// <param name="pEventArg"></param>
        private void toolStripContinuous_Click(Object pSender, EventArgs pEventArg)
        {
            redline.DockContainer.DocumentManager.ActiveViewManager.PageLayout = PageLayoutEnum.CONTINUOUS;
        }
        #endregion private void toolStripContinuous_Click(Object pSender, EventArgs pEventArg)

        #region private void toolStripSideBySide_Click(Object pSender, EventArgs pEventArg)
        /// <summary>Event listener for the side-by-side button on the toolbar</summary>
        /// <param name="pSender"></param>
        /// <param name="pEventArg"></param>
        private void toolStripSideBySide_Click(Object pSender, EventArgs pEventArg)
        {
            // Always sets the odd-on-the-left variant, although RefreshDisplay checks this button
            // for either variant.
            redline.DockContainer.DocumentManager.ActiveViewManager.PageLayout = PageLayoutEnum.SIDE_BY_SIDE_ODD_ON_THE_LEFT;
        }
        #endregion private void toolStripSideBySide_Click(Object pSender, EventArgs pEventArg)

        #region private void toolStripContinuousSbS_Click(Object pSender, EventArgs pEventArg)
        /// <summary>Event listener for the continuous Side-by-Side button on the toolbar</summary>
        /// <param name="pSender"></param>
        /// <param name="pEventArg"></param>
        private void toolStripContinuousSbS_Click(Object pSender, EventArgs pEventArg)
        {
            // Always sets the odd-on-right variant.
            redline.DockContainer.DocumentManager.ActiveViewManager.PageLayout = PageLayoutEnum.CONTINUOUS_SIDE_BY_SIDE_ODD_ON_RIGHT;
        }
        #endregion private void toolStripContinuousSbS_Click(Object pSender, EventArgs pEventArg)

        private void toolStripPageTextBox_OnKeyUp(Object pSender, KeyEventArgs pKeyEvent)
        {
            // Any exception from the lookup, the page change or the refresh is caught and dropped.
            // Focus then stays in the box.
            try
            {
                // Only Return acts; other keys just edit the text.
                if (pKeyEvent.KeyCode == Keys.Return)
                {
                    PDFDocumentTab currentTab = docManager.ActiveViewManager.ActiveTab as PDFDocumentTab;
                    // The typed text is passed to FindPageIndex as it stands. A result of -1 means
                    // no match, and the page does not change.
                    int index = (currentTab != null) ? currentTab.Document.FindPageIndex(toolStripTextBoxPage.Text) : -1;
                    bool success = false;
                    if (index != -1)
                    {
                        if(currentTab != null)
                            success = currentTab.getPDFDocumentView().SetPage(index, true);
                        else
                            success = false;
                    }
                    // On failure, RefreshDisplay overwrites the typed text with the current page's
                    // label.
                    if (!success)
                        RefreshDisplay();
                    // Focus returns to the document view whether or not the jump succeeded.
                    redline.ActiveViewManager.DocumentView.Focus();
                }
            }
            catch
            {
            }
        }

        private void toolStripPageTextBox_OnMouseUp(Object pSender, MouseEventArgs pEventArg)
        {
            // Selects all the text on the first click after the box gains focus, so a click that
            // focuses the box leaves the whole label selected for typing over. Later clicks (state
            // 2) place the caret normally.
            if (pageTextBoxFocusedUnclicked == 1)
            {   //this is the first mouse up on the control after it has recieved focus             
                toolStripTextBoxPage.SelectAll();
                pageTextBoxFocusedUnclicked = 2;
            } //else do nothing
        }

        private void toolStripPageTextBox_OnGotFocus(Object pSender, EventArgs pEventArg)
        {
            // Entering the box arms the select-all for the next MouseUp.
            pageTextBoxFocusedUnclicked = 1;
        }

        private void toolStripPageTextBox_OnLostFocus(Object pSender, EventArgs pEventArg)
        {
            // Leaving resets the state, so the next focus selects all again.
            pageTextBoxFocusedUnclicked = 0;
        }

        private void toolStripActualSize_Click(object pSender, EventArgs pEventArg)
        {
            // The zoom buttons' checked states update through RefreshDisplay, not here.
            redline.DockContainer.DocumentManager.ActiveViewManager.DocumentView.ZoomFit(ZoomFitEnu.Actual);
        }

        private void toolStripFitPage_Click(object pSender, EventArgs pEventArg)
        {
            redline.DockContainer.DocumentManager.ActiveViewManager.DocumentView.ZoomFit(ZoomFitEnu.Page);
        }

        private void toolStripFitWidth_Click(object pSender, EventArgs pEventArg)
        {
            redline.DockContainer.DocumentManager.ActiveViewManager.DocumentView.ZoomFit(ZoomFitEnu.Width);
        }

        private void Redline_Load(object sender, EventArgs e)
        {
            // Sizes the panels once when the control first loads.
            this.ViewNavBar_SizeChanged();
        }

        internal void ViewNavBar_SizeChanged()
        {
            // Sizes each panel to its toolbar's preferred size. The control's height comes from
            // the modes toolbar alone.
            panelLeft.Width = toolbarModes.PreferredSize.Width;
            panelRight.Width = this.toolStripNavigation.PreferredSize.Width;
            panelLeft.Height = toolbarModes.PreferredSize.Height;
            panelRight.Height = this.toolStripNavigation.PreferredSize.Height;
            this.Height = toolbarModes.PreferredSize.Height;
        }

        private void NavBarPanel_Resize(object sender, EventArgs e)
        {
            // Keeps the right panel at the navigation strip's preferred width, capped at the
            // control width. Example: preferred 300 and control 500 give 300, while control 250
            // gives 250.
            if (panelRight.Width != this.toolStripNavigation.PreferredSize.Width)
            {
                if (this.toolStripNavigation.PreferredSize.Width < this.Width)
                    panelRight.Width = this.toolStripNavigation.PreferredSize.Width;
                else
                    panelRight.Width = this.Width;
            }

            // When both panels do not fit, the left one shrinks first, to no less than 16 pixels.
            // Otherwise it returns to its preferred width if there is room, or takes what remains.
            // Example: control 500, right 300 and left 250 give a left width of 200.
            if (panelLeft.Width + panelRight.Width > this.Width)
                panelLeft.Width = Math.Max(this.Width - panelRight.Width, 16);
            else if (panelLeft.Width != this.toolbarModes.PreferredSize.Width)
            {
                if (this.toolbarModes.PreferredSize.Width + panelRight.Width < this.Width)
                    panelLeft.Width = this.toolbarModes.PreferredSize.Width;
                else
                    panelLeft.Width = this.Width - panelRight.Width;            
            }
            // Final trim for the case where the 16-pixel floor still overflows. Example: control
            // 250 with right 250 makes left 16 and then right 234.
            if (panelRight.Width > this.Width - panelLeft.Width)
                panelRight.Width = this.Width - panelLeft.Width;
        }

        private void toolStripDocumentProperties_Click(object sender, EventArgs e)
        {
            // Opens the properties dialog on its general tab; the security button opens the same
            // dialog on its security tab.
            redline.ShowDocumentProperties(DialogDocumentProperties.DialogDocumentPropertiesTab.general);
        }

        private void toolStripSecurity_Click(object sender, EventArgs e)
        {
            redline.ShowDocumentProperties(DialogDocumentProperties.DialogDocumentPropertiesTab.security);
        }

        private void toolStripShiftKey_Click(object sender, EventArgs e)
        {
            //enables mouse input to behave as though the SHIFT key is down
            bool keyDown = !toolStripButtonShiftKey.Checked;
            // Writes the inverse of the button's current checked state to the config, then
            // invalidates the view so it redraws. The button's checked state itself is set by
            // RefreshDisplay.
            redline.getRedlineConfig().SHIFTDown = keyDown;
            redline.ActiveViewManager.DocumentView.Invalidate();
        }

        private void toolStripSplitButtonDimmerItem_Click(object sender, EventArgs e)
        {
            // Maps the clicked item to a fraction. 0 remains the value for any other sender and
            // causes an early return.
            double newValue = 0;
            if (sender == toolStripMenuItemDimmer10)
                newValue = .10;
            else if (sender == toolStripMenuItemDimmer20)
                newValue = .20;
            else if (sender == toolStripMenuItemDimmer30)
                newValue = .30;
            else if (sender == toolStripMenuItemDimmer40)
                newValue = .40;
            else if (sender == toolStripMenuItemDimmer50)
                newValue = .50;
            else if (sender == toolStripMenuItemDimmer60)
                newValue = .60;
            else if (sender == toolStripMenuItemDimmer70)
                newValue = .70;
            else if (sender == toolStripMenuItemDimmer80)
                newValue = .80;
            else if (sender == toolStripMenuItemDimmer90)
                newValue = .90;
            else if (sender == toolStripMenuItemDimmer100)
                newValue = 1.00;

            if (newValue == 0)
                return;


            // Compared before the assignment below so a real change can be detected. Both sides
            // are float.
            bool change = (PDFGraphicsSettings.PAGE_DIMMER != (float)newValue);

            PDFGraphicsSettings.PAGE_DIMMER = (float)newValue;
            // Stores the level under Rendering/PageDimmer as an integer percent.
            redline.PreferencesDictionary.SetInt("Rendering", "PageDimmer", (int)(PDFGraphicsSettings.PAGE_DIMMER * 100));
            // If dimming is off, choosing a level turns it on. If it is already on, only a changed
            // level triggers RefreshDocument(true), and choosing the same level does nothing.
            if (!redline.ActiveViewManager.DocumentView.Dimmer)
                redline.ActiveViewManager.DocumentView.Dimmer = true;
            else if (change)
                redline.RefreshDocument(true);
        }

        private void toolStripSplitButtonDimmer_Click(object sender, EventArgs e)
        {
            // The main part of the split button toggles dimming without changing the level. The
            // drop-down items set the level and turn dimming on.
            redline.ActiveViewManager.DocumentView.Dimmer = !redline.ActiveViewManager.DocumentView.Dimmer;
        }
    } //classs NavBar
} //namespace Mirilix.Redline.View
