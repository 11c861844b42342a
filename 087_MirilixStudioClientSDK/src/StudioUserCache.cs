/*
 * A per-user view of a shared StudioCache. The user id given at construction is added to each call
 * that needs it, so callers work only with sessions, projects, permissions and alerts. Some reads
 * return at once and others are awaited, as the underlying cache methods require.
 */
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Sessions;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK
{
    public class StudioUserCache
    {
        private readonly StudioCache _cache;
        private readonly StudioUserId _id;

        public StudioUserCache(StudioUserId id, StudioCache cache)
        {
            _id = id;
            _cache = cache;
        }

        public IEnumerable<StudioSessionInfo> GetSessions()
        {
            return _cache.GetSessions(_id);
        }

        /// <summary>
        /// The parameter id is the session; the user comes from _id.
        /// </summary>
        public StudioSessionInfo GetSession(StudioSessionId id)
        {
            return _cache.GetSession(_id, id);
        }

        public void SetSessions(IEnumerable<StudioSessionInfo> sessions)
        {
            _cache.SetSessions(_id, sessions);
        }

        public void AddOrUpdateSessions(IEnumerable<StudioSessionInfo> sessions)
        {
            _cache.AddOrUpdateSessions(_id, sessions);
        }

        /// <summary>
        /// Does not pass _id; the user identity comes from info alone.
        /// </summary>
        public async Task PutSessionUserID(StudioUserInfo info)
        {
            await _cache.SaveUserID(info);
        }

        public async Task<SessionPrivileges> GetSessionPermissions(StudioSessionId id)
        {
            var permissions = await _cache.GetCachedPermissions(_id, id);
            return permissions;
        }

        public async Task PutSessionPermissions(StudioSessionId id, SessionPrivileges privileges)
        {
            await _cache.SavePermission(_id, id, privileges);
        }

        public IEnumerable<StudioProjectInfo> GetProjects()
        {
            return _cache.GetProjects(_id);
        }

        public void SetProjects(IEnumerable<StudioProjectInfo> projects)
        {
            _cache.SetProjects(_id, projects);
        }

        public async Task<IEnumerable<AlertDto>> GetAlerts()
        {
            // Loads the whole cached object for this user and returns only its alerts field.
            var userCache = await _cache.GetCacheObject(_id);
            return userCache.alerts;
        }

        public async Task PutAlerts(IEnumerable<AlertDto> alerts)
        {
            await _cache.Save(_id, alerts);
        }

        /// <summary>
        /// Does not use _id; the credentials and info identify the user.
        /// </summary>
        public async Task UpdateUserInfo(StudioCredentials credentials, StudioUserInfo info)
        {
            await _cache.Save(credentials, info);
        }
    }
}
