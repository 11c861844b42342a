/*
 * Caches one project's markups for one user in a SQLite file, using AServiceCache's update flow.
 * UpdateCore resets the file when its version differs, reads the newest cached checkpoint and
 * pages through the markups service 100 at a time from that checkpoint, upserting markups, links
 * and destinations. Read methods rebuild IMarkup objects from these tables, each inside
 * _databaseFileLock on a fresh connection. The edit and delete methods call the service and, on
 * success, call UpdateCore directly to resync, so no update events fire for them.
 */
using Mirilix.Core.Utilities.DB.Sqlite;
using Mirilix.Studio.Services.IssuesCache;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.Services.Markups.DtoModels;
using Mirilix.Studio.Services.MarkupCache;
using Mirilix.Studio.Services.MarkupCache.DtoConverters;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

using CacheObjects = Mirilix.Studio.Services.MarkupCache.CacheObjects;

namespace Mirilix.Studio.Services.Markups.MarkupCache
{
    using MarkupDtoConverter = Mirilix.Studio.Services.MarkupCache.DtoConverters.MarkupDtoConverter;

    public class MarkupCache : AServiceCache, IMarkupCache
    {
        private readonly IServicesClientFactory _servicesClientFactory;
        private readonly string  _cacheRootPath;
        private readonly string  _studioProjectPublicId;
        private readonly string  _studioProjectId;
        private readonly string  _userId;
        private readonly string  _endpointWithoutHttpPrefix;
        private readonly IStudioLogger  _studioLogger;

        public MarkupCache(
            IServicesClientFactory servicesClientFactory,
            string cacheRootPath,
            string studioProjectPublicId,
            string studioProjectId,
            string userId,
            string endpointWithoutHttpPrefix,
            IStudioLogger studioLogger)
        {
            _servicesClientFactory = servicesClientFactory ?? throw new ArgumentNullException(nameof(servicesClientFactory));
            _cacheRootPath = cacheRootPath ?? throw new ArgumentNullException(nameof(cacheRootPath));
            _studioProjectPublicId = studioProjectPublicId ?? throw new ArgumentNullException(nameof(studioProjectPublicId));
            _studioProjectId = studioProjectId ?? throw new ArgumentNullException(nameof(studioProjectId));
            _userId = userId ?? throw new ArgumentNullException(nameof(userId));
            _endpointWithoutHttpPrefix = endpointWithoutHttpPrefix ?? throw new ArgumentNullException(nameof(endpointWithoutHttpPrefix));
            _studioLogger = studioLogger ?? throw new ArgumentNullException(nameof(studioLogger));

            // Reads the database, so it must run after the fields above are set, because
            // DatabaseFilePath is built from them.
            InitializeLastUpdated();
        }

        #region Public
        /// <summary>
        /// Raising this makes the next update discard existing cache files through
        /// DeleteOldDatabaseVersion.
        /// </summary>
        protected sealed override int DatabaseVersionNumber { get; } = 1;

        /// <summary>
        /// For root R, endpoint E, project P and user U this gives R/E/P/U/Markups, so each
        /// endpoint, project and user gets its own file.
        /// </summary>
        protected override string DatabaseDirectoryPath =>
            Path.Combine(_cacheRootPath, _endpointWithoutHttpPrefix, _studioProjectPublicId, _userId, "Markups");

        protected override string DatabaseFilePath => Path.Combine(DatabaseDirectoryPath, "markups_data.db");

