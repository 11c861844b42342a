/*
 * Handles the PDF add-in for an AutoCAD LT product, where the add-in is delivered as a CUI file
 * plus toolbar bitmaps rather than a loader entry. Init reads the install location and the user's
 * roamable root folder, and takes the starting selection from CheckCUIFile. AddMenus copies the
 * bitmaps and the CUI file into the root's Support folder and returns the result of AddCUIFile.
 * DeleteMenus deletes those files, clears legacy menu files and returns the result of
 * RemoveCUIFile. Init must run first, since both other methods build their paths from the folder
 * it caches.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography;
using Mirilix.Registration;
using Mirilix.Utilities;
using Microsoft.Win32;

namespace Mirilix.Admin.Library.Plugin
{
    // *************************************************************
    // AutoCAD16_2LtPlugin Class
    //   This class represents AutoCAD LT
    // *************************************************************
    public class AutoCAD16_2LtPlugin : AutoCADLtPlugin
    {
        /// <summary>
        /// Main LT customization file name, passed with BB_LT_MENU_CUI to AddCUIFile and
        /// RemoveCUIFile.
        /// </summary>
        protected const string ACAD_MENU_CUI = "aclt.CUI";
        /// <summary>
        /// Set by Init. AddMenus and DeleteMenus append "Support\\" straight to it, so the stored
        /// value is expected to end with a separator.
        /// </summary>
        private string m_sRoamableRootFolder;
        
        public AutoCAD16_2LtPlugin(string pAutoCadKeyPath)
            : base(pAutoCadKeyPath) {}

        // **************************************************
        // AutoCAD.Init()
        // **************************************************
        public override bool Init()
        {
            RegistryKey acadRegKeyLM = null;
            try
            {
                AdminManager.log.Begin("AutoCAD16_2LtPlugin.Init");
                acadRegKeyLM = Registry.LocalMachine.OpenSubKey(m_sRegKeyPathLM);
                if (acadRegKeyLM != null)
                {
                    // This class reads "Location" where the R16 class reads "AcadLocation"; an
                    // empty value or "$empty$" leaves m_bIsInitialized unset.
                    m_sAppFolder = (string)acadRegKeyLM.GetValue("Location");
                    if ((m_sAppFolder.Length > 0) && (m_sAppFolder != "$empty$"))
                    {
                        m_sProductName = (string)acadRegKeyLM.GetValue("ProductName"); 
                        m_sDescription = "AutoCAD LT 2006.";
                        // Closed early here; the finally block closes it again, which a disposed
                        // RegistryKey tolerates.
                        acadRegKeyLM.Close();

                        RegistryKey acadRegKeyCU = Registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU);
                        // A missing user key raises an exception here, which the catch logs before
                        // m_bIsInitialized is set.
                        m_sRoamableRootFolder = (string)acadRegKeyCU.GetValue("RoamableRootFolder");
                        acadRegKeyCU.Close();

                        // Selection comes from whether the add-in's CUI file is present for this
                        // root, not from a loader value.
                        m_bInitSelected = CheckCUIFile(m_sRoamableRootFolder, BB_LT_MENU_CUI);
                        // store initial load state
                        m_bNewSelected = m_bInitSelected;
                        m_bIsInitialized = true;
                    }
                }
            }
            catch (Exception err)
            {
                AdminManager.log.Err(null, null, err);
            }
            finally
            {
                if (acadRegKeyLM != null)
                    acadRegKeyLM.Close();
                AdminManager.log.End(m_bIsInitialized.ToString());
            }
            return m_bIsInitialized;
        }

        // ****************************************************
        // AutoCAD.AddMenus
        // ****************************************************
        public override bool AddMenus()
        {
            try
            {
                AdminManager.log.Begin("AutoCAD16_2LtPlugin.AddMenus");
                // Both the user's menu profile key and the machine key REG_KEY_ACAD_APP must
                // exist; if either is missing, nothing is copied and the method returns false.
                RegistryKey acadRegKey = Registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU + MENU_PROFILE_PATH);
                if (acadRegKey != null)
                {
                    acadRegKey.Close();
                    acadRegKey = Registry.LocalMachine.OpenSubKey(REG_KEY_ACAD_APP);
                    if (acadRegKey != null)
                    {
                        string sSharedRoot = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Mirilix Software\Pushbutton PDF\AutoCAD");
                        // Menu settings file name
                        string sMenuDll = sSharedRoot + "\\Menus\\";
                        // Menu target directory
                        string sAutoCadPath = m_sRoamableRootFolder + "Support\\";
                        acadRegKey.Close();

                        // Delivered UI
                        LocalizationUtil.CopyLocalizedFile(sMenuDll + BB_PDF_SM_BMP, sAutoCadPath + BB_PDF_SM_BMP, true);
                        LocalizationUtil.CopyLocalizedFile(sMenuDll + BB_PDF_LG_BMP, sAutoCadPath + BB_PDF_LG_BMP, true);
                        LocalizationUtil.CopyLocalizedFile(sMenuDll + BB_SET_SM_BMP, sAutoCadPath + BB_SET_SM_BMP, true);
                        LocalizationUtil.CopyLocalizedFile(sMenuDll + BB_SET_LG_BMP, sAutoCadPath + BB_SET_LG_BMP, true);

                        // Dynamic menu files 
                        LocalizationUtil.CopyLocalizedFile(sMenuDll + BB_LT_MENU_CUI, sAutoCadPath + BB_LT_MENU_CUI, true);
                        // The overall result is AddCUIFile's result; only an exception or a
                        // missing key reaches the final false.
                        return AddCUIFile(m_sRoamableRootFolder, ACAD_MENU_CUI, BB_LT_MENU_CUI);
                    }
                }
            }
            catch (Exception err)
            {
                AdminManager.log.Err(null, null, err);
            }
            finally
            {
                AdminManager.log.End(null);
            }
            return false;
        }

        // ****************************************************
        // AutoCAD.DeleteMenus
        // ****************************************************
        public override bool DeleteMenus()
        {
            try
            {
                AdminManager.log.Begin("AutoCAD16LtPlugin.DeleteMenus");
                
                // No registry check comes first, so the deletes run on the cached root whatever
                // Init found.
                string sAutoCadPath = m_sRoamableRootFolder + "Support\\";
                File.Delete(sAutoCadPath + BB_PDF_SM_BMP);
                File.Delete(sAutoCadPath + BB_PDF_LG_BMP);
                File.Delete(sAutoCadPath + BB_SET_SM_BMP);
                File.Delete(sAutoCadPath + BB_SET_LG_BMP);
                File.Delete(sAutoCadPath + BB_LT_MENU_CUI);
                // lets make sure that we clean any legacy bits and pieces
                try
                {
                    // Errors here are swallowed by the inner catch so that RemoveCUIFile below
                    // still runs.
                    File.Delete(sAutoCadPath + BB_LT_MENU_MNS);
                    File.Delete(sAutoCadPath + BB_LT_MENU_MNU);
                    File.Delete(sAutoCadPath + BB_LT_MENU_MNR);
                    File.Delete(sAutoCadPath + BB_LT_MENU_MNC);
                }
                catch (Exception)
                {}
                
                // Its result is the method's result; an exception from the earlier deletes skips
                // it and returns false.
                return RemoveCUIFile(m_sRoamableRootFolder, ACAD_MENU_CUI, BB_LT_MENU_CUI, false);
            }
            catch (Exception err)
            {
                AdminManager.log.Err(null, null, err);
                return false;
            }
            finally
            {
                AdminManager.log.End(null);
            }
        }

    }
}
