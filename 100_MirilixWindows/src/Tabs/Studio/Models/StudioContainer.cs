using DradeZa;
using Mirilix.Framework.DMS;
using Mirilix.Utilities;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using System;
using System.Threading.Tasks;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    /// <summary>
    /// A singleton to represent the connection to everything in Studio
    /// </summary>
    public sealed class StudioContainer : IStudioContainer
    {
        // Backing instance
        private static readonly Lazy<StudioContainer> BackingInstance = new Lazy<StudioContainer>(() => new StudioContainer());

        /// <summary>
        /// Each field below stays null until its Resolve method builds it, and goes back to null
        /// when its Release method runs, so the next Resolve rebuilds it. None of these checks is
        /// guarded by a lock, so calls from two threads at once could build two instances.
        /// </summary>
        private IStudioWebService mStudioWebService;
        private IStudioClient mStudioClient;
        private Mirilix.Studio.Client.Cache.IStudioCacheService mStudioCacheService;
        private Mirilix.Studio.Client.Cache.IPendingChangesCacheService mPendingChangesCacheService;
        private ADMSConfig mADMSItem;
        private Mirilix.Studio.Client.Cache.IHostnameProvider mHostnameProvider;
        private Mirilix.Studio.Client.Cache.IUserCodeProvider mUserCodeProvider;
        private Mirilix.Studio.Client.ICredentialsProvider mCredentialsProvider;
        private IUserAgentProvider mUserAgentProvider;

        /// <summary>
        /// The instance in the singleton
        /// </summary>
        public static StudioContainer Instance => BackingInstance.Value;

        /// <summary>
        /// Fired when it's safe for anyone grabbing the StudioClient instance to requery for it
        /// </summary>
        public event Action ClientChangedEvent;

        /// <summary>
        /// Fired by window when a document goes through a long operation and the status bar is being drawn by DocumentProgress
        /// </summary>
        public event EventHandler DocumentProgressEvent;

        /// <summary>
        /// Raises DocumentProgressEvent with null sender and null args. Handlers must not rely on
        /// either one.
        /// </summary>
        public void DoDocumentProgressEvent()
        {
            // Without this check, raising the event with no subscribers would throw a
            // NullReferenceException.
            if (DocumentProgressEvent != null)
                DocumentProgressEvent(null, null);
        }
        /// <summary>
        /// The server requested the client to refresh the session attendees
        /// </summary>
        public Task RefreshSessionAttendees;

        /// <summary>
        /// The server requested the client to refresh the session history
        /// </summary>
        public Task RefreshSessionHistory;

        /// <summary>
        /// The server requested the client to refresh the session chat and pawns
        /// </summary>
        public Task AddChat;

        public bool ResourceProgressEnabled;

        /// <summary>
        /// Determines if the Studio client was loaded when exiting the application
        /// </summary>
        public bool IsClientLoaded => mStudioClient != null;

        /// <summary>
        /// Constructor for the singleton
        /// </summary>
        private StudioContainer()
        {
        }

        /// <summary>
        /// Resolve the web service reference
        /// </summary>
        public IStudioWebService ResolveWebServiceReference()
        {
            // The web service captures whatever credentials and user agent providers exist when it
            // is built. After ReleaseCredentialsProvider, it keeps the old provider until
            // ReleaseWebServiceReference is also called.
            if (mStudioWebService == null)
            {
                var credentialsProvider = ResolveCredentialsProvider();
                var userAgentProvider = ResolveUserAgentProvider();

                mStudioWebService = new StudioWebService(credentialsProvider, userAgentProvider);
            }
            return mStudioWebService;
        }

        /// <summary>
        /// Release the web service reference.
        /// </summary>
        public void ReleaseWebServiceReference()
        {
            // Only drops the cached reference. The StudioClient built from it still holds and uses
            // the old one.
            mStudioWebService = null;
        }

        /// <summary>
        /// Resolve the Studio client
        /// </summary>
        public IStudioClient ResolveStudioClient()
        {
            // Building the client also resolves the web service, so the two share one instance
            // until either is released.
            if (mStudioClient == null)
            {
                var credentialsProvider = ResolveCredentialsProvider();
                var webService = ResolveWebServiceReference();
                var userAgentProvider = ResolveUserAgentProvider();

                mStudioClient = new StudioClient(credentialsProvider, webService, userAgentProvider);
                // ClientChangedEvent fires only when a new client is created, never on a plain
                // lookup. It fires after the field is set, so handlers that call
                // ResolveStudioClient get the new instance.
                if (ClientChangedEvent != null)
                    ClientChangedEvent();
            }
            return mStudioClient;
        }

        /// <summary>
        /// Release the Studio client
        /// </summary>
        public void ReleaseStudioClient()
        {
            // Shutdown runs before the reference is dropped, so the old client stops its work.
            // ClientChangedEvent is not raised here.
            if (mStudioClient != null)
                mStudioClient.Shutdown();
            mStudioClient = null;
        }

        /// <summary>
        /// Resolve the Studio cache service
        /// </summary>
        public Mirilix.Studio.Client.Cache.IStudioCacheService ResolveStudioCacheService()
        {
            // All repositories are keyed by the same user code provider, and all services share
            // one hostname provider. Releasing either provider does not rebuild this cache service
            // until it is released as well.
            if (mStudioCacheService == null)
            {
                var userCodeProvider = ResolveUserCodeProvider();
                var hostnameProvider = ResolveHostnameProvider();

                // These five repositories feed the account cache half of the service.
                var accountCredentialsRepository = new Mirilix.Studio.Client.Cache.Repositories.AccountCredentialsRepositoryFactory(userCodeProvider).CreateRepository();
                var accountInfoRepository = new Mirilix.Studio.Client.Cache.Repositories.AccountInfoRepositoryFactory(userCodeProvider).CreateRepository();
                var configurationRepository = new Mirilix.Studio.Client.Cache.Repositories.ConfigurationRepositoryFactory(userCodeProvider).CreateRepository();
                var projectSetRepository = new Mirilix.Studio.Client.Cache.Repositories.ProjectSetRepositoryFactory(userCodeProvider).CreateRepository();
                var accountSessionNodesRepository = new Mirilix.Studio.Client.Cache.Repositories.AccountSessionNodesRepositoryFactory(userCodeProvider).CreateRepository();
                var accountCacheService = new Mirilix.Studio.Client.Cache.Services.AccountCacheService(hostnameProvider, accountCredentialsRepository, accountInfoRepository, configurationRepository, projectSetRepository, accountSessionNodesRepository);

                // Folder and file repositories together make up the project hierarchy cache.
                var projectFolderRepository = new Mirilix.Studio.Client.Cache.Repositories.ProjectFolderRepositoryFactory(userCodeProvider).CreateRepository();
                var projectFileRepository = new Mirilix.Studio.Client.Cache.Repositories.ProjectFileRepositoryFactory(userCodeProvider).CreateRepository();
                var projectHierarchyCacheService = new Mirilix.Studio.Client.Cache.Services.ProjectHierarchyCacheService(hostnameProvider, projectFolderRepository, projectFileRepository);

                // These five repositories make up the project info cache. It is combined with the
                // hierarchy cache into the project cache.
                var projectRepository = new Mirilix.Studio.Client.Cache.Repositories.ProjectRepositoryFactory(userCodeProvider).CreateRepository();
                var projectMemberRepository = new Mirilix.Studio.Client.Cache.Repositories.ProjectMemberRepositoryFactory(userCodeProvider).CreateRepository();
                var projectPrivilegesRepository = new Mirilix.Studio.Client.Cache.Repositories.ProjectPrivilegesRepositoryFactory(userCodeProvider).CreateRepository();
                var projectRestrictedUsersRepository = new Mirilix.Studio.Client.Cache.Repositories.ProjectRestrictedUsersRepositoryFactory(userCodeProvider).CreateRepository();
                var projectSessionRepository = new Mirilix.Studio.Client.Cache.Repositories.ProjectSessionRepositoryFactory(userCodeProvider).CreateRepository();
                var projectInfoCacheService = new Mirilix.Studio.Client.Cache.Services.ProjectInfoCacheService(hostnameProvider, projectRepository, projectMemberRepository, projectPrivilegesRepository, projectRestrictedUsersRepository, projectSessionRepository);

                var projectCacheService = new Mirilix.Studio.Client.Cache.Services.ProjectCacheService(projectHierarchyCacheService, projectInfoCacheService);

                mStudioCacheService = new Mirilix.Studio.Client.Cache.Services.StudioCacheService(accountCacheService, projectCacheService);
            }
            return mStudioCacheService;
        }

        /// <summary>
        /// Release the Studio cache service
        /// </summary>
        public void ReleaseStudioCacheService()
        {
            mStudioCacheService = null;
        }

        /// <summary>
        /// Resolve the ADMS item
        /// </summary>
        public ADMSConfig ResolveADMSItem()
        {
            // The ADMS item is built from the email and password held at this moment. A later
            // change of credentials needs ReleaseADMSItem before this method is called again.
            if (mADMSItem == null)
            {
                var credentialsProvider = ResolveCredentialsProvider();

                // The client is created here, ahead of the proxy, even though its result is not
                // used directly.
                ResolveStudioClient();

                DMSManager dmsManager = DMSManager.Get();
                dmsManager.RegisterFactory(new DMSStudioProjectFactory(dmsManager));
                mADMSItem = dmsManager.CreateNewDMSConfig(DMSStudioProject.REG_STUDIOPROJECT);
                mADMSItem.LoginName = credentialsProvider.UserName;
                mADMSItem.Password = credentialsProvider.Password;
                // Initialize binds the one DMSStudioProject to this entry.
                mADMSItem.Initialize();
                // Each new item is added to the shared ADMSConfigs list. ReleaseADMSItem removes
                // it by type, so every project entry is removed, not just this one.
                dmsManager.ADMSConfigs.Add(mADMSItem);
            }
            return mADMSItem;
        }

        /// <summary>
        /// Release the ADMS item
        /// </summary>
        public void ReleaseADMSItem()
        {
            // Uninitialize runs only when an entry was made. The list cleanup and field reset
            // below happen either way.
            if (mADMSItem != null)
            {
                DMSStudioProject.Instance.Uninitialize();
            }
            DMSManager.Get().ADMSConfigs.RemoveAll(item => item is DMSStudioProjectConfig);
            mADMSItem = null;
        }

        /// <summary>
        /// Resolve the pending changes cache service
        /// </summary>
        public Mirilix.Studio.Client.Cache.IPendingChangesCacheService ResolvePendingChangesCacheService()
        {
            if (mPendingChangesCacheService == null)
            {
                var userCodeProvider = ResolveUserCodeProvider();
                var hostnameProvider = ResolveHostnameProvider();

                var pendingChangesRepository = new Mirilix.Studio.Client.Cache.Repositories.PendingChangesRepositoryFactory(userCodeProvider).CreateRepository();
                mPendingChangesCacheService = new Mirilix.Studio.Client.Cache.Services.PendingChangesCacheService(hostnameProvider, pendingChangesRepository);
            }
            return mPendingChangesCacheService;
        }

        /// <summary>
        /// Release the pending changes cache service
        /// </summary>
        public void ReleasePendingChangesCacheService()
        {
            mPendingChangesCacheService = null;
        }

        /// <summary>
        /// Resolve the hostname provider
        /// </summary>
        public Mirilix.Studio.Client.Cache.IHostnameProvider ResolveHostnameProvider()
        {
            if (mHostnameProvider == null)
            {
                mHostnameProvider = new DefaultHostnameProvider();
            }
            return mHostnameProvider;
        }

        /// <summary>
        /// Release the hostname provider
        /// </summary>
        public void ReleaseHostnameProvider()
        {
            mHostnameProvider = null;
        }

        /// <summary>
        /// Resolve the user code provider
        /// </summary>
        public Mirilix.Studio.Client.Cache.IUserCodeProvider ResolveUserCodeProvider()
        {
            if (mUserCodeProvider == null)
            {
                var pathProvider = new Mirilix.Studio.Client.Cache.Services.DefaultUserCodeProviderPath();
                // The user code comes from Revu.Application.Reader as it stands on first resolve.
                mUserCodeProvider = new Mirilix.Studio.Client.Cache.Services.DefaultUserCodeProviderService(Revu.Application.Reader, pathProvider);
            }
            return mUserCodeProvider;
        }

        /// <summary>
        /// Release the user code provider
        /// </summary>
        public void ReleaseUserCodeProvider()
        {
            mUserCodeProvider = null;
        }

        /// <summary>
        /// Resolve the credentials provider
        /// </summary>
        public Mirilix.Studio.Client.ICredentialsProvider ResolveCredentialsProvider()
        {
            if (mCredentialsProvider == null)
            {
                // The email and password are read from preferences once. Later preference changes
                // are ignored until ReleaseCredentialsProvider.
                mCredentialsProvider = new Mirilix.Studio.Client.DefaultCredentialsProvider(APreferences.Keg.SessionUserEmail, APreferences.Keg.SessionUserPassword);
            }
            return mCredentialsProvider;
        }

        /// <summary>
        /// Release the credentials provider
        /// </summary>
        public void ReleaseCredentialsProvider()
        {
            mCredentialsProvider = null;
        }

        /// <summary>
        /// Resolve the user agent provider
        /// </summary>
        public IUserAgentProvider ResolveUserAgentProvider()
        {
            if (mUserAgentProvider == null)
            {
                mUserAgentProvider = new DefaultUserAgentProvider();
            }
            return mUserAgentProvider;
        }

        /// <summary>
        /// Release the user agent provider
        /// </summary>
        public void ReleaseUserAgentProvider()
        {
            mUserAgentProvider = null;
        }
    }
}
