/*
 * Registers and unregisters an add-in DLL in a Revit 2012 XML addins file. The constructor stores
 * the addins file path and calls Init, which reads an install folder from HKEY_LOCAL_MACHINE,
 * appends the 2012 DLL's relative path and loads the file to see whether the add-in is already
 * listed. AddMenus registers the add-in and then reloads the selection flags from the file, while
 * DeleteMenus unregisters it and removes the whole addins file. Each method logs Begin/End and
 * reports exceptions as a logged error rather than throwing.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Mirilix.Admin.Library.Plugin.RevitIniIO;
using Mirilix.Admin.Library.Plugin.RevitAddinsIO;
using Microsoft.Win32;

namespace Mirilix.Admin.Library.Plugin
{
    public class Revit2012Plugin : RevitPlugin 
    {
        /// <summary>
        /// Addins XML file path; each method loads it again, so calls work on the file's current
        /// state.
        /// </summary>
        private string _mAddinsFileName = "";
        /// <summary>
        /// DLL path built by Init and used by Init and AddMenus; null when the registry key is
        /// missing.
        /// </summary>
        private String _mFilePath = null;
        /// <summary>
        /// Constructor for Revit2012 Plugin control
        /// Obtain the revit addins file to use for checking existing entries
        /// </summary>
        /// <param name="pAddinsFileName">String path to the revit addins file</param>
        public Revit2012Plugin(string pAddinsFileName)
        {
            // Unlike the ini-based plugins, the product name is fixed here instead of read from
            // the file.
            m_sProductName = "Revit 2012";
            _mAddinsFileName = pAddinsFileName;
            m_sDescription = "Revit 2012";

            // Init loads _mAddinsFileName, so the assignment above must come first.
            Init();
        }

        public override bool Init()
        {
            try
            {
                Admin.Library.AdminManager.log.Begin("Revit2012Plugin.Init");

                m_sAppFolder = string.Empty;
                this.m_bInitSelected = false;

                RegistryKey keyInstalledApps =
                    Registry.LocalMachine.OpenSubKey("SOFTWARE\\Mirilix Software");  
                if (keyInstalledApps != null)
                {
                    // The relative path is appended directly, so the folder needs a trailing
                    // backslash: "C:\Apps\" gives a valid path, "C:\Apps" fuses the folder with
                    // the next segment. A null value concatenates as empty; a non-string value
                    // throws and is caught below.
                    _mFilePath = (string)keyInstalledApps.GetValue("InstallFolder");
                    keyInstalledApps.Close();   
                    
                    //Add the path to our dll
                    _mFilePath = _mFilePath + "Pushbutton PDF\\Revit\\Revit2012\\WelvoDorAddin2012.dll";
                }

                RevitAddinsFileIO raFile = RevitAddinsFileIO.LoadFromXMLFile(_mAddinsFileName);
                // Both flags start equal to whether an add-in with this name and DLL path is
                // already in the file.
                m_bInitSelected = raFile.AddinExists(REVIT_ADDIN, _mFilePath);
                m_bNewSelected = m_bInitSelected;

                // Set only when loading and checking finished without throwing.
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
        /// Add to the Revit addins file
        /// </summary>
        /// <returns>Boolean for success/failure</returns>
        public override bool AddMenus()
        {
            bool bResult;
            try
            {
                Admin.Library.AdminManager.log.Begin("Revit2012Plugin.AddMenus");

                Admin.Library.AdminManager.log.Log(null, "Opening Revit addin file : " + _mAddinsFileName);
                RevitAddinsFileIO raFile = RevitAddinsFileIO.LoadFromXMLFile(_mAddinsFileName);
                // The return value comes from RegisterAddin, not from the recheck below.
                bResult = raFile.RegisterAddin(REVIT_ADDIN, _mFilePath);

                // The flags are refreshed from the same loaded object, so after success they
                // reflect that the add-in now exists.
                m_bInitSelected = raFile.AddinExists(REVIT_ADDIN, _mFilePath);
                m_bNewSelected = m_bInitSelected;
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

        /// <summary>
        /// Delete Revit addins file
        /// </summary>
        /// <returns>Boolean for success/failure</returns>
        public override bool DeleteMenus()
        {
            bool bResult;
            try
            {
                Admin.Library.AdminManager.log.Begin("Revit2012Plugin.DeleteMenus");

                Admin.Library.AdminManager.log.Log(null, "Opening Revit addin file : " + _mAddinsFileName);
                RevitAddinsFileIO raFile = RevitAddinsFileIO.LoadFromXMLFile(_mAddinsFileName);
                // Its result is ignored; success depends only on no exception being thrown.
                raFile.UnregisterAddin(REVIT_ADDIN);

                //Delete the file since it will have no other mirilix created entries remaining
                try
                {
                    // Deletion failures are swallowed, so a file that cannot be removed still
                    // leaves bResult true.
                    if (File.Exists(_mAddinsFileName))
                        File.Delete(_mAddinsFileName);
                }
                catch
                { }

                // Reached whenever loading and unregistering did not throw, whatever happened to
                // the file deletion.
                bResult=true;
            }
            catch (Exception e)
            {
                Admin.Library.AdminManager.log.Err(null, null, e);
                // The finally block logs End before this false return.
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
