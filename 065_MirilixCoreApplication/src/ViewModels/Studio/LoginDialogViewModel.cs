namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The view model of the sign-in dialog (IStudioDialogService), which signs in to the active server.
    /// </summary>
    public class LoginDialogViewModel : AStudioBaseViewModel
    {
        public LoginDialogViewModel(StudioViewModel pViewModel) : base(pViewModel)
        {
        }
    }
}
