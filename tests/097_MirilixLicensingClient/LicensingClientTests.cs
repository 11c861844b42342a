using System;
using System.Linq;
using System.Security;
using System.Threading.Tasks;
using Mirilix.Licensing.Client;
using Mirilix.Licensing.Client.Enums;
using Mirilix.Licensing.Client.TokenProviders;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Mirilix.Tests.LicensingClient
{
    public class LicensingClientTests
    {
        private const string Forbidden = "{\"Message\":\"Refused\",\"ExceptionMessage\":\"no licence for this device\",\"MessageDetail\":\"detail\"}";

        private static long EpochSeconds(TimeSpan fromNow)
        {
            return (long)(DateTimeOffset.UtcNow.Add(fromNow) - new DateTimeOffset(1970, 1, 1, 0, 0, 0, TimeSpan.Zero)).TotalSeconds;
        }

        // A cached bearer token as the token service's JSON reply would give it.
        private static Token CachedToken(string accessToken, TimeSpan fromNow)
        {
            var jwt = JsonConvert.DeserializeObject<JwtToken>(
                "{\"token_type\":\"Bearer\",\"access_token\":\"" + accessToken + "\",\"expires_on\":" + EpochSeconds(fromNow) + "}");
            var token = new Token();
            token.SetToken(jwt);
            return token;
        }

        private static Provider NewProvider(RefusingServer server, bool withToken)
        {
            // The base address's path is dropped: requests go to the host root.
            var p = new Provider("authority", "client-1", "http://unused.invalid/", null, null, new Uri(server.BaseUri, "some/path"));
            if (withToken) p.SetAuthToken(CachedToken("tok-abc", TimeSpan.FromHours(1)));
            return p;
        }

        private static RecordedRequest Next(RefusingServer server)
        {
            RecordedRequest r;
            Assert.True(server.Requests.TryDequeue(out r), "no request reached the server");
            return r;
        }

        [Fact]
        public void AuthorizeUnauthorizeAndImagedAuthorizeSendTheirRequestsAndReadTheRefusal()
        {
            using (var server = new RefusingServer(403, Forbidden))
            using (var p = NewProvider(server, true))
            {
                var res = p.Authorize("12345", "KEY-1", "PC-1", "Desk", "ann", "21.1");
                var req = Next(server);
                Assert.Equal("POST", req.Method);
                Assert.Equal("/api/v2/license/12345/authorize", req.Path);
                Assert.Equal("Bearer tok-abc", req.Authorization);
                Assert.Contains("application/json", req.Accept);
                var body = JObject.Parse(req.Body);
                Assert.Equal("KEY-1", (string)body["ProductKey"]);
                Assert.Equal("PC-1", (string)body["ComputerId"]);
                Assert.Equal("Desk", (string)body["ComputerName"]);
                Assert.Equal("ann", (string)body["UserName"]);
                Assert.Equal("21.1", (string)body["Version"]);

                Assert.False(res.IsSuccessStatusCode);
                Assert.Equal(ProviderStatusCode.Forbidden, res.StatusCode);
                Assert.Null(res.Content);
                Assert.Equal("Refused", res.HttpError.Message);
                Assert.Equal("no licence for this device", res.HttpError.ExceptionMessage);

                res = p.Unauthorize("12345", "KEY-1", "PC-1");
                req = Next(server);
                Assert.Equal("DELETE", req.Method);
                Assert.Equal("/api/v2/license/12345/unauthorize/KEY-1/PC-1", req.Path);
                Assert.False(res.IsSuccessStatusCode);

                res = p.AuthorizeImaged("12345", "KEY-1", "OLD-PC", "NEW-PC", "Desk", "ann", "21.1");
                req = Next(server);
                Assert.Equal("/api/v2/license/12345/authorizeImaged", req.Path);
                body = JObject.Parse(req.Body);
                Assert.Equal("OLD-PC", (string)body["OldComputerId"]);
                Assert.Equal("NEW-PC", (string)body["NewComputerId"]);
                Assert.Null(res.Content);
            }
        }

        [Fact]
        public void PingNotifyLogAndUpdateSerialiseTheirFields()
        {
            using (var server = new RefusingServer(403, Forbidden))
            using (var p = NewProvider(server, true))
            {
                Assert.False(p.Ping("12345", "KEY-1", "PC-1", "21.1", "Desk", "ann", true).IsSuccessStatusCode);
                var req = Next(server);
                Assert.Equal("PUT", req.Method);
                Assert.Equal("/api/v2/license/12345/ping", req.Path);
                Assert.Equal("True", (string)JObject.Parse(req.Body)["IsBootPing"]);

                Assert.False(p.Notify(Provider.NotificationType.Revoked, "12345", "KEY-1", "PC-1", "ann").IsSuccessStatusCode);
                req = Next(server);
                Assert.Equal("/api/v2/license/12345/status", req.Path);
                Assert.Equal("3", (string)JObject.Parse(req.Body)["Status"]);

                var when = new DateTimeOffset(2026, 3, 4, 5, 6, 7, TimeSpan.FromHours(2));
                Assert.False(p.Log("12345", "KEY-1", "21.1", "PC-1", "ann", Provider.ActionType.ReleaseSeat, when, "Revu",
                    Provider.DeviceContextType.Stapler, "{\"pages\":3}").IsSuccessStatusCode);
                req = Next(server);
                Assert.Equal("POST", req.Method);
                Assert.Equal("/api/v2/log/12345", req.Path);
                Assert.Contains("\"ActionDateTime\":\"2026-03-04T05:06:07+02:00\"", req.Body);
                var body = JObject.Parse(req.Body);
                Assert.Equal("4", (string)body["Action"]);
                Assert.Equal("5", (string)body["DeviceContextType"]);
                Assert.Equal("PC-1", (string)body["Device"]);
                Assert.Equal("{\"pages\":3}", (string)body["AdditionalData"]);

                Assert.False(p.UpdateLicense("12345", "KEY-1", "PC-1", "Desk", "21.2").IsSuccessStatusCode);
                req = Next(server);
                Assert.Equal("PUT", req.Method);
                Assert.Equal("/api/v2/license/12345", req.Path);
                Assert.Equal("21.2", (string)JObject.Parse(req.Body)["Version"]);
            }
        }

        [Fact]
        public async Task SeatsAreAskedForReleasedAndUpdatedAndTheRefusalIsRead()
        {
            using (var server = new RefusingServer(409, "{\"Message\":\"No seats left\"}"))
            using (var p = NewProvider(server, true))
            {
                var seat = p.AcquireSeat("12345", "KEY-1", "21.1", "PC-1", "ann", null, "Revu", Provider.DeviceContextType.Revu);
                var req = Next(server);
                Assert.Equal("POST", req.Method);
                Assert.Equal("/api/v2/seat/12345", req.Path);
                var body = JObject.Parse(req.Body);
                Assert.Equal("PC-1", (string)body["Device"]);
                Assert.Equal("1", (string)body["DeviceContextType"]);
                Assert.Equal(JTokenType.Null, body["Expiration"].Type);
                Assert.Equal(ProviderStatusCode.Conflict, seat.StatusCode);
                Assert.Null(seat.Content);
                Assert.Equal("No seats left", seat.HttpError.Message);

                // Named-user seat: the caller's own token is sent, no serial in the path.
                var named = await p.AcquireSeatAsync("user-tok", "21.1", "PC-1", "ann", null, "Revu", Provider.DeviceContextType.Plugins,
                    "10.0", Mirilix.Licensing.Client.OperatingSystem.Mac, "Ann's Mac");
                req = Next(server);
                Assert.Equal("/api/v2/seat", req.Path);
                Assert.Equal("Bearer user-tok", req.Authorization);
                body = JObject.Parse(req.Body);
                Assert.Equal(1, (int)body["OperatingSystem"]);
                Assert.Equal("10.0", (string)body["OperatingSystemVersion"]);
                Assert.Equal("Ann's Mac", (string)body["DeviceFriendlyName"]);
                Assert.False(named.IsSuccessStatusCode);
                Assert.Null(named.Content);

                string seatToken = Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N");
                Assert.False(p.ReleaseSeat(seatToken).IsSuccessStatusCode);
                req = Next(server);
                Assert.Equal("DELETE", req.Method);
                Assert.Equal("/api/v2/seat/" + seatToken, req.Path);

                var newExpiry = new DateTimeOffset(2027, 1, 2, 3, 4, 5, TimeSpan.Zero);
                Assert.False(p.UpdateSeat("12345", seatToken, newExpiry, "Desk").IsSuccessStatusCode);
                req = Next(server);
                Assert.Equal("PUT", req.Method);
                Assert.Equal("/api/v2/seat/" + seatToken, req.Path);
                Assert.Contains("\"NewExpiration\":\"2027-01-02T03:04:05+00:00\"", req.Body);
                body = JObject.Parse(req.Body);
                Assert.Equal(seatToken, (string)body["Token"]);
                Assert.Equal("Desk", (string)body["ComputerName"]);
            }
        }

        [Fact]
        public void WithoutACachedTokenTheTokenServiceIsAskedAndItsRefusalStopsTheCall()
        {
            using (var server = new RefusingServer(401, "{\"Message\":\"unknown client\"}"))
            using (var p = NewProvider(server, false))
            {
                var ex = Assert.Throws<ProviderException>(() => p.GetLicenseInfo("12345"));
                Assert.Equal(AuthErrorCode.AzureFailure, ex.AuthErrorCode);
                Assert.Contains("401", ex.Message);
                Assert.Contains("unknown client", ex.Message);
                var req = Next(server);
                Assert.Equal("POST", req.Method);
                Assert.Equal("/api/v1/token/acquiretoken", req.Path);
                Assert.Equal("client-1", (string)JObject.Parse(req.Body)["ClientID"]);
                Assert.True(server.Requests.IsEmpty, "the licence call must not be sent without a token");

                // A token reply that carries an error is refused with that error.
                server.Refuse(200, "{\"error\":\"invalid_client\"}");
                ex = Assert.Throws<ProviderException>(() => p.GetSeats("12345"));
                Assert.Equal("invalid_client", ex.Message);
                Assert.Equal(AuthErrorCode.AzureFailure, ex.AuthErrorCode);
                Assert.Equal("/api/v1/token/acquiretoken", Next(server).Path);

                // A reply with neither error nor token is refused too.
                server.Refuse(200, "{\"error\":\"\"}");
                ex = Assert.Throws<ProviderException>(() => p.Authorize("12345", "KEY-1", "PC-1", "Desk", "ann", "21.1"));
                Assert.Contains("did not return a token", ex.Message);
                Assert.Equal("/api/v1/token/acquiretoken", Next(server).Path);
                Assert.True(server.Requests.IsEmpty);
            }
        }

        // A token provider made from an authority and a message handler asks the authority's host
        // for the token (the authority's path is dropped) and reads its refusal.
        [Fact]
        public void ATokenProviderMadeFromAnAuthorityAsksThatHost()
        {
            using (var server = new RefusingServer(401, "{\"Message\":\"unknown client\"}"))
            {
                var tokens = new JwtTokenProvider(new Uri(server.BaseUri, "tenant/x").ToString(), new System.Net.Http.HttpClientHandler());
                var ex = Assert.Throws<ProviderException>(() => tokens.GetJwtToken().GetAwaiter().GetResult());
                Assert.Contains("401", ex.Message);
                Assert.Equal("/api/v1/token/acquiretoken", Next(server).Path);
            }
        }

        [Fact]
        public void ACachedTokenIsUsedUntilFiveMinutesBeforeItExpires()
        {
            Assert.False(new Token().IsTokenValid());

            var secs = EpochSeconds(TimeSpan.FromMinutes(10));
            var jwt = JsonConvert.DeserializeObject<JwtToken>("{\"access_token\":\"a\",\"expires_on\":" + secs + "}");
            var token = new Token();
            token.SetToken(jwt);
            Assert.Equal(new DateTimeOffset(1970, 1, 1, 0, 0, 0, TimeSpan.Zero).AddSeconds(secs), token.Expiration);
            Assert.True(token.IsTokenValid());

            // Written out, the expiry is the same whole seconds and reads back the same.
            var json = JsonConvert.SerializeObject(jwt);
            Assert.Contains("\"expires_on\":" + secs, json);
            var copy = new Token();
            copy.SetToken(JsonConvert.DeserializeObject<JwtToken>(json));
            Assert.Equal(token.Expiration, copy.Expiration);

            Assert.False(CachedToken("a", TimeSpan.FromMinutes(4)).IsTokenValid());
            Assert.False(CachedToken(" ", TimeSpan.FromHours(1)).IsTokenValid());

            using (var server = new RefusingServer(401, "{\"Message\":\"unknown client\"}"))
            using (var p = NewProvider(server, false))
            {
                p.SetAuthToken(CachedToken("tok-abc", TimeSpan.FromMinutes(30)));
                Assert.Equal("tok-abc", p.LoadAuthToken().AccessToken);
                Assert.True(server.Requests.IsEmpty, "a valid cached token needs no token request");

                p.SetAuthToken(CachedToken("tok-old", TimeSpan.FromMinutes(3)));
                Assert.Throws<ProviderException>(() => p.LoadAuthToken());
                Assert.Equal("/api/v1/token/acquiretoken", Next(server).Path);
            }
        }

        [Fact]
        public void BadArgumentsAreRefusedBeforeAnythingIsSent()
        {
            using (var server = new RefusingServer(403, Forbidden))
            using (var p = NewProvider(server, true))
            {
                Assert.Equal("serial", Assert.Throws<ArgumentOutOfRangeException>(() => p.Authorize("12a", "K", "PC", "Desk", "ann", "1.0")).ParamName);
                Assert.Equal("productKey", Assert.Throws<ArgumentOutOfRangeException>(() => p.Unauthorize("1", " ", "PC")).ParamName);
                Assert.Equal("computerId", Assert.Throws<ArgumentOutOfRangeException>(() => p.Unauthorize("1", "K", "")).ParamName);
                Assert.Equal("version", Assert.Throws<ArgumentNullException>(() => p.UpdateLicense("1", "K", "PC", "Desk", "")).ParamName);
                Assert.Equal("version", Assert.Throws<ArgumentOutOfRangeException>(() =>
                    p.AcquireSeat("1", "K", "v21", "PC", "ann", null, "Revu", Provider.DeviceContextType.Revu)).ParamName);
                Assert.Equal("version", Assert.Throws<ArgumentOutOfRangeException>(() =>
                    p.Log("1", "K", "x", "PC", "ann", Provider.ActionType.Authorize, DateTimeOffset.Now, "Revu", Provider.DeviceContextType.Revu, null)).ParamName);

                // Seat tokens are two 32-hex-digit guids.
                Assert.Throws<ArgumentOutOfRangeException>(() => p.ReleaseSeat(Guid.NewGuid().ToString("N")));
                Assert.Throws<ArgumentOutOfRangeException>(() => p.ReleaseSeat(new string('z', 64)));
                Assert.Throws<ArgumentOutOfRangeException>(() => p.UpdateSeat("1", Guid.NewGuid().ToString("N") + new string('z', 32), null));

                var sec = Assert.Throws<SecurityException>(() => p.AcquireSeatAsync(" ", "21.1", "PC", "ann", null, "Revu",
                    Provider.DeviceContextType.Revu, "10", Mirilix.Licensing.Client.OperatingSystem.Windows).GetAwaiter().GetResult());
                Assert.False(string.IsNullOrEmpty(sec.Message));

                Assert.True(server.Requests.IsEmpty);
            }
        }

        [Fact]
        public void UnlistedStatusesAndNonJsonErrorBodiesStillReadAsRefusals()
        {
            using (var server = new RefusingServer(418, "<html><body>proxy says no</body></html>", "text/html"))
            using (var p = NewProvider(server, false))
            {
                var res = p.GetUserInfo("user-tok");
                var req = Next(server);
                Assert.Equal("GET", req.Method);
                Assert.Equal("/api/v2/getme", req.Path);
                Assert.Equal("Bearer user-tok", req.Authorization);
                Assert.Equal(ProviderStatusCode.BadRequest, res.StatusCode);
                Assert.False(res.IsSuccessStatusCode);
                Assert.Null(res.HttpError);
                Assert.Null(res.Content);

                server.Refuse(503, "");
                res = p.GetUserInfo("user-tok");
                Assert.Equal(ProviderStatusCode.ServiceUnavailable, res.StatusCode);
                Assert.Null(res.HttpError);
            }
        }
    }
}
