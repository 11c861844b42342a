/*
 * Keeps one user's view of one project: the server's answers while a connection is up and online,
 * the project cache otherwise. The constructor wires the cache, pending changes and permissions.
 * When a services client factory is given, it also builds the services caches and the drawing
 * objects, which are made on first use. The folder and file repositories and the settings are made
 * on first read. JoinOnline fills the project from the server and saves the cache. JoinOffline
 * loads the cache, and Leave saves it before going offline.
 */
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Drawings;
using Mirilix.Studio.Client.SDK.Projects.Cache;
using Mirilix.Studio.Client.SDK.Id;
using Mirilix.Studio.Client.SDK.Providers;
using Mirilix.Studio.Client.SDK.ServiceCache;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Cache.Repositories;
using Mirilix.Studio.Client.SDK.Services;
using Mirilix.Studio.Services;
using Mirilix.Studio.Services.Interfaces;
using Mirilix.Studio.Services.IssuesCache;
using Mirilix.Studio.Services.Markups.MarkupCache;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using CreateShareLinkDto = Mirilix.Studio.API.Client.Model.Share.CreateShareLinkDto;

namespace Mirilix.Studio.Client.SDK.Projects
{
	/// <summary>
	/// A joined project of one user. Online, the project's calls go to the server through the
	/// connection and their results are kept in the project cache (folder and file tree, permissions,
	/// pending changes, sync maps); offline, the project reads that cache. The folder and file
	/// repositories come from the behaviours when the host supplies them, else they are the SDK's
	/// SQLite repositories in the project's cache folder.
	/// </summary>
	public class StudioProject : IStudioProject
	{
		/// <summary>
		/// The project's root folder: the folder repositories keep it under item id 0.
		/// </summary>
		public const int RootFolderId = 0;

		private readonly IStudioBehaviors _behaviors;
		private readonly ProjectCache _cache;
		/// <summary>
		/// Replaced as a whole by UpdateProjectInfo, so Info and Id follow the server's latest
		/// reply.
		/// </summary>
		private StudioProjectInfo _info;
		/// <summary>
		/// Changed only through SetOnline. Online() also needs a connection, so a true flag alone
		/// does not make the project online.
		/// </summary>
		private bool _online;
		/// <summary>
		/// Null until FolderRepository is first read. FileRepository may share the same instance.
		/// </summary>
		private IStudioProjectFolderRepository _folderRepository;
		private IStudioProjectFileRepository _fileRepository;
		/// <summary>
		/// Null until Settings is first read.
		/// </summary>
		private IProjectSettings _settings;
		/// <summary>
		/// These three stay null when no services client factory is given, so DrawingProvider and
		/// DrawingsExporter then return null.
		/// </summary>
		private Lazy<DrawingDownloader> _drawingDownloader;
		private Lazy<IDrawingProvider> _drawingProvider;
		private Lazy<IDrawingExporter> _drawingsExporter;

