/*
 * Caches project module permissions in a string-keyed repository and serialises writes with a
 * one-slot semaphore.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Studio.Services.Permissions;

namespace Mirilix.Studio.Client.SDK.ServiceCache
{
    public class ProjectModulePermissionsCache
    {
        private IRepository<string, ProjectModulePermissions> ProjectModulePermissionsRepository { get; }

        private SemaphoreSlim _lock = new SemaphoreSlim(1);

        public ProjectModulePermissionsCache(IRepository<string, ProjectModulePermissions> drawingPermissionsRepository)
        {
            ProjectModulePermissionsRepository = drawingPermissionsRepository;
        }

        public async Task PutPermissions(ProjectModulePermissions permissions)
        {
            if (permissions == null) throw new ArgumentNullException(nameof(permissions));
            // Only writes take the lock. GetPermissions reads without it, so it can be called here
            // while the lock is held without deadlocking.
            await _lock.WaitAsync();
            try
            {
                // An existing record for the id is updated, otherwise one is created. A null or
                // blank permissions.Id makes GetPermissions throw ArgumentNullException, and that
                // exception propagates after finally releases the lock.
                if (GetPermissions(permissions.Id) != null)
                    ProjectModulePermissionsRepository.Update(permissions.Id, permissions);
                else
                    ProjectModulePermissionsRepository.CreateOrReplace(permissions.Id, permissions);
            }
            finally
            {
                _lock.Release();
            }
        }

        public ProjectModulePermissions GetPermissions(string permissionsId)
        {
            if (string.IsNullOrWhiteSpace(permissionsId)) throw new ArgumentNullException(nameof(permissionsId));
            return ProjectModulePermissionsRepository.Retrieve(permissionsId);
        }
    }
}
