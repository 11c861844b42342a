/*
 * Tracks which project actions a user may take; UpdatePropertiesFrom fills it from a
 * UserPermissions list and the getters read it back. Setters store each flag exactly as given, but
 * getters combine it with FullControl. When FullControl is true every getter reports true, except
 * CreateSessions and DeleteItems, which report false whenever Revu.Application.Reader is true.
 * Because this combining happens on each read, the order in which permissions arrive does not
 * matter, and clearing FullControl brings the individual flags back.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Windows.Tabs.Studio.Projects;

public class ProjectPrivileges
{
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

	public bool FullControl
	{
		get
		{
			return _fullControl;
		}
		set
		{
			_fullControl = value;
		}
	}

	public bool AddItems
	{
		get
		{
			// Example: with _addItems false and FullControl true this returns true; with
			// FullControl false it returns the stored _addItems.
			bool fullControl = FullControl;
			if (!fullControl)
			{
				return _addItems;
			}
			return fullControl;
		}
		set
		{
			_addItems = value;
		}
	}

	public bool CreateSessions
	{
		get
		{
			// The Reader check comes before FullControl, so under Reader this returns false even
			// for a user with full control.
			if (!Revu.Application.Reader)
			{
				bool fullControl = FullControl;
				if (!fullControl)
				{
					return _createSessions;
				}
				return fullControl;
			}
			return false;
		}
		set
		{
			_createSessions = value;
		}
	}

	public bool DeleteItems
	{
		get
		{
			if (!Revu.Application.Reader)
			{
				bool fullControl = FullControl;
				if (!fullControl)
				{
					return _deleteItems;
				}
				return fullControl;
			}
			return false;
		}
		set
		{
			_deleteItems = value;
		}
	}

	public bool Invite
	{
		get
		{
			bool fullControl = FullControl;
			if (!fullControl)
			{
				return _invite;
			}
			return fullControl;
		}
		set
		{
			_invite = value;
		}
	}

	public bool ManageParticipants
	{
		get
		{
			bool fullControl = FullControl;
			if (!fullControl)
			{
				return _manageParticipants;
			}
			return fullControl;
		}
		set
		{
			_manageParticipants = value;
		}
	}

	public bool ManagePermissions
	{
		get
		{
			bool fullControl = FullControl;
			if (!fullControl)
			{
				return _managePermissions;
			}
			return fullControl;
		}
		set
		{
			_managePermissions = value;
		}
	}

	public bool RenameItems
	{
		get
		{
			bool fullControl = FullControl;
			if (!fullControl)
			{
				return _renameItems;
			}
			return fullControl;
		}
		set
		{
			_renameItems = value;
		}
	}

	public bool ReviseFiles
	{
		get
		{
			bool fullControl = FullControl;
			if (!fullControl)
			{
				return _reviseFiles;
			}
			return fullControl;
		}
		set
		{
			_reviseFiles = value;
		}
	}

	public bool UndoCheckouts
	{
		get
		{
			bool fullControl = FullControl;
			if (!fullControl)
			{
				return _undoCheckouts;
			}
			return fullControl;
		}
		set
		{
			_undoCheckouts = value;
		}
	}

	/// <summary>
	/// Walks source.Permissions in order and casts each Type to ProjectPermissionType; neither
	/// source nor its Permissions list may be null. Types outside the ten cases are skipped. A
	/// repeated type keeps its last Allow value, and a type missing from the list keeps whatever
	/// this object held before.
	/// </summary>
	public void UpdatePropertiesFrom(UserPermissions source)
	{
		foreach (Permission permission in source.Permissions)
		{
			switch ((ProjectPermissionType)permission.Type)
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
			}
		}
	}
}
