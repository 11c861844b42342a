/*
 * Delegating handler that resends a request after a 408 or any 5xx response, or after an
 * HttpRequestException, waiting the given delays in order; the number of delays is the number of
 * retries.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Core.Utilities.Client.Handlers
{
    public class WaitAndRetryHandler : DelegatingHandler
    {
        private readonly TimeSpan[] _waitTimes;
        private readonly int _retryCount;

        public WaitAndRetryHandler(params TimeSpan[] waitTimes)
        {
            _waitTimes = waitTimes ?? throw new ArgumentNullException(nameof(waitTimes));
            _retryCount = waitTimes.Length;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            int retries = 0;
            HttpResponseMessage response;
            while (true)
            {
                try
                {
                    response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
                    if (response.IsSuccessStatusCode)
                    {
                        break;
                    }

                    // Other non-success codes, such as 404, are final and returned at once.
                    if (response.StatusCode != HttpStatusCode.RequestTimeout && response.StatusCode < HttpStatusCode.InternalServerError)
                    {
                        break;
                    }

                    // Out of retries, the last failing response goes back to the caller
                    // undisposed. With delays {1s, 5s} that is the third attempt, made after waits
                    // of 1 and 5 seconds.
                    if (retries >= _retryCount)
                    {
                        break;
                    }

                    response.Dispose();
                }
                catch (HttpRequestException)
                {
                    // Other exceptions, including cancellation, pass through without a retry.
                    if (retries >= _retryCount)
                    {
                        throw;
                    }
                }

                await Task.Delay(_waitTimes[retries++], cancellationToken);
            }            

            return response;
        }
    }
}
