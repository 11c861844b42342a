/*
 * Installs and removes a CAD add-in across the host application's user profiles (process name
 * acad). It reads the host's install data from the local machine registry and copies add-in
 * assemblies into the roaming plugins folder. It copies registration values into each user's
 * profile key and places menu bitmaps, the ribbon menu and plotter model files into every roamable
 * root folder. It then edits the main customization files so they reference, or drop, the partial
 * menu. Most steps choose their users through ForAllUsers, which only stays true for an
 * administrator, and then loop over either every user hive or the current user. DoAddMenus and
 * DoDeleteMenus drive install and uninstall; a separate static path copies plotter configuration
 * files on a progress-form worker, passing its destination and mode through two static fields.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO;
using System.Threading;
using Mirilix.Windows.Utilities;
using Mirilix.Windows.Utilities.UI;
using Mirilix.Windows.Utilities.Admin;
using System.Security.Principal;
using System.Text;
using Mirilix.Core.Registration;
using Mirilix.Admin.Library.Properties;

namespace Mirilix.Admin.Library.Plugin
{
	#region AutoCAD
	/// <summary>
	/// Registry Should have the following info
	/// HKLM\Software\Mirilix Software\Pushbutton PDF\AutoCAD
	///		AcadLocation (String) - The AutoCAD Application Folder
	/// </summary>
	public class AutoCADPlugin : MirilixPlugin
	{
        /// <summary>
        /// Key path read under each user hive or the current user by GetPC3Folder to find a PC3Path
        /// override; unlike the constant below it already carries a year segment.
        /// </summary>
        public const string REG_KEY_ACAD_APP = @"Software\Mirilix Software\2018\Pushbutton PDF\AutoCAD";
        /// <summary>
        /// Year-less form of the host key; RegKeyAcadApp passes it through UpdateKeyPath before
        /// opening it under the local machine hive.
        /// </summary>
        protected const string REG_KEY_ACAD_APP_NO_YEAR = @"SOFTWARE\Mirilix Software\Pushbutton PDF\AutoCAD";
        /// <summary>
        /// Relative to the roaming application data folder; AutoCADMirilixPluginsPath appends the
        /// vendor folder and, when set, the year.
        /// </summary>
        private const string AUTOCAD_APPLICATION_PLUGINS_PATH = @"Autodesk\ApplicationPlugins";
        private const string MIRILIX_SOFTWARE = "Mirilix Software";

        /// <summary>
        /// Destination folder of the static PC3 copy. CopyPC3FilesToFolder sets it, the worker adds
        /// a trailing backslash, and the worker's finally block resets it to null, so it only holds
        /// a value during one copy.
        /// </summary>
        private static string m_sCopyPC3Dest;
        /// <summary>
        /// Copy mode read by CopyFiles on the worker thread; only Merge and All lead to any
        /// copying.
        /// </summary>
        private static CopyFilesEnum m_eCopy;

        /// <summary>
        /// Add-in assembly copied into the plugins folder; its base name also forms the satellite
        /// resource name looked for in each culture folder.
        /// </summary>
        private const string ACAD_20_ADDIN_NAME = "PbPDF for Acad 20 Addin.dll";
        private const string ACAD_20_TASKS_DLL_NAME = "PbPDF for Acad 20 Tasks.dll";
        /// <summary>
        /// Registry leaf that CopyFilesToAutocadPluginFolder puts in place of the last segment of
        /// the ARX key path to reach the loader of the add-in build.
        /// </summary>
        private const string ARX_20 = "ARX20";

        //-------------------------------------------------------------------
        // 12/05/2014 TrueDWG/PMP files are insatalled, each year, in:
        //   c:\Users\[Windows User Name]\AppData\Roaming\
        //              Autodesk\AutoCAD [AutoCAD Year].[AutoCAD Version]\
        //              ENU\Plotters\PMP Files
        protected const string BB_MENU_RIBBON_CUIX = "PbPDF.Ribbon10.cuix";
        /// <summary>
        /// Source bitmap names; AddMenu copies the small (Sm) files under their 16-size names,
        /// while the large files it copies keep their names.
        /// </summary>
        protected const string BB_PDF_SM_BMP = "BbPdfSm.bmp";
        protected const string BB_PDF_LG_BMP = "BbPdfLg.bmp";
        protected const string BB_SET_SM_BMP = "BbSetSm.bmp";
        protected const string BB_SET_LG_BMP = "BbSetLg.bmp";
        protected const string BB_BAT_SM_BMP = "BbBatSm.bmp";
        protected const string BB_BAT_LG_BMP = "BbBatLg.bmp";
        protected const string BB_OLP_SM_BMP = "BbOLPSm.bmp";
        protected const string BB_OLP_LG_BMP = "BbOLPLg.bmp";
        protected const string BB_PDF_16_BMP = "BbPdf16.bmp";
        protected const string BB_SET_16_BMP = "BbSet16.bmp";
        protected const string BB_BAT_16_BMP = "BbBat16.bmp";
        protected const string BB_OLP_16_BMP = "BbOLP16.bmp";

        protected const string BB_PDF_16_PNG = "BbPdf16.png";
        protected const string BB_PDF_32_PNG = "BbPdf32.png";
        protected const string BB_SET_16_PNG = "BbSet16.png";
        protected const string BB_SET_32_PNG = "BbSet32.png";
        protected const string BB_BAT_16_PNG = "BbBat16.png";
        protected const string BB_BAT_32_PNG = "BbBat32.png";
        protected const string BB_OLP_16_PNG = "BbOLP16.png";
        protected const string BB_LT_MENU_CUI = "pbpdflt.cui";

        /// <summary>
        /// Appended to the per-user host key to reach the list of named profiles.
        /// </summary>
        protected const string REG_KEY_ACAD_PROFILES = @"\Profiles";

        //-------------------------------------------------------------------
        // The main pushbutton menu file names.
        protected const string ACAD_MENU_CUI = "acad.cuix";
        /// <summary>
        /// Main customization files of host variants; _cuixFiles gathers these, while the
        /// mechanical file is handled on its own because it sits in a different folder.
        /// </summary>
        protected const string ACAD_ARCHITECTURE_CUI = "aca.cuix";
        protected const string ACAD_MEP_CUI = "mep.cuix";
        protected const string ACAD_PLANT3D_CUI = "pnp.cuix";
        protected const string ACAD_MECHANICAL_CUI = "acadm.cuix";
        protected const string ACAD_CIVIL_3D = "c3d.cuix";
        /// <summary>
        /// Name the ribbon menu is given in each Support folder, and the partial file that the main
        /// customization files reference or drop.
        /// </summary>
        protected const string BB_MENU_CUIX = "PbPDF.cuix";
        protected const string BB_MENU_CUI = "PbPDF.cui";
        protected const string BB_MENU_MNS = "PbPDF.mns";
        protected const string BB_MENU_MNU = "PbPDF.mnu";
        /// <summary>
        /// Compiled menu outputs; AddMenu deletes these two from each Support folder after copying
        /// the new menu.
        /// </summary>
        protected const string BB_MENU_MNC = "PbPDF.mnc";
        protected const string BB_MENU_MNR = "PbPDF.mnr";

        /// <summary>
        /// Subfolder of a roamable root that holds menus; the mechanical variant keeps its main
        /// customization file under the folder named next.
        /// </summary>
        protected const string ACAD_DEST_FOLDER_MENUS = "Support";
        protected const string ACAD_MECHANICAL_DEST_FOLDER_CUIX = "Acadm";

        protected const string BB_PMP_EXT = "*.pmp";
        protected const string BB_PC3_EXT = "*.pc3";
        /// <summary>
        /// Plotter model files copied into, and deleted from, each profile's printer description
        /// folder.
        /// </summary>
        protected const string BB_PSDRV_PMP = "Mirilix.pmp";
        protected const string BB_DWFDRV_PMP = "Mirilix DWF.pmp";

        protected const int REG_KEY_ARX_LOADCTRLS = 2;

        protected const string REG_KEY_ARX_PATH = @"\\HKEY_LOCAL_MACHINE\Software\Mirilix Software\2018\Pushbutton PDF\AutoCAD\ARX";
        /// <summary>
        /// Base sub-path of the add-in registration under a host key; RegKeyArxSubPath appends the
        /// year to it.
        /// </summary>
        protected const string REG_KEY_ARX_SUBPATH = @"\Applications\PushbuttonPDF";
        /// <summary>
        /// Value names copied by UpdateRegDest from the machine-wide ARX key into each user's
        /// registration key; the Remove value is deleted rather than copied.
        /// </summary>
        private const string REG_KEY_ARX_LOADER = "LOADER";
        protected const string REG_KEY_ARX_DESCRIPTION = "DESCRIPTION";
        private const string REG_KEY_ARX_LOADCTRLS_KEY = "LOADCTRLS";
        private const string REG_KEY_ARX_MANAGED = "MANAGED";
        private const string REG_KEY_ARX_REMOVE = "Remove";

        /// <summary>
        /// Appended to the per-user host key so GetMenuFile can read the MenuFile override of the
        /// unnamed profile.
        /// </summary>
        protected const string GENERAL_CONFIG_PATH = @"\Profiles\<<Unnamed Profile>>\General Configuration";

        /// <summary>
        /// Wrapper placed around a partial menu file name inside the CommonItems section of a main
        /// customization file; removal matches on the name plus the end tag.
        /// </summary>
        private const string PARTIAL_MENU_FILE_START_TAG = "<PartialMenuFile>";
        private const string PARTIAL_MENU_FILE_END_TAG = "</PartialMenuFile>";

        /// <summary>
        /// The ID finds the panel in a profile file, the begin marker is searched backwards from it
        /// and the end marker forwards, which bounds the opening tag to remove.
        /// </summary>
        private const string PROFILE_RIBBON_PANEL_ID = "SourceId=\"MIRILIX.ID_PanelPanel1\"";
        private const string PROFILE_RIBBON_PANEL_BEGIN = "<aw:RibbonPanel";
        private const string PROFILE_RIBBON_PANEL_END = ">";

        /// <summary>
        /// Interop assembly copied into the plugins folder next to the add-in.
        /// </summary>
        protected const string MIRILIX_INTEROP_ACAD = "Mirilix.Interop.acad.dll";

        /// <summary>
        /// Process name that both constructors add to m_oProcessList.
        /// </summary>
        protected const string ACAD_PROCESS_NAME = "acad";

        /// <summary>
        /// Short name handed to SetShortNameVersion during Init; the constructor argument replaces
        /// it before Init runs.
        /// </summary>
        protected string defaultShortName = "AutoCAD";

        /// <summary>
        /// Constructor
        /// </summary>
		public AutoCADPlugin(string pAutoCadKeyPath, string theDefaultshortName = "AutoCAD")
            : base(pAutoCadKeyPath)
        {
            // Must be assigned before Init, which passes it to SetShortNameVersion when the host
            // is found.
            defaultShortName = theDefaultshortName;
            // Construction itself reads the registry; Init catches and logs its own errors, so a
            // missing install only leaves m_bIsInitialized false.
            Init();
            m_oProcessList.Add(ACAD_PROCESS_NAME);
        }

        public AutoCADPlugin(string pAutoCadKeyPath, string pYear, string theDefaultshortName = "AutoCAD")
            : base(pAutoCadKeyPath, pYear)
        {
            // Same order as the other constructor: short name, then Init, then the process name.
            defaultShortName = theDefaultshortName;
            Init();
            m_oProcessList.Add(ACAD_PROCESS_NAME);
        }
        /// <summary>
        /// Parse the version from the product name.
        /// </summary>

        protected void SetShortNameVersion(string theShortName)
        {
            this.m_sProductShortName = theShortName;
            // The product name is split at '-' and the last space-separated word of the first part
            // becomes the version; "Host 24.1 - English" trims to "Host 24.1" and yields "24.1". A
            // one-word first part leaves m_sProductVersion unchanged.
            string[] products = m_sProductName.Split('-');
            if (products.Length >= 1)
            {
                string[] AcadTokens = products[0].Trim().Split(' ');
                if (AcadTokens.Length >= 2)
                {
                    m_sProductVersion = AcadTokens[AcadTokens.Length - 1];
                }
            }
        }

        /// <summary>
        /// Determine if AutoCAD is installed and if Mirilix for AutoCAD is installed.
        /// 
        /// Registry Should have the following info
        /// HKLM\Software\Mirilix Software\Pushbutton PDF\ACAD
        ///		AcadLocation (String)
        ///     ProductName (String) - This is the Display Name.
        /// </summary>
        public override bool Init()
        {
            // A process that is not 32-bit returns before any registry access, yet the finally
            // block still logs the false result. Otherwise the AcadLocation value decides: null,
            // empty or the "$empty$" marker leaves the plugin uninitialized.
            try
            {
                AdminManager.log.Begin("AutoCADPlugin.Init");
                // HKLM or HKCU Mirilix Software\Pushbutton PDF -----
                if (IntPtr.Size != 4) // This is a 32 bit installer
                    return (false);
                RegistryKey keyAccess = Registry.LocalMachine.OpenSubKey(this.m_sRegKeyPathLM);

                this.m_sAppFolder = (string)keyAccess.GetValue("AcadLocation");
                // Worked out before the check because it is both part of the key to open and the
                // value REGPATH is compared against.
                string sRegKeyPathLM_ARX = RegKeyArxSubPath();
                if (this.m_sAppFolder != null && this.m_sAppFolder.Length > 0 && this.m_sAppFolder != "$empty$")
                {
                    m_sProductName = (string)keyAccess.GetValue("ProductName");
                    m_sDescription = m_sProductName;
                    SetShortNameVersion(defaultShortName);

                    // The add-in counts as selected only when its registration key exists and its
                    // REGPATH equals the year-specific sub-path; when the key is missing both
                    // selection flags keep their prior values.
                    RegistryKey regKeyAcadAddin = Registry.LocalMachine.OpenSubKey(m_sRegKeyPathLM + sRegKeyPathLM_ARX);
                    if (regKeyAcadAddin != null)
                    {
                        m_bInitSelected = (string)regKeyAcadAddin.GetValue("REGPATH") == sRegKeyPathLM_ARX;
                        m_bNewSelected = m_bInitSelected;
                        regKeyAcadAddin.Close();
                    }

                    // Set once an install folder is found, whether or not the add-in key exists.
                    m_bIsInitialized = true;
                }

                keyAccess.Close();
            } // try
            catch (Exception ex)
            {
                AdminManager.log.Err(null, null, ex);
            }
            finally
            {
                AdminManager.log.End( m_bIsInitialized.ToString() );
            }
            return (m_bIsInitialized);
        }

        public override bool SupportedLicenseCode(ProductCodeEnum pProductCode)
        {
            // Only the three listed product codes are accepted; every other code falls through to
            // false.
            switch (pProductCode)
            {
                case ProductCodeEnum.DradeZaRevuAcad:
                case ProductCodeEnum.DradeZaProAcad:
                case ProductCodeEnum.DradeZaStandardAcad:
                    return (true);

            }
            return (false);
        }

        public override bool CheckInstallFlags(int pInstFlags)
        {
            // Tests the bit with value 2: flags 3 (binary 11) pass, flags 4 (binary 100) do not.
            return ((pInstFlags & 2) > 0);
        }

        protected void ProcessFilesNow(bool pDelete, string pSourcePath, string pDestPath, params string[] pFiles)
        {
            // Nothing happens unless the destination folder exists. Delete mode removes only files
            // that exist and whose full path starts with c: in any case, so files on other drives
            // are kept. Copy mode copies only files that are absent, so existing copies are never
            // overwritten. A failure on one file is logged and the rest are still handled.
            if (pDestPath != null && pDestPath.Length > 0 && Directory.Exists(pDestPath))
            {
                foreach (string sPMPFile in pFiles)
                {
                    try
                    {
                        string sReg = Path.Combine(pDestPath, sPMPFile);
                        bool bExists = File.Exists(sReg);
                        if (pDelete && bExists)
                        {
                            if (sReg.ToLower().StartsWith("c:"))
                                File.Delete(sReg);
                        }
                        else if (!pDelete && !bExists)
                        {
                            string sSrc = Path.Combine(pSourcePath, sPMPFile);
                            File.Copy(sSrc, sReg);
                        }
                    }
                    catch (Exception ex)
                    {
                        AdminManager.log.Err("AutoCADPlugin.ProcessPMPFiles", null, ex);
                    }
                }
            }
        }

        private void ProcessFileNow(RegistryKey pRegistryKey, bool pDelete, string pSourcePath,
            params string[] pFiles)
        {
            if (pRegistryKey != null)
            {
                // The destination actually used is the profile's PrinterDescDir value, not a path
                // from the caller; the key is closed before the files are processed, and a null
                // key is ignored.
                string sDestPath = (string)pRegistryKey.GetValue("PrinterDescDir");
                pRegistryKey.Close();
                ProcessFilesNow(pDelete, pSourcePath, sDestPath, pFiles);
            }
        }

        private void DoProcessPMPFiles(RegistryKey pRegKey, string pDestPath, bool pDelete,
            string pSourcePath, params string[] pFiles)
        {
            string sDestPath = pDestPath;
            // Reading the profile names first lets the Profiles key be closed before each
            // profile's General subkey is opened.
            string[] subEntries = pRegKey.GetSubKeyNames();
            pRegKey.Close();

            foreach (string subEntry in subEntries)
            {
                // For the profile <<Unnamed Profile>> this gives <host key>\Profiles\<<Unnamed
                // Profile>>\General.
                string sRegProfiles = m_sRegKeyPathCU + "\\Profiles\\" + subEntry + "\\General";
                if (ForAllUsers)
                {
                    // Each user hive that has this profile yields one key, so the files are
                    // handled once per user for the profile.
                    List<RegistryKey> keyList = OpenUserSubKey(sRegProfiles, false);
                    foreach (RegistryKey keySub in keyList)
                    {
                        ProcessFileNow(keySub, pDelete, pSourcePath, pFiles);  
                    }
                }
                else
                {
                    RegistryKey key = Registry.CurrentUser.OpenSubKey(sRegProfiles);
                    ProcessFileNow(key, pDelete, pSourcePath, pFiles);
                }
            }
        }

        /// <summary>
        /// Change the PMP files for this plugin to the location specified.
        /// This is really for Vista. We really don't know why the PMP files can't be installed under
        ///  all for all users but that's the way MS set it up. If you run the admin under the user's
        ///  account with regular user permission you can see their registry & change the PMP path.
        /// </summary>
        protected void ProcessPMPFiles(bool pDelete, string pSourcePath, string pDestPath, params string[] pFiles)
        {
            try
            {
                // pDestPath is only a fallback: where a Profiles key cannot be opened (a null
                // entry), files go straight to it; otherwise each profile's PrinterDescDir
                // decides. An empty user list processes nothing.
                string sDestPath = pDestPath;
                List<RegistryKey> keyList = new List<RegistryKey>();
                if (ForAllUsers)
                {
                    keyList = OpenUserSubKey(m_sRegKeyPathCU + REG_KEY_ACAD_PROFILES, false);
                }
                else
                {
                    RegistryKey key = Registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU + REG_KEY_ACAD_PROFILES);
                    // A null key is still added so the loop falls back to pDestPath for the
                    // current user.
                    keyList.Add(key); 
                }
                foreach (RegistryKey keyItem in keyList)
                {
                    if (keyItem != null)
                        DoProcessPMPFiles(keyItem, pDestPath, pDelete, pSourcePath, pFiles);
                    else
                    {
                        ProcessFilesNow(pDelete, pSourcePath, sDestPath, pFiles);
                    }
                }
            } // try
            catch (Exception ex)
            {
                AdminManager.log.Err("AutoCADPlugin.ProcessPMPFiles", null, ex);
            }

        }

        #region Add/Delete Menus

        public override bool AddMenus()
        {
            AdminManager.log.Begin("AutoCADPlugin.AddMenus");
            AdminManager.log.End();
            return (false);
        }

        public override bool DeleteMenus()
        {
            AdminManager.log.Begin("AutoCADPlugin.DeleteMenus");
            AdminManager.log.End();
            return (false);
        }

        #endregion

        #region CUI Menu Deletion/Addition Functions
        // 12/05/2014 TrueDWG/PMP files are insatalled, each year under the configuaration directory in:
        //   c:\Users\[Windows User Name]\AppData\Roaming\
        //              Autodesk\AutoCAD [AutoCAD Year].[AutoCAD Version]\
        //              ENU\Support\
        // The AutoCAD CUI (Customization User Interface) file can point to a CUIX file that contains
        // our main menus.

        protected string GetMenuFile(string path, string filename)
        {
            // by default the menu file should be <config>\AutoCAD ????\ENU\Support\acad.cui
            // But that is only an initial config. This can be changed by 
            // \profiles\[profilename]\General Configuration
            //     MenuFiles=value
            string sMenuFile = Path.Combine(path, filename);

            // Starts from path\filename and lets each MenuFile value found replace it. With
            // several users the last key read wins, and a user with no value keeps the previous
            // result because it is passed as the default.
            try
            {
                List<RegistryKey> keyList = new List<RegistryKey>();
                if (ForAllUsers)
                {
                    keyList = OpenUserSubKey(m_sRegKeyPathCU + GENERAL_CONFIG_PATH, false);
                }
                else
                {
                    RegistryKey key = Registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU + GENERAL_CONFIG_PATH);
                    keyList.Add(key);
                }
                foreach (RegistryKey keyItem in keyList)
                {
                    if (keyItem != null)
                    {
                        // The extension is forced to .CUI only after a key was found:
                        // C:\x\acad.mnu becomes C:\x\acad.CUI. With no key, the joined path is
                        // returned with its extension as given.
                        sMenuFile = (string)keyItem.GetValue("MenuFile", sMenuFile);
                        keyItem.Close();
                        // new format uses same as custome specified menu 
                        // acad.mnu became acad.cui
                        sMenuFile = Path.ChangeExtension(sMenuFile, ".CUI");
                    }
                }
            } // try
            catch (Exception ex)
            {
                AdminManager.log.Err(null, null, ex);
            }

            // On error the error is logged and the best path found so far is returned.
            return (sMenuFile);
        }

        protected string GetProfileFile(string path, string filename)
        {
            // Profiles are stored in the same CUI file, we are only interested
            // in editing the main custom profile.
            string sMenuFile = Path.Combine(path, filename);
            // Only joins folder and file name; no registry override applies to profiles.
            return (sMenuFile);
        }

        protected bool CheckCUIFile(string path, string filename)
        {
            // Resolves the file through GetMenuFile and returns true only when its UTF-8 text
            // contains the filename string; a missing file or read error gives false.
            try
            {
                // read the acad.cui file for the "Mirilix.cui" file reference - don't want to add if already includes
                string sMenuFile = GetMenuFile(path,filename);
                if (!File.Exists(sMenuFile)) return (false);
                StreamReader rV = new StreamReader(sMenuFile, Encoding.UTF8);
                string sFile = rV.ReadToEnd();
                rV.Close();
                if (sFile.IndexOf(filename) > -1) return (true);
            } // try
            catch (Exception ex)
            {
                AdminManager.log.Err(null, null, ex);
            }
            return(false);
        }

        protected virtual void ProcessAddCUIFile(ref string pCUIFileData, string pBBCUIFile)
        {
            // The wrapped reference goes at the newline before the closing CommonItems tag, ending
            // up at the end of the previous line: "<CommonItems>\n  <A/>\n  </CommonItems>"
            // becomes "<CommonItems>\n  <A/>        <PartialMenuFile>f</PartialMenuFile>\n
            // </CommonItems>". With no newline between the opening and closing tags it goes right
            // before the closing tag; with no closing tag nothing changes.
            int iIndex = pCUIFileData.IndexOf("</CommonItems>");
            if (iIndex > -1)
            {
                int iLastCR = pCUIFileData.LastIndexOf('\n', iIndex);
                int iLastCommon = pCUIFileData.LastIndexOf("<CommonItems>", iIndex);
                if (iLastCR == -1 || iLastCR < iLastCommon) iLastCR = iIndex;

                string sAdd = "        " + PARTIAL_MENU_FILE_START_TAG + pBBCUIFile + PARTIAL_MENU_FILE_END_TAG;
                pCUIFileData = pCUIFileData.Insert(iLastCR, sAdd);
            }
        }

        protected bool AddCUIFile(string path, string filename, string bbCuiFile)
        {
            try
            {
                string sMenuFile = GetMenuFile(path, filename);
                // The backup is made only when none exists, so repeated runs keep the first copy
                // taken.
                string sBackup = sMenuFile + "_BB.bak";

                if (!File.Exists(sMenuFile)) return (false);          // No menu file, cannot work.

                if (!File.Exists(sBackup))                            // make a backup once
                    File.Copy(sMenuFile, sBackup);

                StreamReader rV = new StreamReader(sMenuFile, Encoding.UTF8);
                string sFile = rV.ReadToEnd();
                rV.Close();
                // read the acad.cui file for the "Mirilix.cui" file reference - don't want to add if already includes
                if (sFile.IndexOf(bbCuiFile) > -1) return (true);      // exists, works like add/replace
                // Reaching here means the reference was absent; ProcessAddCUIFile can still leave
                // the text unchanged when no closing CommonItems tag exists, and the file is
                // written back either way.
                ProcessAddCUIFile(ref sFile, bbCuiFile);

                // Overwrites the whole file with the edited text as UTF-8.
                StreamWriter wV = new StreamWriter(sMenuFile, false, Encoding.UTF8);
                wV.Write(sFile);
                wV.Close();
                return(true);
            } // try
            catch (Exception ex)
            {
                AdminManager.log.Err(null, null, ex);
            }
            // False means no menu file or a logged exception.
            return (false);
        }

        protected virtual void ProcessRemoveCUIFile(ref string pCUIFileData, string pBBCUIFile, bool pProcessAdd)
        {
            // Matches "name</PartialMenuFile>" ignoring case, walks back to the nearest start tag
            // and also takes the whitespace run before it, then removes through the end tag; only
            // the first match goes. Example: "X\n        <PartialMenuFile>f</PartialMenuFile>\nY"
            // becomes "X\nY".
            String strReplacement = pBBCUIFile + PARTIAL_MENU_FILE_END_TAG;
            int iFind = pCUIFileData.IndexOf(strReplacement, StringComparison.CurrentCultureIgnoreCase);
            if (iFind > -1)
            {
                int iStart = 
                    pCUIFileData.LastIndexOf(PARTIAL_MENU_FILE_START_TAG, iFind, StringComparison.CurrentCultureIgnoreCase);
                if (iStart > -1)
                {
                    // Let's take some white space that is part of the reference.
                    for (; iStart > 0 && Char.IsWhiteSpace(pCUIFileData[iStart - 1]); iStart--);

                    // Runs from the widened start to the end of the match: a start moved back to 8
                    // and a 20-character match at 27 remove 27 - 8 + 20 = 39 characters.
                    int iLength = iFind - iStart + strReplacement.Length;
                    pCUIFileData = pCUIFileData.Remove(iStart, iLength);
                }
            }
        }

        protected bool RemoveCUIFile(string path, string filename, string bbCuiFile, bool pProcessAdd)
        {
            // Follows AddCUIFile's lookup and one-time backup, but rewrites the file even when no
            // reference was found and returns true in that case as well.
            try
            {
                // read the acad.(c)cui file for the "Mirilix.cui" file reference - don't want to remove if not found
                string sMenuFile = GetMenuFile(path, filename); 
                string sBackup = sMenuFile + "_BB.bak";

                if (!File.Exists(sMenuFile)) return (false);
                if (!File.Exists(sBackup)) // make a backup if it doesn't already exist
                    File.Copy(sMenuFile, sBackup);

                StreamReader rV = new StreamReader(sMenuFile, Encoding.UTF8);
                string sMenuFileData = rV.ReadToEnd();
                rV.Close();
                ProcessRemoveCUIFile(ref sMenuFileData, bbCuiFile, pProcessAdd);

                StreamWriter wV = new StreamWriter(sMenuFile, false, Encoding.UTF8);
                wV.Write(sMenuFileData);
                wV.Close();
                return(true);
            } // try
            catch (Exception ex)
            {
                AdminManager.log.Err(null, null, ex);
            }
            
            return(false);
        }

        /// <summary>
        /// Removes the ribbon panel entry from the profile file.
        /// </summary>
        /// <param name="filename">e.g. acadprofile.pro</param>
        protected bool RemoveProfileEntry(string path, string filename)
        {
            // A profile without the panel ID counts as already cleaned and returns true with no
            // backup and no write. Otherwise the opening ribbon panel tag is removed from its <
            // through the first > after the ID, along with the whitespace before it.
            try
            {
                string strProfile = GetProfileFile(path, filename);
                string strBackup = strProfile + "_BB.bak";
                if (!File.Exists(strProfile)) return false;
                var streamReader = new StreamReader(strProfile, Encoding.UTF8);
                var strProfileData = streamReader.ReadToEnd();
                streamReader.Close();

                var indexOfPanel = strProfileData.IndexOf(PROFILE_RIBBON_PANEL_ID);
                if (indexOfPanel == -1)
                {
                    // The cleanup has happened already.
                    return true;
                }

                var indexOfBegin = strProfileData.LastIndexOf(PROFILE_RIBBON_PANEL_BEGIN, indexOfPanel);
                var indexOfEnd = strProfileData.IndexOf(PROFILE_RIBBON_PANEL_END, indexOfPanel);

                // An ID with no surrounding tag fails before any backup is made.
                if (indexOfBegin == -1 || indexOfEnd == -1)
                    return false;

                // Make a backup if it doesn't already exist
                if (!File.Exists(strBackup))
                    File.Copy(strProfile, strBackup);

                // While the char before is an empty char, remove it too.
                while (indexOfBegin > 0 && Char.IsWhiteSpace(strProfileData[indexOfBegin - 1]))
                {
                    indexOfBegin--;
                }

                // Inclusive removal: a begin widened back to 96 and an end at 160 give Remove(96,
                // 65).
                strProfileData = strProfileData.Remove(indexOfBegin, indexOfEnd - indexOfBegin + 1);

                var streamWriter = new StreamWriter(strProfile, false, Encoding.UTF8);
                streamWriter.Write(strProfileData);
                streamWriter.Close();
                return true;
            } // try
            catch (Exception ex)
            {
                AdminManager.log.Err(null, null, ex);
            }

            return (false);
        }

        #endregion

        #region Registry KEYS
        
        //----------------------------------------------------------------
        // Registry Gets on the CU
        //
        string GetRegValue(RegistryKey pKey, string pValue)
        {
            // Returns empty for a null key but null for a missing value; a non-null key is closed
            // after reading.
            string sRetrun = String.Empty;
            if (pKey != null)
            {
                sRetrun = (string)pKey.GetValue(pValue);
                pKey.Close();
            }
            return (sRetrun);
        }
        static String DoGetRegValue(RegistryKey pKey, string pValue, string pDefault)
        {
            // The default comes back for both a null key and a missing value, so lookups can be
            // chained by passing the previous result as the default, as GetPC3Folder does.
            string sRetrun = pDefault;
            if (pKey != null)
            {
                sRetrun = (string)pKey.GetValue(pValue, pDefault);
                pKey.Close();
            }
            return (sRetrun);
        }

        protected List<string> GetAcadAppDataPaths()
        {
            // Collects each user's RoamableRootFolder and skips users without one, so the list can
            // be empty; in the all-users case the keys are closed only after every value is read.
            List<string> paths = new List<string>();
            if (ForAllUsers)
            {
                List<RegistryKey> list = OpenUserSubKey(m_sRegKeyPathCU, false);
                foreach (RegistryKey key in list)
                {
                    string sPath = (string)key.GetValue("RoamableRootFolder");
                    if (!String.IsNullOrEmpty(sPath))
                    {
                        paths.Add(sPath);
                        AdminManager.log.Log("AutoCADPlugin.GetAcadAppDataPath key = " + key.Name);
                        AdminManager.log.Log("AutoCADPlugin.GetAcadAppDataPath RoamableRootFolder = " + sPath);
                    }
                }
                foreach (RegistryKey key in list)
                    key.Close();
            }
            else
            {
                // Current user only, through GetRegValue, which closes the key.
                RegistryKey key = Registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU);
                string sPath = GetRegValue(key, "RoamableRootFolder");
                if (!String.IsNullOrEmpty(sPath))
                    paths.Add(sPath);
            }
            return paths;
        }

        protected void HandleRegKeySel(RegistryKey pRegKeySel, string pRegKeyLoader, string pRegKeyRemove,
            string pRegKeyDescription, ref string pLoader1, ref bool pRemove, ref string pDescription)
        {
            // A null key leaves all three outputs as the caller set them. The remove flag is true
            // only for a stored 1; a missing value counts as 0.
            if (pRegKeySel == null)
                return;

            pLoader1 = (string)pRegKeySel.GetValue(pRegKeyLoader);
            pRemove = ((int)pRegKeySel.GetValue(pRegKeyRemove, 0) == 1);
            pDescription = (string)pRegKeySel.GetValue(pRegKeyDescription);
            pRegKeySel.Close();
        }
        #endregion

        #region 2.0 ARX Plugin Support

        protected string AutoCADMirilixPluginsPath(bool pCreateDirectory)
        {
            // Builds <roaming app data>\<plugins folder>\<vendor folder>[\<year>]; a missing
            // plugins folder is only logged. When asked, missing folders along the path are
            // created. If that fails the result is empty, which CopyFile treats as an absent
            // destination.
            string sPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            sPath = Path.Combine(sPath, AUTOCAD_APPLICATION_PLUGINS_PATH);
            if (!Directory.Exists(sPath))
                    AdminManager.log.Log("AutoCAD plugin folder not found: " + sPath);
            sPath = Path.Combine(sPath, MIRILIX_SOFTWARE);
            if (!String.IsNullOrEmpty(m_sYear))
            {
                sPath = Path.Combine(sPath, m_sYear);
            }
            try
            {
                if (pCreateDirectory && !Directory.Exists(sPath))
                {
                    System.IO.Directory.CreateDirectory(sPath);
                }
            }
            catch (Exception ex)
            {
                AdminManager.log.Err(null,null,ex);
                sPath = string.Empty;
            }
            return sPath;
        }

        /// <summary>
        /// Copies a file from the install media to the traget location
        /// </summary>
        /// <param name="pFileName">the file to be copied</param>
        /// <param name="pDestPath">the target location</param>
        /// <returns>true if the file succesfully copied, false otherwise</returns>
        protected bool CopyFile(string pFileName, string pSourcePath, string pDestPath)
        {
            // Returns false with no copy when the destination is empty or absent or the source is
            // missing; an existing destination file is overwritten, and copy errors reach the
            // caller.
            if (String.IsNullOrEmpty(pDestPath) || !Directory.Exists(pDestPath))
                return false;

            string sSrc = Path.Combine(pSourcePath, pFileName);
            if (!File.Exists(sSrc))
            {
                AdminManager.log.Log("File Not Found: " + sSrc);
                return false;
            }
            string sDest = Path.Combine(pDestPath, pFileName);
            AdminManager.log.Log("Copy to " + sDest);
            File.Copy(sSrc, sDest, true);
            return true;
        }

        protected void CopyLocalizedFiles(string pAddinFileName, string pSourcePath, string pDestPath)
        {
            // Every source subfolder except DWFTools is treated as a culture folder. When it holds
            // the add-in's satellite assembly, the matching culture folder is created at the
            // destination and the file copied. Example: add-in Foo.dll and subfolder de holding
            // Foo.resources.dll give <dest>\de\Foo.resources.dll.
            string[] dirs = Directory.GetDirectories(pSourcePath);
            // Search for the addin resource and copy ti into the directory
            foreach (string thedir in dirs)
            {
                string culture = Path.GetFileName(thedir);
                if (culture == "DWFTools")
                    continue;
                string file = String.Format("{0}.resources.dll", Path.GetFileNameWithoutExtension(pAddinFileName));
                if (File.Exists(Path.Combine(thedir, file)))
                {
                    string destSubdir = Path.Combine(pDestPath, culture);
                    if (!Directory.Exists(destSubdir))
                        Directory.CreateDirectory(destSubdir);
                    CopyFile(file, thedir, destSubdir);
                }
            }
        }

        protected string GetAddinPath(string pArxPath)
        {
            // Returns the LOADER value, which callers use as the add-in file path, or null when
            // the value is missing.
            RegistryKey regSrc = Registry.LocalMachine.OpenSubKey(pArxPath);
            string loader = (string)regSrc.GetValue(REG_KEY_ARX_LOADER);
            regSrc.Close();
            return loader;
        }

        protected virtual void CopyFilesToAutocadPluginFolder(string pArxPath)
        {
            // remove the version specifier
            int ilast = pArxPath.LastIndexOf("\\");
            // The last key segment is swapped for ARX20, so ...\ARXnn becomes ...\ARX20. The
            // loader of that key gives the folder the add-in, tasks and interop assemblies and
            // their satellites are copied from. A path whose only backslash is its first
            // character, or that has none, copies nothing.
            if (ilast <= 0) return;
            string registryPathArx32 = pArxPath.Substring(0, ilast + 1);
            registryPathArx32 += ARX_20;
            string addinPath = GetAddinPath(registryPathArx32);
            string sAddinFilePath = Path.GetDirectoryName(addinPath);

            // Created here so the copies have a destination; if creation failed, the empty path
            // makes each CopyFile return false.
            string sApplicationPLuginsPath = AutoCADMirilixPluginsPath(true);

            try
            {
                // copy the 2.0 addin
                CopyFile(ACAD_20_ADDIN_NAME, sAddinFilePath, sApplicationPLuginsPath);
                CopyFile(ACAD_20_TASKS_DLL_NAME, sAddinFilePath, sApplicationPLuginsPath);
                CopyFile(MIRILIX_INTEROP_ACAD, sAddinFilePath, sApplicationPLuginsPath);
                // copy the localized dlls
                CopyLocalizedFiles(ACAD_20_ADDIN_NAME, sAddinFilePath, sApplicationPLuginsPath);
            } catch (Exception e)
            {
                AdminManager.log.Err(null,null,e);
            }


        }

        /// <summary>
        /// Virtual so a derived plugin can write a different loader; the base copies the source
        /// LOADER value unchanged.
        /// </summary>
        protected virtual void UpdateLoaderRegKey(RegistryKey pRegSrc, RegistryKey pRegDest)
        {
            pRegDest.SetValue(REG_KEY_ARX_LOADER, pRegSrc.GetValue(REG_KEY_ARX_LOADER));
        }

        private void UpdateRegDest(RegistryKey regSrc, RegistryKey regDest)
        {
            // Copies description, load control, loader and managed values into one user's key,
            // drops any Remove value, then closes only the destination; the source stays open
            // because AddMenu reuses it for every user.
            regDest.SetValue(REG_KEY_ARX_DESCRIPTION, regSrc.GetValue(REG_KEY_ARX_DESCRIPTION));
            regDest.SetValue(REG_KEY_ARX_LOADCTRLS_KEY, regSrc.GetValue(REG_KEY_ARX_LOADCTRLS_KEY));
            UpdateLoaderRegKey(regSrc, regDest);
            regDest.SetValue(REG_KEY_ARX_MANAGED, regSrc.GetValue(REG_KEY_ARX_MANAGED));
            try
            {
                if (regDest.GetValue(REG_KEY_ARX_REMOVE) != null)
                    regDest.DeleteValue(REG_KEY_ARX_REMOVE);
            }
            catch (Exception e)
            {
                AdminManager.log.Err(null,null,e);
            }
            regDest.Close();
        }
        protected string GetInstallFolder()
        {
            // Takes the parent of the ProgramData product folder and appends a fixed product
            // subfolder; for year-based versions the year is put in front of that subfolder, so
            // C:\ProgramData\V\<product>\... becomes C:\ProgramData\V\<year>\<product>\...
            string location = Directory.GetParent(Win32Util.ProgramDataProductFolder).FullName;
            location = Path.Combine(location, @"Pushbutton PDF\AutoCAD");
            if (Is2016OrAfter())
            {
                location = location.Replace(@"\Pushbutton PDF", @"\" + m_sYear + @"\Pushbutton PDF");
            }            
            return location;
        }

		private bool AddMenu(RegistryKey pKey, string pArxPath)
		{
			// The user's host key only serves as a presence check and is closed at once; the
			// plugin file copies and registration writes that follow run again for every user that
			// calls in.
			if (pKey == null)
				return (false);
			pKey.Close();

            CopyFilesToAutocadPluginFolder(pArxPath);

            // Get the ARX info from the lower registry.  We can create a key under the
            // system, but not system\software, so we do an additional registry change.
            RegistryKey keyAcadSubAppSrc = Registry.LocalMachine.OpenSubKey(pArxPath);

            // The ARX source key stays open through this loop because UpdateRegDest reads it for
            // every destination key.
            List<string> paths = GetAcadAppDataPaths();
            foreach( string acadAppDataPath in paths )
            {
                AdminManager.log.Log("AutoCADPlugin.AddMenu AcadAppDataPath = "+acadAppDataPath);

                string sRegDestSubPath = RegKeyArxSubPath();
                if( !String.IsNullOrEmpty(acadAppDataPath) && Directory.Exists(acadAppDataPath) )
                {
                    if (ForAllUsers)
                    {
                        // Each existing roamable root triggers a write of the registration into
                        // every user hive, not only the user owning that path.
                        List<RegistryKey> keyList = CreateUserSubKey(m_sRegKeyPathCU + sRegDestSubPath);
                        foreach (RegistryKey keyDest in keyList)
                        {
                            UpdateRegDest(keyAcadSubAppSrc, keyDest);
                        }
                    }
                    else
                    {
                        RegistryKey keyDest = Registry.CurrentUser.CreateSubKey(m_sRegKeyPathCU + sRegDestSubPath);
                        UpdateRegDest(keyAcadSubAppSrc, keyDest);
                    }
                }
            }
            keyAcadSubAppSrc.Close();

            string cuiFilesLocation = GetInstallFolder();

            // Process the CUI Files.
            foreach (string acadAppDataPath in paths)
            {
                // The last folder of the roamable root is the host's language code: ...\deu maps
                // to de and uses Menus\de\ for the ribbon file, while enu or any unlisted code
                // falls back to Menus\.
                string CurrentCulture = new DirectoryInfo(acadAppDataPath).Name;

                string sFileSrc = cuiFilesLocation + @"\Menus\";
                string sSrcCUIX = string.Empty;

                switch (CurrentCulture.ToLower())
                {
                    case "deu":
                        CurrentCulture = "de";
                        break;
                    case "esp":
                        CurrentCulture = "es";
                        break;
                    case "fra":
                        CurrentCulture = "fr";
                        break;
                    case "ita":
                        CurrentCulture = "it";
                        break;
                    case "jpn":
                        CurrentCulture = "ja";
                        break;
                    case "kor":
                        CurrentCulture = "ko";
                        break;
                    default:
                        CurrentCulture = string.Empty;
                        break;
                }

                if (string.IsNullOrEmpty(CurrentCulture))
                {
                    sSrcCUIX = cuiFilesLocation + @"\Menus\";
                }
                else
                {
                    sSrcCUIX = cuiFilesLocation + @"\Menus\" + CurrentCulture + @"\";
                }

                string sFileDest = acadAppDataPath + @"\Support\";

                string sPMPSourcePath = cuiFilesLocation + @"\PC3\";
                string sPMPDestPath = acadAppDataPath + @"\Plotters\PMP Files\";

                // Bitmaps always come from the base Menus folder, and only the ribbon menu uses
                // the culture folder; small bitmaps take their 16-size names and the ribbon file
                // takes the partial menu name the main files reference.
                LocalizationUtil.CopyLocalizedFile(sFileSrc + BB_PDF_SM_BMP, sFileDest + BB_PDF_16_BMP, true);
                LocalizationUtil.CopyLocalizedFile(sFileSrc + BB_PDF_LG_BMP, sFileDest + BB_PDF_LG_BMP, true);
                LocalizationUtil.CopyLocalizedFile(sFileSrc + BB_SET_SM_BMP, sFileDest + BB_SET_16_BMP, true);
                LocalizationUtil.CopyLocalizedFile(sFileSrc + BB_SET_LG_BMP, sFileDest + BB_SET_LG_BMP, true);
                LocalizationUtil.CopyLocalizedFile(sFileSrc + BB_BAT_SM_BMP, sFileDest + BB_BAT_16_BMP, true);
                LocalizationUtil.CopyLocalizedFile(sFileSrc + BB_BAT_LG_BMP, sFileDest + BB_BAT_LG_BMP, true);
                LocalizationUtil.CopyLocalizedFile(sFileSrc + BB_OLP_SM_BMP, sFileDest + BB_OLP_16_BMP, true);
                LocalizationUtil.CopyLocalizedFile(sSrcCUIX + BB_MENU_RIBBON_CUIX, sFileDest + BB_MENU_CUIX, true);

                AdminManager.log.Log("AutoCADPlugin.AddMenu copy " + sSrcCUIX + "PbPDF.Ribbon10.cuix to " + sFileDest + BB_MENU_CUIX);

                string[] pmpFiles = new[] { BB_PSDRV_PMP,
                                          BB_DWFDRV_PMP };
                // Plotter files are copied only where absent, into each profile's PrinterDescDir;
                // sPMPDestPath is used only when the profiles key cannot be opened.
                ProcessPMPFiles(false, sPMPSourcePath, sPMPDestPath, pmpFiles);

                // Remove output files from previous install
                File.Delete(sFileDest + BB_MENU_MNR);
                File.Delete(sFileDest + BB_MENU_MNC);
            }
            return (true);
        }

        private void RemovePreviousSideBySidePlugins()
        {
            // Runs only when RevuVersions holds exactly one entry. The side-by-side flag is raised
            // during the deletions and then set back to its earlier value rather than to false, so
            // a caller that already had it set keeps it.
            if (AdminSubManager.RevuVersions.Count != 1)
            {
                return;
            }

            var versionsToRemove = new List<string>();
            versionsToRemove.Add("2016");
            versionsToRemove.Add("2017");
            var isRemoving = m_bIsRemovingSideBySidePluginMenus;
            m_bIsRemovingSideBySidePluginMenus = true;
            foreach (var version in versionsToRemove)
            {
                // An explicit year only changes which registration subkey is removed; the plotter
                // and menu steps still use this plugin's own paths.
                DoDeleteMenus(version);
            }
            m_bIsRemovingSideBySidePluginMenus = isRemoving;
        }

		protected bool DoAddMenus( string pArxPath )
		{
			try
			{
				AdminManager.log.Begin("AutoCADPlugin.AddMenus");
                ForAllUsers = true; // Make sure that the ARX path is under Local Machine so it works for all users.

                // Older side-by-side registrations are removed before the new ones are written.
                RemovePreviousSideBySidePlugins();

                // The setter keeps true only for an administrator, so a non-admin run takes the
                // current-user branch.
                if (ForAllUsers)
                {
                    List<RegistryKey> liste = OpenUserSubKey(m_sRegKeyPathCU, false);
                    foreach (RegistryKey key in liste)
                    {
                        AddMenu(key, pArxPath);
                    }
                }
                else
                {
                    RegistryKey key = Registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU);
                    AddMenu(key, pArxPath);
                }

                // Insert menus into - <UserSpecified>\AutoCAD ####\ENU\Support\Menu Groups.
                // by default the user has two mnu(c) files but we need to kick about on the
                // <MenuFiles> Entry. It is not enough to see this entry in the registry
                // we have to see it in the Acad.cui File.
                List<string> paths = GetAcadAppDataPaths();
                // Each main customization file present in Support, plus the mechanical one in its
                // own folder, gets a reference to the copied partial menu; files that are missing
                // are skipped by CallProcessCUI.
                foreach (string sAcadAppDataPath in paths)
                {
                    string pbPDFCuix = Path.Combine(sAcadAppDataPath, ACAD_DEST_FOLDER_MENUS, BB_MENU_CUIX);
                    _cuixFiles.ForEach(cuixFile =>
                        CallProcessCUI(sAcadAppDataPath, ACAD_DEST_FOLDER_MENUS, cuixFile, pbPDFCuix, true));
                    CallProcessCUI(sAcadAppDataPath, ACAD_MECHANICAL_DEST_FOLDER_CUIX, ACAD_MECHANICAL_CUI, pbPDFCuix, true);
				} // for each path

				// False is returned only when an exception reaches this method.
				return(true);
			} // try
			catch( Exception ex )
			{
				AdminManager.log.Err(null,null, ex);
				return (false);
			} // catch
			finally
			{
				AdminManager.log.End();
			}
		}

        /// <summary>
        /// Removes the subkey named by the sub-path prefix plus the year under a user's
        /// Applications key, checking for it first so an absent key is not an error; the parent key
        /// is closed whether deletion worked or not.
        /// </summary>
        private void RemoveAcadAddinRegKey(RegistryKey pRegDest, string year)
        {
            if (pRegDest != null)
            {
                try
                {
                    string sDelete = "PushbuttonPDF" + year;
                    RegistryKey regSubKey = pRegDest.OpenSubKey(sDelete, false);
                    if (regSubKey != null)
                    {
                        regSubKey.Close();
                        pRegDest.DeleteSubKeyTree(sDelete);
                    }
                }
                catch (Exception ex)
                {
                    AdminManager.log.Err(null, null, ex);
                }
                pRegDest.Close();
            }
        }

        protected bool DoDeleteMenus(string pYear="")
		{
			try
			{
                ForAllUsers = true; // Make sure that the ARX path is under Local Machine so it works for all users.
                // When the machine-wide host key is missing nothing is done and true is returned.
                // An empty pYear stands for this plugin's own year.
                RegistryKey regKey3 = Registry.LocalMachine.OpenSubKey(m_sRegKeyPathLM);
                if (regKey3 != null)
                {
                    regKey3.Close();
                    string sRegDestSubPath = @"\Applications";

                    if (ForAllUsers)
                    {
                        // CreateUserSubKey makes the Applications key where absent, so each user
                        // hive yields a key to check.
                        List<RegistryKey> liste = CreateUserSubKey(m_sRegKeyPathCU + sRegDestSubPath );
                        foreach (RegistryKey key in liste)
                        {
                            RemoveAcadAddinRegKey(key, String.IsNullOrEmpty(pYear) ? m_sYear : pYear);
                        }
                    }
                    else
                    {
                        RegistryKey key = null;
                        if (String.IsNullOrEmpty(pYear))
                        {
                            key = Registry.CurrentUser.CreateSubKey(m_sRegKeyPathCU + sRegDestSubPath);
                        }
                        else
                        {
                            // With a year given the key is only opened for writing; if it is
                            // absent, RemoveAcadAddinRegKey receives null and does nothing.
                            key = Registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU + sRegDestSubPath, true);
                        }
                        RemoveAcadAddinRegKey(key, String.IsNullOrEmpty(pYear) ? m_sYear : pYear);
                    }

                    List<string> paths = GetAcadAppDataPaths();
					for(int i = 0; i < paths.Count; i++)
					{
					    string sAcadAppDataPath = paths[i];
					    // Needed because the plotter path below is joined by string concatenation.
					    if (!sAcadAppDataPath.EndsWith("\\"))
					        sAcadAppDataPath += "\\";
                        //--------------------------------------------
                        // Process the PMP files.
					    string sPMPDestPath = sAcadAppDataPath + @"Plotters\PMP Files\";
					    string[] pmpFiles = new[] { BB_PSDRV_PMP, 
                                                    BB_DWFDRV_PMP };
					    // Delete mode: files go only if present and on drive C:.
					    ProcessPMPFiles(true, null, sPMPDestPath, pmpFiles);

                        //--------------------------------------------
                        // Process the CUI Files.
					    string pbPDFCuix = Path.Combine(sAcadAppDataPath, ACAD_DEST_FOLDER_MENUS, BB_MENU_CUIX);
                        _cuixFiles.ForEach(cuixFile =>
                            CallProcessCUI(sAcadAppDataPath, ACAD_DEST_FOLDER_MENUS, cuixFile, pbPDFCuix, false));
                        CallProcessCUI(sAcadAppDataPath, ACAD_MECHANICAL_DEST_FOLDER_CUIX, ACAD_MECHANICAL_CUI, pbPDFCuix, false);
                    } // for each path

                    return (true);
                }
                return (true);
			} // try
			catch( Exception ex )
			{
				AdminManager.log.Err(null,null,ex);
				return (false);
			} // catch
			finally
			{
				AdminManager.log.End();
			} // finally
		}

        private void CallProcessCUI(string acadAppDataPath, string cuixFileFolder, string cuixFileName, string pbPDFCuix, bool isInstalling)
        {
            // Runs the host customization step only when <root>\<folder>\<name> exists.
            string acadCuix = Path.Combine(acadAppDataPath, cuixFileFolder, cuixFileName);
            if (File.Exists(acadCuix))
                ProcessCUI(acadCuix, pbPDFCuix, isInstalling);
        }

        public void DoUninstallMenus( String acadCurrUserPath )
        {
            try
            {
                String acadUserProfileCurrentUser = Environment.GetEnvironmentVariable("USERPROFILE");
                String acadAppDataRelativePath = acadCurrUserPath.Replace(acadUserProfileCurrentUser, String.Empty);

                String acadUsersPath = Environment.GetEnvironmentVariable("USERPROFILE");
                DirectoryInfo acadUsersParent = new System.IO.DirectoryInfo(acadUsersPath).Parent;
                DirectoryInfo[] acadUsers = acadUsersParent.GetDirectories();

                foreach (DirectoryInfo acadUser in acadUsers)
                {
                    String acadUserPath = acadUser.FullName;
                    String acadAppDataUserPath = acadUserPath + acadAppDataRelativePath + ACAD_DEST_FOLDER_MENUS;
                    if (Directory.Exists(acadAppDataUserPath))
                    {
                        File.Delete(Path.Combine(acadAppDataUserPath, BB_PDF_16_BMP));
                        File.Delete(Path.Combine(acadAppDataUserPath, BB_PDF_LG_BMP));
                        File.Delete(Path.Combine(acadAppDataUserPath, BB_SET_16_BMP));
                        File.Delete(Path.Combine(acadAppDataUserPath, BB_SET_LG_BMP));
                        File.Delete(Path.Combine(acadAppDataUserPath, BB_BAT_16_BMP));
                        File.Delete(Path.Combine(acadAppDataUserPath, BB_BAT_LG_BMP));
                        File.Delete(Path.Combine(acadAppDataUserPath, BB_OLP_16_BMP));
                        File.Delete(Path.Combine(acadAppDataUserPath, BB_MENU_CUIX));
                    }
                } // for each path
                return;
            } // try
            catch (Exception ex)
            {
                AdminManager.log.Err(null, null, ex);
                return;
            } // catch
            finally
            {
                AdminManager.log.End();
            }
        }
		#endregion

        protected bool IsYearMatch(string pDescription)
        {
            // && binds tighter than ||. The result is true when the description has a 2,
            // Is2016OrAfter is true and the description contains m_sYear. It is also true when
            // there is no 2 and Is2016OrAfter is false; every other mix is false.
            return pDescription.Contains( "2" ) && Is2016OrAfter() && pDescription.Contains(m_sYear) ||
                   !pDescription.Contains("2") && !Is2016OrAfter();
        }

        protected virtual string RegKeyArxSubPath(string pYear = "")
        {
            // An empty argument falls back to m_sYear: with m_sYear nn this gives
            // \Applications\<prefix>nn, and with no year at all the bare sub-path.
            string sYear = String.IsNullOrEmpty(pYear) ? m_sYear : pYear;
            string sSubPath = REG_KEY_ARX_SUBPATH;
            if (!String.IsNullOrEmpty(sYear) && pYear != "2015")
                sSubPath += sYear;
            return sSubPath;
        }
        protected RegistryKey RegKeyAcadApp()
        {
            // UpdateKeyPath may rewrite the year-less path before it is opened; the result is null
            // when the key is absent, otherwise an open key that the caller receives.
            string sRegKey = REG_KEY_ACAD_APP_NO_YEAR;
            UpdateKeyPath(ref sRegKey);
            return Registry.LocalMachine.OpenSubKey(sRegKey);
        }

        protected bool ProcessCUI(string pAcadCUIFile, string pPartialCUIFile, bool pInstall)
        {
            AdminManager.log.Log("AutoCADPlugin.ProcessCUI");

            // Hands the host executable location, the main and partial file paths and the install
            // flag to CUIInvoker. True is returned whenever the key exists, even if the invocation
            // threw and was logged; false only when the key is missing.
            RegistryKey key = Registry.LocalMachine.OpenSubKey(m_sRegKeyPathLM);
            if (key != null)
            {
                try
                {
                    // Run AutoCAD /customize completing the command.
                    string sAcad = (string)key.GetValue("Location");
                    key.Close();

                    CUIInvoker cuiInvoker = new CUIInvoker();
                    cuiInvoker.Do(pInstall, sAcad, pAcadCUIFile, pPartialCUIFile, false);
                }
                catch (Exception ex)
                {
                    AdminManager.log.Err(null, null, ex);
                }
                return true;
            }

            return false;
        }

        private static void CopyFiles(Core.Utilities.GUI.IProgressCallback callback, string[] files)
        {
            // Merge copies only files absent at the destination; All deletes an existing copy
            // first, ignoring delete errors, then copies. Any other mode copies nothing. Each call
            // moves progress on by 25 however many files were copied.
            foreach (string sPMPFile in files)
            {
                string sPMPSrc;
                string sPMPDest;
                switch (m_eCopy)
                {
                    case CopyFilesEnum.Merge:
                        sPMPSrc = Path.GetFileName(sPMPFile);
                        // Plain concatenation relies on the trailing backslash DoProcessCopyPC3
                        // added to the destination.
                        sPMPDest = m_sCopyPC3Dest + sPMPSrc;

                        if (!File.Exists(sPMPDest))
                        {
                            FormProgress.SetText(callback, Resources.ProgressCopyFiles + sPMPSrc);
                            File.Copy(sPMPFile, m_sCopyPC3Dest + sPMPSrc, true);
                        }
                        break;
                    case CopyFilesEnum.All:
                        sPMPSrc = Path.GetFileName(sPMPFile);
                        sPMPDest = m_sCopyPC3Dest + sPMPSrc;
                        try
                        {
                            if (File.Exists(sPMPDest))
                                File.Delete(sPMPDest);
                        }
                        catch
                        {
                        }
                        FormProgress.SetText(callback, Resources.ProgressCopyFiles + sPMPSrc);
                        File.Copy(sPMPFile, m_sCopyPC3Dest + sPMPSrc, true);
                        break;
                }
            }
            FormProgress.Inc(callback, 25);
        }

        private static void DoProcessCopyPC3(object status)
        {
            // Progress-form worker that always copies from the default PC3 folder, in three
            // passes: PS configuration files, the PS plotter model, then the DWF files. Progress
            // runs 0 to 100, and three passes at 25 plus a final 10 reach 85 before End. Result 0
            // marks success and 2 failure, with the error also shown in a message box owned by the
            // form.
            Application.DoEvents();
            Core.Utilities.GUI.IProgressCallback callback = status as Core.Utilities.GUI.IProgressCallback;
            try
            {
                if (callback != null)
                    callback.Begin(0, 100);

                string sPMPPath = AutoCADPlugin.GetPC3Folder(true);
                // Adds the separator CopyFiles needs; the finally block clears the field, so each
                // run starts from the value CopyPC3FilesToFolder set.
                m_sCopyPC3Dest += @"\";
                string[] sPMPFiles = Directory.GetFiles(sPMPPath,"Mirilix PS*.pc3");
                CopyFiles(callback, sPMPFiles);

                sPMPFiles = Directory.GetFiles(sPMPPath, AutoCADPlugin.BB_PSDRV_PMP);
                CopyFiles(callback, sPMPFiles);

                sPMPFiles = Directory.GetFiles(sPMPPath, "Mirilix DWF*.*");
                CopyFiles(callback, sPMPFiles);

                callback.Result = 0; // Success

                FormProgress.Inc(callback, 10);
                Thread.Sleep(100);
            }
            catch (Exception ex)
            {
                callback.Result = 2; // Failed;
                MessageBox.Show(callback as FormProgress, Resources.ErrorCopyFiles + ex.Message,
                    Resources.ErrorCopyFilesTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                AdminManager.log.Err("DoProcessCopyPC3", null, ex);
            }
            finally
            {
                m_sCopyPC3Dest = null;
                if (callback != null)
                    callback.End();
            }
            Application.DoEvents();
        }

        public static bool CopyPC3FilesToFolder(IWin32Window pOwner, string pDestFolder, CopyFilesEnum pCopy)
        {
            try
            {
                // The statics must be set before ProgressShow starts the worker that reads them;
                // true comes back only when the form reports Result 0.
                m_sCopyPC3Dest = pDestFolder;
                m_eCopy = pCopy;
                FormProgress form = FormProgress.ProgressShow(pOwner,
                    new WaitCallback(DoProcessCopyPC3), Resources.ProgressCopyPC3Files);
                Application.DoEvents();

                return (form.Result == 0);
            }
            catch (Exception ex)
            {
                AdminManager.log.Err("AutoCADPlugin.CopyPC3FilesToFolder", null, ex);
                return false;
            }
        }

        public static string GetPC3Folder(bool pDefault)
        {
            // The default is the ProgramData product folder plus the PC3 subpath. When pDefault is
            // false, an admin reads PC3Path from each user's key and the last user with a value
            // wins; otherwise only the current user's value can replace the default.
            string sPath = Path.Combine(Win32Util.ProgramDataProductFolder,
                                        @"Pushbutton PDF\AutoCAD\PC3");

            if (!pDefault)
            {
                if (EnvironmentUtil.IsLoggedInUserAdmin)
                {
                    List<RegistryKey> keyList = OpenUserSubKey(REG_KEY_ACAD_APP, false);
                    foreach (RegistryKey key in keyList)
                    {
                        sPath = DoGetRegValue(key, "PC3Path", sPath);
                    }
                }
                else
                {
                    RegistryKey key = Registry.CurrentUser.OpenSubKey(REG_KEY_ACAD_APP);
                    sPath = DoGetRegValue(key, "PC3Path", sPath);
                }
            }

            return (sPath);
        }

        /// <summary>
        /// Main customization files looked up in each Support folder, in this order, by DoAddMenus
        /// and DoDeleteMenus.
        /// </summary>
        protected List<string> _cuixFiles = new List<string>() {
                                                ACAD_CIVIL_3D, ACAD_PLANT3D_CUI, ACAD_MEP_CUI,
                                                ACAD_ARCHITECTURE_CUI, ACAD_MENU_CUI };

        private bool _forAllUsers;
        /// <summary>
        /// Setting true only holds for an administrator: for a non-admin, assigning true leaves
        /// false, so callers that force it still fall back to the current user. Assigning false
        /// always gives false.
        /// </summary>
        private bool ForAllUsers
        {
            get { return _forAllUsers; }
            set
            {
                _forAllUsers = value;
                if (_forAllUsers)
                {
                    _forAllUsers = EnvironmentUtil.IsLoggedInUserAdmin;
                }
            }
        }
    }
	#endregion
}
