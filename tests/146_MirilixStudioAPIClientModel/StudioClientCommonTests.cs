using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Studio.API.Client.Common;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.API.Client.Model.SessionMarkupResources;
using Mirilix.Studio.API.Client.Model.Sessions;
using Mirilix.Studio.API.Client.Model.Utilities;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;
// 056 (Mirilix.Studio.API.Client) has an older RestAPIClientBase of its own; these tests are of 146's.
using RestAPIClientBase = Mirilix.Studio.API.Client.Common.RestAPIClientBase;

namespace Mirilix.Tests.StudioAPIClientModel
{
    public class StudioClientCommonTests
    {
        /// <summary>A client as 087 writes them: a RestAPIClientBase with one method a call.</summary>
        private class SessionsClient : RestAPIClientBase
        {
            public SessionsClient(string host, string authHost) : base(host, authHost, "MirilixTest/1.0", "en") { }
            public Task<SessionCreateResponseDto> CreateSession(SessionCreateDto dto) => PostAsync<SessionCreateDto, SessionCreateResponseDto>("sessions", dto);
            public Task DeleteSession(string id) => DeleteAsync("sessions/" + id);
            public Task<SessionMarkupResourceCreateResponseDto> UploadResource(SessionMarkupResourceCreateDto dto, byte[] blob) =>
                PostDataAsync<SessionMarkupResourceCreateDto, SessionMarkupResourceCreateResponseDto>("resources", dto, blob);
            public Task<Tuple<SessionMarkupResourceCreateDto, Stream>> DownloadResource(long id) =>
                GetMultipartStreamAsync<SessionMarkupResourceCreateDto>("resources/" + id);
        }

        private sealed class Reply
        {
            public int Status = 200;
            public string ContentType = "application/json";
            public byte[] Body = new byte[0];
            public string Error;
            public static Reply Json(string json) => new Reply { Body = Encoding.UTF8.GetBytes(json) };
        }

        /// <summary>A server of the test's own on 127.0.0.1: answers each request with the handler's reply.</summary>
        private sealed class LocalServer : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            public readonly string Url;

            public LocalServer(Func<HttpListenerRequest, byte[], Reply> handler)
            {
                Url = "http://127.0.0.1:" + Loopback.FreePort() + "/";
                listener.Prefixes.Add(Url);
                listener.Start();
                new Thread(() =>
                {
                    while (listener.IsListening)
                    {
                        HttpListenerContext ctx;
                        try { ctx = listener.GetContext(); } catch { return; }
                        var body = new MemoryStream();
                        ctx.Request.InputStream.CopyTo(body);
                        Reply reply = handler(ctx.Request, body.ToArray());
                        ctx.Response.StatusCode = reply.Status;
                        if (reply.Error != null) ctx.Response.Headers.Add("X-Mirilix-Error", reply.Error);
                        ctx.Response.ContentType = reply.ContentType;
                        ctx.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                        ctx.Response.Close();
                    }
                }) { IsBackground = true }.Start();
            }

            public void Dispose() { listener.Close(); }
        }

        public StudioClientCommonTests()
        {
            // The program's start sets its utilities factory; the client takes its HttpClients from it.
            WinUtilitiesFactory.Create(true);
        }

        [Fact]
        public async Task AuthenticatesThenSendsTokenAndTracingIdWithEachCall()
        {
            string tokenTrace = null, dataTrace = null, tokenAuth = "unset", dataAuth = null, sessionBody = null;
            using (var server = new LocalServer((req, body) =>
            {
                if (req.Url.AbsolutePath == "/auth/token")
                {
                    tokenTrace = req.Headers["bb-tracing-id"];
                    tokenAuth = req.Headers["Authorization"];
                    return Reply.Json("{\"token_type\":\"Bearer\",\"access_token\":\"tok9\",\"userName\":\"ann\",\"expires_in\":60}");
                }
                dataTrace = req.Headers["bb-tracing-id"];
                dataAuth = req.Headers["Authorization"];
                sessionBody = Encoding.UTF8.GetString(body);
                return Reply.Json("{\"PublicID\":\"111-222-333\",\"Name\":\"Review\",\"ContentHost\":\"https://c.example\"}");
            }))
            {
                var client = new SessionsClient(server.Url + "api/", server.Url + "auth/");
                Assert.False(client.IsAuthenticated());

                TokenDto token = await client.AuthenticateClient("id", "secret");
                Assert.Equal("tok9", token.AccessToken);
                Assert.True(client.IsAuthenticated());

                var created = await client.CreateSession(new SessionCreateDto { Name = "Review", Version = 2 });
                Assert.Equal("111-222-333", created.PublicID);
                Assert.Equal("Bearer tok9", dataAuth);
                Assert.Null(tokenAuth);
                Assert.Contains("\"Name\":\"Review\"", sessionBody);
                Assert.Equal(BBTracingID.Value.ToString(), tokenTrace);
                Assert.Equal(tokenTrace, dataTrace);
            }
        }

