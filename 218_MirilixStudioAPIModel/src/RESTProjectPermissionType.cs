namespace Mirilix.Studio.API.Model
{
    /// <summary>
    /// These numbers are the project permission type codes, running from 0 to 12.
    /// </summary>
    public enum RESTProjectPermissionType
    {
        AddItems = 0,
        DeleteItems = 1,
        RenameItems = 2,
        ReviseFiles = 3,
        CreateSessions = 4,
        UndoCheckouts = 5,
        Invite = 6,
        ManageParticipants = 7,
        ManagePermissions = 8,
        FullControl = 9,
        SaveCopy = 10,
        ShareItems = 11,
        ManageDrawings = 12,
        // The SDK's project permissions (087 ProjectPermissions) check the same codes under these names
        CreateItems = AddItems,
        InviteParticipantsProjectLevel = Invite,
        ManageParticipantsProjectLevel = ManageParticipants,
        CreateSessionInProject = CreateSessions,
        RevokeCheckouts = UndoCheckouts,
        Rename = RenameItems
    }
}
