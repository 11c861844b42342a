/*
 * Backs an admin options preference panel. On construction it reads the debug-logging flag from
 * GenericRegistryValues and the browser runtime choice from Keg, and it writes them back only when
 * UpdateSettings is called. The commands set up in the constructor open the default-programs
 * Control Panel page, open the log folder in Explorer, back up settings to a zip file, and reset
 * or restore settings. Reset and restore do not act at once. They register a shutdown handler that
 * does the work through the shared AdminManager and relaunches, then close the application.
 * LoadSettings must run after BrowserRuntimes is built, because it picks the selection from that
 * list.
 */
using Mirilix.Admin.Library;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.UI;
using static DradeZa.APreferences;
using DradeZa.Util;
using Mirilix.Windows.Chromium;
using Mirilix.Windows.Dialogs.MachineLicense;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Framework.Support.Preferences;
using Mirilix.Redline;
using BBDialogResult = Mirilix.Core.Utilities.GUI.BBDialogResult;
using VersionUtil = Mirilix.Core.SharedUtilities.VersionUtil;

namespace Mirilix.Windows.Dialogs.PreferencePanels
{
    using Redline = Mirilix.Framework.Redline;

    public class PreferencePanelAdminOptionsViewModel : WindowViewModel
    {
        #region Private Data
        private const string REG_KEY_MIRILIX_BASE = @"Software\Mirilix Software";
        /// <summary>
        /// Format string whose {0} is filled with the revuYear passed to GetTempPath, giving the
        /// HKLM subkey that holds the TempFolder value.
        /// </summary>
        private const string BREWERY_REG_KEY_FMT = @"Software\Mirilix Software\{0}\Brewery\V45";
        /// <summary>
        /// Created in LoadSettings and shared by reset, backup and restore, including the shutdown
        /// handlers those methods register.
        /// </summary>
        private AdminManager _adminManager;

        /// <summary>
        /// Kept as a field, not a local, because the restore shutdown handler reads its FileName
        /// later, when the application shuts down.
        /// </summary>
        private System.Windows.Forms.OpenFileDialog openFileDialogSettingsRestore = new System.Windows.Forms.OpenFileDialog();
        private System.Windows.Forms.SaveFileDialog saveFileDialogSettingsBackup = new System.Windows.Forms.SaveFileDialog();
        /// <summary>
        /// Backing field for SelectedBrowserRuntime; it is null only until LoadSettings assigns it.
        /// </summary>
        private IsEnabledDropDownItem<BrowserRuntimeVersionEnum> _selectedBrowserRuntime;

        #endregion

        #region Constructor

        public PreferencePanelAdminOptionsViewModel()
        {
            OpenDefaultProgramsCommand = new RelayCommand<Object>(_ => openDefaultPrograms(), null);
            ExploreLogFolderCommand = new RelayCommand<Object>(_ => exploreLogFolder(), null);
            ResetCommand = new RelayCommand<Object>(_ => reset(), null);
            BackupCommand = new RelayCommand<Object>(_ => backup(), null);
            RestoreCommand = new RelayCommand<Object>(_ => restore(), null);
            ConfigureMachineLicenseCommand = new RelayCommand<Object>(_ => ShowMachineLicenseDialog(), null);

            // Auto is always enabled. Evergreen is enabled only if a WebView runtime version can
            // be read, and Fixed only if BrowserManager reports a fixed runtime, so the disabled
            // entries still show but reflect the machine's state.
            BrowserRuntimes = new List<IsEnabledDropDownItem<BrowserRuntimeVersionEnum>>
            {
                new IsEnabledDropDownItem<BrowserRuntimeVersionEnum>(BrowserRuntimeVersionEnum.Auto, CoreLoc.Translated.StrAutoDefault, true),
                new IsEnabledDropDownItem<BrowserRuntimeVersionEnum>(BrowserRuntimeVersionEnum.Evergreen, CoreLoc.Translated.StrEvergreenVersion, BrowserManager.TryGetWebViewRuntimeVersion(out _, out _)),
                new IsEnabledDropDownItem<BrowserRuntimeVersionEnum>(BrowserRuntimeVersionEnum.Fixed, CoreLoc.Translated.StrFixedVersion, BrowserManager.IsFixedRuntimeAvailable)
            };

            // Runs last, because it searches BrowserRuntimes for the stored value and falls back
            // to its first entry.
            LoadSettings();
        }

        #endregion Constructor

        #region Events

        public void UpdateSettings()
        {
            // ExtendedDebugging raises no change notification and is persisted only here, so
            // toggling the checkbox has no effect until UpdateSettings runs.
            GenericRegistryValues.SetDebugLoggingFlag(ExtendedDebugging);

            // Keg is written only when the chosen runtime's enum name differs from the stored
            // string, which avoids a redundant write when the selection is unchanged.
            if (Keg.BrowserRuntime != SelectedBrowserRuntime.Value.ToString())
            {
                Keg.BrowserRuntime = SelectedBrowserRuntime.Value.ToString();
            }
        }

