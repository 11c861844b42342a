// The program's starts create it (096 PreviewControl and 158 View: WinUtilitiesFactory.Create(true);
// 236 DbMigrationUtil: Create(false)) and the rest of the code reads it through
// UtilitiesFactory.Worker. It hands out the utilities it has; asking for any other throws a
// NotSupportedException naming it.
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Entitlement.MachineLicense;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Analytics;
using Mirilix.Core.Utilities.Brand;
using Mirilix.Core.Utilities.Client;
using Mirilix.Core.Utilities.Client.Discovery.Services;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Utilities.IO;

namespace Mirilix.Windows.Utilities.Dependencies
{
    public class WinUtilitiesFactory : AUtilitiesFactory
    {
        /// <summary>
        /// With pInitializeSingleton the factory already set as UtilitiesFactory.Worker is reused
        /// when it is a WinUtilitiesFactory; otherwise a new one is set there. Without it a new,
        /// unregistered factory is returned.
        /// </summary>
        public static WinUtilitiesFactory Create(bool pInitializeSingleton)
        {
            if (pInitializeSingleton)
            {
                if (UtilitiesFactory.Worker is WinUtilitiesFactory existing)
                    return existing;
                var factory = new WinUtilitiesFactory();
                UtilitiesFactory.Worker = factory;
                return factory;
            }
            return new WinUtilitiesFactory();
        }

        private readonly object _lock = new object();
        private ILogger _logger;
        private IBrandManager _brand;
        private IEnvironmentInfo _environmentInfo;
        private IHttpClientFactory _httpClientFactory;
        private IAnalytics _analytics;
        private IEntitlementService _entitlementService;
        private IEntitlementServiceFactory _entitlementServiceFactory = new Mirilix.Core.Utilities.Dependencies.EntitlementServiceFactory();
        private Mirilix.Core.Utilities.Path.IPathResolver _pathResolver;

        /// <summary>
        /// The product's per-user folder (ApplicationData\Mirilix Software\Revu\[year]), where the
        /// log files are written.
        /// </summary>
        public override string LogFolder => LocalDirectorySource.GetSpecialFolderPath(BBFolders.BBUserData);

        /// <summary>
        /// A beta build is one compiled with the BETA constant; this build defines none.
        /// </summary>
        public override bool IsBeta
        {
            get
            {
#if BETA
                return true;
#else
                return false;
#endif
            }
        }

        /// <summary>
        /// The legacy entitlement service factory until the program sets another (the main
        /// program sets EntitlementServiceFactoryJwt). Setting it drops the service made so far,
        /// so the next GetEntitlementService uses the new factory.
        /// </summary>
        public override IEntitlementServiceFactory EntitlementServiceFactory
        {
            get { return _entitlementServiceFactory; }
            set
            {
                lock (_lock)
                {
                    _entitlementServiceFactory = value;
                    _entitlementService = null;
                }
            }
        }

        /// <summary>
        /// One disk logger shared by all callers; OpenLog opens it on a file.
        /// </summary>
        public override ILogger GetLogger()
        {
            lock (_lock)
            {
                return _logger ?? (_logger = new DiskLogger());
            }
        }

        /// <summary>
        /// Opens pFilename in LogFolder with the brand's company, year and build. pAppName is the
        /// product name written in the header (the brand's when empty); unless pSkipGUIHeader, the
        /// screen resolution, DPI and number of screens are added to the header.
        /// </summary>
        public override void OpenLog(ILogger logger, string pFilename, string pAppName = "", bool pSkipGUIHeader = false)
        {
            IBrandManager brand = GetBrand();
            Tuple<string, string>[] header = null;
            if (!pSkipGUIHeader)
            {
                IEnvironmentInfo info = GetEnvironmentInfo();
                header = new[]
                {
                    Tuple.Create("Screen Resolution", info.GetScreenResolution()),
                    Tuple.Create("Screen DPI", info.GetScreenDpi().ToString()),
                    Tuple.Create("Screens", info.GetNumberScreens().ToString()),
                };
            }
            logger.Open(System.IO.Path.Combine(LogFolder, pFilename), brand.CompanyName, brand.ProductYear,
                string.IsNullOrEmpty(pAppName) ? brand.ProductName : pAppName, brand.BuildVersion, header);
        }

        public override IEnvironmentInfo GetEnvironmentInfo()
        {
            lock (_lock)
            {
                return _environmentInfo ?? (_environmentInfo = new WindowsEnvironmentInfo());
            }
        }

        /// <summary>
        /// One HttpClientFactory (one shared handler) for all callers.
        /// </summary>
        public override IHttpClientFactory GetHttpClientFactory()
        {
            lock (_lock)
            {
                return _httpClientFactory ?? (_httpClientFactory = new HttpClientFactory());
            }
        }

        private const string NoDiscoveryClients =
            "no IGlobalDiscoveryClientFactory / IDiscoveryClientFactory implementation (GlobalDiscoveryClientFactory, DiscoveryClientFactory) stands in the tree";

