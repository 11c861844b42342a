/*
 * Keeps the in-memory list of a studio session's documents in step with the server and drives
 * their download, opening and removal. A refresh fetches the server's document list, saves it to
 * the session cache and rebuilds from the cached copy, adding, updating or removing entries and
 * firing OnDocumentAdd, OnDocumentRemove and SortAction. It then starts a background transfer loop
 * that downloads documents marked DownloadRequired, and overlapping refresh requests share one
 * running refresh task. A per-session XML file holds document names, each with a value after '?',
 * plus the active document; ClearAll writes it and Initialize reads it back so the transfer loop
 * can reopen those documents. Initialize must follow construction, and ClearAll ends the object's
 * use by closing documents and unsubscribing from the client's update event.
 */
using DradeZa;
using DradeZa.Remote;
using DradeZa.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// The list is changed both on callers' threads and inside the refresh and transfer tasks
    /// started with Task.Run.
    /// </summary>
    public class SessionDocuments : IEnumerable<IStudioSessionDocument>
    {
        /// <summary>
        /// Backing list for every session document; Items, Count, the indexer and both enumerators
        /// read it directly, so its order is whatever insertion and SortAction leave.
        /// </summary>
        private List<IStudioSessionDocument> m_files;
        private IStudioSession m_session;
        /// <summary>
        /// Task running ProcessDocumentTransfers; a new transfer loop is started only when this is
        /// null or has completed.
        /// </summary>
        private Task m_taskRefreshDocumentsProgressEstimate;
        /// <summary>
        /// Set by Initialize; when true and no cached name map is present, the transfer loop
        /// downloads and opens the first document it handles instead of only downloading it.
        /// </summary>
        private bool m_loadCachedState;
        /// <summary>
        /// Maps a document name to the text after '?' in a cached Document entry. While non-null,
        /// the transfer loop uses DownloadAndOpen with that value for listed names. GoOnline sets
        /// it to an empty map, so every document then takes the plain Download path; the loop
        /// clears it when it finishes normally.
        /// </summary>
        private Dictionary<string, string> m_mapCachySHA;
        /// <summary>
        /// Shared refresh task, returned to every caller while it is still running so that
        /// overlapping refresh requests do not start a second pass.
        /// </summary>
        private Task<RefreshDocumentsResult> m_taskRefreshDocuments;
        /// <summary>
        /// Name of the cached active document; when the transfer loop downloads a document with
        /// exactly this name it requests activation of it.
        /// </summary>
        private string m_strActive;
        /// <summary>
        /// False while ProcessDocumentTransfers runs and set true on every exit through its finally
        /// block.
        /// </summary>
        public bool MainDownloadThreadFinished;
        /// <summary>
        /// Invoked synchronously on whichever thread adds the document, including the refresh
        /// task's worker thread.
        /// </summary>
        public Action<IStudioSessionDocument> OnDocumentAdd;
        public Action<IStudioSessionDocument> OnDocumentRemove;
        /// <summary>
        /// Called after each refresh pass and after AddSessionDocument so a subscriber can reorder
        /// the list.
        /// </summary>
        public Action SortAction;

        public SessionDocuments(IStudioSession pSession)
        {
            m_session = pSession;
            m_files = new List<IStudioSessionDocument>();
            m_taskRefreshDocumentsProgressEstimate = null;

            // Kept until ClearAll removes it; every server document update triggers a refresh that
            // publishes an alert.
            StudioManager.Client.DocumentUpdatedEvent += client_DocumentUpdatedEvent;
        }

        /// <summary>
        /// The cache is loaded before the refresh because LoadSessionCache fills the name map and
        /// active name that the transfer loop, started at the end of the refresh, reads. The
        /// refresh is not awaited, so this returns before the list is filled.
        /// </summary>
        public void Initialize(bool pLoadCachedState)
        {
            this.m_loadCachedState = pLoadCachedState;
            if (pLoadCachedState)
            {
                LoadSessionCache();
            }
            RefreshSessionDocumentList(false);
        }

        public IStudioSession Session
        {
            get { return m_session; }
        }

        private List<IStudioSessionDocument> Items
        {
            get { return m_files; }
        }

        public int Count
        {
            get { return Items.Count; }
        }

        public string TotalSizeFormattedByteSize
        {
            // Sums Size over all documents; an empty session formats a total of zero.
            get { return StudioClientUtil.FormatByteSize(Items.Sum(dbl => dbl.Size)); }
        }

        public IStudioSessionDocument this[int pIndex]
        {
            get { return Items[pIndex]; }
        }

        /// <summary>
        /// Walks by index and reads Count on each step, so documents added during enumeration are
        /// seen and no exception is thrown if the list changes; a removal shifts later items down
        /// and can cause one to be skipped.
        /// </summary>
        public IEnumerator<IStudioSessionDocument> GetEnumerator()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                yield return Items[i];
            }
        }

        /// <summary>
        /// Same index-based walk as the generic enumerator, with the same behaviour when the list
        /// changes.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                yield return Items[i];
            }
        }

        /// <summary>
        /// Fire-and-forget: the returned task is not awaited, and the alert flag makes the refresh
        /// publish a document flash event when it finishes.
        /// </summary>
        void client_DocumentUpdatedEvent(object sender, EventArgs e)
        {
            RefreshSessionDocumentList(true);
        }

        /// <summary>
        /// Refreshes the list of documents on a separate thread in response to notification from the server
        /// Once refresh is complete, fires an event
        /// </summary>
        /// <param name="pAlert">Set to true if an alert should be triggered or false if it should be suppressed</param>
        public async Task<List<IStudioSessionDocument>> RefreshSessionDocumentList(bool pAlert)
        {
            // Awaits the shared refresh task, so several callers can receive the same result; the
            // alert is published only after that pass ends, including a pass that caught an error
            // and returned an empty list.
            RefreshDocumentsResult refreshResult = await RefreshSessionDocumentList();

            // The list returned is the one filled by RefreshDocumentsAction, which appends each
            // document it newly creates.
            List<IStudioSessionDocument> removedFiles = refreshResult.removedFiles;

            if (pAlert)
            {
                StudioEventPublisher.Instance.PublishDocumentFlashEvent();
            }

            return removedFiles;
        }

        private Task<RefreshDocumentsResult> RefreshSessionDocumentList()
        {
            // TaskStatus values after Running are WaitingForChildrenToComplete, RanToCompletion,
            // Canceled and Faulted. A new pass therefore starts only when no task exists or the
            // last one has got past running; a task still Created, WaitingToRun or Running is
            // returned as is.
            if (m_taskRefreshDocuments == null || m_taskRefreshDocuments.Status > TaskStatus.Running)
            {
                m_taskRefreshDocuments = Task.Run(new Func<RefreshDocumentsResult>(RefreshDocumentsAction));
            }
            return m_taskRefreshDocuments;
        }

        /// <summary>
        /// Runs on a worker thread. The result starts unsuccessful with an empty list, and
        /// refreshSuccessfull becomes true only when at least one document is added or removed, so
        /// a pass that only updates existing documents reports false.
        /// </summary>
        private RefreshDocumentsResult RefreshDocumentsAction()
        {
            var result = new RefreshDocumentsResult()
            {
                removedFiles = new List<IStudioSessionDocument>(),
                refreshSuccessfull = false,
            };

            // Request file manager from server, don't do anything if request fails
            try
            {
                string sessionId = m_session.SessionID;
                var response = m_session.StudioWebService.GetSessionDocumentsNew(sessionId);

                string email = StudioContainer.Instance.ResolveCredentialsProvider().Email;
                if (response != null)
                {
                    // The server response is written to the session cache first and the list is
                    // then always rebuilt from the cache, so a null response falls back to the
                    // last saved list; only a null cache ends the pass with no changes.
                    m_session.SessionCacheService.SaveDocuments(email, sessionId, SessionCacheForms.Convert(response.FileProperties));
                }
                var cachedfileProperties = m_session.SessionCacheService.LoadDocuments(email, sessionId);

                if (cachedfileProperties == null)
                {                    
                    return result;
                }

                // IDs of the documents currently held. Each one matched by the cached list is
                // struck off, and whatever remains afterwards is removed. Negative IDs are left
                // out, so the removal pass never drops those documents.
                List<int> existingFileList = this.Items.Select(dbl => dbl.DocumentID).Where(id => id >= 0).ToList();

                foreach (var documentFromServer in cachedfileProperties)
                {
                    // Matching is by name, ignoring case. A name match with a different ID counts
                    // as another document: for example, a held "Plan.pdf" with ID 7 against a
                    // cached "Plan.pdf" with ID 12 closes and removes the old entry, strikes 7
                    // from the list and builds a new entry with ID 12.
                    IStudioSessionDocument inMemDocument = FindSessionDocumentByName(documentFromServer.Name);
                    if (inMemDocument != null && inMemDocument.DocumentID != documentFromServer.DocumentID)
                    {
                        RemoveFromList(inMemDocument);
                        existingFileList.Remove(inMemDocument.DocumentID);
                        inMemDocument = null;
                    }
                    
                    //add new sessionDocuments to m_files
                    if (inMemDocument == null)
                    {
                        inMemDocument = new StudioSessionDocument(this, documentFromServer);
                        m_files.Add(inMemDocument);
                        if (OnDocumentAdd != null) OnDocumentAdd(inMemDocument);
                        result.removedFiles.Add(inMemDocument);
                        result.refreshSuccessfull = true;
                    }
                    else
                    {
                        existingFileList.Remove(inMemDocument.DocumentID);
                        // Same name and same ID: the held document keeps its identity and is
                        // updated in place from the cached properties.
                        inMemDocument.Update(documentFromServer);
                    }
                }

                // Anything left in existingFileList are local documents only and were in the list last time, but has since been deleted from the server
                // We need to remove it from our list now as well
                foreach (var item in existingFileList.Select(FindSessionDocument).Reverse())
                {
                    RemoveFromList(item);
                    result.refreshSuccessfull = true;
                }

                if (SortAction != null) SortAction();

                // Start downloading of new documents
                // don't start new threads if received refresh events while session is closing or downloading is already in progress.
                if (!m_session.TransferCancelToken.IsCancellationRequested)
                {
                    // A new transfer loop starts only when none has been started or the last one
                    // has completed; otherwise the running loop is left to handle the list.
                    if (m_taskRefreshDocumentsProgressEstimate == null || m_taskRefreshDocumentsProgressEstimate.IsCompleted)
                    {
                        // Passing the token means a cancellation requested before the task starts
                        // keeps ProcessDocumentTransfers from running at all.
                        m_taskRefreshDocumentsProgressEstimate = Task.Run(ProcessDocumentTransfers, m_session.TransferCancelToken);
                    }
                }

                StudioEventPublisher.Instance.RaiseDocumentFlashEvent(); //document refresh has effect on toolbar buttons
            }
            catch (Exception ex)
            {
                // Any failure, including one from the server call or a callback, is reported and
                // the partly built result returned, so no exception reaches callers awaiting the
                // task.
                PDFUtil.Report.Err(ex);
            }
            return result;
        }

        /// <summary>
        /// Marks documents with IDs above zero for download and resets the name map to empty and
        /// the active name to null. The next transfer loop then plain-downloads every document and
        /// activates none. It refreshes with an alert and, once that refresh task ends, reloads
        /// dynamic content for open documents.
        /// </summary>
        public void GoOnline()
        {
            //update status of conversion, completed, or other datachanges that could
            //have happened while offline, but valid sessionDocs only.
            foreach (var sessionDocument in this.Where(d => d.DocumentID > 0))
            {
                sessionDocument.TransferStatus = StudioRemoteDocument.TransferStatusEnum.DownloadRequired;
            }

            m_mapCachySHA = new Dictionary<string, string>();
            m_strActive = null;
            RefreshSessionDocumentList(true).ContinueWith(OnDocumentDownloadsComplete);

            //Start downloading and transfering all documents when coming back online, need to check
            //once refresh is completed, so all id stuff is set on documents.
        }

        /// <summary>
        /// Runs after the refresh task finishes, whatever its outcome, not after the transfer loop.
        /// DownloadDynamicContent is called only for documents whose remote document is Open and
        /// whose ID is above zero, using the session's transfer token.
        /// </summary>
        private void OnDocumentDownloadsComplete(Task pRefreshTask)
        {
            foreach (IStudioSessionDocument sessionDocument in this)
            {
                if (sessionDocument.Document != null)
                {
                    StudioRemoteDocument remote = sessionDocument.Document.RemoteDocument as StudioRemoteDocument;
                    if (remote != null && remote.OpenStatus == StudioRemoteDocument.OpenStatusEnum.Open && sessionDocument.DocumentID > 0)
                    {
                        sessionDocument.DownloadDynamicContent(m_session.TransferCancelToken, false);
                    }
                }
            }
        }

        public void GoOffline()
        {
            // The ToList snapshot comes before the second filter, so VerifyDocument runs per
            // document during the loop and changing a status does not alter what is enumerated;
            // VerifyDocument gets an uncancellable default token.
            foreach (var sessionDocument in this.Where( d => d.TransferStatus != StudioRemoteDocument.TransferStatusEnum.WaitingDownload).ToList().
                                                 Where(d => d.VerifyDocument(default(System.Threading.CancellationToken))))
            {
                sessionDocument.TransferStatus = StudioRemoteDocument.TransferStatusEnum.WaitingDownload;
            }
        }

        /// <summary>
        /// Passes over a snapshot of the list until a pass handles nothing, cancellation is
        /// requested, or no document is DownloadRequired.
        /// </summary>
        private void ProcessDocumentTransfers()
        {
            MainDownloadThreadFinished = false;
            CancellationToken cancellationToken = m_session.TransferCancelToken;
            try
            {
                bool repeat = true;
                int docCount = 0;
                while (repeat && !cancellationToken.IsCancellationRequested &&
                    Items.Any(d => d.TransferStatus == StudioRemoteDocument.TransferStatusEnum.DownloadRequired))
                {
                    // repeat becomes true only when a document is downloaded, so a pass that
                    // handles nothing ends the loop even if some document, such as an already Open
                    // one, is still DownloadRequired.
                    repeat = false;

                    // Moving everything inside of one item in the for statement, is will help to keep the end of downloading manageable - we don't want to try and download an item
                    // that has been removed from the session
                    foreach (IStudioSessionDocument sessionDocument in this.ToList())
                    {
                        // Throwing here sends control to the OperationCanceledException handler,
                        // which closes every document.
                        cancellationToken.ThrowIfCancellationRequested();

                        //If going offline, check all status to see if any where still online
                        if (StudioManager.Client.Mode == StudioClientMode.OfflineMode)
                        {
                            // In offline mode every document takes this branch and repeat stays
                            // false, so the loop ends after one pass; only verified documents that
                            // are not Stopped are set to WaitingDownload.
                            if (sessionDocument.VerifyDocument(cancellationToken) && sessionDocument.TransferStatus != StudioRemoteDocument.TransferStatusEnum.Stopped) sessionDocument.TransferStatus = StudioRemoteDocument.TransferStatusEnum.WaitingDownload;
                        }
                        else if (sessionDocument.TransferStatus == StudioRemoteDocument.TransferStatusEnum.DownloadRequired
                                 && sessionDocument.OpenStatus != StudioRemoteDocument.OpenStatusEnum.Open) //Doc is marked as online
                        {
                            // With a name map, listed names are downloaded and opened with their
                            // cached value and other names are only downloaded; for example, a map
                            // holding "Plan.pdf" opens Plan.pdf and only downloads Notes.pdf.
                            // TryGetValue leaves sha null when the name is missing, and
                            // ContainsKey picks the branch.
                            if (m_mapCachySHA != null)
                            {
                                string sha = null;
                                m_mapCachySHA.TryGetValue(sessionDocument.Name, out sha);
                                if (m_mapCachySHA.ContainsKey(sessionDocument.Name))
                                    sessionDocument.DownloadAndOpen(cancellationToken, sha);
                                else
                                    sessionDocument.Download(cancellationToken);

                                // Open the active document once it has been downloaded
                                if (sessionDocument.Name == m_strActive)
                                    StudioEventPublisher.Instance.PublishDocumentActivationRequiredEvent(new SessionDocumentActivationRequiredEventArgs(sessionDocument.Document));
                            }
                            else if(m_loadCachedState && (docCount++ == 0))
                            {
                                sessionDocument.DownloadAndOpen(cancellationToken, null);
                            }
                            else
                            {
                                sessionDocument.Download(cancellationToken);
                            }

                            repeat = true;
                        }
                    }
                }

                // Cleared after a normal finish so later loops ignore the cached state; exceptions
                // skip this, leaving both values as they were.
                m_mapCachySHA = null;
                m_strActive = null;
            }
            catch (OperationCanceledException)
            { // Close streams to release locks
                // The snapshot lets every document be closed even if closing changes the list.
                foreach (IStudioSessionDocument doc in this.ToList())
                    doc.Close();
            }

            catch (Amazon.S3.AmazonS3Exception ex)
            {
                // S3 returns RequestTimeTooSkewed when the request time differs too far from the
                // server's, so a clock message is shown before the error is reported.
                if ("RequestTimeTooSkewed" == ex.ErrorCode)
                {
                    StudioContainer.Instance.Dialogs.DoErrorMessage(StudioContainer.Instance.Strings.StrYourSystemClockIsNotSetToTheCorrectTime);
                }
                PDFUtil.Report.Err(ex);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            finally
            {
                // Set in finally so it becomes true on every exit path, followed by a flash event.
                MainDownloadThreadFinished = true;
                StudioEventPublisher.Instance.RaiseDocumentFlashEvent();
            }
        }

        /// <summary>
        /// Outcome of one refresh pass: removedFiles holds the documents created by the pass, and
        /// refreshSuccessfull records whether any document was added or removed.
        /// </summary>
        internal struct RefreshDocumentsResult
        {
            internal List<IStudioSessionDocument> removedFiles;
            internal bool refreshSuccessfull;
        }

        /// <summary>
        /// Open a document specified by ID
        /// </summary>
        /// <param name="pDocumentID">The ID for the document to be opened</param>
        /// <param name="pPagePosition">The page to open at</param>
        /// <param name="p3DPosition">The position of a 3D model in 3D space as well as the position of the camera relative to that model</param>
        /// <param name="pFollowing">True if page navigation should be lock to the followed user</param>
        public void OpenDocument(string pDocumentID, string pPagePosition = null, string p3DPosition = null, bool pFollowing = false)
        {
            // Null or empty IDs, IDs that do not parse as an integer and IDs that match no
            // document all do nothing.
            if (string.IsNullOrEmpty(pDocumentID))
            {
                return;
            }

            IStudioSessionDocument sessionDocumentToOpen = FindSessionDocument(pDocumentID);

            if (sessionDocumentToOpen != null)
            {
                this.OpenDocument(sessionDocumentToOpen, pPagePosition, p3DPosition, pFollowing);
            }
        }

        /// <summary>
        /// Attempts to open a document if it has already been opened or creates a new tab and attempts to
        /// open the document in the new tab if the document has not been previously opened
        /// </summary>
        /// <param name="pSessionDocument">The document to open or create a tab with</param>
        public void OpenDocument(IStudioSessionDocument pSessionDocument, string pPagePosition = null, string p3DPosition = null, bool pFollowing = false)
        {
            // There is nothing to open yet.  This situation can arise when navigating a shortcut to a document in the Sessions To Join folder.
            // This case will arise if the user asks to open the document before the transfer  starts opening it
            if (pSessionDocument.TransferStatus == StudioRemoteDocument.TransferStatusEnum.UploadRequired)
            {
                // This early return also skips the flash event at the end.
                return;
            }

            // An open document with neither position and a loaded Document only gets an activation
            // request. An open document with a position, or with Document null, gets
            // SetPagePosition. A document not open is downloaded and opened on a worker thread
            // unless the session is exiting, in which case nothing opens.
            if (pSessionDocument.OpenStatus == StudioRemoteDocument.OpenStatusEnum.Open && string.IsNullOrEmpty(pPagePosition) && string.IsNullOrEmpty(p3DPosition) &&
                pSessionDocument.Document != null)
            {
                // Attempt to open the document through the WindowManager before falling back to the normal method of document opening
                StudioEventPublisher.Instance.PublishDocumentActivationRequiredEvent(new SessionDocumentActivationRequiredEventArgs(pSessionDocument.Document));
            }
            else if (pSessionDocument.OpenStatus == StudioRemoteDocument.OpenStatusEnum.Open)
            {
                pSessionDocument.SetPagePosition(pPagePosition, p3DPosition, pFollowing, true);
            }
            else if (!m_session.ExitSessionCancelToken.IsCancellationRequested)
            {
                // Not awaited; the exit token stops the task before it starts if the session
                // begins exiting first.
                Task.Run(() => InternalOpenDocument(pSessionDocument, pPagePosition, p3DPosition, pFollowing), m_session.ExitSessionCancelToken);
            }

            StudioEventPublisher.Instance.RaiseDocumentFlashEvent();
        }

        private void InternalOpenDocument(IStudioSessionDocument sessionDocument, string pPagePosition = null, string p3DPosition = null, bool pFollowing = false)
        {
            // Checked again because this runs later on a worker thread; the status checks below
            // repeat those of OpenDocument for the same reason, returning if the document became
            // Open meanwhile.
            if (m_session.ExitSessionCancelToken.IsCancellationRequested)
            {
                return;
            }

            try
            {
                if (sessionDocument == null ||
                    sessionDocument.TransferStatus == StudioRemoteDocument.TransferStatusEnum.UploadRequired ||
                    sessionDocument.OpenStatus == StudioRemoteDocument.OpenStatusEnum.Open)
                {
                    return;
                }

                if (sessionDocument.DownloadAndOpen(m_session.ExitSessionCancelToken, null))
                {
                    if (!String.IsNullOrEmpty(pPagePosition))
                    {
                        // SetPagePosition goes through the container's invoker rather than being
                        // called from the worker thread. A 3D position without a page position is
                        // not applied here; activation is published instead.
                        StudioContainer.Instance.GetInvoker().Invoke(new Action<string, string, bool, bool>(sessionDocument.SetPagePosition), pPagePosition, p3DPosition, pFollowing, true);
                    }
                    else
                    {
                        StudioEventPublisher.Instance.PublishDocumentActivationRequiredEvent(new SessionDocumentActivationRequiredEventArgs(sessionDocument.Document));
                    }
                }
            }
            catch (Amazon.S3.AmazonS3Exception ex)
            {
                if ("RequestTimeTooSkewed" == ex.ErrorCode)
                {
                    StudioContainer.Instance.Dialogs.DoErrorMessage(StudioContainer.Instance.Strings.StrYourSystemClockIsNotSetToTheCorrectTime);
                }
                PDFUtil.Report.Err(ex);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            finally
            {
                StudioEventPublisher.Instance.RaiseDocumentFlashEvent();
            }
        }

        public IStudioSessionDocument FindSessionDocument(string pID)
        {
            int id = -1;
            // Text that does not parse as an integer gives null without searching.
            if (int.TryParse(pID, out id))
            {
                return FindSessionDocument(id);
            }
            return null;
        }

        public IStudioSessionDocument FindSessionDocument(int pID)
        {
            // First match by ID; if IDs repeat, the earliest in the list wins.
            return Items.FirstOrDefault(md => md.DocumentID == pID);
        }

        /// <summary>
        /// Only an empty list triggers a refresh, which blocks the calling thread until the shared
        /// refresh task ends; a missing ID in a non-empty list returns null without refreshing.
        /// </summary>
        public IStudioSessionDocument FindSessionDocumentWait(int pID)
        {
            IStudioSessionDocument sessionDocument = FindSessionDocument(pID);
            if (sessionDocument != null)
            {
                return sessionDocument;
            }
            else if (Items.Count == 0)
            {
                (RefreshSessionDocumentList(false)).GetAwaiter().GetResult();
            }
            return FindSessionDocument(pID);
        }

        public IStudioSessionDocument FindSessionDocument(Document pDocument)
        {
            // Reference comparison on Document; a Document not held gives null.
            return Items.FirstOrDefault(md => md.Document == pDocument);
        }

        public IStudioSessionDocument FindSessionDocumentBySourcePath(string pSourcePath)
        {
            // Studio is generally not case sensitive, so source paths are compared ignoring case.
            return Items.FirstOrDefault(document => String.Equals(document.SourcePath, pSourcePath, StringComparison.OrdinalIgnoreCase));
        }

        public IStudioSessionDocument FindSessionDocumentByName(string pName)
        {
            // Case-insensitive ordinal match; refresh uses this lookup to pair cached entries with
            // held documents.
            return Items.FirstOrDefault(document => String.Equals(document.Name, pName, StringComparison.OrdinalIgnoreCase));
        }

        public IStudioSessionDocument AddDocument(Document pDocument)
        {
            // Returns the first document produced by HandleAddFiles, or null if it produced none.
            return StudioContainer.Instance.HandleAddFiles(this, pDocument).FirstOrDefault();
        }

        public List<IStudioSessionDocument> EnqueueDocumentsForUpload(IEnumerable<Document> pDocumentList)
        {
            // Each document's local file is copied into memory under a progress dialog,
            // checksummed with CRC-32, written to a session-local file through TempFileStream and
            // registered as a pending upload. Documents whose dialog is cancelled or whose
            // registration throws become null and are filtered out; ToList processes them all
            // before the refresh below.
            List<IStudioSessionDocument> addedList = pDocumentList.Select(doc =>
            {
                string localFileName = doc.LocalFileName;
                string name = Path.GetFileName(doc.LocalFileName);

                bool canceled = false;
                int crc;
                using (MemoryStream ms = new MemoryStream()) // Read filestream one time, write it to a memory stream, so we only have to iterate through the filestream once.
                {
                    // The length is cast to int; progress is the number of bytes read so far over
                    // this length.
                    int fileTotalLength = (int)new FileInfo(localFileName).Length;
                    canceled = StudioContainer.Instance.Dialogs.ShowAddDocumentProgressDialog(progress =>
                    {
                        using (FileStream fs = new FileStream(localFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            int jj = 0, nr = 0;
                            // With this 4 MiB buffer a 10 MiB file is read as 4, 4 and 2 MiB,
                            // reporting 0.4, 0.8 and 1.0; an empty file never reports progress.
                            byte[] bytes = new byte[4194304]; //4M
                            while ((nr = fs.Read(bytes, 0, bytes.Length)) > 0)
                            {
                                jj += nr;
                                progress(((float)jj) / ((float)fileTotalLength));
                                ms.Write(bytes, 0, nr);
                            }
                        }
                    });
                    if (canceled)
                        return null;

                    // Rewound before the CRC and again after it so the copy below starts from the
                    // first byte.
                    ms.Seek(0, SeekOrigin.Begin);
                    crc = Core.Utilities.IO.CRC32.CalculateCRCStream(ms); // Read in the first CRC bytes to get the CRC.
                    ms.Seek(0, SeekOrigin.Begin);

                    try
                    {
                        // "X8" gives eight uppercase hexadecimal digits, zero-padded; for example,
                        // 255 becomes 000000FF.
                        var strcrc = crc.ToString("X8");
                        string permanantFileName = StudioSessionDocument.GetLocalFileName(m_session.SessionID, Path.GetFileName(name));

                        // get the file crc to see if it's the same file.  
                        // if it's not, it will rename the file with the hex 
                        // of the crc for debugging during development
                        using (TempFileStream myCopy = new TempFileStream(permanantFileName, strcrc, true, true, true))
                            ms.CopyTo(myCopy);                       

                        // Size is the local file length and RSize is zero. Source prefers a DMS
                        // document's remote path over the file name, and Uploaded is the current
                        // UTC time in ticks.
                        Data.ResponseObjects.FileProperty fp = new Data.ResponseObjects.FileProperty()
                        {
                            CRC = strcrc,
                            DocumentID = m_session.SessionUploader.GetNewPendingID(),
                            Location = permanantFileName,
                            Name = name,
                            RSize = 0,
                            Size = (int)fileTotalLength,
                            Source = doc.DMSDocument != null ? doc.DMSDocument.RemoteFilePath : doc.FileName,
                            Uploaded = DateTime.UtcNow.Ticks
                        };

                        var returnedDoc = m_session.SessionUploader.AddPendingDocument(fp);

                        // Posts a chat record naming the added document together with its new ID.
                        StudioManager.Client.ChatDocument(string.Format(StudioContainer.Instance.Strings.StrStudioRecordAddedDocument, fp.Name), fp.DocumentID.ToString());
                        return returnedDoc;
                    }
                    catch (Exception ex)
                    {
                        // A failure shows the message and yields null, which the filter removes,
                        // so the other documents still proceed.
                        StudioContainer.Instance.Dialogs.DoErrorMessage(ex.Message);
                        return null;
                    }
                }
            }).Where(a => a != null).ToList();

            // Not awaited; the refresh runs in the background after the pending documents are
            // registered.
            RefreshSessionDocumentList(false);
            return addedList;
        }

        public IStudioSessionDocument AddPendingDocument(Data.ResponseObjects.FileProperty fileProperty)
        {
            // The name is compared case-sensitively here, unlike FindSessionDocumentByName; an
            // existing match is returned and nothing new is built or announced.
            IStudioSessionDocument existingDocument = Items.FirstOrDefault(a => a.Name == fileProperty.Name);
            if (existingDocument != null)
            {
                return existingDocument;
            }

            StudioSessionDocument studioSessionDocument = StudioSessionDocument.BuildPendingDocument(this, fileProperty);
            m_files.Add(studioSessionDocument);
            if (this.OnDocumentAdd != null) this.OnDocumentAdd(studioSessionDocument);
            return studioSessionDocument;
        }

        public bool Contains(IStudioSessionDocument pSessionDocument)
        {
            return Items.Contains(pSessionDocument);
        }

        private string GetSessionCacheDirectory()
        {
            // Produces SessionCacheRoot, then the server URL, then the session ID; the outer
            // single-argument Combine returns that path unchanged.
            return Path.Combine(Path.Combine(Path.Combine(Cache.Services.SessionCacheService.SessionCacheRoot,
                StudioContainer.Instance.ResolveServerProvider().URL), m_session.SessionID));
        }

        /// <remarks>
        /// Saves user data to a cache file. This is used for attended messenger.
        /// </remarks> 
        private void SaveSessionCache()
        {
            try
            {
                // The state is built from Items, which is why ClearAll calls this before closing
                // documents.
                SessionPersistentDocumentState docState = StudioContainer.Instance.GetPersistentSessionDocumentState(Items);

                string outFile = GetSessionCacheDirectory();
                if (!Directory.Exists(outFile))
                    Directory.CreateDirectory(outFile);

                outFile = Path.Combine(outFile, "SessionInfo.xml");
                // FileMode.Create replaces any previous file.
                FileStream fs = new FileStream(outFile, FileMode.Create, FileAccess.ReadWrite,FileShare.Read);

                XmlTextWriter w = new XmlTextWriter(fs, System.Text.Encoding.UTF8);
                w.Formatting = System.Xml.Formatting.Indented;
                w.Indentation = 2;

                // Writes a Session element with Version 1.0 holding one Document element per state
                // string and an optional Active element, the shape LoadSessionCache checks for.
                w.WriteStartDocument();
                w.WriteStartElement("Session");
                w.WriteAttributeString("Version", "1.0");
                foreach (string tmp in docState.Document)
                {
                    w.WriteElementString("Document", tmp);
                }
                if (docState.Active != null)
                    w.WriteElementString("Active", docState.Active);

                w.WriteEndElement();
                w.WriteEndDocument();
                w.Close();

                fs.Close();
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <remarks>
        /// Loads user data from a cache file. This is used for attended messenger.
        /// </remarks> 
        private void LoadSessionCache()
        {
            XmlTextReader r = null;
            try
            {
                // The active name is cleared first so a missing or rejected file leaves no stale
                // value; the name map is left as it was until the file passes the checks.
                m_strActive = null;

                string outFile = GetSessionCacheDirectory();
                // The directory is created even though this method only reads.
                if (!Directory.Exists(outFile))
                    Directory.CreateDirectory(outFile);

                outFile = Path.Combine(outFile, "SessionInfo.xml");
                if (File.Exists(outFile))
                {
                    r = new XmlTextReader(new StreamReader(outFile, System.Text.Encoding.UTF8));
                    r.WhitespaceHandling = WhitespaceHandling.None;
                    // With a null XmlResolver on both reader and document, external entities and
                    // DTDs are not fetched.
                    r.XmlResolver = null;

                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(r);

                    // A missing Version attribute throws here and is reported by the catch, like
                    // any other read failure.
                    if (doc.DocumentElement.Name != "Session" || doc.DocumentElement.Attributes.GetNamedItem("Version").Value != "1.0")
                    {
                        // wrong xml document or version, ignore it.
                        return;
                    }

                    m_mapCachySHA = new Dictionary<string, string>();
                    XmlNodeList nl = doc.DocumentElement.SelectNodes("Document");
                    if (nl != null)
                    {
                        foreach (XmlNode val in nl)
                        {
                            string context = val.FirstChild.Value;
                            if (!string.IsNullOrEmpty(context))
                            {
                                // Each entry is split at '?': "Plan.pdf?abc" maps Plan.pdf to abc,
                                // and text after a second '?' is dropped. An entry with no '?'
                                // throws, leaving the map with the entries read before it. A
                                // repeated name overwrites the earlier value.
                                string[] pieces = context.Split('?');
                                m_mapCachySHA[pieces[0]] = pieces[1];
                            }
                        }
                    }
                    {
                        XmlNode node = doc.DocumentElement.SelectSingleNode("Active");
                        if (node != null)
                        {
                            string context = node.FirstChild.Value;
                            if (!string.IsNullOrEmpty(context))
                            {
                                string[] pieces = context.Split('?');
                                // Only the part before '?' is kept for the active document.
                                m_strActive = pieces[0];
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            finally
            {
                if (r != null)
                    r.Close();
            }
        }

        /// <summary>
        /// Clears out studio data and saves session user specific data
        /// </summary>
        /// <remarks>
        /// Once the users have exited the session, studio data should be
        /// cleared out to avoid data accumulating over multiple sessions
        /// </remarks> 
        internal void ClearAll()
        {
            // Saves first because the cache is built from the documents about to be removed.
            SaveSessionCache();

            StudioContainer.Instance.SetDefaultInteraction();

            // Removes documents from the front one at a time, closing each before OnDocumentRemove
            // sees it.
            while (m_files.Count > 0)
            {
                var fileEntry = m_files[0];
                fileEntry.Close();
                m_files.RemoveAt(0);
                if (OnDocumentRemove != null)
                    OnDocumentRemove(fileEntry);
            }

            // Unsubscribed last so server updates no longer refresh this list.
            StudioManager.Client.DocumentUpdatedEvent -= client_DocumentUpdatedEvent;
        }

        /// <summary>
        /// When doc closed by client but not removed from server, this will clear this doc from client and delete temp data
        /// </summary>
        internal void RemoveFromList(IStudioSessionDocument pSessionDocument)
        {
            // Closes the given document, then removes every entry with the same ID from a
            // snapshot, firing OnDocumentRemove for each; the instance passed in need not itself
            // be in the list.
            pSessionDocument.Close();
            foreach (var doc in m_files.Where(a => a.DocumentID == pSessionDocument.DocumentID).ToList())
            {
                m_files.Remove(doc);
                if (OnDocumentRemove != null)
                    OnDocumentRemove(doc);
            }
        }

        //May get: document deleted, document closed, document saved
        public void OnDocClose(Document pDocument)
        {
            // Walks backward; each document bound to the Document is notified, and the close check
            // runs once per match.
            for (int ii = this.Items.Count - 1; ii >= 0; --ii)
                if (this.Items[ii].Document == pDocument)
                {
                    this.Items[ii].OnDocClose();
                    this.OnDocSessionDocumentClosed();
                }
        }

        private void OnDocSessionDocumentClosed()
        {
            // Only when exactly one document is still Open is the client's current document
            // closed; with zero or several open, nothing happens.
            if (this.Items.Count(sessionDocument => sessionDocument.OpenStatus == StudioRemoteDocument.OpenStatusEnum.Open) == 1)
                StudioManager.Client.CloseCurrentDocument();
        }

        //May get: document deleted
        public void OnDocClosed(Document pDocument)
        {
            // Documents without a studio remote document are ignored; matching is by the remote
            // document's ID, not by reference.
            StudioRemoteDocument remote = pDocument.RemoteDocument as StudioRemoteDocument;
            if (remote == null)
                return;
            for (int ii = this.Items.Count - 1; ii >= 0; --ii)
                if (this.Items[ii].DocumentID == remote.DocumentID)
                    this.Items[ii].OnDocClosed();
        }

        public bool HasDocumentName(Document doc)
        {
            // A null document gives false; otherwise the file-name part is matched ignoring case.
            string filename = doc == null ? null : Path.GetFileName(doc.FileName);
            return doc != null && this.FindSessionDocumentByName(filename) != null;
        }

        /// <summary>
        /// Adds the given session document to the collection of session documents
        /// </summary>
        /// <param name="sessionDocument">The document being added</param>
        public void AddSessionDocument(IStudioSessionDocument sessionDocument)
        {
            // No duplicate check, unlike AddPendingDocument; every add is followed by a sort and a
            // flash event.
            this.m_files.Add(sessionDocument);

            if (this.OnDocumentAdd != null)
            {
                this.OnDocumentAdd(sessionDocument);
            }

            if (this.SortAction != null)
            {
                this.SortAction();
            }

            StudioEventPublisher.Instance.RaiseDocumentFlashEvent();
        }

        public bool DocumentIsPartOfSession(Document pDoc)
        {
            // Reference match on Document, the same rule as FindSessionDocument(Document).
            return this.Items.Any(md => md.Document == pDoc);
        }
    }
}
