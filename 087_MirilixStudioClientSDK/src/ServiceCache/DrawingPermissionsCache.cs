using System;
using System.Threading;
using System.Threading.Tasks;

using Mirilix.Studio.Services.FilingCabinet;

namespace Mirilix.Studio.Client.SDK.ServiceCache
{
    /// <summary>
    /// Drawing Permission cache that stores the users drawing permissions for all the projects they are apart of.
    /// </summary>
    public class DrawingPermissionsCache
    {
        /// <summary>
        /// Gets the permissions repository.
        /// </summary>
        /// <value>The permissions repository.</value>
        private IRepository<string, DrawingPermissions> DrawingPermissionsRepository { get; }

        /// <summary>
        /// Serializes writers only; GetPermissions takes no lock, so reads can run during a write.
        /// </summary>
        private SemaphoreSlim _lock = new SemaphoreSlim(1);

        /// <summary>
        /// Initializes a new instance of the <see cref="DrawingPermissionsCache"/> class.
        /// </summary>
        /// <param name="drawingPermissionsRepository">The drawing permissions repository.</param>
        public DrawingPermissionsCache(
            IRepository<string, DrawingPermissions> drawingPermissionsRepository)
        {
            DrawingPermissionsRepository = drawingPermissionsRepository;
        }

        /// <summary>
        /// Puts the permissions.
        /// </summary>
        /// <param name="permissions">The permissions.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">permissions</exception>
        public async Task PutPermissions(DrawingPermissions permissions)
        {
            if (permissions == null)
                throw new ArgumentNullException(nameof(permissions));

            // Holding the lock across the existence check and write keeps two concurrent puts for
            // one Id from both taking the create branch.
            await _lock.WaitAsync();

            try
            {
                // GetPermissions throws ArgumentNullException if the Id is null or blank, and it
                // is thrown inside the lock, which the finally still releases.
                if (GetPermissions(permissions.Id) != null)
                    DrawingPermissionsRepository.Update(permissions.Id, permissions);
                else
                    DrawingPermissionsRepository.CreateOrReplace(permissions.Id, permissions);
            }
            finally { _lock.Release(); }
        }

        /// <summary>
        /// Gets the permissions.
        /// </summary>
        /// <param name="permissionsId">The permissions identifier.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">permissionsId</exception>
        public DrawingPermissions GetPermissions(string permissionsId)
        {
            // Whitespace-only Ids are rejected too, though the exception type is
            // ArgumentNullException.
            if (string.IsNullOrWhiteSpace(permissionsId))
                throw new ArgumentNullException(nameof(permissionsId));

            // Returns whatever the repository gives for a missing Id; PutPermissions treats null
            // as absent.
            return DrawingPermissionsRepository.Retrieve(permissionsId);
        }
    }
}
