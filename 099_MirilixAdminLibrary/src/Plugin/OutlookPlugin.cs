using System;
using System.Security.AccessControl;
using System.Security.Principal;
using Microsoft.Win32;
using Mirilix.Windows.Utility.WinForms;
using Mirilix.Windows.Registration;
using Mirilix.Core.Registration;

namespace Mirilix.Admin.Library.Plugin
{
    /// <summary>
    /// Registers the Outlook add-in through registry keys under the Office add-in paths given by
    /// the caller. Every key name carries the year when one is set.
    /// </summary>
    public class OutlookPlugin : OfficePlugin
    {
        public OutlookPlugin(string pAutoCADKeyPath, float pVersion, string pYear)
            : base(pAutoCADKeyPath, pVersion, pYear)
        {
        }

        /// <summary>
        /// Outlook is the only process this plugin tracks.
        /// </summary>
        protected override void UpdateProcessList()
        {
            m_oProcessList.Add(PROCESS_OUTLOOK);
        }

        protected override void DoInstallXMLConfigFiles(string pInstallFolder)
        {
            InstallXMLConfigFilesPerApp(pInstallFolder, "OUTLOOK");
        }

        private const string REG_KEY_OFFICE_OUTLOOK = @"CalsaNia.Addin2";
        private const string PROCESS_OUTLOOK = "outlook";
        private const string REG_KEY_OFFICE_UNINST = "Mirilix.Office.Uninstall";
        /// <summary>
        /// With a year, "CalsaNia.Addin2" becomes e.g. "CalsaNia2018.Addin2" for year
        /// "2018". With a null or empty year the base name stays as is.
        /// </summary>
        private string RegKeyOfficeOutlook()
        {
            string keyPath = REG_KEY_OFFICE_OUTLOOK;

            if( !string.IsNullOrEmpty( m_sYear ) )
            {
                keyPath = keyPath.Replace( "CalsaNia", "CalsaNia" + m_sYear );
            }

            return keyPath;
        }

