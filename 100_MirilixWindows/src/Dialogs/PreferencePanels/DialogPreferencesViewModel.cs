/*
 * Backs the Studio servers preference panel. It shows the configured servers as display items,
 * keeps the add, edit and delete buttons in step with the selection, runs login, logout and server
 * switches, and writes the chosen server, server order and display name back when the dialog
 * applies. ServersList is rebuilt from the private StudioManageServersViewModel whenever the
 * studio view model reports a new server list or its ServerManager is replaced. The selection is
 * copied into that view model before its add, edit, remove or save commands run. UpdateSettings
 * expects Server to name an existing server URL, which ValidateSettings checks.
 */
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using DradeZa;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Studio.Client.SDK.ServerManagement;
using Mirilix.Windows.Dialogs.Preferences;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Tabs.Studio;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using MessageBoxResult = System.Windows.MessageBoxResult;
using Mirilix.Framework.DMS;

namespace Mirilix.Windows.Dialogs.PreferencePanels
{
	using Redline = Mirilix.Framework.Redline;

	public sealed class PreferencePanelStudioServersViewModel : WindowViewModel, IDisposable
    {
        #region accessors

        /// <summary>
        /// Display items rebuilt in full by UpdateServerList. ReorderServers treats the order of
        /// this collection as the target order when it saves.
        /// </summary>
        public RangeObservableCollection<ServerConfigItem> ServersList
        {
            get;
            set;
        } = new RangeObservableCollection<ServerConfigItem>();
        /// <summary>
        /// Server URL strings from the studio view model's ServerListManager, kept without
        /// duplicates by UpdateServers.
        /// </summary>
        public RangeObservableCollection<string> Servers
		{
			get; 
			set;
		} = new RangeObservableCollection<string>();

        private readonly DMS.IWinDMSManager _dmsManager;
		#endregion accessors

		#region Member Variables
		/// <summary>
		/// Owns ServerManager and the add, edit, remove and save commands. Their CanExecute reads
		/// its SelectedServer, so that is set before each call.
		/// </summary>
		private readonly StudioManageServersViewModel _viewModel;
		private readonly StudioViewModel _studioViewModel;
		private readonly DialogPreferencesViewModel _parentViewModel;
        
		private ServerConfigItem _selectedServer;
		#endregion Member Variables

		#region ctor

		/// <summary>
		/// The commands are created before LoadSettings because LoadSettings reaches
		/// RefreshButtonState and the SelectedServer setter. Those call RaiseCanExecuteChanged on
		/// the profile commands and would throw on null ones.
		/// </summary>
		public PreferencePanelStudioServersViewModel(DialogPreferencesViewModel parent, DMS.IWinDMSManager dmsManager)
		{
            _dmsManager = dmsManager;
            _parentViewModel = parent;
			_viewModel = new StudioManageServersViewModel(Tabs.Studio.StudioManager.Instance.StudioViewModel);
			_viewModel.PropertyChanged += ViewModelOnPropertyChanged;
			_studioViewModel = StudioManager.Instance.StudioViewModel;
            _studioViewModel.ServerListUpdated += OnServerListUpdated;
			ManageServersCommand = new RelayCommand<object>(a => ManageServers());
			// Notification preferences and offline access stay disabled while Studio is not
			// enabled.
			NotificationPreferencesCommand = new RelayCommandAsync<object>(async a => await NotificationPreferences(),
				b => _studioViewModel.IsStudioEnabled);
			OfflineAccessCommand = new RelayCommand<object>(a => LaunchOfflineAccess(),
				b => _studioViewModel.IsStudioEnabled);
			LoginCommand = new RelayCommandAsync<object>(async a => await Login(), s => CanLogin());
			LogoutCommand = new RelayCommandAsync<object>(async a => await Logout(), s => CanLogout());
			AddProfileCommand = new RelayCommand<object>( (object e) => AddProfile(), s => CanAddProfile());
			EditProfileCommand = new RelayCommand<object>((object e) => EditProfile(), s => CanEditProfile());
			DeleteProfileCommand = new RelayCommand<object>((object e) => DeleteProfile(), s => CanDeleteProfile());
			
			LoadSettings();
		}

