/*
 * Keeps a local cache of session list entries for each user, with each user's rows held in a
 * separate database repository at a path from the path provider. Repositories are created on first
 * use and then reused from a concurrent dictionary. Writes turn StudioSessionInfo objects into
 * SessionInfoMetadata rows, and reads turn rows back through Translate, which fills defaults for
 * columns that may be unset. Each entry point catches and logs exceptions, so a cache failure
 * gives null, an empty list or no change instead of throwing.
 */
using Mirilix.Core.Utilities.DB.Sqlite;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.Client.SDK.Cache;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Cache;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Cache.Repositories;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Mirilix.Studio.Client.SDK.Cache
{
    public class SessionsListCache
    {
        /// <summary>
        /// Holds one repository per user, created lazily by GetRepository; nothing in this class
        /// removes entries.
        /// </summary>
        protected readonly ConcurrentDictionary<StudioUserId, SessionsListRepository> _repos;
        protected readonly IPathProvider<StudioUserId> _pathProvider;
        private readonly IStudioLogger _logger;

        public SessionsListCache(IPathProvider<StudioUserId> pPathProvider, IStudioLogger pLogger)
        {
            _repos = new ConcurrentDictionary<StudioUserId, SessionsListRepository>();
            _pathProvider = pPathProvider;
            // pLogger must not be null, because GetSubsystemLogger is called on it directly.
            _logger = pLogger.GetSubsystemLogger("SessionsListCache");
        }

        internal StudioSessionInfo GetSession(StudioUserId pUserId, StudioSessionId pId)
        {
            try
            {
                var repo = GetRepository(pUserId);
                // Scans the user's rows for a matching PublicId; no match gives null, which
                // Translate passes straight through.
                var metaData = repo.Where(x => x.PublicId == pId.Value).FirstOrDefault();
                return Translate(metaData, pUserId);
            }
            catch (Exception e)
            {
                _logger?.ErrorException("Unable to retrieve a session from cache", e);
            }

            return null;
        }


        internal IEnumerable<StudioSessionInfo> GetSessions(StudioUserId pUserId)
        {
            try
            {
                var repo = GetRepository(pUserId);
                var metaData = repo.GetSessionsData();
                // Select is lazy, so Translate runs only when the caller enumerates, after this
                // try block has returned; errors thrown then are not caught or logged here.
                var dataModels = metaData.Select(md => Translate(md, pUserId));
                return dataModels;
            }
            catch (Exception e)
            {
                _logger?.ErrorException("Unable to retrieve sessions from cache", e);
            }

            return new List<StudioSessionInfo>();
        }

        internal void AddOrUpdateSessions(StudioUserId pUserId, IEnumerable<StudioSessionInfo> pSessions)
        {
            try
            {
                var repo = GetRepository(pUserId);
                // Null or empty input leaves the cache unchanged, and rows whose ids are not in
                // the input are kept.
                if (pSessions != null && pSessions.Any())
                {
                    repo.CreateOrReplace(pSessions.Select(info => new SessionInfoMetadata(info)));
                }
            }
            catch (Exception e)
            {
                _logger?.ErrorException("Unable to add or update sessions in cache", e);
            }
        }

        internal void SetSessions(StudioUserId pUserId, IEnumerable<StudioSessionInfo> pSessions)
        {
            try
            {
                var repo = GetRepository(pUserId);
                // Clears the user's rows first so the cache ends up holding only the given list;
                // null or empty input leaves it empty.
                repo.DeleteAll();
                if (pSessions != null && pSessions.Any())
                {
                    repo.CreateOrReplace(pSessions.Select(info => new SessionInfoMetadata(info)));
                }
            }
            catch (Exception e)
            {
                _logger?.ErrorException("Unable to save session to cache", e);
            }
        }

        private SessionsListRepository GetRepository(StudioUserId pUserId)
        {
            // Under concurrent first access for the same user, GetOrAdd may call ValueFactory more
            // than once, but only one repository is stored and returned to every caller.
            return _repos.GetOrAdd(pUserId, ValueFactory);
        }

        private SessionsListRepository ValueFactory(StudioUserId pUserId)
        {
            var dbPath = _pathProvider.GetPath(pUserId);
            return new SessionsListRepository(dbPath, _logger);
        }

        private StudioSessionInfo Translate(SessionInfoMetadata pMeta, StudioUserId pUserId)
        {
            // Null metadata, meaning no matching row, maps to null, which GetSession returns as
            // not found.
            if (pMeta == null)
            {
                return null;
            }

            // Rows store only PublicId, so the endpoint part of the session id is taken from the
            // user id.
            var sID = new StudioSessionId(pUserId.Endpoint, pMeta.PublicId);
            // IsRestricted and NotificationsEnabled fall back to true when null. A null IsOwner is
            // worked out by comparing OwnerEmail with the user id's Value, ignoring case. Dates
            // come back from ticks with DateTimeKind.Unspecified, and a null SessionEndDate stays
            // null.
            var session = new StudioSessionInfo
            (
                sID,
                pMeta.SessionName,
                pMeta.IsRestricted ?? true,
                pMeta.NotificationsEnabled ?? true,
                pMeta.Status,
                pMeta.IsOwner ?? string.Equals(pMeta.OwnerEmail, pUserId.Value, StringComparison.OrdinalIgnoreCase),
                new DateTime(pMeta.LastConnected),
                new DateTime(pMeta.LastActivity),
                new DateTime(pMeta.ArchivalDate),
                pMeta.SessionEndDate == null ? (DateTime?)null : new DateTime(pMeta.SessionEndDate.Value),
                pMeta.Version,
                pMeta.AttendeeName);

            return session;
        }

        /// <summary>
        /// Keyed by string, matching the PublicId primary key of SessionInfoMetadata.
        /// </summary>
        protected class SessionsListRepository : DataModelRepo<string, SessionInfoMetadata>
        {
            public SessionsListRepository(string path, IStudioLogger logger = null)
                : base(path, logger)
            {
            }

            public IEnumerable<SessionInfoMetadata> GetSessionsData()
            {
                // ToList reads the rows inside the using block because the connection is disposed
                // when the block ends; a deferred query would run after that.
                using (var conn = getConnection())
                {
                    return conn.Table<SessionInfoMetadata>().ToList();
                }
            }
        }

        /// <summary>
        /// Holds one row per session, with dates kept as DateTime ticks and Status kept as the
        /// enum's integer value.
        /// </summary>
        protected class SessionInfoMetadata
        {
            /// <summary>
            /// The parameterless constructor lets the database layer create instances when it reads
            /// rows back.
            /// </summary>
            public SessionInfoMetadata()
            {
            }

            /// <summary>
            /// OwnerEmail and CreatedDate are not set here, so rows written by this cache keep null
            /// and 0 for them.
            /// </summary>
            public SessionInfoMetadata(StudioSessionInfo pInfo)
            {
                PublicId = pInfo.Id.Value;
                SessionName = pInfo.Name;
                IsRestricted = pInfo.Restricted;
                NotificationsEnabled = pInfo.NotificationsEnabled;
                Status = (int)pInfo.Status;
                IsOwner = pInfo.Owner;
                LastConnected = pInfo.LastConnected.Ticks;
                LastActivity = pInfo.LastActivity.Ticks;
                ArchivalDate = pInfo.ArchivalDate.Ticks;
                // A null SessionEndDate is stored as a null column, not as 0 ticks.
                SessionEndDate = pInfo.SessionEndDate?.Ticks;
                AttendeeName = pInfo.AttendeeName;
                Version = pInfo.Version;
            }

            [PrimaryKey]
            public string PublicId
            {
                get;
                protected set;
            }

            [DataMember]
            public string SessionName
            {
                get;
                protected set;
            }

            [DataMember]
            public bool? IsRestricted
            {
                get;
                protected set;
            }

            [DataMember]
            public bool? NotificationsEnabled
            {
                get;
                protected set;
            }

            [DataMember]
            public int Status
            {
                get;
                protected set;
            }

            [DataMember]
            public bool? IsOwner
            {
                get;
                protected set;
            }

            [DataMember]
            public string OwnerEmail
            {
                get;
                protected set;
            }

            [DataMember]
            public long CreatedDate
            {
                get;
                protected set;
            }

            [DataMember]
            public long LastConnected { get; protected set; }

            [DataMember]
            public long LastActivity
            {
                get;
                protected set;
            }

            [DataMember]
            public long ArchivalDate
            {
                get;
                protected set;
            }

            [DataMember]
            public long? SessionEndDate
            {
                get;
                protected set;
            }

            [DataMember]
            public string AttendeeName
            {
                get;
                protected set;
            }

            [DataMember]
            public int Version
            {
                get;
                protected set;
            }
        }
    }
}
