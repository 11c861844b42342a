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

        /// <summary>
        /// The form the welcome wizard creates; the dialog reads neither flag.
        /// </summary>
        public LoginDialogViewModel(StudioViewModel pViewModel, bool pIsReauthenticating, bool pIsOfflineLogin) : this(pViewModel)
        {
        }
    }
}