        #endregion Events

        #region Properties

        /// <summary>
        /// Opens the default programs command.
        /// </summary>
        public RelayCommand<Object> OpenDefaultProgramsCommand { get; }

        /// <summary>
        /// Explores the log folder command.
        /// </summary>
        public RelayCommand<Object> ExploreLogFolderCommand { get; }

        /// <summary>
        /// Reset
        /// </summary>
        public RelayCommand<Object> ResetCommand { get; }

        /// <summary>
        /// Backup
        /// </summary>
        public RelayCommand<Object> BackupCommand { get; }

        /// <summary>
        /// Restore
        /// </summary>
        public RelayCommand<Object> RestoreCommand { get; }

        /// <summary>
        /// Configure machine license
        /// </summary>
        public RelayCommand<Object> ConfigureMachineLicenseCommand { get; }

        /// <summary>
        /// Gets the available browser runtimes (Auto, Evergreen, Fixed)
        /// </summary>
        public List<IsEnabledDropDownItem<BrowserRuntimeVersionEnum>> BrowserRuntimes { get; }

        /// <summary>
        /// Binds with the Browser Runtime combobox
        /// </summary>
        public IsEnabledDropDownItem<BrowserRuntimeVersionEnum> SelectedBrowserRuntime
        {
            get => _selectedBrowserRuntime;
            set
            {
                // The reference comparison skips notifications when the same item is reassigned.
                // IsSignInDebuggingVisible is raised too because it is computed from this
                // selection.
                if (_selectedBrowserRuntime != value)
                {
                    _selectedBrowserRuntime = value;

                    RaisePropertyChanged(nameof(SelectedBrowserRuntime));
                    RaisePropertyChanged(nameof(IsSignInDebuggingVisible));
                }
            }
        }

        /// <summary>
        /// Binds the the extended debugging checkbox in the pane.
        /// </summary>
        public bool ExtendedDebugging { get; set; }

        /// <summary>
        /// Gets/Sets whether the runtime will be in sign-in debug mode
        /// </summary>
        public bool SignInDebugging
        {
            // Pass-through to the static BrowserManager value, so changes apply immediately rather
            // than in UpdateSettings, and no change notification is raised.
            get => BrowserManager.SignInDebugging;
            set => BrowserManager.SignInDebugging = value;
        }

        /// <summary>
        /// Returns true if the currently selected browser runtime should show the sign-in debug mode option
        /// (Evergreen always, Fixed never, Auto depends on the web view sign-in setting)
        /// </summary>
        public bool IsSignInDebuggingVisible => SelectedBrowserRuntime.Value switch
        {
            BrowserRuntimeVersionEnum.Fixed => false,
            BrowserRuntimeVersionEnum.Evergreen => true,
            _ => FormRedline.IsWebViewSignInEnabled
        };

        #endregion Properties

        private void LoadSettings()
        {
            // The AdminManager is built here rather than in a field initializer, so it exists
            // before any command can run.
            _adminManager = new AdminManager(null);

            ExtendedDebugging = GenericRegistryValues.GetDebugLoggingFlag();

            // Matches the stored string against each enum name, such as "Evergreen", and ignores
            // the item's enabled flag.
            SelectedBrowserRuntime = BrowserRuntimes.FirstOrDefault(x => x.Value.ToString() == Keg.BrowserRuntime);
            // A missing or unrecognised stored value selects the first entry, Auto, and writes it
            // back so Keg holds a valid name from then on.
            if (SelectedBrowserRuntime == null)
            {
                SelectedBrowserRuntime = BrowserRuntimes.First();
                Keg.BrowserRuntime = SelectedBrowserRuntime.Value.ToString();
            }
        }

        private void openDefaultPrograms()
        {
            try
            {
                Process process = new Process { StartInfo = { FileName = "Control.exe" } };

                // Becomes false if either OS version string fails to parse, and in that case the
                // newer page name is used.
                bool versionNumbersAreNumbers = true;

                decimal OSVersionShort = 0;
                if (!decimal.TryParse(VersionUtil.OSVersionShort, out OSVersionShort))
                    versionNumbersAreNumbers = false;

                Int32 OSVersionBuild = 0;
                if (!Int32.TryParse(VersionUtil.OSVersionBuild, out OSVersionBuild))
                    versionNumbersAreNumbers = false;

                // The older page is chosen only for versions below 6.3, or for 6.3 with a build
                // below 17134. For example, "6.3" with build "16299" gives pageFileAssoc, while
                // "10.0" with any build, or an unparsable version, gives pageDefaultProgram.
                string pageName = ((versionNumbersAreNumbers && (OSVersionShort < 6.3m || (OSVersionShort == 6.3m && OSVersionBuild < 17134))) ? "pageFileAssoc" : "pageDefaultProgram");

                process.StartInfo.Arguments = String.Format("/name Microsoft.DefaultPrograms /page {0}", pageName);

                process.Start();
            }
            catch (Exception ex)
            {
                // A failure to launch Control.exe is reported and swallowed, so the command never
                // throws to the UI.
                PDFUtil.Report.Err("PreferencePanelAdminOptionsViewModel.openDefaultPrograms", null, ex);
            }
        }

