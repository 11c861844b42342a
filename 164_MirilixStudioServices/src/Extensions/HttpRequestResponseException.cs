/*
 * An HttpRequestException that also carries the status code of the failed response, so callers can
 * branch on the code instead of parsing the message; both constructors store it unchanged.
 */
using System;
using System.Net;
using System.Net.Http;

namespace Mirilix.Studio.Services.Extensions
{
    public class HttpRequestResponseException : HttpRequestException
    {
        public HttpStatusCode StatusCode { get; }

        public HttpRequestResponseException(HttpStatusCode statusCode, string message)
            : base(message)
        {
            StatusCode = statusCode;
        }

        public HttpRequestResponseException(HttpStatusCode statusCode, string message, Exception inner)
            : base(message, inner)
        {
            StatusCode = statusCode;
        }
    }
}
