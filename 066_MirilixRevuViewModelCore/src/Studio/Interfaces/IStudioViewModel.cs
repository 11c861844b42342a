/*
 * Describes the bindable state of the studio part of the UI: read-only flags for enabled,
 * logged-in, in-session, online and busy, plus commands grouped into connection, project and
 * session sets. It raises property changes and also typed events that carry new project and
 * session lists, alert counts, statuses, the user and the session title as their arguments. The
 * Task-returning methods launch a project dashboard, join a session, refresh lists and alerts, and
 * give per-project tab counts. Commands are typed either as IAsyncCommand or as IBBCommand, so a
 * binding must expect whichever type each property declares.
 */
namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Threading.Tasks;
    using Mirilix.Core.Utilities;
    using Mirilix.Core.Utilities.Analytics;
    using Mirilix.Core.Utilities.Eventing;
    using Mirilix.Core.Utilities.Studio.Log;
    using Mirilix.Studio.Client.SDK;
    using Mirilix.Studio.Client.SDK.Projects;
    using Mirilix.Studio.Client.SDK.Sessions;
    using Mirilix.Studio.Client.SDK.StudioUtilities;

    public interface IStudioViewModel : INotifyPropertyChanged
    {
        bool IsStudioEnabled
        {
            get;
        }

        bool IsStudioUnblocked
        {
            get;
        }

        string StudioDisabledText
        {
            get;
        }

        bool IsLoggedIn
        {
            get;
        }

        bool IsLoggedInSession
        {
            get;
        }

        string CurrentSessionTitle
        {
            get;
        }

        bool Online
        {
            get;
        }

        bool IsBusy
        {
            get;
        }

        /// <summary>
        /// Going online and going offline are both asynchronous commands, so they complete after
        /// the connection change itself.
        /// </summary>
        IAsyncCommand GoOnlineCommand
        {
            get;
        }

        IAsyncCommand GoOfflineCommand
        {
            get;
        }

        IAsyncCommand LoginCommand
        {
            get;
        }

        IAsyncCommand AutoLoginCommand
        {
            get;
        }

        IAsyncCommand LogoutCommand
        {
            get;
        }

        IAsyncCommand SwitchServerCommand
        {
            get;
        }

        /// <summary>
        /// Typed as IBBCommand rather than IAsyncCommand, like several of the session commands
        /// below.
        /// </summary>
        IBBCommand ShowManageServersViewCommand
        {
            get;
        }

        IAsyncCommand LaunchStudioTutorialCommand
        {
            get;
        }

        IBBCommand JoinByIdCommand
        {
            get;
        }

        #region Project Related Commands

        IAsyncCommand CreateNewProjectCommand
        {
            get;
        }

        IAsyncCommand JoinProjectCommand
        {
            get;
        }

        IAsyncCommand JoinProjectByIdCommand
        {
            get;
        }

        IAsyncCommand ManageNotificationsCommand
        {
            get;
        }

        IAsyncCommand CopyProjectIdCommand
        {
            get;
        }

        IAsyncCommand ForgetProjectCommand
        {
            get;
        }

        IAsyncCommand DeleteProjectCommand
        {
            get;
        }

        #endregion

        #region Session Related Commands
        IBBCommand CreateNewSessionCommand
        {
            get;
        }

        IAsyncCommand LeaveSessionCommand
        {
            get;
        }

        IAsyncCommand JoinSessionCommand
        {
            get;
        }

        IBBCommand JoinSessionByIdCommand
        {
            get;
        }

        IBBCommand CopySessionIdCommand
        {
            get;
        }

        IBBCommand CopySessionInviteCommand
        {
            get;
        }

        IAsyncCommand FinishSessionCommand
        {
            get;
        }

        IAsyncCommand ForgetSessionCommand
        {
            get;
        }

        #endregion

        IStudioSessionViewModel StudioSessionViewModel
        {
            get;
        }

        /// <summary>
        /// The full namespace selects the StudioUtilities preferences type by name.
        /// </summary>
        Mirilix.Studio.Client.SDK.StudioUtilities.IStudioPreferences StudioPreferences
        {
            get;
        }

        /// <summary>
        /// These list events hand the new lists to handlers as the event argument, so a handler
        /// does not have to read them back from the view model.
        /// </summary>
        event EventHandler<ProjectTabsOpenedEventArgs> ProjectTabsOpenedCountUpdated;
        event EventHandler<List<StudioProjectInfo>> ProjectListUpdated;
        event EventHandler<List<StudioSessionInfo>> SessionListUpdated;
        event EventHandler<List<StudioProjectInfo>> ProjectNotJoinedListUpdated;
        event EventHandler<List<StudioSessionInfo>> SessionNotJoinedListUpdated;
        event EventHandler<Dictionary<string, int>> AlertListUpdated;
        /// <summary>
        /// The nullable bool lets these three events pass null as well as true or false, so
        /// handlers must cope with all three values.
        /// </summary>
        event EventHandler<bool?> OnlineStatusUpdated;
        event EventHandler<bool?> LoggedInStatusUpdated;
        event EventHandler<bool?> InSessionViewStatusUpdated;
        event EventHandler<StudioUser> StudioUserUpdated;
        event EventHandler<string> SessionTitleUpdated;
        /// <summary>
        /// A bare Action with no argument, so a handler reads IsBusy to learn the new value.
        /// </summary>
        event Action IsBusyStatusUpdated;

        /// <summary>
        /// Both methods report their outcome as a bool; the analytics accumulator is optional and
        /// defaults to null.
        /// </summary>
        Task<bool> LaunchStudioProjectDashboard(StudioProjectInfo pStudioProject, AnalyticsEventAccumulator pAccumulator = null);

        Task<bool> JoinSessionByInfo(StudioSessionInfo pInfo, AnalyticsEventAccumulator pAccumulator = null);

        /// <summary>
        /// The flag defaults to false, so a call with no argument does not restrict the refresh to
        /// the not-joined lists.
        /// </summary>
        Task RefreshProjectLists(bool pOnlyNotJoined = false);

        Task RefreshSessionLists(bool pOnlyNotJoined = false);

        Task RefreshAlerts();

        /// <summary>
        /// Counts are asked for by project id string; changes to them are announced through
        /// ProjectTabsOpenedCountUpdated.
        /// </summary>
        int ProjectTabsOpenedCount(string pProjectId);

        /// <summary>
        /// Saving the server choice to preferences is the default; pass false to change the active
        /// server without saving it.
        /// </summary>
        void SetActive(string pServerStr, bool pSaveToPreferences = true);

        bool CanUseMyRevuLoginCredentials
        {
            get;
        }

        /// <summary>
        /// Settable, unlike CanUseMyRevuLoginCredentials, which is read-only and sits next to it.
        /// </summary>
        bool UseMyRevuLoginCredentials
        {
            get;
            set;
        }

        IServerListManager ServerListManager
        {
            get;
        }

        IStudioLogger StudioLogger
        {
            get;
        }

        ServerConfiguration ServerConfiguration
        {
            get;
        }
    }
}
