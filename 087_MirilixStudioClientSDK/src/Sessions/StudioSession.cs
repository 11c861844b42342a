using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.Client.SDK.Sessions.ServerState;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending.PendingItems;

namespace Mirilix.Studio.Client.SDK.Sessions
{
    /// <summary>
    /// A session the signed-in user has joined: its info, documents, attendees, history and the
    /// user's privileges, kept in step with the server by its server state (Data). The realtime
    /// events that Data receives come back here as the Do... calls, which raise this session's
    /// events.
    /// </summary>
    public partial class StudioSession
    {
        internal readonly StudioUser user;

        /// <summary>
        /// Cancelled when the user leaves the session or is booted from it.
        /// </summary>
        private readonly CancellationTokenSource leaveSessionTokenSource = new CancellationTokenSource();

        private Task<SessionRestrictedUsers> restrictedUsers;

        public StudioSession(StudioUser user, StudioSessionId id, StudioSessionInfo info, SessionPathsProvider pathsProvider)
        {
            this.user = user ?? throw new ArgumentNullException(nameof(user));
            Id = id ?? throw new ArgumentNullException(nameof(id));
            Info = info;
            PathsProvider = pathsProvider;
            PendingItemFactory = new PendingItemFactory(this);
            Logger = user.Logger.GetSubsystemLogger("Session " + id.Value);

            Data = new SessionServerState(this);
            Documents = new StudioSessionDocuments(Data.Documents);
            Attendees = new StudioSessionAttendees(Data.Attendees);
            History = new StudioSessionHistory(Data.History);
        }

        #region Properties

        public StudioSessionId Id { get; }

        /// <summary>
        /// Null until the first join fetched it; the server state then keeps it up to date.
        /// </summary>
        public StudioSessionInfo Info { get; set; }

        /// <summary>
        /// The attendee name this session's attendees see for the user.
        /// </summary>
        public string AttendeeName => Info?.AttendeeName;

        /// <summary>
        /// The user's number in this session, as the login to the session reported it.
        /// </summary>
        public int UserID { get; set; }

        public SessionServerState Data { get; }

        public StudioSessionDocuments Documents { get; }

        public StudioSessionAttendees Attendees { get; }

        public StudioSessionHistory History { get; }

        /// <summary>
        /// The user's privileges in this session (V1 or V2, as the session's version has them);
        /// null until the first connect set them.
        /// </summary>
        public SessionPrivileges MyPermissions { get; private set; }

        public IStudioLogger Logger { get; }

        public SessionPathsProvider PathsProvider { get; }

        public PendingItemFactory PendingItemFactory { get; }

        public ServerConfiguration ServerConfiguration => user.ServerConfiguration;

        public CancellationToken CancelToken => leaveSessionTokenSource.Token;

        public bool RestrictAttendeeAccess => Info != null && Info.Restricted;

        public bool HasExpired { get; set; }

        /// <summary>
        /// True from StartFinalization until the finalization is confirmed or cancelled.
        /// </summary>
        public bool Finalizing { get; private set; }

        /// <summary>
        /// True once the finalization is confirmed: the session is being deleted on the server.
        /// </summary>
        public bool Finalized { get; private set; }

        public bool Online => Data.ConnectionState == ConnectionState.SignedInOnline;

        private IAuthenticatedStudioConnection Connection => user.AuthenticatedConnection;

        #endregion

        #region Events

        /// <summary>
        /// The session's info, privileges or expiry changed.
        /// </summary>
        public event EventHandler Updated;

        /// <summary>
        /// The user was put out of the session; the argument says why.
        /// </summary>
        public event EventHandler<SessionServerState.AttendeeBootType> Booted;

        /// <summary>
        /// An attendee waits for the host to let them in (restricted sessions).
        /// </summary>
        public event EventHandler AttendeePending;

        public event EventHandler MarkupTransferFinished;

        public event EventHandler OnlineStatusChanged;

        #endregion

        #region Server events

        public void DoUpdated()
        {
            Updated?.Invoke(this, EventArgs.Empty);
        }

        public void DoAttendeePending()
        {
            AttendeePending?.Invoke(this, EventArgs.Empty);
        }

        public void DoNotifyMarkupTransferFinished()
        {
            MarkupTransferFinished?.Invoke(this, EventArgs.Empty);
        }

