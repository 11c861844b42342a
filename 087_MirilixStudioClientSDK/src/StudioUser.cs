using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Studio.Services.Interfaces;

namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// The signed-in Studio user: who they are, the host's behaviours, the server's settings and,
    /// while online, the authenticated connection that their sessions and projects talk through.
    /// Offline, AuthenticatedConnection is null.
    /// </summary>
    public partial class StudioUser
    {
        public StudioUser(StudioUserInfo info, string email, string userAgent, IStudioBehaviors behaviors,
                          ServerConfiguration serverConfiguration, IStudioLogger logger)
        {
            Info = info ?? throw new ArgumentNullException(nameof(info));
            Email = email;
            UserAgent = userAgent;
            Behaviors = behaviors ?? throw new ArgumentNullException(nameof(behaviors));
            ServerConfiguration = serverConfiguration;
            Logger = logger;
        }

        public StudioUserInfo Info { get; private set; }

        public string Email { get; }

        public string UserAgent { get; }

        public IStudioBehaviors Behaviors { get; }

        public ServerConfiguration ServerConfiguration { get; }

        public IStudioLogger Logger { get; }

        public IAuthenticatedStudioConnection AuthenticatedConnection { get; private set; }

        public bool Online => AuthenticatedConnection != null;

        /// <summary>
        /// Which entries the user's session histories show; shared by all their sessions.
        /// </summary>
        public HistoryFilters SessionChatFilters { get; } = new HistoryFilters();

        /// <summary>
        /// Raised when the user goes online or offline.
        /// </summary>
        public event EventHandler OnlineChanged;

        /// <summary>
        /// Raised when the server reports a new alert; listeners read them with GetAlerts.
        /// </summary>
        public event EventHandler AlertsChanged;

        /// <summary>
        /// Takes the connection the user signed in with.
        /// </summary>
        public void GoOnline(IAuthenticatedStudioConnection connection)
        {
            AuthenticatedConnection = connection ?? throw new ArgumentNullException(nameof(connection));
            OnlineChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Drops the connection (the sign-in stays, so the user can go online again); work that
        /// needs the server then finds the user offline.
        /// </summary>
        public Task GoOffline()
        {
            if (AuthenticatedConnection != null)
            {
                Logger.Info("Going offline");
                AuthenticatedConnection = null;
                OnlineChanged?.Invoke(this, EventArgs.Empty);
            }

            return Task.FromResult(true);
        }

        /// <summary>
        /// Called when a service lost the connection to the server; with goOffline the user goes
        /// offline, otherwise it is only logged.
        /// </summary>
        public Task LostConnection(bool goOffline)
        {
            Logger.Warn("Lost the connection to the server");
            return goOffline ? GoOffline() : Task.FromResult(true);
        }

        public Task<IEnumerable<AlertDto>> GetAlerts()
        {
            if (AuthenticatedConnection == null)
            {
                throw new StudioOfflineException("Alerts are not available offline");
            }

            return AuthenticatedConnection.GetAlerts();
        }

        public Task<bool> SessionExists(string id)
        {
            if (AuthenticatedConnection == null)
            {
                throw new StudioOfflineException("Sessions cannot be looked up offline");
            }

            return AuthenticatedConnection.SessionExists(id);
        }

        public Task<bool> ProjectExists(string id)
        {
            if (AuthenticatedConnection == null)
            {
                throw new StudioOfflineException("Projects cannot be looked up offline");
            }

            return AuthenticatedConnection.ProjectExists(id);
        }

        internal void UpdateAlerts()
        {
            AlertsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Saves the name on the server as the user's default attendee name, then keeps it here.
        /// </summary>
        public async Task ChangeDefaultAttendeeName(string attendeeName)
        {
            if (AuthenticatedConnection == null)
            {
                throw new StudioOfflineException("The default attendee name cannot be changed offline");
            }

            if (await AuthenticatedConnection.ChangeDefaultName(attendeeName))
            {
                Info = new StudioUserInfo(Info.Id, Info.SessionUserID, attendeeName);
            }
        }

        /// <summary>
        /// The projects the user has joined, as the server listed them last; null until GetProjects read them.
        /// </summary>
        public List<StudioProjectInfo> Projects { get; private set; }

        /// <summary>
        /// The projects the user can join but has not, as the server listed them last; null until
        /// GetProjectsNotJoined read them.
        /// </summary>
        public List<StudioProjectInfo> ProjectsNotJoined { get; private set; }

        /// <summary>
        /// Raised with the new list when GetProjects read the joined projects from the server.
        /// </summary>
        public event EventHandler<List<StudioProjectInfo>> ProjectsUpdated;

        /// <summary>
        /// Raised with the new list when GetProjectsNotJoined read the projects not joined from the server.
        /// </summary>
        public event EventHandler<List<StudioProjectInfo>> ProjectsNotJoinedUpdated;

        /// <summary>
        /// Reads the joined projects from the server and raises ProjectsUpdated; with pUseLastList the list read
        /// before is handed back when there is one. Offline the last list is handed back (empty if none was read).
        /// </summary>
        public async Task<List<StudioProjectInfo>> GetProjects(bool pUseLastList = false)
        {
            if ((pUseLastList && Projects != null) || AuthenticatedConnection == null)
            {
                return Projects ?? new List<StudioProjectInfo>();
            }

            Projects = new List<StudioProjectInfo>(await AuthenticatedConnection.GetProjectsJoined());
            ProjectsUpdated?.Invoke(this, Projects);
            return Projects;
        }

        /// <summary>
        /// Changes the user's password on the server (the old one, the new one and its confirmation); returns the
        /// server's answer. The server checks the old password.
        /// </summary>
        public Task<string> ChangePassword(ChangePasswordDto dto)
        {
            if (AuthenticatedConnection == null)
            {
                throw new StudioOfflineException("The password cannot be changed offline");
            }

            return AuthenticatedConnection.ChangePassword(dto);
        }

        /// <summary>
        /// Reads the projects the user has not joined from the server and raises ProjectsNotJoinedUpdated.
        /// </summary>
        public async Task<List<StudioProjectInfo>> GetProjectsNotJoined()
        {
            if (AuthenticatedConnection == null)
            {
                throw new StudioOfflineException("Projects cannot be listed offline");
            }

            ProjectsNotJoined = new List<StudioProjectInfo>(await AuthenticatedConnection.GetProjectsNotJoined());
            ProjectsNotJoinedUpdated?.Invoke(this, ProjectsNotJoined);
            return ProjectsNotJoined;
        }

        /// <summary>
        /// The user's groups with their members, each as GetGroup read it last; null until a group was read.
        /// </summary>
        public List<StudioGroup> Groups { get; private set; }

        /// <summary>
        /// Reads one of the user's groups with its members from the server and keeps it in Groups; a group
        /// read before is replaced, and the new one keeps the time it was last alerted.
        /// </summary>
        public async Task<StudioGroup> GetGroup(string groupName)
        {
            if (AuthenticatedConnection == null)
            {
                throw new StudioOfflineException("Groups cannot be read offline");
            }

            StudioGroup group = await AuthenticatedConnection.GetGroup(groupName);
            if (group == null)
            {
                return null;
            }

            var groups = new List<StudioGroup>(Groups ?? new List<StudioGroup>());
            int index = groups.FindIndex(known => known.Name == group.Name);
            if (index >= 0)
            {
                group.Alerted = groups[index].Alerted;
                groups[index] = group;
            }
            else
            {
                groups.Add(group);
            }

            Groups = groups;
            return group;
        }

        /// <summary>
        /// Sends an alert of the session it names, then its entries to the session's chat history, one after
        /// another. The alert's markup must be on the server: one still waiting for its upload (its upload guid
        /// given) is refused.
        /// </summary>
        public async Task Alert(AlertCreateDto alert, Guid pendingMarkupGuid, IEnumerable<ChatCreateDto> chats)
        {
            if (alert == null)
            {
                throw new ArgumentNullException(nameof(alert));
            }

            if (AuthenticatedConnection == null)
            {
                throw new StudioOfflineException("Alerts cannot be sent offline");
            }

            if (pendingMarkupGuid != Guid.Empty)
            {
                throw new InvalidOperationException("The alerted markup has not been uploaded yet");
            }

            IAuthenticatedStudioConnection connection = AuthenticatedConnection;
            await connection.SendAlert(alert);
            if (chats == null)
            {
                return;
            }

            var sessionId = new StudioSessionId(connection.Endpoint, alert.PublicSessionID);
            foreach (ChatCreateDto chat in chats)
            {
                await connection.SendChat(sessionId, chat);
            }
        }
    }
}
