using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    using ServerConfig = Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig;

    /// <summary>
    /// The fields of a server entry as the add/edit server dialog shows them: its address, name,
    /// icon, preferences e-mail and the sign-in method asked for, taken from the entry edited.
    /// </summary>
    public class ServerViewModel : AStudioBaseViewModel
    {
        private bool _useADFS;
        private bool _useGoogleOpenID;
        private bool _useWindowsAuth;

        public ServerViewModel(StudioViewModel pViewModel, ServerConfig pServer) : base(pViewModel)
        {
            if (pServer != null)
            {
                ServerURL = pServer.ServerUrl;
                ServerName = pServer.ServerName;
                ServerIcon = pServer.ServerIcon;
                PreferencesEmail = pServer.PreferencesEmail;
                _useADFS = pServer.RequestedAuthMode == StudioCredentialType.Adfs;
                _useGoogleOpenID = pServer.RequestedAuthMode == StudioCredentialType.GoogleOpenId;
                _useWindowsAuth = pServer.RequestedAuthMode == StudioCredentialType.ActiveDirectoryCredentialsOnly;
            }
        }

        protected IServerListManager ServerManager => StudioViewModel.ServerListManager;

        public string ServerURL { get; set; }

        public string ServerName { get; set; }

        public string ServerIcon { get; set; }

        public string PreferencesEmail { get; set; }

        public bool UseADFS
        {
            get { return _useADFS; }
            set
            {
                if (_useADFS != value)
                {
                    _useADFS = value;
                    NotifyPropertyChanged(nameof(UseADFS));
                }
            }
        }

        public bool UseGoogleOpenID
        {
            get { return _useGoogleOpenID; }
            set
            {
                if (_useGoogleOpenID != value)
                {
                    _useGoogleOpenID = value;
                    NotifyPropertyChanged(nameof(UseGoogleOpenID));
                }
            }
        }

        public bool UseWindowsAuth
        {
            get { return _useWindowsAuth; }
            set
            {
                if (_useWindowsAuth != value)
                {
                    _useWindowsAuth = value;
                    NotifyPropertyChanged(nameof(UseWindowsAuth));
                }
            }
        }

        /// <summary>
        /// Takes the sign-in method that the server list fixes for every server (a deployment that allows only ADFS,
        /// OpenID or Windows sign-in) as the one asked for.
        /// </summary>
        protected void DiscoverServersAuthenticationModes()
        {
            if (ServerManager == null)
            {
                return;
            }

            if (ServerManager.ADFSAuthenticationOnly)
            {
                UseADFS = true;
            }
            else if (ServerManager.OpenIDAuthenticationOnly)
            {
                UseGoogleOpenID = true;
            }
            else if (ServerManager.WindowsAuthenticationOnly)
            {
                UseWindowsAuth = true;
            }
        }
    }
}
