using System;
using System.IO;

using Mirilix.Studio.Client.SDK.Sessions.ServerState.Cache.Repositories;
using Mirilix.Studio.Services.FilingCabinet;

namespace Mirilix.Studio.Client.SDK.ServiceCache
{
    /// <summary>
    /// RWP Drawing permissions cache
    /// </summary>
    public class DrawingPermissionsCacheRepository : DataModelRepo<string, DrawingPermissions>
    {
        /// <summary>
        /// One database file per root folder, so each root path gets its own cache.
        /// </summary>
        private const string DB_FILENAME = "drawing_permissions_data.db";

        /// <summary>
        /// Gets the repository root path.
        /// </summary>
        /// <value>The repository root path.</value>
        public string RepositoryRootPath { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DrawingPermissionsCacheRepository"/> class.
        /// </summary>
        /// <param name="repositoryRootPath">The repository root path.</param>
        /// <exception cref="System.ArgumentException">repositoryRootPath</exception>
        public DrawingPermissionsCacheRepository(string repositoryRootPath)
            : base(() => SqliteHelpers.buildConnection(Path.Combine(repositoryRootPath, DB_FILENAME)))
        {
            // This check runs after the base constructor has been handed the connection lambda;
            // the lambda only captures the path, so a bad path is rejected here before any
            // connection is built.
            if (string.IsNullOrWhiteSpace(repositoryRootPath))
                throw new ArgumentException(nameof(repositoryRootPath));

            RepositoryRootPath = repositoryRootPath;
        }
    }
}
