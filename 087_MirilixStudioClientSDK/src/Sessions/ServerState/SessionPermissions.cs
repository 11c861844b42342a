/*
 * Fetches a session's permission settings from the server and exposes them as editable
 * SessionPermission objects, one per SessionPermissionType, for the whole session, for each user
 * and for each group. The constructor starts a refresh at once and keeps its task in
 * InitialRefresh. The refresh fetches only while the connection is SignedInOnline and stores the
 * result in Data, which every getter reads. Each SessionPermission carries a closure that sends
 * one type's new setting to the matching server endpoint, so writes go straight to the server
 * while reads come from the last fetched data.
 */
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.API.Model;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;


namespace Mirilix.Studio.Client.SDK.Sessions.ServerState
{
    using StudioLogger = IStudioLogger;

    /// <summary>
    /// Holds one permission type, its current setting, and the call that changes that setting on
    /// the server.
    /// </summary>
    public class SessionPermission
    {
        public SessionPrivileges.SessionPermissionType Type;
        public SessionPermission(SessionPrivileges.SessionPermissionType type, RESTPermissionSetting allow, Func<RESTPermissionSetting,Task> updateFunc)
        {
            Type = type;
            Allow = allow;
            this.UpdateFunc = updateFunc;
        }

        public RESTPermissionSetting Allow { get; private set; }

        private readonly Func<RESTPermissionSetting, Task> UpdateFunc;
        /// <summary>
        /// Awaits the server call before changing Allow, so if UpdateFunc throws, Allow keeps its
        /// old value.
        /// </summary>
        public async Task Update(RESTPermissionSetting value)
        {
            await UpdateFunc(value);
            this.Allow = value;
        }
    }
    public class SessionPermissions
    {
        /// <summary>
        /// Holds the last fetched permissions; it stays null until a fetch succeeds and is left
        /// unchanged when a later refresh is skipped or fails.
        /// </summary>
        private SessionPermissionDto Data;
        private readonly SessionServerState serverState;
        public Task InitialRefresh;
        public IRefresher Refresher;

        public SessionPermissions(SessionServerState serverState, StudioLogger logger)
        {
            this.serverState = serverState;
            this.Logger = logger;

            // An offline state and any exception from the fetch are both logged, and the lambda
            // then returns normally without touching Data.
            Refresher = new TaskRefresher(async () =>
            {
                this.Logger.Info("Refreshing");
                if (this.serverState.ConnectionState != ConnectionState.SignedInOnline)
                {
                    this.Logger.Error("Tried to fetch session permissions while offline");
                    return;
                }

                try
                {
                    var res = await this.serverState.Connection.GetSessionPermissions(this.Session.Id);
                    Data = res;
                }
                catch (Exception ex)
                {
                    this.Logger.Error($"Refreshing Error: {ex.Message}");
                }
                return;
            });

            // The getters below dereference Data, so they depend on this refresh, or a later one,
            // having completed a successful fetch.
            InitialRefresh = Refresher.Refresh();

        }

        public IStudioLogger Logger { get; set; }

        private StudioSession Session => serverState.Session;

        /// <summary>
        /// Builds a new list on every read, with one entry per enum value; a setting changed
        /// through Update is kept only on that returned object, and later reads show it only after
        /// Data is refreshed.
        /// </summary>
        public List<SessionPermission> GlobalPermissions
        {
            get
            {
                List<SessionPermission> p = new List<SessionPermission>();
                foreach (SessionPrivileges.SessionPermissionType type in Enum.GetValues(typeof(SessionPrivileges.SessionPermissionType)))
                {
                    var localType = type;
                    p.Add(new SessionPermission(type, ReadPermissionSetting(this.Data.Permissions, type), 
                        async b => await this.serverState.Connection.UpdateSessionPermission(this.serverState.Session.Id, new() { Type = (int)localType, Allow = b })));
                }
                return p;
            }
        }

        /// <summary>
        /// Keyed by email, and Dictionary.Add throws ArgumentException if Data lists the same email
        /// twice; a type with no entry reads as Default.
        /// </summary>
        public Dictionary<string, List<SessionPermission>> UserPermissions
        {
            get
            {
                var u = new Dictionary<string, List<SessionPermission>>();
                foreach (var localUser in this.Data.UserPermissions)
                {
                    var p = new List<SessionPermission>();
                    foreach (SessionPrivileges.SessionPermissionType type in Enum.GetValues(typeof(SessionPrivileges.SessionPermissionType)))
                    {
                        var localType = type;
                        p.Add(new SessionPermission(type, ReadPermissionSetting(localUser, type),
                            async b => await this.serverState.Connection.UpdateUserSessionPermission(this.serverState.Session.Id, localUser.Email, new() { Type = (int)localType, Allow = b })));
                    }
                    u.Add(localUser.Email, p);
                }
                return u;
            }
        }

