namespace Mirilix.Windows.Tabs.Studio
{
    /// <summary>
    /// Studio server error codes (StudioException.ErrorCode) that the tab tells apart by name.
    /// Session codes start at 11000.
    /// </summary>
    public enum StudioErrorCode
    {
        /// <summary>
        /// The server refused to send the session's privileges to this user.
        /// </summary>
        SessionPermissionRefused = 11012,

        /// <summary>
        /// The project holds no file at the requested path (the server's ProjectDoesNotContainFile).
        /// </summary>
        ProjectFileNotFound = 22002,

        /// <summary>
        /// The server refused the change because the item is checked out (locked for editing).
        /// </summary>
        ResourceIsCheckedOut = 22003
    }
}
