/*
 * Resolves service endpoint URLs for one server by asking a discovery service in the background
 * and caching the answers in a keyed map. The constructor and Reinitialize start InitializeAsync.
 * It fetches the API list, picks each service's discovered FullUrl or a fallback built from
 * DefaultUrl, and stores every entry in one locked batch before setting the Initialized event.
 * Getters for core services block on that event and index the map directly. Getters for optional
 * services go through Lookup, which turns missing or blank values into null. Reinitialize waits
 * for any running lookup, resets the event, and clears both the map and the client's cached
 * response before starting again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.Client.SDK.Discovery;

namespace Mirilix.Studio.Client.SDK
{
    public class DiscoveryHostnameProvider : IHostnameProvider
    {
        /// <summary>
        /// These names serve both to match Api.Name in the discovery reply and as the keys of
        /// m_oApis. GetHostname compares names exactly and case-sensitively, so changing one of
        /// these strings changes which discovered entry is picked up.
        /// </summary>
        private const string WEB_SERVICE = "WebService";
        private const string WINAUTH_WEB_SERVICE = "WinAuthWebService";
        private const string TCP_SERVICE = "TcpService";
        private const string UDP_SERVICE = "UdpService";
        private const string REDIRECT_SERVICE = "RedirectService";
        private const string HYPERLINK_SERVICE = "HyperlinkService";
        private const string WEBTAB_SERVICE = "WebtabService";
        private const string SIGNALR_SERVICE = "SignalRService";
        private const string REST_SERVICE = "RestService1";
        private const string HTTP_SERVICE = "HttpService";
        private const string AUTH_SERVICE = "AuthSettings";
        private const string WEBTAB_PROJECT_NOTIFICATIONS = "WebtabProjectNotifications";
        private const string WEBTAB_SESSION_NOTIFICATIONS = "WebtabSessionNotifications";
        private const string WEBTAB_SHARED_LINKS = "WebtabManageShareLinks";
        private const string IDENTITY_SERVER = "IdentityServer";
        private const string WAG_SERVER = "WAG";
        private const string MARKUPS_SERVICE = "Markups";
        private const string DRAWINGS_SERVICE = "Drawings";
        private const string PERMISSIONS_SERVICE = "Permissions";
        private const string ISSUES_SERVICE = "Issues";
        private const string UWA_SERVICE = "UWA";
        private const string TOOLSETS_SERVICE = "CloudToolsets";
        private const string MIRILIX_SUBSCRIPTION = "MirilixSubscription";
        private const string MIRILIX_ESTIMATES_SERVICE = "MirilixEstimates";
        private const string SUGGESTIONS = "Suggestions";
        private const string MIRILIX_CLOUD = "MirilixCloud";
        private const string ACQUIRE_SEAT = "AcquireSeat";
        private const string ACQUIRE_SEAT_V2 = "AcquireSeatEndpointV2";
        private const string RELEASE_SEAT = "ReleaseSeat";
        private const string RELEASE_SEAT_V2 = "ReleaseSeatEndpointV2";
        private const string PUBLIC_KEY = "PublicKeysEndpointV2";
        private const string ACCOUNTS_API = "AccountsApi";
        private const string CLOUD_TOOLSETS_SYNC_SERVER = "SyncService";

        private const string DEFAULT_WEB_SERVICE_FORMAT =
            "https://{0}/RevuDataConnector/RevuDataConnector.DataService.svc";

        private const string DEFAULT_WINAUTH_WEB_SERVICE_FORMAT =
            "https://{0}/RevuDataConnector/RevuDataConnector.DataService.svc/winAuth";

        private const string DEFAULT_REDIRECT_SERVICE_FORMAT = "https://{0}/join.html";
        private const string DEFAULT_HYPERLINK_SERVICE_FORMAT = "https://{0}/hyperlink.html";
        private const string DEFAULT_WEBTAB_SERVICE_FORMAT = "https://{0}/Notifications.aspx";
        private const string DEFAULT_WEBTAB_SHARED_LINKS_SERVICE_FORMAT = "https://{0}/SharedLinks.aspx";
        private const string DEFAULT_SIGNALR_SERVICE_FORMAT = "https://{0}/signalr";
        private const string DEFAULT_REST_SERVICE_FORMAT = "https://{0}/api";
        private const string DEFAULT_HTTP_SERVICE_FORMAT = "https://{0}/HttpServices/HttpService.svc";
        /// <summary>
        /// May be null; every use goes through ?. so that logging is skipped rather than failing.
        /// </summary>
        private readonly IStudioLogger _logger;

        /// <summary>
        /// Bound to Uri for its whole life; Reinitialize clears its cached response before starting
        /// a new lookup.
        /// </summary>
        private readonly DiscoveryClient m_oClient;
        /// <summary>
        /// Maps each service key to its resolved URL, and is shared between the background lookup
        /// and all getters under its own lock. It is empty until the first run finishes. Values may
        /// be null for services that have no fallback.
        /// </summary>
        private readonly Dictionary<string, string> m_oApis = new Dictionary<string, string>();
        /// <summary>
        /// Starts unset and is set in InitializeAsync's finally block whenever a run ends, whether
        /// or not it succeeded. The blocking getters wait on it.
        /// </summary>
        public ManualResetEvent Initialized { get; } = new ManualResetEvent(false);
        public readonly Uri Uri;

        public DiscoveryHostnameProvider(Uri uri, IStudioLogger logger)
        {
            Uri = uri;
            _logger = logger;

            m_oClient = new DiscoveryClient(Uri);
            // The lookup runs on a pool thread and is not awaited, so the constructor returns at
            // once. InitializeAsync catches its own exceptions, and callers learn that it has
            // finished only through Initialized.
            Task.Factory.StartNew(() => InitializeAsync());
        }

        public void Reinitialize()
        {
            // Waits for any lookup still running so two runs never overlap.
            Initialized.WaitOne();
            // Reset comes before the clear so that blocking getters wait for the new run instead
            // of reading the emptied map.
            Initialized.Reset();
            lock (m_oApis)
            {
                // The map must be empty before the next run, because InitializeHostnames inserts
                // with Add, which throws on a key that is already present.
                m_oApis.Clear();
            }
            m_oClient.ClearCachedResponse();
            Task.Factory.StartNew(() => InitializeAsync());
        }

        /// <summary>
        /// Backing value for DefaultUrl; null means it has not yet been computed or assigned.
        /// </summary>
        private string defaultUrl = null;

        /// <summary>
        /// Base host and path for every fallback URL. The first read joins Uri.Host and
        /// PathAndQuery and trims trailing slashes, so host H with path /p/ gives H/p. Uri.Host
        /// carries no port, so a port in the Uri does not appear here.
        /// </summary>
        public string DefaultUrl
        {
            get
            {
                if (defaultUrl == null)
                {
                    defaultUrl = (Uri.Host + Uri.PathAndQuery).TrimEnd('/');
                }

                return defaultUrl;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                // Assignment works only once and only while nothing has read the value. The first
                // read, including the one InitializeHostnames makes in the background, fills
                // defaultUrl and makes any later assignment throw.
                if (defaultUrl != null)
                {
                    throw new InvalidOperationException();
                }

                defaultUrl = value;
            }
        }

        /// <summary>
        /// A plain stored value that discovery never fills, kept apart from ADFSHostname below.
        /// </summary>
        public string AdfsHostname { get; set; }

        public string DisplayHostname
        {
            // Built on every read and unaffected by the DefaultUrl setter. Only the path is
            // trimmed, so a root path of / gives just the host.
            get { return Uri.Host + Uri.PathAndQuery.TrimEnd('/'); }
        }

        public string WcfHostname
        {
            get
            {
                // Blocks until a run ends, then indexes the map directly, as do the other getters
                // of this form. Entries with fallbacks are non-null after a run that completed. If
                // a run threw before its batch was added, the indexer throws KeyNotFoundException.
                Initialized.WaitOne();
                return m_oApis[WEB_SERVICE];
            }
        }

        public string WinAuthWcfHostname
        {
            get
            {
                Initialized.WaitOne();
                return m_oApis[WINAUTH_WEB_SERVICE];
            }
        }

        public string TcpHostname
        {
            get
            {
                // TCP and UDP fall back to the bare DefaultUrl, with no scheme or path, rather
                // than to a templated URL.
                Initialized.WaitOne();
                return m_oApis[TCP_SERVICE];
            }
        }

        public string UdpHostname
        {
            get
            {
                Initialized.WaitOne();
                return m_oApis[UDP_SERVICE];
            }
        }

        public string RedirectHostname
        {
            get
            {
                Initialized.WaitOne();
                return m_oApis[REDIRECT_SERVICE];
            }
        }

        public string HyperlinkHostname
        {
            get
            {
                Initialized.WaitOne();
                return m_oApis[HYPERLINK_SERVICE];
            }
        }

        public string WebtabHostname
        {
            get
            {
                Initialized.WaitOne();
                return m_oApis[WEBTAB_SERVICE];
            }
        }

        public string WebtabSessionNotificationsHostname
        {
            get
            {
                Initialized.WaitOne();
                // Falls back to whatever WebtabHostname resolved to, discovered or default, rather
                // than to a template of its own; the project notifications entry does the same.
                return m_oApis[WEBTAB_SESSION_NOTIFICATIONS];
            }
        }

        public string WebtabProjectNotificationsHostname
        {
            get
            {
                Initialized.WaitOne();
                return m_oApis[WEBTAB_PROJECT_NOTIFICATIONS];
            }
        }

        public string WebtabSharedLinksHostname
        {
            get
            {
                Initialized.WaitOne();
                return m_oApis[WEBTAB_SHARED_LINKS];
            }
        }

        public string SignalRHostname
        {
            get
            {
                Initialized.WaitOne();
                return m_oApis[SIGNALR_SERVICE];
            }
        }

        public string RestHostname
        {
            get
            {
                Initialized.WaitOne();
                return m_oApis[REST_SERVICE];
            }
        }

        public string HttpHostname
        {
            get
            {
                Initialized.WaitOne();
                return m_oApis[HTTP_SERVICE];
            }
        }

        /// <summary>
        /// Discovery does not name an ADFS server: it is unset unless ADFS authentication is set up.
        /// </summary>
        public string ADFSHostname { get; set; }

        public string AuthSettingsHostname
        {
            get
            {
                // This entry has no fallback, so it can be null after a completed run, where
                // HasAuthSettings reports false. A whitespace-only FullUrl is returned as is here,
                // though Lookup would report it as absent.
                Initialized.WaitOne();
                return m_oApis[AUTH_SERVICE];
            }
        }

        public bool HasAuthSettings
        {
            // Does not wait on Initialized, so it reports false while a run is still going or
            // after Reinitialize has cleared the map.
            get { return Lookup(AUTH_SERVICE) != null; }
        }

        public bool HasIdentityServer
        {
            get
            {

                // Unlike the other Has properties, this one waits for the run to end before it
                // checks.
                Initialized.WaitOne();
                return Lookup(IDENTITY_SERVER) != null;
            }
        }

        public string IdentityServer
        {
            get
            {
                Initialized.WaitOne();
                return Lookup(IDENTITY_SERVER);
            }
        }

        public bool HasWAGServer
        {
            get
            {
                // The Lookup-based getters from here on do not wait. They return null until the
                // map is filled, and also for any service that discovery left out or gave a blank
                // URL.
                return Lookup(WAG_SERVER) != null;
            }
        }

        public string WAGServer
        {
            get
            {
                return Lookup(WAG_SERVER);
            }
        }

        public string MarkupsService
        {
            get
            {
                return Lookup(MARKUPS_SERVICE);
            }
        }

        public bool HasMarkupsService
        {
            get { return Lookup(MARKUPS_SERVICE) != null; }
        }

        public string DrawingsService
        {
            get
            {
                return Lookup(DRAWINGS_SERVICE);
            }
        }

        public bool HasDrawingsService
        {
            get { return Lookup(DRAWINGS_SERVICE) != null; }
        }

        public string PermissionsService
        {
            get
            {
                return Lookup(PERMISSIONS_SERVICE);
            }
        }

        public bool HasPermissionsService
        {
            get { return Lookup(PERMISSIONS_SERVICE) != null; }
        }

        public string IssuesService
        {
            get
            {
                return Lookup(ISSUES_SERVICE);
            }
        }

        public bool HasIssuesService
        {
            get { return Lookup(ISSUES_SERVICE) != null; }
        }

        public string UwaService
        {
            get
            {
                return Lookup(UWA_SERVICE);
            }
        }

        public string CloudToolsetsService
        {
            get
            {
                return Lookup(TOOLSETS_SERVICE);
            }
        }

        public string MirilixSubscription
        {
            get
            {
                return Lookup(MIRILIX_SUBSCRIPTION);
            }
        }

        public string MirilixEstimatesService
        {
            get
            {
                return Lookup(MIRILIX_ESTIMATES_SERVICE);
            }
        }

        public string Suggestions
        {
            get
            {
                return Lookup(SUGGESTIONS);
            }
        }

        public string MirilixCloud
        {
            get
            {
                return Lookup(MIRILIX_CLOUD);
            }
        }

        public string AcquireSeatEndpoint
        {
            get
            {
                // The V1 and V2 seat endpoints are separate discovery entries with no fallback
                // between them, so a missing V2 entry does not fall back to V1.
                return Lookup(ACQUIRE_SEAT);
            }
        }

        public string AcquireSeatEndpointV2
        {
            get
            {
                return Lookup(ACQUIRE_SEAT_V2);
            }
        }

        public string ReleaseSeatEndpoint
        {
            get
            {
                return Lookup(RELEASE_SEAT);
            }
        }

        public string ReleaseSeatEndpointV2
        {
            get
            {
                return Lookup(RELEASE_SEAT_V2);
            }
        }

        public string PublicKeyEndpoint
        {
            get
            {
                return Lookup(PUBLIC_KEY);
            }
        }

        public string AccountsApiEndpoint
        {
            get
            {
                return Lookup(ACCOUNTS_API);
            }
        }

        public string CloudToolsetSyncServiceEndpoint
        {
            get
            {
                return Lookup(CLOUD_TOOLSETS_SYNC_SERVER);
            }
        }

        public bool HasUwaService
        {
            get { return Lookup(UWA_SERVICE) != null; }
        }

        /// <summary>
        /// Wraps one run so that an exception from InitializeHostnames is logged rather than lost
        /// on the unawaited task.
        /// </summary>
        private async Task InitializeAsync()
        {
            try
            {
                await InitializeHostnames();
            }
            catch (Exception ex)
            {
                _logger?.Error(ex.ToString());
            }
            finally
            {
                // Reached even when discovery or the lookup fails, so waiting getters never block
                // for good.
                Initialized.Set();
            }
        }

        private async Task InitializeHostnames()
        {
            // GetApis absorbs discovery failures and returns an empty list. In that case every
            // service with a fallback gets its default URL and the rest get null.
            var apis = await GetApis();
            // Each of these reads DefaultUrl, which fixes its value for the life of the object if
            // it was not already set.
            var defaultWebServiceHostname = string.Format(DEFAULT_WEB_SERVICE_FORMAT, DefaultUrl);
            var defaultWinAuthWebServiceHostname = string.Format(DEFAULT_WINAUTH_WEB_SERVICE_FORMAT, DefaultUrl);
            var defaultRedirectHostname = string.Format(DEFAULT_REDIRECT_SERVICE_FORMAT, DefaultUrl);
            var defaultHyperlinkHostname = string.Format(DEFAULT_HYPERLINK_SERVICE_FORMAT, DefaultUrl);
            var defaultWebTabHostname = string.Format(DEFAULT_WEBTAB_SERVICE_FORMAT, DefaultUrl);
            var defaultWebTabSharedLinksHostname = string.Format(DEFAULT_WEBTAB_SHARED_LINKS_SERVICE_FORMAT, DefaultUrl);
            var defaultSignalRHostname = string.Format(DEFAULT_SIGNALR_SERVICE_FORMAT, DefaultUrl);
            var defaultRestHostname = string.Format(DEFAULT_REST_SERVICE_FORMAT, DefaultUrl);
            var defaultHttpHostname = string.Format(DEFAULT_HTTP_SERVICE_FORMAT, DefaultUrl);

            var wcfHostname = GetHostname(apis, WEB_SERVICE, defaultWebServiceHostname);
            var winAuthWcfHostname = GetHostname(apis, WINAUTH_WEB_SERVICE, defaultWinAuthWebServiceHostname);
            var tcpHostname = GetHostname(apis, TCP_SERVICE, DefaultUrl);
            var udpHostname = GetHostname(apis, UDP_SERVICE, DefaultUrl);
            var redirectHostname = GetHostname(apis, REDIRECT_SERVICE, defaultRedirectHostname);
            var hyperlinkHostname = GetHostname(apis, HYPERLINK_SERVICE, defaultHyperlinkHostname);
            var webtabHostname = GetHostname(apis, WEBTAB_SERVICE, defaultWebTabHostname);
            // Must stay after webtabHostname is resolved, because that result is the fallback for
            // both notification entries.
            var webtabSessionNotificationsHostname = GetHostname(apis, WEBTAB_SESSION_NOTIFICATIONS, webtabHostname);
            var webtabProjectNotificationsHostname = GetHostname(apis, WEBTAB_PROJECT_NOTIFICATIONS, webtabHostname);
            var webtabSharedLinksHostname = GetHostname(apis, WEBTAB_SHARED_LINKS, defaultWebTabSharedLinksHostname);
            var signalRHostname = GetHostname(apis, SIGNALR_SERVICE, defaultSignalRHostname);
            var restHostname = GetHostname(apis, REST_SERVICE, defaultRestHostname);
            var httpHostname = GetHostname(apis, HTTP_SERVICE, defaultHttpHostname);
            // The services from here on have no fallback, so an absent entry is stored as null and
            // Lookup reports it as missing.
            var authSettings = GetHostname(apis, AUTH_SERVICE, null);
            var identityServer = GetHostname(apis, IDENTITY_SERVER, null);
            var wagServer = GetHostname(apis, WAG_SERVER, null);
            var markups = GetHostname(apis, MARKUPS_SERVICE, null);
            var drawings = GetHostname(apis, DRAWINGS_SERVICE, null);
            var permissions = GetHostname(apis, PERMISSIONS_SERVICE, null);
            var issues = GetHostname(apis, ISSUES_SERVICE, null);
            var uwa = GetHostname(apis, UWA_SERVICE, null);
            var toolsets = GetHostname(apis, TOOLSETS_SERVICE, null);
            var bbsubscription = GetHostname(apis, MIRILIX_SUBSCRIPTION, null);
            var bbestimates = GetHostname(apis, MIRILIX_ESTIMATES_SERVICE, null);
            var releaseSeat = GetHostname(apis, RELEASE_SEAT, null);
            var releaseSeatEndpointV2 = GetHostname(apis, RELEASE_SEAT_V2, null);
            var acquireSeat = GetHostname(apis, ACQUIRE_SEAT, null);
            var acquireSeatEndpointV2 = GetHostname(apis, ACQUIRE_SEAT_V2, null);
            var publicKeyEndpoint = GetHostname(apis, PUBLIC_KEY, null);
            var mirilixCloud = GetHostname(apis, MIRILIX_CLOUD, null);
            var accountsApi = GetHostname(apis, ACCOUNTS_API, null);
            var toolsetSyncService = GetHostname(apis, CLOUD_TOOLSETS_SYNC_SERVER, null);

            // All values are computed before the lock is taken, so it is held only for the
            // inserts. Lookup takes the same lock, so it sees either an empty map or the full set,
            // never part of it.
            lock (m_oApis)
            {
                m_oApis.Add(WEB_SERVICE, wcfHostname);
                m_oApis.Add(WINAUTH_WEB_SERVICE, winAuthWcfHostname);
                m_oApis.Add(TCP_SERVICE, tcpHostname);
                m_oApis.Add(UDP_SERVICE, udpHostname);
                m_oApis.Add(REDIRECT_SERVICE, redirectHostname);
                m_oApis.Add(HYPERLINK_SERVICE, hyperlinkHostname);
                m_oApis.Add(WEBTAB_SERVICE, webtabHostname);
                m_oApis.Add(WEBTAB_SESSION_NOTIFICATIONS, webtabSessionNotificationsHostname);
                m_oApis.Add(WEBTAB_PROJECT_NOTIFICATIONS, webtabProjectNotificationsHostname);
                m_oApis.Add(WEBTAB_SHARED_LINKS, webtabSharedLinksHostname);
                m_oApis.Add(SIGNALR_SERVICE, signalRHostname);
                m_oApis.Add(REST_SERVICE, restHostname);
                m_oApis.Add(HTTP_SERVICE, httpHostname);
                m_oApis.Add(AUTH_SERVICE, authSettings);
                m_oApis.Add(IDENTITY_SERVER, identityServer);
                m_oApis.Add(WAG_SERVER, wagServer);
                m_oApis.Add(MARKUPS_SERVICE, markups);
                m_oApis.Add(DRAWINGS_SERVICE, drawings);
                m_oApis.Add(PERMISSIONS_SERVICE, permissions);
                m_oApis.Add(ISSUES_SERVICE, issues);
                m_oApis.Add(UWA_SERVICE, uwa);
                m_oApis.Add(TOOLSETS_SERVICE, toolsets);
                m_oApis.Add(MIRILIX_SUBSCRIPTION, bbsubscription);
                m_oApis.Add(MIRILIX_ESTIMATES_SERVICE, bbestimates);
                m_oApis.Add(RELEASE_SEAT, releaseSeat);
                m_oApis.Add(RELEASE_SEAT_V2, releaseSeatEndpointV2);
                m_oApis.Add(ACQUIRE_SEAT, acquireSeat);
                m_oApis.Add(ACQUIRE_SEAT_V2, acquireSeatEndpointV2);
                m_oApis.Add(PUBLIC_KEY, publicKeyEndpoint);
                m_oApis.Add(MIRILIX_CLOUD, mirilixCloud);
                m_oApis.Add(ACCOUNTS_API, accountsApi);
                m_oApis.Add(CLOUD_TOOLSETS_SYNC_SERVER, toolsetSyncService);
            }
        }

        /// <summary>
        /// Returns null when the key is absent or its value is null, empty or whitespace, so
        /// callers need only one null test. For example, a stored value of two spaces yields null
        /// here, though the indexer-based getters would return it.
        /// </summary>
        private string Lookup(string key)
        {
            lock (m_oApis)
            {
                string value;
                return (m_oApis.TryGetValue(key, out value) && !string.IsNullOrWhiteSpace(value) ? value : null);
            }
        }

        /// <summary>
        /// Never throws and never returns null. A null reply becomes an empty list, and any
        /// exception is logged with the discovery Uri and replaced by the empty list created up
        /// front.
        /// </summary>
        private async Task<List<Api>> GetApis()
        {
            List<Api> apis = new List<Api>();
            try
            {
                apis = await m_oClient.GetApisAsync() ?? new List<Api>();
            }
            catch (Exception ex)
            {
                _logger?.Error($"Unable to get APIs from the discovery service at {Uri}");
                _logger?.Error(ex.ToString());
            }

            return apis;
        }

        /// <summary>
        /// Takes the first entry whose Name equals apiName under ordinal, case-sensitive
        /// comparison, so a later entry with the same name is ignored. An entry with a null or
        /// empty FullUrl counts as absent and yields defaultUrl, which may itself be null.
        /// </summary>
        private static string GetHostname(IEnumerable<Api> apis, string apiName, string defaultUrl)
        {
            var api = apis.FirstOrDefault(a => a.Name == apiName);
            if (api != null && !string.IsNullOrEmpty(api.FullUrl))
            {
                return api.FullUrl;
            }

            return defaultUrl;
        }
    }
}
