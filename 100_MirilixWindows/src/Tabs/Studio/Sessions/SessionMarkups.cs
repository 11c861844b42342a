/*
 * Keeps the markups of one session document in an ID-keyed map, loads them from the studio web
 * service and the session cache, and applies add, update, delete and popup notifications to them.
 * DownloadMarkups reloads the markup list sorted by ID and sorts each entry into already present
 * or to be fetched. It then fetches the missing ones page by page and registers every markup with
 * the remote document. Notifications from AddMarkup, UpdateMarkup, DeleteMarkup, UpdatePopup and
 * the reload go into MarkupProcessingQueue and are drained by a background task that
 * StartProcessingMarkups starts only after a download has set the downloading flag. Both maps are
 * guarded by locking on the dictionaries themselves, while _objDownloadingBuildMarkups serializes
 * worker start, list load and the closing flag.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using System.IO;

using Mirilix.Studio.Data.ResponseObjects;

using DradeZa.Annotations;
using DradeZa.Remote;
using DradeZa.Util;

using Mirilix.Framework.Tabs;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Framework;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
   using Markup = Mirilix.Studio.Data.ResponseObjects.Markup;
   using StudioContainer = Mirilix.Windows.Tabs.Studio.Models.StudioContainer;
   public class SessionMarkups : IEnumerable<IStudioSessionMarkup>
   {
        /// <summary>
        /// Splits a markup list, fed in ascending ID order, into runs: consecutive markups that
        /// need downloading form one page, and any markup that is already present closes the
        /// current run. Example: IDs 1 to 6 where only 3 is present give the pages [1,2] and
        /// [4,5,6] once FinishLastPage is called after the last entry.
        /// </summary>
        private class MarkupDownloadSpecification {
            /// <summary>
            /// Every markup fed in, in feed order, whether it is fetched or not;
            /// DownloadMarkup_Post registers exactly these.
            /// </summary>
            public List<IStudioSessionMarkup> allMarkups;
            /// <summary>
            /// Already-present markups that report resources, each paired with the resource list
            /// from its server record, for the parallel resource download.
            /// </summary>
            public List<Tuple<IStudioSessionMarkup, IEnumerable<MarkupResource>>> hasResources;
            /// <summary>
            /// Flat list of the markups that need fetching, used to separate them from the rest
            /// when the progress size is computed.
            /// </summary>
            public List<IStudioSessionMarkup> toDownload;

            /// <summary>
            /// The run being built; it is null between runs, so the next fetched markup opens a new
            /// page.
            /// </summary>
            public List<IStudioSessionMarkup> currentPage;
            /// <summary>
            /// Finished runs, each of which becomes one page request.
            /// </summary>
            public List<List<IStudioSessionMarkup>> toDownloadPages;
            public MarkupDownloadSpecification()
            {
                this.allMarkups = new List<IStudioSessionMarkup>();
                this.hasResources = new List<Tuple<IStudioSessionMarkup, IEnumerable<MarkupResource>>>();
                this.toDownload = new List<IStudioSessionMarkup>();

                this.currentPage = null;
                this.toDownloadPages = new List<List<IStudioSessionMarkup>>();
            }

            /// <summary>
            /// Appends the markup to the open run, opening a run if none is open.
            /// </summary>
            public void ToDownload(IStudioSessionMarkup mm)
            {
                this.allMarkups.Add(mm);
                this.AddToCurrentPage(mm);

                this.toDownload.Add(mm);
            }

            /// <summary>
            /// Closes the open run, so a fetched markup after this one starts a new page; a markup
            /// without resources is recorded only in allMarkups.
            /// </summary>
            public void AlreadyDownloaded(IStudioSessionMarkup mm, IEnumerable<MarkupResource> xml)
            {
                this.allMarkups.Add(mm);
                this.FinishLastPage();

                if (mm.HasResources)
                {
                    this.hasResources.Add(new Tuple<IStudioSessionMarkup, IEnumerable<MarkupResource>>(mm, xml));
                }
            }

            /// <summary>
            /// Has to be called after the last entry, because otherwise a trailing run stays in
            /// currentPage and is never requested; calling it with no open run does nothing.
            /// </summary>
            public void FinishLastPage()
            {
                if (this.currentPage != null)
                {
                    this.toDownloadPages.Add(this.currentPage);
                    this.currentPage = null;
                }
            }

            private void AddToCurrentPage(IStudioSessionMarkup mm)
            {
                if (this.currentPage == null)
                {
                    this.currentPage = new List<IStudioSessionMarkup> { mm };
                }
                else
                {
                    this.currentPage.Add(mm);
                }
            }
        }

        #region Undo

        /// <summary>
        /// Maps a name ID to a markup ID; the map is empty after construction and only
        /// AddUndoMarkupID fills it.
        /// </summary>
        private Dictionary<string, int> _undoNameIDPair;
        /// <summary>
        /// Returns false and a zero ID when the name ID was never added.
        /// </summary>
        public bool TryGetUndoMarkupID(string pNameID, out int pMarkupID)
        {
            return _undoNameIDPair.TryGetValue(pNameID, out pMarkupID);
        }
        public void AddUndoMarkupID(string pNameID, int pMarkupID)
        {
            // Last write wins: an existing name ID gets the new markup ID instead of being
            // rejected.
            if (!_undoNameIDPair.ContainsKey(pNameID))
            {
                _undoNameIDPair.Add(pNameID, pMarkupID);
            }
            else
            {
                _undoNameIDPair[pNameID] = pMarkupID;
            }
        }

        #endregion

        /// <summary>
        /// Set to Initial on construction and at each DownloadMarkups call, then stepped through
        /// Downloading_Session_Markups and Downloading_Markup_Blobs by DownloadMarkups2, and set to
        /// Finished in DownloadMarkups' finally even on failure or cancellation.
        /// </summary>
        private SessionMarkupsDownloadProgress _downloadProgress;
        public SessionMarkupsDownloadProgress DownloadProgress
        {
            get { return _downloadProgress; }
            set { _downloadProgress = value; }
        }

        private IStudioSessionDocument _sessionDocument;
        public IStudioSessionDocument SessionDocument { get { return _sessionDocument; } }
        private StudioRemoteDocument _remoteDocument;

        /// <summary>
        /// Registered markups by ID; the dictionary also serves as its own lock object.
        /// </summary>
        private Dictionary<int, IStudioSessionMarkup> _markups;
        /// <summary>
        /// A second ID-keyed map that FindMarkupWait and FindMarkupWaitCancelToken search;
        /// AddMarkupDeleted keeps the first markup stored per ID.
        /// </summary>
        private Dictionary<int, IStudioSessionMarkup> _markupsDeleted;

        /// <summary>
        /// Guards _isDownloading, _postOpenDownloadTask and the list load in LoadSessionMarkups.
        /// </summary>
        private object _objDownloadingBuildMarkups = new object();

        /// <summary>
        /// Filled by the notification methods and by PrepareMarkupDownload; emptied only by
        /// DequeueMarkups on the worker task.
        /// </summary>
        public ConcurrentQueue<AStudioRemoteBatchItem> MarkupProcessingQueue;

        /// <summary>
        /// The task currently draining the queue; the worker sets it back to null itself once it
        /// finds the queue empty.
        /// </summary>
        private Task _postOpenDownloadTask = null;
        /// <summary>
        /// Gate for StartProcessingMarkups: set by LoadSessionMarkups and SetMarkupDownloadStarted,
        /// cleared by OnDocumentClosing.
        /// </summary>
        private bool _isDownloading;
        /// <summary>
        /// Exposed as Downloaded; set after a complete, uncancelled DownloadMarkups or an empty
        /// markup list, and cleared by ClearForDocumentReset.
        /// </summary>
        private bool _isDownloaded;
        /// <summary>
        /// Set when a page response carries an ID that is not in the requested run; it makes
        /// DownloadMarkups2 run one more time.
        /// </summary>
        private bool _markupNotFound;

        /// <summary>
        /// Starts with empty maps and queue and both flags false, so no worker runs until a
        /// download sets _isDownloading.
        /// </summary>
        public SessionMarkups(IStudioSessionDocument pSessionDocument, StudioRemoteDocument pRemoteDocument)
        {
            this._sessionDocument = pSessionDocument;
            this._remoteDocument = pRemoteDocument;

            this._markups = new Dictionary<int, IStudioSessionMarkup>();
            this._markupsDeleted = new Dictionary<int, IStudioSessionMarkup>();

            MarkupProcessingQueue = new ConcurrentQueue<AStudioRemoteBatchItem>();

            _isDownloading = false;
            _isDownloaded = false;

            DownloadProgress = SessionMarkupsDownloadProgress.Initial;

            this._undoNameIDPair = new Dictionary<string, int>();
        }

        internal void AddMarkupDeleted(int pMarkupID, IStudioSessionMarkup invalidMarkup)
        {
            // Monitor.Enter with a ref flag sets the flag only once the lock is really held, so
            // the finally block exits only a lock that was taken; the same pattern recurs
            // throughout the class.
            bool flag = false;
            try
            {
                Monitor.Enter(this._markupsDeleted, ref flag);

                // First registration per ID wins; a second call with the same ID leaves the stored
                // markup as it is.
                if (!this._markupsDeleted.ContainsKey(pMarkupID))
                {
                    this._markupsDeleted.Add(pMarkupID, invalidMarkup);
                }
            }
            finally
            {
                if (flag)
                {
                    Monitor.Exit(this._markupsDeleted);
                }
            }
        }

        /// <summary>
        /// Checks only the second map, under its lock; markups registered in _markups alone give
        /// false.
        /// </summary>
        internal bool DeletedMarkupsContainsKey(int date)
        {
            bool result;
            bool flag = false;
            try
            {
                Monitor.Enter(this._markupsDeleted, ref flag);
                result = this._markupsDeleted.ContainsKey(date);
            }
            finally
            {
                if (flag)
                {
                    Monitor.Exit(this._markupsDeleted);
                }
            }
            return result;
        }

        public IStudioSessionMarkup AddMyMarkup(
            int pMarkupID, 
            int pPageNumber, 
            int pMarkupSize, 
            string pCRC, 
            DateTime pModified, 
            int pUserID, 
            string pType, 
            int pResCount, 
            double pSortKey)
        {
            // Builds a Markup record from the loose fields and then takes the same path as
            // AddMyMarkup(Markup).
            Markup data = BuildData(
                pMarkupID, pPageNumber, pMarkupSize, pCRC, pModified, 
                pUserID, pType, pResCount, pSortKey);
            return this.AddMyMarkup(data);
        }

        /// <summary>
        /// Updates a markup from data, or adds a new markup if it doesn't exist.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="oldID"></param>
        /// <returns></returns>
        public IStudioSessionMarkup AddMyMarkupOrUpdate(Markup data, int oldID)
        {
            IStudioSessionMarkup mm; 
            {
                bool flag = false;
                try
                {
                    Monitor.Enter(this._markups, ref flag);
                    // The lookup uses the old ID, because the markup is still registered under it
                    // when the server returns a new one.
                    this._markups.TryGetValue(oldID, out mm);
                }
                finally
                {
                    if (flag)
                    {
                        Monitor.Exit(this._markups);
                    }
                }
            }

            // Nothing is registered under oldID, so the data is handled as a new markup:
            // downloaded if needed, registered and added to the remote document.
            if (mm == null)
            {
                return AddMyMarkup(data);
            }

            // The existing object is updated in place, so references to it held elsewhere keep
            // seeing the new data.
            mm.Update(data);
            // When the server assigned a different ID, the object is re-keyed in both maps; in
            // _markupsDeleted it is added under the new ID whether or not it was stored under the
            // old one. Example: oldID 10 and data.MarkupID 42 move the entries from key 10 to key
            // 42.
            if (oldID != data.MarkupID)
            {
                {
                    bool flag = false;
                    try {
                        Monitor.Enter(this._markupsDeleted, ref flag);
                        this._markupsDeleted.Remove(oldID);
                        this._markupsDeleted.Add(data.MarkupID, mm);
                    } finally {
                        if (flag) {
                            Monitor.Exit(this._markupsDeleted);
                        }
                    }
                }
                {
                    bool flag = false;
                    try {
                        Monitor.Enter(this._markups, ref flag);
                        this._markups.Remove(oldID);
                        this._markups.Add(data.MarkupID, mm);
                    } finally {
                        if (flag) {
                            Monitor.Exit(this._markups);
                        }
                    }
                }
            }
            return mm;
        }

        public IStudioSessionMarkup AddMyMarkup(Markup data)
        {
            IStudioSessionMarkup mm = new StudioSessionMarkup(this, this._remoteDocument, data);
            // The download runs synchronously on the calling thread, before the markup is visible
            // in the map.
            if (mm.DownloadRequired())
            {
                mm.Download();
            }
            {
                bool flag = false;
                try
                {
                    Monitor.Enter(this._markups, ref flag);
                    // On a duplicate ID the markup already registered stays in the map, yet the
                    // new object is still added to the remote document and returned.
                    if (!this._markups.ContainsKey(mm.MarkupID))
                    {
                        this._markups.Add(mm.MarkupID, mm);
                    }
                }
                finally
                {
                    if (flag)
                    {
                        Monitor.Exit(this._markups);
                    }
                }
            }
            // The remote document always receives the markup with pLoad false here.
            this._remoteDocument.AddMarkup(mm.RemoteMarkup, pLoad: false);
            return mm;
        }

        /// <summary>
        /// Registers a session markup under its ID; one already registered under that ID stays.
        /// </summary>
        public void AddMarkup(int pMarkupID, IStudioSessionMarkup pMarkup)
        {
            lock (this._markups)
            {
                if (!this._markups.ContainsKey(pMarkupID))
                {
                    this._markups.Add(pMarkupID, pMarkup);
                }
            }
        }

        /// <summary>
        /// Queues an Add notification for the worker. If no download has set _isDownloading yet,
        /// the item stays queued until a later StartProcessingMarkups call after one has.
        /// </summary>
        public void AddMarkup(int pMarkupID, int pPageNumber, int pMarkupSize,
            string pCRC, DateTime pModified, int pUserID, string pType, int pResCount, double pSortKey)
        {
            StudioRemoteMarkupBatchItem item = new StudioRemoteMarkupBatchItem(
                CCommands.MarkupNotifyTypeEnum.Add, pMarkupID, pPageNumber, pMarkupSize, pCRC, pModified, 
                pUserID, pType, pResCount, pSortKey);

            this.MarkupProcessingQueue.Enqueue(item);

            this.StartProcessingMarkups();
        }

        /// <summary>
        /// Queues an Update notification; the worker waits for the markup with FindMarkupWait
        /// before applying it.
        /// </summary>
        public void UpdateMarkup(int pMarkupID, int pPageNumber, int pMarkupSize,
            string pCRC, DateTime pModified, int pUserID, string pType, int pResCount, double pSortKey)
        {
            StudioRemoteMarkupBatchItem item = new StudioRemoteMarkupBatchItem(
                CCommands.MarkupNotifyTypeEnum.Update, pMarkupID, pPageNumber, pMarkupSize, pCRC, pModified, 
                pUserID, pType, pResCount, pSortKey);

            this.MarkupProcessingQueue.Enqueue(item);

            this.StartProcessingMarkups();
        }

        /// <summary>
        /// Queues a popup change; the worker applies it through UpdatePopup on the markup once the
        /// markup is found.
        /// </summary>
        public void UpdatePopup(int pUserID, int pMarkupID, int pPageIndex, string pPopup)
        {
            StudioRemotePopupBatchItem item = new StudioRemotePopupBatchItem(pMarkupID, pPageIndex, pPopup);

            this.MarkupProcessingQueue.Enqueue(item);

            this.StartProcessingMarkups();
        }

        public void DeleteMyMarkup(int pMarkupID)
        {

            // Acts only while the session document is open; when it is not open, or the ID is not
            // registered, nothing changes.
            if (_sessionDocument.OpenStatus == StudioRemoteDocument.OpenStatusEnum.Open)
            {
                IStudioSessionMarkup smm = this.FindMarkup(pMarkupID);
                if (smm != null)
                {
                    // The remote markup reference is taken before the map entries go, so the
                    // remote document can still be told which markup to delete.
                    var rm = smm.RemoteMarkup;

                    {
                        bool flag = false;
                        try
                        {
                            Monitor.Enter(this._markups, ref flag);
                            this._markups.Remove(smm.MarkupID);
                        }
                        finally
                        {
                            if (flag)
                            {
                                Monitor.Exit(this._markups);
                            }
                        }
                    }
                    {
                        bool flag = false;
                        try
                        {
                            Monitor.Enter(this._markupsDeleted, ref flag);
                            if (this._markupsDeleted.ContainsKey(pMarkupID))
                            {
                                this._markupsDeleted.Remove(pMarkupID);
                            }
                        }
                        finally
                        {
                            if (flag)
                            {
                                Monitor.Exit(this._markupsDeleted);
                            }
                        }
                    }

                    // The remote document is updated last, after both local maps have dropped the
                    // ID.
                    this._remoteDocument.DeleteMarkup(rm);
                }
            }
        }

        /// <summary>
        /// Queues a Delete notification; PrepareMarkupDownload also calls this for markups that are
        /// no longer in the reloaded list.
        /// </summary>
        public void DeleteMarkup(int pMarkupID, int pPageNumber, int pMarkupSize,
            string pCRC, DateTime pModified, int pUserID, string pType, int pResCount, double pSortKey)
        {
            StudioRemoteMarkupBatchItem item = new StudioRemoteMarkupBatchItem(
                CCommands.MarkupNotifyTypeEnum.Delete, pMarkupID, pPageNumber, pMarkupSize, pCRC, pModified, 
                pUserID, pType, pResCount, pSortKey);

            this.MarkupProcessingQueue.Enqueue(item);

            this.StartProcessingMarkups();
        }

        /// <summary>
        /// Markups whose download was deferred because they arrived while the document was still
        /// transferring; every access goes through _pendingLock.
        /// </summary>
        private List<IStudioSessionMarkup> _pendingMarkups;
        private readonly object _pendingLock = new object();
        private List<IStudioSessionMarkup> Pending {
            // Created on first use, so callers never see null.
            get { return _pendingMarkups ?? (_pendingMarkups = new List<IStudioSessionMarkup>()); }
        }

        public void DownloadPendingMarkups() {
            List<IStudioSessionMarkup> pending;
            // The list is copied and cleared under the lock and the downloads run outside it, so
            // markups deferred meanwhile are kept for the next call.
            lock (_pendingLock)
            {
                pending = new List<IStudioSessionMarkup>(Pending);
                Pending.Clear();
            }
            foreach (var mm in pending)
            {
                mm.Download();
            }
        }

        public void StartProcessingMarkups()
        {
            Action processMarkups;
            // The same lock is taken by ProcessMarkups when it ends, so a check here either sees
            // the live task, whose loop will find the new item, or sees the null it left behind.
            lock (_objDownloadingBuildMarkups)
            {
                // Before a download has started, queued items are left in the queue unprocessed.
                if (!_isDownloading)
                {
                    return;
                }
                processMarkups = ProcessMarkups;
                // A new task starts only when there is none or the previous one is past Running in
                // TaskStatus order, which covers WaitingForChildrenToComplete, RanToCompletion,
                // Canceled and Faulted, so this method runs one worker at a time.
                if (_postOpenDownloadTask == null || _postOpenDownloadTask.Status > TaskStatus.Running)
                {
                    _postOpenDownloadTask = Task.Factory.StartNew(processMarkups);
                }
            }
        }


        /// <summary>
        /// The worker clears its task under the lock once the queue is empty, so an item enqueued
        /// after that check starts a new worker on the next StartProcessingMarkups call.
        /// </summary>
        private void ProcessMarkups()
        {
            // End Task if there are no markups to be processed. Will be restarted if new markups are added.
            while (true)
            {
                // DequeueMarkups empties the queue in one batch; this loop picks up items that
                // arrive while a batch is being applied.
                while (MarkupProcessingQueue.Any())
                {
                    DequeueMarkups();
                }

                lock (_objDownloadingBuildMarkups)
                {
                    if (!MarkupProcessingQueue.Any()) { _postOpenDownloadTask = null; return; }
                }
            }
        }

        /// <summary>
        /// Drains the queue into one batch and applies each item to the local maps. It then hands
        /// the whole batch to the remote document in a single call, refreshes changed annotations
        /// in the Markups tab and refreshes the views once.
        /// </summary>
        private void DequeueMarkups()
        {
            IStudioSessionMarkup mm;

            // Annotations of updated markups and parent updates, refreshed in the Markups tab
            // after the batch.
            List<AnnotationMarkup> refreshMarkup = new List<AnnotationMarkup>();
            // Every dequeued item, including skipped and popup items, is passed to
            // ProcessBatchMarkups.
            List<AStudioRemoteBatchItem> processedMarkups = new List<AStudioRemoteBatchItem>();
            // Becomes true as soon as any item is dequeued, even one that changes nothing locally.
            bool toRefresh = false;

            AStudioRemoteBatchItem item;
            while (MarkupProcessingQueue.TryDequeue(out item))
            {
                processedMarkups.Add(item);
                toRefresh = true;

                StudioRemoteMarkupBatchItem markupItem = item as StudioRemoteMarkupBatchItem;
                if (markupItem != null)
                {
                    switch (markupItem.NotifyType)
                    {
                        case CCommands.MarkupNotifyTypeEnum.Add:
                            // An Add for an ID that is already registered is marked Skip instead
                            // of creating a second object.
                            mm = FindMarkup(markupItem.MarkupID);
                            if (mm == null)
                            {
                                mm = new StudioSessionMarkup(this, _remoteDocument, markupItem.BuildData());
                                // The markup is downloaded now if the document is open, deferred
                                // to Pending while the document is still transferring, and
                                // otherwise not downloaded here.
                                if (_sessionDocument.OpenStatus == StudioRemoteDocument.OpenStatusEnum.Open
                                    && mm.DownloadRequired())
                                {
                                    mm.Download();
                                }
                                else if (_sessionDocument.TransferStatus == StudioRemoteDocument.TransferStatusEnum.Downloading
                                    && mm.DownloadRequired())
                                {
                                    lock (_pendingLock)
                                    {
                                        Pending.Add(mm);
                                    }
                                }
                                {
                                    bool flag = false;
                                    try {
                                        Monitor.Enter(this._markups, ref flag);
                                        if (!this._markups.ContainsKey(mm.MarkupID)) {
                                            this._markups.Add(mm.MarkupID, mm);
                                        }
                                    } finally {
                                        if (flag) {
                                            Monitor.Exit(this._markups);
                                        }
                                    }
                                }
                                // The markup is registered locally before the remote document
                                // receives it.
                                this._remoteDocument.AddMarkup(mm.RemoteMarkup, pLoad: false);
                            }
                            else
                            {
                                // The skipped item still travels in processedMarkups, with Skip
                                // telling the batch processor to pass over it.
                                item.Skip = true;
                            }
                            break;
                        case CCommands.MarkupNotifyTypeEnum.Update:
                            // Update, remove, reply and popup look the markup up with
                            // FindMarkupWait, which checks _markups and then _markupsDeleted, and can
                            // block this worker for several seconds per item.
                            mm = FindMarkupWait(markupItem.MarkupID);
                            if (mm != null)
                            {
                                // The new data is applied first, and a download follows only while
                                // the document is open and the new data requires it.
                                mm.Update(markupItem.BuildData());
                                if (_sessionDocument.OpenStatus == StudioRemoteDocument.OpenStatusEnum.Open && mm.DownloadRequired())
                                {
                                    mm.Download();
                                }
                                // Only markups that already hold an annotation object are
                                // refreshed in the tab.
                                if (mm.RemoteMarkup != null && mm.RemoteMarkup.Markup != null)
                                {
                                    refreshMarkup.Add(mm.RemoteMarkup.Markup);
                                }
                            }
                            break;
                        case CCommands.MarkupNotifyTypeEnum.Delete:
                            {
                                // Delete removes the markup from both maps; the remote document
                                // sees the deletion only through the batch handed to
                                // ProcessBatchMarkups.
                                mm = this.FindMarkupWait(markupItem.MarkupID);
                                if (mm != null)
                                {
                                    {
                                        bool flag = false;
                                        try
                                        {
                                            Monitor.Enter(this._markups, ref flag);
                                            this._markups.Remove(mm.MarkupID);
                                        }
                                        finally
                                        {
                                            if (flag)
                                            {
                                                Monitor.Exit(this._markups);
                                            }
                                        }
                                    }
                                    {
                                        bool flag = false;
                                        try
                                        {
                                            Monitor.Enter(this._markupsDeleted, ref flag);
                                            if (this._markupsDeleted.ContainsKey(markupItem.MarkupID))
                                            {
                                                this._markupsDeleted.Remove(markupItem.MarkupID);
                                            }
                                        }
                                        finally
                                        {
                                            if (flag)
                                            {
                                                Monitor.Exit(this._markupsDeleted);
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        case CCommands.MarkupNotifyTypeEnum.ParentUpdate:
                            mm = FindMarkupWait(markupItem.MarkupID);
                            // ParentUpdate changes no data here; it only queues the annotation for
                            // a tab refresh.
                            if (mm != null && mm.RemoteMarkup != null && mm.RemoteMarkup.Markup != null)
                            {
                                refreshMarkup.Add(mm.RemoteMarkup.Markup);
                            }
                            break;
                    }
                    continue; // We don't want to enter the next block and run the Update popup, so let's continue through the loop
                }

                StudioRemotePopupBatchItem popupItem = item as StudioRemotePopupBatchItem;
                if (popupItem != null)
                {
                    // When the wait gives up or the markup's status is unusable, the popup text is
                    // not applied locally, but the item is still part of the batch.
                    mm = FindMarkupWait(popupItem.MarkupID);
                    if (mm != null)
                    {
                        mm.UpdatePopup(popupItem.PopupData);
                    }
                }
            }
            
            // Update remote document with all tagged markup data
            // If the dispatcher invokation is required, process data on the main thread and wait before returning.
            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                Revu.Application.GetInvoker().Invoke((Action)(() => { _remoteDocument.ProcessBatchMarkups(processedMarkups); }));
            }
            else // Otherwise, process as current thread
            {
                _remoteDocument.ProcessBatchMarkups(processedMarkups);
            }

            // Refresh any markups which have been updated from checkins
            if (refreshMarkup.Count > 0)
            {
                // The tab is found by its "Markups" key and cast to DockTabMarkup.
                DockTabMarkup markupTab = Framework.Redline.Core.DockTabs["Markups"] as DockTabMarkup;

                // Cache the list node index for performance
                var cachedIndex = -1;
                // The first grouped parent whose group node is found sets CachedNodeLocationIndex
                // for every update in this batch; the search stops at that first hit.
                foreach (var annot in refreshMarkup)
                {
                    if (annot.IsGroupedParent)
                    {
                        cachedIndex = markupTab.FindGroupNodeIndex(annot);
                        if (cachedIndex != -1)
                        {
                            markupTab.CachedNodeLocationIndex = cachedIndex;
                            break;
                        }
                    }
                }

                // Each collected annotation is passed to the tab while the cached index is in
                // effect.
                foreach (var annot in refreshMarkup)
                {
                    markupTab.ProcessAnnotationUpdate(annot);
                }

                // Reset cached index once finished
                markupTab.CachedNodeLocationIndex = -1;
            }

            // Refresh all views if data has been updated
            if (toRefresh)
            {
                // One view refresh for the whole batch, not one per item.
                Framework.Redline.Core.DoViewRefresh(_sessionDocument.Document);
            }
        }

        public static Markup BuildData(int pMarkupID, int pPageNumber, int pMarkupSize, string pCRC, DateTime pModified,
                        int pUserID, string pType, int pResCount, double pSortKey)
        {
            // Only these nine fields are set; every other property stays as the Markup type
            // initializes it.
            Markup data = new Markup
            {
                MarkupID = pMarkupID,
                PageNumber = pPageNumber,
                Size = pMarkupSize,
                CRC = pCRC,
                Modified = pModified,
                UserID = pUserID,
                Type = pType,
                ResourceCount = pResCount,
                SortKey = pSortKey
            };
            return data;
        }

        /// <summary>
        /// Searches only _markupsDeleted. The first loop retries about every 199 ms with a 1 ms
        /// lock wait and stops when the markup is found or on cancellation, after 50 retries, or
        /// once the remote document's transfer status is Downloading or later in enum order. The
        /// second loop waits in 100 ms steps while the status is Download. Example: not found and
        /// status already Downloading gives one lookup, one 199 ms wait, then null.
        /// </summary>
        public IStudioSessionMarkup FindMarkupWaitCancelToken(int pMarkupID, CancellationToken pCancellationToken)
        {
            StudioRemoteMarkup.MarkupStatusEnum curMarkupStatus = StudioRemoteMarkup.MarkupStatusEnum.Resident;
            IStudioSessionMarkup result = null;
            int retryCount = 0;
            while (!pCancellationToken.IsCancellationRequested && result == null)
            {
                // The first attempt always runs; the retry limit and the transfer-status check
                // apply from the second pass on.
                if (retryCount > 0
                    && (retryCount >= 50 || _remoteDocument.TransferStatus >= StudioRemoteDocument.TransferStatusEnum.Downloading))
                {
                    break;
                }

                // If the lock is not obtained within 1 ms, this pass counts as not found.
                if (Monitor.TryEnter(_markupsDeleted, 1))
                {
                    try
                    {
                        if (_markupsDeleted.TryGetValue(pMarkupID, out result))
                        {
                            break;
                        }
                    }
                    finally
                    {
                        Monitor.Exit(_markupsDeleted);
                    }
                }

                // Waiting on the token's handle ends early when cancellation is requested.
                pCancellationToken.WaitHandle.WaitOne(199);
                retryCount++;
            }
            
            // Resident or File returns the markup, Download keeps waiting, and any other status,
            // or cancellation, gives null.
            while (!pCancellationToken.IsCancellationRequested && result != null)
            {
                curMarkupStatus = result.RemoteMarkup.Status;
                switch (curMarkupStatus)
                {
                    case StudioRemoteMarkup.MarkupStatusEnum.Resident:
                    case StudioRemoteMarkup.MarkupStatusEnum.File:
                        return result;
                    case StudioRemoteMarkup.MarkupStatusEnum.Download:
                        pCancellationToken.WaitHandle.WaitOne(100);
                        break;
                    default:
                        return null;
                }
            }

            return null;
        }
        /// <summary>
        /// Looks in _markups, then _markupsDeleted, with no cancellation: up to 50 tries of
        /// about 100 ms plus lock waits of up to 100 ms each. The second loop has no limit while
        /// the status stays Download.
        /// </summary>
        public IStudioSessionMarkup FindMarkupWait(int pMarkupID)
        {
            StudioRemoteMarkup.MarkupStatusEnum curMarkupStatus = StudioRemoteMarkup.MarkupStatusEnum.Resident;
            IStudioSessionMarkup mm = null;
            int retryCount = 0;
            while (mm == null)
            {
                // A lock that is not obtained within 100 ms counts as not found for this round,
                // and the search moves on to the other map.
                if (Monitor.TryEnter(_markups, 100))
                {
                    try
                    {
                        if (this._markups.TryGetValue(pMarkupID, out mm))
                        {
                            break;
                        }
                    }
                    finally
                    {
                        Monitor.Exit(_markups);
                    }
                }

                if (Monitor.TryEnter(_markupsDeleted, 100))
                {
                    try
                    {
                        if (this._markupsDeleted.TryGetValue(pMarkupID, out mm))
                        {
                            break;
                        }
                    }
                    finally
                    {
                        Monitor.Exit(_markupsDeleted);
                    }
                }
                
                Thread.Sleep(100);
                retryCount++;
                if (retryCount >= 50)
                {
                    break;
                }
            }

            while (mm != null)
            {
                curMarkupStatus = mm.RemoteMarkup.Status;

                switch (curMarkupStatus)
                {
                    case StudioRemoteMarkup.MarkupStatusEnum.Resident:
                    case StudioRemoteMarkup.MarkupStatusEnum.File:
                        return mm;
                    case StudioRemoteMarkup.MarkupStatusEnum.Download:
                        Thread.Sleep(100);
                        break;
                    // Any status other than Resident, File or Download makes the markup unusable
                    // here, so null is returned although it exists.
                    default:
                        return null;
                }
            }

            return null;
        }

        /// <summary>
        /// A single locked lookup in _markups only, with no waiting; null when the ID is absent.
        /// </summary>
        public IStudioSessionMarkup FindMarkup(int pMarkupID)
        {
            IStudioSessionMarkup result;
            {
                bool flag = false;
                IStudioSessionMarkup mm;
                try
                {
                    Monitor.Enter(this._markups, ref flag);
                    this._markups.TryGetValue(pMarkupID, out mm);

                    result = mm;
                }
                finally
                {
                    if (flag)
                    {
                        Monitor.Exit(this._markups);
                    }
                }
            }
            return result;
        }

        public IStudioSessionMarkup FindMarkupDontLock(int pMarkupID) {
          
            try {
                _markups.TryGetValue(pMarkupID, out IStudioSessionMarkup mm);
                return mm;
            }
            catch {
                return null;
            }
        }
        /// <summary>
        /// Linear scan comparing the annotation object by reference; null when no registered markup
        /// holds it.
        /// </summary>
        public IStudioSessionMarkup FindMarkup(AnnotationMarkup pMarkup)
        {
            lock (_markups)
            {
                foreach (IStudioSessionMarkup mm in _markups.Values)
                {
                    if (mm.RemoteMarkup.Markup == pMarkup)
                    {
                        return mm;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Download the Markups.  Return false if cancelled.
        /// </summary>
        public bool DownloadMarkups(CancellationToken pCancellationToken, bool Clear = true)
        {
            try
            {
                // While the document is still transferring, only deferred markups are downloaded
                // and true is returned; the list is not reloaded.
                if (_remoteDocument.TransferStatus == StudioRemoteDocument.TransferStatusEnum.Downloading)
                {
                    this.DownloadPendingMarkups();
                    return true;
                }

                DownloadProgress = SessionMarkupsDownloadProgress.Initial;

                // With Clear true both maps and the remote markups are emptied first, so every
                // listed markup is rebuilt; with false the existing markups are compared and kept
                // where possible.
                if (Clear)
                {
                    ClearMarkups();
                }

                // _markups stays locked for the whole reload, so other threads calling FindMarkup
                // or registering wait, and FindMarkupWait on the worker fails its 100 ms attempts
                // on this map. Monitor is reentrant, so the nested locks on _markups in
                // DownloadMarkup_Post on this thread go through.
                lock (_markups)
                {
                    this._markupNotFound = false;
                    // DownloadMarkups2 returns false only when the loaded list is empty.
                    if (!this.DownloadMarkups2(pCancellationToken, Clear))
                    {
                        return false;
                    }
                }
                // Cancellation after a full pass still reports false and leaves _isDownloaded
                // unchanged.
                if (pCancellationToken.IsCancellationRequested)
                {
                    return false;
                }
                _isDownloaded = true;
                return true;
            }
            catch
            {
                // Any exception during the reload gives false; the finally block still sets
                // Finished.
                return false;
            }
            finally
            {
                DownloadProgress = SessionMarkupsDownloadProgress.Finished;
            }
        }

        /// <summary>
        /// Reloads the list from the server and cache, downloads what is missing, then registers
        /// every markup; starts over once if a page returned a markup not in its run.
        /// </summary>
        private bool DownloadMarkups2(CancellationToken cancellationToken, bool Clear, bool isRetry = false) {
            IStudioSession session = this._sessionDocument.SessionDocuments.Session;

            // Get markups from server and database
            DownloadProgress = SessionMarkupsDownloadProgress.Downloading_Session_Markups;
            IEnumerable<Markup> markups;
            // An empty list ends the reload here with false.
            if (!LoadSessionMarkups(out markups))
            {
                return false;
            }

            DownloadProgress = SessionMarkupsDownloadProgress.Downloading_Markup_Blobs;
            // Matching against the existing markups also queues updates and deletions for the
            // worker, which can start now because LoadSessionMarkups set _isDownloading.
            MarkupDownloadSpecification downloadSpecification = PrepareMarkupDownload(markups);
            // Present markups get their resources first, then the missing markups are fetched page
            // by page.
            DownloadMarkups_HighPriority(cancellationToken, downloadSpecification);
            DownloadMarkups_Relevant(cancellationToken, session, downloadSpecification.toDownloadPages);
            // forceAdd is the inverse of Clear, so only an incremental reload forces markups into
            // the remote document.
            DownloadMarkup_Post(cancellationToken, downloadSpecification.allMarkups, !Clear);

            // The flag is cleared before the retry, and a second miss on the retry just returns
            // true.
            if (_markupNotFound)
            {
                _markupNotFound = false;
                if (!isRetry)
                {
                    return DownloadMarkups2(cancellationToken, Clear, true);
                }
            }

            return true;
        }

        private bool LoadSessionMarkups(out IEnumerable<Markup> markups)
        {
            lock (_objDownloadingBuildMarkups)
            {
                IStudioClient client = StudioManager.Client;

                IStudioWebService mySvc = client.StudioWebService;
                string email = StudioManager.Credentials.Email;
                IStudioSession session = this._sessionDocument.SessionDocuments.Session;
                string sessionID = session.SessionID;

                // Setting the gate here lets notifications queued during the reload start the
                // worker.
                _isDownloading = true;

                // get the newest markups from server
                MirilixCollaborationResponse result = mySvc.GetDocumentMarkupsNew(_sessionDocument.DocumentID);

                // A null server result leaves the cache as it was, and the list below then comes
                // from the earlier cache contents.
                if (result != null)
                {
                    session.SessionCacheService.SaveDocumentMarkups(
                        email, sessionID, _sessionDocument.DocumentID, result.Markups);
                }

                // The list is always read back from the cache rather than taken from the server
                // response.
                List<Markup> downloadableMarkups = session.SessionCacheService
                    .LoadDocumentMarkups(email, sessionID, _sessionDocument.DocumentID).ToList();
                // Ascending ID order is needed for the page runs, whose request starts at the
                // first ID of a run minus one.
                downloadableMarkups.Sort((Markup a, Markup b) => a.MarkupID.CompareTo(b.MarkupID));

                markups = downloadableMarkups;
            }

            // An empty list counts as downloaded even though the caller receives false.
            if (!markups.Any())
            {
                _isDownloaded = true;
                return false;
            }
            return true;
        }


        private MarkupDownloadSpecification PrepareMarkupDownload(IEnumerable<Markup> markups)
        {
            // The progress total is the markup sizes plus the resource sizes. Example: sizes 100
            // and 200 with resource sizes 0 and 50 give 350, and resource progress is enabled
            // because 50 is not zero.
            int markupSize = markups.Sum(a => a.Size);
            int resourceSize = markups.Sum(a => a.ResourceSize);
            int _totalmarkupmem = markupSize + resourceSize;
            StudioContainer.Instance.ResourceProgressEnabled = resourceSize != 0;
            _remoteDocument.ProgressReset(-1);
            _remoteDocument.ProgressReset(_totalmarkupmem);

            // A copy of the registered markups; each match is removed from it, so what is left at
            // the end are markups no longer listed.
            var oldMarkups = new Dictionary<int, IStudioSessionMarkup>(_markups);

            var result = new MarkupDownloadSpecification();

            // True when any existing markup still holds an annotation object; then an existing
            // markup whose annotation is null is rebuilt even if it needs no download.
            bool needForcedPolymorphicReload = oldMarkups.Values.Any(a => a.RemoteMarkup != null && a.RemoteMarkup.Markup != null);
            foreach (Markup markup in markups)
            {
                // A listed ID that is already registered is compared with the stored copy instead
                // of being rebuilt straight away.
                if (oldMarkups.TryGetValue(markup.MarkupID, out IStudioSessionMarkup oldMarkup))
                {
                    // Updates the old markup if the CRCs don't match.
                    if (!markup.IsPendingUpload && oldMarkup.RemoteMarkup.CRCString != markup.CRC)
                    {
                        // A CRC that differs from the stored one queues an Update, except for a
                        // record that is pending upload.
                        UpdateMarkup(markup.MarkupID,  markup.PageNumber, markup.Size,
                            markup.CRC,  markup.Modified,  markup.UserID,
                            markup.Type, markup.ResourceCount, markup.SortKey);
                    }
                    // A differing popup string queues a popup update for the worker.
                    if (oldMarkup.GetPopupString() != markup.Popup)
                    {
                        UpdatePopup(markup.UserID, markup.MarkupID, markup.PageNumber, markup.Popup);
                    }

                    // The sort key is copied directly rather than through the queue.
                    oldMarkup.RemoteMarkup.SortKey = markup.SortKey;
                    oldMarkups.Remove(oldMarkup.MarkupID);

                    // The existing object is kept when it needs no download and no forced rebuild
                    // applies to it; otherwise a fresh object is built below.
                    if (!oldMarkup.DownloadRequired() 
                        && (!needForcedPolymorphicReload || oldMarkup.RemoteMarkup == null || oldMarkup.RemoteMarkup.Markup != null)) {
                        continue;
                    }
                }

                try
                {
                    var mm = new StudioSessionMarkup(this, _remoteDocument, markup);
                    // A record pending upload is never fetched; it is counted as already present
                    // and ends the current run.
                    if (mm.DownloadRequired() && !markup.IsPendingUpload)
                    {
                        result.ToDownload(mm);
                    }
                    else
                    {
                        result.AlreadyDownloaded(mm, markup.MarkupResources);
                    }
                }
                catch (Exception ex)
                {
                    // A markup that fails to construct is reported and left out of allMarkups, so
                    // it is never registered.
                    PDFUtil.Report.Err(ex);
                }
            }

            // Closes the trailing run so it is requested too.
            result.FinishLastPage();

            // Leftover markups are queued as Delete notifications built from their stored fields.
            foreach (IStudioSessionMarkup markup in oldMarkups.Values)
            {
                DeleteMarkup(markup.MarkupID, markup.RemoteMarkup.PageIndex, markup.RemoteMarkup.Size,
                    markup.RemoteMarkup.CRCString, markup.RemoteMarkup.Modified, Int32.Parse(markup.RemoteMarkup.UserID),
                    markup.RemoteMarkup.AnnotType.ToString(), markup.RemoteMarkup.ResourceCount, markup.RemoteMarkup.SortKey);
            }
            return result;
        }

        private void DownloadMarkups_HighPriority(CancellationToken cancellationToken, MarkupDownloadSpecification downloadSpecification)
        {
            // Runs only when some markups are not being fetched: their sizes are added to progress
            // and a progress event is raised before their resources are downloaded.
            if (downloadSpecification.allMarkups.Except(downloadSpecification.toDownload).Any())
            {
                _remoteDocument.ProgressAdd(downloadSpecification.allMarkups.Except(downloadSpecification.toDownload).Sum(a => a.GetSize()));
                StudioContainer.Instance.DoDocumentProgressEvent();

                // Resources download in parallel; after cancellation, items not yet started are
                // skipped while running ones continue.
                Parallel.ForEach(downloadSpecification.hasResources, mm => {
                    if (!cancellationToken.IsCancellationRequested) { mm.Item1.DownloadResources(mm.Item2); }
                });
                SessionDocument.ProgressMarkupDownloadAdd(0);
            }
        }
        private void DownloadMarkups_Relevant(CancellationToken cancellationToken, IStudioSession session,
                List<List<IStudioSessionMarkup>> toDownloadPages)
        {
            // Cancellation is checked between pages only, so a page that has begun runs to the
            // end.
            foreach (var mmPage in toDownloadPages)
            {
                if (cancellationToken.IsCancellationRequested) { break; }

                try
                {
                    DownloadMarkups_RecursivePage(cancellationToken, session, mmPage);
                }
                catch (Exception err)
                {
                    // A failing page is reported and the remaining pages are still attempted.
                    PDFUtil.Report.Err(err,
                        $"Unable to download a markup page - sessionID: {session.SessionID}, documentID: {this._sessionDocument.DocumentID}, fromID: {mmPage.First().MarkupID - 1}, count: {mmPage.Count()}");
                }
            }
        }
        private void DownloadMarkups_RecursivePage(CancellationToken cancellationToken, IStudioSession session, List<IStudioSessionMarkup> mmPage)
        {
            bool hasProgressPage = false;
            bool markupMissingFromCheckout = false;
            try {
                try {
                    // The request starts after the first ID minus one and asks for as many markups
                    // as the run holds. Example: the page [4,5,6] is requested with fromID 3 and
                    // count 3.
                    string response = StudioManager.Client.StudioWebService
                        .DownloadMarkupPage(session.SessionID, _sessionDocument.DocumentID, mmPage.First().MarkupID - 1, mmPage.Count());

                    XmlDocument doc = new XmlDocument();
                    // With no resolver, the parser resolves no external entities or DTDs
                    // referenced by the response.
                    doc.XmlResolver = null;
                    XmlNode element = null;

                    // An empty response or a document without a first node returns without
                    // progress, so the page is not regrouped or retried here.
                    if (!string.IsNullOrEmpty(response)) {
                        doc.LoadXml(response);
                        element = doc.FirstChild;
                    }
                    if (element == null) {
                        return;
                    }

                    // Each MN element carries ID and BLOB children; other children are ignored.
                    XmlNodeList markupNodes = element.SelectNodes("MN");
                    foreach (XmlNode item in markupNodes) {
                        string b64string = "";
                        int markupID = -1;

                        foreach (XmlNode node in item.ChildNodes) {
                            XmlNode innerNode = node.FirstChild;

                            if (innerNode != null && node.Name == "ID") {
                                markupID = Convert.ToInt32(innerNode.Value);
                            }
                            else if (innerNode != null && node.Name == "BLOB") {
                                b64string = innerNode.Value;
                            }
                        }

                        byte[] buffer = Convert.FromBase64String(b64string);
                        SessionDocument.ProgressMarkupDownloadAdd(buffer.Length);
                        // A returned ID outside this run is not processed; it sets the flag that
                        // makes DownloadMarkups2 run once more.
                        IStudioSessionMarkup found = mmPage.SingleOrDefault(m => m.MarkupID == markupID);
                        if (found != null) {
                            found.Process(buffer);
                        }
                        else {
                            markupMissingFromCheckout = true;
                            continue;
                        }
                        // Only processed markups count as progress for regrouping.
                        hasProgressPage = true;
                    }
                }
                catch (ActionNotSupportedException) {
                    // The web service reported the page operation as unsupported, so each markup
                    // is downloaded on its own; hasProgressPage stays false and no regrouping
                    // follows.
                    foreach (IStudioSessionMarkup mm_One in mmPage) {
                        mm_One.Download();
                        SessionDocument.ProgressMarkupDownloadAdd(mm_One.GetSize());
                    }
                }
            }
            finally {
                // Merged in finally so a missing ID is recorded even when an exception leaves this
                // method.
                _markupNotFound |= markupMissingFromCheckout;
            }

            // Without progress the remaining markups are not requested again here.
            if (!hasProgressPage) {
                return;
            }
            else {
                // Markups that still need downloading are regrouped into runs, and each markup now
                // done splits a run. Example: for [4,5,6] where 4 and 6 were processed but 5 still
                // needs it, the result is [[5]], requested with fromID 4 and count 1.
                List<List<IStudioSessionMarkup>> toDownloadPages = new List<List<IStudioSessionMarkup>>();
                {
                    List<IStudioSessionMarkup> recursivePage = new List<IStudioSessionMarkup>();
                    foreach (IStudioSessionMarkup mm_One in mmPage) {
                        if (mm_One.DownloadRequired()) {
                            recursivePage.Add(mm_One);
                        }
                        else if (recursivePage.Any())
                        {
                            toDownloadPages.Add(recursivePage);
                            recursivePage = new List<IStudioSessionMarkup>();
                        }
                    }

                    {
                        // A trailing run equal to the whole page means nothing in it advanced, so
                        // it is reported instead of requested again, which ends the recursion for
                        // that page.
                        if (recursivePage.Any() && !recursivePage.SequenceEqual(mmPage)) {
                            toDownloadPages.Add(recursivePage);
                        }
                        else if (recursivePage.Any()) {
                            StringBuilder toDownloadCSV = new StringBuilder();
                            toDownloadCSV.Append(mmPage.First().MarkupID);
                            if (mmPage.Count > 1) {
                                foreach (IStudioSessionMarkup mm_One in mmPage.Skip(1)) {
                                    toDownloadCSV.Append(",");
                                    toDownloadCSV.Append(mm_One.MarkupID);
                                }
                            }
                            PDFUtil.Report.Err(
                                $"MarkupDownloadPage made no progress after attempting to download a markup page containing ID(s): {toDownloadCSV.ToString()}");
                        }

                        // Recursing through DownloadMarkups_Relevant gives each sub-page its own
                        // cancellation check and error handling.
                        if (toDownloadPages.Any()) {
                            DownloadMarkups_Relevant(cancellationToken, session, toDownloadPages);
                        }
                    }
                }
            }
        }

        private void DownloadMarkup_Post(CancellationToken cancellationToken, List<IStudioSessionMarkup> allMarkups, bool forceAdd)
        {
            HashSet<int> refreshPages = new HashSet<int>();
            // Registers each markup and adds it to the remote document with forceAdd; it stops on
            // cancellation, and a failing markup is reported while the rest continue.
            foreach (StudioSessionMarkup mm in allMarkups)
            {
                if (cancellationToken.IsCancellationRequested) { break; }

                try
                {
                    lock (_markups)
                    {
                        // A markup already registered under its ID keeps its entry, but the new
                        // object is still handed to the remote document.
                        if (!_markups.ContainsKey(mm.MarkupID)) {
                            _markups.Add(mm.MarkupID, mm);
                        }
                        // Pages are collected only when forceAdd is set and the remote document
                        // reports it added the markup.
                        if (_remoteDocument.AddMarkup(mm.RemoteMarkup, forceAdd))
                        {
                            if (forceAdd)
                            {
                                var markup = mm.RemoteMarkup.Markup;

                                //We want to refresh a page once, not once per markup
                                if (markup is AnnotationText && markup.InReplyTo != null && (markup as AnnotationText).StateModel != null) 
                                {
                                    // Only text replies with a state model mark their page, and
                                    // the set keeps each page once.
                                    refreshPages.Add(mm.RemoteMarkup.PageIndex);
                                }
                            }
                        }
                    }
                }
                catch (Exception err)
                {
                    PDFUtil.Report.Err(err);
                }
            }

            // Status properties are handled once per collected page after all markups are in.
            foreach (int pageIndex in refreshPages)
            {
                _remoteDocument.HandleStatusProperties(pageIndex);
            }
        }

        internal void ClearMarkups()
        {
            // Each map is cleared under its own lock, then the remote document drops its markups.
            lock (_markups) { _markups.Clear(); }
            lock (_markupsDeleted) { _markupsDeleted.Clear(); }
            _remoteDocument.ClearMarkups();
        }

        internal void ClearMarkupReferences()
        {
            lock (_markups)
            {
                // Registrations stay in place while each markup drops its annotation object.
                foreach (var smm in _markups.Values)
                {
                    smm.RemoteMarkup.Markup = null;
                }
            }
        }

        internal void ClearForDocumentReset()
        {
            // Only Downloaded is reset; the maps are untouched.
            this._isDownloaded = false;
        }

        public bool Downloaded
        {
            get { return this._isDownloaded; }
        }

        /// <summary>
        /// Enumerates a copy of the map taken under its lock, so a change made on another thread
        /// during enumeration is not seen.
        /// </summary>
        public IEnumerator<IStudioSessionMarkup> GetEnumerator()
        {
            lock (_markups)
            {
                return this._markups.Values.ToList().GetEnumerator();
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public void SetMarkupDownloadStarted()
        {
            // Opens the gate without starting the worker; queued items are processed from the next
            // StartProcessingMarkups call on.
            this._isDownloading = true;
        }

        /// <summary>
        /// The document is closing: queued notifications are no longer applied to it;
        /// StartProcessingMarkups waits for the next SetMarkupDownloadStarted.
        /// </summary>
        public void OnDocumentClosing()
        {
            lock (_objDownloadingBuildMarkups)
            {
                this._isDownloading = false;
            }
        }

        /// <summary>
        /// The document is closed: the markups drop their references to its annotations, and the
        /// next open downloads the markups again.
        /// </summary>
        public void OnDocumentClosed()
        {
            // References are dropped first, then Downloaded is reset so the next open reloads.
            ClearMarkupReferences();
            ClearForDocumentReset();
        }
    }
}
