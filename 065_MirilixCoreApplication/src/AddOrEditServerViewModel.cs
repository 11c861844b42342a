using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Mirilix.Core.Application.Properties;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Framework;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// View Model for the Add Server dialog
    /// </summary>
    public class AddOrEditServerViewModel : AStudioBaseViewModel
    {
        /// <summary>
        /// Also decides whether the URL is editable: a white-list manager fixes the server address.
        /// </summary>
        private AServerListManager _serverManager;
        private Action<ServerConfig> _completion;
        private bool _useWindowsAuth = false;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pViewModel"></param>
        /// <param name="pCompletion">Action to run when we should add/edit a server</param>
        /// <param name="pEdit">Server to edit.  Null if we are adding</param>
        public AddOrEditServerViewModel(StudioViewModel pViewModel, Action<ServerConfig> pCompletion, ServerConfig pEdit = null) :
            base(pViewModel)
        {
            _serverManager = pViewModel.ServerManager;
            _completion = pCompletion;
            Title = Resources.StrAddServer;
            IsActive = false;
            AccountIsOnline = false;

            if (pEdit != null)
            {
                // Only the account the studio is currently signed into counts as online; this
                // gates both the change-password command and the default-name update.
                AccountIsOnline = pViewModel.IsLoggedIn && pEdit.ServerURL == _serverManager.Active.ServerURL;
                IsActive = pViewModel.ServerManager.Active.ServerURL == pEdit.ServerURL;
                ServerURL = pEdit.ServerURL;
                ServerEmail = pEdit.ServerEmail;
                ServerPassword = pEdit.ServerPassword;
                // A server manager that allows Windows sign-in only forces this on even when the
                // stored mode is Native.
                UseWindowsAuth = pEdit.RequestedAuthMode == Studio.Client.SDK.StudioCredentialType.Windows ||
                    pViewModel.ServerManager.WindowsAuthenticationOnly;
                Title = Resources.StrEditServer;
            }

            // Change password is enabled only while the edited account is online, since the dialog
            // acts on the current studio user.
            ChangePasswordCommand = new RelayCommand(ChangePasswordCommandExecute, ChangePasswordCommandCanExecute, CommandManager);
            FinishCommand = new RelayCommand(FinishCommandExecute, CommandManager);

            // only show the default name, if we are logged into this account
            if (AccountIsOnline)
                OriginalDefaultName = DefaultName = pViewModel.StudioUser.Info.DefaultSessionAttendeeName;
            else
                DefaultName = Resources.StrLoginToSeeTheNameDot3X;
        }

        #region - Properties

        /// <summary>
        /// Command for Change password
        /// </summary>
        public ICommand ChangePasswordCommand { get; private set; }

        /// <summary>
        /// Command for Finish
        /// </summary>
        public ICommand FinishCommand { get; private set; }

        /// <summary>
        /// Is this account for our actual Studio login account
        /// </summary>
        public Boolean AccountIsOnline { get; set; }

        /// <summary>
        /// Gets and Sets the server URL text
        /// </summary>
        public String ServerURL { get; set; }

        /// <summary>
        /// Gets and Sets the user's username
        /// </summary>
        public String ServerEmail { get; set; }

        /// <summary>
        /// Does Password have text in it
        /// </summary>
        public Boolean HasPassword { get { return !String.IsNullOrEmpty(ServerPassword); } }

        /// <summary>
        /// Gets and Sets the user's password
        /// </summary>
        public String ServerPassword { get; set; }

        /// <summary>
        /// Title and main button label
        /// </summary>
        public String Title { get; set; }

        /// <summary>
        /// Default name for the user
        /// </summary>
        public String DefaultName { get; set; }

        /// <summary>
        /// Default name for the user
        /// </summary>
        public String OriginalDefaultName { get; set; }

        #endregion
        #region - Command Execution

        /// <summary>
        /// Executes when Change Password is clicked
        /// </summary>
        /// <param name="pObject"></param>
        private void ChangePasswordCommandExecute(object pObject)
        {
            // The change-password dialog is built from the studio view model, not from this
            // account's fields, so it applies to the signed-in user.
            StudioViewModel.Descriptor.DialogService.PresentChangePasswordDialog(new ChangePasswordViewModel(StudioViewModel));
        }

        /// <summary>
        /// Evaluated through the command manager, so the result follows AccountIsOnline at the time
        /// of the query.
        /// </summary>
        private bool ChangePasswordCommandCanExecute(object pObject)
        {
            return AccountIsOnline;
        }

        /// <summary>
        /// Executes when Sign in is clicked
        /// </summary>
        /// <param name="pObject"></param>
        private async void FinishCommandExecute(object pObject)
        {
            // Complete this task
            if (_completion != null)
                _completion(new ServerConfig(ServerURL, ServerEmail, ServerPassword, String.Empty, Studio.Client.SDK.StudioCredentialType.Native)
                {
                    RequestedAuthMode = UseWindowsAuth ?
                        Studio.Client.SDK.StudioCredentialType.Windows : Studio.Client.SDK.StudioCredentialType.Native
                });

            // Make the change if it is different
            if (AccountIsOnline && DefaultName != OriginalDefaultName)
                await StudioViewModel.StudioUser.ChangeDefaultName(DefaultName);
        }

        /// <summary>
        /// Indicates that the server URL text should be editable
        /// </summary>
        public bool CanEditServerURL { get { return !(_serverManager is ServerWhiteListManager); } }

        /// <summary>
        /// Should we request Windows Authentication
        /// </summary>
        public bool UseWindowsAuth
        {
            // The stored flag is ignored while the manager demands Windows sign-in, so the setter
            // cannot turn it off in that mode.
            get
            {
                // if we are to only EVER use Windows Auth, return true and ignore the setting
                return _serverManager.WindowsAuthenticationOnly || _useWindowsAuth;
            }
            set
            {
                _useWindowsAuth = value;
            }
        }

        /// <summary>
        /// Determines if we are to only use Windows Auth
        /// </summary>
        public bool WindowsAuthenticationOnly { get { return _serverManager.WindowsAuthenticationOnly; } }
        #endregion
    }
}
