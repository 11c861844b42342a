/*
 * Adds or removes this version's Revit add-in entry in an XML addins file that points at a DLL
 * under the product install folder. The constructor sets the product fields, makes the addins file
 * name year-specific and calls Init. Init resolves the DLL path through RegKeyRevitPath and marks
 * the plugin selected if the entry is already present. AddMenus registers and then re-checks the
 * entry, while DeleteMenus unregisters it and removes the file. Neither clears m_bCanProcess, so
 * both can run again.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Mirilix.Windows.Utility.WinForms;
using Mirilix.Admin.Library.Plugin.RevitAddinsIO;

namespace Mirilix.Admin.Library.Plugin
{
    public class Revit2014Plugin : RevitPlugin
    {
        /// <summary>
        /// Concatenated to InstallFolder with no separator added, so that registry value must end
        /// in one.
        /// </summary>
        private const string REVIT_ADDIN_DLL_PATH = "Pushbutton PDF\\Revit\\Revit2014\\WelvoDorAddin2014.dll";

        public Revit2014Plugin(string pAddinsFileName, string pYear)
        {
            m_sProductName = "Revit 2014";
            m_sProductShortName = "Revit";
            m_sProductVersion = "2014";
            m_sYear = pYear;
            AppendYear(ref m_sProductName);
            m_sAddinsFileName = pAddinsFileName;
            if( !string.IsNullOrEmpty( pYear ) )
            {
                // Each dot gets the year in front, e.g. "PbAddin.addin" with year "2018" gives
                // "PbAddin2018.addin".
                m_sAddinsFileName = pAddinsFileName.Replace( ".", pYear + "." );
            }
            m_sDescription = m_sProductName;
            m_bCanProcessSideBySide = true;
            Init();
        }

        public override bool Init()
        {
            try
            {
                AdminManager.log.Begin("Revit2014Plugin.Init");
                m_sAppFolder = "";
                m_bInitSelected = false;

                // When no key is found, m_sDllFileName is left as it was before this call.
                RegistryKey pKey = RegKeyRevitPath();
                if (pKey != null)
                {
                    m_sDllFileName = (string)pKey.GetValue("InstallFolder");
                    pKey.Close();
                    m_sDllFileName += REVIT_ADDIN_DLL_PATH;
                }

                RevitAddinsFileIO addinsFile = RevitAddinsFileIO.LoadFromXMLFile(m_sAddinsFileName);
                // The entry must match both the add-in name and this exact DLL path to count as
                // selected.
                m_bInitSelected = addinsFile.AddinExists(REVIT_ADDIN, m_sDllFileName);
                m_bNewSelected = m_bInitSelected;
                m_bIsInitialized = true;
            }
            catch (Exception ex)
            {
                AdminManager.log.Err(null, null, ex);
            }
            finally
            {
                AdminManager.log.End(m_bIsInitialized.ToString());
            }

            return (m_bIsInitialized);
        }

        public override bool AddMenus()
        {
            if (!m_bCanProcess)
            {
                return false;
            }

            try
            {
                AdminManager.log.Begin("Revit2014Plugin.AddMenus");

                AdminManager.log.Log(null, "Opening Revit addin file : " + m_sAddinsFileName);
                RevitAddinsFileIO addinsFile = RevitAddinsFileIO.LoadFromXMLFile(m_sAddinsFileName);
                // No year is recorded here; the returned flag is RegisterAddin's result, while the
                // selection flags follow the file's actual content.
                bool bResult = addinsFile.RegisterAddin(REVIT_ADDIN, m_sDllFileName, "");
                m_bInitSelected = addinsFile.AddinExists(REVIT_ADDIN, m_sDllFileName);
                m_bNewSelected = m_bInitSelected;

                return bResult;
            }
            catch (Exception ex)
            {
                AdminManager.log.Err(null, null, ex);
                return false;
            }
            finally
            {
                AdminManager.log.End();
            }
        }

        public override bool DeleteMenus()
        {
            if (!m_bCanProcess)
            {
                return false;
            }

            try
            {
                AdminManager.log.Begin("Revit2014Plugin.DeleteMenus");

                AdminManager.log.Log(null, "Opening Revit addin file : " + m_sAddinsFileName);
                RevitAddinsFileIO addinsFile = RevitAddinsFileIO.LoadFromXMLFile(m_sAddinsFileName);
                // Deletes the whole addins file after unregistering; delete errors are swallowed,
                // so success is reported even if the file remains.
                addinsFile.UnregisterAddin(REVIT_ADDIN);
                try
                {
                    if (File.Exists(m_sAddinsFileName))
                    {
                        File.Delete(m_sAddinsFileName);
                    }
                }
                catch { }

                return true;
            }
            catch (Exception ex)
            {
                AdminManager.log.Err(null, null, ex);
                return false;
            }
            finally
            {
                AdminManager.log.End();
            }
        }
    }
}
