/*
 * Runs as an AutoCAD extension. Initialize reads registry entries to decide whether the external
 * publishing component is installed, and only then registers tasks and opens the shared
 * PushbuttonPub connection. The static flag m_bBBPbPub is set once that connection succeeds, and
 * each command checks it, so commands do nothing when the component is absent. Each command
 * delegates to a private worker that makes one publisher call, treats a return other than 1 as
 * failure and writes a resource message to the command line; exceptions go to ReportCriticalError.
 * The remaining helpers read and write registry strings and edit CUIX customization files to strip
 * 3D ribbon, toolbar, menu and macro entries on older releases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Customization;
using Microsoft.Win32;
using Mirilix.AcadAddin.Common;

namespace Mirilix.Acad19Addin
{
    /// <summary>
    /// AutoCAD calls Initialize when the assembly loads and Terminate at shutdown through
    /// IExtensionApplication; all connection state lives in static fields, so it is shared by every
    /// instance of this class.
    /// </summary>
    public class ACadAddin : IExtensionApplication
    {
        /// <summary>
        /// Single publisher connection created by ConnectToPlugin and released by
        /// DisconnectFromPlugin; the command workers dereference it without a null check and rely
        /// on m_bBBPbPub being true.
        /// </summary>
        static SelviDex.PushbuttonPub m_oBBPbPub = null;
        /// <summary>
        /// Filled from PushbuttonPub.Version during ConnectToPlugin and formatted into the first
        /// bsiList line.
        /// </summary>
        static string m_sVersion = "";
        /// <summary>
        /// Result of CheckPluginInstalled; Initialize reads it to decide whether to add tasks and
        /// connect.
        /// </summary>
        static bool m_bIsPluginInstalled = false;
        /// <summary>
        /// Becomes true only on the last line of ConnectToPlugin, so a failed connect leaves every
        /// command disabled and makes Terminate skip the disconnect.
        /// </summary>
        static bool m_bBBPbPub = false;

        // Ribbon ID
        const string ROW_FROM_OUTPUT_TAB_ID = "ID_RBN";
        /// <summary>
        /// Element IDs looked up in the add-in's customization file by the Erase3d helpers; a
        /// missing element makes the lookup return null, and the helpers skip it.
        /// </summary>
        const string MENU_ID = "ID_mnuMirilix";
        /// <summary>
        /// The four macro IDs from here down are what Erase3dCommands removes.
        /// </summary>
        const string CREATE_3D_COMMAND_ID = "MMU_201_13250";
        const string CREATE_U3D_COMMAND_ID = "MMU_201_C8E5D";
        const string COPY_TO_CLIPBOARD_COMMAND_ID = "MMU_201_2539F";
        const string SETTINGS_3D_COMMAND_ID = "MMU_201_86094";
        /// <summary>
        /// Erase3dToolbar removes only the first ID in this list that resolves to a toolbar.
        /// </summary>
        static List<string> _toolbarElementIds = new List<string> { "TBU_201_4D5A1", "TBU_210_2010F", "TBU_210_30965", "TBU_210_EDAA8", "TBU_210_F566C", "TBU_210_D357B" };
        /// <summary>
        /// Erase3dItemsFromMenu removes each of these items that still exists under the MENU_ID
        /// menu.
        /// </summary>
        static List<string> _menuElementIds = new List<string>
        {"PMIU_201_72A5E","PMIU_201_1FFF6","PMIU_201_DA765","PMIU_201_BFF89","PMIU_210_FCB8C","PMIU_210_1F4BE","PMIU_210_8B13D",
        "PMIU_210_D7FCA","PMIU_210_72EC0","PMIU_210_B6430","PMIU_210_8E9AE","PMIU_210_03F6D","PMIU_210_DDEB9","PMIU_210_1E205",
        "PMIU_210_EA3D7","PMIU_210_86151","PMIU_210_B092F","PMIU_210_4C034","PMIU_210_9FC4A","PMIU_210_2462B","PMIU_210_03A51",
        "PMIU_210_8F661","PMIU_210_7BB70","PMIU_210_57D0A"};

        #region Constructor - Destructor

        public ACadAddin() { }

        #endregion

        #region Private Methods
        /// <summary>
        /// First initialization step. No dependencies to other extensions, especially not the AcMgd or AcDb dlls. 
        /// No database operations. No editor operations.
        /// </summary>
        private void AddTasks()
        {
            // Runs only when the component is installed, and before ConnectToPlugin in Initialize.
            Mirilix.Acad19Tasks.AcadTasks.AddTasks();
        }
        #endregion

        #region IExtensionApplication Members

        public void Initialize()
        {
            try
            {
                // Must come first: it sets m_bIsPluginInstalled, which the branch below reads.
                CheckPluginInstalled();

                // Register the change profile events
                Autodesk.AutoCAD.ApplicationServices.Core.Application.UserConfigurationManager.CurrentProfileReset += UserConfigurationManager_CurrentProfileReset;
                // Both handlers are empty; they are subscribed here and unsubscribed in Terminate.
                Autodesk.AutoCAD.ApplicationServices.Core.Application.UserConfigurationManager.CurrentProfileChanged += UserConfigurationManager_CurrentProfileChanged;

                // When the component is not installed, nothing connects and m_bBBPbPub stays
                // false.
                if (m_bIsPluginInstalled)
                {
                    AddTasks();
                    ConnectToPlugin();
                }

                // Set only when still null, so a value stored earlier is kept.
                if (Interop.acad.AutocadUtilities.AcadVersion == null)
                {
                    Interop.acad.AutocadUtilities.AcadVersion = Autodesk.AutoCAD.ApplicationServices.Core.Application.Version.ToString();
                }
            }
            catch (System.Exception ex)
            {
                // Any exception above lands here, including one thrown by AppConnect, giving a
                // command-line message plus the error dialog.
                ReportCriticalError(ex.Message);
            }
        }

        public void Terminate()
        {
            try
            {
                //Cleanup events
                Autodesk.AutoCAD.ApplicationServices.Core.Application.UserConfigurationManager.CurrentProfileReset -= UserConfigurationManager_CurrentProfileReset;
                Autodesk.AutoCAD.ApplicationServices.Core.Application.UserConfigurationManager.CurrentProfileChanged -= UserConfigurationManager_CurrentProfileChanged;
                // Disconnects only if ConnectToPlugin ran to completion.
                if (m_bBBPbPub)
                {
                    DisconnectFromPlugin();
                }
            }
            catch
            {
                //its closing anyway
                ReportCriticalError(null);
            }
        }

        private void ConnectToPlugin()
        {
            m_oBBPbPub = new SelviDex.PushbuttonPub();
            // The flag is set only after AppConnect and the version read succeed; if either
            // throws, the exception propagates to Initialize and commands stay disabled.
            m_oBBPbPub.AppConnect("AutoCAD19", Windows.Utilities.Brand.BrandManager.SubProductAcadPlugin + " 19", Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication);
            m_sVersion = SelviDex.PushbuttonPub.Version;
            m_bBBPbPub = true;
        }

        private void DisconnectFromPlugin()
        {
            // Nulling the instance after AppDisconnect turns a second call into a no-op even
            // though the flag stays set.
            if ((m_bBBPbPub) && (m_oBBPbPub != null))
            {
                m_oBBPbPub.AppDisconnect();
                m_oBBPbPub = null;
            }
        }

        private void UserConfigurationManager_CurrentProfileReset(object sender, Autodesk.AutoCAD.ApplicationServices.ProfileEventArgs e) { }

        private void UserConfigurationManager_CurrentProfileChanged(object sender, Autodesk.AutoCAD.ApplicationServices.ProfileEventArgs e) { }

        #endregion

        #region Private Properties

        IntPtr AcadWinPtr
        {
            get
            {
                // Main window handle rebuilt through Int64; it is passed to each publisher call
                // that takes a window.
                IntPtr lWinPtr = new IntPtr(Autodesk.AutoCAD.ApplicationServices.Core.Application.MainWindow.Handle.ToInt64());
                return lWinPtr;
            }
        }

        #endregion

        #region Command Methods

        /// <summary>
        /// CommandFlags.Session runs the command in application context rather than in a single
        /// document's context; the output is the formatted version line, the fixed resource lines
        /// each ending in a newline, and a closing "-" line.
        /// </summary>
        [CommandMethod("bsiList", CommandFlags.Session)]
        public void BSIList()
        {
            if (m_bBBPbPub)
            {
                CmdLineMessage(string.Format(Properties.Resources.STR_BSILIST_MSG1, m_sVersion) + "\n");
                CmdLineMessage(Properties.Resources.STR_BSILIST_MSG2 + "\n");
                CmdLineMessage(Properties.Resources.STR_BSILIST_MSG3 + "\n");
                CmdLineMessage(Properties.Resources.STR_BSILIST_MSG11 + "\n");
                CmdLineMessage(Properties.Resources.STR_BSILIST_MSG4 + "\n");
                CmdLineMessage(Properties.Resources.STR_BSILIST_MSG6 + "\n");
                CmdLineMessage(Properties.Resources.STR_BSILIST_MSG7 + "\n");
                CmdLineMessage(Properties.Resources.STR_BSILIST_MSG8 + "\n");
                CmdLineMessage(Properties.Resources.STR_BSILIST_MSG9 + "\n");
                CmdLineMessage(Properties.Resources.STR_BSILIST_MSG10 + "\n");
                CmdLineMessage("-\n");
            }
        }

        [CommandMethod("bsiPDF", CommandFlags.Session)]
        public void BSIPDF()
        {
            if (m_bBBPbPub)
            {
                BSIPDF_private();
            }
        }

        private void BSIPDF_private()
        {
            try
            {
                // The flag value steers which SaveToPDF overload runs: 0 with two selected layouts
                // passes that array; 0 with none, or any nonzero value, uses the window-only
                // overload.
                int lFlags = m_oBBPbPub.WhatToPlot();

                if (lFlags == 0) //is a layout tab selected
                {
                    string[] selectedLayouts = AcadAddin.Common.Utilities.GetSelectedLayouts();
                    //if nothing is selected then none of the layouts in the drop down of
                    //the print manager are selected neither. 
                    if (selectedLayouts.Length > 0)
                    {
                        // A return of 1 means success; any other value only prints the error
                        // message, with no exception.
                        if (m_oBBPbPub.SaveToPDF(AcadWinPtr, selectedLayouts) != 1)
                            CmdLineMessage(Properties.Resources.ERR_STR_CREATING_FILE);
                    }
                    else
                    {
                        if (m_oBBPbPub.SaveToPDF(AcadWinPtr) != 1)
                            CmdLineMessage(Properties.Resources.ERR_STR_CREATING_FILE);
                    }
                }
                else
                {
                    if (m_oBBPbPub.SaveToPDF(AcadWinPtr) != 1)
                        CmdLineMessage(Properties.Resources.ERR_STR_CREATING_FILE);
                }
            }
            catch
            {
                ReportCriticalError(Properties.Resources.ERR_STR_CREATING_FILE_EXP);
            }
        }

        [CommandMethod("bsiSave", CommandFlags.Session)]
        public void BSISave()
        {
            if (m_bBBPbPub)
            {
                BSISave_private();
            }
        }

        private void BSISave_private()
        {
            try
            {
                // Prompting needs an active document with an editor; without one the command ends
                // silently.
                if (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument != null &&
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.Count > 0 &&
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor != null)
                {
                    Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
                    // AllowSpaces false makes a space end the answer, and the default is "N".
                    PromptStringOptions keywordPopup = new PromptStringOptions("\n" + Properties.Resources.STR_PROPT_FOR_FILENAME + "[Y/N]:");
                    keywordPopup.AllowSpaces = false;
                    keywordPopup.DefaultValue = "N";
                    PromptResult result = ed.GetString(keywordPopup);
                    if (result.Status == PromptStatus.OK)
                    {
                        bool lbOpenAfter = false;

                        // Lower-casing makes the prefix test case-insensitive: "Yes" gives true;
                        // "n", "no" or an empty answer leaves false.
                        if (!string.IsNullOrEmpty(result.StringResult))
                            lbOpenAfter = result.StringResult.ToLower().StartsWith("y");

                        PromptStringOptions fileName = new PromptStringOptions("\n" + Properties.Resources.STR_ENTER_FILENAME);
                        fileName.AllowSpaces = true;
                        // Default name is the drawing's name without its extension plus ".pdf",
                        // e.g. "Plan.dwg" becomes "Plan.pdf".
                        fileName.DefaultValue = Path.GetFileNameWithoutExtension(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Name) + ".pdf";
                        PromptResult sSaveAs = ed.GetString(fileName);
                        if (sSaveAs.Status == PromptStatus.OK)
                        {
                            // The entered path is split for SaveToFileName, e.g. "D:\Out\Plan.pdf"
                            // gives folder "D:\Out" and file "Plan.pdf".
                            string sFolderName = Path.GetDirectoryName(sSaveAs.StringResult);
                            string sFileName = Path.GetFileName(sSaveAs.StringResult);

                            if (m_oBBPbPub.SaveToFileName(AcadWinPtr, sFolderName, sFileName, lbOpenAfter) != 1)
                                CmdLineMessage(Properties.Resources.ERR_STR_CREATING_FILE);
                        }
                    }
                }
            }
            catch
            {
                ReportCriticalError(Properties.Resources.ERR_STR_CREATING_FILE_EXP);
            }
        }

        /// <summary>
        /// Same gate-then-delegate shape as the other commands; the worker reports through the
        /// express-view resource strings.
        /// </summary>
        public void BSIBluePrint()
        {
            if (m_bBBPbPub)
            {
                BSIBluePrint_private();
            }
        }

        private void BSIBluePrint_private()
        {
            try
            {
                if (m_oBBPbPub.ShowBluePrint(AcadWinPtr) != 1)
                    CmdLineMessage(Properties.Resources.ERR_STR_MIRILIX_EXPRESS);
            }
            catch
            {
                ReportCriticalError(Properties.Resources.ERR_STR_MIRILIX_EXPRESS_EXP);
            }
        }

        [CommandMethod("bsiSet", CommandFlags.Session)]
        public void BSISet()
        {
            if (m_bBBPbPub)
            {
                BSISet_private();
            }
        }

        private void BSISet_private()
        {
            try
            {
                if (m_oBBPbPub.ShowSettings(AcadWinPtr) != 1)
                    CmdLineMessage(Properties.Resources.ERR_STR_DISPLAY_SETTINGS);
            }
            catch
            {
                ReportCriticalError(Properties.Resources.ERR_STR_DISPLAY_SETTINGS_EXP);
            }
        }

        /// <summary>
        /// Both bsibatch and BSIBatchRedux end in a ShowBatchRedux call with the same error
        /// messages.
        /// </summary>
        [CommandMethod("bsibatch", CommandFlags.Session)]
        public void BSIBatch()
        {
            if (m_bBBPbPub)
            {
                BSIBatchRedux_private();
            }
        }

        private void BSIBatch_private()
        {
            try
            {
                if (m_oBBPbPub.ShowBatchRedux(AcadWinPtr) != 1)
                    CmdLineMessage(Properties.Resources.ERR_STR_DISPLAYING_BATCH);
            }
            catch
            {
                ReportCriticalError(Properties.Resources.ERR_STR_DISPLAYING_BATCH_EXP);
            }
        }

        /// <summary>
        /// Like bsibatch, this reaches ShowBatchRedux, here through BSIBatch_private.
        /// </summary>
        public void BSIBatchRedux()
        {
            if (m_bBBPbPub)
            {
                BSIBatch_private();
            }
        }

        private void BSIBatchRedux_private()
        {
            try
            {
                if (m_oBBPbPub.ShowBatchRedux(AcadWinPtr) != 1)
                    CmdLineMessage(Properties.Resources.ERR_STR_DISPLAYING_BATCH);
            }
            catch
            {
                ReportCriticalError(Properties.Resources.ERR_STR_DISPLAYING_BATCH_EXP);
            }
        }

        [CommandMethod("bsiHelp", CommandFlags.Session)]
        public void BSIHelp()
        {
            if (m_bBBPbPub)
            {
                BSIHelp_private();
            }
        }

        private void BSIHelp_private()
        {
            try
            {
                // ShowHelp2 takes no window handle, unlike the other dialog calls.
                if (m_oBBPbPub.ShowHelp2() != 1)
                    CmdLineMessage(Properties.Resources.ERR_STR_DISPLAYING_HEPLFILE);
            }
            catch
            {
                ReportCriticalError(Properties.Resources.ERR_STR_DISPLAYING_HEPLFILE_EXP);
            }
        }

        [CommandMethod("bsiAbout", CommandFlags.Session)]
        public void BSIAbout()
        {
            if (m_bBBPbPub)
            {
                BSIAbout_private();
            }
        }

        private void BSIAbout_private()
        {
            try
            {
                if (m_oBBPbPub.ShowAbout(AcadWinPtr) != 1)
                    CmdLineMessage(Properties.Resources.ERR_STR_DISPLAYING_ABOUT_SCREEN);
            }
            catch
            {
                ReportCriticalError(Properties.Resources.ERR_STR_DISPLAYING_ABOUT_SCREEN_EXP);
            }
        }

        [CommandMethod("bsiLog", CommandFlags.Session)]
        public void BSILog()
        {
            if (m_bBBPbPub)
            {
                BSILog_private();
            }
        }

        private void BSILog_private()
        {
            try
            {
                // ShowLog is static, so it does not touch m_oBBPbPub, though BSILog still gates it
                // on the connection flag.
                if (SelviDex.PushbuttonPub.ShowLog() != 1)
                    CmdLineMessage(Properties.Resources.ERR_STR_DSIPLAYING_LOG);
            }
            catch
            {
                ReportCriticalError(Properties.Resources.ERR_STR_DSIPLAYING_LOG_EXP);
            }
        }

        /// <summary>
        /// A null or empty message skips the command-line text, and the modal error box appears in
        /// every case; Terminate passes null.
        /// </summary>
        void ReportCriticalError(string pErrMsg)
        {
            if (!string.IsNullOrEmpty(pErrMsg))
            {
                CmdLineMessage(pErrMsg);
            }
            MessageBox.Show(Properties.Resources.STR_CRITICAL_ERROR_MSG, Properties.Resources.STR_CRITICAL_ERROR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Writes only when an active document has an editor, and adds no newline. Exceptions are
        /// swallowed, so callers inside catch blocks cannot throw from here.
        /// </summary>
        public static void CmdLineMessage(string str)
        {
            try
            {
                if (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument != null &&
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.Count > 0 &&
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor != null)
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(str);
            }
            catch
            {
            }
        }
        #endregion // Command methods 

        #region Private Methods

        /// <summary>
        /// Gets a string from the registry.
        /// </summary>
        /// <param name="pRootKey">root key</param>
        /// <param name="pSubKey">key to open</param>
        /// <param name="pKeyName">specific value</param>
        /// <returns></returns>
        string GetRegString(RegistryKey pRootKey, string pSubKey, string pKeyName)
        {
            // Returns null when the subkey is missing or when the value is absent or not a string,
            // e.g. a DWORD value.
            string value = null;
            RegistryKey lKey = pRootKey.OpenSubKey(pSubKey);
            if (lKey != null)
            {
                value = lKey.GetValue(pKeyName) as string;
                lKey.Close();
            }
            return value;
        }

        /// <summary>
        /// Sets a registry string
        /// </summary>
        /// <param name="pRootKey">root key</param>
        /// <param name="pSubKey">key to open</param>
        /// <param name="pKeyName">value front</param>
        /// <param name="pValue">value to set</param>
        void SetRegString(RegistryKey pRootKey, string pSubKey, string pKeyName, string pValue)
        {
            // OpenSubKey with the writable flag opens the key for writing, so SetValue can store the value.
            RegistryKey lKey = pRootKey.OpenSubKey(pSubKey, true);
            // A missing subkey is silently ignored rather than created.
            if (lKey != null)
            {
                lKey.SetValue(pKeyName, pValue);
                lKey.Close();
            }
        }

        /// <summary>
        /// Check plugin is installed
        /// </summary>
        void CheckPluginInstalled()
        {
            // Stays false unless the HKCU application key is found and readable.
            bool lInstalled = false;

            try
            {
                // No install folder under HKLM means not installed, with no HKCU lookup.
                string pInstallFolder = GetRegString(Registry.LocalMachine, @"Software\Mirilix Software\2018\", @"InstallFolder");
                if (pInstallFolder == null)
                {
                    m_bIsPluginInstalled = false;
                    return;
                }

                //This is the path to all registered autocad versions
                string leAutocadKey = @"Software\Autodesk\AutoCAD";
                // CurVer is read at two levels: if the top level names "A" and AutoCAD\A names
                // "B", the key read is AutoCAD\A\B\Applications\PushbuttonPDF.
                string lsCurVer = GetRegString(Registry.CurrentUser, leAutocadKey, @"CurVer");
                leAutocadKey = leAutocadKey + "\\" + lsCurVer;

                string leAutocadKey1 = leAutocadKey + "\\" + GetRegString(Registry.CurrentUser, leAutocadKey, @"CurVer") + @"\Applications" + "\\" + "PushbuttonPDF";
                RegistryKey leKeyToRead = Registry.CurrentUser.OpenSubKey(leAutocadKey1);
                if (leKeyToRead != null)
                {
                    lInstalled = true;
                    // Replaces the true above: installed only if "Remove" is 0 or absent, where
                    // the default is 0; a non-integer value makes the cast throw, and the catch
                    // leaves the result false.
                    lInstalled = ((int)(leKeyToRead.GetValue("Remove", 0)) == 0);
                    leKeyToRead.Close();
                }

            }
            catch { }
            // Reached after the empty catch too, so any registry exception ends as not installed.
            m_bIsPluginInstalled = lInstalled;
        }

        /// <summary>
        /// Adds the current user's roamable support folder to the AutoCAD support path.
        /// </summary>
        /// <param name="pAcadApp"></param>
        /// <returns></returns>
        string CheckCurrentUserAutoCADPath(Interop.acad.AcadApplication pAcadApp)
        {
            //check the current version level
            string regLocalPath = "";

            //This is the path to all registered autocad versions
            string regPath = @"Software\Autodesk\AutoCAD";
            // Uses the same two-level CurVer walk as CheckPluginInstalled to reach the
            // profile-specific key.
            string lsCurVer = GetRegString(Registry.CurrentUser, regPath, @"CurVer");
            regPath = regPath + "\\" + lsCurVer;

            string lsCurVer2 = GetRegString(Registry.CurrentUser, regPath, @"CurVer");

            if (!string.IsNullOrEmpty(lsCurVer2))
            {
                regPath = regPath + "\\" + lsCurVer2;
                regLocalPath = GetRegString(Registry.CurrentUser, regPath, @"RoamableRootFolder");
                // The suffix is concatenated directly with no separator added, e.g. a root of
                // "X:\Roam\" gives "X:\Roam\support".
                regLocalPath += "support";
            }

            if (!string.IsNullOrEmpty(regLocalPath))
            {
                Interop.acad.AcadPreferences acadPrefs = pAcadApp.Preferences;
                Interop.acad.AcadPreferencesFiles acadPrefsFiles = acadPrefs.Files;
                string sCurrentSupportPath = acadPrefsFiles.SupportPath;
                // A case-insensitive substring test prevents adding the folder twice; otherwise it
                // is appended after a ';' separator.
                if (sCurrentSupportPath.IndexOf(regLocalPath, StringComparison.CurrentCultureIgnoreCase) == -1)
                {
                    acadPrefsFiles.SupportPath = sCurrentSupportPath + ";" + regLocalPath;
                }
            }

            // Returns the support folder, or "" when the second CurVer level is missing.
            return regLocalPath;
        }

        /// <summary>
        /// Copies the aliases of every ribbon tab whose Text is "Output" in the first file into
        /// each "Output" tab of the second, skipping duplicates; only the second file is saved.
        /// </summary>
        void AddAliasesToOutputTab(string mainMenuFileName, string mirilixMenuFileName)
        {
            CustomizationSection mainMenuCustomizationSection = new CustomizationSection(mainMenuFileName);
            List<string> aliasList = new List<string>();
            foreach (RibbonTabSource ribTabSource in mainMenuCustomizationSection.MenuGroup.RibbonRoot.RibbonTabSources)
            {
                if (ribTabSource.Text == "Output")
                {
                    for (int i = 0; i < ribTabSource.Aliases.Count; i++)
                    {
                        aliasList.Add(ribTabSource.Aliases[i]);
                    }
                }
            }
            CustomizationSection mirilixCustomizationSection = new CustomizationSection(mirilixMenuFileName);

            foreach (RibbonTabSource ribTabSource in mirilixCustomizationSection.MenuGroup.RibbonRoot.RibbonTabSources)
            {
                if (ribTabSource.Text == "Output")
                {
                    foreach (string source in aliasList)
                    {
                        if (!ribTabSource.Aliases.Contains(source))
                        {
                            ribTabSource.Aliases.Add(source);
                        }
                    }
                }
            }
            mirilixCustomizationSection.Save();
        }

        /// <summary>
        /// Runs for major versions below 20 and for 20.0: e.g. 19.x or 20.0 proceeds, while 20.1 or
        /// 21.x leaves the menu untouched. Each Erase helper saves the section on its own.
        /// </summary>
        void Remove3DOptions(Interop.acad.AcadMenuGroup mirilixMenuGroup)
        {
            //mirilixMenuGroup could be null because has not been open or closed yet
            //2020.1 release removes this options.
            if (Autodesk.AutoCAD.ApplicationServices.Core.Application.Version.Major < 20 || (Autodesk.AutoCAD.ApplicationServices.Core.Application.Version.Major == 20 && Autodesk.AutoCAD.ApplicationServices.Core.Application.Version.Minor == 0))
            {
                if (mirilixMenuGroup != null)
                {
                    CustomizationSection custumizingSection = new CustomizationSection(mirilixMenuGroup.MenuFileName);
                    // If the row is absent, currentRow is null and Erase3dButton returns without
                    // changes.
                    var currentRow = custumizingSection?.LookupElement(ROW_FROM_OUTPUT_TAB_ID) as RibbonRow;
                    //Remove 3D buttons from addin ribbon
                    Erase3dButton(custumizingSection, currentRow);
                    //Remove 3D Toolbar
                    Erase3dToolbar(custumizingSection);
                    //Remove 3D menu options
                    Erase3dItemsFromMenu(custumizingSection);
                    //Because disabling the element seems don't work is required to discaard the commands.
                    Erase3dCommands(custumizingSection);
                }
            }
        }

        /// <summary>
        /// Each macro found gets a blank command and is then removed from its parent macro group;
        /// IDs that are not found are skipped, and the section is saved regardless.
        /// </summary>
        private void Erase3dCommands(CustomizationSection custumizingSection)
        {
            var convertirA3DCmd = custumizingSection?.LookupElement(CREATE_3D_COMMAND_ID) as MenuMacro;
            var u3dCmd = custumizingSection?.LookupElement(CREATE_U3D_COMMAND_ID) as MenuMacro;
            var clipBoardCmd = custumizingSection?.LookupElement(COPY_TO_CLIPBOARD_COMMAND_ID) as MenuMacro;
            var configuraciones3D = custumizingSection?.LookupElement(SETTINGS_3D_COMMAND_ID) as MenuMacro;

            var arrayMMacros = new MenuMacro[] { convertirA3DCmd, u3dCmd, clipBoardCmd, configuraciones3D };

            foreach (var menMacro in arrayMMacros)
            {
                if (menMacro != null)
                {
                    menMacro.macro.Command = " ";
                    MacroGroup parent = menMacro.Parent;
                    parent.MenuMacros.Remove(menMacro);
                }
            }
            custumizingSection.Save();
        }

        /// <summary>
        /// Items are gathered first and removed in a second pass; if either the menu or all of the
        /// items are missing, it returns without saving.
        /// </summary>
        private void Erase3dItemsFromMenu(CustomizationSection custumizingSection)
        {
            var mnuMirilix = custumizingSection?.LookupElement(MENU_ID) as PopMenu;
            var existingMenuItems = new List<PopMenuItemBase>();

            foreach (var menuElementId in _menuElementIds)
            {
                var popMenuItem = custumizingSection?.LookupElement(menuElementId) as PopMenuItemBase;
                if (popMenuItem != null)
                {
                    existingMenuItems.Add(popMenuItem);
                }
            }

            if (mnuMirilix == null || existingMenuItems.Count == 0)
            {
                return;
            }

            //Remove everything asigned to the current Mirilix Menu
            foreach (var popMenuItem in existingMenuItems)
            {
                if (popMenuItem != null)
                {
                    mnuMirilix.PopMenuItems.Remove(popMenuItem);
                }
            }
            custumizingSection.Save();
        }

        /// <summary>
        /// Stops at the first ID that resolves to a toolbar, removes that one toolbar from its menu
        /// group and saves; when none is found, nothing is saved.
        /// </summary>
        private static void Erase3dToolbar(CustomizationSection custumizingSection)
        {
            Toolbar toolbar = null;
            foreach (var toolbarElementId in _toolbarElementIds)
            {
                toolbar = custumizingSection?.LookupElement(toolbarElementId) as Toolbar;
                if (toolbar != null)
                {
                    break;
                }
            }

            //If not Toolbar stored found stop.
            if (toolbar == null)
            {
                return;
            }

            var menuGroup = toolbar.Parent;
            menuGroup.Toolbars.Remove(toolbar);
            custumizingSection.Save();
        }

        /// <summary>
        /// Matches the first ribbon item whose Text equals "3D PDF" exactly and case-sensitively;
        /// the section is saved only if one was removed.
        /// </summary>
        static void Erase3dButton(CustomizationSection custumizingSection, RibbonRow currentRow)
        {
            RibbonItem _3DButton = null;
            if (currentRow == null) return;

            foreach (RibbonItem item in currentRow.Items)
            {
                if (item.Text.Equals("3D PDF"))
                {
                    _3DButton = item;
                    break;
                }
            }

            if (_3DButton != null)
            {
                currentRow.Items.Remove(_3DButton);
                custumizingSection.Save();
            }
        }

        #endregion
    }
}
