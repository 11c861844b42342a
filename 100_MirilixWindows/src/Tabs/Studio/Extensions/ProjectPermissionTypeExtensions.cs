using Mirilix.Utilities.Collaboration;
using Mirilix.Windows.Tabs.Studio.DataTransferObjects;
using PermissionSetting = Mirilix.Studio.Client.PermissionSetting;
using RootPermissionSetting = Mirilix.Studio.Client.RootPermissionSetting;

namespace Mirilix.Windows.Tabs.Studio.Extensions
{
	/// <summary>
	/// Useful extensions to the <see cref="ProjectPermissionType"/> type used to manipulate DTO objects
	/// </summary>
	public static class ProjectPermissionTypeExtensions
	{
		/// <summary>
		/// Updates a root permissions DTO to set the associated permission to the corresponding value of pAllow
		/// </summary>
		/// <param name="pProjectPermissionType">The project permission to update, based on type</param>
		/// <param name="pRootProjectPermissions">The root permission set used to update the permission</param>
		/// <param name="pAllow">Whether or not the permission allows or denies this permission</param>
		public static void Update(this ProjectPermissionType pProjectPermissionType, RootProjectPermissionsDTO pRootProjectPermissions, bool pAllow)
		{
			// A permission type outside these ten cases leaves the DTO unchanged without error.
			switch (pProjectPermissionType)
			{
				case ProjectPermissionType.AddItems:
					// A bool maps only to Allow or Deny, so this method never writes any other
					// RootPermissionSetting value.
					pRootProjectPermissions.AddItems = pAllow ? RootPermissionSetting.Allow : RootPermissionSetting.Deny;
					break;
				case ProjectPermissionType.CreateSessions:
					pRootProjectPermissions.CreateSessions = pAllow ? RootPermissionSetting.Allow : RootPermissionSetting.Deny;
					break;
				case ProjectPermissionType.DeleteItems:
					pRootProjectPermissions.DeleteItems = pAllow ? RootPermissionSetting.Allow : RootPermissionSetting.Deny;
					break;
				case ProjectPermissionType.FullControl:
					pRootProjectPermissions.FullControl = pAllow ? RootPermissionSetting.Allow : RootPermissionSetting.Deny;
					break;
				case ProjectPermissionType.Invite:
					pRootProjectPermissions.Invite = pAllow ? RootPermissionSetting.Allow : RootPermissionSetting.Deny;
					break;
				case ProjectPermissionType.ManageParticipants:
					pRootProjectPermissions.ManageParticipants = pAllow ? RootPermissionSetting.Allow : RootPermissionSetting.Deny;
					break;
				case ProjectPermissionType.ManagePermissions:
					pRootProjectPermissions.ManagePermissions = pAllow ? RootPermissionSetting.Allow : RootPermissionSetting.Deny;
					break;
				case ProjectPermissionType.RenameItems:
					pRootProjectPermissions.RenameItems = pAllow ? RootPermissionSetting.Allow : RootPermissionSetting.Deny;
					break;
				case ProjectPermissionType.ReviseFiles:
					pRootProjectPermissions.ReviseFiles = pAllow ? RootPermissionSetting.Allow : RootPermissionSetting.Deny;
					break;
				case ProjectPermissionType.UndoCheckouts:
					pRootProjectPermissions.UndoCheckouts = pAllow ? RootPermissionSetting.Allow : RootPermissionSetting.Deny;
					break;
			}
		}

		/// <summary>
		/// Updates a project permissions DTO to set the associated permissions to the corresponding value of pAllow
		/// </summary>
		/// <param name="pProjectPermissionType">The project permission to update, based on type</param>
		/// <param name="pProjectPermissions">The project permission set used to update the permission</param>
		/// <param name="pAllow">Whether or not the permission allows or denies this permission</param>
		public static void Update(this ProjectPermissionType pProjectPermissionType, ProjectPermissionsDTO pProjectPermissions, bool pAllow)
		{
			// Same mapping as the root overload but onto PermissionSetting; any other type is
			// ignored.
			switch (pProjectPermissionType)
			{
				case ProjectPermissionType.AddItems:
					// A false pAllow writes an explicit Deny rather than leaving the setting as it
					// was.
					pProjectPermissions.AddItems = pAllow ? PermissionSetting.Allow : PermissionSetting.Deny;
					break;
				case ProjectPermissionType.CreateSessions:
					pProjectPermissions.CreateSessions = pAllow ? PermissionSetting.Allow : PermissionSetting.Deny;
					break;
				case ProjectPermissionType.DeleteItems:
					pProjectPermissions.DeleteItems = pAllow ? PermissionSetting.Allow : PermissionSetting.Deny;
					break;
				case ProjectPermissionType.FullControl:
					pProjectPermissions.FullControl = pAllow ? PermissionSetting.Allow : PermissionSetting.Deny;
					break;
				case ProjectPermissionType.Invite:
					pProjectPermissions.Invite = pAllow ? PermissionSetting.Allow : PermissionSetting.Deny;
					break;
				case ProjectPermissionType.ManageParticipants:
					pProjectPermissions.ManageParticipants = pAllow ? PermissionSetting.Allow : PermissionSetting.Deny;
					break;
				case ProjectPermissionType.ManagePermissions:
					pProjectPermissions.ManagePermissions = pAllow ? PermissionSetting.Allow : PermissionSetting.Deny;
					break;
				case ProjectPermissionType.RenameItems:
					pProjectPermissions.RenameItems = pAllow ? PermissionSetting.Allow : PermissionSetting.Deny;
					break;
				case ProjectPermissionType.ReviseFiles:
					pProjectPermissions.ReviseFiles = pAllow ? PermissionSetting.Allow : PermissionSetting.Deny;
					break;
				case ProjectPermissionType.UndoCheckouts:
					pProjectPermissions.UndoCheckouts = pAllow ? PermissionSetting.Allow : PermissionSetting.Deny;
					break;
			}
		}
	}
}
