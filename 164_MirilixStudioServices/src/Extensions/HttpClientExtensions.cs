/*
 * Typed GET and JSON POST helpers over HttpClient: each awaits the response, lets
 * ThrowOnNonSuccessCode turn a non-success status into an HttpRequestResponseException, then reads
 * the body as the requested type.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Mirilix.Studio.Services.Extensions
{
    public static class HttpClientExtensions
    {
        public static async Task<T> GetAsync<T>(this HttpClient client, string requestUri)
        {
            // The using block disposes the response once the body has been read;
            // ConfigureAwait(false) skips resuming on the caller's context.
            using (var response = await client.GetAsync(requestUri).ConfigureAwait(false))
            {
                response.ThrowOnNonSuccessCode();
                return await response.Content.ReadAsAsync<T>().ConfigureAwait(false);
            }
        }

        public static async Task<TResponse> PostAsJsonAsync<TValue, TResponse>(this HttpClient client, string requestUri, TValue value)
        {
            using (var response = await client.PostAsJsonAsync(requestUri, value).ConfigureAwait(false))
            {
                response.ThrowOnNonSuccessCode();
                return await response.Content.ReadAsAsync<TResponse>().ConfigureAwait(false);
            }
        }
    }
}
