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
        /// A sign-in that asks again for the signed-in account's password, or that signs in for offline
        /// use; the welcome wizard's first sign-in is neither.
        /// </summary>
        public LoginDialogViewModel(StudioViewModel pViewModel, bool pIsReauthenticating, bool pIsOfflineLogin) : base(pViewModel)
        {
            IsReauthenticating = pIsReauthenticating;
            IsOfflineLogin = pIsOfflineLogin;
        }

        public bool IsReauthenticating { get; }

        public bool IsOfflineLogin { get; }
    }
}
