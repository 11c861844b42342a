using Mirilix.Utilities.Collaboration;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Utilities;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    /// <summary>
    /// Represents the user's permission for a specific project.
    /// </summary>
    public class ProjectPrivileges
    {
        /// <summary>
        /// The stored flags keep the server values; the getters below apply FullControl and Reader
        /// overrides on top.
        /// </summary>
        private bool _addItems;
        private bool _createSessions;
        private bool _deleteItems;
        private bool _invite;
        private bool _manageParticipants;
        private bool _managePermissions;
        private bool _renameItems;
        private bool _reviseFiles;
        private bool _undoCheckouts;
        private bool _fullControl;

        /// <summary>
        /// Copies the permission information from a JSON response object into this structure.
        /// </summary>
        /// <param name="source">The source object to copy data from.</param>
        public void UpdatePropertiesFrom(UserPermissions source)
        {
            // When the same type appears more than once the last entry wins. Types absent from the
            // response keep their previous value, so an earlier Allow is not cleared.
            foreach (var permission in source.Permissions)
            {
                // The raw type is cast unchecked; values outside the enum fall to the default case
                // and are ignored.
                ProjectPermissionType type = (ProjectPermissionType)permission.Type;
                switch (type)
                {
                    case ProjectPermissionType.AddItems:
                        AddItems = permission.Allow;
                        break;
                    case ProjectPermissionType.CreateSessions:
                        CreateSessions = permission.Allow;
                        break;
                    case ProjectPermissionType.DeleteItems:
                        DeleteItems = permission.Allow;
                        break;
                    case ProjectPermissionType.FullControl:
                        FullControl = permission.Allow;
                        break;
                    case ProjectPermissionType.Invite:
                        Invite = permission.Allow;
                        break;
                    case ProjectPermissionType.ManageParticipants:
                        ManageParticipants = permission.Allow;
                        break;
                    case ProjectPermissionType.ManagePermissions:
                        ManagePermissions = permission.Allow;
                        break;
                    case ProjectPermissionType.RenameItems:
                        RenameItems = permission.Allow;
                        break;
                    case ProjectPermissionType.ReviseFiles:
                        ReviseFiles = permission.Allow;
                        break;
                    case ProjectPermissionType.UndoCheckouts:
                        UndoCheckouts = permission.Allow;
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// User has full control permission of the project.
        /// </summary>
        public bool FullControl
        {
            get
            {
                // FullControl itself has no override, so it reports exactly what was last set.
                return _fullControl;
            }
            set
            {
                _fullControl = value;
            }
        }

        /// <summary>
        /// User has privilege to add items to the project.
        /// </summary>
        public bool AddItems
        {
            get
            {
                // FullControl forces true, so setting _addItems to false has no visible effect
                // while FullControl is set.
                return (FullControl) ? true : _addItems;
            }
            set
            {
                _addItems = value;
            }
        }

        /// <summary>
        /// User has privilege to create review session of the project.
        /// </summary>
        public bool CreateSessions
        {
            get
            {
                // The Reader check runs first, so in Reader this is always false, even with
                // FullControl.
                return (Revu.Application.Reader) ? false : ((FullControl) ? true : _createSessions);
            }
            set
            {
                _createSessions = value;
            }
        }

        /// <summary>
        /// User has privilege to delete items from the project.
        /// </summary>
        public bool DeleteItems
        {
            get
            {
                // Like CreateSessions, the Reader check runs before FullControl and forces false.
                return (Revu.Application.Reader) ? false : ((FullControl) ? true : _deleteItems);
            }
            set
            {
                _deleteItems = value;
            }
        }

        /// <summary>
        /// User has privilege to invite other participants to the project.
        /// </summary>
        public bool Invite
        {
            get
            {
                return (FullControl) ? true : _invite;
            }
            set
            {
                _invite = value;
            }
        }

        /// <summary>
        /// User has privilege to manage the participants in the project.
        /// </summary>
        public bool ManageParticipants
        {
            get
            {
                return (FullControl) ? true : _manageParticipants;
            }
            set
            {
                _manageParticipants = value;
            }
        }

        /// <summary>
        /// User has privilege to manage the permissions for the project.
        /// </summary>
        public bool ManagePermissions
        {
            get
            {
                return (FullControl) ? true : _managePermissions;
            }
            set
            {
                _managePermissions = value;
            }
        }

        /// <summary>
        /// User has privilege to rename items in the project.
        /// </summary>
        public bool RenameItems
        {
            get
            {
                return (FullControl) ? true : _renameItems;
            }
            set
            {
                _renameItems = value;
            }
        }

        /// <summary>
        /// User has privilege to revise files in the project.
        /// </summary>
        public bool ReviseFiles
        {
            get
            {
                return (FullControl) ? true : _reviseFiles;
            }
            set
            {
                _reviseFiles = value;
            }
        }

        /// <summary>
        /// User has privilege to undo checkouts for files in the project.
        /// </summary>
        public bool UndoCheckouts
        {
            get
            {
                // FullControl forces true; the Reader check is not applied here.
                return (FullControl) ? true : _undoCheckouts;
            }
            set
            {
                _undoCheckouts = value;
            }
        }
    }
}
