using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Sessions;
using Newtonsoft.Json;

namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// What the cache keeps for each user: the user's info, sessions, projects, session
    /// permissions and alerts, one JSON file a user under the cache root
    /// (users/{server host}/{email}.json).
    /// </summary>
    public partial class StudioCache
    {
        private readonly ICacheRootPathProvider rootPathProvider;

        private readonly object usersLock = new object();

        public StudioCache(ICacheRootPathProvider rootPathProvider)
        {
            this.rootPathProvider = rootPathProvider ?? throw new ArgumentNullException(nameof(rootPathProvider));
        }

        /// <summary>
        /// One user's cached data, as it is stored.
        /// </summary>
        [DataContract]
        public class UserCacheObject
        {
            [DataMember] public StudioUserInfo userInfo;
            [DataMember] public List<StudioSessionInfo> sessions = new List<StudioSessionInfo>();
            [DataMember] public List<StudioProjectInfo> projects = new List<StudioProjectInfo>();
            [DataMember] public List<SessionPrivilegesCacheWrapper> permissions = new List<SessionPrivilegesCacheWrapper>();
            [DataMember] public List<AlertDto> alerts = new List<AlertDto>();
        }

        public IEnumerable<StudioSessionInfo> GetSessions(StudioUserId userId)
        {
            return Read(userId).sessions.ToList();
        }

        /// <summary>
        /// Null when the user has no cached session with that id.
        /// </summary>
        public StudioSessionInfo GetSession(StudioUserId userId, StudioSessionId sessionId)
        {
            return Read(userId).sessions.FirstOrDefault(s => s.Id.Equals(sessionId));
        }

        public void SetSessions(StudioUserId userId, IEnumerable<StudioSessionInfo> sessions)
        {
            Update(userId, cache => cache.sessions = sessions.ToList());
        }

        /// <summary>
        /// A session already cached (same id) is replaced; the others are added.
        /// </summary>
        public void AddOrUpdateSessions(StudioUserId userId, IEnumerable<StudioSessionInfo> sessions)
        {
            Update(userId, cache =>
            {
                foreach (var session in sessions)
                {
                    cache.sessions.RemoveAll(s => s.Id.Equals(session.Id));
                    cache.sessions.Add(session);
                }
            });
        }

        public Task SaveUserID(StudioUserInfo info)
        {
            return Task.Run(() => Update(info.Id, cache => cache.userInfo = info));
        }

        /// <summary>
        /// The user info kept for the credentials' email on the info's server.
        /// </summary>
        public Task Save(StudioCredentials credentials, StudioUserInfo info)
        {
            var userId = new StudioUserId(info.Id.Endpoint, credentials.Email);
            return Task.Run(() => Update(userId, cache => cache.userInfo = info));
        }

        /// <summary>
        /// Null when nothing is cached for the session.
        /// </summary>
        public Task<SessionPrivileges> GetCachedPermissions(StudioUserId userId, StudioSessionId sessionId)
        {
            return Task.Run(() => Read(userId).permissions.FirstOrDefault(p => sessionId.Equals(p.Id))?.value);
        }

        public Task SavePermission(StudioUserId userId, StudioSessionId sessionId, SessionPrivileges privileges)
        {
            var wrapper = new SessionPrivilegesCacheWrapper(sessionId, privileges);
            return Task.Run(() => Update(userId, cache =>
            {
                cache.permissions.RemoveAll(p => sessionId.Equals(p.Id));
                cache.permissions.Add(wrapper);
            }));
        }

        public IEnumerable<StudioProjectInfo> GetProjects(StudioUserId userId)
        {
            return Read(userId).projects.ToList();
        }

        public void SetProjects(StudioUserId userId, IEnumerable<StudioProjectInfo> projects)
        {
            Update(userId, cache => cache.projects = projects.ToList());
        }

        public Task<UserCacheObject> GetCacheObject(StudioUserId userId)
        {
            return Task.Run(() => Read(userId));
        }

        public Task Save(StudioUserId userId, IEnumerable<AlertDto> alerts)
        {
            var list = alerts.ToList();
            return Task.Run(() => Update(userId, cache => cache.alerts = list));
        }

        private string GetUserPath(StudioUserId userId)
        {
            return Path.Combine(rootPathProvider.GetBasePath(), "users", userId.Endpoint.Value.Host, userId.Value + ".json");
        }

        /// <summary>
        /// A user with nothing cached (or an unreadable file) reads as an empty cache object.
        /// </summary>
        private UserCacheObject Read(StudioUserId userId)
        {
            lock (usersLock)
            {
                var path = GetUserPath(userId);
                if (!File.Exists(path))
                {
                    return new UserCacheObject();
                }

                try
                {
                    return JsonConvert.DeserializeObject<UserCacheObject>(File.ReadAllText(path)) ?? new UserCacheObject();
                }
                catch (JsonException)
                {
                    return new UserCacheObject();
                }
            }
        }

        private void Update(StudioUserId userId, Action<UserCacheObject> change)
        {
            lock (usersLock)
            {
                var cache = Read(userId);
                change(cache);
                var path = GetUserPath(userId);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, JsonConvert.SerializeObject(cache));
            }
        }
    }
}
