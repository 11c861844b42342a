/*
 * Keeps a local, per-user copy of the project list, with one SQLite-backed repository per user
 * held in a concurrent dictionary. Each repository is created on first use at the path the path
 * provider gives for that user. SetProjects clears the user's table and then writes one
 * ProjectInfoMetadata row per project. GetProjects reads the rows back and rebuilds
 * StudioProjectInfo objects through Translate. Exceptions raised inside either method's try block
 * are logged and not rethrown.
 */
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.DB.Sqlite;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Cache;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Cache.Repositories;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Mirilix.Studio.Client.SDK.Cache
{
    public class ProjectsListCache
    {
        #region Constants

        /// <summary>
        /// Joins session public IDs into one stored column and splits them back on read; for
        /// example, sessions "A" and "B" are stored as "A|B".
        /// </summary>
        private const Char ID_SEPARATOR = '|';

        #endregion

        #region Variables

        /// <summary>
        /// Holds one repository per user. GetOrAdd may run the factory more than once when two
        /// threads first ask for the same user at the same time, but only one result is kept.
        /// </summary>
        protected readonly ConcurrentDictionary<StudioUserId, ProjectsListRepository> _repos;
        protected readonly IPathProvider<StudioUserId> _pathProvider;
        private readonly IStudioLogger _logger;

        #endregion

        #region Constructors

        public ProjectsListCache(
            IPathProvider<StudioUserId> pPathProvider,
            IStudioLogger pLogger)
        {
            _repos = new ConcurrentDictionary<StudioUserId, ProjectsListRepository>();
            _pathProvider = pPathProvider;
            // The logger may be null, so every use of it goes through the null-conditional
            // operator.
            _logger = pLogger?.GetSubsystemLogger("ProjectsListCache");
        }

        #endregion

        #region Public Methods

        internal IEnumerable<StudioProjectInfo> GetProjects(StudioUserId pUserId)
        {
            try
            {
                ProjectsListRepository repo = GetRepository(pUserId);
                // Select is deferred, so Translate runs when the caller enumerates the result,
                // after this try block has returned.
                IEnumerable<StudioProjectInfo> dtos = repo.GetProjectsData().Select(data => Translate(data, pUserId));
                return dtos;
            }
            catch (Exception e)
            {
                _logger?.ErrorException("Unable to retrieve projects from cache", e);
            }

            // Reached only when getting the repository or reading its rows threw.
            return new List<StudioProjectInfo>();
        }

        internal void SetProjects(StudioUserId pUserId, IEnumerable<StudioProjectInfo> pProjects)
        {
            try
            {
                ProjectsListRepository repo = GetRepository(pUserId);
                // Clearing first makes the table hold exactly the given list. A null or empty list
                // leaves the user's cache empty.
                repo.DeleteAll();
                if (pProjects != null && pProjects.Any())
                {
                    repo.CreateOrReplace(pProjects.Select(x => new ProjectInfoMetadata(x)));
                }
            }
            catch (Exception e)
            {
                _logger?.ErrorException("Unable to save projects to cache", e);
            }
        }

        #endregion

        #region Protect Methods

        /// <summary>
        /// Rebuilds the project ID from the user's endpoint, because only the ID value is stored.
        /// An unparseable or missing Guid string becomes null, and CreatedDate ticks become a
        /// DateTime.
        /// </summary>
        private StudioProjectInfo Translate(ProjectInfoMetadata pMeta, StudioUserId pUserId)
        {
            if (pMeta == null)
            {
                return null;
            }

            StudioProjectId projectId = new StudioProjectId(pUserId.Endpoint, pMeta.PublicId);
            Guid? guid = null;

            if (Guid.TryParse(pMeta.Guid, out Guid parsed))
            {
                guid = parsed;
            }

            List<ProjectSessionsResponseDto> sessions = null;
            // A null or empty column leaves sessions null rather than an empty list, and each
            // restored session carries only its PublicID.
            if (!pMeta.ProjectSessions.IsNullOrEmpty())
            {
                string[] splitIds = pMeta.ProjectSessions.Split(ID_SEPARATOR);
                sessions = splitIds.Select(id => new ProjectSessionsResponseDto { PublicID = id }).ToList();
            }
            StudioProjectInfo ret = new StudioProjectInfo(projectId,
                                    pMeta.ProjectName,
                                    pMeta.OwnerEmail,
                                    new DateTime(pMeta.CreatedDate),
                                    guid,
                                    pMeta.ShortGuid,
                                    sessions,
                                    pMeta.AccessControlMode,
                                    "s3",
                                    pMeta.PermissionVersion);
            return ret;
        }

        private ProjectsListRepository GetRepository(StudioUserId pUserId)
        {
            return _repos.GetOrAdd(pUserId, ValueFactory);
        }

        /// <summary>
        /// Runs only for users not yet in the dictionary; the repository's database lives at the
        /// provider's path for that user.
        /// </summary>
        private ProjectsListRepository ValueFactory(StudioUserId pUserId)
        {
            string path = _pathProvider.GetPath(pUserId);
            return new ProjectsListRepository(path, _logger);
        }

        #endregion

        #region Inner Classes

        protected class ProjectsListRepository : DataModelRepo<string, ProjectInfoMetadata>
        {
            #region Constructors

            public ProjectsListRepository(string path, IStudioLogger logger = null)
                : base(path, logger)
            {
            }

            #endregion

            #region Public Methods

            /// <summary>
            /// Every call opens a new connection.
            /// </summary>
            public IEnumerable<ProjectInfoMetadata> GetProjectsData()
            {
                using (SQLiteConnection conn = getConnection())
                {
                    // ToList materializes the rows before the using block disposes the connection.
                    return conn.Table<ProjectInfoMetadata>().ToList();
                }
            }

            #endregion
        }

        protected class ProjectInfoMetadata
        {
            #region Constructors

            public ProjectInfoMetadata()
            {
            }

            /// <summary>
            /// The inverse of Translate: it keeps only the ID value, the creation time as ticks,
            /// the Guid as text and the session PublicIDs. Other session fields are dropped.
            /// </summary>
            public ProjectInfoMetadata(StudioProjectInfo pInfo)
            {
                PublicId = pInfo.Id.Value;
                ProjectName = pInfo.Name;
                OwnerEmail = pInfo.OwnerEmail;
                CreatedDate = pInfo.CreationDate.Ticks;
                Guid = pInfo.Guid?.ToString();
                ShortGuid = pInfo.ShortGuid;
                AccessControlMode = pInfo.AccessControlMode;
                PermissionVersion = pInfo.PermissionVersion;
                if (!pInfo.Sessions.IsNullOrEmpty())
                {
                    ProjectSessions = string.Join(ID_SEPARATOR.ToString(), pInfo.Sessions.Select(dto => dto.PublicID));
                }
            }

            #endregion

            #region Public Properties

            /// <summary>
            /// The project's public ID is the table key, so each row is keyed by one project ID.
            /// </summary>
            [PrimaryKey]
            public string PublicId { get; protected set; }
            [DataMember]
            public string ProjectName { get; protected set; }
            [DataMember]
            public string OwnerEmail { get; protected set; }
            [DataMember]
            public long CreatedDate { get; protected set; }
            [DataMember]
            public string Guid { get; protected set; }
            [DataMember]
            public string ShortGuid { get; protected set; }
            [DataMember]
            public string ProjectSessions { get; protected set; }
            [DataMember]
            public UserAccessControlModeEnum AccessControlMode { get; protected set; }
            [DataMember]
            public int? PermissionVersion { get; protected set; }

            #endregion
        }

        #endregion
    }
}
