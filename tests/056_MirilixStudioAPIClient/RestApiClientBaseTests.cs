using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Studio.API.Client;
using Mirilix.Studio.API.Client.Common;
using Mirilix.Studio.API.Model;
using Xunit;
// 146 (Mirilix.Studio.API.Client.Common) has a RestAPIClientBase of its own; these tests are of 056's.
using RestAPIClientBase = Mirilix.Studio.API.Client.RestAPIClientBase;

namespace Mirilix.Tests.StudioAPIClient
{
    public class RestApiClientBaseTests
    {
        private class SessionsClient : RestAPIClientBase
        {
            public SessionsClient(string host, string authHost) : base(host, authHost, "MirilixTest/1.0", "en") { }
            public Task<SessionCreateResponseDto> CreateSession(SessionCreateDto dto) => PostAsync<SessionCreateDto, SessionCreateResponseDto>("sessions", dto);
            public Task<SessionDto> GetSession(string id) => GetAsync<SessionDto>("sessions/" + id);
        }

        /// <summary>A one-shot local server: answers each request with the handler's reply.</summary>
        private sealed class LocalServer : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            public readonly string Url;
            public readonly List<string> Seen = new List<string>();

            public LocalServer(Func<HttpListenerRequest, string, Tuple<int, string, string>> handler)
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
                        string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                        lock (Seen) Seen.Add(ctx.Request.HttpMethod + " " + ctx.Request.Url.AbsolutePath);
                        Tuple<int, string, string> reply = handler(ctx.Request, body);
                        ctx.Response.StatusCode = reply.Item1;
                        if (reply.Item3 != null) ctx.Response.Headers.Add("X-Mirilix-Error", reply.Item3);
                        ctx.Response.ContentType = "application/json";
                        byte[] bytes = Encoding.UTF8.GetBytes(reply.Item2 ?? "");
                        ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        ctx.Response.Close();
                    }
                }) { IsBackground = true }.Start();
            }

            public void Dispose() { listener.Close(); }
        }

        [Fact]
        public async Task AuthenticatesThenPostsModelAsJsonWithBearerToken()
        {
            string tokenForm = null, userTokenHeader = null, authHeader = null, sessionBody = null;
            using (var server = new LocalServer((req, body) =>
            {
                if (req.Url.AbsolutePath == "/auth/token")
                {
                    tokenForm = body;
                    userTokenHeader = req.Headers["X-Mirilix-StudioUserToken"];
                    return Tuple.Create(200, "{\"token_type\":\"Bearer\",\"access_token\":\"tok123\",\"userName\":\"ann\",\"expires_in\":3600}", (string)null);
                }
                authHeader = req.Headers["Authorization"];
                sessionBody = body;
                return Tuple.Create(200, "{\"PublicID\":\"123-456-789\",\"Name\":\"Review\",\"Permission\":1,\"ContentHost\":\"https://c.example\",\"Created\":\"2024-05-01T10:00:00Z\"}", (string)null);
            }))
            {
                var client = new SessionsClient(server.Url + "api/", server.Url + "auth/");
                Assert.False(client.IsAuthenticated());

                TokenDto token = await client.Authenticate("user-token-1");
                Assert.Equal("tok123", token.AccessToken);
                Assert.Equal("ann", token.UserName);
                Assert.Equal(3600, token.ExpiresIn);
                Assert.True(client.IsAuthenticated());
                Assert.Contains("grant_type=password", tokenForm);
                Assert.Equal("user-token-1", userTokenHeader);

                var created = await client.CreateSession(new SessionCreateDto { Name = "Review", Notification = 2, Type = 1, Version = 3 });
                Assert.Equal("Bearer tok123", authHeader);
                Assert.Contains("\"Name\":\"Review\"", sessionBody);
                Assert.Contains("\"Permission\":null", sessionBody);
                Assert.Equal("123-456-789", created.PublicID);
                Assert.Equal("https://c.example", created.ContentHost);
                Assert.Equal(new DateTime(2024, 5, 1, 10, 0, 0, DateTimeKind.Utc), created.Created.ToUniversalTime());
                Assert.Contains("POST /api/sessions", server.Seen);
            }
        }

        [Fact]
        public async Task StudioErrorsBecomeRestApiExceptions()
        {
            using (var server = new LocalServer((req, body) =>
                req.Url.AbsolutePath == "/auth/token"
                    ? Tuple.Create(400, "{}", "(1009 - Invalid user token)")
                    : Tuple.Create(404, "{}", (string)null)))
            {
                var client = new SessionsClient(server.Url + "api/", server.Url + "auth/");

                var authError = await Assert.ThrowsAsync<RestApiException>(() => client.Authenticate("bad"));
                Assert.Equal(1009, authError.ErrorCode);
                Assert.Equal("Invalid user token", authError.DisplayValue);
                Assert.False(client.IsAuthenticated());

                var getError = await Assert.ThrowsAsync<RestApiException>(() => client.GetSession("x"));
                Assert.IsType<System.Net.Http.HttpRequestException>(getError.InnerException);
            }

            var mapped = RestAPIClientBase.MapError("Studio said (404 - Not found)");
            Assert.Equal(404, mapped.Key);
            Assert.Equal("Not found", mapped.Value);
            Assert.Equal(-1, RestAPIClientBase.MapError("no code here").Key);
        }

        [Fact]
        public async Task AWrongPasswordWithoutAnErrorHeaderIsRaisedNotReturnedAsNoToken()
        {
            using (var server = new LocalServer((req, body) => Tuple.Create(400, "{\"error\":\"invalid_grant\"}", (string)null)))
            {
                var client = new SessionsClient(server.Url + "api/", server.Url + "auth/");

                await Assert.ThrowsAsync<RestApiException>(() => client.Authenticate("ann", "wrong"));
                await Assert.ThrowsAsync<RestApiException>(() => client.Authenticate("user-token-1"));
                Assert.False(client.IsAuthenticated());
            }
        }
    }
}
