/*
 * Backs an admin-options preference panel with five commands: open the Windows Default Programs
 * control panel page, open the log folder in Explorer, reset settings, back settings up to a zip,
 * or restore them from a file. Construction builds the commands first. LoadSettings then creates
 * the AdminManager that backup, reset and restore all use, and reads the extended debugging flag.
 * Reset and restore ask the user to confirm, register a shutdown handler that applies the change
 * and relaunches, and then close the application, so the settings work happens during shutdown.
 * UpdateSettings writes back only the debugging flag; the other actions take effect when their
 * command runs.
 */
#region Namespaces
using System;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Core.Utilities.UI;
using System.Windows.Forms;
using Mirilix.Admin.Library;
using DradeZa;
using DradeZa.Util;
using VersionUtil = Mirilix.Core.SharedUtilities.VersionUtil;
using System.Diagnostics;
using Mirilix.Windows.Dialogs.PreferencePanels;

#endregion


namespace Mirilix.Windows.Dialogs.PreferencePanels
{
    using Redline = Mirilix.Framework.Redline;

    public class PreferencePanelAdminOptionsViewModel : WindowViewModel
    {
        #region Fields
        private const string REG_KEY_MIRILIX_BASE = @"Software\Mirilix Software";
        /// <summary>
        /// Format string whose {0} takes the year passed to GetTempPath, nested under the base key
        /// above.
        /// </summary>
        private const string BREWERY_REG_KEY_FMT = REG_KEY_MIRILIX_BASE + @"\{0}\Brewery\V45";

        private AdminManager _adminManager;
        /// <summary>
        /// Kept as a field rather than a local because restore's shutdown handler reads its
        /// FileName after the dialog has closed.
        /// </summary>
        private System.Windows.Forms.OpenFileDialog openFileDialogSettingsRestore = new System.Windows.Forms.OpenFileDialog();
        private System.Windows.Forms.SaveFileDialog saveFileDialogSettingsBackup = new System.Windows.Forms.SaveFileDialog();
        #endregion
        #region Constructor
        public PreferencePanelAdminOptionsViewModel()
        {
            // Each command ignores its parameter, and no can-execute delegate is passed to any of
            // the five.
            OpenDefaultProgramsCommand = new RelayCommand<object> ((param) =>
            {
                openDefaultPrograms();
            });

            ExploreLogFolderCommand = new RelayCommand<object> ((param) =>
            {
                exploreLogFolder();
            });

            ResetCommand = new RelayCommand<object> ((param) =>
            {
                reset();
            });

            BackupCommand = new RelayCommand<object> ((param) =>
            {
                backup();
            });

            RestoreCommand = new RelayCommand<object> ((param) =>
            {
                restore();
            });

           
            // Runs after the commands exist; the commands reach _adminManager only when invoked,
            // which is after this call has assigned it.
            LoadSettings();
        }
        #endregion
        #region Properties
        public RelayCommand<object> OpenDefaultProgramsCommand { get; }
        public RelayCommand<object> ExploreLogFolderCommand { get; }
        public RelayCommand<object> ResetCommand { get; }
        public RelayCommand<object> BackupCommand { get; }
        public RelayCommand<object> RestoreCommand { get; }
       
        public bool ExtendedDebugging { get; set; }
        #endregion
        #region Private Methods
        private void LoadSettings()
        {
            _adminManager = new AdminManager(null);
            ExtendedDebugging = GenericRegistryValues.GetDebugLoggingFlag();
        }

        private void openDefaultPrograms()
        {
            try
            {
                Process ctrlProc = new Process();
                ctrlProc.StartInfo.FileName = "Control.exe";

                bool goodVersion = true;
                decimal versionNum;
                // Both parse results gate the choice below: if either string fails to parse,
                // goodVersion stays false and the newer page name is kept.
                if (!decimal.TryParse(VersionUtil.OSVersionShort, out versionNum))
                {
                    goodVersion = false;
                }
                int versionBuild;
                if (!int.TryParse(VersionUtil.OSVersionBuild, out versionBuild))
                {
                    goodVersion = false;
                }

                string pgDefProg = "pageDefaultProgram";
                // Selects the older page for any version below 6.3, or for 6.3 with a build below
                // 17134. For example, "6.1" gives pageFileAssoc, while "10.0" or an unparsable
                // version keeps pageDefaultProgram.
                if (goodVersion && (versionNum < 6.3M || (versionNum == 6.3M && versionBuild < 17134)))
                {
                    pgDefProg = "pageFileAssoc";
                }

                ctrlProc.StartInfo.Arguments = "/name Microsoft.DefaultPrograms /page " + pgDefProg;
                ctrlProc.Start();
            }
            catch (Exception ex)
            {
                // Failures to start Control.exe are reported here rather than thrown, so the
                // command returns normally.
                PDFUtil.Report.Err(nameof(PreferencePanelAdminOptionsViewModel) + "." + nameof(openDefaultPrograms), null, ex);
            }
        }

