using System.Net;
using System.Web.Http;
using Mirilix.Auth.Server;
using Xunit;

namespace Mirilix.Tests.AuthServer
{
    /// <summary>The auth server's mapping of an operation's result code to the HTTP answer of the Web API.</summary>
    public class HttpExceptionUtilityTests
    {
        static HttpStatusCode StatusFor(int errorCode)
        {
            var e = Assert.Throws<HttpResponseException>(() => HttpExceptionUtility.EnsureSuccessErrorCode(errorCode));
            return e.Response.StatusCode;
        }

        [Fact]
        public void ResultCodesMapToBadRequestNotFoundOrServerError()
        {
            HttpExceptionUtility.EnsureSuccessErrorCode(0);
            Assert.Equal(HttpStatusCode.BadRequest, StatusFor(11000));
            Assert.Equal(HttpStatusCode.NotFound, StatusFor(11003));
            Assert.Equal(HttpStatusCode.InternalServerError, StatusFor(1));

            var e = Assert.Throws<HttpResponseException>(() => HttpExceptionUtility.EnsureSuccessErrorCode(12001));
            Assert.StartsWith("(12001) ", e.Response.ReasonPhrase);
            Assert.Equal("HttpError: " + e.Response.ReasonPhrase, HttpExceptionUtility.GetReasonPhraseFor(12001));
        }
    }
}
