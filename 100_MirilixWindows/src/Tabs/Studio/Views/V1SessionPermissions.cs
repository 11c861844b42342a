/*
 * Session permissions decoded from a bitmask. The constructor creates Privileges before the setter
 * writes into it, then takes full control from bit 0x08. SessionUpdated re-decodes new masks but
 * leaves that flag unchanged, and RefreshSessionPrivileges throws NotSupportedException.
 */
using Mirilix.Windows.Tabs.Studio.Sessions;

namespace Mirilix.Windows.Tabs.Studio.Views
{
    public class V1SessionPermissions : SessionPermissionBase
    {
        public V1SessionPermissions(IStudioSession pSession, bool pHost, int pPermissions) : base(pSession, pHost)
        {
            Privileges = new Mirilix.Studio.Client.SessionPrivilegesDTO();

            Permissions = pPermissions;

            m_bFullControlPermission = Privileges.FullControl;
        }

        public override void SessionUpdated(int pPermissions)
        {
            Permissions = pPermissions;
        }

        public override void RefreshSessionPrivileges()
        {
            throw new System.NotSupportedException();
        }
    }
}
