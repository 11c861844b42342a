#region Usings
using Mirilix.Core.Graphics;
using DradeZa.Util;
using Mirilix.Studio.Data.ResponseObjects;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
#endregion

namespace Mirilix.Studio.Client {
	/// <summary> Controls the user list of session attendees. </summary>
	public class SessionAttendees : IEnumerable<IStudioSessionAttendee> {
		#region Private Members

		/// <summary> Session the attendee is currently in. </summary>
		private readonly IStudioSession m_Session;

		/// <summary> List of session attendees. </summary>
		private readonly List<IStudioSessionAttendee> m_SessionAttendees;

		/// <summary> The session attendee objects contained in the session. </summary>
		private IEnumerable<SessionAttendee> m_StudioSessionAttendees;

		/// <summary> User ID of the role. </summary>
		private int m_RoleUserID;

		#endregion

		#region Publically accessible Delegates and Events

		public Action<IStudioSessionAttendee> OnAttendeeAdded;
		public Action OnFolloweeChanged;
		public Action OnStartingFollowing;
		public Action UpdateButtonsAction;

		#endregion

		#region Constructors

		/// <summary> Constructor. </summary>
		/// <param name="pSession"> Session. </param>
		public SessionAttendees(IStudioSession pSession) {
			m_Session = pSession;
			m_SessionAttendees = new List<IStudioSessionAttendee>();
			m_RoleUserID = -1;
			// These handlers stay attached to the shared client until Unsubscribe is called, and
			// they keep this instance reachable until then.
			StudioManager.Client.AttendeeUpdatedEvent += StudioClient_AttendeeUpdatedEvent;
			StudioManager.Client.PositionUpdatedEvent += StudioClient_PositionUpdatedEvent;
			StudioManager.Client.FolloweeUpdatedEvent += StudioClient_FolloweeUpdatedEvent;
			StudioManager.Client.FollowRequestedEvent += StudioClient_FollowRequestedEvent;

			// Blocks the constructing thread until the first fetch or cache load completes.
			RefreshSessionAttendeeList(false);
		}

		#endregion

		#region Public Properties

		/// <summary> Session the attendee is currently in. </summary>
		public IStudioSession Session {
			get {
				return m_Session;
			}
		}

		/// <summary> Number of session attendees in the local session dictionary array. </summary>
		public int Count {
			get {
				return m_SessionAttendees.Count;
			}
		}

		/// <summary> Gets the followee of this user. -1 if the user is not following anybody. </summary>
		public int Followee {
			get {
				return m_RoleUserID;
			}
		}

		/// <summary> Returns true if any session attendees are following the current user. </summary>
		public bool BeingFollowed {
			get {
				return m_SessionAttendees.Any(pSessionAttendee => pSessionAttendee.Followee == StudioManager.Client.UserID);
			}
		}

		/// <summary> Task that retrieves the list of attendees for the session. </summary>
		public Task RefreshAttendeeTask { get; set; }

		#endregion

		#region IEnumerable Implementation

		public IEnumerator<IStudioSessionAttendee> GetEnumerator() {
			foreach(IStudioSessionAttendee sessionAttendee in m_SessionAttendees) {
				yield return sessionAttendee;
			}
		}

		IEnumerator IEnumerable.GetEnumerator() {
			foreach(IStudioSessionAttendee sessionAttendee in m_SessionAttendees) {
				yield return sessionAttendee;
			}
		}

		/// <summary> Unsubscribes from events list. </summary>
		internal void Unsubscribe() {
			StudioManager.Client.AttendeeUpdatedEvent -= StudioClient_AttendeeUpdatedEvent;
			StudioManager.Client.PositionUpdatedEvent -= StudioClient_PositionUpdatedEvent;
			StudioManager.Client.FolloweeUpdatedEvent -= StudioClient_FolloweeUpdatedEvent;
			StudioManager.Client.FollowRequestedEvent -= StudioClient_FollowRequestedEvent;
		}

		#endregion

		#region Studio Privates

		/// <summary> Updates the session attendee list when a new attendee has entered the session. </summary>
		/// <param name="sender"> The sender. </param>
		/// <param name="e"> Event parameters. </param>
		private void StudioClient_AttendeeUpdatedEvent(object sender, EventArgs e) {
			// pAlert is false only while the local list is still empty, so the first population
			// raises no alerts and later arrivals do.
			RefreshSessionAttendeeList(m_SessionAttendees.Count > 0);
		}