		/// <summary>
		/// userId, info and behaviors must not be null. The connection may be null for a project
		/// opened offline. Without a services client factory, all the services properties stay
		/// null.
		/// </summary>
		public StudioProject(StudioUserId userId, StudioProjectInfo info, IStudioProjectConnection connection, IStudioLogger logger, IStudioProjectItemFactory itemFactory, IStudioBehaviors behaviors, IServicesClientFactory servicesClientFactory = null)
		{
			UserId = userId ?? throw new ArgumentNullException(nameof(userId));
			_info = info ?? throw new ArgumentNullException(nameof(info));
			_behaviors = behaviors ?? throw new ArgumentNullException(nameof(behaviors));
			Connection = connection;
			Logger = logger;
			ProjectItemFactory = itemFactory;
			PathsProvider = behaviors.GetProjectPathsProviderForUser(userId);
			_cache = new ProjectCache(info.Id, PathsProvider, logger);
			PendingChanges = new PendingChangesRepository();
			Permissions = new ProjectPermissions { Project = this };
			if (servicesClientFactory != null)
			{
				// The host's factory is wrapped with this project, and the wrapper is what every
				// services object below receives.
				ServicesClientFactory = new ProjectServicesClientFactory(servicesClientFactory, this);
				ProjectModulePermissionsProvider = new ProjectModulePermissionsProvider(this, ServicesClientFactory);
				var cabinetRepository = new FilingCabinetCacheRepository(PathsProvider.FilingCabinetPathProvider.GetPath(info.Id), logger);
				var cabinetId = new FilingCabinetId(userId.Value, info.Id.Value, info.ShortGuid);
				FilingCabinetProvider = new FilingCabinetProvider(cabinetId, ServicesClientFactory,
					new FilingCabinetCache(cabinetRepository.DisciplineLookup, cabinetRepository.DrawingSheetVersionLookup, cabinetRepository.CheckpointLookup), logger);
				// The issue and markup caches take the same arguments: the cache root path,
				// project id, short guid, user id and the endpoint's host.
				IssueCache = new IssueCache(ServicesClientFactory, behaviors.ProjectCacheRootPathProvider.GetBasePath(), info.Id.Value, info.ShortGuid,
					userId.Value, info.Id.Endpoint.Value.Host, logger);
				MarkupCache = new MarkupCache(ServicesClientFactory, behaviors.ProjectCacheRootPathProvider.GetBasePath(), info.Id.Value, info.ShortGuid,
					userId.Value, info.Id.Endpoint.Value.Host, logger);
				// The module permissions provider sits in a group of its own, ahead of the group
				// holding the filing cabinet, issue and markup caches.
				ServicesUpdater = new ServicesUpdater(new[]
				{
					new IServiceCache[] { ProjectModulePermissionsProvider },
					new IServiceCache[] { FilingCabinetProvider, IssueCache, MarkupCache }
				}, logger);
				// The drawings are made when first asked for: the downloader's threads and the
				// cache folders are not needed by a project that never shows its drawings.
				_drawingDownloader = new Lazy<DrawingDownloader>(() => new DrawingDownloader(logger, () => new HttpClient()));
				// The provider and the exporter both read _drawingDownloader.Value, so they share
				// a single downloader, whichever is asked for first.
				_drawingProvider = new Lazy<IDrawingProvider>(() => CreateDrawingProvider(cabinetId));
				_drawingsExporter = new Lazy<IDrawingExporter>(() => new DrawingExporter(info.ShortGuid, ServicesClientFactory, _drawingDownloader.Value,
					logger, UtilitiesFactory.Worker.CreateFileSourceFactory()));
			}
		}

		/// <summary>
		/// Raised after UpdateCache saves the cache and after UpdateProjectInfo replaces the info.
		/// </summary>
		public event EventHandler Updated;
		public event EventHandler OnlineChanged;
		/// <summary>
		/// Handlers return tasks, so RaiseConnectionStateChanged awaits them one by one instead of
		/// invoking the event directly.
		/// </summary>
		public event Func<Task> ConnectionStateChanged;

		public ProjectPathsProvider PathsProvider { get; }
		public IStudioLogger Logger { get; }
		public StudioProjectInfo Info => _info;
		public StudioProjectId Id => _info.Id;
		public IStudioProjectConnection Connection { get; private set; }
		public IStudioProjectItemFactory ProjectItemFactory { get; }
		public StudioUserId UserId { get; }
		public PendingChangesRepository PendingChanges { get; private set; }
		/// <summary>
		/// Replaced by JoinOnline with a fresh server read, and by JoinOffline with the cached copy
		/// when one exists.
		/// </summary>
		public ProjectPermissions Permissions { get; set; }
		/// <summary>
		/// Both maps are in memory only. They are loaded by JoinOffline and saved only through
		/// UpdateSyncMap and UpdateHasSyncedDescendantMap, not by SaveCache.
		/// </summary>
		public Dictionary<int, bool> SyncIncludeMap { get; private set; } = new Dictionary<int, bool>();
		public Dictionary<int, bool> HasSyncedDescendantMap { get; private set; } = new Dictionary<int, bool>();
		public IServicesClientFactory ServicesClientFactory { get; }
		public IProjectModulePermissionsProvider ProjectModulePermissionsProvider { get; }
		public IFilingCabinetProvider FilingCabinetProvider { get; }
		public IIssueCache IssueCache { get; }
		public IMarkupCache MarkupCache { get; }
		public IServicesUpdater ServicesUpdater { get; }
		/// <summary>
		/// Reading this the first time builds the provider, which also builds the downloader and
		/// loads Settings.
		/// </summary>
		public IDrawingProvider DrawingProvider => _drawingProvider?.Value;
		public IDrawingExporter DrawingsExporter => _drawingsExporter?.Value;

