/*
 * Holds one RootPermissionSetting per project permission type for a property grid. It uses the
 * same localized name, description and converter attributes as ProjectPermissionsDTO, but with a
 * different enum. Unlike that class it has no constructor, so each field starts at the enum's zero
 * value, whatever its DefaultValue attribute says. Those attributes only tell a designer which
 * value counts as unchanged and what a reset restores. Update maps a permission type and an allow
 * flag onto one property, and the getters and setters read and write the backing fields directly.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Client.DataTransferObjects;
using RootPermissionSetting = Mirilix.Studio.Client.RootPermissionSetting;
using ProjectPermissionType = Mirilix.Studio.Client.SDK.Data.ProjectPermissionType;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.Studio.DataTransferObjects;

public class RootProjectPermissionsDTO
{
	/// <summary>
	/// Until a setter or Update runs, each of these holds the enum's zero value, not the
	/// DefaultValue declared on its property.
	/// </summary>
	private RootPermissionSetting _addItems;

	private RootPermissionSetting _deleteItems;

	private RootPermissionSetting _renameItems;

	private RootPermissionSetting _reviseFiles;

	private RootPermissionSetting _invite;

	private RootPermissionSetting _manageParticipants;

	private RootPermissionSetting _managePermissions;

	private RootPermissionSetting _createSessions;

	private RootPermissionSetting _undoCheckouts;

	private RootPermissionSetting _fullControl;

	/// <summary>
	/// Deny is the designer default here. A grid shows any property that differs from its default
	/// as changed, and resetting it sets the value back to Deny.
	/// </summary>
	[LocalizableDescription(ProjectPermissionType.AddItems)]
	[DefaultValue(RootPermissionSetting.Deny)]
	[LocalizableDisplayName(ProjectPermissionType.AddItems)]
	[Browsable(true)]
	[TypeConverter(typeof(EnumDescriptionConverter))]
	public RootPermissionSetting AddItems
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

	[DefaultValue(RootPermissionSetting.Deny)]
	[LocalizableDisplayName(ProjectPermissionType.DeleteItems)]
	[LocalizableDescription(ProjectPermissionType.DeleteItems)]
	[TypeConverter(typeof(EnumDescriptionConverter))]
	[Browsable(true)]
	public RootPermissionSetting DeleteItems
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

	[LocalizableDescription(ProjectPermissionType.RenameItems)]
	[LocalizableDisplayName(ProjectPermissionType.RenameItems)]
	[TypeConverter(typeof(EnumDescriptionConverter))]
	[Browsable(true)]
	[DefaultValue(RootPermissionSetting.Deny)]
	public RootPermissionSetting RenameItems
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

	/// <summary>
	/// ReviseFiles alone declares Allow as its default, so resetting it in a grid grants the
	/// permission, while resetting any other property denies it.
	/// </summary>
	[LocalizableDisplayName(ProjectPermissionType.ReviseFiles)]
	[LocalizableDescription(ProjectPermissionType.ReviseFiles)]
	[Browsable(true)]
	[TypeConverter(typeof(EnumDescriptionConverter))]
	[DefaultValue(RootPermissionSetting.Allow)]
	public RootPermissionSetting ReviseFiles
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
	[TypeConverter(typeof(EnumDescriptionConverter))]
	[LocalizableDisplayName(ProjectPermissionType.Invite)]
	[Browsable(true)]
	[DefaultValue(RootPermissionSetting.Deny)]
	public RootPermissionSetting Invite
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

	[LocalizableDisplayName(ProjectPermissionType.ManageParticipants)]
	[TypeConverter(typeof(EnumDescriptionConverter))]
	[LocalizableDescription(ProjectPermissionType.ManageParticipants)]
	[DefaultValue(RootPermissionSetting.Deny)]
	[Browsable(true)]
	public RootPermissionSetting ManageParticipants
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

	[Browsable(true)]
	[LocalizableDisplayName(ProjectPermissionType.ManagePermissions)]
	[TypeConverter(typeof(EnumDescriptionConverter))]
	[LocalizableDescription(ProjectPermissionType.ManagePermissions)]
	[DefaultValue(RootPermissionSetting.Deny)]
	public RootPermissionSetting ManagePermissions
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
	[LocalizableDescription(ProjectPermissionType.CreateSessions)]
	[LocalizableDisplayName(ProjectPermissionType.CreateSessions)]
	[TypeConverter(typeof(EnumDescriptionConverter))]
	[DefaultValue(RootPermissionSetting.Deny)]
	public RootPermissionSetting CreateSessions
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
	[TypeConverter(typeof(EnumDescriptionConverter))]
	[Browsable(true)]
	[LocalizableDescription(ProjectPermissionType.UndoCheckouts)]
	[DefaultValue(RootPermissionSetting.Deny)]
	public RootPermissionSetting UndoCheckouts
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
	[Browsable(true)]
	[DefaultValue(RootPermissionSetting.Deny)]
	[TypeConverter(typeof(EnumDescriptionConverter))]
	[LocalizableDisplayName(ProjectPermissionType.FullControl)]
	public RootPermissionSetting FullControl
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
	/// Picks the property that matches the permission type and stores the allow flag as a number.
	/// Types outside the ten cases fall through the switch and change nothing. A later call for the
	/// same type overwrites an earlier one.
	/// </summary>
	public void Update(ProjectPermissionType pProjectPermissionType, bool pAllow)
	{
		switch (pProjectPermissionType)
		{
		case ProjectPermissionType.AddItems:
			// Convert.ToInt32 gives 0 for false and 1 for true, and the cast stores that raw
			// number. The stored member is whichever RootPermissionSetting has that underlying
			// value; the conversion never goes by the names Allow or Deny.
			AddItems = ((RootPermissionSetting)Convert.ToInt32(pAllow));
			break;
		case ProjectPermissionType.CreateSessions:
			CreateSessions = ((RootPermissionSetting)Convert.ToInt32(pAllow));
			break;
		case ProjectPermissionType.DeleteItems:
			DeleteItems = ((RootPermissionSetting)Convert.ToInt32(pAllow));
			break;
		case ProjectPermissionType.FullControl:
			FullControl = ((RootPermissionSetting)Convert.ToInt32(pAllow));
			break;
		case ProjectPermissionType.Invite:
			Invite = ((RootPermissionSetting)Convert.ToInt32(pAllow));
			break;
		case ProjectPermissionType.ManageParticipants:
			ManageParticipants = ((RootPermissionSetting)Convert.ToInt32(pAllow));
			break;
		case ProjectPermissionType.ManagePermissions:
			ManagePermissions = ((RootPermissionSetting)Convert.ToInt32(pAllow));
			break;
		case ProjectPermissionType.RenameItems:
			RenameItems = ((RootPermissionSetting)Convert.ToInt32(pAllow));
			break;
		case ProjectPermissionType.ReviseFiles:
			ReviseFiles = ((RootPermissionSetting)Convert.ToInt32(pAllow));
			break;
		case ProjectPermissionType.UndoCheckouts:
			UndoCheckouts = ((RootPermissionSetting)Convert.ToInt32(pAllow));
			break;
		}
	}
}
