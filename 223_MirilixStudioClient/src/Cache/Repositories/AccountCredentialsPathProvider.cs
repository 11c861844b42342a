/*
 * Turns an AccountKey into the path of its account credentials metadata: GetPath asks the user
 * code provider for the code that matches the key's hostname and e-mail, then passes that code to
 * the PathFactory to build the path.
 */
namespace Mirilix.Studio.Client.Cache.Repositories
{
    using Mirilix.Studio.Client.Cache.Utilities;
    using System;

    public class AccountCredentialsPathProvider : IPathProvider<AccountKey>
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
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                // Reading the property also fills this field, so a set after any read, or a second
                // set, throws InvalidOperationException.
                if (m_oPathFactory != null)
                {
                    throw new InvalidOperationException();
                }

                m_oPathFactory = value;
            }
        }

        public AccountCredentialsPathProvider(IUserCodeProvider pUserCodeProvider)
        {
            m_oUserCodeProvider = pUserCodeProvider;
        }

        public string GetPath(AccountKey key)
        {
            // A null key throws NullReferenceException here, before the user code provider is
            // called.
            var usercode = m_oUserCodeProvider.GetUserCodeFor(key.Hostname, key.UserEmail);
            return PathFactory.CreateAccountCredentialsMetadataPath(usercode);
        }
    }
}
