using System;
using System.Threading.Tasks;
using Mirilix.Core.Entitlement.MachineLicense;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Analytics;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Providers;
using Mirilix.Studio.Client.SDK.Sessions;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The Studio view model's commands over the signed-in user, the server list and the dialog service: going
    /// offline, signing out, the server list, joining and leaving sessions and projects.
    /// </summary>
    public partial class StudioViewModel
    {
        private IAsyncCommand _goOfflineCommand;
        private IAsyncCommand _logoutCommand;
        private IBBCommand _showManageServersViewCommand;
        private IBBCommand _showOfflineAccessViewCommand;
        private IAsyncCommand _joinProjectByIdCommand;
        private IBBCommand _createNewSessionCommand;
        private IAsyncCommand _joinSessionCommand;
        private IAsyncCommand _leaveSessionCommand;
        private IAsyncCommand _forgetSessionCommand;
        private IAsyncCommand _forgetProjectCommand;
        private IAsyncCommand _joinProjectCommand;
        private IAsyncCommand _createNewProjectCommand;
        private IAsyncCommand _switchServerCommand;
        private IBBCommand _copySessionIdCommand;
        private IAsyncCommand _copyProjectIdCommand;
        private IAsyncCommand _launchStudioTutorialCommand;
        private IAsyncCommand _manageNotificationsCommand;
        private IAsyncCommand _deleteProjectCommand;
        private IBBCommand _copySessionInviteCommand;

        /// <summary>
        /// Makes the server of the address given as the parameter the active one once the user agrees; the user is
        /// signed out of the server before.
        /// </summary>
        public IAsyncCommand SwitchServerCommand => _switchServerCommand ?? (_switchServerCommand = new RelayCommandAsync<object>(async pArg =>
        {
            string server = (string)pArg;
            if (!Descriptor.DialogService.PresentSwitchServersDialog(server))
            {
                return;
            }

            await Logout();
            SetActive(server);
        }, pArg => pArg is string server && !string.IsNullOrEmpty(server)));

        /// <summary>
        /// Copies the id of the session given as the parameter (the joined session without one) to the clipboard.
        /// </summary>
        public IBBCommand CopySessionIdCommand => _copySessionIdCommand ?? (_copySessionIdCommand = new RelayCommand<object>(pArg =>
        {
            StudioSessionId id = (pArg as StudioSessionInfo)?.Id ?? SessionViewModel.Session?.Id;
            if (id != null)
            {
                System.Windows.Clipboard.SetText(id.Value);
            }
        }, pArg => pArg is StudioSessionInfo || IsLoggedInSession));

        /// <summary>
        /// Copies the invitation to the session given as the parameter (the joined session without one) to the clipboard:
        /// the inviting attendee (with the e-mail address when the account shows it), the session's name and id and the
        /// server's join address for it.
        /// </summary>
        public IBBCommand CopySessionInviteCommand => _copySessionInviteCommand ?? (_copySessionInviteCommand = new RelayCommand<object>(async pArg =>
        {
            StudioSessionInfo info = pArg as StudioSessionInfo ?? SessionViewModel.Session?.Info;
            IAuthenticatedStudioConnection connection = StudioUser?.AuthenticatedConnection;
            if (info == null || connection == null)
            {
                return;
            }

            try
            {
                IdentityDto identity = await connection.GetIdentity();
                string email = identity != null && identity.ShowEmail && !string.IsNullOrEmpty(identity.EmailAddress)
                    ? " (" + identity.EmailAddress + ")"
                    : string.Empty;
                string inviteUrl = connection.HostnameProvider.RedirectHostname + "?ID=" + info.Id.Value;
                string message = string.Format(Mirilix.Core.Localization.Properties.Resources.StrStudioSessionInviteMessage,
                    info.AttendeeName ?? StudioUser.Info.DefaultSessionAttendeeName, email, info.Name, info.Id.Value, inviteUrl);
                System.Windows.Clipboard.SetText(message);
            }
            catch (Exception ex)
            {
                StudioLogger?.ErrorException("Exception copying the session invite.", ex);
            }
        }, pArg => Online && (pArg is StudioSessionInfo || IsLoggedInSession)));

        /// <summary>
        /// Copies the id of the project given as the parameter to the clipboard.
        /// </summary>
        public IAsyncCommand CopyProjectIdCommand => _copyProjectIdCommand ?? (_copyProjectIdCommand = new RelayCommandAsync<object>(pArg =>
        {
            System.Windows.Clipboard.SetText(((StudioProjectInfo)pArg).Id.Value);
            return Task.CompletedTask;
        }, pArg => pArg is StudioProjectInfo));

        /// <summary>
        /// Finishes the joined session (its host only): the session screen's finish command.
        /// </summary>
        public IAsyncCommand FinishSessionCommand => SessionViewModel.FinishSessionCommand;

        /// <summary>
        /// Takes the session whose info is the parameter off the signed-in user's session list, then reads the lists
        /// again.
        /// </summary>
        public IAsyncCommand ForgetSessionCommand => _forgetSessionCommand ?? (_forgetSessionCommand = new RelayCommandAsync<object>(async pArg =>
        {
            await StudioUser.AuthenticatedConnection.ForgetSession(((StudioSessionInfo)pArg).Id);
            await RefreshSessionLists();
        }, pArg => Online && pArg is StudioSessionInfo));

        /// <summary>
        /// Takes the project whose info is the parameter off the signed-in user's project list, then reads the lists
        /// again.
        /// </summary>
        public IAsyncCommand ForgetProjectCommand => _forgetProjectCommand ?? (_forgetProjectCommand = new RelayCommandAsync<object>(async pArg =>
        {
            await StudioUser.AuthenticatedConnection.ForgetProject(((StudioProjectInfo)pArg).Id);
            await RefreshProjectLists();
        }, pArg => Online && pArg is StudioProjectInfo));

        /// <summary>
        /// Deletes the project whose info is the parameter from the server once the user agrees (the project is left
        /// first when it is the active one), then reads the project lists again. Only the project's owner or a user
        /// with full control may delete it.
        /// </summary>
        public IAsyncCommand DeleteProjectCommand => _deleteProjectCommand ?? (_deleteProjectCommand = new RelayCommandAsync<object>(pArg =>
        {
            var info = (StudioProjectInfo)pArg;
            string deleteText = string.Format(Mirilix.Core.Localization.Properties.Resources.StrAreYouSureYouWantToDeleteThisProcessCannotBeUndone, "\"" + info.Name + "\" - " + info.Id.Value);
            Descriptor.DialogService.PresentYesNoDialog(Mirilix.Core.Localization.Properties.Resources.StrMirilixRevu64, deleteText, async delegate ()
            {
                if (info.Id.Equals(ProjectViewModel?.Project?.Info?.Id))
                {
                    await LeaveProject(ProjectViewModel.Project);
                }
                await StudioUser.AuthenticatedConnection.DeleteProject(info.Id);
                await RefreshProjectLists();
            }, YesNoDialogType.DeleteProject);
            return Task.CompletedTask;
        }, pArg => Online && pArg is StudioProjectInfo info && CanDeleteProject(info)));

        private bool CanDeleteProject(StudioProjectInfo pInfo)
        {
            StudioProject project = new StudioProject(StudioUser.Info.Id, pInfo, StudioUser.AuthenticatedConnection, StudioUser.Logger, new StudioProjectItemFactory(), StudioUser.Behaviors);
            return project.Permissions.IsOwner() || project.Permissions.HasFullControl();
        }

        /// <summary>
        /// Joins the project whose info is the parameter and shows its dashboard.
        /// </summary>
        public IAsyncCommand JoinProjectCommand => _joinProjectCommand ?? (_joinProjectCommand = new RelayCommandAsync<object>(
            pArg => JoinAndOpenStudioProject(((StudioProjectInfo)pArg).Id, StudioUser), pArg => Online && pArg is StudioProjectInfo));

        /// <summary>
        /// Asks for the new project's name, creates the project on the server and reads the project lists again.
        /// </summary>
        public IAsyncCommand CreateNewProjectCommand => _createNewProjectCommand ?? (_createNewProjectCommand = new RelayCommandAsync<object>(
            pArg => Descriptor.DialogService.PresentCreateProjectDialog(async pName =>
            {
                await StudioUser.AuthenticatedConnection.CreateProject(new ProjectCreateDto { ProjectName = pName });
                await RefreshProjectLists();
            }), pArg => Online && Descriptor.EntitlementService.IsFeatureEnabled("Collaboration.CreateProjectsSessions")));

        /// <summary>
        /// Drops the signed-in user's connection; the sign-in stays, so the user can go online again.
        /// </summary>
        public IAsyncCommand GoOfflineCommand => _goOfflineCommand ?? (_goOfflineCommand = new RelayCommandAsync<object>(pArg => StudioUser.GoOffline(), pArg => Online));

        /// <summary>
        /// Signs the user out: the joined session is left, the user goes offline and the joined projects are dropped.
        /// </summary>
        public IAsyncCommand LogoutCommand => _logoutCommand ?? (_logoutCommand = new RelayCommandAsync<object>(pArg => Logout(), pArg => IsLoggedIn));

        /// <summary>
        /// Opens the server list of the collaboration preferences.
        /// </summary>
        public IBBCommand ShowManageServersViewCommand => _showManageServersViewCommand ?? (_showManageServersViewCommand = new RelayCommand<object>(pArg => Descriptor.DialogService.PresentManageServersDialog(new StudioManageServersViewModel(this))));

        /// <summary>
        /// Opens the offline access dialog, where the PIN is set up; it can be skipped unless the preferences require it.
        /// </summary>
        public IBBCommand ShowOfflineAccessViewCommand => _showOfflineAccessViewCommand ?? (_showOfflineAccessViewCommand = new RelayCommand<object>(pArg => Descriptor.DialogService.PresentOfflineAccessDialog(new OfflineAccessViewModel(StudioPreferences.StudioRequireOfflinePIN))));

        /// <summary>
        /// Opens the join-by-id dialog, which joins a project as well as a session.
        /// </summary>
        public IAsyncCommand JoinProjectByIdCommand => _joinProjectByIdCommand ?? (_joinProjectByIdCommand = new RelayCommandAsync<object>(pArg =>
        {
            Descriptor.DialogService.PresentJoinByIDDialog(new JoinByIDViewModel(this));
            return Task.CompletedTask;
        }, pArg => Online));

        /// <summary>
        /// The join-by-id dialog for a session's id.
        /// </summary>
        public IBBCommand JoinSessionByIdCommand => JoinByIdCommand;

        /// <summary>
        /// Opens the create-session dialog.
        /// </summary>
        public IBBCommand CreateNewSessionCommand => _createNewSessionCommand ?? (_createNewSessionCommand = new RelayCommand<object>(pArg => Descriptor.DialogService.PresentCreateSessionDialog(new CreateSessionViewModel(this)), pArg => Online));

        /// <summary>
        /// Joins the session whose info is the command's parameter.
        /// </summary>
        public IAsyncCommand JoinSessionCommand => _joinSessionCommand ?? (_joinSessionCommand = new RelayCommandAsync<object>(pArg => JoinSessionByInfo(pArg as StudioSessionInfo), pArg => Online && pArg is StudioSessionInfo));

        /// <summary>
        /// Leaves the joined session.
        /// </summary>
        public IAsyncCommand LeaveSessionCommand => _leaveSessionCommand ?? (_leaveSessionCommand = new RelayCommandAsync<object>(pArg => LeaveSession(), pArg => IsLoggedInSession));

        /// <summary>
        /// Shows the host's Studio tutorial.
        /// </summary>
        public IAsyncCommand LaunchStudioTutorialCommand => _launchStudioTutorialCommand ?? (_launchStudioTutorialCommand = new RelayCommandAsync<object>(pArg =>
        {
            Descriptor.LaunchStudioTutorial?.Invoke();
            return Task.CompletedTask;
        }, pArg => Descriptor.LaunchStudioTutorial != null));

        /// <summary>
        /// Opens the server's page of the signed-in user's notification settings in a web tab.
        /// </summary>
        public IAsyncCommand ManageNotificationsCommand => _manageNotificationsCommand ?? (_manageNotificationsCommand = new RelayCommandAsync<object>(async pArg =>
        {
            string url = await StudioUser.AuthenticatedConnection.GetManageNotificationsUrl();
            Descriptor.LaunchWebTab(url);
        }, pArg => Online));

        /// <summary>
        /// Raised when a server of the server list is added, edited, removed or moved, or another one is made the
        /// active one: it carries the servers as they now are.
        /// </summary>
        public event EventHandler<ServerListUpdatedEventArgs> ServerListUpdated;

        /// <summary>
        /// The active server's address; empty while none is chosen.
        /// </summary>
        public string ActiveServer => ServerListManager?.Active?.ServerUrl ?? string.Empty;

        private void SubscribeServerListEvents()
        {
            if (ServerListManager == null)
            {
                return;
            }

            ServerListManager.ServerAdded += ServerListChanged;
            ServerListManager.ServerEdit += (pSender, pArgs) => RaiseServerListUpdated();
            ServerListManager.ServerDeleted += ServerListChanged;
            ServerListManager.ServerMoveUp += ServerListChanged;
            ServerListManager.ServerMoveDown += ServerListChanged;
            ServerListManager.ServersOrderByEmail += ServerListChanged;
            ServerListManager.ServersOrderByUrl += ServerListChanged;
            ServerListManager.ActiveServerChanged += (pSender, pServer) =>
            {
                NotifyPropertyChanged(nameof(ActiveServer));
                RaiseServerListUpdated();
            };
        }

        private void ServerListChanged(object pSender, Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig pServer)
        {
            RaiseServerListUpdated();
        }

        private void RaiseServerListUpdated()
        {
            ServerListUpdated?.Invoke(this, new ServerListUpdatedEventArgs(ServerListManager.Servers));
        }

        /// <summary>
        /// Whether Studio may be used here: on a machine licence only when its administrator's preferences enable it.
        /// </summary>
        public bool IsStudioEnabled
        {
            get
            {
                IMachineLicenseEntitlements machineLicense = Descriptor.EntitlementService?.MachineLicenseEntitlements;
                if (machineLicense == null || !machineLicense.HasValidLicense)
                {
                    return true;
                }

                return machineLicense.Preferences?.Current?.IsStudioEnabled == true;
            }
        }

        /// <summary>
        /// Whether the host's server list lets Studio be used: a white list without servers blocks it.
        /// </summary>
        public bool IsStudioUnblocked => Descriptor.ServerProvider?.IsStudioBlocked != true;

        /// <summary>
        /// What is shown in place of Studio while it is not enabled.
        /// </summary>
        public string StudioDisabledText => IsStudioEnabled ? string.Empty : Mirilix.Core.Localization.Properties.Resources.StrStudioDisabledByYourSystemAdmin;

        /// <summary>
        /// Makes the server of the given address the active one (saved in the preferences unless told otherwise).
        /// </summary>
        public void SetActive(string pServerStr, bool pSaveToPreferences = true)
        {
            ServerListManager.SetActive(pServerStr, pSaveToPreferences);
            NotifyPropertyChanged(nameof(Endpoint));
        }

        /// <summary>
        /// Joins the session as the signed-in user; false when no one is signed in or the join failed (the failure is
        /// shown to the user).
        /// </summary>
        public Task<bool> JoinSessionByInfo(StudioSessionInfo pInfo, AnalyticsEventAccumulator pAccumulator = null)
        {
            if (pInfo == null || StudioUser == null)
            {
                return Task.FromResult(false);
            }

            return JoinStudioSession(pInfo, StudioUser, false, pAccumulator);
        }

        /// <summary>
        /// Makes the project the active one and shows its dashboard; false while offline.
        /// </summary>
        public async Task<bool> LaunchStudioProjectDashboard(StudioProjectInfo pStudioProject, AnalyticsEventAccumulator pAccumulator = null)
        {
            if (pStudioProject == null || !Online)
            {
                return false;
            }

            pAccumulator?.TimerStart("launch_duration_ms");
            try
            {
                await JoinStudioProject(pStudioProject, StudioUser);
                ProjectViewModel?.SetDashboardActivated();
                return ProjectViewModel != null;
            }
            finally
            {
                pAccumulator?.TimerFinalize("launch_duration_ms");
            }
        }

        private async Task LeaveSession()
        {
            StudioSession session = SessionViewModel.Session;
            if (session == null)
            {
                return;
            }

            await session.Leave();
            SessionViewModel.Session = null;
        }

        private async Task Logout()
        {
            StudioUser user = StudioUser;
            if (user == null)
            {
                return;
            }

            await LeaveSession();
            await user.GoOffline();
            ActiveProjects.Clear();
            ProjectViewModel = null;
            StudioUser = null;
        }
    }
}
