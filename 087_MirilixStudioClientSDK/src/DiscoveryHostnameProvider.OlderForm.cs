/*
 * Turns the list of APIs returned by a DiscoveryClient into a fixed table of service addresses,
 * keyed by the service name constants below. The constructor and Reinitialize start a background
 * run. Each run fetches the list and picks each address from the first API with a matching name,
 * or else from a fallback built from DefaultUrl. It then adds all entries to m_oApis under a lock
 * and sets Initialized. Core addresses are read by indexing the table after waiting on that event,
 * while optional services go through Lookup, which returns null for missing or blank values. A
 * failed fetch is logged and leaves each address at its fallback.
 */
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.Client.SDK.Discovery;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// Resolves each backend address from the discovery service, falling back to addresses built
    /// from the constructor's Uri. Members that wait on Initialized block until the first lookup
    /// has finished; the other members read the dictionary under its lock.
    /// </summary>
    public class DiscoveryHostnameProvider : IHostnameProvider
    {
        /// <summary>
        /// Each name is matched exactly against Api.Name in the discovery response and is also the
        /// key under which the resolved address is stored in m_oApis.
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
        private const string RELEASE_SEAT = "ReleaseSeat";

        /// <summary>
        /// Each {0} is filled with DefaultUrl, which has no scheme, so the results always start
        /// with https.
        /// </summary>
        private const string DEFAULT_WEB_SERVICE_FORMAT = "https://{0}/RevuDataConnector/RevuDataConnector.DataService.svc";
        private const string DEFAULT_WINAUTH_WEB_SERVICE_FORMAT = "https://{0}/RevuDataConnector/RevuDataConnector.DataService.svc/winAuth";
        private const string DEFAULT_REDIRECT_SERVICE_FORMAT = "https://{0}/join.html";
        private const string DEFAULT_HYPERLINK_SERVICE_FORMAT = "https://{0}/hyperlink.html";
        private const string DEFAULT_WEBTAB_SERVICE_FORMAT = "https://{0}/Notifications.aspx";
        private const string DEFAULT_WEBTAB_SHARED_LINKS_SERVICE_FORMAT = "https://{0}/SharedLinks.aspx";
        private const string DEFAULT_SIGNALR_SERVICE_FORMAT = "https://{0}/signalr";
        private const string DEFAULT_REST_SERVICE_FORMAT = "https://{0}/api";
        private const string DEFAULT_HTTP_SERVICE_FORMAT = "https://{0}/HttpServices/HttpService.svc";

        /// <summary>
        /// May be null; every use goes through the null-conditional operator, so a provider built
        /// without a logger just skips logging.
        /// </summary>
        private readonly IStudioLogger _logger;
        /// <summary>
        /// Service name to address. It is filled only by InitializeHostnames and emptied only by
        /// Reinitialize, and it also serves as the lock object for both of them and for Lookup.
        /// </summary>
        private readonly Dictionary<string, string> m_oApis = new Dictionary<string, string>();
        private readonly DiscoveryClient m_oClient;
        public readonly Uri Uri;
        /// <summary>
        /// Starts unset. It is set in the finally block of each run and reset by Reinitialize, so
        /// one WaitOne covers both the first run and any later one.
        /// </summary>
        public ManualResetEvent Initialized { get; } = new ManualResetEvent(false);
        /// <summary>
        /// Null until the DefaultUrl getter computes it or its setter assigns it once.
        /// </summary>
        private string defaultUrl;

        public DiscoveryHostnameProvider(Uri uri, IStudioLogger logger)
        {
            Uri = uri;
            _logger = logger;
            m_oClient = new DiscoveryClient(Uri);
            // Discovery runs on a thread-pool task, so construction returns at once. Initialized
            // is set once the lookup finishes, after every key has been added unless it faults.
            Task.Factory.StartNew(InitializeAsync);
        }

        public void Reinitialize()
        {
            // Wait for any lookup still running so two runs never overlap.
            Initialized.WaitOne();
            // Reset comes before Clear so that members which wait on Initialized block instead of
            // finding an empty table. Members that call Lookup without waiting return null until
            // the new run has added its entries.
            Initialized.Reset();
            lock (m_oApis)
            {
                m_oApis.Clear();
            }
            // Called before the new task starts, so it precedes that run's GetApisAsync call.
            m_oClient.ClearCachedResponse();
            Task.Factory.StartNew(InitializeAsync);
        }

        public string DefaultUrl
        {
            get
            {
                // Computed lazily from the constructor's Uri: a host of h with path and query /p/
                // gives h/p, and a bare host with path / gives just h.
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
                    throw new ArgumentNullException(nameof(value));
                }
                // The setter accepts only one value, and it also throws once the getter has
                // computed one. InitializeHostnames reads DefaultUrl on the background task, so a
                // set must happen before that read, or it throws InvalidOperationException.
                if (defaultUrl != null)
                {
                    throw new InvalidOperationException();
                }
                defaultUrl = value;
            }
        }

        public string AdfsHostname { get; set; }
        /// <summary>
        /// Rebuilt from Uri on every call, so a value assigned to DefaultUrl does not change it.
        /// </summary>
        public string DisplayHostname => Uri.Host + Uri.PathAndQuery.TrimEnd('/');
        public string WcfHostname
        {
            get
            {
                // Blocks with no timeout until the lookup task finishes, whether or not it
                // faults.
                Initialized.WaitOne();
                // Present after a successful initialization because InitializeHostnames always adds
                // this key, using the built-in default when discovery has no value.
                return m_oApis[WEB_SERVICE];
            }
        }

        /// <summary>
        /// When discovery has no TcpService entry, this returns DefaultUrl itself, a host and path
        /// with no scheme, not a full URL.
        /// </summary>
        public string TcpHostname
        {
            get
            {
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
        /// The key is always added, but its fallback is null, so this returns null when discovery
        /// lacks AuthSettings. Unlike Lookup, it also returns a whitespace value unchanged.
        /// </summary>
        public string AuthSettingsHostname
        {
            get
            {
                Initialized.WaitOne();
                return m_oApis[AUTH_SERVICE];
            }
        }

        /// <summary>
        /// Does not wait on Initialized, so it reports false before the first run completes and
        /// while Reinitialize has the table cleared.
        /// </summary>
        public bool HasAuthSettings => Lookup(AUTH_SERVICE) != null;

        /// <summary>
        /// Unlike HasAuthSettings and the members below, both identity server members wait for the
        /// run to finish before reading.
        /// </summary>
        public bool HasIdentityServer
        {
            get
            {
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

        /// <summary>
        /// These Lookup members never block. Each returns null, or false for the Has forms, when
        /// the service is absent, blank or not yet loaded.
        /// </summary>
        public bool HasWAGServer => Lookup(WAG_SERVER) != null;

        public string WAGServer => Lookup(WAG_SERVER);

        public string MarkupsService => Lookup(MARKUPS_SERVICE);

        public bool HasMarkupsService => Lookup(MARKUPS_SERVICE) != null;

        public string DrawingsService => Lookup(DRAWINGS_SERVICE);

        public bool HasDrawingsService => Lookup(DRAWINGS_SERVICE) != null;

        public string PermissionsService => Lookup(PERMISSIONS_SERVICE);

        public bool HasPermissionsService => Lookup(PERMISSIONS_SERVICE) != null;

        public string IssuesService => Lookup(ISSUES_SERVICE);

        public bool HasIssuesService => Lookup(ISSUES_SERVICE) != null;

        public string UwaService => Lookup(UWA_SERVICE);

        public string CloudToolsetsService => Lookup(TOOLSETS_SERVICE);

        public string MirilixSubscription => Lookup(MIRILIX_SUBSCRIPTION);

        public string MirilixEstimatesService => Lookup(MIRILIX_ESTIMATES_SERVICE);

        public string Suggestions => Lookup(SUGGESTIONS);

        public string MirilixCloud => Lookup(MIRILIX_CLOUD);

        public string AcquireSeatEndpoint => Lookup(ACQUIRE_SEAT);

        public string ReleaseSeatEndpoint => Lookup(RELEASE_SEAT);

        public bool HasUwaService => Lookup(UWA_SERVICE) != null;

        /// <summary>
        /// Falls back to the web service format with a /winAuth suffix, so without discovery it is
        /// always WcfHostname plus that suffix.
        /// </summary>
        public string WinAuthWcfHostname
        {
            get
            {
                Initialized.WaitOne();
                return m_oApis[WINAUTH_WEB_SERVICE];
            }
        }

        /// <summary>
        /// A fault in InitializeHostnames is logged and Set still runs, so callers waiting on
        /// Initialized are released.
        /// </summary>
        private async Task InitializeAsync()
        {
            try
            {
                await InitializeHostnames();
            }
            catch (Exception e)
            {
                // The exception is logged in full and swallowed, so the task never faults and the
                // table keeps whatever state it reached. Because all Add calls come last, that is
                // either fully filled or empty.
                _logger?.Error(e.ToString());
            }
            finally
            {
                // Runs on success and on failure alike. Without it a fault would leave every
                // waiting property blocked forever.
                Initialized.Set();
            }
        }

        private async Task InitializeHostnames()
        {
            // A failed fetch does not throw here. GetApis logs it and returns an empty list, so
            // every GetHostname call below uses its fallback.
            var apis = await GetApis();

            var defaultWebServiceHostname = String.Format(DEFAULT_WEB_SERVICE_FORMAT, DefaultUrl);
            var defaultWinAuthWebServiceHostname = String.Format(DEFAULT_WINAUTH_WEB_SERVICE_FORMAT, DefaultUrl);
            var defaultRedirectServiceHostname = String.Format(DEFAULT_REDIRECT_SERVICE_FORMAT, DefaultUrl);
            var defaultHyperlinkServiceHostname = String.Format(DEFAULT_HYPERLINK_SERVICE_FORMAT, DefaultUrl);
            var defaultWebtabServiceHostname = String.Format(DEFAULT_WEBTAB_SERVICE_FORMAT, DefaultUrl);
            var defaultWebtabSharedLinksServiceHostname = String.Format(DEFAULT_WEBTAB_SHARED_LINKS_SERVICE_FORMAT, DefaultUrl);
            var defaultSignalRServiceHostname = String.Format(DEFAULT_SIGNALR_SERVICE_FORMAT, DefaultUrl);
            var defaultRestServiceHostname = String.Format(DEFAULT_REST_SERVICE_FORMAT, DefaultUrl);
            var defaultHttpServiceHostname = String.Format(DEFAULT_HTTP_SERVICE_FORMAT, DefaultUrl);

            var wcfHostname = GetHostname(apis, WEB_SERVICE, defaultWebServiceHostname);
            var winAuthWcfHostname = GetHostname(apis, WINAUTH_WEB_SERVICE, defaultWinAuthWebServiceHostname);
            // TCP and UDP fall back to the bare DefaultUrl rather than a formatted URL.
            var tcPprivateStuddioHostname = GetHostname(apis, TCP_SERVICE, DefaultUrl);
            var udpPrivateStuddioHostname = GetHostname(apis, UDP_SERVICE, DefaultUrl);
            var redirectHostname = GetHostname(apis, REDIRECT_SERVICE, defaultRedirectServiceHostname);
            var hyperlinkHostname = GetHostname(apis, HYPERLINK_SERVICE, defaultHyperlinkServiceHostname);
            var webtabHostname = GetHostname(apis, WEBTAB_SERVICE, defaultWebtabServiceHostname);
            // Both notification addresses fall back to the already resolved webtab address,
            // whether that came from discovery or from its default, so webtabHostname must be
            // computed first.
            string webtabSessionNotificationsService = GetHostname(apis, WEBTAB_SESSION_NOTIFICATIONS, webtabHostname);
            string webtabProjectNotificationsService = GetHostname(apis, WEBTAB_PROJECT_NOTIFICATIONS, webtabHostname);
            string webtabSharedLinksService = GetHostname(apis, WEBTAB_SHARED_LINKS, defaultWebtabSharedLinksServiceHostname);
            var signalRHostname = GetHostname(apis, SIGNALR_SERVICE, defaultSignalRServiceHostname);
            var restHostname = GetHostname(apis, REST_SERVICE, defaultRestServiceHostname);
            var httpHostname = GetHostname(apis, HTTP_SERVICE, defaultHttpServiceHostname);
            // The remaining services have no fallback. A missing entry is stored as a null value
            // under its key, which indexing returns as null and Lookup also reports as absent.
            string authSettingsHostname = GetHostname(apis, AUTH_SERVICE, null);
            string identityServerHostname = GetHostname(apis, IDENTITY_SERVER, null);
            string wagServerHostname = GetHostname(apis, WAG_SERVER, null);
            string markupsServiceHostname = GetHostname(apis, MARKUPS_SERVICE, null);
            string drawingsServiceHostname = GetHostname(apis, DRAWINGS_SERVICE, null);
            string permissionsServiceHostname = GetHostname(apis, PERMISSIONS_SERVICE, null);
            string issuesServiceHostname = GetHostname(apis, ISSUES_SERVICE, null);
            string uwaServiceHostname = GetHostname(apis, UWA_SERVICE, null);
            string cloudToolsetsServiceHostname = GetHostname(apis, TOOLSETS_SERVICE, null);
            string mirilixSubscriptionServiceHostname = GetHostname(apis, MIRILIX_SUBSCRIPTION, null);
            string mirilixEstimatesServiceHostname = GetHostname(apis, MIRILIX_ESTIMATES_SERVICE, null);
            string releaseSeatEndpointHostname = GetHostname(apis, RELEASE_SEAT, null);
            string acquireSeatEndpointHostname = GetHostname(apis, ACQUIRE_SEAT, null);
            string mirilixCloudHostname = GetHostname(apis, MIRILIX_CLOUD, null);

            // All entries go in under one lock, after every value is computed, so Lookup sees
            // either none or all of them. Dictionary.Add throws on an existing key, which is why
            // Reinitialize must clear the table before starting another run.
            lock (m_oApis)
            {
                m_oApis.Add(WEB_SERVICE, wcfHostname);
                m_oApis.Add(WINAUTH_WEB_SERVICE, winAuthWcfHostname);
                m_oApis.Add(TCP_SERVICE, tcPprivateStuddioHostname);
                m_oApis.Add(UDP_SERVICE, udpPrivateStuddioHostname);
                m_oApis.Add(REDIRECT_SERVICE, redirectHostname);
                m_oApis.Add(HYPERLINK_SERVICE, hyperlinkHostname);
                m_oApis.Add(WEBTAB_SERVICE, webtabHostname);
                m_oApis.Add(WEBTAB_SESSION_NOTIFICATIONS, webtabSessionNotificationsService);
                m_oApis.Add(WEBTAB_PROJECT_NOTIFICATIONS, webtabProjectNotificationsService);
                m_oApis.Add(WEBTAB_SHARED_LINKS, webtabSharedLinksService);
                m_oApis.Add(SIGNALR_SERVICE, signalRHostname);
                m_oApis.Add(REST_SERVICE, restHostname);
                m_oApis.Add(HTTP_SERVICE, httpHostname);
                m_oApis.Add(AUTH_SERVICE, authSettingsHostname);
                m_oApis.Add(IDENTITY_SERVER, identityServerHostname);
                m_oApis.Add(WAG_SERVER, wagServerHostname);
                m_oApis.Add(MARKUPS_SERVICE, markupsServiceHostname);
                m_oApis.Add(DRAWINGS_SERVICE, drawingsServiceHostname);
                m_oApis.Add(PERMISSIONS_SERVICE, permissionsServiceHostname);
                m_oApis.Add(ISSUES_SERVICE, issuesServiceHostname);
                m_oApis.Add(UWA_SERVICE, uwaServiceHostname);
                m_oApis.Add(TOOLSETS_SERVICE, cloudToolsetsServiceHostname);
                m_oApis.Add(MIRILIX_SUBSCRIPTION, mirilixSubscriptionServiceHostname);
                m_oApis.Add(MIRILIX_ESTIMATES_SERVICE, mirilixEstimatesServiceHostname);
                m_oApis.Add(RELEASE_SEAT, releaseSeatEndpointHostname);
                m_oApis.Add(ACQUIRE_SEAT, acquireSeatEndpointHostname);
                m_oApis.Add(MIRILIX_CLOUD, mirilixCloudHostname);
            }
        }

        private string Lookup(string key)
        {
            lock (m_oApis)
            {
                string value;
                // Whitespace counts as absent here, while GetHostname rejects only empty strings.
                // A FullUrl of spaces is therefore stored, hidden by Lookup, but returned by the
                // indexing properties.
                return (m_oApis.TryGetValue(key, out value) && !String.IsNullOrWhiteSpace(value) ? value : null);
            }
        }

        private async Task<List<Api>> GetApis()
        {
            // Created up front so the catch path returns an empty list instead of null.
            var apis = new List<Api>();
            try
            {
                // If this yields null rather than throwing, GetHostname's FirstOrDefault throws
                // ArgumentNullException. InitializeAsync then logs it and the table stays empty,
                // so the indexing properties throw KeyNotFoundException.
                apis = await m_oClient.GetApisAsync();
            }
            catch (Exception e)
            {
                _logger?.Error($"Unable to get APIs from the discovery service at {Uri}");
                _logger?.Error(e.ToString());
            }
            return apis;
        }

        private static string GetHostname(IEnumerable<Api> apis, string apiName, string defaultUrl)
        {
            // Names are compared with ordinal, case-sensitive string equality, and when several
            // APIs share a name only the first in the list is used.
            var api = apis.FirstOrDefault(a => a.Name == apiName);
            // An API named TcpService with an empty FullUrl gives the same result as no such API,
            // namely defaultUrl, which for the optional services is null.
            return (api != null && !String.IsNullOrEmpty(api.FullUrl) ? api.FullUrl : defaultUrl);
        }
    }
}
