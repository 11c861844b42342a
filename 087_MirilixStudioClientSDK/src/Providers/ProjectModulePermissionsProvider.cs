/*
 * Holds one user's module permissions for one project. They are seeded from an on-disk cache keyed
 * by user and cabinet and refreshed from the services on Update. Assigning a different permissions
 * object stores it back to the cache without waiting and raises PermissionsChanged. Update
 * refreshes permissions first and then, only if drawings may be viewed, the drawing upload limit.
 * The drawing, markup and issue permission views all return the same object.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Core.Utilities.Threading;
using Mirilix.Core.Utilities.IO;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.ServiceCache;
using Mirilix.Studio.Services;
using Mirilix.Studio.Services.Extensions;
using Mirilix.Studio.Services.FilingCabinet;
using Mirilix.Studio.Services.Permissions;
using IDrawingPermissions = Mirilix.Studio.Services.Permissions.IDrawingPermissions;

namespace Mirilix.Studio.Client.SDK.Providers
{
    public class ProjectModulePermissionsProvider : IProjectModulePermissionsProvider, IServiceCache
    {
        private readonly WeakEventManager _eventManager = new WeakEventManager();

        private readonly IServicesClientFactory _servicesClientFactory;
        private IProjectModulePermissions _permissions;

        private readonly ProjectModulePermissionsCache _cache;
        /// <summary>
        /// Formed as "{userId}_{cabinetShortGuid}", so each user has separate cached permissions
        /// for the same project.
        /// </summary>
        private readonly string _cacheId;

        private readonly string _filingCabinetId;
        private readonly IStudioLogger _logger;

        /// <inheritdoc />
        public IDrawingLimits DrawingLimits { get; } = new DrawingLimits();

        public ProjectModulePermissionsProvider(IStudioProject studioProject,
            IServicesClientFactory servicesClientFactory, ProjectModulePermissionsCache cache = null)
        {
            _servicesClientFactory = servicesClientFactory ?? throw new ArgumentNullException(nameof(servicesClientFactory));

            if (studioProject == null)
                throw new ArgumentNullException(nameof(studioProject));

            _logger = studioProject.Logger;
            var filingCabinetPath = studioProject.PathsProvider.FilingCabinetPathProvider.GetPath(studioProject.Id);

            // Without an injected cache, the repository is rooted at the project's filing cabinet
            // path.
            _cache = cache ?? new ProjectModulePermissionsCache(new ProjectModulePermissionsCacheRepository(filingCabinetPath, _logger));

            _filingCabinetId = studioProject.Info.ShortGuid;
            _cacheId = $"{studioProject.UserId.Value}_{_filingCabinetId}";
            var cachedPermissions = _cache.GetPermissions(_cacheId);
            // Goes through the property setter, so a cache hit is written back to the cache and
            // PermissionsChanged is raised during construction. A miss uses the same id-only
            // construction that DenyAllPermissions uses.
            AllModulePermissions = cachedPermissions ?? new ProjectModulePermissions(_cacheId);
        }

        public event EventHandler PermissionsChanged
        {
            add => _eventManager.Subscribe<EventArgs>(nameof(PermissionsChanged), value);
            remove => _eventManager.Unsubscribe<EventArgs>(nameof(PermissionsChanged), value);
        }

        private void RaisePermissionsChanged()
        {
            _eventManager.InvokeEvent<EventArgs>(nameof(PermissionsChanged), this, EventArgs.Empty);
        }
        #region Permission Interface Implementation
        /// <summary>
        /// These three properties and AllModulePermissions expose one shared object, so a single
        /// assignment updates all of them.
        /// </summary>
        public IDrawingPermissions DrawingPermissions => _permissions;

        public IMarkupPermissions MarkupPermissions => _permissions;

        public IIssuePermissions IssuePermissions => _permissions;

        /// <summary>
        /// Only set after a successful fetch; it keeps its default value until then.
        /// </summary>
        public DateTimeOffset LastUpdated { get; private set; }

        public IProjectModulePermissions AllModulePermissions
        {
            get => _permissions;
            private set
            {
                // Assigning null or a value equal to the current one does nothing: there is no
                // cache write and no event.
                if (value == null || _permissions?.Equals(value) == true)
                    return;
                _permissions = value;
                if (_permissions is ProjectModulePermissions cachePermission)
                    _cache.PutPermissions(cachePermission).Ignore();
                RaisePermissionsChanged();
            }
        }

        public void DenyAllPermissions()
        {
            // Keeps the current cache id, so the denied state is also cached for this user and
            // cabinet.
            AllModulePermissions = new ProjectModulePermissions(_permissions.Id);
        }
        #endregion

        /// <summary>
        /// Any failure leaves the current permissions and LastUpdated unchanged, without logging.
        /// </summary>
        private async Task RefreshPermissions()
        {
            try
            {
                var permissionsClient = _servicesClientFactory.CreateProjectModulePermissions();

                var modulePermissions = await permissionsClient.GetPermissions(_filingCabinetId);

                LastUpdated = DateTimeOffset.UtcNow;
                AllModulePermissions = new ProjectModulePermissions(_cacheId, modulePermissions);
            }
            catch
            {
                // ignored
            }
        }

        private async Task RefreshLimits()
        {
            try
            {
                var limitsClient = _servicesClientFactory.CreateLimits();

                //Store the results of user limits
                var userLimits = await limitsClient.GetUserLimits();
                // Casts the service's numeric status directly onto the local enum.
                DrawingLimits.UploadStatus = (UploadLimitStatusEnum)userLimits.SheetLimitStatus;

                _logger.Debug($"User is {DrawingLimits.UploadStatus} drawing limit");

            }
            catch (HttpRequestResponseException ex)
            {
                // Only a Forbidden status sets Reached. Other HttpRequestResponseException
                // statuses leave the status unchanged, and other exception types propagate out of
                // Update.
                if (ex.StatusCode == HttpStatusCode.Forbidden)
                {
                    // Assume we can't upload
                    DrawingLimits.UploadStatus = UploadLimitStatusEnum.Reached;

                    _logger.Debug($"User is {DrawingLimits.UploadStatus} for uploads because {ex.InnerException?.Message}");
                }
            }
        }

        /// <inheritdoc />
        public async Task Update(UpdateOrigin origin)
        {
            // Permissions are refreshed first so the ViewDrawings check below uses the newly
            // fetched values.
            await RefreshPermissions();

            if (DrawingPermissions.ViewDrawings)
                await RefreshLimits();
        }
    }
}