        protected Tabs.Studio.StudioPanel StudioPanel
        {
            get
            {
                // Requires the "Studio" dock tab to be a DockTabStudio. Otherwise the as-cast
                // yields null and reading StudioPanel throws.
                return (Redline.Core.DockTabs["Studio"] as Tabs.DockTabStudio).StudioPanel;
            }
        }

		/// <summary>
		/// Loads the relevant settings into the panel's local state.
		/// </summary>
		private void LoadSettings()
        {
            UpdateServerList();
			UpdateServerTextbox();
			// The server field is editable only while offline and while Studio is not disabled.
			ServerEnabled = !_studioViewModel.Online && !StudioManager.Instance.StudioDisabled;

            if (_studioViewModel.IsLoggedIn)
            {
                DisplayName = _studioViewModel.StudioUser.Info.DefaultSessionAttendeeName;
                // Copies the signed-in user's default attendee name into preferences right away,
                // not just when UpdateSettings runs.
                APreferences.Keg.SessionUserName = DisplayName;
            }
            else
            {
                DisplayName = string.Empty;
            }
		}

		private void OnServerListUpdated(object sender, Mirilix.Studio.Client.SDK.Providers.ServerListUpdatedEventArgs e)
		{
			UpdateServerList();
		}

		private void UpdateServerList()
		{
			// The clear and every add are batched between SuspendNotification and
			// ResumeNotification.
			ServersList.SuspendNotification();
			ServersList.Clear();

			// With no active server the URL is empty, so no item is marked active or connected
			// unless a server URL is itself empty.
			var activeUrl = _viewModel.ServerManager.Active != null ? _viewModel.ServerManager.Active.ServerUrl : string.Empty;

			foreach (var server in _viewModel.ServerManager.Servers)
			{
				var item = new ServerConfigItem(server);
				item.IsActiveServer = string.Equals(server.ServerUrl, activeUrl, StringComparison.CurrentCultureIgnoreCase);
				ServersList.Add(item);

				// An item counts as connected only when it is the active server and the user is
				// logged in. Edit and delete checks read this flag.
				if (string.Equals(server.ServerUrl, activeUrl, StringComparison.CurrentCultureIgnoreCase) && _studioViewModel.IsLoggedIn)
				{
					item.IsServerConnected = true;
				}
				else
				{
					item.IsServerConnected = false;
				}

				// Reference comparison with the config selected in _viewModel. A match restores
				// the selection on the newly built item. If nothing matches, SelectedServer keeps
				// the item from the previous build.
				if (server == _viewModel.SelectedServer)
				{
					SelectedServer = item;
				}
			}
			ServersList.ResumeNotification();

			// Runs after ResumeNotification so that the counts and the selection reflect the
			// rebuilt list.
			RefreshButtonState();

			UpdateServers();
		}

		/// <summary>
		/// Computes the three button flags. With no selection, only Add can be enabled. Delete is
		/// turned off when the only server is the default URL, or when the selection equals the
		/// saved preference URL. For example, a selection equal to APreferences.Keg.StudioURL
		/// cannot be deleted, even though RemoveServerCommand allows it.
		/// </summary>
		private void RefreshButtonState()
		{
			var serverCount = ServersList.Count;
			if(_viewModel.SelectedServer == null)
			{
				DeleteProfileEnabled = false;
				EditProfileEnabled = false;
				AddProfileEnabled = _viewModel.LaunchAddServerCommand.CanExecute(null);
				return;
			}
			var canSelect = serverCount > 0;
			AddProfileEnabled = _viewModel.LaunchAddServerCommand.CanExecute(null);
			DeleteProfileEnabled = _viewModel.RemoveServerCommand.CanExecute(null);
			// Edit needs a selection that is not the connected server.
			EditProfileEnabled = canSelect && SelectedServer != null && !SelectedServer.IsServerConnected;

			if (serverCount == 1 && string.Equals(ServersList[0].Text, APreferences.Keg.StudioURL_Default, StringComparison.CurrentCultureIgnoreCase))
			{
				DeleteProfileEnabled = false;
			}

			if(string.Equals(_viewModel.SelectedServer.ServerUrl, APreferences.Keg.StudioURL, StringComparison.CurrentCultureIgnoreCase))
			{
				DeleteProfileEnabled = false;
			}
		}

