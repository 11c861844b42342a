using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DradeZa;
using DradeZa.Util;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.Discovery;
using StudioContainer = Mirilix.Studio.Client.StudioContainer;

namespace Mirilix.Windows.Tabs.Studio
{
	// Token: 0x02000174 RID: 372
	public class DiscoveryHostnameProvider : IHostnameProvider
	{
        private readonly IDiscoveryClient _discoveryClient;
        /// <summary>
        /// Filled once by InitAsync and only read after _hostnamesLoaded is set, so readers never
        /// see a partly built map.
        /// </summary>
        private readonly Dictionary<string, string> _hostnames = new Dictionary<string, string>();
        private readonly ManualResetEvent _hostnamesLoaded = new ManualResetEvent(false);
        private string _defaultUrl;
        private readonly object _defaultUrlLock = new object();
        private int _initStarted;
		// Token: 0x17000CB0 RID: 3248
		// (get) Token: 0x06002F2B RID: 12075 RVA: 0x001BCB3D File Offset: 0x001BAD3D
		public string DefaultUrl
		{
			// Reading falls back to the StudioURL preference and caches it, after which the setter
			// will throw.
			get { lock (this._defaultUrlLock) { return _defaultUrl ?? (_defaultUrl = APreferences.Keg.StudioURL); } }
			// The setter is write-once: null throws ArgumentNullException, and a second assignment
			// throws InvalidOperationException.
			set
			{
				if (value == null)
					throw new ArgumentNullException();
				lock (this._defaultUrlLock)
				{
					if (_defaultUrl != null)
						throw new InvalidOperationException();
					_defaultUrl = value;
				}
			}
		}
		// Token: 0x06002F2E RID: 12078 RVA: 0x001BCBF0 File Offset: 0x001BADF0
        public DiscoveryHostnameProvider(Mirilix.Studio.Client.Discovery.IDiscoveryClient client)
        {
            this._discoveryClient = client;
        }

        private void WaitForHostnames()
        {
            // Discovery starts in the background on the first hostname request; every hostname
            // getter waits here until it has finished.
            if (Interlocked.Exchange(ref this._initStarted, 1) == 0)
                Task.Factory.StartNew(new Action(this.InitAsync));
            this._hostnamesLoaded.WaitOne();
        }

