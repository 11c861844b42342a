using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.API.Model;
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Mirilix.Core.Application
{
	/// <summary>
	/// Represents one combobox or control that models the folder / user permissions for a single folder
	/// </summary>
	[DebuggerDisplay("ProjectFolderPermissionModel: Type {Type} ({FolderName}), {Allow}")]
	public class ProjectFolderPermissionModel : IPermissionModel
	{
		public Func<RESTProjectFolderPermissionLevel, Task> _update;

		/// <summary>
		/// Initializes a new instance of the <see cref="ProjectFolderPermissionModel"/> class.
		/// </summary>
		public ProjectFolderPermissionModel(int folderId, RESTProjectFolderPermissionLevel permissionLevel, Func<RESTProjectFolderPermissionLevel, Task> updateFunc)
		{
			PermissionLevel = permissionLevel;
			FolderID = folderId;
			_update = updateFunc;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ProjectFolderPermissionModel"/> class.
		/// </summary>
		public ProjectFolderPermissionModel(string pFolderName, int folderId, RESTProjectFolderPermissionLevel permissionLevel, Func<RESTProjectFolderPermissionLevel, Task> updateFunc)
		{
			PermissionLevel = permissionLevel;
			FolderID = folderId;
			FolderName = pFolderName;
			_update = updateFunc;
		}

		public RESTProjectFolderPermissionLevel PermissionLevel { get; set; }

		public int FolderID { get; set; }
		public string FolderName { get; set; }

		/// <summary>
		/// The folder id doubles as the type, so each folder is its own type.
		/// </summary>
		public int Type => FolderID;

		public int DisplayOrder => 0;

		public Enum Allow => PermissionLevel;

		public async Task Update(Enum pAllow)
		{
			// Throws InvalidCastException if the value is not a RESTProjectFolderPermissionLevel.
			RESTProjectFolderPermissionLevel permission = (RESTProjectFolderPermissionLevel)pAllow;
			// The local level changes before the server call, so it stays changed even if the
			// update throws.
			PermissionLevel = permission;
			if (_update != null)
			{
				await _update(permission);
			}
		}

		public IPermissionModel CreateEmptyUpdatePermission() 
			=> new ProjectFolderPermissionModel(FolderName, FolderID, PermissionLevel, allow => Task.CompletedTask);
	}
}
