/*
 * Backs a dialog for adding a server configuration or editing an existing one. The constructor
 * decides whether the edited server is the one the user is currently logged in to. That decision
 * gates the change-password command and whether the real default attendee name is shown. On
 * finish, the entered fields are packed into a new ServerConfig with an auth mode picked from the
 * flags and handed to the completion callback. If the user is online and the default name was
 * edited, the new name is then pushed to the server.
 */
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.ServerManagement;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Mirilix.Core.Localization;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    using ServerConfig = Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig;
    public class AddOrEditServerViewModel : ServerViewModel
    {
        private readonly Action<ServerConfig> _completion;

        public AddOrEditServerViewModel(StudioViewModel pViewModel, Action<ServerConfig> pCompletion, ServerConfig pEdit = null) : base(pViewModel, pEdit)
        {
            _completion = pCompletion;
            Title = CoreLoc.Translated.StrAddServer;

            AccountIsOnline = false;
            if (pEdit != null)
            {
                // Online only when logged in and the edited entry's URL equals the active server's
                // URL; a new server (no pEdit) always stays offline.
                AccountIsOnline = pViewModel.IsLoggedIn && pEdit.ServerUrl == ServerManager.Active.ServerUrl;
                Title = CoreLoc.Translated.StrEditServer;
                // Going through the setter means a true value also sets RememberPassword to false,
                // while a false value changes nothing, leaving RememberPassword at its default
                // false.
                IsCloudServer = pEdit.IsCloudServer;
            }

            ChangePasswordCommand = new Framework.RelayCommand(ChangePasswordCommandExecute, ChangePasswordCommandCanExecute, CommandManager);
            FinishCommand = new RelayCommandAsync<object>(FinishCommandExecute);

            if (AccountIsOnline) // if logged in to the server
            {
                // OriginalDefaultName keeps the loaded name so FinishCommandExecute can skip the
                // server call when the name was not edited.
                OriginalDefaultName = DefaultName = pViewModel.StudioUser.Info.DefaultSessionAttendeeName;
            }
            else // otherwise if we are not logged in to the account we are editing
            {
                // Offline, DefaultName holds a placeholder and OriginalDefaultName stays null; the
                // finish step never sends the placeholder because it also requires
                // AccountIsOnline.
                DefaultName = CoreLoc.Translated.StrLoginToSeeTheNameDot3X;
            }

            DiscoverServersAuthenticationModes();
        }

        #region Commands
        public ICommand ChangePasswordCommand { get; }

        public IAsyncCommand FinishCommand { get; }
        
        #endregion

        public bool AccountIsOnline { get; set; }

        #region Properties

        public string ServerEmail { get; set; }

        private bool _rememberPassword;
        public bool RememberPassword
        {
            get { return _rememberPassword; }
            set
            {
                if (_rememberPassword != value)
                {
                    _rememberPassword = value;
                    NotifyPropertyChanged(nameof(RememberPassword));
                }
            }
        }

        public bool HasPassword => !string.IsNullOrEmpty(ServerPassword);

        public string ServerPassword { get; set; }

        public string Title { get; set; }

        public string DefaultName { get; set; }

        public string OriginalDefaultName { get; set; }

        private bool _isCloudServer;
        public bool IsCloudServer
        {
            get { return _isCloudServer; }
            set
            {
                if (_isCloudServer != value)
                {
                    _isCloudServer = value;
                    NotifyPropertyChanged(nameof(IsCloudServer));

                    // Cloud servers default to not remembering the password; any other server
                    // defaults to remembering it.
                    RememberPassword = !IsCloudServer;
                }
            }
        }

        public bool CanEditServerURL
        {
            get
            {
                // URL editing is disabled whenever the server manager is a ServerWhiteListManager.
                return !(ServerManager is ServerWhiteListManager);
            }
        }

        #endregion

        #region Commands Methods

        private void ChangePasswordCommandExecute(object pObject)
        {
            StudioViewModel.Descriptor.DialogService.PresentChangePasswordDialog(new ChangePasswordViewModel(StudioViewModel));
        }

        private bool ChangePasswordCommandCanExecute(object pObject)
        {
            return AccountIsOnline;
        }

        private async Task FinishCommandExecute(object pObject)
        {
            // save configuration
            if (_completion != null)
            {
                ServerConfig lConfig = new ServerConfig(ServerURL, ServerEmail, ServerPassword, "", StudioCredentialType.StudioCredentialsOnly, PreferencesEmail);
                lConfig.ServerName = ServerName;
                lConfig.ServerIcon = ServerIcon;
                lConfig.IsCloudServer = IsCloudServer;

                // Flags are checked in the order ADFS, Google OpenID, Windows auth; the first one
                // set wins, and with none set the mode falls back to Studio credentials,
                // overriding the type passed to the constructor.
                if (UseADFS)
                {
                    lConfig.RequestedAuthMode = StudioCredentialType.Adfs;
                }
                else if (UseGoogleOpenID)
                {
                    lConfig.RequestedAuthMode = StudioCredentialType.GoogleOpenId;
                }
                else if (UseWindowsAuth)
                {
                    lConfig.RequestedAuthMode = StudioCredentialType.ActiveDirectoryCredentialsOnly;
                }
                else
                {
                    lConfig.RequestedAuthMode = StudioCredentialType.StudioCredentialsOnly;
                }

                _completion(lConfig);
            }

            // Runs even without a completion callback, and after the callback has received the
            // config.
            if (AccountIsOnline && DefaultName != OriginalDefaultName) // the user is logged in to the server being edited
            {
                await StudioViewModel.StudioUser.ChangeDefaultAttendeeName(DefaultName);
            }
        }

        #endregion
    }
}
