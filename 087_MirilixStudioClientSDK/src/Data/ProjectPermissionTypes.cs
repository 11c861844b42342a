/*
 * Folder access levels run from 1 to 4, so an unset level is 0 and matches no member; project
 * permission kinds run explicitly from 0 to 12.
 */
namespace Mirilix.Studio.Client.SDK.Data
{
	public enum ProjectFolderPermissionLevel
	{
		Hidden = 1,
		Read = 2,
		ReadWrite = 3,
		ReadWriteDelete = 4
	}
	public enum ProjectPermissionType
	{
		AddItems = 0,
		DeleteItems = 1,
		RenameItems = 2,
		ReviseFiles = 3,
		CreateSessions = 4,
		UndoCheckouts = 5,
		Invite = 6,
		ManageParticipants = 7,
		ManagePermissions = 8,
		FullControl = 9,
		SaveCopy = 10,
		ShareItems = 11,
		ManageDrawings = 12
	}
}
