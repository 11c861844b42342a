/*
 * Names lock states as integers; unlocked is zero and each locked state has its own bit value.
 */
namespace Mirilix.MilaVan.Interfaces25
{
    public enum AcSmLockStatus
    {
        AcSmLockStatus_UnLocked = 0,
        AcSmLockStatus_Locked_Local = 1,
        AcSmLockStatus_Locked_Remote = 2,
        AcSmLockStatus_Locked_ReadOnly = 4,
        AcSmLockStatus_Locked_NotConnected = 8,
        AcSmLockStatus_Locked_AccessDenied = 16
    }
}
