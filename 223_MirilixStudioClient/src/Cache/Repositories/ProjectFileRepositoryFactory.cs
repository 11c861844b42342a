/*
 * Builds the file metadata repository: an XmlRepository that finds its paths through
 * ProjectFilePathProvider, wrapped in a MemoryCacheRepository that compares keys with
 * ProjectItemKeyEqualityComparer.
 */
namespace Mirilix.Studio.Client.Cache.Repositories
{
    using System.Collections.Generic;

    using Mirilix.Studio.Client.Cache.Metadata;
    using Mirilix.Studio.Client.Cache.Utilities;

    public class ProjectFileRepositoryFactory : IRepositoryFactory<ProjectItemKey, ProjectFileMetadata>
    {
        private readonly IUserCodeProvider userCodeProvider;

        public ProjectFileRepositoryFactory( IUserCodeProvider pUserCodeProvider )
        {
            this.userCodeProvider = pUserCodeProvider;
        }

        public IRepository<ProjectItemKey, ProjectFileMetadata> CreateRepository()
        {
            var repository = new XmlRepository<ProjectItemKey, ProjectFileMetadata>( this.CreatePathProvider() );
            // Each call makes a new path provider, comparer and cache, so repositories from
            // separate calls share no cached entries. 50000 is only the dictionary's initial
            // capacity.
            return new MemoryCacheRepository<ProjectItemKey, ProjectFileMetadata>( repository, this.CreateEqualityComparer(), 50000 );
        }

        public IPathProvider<ProjectItemKey> CreatePathProvider()
        {
            return new ProjectFilePathProvider( this.userCodeProvider );
        }

        public IEqualityComparer<ProjectItemKey> CreateEqualityComparer()
        {
            return new ProjectItemKeyEqualityComparer();
        }
    }
}
