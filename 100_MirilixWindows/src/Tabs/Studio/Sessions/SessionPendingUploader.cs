/*
 * Keeps a per-session queue of pending Studio changes (documents, markups, deletions, chats,
 * alerts, popups, 3D views, sequences), saves each queued item in the session cache, and uploads
 * the items one at a time on a background task. Every add goes through EnqueueForUpload, which
 * replaces older entries with the same IDs, saves the item, adds it to the list and calls
 * StartUploading. DoUpload then takes items in CompareItems order, sorts each result into a retry,
 * save-as or success path, and refreshes the pending panel. The pendingItems list is the lock for
 * all queue state, including activeUpload. The ID map lets later requests swap negative pending
 * IDs for server IDs once their items are uploaded.
 */
using Mirilix;
using Mirilix.Core.PDF;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using static Mirilix.Core.Utilities.Collaboration.CCommands;
using Mirilix.Framework;
using Mirilix.Framework.Dialogs;
using static Mirilix.Framework.Redline;
using DradeZa;
using Mirilix.Properties;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.Cache.Services;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using StudioContainer = Mirilix.Windows.Tabs.Studio.Models.StudioContainer;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
	using Markup = Mirilix.Studio.Data.ResponseObjects.Markup;
	using Redline = Mirilix.Framework.Redline;
	public class SessionPendingUploader
	{
		/// <summary>
		/// Maps negative pending IDs to the server IDs they received on upload. It is loaded from
		/// the cache in the constructor and written back whenever an entry changes.
		/// </summary>
		private Dictionary<int, int> pendingIDMap;

		/// <summary>
		/// The session ID and the email below are the keys for every cache call this class makes.
		/// </summary>
		private readonly StudioSession session;
        private readonly string email;
        public StudioSession Session
        {
            get { return this.session; }
        }
        public ISessionCacheService Cache { get { return this.cache; } }
        public string Email { get { return this.email; } }
        private readonly Views.Controls.PendingPanel pendingPanel;
		/// <summary>
		/// The in-memory queue, rebuilt from the cache at construction. It also serves as the lock
		/// object, so any code that reads or changes it, or activeUpload, should hold that lock.
		/// </summary>
		private readonly List<PendingItem> pendingItems;
        private readonly ISessionCacheService cache;
        private Task worker;
        /// <summary>
        /// Replaced on every StopUploading, so a cancelled worker keeps its old, cancelled token
        /// while the next worker gets a new one.
        /// </summary>
        private CancellationTokenSource tokenSource = new CancellationTokenSource();
        /// <summary>
        /// The item the worker is uploading now. It is taken out of pendingItems while active, so
        /// lookups that must see it check this field on its own.
        /// </summary>
        private PendingItem activeUpload;
        /// <summary>
        /// Set when a deletion cancels the active upload, so the worker's cancellation path does
        /// not put that item back in the queue.
        /// </summary>
        private PendingItem removedUpload;
        public bool Uploading
        {
            get
            {
                // TaskStatus values up to Running are Created, WaitingForActivation, WaitingToRun
                // and Running, so this is true only while queued or active work exists and the
                // worker has not finished.
                return (this.activeUpload != null || this.pendingItems.Any()) && this.worker != null && this.worker.Status <= TaskStatus.Running;
            }
        }

        public int GetNewPendingID()
        {
            // The counter lives in the cache, keyed by user and session, so pending IDs keep
            // counting across restarts.
            return this.cache.GetNextPendingID(this.Email, this.Session.SessionID);
        }

        /// <summary>
        /// Returns the server ID if the pending ID has been uploaded, otherwise the input
        /// unchanged. For example, with -3 mapped to 812, -3 gives 812, while -7 (unmapped) and 57
        /// come back as given.
        /// </summary>
        public int GetNonPendingID(int pendingID)
        {
            if (this.pendingIDMap.ContainsKey(pendingID))
            {
                return this.pendingIDMap[pendingID];
            }
            else
            {
                return pendingID;
            }
        }

        public void PendingItemIsNowUploaded(int oldID, int newID)
        {
            // Only non-positive IDs are pending IDs, so a positive oldID is never recorded.
            if (oldID > 0)
                return;
            // An existing entry is overwritten and the whole map is saved again. A new entry is
            // appended to the cache as a single pair.
            if (this.pendingIDMap.ContainsKey(oldID))
            {
                this.pendingIDMap[oldID] = newID;
                this.cache.SavePendingIDMap(this.email, this.session.SessionID, this.pendingIDMap);
            }
            else
            {
                this.pendingIDMap.Add(oldID, newID);
                this.cache.AddPendingIDEntry(this.Email, this.Session.SessionID, new Tuple<int, int>(oldID, newID));
            }
        }

        public void PendingDocumentIsNowUploaded(int oldID, int newID)
        {
            // Records the ID mapping first, then has the cache move the document's locally stored
            // data from the old ID to the new one.
            this.PendingItemIsNowUploaded(oldID, newID);
            this.Cache.PendingDocumentIsNowUploaded(this.Email, this.Session.SessionID, oldID, newID);
        }

		public SessionPendingUploader(StudioSession session, ISessionCacheService sessionCacheService, string userEmail)
		{
            this.session = session;
            this.email = userEmail;
			this.cache = sessionCacheService;
			this.pendingItems = new List<PendingItem>();
			this.pendingIDMap = this.cache.LoadPendingIDMap(userEmail, this.session.SessionID);
			// Each saved token is turned back into its concrete PendingItem type, with this
			// uploader as its owner. The constructor does not start the worker; uploading begins
			// on the first StartUploading or EnqueueForUpload call.
			List<PendingItemToken> serializedpendingItems = this.cache.LoadPendingItems(userEmail, this.session.SessionID).ToList();
			foreach (PendingItemToken token in serializedpendingItems)
			{
				this.pendingItems.Add(this.FromString(token));
			}
			// Expects the "Studio" dock tab to be a DockTabStudio, because its panel receives
			// every queue update.
			DockTabStudio docktab = Redline.Core.DockTabs["Studio"] as DockTabStudio;
			this.pendingPanel = docktab.StudioPanel.PendingPanel;
			this.UpdatePanel();
		}

        public PendingItem FromString(PendingItemToken token)
        {
            return PendingItem.FromString(token.serialized, this);
        }

        public void AddPendingDocument(FileProperty doc)
        {
            PendingDocument document = new PendingDocument(this, doc);
            this.EnqueueForUpload(document, true);
        }

        #region Document OverlayRemote

        private void DeleteDocument(int docID, string docName)
        {
            // Enqueued with locking because callers reach it without holding the queue lock.
            PendingDocumentDeletion deletion = new PendingDocumentDeletion(this, docID, docName);
            this.EnqueueForUpload(deletion, true);
        }

        #endregion

        #region Markup OverlayRemote

        internal void AddMarkup(MarkupUploadModel model)
        {
            // The lock is taken here, so EnqueueForUpload is called with lockItems false. C# locks
            // are re-entrant, so the nested private DeleteMarkup call runs under the same lock.
            lock (this.pendingItems)
            {
                Markup overlay = model.Markup;
                // A positive ID means the markup already exists on the server. The private
                // DeleteMarkup overload only drops queued deletions of that ID; it does not queue
                // anything.
                if (overlay.MarkupID > 0)
                {
                    this.DeleteMarkup(model.Markup.MarkupID);
                }
                this.EnqueueForUpload(model.BuildPendingMarkup(), false);
            }            
        }

        internal void AddMarkup(params MarkupUploadModel[] models)
        {
            lock (this.pendingItems)
            {
                // MarkupID less than zero are pending IDs.  We need this for deletions.
                // So we strip out the negative IDs and call the delete method to make sure
                // we clean up the queue of any pending stuff.
                if (models
                    .Select(model => model.Markup.MarkupID)
                    .Any(id => id > 0))
                {
                    var ids = models
                                    .Select(model => model.Markup.MarkupID)
                                    .Where(id => id > 0);
                    this.DeleteMarkup(ids);
                }

                // All models go into a single PendingMarkupBatch whose first markup is passed
                // apart from the rest. Nothing is queued when models is empty.
                var pMarkups = models.Select(model => model.BuildPendingMarkup()).ToList();
                if (pMarkups.Any())
                {
                    this.EnqueueForUpload(new PendingMarkupBatch(this, pMarkups.First(),
                        pMarkups.Skip(1).ToArray()), false);
                }
            }
        }

		/// <summary>
		/// Drops queued deletions for each ID in turn. Callers must already hold the queue lock.
		/// </summary>
		private void DeleteMarkup(IEnumerable<int> ids)
        {
            foreach (int id in ids)
            {
                this.DeleteMarkup(id);
            }
        }

		private void DeleteMarkup(int markupID)
		{
			// The matches are copied to a list first, so items can be removed from pendingItems
			// inside the loop. Each match is removed from both the cache and the list.
			List<PendingMarkupDeletion> pendingDeletions = this.pendingItems.OfType<PendingMarkupDeletion>().ToList();
			foreach (PendingMarkupDeletion pendingDeletion in pendingDeletions.Where(pendingDeletion => pendingDeletion.markup.MarkupID == markupID))
			{
				this.Cache.RemovePendingItem(this.Email, this.Session.SessionID, pendingDeletion.Serialize());
				this.pendingItems.Remove(pendingDeletion);
			}
		}

        public void UploadMarkupPopup(Markup getData, int DocumentID, bool open, float X, float Y, float Width, float Height)
        {
            // Uses the default lockItems value, so the queue is locked during the add.
            PendingMarkupPopupUpdate popup = new PendingMarkupPopupUpdate(this, getData, DocumentID, open, X, Y, Width, Height);
            this.EnqueueForUpload(popup);
        }

        #endregion
		public void Alert(AlertArgs alertArgs)
		{
			PendingAlert alert = new PendingAlert(this, alertArgs);
			this.EnqueueForUpload(alert);
		}
		/// <summary>
		/// Rewrites pending IDs that already have server IDs before queuing, so the chat refers to
		/// items the server knows.
		/// </summary>
		public void AddChat(CCommands.ChatTypeEnum ChatType, int? DocumentID, string Message, string PagePosition, string ThreeDPosition, int[] MarkupIDs)
		{
			// MarkupIDs is the caller's array, not a copy, so the remapping below also changes the
			// caller's array.
			PendingChat pendingChat = new PendingChat(this)
			{
				DocumentID = (DocumentID == null) ? null : DocumentID.ToString(),
				ChatType = ChatType,
				Message = Message,
				PagePosition = PagePosition,
				ThreeDPosition = ThreeDPosition,
				MarkupIDs = MarkupIDs
			};
			PendingItem chat = pendingChat;
			// The document ID is remapped only when no markup IDs are given and the ID is a mapped
			// pending ID. When MarkupIDs is supplied, the document ID is sent as given.
			if (MarkupIDs == null && DocumentID != null && DocumentID.Value < 0 && this.pendingIDMap.ContainsKey(DocumentID.Value))
			{
				pendingChat.DocumentID = this.pendingIDMap[DocumentID.Value].ToString();
			}
			if (MarkupIDs != null)
			{
				// Remaps each entry in place. For example, [-2, 15] with -2 mapped to 90 becomes
				// [90, 15]. Unmapped negative IDs and positive IDs stay as they are.
				for (int i = 0; i < MarkupIDs.Count(); i++)
				{
					if (MarkupIDs[i] < 0 && this.pendingIDMap.ContainsKey(MarkupIDs[i]))
					{
						pendingChat.MarkupIDs[i] = this.pendingIDMap[MarkupIDs[i]];
					}
				}
			}
			this.EnqueueForUpload(chat);
		}

        public void DeleteDocument(int docID, string docName, bool Replacing)
        {
            // A server deletion is queued only for non-negative IDs. A pending document still gets
            // its local cleanup below.
            if (docID >= 0)
            {
                this.DeleteDocument(docID, docName);
            }
            lock (this.pendingItems)
            {
                var p = this.activeUpload as PendingDocument;
                if (p != null)
                {
                    // If the document being deleted is uploading now, the worker is cancelled and
                    // the item is marked as removed, so the cancellation path does not queue it
                    // again. Its cached entry is then dropped.
                    if (p.Document.DocumentID == docID)
                    {
                        this.StopUploading();
                        this.removedUpload = p;
                        this.Cache.RemovePendingItem(this.Email, this.Session.SessionID, p.Serialize());
                    }
                }
                // Where runs over a copy of the list made by ToList, so removing from pendingItems
                // in the loop does not disturb the enumeration.
                var pendingMarks = this.pendingItems.ToList().Where(a => a.GetDocumentIDDependency() == docID);
                foreach (var pending in pendingMarks)
                {
                    var markup = pending as PendingMarkup;
                    if (markup != null)
                    {
                        // Calls the public DeleteMarkup, which updates the cache and dependent
                        // items. It may also queue a server deletion if the markup already has a
                        // server ID.
                        this.DeleteMarkup(markup.DocumentID, markup.Markup, false);
                    }
                    var batch = pending as PendingMarkupBatch;
                    if (batch != null)
                    {
                        foreach (Markup m in batch.GetMarkups().ToList())
                            this.DeleteMarkup(batch.GetDocumentID(), m, false);
                    }
                    // The dependent item is removed whatever its type, including items that are
                    // neither markups nor batches.
                    this.pendingItems.Remove(pending);
                    this.Cache.RemovePendingItem(this.Email, this.Session.SessionID, pending.Serialize());
                }
            }
        }

        public void DeleteMarkup(int documentID, Markup markup, bool dontUpload = false)
        {
            // The cache copy is deleted first, outside the queue lock. uiChange then tracks
            // whether the panel needs a refresh once the lock is released.
            this.Cache.DeleteMarkup(this.Email, this.Session.SessionID, documentID, markup, dontUpload);
            bool uiChange = false;
            lock (this.pendingItems)
            {
                // An active single markup with the same ID is cancelled and forgotten the same way
                // DeleteDocument handles an active document.
                if (this.activeUpload is PendingMarkup)
                {
                    var p = this.activeUpload as PendingMarkup;
                    if (p.Markup.MarkupID == markup.MarkupID)
                    {
                        this.StopUploading();
                        this.removedUpload = p;
                        this.Cache.RemovePendingItem(this.Email, this.Session.SessionID, p.Serialize());
                        uiChange = true;
                    }
                }
                // An active batch is not cancelled. Only this markup is taken out of it, and the
                // reduced batch is saved again, or dropped from the cache once it holds no
                // markups.
                if (this.activeUpload is PendingMarkupBatch)
                {
                    var p = this.activeUpload as PendingMarkupBatch;
                    var remainingMarkups = p.RemoveMarkupIDDependency(markup.MarkupID);
                    if (remainingMarkups != 0)
                    {
                        this.Cache.AddPendingItem(this.Email, this.Session.SessionID, this.activeUpload.Serialize());
                    }
                    else
                    {
                        this.Cache.RemovePendingItem(this.Email, this.Session.SessionID, this.activeUpload.Serialize());
                    }
                    uiChange = true;
                }
                // Works on a copy, so items can be removed while looping. Items that still have
                // other markup dependencies are saved again in reduced form; items left with none
                // are removed.
                var items = this.pendingItems.ToList();
                foreach (PendingItem pending in items)
                {
                    var dependencies = pending.GetMarkupIDDependencies();
                    if (dependencies != null && dependencies.Contains(markup.MarkupID))
                    {
                        uiChange = true;
                        var remainingDependencies = pending.RemoveMarkupIDDependency(markup.MarkupID);
                        if (remainingDependencies != 0)
                        {
                            this.Cache.AddPendingItem(this.Email, this.Session.SessionID, pending.Serialize());
                        }
                        else
                        {
                            this.Cache.RemovePendingItem(this.Email, this.Session.SessionID, pending.Serialize());
                            this.pendingItems.Remove(pending);
                        }
                    }
                }
                // A server deletion is queued only when the ID is, or maps to, a positive server
                // ID and the caller has not asked for local-only removal. The lock is already
                // held, so lockItems is false.
                if (this.GetNonPendingID(markup.MarkupID) > 0 && !dontUpload)
                {
                    this.EnqueueForUpload(new PendingMarkupDeletion(this, markup, documentID), false);
                }
            }
            if (uiChange)
            {
                this.UpdatePanel();
            }
        }

		/// <summary>
		/// With lockItems true, the method calls itself once under the lock with false. Callers
		/// that already hold the lock pass false.
		/// </summary>
		public void EnqueueForUpload(PendingItem p, bool lockItems = true)
		{
            if (lockItems)
            {
                lock (this.pendingItems)
                {
                    this.EnqueueForUpload(p, false);
                }
                return;
            }

            // The new item replaces any queued item with its own ID. For a batch, it also replaces
            // items with any of its sub-item IDs.
            List<Guid> stuffToReplace = new List<Guid> { p.ID };
            if (p is PendingMarkupBatch)
                stuffToReplace.AddRange((p as PendingMarkupBatch).GetPendingIDs());
            foreach (Guid id in stuffToReplace)
            {
                var pendingItem = this.pendingItems.FirstOrDefault(a => a.ID == id);
                if (pendingItem != null)
                {
                    this.pendingItems.Remove(pendingItem);
                    this.Cache.RemovePendingItem(this.Email, this.Session.SessionID, pendingItem.Serialize());
                }
                
                // The ID is also stripped from older batches. For example, enqueuing a batch of A
                // and B while the queue holds A alone and a batch of B and C removes A and leaves
                // the old batch with only C, saved again.
                var oldBatches = this.pendingItems.OfType<PendingMarkupBatch>().ToList();
                foreach (var pendingBatch in oldBatches)
                {
                    if (pendingBatch.GetPendingIDs().Contains(id))
                    {
                        pendingBatch.RemoveSubItem(id);
                        if (pendingBatch.GetPendingIDs().Count == 0)
                        {
                            this.Cache.RemovePendingItem(this.Email, this.Session.SessionID, pendingBatch.Serialize());
                            this.pendingItems.Remove(pendingBatch);
                        }
                        else
                        {
                            this.Cache.AddPendingItem(this.Email, this.Session.SessionID, pendingBatch.Serialize());
                        }
                    }
                }
            }
            // The item is saved before it joins the list, so a restart rebuilds it from the cache
            // even if it has not been uploaded.
            this.Cache.AddPendingItem(this.Email, this.Session.SessionID, p.Serialize());
			this.pendingItems.Add(p);

			this.StartUploading();
		}

		public void StartUploading()
		{
			// The worker is started only in online or logging-in mode. In any other mode items
			// stay queued, but the panel is still refreshed.
			if (StudioManager.Client.Mode == StudioClientMode.OnlineMode || StudioManager.Client.Mode == StudioClientMode.LoggingInMode)
			{
                lock (this.pendingItems)
                {
                    // A new worker starts only if none exists or the last one has finished. A
                    // worker that was cancelled but is still running blocks a new start until it
                    // exits.
                    if (this.worker == null || this.worker.Status > TaskStatus.Running)
                    {
                        // The lambda reads tokenSource when it runs, and the same source also
                        // controls whether the task starts at all.
                        this.worker = Task.Run(
                            () => this.DoUpload(this.tokenSource.Token),
                            this.tokenSource.Token);
                    }
                }
			}
			this.UpdatePanel();
		}

		public void StopUploading()
		{
            // The running DoUpload holds the cancelled token and stops at its next check. The new
            // source serves the next StartUploading.
            this.tokenSource.Cancel();
            this.tokenSource = new CancellationTokenSource();
		}

        private PendingState CreatePendingState()
        {
            var toReturn = new PendingState
            {
                ActiveUpload = this.activeUpload is PendingChat ? null : this.activeUpload,
                Session = this.Session,
                
            };
            lock (this.pendingItems)
            {
                toReturn.PendingItems = this.pendingItems.Where(a => a.ShowInPending).ToList();
            }
            return toReturn;
        }

        /// <summary>
        /// Failed items are kept aside in local lists during a pass rather than returned at once,
        /// so a failing item is not picked again and again within the same pass.
        /// </summary>
        private void DoUpload(CancellationToken token)
        {
            var offeredRetry = false;
            var retryFailures = new List<PendingItem>();
            var offerRetryAgainFailures = new List<PendingItem>();
            var offeredSaveAsFailures = new List<PendingItem>();
            Task<PendingUploadResult> task;
            while (!token.IsCancellationRequested && this.GetNextPendingItem())
            {
                try
                {
                    this.UpdatePanel();
                    // GetUploadTask must return a task that has not been started, because
                    // Task.Start throws on a started one. That exception, like any other in this
                    // block, ends up in the catch.
                    task = this.activeUpload.GetUploadTask(token);
                    task.Start();

                    while (!token.IsCancellationRequested && !task.IsCompleted)
                    {
                        // This is where the thread waits until the event is given that either
                        // the task has completed, or the user has canceled the upload.
                        token.WaitHandle.WaitOne(100);
                    }
                    // On cancellation the active item goes back into the queue unless a deletion
                    // marked it as removed. The finally block still clears activeUpload after the
                    // break.
                    if (token.IsCancellationRequested)
                    {
                        lock (this.pendingItems)
                        {
                            if (this.activeUpload != this.removedUpload)
                                retryFailures.Add(this.activeUpload);
                        }
                        break;
                    }

                    // Result is read only for tasks that did not fault. A cancelled task would
                    // throw on Result and reach the catch. Success removes the item from the
                    // cache; the other outcomes leave it cached.
                    if (task.Status != TaskStatus.Faulted && task.Result == PendingUploadResult.Success)
                    {
                        this.Cache.RemovePendingItem(this.email, this.session.SessionID, this.activeUpload.Serialize());
                        this.activeUpload.Uploaded = true;
                        offeredRetry = true;
                    }
                    else if (task.Status != TaskStatus.Faulted && task.Result == PendingUploadResult.Retry)
                    {
                        retryFailures.Add(this.activeUpload);
                    }
                    else if (task.Status != TaskStatus.Faulted && task.Result == PendingUploadResult.Failed_Offer_Retry)
                    {
                        offerRetryAgainFailures.Add(this.activeUpload);
                    }
                    else if (task.Status != TaskStatus.Faulted && task.Result == PendingUploadResult.Failed_Offer_SaveAs)
                    {
                        offeredSaveAsFailures.Add(this.activeUpload);
                    }
                    else if (task.Status == TaskStatus.Faulted)
                    {
                        retryFailures.Add(this.activeUpload);
                    }
                }
                // This should catch any exception so that an upload error does not kill the upload thread.
                catch (Exception e)
                {
                    // An item whose upload throws is not placed in any failure list, so it leaves
                    // the in-memory queue for this session. Its cached entry stays.
                    Redline.Core.DoErrorMessage(e.Message);
                }
                finally
                {
                    this.activeUpload = null;
                    this.UpdatePanel();
                }
            }
            // Return the failed items back to the queue
            lock (this.pendingItems)
            {
                // Only retry and offer-retry failures return to the queue. Save-as failures are
                // handed to OfferSaveAs instead.
                this.pendingItems.AddRange(retryFailures);
                this.pendingItems.AddRange(offerRetryAgainFailures);
            }

            this.UpdatePanel();

            if (offeredSaveAsFailures.Any())
                this.OfferSaveAs(offeredSaveAsFailures);
            
            if (!token.IsCancellationRequested)
            {
                // The worker starts another pass only if this pass uploaded at least one item and
                // work remains. Otherwise the returned failures wait for the next StartUploading.
                // The recursion runs on the same task, so the worker keeps its Running status.
                if (offeredRetry && this.pendingItems.Any())
                {
                    this.DoUpload(token);
                }
            }
        }

        /// <summary>
        /// Groups the failed markups by document, clears every failure from the cache, then for
        /// each document asks on the UI thread whether to save a local copy before dropping the
        /// markups locally.
        /// </summary>
        private void OfferSaveAs(List<PendingItem> failures)
        {
            //First group them by document
            Dictionary<int, List<Markup>> refailures = new Dictionary<int, List<Markup>>();
            bool alertFailed = false;
            
            foreach (PendingItem p in failures)
            {
                if (p is PendingMarkup)
                {
                    PendingMarkup m = p as PendingMarkup;
                    int docID = m.DocumentID;
                    // Removing and re-adding the key has the same effect as storing the updated
                    // list under docID.
                    List<Markup> failedMarks = refailures.ContainsKey(docID) ? refailures[docID] : new List<Markup>();
                    failedMarks.Add(m.Markup);
                    if (refailures.ContainsKey(docID))
                        refailures.Remove(docID);

                    refailures.Add(docID, failedMarks);
                }
                else if (p is PendingMarkupBatch)
                {
                    PendingMarkupBatch m = p as PendingMarkupBatch;
                    int docID = m.GetDocumentID();
                    List<Markup> failedMarks = refailures.ContainsKey(docID) ? refailures[docID] : new List<Markup>();
                    failedMarks.AddRange(m.GetMarkups());
                    if (refailures.ContainsKey(docID))
                        refailures.Remove(docID);
                    refailures.Add(docID, failedMarks);
                }
                else if (p is PendingAlert)
                    alertFailed = true;

                //Remove these failures from the cache
                Cache.RemovePendingItem(email, session.SessionID, p.Serialize());
            }

            foreach (var pair in refailures)
            {
                int docID = pair.Key;
                IStudioSessionDocument doc = session.SessionDocuments.FindSessionDocument(docID);
                // The dialog work runs through the application invoker, so the dialogs and
                // document calls happen on the UI side rather than the worker thread.
                Revu.Application.GetInvoker().Invoke(() =>
                {
                    // With SaveAs privilege the user is asked first. Yes leads to a save dialog
                    // and then reopens the saved copy later through BeginInvoke. No resets the
                    // active annotation. Without the privilege the annotation is reset and an
                    // error is shown.
                    if (session.SessionPermissions.Privileges.SaveAs)
                    {
                        DialogQuestion dialog = new DialogQuestion();
                        dialog.DiaglogMsgType = DialogMessage.DialogMessageEnum.Msg;
                        dialog.SetupQuestion(Mirilix.Windows.Properties.Resources.StrPermissionDenied,
                            string.Format(Mirilix.Properties.Resources.StrMarkupUploadPermissionDenied, doc.Name),
                            DialogQuestion.DialogQuestionEnum.Yes_No);
                        if (dialog.ShowDialog(Redline.Core.ParentWindow) == DialogResult.Yes)
                        {
                            var save = new SaveFileDialog
                            {
                                DefaultExt = ".pdf",
                                FileName = doc.Name,
                                OverwritePrompt = true,
                                Filter = Mirilix.Windows.Properties.Resources.StrFilterPDF,
                            };
                            if (save.ShowDialog(Redline.Core.ParentWindow) == DialogResult.OK)
                            {
                                doc.SaveAs(save.FileName, false);
                                Revu.Application.GetInvoker().BeginInvoke(() =>
                                {
                                    session.SessionDocuments.OpenDocument(doc.DocumentID.ToString());
                                });
                            }
                        }
                        else
                        {
                            Redline.Core.ResetActiveAnnotation();
                        }
                        
                        
                    }
                    else
                    {
                        Redline.Core.ResetActiveAnnotation();
                        Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.StrMarkupUploadPermissionDeniedNoSave);
                    }
                    // Whatever the user chose, each failed markup is deleted with dontUpload true,
                    // so it is removed locally and no server deletion is queued.
                    foreach (Markup m in pair.Value)
                    {
                        DeleteMarkup(pair.Key, m, true);
                    }
                    // The document is marked local, and an open document is closed and reopened so
                    // it reloads without the dropped markups.
                    doc.TransferStatus = DradeZa.Remote.StudioRemoteDocument.TransferStatusEnum.Local;
                    if (doc.OpenStatus == DradeZa.Remote.StudioRemoteDocument.OpenStatusEnum.Open)
                    {
                        doc.Close();
                        this.Session.SessionDocuments.OpenDocument(doc, null, null);
                    }
                    this.UpdatePanel();
                });
            }

            // One message covers all failed alerts, shown after the documents are handled.
            if (alertFailed)
            {
                Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.StrMarkupAlertPermissionDenied);
            }
        }

        #region Pending Queue functions

        /// <summary>
        /// Ready items come before items that are not ready. Among ready items, chats come first,
        /// and each group runs oldest first. For example, a ready chat created after a ready markup
        /// still sorts ahead of it. Two items that are not ready compare equal.
        /// </summary>
        private int CompareItems(PendingItem item1, PendingItem item2)
        {
            if (item1.Ready && item2.Ready)
            {

                if (item1 is PendingChat && item2 is PendingChat)
                    return item1.Created.CompareTo(item2.Created);
                else if (item1 is PendingChat)
                    return -1;
                else if (item2 is PendingChat)
                    return 1;
                return item1.Created.CompareTo(item2.Created);
            }
            if (item1.Ready)
                return -1;
            if (item2.Ready)
                return 1;
            return 0;
        }

        private bool GetNextPendingItem()
        {
            lock (this.pendingItems)
            {
                if (this.pendingItems.Any())
                {
                    // List.Sort is not stable, so equal items, such as two that are not ready, may
                    // change order. The first item is taken even when nothing is ready.
                    this.pendingItems.Sort(this.CompareItems);
                    this.activeUpload = this.pendingItems.First();
                    this.pendingItems.Remove(this.activeUpload);
                    return true;
                }
            }
            return false;
        }
        #endregion

        public void UpdatePanel()
        {
            // Builds the state under the queue lock and passes it to the panel. The worker thread
            // calls this too.
            this.pendingPanel.Update(this.CreatePendingState());
        }

        #region Sessions Services

        public int Add3DView(SessionEventHandlers.SessionViewArgs sessionViewArgs)
		{
			// Returns the view ID the pending item was given, so callers can refer to the view
			// before it is uploaded.
			Pending3DView view = new Pending3DView(this, sessionViewArgs);
			this.EnqueueForUpload(view, true);
			return view.viewID;
		}
		
        public int AddSequence(int userID, int documentID, string sequenceData, int sequenceID)
        {
            PendingSequence sequence = new PendingSequence(this, userID, documentID, sequenceData, sequenceID);
            this.EnqueueForUpload(sequence);
            return sequence.SequenceID;
        }
		public void MergeSequences(int documentID, List<Sequence> sequences)
		{
			// Merges local sequence data into the matching server sequences, then saves the server
			// list, as changed here, to the cache. Nothing is saved when the server list is empty.
			var localSequence = this.Cache.LoadDocumentSequences(this.Email, this.Session.SessionID, documentID);
			if (sequences.Any())
			{
				foreach (Sequence sequence in sequences.ToList())
				{
					if (localSequence.FirstOrDefault(a => a.SequenceID == sequence.SequenceID) != null)
					{
						var localSerializedSequence = Serialization.DeserializeObjectFromXML<SessionCacheService.InnerSequences>(localSequence.FirstOrDefault(a => a.SequenceID == sequence.SequenceID).Data);
						var serverSerializedSequence = Serialization.DeserializeObjectFromXML<SessionCacheService.InnerSequences>(sequence.Data);
						//convert server sequences to dict
						Dictionary<string, SessionCacheService.InnerSequence> sequenceDict = serverSerializedSequence.sequence.ToDictionary(a => a.InstanceID);

						// Local-only entries are then added. For example, server {a, b} and local
						// {b', c} merge into a, b and c, keeping the server's b.
						foreach (var ns in localSerializedSequence.sequence.Where(innersequence => !sequenceDict.ContainsKey(innersequence.InstanceID)))
						{
							sequenceDict.Add(ns.InstanceID, ns);
						}
						//Then back from dict to list
						var newSequenceList = new SessionCacheService.InnerSequences();
						newSequenceList.sequence = sequenceDict.Select(a => a.Value).ToList();
						var ss = newSequenceList;
						// The merged data replaces the Data of the server sequence object, which
						// is the object saved below.
						sequence.Data = Serialization.SerializeObjectToXML(ss);
					}
				}
				this.Cache.SaveDocumentSequences(this.Email, this.Session.SessionID, documentID, sequences);
			}
		}
		#endregion
		public IEnumerable<Markup> GetPendingMarkupDeletions(int pDocumentID)
        {
            lock (this.pendingItems)
            {
                // Includes the active upload, because it was removed from the list while
                // uploading. The filter runs over this local copy, so evaluating the result after
                // the lock is released does not touch the shared queue.
                var dels = this.pendingItems.Where(a => a is PendingMarkupDeletion)
                .Cast<PendingMarkupDeletion>().ToList();
                if (this.activeUpload is PendingMarkupDeletion)
                    dels.Add(this.activeUpload as PendingMarkupDeletion);
                return dels.Where(a => a.documentID == pDocumentID)
                    .Select(a => a.markup);
            }
        }

        /// <summary>
        /// Returns the queued and active markups for a document with at most one entry per
        /// MarkupID. Among duplicates, entries whose local file fails the CRC check are dropped
        /// first.
        /// </summary>
        public IEnumerable<Markup> GetPendingMarkups(int pDocumentID)
        {
            lock (this.pendingItems)
            {
                //We'll need to cache the items to later be searched for duplicate pending markups
                var toReturn = new List<Markup>();

                //Get all of the pending markups for this document
                var pendingMarks = this.pendingItems.Where(a => a is PendingMarkup).Cast<PendingMarkup>().ToList();
                if (this.activeUpload is PendingMarkup)
                    pendingMarks.Add(this.activeUpload as PendingMarkup);
                var pendingBatches = this.pendingItems.Where(a => a is PendingMarkupBatch).Cast<PendingMarkupBatch>().ToList();
                if (this.activeUpload is PendingMarkupBatch)
                    pendingBatches.Add(this.activeUpload as PendingMarkupBatch);

                toReturn.AddRange(pendingMarks.Where(a => a.DocumentID == pDocumentID).Select(a => a.Markup));
                toReturn.AddRange(pendingBatches.Where(a => a.GetDocumentID() == pDocumentID).SelectMany(a => a.GetMarkups()));

                //Get all pending markups that share their MarkupID with another pending markup
                var results = toReturn.Where(a => toReturn.Except(new List<Markup>(){a}).Any(b => a.MarkupID == b.MarkupID)).ToList();

                //now go through them and make sure we don't include stuff that's been modified without uploading

                foreach (Markup markup in results)

                {
                    // The local file path uses the server ID where one exists, because the local
                    // markup file is looked up by the mapped ID.
                    var path = DradeZa.Remote.StudioRemoteMarkup.GetLocalFileName(StudioContainer.Instance.ResolveServerProvider().URL, this.Session.SessionID, markup.UserID.ToString(), this.GetNonPendingID(markup.MarkupID)); 
                    if (!Mirilix.Core.Utilities.IO.CRC32.CRCCheck(path, markup.CRC))
                    {
                        toReturn.Remove(markup);
                    }
                }

                //Remove the remaining duplicates until we don't find anything
                results = toReturn.Where(a => toReturn.Except(new List<Markup>() { a }).Any(b => a.MarkupID == b.MarkupID)).ToList();

                // Removes the first remaining duplicate and checks again until every MarkupID
                // appears once. For example, three entries with ID -4 that all pass the CRC check
                // lose the first two and keep the third.
                while (results.Any())
                {
                    toReturn.Remove(results.First());
                    results = toReturn.Where(a => toReturn.Except(new List<Markup>() { a }).Any(b => a.MarkupID == b.MarkupID)).ToList();
                }
                return toReturn;
            }
        }
    }
}
