using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

using SelviDex.COMBridge;
using Mirilix.Interop.acad;
using Mirilix.AcadAddin.Common;
using Mirilix.Acad18Addin.Properties;

namespace Mirilix.Acad18Addin
{
    /// <summary>
    /// This class is the application class for the addin. This class must be
    /// IExtensionApplication. AutoCAD will actuall load the addin for us because
    /// of the proper registration info in the registry. At some point it will call
    /// Initialize to allow us to perform any initial housekeeping or startup we
    /// wish to perge.
    /// </summary>
    public class ACadAddin : Autodesk.AutoCAD.Runtime.IExtensionApplication
    {
        /// <summary>
        /// Static (as in not per instance) storage for the plugin object.
        /// </summary>
        private static PushbuttonPubBridge m_oBBPbPub = null;
        /// <summary>
        /// tells you if the plugin is even installed if not no point in doing anything!!!
        /// </summary>
        private static bool m_bIsPluginInstalled = false;
        // to cache the version so it doesn't need to be asked for each time
        private static string m_sVersion = "";
        /// <summary>
        /// Set only after a successful connect. Every command checks this flag and does nothing
        /// when it is false.
        /// </summary>
        private static bool m_bBBPbPub = false;     // let's cache whether the plugin is installed --- saves time later

        /// <summary>
        /// Constructor.
        /// </summary>
        public ACadAddin()
        {
         
        }

        
        /// <summary>
        /// Add to the task list
        /// </summary>
        private void AddTasks()
        {

            Mirilix.Acad18Tasks.AcadTasks.AddTasks();

        }



        /// <summary>
        /// This method is called by AutoCAD to let us perform any initialization we wish.
        /// </summary>
        public void Initialize()
        {
            
            try
            {
                

                CheckPluginInstalled();  // see if the plugin is even installed...actually it needs to be for the context menu ti be right

                // add to some events
                Autodesk.AutoCAD.ApplicationServices.Application.UserConfigurationManager.CurrentProfileReset += new Autodesk.AutoCAD.ApplicationServices.ProfileEventHandler(UserConfigurationManager_CurrentProfileReset);
                // Profile changes can reset the menu bar, so the menu is rebuilt on both events.
                Autodesk.AutoCAD.ApplicationServices.Application.UserConfigurationManager.CurrentProfileChanged += new Autodesk.AutoCAD.ApplicationServices.ProfileEventHandler(UserConfigurationManager_CurrentProfileChanged);

                // Tasks and the connection are set up only when the registry says the plugin is
                // installed. Every command checks the connected flag and does nothing otherwise.
                if (m_bIsPluginInstalled)
                {
                    AddTasks();    // only if the plugin is installed
                    ConnectToPlugin();
                }
                // since Acad 18.1 if the AcadVersion isn't set fill it in
                if (Mirilix.Interop.acad.AutocadUtilities.AcadVersion == null)
                {
                    Mirilix.Interop.acad.AutocadUtilities.AcadVersion = Autodesk.AutoCAD.ApplicationServices.Application.Version.ToString();
                }

                // The menu is synced last, after the install flag is known. DisplayMenu2 relies on
                // that flag to decide between adding the menu and removing the plugin.
                DisplayMenu2();

               
            }
            catch (Exception err)
            {
                ReportCriticalError(err.Message);
            }
        }



        /// <summary>
        /// This is called when AutoCAD is closing.
        /// </summary>
        public void Terminate()
        {
            try
            {
                // The removal builds new delegates; C# delegate equality on the same target and
                // method lets these unhook the handlers added in Initialize.
                Autodesk.AutoCAD.ApplicationServices.Application.UserConfigurationManager.CurrentProfileReset -= new Autodesk.AutoCAD.ApplicationServices.ProfileEventHandler(UserConfigurationManager_CurrentProfileReset);
                Autodesk.AutoCAD.ApplicationServices.Application.UserConfigurationManager.CurrentProfileChanged -= new Autodesk.AutoCAD.ApplicationServices.ProfileEventHandler(UserConfigurationManager_CurrentProfileChanged);

                // Disconnect only when a connection was made; otherwise there is nothing to
                // release.
                if (m_bBBPbPub == true)
                {
                    DisconnectFromPlugin();
                }
            }
            catch
            {
                ReportCriticalError(null);
            }
        }