		private void ViewModelOnPropertyChanged(object pSender, System.ComponentModel.PropertyChangedEventArgs pEventArgs)
		{
            // Reacts only when the ServerManager instance itself changes, not to other property
            // changes.
            if (pEventArgs.PropertyName == nameof(_viewModel.ServerManager))
			{
				UpdateServerList();
			}
		}

		/// <summary>
		/// Pushes the selection into _viewModel so that RemoveServerCommand.CanExecute sees it.
		/// EditProfileCommand is raised explicitly because CanEditProfile reads SelectedServer
		/// directly, and the flag setters raise only when their value changes.
		/// </summary>
		private void SelectedServerChanged()
		{
			var selectedServer = SelectedServer;
			_viewModel.SelectedServer = selectedServer != null ? selectedServer.ServerConfig : null;

			RefreshButtonState();
			DeleteProfileCommand.RaiseCanExecuteChanged();
			EditProfileCommand.RaiseCanExecuteChanged();
        }

        #endregion ctor

        #region Button support
        private void AddProfile()
        {
            _viewModel.LaunchAddServerCommand.Execute(null);
        }

		private bool CanAddProfile()
		{
			return AddProfileEnabled;
		}

		public void EditProfile()
        {
            var selectedServer = SelectedServer;
            // Rechecks CanEditProfile because the method is public and can be called without the
            // command's guard.
            if (selectedServer == null || !CanEditProfile())
            {
                return;
            }

            _viewModel.SelectedServer = selectedServer.ServerConfig;
            if (_viewModel.LaunchEditServerCommand.CanExecute(null))
            {
                _viewModel.LaunchEditServerCommand.Execute(null);
            }
    
        }

		private bool CanEditProfile()
		{
			// Cloud servers and the connected server cannot be edited.
			return SelectedServer != null && !SelectedServer.IsCloudServer && !SelectedServer.IsServerConnected;
		}

		private void DeleteProfile()
        {
            var selectedServer = SelectedServer;
            if (selectedServer == null)
            {
                return;
            }

            // The selection is set before CanExecute, since removal is judged on
            // _viewModel.SelectedServer.
            _viewModel.SelectedServer = selectedServer.ServerConfig;
            if (!_viewModel.RemoveServerCommand.CanExecute(null))
            {
                return;
            }

            //Showing confirmation.
            var buttons = new string[]
            {
                CoreLoc.Translated.StrNoDontRemove,
                CoreLoc.Translated.StrYesRemoveServer
            };
            var message = string.Format(CoreLoc.Translated.StrNotBeAbleToAccessStudioOnServerX, selectedServer.Text);
            var mbViewModel = new MessageBoxViewModel(CoreLoc.Translated.StrRemoveServer, CoreLoc.Translated.StrRemoveServerFromTheList, message, AlertIcons.Question, false, buttons, null, CoreLoc.Translated.StrYesRemoveServer);
            mbViewModel.DialogService.ShowModal(mbViewModel, null);
            // The result is the label of the clicked button. Only the "yes, remove" label removes
            // the server. Any other close leaves the list unchanged.
            if (mbViewModel.ResultText == CoreLoc.Translated.StrYesRemoveServer)
            {
                _viewModel.RemoveServerCommand.Execute(null);
            }
        }

