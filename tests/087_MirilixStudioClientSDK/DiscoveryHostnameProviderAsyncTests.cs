using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Discovery;
using Mirilix.Windows.Utilities.Dependencies;
using Newtonsoft.Json;
using Xunit;

namespace Mirilix.Tests.StudioClientSDK
{
    /// <summary>
    /// The sign-in cache's discovery (087): the provider is handed out once the server's discovery
    /// list has been read, so the seat endpoints are there at once. The server is the test's own,
    /// at a loopback address.
    /// </summary>
    public class DiscoveryHostnameProviderAsyncTests
    {
        [Fact]
        public void CreateAsync_HandsOutTheProviderWithTheDiscoveredSeatEndpoints()
        {
            if (UtilitiesFactory.Worker == null) WinUtilitiesFactory.Create(true);
            var url = "http://127.0.0.1:" + Loopback.FreePort() + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            try
            {
                new Thread(() =>
                {
                    while (listener.IsListening)
                    {
                        HttpListenerContext ctx;
                        try { ctx = listener.GetContext(); } catch { return; }
                        var apis = ctx.Request.Url.AbsolutePath.StartsWith("/discovery/api")
                            ? new List<Api>
                            {
                                new Api { Name = "AcquireSeatEndpointV2", FullUrl = url + "seat/acquire" },
                                new Api { Name = "ReleaseSeatEndpointV2", FullUrl = url + "seat/release" },
                            }
                            : new List<Api>();
                        var body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(apis));
                        ctx.Response.ContentType = "application/json";
                        ctx.Response.OutputStream.Write(body, 0, body.Length);
                        ctx.Response.Close();
                    }
                }) { IsBackground = true }.Start();

                var provider = DiscoveryHostnameProviderAsync.CreateAsync(new System.Uri(url)).Result;

                Assert.Equal(url + "seat/acquire", provider.AcquireSeatEndpointV2);
                Assert.Equal(url + "seat/release", provider.ReleaseSeatEndpointV2);
                Assert.Null(provider.PublicKeyEndpoint);
            }
            finally
            {
                listener.Close();
            }
        }
    }
}
