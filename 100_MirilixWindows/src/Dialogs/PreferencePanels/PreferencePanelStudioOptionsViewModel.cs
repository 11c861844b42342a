/*
 * Edits the Studio preferences. The constructor copies six APreferences.Keg values into plain bool
 * properties, the panel edits those, and UpdateSettings writes all six back. It then copies the
 * checkout-on-open setting into the DMS manager's Studio project config. The properties raise no
 * change notifications, so they are read from preferences only at construction.
 */
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Application.ViewModels.Studio;
using DradeZa;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Tabs.Studio;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using System.Windows;
using System.Windows.Controls;
using Mirilix.Framework.DMS;

namespace Mirilix.Windows.Dialogs.PreferencePanels
{
    public class PreferencePanelStudioOptionsViewModel : WindowViewModel
    {
        private readonly StudioViewModel _viewModel;
        private readonly IWinDMSManager _dmsManager;

        /// <summary>
        /// Always reports true. The disabled text comes from the shared StudioViewModel captured in
        /// the constructor.
        /// </summary>
        public bool IsStudioEnabled { get => true; }
        public string StudioDisabledText { get => _viewModel.StudioDisabledText; }

        public bool CheckoutOnOpen { get; set; }
        public bool EnableFlash { get; set; }
        public bool ToolbarIntegration { get; set; }
        public bool Proxy { get; set; }
        public bool CloseFilesWithDashboard { get; set; }
        public bool OpenFilesSplitView { get; set; }

        public const string KEY = "StudioOptions";
        
        private void LoadSettings()
        {
            this.CheckoutOnOpen = APreferences.Keg.DMSProjectsCheckoutOnOpen;
            this.EnableFlash = APreferences.Keg.SessionEnableFlash;
            this.ToolbarIntegration = APreferences.Keg.StudioToolbarIntegrationOnly;
            this.Proxy = APreferences.Keg.StudioForceProxyUse;
            this.CloseFilesWithDashboard = APreferences.Keg.StudioCloseRelatedDocsWithProjectDashboard;
            this.OpenFilesSplitView = APreferences.Keg.StudioOpenProjectDocsSplitView;
        }

        private void UpdateStudioProjectADMSItem()
        {
            // Takes the first config that is a DMSStudioProjectConfig; if there is none, nothing
            // changes. Both checkout flags get the same preference value.
            ADMSConfig item = _dmsManager.ADMSConfigs.Find(p => p is DMSStudioProjectConfig);
            if (item != null)
            {
                item.CheckoutOnOpen = APreferences.Keg.DMSProjectsCheckoutOnOpen;
                item.CheckoutOnOpenFromHyperlinks = APreferences.Keg.DMSProjectsCheckoutOnOpen;
            }
        }
        public PreferencePanelStudioOptionsViewModel(IWinDMSManager dmsManager)
        {
            _dmsManager = dmsManager;
            _viewModel = StudioManager.Instance.StudioViewModel;
            LoadSettings();
        }

        public void UpdateSettings()
        {
            APreferences.Keg.DMSProjectsCheckoutOnOpen = this.CheckoutOnOpen;
            APreferences.Keg.SessionEnableFlash = this.EnableFlash;
            APreferences.Keg.StudioToolbarIntegrationOnly = this.ToolbarIntegration;
            APreferences.Keg.StudioForceProxyUse = this.Proxy;
            APreferences.Keg.StudioCloseRelatedDocsWithProjectDashboard = this.CloseFilesWithDashboard;
            APreferences.Keg.StudioOpenProjectDocsSplitView = this.OpenFilesSplitView;

            // Runs after the preference writes because it reads CheckoutOnOpen back from
            // APreferences rather than from this panel's property.
            UpdateStudioProjectADMSItem();
        }
    }
}
