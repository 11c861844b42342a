using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
using System.Text;
using Mirilix.Studio.HttpServices;
using Xunit;

namespace Mirilix.Tests.StudioHttpServices
{
    /// <summary>
    /// The REST service hosted on loopback by WCF's web-http host, as its .svc is served. Every
    /// operation ends by writing its code into the reply's error header, whose name is a hidden
    /// string: here that name is the hidden text, which no header may carry, so the reply is a
    /// fault at that point.
    /// </summary>
    public class HttpServiceHostTests
    {
        [Fact]
        public void AProjectFileDownloadReachesItsOperationAndStopsAtTheHiddenErrorHeaderName()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var host = new WebServiceHost(typeof(HttpService), new Uri("http://localhost:" + port + "/HttpService.svc"));
            host.Description.Behaviors.Find<ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
            host.Open();
            try
            {
                var request = (HttpWebRequest)WebRequest.Create("http://localhost:" + port + "/HttpService.svc/DownloadProjectFile");
                request.Method = "POST";
                request.ContentType = "application/json";
                byte[] body = Encoding.UTF8.GetBytes("{\"UserToken\":\"t\",\"PublicProjectID\":\"P5\",\"ProjectItemID\":9}");
                using (var s = request.GetRequestStream())
                    s.Write(body, 0, body.Length);

                var e = Assert.Throws<WebException>(() => request.GetResponse());
                var response = (HttpWebResponse)e.Response;
                Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
                string fault = new StreamReader(response.GetResponseStream()).ReadToEnd();
                Assert.Contains("invalid non-ASCII characters", fault);
                Assert.Contains("HttpService.SetHttpErrorCode", fault);
                Assert.Contains("HttpService.DownloadProjectFile", fault);
                Assert.NotEqual("ErrorCode", Headers.ErrorCode);
            }
            finally
            {
                host.Close();
            }
        }
    }
}
