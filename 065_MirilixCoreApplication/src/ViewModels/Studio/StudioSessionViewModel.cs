using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.IO;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending.PendingItems;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.TransferOperations;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The session screen's view model: the joined session (null while none is), its chat history,
    /// attendees and documents as the session panels show them, and the commands the panels call.
    /// </summary>
    public class StudioSessionViewModel : AStudioBaseViewModel, IStudioSessionViewModel
    {
        private StudioSession _session;
        private string _chatMessage;
        private bool _sortDocumentsByDate;
        private ObservableCollection<StudioSessionChat> _chatList;
        private ObservableCollection<StudioSessionAttendee> _sessionAttendeesList;
        private List<StudioSessionDocument> _sessionDocumentList;
        private List<string> _pendingDocumentNames = new List<string>();
        private List<AlertDto> _alerts = new List<AlertDto>();

        public StudioSessionViewModel(StudioViewModel pViewModel) : base(pViewModel)
        {
            ChatCommand = new RelayCommandAsync<object>(ChatCommandExecute, o => Session != null && !string.IsNullOrWhiteSpace(ChatMessage));
            ChatSelectedCommand = new RelayCommand<StudioSessionChat>(ChatSelectedCommandExecute);
            AlertSelectedCommand = new RelayCommand<int>(AlertSelectedCommandExecute);
            OpenSessionDocumentCommand = new RelayCommand<StudioSessionDocument>(document => SessionDocumentOpenRequested?.Invoke(this, document));
            FollowAttendeeCommand = new RelayCommandAsync<StudioSessionAttendee>(FollowAttendeeCommandExecute);
            AttendeeSelectedCommand = new RelayCommandAsync<StudioSessionAttendee>(AttendeeSelectedCommandExecute);
            FollowMeCommand = new RelayCommandAsync<object>(o => Session?.Attendees.FollowMe() ?? Task.CompletedTask);
            InviteAttendeesCommand = new RelayCommand<object>(InviteAttendeesCommandExecute);
            SortDocumentsByDateCommand = new RelayCommand<object>(o => SortDocuments(true));
            SortDocumentsAlphabeticallyCommand = new RelayCommand<object>(o => SortDocuments(false));
            FinishSessionCommand = new RelayCommandAsync<object>(FinishSessionCommandExecute, o => Session != null && IsHost);
        }

        /// <summary>
        /// Raised when a chat entry that names a document or markups is selected, so the host shows it.
        /// </summary>
        public event EventHandler<StudioSessionChat> ChatSelected;

        /// <summary>
        /// Raised when one of the session's alerts is selected, so the host shows what it names.
        /// </summary>
        public event EventHandler<AlertDto> AlertSelected;

        /// <summary>
        /// Raised when one of the session's attendees is selected, so the host shows where the attendee is.
        /// </summary>
        public event EventHandler<StudioSessionAttendee> AttendeeSelected;

        /// <summary>
        /// Raised when a session document is to be opened; the host opens it.
        /// </summary>
        public event EventHandler<StudioSessionDocument> SessionDocumentOpenRequested;

        /// <summary>
        /// Raised when a refresh finds a document that is still being added to the session.
        /// </summary>
        public event EventHandler PendingDocumentAdded;

        /// <summary>
        /// The joined session; null while none is.
        /// </summary>
        public StudioSession Session
        {
            get { return _session; }
            set
            {
                if (_session == value)
                {
                    return;
                }
                if (_session != null)
                {
                    _session.Updated -= SessionOnUpdated;
                }
                if (StudioViewModel?.StudioUser != null)
                {
                    StudioViewModel.StudioUser.AlertsChanged -= StudioUserOnAlertsChanged;
                }
                _session = value;
                if (_session != null)
                {
                    _session.Updated += SessionOnUpdated;
                    if (StudioViewModel?.StudioUser != null)
                    {
                        StudioViewModel.StudioUser.AlertsChanged += StudioUserOnAlertsChanged;
                    }
                }
                NotifyPropertyChanged(nameof(Session));
                NotifyPropertyChanged(nameof(SessionTitle));
                NotifyPropertyChanged(nameof(IsHost));
                RefreshLists();
                _ = RefreshAlerts();
            }
        }

        public string SessionTitle => Session?.Info?.Name;

        public bool IsHost => Session != null && Session.MyPermissions.IsHost;

        public bool CanUploadSessionDocuments => Session != null && Session.Online;

        public string ChatMessage
        {
            get { return _chatMessage; }
            set
            {
                if (_chatMessage != value)
                {
                    _chatMessage = value;
                    NotifyPropertyChanged(nameof(ChatMessage));
                }
            }
        }

        public ObservableCollection<StudioSessionChat> ChatList
        {
            get { return _chatList; }
            private set
            {
                _chatList = value;
                NotifyPropertyChanged(nameof(ChatList));
            }
        }

        public ObservableCollection<StudioSessionAttendee> SessionAttendeesList
        {
            get { return _sessionAttendeesList; }
            private set
            {
                _sessionAttendeesList = value;
                NotifyPropertyChanged(nameof(SessionAttendeesList));
            }
        }

        /// <summary>
        /// The session's documents that are on the server, in the order the sort commands chose.
        /// </summary>
        public List<StudioSessionDocument> SessionDocumentList
        {
            get { return _sessionDocumentList; }
            private set
            {
                _sessionDocumentList = value;
                NotifyPropertyChanged(nameof(SessionDocumentList));
            }
        }

        /// <summary>
        /// The names of the documents that are still being added to the session.
        /// </summary>
        public List<string> PendingDocumentNames
        {
            get { return _pendingDocumentNames; }
            private set
            {
                _pendingDocumentNames = value;
                NotifyPropertyChanged(nameof(PendingDocumentNames));
            }
        }

        /// <summary>
        /// The signed-in user's alerts that belong to the joined session and are not dismissed.
        /// </summary>
        public List<AlertDto> Alerts
        {
            get { return _alerts; }
            private set
            {
                _alerts = value;
                NotifyPropertyChanged(nameof(Alerts));
            }
        }

        public IAsyncCommand ChatCommand { get; }

        public ICommand AlertSelectedCommand { get; }

        public ICommand ChatSelectedCommand { get; }

        public ICommand OpenSessionDocumentCommand { get; }

        public IAsyncCommand FollowAttendeeCommand { get; }

        public IAsyncCommand AttendeeSelectedCommand { get; }

        public IAsyncCommand FollowMeCommand { get; }

        public ICommand InviteAttendeesCommand { get; }

        public ICommand SortDocumentsByDateCommand { get; }

        public ICommand SortDocumentsAlphabeticallyCommand { get; }

        public IAsyncCommand FinishSessionCommand { get; }

        /// <summary>
        /// Reads the session's history, attendees and documents again into the lists the panels show.
        /// </summary>
        public void RefreshLists()
        {
            if (Session == null)
            {
                ChatList = null;
                SessionAttendeesList = null;
                NotifyPropertyChanged(nameof(NotJoinedAttendeeList));
                SessionDocumentList = null;
                PendingDocumentNames = new List<string>();
                return;
            }

            ChatList = new ObservableCollection<StudioSessionChat>(Session.History.FilteredHistory.OrderBy(chat => chat.Index));
            SessionAttendeesList = new ObservableCollection<StudioSessionAttendee>(Session.Attendees.Attendees.Values);
            NotifyPropertyChanged(nameof(NotJoinedAttendeeList));

            List<StudioSessionDocument> documents = Session.Documents.GetDocumentsSync().ToList();
            List<string> pendingNames = documents.Where(document => document.IsPending).Select(document => document.Name).ToList();
            bool pendingAdded = pendingNames.Any(name => !PendingDocumentNames.Contains(name));
            SessionDocumentList = SortedDocuments(documents.Where(document => !document.IsPending));
            PendingDocumentNames = pendingNames;
            if (pendingAdded)
            {
                PendingDocumentAdded?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Reads the signed-in user's alerts again and keeps those of the joined session.
        /// </summary>
        public async Task RefreshAlerts()
        {
            StudioSession session = Session;
            if (session == null || !StudioViewModel.Online)
            {
                Alerts = new List<AlertDto>();
                return;
            }

            IEnumerable<AlertDto> alerts = await StudioViewModel.StudioUser.GetAlerts();
            if (session == Session)
            {
                Alerts = alerts.Where(alert => !alert.Dismissed && alert.SessionPublicID == session.Id.Value).ToList();
            }
        }

        private void StudioUserOnAlertsChanged(object pSender, EventArgs pArgs)
        {
            _mainThreadInvoker.BeginInvoke(() => { _ = RefreshAlerts(); });
        }

        private void SessionOnUpdated(object pSender, EventArgs pArgs)
        {
            _mainThreadInvoker.BeginInvoke(RefreshLists);
        }

        /// <summary>
        /// How far the document is open in this program: the state of the open document whose remote document has
        /// the session document's server id, or Closed when none has.
        /// </summary>
        public OpenStatusEnum GetOpenStatus(StudioSessionDocument pDocument)
        {
            int documentId = pDocument.Info.data.DocumentID;
            DradeZa.Remote.StudioRemoteDocument remoteDocument = StudioViewModel.Descriptor.Documents
                .Select(document => document.RemoteDocument)
                .OfType<DradeZa.Remote.StudioRemoteDocument>()
                .FirstOrDefault(remote => remote.DocumentID == documentId);
            switch (remoteDocument?.OpenStatus)
            {
                case DradeZa.Remote.StudioRemoteDocument.OpenStatusEnum.FailedPassword:
                    return OpenStatusEnum.FailedPassword;
                case DradeZa.Remote.StudioRemoteDocument.OpenStatusEnum.Opening:
                    return OpenStatusEnum.Opening;
                case DradeZa.Remote.StudioRemoteDocument.OpenStatusEnum.Open:
                    return OpenStatusEnum.Open;
                case DradeZa.Remote.StudioRemoteDocument.OpenStatusEnum.FullForSession:
                    return OpenStatusEnum.FullForSession;
                default:
                    return OpenStatusEnum.Closed;
            }
        }

        private List<StudioSessionDocument> SortedDocuments(IEnumerable<StudioSessionDocument> pDocuments)
        {
            return _sortDocumentsByDate
                ? pDocuments.OrderByDescending(document => document.Info.data.Uploaded).ToList()
                : pDocuments.OrderBy(document => document.Name, StringComparer.CurrentCultureIgnoreCase).ToList();
        }

        private void SortDocuments(bool pByDate)
        {
            _sortDocumentsByDate = pByDate;
            if (SessionDocumentList != null)
            {
                SessionDocumentList = SortedDocuments(SessionDocumentList);
            }
        }

        private async Task ChatCommandExecute(object pParameter)
        {
            string message = ChatMessage;
            if (Session == null || string.IsNullOrWhiteSpace(message))
            {
                return;
            }

            await StudioViewModel.StudioUser.AuthenticatedConnection.SendChat(Session.Id, new ChatCreateDto
            {
                ChatType = ChatTypeEnum.Chat.ToString(),
                ChatMessage = message
            });
            ChatMessage = string.Empty;
            await Session.History.Refresh();
            RefreshLists();
        }

        private void ChatSelectedCommandExecute(StudioSessionChat pChat)
        {
            if (pChat == null || Session == null)
            {
                return;
            }

            if (pChat.Type == ChatType.LoadMore)
            {
                Session.History.LoadMoreChats().ContinueWith(task => _mainThreadInvoker.BeginInvoke(RefreshLists),
                    TaskContinuationOptions.OnlyOnRanToCompletion);
                return;
            }

            ChatSelected?.Invoke(this, pChat);
        }

        private void AlertSelectedCommandExecute(int pAlertID)
        {
            AlertDto alert = Alerts.FirstOrDefault(a => a.AlertID == pAlertID);
            if (alert != null)
            {
                AlertSelected?.Invoke(this, alert);
            }
        }

        private async Task FollowAttendeeCommandExecute(StudioSessionAttendee pAttendee)
        {
            if (Session == null)
            {
                return;
            }
            if (await Session.Attendees.Follow(pAttendee?.Data))
            {
                StudioViewModel?.RaiseEnableFollow();
            }
        }

        private Task AttendeeSelectedCommandExecute(StudioSessionAttendee pAttendee)
        {
            if (pAttendee != null && Session != null)
            {
                AttendeeSelected?.Invoke(this, pAttendee);
            }
            return Task.CompletedTask;
        }

        private void InviteAttendeesCommandExecute(object pParameter)
        {
            if (Session == null)
            {
                return;
            }
            StudioViewModel.Descriptor.DialogService.PresentAttendeeInvitationDialog(
                new AttendeeMultiInvitationViewModel(StudioViewModel, new SessionModel(Session)));
        }

        private Task FinishSessionCommandExecute(object pParameter)
        {
            if (Session != null)
            {
                StudioViewModel.Descriptor.DialogService.PresentFinishSessionDialog(new FinalizeSessionViewModel(Session, StudioViewModel));
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// The e-mails of the people invited to the joined session who have not joined it; null while no session is
        /// joined.
        /// </summary>
        public List<string> NotJoinedAttendeeList => Session?.Attendees.NotJoinedAttendeeList;

        private IBBCommand _launchSettingsCommand;

        /// <summary>
        /// Opens the joined session's settings dialog (its name, permissions and attendees).
        /// </summary>
        public IBBCommand LaunchSettingsCommand => _launchSettingsCommand ?? (_launchSettingsCommand = new RelayCommand<object>(
            o => StudioViewModel.Descriptor.DialogService.PresentSessionSettingsDialog(new SessionSettingsViewModel(StudioViewModel, new SessionModel(Session))),
            o => Session != null));

        private bool _hyperlinkActive;

        /// <summary>
        /// True while a studio link that the program was started or called with is being handled.
        /// </summary>
        public bool HyperlinkActive
        {
            get { return _hyperlinkActive; }
            set
            {
                if (_hyperlinkActive != value)
                {
                    _hyperlinkActive = value;
                    NotifyPropertyChanged(nameof(HyperlinkActive));
                }
            }
        }

        /// <summary>
        /// Leaves the joined session (StudioViewModel's command).
        /// </summary>
        public IAsyncCommand LeaveSessionCommand => StudioViewModel.LeaveSessionCommand;

        private IAsyncCommand _changeSessionAttendeeAccessCommand;

        /// <summary>
        /// Gives the attendee the other access to the joined session: an allowed attendee is denied, any other one is
        /// allowed. Only a user with full control of the session while online may change it.
        /// </summary>
        public IAsyncCommand ChangeSessionAttendeeAccessCommand => _changeSessionAttendeeAccessCommand ?? (_changeSessionAttendeeAccessCommand =
            new RelayCommandAsync<StudioSessionAttendee>(ChangeSessionAttendeeAccessCommandExecute,
                pAttendee => Session != null && Session.MyPermissions.FullControl && StudioViewModel.Online));

        private async Task ChangeSessionAttendeeAccessCommandExecute(StudioSessionAttendee pAttendee)
        {
            StudioSession session = Session;
            if (session == null || pAttendee == null || pAttendee.Self || pAttendee.Host)
            {
                return;
            }

            SessionRestrictedStatus access = pAttendee.RestrictedStatus == SessionRestrictedStatus.Allow
                ? SessionRestrictedStatus.Deny
                : SessionRestrictedStatus.Allow;
            SessionRestrictedUsers restrictedUsers = await session.GetRestrictedUserManager();
            await restrictedUsers.UpdateAccess(pAttendee.Email, access, true);
            await session.Attendees.Refresh();
            if (session == Session)
            {
                _mainThreadInvoker.BeginInvoke(RefreshLists);
            }
        }

        private IBBCommand _attendeeAccessCommand;

        /// <summary>
        /// Opens the attendee access dialog, where the host grants or refuses the attendees waiting to enter the
        /// joined session.
        /// </summary>
        public IBBCommand AttendeeAccessCommand => _attendeeAccessCommand ?? (_attendeeAccessCommand = new RelayCommand<object>(
            o => StudioViewModel.Descriptor.DialogService.PresentAttendeeAccessDialog(new AttendeeAccessViewModel(StudioViewModel)),
            o => Session != null && Session.MyPermissions.FullControl));

        private IAsyncCommand _sessionReportCommand;

        /// <summary>
        /// Opens the report settings of the joined session; the settings are kept for the session when the dialog
        /// is confirmed.
        /// </summary>
        public IAsyncCommand SessionReportCommand => _sessionReportCommand ?? (_sessionReportCommand = new RelayCommandAsync<object>(
            SessionReportCommandExecute, o => Session != null));

        private Task SessionReportCommandExecute(object pParameter)
        {
            if (Session != null)
            {
                var viewModel = new SessionReportViewModel(StudioViewModel, Session);
                if (StudioViewModel.Descriptor.DialogService.PresentSessionReportDialog(viewModel))
                {
                    viewModel.Options.SaveToPreferences();
                }
            }
            return Task.CompletedTask;
        }
        private IAsyncCommand _uploadSessionDocumentsCommand;

        /// <summary>
        /// Lets the user pick PDF files and adds them to the joined session as new documents; only while the session
        /// is online and the user may add documents to it.
        /// </summary>
        public IAsyncCommand UploadSessionDocumentsCommand => _uploadSessionDocumentsCommand ?? (_uploadSessionDocumentsCommand =
            new RelayCommandAsync<object>(UploadSessionDocumentsCommandExecute, o => CanUploadSessionDocuments && Session.MyPermissions.AddDocuments));

        private Task UploadSessionDocumentsCommandExecute(object pParameter)
        {
            if (Session != null)
            {
                StudioViewModel.Descriptor.DialogService.PresentSystemFileBrowser(UploadSessionDocuments, ".pdf", false, true, true);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Uploads each file to the session under its file name (its CRC and size sent with it), then reads the
        /// session's documents again.
        /// </summary>
        private async Task UploadSessionDocuments(IEnumerable<FileModel> pFiles)
        {
            StudioSession session = Session;
            if (session == null || pFiles == null)
            {
                return;
            }

            foreach (FileModel file in pFiles)
            {
                using (FileStream stream = File.Open(file.FilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    string crc = CRC32.CalculateCRCStream(stream).ToString("x8");
                    stream.Position = 0;
                    ISessionDocumentUploadOperation operation = await StudioViewModel.StudioUser.AuthenticatedConnection.GetSessionDocumentUploadOperation(
                        session.Id,
                        new SessionDocumentCreateDto
                        {
                            CRC = crc,
                            Size = (int)stream.Length,
                            FileName = Path.GetFileName(file.FilePath),
                            Source = file.FilePath
                        },
                        CancellationToken.None);
                    await operation.Upload(stream);
                }
            }

            await session.Documents.Refresh();
            if (session == Session)
            {
                _mainThreadInvoker.BeginInvoke(RefreshLists);
            }
        }
    }
}
