/*
 * Acts as a replaceable singleton that wires the client's services together on demand. Each
 * Resolve method builds its object on first call from other Resolve results and caches it in a
 * private field; the matching Release method nulls that field, so the next Resolve builds a fresh
 * one. Dependencies run from the studio client through the web service, cache service and hostname
 * provider down to the discovery client and the credentials provider. Building the credentials
 * provider reads an allowed-server list from the registry and updates preferences. Releases do not
 * cascade, except that releasing the hostname provider also drops the discovery client, so objects
 * already built keep their old dependencies.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Threading.Tasks;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Remote;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Studio.Client.Cache.Repositories;
using Mirilix.Studio.Client.Cache.Services;
using Mirilix.Studio.Client.Discovery;
using Mirilix.Studio.Client.Properties;
using Mirilix.Studio.Client.Services;
using Mirilix.Studio.Client.Sessions;
using Mirilix.Studio.Client.Utilities;
using Microsoft.Win32;

namespace Mirilix.Studio.Client
{
    public partial class StudioContainer : IStudioContainer, IStudioContainerInternal, IStudioContainerExternal
    {
        #region Singleton Logic

        /// <summary>
        /// Created when the type is first used. After SetInstance, every later read of Instance
        /// sees the replacement, including the one inside ResolveUserCodeProvider.
        /// </summary>
        private static IStudioContainer instance = new StudioContainer();

        public static IStudioContainer Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// There is no null check or locking, so passing null leaves Instance null for every later
        /// caller.
        /// </summary>
        public static void SetInstance(IStudioContainer value)
        {
            instance = value;
        }
       #endregion

        public Task AddChat { get; set; }
        #region Private members used for generating objects
        /// <summary>
        /// This and the fields below stay null until their Resolve method first runs and return to
        /// null on the matching Release. No lock guards the check-then-create steps.
        /// </summary>
        private IPendingChangesCacheService pendingChangesCacheService;
        private IDiscoveryClient discoveryClient;
        /// <summary>
        /// Kept as the concrete type because the same object serves both ResolveCredentialsProvider
        /// and ResolveServerProvider.
        /// </summary>
        private MultipleServerCredentialsProvider credentialsProvider;
        private IStudioWebService studioWebService;
        private IStudioClient studioClient;
        private IStudioCacheService studioCacheService;
        private IHostnameProvider hostnameProvider;
        private IUserCodeProvider userCodeProvider;
        private ISidToEmailMappingService sidToEmailMappingService;
        #endregion

        public event EventHandler<EventArgs> ClientChangedEvent;

        /// <summary>
        /// Backing delegate for OnRedlineShutdown, changed only through the compare-exchange loops
        /// in the event accessors.
        /// </summary>
        private Handler _OnRedlineShutdown;

        public IPendingChangesCacheService ResolvePendingChangesCacheService()
        {
            if (this.pendingChangesCacheService is null)
            {
                // Resolving these may in turn build the discovery client and credentials provider,
                // since the hostname provider depends on them.
                IUserCodeProvider userCodeProvider = this.ResolveUserCodeProvider();
                IHostnameProvider hostnameProvider = this.ResolveHostnameProvider();
                IRepositoryFactory<ProjectKey, PendingChangesMetadata> factory = new PendingChangesRepositoryFactory(userCodeProvider, null);
                IRepository<ProjectKey, PendingChangesMetadata> pendingChangesCache = factory.CreateRepository();
                this.pendingChangesCacheService = new PendingChangesCacheService(hostnameProvider, pendingChangesCache);
            }

            return this.pendingChangesCacheService;
        }

        public void ReleasePendingChangesCacheService()
        {
            this.pendingChangesCacheService = null;
        }

        public IDiscoveryClient ResolveDiscoveryClient()
        {
            if (this.discoveryClient is null)
            {
                // The server URL is captured once, when the client is built. A later server change
                // takes effect only after ReleaseDiscoveryClient or ReleaseHostnameProvider. This
                // call also creates the credentials provider if needed, which can read the
                // registry and show a dialog.
                var serverUrl = "https://" + this.ResolveServerProvider().URL;
                this.discoveryClient = new DiscoveryClient(serverUrl);
            }

            return this.discoveryClient;
        }

        public void ReleaseDiscoveryClient()
        {
            this.discoveryClient = null;
        }

        /// <summary>
        /// Returns the same cached object as ResolveServerProvider, so releasing through either
        /// Release method clears it for both.
        /// </summary>
        public ICredentialsProvider ResolveCredentialsProvider()
        {
            return GetCredentialsProvider();
        }

        private MultipleServerCredentialsProvider GetCredentialsProvider()
        {
            if (this.credentialsProvider is null)
            {
                this.credentialsProvider = CreateCredentialsProvider();
            }

            return this.credentialsProvider;
        }

        /// <summary>
        /// Reads a comma-separated allowed-server list from the registry and builds a whitelist
        /// provider from it. It falls back to the default provider when the key or value is
        /// missing, or when any exception escapes the block, including one from the dialog or the
        /// preference writes.
        /// </summary>
        private static MultipleServerCredentialsProvider CreateCredentialsProvider()
        {
            try
            {
                // Opened read-only; a missing key yields null rather than an exception.
                var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mirilix Software\Revu\Studio", false);
                
                if (key is null)
                    return CreateDefaultCredentialsProvider();

                object regOut;
                // The key is disposed right after the single value is read.
                using (key)
                    regOut = key.GetValue("AllowedServers");

                if (regOut is null)
                    return CreateDefaultCredentialsProvider();

                var allowedServers = regOut.ToString();

                var whiteList = new List<string>();

                // An empty value skips parsing: the list stays empty and StudioURL is cleared, but
                // a whitelist provider is still returned, not the default one.
                if (!string.IsNullOrEmpty(allowedServers))
                {
                    // Split without trimming, so spaces and empty pieces stay in each entry and go
                    // through the validity check below as they are.
                    whiteList = allowedServers.Split(',').ToList();
                    var corrupted = false;

                    // Iterates over a copy because removing from the list being enumerated would
                    // throw InvalidOperationException. Remove drops one occurrence per pass, so a
                    // repeated bad entry is removed once for each time it appears.
                    foreach (var curEntry in whiteList.ToList())
                    {
                        var isValidUri = true;

                        try
                        {
                            // The only test is whether building a Uri from the prefixed entry
                            // throws; the Uri itself is discarded.
                            var uri = new Uri("https://" + curEntry);
                        }
                        catch
                        {
                            isValidUri = false;
                            corrupted = true;
                        }

                        // Example: with three entries of which one fails to parse, two remain. A
                        // single error message is then shown, however many entries failed.
                        if (!isValidUri)
                            whiteList.Remove(curEntry);
                    }

                    // if there are corrupted server names in the registry, warn the user and remove
                    if (corrupted)
                        Studio.Client.StudioContainer.Instance.Dialogs.DoErrorMessage(Studio.Client.StudioContainer.Instance.Strings.ErrStrSomeWhitelistedServersCouldNotBeParsedTheyWillBeRemoved);

                    // assign active server here to save to preferences later
                    // only check this if the whitelist is actually the thing to check.

                    if (whiteList.Any())
                    {
                        // Matches the saved preference case-insensitively by lowering both sides;
                        // if nothing matches, the first surviving entry becomes active. The
                        // preference is then rewritten with the list's own spelling, so a saved
                        // URL differing only in case takes the casing from the registry.
                        var provider = whiteList.FirstOrDefault(a => a.ToLower() == DradeZa.APreferences.Keg.StudioURL.ToLower());

                        if (provider is null)
                            provider = whiteList.First();

                        DradeZa.APreferences.Keg.StudioURL = provider;
                    }
                    else
                    {
                        // Every entry was invalid, so no server is active.
                        DradeZa.APreferences.Keg.StudioURL = "";
                    }
                }
                else
                {
                    DradeZa.APreferences.Keg.StudioURL = "";
                }


                // Read after the updates above, so the provider starts with the adjusted active
                // URL.
                var studioServerCache = DradeZa.APreferences.Keg.StudioServerCache;
                var studioURL = DradeZa.APreferences.Keg.StudioURL;

                // The lambda writes the provider's server cache back into preferences whenever the
                // provider sets it. Password encoding and decoding are delegated to the preference
                // object.
                return new WhiteListServerCredentialsProvider(whiteList, studioServerCache, studioURL,
                                                              (string pServerCache) => DradeZa.APreferences.Keg.StudioServerCache = pServerCache,
                                                              DradeZa.APreferences.Keg.EncodePassword,
                                                              DradeZa.APreferences.Keg.DecodePassword);
            }
            catch
            {
                return CreateDefaultCredentialsProvider();
            }
        }

        /// <summary>
        /// Used when no allowed-server list applies. The provider is built purely from saved
        /// preferences, and afterwards the StudioURL preference is overwritten with the active
        /// server's URL when the comparison below finds a difference.
        /// </summary>
        private static MultipleServerCredentialsProvider CreateDefaultCredentialsProvider()
        {
            var studioServerCache = DradeZa.APreferences.Keg.StudioServerCache;
            var studioURL = DradeZa.APreferences.Keg.StudioURL;

            // no source for whitelisting
            // let's just pull whatever is in the credential provider and go.

            var retVal = new MultipleServerCredentialsProvider(studioServerCache, studioURL,
                                                          (string pServerCache) => DradeZa.APreferences.Keg.StudioServerCache = pServerCache,
                                                          DradeZa.APreferences.Keg.EncodePassword,
                                                          DradeZa.APreferences.Keg.DecodePassword);

            if (retVal.Active.ServerURL.ToLower() != DradeZa.APreferences.Keg.StudioURL)
            {
                DradeZa.APreferences.Keg.StudioURL = retVal.Active.ServerURL;
            }

            return retVal;
        }

        public void ReleaseCredentialsProvider()
        {
            credentialsProvider = null;
        }

        public IServersProvider ResolveServerProvider()
        {
            return GetCredentialsProvider();
        }

        public void ReleaseServerProvider()
        {
            credentialsProvider = null;
        }

        /// <summary>
        /// Composes the web service from three parts. A cache reader answers from the cache
        /// service, and a cache writer is the only part given the REST service. Both are combined
        /// into one object behind the same interface.
        /// </summary>
        public IStudioWebService ResolveWebServiceReference()
        {
            if (this.studioWebService is null)
            {
                // Resolving these may build the credentials provider, cache service and mapping
                // service first; each is then shared with anything else that resolves them.
                var userAgentProvider = this.ResolveUserAgentProvider();
                var credentialsProvider = this.ResolveCredentialsProvider();
                var studioCacheService = this.ResolveStudioCacheService();
                var emailService = this.ResolveEmailMappingService();
                IStudioWebService restWebService = new StudioRestService(credentialsProvider, userAgentProvider);
                IStudioWebService cacheReader = new Mirilix.Studio.Client.Cache.StudioWebServiceCacheReader(studioCacheService, credentialsProvider, emailService);
                IStudioWebService cacheWriter = new Mirilix.Studio.Client.Cache.StudioWebServiceCacheWriter(restWebService, studioCacheService, credentialsProvider, emailService);
                this.studioWebService = new Mirilix.Studio.Client.Cache.StudioWebServiceCache(cacheReader, cacheWriter);
            }

            return this.studioWebService;
        }

        public void ReleaseWebServiceReference()
        {
            this.studioWebService = null;
        }

        /// <summary>
        /// ClientChangedEvent is raised only when a new client is built, after the field is set.
        /// Handlers that call ResolveStudioClient or read IsClientLoaded therefore see the new
        /// client instead of starting another build.
        /// </summary>
        public IStudioClient ResolveStudioClient()
        {
            if (this.studioClient is null)
            {
                var credentialsProvider = this.ResolveCredentialsProvider();
                var webService = this.ResolveWebServiceReference();
                var userAgentProvider = this.ResolveUserAgentProvider();

                this.studioClient = new StudioClient(credentialsProvider, webService, userAgentProvider);
                this.OnClientChanged();//studio connected
            }

            return this.studioClient;
        }

        private void OnClientChanged()
        {
            if (this.ClientChangedEvent != null)
                this.ClientChangedEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns false and keeps the client when none is loaded or when Shutdown reports failure.
        /// The field is cleared only after a successful shutdown, and no change event is raised
        /// here.
        /// </summary>
        public bool ReleaseStudioClient()
        {
            if (this.studioClient is not null
                && this.studioClient.Shutdown()) // this call will attempt to disconnect & return true if success.
            {
                this.studioClient = null;
                return true;
            }

            return false;
        }

        /// <summary>
        /// True from a successful ResolveStudioClient until a successful ReleaseStudioClient.
        /// </summary>
        public bool IsClientLoaded
        {
            get { return !(this.studioClient is null); }
        }

        public IStudioCacheService ResolveStudioCacheService()
        {
            if (this.studioCacheService is null)
            {
                IUserCodeProvider userCodeProvider = this.ResolveUserCodeProvider();
                IHostnameProvider hostnameProvider = this.ResolveHostnameProvider();

                // Each repository factory is given the same user code provider. The account-level
                // repositories are credentials, info, configuration, project sets and session
                // nodes, five in all.
                IRepositoryFactory<AccountKey, AccountCredentialsMetadata> accountCredentialsFactory = new AccountCredentialsRepositoryFactory(userCodeProvider) as IRepositoryFactory<AccountKey, AccountCredentialsMetadata>;
                IRepository<AccountKey, AccountCredentialsMetadata> accountCredentialsCache = accountCredentialsFactory.CreateRepository();
                IRepositoryFactory<AccountKey, AccountInfoMetadata> accountInfoFactory = new AccountInfoRepositoryFactory(userCodeProvider) as IRepositoryFactory<AccountKey, AccountInfoMetadata>;
                IRepository<AccountKey, AccountInfoMetadata> accountInfoCache = accountInfoFactory.CreateRepository();
                IRepositoryFactory<AccountKey, ConfigurationMetadata> configurationFactory = new ConfigurationRepositoryFactory(userCodeProvider) as IRepositoryFactory<AccountKey, ConfigurationMetadata>;
                IRepository<AccountKey, ConfigurationMetadata> configurationCache = configurationFactory.CreateRepository();
                IRepositoryFactory<AccountKey, ProjectSetMetadata> projectSetFactory = new ProjectSetRepositoryFactory(userCodeProvider) as IRepositoryFactory<AccountKey, ProjectSetMetadata>;
                IRepository<AccountKey, ProjectSetMetadata> projectSetCache = projectSetFactory.CreateRepository();
                IRepositoryFactory<AccountKey, AccountSessionNodesMetadata> sessionNodeFactory = new AccountSessionNodesRepositoryFactory(userCodeProvider) as IRepositoryFactory<AccountKey, AccountSessionNodesMetadata>;
                IRepository<AccountKey, AccountSessionNodesMetadata> accountSessionNodesCache = sessionNodeFactory.CreateRepository();

                // All five account repositories go into one account service together with the
                // hostname provider.
                AccountCacheService accountCacheService = new AccountCacheService(hostnameProvider, accountCredentialsCache, accountInfoCache, configurationCache, projectSetCache, accountSessionNodesCache);

                IRepositoryFactory<ProjectItemKey, ProjectFolderMetadata> projectFolderFactory = new ProjectFolderRepositoryFactory(userCodeProvider) as IRepositoryFactory<ProjectItemKey, ProjectFolderMetadata>;
                IRepository<ProjectItemKey, ProjectFolderMetadata> folderCache = projectFolderFactory.CreateRepository();
                IRepositoryFactory<ProjectItemKey, ProjectFileMetadata> projectFileFactory = new ProjectFileRepositoryFactory(userCodeProvider) as IRepositoryFactory<ProjectItemKey, ProjectFileMetadata>;
                IRepository<ProjectItemKey, ProjectFileMetadata> fileCache = projectFileFactory.CreateRepository();

                // The folder and file repositories form the hierarchy service.
                ProjectHierarchyCacheService hierarchyCacheService = new ProjectHierarchyCacheService(hostnameProvider, folderCache, fileCache);
                IRepositoryFactory<ProjectKey, ProjectMetadata> projectFactory = new ProjectRepositoryFactory(userCodeProvider) as IRepositoryFactory<ProjectKey, ProjectMetadata>;
                IRepository<ProjectKey, ProjectMetadata> projectCache = projectFactory.CreateRepository();
                IRepositoryFactory<ProjectKey, ProjectMemberMetadata> projectMemberFactory = new ProjectMemberRepositoryFactory(userCodeProvider) as IRepositoryFactory<ProjectKey, ProjectMemberMetadata>;
                IRepository<ProjectKey, ProjectMemberMetadata> projectMemberCache = projectMemberFactory.CreateRepository();
                IRepositoryFactory<ProjectKey, ProjectPrivilegesMetadata> privilegeFactory = new ProjectPrivilegesRepositoryFactory(userCodeProvider) as IRepositoryFactory<ProjectKey, ProjectPrivilegesMetadata>;
                IRepository<ProjectKey, ProjectPrivilegesMetadata> privilegesCache = privilegeFactory.CreateRepository();
                IRepositoryFactory<ProjectKey, ProjectRestrictedUsersMetadata> restrictedUserFactory = new ProjectRestrictedUsersRepositoryFactory(userCodeProvider) as IRepositoryFactory<ProjectKey, ProjectRestrictedUsersMetadata>;
                IRepository<ProjectKey, ProjectRestrictedUsersMetadata> restrictedUserCache = restrictedUserFactory.CreateRepository();
                IRepositoryFactory<ProjectKey, ProjectSessionsMetadata> projectSessionFactory = new ProjectSessionRepositoryFactory(userCodeProvider) as IRepositoryFactory<ProjectKey, ProjectSessionsMetadata>;
                IRepository<ProjectKey, ProjectSessionsMetadata> projectSessionCache = projectSessionFactory.CreateRepository();
                // The five project-level repositories (projects, members, privileges, restricted
                // users and sessions) form the info service. That service and the hierarchy
                // service make up the project service.
                ProjectInfoCacheService infoCacheService = new ProjectInfoCacheService(hostnameProvider, projectCache, projectMemberCache, privilegesCache, restrictedUserCache, projectSessionCache);
                ProjectCacheService projectCacheService = new ProjectCacheService(hierarchyCacheService, infoCacheService);
                // The account and project services together form the single cache service that the
                // web service layers use.
                this.studioCacheService = new StudioCacheService(accountCacheService, projectCacheService);
            }

            return this.studioCacheService;
        }

        public void ReleaseStudioCacheService()
        {
            this.studioCacheService = null;
        }

        public IHostnameProvider ResolveHostnameProvider()
        {
            if (this.hostnameProvider is null)
            {
                // Building the discovery client here can also create the credentials provider,
                // because the discovery URL comes from the active server.
                IDiscoveryClient discoveryClient = this.ResolveDiscoveryClient();
                this.hostnameProvider = new DiscoveryHostnameProvider(discoveryClient);
            }

            return this.hostnameProvider;
        }

        public void ReleaseHostnameProvider()
        {
            // The discovery client is dropped too, so the next ResolveHostnameProvider rebuilds
            // both against the server that is active at that time.
            this.ReleaseDiscoveryClient();
            this.hostnameProvider = null;
        }

        public IUserCodeProvider ResolveUserCodeProvider()
        {
            if (this.userCodeProvider is null)
            {
                // Reads Reader from the current singleton rather than from this object, so a
                // container other than Instance still uses the singleton's Reader. The cache agent
                // is a fixed string, and the REST agent comes from the user agent provider.
                IPathProvider userCodePathProvider = new DefaultUserCodeProviderPath();
                IUserAgentProvider userAgentProvider = this.ResolveUserAgentProvider();
                string cacheAgent = "Mirilix-Studio-Cache/3.0";
                string restAgent = userAgentProvider.GetUserAgent();
                this.userCodeProvider = new DefaultUserCodeProviderService(StudioContainer.Instance.Reader, userCodePathProvider, new Mirilix.Studio.Client.UserAgents.UserAgentFactory(cacheAgent, restAgent));
            }

            return this.userCodeProvider;
        }

        /// <summary>
        /// Replaces the cached provider directly. Services already built with the previous one keep
        /// it until they are released and resolved again.
        /// </summary>
        public void SetUserCodeProvider(IUserCodeProvider provider)
        {
            this.userCodeProvider = provider;
        }

        public void ReleaseUserCodeProvider()
        {
            this.userCodeProvider = null;
        }

        public ISidToEmailMappingService ResolveEmailMappingService()
        {
            if (this.sidToEmailMappingService is null)
            {
                // This factory takes no user code provider, unlike the cache repositories above.
                IRepository<EmailKey, EmailMetadata> repository = new EmailRepositoryFactory().CreateRepository();
                this.sidToEmailMappingService = new Mirilix.Studio.Client.Utilities.DefaultSidToEmailMappingService(repository);
            }

            return this.sidToEmailMappingService;
        }

        public void ReleaseMappingService()
        {
            this.sidToEmailMappingService = null;
        }

        /// <summary>
        /// Each accessor reads the current delegate, builds the combined or reduced delegate, and
        /// swaps it in only if the field still holds what was read. If another thread changed the
        /// field in between, the loop retries with the newer value, so no concurrent subscription
        /// is lost.
        /// </summary>
        public virtual event Handler OnRedlineShutdown
        {
            add
            {
                Handler handler = _OnRedlineShutdown;
                Handler handler2;
                do
                {
                    handler2 = handler;

                    Handler value2 = (Handler)Delegate.Combine(handler2, value);
                    // CompareExchange returns the value the field held before the call. It equals
                    // handler2 only when the swap succeeded, which ends the loop.
                    handler = System.Threading.Interlocked.CompareExchange(ref _OnRedlineShutdown, value2, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                Handler handler = _OnRedlineShutdown;
                Handler handler2;
                do
                {
                    handler2 = handler;

                    Handler value2 = (Handler)Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _OnRedlineShutdown, value2, handler2);
                }
                while (handler != handler2);
            }

        }

        public bool ResourceProgressEnabled { get; set; }
    }
}
