/*
 * Hooks a PDF publishing bridge into AutoCAD as a loadable extension. On Initialize it checks the
 * registry for an installed plugin, registers tasks, connects a PushbuttonPubBridge to the AutoCAD
 * application and loads a menu group. Static fields hold the bridge, the version text it reports
 * and two flags; every command checks m_bBBPbPub before touching the bridge, so commands do
 * nothing when no connection was made. Each command forwards to a bridge call, treats any result
 * other than 1 as failure and writes a resource message to the command line, and shows a
 * critical-error box if the call throws. Terminate disconnects the bridge.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;
using SelviDex.COMBridge;
using Microsoft.Win32;
using Mirilix.Interop.acad;

using Mirilix.AcadAddin.Common;
using Mirilix.Acad17x64Tasks;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Mirilix.Windows.Utilities.Brand;

namespace Mirilix.Acad17Addin
{
    /// <summary>
    /// State lives in static fields so that every instance AutoCAD creates of this class, whether
    /// for Initialize or for running commands, sees the same bridge and flags.
    /// </summary>
    public class ACadAddin : Autodesk.AutoCAD.Runtime.IExtensionApplication
    {
        /// <summary>
        /// Filled from the bridge's GetVersion2 during connection and shown in the first line of
        /// the bsiList output; it stays empty if connecting failed.
        /// </summary>
        private static string m_sVersion = "";
        /// <summary>
        /// The single bridge instance, created in ConnectToPlugin and set back to null in
        /// DisconnectFromPlugin.
        /// </summary>
        private static PushbuttonPubBridge m_oBBPbPub = null;
        /// <summary>
        /// True only after AppConnect2 and GetVersion2 have both returned without throwing.
        /// </summary>
        private static bool m_bBBPbPub = false;
        /// <summary>
        /// Set by CheckPluginInstalled from the registry; it gates both the bridge connection and
        /// the menu load.
        /// </summary>
        private static bool m_bIsPluginInstalled = false;

        public ACadAddin()
        { }


        private void AddTasks()
        {
            // Runs only when the plugin is installed, and before the bridge connects.
            Acad17x64Tasks.AcadTasks.AddTasks();
        }

        #region IExtensionApplication Members

        public void Initialize()
        {
            try
            {
                // This must run first, because both the connect branch and DisplayMenu read
                // m_bIsPluginInstalled. An exception in AddTasks or ConnectToPlugin jumps to the
                // catch and also skips DisplayMenu.
                CheckPluginInstalled();
                if (m_bIsPluginInstalled)
                {
                    AddTasks();
                    ConnectToPlugin();
                }

                // The version is stored only once, so a value that is already set is kept.
                if (AutocadUtilities.AcadVersion == null)
                {
                    AutocadUtilities.AcadVersion = Autodesk.AutoCAD.ApplicationServices.Application.Version.ToString();
                }
                DisplayMenu();
            }
            catch (System.Exception exp)
            {
                // Exceptions are shown to the user in a message box and are not passed back to
                // AutoCAD.
                ReportCriticalError(exp.Message);
            }
        }

        public void Terminate()
        {
            try
            {
                // Disconnects only when a connection was made. A failure here shows the generic
                // critical box with no command-line text, because null is passed.
                if (m_bBBPbPub)
                {
                    DisconnectFromPlugin();
                }
            }
            catch 
            {
                ReportCriticalError(null);
            }
        }
        #endregion

        private void ConnectToPlugin()
        {
            m_oBBPbPub = new PushbuttonPubBridge();

            // Registers this host with the bridge, passing a host id, the product name with " 17"
            // appended, the AutoCAD COM application object and the number 102 as given.
            m_oBBPbPub.AppConnect2("AutoCAD17",
                BrandManager.SubProductAcadPlugin + " 17",
                Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication,
                102);
            m_sVersion = m_oBBPbPub.GetVersion2();
            
            // This is set last, so an exception in AppConnect2 or GetVersion2 leaves the flag
            // false and every command becomes a no-op.
            m_bBBPbPub = true;
        }



        private void DisconnectFromPlugin()
        {
            // Guards against both a missing connection and a bridge already released. Clearing the
            // reference makes a second call do nothing even though m_bBBPbPub stays true.
            if (m_bBBPbPub && m_oBBPbPub != null)
            {
                m_oBBPbPub.AppDisconnect2();
                m_oBBPbPub = null;
            }
        }

                    
        private IntPtr AcadWinPtr
        {
            //returns IntPtr of AutoCAD window for parenting
            get 
            {
                // Rebuilds an IntPtr from the 64-bit value of the main window handle. It is passed
                // to bridge calls as the parent window for their dialogs.
                return new IntPtr(Autodesk.AutoCAD.ApplicationServices.Application.MainWindow.Handle.ToInt64());
            }
        }

        #region commands

        #region BSIList
        /// <summary>
        /// List BSI commands
        /// </summary>
        [CommandMethod("bsiList", CommandFlags.Session)]   // this method can have any name
        [CommandMethod("bbsiList", CommandFlags.Session)]   // this method can have any name
        public void BSIList()
        {
            if (m_bBBPbPub)
            {
                // Writes a fixed sequence of resource lines, the first formatted with the bridge
                // version, then a "-" separator. CmdLineMessage also drops the text when no
                // document editor is open.
                CmdLineMessage((string.Format(Properties.Resources.STR_BSILIST_MSG1,m_sVersion) + "\n"));
                CmdLineMessage((Properties.Resources.STR_BSILIST_MSG2 + "\n"));
                CmdLineMessage((Properties.Resources.STR_BSILIST_MSG3 + "\n"));
                CmdLineMessage((Properties.Resources.STR_BSILIST_MSG11 + "\n"));
                CmdLineMessage((Properties.Resources.STR_BSILIST_MSG4 + "\n"));
                CmdLineMessage((Properties.Resources.STR_BSILIST_MSG6 + "\n"));
                CmdLineMessage((Properties.Resources.STR_BSILIST_MSG7 + "\n"));
                CmdLineMessage((Properties.Resources.STR_BSILIST_MSG8 + "\n"));
                CmdLineMessage((Properties.Resources.STR_BSILIST_MSG9 + "\n"));
                CmdLineMessage((Properties.Resources.STR_BSILIST_MSG10 + "\n"));
                CmdLineMessage("-\n");
            }
        }
        #endregion

        #region BSIPDF
        /// <summary>
        /// Pubslih to PDF
        /// </summary>
        [CommandMethod("bbsiPDF", CommandFlags.Session)]   // this method can have any name
        [CommandMethod("bsiPDF", CommandFlags.Session)]   // this method can have any name
        public void BSIPDF()  // this method can have any name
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
                // WhatToPlot picks the route. A result of 0 with layouts selected in the drawing
                // sends those layout names to SaveToPDF3. A result of 0 with no selection, or any
                // other value such as 1, uses SaveToPDF2.
                int iWhatToPlot = m_oBBPbPub.WhatToPlot();
                if (iWhatToPlot == 0)
                {
                    

                    string[] selectedLayouts = Mirilix.AcadAddin.Common.Utilities.GetSelectedLayouts();
                    // Length is read without a null check, so GetSelectedLayouts must return an
                    // empty array for "nothing selected"; a null would end in the catch below.
                    if (selectedLayouts.Length > 0)
                    {
                        if (m_oBBPbPub.SaveToPDF3(AcadWinPtr, selectedLayouts) != 1)
                        {
                            CmdLineMessage(Properties.Resources.ERR_STR_CREATING_FILE);
                        }

                    }
                    else
                    {
                        if (m_oBBPbPub.SaveToPDF2(AcadWinPtr) != 1)
                        {
                            CmdLineMessage(Properties.Resources.ERR_STR_CREATING_FILE);
                        }
                    }
                }
                else
                {
                    if (m_oBBPbPub.SaveToPDF2(AcadWinPtr) != 1)
                    {
                        CmdLineMessage(Properties.Resources.ERR_STR_CREATING_FILE);
                    }
                }
            }
            catch
            {
                // Exceptions from the layout lookup or the bridge show this resource text plus the
                // critical box, while a result other than 1 only writes to the command line.
                ReportCriticalError(Properties.Resources.ERR_STR_CREATING_FILE_EXP);
            }
        }

        #endregion

        #region BSISave
        /// <summary>
        /// Save current Layout as PDF
        /// </summary>
        [CommandMethod("bsiSave", CommandFlags.Session)]   // this method can have any name
        [CommandMethod("bbsiSave", CommandFlags.Session)]   // this method can have any name
        public void BSISave()  // this method can have any name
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
                // Needs an active document with an editor, because both prompts run on that editor
                // and the default file name comes from the document name. Without one, the command
                // does nothing.
                if (Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument != null &&
                    Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.Count > 0 &&
                    Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor != null)
                {
                    Editor oEditor = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;

                    PromptStringOptions promptStringOptions1 = new PromptStringOptions("\n" + Properties.Resources.STR_PROPT_FOR_FILENAME + "[Y/N]:");
                    // With spaces disallowed, a space ends the input, and pressing Enter accepts
                    // the default N.
                    promptStringOptions1.AllowSpaces = false;
                    promptStringOptions1.DefaultValue = "N";
                    PromptResult res1 = oEditor.GetString(promptStringOptions1);

                    // Cancel or any other non-OK status stops here, before the file name prompt.
                    if (res1.Status == PromptStatus.OK)
                    {
                        bool bPurge = false;
                        if (!string.IsNullOrEmpty(res1.StringResult))
                        {
                            // Any answer whose lower-cased form starts with y sets purge: "Yes" or
                            // "y" give true, while "N" or "x" give false.
                            bPurge = res1.StringResult.ToLower().StartsWith("y");
                        }

                        // Create the PromptStringOptions to get the file name
                        PromptStringOptions promptStringOptions = new PromptStringOptions("\n" + Properties.Resources.STR_ENTER_FILENAME);
                        promptStringOptions.AllowSpaces = true;
                        // The default is the drawing's base name with .pdf, so a drawing named
                        // Plan.dwg offers Plan.pdf.
                        promptStringOptions.DefaultValue = Path.GetFileNameWithoutExtension(Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Name) + ".pdf";
                        PromptResult res = oEditor.GetString(promptStringOptions);
                        if (res.Status == PromptStatus.OK)
                        {
                            // The typed path is split into folder and name: "D:\out\A1.pdf" gives
                            // "D:\out" and "A1.pdf", while a bare "A1.pdf" gives an empty folder,
                            // which is passed on as is.
                            string sSaveFolder = Path.GetDirectoryName(res.StringResult);
                            string sSaveFilename = Path.GetFileName(res.StringResult);

                            // The purge answer goes to the bridge together with the target, and a
                            // result other than 1 is reported as a file creation error.
                            if (m_oBBPbPub.SaveToFileName(AcadWinPtr, sSaveFolder, sSaveFilename, bPurge) != 1)
                            {
                                CmdLineMessage(Properties.Resources.ERR_STR_CREATING_FILE);
                            } 
                        }
                    }
                }
            }
            catch
            {
                ReportCriticalError(Properties.Resources.ERR_STR_CREATING_FILE_EXP);
            }
        }

        #endregion

        #region BSIBluePrint
        /// <summary>
        /// Load Current Layout into Mirilix Express
        /// </summary>
        public void BSIBluePrint()  // this method can have any name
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
                // Opens the bridge's blueprint view parented to the AutoCAD window; results other
                // than 1 and exceptions use their own resource messages.
                if (m_oBBPbPub.ShowBluePrint2(AcadWinPtr) != 1)
                {
                    CmdLineMessage(Properties.Resources.ERR_STR_MIRILIX_EXPRESS);
                }
            }
            catch
            {
                ReportCriticalError(Properties.Resources.ERR_STR_MIRILIX_EXPRESS_EXP);
            }
        }

        #endregion

        #region BSISet
        /// <summary>
        /// Settings
        /// </summary>
        [CommandMethod("bbsiSet", CommandFlags.Session)]   // this method can have any name
        [CommandMethod("bsiSet", CommandFlags.Session)]   // this method can have any name
        public void BSISet()  // this method can have any name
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
                // Shows the bridge settings dialog parented to AutoCAD; only the text of the error
                // messages differs from the other dialog commands.
                if (m_oBBPbPub.ShowSettings2(AcadWinPtr) != 1)
                {
                    CmdLineMessage(Properties.Resources.ERR_STR_DISPLAY_SETTINGS);
                }
            }
            catch
            {
                ReportCriticalError(Properties.Resources.ERR_STR_DISPLAY_SETTINGS_EXP);
            }
        }
        #endregion

        #region BSIBatch

        [CommandMethod("bsiBatch", CommandFlags.Session)]   // this method can have any name
        [CommandMethod("bbsiBatch", CommandFlags.Session)]   // this method can have any name
        public void BSIBatch()  // this method can have any name
        {
            if (m_bBBPbPub)
            {
                // The bsiBatch and bbsiBatch commands reach the dialog through
                // BSIBatchRedux_private, which means through ShowBatchRedux.
                BSIBatchRedux_private();
            }
        }
        /// <summary>
        /// Shows the batch dialog through ShowBatch2; it is called from the public BSIBatchRedux
        /// method.
        /// </summary>
        private void BSIBatch_private()
        {
            try
            {
                if (m_oBBPbPub.ShowBatch2(AcadWinPtr) != 1)
                {
                    CmdLineMessage(Properties.Resources.ERR_STR_DISPLAYING_BATCH);
                }
            }
            catch
            {
                ReportCriticalError(Properties.Resources.ERR_STR_DISPLAYING_BATCH_EXP);
            }
        }

        public void BSIBatchRedux()  // this method can have any name
        {
            if (m_bBBPbPub)
            {
                BSIBatch_private();
            }
        }
        /// <summary>
        /// Shows the batch dialog through ShowBatchRedux; both batch paths use the same pair of
        /// error resources.
        /// </summary>
        private void BSIBatchRedux_private()
        {
            try
            {
                if (m_oBBPbPub.ShowBatchRedux(AcadWinPtr) != 1)
                {
                    CmdLineMessage(Properties.Resources.ERR_STR_DISPLAYING_BATCH);
                }
            }
            catch
            {
                ReportCriticalError(Properties.Resources.ERR_STR_DISPLAYING_BATCH_EXP);
            }
        }

        #endregion

        #region BSIHelp
        /// <summary>
        /// Help file
        /// </summary>
        [CommandMethod("bsiHelp", CommandFlags.Session)]   // this method can have any name
        [CommandMethod("bbsiHelp", CommandFlags.Session)]   // this method can have any name
        public void BSIHelp()  // this method can have any name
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
                // ShowHelp2 takes no window handle, unlike the dialog calls that pass AcadWinPtr.
                if (m_oBBPbPub.ShowHelp2() != 1)
                {
                    CmdLineMessage(Properties.Resources.ERR_STR_DISPLAYING_HEPLFILE);
                }
            }
            catch
            {
                ReportCriticalError(Properties.Resources.ERR_STR_DISPLAYING_HEPLFILE_EXP);
            }
        }
        #endregion

        #region BSIAbout
        /// <summary>
        /// Show the about screen
        /// </summary>
        [CommandMethod("bbsiAbout", CommandFlags.Session)]   // this method can have any name
        [CommandMethod("bsiAbout", CommandFlags.Session)]   // this method can have any name
        public void BSIAbout()  // this method can have any name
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
                // Shows the bridge's about screen parented to AutoCAD, with its own pair of error
                // resources.
                if (m_oBBPbPub.ShowAbout2(AcadWinPtr) != 1)
                {
                    CmdLineMessage(Properties.Resources.ERR_STR_DISPLAYING_ABOUT_SCREEN);
                }
            }
            catch
            {
                ReportCriticalError(Properties.Resources.ERR_STR_DISPLAYING_ABOUT_SCREEN_EXP);
            }
        }
        #endregion

        #region BSILog
        /// <summary>
        /// Show Log dialog
        /// </summary>
        [CommandMethod("bsiLog", CommandFlags.Session)]   // this method can have any name
        [CommandMethod("bbsiLog", CommandFlags.Session)]   // this method can have any name
        public void BSILog()  // this method can have any name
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
                // Like help, ShowLog2 runs without a parent window.
                if (m_oBBPbPub.ShowLog2() != 1)
                {
                    CmdLineMessage(Properties.Resources.ERR_STR_DSIPLAYING_LOG);
                }
            }
            catch
            {
                ReportCriticalError(Properties.Resources.ERR_STR_DSIPLAYING_LOG_EXP);
            }
        }
        #endregion

        #endregion

        private void ReportCriticalError(string pErrMsg)
        {
            // Writes the optional text to the command line, then always shows the modal error box,
            // so a null or empty message still produces the box. It uses no bridge state, which
            // lets the catch blocks call it.
            if (!string.IsNullOrEmpty(pErrMsg))
            {
                CmdLineMessage(pErrMsg);
            }

            //something really terrible has happened
            //Display our custom message box.
            MessageBox.Show(Properties.Resources.STR_CRITICAL_ERROR_MSG,
                Properties.Resources.STR_CRITICAL_ERROR_TITLE, MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }

        /// <summary>
        /// Get the string form registry
        /// </summary>
        /// <param name="pRootKey"></param>
        /// <param name="pSubKey"></param>
        /// <param name="pKeyName"></param>
        /// <returns>String form registry</returns>
        private string GetRegString(Microsoft.Win32.RegistryKey pRootKey, string pSubKey, string pKeyName)
        {
            string sValue = null;

            // Returns null when the subkey is missing, or when the value is missing or not stored
            // as a string; the as cast yields null for other types, such as a DWORD.
            using (Microsoft.Win32.RegistryKey key = pRootKey.OpenSubKey(pSubKey))
            {
                if (key != null)
                {
                    sValue = key.GetValue(pKeyName) as string;
                    key.Close();
                }
            }

            return sValue;
        }
        /// <summary>
        /// Put a string into the registry
        /// </summary>
        /// <param name="pRootKey"></param>
        /// <param name="pSubKey"></param>
        /// <param name="pKeyName"></param>
        /// <param name="pValue"></param>

        private void SetRegString(Microsoft.Win32.RegistryKey pRootKey, string pSubKey, string pKeyName, string pValue)
        {
            // Opens the subkey as writable; a missing subkey is skipped without error rather than
            // created.
            using (Microsoft.Win32.RegistryKey key = pRootKey.OpenSubKey(pSubKey, true))
            {
                if (key != null)
                {
                    key.SetValue(pKeyName, pValue);
                    key.Close();

                }
            }

        }


        /// <summary>
        /// Check is the plugin is installed
        /// </summary>
        private void CheckPluginInstalled()
        {
            // The empty catch below swallows every registry error, and the flag is always assigned
            // from this local afterward.
            bool bInstalled = false;
            try
            {
                string sRegPath = GetRegString(Microsoft.Win32.Registry.LocalMachine,
                            "Software\\Mirilix Software\\", "InstallFolder");

                // A missing install folder under the local-machine key means "not installed",
                // whatever the per-user entries say.
                if (sRegPath == null)
                {
                    m_bIsPluginInstalled = false;
                    return;
                }

                //get version/profile used
                string sKeyPath = "Software\\Autodesk\\AutoCAD";
                // Two CurVer reads chain downward: the value under the AutoCAD key names the next
                // subkey, and the CurVer found there names the one after it. The final path is
                // built from whatever both reads return.
                String sAutoCADVersion = GetRegString(Registry.CurrentUser, sKeyPath, "CurVer");
                sKeyPath += "\\" + sAutoCADVersion;
                String sAutoCADProfile = GetRegString(Registry.CurrentUser, sKeyPath, "CurVer");

                //see if our plugin stuff is in the registry
                sKeyPath += "\\" + sAutoCADProfile + "\\Applications\\PushbuttonPDF";

                // Counts as installed only when the Applications\PushbuttonPDF subkey exists under
                // that path and its Remove value, which defaults to 0 when absent, is 0; Remove=1
                // gives false.
                using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(sKeyPath))
                {
                    if (key != null)         //we already are registered
                    {
                        bInstalled = true;
                        //but is it disabled?
                        bInstalled = (int)key.GetValue("Remove", 0) == 0;
                        key.Close();

                    }
                }

            }
            catch
            {
            }


            m_bIsPluginInstalled = bInstalled;
        }


        /// <summary>
        /// Builds the per-user support folder from RoamableRootFolder and adds it to AutoCAD's
        /// support search path when it is missing. It returns the folder so DisplayMenu can load
        /// the menu file from it.
        /// </summary>
        private string CheckCurrentUserAutoCADPath(AcadApplication pAcadApp)
        {
            //Make sure the path is in the support file search paths

            string sRes = "";


            string sKeyPath = "Software\\Autodesk\\AutoCAD";
            String sAutoCADVersion = GetRegString(Registry.CurrentUser, sKeyPath, "CurVer");
            sKeyPath += "\\" + sAutoCADVersion;
            String sAutoCADProfile = GetRegString(Registry.CurrentUser, sKeyPath, "CurVer");
            if (!string.IsNullOrEmpty(sAutoCADProfile))
            {
                sKeyPath += "\\" + sAutoCADProfile;
                sRes = GetRegString(Registry.CurrentUser, sKeyPath, "RoamableRootFolder");
                // No separator is inserted, so a root of "R:\Root\" yields "R:\Root\support"; the
                // stored root must end with a backslash for the result to name a subfolder.
                sRes += "support";
            }

            if (!string.IsNullOrEmpty(sRes))
            {
                AcadPreferences oPrefs = pAcadApp.Preferences;
                AcadPreferencesFiles oFiles = oPrefs.Files;
                string sSupportPath = oFiles.SupportPath;

                // This is a case-insensitive substring test, so an entry that differs only in case
                // is not added again. Otherwise the folder is appended after a semicolon, turning
                // "A;B" into "A;B;R:\Root\support".
                if (sSupportPath.IndexOf(sRes, StringComparison.CurrentCultureIgnoreCase) == -1)
                {
                    oFiles.SupportPath = sSupportPath + ";" + sRes;
                }
            }

            // Returns an empty string when no profile was found, and in that case the search path
            // is left untouched.
            return sRes;
        }



        //load menu into menubar
        private void DisplayMenu()
        {
            // The support path update runs even when the plugin is not installed, before the menu
            // group search.
            try
            {
                // Converts the managed API's COM application object into the interop
                // AcadApplication type used below for preferences and menus.
                AcadApplication oAcadApp = Mirilix.Interop.acad.Utilities.As<AcadApplication>(Application.AcadApplication);

                string sSupportPath = CheckCurrentUserAutoCADPath(oAcadApp);

                AcadMenuBar oMenuBar = oAcadApp.MenuBar;
                AcadMenuGroups oMenus = oAcadApp.MenuGroups;

                //check to see if loaded
                AcadMenuGroup oMiriLixMenu = null;
                foreach (AcadMenuGroup oMenu in oMenus)
                {
                    // Comparing against "MIRILIX" keeps the menu group from loading twice when
                    // the add-in starts again in the same session.
                    if (oMenu.Name == "MIRILIX")
                    {
                        oMiriLixMenu = oMenu;
                        break;
                    }
                }


                // Loads PbPDF.cui from the support folder and inserts its menu into the menu bar
                // at index 6. A load failure is ignored, but other exceptions in this method reach
                // the outer catch and are reported.
                if (oMiriLixMenu == null && m_bIsPluginInstalled)            //not loaded, so load it if the plugin is installed
                {
                    try
                    {
                        oMiriLixMenu = oAcadApp.MenuGroups.Load(Path.Combine(sSupportPath, "PbPDF.cui"), null);
                        oMiriLixMenu.Menus.InsertMenuInMenuBar(Properties.Resources.STR_MIRILIX, 6);
                    }
                    catch { /*menu just can't be loaded*/ }
                }
            }
            catch (System.Exception exp)
            {
                ReportCriticalError(exp.Message);
            }

        }

        /// <summary>
        /// Method that writes the passed string to the command line
        /// </summary>
        /// <param name="str">string to write to command line</param>
        public static void CmdLineMessage(string str)
        {
            // Static and exception-swallowing so error paths can call it; the text goes only to
            // the active document's editor, and no newline is added.
            try
            {
                if (Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument != null &&
                    Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.Count > 0 &&
                    Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor != null)
                {
                    Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(str);
                }
            }
            catch
            { }
        }
    }
}