		private bool CanDeleteProfile()
		{
			return DeleteProfileEnabled;
		}

		private void UpdateServers()
		{
			// Reads the studio view model's ServerListManager rather than
			// _viewModel.ServerManager.
			var serverManager = StudioManager.Instance.StudioViewModel.ServerListManager;
			Servers.SuspendNotification();
			Servers.Clear();

			foreach (var server in serverManager.Servers)
			{
				if (!Servers.Contains(server.ServerUrl))
				{
					Servers.Add(server.ServerUrl);
				}
			}
			Servers.ResumeNotification();
		}

		private void UpdateServerTextbox()
		{
			var server = StudioManager.Instance.StudioViewModel.ServerListManager.Active;

			if (server != null)
			{
				Server = server.ServerUrl;
			}
			else
			{
				// Falls back to the saved preference URL when no server is active.
				Server = APreferences.Keg.StudioURL;
			}
		}

        #endregion Button support

        #region Server support
		private void ApplyServerSwitch(bool login)
		{
			// The task is discarded, so the caller continues before the switch finishes. Errors
			// are reported inside ChangeServersAsync.
			_ = ChangeServersAsync(Server, login);
		}

		private bool CanSwitchServer()
		{
			// Uses exact, case-sensitive comparison, unlike the case-insensitive URL checks
			// elsewhere. A change in letter case alone therefore counts as a switch.
			return APreferences.Keg.StudioURL != Server;
		}

		/// <summary>
		/// With pLogin the switch is awaited. Without it, the active server is only set when logged
		/// out. When logged in and pLogin is false, only the settings are reloaded.
		/// </summary>
		private async Task ChangeServersAsync(String pNewServerUrl, bool pLogin)
		{
			try
			{
				if (pLogin)
				{
					// The switch completes before LoadSettings below runs.
					await _studioViewModel.SwitchServerCommand.ExecuteAsync(pNewServerUrl);
				}
				else if (!_studioViewModel.IsLoggedIn)
				{
					_studioViewModel.SetActive(pNewServerUrl, true);
				}

				LoadSettings();
			}
			catch (Exception ex)
			{
				// Failures are reported and swallowed, so awaiting callers carry on to
				// LoadSettings and ChangeButtonState.
				PDFUtil.Report.Err(ex, @"Failed to switch servers");
			}
		}
		#endregion Server support

        #region Login/Logout support
		/// <summary>
		/// Displays the web popup for Managing Servers
		/// </summary>
		private void ManageServers()
		{
			_studioViewModel.ShowManageServersViewCommand.Execute(null);
		}

		private async Task NotificationPreferences()
		{
			// If SignInOnline does not leave the view model online by the time of the next check,
			// no notifications page is opened.
			if (!_studioViewModel.IsLoggedIn)
			{ 
					StudioPanel.SignInOnline();
			}
		    if (_studioViewModel.Online)
		    {
		        string url = await _studioViewModel.StudioUser.AuthenticatedConnection.GetManageNotificationsUrl();
		        _studioViewModel.Descriptor.LaunchWebTab(url);
				// Closes the whole preferences dialog with a Cancel result once the notifications
				// page is open.
				CloseParentDialog();
			}
		}
		/// <summary>
		/// Displays the offline access window
		/// </summary>
		private void LaunchOfflineAccess()
		{
			_studioViewModel.ShowOfflineAccessViewCommand.Execute(null);
		}

		private void CloseParentDialog()
		{
			_parentViewModel.RequestClose(BBDialogResult.Cancel);
		}

		public bool IsLoggedIn
		{
			get
			{
				return _studioViewModel.IsLoggedIn;
			}
		}

