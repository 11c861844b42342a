/*
 * Turns an EmailKey into a path by passing its Sid straight to PathFactory.GetEmailMapping. Unlike
 * the account providers, it needs no user code provider.
 */
namespace Mirilix.Studio.Client.Cache.Repositories
{
    using Mirilix.Studio.Client.Cache.Utilities;
    using System;

    public class EmailKeyPathProvider : IPathProvider<EmailKey>
    {
        /// <summary>
        /// Null until PathFactory is first read or set. After that the setter throws
        /// InvalidOperationException, so a custom factory must be set before the first GetPath.
        /// </summary>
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

                if (m_oPathFactory != null)
                {
                    throw new InvalidOperationException();
                }

                m_oPathFactory = value;
            }
        }

        public string GetPath(EmailKey key)
        {
            return PathFactory.GetEmailMapping(key.Sid);
        }
    }
}