		public ConnectionState ConnectionState => Online() ? ConnectionState.SignedInOnline : ConnectionState.SignedInOffline;

		public IStudioProjectFolderRepository FolderRepository
		{
			get
			{
				if (_folderRepository == null)
				{
					// The host's delegate may be missing or return null; either way the SQLite
					// adapter is used. The result is kept, so the behaviours are asked only once.
					_folderRepository = _behaviors.GetProjectFolderRepository?.Invoke(UserId, this) ?? CreateRepositoryAdapter();
				}
				return _folderRepository;
			}
		}

		public IStudioProjectFileRepository FileRepository
		{
			get
			{
				if (_fileRepository == null)
				{
					// When the folder repository also serves files, as the SDK adapter does, both
					// properties share it. A separate adapter is built only when the host's folder
					// repository is not a file repository.
					_fileRepository = _behaviors.GetProjectFileRepository?.Invoke(UserId, this)
						?? FolderRepository as IStudioProjectFileRepository
						?? CreateRepositoryAdapter();
				}
				return _fileRepository;
			}
		}

		public IProjectSettings Settings
		{
			get
			{
				if (_settings == null)
				{
					// _settings is set only after Load returns, so a Load that throws leaves it
					// null and the next read tries again.
					var settings = new ProjectSettings(this, _behaviors.StudioSettings);
					settings.Load();
					_settings = settings;
				}
				return _settings;
			}
		}

		/// <summary>
		/// Sheets are cached under the cabinet's drawings folder and fetched while the project is
		/// online; uploads go to the project's drawings service under the user's id.
		/// </summary>
		private IDrawingProvider CreateDrawingProvider(FilingCabinetId cabinetId)
		{
			var storage = new DrawingStorage(PathsProvider.DrawingsPath, PathsProvider.DrawingsBasePath, cabinetId);
			var uploader = new DrawingUploader(Info.ShortGuid, ServicesClientFactory, new Mirilix.Studio.Services.HttpClientFactory(),
				UtilitiesFactory.Worker.CreateFileSourceFactory(), Logger, () => Task.FromResult(UserId.Value));
			// Online is passed as a method, so the provider checks the current state at each call
			// rather than the state when it was built.
			return new DrawingProvider(_drawingDownloader.Value, storage, Logger, Online, ServicesClientFactory, FilingCabinetProvider, uploader, Settings);
		}

		private ProjectFolderRepoAdapter CreateRepositoryAdapter()
		{
			// Both database files go into the folder holding the FoldersPath path for this
			// project. CreateDirectory does nothing if the folder already exists.
			var folder = Path.GetDirectoryName(PathsProvider.FoldersPath.GetPath(Id));
			Directory.CreateDirectory(folder);
			return new ProjectFolderRepoAdapter(
				new ProjectFolderRepository(Path.Combine(folder, "folders.db"), Logger),
				new ProjectFileRepository(Path.Combine(folder, "files.db"), Logger))
			{
				Project = this
			};
		}

		private IStudioProjectConnection OnlineConnection
		{
			get
			{
				if (Connection == null)
				{
					// Server calls go through this property. It checks only for a connection, not
					// the online flag, so these calls still go out while the project is marked
					// offline.
					throw new NotSupportedException("connection cannot be null");
				}
				return Connection;
			}
		}

		public bool Online()
		{
			return _online && Connection != null;
		}

		/// <summary>
		/// Joins the project on the server, then reads its info, permissions and folder tree.
		/// </summary>
		public async Task JoinOnline()
		{
			// SetOnline(true) must come before UpdateCache, which returns at once while the
			// project is offline, and the tree would then not be read.
			await OnlineConnection.JoinProject(Id);
			await SetOnline(true);
			await UpdateProjectInfo();
			Permissions = await GetUpdatedProjectPermissions();
			await UpdateCache();
		}

