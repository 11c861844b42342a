/*
 * Gives each kind of per-project cache file or folder its own path provider. Each provider pairs
 * the behaviors' project cache root provider with a lambda that maps a key to a relative path. For
 * StudioProjectId keys that path is endpoint host, project id value, user id value, then a fixed
 * file or folder name. The drawing keys instead take the host from this object's user id and the
 * project and user segments from the key. Every provider is built on the first read of its
 * property and reused afterwards.
 */
using System.IO;
using Mirilix.Studio.Client.SDK.Id;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Cache;

namespace Mirilix.Studio.Client.SDK.Projects
{
    public class ProjectPathsProvider
    {
        /// <summary>
        /// Supplies ProjectCacheRootPathProvider, which is read only when a provider is first
        /// built, and is handed to the hierarchical provider.
        /// </summary>
        private readonly IStudioBehaviors _behaviors;
        /// <summary>
        /// Its Value names the per-user folder in every project-keyed path, and its endpoint host
        /// starts both drawing paths.
        /// </summary>
        private readonly StudioUserId _userId;

        private IPathProvider<StudioProjectId> _filesPathProvider;
        private IPathProvider<StudioProjectId> _filingCabinetPathProvider;
        private IPathProvider<StudioProjectId> _foldersPathProvider;
        private IProjectItemPathProvider _hierarchicalPathProvider;
        private IPathProvider<StudioProjectId> _issueTrackingPathProvider;
        private IPathProvider<StudioProjectId> _pendingChangesPathProvider;
        private IPathProvider<StudioProjectId> _permissionsPathProvider;
        private IPathProvider<StudioProjectId> _syncIncludePathProvider;
        private IPathProvider<StudioProjectId> _hasSyncedDescendantMapPathProvider;
        private IPathProvider<StudioProjectId> _settingsPathProvider;
        private IPathProvider<IDrawingSheetVersionId> _drawingsPathProvider;
        private IPathProvider<IFilingCabinetId> _drawingsBasePathProvider;

        /// <summary>
        /// Only stores its arguments; no provider exists until its property is first read.
        /// </summary>
        public ProjectPathsProvider(StudioUserId userId, IStudioBehaviors behaviors)
        {
            _userId = userId;
            _behaviors = behaviors;
        }

        public IProjectItemPathProvider HierarchicalPathProvider
        {
            get
            {
                if (_hierarchicalPathProvider == null)
                {
                    _hierarchicalPathProvider = new HierarchicalPathProvider
                        {StudioBehaviors = _behaviors};
                }

                return _hierarchicalPathProvider;
            }
            // The setter takes effect only while nothing is stored, so an injected provider must
            // be set before the first get; any later set is ignored.
            set { if (_hierarchicalPathProvider == null) { _hierarchicalPathProvider = value; } }
        }

        public IPathProvider<StudioProjectId> FoldersPath
        {
            get
            {
                if (_foldersPathProvider == null)
                {
                    // For a project with value p1 on host h and user u, the lambda yields
                    // h/p1/u/folders.txt with the platform separator, paired with the project
                    // cache root provider.
                    _foldersPathProvider = new StudioCache.ConstructablePathProvider<StudioProjectId>(
                        _behaviors.ProjectCacheRootPathProvider,
                        key => Path.Combine(key.Endpoint.Value.Host, key.Value, Path.Combine(_userId.Value, "folders.txt")));
                }

                return _foldersPathProvider;
            }
        }

        /// <summary>
        /// Keeping these caches under one host/project/user folder puts each user's data for a
        /// project side by side and apart from other users' data.
        /// </summary>
        public IPathProvider<StudioProjectId> FilesPath
        {
            get
            {
                if (_filesPathProvider == null)
                {
                    _filesPathProvider = new StudioCache.ConstructablePathProvider<StudioProjectId>(
                        _behaviors.ProjectCacheRootPathProvider,
                        key => Path.Combine(key.Endpoint.Value.Host, key.Value, Path.Combine(_userId.Value, "files.txt")));
                }

                return _filesPathProvider;
            }
        }

        /// <summary>
        /// PermissionsPath, PendingChangesPath, SyncIncludePath and HasSyncedDescendantMapPath
        /// follow the FoldersPath pattern and differ only in the file name, so each cache gets its
        /// own file in the same per-user folder.
        /// </summary>
        public IPathProvider<StudioProjectId> PermissionsPath
        {
            get
            {
                if (_permissionsPathProvider == null)
                {
                    _permissionsPathProvider = new StudioCache.ConstructablePathProvider<StudioProjectId>(
                        _behaviors.ProjectCacheRootPathProvider,
                        key => Path.Combine(key.Endpoint.Value.Host, key.Value, Path.Combine(_userId.Value, "permissions.txt")));
                }

                return _permissionsPathProvider;
            }
        }

