using IBBRegistry = SelviDex.IBBRegistry; using IBBRegistryKey = SelviDex.IBBRegistryKey; using BBRegistryFactory = SelviDex.BBRegistryFactory; // the registry wrapper of 151 (SelviDex); Microsoft.Win32 (151), the core and the Brewery hold other IBBRegistry copies
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using CoreLoc = Mirilix.Plugin.Localization.CoreLoc; // CoreLoc.Translated is a property (193): read as CoreLoc.Translated.X below
using Microsoft.Win32;
using System.IO;
using System.Globalization;
using System.Text;
using System.Linq;

using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.UI;
using Mirilix.Admin.Library.Plugin;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Brand;
using SelviDex;

namespace Mirilix.Admin.Library
{
    public class ManagePlugins
    {
      
        /// <summary>
        /// Host years for which Navisworks Labs plug-ins are registered, loaded and uninstalled;
        /// each entry is used as the Navisworks year in the registry path and in the DLL file name.
        /// </summary>
        private readonly string[] _navisworksLabsYears = new[] { "2023", "2024" };
        /// <summary>
        /// Host years for Revit Labs plug-ins; each entry becomes the registry value name
        /// Revit&lt;year&gt; and the file name Revit&lt;year&gt;_2BB.dll.
        /// </summary>
        private readonly string[] _revitLabsYears = new[] { "2022", "2023", "2024"};
        
        /// <summary>
        /// Name of the last AutoCAD registry root that produced at least one plugin in
        /// LoadAcadPlugins. Later roots overwrite earlier ones, a later Load does not reset it, and
        /// it stays null until some root matches, which keeps IsAutoCADInstalled false.
        /// </summary>
        private string m_sAcadPlugin;
        public string AcadPluginString => m_sAcadPlugin;

        public bool IsAutoCADInstalled => !string.IsNullOrEmpty(m_sAcadPlugin);

        //Global variables
        const string NAVISWORKS = "Navisworks";
        /// <summary>
        /// Office major versions probed, from 16 down to 12; GetInstalledOfficeVersion returns the
        /// first one it finds.
        /// </summary>
        const int minOfficeVersion = 12;
        const int maxOfficeVersion = 16;
        /// <summary>
        /// Appended to the product subkey, so the probe for one product reads a key such as
        /// Software\Microsoft\Office\16.0\excel\InstallRoot.
        /// </summary>
        const string officeRegKeyOnInstall = "\\InstallRoot";
        /// <summary>
        /// Office versions at or below this value get no Excel link plugin. With such an Office, a
        /// Revu year outside the accepted numeric range gets no Office plugins at all.
        /// </summary>
        const int unsupportedOfficeVer = 12;
        const string CLASS_NAME = "ManagePlugins";
        /// <summary>
        /// Action words written into the analytics line by UpdateAnalyticsFile and by the
        /// side-by-side processing.
        /// </summary>
        const string ACTION_INSTALLING = "installing";
        const string ACTION_UNINSTALLING = "uninstalling";
        /// <summary>
        /// ProjectWise major version compared against the Version value read from the newer
        /// registry layout. Installs on that layout that report a lower version get no plugin.
        /// </summary>
        const int firstProjectWiseCloudVersion = 23;
        const string REVIT = "Revit";
        const string sldwRegKeyGeneral = "General";
        /// <summary>
        /// A SolidWorks version key is accepted by LoadSWPlugin only when its General subkey holds
        /// a value with this name.
        /// </summary>
        const string sldwRegKeyShowWelcomeScreen = "Show Welcome Screen";

        /// <summary>
        /// Callback function delagate for office check
        /// </summary>
        /// <param name="createdPlugin"></param>
        private delegate void CheckLogAddOfficePlugin(MirilixPlugin createdPlugin);

        /// <summary>
        /// Owner that supplies the Silent flag and the ParentForm used as owner for dialogs.
        /// </summary>
        private AdminManager _adminManager;

        //List of plugins the user can deselect
        private List<MirilixPlugin> _userBasedPlugins;

        /// <summary>
        /// Registry wrapper from BBRegistryFactory; each lookup in this class goes through its
        /// LocalMachine or CurrentUser root.
        /// </summary>
        private IBBRegistry _registry;

        /// <summary>
        /// Read once by the constructor. A change in entitlement after construction is not seen by
        /// LoadRevitPlugins or LoadNavisworksPlugins.
        /// </summary>
        private bool _hasLabsEntitlement;

        /// <summary>
        /// Install flags of the Labs plug-ins
        /// </summary>
        public enum Labs
        {
            LABS_BASE = 1024
        }

        /// <summary>
        /// Returns true when the Revu year has a non-empty VersionPlugin value under HKLM. The year
        /// 2018 reads the Pushbutton PDF key and every other year reads the Plugins key, so "2021"
        /// reads SOFTWARE\Mirilix Software\2021\Plugins. A year string that int.Parse rejects
        /// throws inside the try, is logged and yields false, as does a missing key or value.
        /// </summary>
        private bool IsPluginVersionInstalled(string revuYear)
        {
            bool isInstalled = false;

            try
            {
                string regPath;
                if (int.Parse(revuYear) == 2018)
                { // Mirilix PDF 2018 uses an different reg path
                    regPath = string.Format("SOFTWARE\\Mirilix Software\\{0}\\Pushbutton PDF", revuYear);
                }
                else
                {
                    regPath = string.Format("SOFTWARE\\Mirilix Software\\{0}\\Plugins", revuYear);
                }

                IBBRegistryKey lRegKey = _registry.LocalMachine.OpenSubKey(regPath);
                if (lRegKey != null)
                {
                    // A VersionPlugin value stored as a non-string type fails this cast, and the
                    // catch below turns that into false.
                    var verPlugin = (string)(lRegKey.GetValue("VersionPlugin"));
                    isInstalled = !string.IsNullOrEmpty(verPlugin);
                    lRegKey.Close();
                }
            }
            catch (Exception e)
            {
                // Errors are only logged; every caller receives false and treats the Revu year as
                // not installed.
                AdminManager.log.Err("ManagePlugins.IsPluginVersionInstalled", null, e);
            }

            return isInstalled;
        }

        #region properties

        /// <summary>
        /// List of all plugins available and the state of the plugin
        /// </summary>
        public List<MirilixPlugin> Plugins { get; private set; }

        #endregion properties

        #region constructor

        /// <summary>
        /// Plugins and _userBasedPlugins stay null until Load or CreateLabsPlugins runs, so the
        /// methods that walk or index Plugins need one of those calls first.
        /// </summary>
        internal ManagePlugins(AdminManager pAdminManager)
        {
            // The registry wrapper is obtained before HasLabsEntitlement runs, although the
            // entitlement check itself does not read the registry through it.
            _registry = BBRegistryFactory.GetRegistry();
            _adminManager = pAdminManager;
            Plugins = null;
            _userBasedPlugins = null;
            RefreshPlugins = false;
            _hasLabsEntitlement = HasLabsEntitlement();
        }

        #endregion constructor

        #region get installed plugins

        /// <summary>
        /// Set to true only after a successful Load, and to false by CreateLabsPlugins and
        /// UninstallLabsPlugins; no member of this class reads it.
        /// </summary>
        public bool RefreshPlugins { get; set; }

        /// <summary>
        /// Load the available plugins
        /// </summary>
        /// <returns></returns>
        public bool Load()
        {
            try
            {
                // Opens a log scope that the finally block closes on both the success and the
                // failure path.
                AdminManager.log.Begin("ManagePluginsLoadPlugins");

                // Both lists are rebuilt from scratch, so plugins from an earlier Load or
                // CreateLabsPlugins are dropped. The loaders run in a fixed order and append to
                // the lists. ProjectWise, Revit and Navisworks plugins go only into Plugins, so
                // AddUserPlugins never touches them.
                Plugins = new List<MirilixPlugin>();
                _userBasedPlugins = new List<MirilixPlugin>();

                //Load Autodesk AutoCAD Based 
                LoadAcadPlugins();

                //Load Office Product
                LoadOfficePlugin();

                //Load Solidworks
                LoadSWPlugin();

                //Load ProjectWise
                LoadProjectWisePlugins();

                // Load Revit products
                LoadRevitPlugins();

                // Load Navisworks plugins
                LoadNavisworksPlugins();
            }
            catch (Exception e)
            {
                // An exception from any loader stops the remaining loaders, leaves the partly
                // filled lists in place and returns false without setting RefreshPlugins.
                AdminManager.log.Err(null, null, e);
                return false;
            }
            finally
            {
                AdminManager.log.End();
            }

            // Reached only when every loader returned without throwing; a loader that returns
            // false still counts as success here.
            RefreshPlugins = true;

            return true;
        }

