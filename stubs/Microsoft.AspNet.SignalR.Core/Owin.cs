// Stand-in for SignalR's OWIN start (Owin.OwinExtensions in Microsoft.AspNet.SignalR.Core): MapSignalR puts the hub
// dispatcher at "/signalr" into the application's pipeline. No transport is hosted behind it.
using System;
using Microsoft.AspNet.SignalR;

namespace Microsoft.AspNet.SignalR
{
    public class HubConfiguration
    {
        public bool EnableDetailedErrors { get; set; }

        public bool EnableJavaScriptProxies { get; set; } = true;
    }

    /// <summary>The middleware that hands the requests under its path to the hubs.</summary>
    public class HubDispatcherMiddleware
    {
        public HubDispatcherMiddleware(object next, string path, HubConfiguration configuration)
        {
            Next = next;
            Path = path;
            Configuration = configuration;
        }

        public object Next { get; private set; }

        public string Path { get; private set; }

        public HubConfiguration Configuration { get; private set; }
    }
}

namespace Owin
{
    public static class OwinExtensions
    {
        public static IAppBuilder MapSignalR(this IAppBuilder builder)
        {
            return builder.MapSignalR(new HubConfiguration());
        }

        public static IAppBuilder MapSignalR(this IAppBuilder builder, HubConfiguration configuration)
        {
            return builder.MapSignalR("/signalr", configuration);
        }

        public static IAppBuilder MapSignalR(this IAppBuilder builder, string path, HubConfiguration configuration)
        {
            if (builder == null)
            {
                throw new ArgumentNullException("builder");
            }
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }
            return builder.Use(typeof(HubDispatcherMiddleware), path, configuration);
        }
    }
}