        public IPathProvider<StudioProjectId> PendingChangesPath
        {
            get
            {
                if (_pendingChangesPathProvider == null)
                {
                    _pendingChangesPathProvider = new StudioCache.ConstructablePathProvider<StudioProjectId>(
                        _behaviors.ProjectCacheRootPathProvider,
                        key => Path.Combine(key.Endpoint.Value.Host, key.Value, Path.Combine(_userId.Value, "pendingchanges.txt")));
                }

                return _pendingChangesPathProvider;
            }
        }

        public IPathProvider<StudioProjectId> SyncIncludePath
        {
            get
            {
                if (_syncIncludePathProvider == null)
                {
                    _syncIncludePathProvider = new StudioCache.ConstructablePathProvider<StudioProjectId>(
                        _behaviors.ProjectCacheRootPathProvider,
                        key => Path.Combine(key.Endpoint.Value.Host, key.Value, Path.Combine(_userId.Value, "syncincludemap.txt")));
                }

                return _syncIncludePathProvider;
            }
        }

        public IPathProvider<StudioProjectId> HasSyncedDescendantMapPath
        {
            get
            {
                if (_hasSyncedDescendantMapPathProvider == null)
                {
                    // The file name is hassyncedchildmap.txt, so code reading this cache must go
                    // through this provider rather than rebuild the name from the property.
                    _hasSyncedDescendantMapPathProvider =
                        new StudioCache.ConstructablePathProvider<StudioProjectId>(
                            _behaviors.ProjectCacheRootPathProvider,
                            key => Path.Combine(key.Endpoint.Value.Host, key.Value,
                                Path.Combine(_userId.Value, "hassyncedchildmap.txt")));
                }
                return _hasSyncedDescendantMapPathProvider;
            }
        }

        /// <summary>
        /// Unlike the .txt providers, this one and IssueTrackingPathProvider end in a folder name
        /// rather than a file.
        /// </summary>
        public IPathProvider<StudioProjectId> FilingCabinetPathProvider
        {
            get
            {
                // The ?? form caches just like the if-null getters: the assignment yields the new
                // provider, which is returned on first use and stored for later reads.
                return _filingCabinetPathProvider
                       ?? (_filingCabinetPathProvider = new StudioCache.ConstructablePathProvider<StudioProjectId>(
                           _behaviors.ProjectCacheRootPathProvider,
                           key => Path.Combine(key.Endpoint.Value.Host, key.Value,
                               Path.Combine(_userId.Value, "FilingCabinet"))));
            }
        }

        public IPathProvider<StudioProjectId> IssueTrackingPathProvider
        {
            get
            {
                return _issueTrackingPathProvider
                       ?? (_issueTrackingPathProvider = new StudioCache.ConstructablePathProvider<StudioProjectId>(
                           _behaviors.ProjectCacheRootPathProvider,
                           key => Path.Combine(key.Endpoint.Value.Host, key.Value,
                               Path.Combine(_userId.Value, "IssueTrackingProject"))));
            }
        }

        public IPathProvider<StudioProjectId> SettingsPathProvider
        {
            get
            {
                // ProjectSettings reads this provider's path for the project's id once, in its
                // constructor, and keeps its XML file there.
                return _settingsPathProvider
                       ?? (_settingsPathProvider = new StudioCache.ConstructablePathProvider<StudioProjectId>(
                           _behaviors.ProjectCacheRootPathProvider,
                           key => Path.Combine(key.Endpoint.Value.Host, key.Value,
                               Path.Combine(_userId.Value, "settings.xml"))));
            }
        }

        /// <summary>
        /// The folder of one cached drawing sheet version (its PDF and thumbnail), named after the
        /// version id inside its filing cabinet's drawings folder.
        /// </summary>
        public IPathProvider<IDrawingSheetVersionId> DrawingsPath
        {
            get
            {
                // With host h from this object's user id, and a key with project p1, user u,
                // cabinet c and id v, the path is h/p1/u/Drawings/c/v.
                return _drawingsPathProvider
                       ?? (_drawingsPathProvider = new StudioCache.ConstructablePathProvider<IDrawingSheetVersionId>(
                           _behaviors.ProjectCacheRootPathProvider,
                           key => Path.Combine(_userId.Endpoint.Value.Host, key.StudioProjectId,
                               Path.Combine(key.StudioUserId, "Drawings", key.FilingCabinetId, key.Id))));
            }
        }

        /// <summary>
        /// A filing cabinet's drawings folder, which holds one folder a cached sheet version.
        /// </summary>
        public IPathProvider<IFilingCabinetId> DrawingsBasePath
        {
            get
            {
                // Stops one level above DrawingsPath. For a cabinet whose Id equals a version
                // key's FilingCabinetId, it gives h/p1/u/Drawings/c, so that version's folder lies
                // inside it.
                return _drawingsBasePathProvider
                       ?? (_drawingsBasePathProvider = new StudioCache.ConstructablePathProvider<IFilingCabinetId>(
                           _behaviors.ProjectCacheRootPathProvider,
                           key => Path.Combine(_userId.Endpoint.Value.Host, key.StudioProjectId,
                               Path.Combine(key.StudioUserId, "Drawings", key.Id))));
            }
        }
    }
}
