namespace Mirilix.Windows.Tabs.ToolChest2
{
    /// <summary>
    /// A tool set as its items see it: either a newer tool set model (AToolSetModel) or an older
    /// tool chest view (ToolChest.ToolChestView). Edits ask for the set's lock first and mark the
    /// set for saving after.
    /// </summary>
    public interface IToolSetModel
    {
        /// <summary>
        /// The file the set is kept in; it names the set in the tool set manager's top level.
        /// </summary>
        string FilePath { get; }

        /// <summary>
        /// The file's full path (a relative FilePath resolved); its lock file lies beside it.
        /// </summary>
        string FullPath { get; }

        string Title { get; }

        bool AskForLock();

        void SetDirty();
    }
}
