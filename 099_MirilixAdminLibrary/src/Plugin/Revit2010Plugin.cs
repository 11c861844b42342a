/*
 * Registers and unregisters an add-in DLL as an external application in a Revit ini file for the
 * 2010 release. The constructor stores the ini path and calls Init, which builds the DLL path from
 * an install folder read under HKEY_LOCAL_MACHINE and records whether the ini file already lists
 * that DLL. AddMenus and DeleteMenus then reopen the ini file on each call to add or remove the
 * entry. Each method logs a Begin/End pair and catches and logs exceptions instead of letting them
 * escape.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using Mirilix.Admin.Library.Plugin.RevitIniIO;


namespace Mirilix.Admin.Library.Plugin
{
    public class Revit2010Plugin : RevitPlugin 
    {
        /// <summary>
        /// Path given to the constructor; every method opens the file anew, so each call sees its
        /// current contents.
        /// </summary>
        private String _mRevitIniFile = null;
        /// <summary>
        /// Full DLL path built by Init; it stays null when the registry key is missing, and
        /// AddMenus passes it on unchanged.
        /// </summary>
        private String _mFilePath = null;

        /// <summary>
        /// Constructor for Revit2010 Plugin control
        /// Obtain the revit ini file to use for checking existing entries
        /// </summary>
        /// <param name="pIniFileName">String path to the revit ini file</param>
        public Revit2010Plugin(String pIniFileName)
        {
            // The product name is derived from the ini file path rather than fixed like the
            // description.
            m_sProductName = RevitIniFileIO.GetRevitPackageName(pIniFileName);
            _mRevitIniFile = pIniFileName;   
            m_sDescription = "Revit 2010";

            // Init reads _mRevitIniFile, so it has to run after that field is assigned above.
            Init();
        }  

        public override bool Init()
        {
            try
            {
                Admin.Library.AdminManager.log.Begin("Revit2010Plugin.Init");

                m_sAppFolder = string.Empty;
                this.m_bInitSelected = false;

                RegistryKey keyInstalledApps =
                    Registry.LocalMachine.OpenSubKey("SOFTWARE\\Mirilix Software");   
                if (keyInstalledApps != null)
                {
                    // The relative path is appended with no separator, so the folder value needs a
                    // trailing backslash: "C:\Apps\" yields "C:\Apps\" followed by the relative
                    // path, while "C:\Apps" runs the folder and the first segment together. A
                    // missing value concatenates as empty, leaving only the relative path; a
                    // non-string value makes the cast throw into the catch below.
                    _mFilePath = (string)keyInstalledApps.GetValue("InstallFolder");
                    keyInstalledApps.Close();  

                    //Add the path to our dll
                    _mFilePath = _mFilePath + "Pushbutton PDF\\Revit\\Revit2010\\WelvoDorAddin.dll";
                }

                RevitIniFileIO riFile = new RevitIniFileIO(_mRevitIniFile);
                // Both selection flags start equal to whether the entry is already registered with
                // this exact DLL path.
                m_bInitSelected = riFile.ExternalApplicationExists(REVIT_ADDIN, _mFilePath);
                m_bNewSelected = m_bInitSelected;

                // Set only when every step above ran without throwing.
                m_bIsInitialized = true;
            }
            catch (Exception e)
            {
                Admin.Library.AdminManager.log.Err(null, null, e);
            }
            finally
            {
                Admin.Library.AdminManager.log.End(m_bIsInitialized.ToString());
            }
            return m_bIsInitialized;
        }

        /// <summary>
        /// Add to the Revit ini file
        /// </summary>
        /// <returns>Boolean for success/failure</returns>
        public override bool AddMenus()
        {
            bool bResult = false;
            try
            {
                Admin.Library.AdminManager.log.Begin("Revit2010Plugin.AddMenus");

                RevitIniFileIO riFile = new RevitIniFileIO(_mRevitIniFile);
                // Uses the DLL path Init computed; the result is whatever the ini writer reports.
                bResult = riFile.RegisterExternalApplication(REVIT_ADDIN, _mFilePath);  
            }
            catch (Exception e)
            {
                Admin.Library.AdminManager.log.Err(null, null, e);
                // The finally block still logs End before this false is returned.
                return false;
            }
            finally
            {
                Admin.Library.AdminManager.log.End(null);
            }
            return bResult;
        }

        /// <summary>
        /// Remove from the Revit ini file
        /// </summary>
        /// <returns>Boolean for success/failure</returns>
        public override bool DeleteMenus()
        {
            bool bResult = false;
            try
            {
                Admin.Library.AdminManager.log.Begin("Revit2010Plugin.DeleteMenus");

                RevitIniFileIO riFile = new RevitIniFileIO(_mRevitIniFile);
                // Removal is keyed by the add-in name alone; the DLL path is not passed.
                bResult = riFile.UnregisterExternalApplication(REVIT_ADDIN); 
            }
            catch (Exception e)
            {
                Admin.Library.AdminManager.log.Err(null, null, e);
                return false;
            }
            finally
            {
                Admin.Library.AdminManager.log.End(null);
            }
            return bResult;
        }

    }
}
