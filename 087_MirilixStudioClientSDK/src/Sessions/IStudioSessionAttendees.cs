using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Studio.API.Model;
using static Mirilix.Studio.Client.SDK.Sessions.ServerState.AttendeeState;

namespace Mirilix.Studio.Client.SDK.Sessions
{
	public interface IStudioSessionAttendees
	{
		/// <summary>
		/// Self is the local attendee. Online reports the connection, not the attendee list.
		/// </summary>
		StudioSessionAttendee.MyAttendee Self { get; set; }

		/// <summary>
		/// Fetches attendees from the server
		/// </summary>
		/// <returns></returns>
		Task<IEnumerable<StudioSessionAttendee>> GetAttendees();

		/// <summary>
		/// Returns whether user is connected to session
		/// </summary>
		bool Online { get; }

		/// <summary>
		/// Sets the status message for your attendee on the server
		/// </summary>
		/// <param name="statusMessage"></param>
		/// <returns></returns>
		Task SetStatusMessage(string statusMessage);

		/// <summary>
		/// Sets the attendee to follow.  Returns false if error.
		/// </summary>
		/// <param name="toFollow"></param>
		/// <returns></returns>
		Task<bool> Follow(SessionAttendeeDto toFollow);

		/// <summary>
		/// Returns to your own view.
		/// </summary>
		/// <returns></returns>
		Task FollowMe();

		// Update attendee cursor position within the active document
		void SendPositionUpdate(PositionUpdate update);

		// Update view status of an attendee in the active document
		void SendViewPositionUpdate(ViewPositionUpdate update);
	}
}
