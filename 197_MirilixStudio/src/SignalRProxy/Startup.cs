/*
 * Sets up the OWIN pipeline for a SignalR host: it configures logging, loads settings, opens a
 * message queue and hands it, with an encryption key, to the server stored in
 * StudioServerHub.Server, then tunes SignalR timeouts and registers bearer authentication ahead of
 * the SignalR endpoint.
 */
using Mirilix.Studio.Data;
using Mirilix.Studio.MSMQ;
using log4net;
using Microsoft.Owin.Security.OAuth;
using Owin;
using System;
using System.Reflection;
using System.Threading;

namespace Mirilix.Studio.SignalRProxy
{
    //Make connection timeout longer to avoid frequent unwanted reconnections 
    //than lazy reconnection (only after a transport error occurred)

    public class Startup
    {
        private readonly ILog log = LogManager.GetLogger(
            MethodBase.GetCurrentMethod().DeclaringType);

        public void Configuration(IAppBuilder app)
        {
            log4net.Config.XmlConfigurator.Configure();

            Settings settings = Settings.GetFromCache();

            //create a new StudioServer object
            IStudioQueue queue;
            queue = new MSMQStudioQueue();
            // A default CancellationToken can never be cancelled, so nothing here stops the queue.
            CancellationToken tk = new CancellationToken();
            queue.Initialize(settings.QueueConnectionString, tk);

            StudioServerHub.Server = new SignalRServer(queue, settings.UdpEncryptionKey);

            // Configure the Connection Disconnect Timeouts
            Microsoft.AspNet.SignalR.GlobalHost.Configuration.ConnectionTimeout = TimeSpan.FromSeconds(110);
            Microsoft.AspNet.SignalR.GlobalHost.Configuration.DisconnectTimeout = TimeSpan.FromSeconds(30);
            // SignalR resets KeepAlive to a third of DisconnectTimeout when the latter is set, so
            // KeepAlive must come after it; 30 / 3 gives exactly 10.
            Microsoft.AspNet.SignalR.GlobalHost.Configuration.KeepAlive = TimeSpan.FromSeconds(10);
            Microsoft.AspNet.SignalR.GlobalHost.Configuration.TransportConnectTimeout = TimeSpan.FromSeconds(30);

            var oAuthBearerOptions = new OAuthBearerAuthenticationOptions();
            // OWIN middleware runs in registration order, so this must precede MapSignalR for hub
            // requests to be authenticated.
            app.UseOAuthBearerAuthentication(oAuthBearerOptions);

            app.MapSignalR();
        }
    }
}
