namespace Mirilix.Studio.Installer.CustomBA.ViewModels
{
    /// <summary>
    /// View model for the uninstall successful page.
    /// </summary>
    public class UninstallSuccessfulViewModel : ViewModelObject
    {
        #region fields

        /// <summary>
        /// The main view model object that contains
        /// all installer properties.
        /// </summary>
        private readonly MainWindowViewModel parent;
        #endregion

        #region constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="UninstallSuccessfulViewModel" /> class.
        /// </summary>
        /// <param name="parent">Our main view model object that is
        /// responsible for any values that Burn cannot provide.</param>
        public UninstallSuccessfulViewModel(MainWindowViewModel parent)
        {
            // Held but not read anywhere in this class.
            this.parent = parent;
        }
        #endregion

    }
}