        /// <summary>
        /// Create the Labs plugins
        /// </summary>
        /// <returns></returns>
        public void CreateLabsPlugins(string revuYear)
        {
            try
            {
                // Replaces both lists with only the Labs plugins for the given Revu year, so the
                // regular plugins from Load are no longer in Plugins afterwards. A Labs plugin is
                // loaded only when its registry value was written just now, so years that were
                // already registered are skipped.
                Plugins = new List<MirilixPlugin>();
                _userBasedPlugins = new List<MirilixPlugin>();

                CreateRevitLabsPlugins(revuYear);
                CreateNavisworksLabsPlugins(revuYear);

                RefreshPlugins = false;
            }
            catch (Exception e)
            {
                // Failures are logged but not reported to the caller, which cannot tell a partial
                // result from a complete one.
                AdminManager.log.Err(null, null, e);
            }
        }

        /// <summary>
        /// Uninstall the Labs plugins
        /// </summary>
        public void UninstallLabsPlugins()
        {
            try
            {
                AdminManager.log.Begin("ManagePluginsUninstall Labs Plugins");

                // Revit runs before Navisworks. An exception in the Revit step is caught inside
                // UninstallRevitLabsPlugins, so the Navisworks step still runs.
                UninstallRevitLabsPlugins();
                UninstallNavisworksLabsPlugins();

                RefreshPlugins = false;
            }
            catch (Exception e)
            {
                AdminManager.log.Err(null, null, e);
            }
            finally
            {
                AdminManager.log.End();
            }
        }

        #endregion get installed plugins

        #region install/ remove selected

        public void PluginAdd(int pInstFlags, string revuYear)
        {
            //CheckProcesses returns false only when user continues to cancel process on applicaiton running message from CheckProcesses
            //in silent mode we continue, so returns true
            if (_adminManager.Silent || CheckProcesses(false))
            {
                // Applies the install flags to every loaded plugin, while AddUserPlugins does the
                // same for the user-selectable subset only. Outside silent mode nothing is applied
                // unless CheckProcesses finds no blocking process or the user answers Ignore.
                foreach (var plugin in Plugins)
                {
                    try
                    {
                        // Each plugin has its own try, so one that throws is logged and the loop
                        // goes on with the next.
                        ActivateOrDeactivatePlugin(pInstFlags, revuYear, plugin);
                    }
                    catch (Exception e)
                    {
                        AdminManager.log.Err(null, null, e);
                    }
                }
            }
        }

        /// <summary>
        /// Decides from the flags, the Revu year and AdminManager.QuantityLinkDisable whether a
        /// plugin's menus are added, removed or left alone. When QuantityLinkDisable is non-zero
        /// only ExcelLinkPlugin instances are handled: the value 1 removes their menus for the
        /// matching year, and any other non-zero value adds them. Every other plugin type falls
        /// through both branches untouched in that case. When the value is zero, the plugin's own
        /// CheckInstallFlags and CheckYear choose between install, deselect and remove.
        /// </summary>
        private void ActivateOrDeactivatePlugin(int pInstFlags, string revuYear, MirilixPlugin plugin)
        {
            if (AdminManager.QuantityLinkDisable != 0 && plugin is ExcelLinkPlugin)
            {
                // For quantity link plugins
                if (AdminManager.QuantityLinkDisable == 1 && plugin.CheckYear(revuYear))
                {
                    // Only the menus are removed here; Selected and CanProcess keep their earlier
                    // values.
                    plugin.DeleteMenus();
                    PluginActionConsoleMessage(plugin.ProductName, false);
                    return;
                }

                if (plugin.CheckYear(revuYear))
                {
                    plugin.AddMenus();
                    plugin.Selected = true;
                    plugin.CanProcess = true;
                    PluginActionConsoleMessage(plugin.ProductName, true);
                    return;
                }
                // An Excel link plugin for another Revu year is left as it is.
                return;
            }
            else if (AdminManager.QuantityLinkDisable == 0)
            {
                bool checkInstallFlag = plugin.CheckInstallFlags(pInstFlags);
                if (checkInstallFlag && plugin.CheckYear(revuYear))
                {
                    AdminManager.log.Log(null, "Install Mirilix PDF Plugin : " + plugin.ProductName);

                    // Menus are added before Selected and CanProcess are set, so AddMenus sees the
                    // plugin's earlier selection state.
                    plugin.AddMenus();
                    PluginActionConsoleMessage(plugin.ProductName, true);
                    plugin.Selected = true;
                    plugin.CanProcess = true;
                    // The previous version is disabled after install only when more than one Revu
                    // version is present and one of them is 2015.
                    if (AdminManager.RevuVersions.Count > 1 && AdminManager.RevuVersions.Contains("2015"))
                        plugin.DisablePreviousVersion();

                    return;
                }

                //reinstall plugins selected by default
                if (checkInstallFlag && !plugin.CheckYear(revuYear))
                {
                    // The flags ask for the plugin but it belongs to another Revu year, so it is
                    // only deselected and its menus are not touched.
                    plugin.Selected = false;
                    return;
                }

                // The flags do not ask for the plugin, it belongs to this year and it is currently
                // selected, so its menus are removed; Selected and CanProcess are left unchanged.
                if (!checkInstallFlag && plugin.CheckYear(revuYear) && (plugin.Selected))
                {
                    plugin.DeleteMenus();
                    PluginActionConsoleMessage(plugin.ProductName, false);
                }
            }
        }

        public void Save()
        {
            try
            {
                // Log scope for the whole save; the process check and every plugin update fall
                // inside it.
                AdminManager.log.Begin("ManagePluginsSave");

                //CheckProcesses returns false only when user continues to cancel process on applicaiton running message from CheckProcesses
                //in silent mode we continue, so returns true
                if (_adminManager.Silent || CheckProcesses(true))
                {
                    foreach (var plugin in Plugins)
                    {
                        // A plugin is written out only when it initialized and is still marked
                        // CanProcess. ProcessSideBySidePlugins runs first, and when it returns
                        // true it has already changed the menus itself, so Update is skipped for
                        // that plugin.
                        if (plugin.IsInitialized && plugin.CanProcess && !ProcessSideBySidePlugins(plugin))
                        {
                            var status = plugin.Update();
                            // The analytics line names installing or uninstalling from the
                            // Selected state after Update, and it is written only when Update
                            // reports success.
                            var action = plugin.Selected ? ACTION_INSTALLING : ACTION_UNINSTALLING;

                            if (status)
                                UpdateAnalyticsFile(plugin, action);
                        }
                    }

                    // Reset plugins to not process all plugins.
                    foreach (var plugin in Plugins)
                    {
                        // After a save each plugin is left with CanProcess true, whatever
                        // ActivateOrDeactivatePlugin or the side-by-side processing set before.
                        plugin.CanProcess = true;
                    }
                }
            }
            catch (Exception e)
            {
                AdminManager.log.Err(null, null, e);
            }
            finally
            {
                AdminManager.log.End();
            }
        }

        #endregion install/ remove selected

        #region removal methods

        /// <summary>
        /// Check the running processes to make sure the plugins being Updated or Loaded are not locked and allow User unload the plugin
        /// </summary>
        /// <returns></returns>
        bool CheckProcesses(bool pCheckCheckList)
        {
            try
            {
                // Gathers the distinct process names that the plugins report and looks up running
                // processes with those names. If any are running, it shows one message listing
                // them. Retry rescans from scratch through a recursive call, Ignore returns true
                // so the caller proceeds, and any other answer returns false. The flag is passed
                // through to each plugin's GetProcessNames.
                var namesOfProcesses = new List<string>();
                // Collect all process names and put them in a list so that we don't query the system more than once for the same thing.
                foreach (var plugin in Plugins)
                {
                    var processNames = plugin.GetProcessNames(pCheckCheckList);
                    // A plugin that reports no process names is skipped.
                    if (processNames != null)
                        foreach (string name in processNames)
                        {
                            if (!namesOfProcesses.Contains(name))
                                namesOfProcesses.Add(name);
                        }
                }

                var arrProc = new List<Process>();
                // A failure while enumerating processes is logged, and the processes found before
                // it are still reported.
                try
                {
                    foreach (string s in namesOfProcesses)
                        arrProc.AddRange(Process.GetProcessesByName(s));
                }
                catch (Exception myEx)
                {
                    AdminManager.log.Err("CheckProcesses", null, myEx);

                }

                if (arrProc.Count > 0)
                {
                    var sb = new StringBuilder();
                    foreach (var p in arrProc)
                    {
                        // A process without a window title is shown by its process name followed
                        // by the localized closing text, with one entry per line.
                        string processName = p.MainWindowTitle;
                        if (processName.Length == 0)
                        {
                            processName = p.ProcessName + CoreLoc.Translated.MsgClosing;
                        }
                        sb.Append(processName);
                        sb.Append("\r\n");
                    }

                    var parentForm = _adminManager.ParentForm;
                    // The dialog gets the parent form as owner only while that form exists and is
                    // visible; otherwise it has no owner.
                    DialogResult dlgRes = AdminManager.bbMsgBox.MsgBox(
                        (parentForm != null && parentForm.Visible) ? _adminManager.ParentForm : null,
                        string.Format(CoreLoc.Translated.MSG_ERR_APPLICATION_OPEN, sb.ToString())
                        );

                    return (dlgRes == DialogResult.Retry)
                        ? CheckProcesses(pCheckCheckList)
                        : (dlgRes == DialogResult.Ignore);
                }

                // With no matching process running, the caller may go ahead without asking the
                // user.
                return true;
            }
            catch (Exception e)
            {
                // An exception outside the process lookup returns false, so the caller skips its
                // work just as it would after a cancel.
                AdminManager.log.Err("CheckProcesses", null, e);
                return false;
            }
        }

