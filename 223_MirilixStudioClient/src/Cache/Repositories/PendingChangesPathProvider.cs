/*
 * Turns a ProjectKey into the path of its pending changes metadata. It looks up the user code for
 * the key's hostname and e-mail, then PathFactory.PendingChangesMetadata combines that code with
 * the public project ID.
 */
namespace Mirilix.Studio.Client.Cache.Repositories
{
    using Mirilix.Studio.Client.Cache.Utilities;
    using System;

    public class PendingChangesPathProvider : IPathProvider<ProjectKey>
    {
        private readonly IUserCodeProvider m_oUserCodeProvider;

        private PathFactory m_oPathFactory = null;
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
            // PendingChangesRepositoryFactory sets this right after construction. Any set after a
            // read, or a second set, throws InvalidOperationException, and a null value throws
            // ArgumentNullException.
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

        public PendingChangesPathProvider(IUserCodeProvider pUserCodeProvider)
        {
            m_oUserCodeProvider = pUserCodeProvider;
        }

        public string GetPath(ProjectKey key)
        {
            var usercode = m_oUserCodeProvider.GetUserCodeFor(key.Hostname, key.UserEmail);
            return PathFactory.PendingChangesMetadata(usercode, key.PublicProjectID);
        }
    }
}