		/// <summary>
		/// The login state is captured first so ChangeButtonState can tell whether it changed. An
		/// edited server URL is switched to with login first. The connect command then runs if the
		/// user was logged out at the start.
		/// </summary>
		private async Task Login()
		{
			bool isLoggedIn = _studioViewModel.IsLoggedIn;
            UpdateStudioProjectADMSItem();
			if (CanSwitchServer())
			{
				await ChangeServersAsync(Server, true);
			}
            if (!isLoggedIn)
            {
                await _studioViewModel.ConnectCommand.ExecuteAsync(null);
            }
            LoadSettings();
			ChangeButtonState(isLoggedIn);
		}

		private bool CanLogin()
		{
			return _studioViewModel.IsStudioEnabled && !_studioViewModel.IsLoggedIn;
		}

		private async Task Logout()
		{
			bool isLoggedIn = _studioViewModel.IsLoggedIn;
            UpdateStudioProjectADMSItem();
            // When the server field was edited, this switches to that server with login instead of
            // logging out.
            if (CanSwitchServer())
			{
				await ChangeServersAsync(Server, true);
			}
            else
            {
                await _studioViewModel.LogoutCommand.ExecuteAsync(null);
            }
            LoadSettings();
			ChangeButtonState(isLoggedIn);
		}

		private bool CanLogout()
		{
			return _studioViewModel.IsLoggedIn;
		}

		private void ChangeButtonState(bool isLoggedIn)
		{
			// The commands and IsLoggedIn are refreshed only when the login state actually changed
			// across the operation.
			if (isLoggedIn != _studioViewModel.IsLoggedIn)
			{
				LoginCommand.RaiseCanExecuteChanged();
				LogoutCommand.RaiseCanExecuteChanged();
				RaisePropertyChanged(nameof(IsLoggedIn));
			}
		}

        private void UpdateStudioProjectADMSItem()
        {
            // Applies the checkout-on-open preference to both flags of the first Studio project
            // DMS config. Nothing happens when there is none.
            ADMSConfig admsConfig = _dmsManager.ADMSConfigs.Find(p => p is Mirilix.Windows.Tabs.Studio.Projects.DMS.DMSStudioProjectConfig);

            if (admsConfig != null)
            {
                admsConfig.CheckoutOnOpen = APreferences.Keg.DMSProjectsCheckoutOnOpen;
                admsConfig.CheckoutOnOpenFromHyperlinks = APreferences.Keg.DMSProjectsCheckoutOnOpen;
            }
        }
        #endregion Login/Logout support

        #region Properties
        /// <summary>
        /// The selected server
        /// </summary>
        public ServerConfigItem SelectedServer
		{
			get
			{
				return _selectedServer;
			}
			set
			{
				// Reference comparison. Assigning the same item again skips SelectedServerChanged.
				if (_selectedServer != value)
				{
					_selectedServer = value;
					SelectedServerChanged();
					RaisePropertyChanged(nameof(SelectedServer));
				}
			}
		}

		private bool _deleteProfileEnabled;
		public RelayCommand<object> AddProfileCommand { get; }
		public RelayCommand<object> EditProfileCommand { get; }
		public RelayCommand<object> DeleteProfileCommand { get; }

		private bool _addProfileEnabled;

		public bool AddProfileEnabled
		{
			get { return _addProfileEnabled; }
			// Unlike DeleteProfileEnabled, this setter raises no PropertyChanged, only the
			// command's CanExecuteChanged.
			set
			{
				if (_addProfileEnabled != value)
				{
					_addProfileEnabled = value;
					AddProfileCommand.RaiseCanExecuteChanged();
				}
			}
		}
		public bool DeleteProfileEnabled
		{
			get { return _deleteProfileEnabled; }
			set
			{
				if (_deleteProfileEnabled != value)
				{
					_deleteProfileEnabled = value;
					DeleteProfileCommand.RaiseCanExecuteChanged();
					RaisePropertyChanged(nameof(DeleteProfileEnabled));
				}
			}
		}

		private bool _editProfileEnabled;
		public bool EditProfileEnabled
		{
			get { return _editProfileEnabled; }
			set {
				if (_editProfileEnabled != value)
				{
					_editProfileEnabled = value;
					EditProfileCommand.RaiseCanExecuteChanged();
				}
			}
		}