        private void exploreLogFolder()
        {
            try
            {
                // The log folder path is passed as Explorer's argument, so Explorer opens that
                // folder.
                Process process = new Process
                {
                    StartInfo =
                    {
                        FileName = "Explorer.exe",
                        Arguments = UtilitiesFactory.Worker.LogFolder
                    }
                };
                process.Start();
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err("PreferencePanelAdminOptionsViewModel.exploreLogFolder", null, ex);
            }
        }

        /// <summary>
        /// Returns the temp path plus a subfolder, always ending in a backslash. The registry key
        /// is BREWERY_REG_KEY_FMT with revuYear in place of {0}, under HKLM. If the key is absent
        /// or reading fails, the default subfolder "Mirilix Software\" is used.
        /// </summary>
        public string GetTempPath(string revuYear)
        {
            string strTempPath = Path.GetTempPath() + @"Mirilix Software\";

            try
            {
                string strKey = string.Format(BREWERY_REG_KEY_FMT, revuYear);
                RegistryKey rk = Registry.LocalMachine.OpenSubKey(strKey);
                if (rk != null)
                {
                    // If TempFolder is absent, GetValue returns null and the result is the temp
                    // path plus a lone backslash. A value that is not a string makes the cast
                    // throw, and the catch keeps the default.
                    strTempPath = Path.GetTempPath() + (string)rk.GetValue("TempFolder") + @"\";
                    rk.Close();
                }
            }
            catch
            {
                // don't care
            }

            return strTempPath;
        }

        private void reset()
        {
            // Nothing happens unless the user confirms with OK, because the reset requires closing
            // the application.
            if (DialogService.ShowAlert(CoreLoc.Translated.StrMirilixRevu, CoreLoc.Translated.StrRevuMustCloseForReset, AlertButtons.OkCancel, AlertIcons.Information) == BBDialogResult.OK)
            {
                // The reset-and-relaunch handler is added only when no shutdown handler is
                // registered yet. The application is closed in either case.
                if (Revu.Application.OnRedlineShutdownIsEmpty())
                {
                    Revu.Application.OnRedlineShutdown += () => {
                        _adminManager.ResetRevuSettings();
                        _adminManager.RelaunchRevu();
                    };
                }

                Revu.Application.Close();
            }
        }

        private void backup()
        {
            // The default name carries a local timestamp in yyyy-MM-dd-HHmmss form, so repeated
            // backups get distinct names.
            string strBackupFileName = "Revu Settings Backup " + DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".zip";
            saveFileDialogSettingsBackup.FileName = strBackupFileName;
            if (saveFileDialogSettingsBackup.ShowDialog() == DialogResult.OK)
            {
                // Preferences are saved before BackupRevuSettings runs, and only after the user
                // confirms a destination in the save dialog.
                Redline.Core.PreferenceManager.Save();
                _adminManager.BackupRevuSettings(saveFileDialogSettingsBackup.FileName);
            }
        }

        private void restore()
        {
            if (DialogService.ShowAlert(CoreLoc.Translated.StrMirilixRevu, CoreLoc.Translated.StrRevuMustCloseForRestore, AlertButtons.OkCancel, AlertIcons.Information) == BBDialogResult.OK)
            {
                // Cancelling either the alert or the file dialog leaves the application running
                // with no handler added.
                if (openFileDialogSettingsRestore.ShowDialog() == DialogResult.OK)
                {
                    if (Revu.Application.OnRedlineShutdownIsEmpty())
                    {
                        // The handler reads the dialog's FileName when shutdown occurs, not when
                        // the handler is registered.
                        Revu.Application.OnRedlineShutdown += () => {
                            _adminManager.RestoreRevuSettings(openFileDialogSettingsRestore.FileName);
                            _adminManager.RelaunchRevu();
                        };
                    }

                    Revu.Application.Close();
                }
            }
        }

        /// <summary>
        /// Handles the ConfigureMachineLicense command
        /// </summary>
        public void ShowMachineLicenseDialog()
        {
            DialogMachineLicenseViewModel dialog = new DialogMachineLicenseViewModel();
            // Shown modally, so the command does not return until the licence dialog is closed.
            dialog.DialogService.ShowModal(dialog, null);
        }
    }
}
