using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Mirilix.Studio.API.Model;

namespace Mirilix.Core.Application
{
	/// <summary>
	/// One project permission of the project, a group or a user (a row of the permissions page): its type, its
	/// setting (Allow, Deny, or Default when it follows the level above) and the call that sends a new setting to
	/// the server.
	/// </summary>
	[DebuggerDisplay("ProjectPermissionModel: Type {PermissionType}, {Setting}")]
	public class ProjectPermissionModel : IPermissionModel
	{
		private readonly Func<RESTPermissionSetting, Task> _update;

		public ProjectPermissionModel(ProjectPermissionsModel.ProjectPermissionType pPermissionType, RESTPermissionSetting pSetting, Func<RESTPermissionSetting, Task> pUpdate)
		{
			PermissionType = pPermissionType;
			Setting = pSetting;
			_update = pUpdate;
		}

		public ProjectPermissionsModel.ProjectPermissionType PermissionType { get; }

		public RESTPermissionSetting Setting { get; private set; }

		/// <summary>
		/// The server's number of the permission type.
		/// </summary>
		public int Type => (int)PermissionType;

		/// <summary>
		/// The rows are shown in the order of the type numbers.
		/// </summary>
		public int DisplayOrder => Type;

		public Enum Allow => Setting;

		/// <summary>
		/// Sends the new setting; the row keeps it only once the server call has succeeded.
		/// </summary>
		public async Task Update(Enum pAllow)
		{
			var setting = (RESTPermissionSetting)pAllow;
			if (_update != null)
			{
				await _update(setting);
			}
			Setting = setting;
		}

		public IPermissionModel CreateEmptyUpdatePermission()
			=> new ProjectPermissionModel(PermissionType, Setting, setting => Task.CompletedTask);
	}
}