		private string _server;
		public string Server
		{
			get
			{
				return _server;
			}
			set
			{
				if (_server != value)
				{
					_server = value;
					RaisePropertyChanged(nameof(Server));
				}
			}
		}

		private string _displayName;
		public string DisplayName
		{
			get
			{
				return _displayName;
			}
			set
			{
				if (_displayName != value)
				{
					_displayName = value;
					RaisePropertyChanged(nameof(DisplayName));
				}
			}
		}

		private bool _serverEnabled;
		public bool ServerEnabled
		{
			get
			{
				return _serverEnabled;
			}
			set
			{
				if (_serverEnabled != value)
				{
					_serverEnabled = value;
					RaisePropertyChanged(nameof(ServerEnabled));
				}
			}
		}

		public bool IsStudioEnabled => _viewModel.StudioViewModel.IsStudioEnabled;
		public string StudioDisabledText => _viewModel.StudioViewModel.StudioDisabledText;

		public RelayCommand<object> ManageServersCommand
		{
			get;
		}

		public RelayCommandAsync<object> NotificationPreferencesCommand
        {
			get;
		}

		public RelayCommand<object> OfflineAccessCommand
		{
			get;
		}

		public RelayCommandAsync<object> LoginCommand
		{
			get;
		}

		public RelayCommandAsync<object> LogoutCommand
		{
			get;
		}
        #endregion Properties

        /// <summary>
        /// Finish up
        /// </summary>
        public void Dispose()
        {
	        // Detaches from the studio view model's server list event so that later list updates
	        // no longer reach this panel.
	        _studioViewModel.ServerListUpdated -= OnServerListUpdated;
        }

        /// <summary>
        /// Updates all settings based on the UI state.
        /// </summary>
        public void UpdateSettings()
        {
            // Apply order: start the server switch without awaiting it, rebuild the server order,
            // store the session name, rename the attendee, then save through _viewModel.
            var studioViewModel = _viewModel.StudioViewModel;
            if (!studioViewModel.IsStudioEnabled)
            {
                return;
			}
			if (CanSwitchServer())
			{
				ApplyServerSwitch(false);
			}
			ReorderServers();

            APreferences.Keg.SessionUserName = DisplayName;

            // The attendee name is changed on the server only when logged in, non-blank and
            // different by ordinal comparison.
            if (_studioViewModel.IsLoggedIn && !string.IsNullOrWhiteSpace(DisplayName) &&
                !string.Equals(_studioViewModel.StudioUser.Info.DefaultSessionAttendeeName, DisplayName, StringComparison.Ordinal))
            {
                _studioViewModel.StudioUser.ChangeDefaultAttendeeName(DisplayName);
            }
            
            _viewModel.SaveCommand.Execute(null);
		}

