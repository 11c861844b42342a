using Mirilix.Studio.Client.Utilities;
using Xunit;

namespace Mirilix.Tests.CollabClient
{
    /// <summary>
    /// The client's texts for the server's error codes, read from its message resource.
    /// </summary>
    public class ErrorCodeTests
    {
        [Fact]
        public void A_known_server_error_code_reads_its_own_text_and_an_unknown_one_the_unexpected_error_text()
        {
            Assert.True(CErrorCodes.IsValidErrorCode(CErrorCodes.ERROR_C_NOSESSION));
            Assert.Equal("Cannot perform studio operation the session does not exist.", CErrorCodes.Lookup(CErrorCodes.ERROR_C_NOSESSION));

            Assert.True(CErrorCodes.IsValidErrorCode(CErrorCodes.ERROR_C_MISSING_DOMAIN_EMAIL));
            Assert.True(CErrorCodes.IsValidErrorCode(CErrorCodes.ERROR_C_ACTIVE_DIRECTORY_USER_NOT_FOUND));

            Assert.False(CErrorCodes.IsValidErrorCode(0));
            Assert.Equal("Unexpected error.", CErrorCodes.Lookup(0));
        }
    }
}
