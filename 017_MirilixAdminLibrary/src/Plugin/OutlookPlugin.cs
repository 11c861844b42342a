/*
 * Registers and removes an Outlook add-in by writing and deleting registry keys under the Outlook
 * Addins subkey of two base paths supplied by the caller, one opened in LocalMachine and one in
 * CurrentUser. The add-in key name comes from RegKeyOfficeOutlook, so AddPluginKeyToOffice and
 * DeletePluginKeys act on the same year-qualified name. Installing writes the main add-in key and
 * clears the separate uninstall add-in. Removing does the reverse: it clears the main key,
 * including Click-to-Run mirror paths, and, unless the side-by-side removal flag is set, it
 * registers the uninstall add-in and lets the Users group delete it. The other overrides supply
 * Outlook's process name, XML config app name, display names and install flag bit.
 */
using System;
using System.IO;
using SelviDex;
using Mirilix.Core.Brand;

namespace Mirilix.Admin.Library.Plugin
{
    public class OutlookPlugin : OfficePlugin
    {
        private static readonly string REG_KEY_OFFICE_OUTLOOK = "CalsaNia.Addin2";
        private static readonly string PROCESS_OUTLOOK = "outlook";
        private static readonly string REG_KEY_OFFICE_UNINST = "Mirilix.Office.Uninstall";

        public OutlookPlugin(string pAutoCADKeyPath, float pVersion, string pYear) : base(pAutoCADKeyPath, pVersion, pYear)
        {

        }

        protected override string GetPluginKey()
        {
            return "Outlook";
        }

        /// <summary>
        /// Adds the lower-case process name "outlook" to the inherited process list m_oProcessList.
        /// </summary>
        protected override void UpdateProcessList()
        {
            m_oProcessList.Add(PROCESS_OUTLOOK);
        }

        /// <summary>
        /// Passes the upper-case app name "OUTLOOK" to the shared per-app XML config installer.
        /// </summary>
        protected override void DoInstallXMLConfigFiles(String pInstallFolder)
        {
            InstallXMLConfigFilesPerApp(pInstallFolder, "OUTLOOK");
        }

        /// <summary>
        /// With a year set, only the first part of the ProgID changes, e.g. year "2017" gives
        /// "CalsaNia2017.Addin2"; with no year the base key is used unchanged.
        /// </summary>
        private string RegKeyOfficeOutlook()
        {
            string regKeyOfficeOutlook = REG_KEY_OFFICE_OUTLOOK;

            if (!String.IsNullOrEmpty(m_sYear))
            {
                regKeyOfficeOutlook = regKeyOfficeOutlook.Replace("CalsaNia", "CalsaNia" + m_sYear);
            }
            return regKeyOfficeOutlook;
        }

        /// <summary>
        /// Both base paths get \Outlook\Addins\&lt;ProgID&gt; appended, so for year "2017" the key
        /// becomes &lt;base&gt;\Outlook\Addins\CalsaNia2017.Addin2.
        /// </summary>
        protected override void AddPluginKeyToOffice(string pAppAddinPathLM, string pAppAddinPathCU)
        {
            AdminManager.log.Begin("AddPluginKeyToOffice");
            string regKeyOfficeOutlook = RegKeyOfficeOutlook();
            string RegKeyPathLM = pAppAddinPathLM + "\\" + "Outlook" + "\\" + "Addins" + "\\" + regKeyOfficeOutlook;
            string RegKeyPathCU = pAppAddinPathCU + "\\" + "Outlook" + "\\" + "Addins" + "\\" + regKeyOfficeOutlook;


            AdminManager.log.Log("LMPath: " + RegKeyPathLM);
            AdminManager.log.Log("CUPath: " + RegKeyPathCU);
            AdminManager.log.Log("");

            // The per-user copy is removed, with no error if it is absent (throwOnMissingSubKey is
            // false), which leaves the add-in registered only under LocalMachine. CreateSubKey
            // opens the key if it already exists, so a second run just rewrites the same four
            // values. It throws without write access to LocalMachine.
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKey(RegKeyPathCU, false);
            Microsoft.Win32.RegistryKey subkey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(RegKeyPathLM);
            subkey.SetValue("CommandLineSafe", 0);
            subkey.SetValue("Description", "Mirilix PDF Office Add-In");
            subkey.SetValue("FriendlyName", "MirilixOfficeAddIn");
            // LoadBehavior 3 is the Office value for an add-in that is enabled and loaded at
            // startup.
            subkey.SetValue("LoadBehavior", 3);
            subkey.Close();
            // Remove the uninstall plugin's keys
            RegKeyPathLM = pAppAddinPathLM + "\\" + "Outlook" + "\\" + "Addins" + "\\" + REG_KEY_OFFICE_UNINST;
            RegKeyPathCU = pAppAddinPathCU + "\\" + "Outlook" + "\\" + "Addins" + "\\" + REG_KEY_OFFICE_UNINST;
            // Both deletions pass false, so a machine that never had the uninstall add-in does not
            // raise an error.
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKey(RegKeyPathCU, false);
            Microsoft.Win32.Registry.LocalMachine.DeleteSubKey(RegKeyPathLM, false);
        }

