using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using Microsoft.Owin.Hosting;
using Microsoft.Owin.Security.DataProtection;
using Mirilix.Auth.Server;
using Startup = Mirilix.Studio.API.Startup;
using Mirilix.Studio.API.Controllers;
using Xunit;

namespace Mirilix.Tests.AuthServer
{
    /// <summary>
    /// A sign-in at the token endpoint of the Web API's OWIN start, hosted by OWIN's HttpListener
    /// server on a loopback address over plain http, with ASP.NET's machine-key protection for its
    /// tokens and cookies as IIS's OWIN host gives it.
    /// </summary>
    public class SignInTests : IDisposable
    {
        static readonly FieldInfo CachedSettings = typeof(Mirilix.Studio.Settings).GetField("_system_settings", BindingFlags.Static | BindingFlags.NonPublic);

        public void Dispose()
        {
            CachedSettings.SetValue(null, null);
        }

        class MachineKeyProtection : IDataProtectionProvider, IDataProtector
        {
            readonly string[] purposes;
            public MachineKeyProtection(params string[] purposes) { this.purposes = purposes; }
            public IDataProtector Create(params string[] purposes) { return new MachineKeyProtection(purposes); }
            public byte[] Protect(byte[] userData) { return System.Web.Security.MachineKey.Protect(userData, purposes); }
            public byte[] Unprotect(byte[] protectedData) { return System.Web.Security.MachineKey.Unprotect(protectedData, purposes); }
        }

        [Fact]
        public void The_OAuth_provider_refuses_a_sign_in_that_it_cannot_check_against_the_accounts()
        {
            // The server's settings as read from its settings file, here with no database named.
            CachedSettings.SetValue(null, new Mirilix.Studio.Settings());
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string url = "http://" + IPAddress.Loopback + ":" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
            listener.Stop();
            Startup.OAuthOptions.AllowInsecureHttp = true;

            using (WebApp.Start(url, app =>
            {
                app.SetDataProtectionProvider(new MachineKeyProtection());
                new Startup().Configuration(app);
            }))
            using (var http = new HttpClient())
            {
                var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "grant_type", "password" }, { "username", "ann@example.com" }, { "password", "wrong" } });
                HttpResponseMessage answer = http.PostAsync(url + "token", form).Result;

                // The sign-in operation's client check asks the database for the authentication mode: its
                // connection's metadata and provider are hidden strings, so the operation fails (99998) and the
                // provider answers with that code's reason in its error header.
                Assert.Equal(HttpStatusCode.BadRequest, answer.StatusCode);
                string refusal = HttpExceptionUtility.GetReasonPhraseFor(99998);
                Assert.Contains(answer.Headers, h => h.Value.Contains(refusal));
                Assert.DoesNotContain("access_token", answer.Content.ReadAsStringAsync().Result);

                // The pipeline built the token format that the account controller reads.
                Assert.Same(Startup.OAuthOptions.AccessTokenFormat, new AccountController().AccessTokenFormat);
            }
        }

        // A browser names its languages with weights ("en-US,en;q=0.9"): the sign-in takes the first one and goes on to
        // the account check, as without the header.
        [Fact]
        public void A_sign_in_from_a_browser_that_lists_weighted_languages_reaches_the_account_check()
        {
            CachedSettings.SetValue(null, new Mirilix.Studio.Settings());
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string url = "http://" + IPAddress.Loopback + ":" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
            listener.Stop();
            Startup.OAuthOptions.AllowInsecureHttp = true;

            using (WebApp.Start(url, app =>
            {
                app.SetDataProtectionProvider(new MachineKeyProtection());
                new Startup().Configuration(app);
            }))
            using (var http = new HttpClient())
            {
                http.DefaultRequestHeaders.Add("Accept-Language", "en-US,en;q=0.9");
                var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "grant_type", "password" }, { "username", "ann@example.com" }, { "password", "wrong" } });
                HttpResponseMessage answer = http.PostAsync(url + "token", form).Result;

                Assert.Equal(HttpStatusCode.BadRequest, answer.StatusCode);
                Assert.Contains(answer.Headers, h => h.Value.Contains(HttpExceptionUtility.GetReasonPhraseFor(99998)));
            }
        }
    }
}
