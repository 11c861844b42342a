/*
 * Holds one PermissionSetting per project permission type and exposes each one as a browsable
 * property. A WinForms PropertyGrid can then show and edit them, with names and descriptions keyed
 * by ProjectPermissionType. The constructor puts every property at PermissionSetting.Default,
 * which matches each DefaultValue attribute, so a fresh object shows no property as changed.
 * Update turns a permission type plus a yes/no flag into a value on the matching property. Callers
 * fill the object through Update or the setters and read it back through the getters.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Client.DataTransferObjects;
using PermissionSetting = Mirilix.Studio.Client.PermissionSetting;
using ProjectPermissionType = Mirilix.Studio.Client.SDK.Data.ProjectPermissionType;
using Mirilix.Windows;

namespace Mirilix.Windows.Tabs.Studio.DataTransferObjects;

public class ProjectPermissionsDTO
{
	/// <summary>
	/// Until the constructor runs, each of these backing fields holds the enum's zero value, which
	/// need not be Default.
	/// </summary>
	private PermissionSetting _addItems;

	private PermissionSetting _deleteItems;

	private PermissionSetting _renameItems;

	private PermissionSetting _reviseFiles;

	private PermissionSetting _invite;

	private PermissionSetting _manageParticipants;

	private PermissionSetting _managePermissions;

	private PermissionSetting _createSessions;

	private PermissionSetting _undoCheckouts;

	private PermissionSetting _fullControl;

	/// <summary>
	/// This attribute set repeats on every property. Browsable(true) lists the property in a
	/// property grid. DefaultValue names Default as the value the grid treats as unchanged and can
	/// reset to. The TypeConverter sends conversion of the enum to and from display text through
	/// EnumDescriptionConverter. Both Localizable attributes take the permission type as their key.
	/// </summary>
	[DefaultValue(PermissionSetting.Default)]
	[TypeConverter(typeof(EnumDescriptionConverter))]
	[LocalizableDisplayName(ProjectPermissionType.AddItems)]
	[Browsable(true)]
	[LocalizableDescription(ProjectPermissionType.AddItems)]
	public PermissionSetting AddItems
	{
		get
		{
			return _addItems;
		}
		set
		{
			_addItems = value;
		}
	}

	[LocalizableDescription(ProjectPermissionType.DeleteItems)]
	[DefaultValue(PermissionSetting.Default)]
	[LocalizableDisplayName(ProjectPermissionType.DeleteItems)]
	[TypeConverter(typeof(EnumDescriptionConverter))]
	[Browsable(true)]
	public PermissionSetting DeleteItems
	{
		get
		{
			return _deleteItems;
		}
		set
		{
			_deleteItems = value;
		}
	}

	[TypeConverter(typeof(EnumDescriptionConverter))]
	[Browsable(true)]
	[LocalizableDisplayName(ProjectPermissionType.RenameItems)]
	[LocalizableDescription(ProjectPermissionType.RenameItems)]
	[DefaultValue(PermissionSetting.Default)]
	public PermissionSetting RenameItems
	{
		get
		{
			return _renameItems;
		}
		set
		{
			_renameItems = value;
		}
	}

	[LocalizableDisplayName(ProjectPermissionType.ReviseFiles)]
	[TypeConverter(typeof(EnumDescriptionConverter))]
	[LocalizableDescription(ProjectPermissionType.ReviseFiles)]
	[Browsable(true)]
	[DefaultValue(PermissionSetting.Default)]
	public PermissionSetting ReviseFiles
	{
		get
		{
			return _reviseFiles;
		}
		set
		{
			_reviseFiles = value;
		}
	}

	[LocalizableDescription(ProjectPermissionType.Invite)]
	[Browsable(true)]
	[TypeConverter(typeof(EnumDescriptionConverter))]
	[LocalizableDisplayName(ProjectPermissionType.Invite)]
	[DefaultValue(PermissionSetting.Default)]
	public PermissionSetting Invite
	{
		get
		{
			return _invite;
		}
		set
		{
			_invite = value;
		}
	}

	[LocalizableDescription(ProjectPermissionType.ManageParticipants)]
	[DefaultValue(PermissionSetting.Default)]
	[LocalizableDisplayName(ProjectPermissionType.ManageParticipants)]
	[Browsable(true)]
	[TypeConverter(typeof(EnumDescriptionConverter))]
	public PermissionSetting ManageParticipants
	{
		get
		{
			return _manageParticipants;
		}
		set
		{
			_manageParticipants = value;
		}
	}

	[LocalizableDisplayName(ProjectPermissionType.ManagePermissions)]
	[DefaultValue(PermissionSetting.Default)]
	[LocalizableDescription(ProjectPermissionType.ManagePermissions)]
	[Browsable(true)]
	[TypeConverter(typeof(EnumDescriptionConverter))]
	public PermissionSetting ManagePermissions
	{
		get
		{
			return _managePermissions;
		}
		set
		{
			_managePermissions = value;
		}
	}

	[Browsable(true)]
	[DefaultValue(PermissionSetting.Default)]
	[TypeConverter(typeof(EnumDescriptionConverter))]
	[LocalizableDisplayName(ProjectPermissionType.CreateSessions)]
	[LocalizableDescription(ProjectPermissionType.CreateSessions)]
	public PermissionSetting CreateSessions
	{
		get
		{
			return _createSessions;
		}
		set
		{
			_createSessions = value;
		}
	}

	[LocalizableDisplayName(ProjectPermissionType.UndoCheckouts)]
	[LocalizableDescription(ProjectPermissionType.UndoCheckouts)]
	[Browsable(true)]
	[TypeConverter(typeof(EnumDescriptionConverter))]
	[DefaultValue(PermissionSetting.Default)]
	public PermissionSetting UndoCheckouts
	{
		get
		{
			return _undoCheckouts;
		}
		set
		{
			_undoCheckouts = value;
		}
	}

	[LocalizableDescription(ProjectPermissionType.FullControl)]
	[TypeConverter(typeof(EnumDescriptionConverter))]
	[LocalizableDisplayName(ProjectPermissionType.FullControl)]
	[DefaultValue(PermissionSetting.Default)]
	[Browsable(true)]
	public PermissionSetting FullControl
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

	/// <summary>
	/// Sets all ten properties explicitly. Without this step, each field would keep the enum's zero
	/// value, and the grid's DefaultValue comparison could then mark every property as changed.
	/// </summary>
	public ProjectPermissionsDTO()
	{
		AddItems = PermissionSetting.Default;
		CreateSessions = PermissionSetting.Default;
		DeleteItems = PermissionSetting.Default;
		FullControl = PermissionSetting.Default;
		Invite = PermissionSetting.Default;
		ManageParticipants = PermissionSetting.Default;
		ManagePermissions = PermissionSetting.Default;
		RenameItems = PermissionSetting.Default;
		ReviseFiles = PermissionSetting.Default;
		UndoCheckouts = PermissionSetting.Default;
	}

	/// <summary>
	/// Maps a permission type and an allow flag onto one property. A type not listed in the switch
	/// matches no case and leaves the object unchanged. Calling twice for the same type keeps the
	/// last flag.
	/// </summary>
	public void Update(ProjectPermissionType pProjectPermissionType, bool pAllow)
	{
		switch (pProjectPermissionType)
		{
		case ProjectPermissionType.AddItems:
			// Convert.ToInt32 turns false into 0 and true into 1, and the cast stores that number
			// as the enum value. The result therefore depends on which PermissionSetting members
			// carry 0 and 1, not on their names. Default comes out of this path only if it is one
			// of those two numbers.
			AddItems = ((PermissionSetting)Convert.ToInt32(pAllow));
			break;
		case ProjectPermissionType.CreateSessions:
			CreateSessions = ((PermissionSetting)Convert.ToInt32(pAllow));
			break;
		case ProjectPermissionType.DeleteItems:
			DeleteItems = ((PermissionSetting)Convert.ToInt32(pAllow));
			break;
		case ProjectPermissionType.FullControl:
			FullControl = ((PermissionSetting)Convert.ToInt32(pAllow));
			break;
		case ProjectPermissionType.Invite:
			Invite = ((PermissionSetting)Convert.ToInt32(pAllow));
			break;
		case ProjectPermissionType.ManageParticipants:
			ManageParticipants = ((PermissionSetting)Convert.ToInt32(pAllow));
			break;
		case ProjectPermissionType.ManagePermissions:
			ManagePermissions = ((PermissionSetting)Convert.ToInt32(pAllow));
			break;
		case ProjectPermissionType.RenameItems:
			RenameItems = ((PermissionSetting)Convert.ToInt32(pAllow));
			break;
		case ProjectPermissionType.ReviseFiles:
			ReviseFiles = ((PermissionSetting)Convert.ToInt32(pAllow));
			break;
		case ProjectPermissionType.UndoCheckouts:
			UndoCheckouts = ((PermissionSetting)Convert.ToInt32(pAllow));
			break;
		}
	}
}