		/// <summary>
		/// Rebuilds the manager's order to match ServersList while keeping the config for Server.
		/// The list is copied first because servers are removed during the pass. Example: manager
		/// [A,B,C], ServersList [A,B,C], Server=B. Removing A and C leaves [B]. Appending A and C
		/// gives [B,A,C]. The current index is then 0 and the desired index is 1, so one
		/// MoveDownServer gives [A,B,C].
		/// </summary>
		private void ReorderServers()
		{
			var studioViewModel = _viewModel.StudioViewModel;
			if (!studioViewModel.IsStudioEnabled)
            {
                return;
			}
			var serverList = new List<ServerConfig>();
			foreach (var server in _viewModel.ServerManager.Servers)
			{
				serverList.Add(server);
			}

			foreach (var server in serverList)
			{
				if (!ServerConfig.ServerUrlEquals(server.ServerUrl, Server))
				{
					_viewModel.ServerManager.RemoveServer(server);
				}
			}

			foreach (var serverItem in ServersList)
			{
				// Single requires exactly one config with that URL, using case-sensitive equality,
				// and throws otherwise.
				var serverConfig = serverList.Single(sc => sc.ServerUrl == serverItem.ServerURL);
				if(!ServerConfig.ServerUrlEquals(serverItem.ServerURL, Server))
				{
					_viewModel.ServerManager.AddServer(serverConfig);
				}
			}

			// Move ServerManager's active server according to Preferences dialog
			var activeServerConfig = _viewModel.ServerManager.Servers.First(sc => sc.ServerUrl == Server);
			// Both loops assume each MoveUpServer or MoveDownServer shifts the config by exactly
			// one place. First above throws if no config has the URL in Server.
			var currIndex = _viewModel.ServerManager.Servers.IndexOf(activeServerConfig);
			var desiredIndex = ServersList.IndexOf(ServersList.First(sc => sc.ServerURL == Server));
			if (currIndex > desiredIndex)
			{
				do
				{
					_viewModel.ServerManager.MoveUpServer(activeServerConfig);
					--currIndex;
				} while (currIndex != desiredIndex);
			}
			else if (desiredIndex > currIndex)
			{
				do
				{
					_viewModel.ServerManager.MoveDownServer(activeServerConfig);
					++currIndex;
				} while (currIndex != desiredIndex);
			}
		}

		public bool ValidateSettings()
		{
			// When Studio is disabled, validation always passes, matching UpdateSettings returning
			// early.
			if (StudioManager.Instance.StudioDisabled)
			{
				return true;
			}

			var validator = new Tabs.Studio.Specifications.ServerHostnameSpecification();
			var hostname = Server;
			// Passes only if the hostname meets ServerHostnameSpecification and exactly equals an
			// existing server URL. For example, a name typed with different case fails.
			bool isUnique = validator.IsSpecifiedBy(hostname) && _viewModel.ServerManager.Servers.Any(s => s.ServerUrl == hostname);
			if (!isUnique)
			{
				DialogService.ShowAlert(CoreLoc.Translated.StrMirilixRevu, CoreLoc.Translated.ErrStrPleaseCheckYourServerNameAndTryAgain);
			}

			return isUnique;
        }
    }

    /// <summary>
    /// Item used in the Servers list box also represents a ServerConfig item.  Used in the Preference Panel dialog only so
    /// do not attempt to use as a binding object elsewhere!
    /// </summary>
    public class ServerConfigItem
    {
        /// <summary>
        /// Supplies Text, Image and HasServerIcon for the list item.
        /// </summary>
        private readonly ServerConfigViewModel serverConfig;
        public string ServerURL
        {
            get; 
            set;
        }

        public string Email
        {
            get;
            set;
        }

        public string Password
        {
            get;
            set;
        }
        public Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig ServerConfig
        {
            get;
            set;
        }
        public string Text
        {
            get;
            set;
        }

        public bool IsServerConnected
        {
            get;
            set;
        }

		public bool IsActiveServer
		{
			get;
			set;
		}
		public bool IsCloudServer
        {
            get;
            set;
        }

        /// <summary>
        /// Creates a new ServerConfigItem and sets all the properties from the copier
        /// </summary>
        /// <param name="pServerConfig"></param>
        public ServerConfigItem(Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig pServerConfig)
        {
            ServerURL = pServerConfig.ServerUrl;
            Email = pServerConfig.ServerEmail;
            // Shows asterisks of the same length as the password, so "abc" becomes "***". The real
            // value stays in ServerConfig.
            Password = new string('*', pServerConfig.ServerPassword.Length);
            ServerConfig = pServerConfig;
            serverConfig = new ServerConfigViewModel(pServerConfig, null);
			Text = serverConfig.ServerUrlWithRegionName;
			IsCloudServer = pServerConfig.IsCloudServer;
        }
        public string Image => serverConfig.Image;
        public bool HasServerIcon => serverConfig.HasServerIcon;
    }
}