        /// <summary>
        /// Keyed by group name, with the same duplicate-key rule as UserPermissions; a type with no
        /// entry reads as Default.
        /// </summary>
        public Dictionary<string, List<SessionPermission>> GroupPermissions
        {
            get
            {
                var g = new Dictionary<string, List<SessionPermission>>();
                foreach (var localGroup in this.Data.GroupPermissions)
                {
                    var p = new List<SessionPermission>();
                    foreach (SessionPrivileges.SessionPermissionType type in Enum.GetValues(typeof(SessionPrivileges.SessionPermissionType)))
                    {
                        var localType = type;
                        p.Add(new SessionPermission(type, ReadPermissionSetting(localGroup, type),
                                                    async b => await this.serverState.Connection.UpdateGroupSessionPermission(this.serverState.Session.Id, localGroup.Name, new() { Type = (int)localType, Allow = b })));
                    }
                    g.Add(localGroup.Name, p);
                }
                return g;
            }
        }

        /// <summary>
        /// Sends the session's current name back through UpdateSessionName; it does not change any
        /// permission itself.
        /// </summary>
        public async Task SendPermissionsUpdated()
        {
            await this.serverState.Connection.UpdateSessionName(this.serverState.Session.Id, this.serverState.Session.Info.Name);
        }

        /// <summary>
        /// Builds entries for a user that is not yet in Data: every type starts as Default except
        /// FullControl, which starts as Deny; nothing reaches the server until Update is called on
        /// an entry.
        /// </summary>
        public List<SessionPermission> CreateNewUserPermission(string email)
        {
            var p = new List<SessionPermission>();
            foreach (SessionPrivileges.SessionPermissionType type in Enum.GetValues(typeof(SessionPrivileges.SessionPermissionType)))
            {
                var localType = type;
                RESTPermissionSetting setting = RESTPermissionSetting.Default;
                if (localType == SessionPrivileges.SessionPermissionType.FullControl)
                {
                    setting = RESTPermissionSetting.Deny;
                }
                p.Add(new SessionPermission(type, setting,
                                            async b => await this.serverState.Connection.UpdateUserSessionPermission(this.serverState.Session.Id, email, new() { Type = (int)localType, Allow = b })));
            }
            return p;
        }


        /// <summary>
        /// Builds group entries with the same starting values as CreateNewUserPermission, but each
        /// entry's update goes to the group endpoint for groupName.
        /// </summary>
        public List<SessionPermission> CreateNewGroupPermission(string groupName)
        {
            var p = new List<SessionPermission>();
            foreach (SessionPrivileges.SessionPermissionType type in Enum.GetValues(typeof(SessionPrivileges.SessionPermissionType)))
            {
                var localType = type;
                RESTPermissionSetting setting = RESTPermissionSetting.Default;
                if (localType == SessionPrivileges.SessionPermissionType.FullControl)
                {
                    setting = RESTPermissionSetting.Deny;
                }
                p.Add(new SessionPermission(type, setting,
                                            async b => await this.serverState.Connection.UpdateGroupSessionPermission(this.serverState.Session.Id, groupName, new() { Type = (int)localType, Allow = b })));
            }
            return p;
        }

        /// <summary>
        /// A missing entry gives Default, and a present entry gives Allow or Deny from its flag;
        /// for example, an entry with Allow false gives Deny.
        /// </summary>
        static RESTPermissionSetting ReadPermissionSetting(UserPermissionDto user, SessionPrivileges.SessionPermissionType thisType)
        {
            RESTPermissionSetting permission = RESTPermissionSetting.Default;
            var thisPermission = user.Permissions.FirstOrDefault(a => a.Type == (int)thisType);
            if (thisPermission != null)
            {
                permission = thisPermission.Allow ? RESTPermissionSetting.Allow : RESTPermissionSetting.Deny;
            }
            return permission;
        }

        static RESTPermissionSetting ReadPermissionSetting(GroupPermissionDto group, SessionPrivileges.SessionPermissionType thisType)
        {
            RESTPermissionSetting permission = RESTPermissionSetting.Default;
            var thisPermission = group.Permissions.FirstOrDefault(a => a.Type == (int)thisType);
            if (thisPermission != null)
            {
                permission = thisPermission.Allow ? RESTPermissionSetting.Allow : RESTPermissionSetting.Deny;
            }
            return permission;
        }

        /// <summary>
        /// Unlike the user and group overloads, a global type with no entry reads as Deny rather
        /// than Default.
        /// </summary>
        static RESTPermissionSetting ReadPermissionSetting(List<PermissionDto> pPermissions, SessionPrivileges.SessionPermissionType thisType)
        {
            RESTPermissionSetting permission = RESTPermissionSetting.Deny;
            var thisPermission = pPermissions.FirstOrDefault(a => a.Type == (int)thisType);
            if (thisPermission != null)
            {
                permission = thisPermission.Allow ? RESTPermissionSetting.Allow : RESTPermissionSetting.Deny;
            }
            return permission;
        }
    }
}
