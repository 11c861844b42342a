using System;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The Studio application view model: the host's descriptor, the server list, the logger and
    /// the signed-in user, which the project, session and dialog view models read.
    /// </summary>
    public partial class StudioViewModel : ApplicationViewModel
    {
        private StudioUser _studioUser;

        public StudioViewModel(IStudioDescriptor pDescriptor, IServerListManager pServerListManager, IStudioLogger pLogger)
            : base(pDescriptor.MainThreadInvoker)
        {
            Descriptor = pDescriptor;
            ServerListManager = pServerListManager;
            StudioLogger = pLogger;
        }

        public event EventHandler<StudioUser> StudioUserUpdated;
        public event EventHandler<bool?> LoggedInStatusUpdated;
        public event EventHandler<bool?> OnlineStatusUpdated;

        public IStudioDescriptor Descriptor { get; }

        public IServerListManager ServerListManager { get; }

        public IStudioLogger StudioLogger { get; }

        /// <summary>
        /// The signed-in user; null while no one is signed in.
        /// </summary>
        public StudioUser StudioUser
        {
            get { return _studioUser; }
            private set
            {
                if (_studioUser == value)
                {
                    return;
                }
                if (_studioUser != null)
                {
                    _studioUser.OnlineChanged -= StudioUserOnlineChanged;
                }
                _studioUser = value;
                if (_studioUser != null)
                {
                    _studioUser.OnlineChanged += StudioUserOnlineChanged;
                }
                StudioUserUpdated?.Invoke(this, _studioUser);
                LoggedInStatusUpdated?.Invoke(this, IsLoggedIn);
                OnlineStatusUpdated?.Invoke(this, Online);
                NotifyPropertyChanged(nameof(StudioUser));
                NotifyPropertyChanged(nameof(IsLoggedIn));
                NotifyPropertyChanged(nameof(Online));
            }
        }

        public bool IsLoggedIn => StudioUser != null;

        public bool Online => StudioUser?.Online == true;

        /// <summary>
        /// The active server's address, which the ids of its projects and sessions are made with.
        /// </summary>
        public StudioEndpoint Endpoint
        {
            get
            {
                string url = ServerListManager?.Active?.ServerUrl;
                return string.IsNullOrEmpty(url) ? null : new StudioEndpoint(url);
            }
        }

        public ServerConfiguration ServerConfiguration => StudioUser?.ServerConfiguration;

        private void StudioUserOnlineChanged(object pSender, EventArgs pArgs)
        {
            OnlineStatusUpdated?.Invoke(this, Online);
            NotifyPropertyChanged(nameof(Online));
        }
    }
}
