using System.Net;
using System.Web.Http;
using Mirilix.Studio.API;
using Xunit;

namespace Mirilix.Tests.CollabWebApi
{
    public class HttpExceptionUtilityTests
    {
        private static HttpResponseException Fail(int code)
        {
            return Assert.Throws<HttpResponseException>(() => HttpExceptionUtility.EnsureSuccessErrorCode(code));
        }

        [Fact]
        public void Server_error_codes_become_http_answers()
        {
            HttpExceptionUtility.EnsureSuccessErrorCode(0); // success: nothing thrown

            var bad = Fail(10).Response;
            Assert.Equal(HttpStatusCode.BadRequest, bad.StatusCode);
            Assert.Equal(HttpExceptionUtility.GetMessageFor(10), bad.ReasonPhrase);
            Assert.StartsWith("10 - ", bad.ReasonPhrase);

            Assert.Equal(HttpStatusCode.NotFound, Fail(12001).Response.StatusCode);
            Assert.Equal(HttpStatusCode.InternalServerError, Fail(-1).Response.StatusCode);
            Assert.Equal(HttpStatusCode.InternalServerError, Fail(4242).Response.StatusCode);
            Assert.Equal("(" + HttpExceptionUtility.GetMessageFor(12001) + ")", HttpExceptionUtility.GetReasonPhraseFor(12001));
        }
    }
}
