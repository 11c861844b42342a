using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.API.Client.Model.SessionMarkupResources;
using Mirilix.Studio.API.Client.Model.SessionMarkups;
using Mirilix.Studio.API.Client.Model.SessionSequences;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.SignalR;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState
{
	/// <summary>
	/// Events arrive in a BlockingCollection. Consumers take from it while ReceivedRealtimeEvent
	/// signals each arrival.
	/// </summary>
	public interface ISessionRealtimeConnection
	{
		/// <summary>
		/// Currently active realtime connection's ConnectionState.
		/// </summary>
		ConnectionState ConnectionState { get; }

		/// <summary>
		/// Core RealtimeEvent blocking collection.
		/// </summary>
		BlockingCollection<RealtimeEvent> RealtimeEvents { get; }

		/// <summary>
		/// Fired when the server disconnects.
		/// </summary>
		event Action OnDisconnected;

		/// <summary>
		/// Fired when access information about the local attendee is received
		/// </summary>
		event SessionServerState.MyAccessChangedEventHandler MyAccessChanged;

		/// <summary>
		/// Fired each time a Realtime event is received.
		/// </summary>
		event EventHandler ReceivedRealtimeEvent;

		/// <summary>
		/// Starts or resumes checking for Realtime connection activity.
		/// </summary>
		void StartCheckingConnectionOnInactivity();

		/// <summary>
		/// Logs the user into the Realtime connection.
		/// </summary>
		/// <returns></returns>
		Task<LoginToSessionResponse> LoginToSession(string attendeeName = null);

		/// <summary>
		/// Exits the Realtime connection session, server state -not- affected.
		/// </summary>
		/// <returns></returns>
		Task ExitSession();

		/// <summary>
		/// Cleans up Realtime connection singleton.
		/// </summary>
		void CleanupSignalRClient();

		#region Realtime Events Sent
		/// <summary>
		/// If the active session's payment plan is suspended, allows user to download
		/// </summary>
		void SendDocumentRefresh();

		/// <summary>
		/// sends page position
		/// </summary>
		/// <param name="documentId"></param>
		/// <param name="pagePosition"></param>
		/// <param name="position3D"></param>
		/// <param name="cursorPosition"></param>
		void SendPositionUpdate(int? documentId, string pagePosition, string position3D, string cursorPosition);

		/// <summary>
		/// sends view point state
		/// </summary>
		/// <param name="pUserID"></param>
		/// <param name="documentId"></param>
		/// <param name="pPageIndex"></param>
		/// <param name="pAnnotationID"></param>
		/// <param name="pViewXRefID"></param>
		/// <param name="pViewRemoteID"></param>
		/// <param name="pagePosition"></param>
		/// <param name="position3D"></param>
		/// <param name="cursorPosition"></param>
		/// <param name="pShow2DMode"></param>
		void SendViewPositionUpdate(int pUserID, int? documentId, int pPageIndex, int pAnnotationID, int pViewXRefID, int pViewRemoteID, string pagePosition, string position3D, string cursorPosition, bool pShow2DMode);

		/// <summary>
		/// Notifies all attendees in the sessions of the sequences present on this document
		/// </summary>
		/// <param name="sessionDocumentId">Session document Id to notify sequences for</param>
		/// <returns></returns>
		Task NotifySequences(StudioSessionDocumentId sessionDocumentId);

		/// <summary>
		/// Notifies all other attendees about using a 3D View
		/// </summary>
		void Notify3DView(SessionViewId viewId, ThreeDViewDto dto, int userId);

		/// <summary>
		/// Notifies all other attendees about an existing Markup being Popped
		/// </summary>
		/// <param name="pMarkupId">Session Markup ID of the updated Markup</param>
		/// <param name="pageIndex">Index of the Page on which the Markup lives</param>
		/// <param name="popup">New Popup state of the Markup</param>
		/// <returns></returns>
		Task SendPopupUpdate(SessionMarkupId pMarkupId, int pageIndex, string popup);

		/// <summary>
		/// Notifies the server to change the attendee to follow.  Returns the attendee to follow.
		/// </summary>
		Task<bool> Follow(int userIDToFollow);

		/// <summary>
		/// Notifies the server that the local attendee is resuming follow mode
		/// </summary>
		Task FollowMe();
		#endregion
	}
}