		/// <summary>
		/// Opens the project from its cache: permissions, pending changes and sync maps as last saved.
		/// </summary>
		public async Task JoinOffline()
		{
			var permissions = await _cache.Permissions;
			if (permissions != null)
			{
				// The loaded permissions are pointed at this project. When nothing was cached, the
				// permissions made in the constructor stay.
				permissions.Project = this;
				Permissions = permissions;
			}
			// Each missing cached value becomes an empty one, so these properties are never null
			// after joining offline.
			PendingChanges = await _cache.PendingChanges ?? new PendingChangesRepository();
			SyncIncludeMap = await _cache.SyncIncludeMap ?? new Dictionary<int, bool>();
			HasSyncedDescendantMap = await _cache.HasSyncedDescendantMap ?? new Dictionary<int, bool>();
			// A project that was never online is already offline here, so no events fire.
			await SetOnline(false);
		}

		/// <summary>
		/// Saves what the cache keeps and closes the project here; the user stays a member.
		/// </summary>
		public async Task Leave()
		{
			// Saving first reads the repositories, which builds them if they were never used.
			await SaveCache();
			await SetOnline(false);
		}

		private async Task SetOnline(bool online)
		{
			// Events fire only on a real change; setting the same state again does nothing.
			if (_online == online)
			{
				return;
			}
			_online = online;
			OnlineChanged?.Invoke(this, EventArgs.Empty);
			await RaiseConnectionStateChanged();
		}

		private async Task RaiseConnectionStateChanged()
		{
			// The delegate is copied before use, and the handlers are awaited in order. A handler
			// that throws stops the ones after it.
			var handlers = ConnectionStateChanged;
			if (handlers == null)
			{
				return;
			}
			foreach (Func<Task> handler in handlers.GetInvocationList())
			{
				await handler();
			}
		}

		private Task SaveCache()
		{
			// Folder and file metadata, pending changes and permissions are written together; the
			// sync maps are not included.
			return _cache.Update(FolderRepository.GetMetadata(), FileRepository.GetMetadata(), PendingChanges, Permissions);
		}

		/// <summary>
		/// Both invitation overloads need a connection, and they differ only in whether the emails
		/// come as a list or a single string.
		/// </summary>
		public Task Invite(string message, List<string> emails)
		{
			return OnlineConnection.SendProjectInvitation(Id, message, emails);
		}

		public Task Invite(string message, string emails)
		{
			return OnlineConnection.SendProjectInvitation(Id, message, emails);
		}

		public Task SendReminder(List<string> emails, string message)
		{
			return OnlineConnection.SendProjectInviteReminder(Id, emails, message);
		}

		/// <summary>
		/// The root folder as the repository holds it; a project whose tree was never read gets a
		/// root folder of its own name.
		/// </summary>
		public Task<IStudioProjectFolder> GetRootFolder()
		{
			var rootId = new StudioProjectItemId(Id, RootFolderId);
			var root = FolderRepository.GetById(rootId);
			if (root == null)
			{
				// For a project named "Site", the made-up root has no parent, the path "/Site",
				// full control and the project's creation date. It is stored so later reads find
				// it.
				var rootInfo = new StudioProjectFolderInfo(rootId, null, Info.Name, "/" + Info.Name)
				{
					Permission = RESTProjectFolderPermissionLevel.FullControl,
					Created = Info.CreationDate
				};
				root = ProjectItemFactory.GetProjectFolder(this, Connection, rootInfo);
				FolderRepository.AddOrUpdate(root);
			}
			return Task.FromResult(root);
		}

		public Task<IStudioProjectFolder> GetProjectFolder(StudioProjectFolderInfo projectFolderInfo)
		{
			// When the repository already holds the folder, the given info is ignored and the
			// stored folder is returned.
			var folder = FolderRepository.GetById(projectFolderInfo.Id);
			if (folder == null)
			{
				folder = ProjectItemFactory.GetProjectFolder(this, Connection, projectFolderInfo);
				FolderRepository.AddOrUpdate(folder);
			}
			return Task.FromResult(folder);
		}

		public List<IStudioProjectFolder> GetProjectFolders()
		{
			// Each metadata entry is looked up again by id, and entries with no stored folder are
			// dropped.
			return FolderRepository.GetMetadata()
				.Select(info => FolderRepository.GetById(info.Id))
				.Where(folder => folder != null)
				.ToList();
		}

		public Task<IStudioProjectFile> GetProjectCopy(StudioProjectFileInfo projectFileInfo)
		{
			// Project copies, working copies and rogue edits are built fresh on every call and not
			// stored.
			return Task.FromResult(ProjectItemFactory.GetProjectCopy(this, Connection, projectFileInfo));
		}

