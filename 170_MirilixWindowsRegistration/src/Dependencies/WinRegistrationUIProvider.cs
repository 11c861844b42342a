using Mirilix.Core.Registration.Dependencies;
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.Windows.Registration.Dependencies
{
    /// <summary>
    /// Maps each dialog the core registration flow asks for to its Windows Forms implementation.
    /// </summary>
    public class WinRegistrationUIProvider : IRegistrationUIProvider
    {
        /// <summary>
        /// Each call returns a new form; disposing it is up to the caller.
        /// </summary>
        public IRegistrationDialog CreateRegistrationDialog()
        {
            return new FormRegistration2();
        }

        public IRegDialogBase CreateAuthorationSelectionDialog()
        {
            return new FormSoftwareAuthorize2();
        }

        public IRegDialogBase CreateManualAuthorizationDialog()
        {
            return new FormAuthManual2();
        }

        public IFinishRegDialog CreateFinishRegistrationDialog()
        {
            return new FormFinishReg2();
        }

        public IUIProgressWindow CreateProgressDialog(string pTitle)
        {
            return new WinProgressDialog(pTitle);
        }
    }
}
