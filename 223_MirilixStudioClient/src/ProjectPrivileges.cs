/*
 * Per-project permission flags. UpdatePropertiesFrom walks a permission list and sets the matching
 * flag from each entry's Allow. The XML response overload first converts its input to the SDK form
 * and then runs the same loop. Each getter ORs its stored flag with FullControl, and
 * CreateSessions and DeleteItems also return false whenever the static
 * LegacyStudioContainer.Reader is set.
 */
using System;
using Mirilix.Studio.Client.SDK.Data;

namespace Mirilix.Studio.Client
{
	public class ProjectPrivileges
	{
		private bool m_bAddItems;
		private bool m_bCreateSessions;
		private bool m_bDeleteItems;
		private bool m_bInvite;
		private bool m_bManageParticipants;
		private bool m_bManagePermissions;
		private bool m_bRenameItems;
		private bool m_bReviseFiles;
		private bool m_bUndoCheckouts;
		private bool m_bShareItems;
		private bool m_bManageDrawings;

		public void UpdatePropertiesFrom(UserPermissions source)
		{
			// Entries are applied in list order, and flags that no entry mentions keep their
			// previous value. A later entry of the same type therefore overrides an earlier one,
			// and a type that matches no case is skipped.
			foreach (Permission permission in source.Permissions)
			{
				switch ((ProjectPermissionType)permission.Type)
				{
					case ProjectPermissionType.AddItems:
						this.AddItems = permission.Allow;
						break;
					case ProjectPermissionType.CreateSessions:
						this.CreateSessions = permission.Allow;
						break;
					case ProjectPermissionType.DeleteItems:
						this.DeleteItems = permission.Allow;
						break;
					// FullControl is stored on its own. Because every getter below consults it,
					// Allow true here grants the other flags without touching their fields.
					case ProjectPermissionType.FullControl:
						this.FullControl = permission.Allow;
						break;
					case ProjectPermissionType.Invite:
						this.Invite = permission.Allow;
						break;
					case ProjectPermissionType.ManageParticipants:
						this.ManageParticipants = permission.Allow;
						break;
					case ProjectPermissionType.ManagePermissions:
						this.ManagePermissions = permission.Allow;
						break;
					case ProjectPermissionType.RenameItems:
						this.RenameItems = permission.Allow;
						break;
					case ProjectPermissionType.ReviseFiles:
						this.ReviseFiles = permission.Allow;
						break;
					case ProjectPermissionType.UndoCheckouts:
						this.UndoCheckouts = permission.Allow;
						break;
					case ProjectPermissionType.ShareItems:
						this.ShareItems = permission.Allow;
						break;
					case ProjectPermissionType.ManageDrawings:
						this.ManageDrawings = permission.Allow;
						break;
				}
			}
		}

		/// <summary>
		/// The same update from the server's XML response form of the user's permissions.
		/// </summary>
		public void UpdatePropertiesFrom(Mirilix.Studio.Data.ResponseObjects.UserPermissions source)
		{
			// Email and Name are copied, but the overload called below reads only the Permissions
			// list.
			UserPermissions permissions = new UserPermissions { Email = source.Email, Name = source.Name };
			foreach (Mirilix.Studio.Data.ResponseObjects.Permission permission in source.Permissions)
			{
				permissions.Permissions.Add(new Permission { Type = permission.Type, Allow = permission.Allow });
			}
			UpdatePropertiesFrom(permissions);
		}

		public bool FullControl { get; set; }

		public bool AddItems
		{
			get
			{
				// Setters store only the raw flag. For example, with FullControl true and AddItems
				// set to false, AddItems still reads true.
				return this.FullControl || m_bAddItems;
			}
			set
			{
				m_bAddItems = value;
			}
		}

		public bool CreateSessions
		{
			get
			{
				// Reader overrides everything: with Reader true this returns false even under
				// FullControl. The raw field is kept, so the granted value comes back once Reader
				// is cleared.
				return !LegacyStudioContainer.Reader && (this.FullControl || m_bCreateSessions);
			}
			set
			{
				m_bCreateSessions = value;
			}
		}

		public bool DeleteItems
		{
			get
			{
				return !LegacyStudioContainer.Reader && (this.FullControl || m_bDeleteItems);
			}
			set
			{
				m_bDeleteItems = value;
			}
		}
		
		public bool Invite
		{
			get
			{
				return this.FullControl || m_bInvite;
			}
			set
			{
				m_bInvite = value;
			}
		}

		public bool ManageParticipants
		{
			get
			{
				return this.FullControl || m_bManageParticipants;
			}
			set
			{
				m_bManageParticipants = value;
			}
		}

		public bool ManagePermissions
		{
			get
			{
				return this.FullControl || m_bManagePermissions;
			}
			set
			{
				m_bManagePermissions = value;
			}
		}

		public bool RenameItems
		{
			get
			{
				return this.FullControl || m_bRenameItems;
			}
			set
			{
				m_bRenameItems = value;
			}
		}

		public bool ReviseFiles
		{
			get
			{
				return this.FullControl || m_bReviseFiles;
			}
			set
			{
				m_bReviseFiles = value;
			}
		}

		public bool UndoCheckouts
		{
			get
			{
				return this.FullControl || m_bUndoCheckouts;
			}
			set
			{
				m_bUndoCheckouts = value;
			}
		}

		public bool ShareItems
		{
			get
			{
				return this.FullControl || m_bShareItems;
			}
			set
			{
				m_bShareItems = value;
			}
		}

		public bool ManageDrawings
		{
			get
			{
				return this.FullControl || m_bManageDrawings;
			}
			set
			{
				m_bManageDrawings = value;
			}
		}
	}
}