		public Task<IStudioProjectFile> GetWorkingCopy(StudioProjectFileInfo projectFileInfo)
		{
			return Task.FromResult(ProjectItemFactory.GetWorkingCopy(this, Connection, projectFileInfo));
		}

		public Task<IStudioProjectFile> GetRogueEdit(StudioProjectFileInfo projectFileInfo)
		{
			return Task.FromResult(ProjectItemFactory.GetRogueEdit(this, Connection, projectFileInfo));
		}

		/// <summary>
		/// Online the server resolves the project path; offline the file repository does.
		/// </summary>
		public async Task<StudioProjectItemId> GetItemIdFromPath(string path)
		{
			if (Online())
			{
				var response = await Connection.GetProjectItemIdFromPath(Id, path);
				return new StudioProjectItemId(Id, response.ProjectItemID);
			}
			// Offline, a path the file repository does not know gives a null id.
			return FileRepository.GetByPath(path)?.Info.Id;
		}

		public async Task<StudioProjectFileInfo> GetFileInfo(StudioProjectItemId fileId)
		{
			if (Online())
			{
				var response = await Connection.GetProjectItemInfo(fileId);
				// The file info is built with the id of the user the connection is signed in as.
				return new StudioProjectFileInfo(Id, Connection.UserInfo.Id, response.Item);
			}
			return FileRepository.GetById(fileId)?.Info;
		}

		/// <summary>
		/// Reads the whole folder tree from the server into the repositories and saves the cache.
		/// </summary>
		public async Task UpdateCache()
		{
			if (!Online())
			{
				return;
			}
			var root = await GetRootFolder();
			await root.GetContents(true);
			await SaveCache();
			Updated?.Invoke(this, EventArgs.Empty);
		}

		public PendingChangeItem CreatePendingChangeItem(IStudioProjectFile pFile, PendingChangeState pState)
		{
			// A file with no CRC counts as 0, the same rule UpdatePendingChangeConflicts uses, so
			// the two compare alike. The change is kept in memory until the next SaveCache.
			var crc = pFile.Info.CRC == null ? 0 : pFile.Info.CRC.AsInt;
			var item = new PendingChangeItem(pFile, pState, crc, pFile.Info.Path);
			PendingChanges.AddOrUpdate(item);
			return item;
		}

		public Task LinkSessionToProject(StudioSession pSession)
		{
			return OnlineConnection.LinkToProject(pSession.Id.Value, Id.Value);
		}

		public Task<string> CreateShareLink(int projectItemId, DateTime? expirationTime, string password, bool flatten)
		{
			return OnlineConnection.CreateShareLink(new CreateShareLinkDto
			{
				PublicProjectID = Id.Value,
				ProjectItemID = projectItemId,
				PasswordProtected = !string.IsNullOrEmpty(password),
				Password = password,
				Expires = expirationTime,
				Flatten = flatten
			});
		}

		public Task UpdateSyncMap()
		{
			return _cache.UpdateSyncMap(SyncIncludeMap);
		}

		public Task UpdateHasSyncedDescendantMap()
		{
			return _cache.UpdateHasSyncedDescendantMap(HasSyncedDescendantMap);
		}

		/// <summary>
		/// A pending change whose file the server now shows changed (another CRC) or held by someone
		/// else becomes a conflict.
		/// </summary>
		public async Task UpdatePendingChangeConflicts()
		{
			if (!Online())
			{
				return;
			}
			// The items are copied to a list first because the loop updates the repository. The
			// server is asked once per item, one after another.
			foreach (var item in PendingChanges.GetItems().ToList())
			{
				var response = await Connection.GetProjectItemInfo(new StudioProjectItemId(Id, item.ID));
				var serverInfo = new StudioProjectFileInfo(Id, Connection.UserInfo.Id, response.Item);
				var serverCrc = serverInfo.CRC == null ? 0 : serverInfo.CRC.AsInt;
				// For example, an item with OriginalCRC 0 whose server file now has a CRC becomes
				// a conflict. A server file with no CRC counts as 0 and matches, unless it is
				// checked out. No item is ever moved back out of Conflict here.
				if (serverCrc != item.OriginalCRC || serverInfo.Status == ProjectFileState.CheckedOut)
				{
					item.State = PendingChangeState.Conflict;
					PendingChanges.AddOrUpdate(item);
				}
			}
			// The cache is saved even when no item changed.
			await SaveCache();
		}

