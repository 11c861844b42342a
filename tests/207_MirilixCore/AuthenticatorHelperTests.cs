using System;
using System.Text;
using Mirilix.Core.Utilities.Authenticators;
using Xunit;

namespace Mirilix.Tests.Authenticators
{
    // The core's JWT claim reader (207), which the sign-in cache reads the signed-in user's e-mail,
    // name and expiry with.
    public class AuthenticatorHelperTests
    {
        private static string Token(string payloadJson)
        {
            var payload = Convert.ToBase64String(Encoding.UTF8.GetBytes(payloadJson)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            return "eyJhbGciOiJub25lIn0." + payload + ".c2ln";
        }

        [Fact]
        public void ReadsTheClaimsOfAToken()
        {
            var token = Token("{\"sub\":\"u-1\",\"email\":\"ann@site.test\",\"name\":\"Ann ?\",\"exp\":1767225600}");

            Assert.Equal("ann@site.test", AuthenticatorHelper.ExtractFieldFromJwtToken(token, AuthenticatorHelper.CLAIMS_KEY_EMAIL));
            Assert.Equal("Ann ?", AuthenticatorHelper.ExtractFieldFromJwtToken(token, AuthenticatorHelper.CLAIMS_KEY_NAME));
            Assert.Equal("u-1", AuthenticatorHelper.ExtractSubjectFromJwtToken(token));
            Assert.Equal(new DateTimeOffset(2026, 1, 1, 0, 0, 0, TimeSpan.Zero), AuthenticatorHelper.ExtractExpiresOnFromJwtToken(token));
        }

        [Fact]
        public void AMissingClaimOrABrokenTokenReadsNull()
        {
            Assert.Null(AuthenticatorHelper.ExtractFieldFromJwtToken(Token("{\"sub\":\"u-1\"}"), AuthenticatorHelper.CLAIMS_KEY_EMAIL));
            Assert.Null(AuthenticatorHelper.ExtractExpiresOnFromJwtToken(Token("{\"sub\":\"u-1\"}")));
            Assert.Null(AuthenticatorHelper.ExtractFieldFromJwtToken(null, AuthenticatorHelper.CLAIMS_KEY_EMAIL));
            Assert.Null(AuthenticatorHelper.ExtractFieldFromJwtToken("not-a-token", AuthenticatorHelper.CLAIMS_KEY_EMAIL));
            Assert.Null(AuthenticatorHelper.ExtractFieldFromJwtToken("a.%%%.c", AuthenticatorHelper.CLAIMS_KEY_EMAIL));
        }
    }
}
