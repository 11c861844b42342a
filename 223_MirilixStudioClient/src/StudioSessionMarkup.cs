/*
 * Keeps one markup of a session document in step with the server: its cached local file and its
 * resource files. The constructor builds a StudioRemoteMarkup from the document ID, session ID and
 * server URL, then registers this instance with the owning SessionMarkups through AddWaiting.
 * Markup bytes reach the cache either through Process, which writes bytes the caller already has,
 * or Download, which fetches them first. Both set the remote markup to Downloading before locking
 * it, so a call that arrives during a download is skipped. DownloadRequired checks the cache's
 * length and CRC, and DownloadResources fetches resources in one batch, records them on the remote
 * markup and, when the markup belongs to the current user, deletes server resources that are no
 * longer listed.
 */
namespace Mirilix.Studio.Client
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using DradeZa.Remote;
    using DradeZa.Util;
    using MirilixCollaborationResponse = Mirilix.Studio.Client.SDK.Data.MirilixCollaborationResponse;

    public class StudioSessionMarkup : IStudioSessionMarkup, IComparable<IStudioSessionMarkup>
    {
        /// <summary>
        /// Owning markup collection; the download methods reach the session document and the
        /// session through it.
        /// </summary>
        SessionMarkups api;

        public StudioRemoteMarkup RemoteMarkup
        {
            get { return _studioRemoteMarkup; }
        }

        /// <summary>
        /// Holds the markup's data, status and resource list, and names the cache file; Process,
        /// Download and DownloadRequired lock on it while they write or check that file.
        /// </summary>
        private StudioRemoteMarkup _studioRemoteMarkup;

        /// <summary>
        /// Sum of the sizes of every resource in the list last handled by DownloadResources;
        /// DownloadResource divides the bytes received so far by it to report progress.
        /// </summary>
        private int _totalDataSize = 0;
        /// <summary>
        /// Bytes received by DownloadResource since DownloadResources last set this back to zero.
        /// </summary>
        private int _resourceProgress = 0;

        /// <summary>
        /// The Markup's unique identifier from the data object
        /// </summary>
        public int MarkupID
        {
            get { return (_studioRemoteMarkup).MarkupID; }
            set { (_studioRemoteMarkup).MarkupID = value; }
        }

        public IStudioSessionDocument Document
        {
            get { return api.SessionDocument; }
        }

        public StudioSessionMarkup(SessionMarkups pSessionMarkups, StudioRemoteDocument pRemoteDocument, Mirilix.Studio.Data.ResponseObjects.Markup pData)
        {
            api = pSessionMarkups;
            // The session ID is reached through the collection's session document, so
            // pSessionMarkups must already be attached to a session.
            _studioRemoteMarkup = new StudioRemoteMarkup(pRemoteDocument.DocumentID, pSessionMarkups.SessionDocument.SessionDocuments.Session.SessionID, StudioContainer.Instance.ResolveServerProvider().URL, pData);
            // AddWaiting comes after the remote markup is built because MarkupID reads from it and
            // would fail on a null field.
            api.AddWaiting(MarkupID, this);
        }

        public string GetPopupString()
        {
            return (_studioRemoteMarkup).GetPopupString();
        }

        public void UpdateExceptResources(Mirilix.Studio.Data.ResponseObjects.Markup pData)
        {
            (_studioRemoteMarkup).Update(pData);
        }

        public void Update(Mirilix.Studio.Data.ResponseObjects.Markup pData)
        {
            // ResourceCount is read only after the new data is applied, so the decision to fetch
            // resources follows the updated markup; a count of zero skips the server call.
            UpdateExceptResources(pData);

            if (_studioRemoteMarkup.ResourceCount > 0)
            {
                DownloadResources();
            }
        }

        public Mirilix.Studio.Data.ResponseObjects.Markup GetData()
        {
            return _studioRemoteMarkup.GetData();
        }

        public void UpdatePopup(string pPopup)
        {
            (_studioRemoteMarkup).UpdatePopup(pPopup);
        }

        /// <summary>
        /// Determines if the cached file's CRC matches that of the data object
        /// </summary>
        private bool ckValid()
        {
            return (_studioRemoteMarkup).CheckCRC();
        }

        public int GetSize()
        {
            return (_studioRemoteMarkup).Size;
        }

        /// <summary>
        /// Writes markup bytes that the caller already holds to the cache file, using the same
        /// steps as Download but without the web-service call.
        /// </summary>
        public void Process(byte[] markupData)
        {
            IStudioSessionDocument document = this.api.SessionDocument;
            SessionDocuments documents = document.SessionDocuments;
            IStudioSession session = documents.Session;

            try
            {
                // If the markup is already Downloading, or the session is exiting, the call
                // returns without writing anything.
                if ((this._studioRemoteMarkup.Status != StudioRemoteMarkup.MarkupStatusEnum.Downloading) &&
                        !session.ExitSessionCancelToken.IsCancellationRequested)
                {
                    // Status is set before the lock is taken, so another caller that sees
                    // Downloading backs off instead of queuing on the lock.
                    this._studioRemoteMarkup.Status = StudioRemoteMarkup.MarkupStatusEnum.Downloading;
                    lock (this._studioRemoteMarkup)
                    {
                        // Null data marks the markup DownloadFailed and leaves any existing cache
                        // file untouched, because the file has not yet been opened.
                        if (markupData == null)
                        {
                            this._studioRemoteMarkup.Status = StudioRemoteMarkup.MarkupStatusEnum.DownloadFailed;
                            return;
                        }
                        bool complete = false;
                        // FileMode.Create truncates an earlier cache file, and FileShare.Read lets
                        // readers open it while it is being written.
                        using (var stream = new FileStream(this._studioRemoteMarkup.GetLocalFileName(), FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
                        {
                            try
                            {
                                stream.Write(markupData, 0, markupData.Length);
                                _studioRemoteMarkup.Status = StudioRemoteMarkup.MarkupStatusEnum.Ready;
                                complete = true;
                            }
                            finally
                            {
                                if (stream != null)
                                {
                                    stream.Close();
                                }
                                // If the write threw, complete is still false and the partial file
                                // is deleted; the exception then reaches the outer catch.
                                if (!complete)
                                {
                                    _studioRemoteMarkup.DeleteCachedFile();
                                }
                            }
                        }
                    }
                    _studioRemoteMarkup.Status = StudioRemoteMarkup.MarkupStatusEnum.Ready;
                }
            }
            catch (Exception ex) //FB156178
            {
                // Any failure, including one from opening the file, is logged and leaves the
                // markup DownloadFailed instead of propagating.
                PDFUtil.Report.Err(ex);
                this._studioRemoteMarkup.Status = StudioRemoteMarkup.MarkupStatusEnum.DownloadFailed;
            }
        }

        /// <summary>
        /// Downloads data for the markup and stores it to the temp directory
        /// </summary>
        public void Download()
        {
            IStudioSessionDocument document = this.api.SessionDocument;
            SessionDocuments documents = document.SessionDocuments;
            IStudioSession session = documents.Session;

            IStudioClient client = StudioManager.Client;
            IStudioWebService webServices = client == null ? null : client.StudioWebService;

            // Resources are fetched first whenever the markup lists any, even if the markup bytes
            // cannot be fetched afterwards; DownloadResources makes its own checks on the client
            // and session.
            if (this.HasResources)
            {
                this.DownloadResources();
            }

            // Without a client or web service the markup bytes are not fetched and the status is
            // left as it was.
            if ((webServices != null) && (client != null))
            {
                try
                {
                    byte[] markupData = null;

                    if ((this._studioRemoteMarkup.Status != StudioRemoteMarkup.MarkupStatusEnum.Downloading)
                        && !session.ExitSessionCancelToken.IsCancellationRequested)
                    {
                        this._studioRemoteMarkup.Status = StudioRemoteMarkup.MarkupStatusEnum.Downloading;
                        lock (this._studioRemoteMarkup)
                        {
                            bool complete = false;
                            // The cache file is created before the server call, so a null reply
                            // would leave an empty file behind.
                            using (var stream = new FileStream(this._studioRemoteMarkup.GetLocalFileName(), FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
                            {
                                try
                                {
                                    markupData = webServices.DownloadMarkup(session.SessionID, document.DocumentID, _studioRemoteMarkup.MarkupID);
                                    if (markupData == null)
                                    {
                                        this._studioRemoteMarkup.Status = StudioRemoteMarkup.MarkupStatusEnum.DownloadFailed;
                                        // Returning here skips setting complete, so the finally
                                        // block deletes the empty file before the method exits.
                                        return;
                                    }
                                    stream.Write(markupData, 0, markupData.Length);
                                    this._studioRemoteMarkup.Status = StudioRemoteMarkup.MarkupStatusEnum.Ready;
                                    complete = true;
                                }
                                finally
                                {
                                    if (stream != null)
                                    {
                                        stream.Close();
                                    }
                                    if (!complete)
                                    {
                                        _studioRemoteMarkup.DeleteCachedFile();
                                    }
                                }
                            }
                        }

                        this._studioRemoteMarkup.Status = StudioRemoteMarkup.MarkupStatusEnum.Ready;
                    }
                }
                catch (Exception ex) //FB155814
                {
                    // Failures from the server call, the file open or the write are logged and
                    // mark the markup DownloadFailed.
                    PDFUtil.Report.Err(ex);
                    this._studioRemoteMarkup.Status = StudioRemoteMarkup.MarkupStatusEnum.DownloadFailed;
                }
            }
        }

        /// <summary>
        /// Determines if a download is required because the data in the server doesn't match what is cached
        /// </summary>
        public bool DownloadRequired()
        {
            // The lock keeps this check from running while Process or Download is writing the same
            // file.
            lock (this._studioRemoteMarkup)
            {
                string remoteFileName = _studioRemoteMarkup.GetLocalFileName();

                if (File.Exists(remoteFileName))
                {
                    FileInfo fi = new FileInfo(remoteFileName);
                    // Both length and CRC must match. For example, a cached file of 1,000 bytes
                    // against a Size of 1,024 is deleted and true is returned, and the CRC is
                    // never computed.
                    if ((fi.Length == this._studioRemoteMarkup.Size) && this.ckValid())
                    {
                        // A valid cache counts as Ready, so the caller can skip the download.
                        this._studioRemoteMarkup.Status = StudioRemoteMarkup.MarkupStatusEnum.Ready;
                        return false;
                    }
                    File.Delete(remoteFileName);
                }

                // A missing file also means a download is required.
                return true;
            }
        }

        #region Resources

        /// <summary>
        /// A flag indicating if there are resources for this markup
        /// </summary>
        public bool HasResources
        {
            get { return _studioRemoteMarkup.ResourceCount > 0; }
        }

        /// <summary>
        /// Downloads resource information from the server and then downloads all resources for a markup.
        /// </summary>
        public bool DownloadResources()
        {
            // Passing null makes the overload ask the server for the resource list.
            return DownloadResources(null);
        }

        /// <summary>
        /// Downloads all resources for a markup as identified by the given collection of resources.
        /// </summary>
        /// <param name="rtn"></param>
        public bool DownloadResources(IEnumerable<Mirilix.Studio.Data.ResponseObjects.MarkupResource> rtn)
        {
            // Records whether the started event was published, so the catch publishes the finished
            // event only to pair with it.
            bool started = false;
            try
            {
                IStudioSession session = api.SessionDocument.SessionDocuments.Session;

                IStudioClient client = StudioManager.Client;
                IStudioWebService webServices = client == null ? null : client.StudioWebService;

                string serverURL = StudioContainer.Instance.ResolveServerProvider().URL;

                // With no session, a cancelled transfer, or no client or web service, no event is
                // published and false is returned.
                if ((session != null) && (!session.TransferCancelToken.IsCancellationRequested) &&
                    (client != null) && (webServices != null))
                {
                    if (rtn == null)
                    {
                        // Get all Markup Resources for this Markup
                        MirilixCollaborationResponse resp = webServices.GetMarkupResources(_studioRemoteMarkup.MarkupID);
                        if (resp != null)
                        {
                            // Select is lazy, so MarkupResource.Convert runs again each time rtn
                            // is enumerated, once for the Sum and once for the Select below.
                            rtn = resp.MarkupResources.Select(MarkupResource.Convert);
                        }

                        // A null response leaves rtn null, so the method returns false before any
                        // event is published.
                        if (rtn == null) return false;
                    }

                    StudioEventPublisher.Instance.Publish(new SessionDownloadMarkupResourceStartedEventArgs(_studioRemoteMarkup.MarkupID));
                    started = true;

                    // The document's markup progress and this markup's counters start from zero on
                    // each call.
                    this.api.SessionDocument.ProgressMarkupDownloadReset();
                    // For example, resources of 300 and 700 bytes give a total of 1,000, against
                    // which DownloadResource later measures progress.
                    _totalDataSize = rtn.Sum(resource => resource.Size);

                    _resourceProgress = 0;
                    // Collects the name of every listed resource; the cleanup below uses it to
                    // find resources the server list no longer holds.
                    var downloadedFiles = new HashSet<string>();

                    List<StudioRemoteMarkupResource> remoteMarkResources = rtn.Select(resource => new StudioRemoteMarkupResource
                        (RemoteMarkup, serverURL, session.SessionID, resource)).ToList();
                    // Only resources with a non-negative ID that report a download is needed are
                    // requested; the rest are still recorded below.
                    List< StudioRemoteMarkupResource > filteredMarkResources = remoteMarkResources.Where(a => a.ResourceID >= 0 && a.DownloadRequired()).ToList();
                    // One batch call fetches every needed resource, with the IDs widened to long.
                    var retMarkupResources = webServices.DownloadMarkupResourceBatch(api.SessionDocument.DocumentID, filteredMarkResources.Select(a => (long)a.ResourceID).ToList());

                    foreach (var result in retMarkupResources)
                    {
                        // First throws if the batch returns an ID that was not requested; the
                        // outer catch then publishes the finished event and returns false.
                        var markupRes = filteredMarkResources.First(a => a.ResourceID == result.MarkupResourceID);

                        // Each returned resource writes its own data through its Process method.
                        markupRes.Process(result.data);
                    }
                        // Every listed resource, fetched or not, is added to the remote markup and
                        // its name is noted.
                        foreach (var resource in remoteMarkResources)
                    {
                        _studioRemoteMarkup.AddResource(resource);
                        downloadedFiles.Add(resource.Name);
                    }

                    if (_studioRemoteMarkup != null)
                    {
                        // Stale resources are deleted only when the markup's UserID equals the
                        // current client's user ID, compared ignoring case.
                        if (string.Compare(_studioRemoteMarkup.UserID, client.UserID.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            foreach (var resource in _studioRemoteMarkup.Resources)
                            {
                                try
                                {
                                    // A resource with a positive ID whose name is missing from the
                                    // fetched list is deleted on the server and removed locally; a
                                    // failure for one resource is logged and the loop goes on.
                                    if ((resource.ResourceID > 0) && (!downloadedFiles.Contains(resource.Name)))
                                    {
                                        webServices.DeleteMarkupResource(_studioRemoteMarkup.MarkupID, resource.ResourceID);
                                        _studioRemoteMarkup.RemoveResource(resource);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    PDFUtil.Report.Err(ex);
                                }
                            }
                        }
                    }

                    // The finished event pairs with the started event published above.
                    StudioEventPublisher.Instance.Publish(new SessionDownloadMarkupResourceFinishedEventArgs(_studioRemoteMarkup.MarkupID));

                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                // The failure is logged, and a download that was announced as started is
                // announced as finished.
                PDFUtil.Report.Err(ex);
                if (started)
                {
                    StudioEventPublisher.Instance.Publish(new SessionDownloadMarkupResourceFinishedEventArgs(_studioRemoteMarkup.MarkupID));
                }
                return false;
            }
        }

        /// <summary>
        /// Attempts to download the given resource
        /// </summary>
        public bool DownloadResource(StudioRemoteMarkupResource pRemoteMarkupRes)
        {
            // Fetches a single resource through the web service, reusing the cached file when it
            // needs no download.
            IStudioSessionDocument document = this.api.SessionDocument;
            SessionDocuments documents = document.SessionDocuments;
            IStudioSession session = documents.Session;

            IStudioClient client = StudioManager.Client;
            IStudioWebService webServices = client.StudioWebService;

            try
            {
                // As with the markup, Downloading is set before the lock, so a concurrent call
                // returns false instead of waiting.
                if ((pRemoteMarkupRes.Status != StudioRemoteMarkup.MarkupStatusEnum.Downloading)
                    && !session.ExitSessionCancelToken.IsCancellationRequested)
                {
                    pRemoteMarkupRes.Status = StudioRemoteMarkup.MarkupStatusEnum.Downloading;

                    byte[] markupResourceData = null;

                    lock (pRemoteMarkupRes)
                    {
                        string fileName = pRemoteMarkupRes.GetLocalFileName();
                        if (File.Exists(fileName))
                        {
                            // A cached file that needs no download counts as Ready and, when
                            // resource progress is on, its length is added to the document's
                            // progress as if it had been fetched.
                            if (!pRemoteMarkupRes.DownloadRequired()) //if no download required on cache file.  validate CRC case FB:109194
                            {
                                pRemoteMarkupRes.Status = StudioRemoteMarkup.MarkupStatusEnum.Ready;
                                if (StudioContainer.Instance.ResourceProgressEnabled)
                                {
                                    FileInfo fi = new FileInfo(fileName);
                                    this.api.SessionDocument.ProgressMarkupDownloadAdd((int)fi.Length);
                                }
                                return true;
                            }
                            // Otherwise the outdated file is deleted before the fetch.
                            File.Delete(fileName);
                        }
                    
                        markupResourceData = webServices.DownloadMarkupResource(session.SessionID, _studioRemoteMarkup.MarkupID, pRemoteMarkupRes.ResourceID);
                        if (markupResourceData == null)
                        {
                            pRemoteMarkupRes.Status = StudioRemoteMarkup.MarkupStatusEnum.DownloadFailed;
                            return false;
                        }

                        pRemoteMarkupRes.Process(markupResourceData);

                        _resourceProgress += markupResourceData.Length;
                        // Progress is the share of _totalDataSize received so far. For example,
                        // 250 new bytes after 500 earlier ones against a total of 1,000 gives
                        // 0.75.
                        float progress = (float)_resourceProgress / (float)_totalDataSize;
                        if (StudioContainer.Instance.ResourceProgressEnabled)
                        {
                            this.api.SessionDocument.ProgressMarkupDownloadAdd(markupResourceData.Length);
                        }

                        // The progress event is published whether or not resource progress is
                        // enabled.
                        StudioEventPublisher.Instance.Publish(new SessionDownloadResourceProgressUpdatedEventArgs(_studioRemoteMarkup.MarkupID, progress));
                    }

                    pRemoteMarkupRes.Status = StudioRemoteMarkup.MarkupStatusEnum.Ready;

                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                // Failures are logged, mark the resource DownloadFailed and lead to the final
                // return of false.
                PDFUtil.Report.Err(ex);
                pRemoteMarkupRes.Status = StudioRemoteMarkup.MarkupStatusEnum.DownloadFailed;
            }

            return false;
        }

        /// <summary>
        /// Returns the remote resource that matches the given ID
        /// </summary>
        public StudioRemoteMarkupResource FindRemoteResource(string pID)
        {
            return (_studioRemoteMarkup).FindRemoteResource(pID);
        }

        /// <summary>
        /// Adds a markup resource to the internal list.
        /// </summary>
        public StudioRemoteMarkupResource AddMarkupResource(int pResourceID, int pDataSize, string pCRC, DateTime pModified, string pName)
        {
            // Creates a resource record for this markup, stamped with the current client's user
            // ID, the session ID and the server URL, and adds it to the remote markup; no
            // web-service call is made here.
            IStudioClient client = StudioManager.Client;
            IStudioSession session = this.api.SessionDocument.SessionDocuments.Session;
            string serverUrl = StudioContainer.Instance.ResolveServerProvider().URL;

            StudioRemoteMarkupResource tmpRes = new StudioRemoteMarkupResource(this._studioRemoteMarkup.MarkupID, this._studioRemoteMarkup.DocumentID,
                serverUrl, session.SessionID, pResourceID, pDataSize, pCRC, pModified, pName, client.UserID.ToString());

            this._studioRemoteMarkup.AddResource(tmpRes);

            return tmpRes;
        }

        #endregion

        #region ICompare

        /// <summary>
        /// Compares to 'other' and returns a value based on their comparative value
        /// </summary>
        public int CompareTo(IStudioSessionMarkup other)
        {
            if (other != null)
            {
                // Ordering is delegated to the remote markups.
                return _studioRemoteMarkup.CompareTo(other.RemoteMarkup);
            }

            // A null other sorts after this instance, since -1 places this one first.
            return -1;
        }

        public bool IsPendingUpload
        {
            get
            {
                return _isPendingAdd;
            }
            set
            {
                _isPendingAdd = value;
            }
        }

        /// <summary>
        /// Backing field for IsPendingUpload; false until set.
        /// </summary>
        private bool _isPendingAdd = false;

        #endregion
    }
}
