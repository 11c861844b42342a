/*
 * Holds one page set: a list of PDF documents that is read from and written to a versioned XML
 * file, plus the flat, sorted list of per-page items that the set view draws and navigates. Open
 * and the AddFiles methods fill the document list through modal progress dialogs, whose process
 * callbacks do the work. DoCheckBusy then rebuilds the item list, flags addendums, lays the items
 * out from top to bottom and carries item state over, retrying a second later while any open
 * document is busy. Cursor, selection, mouse and lookup methods all index into that list, and in
 * Stack mode they skip previous-revision items, which are hidden under the next current item.
 * Close resets the set's settings from preferences, and Open and reload call it before loading. A
 * background thread polls document temp files every five seconds under a lock, and the DMS
 * check-out, check-in and reload methods keep a DMS-hosted set file in step with its server copy.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;
using System.Collections.Generic;

using DradeZa;
using Mirilix.Utilities;
using Mirilix.Utilities.IO;
using DradeZa.Util;
using Mirilix.Framework;
using Mirilix.Framework.DMS;
using Mirilix.Framework.View;
using Mirilix.Framework.Support;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Dialogs.PagesManagement;
using Mirilix.Framework.Support.Search;
using Mirilix.Properties;

using System.Xml;


namespace Mirilix.Framework.Tabs.PageSet
{
    /// <summary>
    /// This class encapsulates the page set file that contains section
    /// ids that the drawing has broken up into.
    /// </summary>
    public class PageSetBEXFile
    {
        /// <summary>
        /// Sorting algorythm
        /// </summary>
        public enum PageSortBy
        {
            /// <summary>
            /// Each member's integer value is what SaveAs writes to the PageSort element and what
            /// the open thread casts back, so the order of the members is part of the file format.
            /// </summary>
            PageLabelOnly,          // PageLabel
            FileNamePageLabel,      // FileName:PageLabel
            FileNamePageIndex       // FileName:PageIndex
        }
        /// <summary>
        /// Written by its integer value as PageSortType; a file without that element opens as
        /// AlphaNumericDescending.
        /// </summary>
        public enum PageSortType
        {
            AlphaNumericDescending,
            AlphaNumericAscending,
            NumericDescending,
            NumericAscending
        }
        /// <summary>
        /// Chooses which field the addendum key is matched against. Only the FileNamePageLabel sort
        /// keeps a chosen value; the other two sorts force PageLabel in Close, in the open thread
        /// and in the AddendumField setter.
        /// </summary>
        public enum AddendumFieldType
        {
            FileName,
            PageLabel
        }
            

        /// <summary>
        /// Default (0) is not an action of its own: PreviousRevisionActionValue replaces it with
        /// the preference value, while the WDefualt property exposes the raw stored value. In this
        /// class only Hide changes behaviour, in GetPageRangeDocItems.
        /// </summary>
        public enum PreviousRevisionAction
        {
            Default,
            Hide,
            GrayOut,
            CrossOut
        }

        /// <summary>
        /// Default (0) likewise falls back to a preference in AddendumActionValue. Stack changes
        /// most of this class: previous-revision items are hidden, skipped by navigation, drawing
        /// and hit-testing, and attached to the next current item during layout. Highlight only
        /// changes which row draws the file name in the compact layout.
        /// </summary>
        public enum AddendumAction
        {
            Default,
            Highlight,
            Stack
        }

        #region Members

        /// <summary>
        /// The view that hosts the thumbnail list, used for layout width, repaint, font and cursor
        /// updates. DoCheckBusy and DoRepaint check it for null; RemoveFiles and the activation
        /// code use it directly.
        /// </summary>
        private PageSetView mPageSetView;

        /// <summary>
        /// Chooses between the thumbnail layout and the compact list layout in DoCheckBusy. It is
        /// read from preferences only in the constructor, because Close leaves it alone.
        /// </summary>
        bool mShowPageThumbnails = true;

        /// <summary>
        /// Snapshot of the saved set file, taken after every open and save. CheckForUpdateDMS
        /// compares against it to notice that the file changed.
        /// </summary>
        private Mirilix.Utilities.IO.FileCRCInfo mPageSetBEXFileCRCInfo = null;

        /// <summary>
        /// Empty means no set is open (IsOpen). The open callbacks read it, and cancelling an open
        /// clears it.
        /// </summary>
        private string mFileName = "";
        private ADMSDocument mDMSDocument = null;

        /// <summary>
        /// Flat, sorted items, one per page of every loaded document. It is null after Close until
        /// DoCheckBusy builds it, so members that skip the null check depend on a rebuild having
        /// happened.
        /// </summary>
        private List<PageSetItem> mPageSetItems = null;
        /// <summary>
        /// Folder entries read from the file and written back by SaveAs; nothing else in this class
        /// reads them.
        /// </summary>
        private List<string> mFolders = null;
        /// <summary>
        /// Never null after construction: the constructor's call to Close creates it, and later
        /// Close calls only clear it.
        /// </summary>
        List<PageSetDocument> mPageSetDocuments = null;

        /// <summary>
        /// Decides whether SaveAs writes file entries relative to the set's location and whether
        /// the open thread resolves them against it.
        /// </summary>
        private bool mUseRelativePaths = false;
        private PageSortBy mPageSortBy = PageSortBy.PageLabelOnly;
        private PageSortType mPageSortType = PageSortType.AlphaNumericDescending;

        /// <summary>
        /// The raw key text saved to the file. mAddendumKey is its parsed form and is null whenever
        /// the text is empty, which turns off addendum matching and flagging.
        /// </summary>
        private string mAddendumKeyText = "";
        private PageSetAddendumKey mAddendumKey = null;
        private AddendumFieldType mAddendumField = AddendumFieldType.FileName;
        private PreviousRevisionAction mPreviousRevisionAction = PreviousRevisionAction.Default;
        private AddendumAction mAddendumAction = AddendumAction.Default;
        /// <summary>
        /// Set by every setting change and document-list change, and cleared after a successful
        /// save or reload. IsDirty also reports true while the DMS copy is checked out.
        /// </summary>
        private bool mIsDirty = false;
        /// <summary>
        /// True only while this class runs its own DMS check-out, check-in or undo. CheckSaveDMS
        /// and CheckForUpdateDMS do nothing while it is set.
        /// </summary>
        private bool mIgnoreBusy = false;

        private BatchSearchData mBatchSearchData = null;

        /// <summary>
        /// Index of the cursor item in mPageSetItems. In Stack mode it may point at a previous
        /// revision; CursorPageSetItem then walks forward to the item on top of that stack.
        /// </summary>
        private int mCursorIndex = 0;
        /// <summary>
        /// Anchor for shift-click range selection. It is -1 when the last mouse up hit no item.
        /// </summary>
        private int mLastTrgIndex = -1;
        /// <summary>
        /// Depth of ActivatePageSetItem calls in progress. While it is non-zero, the SetCursor
        /// overloads return false without moving the cursor.
        /// </summary>
        private int mActivationRecursionCounter = 0;

        /// <summary>
        /// Request flag for the temp-file polling thread, guarded by mTempFilesLock together with
        /// mBEXCheckTempBackGroundThread. A thread that finds the thread field no longer pointing
        /// at itself exits, which is how Close stops it.
        /// </summary>
        private bool mCheckingTempFiles = false;
        private Thread mBEXCheckTempBackGroundThread = null;
        private readonly object mTempFilesLock = new object();

        #region OpenPageSetQuery

        /// <summary>
        /// Each add and open flow creates this dialog, shows it modally, then disposes it and sets
        /// the field back to null. The process callbacks report progress and messages through it.
        /// </summary>
        private DialogProgress mOpenPageSetProgress = null;
        /// <summary>
        /// Set by the open dialog's cancel. It makes the open thread call Close and makes Close
        /// skip DoPageSetUpdate. It stays set until the next OpenFile resets it.
        /// </summary>
        private bool mOpenPageSetCanceled = false;

        #endregion

        #region For File Browser
        /// <summary>
        /// Non-null while CheckBusy has started a delayed busy-recheck thread.
        /// </summary>
        private Thread mCheckPageSetThread = null;
        #endregion

        #region For AddFiles
        /// <summary>
        /// Inputs handed from AddFiles and DoAddFiles to the dialog process callbacks, which
        /// receive only the dialog as an argument.
        /// </summary>
        private string[] mAddFileNames = null;
        private List<ADMSDocument> mAddDMSDocuments = null;
        private bool mFilesAddCanceled = false;

        /// <summary>
        /// Documents created by DoAddFiles_Process that are not yet part of the set. DoAddFiles
        /// merges them after the dialog closes, or the process callback closes them on cancel.
        /// </summary>
        private List<PageSetDocument> mAddPageSetDocuments = null;
        #endregion


        #endregion // Members

        #region Methods

        /// <summary>
        /// Thumbnail mode is read here rather than in Close, so closing and reopening a set keeps
        /// the current choice.
        /// </summary>
        public PageSetBEXFile(PageSetView pPageSetView)
        //--------------------------------------------------------------------------------
        {
            mCheckPageSetThread = null;
            mIgnoreBusy = false;
            //
            mPageSetView = pPageSetView;
            mActivationRecursionCounter = 0;

            mShowPageThumbnails = PreferenceKeg.PageSetShowPageThumbnail;

            // Close does the real initialisation: with mPageSetDocuments still null it skips the
            // batch check-in, creates the document list and loads every default from preferences.
            // It also raises DoPageSetUpdate for the new, empty set.
            Close();
        }

        public bool ShowPageThumbnails
        {
            get { return mShowPageThumbnails; }
            set{ mShowPageThumbnails = value; }
        }

        internal bool IsOpen()
        //--------------------------------------------------------------------------------
        {
            return !string.IsNullOrEmpty(mFileName);
        }

        /// <summary>
        /// Tears down the open set and resets its state to preference defaults. The order matters:
        /// batch check-in runs first, while the documents are still loaded. Next the temp polling
        /// thread is detached under the lock and the set's own DMS check-out is released. Only then
        /// are the documents closed. DoPageSetClosed is raised only when a file name was set, so
        /// closing an empty set raises no closed event.
        /// </summary>
        public void Close()
        //--------------------------------------------------------------------------------
        {
            // The checkin only happens if the preference is true
            CheckDMSFilesCheckin();
            
            bool wasOpen = !string.IsNullOrEmpty(mFileName);

            // The thread is not interrupted. Clearing the field is enough, because
            // UpdateThreadProc compares the field with itself and returns at its next check.
            lock (mTempFilesLock)
            {
                mCheckingTempFiles = false;
                mBEXCheckTempBackGroundThread = null;
            }

            #region PageSet Closing
            ReleasePageSetDMSCheckOut();
            mDMSDocument = null;
            mPageSetItems = null;

            mFileName = string.Empty;
            mPageSetBEXFileCRCInfo = null;

            //
            mDMSDocument = null;

            #endregion
            #region Sorting and Manipulation
            mFolders = new List<string>();

            // The preference integers are cast straight to the enums, so they follow the enum
            // member order.
            mPageSortBy = (PageSortBy)PreferenceKeg.PageSetDefaultSortBy;
            mPageSortType = (PageSortType)PreferenceKeg.PageSetDefaultSortOrder;

            mAddendumKeyText = string.Empty;

            // A non-empty default key is parsed now, so addendum matching also works for a new set
            // that has no file yet.
            if (!string.IsNullOrEmpty(PreferenceKeg.PageSetDefaultAddendumKey))
            {
                mAddendumKeyText = PreferenceKeg.PageSetDefaultAddendumKey;
                mAddendumKey = new PageSetAddendumKey(mAddendumKeyText);
            }
            else
            {
                mAddendumKey = null;
            }

            // Only FileNamePageLabel lets the addendum field come from preferences; both other
            // sorts force PageLabel. The open thread and the AddendumField setter apply the same
            // rule.
            switch (mPageSortBy)
            {
                case PageSortBy.PageLabelOnly:
                    mAddendumField = AddendumFieldType.PageLabel;
                    break;
                case PageSortBy.FileNamePageLabel:
                    mAddendumField = (AddendumFieldType)PreferenceKeg.PageSetDefaultAddendumField;
                    break;
                case PageSortBy.FileNamePageIndex:
                    mAddendumField = AddendumFieldType.PageLabel;
                    break;
            }
            mPreviousRevisionAction = PreviousRevisionAction.Default;
            mAddendumAction = AddendumAction.Default;

            mIsDirty = false;

            #endregion

            #region Page Set Documents
            if (mPageSetItems != null)
            {
                mPageSetItems.Clear();
            }
            mPageSetItems = null;

            // The constructor's call creates the list. Later calls close every document and empty
            // the same list object instead of replacing it.
            if (mPageSetDocuments == null)
            {
                mPageSetDocuments = new List<PageSetDocument>();
            }
            else
            {
                foreach (PageSetDocument pageSetDocument in mPageSetDocuments)
                {
                    pageSetDocument.CloseDocument();
                }
                mPageSetDocuments.Clear();
            }

            mUseRelativePaths = PreferenceKeg.PageSetDefaultUseRelativePaths;
            #endregion

            #region Trg Index (current location in thumbnail list
            mCursorIndex = 0;
            mLastTrgIndex = -1;
            #endregion

            #region Loading, Temp file
            // After a cancelled open this update is skipped. The flag persists until OpenFile
            // resets it, so any Close in between also skips the update.
            if (!mOpenPageSetCanceled)
            {
                Redline.Core.DoPageSetUpdate(this);
            }
            #endregion

            mBatchSearchData = null;
            if (wasOpen)
            {
                Redline.Core.DoPageSetClosed(this);
            }
        }

        /// <summary>
        /// When batch check-in is enabled, collects the set's DMS documents that are inactive and
        /// can be checked in, asks once for a comment and a mode, and applies them to each
        /// document. A null token means the prompt was dismissed, and nothing is checked in.
        /// </summary>
        public void CheckDMSFilesCheckin()
        //--------------------------------------------------------------------------------
        {
            if (PreferenceKeg.PageSetEnableBatchCheckin &&
                mPageSetDocuments != null &&
                mPageSetDocuments.Count > 0)
            {
                // first create a list of all of the documents that our page set references
                // and are from DMS.
                List<Document> docs = new List<Document>();
                foreach (PageSetDocument setDoc in mPageSetDocuments)
                {
                    Document doc = setDoc.GetDocument(true);
                    if (doc != null &&
                        doc.Documents.IsInactive(doc) &&
                        doc.DMSDocument != null &&
                        doc.DMSDocument.CanCheckIn(false))
                    {
                        docs.Add(doc);
                    }
                }

                // next bring up a dialog asking for a fromal comment to use for all of the checkins
                if (docs.Count > 0)
                {
                    string caption = Resources.StrSetClosing;
                    string message = string.Format(Resources.StrSetClosingMessage, docs.Count);
                    DMSCheckInToken checkInToken = Redline.Core.DMSManager.PromptForCheckInToken(caption, message, docs.Count);
                    if (checkInToken != null)
                    {
                        foreach (Document doc in docs)
                        {
                            // Check-in ability is tested again just before acting, so a document
                            // that lost it after being collected is skipped.
                            if (doc.DMSDocument != null && doc.DMSDocument.CanCheckIn(false))
                            {
                                // Check-in modes other than CheckIn and UpdateServerCopy do
                                // nothing.
                                switch (checkInToken.CheckInMode)
                                {
                                    case CheckInMode.CheckIn:
                                        doc.DMSDocument.AutomatedCheckin(-1, checkInToken.Comment);
                                        break;
                                
                                    case CheckInMode.UpdateServerCopy:
                                        doc.DMSDocument.AutomatedUpdateCheckout(-1, checkInToken.Comment);
                                        break;
                                }
                            }
                        }
                    }
                }
            }
        }

        public string FileName
        //--------------------------------------------------------------------------------
        {
            get { return mFileName; }
        }

        /// <summary>
        /// Falls back to the local set path when the set is not from a DMS.
        /// </summary>
        public string DMSRemoteFileName
        //--------------------------------------------------------------------------------
        {
            get
            {
                if (mDMSDocument == null)
                {
                    return mFileName;
                }
                return mDMSDocument.RemoteFilePath;
            }
        }

        /// <summary>
        /// Returns null, not the local path, for a set that is not from a DMS.
        /// </summary>
        public string DMSFileName
        //--------------------------------------------------------------------------------
        {
            get
            {
                if (mDMSDocument == null)
                {
                    return null;
                }
                return mDMSDocument.LocalFileName;
            }
        }

        public ADMSDocument DMSDocument
        //--------------------------------------------------------------------------------
        {
            get 
            {
                return mDMSDocument;
            }
        }

        /// <summary>
        /// Builds a new list on each call, so changing the result does not alter the set.
        /// </summary>
        public List<string> Files
        //--------------------------------------------------------------------------------
        {
            get
            {
                List<string> files = new List<string>();

                foreach (PageSetDocument pageSetDocument in mPageSetDocuments)
                {
                    files.Add(pageSetDocument.FileName);
                }
                return files;
            }
        }

        public bool UseRelativePaths
        //--------------------------------------------------------------------------------
        {
            get { return mUseRelativePaths; }
            // The set is marked dirty only when the value actually changes.
            set 
            {
                if (mUseRelativePaths != value)
                {
                    mUseRelativePaths = value;
                    mIsDirty = true;
                }
            }
        }

        /// <summary>
        /// BeginInvoke queues Invalidate on the view's UI thread, so this can be called from the
        /// polling thread. The repaint happens later, not before the call returns.
        /// </summary>
        internal void DoRepaint()
        //--------------------------------------------------------------------------------
        {
            if (mPageSetView != null)
            {
                mPageSetView.BeginInvoke(new Handler(mPageSetView.Invalidate));
            }
        }

        public bool FileAddCancelled
        //--------------------------------------------------------------------------------
        {
            get { return mFilesAddCanceled; }
        }

        /// <summary>
        /// Returns true when the item list cannot be rebuilt yet. If a recheck is already pending
        /// it reports busy at once. Otherwise the first open, busy document starts a thread that
        /// calls DoCheckBusy again about a second later. GetDocumentIfOpened is used, so documents
        /// that are not open are not loaded by this check.
        /// </summary>
        private bool CheckBusy()
        //--------------------------------------------------------------------------------
        {
            if (mCheckPageSetThread != null)
            {
                return true;
            }

            foreach (PageSetDocument pageSetDocument in mPageSetDocuments)
            {
                Document document = pageSetDocument.GetDocumentIfOpened();
                if (document != null && document.IsBusy)
                {
                    mCheckPageSetThread = new Thread(CheckPageSetThreadProc);
                    mCheckPageSetThread.Start();

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs off the UI thread: it waits one second, then marshals DoCheckBusy onto the parent
        /// control's thread. Without a created handle the retry is dropped.
        /// </summary>
        private void CheckPageSetThreadProc()
        //--------------------------------------------------------------------------------
        {
            Thread.Sleep(1000);
            if (Redline.Core != null && Redline.Core.ParentControl != null && Redline.Core.ParentControl.IsHandleCreated)
            {
                Redline.Core.ParentControl.BeginInvoke(new Handler(DoCheckBusy));
            }
        }

        /// <summary>
        /// Rebuilds mPageSetItems from scratch in this order: one item per page of every loadable
        /// document, matched against the addendum key, sorted, flagged for addendums, laid out,
        /// then given the state of the matching old item. It returns early while any document is
        /// busy. The finally block clears the retry marker on every exit, including that early
        /// return.
        /// </summary>
        internal void DoCheckBusy()
        //--------------------------------------------------------------------------------
        {
            try
            {
                if (CheckBusy())
                {
                    return;
                }
                #region Save List Item State
                // The old list is kept only so per-item state can be copied across after the
                // rebuild.
                List<PageSetItem> prevPageSetItems = mPageSetItems;
                mPageSetItems = new List<PageSetItem>();

                foreach (PageSetDocument pageSetDocument in mPageSetDocuments)
                {
                    //Check for changes.
                    #region Update items list

                    Document document = pageSetDocument.GetDocument(true);
                    if (document != null)
                    {
                        foreach (Page page in document.DocCatalog.Pages)
                        {
                            PageSetItem psi = new PageSetItem(this, pageSetDocument, page);
                            if(mAddendumKey!=null)
                                mAddendumKey.Match(mPageSortBy, mAddendumField, psi);
                            
                            mPageSetItems.Add(psi);
                        }
                    }
                    #endregion
                }
               

                // List.Sort uses PageSetItem's own comparison. The flagging loop below only
                // compares each addendum with the item directly before it, so it depends on this
                // order.
                mPageSetItems.Sort();

                #region Flag Addendums
                // An addendum at index 0 has nothing before it and is left unflagged.
                if (mAddendumKey != null)
                {
                    for (int i = 0; i < mPageSetItems.Count; i++)
                    {
                        PageSetItem psi = (PageSetItem)mPageSetItems[i];
                        if (psi.IsAddendum && i > 0)
                        {
                            ((PageSetItem)mPageSetItems[i - 1]).CheckPreviousRevision(psi);
                        }
                    }
                }
                #endregion

                #region Update States and Positions
                if (mPageSetView != null)
                {
                    // Determine positions
                    int curTop = 0;
                    // The width is clamped to at least 100 pixels, so a view 40 pixels wide is
                    // laid out as if it were 100 wide.
                    int curWidth = mPageSetView.Width;
                    if (curWidth < 100) curWidth = 100;
                    PageSetItem curPsi = null;
                    PageSetItem prevPsi = null;

                    List<PageSetItem> prevPsis = new List<PageSetItem>();
                    for (int i = 0; i < mPageSetItems.Count; i++)
                    {
                        //
                        // Set Position
                        //
                        curPsi = mPageSetItems[i];

                        // A new document group starts at the first item, when the document file
                        // name changes (ignoring case), or, in Stack mode, at every previous
                        // revision or addendum.
                        bool newDoc = prevPsi == null || !prevPsi.DocumentFileName.Equals(curPsi.DocumentFileName, StringComparison.OrdinalIgnoreCase) ||
                            ((curPsi.IsPreviousRevision || curPsi.IsAddendum) && AddendumActionValue == PageSetBEXFile.AddendumAction.Stack);

                        // Each item is offered a zero-height slot at the running top.
                        // UpdatePosition returns the bounds it actually took, and their height
                        // advances curTop.
                        Rectangle prevVisualBounds = new Rectangle(0, curTop, curWidth, 0);
                        Rectangle visualBounds = curPsi.UpdatePosition(newDoc, prevVisualBounds, mShowPageThumbnails);

                        // In Stack mode a previous revision does not advance curTop, so it shares
                        // the slot of the next current item, which receives the collected
                        // revisions. Example: for [R1 prev, R2 prev, C], R1 and R2 are collected,
                        // C gets both, and curTop grows only by C's height.
                        if (curPsi.IsPreviousRevision && AddendumActionValue == PageSetBEXFile.AddendumAction.Stack)
                        {
                            prevPsis.Add(curPsi);
                        }
                        else
                        {
                            if (prevPsis.Count > 0)
                            {
                                curPsi.AddPreviousRevisionList(prevPsis);
                            }
                            prevPsis.Clear();
                            curTop += visualBounds.Height;
                        }

                        // The compact layout (no thumbnails) closes gaps: an item that starts
                        // below the previous item's bottom moves up 6 pixels, and curTop follows.
                        // Example: with the previous bottom at 100 and the item top at 106, the
                        // item moves to 100 and the two boxes now touch.
                        if (!mShowPageThumbnails && prevPsi != null)
                        {
                            Rectangle prevItemBox = prevPsi.SelectionBox;
                            Rectangle itemBox = curPsi.SelectionBox;

                            if (itemBox.Top > prevItemBox.Bottom)
                            {
                                curPsi.AddYPos(-6);
                                curTop -= 6;
                                itemBox = curPsi.SelectionBox;
                            }
                            // With page labels turned off by preference, two touching items still
                            // both get DrawPageLabel set to true.
                            if (!PreferenceKeg.PageSetShowPageLabel)
                            {
                                if (prevItemBox.Bottom == itemBox.Top)
                                {
                                    prevPsi.DrawPageLabel = true;
                                    curPsi.DrawPageLabel = true;
                                }
                            }
                            // In Highlight mode, when a previous revision touches the next item,
                            // the file name moves from the revision's row to the next row.
                            if (itemBox.Top == prevItemBox.Bottom)
                            {
                                if (prevPsi.IsPreviousRevision &&
                                    AddendumActionValue == PageSetBEXFile.AddendumAction.Highlight)
                                {
                                    prevPsi.DrawFileName = false;
                                    curPsi.DrawFileName = true;
                                }
                            }
                        }

                        prevPsi = mPageSetItems[i];
                    }
                }
                #endregion
                //
                //  Update States
                //
                if (prevPageSetItems != null && prevPageSetItems.Count > 0 &&
                    mPageSetItems != null && mPageSetItems.Count > 0)
                {
                    // Matches old and new items by page index and document file name (ignoring
                    // case), taking the first match only; the cost grows with the product of the
                    // two list sizes. New items without an old match keep their fresh state.
                    foreach (PageSetItem prevPsi in prevPageSetItems)
                    {
                        foreach (PageSetItem psi in mPageSetItems)
                        {
                            if (psi.PageIndex == prevPsi.PageIndex &&
                                psi.DocumentFileName.Equals(prevPsi.DocumentFileName, StringComparison.OrdinalIgnoreCase))
                            {
                                psi.CopyState(prevPsi);
                                break;
                            }
                        }
                    }
                }
                #endregion

                // The repaint is queued even when nothing changed.
                DoRepaint();
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            finally
            {
                mCheckPageSetThread = null;
            }
        }

        #region Open
        /// <summary>
        /// Makes the set's documents equal the given list. The dialog callback opens the names not
        /// yet in the set; afterwards, documents whose names are missing from the list are closed
        /// and removed, and the staged ones are appended. Example: set {a, b} and list [b, c] give
        /// {b, c}, with a closed. On cancel nothing is added or removed.
        /// </summary>
        internal void DoAddFiles(List<string> AddFileNames)
        //--------------------------------------------------------------------------------
        {
            try
            {
                #region Open a file
                mAddPageSetDocuments = new List<PageSetDocument>();

                mAddFileNames = AddFileNames.ToArray();

                mOpenPageSetProgress = new DialogProgress();
                mOpenPageSetProgress.Abortable = false;
                mOpenPageSetProgress.ShowCancel = true;
                mFilesAddCanceled = false;

                mOpenPageSetProgress.OnProgressProcess += new DialogProgress.ProgressProcess(DoAddFiles_Process);
                mOpenPageSetProgress.OnProgressCancel += new DialogProgress.ProgressProcess(DoAddFiles_Cancel);
                mOpenPageSetProgress.OnProgressClose += new DialogProgress.ProgressProcess(DoAddFiles_Close);
                mOpenPageSetProgress.ShowDialog(Redline.Core.ParentControl);
                mOpenPageSetProgress.Dispose();
                mOpenPageSetProgress = null;

                // Membership here is tested with List.Contains, an exact case-sensitive
                // comparison, while DoAddFiles_Process skips names by ContainsFile, which ignores
                // case.
                if (!mFilesAddCanceled)
                {
                    List<PageSetDocument> removedDocuments = new List<PageSetDocument>();
                    foreach (PageSetDocument pageSetDocument in mPageSetDocuments)
                    {
                        if (!AddFileNames.Contains(pageSetDocument.FileName))
                        {
                            removedDocuments.Add(pageSetDocument);
                        }
                    }
                    foreach (PageSetDocument pageSetDocument in removedDocuments)
                    {
                        pageSetDocument.CloseDocument();
                        mPageSetDocuments.Remove(pageSetDocument);
                        mIsDirty = true;
                    }
                    foreach (PageSetDocument pageSetDocument in mAddPageSetDocuments)
                    {
                        mPageSetDocuments.Add(pageSetDocument);
                        mIsDirty = true;
                    }
                    mAddPageSetDocuments.Clear();

                    // Items are rebuilt even when nothing changed. The update notice goes out only
                    // while the set is dirty, which includes earlier unsaved changes.
                    DoCheckBusy();

                    if (mIsDirty)
                    {
                        Redline.Core.DoPageSetUpdate(this);
                    }
                }
                #endregion
            }
            catch(Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Nothing is needed on close; DoAddFiles does its merging after ShowDialog returns.
        /// </summary>
        private void DoAddFiles_Close(DialogProgress pProgress)
        //--------------------------------------------------------------------------------
        {
        }

        private void DoAddFiles_Cancel(DialogProgress pProgress)
        //--------------------------------------------------------------------------------
        {
            mFilesAddCanceled = true;
        }

        /// <summary>
        /// Runs as the progress dialog's process callback. It only stages new documents in
        /// mAddPageSetDocuments and never touches mPageSetDocuments, so cancelling leaves the set
        /// as it was. Progress counts every name, including skipped ones: the second of four names
        /// gives 0.5.
        /// </summary>
        private void DoAddFiles_Process(DialogProgress pProgress)
        //--------------------------------------------------------------------------------
        {
            #region Open Thread
            try
            {
                bool wasDirty = mIsDirty;
                int count = 0;
                foreach (string fname in mAddFileNames)
                {
                    if (mFilesAddCanceled)
                    {
                        break;
                    }
                    mOpenPageSetProgress.Progress = ((float)++count) / ((float)mAddFileNames.Length);
                    if (!this.ContainsFile(fname))
                    {
                        mOpenPageSetProgress.Message = string.Format("{0} {1}...", Resources.StrOpening, Path.GetFileName(fname));

                        PageSetDocument pageSetDocument = PageSetDocument.Create(this, fname);
                        if (pageSetDocument != null)
                        {
                            mIsDirty = true;
                            mAddPageSetDocuments.Add(pageSetDocument);
                        }
                    }
                }
                if (mFilesAddCanceled)
                {
                    // On cancel, the partly opened documents are closed and dropped, and the dirty
                    // flag is restored to its value before this loop.
                    mIsDirty = wasDirty;
                    foreach (PageSetDocument pageSetDocument in mAddPageSetDocuments)
                    {
                        pageSetDocument.CloseDocument();
                    }
                    mAddPageSetDocuments.Clear();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            #endregion
        }

        internal void UpdateDocument(Document pDocument)
        //--------------------------------------------------------------------------------
        {
            foreach (PageSetDocument pageSetDocument in mPageSetDocuments)
            {
                pageSetDocument.UpdateDocument(pDocument);
            }
        }

        /// <summary>
        /// Moves the cursor to a given item; with pSelect it first clears all selections and
        /// selects only that item. In Stack mode with pShowInStack the item on top of its stack
        /// shows it: for [A prev, B prev, C], choosing A sets C's current stack item to A and the
        /// cursor to 0, so CursorPageSetItem gives C and CursorPageSetItemInStack gives A. Without
        /// pShowInStack the cursor moves to C itself.
        /// </summary>
        internal bool SetCursor(PageSetItem pPageSetItem, bool pSelect, bool pShowInStack)
        //--------------------------------------------------------------------------------
        {
            // The call is ignored while an activation is in progress and before the item list
            // exists. False tells the caller that nothing moved.
            if (mActivationRecursionCounter != 0 || mPageSetItems == null)
            {
                return false;
            }
            if (pPageSetItem != null)
            {
                int index = mPageSetItems.IndexOf(pPageSetItem);
                if (index > -1)
                {
                    if (pSelect)
                    {
                        DeselectAll();
                    }
                    if (pSelect)
                    {
                        pPageSetItem.Selected = true;
                    }
                    if (AddendumActionValue == PageSetBEXFile.AddendumAction.Stack)
                    {
                        if (pShowInStack)
                        {
                            int stackIndex = index;
                            // The walk stops at the last index, so a trailing previous revision
                            // counts as its own stack top.
                            while (stackIndex < mPageSetItems.Count - 1 && mPageSetItems[stackIndex].IsPreviousRevision)
                            {
                                stackIndex++;
                            }
                            mPageSetItems[stackIndex].SetCurrentStackItem(pPageSetItem);
                        }
                        else
                        {
                            while (index < mPageSetItems.Count - 1 && mPageSetItems[index].IsPreviousRevision)
                            {
                                index++;
                            }
                        }
                    }
                    mCursorIndex = index;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Works like the item overload, but finds the item by page index and case-insensitive
        /// document file name, and returns false when no item matches. With pSelect, DeselectAll
        /// runs at the start of every loop pass, so all selections are cleared even when nothing
        /// matches.
        /// </summary>
        internal bool SetCursor(string pFileName, int pPageIndex, bool pSelect, bool pShowInStack)
        //--------------------------------------------------------------------------------
        {
            if (mActivationRecursionCounter != 0 || mPageSetItems == null)
            {
                return false;
            }
            for (int i = 0; i < mPageSetItems.Count; i++)
            {
                if (pSelect)
                {
                    DeselectAll();
                }
                PageSetItem psi = mPageSetItems[i];
                if (psi.PageIndex == pPageIndex && pFileName.Equals(psi.DocumentFileName, StringComparison.OrdinalIgnoreCase))
                {
                    if (pSelect)
                    {
                        psi.Selected = true;
                    }
                    if (AddendumActionValue == PageSetBEXFile.AddendumAction.Stack)
                    {
                        if (pShowInStack)
                        {
                            int stackIndex = i;
                            while (stackIndex < mPageSetItems.Count - 1 && mPageSetItems[stackIndex].IsPreviousRevision)
                            {
                                stackIndex++;
                            }
                            mPageSetItems[stackIndex].SetCurrentStackItem(psi);
                        }
                        else
                        {
                            // In this branch the loop variable itself advances to the stack top
                            // before the return, so mCursorIndex receives the top item's index.
                            while (i < mPageSetItems.Count - 1 && mPageSetItems[i].IsPreviousRevision)
                            {
                                i++;
                            }
                        }
                    }
                    mCursorIndex = i;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Moves the cursor by index; an out-of-range index returns false and leaves the cursor
        /// alone. In Stack mode a previous revision is skipped in the direction of travel: for [A,
        /// B prev, C], index 1 becomes 2 going forward and 0 going backward. With pActivate, the
        /// item shown in the stack at the cursor is opened through ActivatePageSetItem.
        /// </summary>
        internal bool SetCursor(int pIndex, bool pActivate, bool pForward)
        //--------------------------------------------------------------------------------
        {
            if (mActivationRecursionCounter != 0 || mPageSetItems == null)
            {
                return false;
            }
            if (pIndex >= 0 && pIndex < mPageSetItems.Count)
            {
                mCursorIndex = pIndex;
                if (AddendumActionValue == PageSetBEXFile.AddendumAction.Stack)
                {
                    if (pForward)
                    {
                        while (mCursorIndex < mPageSetItems.Count - 1 && mPageSetItems[mCursorIndex].IsPreviousRevision)
                        {
                            mCursorIndex++;
                        }
                    }
                    else
                    {
                        while (mCursorIndex > 0 && mPageSetItems[mCursorIndex].IsPreviousRevision)
                        {
                            mCursorIndex--;
                        }
                    }
                }
                if (pActivate)
                {
                    ActivatePageSetItem(Redline.Core.ActiveDocumentContext, mPageSetItems[mCursorIndex].CurrentStackItem);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the first item whose thumbnail bottom lies below pTopPosition, which is the
        /// first item at least partly visible from that scroll top. In Stack mode the hidden
        /// previous revisions are skipped. It relies on the items being in layout order and returns
        /// null when none qualifies or the list is not built.
        /// </summary>
        public PageSetItem PageSetItemTopVisible(int pTopPosition)
        //--------------------------------------------------------------------------------
        {
            if (mPageSetItems == null)
            {
                return null;
            }
            if (AddendumActionValue == PageSetBEXFile.AddendumAction.Stack)
            {
                for (int i = 0; i < mPageSetItems.Count; i++)
                {
                    if (!mPageSetItems[i].IsPreviousRevision && mPageSetItems[i].ThumbnailBox.Bottom > pTopPosition)
                    {
                        return mPageSetItems[i];
                    }
                }
            }
            else
            {
                for (int i = 0; i < mPageSetItems.Count; i++)
                {
                    if (mPageSetItems[i].ThumbnailBox.Bottom > pTopPosition)
                    {
                        return mPageSetItems[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Mirror of PageSetItemTopVisible: it scans from the end for the last item whose thumbnail
        /// top lies above pBottomPosition.
        /// </summary>
        public PageSetItem PageSetItemBottomVisible(int pBottomPosition)
        //--------------------------------------------------------------------------------
        {
            if (mPageSetItems == null)
            {
                return null;
            }
            if (AddendumActionValue == PageSetBEXFile.AddendumAction.Stack)
            {
                for (int i = mPageSetItems.Count - 1; i >= 0; i--)
                {
                    if (!mPageSetItems[i].IsPreviousRevision && mPageSetItems[i].ThumbnailBox.Top < pBottomPosition)
                    {
                        return mPageSetItems[i];
                    }
                }
            }
            else
            {
                for (int i = mPageSetItems.Count - 1; i >= 0; i--)
                {
                    if (mPageSetItems[i].ThumbnailBox.Top < pBottomPosition)
                    {
                        return mPageSetItems[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Exposes the live list. DoCheckBusy replaces the list object, so callers see a rebuild
        /// only by reading the property again.
        /// </summary>
        internal List<PageSetItem> PageSetItems
        //--------------------------------------------------------------------------------
        {
            get { return mPageSetItems; }
        }

        /// <summary>
        /// Only the list is new; the items in it are the same objects. The result is empty, not
        /// null, when no list exists.
        /// </summary>
        internal List<PageSetItem> GetPageSetItemsCopy()
        //--------------------------------------------------------------------------------
        {
            List<PageSetItem> retList = new List<PageSetItem>();
            if (mPageSetItems != null)
            {
                for (int i = 0; i < mPageSetItems.Count; i++)
                {
                    retList.Add(mPageSetItems[i]);
                }
            }
            return retList;
        }

        /// <summary>
        /// Matches items by the document's FullFileName, ignoring case. It returns null, not an
        /// empty list, when the set has no items, and expects pDocument to be non-null.
        /// </summary>
        internal List<PageSetItem> GetPageSetItems(Document pDocument)
        //--------------------------------------------------------------------------------
        {
            if (mPageSetItems != null && mPageSetItems.Count > 0)
            {
                List<PageSetItem> retList = new List<PageSetItem>();
                foreach (PageSetItem psi in mPageSetItems)
                {
                    if (psi.DocumentFileName.Equals(pDocument.FullFileName, StringComparison.OrdinalIgnoreCase))
                    {
                        retList.Add(psi);
                    }
                }
                return retList;
            }
            return null;
        }

        /// <summary>
        /// Returns the items whose thumbnail overlaps the band from pTop to pBottom. Example: with
        /// pTop 100 and pBottom 300, an item from 280 to 400 is included and one from 300 to 400 is
        /// not.
        /// </summary>
        internal List<PageSetItem> GetPageSetItems(int pTop, int pBottom)
        //--------------------------------------------------------------------------------
        {
            if (mPageSetItems != null && mPageSetItems.Count > 0)
            {
                List<PageSetItem> retList = new List<PageSetItem>();
                for (int i = 0; i < mPageSetItems.Count; i++)
                {
                    if (mPageSetItems[i].ThumbnailBox.Bottom > pTop && mPageSetItems[i].ThumbnailBox.Top < pBottom)
                    {
                        retList.Add(mPageSetItems[i]);
                    }
                }
                return retList;
            }
            return null;
        }

        /// <summary>
        /// Counts only current items unless past revisions are requested. It expects the item list
        /// to exist.
        /// </summary>
        public int GetPageSetItemCount(bool pIncludePastRevisions = false)
        //--------------------------------------------------------------------------------
        {
            if (pIncludePastRevisions)
            {
                return mPageSetItems.Count;
            }
            int count = 0;
            foreach (PageSetItem psi in mPageSetItems)
            {
                if (!psi.IsPreviousRevision)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Finds the item for a page shown in a viewer. The page's document is matched in three
        /// ways: by its full name for a local file, by its DMS remote path, or through the set
        /// entry whose TempFileName equals the page document's FileName. With pGetLatestRevision,
        /// the result walks forward past previous revisions, stopping at the last index.
        /// </summary>
        public PageSetItem GetPageSetItem(Page pPage, bool pGetLatestRevision = true)
        //--------------------------------------------------------------------------------
        {
            if (pPage != null && mPageSetItems != null && mPageSetItems.Count > 0)
            {
                string setFileName = "";
                foreach (PageSetDocument pageSetDocument in mPageSetDocuments)
                {
                    if (pageSetDocument.TempFileName.Equals(pPage.Document.FileName, StringComparison.OrdinalIgnoreCase))
                    {
                        setFileName = pageSetDocument.FileName;
                        break;
                    }
                }

                for (int i = 0; i < mPageSetItems.Count; i++)
                {
                    PageSetItem psi = mPageSetItems[i];
                    if (psi.PageIndex == pPage.Index)
                    {
                        if ((pPage.Document.DMSDocument == null && psi.DocumentFileName.Equals(pPage.Document.FullFileName, StringComparison.OrdinalIgnoreCase)) ||
                            (pPage.Document.DMSDocument != null && psi.DocumentFileName.Equals(pPage.Document.DMSDocument.RemoteFilePath, StringComparison.OrdinalIgnoreCase)) ||
                            (setFileName != "" && psi.DocumentFileName.Equals(setFileName, StringComparison.OrdinalIgnoreCase)))
                        {
                            if (pGetLatestRevision)
                            {
                                int index = mPageSetItems.IndexOf(psi);
                                while (psi.IsPreviousRevision && index < mPageSetItems.Count - 1)
                                {
                                    psi = mPageSetItems[++index];
                                }
                            }
                            return psi;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Clamps the index into range first: -3 becomes 0, and 10 with four items becomes 3. When
        /// only previous revisions lie at and after that index, the latest-revision lookup returns
        /// null.
        /// </summary>
        internal PageSetItem GetPageSetItemAt(int pIndex, bool pGetLatestRevision = true)
        //--------------------------------------------------------------------------------
        {
            if (mPageSetItems.Count == 0)
            {
                return null;
            }
            if (pIndex < 0)
            {
                pIndex = 0;
            }
            if (pIndex >= mPageSetItems.Count)
            {
                pIndex = mPageSetItems.Count - 1;
            }
            PageSetItem psi = mPageSetItems[pIndex];
            if (pGetLatestRevision)
            {
                while (psi.IsPreviousRevision && ++pIndex < mPageSetItems.Count)
                {
                    psi = mPageSetItems[pIndex];
                }
                if (psi.IsPreviousRevision)
                {
                    return null;
                }
            }
            return psi;
        }

        /// <summary>
        /// Resolves a label in two steps. An exact match on an item's PageLabel wins first, unless
        /// the label is wrapped in parentheses. Otherwise the first run of digits is taken as a
        /// one-based position, so "(3)" and an unmatched "Sheet 3b" both mean index 2. With
        /// pGetLatestRevision that position counts current items only; otherwise it indexes the
        /// full list. No digits, a number of 0, or a number too big for int gives null.
        /// </summary>
        public PageSetItem GetPageSetItem(string pPageLabel, bool pGetLatestRevision = true)
        //--------------------------------------------------------------------------------
        {
            PageSetItem result = null;
            bool isIndexLabel = false;
            // Trimming first makes " (3) " count as a parenthesised label too.
            pPageLabel = pPageLabel.Trim();
            isIndexLabel = pPageLabel.StartsWith("(") && pPageLabel.EndsWith(")");
            if (!isIndexLabel)
            {
                foreach (PageSetItem psi in mPageSetItems)
                {
                    string pageLabel = psi.PageLabel;
                    if (pageLabel != null && pageLabel == pPageLabel)
                    {
                        result = psi;
                        if (pGetLatestRevision)
                        {
                            int index = mPageSetItems.IndexOf(psi);
                            while (result.IsPreviousRevision && ++index < mPageSetItems.Count)
                            {
                                result = mPageSetItems[index];
                            }
                        }
                        return result;
                    }
                }
            }

            StringBuilder digits = new StringBuilder();
            bool inDigits = false;
            // Collects only the first run of digits: in "A-12-4" it takes "12" and stops at the
            // next non-digit.
            foreach (char ch in pPageLabel)
            {
                if (char.IsDigit(ch) && !inDigits)
                {
                    inDigits = true;
                    digits.Append(ch);
                }
                else if (inDigits)
                {
                    if (!char.IsDigit(ch))
                    {
                        break;
                    }
                    digits.Append(ch);
                }
            }

            int pageNumber = -1;
            if (int.TryParse(digits.ToString(), out pageNumber))
            {
                pageNumber--;
            }
            else
            {
                pageNumber = -1;
            }

            if (pageNumber >= 0)
            {
                if (pGetLatestRevision)
                {
                    // latestIndex counts the current items seen so far, starting from -1, so the
                    // first current item makes it 0. Example: for [A, B prev, C], pageNumber 1
                    // returns C, because B does not increase the count.
                    int latestIndex = -1;
                    for (int i = 0; i < mPageSetItems.Count; i++)
                    {
                        PageSetItem psi = mPageSetItems[i];
                        if (!psi.IsPreviousRevision)
                        {
                            latestIndex++;
                        }
                        if (latestIndex == pageNumber)
                        {
                            return psi;
                        }
                    }
                }
                else if (pageNumber < mPageSetItems.Count)
                {
                    return mPageSetItems[pageNumber];
                }
            }
            return null;
        }

        /// <summary>
        /// Compares the file name with ==, so case must match exactly, unlike most lookups in this
        /// class.
        /// </summary>
        public PageSetItem GetPageSetItem(string pDocumentFileName, int pPageIndex, bool pGetLatestRevision = true)
        //--------------------------------------------------------------------------------
        {
            PageSetItem result = null;
            foreach (PageSetItem psi in mPageSetItems)
            {
                if (psi.DocumentFileName == pDocumentFileName && psi.PageIndex == pPageIndex)
                {
                    result = psi;
                    break;
                }
            }
            if (result != null && pGetLatestRevision)
            {
                int index = mPageSetItems.IndexOf(result);
                while (result.IsPreviousRevision && ++index < mPageSetItems.Count)
                {
                    result = mPageSetItems[index];
                }
            }
            return result;
        }

        /// <summary>
        /// Accepts either the full document path or the bare file name without extension, compared
        /// case-insensitively in the current culture; the first matching item wins. Example: "Plan"
        /// matches an item from x\Plan.pdf.
        /// </summary>
        public PageSetItem GetPageSetItemForFileName(string pDocumentFileName, bool pGetLatestRevision = true)
        //--------------------------------------------------------------------------------
        {
            PageSetItem result = null;
            pDocumentFileName = pDocumentFileName.Trim();
            foreach (PageSetItem psi in mPageSetItems)
            {
                string documentFileName = psi.DocumentFileName;
                string baseName = Path.GetFileNameWithoutExtension(documentFileName).Trim();
                if (documentFileName != null)
                {
                    if (documentFileName.Equals(pDocumentFileName, StringComparison.CurrentCultureIgnoreCase) ||
                        baseName.Equals(pDocumentFileName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        result = psi;
                        if (pGetLatestRevision)
                        {
                            int index = mPageSetItems.IndexOf(psi);
                            while (result.IsPreviousRevision && ++index < mPageSetItems.Count)
                            {
                                result = mPageSetItems[index];
                            }
                        }
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the item after pPageSetItem, skipping previous revisions when asked. It returns
        /// null at the end of the list, for an item not in the list, or when only previous
        /// revisions follow.
        /// </summary>
        internal PageSetItem GetNextPageSetItem(PageSetItem pPageSetItem, bool pGetLatestRevision = true)
        //--------------------------------------------------------------------------------
        {
            int index = pPageSetItem != null ? mPageSetItems.IndexOf(pPageSetItem) : -1;
            if (index >= 0 && ++index < mPageSetItems.Count)
            {
                PageSetItem psi = mPageSetItems[index];
                if (pGetLatestRevision)
                {
                    while (psi.IsPreviousRevision && ++index < mPageSetItems.Count)
                    {
                        psi = mPageSetItems[index];
                    }
                    if (psi.IsPreviousRevision)
                    {
                        return null;
                    }
                }
                return psi;
            }
            return null;
        }

        /// <summary>
        /// Walks backwards, so with pGetLatestRevision it lands on the nearest current item before
        /// the given one, passing over previous revisions in between.
        /// </summary>
        internal PageSetItem GetPreviousPageSetItem(PageSetItem pPageSetItem, bool pGetLatestRevision = true)
        //--------------------------------------------------------------------------------
        {
            int index = pPageSetItem != null ? mPageSetItems.IndexOf(pPageSetItem) : -1;
            if (index > 0)
            {
                PageSetItem psi = mPageSetItems[--index];
                if (pGetLatestRevision)
                {
                    while (psi.IsPreviousRevision && --index >= 0)
                    {
                        psi = mPageSetItems[index];
                    }
                    if (psi.IsPreviousRevision)
                    {
                        return null;
                    }
                }
                return psi;
            }
            return null;
        }

        /// <summary>
        /// Returns the first current item, or null when the list holds only previous revisions.
        /// </summary>
        internal PageSetItem GetFirstPageSetItem(bool pGetLatestRevision = true)
        //--------------------------------------------------------------------------------
        {
            if (mPageSetItems.Count > 0)
            {
                PageSetItem psi = mPageSetItems[0];
                if (pGetLatestRevision)
                {
                    int index = 1;
                    while (psi.IsPreviousRevision && index < mPageSetItems.Count)
                    {
                        psi = mPageSetItems[index++];
                    }
                    if (psi.IsPreviousRevision)
                    {
                        return null;
                    }
                }
                return psi;
            }
            return null;
        }

        /// <summary>
        /// Returns the last item in sort order with no revision skipping. It expects the item list
        /// to exist.
        /// </summary>
        internal PageSetItem GetLastPageSetItem()
        //--------------------------------------------------------------------------------
        {
            if (mPageSetItems.Count > 0)
            {
                return mPageSetItems[mPageSetItems.Count - 1];
            }
            return null;
        }

        /// <summary>
        /// Gives the position among current items only, counting the current items before pPsi.
        /// Example: [A, B prev, C] gives 1 for C. An item that is not in the list gets the count of
        /// all current items.
        /// </summary>
        public int GetItemIndexIgnorePastRevisions(PageSetItem pPsi)
        //--------------------------------------------------------------------------------
        {
            int index = 0;
            foreach (PageSetItem psi in mPageSetItems)
            {
                if (psi == pPsi)
                {
                    break;
                }
                if (!psi.IsPreviousRevision)
                {
                    index++;
                }
            }
            return index;
        }

        /// <summary>
        /// In Stack mode, a cursor resting on a previous revision resolves to the item on top of
        /// that stack, which is the one that is drawn.
        /// </summary>
        public PageSetItem CursorPageSetItem
        //--------------------------------------------------------------------------------
        {
            get
            {
                if (mPageSetItems != null && mCursorIndex >= 0 && mCursorIndex < mPageSetItems.Count)
                {
                    int index = mCursorIndex;
                    if (AddendumActionValue == PageSetBEXFile.AddendumAction.Stack)
                    {
                        while (index < mPageSetItems.Count - 1 && mPageSetItems[index].IsPreviousRevision)
                        {
                            index++;
                        }
                    }
                    return mPageSetItems[index];
                }
                return null;
            }
        }

        /// <summary>
        /// Like CursorPageSetItem, but in Stack mode it returns the top item's CurrentStackItem,
        /// the revision currently shown in that stack.
        /// </summary>
        public PageSetItem CursorPageSetItemInStack
        //--------------------------------------------------------------------------------
        {
            get
            {
                if (mPageSetItems != null && mCursorIndex >= 0 && mCursorIndex < mPageSetItems.Count)
                {
                    int index = mCursorIndex;
                    if (AddendumActionValue == PageSetBEXFile.AddendumAction.Stack)
                    {
                        while (index < mPageSetItems.Count - 1 && mPageSetItems[index].IsPreviousRevision)
                        {
                            index++;
                        }
                        return mPageSetItems[index].CurrentStackItem;
                    }
                    return mPageSetItems[index];
                }
                return null;
            }
        }

        public bool ContainsFile(string pFileName)
        //--------------------------------------------------------------------------------
        {
            foreach (PageSetDocument pageSetDocument in mPageSetDocuments)
            {
                // The name is compared with each set document's FileName, ignoring case.
                if (pFileName.Equals(pageSetDocument.FileName, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Compares by object identity with the document that the core's document list returns for
        /// each set file name, active or inactive.
        /// </summary>
        public bool ContainsDocument(Document pDocument)
        //--------------------------------------------------------------------------------
        {
            if (pDocument != null)
            {
                foreach (PageSetDocument pageSetDocument in mPageSetDocuments)
                {
                    Document document = Redline.Core.Documents.GetActiveAndInactiveDocument(pageSetDocument.FileName);
                    if (pDocument == document)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        internal bool HasChangedDocument()
        //--------------------------------------------------------------------------------
        {
            foreach (PageSetDocument pageSetDocument in mPageSetDocuments)
            {
                if (pageSetDocument.HasChanged())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Looks up a set document by name, first by file name ignoring case and then, when
        /// pCompareURI is set, by the DMS manager's URI for each file name. It returns null when
        /// neither matches.
        /// </summary>
        internal Document GetDocument(string pFileName, bool pAllowTemp, bool pCompareURI)
        //--------------------------------------------------------------------------------
        {
            foreach (PageSetDocument pageSetDocument in mPageSetDocuments)
            {
                if (pFileName.Equals(pageSetDocument.FileName, StringComparison.OrdinalIgnoreCase))
                {
                    return pageSetDocument.GetDocument(pAllowTemp);
                }
            }
            if (pCompareURI)
            {
                foreach (PageSetDocument pageSetDocument in mPageSetDocuments)
                {
                    if (pFileName.Equals(Redline.Core.DMSManager.GetURI(pageSetDocument.FileName), StringComparison.OrdinalIgnoreCase))
                    {
                        return pageSetDocument.GetDocument(pAllowTemp);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null for busy, closing or closed documents and for out-of-range page indexes, so
        /// no page is handed out from a document in transition.
        /// </summary>
        internal Page GetPage(string pFileName, int pPageIndex)
        //--------------------------------------------------------------------------------
        {
            Document document = GetDocument(pFileName, true, false);
            if (document != null && pPageIndex >= 0 && !document.IsBusy && !document.IsClosing && !document.IsClosed &&
                pPageIndex < document.DocCatalog.Pages.Count)
            {
                return document.DocCatalog.Pages[pPageIndex];
            }
            return null;
        }

        /// <summary>
        /// Adds files to the set in place. Unlike DoAddFiles, the dialog callback appends straight
        /// to mPageSetDocuments and warns about names already present. If the dialog is not
        /// cancelled, the set is marked dirty, the items are rebuilt and the update is raised, even
        /// when every name was a duplicate; true is returned only in that case.
        /// </summary>
        public bool AddFiles(string[] pFileNames)
        //--------------------------------------------------------------------------------
        {
            try
            {
                #region Open a file
                mAddFileNames = pFileNames;

                mOpenPageSetProgress = new DialogProgress();
                mOpenPageSetProgress.Abortable = false;
                mOpenPageSetProgress.ShowCancel = true;
                mFilesAddCanceled = false;

                mOpenPageSetProgress.OnProgressProcess += new DialogProgress.ProgressProcess(AddFiles_Process);
                mOpenPageSetProgress.OnProgressCancel += new DialogProgress.ProgressProcess(AddFiles_Cancel);
                mOpenPageSetProgress.OnProgressClose += new DialogProgress.ProgressProcess(AddFiles_Close);
                mOpenPageSetProgress.ShowDialog(Redline.Core.ParentControl);
                mOpenPageSetProgress.Dispose();
                mOpenPageSetProgress = null;

                if (!mFilesAddCanceled)
                {
                    mIsDirty = true;

                    DoCheckBusy();

                    Redline.Core.DoPageSetUpdate(this);

                    return true;
                }

                #endregion
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            return false;
        }

        private void AddFiles_Close(DialogProgress pProgress)
        //--------------------------------------------------------------------------------
        {
        }

        private void AddFiles_Cancel(DialogProgress pProgress)
        //--------------------------------------------------------------------------------
        {
            mFilesAddCanceled = true;
        }

        /// <summary>
        /// A PDFFileFormateException for one file is reported and the loop moves on. Any other
        /// exception ends the whole loop through the outer catch, and the documents already added
        /// stay in the set.
        /// </summary>
        private void AddFiles_Process(DialogProgress pProgress)
        //--------------------------------------------------------------------------------
        {
            #region Open Thread
            try
            {
                if (mAddFileNames != null)
                {
                    List<PageSetDocument> addedDocuments = new List<PageSetDocument>();
                    int count = 0;
                    foreach (string fname in mAddFileNames)
                    {
                        if (mFilesAddCanceled)
                        {
                            break;
                        }
                        try
                        {
                            mOpenPageSetProgress.Progress = ((float)++count) / ((float)mAddFileNames.Length);
                            // Each duplicate shows its own modal warning from inside the progress
                            // callback.
                            if (this.ContainsFile(fname))
                            {
                                StringBuilder sb = new StringBuilder();
                                sb.AppendFormat(Resources.StrTheFileIsAlreadyInList, Path.GetFileName(fname));

                                DialogMessage dlg = new DialogMessage(DialogMessage.DialogMessageEnum.Warn, sb.ToString());
                                dlg.ShowDialog();
                            }
                            else
                            {
                                mOpenPageSetProgress.Message = string.Format("{0} {1}...", Resources.StrOpening, Path.GetFileName(fname));

                                PageSetDocument pageSetDocument = PageSetDocument.Create(this, fname);
                                if (pageSetDocument != null)
                                {
                                    mPageSetDocuments.Add(pageSetDocument);
                                    addedDocuments.Add(pageSetDocument);
                                }
                            }
                        }
                        catch (PDFFileFormateException pffEx)
                        {
                            PDFUtil.Report.Err(pffEx);
                            Redline.Core.DoErrorMessage(pffEx.Message);
                        }
                    }
                    // On cancel, only the documents added during this call are closed and removed
                    // from the set.
                    if (mFilesAddCanceled)
                    {
                        foreach (PageSetDocument pageSetDocument in addedDocuments)
                        {
                            pageSetDocument.CloseDocument();
                            mPageSetDocuments.Remove(pageSetDocument);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            #endregion
        }

        /// <summary>
        /// Before adding to a DMS-hosted set that is not editable, it checks for a newer server
        /// copy, which may reload the set, and tries to check the set out. If that fails, nothing
        /// is added and false is returned. The rest mirrors the file-name overload, keyed by each
        /// document's RemoteFilePath.
        /// </summary>
        public bool AddFiles(List<ADMSDocument> pDMSDocuments)
        //--------------------------------------------------------------------------------
        {
            try
            {
                #region Open a file

                if (mDMSDocument != null && !mDMSDocument.CanEdit(false))
                {
                    CheckForUpdateDMS(true);
                    if (!CheckOutPageSetDMS())
                    {
                        Redline.Core.DoErrorMessage(string.Format(Resources.StrCannotCheckOutFileForEdits, Path.GetFileName(mFileName)));
                        return false;
                    }
                }

                mAddDMSDocuments = pDMSDocuments;

                mOpenPageSetProgress = new DialogProgress();
                mOpenPageSetProgress.Abortable = false;
                mOpenPageSetProgress.ShowCancel = true;
                mFilesAddCanceled = false;

                mOpenPageSetProgress.OnProgressProcess += new DialogProgress.ProgressProcess(pd_OnProgressProcess);
                mOpenPageSetProgress.OnProgressCancel += new DialogProgress.ProgressProcess(pd_OnProgressCancel);
                mOpenPageSetProgress.OnProgressClose += new DialogProgress.ProgressProcess(pd_OnProgressClose);
                mOpenPageSetProgress.ShowDialog(Redline.Core.ParentControl);
                mOpenPageSetProgress.Dispose();
                mOpenPageSetProgress = null;

                if (!mFilesAddCanceled)
                {
                    mIsDirty = true;

                    DoCheckBusy();

                    Redline.Core.DoPageSetUpdate(this);

                    return true;
                }

                #endregion
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            return false;
        }

        private void pd_OnProgressClose(DialogProgress pProgress)
        //--------------------------------------------------------------------------------
        {
        }

        private void pd_OnProgressCancel(DialogProgress pProgress)
        //--------------------------------------------------------------------------------
        {
            mFilesAddCanceled = true;
        }

        private void pd_OnProgressProcess(DialogProgress pProgress)
        //--------------------------------------------------------------------------------
        {
            #region Open Thread
            try
            {
                List<PageSetDocument> addedDocuments = new List<PageSetDocument>();
                int count = 0;
                foreach (ADMSDocument dmsDocument in mAddDMSDocuments)
                {
                    if (mFilesAddCanceled)
                    {
                        break;
                    }
                    try
                    {
                        // Progress is counted against mAddDMSDocuments.Count, and duplicates are
                        // detected by remote path, ignoring case.
                        mOpenPageSetProgress.Progress = ((float)++count) / ((float)mAddDMSDocuments.Count);
                        if (this.ContainsFile(dmsDocument.RemoteFilePath))
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.AppendFormat(Resources.StrTheFileIsAlreadyInList, Path.GetFileName(dmsDocument.RemoteFilePath));

                            DialogMessage dlg = new DialogMessage(DialogMessage.DialogMessageEnum.Warn, sb.ToString());
                            dlg.ShowDialog();
                        }
                        else
                        {
                            mOpenPageSetProgress.Message = string.Format("{0} {1}...", Resources.StrOpening, Path.GetFileName(dmsDocument.RemoteFilePath));

                            PageSetDocument pageSetDocument = PageSetDocument.Create(this, dmsDocument);
                            if (pageSetDocument != null)
                            {
                                mPageSetDocuments.Add(pageSetDocument);
                                addedDocuments.Add(pageSetDocument);
                            }
                        }
                    }
                    catch (PDFFileFormateException pffEx)
                    {
                        PDFUtil.Report.Err(pffEx);
                        Redline.Core.DoErrorMessage(pffEx.Message);
                    }
                }
                if (mFilesAddCanceled)
                {
                    foreach (PageSetDocument pageSetDocument in addedDocuments)
                    {
                        pageSetDocument.CloseDocument();
                        mPageSetDocuments.Remove(pageSetDocument);
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            #endregion
        }

        /// <summary>
        /// Closes and drops each named document that GetPageSetDocument finds. The set is marked
        /// dirty and the view refreshed even when no name matched; the return value tells whether
        /// any did. mPageSetView is used without a null check.
        /// </summary>
        internal bool RemoveFiles(List<string> pFileNames)
        //--------------------------------------------------------------------------------
        {
            bool found = false;
            foreach (string fname in pFileNames)
            {
                PageSetDocument pageSetDocument = GetPageSetDocument(fname);
                if (pageSetDocument != null)
                {
                    pageSetDocument.CloseDocument();
                    mPageSetDocuments.Remove(pageSetDocument);
                    found = true;
                }
            }
            mIsDirty = true;

            DoCheckBusy();
            mPageSetView.RefreshDisplay();
            mPageSetView.Invalidate();
            Redline.Core.DoPageSetUpdate(this);
            return found;
        }

        private PageSetDocument GetPageSetDocument(string pFileName)
        //--------------------------------------------------------------------------------
        {
            foreach (PageSetDocument pageSetDocument in mPageSetDocuments)
            {
                // Finds the first document whose name matches, ignoring case.
                if (string.Compare(pageSetDocument.FileName, pFileName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return pageSetDocument;
                }
            }
            return null;
        }

        public string DisplayFileName
        //--------------------------------------------------------------------------------
        {
            get
            {
                if (string.IsNullOrEmpty(mFileName))
                {
                    // An unsaved set shows the default new-set name plus the set extension from
                    // the resources.
                    return Resources.StrPageSetNewFileName + Resources.StrPageSetFileExt;
                }
                return Path.GetFileName(mFileName);
            }
        }

        /// <summary>
        /// The bottom of the last item's thumbnail, which is the full list height because layout
        /// places the items in list order. It is 0 when the list is empty or not built.
        /// </summary>
        public int TotalHeight
        //--------------------------------------------------------------------------------
        {
            get
            {
                if (mPageSetItems == null)
                {
                    return 0;
                }
                else
                {
                    PageSetItem psi = mPageSetItems.LastOrDefault();
                    if (psi != null)
                    {
                        return psi.ThumbnailBox.Bottom;
                    }
                }
                return 0;
            }
        }

        /// <summary>
        /// Draws every item except stacked previous revisions, and tells the item at mCursorIndex
        /// that it is the cursor.
        /// </summary>
        internal void Draw(PaintEventArgs pEventArgs, Font pFont, int pAreaVisibleBottom)
        //--------------------------------------------------------------------------------
        {
            if (mPageSetItems != null)
            {
                for(int i=0; i<mPageSetItems.Count; i++)
                {
                    PageSetItem psi = mPageSetItems[i];
                    if (!(psi.IsPreviousRevision && AddendumActionValue==PageSetBEXFile.AddendumAction.Stack))
                    {
                        psi.Draw(pEventArgs, pFont, pAreaVisibleBottom, mCursorIndex == i,mShowPageThumbnails);
                    }
                }
            }
        }

        internal Font GetDefaultPageSetFont()
        //--------------------------------------------------------------------------------
        {
            return mPageSetView.Font;
        }

        /// <summary>
        /// Offers the point to the items in order and stops at the first one that handles it.
        /// </summary>
        internal bool HandleMouseDown(Point pPosition)
        //--------------------------------------------------------------------------------
        {
            if (mPageSetItems == null)
            {
                return false;
            }
            foreach (PageSetItem psi in mPageSetItems)
            {
                if (psi.HandleMouseDown(pPosition))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Resolves a click to an item and updates the selection, the cursor and the range anchor.
        /// A click on an already selected item with pCheckCurrent keeps the selection as it is;
        /// otherwise every item handles the mouse up and the last one returning an item wins. Shift
        /// with an anchor selects the inclusive range between them: anchor 2 and a click on 5
        /// select 2 through 5, after clearing the others unless pDeselectIfSelected is set. Without
        /// that range step, the cursor takes the hit index, which is -1 for a miss.
        /// </summary>
        internal PageSetItem HandleMouseUp(Point pPosition, bool pDeselectIfSelected, bool pShiftMode, bool pCheckCurrent)
        //--------------------------------------------------------------------------------
        {
            if (mPageSetItems == null)
            {
                return null;
            }

            PageSetItem psi = null;
            PageSetItem psiSelect = null;
            foreach (PageSetItem psiTest in mPageSetItems)
            {
                psi = psiTest.MouseField(pPosition);
                if (psi != null)
                {
                    break;
                }
            }

            if (psi != null && psi.Selected && pCheckCurrent)
            {
                psiSelect = psi;
            }
            else
            {
                foreach (PageSetItem psiTest in mPageSetItems)
                {
                    PageSetItem psiss = psiTest.HandleMouseUp(pPosition, pDeselectIfSelected);
                    if (psiss != null)
                    {
                        psiSelect = psiss;
                    }
                }
            }
            int i = -1;
            if (psiSelect != null)
            {
                i = mPageSetItems.IndexOf(psiSelect);
            }


            if (pShiftMode && this.mLastTrgIndex != -1 && i != -1)
            {
                if (!pDeselectIfSelected)
                {
                    DeselectAll();
                }

                //Select all intervening items
                int start = Math.Min(i, mLastTrgIndex);
                int end = Math.Max(i, mLastTrgIndex);
                for (int l = start; l <= end; l++)
                {
                    mPageSetItems[l].Selected = true;
                }
            }
            else
            {
                mCursorIndex = i;
            }

            if (psiSelect != null)
                mLastTrgIndex = mPageSetItems.IndexOf(psiSelect);
            else
                mLastTrgIndex = -1;

            return psiSelect;

        }

        /// <summary>
        /// Returns the first item whose selection box contains the point; stacked previous
        /// revisions are not hit-tested.
        /// </summary>
        internal PageSetItem HandleDoubleClick(Point pPosition)
        //--------------------------------------------------------------------------------
        {
            if (mPageSetItems == null)
            {
                return null;
            }
            foreach (PageSetItem psi in mPageSetItems)
            {
                if (AddendumActionValue != PageSetBEXFile.AddendumAction.Stack || !psi.IsPreviousRevision)
                {
                    if (psi.SelectionBox.Contains(pPosition))
                    {
                        return psi;
                    }
                }
            }
            return null;
        }

        internal List<PageSetItem> GetSelectedItems()
        //--------------------------------------------------------------------------------
        {
            List<PageSetItem> retList = new List<PageSetItem>();
            if (mPageSetItems != null)
            {
                foreach (PageSetItem psi in mPageSetItems)
                {
                    if (psi.Selected)
                    {
                        retList.Add(psi);
                    }
                }
            }
            return retList;
        }

        internal int GetPageSetCount()
        //--------------------------------------------------------------------------------
        {
            if (mPageSetItems == null)
            {
                return 0;
            }
            return mPageSetItems.Count;
        }

        internal void SelectAll()
        //--------------------------------------------------------------------------------
        {
            if (mPageSetItems != null)
            {
                foreach (PageSetItem psi in mPageSetItems)
                {
                    psi.Selected=true;
                }
            }
        }

        /// <summary>
        /// Selects every current item and deselects every previous revision.
        /// </summary>
        public void SelectLatesetRevisions()
        //--------------------------------------------------------------------------------
        {
            if (mPageSetItems != null)
            {
                foreach (PageSetItem psi in mPageSetItems)
                {
                    psi.Selected=!psi.IsPreviousRevision;
                }
            }
        }

        internal void InvertSelection()
        //--------------------------------------------------------------------------------
        {
            if (mPageSetItems != null)
            {
                foreach (PageSetItem psi in mPageSetItems)
                {
                    psi.Selected = psi.IsPreviousRevision;
                }
            }
        }

        /// <summary>
        /// Returns true only if at least one item was selected beforehand.
        /// </summary>
        internal bool DeselectAll()
        //--------------------------------------------------------------------------------
        {
            bool didSomething = false;
            if (mPageSetItems != null)
            {
                foreach (PageSetItem psi in mPageSetItems)
                {
                    if (psi.Selected)
                    {
                        psi.Selected = false;
                        didSomething = true;
                    }
                }
            }
            return didSomething;
        }

        /// <summary>
        /// Does nothing before the item list exists.
        /// </summary>
        public void ActivatePageSetItem(PageSetItem pPageSetItem)
        //--------------------------------------------------------------------------------
        {
            if (mPageSetItems != null)
            {
                DocumentContext dc = Redline.Core.ActiveDocumentContext;
                ActivatePageSetItem(dc, pPageSetItem);
            }
        }

        /// <summary>
        /// Shows the item's page. When the item's document is the one in the given context, that
        /// context is activated if needed, the page is set and zoomed to fit, and the item becomes
        /// the only selection and the cursor. Otherwise the document's context is found, or the
        /// document is opened into a new one, and the method calls itself with that context. The
        /// counter keeps the SetCursor overloads inert meanwhile and lets only the outermost call
        /// repaint.
        /// </summary>
        private void ActivatePageSetItem(DocumentContext pDocumentContext, PageSetItem pPageSetItem)
        //--------------------------------------------------------------------------------
        {
            try
            {
                mActivationRecursionCounter++;

                #region Switch to new context page
                if (pPageSetItem != null)
                {
                    Document BEXDoc = pPageSetItem.GetDocument(false);
                    // A document that cannot be loaded ends activation without any change; the
                    // finally block still decrements the counter.
                    if(BEXDoc==null)
                        return;
 
                    if (pDocumentContext != null && BEXDoc == pDocumentContext.Document)
                    {
                        if (pDocumentContext != Redline.Core.ActiveDocumentContext)
                        {
                            Redline.Core.ActivateDocumentContext(pDocumentContext, false);
                        }
                        // The page change and zoom happen only when the page differs, so
                        // activating the page already shown keeps its current zoom.
                        if (pDocumentContext.ActivePage.Index != pPageSetItem.PageIndex)
                        {
                            pDocumentContext.SetPage(pPageSetItem.PageIndex, true);
                            pDocumentContext.DoZoom(ZoomFitEnu.Page);
                        }
                        DeselectAll();
                        pPageSetItem.Selected = true;

                        mPageSetView.Invalidate();
                        mCursorIndex = mPageSetItems.IndexOf(pPageSetItem);
                    }
                    else
                    {
                        DocumentContext dc = Redline.Core.FindDocumentContext(BEXDoc);
                        if (dc == null)
                        {
                            if (BEXDoc.DMSDocument != null)
                            {
                                // Make sure we have the latest version of this file before opening it
                                BEXDoc.DMSDocument.RefreshCheckOutState();
                            }
                            Redline.Core.Documents.ActivateNewDocument(BEXDoc, false);

                            dc = Redline.Core.FindDocumentContext(BEXDoc);
                            // If activating the document produces no context, activation stops
                            // without recursing.
                            if (dc == null)
                            {
                                return;
                            }
                        }
                        ActivatePageSetItem(dc, pPageSetItem);
                    }
                }

                // This also runs at each level after the recursive call, so the view's cursor is
                // set once per level.
                mPageSetView.SetCursor(pPageSetItem);

                #endregion
            }
            finally
            {
                mActivationRecursionCounter--;

                #region Clearing Activation Recursion
                if (mActivationRecursionCounter == 0)
                {
                    this.DoRepaint(); //clearing activation recursion
                }
                #endregion
            }
        }

        /// <summary>
        /// Returns true for a set that is not from a DMS. For a DMS set, an available file is
        /// checked out; otherwise the result is whether the set is already editable. While it runs,
        /// mIgnoreBusy makes CheckSaveDMS and CheckForUpdateDMS ignore calls.
        /// </summary>
        internal bool CheckOutPageSetDMS()
        //--------------------------------------------------------------------------------
        {
            if (mDMSDocument != null)
            {
                try
                {
                    mIgnoreBusy = true;

                    if (mDMSDocument.IsAvailable(true))
                    {
                        return mDMSDocument.AutomatedCheckout(-1);
                    }
                    return mDMSDocument.CanEdit(false);

                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                    return false;
                }
                finally
                {
                    mIgnoreBusy = false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns false when the DMS set cannot be checked in, and true when there is no DMS set.
        /// Save uses this result to report failure.
        /// </summary>
        internal bool CheckInPageSetDMS()
        //--------------------------------------------------------------------------------
        {
            if (mDMSDocument != null)
            {
                try
                {
                    mIgnoreBusy = true;

                    if (mDMSDocument.CanCheckIn(true))
                    {
                        return mDMSDocument.AutomatedCheckin(-1,null);
                    }
                    return false;
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                    return false;
                }
                finally
                {
                    mIgnoreBusy = false;
                }
            }
            return true;
        }

        /// <summary>
        /// Undoes this set's check-out only when it can be checked in and the DMS is online.
        /// Offline, the check-out is kept and false is returned. Close calls this method.
        /// </summary>
        internal bool ReleasePageSetDMSCheckOut()
        //--------------------------------------------------------------------------------
        {
            if (mDMSDocument != null)
            {
                try
                {
                    mIgnoreBusy = true;

                    if (mDMSDocument.CanCheckIn(true) && !mDMSDocument.DMS.WorkingOffline)
                    {
                        return mDMSDocument.UndoCheckOut();
                    }
                    return false;
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                    return false;
                }
                finally
                {
                    mIgnoreBusy = false;
                }
            }
            return true;
        }

        /// <summary>
        /// Root folder under the system temp path that all sets share.
        /// </summary>
        public string TempPathBase
        //--------------------------------------------------------------------------------
        {
            get
            {
                return Path.Combine(Path.GetTempPath(), @"Mirilix Software\Revu\Sets");
            }
        }

        /// <summary>
        /// Builds a per-set folder under that root from three parts: the hash of the set's
        /// directory, the directory's length in hex, and the hash of its base name. Reading the
        /// property creates the folder if it is missing. Example: for C:\Sets\A.bex the middle part
        /// is 7, the length of "C:\Sets". An unsaved set hashes empty strings for both parts.
        /// </summary>
        public string TempPath
        //--------------------------------------------------------------------------------
        {
            get
            {
                string tempPath = Path.Combine(Path.GetTempPath(), @"Mirilix Software\Revu\Sets");
                string fileDir = (string.IsNullOrEmpty(mFileName)?string.Empty:Path.GetDirectoryName(mFileName));
                string fileBase = Path.GetFileNameWithoutExtension(mFileName);

                StringBuilder sb = new StringBuilder();
                sb.Append(tempPath);
                sb.Append('\\');
                sb.Append(StringUtil.GetHashCode(fileDir).ToString("X"));
                sb.Append('-');
                sb.Append(fileDir.Length.ToString("X"));
                sb.Append('-');
                sb.Append(StringUtil.GetHashCode(fileBase).ToString("X"));

                tempPath = sb.ToString();
                if (!Directory.Exists(tempPath))
                {
                    Directory.CreateDirectory(tempPath);
                }
                return tempPath;
            }
        }

        /// <summary>
        /// Converts a point from view coordinates by adding the scroll offset pTop, then lets every
        /// item update its tooltip. The |= operator still calls each item after one reports a hit.
        /// </summary>
        internal bool AdjustOffset(Point pClickLocation, int pTop)
        //--------------------------------------------------------------------------------
        {
            bool found = false;

            if (mPageSetItems != null)
            {
                pClickLocation.Offset(0, pTop);
                foreach (PageSetItem psi in mPageSetItems)
                {
                    found |= psi.HandleToolTip(pClickLocation);
                }
            }
            return found;
        }

        /// <summary>
        /// Acts on CursorPageSetItem, so in Stack mode it acts on the top of the cursor's stack.
        /// </summary>
        internal bool Promote()
        //--------------------------------------------------------------------------------
        {
            PageSetItem psi = CursorPageSetItem;
            return (psi != null && psi.PromoteInRevisionSet());
        }

        /// <summary>
        /// Uses the same cursor resolution as Promote.
        /// </summary>
        internal bool Demote()
        //--------------------------------------------------------------------------------
        {
            PageSetItem psi = this.CursorPageSetItem;
            return (psi != null && psi.DemoteInRevisionStack());
        }

        internal int getIndex(PageSetItem psi)
        //--------------------------------------------------------------------------------
        {
            if (mPageSetItems != null)
            {
                return mPageSetItems.IndexOf(psi);
            }
            return -1;
        }

        /// <summary>
        /// Activating an item deselects everything and selects only that item, so the second loop
        /// restores the original selection afterwards. The last selected item ends up shown and as
        /// the cursor.
        /// </summary>
        internal void HandleReindexding()
        //--------------------------------------------------------------------------------
        {
            List<PageSetItem> selectedItems = GetSelectedItems();
            foreach (PageSetItem psi in selectedItems)
            {
                ActivatePageSetItem(psi);
            }
            foreach (PageSetItem psi in selectedItems)
            {
                psi.Selected = true;
            }
        }

        /// <summary>
        /// Requests a temp-file check. A running poller sees the flag when it next wakes; a new
        /// background thread starts only when none is registered, so repeated calls do not start
        /// extra threads.
        /// </summary>
        internal void StartBEXCheckTempBackGroundThread()
        //--------------------------------------------------------------------------------
        {
            lock (mTempFilesLock)
            {
                mCheckingTempFiles = true;
                if (mBEXCheckTempBackGroundThread == null)
                {
                    mBEXCheckTempBackGroundThread = new Thread(new ThreadStart(UpdateThreadProc));
                    mBEXCheckTempBackGroundThread.IsBackground = true;
                    mBEXCheckTempBackGroundThread.Start();
                }
            }
        }

        /// <summary>
        /// Clears the image cache of every item whose document file name equals the temp file name,
        /// then rebuilds the items, which also queues a repaint unless a document is busy.
        /// </summary>
        internal void RefreshTempFile(string pTempFileName)
        //--------------------------------------------------------------------------------
        {
            try
            {
                if (mPageSetItems != null)
                {
                    for (int i = 0; i < mPageSetItems.Count; i++)
                    {
                        if (pTempFileName.Equals(mPageSetItems[i].DocumentFileName,StringComparison.OrdinalIgnoreCase))
                        {
                            mPageSetItems[i].ImageCache.ClearContents(true);
                        }
                    }
                    DoCheckBusy();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Polling loop. Every five seconds it takes the request flag; no request, or a different
        /// registered thread, ends it. It then scans each set document's temp file. If something
        /// changed it re-arms itself; if a new request arrived during the scan it keeps going;
        /// otherwise it unregisters and exits. The scan uses the copy returned by
        /// GetPageSetDocuments, so the UI thread can change the set meanwhile.
        /// </summary>
        private void UpdateThreadProc()
        //--------------------------------------------------------------------------------
        {
            while (true)
            {
                try
                {
                    Thread.Sleep(5000);
                    lock (mTempFilesLock)
                    {
                        // Close clears the thread field, so this identity check makes a detached
                        // thread exit instead of running on for the next set.
                        if (!mCheckingTempFiles || mBEXCheckTempBackGroundThread != Thread.CurrentThread)
                        {
                            return;
                        }
                        mCheckingTempFiles = false;
                    }
                    bool foundChange = false;
                    List<PageSetDocument> pageSetDocuments = GetPageSetDocuments();
                    for (int i = 0; i < pageSetDocuments.Count; i++)
                    {
                        foundChange |= pageSetDocuments[i].CheckTempFile();
                    }

                    // The flag is read again under the lock after the unlocked scan, so a
                    // StartBEXCheckTempBackGroundThread call made during the scan keeps this
                    // thread alive and is not lost.
                    lock (mTempFilesLock)
                    {
                        if (mBEXCheckTempBackGroundThread != Thread.CurrentThread)
                        {
                            return;
                        }
                        if (foundChange)
                        {
                            mCheckingTempFiles = true;
                        }
                        else if (!mCheckingTempFiles)
                        {
                            mBEXCheckTempBackGroundThread = null;
                            return;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // After an error the thread arms itself to try again five seconds later, if it
                    // is still the registered thread.
                    PDFUtil.Report.Err(ex);
                    lock (mTempFilesLock)
                    {
                        if (mBEXCheckTempBackGroundThread == Thread.CurrentThread)
                        {
                            mCheckingTempFiles = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns the selection into page ranges per document. With nothing selected, or with only
        /// the page currently shown selected, the whole set is used. Consecutive items of one
        /// document form one entry, so doc1 p0, doc1 p1, doc2 p0, doc1 p3 give three entries: doc1
        /// [0,1], doc2 [0] and doc1 [3]. Previous revisions are left out only when the action is
        /// Hide.
        /// </summary>
        public List<PageRangeDocItem> GetPageRangeDocItems(bool pAllowTempDocument)
        //--------------------------------------------------------------------------------
        {
            List<PageRangeDocItem> retList = new List<PageRangeDocItem>();

            List<PageSetItem> psiList = GetSelectedItems();
            DocumentContext dc = Redline.Core.ActiveDocumentContext;
            if (psiList == null || psiList.Count == 0 ||
                (psiList.Count == 1 && dc!=null && psiList[0].GetDocument(true) == dc.Document && psiList[0].PageIndex==dc.ActivePageIndex))
            {
                psiList = this.mPageSetItems;
            }

            Document doc = null;
            List<int> pageRange = null;

            if (psiList != null)
            {
                foreach (PageSetItem psi in psiList)
                {
                    if (!psi.IsPreviousRevision || this.PreviousRevisionActionValue != PageSetBEXFile.PreviousRevisionAction.Hide)
                    {
                        // Pages of items whose document is null are collected but never emitted,
                        // because an entry is added only for a non-null document.
                        Document nDoc = psi.GetDocument(pAllowTempDocument);
                        if (doc != nDoc)
                        {
                            if (doc != null)
                            {
                                retList.Add(new PageRangeDocItem(doc, pageRange, -1));
                            }
                            doc = nDoc;
                            pageRange = new List<int>();
                        }
                        if (pageRange != null)
                        {
                            pageRange.Add(psi.PageIndex);
                        }
                    }
                }
            }
            if (doc != null && pageRange != null)
            {
                retList.Add(new PageRangeDocItem(doc, pageRange, -1));
            }

            return retList;
        }

        /// <summary>
        /// Includes every current item, in list order.
        /// </summary>
        public List<PageSetItem> GetLatestRevisionsPageSetItems(bool pAllowTempDocument)
        //--------------------------------------------------------------------------------
        {
            List<PageSetItem> retList = new List<PageSetItem>();
            if (mPageSetItems != null)
            {
                retList.AddRange(mPageSetItems.Where(a => !a.IsPreviousRevision));
            }
            return retList;
        }

        /// <summary>
        /// pKey starts as the document file name, which is what the caller gets when no key is set
        /// and false is returned.
        /// </summary>
        public bool MatchToKey(PageSetItem pPageSetItem, out string pKey)
        //--------------------------------------------------------------------------------
        {
            pKey = pPageSetItem.DocumentFileName;
            if (mAddendumKey == null)
            {
                return false;
            }
            return mAddendumKey.MatchToKey(mPageSortBy, mAddendumField, pPageSetItem, out pKey);
        }

        /// <summary>
        /// Shortens a path relative to the set file. DMS paths that pass the type check below
        /// become URIs relative to the set's remote URI, when the set is in a DMS with a hyperlink
        /// mode. For a set that is not from a DMS, other paths become relative to the set's folder.
        /// A failure in that case keeps the path as given, and an unsaved set returns it unchanged.
        /// </summary>
        internal string MakePathDisplayable(string pPath)
        //--------------------------------------------------------------------------------
        {
            if (!string.IsNullOrEmpty(mFileName))
            {

                if (Redline.Core.DMSManager.IsADMS(pPath) && !Redline.Core.DMSManager.IsProjectWise(pPath))
                {
                    if (mDMSDocument != null && mDMSDocument.DMS.HyperlinkMode != DMSHyperlinkModeEnum.None)
                    {
                        Uri testUri = new Uri(Redline.Core.DMSManager.GetURI(mDMSDocument.RemoteFilePath));
                        Uri rel = testUri.MakeRelativeUri(new Uri(Redline.Core.DMSManager.GetURI(pPath)));
                        pPath = WebUtil.BBUrlDecode(rel.ToString());
                    }
                }
                else if (mDMSDocument == null)
                {
                    try
                    {
                        string pageSetFileName = System.IO.Path.GetDirectoryName(mFileName);
                        pPath = Win32Util.GetRelativePath(pageSetFileName, pPath);
                    }
                    catch
                    {
                    }
                }

            }

            return pPath;
        }

        /// <summary>
        /// Returns a snapshot list, which the polling thread iterates without taking a lock.
        /// </summary>
        public List<PageSetDocument> GetPageSetDocuments()
        //--------------------------------------------------------------------------------
        {
            if (mPageSetDocuments != null)
            {
                return new List<PageSetDocument>(mPageSetDocuments);
            }
            return new List<PageSetDocument>();
        }

        /// <summary>
        /// Each entry is whatever GetDocument returns; other methods in this class check such
        /// results for null.
        /// </summary>
        public List<Document> GetDocuments(bool pAllowTemp)
        //--------------------------------------------------------------------------------
        {
            List<Document> retValue = new List<Document>();
            if (mPageSetDocuments != null)
            {
                foreach (PageSetDocument pageSetDocument in mPageSetDocuments)
                {
                    retValue.Add(pageSetDocument.GetDocument(pAllowTemp));
                }
            }
            return retValue;
        }

        /// <summary>
        /// Gives the distinct document file names of the selected items, in list order, with
        /// case-sensitive duplicate detection.
        /// </summary>
        internal List<string> GetSelectedFiles()
        //--------------------------------------------------------------------------------
        {
            List<string> files = new List<string>();
            foreach (PageSetItem psi in GetSelectedItems())
            {
                if (!files.Contains(psi.DocumentFileName))
                {
                    files.Add(psi.DocumentFileName);
                }
            }
            return files;
        }

        /// <summary>
        /// Marks the set dirty, because SaveAs writes the batch search data with the set.
        /// </summary>
        public void SetBatchSearchData(BatchSearchData pData)
        //--------------------------------------------------------------------------------
        {
            mBatchSearchData = pData.Clone();
            mIsDirty = true;
        }

        public BatchSearchData GetBatchSearchData()
        //--------------------------------------------------------------------------------
        {
            if (mBatchSearchData != null)
            {
                return mBatchSearchData.Clone();
            }

            return null;
        }

        /// <summary>
        /// Compares against the set's own path, ignoring case; when no set is open only an empty
        /// name matches.
        /// </summary>
        internal bool IsThisFileName(string pFileName)
        //--------------------------------------------------------------------------------
        {
            return mFileName.Equals(pFileName,StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Reports the IsSetFile flag of the first set document with that name, or false when none
        /// matches.
        /// </summary>
        internal bool IsThisSetFile(string pFileName)
        //--------------------------------------------------------------------------------
        {
            foreach (PageSetDocument pageSetDocument in mPageSetDocuments)
            {
                if (pFileName.Equals(pageSetDocument.FileName, StringComparison.OrdinalIgnoreCase))
                {
                    return pageSetDocument.IsSetFile;
                }
            }

            return false;
        }

        /// <summary>
        /// Saves the set back to its own path when a DMS event concerns this set's remote file (an
        /// exact, case-sensitive comparison) and there are unsaved changes. It is skipped while
        /// this class runs its own DMS operation.
        /// </summary>
        public void CheckSaveDMS(ADMSDocument pDMSDocument)
        //--------------------------------------------------------------------------------
        {
            if (mIsDirty && mDMSDocument != null && pDMSDocument != null && !mIgnoreBusy)
            {
                if (string.Equals(mDMSDocument.RemoteFilePath, pDMSDocument.RemoteFilePath))
                {
                    SaveAs(mFileName, mDMSDocument);
                }
            }
        }
        
        /// <summary>
        /// Refreshes the DMS state, then either lets the other overload reload the set or only
        /// reports whether mPageSetBEXFileCRCInfo sees an update.
        /// </summary>
        public bool CheckForUpdateDMS(bool pAllowReload)
        //--------------------------------------------------------------------------------
        {
            if (mDMSDocument != null)
            {
                mDMSDocument.CheckForUpdate();
            }

            if (pAllowReload)
            {
                return CheckForUpdateDMS(mDMSDocument,false);
            }
            else
            {
                return mPageSetBEXFileCRCInfo != null && mPageSetBEXFileCRCInfo.CheckUpdated(false);
            }
        }

        /// <summary>
        /// Reloads the set when the event is for this set's remote file and one of two cases holds:
        /// the file changed while the set has no unsaved edits, or pUndoAction asks to drop unsaved
        /// edits. Close wipes the DMS document and the CRC info, so both are restored before
        /// OpenFile reads the local copy. Returns true only when a reload happened.
        /// </summary>
        public bool CheckForUpdateDMS(ADMSDocument pDMSDocument,bool pUndoAction)
        //--------------------------------------------------------------------------------
        {
            if (mDMSDocument != null && pDMSDocument != null && !mIgnoreBusy)
            {
                if (string.Equals(mDMSDocument.RemoteFilePath, pDMSDocument.RemoteFilePath))
                {
                    if (((mPageSetBEXFileCRCInfo != null && mPageSetBEXFileCRCInfo.CheckUpdated(true) && !mIsDirty && !pUndoAction) ||
                        (mIsDirty && pUndoAction == true)))
                    {
                        FileCRCInfo fileInfo = mPageSetBEXFileCRCInfo;
                        Close();
                        mDMSDocument = pDMSDocument;
                        mPageSetBEXFileCRCInfo = fileInfo;
                        OpenFile(pDMSDocument.LocalFileName);
                        mIsDirty = false;

                        if (!string.IsNullOrEmpty(mFileName))
                        {
                            Redline.Core.DoPageSetOpened(this);
                        }
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Dispatches on the lower-cased extension. A .pdf is added to the current set through the
        /// matching AddFiles overload, and false is returned. A .bex replaces the current set:
        /// Close, release an unmodified check-out, make sure the Sets tab is shown, load, then
        /// snapshot the file and announce it. Any other extension shows an error. Returns true only
        /// when a .bex load kept its file name.
        /// </summary>
        public bool Open(string pFileName, ADMSDocument pDMSDocument)
        //--------------------------------------------------------------------------------
        {
            string fileExt = Path.GetExtension(pFileName).ToLower();
            switch (fileExt)
            {
                case ".pdf":
                    if (pDMSDocument == null)
                    {
                        AddFiles(new string[] { pFileName });
                        break;
                    }
                        AddFiles(new List<ADMSDocument>(){pDMSDocument});
                    break;
                case ".bex":
                    Close();

                    mDMSDocument = pDMSDocument;
                    if (mDMSDocument != null && mDMSDocument.CanCheckIn(false))
                    {
                        mDMSDocument.AutomatedReleaseCheckoutNotModified(-1);
                    }

                    try
                    {
                        // Failures while showing the tab are swallowed, so they cannot stop the
                        // load.
                        DockTabPageSet pageSet = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
                        if (pageSet != null && !pageSet.IsShown)
                        {
                            pageSet.ShowTab(Dock.DockSideEnu.Left, true);
                        }
                    }
                    catch { }

                    bool showProgressDialog = OpenFile(pFileName);

                    // Taken after loading; after a cancelled open mFileName is already empty here.
                    mPageSetBEXFileCRCInfo = new FileCRCInfo(mFileName,false);
                    if (!string.IsNullOrEmpty(mFileName))
                    {
                        Redline.Core.DoPageSetOpened(this);
                    }
                    return showProgressDialog;
                default:
                    if (mDMSDocument != null && mDMSDocument.CanCheckIn(false))
                    {
                        mDMSDocument.AutomatedReleaseCheckoutNotModified(-1);
                    }
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.StrErrorNotABEXFile, Path.GetFileName(pFileName));
                    DialogMessage dlg = new DialogMessage(DialogMessage.DialogMessageEnum.Err, sb.ToString());
                    dlg.ShowDialog();
                    break;
            }
            return false;
        }

        public bool Open(string pFileName)
        //--------------------------------------------------------------------------------
        {
            return Open(pFileName, null);
        }

        private bool Open()
        //--------------------------------------------------------------------------------
        {
            return OpenFile(mFileName);
        }

        /// <summary>
        /// Sets mFileName first because the dialog callbacks read it, then runs the modal progress
        /// dialog whose process callback parses the file. A cancel empties mFileName, and the
        /// return value reports exactly that.
        /// </summary>
        private bool OpenFile(string pFileName)
        //--------------------------------------------------------------------------------
        {
            try
            {
                #region Open a file
                mFileName = pFileName;

                mOpenPageSetProgress = new DialogProgress();
                mOpenPageSetProgress.Message=string.Format("{0} {1}...",Resources.StrOpening,Path.GetFileNameWithoutExtension(pFileName));
                mOpenPageSetProgress.Abortable = false;
                mOpenPageSetProgress.ShowCancel = true;
                mOpenPageSetCanceled = false;

                mOpenPageSetProgress.OnProgressProcess += new DialogProgress.ProgressProcess(mOpenPageSetProgress_OpenPageSetThreadProc);
                mOpenPageSetProgress.OnProgressCancel += new DialogProgress.ProgressProcess(mOpenPageSetProgress_OpenPageSetThreadCancelProc);
                mOpenPageSetProgress.OnProgressClose += new DialogProgress.ProgressProcess(mOpenPageSetProgress_OpenPageSetThreadCompleteProc);
                mOpenPageSetProgress.ShowDialog(Redline.Core.ParentControl);
                mOpenPageSetProgress.Dispose();
                mOpenPageSetProgress = null;
                #endregion
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            if (mFileName != "")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// After a successful load the items are built and listeners are told of the update.
        /// </summary>
        private void mOpenPageSetProgress_OpenPageSetThreadCompleteProc(DialogProgress pProgress)
        //--------------------------------------------------------------------------------
        {
            if (mFileName != "")
            {
                DoCheckBusy();

                Redline.Core.DoPageSetUpdate(this);
            }
        }

        private void mOpenPageSetProgress_OpenPageSetThreadCancelProc(DialogProgress pProgress)
        //--------------------------------------------------------------------------------
        {
            mFileName = "";
            mOpenPageSetCanceled = true;
        }

        /// <summary>
        /// Parses the set XML and creates a PageSetDocument for each File entry. Only version 1.0
        /// is read: the value times ten, truncated, must be 10, so 1.05 also qualifies. Other
        /// versions keep the defaults from Close and load nothing. Missing elements fall back to
        /// fixed defaults, not to preferences. Any exception is reported and cancels the dialog.
        /// </summary>
        private void mOpenPageSetProgress_OpenPageSetThreadProc(DialogProgress pProgress)
        //--------------------------------------------------------------------------------
        {
            #region Open Thread
            FileStream fs = null;
            try
            {
                mOpenPageSetProgress.Progress = 0.0f;

                if (!System.IO.File.Exists(mFileName))
                {
                    mOpenPageSetProgress.Cancel();
                }

                fs = new FileStream(mFileName, FileMode.Open, FileAccess.Read, FileShare.Read);

                XmlDocument reader = new XmlDocument();
                // A null XmlResolver stops XmlDocument from resolving external resources, such as
                // a DTD, while loading.
                reader.XmlResolver = null;
                reader.Load(fs);

                XmlNode rootNode = reader.SelectSingleNode("MirilixRevuPageSet");
                if (rootNode == null)
                {
                    mOpenPageSetProgress.Cancel();
                }

                XmlNode versionAttr = rootNode.Attributes.GetNamedItem("Version");
                // Numbers are parsed here and written in SaveAs with the same PDFUtil.NFI format,
                // so saved values read back the same way.
                double pageSetVersion = double.Parse(versionAttr.Value, PDFUtil.NFI);
                int pageSetVersion10 = (int)(pageSetVersion * 10.0);
                switch (pageSetVersion10)
                {
                    case 10:
                        XmlNode pageSortNode = rootNode.SelectSingleNode("PageSort");
                        if (pageSortNode != null)
                        {
                            mPageSortBy = (PageSortBy)int.Parse(pageSortNode.FirstChild.Value, PDFUtil.NFI);
                        }
                        else
                        {
                            mPageSortBy = PageSortBy.PageLabelOnly;
                        }
                        XmlNode pageSortTypeNode = rootNode.SelectSingleNode("PageSortType");
                        if (pageSortTypeNode != null)
                        {
                            mPageSortType = (PageSortType)int.Parse(pageSortTypeNode.FirstChild.Value, PDFUtil.NFI);
                        }
                        else
                        {
                            mPageSortType = PageSortType.AlphaNumericDescending;
                        }
                        XmlNode addendumKeyNode = rootNode.SelectSingleNode("AddendumKey");
                        if (addendumKeyNode != null)
                        {
                            mAddendumKeyText = addendumKeyNode.FirstChild.Value;
                        }
                        else
                        {
                            mAddendumKeyText = string.Empty;
                        }

                        if (string.IsNullOrEmpty(mAddendumKeyText))
                        {
                            mAddendumKey = null;
                        }
                        else
                        {
                            mAddendumKey = new PageSetAddendumKey(mAddendumKeyText);
                        }

                        XmlNode addendumFieldNode = rootNode.SelectSingleNode("AddendumField");
                        if (addendumFieldNode != null)
                        {
                            mAddendumField = (AddendumFieldType)int.Parse(addendumFieldNode.FirstChild.Value, PDFUtil.NFI);
                        }
                        else
                        {
                            mAddendumField = AddendumFieldType.FileName;
                        }

                        // Applies the same rule as Close: only FileNamePageLabel keeps the stored
                        // addendum field.
                        switch (mPageSortBy)
                        {
                            case PageSortBy.PageLabelOnly:
                                mAddendumField = AddendumFieldType.PageLabel;
                                break;
                            case PageSortBy.FileNamePageIndex:
                                mAddendumField = AddendumFieldType.PageLabel;
                                break;
                        }

                        XmlNode previousRevisionActionNode = rootNode.SelectSingleNode("PreviousRevisionAction");
                        if (previousRevisionActionNode != null)
                        {
                            mPreviousRevisionAction = (PreviousRevisionAction)int.Parse(previousRevisionActionNode.FirstChild.Value, PDFUtil.NFI);
                        }
                        else
                        {
                            mPreviousRevisionAction = PreviousRevisionAction.Default;
                        }

                        XmlNode addendumActionNode = rootNode.SelectSingleNode("AddendumAction");
                        if (addendumActionNode != null)
                        {
                            mAddendumAction = (AddendumAction)int.Parse(addendumActionNode.FirstChild.Value, PDFUtil.NFI);
                        }
                        else
                        {
                            mAddendumAction = AddendumAction.Default;
                        }

                        XmlNode useRelativePaths = rootNode.SelectSingleNode("UseRelativePaths");
                        if (useRelativePaths != null)
                        {
                            // Only the value 1 turns relative paths on; SaveAs writes 1 or 0.
                            mUseRelativePaths = int.Parse(useRelativePaths.FirstChild.Value, PDFUtil.NFI) == 1;
                        }
                        else
                        {
                            mUseRelativePaths = false;
                        }
                        XmlNodeList folderList = rootNode.SelectNodes("Folder");
                        if (folderList != null)
                        {
                            foreach (XmlNode folder in folderList)
                            {
                                if (folder != null)
                                {
                                    mFolders.Add(folder.FirstChild.Value);
                                }
                            }
                        }
                        XmlNodeList documentList = rootNode.SelectNodes("File");
                        int count = 0;
                        if (documentList != null)
                        {
                            foreach (XmlNode document in documentList)
                            {
                                if (document != null)
                                {
                                    // Cancellation is checked once per entry, so a cancel takes
                                    // effect between files.
                                    if (mOpenPageSetCanceled)
                                    {
                                        break;
                                    }
                                    mOpenPageSetProgress.Progress = ((float)++count) / ((float)documentList.Count);
                                    string documentName = document.FirstChild.Value;
                                    // Relative entries are resolved against the set's location.
                                    // For a DMS set with a hyperlink mode, a non-absolute URI is
                                    // combined with the set's remote URI, so "../Docs/B.pdf"
                                    // against ".../Sets/A.bex" gives ".../Docs/B.pdf", which is
                                    // then URL-decoded. For a set that is not from a DMS, entries
                                    // are resolved against the set's folder. Paths that fail the
                                    // type check in this condition stay as written.
                                    if (mUseRelativePaths && !Redline.Core.DMSManager.IsProjectWise(documentName))
                                    {
                                        if (mDMSDocument != null)
                                        {
                                            if (mDMSDocument.DMS.HyperlinkMode != DMSHyperlinkModeEnum.None)
                                            {
                                                Uri docUri = new Uri(Redline.Core.DMSManager.GetURI(documentName), UriKind.RelativeOrAbsolute);
                                                if (!docUri.IsAbsoluteUri)
                                                {
                                                    Uri baseUri = new Uri(Redline.Core.DMSManager.GetURI(mDMSDocument.RemoteFilePath));
                                                    Uri relUri = new Uri(documentName, UriKind.Relative);
                                                    Uri absUri = new Uri(baseUri, relUri);
                                                    documentName = WebUtil.BBUrlDecode(absUri.AbsoluteUri);
                                                    // For a set whose remote path passes this check, the
                                                    // DMS factory prefix is put in front of the resolved
                                                    // path.
                                                    if (Redline.Core.DMSManager.IsSharePoint(mDMSDocument.RemoteFilePath))
                                                    {
                                                        documentName = mDMSDocument.DMS.DMSConfig.DMSFactory.Prefix + documentName;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Resolution errors are swallowed, and the entry is
                                            // tried as written.
                                            try
                                            {
                                                string pageSetFileName = System.IO.Path.GetDirectoryName(mFileName);
                                                if (!Redline.Core.DMSManager.IsProjectWise(documentName))
                                                {
                                                    documentName = Win32Util.GetFullPath(pageSetFileName, documentName);
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                    PageSetDocument pageSetDocument = PageSetDocument.Create(this, documentName);
                                    if (pageSetDocument != null)
                                    {
                                        mPageSetDocuments.Add(pageSetDocument);
                                    }
                                    else
                                    {
                                        // A file that cannot be created is reported and skipped,
                                        // and the rest of the set still loads. Literal \r\n
                                        // sequences in the resource text become real line breaks.
                                        string message = string.Format(Resources.StrSetCouldNotFindFile, Redline.Core.DMSManager.GetDisplayFilePath(documentName));
                                        message = message.Replace("\\r\\n", "\r\n");
                                        Redline.Core.DoErrorMessage(message);
                                    }
                                }
                            }
                        }
                            
                        XmlNode batchSearchDataNode = rootNode.SelectSingleNode("BatchSearchData");
                        if (batchSearchDataNode != null)
                        {
                            mBatchSearchData = new BatchSearchData();
                            mBatchSearchData.PageSet = this;
                            mBatchSearchData.Load(batchSearchDataNode);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                mOpenPageSetProgress.Cancel();
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
                // A cancelled open, including one forced by a parse error, ends with Close, so no
                // partial set remains.
                if (mOpenPageSetCanceled)
                {
                    Close();
                }
            }
            #endregion
        }
        #endregion

        #region Save

        /// <summary>
        /// Writes to the current path and DMS document, then checks the set in. A failed check-in
        /// makes Save return false even though the file was written.
        /// </summary>
        public bool Save()
        //--------------------------------------------------------------------------------
        {
            bool result = SaveAs(mFileName, mDMSDocument);
            if (!CheckInPageSetDMS())
            {
                return false;
            }
            return result;
        }

        /// <summary>
        /// Writes the XML to a fresh temp file, then replaces the target by deleting it and moving
        /// the temp file in, so a failure while writing leaves the old file intact. Saving under a
        /// new path (ignoring case) switches mFileName and the DMS document before any entry is
        /// written, so relative paths are computed against the new location. Documents that cannot
        /// be loaded are left out of the file.
        /// </summary>
        public bool SaveAs(string pFileName, ADMSDocument pDMSDocument)
        //--------------------------------------------------------------------------------
        {
            FileStream os = null;
            try
            {
                string pathName = System.IO.Path.GetDirectoryName(pFileName);
                if (!System.IO.Directory.Exists(pathName))
                {
                    System.IO.Directory.CreateDirectory(pathName);
                }

                string tempFile = Path.GetTempFileName();
                os = new FileStream(tempFile, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                XmlTextWriter writer = new XmlTextWriter(os, System.Text.Encoding.UTF8);

                if (!mFileName.Equals(pFileName,StringComparison.OrdinalIgnoreCase))
                {
                    mFileName = pFileName;
                    mDMSDocument = pDMSDocument;
                }
                writer.Formatting = Formatting.Indented;
                writer.Indentation = 2;

                writer.WriteStartDocument();
                writer.WriteStartElement("MirilixRevuPageSet");
                // Always writes version 1.0, the only version the open thread reads.
                writer.WriteAttributeString("Version", (1.0).ToString(PDFUtil.NFI));
                writer.WriteElementString("PageSort", ((int)mPageSortBy).ToString(PDFUtil.NFI));
                writer.WriteElementString("PageSortType", ((int)mPageSortType).ToString(PDFUtil.NFI));
                writer.WriteStartElement("AddendumKey");
                writer.WriteCData(mAddendumKeyText);
                writer.WriteEndElement();

                writer.WriteElementString("AddendumField", ((int)mAddendumField).ToString(PDFUtil.NFI));
                writer.WriteElementString("PreviousRevisionAction", ((int)mPreviousRevisionAction).ToString(PDFUtil.NFI));
                writer.WriteElementString("AddendumAction", ((int)mAddendumAction).ToString(PDFUtil.NFI));
                writer.WriteElementString("UseRelativePaths", ((mUseRelativePaths) ? 1 : 0).ToString(PDFUtil.NFI));
                if (mFolders != null && mFolders.Count>0)
                {
                    foreach (string folder in mFolders)
                    {
                        writer.WriteStartElement("Folder");
                        writer.WriteCData(folder);
                        writer.WriteEndElement();
                    }
                }

                if (mPageSetDocuments != null && mPageSetDocuments.Count > 0)
                {
                    foreach (PageSetDocument pageSetDocument in mPageSetDocuments)
                    {
                        Document doc = pageSetDocument.GetDocument(true);
                        if (doc != null)
                        {
                            writer.WriteStartElement("File");
                            if (doc.DMSDocument != null)
                            {
                                string docPath = doc.DMSDocument.RemoteFilePath;
                                // A DMS document's path is made relative only when the set lives
                                // in the same DMS and that DMS has a hyperlink mode; otherwise its
                                // full remote path is written.
                                if (mUseRelativePaths && mDMSDocument != null && mDMSDocument.DMS == doc.DMSDocument.DMS)
                                {
                                    if (mDMSDocument.DMS.HyperlinkMode != DMSHyperlinkModeEnum.None)
                                    {
                                        Uri fileName = new Uri(Redline.Core.DMSManager.GetURI(mDMSDocument.RemoteFilePath));
                                        Uri rel = fileName.MakeRelativeUri(new Uri(Redline.Core.DMSManager.GetURI(docPath)));
                                        docPath = WebUtil.BBUrlDecode(rel.ToString());
                                    }
                                }
                                writer.WriteCData(docPath);
                            }
                            else
                            {
                                string docPath = pageSetDocument.FileName;
                                // Local documents are made relative only for a set that is not
                                // from a DMS; if that fails, the full path is written.
                                if (mUseRelativePaths && mDMSDocument == null)
                                {
                                    try
                                    {
                                        string pageSetFileName = System.IO.Path.GetDirectoryName(mFileName);
                                        docPath = Win32Util.GetRelativePath(pageSetFileName, docPath);
                                    }
                                    catch
                                    {
                                    }
                                }
                                writer.WriteCData(docPath);
                            }
                            writer.WriteEndElement();
                        }
                    }
                }

                if (mBatchSearchData != null)
                {
                    mBatchSearchData.Save(writer);
                }

                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Close();

                // A read-only target stops the save with a message, and false is returned.
                if (System.IO.File.Exists(pFileName))
                {
                    FileInfo fi = new FileInfo(pFileName);
                    if (fi.IsReadOnly)
                    {
                        Redline.Core.DoErrorMessage(Resources.ErrMsgBEXCouldNotBeSaved + " '" + pFileName + "' " + Resources.MsgIsReadOnly);
                        return false;
                    }
                    System.IO.File.Delete(pFileName);
                }
                System.IO.File.Move(tempFile, pFileName);
                mIsDirty = false;

                if (!string.IsNullOrEmpty(pFileName))
                {
                    Redline.Core.DoPageSetSaved(this);
                }
                return true;
            }
            catch (Exception ex)
            {
                Redline.Core.DoErrorMessage(ex.Message);
                PDFUtil.Report.Err(ex);
                return false;
            }
            finally
            {
                if (os != null)
                {
                    os.Close();
                }
                // Runs even after a failure, so the snapshot always describes the file now at
                // mFileName.
                mPageSetBEXFileCRCInfo = new FileCRCInfo(mFileName,false);
            }
        }

        /// <summary>
        /// A DMS set that can be checked in counts as dirty even without local edits.
        /// </summary>
        public bool IsDirty()
        //--------------------------------------------------------------------------------
        {
            if (mDMSDocument != null && mDMSDocument.CanCheckIn(false))
            {
                return true;
            }
            return mIsDirty;
        }
        #endregion

        public int DocumentCount
        //--------------------------------------------------------------------------------
        {
            get { return mPageSetDocuments.Count; }
        }

        /// <summary>
        /// The setter only stores the value and marks the set dirty; it starts no rebuild.
        /// </summary>
        public PageSetBEXFile.PageSortBy SortBy
        //--------------------------------------------------------------------------------
        {
            get
            {
                return mPageSortBy;
            }
            set
            {
                if (mPageSortBy != value)
                {
                    mPageSortBy = value;
                    mIsDirty = true;
                }
            }
        }


        public PageSetBEXFile.PageSortType SortType
        //--------------------------------------------------------------------------------
        {
            get
            {
                return mPageSortType;
            }
            set
            {
                if (mPageSortType != value)
                {
                    mPageSortType = value;
                    mIsDirty = true;
                }
            }
        }

        /// <summary>
        /// Setting a new text parses it again, and an empty text turns addendum matching off.
        /// </summary>
        public string AddendumKey
        //--------------------------------------------------------------------------------
        {
            get
            {
                return mAddendumKeyText;
            }
            set
            {
                if (mAddendumKeyText != value)
                {
                    mAddendumKeyText = value;
                    if (string.IsNullOrEmpty(mAddendumKeyText))
                    {
                        mAddendumKey = null;
                    }
                    else
                    {
                        mAddendumKey = new PageSetAddendumKey(mAddendumKeyText);
                    }
                    mIsDirty = true;
                }
            }
        }

        /// <summary>
        /// The given value is kept only under FileNamePageLabel; the other sorts store PageLabel.
        /// The set is marked dirty whenever the value differs from the current one, even if
        /// PageLabel is stored again.
        /// </summary>
        public AddendumFieldType AddendumField
        //--------------------------------------------------------------------------------
        {
            get
            {
                return mAddendumField;
            }
            set
            {
                if (mAddendumField != value)
                {
                    switch (mPageSortBy)
                    {
                        case PageSortBy.PageLabelOnly:
                            mAddendumField = AddendumFieldType.PageLabel;
                            break;
                        case PageSortBy.FileNamePageLabel:
                            mAddendumField = value;
                            break;
                        case PageSortBy.FileNamePageIndex:
                            mAddendumField = AddendumFieldType.PageLabel;
                            break;
                    }
                    mIsDirty = true;
                }
            }
        }

        /// <summary>
        /// Default in the set means the preference decides; any other stored value is returned as
        /// it is.
        /// </summary>
        public PageSetBEXFile.PreviousRevisionAction PreviousRevisionActionValue
        //--------------------------------------------------------------------------------
        {
            get
            {
                if (mPreviousRevisionAction == 0)
                {
                    return (PageSetBEXFile.PreviousRevisionAction)PreferenceKeg.PageSetDefaultPreviousRevisionAction;
                }
                return mPreviousRevisionAction;
            }
        }

        /// <summary>
        /// The raw stored value, Default included; this is what SaveAs writes.
        /// </summary>
        public PageSetBEXFile.PreviousRevisionAction PreviousRevisionActionValueWDefualt
        //--------------------------------------------------------------------------------
        {
            get
            {
                return mPreviousRevisionAction;
            }
            set
            {
                if (mPreviousRevisionAction != value)
                {
                    mPreviousRevisionAction = value;
                    mIsDirty = true;
                }
            }
        }

        /// <summary>
        /// Every Stack and Highlight check in this class goes through this property, so a set that
        /// stores Default follows the preference.
        /// </summary>
        public PageSetBEXFile.AddendumAction AddendumActionValue
        //--------------------------------------------------------------------------------
        {
            get
            {
                if (mAddendumAction == 0)
                {
                    return (PageSetBEXFile.AddendumAction)PreferenceKeg.PageSetDefaultAddendumAction;
                }
                return mAddendumAction;
            }
        }

        /// <summary>
        /// The raw stored value, used for saving and editing.
        /// </summary>
        public PageSetBEXFile.AddendumAction AddendumActionValueWDefault
        //--------------------------------------------------------------------------------
        {
            get
            {
                return mAddendumAction;
            }
            set
            {
                if (mAddendumAction != value)
                {
                    mAddendumAction = value;
                    mIsDirty = true;
                }
            }
        }
        #endregion
    }
}
