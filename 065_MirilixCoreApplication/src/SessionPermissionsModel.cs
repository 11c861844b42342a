using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Studio.Client.SDK.Sessions.ServerState;
using static Mirilix.Studio.Client.SDK.Sessions.SessionPrivileges;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// Represents the session permissions.
    /// </summary>
    public class SessionPermissionsModel : IPermissionsModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SessionPermissionsModel"  /> class.
        /// </summary>
        /// <param name="pPermissions">The session permissions.</param>
        public SessionPermissionsModel(SessionPermissions pPermissions)
        {
            Permissions = pPermissions;
        }
        /// <summary>
        /// The session permissions.
        /// </summary>
        public SessionPermissions Permissions { get; private set; }

        /// <summary>
        /// Sends the permissions updated message.
        /// </summary>
        public async System.Threading.Tasks.Task SendPermissionsUpdated()
        {
            // Failures from the server call propagate to the awaiting caller.
            await Permissions.SendPermissionsUpdated();
        }

        /// <summary>
        /// Creates the a new group permission.
        /// </summary>
        /// <param name="pGroup">The permission group.</param>
        /// <returns>A list of permissions.</returns>
        public List<IPermissionModel> CreateNewGroupPermission(string pGroup)
        {
            // Only the returned entries are wrapped; callers get a detached list.
            return Permissions.CreateNewGroupPermission(pGroup).Select(p=>(IPermissionModel)new SessionPermissionModel(p)).ToList();
        }

        /// <summary>
        /// Creates the a new user permission.
        /// </summary>
        /// <param name="pGroup">The permission group.</param>
        /// <returns>A list of permissions.</returns>
        public List<IPermissionModel> CreateNewUserPermission(string pGroup)
        {
            return Permissions.CreateNewUserPermission(pGroup).Select(p => (IPermissionModel)new SessionPermissionModel(p)).ToList();
        }

        /// <summary>
        /// Gets the global permissions.
        /// </summary>
        public List<IPermissionModel> GlobalPermissions
        {
            get
            {
                // A new list on each read; inserting into it does not add a global permission.
                return Permissions.GlobalPermissions.Select(p => (IPermissionModel)new SessionPermissionModel(p)).ToList();
            }
        }

        /// <summary>
        /// Gets the group permissions.
        /// </summary>
        public Dictionary<string, List<IPermissionModel>> GroupPermissions
        {
            get
            {
                // Builds a new dictionary with freshly wrapped entries on every read, so adding or
                // removing keys or items here never reaches the session. ToDictionary throws
                // ArgumentException if a key repeats or is null.
                return Permissions.GroupPermissions.Select(k => new KeyValuePair<string, List<IPermissionModel>>(k.Key, k.Value.Select(p => (IPermissionModel)new SessionPermissionModel(p)).ToList()))
                    .ToDictionary(x => x.Key, x => x.Value);
            }
        }

        /// <summary>
        /// Gets the user permissions.
        /// </summary>
        public Dictionary<string, List<IPermissionModel>> UserPermissions
        {
            get
            {
                // Same copy-on-read rule as GroupPermissions: each access allocates new wrappers,
                // so cache the result rather than reading it in a loop.
                return Permissions.UserPermissions.Select(k => new KeyValuePair<string, List<IPermissionModel>>(k.Key, k.Value.Select(p => (IPermissionModel)new SessionPermissionModel(p)).ToList()))
                    .ToDictionary(x => x.Key, x => x.Value);
            }
        }

        /// <summary>
        /// Gets the permission types.
        /// </summary>
        public List<int> Types
        {
            get
            {
                var list = new List<int>();
                // GetValues yields one entry per enum name, ordered by unsigned value, so two
                // names sharing a value add that integer twice.
                foreach(SessionPermissionType item in Enum.GetValues(typeof(SessionPermissionType)))
                {
                    list.Add((int)item);
                }
                return list;
            }
        }
    }
}
