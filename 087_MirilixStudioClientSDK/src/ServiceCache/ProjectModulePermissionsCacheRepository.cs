/*
 * Opens the permissions data model repository in a fixed database file under the given root folder
 * and keeps the root path.
 */
using System;
using System.IO;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Cache.Repositories;
using Mirilix.Studio.Services.Permissions;

namespace Mirilix.Studio.Client.SDK.ServiceCache
{
    public class ProjectModulePermissionsCacheRepository : DataModelRepo<string, ProjectModulePermissions>
    {
        #region Constructors

        public ProjectModulePermissionsCacheRepository(string repositoryRootPath, IStudioLogger logger)
            : base(Path.Combine(repositoryRootPath, DB_FILENAME), logger)
        {
            // This blank check runs only after the base constructor has already combined the path,
            // so a null root fails first inside Path.Combine with ArgumentNullException, not here.
            if (string.IsNullOrWhiteSpace(repositoryRootPath))
                throw new ArgumentException(nameof(repositoryRootPath));
            
            RepositoryRootPath = repositoryRootPath;
        }

        #endregion

        #region Properties

        public string RepositoryRootPath { get; }
        private const string DB_FILENAME = "drawing_permissions_data.db";

        #endregion
    }
}
