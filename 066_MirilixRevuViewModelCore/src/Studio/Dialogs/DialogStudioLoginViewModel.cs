/*
 * Holds the data for a log-in window: an email address, seeded by the constructor and editable
 * with change notification, and a localized title.
 */
using Mirilix.Core.Localization;

namespace Mirilix.Revu.ViewModel.Core.Studio.Dialogs
{
    public class DialogStudioLoginViewModel : WindowViewModel
    {
        #region Construction

        public DialogStudioLoginViewModel(string pLoginEmail)
        {
            _loginEmail = pLoginEmail;
        }

        #endregion //Construction

        #region Properties

        #region Public Properties

        public string LoginEmail
        {
            get { return _loginEmail; }
            set
            {
                if (_loginEmail != value)
                {
                    _loginEmail = value;
                    RaisePropertyChanged(nameof(LoginEmail));
                }
            }
        }

        /// <summary>
        /// Computed on each read rather than stored, and has no setter.
        /// </summary>
        public override string Title
        {
            get { return CoreLoc.Translated.StrLogIn; }
        }

        #endregion //Public Properties

        #endregion //Properties

        #region Fields

        private string _loginEmail;

        #endregion //Fields
    }
}
