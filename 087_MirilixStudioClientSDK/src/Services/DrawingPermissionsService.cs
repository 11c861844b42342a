using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Core.Utilities.Studio.Errors;
using Mirilix.Studio.API.Client.Common;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.Services.FilingCabinet;

namespace Mirilix.Studio.Client.SDK.Services
{
    /// <summary>
    /// Drawing Permissions service.
    /// </summary>
    public class DrawingPermissionsService : RestAPIClientBase, IDrawingPermissionsClient
    {
        /// <summary>
        /// The general SDK service unavailable flag
        /// </summary>
        public event EventHandler<Exception> ServiceUnavailableError;

        private IExpiringAuthenticator _expiringAuthenticator;

        /// <summary>
        /// Initializes a new instance of the <see cref="DrawingPermissionsService"/> class.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="pInterceptingHandler">The p intercepting handler.</param>
        public DrawingPermissionsService(IAuthenticatedStudioConnection connection, DelegatingHandler pInterceptingHandler = null)
            : base(connection.HostnameProvider.PermissionsService,
                   connection.UserAgent,
                   "EN", pInterceptingHandler)
        {
            // Only the authenticator is kept; the hostname and user agent are used once in the
            // base constructor.
            _expiringAuthenticator = connection.ExpiringAuthenticator;
        }


        /// <summary>
        /// Gets the drawing Permissions for a Project.
        /// This is determined by the users rights in relation to the specified Project.
        /// </summary>
        /// <param name="filingCabinetId">The filing cabinet identifier.</param>
        /// <returns></returns>
        public async Task<IDrawingPermissions> GetPermissions(string filingCabinetId)
        {
            try
            {
                // The token is fetched before the request; a failure here goes to the same catch,
                // so an offline token fetch also yields null.
                var userToken = await _expiringAuthenticator.GetToken();

                // The endpoint returns a list; only its first entry is used.
                var ret = await GetAuthenticated<List<DrawingPermissionsDto>>($"api/filingcabinets/{filingCabinetId}/drawingpermissions",
                                                                      HeaderAuthenticationMode.UseBearerHeader);

                // An empty list gives null, as does an offline failure, so callers cannot tell "no
                // permissions" from "unreachable" by the return alone.
                return ret.FirstOrDefault();
            }
            catch (Exception ex)
            {
                // Only the connectivity exception types are swallowed; any other error is rethrown
                // with its stack intact.
                if (HandleOfflineException(ex))
                    return null;

                throw;
            }
        }

        /// <summary>
        /// Returns true for WebException, TaskCanceledException, StudioUnreachableException or
        /// HttpRequestException after raising ServiceUnavailableError; the caller then returns
        /// null.
        /// </summary>
        private bool HandleOfflineException(Exception ex)
        {
            // Don't want to return null in the case of an exception relating to an offline host,
            // the conditions here may cover almost all instances of this case
            if (ex is WebException || ex is TaskCanceledException || ex is StudioUnreachableException ||
                ex is HttpRequestException)
            {
                ServiceUnavailableError?.Invoke(this, ex);
                return true;
            }

            return false;
        }
    }
}
