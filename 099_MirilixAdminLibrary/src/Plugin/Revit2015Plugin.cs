/*
 * Manages this Revit version's add-in entry in an XML addins file, like the 2013 and 2014 plugins
 * but with year-aware registration. Init reads the DLL install folder from REVIT_REG_KEY_MIRILIX,
 * under a year subkey when Is2016OrAfter holds. It counts the entry as selected only if it exists
 * and the file matches the year. AddMenus and DeleteMenus clear m_bCanProcess after success, so
 * each runs once per instance. EnableLatestRemainingVersion can retarget the addins file name to
 * another year before the base class handles that version.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Mirilix.Windows.Utility.WinForms;
using Mirilix.Admin.Library.Plugin.RevitAddinsIO;

namespace Mirilix.Admin.Library.Plugin
{
    public class Revit2015Plugin : RevitPlugin
    {
        private const string REVIT_ADDIN_DLL_PATH = "Pushbutton PDF\\Revit\\Revit2015\\WelvoDorAddin2015.dll";

        public Revit2015Plugin(string pAddinsFileName, string pYear)
        {
            m_sProductName = "Revit 2015";
            m_sProductShortName = "Revit";
            m_sProductVersion = "2015";
            m_sYear = pYear;
            AppendYear(ref m_sProductName);
            m_sAddinsFileName = pAddinsFileName;
            if( !string.IsNullOrEmpty( pYear ) )
            {
                // Puts the year before every dot, e.g. "PbAddin.addin" with year "2015" becomes
                // "PbAddin2015.addin", which is what EnableLatestRemainingVersion later searches
                // for.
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
                AdminManager.log.Begin("Revit2015Plugin.Init");
                m_sAppFolder = "";
                m_bInitSelected = false;

                string regKeyMirilix = REVIT_REG_KEY_MIRILIX;
                // From 2016 on, the product key gets a year subkey, e.g. REVIT_REG_KEY_MIRILIX +
                // "\2018".
                if (Is2016OrAfter())
                {
                    regKeyMirilix = regKeyMirilix + "\\" + m_sYear;
                }

                // A missing key leaves m_sDllFileName unchanged; when found, the relative DLL path
                // is joined with no separator added.
                RegistryKey pKey = Registry.LocalMachine.OpenSubKey(regKeyMirilix);
                if (pKey != null)
                {
                    m_sDllFileName = (string)pKey.GetValue("InstallFolder");
                    pKey.Close();
                    m_sDllFileName += REVIT_ADDIN_DLL_PATH;
                }

                RevitAddinsFileIO addinsFile = RevitAddinsFileIO.LoadFromXMLFile(m_sAddinsFileName);
                // Both checks must pass, so an entry with the right DLL but a non-matching year
                // leaves the plugin unselected.
                m_bInitSelected = addinsFile.AddinExists(REVIT_ADDIN, m_sDllFileName) && addinsFile.IsYearMatch(m_sYear);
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
                AdminManager.log.Begin("Revit2015Plugin.AddMenus");

                AdminManager.log.Log(null, "Opening Revit addin file : " + m_sAddinsFileName);
                RevitAddinsFileIO addinsFile = RevitAddinsFileIO.LoadFromXMLFile(m_sAddinsFileName);
                // Unlike the 2013 and 2014 plugins, the year is passed to RegisterAddin.
                bool bResult = addinsFile.RegisterAddin(REVIT_ADDIN, m_sDllFileName, m_sYear);
                m_bInitSelected = addinsFile.AddinExists(REVIT_ADDIN, m_sDllFileName);	// Use for the new selected flag value.
                m_bNewSelected = m_bInitSelected;
                // Cleared only on success; an exception returns false and leaves the flag set so
                // the call can be retried.
                m_bCanProcess = false;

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
                AdminManager.log.Begin("Revit2015Plugin.DeleteMenus");

                AdminManager.log.Log(null, "Opening Revit addin file : " + m_sAddinsFileName);
                RevitAddinsFileIO addinsFile = RevitAddinsFileIO.LoadFromXMLFile(m_sAddinsFileName);
                // Unregisters and then deletes the whole addins file; a failing delete is
                // swallowed and still counts as success.
                addinsFile.UnregisterAddin(REVIT_ADDIN);
                try
                {
                    if (File.Exists(m_sAddinsFileName))
                    {
                        File.Delete(m_sAddinsFileName);
                    }
                }
                catch { }

                m_bCanProcess = false;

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

        public override void EnableLatestRemainingVersion(string pLatestRemainingVersion)
        {
            // Retargets only a year-specific name. With year "2015" and latest "2018",
            // "PbAddin2015.addin" becomes "PbAddin2018.addin"; an equal year or a name without
            // "Addin" plus the year is left alone.
            if (m_sYear != pLatestRemainingVersion && m_sAddinsFileName.Contains("Addin" + m_sYear))
            {
                // this is for the case where we are not removing all plugins, the 2015 Addins file needs to be "updated" with the latest Revit tha is installed. 
                m_sAddinsFileName = m_sAddinsFileName.Replace("Addin" + m_sYear, "Addin" + pLatestRemainingVersion);
            }
            // The base call runs in every case, with the file name possibly changed.
            base.EnableLatestRemainingVersion(pLatestRemainingVersion);
        }
    }
}
