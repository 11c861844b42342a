using Mirilix.Studio.Client;
using Mirilix.Studio.Client.SDK;
using Xunit;

namespace Mirilix.Tests.CollabClient
{
    public class ServerCredentialsProviderTests
    {
        /// <summary>
        /// The sign-in servers' settings: what the sign-in code stores through ICredentialsProvider for
        /// the active server (e-mail, remembered password, Active Directory sign-in) is read back from
        /// the saved settings by the next provider.
        /// </summary>
        [Fact]
        public void A_sign_in_stored_for_the_active_server_is_read_back_from_the_saved_settings()
        {
            string saved = null;
            ICredentialsProvider credentials = new MultipleServerCredentialsProvider(null, "studio.test", s => saved = s, s => s, s => s);

            credentials.UpdateCredentials("ann@example.com", "secret");
            credentials.RequestedAuthMode = StudioCredentialType.ActiveDirectoryCredentialsOnly;

            var reread = new MultipleServerCredentialsProvider(saved, "studio.test", s => saved = s, s => s, s => s);
            Assert.Equal("studio.test", reread.URL);
            Assert.Equal("ann@example.com", reread.Email);
            Assert.Equal("secret", reread.Password);
            Assert.Equal(RequestedAuthenticationMode.ActiveDirectoryCredentialsOnly, reread.RequestedAuthMode);
            Assert.Equal(StudioCredentialType.ActiveDirectoryCredentialsOnly, ((ICredentialsProvider)reread).RequestedAuthMode);
        }
    }
}
