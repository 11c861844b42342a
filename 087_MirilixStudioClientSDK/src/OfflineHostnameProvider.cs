/*
 * Implements the host name provider for offline use, where only DisplayHostname has a value, read
 * from the preferences' StudioURL. The other hostnames and endpoints are not assigned anywhere in
 * the class, so they return null, each Has flag returns false, and Initialized returns null.
 * Reinitialize does nothing, so these values never change after construction.
 */
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Studio.Client.SDK.StudioUtilities;

namespace Mirilix.Studio.Client.SDK
{
    public class OfflineHostnameProvider : IHostnameProvider
    {
        private readonly IStudioPreferences _studioPreferences;

        public OfflineHostnameProvider(IStudioPreferences pStudioPreferences)
        {
            _studioPreferences = pStudioPreferences;
        }

        /// <summary>
        /// Reads StudioURL on every access, so a later change to the preferences shows up here at
        /// once.
        /// </summary>
        public string DisplayHostname => _studioPreferences.StudioURL;

        /// <summary>
        /// The private setters are not called in this class, so these hostnames stay null.
        /// </summary>
        public string WcfHostname { get; private set; }

        public string WinAuthWcfHostname { get; private set; }

        public string TcpHostname { get; private set; }

        public string UdpHostname { get; private set; }

        public string SignalRHostname { get; private set; }

        public string RedirectHostname { get; private set; }

        public string HyperlinkHostname { get; private set; }

        public string WebtabHostname { get; private set; }

        public string WebtabSessionNotificationsHostname { get; private set; }

        public string WebtabProjectNotificationsHostname { get; private set; }

        public string WebtabSharedLinksHostname { get; private set; }

        public string RestHostname { get; private set; }

        public string HttpHostname { get; private set; }

        /// <summary>
        /// Get-only with no initializer, so these auth and service values are null and the flags
        /// false.
        /// </summary>
        public string AuthSettingsHostname { get; }
        public string ADFSHostname { get; }

        public bool HasAuthSettings { get; }
        public bool HasIdentityServer { get; }
        public bool HasWAGServer { get; }
        public string WAGServer { get; }
        public bool HasDrawingsService { get; }
        public string DrawingsService { get; }
        public bool HasPermissionsService { get; }
        public string PermissionsService { get; }
        public bool HasMarkupsService { get; }
        public string MarkupsService { get; }
        public string IssuesService { get; }
        public string UwaService { get; }
        public string IdentityServer { get; }

        /// <summary>
        /// Never created, so this returns null.
        /// </summary>
        public System.Threading.ManualResetEvent Initialized { get; private set; }

        public string AdfsHostname { get; }

        public string CloudToolsetsService { get; }

        public string MirilixSubscription { get; }

        public string MirilixEstimatesService { get; }

        public string Suggestions { get; }

        public string MirilixCloud { get; }

        /// <summary>
        /// Empty body, so reinitializing changes none of the values.
        /// </summary>
        public void Reinitialize()
        {
        }

        /// <summary>
        /// The seat, key and accounts endpoints are all null in offline mode.
        /// </summary>
        public string AcquireSeatEndpoint { get; }

        public string ReleaseSeatEndpoint { get; }

        public string AcquireSeatEndpointV2 { get; }

        public string ReleaseSeatEndpointV2 { get; }

        public string PublicKeyEndpoint { get; }

        public string AccountsApiEndpoint { get; }
    }
}
