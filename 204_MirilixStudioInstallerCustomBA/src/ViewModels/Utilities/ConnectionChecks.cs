using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace Mirilix.Studio.Installer.CustomBA.ViewModels.Utilities
{
    /// <summary>
    /// Test Connection with SQL Server authentication: the server must be reachable and of a
    /// supported version; when a MirilixStudio database is already there, the user must have access
    /// to it and it must be an Enterprise database between minimum and required.
    /// </summary>
    public class SqlAuthConnectionCheck : IConnectionCheck
    {
        protected readonly SqlConnectionStringBuilder connectionString;
        protected readonly Version minimum;
        protected readonly Version required;

        public SqlAuthConnectionCheck(SqlConnectionStringBuilder connectionString, Version minimum, Version required)
        {
            if (connectionString == null)
            {
                throw new ArgumentNullException("connectionString");
            }

            this.connectionString = connectionString;
            this.minimum = minimum;
            this.required = required;
        }

        public virtual IEnumerable<CheckResult> VerifyConnection()
        {
            return this.RunChecks(true);
        }

        /// <summary>
        /// Stops after the first check when the server cannot be reached; withVersion adds the
        /// Enterprise version check of an existing database.
        /// </summary>
        protected List<CheckResult> RunChecks(bool withVersion)
        {
            var checks = new ConnectivityChecks(this.connectionString);
            var results = new List<CheckResult>();

            var connect = checks.CanConnectToDBMS();
            results.Add(connect);
            if (!connect.Passed())
            {
                return results;
            }

            var exists = checks.MirilixStudioExists();
            if (exists.Unclear())
            {
                results.Add(exists);
            }
            else if (exists.Passed())
            {
                results.Add(checks.CanConnectToMirilixStudio());
                if (withVersion)
                {
                    results.Add(checks.IsEnterpriseServer(this.minimum, this.required));
                }
            }

            return results;
        }
    }

    /// <summary>
    /// Test Connection with Windows authentication: the checks run as the account running the
    /// installer, then the service account (which the installed service will run as) is logged on
    /// and must reach the server and an existing MirilixStudio database too.
    /// </summary>
    public class WinAuthConnectionCheck : SqlAuthConnectionCheck
    {
        private const int LOGON32_LOGON_NETWORK_CLEARTEXT = 8;
        private const int LOGON32_PROVIDER_DEFAULT = 0;

        private readonly string serviceAccountName;
        private readonly string serviceAccountPassword;

        public WinAuthConnectionCheck(SqlConnectionStringBuilder connectionString, Version minimum, Version required, string serviceAccountName, string serviceAccountPassword)
            : base(connectionString, minimum, required)
        {
            this.serviceAccountName = serviceAccountName;
            this.serviceAccountPassword = serviceAccountPassword;
        }

        public override IEnumerable<CheckResult> VerifyConnection()
        {
            var results = this.RunChecks(true);
            results.AddRange(this.RunAsServiceAccount());
            return results;
        }

        private IEnumerable<CheckResult> RunAsServiceAccount()
        {
            // "DOMAIN\user" is split for LogonUser; a bare name or "user@domain" goes as it is.
            string domain = null;
            string user = this.serviceAccountName ?? string.Empty;
            int slash = user.IndexOf('\\');
            if (slash >= 0)
            {
                domain = user.Substring(0, slash);
                user = user.Substring(slash + 1);
            }

            try
            {
                SafeTokenHandle token;
                if (!NativeMethods.LogonUser(user, domain, this.serviceAccountPassword, LOGON32_LOGON_NETWORK_CLEARTEXT, LOGON32_PROVIDER_DEFAULT, out token))
                {
                    int error = Marshal.GetLastWin32Error();
                    return CheckResult.Fail("Unable to log on as {0} (error {1}).", this.serviceAccountName, error).ToEnumerable();
                }

                using (token)
                using (WindowsIdentity.Impersonate(token.DangerousGetHandle()))
                {
                    return this.RunChecks(false);
                }
            }
            catch (Exception ex)
            {
                return CheckResult.Unclear(ex, "Unable to log on as {0}.", this.serviceAccountName).ToEnumerable();
            }
        }
    }
}
