/*
 * Posts an UpdateRequest as JSON to the relative path ProductUpdates on the injected client's base
 * address and reads back an UpdateResponse.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Core.Application.InAppUpdate
{
    public class UpdateClient : IUpdateClient
    {
        private readonly HttpClient _client;

        public UpdateClient(HttpClient client)
        {
            _client = client ?? throw new ArgumentNullException(nameof(client));
        }

        /// <summary>
        /// Disposes the injected HttpClient, so this object owns it.
        /// </summary>
        public void Dispose()
        {
            _client.Dispose();
        }

        public async Task<UpdateResponse> PostRequest(UpdateRequest request, CancellationToken cancellationToken)
        {
            using (var response = await _client.PostAsJsonAsync("ProductUpdates", request, cancellationToken).ConfigureAwait(false))
            {
                // A non-success status throws HttpRequestException instead of returning a
                // response.
                response.EnsureSuccessStatusCode();

                var content = await response.Content.ReadAsAsync<UpdateResponse>().ConfigureAwait(false);
                return content;
            }
        }
    }
}
