/*
 * Keeps the session's not-yet-uploaded work in memory, in the local cache and in a displayable
 * list, and uploads it one item at a time. The constructor loads earlier cached items, and
 * EnqueueForUpload adds new ones after merging markup batches and removing queued items that a
 * newer item makes redundant. StartUploading runs one UploadItems loop at a time. That loop calls
 * GetNextPendingItem to move the next ready item into the active slot, and Upload sends it, waits
 * a growing backoff on failure and hands the failure to HandleError, which retries, drops or goes
 * offline. The sync semaphore wraps enqueueing, selection, deletion and the query methods, and
 * those methods return copies that include the active item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Studio.Errors;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending.PendingItems;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending
{
    /// <summary>
    /// Overall handling of uploading pending items.
    /// </summary>
    public class PendingUploader
	{
        /// <summary>
        /// Source of the cache, connection, documents, session, logger and session cancellation
        /// token used throughout.
        /// </summary>
        readonly SessionServerState sessionServerState;
        /// <summary>
        /// Semaphore of count one used as an async lock around PendingItems, active and UploadQueue
        /// changes. SemaphoreSlim is not reentrant, so code holding it must not call another method
        /// here that waits on it.
        /// </summary>
        readonly SemaphoreSlim sync;
	    private readonly IStudioLogger _logger;

	    /// <summary>
	    /// Items waiting to be uploaded, in upload order. An item is taken out of this list when it
	    /// becomes active, and its cached data is removed only after a successful upload or when it
	    /// is dropped.
	    /// </summary>
	    List<PendingItem> PendingItems = new List<PendingItem>();
        /// <summary>
        /// Item being uploaded or about to be retried. GetNextPendingItem keeps it while its Retry
        /// flag is set; otherwise it clears it and removes its display entry.
        /// </summary>
        PendingItem active;
        /// <summary>
        /// Display mirror of the queue; entries are matched to items by PendingItemGuid against the
        /// item's id.Guid.
        /// </summary>
        public ObservableCollection<DisplayablePendingItem> UploadQueue = new ObservableCollection<DisplayablePendingItem>();

        public PendingUploader(SessionServerState sessionServerState, PendingItemFactory itemFactory)
		{
	        this.sessionServerState = sessionServerState;
	        this._logger = sessionServerState.Logger.GetSubsystemLogger("PendingUploader");

            // Lets the factory exclude markups that a queued deletion will remove.
            itemFactory.SetFilterPendingDeletes(FilterPendingDeletes); //set up the method on which the PendingItemFactory relies
            // Each connect resumes uploading and gives an active item that still holds an error
            // one more attempt.
            sessionServerState.RegisterOnConnected(() => StartUploading(pRetryActiveOnError: true));
            this.sync = new SemaphoreSlim(1);
            this.UploadCancelledSource = new CancellationTokenSource();
            
            // The constructor blocks until cached items and ID translations are loaded, so the
            // queue is filled before any other member can run. The work runs on the thread pool,
            // so its awaits do not need the caller's context. A load failure is only logged, which
            // leaves the queue empty or partly loaded.
            Task.Run(async () => {
                try
                {
                    await sync.WaitAsync();
                    IEnumerable<PendingItemContent> pendingContent =
                        await sessionServerState.Cache.GetPendingItems();
                    IList<PendingItemContent> toReupload =
                        pendingContent as IList<PendingItemContent> ?? pendingContent.ToList();
                    if (toReupload.Any())
                    {
                        // Content the factory cannot turn into an item comes back as null and is
                        // skipped. Items without a modify time are sorted by the current time, so
                        // they come after items stamped earlier.
                        PendingItems = toReupload.Select(itemFactory.Instantiate)
                            .Where(a => a != null)
                            .OrderBy(a => (a as IPendingItemWithModifyTime)?.ModifyTime ?? DateTime.Now)
                            .ToList();
                        foreach (PendingItem pendingItem in PendingItems)
                        {
                            UploadQueue.Add(new DisplayablePendingItem(pendingItem));
                        }
                    }

                    IEnumerable<PendingIDTranslation> pendingIdTranslations =
                        await sessionServerState.Cache.GetPendingIDMapping();
                    
                    // Loads the saved pending ID mapping into the shared translation table.
                    CachedPendingIDTranslations.Instance.SetCachedPendingIDTranslations(pendingIdTranslations);
                    
                }
                catch (Exception ex)
                {
                    this._logger.ErrorException("Error loading pending item cache", ex);
                }
                finally
                {
                    // Released in finally so that a failed load cannot leave every later caller of
                    // sync waiting.
                    sync.Release();
                }
            }).ConfigureAwait(false).GetAwaiter().GetResult();
        }

	    CancellationToken UploadCancelToken
	    {
	        get
	        {
	            // Cancelling either UploadCancelledSource or the session token cancels this token.
	            // The linked source follows whichever source is current, so replacing the source
	            // after Cancel gives later reads an uncancelled token.
	            lock (uploadTokenLock)
	            {
	                CancellationTokenSource source = UploadCancelledSource;
	                CancellationToken sessionToken = sessionServerState.LinkedCancelToken;
	                // Example: after DeletePendingDocument cancels and replaces
	                // UploadCancelledSource, the stored base source no longer matches. The next
	                // read builds a new linked source from the fresh one, so later uploads are not
	                // cancelled. A new session token likewise forces a rebuild.
	                if (linkedUploadSource == null || linkedUploadBaseSource != source || linkedUploadSessionToken != sessionToken)
	                {
	                    linkedUploadSource?.Dispose();
	                    linkedUploadSource = CancellationTokenSource.CreateLinkedTokenSource(source.Token, sessionToken);
	                    linkedUploadBaseSource = source;
	                    linkedUploadSessionToken = sessionToken;
	                }
	                return linkedUploadSource.Token;
	            }
	        }
	    }

	    /// <summary>
	    /// Set true while the loop or a retry is uploading, and reset to false in finally.
	    /// </summary>
	    public bool Uploading { get; set; }

	    /// <returns>All pending items. Includes the active item if there is one</returns>
	    IEnumerable<PendingItem> PendingItemsWithActive
	    {
	        get
	        {
	            // With no active item the live list itself is returned, so callers copy it while
	            // holding sync. The active item is put first because it is uploaded before the
	            // rest.
	            if (active == null) return PendingItems;
	            List<PendingItem> pendingItemsWithActive = new List<PendingItem>();
	            pendingItemsWithActive.Add(active);
	            pendingItemsWithActive.AddRange(PendingItems);
	            return pendingItemsWithActive;
	        }
	    }

        /// <summary>
        /// Calls Enqueued on each item loaded by the constructor. Initialized becomes true only
        /// after every call has finished, so an exception leaves it false.
        /// </summary>
        public async Task Initialize()
        {
            // Runs over a copy of the queued items, taken under sync.
            List<PendingItem> loadedItems;
            // Only the copy is made under sync. Enqueued may await a document refresh that reads
            // this queue under sync, and it would block if sync were still held.
            await sync.WaitAsync();
            try
            {
                loadedItems = PendingItems.ToList();
            }
            finally
            {
                sync.Release();
            }
            foreach (PendingItem item in loadedItems)
            {
                await item.Enqueued(sessionServerState);
            }
            Initialized = true;
        }

        /// <summary>
        /// Under sync, the new item is merged or pruned against the queue, then saved to the cache,
        /// added to the list and display, and announced through Enqueued. The finally block
        /// releases sync and starts uploading even when the item was fully merged and not added.
        /// </summary>
        public async Task EnqueueForUpload(PendingItem item)
        {
            // A markup batch's document state reads this queue under sync in its first refresh,
            // which Enqueued awaits, so that refresh is made and finished before sync is taken.
            if (item is PendingMarkups markups)
                await sessionServerState.Documents.GetDynamicContentState(markups.markupsData.SessionDocumentId).Markups.InitialRefresh;
            try
            {
                // The error is cleared before waiting on sync so that a re-enqueued item starts
                // without its earlier failure.
                item.UploadError = null;
                await sync.WaitAsync();

                // Try to merge with other uploads that are waiting in the queue.
                var newPendingMarkup = item as PendingMarkups;
                // Example: the new batch holds {A, B} and a queued batch holds {B, C}. B is
                // updated in the queued batch and removed from the new one, so {A} goes on to be
                // added as a new batch. Only PendingItems is searched, so the active batch is
                // never merged into.
                if (newPendingMarkup != null)
                {
                    var existingMarkupBatches = PendingItems.OfType<PendingMarkups>().ToList();
                    var modifiedExistingBatches = new List<PendingMarkups>();
                    foreach (var existing in existingMarkupBatches)
                    {
                        var changedBatch = false;
                        // The markups are copied because entries are removed from the dictionary
                        // inside the loop, and removing while enumerating it would throw.
                        foreach (var markup in newPendingMarkup.markupsData.Markups.ToList())
                        {
                            if (existing.markupsData.Markups.ContainsKey
                                    (markup.Key))
                            {
                                _logger.Debug("Merging a markup into an existing batch");
                                existing.UpdateMarkup(markup.Key, markup.Value);
                                newPendingMarkup.markupsData.Markups.Remove(markup.Key);
                                changedBatch = true;
                            }
                        }
                        if (changedBatch)
                        {
                            var existingMessage = existing.Message;
                            // Messages are joined only when the existing text does not already
                            // contain the new one. For example, "Moved" plus "Resized" gives
                            // "Moved, Resized", while "Moved" plus "Moved" stays "Moved".
                            if (!existingMessage.Contains(item.Message))
                            {
                                existing.markupsData.ChatMessage = existingMessage + ", " + item.Message;
                            }
                            modifiedExistingBatches.Add(existing);
                        }
                    }
                    foreach (var modifiedExisting in modifiedExistingBatches)
                    {
                        // Persists each changed batch once, after all merging, so a crash before
                        // upload still reloads the merged state.
                        await sessionServerState.Cache.Update(modifiedExisting.markupsData); //Update cache to reflect merges
                    }

                    //if all markups were merged into existing batches, create no new batch
                    if (!newPendingMarkup.markupsData.Markups.Any())
                    {
                        // Nothing is cached or queued for a fully merged batch. The finally block
                        // still releases sync and starts the upload.
                        return;
                    }
                }


                // Try to delete other pending edits to the documents since these edits will be removed.
                var itemWithMarkupsToDeleteer = item as IPendingItemWithDeletedMarkupIds;
                if (itemWithMarkupsToDeleteer != null)
                {
                    foreach (var idMarkupToDelete in itemWithMarkupsToDeleteer.GetDeletedMarkupIds()) //GetDeletedMarkupIds should always contain only one element
                    {
                        // Copied with ToList because matching batches are removed from
                        // PendingItems inside the loop.
                        var existingMarkupBatches = PendingItems.OfType<PendingMarkups>().ToList();
                        foreach (var existingMarkupBatch in existingMarkupBatches)
                        {
                            //markup has an unpublished pending markup: remove it from the pending edits
                            if (existingMarkupBatch.markupsData.Markups.ContainsKey(idMarkupToDelete))
                            {
                                existingMarkupBatch.markupsData.Markups.Remove(idMarkupToDelete);

                                // Example: a batch of {M1, M2} losing M1 is kept and re-saved as
                                // {M2}. A batch of {M1} alone is removed from the cache, the list
                                // and the display.
                                if (existingMarkupBatch.markupsData.Markups.Count > 0)
                                { //existing batch had other markups than the one we delete, update batch in cache
                                    await sessionServerState.Cache.Update(existingMarkupBatch.markupsData);
                                }
                                else
                                { //markup to delete was the only markup in this batch, delete batch from cache and queue
                                    await sessionServerState.Cache.Remove(existingMarkupBatch.data);
                                    PendingItems.Remove(existingMarkupBatch);
                                    var pendingMarkupToRemove =
                                        UploadQueue.FirstOrDefault(a => a.PendingItemGuid == existingMarkupBatch.id.Guid);
                                    if (pendingMarkupToRemove != null)
                                    {
                                        UploadQueue.Remove(pendingMarkupToRemove);
                                    }
                                }
                            }
                        }

                        //remove alerts
                        var existingPendingAlerts = PendingItems.OfType<PendingAlert>().ToList();
                        foreach (var alertItem in existingPendingAlerts)
                        {
                            if (idMarkupToDelete.Equals(alertItem.AlertData.SessionMarkupId))
                            {
                                await sessionServerState.Cache.Remove(alertItem.data);
                                PendingItems.Remove(alertItem);
                                var pendingAlertToRemove =
                                    UploadQueue.FirstOrDefault(x => x.PendingItemGuid == alertItem.id.Guid);
                                if (pendingAlertToRemove != null) {
                                    UploadQueue.Remove(pendingAlertToRemove);
                                }
                            }
                        }
                        //remove popup updates
                        var existingOtherPopupUpdates = PendingItems.OfType<PendingPopupUpdate>().ToList();
                        foreach (var otherUpdate in existingOtherPopupUpdates)
                        {
                            if (idMarkupToDelete.Equals(otherUpdate.popupData.markupId))
                            {
                                await sessionServerState.Cache.Remove(otherUpdate.data);
                                PendingItems.Remove(otherUpdate);
                                var pendingPopupToRemove =
                                    UploadQueue.FirstOrDefault(x => x.PendingItemGuid == otherUpdate.id.Guid);
                                if (pendingPopupToRemove != null)
                                {
                                    UploadQueue.Remove(pendingPopupToRemove);
                                }
                            }
                        }
                    }
                }


                // Every queued update for the same markup is removed, and the new update is then
                // added at the end of the queue. The newest update therefore replaces older ones
                // but does not take their place in the order.
                var update = item as PendingPopupUpdate;
                if (update != null)
                {

                    //A popup can be updated many times. We only want to keep the newest update.
                    //Even if a popup is updated between network calls. So remove them all.
                    var others = PendingItems.OfType<PendingPopupUpdate>().ToList();
                    foreach (var otherUpdate in others)
                    {
                        if (update.popupData.markupId.Equals(otherUpdate.popupData.markupId))
                        {

                            await sessionServerState.Cache.Remove(otherUpdate.data);
                            PendingItems.Remove(otherUpdate);
                            var pendingUpdateToRemove = UploadQueue.FirstOrDefault(x => x.PendingItemGuid == otherUpdate.id.Guid);
                            if (pendingUpdateToRemove != null)
                            {
                                UploadQueue.Remove(pendingUpdateToRemove);
                            }
                        }
                    }
                }

                // A document's sequence can be updated many times while pending data is being offloaded.
				// We only ever need to worry about the sequence value that was committed when the document was added to the session.
				// We only want to keep the newest update. So remove any other sequence changes for this document.
				var sequence = item as PendingSequence;
				// Same rule for sequences: queued items with an equal sequenceId are removed
				// before the new one is added.
				if (sequence != null) {
					var otherSequences = PendingItems.OfType<PendingSequence> ().ToList ();
					foreach (var otherSequence in otherSequences) {
						if (sequence.sequenceId.Equals (otherSequence.sequenceId)) {

							await sessionServerState.Cache.Remove (otherSequence.data);
							PendingItems.Remove (otherSequence);
							var pendingUpdateToRemove = UploadQueue.FirstOrDefault(x => x.PendingItemGuid == otherSequence.id.Guid);
							if (pendingUpdateToRemove != null)
							{
								UploadQueue.Remove(pendingUpdateToRemove);
							}
						}
					}
				}

                // The cache comes first, so if Cache.Add throws, the item never reaches the list
                // or the display. Enqueued is awaited while sync is still held, which is why a
                // markup batch's initial refresh is awaited before sync is taken.
                await sessionServerState.Cache.Add(item.data);
                PendingItems.Add(item);
                UploadQueue.Add(new DisplayablePendingItem(item));
                await item.Enqueued(sessionServerState);
            }
            finally
            {
                this.sync.Release();
                // Not awaited, so the caller returns once the item is queued, without waiting for
                // the upload.
                StartUploading();
            }
        }

	    async Task StartUploading(bool pRetryActiveOnError = false)
	    {
	        // Callers take turns and each waits for the running upload loop, so only one
	        // UploadItems loop runs at a time.
	        await startSync.WaitAsync();
	        try
	        {
	            await FinishPreviousUpload();

	            // Only the connect callback passes true. An active item that still holds an error
	            // from its last attempt is uploaded again, with its retry count reset, before a
	            // new loop starts.
	            if (pRetryActiveOnError)
	            {
	                if (active?.UploadError != null)
	                {
	                    await RetryUpload(active);
	                }
	            }

	            // The loop task is stored rather than awaited, so the caller does not wait for the
	            // queue to drain. The next StartUploading awaits it through FinishPreviousUpload.
	            this.UploadTask = UploadItems();
	        }
	        finally
	        {
	            startSync.Release();
	        }
	    }

	    /// <summary>
	    /// Waits for the earlier loop to end. A canceled task is skipped, because awaiting it would
	    /// throw. A loop that failed with an exception is logged, and the cancel source is replaced
	    /// so the next loop reads an uncancelled token.
	    /// </summary>
	    async Task FinishPreviousUpload()
	    {
	        try
	        {
	            if (UploadTask != null && !this.UploadTask.IsCanceled)
	            {
	                await UploadTask;
	            }
	        }
	        catch (Exception ex)
	        {
	            this._logger.ErrorException("Error uploading pendingItem", ex);
	            this.UploadCancelledSource = new CancellationTokenSource();
	        }
	    }

	    /// <summary>
	    /// Removes ids that a queued deletion item will delete. Example: [m1, m2] with a queued
	    /// deletion of m2 gives [m1]. When the queue or the list is empty, the same list object is
	    /// returned without taking sync. Only PendingItems is checked, not the active item.
	    /// </summary>
	    public async Task<List<SessionMarkupId>> FilterPendingDeletes(List<SessionMarkupId> pSessionMarkupList)
	    {
	        if (PendingItems.Count > 0 && pSessionMarkupList.Count > 0)
	        {
	            try
	            {
	                await sync.WaitAsync();
                    IEnumerable<SessionMarkupId> deletedSessionMarkupIDs = PendingItems.OfType<IPendingItemWithDeletedMarkupIds>().SelectMany(x => x.GetDeletedMarkupIds());
	                return new List<SessionMarkupId>(pSessionMarkupList
	                    .FindAll(x => !deletedSessionMarkupIDs.Contains(x)));
	            }
	            finally
	            {
	                sync.Release();
	            }
	        }
	        return pSessionMarkupList;
	    }

	    /// <summary>
	    /// The item argument is only null-checked; the upload itself uses the active field, which
	    /// is the item StartUploading passes.
	    /// </summary>
	    async Task RetryUpload(PendingItem item)
	    {
	        if (item != null)
	        {
	            try
	            {
	                Uploading = true;
                    this.active.NumberOfRetries = 0; //don't want to count retries while client is offline
                    this.active.UploadError = null;
	                await Upload(this.active);
	                
	            }
	            finally
	            {
	                Uploading = false;
	            }
	        }
	    }

	    /// <summary>
	    /// The backoff starts at 50 ms and doubles after each failed attempt, and it is capped at
	    /// 20 s when used. Example: 50, 100, 200 … 12800 ms, then 25600 is capped to 20000, and
	    /// every later failure waits 20 s. It is shared across items and resets only after a
	    /// successful upload.
	    /// </summary>
	    readonly TimeSpan MinimumErrorBackoff = TimeSpan.FromMilliseconds(50);
        readonly TimeSpan MaximumErrorBackoff = TimeSpan.FromSeconds(20);
        TimeSpan? CurrentErrorBackoff;

        /// <summary>
        /// Upload returns without uploading when the token is cancelled. After DoUpload, failure is
        /// read from item.UploadError. On failure, Upload waits the backoff and then calls
        /// HandleError; on success it deletes the item's cached data. An exception is logged and
        /// rethrown, which ends the UploadItems loop.
        /// </summary>
        async Task Upload(PendingItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            try
            {
                if (this.UploadCancelToken.IsCancellationRequested)
                {
                    return;
                }
                await item.DoUpload(this.sessionServerState.Connection, sessionServerState.realtimeConnection, this.UploadCancelToken);

                if (item.UploadError != null)
                {
                    TimeSpan backoff = this.CurrentErrorBackoff ?? this.MinimumErrorBackoff;
                    if (backoff > this.MaximumErrorBackoff)
                    {
                        backoff = this.MaximumErrorBackoff;
                    }
                    // A cancel during this delay throws, so HandleError is skipped and the item
                    // keeps its error.
                    await Task.Delay(backoff, this.UploadCancelToken);
                    this.CurrentErrorBackoff = backoff.Add(backoff);

                    await HandleError(item);
                }
                else
                {
                    this.CurrentErrorBackoff = null;
                    // The item left PendingItems when it was selected. Its display entry is
                    // removed by the next GetNextPendingItem call.
                    await sessionServerState.Cache.Remove(item.data);
                }
            }
            catch (Exception ex)
            {
                this._logger.ErrorException($"Error uploading pendingItem {item.Message}", ex);
                throw;
            }
        }

        /// <summary>
        /// Limit is 10 attempts for ordinary errors and 40 (four times the limit) while the studio
        /// is unreachable.
        /// </summary>
        const int MAX_RETRIES = 10;

        async Task HandleError(PendingItem item)
        {
            // Setting the count to MAX_RETRIES makes the increment below reach 11. That fails both
            // limits unless the error is StudioUnreachableException, so a permission error goes
            // straight to the failed-upload handler.
            if (item.UploadError is PermissionDeniedException) {
                await sessionServerState.UploaderOnLostPermission(item);
                item.ErrorReportedToUser = true;
                item.NumberOfRetries = MAX_RETRIES;
                var doc = item as PendingDocument;
                if (doc != null) {
                    var others = this.PendingItems.OfType<PendingDocument>().Where (d => d != doc);
                    foreach (var d in others) {
                        await sessionServerState.UploaderOnLostPermission (d);
                    }
                }
            }

            var pendingDoc = item as PendingDocument;
            if (pendingDoc != null)
            {
                // A document marked Deleted by DeletePendingDocument stops here, with no retry and
                // no cache change.
                if (pendingDoc.Deleted)
                {
                    return;
                }
                // An already existing document is removed from the cache, reported and refreshed,
                // and is not retried.
                if (item.UploadError is DocumentExistsException)
                {
                    await sessionServerState.Cache.Remove(item.data);
                    await sessionServerState.Documents.DoDocumentAlreadyExists(pendingDoc.Name);
                    sessionServerState.Documents.Refresh();
                    return;
                }
            }

            var pendingMarkup = item as PendingMarkups;
            // Markups placed on a deleted document are dropped. So is every queued batch for the
            // same document, from the cache, the list and the display.
            if (pendingMarkup != null && item.UploadError is DocumentDoesNotExistException) {
                await sessionServerState.Cache.Remove(item.data);
                await sessionServerState.Documents.DoMarkupsPlacedOnDeletedDocument (pendingMarkup.markupsData.SessionDocumentId);
                var markupBatches = this.PendingItems.OfType<PendingMarkups>().Where(p => p.markupsData.SessionDocumentId.Equals(pendingMarkup.markupsData.SessionDocumentId)).ToList();
                foreach (var markup in markupBatches)
                {
                    await sessionServerState.Cache.Remove(markup.data);
                    this.PendingItems.Remove(markup);
                    var pendingMarkupToRemove = UploadQueue.FirstOrDefault(p => p.PendingItemGuid == markup.id.Guid);
                    if (pendingMarkupToRemove != null)
                    {
                        UploadQueue.Remove(pendingMarkupToRemove);
                    }
                }
            }
            else if (item.UploadError is FileNotFoundException) {
                //unrecoverable--it will fail every time. just remove from the cache and don't upload.
                await sessionServerState.Cache.Remove(item.data);
            }
            else
            {
                item.NumberOfRetries++;
                // && binds tighter than ||. Example: an ordinary error on its tenth failure raises
                // the count from 9 to 10, and 10 < 10 is false, so the handler is called.
                // StudioUnreachableException keeps retrying until the count reaches 40.
                if (item.NumberOfRetries < MAX_RETRIES || item.UploadError is StudioUnreachableException && item.NumberOfRetries < MAX_RETRIES * 4)
                {
                    _logger.Warn($"Error uploading pending item \"{item.Message}\" {item.NumberOfRetries} times; will retry");
                    item.UploadError = null;
                    // With Retry set, GetNextPendingItem returns the same active item again
                    // instead of moving on, so queue order is kept.
                    item.Retry = true;
                    return;
                }

                
                // Below upload has failed too many times either stop updates (go offline) or drop the item
                FailedUploadProcessEnum processState = await sessionServerState.Session.user.Behaviors.FailedUploadHandler.UploadFailed(item);
                switch (processState)
                {
                    case FailedUploadProcessEnum.DropUploadItem:
                        // This local named active is the display entry. The field this.active is
                        // cleared only when that entry exists.
                        var active = UploadQueue.FirstOrDefault(p => p.PendingItemGuid.Equals(item.id.Guid));
                        if (active != null)
                        {
                            UploadQueue.Remove(active);
                            this.active = null;
                        }
                        await sessionServerState.Cache.Remove(item.data);
                        _logger.Error($"Uploading pending item \"{item.Message}\" has failed");

                        // Remove dependent pending item
                        var thisMarkups = item as PendingMarkups;
                        // After a permission failure, other queued markups for the same document,
                        // and below all other queued documents, are removed from the cache only;
                        // the in-memory list is left as it is before the session reset.
                        if (thisMarkups != null
                            && item.UploadError is PermissionDeniedException)
                        {
                            var otherMarkups = this.PendingItems
                                .OfType<PendingMarkups>()
                                .Where(markups => markups != thisMarkups
                                    && markups.markupsData.SessionDocumentId.Equals(thisMarkups.markupsData.SessionDocumentId));
                            foreach (var markup in otherMarkups)
                            {
                                await sessionServerState.Cache.Remove(markup.data);
                            }
                        }

                        var thisDocument = item as PendingDocument;
                        if (thisDocument != null
                            && item.UploadError is PermissionDeniedException)
                        {
                            var documents = this.PendingItems
                                .OfType<PendingDocument>()
                                .Where(document => document != thisDocument);
                            foreach (var document in documents)
                            {
                                await sessionServerState.Cache.Remove(document.data);
                            }
                        }

                        // Every dropped item ends with a session reset boot.
                        await sessionServerState.Session.DoBooted(SessionServerState.AttendeeBootType.SessionReset);
                        break;
                    case FailedUploadProcessEnum.RetryUpload:
                        item.UploadError = null;
                        item.Retry = true;
                        // A reset count gives another full round of 10, or 40, attempts.
                        item.NumberOfRetries = 0;
                        break;
                    case FailedUploadProcessEnum.WorkOffline:
                        // The item is not marked for retry, so the next selection clears it from
                        // active and from the display, while its cache entry remains.
                        await sessionServerState.Disconnect();
                        await sessionServerState.Session.user.GoOffline();
                        break;
                }
            }
        }

	    async Task UploadItems()
	    {
	        try
	        {
	            // The loop ends when no item is ready, the connection is not signed in and online,
	            // or the token is cancelled. An exception from Upload also ends it and leaves
	            // active set.
	            while (await GetNextPendingItem())
	            {
	                this.Uploading = true;
	                await this.Upload(this.active);
	            }
	        }
	        finally
	        {
	            this.Uploading = false;
	        }
	    }
        
        /// <summary>
        /// Returns true when the active field holds an item to upload. A retry is returned before
        /// the cancel and connection checks; otherwise the finished active item is cleared and the
        /// first ready queued item is taken.
        /// </summary>
        async Task<bool> GetNextPendingItem()
        {
            if (this.UploadCancelToken.IsCancellationRequested)
            {
                return false;
            }

            try
            {
                await this.sync.WaitAsync();
	            if (active != null) {
	                if (active.Retry) {
	                    this.active.Retry = false;
	                    return true;
	                }
	                // When no display entry matches, FirstOrDefault returns null and Remove does
	                // nothing.
	                UploadQueue.Remove(UploadQueue.FirstOrDefault(
	                    a => a.PendingItemGuid == active.id.Guid));
	                active = null;
	            }
                if (this.UploadCancelToken.IsCancellationRequested)
                {
                    return false;
                }
	            if (sessionServerState.Connection.State != ConnectionState.SignedInOnline)
	            {
	                return false;
	            }
	            if (this.PendingItems.Any() != true)
	            {
	                // The session's pending ID map is cleared once the queue has drained.
	                this.sessionServerState.Cache.ClearPendingIDMap(sessionServerState.Session.Id);
	                return false;
	            }
                // Items that are not Ready are skipped, so a later ready item can go ahead of
                // them. If none is ready, the loop ends until the next enqueue or connect.
                this.active = this.PendingItems.ToList().FirstOrDefault(a => a.Ready);
                if (active == null)
                {
                    return false;
                }
                // Taking the item out of the list keeps enqueue merging and pruning away from the
                // item in flight. PendingItemsWithActive adds it back for the query methods below.
                this.PendingItems.Remove(this.active);
                var updateToUpload = UploadQueue.FirstOrDefault(
                    a => a.PendingItemGuid == active.id.Guid);
                if (updateToUpload != null)
                {
                    updateToUpload.Status = DisplayablePendingItem.ItemStatus.Active;
                }
                return true;
            }
            finally
            {
                this.sync.Release();
            }
        }
		
		/// <returns>All pending documents in upload queue</returns>
        public async Task<List<PendingDocument>> GetPendingDocuments()
        {
            try
            {
                await this.sync.WaitAsync();
                // These query methods each take sync and return a new list that includes the
                // active item, so callers can enumerate the result after sync is released.
                return PendingItemsWithActive.OfType<PendingDocument>().ToList();
            }
            finally
            {
                this.sync.Release();
            }
        }

        /// <returns>All pending document deletions in upload queue</returns>
        public async Task<List<PendingDocumentDeletion>> GetPendingDocumentDeletions()
        {
            try
            {
                await this.sync.WaitAsync();
                return PendingItemsWithActive.OfType<PendingDocumentDeletion>().ToList();
            }
            finally
            {
                this.sync.Release();
            }
        }

        /// <returns>Pending markups placed on the specified document.</returns>
        public async Task<List<PendingMarkups>> GetPendingMarkups(StudioSessionDocumentId documentId)
        {
            try
            {
                await this.sync.WaitAsync();
                return PendingItemsWithActive.OfType<PendingMarkups>()
                    .Where(a => a.markupsData.SessionDocumentId.Equals(documentId))
                    .ToList();
            }
            finally
            {
                this.sync.Release();
            }
        }

        /// <returns>Pending markup deletions on the specified document.</returns>
        public async Task<List<IPendingItemWithDeletedMarkupIds>> GetPendingMarkupDeletions(StudioSessionDocumentId documentId)
        {
            try
            {
                await this.sync.WaitAsync();
                // Only the first deleted id decides the document. An item with no deleted ids
                // makes First throw InvalidOperationException.
                return PendingItemsWithActive.OfType<IPendingItemWithDeletedMarkupIds>()
                    .Where(a => a.GetDeletedMarkupIds().First().document.Equals(documentId))
                    .ToList();
            }
            finally
            {
                this.sync.Release();
            }
        }

        /// <returns>Returns pending popup updates for the specified document</returns>
        public async Task<IEnumerable<PendingPopupUpdate>> GetPendingPopupUpdates(StudioSessionDocumentId documentId)
        {
            try
            {
                await this.sync.WaitAsync();
                return PendingItemsWithActive.OfType<PendingPopupUpdate>()
                    .Where(a => a.popupData.markupId.document.Equals(documentId))
                    .ToList();
            }
            finally
            {
                this.sync.Release();
            }
        }

        /// <returns>Returns all PendingSequences for the specified document</returns>
		public async Task<List<PendingSequence>> GetPendingSequences(StudioSessionDocumentId documentId)
		{
			try
			{
				await this.sync.WaitAsync();
				return PendingItemsWithActive.OfType<PendingSequence>()
					.Where(a => a.sequenceData.SessionDocumentId.Equals(documentId))
					.ToList();
			}
			finally
			{
				this.sync.Release();
			}
		}


        /// <returns>Pending views for the specified document.</returns>
        public async Task<List<PendingView>> GetPendingViews(StudioSessionDocumentId documentId)
        {
            try
            {
                await this.sync.WaitAsync();
                return PendingItemsWithActive.OfType<PendingView>()
                    .Where(a => a.ViewData.SessionDocumentId.Equals(documentId))
                    .ToList();
            }
            finally
            {
                this.sync.Release();
            }
        }

        /// <summary>
        /// Delete pending uploads of a document
        /// </summary>
        /// <remarks>
        /// Deletes all pending uploads and edits associated with the document
        /// </remarks>
        /// <param name="id">The id of the document contained by the pending uploads to delete</param>
        /// <returns>Returns true if pending uploads will be deleted, false if not.</returns>
        public async Task<bool> DeletePendingDocument(StudioSessionDocumentId id)
        {
            try
            {
                await this.sync.WaitAsync();

                // Documents are matched by name. Only the first match is processed: it is marked
                // Deleted, its markups, sequences and views are removed, and its file, cache entry
                // and display entry are deleted.
                foreach (var pendingDocument in PendingItemsWithActive.OfType<PendingDocument>().ToList())
                {
                    if (this.PendingDocumentMatchesStudioSessionDocumentId(pendingDocument, id))
                    {

                        pendingDocument.Deleted = true;
                        await RemovePendingDocumentActivity(id);
                        var removed = false;
                        if (pendingDocument == active)
                        {
                            // Cancelling stops the in-flight upload through the linked token.
                            // Replacing the source lets the next read of UploadCancelToken build
                            // an uncancelled token, so the loop can go on to other items.
                            this.UploadCancelledSource.Cancel();
                            this.UploadCancelledSource = new CancellationTokenSource();
                        }
                        else
                        {
                            removed = this.PendingItems.Remove(pendingDocument);
                        }

                        pendingDocument.DeleteCachedDocument();
                        await this.sessionServerState.Cache.Remove(pendingDocument.data);
                        var documentToRemove = UploadQueue.FirstOrDefault(a =>
                            a.PendingItemGuid == pendingDocument.id.Guid);
                        if (documentToRemove != null)
                        {
                            UploadQueue.Remove(documentToRemove);
                        }

                        if (pendingDocument == active)
                        {
                            // Example: if the active document's upload is still running, this
                            // returns true. If that upload has already completed, it returns
                            // false.
                            return !this.active.UploadComplete.IsCompleted;
                        }
                        // For a queued document this is whether it was removed from the list.
                        return removed;
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                this._logger.ErrorException("Error deleting pending session document " + id.name, ex);
                // The exception is logged and rethrown. The finally block still releases sync.
                throw;
            }
            finally
            {
                this.sync.Release();
            }
        }

        private bool PendingDocumentMatchesStudioSessionDocumentId(PendingDocument doc, StudioSessionDocumentId id)
        {
            // Plain string equality: case-sensitive, and two documents with the same name both
            // match.
            return doc.Name == id.name;
        }

        /// <summary>
        /// Delete pending activity of a document
        /// </summary>
        /// <remarks>
        /// Deletes all pending uploads and edits associated with the document, but the document will remain as a pending upload.
        /// This is useful for reverting offline changes after a failed upload.
        /// </remarks>
        /// <param name="id">The id of the document contained by the pending uploads to delete</param>
        /// <returns>Returns task synchronously handling updating shared collections.</returns>
        public async Task DeletePendingDocumentActivity(StudioSessionDocumentId id)
        {
            try
            {
                // The private helper expects sync to be held already, so this wrapper takes it.
                // DeletePendingDocument calls the helper directly because it already holds sync.
                await this.sync.WaitAsync();
                await RemovePendingDocumentActivity(id);
            }
            finally
            {
                this.sync.Release();
            }
        }


        /// <summary>
        /// Removes the document's queued markups, sequences and views from the list, the cache and
        /// the display. Alerts, popup updates and the active item are not touched. Each Where is
        /// copied with ToList because items are removed from the list inside the loop.
        /// </summary>
        private async Task RemovePendingDocumentActivity(StudioSessionDocumentId id)
        {
            var pendingMarkups = this.PendingItems.OfType<PendingMarkups>();
            var pendingMarkupsToRemove = pendingMarkups.Where(a => a.markupsData.SessionDocumentId.Equals(id));
            foreach (var markup in pendingMarkupsToRemove.ToList())
            {
                this.PendingItems.Remove(markup);
                await this.sessionServerState.Cache.Remove(markup.data);
                var markupToRemove =
                    UploadQueue.FirstOrDefault(a => a.PendingItemGuid == markup.id.Guid);
                if (markupToRemove != null)
                {
                    UploadQueue.Remove(markupToRemove);
                }
            }


            var pendingSequences = this.PendingItems.OfType<PendingSequence>();
            var pendingSequencesToRemove = pendingSequences.Where(a => a.sequenceData.SessionDocumentId.Equals(id));
            foreach (var sequence in pendingSequencesToRemove.ToList())
            {
                this.PendingItems.Remove(sequence);
                await this.sessionServerState.Cache.Remove(sequence.data);
                var sequenceToRemove =
                    UploadQueue.FirstOrDefault(a => a.PendingItemGuid == sequence.id.Guid);
                if (sequenceToRemove != null)
                {
                    UploadQueue.Remove(sequenceToRemove);
                }
            }

            var pendingViews = this.PendingItems.OfType<PendingView>();
            var pendingViewsToRemove = pendingViews.Where(a => a.ViewData.SessionDocumentId.Equals(id));
            foreach (var view in pendingViewsToRemove.ToList())
            {
                this.PendingItems.Remove(view);
                await this.sessionServerState.Cache.Remove(view.data);
                var viewToRemove =
                    UploadQueue.FirstOrDefault(a => a.PendingItemGuid == view.id.Guid);
                if (viewToRemove != null)
                {
                    UploadQueue.Remove(viewToRemove);
                }
            }
        }

	    /// <summary>
	    /// Set by Initialize after every loaded item has been announced.
	    /// </summary>
	    public bool Initialized;
	    /// <summary>
	    /// Replaced after a cancel in DeletePendingDocument and after a loop fails with an
	    /// exception.
	    /// </summary>
	    private CancellationTokenSource UploadCancelledSource;
	    /// <summary>
	    /// Most recent UploadItems loop; awaited before the next loop starts.
	    /// </summary>
	    private Task UploadTask;
	    /// <summary>
	    /// Makes StartUploading calls take turns.
	    /// </summary>
	    private readonly SemaphoreSlim startSync = new SemaphoreSlim(1);
	    /// <summary>
	    /// Guards the three cached linked-token fields below.
	    /// </summary>
	    private readonly object uploadTokenLock = new object();
	    /// <summary>
	    /// Linked source last built by UploadCancelToken, together with the base source and session
	    /// token it was built from, so it is rebuilt only when one of them changes.
	    /// </summary>
	    private CancellationTokenSource linkedUploadSource;
	    private CancellationTokenSource linkedUploadBaseSource;
	    private CancellationToken linkedUploadSessionToken;
	}
}