        public override IGlobalDiscoveryService GetGlobalDiscoveryService()
        {
            throw new NotSupportedException("GlobalDiscoveryService cannot be made: " + NoDiscoveryClients + ".");
        }

        public override IDiscoveryService GetStudioDiscoveryService()
        {
            throw new NotSupportedException("The Studio DiscoveryService cannot be made: " + NoDiscoveryClients + ".");
        }

        public override IDiscoveryService GetRegionalDiscoveryService(string countryCode)
        {
            throw new NotSupportedException("The regional DiscoveryService for '" + countryCode + "' cannot be made: " + NoDiscoveryClients + ".");
        }

        /// <summary>
        /// The program's NullAnalytics (its object for analytics that are off): the Splunk analytics
        /// (SplunkAnalyticsFactory) needs a discovery service for its upload address, and there is
        /// no discovery client (see GetStudioDiscoveryService).
        /// </summary>
        public override IAnalytics GetAnalytics()
        {
            lock (_lock)
            {
                return _analytics ?? (_analytics = new NullAnalytics());
            }
        }

        /// <summary>
        /// One BrandManager for the product version this core assembly carries.
        /// </summary>
        public override IBrandManager GetBrand()
        {
            lock (_lock)
            {
                return _brand ?? (_brand = new BrandManager(typeof(WinUtilitiesFactory).Assembly.GetName().Version.ToString()));
            }
        }

        /// <summary>
        /// The service that EntitlementServiceFactory makes, once, over the product's per-user
        /// folder, with this factory's logger, and initialized (it reads its saved seat, or takes
        /// its default model when there is none; nothing else calls Initialize). The
        /// machine licence part is the program's NullMachineLicenseEntitlements (grants nothing):
        /// the machine's hardware id that MachineLicenseEntitlements needs is computed only in the
        /// main program (100).
        /// </summary>
        public override IEntitlementService GetEntitlementService()
        {
            lock (_lock)
            {
                if (_entitlementService == null)
                {
                    IEntitlementService service = _entitlementServiceFactory.Create(
                        LocalDirectorySource.GetSpecialFolderPath(BBFolders.BBUserData), GetLogger(),
                        new NullMachineLicenseEntitlements());
                    service.Initialize();
                    _entitlementService = service;
                }
                return _entitlementService;
            }
        }

        /// <summary>
        /// New pickers on each call.
        /// </summary>
        public override ISaveOpenUtilities GetSaveOpenUtilities()
        {
            return new UI.Dialogs.SaveOpenUtilities();
        }

        /// <summary>
        /// A new factory on each call.
        /// </summary>
        public override IDirectorySourceFactory CreateDirectorySourceFactory()
        {
            return new DirectorySourceFactory();
        }

        /// <summary>
        /// A new factory on each call.
        /// </summary>
        public override IFileSourceFactory CreateFileSourceFactory()
        {
            return new FileSourceFactory();
        }

        public override Task<HttpResponseMessage> CreateWebRequestPost(Uri pUri, string pOverrideUserAgent, string pContents, string pMediType, int pOverrideTimeout = -1)
        {
            return PostAsync(pUri, pOverrideUserAgent, new StringContent(pContents, Encoding.UTF8, pMediType), pOverrideTimeout);
        }

        public override Task<HttpResponseMessage> CreateWebRequestPost(Uri pUri, string pOverrideUserAgent, Stream pContents, string pMediType, int pOverrideTimeout = -1)
        {
            var content = new StreamContent(pContents);
            content.Headers.ContentType = new MediaTypeHeaderValue(pMediType);
            return PostAsync(pUri, pOverrideUserAgent, content, pOverrideTimeout);
        }

        /// <summary>
        /// Posts through a client of GetHttpClientFactory. The user agent is set when given; the
        /// timeout (milliseconds) only when positive.
        /// </summary>
        private async Task<HttpResponseMessage> PostAsync(Uri pUri, string pOverrideUserAgent, HttpContent pContent, int pOverrideTimeout)
        {
            using (HttpClient client = GetHttpClientFactory().Create())
            {
                if (!string.IsNullOrEmpty(pOverrideUserAgent))
                    client.DefaultRequestHeaders.UserAgent.ParseAdd(pOverrideUserAgent);
                if (pOverrideTimeout > 0)
                    client.Timeout = TimeSpan.FromMilliseconds(pOverrideTimeout);
                return await client.PostAsync(pUri, pContent).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// A BBMutex for the key (236 DbMigrationUtil guards the recent-files store with it).
        /// </summary>
        public IBBMutex CreateBBMutex(string mutexKey, bool storeForCleanup = true)
        {
            return new BBMutex(mutexKey, storeForCleanup);
        }

        /// <summary>
        /// One DefaultPathResolver (long-path aware) shared by all callers (236 DbMigrationUtil).
        /// </summary>
        public Mirilix.Core.Utilities.Path.IPathResolver GetPathResolver()
        {
            lock (_lock)
            {
                return _pathResolver ?? (_pathResolver = new Mirilix.Windows.Utilities.Paths.DefaultPathResolver());
            }
        }
    }
}
