/*
 * Installs the Labs build of the Navisworks plugin for one Navisworks year by copying its files
 * into a per-user folder. AddMenus reads the source location from a Labs-specific HKCU key and
 * removes any existing copy at the destination. It then copies the whole source folder tree there
 * and writes a version file. Both selection flags are then set from whether the copied DLL exists,
 * and processing stays locked until CanProcess is set again. The plugin is chosen only by the Labs
 * install flag.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace Mirilix.Admin.Library.Plugin
{
    public class NavisworksLabsPlugin : NavisworksPlugin
    {
        public NavisworksLabsPlugin(string navisworksYear, string displayName, string revuYear) : base(navisworksYear, displayName, revuYear)
        {
            // Replaces the path and roaming folder with Labs variants: Revu year R and Navisworks
            // year N give "SOFTWARE\\Mirilix Software\\R\\Plugins\\Navisworks\\Labs\\N" and the
            // folder "NavisworksNLabs".
            PluginKeyPath = "SOFTWARE\\Mirilix Software\\" + revuYear + "\\Plugins\\Navisworks\\Labs\\" + navisworksYear;
            NavisworksRoamingFolder = "Navisworks" + navisworksYear + "Labs";
            m_sProductName += " Labs";
            m_sDescription = m_sProductName; // Revu Y Navisworks X
            this.IsLabs = true;
        }

        public override bool AddMenus()
        {
            if (m_bCanProcess == false)
            {
                return false;
            }

            AdminManager.log.Begin(Description + " Plugin.AddMenus");

            try
            {
                string destPath = string.Empty;
                string sRoamingDataFilePath = string.Empty;
                string pluginFilePath = string.Empty;

                RegistryKey readKey = Registry.CurrentUser.OpenSubKey(PluginKeyPath);
                if(readKey != null)
                {
                    // A missing key leaves pluginFilePath empty, which makes RegisterPlugin return
                    // false after it removes any existing copy.
                    pluginFilePath = (string)readKey.GetValue("InstallFolder");
                    readKey.Close();
                }

                GetUserDirectory(ref destPath, ref sRoamingDataFilePath);

                destPath = Path.Combine(destPath, NavisworksRoamingFolder + ".dll");
                bool retbool = RegisterPlugin(pluginFilePath, destPath);

                AddVersionFile(sRoamingDataFilePath);

                // Selection follows the file on disk rather than retbool, so both flags agree and
                // Update sees no pending change.
                m_bInitSelected = File.Exists(destPath);
                m_bNewSelected = m_bInitSelected;
                m_bCanProcess = false; // Lock the plugin from being re-added until a state change.

                return retbool;
            }
            catch (Exception e)
            {
                AdminManager.log.Err(null, null, e);

                return false;
            }
            finally
            {
                AdminManager.log.End(null);
            }
        }

        private static bool RegisterPlugin(string sourceFilePath, string destinationFilePath)
        {
            bool success = false;
            try
            {
                // Any failure while removing the previous copy is ignored so that a fresh copy can
                // still be attempted.
                NavisworksPlugin.UnregisterPlugin(destinationFilePath);
            }
            catch
            {
            }

            if (string.IsNullOrEmpty(sourceFilePath))
                return false;

            try
            {
                // GetDirectoryName takes the parent of each path, so the folder holding
                // sourceFilePath is copied into the folder holding the destination DLL. Success
                // means only that the DLL exists afterwards.
                string sSourceDir = Path.GetDirectoryName(sourceFilePath);
                string sDestinationDir = Path.GetDirectoryName(destinationFilePath);

                CopyDirectory(sSourceDir, sDestinationDir);

                success = File.Exists(destinationFilePath);
            }
            catch (Exception e)
            {
                AdminManager.log.Err(null, null, e);
            }

            return success;
        }

        private static void CopyDirectory(string sourceDir, string destinationDir)
        {
            var dir = new DirectoryInfo(sourceDir);
            var dirs = dir.GetDirectories();

            // Create the destination directory
            Directory.CreateDirectory(destinationDir);

            // Get the files in the source directory and copy to the destination directory
            foreach (FileInfo file in dir.GetFiles())
            {
                string targetFilePath = Path.Combine(destinationDir, file.Name);
                // Files that already exist at the destination are overwritten.
                file.CopyTo(targetFilePath, true);
            }

            // Check for child directories and copy files to them; repeat the process recursively.
            foreach (DirectoryInfo subdir in dirs)
            {
                string newDestinationDir = Path.Combine(destinationDir, subdir.Name);

                CopyDirectory(subdir.FullName, newDestinationDir);
            }
        }

        public override bool CheckInstallFlags(int pInstFlags)
        {
            // Selected only when the caller's mask includes the Labs bit 0x0400, as
            // INSTALL_FLAG_All does.
            return ((pInstFlags & INSTALL_FLAG_LABS_PLUGINS) > 0);
        }
    }
}