        /// <summary>
        /// Remove plugins
        /// </summary>
        internal void PluginsRemove()
        {
            //CheckProcesses returns false only when user continues to cancel process on applicaiton running message from CheckProcesses
            //in silent mode we continue, so returns true
            if (_adminManager.Silent || CheckProcesses(false))
            {
                // Computed once before the loop; a null or empty result means no other Revu
                // version remains, and then no plugin gets its menus re-enabled.
                string latestRemainingVersion = AdminManager.LatestRemainingVersion();

                // Removes the plugins of the brand's current product year. When another Revu
                // version remains, it hands their menus over to the latest remaining one. AutoCAD
                // and Navisworks plugins of the current year are removed even if not selected;
                // other plugin types are removed only when Selected.
                foreach (var tmpPlugin in Plugins)
                {
                    /* ******
                     * When user has multiple Revu version, disable menu's for selected year
                     * When user has only 2014, disable menu's
                     * ***** */
                    bool checkCurrentYear = tmpPlugin.CheckYear(UtilitiesFactory.Worker.GetBrand().ProductYear);
                    
                    if (checkCurrentYear && 
                        (tmpPlugin.Selected || tmpPlugin is AutoCADPlugin || tmpPlugin is NavisworksPlugin))
                    {
                        AdminManager.log.Log(null, "Removing plugin : " + tmpPlugin.ProductName);
                        tmpPlugin.DeleteMenus();
                        tmpPlugin.UninstallMenus();

                        // Navisworks plugins are never passed to EnableLatestRemainingVersion. The
                        // branch below re-adds the menus of the remaining Navisworks version
                        // instead.
                        if (String.IsNullOrEmpty(latestRemainingVersion) ||
                            tmpPlugin is NavisworksPlugin)
                        {
                            continue;
                        }

                        // If there is at least one version of Revu other year than the current year that is getting uninstalled,
                        // enable the remaining menu items for the latest remaining version.
                        tmpPlugin.EnableLatestRemainingVersion(latestRemainingVersion);
                        continue;
                    }

                    // Re-add the Navisworks menus of the latest remaining version.
                    if (!checkCurrentYear && tmpPlugin is NavisworksPlugin &&
                        !String.IsNullOrEmpty(latestRemainingVersion) &&
                        tmpPlugin.PluginProductYear.Equals(latestRemainingVersion))
                    {
                        // Only the Navisworks plugin whose product year equals the latest
                        // remaining version is reinitialized and gets its menus again; removing
                        // 2021 with 2020 remaining re-adds the 2020 Navisworks menus.
                        tmpPlugin.Init();
                        if (tmpPlugin.IsInitialized)
                        {
                            // CanProcess is forced true just for AddMenus and then restored, so a
                            // later Save sees the same CanProcess value as before this step.
                            bool canProcess = tmpPlugin.CanProcess;
                            tmpPlugin.CanProcess = true;
                            tmpPlugin.AddMenus();
                            tmpPlugin.CanProcess = canProcess;
                        }
                    }
                }
            }
        }
        #endregion removal methods

        #region helper methods

        /// <summary>
        /// Get the Description for the plugin from list
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public string PluginDescription(int index)
        {
            // An out-of-range index, including -1, returns an empty string instead of throwing.
            if (index > -1 && index < Plugins.Count)
            {
                var lPlugin = Plugins[index];
                return lPlugin.Description;
            }

            return "";
        }

        /// <summary>
        /// Add plugins that the user has control over
        /// </summary>
        internal void AddUserPlugins(int pInstFlags, string pYear)
        {
            // Uses the same per-plugin logic as PluginAdd, but only on the AutoCAD, Office and
            // SolidWorks plugins, which are the only ones Load puts in _userBasedPlugins. It also
            // skips the running-process check.
            foreach (var plugin in _userBasedPlugins)
            {
                try
                {
                    ActivateOrDeactivatePlugin(pInstFlags, pYear, plugin);
                }
                catch (Exception e)
                {
                    AdminManager.log.Err(null, null, e);
                }
            }
        }

        public void SetPluginSelected(int pIndex, bool pSelected)
        {
            if (pIndex > -1 && pIndex < Plugins.Count)
            {
                //Founder, Pro and Professional have the same plugins installed
                var curPlugin = Plugins[pIndex];
                // A disabled entry ignores the request, so only an enabled version of a product
                // can change its selection.
                if (!curPlugin.IsEnabled)
                    return;
                curPlugin.Selected = pSelected;

                // Every other entry with the same description minus year has IsEnabled flipped
                // rather than set. With A2021 and A2020 both enabled, selecting A2021 disables
                // A2020, and a second call on A2021 enables A2020 again, whatever pSelected is.
                for (int i = 0; i < Plugins.Count; i++)
                {
                    //plugin with latest Revu version will always be first in the list. 
                    //It will be selected by default unless user deselects it. 
                    if (i != pIndex && Plugins[i].DescriptionWithoutYear == curPlugin.DescriptionWithoutYear)
                        Plugins[i].IsEnabled = !Plugins[i].IsEnabled;
                }
            }
        }

        public bool IsPluginEnabled(int pIndex)
        {
            // An out-of-range index reports false instead of throwing.
            if (pIndex < 0 || pIndex >= Plugins.Count)
                return false;
            else
            {
                return Plugins[pIndex].IsEnabled;
            }
        }

        internal void PluginActionConsoleMessage(string pluginName, bool enabled, string customAction = null)
        {
            string action;
            if (!string.IsNullOrEmpty(customAction))
            {
                action = customAction;
            }
            else
            {
                action = enabled ? "enabled" : "disabled";
            }
            // Prints a line such as "[Name] enabled."; a non-empty customAction replaces the
            // enabled or disabled word.
            Console.WriteLine($"[{pluginName}] {action}.");
        }

        public void UpdateAnalyticsFile(MirilixPlugin plugin, string action)
        { 
            // Writes one comma-separated line holding the short name, product version, product
            // year and action, in that order.
            var data = $"{plugin.ProductShortName}, {plugin.ProductVersion}, {plugin.PluginProductYear}, {action}";
            PluginAnalytics.LogAnalyticsToFile(data);
        }

