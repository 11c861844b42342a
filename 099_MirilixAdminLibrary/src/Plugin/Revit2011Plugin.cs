/*
 * Registers and unregisters an add-in DLL as an external application in a Revit ini file for the
 * 2011 release. The constructor records the ini path and calls Init, which reads an install folder
 * from HKEY_LOCAL_MACHINE, appends the 2011 DLL's relative path and checks whether the ini file
 * already holds that entry. AddMenus writes the entry and DeleteMenus removes it, each through a
 * fresh ini reader. All three methods wrap their work in Begin/End log calls and catch and log
 * exceptions rather than throwing.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using Mirilix.Admin.Library.Plugin.RevitIniIO;

namespace Mirilix.Admin.Library.Plugin
{
    public class Revit2011Plugin : RevitPlugin 
    {
        /// <summary>
        /// Ini file path from the constructor, reopened by each method so changes made elsewhere
        /// are seen.
        /// </summary>
        private String _mRevitIniFile = null;
        /// <summary>
        /// DLL path assembled in Init and reused by AddMenus; null if the registry key does not
        /// exist.
        /// </summary>
        private String _mFilePath = null;

        /// <summary>
        /// Constructor for Revit2011 Plugin control
        /// Obtain the revit ini file to use for checking existing entries
        /// </summary>
        /// <param name="pIniFileName">String path to the revit ini file</param>
        public Revit2011Plugin(String pIniFileName)
        {
            // Product name is looked up from the ini file path, not hard-coded.
            m_sProductName = RevitIniFileIO.GetRevitPackageName(pIniFileName);
            _mRevitIniFile = pIniFileName;   
            m_sDescription = "Revit 2011";

            // Must follow the field assignments, because Init reads the ini path.
            Init();
        }      

        public override bool Init()
        {
            try
            {
                Admin.Library.AdminManager.log.Begin("Revit2011Plugin.Init");

                m_sAppFolder = string.Empty;
                this.m_bInitSelected = false;

                RegistryKey keyInstalledApps =
                    Registry.LocalMachine.OpenSubKey("SOFTWARE\\Mirilix Software");   
                if (keyInstalledApps != null)
                {
                    // The folder value must end in a backslash, since the relative path is glued
                    // on directly; "D:\Tools\" gives a proper path, "D:\Tools" merges folder and
                    // subfolder names. A null value concatenates as empty, and a non-string value
                    // throws into the catch.
                    _mFilePath = (string)keyInstalledApps.GetValue("InstallFolder");
                    keyInstalledApps.Close();   

                    //Add the path to our dll
                    _mFilePath = _mFilePath + "Pushbutton PDF\\Revit\\Revit2011\\WelvoDorAddin2011.dll";
                }

                RevitIniFileIO riFile = new RevitIniFileIO(_mRevitIniFile);
                // True only when the entry exists with this DLL path; the new-selection flag is
                // then copied from it.
                m_bInitSelected = riFile.ExternalApplicationExists(REVIT_ADDIN, _mFilePath);
                    
                m_bNewSelected = m_bInitSelected;

                // Only reached if nothing above threw, so the returned flag reports a complete
                // run.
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
                Admin.Library.AdminManager.log.Begin("Revit2011Plugin.AddMenus");

                RevitIniFileIO riFile = new RevitIniFileIO(_mRevitIniFile);
                // Relies on _mFilePath from Init; returns the ini writer's own success value.
                bResult = riFile.RegisterExternalApplication(REVIT_ADDIN, _mFilePath);  
            }
            catch (Exception e)
            {
                Admin.Library.AdminManager.log.Err(null, null, e);      
                // Exceptions give false, with End still logged by the finally block.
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
                Admin.Library.AdminManager.log.Begin("Revit2011Plugin.DeleteMenus");

                RevitIniFileIO riFile = new RevitIniFileIO(_mRevitIniFile);
                // Only the add-in name identifies the entry to remove.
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
