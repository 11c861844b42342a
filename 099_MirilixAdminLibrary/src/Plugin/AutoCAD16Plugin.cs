/*
 * Manages a PDF add-in for AutoCAD R16 releases through the registry and the user's roamable
 * support folder. The constructor takes the release segment from the product key path. Init reads
 * the machine key, caches the roamable root folder and compares the user's loader entry with the
 * shipped one to decide the starting selection. AddMenus and DeleteMenus write or remove the
 * loader entry, menu bitmaps, menu files and plotter PMP files, and for release R16.2 also a CUI
 * file. Init must run before AddMenus or DeleteMenus, because the CUI step in both builds its
 * folder from the value Init caches.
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
    // AutoCAD16Plugin Class
    //   This class represents AutoCAD R16
    // *************************************************************
    public class AutoCAD16Plugin : AutoCADPlugin
    {
        /// <summary>
        /// Passed to RemoveCUIFile together with BB_MENU_CUI in both AddMenus and DeleteMenus.
        /// </summary>
        protected const string ACAD_MENU_CUI = "acad.CUI";

        /// <summary>
        /// Release segment of the key path, such as "R16.2"; only "R16.2" makes AddMenus install
        /// the CUI file.
        /// </summary>
        private string m_sAcadRelease;              // R16.x
        /// <summary>
        /// Cached by Init from the user key's RoamableRootFolder value; the CUI steps append
        /// "Support" straight to it, while the file copies and deletes use a fresh read from
        /// GetRoamableRootFolder.
        /// </summary>
        private string m_sRoamableRootFolder;

        public AutoCAD16Plugin(string pAutoCadKeyPath)
            : base(pAutoCadKeyPath) 
        {
            // establish AutoCAD release
            try
            {
                string sRegKey = pAutoCadKeyPath;
                // Splits the key path on backslashes so the release can be picked out by position.
                string[] saRegKeyParts = sRegKey.Split(new Char[] { '\\' });
                if (saRegKeyParts != null)
                {
                    // Index of the release segment: "SOFTWARE\A\B\R16.2\C" splits into SOFTWARE,
                    // A, B, R16.2, C, so index 3 gives "R16.2".
                    int nOffset = 3;
                    // The length test guarantees that index 1 exists before it is compared. A
                    // Wow6432Node segment there shifts everything right by one, so
                    // "SOFTWARE\Wow6432Node\A\B\R16.1" reads index 4, "R16.1".
                    if ((saRegKeyParts.Length > nOffset - 1) &&
                        (saRegKeyParts[1].Equals("wow6432node", StringComparison.CurrentCultureIgnoreCase)))
                    {
                        nOffset++;
                    }
                    
                    // The segment is taken only when the array reaches that index; a path with too
                    // few segments leaves the field unset.
                    if (saRegKeyParts.Length > nOffset)
                    {
                        m_sAcadRelease = saRegKeyParts[nOffset];
                    }
                    
                    // Any segment that does not start with "R16", for example "R17.0", is replaced
                    // by the default "R16.0", which AddMenus handles as a release without the CUI
                    // step.
                    if (!m_sAcadRelease.StartsWith("R16"))
                    {
                        m_sAcadRelease = "R16.0";
                    }
                }
            }
            catch (Exception err)
            {
                // Parsing failures are logged rather than rethrown, so they do not stop
                // construction.
                AdminManager.log.Err("AutoCAD16Plugin.AutoCAD16Plugin", null, err);
            }
        }

        // **************************************************
        // AutoCAD.Init()
        // **************************************************
        public override bool Init()
        {
            // Declared outside the try so that the finally block can close it whichever path Init
            // takes.
            RegistryKey acadRegKeyLM = null;
            try
            {
                AdminManager.log.Begin("AutoCAD16Plugin.Init");
                acadRegKeyLM = Registry.LocalMachine.OpenSubKey(m_sRegKeyPathLM);
                if (acadRegKeyLM != null)
                {
                    // An install location that is empty or equal to the "$empty$" marker skips all
                    // setup and leaves m_bIsInitialized untouched.
                    m_sAppFolder = (string)acadRegKeyLM.GetValue("AcadLocation");
                    if ((m_sAppFolder.Length > 0) && (m_sAppFolder != "$empty$"))
                    {
                        m_sProductName = (string)acadRegKeyLM.GetValue("ProductName");
                        m_sDescription = m_sProductName;

                        RegistryKey acadRegKey;

                        // get current plugin
                        string sCurrentArx = String.Empty;
                        // Reads the loader that the current user's profile has registered.
                        acadRegKey = Registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU + REG_KEY_ARX_SUBPATH);
                        if (acadRegKey != null)
                        {
                            sCurrentArx = (string)acadRegKey.GetValue("LOADER");
                            acadRegKey.Close();
                        }

                        string sBbArx = String.Empty;
                        // Reads the loader shipped in the add-in's machine key, the same value
                        // AddMenus copies into the user key.
                        acadRegKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mirilix Software\Pushbutton PDF\AutoCAD\ARX16");
                        if (acadRegKey != null)
                        {
                            sBbArx = (string)acadRegKey.GetValue("LOADER");
                            acadRegKey.Close();
                        }                        

                        acadRegKey = Registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU);
                        if (acadRegKey != null)
                        {
                            m_sRoamableRootFolder = (string)acadRegKey.GetValue("RoamableRootFolder");
                            acadRegKey.Close();
                        }

                        // The add-in counts as selected when both loader values are equal. When
                        // both keys are absent, both strings stay empty and also compare equal.
                        m_bInitSelected = (sCurrentArx == sBbArx);
                        // store initial load state
                        m_bNewSelected = m_bInitSelected;
                        m_bIsInitialized = true;
                    }
                }
            }
            catch (Exception err)
            {
                // Any exception is logged, and the current m_bIsInitialized is returned, so a
                // failure before the last step reports not initialized unless it was already set.
                AdminManager.log.Err(null, null, err);
            }
            finally
            {
                if (acadRegKeyLM != null)
                    acadRegKeyLM.Close();
                // Logs the result as "True" or "False".
                AdminManager.log.End(m_bIsInitialized.ToString());
            }
            return m_bIsInitialized;
        }

        public override bool SupportedLicenseCode(ProductCodeEnum pProductCode)
        {
            // Only these three product codes enable the R16 add-in; every other code, including
            // plain PDF, returns false.
            if (pProductCode == ProductCodeEnum.PDFPB ||
                pProductCode == ProductCodeEnum.PDFPB_DEV ||
                pProductCode == ProductCodeEnum.XSTREAM_PDFPB)   
                return true;
            
            return false;
        }

        /// <summary>
        /// Reads RoamableRootFolder fresh on each call. It returns an empty string when the key is
        /// absent, and null when the key exists without the value.
        /// </summary>
        private string GetRoamableRootFolder()
        {
            RegistryKey rk = Registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU);
            string strRoamableRootFolder = "";

            if (rk != null)
            {
                strRoamableRootFolder = (string)rk.GetValue("RoamableRootFolder");
                rk.Close();
            }

            return strRoamableRootFolder;
        }

        // ****************************************************
        // AutoCAD.AddMenus
        // ****************************************************
        public override bool AddMenus()
        {
            try
            {
                AdminManager.log.Begin("AutoCAD16Plugin.AddMenus");
                
                // A missing user profile key skips all work, and the method still returns true.
                RegistryKey acadRegKey = Registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU);
                if (acadRegKey != null)
                {
                    acadRegKey.Close();

                    // Add the PDF plugins
                    // Overwrites this user's loader with ours. A missing source key makes GetValue
                    // throw; the caller logs this and returns false.
                    using (RegistryKey myKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mirilix Software\Pushbutton PDF\AutoCAD\ARX16"))
                    using (RegistryKey curKey = Registry.CurrentUser.CreateSubKey(m_sRegKeyPathCU + REG_KEY_ARX_SUBPATH))
                    {
                        // Copies three values from the machine key into the user's loader key,
                        // replacing any loader already there; LOADER is the value Init compares to
                        // decide selection.
                        curKey.SetValue("DESCRIPTION", myKey.GetValue("DESCRIPTION"));
                        curKey.SetValue("LOADCTRLS", myKey.GetValue("LOADCTRLS"));
                        curKey.SetValue("LOADER", myKey.GetValue("LOADER"));
                    }

                    // Source files come from the shared application data folder, and destinations
                    // are under the user's roamable root.
                    string sSharedRoot = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Mirilix Software\Pushbutton PDF\AutoCAD");
                    string sAutoCadRoot = GetRoamableRootFolder();
                    // Menu settings file name
                    string sMenuDll = sSharedRoot + "\\Menus\\";
                    string sPmpMenuDll = sSharedRoot + "\\PC3\\";
                    // Menu target directory
                    string sAutoCadPath = sAutoCadRoot + "\\Support\\";
                    string sPmpAcadPath = sAutoCadRoot + "\\Plotters\\PMP Files\\";
                    // Delivered UI
                    LocalizationUtil.CopyLocalizedFile(sMenuDll + BB_PDF_SM_BMP, sAutoCadPath + BB_PDF_SM_BMP, true);
                    LocalizationUtil.CopyLocalizedFile(sMenuDll + BB_PDF_LG_BMP, sAutoCadPath + BB_PDF_LG_BMP, true);
                    LocalizationUtil.CopyLocalizedFile(sMenuDll + BB_SET_SM_BMP, sAutoCadPath + BB_SET_SM_BMP, true);
                    LocalizationUtil.CopyLocalizedFile(sMenuDll + BB_SET_LG_BMP, sAutoCadPath + BB_SET_LG_BMP, true);
                    LocalizationUtil.CopyLocalizedFile(sMenuDll + BB_BAT_SM_BMP, sAutoCadPath + BB_BAT_SM_BMP, true);
                    LocalizationUtil.CopyLocalizedFile(sMenuDll + BB_BAT_LG_BMP, sAutoCadPath + BB_BAT_LG_BMP, true);
                    LocalizationUtil.CopyLocalizedFile(sMenuDll + BB_OLP_SM_BMP, sAutoCadPath + BB_OLP_SM_BMP, true);
                    LocalizationUtil.CopyLocalizedFile(sMenuDll + BB_OLP_LG_BMP, sAutoCadPath + BB_OLP_LG_BMP, true);
						
					LocalizationUtil.CopyLocalizedFile(sMenuDll + BB_MENU_MNS, sAutoCadPath + BB_MENU_MNS, true);
                    LocalizationUtil.CopyLocalizedFile(sMenuDll + BB_MENU_MNU, sAutoCadPath + BB_MENU_MNU, true);
                    // PMP files go to the Plotters\PMP Files folder; DeleteMenus makes the
                    // matching call with true and no source folder.
                    ProcessPMPFiles(false, sPmpMenuDll, sPmpAcadPath,
                        new string[] { BB_PSDRV_PMP, BB_DWFDRV_PMP });
                    // lets make sure that we clean any legacy bits and pieces
                    File.Delete(sAutoCadPath + BB_MENU_MNR);
                    // The .mnr and .mnc files are removed rather than copied. File.Delete does
                    // nothing when a file is absent, so repeated runs do not fail here.
                    File.Delete(sAutoCadPath + BB_MENU_MNC);
                    // Only R16.2 receives the CUI file; other releases stop after the menu files
                    // and return true.
                    if (m_sAcadRelease == "R16.2")
                    {
                        File.Copy(sMenuDll + BB_MENU_CUI, sAutoCadPath + BB_MENU_CUI, true);
                        // After a plain File.Copy places the CUI file, RemoveCUIFile's result
                        // becomes AddMenus' result; its folder is the Init-cached root joined to
                        // "Support" with no separator added.
                        return RemoveCUIFile(m_sRoamableRootFolder + "Support", ACAD_MENU_CUI, BB_MENU_CUI, true);
                    }
                }
            }
            catch (Exception err)
            {
                // Any failure, such as a missing source key or file, is logged and reported as
                // false.
                AdminManager.log.Err(null, null, err);
                return false;
            }
            finally
            {
                AdminManager.log.End(null);
            }
            return true;
        }

        // ****************************************************
        // AutoCAD16Plugin.DeleteMenus
        // ****************************************************
        public override bool DeleteMenus()
        {
            try
            {
                AdminManager.log.Begin("AutoCAD16Plugin.DeleteMenus");
                // Check for installation of AutoCAD
                RegistryKey acadRegKey = Registry.LocalMachine.OpenSubKey(m_sRegKeyPathLM);
                if (acadRegKey != null)
                {
                    acadRegKey.Close();

                    // Remove plugin entries
                    Registry.CurrentUser.DeleteSubKey(m_sRegKeyPathCU + REG_KEY_ARX_SUBPATH, false);

                    // Unlike AddMenus, the root is normalized to end in a backslash: "...\Root"
                    // becomes "...\Root\", so "Support\\" joins directly.
                    string sAutoCadRoot = GetRoamableRootFolder();
                    // normalize
                    if (!sAutoCadRoot.EndsWith("\\"))
                        sAutoCadRoot += "\\";
                    string sAutoCadPath = sAutoCadRoot + "Support\\";
                    string sPmpAcadPath = sAutoCadRoot + "Plotters\\PMP Files\\";
                    
                    // Deletes the same files AddMenus copies, plus the legacy .mnr and .mnc files;
                    // File.Delete ignores any that are already gone.
                    File.Delete(sAutoCadPath + BB_PDF_SM_BMP);
                    File.Delete(sAutoCadPath + BB_PDF_LG_BMP);
                    File.Delete(sAutoCadPath + BB_SET_SM_BMP);
                    File.Delete(sAutoCadPath + BB_SET_LG_BMP);
                    File.Delete(sAutoCadPath + BB_BAT_SM_BMP);
                    File.Delete(sAutoCadPath + BB_BAT_LG_BMP);
                    File.Delete(sAutoCadPath + BB_OLP_SM_BMP);
                    File.Delete(sAutoCadPath + BB_OLP_LG_BMP);
										
					File.Delete(sAutoCadPath + BB_MENU_MNS);
                    File.Delete(sAutoCadPath + BB_MENU_MNU);
                    File.Delete(sAutoCadPath + BB_MENU_MNR);
                    File.Delete(sAutoCadPath + BB_MENU_MNC);
                    // Called with true and a null source, as the counterpart of the false call in
                    // AddMenus.
                    ProcessPMPFiles(true, null, sPmpAcadPath,
                        new string[] {BB_PSDRV_PMP, BB_DWFDRV_PMP});
                    // remove CUI
                    if (File.Exists(sAutoCadPath + BB_MENU_CUI))
                    {
                        // The CUI file exists only after an R16.2 AddMenus, so RemoveCUIFile runs
                        // only then, with false as its last argument where AddMenus passes true.
                        // Otherwise the method returns true.
                        File.Delete(sAutoCadPath + BB_MENU_CUI);
                        return RemoveCUIFile(m_sRoamableRootFolder + "Support", ACAD_MENU_CUI, BB_MENU_CUI, false);
                    }
                }
            }
            catch (Exception err)
            {
                // Failures are logged and reported as false.
                AdminManager.log.Err(null, null, err);
                return false;
            }
            finally
            {
                AdminManager.log.End(null);
            }
            return true;
        }
    }
}