        private void exploreLogFolder()
        {
            try
            {
                Process ctrlProc = new Process();
                ctrlProc.StartInfo.FileName = "Explorer.exe";
                ctrlProc.StartInfo.Arguments = Core.Utilities.Dependencies.UtilitiesFactory.Worker.LogFolder;
                ctrlProc.Start();
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(nameof(PreferencePanelAdminOptionsViewModel) + "." + nameof(exploreLogFolder), null, ex);
            }
        }

        /// <summary>
        /// Falls back to the Mirilix Software folder under the user temp path when the registry
        /// key for revuYear is missing or unreadable. If TempFolder is absent, the cast gives null
        /// and the result is the temp path plus a bare backslash.
        /// </summary>
        public string GetTempPath(string revuYear)
        {
            string tempPath = System.IO.Path.GetTempPath() + @"Mirilix Software\";
            try
            {
                // For example, a revuYear of 2019 opens Software\Mirilix
                // Software\2019\Brewery\V45 under HKLM.
                var keyName = string.Format(BREWERY_REG_KEY_FMT, revuYear);
                // Opened read-only, as OpenSubKey with only a name does.
                var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyName);

                if (key != null)
                {
                    // For example, a TempFolder value of "Cache" gives the user temp path followed
                    // by "Cache\".
                    tempPath = System.IO.Path.GetTempPath() + (string)key.GetValue(@"TempFolder") + @"\";
                    key.Close();
                }
            }
            catch
            {
            }

            return tempPath;
        }

        private void reset()
        {
            if (DialogService.ShowAlert(CoreLoc.Translated.StrMirilixRevu,
                CoreLoc.Translated.StrRevuMustCloseForReset, AlertButtons.OkCancel, AlertIcons.Information) == BBDialogResult.OK)
            {
                // Adds the handler only when no shutdown handler is registered yet, so repeated
                // reset or restore requests don't stack several actions; Close still runs either
                // way.
                if (Revu.Application.OnRedlineShutdownIsEmpty())
                {
                    Revu.Application.OnRedlineShutdown += delegate
                    {
                        // The reset runs before the relaunch, so the new instance starts with the
                        // reset settings.
                        _adminManager.ResetRevuSettings();
                        _adminManager.RelaunchRevu();
                        return;
                    };
                }
                Revu.Application.Close();
            }
            
        }

        private void backup()
        {
            // The timestamp goes down to seconds, so backups made at different times get distinct
            // default names ending in ".zip".
            string backupFilename = "Revu Settings Backup " + DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".zip";

            saveFileDialogSettingsBackup.FileName = backupFilename;

            if (saveFileDialogSettingsBackup.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // We have to flush out everything in preferences and save it to registry/xml before backing it up.
                Redline.Core.PreferenceManager.Save();

                // Uses the path the user confirmed, which may differ from the suggested name.
                _adminManager.BackupRevuSettings(saveFileDialogSettingsBackup.FileName);
            }
        }

        private void restore()
        {
            if (DialogService.ShowAlert(CoreLoc.Translated.StrMirilixRevu,
                CoreLoc.Translated.StrRevuMustCloseForRestore, AlertButtons.OkCancel, AlertIcons.Information) == BBDialogResult.OK)
            {
                // The file is chosen only after the user agrees to close; cancelling either prompt
                // leaves the application running.
                if (openFileDialogSettingsRestore.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {

                    if (Revu.Application.OnRedlineShutdownIsEmpty())
                    {
                        Revu.Application.OnRedlineShutdown += delegate
                        {
                            // FileName is read when the handler runs at shutdown, from the dialog
                            // field, so it is the file picked above.
                            _adminManager.RestoreRevuSettings(openFileDialogSettingsRestore.FileName);
                            _adminManager.RelaunchRevu();
                            return;
                        };
                    }
                    Revu.Application.Close();
                }
            }
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Persists only ExtendedDebugging; everything else on this panel acts immediately through
        /// its command.
        /// </summary>
        public void UpdateSettings()
        {

            GenericRegistryValues.SetDebugLoggingFlag(ExtendedDebugging);
        }
        #endregion
    }
}