        /// <summary>
        ///    Asynchronously retrieves updated markups and save the results in the current storage.
        /// </summary>
        public override async Task UpdateCore()
        {
            var projectId = _studioProjectId;
            var client = _servicesClientFactory.CreateMarkups(null);
            // Runs before the checkpoint is read, so after a version reset the checkpoint is null
            // and a full fetch follows.
            DeleteOldDatabaseVersion();

            var markupCheckpoint = GetMarkupCheckpoint();
            // Ticks are read as UTC and formatted with the en-US "G" pattern: month/day/year,
            // 12-hour time with seconds and AM/PM, no fraction or zone. A null checkpoint sends
            // null, requesting everything.
            string latestCheckpointDateTimeString = markupCheckpoint != null
                ? new DateTime(markupCheckpoint.Value, DateTimeKind.Utc).ToString("G", new CultureInfo("en-US"))
                : null;

            int offset = 0;
            // Deleted and archived markups are requested too, so a status change overwrites the
            // cached row instead of leaving it active.
            List<string> statuses = new List<string> { "active", "deleted", "archived" };

            List<MarkupDto> markupsDto = (await client.GetMarkupsForProject(projectId, latestCheckpointDateTimeString, null, statuses, null, 100, offset, true).ConfigureAwait(false)
                ).ToList();

            // Each page is saved before the next is requested. With 250 markups the pages are 100
            // at offset 0, 100 at offset 100 and 50 at offset 200, which ends the loop; with
            // exactly 200 a third request at offset 200 returns an empty list, which ends it.
            while (markupsDto.Any())
            {
                SaveMarkupsToDatabase(markupsDto);
                if (markupsDto.Count() < 100)
                {
                    markupsDto.Clear();
                }
                else
                {
                    offset += 100;
                    markupsDto = (await client.GetMarkupsForProject(projectId, latestCheckpointDateTimeString, null, statuses, null, 100, offset, true)).ToList();
                }
            }
        }

        /// <summary>
        /// Uses one connection and unit of work per page, calling Complete once after every markup,
        /// link and destination in it is upserted.
        /// </summary>
        private void SaveMarkupsToDatabase(IEnumerable<MarkupDto> markups)
        {
            lock (_databaseFileLock)
            {
                using (var connection = CreateSQLiteConnection(DatabaseFilePath))
                {
                    var unitOfWork = new MarkupCacheUnitOfWork(connection);
                    foreach (var markupDto in markups)
                    {
                        var markupCacheEntity = MarkupDtoConverter.ToMarkupDto(markupDto);
                        unitOfWork.Markups.InsertOrUpdate(markupCacheEntity);

                        foreach (var link in markupDto.links)
                        {
                            var markupCacheLink = MarkupLinkDtoConverter.ToMarkupLinkDto(link);
                            unitOfWork.MarkupLinks.InsertOrUpdate(markupCacheLink);

                            // Keyed by the converted link's Id, the key GetMarkups uses in
                            // Destinations.GetEntity to reattach it.
                            var markupCacheLinkDestination = DestinationDtoConverter.ToDestinationDto(link.destination, markupCacheLink.Id);
                            unitOfWork.Destinations.InsertOrUpdate(markupCacheLinkDestination);
                        }
                    }
                    unitOfWork.Complete();
                }
            }
        }

        protected override void CommitLastUpdatedTimestamp(DateTimeOffset dateTimeOffset)
        {
            lock (_databaseFileLock)
            {
                using (var connection = CreateSQLiteConnection(DatabaseFilePath))
                {
                    var unitOfWork = new MarkupCacheUnitOfWork(connection);
                    // A single row under the fixed id "last-updated", so each commit overwrites
                    // the previous timestamp.
                    var lastUpdatedDto = new CacheObjects.LastUpdatedDto { Id = "last-updated", TimestampUtcTicks = dateTimeOffset.UtcTicks };
                    unitOfWork.LastUpdated.InsertOrUpdate(lastUpdatedDto);
                    unitOfWork.Complete();
                }
            }
        }

        /// <summary>
        /// Newest checkpoint ticks among cached markups, null when there are none; this is not the
        /// "last-updated" row. Opening with createTables true creates the tables in an empty file.
        /// </summary>
        public long? GetMarkupCheckpoint()
        {
            lock (_databaseFileLock)
            {
                using (var connection = CreateSQLiteConnection(DatabaseFilePath))
                {
                    var unitOfWork = new MarkupCacheUnitOfWork(connection);
                    long? checkpoint = unitOfWork.Markups.GetLatestCheckpointUtcTicks();
                    unitOfWork.Complete();
                    return checkpoint;
                }
            }
        }

