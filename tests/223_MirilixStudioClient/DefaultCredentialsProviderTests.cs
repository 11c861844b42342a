using Mirilix.Studio.Client;
using Xunit;

namespace Mirilix.Tests.CollabClient
{
    public class DefaultCredentialsProviderTests
    {
        /// <summary>
        /// The sign-in details the tab's container reads from the preferences: the e-mail signs in as
        /// the user name with the password given, and forgetting the password keeps the e-mail for
        /// the next sign-in.
        /// </summary>
        [Fact]
        public void ForgettingThePasswordKeepsTheEmailForTheNextSignIn()
        {
            ICredentialsProvider credentials = new DefaultCredentialsProvider("ann@example.com", "secret");

            Assert.Equal("ann@example.com", credentials.UserName);
            Assert.Equal("secret", credentials.TempPassword);
            Assert.True(credentials.HasRememberedPassword);

            credentials.ClearPassword();

            Assert.Equal("ann@example.com", credentials.Email);
            Assert.Null(credentials.Password);
            Assert.Null(credentials.TempPassword);
            Assert.False(credentials.HasRememberedPassword);
        }
    }
}
