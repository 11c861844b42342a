/*
 * Supplies the server endpoints used by the studio client, resolved once from a discovery service
 * with fallbacks built on the default server URL. The first hostname request starts Initialize on
 * a pool thread. Initialize fetches the API list, picks each named endpoint or its default, fills
 * _hostnames and then sets _initialized, and every hostname getter blocks on that event.
 * DefaultUrl comes from the resolved server provider unless it was set earlier, and it feeds every
 * fallback address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DradeZa.Util;
using Mirilix.Studio.Client.Cache;
using System.Threading;

namespace Mirilix.Studio.Client.Discovery
{
    public class DiscoveryHostnameProvider : IHostnameProvider
    {
        #region Constructors

        public DiscoveryHostnameProvider(IDiscoveryClient client)
        {
            _client = client;

            // Initialization runs on a pool thread once a hostname is first requested, so
            // construction never blocks; every hostname getter waits on _initialized until the
            // lookup has finished.
        }
        #endregion
        

        #region IHostnameProvid(Implementation)
        /// <summary>
        /// Resolved lazily under a lock. A set succeeds only before the first read or set, and null
        /// is rejected, so an override must come before initialization builds the fallback
        /// addresses.
        /// </summary>
        public string DefaultUrl
        {
            get
            {
                lock (_defaultUrlLock)
                {
                    if (_defaultUrl == null)
                        _defaultUrl = StudioContainer.Instance.ResolveServerProvider().URL;

                    return _defaultUrl;
                }
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();

                lock (_defaultUrlLock)
                {
                    if (_defaultUrl != null)
                        throw new InvalidOperationException();

                    _defaultUrl = value;
                }
            }
        }
        /// <summary>
        /// Builds a URI with the studio scheme and the display hostname as its host.
        /// </summary>
        public Uri DisplayUri
        {
            get
            {
                var b = new UriBuilder {Scheme = "studio", Host = DisplayHostname};
                return b.Uri;
            }
        }
        /// <summary>
        /// Read from the server provider on every call rather than from DefaultUrl, so a value set
        /// through DefaultUrl does not appear here.
        /// </summary>
        public string DisplayHostname
        {
            get { return StudioContainer.Instance.ResolveServerProvider().URL; }
        }
        /// <summary>
        /// Like each hostname getter below, blocks until initialization has filled the map, then
        /// reads it by key.
        /// </summary>
        public string WcfHostname
        {
            get
            {
                WaitForInitialized();
                return _hostnames[WEB_SERVICE];
            }
        }
        public string TcpHostname
        {
            get
            {
                WaitForInitialized();
                return _hostnames[TCP_SERVICE];
            }
        }
        public string UdpHostname
        {
            get
            {
                WaitForInitialized();
                return _hostnames[UDP_SERVICE];
            }
        }
        public string RedirectHostname
        {
            get
            {
                WaitForInitialized();
                return _hostnames[REDIRECT_SERVICE];
            }
        }
        public string HyperlinkHostname
        {
            get
            {
                WaitForInitialized();
                return _hostnames[HYPERLINK_SERVICE];
            }
        }
        public string WebtabHostname
        {
            get
            {
                WaitForInitialized();
                return _hostnames[WEBTAB_SERVICE];
            }
        }
        public string WebtabSessionNotificationsHostname
        {
            get
            {
                WaitForInitialized();
                return _hostnames[WEBTAB_PROJECT_NOTIFICATIONS];
            }
        }
        public string WebtabProjectNotificationsHostname
        {
            get
            {
                WaitForInitialized();
                return _hostnames[WEBTAB_SESSION_NOTIFICATIONS];
            }
        }
        public string WebtabSharedLinksHostname
        {
            get
            {
                WaitForInitialized();
                return _hostnames[WEBTAB_SHARED_LINKS_SERVICE];
            }
        }
        public string SignalRHostname
        {
            get
            {
                WaitForInitialized();
                return _hostnames[SIGNAL_R];
            }
        }
        public string RestHostname
        {
            get
            {
                WaitForInitialized();
                return _hostnames[REST_SERVICE1];
            }
        }
        #endregion
        

        #region Methods

        /// <summary>
        /// Interlocked.Exchange lets only the first caller start Initialize. Every caller,
        /// including that one, then waits on the manual-reset event, which stays signalled, so
        /// later calls return at once.
        /// </summary>
        private void WaitForInitialized()
        {
            if (Interlocked.Exchange(ref _initStarted, 1) == 0)
                Task.Factory.StartNew(Initialize);
            _initialized.WaitOne();
        }

        /// <summary>
        /// Declared async void, so an exception escaping it is not observed by the starting
        /// task; only a failed discovery call is caught and logged.
        /// </summary>
        private async void Initialize()
        {
            // These are the actual names on Discovery Server
            const string wEB_SERVICE = "WebService";
            const string wA_SERVICE = "WinAuthWebService";
            const string tCP_SERVICE = "TcpService";
            const string uDP_SERVICE = "UdpService";
            const string rEDIRECT_SERVICE = "RedirectService";
            const string hYPERLINK_SERVICE = "HyperlinkService";
            const string wEBTAB_SERVICE = "WebtabService";
            const string wEBTAB_SESSION_NOTIFICATIONS = "WebtabSessionNotifications";
            const string wEBTAB_PROJECT_NOTIFICATIONS = "WebtabProjectNotifications";
            const string wEBTAB_SHARED_LINKS_SERVICE = "WebtabManageShareLinks";
            const string sIGNAL_R = "SignalRService";
            const string rEST_SERVICE = "RestService1";
            // A null list and a failed call both leave an empty list, so every endpoint then falls
            // back to its default.
            List<Api> result;
            try
            {
                result = await _client.GetApisAsync() ?? new List<Api>();
            }
            catch (Exception ex)
            {
                result = new List<Api>();
                PDFUtil.Report.Err(ex);
            }

            // The fallbacks are HTTPS addresses on DefaultUrl; reading DefaultUrl here fixes its
            // value if nothing has set it yet.
            var defaultWcfEndpoint = string.Format("https://{0}/RevuDataConnector/RevuDataConnector.DataService.svc", DefaultUrl);
            var defaultWAWcfEndpoint2 = string.Format("https://{0}/RevuDataConnector/RevuDataConnector.DataService.svc/winAuth", DefaultUrl);
            var defaultRedirectEndpoint = string.Format("https://{0}/join.html", DefaultUrl);
            var defaultHyperlinkEndpoint = string.Format("https://{0}/hyperlink.html", DefaultUrl);
            var defaultWebtabProjectNotificationsEndpoint = string.Format("https://{0}/Notifications.aspx", DefaultUrl);
            var defaultWebtabSharedLinksEndpoint = string.Format("https://{0}/SharedLinks.aspx", DefaultUrl);
            var defaultSignalREndpoint = string.Format("https://{0}/signalr", DefaultUrl);
            var defaultRestEndpoint = string.Format("https://{0}/api", DefaultUrl);

            var wa1 = FindHostname(result, wEB_SERVICE, defaultWcfEndpoint);
            var wa2 = FindHostname(result, wA_SERVICE, defaultWAWcfEndpoint2);
            // TCP and UDP fall back to the bare server URL rather than a full address.
            var tcp = FindHostname(result, tCP_SERVICE, DefaultUrl);
            var udp = FindHostname(result, uDP_SERVICE, DefaultUrl);
            var redirect = FindHostname(result, rEDIRECT_SERVICE, defaultRedirectEndpoint);
            var hyperlink = FindHostname(result, hYPERLINK_SERVICE, defaultHyperlinkEndpoint);
            var webtab = FindHostname(result, wEBTAB_SERVICE, defaultWebtabProjectNotificationsEndpoint);
            // The two notification endpoints fall back to whatever was chosen for the webtab
            // service, whether discovered or default.
            var webtabSession = FindHostname(result, wEBTAB_PROJECT_NOTIFICATIONS, webtab);
            var webtabProject = FindHostname(result, wEBTAB_SESSION_NOTIFICATIONS, webtab);
            var webtabShareLinks = FindHostname(result, wEBTAB_SHARED_LINKS_SERVICE, defaultWebtabSharedLinksEndpoint);
            var signalR = FindHostname(result, sIGNAL_R, defaultSignalREndpoint);
            var rest = FindHostname(result, rEST_SERVICE, defaultRestEndpoint);

            // Each key is added once, because Initialize runs only once per instance and
            // Dictionary.Add throws on a repeated key.
            _hostnames.Add(WEB_SERVICE, wa1);
            _hostnames.Add(WA_SERVICE, wa2);
            _hostnames.Add(TCP_SERVICE, tcp);
            _hostnames.Add(UDP_SERVICE, udp);
            _hostnames.Add(REDIRECT_SERVICE, redirect);
            _hostnames.Add(HYPERLINK_SERVICE, hyperlink);
            _hostnames.Add(WEBTAB_SERVICE, webtab);
            _hostnames.Add(WEBTAB_SESSION_NOTIFICATIONS, webtabSession);
            _hostnames.Add(WEBTAB_PROJECT_NOTIFICATIONS, webtabProject);
            _hostnames.Add(WEBTAB_SHARED_LINKS_SERVICE, webtabShareLinks);
            _hostnames.Add(SIGNAL_R, signalR);
            _hostnames.Add(REST_SERVICE1, rest);

            // Every resolved endpoint is logged silently, which records whether discovery or a
            // fallback supplied it.
            PDFUtil.Report.MsgSilent(string.Format("Studio:WinAuth Web service: {0}", wa2));
            PDFUtil.Report.MsgSilent(string.Format("Studio:Web service: {0}", wa1));
            PDFUtil.Report.MsgSilent(string.Format("Studio:TCP service: {0}", tcp));
            PDFUtil.Report.MsgSilent(string.Format("Studio:UDP service: {0}", udp));
            PDFUtil.Report.MsgSilent(string.Format("Studio:Redirect service: {0}", redirect));
            PDFUtil.Report.MsgSilent(string.Format("Studio:Hyperlink service: {0}", hyperlink));
            PDFUtil.Report.MsgSilent(string.Format("Studio:Webtab service: {0}", webtab));
            PDFUtil.Report.MsgSilent(string.Format("Studio:Webtab session notifications: {0}", webtabSession));
            PDFUtil.Report.MsgSilent(string.Format("Studio:Webtab project notifications: {0}", webtabProject));
            PDFUtil.Report.MsgSilent(string.Format("Studio:Webtab shared links: {0}", webtabShareLinks));
            PDFUtil.Report.MsgSilent(string.Format("Studio:SignalR service: {0}", signalR));
            PDFUtil.Report.MsgSilent(string.Format("Studio:Rest API: {0}", rest));

            // Set only after the map is complete, so waiting getters never see a partly filled
            // dictionary.
            _initialized.Set();
        }

        #endregion
        
        #region Private Fields
        /// <summary>
        /// Keys of _hostnames; they hold the same text as the discovery names inside Initialize.
        /// </summary>
        const string WEB_SERVICE = "WebService";
        const string WA_SERVICE = "WinAuthWebService";
        const string TCP_SERVICE = "TcpService";
        const string UDP_SERVICE = "UdpService";
        const string REDIRECT_SERVICE = "RedirectService";
        const string HYPERLINK_SERVICE = "HyperlinkService";
        const string WEBTAB_SERVICE = "WebtabService";
        const string WEBTAB_SESSION_NOTIFICATIONS = "WebtabSessionNotifications";
        const string WEBTAB_PROJECT_NOTIFICATIONS = "WebtabProjectNotifications";
        const string WEBTAB_SHARED_LINKS_SERVICE = "WebtabManageShareLinks";
        const string SIGNAL_R = "SignalRService";
        const string REST_SERVICE1 = "RestService1";
        string _defaultUrl;
        readonly object _defaultUrlLock = new object();
        /// <summary>
        /// Zero until the first hostname request swaps it to one.
        /// </summary>
        int _initStarted;
        readonly IDiscoveryClient _client;
        readonly Dictionary<string, string> _hostnames = new Dictionary<string, string>();
        readonly ManualResetEvent _initialized = new ManualResetEvent(false);
        #endregion
        
        /// <summary>
        /// Returns the FullUrl of the first API with exactly this name, or the default when there
        /// is no such API or its FullUrl is null or empty. For example, a TcpService entry with an
        /// empty FullUrl yields DefaultUrl.
        /// </summary>
        private static string FindHostname(IEnumerable<Api> results, string name, string def)
        {
            var apiEndpoint = results.FirstOrDefault(m => m.Name == name);
            return string.IsNullOrEmpty((apiEndpoint == null) ? null : apiEndpoint.FullUrl) ? def : apiEndpoint.FullUrl;
        }
        
        /// <summary>
        /// Uses the same wait-then-lookup pattern for the Windows-authentication endpoint.
        /// </summary>
        public string WinAuthWcfHostname
        {
            get
            {
                WaitForInitialized();
                return _hostnames[WA_SERVICE];
            }
        }
    }
}
