/*
 * Wraps one remote markup of a session document and keeps its data in a local cache file, along
 * with the resources attached to it. The constructor builds the StudioRemoteMarkup and registers
 * this object with its SessionMarkups collection under its markup ID. Process stores bytes the
 * caller already has. Download fetches them, in one call or in chunks when the size exceeds the
 * transfer chunk size. Both first pull resources, then check the ProtectedState and session-exit
 * guard, and leave Status as GoodSource or Unavailable. DownloadResources drives ResourceDownload
 * once per resource, and the two share the byte-progress fields.
 */
using DradeZa;
using DradeZa.Remote;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Utilities;
using Mirilix.Windows.Tabs.Studio.Views;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
    using PDF = DradeZa;
    using Markup = Mirilix.Studio.Data.ResponseObjects.Markup;
    using StudioContainer = Mirilix.Windows.Tabs.Studio.Models.StudioContainer;
    using IStudioWebService = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IStudioWebService;
    using SessionDocuments = Mirilix.Windows.Tabs.Studio.Views.SessionDocuments;
    public class StudioSessionMarkup : IStudioSessionMarkup, IComparable<IStudioSessionMarkup>
    {
        /// <summary>
        /// This is the owning collection. The document, its SessionDocuments and the session are
        /// all reached through it.
        /// </summary>
        private SessionMarkups _SessionMarkups;
        /// <summary>
        /// Holds the markup's data, status, cache file name and resources. It is also the lock
        /// object for cache file writes and checks in Process, Download and DownloadRequired.
        /// </summary>
        private StudioRemoteMarkup _RemoteMarkup;
        /// <summary>
        /// Total byte size of all resources in the list from the latest DownloadResources call. It
        /// is the denominator of the resource progress fraction.
        /// </summary>
        private int _SessionMarkupResourcesCount = 0;
        /// <summary>
        /// Bytes received from the server so far during the current DownloadResources call.
        /// Resources taken from the cache are not added here.
        /// </summary>
        private int _SessionMarkupResourcesBytesProgress = 0;

        public StudioRemoteMarkup RemoteMarkup
        {
            get { return _RemoteMarkup; }
        }

        /// <summary>
        /// Reads and writes straight through to the remote markup, so it can only be used once the
        /// constructor has created that object.
        /// </summary>
        public int MarkupID
        {
            get
            {
                return _RemoteMarkup.MarkupID;
            }
            set
            {
                _RemoteMarkup.MarkupID = value;
            }
        }

        public IStudioSessionDocument Document
        {
            get { return _SessionMarkups.SessionDocument; }
        }


        public StudioSessionMarkup(SessionMarkups pSessionMarkups, StudioRemoteDocument pRemoteDocument, Markup pData)
        {
            _SessionMarkups = pSessionMarkups;
            // The remote markup must exist before AddMarkup below, because MarkupID reads from it.
            // The ID comes from pData, and the server URL is resolved once, here.
            _RemoteMarkup = new StudioRemoteMarkup(pRemoteDocument.DocumentID, pSessionMarkups.SessionDocument.SessionDocuments.Session.SessionID, StudioContainer.Instance.ResolveServerProvider().URL, pData);
            _SessionMarkups.AddMarkup(MarkupID, this);
        }

        #region //** PUBLIC METHODS
        public string GetPopupString()
        {
            return _RemoteMarkup.GetPopupString();
        }

        /// <summary>
        /// Refreshes the data, then fetches resources only when the markup has a server ID above
        /// zero and lists at least one resource.
        /// </summary>
        public void Update(Markup pData)
        {
            _RemoteMarkup.Update(pData);
            if (_RemoteMarkup.MarkupID > 0 && _RemoteMarkup.ResourceCount > 0)
            {
                DownloadResources();
            }
        }

        public Markup GetData()
        {
            return _RemoteMarkup.GetData();
        }


        public void UpdatePopup(string pPopup)
        {
            _RemoteMarkup.UpdatePopup(pPopup);
        }
        #endregion

        #region //** PRIVATE METHODS
        /// <summary>
        /// Delegates the checksum test that DownloadRequired uses.
        /// </summary>
        private bool CheckFile()
        {
            return _RemoteMarkup.CheckCRC();
        }

        public int GetSize()
        {
            return _RemoteMarkup.Size;
        }

       

        /// <summary>
        /// Writes bytes the caller already holds into the markup's cache file instead of fetching
        /// them. A null array marks the markup Unavailable and creates no file.
        /// </summary>
        public void Process(byte[] markupData)
        {
            StudioRemoteMarkup remotemarkup = this._RemoteMarkup;
            IStudioSessionDocument document = this._SessionMarkups.SessionDocument;
            SessionDocuments sessiondocuments = document.SessionDocuments;
            IStudioSession session = sessiondocuments.Session;
            // Resources are fetched before the status guard. They are pulled even when the markup
            // itself is then skipped as protected or because the session is exiting.
            if (HasResources)
            {
                DownloadResources();
            }

            try
            {
                //If the markup is already in a protected state or it is in the process of being interuptted, then do not process
                if (_RemoteMarkup.Status == StudioRemoteMarkup.MarkupStatusEnum.ProtectedState || session.ExitSessionCancelToken.IsCancellationRequested)
                {
                    return;
                }

                // Set before the lock is taken, so a second call arriving meanwhile sees
                // ProtectedState at the guard and returns instead of rewriting the file.
                _RemoteMarkup.Status = StudioRemoteMarkup.MarkupStatusEnum.ProtectedState;
                lock (remotemarkup)
                {
                    if (markupData == null)
                    {
                        _RemoteMarkup.Status = StudioRemoteMarkup.MarkupStatusEnum.Unavailable;
                        return;
                    }

                    bool flag = false;

                    // FileMode.Create truncates any existing cache file, and FileShare.Read lets
                    // readers open it during the write.
                    FileStream fileStream = new FileStream(_RemoteMarkup.GetLocalFileName(), FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                    try
                    {
                        fileStream.Write(markupData, 0, markupData.Length);
                        _RemoteMarkup.Status = StudioRemoteMarkup.MarkupStatusEnum.GoodSource;

                        flag = true;

                    }
                    finally
                    {
                        if (fileStream != null)
                        {
                            fileStream.Close();
                        }
                        // flag becomes true only after the full write. A throwing Write therefore
                        // leaves no partial cache file, and the exception goes on to the outer
                        // catch.
                        if (!flag)
                        {
                            _RemoteMarkup.DeleteCachedFile();
                        }
                    }
                }
                // Reached only when the lock block finished without returning, so a null array
                // keeps the markup Unavailable.
                _RemoteMarkup.Status = StudioRemoteMarkup.MarkupStatusEnum.GoodSource;
            }
            catch (Exception ex)
            {
                // Any failure, including opening the file, is reported and leaves the markup
                // Unavailable rather than protected.
                PDF.Util.PDFUtil.Report.Err(ex);
                _RemoteMarkup.Status = StudioRemoteMarkup.MarkupStatusEnum.Unavailable;
            }
        }
        /// <summary>
        /// Fetches the markup from the web service into the cache file. For chunked transfers it
        /// shows progress in the Studio tab's record control.
        /// </summary>
        public void Download()
        {
            StudioRemoteMarkup remotemarkup = this._RemoteMarkup;
            IStudioSessionDocument document = this._SessionMarkups.SessionDocument;
            SessionDocuments sessiondocuments = document.SessionDocuments;
            IStudioSession session = sessiondocuments.Session;
            IStudioClient studioClient = StudioManager.Client;
            IStudioWebService web = studioClient == null ? null : studioClient.StudioWebService;
            if (this.HasResources)
            {
                this.DownloadResources();
            }

            // With no client or web service, nothing is fetched and Status stays as it was. The
            // resource step above returns false in the same case.
            if (web == null || studioClient == null)
            {
                return;
            }

            try
            {
                //If the markup is already in a protected state or it is in the process of being interuptted, then do not process
                if (_RemoteMarkup.Status == StudioRemoteMarkup.MarkupStatusEnum.ProtectedState || session.ExitSessionCancelToken.IsCancellationRequested)
                {
                    return;
                }

                _RemoteMarkup.Status = StudioRemoteMarkup.MarkupStatusEnum.ProtectedState;
                byte[] markupData = null;
                lock (remotemarkup)
                {
                    bool flag = false;

                    FileStream fileStream = new FileStream(_RemoteMarkup.GetLocalFileName(), FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                    try
                    {
                        long cBuffer = StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD;

                        // Markups larger than one chunk go through the start, chunk and finalize
                        // operation with a progress bar. Markups at or below one chunk come in a
                        // single DownloadMarkup call.
                        if (_RemoteMarkup.Size > cBuffer)
                        {
                            var docTabStudio = Framework.Redline.Core.DockTabs["Studio"] as DockTabStudio;
                            var recordControl = docTabStudio.StudioPanel.RecordPanel.RecordControl;
                            recordControl.MarkupProgressBegin(_RemoteMarkup.MarkupID);

                            float prog = 0;

                            // The operation key identifies this transfer in every chunk call and
                            // in the finalize call.
                            string operationKey = web.DownloadMarkupStart(session.SessionID, document.DocumentID, MarkupID);

                            if (!String.IsNullOrEmpty(operationKey))
                            {
                                try
                                {
                                    int index = 0;
                                    int stateFlag = 0;
                                    int paramError = 0;

                                    // A negative stateFlag from the server ends the loop;
                                    // cancelling the transfer also ends it, and the partial file
                                    // is then deleted.
                                    while (stateFlag > -1 && !session.TransferCancelToken.IsCancellationRequested)
                                    {
                                        byte[] b = web.DownloadMarkupChunk(operationKey, StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD, ref stateFlag, out paramError);

                                        // A nonzero paramError aborts at once. The finally blocks
                                        // still finalize the operation, end the progress bar and
                                        // delete the partial file, because flag is false.
                                        if (paramError != 0)
                                        {
                                            _RemoteMarkup.Status = StudioRemoteMarkup.MarkupStatusEnum.Unavailable;
                                            return;
                                        }

                                        if (b != null)
                                        {
                                            index += b.Length;

                                            fileStream.Write(b, 0, b.Length);
                                            // index counts the bytes written so far. For example,
                                            // 3,000 bytes of a 12,000-byte markup gives a progress
                                            // of 0.25.
                                            prog = (float)index / (float)_RemoteMarkup.Size;
                                            recordControl.MarkupProgress(_RemoteMarkup.MarkupID, prog);
                                        }
                                    }

                                    // stateFlag is still non-negative here only when the loop
                                    // stopped for a cancelled transfer, so the markup is marked
                                    // Unavailable.
                                    if (stateFlag > -1)
                                    {
                                        _RemoteMarkup.Status = StudioRemoteMarkup.MarkupStatusEnum.Unavailable;
                                        return;
                                    }

                                    this._RemoteMarkup.Status = StudioRemoteMarkup.MarkupStatusEnum.GoodSource;
                                    flag = true;
                                }
                                finally
                                {
                                    // Runs on every exit from the chunk loop, including error
                                    // returns, so the server operation is always closed and the
                                    // progress bar removed.
                                    web.DownloadMarkupFinalize(operationKey);
                                    recordControl.MarkupProgressEnd(_RemoteMarkup.MarkupID);
                                }
                            }
                            else
                            {
                                // An empty operation key marks the markup Unavailable without
                                // writing, and flag stays false, so the outer finally deletes the
                                // empty file.
                                this._RemoteMarkup.Status = StudioRemoteMarkup.MarkupStatusEnum.Unavailable;
                                return;
                            }


                        }
                        else
                        {
                            // A null response counts as failure, and the markup is marked
                            // Unavailable.
                            markupData = web.DownloadMarkup(session.SessionID, document.DocumentID, _RemoteMarkup.MarkupID);

                            if (markupData != null)
                            {
                                fileStream.Write(markupData, 0, markupData.Length);
                                this._RemoteMarkup.Status = StudioRemoteMarkup.MarkupStatusEnum.GoodSource;

                                flag = true;
                            }
                            else
                            {
                                _RemoteMarkup.Status = StudioRemoteMarkup.MarkupStatusEnum.Unavailable;
                                return;
                            }
                        }
                    }
                    finally
                    {
                        if (fileStream != null)
                        {
                            fileStream.Close();
                        }
                        // Any return before flag is set, in either path, deletes the cache file,
                        // so an empty or truncated file is not kept.
                        if (!flag)
                        {
                            this._RemoteMarkup.DeleteCachedFile();
                        }
                    }
                }

                // Reached only after a successful write, since every failure path returns or
                // throws before this point.
                _RemoteMarkup.Status = StudioRemoteMarkup.MarkupStatusEnum.GoodSource;
            }
            catch (Exception ex)
            {
                PDF.Util.PDFUtil.Report.Err(ex);
                _RemoteMarkup.Status = StudioRemoteMarkup.MarkupStatusEnum.Unavailable;
            }

        }

        /// <summary>
        /// Returns false only when a cache file exists whose length equals the markup size and
        /// whose checksum passes, and then marks the markup GoodSource. A mismatched file is
        /// deleted and true is returned, as it is when no file exists. Uses the same lock as the
        /// writers, so a file is not checked while it is being written.
        /// </summary>
        public bool DownloadRequired()
        {
            lock (_RemoteMarkup)
            {
                string filename = _RemoteMarkup.GetLocalFileName();
                if (System.IO.File.Exists(filename))
                {
                    System.IO.FileInfo fi = new System.IO.FileInfo(filename);
                    if (fi.Length == _RemoteMarkup.Size && CheckFile())
                    {
                        _RemoteMarkup.Status = StudioRemoteMarkup.MarkupStatusEnum.GoodSource;
                        return false;
                    }
                    else
                    {
                        System.IO.File.Delete(filename);
                    }

                }
                return true;
            }
        }
        #endregion

        #region //** RESOURCES
        public bool HasResources
        {
            // True when the markup lists at least one resource. This count, not the state of the
            // local cache, decides whether resource downloads start.
            get { return (_RemoteMarkup.ResourceCount > 0); }
        }

        public bool DownloadResources()
        {
            // Passing null makes the overload ask the server for the resource list.
            return DownloadResources(null);
        }

        /// <summary>
        /// Download the markup's resources that are not cached locally.
        /// If the markup belongs to the current user, resources on the server that are not in the list are deleted.
        /// </summary>
        public bool DownloadResources(IEnumerable<MarkupResource> rtn)
        {
            IStudioSession session;
            IStudioClient studioClient;
            IStudioWebService web;
            string sessionServerURL;
            bool progressBegun = false;
            try
            {

                session = _SessionMarkups.SessionDocument.SessionDocuments.Session;
                studioClient = StudioManager.Client;
                web = studioClient == null ? null : studioClient.StudioWebService;
                sessionServerURL = StudioContainer.Instance.ResolveServerProvider().URL;
                // Returns false before any progress is shown when there is no session, the
                // transfer was cancelled, or there is no client or web service.
                if (session == null || session.TransferCancelToken.IsCancellationRequested || studioClient == null || web == null)
                {
                    return false;
                }

                // With no list given, the list comes from GetMarkupResourcesNew. A null response,
                // or a null list inside it, returns false.
                if (rtn == null)
                {
                    var markupResources = web.GetMarkupResourcesNew(_RemoteMarkup.MarkupID);
                    if (markupResources != null)
                    {
                        rtn = markupResources.MarkupResources;
                    }
                    if (rtn == null) return false;
                }

                var docTabStudio = Framework.Redline.Core.DockTabs["Studio"] as DockTabStudio;
                var recordControl = docTabStudio.StudioPanel.RecordPanel.RecordControl;

                recordControl.MarkupProgressBegin(_RemoteMarkup.MarkupID);
                // Records that the bar was started, so the catch block ends it only in that case.
                progressBegun = true;
                // The document's markup-download progress is reset here. ResourceDownload then
                // raises it for each chunk received or cached file found.
                _SessionMarkups.SessionDocument.ProgressMarkupDownloadReset();

                // The sum of the listed sizes. For resources of 400 and 600 bytes it is 1,000, so
                // after the first is fetched the bar shows 0.4. An empty list gives 0, and then no
                // ResourceDownload runs.
                _SessionMarkupResourcesCount = rtn.Sum(r => r.Size);
                this._SessionMarkupResourcesBytesProgress = 0;

                HashSet<string> rtnNames = new HashSet<string>();

                foreach (MarkupResource mr in rtn)
                {
                    // A new resource object is built for each listed entry, tied to this markup
                    // and to the session.
                    StudioRemoteMarkupResource remoteResource = new StudioRemoteMarkupResource(this.RemoteMarkup, sessionServerURL, session.SessionID, mr);

                    // Every listed resource is recorded in rtnNames, but only resources that end
                    // up cached, fresh or already valid, are added to the markup.
                    rtnNames.Add(remoteResource.Name);
                    if (ResourceDownload(remoteResource))
                    {
                        _RemoteMarkup.AddResource(remoteResource);
                    }
                }


                if (_RemoteMarkup != null)
                {
                    // If the markup was created by the user, then delete any resources that are not in the collection
                    if (String.Compare(_RemoteMarkup.UserID, studioClient.UserID.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        foreach (var rmr in _RemoteMarkup.Resources)
                        {
                            // Each deletion has its own catch. One failed server delete is
                            // reported, and the remaining resources are still checked.
                            try
                            {
                                // Resources with no server ID are skipped, and a resource missing
                                // from rtnNames is deleted from the server.
                                if (rmr.ResourceID > 0 && !rtnNames.Contains(rmr.Name))
                                {
                                    web.DeleteMarkupResource(rmr.ResourceID);
                                    _RemoteMarkup.RemoveResource(rmr);
                                }
                            }
                            catch (Exception ex)
                            {
                                PDF.Util.PDFUtil.Report.Err(ex);
                            }
                        }
                    }
                }
                // Reached only on success. When an exception occurs, the catch block ends the bar
                // instead.
                recordControl.MarkupProgressEnd(_RemoteMarkup.MarkupID);

                return true;

            }
            catch (Exception ex)
            {
                PDF.Util.PDFUtil.Report.Err(ex);
                if (progressBegun)
                {
                    var docTabStudio = Framework.Redline.Core.DockTabs["Studio"] as DockTabStudio;
                    docTabStudio.StudioPanel.RecordPanel.RecordControl.MarkupProgressEnd(_RemoteMarkup.MarkupID);
                }
                return false;
            }

        }

        /// <summary>
        /// Brings one resource into its cache file: from the cache when it is valid, otherwise in
        /// one call or in chunks depending on size. Returns true only when the file is usable. Its
        /// byte counts feed the shared progress fields that DownloadResources set up.
        /// </summary>
        private bool ResourceDownload(StudioRemoteMarkupResource resource)
        {
            var monitor = resource;
            var sessionDocument = _SessionMarkups.SessionDocument;
            var session = sessionDocument.SessionDocuments.Session;
            var studioClient = StudioManager.Client;
            // The client is not checked here. The only caller, DownloadResources, returns early
            // when the client or web service is null.
            var web = studioClient.StudioWebService;

            try
            {
                //If the markup is already in a protected state or it is in the process of being interuptted, then do not process
                if (resource.Status == StudioRemoteMarkup.MarkupStatusEnum.ProtectedState || session.ExitSessionCancelToken.IsCancellationRequested)
                {
                    return false;
                }

                // Like the markup guard, this status blocks a second attempt on the same resource
                // object while this one runs.
                resource.Status = StudioRemoteMarkup.MarkupStatusEnum.ProtectedState;

                byte[] markupResourceData = null;

                lock (monitor)
                {
                    string filename = resource.GetLocalFileName();

                    if (File.Exists(filename))
                    {
                        FileInfo fi = new FileInfo(filename);
                        // A valid cached file adds its length to the document progress and returns
                        // without a network call; the resource is marked GoodSource here.
                        if (fi.Length == resource.Size && resource.CheckCRC())
                        {
                            resource.Status = StudioRemoteMarkup.MarkupStatusEnum.GoodSource;

                            if (StudioContainer.Instance.ResourceProgressEnabled)
                            {
                                sessionDocument.ProgressMarkupDownloadAdd((int)fi.Length);
                            }

                            return true;
                        }
                        else
                        {
                            // A cached file with the wrong length or checksum is removed before
                            // the new one is created.
                            File.Delete(filename);
                        }
                    }

                    var docTabStudio = Framework.Redline.Core.DockTabs["Studio"] as DockTabStudio;
                    var recordControl = docTabStudio.StudioPanel.RecordPanel.RecordControl;
                    bool flag = false;

                    var fileStream = new FileStream(resource.GetLocalFileName(), FileMode.Create, FileAccess.ReadWrite, FileShare.Read);

                    try
                    {
                        long cBuffer = StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD;

                        // Chunked only when the resource is larger than one chunk, the same rule
                        // as for markups.
                        if (resource.Size > cBuffer)
                        {
                            float prog = 0;

                            string operationKey = web.DownloadMarkupResourceStart(session.SessionID, _RemoteMarkup.MarkupID, resource.ResourceID);

                            if (!String.IsNullOrEmpty(operationKey))
                            {
                                try
                                {
                                    int stateFlag = 0;
                                    int paramError = 0;

                                    // As with markups, a negative stateFlag or a cancelled
                                    // transfer ends the loop; a cancelled transfer discards the
                                    // partial resource.
                                    while (stateFlag > -1 && !session.TransferCancelToken.IsCancellationRequested)
                                    {
                                        byte[] b = web.DownloadMarkupResourceChunk(operationKey, StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD, ref stateFlag, out paramError);

                                        if (paramError != 0)
                                        {
                                            resource.Status = StudioRemoteMarkup.MarkupStatusEnum.Unavailable;
                                            return false;
                                        }

                                        if (b != null)
                                        {
                                            fileStream.Write(b, 0, b.Length);
                                            _SessionMarkupResourcesBytesProgress += b.Length;
                                            // The fraction covers all resources in the current
                                            // list, not just this one, because both fields span
                                            // the whole DownloadResources call.
                                            prog = (float)_SessionMarkupResourcesBytesProgress / (float)_SessionMarkupResourcesCount;

                                            // The document-level progress is raised only when the
                                            // container enables resource progress. The record
                                            // control bar is updated either way.
                                            if (StudioContainer.Instance.ResourceProgressEnabled)
                                            {
                                                sessionDocument.ProgressMarkupDownloadAdd(b.Length);
                                            }
                                            recordControl.MarkupProgress(_RemoteMarkup.MarkupID, prog);
                                        }
                                    }

                                    if (stateFlag > -1)
                                    {
                                        resource.Status = StudioRemoteMarkup.MarkupStatusEnum.Unavailable;
                                        return false;
                                    }

                                    resource.Status = StudioRemoteMarkup.MarkupStatusEnum.GoodSource;

                                    flag = true;
                                }
                                finally
                                {
                                    // Unlike the markup path, the progress bar is not ended here.
                                    // DownloadResources ends it after all resources are done.
                                    web.DownloadMarkupResourceFinalize(operationKey);
                                }
                            }
                            else
                            {
                                // As with a markup, a resource with no operation key fails; the
                                // empty file is then deleted.
                                resource.Status = StudioRemoteMarkup.MarkupStatusEnum.Unavailable;
                                return false;
                            }
                        }
                        else
                        {
                            // A single call for small resources. A null result marks the resource
                            // Unavailable, and the finally block deletes the file.
                            markupResourceData = web.DownloadMarkupResource(session.SessionID, _RemoteMarkup.MarkupID, resource.ResourceID);

                            if (markupResourceData != null)
                            {
                                fileStream.Write(markupResourceData, 0, markupResourceData.Length);
                                _SessionMarkupResourcesBytesProgress += markupResourceData.Length;
                                float prog = (float)_SessionMarkupResourcesBytesProgress / (float)_SessionMarkupResourcesCount;

                                if (StudioContainer.Instance.ResourceProgressEnabled)
                                {
                                    sessionDocument.ProgressMarkupDownloadAdd(markupResourceData.Length);
                                }
                                recordControl.MarkupProgress(_RemoteMarkup.MarkupID, prog);

                                resource.Status = StudioRemoteMarkup.MarkupStatusEnum.GoodSource;

                                flag = true;
                            }
                            else
                            {
                                resource.Status = StudioRemoteMarkup.MarkupStatusEnum.Unavailable;
                                return false;
                            }
                        }
                    }
                    finally
                    {
                        if (fileStream != null)
                        {
                            fileStream.Close();
                        }

                        if (!flag)
                        {
                            // Deletes the partly written or empty file on any return or throw
                            // before success.
                            resource.DeleteResourceFile();
                        }
                    }

                    resource.Status = StudioRemoteMarkup.MarkupStatusEnum.GoodSource;

                    return true;
                }
            }
            catch (Exception ex)
            {
                PDF.Util.PDFUtil.Report.Err(ex);
                // An error is reported and leaves the resource Unavailable, so DownloadResources
                // does not add it to the markup.
                resource.Status = StudioRemoteMarkup.MarkupStatusEnum.Unavailable;
                return false;
            }
        }

        public StudioRemoteMarkupResource FindRemoteResource(string pID)
        {
            return _RemoteMarkup.FindRemoteResource(pID);
        }

        /// <summary>
        /// Registers a resource on the markup from the given metadata without downloading it. The
        /// resource is owned by the current client's user ID.
        /// </summary>
        public StudioRemoteMarkupResource AddMarkupResource(int pResourceID, int pDataSize, string pCRC, DateTime pModified, string pName)
        {
            var docSession = _SessionMarkups.SessionDocument.SessionDocuments.Session;
            var sessionServerURL = StudioContainer.Instance.ResolveServerProvider().URL;
            var remoteResource = new StudioRemoteMarkupResource(_RemoteMarkup.MarkupID, _RemoteMarkup.DocumentID, sessionServerURL, docSession.SessionID, pResourceID, pDataSize, pCRC, pModified, pName, StudioManager.Client.UserID.ToString());
            this._RemoteMarkup.AddResource(remoteResource);

            return remoteResource;
        }
        #endregion

        /// <summary>
        /// Uses the remote markups' own ordering. A null other returns -1, so this markup sorts
        /// before null.
        /// </summary>
        public int CompareTo(IStudioSessionMarkup other)
        {
            if (other != null)
            {
                return _RemoteMarkup.CompareTo(other.RemoteMarkup);
            }
            return -1;
        }

        private bool _PendingUpload = false;
        /// <summary>
        /// Only stored here: nothing in this class reads or sets it.
        /// </summary>
        public bool IsPendingUpload
        {
            get { return _PendingUpload; }
            set { _PendingUpload = value; }
        }
    }
}