        /// <summary>
        /// Loads every markup and filters in memory by sheet version and a strict greater-than on
        /// checkpoint ticks. With checkpoint 500 a markup at exactly 500 is excluded; a null
        /// checkpoint becomes Int64.MinValue, so every row above that passes.
        /// </summary>
        public IReadOnlyList<IMarkup> GetMarkups(string sheetVersionId, long? checkpoint = default(long?))
        {
            lock (_databaseFileLock)
            {
                using (var connection = CreateSQLiteConnection(DatabaseFilePath))
                {
                    var unitOfWork = new MarkupCacheUnitOfWork(connection);

                    var markupDtos = unitOfWork.Markups.GetAll().Where(x => x.SheetVersionId == sheetVersionId && x.CheckpointUtcTicks > (checkpoint ?? Int64.MinValue));
                    var markups = new List<IMarkup>();

                    foreach (var markupDto in markupDtos)
                    {
                        var mutableMarkup = MarkupDtoConverter.ToMarkup(markupDto);

                        string markupId = markupDto.Id;
                        var links = unitOfWork.MarkupLinks.GetByMarkupId(markupId);

                        foreach (var link in links)
                        {
                            var destination = unitOfWork.Destinations.GetEntity(link.Id);
                            // Must be attached before the conversion below, which turns each link
                            // with its destination into an immutable link.
                            link.Destination = destination;
                        }

                        var immutableLinks = links.Select(MarkupLinkDtoConverter.ToMarkupLink).ToList();
                        mutableMarkup.Links = immutableLinks;

                        markups.Add(mutableMarkup);
                    }
                    unitOfWork.Complete();

                    return markups;
                }
            }
        }

        public IReadOnlyList<IMarkup> GetActiveMarkups(string sheetVersionId, long? checkpoint = default(long?))
        {
            // Filters after the full load, so Status must already be mapped to MarkupStatus by the
            // converter.
            return GetMarkups(sheetVersionId, checkpoint).Where(x => x.Status == MarkupStatus.Active).ToList();
        }

        /// <summary>
        /// Returns false and logs on any service exception; unlike the edit methods it does not
        /// refresh the cache afterwards.
        /// </summary>
        public async Task<bool> AddMarkupLink(string pSheetVersionId, MarkupDto pMarkup)
        {
            var client = _servicesClientFactory.CreateMarkups(null);
            bool success = false;
            try
            {
                success = await client.PostMarkupForProject(_studioProjectId, pSheetVersionId, pMarkup).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                _studioLogger.ErrorException($"Failed to create Markup\r\n", e);
            }

            return success;
        }

