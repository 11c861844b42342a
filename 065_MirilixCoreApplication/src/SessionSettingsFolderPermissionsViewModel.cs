using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Mirilix.Core.Framework;
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;

using Mirilix.Core.Application.ViewModels.Studio;

using Mirilix.Revu.Model.Core;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.API.Model;

namespace Mirilix.Core.Application
{
	/// <summary>
	/// Properties view model for project folder permissions.
	/// </summary>
	public class SessionSettingsFolderPermissionsViewModel : ASessionSettingsPermissionsViewModel<RESTProjectFolderPermissionLevel>
	{
		/// <summary>
		/// The constructor/ initializer.
		/// </summary>
		/// <param name="pViewModel">The Studio View Model.</param>
		/// <param name="pModel">The node that has the permissions.</param>
		public SessionSettingsFolderPermissionsViewModel(StudioViewModel pViewModel, IStudioItemModel pModel) : base(pViewModel, pModel) {}
		/// <summary>
		/// Find the root folder of this project.
		/// </summary>
		/// <param name="pProjectId">The project to look in.</param>
		/// <returns>A task with the root folder as the result.</returns>
		public async Task<IStudioProjectFolder> GetRootFolder(string pProjectId)
		{
			// Throws if pProjectId is not in ActiveProjects.
			return await StudioViewModel.ActiveProjects[pProjectId].Project.GetRootFolder();
		}
		/// <summary>
		/// update the permission to a new setting. (don't save it yet).
		/// </summary>
		/// <param name="pSetting">The Project Folder Permission level it is updating to.</param>
		/// <param name="pType">The permission value (like download files vs download config).</param>
		/// <param name="pGroup">The group we are updating the permission for.</param>
		/// <returns>A task.</returns>
		public override async Task UpdatePermission(RESTProjectFolderPermissionLevel pSetting, int pType, Group pGroup)
		{
			IPermissionModel pm			= pGroup.NewPermissions.FirstOrDefault(x => x.Type == pType);
			// Type 0 is the root folder permission. It can never be Hidden, and for the global
			// group it can never be Inherit.
			if(pType == 0)
			{
				if(pSetting				== RESTProjectFolderPermissionLevel.Hidden)
					throw new Exception("Can't set root folder to be hidden.");
				else if(SelectedGroup.Type == GroupTypeEnum.Global && pSetting == RESTProjectFolderPermissionLevel.UnSet)
					throw new Exception("For global users, root folder can't have an unset permission.");
			}
			// This only changes the pending NewPermissions entry. If pType has no match, pm is
			// null and this throws.
			await pm.Update(pSetting);
		}
		/// <summary>
		/// Basically reacts to group permission changes by showing the correct set of choices and the correct
		/// set of available permissions.
		/// </summary>
		/// <param name="pGroup">The selected group.</param>
		protected override void RefreshChoicesAndPermissions(Group pGroup)
		{
			AvailablePermissionChoices	= Enum.GetValues(typeof(RESTProjectFolderPermissionLevel)).Cast<RESTProjectFolderPermissionLevel>().ToList();
			PermissionList				= pGroup.NewPermissions;
		}
		/// <summary>
		/// Returns a list (queries the server if need be) of the folder permissions (from the model)
		/// </summary>
		/// <returns>A task with the result being an IPermissionsModel (from the model).</returns>
		protected override async Task<IPermissionsModel> GetPermissionsModel()
		{
			return await Model.GetFolderPermissionsModel();
		}
		/// <summary>
		/// Return a true/false indicating if any changes have been made which would need to be saved.
		/// </summary>
		/// <returns>true if you need to save (and you'd be able to call SaveSettings).</returns>
		public override bool NeedsSave()
		{
			// Pending group deletions alone are enough to need a save.
			if(_deletedGroups.Count > 0)
				return true;
			if(GroupList != null)
			{
				foreach (Group group in GroupList)
				{
					foreach (IPermissionModel perm in group.NewPermissions)
					{
						IPermissionModel al = group.OriginalPermissions.FirstOrDefault(item => item.Type == perm.Type);
						// A new permission with no original counterpart of the same type also
						// counts as a change.
						if ( al == null || (RESTProjectFolderPermissionLevel)al.Allow != (RESTProjectFolderPermissionLevel)perm.Allow)
							return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Save all of the changes to the session.
		/// </summary>
		/// <returns>A task.</returns>
		public override async Task SaveSettings()
		{
			// Deletions go first, resetting those groups to Inherit, before the edited values are
			// written.
			await SaveDeletedGroupsandUsers();
			foreach(Group group	in GroupList)
			{
				foreach (IPermissionModel perm in group.NewPermissions)
				{
					IPermissionModel og	= group.OriginalPermissions.FirstOrDefault(item => item.Type == perm.Type);
					// Only permissions that have an original entry are sent, through that original
					// model. New entries with no original are skipped here.
					if( og != null && (RESTProjectFolderPermissionLevel)og.Allow != (RESTProjectFolderPermissionLevel)perm.Allow)
						await og.Update((RESTProjectFolderPermissionLevel)perm.Allow);
				}
			}
			// Reloads from the server first, then tells others the permissions changed.
			await RefreshPermissions();
			IPermissionsModel permModel = await GetPermissionsModel();
			await permModel.SendPermissionsUpdated();
		}
		/// <summary>
		/// Delete all of the deleted groups/users.
		/// </summary>
		/// <returns>A task.</returns>
		protected override async Task SaveDeletedGroupsandUsers()
		{
			foreach(Group group			in _deletedGroups)
			{
				foreach(IPermissionModel permission in group.NewPermissions)
				{
					IPermissionModel restPm	= group.OriginalPermissions.FirstOrDefault(x => x.Type == permission.Type);
					if(restPm != null)
						await restPm.Update(RESTProjectFolderPermissionLevel.UnSet);
				}
			}
			// Cleared only after every reset succeeds, so if a reset fails the deletions stay
			// pending.
			_deletedGroups.Clear();
		}
		/// <summary>
		/// When we add a group or user, we apply the global group's root folder permission to them.
		/// </summary>
		/// <param name="pGroupsUsers">The list of groups and users to add.</param>
		/// <returns>A task.</returns>
		public override async Task AddGroupOrUser(List<Group> pGroupsUsers)
		{
			// Throws if the list has no global group or it has no root permission. The saved root
			// value is read here, not any unsaved edit to it.
			Enum rootFolderSetting		= GroupList.First(group => group.Type == GroupTypeEnum.Global)			//First get the global group being displayed
																		.OriginalPermissions					//We need to look at the original permissions
																		.First(perm => perm.Type == 0)			//The root permission
																		.Allow;									//And what it is set to
			var restOnlyGroups			= pGroupsUsers.Where(group => group.Type != GroupTypeEnum.Global);		//Find all of the groups and users we want to add.
			foreach (Group addedGroup	in restOnlyGroups)														//Go through all of them
			{
				foreach(var perm		in addedGroup.NewPermissions.Where(permission => permission.Type == 0))	//Get all of the root folder permissions
				{
					// Each update finishes before the next group's update starts.
					await perm.Update(rootFolderSetting);														//And update them.
				}
			}
			// The base adds the groups only after their root setting has been copied over.
			await base.AddGroupOrUser(pGroupsUsers);															//Now add the users and groups normally.
		}
	}
}
