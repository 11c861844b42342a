using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using DradeZa;
using Mirilix.Framework.DMS;
using DradeZa.Util;
using Mirilix.Framework.Tabs;

namespace Mirilix.Framework.Dialogs.PagesManagement {

    /// <summary>
    /// Base dialog for dialogs that perform actions on pages
    /// </summary>
    public class DialogPageManBase : Dialog {
        /// <summary>
        /// Whether or not saving the document is required in order to perform the operation
        /// </summary>
        protected bool m_bRequiresSave;
        /// <summary>
        /// Whether or not updates such as changing page range info should be disabled
        /// </summary>
        protected bool m_bDisableUpdates;
        /// <summary>
        /// Whether or not the page range controls should show up
        /// </summary>
        protected bool m_bShowPageRange;
        /// <summary>
        /// Allowed page ranges for the page range UI
        /// </summary>
        protected PageRangeEnum m_eAllowedPageRanges;
        private PageRangeDocItem m_CurrentDocItem;
        private List<PageRangeDocItem> m_PageRangeDocItemList;
        private int m_PageRangeDocItemListIndex;
        private Documents m_TmpDocuments;
        private bool m_bHasCheckinComment;
        private DMSCheckInToken m_CheckInToken;
        private IContainer components;
        /// <summary>
        /// Radio button for the selected pages range
        /// </summary>
        protected RadioButton radioButtonSelectedPages;
        /// <summary>
        /// Radio button for the current view range
        /// </summary>
        protected RadioButton radioButtonCurrentView;
        /// <summary>
        /// Label showing the page count
        /// </summary>
        protected Label labelPagesOf;
        /// <summary>
        /// Drop down for the page range
        /// </summary>
        protected ComboBox comboBoxPages;
        /// <summary>
        /// Label for the page range
        /// </summary>
        protected Label labelPages;

        /// <summary>
        /// Initializes a new instance of the <see cref="DialogPageManBase"/> class.
        /// </summary>
        public DialogPageManBase() {
            CurrentDocItem = null;
            m_PageRangeDocItemList = null;
            m_PageRangeDocItemListIndex = 0;
            m_TmpDocuments = null;
            m_bShowPageRange = true;
            m_bHasCheckinComment = false;
            InitializeComponent();
        }

        /// <summary>
        /// Initializes this dialog with a Document.
        /// </summary>
        /// <param name="pActiveDocument">The active document.</param>
        /// <param name="pActivePage">The active page.</param>
        /// <param name="pSelectedPages">The selected pages.</param>
        /// <returns><see langword="true"/> if initialized successfully</returns>
        public virtual bool Init(Document pActiveDocument, int pActivePage, List<int> pSelectedPages) {
            return Init(pActiveDocument, pActivePage, pSelectedPages, PageRangeEnum.AllPages | PageRangeEnum.CurrentPage | PageRangeEnum.SelectedPages | PageRangeEnum.Custom);
        }

