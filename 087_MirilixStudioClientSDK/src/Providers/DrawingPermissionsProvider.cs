/*
 * Keeps one project's drawing permissions current for the signed-in user. The constructor loads
 * any cached set from a per-project SQLite-backed cache. RefreshPermissions then fetches a fresh
 * set through an IDrawingPermissionsClient, and a timer repeats that fetch every TimerInterval.
 * The Permissions setter is the single point where a new set is accepted, written back to the
 * cache and announced through PermissionsChanged. UpdateConnection swaps the client when the
 * authenticated connection changes.
 */
using System;
using System.Threading.Tasks;

using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.ServiceCache;
using Mirilix.Studio.Client.SDK.Services;
using Mirilix.Studio.Services.FilingCabinet;

namespace Mirilix.Studio.Client.SDK.Providers
{
    /// <summary>
    /// DrawingPermissions Provider, Refreshes and caches the drawing permissions for the Project.
    /// </summary>
    public class DrawingPermissionsProvider : IDrawingPermissionsProvider, IAuthenticatedStudioConnectionConsumer, IDisposable
    {
        /// <summary>
        /// Holds the subscribers for both public events, keyed by the event name string, so add,
        /// remove and InvokeEvent must all use the same nameof value.
        /// </summary>
        private readonly WeakEventManager _eventManager = new WeakEventManager();
        private IDrawingPermissions _permissions;

        private IDrawingPermissionsClient _client;
        private readonly string _filingCabinetId;

        private readonly DrawingPermissionsCache _cache;
        private readonly IBBSystemTimer refreshTimer;
        /// <summary>
        /// 5 * 60 * 1000 = 300000 milliseconds, the default refresh period returned by
        /// TimerInterval.
        /// </summary>
        private const int FIVE_MINUTES = 5 * 60 * 1000;
        /// <summary>
        /// Initializes a new instance of the <see cref="DrawingPermissionsProvider" /> class.
        /// </summary>
        /// <param name="studioProject">The studio project.</param>
        /// <param name="cache">The cache.</param>
        /// <exception cref="System.ArgumentNullException">studioProject</exception>
        public DrawingPermissionsProvider(IStudioProject studioProject, DrawingPermissionsCache cache = null)
        {
            if (studioProject == null)
                throw new ArgumentNullException(nameof(studioProject));

            var filingCabinetPath = studioProject.PathsProvider.FilingCabinetPathProvider.GetPath(studioProject.Id);
            _cache = cache;

            if (_cache == null)
                _cache = new DrawingPermissionsCache(new DrawingPermissionsCacheRepository(filingCabinetPath));

            _filingCabinetId = studioProject.Info.ShortGuid;
            // The cache key combines user and project, so each user keeps a separate entry per
            // project. For example, a user value of 42 and a short guid of abc give 42_abc.
            string id = $"{studioProject.UserId.Value}_{_filingCabinetId}";

            // The id always contains an underscore, so GetPermissions never sees a blank id here.
            // The result then goes through the Permissions setter, which writes it back to the
            // cache and raises PermissionsChanged before any handler can be attached.
            var cachedPerms = _cache.GetPermissions(id);

            // Just to make sure we never have a null permission set.
            Permissions = cachedPerms ?? new DrawingPermissions(id);

            // We always want to construct the timer, but leave it in stopped mode -
            // pauses if needed will only be short-lived
            refreshTimer = UtilitiesFactory.Worker.CreateBBSystemTimer(TimerInterval);
            refreshTimer.Elapsed += RefreshTimer_Elapsed;

            // Without an authenticated connection, _client stays null and refreshes fetch nothing
            // until UpdateConnection or SetService supplies a client.
            if (studioProject.Connection is IAuthenticatedStudioConnection authConnection)
            {
                _client = CreateDrawingPermissionsClient(authConnection);
            }

            // The call is not awaited, so the constructor returns before the first fetch ends; the
            // Start call inside RefreshPermissions is what first runs the timer.
            RefreshPermissions();
        }

        private void RefreshTimer_Elapsed(object sender, EventArgs e)
        {
            RefreshPermissions();
        }

