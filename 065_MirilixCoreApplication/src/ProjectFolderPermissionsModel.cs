/*
 * Turns a project's folder permission data into editable ProjectFolderPermissionModel entries, one
 * per project folder. It does this for the project-wide levels, for each group and for each user,
 * and it also creates entries set to None for a newly added group or user. Each entry carries a
 * callback that sends a one-folder update to the matching call on the project's connection. The
 * three read properties return empty collections unless the project's permissions report full
 * control. They build new model lists on every get.
 */
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.API.Client.Model.ProjectPermissions;
using Mirilix.Studio.Client.SDK.Projects;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mirilix.Core.Application
{
	public class ProjectFolderPermissionsModel : IPermissionsModel
	{ 
		/// <summary>
		/// Every other member reads through this object. It and its Project and Data must be set
		/// before any property or method is used.
		/// </summary>
		public ProjectFolderPermissionsModel(ProjectFolderPermissions pPermissions)
		{
			FolderPermissions = pPermissions;
		}

		public ProjectFolderPermissions FolderPermissions { get; set; }

		/// <summary>
		/// Sends to the Studio Websockets server to update mirror permission objects (i.e. a UI permission panel)
		/// </summary>
		public async Task SendPermissionsUpdated()
		{
			await FolderPermissions.SendPermissionsUpdated();
		}

		public List<IPermissionModel> CreateNewGroupPermission(string pGroup)
		{
			var newP = new List<IPermissionModel>();

			var folders = FolderPermissions.Project.GetProjectFolders();
			foreach (var folder in folders)
			{
				// Each folder starts at None. The callback captures this folder and the group
				// name, so a later change updates only this one folder for that group.
				newP.Add(new ProjectFolderPermissionModel(folder.Info.Name, folder.Info.Id.Value, RESTProjectFolderPermissionLevel.None, async newPermissionValue =>
				{
					await FolderPermissions.Project.Connection.UpdateProjectGroupFolderPermissions(FolderPermissions.Project.Info.Id, pGroup,
						new UpdateProjectFolderPermissionDto()
						{
							Permissions = new Dictionary<int, RESTProjectFolderPermissionLevel>()
							{{folder.Info.Id.Value, newPermissionValue}}
						});
				}));
			}

			return newP;
		}

		public List<IPermissionModel> CreateNewUserPermission(string pEmail)
		{
			var newP = new List<IPermissionModel>();
			List<IStudioProjectFolder> folders = FolderPermissions.Project.GetProjectFolders();
			//prefill all folders with default permissions.
			Dictionary<int, RESTProjectFolderPermissionLevel> folderPermissions = new Dictionary<int, RESTProjectFolderPermissionLevel>();
			foreach (var folder in folders)
			{
				folderPermissions.Add(folder.Info.Id.Value, RESTProjectFolderPermissionLevel.None);
				// Works like the group case, except that the callback updates per-user permissions
				// identified by the email.
				newP.Add(new ProjectFolderPermissionModel(folder.Info.Name, folder.Info.Id.Value, RESTProjectFolderPermissionLevel.None, async newPermissionValue =>
				{
					await FolderPermissions.Project.Connection.UpdateProjectUserFolderPermissions(FolderPermissions.Project.Info.Id, pEmail,
						new UpdateProjectFolderPermissionDto()
						{
							Permissions = new Dictionary<int, RESTProjectFolderPermissionLevel>()
							{{folder.Info.Id.Value, newPermissionValue}}
						});
				}));
			}

			return newP;
		}

		public List<IPermissionModel> GlobalPermissions
		{
			get
			{
				List<IPermissionModel> permissions = new List<IPermissionModel>();

				// Without full control the caller gets an empty list, not an error.
				if (!FolderPermissions.Project.Permissions.HasFullControl())
					return permissions;

				var folders = FolderPermissions.Project.GetProjectFolders();

				var f = FolderPermissions.Data.FolderPermissions;
				var permissionArray = ReadFolderPermissions(f);

				foreach (var folder in folders)
				{
					RESTProjectFolderPermissionLevel folderPermission = RESTProjectFolderPermissionLevel.None;
					// For a folder with no stored entry, TryGetValue writes
					// default(RESTProjectFolderPermissionLevel) to the out value, replacing the
					// None set on the line before.
					permissionArray.TryGetValue(folder.Info.Id.Value, out folderPermission);
					permissions.Add(new ProjectFolderPermissionModel(folder.Info.Name, folder.Info.Id.Value, folderPermission, async newPermissionValue =>
					{
						// The project-wide callback uses the update call that takes no group or
						// user name.
						await FolderPermissions.Project.Connection.UpdateProjectFolderPermissions(FolderPermissions.Project.Info.Id,
							new UpdateProjectFolderPermissionDto()
							{
								Permissions = new Dictionary<int, RESTProjectFolderPermissionLevel>()
								{{folder.Info.Id.Value, newPermissionValue}}
							});
					}));
				}

				return permissions;
			}
		}

		private Dictionary<int, RESTProjectFolderPermissionLevel>  ReadFolderPermissions(List<FolderPermissionDto> folderPermissions)
		{
			Dictionary<int, RESTProjectFolderPermissionLevel> permissionArray = new Dictionary<int, RESTProjectFolderPermissionLevel>();
			foreach (FolderPermissionDto folderPermission in folderPermissions)
			{
				// Builds a map from folder id to level by casting each DTO's Permission to the
				// enum. Two DTOs with the same folder id make Add throw ArgumentException, and a
				// null list throws when enumerated.
				permissionArray.Add(folderPermission.FolderID, (RESTProjectFolderPermissionLevel)folderPermission.Permission);
			}
			return permissionArray;
		}

		public Dictionary<string, List<IPermissionModel>> GroupPermissions
		{
			get
			{
				Dictionary<string, List<IPermissionModel>> allPermissions = new Dictionary<string, List<IPermissionModel>>();

				if (!FolderPermissions.Project.Permissions.HasFullControl())
					return allPermissions;

				var folders = FolderPermissions.Project.GetProjectFolders();

				var groupPermissions = FolderPermissions.Data.GroupFolderPermissions;
				foreach (var groupDto in groupPermissions)
				{
					List<IPermissionModel> permissions = new List<IPermissionModel>();

					var permissionsArray = ReadFolderPermissions(groupDto.FolderPermissions);

					foreach (var folder in folders)
					{
						RESTProjectFolderPermissionLevel folderPermission = RESTProjectFolderPermissionLevel.None;
						permissionsArray.TryGetValue(folder.Info.Id.Value, out folderPermission);

						permissions.Add(new ProjectFolderPermissionModel(folder.Info.Name, folder.Info.Id.Value, folderPermission, async newPermissionValue =>
						{
							// The callback captures groupDto, so it targets that group by its
							// Name.
							await FolderPermissions.Project.Connection.UpdateProjectGroupFolderPermissions(FolderPermissions.Project.Info.Id, groupDto.Name,
								new UpdateProjectFolderPermissionDto()
								{
									Permissions = new Dictionary<int, RESTProjectFolderPermissionLevel>()
									{{folder.Info.Id.Value, newPermissionValue}}
								});
						}));
					}
					// Group names are the dictionary keys, so two group DTOs with the same Name
					// make Add throw ArgumentException.
					allPermissions.Add(groupDto.Name, permissions);
				}
				return allPermissions;
			}
		}

		public Dictionary<string, List<IPermissionModel>> UserPermissions
		{
			get
			{
				Dictionary<string, List<IPermissionModel>> allPermissions = new Dictionary<string, List<IPermissionModel>>();

				if (!FolderPermissions.Project.Permissions.HasFullControl())
					return allPermissions;

				var folders = FolderPermissions.Project.GetProjectFolders();

				var userPermissions = FolderPermissions.Data.UserFolderPermissions;
				foreach (var userDto in userPermissions)
				{
					List<IPermissionModel> permissions = new List<IPermissionModel>();

					var permissionsArray = ReadFolderPermissions(userDto.FolderPermissions);


					foreach (var folder in folders)
					{
						RESTProjectFolderPermissionLevel folderPermission = RESTProjectFolderPermissionLevel.None;
						permissionsArray.TryGetValue(folder.Info.Id.Value, out folderPermission);
						permissions.Add(new ProjectFolderPermissionModel(folder.Info.Name, folder.Info.Id.Value, folderPermission, async newPermissionValue =>
						{
							// The callback captures userDto and identifies the user by Email.
							await FolderPermissions.Project.Connection.UpdateProjectUserFolderPermissions(FolderPermissions.Project.Info.Id, userDto.Email,
								new UpdateProjectFolderPermissionDto()
								{
									Permissions = new Dictionary<int, RESTProjectFolderPermissionLevel>()
									{{folder.Info.Id.Value, newPermissionValue}}
								});
						}));
					}
					// Emails are the keys, so a repeated email among the user DTOs makes Add throw
					// ArgumentException.
					allPermissions.Add(userDto.Email, permissions);
				}
				return allPermissions;
			}
		}

		public List<int> Types
		{
			get
			{
				List<int> types = new List<int>();
				// Lists each declared value of the enum as its integer, in the order
				// Enum.GetValues returns them. For example, declared values 0, 1 and 2 give [0, 1,
				// 2].
				foreach (RESTProjectFolderPermissionLevel x in Enum.GetValues(typeof(RESTProjectFolderPermissionLevel)))
				{
					types.Add((int) x);
				}
				return types;
			}
		}
	}
}
