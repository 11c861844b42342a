/*
 * Names lock states, where unlocked is zero and each other state is a distinct power of two.
 */
namespace Mirilix.MilaVan.Interfaces24
{
    public enum AcSmLockStatus
    {
        AcSmLockStatus_Locked_AccessDenied = 16,
        AcSmLockStatus_Locked_Local = 1,
        AcSmLockStatus_Locked_NotConnected = 8,
        AcSmLockStatus_Locked_ReadOnly = 4,
        AcSmLockStatus_Locked_Remote = 2,
        AcSmLockStatus_UnLocked = 0
    }
}
