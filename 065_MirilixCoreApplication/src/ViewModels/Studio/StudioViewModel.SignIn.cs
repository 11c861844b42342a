using System;
using System.Threading.Tasks;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Studio.Client.SDK;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The Studio view model's sign-in: the active server is asked through the SDK's StudioAuthenticator with the
    /// credentials saved for it (or given), and the signed-in account becomes the StudioUser. A refusal of the server
    /// is shown to the user and leaves no one signed in.
    /// </summary>
    public partial class StudioViewModel
    {
        private IAsyncCommand _goOnlineCommand;
        private IAsyncCommand _loginCommand;
        private IAsyncCommand _autoLoginCommand;

        /// <summary>
        /// Raised when the sign-in at start (AutoLoginCommand) has finished, signed in or not.
        /// </summary>
        public event EventHandler AutoLoginCompleted;

        /// <summary>
        /// Whether no one listens to AutoLoginCompleted yet.
        /// </summary>
        public bool IsAutoLoginCompletedNull()
        {
            return AutoLoginCompleted == null;
        }

        /// <summary>
        /// Signs in to the active server (see LoginCommandExecute).
        /// </summary>
        public IAsyncCommand LoginCommand => _loginCommand ?? (_loginCommand = new RelayCommandAsync<object>(pArg => LoginCommandExecute(),
            pArg => !IsLoggedIn && !IsBusy && IsStudioEnabled));

        /// <summary>
        /// The preferences' sign-in to the active server: the same as LoginCommand.
        /// </summary>
        public IAsyncCommand ConnectCommand => LoginCommand;

        /// <summary>
        /// Whether the Studio sign-in takes the credentials the user signed in to Revu with (a preference).
        /// </summary>
        public bool UseMyRevuLoginCredentials
        {
            get { return DradeZa.APreferences.Keg.StudioUseMyRevuLoginCredentials; }
            set
            {
                if (DradeZa.APreferences.Keg.StudioUseMyRevuLoginCredentials != value)
                {
                    DradeZa.APreferences.Keg.StudioUseMyRevuLoginCredentials = value;
                    NotifyPropertyChanged(nameof(UseMyRevuLoginCredentials));
                }
            }
        }

        /// <summary>
        /// The connection of the user signed in to Revu (set by the host); without it the Revu login credentials cannot
        /// be used.
        /// </summary>
        public StudioNamedUserTokenProvider TokenProvider { get; set; }

        /// <summary>
        /// Whether the Revu login credentials can be used for the Studio sign-in (the host hands its token provider).
        /// </summary>
        public bool CanUseMyRevuLoginCredentials => TokenProvider != null;

        /// <summary>
        /// Whether, for the server's address, the Revu login is taken in place of the credentials saved for the server
        /// (set by the host); without it the saved credentials are kept.
        /// </summary>
        public Func<StudioEndpoint, bool> AlwaysOverwriteSavedCredentialsCondition { get; set; }

        /// <summary>
        /// Signs in to the active server with the credentials saved for it, or, when none are saved, opens the sign-in
        /// dialog; with the Revu login credentials in use, the Revu user's connection is taken.
        /// </summary>
        public async Task LoginCommandExecute()
        {
            Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig server = ServerListManager?.Active;
            if (UsesRevuLogin(server) && await LoginWithRevuCredentials())
            {
                return;
            }
            if (HasSavedCredentials(server))
            {
                await Login(server.GetCredentials());
                return;
            }

            await Descriptor.DialogService.PresentLoginDialog(new LoginDialogViewModel(this), null);
        }

        /// <summary>
        /// The sign-in at start: the active server is asked with the credentials saved for it; nothing happens when none
        /// are saved, and a refusal is only logged. AutoLoginCompleted is raised at the end.
        /// </summary>
        public IAsyncCommand AutoLoginCommand => _autoLoginCommand ?? (_autoLoginCommand = new RelayCommandAsync<object>(async pArg =>
        {
            try
            {
                Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig server = ServerListManager?.Active;
                if (!IsLoggedIn && IsStudioEnabled && UsesRevuLogin(server))
                {
                    await LoginWithRevuCredentials(true);
                }
                else if (!IsLoggedIn && IsStudioEnabled && HasSavedCredentials(server))
                {
                    await Login(server.GetCredentials(), true);
                }
            }
            finally
            {
                AutoLoginCompleted?.Invoke(this, EventArgs.Empty);
            }
        }, pArg => !IsBusy));

        /// <summary>
        /// Takes the signed-in user online again: the active server is asked with the credentials saved for it, for the
        /// signed-in account.
        /// </summary>
        public IAsyncCommand GoOnlineCommand => _goOnlineCommand ?? (_goOnlineCommand = new RelayCommandAsync<object>(async pArg =>
        {
            StudioUser user = StudioUser;
            Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig server = ServerListManager?.Active;
            if (user == null || user.Online || server == null)
            {
                return;
            }

            IAuthenticatedStudioConnection connection = await Authenticate(server.GetCredentials(), user.Info.Id.Value, false);
            if (connection != null)
            {
                user.GoOnline(connection);
            }
        }, pArg => IsLoggedIn && !Online && !IsBusy));

        /// <summary>
        /// Makes sure the user is signed in, then runs pOnLoggedIn: when nobody is signed in, the active server is
        /// asked with the Revu login or the credentials saved for it, and when neither signs in the sign-in dialog
        /// opens (unless pSkipLoginDialog), running pOnLoggedIn once it is confirmed. A refusal is shown to the user
        /// (logged only with pQuiet).
        /// </summary>
        public async Task LoginCheckCredentials(Func<Task> pOnLoggedIn = null, bool pQuiet = false, bool pSkipLoginDialog = false)
        {
            if (!IsLoggedIn)
            {
                Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig server = ServerListManager?.Active;
                if (UsesRevuLogin(server))
                {
                    await LoginWithRevuCredentials(pQuiet);
                }
                if (!IsLoggedIn && HasSavedCredentials(server))
                {
                    await Login(server.GetCredentials(), pQuiet);
                }
                if (!IsLoggedIn)
                {
                    if (!pSkipLoginDialog)
                    {
                        await Descriptor.DialogService.PresentLoginDialog(new LoginDialogViewModel(this), pOnLoggedIn);
                    }
                    return;
                }
            }

            if (pOnLoggedIn != null)
            {
                await pOnLoggedIn();
            }
        }

        /// <summary>
        /// Signs in to the active server with the credentials; true when signed in. A refusal is shown to the user
        /// (logged only with pQuiet).
        /// </summary>
        public async Task<bool> Login(StudioCredentials pCredentials, bool pQuiet = false)
        {
            IAuthenticatedStudioConnection connection = await Authenticate(pCredentials, null, pQuiet);
            if (connection == null)
            {
                return false;
            }

            SignIn(connection);
            return true;
        }

        /// <summary>
        /// Signs in with the connection of the user signed in to Revu; true when signed in. A failure is shown to the
        /// user (logged only with pQuiet).
        /// </summary>
        private async Task<bool> LoginWithRevuCredentials(bool pQuiet = false)
        {
            IAuthenticatedStudioConnection connection;
            IsBusy = true;
            try
            {
                connection = await TokenProvider.GetAuthConnection();
            }
            catch (Exception ex)
            {
                StudioLogger?.ErrorException("Exception signing in to studio with the Revu login.", ex);
                if (!pQuiet)
                {
                    await Descriptor.DialogService.PresentMessage(ex.Message, DialogMessageEnum.Err);
                }
                return false;
            }
            finally
            {
                IsBusy = false;
            }

            if (connection == null)
            {
                return false;
            }
            SignIn(connection);
            return true;
        }

        /// <summary>
        /// Whether the sign-in to the server takes the Revu login: the preference is on, the host hands the Revu
        /// user's connection, and either nothing is saved for the server or the host has the Revu login overwrite it.
        /// </summary>
        private bool UsesRevuLogin(Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig pServer)
        {
            if (pServer == null || !CanUseMyRevuLoginCredentials || !UseMyRevuLoginCredentials)
            {
                return false;
            }
            StudioEndpoint endpoint = Endpoint;
            return !HasSavedCredentials(pServer) || (endpoint != null && AlwaysOverwriteSavedCredentialsCondition?.Invoke(endpoint) == true);
        }

        private void SignIn(IAuthenticatedStudioConnection connection)
        {
            ServerConfiguration serverConfiguration = (connection as AuthenticatedStudioConnection)?.ServerConfiguration ?? new ServerConfiguration(StudioLogger);
            var user = new StudioUser(connection.UserInfo, connection.UserInfo.Id.Value, Descriptor.UserAgent, Descriptor.StudioBehaviors, serverConfiguration, StudioLogger);
            user.GoOnline(connection);
            StudioUser = user;
        }

        /// <summary>
        /// Makes the server of the address the active one, signing out of the one before, and signs in to it with the
        /// credentials saved for it unless someone is signed in to it already; true when signed in to it.
        /// </summary>
        public async Task<bool> TryLoginServer(string pServer)
        {
            if (string.IsNullOrEmpty(pServer))
            {
                return false;
            }

            if (!Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig.ServerUrlEquals(pServer, ActiveServer))
            {
                await Logout();
                SetActive(pServer);
            }

            if (IsLoggedIn)
            {
                return true;
            }

            Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig server = ServerListManager?.Active;
            return HasSavedCredentials(server) && await Login(server.GetCredentials());
        }

        /// <summary>
        /// Signs the user out (see LogoutCommand) and ends the sign-in of the connection's own authenticator, with its
        /// browser cookies when pClearCookies is set.
        /// </summary>
        public async Task SignOut(bool pClearCookies)
        {
            var authenticator = StudioUser?.AuthenticatedConnection?.ExpiringAuthenticator;
            await Logout();
            if (authenticator != null)
            {
                await authenticator.Logout(pClearCookies);
            }
        }

        private static bool HasSavedCredentials(Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig pServer)
        {
            return pServer != null && (pServer.RequestedAuthMode != StudioCredentialType.StudioCredentialsOnly
                || (!string.IsNullOrEmpty(pServer.ServerEmail) && pServer.HasPassword));
        }

        private async Task<IAuthenticatedStudioConnection> Authenticate(StudioCredentials pCredentials, string pExpectedEmail, bool pQuiet)
        {
            StudioEndpoint endpoint = Endpoint;
            if (endpoint == null || pCredentials == null)
            {
                return null;
            }

            IsBusy = true;
            try
            {
                var hostnameProvider = new DiscoveryHostnameProvider(endpoint.Value, StudioLogger);
                var authenticator = new StudioAuthenticator(StudioLogger, endpoint, Descriptor.UserAgent, Descriptor.StudioBehaviors, hostnameProvider);
                return await authenticator.Authenticate(pCredentials, pExpectedEmail);
            }
            catch (Exception ex)
            {
                StudioLogger?.ErrorException("Exception signing in to studio.", ex);
                if (!pQuiet)
                {
                    await Descriptor.DialogService.PresentMessage(ex.Message, DialogMessageEnum.Err);
                }
                return null;
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