        /// <summary>
        /// Initializes this dialog with a Document.
        /// </summary>
        /// <param name="pActiveDocument">The active document.</param>
        /// <param name="pActivePage">The active page.</param>
        /// <param name="pSelectedPages">The selected pages.</param>
        /// <param name="pAllowedPageRanges">Allowed page ranges for the page range UI</param>
        /// <returns><see langword="true"/> if initialized successfully</returns>
        protected bool Init(Document pActiveDocument, int pActivePage, List<int> pSelectedPages, PageRangeEnum pAllowedPageRanges) {
            m_eAllowedPageRanges = pAllowedPageRanges;
            // Each Init call starts a fresh item list and index, so items from an earlier Init are
            // dropped rather than merged.
            m_PageRangeDocItemList = new List<PageRangeDocItem>();
            m_PageRangeDocItemListIndex = 0;
            if (pActiveDocument != null) {
                //active document is assigned to the DocList which manages multiple documents
                CurrentDocItem = new PageRangeDocItem(pActiveDocument, pSelectedPages, pActivePage);
                m_PageRangeDocItemList.Add(CurrentDocItem);
            } else {
                //if no doc is passed use Open File dialog and populate document list
                if (m_bShowPageRange && !ShowPageRange(Redline.Core.ParentWindow, true, false)) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Initializes this dialog with a list of PageRangeDocItems.
        /// </summary>
        /// <param name="pPageRangeDocItems">List of PageRangeDocItems to work with</param>
        /// <returns><see langword="true"/> if initialized successfully</returns>
        public virtual bool Init(List<PageRangeDocItem> pPageRangeDocItems) {
            // This overload always allows every range except the current view, ignoring any value
            // set before the call.
            m_eAllowedPageRanges = PageRangeEnum.AllPages | PageRangeEnum.CurrentPage | PageRangeEnum.SelectedPages | PageRangeEnum.Custom;

            // The caller's list is kept by reference, so adding, removing or checking out items
            // later also changes the caller's list.
            m_PageRangeDocItemList = pPageRangeDocItems;
            m_PageRangeDocItemListIndex = 0;
            if (m_bShowPageRange && !ShowPageRange(Redline.Core.ParentWindow, false, false)) {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Refreshes the display
        /// </summary>
        protected virtual void RefreshDisplay() {
            UpdatePageRangeText();
        }

        /// <summary>Shows the page range dialog</summary>
        /// <param name="pHandle">Window that is parent to the dialog</param>
        /// <param name="pOpenDialog">Whether or not to open the file open dialog</param>
        /// <param name="pShowCurrentPageAndView">Whether or not to show the current page and current view options</param>
        /// <returns><see langword="true"/> if successful</returns>
        protected bool ShowPageRange(IWin32Window pHandle, bool pOpenDialog, bool pShowCurrentPageAndView) {
            DialogPageRange d = new DialogPageRange();
            if (d.DoDialogShow(pHandle, TmpDocuments, m_PageRangeDocItemList, ref m_PageRangeDocItemListIndex, pOpenDialog, this.Text, pShowCurrentPageAndView, m_bRequiresSave, new HandlerDocumentRetBool(SecurityCheck), AllowProcessingLockedFiles)) {
                // The page range dialog may move the index by ref, so the current item is read
                // again from the list only after it returns.
                CurrentDocItem = m_PageRangeDocItemList[m_PageRangeDocItemListIndex];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks to see if the document passes the security checks
        /// </summary>
        /// <param name="pDoc">Document to check</param>
        /// <returns><see langword="true"/> if document is suitable for processing</returns>
        protected virtual bool SecurityCheck(Document pDoc) {
            // Only the document assembly permission is checked; overriding classes can demand more
            // or less.
            return pDoc.DocSecurityFlags.CanAssembleDocument;
        }

        /// <summary>
        /// Should we allow files that have a value in the PDF_YSCRT key to be processed
        /// </summary>
        protected virtual bool AllowProcessingLockedFiles {
            get {
                return false;
            }
        }

        /// <summary>
        /// Adds items to the Pages Drop Down
        /// </summary>
        protected void UpdatePagesDropDown() {
            // The list is rebuilt on every call, so items never pile up when the current document
            // changes.
            comboBoxPages.Items.Clear();
            if (CurrentDocItem != null) {
                //All Pages
                if ((m_eAllowedPageRanges & PageRangeEnum.AllPages) == PageRangeEnum.AllPages) {
                    if (CurrentDocItem.Document != null) {
                        // The page count is shown in the item text, for example "All Pages (1 -
                        // 12)" for a 12 page document, and GetCustomStringFromUser later compares
                        // against exactly this format.
                        comboBoxPages.Items.Add(Properties.Resources.StrAllPages + " (1 - " + CurrentDocItem.Document.DocCatalog.Pages.Count.ToString() + ")");
                    } else {
                        comboBoxPages.Items.Add(Properties.Resources.StrAllPages);
                    } 
                }
                //Current Page
                if (CurrentDocItem.CurrentPage.Index > -1 && (m_eAllowedPageRanges & PageRangeEnum.CurrentPage) == PageRangeEnum.CurrentPage) {
                    // Page indexes are zero based but shown one based, so index 4 is shown as
                    // "(5)".
                    comboBoxPages.Items.Add(Properties.Resources.StrCurrent + " (" + (CurrentDocItem.CurrentPage.Index + 1).ToString() + ")");
                }
                //Selected Pages
                if (!string.IsNullOrEmpty(CurrentDocItem.SelectedPagesTextDefault) && (m_eAllowedPageRanges & PageRangeEnum.SelectedPages) == PageRangeEnum.SelectedPages) {
                    comboBoxPages.Items.Add(Properties.Resources.StrSelected + " (" + CurrentDocItem.SelectedPagesTextDefault + ")");
                }
                //Custom Range
                if ((m_eAllowedPageRanges & PageRangeEnum.Custom) == PageRangeEnum.Custom) {
                    comboBoxPages.Items.Add(Properties.Resources.StrCustomRange);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether [doc item selected].
        /// </summary>
        /// <value><see langword="true"/> if a doc item is selected; otherwise, <see langword="false"/>.</value>
        protected virtual bool DocItemSelected {
            get {
                return (CurrentDocItem != null);
            }
        }

        /// <summary>
        /// Update Page Range Text
        /// </summary>
        protected void UpdatePageRangeText() {
            // With no item selected, the controls are disabled and the "of" label is cleared, so
            // no stale page count stays visible.
            if (!DocItemSelected) {
                comboBoxPages.Enabled = false;
                labelPagesOf.Enabled = false;
                labelPagesOf.Text = string.Empty;
                labelPages.Enabled = false;
                return;
            }
            comboBoxPages.Enabled = true;
            labelPagesOf.Enabled = true;
            labelPages.Enabled = true;

            // This first switch only sets the combo text. Setting Text raises TextChanged, which
            // is re-entrant unless m_bDisableUpdates is set by the caller or here.
            switch (CurrentDocItem.PageRangeType) {
                case PageRangeEnum.AllPages: {
                        if (CurrentDocItem.Document != null) {
                            comboBoxPages.Text = Properties.Resources.StrAllPages + " (1 - " + CurrentDocItem.Document.DocCatalog.Pages.Count.ToString() + ")";
                        } else {
                            comboBoxPages.Text = Properties.Resources.StrAllPages;
                        }
                    }
                    break;
                case PageRangeEnum.CurrentPage: {
                        if (CurrentDocItem.CurrentPageIndex > -1) {
                            comboBoxPages.Text = Properties.Resources.StrCurrent + " (" + (CurrentDocItem.CurrentPage.Index + 1).ToString() + ")";
                        } else {
                            comboBoxPages.Text = Properties.Resources.StrCurrent;
                        }
                    }
                    break;
                case PageRangeEnum.SelectedPages: {
                        comboBoxPages.Text = Properties.Resources.StrSelected + " (" + CurrentDocItem.SelectedPagesTextDefault + ")";
                    }
                    break;
                case PageRangeEnum.Custom: {
                        try {
                            // Updates are turned off while the text is set so TextChanged does not
                            // parse the range again and reset the range type; finally turns them
                            // back on even if setting the text throws.
                            m_bDisableUpdates = true;
                            // Clearing the selected index first keeps the combo from showing a
                            // list item's text over the custom text.
                            comboBoxPages.SelectedIndex = -1;
                            comboBoxPages.Text = CurrentDocItem.SelectedPagesText;
                            // After the user typed over a predefined entry, the caret is moved to
                            // the end so further typing adds to the single character that was
                            // kept.
                            if (m_bHasCheckinComment) {
                                comboBoxPages.SelectionStart = comboBoxPages.Text.Length > 0 ? comboBoxPages.Text.Length : 0;
                                m_bHasCheckinComment = false;
                            }
                        } finally {
                            m_bDisableUpdates = false;
                        }
                    }
                    break;
            }

            // Every range except the current view is shown with the selected pages radio button
            // checked.
            switch (CurrentDocItem.PageRangeType) {
                case PageRangeEnum.AllPages:
                case PageRangeEnum.CurrentPage:
                case PageRangeEnum.SelectedPages:
                case PageRangeEnum.Custom:
                case PageRangeEnum.PageRange:
                    radioButtonSelectedPages.Checked = true;
                    break;
                case PageRangeEnum.CurrentView:
                    radioButtonCurrentView.Checked = true;
                    break;
            }
            // This line reads the document without a null check, unlike the branches above, so
            // every item that reaches here needs a document.
            labelPagesOf.Text = Properties.Resources.StrOf + " " + CurrentDocItem.Document.DocCatalog.Pages.Count.ToString();
        }

        /// <summary>
        /// Temp document list
        /// </summary>
        protected Documents TmpDocuments {
            get {
                // The list is created lazily, so CleanUp and other code can tell "never used"
                // (null) apart from an empty list.
                if (m_TmpDocuments == null) {
                    m_TmpDocuments = new Documents();
                }
                return m_TmpDocuments;
            }
            set {
                // Replacing the list closes every document in the old one first, so documents are
                // not left open once the list is dropped.
                if (m_TmpDocuments != null) {
                    m_TmpDocuments.CloseAll(false, true);
                }
                m_TmpDocuments = value;
            }
        }

        /// <summary>
        /// Index of the document in the doc item list
        /// </summary>
        protected int DocItemIndex {
            get {
                return m_PageRangeDocItemListIndex;
            }
        }

        /// <summary>
        /// Move to Next Doc Item
        /// </summary>
        protected bool DocItemNext() {
            // Moving between items goes through the CurrentDocItem setter, which also refreshes
            // the range text and drop down.
            if (DocItemListCanGoNext) {
                m_PageRangeDocItemListIndex++;
                CurrentDocItem = m_PageRangeDocItemList[m_PageRangeDocItemListIndex];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Move to Previous Doc Item
        /// </summary>
        protected bool DocItemPrevious() {
            if (DocItemListCanGoPrevious) {
                m_PageRangeDocItemListIndex--;
                CurrentDocItem = m_PageRangeDocItemList[m_PageRangeDocItemListIndex];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Current doc item selected
        /// </summary>
        protected PageRangeDocItem CurrentDocItem {
            get {
                return m_CurrentDocItem;
            }
            set {
                m_CurrentDocItem = value;
                // Setting null skips the UI refresh, so the controls keep their old text until
                // something else calls UpdatePageRangeText.
                if (m_CurrentDocItem != null) {
                    UpdatePageRangeText();
                    UpdatePagesDropDown();
                }
            }
        }

        /// <summary>
        /// Count of PageRangeDocItems
        /// </summary>
        protected int DocItemListCount {
            get {
                return m_PageRangeDocItemList.Count;
            }
        }

        /// <summary>
        /// If the user can go next based on the number of PageRangeDocItems
        /// </summary>
        protected bool DocItemListCanGoNext {
            get {
                // For a list of 3 items, next is allowed at indexes 0 and 1 and stops at 2. The
                // list must not be null here.
                return (m_PageRangeDocItemListIndex < m_PageRangeDocItemList.Count - 1);
            }
        }

        /// <summary>
        /// If the user can go previous based on the number of PageRangeDocItems
        /// </summary>
        protected bool DocItemListCanGoPrevious {
            get {
                return (m_PageRangeDocItemListIndex > 0);
            }
        }

        /// <summary>
        /// List of doc item currently dealing with
        /// </summary>
        protected List<PageRangeDocItem> DocItemList {
            get {
                return m_PageRangeDocItemList;
            }
        }

        /// <summary>
        /// Cleans up documents on close
        /// </summary>
        protected virtual void CleanUp() {
            //clean up
            CurrentDocItem = null;
            // The item list is dropped before the documents are handled, so code called below must
            // not depend on DocItemList.
            m_PageRangeDocItemList = null;
            m_PageRangeDocItemListIndex = 0;
            if (m_TmpDocuments != null) {
                // Subclasses clean up first, while the temporary documents are still open.
                CleanupDocuments();
                foreach (Document doc in m_TmpDocuments) {
                    if (doc.DMSDocument != null) {
                        try {
                            // The DMS action depends on how the dialog closed. OK or Yes checks
                            // changes in, and every other result releases the checkout without
                            // changes.
                            switch (this.DialogResult) {
                                case DialogResult.Yes:
                                case DialogResult.OK: {
                                        // Check in only happens when the operation needed a save
                                        // and the DMS allows it; the argument false is passed to
                                        // the DMS check.
                                        if (m_bRequiresSave && doc.DMSDocument.CanCheckIn(false)) {
                                            // With no token, no comment was asked for, so a plain
                                            // check in with a null comment is done.
                                            if (m_CheckInToken != null) {
                                                switch (m_CheckInToken.CheckInMode) {
                                                    case CheckInMode.CheckIn: {
                                                            doc.DMSDocument.AutomatedCheckin(-1, m_CheckInToken.Comment);
                                                        }
                                                        break;
                                                    case CheckInMode.UpdateServerCopy: {
                                                            doc.DMSDocument.AutomatedUpdateCheckout(-1, m_CheckInToken.Comment);
                                                        }
                                                        break;
                                                }
                                            } else {
                                                doc.DMSDocument.AutomatedCheckin(-1, null);
                                            }
                                        }
                                        break;
                                    }
                                case DialogResult.Abort:
                                case DialogResult.Cancel:
                                case DialogResult.Ignore:
                                case DialogResult.No:
                                case DialogResult.None:
                                    {
                                        // The checkout is released only if the document is still
                                        // editable, meaning it is still checked out to this user.
                                        if (m_bRequiresSave && doc.DMSDocument.CanEdit(false)) {
                                            doc.DMSDocument.AutomatedReleaseCheckoutNotModified(-1);
                                        }
                                        break;
                                    }
                            }
                        } catch (Exception ex) {
                            PDFUtil.Report.Err(ex);
                        }
                    }
                }
                // The token is only used for this close, so the next run has to prompt again.
                m_CheckInToken = null;
                // Documents are closed after all DMS actions, because check in needs the document
                // to still be open.
                m_TmpDocuments.CloseAll(true, false);
                m_TmpDocuments = null;
            }
        }

        /// <summary>
        /// Counts the temporary documents whose DMS allows check in comments, so the prompt knows
        /// how many will be checked in. Returns 0 when there is no temporary list.
        /// </summary>
        private int GetDocsWithCheckinComments() {
            int nResult = 0;
            if (m_TmpDocuments != null) {
                foreach (Document doc in m_TmpDocuments) {
                    if (doc.DMSDocument != null && doc.DMSDocument.AllowsCheckinComments) {
                        nResult++;
                    }
                }
            }
            return nResult;
        }

        /// <summary>
        /// Initialization method, basically inits the redline framework
        /// </summary>
        /// <returns>Whether or not successful</returns>
        protected bool RunProcessInit() {
            return RunProcessInit(true);
        }

        /// <summary>
        /// Initialization method, basically inits the redline framework
        /// </summary>
        /// <param name="pCheckout">Whether or not to checkout the documents</param>
        /// <returns>Whether or not successful</returns>
        protected bool RunProcessInit(bool pCheckout) {
            if (Redline.Core != null) {
                DockTabPageSet sets = null;
                // The Sets tab is only used if it is already loaded, so this call never loads it.
                if (Redline.Core.DockTabs.IsLoaded("Sets")) {
                    sets = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
                }
                try {
                    int docsToCheckIn = 0;
                    // The comment prompt comes before any checkout. If the user cancels it,
                    // nothing has been checked out yet and the dialog result is reset to None.
                    if (pCheckout && (docsToCheckIn = GetDocsWithCheckinComments()) > 0) {
                        if ((m_CheckInToken = Redline.Core.DMSManager.PromptForCheckInToken(docsToCheckIn)) == null) {
                            this.DialogResult = DialogResult.None;
                            return false;
                        }
                    }
                    // Opening in place from the Sets tab is turned off during checkout, and the
                    // finally block turns it back on even if checkout throws.
                    if (sets != null) {
                        sets.DisableOpenInPlace = true;
                    }
                    // Count is read on each pass because failed items are removed inside the loop.
                    for (int nCurDoc = 0; nCurDoc < m_PageRangeDocItemList.Count; nCurDoc++) {
                        PageRangeDocItem doc = m_PageRangeDocItemList[nCurDoc];
                        //active document is assigned to the DocList which manages multiple documents
                        if (doc.Document.Documents == Redline.Core.Documents && !Redline.Core.Documents.Contains(doc.Document) && !doc.Document.IsTemp) {
                            Redline.Core.Documents.ActivateNewDocument(doc.Document);
                        }
                        // Checkout is only tried when the document cannot be edited yet, so
                        // documents already checked out are not checked out again.
                        if (pCheckout && doc.Document.DMSDocument != null && !doc.Document.DMSDocument.CanEdit(true)) {
                            if (!doc.Document.DMSDocument.AutomatedCheckout(-1)) {
                                // The failed item is dropped and the index is stepped back so the
                                // item that moves into this slot is not skipped. The method still
                                // returns true even if every item fails.
                                m_PageRangeDocItemList.Remove(doc);
                                nCurDoc--;
                                Redline.Core.Documents.DoError(string.Format(Properties.Resources.StrCannotCheckOutFileForEdits, Path.GetFileName(doc.Document.FileName)));
                            }
                        }
                    }
                } finally {
                    if (sets != null) {
                        sets.DisableOpenInPlace = false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Performs any cleanup that a inherited form of the class requires
        /// </summary>
        protected virtual void CleanupDocuments() {
        }

        /// <summary>
        /// When pReplaceCurrent is false, the new document is added next to the current one. The
        /// new item has no selected pages and current page 0.
        /// </summary>
        protected void SetCurrentDocument(Document pDoc, bool pReplaceCurrent) {
            if (pReplaceCurrent) {
                m_PageRangeDocItemList.Remove(CurrentDocItem);
            }
            CurrentDocItem = new PageRangeDocItem(pDoc, null, 0);
            m_PageRangeDocItemList.Add(CurrentDocItem);
        }
        
        /// <summary>
        /// Selects a single page. If the page belongs to another document, the current item is
        /// replaced; otherwise only its selection changes.
        /// </summary>
        protected void SetCurrentDocument(Page pPage) {
            List<int> lPages = new List<int>();
            lPages.Add(pPage.Index);
            if (CurrentDocItem.Document != pPage.Document) {
                m_PageRangeDocItemList.Remove(CurrentDocItem);
                CurrentDocItem = new PageRangeDocItem(pPage.Document, lPages, pPage.Index);
                m_PageRangeDocItemList.Add(CurrentDocItem);
            } else {
                CurrentDocItem.SelectedPages = lPages;
            }
            // Checking the radio button may already refresh the display through CheckedChanged;
            // the calls after it make sure the text and drop down match the new selection either
            // way.
            radioButtonSelectedPages.Checked = true;
            UpdatePageRangeText();
            UpdatePagesDropDown();
        }

        /// <summary>
        /// Page range has changed
        /// </summary>
        protected void radioButtonPages_CheckedChanged(object sender, EventArgs e) {
            if (radioButtonSelectedPages.Checked) {
                // Going back to selected pages parses the combo text again, so the range type
                // follows what it shows.
                comboBoxPages_TextChanged(sender, e);
            } else if (radioButtonCurrentView.Checked) {
                CurrentDocItem.PageRangeType = PageRangeEnum.CurrentView;
            }
            RefreshDisplay();
        }

        /// <summary>
        /// Looks for the first instance where compare and target are different
        /// </summary>
        /// <param name="pCompare">String to compare</param>
        /// <param name="pTarget">String to compare</param>
        /// <param name="pbCompareLength">Compare lengths</param>
        /// <returns>Index of first instance that is different, -1 of not found</returns>
        private int GetDiffIndex(string pCompare, string pTarget, bool pbCompareLength) {
            // If either string is null or empty, the result is 0 when lengths count, since any
            // text differs from no text, and -1 otherwise.
            if (string.IsNullOrEmpty(pCompare) || string.IsNullOrEmpty(pTarget)) {
                if (!pbCompareLength) {
                    return -1;
                } else {
                    return 0;
                }
            }
            int nLenTarget = pTarget.Length;
            int nLenCompare = pCompare.Length;
            // When the lengths are equal, pCompare counts as the larger and pTarget as the
            // smaller. Only the shorter length is scanned, so indexing never goes out of range.
            string sLarger = (nLenCompare >= nLenTarget) ? pCompare : pTarget;
            string sSmaller = (nLenCompare < nLenTarget) ? pCompare : pTarget;

            //find index of first difference, shouldn't be any other differences after
            for (int nIndex = 0; nIndex < sSmaller.Length; nIndex++) {
                if (sSmaller[nIndex] != sLarger[nIndex]) {
                    return nIndex;
                }
            }
            // A string that is a prefix of the other differs at the shorter one's length; for
            // example "ab" and "abc" give 2.
            if (pbCompareLength && pCompare.Length != pTarget.Length) {
                return sSmaller.Length;
            }
            return -1;
        }

        /// <summary>
        /// Get the custom string from user input and detects if user changed something about the original
        /// </summary>
        private string GetCustomStringFromUser() {
            string sUserEntry = comboBoxPages.Text;

            if (CurrentDocItem != null) {
                //add check for AllPages Clicked
                string sAllPagesStr = Properties.Resources.StrAllPages + " (1 - " + CurrentDocItem.Document.DocCatalog.Pages.Count.ToString() + ")";
                // If the entry matches the All Pages text exactly, the index is -1. Any change
                // gives the first changed position, for example typing "3" after the text gives
                // the old text length.
                int nIndexAllPages = GetDiffIndex(sUserEntry, sAllPagesStr, true);

                //Check for ( to determine if clicked or modified
                if (sUserEntry.StartsWith(Properties.Resources.StrCurrent + " (")) {
                    CurrentDocItem.PageRangeType = PageRangeEnum.CurrentPage;
                } else if (sUserEntry.StartsWith(Properties.Resources.StrSelected + " (")) {
                    CurrentDocItem.PageRangeType = PageRangeEnum.SelectedPages;
                    // The shown text holds a label, so the plain selection text is stored in its
                    // place.
                    sUserEntry = CurrentDocItem.SelectedPagesTextDefault;
                } else if (sUserEntry.StartsWith(Properties.Resources.StrCustomRange)) {
                    CurrentDocItem.PageRangeType = PageRangeEnum.Custom;
                    // Choosing the custom entry starts from an empty range for the user to fill
                    // in.
                    sUserEntry = string.Empty;
                } else if (nIndexAllPages > -1 && CurrentDocItem.PageRangeType != PageRangeEnum.Custom) {
                    //handle the case where the user changed the range text
                    m_bHasCheckinComment = true;
                    comboBoxPages.Text = string.Empty;
                    CurrentDocItem.PageRangeType = PageRangeEnum.Custom;
                    // Only the one typed character is kept, for a one character entry or when text
                    // was added past the end of the All Pages text; deletions inside the text give
                    // an empty range. For example, typing "5" after "All Pages (1 - 12)" keeps
                    // "5".
                    sUserEntry = (sUserEntry.Length == 1 || sUserEntry.Length > sAllPagesStr.Length) ? sUserEntry.Substring(nIndexAllPages, 1) : string.Empty;
                } else if (sUserEntry.StartsWith(Properties.Resources.StrAllPages + " (")) {
                    CurrentDocItem.PageRangeType = PageRangeEnum.AllPages;
                } else {
                    CurrentDocItem.PageRangeType = PageRangeEnum.Custom;
                }
            }
            return sUserEntry;
        }

        /// <summary>
        /// Method for getting the SelectedPagesText from the control in the correct format
        /// </summary>
        private string GetSelectedPagesTextFromControl() {
            string sUserEntry = comboBoxPages.Text;
            if (CurrentDocItem != null && CurrentDocItem.PageRangeType == PageRangeEnum.Custom) {
                // An empty custom range becomes page "1" when focus leaves, so the item never
                // keeps an empty custom range.
                if (string.IsNullOrEmpty(sUserEntry)) {
                    sUserEntry = "1";
                }
            }
            return sUserEntry;
        }

        private void comboBoxPages_TextChanged(object sender, EventArgs e) {
            if (!m_bDisableUpdates) {
                if (CurrentDocItem != null) {
                    // The guard stops RefreshDisplay's own text changes from calling this handler
                    // again while it runs. It is not reset if an exception is thrown.
                    m_bDisableUpdates = true;
                    CurrentDocItem.SelectedPagesText = GetCustomStringFromUser();
                    RefreshDisplay();
                    m_bDisableUpdates = false;
                }
            }
        }

        private void comboBoxPages_Leave(object sender, EventArgs e) {
             if (!m_bDisableUpdates) {
                if (CurrentDocItem != null) {
                    m_bDisableUpdates = true;
                    // The entry is parsed first so the range type is known, then read again so an
                    // empty custom range becomes "1".
                    CurrentDocItem.SelectedPagesText = GetCustomStringFromUser();
                    CurrentDocItem.SelectedPagesText = GetSelectedPagesTextFromControl();
                    RefreshDisplay();
                    m_bDisableUpdates = false;
                }
            }
        }

        private void comboBoxPages_Click(object sender, EventArgs e) {
            // Clicking the combo while the current view is chosen applies the combo's range, just
            // as switching the radio button back would.
            if(!radioButtonSelectedPages.Checked) {
                comboBoxPages_TextChanged(sender, e);
            }
        }
        /// <summary>
        /// Gets the list of pages that are selected for the active document
        /// </summary>
        /// <returns>List of pages selected</returns>
        public List<int> GetPagesList() {
            // Throws if no item is selected; callers need a current item.
            return CurrentDocItem.Pages;
        }

        /// <summary>
        /// See base class for documenation<seealso cref="DialogPageManBase"/>
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DialogPageManBase));
            this.radioButtonSelectedPages = new RadioButton();
            this.radioButtonCurrentView = new RadioButton();
            this.labelPagesOf = new Label();
            this.comboBoxPages = new ComboBox();
            this.labelPages = new Label();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // radioButtonSelectedPages
            // 
            this.radioButtonSelectedPages.AutoEllipsis = true;
            resources.ApplyResources(this.radioButtonSelectedPages, "radioButtonSelectedPages");
            this.radioButtonSelectedPages.Name = "radioButtonSelectedPages";
            this.radioButtonSelectedPages.UseVisualStyleBackColor = true;
            this.radioButtonSelectedPages.CheckedChanged += new EventHandler(this.radioButtonPages_CheckedChanged);
            // 
            // radioButtonCurrentView
            // 
            resources.ApplyResources(this.radioButtonCurrentView, "radioButtonCurrentView");
            this.radioButtonCurrentView.Name = "radioButtonCurrentView";
            this.radioButtonCurrentView.TabStop = true;
            this.radioButtonCurrentView.UseVisualStyleBackColor = true;
            this.radioButtonCurrentView.CheckedChanged += new EventHandler(this.radioButtonPages_CheckedChanged);
            // 
            // labelPagesOf
            // 
            resources.ApplyResources(this.labelPagesOf, "labelPagesOf");
            this.labelPagesOf.Name = "labelPagesOf";
            // 
            // comboBoxPages
            // 
            this.comboBoxPages.DropDownWidth = 200;
            this.comboBoxPages.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxPages, "comboBoxPages");
            this.comboBoxPages.Name = "comboBoxPages";
            this.comboBoxPages.TextChanged += new EventHandler(this.comboBoxPages_TextChanged);
            this.comboBoxPages.Click += new EventHandler(this.comboBoxPages_Click);
            this.comboBoxPages.Leave += new EventHandler(this.comboBoxPages_Leave);
            // 
            // labelPages
            // 
            resources.ApplyResources(this.labelPages, "labelPages");
            this.labelPages.Name = "labelPages";
            // 
            // DialogPageManBase
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.labelPages);
            this.Controls.Add(this.comboBoxPages);
            this.Controls.Add(this.labelPagesOf);
            this.Controls.Add(this.radioButtonSelectedPages);
            this.Controls.Add(this.radioButtonCurrentView);
            this.Name = "DialogPageManBase";
            this.Controls.SetChildIndex(this.radioButtonCurrentView, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.radioButtonSelectedPages, 0);
            this.Controls.SetChildIndex(this.labelPagesOf, 0);
            this.Controls.SetChildIndex(this.comboBoxPages, 0);
            this.Controls.SetChildIndex(this.labelPages, 0);
            this.ResumeLayout(false);
        }
    }
}
