/*
 * Wraps another IServicesClientFactory for one project and hands every request for a client on to
 * it. Only the drawings and drawings-upload clients get more: a LostPermissionHandler goes ahead
 * of any caller handlers. Its callback asks the project's module-permission provider to update,
 * naming this factory as the origin.
 */
using System.Collections.Generic;
using System.Net.Http;

using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Services;
using Mirilix.Studio.Services.FilingCabinet;
using Mirilix.Studio.Services.Handlers;
using Mirilix.Studio.Services.Issues.Interfaces;
using Mirilix.Studio.Services.Permissions;
using Mirilix.Studio.Services.Permissions.UserFeatures;

namespace Mirilix.Studio.Client.SDK.Services
{
    public class ProjectServicesClientFactory : IServicesClientFactory
    {
        /// <summary>
        /// This is the inner factory that builds every client. It is not null-checked, so a null
        /// here only fails when a Create method is first called.
        /// </summary>
        private readonly IServicesClientFactory _factory;
        private readonly IStudioProject _project;

        public ProjectServicesClientFactory(IServicesClientFactory factory, IStudioProject project)
        {
            _factory = factory;
            _project = project;
        }

        /// <summary>
        /// Exposes the wrapped factory so callers can build clients without the project's
        /// permission handler.
        /// </summary>
        public IServicesClientFactory BaseFactory => _factory;

        public IFilingCabinetClient CreateDrawings(IEnumerable<DelegatingHandler> additionalHandlers = null)
        {
            // A new handler is built on each call, and the lambda reads _project when it runs, not
            // when the client is created.
            var handlers = new List<DelegatingHandler>
            {
                new LostPermissionHandler(
                    () => _project.ProjectModulePermissionsProvider.Update(
                        new UpdateOrigin(UpdateOriginType.PermissionsViewForProject, new object[] { this })))
            };
            // Caller handlers follow the permission handler in the list handed to the inner
            // factory.
            if (additionalHandlers != null)
                handlers.AddRange(additionalHandlers);
            return _factory.CreateDrawings(handlers);
        }

        public IDrawingsUploadClient CreateDrawingsUpload(IEnumerable<DelegatingHandler> additionalHandlers = null)
        {
            var handlers = new List<DelegatingHandler>
            {
                new LostPermissionHandler(
                    () => _project.ProjectModulePermissionsProvider.Update(
                        new UpdateOrigin(UpdateOriginType.PermissionsViewForProject, new object[] { this })))
            };
            if (additionalHandlers != null)
                handlers.AddRange(additionalHandlers);
            return _factory.CreateDrawingsUpload(handlers);
        }

        /// <summary>
        /// Issues, markups, permissions and limits clients pass straight through, with no project
        /// handler added.
        /// </summary>
        public IIssuesClient CreateIssues(IEnumerable<DelegatingHandler> additionalHandlers = null)
        {
            return _factory.CreateIssues(additionalHandlers);
        }

        public IMarkupsClient CreateMarkups(IEnumerable<DelegatingHandler> additionalHandlers = null)
        {
            return _factory.CreateMarkups(additionalHandlers);
        }

        public IUserFeaturePermissionsClient CreateUserFeaturePermissions(IEnumerable<DelegatingHandler> additionalHandlers = null, bool isEnterprise = false)
        {
            return _factory.CreateUserFeaturePermissions(additionalHandlers, isEnterprise);
        }

        public IProjectModulePermissionsClient CreateProjectModulePermissions(IEnumerable<DelegatingHandler> additionalHandlers = null)
        {
            return _factory.CreateProjectModulePermissions(additionalHandlers);
        }

        public IDrawingLimitsClient CreateLimits(IEnumerable<DelegatingHandler> additionalHandlers = null)
        {
            return _factory.CreateLimits(additionalHandlers);
        }
    }
}
