using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Mirilix.Core.Entitlement;
using Mirilix.Core.Logger;
using Mirilix.Core.Localization;

using Mirilix.Studio.Client.SDK.Sessions;
using static Mirilix.Studio.Client.SDK.Sessions.SessionPrivileges;
using Mirilix.Studio.Client.SDK.Sessions.ServerState;

namespace Mirilix.Core.Application
{
	/// <summary>
	/// A model to wrap a studio session. This is used in StudioSessionsViewModel
	/// </summary>
	public class SessionModel : IStudioItemModel
	{
		/// <summary>
		/// Every member reads the wrapped session live rather than keeping copies, so values stay
		/// current after Updated fires.
		/// </summary>
		public SessionModel( StudioSession pSession)
		{
			Session = pSession;
		}
		/// <summary>
		/// The actual session object
		/// </summary>
		public StudioSession			Session							{ get; private set; }
		public	string					Name							{ get => Session.Info.Name; }
		/// <summary>
		/// Sessions are all of type StrSession! "Session".
		/// </summary>
		public	string					Type							{ get => CoreLoc.Translated.StrSession; }
		/// <summary>
		/// Get the ID of the session (only the ID, could be thumbprint or join URL)
		/// </summary>
		/// <returns>session ID</returns>
		public	string					ID								{ get => Session.Info.Id.Value; }
		/// <summary>
		/// Get the total number of users
		/// </summary>
		public	int						TotalUsers						{ get => Session.Attendees.Attendees.Count; }
		/// <summary>
		/// Get the total number of files
		/// </summary>
		public	int						TotalFiles						{ get => Session.Documents.GetCount(); }
		/// <summary>
		/// Get the total file size of the session
		/// </summary>
		public long						TotalFileSize					{ get => Session.Documents.GetDocumentsSync()
																			.Sum(doc => doc.GetData().Size); }
		/// <summary>
		/// Get the version
		/// </summary>
		public int						Version							{ get => Session.Info.Version; }
		/// <summary>
		/// Returns date time session was created.
		/// </summary>
		public DateTime?				CreatedDate						{ get => Session.Info.Created; }
		/// <summary>
		/// Returns the date and time that the session expires.
		/// </summary>
		public DateTime?				ExpirationDate					{ get => Session.Info.SessionEndDate; }
		/// <summary>
		/// Whether or not the session expires by having a set session end date.
		/// </summary>
		public bool						Expires							{ get => Session.Info.SessionEndDate.HasValue;}

		/// <summary>
		/// Change the name of the session.
		/// </summary>
		/// <param name="newName">The new name of the session.</param>
		/// <returns>A task.</returns>
		public async Task				ChangeName(string newName)		{ await Session.ChangeName(newName); }
		/// <summary>
		/// Change the end date of this session. The date must be at least 24 hours in the future.
		/// </summary>
		/// <param name="newEndDate">The full new end date of the session.</param>
		/// <returns>A task.</returns>
		public async Task				ChangeEndDate(DateTime? newEndDate) { await Session.ChangeEndDate(newEndDate); }
		/// <summary>
		/// Returns whatever URL the session supplies; this wrapper adds nothing and passes it
		/// through as is.
		/// </summary>
		public async Task<string>		GetManageNotificationsUrl()		{ return await Session.GetManageNotificationsUrl(); }
		/// <summary>
		/// Restricted attendee access.
		/// </summary>
		public	bool					RestrictAttendeeAccess			{ get => Session.RestrictAttendeeAccess; }
		/// <summary>
		/// Return an IRestrictedUsers
		/// </summary>
		/// <returns>a task with an IRestrictedUsers as the result.</returns>
		public async Task<IRestrictedUsers> GetRestrictedUserManager()	{ return new SessionRestrictedUsersModel(await Session.GetRestrictedUserManager()); }
		/// <summary>
		/// Update restricted attendees.
		/// </summary>
		/// <param name="pRestrictAttendees">The new value.</param>
		/// <returns>A task.</returns>
		public async Task				UpdateRestrictAttendees(bool pRestrictAttendees) { await Session.UpdateRestrictedAttendees(pRestrictAttendees); }
		/// <summary>
		/// Get the attendee name of this session.
		/// </summary>
		public string					AttendeeName					{ get => Session.AttendeeName; }
		/// <summary>
		/// Get the full session ID (this could include the thumbprint or join URL)
		/// </summary>
		/// <returns>the full session ID</returns>
		public	string					FullID							{ get => Session.Id.GetJoinUrl(); }

		/// <summary>
		/// What to do when a session is updated.
		/// </summary>
		public	event EventHandler		Updated							{ add => Session.Updated += value;
																		  remove => Session.Updated -= value; }

		/// <summary>
		/// When the attendee list has no Self entry, the fixed TECHNICAL_USER label is returned in
		/// place of an email, so callers never get null here.
		/// </summary>
		public	string					MyEmail							{ get => Session.Attendees.Self != null ?
																			((StudioSessionAttendee)Session.Attendees.Self).Email:
																			TECHNICAL_USER; }
		/// <summary>
		/// An empty string stands in for a missing host so that display and comparison code need no
		/// null check.
		/// </summary>
		public	string					HostEmail						{ get => Session.Attendees.Host?.Email ?? string.Empty; }
		public async Task				Invite(string pMessage, List<string> pEmails)
																		{ await Session.Invite(pMessage, pEmails); }
		/// <summary>
		/// Single-address convenience overload; it wraps the email in a one-item list and sends it
		/// through the same Session.Invite call as the list overload.
		/// </summary>
		public async Task				Invite(string pMessage, string pEmail)
																		{
																			List<string> emails = new List<string>() { pEmail };
																			await Session.Invite(pMessage, emails);
																		}
		public async Task<IPermissionsModel> GetPermissionsModel()		{ return new SessionPermissionsModel(await Session.GetPermissionsManager()); }
		/// <summary>
		/// Sessions only have session permissions, so any caller that asks for folder permissions
		/// here gets a NotSupportedException and must check the item type first.
		/// </summary>
		public Task<IPermissionsModel>
										GetFolderPermissionsModel()	{ throw new NotSupportedException("Sessions have no folder permissions.");}
		/// <summary>
		/// Sessions have no shared link, so the result is always an already-completed task holding
		/// an empty string.
		/// </summary>
		public Task<string>				GetManageSharedLinkUrl()		{ return Task.FromResult(string.Empty); }
		/// <summary>
		/// A session never has folders, so this is fixed at 0.
		/// </summary>
		public int						TotalFolders					{ get => 0; }
		/// <summary>
		/// These capability checks always return true for a session, whatever the current user's
		/// role.
		/// </summary>
		public bool						CanManageAttendees()			{ return true; }
		public	bool					CanManagePermissions()			{ return true; }
		public bool						CanChangeName()					{ return true; }
		public string					AttendeeAccessLabel				{ get => CoreLoc.Translated.StrAttendees; }
		public string					GetInvitationStr()				{ return Session.GetInvitationStr(); }

		private const string			TECHNICAL_USER					= "Technical User";
	}
}
