/*
 * Holds the e-mail, password and confirmation typed into the create-administrator window and
 * checks them when the user presses OK. Each setter raises its change notification and asks the OK
 * command to re-query whether it can run. InvokeOK runs three checks in a fixed order (e-mail,
 * password strength, confirmation match), shows only the first failure through the window and
 * calls Accept only when all three pass. The window must be assigned before either command
 * executes, because both commands reach it through the Window property.
 */
using Mirilix.Studio.Installer.CustomBA.ViewModels.Validations;
using System;
using System.Text.RegularExpressions;
using System.Windows;

namespace Mirilix.Studio.Installer.CustomBA.ViewModels
{
    /// <summary>
    /// View model for the create administrator account window.
    /// Validates the administrator e-mail and password input.
    /// </summary>
    public class CreateAdminViewModel : ViewModelObject
    {
        #region fields

        /// <summary>
        /// Assigned once through the Window property; null until then.
        /// </summary>
        ICreateAccountWindow window;

        /// <summary>
        /// The input field admin e-mail value.
        /// </summary>
        string adminEmail;

        /// <summary>
        /// The input field admin password value.
        /// </summary>
        string adminPassword;

        /// <summary>
        /// The input field admin password confirmation value.
        /// </summary>
        string adminPasswordVerify;

        /// <summary>
        /// Command object for Ok.
        /// </summary>
        Command ok;

        /// <summary>
        /// Command object for Cancel.
        /// </summary>
        Command cancel;
        #endregion

        #region constructors
        /// <summary>
        /// Registers the three input property names with the base class; the names must match those
        /// passed to RaisePropertyChangedEvent.
        /// </summary>
        public CreateAdminViewModel()
        {
            RegisterPropertyInitialized("AdminEmail");
            RegisterPropertyInitialized("AdminPassword");
            RegisterPropertyInitialized("AdminPasswordConfirmation");
        }
        #endregion

        #region properties

        /// <summary>
        /// Gets and sets the window associated with this view-model.
        /// </summary>
        public ICreateAccountWindow Window
        {
            // Reading the window before it has been assigned throws instead of returning null.
            get
            {
                if (null == this.window)
                {
                    throw new NullReferenceException();
                }

                return this.window;
            }

            // The window can be set only once, and never to null; a second assignment throws
            // InvalidOperationException.
            set
            {
                if (null == value)
                {
                    throw new ArgumentNullException();
                }

                if (null != this.window)
                {
                    throw new InvalidOperationException();
                }

                this.window = value;
            }
        }

