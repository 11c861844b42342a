/*
 * Builds the folder metadata repository: an XmlRepository that finds its paths through
 * ProjectFolderPathProvider, wrapped in a MemoryCacheRepository that compares keys with
 * ProjectItemKeyEqualityComparer.
 */
namespace Mirilix.Studio.Client.Cache.Repositories
{
    using System.Collections.Generic;

    using Mirilix.Studio.Client.Cache.Metadata;
    using Mirilix.Studio.Client.Cache.Utilities;

    public class ProjectFolderRepositoryFactory : IRepositoryFactory<ProjectItemKey, ProjectFolderMetadata>
    {
        private readonly IUserCodeProvider userCodeProvider;

        public ProjectFolderRepositoryFactory( IUserCodeProvider pUserCodeProvider )
        {
            this.userCodeProvider = pUserCodeProvider;
        }

        public IRepository<ProjectItemKey, ProjectFolderMetadata> CreateRepository()
        {
            var repository = new XmlRepository<ProjectItemKey, ProjectFolderMetadata>( this.CreatePathProvider() );
            // Each call makes a new path provider, comparer and cache, so repositories from
            // separate calls share no cached entries. 50000 is only the dictionary's initial
            // capacity.
            return new MemoryCacheRepository<ProjectItemKey, ProjectFolderMetadata>( repository, this.CreateEqualityComparer(), 50000 );
        }

        public IPathProvider<ProjectItemKey> CreatePathProvider()
        {
            return new ProjectFolderPathProvider( this.userCodeProvider );
        }

        public IEqualityComparer<ProjectItemKey> CreateEqualityComparer()
        {
            return new ProjectItemKeyEqualityComparer();
        }
    }
}