		/// <summary> Updates the attendee's page and cursor position. </summary>
		public void StudioClient_PositionUpdatedEvent(object sender, PositionUpdatedEventArgs e) {
			bool bMoved = false;
			BBPoint oldCursor = BBPoint.Empty;
			IStudioSessionAttendee attendee = FindSessionAttendee(e.UserID);

			if(attendee != null) {
				bMoved = attendee.PagePosition != e.PagePosition || attendee.ThreeDPosition != e.Position3D ||
					attendee.DocumentID != e.DocumentID;
				oldCursor = attendee.CursorPosition;
				attendee.SetPagePosition(e.DocumentID, e.PagePosition, e.Position3D, e.CursorPosition);
			}

			// When the followed user changes document, page or 3D position, this view opens the
			// same place. A cursor-only move just republishes the cursor. If the followee is not
			// in the list, bMoved stays false and the event carries a null attendee.
			if(e.UserID == m_RoleUserID) {
				if(bMoved) {
					m_Session.SessionDocuments.OpenDocument(e.DocumentID, e.PagePosition, e.Position3D, true);
				} else {
					StudioEventPublisher.Instance.CursorUpdated(new SessionFollowCursorUpdatedEventArgs(attendee, oldCursor));
				}
			}
		}

		/// <summary> Changes the user's role within the session. </summary>
		private void StudioClient_FolloweeUpdatedEvent(object sender, FolloweeUpdatedEventArgs e) {
			IStudioSessionAttendee attendee = FindSessionAttendee(e.UserID);
			if (attendee != null) {
				attendee.SetFollowee(e.FolloweeID);
			}

			// Only events about this client change the local followee, and only when it actually
			// differs. A negative FolloweeID means following has stopped.
			if(StudioManager.Client.UserID == e.UserID && m_RoleUserID != e.FolloweeID) {
				m_RoleUserID = e.FolloweeID;

				if(m_RoleUserID < 0) {
					StudioEventPublisher.Instance.OnFollowMode();
				}
			}

			StudioEventPublisher.Instance.OnFollowingModeChanged();
		}

		/// <summary> Handles a request from another user to follow your session. </summary>
		private void StudioClient_FollowRequestedEvent(object sender, FollowRequestedEventArgs eventArgs) {
			IStudioSessionAttendee attendee = FindSessionAttendee(eventArgs.UserID);
			// The prompt is skipped when this client already follows the requester or the
			// requester is not in the list.
			if (attendee != null && m_RoleUserID != eventArgs.UserID) {
				StudioContainer.Instance.Dialogs.AskFollowQuestion
					(attendee.Name, () => Follow(eventArgs.UserID));
			}
		}

		/// <summary> Make this user to request to stop following someone. </summary>
		public void ResetFollowing() {
			// When the follow interaction is active, stopping is handed to the follow-mode handler
			// rather than requesting Follow(-1) directly.
			if(StudioContainer.Instance.CurrentInteractionKeyIsStudioFollow) {
				StudioEventPublisher.Instance.OnFollowMode();
			} else {
				Follow(-1);
			}
		}

		/// <summary> Make this user follow by specifying the UserID of the person that pFolloweeID wants to 
		/// follow. </summary>
		public void Follow(int pFolloweeID) {
			if(StudioManager.Client.Mode == StudioClientMode.OfflineMode) {
				return;
			}

			if(OnStartingFollowing != null) {
				OnStartingFollowing();
			}

			int followee;
			// A zero return means success. The followee the server reports back is stored, which
			// may differ from pFolloweeID.
			if(StudioManager.Client.SetFollowee(pFolloweeID, out followee) == 0) {
				if(m_RoleUserID != followee) {
					m_RoleUserID = followee;
					// A negative followee means nobody is followed, so there is no view to open.
					if(m_RoleUserID >= 0) {
						IStudioSessionAttendee attendee = FindSessionAttendee(m_RoleUserID);
						if(attendee != null) {
							m_Session.SessionDocuments.OpenDocument(attendee.DocumentID, attendee.PagePosition, attendee.ThreeDPosition,
								true);
						}
						if(OnFolloweeChanged != null) {
							OnFolloweeChanged();
						}
					}
				}
			} else {
				StudioContainer.Instance.Dialogs.DoErrorMessage(StudioManager.Client.LastError);
			}

			// Raised on success and on failure alike. It is not raised in offline mode, where the
			// method returns early.
			StudioEventPublisher.Instance.OnFollowingModeChanged();
		}

		#endregion

		#region Public Methods

		public void RefreshSessionAttendeeList(bool pAlert) {
			// GetResult rethrows the fetch's own exception, while the overload below uses Wait,
			// which wraps it in an AggregateException. Both block the calling thread until the
			// fetch ends.
			CheckOrGetAttendeeTask().GetAwaiter().GetResult();
			FinishRefreshSessionAttendeeList(pAlert);
		}

		/// <summary> Refreshes the session attendee list and performs callback after </summary>
		public void RefreshSessionAttendeeList(bool pAlert, Action pCallback) {
			CheckOrGetAttendeeTask().Wait();
			FinishRefreshSessionAttendeeList(pAlert);

			if(pCallback != null) {
				pCallback();
			}
		}

		/// <summary> Checks to see whether or not the stored value for the refresh task exists and is in the correct status to grab the next task. </summary>
		private Task CheckOrGetAttendeeTask() {
			// A new fetch starts only when there is no task yet or the stored one has finished
			// (RanToCompletion, Canceled or Faulted all rank above Running). A caller that arrives
			// while a fetch is still pending waits on that same task instead of starting a second
			// call to the web service.
			if(RefreshAttendeeTask == null || RefreshAttendeeTask.Status > TaskStatus.Running) {
				RefreshAttendeeTask = Task.Run(new Action(GetSessionAttendees));
			}

			return RefreshAttendeeTask;
		}

