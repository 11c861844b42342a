using System;
using System.Collections.Generic;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Tabs.Studio;
using Mirilix.Windows.Tabs.ToolChest2;
using Mirilix.Windows.View.Input;
using DockTabProperties = Mirilix.Redline.DockTabs.DockTabProperties;

namespace Mirilix.Windows.Tabs.ToolChest
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Holds the tool chest's tool sets for the main program: the tool chest view model, the sets
    /// kept in the top level (shown across all profiles, named by their file), and the services
    /// the sets report through. Sets tell it when they load or change visibility, and it passes
    /// that on to its listeners.
    /// </summary>
    public class ToolSetManager
    {
        private const string TOOL_CHEST_TAB_KEY = "Tool Chest";
        private const string PROPERTIES_TAB_KEY = "Properties";

        private readonly InputManager _inputManager;
        private readonly IWinDMSManager _dmsManager;
        private readonly HashSet<string> _topLevelPaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public event Action<AToolSetModel> OnToolSetVisiblityChanged;
        public event Action<AToolSetModel> OnToolSetLoadComplete;

        public ToolSetManager(InputManager pInputManager, IWinDMSManager pDMSManager)
        {
            _inputManager = pInputManager;
            _dmsManager = pDMSManager;
            DockTabToolChestViewModel = new DockTabToolChestViewModel(this);
        }

        public DockTabToolChestViewModel DockTabToolChestViewModel { get; }

        /// <summary>
        /// The cloud tool set store of the signed-in account. It is mounted from the account's
        /// actor and user config document ids; the program's sign-in hands out neither (no account
        /// is signed in), so it stays null and the cloud tool sets are not offered.
        /// </summary>
        public ToolSetExchange ToolSetExchange { get; private set; }

        public AToolSetItemModel SelectedItem => DockTabToolChestViewModel?.SelectedItem;

        public IShowMessage MessageManager => Revu.Application;

        public IAnalytics Analytics => UtilitiesFactory.Worker.GetAnalytics();

        public IEntitlementService EntitlementService => UtilitiesFactory.Worker.GetEntitlementService();

        /// <summary>
        /// A set is in the top level while its file is; a set without a file never is.
        /// </summary>
        public bool GetInTopLevel(IToolSetModel pToolSet)
        {
            string path = pToolSet?.FilePath;
            return !string.IsNullOrEmpty(path) && _topLevelPaths.Contains(path);
        }

        public void SetInTopLevel(IToolSetModel pToolSet, bool pInTopLevel)
        {
            string path = pToolSet?.FilePath;
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            if (pInTopLevel)
            {
                _topLevelPaths.Add(path);
            }
            else
            {
                _topLevelPaths.Remove(path);
            }
        }

        public void ToolSetVisiblityChanged(AToolSetModel pToolSet)
        {
            OnToolSetVisiblityChanged?.Invoke(pToolSet);
        }

        public void DoLoadComplete(AToolSetModel pToolSet)
        {
            OnToolSetLoadComplete?.Invoke(pToolSet);
        }

        /// <summary>
        /// Brings the tool chest's tab forward, so keys go on moving through its sets.
        /// </summary>
        public void FocusToolChest()
        {
            Redline.Core?.DockTabs[TOOL_CHEST_TAB_KEY]?.ShowTab();
        }

        /// <summary>
        /// Redraws the properties tab, which shows the selected tool's properties and whether they
        /// can be edited (the set's lock).
        /// </summary>
        public void RefreshPropertiesPanel()
        {
            if (Redline.Core?.DockTabs[PROPERTIES_TAB_KEY] is DockTabProperties properties)
            {
                properties.RefreshDisplay();
                properties.LightRefresh();
            }
        }

        /// <summary>
        /// The folder the Studio session caches its files in: tool sets opened from there are not
        /// scanned as downloads.
        /// </summary>
        public string GetStudioCacheBasePath()
        {
            return StudioManager.Instance.StudioViewModel.Descriptor.StudioBehaviors.CacheRootPathProvider.GetBasePath();
        }
    }
}
