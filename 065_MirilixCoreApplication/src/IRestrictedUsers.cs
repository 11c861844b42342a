using System.Collections.Generic;
using Mirilix.Studio.Client.SDK.Sessions;

namespace Mirilix.Core.Application
{
	/// <summary>
	/// The users of a project or session whose access is restricted.
	/// </summary>
	public interface IRestrictedUsers
	{
		List<SessionRestrictedUser> RestrictedUsers { get; }
	}
}