		/// <summary> Grabs a list of attendees for the session from the web service if possible, otherwise 
		/// loads the cached list. </summary>
		public void GetSessionAttendees() {
			var attendees = m_Session.StudioWebService.GetSessionAttendees(m_Session.SessionID);
			var email = StudioContainer.Instance.ResolveCredentialsProvider().Email;
			var sessionId = m_Session.SessionID;

			if(attendees != null) {
				m_StudioSessionAttendees = SessionCacheForms.Convert(attendees.SessionAttendees);
				m_Session.SessionCacheService.SaveAttendees(email, sessionId, m_StudioSessionAttendees);
			}
			else {
				m_StudioSessionAttendees = m_Session.SessionCacheService.LoadAttendees(email, sessionId);
			}
		}

		/// <summary> Performs the refresh list using the session attendee list retrieved by the 
		/// GetSessionAttendees method. </summary>
		/// <param name="pAlert"> Represents whether this method should display an alert message
		/// when the session attendee list has been updated.</param>
		public void FinishRefreshSessionAttendeeList(bool pAlert) {
			// The fetch runs on a pool thread, but the attendee list and the UI callbacks are
			// handled on the invoker's thread. A call from any other thread is re-posted there
			// with the same pAlert, and the current call returns.
			if(StudioContainer.Instance.GetInvoker().InvokeRequired) {
				StudioContainer.Instance.GetInvoker().Invoke(new Action<bool>(FinishRefreshSessionAttendeeList), pAlert);
				return;
			}

			try {
				// When the web call returned nothing and the cache had no entry, the local list is
				// left as it was. Even then, the finally block still runs and raises both update
				// events.
				if(m_StudioSessionAttendees == null) {
					return;
				}

				// Attendees are matched by UserID, so an existing entry is updated in place and
				// never duplicated. Attendees missing from the new list are not removed.
				foreach(SessionAttendee sessionAttendee in m_StudioSessionAttendees) {
					IStudioSessionAttendee attendee = FindSessionAttendee(sessionAttendee.UserID);

					if(attendee == null) {
						attendee = new StudioSessionAttendee(this, sessionAttendee, pAlert);
						m_SessionAttendees.Add(attendee);
						if(OnAttendeeAdded != null) {
							OnAttendeeAdded(attendee);
						}
					} else {
						attendee.Update(sessionAttendee, pAlert);
					}
				}

				if(UpdateButtonsAction != null) {
					UpdateButtonsAction();
				}
				
				// The sort runs after UpdateButtonsAction, so that callback sees the list in
				// insertion order.
				m_SessionAttendees.Sort();
			} catch(Exception ex) {
				PDFUtil.Report.Err(ex);
			} finally {
				// When offline, every attendee is marked offline, including any loaded from the
				// cache. This also runs when the refresh threw or returned early.
				if(StudioManager.Client.Mode == StudioClientMode.OfflineMode) {
					m_SessionAttendees.ForEach(pAttendee => pAttendee.OnLine = false);
				}
				
				StudioEventPublisher.Instance.SessionAttendeesUpdated();
				StudioEventPublisher.Instance.SessionAttendeesRefreshCompleted();
			}
		}

		#endregion

		#region User List Status Functions

		/// <summary> Finds the specified session attendee based off UserID. </summary>
		/// <param name="pID"> The string representation of the UserId. </param>
		/// <returns> Data structure containing the users name, userID, and role: Presenter or Participant. </returns>
		public IStudioSessionAttendee FindSessionAttendee(string pID) {
			int id;

			// A non-numeric ID yields null rather than throwing.
			return int.TryParse(pID, out id) ? FindSessionAttendee(id) : null;
		}

		/// <summary> Finds the specified session attendee based off UserID. </summary>
		/// <returns> Data structure containing the users name, userID, and role: Presenter or Participant. </returns>
		public IStudioSessionAttendee FindSessionAttendee(int pID) {
			foreach(IStudioSessionAttendee attendee in m_SessionAttendees) {
				if(attendee.UserID == pID) {
					return attendee;
				}
			}

			return null;
		}

		/// <summary> Finds the specified session attendee based off name. </summary>
		/// <returns> StudioSessionAttendeeInfo containing the users name, userID, and role: Presenter or Participant. </returns>
		public IStudioSessionAttendee FindSessionAttendeeByName(string pName) {
			foreach(IStudioSessionAttendee attendee in m_SessionAttendees) {
				if(attendee.Name == pName) {
					return attendee;
				}
			}

			return null;
		}

		#endregion

		/// <summary> Set all the attendees to offline. </summary>
		public void GoOffline() {
			foreach(IStudioSessionAttendee attendee in this) {
				attendee.OnLine = false;
			}
		}
	}
}
