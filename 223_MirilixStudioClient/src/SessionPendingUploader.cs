/*
 * Queues session changes such as documents, markups, markup batches, chats, alerts, popups, 3D
 * views and sequences, mirrors every queued item in the session cache, and uploads them one at a
 * time on a background task. Callers hand an item to EnqueueForUpload, which replaces any queued
 * item with the same Guid, saves the item to the cache and calls StartUploading. The upload loop
 * takes the item that sorts first into _ActiveUpload, runs its upload task and sorts the result
 * into success, retry, offer-retry or offer-Save-As. The list _PendingItems is also the lock
 * object for all of this shared state. _PendingIDMap turns the local pending IDs of uploaded items
 * into the IDs the server returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using static Mirilix.Core.Utilities.Collaboration.CCommands;
using Mirilix.Core.Utilities.IO;
using DradeZa.Remote;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.Cache.Services;
using static Mirilix.Studio.Client.Sessions.SessionEventHandlers;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Studio.Client
{
    public class SessionPendingUploader
    {
        /// <summary>
        /// Maps a local pending ID to the ID the server returned after upload. It is loaded from
        /// the cache in the constructor and written back to the cache on every change.
        /// </summary>
        private Dictionary<int, int> _PendingIDMap;

        private readonly StudioSession _Session;
        private readonly string _Email;
        private readonly IPendingPanel panel;
        /// <summary>
        /// Items waiting to upload, in no fixed order until GetNextUpload sorts them. It also
        /// serves as the lock and the Monitor.Wait target for the queue, _ActiveUpload and the
        /// cache entries that mirror them.
        /// </summary>
        private readonly List<PendingItem> _PendingItems;
        private readonly ISessionCacheService _Cache;

        /// <summary>
        /// The background pass started by StartUploading. Later starts either replace it once it
        /// has finished or chain a continuation onto it.
        /// </summary>
        private Task _UploadTask;
        /// <summary>
        /// Cancelled to abort the item being uploaded. StartUploading and StopUploading replace it
        /// with a fresh source after cancellation.
        /// </summary>
        private CancellationTokenSource _UploadCancellationSource;

        /// <summary>
        /// The item being uploaded. GetNextUpload takes it out of _PendingItems, so the query
        /// methods add it back in by hand. The finally block of the upload loop clears it.
        /// </summary>
        private PendingItem _ActiveUpload;
        /// <summary>
        /// Holds the upload task of the most recent item. DeleteMarkup waits on it to defer a
        /// deletion until a batch finishes.
        /// </summary>
        private Task<PendingUploadResult> _ActiveUploadTask;

        public StudioSession Session => _Session;
        public ISessionCacheService Cache => _Cache;
        public string Email => _Email;
        public string ActivePendingItemName => _ActiveUpload?.Name;

        public bool Uploading
        {
            // True only while an upload pass exists and has not finished and there is still work.
            // TaskStatus values up to Running (Created, WaitingForActivation, WaitingToRun,
            // Running) count as not finished.
            get { return (_ActiveUpload != null || _PendingItems.Any()) && _UploadTask != null && _UploadTask.Status <= TaskStatus.Running; }
        }

        public int GetNewPendingID()
        {
            return _Cache.GetNextPendingID(Email, Session.SessionID);
        }

        public int GetNonPendingID(int pendingID)
        {
            // An ID with no mapping comes back unchanged, so server IDs and pending IDs not yet
            // uploaded both pass through.
            if (!_PendingIDMap.ContainsKey(pendingID))
                return pendingID;

            return _PendingIDMap[pendingID];
        }

        public void PendingItemIsNowUploaded(int oldID, int newID)
        {
            // Only IDs of zero or below are recorded. A positive ID is already treated as an
            // uploaded ID by the rest of this class.
            if (oldID > 0)
                return;

            // A repeated old ID overwrites its entry and saves the whole map. A new old ID appends
            // just that one pair to the cache.
            if (_PendingIDMap.ContainsKey(oldID))
            {
                _PendingIDMap[oldID] = newID;
                _Cache.SavePendingIDMap(Email, Session.SessionID, _PendingIDMap);
            }
            else
            {
                _PendingIDMap.Add(oldID, newID);
                _Cache.AddPendingIDEntry(Email, Session.SessionID, new Tuple<int, int>(oldID, newID));
            }
        }

        public void PendingDocumentIsNowUploaded(int oldID, int newID)
        {
            PendingItemIsNowUploaded(oldID, newID);
            // Documents also need their cached document entry moved from the pending ID to the new
            // ID, beyond the ID map update.
            Cache.PendingDocumentIsNowUploaded(Email, Session.SessionID, oldID, newID);
        }

        public SessionPendingUploader(StudioSession session, ISessionCacheService sessionCacheService, string userEmail)
        {
            _UploadCancellationSource = new CancellationTokenSource();

            _Session = session;
            _Email = userEmail;
            _Cache = sessionCacheService;
            _PendingItems = new List<PendingItem>();

            // The ID map and the queued items come back from the cache first, so a restarted
            // session resumes where it stopped. Items that fail to deserialize are logged and
            // dropped by AddPendingItem.
            _PendingIDMap = _Cache.LoadPendingIDMap(userEmail, _Session.SessionID);

            // ToList takes a snapshot of the cached tokens before any items are rebuilt from them.
            foreach (var token in _Cache.LoadPendingItems(userEmail, _Session.SessionID).ToList())
            {
                AddPendingItem(FromString(token));
            }

            // The panel is looked up only after the queue is rebuilt, so its first update shows
            // the restored items.
            panel = StudioContainer.Instance.GetPendingPanel();
            UpdatePanel();
        }

        private void AddPendingItem(PendingItem a)
        {
            // A null item is logged with the current stack trace and skipped, so the queue never
            // holds nulls. The sort and the loop dereference every entry.
            if (a == null)
            {
                StudioContainer.Instance.Log("Attempted to add a NULL pending item to the pending items list. See the callstack below for details:");
                StudioContainer.Instance.Log(Environment.StackTrace);
                return;
            }

            _PendingItems.Add(a);
        }

        private void AddPendingItems(IEnumerable<PendingItem> a)
        {
            foreach (var pendingItem in a)
            {
                AddPendingItem(pendingItem);
            }
        }

        public PendingItem FromString(PendingItemToken token)
        {
            // Rebuilds an item from its serialized cache form and attaches it to this uploader, so
            // the item can reach the session, the cache and the ID map.
            return PendingItem.FromString(token.serialized, this);
        }

        public IStudioSessionDocument AddPendingDocument(FileProperty doc)
        {
            // Queues the new document for upload and hands back its ssd value right away, so the
            // caller can use the document before the upload finishes.
            var a = new PendingDocument(this, doc);
            EnqueueForUpload(a);
            return a.ssd;
        }

        private void DeletePendingDocument(int docID, string docName)
        {
            EnqueueForUpload(new PendingDocumentDeletion(this, docID, docName));
        }

        public void UploadMarkup(MarkupUploadModel model)
        {
            lock (_PendingItems)
            {
                var markup = model.Markup;

                // A markup with a positive ID is being re-uploaded. Any queued deletion of that
                // markup is dropped first, so the deletion cannot run after the new upload.
                if (markup.MarkupID > 0)
                    DeletePendingMarkup(model.Markup.MarkupID);

                // The lock is already held here, so lockItems is false and EnqueueForUpload does
                // its work directly.
                EnqueueForUpload(model.BuildPendingMarkup(), false);
            }
        }

        public void UploadMarkupBatch(ChatArgs chatMessage, params MarkupUploadModel[] models)
        {
            lock (_PendingItems)
            {
                // Queued deletions are dropped only for markups with positive IDs. Pending IDs can
                // have no queued deletion, because DeleteMarkup enqueues one only for uploaded
                // IDs.
                if (models.Select(a => a.Markup.MarkupID).Any(b => b > 0))
                {
                    DeletePendingMarkup(models.Select(a => a.Markup.MarkupID).Where(b => b > 0));
                }

                var markups = models.Select(a => a.BuildPendingMarkup()).ToList();

                // The batch takes the first markup as its head and the rest as an array. With no
                // models, nothing is queued.
                if (markups.Any())
                    EnqueueForUpload(new PendingMarkupBatch(this, chatMessage, markups.First(), markups.Skip(1).ToArray()), false);
            }
        }

        private void DeletePendingMarkup(IEnumerable<int> markupIDs)
        {
            foreach (var markupID in markupIDs)
            {
                DeletePendingMarkup(markupID);
            }
        }

        private void DeletePendingMarkup(int markupID)
        {
            // ToList takes a snapshot of the matching deletions, so removing them from
            // _PendingItems does not break the enumeration. Callers already hold the lock.
            foreach (var pendingDeletion in _PendingItems.OfType<PendingMarkupDeletion>().ToList().Where(pendingDeletion => pendingDeletion.markup.MarkupID == markupID))
            {
                Cache.RemovePendingItem(Email, Session.SessionID, pendingDeletion.Serialize());
                _PendingItems.Remove(pendingDeletion);
            }
        }

        public void UploadMarkupPopup(Mirilix.Studio.Data.ResponseObjects.Markup getData, int DocumentID, bool open, float X, float Y, float Width, float Height)
        {
            EnqueueForUpload(new PendingMarkupPopupUpdate(this, getData, DocumentID, open, X, Y, Width, Height));
        }

        public void Alert(AlertArgs alertArgs)
        {
            var a = new PendingAlert(this, alertArgs);
            EnqueueForUpload(a);
        }

        public void AddChat(ChatTypeEnum ChatType, int? DocumentID, string Message, string PagePosition, string ThreeDPosition, int[] MarkupIDs)
        {
            var chat = new PendingChat(this)
            {
                DocumentID = DocumentID.HasValue ? DocumentID.ToString() : null,
                ChatType = ChatType,
                Message = Message,
                PagePosition = PagePosition,
                ThreeDPosition = ThreeDPosition,
                MarkupIDs = MarkupIDs
            };
            PendingItem p = chat;

            // The document ID is translated to its server ID only when no markup IDs are given.
            // For example, a DocumentID of -5 that maps to 120 makes the chat's DocumentID "120".
            if (MarkupIDs == null && DocumentID.HasValue && DocumentID.Value < 0 && _PendingIDMap.ContainsKey(DocumentID.Value))
                chat.DocumentID = _PendingIDMap[DocumentID.Value].ToString();

            if (MarkupIDs != null)
            {
                // chat.MarkupIDs is the same array the caller passed in, so the pending markup IDs
                // are replaced with server IDs inside that array. IDs with no mapping stay as they
                // are.
                for (var i = 0; i < MarkupIDs.Count(); i++)
                {
                    if (MarkupIDs[i] < 0 && _PendingIDMap.ContainsKey(MarkupIDs[i]))
                        chat.MarkupIDs[i] = _PendingIDMap[MarkupIDs[i]];
                }
            }

            EnqueueForUpload(p);
        }

        public void DeleteDocument(int docID, string docName, bool Replacing)
        {
            // Zero and positive IDs get a server-side deletion queued. Any ID also has its queued
            // work cleared below.
            if (docID >= 0)
            {
                // This document has been uploaded, so enqueue a deletion for it
                DeletePendingDocument(docID, docName);
            }

            lock (_PendingItems)
            {
                // If we're currently uploading the doc we're trying to delete, cancel the upload
                if (_ActiveUpload is PendingDocument)
                {
                    var document = _ActiveUpload as PendingDocument;
                    // When this document is uploading now, its cache entry is removed and the
                    // token is cancelled. The upload loop then returns without re-queuing the
                    // item.
                    if (document.Document.DocumentID == docID)
                    {
                        Cache.RemovePendingItem(Email, Session.SessionID, _ActiveUpload.Serialize());
                        _UploadCancellationSource.Cancel();
                    }
                }

                var pendingItems = _PendingItems.ToList();

                // Each queued item that depends on this document is removed from the list and the
                // cache. Its markups first go through DeleteMarkup, which may in turn queue server
                // deletions for markups that were already uploaded.
                foreach (var p in pendingItems.Where(a => a.GetDocumentIDDependency() == docID))
                {
                    var markUp = p as PendingMarkup;
                    if (markUp != null)
                        DeleteMarkup(markUp.DocumentID, markUp.Markup);

                    var batch = p as PendingMarkupBatch;
                    if (batch != null)
                    {
                        foreach (var markup in batch.GetMarkups().ToList())
                        {
                            DeleteMarkup(batch.GetDocumentID(), markup);
                        }
                    }

                    _PendingItems.Remove(p);
                    Cache.RemovePendingItem(Email, Session.SessionID, p.Serialize());
                }
            }
        }

        public void DeleteMarkup(int documentID, Mirilix.Studio.Data.ResponseObjects.Markup markup, bool dontUpload = false)
        {
			// The cached markup is deleted first and outside the lock, whatever happens to the
			// queued uploads below.
			Cache.DeleteMarkup(Email, Session.SessionID, documentID, markup);

            var panelNeedsUpdating = false;
            lock (_PendingItems)
            {
                // this markup has just been deleted.  Is it in the process of uploading?
                if (_ActiveUpload is PendingMarkup)
                {
                    var pm = _ActiveUpload as PendingMarkup;
                    // A single markup that is uploading now is cancelled and dropped from the
                    // cache. The loop does not re-queue a cancelled item.
                    if (pm.Markup.MarkupID == markup.MarkupID)
                    {
                        // This markup is actively uploading.  Cancel the upload
                        _UploadCancellationSource.Cancel();
                        // remove this item from the cache
                        Cache.RemovePendingItem(Email, Session.SessionID, pm.Serialize());

                        // update the panel after the lock is released
                        panelNeedsUpdating = true;
                    }
                }

                if (_ActiveUpload is PendingMarkupBatch)
                {
                    var pmb = _ActiveUpload as PendingMarkupBatch;
                    var ids = pmb.GetMarkupIDs();
                    // A batch may hold this markup under its pending ID or, once part of it has
                    // uploaded, under the mapped server ID, so both are checked.
                    if (ids.Contains(markup.MarkupID) || ids.Contains(GetNonPendingID(markup.MarkupID)))
                    {
                        // Waits until the batch's upload task has been assigned or the batch stops
                        // being the active upload; the lock on _PendingItems is released while
                        // waiting.
                        while (_ActiveUploadTask == null && _ActiveUpload == pmb)
                        {
                            // Monitor.Wait releases the lock while it waits and takes it back
                            // afterwards. The 100 ms timeout makes the loop recheck both
                            // conditions even without a pulse.
                            Monitor.Wait(_PendingItems, 100);
                        }

                        if (_ActiveUploadTask != null)
                        {
                            // this markup is being uploaded (but it hasn't had it's ID returned yet).  
                            // Wait for the upload to finish and then try to delete again.
                            _ActiveUploadTask.ContinueWith(t => { DeleteMarkup(documentID, markup, dontUpload); });
                            return;
                        }
                    }
                }

                // remove any popups that have this one as their parent
                var pendingItems = _PendingItems.ToList();
                foreach (var p in pendingItems)
                {
                    var ids = p.GetMarkupIDDependencies();
                    if (ids != null && ids.Contains(markup.MarkupID))
                    {
                        // the alert popup is associated with this markup, so remove this item from the popup
                        panelNeedsUpdating = true;

                        // The return value is the number of markup dependencies left on the item.
                        // The item is saved again if some remain, and dropped from both the cache
                        // and the list if none do.
                        var popupsRemaining = p.RemoveMarkupIDDependency(markup.MarkupID);

                        // either update the cache entry with the pendingpopup, or remove it entirely
                        if (popupsRemaining != 0)
                        {
                            Cache.AddPendingItem(Email, Session.SessionID, p.Serialize());
                        }
                        else
                        {
                            Cache.RemovePendingItem(Email, Session.SessionID, p.Serialize());
                            _PendingItems.Remove(p);
                        }
                    }
                }

                // if this markup has been uploaded, add a pending markup deletion
                if (GetNonPendingID(markup.MarkupID) > 0 && !dontUpload)
                {
                    EnqueueForUpload(new PendingMarkupDeletion(this, markup, documentID), false);
                }
            }

            // The panel is updated after the lock is released, so GetState's own lock is not taken
            // inside this one.
            if (panelNeedsUpdating) UpdatePanel();
        }

        /// <summary>
        /// Updates the Pending panel and adds the item to the Pending cache, then starts the uploader
        /// </summary>
        public void EnqueueForUpload(PendingItem p, bool lockItems = true)
        {
            // With lockItems true, the method re-enters itself under the lock with lockItems
            // false. Callers that already hold the lock pass false.
            if (lockItems)
            {
                lock (_PendingItems)
                {
                    EnqueueForUpload(p, false); return;
                }
            }

            // collect all the pending IDs we may be replacing
            var ids = new List<Guid>() { p.ID };
            if (p is PendingMarkupBatch)
                ids.AddRange((p as PendingMarkupBatch).GetPendingIDs());

            // remove any pendings that are being replaced
            foreach (var guid in ids)
            {
                // The active upload is not in _PendingItems, so an item being uploaded is never
                // replaced here.
                var item = _PendingItems.FirstOrDefault(a => a.ID == guid);
                if (item != null)
                {
                    _PendingItems.Remove(item);
                    Cache.RemovePendingItem(Email, Session.SessionID, item.Serialize());
                }

                // We have to look to see if we've enqueued any additional markups by searching for 
                // PendingItem Batches and removing the one we're about to add
                foreach (var batch in _PendingItems.OfType<PendingMarkupBatch>().ToList())
                {
                    // Queued batches may also hold a sub-item with this Guid. It is removed from
                    // the batch, which is then saved again if it still has sub-items, or dropped
                    // if it is empty.
                    if (batch.GetPendingIDs().Contains(guid))
                    {
                        // remove it.
                        batch.RemoveSubItem(guid);
                        if (batch.GetPendingIDs().Count > 0)
                        {
                            // this batch has other markups that we need to keep though, so replace this item
                            Cache.AddPendingItem(Email, Session.SessionID, batch.Serialize());
                        }
                        else
                        {
                            // there's nothing left in this batch, so remove it
                            Cache.RemovePendingItem(Email, Session.SessionID, batch.Serialize());
                            _PendingItems.Remove(batch);
                        }
                    }
                }
            }

            // The item is written to the cache before it joins the list, so it survives a restart
            // even if no upload pass runs.
            Cache.AddPendingItem(Email, Session.SessionID, p.Serialize());
            AddPendingItem(p);

            // make sure the uploader is running
            StartUploading();
        }

        public void StartUploading()
        {
            // A cancelled source would make every new pass stop at once, so it is replaced before
            // starting.
            if (_UploadCancellationSource.IsCancellationRequested)
                _UploadCancellationSource = new CancellationTokenSource();

            // Uploading starts only in online or logging-in mode. In other modes the items stay
            // queued and in the cache until StartUploading is called again.
            if (StudioManager.Client.Mode == StudioClientMode.OnlineMode ||
                StudioManager.Client.Mode == StudioClientMode.LoggingInMode)
            {
                lock (_PendingItems)
                {
                    // Statuses above Running mean the previous pass ended (completed, cancelled or
                    // faulted), so a new pass starts. Otherwise a continuation chains another pass
                    // after the current one, so newly added items are picked up.
                    if (_UploadTask == null || _UploadTask.Status > TaskStatus.Running)
                    {
                        _UploadTask = Task.Run(
                            () => StartUploading(_UploadCancellationSource.Token), _UploadCancellationSource.Token);
                    }
                    else
                    {
                        _UploadTask.ContinueWith(a => StartUploading(_UploadCancellationSource.Token),
                            _UploadCancellationSource.Token);
                    }
                }
            }

            UpdatePanel();
        }

        public void StopUploading()
        {
            // The running pass keeps the old token, which is now cancelled, so it aborts its
            // active item. Later passes get the new source.
            _UploadCancellationSource.Cancel();
            _UploadCancellationSource = new CancellationTokenSource();
        }

        private PendingState GetState()
        {
            var state = new PendingState
            {
                ActiveUpload = _ActiveUpload is PendingChat ? null : _ActiveUpload, //PendingChats shouldn't show up on the popup panel since they're so innocuous
                Session = _Session,
            };
            lock (_PendingItems)
            {
                state.PendingItems = _PendingItems.Where(a => a.ShowInPending).ToList();
            }
            return state;
        }

        private void StartUploading(CancellationToken cancel)
        {
            var retry = new List<PendingItem>();
            var offerRetry = new List<PendingItem>();
            var OfferSaveAs = new List<PendingItem>();
            var copyCount = 0;
            var needsMerge = false;

            // Before we spin up the uploading task, wait for a while if we're still logging in.
            while (StudioManager.Client.Mode == StudioClientMode.LoggingInMode && copyCount++ < 3)
                Thread.Sleep(100);

            // Each turn takes the next item. The pass ends when the queue is empty, the token is
            // cancelled or the client leaves online mode.
            while (!cancel.IsCancellationRequested && StudioManager.Client.Mode == StudioClientMode.OnlineMode && GetNextUpload())
            {
                try
                {
                    //Update the upload view
                    UpdatePanel();

                    // Start is called on the returned task, so GetUploadTask has to return a task
                    // that has not been started.
                    _ActiveUploadTask = _ActiveUpload.GetUploadTask(cancel);
                    _ActiveUploadTask.Start();
                    // The task is polled in 100 ms steps on the token's wait handle, so a cancel
                    // is noticed within one step.
                    while (!cancel.IsCancellationRequested && !_ActiveUploadTask.IsCompleted)
                        cancel.WaitHandle.WaitOne(100);

                    // On cancellation the active item is not re-added to the pending list; the
                    // callers that cancel also remove it from the cache. The items that failed
                    // earlier in this pass go back to the list.
                    if (cancel.IsCancellationRequested)
                    {
                        lock (_PendingItems)
                        {
                            AddPendingItems(retry);
                            AddPendingItems(offerRetry);
                        }
                        return;
                    }

                    // A faulted task gives a null result and falls through to the last branch,
                    // where it is retried.
                    var result = _ActiveUploadTask.Status != TaskStatus.Faulted ? _ActiveUploadTask.GetAwaiter().GetResult() : (PendingUploadResult?)null;
                    if (result == PendingUploadResult.Success)
                    {
                        // If upload succeeded, remove this item from the cache
                        if (_ActiveUpload != null)
                        {
                            Cache.RemovePendingItem(_Email, _Session.SessionID, _ActiveUpload.Serialize());
                            _ActiveUpload.Uploaded = true;
                        }
                        // needsMerge records that at least one upload succeeded in this pass. That
                        // decides whether another pass runs at the end.
                        needsMerge = true;
                    }
                    else if (result == PendingUploadResult.Retry)
                    {
                        // There's something that needs attention with this upload, so save the upload and
                        // continue uploading other items... this one will be retried when StartUploading is 
                        // called again, such as on a reconnect
                        retry.Add(_ActiveUpload);
                    }
                    else if (result == PendingUploadResult.Failed_Offer_Retry)
                    {
                        // Save the upload and offer Retry after everything has uploaded
                        offerRetry.Add(_ActiveUpload);
                    }
                    else if (result == PendingUploadResult.Failed_Offer_SaveAs)
                    {
                        // Save the upload and offer Save As after everything has uploaded
                        OfferSaveAs.Add(_ActiveUpload);
                    }
                    else if (_ActiveUploadTask.Status == TaskStatus.Faulted)
                    {
                        // if the result was faulted, retry
                        retry.Add(_ActiveUpload);
                    }
                }
                catch (Exception ex)
                {
                    // An exception while running an item is shown as an error dialog. The item is
                    // then dropped from the queue, while its cache entry is left as it is.
                    StudioContainer.Instance.Dialogs.DoErrorMessage(ex.Message);
                }
                finally
                {
                    // This runs for every item, so _ActiveUpload is null between items and after
                    // the pass.
                    _ActiveUpload = null;
                    UpdatePanel();
                }
            }

            // Failed uploads need to get re-enqueued in the pending list
            lock (_PendingItems)
            {
                // Failed items return to the queue only after the pass. This way a failing item is
                // not taken again in the same pass.
                AddPendingItems(retry);
                AddPendingItems(offerRetry);
            }

            //Update the upload view
            UpdatePanel();

            // Items that need Save As are not re-queued. HandleSaveAs deals with them instead.
            if (OfferSaveAs.Any())
                HandleSaveAs(OfferSaveAs);

            // Another pass runs only if something succeeded and items remain. For example, if A
            // succeeds and B returns Retry, B is tried once more in a second pass. If B fails
            // again there, needsMerge stays false and the passes stop.
            if (!cancel.IsCancellationRequested && _PendingItems.Any() && needsMerge)
            {
                StartUploading(cancel);
            }
        }

        private void HandleSaveAs(List<PendingItem> OfferSaveAs)
        {
            var pendingMarkups = new Dictionary<int, List<Mirilix.Studio.Data.ResponseObjects.Markup>>();

            bool PermissionDenied = false;

            // Markups from single items and from batches are grouped by document ID, so each
            // document gets one dialog. An alert only sets the permission-denied flag.
            foreach (var pendingItem in OfferSaveAs)
            {
                if (pendingItem is PendingMarkup)
                {
                    var pendingMarkup = pendingItem as PendingMarkup;
                    var pendingDocID = pendingMarkup.DocumentID;
                    // The document's existing list is taken or a new one is made, extended, and
                    // stored back under the same key.
                    var newMarkupList = pendingMarkups.ContainsKey(pendingDocID) ? pendingMarkups[pendingDocID] : new List<Mirilix.Studio.Data.ResponseObjects.Markup>();
                    newMarkupList.Add(pendingMarkup.Markup);
                    if(pendingMarkups.ContainsKey(pendingDocID))
                        pendingMarkups.Remove(pendingDocID);
                    pendingMarkups.Add(pendingDocID, newMarkupList);
                }
                else if (pendingItem is PendingMarkupBatch)
                {
                    var pendingMarkupBatch = pendingItem as PendingMarkupBatch;
                    var pendingDocID = pendingMarkupBatch.GetDocumentID();
                    var newMarkupList = pendingMarkups.ContainsKey(pendingDocID) ? pendingMarkups[pendingDocID] : new List<Mirilix.Studio.Data.ResponseObjects.Markup>();
                    newMarkupList.AddRange(pendingMarkupBatch.GetMarkups());
                    if (pendingMarkups.ContainsKey(pendingDocID))
                        pendingMarkups.Remove(pendingDocID);
                    pendingMarkups.Add(pendingDocID, newMarkupList);
                }
                else if (pendingItem is PendingAlert)
                {
                    PermissionDenied = true;
                }

                // Every item offered for Save As is removed from the cache, whatever its type.
                Cache.RemovePendingItem(Email, Session.SessionID, pendingItem.Serialize());
            }

            foreach (var pair in pendingMarkups)
            {
                int docID = pair.Key;
                var sessionDoc = Session.SessionDocuments.FindSessionDocument(docID);
                // Each document's dialog and clean-up run through the UI invoker. The dialog gets
                // the SaveAs privilege and the document name.
                StudioContainer.Instance.GetInvoker().Invoke(new Action(() =>
                {
                    StudioContainer.Instance.Dialogs.ShowSessionDocumentUploadPermissionDeniedDialog(Session.SessionPermissions.Privileges.SaveAs, sessionDoc.Name,
                        delegate (string FileName)
                        {
                            // When the user picks a file name, the document is saved under it and
                            // then opened again by its ID through a later BeginInvoke.
                            sessionDoc.SaveAs(FileName, false);
                            StudioContainer.Instance.GetInvoker().BeginInvoke(new Action(() =>
                            {
                                Session.SessionDocuments.OpenDocument(sessionDoc.DocumentID.ToString());
                            }));
                        });

                    // The markups are deleted locally with dontUpload set, so no server deletions
                    // are queued for them. The document is then marked local and, if it is open,
                    // closed and opened again.
                    foreach (var markup in pair.Value)
                        DeleteMarkup(pair.Key, markup, true);
                    sessionDoc.TransferStatus = StudioRemoteDocument.TransferStatusEnum.Local;
                    if (sessionDoc.OpenStatus == StudioRemoteDocument.OpenStatusEnum.Open)
                    {
                        sessionDoc.Close();
                        Session.SessionDocuments.OpenDocument(sessionDoc);
                    }
                    UpdatePanel();
                }));
            }

            // Alerts that failed get one shared error message after all the document dialogs.
            if (PermissionDenied)
                StudioContainer.Instance.Dialogs.DoErrorMessage(StudioContainer.Instance.Strings.StrMarkupAlertPermissionDenied);
        }

        private int SortPending(PendingItem a, PendingItem b)
        {
            // Ready items come before items that are not ready. Among ready items, chats come
            // before everything else, and ties go by Created. For example, a ready chat created
            // later still comes before a ready markup created earlier.
            if (a.Ready && b.Ready)
            {
                if (a is PendingChat && b is PendingChat)
                    return a.Created.CompareTo(b.Created);

                if (a is PendingChat)
                    return -1;

                if (b is PendingChat)
                    return 1;

                return a.Created.CompareTo(b.Created);
            }
            if (a.Ready)
                return -1;

            if (b.Ready)
                return 1;

            // Two items that are not ready compare as equal. List.Sort is not stable, so their
            // relative order is not kept.
            return 0;
        }

        private bool GetNextUpload()
        {
            lock (_PendingItems)
            {
                if (!_PendingItems.Any())
                    return false;

                // The queue is sorted on every call, so items added during a pass are ranked along
                // with the rest. The first item is taken even if it is not ready.
                _PendingItems.Sort(SortPending);

                _ActiveUpload = _PendingItems.First();
                _PendingItems.Remove(_ActiveUpload);
            }
            return true;
        }

        public void UpdatePanel()
        {
            if (panel != null)
                panel.Update(GetState());
        }

        public int Add3DView(SessionViewArgs sessionViewArgs)
        {
            // The view is queued, and the caller gets its viewID from the item right away.
            var a = new Pending3DView(this, sessionViewArgs);
            EnqueueForUpload(a);
            return a.viewID;
        }

        public int AddSequence(int userID, int documentID, string sequenceData, int sequenceID)
        {
            var sequence = new PendingSequence(this, userID, documentID, sequenceData, sequenceID);
            var cacheSequence = new Mirilix.Studio.Data.ResponseObjects.Sequence
            {
                Data = sequenceData,
                SequenceID = sequence.SequenceID,
                UserID = userID
            };
            // The sequence is cached under the item's DocumentID and SequenceID before it is
            // queued, so it is available locally before the upload. The returned ID comes from the
            // pending item, not from the sequenceID argument.
            Cache.AddPendingDocumentSequence(Email, Session.SessionID, sequence.DocumentID, cacheSequence);
            EnqueueForUpload(sequence);
            return sequence.SequenceID;
        }

        public void MergeSequences(int documentID, List<Mirilix.Studio.Data.ResponseObjects.Sequence> sequences)
        {
            // first, load up the existing set of sequences and merge anything
            var cached = Cache.LoadDocumentSequences(Email, Session.SessionID, documentID);
            // With no incoming sequences, nothing is merged or saved.
            if (sequences.Any())
            {
                foreach (var sequence in sequences.ToList())
                {
                    var matchingCached = cached.FirstOrDefault(a => a.SequenceID == sequence.SequenceID);
                    if (matchingCached != null)
                    {
                        // merge the two
                        var innerSet1 = Serialization.Serializer.DeserializeObjectFromXML<SessionCacheService.InnerSequences>(matchingCached.Data);
                        var innerSet2 = Serialization.Serializer.DeserializeObjectFromXML<SessionCacheService.InnerSequences>(sequence.Data);

                        // The incoming entries win. A cached entry is added only when its
                        // InstanceID is missing, so cached {1,2} and incoming {2,3} give the
                        // incoming 2, the incoming 3 and the cached 1. ToDictionary throws if the
                        // incoming set repeats an InstanceID.
                        var sequenceDict = innerSet2.sequence.ToDictionary(a => a.InstanceID);
                        foreach (var innersequence in
                            innerSet1.sequence.Where(innersequence => !sequenceDict.ContainsKey(innersequence.InstanceID)))
                        {
                            // add this entry to the matching sequence
                            sequenceDict.Add(innersequence.InstanceID, innersequence);
                        }

                        var newInner = new SessionCacheService.InnerSequences
                        {
                            sequence = sequenceDict.Select(a => a.Value).ToList()
                        };
                        // The merged XML replaces Data on the incoming sequence object itself, so
                        // the caller's list holds the merged data afterwards.
                        sequence.Data = Serialization.Serializer.SerializeObjectToXml(newInner);
                    }
                }

                // Only the incoming list, with merged data where a cached match existed, is passed
                // to the cache.
                Cache.SaveDocumentSequences(Email, Session.SessionID, documentID, sequences);
            }
        }

        public List<int> GetPendingDocumentDeletions()
        {
            List<PendingDocumentDeletion> pending;
            lock (_PendingItems)
            {
                // The queued deletions are copied under the lock. The active upload is added
                // afterwards, since it is not in the list.
                pending = _PendingItems.Where(a => a is PendingDocumentDeletion).Cast<PendingDocumentDeletion>()
                    .ToList();
            }
            if (_ActiveUpload is PendingDocumentDeletion)
                pending.Add(_ActiveUpload as PendingDocumentDeletion);

            // IDs are returned after translation, so a document deleted while pending shows up
            // under its server ID once mapped.
            return pending.Select(a => GetNonPendingID(a.DocumentID)).ToList();
        }

        public PendingMarkupState GetPendingMarkupState(int pDocumentID)
        {
            PendingMarkupState returnState;
            lock (_PendingItems)
            {
                // Both lists are built under one lock, so deletions and markups come from the same
                // moment. The two helpers do not lock on their own.
                returnState.Deletions = GetPendingMarkupDeletions(pDocumentID).ToList();
                returnState.Markups = GetPendingMarkups(pDocumentID);
            }
            return returnState;
        }

        /// <summary>
        /// Markups to be deleted and markups to be uploaded for one document, as returned together
        /// by GetPendingMarkupState.
        /// </summary>
        public struct PendingMarkupState
        {
            public List<Mirilix.Studio.Data.ResponseObjects.Markup> Deletions;
            public List<Mirilix.Studio.Data.ResponseObjects.Markup> Markups;
        }

        public List<Mirilix.Studio.Data.ResponseObjects.Markup> GetPendingMarkupDeletions(int pDocumentID)
        {
            // The active upload is added to the queued deletions, so a deletion that is uploading
            // now is still reported.
            var pending = _PendingItems.Where(a => a is PendingMarkupDeletion).Cast<PendingMarkupDeletion>().ToList();
            if (_ActiveUpload is PendingMarkupDeletion)
                pending.Add(_ActiveUpload as PendingMarkupDeletion);

            return pending.Where(a => a.documentID == pDocumentID).Select(a => fixMarkupID(a.markup)).ToList();
        }

        public Mirilix.Studio.Data.ResponseObjects.Markup fixMarkupID(Mirilix.Studio.Data.ResponseObjects.Markup source)
        {
            // The markup object is changed in place: its MarkupID is overwritten with the
            // translated ID, and the same object is returned.
            source.MarkupID = GetNonPendingID(source.MarkupID);
            return source;
        }

        public List<Mirilix.Studio.Data.ResponseObjects.Markup> GetPendingMarkups(int pDocumentID)
        {
            var toReturn = new List<Mirilix.Studio.Data.ResponseObjects.Markup>();
            // Single markups and batches, each including the active upload, are gathered for the
            // given document.
            var markups = _PendingItems.Where(a => a is PendingMarkup).Cast<PendingMarkup>().ToList();
            if (_ActiveUpload is PendingMarkup)
                markups.Add(_ActiveUpload as PendingMarkup);

            var batches = _PendingItems.Where(a => a is PendingMarkupBatch).Cast<PendingMarkupBatch>().ToList();
            if (_ActiveUpload is PendingMarkupBatch)
                batches.Add(_ActiveUpload as PendingMarkupBatch);

            toReturn.AddRange(markups.Where(a => a.DocumentID == pDocumentID).Select(a => a.Markup));
            toReturn.AddRange(batches.Where(a => a.GetDocumentID() == pDocumentID).SelectMany(a => a.GetMarkups()));

            // There may be duplicate markup ids. In those cases, remove the entries whose local file is corrupt.
            var dupes = toReturn.Where(a => toReturn.Except(new List<Mirilix.Studio.Data.ResponseObjects.Markup> { a }).Any(b => a.MarkupID == b.MarkupID)).ToList();
            foreach (var dupe in dupes)
            {
                // Each duplicate's local file path is built from the server URL, the session, the
                // user and the translated ID. The duplicate is dropped if the file's CRC does not
                // match, which can remove every copy of an ID.
                var path = StudioRemoteMarkup.GetLocalFileName(StudioContainer.Instance.ResolveServerProvider().URL,
                    Session.SessionID, dupe.UserID.ToString(), GetNonPendingID(dupe.MarkupID));
                if (!CRC32.CRCCheck(path, dupe.CRC)) toReturn.Remove(dupe); //check if it's corrupt 
            }

            var stillDupes = toReturn.Where(a => toReturn.Except(new List<Mirilix.Studio.Data.ResponseObjects.Markup> { a }).Any(b => a.MarkupID == b.MarkupID)).ToList();
            //now, remove the remaining duplicates.
            while (stillDupes.Any())
            {
                // One entry is removed per round and the check is run again, so exactly one entry
                // per MarkupID survives, the last in list order. For example, IDs [7,7,9] become
                // [7,9].
                toReturn.Remove(stillDupes.First());

                stillDupes = toReturn.Where(a => toReturn.Except(new List<Mirilix.Studio.Data.ResponseObjects.Markup> { a }).Any(b => a.MarkupID == b.MarkupID)).ToList();
            }
            
            return toReturn;
        }
    }
}
