/*
 * Installs and removes an Inventor add-in for one product year. The add-in has two parts: an XML
 * add-in manifest, copied into Inventor's ProgramData Addins folder, and an add-in DLL, copied
 * into the folder named by the InventorLocation registry value. AddMenus copies the manifest first
 * and moves on to the DLL only if that step succeeds. DeleteMenus deletes both but ignores the
 * manifest result. The DLL destination comes from the registry key given to the constructor,
 * retried without a Wow6432Node segment, and Init marks the plugin selected when the DLL already
 * exists there.
 */
using System;
using System.IO;

using Microsoft.Win32;
using Mirilix.Core.Registration;
using Mirilix.Core.Utilities;

namespace Mirilix.Admin.Library.Plugin
{

    public class InventorPlugin : MirilixPlugin
    {
        const string INVENTOR_PROCESS_NAME = "inventor";
        const string PLUGINS_INVENTOR_KEY = @"Software\Mirilix Software\2019\Plugins\Inventor";
        const string KEY_MIRILIX_INVENTOR = "INSTALL";
        string m_sAddinDllName = null;
        string m_sKeyName;
        /// <summary>
        /// The year builds the names, so "2020" gives product "Inventor 2020" and DLL
        /// "BBInventorAddin2020.dll".
        /// </summary>
        public InventorPlugin(string pProductYear, string pKeyName)
            : base(null)
        {
            m_sDescription = "Inventor " + pProductYear;
            m_sProductName = "Inventor " + pProductYear;
            m_sAddinDllName = "BBInventorAddin" + pProductYear + ".dll";
            m_sKeyName = pKeyName;
            // Init must run after the DLL name and key name are set, because it resolves the
            // destination path from both.
            Init();
            m_oProcessList.Add(INVENTOR_PROCESS_NAME);
        }

