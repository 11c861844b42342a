using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Studio.Services.Interfaces;

namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// The signed-in Studio user: who they are, the host's behaviours, the server's settings and,
    /// while online, the authenticated connection that their sessions and projects talk through.
    /// Offline, AuthenticatedConnection is null.
    /// </summary>
    public class StudioUser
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
    }
}