        /// <summary>
        /// Side by side plugins is a feature implemented to not uninstall a previous version of PDF whenever a user installs a new version.
        /// We are providing a seamless transition for the product when they switch from a (i.e Revu 20 to a Revu 21)
        /// We will only disable the previous version when they open Revu and did not explicitly disable the previous version.
        /// e.g Revu 20 will be disabled, only when we detect Revu 21 opened.
        /// </summary>
        /// <param name="pPlugin"></param>
        /// <returns>True if operation needed to mitigate between plugins was completed without issue. False if the operation was not needed or an exception occurred.</returns>
        private bool ProcessSideBySidePlugins(MirilixPlugin pPlugin)
        {
            // Plugins that do not support side-by-side, or whose state did not change outside
            // silent mode, are left to the normal Update path in Save.
            if (!pPlugin.CanProcessSideBySide)
                return false;

            if (!_adminManager.Silent && !pPlugin.StateChanged())
                return false;

            bool shouldCheckForPreviousVersion = false;
            bool pluginMenuChanged;
            // The group starts with pPlugin and adds every other plugin whose description minus
            // year matches but whose full description differs.
            var mPlugins = new List<MirilixPlugin> { pPlugin };

            foreach (var plugin in Plugins)
            {
                if (plugin.DescriptionWithoutYear == pPlugin.DescriptionWithoutYear && plugin.Description != pPlugin.Description)
                {
                    mPlugins.Add(plugin);
                }
            }

            // A group of one has no counterpart, so the plugin goes through the normal Update
            // path.
            if (mPlugins.Count < 2)
                return false;

            pluginMenuChanged = false;

            //Loop all Mirilix Plugins, checking that each version
            for (int i = mPlugins.Count - 1; i >= 0; i--)
            {
                // Walks the group from the end, so pPlugin at index 0 is handled last. A selected,
                // processable member removes the menus of every other member that is selected or
                // was selected initially, then adds its own. When several members are selected,
                // the lowest index is processed last, so its menus are the ones left in place.
                MirilixPlugin tmpPlugin = mPlugins[i];

                //if this plug in is the version selected to install
                if (tmpPlugin.Selected && tmpPlugin.CanProcess)
                {
                    foreach (var mPlugin in mPlugins)
                    {
                        if (mPlugin.Description != tmpPlugin.Description)
                        {
                            if (mPlugin.Selected || mPlugin.isInitSelected)
                            {
                                // CanProcess is forced true so DeleteMenus acts on this member,
                                // and IsRemovingSideBySidePluginMenus is set before the call. The
                                // uninstall line is written only if the menus actually changed.
                                mPlugin.IsRemovingSideBySidePluginMenus = true;
                                mPlugin.CanProcess = true;
                                pluginMenuChanged = mPlugin.DeleteMenus();
                                mPlugin.MarkStateChanged();
                                if (pluginMenuChanged)
                                {
                                    UpdateAnalyticsFile(mPlugin, ACTION_UNINSTALLING);
                                }
                            }
                        }
                    }
                    //Install the Plugin Version
                    pluginMenuChanged = tmpPlugin.AddMenus();
                    tmpPlugin.MarkStateChanged();
                    // An install line is also written for a member that was selected initially,
                    // even when AddMenus reports no change.
                    if (pluginMenuChanged || tmpPlugin.isInitSelected)
                    {
                        UpdateAnalyticsFile(tmpPlugin, ACTION_INSTALLING);
                    }
                    shouldCheckForPreviousVersion = true;
                }
            }

            // At least one member was selected and processed, so the install branch has already
            // handled the whole group.
            if (shouldCheckForPreviousVersion)
            {
                return true;
            }
            else
            { //all plugins were not selected to install, must be uninstalling, remove all plugins.
                // No member was selected, so each member that was selected initially has its menus
                // removed. IsRemovingSideBySidePluginMenus is true for all but the last index: in
                // a group of three it is set for indexes 0 and 1 and cleared for 2.
                for (int i = mPlugins.Count - 1; i >= 0; i--)
                {
                    //Uninstall if this plugin is one that is installed.
                    MirilixPlugin tmpPlugin = mPlugins[i];
                    if (tmpPlugin.isInitSelected)
                    {
                        tmpPlugin.IsRemovingSideBySidePluginMenus = (i < mPlugins.Count - 1);
                        pluginMenuChanged = tmpPlugin.DeleteMenus();
                        tmpPlugin.MarkStateChanged();
                        if (pluginMenuChanged)
                        {
                            UpdateAnalyticsFile(tmpPlugin, ACTION_UNINSTALLING);
                        }
                    }
                }
            }

            // Returning true here tells Save to skip Update for pPlugin, even when no member had
            // been selected initially.
            return true;
        }
        #endregion helper methods

        #region Autodesk AutoCAD Plug In functions

        /// <summary>
        /// Get if AutoCAD is installed on the computer
        /// </summary>
        public bool CheckAutoCADProcesses()
        {
            // Runs the same process scan as CheckProcesses, but only for full AutoCAD plugins,
            // since AutoCADLtPlugin instances are excluded, and without a retry loop. It returns
            // true when any such process is running and shows a restart notice unless in silent
            // mode.
            var namesOfProcesses = new List<string>();
            // Collect all process names and put them in a list so that we don't query the system more than once for the same thing.
            foreach (var plugin in Plugins)
            {
                if (plugin is AutoCADPlugin && !(plugin is AutoCADLtPlugin))
                {
                    var processNames = plugin.GetProcessNames(false);
                    if (processNames != null)
                        foreach (string name in processNames)
                        {
                            if (!namesOfProcesses.Contains(name))
                                namesOfProcesses.Add(name);
                        }
                }
            }

            var arrProc = new List<Process>();
            try
            {
                foreach (string s in namesOfProcesses)
                    arrProc.AddRange(Process.GetProcessesByName(s));
            }
            catch (Exception myEx)
            {
                // A lookup failure is only logged; with no processes collected the method then
                // returns false.
                AdminManager.log.Err("CheckAutoCADProcesses", null, myEx);
            }

            //check process list for locked files.
            if (arrProc.Count > 0)
            {
                if (!_adminManager.Silent)
                    MessageBox.Show(_adminManager.ParentForm, CoreLoc.Translated.ErrorAutoCADRestart, AdminConst.APP_NAME);
                return true;
            }
            else
                return false;
        }

