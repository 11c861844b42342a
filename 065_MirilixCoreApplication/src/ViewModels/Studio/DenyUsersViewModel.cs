namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The view model of the deny-users dialog (IStudioDialogService), which refuses chosen users access to the session.
    /// </summary>
    public class DenyUsersViewModel : AStudioBaseViewModel
    {
        public DenyUsersViewModel(StudioViewModel pViewModel) : base(pViewModel)
        {
        }
    }
}
