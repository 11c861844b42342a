using System;
using System.Collections.Generic;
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
        private readonly Dictionary<string, int> _projectTabsOpened = new Dictionary<string, int>();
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
        public event EventHandler<ProjectTabsOpenedEventArgs> ProjectTabsOpenedCountUpdated;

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

        /// <summary>
        /// The number of tabs open on the project (its dashboard and its documents).
        /// </summary>
        public int ProjectTabsOpenedCount(string pProjectId)
        {
            int count;
            return pProjectId != null && _projectTabsOpened.TryGetValue(pProjectId, out count) ? count : 0;
        }

        public void AddTabCount(string pProjectId)
        {
            SetTabCount(pProjectId, ProjectTabsOpenedCount(pProjectId) + 1);
        }

        public void RemoveTabCount(string pProjectId)
        {
            SetTabCount(pProjectId, Math.Max(0, ProjectTabsOpenedCount(pProjectId) - 1));
        }

        private void SetTabCount(string pProjectId, int pCount)
        {
            if (pCount == 0)
            {
                _projectTabsOpened.Remove(pProjectId);
            }
            else
            {
                _projectTabsOpened[pProjectId] = pCount;
            }
            ProjectTabsOpenedCountUpdated?.Invoke(this, new ProjectTabsOpenedEventArgs(pProjectId, pCount));
        }

        private void StudioUserOnlineChanged(object pSender, EventArgs pArgs)
        {
            OnlineStatusUpdated?.Invoke(this, Online);
            NotifyPropertyChanged(nameof(Online));
        }
    }
}
