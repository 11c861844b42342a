namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The view model of the group management dialog (IStudioDialogService): the signed-in user's groups,
    /// or with a project id the project's groups.
    /// </summary>
    public class GroupManagementViewModel : AStudioBaseViewModel
    {
        public GroupManagementViewModel(StudioViewModel pViewModel, string pProjectId) : base(pViewModel)
        {
            ProjectId = pProjectId;
        }

        /// <summary>
        /// The project whose groups are managed; null for the signed-in user's own groups.
        /// </summary>
        public string ProjectId { get; }
    }
}
