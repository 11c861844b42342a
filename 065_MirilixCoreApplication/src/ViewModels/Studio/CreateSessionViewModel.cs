namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The view model of the create-session dialog and the session options dialog (IStudioDialogService), which create or set up a session of the signed-in user.
    /// </summary>
    public class CreateSessionViewModel : AStudioBaseViewModel
    {
        public CreateSessionViewModel(StudioViewModel pViewModel) : base(pViewModel)
        {
        }
    }
}
