using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.API.Model;

namespace Mirilix.Studio.Client.SDK.Sessions
{
	/// <summary>
	/// Class containing RestrictedUsers for a session and exposing functions for fetching/updating them
	/// </summary>
	public class SessionRestrictedUsers
	{
		#region CONSTRUCTORS

		/// <summary>
        /// Sets up the implicit specified parameters
        /// </summary>
        /// <param name="session">Session</param>
        /// <param name="connection">Studio connection</param>
        /// <param name="logger">Logger, can in particular make use of the
        /// Debug delegate found within.</param>
		internal SessionRestrictedUsers(StudioSession session, IAuthenticatedStudioConnection connection, IStudioLogger logger)
		{
			_connection = connection;
			_sessionId = session.Id;
			_session = session;
			_logger = logger;
		}

		#endregion

		#region FUNCTIONS

		/// <summary>
		/// Refreshes restricted users information from Studio.
		/// </summary>
		internal async Task Refresh()
		{
			_logger.Debug("Refreshing");
			if(_connection != null)
			{
				// The list is replaced wholesale on each refresh; until the first refresh,
				// RestrictedUsers stays null.
				var users = await _connection.GetSessionRestrictedUsers(_sessionId);
				RestrictedUsers = users.ToList();
				// Runs after RestrictedUsers is assigned, because the transfer flags are copied
				// from the freshly loaded list.
				await UpdateSessionAttendeeTransferredStatus();
			}
			else
			{
				_logger.Debug("Connection was null while refreshing RestrictedUsers");
			}
		}

		/// <summary>
		/// Updates session attendee status for transferred restrictions
		/// </summary>
		private async Task UpdateSessionAttendeeTransferredStatus()
		{
			var attendees = await _session.Attendees.GetAttendees();

			// A lookup rather than a dictionary, so two attendees sharing one email never throw;
			// every attendee under that email gets the flag.
			var attendeesLookup = attendees.ToLookup(
				attendee => attendee.Email.ToLower(),
				attendee => attendee);
			
			// Attendees with no matching restricted user keep whatever TransferredMarkups value
			// they already had.
			foreach(var restrictedUser in RestrictedUsers)
			{
				if(attendeesLookup.Contains(restrictedUser.Email.ToLower()))
				{
					foreach(var attendee in attendeesLookup[restrictedUser.Email.ToLower()])
					{
						attendee.TransferredMarkups = restrictedUser.TransferredMarkups;
					}
				}
			}
		}
		
		/// <summary>
        /// Updates access status for an attendee.
        /// </summary>
        /// <param name="email">Email of attendee to update.</param>
        /// <param name="value">New SessionRestrictedStatus.</param>
        /// <param name="pRefresh">Indicates whether restricted users should be refreshed after restricted status has been updated.</param>
        public async Task UpdateAccess(string email, SessionRestrictedStatus value, bool pRefresh = false)
		{
			_logger.Debug("Updating access for " + email);
			// Unlike Refresh, this path does not check for a null connection.
			await _connection.UpdateAttendeeAccess(_sessionId, email, value);

			if(pRefresh)
			{
				await Refresh();
			}
		}
		
		public async Task SetAttendeeAccessRestricted(bool value)
		{
			await _session.UpdateRestrictedAttendees(value);
		}

		
		/// <summary>
		/// Updates access status for a collection of users.
		/// </summary>
		/// <param name="pUsers">A list of RestrictedUsers to update.</param>
		public async Task<bool> UpdateAccess(System.Collections.Generic.List<SessionRestrictedUser> pUsers)
		{
			var success = false;
			// An empty or null list makes no call and no refresh, and reports false.
			if (!pUsers.IsNullOrEmpty())
        	{
				_logger.Debug($"Updating access for {pUsers.Count} user(s)");
				
				// The status enum is sent as its integer value.
				var attendeeUpdates = pUsers.Select(user => new SessionAttendeesUpdateDto.SessionAttendee(user.Email, (int)user.RestrictedStatus, user.MarkupAssigneeId)).ToList();
				success = await _connection.UpdateAttendeesAccess(_sessionId, new SessionAttendeesUpdateDto(attendeeUpdates));
				// Refresh runs even when the update reports failure, so the local list mirrors the
				// service either way.
				await Refresh();
			}
    	return success;
		}
		
		#endregion

		#region PROPERTIES

		public List<SessionRestrictedUser> RestrictedUsers { get; private set; }
		
		/// <summary>
        /// Whether restricted access is enabled for the session attendees.
        /// </summary>
        public bool IsAttendeeAccessRestricted => _session.RestrictAttendeeAccess;
        
		#endregion

		#region FIELDS

		private readonly IAuthenticatedStudioConnection _connection;
		private readonly IStudioLogger _logger;
		private readonly StudioSession _session;
		private readonly StudioSessionId _sessionId;

		#endregion
	}
}
