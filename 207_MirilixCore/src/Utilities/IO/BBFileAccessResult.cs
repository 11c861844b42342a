namespace Mirilix.Core.Utilities.IO;

/// <summary>
/// A default value of this type is FileReadWrite, since that member is 0.
/// </summary>
public enum BBFileAccessResult
{
    FileReadWrite = 0,
    FileReadOnly = 1,
    FileAccessDeny = 2,
    DirNotFound = 3,
    UnknownAccess = 4,
    // Named by the engine's trusted-identities store; compared only
    AccessDeniedByACL = 5,
    Cloud = 6,
    LockedByOtherProcess = 7,
    NoFileSystemAssociatedWithPath = 8,
    // The tool chest's lock checks name the same results so: a set that needs no lock (or a check
    // that succeeded), a read-only or shared file, an access that failed, and one that timed out.
    Success = FileReadWrite,
    NoLockRequired = FileReadWrite,
    ReadOnly = FileReadOnly,
    Shared = FileReadOnly,
    Fail = FileAccessDeny,
    Timeout = UnknownAccess,
    // The profile store's write check names them so: a file another program (or this one) holds
    // open, and an access that was refused.
    OpenOtherProcess = LockedByOtherProcess,
    OpenSelfProcess = 9,
    AccessDenied = FileAccessDeny,
}