        /// <summary>
        /// The add-in is written under LocalMachine only. Any CurrentUser copy is removed first so
        /// the two cannot disagree.
        /// </summary>
        protected override void AddPluginKeyToOffice(string pAppAddinPathLM, string pAppAddinPathCU)
        {
            AdminManager.log.Begin("AddPluginKeyToOffice");

            string regKeyPath = RegKeyOfficeOutlook();
            string pathLM = pAppAddinPathLM + "\\Outlook\\Addins\\" + regKeyPath;
            string pathCU = pAppAddinPathCU + "\\Outlook\\Addins\\" + regKeyPath;
            AdminManager.log.Log("LMPath: " + pathLM);
            AdminManager.log.Log("CUPath: " + pathCU);
            AdminManager.log.Log("");

            // The final false means a key that does not exist raises no exception.
            Registry.CurrentUser.DeleteSubKey(pathCU, false);
            RegistryKey regKey = Registry.LocalMachine.CreateSubKey(pathLM);
            regKey.SetValue("CommandLineSafe", 0);
            regKey.SetValue("Description", "Mirilix PDF Office Add-In");
            regKey.SetValue("FriendlyName", "MirilixOfficeAddIn");
            // LoadBehavior 3 is the value written both here and when the uninstall key is
            // restored.
            regKey.SetValue("LoadBehavior", 3);
            regKey.Close();

            // The Uninstall key needs to be removed for Outlook (10062)
            pathLM = pAppAddinPathLM + "\\Outlook\\Addins\\" + REG_KEY_OFFICE_UNINST;
            // The Uninstall key is removed from both hives on install, and DeletePluginKeys puts
            // it back when only some plugins are removed.
            pathCU = pAppAddinPathCU + "\\Outlook\\Addins\\" + REG_KEY_OFFICE_UNINST;

            Registry.CurrentUser.DeleteSubKey(pathCU, false);
            Registry.LocalMachine.DeleteSubKey(pathLM, false);
        }
        /// <summary>
        /// Builds a user SID and adds a delete right for it to the key's security. Any failure is
        /// logged and swallowed, so the caller always goes on to close the key.
        /// </summary>
        private void SetRegKeyDeletionRights(RegistryKey pKey)
        {
            try
            {
                // this is an attempt to allow us to delete this key when Mirilix is not being run from an admin account 
                RegistrySecurity regSecurity = pKey.GetAccessControl();
                SecurityIdentifier securityId = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
                regSecurity.AddAccessRule(new RegistryAccessRule(securityId, RegistryRights.Delete, AccessControlType.Allow));
                pKey.SetAccessControl(regSecurity);
            }
            catch (Exception ex)
            {
                AdminManager.log.Err("OfficePlugin.SetRegKeyDeletionRights", "Exception", ex);
            }
        }
        /// <summary>
        /// Removes the add-in key from both hives, then from the click-to-run mirror paths.
        /// </summary>
        protected override void DeletePluginKeys(string pAppAddinPathLM, string pAppAddinPathCU)
        {
            string regKeyPath = RegKeyOfficeOutlook();
            string pathLM = pAppAddinPathLM + "\\Outlook\\Addins\\" + regKeyPath;
            string pathCU = pAppAddinPathCU + "\\Outlook\\Addins\\" + regKeyPath;
            
            Registry.CurrentUser.DeleteSubKey(pathCU, false);
            Registry.LocalMachine.DeleteSubKey(pathLM, false);

            // The click-to-run paths are only tried when the given LocalMachine path is not
            // already under Wow6432Node.
            if (!pAppAddinPathLM.Contains("Wow6432Node"))
            {
                //this following path is only created for users using the c2r installation of Office
                //that was installed under the HKLM for all users on the system versus under the local user's
                //profile.
                string c2rPath = @"\15.0\ClickToRun\REGISTRY\MACHINE\Software\Microsoft\Office";

                pathLM = pAppAddinPathLM + c2rPath + "\\Outlook\\AddIns\\" + regKeyPath;
                pathCU = pAppAddinPathCU + c2rPath + "\\Outlook\\AddIns\\" + regKeyPath;

                Registry.CurrentUser.DeleteSubKey(pathCU, false);
                Registry.LocalMachine.DeleteSubKey(pathLM, false);

                // On a 64-bit OS the click-to-run mirror also has a Wow6432Node branch, so that
                // copy is cleared too.
                if (Environment.Is64BitOperatingSystem)
                {
                    c2rPath = @"\15.0\ClickToRun\REGISTRY\MACHINE\Software\Wow6432Node\Microsoft\Office";

                    pathLM = pAppAddinPathLM + c2rPath + "\\Outlook\\AddIns\\" + regKeyPath;
                    pathCU = pAppAddinPathCU + c2rPath + "\\Outlook\\AddIns\\" + regKeyPath;

                    Registry.CurrentUser.DeleteSubKey(pathCU, false);
                    Registry.LocalMachine.DeleteSubKey(pathLM, false);
                }
            }

            // When other side-by-side plugins stay installed, the Uninstall key is recreated with
            // the same values the add-in key uses.
            if (!m_bIsRemovingSideBySidePluginMenus)
            {
                // The Uninstall key needs to be restored since we were not removing all plugins (10062)
                //   We need to add this back in because the Outlook addin will break when
                //   the uninstall key is missing. The pushbutton toolbar in Outlook 2010
                //   will be gone even when it is available on other systems.
                pathLM = pAppAddinPathLM + "\\Outlook\\Addins\\" + REG_KEY_OFFICE_UNINST;
                pathCU = pAppAddinPathCU + "\\Outlook\\Addins\\" + REG_KEY_OFFICE_UNINST;

                Registry.CurrentUser.DeleteSubKey(pathCU, false);
                RegistryKey regKey = Registry.LocalMachine.CreateSubKey(pathLM);
                regKey.SetValue("CommandLineSafe", 0);
                regKey.SetValue("Description", "Mirilix PDF Office Add-In");
                regKey.SetValue("FriendlyName", "MirilixOfficeAddIn");
                regKey.SetValue("LoadBehavior", 3);
                regKey.Close();
                regKey = Registry.LocalMachine.OpenSubKey(pathLM, Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree, System.Security.AccessControl.RegistryRights.ReadPermissions | System.Security.AccessControl.RegistryRights.ChangePermissions);
                SetRegKeyDeletionRights(regKey);
                regKey.Close();
            }
        }

        protected override void UpdatePushbuttonPDFKey()
        {
            // Example: for year "2018" this gives Software\Mirilix Software\2018\Pushbutton
            // PDF\Outlook.
            m_sPushbuttonPDFKey = @"Software\Mirilix Software\" + m_sYear + @"\Pushbutton PDF\Outlook";
        }

        /// <summary>
        /// The names are set after base.Init, and the base result in m_bIsInitialized is returned
        /// unchanged.
        /// </summary>
        public override bool Init()
        {
            base.Init();
            m_sProductName = "Microsoft Outlook";
            m_sDescription = "Microsoft Outlook 2007 - 2016";
            m_sProductShortName = m_sProductName;
            return m_bIsInitialized;
        }
        /// <summary>
        /// This plugin applies when the OFFICE_OUTLOOK bit is set in the install flags.
        /// </summary>
        public override bool CheckInstallFlags(int pInstFlags)
        {
            return (pInstFlags & (int) InstallProduct.OFFICE_OUTLOOK) > 0;
        }
    }
}
