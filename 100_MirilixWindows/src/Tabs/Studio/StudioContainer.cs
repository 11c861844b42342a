/*
 * Keeps one process-wide container that lazily builds each Studio service on its first Resolve
 * call, wiring it from the other services it depends on. Each Resolve method caches the built
 * object in a private field. Each Release method clears that field so the next Resolve builds a
 * new object, but objects already handed out or captured by other services keep their old
 * references. Credentials are seeded from application preferences and written back to them.
 * Building a new client raises ClientChangedEvent.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;
using Mirilix.Framework.DMS;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Studio.Client.Cache.Repositories;
using Mirilix.Studio.Client.Cache.Services;
using Mirilix.Studio.Client.Discovery;
using Mirilix.Studio.Client.Utilities;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.Tabs.Studio.Sessions;

namespace Mirilix.Windows.Tabs.Studio
{
	using IStudioWebService = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IStudioWebService;
	using IStudioClient = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IStudioClient;
	using IUserAgentProvider = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IUserAgentProvider;
	using StudioWebService = Mirilix.Windows.Tabs.Studio.Models.StudioWebService;
	using StudioClient = Mirilix.Windows.Tabs.Studio.Models.StudioClient;
	using DefaultUserAgentProvider = Mirilix.Windows.Tabs.Studio.Models.DefaultUserAgentProvider;
	using PDF = DradeZa;

	public sealed class StudioContainer : IStudioContainer
	{
		#region Singleton

		/// <summary>
		/// Lazy&lt;T&gt; in its default mode creates the single instance thread-safely on the first
		/// read of Instance.
		/// </summary>
		private static readonly Lazy<StudioContainer> lazy = new Lazy<StudioContainer>(() => new StudioContainer());

		public static StudioContainer Instance
		{
			get { return lazy.Value; }
		}

		#endregion

		#region Fields

		public event EventHandler<EventArgs> ClientChangedEvent;
		public event EventHandler DocumentProgressEvent;
		public Task RefreshSessionAttendees;
		public Task RefreshSessionHistory;
		public Task AddChat;
		public bool ResourceProgressEnabled;

		#endregion

		#region Constructor

		private StudioContainer()
		{ }

		#endregion

		#region IStudioContainer Implementation

		/// <summary>
		/// Raises DocumentProgressEvent with a null sender and null arguments, so handlers cannot
		/// rely on either.
		/// </summary>
		public void DoDocumentProgressEvent()
		{
			if (DocumentProgressEvent != null)
			{
				DocumentProgressEvent(null, null);
			}
		}

		/// <summary>
		/// True once ResolveStudioClient has built a client, until ReleaseStudioClient succeeds.
		/// </summary>
		public bool IsClientLoaded
		{
			get { return _studioClient != null; }
		}

		/// <summary>
		/// Built on the first call from the credentials and user agent providers; later calls
		/// return the same object until ReleaseWebServiceReference runs.
		/// </summary>
		public IStudioWebService ResolveWebServiceReference()
		{
			if (_studioWebService == null)
			{
				var credentialsProvider = ResolveCredentialsProvider();
				var userAgentProvider = ResolveUserAgentProvider();

				_studioWebService = new StudioWebService(credentialsProvider, userAgentProvider);
			}

			return _studioWebService;
		}

		/// <summary>
		/// Only drops the cached reference; a client that is already built keeps the web service it
		/// was given.
		/// </summary>
		public void ReleaseWebServiceReference()
		{
			_studioWebService = null;
		}

		/// <summary>
		/// Resolving the client also resolves and caches the credentials provider, web service and
		/// user agent provider, so all of these share instances. ClientChangedEvent fires only when
		/// a new client is built, not when the cached one is returned.
		/// </summary>
		public IStudioClient ResolveStudioClient()
		{
			if (_studioClient == null)
			{
				var credentialsProvider = ResolveCredentialsProvider();
				var studioWebService = ResolveWebServiceReference();
				var userAgentProvider = ResolveUserAgentProvider();

				_studioClient = new StudioClient(credentialsProvider, studioWebService, userAgentProvider);

				OnClientChanged(EventArgs.Empty);
			}

			return _studioClient;
		}

		private void OnClientChanged(EventArgs e)
		{
			if (ClientChangedEvent != null)
			{
				ClientChangedEvent(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The cached client is cleared only when its Shutdown returns true. A false result leaves
		/// it in place and returns false, and so does having no client.
		/// </summary>
		public bool ReleaseStudioClient()
		{
			if (_studioClient != null && _studioClient.Shutdown())
			{
				_studioClient = null;
				return true;
			}
			return false;
		}

		public IDiscoveryClient ResolveDiscoveryClient()
		{
			if (_discoveryClient == null)
			{
				var baseRestUri = "https://" + PDF.APreferences.Keg.StudioURL;
				_discoveryClient = new DiscoveryClient(baseRestUri);
			}
			return _discoveryClient;
		}

		public void ReleaseDiscoveryClient()
		{
			_discoveryClient = null;
		}

		/// <summary>
		/// Builds the combined cache in three groups: account data, the project hierarchy of
		/// folders and files, and project info covering members, privileges, restricted users and
		/// sessions. Each repository comes from a factory given the same user code provider, and
		/// all three groups share one hostname provider.
		/// </summary>
		public IStudioCacheService ResolveStudioCacheService()
		{
			if (_cacheService == null)
			{
				var userCodeProvider = ResolveUserCodeProvider();
				var hostnameProvider = ResolveHostnameProvider();

				var accountCredentialsRepository = new AccountCredentialsRepositoryFactory(userCodeProvider).CreateRepository();
				var accountInfoRepository = new AccountInfoRepositoryFactory(userCodeProvider).CreateRepository();
				var configurationRepository = new ConfigurationRepositoryFactory(userCodeProvider).CreateRepository();
				var projectSetRepository = new ProjectSetRepositoryFactory(userCodeProvider).CreateRepository();
				var projectSessionNodesRepository = new AccountSessionNodesRepositoryFactory(userCodeProvider).CreateRepository();
				var accountCacheService = new AccountCacheService(hostnameProvider, accountCredentialsRepository, accountInfoRepository, configurationRepository, projectSetRepository, projectSessionNodesRepository);

				var projectFolderRepository = new ProjectFolderRepositoryFactory(userCodeProvider).CreateRepository();
				var projectFileRepository = new ProjectFileRepositoryFactory(userCodeProvider).CreateRepository();
				var projectHierarchyCacheService = new ProjectHierarchyCacheService(hostnameProvider, projectFolderRepository, projectFileRepository);

				var projectRepository = new ProjectRepositoryFactory(userCodeProvider).CreateRepository();
				var projectMemberRepository = new ProjectMemberRepositoryFactory(userCodeProvider).CreateRepository();
				var projectPrivilegesRepository = new ProjectPrivilegesRepositoryFactory(userCodeProvider).CreateRepository();
				var projectRestrictedUsersRepository = new ProjectRestrictedUsersRepositoryFactory(userCodeProvider).CreateRepository();
				var projectSessionsRepository = new ProjectSessionRepositoryFactory(userCodeProvider).CreateRepository();
				var projectInfoCacheService = new ProjectInfoCacheService(hostnameProvider, projectRepository, projectMemberRepository, projectPrivilegesRepository, projectRestrictedUsersRepository, projectSessionsRepository);

				var projectCacheService = new ProjectCacheService(projectHierarchyCacheService, projectInfoCacheService);

				_cacheService = new StudioCacheService(accountCacheService, projectCacheService);
			}
			return _cacheService;
		}

		public void ReleaseStudioCacheService()
		{
			_cacheService = null;
		}

		/// <summary>
		/// Registers the Studio project factory with the document-management manager. It then
		/// creates a config named Studio Project, gives it the login name and password from the
		/// credentials provider, initializes it and adds it to the global config list.
		/// </summary>
		public ADMSConfig ResolveADMSItem()
		{
			if (_adms == null)
			{
				DMSManager Mgr = DMSManager.Get();
				Mgr.RegisterFactory(new DMSStudioProjectFactory(Mgr));

				var credentialsProvider = ResolveCredentialsProvider();
				var studioClient = ResolveStudioClient();

				_adms = Mirilix.Framework.Redline.Core.DMSManager.CreateNewDMSConfig("Studio Project", -1);

				_adms.LoginName = credentialsProvider.UserName;
				_adms.Password = credentialsProvider.Password;

				_adms.Initialize();

				Mirilix.Framework.Redline.Core.DMSManager.ADMSConfigs.Add(_adms);

				// A null project instance after initialization is only reported silently; the
				// config stays cached and registered.
				if (DMSStudioProject.Instance == null)
				{
					PDF.Util.PDFUtil.Report.MsgSilent("Studio Projects Failed to Initialize!");
				}
			}

			return _adms;
		}

		/// <summary>
		/// Uninitializes the project instance if there is one, and removes every
		/// DMSStudioProjectConfig from the global list, not only the one cached here.
		/// </summary>
		public void ReleaseADMSItem()
		{
			if (DMSStudioProject.Instance != null)
			{
				DMSStudioProject.Instance.Uninitialize();
			}

			Mirilix.Framework.Redline.Core.DMSManager.ADMSConfigs.RemoveAll(a => a is DMSStudioProjectConfig);
			_adms = null;
		}

		/// <summary>
		/// Uses the same user code and hostname providers as ResolveStudioCacheService, so
		/// whichever of the two runs first creates those providers for both.
		/// </summary>
		public IPendingChangesCacheService ResolvePendingChangesCacheService()
		{
			if (_pendingChangesCacheService == null)
			{
				var userCodeProvider = ResolveUserCodeProvider();
				var hostnameProvider = ResolveHostnameProvider();

				var pendingChangesRepository = new PendingChangesRepositoryFactory(userCodeProvider).CreateRepository();

				_pendingChangesCacheService = new PendingChangesCacheService(hostnameProvider, pendingChangesRepository);
			}
			return _pendingChangesCacheService;
		}

		public void ReleasePendingChangesCacheService()
		{
			_pendingChangesCacheService = null;
		}

		public IHostnameProvider ResolveHostnameProvider()
		{
			if (_hostnameProvider == null)
			{
				var discoveryClient = ResolveDiscoveryClient();

				_hostnameProvider = new DiscoveryHostnameProvider(discoveryClient);
			}
			return _hostnameProvider;
		}

		/// <summary>
		/// Also drops the discovery client, so the next hostname provider is built over a new
		/// discovery client that reads the current Studio URL.
		/// </summary>
		public void ReleaseHostnameProvider()
		{
			ReleaseDiscoveryClient();
			_hostnameProvider = null;
		}

		/// <summary>
		/// The user agent factory passed to the service is given a fixed client name joined with
		/// "/" and the user agent string.
		/// </summary>
		public IUserCodeProvider ResolveUserCodeProvider()
		{
			if (_userCodeProvider == null)
			{
				var userCodePathProvider = new DefaultUserCodeProviderPath();
				var userAgentProvider = ResolveUserAgentProvider();

				var clientName = "Mirilix-Studio-Cache" + "/" + "3.0";
				var clientIdentifier = userAgentProvider.GetUserAgent();

				_userCodeProvider = new DefaultUserCodeProviderService(Revu.Application.Reader, userCodePathProvider, new Mirilix.Studio.Client.UserAgents.UserAgentFactory(clientName, clientIdentifier));
			}
			return _userCodeProvider;
		}

		public void ReleaseUserCodeProvider()
		{
			_userCodeProvider = null;
		}

		/// <summary>
		/// Credentials and the server list come from one MultipleServerCredentialsProvider, so this
		/// method and ResolveServerProvider return the same object.
		/// </summary>
		public ICredentialsProvider ResolveCredentialsProvider()
		{
			return ResolveServerCredentialsProvider();
		}

		private MultipleServerCredentialsProvider ResolveServerCredentialsProvider()
		{
			if (_credentialsProvider == null)
			{
				// With no cached server list, a one-server JSON list is built from the session
				// email, the encoded session password and the Studio URL, and that server is also
				// marked active.
				var existingServerAccountList = PDF.APreferences.Keg.StudioServerCache;
				if (String.IsNullOrEmpty(existingServerAccountList))
				{
					var serverConfig = new ServerConfig { RequestedAuthMode = RequestedAuthenticationMode.AnyAccount, ServerEmail = PDF.APreferences.Keg.SessionUserEmail, ServerPassword = PDF.APreferences.Keg.EncodePassword(PDF.APreferences.Keg.SessionUserPassword), ServerURL = PDF.APreferences.Keg.StudioURL, ServerUserName = PDF.APreferences.Keg.SessionUserEmail};
					var serverConfigs = new ServerConfigs() { active = serverConfig, servers = new List<ServerConfig> { serverConfig } };

					var serializer = new DataContractJsonSerializer(typeof(ServerConfigs));

					var memoryStream = new System.IO.MemoryStream();

					serializer.WriteObject(memoryStream, serverConfigs);

					// Rewinds to the start, since writing left the position at the end of the
					// serialized JSON.
					memoryStream.Position = 0;

					var streamReader = new System.IO.StreamReader(memoryStream);

					existingServerAccountList = streamReader.ReadToEnd();
				}

				// The callback stores any server list string it receives in the StudioServerCache
				// preference, which the branch above reads the next time the provider is built.
				_credentialsProvider = new MultipleServerCredentialsProvider(
					existingServerAccountList,
					PDF.APreferences.Keg.StudioURL,
					(a) => 
					{ 
						PDF.APreferences.Keg.StudioServerCache = a;
					},
					PDF.APreferences.Keg.EncodePassword,
					PDF.APreferences.Keg.DecodePassword);
			}
			return _credentialsProvider;
		}

		public void ReleaseCredentialsProvider()
		{
			_credentialsProvider = null;
		}

		public IServersProvider ResolveServerProvider()
		{
			return ResolveServerCredentialsProvider();
		}

		/// <summary>
		/// Clears the same field as ReleaseCredentialsProvider, so releasing either one drops both
		/// roles.
		/// </summary>
		public void ReleaseServerProvider()
		{
			_credentialsProvider = null;
		}

		public IUserAgentProvider ResolveUserAgentProvider()
		{
			if (_userAgentProvider == null)
			{
				_userAgentProvider = new DefaultUserAgentProvider();
			}
			return _userAgentProvider;
		}

		public void ReleaseUserAgentProvider()
		{
			_userAgentProvider = null;
		}

		/// <summary>
		/// Created once and kept for the life of the container, because nothing in this class
		/// clears the field.
		/// </summary>
		public ISessionMarkupAlertManager ResolveMarkupAlertManager()
		{
			if (_markupAlertManager == null)
			{
				_markupAlertManager = new SessionMarkupAlertManager();
			}
			return _markupAlertManager;
		}

		public ISidToEmailMappingService ResolveEmailMappingService()
		{
			if (_emailMappingService == null)
			{
				var emailMappingRepository = new EmailRepositoryFactory().CreateRepository();
				_emailMappingService = new DefaultSidToEmailMappingService(emailMappingRepository);
			}
			return _emailMappingService;
		}

		public void ReleaseMappingService()
		{
			_emailMappingService = null;
		}

		#endregion

		#region Fields

		/// <summary>
		/// Each field is null until its Resolve method builds it, and null again after its Release
		/// method clears it.
		/// </summary>
		private IStudioWebService _studioWebService;
		private IStudioClient _studioClient;
		private IDiscoveryClient _discoveryClient;
		private IStudioCacheService _cacheService;
		private IPendingChangesCacheService _pendingChangesCacheService;
		private ADMSConfig _adms;
		private IHostnameProvider _hostnameProvider;
		private IUserCodeProvider _userCodeProvider;
		private MultipleServerCredentialsProvider _credentialsProvider;
		private IUserAgentProvider _userAgentProvider;
		private ISessionMarkupAlertManager _markupAlertManager;
		private ISidToEmailMappingService _emailMappingService;

		#endregion
	}
}
