using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Amazon.Runtime;
using Amazon.S3;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.SDK.Data;
using Xunit;

namespace Mirilix.Tests.CollabClient
{
    /// <summary>
    /// A session document kept in cloud storage, downloaded with the keys and the object the server
    /// names, from a loopback listener that plays the storage.
    /// </summary>
    public class SessionDocumentS3DownloadTests
    {
        /// <summary>The operation with its storage client pointed at the loopback listener.</summary>
        private sealed class LoopbackDownload : AmazonS3SessionFileDownloadOperation
        {
            private readonly string _serviceUrl;

            public LoopbackDownload(IStudioWebService service, string serviceUrl)
                : base(service, "123-456-789", 7, null, 30, 18)
            {
                _serviceUrl = serviceUrl;
            }

            protected override IAmazonS3 CreateAmazonS3(AWSCredentials credentials, AmazonS3Config config)
            {
                config.ServiceURL = _serviceUrl;
                config.ForcePathStyle = true;
                return base.CreateAmazonS3(credentials, config);
            }
        }

        [Fact]
        public void A_session_document_is_read_from_the_object_the_server_names_with_the_servers_keys()
        {
            var port = FreePort();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            string path = null, authorization = null, token = null;
            var serve = Task.Run(() =>
            {
                var context = listener.GetContext();
                path = context.Request.Url.AbsolutePath;
                authorization = context.Request.Headers["Authorization"];
                token = context.Request.Headers["x-amz-security-token"];
                var body = Encoding.ASCII.GetBytes("%PDF-1.4 from cloud");
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            });
            var calls = new List<object[]>();
            var answer = new MirilixCollaborationResponse();
            answer.AWSAccessKeys.Add(new AWSAccessKey { AccessKeyID = "AKIDSESSION", SecretKey = "secret", SessionToken = "token-1" });
            answer.S3Objects.Add(new S3Object { BucketName = "sessions", ObjectKey = "123-456-789/7.pdf" });
            var service = ServiceFake<IStudioWebService>.Make(calls, new Dictionary<string, Func<object[], object>>
            {
                { "DownloadS3SessionDocument", args => answer },
            });
            var target = Path.Combine(Path.GetTempPath(), "knot-s3-" + Guid.NewGuid().ToString("N"), "7.pdf");
            var progress = new List<long>();
            var download = new LoopbackDownload(service, "http://127.0.0.1:" + port + "/");
            download.DownloadProgressEvent += (s, e) => progress.Add(e.Transferred);

            try
            {
                Assert.True(download.Download(target));

                Assert.True(serve.Wait(5000));
                Assert.Equal(new object[] { "123-456-789", 7, "DownloadS3SessionDocument" }, Assert.Single(calls));
                Assert.Equal("/sessions/123-456-789/7.pdf", path);
                Assert.Contains("Credential=AKIDSESSION/", authorization);
                Assert.Equal("token-1", token);
                Assert.Equal("%PDF-1.4 from cloud", File.ReadAllText(target));
                Assert.Equal(19, progress[progress.Count - 1]);
            }
            finally
            {
                listener.Close();
                Directory.Delete(Path.GetDirectoryName(target), true);
            }
        }

        internal static int FreePort()
        {
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            var port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            return port;
        }
    }
}