        /// <summary>
        /// Try to connect to the Plugin.
        /// </summary>
        private void ConnectToPlugin()
        {
            m_oBBPbPub = new PushbuttonPubBridge();
            // The plugin needs the running AutoCAD COM object; 102 is passed through unchanged.
            m_oBBPbPub.AppConnect2("AutoCAD18", Mirilix.Windows.Utilities.Brand.BrandManager.SubProductAcadPlugin + " 18", Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication, 102);
            m_sVersion = m_oBBPbPub.GetVersion2();

            // The connected flag is set only after the version has been read. If either call
            // throws, commands stay disabled, and Initialize reports the error.
            m_bBBPbPub = true;

        }


        /// <summary>
        /// Disconnect from the Plugin.
        /// </summary>
        private void DisconnectFromPlugin()
        {
            // The bridge is set to null after disconnecting, but the connected flag stays true, so
            // commands called after this would dereference null and fall into their catch blocks.
            if (m_bBBPbPub == true && m_oBBPbPub != null)
            {
                m_oBBPbPub.AppDisconnect2();
                m_oBBPbPub = null;
            }
        }


        /// <summary>
        /// This event is sent if AutoCAD's profile is reset.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void UserConfigurationManager_CurrentProfileReset(object sender, Autodesk.AutoCAD.ApplicationServices.ProfileEventArgs e)
        {
            DisplayMenu2();
        }




        /// <summary>
        /// This event is sent if AutoCAD's profile is changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void UserConfigurationManager_CurrentProfileChanged(object sender, Autodesk.AutoCAD.ApplicationServices.ProfileEventArgs e)
        {
            DisplayMenu2();
        }


        /// <summary>
        /// An IntPtr to the AutoCAD main window, passed directly to the plugin.
        /// </summary>
        private IntPtr AcadWinPtr
        {
            get
            {
                // The handle is copied through Int64 to get an IntPtr that the plugin can use as
                // its owner window.
                IntPtr winPtr = new IntPtr(Autodesk.AutoCAD.ApplicationServices.Application.MainWindow.Handle.ToInt64());
                return winPtr;
            }
        }




        /// <summary>
        /// This is called whenever bsiList is typed in. Lists the available commands.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("bsiList", Autodesk.AutoCAD.Runtime.CommandFlags.Session)]
        public void BSIList()
        {
            if (m_bBBPbPub == true)
            {
                CmdLineMessage(string.Format(Resources.STR_BSILIST_MSG1, m_sVersion) + "\n");
                CmdLineMessage(Resources.STR_BSILIST_MSG2 + "\n");
                CmdLineMessage(Resources.STR_BSILIST_MSG3 + "\n");
                CmdLineMessage(Resources.STR_BSILIST_MSG11 + "\n");
                CmdLineMessage(Resources.STR_BSILIST_MSG4 + "\n");
                CmdLineMessage(Resources.STR_BSILIST_MSG6 + "\n");
                CmdLineMessage(Resources.STR_BSILIST_MSG7 + "\n");
                CmdLineMessage(Resources.STR_BSILIST_MSG8 + "\n");
                CmdLineMessage(Resources.STR_BSILIST_MSG9 + "\n");
                CmdLineMessage(Resources.STR_BSILIST_MSG10 + "\n");
                CmdLineMessage("-\n");
            }
        }


        /// <summary>
        /// This is called whenever bsiPDF is typed in.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("bsiPDF", Autodesk.AutoCAD.Runtime.CommandFlags.Session)]
        public void BSIPDF()
        {
            if (m_bBBPbPub == true)
            {
                BSIPDF_private();
            }

        }


