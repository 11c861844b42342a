namespace Mirilix.Studio.Client.Cache.Repositories
{
    using System;

    using Mirilix.Studio.Client.Cache.Utilities;

    /// <summary>
    /// Maps a project item key to the file path of its cached folder metadata, using a per-user code
    /// from the host name and email.
    /// </summary>
    public class ProjectFolderPathProvider : IPathProvider<ProjectItemKey>
    {
        private readonly IUserCodeProvider userCodeProvider;
        private PathFactory pathFactory;
        public ProjectFolderPathProvider( IUserCodeProvider pUserCodeProvider )
        {
            this.userCodeProvider = pUserCodeProvider;
        }

        public PathFactory PathFactory
        {
            get
            {
                return this.pathFactory ?? ( this.pathFactory = new Revu12PathFactory() );
            }

            set
            {
                if( value == null )
                {
                    throw new ArgumentNullException();
                }

                if( this.pathFactory != null )
                {
                    throw new InvalidOperationException();
                }

                this.pathFactory = value;
            }
        }

        public string GetPath( ProjectItemKey key )
        {
            int userCode = this.userCodeProvider.GetUserCodeFor( key.Hostname, key.UserEmail );
            return this.PathFactory.ProjectFolderMetadata( userCode, key.PublicProjectID, key.ItemID );
        }

        /// <summary>
        /// The path of the project's items database, whose folder and file tables hold the metadata
        /// of all of the project's items.
        /// </summary>
        public string GetPath( ProjectKey key )
        {
            int userCode = this.userCodeProvider.GetUserCodeFor( key.Hostname, key.UserEmail );
            return this.PathFactory.ProjectItemsDatabase( userCode, key.PublicProjectID );
        }
    }
}
