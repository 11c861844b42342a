namespace Mirilix.Windows.Dialogs.ToolSet
{
    /// <summary>
    /// What the tool set manager sorts its list by: the title, the file's path, or whether the
    /// tool set is in all profiles (then the title).
    /// </summary>
    public enum ToolSetManageSortType
    {
        Title,
        Path,
        InAllProfiles
    }
}
