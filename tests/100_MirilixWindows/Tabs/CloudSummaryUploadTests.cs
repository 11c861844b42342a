extern alias revu100;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using revu100::Mirilix.Windows.Tabs.Markup.Summary;
using Xunit;

namespace Mirilix.Tests.Part100
{
    // The markup summary's cloud upload (100's CloudSummaryService over its CloudSummaryClient): it asks the
    // service for an upload slot, puts the summary file to the slot's address, then tells the service it is done.
    public class CloudSummaryUploadTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-cloudsummary-" + Guid.NewGuid().ToString("N"));
        private readonly HttpListener m_oListener = new HttpListener();
        private readonly string m_sBase;
        private readonly List<string> m_oRequests = new List<string>();
        private string m_sUploaded;
        private string m_sUploadAuthorization;

        public CloudSummaryUploadTests()
        {
            Directory.CreateDirectory(m_sDir);
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            m_sBase = "http://localhost:" + port + "/";
            m_oListener.Prefixes.Add(m_sBase);
            m_oListener.Start();
            Task.Run(Serve);
        }

        public void Dispose()
        {
            m_oListener.Close();
            Directory.Delete(m_sDir, true);
        }

        private void Serve()
        {
            while (m_oListener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = m_oListener.GetContext(); }
                catch (Exception) { return; }
                string path = ctx.Request.Url.AbsolutePath;
                lock (m_oRequests) m_oRequests.Add(ctx.Request.HttpMethod + " " + path + " " + ctx.Request.Headers["Authorization"]);
                string body = "";
                if (path == "/api/quantities/revu/new")
                    body = "{\"uploadUrl\":\"" + m_sBase + "slots/7\",\"id\":\"7\",\"authentication\":\"BBID\"}";
                else if (path == "/slots/7")
                {
                    using (var reader = new StreamReader(ctx.Request.InputStream))
                        m_sUploaded = reader.ReadToEnd();
                    m_sUploadAuthorization = ctx.Request.Headers["Authorization"];
                }
                else if (path != "/api/quantities/revu/notify/7")
                    ctx.Response.StatusCode = 404;
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }

        /// <summary>
        /// A summary file goes to the slot the service hands out, with the user's access token (the
        /// slot asks for it), and the service is then told the slot is filled.
        /// </summary>
        [Fact]
        public async Task TheSummaryIsPutToTheGivenSlotAndTheServiceIsNotified()
        {
            string file = Path.Combine(m_sDir, "summary.xml");
            File.WriteAllText(file, "<Summary><Markup Subject=\"Panel\"/></Summary>");
            CloudSummaryService.Instance.Initialize(m_sBase + "api/", () => Task.FromResult(Tuple.Create("id-token", "access-token")));

            Assert.True(await CloudSummaryService.Instance.Upload(file));

            Assert.Equal("<Summary><Markup Subject=\"Panel\"/></Summary>", m_sUploaded);
            Assert.Equal("Bearer access-token", m_sUploadAuthorization);
            lock (m_oRequests)
                Assert.Equal(new[]
                {
                    "GET /api/quantities/revu/new Bearer access-token",
                    "PUT /slots/7 Bearer access-token",
                    "POST /api/quantities/revu/notify/7 Bearer access-token",
                }, m_oRequests);
        }
    }
}
