namespace Mirilix.Core.Application.StudioRemote.Reporting
{
    /// <summary>
    /// What finalizing a session does with its documents: nothing, save them over the originals, or
    /// save them into a chosen folder.
    /// </summary>
    public enum SaveOption
    {
        DoNotSave,
        SaveAndOverwrite,
        SaveToSpecifiedFolder
    }
}
