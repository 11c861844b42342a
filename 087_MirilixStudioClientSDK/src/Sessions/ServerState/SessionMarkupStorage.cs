using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.DB.Sqlite;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.API.Client.Model.SessionMarkups;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Cache.Repositories;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending.PendingItems;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState
{
    /// <summary>
    /// A class that stores markup blobs for the session client.
    /// </summary>
    public class SessionMarkupStorage
    {
        private readonly Dictionary<StudioSessionDocumentId, DataModelRepo<long, MarkupBlob>> _repos;
        private readonly Func<StudioSessionDocumentId, string> getDbPath;
        private readonly IStudioLogger logger;

        public SessionMarkupStorage(IStudioLogger logger, Func<StudioSessionDocumentId, string> dbPath)
        {
            this.logger = logger.GetSubsystemLogger("MarkupStorage");
            getDbPath = dbPath;
            _repos = new Dictionary<StudioSessionDocumentId, DataModelRepo<long, MarkupBlob>>();
        }

        /// <summary>
        /// Returns the markup repository that is
        /// specific to the requested document.
        /// </summary>
        /// <param name="docID">The doc-specific storage we want.</param>
        private DataModelRepo<long, MarkupBlob> GetRepo(StudioSessionDocumentId docID)
        {
            // The dictionary is guarded by its own lock because callers reach this both before and
            // after taking the per-document lock. One repository is created per document and then
            // reused for the life of this storage.
            lock (_repos)
            {
                if (!_repos.TryGetValue(docID, out DataModelRepo<long, MarkupBlob> repo))
                {
                    repo = new DataModelRepo<long, MarkupBlob>(getDbPath(docID), logger);
                    _repos.Add(docID, repo);
                }

                return repo;
            }
        }

        private readonly StorageLocker<StudioSessionDocumentId> locker = new StorageLocker<StudioSessionDocumentId>();

        /// <summary>
        ///     Checks if a page blob needs to be downloaded or updated
        /// </summary>
        /// <param name="markupInfo">The marks up info.</param>
        internal Task<bool> DownloadRequired(SessionMarkupInfo markupInfo, byte[] blob)
        {
            // The CRC is formatted as eight lowercase hex digits to match the server's form, for
            // example 0x1A2B would become "00001a2b". A different format would make every markup
            // look stale.
            var crc = CRC32.Compute(blob).ToString("x8").ToLowerInvariant();
            // After at least two tries that produced this same local CRC, the blob is kept so that
            // a markup the server keeps serving badly is not downloaded forever. The check needs
            // both the CRC match and the retry count.
            if (crc == markupInfo.id.PreviousTryCRC && markupInfo.id.RetryCount >= 2)
            {
                logger.Error($"Markup {markupInfo.data.MarkupID} with CRC {markupInfo.data.CRC} cannot be downloaded from the server. Using existing markup instead.");
                return Task.FromResult(false);
            }

            return Task.FromResult(crc != markupInfo.data.CRC);
        }

        /// <summary>
        ///     Checks if a page blob needs to be downloaded or updated
        /// </summary>
        /// <param name="markupInfo">The markup info.</param>
        internal async Task<bool> DownloadRequired(SessionMarkupInfo markupInfo)
        {
            // A pending markup that already holds a non-blank blob is local data not yet sent to
            // the server, so there is nothing to download for it.
            if (markupInfo.id.IsPending && !string.IsNullOrWhiteSpace(markupInfo.data.Blob))
            {
                return false;
            }

            var storage = GetRepo(markupInfo.id.document);
            // Reads take the shared lock, so they can run alongside each other but not while a
            // save for the same document holds the write lock.
            var @lock = await locker.GetLock(markupInfo.id.document);
            @lock.EnterReadLock();
            try
            {
                var oldValue = storage.Retrieve(markupInfo.id.value);
                // A markup with no cached row always has to be downloaded.
                if (oldValue == null)
                {
                    return true;
                }
                var bytes = oldValue.Blob;
                var crc = CRC32.Compute(bytes).ToString("x8").ToLowerInvariant();
                if (crc == markupInfo.id.PreviousTryCRC && markupInfo.id.RetryCount >= 2)
                {
                    logger.Error($"Markup {markupInfo.data.MarkupID} with CRC {markupInfo.data.CRC} cannot be downloaded from the server. Using existing markup instead.");
                    return false;
                }

                return crc != markupInfo.data.CRC;
            }
            finally
            {
                @lock.ExitReadLock();
            }
        }

        /// <summary>
        ///     Saves the markup to the sqlite Database
        /// </summary>
        /// <param name="markupID">The markup identifier.</param>
        /// <param name="sessionMarkupDto">The markup blob.</param>
        internal async Task<bool> SaveAsync(SessionMarkupId markupID, SessionMarkupDto sessionMarkupDto)
        {
            if (markupID == null)
            {
                throw new ArgumentNullException("markup");
            }

            if (sessionMarkupDto == null)
            {
                throw new ArgumentNullException("sessionMarkupDto");
            }

            if (sessionMarkupDto.Blob == null)
            {
                throw new ArgumentNullException("sessionMarkupDto.Blob");
            }

            // Throws FormatException on a blob that is not valid base64. This happens before the
            // try block, so it is not logged and does not turn into a false result.
            var data = Convert.FromBase64String(sessionMarkupDto.Blob);
            return await SaveAsync(markupID, data);
        }

        /// <summary>
        ///     Saves the data to the SQLite database
        /// </summary>
        /// <param name="markupID">The markup identifier.</param>
        /// <param name="data">The markup blob.</param>
        internal async Task<bool> SaveAsync(SessionMarkupId markupID, byte[] data)
        {
            // Ids of zero or below are refused here, while the bulk tuple overload only refuses
            // negative ids, so id 0 can still be stored through that path.
            if (markupID.value <= 0)
            {
                throw new ArgumentException("markupID");
            }

            var @lock = await locker.GetLock(markupID.document);
            @lock.EnterWriteLock();
            try
            {
                var storage = GetRepo(markupID.document);
                storage.CreateOrReplace(new MarkupBlob()
                {
                    MarkupId = markupID.value,
                    Blob = data
                });
                return true;
            }
            catch (Exception ex)
            {
                // A failed write is logged and reported as false instead of being thrown, so
                // callers have to check the result.
                logger.ErrorException($"Error saving markup with markupID {markupID.value}", ex);
                return false;
            }

            finally

            {
                @lock.ExitWriteLock();
            }
        }

        /// <summary>
        ///     Saves the data to the SQLite database
        /// </summary>
        /// <param name="pDocument">The p document.</param>
        /// <param name="pData">The p data.</param>
        internal async Task<bool> SaveAsync(StudioSessionDocumentId pDocument, IEnumerable<Tuple<long, byte[]>> pData)
        {
            // Runs the whole sequence once before locking, and the foreach below runs it again, so
            // a lazy sequence has to give the same items both times.
            if (pData.Where(b => b.Item1 < 0).Count() > 0)
            {
                throw new ArgumentException("markupID");
            }

            var @lock = await locker.GetLock(pDocument);
            @lock.EnterWriteLock();
            try
            {
                var items = new List<MarkupBlob>();
                foreach (var d in pData)
                {
                    items.Add(new MarkupBlob()
                    {
                        MarkupId = d.Item1,
                        Blob = d.Item2
                    });
                }
                var storage = GetRepo(pDocument);
                storage.CreateOrReplace(items);
                return true;
            }
            catch (Exception ex)
            {
                logger.ErrorException($"Error saving list of markups", ex);
                return false;
            }
            finally
            {
                @lock.ExitWriteLock();
            }
        }

        /// <summary>
        ///     Gets the cache state.
        /// </summary>
        /// <param name="markupInfo">The markup Info</param>
        public async Task<SessionDocumentStorage.DocumentCacheState> GetCacheState(SessionMarkupInfo markupInfo)
        {
            var requireDownload = await DownloadRequired(markupInfo);
            if (requireDownload)
            {
                return SessionDocumentStorage.DocumentCacheState.DownloadRequired;
            }
            return SessionDocumentStorage.DocumentCacheState.Ready;
        }

        /// <summary>
        ///     Gets the cache state.
        /// </summary>
        /// <param name="markupInfo">The markup Info.</param>
        /// <param name="blob">The blob.</param>
        public async Task<SessionDocumentStorage.DocumentCacheState> GetCacheState(SessionMarkupInfo markupInfo, byte[] blob)
        {
            var requireDownload = await DownloadRequired(markupInfo, blob);
            if (requireDownload)
            {
                return SessionDocumentStorage.DocumentCacheState.DownloadRequired;
            }
            return SessionDocumentStorage.DocumentCacheState.Ready;
        }

        /// <summary>
        ///     Gets the cache state.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="markupInfos">The markup infos.</param>
        public async Task<SessionDocumentStorage.DocumentCacheState> GetCacheState(SessionDocumentInfo info, List<SessionMarkupInfo> markupInfos)
        {
            var cachedMarkups = await GetBlobs(markupInfos);
            // Pending markups are left out of the expected count, and any other shortfall means a
            // non-pending markup has no cached blob yet. A null result from GetBlobs (a read
            // error) also reports DownloadRequired.
            if (cachedMarkups == null || cachedMarkups.Count() != markupInfos.Where(item => !item.id.IsPending).Count())
            {
                return SessionDocumentStorage.DocumentCacheState.DownloadRequired;
            }
            return await GetCacheState(info, cachedMarkups);
        }

        /// <summary>
        ///     Gets the cache state.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="markupInfos">The markup infos.</param>
        private async Task<SessionDocumentStorage.DocumentCacheState> GetCacheState(SessionDocumentInfo info, List<Tuple<SessionMarkupInfo, byte[]>> markupInfos)
        {
            foreach (var info2 in markupInfos)
            {
                // Pending markups are skipped because their local content is not expected to match
                // the server's CRC.
                if (info2.Item1.data is PendingMarkupDto)
                {
                    continue;
                }

                // Uses the blob already read in bulk, so each markup does not open its own read
                // from the database.
                var state = await GetCacheState(info2.Item1, info2.Item2);
                if (state == SessionDocumentStorage.DocumentCacheState.DownloadRequired)
                {
                    return SessionDocumentStorage.DocumentCacheState.DownloadRequired;
                }
            }

            return SessionDocumentStorage.DocumentCacheState.Ready;
        }

        /// <summary>
        ///     Reads the data from the given markup ID.
        /// </summary>
        /// <param name="markupID">The markup identifier.</param>
        public async Task<byte[]> GetBlob(SessionMarkupId markupID)
        {
            var @lock = await locker.GetLock(markupID.document);
            @lock.EnterReadLock();
            try
            {
                var storage = GetRepo(markupID.document);
                var value = storage.Retrieve(markupID.value);
                // Null both when the markup is not cached and when reading fails. The failure case
                // is only visible in the log.
                return value?.Blob;
            }
            catch (Exception ex)
            {
                logger.ErrorException($"Error reading markup data for a markup with ID {markupID.value}", ex);
                return null;
            }

            finally

            {
                @lock.ExitReadLock();
            }
        }

        /// <summary>
        ///     Reads the data of all markups of the given document.
        /// </summary>
        /// <param name="documentId">The document identifier.</param>
        public async Task<List<Tuple<long, byte[]>>> GetBlobs(StudioSessionDocumentId documentId)
        {
            var storage = GetRepo(documentId);
            var @lock = await locker.GetLock(documentId);
            @lock.EnterReadLock();
            try
            {
                var values = storage.RetrieveAll();
                return values.Select(a => new Tuple<long, byte[]>(a.MarkupId, a.Blob)).ToList();
            }
            catch (Exception ex)
            {
                logger.ErrorException($"Error reading markup data", ex);
                // Null on failure, while an empty document gives an empty list.
                return null;
            }

            finally

            {
                @lock.ExitReadLock();
            }
        }

        /// <summary>
        /// Gets data for multiple markups at once from the database
        /// </summary>
        /// <param name="markups"></param>
        /// <returns>Returns any markups that are found. Only returns blobs that are found in the sqlite db. Will not return null for blobs.</returns>
        public async Task<List<Tuple<SessionMarkupInfo, byte[]>>> GetBlobs(List<SessionMarkupInfo> markups)
        {
            if (!markups.Any())
            {
                return new List<Tuple<SessionMarkupInfo, byte[]>>();
            }
            // Only the first markup's document is looked at, so every markup in the list is
            // expected to belong to one document; markups of another document are compared against
            // this document's cache.
            var storage = GetRepo(markups.First().id.document);
            var @lock = await locker.GetLock(markups.First().id.document);
            @lock.EnterReadLock();
            try
            {
                var results = new List<Tuple<SessionMarkupInfo, byte[]>>();
                var values = storage.RetrieveAll();

                values.Sort((a, b) => a.MarkupId.CompareTo(b.MarkupId));
                // Sorts the caller's list in place, so after this call the caller sees its markups
                // ordered by id.
                markups.Sort((a, b) => a.id.value.CompareTo(b.id.value));
                foreach (var markup in markups)
                {
                    // Walks both lists, each sorted by id, as a merge: cached rows with an id
                    // below the current markup's can never match a later markup, so they are
                    // dropped from the front. Example: cached {3,5,9} and markups {5,7,9} give 5
                    // and 9 as hits, while 3 is discarded and 7 finds nothing.
                    while (values.Any() && markup.id.value > values.First().MarkupId)
                    {
                        values.RemoveAt(0);
                    }

                    if (!values.Any())
                    {
                        break;
                    }
                    if (markup.id.value == values.First().MarkupId)
                    {
                        results.Add(new Tuple<SessionMarkupInfo, byte[]>(markup, values.First().Blob));
                    }
                }

                return results;
            }
            catch (Exception ex)
            {
                logger.ErrorException($"Error reading markup data", ex);
                return null;
            }

            finally

            {
                @lock.ExitReadLock();
            }
        }

        /// <summary>
        ///     Saves the specified argument.
        /// </summary>
        /// <param name="docID">The document identifier.</param>
        /// <param name="arg">The argument.</param>
        public async Task<bool> SaveAsync(StudioSessionDocumentId docID, List<SessionMarkupDto> arg)
        {
            // An empty list counts as success without touching the database or creating a
            // repository.
            if (!arg.Any())
            {
                return true;
            }

            var storage = GetRepo(docID);
            var @lock = await locker.GetLock(docID);
            @lock.EnterWriteLock();
            try
            {
                // Unlike the other saves, a failure here, including bad base64, propagates to the
                // caller instead of being logged and returned as false. The write lock is still
                // released in finally.
                storage.CreateOrReplace(arg.Select(a =>
                    new MarkupBlob() { MarkupId = a.MarkupID, Blob = Convert.FromBase64String(a.Blob) }));
            }
            finally
            {
                @lock.ExitWriteLock();
            }

            return true;
        }

        private class MarkupBlob
        {
            /// <summary>
            /// The markup id is the key, so saving an existing id replaces its blob.
            /// </summary>
            [PrimaryKey]
            public long MarkupId { get; set; }
            [System.Runtime.Serialization.DataMember]
            public byte[] Blob { get; set; }
        }
    }
}
