namespace Mirilix.Studio.Client.Cache.Repositories
{
    using Mirilix.Studio.Client.Cache.Utilities;
    using System;

    /// <summary>
    /// Maps a project key to the members file for that user code and project ID.
    /// </summary>
    public class ProjectMemberPathProvider : IPathProvider<ProjectKey>
    {
        private readonly IUserCodeProvider m_oUserCodeProvider;

        private PathFactory m_oPathFactory = null;
        /// <summary>
        /// Defaults to Revu12PathFactory on first read; a non-null value can be set once, before
        /// any read.
        /// </summary>
        public PathFactory PathFactory
        {
            get
            {
                if (m_oPathFactory == null)
                {
                    m_oPathFactory = new Revu12PathFactory();
                }

                return m_oPathFactory;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                if (m_oPathFactory != null)
                {
                    throw new InvalidOperationException();
                }

                m_oPathFactory = value;
            }
        }

        public ProjectMemberPathProvider(IUserCodeProvider pUserCodeProvider)
        {
            m_oUserCodeProvider = pUserCodeProvider;
        }

        public string GetPath(ProjectKey key)
        {
            // The user code picks the user's folder and the public project ID picks the file.
            var usercode = m_oUserCodeProvider.GetUserCodeFor(key.Hostname, key.UserEmail);
            return PathFactory.ProjectMemberMetadata(usercode, key.PublicProjectID);
        }
    }
}
