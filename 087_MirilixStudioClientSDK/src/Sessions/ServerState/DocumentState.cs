/*
 * Keeps the client's picture of a session's documents and, for each document, its markups,
 * sequences and 3D views, merging server data, the local cache and items still queued for upload.
 * DocumentState rebuilds the document list through a TaskRefresher that reads the server when
 * signed in online, falls back to the cache, drops queued deletions and adds queued uploads. Each
 * document's DynamicContent is created on first use and holds a MarkupState, SequenceState and
 * ViewState that refresh the same way. Realtime events registered in the constructor are parsed
 * from string dictionaries, matched to a loaded document key and routed to that document's states.
 * Changes to a state's entries are serialized on its refresher's SyncLock, while the dictionary of
 * DynamicContent objects has its own semaphore; upload callbacks rewrite pending ids and DTOs once
 * the server answers and persist blobs and cache rows.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.API.Client.Model.SessionMarkupResources;
using Mirilix.Studio.API.Client.Model.SessionMarkups;
using Mirilix.Studio.API.Client.Model.SessionSequences;
using Mirilix.Studio.API.Client.Model.Sessions;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending.PendingItems;
using Newtonsoft.Json;
using SequenceDto = Mirilix.Studio.API.Client.Model.SessionSequences.SequenceDto;
using SessionMarkupDto = Mirilix.Studio.API.Client.Model.SessionMarkups.SessionMarkupDto;
using SessionMarkupResourceDto = Mirilix.Studio.API.Client.Model.SessionMarkupResources.SessionMarkupResourceDto;
using SessionMarkupResourceContentsDto = Mirilix.Studio.API.Client.Model.SessionMarkupResources.SessionMarkupResourceContentsDto;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState
{
    /// <summary>
    /// Entries map the key built by GetKey to the document's DTO. The refresher created in the
    /// constructor rebuilds the whole set. The UpdateRequired override near the end decides which
    /// fields count as a change for an existing key.
    /// </summary>
    public class DocumentState : ServerStateComponent<StudioSessionDocumentId, SessionDocumentDto>
    {
        #region Public Classes
        /// <summary>
        /// Deserialized from the Data value of a markup transfer event. HandleMarkupOwnerUpdate
        /// applies it to every loaded document.
        /// </summary>
        public class BatchMarkupTransferData
        {
            public int PreviousOwnerUserId { get; set; }
            public int NewOwnerUserId { get; set; }
            /// <summary>
            /// Compared with SessionMarkupId.value of the loaded markups. Ids that match no loaded
            /// markup are ignored.
            /// </summary>
            public long[] MarkupIds { get; set; }
        }

        /// <summary>
        /// One markup change from a realtime event. ReceivedMarkup fills it field by field, and
        /// ReceivedMarkupBatch gets a list of them from JSON. The MarkupState handlers rebuild a
        /// SessionMarkupDto from these fields, so anything not carried here is copied from the
        /// existing entry.
        /// </summary>
        public struct MarkupNotification
        {
            public long MarkupID;
            public MarkupNotifyTypeEnum NotifyType;
            public int userID;
            /// <summary>
            /// Read only by ReceivedMarkupBatch, where the first notification's documentID selects
            /// the document for the whole list.
            /// </summary>
            public int documentID;
            public int pageNumber;
            public int Size;
            public string Crc;
            public string Type;
            public int ResourceCount;
            public double SortKey;
        }

        /// <summary>
        /// The numeric values matter because ReceivedMarkup casts the parsed integer straight to
        /// this enum, so "2" means Delete. ParentUpdate, and any number outside the list, matches
        /// none of the handlers' branches and changes nothing.
        /// </summary>
        public enum MarkupNotifyTypeEnum
        {
            Add = 0,
            Update = 1,
            Delete = 2,
            ParentUpdate = 3,
        }

        /// <summary>
        /// Built lazily by GetDynamicContentState, one per document id. Its three states share the
        /// document id and reach the parent DocumentState's server state, storage and logger
        /// through this object.
        /// </summary>
        public class DynamicContent
        {
            private readonly StudioSessionDocumentId documentId;
            private readonly DocumentState documentState;
            private readonly IStudioLogger logger;

            /// <summary>
            /// Callbacks to run before the document is opened. The constructor registers Refresh as
            /// the first one.
            /// </summary>
            private readonly List<Func<Task>> onBeforeDocumentOpen =
                 new List<Func<Task>>();

            public readonly MarkupState Markups;
            public readonly SequenceState Sequences;
            public readonly ViewState Views;

            /// <summary>
            /// Constructing the three states starts each one's first refresh immediately, so
            /// creating a DynamicContent already issues server or cache reads.
            /// </summary>
            public DynamicContent(DocumentState state, StudioSessionDocumentId id)
            {
                if (state == null) throw new ArgumentNullException("state");
                if (id == null) throw new ArgumentNullException("id");

                documentState = state;
                documentId = id;

                // The subsystem name includes the document id value, so log lines from different
                // documents can be told apart.
                logger = state.Logger.GetSubsystemLogger("Doc " + id.value + " DynamicContent");

                Markups = new MarkupState(this);
                Sequences = new SequenceState(this);
                Views = new ViewState(this);

                // Registered after the states exist, because Refresh reads all three fields.
                RegisterBeforeOpen(Refresh);
            }

            public void RegisterBeforeOpen(Func<Task> action)
            {
                onBeforeDocumentOpen.Add(action);
            }

            /// <summary>
            /// All three refreshes are started before any is awaited, so they run concurrently.
            /// WhenAll finishes when all are done and rethrows if any of them faulted.
            /// </summary>
            public async Task Refresh()
            {
                var markupRefresh = Markups.Refresh();
                var sequenceRefresh = Sequences.Refresh();
                var viewRefresh = Views.Refresh();

                await Task.WhenAll(markupRefresh, sequenceRefresh, viewRefresh);
            }

            /// <summary>
            /// Pairs a rebuilt DTO with its notify type, so the batch handler can download
            /// everything first and apply the state changes afterwards.
            /// </summary>
            private struct MarkupDtoWithNotifyType
            {
                public SessionMarkupDto dto;
                public MarkupNotifyTypeEnum notifyType;
            }

            /// <summary>
            /// Markups of one document, keyed by SessionMarkupId. Handlers that read or change
            /// entries take refresher.SyncLock, so event handling, upload callbacks and hashing do
            /// not interleave with one another.
            /// </summary>
            public class MarkupState : ServerStateComponent<SessionMarkupId, SessionMarkupDto>
            {
                private readonly DynamicContent parent;

                /// <summary>
                /// Online, the server's markups are read and cached; otherwise the cached ones are
                /// taken. Markups whose deletion is queued are then dropped, queued markups added,
                /// and queued popup changes put on the markups they belong to. The first refresh
                /// starts here; InitialRefresh is its task.
                /// </summary>
                public MarkupState(DynamicContent parent)
                    : base(parent.documentState.serverState, "Markups " + parent.documentId.value)
                {
                    this.parent = parent;
                    // Created before the first refresh starts, so the property is set by the time
                    // the constructor returns.
                    NewMarkupIds = new ConcurrentDictionary<Guid, SessionMarkupId>();

                    refresher = new TaskRefresher(async () =>
                    {
                        List<SessionMarkupDto> latest = null;

                        // Only the signed-in online state goes to the server. Every other
                        // connection state uses the cached markups directly.
                        if (serverState.ConnectionState == ConnectionState.SignedInOnline)
                        {
                            try
                            {
                                latest = (await serverState.Connection.GetMarkups(documentId)).ToList();
                                // If the server read succeeds but the cache write throws, latest
                                // still holds the server list and is used. Only a failed server
                                // read leaves it null and sends the code to the cache.
                                await serverState.Cache.Update(documentId, latest, true);
                            }
                            catch (Exception e)
                            {
                                Logger.ErrorException("Refreshing Error", e);
                            }
                        }

                        // Reached when offline or when the server read threw before assigning.
                        if (latest == null)
                        {
                            latest = await serverState.Cache.GetMarkups(documentId);
                        }

                        // A set gives constant-time lookups inside RemoveAll. Keys are built with
                        // GetKey, so queued deletions are compared in the same form the state
                        // uses.
                        var pendingDeletions = new HashSet<SessionMarkupId>(await getPendingMarkupDeletions());
                        latest.RemoveAll(markup => pendingDeletions.Contains(GetKey(markup)));
                        // Queued markups are appended after the deletion filter has run, so the
                        // deletion set is never applied to them.
                        latest.AddRange(await getPendingMarkups());

                        // Popup changes are applied last so they also reach queued markups. A
                        // popup update whose markup is not in the merged list is skipped silently.
                        foreach (var popupUpdate in await getPopupUpdates())
                        {
                            // Only the first markup whose key equals the popup's markupId receives
                            // the popup text.
                            var markup = latest.FirstOrDefault(item => GetKey(item).Equals(popupUpdate.popupData.markupId));
                            if (markup != null)
                            {
                                markup.Popup = popupUpdate.popupData.popup;
                            }
                        }

                        // The merged list goes to the base class's Update, which reconciles it
                        // with the current entries.
                        Update(latest);
                    });
                    // Kept so event handlers and document enumeration can await the first load
                    // before they read entries.
                    InitialRefresh = refresher.Refresh();
                }

                /// <summary>
                /// Holds the markup lock, so the hash is never computed while a handler is halfway
                /// through changing entries.
                /// </summary>
                internal async Task<long> GetContentHash()
                {
                    await refresher.SyncLock.WaitAsync();

                    try
                    {
                        return ComputeHash();
                    }
                    finally
                    {
                        refresher.SyncLock.Release();
                    }
                }

                /// <summary>
                /// Hashes the Modified timestamps of markups owned by users other than the session
                /// user, in ascending key order so dictionary order cannot change the result.
                /// Example: markups keyed 5 and 9 give CombineHashCodes(ToBinary of 5's Modified,
                /// ToBinary of 9's Modified). With a single such markup, the seedless Aggregate
                /// returns its ToBinary value without combining.
                /// </summary>
                private long ComputeHash()
                {
                    var userId = Session.UserID;
                    var items = this.Where(item => item.Value.UserID != userId);
                    // This gives -1 when no markups are loaded or when the session user owns all
                    // of them.
                    if (!items.Any())
                        return -1; // Need to signal that this isn't legacy and do not include any updates anyways

                    var res = items.OrderBy(item => item.Key.value)
                        .Select(item => item.Value.Modified.ToBinary())
                        .Aggregate(CombineHashCodes);

                    return res;
                }

                // these are here to reduce chances of hash collision that likely could happen in old version (v1) export sessions
                // since many loaded props have very close date time or have heavy overlap
                private static long CombineHashCodes(long i1, long i2)
                {
                    var h1 = hash64shift(i1);
                    var h2 = hash64shift(i2);
                    return ((h1 << 5) + h1) ^ h2;
                }

                /// <summary>
                /// A shift, add and xor mixer over all 64 bits, so timestamps that differ only in a
                /// few low bits spread across the whole value.
                /// </summary>
                private static long hash64shift(long input)
                {
                    // Working on ulong makes every right shift fill with zeros instead of copying
                    // the sign bit. The final cast keeps the bit pattern unchanged.
                    var key = (ulong)input;
                    key = (~key) + (key << 21);
                    key = key ^ (key >> 24);
                    key = (key + (key << 3)) + (key << 8);
                    key = key ^ (key >> 14);
                    key = (key + (key << 2)) + (key << 4);
                    key = key ^ (key >> 28);
                    key = key + (key << 31);
                    return (long)key;
                }

                #region Properties

                /// <summary>
                /// Reads through to the parent, so every query uses the id the DynamicContent was
                /// created for.
                /// </summary>
                private StudioSessionDocumentId documentId
                {
                    get { return parent.documentId; }
                }

                /// <summary>
                /// Both storage properties delegate to the parent DocumentState's
                /// SessionDocumentStorage, so all documents share the same storage objects.
                /// </summary>
                public SessionMarkupStorage MarkupStorage
                {
                    get { return parent.documentState.Storage.MarkupStorage; }
                }

                public SessionMarkupResourceStorage MarkupResourceStorage
                {
                    get { return parent.documentState.Storage.MarkupResourceStorage; }
                }

                /// <summary>
                /// Assigned once in the constructor. Awaited by the markup handlers and by
                /// DocumentState's storage callbacks before they enumerate.
                /// </summary>
                public Task InitialRefresh { get; }

                public ConcurrentDictionary<Guid, SessionMarkupId> NewMarkupIds { get; set; }
                #endregion

                #region Methods
                /// <summary>
                /// One pending upload item can yield several DTOs, and SelectMany flattens them.
                /// ToList runs the query once here.
                /// </summary>
                private async Task<IEnumerable<SessionMarkupDto>> getPendingMarkups()
                {
                    var pending_markups = await serverState.Uploader.GetPendingMarkups(documentId);

                    return pending_markups.SelectMany(a=>a.GetSessionMarkupDtos()).ToList();
                }

                /// <summary>
                /// A pending id inside a queued deletion is only logged. It is still returned and
                /// takes part in the refresh's deletion filter.
                /// </summary>
                private async Task<IEnumerable<SessionMarkupId>> getPendingMarkupDeletions()
                {
                    var pendingDeletions = await serverState.Uploader.GetPendingMarkupDeletions(documentId);

                    if (pendingDeletions.Any(
                        a => a.GetDeletedMarkupIds().Any(id => id.IsPending)))
                    {
                        Logger.Warn.Invoke("Detected a pending markup id in a pending markup deletion");
                    }

                    // Returned as a lazy query. The refresh turns it into a HashSet straight away,
                    // so it is enumerated once there.
                    return pendingDeletions.SelectMany(a => a.GetDeletedMarkupIds());
                }

                private async Task<IEnumerable<PendingPopupUpdate>> getPopupUpdates()
                {
                    var pendingDeletions = await serverState.Uploader.GetPendingPopupUpdates(documentId);

                    return pendingDeletions;
                }

                /// <summary>
                /// Goes straight to the server connection with no cache fallback. Callers must be
                /// online, and a failure propagates to the caller's catch.
                /// </summary>
                private async Task<List<SessionMarkupResourceDto>> getMarkupResources(SessionMarkupId id)
                {
                    var results = await serverState.Connection.GetMarkupResources(id);

                    return results.ToList();
                }

                /// <summary>
                /// Every key combines the document id with MarkupID. A PendingMarkupDto's key is
                /// also marked pending with its upload guid, so queued markups keep keys that
                /// differ from server ones.
                /// </summary>
                public override SessionMarkupId GetKey(SessionMarkupDto value)
                {
                    var key = new SessionMarkupId(documentId, value.MarkupID);

                    if (value is PendingMarkupDto)
                    {
                        PendingMarkupDto pendingDto = value as PendingMarkupDto;
                        key.SetPending(pendingDto.guid);
                    }

                    return key;
                }

                #endregion

                /// <summary>
                /// ReceivedMarkupBatch does not wait for this async void method, and every
                /// exception is caught inside. It waits for the first load, rebuilds the DTOs,
                /// downloads blobs and resources, then applies adds, updates and deletes one by
                /// one.
                /// </summary>
                public async void ReceivedBatchMarkupEvent(List<MarkupNotification> markupEvents)
                {
                    // Ensures ContainsKey reflects the loaded markups before adds and updates are
                    // decided.
                    await InitialRefresh;

                    // The lock is held across the resource queries and downloads, so other markup
                    // handlers for this document wait until the whole batch has been applied.
                    await refresher.SyncLock.WaitAsync();

                    try
                    {
                        var resourcesToDownload = new List<SessionMarkupResourceInfo>();
                        var markupDtos = new List<MarkupDtoWithNotifyType>(markupEvents.Count);

                        foreach (var notification in markupEvents)
                        {
                            var id = new SessionMarkupId(documentId, notification.MarkupID);
                            var data = new SessionMarkupDto
                            {
                                Size = notification.Size,
                                UserID = notification.userID,
                                MarkupID = notification.MarkupID,
                                MarkupResources = new List<SessionMarkupResourceDto>(),
                                ResourceCount = notification.ResourceCount,
                                Type = notification.Type,
                                CRC = notification.Crc,
                                PageNumber = notification.pageNumber,
                                SortKey = notification.SortKey
                            };

                            // Resource metadata is fetched from the server only when the
                            // notification reports resources. Otherwise the DTO keeps its empty
                            // list.
                            if (notification.ResourceCount != 0)
                            {
                                data.MarkupResources = await getMarkupResources(id);
                                var resources = data.MarkupResources.Select(
                                    (dto) => new SessionMarkupResourceInfo (
                                        new SessionMarkupResourceId(id, dto.MarkupResourceID, dto.Name), dto)).ToList();
                                resourcesToDownload.AddRange(resources);
                            }
                            markupDtos.Add(new MarkupDtoWithNotifyType { dto = data, notifyType = notification.NotifyType });
                        }

                        // Update notifications have their blobs downloaded just like adds. Deletes
                        // and other types download nothing.
                        var added = markupDtos.Where(notification => notification.notifyType == MarkupNotifyTypeEnum.Add || notification.notifyType == MarkupNotifyTypeEnum.Update).ToList();
                        if (added.Any())
                        {
                            try
                            {
                                // A download failure is only logged. The state changes below still
                                // run, so entries can be added whose blobs were not stored.
                                await Session.Documents.Downloader.DownloadMarkups(
                                    null,
                                    added.Select((notification) =>
                                             new SessionMarkupInfo(new SessionMarkupId(documentId, notification.dto.MarkupID), notification.dto)));
                            }
                            catch (Exception e)
                            {
                                Logger.WarnException.Invoke("Error downloading markups for markup event", e);
                            }
                        }

                        // Resources collected across all markups are fetched in one call, after
                        // the markups themselves.
                        if (resourcesToDownload.Any())
                        {
                            try
                            {
                                await Session.Documents.Downloader.DownloadMarkupResources(null, resourcesToDownload);
                            }
                            catch (Exception e)
                            {
                                Logger.WarnException.Invoke("Error downloading resources for markup event", e);
                            }
                        }

                        // Each notification has its own try, so an exception skips only that
                        // markup and the rest of the batch is still applied.
                        foreach (var item in markupDtos)
                        {
                            try
                            {
                                var notifyType = item.notifyType;
                                var data = item.dto;
                                var id = new SessionMarkupId(documentId, data.MarkupID);

                                Logger.Debug.Invoke($"Received markup notification with id {id.value} and {data.MarkupResources.Count()}/{data.ResourceCount} resources");

                                if (notifyType == MarkupNotifyTypeEnum.Add)
                                {
                                    // A duplicate add is handled like an update, so a repeated
                                    // event does not throw or create a second entry.
                                    if (ContainsKey(id))
                                    {
                                        Logger.Debug.Invoke("Received add for markup that already exists");
                                        var markup = this[id];

                                        // these properties contain things like popup state which are not reported in add notifications
                                        // however we need to return them as they are up to date and if we
                                        // see add for a markup that already exists, we send head request to get new state for these

                                        data.Popup = markup.Popup;
                                        data.Modified = markup.Modified;
                                        data.OriginalOwnerID = markup.OriginalOwnerID;

                                        // Because Popup, Modified and OriginalOwnerID were just
                                        // copied from the existing entry, only fields carried by
                                        // the notification can make UpdateRequired return true.
                                        if (UpdateRequired(this[id], data))
                                            this[id] = data;
                                    }
                                    else
                                    {
                                        Add(id, data);
                                    }
                                }
                                else if (notifyType == MarkupNotifyTypeEnum.Update)
                                {
                                    // Updates for markups not loaded here are dropped. continue
                                    // moves on to the next notification in the batch.
                                    if (!ContainsKey(id)) continue;

                                    var markup = this[id];

                                    // just use the same as the existing - won't get replaced and ensures equality does not fail
                                    data.Popup = markup.Popup;
                                    data.Modified = markup.Modified;
                                    data.OriginalOwnerID = markup.OriginalOwnerID;

                                    if (UpdateRequired(markup, data))
                                    {
                                        this[id] = data;
                                    }
                                }
                                else if (notifyType == MarkupNotifyTypeEnum.Delete)
                                {
                                    Remove(id);
                                }
                            }
                            catch (Exception e)
                            {
                                Logger.WarnException.Invoke("Error processing markup batch event ", e);
                            }
                        }

                    }
                    catch (Exception e)
                    {
                        // Covers failures while building the list, such as a resource query
                        // throwing. That abandons the whole batch, and nothing from it is applied.
                        Logger.ErrorException.Invoke("Error processing markup batch ", e);
                    }
                    finally
                    {
                        refresher.SyncLock.Release();
                    }
                }

                /// <summary>
                /// Same per-markup logic as the batch handler, but no blobs are downloaded. Any
                /// exception sets refreshRequired, so the markups are reloaded afterwards.
                /// ReceivedMarkup does not wait for this async void method.
                /// </summary>
                public async void ReceivedMarkupEvent(MarkupNotification notification)
                {
                    bool refreshRequired = false;

                    await InitialRefresh;

                    await refresher.SyncLock.WaitAsync();

                    try
                    {
                        var id = new SessionMarkupId(documentId, notification.MarkupID);
                        var data = new SessionMarkupDto
                        {
                            Size = notification.Size,
                            UserID = notification.userID,
                            MarkupID = notification.MarkupID,
                            MarkupResources = new List<SessionMarkupResourceDto>(),
                            ResourceCount = notification.ResourceCount,
                            Type = notification.Type,
                            CRC = notification.Crc,
                            PageNumber = notification.pageNumber,
                            SortKey = notification.SortKey
                        };

                        if (notification.ResourceCount != 0)
                            data.MarkupResources = await getMarkupResources(id);

                        this.Logger.Debug.Invoke($"Received markup notification with id {id.value} and {data.MarkupResources.Count()}/{data.ResourceCount} resources");

                        if (notification.NotifyType == MarkupNotifyTypeEnum.Add)
                        {
                            if (ContainsKey(id))
                            {
                                this.Logger.Debug.Invoke("Received add for markup that already exists");
                                var markup = this[id];

                                // these properties contain things like popup state which are not reported in add notifications
                                // however we need to return them as they are up to date and if we
                                // see add for a markup that already exists, we send head request to get new state for these

                                data.Popup = markup.Popup;
                                data.Modified = markup.Modified;
                                data.OriginalOwnerID = markup.OriginalOwnerID;

                                if (UpdateRequired(this[id], data))
                                    this[id] = data;
                            }
                            else
                            {
                                Add(id, data);
                            }
                        }
                        else if (notification.NotifyType == MarkupNotifyTypeEnum.Update)
                        {
                            // Returning inside try still runs finally, so the lock is released and
                            // no refresh is started.
                            if (!ContainsKey(id)) return;

                            var markup = this[id];

                            // just use the same as the existing - won't get replaced and ensures equality does not fail
                            data.Popup = markup.Popup;
                            data.Modified = markup.Modified;
                            data.OriginalOwnerID = markup.OriginalOwnerID;

                            if (UpdateRequired(markup, data))
                            {   
                                this[id] = data;
                            }
                        }
                        else if (notification.NotifyType == MarkupNotifyTypeEnum.Delete)
                        {
                            Remove(id);
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.ErrorException.Invoke("Error in receiving markup event ", e);
                        refreshRequired = true;
                    }
                    finally
                    {
                        refresher.SyncLock.Release();
                    }

                    // The markups are reloaded after the lock has been released, so the dropped
                    // change is picked up from the server.
                    if (refreshRequired)
                        Refresh();
                }

                /// <summary>
                /// Async void, called without waiting. Unlike the other handlers it does not await
                /// InitialRefresh, so order updates for markups that are not loaded yet are dropped
                /// with a warning.
                /// </summary>
                public async void ReceivedMarkupOrderUpdateEvent(Dictionary<int, double> orderCache)
                {
                    await refresher.SyncLock.WaitAsync();

                    try
                    {
                        foreach (var newOrder in orderCache)
                        {
                            // The dictionary keys are markup ids within this document. They come
                            // from GetDictionaryIntDouble as ints and widen to the id's long.
                            var key = new SessionMarkupId(documentId, newOrder.Key);
                            if (!ContainsKey(key))
                            {
                                Logger.Warn.Invoke("Dropping sortkey update for markup with id " + key.value + " as it is missing");
                                continue;
                            }

                            var markup = this[key];

                            // Example: an existing 1.5 and an incoming 1.500005 differ by
                            // 0.000005, which is within tolerance, so nothing is written. An
                            // incoming 1.5001 is written.
                            if (Math.Abs(markup.SortKey - newOrder.Value) > 0.00001) // want to avoid updating it beyond precisiion to avoid possible loops
                            {
                                markup.SortKey = newOrder.Value;
                                // Written back through the indexer, so the change goes through the
                                // base class and not only the DTO object.
                                this[key] = markup;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.WarnException.Invoke("Error processing markup order update ", e);
                    }
                    finally
                    {
                        refresher.SyncLock.Release();
                    }
                }

                /// <summary>
                /// Returns a Task, but ReceivedPopupNotify does not await it. It has no catch, so a
                /// failure ends up only in that task. It matches on MarkupID alone and takes the
                /// first hit from a snapshot of Values.
                /// </summary>
                public async Task ReceivedPopupEvent(PopupNotification popupNotification)
                {
                    await InitialRefresh;

                    await refresher.SyncLock.WaitAsync();

                    try
                    {
                        var existingMarkup = Values.ToList().FirstOrDefault(a =>
                            a.MarkupID == popupNotification.markupID);

                        if (existingMarkup == null)
                        {
                            Logger.Warn.Invoke("Dropping popup update for markup with id " + popupNotification.markupID + " as it is missing/not loaded");
                            // The finally block still releases the lock on this early return.
                            return;
                        }

                        existingMarkup.Popup = popupNotification.popupData;
                        // The key is rebuilt with GetKey, so a pending markup is written back
                        // under its pending key.
                        this[GetKey(existingMarkup)] = existingMarkup;
                    }
                    finally
                    {
                        refresher.SyncLock.Release();
                    }
                }

                /// <summary>
                /// Popup holds string text, so != compares contents. The outer check skips the
                /// popup test when both sides are null. Example: two DTOs equal except for SortKey
                /// 2.0 versus 3.0 return true.
                /// </summary>
                protected override bool UpdateRequired(SessionMarkupDto existing, SessionMarkupDto other)
                {
                    if (existing.Popup != null || other.Popup != null)
                        if (existing.Popup != other.Popup)
                            return true;

                    return !existing.CRC.Equals(other.CRC) ||
                           !existing.Size.Equals(other.Size) ||
                           !existing.MarkupID.Equals(other.MarkupID) ||
                           !existing.PageNumber.Equals(other.PageNumber) ||
                           !existing.ResourceCount.Equals(other.ResourceCount) ||
                           !existing.ResourceSize.Equals(other.ResourceSize) ||
                           !existing.SortKey.Equals(other.SortKey) ||
                           !existing.Type.Equals(other.Type) ||
                           !existing.UserID.Equals(other.UserID);
                }

                /// <summary>
                /// Called after one markup has been uploaded. The blob is saved under the new id, a
                /// -1 MarkupID is replaced with the id's value, and then the DTO is written to the
                /// cache.
                /// </summary>
                internal async Task MarkupHasBeenUpdated(SessionMarkupId markupId, byte[] blob)
                {
                    var markup = this[markupId];

                    await MarkupStorage.SaveAsync(markupId, blob);

                    if (markup.MarkupID == -1)
                        markup.MarkupID = markupId.value;

                    // this is now a true, valid, real markup, so it should be updated accordingly
                    await parent.documentState.serverState.Cache.Update(documentId, markup);
                }

                /// <summary>
                /// markupIds, responses and args are parallel lists: index i of each describes the
                /// same markup. The first pass copies the server MarkupIDs onto the DTOs and pairs
                /// them with their blobs. After saving blobs and cache rows, a second pass takes
                /// the server SortKeys and collects resource contents.
                /// </summary>
                internal async Task MarkupsHaveBeenUploaded(List<SessionMarkupId> markupIds, List<SessionUploadBatchMarkupItemResponseDto> responses, List<UploadMarkupParams> args)
                {
                    var markupBlobs = new List<Tuple<long, byte[]>>();
                    var markups = new List<SessionMarkupDto>();
                    for (var markupOffset = 0; markupOffset < markupIds.Count; ++markupOffset)
                    {
                        // The DTO object taken from the state is changed in place, so its new
                        // MarkupID is what the cache update below writes.
                        var dtoForCache = this[markupIds[markupOffset]];

                        dtoForCache.MarkupID = responses[markupOffset].Markup.MarkupID;

                        markupBlobs.Add(new Tuple<long, byte[]>(dtoForCache.MarkupID, args[markupOffset].Blob));
                        markups.Add(dtoForCache);
                    }

                    // All blobs are saved in one call, keyed by the server MarkupID rather than
                    // the pending key.
                    await MarkupStorage.SaveAsync(documentId, markupBlobs);

                    // this is now a true, valid, real markup, so it should be updated accordingly
                    await parent.documentState.serverState.Cache.Update(documentId, markups, false);

                    var pendingResources = new List<Tuple<SessionMarkupResourceId, SessionMarkupResourceContentsDto>>();

                    // update sort keys by receiving actual order numbers
                    for (var markupOffset = 0; markupOffset < markupIds.Count; ++markupOffset)
                    {
                        SessionMarkupDto markupDto;

                        // The second pass uses TryGetValue because no lock is held and the markup
                        // may be removed while the saves above are awaited.
                        if (!TryGetValue(markupIds[markupOffset], out markupDto))
                        {
                            Logger.Error.Invoke("Markup state not found, markup might have been deleted from session");
                            continue;
                        }
                        
                        markupDto.SortKey = responses[markupOffset].Markup.SortKey;

                        this[markupIds[markupOffset]] = markupDto;

                        // Resources are stored only when the server returned exactly as many as
                        // were uploaded. On a mismatch, none of that markup's resources are
                        // stored.
                        if (args[markupOffset].ResourcesToUpload.Count != responses[markupOffset].Resources.Count)
                            continue;

                        foreach (var resource in responses[markupOffset].Resources)
                        {
                            // The server's resource id is registered for the resource name before
                            // the local resource id is built from it.
                            SessionMarkupResourceIdPendingResolver.Instance.SetNonPending(resource.Name, resource.MarkupResourceID);
                            var id = new SessionMarkupResourceId(markupIds[markupOffset], resource.MarkupResourceID,
                                resource.Name);
                            // Uploaded resources are matched to response entries by Name. A
                            // response name with no matching upload is skipped.
                            var pendingResource = args[markupOffset].ResourcesToUpload.FirstOrDefault(
                                a => a.Item1.Name.Equals(resource.Name));
                            if (pendingResource == null)
                                continue;

                            pendingResources.Add(new Tuple<SessionMarkupResourceId, SessionMarkupResourceContentsDto>(id, new SessionMarkupResourceContentsDto
                            {
                                MarkupResourceID = resource.MarkupResourceID,
                                Blob = Convert.ToBase64String(pendingResource.Item2)
                            }));
                        }
                    }


                    if (pendingResources.Count > 0)
                    {
                        await MarkupResourceStorage.Save(parent.documentId, pendingResources);
                    }
                    
                }

                /// <summary>
                /// By the time a deletion is uploaded the entry is expected to be gone already. A
                /// leftover entry is logged and removed, and the cache row is then dropped in every
                /// case.
                /// </summary>
                public async Task MarkupDeletionHasBeenUploaded(SessionMarkupId sessionMarkupId)
                {
                    if (ContainsKey(sessionMarkupId))
                    {
                        Logger.Warn.Invoke("Markup state still contained a markup which was deleted");
                        Remove(sessionMarkupId);
                    }

                    // this is now not a pending item so it shouldn't be in the cache
                    await parent.documentState.serverState.Cache.Remove(documentId, sessionMarkupId.value);
                }

                public event Func<IEnumerable<SessionMarkupId>, Task> ItemsFailedToUpload;
                /// <summary>
                /// Subscribers are awaited under the lock, so they see the markups before any
                /// removal. Pending ids are removed locally. Any non-pending id starts a full
                /// refresh after the lock is released, to reload the server's copy.
                /// </summary>
                public async Task LostPendingMarkupPermission(IEnumerable<SessionMarkupId> markupIds)
                {
                    bool refreshRequired = false;

                    await refresher.SyncLock.WaitAsync();
                    try
                    {
                        if (ItemsFailedToUpload != null)
                        {
                            await ItemsFailedToUpload(markupIds);
                        }

                        foreach (var id in markupIds)
                        {
                            if (id.IsPending)
                            {
                                Remove(id); 
                            }
                            else 
                                refreshRequired = true;
                        }
                    }
                    finally
                    {
                        refresher.SyncLock.Release();
                    }

                    if (refreshRequired)
                        Refresh();
                }

                /// <summary>
                /// Runs a caller's action under the markup lock. The action must not call another
                /// locked method of this state, because SemaphoreSlim is not reentrant and the call
                /// would wait forever.
                /// </summary>
                public async Task Execute(Func<Task> Task)
                {
                    await refresher.SyncLock.WaitAsync();

                    try
                    {
                        await Task();
                    }
                    finally
                    {
                        refresher.SyncLock.Release();
                    }
                }

                /// <summary>
                /// Joins the stored markup blobs with the stored resource blobs through
                /// MarkupResourceID. Resource names come from the in-memory DTOs, so a markup that
                /// is not loaded in this state comes back with no resources.
                /// </summary>
                public async Task<Dictionary<SessionMarkupId, StudioSessionMarkups.MarkupBlobs>> LoadAllBlobs()
                {
                    var blobs = await MarkupStorage.GetBlobs(documentId);
                    var allResourceBlobs = (await MarkupResourceStorage.GetBlobs(documentId));
                    // ToDictionary throws ArgumentException if two stored resource blobs share an
                    // id.
                    var resourceBlobs = allResourceBlobs.ToDictionary(a => a.Item1, a => a.Item2);
                    var allContents = new Dictionary<SessionMarkupId, StudioSessionMarkups.MarkupBlobs>();

                    foreach (var blobInfo in blobs)
                    {
                        var value = new StudioSessionMarkups.MarkupBlobs
                        {
                            markup = blobInfo.Item2
                        };

                        var id = new SessionMarkupId(documentId, blobInfo.Item1);

                        SessionMarkupDto dto;

                        if (TryGetValue(id, out dto) &&
                            dto.MarkupResources.Any())
                        {
                            // resources stays null when the markup is not loaded or has no
                            // resources. A resource whose blob is not stored is left out of the
                            // map.
                            value.resources = new Dictionary<string, byte[]>();
                            foreach (var resourceDto in dto.MarkupResources)
                            {
                                byte[] bytes;
                                if (resourceBlobs.TryGetValue(resourceDto.MarkupResourceID, out bytes))
                                    value.resources[resourceDto.Name] = bytes;
                            }
                        }

                        // Add throws if two stored blobs produce the same markup id.
                        allContents.Add(id, value);
                    }

                    return allContents;
                }

                /// <summary>
                /// Only markups loaded in this state are changed. The cache is updated just for the
                /// ids that matched, and not at all when none did.
                /// </summary>
                public async Task HandleMarkupOwnerUpdate(BatchMarkupTransferData data)
                {
                    await refresher.SyncLock.WaitAsync();

                    try
                    {
                        var markupIds = new List<long>();
                        var ids = new HashSet<long>(data.MarkupIds);
                        foreach (var key in this.Keys.Where(key => ids.Contains(key.value)))
                        {
                            var markup = this[key];
                            markup.UserID = data.NewOwnerUserId;
                            markup.OriginalOwnerID = data.PreviousOwnerUserId;
                            // The id list for the cache is built from the DTOs' MarkupID, not from
                            // the keys.
                            markupIds.Add(markup.MarkupID);
                            this[key] = markup;
                        }

                        if (markupIds.Any())
                        {
                            serverState.Cache.UpdateMarkupUserIDs(documentId, markupIds.ToArray(),
                                                                      data.NewOwnerUserId, data.PreviousOwnerUserId);
                        }
                    }
                    finally
                    {
                        refresher.SyncLock.Release();
                    }
                }
            }

            /// <summary>
            /// Sequences of one document, keyed by document, sequence id and user id. Sequence
            /// notifications reload the whole set rather than applying a change.
            /// </summary>
            public class SequenceState : ServerStateComponent<SessionSequenceId, SequenceDto>
            {
                private readonly DynamicContent parent;

                /// <summary>
                /// Online, the server's sequences are read and cached; otherwise the cached ones are
                /// taken. Queued sequences are added. The first refresh starts here; InitialRefresh
                /// is its task.
                /// </summary>
                public SequenceState(DynamicContent parent)
                    : base(parent.documentState.serverState, "Sequences " + parent.documentId.value)
                {
                    this.parent = parent;

                    refresher = new TaskRefresher(async () =>
                    {
                        List<SequenceDto> latest = null;

                        // Same pattern as markups: server when signed in online, cache when
                        // offline or when the server read failed.
                        if (serverState.ConnectionState == ConnectionState.SignedInOnline)
                        {
                            try
                            {
                                latest = (await serverState.Connection.GetSequences(documentId)).ToList();
                                await serverState.Cache.Update(documentId, latest);
                            }
                            catch (Exception e)
                            {
                                Logger.ErrorException("Refreshing Error", e);
                            }
                        }

                        if (latest == null)
                        {
                            latest = await serverState.Cache.GetSequences(documentId);
                        }

                        // Queued sequences are appended. No queued-deletion filter is applied to
                        // sequences.
                        latest.AddRange(await getPendingSequences());
                        Update(latest);
                    });
                    InitialRefresh = refresher.Refresh();
                }

                #region Properties
                private StudioSessionDocumentId documentId
                {
                    get { return parent.documentId; }
                }

                public readonly Task InitialRefresh;
                #endregion

                #region Methods
                private async Task<IEnumerable<SequenceDto>> getPendingSequences()
                {
                    var pending_sequences = await serverState.Uploader.GetPendingSequences ( documentId ) ;

                    return pending_sequences.Select ( a => a.GetDto () ).ToList () ;
                }

                /// <summary>
                /// A pending sequence gets sequence id -1 and its upload guid. Both forms keep the
                /// user id in the key.
                /// </summary>
                public override SessionSequenceId GetKey(SequenceDto value)
                {
                    if ( value is PendingSequenceDto )
                    {
                        var key = new SessionSequenceId ( documentId , -1 , value.UserID ) ;
                        key.SetPending ((value as PendingSequenceDto).guid ) ;
                        return key ;
                    }
                    else 
                        return new SessionSequenceId ( documentId , value.SequenceID , value.UserID ) ;
                }
                #endregion

                /// <summary>
                /// Only Data, SequenceID and UserID count as a change for an existing key.
                /// </summary>
                protected override bool UpdateRequired(SequenceDto existing, SequenceDto other)
                {
                    return !existing.Data.Equals(other.Data) ||
                           !existing.SequenceID.Equals(other.SequenceID) ||
                           !existing.UserID.Equals(other.UserID);
                }
            }

            /// <summary>
            /// 3D views of one document, keyed by document id and view id. Any view notification
            /// reloads the whole set.
            /// </summary>
            public class ViewState : ServerStateComponent<SessionViewId, ThreeDViewDto>
            {
                private readonly DynamicContent parent;

                /// <summary>
                /// Online, the server's views are read and cached; otherwise the cached ones are
                /// taken. Queued views are added. The first refresh starts here; InitialRefresh is
                /// its task.
                /// </summary>
                public ViewState(DynamicContent parent)
                    : base(parent.documentState.serverState, "Views " + parent.documentId.value)
                {
                    this.parent = parent;

                    refresher = new TaskRefresher(async () =>
                    {
                        List<ThreeDViewDto> latest = null;

                        if (serverState.ConnectionState == ConnectionState.SignedInOnline)
                        {
                            try
                            {
                                // GetViews already returns a list, so it is used as is and also
                                // written to the cache.
                                latest = await serverState.Connection.GetViews(documentId);
                                await serverState.Cache.Update(documentId, latest);
                            }
                            catch (Exception e)
                            {
                                Logger.ErrorException("Refreshing Error", e);
                            }
                        }

                        if (latest == null)
                        {
                            latest = await serverState.Cache.GetViews(documentId);
                        }

                        // Queued views are appended after the server or cache list. There is no
                        // deletion filter.
                        latest.AddRange(await getPendingViews());
                        Update(latest);
                    });
                    InitialRefresh = refresher.Refresh();
                }

                #region Properties

                private StudioSessionDocumentId documentId
                {
                    get { return parent.documentId; }
                }

                public readonly Task InitialRefresh;

                #endregion

                #region Methods

                private async Task<IEnumerable<ThreeDViewDto>> getPendingViews()
                {
                    var pendingViews = await serverState.Uploader.GetPendingViews(documentId);

                    return pendingViews.Select(a => a.GetDto()).ToList();
                }

                /// <summary>
                /// A pending view gets id -1 plus its upload guid. Others use the DTO's ID.
                /// </summary>
                public override SessionViewId GetKey(ThreeDViewDto value)
                {
                    if (value is PendingViewDto)
                    {
                        var data = new SessionViewId(documentId, -1);
                        data.SetPending((value as PendingViewDto).guid);
                        return data;
                    }
                    return new SessionViewId(documentId, value.ID);
                }

                /// <summary>
                /// All views are reloaded whatever the notification's fields say. The refresh task
                /// is not awaited.
                /// </summary>
                public void ReceivedView(ViewNotification notification)
                {
                    Refresh();
                }

                #endregion

                /// <summary>
                /// Only these six fields count as a change for an existing view key.
                /// </summary>
                protected override bool UpdateRequired(ThreeDViewDto existing, ThreeDViewDto other)
                {
                    return !existing.AnnotationXRef.Equals(other.AnnotationXRef) ||
                           !existing.DocumentID.Equals(other.DocumentID) ||
                           !existing.ID.Equals(other.ID) ||
                           !existing.Name.Equals(other.Name) ||
                           !existing.PageIndex.Equals(other.PageIndex) ||
                           !existing.Size.Equals(other.Size);
                }
            }
        }

        /// <summary>
        /// Carries the markup id and popup text from ReceivedPopupNotify to
        /// MarkupState.ReceivedPopupEvent.
        /// </summary>
        public struct PopupNotification
        {
            public long markupID;
            public string popupData;
        }

        /// <summary>
        /// Filled by Received3DView from the event's fields and handed to ViewState.ReceivedView.
        /// </summary>
        public struct ViewNotification
        {
            public int documentID;
            public int viewID;
            public int pageIndex;
            public int userID;
            public int annotationID;
            public int size;
        }
        #endregion

        #region Fields
        /// <summary>
        /// Every read and change is guarded by _contentsModifyLock.
        /// </summary>
        private readonly Dictionary < StudioSessionDocumentId , DynamicContent > contents ;

        /// <summary>
        /// Built with callbacks into this class, so storage can list a document's markups,
        /// resources and views from the in-memory states.
        /// </summary>
        public readonly SessionDocumentStorage Storage;

        /// <summary>
        /// Guards only contents. The document entries themselves use refresher.SyncLock.
        /// </summary>
        private readonly SemaphoreSlim _contentsModifyLock = new SemaphoreSlim(1);

        /// <summary>
        /// Maps document id to the user id of the latest Begin batch event. ReceivedMarkup uses it
        /// when a notification has no user id. An entry is replaced by a later Begin and is not
        /// removed on End.
        /// </summary>
        private readonly ConcurrentDictionary<int, int> ActiveBatchUserIds =
            new ConcurrentDictionary<int, int>();

        /// <summary>
        /// Sort keys and order values are parsed with en-US rules, so "1.5" means one and a half
        /// whatever the device culture.
        /// </summary>
        private readonly NumberFormatInfo NFI = new CultureInfo("en-US").NumberFormat;
        #endregion

        #region Constructors
        /// <summary>
        /// Event handlers are registered before the refresher is assigned. InitialRefresh, and
        /// every refresh started by an event, go through that refresher.
        /// </summary>
        public DocumentState ( SessionServerState serverState ) : base ( serverState, "Documents" )
        {
            Storage = new SessionDocumentStorage(Logger, serverState.Session.Id, serverState.Session.PathsProvider,
                GetMarkupsForDocument, GetMarkupResourcesForDocument, GetViewsForDocument);

            contents = new Dictionary<StudioSessionDocumentId, DynamicContent>();

            RegisterRealtimeEvents();

            refresher = new TaskRefresher ( async () =>
            {
                Logger.Info ( "Refreshing" ) ;
                List < SessionDocumentDto > latest = null ;

                // Only the signed-in online state reads the server. The cache is written only when
                // the server read succeeds.
                if ( serverState.ConnectionState == ConnectionState.SignedInOnline )
                {
                    try
                    {
                        latest = (await serverState.Connection.GetDocuments ( Session.Id )).ToList () ;
                        Logger.Info ( "Updating Cache" ) ;
                        await serverState.Cache.Update ( latest ) ;
                    }
                    catch ( Exception e )
                    {
                        Logger.ErrorException ( "Refreshing Error" , e ) ;
                    }
                }

                // Reached when offline or when the server read failed. In that case the cached
                // document list is used.
                if ( latest == null )
                {
                    Logger.Info ( "Loading Cache" ) ;
                    latest = serverState.Cache.Documents.ToList () ;
                    if ( latest == null )
                    {
                        Logger.Error ( "Loading Cache Failed" ) ;
                        throw new Exception ( "Failed to retrieve cached documents" ) ;
                    }
                }

                // remove any documents which are pending deletion
                var pendingDeletions = await getPendingDocumentDeletions();
                // Queued deletions are matched by document name, not by id.
                latest.RemoveAll(a => pendingDeletions.Contains(a.Name));

                // add any documents which are pending uploads
                var pendingUploads = await getPendingDocuments();
                // A queued upload whose name is already in the list counts as uploaded: its guid
                // is resolved to that document's key and no pending entry is added. Example:
                // server list ["a.pdf"] and queued ["a.pdf", "b.pdf"] give "a.pdf" resolved plus a
                // pending "b.pdf".
                foreach (var pendingDocument in pendingUploads)
                {
                    var match = latest.FirstOrDefault(dto => dto.Name == pendingDocument.Name);
                    if (match != null)
                    {
                        SessionDocumentIdPendingResolver.Instance.SetNonPending(this.Session.Id, pendingDocument.Guid, GetKey(match));
                    }
                    else
                        latest.Add(pendingDocument);
                }
                   
                Update(latest) ;
            } ) ;
        }

        public Task InitialRefresh
        {
            get { return refresher.InitialRefresh; }
        }

        /// <summary>
        /// null when there is no connection. Otherwise GetDownloader is called again on every read.
        /// </summary>
        public SessionDocumentDownloader Downloader
        {
            get
            {
                if (serverState.Connection == null)
                    return null;
                return serverState.Connection.GetDownloader(Session, Storage);
            }
        }

        private async Task<IEnumerable<SessionDocumentDto>> getPendingDocuments()
        {
            var pendingDocuments = await serverState.Uploader.GetPendingDocuments();
            // Queued documents flagged as deleted are left out of the list that the refresh adds.
            return pendingDocuments.Where(a => !a.Deleted).Select(a=>a.BuildSessionDocumentDto()).ToList();
        }

        private async Task<IEnumerable<string>> getPendingDocumentDeletions()
        {
            var pendingDeletions = await serverState.Uploader.GetPendingDocumentDeletions();

            // Only names are returned, because the refresh matches deletions by name.
            return pendingDeletions.Select(a => a.documentDeletionData.documentId.name) ;
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so the key is marked pending only when the DTO carries
        /// a guid, and then either its Location is "Pending" or the new key has no pending guid of
        /// its own.
        /// </summary>
        public override StudioSessionDocumentId GetKey ( SessionDocumentDto value )
        {
            var key = new StudioSessionDocumentId(Session.Id, value.DocumentID, value.Name);

            if (value.Location == "Pending" && value.Guid != Guid.Empty ||
                key.PendingUploadGuid == Guid.Empty && value.Guid != Guid.Empty)
            {
                key.SetPending(value.Guid);
            }

            return key;
        }

        /// <summary>
        /// Creates the document's content if needed and waits for its first markup load. The result
        /// is a lazy query over the live state, so it reads entries when enumerated, not when
        /// returned.
        /// </summary>
        private async Task < IEnumerable < SessionMarkupInfo > > GetMarkupsForDocument ( SessionDocumentInfo docInfo )
        {
            var dynamicContent = GetDynamicContentState ( docInfo.id ) ;
            await dynamicContent.Markups.InitialRefresh ;
            return dynamicContent.Markups.Select ( pair => new SessionMarkupInfo ( pair.Key , pair.Value ) ) ;
        }

        private async Task < IEnumerable < SessionMarkupResourceInfo > > GetMarkupResourcesForDocument ( SessionDocumentInfo docInfo )
        {
            var dynamicContent = GetDynamicContentState ( docInfo.id ) ;
            await dynamicContent.Markups.InitialRefresh ;
            // A null MarkupResources is treated as an empty list, so such markups contribute no
            // resources.
            return dynamicContent.Markups.SelectMany (
                pair => ( pair.Value.MarkupResources ?? new List < SessionMarkupResourceDto > () ).Select ( resource =>
                        new SessionMarkupResourceInfo ( new SessionMarkupResourceId ( pair.Key , resource.MarkupResourceID , resource.Name ) , resource ) ) ) ;
        }

        /// <summary>
        /// Waits only for the views' first load before returning a lazy query over the view state.
        /// </summary>
        private async Task < IEnumerable < SessionViewInfo > > GetViewsForDocument ( SessionDocumentInfo docInfo )
        {
            var dynamicContent = GetDynamicContentState ( docInfo.id ) ;
            await dynamicContent.Views.InitialRefresh ;
            return dynamicContent.Views.Select ( pair => new SessionViewInfo ( pair.Key , pair.Value ) ) ;
        }

        /// <summary>
        /// The server delete comes first. If it throws, both the document entry and its content are
        /// kept. Otherwise the entry is removed, and then the content under its own lock.
        /// </summary>
        internal async Task Delete ( SessionDocumentInfo info , long markupsContentHash )
        {
            await serverState.Session.DeleteDocument ( info, markupsContentHash ) ;
            Remove ( info.id ) ;
            await _contentsModifyLock.WaitAsync();
            try
            {
                contents.Remove ( info.id ) ;
            }
            finally
            {
                _contentsModifyLock.Release();
            }
        }

        /// <summary>
        /// The pending document is found by name, not by guid. Its key is switched to the server id
        /// in place, the server DTO is stored under it, and the DTO is appended to the cached
        /// document list.
        /// </summary>
        public async Task PendingDocumentIsNowUploaded(Guid guid, SessionDocumentDto result)
        {
            await refresher.SyncLock.WaitAsync();

            try
            {
                var pendingDocument =
                    this.Keys.FirstOrDefault(a => a.name == result.Name );

                // No key with that name means the upload result is only logged. The finally block
                // still releases the lock.
                if (pendingDocument == null)
                {
                    Logger.Warn("Couldn't find a pending document to mark non pending now that it has updated");
                    return;
                }

                pendingDocument.SetNonPending(result.DocumentID);

                this[pendingDocument] = result;

                var list = serverState.Cache.Documents.ToList();
                list.Add(result);
                await serverState.Cache.Update(list);
            }
            finally
            {
                refresher.SyncLock.Release();
            }
        }

        public event Func<StudioSessionDocumentId, Task> ItemFailedToUpload;
        /// <summary>
        /// Refreshes the document list first, so subscribers run under the lock against current
        /// server state.
        /// </summary>
        public async Task LostPendingDocumentPermission(StudioSessionDocumentId pendingDocumentId)
        {
            await Refresh();
            await refresher.SyncLock.WaitAsync();
            try
            {
                if (ItemFailedToUpload != null)
                {
                    await ItemFailedToUpload(pendingDocumentId);
                }
            }
            finally
            {
                refresher.SyncLock.Release();
            }
        }

        public event Func<string, Task> DocumentAlreadyExists;
        /// <summary>
        /// Subscribers are invoked but not awaited, and a completed task is returned at once.
        /// </summary>
        public Task DoDocumentAlreadyExists ( string pendingDocumentId )
        {
            if (DocumentAlreadyExists != null)
                DocumentAlreadyExists(pendingDocumentId);

            return Task.FromResult(true);
        }

        public event Func<StudioSessionDocumentId, Task> MarkupsPlacedOnDeletedDocument;
        /// <summary>
        /// Unlike DoDocumentAlreadyExists, this awaits the subscribers.
        /// </summary>
        public async Task DoMarkupsPlacedOnDeletedDocument(StudioSessionDocumentId pDocumentID)
        {
            if (MarkupsPlacedOnDeletedDocument != null)
                await MarkupsPlacedOnDeletedDocument(pDocumentID);
        }

        /// <summary>
        /// TaskStatus values up to Running (Created, WaitingForActivation, WaitingToRun, Running)
        /// mean the first load has not finished. In that case another refresh is run and awaited
        /// before waiting on InitialRefresh. The contents are then copied under the lock and
        /// refreshed in parallel outside it.
        /// </summary>
        private async Task RefreshContents ()
        {
            if (InitialRefresh.Status <= TaskStatus.Running)
                await refresher.Refresh();

            await InitialRefresh;

            await _contentsModifyLock.WaitAsync();
            // Taking a copy keeps the lock short, and contents added during the refreshes cannot
            // disturb the enumeration.
            var contentList = contents.Values.ToList() ;
            _contentsModifyLock.Release();

            await Task.WhenAll( contentList.Select ( a => a.Refresh () ) );
        }

        /// <summary>
        /// Waits synchronously on the semaphore, so callers block rather than yield. It must not be
        /// called while the same code path already holds _contentsModifyLock.
        /// </summary>
        public DynamicContent GetDynamicContentState ( StudioSessionDocumentId id )
        {
            // Content for a document is created on first use. The check happens while the lock is
            // held.
            _contentsModifyLock.Wait();
            try
            {
                DynamicContent content;
                if (!contents.TryGetValue(id, out content))
                {
                    content = new DynamicContent(this, id);
                    contents[id] = content;
                }

                return content;
            }
            finally
            {
                _contentsModifyLock.Release();
            }
        }

        /// <summary>
        /// Waits for the document list the same way as RefreshContents. It then applies the
        /// ownership change to every created document's markups in parallel.
        /// </summary>
        public async Task HandleMarkupOwnerUpdate(BatchMarkupTransferData data)
        {
            if (InitialRefresh.Status <= TaskStatus.Running)
                await refresher.Refresh();

            await InitialRefresh;

            await _contentsModifyLock.WaitAsync();
            var contentList = contents.Values.ToList();
            _contentsModifyLock.Release();

            await Task.WhenAll(contentList.Select(markupState => markupState.Markups.HandleMarkupOwnerUpdate(data)));
        }

        /// <summary>
        /// PublicProjectID and Source are checked with != before Equals is called on the existing
        /// value, so a null on either side is handled without calling a method on null.
        /// </summary>
        protected override bool UpdateRequired(SessionDocumentDto existing, SessionDocumentDto other)
        {
            bool docUpdateRequired = !existing.CRC.Equals(other.CRC) ||
                                     !existing.Created.Equals(other.Created) ||
                                     !existing.DocumentID.Equals(other.DocumentID) ||
                                     !existing.Location.Equals(other.Location) ||
                                     !existing.Name.Equals(other.Name) ||
                                     !existing.ProjectItemID.Equals(other.ProjectItemID) ||
                                     !existing.Size.Equals(other.Size) ||
                                     !existing.Uploaded.Equals(other.Uploaded) ||
                                     !existing.UploaderID.Equals(other.UploaderID);

            if (existing.PublicProjectID != other.PublicProjectID) docUpdateRequired = true;
            if (existing.PublicProjectID != null) docUpdateRequired |= !existing.PublicProjectID.Equals(other.PublicProjectID);
            if (existing.Source != other.Source) docUpdateRequired = true;
            if (existing.Source != null) docUpdateRequired |= !existing.Source.Equals(other.Source);

            return docUpdateRequired;
        }

        private void RegisterRealtimeEvents()
        {
            // A document update event reloads the whole document list. The refresh task is not
            // awaited.
            serverState.RegisterEventHandler(CMD_EVENT_DOCUMENT_UPDATE, (realtimeEvent) => Refresh());
            serverState.RegisterEventHandler(CMD_EVENT_MARKUP_BATCH, ReceivedMarkupBatch);
            serverState.RegisterEventHandler(CMD_EVENT_MARKUP_NOTIFY_BATCH, ReceivedBatchMarkup);
            serverState.RegisterEventHandler(CMD_EVENT_MARKUP_TRANSFER_NOTIFY_REQUEST_FINISHED, ReceivedMarkupTransferFinished);
            serverState.RegisterEventHandler(CMD_EVENT_MARKUP, ReceivedMarkup);
            serverState.RegisterEventHandler(CMD_EVENT_MARKUP_TRANSFER_NOTIFY_BATCH, ReceivedMarkupOwnerUpdate);
            serverState.RegisterEventHandler(CMD_EVENT_MARKUP_ORDER_UPDATE_NOTIFY, ReceivedMarkupOrderUpdate);
            serverState.RegisterEventHandler(CMD_EVENT_SEQUENCES_NOTIFY, ReceivedSequenceUpdate);
            serverState.RegisterEventHandler(CMD_EVENT_3D_VIEW_NOTIFY, Received3DView);
            serverState.RegisterEventHandler(CMD_EVENT_POPUP_NOTIFY, ReceivedPopupNotify);

            // On connect both are registered: the document list refresh and the refresh of every
            // created document's content.
            serverState.RegisterOnConnected(Refresh);
            serverState.RegisterOnConnected(RefreshContents);
        }

        /// <summary>
        /// Parses a JSON list of notifications and routes them all to one document. Returns a
        /// completed task without waiting for the markups to be applied.
        /// </summary>
        private Task ReceivedMarkupBatch(RealtimeEvent realtimeEvent)
        {
            var notifications = JsonConvert.DeserializeObject<List<MarkupNotification>>(realtimeEvent.Data[KEY_DATA]);

            // First throws if the list is empty, so an empty batch fails here.
            var documentId = notifications.First().documentID;

            // Looks for a loaded document key with that id value. Events that arrive before the
            // document list has loaded are dropped.
            var id = Keys.FirstOrDefault(a => a.value == documentId);

            if (id == null)
            {
                Logger.Error("Received a markup batch notification for a missing document: document might have been deleted or this might need to wait until documents have finished refreshing");
                return Task.FromResult(true);
            }

            // A missing or unparsable user id rejects the whole batch.
            int userId = -1;
            // This isn't very important to be able to parse in the app (at the moment)
            // because the userID is not part of the data filled in the local cache (notifications are just a bandaid over the rest api)
            // If this is important in the future for the app then it will have to be fixed along with the localcache
            if (!realtimeEvent.Data.ContainsKey(KEY_USER_ID) || !int.TryParse(realtimeEvent.Data[KEY_USER_ID], out userId))
            {
                Logger.Error("Received a markup batch notification which is missing user ID");
                return Task.FromResult(true);
            }

            var state = GetDynamicContentState(id);

            // ReceivedBatchMarkupEvent is async void, so this returns before the batch is applied.
            state.Markups.ReceivedBatchMarkupEvent(notifications);

            return Task.FromResult(true);
        }

        private enum MarkupNotifyBatchTypeEnum
        {
            Begin = 0,
            End = 1
        }

        /// <summary>
        /// Tracks which user is sending a batch on a document. End is only logged and leaves the
        /// ActiveBatchUserIds entry in place.
        /// </summary>
        private Task ReceivedBatchMarkup(RealtimeEvent realtimeEvent)
        {
            int userID;
            int documentID;
            MarkupNotifyBatchTypeEnum notifyType;

            // Enum.TryParse accepts "Begin" or "0". An undefined number such as "5" also parses,
            // and then neither branch runs.
            if (!realtimeEvent.Data.ContainsKey(KEY_MARKUP_NOTIFY_BATCH_TYPE) ||
                !Enum.TryParse(realtimeEvent.Data[KEY_MARKUP_NOTIFY_BATCH_TYPE], out notifyType))
            {
                Logger.Error("Received a markup batch notification which is missing batch type");
                return Task.FromResult(true);
            }

            // This isn't very important to be able to parse in the app (at the moment)
            // because the userID is not part of the data filled in the local cache (notifications are just a bandaid over the rest api)
            // If this is important in the future for the app then it will have to be fixed along with the localcache
            if (!realtimeEvent.Data.ContainsKey(KEY_USER_ID) || !int.TryParse(realtimeEvent.Data[KEY_USER_ID], out userID))
            {
                Logger.Error("Received a markup notification which is missing userID");
                return Task.FromResult(true);
            }

            if (!realtimeEvent.Data.ContainsKey(KEY_DOCUMENT_ID) || !int.TryParse(realtimeEvent.Data[KEY_DOCUMENT_ID], out documentID))
            {
                Logger.Error("Received a markup notification which is missing documentID");
                return Task.FromResult(true);
            }

            if (notifyType == MarkupNotifyBatchTypeEnum.Begin)
            {
                // A new Begin overwrites the stored user for the document. A different previous
                // user is logged as an interrupted batch.
                ActiveBatchUserIds.AddOrUpdate(
                    documentID,
                    userID,
                    (int docID, int oldUserID) =>
                    {
                        if (oldUserID != userID)
                        {
                            Logger.Debug.Invoke($"Interrupted batch on documentID:{documentID} oldUserID:{oldUserID}");
                        }
                        return userID;
                    });

                Logger.Debug.Invoke($"Starting batch on documentID:{documentID} userID:{userID}");
            }
            else if (notifyType == MarkupNotifyBatchTypeEnum.End)
            {
                Logger.Debug.Invoke($"Ending batch on documentID:{documentID} userID:{userID}");
            }

            return Task.FromResult(true);
        }

        /// <summary>
        /// Every required field is checked in turn. A missing or unparsable one drops the event
        /// with an error, before the document is even looked up.
        /// </summary>
        private Task ReceivedMarkup(RealtimeEvent realtimeEvent)
        {
            long markupID;

            if (!realtimeEvent.Data.ContainsKey(KEY_MARKUP_ID) || !long.TryParse(realtimeEvent.Data[KEY_MARKUP_ID], out markupID))
            {
                Logger.Error("Received a markup notification which is missing markupID");
                return Task.FromResult(true);
            }

            int Page_Number;
            if (!realtimeEvent.Data.ContainsKey(KEY_PAGE_NUMBER) || !int.TryParse(realtimeEvent.Data[KEY_PAGE_NUMBER], out Page_Number))
            {
                Logger.Error("Received a markup notification which is missing page number");
                return Task.FromResult(true);
            }

            int markupSize;
            if (!realtimeEvent.Data.ContainsKey(KEY_MARKUP_SIZE) || !int.TryParse(realtimeEvent.Data[KEY_MARKUP_SIZE], out markupSize))
            {
                Logger.Error("Received a markup notification which is missing markup size");
                return Task.FromResult(true);
            }

            int ResourceCount;
            if (!realtimeEvent.Data.ContainsKey(KEY_MARKUP_RES_COUNT) || !int.TryParse(realtimeEvent.Data[KEY_MARKUP_RES_COUNT], out ResourceCount))
            {
                Logger.Error("Received a markup notification which is missing resource count");
                return Task.FromResult(true);
            }

            int notification_type;
            if (!realtimeEvent.Data.ContainsKey(KEY_MARKUP_NOTIFY_TYPE) || !int.TryParse(realtimeEvent.Data[KEY_MARKUP_NOTIFY_TYPE], out notification_type))
            {
                Logger.Error("Received a markup notification which is missing notify type");
                return Task.FromResult(true);
            }
            // The cast accepts any integer. Values outside the enum reach the handler and change
            // nothing.
            MarkupNotifyTypeEnum markupNotificationType = (MarkupNotifyTypeEnum)notification_type;

            string CRC;
            if (!realtimeEvent.Data.ContainsKey(KEY_CRC))
            {
                Logger.Error("Received a markup notification which is missing crc");
                return Task.FromResult(true);
            }
            CRC = realtimeEvent.Data[KEY_CRC];

            string markup_type;
            if (!realtimeEvent.Data.ContainsKey(KEY_MARKUP_TYPE))
            {
                Logger.Error("Received a markup notification which is missing type");
                return Task.FromResult(true);
            }
            markup_type = realtimeEvent.Data[KEY_MARKUP_TYPE];

            double Sort_Key;
            // NumberStyles.Any with en-US rules accepts "1,234.5" as 1234.5.
            if (!realtimeEvent.Data.ContainsKey(KEY_MARKUP_SORT_KEY) || !double.TryParse(realtimeEvent.Data[KEY_MARKUP_SORT_KEY], NumberStyles.Any, NFI, out Sort_Key))
            {
                Logger.Error("Received a markup notification which is missing sort key");
                return Task.FromResult(true);
            }

            int documentID;
            if (!realtimeEvent.Data.ContainsKey(KEY_DOCUMENT_ID) || !int.TryParse(realtimeEvent.Data[KEY_DOCUMENT_ID], out documentID))
            {
                Logger.Error("Received a markup notification which is missing documentID");
                return Task.FromResult(true);
            }

            int userID;
            // This isn't very important to be able to parse in the app (at the moment)
            // because the userID is not part of the data filled in the local cache (notifications are just a bandaid over the rest api)
            // If this is important in the future for the app then it will have to be fixed along with the localcache
            if (!realtimeEvent.Data.ContainsKey(KEY_USER_ID) || !int.TryParse(realtimeEvent.Data[KEY_USER_ID], out userID))
            {
                // Falls back to the user of the document's latest Begin batch. With no batch on
                // record, the event is dropped.
                if (!ActiveBatchUserIds.TryGetValue(documentID, out userID))
                {
                    Logger.Error("Received a markup notification which is missing userID");
                    return Task.FromResult(true);
                }

                Logger.Debug.Invoke($"Received a markup notification which is missing userID, assuming {userID} from active batch update");
            }

            var id = Keys.FirstOrDefault(a => a.value == documentID);

            if (id == null)
            {
                Logger.Error("Received a markup notification for a missing document: document might have been deleted or this might need to wait until documents have finished refreshing");
                return Task.FromResult(true);
            }

            var state = GetDynamicContentState(id);

            MarkupNotification notification = new MarkupNotification
            {
                Crc = CRC,
                userID = userID,
                documentID = documentID,
                Size = markupSize,
                MarkupID = markupID,
                ResourceCount = ResourceCount,
                Type = markup_type,
                NotifyType = markupNotificationType,
                SortKey = Sort_Key,
                pageNumber = Page_Number
            };

            // ReceivedMarkupEvent is async void, so this returns before the change is applied.
            state.Markups.ReceivedMarkupEvent(notification);

            return Task.FromResult(true);
        }

        private Task ReceivedMarkupOwnerUpdate(RealtimeEvent realtimeEvent)
        {
            if (!realtimeEvent.Data.ContainsKey(KEY_DATA))
            {
                Logger.Error("Received a markup owner update which is missing Data");
                return Task.FromResult(true);
            }

            var data = JsonConvert.DeserializeObject<BatchMarkupTransferData>(realtimeEvent.Data[KEY_DATA]);

            // The owner update's task is returned, so the event dispatcher can await it.
            return HandleMarkupOwnerUpdate(data);
        }

        private Task ReceivedMarkupOrderUpdate(RealtimeEvent realtimeEvent)
        {
            int documentID;

            if (!realtimeEvent.Data.ContainsKey(KEY_DOCUMENT_ID) || !int.TryParse(realtimeEvent.Data[KEY_DOCUMENT_ID], out documentID))
            {
                Logger.Error("Received a markup order update which is missing document ID");
                return Task.FromResult(true);
            }

            int pageNumber;
            if (!realtimeEvent.Data.ContainsKey(KEY_PAGE_NUMBER) || !int.TryParse(realtimeEvent.Data[KEY_PAGE_NUMBER], out pageNumber))
            {
                Logger.Error("Received a markup order update which is missing page number");
                return Task.FromResult(true);
            }

            // Order updates for documents not in the loaded list are dropped.
            var id = Keys.FirstOrDefault(a => a.value == documentID);

            if (id == null)
            {
                Logger.Error("Received a markup order update for a missing document: document might have been deleted or this might need to wait until documents have finished refreshing");
                return Task.FromResult(true);
            }

            // Pairs are read from flat keys of the event data, as described at
            // GetDictionaryIntDouble.
            var cache = GetDictionaryIntDouble(realtimeEvent.Data, KEY_MARKUP_ORDER_CACHE);

            var state = GetDynamicContentState(id);
            state.Markups.ReceivedMarkupOrderUpdateEvent(cache);

            return Task.FromResult(true);
        }

        private Task ReceivedMarkupTransferFinished(RealtimeEvent arg)
        {
            Session.DoNotifyMarkupTransferFinished();
            return Task.FromResult(true);
        }

        /// <summary>
        /// A missing key gives the default. A present but non-numeric value makes int.Parse throw
        /// FormatException.
        /// </summary>
        private static int GetInt(Dictionary<string, string> pData, string pKey, int pDefaultValue)
        {
            return !pData.TryGetValue(pKey, out string value) ? pDefaultValue : int.Parse(value);
        }

        public static string GetString(Dictionary<string, string> pData, string pKey, string pDefaultValue)
        {
            return !pData.TryGetValue(pKey, out string value) ? pDefaultValue : value;
        }

        /// <summary>
        /// The count is stored under pKey, and pair i under pKey + "+" + i + "K" and "V". Example:
        /// {"MOC":"2", "MOC+0K":"17", "MOC+0V":"1.5", "MOC+1K":"20", "MOC+1V":"2"} gives {17:1.5,
        /// 20:2}. Pairs that fail to parse are skipped, and a repeated key keeps the last value.
        /// </summary>
        private Dictionary<int, double> GetDictionaryIntDouble(Dictionary<string, string> pData, string pKey)
        {
            // Capping at the number of data entries bounds the loop. Example: a count of "1000000"
            // in an event with 10 entries runs 10 iterations.
            var count = Math.Min(GetInt(pData, pKey, 0), pData.Count);
            var dict = new Dictionary<int, double>();
            if (count > 0)
            {
                for (var i = 0; i < count; i++)
                {
                    // A string followed by char values concatenates the characters, so this builds
                    // "MOC+0K" and not a numeric sum.
                    var k = GetString(pData, pKey + '+' + i + 'K', null);
                    var v = GetString(pData, pKey + '+' + i + 'V', null);
                    if (int.TryParse(k, out int kp) && double.TryParse(v, NumberStyles.Any, NFI, out double vp))
                    {
                        dict[kp] = vp;
                    }
                }
            }

            return dict;
        }

        /// <summary>
        /// The sequence refresh is awaited, so the returned task finishes only after the sequences
        /// have reloaded.
        /// </summary>
        private async Task ReceivedSequenceUpdate(RealtimeEvent realtimeEvent)
        {
            int documentID;

            if (!realtimeEvent.Data.ContainsKey(KEY_DOCUMENT_ID) || !int.TryParse(realtimeEvent.Data[KEY_DOCUMENT_ID], out documentID))
            {
                Logger.Error("Received a sequence update notification which is missing documentID");
                return;
            }

            var id = Keys.FirstOrDefault(a => a.value == documentID);

            if (id == null)
            {
                Logger.Error("Received a sequence update for a missing document: document might have been deleted or this might need to wait until documents have finished refreshing");
                return;
            }

            var state = GetDynamicContentState(id);
            await state.Sequences.Refresh();
        }

        /// <summary>
        /// Every field is validated before the views are refreshed. Any missing field drops the
        /// event, even though the refresh reloads all views anyway.
        /// </summary>
        private Task Received3DView(RealtimeEvent realtimeEvent)
        {
            int documentID;

            if (!realtimeEvent.Data.ContainsKey(KEY_DOCUMENT_ID) || !int.TryParse(realtimeEvent.Data[KEY_DOCUMENT_ID], out documentID))
            {
                Logger.Error("Received a 3d view which is missing documentID");
                return Task.FromResult(true);
            }

            var id = Keys.FirstOrDefault(a => a.value == documentID);

            if (id == null)
            {
                Logger.Error("Received a 3d view for a missing document: document might have been deleted or this might need to wait until documents have finished refreshing");
                return Task.FromResult(true);
            }

            int viewID;

            if (!realtimeEvent.Data.ContainsKey(KEY_VIEW_ID) || !int.TryParse(realtimeEvent.Data[KEY_VIEW_ID], out viewID))
            {
                Logger.Error("Received a 3d view which is missing viewID");
                return Task.FromResult(true);
            }

            int pageIndex;
            if (!realtimeEvent.Data.ContainsKey(KEY_PAGE_NUMBER) || !int.TryParse(realtimeEvent.Data[KEY_PAGE_NUMBER], out pageIndex))
            {
                Logger.Error("Received a 3d view which is missing page number");
                return Task.FromResult(true);
            }

            int userID;
            // This isn't very important to be able to parse in the app (at the moment)
            // because the userID is not part of the data filled in the local cache (notifications are just a bandaid over the rest api)
            // If this is important in the future for the app then it will have to be fixed along with the localcache
            if (!realtimeEvent.Data.ContainsKey(KEY_USER_ID) || !int.TryParse(realtimeEvent.Data[KEY_USER_ID], out userID))
            {
                Logger.Error("Received a 3d view which is missing user ID");
                return Task.FromResult(true);
            }

            // The SessionID may be sent, so that we can ignore changes from other sessions
            if (realtimeEvent.Data.ContainsKey(KEY_SESSION_ID) && realtimeEvent.Data[KEY_SESSION_ID] != serverState.Session.Id.Value)
            {
                Logger.Error("Received a 3d view for the wrong session");
                return Task.FromResult(true);
            }

            int annotationID;
            if (!realtimeEvent.Data.ContainsKey(KEY_ANNOTATION_ID) || !int.TryParse(realtimeEvent.Data[KEY_ANNOTATION_ID], out annotationID))
            {
                Logger.Error("Received a 3d view with the wrong annotation ID");
                return Task.FromResult(true);
            }

            int size;
            if (!realtimeEvent.Data.ContainsKey(KEY_SIZE) || !int.TryParse(realtimeEvent.Data[KEY_SIZE], out size))
            {
                Logger.Error("Received a 3d view with the wrong annotation ID");
                return Task.FromResult(true);
            }

            ViewNotification notification = new ViewNotification
            {
                userID = userID,
                documentID = documentID,
                size = size,
                annotationID = annotationID,
                pageIndex = pageIndex,
                viewID = viewID
            };

            var state = GetDynamicContentState(id);

            state.Views.ReceivedView(notification);

            return Task.FromResult(true);
        }

        /// <summary>
        /// Asks the realtime connection to send a document refresh. The return value is not awaited
        /// or checked.
        /// </summary>
        public void SendRefresh()
        {
            Logger.Debug("Sending document refresh");
            serverState.realtimeConnection.SendDocumentRefresh();
        }
        /// <summary>
        /// Validates document, markup id and popup text, then hands the popup to the markup state
        /// without awaiting its task.
        /// </summary>
        private Task ReceivedPopupNotify(RealtimeEvent realtimeEvent)
        {
            int documentID;

            if (!realtimeEvent.Data.ContainsKey(KEY_DOCUMENT_ID) || !int.TryParse(realtimeEvent.Data[KEY_DOCUMENT_ID], out documentID))
            {
                Logger.Error("Received a popup update which is missing documentID");
                return Task.FromResult(true);
            }

            var id = Keys.FirstOrDefault(a => a.value == documentID);

            if (id == null)
            {
                Logger.Error("Received a popup update for a missing document: document might have been deleted or this might need to wait until documents have finished refreshing");
                return Task.FromResult(true);
            }

            long markupID;
            if (!realtimeEvent.Data.ContainsKey(KEY_MARKUP_ID) || !long.TryParse(realtimeEvent.Data[KEY_MARKUP_ID], out markupID))
            {
                Logger.Error("Received a popup update which is missing markupID");
                return Task.FromResult(true);
            }

            // Only the presence of the popup key is checked. Any string, including an empty one,
            // is passed on as the popup.
            if (!realtimeEvent.Data.ContainsKey(KEY_POPUP))
            {
                Logger.Error("Received a popup update which is missing popup data");
                return Task.FromResult(true);
            }

            var popupData = realtimeEvent.Data[KEY_POPUP];

            var state = GetDynamicContentState(id);

            state.Markups.ReceivedPopupEvent(new PopupNotification
            {
                markupID = markupID,
                popupData = popupData
            });

            return Task.FromResult(true);
        }

        /// <summary>
        /// Pieces that are not integers are skipped: "1,x,3" gives [1, 3]. A missing key gives null
        /// rather than an empty array.
        /// </summary>
        private static int[] GetArrayInt(Dictionary<string, string> pData, string pKey)
        {
            return !pData.TryGetValue(pKey, out string value)
                ? null
                : value
                    .Split(',')
                    .Where(a => int.TryParse(a, out int _))
                    .Select(int.Parse)
                    .ToArray();
        }
        #endregion

        #region Event Names
        /// <summary>
        /// Command names of realtime events. Each is bound to its handler in
        /// RegisterRealtimeEvents.
        /// </summary>
        private const string CMD_EVENT_DOCUMENT_UPDATE = "EDU";
        private const string CMD_EVENT_MARKUP_BATCH = "EBMA";
        private const string CMD_EVENT_MARKUP = "EMA";
        private const string CMD_EVENT_MARKUP_ORDER_UPDATE_NOTIFY = "EMOUN";
        private const string CMD_EVENT_SEQUENCES_NOTIFY = "ESN";
        private const string CMD_EVENT_MARKUP_NOTIFY_BATCH = "EMNB";
        private const string CMD_EVENT_MARKUP_TRANSFER_NOTIFY_REQUEST_FINISHED = "EMTNRF";
        private const string CMD_EVENT_MARKUP_TRANSFER_NOTIFY_BATCH = "EMTNB";
        private const string CMD_EVENT_POPUP_NOTIFY = "EPUN";
        public const string CMD_EVENT_3D_VIEW_NOTIFY = "E3DVN";
        #endregion

        #region Data Keys
        /// <summary>
        /// Field names inside a realtime event's Data dictionary, used by the parsing handlers
        /// above.
        /// </summary>
        private const string KEY_USER_ID = "UI";
        private const string KEY_MARKUP_NOTIFY_BATCH_TYPE = "MNBT";
        private const string KEY_MARKUP_NOTIFY_TYPE = "MNT";
        private const string KEY_MARKUP_ID = "MKID";
        private const string KEY_MARKUP_SIZE = "MS";
        private const string KEY_MARKUP_TYPE = "MT";
        private const string KEY_MARKUP_RES_COUNT = "MRC";
        private const string KEY_MARKUP_SORT_KEY = "MSK";
        private const string KEY_DOCUMENT_ID = "DID";
        private const string KEY_PAGE_NUMBER = "PN";
        private const string KEY_MODIFIED = "MOD";
        private const string KEY_CRC = "CRC";
        private const string KEY_DATA = "Data";
        private const string KEY_MARKUP_ORDER_CACHE = "MOC";
        public const string KEY_VIEW_ID = "3DVID";
        public const string KEY_SESSION_ID = "MID";
        public const string KEY_ANNOTATION_ID = "AID";
        public const string KEY_SIZE = "SIZE";
        public const string KEY_POPUP = "POP";

        #endregion
    }
}