        /// <summary>
        /// Occurs when [permissions changed].
        /// </summary>
        public event EventHandler PermissionsChanged
        {
            add { _eventManager.Subscribe<EventArgs>(nameof(PermissionsChanged), value); }
            remove { _eventManager.Unsubscribe<EventArgs>(nameof(PermissionsChanged), value); }
        }

        /// <summary>
        /// Service Unavailable
        /// </summary>
        public event EventHandler<ExceptionEventArgs> ServiceUnavailableError
        {
            add { _eventManager.Subscribe<ExceptionEventArgs>(nameof(ServiceUnavailableError), value); }
            remove { _eventManager.Unsubscribe<ExceptionEventArgs>(nameof(ServiceUnavailableError), value); }
        }

        private void RaisePermissionsChanged()
        {
            _eventManager.InvokeEvent(nameof(PermissionsChanged), this, EventArgs.Empty);
        }

        private void RaiseServiceUnavailableError(Exception exception)
        {
            _eventManager.InvokeEvent(nameof(ServiceUnavailableError), this, new ExceptionEventArgs(exception));
        }

        /// <summary>
        /// Gets the Drawing Permissions for the specified project.
        /// </summary>
        /// <value>The permissions.</value>
        public IDrawingPermissions Permissions
        {
            get { return _permissions; }
            private set
            {
                // Null results and sets equal to the current one are ignored, so the existing
                // value is kept and no change event fires. The service returns null when it is
                // offline.
                if (value == null || _permissions?.Equals(value) == true)
                    return;

                _permissions = value;
                var perm = value as DrawingPermissions;

                // Only the concrete DrawingPermissions type goes to the cache, because the cache
                // takes that type; other implementations are held in memory only.
                if (perm != null)
                    _cache.PutPermissions(perm);

                RaisePermissionsChanged();
            }
        }

        /// <summary>
        /// Gets the refresh timer interval in milliseconds.
        /// </summary>
        public virtual int TimerInterval => FIVE_MINUTES;

        /// <summary>
        /// Refreshes the permissions.
        /// </summary>
        /// <returns></returns>
        public async Task RefreshPermissions()
        {
            // Stopping the timer first means the next tick is counted from the end of this fetch,
            // so ticks do not pile up behind a slow request.
            refreshTimer.Stop();
            // Every exception is swallowed, so a failed fetch leaves the previous permissions in
            // place and the timer still restarts.
            try
            {
                if (_client != null)
                {
                    var permissions = await _client.GetPermissions(_filingCabinetId);
                    Permissions = permissions;
                }
            }
            catch
            {
            }
            refreshTimer.Start();
        }

        /// <summary>
        /// Updates the connection.
        /// </summary>
        /// <param name="pConnection">The p connection.</param>
        public void UpdateConnection(IAuthenticatedStudioConnection pConnection)
        {
            // A null connection only drops the client; the current permissions and the timer
            // remain, and later refreshes skip the fetch.
            if (pConnection == null)
            {
                _client = null;
            }
            else
            {
                _client = CreateDrawingPermissionsClient(pConnection);
                // The refresh runs on the thread pool, so the caller does not wait for the network
                // request.
                Task.Run(async () =>
                {
                    await RefreshPermissions();
                });
            }
        }

        private IDrawingPermissionsClient CreateDrawingPermissionsClient(IAuthenticatedStudioConnection authConnection)
        {
            if (authConnection == null)
                throw new ArgumentNullException(nameof(authConnection));

            var service = new DrawingPermissionsService(authConnection);
            // This subscription forwards the service's offline reports to this provider's
            // ServiceUnavailableError subscribers.
            service.ServiceUnavailableError += OnServiceUnavailableError;
            
            return service;
        }

        private void OnServiceUnavailableError(object sender, Exception e)
            => RaiseServiceUnavailableError(e);

        /// <summary>
        /// Replaces the client without starting a refresh and without attaching an outage handler;
        /// the new client is used on the next tick or RefreshPermissions call.
        /// </summary>
        internal void SetService(IDrawingPermissionsClient client)
        {
            _client = client;
        }

        /// <summary>
        /// Disposes the refresh timer if Dispose is called
        /// </summary>
        public void Dispose()
        {
            // Only the timer is released; the client and the event subscriptions are left as they
            // are.
            refreshTimer.Dispose();
        }
    }
}
