namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The view model of the deny-users dialog (IStudioDialogService), which refuses chosen users access to the session.
    /// </summary>
    public class DenyUsersViewModel : Mirilix.Revu.ViewModel.Core.WindowViewModel
    {
        private readonly System.WeakReference<StudioViewModel> _studioViewModelRef;

        public DenyUsersViewModel(StudioViewModel pViewModel)
        {
            _studioViewModelRef = new System.WeakReference<StudioViewModel>(pViewModel);
        }

        /// <summary>
        /// Null once the studio view model has been collected.
        /// </summary>
        public StudioViewModel StudioViewModel => _studioViewModelRef.TryGetTarget(out StudioViewModel vm) ? vm : null;
    }
}