        // Token: 0x06002F2F RID: 12079 RVA: 0x001BCFF4 File Offset: 0x001BB1F4
        private async void InitAsync()
        {
            // Starts as an empty list, so when discovery fails every entry below falls back to its
            // default.
            List<Api> apis = new List<Api>();
            try
            {
                apis = await this._discoveryClient.GetApisAsync() ?? new List<Api>();
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            string defaultWebService = string.Format("https://{0}/RevuDataConnector/RevuDataConnector.DataService.svc", this.DefaultUrl);
            string defaultWinAuthWebService = string.Format("https://{0}/RevuDataConnector/RevuDataConnector.DataService.svc/winAuth", this.DefaultUrl);
            string defaultRedirect = string.Format("https://{0}/join.html", this.DefaultUrl);
            string defaultHyperlink = string.Format("https://{0}/hyperlink.html", this.DefaultUrl);
            string defaultWebtab = string.Format("https://{0}/Notifications.aspx", this.DefaultUrl);
            string defaultSignalR = string.Format("https://{0}/signalr", this.DefaultUrl);
            string defaultWebtabSharedLinks = string.Format("https://{0}/SharedLinks.aspx", this.DefaultUrl);
            string defaultRest = string.Format("https://{0}/api", this.DefaultUrl);

            string webService = GetApiUrl(apis, "WebService", defaultWebService);
            string winAuthWebService = GetApiUrl(apis, "WinAuthWebService", defaultWinAuthWebService);
            // The TCP and UDP fallbacks are the bare server name, not a URL.
            string tcpService = GetApiUrl(apis, "TcpService", this.DefaultUrl);
            string udpService = GetApiUrl(apis, "UdpService", this.DefaultUrl);
            string redirectService = GetApiUrl(apis, "RedirectService", defaultRedirect);
            string hyperlinkService = GetApiUrl(apis, "HyperlinkService", defaultHyperlink);
            string webtabService = GetApiUrl(apis, "WebtabService", defaultWebtab);
            // Both notification entries fall back to the Webtab service address, which may itself
            // be the discovered one.
            string projectNotifications = GetApiUrl(apis, "WebtabProjectNotifications", webtabService);
            string sessionNotifications = GetApiUrl(apis, "WebtabSessionNotifications", webtabService);
            string signalRService = GetApiUrl(apis, "SignalRService", defaultSignalR);
            string webtabSharedLinks = GetApiUrl(apis, "WebtabManageShareLinks", defaultWebtabSharedLinks);
            string restService = GetApiUrl(apis, "RestService1", defaultRest);

            // Add throws on a duplicate key, so InitAsync must run only once for each instance.
            this._hostnames.Add("WebService", webService);
            this._hostnames.Add("WinAuthWebService", winAuthWebService);
            this._hostnames.Add("TcpService", tcpService);
            this._hostnames.Add("UdpService", udpService);
            this._hostnames.Add("RedirectService", redirectService);
            this._hostnames.Add("HyperlinkService", hyperlinkService);
            this._hostnames.Add("WebtabService", webtabService);
            this._hostnames.Add("WebtabSessionNotifications", projectNotifications);
            this._hostnames.Add("WebtabProjectNotifications", sessionNotifications);
            this._hostnames.Add("SignalRService", signalRService);
            this._hostnames.Add("WebtabManageShareLinks", webtabSharedLinks);
            this._hostnames.Add("RestService1", restService);

            PDFUtil.Report.MsgSilent(string.Format("Studio:WinAuth Web service: {0}", winAuthWebService));
            PDFUtil.Report.MsgSilent(string.Format("Studio:Web service: {0}", webService));
            PDFUtil.Report.MsgSilent(string.Format("Studio:TCP service: {0}", tcpService));
            PDFUtil.Report.MsgSilent(string.Format("Studio:UDP service: {0}", udpService));
            PDFUtil.Report.MsgSilent(string.Format("Studio:Redirect service: {0}", redirectService));
            PDFUtil.Report.MsgSilent(string.Format("Studio:Hyperlink service: {0}", hyperlinkService));
            PDFUtil.Report.MsgSilent(string.Format("Studio:Webtab service: {0}", webtabService));
            PDFUtil.Report.MsgSilent(string.Format("Studio:Webtab session notifications: {0}", projectNotifications));
            PDFUtil.Report.MsgSilent(string.Format("Studio:Webtab project notifications: {0}", sessionNotifications));
            PDFUtil.Report.MsgSilent(string.Format("Studio:SignalR service: {0}", signalRService));
            PDFUtil.Report.MsgSilent(string.Format("Studio:Webtab shared links: {0}", webtabSharedLinks));
            PDFUtil.Report.MsgSilent(string.Format("Studio:Rest API: {0}", restService));

            // Set last, so that waiters only wake after every key has been added.
            this._hostnamesLoaded.Set();
        }

        // Token: 0x06002F30 RID: 12080 RVA: 0x001BD02C File Offset: 0x001BB22C
        private static string GetApiUrl(IEnumerable<Api> apis, string apiName, string fallback)
        {
            string apiName1 = apiName;
            // Only the first API with an exactly matching, case-sensitive name is used.
            Api api = apis.FirstOrDefault<Api>((Func<Api, bool>)(e => e.Name == apiName1));
            // A discovered API with an empty URL counts as missing and the fallback is used.
            if (api != null && !string.IsNullOrEmpty(api.FullUrl))
                return api.FullUrl;
            return fallback;
        }

        // Token: 0x17000CB1 RID: 3249
        // (get) Token: 0x06002F32 RID: 12082 RVA: 0x001BD0B2 File Offset: 0x001BB2B2
        public string TcpHostname
        {
            get
            {
                // With no timeout, this blocks until discovery has finished, even when discovery
                // failed.
                this.WaitForHostnames();
                return this._hostnames["TcpService"];
            }
        }

        // Token: 0x17000CB2 RID: 3250
        // (get) Token: 0x06002F34 RID: 12084 RVA: 0x001BD0E9 File Offset: 0x001BB2E9
        public string WinAuthWcfHostname
        {
			get
			{
				this.WaitForHostnames();
				return this._hostnames["WinAuthWebService"];
			}
		}
        // Token: 0x17000CB3 RID: 3251
        // (get) Token: 0x06002F34 RID: 12084 RVA: 0x001BD0E9 File Offset: 0x001BB2E9
        public string WcfHostname
        {
            get
            {
                this.WaitForHostnames();
                return this._hostnames["WebService"];
            }
        }

        // Token: 0x17000CB4 RID: 3252
        // (get) Token: 0x06002F36 RID: 12086 RVA: 0x001BD120 File Offset: 0x001BB320
        public string UdpHostname
        {
            get
            {
                this.WaitForHostnames();
                return this._hostnames["UdpService"];
            }
        }

        // Token: 0x17000CB5 RID: 3253
        // (get) Token: 0x06002F38 RID: 12088 RVA: 0x001BD157 File Offset: 0x001BB357
        public string RedirectHostname
        {
            get
            {
                this.WaitForHostnames();
                return this._hostnames["RedirectService"];
            }
        }

        // Token: 0x17000CB6 RID: 3254
        // (get) Token: 0x06002F3A RID: 12090 RVA: 0x001BD18E File Offset: 0x001BB38E
        public string HyperlinkHostname
        {
            get
            {
                this.WaitForHostnames();
                return this._hostnames["HyperlinkService"];
            }
        }

        // Token: 0x17000CB7 RID: 3255
        // (get) Token: 0x06002F3C RID: 12092 RVA: 0x001BD1C5 File Offset: 0x001BB3C5
        public string WebtabHostname
        {
            get
            {
                this.WaitForHostnames();
                return this._hostnames["WebtabService"];
            }
        }

        // Token: 0x17000CB8 RID: 3256
        // (get) Token: 0x06002F3E RID: 12094 RVA: 0x001BD1E8 File Offset: 0x001BB3E8
        public Uri DisplayUri
        {
            get
            {
                // Builds a "studio" scheme URI for display only; it needs no discovery and does
                // not wait.
                return new UriBuilder()
                {
                    Scheme = "studio",
                    Host = this.DisplayHostname
                }.Uri;
            }
        }

        // Token: 0x17000CBB RID: 3259
        // (get) Token: 0x06002F43 RID: 12099 RVA: 0x001BD20C File Offset: 0x001BB40C
        public string DisplayHostname
        {
            get
            {
                return StudioContainer.Instance.ResolveServerProvider().URL;
            }
        }

        // Token: 0x17000CB9 RID: 3257
        // (get) Token: 0x06002F40 RID: 12096 RVA: 0x001BD1FF File Offset: 0x001BB3FF
        public string WebtabSessionNotificationsHostname
        {
            get
            {
                this.WaitForHostnames();
                return this._hostnames["WebtabProjectNotifications"];
            }
        }

        // Token: 0x17000CBA RID: 3258
        // (get) Token: 0x06002F42 RID: 12098 RVA: 0x001BD236 File Offset: 0x001BB436
        public string WebtabProjectNotificationsHostname
        {
            get
            {
                this.WaitForHostnames();
                return this._hostnames["WebtabSessionNotifications"];
            }
        }

        // Token: 0x17000CBC RID: 3260
        // (get) Token: 0x06002F46 RID: 12102 RVA: 0x001BD24A File Offset: 0x001BB44A
        public string SignalRHostname
        {
            get
            {
                this.WaitForHostnames();
                return this._hostnames["SignalRService"];
            }
        }

        public string WebtabSharedLinksHostname
        {
            get
            {
                this.WaitForHostnames();
                return this._hostnames["WebtabManageShareLinks"];
            }
        }

        /// <summary>
        /// Base address of the server's REST calls; without a discovered one it is the default
        /// URL's /api.
        /// </summary>
        public string RestHostname
        {
            get
            {
                this.WaitForHostnames();
                return this._hostnames["RestService1"];
            }
        }
    }
}
