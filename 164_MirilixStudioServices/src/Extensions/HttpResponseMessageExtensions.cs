/*
 * Turns a non-success HTTP response into an HttpRequestResponseException that keeps the status
 * code.
 */
using System.Net.Http;

namespace Mirilix.Studio.Services.Extensions
{
    public static class HttpResponseMessageExtensions
    {
        private static readonly string _responseFmt = "Response status code does not indicate success: {0}.";

        public static HttpResponseMessage ThrowOnNonSuccessCode(this HttpResponseMessage msg)
        {
            if (msg.IsSuccessStatusCode) { return msg; }

            // The code is formatted by its enum name, so a 404 yields a message ending in
            // "NotFound.".
            throw new HttpRequestResponseException(msg.StatusCode, string.Format(_responseFmt, msg.StatusCode));
        }
    }
}
