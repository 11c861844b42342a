/*
 * Keeps a per-project SQLite copy of markups and reads them back by sheet version. An update first
 * resets the database file if its stored schema version differs. It then reads the newest cached
 * checkpoint and pages markups changed since then from the markups service, saving each page with
 * its links and destinations. Last, it records a last-updated row and raises Updated. Reads
 * rebuild markups, with their links and destinations, from three tables. One lock object
 * serializes every database access in an instance, and each operation opens its own connection.
 */
namespace Mirilix.Studio.Services.MarkupCache
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;
    using Mirilix.Core.Utilities;
    using Mirilix.Core.Utilities.DB.Sqlite;
    using Mirilix.Core.Utilities.Dependencies;
    using Mirilix.Core.Utilities.IO;
    using Mirilix.Studio.Services.Markups.DtoModels;
    using DtoConverters;

    /// <summary>
    /// A repository of markups for an on-disk database.
    /// </summary>
    public class MarkupCache : IMarkupCache
    {
        /// <summary>
        /// Stored in the file's user_version; a file carrying any other value is deleted and
        /// rebuilt on the next update.
        /// </summary>
        private const int DatabaseVersionNumber = 1;
        private readonly string _studioProjectId;
        private readonly Func<IMarkupsClient> _getMarkupClient;
        private readonly IStudioLogger _studioLogger;
        private readonly string _databaseDirectoryPath;
        private readonly string _databaseFilePath;
        /// <summary>
        /// Held for each open-use-close of a connection; the network calls in UpdateAsync run
        /// outside it, so reads can proceed while pages download.
        /// </summary>
        private readonly object _databaseFileLock = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="MarkupCache"/> class.
        /// </summary>
        /// <param name="getMarkupClient">The function that returns the markup client.</param>
        /// <param name="studioProjectId">The studio project ID.</param>
        /// <param name="studioLogger">The studio logger.</param>
        /// <exception cref="ArgumentNullException">The getMarkupClient, studioProjectId, and/or studioLogger are null.</exception>
        public MarkupCache(Func<IMarkupsClient> getMarkupClient, string studioProjectId, IStudioLogger studioLogger)
        {
            // All three dependencies are required; the client function is called again for each
            // page request rather than once.
            _getMarkupClient = getMarkupClient ?? throw new ArgumentNullException(nameof(getMarkupClient));
            _studioProjectId = studioProjectId ?? throw new ArgumentNullException(nameof(studioProjectId));
            _studioLogger = studioLogger ?? throw new ArgumentNullException(nameof(studioLogger));

            var directoryResource = UtilitiesFactory.Worker.CreateDirectorySourceFactory().Create(BBFolders.frmpath);
            // The project ID is part of the folder path, so each project gets its own database
            // file.
            _databaseDirectoryPath = $"{directoryResource}/cache/markups/{studioProjectId}/";
            _databaseFilePath = _databaseDirectoryPath + "database.db";
        }

        /// <inheritdoc/>
        public event EventHandler Updated;

        /// <inheritdoc/>
        public DateTimeOffset LastUpdated { get; set; }

        /// <inheritdoc/>
        public void Update()
        {
            // Blocks the caller until the update finishes; running it on the thread pool keeps the
            // awaits inside from resuming on a synchronization context that Wait is holding.
            Task.Run(async () =>
            {
                await UpdateAsync();
            })
            .Wait();
        }

        /// <inheritdoc/>
        public async Task UpdateAsync()
        {
            try
            {
                var projectId = _studioProjectId;

                CreateDirectory(_databaseDirectoryPath);

                // Must run before any connection creates tables, because it may delete the file
                // and start it over at the current version.
                DeleteOldDatabaseVersion();

                List<MarkupDto> markups;
                string updatedSinceString;

                lock (_databaseFileLock)
                {
                    using (var connection = CreateSQLiteConnection())
                    {
                        var unitOfWork = new MarkupCacheUnitOfWork(connection);
                        var latestCheckpointUtcTicks = unitOfWork.Markups.GetLatestCheckpointUtcTicks();
                        // The newest checkpoint among cached markups becomes the updatedSince
                        // filter, formatted with the en-US general pattern; with no cached
                        // checkpoint it is null and the whole project is requested.
                        updatedSinceString = latestCheckpointUtcTicks.HasValue ? new DateTime(latestCheckpointUtcTicks.Value, DateTimeKind.Utc).ToString("G", new CultureInfo("en-US")) : null;
                        unitOfWork.Complete();
                    }
                }

                // Page n starts at offset 100 × n. With 250 changed markups the requests return
                // 100, 100 and 50 items at offsets 0, 100 and 200, and the short third page ends
                // the loop.
                var markupsPerRequest = 100;
                var requestNumber = 0;
                var statusFilter = new List<string> { "active", "deleted", "archived" };

                markups = (await _getMarkupClient().GetMarkupsForProject(projectId, updatedSinceString, statusFilter: statusFilter, offset: (markupsPerRequest * requestNumber))).ToList();

                // An empty page also ends the loop, which covers totals that are an exact multiple
                // of 100: with 200, the third request returns nothing.
                while (markups.Any())
                {
                    // Each page is committed as it arrives, so pages saved before a failed request
                    // stay in the database.
                    SaveMarkupsToDatabase(markups);

                    if (markups.Count() < markupsPerRequest)
                    {
                        markups.Clear();
                    }
                    else
                    {
                        requestNumber++;
                        markups = (await _getMarkupClient().GetMarkupsForProject(projectId, updatedSinceString, statusFilter: statusFilter, offset: (markupsPerRequest * requestNumber))).ToList();
                    }
                }

                // Reached only when every page was downloaded and saved without an exception.
                OnUpdated();
            }
            catch (Exception exception)
            {
                // Any failure is logged by its message only; the method returns normally,
                // LastUpdated is left unchanged and Updated is not raised.
                _studioLogger?.Log(StudioLogLevels.Error, nameof(MarkupCache), exception.Message);
            }
        }

        private void SaveMarkupsToDatabase(IEnumerable<MarkupDto> markups)
        {
            lock (_databaseFileLock)
            {
                using (var connection = CreateSQLiteConnection())
                {
                    var unitOfWork = new MarkupCacheUnitOfWork(connection);

                    foreach (var markup in markups)
                    {
                        // Converts the service markup into a cache row; it, its links and their
                        // destinations are only queued in the repositories until Complete.
                        var markupDto = MarkupDtoConverter.ToMarkupDto(markup);
                        unitOfWork.Markups.InsertOrUpdate(markupDto);

                        foreach (var markupLink in markup.Links)
                        {
                            var markupLinkDto = MarkupLinkDtoConverter.ToMarkupLinkDto(markupLink);
                            unitOfWork.MarkupLinks.InsertOrUpdate(markupLinkDto);

                            // The destination row is keyed by its link's ID, which is how
                            // GetMarkups finds it again through Destinations.GetEntity.
                            var destinationDto = DestinationDtoConverter.ToDestinationDto(markupLink.Destination, markupLinkDto.Id);
                            unitOfWork.Destinations.InsertOrUpdate(destinationDto);
                        }
                    }

                    unitOfWork.Complete();
                }
            }
        }

        private void DeleteOldDatabaseVersion()
        {
            lock (_databaseFileLock)
            {
                int databaseVersionNumber;
                // Opened without creating tables, so checking an outdated file does not first add
                // tables to it.
                using (var connection = CreateSQLiteConnection(createTables: false))
                {
                    databaseVersionNumber = GetDbVersionNumber(connection);
                }
                // SQLite reports a user_version of 0 when none was ever set, so a file without a
                // version stamp is also deleted.
                if (DatabaseVersionNumber != databaseVersionNumber)
                {
                    DeleteFile(_databaseFilePath);
                }

                // A second connection stamps the current version, on the recreated file when the
                // old one was deleted.
                using (var connection = CreateSQLiteConnection(createTables: false))
                {
                    SetDbVersionNumber(connection, DatabaseVersionNumber);
                }
            }
        }

        private void OnUpdated()
        {
            var now = DateTimeOffset.UtcNow;
            // The timestamp is stored before the property changes and the event fires, so
            // listeners react after it is written.
            updateLastUpdatedTimestamp(now);
            LastUpdated = now;
            Updated?.Invoke(this, null);
        }

        private void updateLastUpdatedTimestamp(DateTimeOffset dateTimeOffset)
        {
            lock (_databaseFileLock)
            {
                using (var connection = CreateSQLiteConnection())
                {
                    var unitOfWork = new MarkupCacheUnitOfWork(connection);
                    // The fixed ID makes insert-or-update keep a single last-updated row that each
                    // update overwrites.
                    var lastUpdatedDto = new Dtos.LastUpdatedDto()
                    {
                        Id = "last-updated",
                        TimestampUtcTicks = dateTimeOffset.UtcTicks,
                    };
                    unitOfWork.LastUpdated.InsertOrUpdate(lastUpdatedDto);
                    unitOfWork.Complete();
                }
            }
        }

        #region -       SELECT                      -

        /// <inheritdoc/>
        public IReadOnlyList<IMarkup> GetMarkups(string sheetVersionId)
        {
            lock (_databaseFileLock)
            {
                using (var connection = CreateSQLiteConnection())
                {
                    var unitOfWork = new MarkupCacheUnitOfWork(connection);
                    // GetAll loads every markup row and the sheet filter runs in memory, so the
                    // cost grows with the whole project's cache.
                    var matchingMarkupDtos = unitOfWork.Markups.GetAll().Where(
                        x => x.SheetVersionId == sheetVersionId);
                    var markupsList = new List<IMarkup>();
                    foreach (var matchingMarkupDto in matchingMarkupDtos)
                    {
                        MutableMarkup markup = MarkupDtoConverter.ToMarkup(matchingMarkupDto);

                        var markupId = matchingMarkupDto.Id;

                        // For each link, the destination stored under the link's ID is attached
                        // before conversion; GetEntity yields the default value when no such row
                        // exists.
                        var markupLinkDtos = unitOfWork.MarkupLinks.GetByMarkupId(markupId);
                        foreach (var markupLinkDto in markupLinkDtos)
                        {
                            var destinationDto = unitOfWork.Destinations.GetEntity(markupLinkDto.Id);
                            markupLinkDto.Destination = destinationDto;
                        }

                        var markupLinks = markupLinkDtos.Select(
                            x => MarkupLinkDtoConverter.ToMarkupLink(x)).ToList();
                        markup.Links = markupLinks;

                        markupsList.Add(markup);
                    }

                    unitOfWork.Complete();
                    return markupsList;
                }
            }
        }

        /// <inheritdoc/>
        public IReadOnlyList<IMarkup> GetActiveMarkups(string sheetVersionId)
        {
            // Filters only after the full list for the sheet is built, so links and destinations
            // are also loaded for inactive markups.
            var markupsList = GetMarkups(sheetVersionId).Where(x => x.Status == MarkupStatus.Active).ToList();
            return markupsList;
        }

        /// <inheritdoc/>
        private int GetDbVersionNumber(SQLiteConnection connection)
        {
            return connection.ExecuteScalar<int>("pragma user_version");
        }

        /// <inheritdoc/>
        private void SetDbVersionNumber(SQLiteConnection connection, int version)
        {
            var query = string.Format("pragma user_version = {0};", version);
            connection.Execute(query);
        }

        #endregion

        #region -       Utilities Functions         -

        /// <inheritdoc/>
        private void CreateDirectory(string directoryPath)
        {
            var directory = UtilitiesFactory.Worker.CreateDirectorySourceFactory().Create(directoryPath);
            directory.CreateDirectory();
        }

        /// <inheritdoc/>
        private void DeleteFile(string filePath)
        {
            var sourceFactory = UtilitiesFactory.Worker.CreateFileSourceFactory();
            var file = sourceFactory.Create(filePath);
            file.DeleteFile();
        }

        /// <inheritdoc/>
        private SQLiteConnection CreateSQLiteConnection(bool createTables = true)
        {
            // Each call opens a new connection; callers dispose it and hold the lock while it is
            // open.
            var connection = new SQLiteConnection(_databaseFilePath);

            if (createTables)
            {
                CreateTables(connection);
            }

            return connection;
        }

        /// <summary>
        /// Runs on every connection except the version check, so these calls repeat against tables
        /// that already exist.
        /// </summary>
        private void CreateTables(SQLiteConnection connection)
        {
            connection.CreateTable<Dtos.MarkupDto>();
            connection.CreateTable<Dtos.MarkupLinkDto>();
            connection.CreateTable<Dtos.DestinationDto>();
            connection.CreateTable<Dtos.LastUpdatedDto>();
        }

        #endregion
    }
}
