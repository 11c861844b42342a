using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The view model of the available sessions dialog of a project (IStudioDialogService).
    /// </summary>
    public class SessionListingViewModel : AStudioBaseViewModel
    {
        public SessionListingViewModel(StudioViewModel pViewModel, IStudioProject pProject) : base(pViewModel)
        {
            Project = pProject;
        }

        /// <summary>
        /// The project whose sessions the dialog lists.
        /// </summary>
        public IStudioProject Project { get; }
    }
}
