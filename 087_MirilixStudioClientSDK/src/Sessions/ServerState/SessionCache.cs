/*
 * Keeps a per-session local copy of server state: attendees, documents, sequences, 3D views and
 * chat history as tables in one SQLite file, markups in a separate database per document, and
 * pending items, pending ID translations and V1/V2 privileges in file-backed async repositories
 * keyed by session. The constructor builds every repository from the paths provider; the
 * Get/property members read them and the overloaded Update, Add and Remove methods write them.
 * Cache objects convert to and from API DTOs on each read and write through FromDto and ToDto. The
 * data-table methods work synchronously and hand back already completed tasks, while the pending
 * and privilege methods await their repositories.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.API.Client.Model.SessionMarkups;
using Mirilix.Studio.API.Client.Model.SessionPermissions;
using Mirilix.Studio.API.Client.Model.SessionSequences;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Cache.Repositories;
using FileSequenceDto = Mirilix.Studio.API.Client.Model.SessionSequences.SequenceDto;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending;
using System.Threading.Tasks;
using System.Linq;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Cache;
using System.Runtime.Serialization;
using Mirilix.Core.Utilities.DB.Sqlite;
using Mirilix.Core.Utilities.Extensions;
using PermissionDto = Mirilix.Studio.API.Model.PermissionDto;
using SessionMarkupDto = Mirilix.Studio.API.Client.Model.SessionMarkups.SessionMarkupDto;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState
{
    public class SessionCache
    {
        /// <summary>
        /// Attendee rows keyed by UserID; this and the four other DataModelRepo fields all open the
        /// same data.db under SessionCacheRoot.
        /// </summary>
        private readonly DataModelRepo<int, AttendeeCacheObject> attendeesRepo;
        private readonly DataModelRepo<int, SessionDocumentCacheObject> documentsRepo;
        /// <summary>
        /// Returns the MarkupCache for a document, creating it on first request; built in the
        /// constructor as a closure over the paths provider and logger.
        /// </summary>
        private readonly Func<StudioSessionDocumentId, MarkupCache> GetMarkupsRepo;
        /// <summary>
        /// Markup caches created so far, one per document; entries are only added, never removed,
        /// so each cache lives as long as this SessionCache.
        /// </summary>
        private readonly Dictionary<StudioSessionDocumentId, MarkupCache> MarkupCaches = new Dictionary<StudioSessionDocumentId, MarkupCache>();
        private readonly DataModelRepo<int, SessionSequenceCacheObject> sequencesRepo;
        private readonly DataModelRepo<int, ThreeDViewCacheObject> viewsRepo;
        private readonly DataModelRepo<int, ChatCacheObject> historyRepo;
        /// <summary>
        /// Session directory returned by the session path provider; data.db is created inside it.
        /// </summary>
        internal readonly string SessionCacheRoot;
        public IStudioLogger logger;
        public StudioSessionId SessionId;
        /// <summary>
        /// Static, so it is shared by every SessionCache, and each constructor replaces it with a
        /// repository built from that instance's paths provider.
        /// </summary>
        internal static AsyncFileRepositoryRepository<StudioSessionId, Guid, PendingIDTranslation> pendingIDMap;

        /// <summary>
        /// Older pending-item locations, which are only read and removed from; new items are
        /// written to pendingItemRepo alone.
        /// </summary>
        private readonly List<IAsyncRepositoryOfAsyncRepositories<StudioSessionId, PendingItemId, PendingItemContent>> legacyPendingItemRepos;
        private readonly IAsyncRepositoryOfAsyncRepositories<StudioSessionId, PendingItemId, PendingItemContent> pendingItemRepo;
        private readonly IAsyncRepository<StudioSessionId, V1SessionPrivileges.V1PermissionData> v1PrivilegesRepo;
        private readonly IAsyncRepository<StudioSessionId, List<PermissionDto>> v2PrivilegesRepo;


        /// <summary>
        /// Each enumeration reads every attendee row again and converts it to a DTO.
        /// </summary>
        public IEnumerable<SessionAttendeeDto> Attendees => attendeesRepo.RetrieveAll().Select(attendee => attendee.ToDto());

        public Task Update(List<SessionAttendeeDto> value)
        {
            // Unlike the documents update, no DeleteAll runs first, so this writes the given
            // attendees without clearing the table.
            attendeesRepo.CreateOrReplace(value.Select(AttendeeCacheObject.FromDto));
            // The write above is synchronous; the completed task only lets callers await it like
            // the async overloads.
            return Task.FromResult(true);
        }

        public IEnumerable<SessionDocumentDto> Documents => documentsRepo.RetrieveAll().Select(doc => doc.ToDto());

        public Task Update(List<SessionDocumentDto> value)
        {
            // The table is emptied before writing, so after this call it holds exactly the
            // documents in value; an empty list leaves it empty.
            documentsRepo.DeleteAll();
            documentsRepo.CreateOrReplace(value.Select(SessionDocumentCacheObject.FromDto));
            return Task.FromResult(true);
        }


        public Task<List<SessionMarkupDto>> GetMarkups(StudioSessionDocumentId documentId)
        {
            // Creates and stores the document's markup database on the first call for that
            // document.
            MarkupCache cache = GetMarkupsRepo(documentId);
            var result = cache.RetrieveAll().Select(cacheObject => cacheObject.ToDto()).ToList();
            return Task.FromResult(result);
        }

        public void UpdateMarkupUserIDs(StudioSessionDocumentId documentId, IEnumerable<long> markupIDs, int newUserID, int originalAuthorID)
        {
            MarkupCache cache = GetMarkupsRepo(documentId);
            // The rewrite of markup user IDs is delegated whole to MarkupCache.UpdateMarkupUserIds
            // for the given markup IDs.
            cache.UpdateMarkupUserIds(markupIDs, newUserID, originalAuthorID);
        }

        public Task Update(StudioSessionDocumentId documentId, List<SessionMarkupDto> values, bool pClearAll)
        {
            MarkupCache cache = GetMarkupsRepo(documentId);
            // When pClearAll is false the given markups are merged into the existing ones; when
            // true the document's markups are replaced by exactly these.
            if (pClearAll)
                cache.DeleteAll();
            cache.CreateOrReplace(values.Select(MarkupCacheObject.FromDto));
            return Task.FromResult(true);
        }

        public Task Update(StudioSessionDocumentId documentId, SessionMarkupDto value)
        {
            // Zero is accepted; only negative IDs are rejected, before any cache is opened.
            if (value.MarkupID < 0)
                throw new ArgumentException("value.MarkupID");
            MarkupCache cache = GetMarkupsRepo(documentId);
            cache.CreateOrReplace(MarkupCacheObject.FromDto(value));
            return Task.FromResult(true);
        }

        public Task Remove(StudioSessionDocumentId documentId, long value)
        {
            // As with the single-markup update, a negative ID throws and zero is allowed.
            if (value < 0)
                throw new ArgumentException("value");
            MarkupCache cache = GetMarkupsRepo(documentId);
            cache.Delete(value);
            return Task.FromResult(true);
        }

        public Task<List<FileSequenceDto>> GetSequences(StudioSessionDocumentId documentId)
        {
            // Reads every row of the session-wide sequences table in data.db.
            IEnumerable<FileSequenceDto> result = sequencesRepo.RetrieveAll().Select(a => a.GetDto());

            return Task.FromResult(result.ToList());
        }

        public Task Update(StudioSessionDocumentId documentId, List<FileSequenceDto> values)
        {
            // Clears the whole sequences table before writing, so only the given sequences remain.
            sequencesRepo.DeleteAll();
            sequencesRepo.CreateOrReplace(values.Select(SessionSequenceCacheObject.FromDto));
            return Task.FromResult(true);
        }

        public void Update(SessionSequenceId sequenceId, FileSequenceDto value)
        {
            // Uses sequenceId.value as the row key; this overload does its work synchronously and
            // returns void.
            sequencesRepo.Update(sequenceId.value, SessionSequenceCacheObject.FromDto(value));
        }

        public Task<List<ThreeDViewDto>> GetViews(StudioSessionDocumentId documentId)
        {
            IEnumerable<ThreeDViewDto> result = viewsRepo.RetrieveAll().Select(a => a.ToDto());

            return Task.FromResult(result.ToList());
        }

        public Task Update(StudioSessionDocumentId documentId, List<ThreeDViewDto> values)
        {
            // No DeleteAll runs here, so the given views are written over the existing table
            // rather than replacing it.
            viewsRepo.CreateOrReplace(values.Select(ThreeDViewCacheObject.FromDto));
            return Task.FromResult(true);
        }

        public IEnumerable<ChatDto> History => historyRepo.RetrieveAll().Select(a => a.ToDto());

        public Task Update(List<ChatDto> value)
        {
            // Chat entries are written by HistoryID, the primary key of ChatCacheObject, and the
            // table is not cleared first.
            historyRepo.CreateOrReplace(value.Select(ChatCacheObject.FromDto));
            return Task.FromResult(true);
        }

        public SessionCache(StudioUserId user, StudioSessionId SessionId, SessionPathsProvider PathsProvider, IStudioLogger Logger)
        {
            this.SessionId = SessionId;

            // Logger.GetSubsystemLogger is called again below for each repository name, giving
            // each its own logger.
            logger = Logger.GetSubsystemLogger("Cache");

            SessionCacheRoot = PathsProvider.SessionPathProvider.GetPath(SessionId);
            // Attendees, documents, sequences, views and history share this one file as separate
            // tables.
            var dataFilePath = Path.Combine(SessionCacheRoot, "data.db");
            attendeesRepo = new DataModelRepo<int, AttendeeCacheObject>(dataFilePath, Logger.GetSubsystemLogger("AttendeesRepo"));
            documentsRepo = new DataModelRepo<int, SessionDocumentCacheObject>(dataFilePath, Logger.GetSubsystemLogger("DocumentsRepo"));
            sequencesRepo = new DataModelRepo<int, SessionSequenceCacheObject>(dataFilePath, Logger.GetSubsystemLogger("SequencesRepo"));
            viewsRepo = new DataModelRepo<int, ThreeDViewCacheObject>(dataFilePath, Logger.GetSubsystemLogger("ViewsRepo"));
            historyRepo = new DataModelRepo<int, ChatCacheObject>(dataFilePath, Logger.GetSubsystemLogger("HistoryRepo"));

            // The lock ensures two threads asking for the same new document get one shared
            // MarkupCache instead of each building its own.
            GetMarkupsRepo = (StudioSessionDocumentId documentId) =>
            {
                lock (MarkupCaches)
                {
                    if (!MarkupCaches.ContainsKey(documentId))
                    {
                        // The document's markups path gets a ".db" suffix, and its logger is named
                        // "MarkupsCache" plus the document ID value, e.g. ID 42 gives
                        // "MarkupsCache42".
                        var dbPath = PathsProvider.DocumentMarkupsPath.GetPath(documentId) + ".db";
                        MarkupCaches[documentId] = new MarkupCache(dbPath, Logger.GetSubsystemLogger("MarkupsCache" + documentId.value.ToString()));
                    }
                    return MarkupCaches[documentId];
                }
            };

            // The first legacy repository uses the session-level pending item directory, ahead of
            // the older user-level ones added next.
            legacyPendingItemRepos = new List<IAsyncRepositoryOfAsyncRepositories<StudioSessionId, PendingItemId, PendingItemContent>>()
            {
                new AsyncFileRepositoryRepository<StudioSessionId, PendingItemId, PendingItemContent>(PathsProvider.PendingItemDirectoryPath, PathsProvider.PendingItemNamePath, (PendingItemContent item) => item.id, "PendingItem", logger: logger.GetSubsystemLogger("PendingItems")),
            };

            // append all of the old user-level repos
            IEnumerable<IPathProvider<StudioSessionId>> deprecatedPaths = PathsProvider.GetOldPendingItemDirectoryPathsForUser(user);
            foreach (var path in deprecatedPaths)
            {
                legacyPendingItemRepos.Add(new AsyncFileRepositoryRepository<StudioSessionId, PendingItemId, PendingItemContent>(path, PathsProvider.PendingItemNamePath, (PendingItemContent item) => item.id, "PendingItem", logger: logger.GetSubsystemLogger("PendingItems")));
            }

            // The current store is per user; Add, Update and the list Update write only here.
            pendingItemRepo = new AsyncFileRepositoryRepository<StudioSessionId, PendingItemId, PendingItemContent>(PathsProvider.GetPendingItemDirectoryPathForUser(user), PathsProvider.PendingItemNamePath, (PendingItemContent item) => item.id, "PendingItem", logger: logger.GetSubsystemLogger("PendingItems"));

            // Translations are keyed by their Guid; this assignment replaces the static field
            // shared by all instances.
            pendingIDMap = new AsyncFileRepositoryRepository<StudioSessionId, Guid, PendingIDTranslation>(PathsProvider.PendingIDDirectoryPath, PathsProvider.PendingIDPath, (item) => item.Guid, "Map", logger: logger.GetSubsystemLogger("pendingIDMap"));
            v1PrivilegesRepo = new AsyncJsonDotNetRepository<StudioSessionId, V1SessionPrivileges.V1PermissionData>(PathsProvider.V1PrivilegesPath, logger: logger.GetSubsystemLogger("v1PrivilegesRepo"));
            // Stores the whole permission list for a session as one JSON-backed value.
            v2PrivilegesRepo = new AsyncJsonDotNetRepository<StudioSessionId, List<PermissionDto>>(PathsProvider.V2PrivilegesPath, logger: logger.GetSubsystemLogger("v1PrivilegesRepo"));
        }

        /// <summary>
        /// Concatenates items from each legacy repository in list order, then from the current one,
        /// with no merging; e.g. two legacy items plus three current ones return five.
        /// </summary>
        public async Task<IEnumerable<PendingItemContent>> GetPendingItems()
        {
            var items = new List<PendingItemContent>();

            // get items from legacy repos
            foreach (var repo in legacyPendingItemRepos)
            {
                items.AddRange(await repo.Retrieve(SessionId));
            }

            items.AddRange(await pendingItemRepo.Retrieve(SessionId));

            return items;
        }

        public async Task<IEnumerable<PendingIDTranslation>> GetPendingIDMapping()
        {
            // Materialises the mapping for this session into a list so the result is not tied to
            // the repository enumeration.
            return (await pendingIDMap.Retrieve(SessionId)).ToList();
        }

        public async Task Update(List<PendingItemContent> value)
        {
            try
            {
                // Anything Delete throws is discarded so the write below still runs.
                await pendingItemRepo.Delete(SessionId);
            }
            catch { }
            // Leaves the current repository holding this list for the session; legacy repositories
            // are not touched, so GetPendingItems still returns their items too.
            await pendingItemRepo.Update(SessionId, value);
        }

        public async Task Add(PendingItemContent value)
        {
            // Stored under value.id within this session's set in the current repository.
            await pendingItemRepo.Add(SessionId, value.id, value);
        }

        public async Task Update(PendingItemContent value)
        {
            // Goes through the same Add call as Add, keyed by value.id, and only in the current
            // repository.
            await pendingItemRepo.Add(SessionId, value.id, value);
        }

        public async Task Remove(PendingItemContent value)
        {
            // Removes from every legacy location first, so an item that was read from an older
            // directory is gone from all of them before the current repository is updated.
            foreach (var legacyRepo in legacyPendingItemRepos)
            {
                await legacyRepo.Remove(SessionId, value.id);
            }

            await pendingItemRepo.Remove(SessionId, value.id);
        }

        /// <summary>
        /// Takes the session ID as a parameter instead of using SessionId, so it can clear the
        /// mapping for any session.
        /// </summary>
        public async Task ClearPendingIDMap(StudioSessionId id)
        {
            await pendingIDMap.Delete(id);
        }

        /// <summary>
        /// Each access starts a new Retrieve for this session; the result is not held in memory.
        /// </summary>
        public Task<V1SessionPrivileges.V1PermissionData> V1Privileges => v1PrivilegesRepo.Retrieve(SessionId);

        public Task<List<PermissionDto>> V2Privileges => v2PrivilegesRepo.Retrieve(SessionId);

        /// <summary>
        /// Replaces the stored V1 permission data for this session.
        /// </summary>
        public async Task Update(V1SessionPrivileges.V1PermissionData value)
        {
            await v1PrivilegesRepo.Update(SessionId, value);
        }

        /// <summary>
        /// Replaces the stored V2 permission list for this session as a whole.
        /// </summary>
        public async Task Update(List<PermissionDto> value)
        {
            await v2PrivilegesRepo.Update(SessionId, value);
        }
    }

    /// <summary>
    /// Row type for the attendees table; the nine properties match SessionAttendeeDto field for
    /// field, so adding a column means changing the attributes, FromDto and ToDto together.
    /// </summary>
    public class AttendeeCacheObject
    {
        [DataMember]
        public string DefaultName { get; set; }
        [DataMember]
        public string Email { get;set; }
        [DataMember]
        public int Host { get;set; }
        [DataMember]
        public int RestrictedStatus { get;set; }
        [DataMember]
        public int Self { get;set; }
        [DataMember]
        public string SessionName { get;set; }
        [DataMember]
        public int Status { get;set; }
        [DataMember]
        public string StatusMessage { get;set; }
        /// <summary>
        /// UserID identifies the row, so writing an attendee with an existing UserID targets that
        /// row.
        /// </summary>
        [PrimaryKey]
        public int UserID { get; set; }

        /// <summary>
        /// Copies all nine fields with no conversion, so a DTO survives a round trip through the
        /// cache unchanged.
        /// </summary>
        public static AttendeeCacheObject FromDto(SessionAttendeeDto dto)
        {
            return new AttendeeCacheObject
            {
                UserID = dto.UserID,
                DefaultName = dto.DefaultName,
                Email = dto.Email,
                Host = dto.Host,
                RestrictedStatus = dto.RestrictedStatus,
                Self = dto.Self,
                SessionName = dto.SessionName,
                Status = dto.Status,
                StatusMessage = dto.StatusMessage
            };
        }

        public SessionAttendeeDto ToDto()
        {
            return new SessionAttendeeDto
            {
                UserID = UserID,
                DefaultName = DefaultName,
                Email = Email,
                Host = Host,
                RestrictedStatus = RestrictedStatus,
                Self = Self,
                SessionName = SessionName,
                Status = Status,
                StatusMessage = StatusMessage
            };
        }
    }

    /// <summary>
    /// Row type for the chat history table; its twelve properties mirror ChatDto, so new fields
    /// must be added here and to both converters.
    /// </summary>
    public class ChatCacheObject
    {
        [DataMember]
        public string ChatText { get;set; }
        [DataMember]
        public int DocumentID { get;set; }
        /// <summary>
        /// HistoryID identifies the row, so a chat entry written again with the same HistoryID
        /// targets that row.
        /// </summary>
        [PrimaryKey]
        public int HistoryID { get; set; }
        [DataMember]
        public string IconType { get;set; }
        /// <summary>
        /// Kept as the same string the DTO carries; it is not split into individual markup IDs.
        /// </summary>
        [DataMember]
        public string MarkupIDs { get;set; }
        [DataMember]
        public string PagePosition { get;set; }
        [DataMember]
        public int SequenceID { get;set; }
        [DataMember]
        public string ThreeDPosition { get;set; }
        [DataMember]
        public long TimeStamp { get;set; }
        [DataMember]
        public int Type { get;set; }
        [DataMember]
        public int UserID { get;set; }
        [DataMember]
        public string UserName { get; set; }


        /// <summary>
        /// Copies all twelve fields directly, so ToDto restores exactly what was stored.
        /// </summary>
        public static ChatCacheObject FromDto(ChatDto dto)
        {
            return new ChatCacheObject
            {
                UserID = dto.UserID,
                DocumentID = dto.DocumentID,
                SequenceID = dto.SequenceID,
                Type = dto.Type,
                ChatText = dto.ChatText,
                HistoryID = dto.HistoryID,
                IconType = dto.IconType,
                MarkupIDs = dto.MarkupIDs,
                PagePosition = dto.PagePosition,
                ThreeDPosition = dto.ThreeDPosition,
                TimeStamp = dto.TimeStamp,
                UserName = dto.UserName,
            };
        }

        public ChatDto ToDto()
        {
            return new ChatDto
            {
                UserID = UserID,
                DocumentID = DocumentID,
                SequenceID = SequenceID,
                Type = Type,
                ChatText = ChatText,
                HistoryID = HistoryID,
                IconType = IconType,
                MarkupIDs = MarkupIDs,
                PagePosition = PagePosition,
                ThreeDPosition = ThreeDPosition,
                TimeStamp = TimeStamp,
                UserName = UserName,
            };
        }
    }
}
