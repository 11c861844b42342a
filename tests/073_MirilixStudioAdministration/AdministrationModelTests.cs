using System;
using System.Data.SqlClient;
using System.Net;
using Microsoft.Web.Administration;
using Mirilix.Studio.Administration.Models.Commands;
using Mirilix.Studio.Administration.Models;
using Xunit;

namespace Mirilix.Tests.StudioAdministration
{
    /// <summary>The administration program's models that run without SQL Server or IIS: the connection string
    /// it builds from the settings page, and its IIS commands (over the IIS stand-in).</summary>
    public class AdministrationModelTests
    {
        [Fact]
        public void ConnectionStringFollowsTheChosenAuthentication()
        {
            var model = new ConnectionStringModel { Server = "localhost", User = "sa", Password = "pw", UseSQLAuthentication = true };
            var sql = new SqlConnectionStringBuilder(model.GetConnectionString());
            Assert.Equal("localhost", sql.DataSource);
            Assert.False(sql.IntegratedSecurity);
            Assert.Equal("sa", sql.UserID);
            Assert.Equal("pw", sql.Password);

            // Windows authentication wins when both are set, and then no credentials go in.
            model.UseWindowsAuthentication = true;
            sql = new SqlConnectionStringBuilder(model.GetConnectionStringToDB("Studio"));
            Assert.True(sql.IntegratedSecurity);
            Assert.Equal("", sql.UserID);
            Assert.Equal("Studio", sql.InitialCatalog);

            // No server set: an empty data source, not an error.
            Assert.Equal("", new SqlConnectionStringBuilder(new ConnectionStringModel().GetConnectionString()).DataSource);
        }

        [Fact]
        public void IisCommandsStartThePoolAndPutTheHashOnlyOnTheHttpsBindingOfPort443()
        {
            var iis = new ServerManager();
            var pool = iis.ApplicationPools.Add("StudioPool-" + Guid.NewGuid().ToString("N"));
            pool.Stop();
            var start = new ApplicationPoolStartCommand { ApplicationPoolName = pool.Name };
            start.Execute();
            Assert.Equal(ObjectState.Started, pool.State);
            start.UnExecute();
            Assert.Equal(ObjectState.Stopped, pool.State);

            var site = iis.Sites.Add("Studio-" + Guid.NewGuid().ToString("N"), "/srv/studio", 80);
            var http = new Binding { Protocol = "http", EndPoint = new IPEndPoint(IPAddress.Loopback, 80) };
            var https = new Binding { Protocol = "HTTPS", EndPoint = new IPEndPoint(IPAddress.Loopback, 443) };
            site.Bindings.Add(http);
            site.Bindings.Add(https);
            new UpdateWebsiteCertificateCommand { SiteName = site.Name, CertificateHash = "0AFF10" }.Execute();
            Assert.Equal(new byte[] { 0x0A, 0xFF, 0x10 }, https.CertificateHash);
            Assert.Null(http.CertificateHash);

            // An HTTPS binding on another port is refused.
            https.EndPoint = new IPEndPoint(IPAddress.Loopback, 8443);
            Assert.Throws<InvalidOperationException>(() =>
                new UpdateWebsiteCertificateCommand { SiteName = site.Name, CertificateHash = "00" }.Execute());
        }
    }
}
