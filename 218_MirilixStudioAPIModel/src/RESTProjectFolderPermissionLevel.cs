namespace Mirilix.Studio.API.Model
{
    /// <summary>
    /// The levels go up one step at a time, from UnSet (0) to ReadWriteDelete (4).
    /// </summary>
    public enum RESTProjectFolderPermissionLevel
    {
        UnSet = 0,
        Hidden = 1,
        Read = 2,
        ReadWrite = 3,
        ReadWriteDelete = 4,
        // The SDK's names for the same wire values (087 ProjectPermissions.GetPermissionLevel maps 0 to 4 onto them;
        // its checks read Access, 3, and above as writable)
        FullControl = 0,
        ReadOnly = 1,
        Review = 2,
        Access = 3,
        DeleteFolder = 4,
        // A folder whose files carry their own permissions: each file's permission decides, not the folder's;
        // below every level, so the folder itself passes no folder check
        FileOnly = -1,
        // The same level as the permission checks name it: the folder has no permission of its own
        Missing = -1,
        // What the Web API's folder permission updates send for a folder whose level is cleared: no level, as UnSet
        None = 0,
        // The context-menu policy's names: adding files needs write, moving items out of a folder needs delete as well
        WRITE = 3,
        MANAGE = 4,
        // The project view's names: uploading into a folder, checking out or editing a file need write, deleting
        // needs delete as well
        Contributor = 3,
        Edit = 3,
        Write = 3,
        _4 = 4
    }
}