        private void LoadAcadPlugins()
        {
            // Full AutoCAD releases use the Revu year list without 2016 and 2017. The LT releases
            // pass the full list, and LoadPlugins narrows those to the brand's current year.
            var revuVersionsMinusLegacy = FilterRevuVersionsWhichSupportPlugin();

            // Roots are probed in this order and each success overwrites m_sAcadPlugin, so the
            // last matching root sets the name. R23.0 is tried under both the native and the
            // Wow6432Node view, and R23.1 records the same name as R23.0.
            if (LoadPlugins(@"SOFTWARE\Autodesk\AutoCAD\R23.0", typeof(AutoCAD23Plugin), revuVersionsMinusLegacy))
                m_sAcadPlugin = "AutoCAD23";

            if (LoadPlugins(@"SOFTWARE\Wow6432Node\Autodesk\AutoCAD\R23.0", typeof(AutoCAD23Plugin), revuVersionsMinusLegacy))
                m_sAcadPlugin = "AutoCAD23";

            if (LoadPlugins(@"SOFTWARE\Autodesk\AutoCAD\R23.1", typeof(AutoCAD231Plugin), revuVersionsMinusLegacy))
                m_sAcadPlugin = "AutoCAD23";

            if (LoadPlugins(@"SOFTWARE\Autodesk\AutoCAD\R24.0", typeof(AutoCAD24Plugin), revuVersionsMinusLegacy))
                m_sAcadPlugin = "AutoCAD24";

            if (LoadPlugins(@"SOFTWARE\Autodesk\AutoCAD\R24.1", typeof(AutoCAD241Plugin), revuVersionsMinusLegacy))
                m_sAcadPlugin = "AutoCAD241";

            if (LoadPlugins(@"SOFTWARE\Autodesk\AutoCAD\R24.2", typeof(AutoCAD242Plugin), revuVersionsMinusLegacy))
                m_sAcadPlugin = "AutoCAD242";

            if (LoadPlugins(@"SOFTWARE\Autodesk\AutoCAD\R24.3", typeof(AutoCAD243Plugin), revuVersionsMinusLegacy))
                m_sAcadPlugin = "AutoCAD243";

            // LT releases R24 to R26 share one plugin type, and the results of these LT calls are
            // not kept.
            LoadPlugins(@"SOFTWARE\Autodesk\AutoCAD LT\R23\", typeof(AutoCAD23LtPlugin), AdminManager.RevuVersions);
            LoadPlugins(@"SOFTWARE\Autodesk\AutoCAD LT\R24\", typeof(AutoCAD24LtPlugin), AdminManager.RevuVersions);
            LoadPlugins(@"SOFTWARE\Autodesk\AutoCAD LT\R25\", typeof(AutoCAD24LtPlugin), AdminManager.RevuVersions);
            LoadPlugins(@"SOFTWARE\Autodesk\AutoCAD LT\R26\", typeof(AutoCAD24LtPlugin), AdminManager.RevuVersions);
            LoadPlugins(@"SOFTWARE\Autodesk\AutoCAD LT\R27\", typeof(AutoCAD25LtPlugin), AdminManager.RevuVersions);
            LoadPlugins(@"SOFTWARE\Autodesk\AutoCAD LT\R28\", typeof(AutoCAD28LtPlugin), AdminManager.RevuVersions);
            LoadPlugins(@"SOFTWARE\Autodesk\AutoCAD LT\R29\", typeof(AutoCAD29LtPlugin), AdminManager.RevuVersions);
            LoadPlugins(@"SOFTWARE\Autodesk\AutoCAD LT\R30\", typeof(AutoCAD30LtPlugin), AdminManager.RevuVersions);
        }

        private List<string> FilterRevuVersionsWhichSupportPlugin()
        {
            // Returns a new list, so AdminManager.RevuVersions itself is not changed; Remove does
            // nothing for a year that is absent.
            var revuVersionsMinusFistTwo = new List<string>();
            revuVersionsMinusFistTwo.AddRange(AdminManager.RevuVersions);
            revuVersionsMinusFistTwo.Remove("2016");
            revuVersionsMinusFistTwo.Remove("2017");
            return revuVersionsMinusFistTwo;
        }

        /// <summary>
        /// Create plugins based on registry key and file informaiton
        /// </summary>
        /// <param name="regPath"></param>
        /// <param name="pluginType"></param>
        /// <param name="listRevuVersions"></param>
        /// <returns></returns>
        bool LoadPlugins(string regPath, Type pluginType, List<string> listRevuVersions)
        {
            // Creates one plugin per subkey of regPath and per Revu year, picking the constructor
            // arguments by type: LT types get only the subkey path, and all others get the subkey
            // path and the year. A plugin is kept in both lists only when it initialized and its
            // Revu year is installed, and the method returns true if at least one was kept.
            bool returnValue = false;

            try
            {
                AdminManager.log.Begin("FormPbMngr.LoadPlugins");

                IBBRegistryKey lRegKey = _registry.LocalMachine.OpenSubKey(regPath);
                if (lRegKey != null)
                {
                    string[] keys = lRegKey.GetSubKeyNames();
                    // The subkey names are read and the key closed before the plugins open their
                    // own subkeys.
                    lRegKey.Close();

                    // The LT decision rests only on the type name containing LtPlugin.
                    var isLtPlugin = pluginType.Name.Contains("LtPlugin");
                    var test = pluginType.Name;
                    foreach (string key in keys)
                    {
                        foreach (string revuYear in listRevuVersions)
                        {
                            // For AutoCAD LT plugins only do the latest year.
                            if (isLtPlugin && revuYear != UtilitiesFactory.Worker.GetBrand().ProductYear)
                                continue;

                            // AutoCAD23Plugin is constructed even for a Revu year that is not
                            // installed. The check before the add step still keeps it out of the
                            // lists in that case.
                            if (IsPluginVersionInstalled(revuYear) || (test == "AutoCAD23Plugin"))
                            {
                                object[] classParameters = new object[] { regPath + @"\" + key, revuYear };

                                if (isLtPlugin)
                                {
                                    classParameters = new object[] { regPath + @"\" + key };
                                }

                                // An exception here, including one from a type without a matching
                                // constructor, reaches the outer catch and ends the scan of this
                                // root for all remaining keys and years.
                                var mirilixPlugin = (MirilixPlugin)Activator.CreateInstance(pluginType, classParameters);
                                if (mirilixPlugin.IsInitialized && IsPluginVersionInstalled(revuYear))
                                {
                                    AdminManager.log.Log(null, "Initialized Plugin : " + mirilixPlugin.ProductName);

                                    Plugins.Add(mirilixPlugin);
                                    _userBasedPlugins.Add(mirilixPlugin);
                                    returnValue = true;
                                }
                                else
                                {
                                    AdminManager.log.Log(null, "Failed to Initialized Plugin : " + mirilixPlugin.ProductName);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AdminManager.log.Err(null, null, e);
            }
            finally
            {
                // Logs the overall result as text when the scope closes, including after an
                // exception.
                AdminManager.log.End(returnValue.ToString());
            }

            return returnValue;
        }

        #endregion Autodesk AutoCAD Plug In functions

        #region Labs plugins

        /// <summary>
        /// Check for the entitlement for Lab plugins.
        /// Test for all login scenarios: BBPDF local, BBAdmin, Online Web
        /// </summary>
        private static bool HasLabsEntitlement()
        {
            try
            {
                // Reloads the entitlement data before asking for the labs-drawings2bim cloud
                // feature. Any exception counts as not entitled.
                IEntitlementService entitlementService = UtilitiesFactory.Worker.GetEntitlementService();
                entitlementService.Reload();

                return entitlementService.IsCloudFeatureEnabled("labs-drawings2bim");
            }
            catch
            {
                return false;
            }
        }

        #endregion Labs plugins

        #region Project Wise plugins

        private bool LoadProjectWisePlugins()
        {
            // Looks for the ProjectWise Explorer key in four possible locations, older layouts
            // first, and adds one ProjectWisePlugin per installed Revu year. It returns true
            // whether or not a plugin was added, and false only after an exception, which is
            // logged.
            bool returnValue = false;

            try
            {
                AdminManager.log.Begin("FormPbMngr.LoadProjectWisePlugins");

                //32 bit addin registry
                string regPath = @"SOFTWARE\Wow6432Node\Bentley\ProjectWise Explorer";
                // Older layout: the 32-bit view is tried first, then the native view. When one of
                // them is found, pwVer stays 0 and the version subkeys below pick the release.
                IBBRegistryKey pwXplorerKey = _registry.LocalMachine.OpenSubKey(regPath);

                //64 bit addin registry
                if (pwXplorerKey == null)
                {
                    regPath = @"SOFTWARE\Bentley\ProjectWise Explorer";
                    pwXplorerKey = _registry.LocalMachine.OpenSubKey(regPath);
                }

                int pwVer = 0;
                if (pwXplorerKey == null)
                {
                    //32 bit addin registry, version 23 and later
                    regPath = @"SOFTWARE\Wow6432Node\Bentley\ProjectWise\ProjectWise Explorer";
                    // Newer layout, tried only when neither older key exists. If none of the four
                    // keys exists there is nothing to load.
                    pwXplorerKey = _registry.LocalMachine.OpenSubKey(regPath);

                    if (pwXplorerKey == null)
                    {
                        //64 bit addin registry, version 23 and later
                        regPath = @"SOFTWARE\Bentley\ProjectWise\ProjectWise Explorer";
                        pwXplorerKey = _registry.LocalMachine.OpenSubKey(regPath);
                    }

                    if (pwXplorerKey == null)
                    {
                        return true;
                    }

                    // Only the part before the first dot is parsed, so a Version of "23.00.01"
                    // gives 23. A missing value or one without a dot leaves pwVer at 0, and a
                    // non-numeric prefix throws into the outer catch.
                    string sVer = pwXplorerKey.GetValue("Version") as string;
                    if (!string.IsNullOrEmpty(sVer))
                    {
                        int i = sVer.IndexOf(".");
                        if (i >= 0)
                        {
                            sVer = sVer.Substring(0, i);
                            pwVer = Int32.Parse(sVer);
                        }
                    }

                    // Newer-layout installs below firstProjectWiseCloudVersion, including the
                    // cases where pwVer stays 0, get no plugin.
                    if (pwVer < firstProjectWiseCloudVersion)
                    {
                        pwXplorerKey.Close();
                        return true;
                    }
                }

                if (pwXplorerKey != null)
                {
                    string[] lInstalledPWs = pwXplorerKey.GetSubKeyNames();
                    pwXplorerKey.Close();

                    int pwVerIdx = 0;
                    // Older layout only: the subkey with the highest invariant-culture float value
                    // is chosen and appended to regPath. Subkeys "08.11" and "10.00" choose
                    // "10.00", and a name that does not parse throws into the outer catch.
                    if (lInstalledPWs.Length > 0 && pwVer < firstProjectWiseCloudVersion)
                    {
                        for (int i = 0; i < lInstalledPWs.Length - 1; ++i)
                        {
                            if (float.Parse(lInstalledPWs[i + 1], CultureInfo.InvariantCulture.NumberFormat) >
                                  float.Parse(lInstalledPWs[pwVerIdx], CultureInfo.InvariantCulture.NumberFormat))
                                pwVerIdx = i + 1;
                        }

                        regPath = regPath + @"\" + lInstalledPWs[pwVerIdx];
                        IBBRegistryKey pwVerKey = _registry.LocalMachine.OpenSubKey(regPath);

                        // A chosen version subkey that cannot be opened ends the method without
                        // any plugin.
                        if (pwVerKey == null)
                            return true;

                        pwVerKey.Close();
                    }

                    foreach (var revuYear in AdminManager.RevuVersions)
                    {
                        // Older-layout installs accept every Revu year, while newer ones accept
                        // only years whose numeric value is at least 21.
                        if (pwVer < firstProjectWiseCloudVersion || int.Parse(revuYear) >= 21)
                        {
                            if (IsPluginVersionInstalled(revuYear.ToString()))
                            {
                                // The plugin is built from the extended regPath on the older
                                // layout and from the Explorer key path on the newer one; it goes
                                // only into Plugins.
                                var mirilixPlugin = new ProjectWisePlugin(regPath, revuYear);
                                if (mirilixPlugin.IsInitialized)
                                {
                                    AdminManager.log.Log(null, "Initialized Plugin : " + mirilixPlugin.ProductName);
                                    Plugins.Add(mirilixPlugin);
                                }
                                else
                                {
                                    AdminManager.log.Log(null, "Failed to Initialized Plugin : " + mirilixPlugin.ProductName);
                                }
                            }
                        }
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                AdminManager.log.Err(null, null, e);
            }
            finally
            {
                AdminManager.log.End(returnValue.ToString());
            }

            return returnValue;
        }

        #endregion Project Wise plugins

        #region Revit plugins

        private void CreateRevitLabsPlugins(string revuYear)
        {
            // For each Revit Labs year, the plugin is loaded only when CreateRevitLabsPluginKey
            // newly wrote its registry value.
            for (int i = 0; i < _revitLabsYears.Length; i++)
            {
                if (CreateRevitLabsPluginKey(_revitLabsYears[i], revuYear))
                {
                    DoLoadRevitPlugin(_revitLabsYears[i], revuYear, true);
                }
            }
        }

        private bool CreateRevitLabsPluginKey(string revitYear, string revuYear)
        {
            // Writes the Revit<year> value holding the DLL path under the current user's
            // SOFTWARE\Mirilix Software\<revuYear>\Plugins\Plugins\Labs key, creating the key if
            // needed. It returns true only when it wrote the value; an existing non-empty value is
            // kept and gives false, and errors are logged and give false.
            bool result = false;
            try
            {
                var revitName = REVIT + revitYear;
                //Locate product registration key - "Software\Mirilix Software\2021\Plugins\Plugins"
                var baseLocPath = string.Format("SOFTWARE\\Mirilix Software\\{0}\\Plugins\\Plugins", revuYear);

                //Gain access to local-user plugin registration key
                IBBRegistryKey prodRegKey = _registry.CurrentUser.OpenSubKey(baseLocPath + @"\Labs", true);
                //plugin plugin key is created if not previously present foreach REVU product + yr.
                if (prodRegKey == null || String.IsNullOrEmpty(prodRegKey.GetValue(revitName, "") as string))
                {
                    if (prodRegKey == null)
                    {
                        prodRegKey = _registry.CurrentUser.CreateSubKey(baseLocPath + @"\Labs", RegistryKeyPermissionCheck.ReadWriteSubTree);
                    }

                    string path = GetRevitLabsPluginPath(revitName, revitYear, revuYear);
                    prodRegKey.SetValue(revitName, path);
                    result = true;
                }
                prodRegKey.Close();
            }
            catch (Exception e)
            {
                AdminManager.log.Err("ManagePlugins.CreateRevitLabsPluginKey", null, e);
            }

            return result;
        }

        private string GetRevitLabsPluginPath(string revitName, string revitYear, string revuYear)
        {
            // Joins the Revu year's InstallFolder from HKLM with
            // Revit\Labs\Revit<year>\Revit<year>_2BB.dll, so revitYear 2023 ends in
            // Revit\Labs\Revit2023\Revit2023_2BB.dll. A Revu key that cannot be opened yields an
            // empty string, which the caller still writes.
            string installPath = string.Empty;
            string sPbCoreRegPath = string.Format("SOFTWARE\\Mirilix Software\\{0}\\Plugins", revuYear);

            IBBRegistryKey revuRegKey = _registry.LocalMachine.OpenSubKey(sPbCoreRegPath);
            if (revuRegKey != null)
            {
                string installFolder = revuRegKey.GetValue("InstallFolder", "") as string;

                var pluginFileName = string.Format("Revit{0}_2BB.dll", revitYear);
                installPath = Path.Combine(installFolder, REVIT, "Labs", revitName, pluginFileName);
                revuRegKey.Close();
            }

            return installPath;
        }

        private void LoadRevitPlugins()
        {
            AdminManager.log.Begin("RevitPlugin.LoadRevitPlugin");

            // Each Revit year from 2019 through 2024 is tried against each Revu year.
            // DoLoadRevitPlugin itself drops any pair whose host, Revu year or registration is
            // missing.
            for (int iyear = 2019; iyear <= 2024; iyear++)
            {
                foreach (var revuYear in AdminManager.RevuVersions)
                {
                    DoLoadRevitPlugin(iyear.ToString(), revuYear);
                }
            }

            // With the entitlement, Labs plugins are probed with the Revu year string "21".
            // Without it, removal of the Labs menus and registration is attempted on each Load.
            if (_hasLabsEntitlement)
            {
                foreach (var revitYear in _revitLabsYears)
                    DoLoadRevitPlugin(revitYear, "21", true);
            }
            else
            {
                UninstallRevitLabsPlugins();
            }
        }

        private void DoLoadRevitPlugin(string revitYear, string revuYear, bool isLabs = false)
        {
            // Three checks run in order: Revit installed for that year, Revu year installed, and a
            // non-empty registration value. Only then is a plugin object built and initialized.
            // Revit plugins are added only to Plugins.
            if (!RevitPlugin.IsRevitInstalled(revitYear))
                return;

            if (!IsPluginVersionInstalled(revuYear))
                return;

            if (!IsRevitPluginAvailable(revitYear, revuYear, isLabs))
                return;

            // The Labs flag picks the RevitLabsPlugin subtype; both are handled as RevitPlugin
            // afterwards.
            var rvtPlugin = isLabs ? (RevitPlugin)new RevitLabsPlugin(revitYear, revuYear) : new RevitPlugin(revitYear, revuYear);
            rvtPlugin.Init();
            if (rvtPlugin.IsInitialized)
            {
                AdminManager.log.Log(null, "Initialized Plugin : " + rvtPlugin.ProductName);
                Plugins.Add(rvtPlugin);
            }
            else
            {
                AdminManager.log.Log(null, "Failed to Initialize Plugin : " + rvtPlugin.ProductName);
            }
        }

        private bool IsRevitPluginAvailable(string revitYear, string revuYear, bool isLabs)
        {
            // Non-Labs registrations are read from HKLM and Labs ones from the current user's
            // \Labs subkey, and 2018 uses the Pushbutton PDF path. Available means a non-empty
            // Revit<year> value; a non-numeric year or another error is logged and yields false.
            bool isAvailable = false;

            try
            {
                string regPath;
                if (int.Parse(revuYear) == 2018)
                { // Mirilix PDF 2018 uses an different reg path
                    regPath = string.Format("SOFTWARE\\Mirilix Software\\{0}\\Pushbutton PDF\\Plugins", revuYear);
                }
                else
                {
                    regPath = string.Format("SOFTWARE\\Mirilix Software\\{0}\\Plugins\\Plugins", revuYear);
                }

                IBBRegistryKey baseRegKey;
                if (isLabs)
                {
                    regPath += @"\Labs";
                    baseRegKey = _registry.CurrentUser.OpenSubKey(regPath);
                }
                else
                {
                    baseRegKey = _registry.LocalMachine.OpenSubKey(regPath);
                }

                if (baseRegKey != null)
                {
                    var revitName = REVIT + revitYear;
                    var pluginPath = (string)(baseRegKey.GetValue(revitName, ""));
                    isAvailable = !string.IsNullOrEmpty(pluginPath);
                    baseRegKey.Close();
                }
            }
            catch (Exception e)
            {
                AdminManager.log.Err(string.Format("ManagePlugins.IsRevitPluginAvailable  Labs: {0}", isLabs), null, e);
            }

            return isAvailable;
        }

        public void UninstallRevitLabsPlugins()
        {
            try
            {
                // success stays true only if DeleteMenus returns true for every Revit Labs year.
                // Only then is the current user's Labs key tree deleted; after a partial failure
                // the registration stays in place.
                bool success = true;
                // The plugins are built with the Revu year string "21", and the registry path
                // below is formatted with the same string.
                var latestYear = "21";
                foreach (var revitYear in _revitLabsYears)
                {
                    var lbsPlugin = new RevitLabsPlugin(revitYear, latestYear);
                    lbsPlugin.Init();
                    bool failure = lbsPlugin.DeleteMenus();
                    success &= failure;
                }

                if (success)
                {
                    //Locate product registration key - "Software\Mirilix Software\2021\Plugins\Plugins"
                    var baseLocPath = string.Format("SOFTWARE\\Mirilix Software\\{0}\\Plugins\\Plugins", latestYear);
                    // Opened writable because the Labs subtree below it is deleted; when the key
                    // is absent, the null-conditional calls skip both the delete and the close.
                    IBBRegistryKey prodRegKey = _registry.CurrentUser.OpenSubKey(baseLocPath, true);

                    //Gain access to global plugin registration key
                    prodRegKey?.DeleteSubKeyTree("Labs", false);
                    prodRegKey?.Close();
                }
                else
                {
                    AdminManager.log.Log(null, "Unable to uninstall all Revit Labs Plugins");
                }
            }
            catch (Exception e)
            {
                AdminManager.log.Err("UninstallRevitLabsPlugin", null, e);
            }
        }
        #endregion Revit plugins

        #region Navisworks plugins

        public void CreateNavisworksLabsPlugins(string revuYear)
        {
            // Follows the same pattern as CreateRevitLabsPlugins: a Navisworks Labs year is loaded
            // only when its InstallFolder value was written just now.
            for (int i = 0; i < _navisworksLabsYears.Length; i++)
            {
                if (CreateNavisworksLabsPluginKey(_navisworksLabsYears[i], revuYear))
                {
                    DoLoadNavisworksPlugin(_navisworksLabsYears[i], revuYear, true);
                }
            }
        }

        private bool CreateNavisworksLabsPluginKey(string navisworksYear, string revuYear)
        {
            // Works under the current user's SOFTWARE\Mirilix Software\<revuYear>\Plugins key,
            // which must already exist; unlike the Revit case it is not created, and the method
            // then returns false. Inside it, Navisworks\Labs\<year> is created if absent, and its
            // InstallFolder value is set when empty.
            bool result = false;

            try
            {
                //Locate product registration key - "Software\Mirilix Software\2021\Plugins"
                var baseLocPath = string.Format("SOFTWARE\\Mirilix Software\\{0}\\Plugins", revuYear);

                //Gain access to local-user plugin registration key
                IBBRegistryKey prodRegKey = _registry.CurrentUser.OpenSubKey(baseLocPath, true);
                if (prodRegKey != null)
                {
                    //plugin registration key is created if not previously present foreach REVU product + yr.
                    IBBRegistryKey key = prodRegKey.OpenSubKey(@"Navisworks\Labs\" + navisworksYear, true);
                    if (key == null || String.IsNullOrEmpty(key.GetValue("InstallFolder", "") as string))
                    {
                        if (key == null)
                        {
                            key = prodRegKey.CreateSubKey(@"Navisworks\Labs\" + navisworksYear, RegistryKeyPermissionCheck.ReadWriteSubTree);
                        }

                        string path = GetNavisworksLabsPluginPath(navisworksYear, revuYear);
                        key.SetValue("InstallFolder", path);
                        result = true;
                    }
                    key.Close();
                    prodRegKey.Close();
                }
            }
            catch (Exception e)
            {
                AdminManager.log.Err("ManagePlugins.IsNavisworks Labs PluginCreate", null, e);
            }

            return result;
        }

        private string GetNavisworksLabsPluginPath(string navisworksYear, string revuYear)
        {
            // Reads CommonFilesFolder from the HKLM key named by AdminConst.REG_KEY_MIRILIX for
            // the Revu year and appends Navisworks\Labs\<year>\Navisworks<year>Labs.dll, so year
            // 2024 gives Navisworks\Labs\2024\Navisworks2024Labs.dll. A missing key yields an
            // empty string.
            string installPath = string.Empty;
            string sPbCoreRegPath = string.Format(AdminConst.REG_KEY_MIRILIX, revuYear);

            IBBRegistryKey revuRegKey = _registry.LocalMachine.OpenSubKey(sPbCoreRegPath);
            if (revuRegKey != null)
            {
                string commonFiles = revuRegKey.GetValue("CommonFilesFolder", "") as string;
                var navisName = string.Format("Navisworks{0}Labs", navisworksYear);
                var pluginFile = navisName + ".dll";
                installPath = Path.Combine(commonFiles, NAVISWORKS, "Labs", navisworksYear, pluginFile);
                revuRegKey.Close();
            }

            return installPath;
        }

        private void LoadNavisworksPlugins()
        {
            AdminManager.log.Begin("NavisworksPlugin.LoadNavisworksPlugin");

            var lastestRevitYear = 2025;
            // Navisworks years 2019 through 2025 are tried against each Revu year, one year
            // further than the Revit loop. The Labs handling below mirrors LoadRevitPlugins.
            for (int iyear = 2019; iyear <= lastestRevitYear; iyear++)
            {
                foreach (var revuYear in AdminManager.RevuVersions)
                {
                    DoLoadNavisworksPlugin(iyear.ToString(), revuYear);
                }
            }

            if (_hasLabsEntitlement)
            {
                foreach (var navisworksYear in _navisworksLabsYears)
                    DoLoadNavisworksPlugin(navisworksYear, "21", true);
            }
            else
            {
                UninstallNavisworksLabsPlugins();
            }
        }

        private void DoLoadNavisworksPlugin(string navisworksYear, string revuYear, bool isLabs = false)
        {
            // After the Revu year and registration checks, one plugin is built per install folder
            // reported for that Navisworks year. A year with several folders yields several
            // plugins and a year with none yields no plugin. Navisworks plugins go only into
            // Plugins.
            if (!IsPluginVersionInstalled(revuYear))
                return;

            if (!IsNavisworksPluginAvailable(navisworksYear, revuYear, isLabs))
                return;

            var pathsToNavisworks = NavisworksPlugin.GetNavisworksInstallFolders(navisworksYear);
            if (pathsToNavisworks == null || pathsToNavisworks.Count == 0)
                return;

            foreach (string path in pathsToNavisworks.Values)
            {
                // The Labs flag picks the NavisworksLabsPlugin subtype; each plugin is initialized
                // before its IsInitialized state decides whether it is kept.
                NavisworksPlugin plugin = isLabs ? new NavisworksLabsPlugin(navisworksYear, path, revuYear) : new NavisworksPlugin(navisworksYear, path, revuYear);
                plugin.Init();
                if (plugin.IsInitialized)
                {
                    AdminManager.log.Log(null, "Initialized Plugin : " + plugin.ProductName);
                    Plugins.Add(plugin);
                }
                else
                {
                    AdminManager.log.Log(null, "Failed to Initialize Plugin : " + plugin.ProductName);
                }
            }
        }

        private bool IsNavisworksPluginAvailable(string navisworksYear, string revuYear, bool isLabs)
        {
            bool isAvailable = false;

            string labs;
            IBBRegistryKey baseRegKey;
            // Labs registrations are read from the current user's hive under
            // Navisworks\Labs\<year>, others from HKLM under Navisworks\<year>. Available means a
            // non-empty InstallFolder value.
            if (isLabs)
            {
                labs = @"\Labs";
                baseRegKey = _registry.CurrentUser;
            }
            else
            {
                labs = string.Empty;
                baseRegKey = _registry.LocalMachine;
            }

            try
            {
                string regPath;
                if (int.Parse(revuYear) == 2018)
                { // Mirilix PDF 2018 uses an different reg path
                    // string.Format gets no arguments here, so the path is the plain
                    // concatenation, such as SOFTWARE\Mirilix Software\2021\Plugins for "2021".
                    regPath = string.Format(@"SOFTWARE\Mirilix Software\" + revuYear + @"\Pushbutton PDF");
                }
                else
                {
                    regPath = string.Format(@"SOFTWARE\Mirilix Software\" + revuYear + @"\Plugins");
                }
                IBBRegistryKey prodRegKey = baseRegKey.OpenSubKey(regPath);

                if (prodRegKey != null)
                {
                    IBBRegistryKey key = prodRegKey.OpenSubKey(NAVISWORKS + labs + @"\" + navisworksYear);
                    if (key != null)
                    {
                        isAvailable = !String.IsNullOrEmpty(key.GetValue("InstallFolder", "") as string);
                        key.Close();
                    }
                    prodRegKey.Close();
                }
            }
            catch (Exception e)
            {
                AdminManager.log.Err("ManagePlugins.IsNavisworks " + labs + " PluginAvailable", null, e);
            }

            return isAvailable;
        }

        public void UninstallNavisworksLabsPlugins()
        {
            try
            {
                // One DeleteMenus call is made per Labs year and install folder, and years without
                // install folders are skipped without affecting success. The Labs tree under the
                // current user's Plugins\Navisworks key is deleted only if every call returned
                // true.
                bool success = true;
                var latestYear = "21";
                foreach (string navisworksYear in _navisworksLabsYears)
                {
                    var pathsToNavisworks = NavisworksPlugin.GetNavisworksInstallFolders(navisworksYear);
                    if (pathsToNavisworks == null || pathsToNavisworks.Count == 0)
                        continue;

                    foreach (var path in pathsToNavisworks.Values)
                    {
                        var lbsPlugin = new NavisworksLabsPlugin(navisworksYear, path, latestYear);
                        // Unlike the Revit case, the plugin is not initialized before DeleteMenus
                        // is called.
                        bool failure = lbsPlugin.DeleteMenus();
                        success &= failure;
                    }
                }

                if (success)
                {
                    //Locate product registration key - "Software\Mirilix Software\2021\Plugins"
                    var baseLocPath = string.Format("SOFTWARE\\Mirilix Software\\{0}\\Plugins", latestYear);
                    IBBRegistryKey prodRegKey = _registry.CurrentUser.OpenSubKey(baseLocPath + @"\Navisworks", true);

                    //Gain access to global plugin registration key
                    prodRegKey?.DeleteSubKeyTree("Labs", false);
                    prodRegKey?.Close();
                }
                else
                {
                    AdminManager.log.Log(null, "Unable to uninstall all Navisworks Labs Plugins");
                }
            }
            catch (Exception e)
            {
                AdminManager.log.Err("UninstallNavisworksLabsPlugins", null, e);
            }
        }

        #endregion Navisworks plugins

        #region Office plugins

        /// <summary>
        /// Load Office products
        /// </summary>
        /// <returns></returns>
        private bool LoadOfficePlugin()
        {
            AdminManager.log.Begin("OfficePlugin.LoadOfficePlugin");

            // Uses the newest Office version from 16 down to 12 that has Word, Excel or PowerPoint
            // installed. When none is found, no Office plugin is loaded and false is returned,
            // which Load does not treat as an error.
            uint officeVersion = GetInstalledOfficeVersion();
            if (officeVersion == 0)
                return false;

            // Outlook and Excel presence is checked once for the chosen Office version and reused
            // for every Revu year.
            bool bRet = OfficeProductExists(officeVersion, "outlook");
            bool bExRet = OfficeProductExists(officeVersion, "excel");

            //For each Lauch touch product
            foreach (string revuYear in AdminManager.RevuVersions)
            {
                uint startOfficeVersion = 0;
                // A Revu year is accepted if it parses to a value from 1000 up to 2017, or for any
                // parsed year when Office is newer than 12. "2017" always passes, "2021" passes
                // only with Office 13 or later, and a non-numeric year never passes.
                if (uint.TryParse(revuYear, out startOfficeVersion) &&
                    ((startOfficeVersion >= 1000 && startOfficeVersion < 2018) || officeVersion > unsupportedOfficeVer))
                {
                    if (IsPluginVersionInstalled(revuYear))
                    {
                        // The callback keeps an initialized plugin in both lists and only logs one
                        // that failed to initialize.
                        var logMessage = new CheckLogAddOfficePlugin((MirilixPlugin createdPlugin) =>
                        {
                            if (createdPlugin.IsInitialized)
                            {
                                AdminManager.log.Log(null, "Initialized Plugin : " + createdPlugin.ProductName);
                                Plugins.Add(createdPlugin);
                                _userBasedPlugins.Add(createdPlugin);
                            }
                            else
                            {
                                AdminManager.log.Log(null, "Failed to Initialized Plugin : " + createdPlugin.ProductName);
                            }
                        });

                        // Each accepted year gets the base Office plugin. Outlook is added when
                        // Outlook exists for that version, and the Excel link plugin is added only
                        // for Office newer than 12 with Excel present.
                        MirilixPlugin plugin = new OfficePlugin("Software\\Microsoft\\Office", officeVersion, revuYear);
                        logMessage(plugin);

                        if (bRet)
                        {
                            plugin = new OutlookPlugin("Software\\Microsoft\\Office", officeVersion, revuYear);
                            logMessage(plugin);
                        }

                        if (officeVersion > unsupportedOfficeVer)
                        {
                            if (bExRet)
                            {
                                plugin = new ExcelLinkPlugin("Software\\Microsoft\\Office", officeVersion, revuYear);
                                logMessage(plugin);
                            }
                        }
                    }
                }
            }

            return true;
        }

        private uint GetInstalledOfficeVersion(string officeProduct = "")
        {
            uint officeVer = 0;
            // Counts down from the newest version, so the highest installed one is returned; 0
            // means none was found. An empty product name means any of Word, Excel or PowerPoint.
            for (uint lVersion = maxOfficeVersion; lVersion >= minOfficeVersion; lVersion--)
            {
                if (OfficeProductExists(lVersion, officeProduct))
                {
                    officeVer = lVersion;
                    break;
                }
            }
            return officeVer;
        }

        private bool OfficeProductExists(uint officeVersion, string officeProduct)
        {
            bool bRet = false;
            // Builds a version key such as Software\Microsoft\Office\16.0\ and probes it first,
            // then probes the Wow6432Node view of the same key on a 64-bit OS.
            string officeRegActVersion = "\\" + officeVersion.ToString() + ".0" + @"\";

            // check on 32 bit
            string officeRegKey = "Software\\Microsoft\\Office" + officeRegActVersion;
            bRet = IsOfficeInstalled(officeRegKey, officeProduct);

            // check on 64 bit if os is 64 bit
            if (!bRet && Environment.Is64BitOperatingSystem)
            {
                // check if 32 bit office app exists or the 64 bit office app on a 64 bit OS
                officeRegKey = "Software\\Wow6432Node\\Microsoft\\Office" + officeRegActVersion;
                bRet = IsOfficeInstalled(officeRegKey, officeProduct);
            }

            return bRet;
        }

        private delegate bool DelegateCheckOfficeKey(IBBRegistryKey officeVerKey, string officeProductKey);

        private bool IsOfficeInstalled(string officeRegKey, string officeProduct = "")
        {
            bool lroot = false;

            // The nested check opens <product>\InstallRoot under the version key. A missing key or
            // an error counts as not installed, and a key that did open is closed again.
            DelegateCheckOfficeKey checkOfficeKey = delegate (IBBRegistryKey officeVerKey, string officeProductKey)
            {
                bool bRet = false;
                try
                {
                    IBBRegistryKey officeProductsKey = officeVerKey.OpenSubKey(officeProductKey + officeRegKeyOnInstall);
                    if (officeProductsKey != null)
                    {
                        bRet = true;
                        officeProductsKey.Close();
                    }
                }
                catch (Exception ex)
                {
                    AdminManager.log.Err("ManagePlugins::CheckOfficeKey", " for " + officeProductKey, ex);
                }

                return bRet;
            };
            IBBRegistryKey officeKey = null;

            try
            {
                // A missing version key, or an error while opening it, returns false before any
                // product is checked.
                officeKey = _registry.LocalMachine.OpenSubKey(officeRegKey);
                if (officeKey == null)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                AdminManager.log.Err("ManagePlugins::CheckOfficeKey", " for version key " + officeRegKey, ex);
                return false;
            }

            // With a product name, only that product's InstallRoot is checked. Otherwise Word,
            // Excel or PowerPoint in that order is enough.
            if (!string.IsNullOrEmpty(officeProduct))
            {
                lroot = checkOfficeKey(officeKey, officeProduct);
                officeKey.Close();
                return lroot;
            }

            lroot = checkOfficeKey(officeKey, "word");
            if (!lroot)
                lroot = checkOfficeKey(officeKey, "excel");
            if (!lroot)
                lroot = checkOfficeKey(officeKey, "powerpoint");

            if (officeKey != null)
                officeKey.Close();

            return lroot;
        }
        #endregion Office plugins

        #region SolidWorks plugins

        private bool LoadSWPlugin()
        {
            MirilixPlugin solidWorksPlugin;

            // Scans the SolidWorks version keys in HKLM and keeps each one whose name contains
            // solidworks in any case but not " cam", and whose General subkey holds a Show Welcome
            // Screen value. Each kept version is paired with every installed Revu year, and the
            // method returns true even when nothing was found.
            IBBRegistryKey swInprocDir = _registry.LocalMachine.OpenSubKey("Software\\SolidWorks");
            if (swInprocDir != null)
            {
                string[] subkeys = swInprocDir.GetSubKeyNames();
                swInprocDir.Close();

                IBBRegistryKey genKey;
                string[] genKeySubs;

                List<string> swCaptchaYears = new List<string>();

                foreach (string version in subkeys)
                {
                    if (version.ToLower().Contains("solidworks") && !version.ToLower().Contains(" cam"))
                    {
                        genKey = _registry.LocalMachine.OpenSubKey("Software\\SolidWorks" + @"\" + version);
                        if (genKey != null)
                        {
                            genKeySubs = genKey.GetSubKeyNames();
                            genKey.Close();

                            if (genKeySubs != null)
                            {
                                // The General subkey is looked up by exact, case-sensitive name
                                // among the subkeys before it is opened.
                                if (Array.FindIndex(genKeySubs, k => k.Equals(sldwRegKeyGeneral)) > -1)
                                {
                                    genKey = _registry.LocalMachine.OpenSubKey("Software\\SolidWorks" + @"\" + version + @"\General");
                                    if (genKey != null)
                                    {
                                        if (genKey.GetValue(sldwRegKeyShowWelcomeScreen) != null)
                                            swCaptchaYears.Add(version);
                                        genKey.Close();
                                    }
                                }
                            }
                        }
                    }
                }

                if (swCaptchaYears.Count != 0)
                {
                    foreach (string revuYear in AdminManager.RevuVersions)
                    {
                        if (IsPluginVersionInstalled(revuYear))
                        {
                            foreach (string year in swCaptchaYears)
                            {
                                // One plugin is built per installed Revu year and accepted
                                // SolidWorks version; initialized ones go into both Plugins and
                                // the user-selectable list.
                                solidWorksPlugin = new SolidWorksPlugin("Software\\SolidWorks", revuYear, year);

                                if (solidWorksPlugin.IsInitialized)
                                {
                                    AdminManager.log.Log(null, "Initialized Plugin : " + solidWorksPlugin.ProductName);
                                    Plugins.Add(solidWorksPlugin);
                                    _userBasedPlugins.Add(solidWorksPlugin);
                                }
                                else
                                {
                                    AdminManager.log.Log(null, "Failed to Initialized Plugin : " + solidWorksPlugin.ProductName);
                                }
                            }
                        }
                    }
                }
            }

            return true;
        }

        #endregion SolidWorks plugins
    }
}
