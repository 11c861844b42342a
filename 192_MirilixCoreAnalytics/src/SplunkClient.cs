/*
 * Wraps an HttpClient and POSTs event text as UTF-8 content to the relative path "collector" under
 * the client's base address. A non-success status throws HttpRequestException. Disposing the
 * wrapper disposes the HttpClient.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Mirilix.Core.Analytics
{
    public class SplunkClient : ISplunkClient
    {
        public SplunkClient(HttpClient client)
        {
            _client = client ?? throw new ArgumentNullException(nameof(client));
        }

        private readonly HttpClient _client;

        public void Dispose()
        {
            _client.Dispose();
        }

        public async Task PostEvents(string text)
        {
            var content = new StringContent(text, Encoding.UTF8);

            // The response is disposed right after its status is checked, and
            // ConfigureAwait(false) keeps the continuation off the caller's context.
            using (var response = await _client.PostAsync("collector", content).ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();
            }
        }
    }
}
