/*
 * Immutable holder for SQL Server connection defaults (server name, credentials and whether
 * integrated security is used), all fixed at construction and exposed through read-only
 * properties.
 */
using System;

namespace Mirilix.Studio.Installer.CustomBA.Model
{
    public class DefaultSQLServerInfo
    {
        private readonly String server;
        private readonly String username;
        private readonly String password;
        private readonly Boolean integratedSecurity;

        /// <summary>
        /// The parameterless form leaves every string null and integrated security off; unlike
        /// DefaultServiceInfo, nulls are kept as null.
        /// </summary>
        public DefaultSQLServerInfo()
            : this(null, null, null, false)
        {
        }

        public DefaultSQLServerInfo(String server, String username, String password, Boolean integratedSecurity)
        {
            this.server = server;
            this.username = username;
            this.password = password;
            this.integratedSecurity = integratedSecurity;
        }

        public String Server { get { return this.server; } }

        public String Username { get { return this.username; } }

        public String Password { get { return this.password; } }

        public Boolean IntegratedSecurity { get { return this.integratedSecurity; } }
    }
}
