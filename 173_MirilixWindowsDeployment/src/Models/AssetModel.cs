/*
 * Holds the profile and tool files chosen for a deployment and turns them into one command line
 * that starts with a fixed executable path under Program Files. GenerateScript builds that line
 * and, as a side effect, copies every listed file into subfolders of DeploymentFolderPath,
 * creating them as needed, so DeploymentFolderPath must be set before it is called whenever
 * Profiles or Tools is non-empty. SendAnalytics reports counts and flags from the same state and
 * touches no files.
 */
using Mirilix.Core.Analytics;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Logger;
using Mirilix.Windows.Deployment.Localization.Properties;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using System.Windows;

namespace Mirilix.Windows.Deployment.Models
{
    public class AssetModel : IAssetModel, IBaseDeploymentModel
    {
        /// <summary>
        /// Optional; when null, failures in BuildScript are only shown in a message box, not
        /// logged.
        /// </summary>
        private readonly ILogger _logger = null;
        private string _deploymentFolderPath = null;
        /// <summary>
        /// Quoted at the start of every generated script; built once per instance from this
        /// machine's Program Files folder.
        /// </summary>
        private readonly string _revuPath = null;

        public AssetModel(ILogger logger = null)
        {
            _logger = logger;

            Tools = new ObservableCollection<ToolItem>();
            Profiles = new ObservableCollection<ProfileItem>();
            // Silent import starts enabled, so a fresh model's script carries " /s" right after
            // the executable.
            SilentImport = true;
            _revuPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), @"Mirilix Software\Mirilix Revu\20\Revu\Revu.exe");
        }

        public ObservableCollection<ToolItem> Tools { get; }
        public ObservableCollection<ProfileItem> Profiles { get; }
        public string Script { get; set; }
        public string NewProfileDir { get; set; }
        public bool DesignateNewProfileDir { get; set; }
        public bool SilentImport { get; set; }

        public string DeploymentFolderPath
        {
            get { return _deploymentFolderPath; }
            set
            {
                // Only the first non-empty value seeds NewProfileDir: with NewProfileDir null,
                // setting "D:\Deploy" sets both, and a later "E:\X" changes only the deployment
                // folder.
                if (string.IsNullOrEmpty(NewProfileDir))
                {
                    NewProfileDir = value;
                }

                _deploymentFolderPath = value;
            }
        }

        public string GenerateScript()
        {
            // Not a pure query: each call may create folders and overwrite files under
            // DeploymentFolderPath.
            return BuildScript();
        }

        public void SendAnalytics(IAnalytics analytics)
        {
            var category = AnalyticsCategory.ConfigurationEditor;
            analytics.EventTrack(category, "ProfilesFileCount", Profiles.Count);
            // ProfileIsDefault is tracked at most once, however many profiles are marked default.
            foreach (var profile in Profiles)
                if (profile.IsDefault)
                {
                    analytics.EventTrack(category, "ProfileIsDefault");
                    break;
                }

            analytics.EventTrack(category, "ToolsFileCount", Tools.Count);
            // Tools not flagged for import are the ones scripted with an "add" switch in
            // BuildScript.
            var count = 0;
            foreach (var tool in Tools)
                if (tool.ShouldImport)
                    count++;
            analytics.EventTrack(category, "ToolsImportCount", count);

            if (DesignateNewProfileDir)
                analytics.EventTrack(category, "DesignateNewProfileDirIsSet");
            if (Utilities.PathIsNetworkPath(DeploymentFolderPath))
                analytics.EventTrack(category, "DeploymentFolderPathIsNetwork");
            if (SilentImport)
                analytics.EventTrack(category, "SilentImportIsSet");
        }

        private string BuildScript()
        {
            // Argument order is fixed: executable, then /s, then /bpxdir, then one /bpximport per
            // profile, then one switch per tool, each in collection order.
            var updatedScriptStringBuilder = new StringBuilder();
            updatedScriptStringBuilder.Append("\"" + _revuPath + "\"");

            if (SilentImport)
                updatedScriptStringBuilder.Append(" /s");

            if (DesignateNewProfileDir)
                updatedScriptStringBuilder.Append(" /bpxdir:\"" + NewProfileDir + "\"");
            // Any failure while creating folders or copying stops the remaining entries; the error
            // is reported and the arguments appended so far are still returned.
            try
            {
                if (Profiles.Count > 0)
                {
                    var profilesDir = Path.Combine(DeploymentFolderPath, Resources.StrProfiles);

                    // Does nothing if the folder already exists, so repeated calls are harmless.
                    Directory.CreateDirectory(profilesDir);

                    foreach (var profile in Profiles)
                    {
                        var filename = Path.Combine(profilesDir, profile.Filename);

                        // Skipped when the file already sits at its target path, so a source
                        // inside the deployment folder is not copied onto itself; the comparison
                        // is an exact string match.
                        if (profile.FullPath != filename)
                        {
                            // Overwrites any earlier copy with the same file name.
                            File.Copy(profile.FullPath, filename, true);
                        }
                        // The script always points at the copy inside the deployment folder, never
                        // at the original location.
                        updatedScriptStringBuilder.Append(" /bpximport:" + "\"" + filename + "\"");
                    }
                }

                if (Tools.Count > 0)
                {
                    var toolsDir = Path.Combine(DeploymentFolderPath, Resources.StrToolSetsHatchPatternsAndLineStyles);
                    
                    Directory.CreateDirectory(toolsDir);

                    foreach (var tool in Tools)
                    {
                        // Picks the switch from the extension and ShouldImport, e.g. a ".bhx" tool
                        // with ShouldImport false gives " /bhxadd:" followed directly by its
                        // quoted path.
                        switch (tool.Ext)
                        {
                            case ".btx":
                                updatedScriptStringBuilder.Append(tool.ShouldImport ? " /btximport:" : " /btxadd:");
                                break;
                            case ".bhx":
                                updatedScriptStringBuilder.Append(tool.ShouldImport ? " /bhximport:" : " /bhxadd:");
                                break;
                            case ".blx":
                                updatedScriptStringBuilder.Append(tool.ShouldImport ? " /blximport:" : " /blxadd:");
                                break;
                        }
                        var filename = Path.Combine(toolsDir, tool.Filename);

                        if (tool.FullPath != filename)
                        {
                            File.Copy(tool.FullPath, filename, true);
                        }
                        updatedScriptStringBuilder.Append("\"" + filename + "\"");
                    }
                }
            }
            catch (Exception ex)
            {
                _logger?.Err("AssetModel", ex.Message, ex);
                MessageBox.Show(ex.Message, Resources.StrMirilixRevuConfigurationEditor, MessageBoxButton.OK, MessageBoxImage.Error);
            }

            return updatedScriptStringBuilder.ToString();
        }
    }
}
