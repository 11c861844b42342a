using System;
using System.Threading.Tasks;

namespace Mirilix.Core.Application
{
	/// <summary>
	/// One permission setting shown in the permissions dialogs: its type, its place in the list and
	/// its current setting, which Update changes.
	/// </summary>
	public interface IPermissionModel
	{
		int Type { get; }

		int DisplayOrder { get; }

		Enum Allow { get; }

		Task Update(Enum pAllow);

		/// <summary>
		/// A copy with the same type and setting whose update changes nothing on the server.
		/// </summary>
		IPermissionModel CreateEmptyUpdatePermission();
	}
}
