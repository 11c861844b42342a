namespace Mirilix.Studio.Installer.CustomBA.ViewModels
{
    /// <summary>
    /// View model for loading page.
    /// </summary>
    public class LoadingViewModel : ViewModelObject
    {
        #region constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="LoadingViewModel" /> class.
        /// </summary>
        public LoadingViewModel(MainWindowViewModel parent)
        {
        }
        #endregion

    }
}
