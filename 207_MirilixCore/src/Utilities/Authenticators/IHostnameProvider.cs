/*
 * Exposes the hostnames and service endpoints as read-only strings. Some of them have a Has flag
 * beside them, and a ManualResetEvent named Initialized sits alongside, with Reinitialize as the
 * only method.
 */
using System.Threading;

namespace Mirilix.Core.Utilities.Authenticators
{
    public interface IHostnameProvider
    {
        string DisplayHostname { get; }
        string WcfHostname { get; }
        string WinAuthWcfHostname { get; }
        string TcpHostname { get; }
        string UdpHostname { get; }
        string SignalRHostname { get; }
        string RedirectHostname { get; }
        string HyperlinkHostname { get; }
        string WebtabHostname { get; }
        string WebtabSessionNotificationsHostname { get; }
        string WebtabProjectNotificationsHostname { get; }
        string WebtabSharedLinksHostname { get; }
        string RestHostname { get; }
        string HttpHostname { get; }

        string AuthSettingsHostname { get; } // The url where authentication settings are advertised

        /// <summary>
        /// HasAuthSettings and HasIdentityServer are plain flags here; AuthSettingsHostname and
        /// IdentityServer are exposed separately.
        /// </summary>
        bool HasAuthSettings { get; }
        bool HasIdentityServer { get; }

        /// <summary>
        /// HasWAGServer with WAGServer, and HasDrawingsService with DrawingsService, each pair a
        /// flag with its string.
        /// </summary>
        bool HasWAGServer { get; }
        string WAGServer { get; }

        bool HasDrawingsService { get; }
        string DrawingsService { get; }

        string PermissionsService { get; }
        string UwaService { get; }
        string MarkupsService { get; }
        string IssuesService { get; }

        string IdentityServer { get; }

        /// <summary>
        /// A ManualResetEvent stays signaled from Set until Reset, so any wait on it after Set
        /// returns at once.
        /// </summary>
        ManualResetEvent Initialized { get; }

        string AdfsHostname { get; }
        string CloudToolsetsService { get; }
        string MirilixSubscription { get; }
        string MirilixEstimatesService { get; }
        string Suggestions { get; }
        string MirilixCloud { get; }

        string AcquireSeatEndpoint { get; }
        string ReleaseSeatEndpoint { get; }
        /// <summary>
        /// The V2 seat endpoints are separate properties that stand beside the original two.
        /// </summary>
        string AcquireSeatEndpointV2 { get; }
        string ReleaseSeatEndpointV2 { get; }
        string PublicKeyEndpoint { get; }
        string AccountsApiEndpoint { get; }

        void Reinitialize();
    }
}
