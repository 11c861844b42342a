using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.AspNet.SignalR;
using Microsoft.Owin.Security.OAuth;
using Mirilix.Studio;
using Mirilix.Studio.MSMQ;
using Mirilix.Studio.SignalRProxy;
using Owin;
using Xunit;

namespace Mirilix.Tests.CollabServer
{
    // The SignalR proxy's start, called by the OWIN host with its application builder.
    [Collection("SignalR proxy start")]
    public class StartupTests : IDisposable
    {
        // The host's builder: the middleware the start adds, in order.
        class RecordingApp : IAppBuilder
        {
            public readonly List<Tuple<object, object[]>> Used = new List<Tuple<object, object[]>>();
            public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>();
            public IAppBuilder Use(object middleware, params object[] args) { Used.Add(Tuple.Create(middleware, args)); return this; }
            public object Build(Type returnType) { return null; }
            public IAppBuilder New() { return new RecordingApp(); }
        }

        static readonly FieldInfo CachedSettings = typeof(Mirilix.Studio.Settings).GetField("_system_settings", BindingFlags.Static | BindingFlags.NonPublic);

        public void Dispose()
        {
            if (StudioServerHub.Server != null)
            {
                var queue = typeof(SignalRServer).GetField("m_oStudioQueue", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(StudioServerHub.Server) as IDisposable;
                if (queue != null)
                {
                    queue.Dispose();
                }
            }
            StudioServerHub.Server = null;
            CachedSettings.SetValue(null, null);
        }

        [Fact]
        public void The_start_sets_up_the_server_over_the_message_queue_then_bearer_tokens_then_the_hubs()
        {
            CachedSettings.SetValue(null, new Mirilix.Studio.Settings { QueueConnectionString = "queue", UdpEncryptionKey = "udp-key" });
            var app = new RecordingApp();

            new Startup().Configuration(app);

            Assert.NotNull(StudioServerHub.Server);
            Assert.Equal("udp-key", StudioServerHub.Server.UdpEncryptionKey);
            Assert.IsType<MSMQStudioQueue>(typeof(SignalRServer).GetField("m_oStudioQueue", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(StudioServerHub.Server));
            Assert.Equal(TimeSpan.FromSeconds(110), GlobalHost.Configuration.ConnectionTimeout);
            Assert.Equal(TimeSpan.FromSeconds(30), GlobalHost.Configuration.DisconnectTimeout);
            Assert.Equal(TimeSpan.FromSeconds(10), GlobalHost.Configuration.KeepAlive);
            Assert.Equal(TimeSpan.FromSeconds(30), GlobalHost.Configuration.TransportConnectTimeout);

            // Bearer tokens are read before any hub request.
            Assert.Equal(2, app.Used.Count);
            Assert.Equal(typeof(OAuthBearerAuthenticationMiddleware), app.Used[0].Item1);
            Assert.Equal("Bearer", ((OAuthBearerAuthenticationOptions)app.Used[0].Item2[1]).AuthenticationType);
            Assert.Equal(typeof(HubDispatcherMiddleware), app.Used[1].Item1);
            Assert.Equal("/signalr", app.Used[1].Item2[0]);
        }
    }
}
