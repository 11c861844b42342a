/*
 * Wraps one remote document of a collaboration session. Its data, status, progress and markup
 * order live in a StudioRemoteDocument, and the per-document views, markups and sequences helpers
 * are built around that same object. Opening runs DownloadAndOpen, then Download, then either a
 * cached-file check or StartDownload, then DownloadDynamicContent, and finally OpenDocument on the
 * UI invoker. Two single-slot semaphores order the work: one around open attempts, and one around
 * dynamic-content transfers that other code can take through AcquireTransferLock. The local cache
 * path is computed once and kept in mLocalFileName. Status and progress changes raise
 * StudioEventPublisher events so that views can refresh.
 */
using Amazon.Runtime;
using Amazon.S3;
using Mirilix.Core.PDF;
using Mirilix.Core.Utilities.Collaboration;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Remote;
using DradeZa.Util;
using Mirilix.Studio.Client.Cache.Services;
using Mirilix.Studio.Data.ResponseObjects;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using static DradeZa.Remote.StudioRemoteDocument;
using StudioPathString = Mirilix.Core.Application.ViewModels.Studio.Utils.StudioPathString;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// Represents a document in a Studio session.
    /// </summary>
    public class StudioSessionDocument : IStudioSessionDocument, IComparable
    {
        /// <summary>
        /// Builds the remote document from the server file properties, the current user's ID, the
        /// attendee name and the host permission check, then builds the helpers that share it.
        /// mSessionDocuments must be assigned before GetLocalFileName runs, because that call reads
        /// the session ID through it and also creates the cache folder if it is missing.
        /// </summary>
        public StudioSessionDocument(SessionDocuments pSessionDocuments, Mirilix.Studio.Data.ResponseObjects.FileProperty pData)
        {
            IStudioSession session = pSessionDocuments.Session;
            // mDownloadProgress starts at Document, the enum's first value, so this assignment
            // finds no change and raises no update event.
            DownloadProgress = StudioSessionDocument.DownloadingStage.Document;
            mSessionDocuments = pSessionDocuments;
            IStudioClient client = StudioManager.Client;
            // The count of one lets only a single DownloadAndOpen caller past its wait at a time.
            mDownloadAndOpenSemaphore = new SemaphoreSlim(1);
            mDocument = new DradeZa.Remote.StudioRemoteDocument(StudioContainer.Instance.Documents, pData, client.UserID.ToString(), session.AttendeeName, session.SessionPermissions.PermissionsHostCheck);
            mSessionView = new SessionViews(this, mDocument);
            mSessionMarkups = new SessionMarkups(this, mDocument);
            mSessionSequences = new SessionSequences(this, mDocument);
            // The returned path is discarded here. The call only fills mLocalFileName so that
            // Download and isDownloaded, which read the field directly, find it set.
            this.GetLocalFileName();
        }

        /// <summary>
        /// Gets where the document file is stored on the server.
        /// </summary>
        private StorageLocationType StorageLocation
        {
            get
            {
                // The match ignores case through ToLower, so "S3" or "s3" selects Amazon S3 and
                // every other value falls back to the Studio server database. The download paths
                // below therefore always find one of these two types.
                string location = mDocument.Location.ToLower();
                if (location == "s3")
                    return StorageLocationType.AmazonS3Cloud;
                return StorageLocationType.StudioServerDB;
            }
        }

        #region Private Members

        /// <summary>
        /// Gets whether the document has transfer in progress.
        /// </summary>
        public bool TransferInProgress
        {
            get 
            {
                // Downloading and every upload-related state, including cancelled and failed
                // uploads, count as in progress; every other status, such as Ready or
                // WaitingDownload, yields false.
                switch (TransferStatus)
                {
                    case TransferStatusEnum.Downloading:
                    case TransferStatusEnum.UploadCancelled:
                    case TransferStatusEnum.UploadFailed:
                    case TransferStatusEnum.Uploading:
                    case TransferStatusEnum.WaitingUpload:
                        return true;

                }
                return false;
            }
        }

        /// <summary>
        /// Gets the status of the document.
        /// </summary>
        public OpenStatusEnum OpenStatus
        {
            get { return mDocument.OpenStatus; }
        }

        /// <summary>
        /// Gets or sets the status of transferring, when uploading or downloading.
        /// </summary>
        public TransferStatusEnum TransferStatus
        {
            get
            {
                return mDocument.TransferStatus;
            }
            set
            {
                // The event is raised only on an actual change. Most code in this class writes
                // mDocument.TransferStatus directly, and those writes skip this event.
                if (mDocument.TransferStatus != value)
                {
                    mDocument.TransferStatus = value;
                    StudioEventPublisher.Instance.RaiseSessionDocumentUpdated();
                }
            }
        }


        #endregion //Private Members

        #region IStudioSessionDocument Members

        #region Properties

        public SessionDocuments SessionDocuments
        {
            get { return mSessionDocuments; }
        }

        public SessionMarkups SessionMarkups
        {
            get { return mSessionMarkups; }
        }

        public SessionSequences SessionSequences
        {
            get { return mSessionSequences; }
        }

        public int DocumentID
        {
            get { return mDocument.DocumentID; }
            set { mDocument.DocumentID = value; }
        }

        public int? ProjectItemID
        {
            get { return mDocument.ProjectItemID; }
        }

        /// <summary>
        /// Name is only an alias of FileName.
        /// </summary>
        public string Name
        {
            get { return FileName; }
        }

        public string FileName
        {
            get { return mDocument.FileName; }
        }

        public string SourcePath
        {
            get { return mDocument.SourceLocation; }
        }

        public int UploaderID
        {
            get { return mDocument.UploaderID; }
        }

        /// <summary>
        /// Gets the DradeZa.Document.
        /// </summary>
        public Document Document
        {
            get { return mDocument.Document; }
        }

        /// <summary>
        /// Gets the CRC.
        /// </summary>
        public string CRC
        {
            get { return mDocument.CRC; }
        }

        /// <summary>
        /// Gets whether the document is local.
        /// </summary>
        public bool IsLocal
        {
            get
            {
                // Only Ready counts as local. A file already sitting in the cache is reported as
                // not local while its transfer status is anything else.
                switch (TransferStatus)
                {
                    case TransferStatusEnum.Ready:
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Gets the status string for the document.
        /// </summary>
        public string StatusString
        {
            get
            {
                // The text is open state, a " - " separator, then transfer state. For example, an
                // Open document downloading at the Sequences stage gives StrOpen + " - " +
                // StrUpdatingSequencesDot3X. An open status not listed adds nothing, but the
                // separator is still appended.
                StringBuilder builder = new StringBuilder();

                // Open or closed
                switch (mDocument.OpenStatus)
                {
                    case OpenStatusEnum.Opening:
                    case OpenStatusEnum.Open:
                        builder.Append(StudioContainer.Instance.Strings.StrOpen);
                        break;

                    case OpenStatusEnum.Closed:
                        builder.Append(StudioContainer.Instance.Strings.StrClosed);
                        break;

                    case OpenStatusEnum.FailedPassword:
                        builder.Append(StudioContainer.Instance.Strings.StrPasswordFailed);
                        break;
                }

                builder.Append(" - ");

                switch (mDocument.TransferStatus)
                {
                    #region Tell user we canceled

                    case TransferStatusEnum.DownloadCancelled:
                        builder.Append(StudioContainer.Instance.Strings.StrDownloadCanceled);
                        break;
                    case TransferStatusEnum.DownloadFailed:
                        builder.Append(StudioContainer.Instance.Strings.StrDownloadFailed);
                        break;
                    case TransferStatusEnum.WaitingDownload:
                        builder.Append(StudioContainer.Instance.Strings.StrWaitingDownload);
                        break;

                    #endregion //Tell user we canceled

                    case TransferStatusEnum.Downloading:
                        // While Downloading, the sub-stage in DownloadProgress picks the text.
                        // During ContentLock the document is waiting on the transfer lock, so the
                        // text names the uploader's active pending item if there is one and
                        // otherwise shows waiting-for-upload.
                        switch(DownloadProgress)
                        {
                            case DownloadingStage.Document:
                                builder.Append(StudioContainer.Instance.Strings.StrDownloading);
                                break;
                            case DownloadingStage.ContentLock:
                                var currentActiveName = SessionDocuments.Session.SessionUploader.ActivePendingItemName;
                                if (!String.IsNullOrEmpty(currentActiveName))
                                    builder.Append(String.Format(StudioContainer.Instance.Strings.StrUploadingXDot3X, currentActiveName));
                                else
                                    builder.Append(StudioContainer.Instance.Strings.StrWaitingUpload);
                                break;
                            case DownloadingStage.SessionViews:
                                builder.Append(StudioContainer.Instance.Strings.StrUpdating3DViewsDot3X);
                                break;
                            case DownloadingStage.Sequences:
                                builder.Append(StudioContainer.Instance.Strings.StrUpdatingSequencesDot3X);
                                break;
                            case DownloadingStage.GettingMarkups:
                                builder.Append(StudioContainer.Instance.Strings.StrUpdatingMarkupInformationDot3X);
                                break;
                            case DownloadingStage.DownloadingMarkups:
                                builder.Append(StudioContainer.Instance.Strings.StrDownloadingMarkups);
                                break;
                        }
                        break;


                    #region Tell user we canceled
                    case TransferStatusEnum.UploadCancelled:
                        builder.Append(StudioContainer.Instance.Strings.StrUploadCanceled);
                        break;
                    case TransferStatusEnum.UploadFailed:
                        builder.Append(StudioContainer.Instance.Strings.StrUploadFailed);
                        break;
                    case TransferStatusEnum.WaitingUpload:
                        builder.Append(StudioContainer.Instance.Strings.StrWaitingUpload);
                        break;
                    case TransferStatusEnum.Uploading:
                        builder.Append(StudioContainer.Instance.Strings.StrUploading);
                        break;
                    #endregion //Tell user we canceled

                    case TransferStatusEnum.Ready:
                        builder.Append(StudioContainer.Instance.Strings.StrReady);
                        break;
                }
                return builder.ToString();
            }
        }

        /// <summary>
        /// Gets the document size.
        /// </summary>
        public int Size
        {
            get { return mDocument.Size; }
        }

        /// <summary>
        /// Gets the document path.
        /// </summary>
        public string Path
        {
            // Always empty; the cache location is exposed through LocalPath instead.
            get { return string.Empty; }
        }

        #endregion //Properties

        #endregion

        #region Operators (IComparable)

        /// <summary>
        /// Implements IComparable to sort in a list.
        /// </summary>
        /// <param name="obj">The object to compare to.</param>
        /// <returns>&lt; 0 if less than object, 0 if same as object, &gt; 0 if greather than object</returns>
        public int CompareTo(object obj)
        {
            // Orders by FileName using the string's culture-sensitive CompareTo. A null or
            // non-document argument returns 1, which places this document after it.
            if (obj is IStudioSessionDocument)
                return FileName.CompareTo((obj as IStudioSessionDocument).FileName);
            return 1;
        }
        #endregion

        #region Delete Member and Event Handlers


        /// <summary>
        /// Removes the document from the session in this order: optional confirmation, removal from
        /// the list, deletion of cached markup files and of the local copy, then the uploader's
        /// delete request. With pReplacing set, the chat notice and the document refresh are
        /// skipped. Returns false only when the prompt ends without deletion.
        /// </summary>
        public bool Delete(bool pPrompt, bool pReplacing)
        {
            if (pPrompt)
            {
                // The warning dialog offers cancel and save-as. A cancel, or a save-as that is
                // dismissed or fails, stops the deletion; a saved copy lets it proceed.
                bool CancelRequested = false;

                // Confirm Deletion
                StudioContainer.Instance.Dialogs.ShowDeleteSessionFileWarning(FileName, () =>
                {
                    CancelRequested = true; // User selected cancel
                }, () =>
                {
                    return ShowSaveAsDialog(); // Save as selected
                });

                // The dialog's cancel callback sets this flag while the dialog call is running,
                // and the flag is read as soon as that call returns.
                if (CancelRequested)
                    return false;
            }

            SessionDocuments.RemoveFromList(this);

            foreach (IStudioSessionMarkup Markup in SessionMarkups)
            {
                Markup.RemoteMarkup.DeleteCachedFile();
            }

            // try to remove the local version
            try
            {
                // Any error while deleting the local copy is swallowed, so removal of the session
                // record goes on regardless.
                if (File.Exists(mLocalFileName))
                {
                    File.Delete(mLocalFileName);
                }
            }
            catch { }

            IStudioClient Client = StudioManager.Client;
            int DocID = mDocument.DocumentID;
            // StartDownload's progress handler reads mDeleting and sets Cancel on each transfer
            // event once it is true. After the delete request, a download still marked Downloading
            // is also cancelled through the token source that Download created.
            mDeleting = true;
            SessionDocuments.Session.SessionUploader.DeleteDocument(DocID, FileName, pReplacing);

            // abort any pending uploads/downloads
            if (TransferStatus == StudioRemoteDocument.TransferStatusEnum.Downloading)
                mDownloadCancellationTokenSource.Cancel();

            // A replacement skips both the chat notice and the list refresh, since the document is
            // leaving only to be replaced.
            if (!pReplacing)
                Client.ChatDocument(String.Format(StudioContainer.Instance.Strings.StrStudiolRecordDeletedDocument, FileName), string.Empty);

            if (!pReplacing)
                Client.RefreshDocuments();

            return true;
        }
        #endregion

        #region Public Members

        /// <summary>
        /// Shows a dialog for a server check-in destination, identified by a Studio path built from
        /// the display host name, session ID and file name, and then asks the web service for the
        /// check-in. Returns false on cancel or on any StudioException; exceptions of other types
        /// are not caught here.
        /// </summary>
        public bool RequestServerCheckin()
        {
            bool CancelRequested = false;

            var serverURL = StudioManager.HostnameProvider.DisplayHostname;
            var sourcePath = new StudioPathString(serverURL, SessionDocuments.Session.SessionID, mDocument.FileName).ToString();
            var response = StudioContainer.Instance.Dialogs.ShowSessionDocumentRequestServerCheckinDialog(sourcePath, () =>
            {
                CancelRequested = true; // User selected cancel
            });

            if (CancelRequested)
                return false;

            bool success = true;
            IStudioClient client = StudioManager.Client;
            int DocID = mDocument.DocumentID;
            // Item1 is the destination name and Item2 the replace flag chosen in the dialog. The
            // final argument sent to the service is always false.
            string destName = response.Item1;
            bool replace = response.Item2;
            try
            {
                client.StudioWebService.RequestServerCheckinFromSession(SessionDocuments.Session.SessionID, DocID, destName, replace, false);
            }
            catch (StudioException e)
            {
                success = false;
                // Two specific codes get dedicated dialogs, and other codes known to CErrorCodes
                // get their looked-up message. Unknown codes show nothing, but success is still
                // false.
                if (e.ErrorCode == 22002)
                {
                    StudioContainer.Instance.Dialogs.ShowSessionDocumentServerCheckinProjectNotConnected(FileName);
                }
                else if (e.ErrorCode == 22005)
                {
                    StudioContainer.Instance.Dialogs.ShowSessionDocumentDuplicateServerCheckinRequestDialog(FileName);
                }
                else if (CErrorCodes.IsValidErrorCode(e.ErrorCode))
                {
                    StudioContainer.Instance.Dialogs.DoErrorMessage(CErrorCodes.Lookup(e.ErrorCode));
                }
            }
            if (success)
            {
                StudioContainer.Instance.Dialogs.ShowSessionDocumentServerCheckinRequestSuccess(FileName);
            }
            return success;
        }

        /// <summary>
        /// Gets the name of the cache for this document (if it exists).  This call
        /// will force a 1 time (per document) lookup for the file in the cache,
        /// this could be slow on www.
        /// </summary>
        /// <returns></returns>
        public string GetLocalFileName()
        {
            // Computed only while the cached value is null or empty, so after the first call the
            // same path is returned without touching the disk.
            if (string.IsNullOrEmpty(mLocalFileName))
            {
                mLocalFileName = GetLocalFileName(SessionDocuments.Session.SessionID, FileName);
            }
            return mLocalFileName;
        }

        public Stream GetTempFileStream()
        {
            return mDocument.GetTempFileStream(GetLocalFileName());
        }

        /// <summary>
        /// Checks to see if the document is downloaded and ready, and if not will
        /// force a synchronous download and open (unless the document is paged to
        /// markup within, in which case the download will start async but the method
        /// will return immediately).
        /// </summary>
        public bool DownloadAndOpen()
        {
            // Passes no token and no page position. The semaphore wait can therefore block
            // indefinitely, and the final SetPagePosition call raises nothing.
            return DownloadAndOpen(CancellationToken.None, null);
        }

        /// <summary>
        /// Checks to see if the document is downloaded and ready, and if not will
        /// force a synchronous download and open (unless the document is paged to
        /// markup within, in which case the download will start async but the method
        /// will return immediately).
        /// </summary>
        public bool DownloadAndOpen(CancellationToken ct = default(CancellationToken), string pPagePosition = null)
        {
            bool semaphoreAcquired = false;
            try
            {
                // InvokeRequired is false on the UI thread. There the method reruns itself on a
                // worker thread, where InvokeRequired is true, and pumps UI messages with DoEvents
                // until the task ends or ct is cancelled. The && short-circuits, so Result is not
                // read after a cancel, and the task is left to finish by itself. semaphoreAcquired
                // stays false on this path, so the finally does nothing.
                if (!StudioContainer.Instance.GetInvoker().InvokeRequired)
                {
                    // Run on a worker thread and keep the UI responsive until it finishes
                    Task<bool> openTask = Task.Run(() => DownloadAndOpen(ct, pPagePosition), ct);
                    while (!ct.IsCancellationRequested && !openTask.IsCompleted)
                    {
                        StudioContainer.Instance.DoEvents();
                    }
                    return !ct.IsCancellationRequested && openTask.Result;
                }

                // A fast path that skips the semaphore. The check is repeated after the wait
                // because another caller may have opened the document while this one was blocked.
                if (mDocument.OpenStatus == OpenStatusEnum.Open)
                {
                    return true;
                }


                // A cancel during the wait throws OperationCanceledException before
                // semaphoreAcquired is set, so the finally neither resets the status nor releases.
                mDownloadAndOpenSemaphore.Wait(ct);
                semaphoreAcquired = true;

                // This document might already be open on explicit open
                if (mDocument.OpenStatus == OpenStatusEnum.Open)
                {
                    return true;
                }

                // StatusString already reports Opening as open; the finally turns it back to
                // Closed on any exit that does not reach Open.
                mDocument.OpenStatus = OpenStatusEnum.Opening;

                // Download also returns false while another download of this document is running,
                // so this open fails instead of waiting for it.
                if (!Download(ct))
                {
                    return false;
                }

                var sessionToken = SessionDocuments.Session.ExitSessionCancelToken;
                if (sessionToken.IsCancellationRequested)
                {
                    return false;
                }

                // Was this document being followed when the session was opened?
                int followee = SessionDocuments.Session.SessionAttendees.Followee;
                // A Followee below zero means no attendee is being followed; zero or more marks
                // following at this moment.
                bool followWhenOpened = followee >= 0;

                // Only Version2_0 sessions enable 3D markup views here; every other version
                // disables them.
                mDocument.Enable3DMarkupViews = SessionDocuments.Session.Version == StudioServerVersions.Version2_0;

                // Only open the document without activating it if we need to follow, otherwise fully activate it.
                mDocument.OpenDocument(StudioContainer.Instance.GetInvoker(), mLocalFileName, !followWhenOpened, () =>
                {
                    // The OpenDocument callback fetches views and sequences with pInitialJoin
                    // false, so the views download receives true. Markups are left to
                    // DownloadDynamicContent, which Download runs after a completed file transfer.
                    DownloadPaste(ct, false);
                });

                // A session exit that arrives during the open closes the document again and
                // reports failure.
                if (SessionDocuments.Session.ExitSessionCancelToken.IsCancellationRequested)
                {
                    Close(); // Open and Close run on UI thread, so we know we are safe to call this without race conditions
                    return false;
                }

                // Did we decide to follow this document but still not following?
                // This should only happen if following was enabled when the session was entered because this would
                // be the first document to open, and we would still be in an incomplete sync state.
                if (followWhenOpened && SessionDocuments.Session.SessionAttendees.Followee < 0)
                {
                    // Force the request to open. We do this asynchronously because the client has not gotten
                    // any following data yet. Hopefully it is here after the first open
                    StudioContainer.Instance.GetInvoker().BeginInvoke(new Action<int>(SessionDocuments.Session.SessionAttendees.Follow), followee);
                }
                else
                {
                    // This document is already being followed, so put the user where the host is.
                    StudioContainer.Instance.GetInvoker().BeginInvoke(new Action<string, string, bool, bool>(SetPagePosition), pPagePosition, null, false, false);
                }

                // The result reflects the status OpenDocument left. The follow or positioning
                // calls above were only queued with BeginInvoke and have not run yet. The else
                // branch also runs when nobody is followed, and with a null pPagePosition,
                // SetPagePosition raises nothing.
                return mDocument.OpenStatus == OpenStatusEnum.Open;
            }
            finally
            {
                // This is a safety net for every exit path of the caller that holds the semaphore,
                // including an exception in Download or OpenDocument. Without it the status could
                // stay at Opening, and StatusString would go on reporting the document as open.
                if (semaphoreAcquired && mDocument.OpenStatus == OpenStatusEnum.Opening)
                {
                    mDocument.OpenStatus = OpenStatusEnum.Closed; // Just in case Opened is never set
                }

                if (semaphoreAcquired)
                    mDownloadAndOpenSemaphore.Release();
            }
        }

        /// <summary>
        /// Makes sure the file is in the local cache, then pulls its dynamic content. Returns true
        /// for pending documents (negative ID) and after a full download. Failures and
        /// cancellations set a matching TransferStatus and mark the document Closed. The early
        /// returns for session exit, already open or already downloading change nothing.
        /// </summary>
        public bool Download(CancellationToken pCancellationToken = default(CancellationToken))
        {
            try
            {
                if (DocumentID < 0) //The document is pending, no need to wait for a download
                {
                    return true;
                }

                // A cancel here is caught below and recorded as DownloadCancelled.
                pCancellationToken.ThrowIfCancellationRequested();

                if (SessionDocuments.Session.ExitSessionCancelToken.IsCancellationRequested)
                {
                    return false;
                }

                //we are already open, no need to download. 
                if (mDocument.OpenStatus == OpenStatusEnum.Open || mDocument.TransferStatus == TransferStatusEnum.Downloading)
                {
                    // Callers get false here, so DownloadAndOpen stops without opening when the
                    // document is already being downloaded.
                    return false;
                }

                bool complete = true;
                // The linked source is cancelled by either the caller's token or the session's
                // transfer token. Delete cancels it directly when it runs during a download. The
                // previous download's source is disposed first.
                if (mDownloadCancellationTokenSource != null)
                    mDownloadCancellationTokenSource.Dispose();
                mDownloadCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(pCancellationToken, // Exit session token
                    SessionDocuments.Session.TransferCancelToken); //abort download\upload token
                // From here on the linked token also carries the session transfer token, so
                // StartDownload and DownloadDynamicContent stop on either token.
                pCancellationToken = mDownloadCancellationTokenSource.Token;
                pCancellationToken.ThrowIfCancellationRequested();

                // Set directly on the remote document, which skips the update event raised by the
                // TransferStatus property.
                mDocument.TransferStatus = StudioRemoteDocument.TransferStatusEnum.Downloading;
                // The reset total is the remote document's TotalFileSizeAndRSize, while the
                // cached-file branch adds only Size, so the bar can stop short of full before
                // dynamic content arrives.
                ProgressReset(mDocument.TotalFileSizeAndRSize);

                // A cached file that passes the size and CRC checks skips the network. A
                // mismatched file is deleted inside isDownloaded and fetched again.
                if (isDownloaded())
                {
                    complete = true;
                    ProgressAdd(mDocument.Size);

                }
                else
                {
                    complete = StartDownload(pCancellationToken);
                }

                if (SessionDocuments.Session.ExitSessionCancelToken.IsCancellationRequested)
                {
                    return false;
                }

                // Delete the document if we did not finish downloading all of it.
                if (!complete)
                {
                    try
                    {
                        // A partial file is removed so that a later attempt does not treat it as
                        // cached. A delete error is ignored, and the failed status is still set.
                        File.Delete(mLocalFileName);
                    }
                    catch { }
                    mDocument.TransferStatus = StudioRemoteDocument.TransferStatusEnum.DownloadFailed;
                    return false;
                }

                // Runs only after the file is complete. Its cancellations and errors fall into the
                // catches below, the same as the file transfer's.
                DownloadDynamicContent(pCancellationToken);

                return true;
            }
            catch (OperationCanceledException)
            {
                // Download canceled, not an error state necessarily
                mDocument.TransferStatus = StudioRemoteDocument.TransferStatusEnum.DownloadCancelled;
                mDocument.OpenStatus = OpenStatusEnum.Closed;
                return false;
            }
            catch (Amazon.S3.AmazonS3Exception aex)
            {
                mDocument.TransferStatus = StudioRemoteDocument.TransferStatusEnum.DownloadFailed;
                mDocument.OpenStatus = OpenStatusEnum.Closed;
                // This S3 error code is the only case that is rethrown, and only after the status
                // is already set to failed and closed. Every other S3 error is reported and
                // returns false.
                if (aex.ErrorCode == "RequestTimeTooSkewed")
                {
                    throw; //Let higher level handle retry
                }
                PDFUtil.Report.Err(aex);
                return false;
            }
            catch (StudioException e)
            {
                // Error code 30000 alone is treated as a wait: the status becomes WaitingDownload
                // rather than failed, and nothing is reported.
                if (e.ErrorCode == 30000)
                {
                    mDocument.TransferStatus = StudioRemoteDocument.TransferStatusEnum.WaitingDownload;
                    mDocument.OpenStatus = OpenStatusEnum.Closed;
                    return false;
                }
                PDFUtil.Report.Err(e);
                mDocument.TransferStatus = StudioRemoteDocument.TransferStatusEnum.DownloadFailed;
                mDocument.OpenStatus = OpenStatusEnum.Closed;
                return false;
            }
            catch (Exception e)
            {
                // Unlike the other catches, this one does not return; control reaches the final
                // return false after the finally.
                PDFUtil.Report.Err(e);
                mDocument.TransferStatus = StudioRemoteDocument.TransferStatusEnum.DownloadFailed;
                mDocument.OpenStatus = OpenStatusEnum.Closed;
            }
            finally
            {
                if (mDocument != null)
                {
                    // Runs on every exit, including the rethrow, so the progress counters are
                    // cleared whenever Download ends.
                    mDocument.ProgressReset();
                }
            }
            return false;
        }

        /// <summary>
        /// Downloads the Session Views and Markups after an initial download
        /// </summary>
        /// <param name="pCancellationToken"></param>
        public void DownloadDynamicContent(CancellationToken pCancellationToken, bool initialJoin = true)
        {
            // Set before the blocking wait so that StatusString can show which upload the document
            // is waiting behind.
            DownloadProgress = StudioSessionDocument.DownloadingStage.ContentLock;
            AcquireTransferLock(); // Another upload may be active
            try
            {
                // A GetNonPendingID result below zero means the document is still pending. Views
                // and sequences are then skipped, but markups are still fetched.
                if (this.SessionDocuments.Session.SessionUploader.GetNonPendingID(this.DocumentID) >= 0) //GetNonPendingID for document went through successfully ( not pending)
                {
                    // Verify if views & markups need to be downloaded.
                    // We will need to download the 3d views if they are out of sync.
                    // We will need to download markups if they are out of sync and the markup cache is invalidated
                    pCancellationToken.ThrowIfCancellationRequested();

                    if (SessionDocuments.Session.Version == StudioServerVersions.Version2_0)
                    {
                        DownloadProgress = StudioSessionDocument.DownloadingStage.SessionViews;
                        // The flag sent to the views download is the inverse of initialJoin.
                        mSessionView.Download(!initialJoin);
                    }

                    pCancellationToken.ThrowIfCancellationRequested();

                    // Always attempt to get the sequence set of the document
                    DownloadProgress = StudioSessionDocument.DownloadingStage.Sequences;
                    mSessionSequences.DownloadSequences();

                    pCancellationToken.ThrowIfCancellationRequested();

                }

                // Locking the SessionMarkups instance keeps this markup download apart from any
                // other code that locks the same object.
                lock (this.SessionMarkups)
                {
                    DownloadProgress = StudioSessionDocument.DownloadingStage.GettingMarkups;
                    mSessionMarkups.DownloadMarkups(pCancellationToken, initialJoin);
                }

                pCancellationToken.ThrowIfCancellationRequested();

                // Ready is reached only if nothing was thrown. After a throw the status stays
                // Downloading; when the call came from Download, its catch then sets the final
                // status.
                mDocument.TransferStatus = StudioRemoteDocument.TransferStatusEnum.Ready;
                // The completed event carries the open DradeZa document, so it is skipped while
                // none exists.
                if (Document != null)
                    StudioEventPublisher.Instance.RaiseSessionDownloadDynamicContentCompleted(new SessionDownloadDynamicContentCompletedEventArgs(Document));
            }
            finally
            {
                ReleaseTransferLock();
            }

        }

        public void Close()
        {
            // Marshals itself to the UI thread and returns. The document is closed through its
            // owning Documents collection, and the status is set to Closed even when no document
            // was open.
            if (StudioContainer.Instance.GetInvoker().InvokeRequired) { StudioContainer.Instance.GetInvoker().Invoke(new Action(Close)); return; }
            if (mDocument.Document != null) mDocument.Document.Documents.Close(mDocument.Document, false);
            mDocument.OpenStatus = OpenStatusEnum.Closed;
        }

        #region Markup callbacks

        public void OnDocClose()
        {
            // Only releases the session markups; the open status is left unchanged until
            // OnDocClosed.
            mSessionMarkups.ReleaseSessionMarkups();
        }

        public void OnDocClosed()
        {
            mDocument.OpenStatus = OpenStatusEnum.Closed;
            mSessionMarkups.Close();
        }

        #endregion //Markup Callbacks

        public void SetPagePosition(string pPagePosition, string p3DPosition, bool pFollowing, bool pActivate)
        {
            // Null or empty positions, and a document that is not open, raise nothing. Otherwise
            // the event carries both positions, the two flags and the open document.
            if (!String.IsNullOrEmpty(pPagePosition))
            {
                var doc = Document;
                if (doc != null)
                    StudioEventPublisher.Instance.RaiseSessionPagePositionUpdated(new SessionPagePositionUpdatedEventArgs(
                        pPagePosition, p3DPosition, pFollowing, pActivate, doc));
            }
        }

        /// <summary>
        /// Override a session document with a new local file.
        /// </summary>
        /// <param name="pFilePath"></param>
        /// <param name="pCloseFile"></param>
        /// <returns></returns>
        public bool SaveAs(string pFilePath, bool pCloseFile)
        {
            // Every attendee of the client's active session is included, keyed by user ID as a
            // string.
            HashSet<string> userSet = new HashSet<string>();
            foreach (IStudioSessionAttendee sessionUsr in StudioManager.Client.ActiveSession.SessionAttendees)
            {
                userSet.Add(sessionUsr.UserID.ToString());
            }
            return SaveAs(pFilePath, pCloseFile, userSet);
        }


        /// <summary>
        /// Overrides a session document with a new local file.
        /// </summary>
        /// <param name="pFilePath"></param>
        /// <param name="pCloseFile"></param>
        /// <param name="pUserSet"></param>
        /// <returns></returns>
        public bool SaveAs(string pFilePath, bool pCloseFile, ISet<string> pUserSet)
        {
            // The dialog service receives the remote document along with DownloadAndOpen and Close
            // as delegates, and its result is returned unchanged.
            return StudioContainer.Instance.Dialogs.SessionDocumentSaveAs(pFilePath, pCloseFile, pUserSet,
                mDocument, DownloadAndOpen, Close);
        }

        public string LocalPath
        {
            get { return this.GetLocalFileName(); }
        }

        /// <summary>
        /// Version1_0 turns 3D markup views off and Version2_0 turns them on; other versions leave
        /// the flag untouched here. The callback then receives whether the session user is host or
        /// has full control.
        /// </summary>
        public void UpdatePermissions(int pPermissions)
        {
            mDocument.UpdatePermissions(pPermissions);
            switch (SessionDocuments.Session.Version)
            {
                case StudioServerVersions.Version1_0:
                    mDocument.Enable3DMarkupViews = false;
                    break;
                case StudioServerVersions.Version2_0:
                    mDocument.Enable3DMarkupViews = true;
                    break;
            }
            // The callback is copied to a local before the null check so that a concurrent reset
            // between the check and the call cannot cause a null call.
            var updatePermissionHandler = OnPermissionUpdated;
            if (updatePermissionHandler != null)
                updatePermissionHandler(SessionDocuments.Session.HostOrFullControl);
        }

        public Action<bool> OnPermissionUpdated
        {
            get
            {
                return mOnPermissionUpdated;
            }
            set
            {
                mOnPermissionUpdated = value;
            }
        }

        public void CommitMarkups(Document pDocument, ISet<string> pUserSet)
        {
            // View IDs are mapped through the uploader's GetNonPendingID before the markups are
            // committed.
            mDocument.UpdateViewIDs(new Func<int, int>(GetNonPendingDocumentInstanceID));
            // The user set is copied, so later changes by the caller do not reach the commit; a
            // null set stays null.
            mDocument.CommitMarkups(pDocument, null,
                pUserSet != null ? new HashSet<string>(pUserSet) : null);
        }

        public DradeZa.Remote.TempFileStream GetFileStream(bool pWriteable)
        {
            return new DradeZa.Remote.TempFileStream(LocalPath, CRC, pWriteable, true, true);
        }

        public void SetPending()
        {
            // No need to do anything for session documents
        }

        #endregion

        #region Public Member Properties

        public DateTime Uploaded
        {
            get { return mDocument.UploadDate; }
        }

        public int RSize
        {
            get { return mDocument.RSize; }
        }

        public string Location
        {
            get { return mDocument.Location; }
        }
        public string SourceLocation
        {
            get { return mDocument.SourceLocation; }
        }


        /// <summary>
        /// Similar to StartDownload, but with no progress events, no status changes and no
        /// mDeleting check. A cached file that passes VerifyDocument is kept; otherwise it is
        /// deleted and fetched again through the operation that matches StorageLocation. Exceptions
        /// reach the caller.
        /// </summary>
        public void DownloadDocument(CancellationToken pCancelToken)
        {
            if (VerifyDocument(pCancelToken))
            {
                return;
            }

            if (File.Exists(LocalPath))
            {
                File.Delete(LocalPath);
            }

            IDownloadOperation downloadOperation = null;
            // StorageLocation returns only these two values, so downloadOperation is always
            // assigned before use.
            if (StorageLocation == StorageLocationType.AmazonS3Cloud)
            {
                downloadOperation = new AmazonS3SessionFileDownloadOperation(
                SessionDocuments.Session.StudioWebService,
                SessionDocuments.Session.SessionID,
                DocumentID,
                CRC,
                86400,
                Size);
            }
            else if (StorageLocation == StorageLocationType.StudioServerDB)
            {
                downloadOperation = new StudioDBSessionFileDownloadOperation(mDocument, SessionDocuments.Session.StudioWebService, SessionDocuments.Session);
            }

            downloadOperation.CancelToken = pCancelToken;
            downloadOperation.Download(LocalPath);
        }

        /// <summary>
        /// Checks run from cheap to costly: missing file, then length against Size, then a CRC pass
        /// over the file. For example, a 900-byte file for a Size of 1,000 fails at the length
        /// check without the CRC being computed.
        /// </summary>
        public bool VerifyDocument(CancellationToken pCancelToken)
        {
            var localPath = LocalPath;
            if (!File.Exists(localPath))
            {
                return false;
            }

            FileInfo fileInfo = new FileInfo(localPath);
            if (fileInfo.Length != mDocument.Size)
            {
                return false;
            }

            using (var temp = new TempFileStream(localPath, mDocument.CRC, false, true, true))
            {
                return temp.CheckCRC();
            }
        }


        #endregion


        #region Properties

        public DateTime UploadDate
        {
            get
            {
                return mDocument.UploadDate;
            }
        }

        /// <summary>
        /// Gets the percentage complete of the current operation.
        /// </summary>
        public float Progress
        {
            get
            {
                return mDocument.Progress;
            }
        }

        /// <summary>
        /// Resets the progress bar to 0%.
        /// </summary>
        /// <param name="totalProgress"></param>
        public void ProgressReset(int totalProgress)
        {
            // Each reset and each add raises a progress event with the new Progress value, so
            // views update on every change.
            mDocument.ProgressReset(totalProgress);
            StudioEventPublisher.Instance.RaiseSessionDocumentProgress(new SessionDocumentProgressEventArgs(this, Progress));
        }

        /// <summary>
        /// Adds to the current progress bar.
        /// </summary>
        /// <param name="progress"></param>
        public void ProgressAdd(int progress)
        {
            mDocument.ProgressAdd(progress);
            StudioEventPublisher.Instance.RaiseSessionDocumentProgress(new SessionDocumentProgressEventArgs(this, Progress));
        }

        public void Update(Mirilix.Studio.Data.ResponseObjects.FileProperty pData)
        {
            mDocument.Update(pData);
        }


        #region Download Dynamic Content callbacks
        /// <summary>
        /// A markup download starts a fresh count with a total of 0. Both callbacks switch the
        /// stage to DownloadingMarkups, replacing whatever stage was shown.
        /// </summary>
        public void ProgressMarkupDownloadReset()
        {
            DownloadProgress = StudioSessionDocument.DownloadingStage.DownloadingMarkups;
            ProgressReset(0);
        }

        public void ProgressMarkupDownloadAdd(int pAddByteLength)
        {
            DownloadProgress = StudioSessionDocument.DownloadingStage.DownloadingMarkups;
            ProgressAdd(pAddByteLength);
        }
        #endregion //Download Dynamic Content callbacks

        #region Markup Order

        /// <summary>
        /// Updates the order cache.
        /// </summary>
        /// <param name="pPageIndex"></param>
        /// <param name="pOrderCache"></param>
        public void UpdateOrder(int pPageIndex, IDictionary<int, double> pOrderCache)
        {
            // The order cache is copied before it is handed to the remote document.
            mDocument.UpdateOrder(pPageIndex, new Dictionary<int, double>(pOrderCache));
        }

        public Dictionary<int, double> BringToFront(IEnumerable<Annotation> pAnnotations, DradeZa.Page pPage, bool pInterGroup, MoveRemoteMarkupHandler pMoveHandler)
        {
            // The annotations are copied into a list so a lazy sequence is enumerated once. The
            // remote document returns the resulting order map.
            return mDocument.BringToFront(pAnnotations.ToList<Annotation>(), pPage, pInterGroup, pMoveHandler);
        }

        public Dictionary<int, double> SendToBack(IEnumerable<Annotation> pAnnotations, DradeZa.Page pPage, bool pInterGroup, MoveRemoteMarkupHandler pMoveHandler)
        {
            return mDocument.SendToBack(pAnnotations.ToList<Annotation>(), pPage, pInterGroup, pMoveHandler);
        }

        public Dictionary<int, double> BringForward(IEnumerable<Annotation> pAnnotations, DradeZa.Page pPage, bool pInterGroup, MoveRemoteMarkupHandler pMoveHandler)
        {
            return mDocument.BringForward(pAnnotations.ToList<Annotation>(), pPage, pInterGroup, pMoveHandler);
        }

        public Dictionary<int, double> SendBackward(IEnumerable<Annotation> pAnnotations, DradeZa.Page pPage, bool pInterGroup, MoveRemoteMarkupHandler pMoveHandler)
        {
            return mDocument.SendBackward(pAnnotations.ToList<Annotation>(), pPage, pInterGroup, pMoveHandler);
        }

        #endregion //Markup Order

        public CancellationToken TransferCancellationToken
        {
            get
            {
                // Created lazily on first read. Download disposes this source and puts a linked
                // one in its place, so the token returned depends on when it is read.
                if (mDownloadCancellationTokenSource == null)
                    mDownloadCancellationTokenSource = new CancellationTokenSource();
                return mDownloadCancellationTokenSource.Token;
            }
        }
        #endregion

        #region Public Member Functions
        public FileProperty GetData()
        {
            return mDocument.GetData();
        }



        // For the progress HUD
        public string ProgressString(bool pLineBreak)
        {
            // Returns empty unless downloading. Otherwise the text is bytes done, the localized
            // word for "of", total bytes, and the percent in parentheses; a Progress of 0.35 is
            // passed to FormatPercent as 35. The CRLF is prepended only on request.
            if (mDocument.TransferStatus != TransferStatusEnum.Downloading)
                return string.Empty;

            StringBuilder builder = new StringBuilder();
            if (pLineBreak)
                builder.Append("\r\n");

            builder.Append(PDFUtil.FormatSizeOfBytes(mDocument.ProgressBytes, false, false));
            builder.Append(' ');
            builder.Append(StudioContainer.Instance.Strings.StrOf);
            builder.Append(' ');
            builder.Append(PDFUtil.FormatSizeOfBytes(mDocument.ProgressTotal, false, false));
            builder.Append(" (");
            builder.Append(PDFUtil.FormatPercent(mDocument.Progress * 100));
            builder.Append(')');
            return builder.ToString();
        }

        public bool ShowSaveAsDialog()
        {
            string filePath = SaveAsDialog(FileName);
            // A null result from the dialog means the user cancelled. It is returned as false so
            // that the delete prompt treats it the same way, as is a save that fails.
            if (filePath == null)
                return false;
            // Closes the file after saving, and targets every attendee of the active session
            // through the two-argument SaveAs.
            return SaveAs(filePath, true);
        }

        /// <summary>
        /// Static, so it needs no document instance; it only forwards the name to the dialog
        /// service and returns that service's result.
        /// </summary>
        [HasAmbientContextDependencies]
        public static string SaveAsDialog(string pFilePath)
        {
            return StudioContainer.Instance.Dialogs.SessionDocumentSaveAsDialog(pFilePath);
        }

        public void Expire()
        {
            if (mDocument != null)
            {
                mDocument.Expire();
            }
        }

        /// <summary>
        /// Convert the pending-task Studio document to a real session document.
        /// </summary>
        /// <param name="pSessionDocuments"></param>
        /// <param name="pData"></param>
        /// <returns></returns>
        public static StudioSessionDocument BuildPendingDocument(SessionDocuments pSessionDocuments, Mirilix.Studio.Data.ResponseObjects.FileProperty pData)
        {
            // An ordinary construction, after which the markup helper is marked as having its
            // markup download started.
            StudioSessionDocument doc = new StudioSessionDocument(pSessionDocuments, pData);

            doc.SetMarkupDownloadStarted();
            return doc;
        }

        private void SetMarkupDownloadStarted()
        {
            mSessionMarkups.SetMarkupDownloadStarted();
        }

        #region Static Functions
        /// <summary>
        /// Gets the session document filename, given a session ID and document name.
        /// </summary>
        /// <param name="pSessionID"></param>
        /// <param name="pFileName"></param>
        /// <returns></returns>
        public static string GetLocalFileName(string pSessionID, string pFileName)
        {
            // The cache folder is session cache root, then server URL, then session ID, and it is
            // created on demand.
            string cache = System.IO.Path.Combine(SessionCacheService.SessionCacheRoot, StudioContainer.Instance.ResolveServerProvider().URL, pSessionID);
            if (!Directory.Exists(cache))
                Directory.CreateDirectory(cache);

            // Every cached copy gets the .btf extension whatever the source type, so "plan.pdf"
            // becomes "plan.btf".
            string fileName = System.IO.Path.ChangeExtension(pFileName, ".btf");
            string localPath = System.IO.Path.Combine(cache, fileName);
            // A name whose directory parts lead outside the cache, such as "..\plan.pdf", is cut
            // down to its last segment, "plan.btf". If even that resolves outside the folder, an
            // ArgumentException is thrown instead of a path being returned.
            if (!IsInsideFolder(cache, localPath))
            {
                localPath = System.IO.Path.Combine(cache, System.IO.Path.GetFileName(fileName));
                if (!IsInsideFolder(cache, localPath))
                    throw new ArgumentException("The document file name does not resolve to a file in the session cache folder.", "pFileName");
            }
            return localPath;
        }

        private static bool IsInsideFolder(string pFolder, string pPath)
        {
            // A trailing separator is forced onto the folder so that a sibling sharing its prefix
            // does not match. With folder C:\c\s1 the prefix is C:\c\s1\, which C:\c\s10\a.btf
            // does not start with. Both paths are made absolute first, and the comparison ignores
            // case.
            string folder = System.IO.Path.GetFullPath(pFolder).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            return System.IO.Path.GetFullPath(pPath).StartsWith(folder, StringComparison.OrdinalIgnoreCase);
        }
        #endregion

        #endregion

        #region Private Member Functions
        /// <summary>
        /// Repeats the views and sequences steps of DownloadDynamicContent, without the transfer
        /// lock, markups or the Ready status. DownloadAndOpen passes it as the OpenDocument
        /// callback.
        /// </summary>
        private void DownloadPaste(CancellationToken pCancellationToken, bool pInitialJoin)
        {
            if (this.SessionDocuments.Session.SessionUploader.GetNonPendingID(this.DocumentID) >= 0) //if this document is not pending
            {
                pCancellationToken.ThrowIfCancellationRequested();

                //only non-live versions have views
                if (SessionDocuments.Session.Version == StudioServerVersions.Version2_0)
                {
                    DownloadProgress = StudioSessionDocument.DownloadingStage.SessionViews;
                    mSessionView.Download(!pInitialJoin);
                }

                pCancellationToken.ThrowIfCancellationRequested();

                // Always attempt to get the sequence set of the document
                DownloadProgress = StudioSessionDocument.DownloadingStage.Sequences;
                mSessionSequences.DownloadSequences();

                pCancellationToken.ThrowIfCancellationRequested();

            }
        }

        private bool StartDownload(CancellationToken pCancellationToken)
        {
            var ct = pCancellationToken;
            IDownloadOperation downloadOperation = null;
            // As in DownloadDocument, one of the two operations is always chosen.
            if (StorageLocation == StorageLocationType.AmazonS3Cloud)
            {
                downloadOperation = new AmazonS3SessionFileDownloadOperation(
                SessionDocuments.Session.StudioWebService,
                SessionDocuments.Session.SessionID,
                DocumentID,
                CRC,
                86400,
                Size);
            }
            else if (StorageLocation == StorageLocationType.StudioServerDB)
            {
                downloadOperation = new StudioDBSessionFileDownloadOperation(mDocument, SessionDocuments.Session.StudioWebService, SessionDocuments.Session);
            }

            downloadOperation.CancelToken = ct;
            // Each transfer event is cancelled once the client has left the session or Delete has
            // set mDeleting. Only increments that are not cancelled are added, cast to int.
            EventHandler<TransferEventArgs> handler = (sender, e) =>
            {
                e.Cancel = !StudioManager.Client.InSession || mDeleting;
                if (!e.Cancel && !ct.IsCancellationRequested)
                    ProgressAdd((int)e.Increment);
            };

            // The checks around the transfer turn a cancelled token into
            // OperationCanceledException, which Download records as DownloadCancelled.
            ct.ThrowIfCancellationRequested();
            downloadOperation.DownloadProgressEvent += handler;
            bool complete2 = downloadOperation.Download(mLocalFileName);
            ct.ThrowIfCancellationRequested();
            return complete2;
        }

        /// <summary>
        /// Returns true only for an existing file whose length equals Size and whose CRC matches. A
        /// wrong length or a CRC mismatch deletes the file, so the caller downloads from scratch.
        /// Delete errors here are not caught and reach Download's general catch.
        /// </summary>
        private bool isDownloaded()
        {
            bool complete = false;
            if (File.Exists(mLocalFileName))
            {
                // Incomplete files will have a different file size.  Resume download if this happens.
                var fileInfo = new FileInfo(mLocalFileName);
                if (fileInfo.Length == mDocument.Size)
                {
                    DradeZa.Remote.TempFileStream file = new DradeZa.Remote.TempFileStream(mLocalFileName, mDocument.CRC, false, true, true);
                    try
                    {
                        if (file.CheckCRC())
                        {
                            complete = true;
                        }
                        else
                        {
                            // The stream is closed before the delete because it holds the file
                            // open; the finally closes it again.
                            file.Close();
                            File.Delete(mLocalFileName);
                        }
                    }
                    finally
                    {
                        if (file != null)
                        {
                            file.Close();
                        }
                        file = null;
                    }
                }
                else
                {
                    File.Delete(mLocalFileName);
                }
            }
            return complete;
        }
        #endregion //Private Member Functions


        #region Private Member Variables
        /// <summary>
        /// Guards DownloadAndOpen so that one open attempt runs per document at a time.
        /// </summary>
        private readonly SemaphoreSlim mDownloadAndOpenSemaphore;
        private readonly DradeZa.Remote.StudioRemoteDocument mDocument;

        /// <summary>
        /// The owning list, and the route to the session, uploader and versions used throughout.
        /// </summary>
        private SessionDocuments mSessionDocuments;
        private SessionMarkups mSessionMarkups;
        private SessionSequences mSessionSequences;
        private SessionViews mSessionView;
        /// <summary>
        /// Set in Delete and not reset anywhere in this class; StartDownload's progress handler
        /// reads it to cancel transfers.
        /// </summary>
        private bool mDeleting = false;
        /// <summary>
        /// Replaced on each Download by a linked source, cancelled by Delete during a download, and
        /// created plain by TransferCancellationToken when it is missing.
        /// </summary>
        private CancellationTokenSource mDownloadCancellationTokenSource;
        /// <summary>
        /// Cached path of the .btf copy in the session cache folder, filled by GetLocalFileName.
        /// </summary>
        private string mLocalFileName;
        private StudioSessionDocument.DownloadingStage mDownloadProgress;
        #endregion 


        #region Session Markups Support
        /// <summary>
        /// Single-slot lock held by DownloadDynamicContent across views, sequences and markups. The
        /// public acquire and release methods let other code share it.
        /// </summary>
        SemaphoreSlim mTransferSemaphore = new SemaphoreSlim(1); //http download & upload & finish session acquire
        private Action<bool> mOnPermissionUpdated;

        /// <summary>
        /// Maps an ID through the uploader's GetNonPendingID; CommitMarkups uses it to rewrite view
        /// IDs.
        /// </summary>
        private int GetNonPendingDocumentInstanceID(int pDocumentInstanceID)
        {
            return this.SessionDocuments.Session.SessionUploader.GetNonPendingID(pDocumentInstanceID);
        }

        public void AcquireTransferLock()
        {
            // Blocks with no timeout and no token. Every acquire must be paired with
            // ReleaseTransferLock, or later transfers wait forever.
            mTransferSemaphore.Wait();
        }
        public void ReleaseTransferLock()
        {
            mTransferSemaphore.Release();
        }
        #endregion //Session Markups Support

        /// <summary>
        /// Sub-stages of the Downloading status. Document covers the file itself, and the rest
        /// follow the order DownloadDynamicContent and the markup callbacks set them; StatusString
        /// gives each its own text.
        /// </summary>
        public enum DownloadingStage
        {
            Document,
            ContentLock,
            SessionViews,
            Sequences,
            GettingMarkups,
            DownloadingMarkups
        }

        public DownloadingStage DownloadProgress
        {
            get
            {
                return mDownloadProgress;
            }
            set
            {
                // Raises the update event only on a change, like TransferStatus, so the markup
                // callbacks that set DownloadingMarkups on every chunk raise it once.
                if (mDownloadProgress != value)
                {
                    mDownloadProgress = value;
                    StudioEventPublisher.Instance.RaiseSessionDocumentUpdated();
                }
            }

        }

    }
}
