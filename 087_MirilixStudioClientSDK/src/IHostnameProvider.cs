using System.Threading;

namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// Each service has its own hostname property, so callers take the one for the service they
    /// reach instead of reusing another. ADFSHostname is optional and may be unset when ADFS
    /// authentication is not used.
    /// </summary>
    public interface IHostnameProvider : Mirilix.Core.Utilities.Authenticators.IHostnameProvider
    {
        /// <summary>
        /// Display name for the surface we connected to
        /// </summary>
        string DisplayHostname { get; }

        /// <summary>
        /// The WCF hostname, never sent to RedirectService
        /// </summary>
        string WcfHostname { get; }

        /// <summary>
        /// The WCF (Win auth) hostname, never sent to RedirectService
        /// </summary>
        string WinAuthWcfHostname { get; }

        /// <summary>
        /// The TCP hostname, never sent to RedirectService
        /// </summary>
        string TcpHostname { get; }

        /// <summary>
        /// The UDP hostname, never sent to RedirectService
        /// </summary>
        string UdpHostname { get; }

        /// <summary>
        /// The SignalR hostname, never sent to RedirectService
        /// </summary>
        string SignalRHostname { get; }

        /// <summary>
        /// The hostname for the Redirect service
        /// </summary>
        string RedirectHostname { get; }

        /// <summary>
        /// The hostname for the Hyperlink service
        /// </summary>
        string HyperlinkHostname { get; }

        /// <summary>
        /// The hostname for the WebTab service
        /// </summary>
        string WebtabHostname { get; }

        /// <summary>
        /// The hostname for the WebTab session notification service
        /// </summary>
        string WebtabSessionNotificationsHostname { get; }

        /// <summary>
        /// The hostname for the WebTab project notification service
        /// </summary>
        string WebtabProjectNotificationsHostname { get; }

        /// <summary>
        /// The hostname for the WebTab shared link service
        /// </summary>
        string WebtabSharedLinksHostname { get; }

        /// <summary>
        /// The hostname for the REST service
        /// </summary>
        string RestHostname { get; }

        /// <summary>
        /// The hostname for HTTP service (HTTP/TCP).
        /// </summary>
        string HttpHostname { get; }

        /// <summary>
        /// The hostname for the Auth Settings service
        /// </summary>
        string AuthSettingsHostname { get; }

        /// <summary>
        /// A ManualResetEvent stays signaled once set, so every waiter returns, including ones that
        /// start waiting later, until Reset is called.
        /// </summary>
        ManualResetEvent Initialized { get; }

        /// <summary>
        /// (optional) ADFS hostname, only needed for ADFS authentication
        /// </summary>
        string ADFSHostname { get; }
    }
}
