using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;
using DradeZa;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Studio.Client
{
	public class StudioSessionAttendee : IStudioSessionAttendee, IComparable
	{
		#region Fields
		private readonly SessionAttendees		_sessionAttendees;

		private bool							_hostFlag;	

		private bool							_myAttendee;

		private bool							_isOnline;

		private int								_followee = -1;

		private int								_userID;

		private int								_firstPageIndex = -1;

		private string							_sessionName;

		private string							_email;

		private string							_statusMessage;

		private string							_documentID = null;

		private string							_pagePosition;

		private string							_threeDPosition;

		private string							_cursorPosition;

		private RestrictedStatusEnum			_restrictedStatus;
		#endregion

		#region Constructors
		public StudioSessionAttendee(SessionAttendees pSessionAttendees, SessionAttendee pData, bool pAlert)
		{
			_sessionAttendees = pSessionAttendees;
			_userID = -1;
			_sessionName = null;
			_email = null;
			_isOnline = false;
			_documentID = null;
			_pagePosition = null;
			_cursorPosition = null;
			_firstPageIndex = -1;
			_followee = -1;
			// All fields start at their "unknown" values (-1 or null) before Update fills them in,
			// so FullStatus and Status read as "not following" and "no page" until a position
			// arrives.
			Update(pData, pAlert);
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Whether this attendee is following another attendee.
		/// </summary>
		private bool				IsTargetAttendeeFollowed { get { return Followee >= 0; } }

		/// <summary>
		/// Whether the Session Attendees is currently online in the session
		/// </summary>
		public bool					OnLine { get { return _isOnline; } set { _isOnline = value; } }
		
		/// <summary>
		///  Attendee Session name.
		/// </summary>
		public string				Name { get { return _sessionName; } }		

		/// <summary>
		/// Restricted status for the Attendees accessing the session document.
		/// </summary>
		public RestrictedStatusEnum RestrictedStatus
		{
			get { return _restrictedStatus; }
			set
			{
				if (_restrictedStatus != value)
				{
					_restrictedStatus = value;
					// Subscribers are notified only on a real change, so assigning the same value
					// repeatedly does not raise the event again.
					StudioEventPublisher.Instance.PublishRestrictedStatusChangedEvent();
				}
			}
		}

		/// <summary>
		/// Returns the UserID of the Session Attendee.
		/// </summary>
		public int					UserID { get { return _userID; } }

		/// <summary>
		/// Returns true if the Session Attendess is the host.
		/// </summary>
		public bool					IsHost { get { return _hostFlag; } }

		/// <summary>
		/// Returns the email of the Attendee, if logged in.
		/// </summary>
		public string				Email { get { return _email; } }

		/// <summary>
		/// Returns whether this is this computer's attendee instance.
		/// </summary>
		public bool					MyAttendee { get { return _myAttendee; } }

		/// <summary>
		/// Returns the current status field in a session
		/// </summary>
		public string				StatusMessage { get { return _statusMessage; } }

		/// <summary>
		/// Returns the documentID (local file name) of the session document the Session Attendee is viewing.
		/// </summary>
		public string				DocumentID { get { return _documentID; } }

		/// <summary>
		/// Returns the page postion (zoom, etc.) the Session Attendee is viewing.
		/// </summary>
		public string				PagePosition { get { return _pagePosition; } }	

		/// <summary>
		/// Returns the 3D V2 Session Attendee view's camera position.
		/// </summary>
		public string				ThreeDPosition { get { return _threeDPosition; } }

		/// <summary>
		/// The x/y position (string formatted) of the attendee's cursor.
		/// </summary>
		public BBPoint				CursorPosition
		{
			get
			{
				if (string.IsNullOrEmpty(_cursorPosition))
				{
					return BBPoint.Empty;
				}

				// The cursor is stored as "x|y". For example, "120|45" gives the point (120, 45).
				// Anything other than exactly two parts yields an empty point.
				var lXY = _cursorPosition.Split(StudioContainer.PIPE_CHAR);

				if (lXY == null || lXY.Length != 2)
				{
					return BBPoint.Empty;
				}

				var lX = int.Parse(lXY[0]);
				var lY = int.Parse(lXY[1]);

				return new BBPoint(lX, lY);
			}
		}
		
		/// <summary>
		/// Returns the full status of the attendee as it should be displayed in the session window.
		/// </summary>
		public string				FullStatus
		{
			get
			{
				if (_isOnline)
				{
					// A followee of zero or more takes priority over the document. If the followee
					// cannot be found, the result falls through to an empty string rather than
					// showing the document.
					if (_followee >= 0)
					{
						var lAttendee = _sessionAttendees.FindSessionAttendee(_followee);

						if (lAttendee != null)
						{
							return StudioContainer.Instance.Strings.StrFollowing + " " + lAttendee.Name;
						}
					}
					else if (!string.IsNullOrEmpty(_documentID))
					{
						var lDocument = _sessionAttendees.Session.SessionDocuments.FindSessionDocument(_documentID);

						if (lDocument != null)
						{
							// A value of -1 means no page is known, so only the file name is
							// shown.
							if (_firstPageIndex > -1)
							{
								return lDocument.FileName + " " + StudioContainer.Instance.Strings.StrPage + " "
									   + (_firstPageIndex + 1);
							}
							else
							{
								return lDocument.FileName;
							}
						}
					}

					return string.Empty;
				}
				else
				{
					// Pending and denied states are shown only to a host or full-control user, and
					// only for other attendees who are not the host. Everyone else sees offline.
					if (_sessionAttendees.Session.HostOrFullControl && !_myAttendee && !_hostFlag)
					{
						switch (RestrictedStatus)
						{
							case RestrictedStatusEnum.Pending:
								return StudioContainer.Instance.Strings.StrPending;
							case RestrictedStatusEnum.Deny:
								return StudioContainer.Instance.Strings.StrDenied;
						}
					}

					return StudioContainer.Instance.Strings.StrOffline;
				}
			}
		}

		/// <summary>
		/// Returns the UserID  that this Session Attendee is following.
		/// </summary>
		public int					Followee { get { return _followee; } }

		/// <summary>
		/// Returns a string representation of the Session Attendee's current status.
		/// </summary>
		public string				Status
		{
			get
			{
				if (_isOnline)
				{
					if (IsTargetAttendeeFollowed)
					{
						var lAttendee = SessionAttendees.FindSessionAttendee(Followee);

						if (lAttendee != null)
						{
							return StudioContainer.Instance.Strings.StrFollowing + " " + lAttendee.Name;
						}
					}
					else if (!string.IsNullOrEmpty(DocumentID))
					{
						var lDocument = SessionAttendees.Session.SessionDocuments.FindSessionDocument(DocumentID);

						if (lDocument != null)
						{
							// This is a compact form of the same text, for example "plan.pdf, 3"
							// for page index 2.
							var lStatus = _firstPageIndex > -1 ? 
								$"{lDocument.FileName}, {_firstPageIndex + 1}" : 
								lDocument.FileName;

							return lStatus;
						}
					}

					return string.Empty;
				}
				else
				{
					var lStatus = StudioContainer.Instance.Strings.StrOffline;

					//	Modify the status only for the restricted sessions, when the user is the host.
					if (_sessionAttendees.Session.HostOrFullControl && !_myAttendee && !_hostFlag)
					{
						switch (RestrictedStatus)
						{
							case RestrictedStatusEnum.Pending:
								lStatus = StudioContainer.Instance.Strings.StrPending;
								break;
							case RestrictedStatusEnum.Deny:
								lStatus = StudioContainer.Instance.Strings.StrDenied;
								break;
						}
					}

					return lStatus;
				}
			}
		}

		#endregion

		#region Public Methods		
		/// <summary>
		/// Updates the StudioSessionAttendee from new session attendee data.
		/// </summary>
		/// <param name="pData">The new session attendee data.</param>		
		/// <param name="pAlert">True if we want to flash the window.</param>
		public void Update(SessionAttendee pData, bool pAlert)
		{
			_userID = pData.UserID;			
			// The session name falls back to the default name when none is set.
			_sessionName = pData.SessionName ?? pData.DefaultName;
			_email = pData.Email;
			
			// Any positive status counts as online. The flash event is raised only when the online
			// state flips and the caller asks for an alert.
			bool isNowOnline = pData.Status > 0;
			if (isNowOnline != _isOnline)
			{
				_isOnline = isNowOnline;
				if (pAlert)
				{
					StudioEventPublisher.Instance.PublishAttendeeFlashEvent();
				}
			}

			_hostFlag = pData.Host == 1;
			// This goes through the property setter, so the restricted-status event is published
			// only when the value differs from the current one.
			RestrictedStatus = (RestrictedStatusEnum)pData.RestrictedStatus;
			_myAttendee = pData.Self == 1;
			_statusMessage = pData.StatusMessage;

			// The self-update event is raised on every update of this computer's attendee, even if
			// its status message did not change.
			if (_myAttendee)
			{
				StudioEventPublisher.Instance.PublishSelfAttendeeUpdate(new SessionAttendeeStatusUpdatedEventArgs(_statusMessage));
			}
		}

		/// <summary>
		/// Sets the document, page, 3D and cursor position the attendee is viewing.
		/// </summary>
		/// <param name="pDocumentID"></param>
		/// <param name="pPagePosition"></param>
		/// <param name="pCursorPosition"></param>
		/// <param name="p3DPosition"></param>
		public void SetPagePosition(string pDocumentID, string pPagePosition, string p3DPosition, string pCursorPosition)
		{
			var lChanged = false;
			if (_documentID != pDocumentID)
			{
				this._documentID = pDocumentID;
				lChanged = true;
			}

			if (_pagePosition != pPagePosition)
			{
				this._pagePosition = pPagePosition;
				// The first page index is only recomputed when the page position string actually
				// changes. The status text shows it as one-based, so an index of 0 is displayed as
				// page 1.
				_firstPageIndex = StudioContainer.Instance.GetPageIndexFromPagePosition(pPagePosition);
				lChanged = true;
			}

			// The 3D and cursor positions are always overwritten, but they never raise the
			// view-change event on their own. Only a document or page change does.
			this._threeDPosition = p3DPosition;
			this._cursorPosition = pCursorPosition;
			if (lChanged) StudioEventPublisher.Instance.PublishSessionAttendeeViewChangeEvent();
		}

		/// <summary>
		/// We want to put the host as the top attendee otherwise just sort
		/// by Session name
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public int CompareTo(object obj)
		{
			// The host always sorts first. After that, online attendees come before offline ones,
			// and within each group attendees are ordered by session name.
			if (_hostFlag)
			{
				return -1;
			}
			else if (obj is IStudioSessionAttendee)
			{
				if ((obj as StudioSessionAttendee)._hostFlag)
				{
					return 1;
				}
				else if (_isOnline == (obj as StudioSessionAttendee)._isOnline)
				{
					return _sessionName.CompareTo((obj as StudioSessionAttendee)._sessionName);
				}
				else if (_isOnline)
				{
					return -1;
				}
				else
				{
					return 1;
				}
			}
			else
			{
				return 1;
			}
		}

		/// <summary>
		/// Called to follow this attendee.
		/// </summary>
		public void Follow()
		{
			_sessionAttendees.Follow(_userID);
		}

		public void FollowMe()
		{
			// Any current following is cleared before this client asks others to follow it.
			if (IsTargetAttendeeFollowed)
			{
				SessionAttendees.ResetFollowing();
			}

			StudioManager.Client.FollowMe();
		}

		/// <summary>
		/// Sets the UserID that this attendee is following.
		/// </summary>
		public void SetFollowee(int pFollowee)
		{
			// Pass -1 to mark that this attendee is not following anyone.
			_followee = pFollowee;
		}
		#endregion
		
		#region Public Properties

		public SessionAttendees SessionAttendees
		{
			get { return _sessionAttendees; }
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Determine if a given sessione status is one one of the default ones (those that don't require a cached value).
		/// </summary>
		/// <param name="pStatus"></param>
		/// <returns></returns>
		public static bool IsSessionStatusDefault(string pStatus)
		{
			// Null, empty and the three built-in strings count as defaults. The comparison ignores
			// case, so "finished" matches the built-in finished string.
			if (string.IsNullOrEmpty(pStatus) ||
				string.Compare(pStatus, StudioContainer.Instance.Strings.StrFinished, StringComparison.OrdinalIgnoreCase) == 0 ||
				string.Compare(pStatus, StudioContainer.Instance.Strings.StrWaiting, StringComparison.OrdinalIgnoreCase) == 0 ||
				string.Compare(pStatus, StudioContainer.Instance.Strings.StrReviewing, StringComparison.OrdinalIgnoreCase) == 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Updates the session status messages cache in the preferences.
		/// </summary>		
		public static void UpdateSessionStatusCache(string pStatus)
		{
			// Attendee status is passed to hosts in a pipe-delimited list, so make sure there are no errant "|" char

			pStatus = pStatus.Replace(StudioContainer.PIPE_CHAR, ' ');

			if (IsSessionStatusDefault(pStatus))
			{
				//	No need to cache defauilts
				return;
			}
			
			// The cache is read without defaults, so the rebuilt preference string only ever holds
			// custom messages.
			var list = SessionStatusesCache(false, false);

			// Duplicates are not written again. Matching here is case-sensitive, unlike the
			// default check.
			if (list.Contains(pStatus) == false)
			{
				list.Add(pStatus);
				list.Sort();

				var lCachedStatus = string.Empty;
				// The list is re-joined with the pipe character, skipping empty entries, so the
				// stored string never has leading or doubled pipes.
				foreach (var lStatus in list)
				{
					if (!string.IsNullOrEmpty(lStatus))
						//  This protects against the user trying to add an empty string to the options
					{
						if (string.IsNullOrEmpty(lCachedStatus))
						{
							lCachedStatus = lStatus;
						}
						else
						{
							lCachedStatus = lCachedStatus + StudioContainer.PIPE_CHAR + lStatus;
						}
					}
				}

				APreferences.Keg.SessionStatuses = lCachedStatus;
			}
		}

		/// <summary>
		/// Reads the list of session status messages that the user has previously
		/// connected with from the preferences.
		/// </summary>
		/// <returns>List of Session Status Messages.</returns>
		public static List<string> SessionStatusesCache(bool pIncludeDefaults, bool pIncludeCustomize)
		{
			var cachedStatus = APreferences.Keg.SessionStatuses;

			var cachedList = new List<string>();

			if (!string.IsNullOrEmpty(cachedStatus))
			{
				// The preference holds one pipe-delimited string. For example, "Busy|On call"
				// becomes two entries.
				cachedList.AddRange(cachedStatus.Split(StudioContainer.PIPE_CHAR));
			}

			if (pIncludeDefaults)
			{
				cachedList.Add(StudioContainer.Instance.Strings.StrFinished);
				cachedList.Add(StudioContainer.Instance.Strings.StrWaiting);
				cachedList.Add(StudioContainer.Instance.Strings.StrReviewing);
				// Only the cached entries and the three defaults are sorted together. The
				// separator and the customize entry are added afterwards so they always stay at
				// the end of the list.
				cachedList.Sort();

				if (pIncludeCustomize)
				{
					// A lone "-" sits between the statuses and the customize entry, and is only
					// added when defaults are requested.
					cachedList.Add(@"-");
					cachedList.Add(StudioContainer.Instance.Strings.StrCustomize + @"...");
				}
			}

			// Backslashes are stripped and blank or whitespace-only entries are dropped from the
			// returned list, so an empty preference string gives an empty list.
			return cachedList.Select(pStr => pStr.Replace("\\", "")).Where(pStr => !string.IsNullOrWhiteSpace(pStr)).ToList();
		}

		/// <summary>
		/// Remove Status message from the list of statuses.
		/// </summary>
		/// <param name="pStatus">Status to remove.</param>		
		/// <returns>True if removed, false if not (because it's a default status).</returns>
		public static bool RemoveStatusMessage(string pStatus)
		{
			// Attendee status is passed to hosts in a pipe-delimited list, so make sure there are no errant "|" char

			pStatus = pStatus.Replace(StudioContainer.PIPE_CHAR, ' ');

			if (IsSessionStatusDefault(pStatus))
			{
				//	Can't remove defaults
				return false;
			}

			// Reading and rewriting the whole list keeps the stored string sorted and free of
			// empty entries after a removal.
			var list = SessionStatusesCache(false, false);

			if (list.Contains(pStatus))
			{
				list.Remove(pStatus);
				list.Sort();

				var cachedStatus = string.Empty;
				foreach (var status in list)
				{
					if (!string.IsNullOrEmpty(status))
					//  This protects against the user trying to add an empty string to the options
					{
						if (string.IsNullOrEmpty(cachedStatus))
						{
							cachedStatus = status;
						}
						else
						{
							cachedStatus += StudioContainer.PIPE_CHAR + status;
						}
					}
				}

				APreferences.Keg.SessionStatuses = cachedStatus;

				return true;
			}
			else
			{
				return false;
			}
		}
		#endregion
	}
}
