/*
 * Holds the state behind a page-range picker: one or more document items, the current one, and the
 * option labels and texts the dialog shows for it. Setting CurrentDocItem rebuilds the option
 * list, the selected-range text and the "of N" text, then calls the UpdateUI callback. Before an
 * operation, RunProcessInit may prompt once for a check-in token, then checks out DMS documents
 * and drops the items whose checkout fails. Afterwards, CleanUp checks in or releases the
 * temporary documents depending on the dialog result, saves dirty ones, closes them and resets the
 * item list to null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.DMS;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Windows.Tabs;
using Mirilix.Framework.Dialogs.PagesManagement;
using Mirilix.Framework.Tabs;
using DMSCheckInToken = Mirilix.Framework.DMS.DMSCheckInToken;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    using Redline = Mirilix.Framework.Redline;

    public class PageRangeViewModel : ViewModel
    {
        /// <summary>
        /// Invoked from the SelectedPageRange setter after the text changes; when null, nothing is
        /// called.
        /// </summary>
        public HandlerSelectedPageRange SelectedPageRangeChanged;

        public delegate void HandlerSelectedPageRange();

        /// <summary>
        /// Result passed to CleanUp: OK and Yes lead to check-in, and None, Cancel, Abort, Ignore
        /// and No lead to release. Retry matches no case there, so its documents are closed without
        /// any DMS call.
        /// </summary>
        public enum DlgResult
        {
            None = 0,
            OK = 1,
            Cancel = 2,
            Abort = 3,
            Retry = 4,
            Ignore = 5,
            Yes = 6,
            No = 7,
        }

        /// <summary>
        /// Called by CleanUp before it walks the temporary documents, and only when that collection
        /// has been created.
        /// </summary>
        public Action CleanupDocuments;

        /// <summary>
        /// Called at the end of every CurrentDocItem assignment, including an assignment of null.
        /// </summary>
        public Action UpdateUI;

        // Whether or not there are changes not yet saved
        protected bool _requiresSave = false;

        // What kind of ranges the user is allowed to pick, such as pages group (all, current, selected) or custom
        protected PageRangeFlags _allowedPageRanges;

        // current PageRangeDocItem
        protected IPageRangeDocItem _currentDocItem = null;

        // Collection of PageRangeDocItmes for all documents, as they were originally returned
        protected List<IPageRangeDocItem> _docItemList = null;

        /// <summary>
        /// Rebuilt by UpdatePageRangeOptions; PageRangeChoices copies it into a new collection on
        /// each read.
        /// </summary>
        private List<string> _pageRangeOptions; // Collection of page range flags that were selected in the dropdown
        /// <summary>
        /// Written by the SelectedPageRange setter, which raises a change notification, and by
        /// UpdatePageRangeText, which does not.
        /// </summary>
        private string _selectedPageRange;
        private string _pagesOf; // String of total number of pages out of the entire doc, like "of 23"
        /// <summary>
        /// Chooses which doc item class CreateDocItem builds.
        /// </summary>
        private bool _isWPF;

        // Track which doc item you are currently on
        protected int _docItemIndex;

        protected bool _multipleDocumentsSelected;
        protected Documents _tmpDocuments = null;
        protected bool _switchedToCustomMode = false;
        /// <summary>
        /// Set from the prompt in RunProcessInit. In CleanUp its CheckInMode chooses between
        /// check-in and updating the server copy; when it is null, a plain check-in is used.
        /// </summary>
        protected DMSCheckInToken _checkinToken = null;
        /// <summary>
        /// When false, CleanUp keeps open every temporary document that still backs an item in
        /// _docItemList.
        /// </summary>
        protected bool _cleanAllTempDocuments = false;
        /// <summary>
        /// Used only by RunProcessInit, to prompt for the check-in token.
        /// </summary>
        protected readonly IWinDMSManager _dmsManager;

        public virtual bool DocItemSelected => CurrentDocItem != null;
        public bool RequiresSave
        {
            get { return _requiresSave; }
            set { _requiresSave = value; }
        }
        public PageRangeFlags AllowedPageRanges
        {
            get { return _allowedPageRanges; }
            set { _allowedPageRanges = value; }
        }
        public bool SwitchedToCustomMode
        {
            get { return _switchedToCustomMode; }
            set { _switchedToCustomMode = value; }
        }
        public bool CleanAllTempDocuments
        {
            get { return _cleanAllTempDocuments; }
            set { _cleanAllTempDocuments = value; }
        }
        public bool MultipleDocumentsSelected
        {
            get { return _multipleDocumentsSelected; }
            set { _multipleDocumentsSelected = value; }
        }
        
        /// <summary>
        /// Leaves the item list empty and CurrentDocItem null, with the default allowed ranges from
        /// Init.
        /// </summary>
        public PageRangeViewModel(bool pIsWPF, IWinDMSManager dmsManager)
        {
            _dmsManager = dmsManager;
            Init(pIsWPF);
        }

        // Typical constructor. Takes in the active document, its selected pages, and which pages were selected.
        public PageRangeViewModel(bool pIsWPF, Document pActiveDocument, int pActivePage, List<int> pSelectedPages, PageRangeFlags pAllowedPageRanges, IWinDMSManager dmsManager)
        {
            _dmsManager = dmsManager;
            Init(pIsWPF);
            // Overrides the default set in Init, so CreateDocItem below receives the caller's
            // flags.
            _allowedPageRanges = pAllowedPageRanges;

            // Init doc item list
            _docItemList = new List<IPageRangeDocItem>();
            _docItemIndex = 0;

            // Init current doc item
            if (pActiveDocument != null)
            {
                // UpdateUI is still unassigned at this point, so the assignment only rebuilds the
                // options and texts. When pActiveDocument is null, the list stays empty.
                CurrentDocItem = CreateDocItem(pActiveDocument, pSelectedPages, pActivePage, _allowedPageRanges);
                _docItemList.Add(CurrentDocItem);
            }
        }

        // Init values that both constructors need
        private void Init(bool pIsWPF)
        {
            // Runs the CurrentDocItem setter with null, which skips the rebuilds and finds
            // UpdateUI unassigned.
            CurrentDocItem = null;
            _allowedPageRanges = RangeGroups.Default;
            _docItemList = new List<IPageRangeDocItem>();
            _pageRangeOptions = new List<string>();
            _selectedPageRange = string.Empty;
            _pagesOf = string.Empty;
            _isWPF = pIsWPF;
            _docItemIndex = 0;
            _tmpDocuments = null;
            _switchedToCustomMode = false;
        }

        // Tracks temporary documents created for the multiple document selection mode
        public Documents TmpDocuments
        {
            get
            {
                // Created on first read, so callers can add documents without a null check.
                // CleanUp and CountUnopenedDMSDocuments read the field directly, so they see
                // nothing if this getter was never used.
                if (_tmpDocuments == null)
                    _tmpDocuments = new Documents(null);
                return _tmpDocuments;
            }
            set
            {
                // Replacing the collection first closes every document in the old one.
                if (_tmpDocuments != null)
                    _tmpDocuments.CloseAll(false, true);
                _tmpDocuments = value;
            }
        }

        public int DocItemIndex
        {
            get { return _docItemIndex; }
            set { _docItemIndex = value; }
        }

        // The document currently shown and being edited
        public IPageRangeDocItem CurrentDocItem
        {
            get
            {
                return _currentDocItem;
            }
            set
            {
                _currentDocItem = value;
                // The three rebuilds need an item; after an assignment of null, the old options
                // and texts stay as they were.
                if (value != null)
                {
                    UpdatePageRangeOptions();
                    UpdatePageRangeText();
                    UpdatePagesOfText();
                }
                if (UpdateUI != null)
                    UpdateUI();
            }
        }

        // All docs selected, regardless of which one we are currently on
        public List<IPageRangeDocItem> DocItemList
        {
            get
            {
                return _docItemList;
            }
            set
            {
                _docItemList = value;
            }
        }

        // Clean up tmp docs etc.
        public void CleanUp(DlgResult result)
        {
            // Temporary documents are handled only if the collection was created; the item list
            // and the index are reset in either case.
            if (_tmpDocuments != null)
            {
                CleanupDocuments?.Invoke();
                List<Document> docsToRemove = new List<Document>();
                foreach (Document doc in _tmpDocuments)
                {
                    // For example, with two temporary documents of which one still backs an item,
                    // only the other one is checked in or released and then closed, unless
                    // CleanAllTempDocuments is set.
                    if (!_cleanAllTempDocuments && _docItemList.Any(i => i.Document == doc))
                        continue;

                    try
                    {
                        // Documents without a DMS document skip the server calls but are still
                        // queued for closing.
                        if (doc.DMSDocument != null)
                        {
                            switch (result)
                            {
                                case DlgResult.OK:
                                case DlgResult.Yes:
                                    // Check-in happens only when changes were marked as needing a
                                    // save and the server reports that a check-in is possible.
                                    if (_requiresSave && doc.DMSDocument.CanCheckIn(false))
                                    {
                                        if (_checkinToken != null)
                                        {
                                            switch (_checkinToken.CheckInMode)
                                            {
                                                case Mirilix.Framework.DMS.CheckInMode.CheckIn:
                                                    doc.DMSDocument.AutomatedCheckin(-1, _checkinToken.Comment);
                                                    break;

                                                case Mirilix.Framework.DMS.CheckInMode.UpdateServerCopy:
                                                    doc.DMSDocument.AutomatedUpdateCheckout(-1, _checkinToken.Comment);
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            doc.DMSDocument.AutomatedCheckin(-1);
                                        }
                                    }
                                    break;

                                case DlgResult.None:
                                case DlgResult.Cancel:
                                case DlgResult.Abort:
                                case DlgResult.Ignore:
                                case DlgResult.No:
                                    // For a result that does not accept the changes, the checkout
                                    // is released as not modified, again only when RequiresSave is
                                    // set.
                                    if (_requiresSave && doc.DMSDocument.CanEdit(false))
                                    {
                                        doc.DMSDocument.AutomatedReleaseCheckoutNotModified(-1);
                                    }
                                    break;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // An error is reported for that document alone, and the document is still
                        // queued for closing, so the remaining documents are still processed.
                        PDFUtil.Report.Err(e);
                    }
                    docsToRemove.Add(doc);
                }

                // Close prints that are no longer being viewed
                foreach (Document doc in docsToRemove)
                {
                    // Dirty documents are saved before they are closed only when RequiresSave is
                    // set; otherwise they are closed without this save.
                    if (_requiresSave && doc.IsDirty)
                    {
                        doc.Save(Document.SaveTypeEnum.Regular);
                    }
                    _tmpDocuments.Close(doc, false);
                }

                // Cleared so that the next RunProcessInit prompts again and TmpDocuments creates a
                // fresh collection.
                _checkinToken = null;
                _tmpDocuments = null;
            }

            // Clearing CurrentDocItem calls UpdateUI. Afterwards DocItemList returns null, which
            // RunProcessInit handles through its null check.
            CurrentDocItem = null;
            _docItemList = null;
            _docItemIndex = 0;
        }

        private int CountUnopenedDMSDocuments()
        {
            // Counts the temporary documents whose DMS document allows check-in comments; this
            // count is passed to the token prompt.
            int count = 0;
            if (_tmpDocuments != null)
            {
                foreach (Document document in _tmpDocuments)
                {
                    if (document.DMSDocument?.AllowsCheckinComments == true)
                        count++;
                }
            }

            return count;
        }

        // Runs initilization code for the beginning of page range
        public bool RunProcessInit()
        {
            // Defaults to the editing case, so the token prompt and the checkouts both run.
            return RunProcessInit(true);
        }

        // Runs initilization code for the beginning of process. Returns true if everything succeeded
        // pCheckout - If this command is about editing the document, such as Insert Pages
        public bool RunProcessInit(bool pCheckout)
        {
            // Without Redline.Core, nothing is checked out and true is returned.
            if (Redline.Core != null)
            {
                DockTabPageSet sets = null;
                // If the "Sets" tab is loaded, open-in-place is turned off for the duration, and
                // the finally block turns it back on, even after the early return on a cancelled
                // prompt.
                if (Redline.Core.DockTabs.IsLoaded("Sets"))
                {
                    sets = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
                }
                try
                {
                    int count = 0;
                    // Prompts once for all counted documents. The token is stored for CleanUp, and
                    // a null token (the prompt was cancelled) returns false before any checkout.
                    if (pCheckout && (count = CountUnopenedDMSDocuments()) > 0)
                    {
                        if ((_checkinToken = _dmsManager.PromptForCheckInToken(count)) == null)
                        {
                            return false;
                        }
                    }

                    if (sets != null)
                    {
                        sets.DisableOpenInPlace = true;
                    }

                    // Checkout
                    int docCount = _docItemList?.Count ?? 0;
                    for (int i = 0; i < docCount; i++)
                    {
                        IPageRangeDocItem docItem = _docItemList[i];
                        if (docItem.Document.Documents == Redline.Core.Documents && !Redline.Core.Documents.Contains(docItem.Document) && !docItem.Document.IsTemp)  // If document belongs to another window, activate it
                        {
                            Redline.Core.Documents.ActivateNewDocument(docItem.Document, false);
                        }

                        // Checkout is attempted only for DMS documents that cannot yet be edited.
                        if (pCheckout && docItem.Document.DMSDocument != null && !docItem.Document.DMSDocument.CanEdit(true))
                        {
                            if (!docItem.Document.DMSDocument.AutomatedCheckout(-1))
                            {
                                // A failed checkout removes the item and steps i and docCount
                                // back, so the item that shifted into slot i is not skipped. For
                                // example, with 3 items where item 1 fails, i goes back to 0, the
                                // loop moves it to 1 again, and docCount becomes 2. The method
                                // still returns true; the failure is only reported through
                                // DoError.
                                _docItemList.Remove(docItem);
                                i--;
                                docCount--;
                                Redline.Core.Documents.DoError(string.Format(CoreLoc.Translated.StrCannotCheckOutFileForEdits, Path.GetFileName(docItem.Document.FileName)));
                            }
                        }
                    }
                }
                finally
                {
                    if (sets != null)
                    {
                        sets.DisableOpenInPlace = false;
                    }
                }
            }
            return true;
        }

        // Make a PageRangeDocItem
        private IPageRangeDocItem CreateDocItem(Document pDoc, List<int> pPages, int pActivePage, PageRangeFlags pFlags)
        {
            // Non-WPF items do not receive the allowed flags, while WPF items receive them and use
            // custom parsing.
            if (!_isWPF)
            {
                return new PageRangeDocItem(pDoc, pPages, pActivePage);
            }
            else
            {
                return new PageRangeDocItemWPF(pDoc, pFlags, pPages, pActivePage, useCustomParsing: true);
            }
        }

        // Returns list of selected pages to operate on. Uses VALID 1-based PDF page numbers
        public List<int> GetPagesList()
        {
            // Reads the current item directly, so it throws when CurrentDocItem is null.
            return CurrentDocItem.Pages;
        }

        // Make a list of the current doc's page range options
        // Updates _pageRangeOptions list so that the Custom combo item can be built properly
        private void UpdatePageRangeOptions()
        {
            if (CurrentDocItem == null)
                return;

            // The order of the Adds below sets the dropdown order, and each option is added only
            // when all bits of its flag are set in _allowedPageRanges.
            _pageRangeOptions.Clear();

            // Add current document
            if ((_allowedPageRanges & PageRangeFlags.DocPages) == PageRangeFlags.DocPages)
                _pageRangeOptions.Add(CurrentDocItem.FullLabelFromPageRange(PageRangeFlags.DocPages));

            // Add current page
            if ((_allowedPageRanges & PageRangeFlags.ActivePage) == PageRangeFlags.ActivePage)
                _pageRangeOptions.Add(CurrentDocItem.FullLabelFromPageRange(PageRangeFlags.ActivePage));

            // Add selected pages option
            if (CurrentDocItem.HasSelectedPages && (_allowedPageRanges & PageRangeFlags.Selection) == PageRangeFlags.Selection)
                _pageRangeOptions.Add(CurrentDocItem.FullLabelFromPageRange(PageRangeFlags.Selection));

            // Add custom option
            if ((_allowedPageRanges & PageRangeFlags.Custom) == PageRangeFlags.Custom)
                _pageRangeOptions.Add(CoreLoc.Translated.StrCustomRange);

            // Add odd pages
            if ((_allowedPageRanges & PageRangeFlags.Odd) == PageRangeFlags.Odd)
                _pageRangeOptions.Add(CurrentDocItem.FullLabelFromPageRange(PageRangeFlags.Odd));

            // Add even pages
            if ((_allowedPageRanges & PageRangeFlags.Even) == PageRangeFlags.Even)
                _pageRangeOptions.Add(CurrentDocItem.FullLabelFromPageRange(PageRangeFlags.Even));

            // Add first page
            if ((_allowedPageRanges & PageRangeFlags.First) == PageRangeFlags.First)
                _pageRangeOptions.Add(CurrentDocItem.FullLabelFromPageRange(PageRangeFlags.First));

            // Add last page
            if ((_allowedPageRanges & PageRangeFlags.Last) == PageRangeFlags.Last)
                _pageRangeOptions.Add(CurrentDocItem.FullLabelFromPageRange(PageRangeFlags.Last));
        }

        public string SelectedPageRange
        {
            get
            {
                return _selectedPageRange;
            }
            set
            {
                // An unchanged value does nothing. Otherwise the stored value is what the item's
                // UpdateSelection returns for the input, not the input itself, and it becomes null
                // when there is no current item.
                if (_selectedPageRange != value)
                {
                    _selectedPageRange = CurrentDocItem?.UpdateSelection(value, false);
                    RaisePropertyChanged("SelectedPageRange");

                    if (SelectedPageRangeChanged != null)
                        SelectedPageRangeChanged();
                }
            }
        }

        private void UpdatePagesOfText()
        {
            if (!DocItemSelected)
            {
                _pagesOf = string.Empty;
                return;
            }
            // Uses the page count from the document catalog, not the number of selected pages; for
            // example, a 23-page document yields the localized "of" text followed by " 23".
            _pagesOf = CoreLoc.Translated.StrOf + (" " + CurrentDocItem.Document.DocCatalog.Pages.Count);
        }

        private void UpdatePageRangeText()
        {
            // Only these single flags copy the item's full text; any other value, such as a
            // combination of flags, leaves the previous text unchanged. This method is called only
            // from the setter, when the item is not null.
            switch (CurrentDocItem.SelectedFlags)
            {
                case PageRangeFlags.DocPages:
                case PageRangeFlags.ActivePage:
                case PageRangeFlags.Selection:
                case PageRangeFlags.Custom:
                case PageRangeFlags.Odd:
                case PageRangeFlags.Even:
                case PageRangeFlags.First:
                case PageRangeFlags.Last:
                    _selectedPageRange = CurrentDocItem.GetFullTextForSelectedFlags();
                    break;
                default:
                    break;
            }
        }

        public string PagesOf
        {
            get
            {
                return _pagesOf;
            }
        }

        public void UpdateSelectedPagesTextLeaving()
        {
            // Makes the same call as the setter but passes true, and discards the return value, so
            // _selectedPageRange is not updated here.
            CurrentDocItem?.UpdateSelection(_selectedPageRange, true);
        }

        public ObservableCollection<string> PageRangeChoices
        {
            get
            {
                // Returns a new collection on each read, so a binding sees a snapshot until it
                // reads the property again.
                return new ObservableCollection<string>(_pageRangeOptions);
            }
        }

        public bool ValidateNonZeroPagesSingleDoc(string pTitle)
        {
            // With no current item the comparison is false, so validation passes; only an item
            // with zero pages shows the alert and returns false.
            if (CurrentDocItem?.Pages.Count == 0)
            {
                DialogService.ShowAlert(pTitle, CoreLoc.Translated.StrThereAreNoPagesToOperate, AlertButtons.Ok, AlertIcons.Error);
                return false;
            }
            return true;
        }
    }
}
