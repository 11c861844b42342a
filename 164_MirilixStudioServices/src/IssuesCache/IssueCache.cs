/*
 * Keeps a per-user, per-project SQLite copy of a project's issues, so GetIssues can answer from
 * the file alone. UpdateCore fetches the issues through the issues client and writes each issue
 * row along with its status, priority and assignee rows; GetIssues reads these rows back and joins
 * them into IIssue objects. Every database access holds _databaseFileLock, opens its own
 * connection and ends with IssueCacheUnitOfWork.Complete. Updates run only while the CacheIssues
 * feature flag is on.
 */
using Mirilix.Core.Utilities.DB.Sqlite;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.FeatureFlags.Core;
using Mirilix.Studio.Services.Interfaces;
using Mirilix.Studio.Services.Issues.DtoModels;
using Mirilix.Studio.Services.Issues.IssuesCache.CacheObjects;
using Mirilix.Studio.Services.Issues.IssuesCache.DtoConverters;
using Mirilix.Studio.Services.IssuesCache.CacheObjects;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Mirilix.Studio.Services.IssuesCache
{
    public class IssueCache : AServiceCache, IIssueCache
    {
        private readonly IServicesClientFactory _servicesClientFactory;
        private readonly string _cacheRootPath;
        private readonly string _studioProjectPublicId;
        private readonly string _studioProjectId;
        private readonly string _userId;
        private readonly string _endpointWithoutHttpPrefix;
        private readonly IStudioLogger _studioLogger;

        public IssueCache(IServicesClientFactory servicesClientFactory,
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
        }

        /// <summary>
        /// Nests the endpoint, project public id and user under the root, as in
        /// Root/E/P/U/Issues/issues_data.db, so each user of each project on each endpoint has a
        /// separate file.
        /// </summary>
        protected override string DatabaseDirectoryPath => Path.Combine(_cacheRootPath, _endpointWithoutHttpPrefix, _studioProjectPublicId, _userId, "Issues");
        protected override string DatabaseFilePath => Path.Combine(DatabaseDirectoryPath, "issues_data.db");

        protected override int DatabaseVersionNumber => 2;

        /// <summary>
        /// Writes the timestamp as UTC ticks under the fixed key "last-updated", so every call
        /// targets the same single row.
        /// </summary>
        protected override void CommitLastUpdatedTimestamp(DateTimeOffset dateTimeOffset)
        {
            // Every read and write in this class takes this lock, so this commit can't interleave
            // with SaveIssuesToDatabase or with either GetIssues overload.
            lock (_databaseFileLock)
            {
                using (var connection = CreateSQLiteConnection(DatabaseFilePath, true))
                {
                    var unitOfWork = new IssueCacheUnitOfWork(connection);
                    var lastUpdated = new LastUpdatedCacheObject();
                    lastUpdated.Id = "last-updated";
                    lastUpdated.TimestampUtcTicks = dateTimeOffset.UtcTicks;
                    unitOfWork.LastUpdated.InsertOrUpdate(lastUpdated);
                    unitOfWork.Complete();
                }
            }
        }

        public override async Task Update(UpdateOrigin origin)
        {
            // With the CacheIssues flag off, the base update is skipped and the call completes at
            // once.
            if (FeatureFlagsCollection.Current[FeatureFlagDefinition.CacheIssues])
            {
                await base.Update(origin);
            }
        }

        public override async Task UpdateCore()
        {
            var studioProjectId = _studioProjectId;

            var issuesClient = _servicesClientFactory.CreateIssues(null);
            // Runs before the fetch and the save, so whatever it removes is gone before new rows
            // are written.
            DeleteOldDatabaseVersion();

            // Makes a single call with six null arguments and two true flags; only the Items of
            // that one response are cached.
            var issues = (await issuesClient.
                          GetIssuesForProject(studioProjectId, null, null, null, null, null, null, true, true)).
                          Items.
                          ToList();

            // Saving makes only InsertOrUpdate calls, so this step deletes no rows for issues
            // missing from this response.
            SaveIssuesToDatabase(issues);
        }

        /// <summary>
        /// Creates the five tables, one per cached type, that IssueCacheUnitOfWork's repositories
        /// use.
        /// </summary>
        protected override void CreateTables(SQLiteConnection connection)
        {
            connection.CreateTable<IssueCacheObject>();
            connection.CreateTable<StatusCacheObject>();
            connection.CreateTable<PriorityCacheObject>();
            connection.CreateTable<AssigneeCacheObject>();
            connection.CreateTable<LastUpdatedCacheObject>();
        }

        protected override void LogError(string message)
        {
            _studioLogger?.Log(StudioLogLevels.Error, "MarkupCache", message);
        }

        /// <summary>
        /// Each issue adds four upserts: its own row plus its status, priority and assignee rows.
        /// Issues that share a status or priority rewrite the same keyed row, so with two issues on
        /// status 1, the name, rank and color of the second are what stay stored.
        /// </summary>
        private void SaveIssuesToDatabase(IEnumerable<IssueDto> issues)
        {
            lock (_databaseFileLock)
            {
                using (var connection = CreateSQLiteConnection(DatabaseFilePath, true))
                {
                    var unitOfWork = new IssueCacheUnitOfWork(connection);
                    foreach (var issue in issues)
                    {
                        var issueCacheObject = IssueDtoConverter.ToIssueCacheObject(issue);
                        unitOfWork.Issues.InsertOrUpdate(issueCacheObject);

                        var statusCacheObject = StatusDtoConverter.ToStatusCacheObject(issue.Status);
                        unitOfWork.Statuses.InsertOrUpdate(statusCacheObject);

                        var priorityCacheObject = PriorityDtoConverter.ToPriorityCacheObject(issue.Priority);
                        unitOfWork.Priorities.InsertOrUpdate(priorityCacheObject);

                        // A null Assignee DTO yields null, which is still passed to
                        // InsertOrUpdate.
                        var assigneeCacheObject = AssigneeDtoConverter.ToAssigneeCacheObject(issue.Assignee);
                        unitOfWork.Assignees.InsertOrUpdate(assigneeCacheObject);
                    }
                    unitOfWork.Complete();
                }
            }
        }

        /// <summary>
        /// Reads every issue row once, then does one keyed lookup per issue in each of the status,
        /// priority and assignee tables, so 50 issues cost one GetAll plus 150 lookups.
        /// </summary>
        public IReadOnlyList<IIssue> GetIssues()
        {
            lock (_databaseFileLock)
            {
                using (var connection = CreateSQLiteConnection(DatabaseFilePath, true))
                {
                    var unitOfWork = new IssueCacheUnitOfWork(connection);

                    var issues = unitOfWork.Issues.GetAll();

                    var result = new List<IIssue>();

                    foreach (var issuesCacheObject in issues)
                    {
                        var mutableIssue = IssueDtoConverter.ToIssue(issuesCacheObject);

                        var statusCacheObject = unitOfWork.Statuses.GetEntity(issuesCacheObject.StatusId);
                        mutableIssue.Status = StatusDtoConverter.ToStatus(statusCacheObject);

                        var priorityCacheObject = unitOfWork.Priorities.GetEntity(issuesCacheObject.PriorityId);
                        mutableIssue.Priority = PriorityDtoConverter.ToPriority(priorityCacheObject);

                        // AssignedTo is the assignee key; if no row matches and GetEntity gives
                        // null, the converter returns a null Assignee.
                        var assigneeCacheObject = unitOfWork.Assignees.GetEntity(issuesCacheObject.AssignedTo);
                        mutableIssue.Assignee = AssigneeDtoConverter.ToAssignee(assigneeCacheObject);

                        result.Add(mutableIssue);
                    }

                    unitOfWork.Complete();

                    return result;
                }
            }
        }

        /// <summary>
        /// The issues whose stored sheet ids hold the given id, rebuilt as GetIssues rebuilds them.
        /// </summary>
        public IReadOnlyList<IIssue> GetIssues(string sheetVersionId)
        {
            // Matching ids are collected under the lock, which is released before GetIssues()
            // takes it again and rebuilds every issue; the ids then filter that result.
            HashSet<string> issueIds;
            lock (_databaseFileLock)
            {
                using (var connection = CreateSQLiteConnection(DatabaseFilePath, true))
                {
                    var unitOfWork = new IssueCacheUnitOfWork(connection);
                    // Null or empty SheetIds are skipped before parsing; the rest are parsed as
                    // JSON string lists and matched exactly, so ["s1","s2"] matches "s1" but not
                    // "S1".
                    issueIds = new HashSet<string>(unitOfWork.Issues.GetAll()
                        .Where(x => !string.IsNullOrEmpty(x.SheetIds) && JsonConvert.DeserializeObject<List<string>>(x.SheetIds).Contains(sheetVersionId))
                        .Select(x => x.Id));
                    unitOfWork.Complete();
                }
            }

            // Keeps the order of GetIssues(); if no issue matches, the result is an empty list.
            return GetIssues().Where(x => issueIds.Contains(x.Id)).ToList();
        }
    }
}
