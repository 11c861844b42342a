using System;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Studio.Management.Win32Extensions;

namespace Mirilix.Studio.Management
{
    /// <summary>
    /// Reads and grants the "Log on as a service" right of one account through the Local Security Authority.
    /// </summary>
    public class WindowsUserController
    {
        private readonly string userName;

        public WindowsUserController(string userName)
        {
            if (string.IsNullOrEmpty(userName))
            {
                throw new ArgumentNullException(nameof(userName));
            }

            this.userName = userName;
        }

        public async Task<bool> CanLogonAsService()
        {
            return await Task.Run(() => new LocalSecurityAuthorityController().GetRights(userName)
                .Contains(LocalSecurityAuthorityRights.LogonAsService, StringComparer.OrdinalIgnoreCase)).ConfigureAwait(false);
        }

        public async Task AllowUserToLogonAsService()
        {
            await Task.Run(() => new LocalSecurityAuthorityController().SetRight(userName, LocalSecurityAuthorityRights.LogonAsService)).ConfigureAwait(false);
        }
    }
}
