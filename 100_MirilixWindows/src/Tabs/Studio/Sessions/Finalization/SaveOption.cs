namespace Mirilix.Windows.Tabs.Studio.Sessions.Finalization
{
    /// <summary>
    /// The possible options for saving finalized documents.
    /// </summary>
    public enum SaveOption
    {
        /// <summary>
        /// DoNotSave skips writing; the other two choose between overwriting the file and writing
        /// to a chosen folder.
        /// </summary>
        DoNotSave,
        SaveAndOverwrite,
        SaveToSpecifiedFolder
    }
}
