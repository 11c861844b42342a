namespace Mirilix.Studio.Client.Cache.Repositories
{
    using Mirilix.Studio.Client.Cache.Utilities;
    using System;

    /// <summary>
    /// Maps an account key to the joined-projects file for that user's code.
    /// </summary>
    public class ProjectSetPathProvider : IPathProvider<AccountKey>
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

        public ProjectSetPathProvider(IUserCodeProvider pUserCodeProvider)
        {
            m_oUserCodeProvider = pUserCodeProvider;
        }

        public string GetPath(AccountKey key)
        {
            // Two accounts that resolve to the same user code share one file.
            var usercode = m_oUserCodeProvider.GetUserCodeFor(key.Hostname, key.UserEmail);
            return PathFactory.ProjectSetMetadata(usercode);
        }
    }
}
