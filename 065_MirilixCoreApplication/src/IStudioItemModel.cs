using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mirilix.Core.Application
{
	/// <summary>
	/// A project or session as the settings and invitation dialogs see it: who hosts it and who
	/// this user is in it, invitations, and its permissions and restricted users.
	/// </summary>
	public interface IStudioItemModel
	{
		string Name { get; }

		string ID { get; }

		string FullID { get; }

		string AttendeeName { get; }

		string MyEmail { get; }

		string HostEmail { get; }

		bool CanManageAttendees();

		Task Invite(string pMessage, List<string> pEmails);

		Task Invite(string pMessage, string pEmail);

		Task<IPermissionsModel> GetPermissionsModel();

		Task<IPermissionsModel> GetFolderPermissionsModel();

		Task<IRestrictedUsers> GetRestrictedUserManager();
	}
}
