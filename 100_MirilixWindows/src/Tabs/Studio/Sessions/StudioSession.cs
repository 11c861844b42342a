/*
 * Represents one joined collaboration session and coordinates its child components (attendees,
 * documents, history, view, pending uploader) and their shared state. The constructor records the
 * session in the recent-sessions cache and builds three cancellation token sources. It then
 * chooses a permissions model by server version, creates the children under a static lock, makes
 * the uploader the cache's source of pending items and registers events. GoOnline, GoOffline and
 * SessionUpdatedEvent fan state changes out to the children and the docked tabs, and Close tears
 * them down. Markup and popup edits are queued on the uploader, and group and restricted-user
 * queries go to the web service.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Framework;
using Mirilix.Framework.Dialogs;
using DradeZa.Annotations;
using DradeZa.Remote;
using DradeZa.Util;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.Cache.Services;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Views;
using IStudioSessionPermissions = Mirilix.Studio.Client.IStudioSessionPermissions;
using OrganizationUnitType = Mirilix.Studio.Client.OrganizationUnitType;
using OrganizationUnit = Mirilix.Studio.Client.OrganizationUnit;
using StudioSessionRestrictedAttendee = Mirilix.Studio.Client.StudioSessionRestrictedAttendee;
using StudioContainer = Mirilix.Windows.Tabs.Studio.Models.StudioContainer;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
	using Markup = Mirilix.Studio.Data.ResponseObjects.Markup;
	using Redline = Mirilix.Framework.Redline;
	using UIState = Mirilix.Studio.Client.UIState;
	using IStudioWebService = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IStudioWebService;
	using SessionAttendees = Mirilix.Windows.Tabs.Studio.Views.SessionAttendees;
	using SessionDocuments = Mirilix.Windows.Tabs.Studio.Views.SessionDocuments;
	using SessionHistory = Mirilix.Windows.Tabs.Studio.Views.SessionHistory;

	public class StudioSession : IStudioSession
	{

		/// <summary>
		/// Cancelled only in Close. It is linked into TransferCancelTokenSource, so closing the
		/// session also cancels every transfer. Exposed as ExitSessionCancelToken.
		/// </summary>
		private CancellationTokenSource GeneralCancelTokenSource;
		/// <summary>
		/// Cancelled by CancelDownload. Unless the session is closing, it is replaced with a fresh
		/// source right after cancellation.
		/// </summary>
		private CancellationTokenSource CancelDownloadTokenSource;
		/// <summary>
		/// Linked source that fires when either the download source or the general source is
		/// cancelled. CancelDownload(false) replaces it, so a token read before a reset is already
		/// cancelled, and only tokens read afterwards see later cancellations.
		/// </summary>
		private CancellationTokenSource TransferCancelTokenSource;
		private SessionMarkupOrderManager _MarkupOrderManager;
		private readonly SessionEventHandlers EventHandlers;
		/// <summary>
		/// Static, so it is shared by every session instance. It serialises creation of the child
		/// components in the constructor and the upload and refresh block in GoOnline.
		/// </summary>
		private static object _instanceLock = new object();
		
		private ISessionCacheService _cacheService;
		private SessionAttendees _SessionAttendees;
		private SessionDocuments _SessionDocuments;
		private SessionHistory _SessionHistory;
		private SessionPendingUploader _SessionUploader;
		private IStudioSessionPermissions _SessionPermissions;
		private IStudioSessionView _SessionView;
		private String _SessionName;
		private Boolean _RestrictAttendees;
		private String _SessionID;
		private String _AttendeeName;
		private StorageLocationType _StorageLocation;
		private StudioServerVersions _Version;
		private DateTime _CreatedDate;

		/// <summary>
		/// Reads the current linked source each time, so its value changes after CancelDownload
		/// resets the sources.
		/// </summary>
		public CancellationToken TransferCancelToken
		{
			get { return TransferCancelTokenSource.Token; }
		}

		public CancellationToken ExitSessionCancelToken
		{
			get { return GeneralCancelTokenSource.Token; }
		}



		public IStudioWebService StudioWebService
		{
			get { return StudioManager.Client.StudioWebService; }
		}

		public SessionAttendees SessionAttendees
		{
			get { return _SessionAttendees; }
			private set { _SessionAttendees = value; }
		}

		public SessionDocuments SessionDocuments
		{
			get { return _SessionDocuments; }
			private set { _SessionDocuments = value; }
		}

		public SessionHistory SessionHistory
		{
			get { return _SessionHistory; }
			private set { _SessionHistory = value; }
		}

		public SessionPendingUploader SessionUploader
		{
			get { return _SessionUploader; }
			private set { _SessionUploader = value; }
		}

		public IStudioSessionPermissions SessionPermissions
		{
			get { return _SessionPermissions; }
			private set { _SessionPermissions = value; }
		}

		public IStudioSessionView SessionView
		{
			get { return _SessionView; }
			private set { _SessionView = value; }
		}

		public IStudioSessionMarkupOrderManager MarkupOrderManager
		{
			// Created on first access and bound to this session. The creation is not done under
			// _instanceLock.
			get
			{
				//lazy initialize
				return _MarkupOrderManager ?? (_MarkupOrderManager = new SessionMarkupOrderManager(this));
			}
		}

		public ISessionCacheService SessionCacheService
		{
			// Created on first access with the container's hostname provider. The constructor uses
			// it through InitFromConstructor before any other field is assigned.
			get
			{
				if (_cacheService != null)
				{
					return _cacheService;
				}

				var hostnameProvider = StudioContainer.Instance.ResolveHostnameProvider();
				var cacheService = new SessionCacheService(hostnameProvider);

				this._cacheService = cacheService;
				return _cacheService;
			}
		}

		public String SessionName
		{
			get { return _SessionName; }
			set { _SessionName = value; }
		}

		public Boolean RestrictAttendees
		{
			get { return _RestrictAttendees; }
			set { _RestrictAttendees = value; }
		}

		public String SessionID
		{
			get { return _SessionID; }
			private set { _SessionID = value; }
		}

		public String AttendeeName
		{
			get { return _AttendeeName; }
			private set { _AttendeeName = value; }
		}

		public StorageLocationType StorageLocation
		{
			get { return _StorageLocation; }
			private set { _StorageLocation = value; }
		}

		public StudioServerVersions Version
		{
			get { return _Version; }
			private set { _Version = value; }
		}

		public DateTime CreatedDate
		{
			get { return _CreatedDate; }
			private set { _CreatedDate = value; }
		}

		public Boolean HostOnly
		{
			// Reads SessionPermissions, which the constructor assigns only for Version1_0 and
			// Version2_0.
			get { return SessionPermissions.Host; }
		}

		public Boolean HostOrFullControl
		{
			get { return SessionPermissions.HostOrFullControl; }
		}

		public IStudioSessionAttendee ActiveAttendee
		{
			// Copies the attendees to a list and returns the first one flagged MyAttendee, or null
			// when none is.
			get
			{
				var x = SessionAttendees.ToList();
				return x.Find(r => r.MyAttendee);
			}
		}

		public StudioSession(string pSessionID, string pSessionName, int? pPermissions, string pAttendeeName, bool pRestrictAttendees, bool pHostOfSession, StorageLocationType pStorageLocationType, int pVersion, DateTime pCreatedDate, string pUserEmail)
		{
			// Runs first so the cache migration finishes before the version 1 permissions are
			// saved to or loaded from that cache further down.
			this.InitFromConstructor(pSessionID, pSessionName, pAttendeeName, pHostOfSession, pVersion);

			HideCreateFromOffline();

			// The transfer source is linked to both of these, so it must be created after them.
			this.CancelDownloadTokenSource = new CancellationTokenSource();
			this.GeneralCancelTokenSource = new CancellationTokenSource();
			this.TransferCancelTokenSource = CancellationTokenSource.CreateLinkedTokenSource(this.CancelDownloadTokenSource.Token, this.GeneralCancelTokenSource.Token);

			this.StorageLocation = pStorageLocationType;
			this.Version = (StudioServerVersions)pVersion;
			this.CreatedDate = pCreatedDate;

			this.SessionID = pSessionID;
			this.SessionName = pSessionName;
			this.AttendeeName = pAttendeeName;
			this.RestrictAttendees = pRestrictAttendees;

			// Version 1 stores an integer permission per session and user email: a value passed in
			// is saved, and a missing one is loaded from the cache. Version 2 builds its
			// permissions from the host flag alone.
			switch(Version)
			{
				case StudioServerVersions.Version1_0:

					if(pPermissions.HasValue) // we've updated the permissions of the session in a constructor
					{
						SessionCacheService.SaveV1Permissions(pSessionID, pUserEmail, pPermissions.Value);
					}
					else
					{
						// load in the permissions based on the client
						pPermissions = SessionCacheService.LoadV1Permissions(pSessionID, pUserEmail);
					}

					// At this point pPermissions holds either the value the caller passed or the
					// one loaded from the cache.
					SessionPermissions = new V1SessionPermissions(this, pHostOfSession, pPermissions.Value);
					break;
				case StudioServerVersions.Version2_0:
					SessionPermissions = new V2SessionPermissions(this, pHostOfSession);
					break;
			}

			// The children receive this session in their constructors, so they are created only
			// after the identity fields and permissions are set.
			lock(_instanceLock)
			{
				EventHandlers = new SessionEventHandlers(this);

				// Create child control.
				SessionAttendees = new SessionAttendees(this);
				SessionDocuments = new SessionDocuments(this);
				SessionHistory = new SessionHistory(this);
				SessionView = new SessionView(this);
				// The uploader shares this session's cache service and is given the user email.
				SessionUploader = new SessionPendingUploader(this, SessionCacheService, pUserEmail);
			}

			// Hands the cache delegates to the uploader's pending deletions and pending markups.
			// This must follow the uploader's creation, which is why it sits after the lock.
			SessionCacheService.SetPendingSource(SessionUploader.GetPendingMarkupDeletions, SessionUploader.GetPendingMarkups);

			// Registered only once every child exists. Close unregisters them.
			EventHandlers.RegisterEvents();

			// Redraws the main display so it reflects the new session.
			Redline.Core.RefreshDisplay();
		}

		/// <summary>
		/// Adds a SessionNode under the signed-in email, with last activity and last connected both
		/// set to the current UTC ticks and the expiration 1000 days later. Owner is 1 when hosting
		/// and 0 otherwise, and the status is 0 with an empty message.
		/// </summary>
		private void InitFromConstructor(string pSessionID, string pSessionName, string pAttendeeName, bool pHostOfSession, int pVersion)
		{
			// Set our cache to the new location if we are migrating
			this.SessionCacheService.MigrateCacheIfNecessary(pSessionID);

			// cache it locally, so we don't need to do an account refresh when we look
			// at recent sessions later
			// we also re-cache on joins, but because in some cases we manipulate the data
			// between caching and joining, we need to re-cache after the join
			StudioManager.StudioCacheService.Add(StudioManager.Credentials.Email, new SessionNode
			{
				AttendeeName = pAttendeeName,
				Name = pSessionName,
				PublicID = pSessionID,
				LastActivity = DateTime.UtcNow.Ticks,
				LastConnected = DateTime.UtcNow.Ticks,
				ExpirationDate = (DateTime.UtcNow + TimeSpan.FromDays(1000)).Ticks,
				Owner = pHostOfSession ? 1 : 0,
				Status = 0,
				StatusMessage = "",
				Version = pVersion
			});
		}

		private static void HideCreateFromOffline()
		{
			// Looks up the docked "Studio" tab and asks its panel to re-evaluate whether attendee
			// status is enabled. Called on construction, GoOffline and GoOnline.
			var tab = Redline.Core.DockTabs["Studio"] as DockTabStudio;
			tab.StudioPanel.UpdateAttendeeStatusEnabledState();
		}

		public void GoOffline()
		{
			// Goes through CancelDownload(false), so in-flight downloads stop and fresh token
			// sources are created for later transfers.
			CancelDownload();
			SessionAttendees.GoOffline();
			SessionDocuments.GoOffline();
			SessionHistory.UpdateFullControlButtons();
			HideCreateFromOffline();
		}

		public void GoOnline()
		{
			// These button refreshes run outside the lock. Uploading and list refreshes run inside
			// it, so they cannot overlap with another session's child construction.
			SessionAttendees.UpdateFullControlButtons();
			SessionHistory.UpdateFullControlButtons();
			HideCreateFromOffline();

			lock(_instanceLock)
			{
				SessionUploader.StartUploading();
				SessionAttendees.RefreshSessionAttendeeList(true);
				SessionDocuments.GoOnline();
				SessionHistory.UpdateHistoryToLatest();
			}
		}

		/// <summary>
		/// Returns false only when the user declines to leave during an active upload. Otherwise it
		/// returns true, even when teardown throws, because the exception is reported and execution
		/// falls through to the final return.
		/// </summary>
		public bool Close(Boolean pOfferCancelBecauseUploading)
		{
			if (pOfferCancelBecauseUploading && SessionUploader.Uploading)
			{
				var view = "LeaveSessionWhileUploading";
				// The prompt is keyed by the view name so the show-again manager can remember the
				// user's choice. Any result other than OK aborts the close.
				if (Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.Yes_No, DialogMessage.DialogMessageEnum.Question, Resources.StrPendingActivityConfirmation, view) != DialogResult.OK)
				{
					return false;
				}
				// Passes true so the download source is cancelled without creating replacement
				// sources, since the session is going away.
				CancelDownload(true);
				SessionUploader.StopUploading();
			}

			try
			{
				SessionDocuments.CloseSessionDocument();												// close our session document

				// Cancelling the general source also cancels the transfer token through the link,
				// so this stops transfers as well as other session tasks.
				GeneralCancelTokenSource.Cancel();													// cancel all tasks

				EventHandlers.UnregisterEvents();

				SessionAttendees.CloseAttendees();
				SessionHistory.CloseHistory();
				
				return true;
			}
			catch(Exception pExc)
			{
				PDFUtil.Report.Err(pExc);
			}

			return true;
		}

		public void CancelDownload()
		{
			CancelDownload(false);
		}

		/// <summary>
		/// Example: with closing=false, the download source is cancelled, which cancels the linked
		/// transfer token. A new download source and a new linked source are then built, and the
		/// old linked source is disposed, so transfers can start again with TransferCancelToken.
		/// </summary>
		public void CancelDownload(Boolean closing)
		{
			CancelDownloadTokenSource.Cancel();

			if (closing)
				return;
			// reset token if we are joining a session and are not closing.
			var oldTransferCancelTokenSource = TransferCancelTokenSource;
			CancelDownloadTokenSource = new CancellationTokenSource();
			TransferCancelTokenSource = CancellationTokenSource.CreateLinkedTokenSource(CancelDownloadTokenSource.Token, GeneralCancelTokenSource.Token);
			oldTransferCancelTokenSource.Dispose();

		}

		/// <summary>
		/// Resolves the document by ID and the markup within it, then delegates to the overload
		/// below.
		/// </summary>
		public Boolean DeleteMarkup(Int32 pMarkupID, Int32 pDocumentID)
		{
			IStudioSessionDocument sessionDocument = SessionDocuments.FindSessionDocument(pDocumentID);
			
			var sessionMarkup = sessionDocument.SessionMarkups.FindMarkup(pMarkupID);

			return DeleteMarkup(sessionDocument, sessionMarkup, pDocumentID);
		}

		public bool DeleteMarkup(IStudioSessionDocument pSessionDocument, IStudioSessionMarkup pMarkup, int pDocumentID)
		{
			// The undo entry is recorded before anything is deleted.
			pSessionDocument.SessionMarkups.AddUndoMarkupID(pMarkup.RemoteMarkup.Markup.NameID, pMarkup.MarkupID);

			// Local file names for the markup and each of its resources are collected up front so
			// they can still be removed if the upload step throws.
			var filesToDelete = new List<string> { pMarkup.RemoteMarkup.GetLocalFileName() };

			if (pMarkup.RemoteMarkup.Resources.Any())
				filesToDelete.AddRange(pMarkup.RemoteMarkup.Resources.Select(r => r.GetLocalFileName()));
			
			try
			{
				SessionUploader.DeleteMarkup(pSessionDocument.DocumentID, pMarkup.GetData(), false);
				if (pSessionDocument != null)
				{
					pSessionDocument.SessionMarkups.DeleteMyMarkup(pMarkup.MarkupID);
				}
				return true;
			}
			finally
			{
				// Runs whether the upload call succeeds or throws. Any exception still propagates
				// after the local files are deleted.
				foreach (var file in filesToDelete) 
				{
					if(File.Exists(file)) 
					{
						File.Delete(file);
					}
				}
			}
		}

		public void UploadPopup(IStudioSessionDocument pSessionDocument, AnnotationPopup pPopup)
		{
			// Does nothing unless the popup has a parent and a document is given. A parent markup
			// with no session markup or no remote markup is skipped silently.
			var popupParent = pPopup.PopupParent;
			if (popupParent != null && pSessionDocument != null)
			{
				var sessionMarkup = pSessionDocument.SessionMarkups.FindMarkup(popupParent);
				if (sessionMarkup != null)
				{
					var remoteMarkup = sessionMarkup.RemoteMarkup;
					// RemoteMarkup is only updated and uploaded when it is set.
					if (remoteMarkup != null)
					{
						// The local remote markup is updated before the upload is queued, so its
						// data matches the values that are sent.
						remoteMarkup.UpdatePopup(pPopup.Open, pPopup.Rectangle);
						SessionUploader.UploadMarkupPopup(remoteMarkup.GetData(), pSessionDocument.DocumentID, pPopup.Open, pPopup.Rectangle.X, pPopup.Rectangle.Y, pPopup.Rectangle.Width, pPopup.Rectangle.Height);
					}
				}
			}
		}

		public void DeletePopup(AnnotationMarkup pParent)
		{
			// Matches the session document whose Document is the markup's document, taking the
			// first match in the session's order.
			if (pParent != null)
			{
				IStudioSessionDocument document = null;
				var markupDoc = pParent.Document;
				foreach (var d in SessionDocuments)
				{
					if (d.Document == markupDoc)
					{
						document = d;
						break;
					}
				}

				if (document != null)
				{
					var sessionMarkup = document.SessionMarkups.FindMarkup(pParent);
					if (sessionMarkup != null)
					{
						var remoteMarkup = sessionMarkup.RemoteMarkup;
						// Marks the popup closed with an empty rectangle, then uploads that same
						// closed, empty state.
						if (remoteMarkup != null) remoteMarkup.UpdatePopup(false, BBRectangleF.Empty);

						if (sessionMarkup.RemoteMarkup != null)
							SessionUploader.UploadMarkupPopup(sessionMarkup.RemoteMarkup.GetData(), document.DocumentID, false, BBRectangleF.Empty.X, BBRectangleF.Empty.Y, BBRectangleF.Empty.Width, BBRectangleF.Empty.Height);
					}
				}
			}
		}

		/// <summary>
		/// registers upload item with the upload manager
		/// IMPORTANT!!! if you add a check here to not upload the markup, make sure you check in CommitMarkupHandler to make sure that the file being removed doesn't point to a pending upload file 
		/// </summary>
		public bool UploadMarkup(AnnotationMarkup pMarkup, int pDocumentID, IStudioSessionMarkup pSessionMarkup, bool isPending = false)
		{
			// The model decides whether an upload is needed. Only then is it queued, and the
			// method returns that same flag.
			MarkupUploadModel markupUploader = new MarkupUploadModel(pMarkup, pDocumentID, pSessionMarkup, this, isPending);
			if (markupUploader.UploadRequired)
				SessionUploader.AddMarkup(markupUploader);
			return markupUploader.UploadRequired;
		}

		public void CopyInvitation()
		{
			// The email is added, in parentheses, only when the client is set to show it and the
			// credential email is non-empty.
			var maybeEmail = StudioManager.Client.ShowEmail ? StudioManager.Credentials.Email : string.Empty;
			if (!string.IsNullOrEmpty(maybeEmail))
				maybeEmail = " (" + maybeEmail + ")";
			var hostnameProvider = StudioManager.HostnameProvider;

			var hostname = hostnameProvider.RedirectHostname;
			// Example: a redirect hostname h with session ID 123 gives "h?ID=123".
			var url = hostname + "?ID=" + SessionID;

			// The attendee name, the email suffix, the session name, the ID and the URL fill
			// format arguments 0 to 4 in that order.
			var txt = string.Format(Resources.StrStudioSessionInviteMessage,
				AttendeeName,
				maybeEmail,
				SessionName,
				SessionID, url);

			Clipboard.SetText(txt);
		}

		public IEnumerable<OrganizationUnit> GetSessionOrganization()
		{
			// Attendees come first, followed by groups. The group half calls the web service each
			// time.
			var list = new List<OrganizationUnit>();

			var attendees = GetSessionAttendees();
			list.AddRange(attendees);

			var groups = GetSessionGroupList();
			list.AddRange(groups);

			return list;
		}

		private List<OrganizationUnit> GetSessionGroupList()
		{
			// Turns each returned group into a Group unit in the Clean state, including groups
			// with no members.
			MirilixCollaborationResponse response = StudioWebService.GetSessionGroups(SessionID);

			List<OrganizationUnit> list = new List<OrganizationUnit>();
			foreach (GroupNode group in response.Groups)
			{
				OrganizationUnit current = new OrganizationUnit();
				current.Name = group.Name;
				current.Type = OrganizationUnitType.Group;
				current.State = UIState.Clean;

				list.Add(current);
			}
			return list;
		}

		public List<OrganizationUnit> GetGroupsWithMembers()
		{
			MirilixCollaborationResponse response = StudioWebService.GetSessionGroups(SessionID);

			List<OrganizationUnit> list = new List<OrganizationUnit>();
			// Unlike GetSessionGroupList, this skips groups whose member list is empty.
			foreach(GroupNode group in response.Groups.Where(x => x.GroupMembers.Any()))
			{
				OrganizationUnit current = new OrganizationUnit();
				current.Name = group.Name;
				current.Type = OrganizationUnitType.Group;
				current.State = UIState.Clean;

				list.Add(current);
			}
			return list;
		}

		private List<OrganizationUnit> GetSessionAttendees()
		{
			// Each attendee becomes a User unit named by its email. State is not set here.
			return this.SessionAttendees.Select(a => new OrganizationUnit() { Name = a.Email, Type = OrganizationUnitType.User}).ToList();
		}

		public IEnumerable<StudioSessionRestrictedAttendee> GetRestrictedUsers()
		{
			var xml = this.StudioWebService.GetSessionRestrictedUsers(SessionID);
			var doc = new XmlDocument();
			// A null resolver stops the XmlDocument from fetching external resources while the
			// response is parsed.
			doc.XmlResolver = null;
			doc.LoadXml(xml);

			// The restricted users are read from the UserNode children of the
			// MirilixCollaborationResponse root.
			var root = doc.SelectSingleNode("MirilixCollaborationResponse");

			return ParseRestrictedUsers(root);
		}

		private List<StudioSessionRestrictedAttendee> ParseRestrictedUsers(XmlNode pRoot)
		{
			var list = new List<StudioSessionRestrictedAttendee>();
			foreach(XmlNode node in pRoot.SelectNodes("UserNode"))
			{
				var email = node.SelectSingleNode("Email");
				var statusNode = node.SelectSingleNode("Status");
				var nameNode = node.SelectSingleNode("Name");
				
				// int.Parse throws when the Status text is not an integer. The parsed number is
				// cast directly to RestrictedStatusEnum.
				var status = int.Parse(statusNode.InnerText);

				var restricted = new StudioSessionRestrictedAttendee();
				// The unit's Name is filled from the Email element.
				restricted.Name = email.InnerText;
				restricted.Type = OrganizationUnitType.RestrictedUser;
				restricted.State = Mirilix.Studio.Client.UIState.Clean;
				restricted.Access = (Mirilix.Studio.Client.RestrictedStatusEnum)status;

				list.Add(restricted);
			}

			return list;
		}

		public String GetProjectID()
		{
			var documents = SessionDocuments.ToList();
			// Uses the first session document whose SourcePath is exactly "Studio Projects". It
			// returns null when there is none or when the info response holds no documents;
			// otherwise it returns the first document's public project ID.
			var documentToCheck = documents.Find(d => d.SourcePath == "Studio Projects");
			if (documentToCheck == null)
				return null;

			var response = StudioManager.Client.StudioWebService.GetSessionDocumentInfo(SessionID, documentToCheck.DocumentID);
			if (response != null && response.SessionDocuments.Count > 0)
				return response.SessionDocuments[0].PublicProjectID;

			return null;
		}

		public void SessionUpdatedEvent(SessionUpdatedEventArgs pArgs)
		{
			// Permissions are updated first so that the loop below passes the new permissions to
			// every document.
			SessionPermissions.SessionUpdated(pArgs.Permissions);

			SessionName = pArgs.SessionName;
			RestrictAttendees = pArgs.RestrictAttendees;

			foreach (var document in SessionDocuments)
			{
				document.UpdatePermissions(SessionPermissions.Permissions);
			}

			SessionView.Invalidate();

			Redline.Core.RefreshDisplay();

			// After the permission change, the measurements tab, the sort button, the full-control
			// buttons, the document list and the studio panel state are each refreshed so they
			// reflect the new permissions and settings.
			var measureTab = Redline.Core.DockTabs["Measurements"] as DockTabMeasure2;
			measureTab.RefreshDisplay(true);
			SessionDocuments.BuildSortButton(); 
			SessionAttendees.UpdateFullControlButtons();
			SessionHistory.UpdateFullControlButtons();
			SessionDocuments.RefreshSessionDocumentList(false);

			var studioTab = Redline.Core.DockTabs["Studio"] as DockTabStudio;
			studioTab.StudioPanel.RefreshSessionState();
		}
	}
}