        public void OnlineChanged()
        {
            OnlineStatusChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Leaves the session (its cancel token fires, so the realtime link and its work stop)
        /// and tells the listeners why.
        /// </summary>
        public Task DoBooted(SessionServerState.AttendeeBootType bootType)
        {
            Logger.Info("Booted from session: " + bootType);

            if (bootType == SessionServerState.AttendeeBootType.Finalize)
            {
                Finalized = true;
            }

            leaveSessionTokenSource.Cancel();
            Booted?.Invoke(this, bootType);
            return Task.FromResult(true);
        }

        /// <summary>
        /// The first privileges are taken as they are; later ones are applied to the held object,
        /// so those who hold it see the change. A change of kind (V1 to V2) replaces it.
        /// </summary>
        public Task SetPrivileges(SessionPrivileges privileges)
        {
            if (MyPermissions == null || MyPermissions.GetType() != privileges.GetType())
            {
                MyPermissions = privileges;
            }
            else
            {
                MyPermissions.Update(privileges);
            }

            DoUpdated();
            return Task.FromResult(true);
        }

        public void UpdateAlerts()
        {
            user.UpdateAlerts();
        }

        #endregion

        #region Session changes

        public async Task ChangeName(string newName)
        {
            await Connection.UpdateSessionName(Id, newName);
            Info.Name = newName;
            DoUpdated();
        }

        /// <summary>
        /// A null date removes the session's end date.
        /// </summary>
        public async Task ChangeEndDate(DateTime? newEndDate)
        {
            await Connection.UpdateSessionExpiration(Id, newEndDate);
            Info.SessionEndDate = newEndDate;
            DoUpdated();
        }

        public Task<string> GetManageNotificationsUrl()
        {
            return Connection.GetManageNotificationsUrl(Id);
        }

        public Task Invite(string message, List<string> emails)
        {
            return Connection.SendSessionInvitation(Id, message, emails);
        }

        public Task SendReminder(List<string> emails, string message)
        {
            return Connection.SendSessionInviteReminder(Id, emails, message);
        }

        public async Task UpdateRestrictedAttendees(bool value)
        {
            await Connection.UpdateSessionRestrictedAttendees(Id, value);
            Info.Restricted = value;
            DoUpdated();
        }

        /// <summary>
        /// The manager is made and refreshed once, on the first call; later calls share it.
        /// </summary>
        public Task<SessionRestrictedUsers> GetRestrictedUserManager()
        {
            return restrictedUsers ?? (restrictedUsers = CreateRestrictedUserManager());
        }

        private async Task<SessionRestrictedUsers> CreateRestrictedUserManager()
        {
            var manager = new SessionRestrictedUsers(this, Connection, Logger.GetSubsystemLogger("RestrictedUsers"));
            await manager.Refresh();
            return manager;
        }

        public Task<SessionPermissions> GetPermissionsManager()
        {
            return Data.GetPermissions();
        }

        /// <summary>
        /// Saves the new name as the user's default attendee name on the server.
        /// </summary>
        public Task ChangeDefaultAttendeeName(string attendeeName)
        {
            return user.ChangeDefaultAttendeeName(attendeeName);
        }

        /// <summary>
        /// Adds a document to the session through the upload queue, so it is also added while
        /// offline: the content, after the user's profile state is applied to it (the password opens
        /// protected content), is kept in the session's pending documents until the server has it.
        /// The source is where the document came from (its file or document management path). The
        /// content is copied before this returns, so the caller may close its stream then; a failure
        /// to read or keep it is thrown here, a failure to queue it comes with the task.
        /// </summary>
        public Task AddDocument(string name, string source, Stream content, string password)
        {
            if (content == null)
            {
                throw new ArgumentNullException(nameof(content));
            }

            var data = new PendingDocumentData
            {
                id = new PendingItemId { Guid = Guid.NewGuid(), SessionId = Id },
                Name = name,
                Source = source
            };
            data.Path = PathsProvider.GetPendingDocumentsFileContentPathProvider(Id).GetPath(data.id.Guid);
            Directory.CreateDirectory(Path.GetDirectoryName(data.Path));

            Stream profiled = user.Behaviors.ApplyProfileStatemodels(content, source, password) ?? content;
            try
            {
                using (var cached = File.Create(data.Path))
                {
                    profiled.CopyTo(cached);
                }
            }
            finally
            {
                if (!ReferenceEquals(profiled, content))
                {
                    profiled.Dispose();
                }
            }

            using (var cached = File.OpenRead(data.Path))
            {
                data.Size = cached.Length;
                data.CRC = CRC32.CalculateCRCStream(cached);
            }

            return Data.Uploader.EnqueueForUpload(PendingItemFactory.Instantiate(data));
        }

        /// <summary>
        /// A document still waiting to be uploaded is only dropped from the queue; one the server
        /// has is deleted through the upload queue, so the deletion also survives going offline.
        /// The markups' content hash travels with it, so the server can tell whether others
        /// changed the document's markups meanwhile.
        /// </summary>
        public async Task DeleteDocument(SessionDocumentInfo info, long markupsContentHash)
        {
            if (info.id.IsPending)
            {
                await Data.Uploader.DeletePendingDocument(info.id);
                return;
            }

            var deletion = new PendingDocumentDeletion(new PendingDocumentDeletionData
                                                       {
                                                           id = new PendingItemId { Guid = Guid.NewGuid(), SessionId = Id },
                                                           documentId = info.id,
                                                           CreationTime = DateTime.Now,
                                                           ContentHash = markupsContentHash
                                                       },
                                                       () => Data.Documents.SendRefresh());
            await Data.Uploader.EnqueueForUpload(deletion);
        }

        #endregion

        #region Finalization

        public async Task StartFinalization()
        {
            await Connection.StartFinalization(Id);
            Finalizing = true;
        }

        public async Task CancelFinalization()
        {
            await Connection.CancelFinalization(Id);
            Finalizing = false;
        }

        public async Task ConfirmFinalization()
        {
            await Connection.ConfirmFinalization(Id);
            Finalizing = false;
            Finalized = true;
        }

        #endregion

        /// <summary>
        /// Leaves the session: the realtime link is closed and the session's cancel token fires.
        /// </summary>
        public async Task Leave()
        {
            try
            {
                await Data.Disconnect();
            }
            finally
            {
                leaveSessionTokenSource.Cancel();
            }
        }

        /// <summary>
        /// Reads the session's documents, attendees and history from the server again.
        /// </summary>
        public Task Refresh()
        {
            return Task.WhenAll(Data.Documents.Refresh(), Data.Attendees.Refresh(), Data.History.Refresh());
        }

        /// <summary>
        /// The text an invitation carries: the session's name, its id and the server it is on.
        /// </summary>
        public string GetInvitationStr()
        {
            return $"{Info.Name}{Environment.NewLine}{Id.Value}{Environment.NewLine}{Id.Endpoint.WithoutHttpPrefix}";
        }
    }
}
