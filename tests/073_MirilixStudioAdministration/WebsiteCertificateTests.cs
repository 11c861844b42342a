using System;
using System.Net;
using Microsoft.Web.Administration;
using Mirilix.Studio.Administration.Models.Commands;
using Xunit;

namespace Mirilix.Tests.StudioAdministration
{
    /// <summary>The certificate step of the settings window, over the IIS stand-in.</summary>
    public class WebsiteCertificateTests
    {
        [Fact]
        public void ThePort443BindingGetsTheCertificateWhenAnotherHttpsBindingComesFirst()
        {
            var site = new ServerManager().Sites.Add("StudioSite-" + Guid.NewGuid().ToString("N"), "/tmp", 80);
            var other = new Binding { Protocol = "https", EndPoint = new IPEndPoint(IPAddress.Any, 8443) };
            var main = new Binding { Protocol = "https", EndPoint = new IPEndPoint(IPAddress.Any, 443) };
            site.Bindings.Add(other);
            site.Bindings.Add(main);

            new UpdateWebsiteCertificateCommand { SiteName = site.Name, CertificateHash = "0AFF" }.Execute();

            Assert.Equal(new byte[] { 0x0A, 0xFF }, main.CertificateHash);
            Assert.Null(other.CertificateHash);
        }
    }
}
