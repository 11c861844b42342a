using Mirilix.Studio.Client;
using Xunit;

namespace Mirilix.Tests.CollabClient
{
    public class DefaultCredentialsProviderTests
    {
        /// <summary>
        /// The sign-in details the tab's container reads from the preferences: forgetting the password
        /// keeps the e-mail for the next sign-in, and without a password they no longer sign in.
        /// </summary>
        [Fact]
        public void ForgettingThePasswordKeepsTheEmailForTheNextSignIn()
        {
            DefaultCredentialsProvider credentials = new DefaultCredentialsProvider("ann@example.com", "secret");

            credentials.ClearPassword();

            Assert.Equal("ann@example.com", credentials.Email);
            Assert.Null(credentials.Password);
            Assert.False(credentials.IsValid());
        }
    }
}
