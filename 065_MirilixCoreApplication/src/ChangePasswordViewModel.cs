/*
 * Drives a password-change dialog. It takes the active server from the StudioViewModel's server
 * list manager at construction and enables the command only when the new and verify passwords
 * match. It then sends a ChangePasswordDto through StudioUser.ChangePassword. The outcome is shown
 * in a dialog, and SuccessfullyChangedPassword becomes true only after a change that did not
 * throw.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Studio.Client.SDK.ServerManagement;
using System;
using System.Threading.Tasks;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.API.Model;

namespace Mirilix.Core.Application
{
    public class ChangePasswordViewModel : AStudioBaseViewModel
    {
        #region Private member fields

        private Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig _activeServerConfig = null;
        private bool _successfullyChangedPassword = false;

        #endregion

        #region Properties - BindingProperties

        public IAsyncCommand OkCommand { get; private set; }

        /// <summary>
        /// NewPassword and VerifyPassword are plain auto-properties with no change notification, so
        /// the view must push their values in before the command runs.
        /// </summary>
        public string NewPassword
        {
            get; set;
        }

        public string VerifyPassword
        {
            get; set;
        }

        public bool SuccessfullyChangedPassword
        {
            get
            {
                return _successfullyChangedPassword;
            }
            set
            {
                _successfullyChangedPassword = value;
                NotifyPropertyChanged(nameof(SuccessfullyChangedPassword));
            }
        }

        public Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig Active
        {
            get { return _activeServerConfig; }
            set { _activeServerConfig = value; }
        }

        public string ServerURL
        {
            get
            {
                return _activeServerConfig.ServerUrl;
            }
        }

        public string ServerEmail
        {
            get
            {
                return _activeServerConfig.ServerEmail;
            }
        }

        #endregion

        #region

        public ChangePasswordViewModel(StudioViewModel pViewModel) : base(pViewModel)
        {
            // This is a snapshot: if the manager's Active is later replaced, this view model keeps
            // the old config. ServerURL and ServerEmail throw if no server was active.
            _activeServerConfig = pViewModel.ServerListManager.Active;
            OkCommand = new RelayCommandAsync<object>(OkCommandExecute, OkCommandCanExecute);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Two null passwords count as equal. A mismatch shows an error dialog every time this
        /// runs, including each time the command asks CanExecute.
        /// </summary>
        private bool CheckNewAndVerify()
        {
            bool toReturn = false;
            if (NewPassword == VerifyPassword)
                toReturn = true;
            else
                StudioViewModel.Descriptor.DialogService.PresentMessage(CoreLoc.Regional.StrPassMismatch, DialogMessageEnum.Err);
            return toReturn;
        }

        #endregion

        #region Command Functions

        private bool OkCommandCanExecute(object pObject)
        {
            return CheckNewAndVerify();
        }

        /// <summary>
        /// The old password arrives as the command parameter, so a parameter that is not a string
        /// gives a null OldPassword. The user name sent is the server email.
        /// </summary>
        private async Task OkCommandExecute(object pObject)
        {
            ChangePasswordDto passwordDto = new ChangePasswordDto()
            {
                UserName = ServerEmail,
                NewPassword = NewPassword,
                OldPassword = pObject as string,
                ConfirmPassword = VerifyPassword
            };
            string message = CoreLoc.Regional.StrSuccessfullyChangedPassword;
            bool error = false;
            try
            {
                await StudioViewModel.StudioUser.ChangePassword(passwordDto);
            }
            catch (Exception ex)
            {
                // Any exception's message replaces the success text and marks the result as an
                // error.
                message = ex.Message;
                error = true;
            }
            await StudioViewModel.Descriptor.DialogService.PresentMessage(message, error ? DialogMessageEnum.Err : DialogMessageEnum.Info);
            // The flag is set only after the message task has been awaited, so listeners react
            // after the dialog call completes.
            if (!error)
            {
                SuccessfullyChangedPassword = true;
            }
        }

        #endregion
    }
}
