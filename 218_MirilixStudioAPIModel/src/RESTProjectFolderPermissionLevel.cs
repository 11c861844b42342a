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
        ReadWriteDelete = 4
    }
}
