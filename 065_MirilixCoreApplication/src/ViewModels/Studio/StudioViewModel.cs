using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Analytics;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Studio.Client.SDK.Sessions.ServerState;
using Mirilix.Studio.Services.Interfaces;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The Studio application view model: the host's descriptor, the server list, the logger and
    /// the signed-in user, which the project, session and dialog view models read.
    /// </summary>
    public partial class StudioViewModel : ApplicationViewModel, IStudioViewModel
    {
        private readonly Dictionary<string, int> _projectTabsOpened = new Dictionary<string, int>();
        private StudioUser _studioUser;
        private StudioProjectViewModel _projectViewModel;

        public StudioViewModel(IStudioDescriptor pDescriptor, IServerListManager pServerListManager, IStudioLogger pLogger)
            : base(pDescriptor.MainThreadInvoker)
        {
            Descriptor = pDescriptor;
            ServerListManager = pServerListManager;
            StudioLogger = pLogger;
            SessionViewModel = new StudioSessionViewModel(this);
            SessionViewModel.PropertyChanged += SessionViewModelPropertyChanged;
            SubscribeServerListEvents();
        }

        public event EventHandler<StudioUser> StudioUserUpdated;
        public event EventHandler<bool?> LoggedInStatusUpdated;
        public event EventHandler<bool?> OnlineStatusUpdated;
        public event EventHandler<ProjectTabsOpenedEventArgs> ProjectTabsOpenedCountUpdated;

        public IStudioDescriptor Descriptor { get; }

        public IServerListManager ServerListManager { get; }

        public IStudioLogger StudioLogger { get; }

        /// <summary>
        /// The host's Studio preferences (the dock tab's last view, filters and sorts, closing a project's documents
        /// with its dashboard), which the host keeps with its own preferences and sets here.
        /// </summary>
        public Mirilix.Studio.Client.SDK.StudioUtilities.IStudioPreferences StudioPreferences { get; set; }

        /// <summary>
        /// The session screen's view model; its Session is null while no session is joined.
        /// </summary>
        public StudioSessionViewModel SessionViewModel { get; }

        IStudioSessionViewModel IStudioViewModel.StudioSessionViewModel => SessionViewModel;

        /// <summary>
        /// The signed-in user; null while no one is signed in.
        /// </summary>
        public StudioUser StudioUser
        {
            get { return _studioUser; }
            private set
            {
                if (_studioUser == value)
                {
                    return;
                }
                if (_studioUser != null)
                {
                    _studioUser.OnlineChanged -= StudioUserOnlineChanged;
                }
                _studioUser = value;
                if (_studioUser != null)
                {
                    _studioUser.OnlineChanged += StudioUserOnlineChanged;
                }
                StudioUserUpdated?.Invoke(this, _studioUser);
                LoggedInStatusUpdated?.Invoke(this, IsLoggedIn);
                OnlineStatusUpdated?.Invoke(this, Online);
                NotifyPropertyChanged(nameof(StudioUser));
                NotifyPropertyChanged(nameof(IsLoggedIn));
                NotifyPropertyChanged(nameof(Online));
            }
        }

        public bool IsLoggedIn => StudioUser != null;

        public bool Online => StudioUser?.Online == true;

        /// <summary>
        /// Whether the organisation lets the signed-in user work in Studio (set from the user token's Studio access).
        /// </summary>
        public bool IsStudioOrgAdminEnabled { get; set; }

        /// <summary>
        /// The active server's address, which the ids of its projects and sessions are made with.
        /// </summary>
        public StudioEndpoint Endpoint
        {
            get
            {
                string url = ServerListManager?.Active?.ServerUrl;
                return string.IsNullOrEmpty(url) ? null : new StudioEndpoint(url);
            }
        }

        public ServerConfiguration ServerConfiguration => StudioUser?.ServerConfiguration;

        /// <summary>
        /// The projects joined in this sign-in, by project id: the view model of each.
        /// </summary>
        public Dictionary<string, StudioProjectViewModel> ActiveProjects { get; } = new Dictionary<string, StudioProjectViewModel>();

        /// <summary>
        /// The project joined last (the one shown); null when none is.
        /// </summary>
        public StudioProjectViewModel ProjectViewModel
        {
            get { return _projectViewModel; }
            private set
            {
                if (_projectViewModel != value)
                {
                    _projectViewModel = value;
                    NotifyPropertyChanged(nameof(ProjectViewModel));
                }
            }
        }

        /// <summary>
        /// Joins the project on the server and makes it the active project.
        /// </summary>
        public async Task JoinStudioProject(StudioProjectId pProjectId, StudioUser pUser)
        {
            IAuthenticatedStudioConnection connection = pUser.AuthenticatedConnection;
            await connection.JoinProject(pProjectId);
            StudioProjectInfo info = await connection.GetProjectInfo(pProjectId);
            await JoinStudioProject(info, pUser);
        }

        /// <summary>
        /// Makes the project the active one, creating its view model the first time.
        /// </summary>
        public Task JoinStudioProject(StudioProjectInfo pProjectInfo, StudioUser pUser)
        {
            StudioProjectViewModel projectViewModel;
            if (!ActiveProjects.TryGetValue(pProjectInfo.Id.Value, out projectViewModel))
            {
                var project = new StudioProject(pUser.Info.Id, pProjectInfo, pUser.AuthenticatedConnection, pUser.Logger,
                    new StudioProjectItemFactory(), pUser.Behaviors);
                projectViewModel = new StudioProjectViewModel(this, project);
                ActiveProjects[pProjectInfo.Id.Value] = projectViewModel;
            }
            ProjectViewModel = projectViewModel;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Drops the project from the joined ones (its tab was closed); the server keeps the user in it.
        /// </summary>
        public Task LeaveProject(IStudioProject pProject)
        {
            if (pProject != null)
            {
                ActiveProjects.Remove(pProject.Info.Id.Value);
                if (ProjectViewModel?.Project == pProject)
                {
                    ProjectViewModel = null;
                }
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Leaves every joined project: the documents of each project's dashboard are closed (after asking, when
        /// pPromptToClose is set, as closing a dashboard does), then the project is dropped from the joined ones.
        /// </summary>
        public async Task LeaveActiveProjects(bool pPromptToClose = true)
        {
            foreach (StudioProjectViewModel projectViewModel in ActiveProjects.Values.ToList())
            {
                projectViewModel.CloseDocumentsWithDashboard(pPromptToClose);
                await LeaveProject(projectViewModel.Project);
            }
        }

        /// <summary>
        /// Creates a session on the server for the signed-in user; it is not joined.
        /// </summary>
        public Task<StudioSessionInfo> CreateSession(Mirilix.Studio.API.Model.SessionCreateDto pSessionCreateDto)
        {
            return StudioUser.AuthenticatedConnection.CreateSession(pSessionCreateDto);
        }

        /// <summary>
        /// The expiry a new session starts from: today at 17:00 (local time), the day and hour the
        /// create-session dialog offers first.
        /// </summary>
        public static DateTime GetDefaultSessionExpirationDate()
        {
            return DateTime.Today.AddHours(17);
        }

        /// <summary>
        /// The signed-in user's groups, or with a project id the project's groups; includeUnapprovedStudioGroups adds
        /// the user's own groups that the project does not have yet.
        /// </summary>
        public async Task<List<StudioGroup>> GetGroups(string pProjectId = null, bool includeUnapprovedStudioGroups = false)
        {
            IAuthenticatedStudioConnection connection = StudioUser.AuthenticatedConnection;
            if (string.IsNullOrEmpty(pProjectId))
            {
                return (await connection.GetGroups()).ToList();
            }

            var groups = (await connection.GetProjectGroups(new StudioProjectId(Endpoint, pProjectId))).ToList();
            if (includeUnapprovedStudioGroups)
            {
                foreach (var group in await connection.GetGroups())
                {
                    if (groups.All(projectGroup => projectGroup.Name != group.Name))
                    {
                        groups.Add(group);
                    }
                }
            }
            return groups;
        }

        /// <summary>
        /// One group with its members: the signed-in user's (kept in StudioUser.Groups), or with a project id the
        /// project's.
        /// </summary>
        public Task<StudioGroup> GetGroup(string pGroupName, string pProjectId = null)
        {
            if (string.IsNullOrEmpty(pProjectId))
            {
                return StudioUser.GetGroup(pGroupName);
            }

            IAuthenticatedStudioConnection connection = StudioUser.AuthenticatedConnection;
            return connection.GetProjectGroup(new StudioProjectId(Endpoint, pProjectId), pGroupName);
        }

        /// <summary>
        /// The number of tabs open on the project (its dashboard and its documents).
        /// </summary>
        public int ProjectTabsOpenedCount(string pProjectId)
        {
            int count;
            return pProjectId != null && _projectTabsOpened.TryGetValue(pProjectId, out count) ? count : 0;
        }

        public void AddTabCount(string pProjectId)
        {
            SetTabCount(pProjectId, ProjectTabsOpenedCount(pProjectId) + 1);
        }

        public void RemoveTabCount(string pProjectId)
        {
            SetTabCount(pProjectId, Math.Max(0, ProjectTabsOpenedCount(pProjectId) - 1));
        }

        private void SetTabCount(string pProjectId, int pCount)
        {
            if (pCount == 0)
            {
                _projectTabsOpened.Remove(pProjectId);
            }
            else
            {
                _projectTabsOpened[pProjectId] = pCount;
            }
            ProjectTabsOpenedCountUpdated?.Invoke(this, new ProjectTabsOpenedEventArgs(pProjectId, pCount));
        }

        private void StudioUserOnlineChanged(object pSender, EventArgs pArgs)
        {
            OnlineStatusUpdated?.Invoke(this, Online);
            NotifyPropertyChanged(nameof(Online));
        }

        /// <summary>
        /// Opens the join-by-id dialog (a session's or a project's id).
        /// </summary>
        public IBBCommand JoinByIdCommand => _joinByIdCommand ?? (_joinByIdCommand = new RelayCommand<object>(pArg => Descriptor.DialogService.PresentJoinByIDDialog(new JoinByIDViewModel(this))));

        /// <summary>
        /// Joins the session of the given info as the user (see the id form).
        /// </summary>
        public Task<bool> JoinStudioSession(StudioSessionInfo pSessionInfo, StudioUser pUser, bool pThrowOnFailure = false, AnalyticsEventAccumulator pAccumulator = null)
        {
            return JoinStudioSession(pSessionInfo.Id, pUser, pThrowOnFailure, pAccumulator);
        }

        /// <summary>
        /// Joins the session as the user: it connects (the server logs the user in to it) and becomes the session
        /// view model's session, the session joined before is left. Returns whether it is joined; a failure is shown
        /// to the user, or with pThrowOnFailure handed to the caller.
        /// </summary>
        public async Task<bool> JoinStudioSession(StudioSessionId pSessionId, StudioUser pUser, bool pThrowOnFailure = false, AnalyticsEventAccumulator pAccumulator = null)
        {
            StudioSession current = SessionViewModel.Session;
            if (current != null && current.Id.Value == pSessionId.Value && current.Online)
            {
                return true;
            }

            pAccumulator?.TimerStart("join_duration_ms");
            try
            {
                IAuthenticatedStudioConnection connection = pUser.AuthenticatedConnection;
                if (connection == null)
                {
                    throw new StudioOfflineException("Sessions cannot be joined offline");
                }

                StudioSessionInfo info = await connection.GetSessionInfo(pSessionId);
                var session = new StudioSession(pUser, pSessionId, info, new SessionPathsProvider(pUser.Behaviors.SessionCacheRootPathProvider));
                await session.Data.Connect(connection);

                if (current != null)
                {
                    await current.Leave();
                }
                SessionViewModel.Session = session;
                return true;
            }
            catch (Exception ex)
            {
                StudioLogger?.ErrorException("Exception joining studio session.", ex);
                if (pThrowOnFailure)
                {
                    throw;
                }
                await Descriptor.DialogService.PresentMessage(ex.Message, DialogMessageEnum.Err);
                return false;
            }
            finally
            {
                pAccumulator?.TimerFinalize("join_duration_ms");
            }
        }

        /// <summary>
        /// Joins the project on the server, makes it the active project and shows its dashboard; true when it is the
        /// active project.
        /// </summary>
        public async Task<bool> JoinAndOpenStudioProject(StudioProjectId pProjectId, StudioUser pUser)
        {
            await JoinStudioProject(pProjectId, pUser);
            ProjectViewModel?.SetDashboardActivated();
            return ProjectViewModel != null;
        }

        /// <summary>
        /// The server no longer has the session: it is dropped from the session view when it is the joined one.
        /// </summary>
        public void OnSessionNoLongerExists(string pSessionId)
        {
            StudioLogger?.Info("Session no longer exists: " + pSessionId);
            if (SessionViewModel.Session?.Id.Value == pSessionId)
            {
                SessionViewModel.Session = null;
            }
        }

        private IBBCommand _joinByIdCommand;

        public event EventHandler<List<StudioProjectInfo>> ProjectListUpdated;
        public event EventHandler<List<StudioSessionInfo>> SessionListUpdated;
        public event EventHandler<List<StudioProjectInfo>> ProjectNotJoinedListUpdated;
        public event EventHandler<List<StudioSessionInfo>> SessionNotJoinedListUpdated;
        public event EventHandler<Dictionary<string, int>> AlertListUpdated;

        /// <summary>
        /// Reads the signed-in user's joined projects and the projects they can join from the server and hands each
        /// list to its event; with pOnlyNotJoined only the projects not joined. Nothing is read offline.
        /// </summary>
        public async Task RefreshProjectLists(bool pOnlyNotJoined = false)
        {
            StudioUser user = StudioUser;
            if (user == null || !user.Online)
            {
                return;
            }

            if (!pOnlyNotJoined)
            {
                List<StudioProjectInfo> projects = await user.GetProjects();
                ProjectListUpdated?.Invoke(this, projects);
            }
            List<StudioProjectInfo> projectsNotJoined = await user.GetProjectsNotJoined();
            ProjectNotJoinedListUpdated?.Invoke(this, projectsNotJoined);
        }

        /// <summary>
        /// Reads the signed-in user's joined sessions and the sessions they can join from the server and hands each
        /// list to its event; with pOnlyNotJoined only the sessions not joined. Nothing is read offline.
        /// </summary>
        public async Task RefreshSessionLists(bool pOnlyNotJoined = false)
        {
            IAuthenticatedStudioConnection connection = StudioUser?.AuthenticatedConnection;
            if (connection == null)
            {
                return;
            }

            if (!pOnlyNotJoined)
            {
                var sessions = (await connection.GetSessionsJoined()).ToList();
                SessionListUpdated?.Invoke(this, sessions);
            }
            var sessionsNotJoined = (await connection.GetSessionsNotJoined()).ToList();
            SessionNotJoinedListUpdated?.Invoke(this, sessionsNotJoined);
        }

        /// <summary>
        /// Reads the signed-in user's alerts from the server and hands on the number of unread ones of each session,
        /// by the session's id. Nothing is read offline.
        /// </summary>
        public async Task RefreshAlerts()
        {
            StudioUser user = StudioUser;
            if (user == null || !user.Online)
            {
                return;
            }

            var unreadAlerts = new Dictionary<string, int>();
            foreach (var alert in await user.GetAlerts())
            {
                if (alert.Read || alert.Dismissed || string.IsNullOrEmpty(alert.SessionPublicID))
                {
                    continue;
                }
                int count;
                unreadAlerts.TryGetValue(alert.SessionPublicID, out count);
                unreadAlerts[alert.SessionPublicID] = count + 1;
            }
            AlertListUpdated?.Invoke(this, unreadAlerts);
        }

        public event EventHandler<bool?> InSessionViewStatusUpdated;
        public event EventHandler<string> SessionTitleUpdated;

        /// <summary>
        /// Whether a session is joined (the session view shows it).
        /// </summary>
        public bool IsLoggedInSession => SessionViewModel.Session != null;

        /// <summary>
        /// The joined session's name; null while no session is joined.
        /// </summary>
        public string CurrentSessionTitle => SessionViewModel.SessionTitle;

        private void SessionViewModelPropertyChanged(object pSender, System.ComponentModel.PropertyChangedEventArgs pArgs)
        {
            if (pArgs.PropertyName != nameof(StudioSessionViewModel.Session))
            {
                return;
            }
            InSessionViewStatusUpdated?.Invoke(this, IsLoggedInSession);
            SessionTitleUpdated?.Invoke(this, CurrentSessionTitle);
            NotifyPropertyChanged(nameof(IsLoggedInSession));
            NotifyPropertyChanged(nameof(CurrentSessionTitle));
        }
    }
}
