/*
 * Backs the studio's recents page. It fetches the signed-in user's sessions, projects and alerts,
 * splits them into owned, attended and archived lists, and sorts each list by a sort order kept in
 * preferences. It exposes the results as read-only lists that raise change notifications. Commands
 * send user actions either to dialogs through the dialog service or to calls on
 * StudioViewModel.StudioUser. Forget and re-sort then reload data by calling ProcessSessionList or
 * ProcessProjectList again. The backing lists stay null until the first load or setter call, so
 * the add, remove and alert-update methods expect a load to have happened first.
 */
using Mirilix.Core.Application.Properties;
using Mirilix.Core.Framework;
using Mirilix.Core.Framework.ViewModels;
using Mirilix.Core.Utilities.Eventing;
using DradeZa;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Sessions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

using Strings = Mirilix.Core.Localization.Properties.Resources;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// ViewModel for the recents page of the Revu studio.
    /// </summary>
    public class StudioRecentsViewModel : AStudioBaseViewModel
    {

        #region Instance Variables

        /// <summary>
        /// Current session sort order. The constructor seeds it from preferences, only the
        /// SessionSortType setter changes it afterwards, and SortSessionsList reads it.
        /// </summary>
        private StudioSortType _sessionSortType;

        /// <summary>
        /// Current project sort order, handled the same way as the session order but read by
        /// SortProjectsList.
        /// </summary>
        private StudioSortType _projectSortType;

        /// <summary>
        /// Non-archived sessions the user owns. Setters replace this with a copy, while
        /// AddNewStudioSessionInfo appends to it in place.
        /// </summary>
        private List<StudioSessionInfo> _mySessions;

        private List<StudioSessionInfo> _attendedSessions;

        /// <summary>
        /// Archived sessions, whether owned or not; archiving takes precedence over ownership
        /// during classification.
        /// </summary>
        private List<StudioSessionInfo> _inactiveSessions;

        /// <summary>
        /// Projects whose OwnerEmail equals the user's Info.Id.Value. AddNewStudioProjectInfo and
        /// DeleteProject change it in place.
        /// </summary>
        private List<StudioProjectInfo> _myProjects;

        private List<StudioProjectInfo> _attendedProjects;

        /// <summary>
        /// Alert list shown on the page. UpdateAlerts(IEnumerable) removes entries from it in
        /// place.
        /// </summary>
        private List<AlertDto> _alerts;

        /// <summary>
        /// Signalled at the end of each ProcessProjectList run that gets past its cancellation
        /// checks. Nothing here resets it, so once set it stays set.
        /// </summary>
        public readonly ManualResetEventSlim ProjectListProcessed = new ManualResetEventSlim();

        #endregion



        #region Constructors

        public StudioRecentsViewModel(StudioViewModel pViewModel) : base(pViewModel)
        {
            // Forget commands can execute only while online, and delete also checks project
            // permissions. The join, create and sort commands have no can-execute check.
            JoinSessionCommand = new AsyncCommand(JoinSessionCommandExecute, CommandManager);
            JoinProjectCommand = new AsyncCommand(JoinProjectCommandExecute, CommandManager);
            JoinByIDCommand = new RelayCommand(JoinByIDCommandExecute, CommandManager);
            CreateSessionCommand = new RelayCommand(CreateSessionCommandExecute, CommandManager);
            CreateProjectCommand = new RelayCommand(CreateProjectCommandExecute, CommandManager);
            ForgetSessionCommand = new AsyncCommand(ForgetSessionCommandExecute, ForgetSessionCommandCanExecute, CommandManager);
            ForgetProjectCommand = new AsyncCommand(ForgetProjectCommandExecute, ForgetProjectCommandCanExecute, CommandManager);
            DeleteProjectCommand = new RelayCommand(DeleteProjectCommandExecute, DeleteprojectCommandCanExecute, CommandManager);
            SetSessionSortTypeCommand = new AsyncCommand(SetSessionSortTypeCommandExecute, CommandManager);
            SetProjectSortTypeCommand = new AsyncCommand(SetProjectSortTypeCommandExecute, CommandManager);

            // If the stored string is null, empty or not a known name, the order falls back to
            // Date. A numeric string parses even when it names no defined member, and the sort
            // methods then use their default date comparison.
            if (!Enum.TryParse(APreferences.Keg.SessionListSortOrder, out _sessionSortType))
            {
                _sessionSortType = StudioSortType.Date;
            }

            if (!Enum.TryParse(APreferences.Keg.ProjectListSortOrder, out _projectSortType))
            {
                _projectSortType = StudioSortType.Date;
            }
        }

        #endregion



        #region Commands

        /// <summary>
        /// Enables forgetting only while StudioViewModel reports online.
        /// </summary>
        private bool ForgetProjectCommandCanExecute(object obj)
        {
            return StudioViewModel.Online;
        }

        /// <summary>
        /// The project id arrives as the command parameter. The project list is fetched again
        /// afterwards so the forgotten row drops out.
        /// </summary>
        private async Task ForgetProjectCommandExecute(object arg)
        {
            string id = arg as string;
            await StudioViewModel.StudioUser.ForgetProject(id);
            await ProcessProjectList(StudioViewModel.StudioUser);
        }

        private bool ForgetSessionCommandCanExecute(object obj)
        {
            return StudioViewModel.Online;
        }

        /// <summary>
        /// Forgets the session, then reloads sessions and then projects, one after the other.
        /// </summary>
        private async Task ForgetSessionCommandExecute(object arg)
        {
            string id = arg as string;
            await StudioViewModel.StudioUser.ForgetSession(id);
            await ProcessSessionList(StudioViewModel.StudioUser);
            await ProcessProjectList(StudioViewModel.StudioUser);
        }

        /// <summary>
        /// Command to join a session.
        /// </summary>
        public IAsyncCommand JoinSessionCommand { get; private set; }

        /// <summary>
        /// Command to join a project.
        /// </summary>
        public IAsyncCommand JoinProjectCommand { get; private set; }

        /// <summary>
        /// Command to join by a session/project ID.
        /// </summary>
        public ICommand JoinByIDCommand { get; private set; }

        /// <summary>
        /// Command to create a new session.
        /// </summary>
        public ICommand CreateSessionCommand { get; private set; }

        /// <summary>
        /// Command to create a new project.
        /// </summary>
        public ICommand CreateProjectCommand { get; private set; }

        /// <summary>
        /// Command to hide the given session from the recent list.
        /// </summary>
        public IAsyncCommand ForgetSessionCommand { get; private set; }

        /// <summary>
        /// Command to hide the given project from the recent list.
        /// </summary>
        public IAsyncCommand ForgetProjectCommand { get; private set; }

        /// <summary>
        /// Command to delete the given project.
        /// </summary>
        public ICommand DeleteProjectCommand { get; private set; }

        /// <summary>
        /// Command to set the sort by mode of the recents.
        /// </summary>
        public IAsyncCommand SetSessionSortTypeCommand { get; private set; }

        /// <summary>
        /// Command to set the sort by mode of the recents.
        /// </summary>
        public IAsyncCommand SetProjectSortTypeCommand { get; private set; }

        #endregion



        #region Public Properties

        /// <summary>
        /// The setter is private, so only the sort commands change it. It writes the enum name to
        /// preferences before updating the field, for example "Alphabetically", which the
        /// constructor parses back on the next start.
        /// </summary>
        public StudioSortType SessionSortType
        {
            get
            {
                return _sessionSortType;
            }

            private set
            {
                APreferences.Keg.SessionListSortOrder = value.ToString();
                _sessionSortType = value;
                NotifyPropertyChanged(nameof(SessionSortType));
            }
        }

        /// <summary>
        /// Same pattern as SessionSortType, persisted under the project sort preference.
        /// </summary>
        public StudioSortType ProjectSortType
        {
            get
            {
                return _projectSortType;
            }

            private set
            {
                APreferences.Keg.ProjectListSortOrder = value.ToString();
                _projectSortType = value;
                NotifyPropertyChanged(nameof(ProjectSortType));
            }
        }

        #endregion



        #region Getters/Setters

        /// <summary>
        /// Gets the list of Studio Sessions attended by the user.
        /// </summary>
        public IReadOnlyList<StudioSessionInfo> AttendedSessionList
        {
            // The getter returns the live backing list, so in-place changes made elsewhere are
            // visible to readers.
            get { return _attendedSessions; }
            set
            {
                // Copies the incoming sequence, so later changes to the caller's list do not
                // affect this one.
                _attendedSessions = new List<StudioSessionInfo>(value);
                NotifyPropertyChanged(nameof(AttendedSessionList));
            }
        }


        /// <summary>
        /// Gets the list of Studio Projects attended by the user.
        /// </summary>
        public IReadOnlyList<StudioProjectInfo> AttendedProjectList
        {
            get { return _attendedProjects; }
            set
            {
                _attendedProjects = new List<StudioProjectInfo>(value);
                NotifyPropertyChanged(nameof(AttendedProjectList));
            }
        }

        /// <summary>
        /// Adds a recently joined session to the list and notifies the UI that the collection has changed.
        /// </summary>
        internal void AddNewStudioSessionInfo(StudioSessionInfo info)
        {
            // Prevent duplicates from being added.
            if (_mySessions.Any(i => i.Id.Value.Equals(info.Id.Value)))
            {
                return;
            }

            // Duplicates are matched by Id.Value only. A new entry goes at the end and is not
            // re-sorted until the next ProcessSessionList.
            _mySessions.Add(info);
            NotifyPropertyChanged(nameof(MySessionList));
        }

        /// <summary>
        /// Gets the list of Studio Sessions owned by the user.
        /// </summary>
        public IReadOnlyList<StudioSessionInfo> MySessionList
        {
            get { return _mySessions; }
            set
            {
                _mySessions = new List<StudioSessionInfo>(value);
                NotifyPropertyChanged(nameof(MySessionList));
            }
        }

        /// <summary>
        /// Adds a recently joined project to the list and notifies the UI that the collection has changed.
        /// </summary>
        internal void AddNewStudioProjectInfo(StudioProjectInfo info)
        {
            // Appended at the end without an Id check and without re-sorting. ProcessProjectList
            // later replaces the whole list.
            _myProjects.Add(info);
            NotifyPropertyChanged(nameof(MyProjectList));
        }

        /// <summary>
        /// Gets the list of Studio Projects owned by the user.
        /// </summary>
        public IReadOnlyList<StudioProjectInfo> MyProjectList
        {
            get { return _myProjects; }
            set
            {
                _myProjects = new List<StudioProjectInfo>(value);
                NotifyPropertyChanged(nameof(MyProjectList));
            }
        }

        /// <summary>
        /// Gets the list of Inactive Studio Sessions
        /// </summary>
        public IReadOnlyList<StudioSessionInfo> InactiveSessionList
        {
            get { return _inactiveSessions; }
            set
            {
                _inactiveSessions = new List<StudioSessionInfo>(value);
                NotifyPropertyChanged(nameof(InactiveSessionList));
            }
        }

        /// <summary>
        /// Gets/sets the selected Studio Session
        /// </summary>
        public StudioSessionInfo SelectedItem
        {
            // The getter always returns null. Assigning a session starts
            // JoinSessionCommandExecute, and its task is not awaited here.
            get { return null; }
            set
            {
                JoinSessionCommandExecute(value);
            }
        }

        /// <summary>
        /// Gets the list of alerts for the user.
        /// </summary>
        public IReadOnlyList<AlertDto> Alerts
        {
            // Returns the live list that UpdateAlerts(IEnumerable) edits in place.
            get { return _alerts; }
            set
            {
                _alerts = new List<AlertDto>(value);
                NotifyPropertyChanged(nameof(Alerts));
            }
        }
        #endregion



        #region Public Member Methods

        /// <summary>
        /// Retrieves the alerts for the user and updates the list.
        /// </summary>
        public async Task UpdateAlerts(StudioUser studioUser)
        {
            // Replaces the alert list through the Alerts setter, which copies the result.
            IEnumerable<AlertDto> alerts = await studioUser.GetAlerts();
            Alerts = alerts as List<AlertDto>;
        }

        /// <summary>
        /// Retrieves the sessions for the user and updates the lists.
        /// </summary>
        public async Task ProcessSessionList(StudioUser studioUser)
        {
            // Cancellation is checked before the fetch and after every await. A cancelled user
            // therefore returns before any property is assigned, and all lists keep their previous
            // contents.
            if (studioUser.CancelToken.IsCancellationRequested)
            {
                return;
            }

            IEnumerable<StudioSessionInfo> l = await studioUser.GetSessions();

            if (studioUser.CancelToken.IsCancellationRequested)
            {
                return;
            }

            var archived = new List<StudioSessionInfo>();
            var owned = new List<StudioSessionInfo>();
            var attended = new List<StudioSessionInfo>();

            IEnumerable<AlertDto> alerts = await studioUser.GetAlerts();

            if (studioUser.CancelToken.IsCancellationRequested)
            {
                return;
            }

            // Classifies each session once: archived wins, otherwise the Owner flag decides. An
            // owned, archived session therefore lands in the inactive list.
            foreach (StudioSessionInfo info in l)
            {
                if (info.Archived)
                {
                    archived.Add(info);
                }
                else
                {
                    if (info.Owner)
                    {
                        owned.Add(info);
                    }
                    else
                    {
                        attended.Add(info);
                    }
                }
            }

            // Lists are sorted before assignment, so each setter copies an already-ordered list.
            SortSessionsList(archived);
            SortSessionsList(owned);
            SortSessionsList(attended);

            // Assigned in the order inactive, mine, attended, then alerts, and each setter raises
            // its own notification.
            InactiveSessionList = archived;
            MySessionList = owned;
            AttendedSessionList = attended;

            Alerts = alerts as List<AlertDto>;
        }

        /// <summary>
        /// Retrieves the projects for the user and updates the lists.
        /// </summary>
        public async Task ProcessProjectList(StudioUser studioUser)
        {
            // Same cancellation guard as ProcessSessionList, so a cancelled run leaves the lists
            // unchanged and does not signal ProjectListProcessed.
            if (studioUser.CancelToken.IsCancellationRequested)
            {
                return;
            }

            IEnumerable<StudioProjectInfo> list = await studioUser.GetProjects();

            if (studioUser.CancelToken.IsCancellationRequested)
            {
                return;
            }

            var owned = new List<StudioProjectInfo>();
            var attended = new List<StudioProjectInfo>();

            foreach (StudioProjectInfo info in list)
            {
                // Ownership uses an ordinal, case-sensitive string comparison. An OwnerEmail that
                // differs from the user id only in letter case is filed as attended.
                if (info.OwnerEmail == studioUser.Info.Id.Value)
                {
                    owned.Add(info);
                }
                else
                {
                    attended.Add(info);
                }
            }

            SortProjectsList(owned);
            SortProjectsList(attended);

            MyProjectList = owned;
            AttendedProjectList = attended;

            // Reached only on the completion path, after both project lists have been assigned.
            ProjectListProcessed.Set();
        }

        /// <summary>
        /// Chooses a comparison from SessionSortType. ID compares Id.Value ascending and
        /// Alphabetically compares Name. Any other value, including Date, orders by LastConnected
        /// descending. List.Sort does not keep the original order of equal elements.
        /// </summary>
        private void SortSessionsList(List<StudioSessionInfo> pSessions)
        {
            Comparison<StudioSessionInfo> sortMethod = null;
            switch (SessionSortType)
            {
                case StudioSortType.ID:
                    sortMethod = (StudioSessionInfo s1, StudioSessionInfo s2) =>
                    {
                        return s1.Id.Value.CompareTo(s2.Id.Value);
                    };
                    break;
                case StudioSortType.Alphabetically:
                    sortMethod = (StudioSessionInfo s1, StudioSessionInfo s2) =>
                    {
                        return s1.Name.CompareTo(s2.Name);
                    };
                    break;
                default:
                    sortMethod = (StudioSessionInfo s1, StudioSessionInfo s2) =>
                    {
                        // The arguments are swapped to get newest first. For example, sessions
                        // last connected at 10:00 and 09:00 sort as 10:00 then 09:00.
                        return s2.LastConnected.CompareTo(s1.LastConnected);
                    };
                    break;
            }
            pSessions.Sort(sortMethod);
        }

        /// <summary>
        /// Mirrors SortSessionsList for projects, but the default case orders by CreationDate,
        /// newest first.
        /// </summary>
        private void SortProjectsList(List<StudioProjectInfo> pProjects)
        {
            Comparison<StudioProjectInfo> sortMethod = null;
            switch (ProjectSortType)
            {
                case StudioSortType.ID:
                    sortMethod = (StudioProjectInfo s1, StudioProjectInfo s2) =>
                    {
                        return s1.Id.Value.CompareTo(s2.Id.Value);
                    };
                    break;
                case StudioSortType.Alphabetically:
                    sortMethod = (StudioProjectInfo s1, StudioProjectInfo s2) =>
                    {
                        return s1.Name.CompareTo(s2.Name);
                    };
                    break;
                default:
                    sortMethod = (StudioProjectInfo s1, StudioProjectInfo s2) =>
                    {
                        return s2.CreationDate.CompareTo(s1.CreationDate);
                    };
                    break;
            }
            pProjects.Sort(sortMethod);
        }


        /// <summary>
        /// The first switch either builds a join delegate for a StudioSessionInfo or turns a string
        /// id into a StudioSessionId on the current endpoint. The second switch then handles string
        /// input and StudioSessionId input alike. The resulting delegate goes to
        /// LoginCheckCredentials.
        /// </summary>
        private async Task JoinSessionCommandExecute(object pInfoOrID)
        {
            Func<Task> connect = null;

            switch (pInfoOrID)
            {
                case StudioSessionInfo studioSessionInfo:
                    connect = async delegate ()
                    {
                        await StudioViewModel.JoinStudioSession(studioSessionInfo, StudioViewModel.StudioUser);
                    };
                    break;

                case string sessionInfoPublicId:
                    // Rewriting the parameter is what lets the second switch pick up ids that
                    // arrived as strings.
                    pInfoOrID = new StudioSessionId(StudioViewModel.Endpoint, sessionInfoPublicId);
                    break;
            }

            switch (pInfoOrID)
            {

                case StudioSessionId studioSessionId:
                    connect = async delegate ()
                    {
                        // The check runs when the delegate runs, after the credential check, not
                        // when the delegate is built.
                        if (StudioViewModel.IsLoggedIn)
                        {
                            await StudioViewModel.JoinStudioSession(studioSessionId, StudioViewModel.StudioUser);
                        }
                    };
                    break;
            }

            await StudioViewModel.LoginCheckCredentials(connect, false, false);
        }

        /// <summary>
        /// IsBusy acts as a re-entry guard: a call made while one is running returns at once. The
        /// finally block clears the flag even when LoginCheckCredentials throws.
        /// </summary>
        private async Task JoinProjectCommandExecute(object pInfoOrID)
        {
            // Hide any other join requests
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;

            Func<Task> connect = null;

            switch (pInfoOrID)
            {
                case StudioProjectInfo studioInfo:
                    connect = async delegate ()
                    {
                        await StudioViewModel.JoinStudioProject(studioInfo, StudioViewModel.StudioUser);
                    };
                    break;

                case string pStudioProjectId:
                    // The id is built outside the delegate so the delegate captures one fixed
                    // value.
                    var id = new StudioProjectId(StudioViewModel.Endpoint, pStudioProjectId);
                    connect = async delegate ()
                    {
                        await StudioViewModel.JoinStudioProject(id, StudioViewModel.StudioUser);
                    };
                    break;
            }

            try
            {
                await StudioViewModel.LoginCheckCredentials(connect, false, false);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private void JoinByIDCommandExecute(object pObject)
        {
            // The command parameter is ignored. The dialog gets a new JoinByIDViewModel over
            // StudioViewModel.
            StudioViewModel.Descriptor.DialogService.PresentJoinByIDDialog(new JoinByIDViewModel(StudioViewModel));
        }

        private void CreateSessionCommandExecute(object pObject)
        {
            // Opens the create-session dialog with a new view model each time. The parameter is
            // ignored.
            StudioViewModel.Descriptor.DialogService.PresentCreateSessionDialog(new CreateSessionViewModel(StudioViewModel));
        }

        private void CreateProjectCommandExecute(object pObject)
        {
            // Hands CreateNewProject to the dialog as its callback, so creation runs only when the
            // dialog invokes it.
            StudioViewModel.Descriptor.DialogService.PresentCreateProjectDialog(CreateNewProject);
        }

        /// <summary>
        /// The create-project dialog awaits this with the name it was given; every failure is
        /// caught and shown as an error message.
        /// </summary>
        private async Task CreateNewProject(string pProjectName)
        {
            try
            {
                var newProjectDto = new ProjectCreateDto
                {
                    ProjectName = pProjectName,
                    AccessControlMode = 1,
                    PermissionVersion = 2,
                    Notifications = true,
                };
                // The steps run create, then join, then add to MyProjectList. If any step throws,
                // the later steps are skipped. If the join guard is already busy, the join returns
                // silently and the project is still added.
                StudioProjectInfo newProject = await StudioViewModel.StudioUser.CreateProject(newProjectDto);
                await JoinProjectCommandExecute(newProject);
                AddNewStudioProjectInfo(newProject);
            }
            catch (Exception e)
            {
                // Shows the exception's message as an error dialog instead of letting it escape to
                // the dialog.
                StudioViewModel.Descriptor.DialogService.PresentMessage(e.Message, DialogMessageEnum.Err);
            }
        }

        /// <summary>
        /// Update the alerts with the newly read content, mark as read in the UI
        /// </summary>
        public void UpdateAlerts(IEnumerable<AlertDto> pAlerts)
        {
            // Each incoming alert is matched to a local alert by AlertID, and incoming alerts with
            // no local match are ignored. If the session view model lacks the alert, the local
            // copy is removed; otherwise only its Read flag is copied. For example, with local
            // alerts 1 and 2 and session alerts holding only 2, an incoming 1 is removed and an
            // incoming 2 gets its Read value.
            foreach (AlertDto alert in pAlerts)
            {
                AlertDto local = Alerts.FirstOrDefault(p => p.AlertID == alert.AlertID);

                if (local != null)
                {
                    // Alerts on the session take priority.
                    if (StudioViewModel.SessionViewModel.Alerts.All(a => a.AlertID != alert.AlertID))
                    {
                        // Remove the alert because it is not in the session view
                        for (int i = 0; i < _alerts.Count; ++i)
                        {
                            if (local.AlertID != _alerts[i].AlertID)
                            {
                                continue;
                            }

                            // Removes only the first matching index and stops, since AlertID
                            // identified a single local entry.
                            _alerts.RemoveAt(i);
                            break;
                        }
                    }
                    else
                    {
                        // Update the local alert with the synced one 
                        local.Read = alert.Read;
                    }
                }
            }

            // A single notification for the whole batch, raised even when nothing changed.
            NotifyPropertyChanged(nameof(Alerts));
        }

        /// <summary>
        /// Searches owned, then attended, then inactive sessions by exact Id.Value, and the first
        /// match wins. Lists still null are skipped. It returns null when no list holds the id.
        /// </summary>
        public StudioSessionInfo GetSession(string pPublicID)
        {
            StudioSessionInfo session = null;
            if (_mySessions != null)
            {
                session = _mySessions.Find(a => a.Id.Value == pPublicID);
                if (session != null)
                {
                    return session;
                }
            }
            if (_attendedSessions != null)
            {
                session = _attendedSessions.Find(a => a.Id.Value == pPublicID);
                if (session != null)
                {
                    return session;
                }
            }
            if (_inactiveSessions != null)
            {
                session = _inactiveSessions.Find(a => a.Id.Value == pPublicID);
            }
            return session;
        }

        #endregion



        #region Private Member Methods

        /// <summary>
        /// Delete is enabled only when the user is online and a StudioProject built for this info
        /// reports owner or full-control permissions. A new StudioProject is built each time this
        /// is evaluated.
        /// </summary>
        private bool DeleteprojectCommandCanExecute(object pObject)
        {
            if (!StudioViewModel.StudioUser.Online)
            {
                return false;
            }

            StudioProjectInfo info = pObject as StudioProjectInfo;
            StudioProject project = GetProject(info);
            return project.Permissions.IsOwner() || project.Permissions.HasFullControl();
        }

        private void DeleteProjectCommandExecute(object pObject)
        {
            StudioProjectInfo project = pObject as StudioProjectInfo;
            // Fills the resource string's placeholder with the quoted name and the id, for example
            // "\"Plans\" - abc123".
            string deleteText = string.Format(Strings.StrAreYouSureYouWantToDeleteThisProcessCannotBeUndone, "\"" + project.Name + "\" - " + project.Id.Value);
            // Deletion runs only from the yes callback of the confirmation dialog.
            StudioViewModel.Descriptor.DialogService.PresentYesNoDialog(Strings.StrMirilixRevu64, deleteText, async delegate ()
            {
                await DeleteProject(project);
            }, YesNoDialogType.DeleteProject);
        }

        /// <summary>
        /// On the recents page, delete the given project from the container.
        /// </summary>
        /// <param name="pInfo"></param>
        private async Task DeleteProject(StudioProjectInfo pInfo)
        {
            // If the project info given is the current one, then we make the studio leave this project.
            if (pInfo.Id.Equals(StudioViewModel?.ProjectViewModel?.Project?.Info?.Id))
            {
                // Leaves the project first when it is the one currently open. Each missing link in
                // the null-conditional chain yields null for the comparison.
                StudioViewModel.ProjectViewModel.LeaveProjectCommand.Execute(null);
            }

            IAuthenticatedStudioConnection connection = StudioViewModel.StudioUser.AuthenticatedConnection;
            // The server delete is awaited before any local change, so a failure leaves both lists
            // untouched. Removal tries MyProjectList first and AttendedProjectList only if that
            // fails, and it notifies just the list that changed.
            await connection.DeleteProject(pInfo.Id);
            if (_myProjects.Remove(pInfo))
            {
                NotifyPropertyChanged(nameof(MyProjectList));
            }
            else if (_attendedProjects.Remove(pInfo))
            {
                NotifyPropertyChanged(nameof(AttendedProjectList));
            }
        }

        private StudioProject GetProject(StudioProjectInfo pProjectInfo)
        {
            StudioUser user = StudioViewModel.StudioUser;
            IAuthenticatedStudioConnection connection = user.AuthenticatedConnection;
            // Builds a throwaway project from the user's id, connection, logger, behaviors and a
            // fresh item factory. Its only use here is reading permissions.
            return new StudioProject(user.Info.Id, pProjectInfo, connection, user.Logger, new StudioProjectItemFactory(), user.Behaviors);
        }

        private async Task SetSessionSortTypeCommandExecute(object pObject)
        {
            // A null parameter is ignored. Otherwise the value must be a boxed StudioSortType,
            // because unboxing a different type throws InvalidCastException.
            if (pObject != null)
            {
                SessionSortType = (StudioSortType)pObject;
                // Sets the property, which persists and notifies, and then fetches the sessions
                // from the server again instead of only re-sorting the current lists.
                await ProcessSessionList(StudioViewModel.StudioUser);
            }
        }

        private async Task SetProjectSortTypeCommandExecute(object pObject)
        {
            if (pObject != null)
            {
                // Same as the session variant: persists the choice, then reloads and re-sorts the
                // project lists.
                ProjectSortType = (StudioSortType)pObject;
                await ProcessProjectList(StudioViewModel.StudioUser);
            }
        }

        #endregion
    }
}