		public async Task UpdateProjectInfo()
		{
			// Id comes from _info, so it follows the server's reply from here on.
			_info = await OnlineConnection.GetProjectInfo(Id);
			Updated?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// The root folder takes the level the server gives the project's root folder.
		/// </summary>
		public async Task UpdateRootFolderPermission()
		{
			var folderPermissions = await OnlineConnection.GetProjectFolderPermissions(Id);
			// A reply with no list, or with no entry for folder 0, leaves the root folder as it
			// is.
			var rootPermission = folderPermissions?.FolderPermissions?.FirstOrDefault(p => p.FolderID == RootFolderId);
			if (rootPermission == null)
			{
				return;
			}
			var root = await GetRootFolder();
			root.Info.Permission = ProjectPermissions.GetPermissionLevel(rootPermission.Permission);
			FolderRepository.AddOrUpdate(root);
		}

		public void SetSyncMapValue(int pKey, bool pValue)
		{
			// Both setters change only the in-memory maps; the matching Update method saves them.
			SyncIncludeMap[pKey] = pValue;
		}

		public void SetHasSyncedDescendantMapValue(int pKey, bool pValue)
		{
			HasSyncedDescendantMap[pKey] = pValue;
		}

		public Task<StatisticsDto> GetProjectStatistics()
		{
			return OnlineConnection.GetProjectStatistics(Id);
		}

		public async Task<ProjectPermissions> GetUpdatedProjectPermissions()
		{
			// Builds a new object and leaves Permissions as it is; JoinOnline is the caller that
			// stores the result.
			var permissions = new ProjectPermissions { Project = this };
			await permissions.ReadPermissionsFromServer();
			return permissions;
		}

		/// <summary>
		/// A new connection (null when signed out) goes to the project's folders and files too.
		/// </summary>
		public async Task UpdateConnection(IStudioProjectConnection pConnection)
		{
			Connection = pConnection;
			// Reading these properties builds the repositories if they do not exist yet.
			FolderRepository.UpdateConnection(pConnection);
			FileRepository.UpdateConnection(pConnection);
			if (pConnection == null)
			{
				await SetOnline(false);
			}
			else
			{
				// A new connection raises the event but does not set the online flag. A project
				// that was offline stays offline until JoinOnline sets it.
				await RaiseConnectionStateChanged();
			}
		}

		public async Task ChangeName(string newName)
		{
			await OnlineConnection.UpdateProjectName(Id, newName);
			// The info is read again so Info.Name shows the name the server now holds.
			await UpdateProjectInfo();
		}

		public Task<string> GetManageNotificationsUrl()
		{
			return OnlineConnection.GetManageNotificationsUrl(Id);
		}

		public IUwaFactory GetUwaFactory()
		{
			return new UwaFactory(OnlineConnection.HostnameProvider.UwaService);
		}

		public async Task<ProjectsRestrictedUsers> GetProjectRestrictedUsers()
		{
			var restrictedUsers = new ProjectsRestrictedUsers(OnlineConnection, Id, Logger);
			// The list is filled before it is returned.
			await restrictedUsers.Refresh();
			return restrictedUsers;
		}

		/// <summary>
		/// Restricted attendees means closed access: only the project's members get in.
		/// </summary>
		public async Task UpdateRestrictedAttendees(bool value)
		{
			await OnlineConnection.UpdateProjectsUserAccessMode(Id, value ? UserAccessControlModeEnum.ClosedAccess : UserAccessControlModeEnum.OpenAccess);
			// The info is read again after the server applies the new access mode.
			await UpdateProjectInfo();
		}

		public async Task<ProjectFolderPermissions> GetUpdatedProjectFolderPermissions()
		{
			// A new object is built and read on every call; nothing here keeps it.
			var folderPermissions = new ProjectFolderPermissions { Project = this };
			await folderPermissions.ReadPermissionsFromServer();
			return folderPermissions;
		}

		/// <summary>
		/// The text an invitation carries: the project's name, its id and the server it is on.
		/// </summary>
		public string GetInvitationStr()
		{
			// The three parts go on separate lines, and the endpoint is written without its http
			// prefix.
			return $"{Info.Name}{Environment.NewLine}{Id.Value}{Environment.NewLine}{Id.Endpoint.WithoutHttpPrefix}";
		}
	}
}
