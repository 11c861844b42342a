/*
 * Lists lock states where UnLocked is 0 and every other member is a distinct single bit: 1, 2, 4,
 * 8 and 0x10.
 */
namespace Mirilix.MilaVan.Interfaces17
{
    public enum AcSmLockStatus
    {
        AcSmLockStatus_Locked_AccessDenied = 0x10,
        AcSmLockStatus_Locked_Local = 1,
        AcSmLockStatus_Locked_NotConnected = 8,
        AcSmLockStatus_Locked_ReadOnly = 4,
        AcSmLockStatus_Locked_Remote = 2,
        AcSmLockStatus_UnLocked = 0
    }
}