        /// <summary>
        /// Adds an Allow Delete rule for the built-in Users group to the key's existing ACL, so a
        /// process running as an ordinary user can later delete the key. The key must be opened
        /// with ReadPermissions and ChangePermissions for GetAccessControl and SetAccessControl to
        /// work. Any exception is logged and swallowed, so a failed ACL change does not stop
        /// DeletePluginKeys.
        /// </summary>
        private void SetRegKeyDeletionRights(Microsoft.Win32.RegistryKey pKey)
        {
            try
            {
                // The Users SID is given the right to delete the key, added to the key's own security.
                var security = pKey.GetAccessControl();
                var sid = new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.BuiltinUsersSid, null);
                security.AddAccessRule(new System.Security.AccessControl.RegistryAccessRule(sid, System.Security.AccessControl.RegistryRights.Delete, System.Security.AccessControl.AccessControlType.Allow));
                pKey.SetAccessControl(security);
            }
            catch(Exception e)
            {
                AdminManager.log.Err("OfficePlugin.SetRegKeyDeletionRights", "Exception", e);
            }
        }

        /// <summary>
        /// Removes the main add-in key from both hives first, then the Click-to-Run mirrors for a
        /// native base path. Every DeleteSubKey passes false, so absent keys are skipped without
        /// error.
        /// </summary>
        protected override void DeletePluginKeys(string pAppAddinPathLM, string pAppAddinPathCU)
        {
            string regKeyOfficeOutlook = RegKeyOfficeOutlook();
            string RegKeyPathLM = pAppAddinPathLM + "\\" + "Outlook" + "\\" + "Addins" + "\\" + regKeyOfficeOutlook;
            string RegKeyPathCU = pAppAddinPathCU + "\\" + "Outlook" + "\\" + "Addins" + "\\" + regKeyOfficeOutlook;
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKey(RegKeyPathCU, false);
            Microsoft.Win32.Registry.LocalMachine.DeleteSubKey(RegKeyPathLM, false);

            // The Click-to-Run paths are tried only when the base path is not already inside
            // Wow6432Node. Registry key names are case-insensitive, so "AddIns" here matches the
            // "Addins" written by AddPluginKeyToOffice.
            if (!pAppAddinPathLM.Contains("Wow6432Node"))
            {
                // Special keys for Office 365
                string subkey365 = @"\15.0\ClickToRun\REGISTRY\MACHINE\Software\Microsoft\Office";

                // subkey365 starts with a backslash, so for a base path P the key becomes
                // P\15.0\ClickToRun\REGISTRY\MACHINE\Software\Microsoft\Office\Outlook\AddIns\<ProgID>.
                RegKeyPathLM = pAppAddinPathLM + subkey365 + "\\" + "Outlook" + "\\" + "AddIns" + "\\" + regKeyOfficeOutlook;
                RegKeyPathCU = pAppAddinPathCU + subkey365 + "\\" + "Outlook" + "\\" + "AddIns" + "\\" + regKeyOfficeOutlook;
                Microsoft.Win32.Registry.CurrentUser.DeleteSubKey(RegKeyPathCU, false);
                Microsoft.Win32.Registry.LocalMachine.DeleteSubKey(RegKeyPathLM, false);

                if (Environment.Is64BitOperatingSystem)
                {
                    // Special keys for Office 365 on 64 bit Windows
                    subkey365 = @"\15.0\ClickToRun\REGISTRY\MACHINE\Software\Wow6432Node\Microsoft\Office";

                    RegKeyPathLM = pAppAddinPathLM + subkey365 + "\\" + "Outlook" + "\\" + "AddIns" + "\\" + regKeyOfficeOutlook;
                    RegKeyPathCU = pAppAddinPathCU + subkey365 + "\\" + "Outlook" + "\\" + "AddIns" + "\\" + regKeyOfficeOutlook;
                    Microsoft.Win32.Registry.CurrentUser.DeleteSubKey(RegKeyPathCU, false);
                    Microsoft.Win32.Registry.LocalMachine.DeleteSubKey(RegKeyPathLM, false);
                }
            }

            // Don't delete office menu when removing an old version that's side-by-side
            // with a new version (calling method will set this flag if appropriate)
            if (!m_bIsRemovingSideBySidePluginMenus)
            {
                // Write the uninstall plugin's active state as well
                RegKeyPathLM = pAppAddinPathLM + "\\" + "Outlook" + "\\" + "Addins" + "\\" + REG_KEY_OFFICE_UNINST;
                RegKeyPathCU = pAppAddinPathCU + "\\" + "Outlook" + "\\" + "Addins" + "\\" + REG_KEY_OFFICE_UNINST;
                Microsoft.Win32.Registry.CurrentUser.DeleteSubKey(RegKeyPathCU, false);
                // Writes the same four values as the main add-in key, this time under the
                // uninstall ProgID.
                Microsoft.Win32.RegistryKey subkey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(RegKeyPathLM);
                subkey.SetValue("CommandLineSafe", 0);
                subkey.SetValue("Description", "Mirilix PDF Office Add-In");
                subkey.SetValue("FriendlyName", "MirilixOfficeAddIn");
                subkey.SetValue("LoadBehavior", 3);
                subkey.Close();
                // The key is reopened with permission rights because the one from CreateSubKey was
                // closed, and SetRegKeyDeletionRights needs ReadPermissions and ChangePermissions
                // to read and rewrite its ACL.
                subkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(RegKeyPathLM, Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree, System.Security.AccessControl.RegistryRights.ReadPermissions | System.Security.AccessControl.RegistryRights.ChangePermissions);
                SetRegKeyDeletionRights(subkey);
                subkey.Close();
            }
        }

        /// <summary>
        /// The base initialises first, so any names base.Init() assigns are replaced by the Outlook
        /// ones. The return value of base.Init() is not used; the method returns whatever
        /// m_bIsInitialized the base left.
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
        /// Returns true when bit 128 is set. For example, flags 144 (128 + 16) give 144 &amp; 128 =
        /// 128, which selects Outlook.
        /// </summary>
        public override bool CheckInstallFlags(int pInstFlags)
        {
            return ((pInstFlags & 128) > 0);
        }
    }
}
