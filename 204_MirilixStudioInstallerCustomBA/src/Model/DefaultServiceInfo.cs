/*
 * Immutable service account credentials; a null username or password becomes String.Empty, so
 * neither property returns null, including after the parameterless constructor.
 */
using System;

namespace Mirilix.Studio.Installer.CustomBA.Model
{
    public class DefaultServiceInfo
    {
        private readonly String username;
        private readonly String password;

        public DefaultServiceInfo() : this(null, null) { }

        public DefaultServiceInfo(String username, String password)
        {
            this.username = username ?? String.Empty;
            this.password = password ?? String.Empty;
        }

        public String Username { get { return this.username; } }

        public String Password { get { return this.password; } }
    }
}
