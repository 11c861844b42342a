using System.Collections.Generic;
using System.Threading.Tasks;

using Mirilix.Core.Logger;

using Mirilix.Studio.Client.SDK.Sessions;

namespace Mirilix.Core.Application
{
	/// <summary>
	/// A model wrapping restricted users.
	/// </summary>
	public class SessionRestrictedUsersModel : IRestrictedUsers
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="pUsers">A SessionRestrictedUsers object (the interface to the server).</param>
		public SessionRestrictedUsersModel(SessionRestrictedUsers pUsers)
		{
			// Holds the server interface; every call below forwards to it without extra checks.
			UsersManager					= pUsers;
		}
		/// <summary>
		/// The restricted users manager.
		/// </summary>
		public	SessionRestrictedUsers	UsersManager					{ get; private set; }
		/// <summary>
		/// Update the access for an attendee email.
		/// </summary>
		/// <param name="email">The email of the attendee to update.</param>
		/// <param name="value">The new SessionRestrictedStatus.</param>
		/// <param name="pRefresh">If true, we'll do a full refresh. This is slow but accurate. Otherwise, everything is manipulated locally.</param>
		/// <returns>A task.</returns>
		public async Task 				UpdateAccess(string email, SessionRestrictedStatus value, bool pRefresh = false)
																		{ await UsersManager.UpdateAccess(email, value, pRefresh); }
		/// <summary>
		/// Update multiple users.
		/// </summary>
		/// <param name="list">The list of all users to update.</param>
		/// <returns>bool if successful, false otherwise</returns>
		/// <remarks>You are expected to manipulate RestrictedUsers directly and then once your done with all changes, call this.</remarks>
		public async Task<bool> 		UpdateAccess(List<SessionRestrictedUser> list)
																		{ return await UsersManager.UpdateAccess(list); }
		/// <summary>
		/// The actual list of restricted users.
		/// </summary>
		public List<SessionRestrictedUser> RestrictedUsers				{ get => UsersManager.RestrictedUsers; }
	}
}
