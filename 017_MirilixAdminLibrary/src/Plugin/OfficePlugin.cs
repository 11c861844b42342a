using System;
using System.IO;
using System.Text;
using System.Xml;
using Microsoft.Win32;
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.Admin.Library.Plugin
{
    /// <summary>
    /// This class represents the Mirilix Office plugin settings.
    /// </summary>
    public class OfficePlugin : MirilixPlugin
    {
        /// <summary>
        /// 14.0 or 18.0
        /// </summary>
        public float Version { get; set; }

        /// <summary>
        /// Initializes a new instance of the 
        /// Mirilix.Admin.Library.Plugin.OfficePlugin class.
        /// </summary>
        /// <param name="pAutoCADKeyPath">the AutoCAD application registry key
        /// name.</param>
        /// <param name="pVersion">the product version.</param>
        /// <param name="pYear">the product year.</param>
        public OfficePlugin(string pAutoCADKeyPath, float pVersion, string pYear) 
            : base(pAutoCADKeyPath)
        {
            m_sPushbuttonPDFKey = string.Empty;

            // The year and Version are set before Init, because Init copies Version into
            // m_sProductVersion.
            m_sYear = pYear;
            Version = pVersion;
            Init();

            // The process list is filled with the Word, Excel and PowerPoint process names that
            // belong to this plugin.
            UpdateProcessList();

            m_bCanProcessSideBySide = true;

            // The year is appended after Init, because Init overwrites m_sProductName and
            // m_sDescription with fixed values.
            AppendYear(ref m_sProductName);
            AppendYear(ref m_sDescription);

            AdminManager.log.Log("Version:  " + Version.ToString("0.0"));
        }

        /// <summary>
        /// Updates the process list for this plugin.
        /// </summary>
        protected virtual void UpdateProcessList()
        {
            // The names have no ".exe" suffix, unlike the executable names used for the config
            // files.
            m_oProcessList.Add(PROCESS_WORD);
            m_oProcessList.Add(PROCESS_EXCEL);
            m_oProcessList.Add(PROCESS_POWERPOINT);
        }

        /// <summary>
        /// Initializes this instance of the OfficePlugin class.
        /// </summary>
        /// <returns>true if the Initialization is successful; otherwise false.
        /// </returns>
        public override bool Init()
        {
            try
            {
                AdminManager.log.Begin("OfficePlugin.Init");

                m_sProductName = "Microsoft Office";
                m_sDescription = "Microsoft Office 2007 - 2016";
                m_sAppFolder = "";
                m_bInitSelected = false;

                UpdatePushbuttonPDFKey();

                // The key is opened read-only here. AddMenus and DeleteMenus create it when it is
                // missing.
                RegistryKey rKey = Registry.LocalMachine.OpenSubKey(
                    m_sPushbuttonPDFKey);

                if (rKey != null)
                {
                    // Only the string "1" counts as selected. A missing value or any other value
                    // reads as not selected.
                    m_bInitSelected = (string)rKey.GetValue(
                        OfficePlugin.KEY_MIRILIX_OFFICE) == "1";

                    // m_bNewSelected follows the stored choice only when the key exists. Otherwise
                    // it keeps its previous value.
                    m_bNewSelected = m_bInitSelected;

                    rKey.Close();
                }

                m_sProductShortName = m_sProductName;
                m_sProductVersion = Version.ToString("0.0");
                m_bIsInitialized = true;
            }
            catch (System.Exception e)
            {
                // An exception is logged and does not propagate. The return value then reports
                // whether initialization completed.
                AdminManager.log.Err(null, null, e);
            }
            finally
            {
                AdminManager.log.End(m_bIsInitialized.ToString());
            }

            return m_bIsInitialized;
        }

        /// <summary>
        /// Gets the plugin key used for analytics.
        /// </summary>
        /// <returns>the plugin key.</returns>
        protected override string GetPluginKey()
        {
            // This fixed key identifies this plugin in analytics, whatever the product year.
            return "Office";
        }

        /// <summary>
        /// Checks whether the flags contain the specified value.
        /// </summary>
        /// <param name="pInstFlags">the value to check against.</param>
        /// <returns>true if the specified value is found.  Otherwise false.
        /// </returns>
        public override bool CheckInstallFlags(int pInstFlags)
        {
            // Only bit 0 is tested, so for example 3 gives true and 2 gives false.
            return ((pInstFlags & 1) > 0);
        }
        
        /// <summary>
        /// Deletes the specified file.
        /// </summary>
        /// <param name="pPath">the directory of the file.</param>
        /// <param name="pFileName">the target file name.</param>
        private void DeleteFile(string pPath, string pFileName)
        {
            try
            {
                pFileName = Path.Combine(pPath, pFileName);
                if (File.Exists(pFileName))
                {
                    // Clearing the attributes first lets read-only or hidden files be deleted.
                    // Errors are swallowed so that one locked file does not stop the rest.
                    File.SetAttributes(pFileName, FileAttributes.Normal);
                    File.Delete(pFileName);
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// This method is needed for 64 bit plugins in order for them to 
        /// run properly on 64 bit operating systems.
        /// </summary>
        private void InstallXMLConfigFiles()
        {
            AdminManager.log.Begin("OfficePlugin.InstallXMLConfigFiles");

            // A pointer size of 4 means a 32-bit process. Any other size means a 64-bit process,
            // so the Wow6432Node paths are read.
            if (IntPtr.Size == 4)
            {
                // 32 bit process.  This is a 32 bit O.S.

                AdminManager.log.Log("IntPtr.Size == 4");
                
                // A 32-bit process reads these keys through the 32-bit view. Only Office 9.0 to
                // 11.0 install roots are checked.
                InstallXMLConfigFiles(REG_MICROSOFT_OFFICE_9);
                InstallXMLConfigFiles(REG_MICROSOFT_OFFICE_10);
                InstallXMLConfigFiles(REG_MICROSOFT_OFFICE_11);
            }
            else 
            {
                // 64 bit process or 32 bit process running on a 64 bit O.S.
                // Either way we will need to look for the 32 bit settings.

                AdminManager.log.Log("IntPtr.Size == 8");
                
                InstallXMLConfigFiles(REG_MICROSOFT_OFFICE_9_WOW32);
                InstallXMLConfigFiles(REG_MICROSOFT_OFFICE_10_WOW32);
                InstallXMLConfigFiles(REG_MICROSOFT_OFFICE_11_WOW32);
            }
        }

        /// <summary>
        /// This method is needed for 64 bit plugins in order for them to 
        /// run properly on 64 bit operating systems.
        /// </summary>
        private void InstallXMLConfigFiles(string pRegPath)
        {
            // Every error, including a missing or unreadable key, is swallowed so that the other
            // Office versions are still handled.
            try
            {
                RegistryKey rKey;
                string sInstallFolder;

                rKey = Registry.LocalMachine.OpenSubKey(pRegPath);
                if (rKey != null)
                {
                    sInstallFolder = (string)rKey.GetValue(
                        OfficePlugin.KEY_MICROSOFT_OFFICE_PATH);
                    
                    rKey.Close();

                    // If the "Path" value is missing, sInstallFolder is null. Directory.Exists
                    // then returns false, so nothing is written.
                    if (Directory.Exists(sInstallFolder))
                    {
                        DoInstallXMLConfigFiles(sInstallFolder);
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Installs the Microsoft XML configurations necessary for 64 bit add-ins.
        /// </summary>
        /// <param name="pInstallFolder">The folder of the Microsoft Office install.</param>
        protected virtual void DoInstallXMLConfigFiles(string pInstallFolder)
        {
            // Each of the three Office executables gets its own config file, and only if that
            // executable is present in the folder.
            InstallXMLConfigFilesPerApp(pInstallFolder, "WINWORD");
            InstallXMLConfigFilesPerApp(pInstallFolder, "EXCEL");
            InstallXMLConfigFilesPerApp(pInstallFolder, "POWERPNT");
        }

        /// <summary>
        /// Installs the Microsoft XML configurations necessary for
        /// 64 bit add-ins on a per application basis.
        /// </summary>
        /// <param name="pInstallFolder">The folder of the Microsoft Office install.</param>
        /// <param name="pAppName">The name of the Office application: WINWORD, 
        /// EXCEL, POWERPNT.</param>
        protected void InstallXMLConfigFilesPerApp(string pInstallFolder,
            string pAppName)
        {
            try
            {
                string sExe = pAppName + ".EXE";
                string sConfig = sExe + ".CONFIG";
                string sInstallFile = Path.Combine(pInstallFolder, sExe);
                string sConfigFile = Path.Combine(pInstallFolder, sConfig);

                // A config file is written only next to an Office executable that exists in this
                // folder.
                if (File.Exists(sInstallFile))
                {
                    // Perform the installation of the XML configuration file

                    if (File.Exists(sConfigFile))
                    {
                        // move the current config file
                        try
                        {
                            // The backup is made only once. An existing .BACKUP file is never
                            // overwritten, so it keeps the first original config. The current
                            // config is then overwritten by the writer below in either case.
                            string sBackup = sConfigFile + ".BACKUP";
                            if (!File.Exists(sBackup))
                            {
                                File.Move(sConfigFile, sBackup);
                            }
                        }
                        catch
                        {
                        }
                    }

                    XmlTextWriter xtw;
                    StringBuilder sb;

                    // This overwrites any config file still present, including one whose move to
                    // backup failed.
                    xtw = new XmlTextWriter(sConfigFile, Encoding.UTF8);
                    xtw.WriteStartDocument();
                    xtw.WriteStartElement("configuration");
                    xtw.WriteStartElement("startup");
                    xtw.WriteStartElement("supportedRuntime");

                    sb = new StringBuilder();
                    // The runtime version of the running process gives, for example, "v4.0.30319"
                    // (Major.Minor.Build, without the revision).
                    sb.Append('v');
                    sb.Append(Environment.Version.Major.ToString());
                    sb.Append('.');
                    sb.Append(Environment.Version.Minor.ToString());
                    sb.Append('.');
                    sb.Append(Environment.Version.Build.ToString());  // Number 30319 

                    xtw.WriteAttributeString("version", sb.ToString());
                    xtw.WriteEndElement();
                    xtw.WriteEndElement();
                    xtw.WriteEndElement();
                    xtw.WriteEndDocument();
                    xtw.Close();
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Cleans up any registry/file entries for BBPublic version 8 or
        /// version 9 office plugin.
        /// </summary>
        private void CleanUpOldOffice()
        {
            try
            {
                RegistryKey rKey;
                string sInstallFolder;

                rKey = Registry.LocalMachine.OpenSubKey(REG_MIRILIX_PLUGINS_PATH);
                if (rKey != null)
                {
                    // If the InstallFolder value is missing, Path.Combine throws on null and the
                    // whole cleanup is skipped by the catch below.
                    sInstallFolder = (string)rKey.GetValue(
                        OfficePlugin.KEY_MIRILIX_PBPLUS_PATH);
                    
                    rKey.Close();

                    // BBPublic 8 keys

                    string sMSOffice = Path.Combine(sInstallFolder, "MSOffice");
                    string sMSOfficeAC = Path.Combine(sInstallFolder, @"AutoCAD\MSOffice");

                    // BBPublic 9 keys

                    string sMSOffice9 = Path.Combine(sInstallFolder, @"Solidworks\MSOffice");

                    // BBPublic 8 and BBPublic 9 shared names

                    DeleteFile(sMSOffice, OLD_FILE_NAME);
                    DeleteFile(sMSOffice, OLD_BMP_1);
                    DeleteFile(sMSOffice, OLD_BMP_2);

                    DeleteFile(sMSOfficeAC, OLD_FILE_NAME);
                    DeleteFile(sMSOfficeAC, OLD_BMP_1);
                    DeleteFile(sMSOfficeAC, OLD_BMP_2);

                    DeleteFile(sMSOffice9, OLD_FILE_NAME);
                    DeleteFile(sMSOffice9, OLD_BMP_1);
                    DeleteFile(sMSOffice9, OLD_BMP_2);
                    
                    // Delete folders
                    if (Directory.Exists(sMSOffice))
                    {
                        Directory.Delete(sMSOffice, true); // Recursive Delete
                    }

                    if (Directory.Exists(sMSOfficeAC))
                    {
                        Directory.Delete(sMSOfficeAC, true); // Recursive Delete
                    }

                    if (Directory.Exists(sMSOffice9))
                    {
                        Directory.Delete(sMSOffice9, true); // Recursive Delete
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Adds the menus for this plugin.
        /// </summary>
        /// <returns>true if successful; otherwise false.</returns>
        public override bool AddMenus()
        {
            if (!m_bCanProcess)
            {
                return false;
            }
            
            try
            {
                AdminManager.log.Begin("OfficePlugin.AddMenus");
                
                RegistryKey rKey;

                // CreateSubKey opens the key, or creates it if it does not exist, before the
                // selection "1" is stored.
                rKey = Registry.LocalMachine.CreateSubKey(
                    m_sPushbuttonPDFKey);
                if (rKey != null)
                {
                    rKey.SetValue(OfficePlugin.KEY_MIRILIX_OFFICE, "1");
                    rKey.Close();
                }

                // Clean up the registry await 32 and 64 bit and AutoCAD
                if (Version >= 14.0)
                {
                    // On 64-bit the Office applications look for add-ins
                    // under both
                    // Software\Microsoft\Office\Word\Addins for 64-bit
                    // Software\Wow6432Node\Microsoft\Office\Word\Addins 
                    // for 32-bit deployment.  Excel and PowerPoint work the
                    // same way replacing Word with the appropriate
                    // application name, so both key sets are written.

                    if (IntPtr.Size == 8)
                    {
                        AddPluginKeyToOffice(m_sRegKeyPathLM, m_sRegKeyPathCU);

                        AddPluginKeyToOffice(Plugin.OfficePlugin.REG_MICROSOFT_OFFICE_WOW32, 
                            Plugin.OfficePlugin.REG_MICROSOFT_OFFICE_WOW32);
                    }
                    else
                    {
                        AddPluginKeyToOffice(m_sRegKeyPathLM, m_sRegKeyPathCU);
                    }
                }
                else
                {
                    // Below version 14.0 only 32-bit Office is targeted. On a 64-bit process its
                    // keys live under Wow6432Node.
                    if (IntPtr.Size == 8)
                    {
                        AddPluginKeyToOffice(Plugin.OfficePlugin.REG_MICROSOFT_OFFICE_WOW32, 
                            Plugin.OfficePlugin.REG_MICROSOFT_OFFICE_WOW32);
                    }
                    else
                    {
                        AddPluginKeyToOffice(m_sRegKeyPathLM, m_sRegKeyPathCU);
                    }
                }

                // This runs after the keys are written, and it swallows its own errors, so a
                // failed file cleanup never turns a successful registration into a false result.
                CleanUpOldOffice();
                InstallXMLConfigFiles();

                // The plugin can be processed only once per instance. A second AddMenus or
                // DeleteMenus call returns false until m_bCanProcess is set again.
                m_bCanProcess = false;

                return true;
            }
            catch (System.Exception e)
            {
                // Any registry failure makes the method return false. Keys already written before
                // the failure stay in place.
                AdminManager.log.Err(null, null, e);
                return false;
            }
            finally
            {
                AdminManager.log.End(null);
            }
        }

        /// <summary>
        /// Gets the registry key for specified Office application.
        /// </summary>
        /// <param name="pRegKeyOffice">Specified Office application.</param>
        /// <returns>the registry key name, with the year added when set.</returns>
        private string RegKeyOffice(string pRegKeyOffice)
        {
            // With a year of "2019", "MireVia.Addin" becomes "MireVia2019.Addin". With a
            // null or empty year, the name is returned unchanged. Only the first ".Addin" is
            // meant; Replace changes every occurrence.
            string sRegKeyOffice = pRegKeyOffice;
            if (!string.IsNullOrEmpty(m_sYear))
            {
                sRegKeyOffice = sRegKeyOffice.Replace(".Addin", m_sYear + ".Addin");
            }

            return sRegKeyOffice;
        }

        /// <summary>
        /// Adds the plugin key to office.
        /// </summary>
        /// <param name="pAppAddinPathLM">The p application addin path lm.</param>
        /// <param name="pAppAddinPathCU">The p application addin path cu.</param>
        protected virtual void AddPluginKeyToOffice(string pAppAddinPathLM,
            string pAppAddinPathCU)
        {
            AdminManager.log.Begin("AddPluginKeyToOffice");

            string sPathLM = string.Empty;
            string sPathCU = string.Empty;
            RegistryKey rKey = null;

            /*
            HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Office\Word\Addins\
            HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Office\PowerPoint\Addins\
            HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Office\Excel\Addins\
            */

            string sRegKeyOfficeExcel = RegKeyOffice(
                OfficePlugin.REG_KEY_OFFICE_EXCEL);

            sPathLM = pAppAddinPathLM + @"\Excel\Addins\" + sRegKeyOfficeExcel;
            sPathCU = pAppAddinPathCU + @"\Excel\Addins\" + sRegKeyOfficeExcel;

            AdminManager.log.Log("LMPath: " + sPathLM);
            AdminManager.log.Log("CUPath: " + sPathCU);
            AdminManager.log.Log("");

            AdminManager.log.Begin("AddPluginKeyToOffice");
            // Any per-user copy of the key is removed so that only the machine-wide entry under
            // HKLM applies. Passing false means no exception is thrown when the key does not
            // exist.
            Registry.CurrentUser.DeleteSubKey(sPathCU, false);
            rKey = Registry.LocalMachine.CreateSubKey(sPathLM);
            rKey.SetValue("CommandLineSafe", 0);
            rKey.SetValue("Description", "Mirilix PDF Office Add-In");
            rKey.SetValue("FriendlyName", "MirilixOfficeAddIn");
            // In Office, a LoadBehavior of 3 loads the add-in when the application starts and
            // marks it as connected.
            rKey.SetValue("LoadBehavior", 3);
            rKey.Close();

            string sRegKeyOfficePPT = RegKeyOffice(OfficePlugin.REG_KEY_OFFICE_PPT);
            sPathLM = pAppAddinPathLM + @"\PowerPoint\Addins\" + sRegKeyOfficePPT;
            sPathCU = pAppAddinPathCU + @"\PowerPoint\Addins\" + sRegKeyOfficePPT;

            AdminManager.log.Log("LMPath: " + sPathLM);
            AdminManager.log.Log("CUPath: " + sPathCU);
            AdminManager.log.Log("");

            Registry.CurrentUser.DeleteSubKey(sPathCU, false);
            rKey = Registry.LocalMachine.CreateSubKey(sPathLM);
            rKey.SetValue("CommandLineSafe", 0);
            rKey.SetValue("Description", "Mirilix PDF Office Add-In");
            rKey.SetValue("FriendlyName", "MirilixOfficeAddIn");
            rKey.SetValue("LoadBehavior", 3);
            rKey.Close();

            string sRegKeyOfficeWord = RegKeyOffice(OfficePlugin.REG_KEY_OFFICE_WORD);
            sPathLM = pAppAddinPathLM + @"\Word\Addins\" + sRegKeyOfficeWord;
            sPathCU = pAppAddinPathCU + @"\Word\Addins\" + sRegKeyOfficeWord;

            AdminManager.log.Log("LMPath: " + sPathLM);
            AdminManager.log.Log("CUPath: " + sPathCU);
            AdminManager.log.Log("");

            Registry.CurrentUser.DeleteSubKey(sPathCU, false);
            rKey = Registry.LocalMachine.CreateSubKey(sPathLM);
            rKey.SetValue("CommandLineSafe", 0);
            rKey.SetValue("Description", "Mirilix PDF Office Add-In");
            rKey.SetValue("FriendlyName", "MirilixOfficeAddIn");
            rKey.SetValue("LoadBehavior", 3);
            rKey.Close();

            // Remove the keys of the older add-in versions and the
            // uninstallation keys.

            sPathLM = pAppAddinPathLM + @"\Excel\Addins\" + OfficePlugin.REG_KEY_OFFICE_OLD;
            sPathCU = pAppAddinPathCU + @"\Excel\Addins\" + OfficePlugin.REG_KEY_OFFICE_OLD;
            Registry.CurrentUser.DeleteSubKey(sPathCU, false);
            Registry.LocalMachine.DeleteSubKey(sPathLM, false);

            sPathLM = pAppAddinPathLM + @"\PowerPoint\Addins\" + OfficePlugin.REG_KEY_OFFICE_OLD;
            sPathCU = pAppAddinPathCU + @"\PowerPoint\Addins\" + OfficePlugin.REG_KEY_OFFICE_OLD;
            Registry.CurrentUser.DeleteSubKey(sPathCU, false);
            Registry.LocalMachine.DeleteSubKey(sPathLM, false);

            sPathLM = pAppAddinPathLM + @"\Word\Addins\" + OfficePlugin.REG_KEY_OFFICE_OLD;
            sPathCU = pAppAddinPathCU + @"\Word\Addins\" + OfficePlugin.REG_KEY_OFFICE_OLD;
            Registry.CurrentUser.DeleteSubKey(sPathCU, false);
            Registry.LocalMachine.DeleteSubKey(sPathLM, false);


            sPathLM = pAppAddinPathLM + @"\Excel\Addins\" + OfficePlugin.REG_KEY_OFFICE_UNINST;
            sPathCU = pAppAddinPathCU + @"\Excel\Addins\" + OfficePlugin.REG_KEY_OFFICE_UNINST;
            Registry.CurrentUser.DeleteSubKey(sPathCU, false);
            Registry.LocalMachine.DeleteSubKey(sPathLM, false);

            sPathLM = pAppAddinPathLM + @"\PowerPoint\Addins\" + OfficePlugin.REG_KEY_OFFICE_UNINST;
            sPathCU = pAppAddinPathCU + @"\PowerPoint\Addins\" + OfficePlugin.REG_KEY_OFFICE_UNINST;
            Registry.CurrentUser.DeleteSubKey(sPathCU, false);
            Registry.LocalMachine.DeleteSubKey(sPathLM, false);

            sPathLM = pAppAddinPathLM + @"\Word\Addins\" + OfficePlugin.REG_KEY_OFFICE_UNINST;
            sPathCU = pAppAddinPathCU + @"\Word\Addins\" + OfficePlugin.REG_KEY_OFFICE_UNINST;
            Registry.CurrentUser.DeleteSubKey(sPathCU, false);
            Registry.LocalMachine.DeleteSubKey(sPathLM, false);
        }

        /// <summary>
        /// Deletes the menus for this plugin.
        /// </summary>
        /// <returns>true if successful; otherwise false.</returns>
        public override bool DeleteMenus()
        {
            if (!m_bCanProcess)
            {
                return false;
            }

            bool bReturn = true;

            try
            {
                AdminManager.log.Begin("OfficePlugin.DeleteMenus");

                RegistryKey rKey;

                rKey = Registry.LocalMachine.CreateSubKey(
                    m_sPushbuttonPDFKey);
                if (rKey != null)
                {
                    // If the stored flag was already "0", the plugin was not selected, and the
                    // method returns false. The registry keys are still cleaned up below. Note
                    // that "0" is written back in either case.
                    string sSelected = Convert.ToString(rKey.GetValue(KEY_MIRILIX_OFFICE));
                    if (sSelected == "0")
                        bReturn = false;
                    
                    rKey.SetValue(KEY_MIRILIX_OFFICE, "0");
                    rKey.Close();
                }

                // Clean up the registry await 32 and 64 bit and AutoCAD
                if (Version >= 14.0)
                {
                    if (IntPtr.Size == 8)
                    {
                        // This mirrors AddMenus, so the same key sets that were written are
                        // removed.
                        DeletePluginKeys(m_sRegKeyPathLM, m_sRegKeyPathCU);

                        DeletePluginKeys(Plugin.OfficePlugin.REG_MICROSOFT_OFFICE_WOW32, 
                            Plugin.OfficePlugin.REG_MICROSOFT_OFFICE_WOW32);
                    }
                    else
                    {
                        DeletePluginKeys(m_sRegKeyPathLM, m_sRegKeyPathCU);
                    }
                }
                else
                {
                    if (IntPtr.Size == 8)
                    {
                        DeletePluginKeys(Plugin.OfficePlugin.REG_MICROSOFT_OFFICE_WOW32, 
                            Plugin.OfficePlugin.REG_MICROSOFT_OFFICE_WOW32);
                    }
                    else
                    {
                        DeletePluginKeys(m_sRegKeyPathLM, m_sRegKeyPathCU);
                    }
                }
                m_bCanProcess = false;
            }
            catch (System.Exception e)
            {
                AdminManager.log.Err(null, null, e);
                // On an exception the method returns false, even when the flag was updated before
                // the exception occurred.
                return false;
            }
            finally
            {
                AdminManager.log.End(null);
            }

            return bReturn;
        }

        /// <summary>
        /// Sets the rights to the specified registry key so that it can be deleted.
        /// </summary>
        /// <param name="pKey">the registry key to use.</param>
        private void SetRegKeyDeletionRights(RegistryKey pKey)
        {
            try
            {
                // Need to set rights to delete the key.
                var kSecurity = new System.Security.AccessControl.RegistrySecurity();
                // The identity is the well-known BUILTIN\Users group. It is passed no domain SID
                // because this is a built-in account.
                var kIdentity = new System.Security.Principal.SecurityIdentifier(
                    System.Security.Principal.WellKnownSidType.BuiltinUsersSid, null);
                kSecurity.AddAccessRule(new System.Security.AccessControl.RegistryAccessRule(
                    kIdentity, System.Security.AccessControl.RegistryRights.Delete,
                    System.Security.AccessControl.AccessControlType.Allow));
                // This writes a security object that holds only this one allow rule.
                pKey.SetAccessControl(kSecurity);
            }
            catch (System.Exception e)
            {
                AdminManager.log.Err("OfficePlugin.SetRegKeyDeletionRights",
                    "Exception", e);
            }
        }

        /// <summary>
        /// Deletes the Plugin Keys
        /// </summary>
        /// <param name="pAppAddinPathLM">The p application addin path lm.</param>
        /// <param name="pAppAddinPathCU">The p application addin path cu.</param>
        protected virtual void DeletePluginKeys(string pAppAddinPathLM, 
            string pAppAddinPathCU)
        {
            /* 
            Folders examined.
            
            SOFTWARE\Microsoft\Office\Excel\Addins\SyneZa.Addin
            SOFTWARE\Microsoft\Office\PowerPoint\Addins\BelnoTia.Addin
            SOFTWARE\Microsoft\Office\Word\Addins\MireVia.Addin
             
            SOFTWARE\Microsoft\Office\Excel\Addins\Mirilix.Office.Uninstall
            SOFTWARE\Microsoft\Office\PowerPoint\Addins\Mirilix.Office.Uninstall
            SOFTWARE\Microsoft\Office\Word\Addins\Mirilix.Office.Uninstall         */

            string sPathLM = string.Empty;
            string sPathCU = string.Empty;

            string sRegKeyOfficeExcel = RegKeyOffice(OfficePlugin.REG_KEY_OFFICE_EXCEL);

            sPathLM = pAppAddinPathLM + @"\Excel\Addins\" + sRegKeyOfficeExcel;
            sPathCU = pAppAddinPathCU + @"\Excel\Addins\" + sRegKeyOfficeExcel;
            Registry.CurrentUser.DeleteSubKey(sPathCU, false);
            Registry.LocalMachine.DeleteSubKey(sPathLM, false);

            string sRegKeyOfficePPT = RegKeyOffice(OfficePlugin.REG_KEY_OFFICE_PPT);
            sPathLM = pAppAddinPathLM + @"\PowerPoint\Addins\" + sRegKeyOfficePPT;
            sPathCU = pAppAddinPathCU + @"\PowerPoint\Addins\" + sRegKeyOfficePPT;
            Registry.CurrentUser.DeleteSubKey(sPathCU, false);
            Registry.LocalMachine.DeleteSubKey(sPathLM, false);


            string sRegKeyOfficeWord = RegKeyOffice(OfficePlugin.REG_KEY_OFFICE_WORD);
            sPathLM = pAppAddinPathLM + @"\Word\Addins\" + sRegKeyOfficeWord;
            sPathCU = pAppAddinPathCU + @"\Word\Addins\" + sRegKeyOfficeWord;
            Registry.CurrentUser.DeleteSubKey(sPathCU, false);
            Registry.LocalMachine.DeleteSubKey(sPathLM, false);

            /*
            Folders examined.

            SOFTWARE\Microsoft\Office\15.0\ClickToRun\REGISTRY\MACHINE\Software\Microsoft\Office\Excel\AddIns\SyneZa.Addin
            SOFTWARE\Microsoft\Office\15.0\ClickToRun\REGISTRY\MACHINE\Software\Microsoft\Office\PowerPoint\AddIns\BelnoTia.Addin
            SOFTWARE\Microsoft\Office\15.0\ClickToRun\REGISTRY\MACHINE\Software\Microsoft\Office\Word\AddIns\MireVia.Addin

            SOFTWARE\Microsoft\Office\15.0\ClickToRun\REGISTRY\MACHINE\Software\Wow6432Node\Microsoft\Office\Excel\AddIns\SyneZa.Addin
            SOFTWARE\Microsoft\Office\15.0\ClickToRun\REGISTRY\MACHINE\Software\Wow6432Node\Microsoft\Office\PowerPoint\AddIns\BelnoTia.Addin
            SOFTWARE\Microsoft\Office\15.0\ClickToRun\REGISTRY\MACHINE\Software\Wow6432Node\Microsoft\Office\Word\AddIns\MireVia.Addin   */

            if (!pAppAddinPathLM.Contains("Wow6432Node"))
            {
                string sKeys = @"\15.0\ClickToRun\REGISTRY\MACHINE\Software\Microsoft\Office";
                sPathLM = pAppAddinPathLM + sKeys + @"\Excel\AddIns\" + sRegKeyOfficeExcel;
                sPathCU = pAppAddinPathCU + sKeys + @"\Excel\AddIns\" + sRegKeyOfficeExcel;
                Registry.CurrentUser.DeleteSubKey(sPathCU, false);
                Registry.LocalMachine.DeleteSubKey(sPathLM, false);

                sPathLM = pAppAddinPathLM + sKeys + @"\PowerPoint\AddIns\" + sRegKeyOfficePPT;
                sPathCU = pAppAddinPathCU + sKeys + @"\PowerPoint\AddIns\" + sRegKeyOfficePPT;
                Registry.CurrentUser.DeleteSubKey(sPathCU, false);
                Registry.LocalMachine.DeleteSubKey(sPathLM, false);

                sPathLM = pAppAddinPathLM + sKeys + @"\Word\AddIns\" + sRegKeyOfficeWord;
                sPathCU = pAppAddinPathCU + sKeys + @"\Word\AddIns\" + sRegKeyOfficeWord;
                Registry.CurrentUser.DeleteSubKey(sPathCU, false);
                Registry.LocalMachine.DeleteSubKey(sPathLM, false);

                // Running 64-bit
                if (Environment.Is64BitOperatingSystem)
                {
                    sKeys = @"\15.0\ClickToRun\REGISTRY\MACHINE\Software\Wow6432Node\Microsoft\Office";
                    sPathLM = pAppAddinPathLM + sKeys + @"\Excel\AddIns\" + sRegKeyOfficeExcel;
                    sPathCU = pAppAddinPathCU + sKeys + @"\Excel\AddIns\" + sRegKeyOfficeExcel;
                    Registry.CurrentUser.DeleteSubKey(sPathCU, false);
                    Registry.LocalMachine.DeleteSubKey(sPathLM, false);

                    sPathLM = pAppAddinPathLM + sKeys + @"\PowerPoint\AddIns\" + sRegKeyOfficePPT;
                    sPathCU = pAppAddinPathCU + sKeys + @"\PowerPoint\AddIns\" + sRegKeyOfficePPT;
                    Registry.CurrentUser.DeleteSubKey(sPathCU, false);
                    Registry.LocalMachine.DeleteSubKey(sPathLM, false);

                    sPathLM = pAppAddinPathLM + sKeys + @"\Word\AddIns\" + sRegKeyOfficeWord;
                    sPathCU = pAppAddinPathCU + sKeys + @"\Word\AddIns\" + sRegKeyOfficeWord;
                    Registry.CurrentUser.DeleteSubKey(sPathCU, false);
                    Registry.LocalMachine.DeleteSubKey(sPathLM, false);
                }
            }

            // After the add-in keys are removed, an uninstall key is written in their place for
            // Word, Excel and PowerPoint. AddPluginKeyToOffice deletes these again, so an
            // uninstall key and the add-in key are never both left by the last call made. This
            // step is skipped while side-by-side menus are being removed.
            if (!m_bIsRemovingSideBySidePluginMenus)
            {
                sPathLM = pAppAddinPathLM + @"\Word\Addins\" + OfficePlugin.REG_KEY_OFFICE_UNINST;
                sPathCU = pAppAddinPathCU + @"\Word\Addins\" + OfficePlugin.REG_KEY_OFFICE_UNINST;
                Registry.CurrentUser.DeleteSubKey(sPathCU, false);
                RegistryKey rKey = Registry.LocalMachine.CreateSubKey(sPathLM);
                rKey.SetValue("CommandLineSafe", 0);
                rKey.SetValue("Description", "Mirilix PDF Office Add-In");
                rKey.SetValue("FriendlyName", "MirilixOfficeAddIn");
                rKey.SetValue("LoadBehavior", 3);
                // This grants BUILTIN\Users the Delete right on the new key, so the key can later
                // be removed by a process that is not running with administrator rights. A failure
                // is only logged, and the key is still closed below.
                SetRegKeyDeletionRights(rKey);
                rKey.Close();

                sPathLM = pAppAddinPathLM + @"\Excel\Addins\" + OfficePlugin.REG_KEY_OFFICE_UNINST;
                sPathCU = pAppAddinPathCU + @"\Excel\Addins\" + OfficePlugin.REG_KEY_OFFICE_UNINST;
                Registry.CurrentUser.DeleteSubKey(sPathCU, false);
                rKey = Registry.LocalMachine.CreateSubKey(sPathLM);
                rKey.SetValue("CommandLineSafe", 0);
                rKey.SetValue("Description", "Mirilix PDF Office Add-In");
                rKey.SetValue("FriendlyName", "MirilixOfficeAddIn");
                rKey.SetValue("LoadBehavior", 3);
                SetRegKeyDeletionRights(rKey);
                rKey.Close();

                sPathLM = pAppAddinPathLM + @"\PowerPoint\Addins\" + OfficePlugin.REG_KEY_OFFICE_UNINST;
                sPathCU = pAppAddinPathCU + @"\PowerPoint\Addins\" + OfficePlugin.REG_KEY_OFFICE_UNINST;
                Registry.CurrentUser.DeleteSubKey(sPathCU, false);
                rKey = Registry.LocalMachine.CreateSubKey(sPathLM);
                rKey.SetValue("CommandLineSafe", 0);
                rKey.SetValue("Description", "Mirilix PDF Office Add-In");
                rKey.SetValue("FriendlyName", "MirilixOfficeAddIn");
                rKey.SetValue("LoadBehavior", 3);
                SetRegKeyDeletionRights(rKey);
                rKey.Close();
            }
        }

        /// <summary>
        /// Office will add a folder under HKLM\Software\Microsoft\Office\ 
        /// 11.0 , 12.0, 14.0, 16.0, etc. with the following construct:
        /// ClickToRun\REGISTRY\MACHINE\Software\BBSI. This extra folder
        /// structure is deleted for every Office version found.
        /// </summary>
        internal static void ClearBBSISandbox()
        {
            try
            {
                RegistryKey rkMicrosoftOfficeKey = Registry.LocalMachine.OpenSubKey(
                    @"SOFTWARE\Microsoft\Office");

                if (rkMicrosoftOfficeKey != null)
                {
                    string[] strArrayOfMicrosoftOfficeKeyNames = 
                        rkMicrosoftOfficeKey.GetSubKeyNames();

                    foreach (string key in strArrayOfMicrosoftOfficeKeyNames)
                    {
                        // Each Office version key is handled in its own try block, so one
                        // unreadable or locked key does not stop the others.
                        try
                        {
                            // The key is opened writable because a sub-tree is deleted under it.
                            RegistryKey bbSISandBoxKey = rkMicrosoftOfficeKey.OpenSubKey(@"" 
                                + key + @"\ClickToRun\REGISTRY\MACHINE\Software", true);
                            
                            if (bbSISandBoxKey != null)
                            {
                                // Passing false means a missing "BBSI" key raises no exception.
                                bbSISandBoxKey.DeleteSubKeyTree("BBSI", false);
                                bbSISandBoxKey.Close();
                            }
                        }
                        catch (System.Exception e)
                        {
                            AdminManager.log.Err("OfficePlugin.ClearBBSISandbox",
                                "Exception", e);
                        }
                    }
                    rkMicrosoftOfficeKey.Close();
                }
            }
            catch (System.Exception e)
            {
                AdminManager.log.Err("OfficePlugin.ClearBBSISandbox",
                    "Exception", e);
            }
        }

        /// <summary>
        /// Disables the previous version.
        /// </summary>
        public override void DisablePreviousVersion()
        {
            // Clearing the year makes RegKeyOffice return the base key names, such as
            // "MireVia.Addin", so the delete below targets the unversioned keys rather than
            // those of this version.
            string sYear = m_sYear;
            m_sYear = string.Empty;
            // Init is run again so the selection and product fields are read afresh. It also
            // resets m_sProductName and m_sDescription without the year that the constructor
            // appended.
            Init();
            if (m_bIsInitialized)
            {
                // DeleteMenus returns at once while m_bCanProcess is false, so the flag is forced
                // true for this one call and then put back. The current version's own AddMenus or
                // DeleteMenus can still run afterwards.
                bool bCanProcess = m_bCanProcess;
                m_bCanProcess = true;
                DeleteMenus();
                m_bCanProcess = bCanProcess;
            }
            m_sYear = sYear;
        }

        #region Constants
        
        /// <summary>
        /// The path includes the product year of the brand, so each product year has its own
        /// plugins key.
        /// </summary>
        private static readonly string REG_MIRILIX_PLUGINS_PATH = 
            @"Software\Mirilix Software\" + 
            UtilitiesFactory.Worker.GetBrand().ProductYear +
            @"\Plugins";
        private static readonly string REG_KEY_INSTALL_FOLDER = 
            @"Software\Mirilix Software\" + 
            UtilitiesFactory.Worker.GetBrand().ProductYear;

        /// <summary>
        /// Registry key for the MS Office plugin in the registry.
        /// </summary>
        private const string REG_KEY_OFFICE_OLD = "MirilixOfficeAddIn.Connect";

        /// <summary>
        /// 8.0 and 9.0 file name on disk.
        /// </summary>
        private const string OLD_FILE_NAME = "MirilixOfficeAddin.dll";

        /// <summary>
        /// Bitmap 1 to be deleted.
        /// </summary>
        private const string OLD_BMP_1 = "mirilix1.bmp";

        /// <summary>
        /// Bitmap 2 to be deleted.
        /// </summary>
        private const string OLD_BMP_2 = "mirilix2.bmp";

        /// <summary>
        /// Registry folder name for the MS Office Word key in the registry.
        /// </summary>
        private const string REG_KEY_OFFICE_WORD = "MireVia.Addin";

        /// <summary>
        /// Registry folder name for the MS Office Excel key in the registry.
        /// </summary>
        private const string REG_KEY_OFFICE_EXCEL = "SyneZa.Addin";

        /// <summary>
        /// Registry folder name for the MS Office PPT key in the registry.
        /// </summary>
        private const string REG_KEY_OFFICE_PPT = "BelnoTia.Addin";

        /// <summary>
        /// Registry folder name for adding the Office Plugin Uninstallation
        /// keys in the registry for the MS Office Excel, PPT, and Word keys in 
        /// the registry.
        /// </summary>
        private const string REG_KEY_OFFICE_UNINST = "Mirilix.Office.Uninstall";

        /// <summary>
        /// Registry folder name for the office registry entries for the Windows 
        /// applications.
        /// </summary>
        private const string KEY_MIRILIX_OFFICE = "INSTALL";

        /// <summary>
        /// The registry key within the Mirilix Plugin Path for the install
        /// folder.
        /// </summary>
        private const string KEY_MIRILIX_PBPLUS_PATH = "InstallFolder";
        private const string REG_MICROSOFT_OFFICE_9 = 
            @"Software\Microsoft\Office\9.0\Common\InstallRoot";
        private const string REG_MICROSOFT_OFFICE_9_WOW32 = 
            @"Software\Wow6432Node\Microsoft\Office\9.0\Common\InstallRoot";
        private const string REG_MICROSOFT_OFFICE_10 = 
            @"Software\Microsoft\Office\10.0\Common\InstallRoot";
        private const string REG_MICROSOFT_OFFICE_10_WOW32 = 
            @"Software\Wow6432Node\Microsoft\Office\10.0\Common\InstallRoot";
        private const string REG_MICROSOFT_OFFICE_11 = 
            @"Software\Microsoft\Office\11.0\Common\InstallRoot";
        private const string REG_MICROSOFT_OFFICE_11_WOW32 = 
            @"Software\Wow6432Node\Microsoft\Office\11.0\Common\InstallRoot";
        /// <summary>
        /// This is the root that AddMenus and DeleteMenus pass for the 32-bit key set. The same
        /// value serves as the HKLM path and as the HKCU path.
        /// </summary>
        private const string REG_MICROSOFT_OFFICE_WOW32 = 
            @"Software\Wow6432Node\Microsoft\Office";

        /// <summary>
        /// The key value to access the Microsoft Office installation path.
        /// </summary>
        private const string KEY_MICROSOFT_OFFICE_PATH = "Path";

        /// <summary>
        /// Process: The Windows Word application.
        /// </summary>
        private const string PROCESS_WORD = "winword";

        /// <summary>
        /// Process: The Windows Excel application.
        /// </summary>
        private const string PROCESS_EXCEL = "excel";

        /// <summary>
        /// Process: The Windows PowerPoint application.
        /// </summary>
        private const string PROCESS_POWERPOINT = "powerpnt";

        #endregion
    }
}
