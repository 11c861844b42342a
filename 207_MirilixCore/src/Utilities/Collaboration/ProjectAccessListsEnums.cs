using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.Core.Utilities.Collaboration
{
	/// <summary>
	/// Project user access control modes
	/// </summary>
	public enum UserAccessControlMode
	{
		/// <summary>
		/// The project has no access list defined, all users are unrestricted
		/// </summary>
		OpenAccess,
		/// <summary>
		/// The project has an access list defined, only approved users can access
		/// </summary>
		ClosedAccess
	}


	/// <summary>
	/// Status types for a restricted user
	/// </summary>
	public enum RestrictedUserStatus
	{
		/// <summary>
		/// Status is not determined
		/// </summary>
		Pending = 0,
		/// <summary>
		/// The user is specifically allowed to access the project
		/// </summary>
		Allow,
		/// <summary>
		/// The user is specifically denied access to the project
		/// </summary>
		Deny,
		/// <summary>
		/// The status of this user is unknown
		/// </summary>
		Unknown = 999
	}
}
