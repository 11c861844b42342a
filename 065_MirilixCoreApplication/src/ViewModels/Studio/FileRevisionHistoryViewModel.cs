using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The view model of the revision history dialog of a project file (IStudioDialogService).
    /// </summary>
    public class FileRevisionHistoryViewModel : AStudioBaseViewModel
    {
        public FileRevisionHistoryViewModel(StudioViewModel pViewModel, IProjectFileNode pFileNode) : base(pViewModel)
        {
            FileNode = pFileNode;
        }

        /// <summary>
        /// The project file whose revisions the dialog lists.
        /// </summary>
        public IProjectFileNode FileNode { get; }
    }
}
