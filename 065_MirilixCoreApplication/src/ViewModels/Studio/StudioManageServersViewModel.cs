using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    using ServerConfig = Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig;

    /// <summary>
    /// The server list of the collaboration preferences: the selected server and the commands that add,
    /// edit, remove and save the servers of the studio view model's server list.
    /// </summary>
    public class StudioManageServersViewModel : AStudioBaseViewModel
    {
        private ServerConfig _selectedServer;

        public StudioManageServersViewModel(StudioViewModel pViewModel) : base(pViewModel)
        {
            LaunchAddServerCommand = new RelayCommand<object>(LaunchAddServerCommandExecute);
            LaunchEditServerCommand = new RelayCommand<object>(LaunchEditServerCommandExecute, pArg => SelectedServer != null);
            RemoveServerCommand = new RelayCommand<object>(RemoveServerCommandExecute, pArg => SelectedServer != null);
            SaveCommand = new RelayCommand<object>(pArg => ServerManager.Save());
        }

        public IServerListManager ServerManager => StudioViewModel.ServerListManager;

        public ServerConfig SelectedServer
        {
            get { return _selectedServer; }
            set
            {
                if (_selectedServer != value)
                {
                    _selectedServer = value;
                    NotifyPropertyChanged(nameof(SelectedServer));
                }
            }
        }

        public RelayCommand<object> LaunchAddServerCommand { get; }

        public RelayCommand<object> LaunchEditServerCommand { get; }

        public RelayCommand<object> RemoveServerCommand { get; }

        public RelayCommand<object> SaveCommand { get; }

        private void LaunchAddServerCommandExecute(object pObject)
        {
            StudioViewModel.Descriptor.DialogService.PresentAddServerDialog(new AddOrEditServerViewModel(StudioViewModel, pConfig =>
            {
                if (ServerManager.AddServer(pConfig))
                {
                    SelectedServer = pConfig;
                    NotifyPropertyChanged(nameof(ServerManager));
                }
            }));
        }

        private void LaunchEditServerCommandExecute(object pObject)
        {
            ServerConfig source = SelectedServer;
            StudioViewModel.Descriptor.DialogService.PresentEditServerDialog(new AddOrEditServerViewModel(StudioViewModel, pConfig =>
            {
                if (ServerManager.EditServer(source, pConfig))
                {
                    SelectedServer = pConfig;
                    NotifyPropertyChanged(nameof(ServerManager));
                }
            }, source));
        }

        private void RemoveServerCommandExecute(object pObject)
        {
            if (ServerManager.RemoveServer(SelectedServer))
            {
                SelectedServer = null;
                NotifyPropertyChanged(nameof(ServerManager));
            }
        }
    }
}