        /// <summary>
        /// This is the real BSIPDF command.
        /// </summary>
        private void BSIPDF_private()
        {
            try
            {
                // let's figure out what is current what plugin knows is the layout else they will NULL a paperspace selection
                int iCurTab = m_oBBPbPub.WhatToPlot();
                if (iCurTab == 0)
                {
                    // let's get the selected tabs so we don't NULL them out
                    string[] sLayouts = Mirilix.AcadAddin.Common.Utilities.GetSelectedLayouts();

                    // An empty selection falls back to the older call, which takes no layout list.
                    if (sLayouts.Length > 0)
                    {
                        // use the new paperspaces version
                        if (1 != m_oBBPbPub.SaveToPDF3(AcadWinPtr, sLayouts))
                        {
                            CmdLineMessage(Resources.ERR_STR_CREATING_FILE);
                        }
                    }
                    else
                    {
                        // fallback to the previous old school version !! In case of some odd selection
                        if (1 != m_oBBPbPub.SaveToPDF2(AcadWinPtr)) 
                        {
                            CmdLineMessage(Resources.ERR_STR_CREATING_FILE);
                        }
                    }
                }
                else
                {
                    // let PDF handle it based on layout they were on when the addin was laoded
                    if (1 != m_oBBPbPub.SaveToPDF2(AcadWinPtr))
                    {
                        CmdLineMessage(Resources.ERR_STR_CREATING_FILE);
                    }
                }

            }
            catch
            {
                ReportCriticalError(Resources.ERR_STR_CREATING_FILE_EXP);
            }
        }



        /// <summary>
        /// This is called whenever bsiSave is typed in.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("bsiSave", Autodesk.AutoCAD.Runtime.CommandFlags.Session)]
        public void BSISave()
        {
            if (m_bBBPbPub == true)
            {
                BSISave_private();
            }
        }


