using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mirilix.Core.Application
{
	/// <summary>
	/// The permissions of a project, session or folder: the settings for everyone, per group and per
	/// user, new settings for a group or user, and the types listed.
	/// </summary>
	public interface IPermissionsModel
	{
		Task SendPermissionsUpdated();

		List<IPermissionModel> CreateNewGroupPermission(string pGroup);

		List<IPermissionModel> CreateNewUserPermission(string pUser);

		List<IPermissionModel> GlobalPermissions { get; }

		Dictionary<string, List<IPermissionModel>> GroupPermissions { get; }

		Dictionary<string, List<IPermissionModel>> UserPermissions { get; }

		List<int> Types { get; }
	}
}
