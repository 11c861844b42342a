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
                var response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
                // The primary handler passes a refusal on as a reply: both 403 and 426 count as lost
                // access, and the reply goes on to the caller untouched.
                if (response.StatusCode == HttpStatusCode.Forbidden || response.StatusCode == HttpStatusCode.UpgradeRequired)
                {
                    _onLostPermission.Invoke();
                }
                return response;
            }
            catch (HttpRequestResponseException exception)
            {
                // A handler below that throws for the status is treated the same way.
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
