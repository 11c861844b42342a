using System.Threading;

namespace Mirilix.Core.Utilities.Authenticators
{
    /// <summary>
    /// The interface that helps to obtain hostnames for authenticators.
    /// </summary>
    public interface IHostnameProvider
    {
        /// <summary>
        /// Gets the login hostname.
        /// </summary>
        /// <value>The login hostname.</value>
        string DisplayHostname { get; }

        /// <summary>
        /// Gets the WCF hostname.
        /// </summary>
        /// <value>The WCF hostname.</value>
        string WcfHostname { get; }

        /// <summary>
        /// Gets the WINAUTHWCF hostname.
        /// </summary>
        /// <value>The WINAUTHWCF hostname.</value>
        string WinAuthWcfHostname { get; }

        /// <summary>
        /// Gets the TCP hostname.
        /// </summary>
        /// <value>The TCP hostname.</value>
        string TcpHostname { get; }

        /// <summary>
        /// Gets the UDP hostname.
        /// </summary>
        /// <value>The UDP hostname.</value>
        string UdpHostname { get; }

        /// <summary>
        /// Gets the signalR hostname.
        /// </summary>
        /// <value>The signalR hostname.</value>
        string SignalRHostname { get; }

        /// <summary>
        /// Gets the redirecting hostname.
        /// </summary>
        /// <value>The redirecting hostname.</value>
        string RedirectHostname { get; }

        /// <summary>
        /// Gets the hyperlink hostname.
        /// </summary>
        /// <value>The hyperlink hostname.</value>
        string HyperlinkHostname { get; }

        /// <summary>
        /// Gets the webtab hostname.
        /// </summary>
        /// <value>The webtab hostname.</value>
        string WebtabHostname { get; }

        /// <summary>
        /// Gets the webtab session notifications hostname.
        /// </summary>
        /// <value>The webtab session notifications hostname.</value>
        string WebtabSessionNotificationsHostname { get; }

        /// <summary>
        /// Gets the webtab project notifications hostname.
        /// </summary>
        /// <value>The webtab project notifications hostname.</value>
        string WebtabProjectNotificationsHostname { get; }

        /// <summary>
        /// Gets the webtab shared links hostname.
        /// </summary>
        /// <value>The webtab shared links hostname.</value>
        string WebtabSharedLinksHostname { get; }

        /// <summary>
        /// Gets the rest hostname.
        /// </summary>
        /// <value>The rest hostname.</value>
        string RestHostname { get; }

        /// <summary>
        /// Gets the HTTP hostname.
        /// </summary>
        /// <value>The HTTP hostname.</value>
        string HttpHostname { get; }

        /// <summary>
        /// Gets the hostname to use for querying the auth settings.
        /// </summary>
        /// <value>
        /// The hostname to use for querying the auth settings.
        /// </value>
        string AuthSettingsHostname { get; }

        /// <summary>
        /// Whether or not the server has auth settings to supply.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the server supplies auth settings; otherwise, <c>false</c>.
        /// </value>
        bool HasAuthSettings { get; }

        /// <summary>
        /// Whether or not the server utilizes an identity server
        /// </summary>
        bool HasIdentityServer { get; }

        /// <summary>
        /// Whether or not a server is present to obtain WAG services from
        /// </summary>
        bool HasWAGServer { get; }

        /// <summary>
        /// The WAG server URL, if present.
        /// </summary>
        string WAGServer { get; }

        /// <summary>
        /// Whether or not drawings service config is available
        /// </summary>
        bool HasDrawingsService { get; }

        /// <summary>
        /// The drawing service's URL
        /// </summary>
        string DrawingsService { get; }

        /// <summary>
        /// The permissions service endpoint on WAG
        /// </summary>
        string PermissionsService { get; }

        /// <summary>
        /// The uwa service endpoint on WAG
        /// </summary>
        string UwaService { get; }

        /// <summary>
        /// The markups service endpoint on WAG
        /// </summary>
        string MarkupsService { get; }

        /// <summary>
        /// The issues service endpoint on WAG
        /// </summary>
        string IssuesService { get; }

        /// <summary>
        /// The identity server URL if present
        /// </summary>
        string IdentityServer { get; }

        /// <summary>
        /// A signal to indicate that the hostname provider has been initialized for the first time
        /// </summary>
        ManualResetEvent Initialized { get; }

        /// <summary>
        /// The ADFS's hostname, append to the relative instruction to get metadata.
        /// </summary>
        string AdfsHostname { get; }

        /// <summary>
        /// Reinitializes the provider
        /// </summary>
        void Reinitialize();
    }
}