        public async Task<bool> EditMarkupLinkLocation(string pSheetVersionId, string pMarkupId, List<double> pLinkRect)
        {
            var client = _servicesClientFactory.CreateMarkups(null);
            // pLinkRect needs at least four entries. For example [10, 20, 110, 70] gives width 100
            // and height 50; fewer entries throw here, before the try, so that exception reaches
            // the caller.
            var geo = new GeometryDto
            {
                type = "Rectangle",
                height = pLinkRect[3] - pLinkRect[1],
                width = pLinkRect[2] - pLinkRect[0]
            };

            var jsonPatch = new
            {
                bBox = pLinkRect,
                geometry = geo
            };

            try
            {
                if (await client.PatchMarkupEditForProject(_studioProjectId, pSheetVersionId, pMarkupId, jsonPatch))
                {
                    // Exceptions from this refresh are caught below too, so the method can return
                    // false even though the patch succeeded.
                    await UpdateCore();
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                _studioLogger.ErrorException($"Failed to edit Markup {pMarkupId}\r\n", e);
                return false;
            }
        }

        /// <summary>
        /// Optionally patches the markup's type first, then patches only the first link's
        /// destination. If the type patch succeeds but the markup has no links, the method returns
        /// false with the type already changed.
        /// </summary>
        public async Task<bool> EditMarkupLinkDestination(string pSheetVersionId, IMarkup pMarkup, string pDestination, MarkupType pType, bool pSwitchType)
        {
            var client = _servicesClientFactory.CreateMarkups(null);
            var markupType = pType;

            if (pSwitchType)
            {
                var jsonPatchData = new
                {
                    type = markupType.ToString()
                };

                try
                {
                    if (!await client.PatchMarkupEditForProject(_studioProjectId, pSheetVersionId, pMarkup.Id, jsonPatchData).ConfigureAwait(false))
                    {
                        return false;
                    }
                }
                catch (Exception e)
                {
                    _studioLogger.ErrorException($"Failed to edit Markup {pMarkup.Id}\r\n", e);
                    return false;
                }
            }

            // For a MarkupType outside the three cases below, this empty object is what gets sent.
            object jsonData = new object();

            var link = pMarkup.Links.FirstOrDefault();
            if (link == null)
            {
                return false;
            }
            var linkId = link.Id;

            // Each destination carries only the field its type uses, matching which properties the
            // DTO subclasses leave unignored.
            switch (markupType)
            {
                case MarkupType.SheetLink:
                {
                    var sheetLink = new { sheetNumber = pDestination };
                    jsonData = new
                    {
                        destination = sheetLink,
                        destinationType = "sheet",
                        type = pType.ToString(),
                    };
                    break;
                }
                case MarkupType.WebLink:
                {
                    var weblink = new { url = pDestination };
                    jsonData = new
                    {
                        destination = weblink,
                        destinationType = "url",
                        type = pType.ToString(),
                    };
                    break;
                }
                case MarkupType.DocumentLink:
                {
                    var documentLink = new { path = pDestination };
                    jsonData = new
                    {
                        destination = documentLink,
                        destinationType = "projectDocument",
                        type = pType.ToString(),
                    };
                    break;
                }
            }

            try
            {
                if (await client.PatchLinkEditForProject(_studioProjectId, linkId, jsonData).ConfigureAwait(false))
                {
                    await UpdateCore();
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                _studioLogger.ErrorException($"Failed to edit MarkupLink {linkId}\r\n", e);
                return false;
            }
        }

        /// <summary>
        /// Has no try/catch, so service and refresh exceptions reach the caller, unlike the other
        /// edit methods.
        /// </summary>
        public async Task<bool> DeleteMarkupLink(string pSheetVersionId, string pMarkupId)
        {
            if (await _servicesClientFactory.CreateMarkups(null).DeleteMarkupForProject(_studioProjectId, pSheetVersionId, pMarkupId))
            {
                await UpdateCore();
                return true;
            }
            return false;
        }


        protected override void CreateTables(SQLiteConnection connection)
        {
            // Create the tables if they do not exist
            connection.CreateTable<CacheObjects.MarkupDto>();
            connection.CreateTable<CacheObjects.MarkupLinkDto>();
            connection.CreateTable<CacheObjects.DestinationDto>();
            connection.CreateTable<CacheObjects.LastUpdatedDto>();
        }
        #endregion

        #region Private
        /// <summary>
        /// Derives LastUpdated from the newest markup checkpoint, not from the "last-updated" row.
        /// The file is checked first so constructing the cache does not create it; a missing file
        /// or empty table gives ticks 0, and a failure gives DateTimeOffset.MinValue, which is the
        /// same instant.
        /// </summary>
        private void InitializeLastUpdated()
        {
            long latestCheckpoint = 0;
            try
            {
                var databaseExists = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(DatabaseFilePath, false).FileExists();
                if (databaseExists)
                {
                    var markupCheckpoint = GetMarkupCheckpoint();
                    latestCheckpoint = markupCheckpoint ?? 0;
                }
                // Ticks are taken as UTC by the zero offset.
                LastUpdated = new DateTimeOffset(latestCheckpoint, TimeSpan.Zero);
            }
            catch (Exception e)
            {
                _studioLogger.ErrorException($"Failed to initialize LastUpdated value\r\n", e);
                LastUpdated = DateTimeOffset.MinValue;
            }
        }

        protected override void LogError(string message)
        {
            // Entries are tagged with source "MarkupCache" at Error level.
            _studioLogger?.Log(StudioLogLevels.Error, "MarkupCache", message);
        }
        #endregion
    }
}
