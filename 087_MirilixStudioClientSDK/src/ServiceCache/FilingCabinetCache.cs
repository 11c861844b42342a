/*
 * Puts three repositories behind one SemaphoreSlim so that only one read or write touches them at
 * a time: disciplines keyed by int, sheet versions keyed by string, and checkpoints keyed by
 * target. Writes run on the thread pool through Task.Run and take the lock asynchronously. Reads
 * take it synchronously and block the calling thread. Several reads send raw SQL to the
 * DrawingSheetVersionInfo table, built by concatenation or interpolation. The filingCabinetId
 * arguments are checked for blank but never enter a query or filter, so those methods act on every
 * stored version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Utilities.Common;
using Mirilix.Studio.Services.FilingCabinet;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.ServiceCache
{
    /// <inheritdoc />
    public class FilingCabinetCache : IFilingCabinetCache
    {
        #region Properties

        private IRepositoryAll<int, DrawingDisciplineInfo> ActiveDrawingDisciplineRepository { get; }
        private IRepositoryAll<string, DrawingSheetVersionInfo> DrawingSheetVersionRepository { get; }
        private IRepositoryAll<CheckPointTarget, DrawingCheckpointInfo> CheckpointTable { get; }

        #endregion

        /// <summary>
        /// This one-slot semaphore is shared by every method, so access to all three repositories
        /// is serialised. It is not reentrant, so a method that holds it must not call another
        /// locking method of this class, or it deadlocks.
        /// </summary>
        private SemaphoreSlim _lock = new SemaphoreSlim(1);

        #region Constructors

        /// <summary>
        ///     Constructor to work against a cache repository for Filing cabinet stuff
        /// </summary>
        /// <param name="drawingDisciplineRepository"></param>
        /// <param name="drawingSheetVersionRepository"></param>
        /// <param name="checkpointTable"></param>
        public FilingCabinetCache(
            IRepositoryAll<int, DrawingDisciplineInfo> drawingDisciplineRepository,
            IRepositoryAll<string, DrawingSheetVersionInfo> drawingSheetVersionRepository,
            IRepositoryAll<CheckPointTarget, DrawingCheckpointInfo> checkpointTable)
        {
            // The repositories are supplied by the caller and are not null-checked here, so a null
            // one fails only on first use.
            ActiveDrawingDisciplineRepository = drawingDisciplineRepository;
            DrawingSheetVersionRepository = drawingSheetVersionRepository;
            CheckpointTable = checkpointTable;
        }

        #endregion

        #region Interface Implementations

        /// <inheritdoc />
        public async Task PutOrReplaceSheetVersions(IEnumerable<DrawingSheetVersionInfo> drawingSheetVersions)
        {
            // A null collection is rejected before any work is queued.
            if (drawingSheetVersions == null) throw new ArgumentNullException(nameof(drawingSheetVersions));
            // The repository call runs on a pool thread, so the caller is not blocked while it
            // waits for the lock or for the write.
            await Task.Run(async () =>
            {
                await _lock.WaitAsync();
                try
                {
                    DrawingSheetVersionRepository.CreateOrReplace(drawingSheetVersions);
                }
                finally
                {
                    // Releasing in finally keeps an exception from the repository from leaving the
                    // lock held and blocking every later call.
                    _lock.Release();
                }
            });
        }

        /// <inheritdoc />
        public async Task PutOrReplaceSheetVersion(DrawingSheetVersionInfo drawingSheetVersion)
        {
            // The single item is wrapped in a one-element list to reuse the batch path; a null
            // item is not rejected, because the list itself is non-null.
            await PutOrReplaceSheetVersions(new List<DrawingSheetVersionInfo>() { drawingSheetVersion });
        }

        /// <inheritdoc />
        public DrawingSheetVersionInfo GetSheetVersion(string drawingSheetVersionId)
        {
            if (string.IsNullOrWhiteSpace(drawingSheetVersionId))
                throw new ArgumentNullException(nameof(drawingSheetVersionId));

            // A synchronous Wait blocks the calling thread until any pending write releases the
            // lock.
            _lock.Wait();
            try
            {
                return DrawingSheetVersionRepository.Retrieve(drawingSheetVersionId);
            }
            finally
            {
                _lock.Release();
            }
        }

        /// <inheritdoc />
        public IEnumerable<DrawingSheetVersionInfo> GetSheetVersions(string drawingSheetId)
        {
            if (string.IsNullOrWhiteSpace(drawingSheetId))
                throw new ArgumentNullException(nameof(drawingSheetId));

            _lock.Wait();
            try
            {
                var allSheetVersions = DrawingSheetVersionRepository.RetrieveAll();
                // Every stored version is loaded and filtered in memory by SheetId. ToList builds
                // the result while the lock is still held, so the caller does not enumerate after
                // the lock is released.
                return allSheetVersions.
                    Where((DrawingSheetVersionInfo version) => version.SheetId == drawingSheetId).ToList();
            }
            finally
            {
                _lock.Release();
            }
        }

        /// <summary>
        ///     All the versions stored for the specified filing cabinet
        /// </summary>
        /// <param name="filingCabinetId"></param>
        /// <returns></returns>
        public IEnumerable<DrawingSheetVersionInfo> GetAllSheetVersions(string filingCabinetId)
        {
            if (string.IsNullOrWhiteSpace(filingCabinetId))
                throw new ArgumentNullException(nameof(filingCabinetId));

            _lock.Wait();
            try
            {
                // Returns every stored version whatever filingCabinetId is passed.
                return DrawingSheetVersionRepository.RetrieveAll();
            }
            finally
            {
                _lock.Release();
            }
        }


        /// <summary>
        ///     The latest version of each sheet stored in the db for a filing cabinet
        /// </summary>
        /// <param name="filingCabinetId"></param>
        /// <returns></returns>
        public IEnumerable<DrawingSheetVersionInfo> GetAllLatestSheetVersions(string filingCabinetId)
        {
            if (string.IsNullOrWhiteSpace(filingCabinetId))
                throw new ArgumentNullException(nameof(filingCabinetId));

            _lock.Wait();
            try
            {
                // retrieve all the max versions for each Sheet and store them in a table called a
                // retrieve each DrawingSheetVersionInfo that match the sheetId and PublishVersion
                var queryString =
                    @"select B.* From ( select SheetId, max(PublishVersion) PublishVersion from DrawingSheetVersionInfo group by SheetId ) a inner join DrawingSheetVersionInfo B using (SheetId, PublishVersion);";
                // The subquery keeps one row per SheetId with its highest PublishVersion, and the
                // join brings back the full rows that match that pair. For example, versions 1, 2
                // and 3 of one sheet yield only version 3. Status is not filtered.
                var result = DrawingSheetVersionRepository.Query(queryString);
                return result;
            }
            finally
            {
                _lock.Release();
            }
        }

        /// <inheritdoc />
        public IEnumerable<DrawingSheetVersionInfo> GetLatestVersions(string filingCabinetId, int count)
        {
            if (string.IsNullOrWhiteSpace(filingCabinetId))
                throw new ArgumentNullException(nameof(filingCabinetId));

            _lock.Wait();
            try
            {
                // For each sheet the subquery takes the highest PublishVersion among rows with
                // Status = 1, and the join keeps the rows whose version lies less than count below
                // it. For example, with a maximum of 5 and count 2 it keeps versions 5 and 4,
                // since their differences are 0 and 1. The joined rows are not filtered by status,
                // so a row above that maximum gives a negative difference and is also kept. With
                // count 0, no row at or below the maximum qualifies.
                var queryString =
                    $@"select * from DrawingSheetVersionInfo 
                    inner join 
                    (select SheetId, max(PublishVersion) X from DrawingSheetVersionInfo 
                    where Status = 1 group by SheetId) A 
                    on DrawingSheetVersionInfo.SheetId = A.SheetId 
                    and A.X - DrawingSheetVersionInfo.PublishVersion < {count};";

                var result = DrawingSheetVersionRepository.Query(queryString);
                return result;
            }
            finally
            {
                _lock.Release();
            }
        }

        /// <inheritdoc />
        public IEnumerable<DrawingDisciplineInfo> GetDisciplines()
        {
            _lock.Wait();
            try
            {
                return ActiveDrawingDisciplineRepository.RetrieveAll();
            }
            finally
            {
                _lock.Release();
            }
        }

        /// <inheritdoc />
        public async Task PutOrReplaceDisciplines(IEnumerable<DrawingDisciplineInfo> drawingDisciplines)
        {
            if (drawingDisciplines == null) throw new ArgumentNullException(nameof(drawingDisciplines));

            await Task.Run(async () =>
            {
                await _lock.WaitAsync();
                try
                {
                    ActiveDrawingDisciplineRepository.CreateOrReplace(drawingDisciplines);
                }
                finally
                {
                    _lock.Release();
                }
            });
        }

        /// <inheritdoc />
        public async Task ClearDisciplines()
        {
            await Task.Run(async () =>
            {
                await _lock.WaitAsync();
                try
                {
                    // This runs under the same lock, so a concurrent GetDisciplines sees either
                    // the full set or the emptied one.
                    ActiveDrawingDisciplineRepository.DeleteAll();
                }
                finally
                {
                    _lock.Release();
                }
            });
        }

        /// <inheritdoc />
        public DrawingSheetVersionInfo GetLatestSheetVersionForDrawingNumber(string pDrawingNumber)
        {
            // IsNullOrEmpty is used, so a whitespace-only drawing number is accepted and queried
            // as it is.
            if (string.IsNullOrEmpty(pDrawingNumber)) throw new ArgumentNullException(nameof(pDrawingNumber));

            _lock.Wait();
            try
            {
                // Doubling single quotes keeps the value inside the SQL string literal; for
                // example, A'1 becomes A''1.
                var escapedDrawingNumber = pDrawingNumber.Replace("'", "''");
                // Descending PublishVersion with limit 1 picks the highest version for that
                // drawing number; FirstOrDefault gives null when nothing matches.
                var candidates = DrawingSheetVersionRepository.Query("select * from " + nameof(DrawingSheetVersionInfo) + " where DrawingNumber = '" + escapedDrawingNumber + "'" +
                                                                "order by PublishVersion desc" + " limit 1");
                return candidates.FirstOrDefault();
            }
            finally
            {
                _lock.Release();
            }
        }

        public IEnumerable<DrawingSheetVersionInfo> GetSheetVersionsByStatus(SheetStatus pStatus)
        {
            _lock.Wait();
            try
            {
                // Status is compared with the enum's integer value written as a quoted literal;
                // for example, a status with value 1 produces Status = '1'.
                var sheetVersionList = DrawingSheetVersionRepository.Query(
                    $"select * from " + nameof(DrawingSheetVersionInfo) + " " +
                    $"where {nameof(DrawingSheetVersionInfo.Status)} = '{(int)pStatus}'");

                return sheetVersionList;
            }
            finally
            {
                _lock.Release();
            }
        }

        /// <inheritdoc />
        public DrawingCheckpointInfo GetCheckpoint(CheckPointTarget target)
        {
            _lock.Wait();
            try
            {
                // It takes the same synchronous lock as the other getters, so a pending checkpoint
                // write finishes first.
                return CheckpointTable.Retrieve(target);
            }
            finally
            {
                _lock.Release();
            }
        }

        /// <inheritdoc />
        public async Task PutOrReplaceDrawingCheckpoint(DrawingCheckpointInfo checkpoint)
        {
            if (checkpoint == null) throw new ArgumentNullException(nameof(checkpoint));

            await Task.Run(async () =>
            {
                await _lock.WaitAsync();
                try
                {
                    // The checkpoint's own Target is used as the key, so writing again for the
                    // same target goes to the same key.
                    CheckpointTable.CreateOrReplace(checkpoint.Target, checkpoint);
                }
                finally
                {
                    _lock.Release();
                }
            });
        }

        #endregion
    }
}
