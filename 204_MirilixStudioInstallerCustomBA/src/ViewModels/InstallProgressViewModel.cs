namespace Mirilix.Studio.Installer.CustomBA.ViewModels
{
    /// <summary>
    /// View model for the install progress page.
    /// </summary>
    public class InstallProgressViewModel : ProgressViewModel
    {
        #region constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="InstallProgressViewModel" /> class.
        /// </summary>
        /// <param name="parent">Our main view model object that is
        /// responsible for any values that Burn cannot provide.</param>
        public InstallProgressViewModel(MainWindowViewModel parent) : base(parent)
        {
        }
        #endregion
    }
}