        /// <summary>
        /// This is called whenever bsiSave is typed in.
        /// </summary>
        private void BSISave_private()
        {
            try
            {
                // All three checks are needed before prompting, because with no open document
                // there is no editor to prompt through.
                if (Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument != null
                    && Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.Count > 0
                    && Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor != null)
                {
                    Autodesk.AutoCAD.EditorInput.Editor ed = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;

                    //ask if we should oerwrite
                    Autodesk.AutoCAD.EditorInput.PromptStringOptions opts = new Autodesk.AutoCAD.EditorInput.PromptStringOptions("\n" + Resources.STR_PROPT_FOR_FILENAME + "[Y/N]:");

                    // Spaces are refused so that the single-token Y/N answer ends at the first
                    // space.
                    opts.AllowSpaces = false;   // user can't enter a spaces character
                    opts.DefaultValue = "N";   // if the user just enters return --> N
                    Autodesk.AutoCAD.EditorInput.PromptResult st = ed.GetString(opts);
                    if (st.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                    {

                        bool bOverWrite = false;

                        if (!string.IsNullOrEmpty(st.StringResult))
                        {
                            // Any answer starting with "y" or "Y" means overwrite; an empty answer
                            // keeps false.
                            bOverWrite = st.StringResult.ToLower().StartsWith("y");
                        }

                        //get the file name
                        Autodesk.AutoCAD.EditorInput.PromptStringOptions opts2 = new Autodesk.AutoCAD.EditorInput.PromptStringOptions("\n" + Resources.STR_ENTER_FILENAME);

                        opts2.AllowSpaces = true;   // user can enter a spaces character
                        opts2.DefaultValue = Path.GetFileNameWithoutExtension(Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Name) + ".pdf";   // if the user just enters return --> drawing name
                        Autodesk.AutoCAD.EditorInput.PromptResult pr = ed.GetString(opts2);
                        if (pr.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                        {
                            // A bare file name gives an empty directory, and the plugin decides
                            // where it goes. A root path yields a null directory.
                            string sDir = Path.GetDirectoryName(pr.StringResult);
                            string sFilename = Path.GetFileName(pr.StringResult);

                            if (1 != m_oBBPbPub.SaveToFileName(AcadWinPtr, sDir, sFilename, bOverWrite))
                            {
                                CmdLineMessage(Resources.ERR_STR_CREATING_FILE);
                            }
                        }
                    }
                }
            }
            catch
            {
                ReportCriticalError(Resources.ERR_STR_CREATING_FILE_EXP);
            }
        }




        /// <summary>
        /// Shows the blue print.
        /// </summary>
        public void BSIBluePrint()
        {
            if (m_bBBPbPub == true)
            {
                BSIBluePrint_private();
            }
        }


        /// <summary>
        /// Shows the blue print.
        /// </summary>
        private void BSIBluePrint_private()
        {
            try
            {
                if (1 != m_oBBPbPub.ShowBluePrint2(AcadWinPtr))
                {
                    CmdLineMessage(Resources.ERR_STR_MIRILIX_EXPRESS);
                }
            }
            catch
            {
                ReportCriticalError(Resources.ERR_STR_MIRILIX_EXPRESS_EXP);
            }

           
        }


        /// <summary>
        /// This is called whenever bsiSet is typed in.
        /// </summary>        
        [Autodesk.AutoCAD.Runtime.CommandMethod("bsiSet", Autodesk.AutoCAD.Runtime.CommandFlags.Session)]
        public void BSISet()
        {
            if (m_bBBPbPub == true)
            {
                BSISet_private();
            }
        }


        /// <summary>
        /// This is called whenever bsiSet is typed in.
        /// </summary>
        private void BSISet_private()
        {
            try
            {
                if (1 != m_oBBPbPub.ShowSettings2(AcadWinPtr))
                {
                    CmdLineMessage(Resources.ERR_STR_DISPLAY_SETTINGS);
                }
            }
            catch
            {
                ReportCriticalError(Resources.ERR_STR_DISPLAY_SETTINGS_EXP);
            }

        }


        /// <summary>
        /// This is called whenever bsiBatch is typed in.
        /// </summary>        
        [Autodesk.AutoCAD.Runtime.CommandMethod("bsibatch", Autodesk.AutoCAD.Runtime.CommandFlags.Session)]
        public void BSIBatch()
        {
            if (m_bBBPbPub == true)
            {
                // The typed bsibatch command opens the Redux batch window. BSIBatchRedux is the
                // one that opens the older window, despite the swapped names.
                BSIBatchRedux_private();
            }
        }


        /// <summary>
        /// Shows the batch window.
        /// </summary>
        private void BSIBatch_private()
        {
            try
            {
                if (1 != m_oBBPbPub.ShowBatch2(AcadWinPtr))
                {
                    CmdLineMessage(Resources.ERR_STR_DISPLAYING_BATCH);
                }
            }
            catch
            {
                ReportCriticalError(Resources.ERR_STR_DISPLAYING_BATCH_EXP);
            }

        }

        /// <summary>
        /// Shows the batch window.
        /// </summary>
        public void BSIBatchRedux()
        {
            if (m_bBBPbPub == true)
            {
                BSIBatch_private();
            }
        }


        /// <summary>
        /// This is called whenever bsiBatch is typed in.
        /// </summary>
        private void BSIBatchRedux_private()
        {
            try
            {
                if (1 != m_oBBPbPub.ShowBatchRedux(AcadWinPtr))
                {
                    CmdLineMessage(Resources.ERR_STR_DISPLAYING_BATCH);
                }
            }
            catch
            {
                ReportCriticalError(Resources.ERR_STR_DISPLAYING_BATCH_EXP);
            }
           
        }





        /// <summary>
        /// This is called whenever bsiHelp is typed in.
        /// </summary>        
        [Autodesk.AutoCAD.Runtime.CommandMethod("bsiHelp", Autodesk.AutoCAD.Runtime.CommandFlags.Session)]
        public void BSIHelp()
        {
            if (m_bBBPbPub == true)
            {
                BSIHelp_private();
            }
        }


        /// <summary>
        /// This is called whenever bsiHelp is typed in.
        /// </summary>
        private void BSIHelp_private()
        {
            try
            {
                if (1 != m_oBBPbPub.ShowHelp2())
                {
                    CmdLineMessage(Resources.ERR_STR_DISPLAYING_HEPLFILE);
                }
            }
            catch
            {
                ReportCriticalError(Resources.ERR_STR_DISPLAYING_HEPLFILE_EXP);
            }

        }




        /// <summary>
        /// This is called whenever bsiAbout is typed in.
        /// </summary>        
        [Autodesk.AutoCAD.Runtime.CommandMethod("bsiAbout", Autodesk.AutoCAD.Runtime.CommandFlags.Session)]
        public void BSIAbout()
        {
            if (m_bBBPbPub == true)
            {
                BSIAbout_private();
            }
        }



        /// <summary>
        /// This is called whenever bsiAbout is typed in.
        /// </summary>
        private void BSIAbout_private()
        {
            try
            {
                if (1 != m_oBBPbPub.ShowAbout2(AcadWinPtr))
                {
                    CmdLineMessage(Resources.ERR_STR_DISPLAYING_ABOUT_SCREEN);
                }
            }
            catch
            {
                ReportCriticalError(Resources.ERR_STR_DISPLAYING_ABOUT_SCREEN_EXP);
            }

        }



        /// <summary>
        /// This is called whenever bsiLog is typed in.
        /// </summary>        
        [Autodesk.AutoCAD.Runtime.CommandMethod("bsiLog", Autodesk.AutoCAD.Runtime.CommandFlags.Session)]
        public void BSILog()
        {
            if (m_bBBPbPub == true)
            {
                BSILog_private();
            }
        }


        /// <summary>
        /// This is called whenever bsiLog is typed in.
        /// </summary>
        private void BSILog_private()
        {
            try
            {
                if (1 != m_oBBPbPub.ShowLog2())
                {
                    CmdLineMessage(Resources.ERR_STR_DSIPLAYING_LOG);
                }
            }
            catch
            {
                ReportCriticalError(Resources.ERR_STR_DSIPLAYING_LOG_EXP);
            }
        }






        /// <summary>
        /// Critical Error message. If there is a msg it will be printed first.
        /// </summary>
        /// <param name="pErrMsg"></param>
        private void ReportCriticalError(string pErrMsg)
        {
            // A null message skips the command line, as Terminate does, and only the dialog is
            // shown.
            if (string.IsNullOrEmpty(pErrMsg) == false)
            {
                CmdLineMessage(pErrMsg);
            }
            MessageBox.Show(Resources.STR_CRITICAL_ERROR_MSG,
                Resources.STR_CRITICAL_ERROR_TITLE, MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }


        /// <summary>
        /// Prints string to AutoCAD command line window.
        /// </summary>
        /// <param name="str"></param>
        public static void CmdLineMessage(string str)
        {

            try
            {

                // With no active document the message is dropped silently. Any exception while
                // writing is swallowed, so this never throws back into a command.
                if (Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument != null
                    && Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.Count > 0
                    && Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor != null)
                {

                    Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(str);

                }
                else
                {

                    return;

                }


            }
            catch
            {

            }

        }




        /// <summary>
        /// Get a Registry key string value from the given key and subkey.
        /// If the return value is NULL, then the key or subkey wasn't found.
        /// </summary>
        /// <param name="pRootKey"></param>
        /// <param name="pSubKey"></param>
        /// <param name="pKeyName"></param>
        /// <returns></returns>
        private string GetRegString(Microsoft.Win32.RegistryKey pRootKey, string pSubKey, string pKeyName)
        {
            string rtn = null;
            // OpenSubKey opens read-only, and null means the key is missing. Non-string values
            // also return null.
            Microsoft.Win32.RegistryKey Key = pRootKey.OpenSubKey(pSubKey);
            if (null != Key)
            {
                rtn = Key.GetValue(pKeyName) as string;
                Key.Close();
            }
            return rtn;
        }


        /// <summary>
        /// Set a Registry key string value for the given key and subkey.
        /// If the subkey doesn't exist, it won't be created.
        /// </summary>
        /// <param name="pRootKey"></param>
        /// <param name="pSubKey"></param>
        /// <param name="pKeyName"></param>
        /// <param name="pValue"></param>
        private void SetRegString(Microsoft.Win32.RegistryKey pRootKey, string pSubKey, string pKeyName, string pValue)
        {
            // The key is opened writable, so SetValue can store the value.
            Microsoft.Win32.RegistryKey Key = pRootKey.OpenSubKey(pSubKey, true);
            if (null != Key)
            {
                Key.SetValue(pKeyName, pValue);
                Key.Close();
            }
        }



        /// <summary>
        /// See if the PbPDF plugin is even loaded.
        /// </summary>
        private void CheckPluginInstalled()
        {
            try
            {
                // The flag is reset first so that any early return or exception below leaves the
                // add-in in the not-installed state.
                m_bIsPluginInstalled = false;  // set to default to not installed

                const string PLUGIN_REG_PATH = @"Software\Mirilix Software\";
                string sPath = GetRegString(Microsoft.Win32.Registry.LocalMachine, PLUGIN_REG_PATH, "InstallFolder");
                // Without the install folder the AutoCAD registration is not even looked at.
                if (sPath == null)
                    return;    // not installed bye

                // let's look at the subkey to see if "Remove" is set or not

                // See "Platform SDK:  AutoCAD Object ARX Developers Guide" for the proper
                // format in the registry path for including your app in the ac18.x
                const string INSTALL_PATH = @"Software\Autodesk\AutoCAD";
                string sAcVer = INSTALL_PATH;
                // Get the CurVer (i.e. Product Release) number
                string sThisStr = GetRegString(Microsoft.Win32.Registry.CurrentUser, sAcVer, "CurVer");
                sAcVer = sAcVer + "\\" + sThisStr;    // sub key is now ac18.x
                // Get the supported version
                sThisStr = GetRegString(Microsoft.Win32.Registry.CurrentUser, sAcVer, "CurVer");
                // The key path repeats the lookup in CheckPluginInstalled and RemovePlugin: the
                // CurVer value under the AutoCAD key names the release subkey, and the CurVer
                // under that subkey names the product subkey. If either value is missing, null is
                // concatenated as an empty string, so the path still builds but OpenSubKey finds
                // nothing and the plugin counts as not installed.
                sAcVer = sAcVer + "\\" + sThisStr + "\\Applications\\PushbuttonPDF";
                Microsoft.Win32.RegistryKey oKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(sAcVer); ;
                if (null != oKey)
                {
                    m_bIsPluginInstalled = true;

                    // A present key alone is not enough: a nonzero "Remove" value marks the plugin
                    // as not installed. A missing value defaults to 0, which counts as installed.
                    // A value that is not a DWORD makes the cast throw, and the catch then leaves
                    // the flag false.
                    m_bIsPluginInstalled = ((int)(oKey.GetValue("Remove", 0)) == 0);

                    oKey.Close();
                }

            }
            catch
            {
                // any exceptions just return not installed
            }


        }

        /// <summary>
        /// Works out the user's roamable support folder and makes sure AutoCAD's support path
        /// contains it. The returned folder is where the menu file is loaded from and deleted from.
        /// It returns an empty string when the product CurVer value is missing.
        /// </summary>
        private string CheckCurrentUserAutoCADPath(AcadApplication pAcadApp)
        {
            string sAcadSupportPath = "";

            const string INSTALL_PATH = @"Software\Autodesk\AutoCAD";
            string AcVer = INSTALL_PATH;
            // Get the CurVer (i.e. Product Release) number
            string s = GetRegString(Microsoft.Win32.Registry.CurrentUser, AcVer, "CurVer");
            AcVer = AcVer + "\\" + s;    // sub key is now ac18.x
            // Get the supported version
            s = GetRegString(Microsoft.Win32.Registry.CurrentUser, AcVer, "CurVer");


            if (!string.IsNullOrEmpty(s))
            {
                //get the root folder for the last support path for autocad
                string sKey = AcVer + "\\" + s;
                sAcadSupportPath = GetRegString(Microsoft.Win32.Registry.CurrentUser, sKey, "RoamableRootFolder");
                // The root folder value is used as a prefix, so it is expected to end in a
                // separator; "support" is appended directly with no separator added.
                sAcadSupportPath += @"support";

            }

            if (!string.IsNullOrEmpty(sAcadSupportPath))
            {
                AcadPreferences oPreferences = pAcadApp.Preferences;
                AcadPreferencesFiles oPreferencesFiles = oPreferences.Files;
                string sAcadSupportPathHold = oPreferencesFiles.SupportPath;
                // The folder is appended only when it is not already in the support path, so
                // repeated profile events do not grow the path. The match is a case-insensitive
                // substring test.
                if (sAcadSupportPathHold.IndexOf(sAcadSupportPath, StringComparison.CurrentCultureIgnoreCase) == -1)
                {
                    oPreferencesFiles.SupportPath = sAcadSupportPathHold + @";" + sAcadSupportPath;
                }
            }

            return sAcadSupportPath;
        }

        /// <summary>
        /// Brings the menu in line with the cached install flag. If the plugin is installed and the
        /// group is not loaded, it loads the group and inserts the menu. If the plugin is not
        /// installed, it unloads the group, deletes its files and clears its registration. When the
        /// plugin is installed and the group is already loaded, it does nothing. This runs at
        /// startup and again on every profile reset or change.
        /// </summary>
        internal void DisplayMenu2()
        {
            try
            {
                Mirilix.Interop.acad.AcadApplication acadApp = Mirilix.Interop.acad.Utilities.As<Mirilix.Interop.acad.AcadApplication>(Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication);

                string sMyPath = CheckCurrentUserAutoCADPath(acadApp);

                //setup the menu.  remove the existing one, and add a new one
                Mirilix.Interop.acad.AcadMenuGroups menuGroups = acadApp.MenuGroups;

                Mirilix.Interop.acad.AcadMenuGroup oPDFMenuGroup = null;

                foreach (Mirilix.Interop.acad.AcadMenuGroup mg in menuGroups)
                {
                    // The group is found by its fixed name "MIRILIX". This must match the group
                    // name inside PbPDF.cuix, or a second copy would be loaded on each call.
                    if (mg.Name == "MIRILIX")
                    {
                        oPDFMenuGroup = mg;
                        break;
                    }
                }
                if ((oPDFMenuGroup == null) && m_bIsPluginInstalled == true)
                {
                    oPDFMenuGroup = acadApp.MenuGroups.Load(Path.Combine(sMyPath, @"PbPDF.cuix"), null);
                    // The menu is inserted at index 6 of the menu bar.
                    oPDFMenuGroup.Menus.InsertMenuInMenuBar(Resources.STR_MIRILIX, 6);
                }
                else
                {
                    if (m_bIsPluginInstalled == false)
                    {
                        if (oPDFMenuGroup != null)
                        {
                            string sLoaderMenuGroup = (string)Autodesk.AutoCAD.ApplicationServices.Application.GetSystemVariable("MENUNAME");
                            sLoaderMenuGroup = sLoaderMenuGroup + @".cuix";


							// PbPDF menus
                            Autodesk.AutoCAD.Customization.CustomizationSection oLoaderCUIX = new Autodesk.AutoCAD.Customization.CustomizationSection(sLoaderMenuGroup);
                            Autodesk.AutoCAD.Customization.CustomizationSection oPDFCUIX = new Autodesk.AutoCAD.Customization.CustomizationSection(oPDFMenuGroup.MenuFileName);


                            // RemovePartialMenu is called through reflection because its argument
                            // list differs between releases. On 18.0 it takes the partial section
                            // itself; on later releases it takes two strings.
                            if (Autodesk.AutoCAD.ApplicationServices.Application.Version.Major == 18 && Autodesk.AutoCAD.ApplicationServices.Application.Version.Minor == 0)
                            {
                                Type t1 = typeof(Autodesk.AutoCAD.Customization.CustomizationSection);
                                t1.InvokeMember("RemovePartialMenu", System.Reflection.BindingFlags.InvokeMethod, null, oLoaderCUIX, new object[] {oPDFCUIX });
                            }
                            else
                            {
                                Type t1 = typeof(Autodesk.AutoCAD.Customization.CustomizationSection);
                                t1.InvokeMember("RemovePartialMenu", System.Reflection.BindingFlags.InvokeMethod, null, oLoaderCUIX, new object[] { oPDFMenuGroup.MenuFileName, oPDFMenuGroup.Name });
                            }
                            // Saving happens only when the removal changed the main customization
                            // file, which avoids rewriting it needlessly.
                            if (oLoaderCUIX.IsModified)
                                oLoaderCUIX.Save();

                            // The group is unloaded after the partial reference is dropped from
                            // the main file, so it does not come back on the next load.
                            oPDFMenuGroup.Unload();
                        }

                        // Each delete is independent, but the first one that throws skips the
                        // rest; any error here is swallowed so that the registration cleanup still
                        // runs.
                        try
                        {
                            //delete all the bitmaps and the cuix file and any other files
                            System.IO.File.Delete(Path.Combine(sMyPath, @"PbPDF.cuix"));
                            System.IO.File.Delete(Path.Combine(sMyPath, @"PbPDF.mnr"));

                            System.IO.File.Delete(Path.Combine(sMyPath, @"BbBat16.bmp"));
                            System.IO.File.Delete(Path.Combine(sMyPath, @"BbBatLg.bmp"));
                            System.IO.File.Delete(Path.Combine(sMyPath, @"BbOLP16.bmp"));
                            System.IO.File.Delete(Path.Combine(sMyPath, @"BbPdf16.bmp"));
                            System.IO.File.Delete(Path.Combine(sMyPath, @"BbPdfLg.bmp"));
                            System.IO.File.Delete(Path.Combine(sMyPath, @"BbSet16.bmp"));
                            System.IO.File.Delete(Path.Combine(sMyPath, @"BbSetLg.bmp"));
                        }
                        catch
                        {
                        }

                        // The registry entry is removed last, after the menu and files, so a
                        // failure above is reported before the registration is lost.
                        RemovePlugin();
                    }
                }
            }
            catch (Exception e)
            {
                ReportCriticalError(e.Message);
            }

        }


        /// <summary>
        /// This method checkes all the hard coded registry locations used to 
        /// see if we have a leftover plugin causing the
        /// context sensative menu items to enable even though without
        /// the plugin installed, everything else is disabled. What ever is
        /// left might confuse PDF at this point, and must be removed.
        /// </summary>
        private void RemovePlugin()
        {
            try
            {
                // be sure to keep this section in sync with CheckPluginInstalled().
                const string INSTALL_PATH = @"Software\Autodesk\AutoCAD";
                string sAcVer = INSTALL_PATH;
                // Get the CurVer (i.e. Product Release) number
                string sThisStr = GetRegString(Microsoft.Win32.Registry.CurrentUser, sAcVer, "CurVer");
                sAcVer = sAcVer + "\\" + sThisStr;    // sub key is now ac18.x
                // Get the supported version
                sThisStr = GetRegString(Microsoft.Win32.Registry.CurrentUser, sAcVer, "CurVer");
                sAcVer = sAcVer + "\\" + sThisStr + "\\Applications\\PushbuttonPDF";
                // DeleteSubKeyTree throws when the key is missing; the catch swallows that, so the
                // flag is not reset on that path.
                Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(sAcVer);

                // This is reached only when the delete succeeds.
                m_bIsPluginInstalled = false;   // reset the flag after removing
            }
            catch
            {
                // any exceptions don't require any exception processing
            }

        }



    }

}
