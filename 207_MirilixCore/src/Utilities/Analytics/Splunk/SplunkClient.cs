/*
 * Wraps an HttpClient that it owns. PostEvents sends the text as UTF-8 content to the relative
 * "collector" path and throws on a non-success status. Dispose disposes the HttpClient.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Mirilix.Core.Utilities.Analytics.Splunk
{
    public class SplunkClient : ISplunkClient
    {
        private readonly HttpClient _client;

        public SplunkClient(HttpClient client)
        {
            _client = client ?? throw new ArgumentNullException(nameof(client));
        }

        public void Dispose()
        {
            _client.Dispose();
        }

        public async Task PostEvents(string text)
        {
            var sc = new StringContent(text, Encoding.UTF8);

            // "collector" resolves against the BaseAddress that SplunkClientFactory sets.
            // ConfigureAwait(false) avoids resuming on the caller's synchronization context.
            using (var response = await _client.PostAsync("collector", sc).ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();
            }
        }
    }
}