        [Fact]
        public async Task StudioErrorsBecomeRestApiExceptionsOrTheCallersOwn()
        {
            using (var server = new LocalServer((req, body) =>
                req.Url.AbsolutePath == "/auth/token"
                    ? new Reply { Status = 400, Body = Encoding.UTF8.GetBytes("{}"), Error = "(1009 - Invalid user token)" }
                    : new Reply { Status = 404, Body = Encoding.UTF8.GetBytes("{}") }))
            {
                var client = new SessionsClient(server.Url + "api/", server.Url + "auth/");

                var authError = await Assert.ThrowsAsync<RestApiException>(() => client.Authenticate("bad-user-token"));
                Assert.Equal(1009, authError.ErrorCode);
                Assert.Equal("Invalid user token", authError.DisplayValue);
                Assert.False(client.IsAuthenticated());

                // A reply with no studio error id: the HTTP status from the message is the code.
                var notFound = await Assert.ThrowsAsync<RestApiException>(() => client.DeleteSession("x"));
                Assert.Equal(404, notFound.ErrorCode);
                Assert.IsType<System.Net.Http.HttpRequestException>(notFound.InnerException);

                client.TranslateRestApiException = e => new InvalidOperationException("session gone", e);
                var translated = await Assert.ThrowsAsync<InvalidOperationException>(() => client.DeleteSession("x"));
                Assert.Equal(404, ((RestApiException)translated.InnerException).ErrorCode);
            }

            var mapped = RestAPIClientBase.MapError("404 (16008 - Studio - not valid)");
            Assert.Equal(16008, mapped.Key);
            Assert.Equal("Studionot valid", mapped.Value);
            Assert.Equal(-1, RestAPIClientBase.MapError("no code here").Key);
        }

        [Fact]
        public async Task ResourcesTravelAsTwoPartMultipartJsonThenBytes()
        {
            byte[] blob = { 1, 2, 3, 250 };
            string uploadType = null, uploadText = null;
            int parts = 2;
            using (var server = new LocalServer((req, body) =>
            {
                if (req.HttpMethod == "POST")
                {
                    uploadType = req.ContentType;
                    uploadText = Encoding.GetEncoding("ISO-8859-1").GetString(body);
                    return Reply.Json("{\"MarkupResourceID\":77}");
                }
                var sb = new StringBuilder();
                for (int i = 0; i < parts; i++)
                {
                    sb.Append("--b1\r\n");
                    sb.Append(i == 0 ? "Content-Type: application/json\r\n\r\n{\"Name\":\"cloud.png\",\"Size\":4}\r\n"
                                     : "Content-Type: application/octet-stream\r\n\r\nPNG!\r\n");
                }
                sb.Append("--b1--\r\n");
                return new Reply { ContentType = "multipart/related; boundary=b1", Body = Encoding.ASCII.GetBytes(sb.ToString()) };
            }))
            {
                var client = new SessionsClient(server.Url + "api/", server.Url + "auth/");

                var created = await client.UploadResource(new SessionMarkupResourceCreateDto { Name = "cloud.png", Size = 4 }, blob);
                Assert.Equal(77, created.MarkupResourceID);
                Assert.StartsWith("multipart/related", uploadType);
                int json = uploadText.IndexOf("\"Name\":\"cloud.png\"", StringComparison.Ordinal);
                int bytes = uploadText.IndexOf("\u0001\u0002\u0003\u00fa", StringComparison.Ordinal);
                Assert.True(json > 0 && bytes > json);

                var download = await client.DownloadResource(77);
                Assert.Equal("cloud.png", download.Item1.Name);
                Assert.Equal("PNG!", new StreamReader(download.Item2).ReadToEnd());

                parts = 3;
                var wrongShape = await Assert.ThrowsAsync<Exception>(() => client.DownloadResource(77));
                Assert.Contains("3 parts instead of 2", wrongShape.Message);
            }
        }

        [Fact]
        public void NamesAreBase64UrlEncodedBehindADollar()
        {
            string encoded = RestStringEncoding.RestStringEncode("a/b+c ü?");
            Assert.StartsWith("$", encoded);
            Assert.DoesNotContain("/", encoded.Substring(1));
            Assert.DoesNotContain("+", encoded.Substring(1));
            Assert.Equal("a/b+c ü?", RestStringEncoding.RestStringDecode(encoded));
            Assert.Equal("plain@example.com", RestStringEncoding.RestStringDecode("plain@example.com"));
        }

        [Fact]
        public void ByteSizesPrintInTheLargestUnitTheyExceed()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            try
            {
                Mirilix.Studio.API.Model.IBytePrinter printer = new BytePrinter();
                Assert.Equal("1024 bytes", printer.Print(1024));
                Assert.Equal("1.50 KB", printer.Print(1536));
                Assert.Equal("1024.00 KB", printer.Print(1024L * 1024));
                Assert.Equal("2.50 GB", printer.Print(5L * 512 * 1024 * 1024));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
