/*
 * Keeps the list of documents that belong to one collaboration session and draws it as a
 * collapsible section of the session panel, with a sort button and an optional add-file button in
 * its header. A refresh asks the session's web service for the document list, stores it in the
 * session cache and reads it back from there. It then matches the cached entries against the
 * in-memory list by name and ID, sorts the list and starts a background loop that downloads and
 * opens documents. Opening a single document is queued on a chain of tasks so that documents open
 * in request order. Adding files checks each candidate, copies it into a local pending-upload file
 * with a CRC and registers it with the session uploader. The names and page positions of open
 * documents are written to an XML file when the section is closed, and read back by Initialize so
 * the next download pass can reopen them. The document list is read and changed both by background
 * tasks and by UI handlers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Threading.Tasks;
using System.Xml;

using System.IO;
using System.Text;

using DradeZa;
using DradeZa.Dependencies;
using DradeZa.Remote;

using Mirilix.Windows.Tabs.FileManager;
using Mirilix.Windows.Tabs.Studio.Sessions;
using Mirilix.Windows.Tabs.Studio.Utilities;
using Mirilix.Windows.Tabs.Studio.Views.Services;
using Mirilix.Windows.Properties;

using Mirilix.Utilities.GUI.Support;

using Mirilix.Framework.Dialogs;
using Mirilix.Windows.Recents;
using Mirilix.Framework;
using Mirilix.Framework.DMS;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Client;
using Mirilix.Utilities;
using DradeZa.Util;
using Amazon.S3;
using Amazon.S3.Util;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Framework.View;

namespace Mirilix.Windows.Tabs.Studio.Views
{
    using static Mirilix.Framework.Redline;
    using StudioContainer = Mirilix.Windows.Tabs.Studio.Models.StudioContainer;
    using BBDialogResult = Mirilix.Core.Utilities.GUI.BBDialogResult;

    /// <summary>
    /// Stores and displays a list of <see cref="IStudioSessionDocument"/> associated with a given session.
    /// </summary>
    public class SessionDocuments : ASessionPanel, IEnumerable<IStudioSessionDocument>
    {
        #region Contructors

        public SessionDocuments(IStudioSession pSession) : base(pSession)
        {
            // The session is stored in a field of this class that hides the base one.
            // BuildSortButton reads both this field and mSortOrder, so both are set before it is
            // called.
            m_oSession = pSession;
            // The stored preference is an integer; it is cast back to the sort enum that
            // DoSortOrderChange saved.
            mSortOrder = (RecentFileSortType)APreferences.Keg.SessionFileSortOrder;
            mDocumentList = new List<IStudioSessionDocument>();
            mDownloadTask = null;

            BuildSortButton();

            // These two subscriptions are removed only in the parameterless CloseSessionDocument,
            // which therefore has to run before the section is dropped.
            StudioManager.Client.DocumentUpdatedEvent += this.DocumentList_DocumentUpdated;
            StudioManager.Client.SessionLoadedEvent += this.Session_SessionLoaded;
        }

        #endregion

        #region Fields & Properites

        #region Private Fields

        /// <summary>
        /// Hides the base class session field, so code in this class always reads this copy, set
        /// once in the constructor.
        /// </summary>
        private new readonly IStudioSession m_oSession;
        public new IStudioSession Session { get { return m_oSession; } }
        private List<IStudioSessionDocument> mDocumentList;
        private RecentFileSortType mSortOrder;
        /// <summary>
        /// The refresh task currently running or last run. RefreshSessionDocumentListAsInternalTask
        /// reuses it while it is still running, so callers that overlap share one refresh.
        /// </summary>
        private Task<RefreshDocumentsResult> mRefreshDocument;
        /// <summary>
        /// Set only by a refresh, and replaced only once the previous download loop has completed,
        /// so at most one DownloadDocumentsThread is started from here at a time.
        /// </summary>
        private Task mDownloadTask;          // Thread for downloading session documents

        #endregion

        #region Properties

        /// <summary>
        /// Gets the pixel height of the contained Documents
        /// </summary>
        public int HeightOfItems
        {
            // One fixed-height row per document, with no title bar included: for example 5
            // documents give 5 × ROW_HEIGHT pixels.
            get { return mDocumentList.Count * StudioClientUtil.ROW_HEIGHT; }
        }

        /// <summary>
        /// Returns the number of Documents in this Session
        /// </summary>
        public int Count
        {
            get { return mDocumentList.Count; }
        }

        /// <summary>
        /// Gets the total size of all documents in this section.
        /// </summary>
        public long TotalSize
        {
            // Sums each document's Size on every read; an empty list gives 0.
            get { return mDocumentList.Sum(document => document.Size); }
        }

        /// <summary>
        /// Gets the the total file size of all documents in this section as a formatted string.
        /// </summary>
        public string TotalSizeFormattedByteSize
        {
            get { return StudioClientUtil.FormatByteSize(this.TotalSize); }
        }

        /// <summary>
        /// Cleared at the start of DownloadDocumentsThread and set again in its finally block. It
        /// therefore reads true after any finished, cancelled or failed pass, and keeps its default
        /// false before the first pass has run.
        /// </summary>
        public bool MainDownloadThreadFinished;
        #endregion

        #endregion

        #region Overriden Public Methods

        /// <summary>
        /// Initializes the SessionDocuments object's content
        /// </summary>
        /// <param name="pLoadCachedState">True if the object should restore its previously saved state, false if not</param>
        public void Initialize(bool pLoadCachedState)
        {
            // The flag is kept for DownloadDocumentsThread, where it decides whether the first
            // downloadable document is also opened. Initialize should therefore run before the
            // first refresh starts a download pass.
            mLoadCachedState = pLoadCachedState;

            // LoadState fills mSavedDocumentList and mSavedActive from the saved XML, and the next
            // download pass reads them to reopen documents at their saved pages.
            if (pLoadCachedState)
                LoadState();
        }

        #region IEnumerator Methods and Properties

        #region IEnumerable<StudioSessionDocument> Members

        /// <summary>
        /// The loop indexes the list and reads Count on each step instead of using the List
        /// enumerator, so changes made during enumeration do not throw. Items appended meanwhile
        /// are visited, and a removal can shift an item past the cursor.
        /// </summary>
        public IEnumerator<IStudioSessionDocument> GetEnumerator()
        {
            for (int i = 0; i < this.mDocumentList.Count; i++)
                yield return this.mDocumentList[i];
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// The non-generic enumerator walks the list in the same index-based way as the generic
        /// one.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            for (int i = 0; i < this.mDocumentList.Count; i++)
                yield return this.mDocumentList[i];
        }

        #endregion

        #endregion

        /// <summary>
        /// Gets the IStudioSessionDocument object at a given index
        /// </summary>
        /// <param name="index">The index of the session document to retrieve</param>
        /// <returns>The IStudioSessionDocument object at the given index</returns>
        public IStudioSessionDocument this[int pIndex]
        {
            // Indexes the sorted list directly. An index outside 0..Count-1 throws the List's
            // ArgumentOutOfRangeException.
            get { return this.mDocumentList[pIndex]; }
        }
        #endregion

        #region Methods

        #region Public methods

        /// <summary>
        /// Rebuilds the header buttons from scratch, so it can be called again after a sort change
        /// or a permission change without adding duplicates. The sort button is added first, and
        /// Draw places the first button rightmost.
        /// </summary>
        public void BuildSortButton()
        {
            m_oButtons.Clear();

            // The sort button's icon and tooltip show the current order; a sort value other than
            // these two gets no sort button at all.
            switch (mSortOrder)
            {
                case RecentFileSortType.byDate:
                    m_oButtons.Add(new ItemButton(Resources.sort_date_16x16, Resources.StrByDate, this.ShowContextMenuSort));
                    break;
                case RecentFileSortType.byAlpha:
                    m_oButtons.Add(new ItemButton(Resources.sort_alpha_16x16, Resources.StrByAlpha, this.ShowContextMenuSort));
                    break;
            }

            // Adding files is never offered in reader mode. Version 1.0 sessions require host or
            // full control. Version 2.0 sessions also accept the AddDocuments privilege. Any other
            // server version is gated only by the reader check.
            bool canEnqueueDocument = !Revu.Application.Reader;
            if (this.m_oSession.Version == StudioServerVersions.Version1_0)
                canEnqueueDocument &= this.m_oSession.HostOrFullControl;
            else if (this.m_oSession.Version == StudioServerVersions.Version2_0)
                canEnqueueDocument &= this.m_oSession.SessionPermissions.Privileges.AddDocuments || this.m_oSession.HostOrFullControl;

            if (canEnqueueDocument)
                m_oButtons.Add(new ItemButton(Resources.plus_16x16, Resources.StrAddFile, AddFileButtonClicked));
        }


        /// <summary>
        /// Convenience overload for callers that do not need the list of newly added documents.
        /// </summary>
        public void RefreshSessionDocumentList(bool pAlert)
        {
            List<IStudioSessionDocument> lAddedDocuments;
            RefreshSessionDocumentList(pAlert, out lAddedDocuments);
        }

        /// <summary>
        /// Blocks the calling thread until the shared refresh task finishes. It keeps pumping
        /// window messages while it waits, so paint, mouse and other handlers can run before it
        /// returns.
        /// </summary>
        public void RefreshSessionDocumentList(bool pAlert, out List<IStudioSessionDocument> pAddedDocuments)
        {
            var task = RefreshSessionDocumentListAsInternalTask();

            while (!task.IsCompleted)
                Application.DoEvents();

            // The task lambda catches its own exceptions and always returns a result, so reading
            // Result here gets either the filled result or an empty one.
            var internalResult = task.Result;
            pAddedDocuments = internalResult.AddedDocuments;

            // The flash event is published whenever an alert is asked for, whether or not the
            // refresh found any change.
            if (pAlert)
                StudioEventPublisher.Instance.PublishDocumentFlashEvent();
        }

        /// <summary>
        /// Starts a new refresh only when none exists or the last one is past the Running state.
        /// Created, WaitingForActivation, WaitingToRun and Running all sort at or below Running, so
        /// a caller arriving during any of them gets the same task back.
        /// </summary>
        private Task<RefreshDocumentsResult> RefreshSessionDocumentListAsInternalTask()
        {
            if (mRefreshDocument == null || mRefreshDocument.Status > TaskStatus.Running)
            {
                mRefreshDocument = Task.Run(() =>
                {
                    //know when to enable/disabled open+swap button
                    var refreshResult = new RefreshDocumentsResult
                    {
                        AddedDocuments = new List<IStudioSessionDocument>(),
                        HasChanged = false
                    };

                    try
                    {
                        // The web service result is written to the cache, and the list is then
                        // always rebuilt from the cache. When the service returns null (for
                        // example with no connection), the last cached list is used instead.
                        var id = m_oSession.SessionID;
                        var documents = m_oSession.StudioWebService.GetSessionDocumentsNew(id);
                        var emailAddress = StudioContainer.Instance.ResolveCredentialsProvider().Email;

                        // Save session to our local cache if session is successfully retrieved
                        if (documents != null)
                            Session.SessionCacheService.SaveDocuments(emailAddress, id, documents.FileProperties);

                        // Attempt to read session information from cache
                        var fileProps = Session.SessionCacheService.LoadDocuments(emailAddress, id);

                        // If we don't have session in cache, wait until next refresh.
                        if (fileProps == null)
                            return refreshResult;

                        // get the file ids to see if some files were removed
                        var fileIdsToRemove = this.mDocumentList.Select(document => document.DocumentID).Where(id1 => id1 >= 0).ToList();

                        // Documents are matched by name without regard to case. A name match whose
                        // ID differs counts as a new document. For example, when "a.pdf" with ID 5
                        // is in the list and the server now reports "a.pdf" with ID 7, a new entry
                        // with ID 7 is added. ID 5 stays in fileIdsToRemove, so the old entry is
                        // removed below.
                        foreach (var fileProp in fileProps)
                        {
                            var newDocument = FindSessionDocumentByName(fileProp.Name);

                            if (newDocument == null || newDocument.DocumentID != fileProp.DocumentID)
                            {
                                newDocument = new StudioSessionDocument(this, fileProp);
                                mDocumentList.Add(newDocument);
                                refreshResult.AddedDocuments.Add(newDocument);
                                refreshResult.HasChanged = true;
                            }
                            else
                            {
                                // Matched IDs are struck from the removal list, and the existing
                                // object is updated in place, so its open state and drawing state
                                // survive the refresh.
                                fileIdsToRemove.Remove(newDocument.DocumentID);
                                newDocument.Update(fileProp);
                            }
                        }

                        // remove any documents that are not in the list anymore
                        foreach (var session in fileIdsToRemove.Select(FindSessionDocument).Reverse())
                        {
                            // IDs below zero were never put in the removal list, so documents with
                            // such IDs are never removed by this pass even when the server no
                            // longer lists them.
                            this.RemoveDocument(session);
                            refreshResult.HasChanged = true;
                        }

                        // sort the documents
                        mDocumentList.Sort(this.CompareSessionDocuments);

                        //download the files
                        if (!this.m_oSession.TransferCancelToken.IsCancellationRequested)
                            if (mDownloadTask == null || mDownloadTask.IsCompleted)
                                mDownloadTask = Task.Run(this.DownloadDocumentsThread, m_oSession.TransferCancelToken);

                        // The view is invalidated from the task's thread pool thread after every
                        // successful pass, changed or not.
                        m_oSession.SessionView.Invalidate();
                    }
                    catch (Exception err)
                    {
                        PDFUtil.Report.Err(err);
                    }

                    return refreshResult;
                });
            }

            return mRefreshDocument;
        }
        
        /// <summary>
        /// Determines what documents in this list should be opened or closed to prepare for working offline
        /// </summary>
        public void GoOnline()
        {
            // Becomes true when at least one document that was open locally gets its dynamic
            // content downloaded, and then triggers a single document refresh at the end.
            bool hadRemoved = false;
            // Only documents with a server ID above zero are marked for download again.
            foreach (IStudioSessionDocument md in this.Where(md => md.DocumentID > 0))
            {
                md.TransferStatus = StudioRemoteDocument.TransferStatusEnum.DownloadRequired;
            }

            // Load all cached documents from previous download session
            mSavedDocumentList = new Dictionary<string, string>();
            // The saved list is set to an empty dictionary rather than null, so the next download
            // pass takes its saved-state branch. Documents with no saved entry are then only
            // downloaded, not opened, and nothing is activated because mSavedActive is null.
            mSavedActive = null;

            // A synchronous refresh that also publishes the flash alert; it is the refresh that
            // starts the download loop for the documents marked above.
            RefreshSessionDocumentList(true);

            // Reopen all locally-opened documents.
            foreach (IStudioSessionDocument md in this)
            {
                if (md.Document == null)
                    continue;

                var rdoc = md.Document.RemoteDocument as StudioRemoteDocument;
                // Only documents whose remote document still reports Open and that have a positive
                // server ID are reinitialised.
                if (rdoc == null || rdoc.OpenStatus != StudioRemoteDocument.OpenStatusEnum.Open || md.DocumentID <= 0)
                    continue;

                // This document WAS open before Studio opened. Let's open it after initializing. 
                hadRemoved = true;

                // Initialize the document and all associated resources, but don't continue on any failures (i.e. No connection)
                md.DownloadDynamicContent(m_oSession.TransferCancelToken, false);
            }

            if (hadRemoved)
            {
                Core.RefreshDocument();
            }
        }

        public void GoOffline()
        {
            // Takes a snapshot first, so setting TransferStatus inside the loop cannot change the
            // set being walked.
            var docs = this.Where(md => md.TransferStatus != StudioRemoteDocument.TransferStatusEnum.WaitingDownload).ToList();
            // Only documents that pass VerifyDocument are marked WaitingDownload; this check
            // cannot be cancelled because it uses the default token.
            foreach (var md in docs.Where(document => document.VerifyDocument(default(CancellationToken))))
            {
                md.TransferStatus = StudioRemoteDocument.TransferStatusEnum.WaitingDownload;
            }
        }

        /// <summary>
        /// Runs on a pool thread. It repeats passes over a snapshot of the list until a pass starts
        /// no transfer. The loop therefore ends only when Download and DownloadAndOpen move each
        /// document out of DownloadRequired or into Open, or when the session's transfer token is
        /// cancelled.
        /// </summary>
        private void DownloadDocumentsThread()
        {
            this.MainDownloadThreadFinished = false;

            var cancelToken = this.m_oSession.TransferCancelToken;

            try
            {
                bool anyTransferStarted = true;
                int count = 0;

                while (anyTransferStarted && !cancelToken.IsCancellationRequested)
                {
                    anyTransferStarted = false;

                    // Download and open all session documents
                    foreach (IStudioSessionDocument md in mDocumentList.ToList())
                    {
                        // Throwing here leaves the loop through the OperationCanceledException
                        // handler, which closes every document.
                        cancelToken.ThrowIfCancellationRequested();

                        // Documents that do not need a download, or that are already open, do not
                        // count as started transfers; a pass made up only of these ends the loop.
                        if (md.TransferStatus != StudioRemoteDocument.TransferStatusEnum.DownloadRequired ||
                            md.OpenStatus == StudioRemoteDocument.OpenStatusEnum.Open)
                            continue;
                        else if (mSavedDocumentList != null)
                        {
                            string page = null;

                            // The page stays null when the name has no saved entry. ContainsKey
                            // then decides between opening at the saved page and a download only,
                            // so only documents open in the last session are opened again.
                            mSavedDocumentList.TryGetValue(md.Name, out page);

                            if (mSavedDocumentList.ContainsKey(md.Name))
                                md.DownloadAndOpen(cancelToken, page);
                            else
                                md.Download(Core.ParentControl, cancelToken);

                            // Activation is posted to the UI thread with BeginInvoke, so this loop
                            // does not wait for the document to come into view.
                            if (md.Name == mSavedActive)
                            {
                                // Bring this PDF into view after loading, because it was open before.
                                Core.GetInvoker().BeginInvoke(new Action<Document>(Core.ActivateDocument), md.Document);
                            }
                        }
                        else
                        {
                            // Only auto-open the first document in a session
                            if (mLoadCachedState && count++ == 0)
                                md.DownloadAndOpen(cancelToken, null);
                            else
                                md.Download(Core.ParentControl, cancelToken);
                        }

                        anyTransferStarted = true;
                    }
                } // while

                // Clearing the saved state makes every later pass use the default branch, so saved
                // pages are applied at most once.
                mSavedDocumentList = null;
                mSavedActive = null;
            }
            catch (OperationCanceledException) // Transfer was canceled.
            {
                // After cancellation every document in the list is closed, not only the ones this
                // pass touched, and the view is then repainted on the UI thread.
                foreach (var md in mDocumentList)
                {
                    md.Close();
                }
                Core.GetInvoker().Invoke(new Action(m_oSession.SessionView.Invalidate));
            }
            catch (AmazonS3Exception e)
            {
                // S3 reports this error code when the request time differs too much from the
                // server's clock, so the user is told to correct the system clock.
                if (e.ErrorCode == "RequestTimeTooSkewed")
                {
                    Core.DoErrorMessage(Resources.StrYourSystemClockIsNotSetToTheCorrectTime);
                }
                Core.GetInvoker().Invoke(new Action(m_oSession.SessionView.Invalidate));
                PDFUtil.Report.Err(e);
            }
            catch (Exception e)
            {
                Core.GetInvoker().Invoke(new Action(m_oSession.SessionView.Invalidate));
                PDFUtil.Report.Err(e);
            }
            finally
            {
                this.MainDownloadThreadFinished = true;
            }
        }
        #endregion

        #region Document Downloading

        /// <summary>
        /// The ID arrives as text. Null or empty text returns at once, and text that is not an
        /// integer or matches no document does nothing.
        /// </summary>
        public void OpenDocument(string pDocumentID, string pPagePosition = null, string p3DPosition = null,
            bool pFollowing = false)
        {
            if (string.IsNullOrEmpty(pDocumentID)) return;
            var document = FindSessionDocument(pDocumentID);
            if (document != null)
                OpenDocument(document, pPagePosition, p3DPosition, pFollowing);
        }

        public void OpenDocument(IStudioSessionDocument pSessionDocument, string pPagePosition = null, string p3DPosition = null, bool pFollowing = false)
        {
            // Excluded documents are never opened through this method.
            if (pSessionDocument.TransferStatus == StudioRemoteDocument.TransferStatusEnum.Excluded)
                return;

            // Fast path for an open document with no position requested: it only brings the
            // existing document to the front.
            if ((pSessionDocument.OpenStatus == StudioRemoteDocument.OpenStatusEnum.Open) &&
                String.IsNullOrEmpty(pPagePosition) && String.IsNullOrEmpty(p3DPosition) && pSessionDocument.Document != null)
            {
                // The document is already open. We aren't inside a task, so all we need to do is
                // activate the document. 
                Core.ActivateDocument(pSessionDocument.Document);
                return;
            }

            // An open document with a page or 3D position jumps there directly. A closed one is
            // queued unless the session is exiting.
            if (pSessionDocument.OpenStatus == StudioRemoteDocument.OpenStatusEnum.Open)
                pSessionDocument.SetPagePosition(pPagePosition, p3DPosition, pFollowing, true);
            else if (!this.m_oSession.ExitSessionCancelToken.IsCancellationRequested) // Don't queue tasks if we are in the middle of closing
            { 
                // Schedule the task so that documents are downloaded and opened in order.
                lock (mDocumentThreadLock)
                {
                    // The lock guards the chain's tail. The first open starts with the exit token,
                    // and each later one is appended with ContinueWith. Opens therefore run one
                    // after another in request order, and a continuation runs even when the task
                    // before it failed.
                    if (this.mOpenDocumentTask == null)
                        this.mOpenDocumentTask = Task.Run(() => this.InternalOpenDocument(pSessionDocument, pPagePosition, p3DPosition, pFollowing),   this.m_oSession.ExitSessionCancelToken);
                    else
                        this.mOpenDocumentTask = this.mOpenDocumentTask.ContinueWith(t => this.InternalOpenDocument(pSessionDocument, pPagePosition, p3DPosition, pFollowing));
                }
            }
        }

        /// <summary>
        /// Runs inside the open-document chain, possibly long after it was queued, so it checks the
        /// document's state again before doing any work.
        /// </summary>
        private void InternalOpenDocument(IStudioSessionDocument pSessionDocument, string pPagePosition, string p3DPosition, bool pFollowing)
        {
            // The continuations were queued without the exit token, so this check is what stops
            // them once the session begins to close.
            if (this.m_oSession.ExitSessionCancelToken.IsCancellationRequested) // Don't queue tasks if we are in the middle of closing
                return;

            try
            {
                if (pSessionDocument == null)
                    return;

                if (pSessionDocument.TransferStatus == StudioRemoteDocument.TransferStatusEnum.Excluded)
                    return;

                if (pSessionDocument.OpenStatus == StudioRemoteDocument.OpenStatusEnum.Open)
                    return;

                // DownloadAndOpen reports success with its result. The follow-up UI calls use the
                // blocking Invoke, so the next queued open starts only after this one has been
                // activated.
                if (pSessionDocument.DownloadAndOpen(this.m_oSession.ExitSessionCancelToken, null))
                {
                    // Activate the PDF in topview after it is open. Also, go to the specified page.
                    if (!string.IsNullOrEmpty(pPagePosition))
                        Core.GetInvoker().Invoke(new Action<string, string, bool, bool>(pSessionDocument.SetPagePosition), pPagePosition, p3DPosition, pFollowing, true);
                    else
                        Core.GetInvoker().Invoke(new Action<Document>(Core.ActivateDocument), pSessionDocument.Document);
                }
            }
            catch (AmazonS3Exception e)
            {
                if (e.ErrorCode == "RequestTimeTooSkewed")
                {
                    Core.DoErrorMessage(Resources.StrYourSystemClockIsNotSetToTheCorrectTime);
                }
                Core.GetInvoker().Invoke(new Action(m_oSession.SessionView.Invalidate));
                PDFUtil.Report.Err(e);
            }
            catch (Exception e)
            {
                Core.GetInvoker().Invoke(new Action(m_oSession.SessionView.Invalidate));
                PDFUtil.Report.Err(e);
            }          
        }

        #endregion

        /// <summary>
        /// Sort key for List.Sort. The date order is ascending, oldest upload first. Alphabetical
        /// order, and any other sort value, uses the natural file name comparison.
        /// </summary>
        private int CompareSessionDocuments(IStudioSessionDocument x, IStudioSessionDocument y)
        {
            switch (mSortOrder)
            {
                case RecentFileSortType.byDate:
                    return x.UploadDate.CompareTo(y.UploadDate);
                default:
                    return FileSort.CompareNatural(x.FileName, y.FileName);
            }
        }

        #region Enumerate and Manage Session Documents

        /// <summary>
        /// Returns the IStudioSessionDocument with the given id
        /// </summary>
        /// <param name="pId">The id to search for. This is the current document id sent from the server.</param>
        public IStudioSessionDocument FindSessionDocument(string pID)
        {
            // Text that does not parse as an integer returns null instead of searching for the -1
            // default.
            int id = -1;
            if (int.TryParse(pID, out id))
                return this.FindSessionDocument(id);
            return null;
        }

        /// <summary>
        /// Returns the IStudioSessionDocument with the given id
        /// </summary>
        /// <param name="pId">The id to search for. This is the current document id sent from the server.</param>
        public IStudioSessionDocument FindSessionDocument(int pID)
        {
            // Returns the first document with that ID, or null when none matches.
            return this.mDocumentList.FirstOrDefault(md => md.DocumentID == pID);
        }

        /// <summary>
        /// Returns an IStudioSessionDocument with the given ID. If no IStudioSessionDocument is found, this method will try resyncing, and check again.
        /// </summary>
        /// <param name="pID">The ID of the IStudioSessionDocument to search for. This ID should be the ID recieved via the server.
        /// Note: This method will likely not work if retrieving an IStudioSessionDocument whose transfer is still pending. In that case,
        /// the documents downloaded ID could be a random Guid, which is impossible to locate</param>
        /// <returns>An IStudioSessionDocument with the given ID, or null</returns>
        public IStudioSessionDocument FindSessionDocumentWait(int pID)
        {
            // The variable holds a document despite its name; a hit returns at once without any
            // refresh.
            IStudioSessionDocument id = FindSessionDocument(pID);
            if (id != null)
                return id;
            #region Sync Documents if neccessary

            // A refresh is run only when the list is empty. A non-empty list that lacks the ID is
            // not refreshed, so the second lookup finds the same result as the first.
            if (mDocumentList.Count == 0)
                RefreshSessionDocumentList(false);

            #endregion
            return FindSessionDocument(pID);
        }

        /// <summary>
        /// Returns the IStudioSessionDocument with the given Document.
        /// </summary>
        /// <param name="pDocument">The Document to search for. This document should be being edited in Revu.</param>
        public IStudioSessionDocument FindSessionDocument(Document pDocument)
        {
            // Matches the document object that each session entry holds, so a closed entry whose
            // Document is null matches a null argument.
            return this.mDocumentList.FirstOrDefault(md => md.Document == pDocument);
        }

        /// <summary>
        /// Returns the IStudioSessionDocument with the given SourcePath path.
        /// </summary>
        /// <param name="SourcePath">The path to search for. This path is the path on a user's local drive.</param>
        public IStudioSessionDocument FindSessionDocumentBySourcePath(string pSourcePath)
        {
            // Paths are compared without regard to case, as Windows file paths are.
            return this.mDocumentList.FirstOrDefault(document => string.Equals(document.SourcePath, pSourcePath, StringComparison.OrdinalIgnoreCase));
        }

        internal IStudioSessionDocument FindSessionDocumentByName(string pName)
        {
            // Used by refresh matching, so two names that differ only in case count as the same
            // session document.
            return this.mDocumentList.FirstOrDefault(document => string.Equals(document.Name, pName, StringComparison.OrdinalIgnoreCase));
        }

        #endregion

        #region Drawing Logic

        /// <summary>
        /// Draws the Session Documents to a given forms value
        /// </summary>
        /// <param name="g">The Graphics object to use in drawing. This is the SessionPanel's Graphics</param>
        /// <param name="parent">The SessionPanel in which the current object is being displayed</param>
        /// <param name="offset">The offset of the SessionPanel</param>
        /// <param name="drawRect">The Rectangle of the SessionPanel on which to draw.</param>
        /// <returns>The ending offset of the rendered area in pixels.</returns>
        public int Draw(Graphics pGraphics, StudioPanel pParent, int pOffset, Rectangle pDrawRect, int pDocumentsScrollOffset, int pDocumentsScrollBarWidth)
        {
            // The caller's transform is saved so that the finally block can undo the scroll
            // translation and the clip applied below.
            Matrix tmp = pGraphics.Transform;
            try
            {
                {
                    base.TitleRect = new Rectangle(0, pOffset, pDrawRect.Width, StudioClientUtil.TITLE_HEIGHT);


                    // Header text width is the full width minus one BUTTON_H_OFFSET for each
                    // button after the first; with no buttons, Math.Max keeps the deduction at
                    // zero. For example, a width of 300, two buttons and an offset of 20 give 280.
                    int buttonWidth = (pDrawRect.Width - Math.Max(0,(m_oButtons.Count - 1)) * ItemButton.BUTTON_H_OFFSET);
                    Rectangle headerRect = new Rectangle(0, pOffset, buttonWidth, StudioClientUtil.TITLE_HEIGHT);

                    //header bar.
                    if (pDrawRect.IntersectsWith(TitleRect))
                    {
                        DrawingUtil.DrawCollapsibleHeader(pGraphics, pParent.FontBold, Resources.StrDocuments, TitleRect, headerRect, false, !m_bOpen, this.Flash);

                        // separator line
                        pGraphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushSlider, TitleRect.X, TitleRect.Y, TitleRect.Width, 2);

                        // Buttons are laid out right to left: the first is placed one offset in
                        // from the right edge (less a scaled 4-pixel margin), the second two
                        // offsets in, and so on. Each is centred vertically in the title bar.
                        int offsetForButton = 1;
                        foreach (ItemButton bt in m_oButtons)
                        {
                            bt.Draw(pGraphics, new Point(pDrawRect.Width - ItemButton.BUTTON_H_OFFSET * offsetForButton++ - FormsUtil.ScaleUIHiRes(4),
                                                         pOffset + (StudioClientUtil.TITLE_HEIGHT - bt.Height) / 2));
                        }
                    }

                    // documents
                    if (m_bOpen)
                    {
                        // Rows are clipped to the area below the title, so rows scrolled upward
                        // cannot paint over the header.
                        pGraphics.SetClip(new Rectangle(0, TitleRect.Bottom, TitleRect.Width, Height - TitleRect.Height));
                        // Translate the graphics according to the current scrollbar position.
                        pGraphics.TranslateTransform(0f, -pDocumentsScrollOffset);
                        //update the drawing rect
                        pDrawRect = new Rectangle(pDrawRect.X, pOffset + pDocumentsScrollOffset, pDrawRect.Width - pDocumentsScrollBarWidth, m_iOpenHeight);

                        // Start session documents directly under the title for starters.
                        int sessionDocumentOffset = pOffset + StudioClientUtil.TITLE_HEIGHT;

                        foreach (IStudioSessionDocument md in this.mDocumentList.ToList())
                        {
                            // Each row returns the height it used, and that height sets where the
                            // next row starts.
                            sessionDocumentOffset += md.Draw(pGraphics, pParent.Font, pParent.FontBold, sessionDocumentOffset, StudioClientUtil.ROW_HEIGHT, pDrawRect);
                        }
                    }
                    else
                    {
                        foreach (IStudioSessionDocument md in this.mDocumentList.ToList())
                        {
                            // When the section is collapsed, each document is still told that it
                            // was not drawn.
                            md.NoDraw();
                        }
                    }
                }
            }
            catch { } // Temp fix for threading issues
            finally
            {
                pGraphics.ResetClip();
                pGraphics.Transform = tmp;
            }

            // The section's Height is returned, not the offset reached by the last row.
            return Height;
        }
       
        #endregion

        #region Navigation Logic

        internal void CheckMouseUp(StudioPanel parent, MouseEventArgs e, int scrollOffset)
        {
            Console.WriteLine("Session Documents Mouse Up");

            // Clicks outside this section's vertical range are ignored.
            if (!OverMouseSection(e.Y))
                return;

            // Test header buttons
            for (var i = 0; i < m_oButtons.Count; i++)
            {
                // Header buttons are tested first; a button that handles the click consumes it.
                if (m_oButtons[i].CheckMouseUp(parent, e, 0)) 
                    return;
            }

            Point p = e.Location;
            if (TitleRect.Contains(p))
            {
                switch (e.Button)
                {
                    // A left click on the title toggles the section. A right click on the title is
                    // swallowed, and other buttons fall through to the rows below.
                    case MouseButtons.Left: // Expand or collapse this section
                        m_bOpen = !m_bOpen;
                        parent.Invalidate();
                        return;
                    case MouseButtons.Right:
                        return;
                }
            }

            // Rows take clicks only while the section is expanded; the first row that handles the
            // click ends the search.
            if (mDocumentList != null && m_bOpen)
            {
                // If the user has right-clicked a document or plus symbol, display the context menu for the current session document.
                foreach (IStudioSessionDocument md in mDocumentList)
                {
                    if (md.CheckMouseUp(parent, e, scrollOffset))
                    {
                        parent.Invalidate();
                        return;
                    }
                }
            }
        }


        internal void CheckMouseMove(StudioPanel parent, MouseEventArgs e, int scrollOffset)
        {
            // Hover tracking pauses while the sort menu is open, so the header's highlight stays
            // as it was.
            if (m_oContextMenu != null)
                return;

            bool needsRefresh = false;

            Point p = e.Location;
            if (!OverMouseSection(e.Y))
            {
                // Outside the section, the point is moved far off every rectangle, so the title
                // and the buttons drop their hover state. The rows below are still tested with the
                // real mouse location.
                p = new Point(-10, int.MinValue);
            }

            bool selected = TitleRect.Contains(p);
            if (selected != m_bSelected)
            {
                // The parent is cast to IItemPreviewContainer and told about the change only when
                // the title's selection flips.
                m_bSelected = selected;
                needsRefresh = true;
                ((IItemPreviewContainer)parent).SelectionChanged(this, m_bSelected);
            }

            // check buttons (plus)
            foreach (ItemButton bt in m_oButtons)
            {
                if (bt.CheckOverChanged(parent, p))
                    needsRefresh = true;
            }

            if (mDocumentList != null && m_bOpen)
            {

                foreach (IStudioSessionDocument md in mDocumentList)
                {
                    if (md.CheckMouseOverChanged(parent, e.Location, scrollOffset))
                        needsRefresh = true;
                }
            }

            if (needsRefresh)
                parent.Invalidate();
        }



        internal bool OverTitleResize(Point p)
        {
            // True when the pointer is within 3 pixels above or below the title's top edge.
            return (Math.Abs(p.Y - TitleRect.Top) < 4);
        }

        internal void ShowToolTip(StudioPanel parent, EventArgs e, Point location, int scrollOffset)
        {
            if (!OverMouseSection(location.Y))
                return;

            var r = base.TitleRect;
            // Button tooltips are anchored at the right end of the title's top edge.
            Point newLoc = new Point(r.Width, r.Top);
            bool tipShown = false;

            foreach (var bt in m_oButtons)
            {
                // The OR collects whether any button showed a tip, and the rows are told so
                // through their last argument.
                tipShown |= bt.ShowToolTip(parent, location, newLoc);
            }

            if (m_bOpen  && mDocumentList != null)
            {
                foreach (var md in mDocumentList)
                {
                    md.ShowToolTip(parent, location, scrollOffset, tipShown);
                }
            }
        }

        #endregion

        #region Button Event Handlers

        private void AddFileButtonClicked(object sender, MouseEventArgs e, int scrollOffset)
        {
            // Without a path and without replace, the dialogs open at the saved directory and
            // allow several files to be chosen.
            this.AddFileToSession(null, false);
        }

        public bool AddFileToSession(string pFilePath, bool pReplace)
        {
            List<ADMSDocument> lAdmsDocuments;
            // The document management dialog returns OK when documents were chosen there and Retry
            // when the user asks for the local file dialog instead; any other result ends the
            // method.
            var lSelectedFile = Core.DMSManager.OpenFilesDialog(null, false, true, false, true, DMSFileFilterType.All, out lAdmsDocuments);

            string replacedFileName = null;
            bool result = false;

            switch (lSelectedFile)
            {
                case DialogResult.OK: // They selected DMS documents.
                    if (pReplace)
                    {
                        // Replacing deletes the document found by its source path first, and adds
                        // the new files only if that deletion succeeds. The old name is kept for
                        // the chat record.
                        var docToReplace = this.FindSessionDocumentBySourcePath(pFilePath);
                        replacedFileName = docToReplace.FileName; 
                        if (docToReplace.Delete(false, true))
                        {
                            result = AddFiles(lAdmsDocuments);
                        }
                    }
                    else
                        result = AddFiles(lAdmsDocuments);

                    break;
                case DialogResult.Retry: // They clicked open file button.

                    var fileDialog = new OpenFileDialog
                                     {
                                         Title = Resources.StrAddFilesToSession,
                                         DefaultExt = ".pdf",
                                         Filter = Resources.StrFilterPDF
                                     };


                    // The dialog starts in the folder of the given path when that folder exists,
                    // and otherwise in the last directory saved in the preferences.
                    if (!string.IsNullOrEmpty(pFilePath) && Directory.Exists(Path.GetDirectoryName(pFilePath)))
                        fileDialog.InitialDirectory = Path.GetDirectoryName(pFilePath);
                    else
                        fileDialog.InitialDirectory = APreferences.Keg.InitialOpenDirectory;

                    if (!string.IsNullOrEmpty(pFilePath) && File.Exists(pFilePath))
                        fileDialog.FileName = Path.GetFileName(pFilePath);

                    // Several files can be chosen only when adding; a replacement takes exactly
                    // one file.
                    fileDialog.Multiselect = !pReplace;
                    if (fileDialog.ShowDialog(Core.DMSManager.ParentForm) == DialogResult.OK)
                    {
                        if (pReplace)
                        {
                            var docToReplace = this.FindSessionDocumentBySourcePath(pFilePath);
                            replacedFileName = docToReplace.FileName; 
                            if (docToReplace.Delete(false, true))
                            {
                                result = AddFiles(fileDialog.FileNames);
                            }
                        }
                        else
                            result = AddFiles(fileDialog.FileNames);

                        // The folder of the chosen file is remembered as the starting directory
                        // for the next dialog.
                        APreferences.Keg.InitialOpenDirectory = Path.GetDirectoryName(fileDialog.FileName);
                    }
                    else
                    {
                        return false;
                    }

                    break;
                default:
                    return false; //no documents were chosen so can skip the part below
            }

            // Nothing was queued, so no refresh or chat record follows.
            if (!result)
                return false;

            List<IStudioSessionDocument> list;
            // The refresh returns only the entries created in this pass, and each of them gets a
            // chat record. A replacement's record names both the old and the new file.
            this.RefreshSessionDocumentList(false, out list);
            foreach (var studioSessionDocument in list)
            {
                if (pReplace)
                {
                    if (!string.IsNullOrEmpty(replacedFileName))
                        StudioManager.Client.ChatDocument(
                        string.Format(Resources.StrStudioRecordReplacedDocument, replacedFileName, studioSessionDocument.FileName), studioSessionDocument.DocumentID.ToString());
                }
                else
                    StudioManager.Client.ChatDocument(
                        string.Format(Resources.StrStudioRecordAddedDocument, studioSessionDocument.FileName), studioSessionDocument.DocumentID.ToString());

            }
            // then to refresh
            StudioManager.Client.RefreshDocuments();

            return result;
        }

        private static bool CanEditFile(Document pDoc)
        {
            // A document counts as editable when its security flags allow commenting.
            return pDoc.DocSecurityFlags.CanComment;
        }

        public bool AddDocument(Document pDocument)
        {

            bool result = false;

            // A document that came from document management is added through its DMS record, and
            // any other document through its local file name.
            if (pDocument.DMSDocument != null)
            {
                var files = new List<ADMSDocument>();
                files.Add(pDocument.DMSDocument as ADMSDocument);
                result = AddFiles(files);
            }
            else
            {
                result = AddFiles(pDocument.LocalFileName);
            }

            // The refresh and the chat records run even when nothing was queued; the added list
            // then holds only what the refresh itself found.
            List<IStudioSessionDocument> list;
            this.RefreshSessionDocumentList(false, out list);
            foreach (var studioSessionDocument in list)
            {
                StudioManager.Client.ChatDocument(
                    string.Format(Resources.StrStudioRecordAddedDocument, studioSessionDocument.FileName), studioSessionDocument.DocumentID.ToString());
            }

            return result;

        }

        private bool AddFiles(params string[] pFiles)
        {
            // check how many documents will be added
            if ((pFiles.Length + mDocumentList.Count) > StudioClientUtil.FILE_COUNT_LIMIT)
            {
                Core.DoErrorMessage(string.Format(Resources.ErrStrSessionFileLimitReached, StudioClientUtil.FILE_COUNT_LIMIT));
                return false;
            }

            // A separate Documents collection opens the files only for checking. Files that are
            // locked are opened anyway, and password prompts go to the shared handler. The finally
            // block unhooks the handler and closes this collection.
            var docs = new Documents();
            docs.OnFileLockedContinue += file => BBDialogResult.Yes;
            docs.OnPromptPassword += Core.DocumentsOnPromptPassword;

            try
            {
                var willUpload = new List<Document>();

                foreach (var pFile in pFiles)
                {
                    try
                    {
                        var alreadyInList = false;
                        var fileName = Path.GetFileName(pFile);

                        // Note: we need to do a more thorough check since we can have a DMS document and a local document with the same
                        // name.
                        foreach (var studioSessionDocument in this.mDocumentList)
                        {
                            // The assignment inside the condition keeps the last comparison, so
                            // the flag is true exactly when the loop stopped on a name match.
                            if (alreadyInList = String.Equals(studioSessionDocument.Name, fileName, StringComparison.OrdinalIgnoreCase))
                                break;
                        }

                        if (alreadyInList)
                        {
                            Core.DoErrorMessage(string.Format(Resources.StrFileAlreadyExistsCanNotAdd, fileName));
                            continue;
                        }

                        Documents.DocumentOpenResultEnu openResult = default(Documents.DocumentOpenResultEnu);
                        // A file already open in the application is reused. Otherwise it is opened
                        // here, and a failed open skips the file without a message from this code.
                        var document = Core.Documents[pFile];

                        if (document == null)
                        {
                            document = docs.Open(pFile, out openResult);

                            if (openResult != Documents.DocumentOpenResultEnu.Success)
                                continue;
                        }

                        // check to make sure the file isn't too large
                        var fileInfo = new FileInfo(pFile);
                        var fileSize = fileInfo.Length;
                        // The size is read from the file on disk; a file over the limit is refused
                        // with its size and the limit formatted for display.
                        if (fileSize > StudioClientUtil.FILE_SIZE_LIMIT)
                        {
                            var formattedFileSize = StudioClientUtil.FormatByteSize(fileSize);
                            var formattedLimit = StudioClientUtil.FormatByteSize(StudioClientUtil.FILE_SIZE_LIMIT);
                            Core.DoErrorMessage(string.Format(Resources.ErrStudioFileLimitExceeded, Path.GetFileName(document.FileName), formattedFileSize, formattedLimit));
                            continue;
                        }

                        // A file that cannot be commented on only gets a warning and is still
                        // added.
                        if (document.SecurityEnabled && !CanEditFile(document))
                        {
                            Core.DoWarningMessage(String.Format(Resources.StrCanNotMarkupFile, Path.GetFileName(document.FileName)));
                        }

                        if (document.IsPackage)
                        {
                            Core.DoErrorMessage(Resources.StrCanNotAddPackageToSession);
                            continue;
                        }

                        // A document whose catalogue names a PDF/A archive format is refused.
                        if (!String.IsNullOrEmpty(document.DocCatalog.PDFArchiveFormat))
                        {
                            Core.DoErrorMessage(String.Format(Resources.StrCannotAddThePDFADocumentXToASession, document.FileName));
                            continue;
                        }

                        willUpload.Add(document);
                    }
                    catch (PDFFileFormateException e)
                    {
                        PDFUtil.Report.Err(e);
                        // A file format error skips that file; the other files are still checked.
                        Core.DoErrorMessage(e.Message);
                    }
                }

                //calling upload function
                EnqueueDocumentsForUpload(willUpload);

                // True when at least one file was queued. Files the user cancels in the copy
                // dialog still count here.
                return willUpload.Count > 0;
            }
            finally
            {
                docs.OnPromptPassword -= Core.DocumentsOnPromptPassword;
                docs.CloseAll(false, false);
            }
        }

        /// <summary>
        /// method that will enqueue a document to be uploaded
        /// </summary>
        /// <param name="document">document</param>
        public void EnqueueDocumentsForUpload(IEnumerable<Document> pDocumentList)
        {  
            // Each document is read fully into memory under a cancellable progress dialog,
            // checksummed, written to a local storage file, and registered with the uploader as a
            // pending document.
            foreach (var document in pDocumentList)
            {
                string fullPath = document.LocalFileName;
                string fileName = Path.GetFileName(document.LocalFileName);

                // prompt for a cancel dialog if opening the document takes a while
                bool cancelled = false;
                var memoryStream = new MemoryStream();

                // The file length is cast to int and used only as the progress denominator.
                int fileSize = (int)new FileInfo(fullPath).Length;
                var progressDialog = new DialogProgress();
                progressDialog.Abortable = true;
                progressDialog.Message = Resources.StrOpeningDocumentDot3X;
                progressDialog.OnProgressCancel += progress2 => cancelled = true;
                // Reads in 4 MB chunks. Progress is the fraction read so far: for a 10 MB file it
                // reads 0.4 after the first chunk and 0.8 after the second.
                progressDialog.OnProgressProcess += progress =>
                {
                    using (var stream =
                           new FileStream(fullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        int totalRead = 0;
                        byte[] buffer = new byte[1024 * 1024 * 4]; // 4 MB
                        int read;
                        while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            totalRead += read;
                            progress.Progress = ((float)totalRead / (float)fileSize);
                            memoryStream.Write(buffer, 0, read);
                        }
                    }
                };

                progressDialog.ShowDialog(Revu.Application.ParentWindow);

                // Cancelling skips only this document; the rest of the list is still processed.
                if (cancelled)
                {
                    continue;
                }

                //seek back to 0 for copy
                memoryStream.Seek(0, SeekOrigin.Begin);

                //crc must be done on stream
                int crc = CRC32.CalculateCRCStream(memoryStream);
                // The CRC reads the stream to its end, so the stream is rewound both before and
                // after computing it.
                memoryStream.Seek(0, SeekOrigin.Begin);

                // Formatted as eight upper-case hex digits with leading zeros, for example 255
                // becomes "000000FF".
                string crcValue = crc.ToString("X8");
                //create local file for storage after
                string localPath = StudioSessionDocument.GetLocalFileName(this.m_oSession.SessionID, Path.GetFileName(fileName));


                //wrap up the stream
                using (var storageStream = new TempFileStream(localPath, crcValue, true, true))
                {
                    // The copied bytes are stored at a local path built from the session ID and
                    // the file name, under the CRC computed above.
                    memoryStream.CopyTo(storageStream);
                }

                FileProperty prop = new FileProperty
                {
                    CRC = crcValue,
                    DocumentID = this.m_oSession.SessionUploader.GetNewPendingID(),
                    Location = localPath,
                    Name = fileName,
                    RSize = 0,
                    Size = fileSize,
                    Source = document.DMSDocument != null ? document.DMSDocument.RemoteFilePath : document.FileName,
                    Uploaded = DateTime.UtcNow.Ticks
                };

                //add to the DB
                this.m_oSession.SessionUploader.AddPendingDocument(prop);

                StudioManager.Client.ChatDocument(string.Format(Resources.StrStudioRecordAddedDocument, prop.Name), prop.DocumentID.ToString());
            }

            //force refresh after the documents have been sent
            RefreshSessionDocumentList(false);
        }
        
        /// <summary>
        /// Names are compared with ==, so here a case difference makes a separate entry. An
        /// existing entry with the same name is returned unchanged, and a new one is appended
        /// without sorting.
        /// </summary>
        public IStudioSessionDocument AddPendingDocument(Mirilix.Studio.Data.ResponseObjects.FileProperty fileProperty)
        {
            var addedDoc = this.mDocumentList.FirstOrDefault(a => a.Name == fileProperty.Name);

            if (addedDoc != null)
                return addedDoc;

            var document = StudioSessionDocument.BuildPendingDocument(this, fileProperty);
            this.mDocumentList.Add(document);
            return document;
        }

        private bool AddFiles(List<ADMSDocument> pDMSDocuments)
        {
            // Same up-front count limit as the file path overload, counting every chosen DMS
            // document.
            if ((pDMSDocuments.Count + mDocumentList.Count) > StudioClientUtil.FILE_COUNT_LIMIT)
            {
                Core.DoErrorMessage(string.Format(Resources.ErrStrSessionFileLimitReached, StudioClientUtil.FILE_COUNT_LIMIT));
                return false;
            }

            // Unlike the file path overload, no handler for locked files is hooked here.
            var docs = new Documents();
            docs.OnPromptPassword += Core.DocumentsOnPromptPassword;

            try
            {
                var willUpload = new List<Document>();

                foreach (var pDMSDocument in pDMSDocuments)
                {
                    try
                    {
                        var alreadyInList = false;
                        var fileName = Path.GetFileName(pDMSDocument.LocalFileName);

                        // NOTE: We need to do a more thorough check since now we can have a local and a DMS document with the 
                        // same name.
                        foreach (var studioSessionDocument in this.mDocumentList)
                        {
                            if (alreadyInList = String.Equals(studioSessionDocument.Name, fileName, StringComparison.OrdinalIgnoreCase))
                                break;
                        }

                        if (alreadyInList)
                        {
                            Core.DoErrorMessage(string.Format(Resources.StrFileAlreadyExistsCanNotAdd, fileName));
                            continue;
                        }

                        // first have to open the file
                        Documents.DocumentOpenResultEnu openResult = default(Documents.DocumentOpenResultEnu);

                        // An already open copy is found by the document's remote path. A new copy
                        // is opened from its local file together with its DMS record.
                        Document document = Core.Documents[pDMSDocument.RemoteFilePath];

                        if (document == null)
                        {
                            document = docs.Open(pDMSDocument.LocalFileName, false, ref openResult, false, pDMSDocument);

                            if (openResult != Documents.DocumentOpenResultEnu.Success)
                                continue;
                        }
                        else
                        {
                            (document.DMSDocument as ADMSDocument).UpdateCheckOut(pDMSDocument);          
                        }

                        // check to make sure the file isn't too large
                        var fileInfo = new FileInfo(pDMSDocument.LocalFileName);
                        // The size limit is checked against the local copy of the DMS file.
                        var fileSize = fileInfo.Length;
                        if (fileSize > StudioClientUtil.FILE_SIZE_LIMIT)
                        {
                            var formattedFileSize = StudioClientUtil.FormatByteSize(fileSize);
                            var formattedLimit = StudioClientUtil.FormatByteSize(StudioClientUtil.FILE_SIZE_LIMIT);
                            Core.DoErrorMessage(string.Format(Resources.ErrStudioFileLimitExceeded, Path.GetFileName(document.FileName), formattedFileSize, formattedLimit));
                            continue;
                        }

                        if (document.SecurityEnabled && !CanEditFile(document))
                        {
                            var msg = new StringBuilder();
                            msg.AppendFormat(Resources.StrCanNotMarkupFile, Path.GetFileName(document.FileName));
                            Core.DoWarningMessage(msg.ToString());
                        }

                        if (document.IsPackage)
                        {
                            Core.DoErrorMessage(Resources.StrCanNotAddPackageToSession);
                            continue;
                        }

                        if (!String.IsNullOrEmpty(document.DocCatalog.PDFArchiveFormat))
                        {
                            Core.DoErrorMessage(String.Format(Resources.StrCannotAddThePDFADocumentXToASession, document.FileName));
                            continue;
                        }

                        willUpload.Add(document);
                    }
                    catch (PDFFileFormateException e)
                    {
                        PDFUtil.Report.Err(e);
                        Core.DoErrorMessage(e.Message);
                    }
                }

                EnqueueDocumentsForUpload(willUpload);
                return willUpload.Count > 0;
            }
            finally
            {
                docs.OnPromptPassword -= Core.DocumentsOnPromptPassword;
                docs.CloseAll(false, false);
            }
        }

        public bool Contains(IStudioSessionDocument pSessionDocument)
        {
            // Tests membership with the List's Contains method.
            return this.mDocumentList.Contains(pSessionDocument);
        }
        #endregion

        #region Load and Save Session State

        /// <summary>
        /// The state of the session that determines which documents the user wanted to open and which page the user was on
        /// when he wanted to leave the session.
        /// </summary>
        private struct SessionPersistentState
        {
            /// <summary>
            /// "name?position" of the document that was active, or null when the active document
            /// was not from this session.
            /// </summary>
            public string Active;
            /// <summary>
            /// One "name?position" entry for each session document that had an open view with a
            /// page position.
            /// </summary>
            public List<string> Document;
        }

        /// <summary>
        /// Get the state of the session in order to retrieve what documents are open and what page the user is on.
        /// </summary>
        /// <returns>A struct that contains a list of the documents that are open and a string for the active document</returns>
        private SessionPersistentState GetSessionState()
        {
            // The page position is turned into text by string concatenation, and LoadState later
            // splits each entry at the first '?'.
            var lSessionState = new SessionPersistentState {Document = new List<string>()};

            // Add each document that's open to the session state list.
            var activeDocumentContext = Core.ActiveDocumentContext;
            Document activeDocument = null;
            string activeName = null;


            foreach (var studioSessionDocument in this.mDocumentList)
            {
                // A document counts as open when the core finds a view context for it; a document
                // with no context, or no page position, is left out of the list.
                var documentContext = Core.FindDocumentContext(studioSessionDocument.Document);

                // See if this document is currently open.
                if (documentContext != null)
                {
                    var lPagePosition = documentContext.GetPagePosition();
                    if (lPagePosition != null)
                        lSessionState.Document.Add(studioSessionDocument.Name + "?" + lPagePosition);
                }

                if (activeDocumentContext != null && studioSessionDocument.Document == activeDocumentContext.Document)
                {
                    activeDocument = studioSessionDocument.Document;
                    activeName = studioSessionDocument.Name;
                }
            }

            // Nothing more to record when the active view shows a document outside this session.
            if (activeDocument == null) // The active document isn't from this session
                return lSessionState;

            var activeDocMD = Core.FindDocumentContext(activeDocument);
            if (activeDocMD == null)
                return lSessionState;
            
            // The active entry takes its page position from the active context, not from the
            // context looked up just above.
            DocumentContext.PagePosition activePosition = activeDocumentContext.GetPagePosition();
            if (null != activePosition)
                lSessionState.Active = activeName + "?" + activePosition;

            return lSessionState;
        }

        /// <summary>
        /// The path and file name of the session state file.
        /// </summary>
        private string SessionStateFile
        {
            get
            {
                // One state folder per server URL and session ID under the temp path: the folder
                // the session's documents are cached in. The URL is the server's host name, without
                // a scheme.
                return Path.Combine(Path.GetTempPath(), "Mirilix Software", "Revu", "Studio",
                                    StudioContainer.Instance.ResolveServerProvider().URL, m_oSession.SessionID);
            }
        }

        /// <summary>
        /// Saves the a list of all the session's documents and a reference to the active document as XML data
        /// </summary>
        private void SaveState()
        {
            try
            {
                // Get documents list
                var state = GetSessionState();

                // Make sure the folder exists first.
                var lFileDirectory = SessionStateFile;
                // The folder is created on demand, so the first save of a session does not fail.
                if (!Directory.Exists(lFileDirectory))
                    Directory.CreateDirectory(lFileDirectory);

                // Create info file
                lFileDirectory = Path.Combine(lFileDirectory, "SessionInfo.xml");
                // FileMode.Create truncates an existing file, so each save fully replaces the
                // previous state.
                var lFileStream = new FileStream(lFileDirectory, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);

                // The data gets saved here
                var writer = new XmlTextWriter(lFileStream, Encoding.UTF8) {Formatting = Formatting.Indented, Indentation = 2};

                // Produces, for example, a root Session element with Version "1.0", one Document
                // element per entry such as "a.pdf?3", and an optional Active element.
                writer.WriteStartDocument();
                writer.WriteStartElement("Session");
                writer.WriteAttributeString("Version", "1.0");
                foreach (var document in state.Document)
                    writer.WriteElementString("Document", document);
                if (state.Active != null)
                    writer.WriteElementString("Active", state.Active);
                writer.WriteEndElement();

                writer.WriteEndDocument();

                writer.Close();
                lFileStream.Close();
            }
            catch (Exception e)
            {
                // Failures are reported, not thrown, because this runs while the session is
                // closing.
                PDFUtil.Report.Err(e);
            }
        }

        /// <summary>
        /// Reads the XML from the SaveState method and restores a list of all the session's documents and a reference to the active document.
        /// </summary>
        private void LoadState()
        {
            try
            {
                // The active name is cleared first, so a missing or unreadable file leaves it
                // null.
                mSavedActive = null;

                // Make sure the folder exists first.
                var lFileDirectory = SessionStateFile;
                if (!Directory.Exists(lFileDirectory))
                    Directory.CreateDirectory(lFileDirectory);

                var lInfoFile = Path.Combine(lFileDirectory, "SessionInfo.xml");
                if (File.Exists(lInfoFile))
                {
                    var xmlTextReader = new XmlTextReader(new StreamReader(lInfoFile, Encoding.UTF8));
                    try
                    {
                        // DTDs are rejected and no resolver is set, so loading the file never
                        // fetches external resources.
                        xmlTextReader.WhitespaceHandling = WhitespaceHandling.None;
                        xmlTextReader.DtdProcessing = DtdProcessing.Prohibit;
                        xmlTextReader.XmlResolver = null;

                        var xmlDoc = new XmlDocument();
                        xmlDoc.XmlResolver = null;
                        xmlDoc.Load(xmlTextReader);
                        // Only a root named Session with Version "1.0" is read. Any other file
                        // leaves mSavedDocumentList as it was, so the download pass does not take
                        // its saved-state branch unless it was already set.
                        if (xmlDoc.DocumentElement.Name == "Session" && xmlDoc.DocumentElement.Attributes.GetNamedItem("Version").Value == "1.0")
                        {
                            mSavedDocumentList = new Dictionary<string, string>();

                            var nodeDoc = xmlDoc.DocumentElement.SelectNodes("Document");
                            if (nodeDoc != null)
                            {
                                foreach (XmlNode node in nodeDoc)
                                {
                                    string document = node.FirstChild.Value;
                                    if (!string.IsNullOrEmpty(document))
                                    {
                                        // "a.pdf?3" becomes key "a.pdf" with page "3", and a
                                        // repeated name keeps its last page. An entry without '?'
                                        // throws at parts[1]; the outer catch reports it and keeps
                                        // the entries read before it.
                                        string[] parts = document.Split('?');
                                        mSavedDocumentList[parts[0]] = parts[1];
                                    }
                                }
                            }

                            var nodeActive = xmlDoc.DocumentElement.SelectSingleNode("Active");
                            if (nodeActive != null)
                            {
                                string active = nodeActive.FirstChild.Value;
                                if (!string.IsNullOrEmpty(active))
                                {
                                    string[] parts = active.Split('?');
                                    // Only the active document's name is kept; its page is already
                                    // in the Document entries if it was open.
                                    mSavedActive = parts[0];
                                }
                            }
                        }
                    }
                    finally
                    {
                        xmlTextReader.Close();
                    }
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }
        #endregion

        #region Cleanup

        internal void CloseSessionDocument()
        {
            // State is saved before the documents are closed, because GetSessionState needs their
            // open views.
            SaveState();
            
            // Each document is closed before it is removed from the front of the list, until the
            // list is empty.
            while (mDocumentList.Count > 0)
            {
                var sessionDocument = mDocumentList[0];
                sessionDocument.Close();
                mDocumentList.RemoveAt(0);
            }

            // Removes the subscriptions added in the constructor, so client events no longer reach
            // this instance.
            StudioManager.Client.DocumentUpdatedEvent -= this.DocumentList_DocumentUpdated;
            StudioManager.Client.SessionLoadedEvent -= this.Session_SessionLoaded;
        }

        #endregion

        #region Document Event handling

        private void Session_SessionLoaded(object sender, EventArgs e)
        {
            RefreshSessionDocumentList(false);
        }

        private void DocumentList_DocumentUpdated(object sender, EventArgs e)
        {
            // A document update from the client also publishes the flash alert; a session load
            // refreshes silently.
            RefreshSessionDocumentList(true);
        }

        internal void RemoveDocument(IStudioSessionDocument pSessionDocument)
        {
            var theDocumentToRemove = pSessionDocument;

            // Only the given entry is closed, but every entry with the same ID is then taken out
            // of the list.
            theDocumentToRemove.Close();
            mDocumentList.RemoveAll(b =>
           {
               return b.DocumentID == theDocumentToRemove.DocumentID;
           });
        }

        internal void CloseSessionDocumentPage(Document pDocument)
        {
            // Walks the list backwards. For each entry showing the closed document, the count of
            // open entries is taken after OnDocClose, and when exactly one is open the client is
            // told to close its current document.
            for (int i = mDocumentList.Count - 1; i >= 0; i--)
            {
                var document = mDocumentList[i];
                if (document.Document == pDocument)
                {
                    document.OnDocClose();

                    if (mDocumentList.Count(b => b.OpenStatus == StudioRemoteDocument.OpenStatusEnum.Open) == 1)  //only one opened
                        StudioManager.Client.CloseCurrentDocument();
                }
            }
        }

        internal void CloseSessionDocument(Document pDocument)
        {
            // Only documents with a studio remote document are handled, matched to session entries
            // by server ID.
            var sessionDocument = pDocument.RemoteDocument as StudioRemoteDocument;
            if (sessionDocument == null)
                return;

            for (int i = mDocumentList.Count - 1; i >= 0; i--)
            {
                if (mDocumentList[i].DocumentID == sessionDocument.DocumentID)
                {
                    mDocumentList[i].OnDocClosed();
                }
            }


        }

        internal bool IsSessionDocument(Document pDocument)
        {
            // Membership is decided by file name alone, case-insensitively, unlike
            // DocumentIsPartOfSession, which compares document objects.
            return pDocument != null && this.FindSessionDocumentByName(Path.GetFileName(pDocument.FileName)) != null;
        }
        #endregion
        #region Helper Methods

        internal virtual void ShowContextMenuSort(object sender, MouseEventArgs e, int pScrollOffset)
        {            
            try
            {
                // Opens the menu only when none is showing and at least 250 ms have passed since
                // the last one closed. A click that dismissed the menu therefore does not reopen
                // it at once, and a click while the menu is open hides it.
                if (m_oContextMenu == null && (DateTime.Now - m_oContextMenuClosed).TotalMilliseconds >= 250.0)
                {
                    var menuItems = new List<ToolStripMenuItem>();
                    menuItems.Add(new ToolStripMenuItem(Resources.StrByAlpha, Resources.sort_alpha, this.OnSortOrderAlpha));
                    menuItems.Add(new ToolStripMenuItem(Resources.StrByDate, Resources.sort_date, this.OnSortOrderDate));

                    // The check mark follows the current order: index 0 is alphabetical, index 1
                    // is by date.
                    switch (mSortOrder)
                    {
                        case RecentFileSortType.byDate:
                            menuItems[1].Checked = true;
                            break;
                        case RecentFileSortType.byAlpha:
                            menuItems[0].Checked = true;
                            break;
                    }

                    m_oContextMenu = FormsUtil.BuildContextMenu();
                    m_oContextMenu.Items.AddRange(menuItems.ToArray());

                    ColorUtil.UpdateContextMenu(m_oContextMenu);

                    var c = sender as Control;

                    int vscrollWidth = 0;

                    if (c is RecentFilePanel)
                    {
                        vscrollWidth = (c as RecentFilePanel).VScrollWidth();
                    }

                    m_oContextMenu.Closed += OnContextMenuClosed;
                    // The menu appears 20 pixels in from the control's right edge, less the
                    // scrollbar width when the sender is a recent-file panel, and just below the
                    // title adjusted for scrolling.
                    m_oContextMenu.Show(c, new Point(c.Width - 20 - vscrollWidth, TitleRect.Bottom - pScrollOffset));
                }
                else if (m_oContextMenu != null)
                {
                    m_oContextMenu.Hide();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        private void OnContextMenuClosed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // The close time feeds the 250 ms check in ShowContextMenuSort, and clearing the field
            // lets the next click open a new menu.
            m_oContextMenuClosed = DateTime.Now;
            m_oContextMenu = null;
            if (sender is ToolStripDropDown closedMenu)
                closedMenu.BeginInvoke(new Action(closedMenu.Dispose));
        }

        private void OnSortOrderDate(object sender, EventArgs e)
        {
            DoSortOrderChange(RecentFileSortType.byDate);
        }

        private void OnSortOrderAlpha(object sender, EventArgs e)
        {
            DoSortOrderChange(RecentFileSortType.byAlpha);
        }

        private void DoSortOrderChange(RecentFileSortType pType)
        {
            // The new order is saved to preferences, and the section is expanded so the re-sorted
            // list can be seen.
            mSortOrder = pType;
            APreferences.Keg.SessionFileSortOrder = (int)mSortOrder;
            m_bOpen = true;

            // Rebuilding the buttons swaps the sort icon. The refresh re-sorts the list with the
            // new comparison.
            BuildSortButton();

            this.RefreshSessionDocumentList(false);
            m_oSession.SessionView.Invalidate();
        }

        public void AddSessionDocument(IStudioSessionDocument sessionDocument)
        {
            // Sorting after each insert keeps the list in the current order.
            this.mDocumentList.Add(sessionDocument);
            mDocumentList.Sort(CompareSessionDocuments);
        }

        public bool DocumentIsPartOfSession(Document pDoc)
        {
            // Matches by document object, so a closed entry whose Document is null counts when
            // null is passed in.
            return mDocumentList.Any(md => md.Document == pDoc);
        }

        #endregion Helper Methods

        #region Flash Enabled

        private bool mShowDownloadingImage = false;

        /// <summary>
        /// Gets and sets if the user wants to show a custom image over the session documents.
        /// </summary>
        public bool Flash
        {
            // Draw passes this flag to the collapsible header, which uses it to draw the header
            // highlighted.
            get { return mShowDownloadingImage; }
            set
            {
                mShowDownloadingImage = value;
            }
        }

        #endregion
        /// <summary>
        /// Returned by each refresh. AddedDocuments holds only the entries created in that pass.
        /// HasChanged is set by additions and removals but not by in-place updates.
        /// </summary>
        internal struct RefreshDocumentsResult
        {
            internal List<IStudioSessionDocument> AddedDocuments;
            internal bool HasChanged;
        }

        private bool mLoadCachedState; // True if state should be read from cache for this object, false otherwise.

        private Dictionary<string, string> mSavedDocumentList; // A list of documents and page positions that were open during the last server session, or null.
        private string mSavedActive; // Active document during last session that was loaded from cache, or null.

        /// <summary>
        /// Tail of the chain of queued open operations; each new open continues from it.
        /// </summary>
        private Task mOpenDocumentTask; // Thread for opening the current document
        /// <summary>
        /// Guards reading and replacing the open-document chain's tail.
        /// </summary>
        private readonly object mDocumentThreadLock = new object();

        #endregion

        /// <summary>
        /// Takes a pending document whose upload the server refused out of the list (closing it
        /// first).
        /// </summary>
        public void DeletePendingDocument(IStudioSessionDocument pSessionDocument)
        {
            RemoveDocument(pSessionDocument);
            // Repaints the session view so the removed row disappears.
            m_oSession.SessionView.Invalidate();
        }
    }
}
