extern alias revu100;
using System;
using DradeZa;
using Mirilix.Tests.Framework;
using revu100::Mirilix.Windows.Tabs.Studio.Models;
using Xunit;

namespace Mirilix.Tests.Part100
{
    [Collection("Redline.Core")]
    public class StudioDefaultHostnameProviderTests
    {
        /// <summary>
        /// Without a discovery server the studio client reaches every service at the studio host
        /// of the preferences: the data service and the web pages under https at that host, the
        /// chat sockets at the bare host; a changed preference is followed at once.
        /// </summary>
        [Fact]
        public void ServicesFollowTheConfiguredStudioHost()
        {
            Assert.NotNull(RedlineContainer.Host);
            string urlBefore = APreferences.Keg.StudioURL;
            try
            {
                APreferences.Keg.StudioURL = "studio.test";
                var provider = new DefaultHostnameProvider();

                Assert.Equal("https://studio.test/RevuDataConnector/RevuDataConnector.DataService.svc", provider.WcfHostname);
                Assert.Equal("https://studio.test/join.html", provider.RedirectHostname);
                Assert.Equal("studio.test", provider.TcpHostname);
                Assert.Equal(new Uri("studio://studio.test/"), provider.DisplayUri);

                APreferences.Keg.StudioURL = "studio2.test";
                Assert.Equal("https://studio2.test/api", provider.RestHostname);
            }
            finally
            {
                APreferences.Keg.StudioURL = urlBefore;
            }
        }
    }
}
