using System;
using System.Threading.Tasks;

using Mirilix.Core.Logger;

using Mirilix.Studio.Client.SDK.Sessions.ServerState;
using static Mirilix.Studio.Client.SDK.Sessions.SessionPrivileges;

using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.API.Model;

namespace Mirilix.Core.Application
{
	/// <summary>
	/// A model to wrap a studio session permission. We use this to actually manage the set/unset buttons
	/// </summary>
	public class SessionPermissionModel : IPermissionModel
	{
		#region Properties
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="pPermission">The session permission object representing one row of data.</param>
		public SessionPermissionModel(SessionPermission pPermission)
		{
			Permission				= pPermission;
		}
		/// <summary>
		/// The SessionPermission for this session
		/// </summary>
		public	SessionPermission	Permission								{ get; private set;}
		/// <summary>
		/// Updates the permission with a new setting.
		/// </summary>
		/// <param name="pAllow">The new setting.</param>
		/// <returns>A task.</returns>
		public async Task			Update(Enum pAllow)						{ var restSetting = (RESTPermissionSetting)pAllow;
																			  await Permission.Update(restSetting); }
		public	Enum				Allow									{ get => (Enum)Permission.Allow; }
		public	int					Type									{ get => (int)Permission.Type; }
		/// <summary>
		/// Fixes the on-screen order of the six known permission types as 0 to 5. Any other type
		/// falls back to its own numeric value, so it may sort between or next to these.
		/// </summary>
		public int					DisplayOrder							{ get { switch(Permission.Type)
																			{
																				case SessionPermissionType.CreateAndDelete:	return 0;
																				case SessionPermissionType.RevuSketchLaunch:return 1;
																				case SessionPermissionType.AttachDocs:		return 2;
																				case SessionPermissionType.ManageSurveys:	return 3;
																				case SessionPermissionType.ChangeProperties:return 4;
																				case SessionPermissionType.GroupChat:		return 5;
																				default:									return Type; } } }
		/// <summary>
		/// Builds a detached copy with the same type and setting whose update callback does
		/// nothing, so the UI can change it locally without any server call.
		/// </summary>
		public IPermissionModel		CreateEmptyUpdatePermission()			{ return new SessionPermissionModel(new SessionPermission((SessionPermissionType)Type, (RESTPermissionSetting)Allow, async (restSetting) => { await Task.Delay(0); return; })); }
		#endregion
	}
}
