/*
 * Works out what the current user may do in a project. ReadPermissionsFromServer fills
 * FinalUserPermissions, a map from permission type to an allow flag, with the current user's
 * entries from the server. Only if that map grants permission management does it then fetch the
 * full permission data. Ownership, meaning the owner email matches the user id, and the
 * FullControl flag grant every project-level check; each other check reads one flag, and a missing
 * key counts as denied. Folder and file checks fall back to per-item permission levels, and most
 * of them return true whenever the project's permission version is not 2.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.API.Client.Model.ProjectPermissions;
using Mirilix.Studio.API.Model;
using Newtonsoft.Json;

namespace Mirilix.Studio.Client.SDK.Projects
{
    [DataContract]
    [DebuggerDisplay("ProjectPermissions: {" + nameof(Project) + "." + nameof(Project.Id) + "." +
                     nameof(Project.Id.Value) + "}")]
    public class ProjectPermissions
    {
        /// <summary>
        /// Starts with an empty map, so every flag-based check denies until permissions are read;
        /// the attribute makes Json.NET use this constructor.
        /// </summary>
        [JsonConstructor]
        public ProjectPermissions()
        {
            FinalUserPermissions = new Dictionary<RESTProjectPermissionType, bool>();
        }

        /// <summary>
        /// This is not serialized. Until it is set again, IsOwner returns false and both server
        /// calls return without contacting the server.
        /// </summary>
        [IgnoreDataMember]
        public StudioProject Project { get; set; }

        /// <summary>
        /// Stays null unless ReadPermissionsFromServer found that the user may manage permissions.
        /// </summary>
        [IgnoreDataMember]
        public ProjectPermissionDto Data { get; private set; }

        [DataMember]
        public bool DrawingFeatureEnabled { get; set; }

        /// <summary>
        /// Persisted with the object, with true meaning allowed. A type absent from the map is
        /// treated as denied by every check.
        /// </summary>
        [DataMember]
        public Dictionary<RESTProjectPermissionType, bool> FinalUserPermissions { get; set; }

        public async Task ReadPermissionsFromServer()
        {
            // An offline project keeps whatever map it already has.
            if (Project?.Connection == null) return;
            var projectPrivileges = await Project.Connection.GetProjectPrivileges(Project.Info.Id);
            // The single privileges result is wrapped in a list so the user filter applies. The
            // map is replaced outright, so flags the server no longer returns are dropped.
            FinalUserPermissions = PopulateUserProjectPermissions(new List<API.Client.Model.SessionPermissions.UserPermissionDto> { projectPrivileges });

            // This must run after the map is replaced, because CanManagePermissions reads it.
            if (Project?.Connection != null && CanManagePermissions())
                Data = await Project.Connection.GetProjectPermissions(Project.Info.Id);
        }

        public bool IsOwner()
        {
            if (Project == null)
                return false;

            // Without a connection, the owner email is compared with the project's own user id
            // instead. Both comparisons ignore case under the current culture.
            if (Project.Connection == null)
                return string.Equals(Project.Info.OwnerEmail, Project.UserId.Value, System.StringComparison.CurrentCultureIgnoreCase);

            return string.Equals(Project.Info.OwnerEmail, Project.Connection.UserInfo.Id.Value, System.StringComparison.CurrentCultureIgnoreCase);
        }

        private bool ProjectPermissionVersionIsInvalid()
        {
            // True for a missing version or any value other than 2. In that case the folder checks
            // and CanWrite for files return true for every user.
            return Project.Info.PermissionVersion == null || Project.Info.PermissionVersion != 2;
        }

        /// <summary>
        /// Returns an empty map when offline. Only entries whose email matches the connection's
        /// user id, ignoring case, are used; if a type appears twice, the later entry wins because
        /// the indexer overwrites it.
        /// </summary>
        private Dictionary<RESTProjectPermissionType, bool> PopulateUserProjectPermissions(List<API.Client.Model.SessionPermissions.UserPermissionDto> pUserPermissions )
        {
            var userPermissions = new Dictionary<RESTProjectPermissionType, bool>();

            if (Project.Connection == null)
            {
                return userPermissions;
            }

            foreach(var userPermissionsDto in pUserPermissions)
            {
                if (string.Equals(Project.Connection.UserInfo.Id.Value, userPermissionsDto.Email,
                    System.StringComparison.CurrentCultureIgnoreCase))
                {
                    foreach (var permissionDto in userPermissionsDto.Permissions)
                    {
                        // The numeric type is cast straight to the enum, so numbers are not
                        // checked against its named values.
                        var tPermission = (RESTProjectPermissionType)permissionDto.Type;
                        userPermissions[tPermission] = permissionDto.Allow;
                    }
                }
            }

            return userPermissions;
        }

        /// <summary>
        /// Re-sends the project's current name to the server, only for users with full control;
        /// offline it does nothing.
        /// </summary>
        public async Task SendPermissionsUpdated()
        {
            if (Project?.Connection != null && HasFullControl())
            {
                await Project.Connection.UpdateProjectName(Project.Info.Id, Project.Info.Name);
            }
        }

        /// <summary>
        /// Null, or any number outside 0 to 4 such as 7 or -1, falls through to DeleteFolder.
        /// </summary>
        public static RESTProjectFolderPermissionLevel GetPermissionLevel(int? pPermission)
        {
            if (pPermission != null)
            {
                switch ((int)pPermission)
                {
                    case 0:
                        return RESTProjectFolderPermissionLevel.FullControl;
                    case 1:
                        return RESTProjectFolderPermissionLevel.ReadOnly;
                    case 2:
                        return RESTProjectFolderPermissionLevel.Review;
                    case 3:
                        return RESTProjectFolderPermissionLevel.Access;
                    case 4:
                        return RESTProjectFolderPermissionLevel.DeleteFolder;
                }
            }

            return RESTProjectFolderPermissionLevel.DeleteFolder;
        }

        /// <summary>
        /// Every project-level check has the same shape: full control, which includes ownership,
        /// grants it; otherwise the action's single flag must be present and true.
        /// </summary>
        public bool CanAddItem()
        {
            if (HasFullControl())
                return true;

            if (FinalUserPermissions.ContainsKey(RESTProjectPermissionType.CreateItems) && FinalUserPermissions[RESTProjectPermissionType.CreateItems])
                return true;

            return false;
        }

        public bool HasFullControl()
        {
            if (IsOwner())
                return true;

            return FinalUserPermissions.ContainsKey(RESTProjectPermissionType.FullControl) && FinalUserPermissions[RESTProjectPermissionType.FullControl];
        }

        public bool CanReviseFiles()
        {
            if (IsOwner() || HasFullControl())
                return true;

            if (FinalUserPermissions.ContainsKey(RESTProjectPermissionType.ReviseFiles) && FinalUserPermissions[RESTProjectPermissionType.ReviseFiles])
                return true;

            return false;
        }

        public bool CanInvite()
        {
            if (IsOwner() || HasFullControl())
                return true;

            if (FinalUserPermissions.ContainsKey(RESTProjectPermissionType.InviteParticipantsProjectLevel) && FinalUserPermissions[RESTProjectPermissionType.InviteParticipantsProjectLevel])
                return true;

            return false;
        }

        public bool CanManageParticipants()
        {
            if (IsOwner() || HasFullControl())
                return true;

            if (FinalUserPermissions.ContainsKey(RESTProjectPermissionType.ManageParticipantsProjectLevel) && FinalUserPermissions[RESTProjectPermissionType.ManageParticipantsProjectLevel])
                return true;

            return false;
        }

        public bool CanCreateSessions()
        {
            if (IsOwner() || HasFullControl())
                return true;

            if (FinalUserPermissions.ContainsKey(RESTProjectPermissionType.CreateSessionInProject) && FinalUserPermissions[RESTProjectPermissionType.CreateSessionInProject])
                return true;

            return false;
        }

        public bool CanRevokeCheckout()
        {
            if (HasFullControl())
                return true;

            if (FinalUserPermissions.ContainsKey(RESTProjectPermissionType.RevokeCheckouts) && FinalUserPermissions[RESTProjectPermissionType.RevokeCheckouts])
                return true;

            return false;
        }

        public bool CanShareItems()
        {
            if (HasFullControl())
                return true;

            if (FinalUserPermissions.ContainsKey(RESTProjectPermissionType.ShareItems) && FinalUserPermissions[RESTProjectPermissionType.ShareItems])
                return true;

            return false;
        }

        public bool CanManagePermissions()
        {
            if (HasFullControl())
                return true;

            if (FinalUserPermissions.ContainsKey(RESTProjectPermissionType.ManagePermissions) && FinalUserPermissions[RESTProjectPermissionType.ManagePermissions])
                return true;

            return false;
        }

        /// <summary>
        /// There is no separate flag, so only owners and holders of FullControl qualify.
        /// </summary>
        public bool CanManageFolderPermissions()
        {
            return HasFullControl();
        }

        public bool CanRenameItems()
        {
            if (HasFullControl())
                return true;

            if (FinalUserPermissions.ContainsKey(RESTProjectPermissionType.Rename) && FinalUserPermissions[RESTProjectPermissionType.Rename])
                return true;

            return false;
        }

        public bool CanDeleteItems()
        {
            if (HasFullControl())
                return true;

            if (FinalUserPermissions.ContainsKey(RESTProjectPermissionType.DeleteItems) && FinalUserPermissions[RESTProjectPermissionType.DeleteItems])
                return true;

            return false;
        }

        public bool CanUpload(IStudioProjectFolder pFolder)
        {
            if (HasFullControl()) return true;
            if (ProjectPermissionVersionIsInvalid()) return true; // Backwards compatibility

            // Compares the level's underlying enum number with 3, so the result depends on how
            // RESTProjectFolderPermissionLevel numbers its members. FullControl is accepted on the
            // next line whatever its number.
            if ((int)pFolder.Info.Permission >= 3) return true;
            if (pFolder.Info.Permission == RESTProjectFolderPermissionLevel.FullControl) return true; // Backwards compatibility

            return false;
        }

        public bool CanWrite(IStudioProjectFolder pFolder)
        {
            if (HasFullControl()) return true;
            if (ProjectPermissionVersionIsInvalid()) return true; // Backwards compatibility

            if ((int)pFolder.Info.Permission >= 3) return true;
            if (pFolder.Info.Permission == RESTProjectFolderPermissionLevel.FullControl) return true; // Backwards compatibility

            return false;
        }

        public bool CanRename(IStudioProjectFolder pFolder)
        {
            return CanDelete(pFolder); // Both functions go through the same check 
        }

        public bool CanDelete(IStudioProjectFolder pFolder)
        {
            if (HasFullControl()) return true;
            if (ProjectPermissionVersionIsInvalid()) return true; // Backwards compatibility

            // Without project-wide full control, only the DeleteFolder or FullControl level lets
            // the user delete, and therefore rename, the folder.
            if (pFolder.Info.Permission == RESTProjectFolderPermissionLevel.DeleteFolder) return true;
            if (pFolder.Info.Permission == RESTProjectFolderPermissionLevel.FullControl) return true; // Backwards compatibility

            return false;
        }

        // Files
        public bool CanUpload(IStudioProjectFile pFile)
        {
            return CanWrite(pFile);
        }

        public bool CanWrite(IStudioProjectFile pFile)
        {
            if (HasFullControl()) return true;
            if (ProjectPermissionVersionIsInvalid()) return true; // Backwards compatibility

            // The file's nullable level goes through GetPermissionLevel first, so a file with no
            // level counts as DeleteFolder before its number is compared with 3.
            return (int)GetPermissionLevel(pFile.Info.Permission) >= 3;
        }

        public bool CanRename(IStudioProjectFile pFile)
        {
            return CanDelete(pFile); // Both functions go through the same check 
        }

        public bool CanDelete(IStudioProjectFile pFile)
        {
            if (HasFullControl()) return true;

            // Only project full control, or a file level that maps to DeleteFolder (including a
            // missing level), returns true; the permission version is not consulted here.
            return GetPermissionLevel(pFile.Info.Permission) == RESTProjectFolderPermissionLevel.DeleteFolder;
        }
    }
}
