/*
 * Persists one project's cached state in separate JSON repositories, each at a path from
 * ProjectPathsProvider and all keyed by the same project id. The state covers folders, files,
 * pending changes, permissions and two int-keyed bool maps. Each property read starts a fresh
 * Retrieve task, and writes go through Update, UpdateSyncMap and UpdateHasSyncedDescendantMap.
 * When file and folder caching is off, those two repositories are never created, so Folders and
 * Files must not be read and Update skips them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.Client.SDK.Projects.Cache;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Cache.Repositories;
using Newtonsoft.Json;
using Mirilix.Core.Utilities.Studio.Log;

namespace Mirilix.Studio.Client.SDK.Projects
{
	public class ProjectCache
	{
		readonly IAsyncRepository<StudioProjectId, List<StudioProjectFileInfo>> _filesRepo;
		readonly IAsyncRepository<StudioProjectId, List<StudioProjectFolderInfo>> _foldersRepo;
		readonly IAsyncRepository<StudioProjectId, PendingChangesRepository> _pendingChangesRepo;
		readonly IAsyncRepository<StudioProjectId, ProjectPermissions> _permissionsRepo;
		readonly IAsyncRepository<StudioProjectId, Dictionary<int, bool>> _syncIncludeRepo;
		readonly IAsyncRepository<StudioProjectId, Dictionary<int, bool>> _hasSyncedDescendantRepo;
		readonly StudioProjectId _projectId;

		public ProjectCache(StudioProjectId pProjectId,ProjectPathsProvider pPathsProvider,IStudioLogger Logger, bool pCacheFilesAndFolders = true)
		{
			_projectId=pProjectId;
			// Each repository logs under its own child of a "Cache" subsystem logger.
			var cacheLogger = Logger.GetSubsystemLogger("Cache");
			CacheFilesAndFolders=pCacheFilesAndFolders;
			if(CacheFilesAndFolders)
			{
				_foldersRepo=new AsyncJsonDotNetRepository<StudioProjectId, List<StudioProjectFolderInfo>>(pPathsProvider.FoldersPath,cacheLogger.GetSubsystemLogger("foldersRepo"));
				_filesRepo=new AsyncJsonDotNetRepository<StudioProjectId, List<StudioProjectFileInfo>>(pPathsProvider.FilesPath,cacheLogger.GetSubsystemLogger("filesRepo"));
			}
			_permissionsRepo=new AsyncJsonDotNetRepository<StudioProjectId, ProjectPermissions>(pPathsProvider.PermissionsPath,cacheLogger.GetSubsystemLogger("projectPermissionsRepo"));
			_pendingChangesRepo=new AsyncJsonDotNetRepository<StudioProjectId, PendingChangesRepository>(pPathsProvider.PendingChangesPath,cacheLogger.GetSubsystemLogger("PendingChangesRepository"));
			_syncIncludeRepo=new AsyncJsonDotNetRepository<StudioProjectId, Dictionary<int, bool>>(pPathsProvider.SyncIncludePath,cacheLogger.GetSubsystemLogger("syncIncludeRepo"));
			_hasSyncedDescendantRepo=new AsyncJsonDotNetRepository<StudioProjectId, Dictionary<int, bool>>(pPathsProvider.HasSyncedDescendantMapPath,cacheLogger.GetSubsystemLogger("hasSyncedDescendantRepo"));
		}


		public bool CacheFilesAndFolders { get; }

		/// <summary>
		/// Requires CacheFilesAndFolders to be true; otherwise the field is null and reading throws
		/// NullReferenceException.
		/// </summary>
		public Task<List<StudioProjectFolderInfo>> Folders
		{
			get { return _foldersRepo.Retrieve(_projectId); }
		}

		public Task<List<StudioProjectFileInfo>> Files
		{
			get { return _filesRepo.Retrieve(_projectId); }
		}
		public Task<ProjectPermissions> Permissions
		{
			get { return _permissionsRepo.Retrieve(_projectId); }
		}
		public Task<Dictionary<int, bool>> SyncIncludeMap
		{
			get { return _syncIncludeRepo.Retrieve(_projectId); }
		}
		public Task<Dictionary<int, bool>> HasSyncedDescendantMap
		{
			get { return _hasSyncedDescendantRepo.Retrieve(_projectId); }
		}

		public Task<PendingChangesRepository> PendingChanges
		{
			get
			{
				var tasc = _pendingChangesRepo.Retrieve(_projectId);
				return tasc;
			}
		}

		/// <summary>
		/// The writes run one after another: folders, files, pending changes, then permissions. If
		/// one throws, the later ones are not written. pFolders and pFiles are ignored when caching
		/// is off.
		/// </summary>
		public async Task Update(List<StudioProjectFolderInfo> pFolders, List<StudioProjectFileInfo> pFiles, PendingChangesRepository pPending, ProjectPermissions pPermissions)
		{
			if(CacheFilesAndFolders)
			{
				await _foldersRepo.Update(_projectId, pFolders);
				await _filesRepo.Update(_projectId, pFiles);
			}

			await _pendingChangesRepo.Update(_projectId, pPending);
			await _permissionsRepo.Update(_projectId, pPermissions);
		}

		/// <summary>
		/// The two maps are saved separately from Update, so either can change without rewriting
		/// the other cached state.
		/// </summary>
		public async Task UpdateSyncMap(Dictionary<int, bool> pSyncIncludeMap)
		{
			await _syncIncludeRepo.Update(_projectId, pSyncIncludeMap);
		}

		public async Task UpdateHasSyncedDescendantMap(Dictionary<int, bool> pHasSyncedDescendantMap)
		{
			await _hasSyncedDescendantRepo.Update(_projectId, pHasSyncedDescendantMap);
		}
	}
}
