using System;
using System.Threading.Tasks;

namespace Mirilix.Studio.Management
{
    /// <summary>
    /// Used to connect to a database with Windows Impersonation
    /// </summary>
    public class WindowsImpersonatedDatabaseConnectivity : IDatabaseConnectivity
    {
        /// <summary>
        /// The connectivity that is used while impersonating
        /// </summary>
        private readonly IDatabaseConnectivity m_impersonatedDbConnection;

        #region Private Fields

        /// <summary>
        /// Gets or sets the SAM Account Name
        /// </summary>
        private readonly string m_samAccountName;

        /// <summary>
        /// Gets or sets the Domain Name
        /// </summary>
        private readonly string m_domainName;

        /// <summary>
        /// Gets or sets the Password to the Sign In
        /// </summary>
        private readonly string m_password;

        #endregion

        /// <summary>
        /// Connects to a database that is impersonating the SAM Account
        /// </summary>
        /// <param name="source">The original connectivity</param>
        /// <param name="samAccountName">The SAM Account Name</param>
        /// <param name="domainName">The Domain Name</param>
        /// <param name="password">The Password</param>
        public WindowsImpersonatedDatabaseConnectivity(IDatabaseConnectivity source, string samAccountName, string domainName, string password)
        {
            // Should ALWAYS have the original connectivity
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // Should ALWAYS have the SAM Account Name
            if (String.IsNullOrEmpty(samAccountName))
            {
                throw new ArgumentNullException(nameof(samAccountName));
            }

            // Should ALWAYS have a domain to login
            if (String.IsNullOrEmpty(domainName))
            {
                throw new ArgumentNullException(nameof(domainName));
            }

            // An empty password is rejected too, so a sign-in is never attempted with blank
            // credentials.
            if (String.IsNullOrEmpty(password))
            {
                throw new ArgumentNullException(nameof(password));
            }

            // The credentials are kept rather than a signed-in token, so every call below signs in
            // again and holds the impersonation only for that call.
            this.m_impersonatedDbConnection = source;
            this.m_samAccountName = samAccountName;
            this.m_domainName = domainName;
            this.m_password = password;
        }

        /// <summary>
        /// Runs the call under the impersonation on a pool thread, off the Windows Forms UI thread.
        /// The call is waited on there, so the impersonation begins and is undone on that same
        /// thread, and the whole call runs under the impersonation scope.
        /// </summary>
        private Task<T> RunImpersonated<T>(Func<Task<T>> call)
        {
            return Task.Run(() =>
            {
                using (WindowsIdentityImpersonation identity = new WindowsIdentityImpersonation(this.m_samAccountName, this.m_domainName, this.m_password))
                {
                    return call().GetAwaiter().GetResult();
                }
            });
        }

        /// <summary>
        /// Attempts to establish a successful connection
        /// </summary>
        public async Task<bool> CanEstablishConnection()
        {
            // Any failure, whether the sign-in is rejected or the wrapped check throws, is turned
            // into a negative answer, so callers cannot tell a bad password from an unreachable
            // server.
            try
            {
                return await RunImpersonated(() => this.m_impersonatedDbConnection.CanEstablishConnection()).ConfigureAwait(false);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Does the database exist
        /// </summary>
        /// <param name="databaseName">The database name</param>
        /// <returns></returns>
        public async Task<bool> DoesDatabaseExist(string databaseName)
        {
            try
            {
                return await RunImpersonated(() => this.m_impersonatedDbConnection.DoesDatabaseExist(databaseName)).ConfigureAwait(false);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Does the database URL represents a Studio Cloud Enterprise
        /// </summary>
        /// <param name="databaseName">The database name</param>
        /// <returns></returns>
        public async Task<bool> IsCloud(string databaseName)
        {
            try
            {
                return await RunImpersonated(() => this.m_impersonatedDbConnection.IsCloud(databaseName)).ConfigureAwait(false);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Does the database URL represents a Studio Enterprise Endpoint Enterprise
        /// </summary>
        /// <param name="databaseName">The database name</param>
        /// <returns></returns>
        public async Task<bool> IsEnterprise(string databaseName)
        {
            try
            {
                return await RunImpersonated(() => this.m_impersonatedDbConnection.IsEnterprise(databaseName)).ConfigureAwait(false);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the version of the database
        /// </summary>
        /// <param name="databaseName">The database name</param>
        /// <returns></returns>
        public async Task<Version> GetDatabaseVersion(string databaseName)
        {
            try
            {
                return await RunImpersonated(() => this.m_impersonatedDbConnection.GetDatabaseVersion(databaseName)).ConfigureAwait(false);
            }
            catch
            {
                // A failed lookup reports version 0.0.0 rather than null, so callers can compare
                // versions without a null check.
                return new Version("0.0.0");
            }
        }

        /// <summary>
        /// Does the database user have access to this database
        /// </summary>
        /// <param name="databaseName">The database name</param>
        /// <returns></returns>
        public async Task<bool> HasAccessToDatabase(string databaseName)
        {
            try
            {
                return await RunImpersonated(() => this.m_impersonatedDbConnection.HasAccessToDatabase(databaseName)).ConfigureAwait(false);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Does the database user have correct permissions to this database
        /// </summary>
        /// <param name="databaseName">The database name</param>
        /// <returns></returns>
        public async Task<bool> HasCorrectPermissions(string databaseName)
        {
            try
            {
                return await RunImpersonated(() => this.m_impersonatedDbConnection.HasCorrectPermissions(databaseName)).ConfigureAwait(false);
            }
            catch
            {
                return false;
            }
        }
    }
}
