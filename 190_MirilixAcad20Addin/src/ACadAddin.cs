using Autodesk.AutoCAD.EditorInput;
using Mirilix.Acad20Tasks;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Interop.acad;
using Mirilix.AcadAddin;
using SelviDex;
using Mirilix.Windows.Utilities;
using Mirilix.Windows.Utilities.Brand;
using Mirilix.Windows.Utilities.Redline;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Mirilix.Acad20Addin
{
    /// <summary>
    /// Initialize the applications environment.
    /// </summary>
    public class ACadAddin :
        Autodesk.AutoCAD.Runtime.IExtensionApplication
    {
        /// <summary>
        /// The year of the addin.
        /// </summary>
        private const string ADDIN_YEAR = "2018";
        
        /// <summary>
        /// The Mirilix tab on the menu bar
        /// </summary>
        private const string MIRILIX = "MIRILIX";

        /// <summary>
        /// File type of this plugin
        /// </summary>
        private const string FILE_TYPE = ".pdf";

        /// <summary>
        /// File type for 3D images
        /// </summary>
        private const string FILE_TYPE_U3D = ".u3d";

        /// <summary>
        /// Row id of the ribbon UI elements.
        /// </summary>
        private const string ROW_FROM_OUTPUT_TAB_ID = "ID_RBN";

        /// <summary>
        /// Key value for the PDF 3D toolbar elements.
        /// </summary>
        private static System.Collections.Generic.List<string> _toolbarElementIds =
            new System.Collections.Generic.List<string>()
            {
                "TBU_201_4D5A1", "TBU_210_2010F",
                "TBU_210_30965", "TBU_210_EDAA8",
                "TBU_210_F566C", "TBU_210_D357B"
            };

        /// <summary>
        /// The Mirilix menu element id.
        /// </summary>
        private const string MENU_ID = "ID_mnuMirilix";

        /// <summary>
        /// Key value for the PDF 3D menu items.
        /// </summary>
        private static System.Collections.Generic.List<string> _menuElementIds =
            new System.Collections.Generic.List<string>()
            {
                "PMIU_201_72A5E", "PMIU_201_1FFF6", "PMIU_201_DA765", "PMIU_201_BFF89",
                "PMIU_210_FCB8C", "PMIU_210_1F4BE",
                "PMIU_210_8B13D", "PMIU_210_D7FCA",
                "PMIU_210_72EC0", "PMIU_210_B6430",
                "PMIU_210_8E9AE", "PMIU_210_03F6D",
                "PMIU_210_DDEB9", "PMIU_210_1E205",
                "PMIU_210_EA3D7", "PMIU_210_86151",
                "PMIU_210_B092F", "PMIU_210_4C034",
                "PMIU_210_9FC4A", "PMIU_210_2462B",
                "PMIU_210_03A51", "PMIU_210_8F661",
                "PMIU_210_7BB70", "PMIU_210_57D0A"
            };
            
        /// <summary>
        /// The Autodesk 3D DWF export command id.
        /// </summary>
        private const string CREATE_3D_COMMAND_ID = "MMU_201_13250";

        /// <summary>
        /// The Autodesk U3D export command id.
        /// </summary>
        private const string CREATE_U3D_COMMAND_ID = "MMU_201_C8E5D";

        /// <summary>
        /// The Autodesk copy to clipboard command id.
        /// </summary>
        private const string COPY_TO_CLIPBOARD_COMMAND_ID = "MMU_201_2539F";

        /// <summary>
        /// The Autodesk settings id.
        /// </summary>
        private const string SETTINGS_3D_COMMAND_ID = "MMU_201_86094";

        #region Private fields

        /// <summary>
        /// The PbPub object.
        /// </summary>
        private static PushbuttonPub m_oBBPbPub;
        /// <summary>
        /// The version variable.
        /// </summary>
        private static string m_sVersion = ""; // version string of add-in
        /// <summary>
        /// True if the m_oBBPbPub object has been initialized.
        /// </summary>
        private static bool m_bBBPbPub = false;
        /// <summary>
        /// True if the plugin is installed and active.
        /// </summary>
        private static bool m_bIsPluginInstalled;
        /// <summary>
        /// The _is cancelled variable.
        /// </summary>
        private bool _isCancelled;

        /// <summary>
        /// User's command.
        /// </summary>
        private Command _command;

        /// <summary>
        /// Filename to save the file to..
        /// </summary>
        private string _fileName;

        #endregion

        /// <summary>
        /// Initializes a new instance of the ACadAddin class.
        /// </summary>
        public ACadAddin()
        {
        }

        /// <summary>
        /// Method to add other Mirilix Tasks
        /// </summary>
        private void AddTasks()
        {
            Acad20Tasks.AcadTasks.AddTasks();
        }

        public void Initialize()
        {
            try
            {
                CheckPluginInstalled();
                Autodesk.AutoCAD.ApplicationServices.Core.Application.UserConfigurationManager.CurrentProfileReset +=
                            UserConfigurationManager_CurrentProfileReset;

                Autodesk.AutoCAD.ApplicationServices.Core.Application.UserConfigurationManager.CurrentProfileChanged +=
                            UserConfigurationManager_CurrentProfileChanged;
                // Tasks and the plugin connection are set up only when the registry checks pass.
                // Otherwise m_bBBPbPub stays false, and every bsi command does nothing.
                if (m_bIsPluginInstalled)
                {
                    AddTasks();
                    ConnectToPlugin();
                }

                if (AutocadUtilities.AcadVersion == null)
                {
                    // AcadVersion is set only once, so a value already placed there by other code
                    // is kept.
                    AutocadUtilities.AcadVersion = Autodesk.AutoCAD.ApplicationServices.Core.Application.Version.ToString();
                }

                // Versions with major below 20, or exactly 20.0, get the 3D entries removed. The
                // same test, inverted, gates bsiPDF3D, bsiU3D, bsiU3DClipboard and bsiSettings, so
                // both conditions must change together. For example, 20.0 strips the entries and
                // blocks the commands, while 20.1 and 21.x keep them.
                if (Autodesk.AutoCAD.ApplicationServices.Core.Application.Version.Major < 20
                    || (Autodesk.AutoCAD.ApplicationServices.Core.Application.Version.Major == 20
                        && Autodesk.AutoCAD.ApplicationServices.Core.Application.Version.Minor == 0))
                {
                    Remove3DOptions();
                }
            }
            catch (Exception ex)
            {
                ReportCriticalError(ex.Message);
            }
        }

        public void Terminate()
        {
            try
            {
                Autodesk.AutoCAD.ApplicationServices.Core.Application.UserConfigurationManager.CurrentProfileReset -= UserConfigurationManager_CurrentProfileReset;
                Autodesk.AutoCAD.ApplicationServices.Core.Application.UserConfigurationManager.CurrentProfileChanged -= UserConfigurationManager_CurrentProfileChanged;
                // The plugin is disconnected only if ConnectToPlugin finished. The profile
                // handlers above are detached either way.
                if (m_bBBPbPub)
                {
                    DisconnectFromPlugin();
                }
            }
            catch
            {
                // A null message means only the generic dialog is shown, with nothing written to
                // the command line.
                ReportCriticalError(null);
            }
        }

        /// <summary>
        /// Creates a connection to the plugin.
        /// </summary>
        private void ConnectToPlugin()
        {
            m_oBBPbPub = new PushbuttonPub();
            m_oBBPbPub.AppConnect(
                "AutoCAD20",
                BrandManager.SubProductAcadPlugin + " 20",
                Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication);
            m_sVersion = PushbuttonPub.Version;
            // The flag is set only after AppConnect returns and Version is read. If either throws,
            // the commands stay disabled.
            m_bBBPbPub = true;
        }

        /// <summary>
        /// Disconnects from the plugin.
        /// </summary>
        private void DisconnectFromPlugin()
        {
            // m_bBBPbPub is not cleared here, so after disconnecting only the null check stops a
            // second AppDisconnect.
            if (m_bBBPbPub && (m_oBBPbPub != null))
            {
                m_oBBPbPub.AppDisconnect();
                m_oBBPbPub = null;
            }
        }

        /// <summary>
        /// Called when [current profile reset].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The Autodesk.AutoCAD.ApplicationServices.ProfileEventArgs instance containing the event data.</param>
        private void UserConfigurationManager_CurrentProfileReset(
            object sender,
            Autodesk.AutoCAD.ApplicationServices.ProfileEventArgs e)
        {
        }

        /// <summary>
        /// Called when [current profile changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The Autodesk.AutoCAD.ApplicationServices.ProfileEventArgs instance containing the event data.</param>
        private void UserConfigurationManager_CurrentProfileChanged(
            object sender,
            Autodesk.AutoCAD.ApplicationServices.ProfileEventArgs e)
        {
        }

        /// <summary>
        /// Method to get Handle to AutoCAD Window.
        /// </summary>
        /// <returns>System.IntPtr.</returns>
        private IntPtr AcadWinPtr
        {
            get
            {
                // The handle is copied through Int64, so the pointer keeps its full width in a
                // 64-bit process.
                return new IntPtr(
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.MainWindow.
                    Handle.ToInt64());
            }
        }

        /// <summary>
        /// Main method of addin. Called by AutoCAD just after all main components are initialised
        /// and prompts user input which is passed on to appropriate methods.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("bsiList",
        Autodesk.AutoCAD.Runtime.CommandFlags.Session)]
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

        /// <summary>
        /// Method to cancel if layout is not model.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the active layout is not model space, <c>false</c> otherwise.
        /// </returns>
        private bool Cancel3DIfLayout()
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // TileMode false means a paper-space layout is active. The 3D exports require model
            // space and stop here after warning the user.
            if (!doc.Database.TileMode)
            {
                MessageBox.Show(Properties.Resources.STR_LAYOUT_3D_EXPORT_DISALLOWED, Properties.Resources.STR_MIRILIX_WARNING, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Method to save drawing as 3D PDF file.
        ///
        /// The 3D pdf is saved to the file specified by the user on the 'Save As' dialog.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("bsiPDF3D",
        Autodesk.AutoCAD.Runtime.CommandFlags.Session)]
        public void BSIPDF3D()
        {
            // This is the inverse of the version test in Initialize. Major must be at least 20 and
            // the version must not be exactly 20.0, so 19.1 and 20.0 are unsupported and 20.1 is
            // supported.
            bool bSupported = (Autodesk.AutoCAD.ApplicationServices.Core.Application.Version.Major >= 20) &&
                !((Autodesk.AutoCAD.ApplicationServices.Core.Application.Version.Major == 20) &&
                 (Autodesk.AutoCAD.ApplicationServices.Core.Application.Version.Minor == 0));

            if (m_bBBPbPub && bSupported)
            {
                BSIPDF3D_private();
            }
        }

        /// <summary>
        /// Does the BSIPDF3D method without server/interop borders.
        /// </summary>
        private void BSIPDF3D_private()
        {
            try
            {
                if (Cancel3DIfLayout())
                {
                    return;
                }

                this._command = Command.Pdf3D;

                using (SaveFileDialog dialog = new SaveFileDialog())
                {
                    dialog.FileName = Path.GetFileNameWithoutExtension(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Name);
                    dialog.DefaultExt = FILE_TYPE;
                    dialog.Filter = Properties.Resources.FILE_FILTER;

                    if (dialog.ShowDialog() == DialogResult.Cancel)
                    {
                        return;
                    }
                    this._fileName = dialog.FileName;
                }

                // The extension is forced to .pdf whatever the user typed. For example, "plan.txt"
                // becomes "plan.pdf".
                this._fileName = Path.ChangeExtension(this._fileName, FILE_TYPE);

                // The PdfCreator is built before the export so the lock check can use it. Convert
                // runs only after the U3D export succeeds.
                PdfCreator pdfCreator = new PdfCreator(_fileName);
                bool isFileLocked = pdfCreator.IsFileLocked(_fileName);
                // The loop repeats until the file is no longer locked or the user chooses Cancel.
                // No export starts while the target is locked.
                while (isFileLocked)
                {
                    DialogResult result = MessageBox.Show(
                        Properties.Resources.ERROR_MESSAGE_FILE_OPEN.Replace("\\n", "\n"),
                        Properties.Resources.SAVE_AS_DIALOG_TITLE,
                        MessageBoxButtons.RetryCancel,
                        MessageBoxIcon.Warning);
                    if (result == DialogResult.Cancel)
                    {
                        return;
                    }

                    isFileLocked = pdfCreator.IsFileLocked(_fileName);
                }

                bool isCancelled = this.Export();

                bool succeedMakingPdf = false;
                if (!isCancelled)
                {
                    succeedMakingPdf = pdfCreator.Convert();
                }
                else
                {
                    pdfCreator = null;
                    _fileName = null;
                    return;
                }
                // Here isCancelled is always false, because the cancelled branch has already
                // returned. The error is shown only when Convert fails.
                if(!succeedMakingPdf && !isCancelled)
                {
                    MessageBox.Show(Properties.Resources.STR_CRITICAL_ERROR_MSG, Properties.Resources.ERR_STR_CREATING_FILE_EXP, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("Acad20Addin.ACadAddin.BSIPDF3D_private()", Properties.Resources.ERR_STR_CREATING_FILE_EXP, ex);
                ReportCriticalError(Properties.Resources.ERR_STR_CREATING_FILE_EXP);
            }
            // A full collection runs after every 3D export, including when it was cancelled at the
            // dialog, but not on the early returns inside the try block.
            System.GC.Collect();
        }

        /// <summary>
        /// Method to save drawing as 3D U3D file.
        ///
        /// The U3D file is saved to the file specified by the user on the 'Save As' dialog.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("bsiU3D",
        Autodesk.AutoCAD.Runtime.CommandFlags.Session)]
        public void BSIU3D()
        {
            bool bSupported = (Autodesk.AutoCAD.ApplicationServices.Core.Application.Version.Major >= 20) &&
                !((Autodesk.AutoCAD.ApplicationServices.Core.Application.Version.Major == 20) &&
                  (Autodesk.AutoCAD.ApplicationServices.Core.Application.Version.Minor == 0));
            if (m_bBBPbPub && bSupported)
            {
                BSIU3D_private();
            }
        }

        /// <summary>
        /// Does the BSIU3D method without server/interop borders.
        /// </summary>
        private void BSIU3D_private()
        {
            try
            {
                if (Cancel3DIfLayout())
                {
                    return;
                }

                this._command = Command.U3D;

                using (SaveFileDialog dialog = new SaveFileDialog())
                {
                    // The default name already carries .u3d. The ChangeExtension call below also
                    // forces .u3d on whatever path the user picks.
                    dialog.FileName = Path.GetFileNameWithoutExtension(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Name) + FILE_TYPE_U3D;
                    dialog.DefaultExt = FILE_TYPE_U3D;
                    dialog.Filter = Properties.Resources.FILE_FILTER_U3D;

                    if (dialog.ShowDialog() == DialogResult.Cancel)
                    {
                        return;
                    }
                    this._fileName = dialog.FileName;
                }

                this._fileName = Path.ChangeExtension(this._fileName, FILE_TYPE_U3D);

                this._isCancelled = this.Export();
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("Acad20Addin.ACadAddin.BSIU3D_private()", Properties.Resources.ERR_STR_CREATING_FILE_EXP, ex);
                ReportCriticalError(Properties.Resources.ERR_STR_CREATING_FILE_EXP);
            }
            System.GC.Collect();
        }

        /// <summary>
        /// Method to copy U3D to clipboard.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("bsiU3DClipboard",
        Autodesk.AutoCAD.Runtime.CommandFlags.Session)]
        public void BSIU3DClipboard()
        {
            bool bSupported = (Autodesk.AutoCAD.ApplicationServices.Core.Application.Version.Major >= 20) &&
                !((Autodesk.AutoCAD.ApplicationServices.Core.Application.Version.Major == 20) &&
                  (Autodesk.AutoCAD.ApplicationServices.Core.Application.Version.Minor == 0));

            if (m_bBBPbPub && bSupported)
            {
                BSIU3DClipboard_private();
            }
        }

        /// <summary>
        /// Does the BSIU3DCLIPBOARD method without server/interop borders.
        /// </summary>
        private void BSIU3DClipboard_private()
        {
            try
            {
                if (Cancel3DIfLayout())
                {
                    return;
                }

                this._command = Command.U3D;
                // The clipboard export writes to the temp folder under the drawing's name with
                // .u3d, and overwrites any earlier file there with that name. No dialog is shown.
                this._fileName = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Name));
                this._fileName = Path.ChangeExtension(this._fileName, FILE_TYPE_U3D);

                this._isCancelled = this.Export();

                if (!this._isCancelled)
                {
                    // Only a completed, uncancelled export is copied to the clipboard.
                    U3DClipboardUtil.CopyToClipboard(_fileName);
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("Acad20Addin.ACadAddin.BSIU3DCLIPBOARD_private()", Properties.Resources.ERR_STR_CREATING_FILE_EXP, ex);
                ReportCriticalError(Properties.Resources.ERR_STR_CREATING_FILE_EXP);
            }
            System.GC.Collect();
        }

        /// <summary>
        /// Method for the 3D Adobe PDF Settings command.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("bsiSettings",
        Autodesk.AutoCAD.Runtime.CommandFlags.Session)]
        public void BSISettings()
        {
            bool bSupported = (Autodesk.AutoCAD.ApplicationServices.Core.Application.Version.Major >= 20) &&
                !((Autodesk.AutoCAD.ApplicationServices.Core.Application.Version.Major == 20) &&
                  (Autodesk.AutoCAD.ApplicationServices.Core.Application.Version.Minor == 0));

            if (m_bBBPbPub && bSupported)
            {
                BSISettings_private();
            }
        }

        /// <summary>
        /// Does the BSISETTINGS method without server/interop borders.
        /// </summary>
        private void BSISettings_private()
        {
            try
            {
                SettingsManager settingManager = new SettingsManager();
                bool result = settingManager.Set3DSettings();
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("Acad20Addin.ACadAddin.BSISETTINGS_private()", Properties.Resources.ERR_STR_DISPLAY_SETTINGS, ex);
                ReportCriticalError(Properties.Resources.ERR_STR_DISPLAY_SETTINGS);
            }
            System.GC.Collect();
        }

        /// <summary>
        /// Method to save drawing as PDF file.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("bsiPDF",
        Autodesk.AutoCAD.Runtime.CommandFlags.Session)]
        public void BSIPDF()
        {
            if (m_bBBPbPub)
            {
                BSIPDF_private();
            }
        }

        /// <summary>
        /// Does the BSIPDF method without server/interop borders.
        /// </summary>
        private void BSIPDF_private()
        {
            try
            {
                int whatToPlot = m_oBBPbPub.WhatToPlot();
                // Only a WhatToPlot result of 0 looks at the selected layouts. Every other value
                // saves the current output with no layout list.
                if (whatToPlot == 0)
                {
                    // Make sure more than one selected, otherwise default to current layout
                    string[] aSelectedLayouts = Mirilix.AcadAddin.Common.Utilities.GetSelectedLayouts();
                    // With no layouts selected, this falls back to the current layout.
                    if (aSelectedLayouts.Length > 0)
                    {
                        // A return value of 1 means success. Any other value prints an error on
                        // the command line instead of showing a dialog.
                        if (m_oBBPbPub.SaveToPDF(AcadWinPtr, aSelectedLayouts) != 1)
                        {
                            CmdLineMessage(Properties.Resources.ERR_STR_CREATING_FILE);
                        }
                    }
                    else
                    {
                        if (m_oBBPbPub.SaveToPDF(AcadWinPtr) != 1)
                        {
                            CmdLineMessage(Properties.Resources.ERR_STR_CREATING_FILE);
                        }
                    }
                }
                else
                {
                    if (m_oBBPbPub.SaveToPDF(AcadWinPtr) != 1)
                    {
                        CmdLineMessage(Properties.Resources.ERR_STR_CREATING_FILE);
                    }
                }
            }
            catch
            {
                ReportCriticalError(Properties.Resources.ERR_STR_CREATING_FILE_EXP);
            }
        }

        /// <summary>
        /// Method to Save As from Acad.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("bsiSave",
        Autodesk.AutoCAD.Runtime.CommandFlags.Session)]
        public void BSISave()
        {
            if (m_bBBPbPub)
            {
                BSISave_private();
            }
        }

        /// <summary>
        /// Does the BSISAVE method without server/interop borders.
        /// </summary>
        private void BSISave_private()
        {
            try
            {
                // ensure we have a valid document first
                if (
                (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument != null) &&
                (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.Count != 0) &&
                (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor != null))
                {
                    Editor editor = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
                    // Spaces are not allowed, so the Space key ends input. An empty reply takes
                    // the default "N".
                    PromptStringOptions OpenStringPrompt = new PromptStringOptions("\n" + Properties.Resources.STR_PROPT_FOR_FILENAME + "[Y/N]:");
                    OpenStringPrompt.AllowSpaces = false;
                    OpenStringPrompt.DefaultValue = "N";

                    PromptResult OpenStringResult = editor.GetString(OpenStringPrompt);

                    if (OpenStringResult.Status == PromptStatus.OK)
                    {
                        // returns true if user selected Yes, false otherwise.
                        bool bShowOpenDialog = false;
                        if (!String.IsNullOrEmpty(OpenStringResult.StringResult))
                        {
                            // Any reply starting with y or Y, for example "yes", counts as Yes.
                            // Everything else counts as No.
                            bShowOpenDialog = OpenStringResult.StringResult.ToLower().StartsWith("y");
                        }

                        // Get the file name to save.
                        PromptStringOptions SaveStringPrompt = new PromptStringOptions("\n" + Properties.Resources.STR_ENTER_FILENAME);
                        SaveStringPrompt.AllowSpaces = true;
                        // Spaces are allowed here because file paths can contain them, so only
                        // Enter ends input.
                        SaveStringPrompt.DefaultValue = Path.GetFileNameWithoutExtension(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Name) + FILE_TYPE;

                        PromptResult SaveStringResult = editor.GetString(SaveStringPrompt);

                        if (SaveStringResult.Status == PromptStatus.OK)
                        {
                            // resolve path information and call SaveAs
                            string sPath = Path.GetDirectoryName(SaveStringResult.StringResult);
                            string sFileName = Path.GetFileName(SaveStringResult.StringResult);

                            if (m_oBBPbPub.SaveToFileName(AcadWinPtr, sPath, sFileName, bShowOpenDialog) != 1)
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

        /// <summary>
        /// Method to show galvitropress.
        /// </summary>
        public void BSIBluePrint()
        {
            if (m_bBBPbPub)
            {
                BSIBluePrint_private();
            }
        }

        /// <summary>
        /// Does the BSIBLUEPRINT method without server/interop borders.
        /// </summary>
        private void BSIBluePrint_private()
        {
            try
            {
                if (m_oBBPbPub.ShowBluePrint(AcadWinPtr) != 1)
                {
                    CmdLineMessage(Properties.Resources.ERR_STR_MIRILIX_EXPRESS);
                }
            }
            catch
            {
                ReportCriticalError(Properties.Resources.ERR_STR_MIRILIX_EXPRESS_EXP);
            }
        }

        /// <summary>
        /// Method to show settings.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("bsiSet",
        Autodesk.AutoCAD.Runtime.CommandFlags.Session)]
        public void BSISet()
        {
            if (m_bBBPbPub)
            {
                BSISet_private();
            }
        }

        /// <summary>
        /// Does the BSISET method without server/interop borders.
        /// </summary>
        private void BSISet_private()
        {
            try
            {
                if (m_oBBPbPub.ShowSettings(AcadWinPtr) != 1)
                {
                    CmdLineMessage(Properties.Resources.ERR_STR_DISPLAY_SETTINGS);
                }
            }
            catch
            {
                ReportCriticalError(Properties.Resources.ERR_STR_DISPLAY_SETTINGS_EXP);
            }
        }

        /// <summary>
        /// Method to show batch screen
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("bsibatch",
        Autodesk.AutoCAD.Runtime.CommandFlags.Session)]
        public void BSIBatch()
        {
            if (m_bBBPbPub)
            {
                // bsibatch calls the Redux dialog, and BSIBatchRedux calls ShowBatch2. The names
                // are crossed, so keep that in mind when changing either one.
                BSIBatchRedux_private();
            }
        }

        /// <summary>
        /// Does the BSIBATCH method without server/interop borders.
        /// </summary>
        private void BSIBatch_private()
        {
            try
            {
                if(m_oBBPbPub.ShowBatchRedux(AcadWinPtr) != 1)
                {
                    CmdLineMessage(Properties.Resources.ERR_STR_DISPLAYING_BATCH);
                }
            }
            catch
            {
                ReportCriticalError(Properties.Resources.ERR_STR_DISPLAYING_BATCH_EXP);
            }
        }

        /// <summary>
        /// Method to display BSIBatchRedux.
        /// </summary>
        public void BSIBatchRedux()
        {
            if (m_bBBPbPub)
            {
                BSIBatch_private();
            }
        }

        /// <summary>
        /// Does the BSIBATCHREDUX method without server/interop borders.
        /// </summary>
        private void BSIBatchRedux_private()
        {
            try
            {
                if(m_oBBPbPub.ShowBatchRedux(AcadWinPtr) != 1)
                {
                    CmdLineMessage(Properties.Resources.ERR_STR_DISPLAYING_BATCH);
                }
            }
            catch
            {
                ReportCriticalError(Properties.Resources.ERR_STR_DISPLAYING_BATCH_EXP);
            }
        }

        /// <summary>
        /// Method to show Help.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("bsiHelp",
        Autodesk.AutoCAD.Runtime.CommandFlags.Session)]
        public void BSIHelp()
        {
            if (m_bBBPbPub)
            {
                BSIHelp_private();
            }
        }

        /// <summary>
        /// Does the BSIHELP method without server/interop borders.
        /// </summary>
        private void BSIHelp_private()
        {
            try
            {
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

        /// <summary>
        /// Method to show About Screen.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("bsiAbout",
        Autodesk.AutoCAD.Runtime.CommandFlags.Session)]
        public void BSIAbout()
        {
            if (m_bBBPbPub)
            {
                BSIAbout_private();
            }
        }

        /// <summary>
        /// Does the BSIABOUT method without server/interop borders.
        /// </summary>
        private void BSIAbout_private()
        {
            try
            {
                if (m_oBBPbPub.ShowAbout(AcadWinPtr) != 1)
                {
                    CmdLineMessage(Properties.Resources.ERR_STR_DISPLAYING_ABOUT_SCREEN);
                }
            }
            catch
            {
                ReportCriticalError(Properties.Resources.ERR_STR_DISPLAYING_ABOUT_SCREEN_EXP);
            }
        }

        /// <summary>
        /// Method to show Log.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("bsiLog",
        Autodesk.AutoCAD.Runtime.CommandFlags.Session)]
        public void BSILog()
        {
            if (m_bBBPbPub)
            {
                BSILog_private();
            }
        }

        /// <summary>
        /// Does the BSILOG method without server/interop borders.
        /// </summary>
        private void BSILog_private()
        {
            try
            {
                if (PushbuttonPub.ShowLog() != 1)
                {
                    CmdLineMessage(Properties.Resources.ERR_STR_DSIPLAYING_LOG);
                }
            }
            catch
            {
                ReportCriticalError(Properties.Resources.ERR_STR_DSIPLAYING_LOG_EXP);
            }
        }

        /// <summary>
        /// Method to report critical error.
        /// </summary>
        /// <param name="pErrMsg">The p err MSG.</param>
        private void ReportCriticalError(String pErrMsg)
        {
            // A null or empty message skips the command-line write, but the critical error dialog
            // always appears.
            if (!String.IsNullOrEmpty(pErrMsg))
            {
                CmdLineMessage(pErrMsg);
            }
            MessageBox.Show(Properties.Resources.STR_CRITICAL_ERROR_MSG, Properties.Resources.STR_CRITICAL_ERROR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Method to write message to command line.
        /// </summary>
        /// <param name="str">The string message to write.</param>
        public static void CmdLineMessage(string str)
        {
            try
            {
                // This writes only when there is an active document with an editor. Any exception
                // is swallowed, so this method never throws.
                if (
                    (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument != null) &&
                    (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.Count != 0) &&
                    (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor != null))
                {
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(str);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Get a string value from the Registry.
        /// </summary>
        /// <param name="pRootKey">The p root key.</param>
        /// <param name="pSubKey">The p sub key.</param>
        /// <param name="pKeyName">The p key name.</param>
        /// <returns>System.String.</returns>
        private string GetRegString(RegistryKey pRootKey, string pSubKey, string pKeyName)
        {
            string sSettingValue = null;
            // The subkey is opened read-only. A missing key or a value that is not a string gives
            // null.
            RegistryKey oRootKey = pRootKey.OpenSubKey(pSubKey);
            if (oRootKey != null)
            {
                sSettingValue = oRootKey.GetValue(pKeyName) as string;
                oRootKey.Close();
            }
            return sSettingValue;
        }

        /// <summary>
        /// Set a string value in the Registry.
        /// </summary>
        /// <param name="pRootKey">The p root key.</param>
        /// <param name="pSubKey">The p sub key.</param>
        /// <param name="pKeyName">The p key name.</param>
        /// <param name="pValue">The p value.</param>
        private void SetRegString(RegistryKey pRootKey, String pSubKey, String pKeyName, String pValue)
        {
            RegistryKey oRootKey = pRootKey.OpenSubKey(pSubKey, true);
            if (oRootKey != null)
            {
                oRootKey.SetValue(pKeyName, pValue);
                oRootKey.Close();
            }
        }


        /// <summary>
        /// Check to see if the product is installed and our PushbuttonPDF plugin is installed.
        /// </summary>
        private void CheckPluginInstalled()
        {
            bool bPluginInstalled = false;

            try
            {
                // first check where the product is installed
                string sSubFolder = "Software\\Mirilix Software\\" + ADDIN_YEAR + "\\";
                // If the InstallFolder value is missing, the plugin counts as not installed and
                // the AutoCAD registry is never read.
                string sInstallFolder = GetRegString(Registry.LocalMachine, sSubFolder, "InstallFolder");
                if (sInstallFolder == null)
                {
                    m_bIsPluginInstalled = false;
                    return;
                }

                // now check to see if our plugin is active
                string sRegKey = "Software\\Autodesk\\AutoCAD";
                // CurVer is read twice to build the key path: first the release key, then the
                // product key under it. A missing value leaves null in the path, so OpenSubKey
                // most likely finds nothing and the plugin counts as not installed.
                string sChipet = GetRegString(Registry.CurrentUser, sRegKey, "CurVer");
                sRegKey = sRegKey + "\\" + sChipet;
                string sVersion = GetRegString(Registry.CurrentUser, sRegKey, "CurVer");
                sRegKey = sRegKey + "\\" + sVersion + "\\Applications\\PushbuttonPDF" + ADDIN_YEAR;
                RegistryKey oApp = Registry.CurrentUser.OpenSubKey(sRegKey);
                if (oApp != null)
                {
                    bPluginInstalled = true;
                    // the plugin adds a Remove DWORD key with 1 to prevent AutoCAD from loading it
                    bPluginInstalled = (((int)oApp.GetValue("Remove", 0)) == 0);
                    oApp.Close();
                }
            }
            catch { } // ignore errors

            // This assignment also runs after an exception, so any registry failure leaves the
            // plugin counted as not installed.
            m_bIsPluginInstalled = bPluginInstalled;
        }

        /// <summary>
        /// Removes the 3D options.
        /// </summary>
        private void Remove3DOptions()
        {
            AcadApplication acadApp = new AcadApplication(Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication);
            AcadMenuGroups acadMenuGroups = acadApp.MenuGroups;
            AcadMenuGroup mirilixMenuGroup = null;
            // Only the first menu group named exactly MIRILIX is used. If none is loaded, no
            // customization is touched, and the 3D shortcut commands are not undefined either.
            foreach (AcadMenuGroup item in acadMenuGroups)
            {
                if (item.Name == MIRILIX)
                {
                    mirilixMenuGroup = item;
                    break;
                }
            }

            if (mirilixMenuGroup == null)
            {
                return;
            }

            // The section loads the Mirilix menu group's customization file. Each Erase step
            // below looks elements up in it and saves its own changes back to that file.
            Autodesk.AutoCAD.Customization.CustomizationSection custumizingSection = new Autodesk.AutoCAD.Customization.CustomizationSection(mirilixMenuGroup.MenuFileName);
            Autodesk.AutoCAD.Customization.RibbonRow currentRow = custumizingSection?.LookupElement(ROW_FROM_OUTPUT_TAB_ID) as Autodesk.AutoCAD.Customization.RibbonRow;

            // Remove the 3D PDF ribbon button
            Erase3dButton(custumizingSection, currentRow);
            // Remove the 3D PDF toolbar
            Erase3dToolbar(custumizingSection);
            // Remove the 3D PDF Menu items
            Erase3dItemsFromMenu(custumizingSection);
            // Remove generated 3D commands from custom elements
            Erase3dCommands(custumizingSection);
            // UNDEFINE runs even when a customization step removed nothing. It is queued after the
            // customization edits, so the 3D command names stop working from the command line as
            // well as from the menus.
            Remove3dShortcutCommands(acadApp);
        }

        /// <summary>
        /// Erases the 3d commands (3D, U3D, Clipboard, Settings).
        /// </summary>
        /// <param name="custumizingSection">The custumizing section.</param>
        private void Erase3dCommands(Autodesk.AutoCAD.Customization.CustomizationSection custumizingSection)
        {
            var menuMacros = new Autodesk.AutoCAD.Customization.MenuMacro[]
            {
                custumizingSection?.LookupElement(CREATE_3D_COMMAND_ID) as Autodesk.AutoCAD.Customization.MenuMacro,
                custumizingSection?.LookupElement(CREATE_U3D_COMMAND_ID) as Autodesk.AutoCAD.Customization.MenuMacro,
                custumizingSection?.LookupElement(COPY_TO_CLIPBOARD_COMMAND_ID) as Autodesk.AutoCAD.Customization.MenuMacro,
                custumizingSection?.LookupElement(SETTINGS_3D_COMMAND_ID) as Autodesk.AutoCAD.Customization.MenuMacro
            };
            foreach (Autodesk.AutoCAD.Customization.MenuMacro menuMacro in menuMacros)
            {
                if (menuMacro != null)
                {
                    // The macro command is blanked before the macro is removed from its group. Any
                    // reference that still points to this macro object will then run nothing
                    // instead of a 3D command.
                    menuMacro.macro.Command = " ";
                    Autodesk.AutoCAD.Customization.MacroGroup parentGroup = menuMacro.Parent;
                    parentGroup.MenuMacros.Remove(menuMacro);
                }
            }
            // The section is saved even when none of the four macros was found. This path calls
            // Save on custumizingSection without a null check, unlike the lookups above.
            custumizingSection.Save();
        }

        /// <summary>
        /// Removes the shortcut commands.
        /// </summary>
        /// <param name="acadApp">The acad application.</param>
        private void Remove3dShortcutCommands(AcadApplication acadApp)
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
            {
                return;
            }
            // Each string ends with a space, which acts as Enter and submits the command. The
            // leading underscore and dot choose the built-in, non-localized UNDEFINE even if it
            // has been redefined. The strings are queued and run only after this method returns,
            // so the commands are undefined later, not at once.
            doc.SendStringToExecute("_.UNDEFINE _bsipdf3d ", true, false, false);
            doc.SendStringToExecute("_.UNDEFINE _bsiu3d ", true, false, false);
            doc.SendStringToExecute("_.UNDEFINE _bsiu3dclipboard ", true, false, false);
            doc.SendStringToExecute("_.UNDEFINE _bsisettings ", true, false, false);
        }

        /// <summary>
        /// Erases the 3d items from menu.
        /// </summary>
        /// <param name="custumizingSection">The custumizing section.</param>
        private void Erase3dItemsFromMenu(Autodesk.AutoCAD.Customization.CustomizationSection custumizingSection)
        {
            Autodesk.AutoCAD.Customization.PopMenu mirilixMenu = custumizingSection?.LookupElement(MENU_ID) as Autodesk.AutoCAD.Customization.PopMenu;
            System.Collections.Generic.List<Autodesk.AutoCAD.Customization.PopMenuItemBase> threeDPdfItems =
                new System.Collections.Generic.List<Autodesk.AutoCAD.Customization.PopMenuItemBase>();

            // Any id that does not resolve, or is not a menu item, is skipped. So the list may
            // hold ids that one customization file lacks.
            foreach (string elementId in _menuElementIds)
            {
                Autodesk.AutoCAD.Customization.PopMenuItemBase item = custumizingSection?.LookupElement(elementId)
                    as Autodesk.AutoCAD.Customization.PopMenuItemBase;
                if (item != null)
                {
                    threeDPdfItems.Add(item);
                }
            }

            // If no Mirilix menu or no 3d pdf menu exists, return.
            if (mirilixMenu == null || threeDPdfItems.Count == 0)
            {
                return;
            }

            foreach (Autodesk.AutoCAD.Customization.PopMenuItemBase item in threeDPdfItems)
            {
                if (item != null)
                {
                    // Items are removed only from the Mirilix pop menu's direct item list. An id
                    // that resolves to an item nested elsewhere is not removed by this call.
                    mirilixMenu.PopMenuItems.Remove(item);
                }
            }
            custumizingSection.Save();
        }

        /// <summary>
        /// Erases the 3d toolbar.
        /// </summary>
        /// <param name="custumizingSection">The custumizing section.</param>
        private static void Erase3dToolbar(Autodesk.AutoCAD.Customization.CustomizationSection custumizingSection)
        {
            Autodesk.AutoCAD.Customization.Toolbar threeDPdftoolbar = null;
            // Only the first toolbar id that resolves is removed, and the rest of the list is not
            // searched after that. For example, if "TBU_201_4D5A1" resolves, "TBU_210_2010F" is
            // left in place.
            foreach (string elementId in _toolbarElementIds)
            {
                threeDPdftoolbar = custumizingSection?.LookupElement(elementId) as Autodesk.AutoCAD.Customization.Toolbar;
                if (threeDPdftoolbar != null)
                {
                    break;
                }
            }

            if (threeDPdftoolbar == null)
            {
                return;
            }
            Autodesk.AutoCAD.Customization.MenuGroup parent = threeDPdftoolbar.Parent;
            parent.Toolbars.Remove(threeDPdftoolbar);

            custumizingSection.Save();
        }

        /// <summary>
        /// Erase3dButton from the ribbon row.
        /// </summary>
        /// <param name="custumizingSection">The custumizing section.</param>
        /// <param name="currentRow">The current row.</param>
        private static void Erase3dButton(Autodesk.AutoCAD.Customization.CustomizationSection custumizingSection, Autodesk.AutoCAD.Customization.RibbonRow currentRow)
        {
            Autodesk.AutoCAD.Customization.RibbonItem threeDPdfButton = null;
            if (currentRow == null)
            {
                return;
            }

            // currentRow is null when ID_RBN is missing or is not a ribbon row, and the guard
            // above then returns without saving.
            foreach (Autodesk.AutoCAD.Customization.RibbonItem item in currentRow.Items)
            {
                // The ribbon button is matched by its exact visible text, case-sensitive, not by
                // an id. Only the first match in the row is removed. An item with null Text would
                // throw here.
                if (item.Text.Equals("3D PDF"))
                {
                    threeDPdfButton = item;
                    break;
                }
            }

            if (threeDPdfButton != null)
            {
                currentRow.Items.Remove(threeDPdfButton);
                custumizingSection.Save();
            }
        }

        /// <summary>
        /// Export this instance.
        /// </summary>
        /// <returns><c>true</c> if [is cancelled], <c>false</c> otherwise.</returns>
        private bool Export()
        {
            Process proc = Process.GetCurrentProcess();
            IntPtr hwndAcad = proc.MainWindowHandle;
            proc.Dispose();
            // ProgressShow runs DoProcessGenerateU3DFile, which sets _isCancelled. The empty using
            // block only disposes the executor, so the flag is read after the progress dialog has
            // finished.
            using (var executor = Mirilix.AcadAddin.Dialogs.FormProgressAcad.ProgressShow(
                new WinWrapper(hwndAcad), DoProcessGenerateU3DFile, Properties.Resources.STR_GENERATING_U3D))
                {
                }

            // This returns the flag that the export set. If the callback returned early because no
            // IProgressCallback was passed, the flag still holds its value from an earlier export.
            return this._isCancelled;
        }

        /// <summary>
        /// Does the process generate U3 d file.
        /// </summary>
        /// <param name="status">The status.</param>
        private void DoProcessGenerateU3DFile(object status)
        {
            IProgressCallback progressCallback = status as IProgressCallback;
            if (progressCallback == null)
            {
                return;
            }
            // Result starts at 0 and becomes 1 only after End. If Run throws, Result stays 0 and
            // End is not called.
            progressCallback.Result = 0;
            progressCallback.Begin(0, 100);

            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            Exporter export3D = new Exporter(doc.Database, doc.Editor, doc.Editor.GetCurrentView().ViewDirection, this._fileName, this._command, progressCallback);
            // Run's result is stored as the cancel flag, and Export returns it. True means the
            // caller skips the PDF conversion or the clipboard copy.
            this._isCancelled = export3D.Run();

            progressCallback.End();

            progressCallback.Result = 1;
        }
    }
}
