using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Studio.Services.Extensions;

namespace Mirilix.Studio.Services.Handlers
{
    /// <summary>
    /// Handler to react when a service requests returns with a "403 - Forbidden" error.
    /// </summary>
    public class LostPermissionHandler: DelegatingHandler
    {
        private readonly Action _onLostPermission;

        /// <summary>
        /// The parameter name is kept as it stands. Null is rejected here, so SendAsync never has
        /// to check it.
        /// </summary>
        public LostPermissionHandler(Action onLostConnection)
        {
            _onLostPermission = onLostConnection ?? throw new ArgumentNullException(nameof(onLostConnection));
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            try
            {
                return await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
            }
            catch (HttpRequestResponseException exception)
            {
                // Both 403 and 426 count as lost access, and any other status passes through
                // untouched.
                if (exception?.StatusCode == HttpStatusCode.Forbidden || exception?.StatusCode == HttpStatusCode.UpgradeRequired)
                {
                    _onLostPermission.Invoke();
                }

                // Rethrow after the callback so the caller still sees the original failure and
                // stack trace.
                throw;
            }
        }
    }
}
