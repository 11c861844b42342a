using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Core.Application;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.CoreApplication
{
    // The Studio server list the settings keep (065's ServerConfigs, ServerConfig) and the providers that
    // tell from an administrator's white list (087's ServerList) whether Studio may be used.
    public class ServerListTests
    {
        [Fact]
        public void A_server_is_added_only_with_a_usable_new_address_and_an_email_for_its_password()
        {
            var list = new ServerConfigs();
            list.AddServer(new ServerConfig("studio.example.test"));
            string message;

            Assert.False(list.ValidateServer(out message, new ServerConfig("")));
            Assert.NotEmpty(message);
            Assert.False(list.ValidateServer(out message, new ServerConfig("other.example.test", "", "secret")));
            Assert.False(list.ValidateServer(out message, new ServerConfig("studio.example.test")));          // already listed
            Assert.False(list.ValidateServer(out message, new ServerConfig("bad host:port")));
            Assert.True(list.ValidateServer(out message, new ServerConfig("other.example.test", "me@example.test", "secret")));
            Assert.Empty(message);

            // editing a listed server under its own address is no clash
            var listed = list.Servers[0];
            Assert.True(list.ValidateServer(out message, new ServerConfig("studio.example.test", "me@example.test"), listed));
            Assert.True(new ServerConfig("STUDIO.example.test").Equals(listed));
        }

        [Fact]
        public void Editing_the_address_of_the_active_server_makes_the_edited_server_active()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            var keg = APreferences.Keg;
            string urlBefore = keg.StudioURL, emailBefore = keg.SessionUserEmail, passwordBefore = keg.SessionUserPassword;
            string cacheBefore = keg.StudioServerCache;
            try
            {
                var list = new ServerConfigs();
                var listed = new ServerConfig("studio.example.test", "me@example.test");
                list.AddServer(listed);
                list.SetActive("studio.example.test");

                var edited = new ServerConfig("studio2.example.test", "me@example.test");
                Assert.True(list.EditServer(edited, listed));

                Assert.Same(edited, list.Active);
                Assert.Equal("studio2.example.test", keg.StudioURL);
            }
            finally
            {
                keg.StudioURL = urlBefore;
                keg.SessionUserEmail = emailBefore;
                keg.SessionUserPassword = passwordBefore;
                keg.StudioServerCache = cacheBefore;
            }
        }

        [Fact]
        public void An_empty_white_list_blocks_Studio_and_a_listed_server_enables_it()
        {
            var white = new Mirilix.Studio.Client.SDK.ServerManagement.ServerList();
            Assert.False(new WhiteListServerProvider(white).IsStudioEnabled);
            Assert.True(new ServerProvider(white).IsStudioBlocked);

            white.Servers.Add(new Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig("studio.example.test"));
            Assert.True(new WhiteListServerProvider(white).IsStudioEnabled);
            Assert.False(new ServerProvider(white).IsStudioBlocked);
            Assert.False(new ServerProvider().HasWhiteList);
            Assert.True(new DefaultServerProvider().IsStudioEnabled);
        }
    }
}
