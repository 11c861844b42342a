/*
 * Maps each dialog request of IRegistrationUIProvider to a concrete Windows dialog, building a new
 * instance on every call. The overloads taking a registration, brand manager or language ignore
 * them and return the same forms as the parameterless ones; only the second progress overload
 * passes its strings on.
 */
using Mirilix.Core.Registration.Dependencies;
using Mirilix.Core.Registration;
using Mirilix.Core.Utilities.Brand;
using Mirilix.Core.Utilities.Dependencies;
using IUIProgressWindow = Mirilix.Core.Utilities.Dependencies.IUIProgressWindow;

namespace Mirilix.Windows.Registration.Dependencies
{
    public class WinRegistrationUIProvider : IRegistrationUIProvider
    {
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

        /// <summary>
        /// IUIProgressWindow here is the alias from the using block, a different interface from the
        /// one the later overload returns, so the two progress dialogs are different types.
        /// </summary>
        public IUIProgressWindow CreateProgressDialog(string pTitle)
        {
            return new WinProgressDialog(pTitle);
        }

        public IRegistrationDialog CreateRegistrationDialog(IRegistration registration, IBrandManager brand)
        {
            return new FormRegistration2();
        }

        public IAuthorizationDialog CreateAuthorationSelectionDialog(IRegistration registration, IBrandManager brand, string language)
        {
            return new FormSoftwareAuthorize2();
        }

        public IAuthorizationDialog CreateManualAuthorizationDialog(IRegistration registration, IBrandManager brand)
        {
            return new FormAuthManual2();
        }

        public IRegistrationFinishDialog CreateFinishRegistrationDialog(IRegistration registration, IBrandManager brand, string msgComplete)
        {
            return new FormFinishReg2();
        }

        /// <summary>
        /// Fully qualified because another WinProgressDialog and IUIProgressWindow are reachable by
        /// the short names in this file.
        /// </summary>
        public Mirilix.Core.Registration.Dependencies.IUIProgressWindow CreateProgressDialog(string pTitle, string msgComplete)
        {
            return new Mirilix.Core.Registration.Dialogs.WinProgressDialog(pTitle, msgComplete);
        }

        public IRegistrationOpenIDDialog CreateOpenIDLoginDialog()
        {
            return new Mirilix.Core.Registration.Dialogs.OpenIDLogin();
        }
    }
}
