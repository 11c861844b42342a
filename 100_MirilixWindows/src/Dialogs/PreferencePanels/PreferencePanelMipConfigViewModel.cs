/*
 * Exposes the configuration settings held by a ManageMipConfig object (multitenant flag,
 * application name and version, client and tenant IDs) to a preference panel. Each property reads
 * and writes straight through to that object and raises a change notification. Nothing is
 * persisted until UpdateSettings calls Save.
 */
using Mirilix.Admin.Library;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Core;

namespace Mirilix.Windows.Dialogs.PreferencePanels
{
    public class PreferencePanelMipConfigViewModel : WindowViewModel
    {
        /// <summary>
        /// Obtained from a temporary AdminManager in LoadSettings and already loaded when the
        /// constructor returns.
        /// </summary>
        private ManageMipConfig _manageMipConfig;

        #region Constructor

        public PreferencePanelMipConfigViewModel()
        {
            LoadSettings();
        }

        #endregion Constructor

        #region Events

        public void UpdateSettings()
        {
            _manageMipConfig.Save();
        }

        #endregion Events

        #region Properties
        public bool IsMultitenant
        {
            get => _manageMipConfig.IsMultitenant;
            // The setter writes through and raises PropertyChanged even when the value is
            // unchanged.
            set
            {
                _manageMipConfig.IsMultitenant = value;
                RaisePropertyChanged(nameof(IsMultitenant));
            }
        }

        public string ApplicationName
        {
            get => _manageMipConfig.AppName;
            set
            {
                _manageMipConfig.AppName = value;
                RaisePropertyChanged(nameof(ApplicationName));
            }
        }

        public string ApplicationVersion
        {
            get => _manageMipConfig.AppVersion;
            set
            {
                _manageMipConfig.AppVersion = value;
                RaisePropertyChanged(nameof(ApplicationVersion));
            }
        }

        public string ClientId
        {
            get => _manageMipConfig.ClientId;
            set
            {
                _manageMipConfig.ClientId = value;
                RaisePropertyChanged(nameof(ClientId));
            }
        }

        public string TenantId
        {
            get => _manageMipConfig.TenantId;
            set
            {
                _manageMipConfig.TenantId = value;
                RaisePropertyChanged(nameof(TenantId));
            }
        }
        #endregion Properties

        private void LoadSettings()
        {
            AdminManager adminManager = new AdminManager(null);
            _manageMipConfig = adminManager.ManageMipConfig;
            // StaticInit runs after the config object is obtained and before Load, matching the
            // order used by the network configuration panel.
            AdminManager.StaticInit();
            _manageMipConfig.Load();
        }
    }
}