        /// <summary>
        /// Gets or sets the AdminEmail input field value.
        /// </summary>
        public string AdminEmail
        {
            get
            {
                return this.adminEmail;
            }

            set
            {
                // Assigning the same string again raises no notification, so bindings are not
                // refreshed needlessly.
                if (this.adminEmail != value)
                {
                    this.adminEmail = value;
                    RaisePropertyChangedEvent("AdminEmail");
                    // Reading OK here creates the command on first use if the view has not bound
                    // to it yet.
                    this.OK.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the Admin Password input field value.
        /// </summary>
        public string AdminPassword
        {
            get
            {
                return this.adminPassword;
            }

            set
            {
                if (this.adminPassword != value)
                {
                    this.adminPassword = value;
                    RaisePropertyChangedEvent("AdminPassword");
                    // Also notifies AdminPasswordConfirmation, so anything bound to the
                    // confirmation is re-read when the password it must match changes.
                    RaisePropertyChangedEvent("AdminPasswordConfirmation");
                    this.OK.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the AdminPasswordConfirmation input field value.
        /// </summary>
        public string AdminPasswordConfirmation
        {
            get
            {
                return this.adminPasswordVerify;
            }

            set
            {
                if (this.adminPasswordVerify != value)
                {
                    this.adminPasswordVerify = value;
                    RaisePropertyChangedEvent("AdminPasswordConfirmation");
                    this.OK.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Gets the Ok command.
        /// </summary>
        public Command OK
        {
            get
            {
                if (null == this.ok)
                {
                    // Created on first read and then reused, so every caller sees the same command
                    // instance.
                    this.ok = new Command(() => { this.InvokeOK(); }, () => { return this.CanInvokeOK(); });
                }

                return this.ok;
            }

            // The setter accepts one non-null command and only while none exists; once the getter
            // has created the default command, setting throws.
            set
            {
                if (null == value)
                {
                    throw new ArgumentNullException();
                }

                if (null != this.ok)
                {
                    throw new InvalidOperationException();
                }

                this.ok = value;
            }
        }

        /// <summary>
        /// Gets the Cancel command.
        /// </summary>
        public Command Cancel
        {
            get
            {
                if (null == this.cancel)
                {
                    this.cancel = new Command(() => { this.InvokeCancel(); }, () => { return this.CanInvokeCancel(); });
                }

                return this.cancel;
            }

            set
            {
                if (null == value)
                {
                    throw new ArgumentNullException();
                }

                if (null != this.cancel)
                {
                    throw new InvalidOperationException();
                }

                this.cancel = value;
            }
        }
        #endregion

        #region methods

        private void InvokeCancel()
        {
            this.Window.Cancel();
        }

        private bool CanInvokeCancel()
        {
            return true;
        }

        /// <summary>
        /// Each check returns early on failure, so for an empty e-mail the user sees only "Please
        /// enter an Email." even if the passwords are also wrong.
        /// </summary>
        private void InvokeOK()
        {
            ValidationResultObject validationResult = null;
            validationResult = IsAdminEmailValid();
            if (!validationResult.Valid)
            {
                this.Window.ShowError(validationResult.Message);
                return;
            }

            validationResult = IsAdminPasswordValid();
            if (!validationResult.Valid)
            {
                this.Window.ShowError(validationResult.Message);
                return;
            }

            validationResult = IsAdminPasswordVerified();
            if (!validationResult.Valid)
            {
                this.Window.ShowError(validationResult.Message);
                return;
            }

            // Reached only when the e-mail, password strength and confirmation checks have all
            // passed.
            this.Window.Accept();
        }
        /// <summary>
        /// OK is always enabled; invalid input is reported when the command runs rather than by
        /// disabling the button.
        /// </summary>
        private bool CanInvokeOK()
        {
            return true;
        }

        /// <summary>
        /// Starts from the shared valid result and replaces it with a failure for an empty or null
        /// e-mail, or for one that fails IsEmailAddressValid.
        /// </summary>
        public ValidationResultObject IsAdminEmailValid()
        {
            var validationResult = ValidationResultObject.ValidResult;

            var email = this.AdminEmail;
            if (string.IsNullOrEmpty(email))
            {
                validationResult = new ValidationResultObject(false, "Please enter an Email.");
            }
            else if (!IsEmailAddressValid(email))
            {
                validationResult = new ValidationResultObject(false, "Please enter a valid Email.");
            }

            return validationResult;
        }

        /// <summary>
        /// An empty password fails first. Otherwise the regex needs 8 to 32 characters in total,
        /// with at least one uppercase letter, one lowercase letter, one digit and one character
        /// from the listed punctuation ranges. For example, "Abcdefg1" fails because it has no
        /// special character, while "Abcdef1@" passes.
        /// </summary>
        public ValidationResultObject IsAdminPasswordValid()
        {
            var validationResult = ValidationResultObject.ValidResult;

            var password = this.AdminPassword;
            if (String.IsNullOrEmpty(password))
            {
                validationResult = new ValidationResultObject(false, "Please enter a password.");

            }
            else if (!Regex.Match(password, "^(?=.*[A-Z])(?=.*[\\x21-\\x2f|\\x3a-\\x40|\\x5b-\\x60|\\x7b-\\x7e])(?=.*[0-9])(?=.*[a-z]).{8,32}$").Success)
            {
                validationResult = new ValidationResultObject(false, "Password must be in between 8 and 32 characters and " +
                   "include a lowercase letter, an uppercase letter, one number and one special character (such as @, #, $, &, /, +).");
            }

            return validationResult;
        }

        /// <summary>
        /// Only equality is checked here. Strength is left to IsAdminPasswordValid, which InvokeOK
        /// runs first.
        /// </summary>
        public ValidationResultObject IsAdminPasswordVerified()
        {
            var password = this.AdminPassword;
            var passwordConfirmation = this.AdminPasswordConfirmation;
            var validationResult = ValidationResultObject.ValidResult;

            // This is ordinal string comparison, so "Secret1!" and "secret1!" do not match.
            if (password != passwordConfirmation)
            {
                validationResult = new ValidationResultObject(false, "Cannot confirm the password you specified due to a password mismatch.");
            }

            return validationResult;
        }

        /// <summary>
        /// Matches the whole address, ignoring case. The local part is either a quoted string or
        /// letters and digits with allowed symbols and single dots, ending in a letter or digit.
        /// The domain is either four dotted 1–3 digit groups in brackets or dotted labels ending in
        /// a top-level label of 2 to 24 characters.
        /// </summary>
        private static bool IsEmailAddressValid(string address)
        {
            return Regex.IsMatch(address, "^(?(\")(\".+?(?<!\\\\)\"@)|(([0-9a-z]((\\.(?!\\.))|[-!#\\$%&'\\*\\+/=\\?\\^`\\{\\}\\|~\\w])*)(?<=[0-9a-z])@))(?(\\[)(\\[(\\d{1,3}\\.){3}\\d{1,3}\\])|(([0-9a-z][-\\w]*[0-9a-z]*\\.)+[a-z0-9][\\-a-z0-9]{0,22}[a-z0-9]))$", RegexOptions.IgnoreCase);
        }
        #endregion
    }
}
