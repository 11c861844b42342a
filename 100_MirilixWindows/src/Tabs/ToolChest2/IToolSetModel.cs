namespace Mirilix.Windows.Tabs.ToolChest2
{
    /// <summary>
    /// A tool set as its items see it: either a newer tool set model (AToolSetModel) or an older
    /// tool chest view (ToolChest.ToolChestView). Edits ask for the set's lock first and mark the
    /// set for saving after.
    /// </summary>
    public interface IToolSetModel
    {
        bool AskForLock();

        void SetDirty();
    }
}
