namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// The project's root folder; views and dialogs tell it apart from the folders under it.
    /// </summary>
    public interface IRootDirectoryViewModel : IDirectoryViewModel
    {
    }
}
