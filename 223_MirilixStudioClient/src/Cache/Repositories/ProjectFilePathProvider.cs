/*
 * Maps a project item key to a storage path: it resolves a user code from the key's host name and
 * email, then asks a path factory for the file metadata location under that code, project and
 * item.
 */
namespace Mirilix.Studio.Client.Cache.Repositories
{
    using System;

    using Mirilix.Studio.Client.Cache.Utilities;

    public class ProjectFilePathProvider : IPathProvider<ProjectItemKey>
    {
        private readonly IUserCodeProvider userCodeProvider;
        private PathFactory pathFactory;
        public ProjectFilePathProvider( IUserCodeProvider pUserCodeProvider )
        {
            this.userCodeProvider = pUserCodeProvider;
        }

        public PathFactory PathFactory
        {
            get
            {
                // Falls back to a Revu12PathFactory the first time it is read.
                return this.pathFactory ?? ( this.pathFactory = new Revu12PathFactory() ); 
            }

            set
            {
                // The setter rejects null and works only once, and only before any read, because a
                // read assigns the default.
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
            // The user code is passed to the factory in place of the host and email.
            return this.PathFactory.ProjectFileMetadata( userCode, key.PublicProjectID, key.ItemID );
        }
    }
}
