/*
 * Creates each typed service client: drawings, drawing uploads, issues, markups, the two
 * permission clients and limits. Every method takes an optional list of extra delegating handlers,
 * which defaults to null.
 */
using Mirilix.Studio.Services.FilingCabinet;
using Mirilix.Studio.Services.Issues.Interfaces;
using Mirilix.Studio.Services.Permissions;
using Mirilix.Studio.Services.Permissions.UserFeatures;
using System.Collections.Generic;
using System.Net.Http;

namespace Mirilix.Studio.Services
{
    public interface IServicesClientFactory
    {
        IFilingCabinetClient CreateDrawings(IEnumerable<DelegatingHandler> additionalHandlers = null);
        IDrawingsUploadClient CreateDrawingsUpload(IEnumerable<DelegatingHandler> additionalHandlers = null);
        IIssuesClient CreateIssues(IEnumerable<DelegatingHandler> additionalHandlers = null);
        IMarkupsClient CreateMarkups(IEnumerable<DelegatingHandler> additionalHandlers = null);
        /// <summary>
        /// The only factory method with a further option: isEnterprise, which defaults to false.
        /// </summary>
        IUserFeaturePermissionsClient CreateUserFeaturePermissions(IEnumerable<DelegatingHandler> additionalHandlers = null, bool isEnterprise = false);
        IProjectModulePermissionsClient CreateProjectModulePermissions(IEnumerable<DelegatingHandler> additionalHandlers = null);
        IDrawingLimitsClient CreateLimits(IEnumerable<DelegatingHandler> additionalHandlers = null);
    }
}
