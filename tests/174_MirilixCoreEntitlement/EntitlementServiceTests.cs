using System;
using System.IO;
using System.Linq;
using System.Text;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Entitlement.MachineLicense;
using Mirilix.Core.Logger;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Mirilix.Tests.CoreEntitlement
{
    public class EntitlementServiceTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "ent174-" + Guid.NewGuid().ToString("N"));
        private readonly DiskLogger _log = new DiskLogger();

        public EntitlementServiceTests()
        {
            Directory.CreateDirectory(_dir);
            _log.Open(Path.Combine(_dir, "ent.log"), "Co", "2024", "Revu", "1", null);
        }

        public void Dispose()
        {
            _log.Close();
            try { Directory.Delete(_dir, true); } catch { }
        }

        private string LogText()
        {
            using (var fs = new FileStream(_log.OpenLogFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var r = new StreamReader(fs)) return r.ReadToEnd();
        }

        private static RecordedRequest Next(RefusingServer server)
        {
            RecordedRequest r;
            Assert.True(server.Requests.TryDequeue(out r), "no request reached the server");
            return r;
        }

        private static EntitlementEndpoints Endpoints(RefusingServer server)
        {
            return new EntitlementEndpoints
            {
                AcquireSeat = new Uri(server.BaseUri, "seat/acquire").ToString(),
                ReleaseSeat = new Uri(server.BaseUri, "seat/release").ToString(),
                PublicKeyEndpoint = new Uri(server.BaseUri, "seat/keys").ToString(),
            };
        }

        private static string B64Url(string s)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(s)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        [Fact]
        public void JwtServiceSendsTheSeatRequestAndKeepsTheRefusal()
        {
            const string refusal = "{\"error_message\":\"{\\\"error\\\":\\\"no_seat\\\",\\\"error_description\\\":\\\"All seats are taken\\\"}\",\"display_message\":true}";
            using (var server = new RefusingServer(403, refusal))
            {
                var service = new EntitlementServiceJwt(_dir, _log, new NullMachineLicenseEntitlements());
                service.Initialize();
                var changed = 0;
                service.EntitlementChanged += (s, e) => changed++;

                var result = service.FetchEntitlement("acc-tok", "id-tok", "HW-1", "21.0", "de-DE", Endpoints(server)).Result;

                Assert.False(result.Success);
                Assert.True(result.DisplayMessage);
                Assert.False(result.IsOffline);
                // error_message held JSON: only its error_description is kept.
                Assert.Equal("All seats are taken", result.ErrorMessage);
                Assert.Equal("All seats are taken", service.LastMessage);

                var req = Next(server);
                Assert.Equal("POST", req.Method);
                Assert.Equal("/seat/acquire", req.Path);
                Assert.Equal("Bearer acc-tok", req.Authorization);
                Assert.Equal("de-DE", req.AcceptLanguage);
                Assert.Contains("application/json", req.Accept);
                Assert.StartsWith("application/json", req.ContentType);
                var body = JObject.Parse(req.Body);
                Assert.Equal("Revu", (string)body["licensedItemName"]);
                Assert.Equal("21.0", (string)body["version"]);
                Assert.Equal("HW-1", (string)body["hardwareId"]);
                Assert.Equal("1", (string)body["processId"]);
                Assert.Equal("id-tok", (string)body["idToken"]);

                // Nothing was granted: still the "None" package, no feature, no seat, nothing saved.
                Assert.Equal(0, changed);
                Assert.Equal(EntitlementNames.None, service.ProductPackageName);
                Assert.False(service.IsFeatureEnabled(EntitlementKeys.Ocr));
                Assert.False(service.IsCloudFeatureEnabled(CloudFeatureKeys.LabsEstimates));
                Assert.False(service.IsSeatAquired);
                Assert.False(service.ValidateEntitlements());
                Assert.False(File.Exists(Path.Combine(_dir, "entitlement_v2.dat")));

                // No seat held: releasing sends nothing.
                var release = service.ReleaseSeat(true).Result;
                Assert.False(release.Success);
                Assert.False(release.IsOffline);
                Assert.True(server.Requests.IsEmpty);
            }
        }

        [Fact]
        public void LegacyServiceReadsAPlainRefusalAndAnUnpaidModelInTheRefusal()
        {
            // A refusal that still carries an "Unpaid" package, every feature off.
            const string unpaid = "{\"error_message\":\"Subscription unpaid\",\"display_message\":false," +
                "\"FeatureFlags\":{\"PackageName\":\"Unpaid\",\"SplashImage\":\"\",\"Features\":{\"Ocr\":false}}}";
            using (var server = new RefusingServer(402, unpaid))
            {
                var service = new LegacyEntitlementService(_dir, _log, new NullMachineLicenseEntitlements());
                service.Initialize();
                var changed = 0;
                service.EntitlementChanged += (s, e) => changed++;

                var result = service.FetchEntitlement("acc", "id", "HW-2", "21.0", "en-US", Endpoints(server)).Result;

                Assert.False(result.Success);
                Assert.False(result.DisplayMessage);
                Assert.Equal("Subscription unpaid", result.ErrorMessage);
                var req = Next(server);
                Assert.Equal("/seat/acquire", req.Path);
                // The legacy form sends the language as its own header and no bearer token.
                Assert.Equal("en-US", req.RevuLanguage);
                Assert.Null(req.Authorization);
                Assert.Equal("HW-2", (string)JObject.Parse(req.Body)["hardwareId"]);

                Assert.Equal(1, changed);
                Assert.Equal(EntitlementNames.Unpaid, service.ProductPackageName);
                Assert.False(service.IsFeatureEnabled(EntitlementKeys.Ocr));
                Assert.False(service.IsFeatureEnabled(EntitlementKeys.Redaction));
                Assert.False(service.IsSeatAquired);
                Assert.False(service.ValidateEntitlements());
            }

            // A refusal body that is not JSON: the reason phrase is the message.
            using (var server = new RefusingServer(500, "<html>down</html>"))
            {
                var service = new LegacyEntitlementService(_dir, _log, new NullMachineLicenseEntitlements());
                service.Initialize();
                var result = service.FetchEntitlement("acc", "id", "HW-2", "21.0", "en-US", Endpoints(server)).Result;
                Assert.False(result.Success);
                Assert.False(result.IsOffline);
                Assert.Equal("Internal Server Error", result.ErrorMessage);
                Assert.Equal(EntitlementNames.None, service.ProductPackageName);
            }
        }

        [Fact]
        public void NoEndpointOrNoServerIsReportedOffline()
        {
            var service = new EntitlementServiceJwt(_dir, _log, new NullMachineLicenseEntitlements());
            service.Initialize();

            var noEndpoint = service.FetchEntitlement("a", "b", "HW", "1", "en", new EntitlementEndpoints()).Result;
            Assert.False(noEndpoint.Success);
            Assert.True(noEndpoint.IsOffline);

            var closed = "http://127.0.0.1:" + Loopback.FreePort() + "/seat/acquire";
            var noServer = service.FetchEntitlement("a", "b", "HW", "1", "en", new EntitlementEndpoints { AcquireSeat = closed }).Result;
            Assert.False(noServer.Success);
            Assert.True(noServer.IsOffline);
            Assert.Equal(EntitlementNames.None, service.ProductPackageName);
        }

        [Fact]
        public void AnUnsignedSeatTokenOnDiskIsNotAcceptedWhenTheKeyServerRefuses()
        {
            var now = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            var payload = "{\"sub\":\"u1\",\"hw\":\"HW\",\"jti\":\"rel\",\"AccessToken\":\"acc\",\"exp\":" + (now + 3600) +
                ",\"rfr\":" + (now + 86400) + ",\"ibe\":" + (now + 86400) + ",\"iat\":" + now +
                ",\"FeatureFlags\":{\"PackageName\":\"Complete\",\"SplashImage\":\"\",\"Features\":{\"Ocr\":true}}}";
            var forged = B64Url("{\"alg\":\"none\",\"typ\":\"JWT\"}") + "." + B64Url(payload) + ".";
            var file = Path.Combine(_dir, "entitlement_v2.dat");
            using (var server = new RefusingServer(404, "{}"))
            {
                File.WriteAllText(file, new JObject { ["JWT"] = forged, ["ReleaseSeatEndpoint"] = Endpoints(server).ReleaseSeat }.ToString());
                var service = new EntitlementServiceJwt(_dir, _log, new NullMachineLicenseEntitlements());
                service.PublicKeyEndpoint = Endpoints(server).PublicKeyEndpoint;
                service.Initialize();

                // No signing key can be had: the key server refuses, and the refusal comes out of
                // the check as an error; the unsigned token is never taken as valid.
                var ex = Assert.ThrowsAny<AggregateException>(() => service.ValidateEntitlements());
                Assert.IsType<System.Net.Http.HttpRequestException>(ex.InnerException.InnerException);
                Assert.Contains(server.Requests, r => r.Method == "GET" && r.Path == "/seat/keys");
                Assert.Contains("An unexpected error occurred while updating the public key.", LogText());
                Assert.True(File.Exists(file));
            }
        }
    }
}
