/*
 * Exposes the MIP configuration held by a ManageMipConfig object as bindable properties. Each
 * setter writes straight through to that object and raises a change notification, so nothing is
 * persisted until UpdateSettings calls Save. LoadSettings must run before any property is read,
 * because every accessor dereferences _manageMipConfig; the constructor calls it first.
 */
#region Namespaces
using System;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Core.Utilities.UI;
using System.Windows.Forms;
using Mirilix.Admin.Library;
using DradeZa;
using Mirilix.Windows.Dialogs.PreferencePanels;

#endregion

namespace Mirilix.Windows.Dialogs.PreferencePanels
{
    public class PreferencePanelMipConfigViewModel : WindowViewModel
    {
        #region Fields
        private ManageMipConfig _manageMipConfig;
        #endregion
        #region Constructor
        public PreferencePanelMipConfigViewModel()
        {
            LoadSettings();
        }
        #endregion
        #region Properties

        public Boolean IsMultitenant
        {
            get { return _manageMipConfig.IsMultitenant; }
            set { _manageMipConfig.IsMultitenant = value; RaisePropertyChanged("IsMultitenant"); }
        }
        public String ApplicationName
        {
            get { return _manageMipConfig.AppName; }
            set { _manageMipConfig.AppName = value; RaisePropertyChanged("ApplicationName"); }
        }
        public String ApplicationVersion
        {
            get { return _manageMipConfig.AppVersion; }
            set { _manageMipConfig.AppVersion = value; RaisePropertyChanged("ApplicationVersion"); }
        }
        public String ClientId
        {
            get { return _manageMipConfig.ClientId; }
            set { _manageMipConfig.ClientId = value; RaisePropertyChanged("ClientId"); }
        }
        public String TenantId
        {
            get { return _manageMipConfig.TenantId; }
            set { _manageMipConfig.TenantId = value; RaisePropertyChanged("TenantId"); }
        }
        #endregion
        #region Private Methods
        private void LoadSettings()
        {
            // The config object is taken from a fresh AdminManager, then StaticInit runs before
            // Load reads the stored values.
            _manageMipConfig = new AdminManager(null).ManageMipConfig;
            AdminManager.StaticInit();
            _manageMipConfig.Load();
        }
        #endregion
        #region Public Methods

        public void UpdateSettings()
        {
            // Persists whatever the property setters have written into the config object.
            _manageMipConfig.Save();
        }
        #endregion
    }
}