        /// <summary>
        /// True for the three listed product codes, false for any other.
        /// </summary>
        public override bool SupportedLicenseCode(ProductCodeEnum pProductCode)
        {
            switch (pProductCode)
            {
                case ProductCodeEnum.Revu280:
                case ProductCodeEnum.Revu510:
                case ProductCodeEnum.RevuCs10:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns empty when the key is missing or its folder doesn't exist, and passes an unset
        /// InventorLocation value back as null or empty. Otherwise it returns that folder joined
        /// with the add-in DLL name.
        /// </summary>
        string GetDestinationPath(string pKeyName)
        {
            AdminManager.log.Begin("InventorPlugin.GetDestinationPath");
            
            RegistryKey key = Registry.LocalMachine.OpenSubKey(pKeyName);
            if (key == null)
            {
                return string.Empty;
            }

            string destPath = (string)key.GetValue("InventorLocation");
            key.Close();
            // Callers test the result with IsNullOrEmpty, so null and empty both count as
            // unresolved.
            if (string.IsNullOrEmpty(destPath))
            {
                return destPath;
            }

            if (!Directory.Exists(destPath))
            {
                AdminManager.log.Log("Folder Not Found: " + destPath);
                return string.Empty;
            }

            destPath = Path.Combine(destPath, m_sAddinDllName);
            AdminManager.log.Log("Destination Path: " + destPath);
            return destPath;
        }

        string GetKeyName(string pKeyName)
        {
            bool bKeyExists = false;

            string keyName = pKeyName;
            RegistryKey key = Registry.LocalMachine.OpenSubKey(keyName);
            bKeyExists = key != null;
            if (!bKeyExists)
            {
                keyName = keyName.Replace("Wow6432Node\\", "");    //remove 'Wow6432Node' portion if necessary
                key = Registry.LocalMachine.OpenSubKey(keyName);
                bKeyExists = key != null;
            }

            if (!bKeyExists)
            {
                keyName = string.Empty;
            }

            if (key != null)
            {
                key.Close();
            }

            return keyName;
        }

        /// <summary>
        /// On removal a missing destination is a no-op and the source path is never read, which is
        /// why DeleteMenus can pass an empty string. On install any existing copy is overwritten.
        /// </summary>
        void UpdateFile(string pSourcePath, string pDestPath, bool pRemoving)
        {
            if (pRemoving && File.Exists(pDestPath))
            {
                File.Delete(pDestPath);
            }
            else
            {
                if (!pRemoving)
                {
                    File.Copy(pSourcePath, pDestPath, true);
                }
            }
        }

        /// <summary>
        /// Tries the configured key first, then the same path with "Wow6432Node\\" removed, for
        /// example Software\Wow6432Node\X becomes Software\X.
        /// </summary>
        string GetPluginPath()
        {
            string destPath = GetDestinationPath(m_sKeyName);
            if (string.IsNullOrEmpty(destPath))
            {
                string m_sKeyNameLocal = m_sKeyName;
                m_sKeyNameLocal = m_sKeyNameLocal.Replace("Wow6432Node\\", "");
                destPath = GetDestinationPath(m_sKeyNameLocal);
            }

            if (string.IsNullOrEmpty(destPath))
            {
                AdminManager.log.Log("Destination Path Not Resolved: " + destPath);
            }

            return destPath;
        }
        /// <summary>
        /// Returns false without touching files when no key name is configured or no destination
        /// resolves.
        /// </summary>
        bool ProcessInventorPlugin(string pSourcePath, bool pRemoving)
        {
            if (string.IsNullOrEmpty(m_sKeyName))
            {
                return false;
            }

            string destPath = GetPluginPath();
            if (string.IsNullOrEmpty(destPath))
            {
                return false;
            }
            UpdateFile(pSourcePath, destPath, pRemoving);
            return true;
        }

        bool UpdateXmlFile(string pSourcePath, bool pRemoving)
        {
            AdminManager.log.Begin("InventorPlugin.UpdateXmlFile");
            
            // The source folder is concatenated rather than combined, so it must end with a
            // separator, and GetSourcePath supplies the trailing backslash.
            string inventorFile = pSourcePath + "Mirilix.Inventor.Addin";

            // When removing, the source needn't exist, since only the destination is deleted.
            if (!pRemoving && !File.Exists(inventorFile))
            {
                AdminManager.log.Log("File Not Found: " + inventorFile);
                return false;
            }

            // "Inventor 2020" yields version "2020" and folder C:\ProgramData\Autodesk\Inventor
            // 2020\Addins.
            string version = m_sProductName.Replace("Inventor ", "");   //derive version from product name -- shouldn't change
            string destFolder = @"C:\ProgramData\Autodesk\Inventor " + version + "\\Addins";

            if (!Directory.Exists(destFolder))
            {
                AdminManager.log.Log("Folder Not Found: " + destFolder);
                return false;
            }

            destFolder = Path.Combine(destFolder, "Mirilix.Inventor.Addin");
            AdminManager.log.Log("XML file: " + destFolder);

            UpdateFile(inventorFile, destFolder, pRemoving);
            return true;
        }

        string GetSourcePath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), string.Format(@"Mirilix Software\Mirilix Revu\{0}\Pushbutton PDF\Inventor\", "2019"));
        }

        public override bool AddMenus()
        {
            AdminManager.log.Begin("InventorPlugin.AddMenus");
            string srcPath = GetSourcePath();
            bool worked = UpdateXmlFile(srcPath, false);
            if (!worked)
            {
                return false;
            }

            //now we update the actual plugin dlls
            srcPath += m_sAddinDllName;
            // srcPath still ends with GetSourcePath's trailing backslash, so appending the DLL
            // name gives the full source file path.
            if (!File.Exists(srcPath))
            {
                AdminManager.log.Log("File Not Found: " + srcPath);
                return false;
            }

            worked = ProcessInventorPlugin(srcPath, false);

            return worked;
        }

        public override bool DeleteMenus()
        {
            AdminManager.log.Begin("InventorPlugin.DeleteMenus");
            // The manifest result is ignored, so DLL removal is still tried when the Addins folder
            // is missing, and the return value reflects only the DLL step.
            UpdateXmlFile(GetSourcePath(), true);

            bool worked = ProcessInventorPlugin(string.Empty, true);

            return worked;
        }

        public override bool Init()
        {
            AdminManager.log.Begin("InventorPlugin.Init");
            m_sAppFolder = string.Empty;
            // File.Exists returns false for a null or empty path, so an unresolved destination
            // leaves the plugin unselected.
            m_bInitSelected = File.Exists(GetPluginPath());
            m_bNewSelected = m_bInitSelected;
            m_bIsInitialized = true;
            return m_bIsInitialized;
        }

        public override bool CheckInstallFlags(int pInstFlags)
        {
            // A nonzero bitwise AND means the Inventor bit is set in the install flags.
            return (pInstFlags & INSTALL_FLAG_INVENTOR) > 0;
        }
    }
}
