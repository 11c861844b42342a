/*
 * Registers an AutoCAD extension whose commands print a command list, export the active drawing as
 * 3D PDF, U3D or a U3D clipboard copy, open 3D settings, and pass PDF save, settings, batch, help,
 * about and log requests to a PushbuttonPub instance. Initialize sets up the assembly resolver and
 * entitlement, checks the registry for an installed plugin, and hooks profile and
 * document-activation events; Terminate removes those hooks. Every command except the two
 * *_Convert commands does nothing unless the static m_bBBPbPub flag is true. The 3D commands share
 * instance fields (_command, _fileName, _isCancelled) and the static initial view direction: a
 * command fills them, Export shows a progress form that runs DoProcessGenerateU3DFile, and that
 * callback hands them to Exporter. Caught failures end in ReportCriticalError, which writes to the
 * command line and shows a message box.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Mirilix.AcadAddin.Common;
using Mirilix.AcadAddin.Dialogs;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Utilities.Redline;
using Mirilix.Interop.acad;
using Mirilix.Plugin.Localization;
using SelviDex;
using Microsoft.Win32;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Exception = System.Exception;
using Path = System.IO.Path;
using StackFrame = System.Diagnostics.StackFrame;

[assembly: ExtensionApplication(typeof(Mirilix.AcadAddin.ACadAddin))]

namespace Mirilix.AcadAddin
{
    /// <summary>
    /// AutoCAD finds this type through the ExtensionApplication assembly attribute above, calls
    /// Initialize when the assembly loads and Terminate when the application shuts down.
    /// </summary>
    public class ACadAddin : IExtensionApplication
    {
        /// <summary>
        /// Read from the brand on every access, so the registry paths built in CheckPluginInstalled
        /// always use the current brand's product year.
        /// </summary>
        private static string ADDIN_YEAR { get { return UtilitiesFactory.Worker.GetBrand().ProductYear; } }
        /// <summary>
        /// Formatted into the first line that bsiList prints.
        /// </summary>
        protected static string m_sVersion = "";
        /// <summary>
        /// Gate for all commands except the two *_Convert commands, and the condition under which
        /// Terminate calls DisconnectFromPlugin.
        /// </summary>
        protected static bool m_bBBPbPub = false;
        /// <summary>
        /// Target of the PDF, save, settings, batch, help and about calls; those commands use it
        /// once the m_bBBPbPub check has passed.
        /// </summary>
        protected static PushbuttonPub m_oBBPbPub;
        #region Constants
        //// Commands
        private const string COMMAND_BSI_LIST = "bsiList";
        private const string COMMAND_BSI_PDF3D = "bsiPDF3D";
        /// <summary>
        /// Second stage of bsiPDF3D: the same constant names the command attribute below and the
        /// string BSIPDF3D sends, so the two always match.
        /// </summary>
        private const string COMMAND_BSI_PDF3D_MAIN = "bsiPDF3D_Convert";
        private const string COMMAND_BSI_U3D = "bsiU3D";
        /// <summary>
        /// Second stage of bsiU3D, reached the same way through PreConverter.SendCommand.
        /// </summary>
        private const string COMMAND_BSI_U3D_MAIN = "bsiU3D_Convert";
        private const string COMMAND_BSI_U3D_Clipboard = "bsiU3DClipboard";
        private const string COMMAND_BSI_SETTINGS = "bsiSettings";
        private const string COMMAND_BSI_PDF = "bsiPDF";
        private const string COMMAND_BSI_Save = "bsiSave";
        private const string COMMAND_BSI_SET = "bsiSet";
        private const string COMMAND_BSI_BATCH = "bsibatch";
        private const string COMMAND_BSI_HELP = "bsiHelp";
        private const string COMMAND_BSI_ABOUT = "bsiAbout";
        private const string COMMAND_BSI_LOG = "bsiLog";
        
        /// <summary>
        /// Looked up twice in CheckPluginInstalled, once at each of two successive registry levels
        /// under the AutoCAD key.
        /// </summary>
        private const string CURRENT_VERSION_KEY = "CurVer";
        private const string PDF_3D = "3D PDF";
        /// <summary>
        /// Machine-wide key; the brand year and a trailing backslash are appended before
        /// InstallFolder is read.
        /// </summary>
        private const string MIRILIX_SOFTWARE_FOLDER = @"Software\Mirilix Software\";
        private const string INSTALL_FOLDER = "InstallFolder";
        /// <summary>
        /// Appended after the current-version subkey, followed directly by the year with no
        /// separator.
        /// </summary>
        private const string APPLICATIONS_PBPDF_LOCATION = @"\Applications\PushbuttonPDF";
        private const string AUTOCAD_FOLDER = @"Software\Autodesk\AutoCAD";
        private const string UNDEFINE_COMMAND_BSI_PDF_3D = "_.UNDEFINE _bsipdf3d ";
        private const string UNDEFINE_COMMAND_BSI_U3D = "_.UNDEFINE _bsiu3d ";
        private const string UNDEFINE_COMMAND_BSI_3D_CLIPBOARD = "_.UNDEFINE _bsiu3dclipboard ";
        private const string UNDEFINE_COMMAND_BSI_SETTINGS = "_.UNDEFINE _bsisettings ";
        private const string OUTPUT = "Output";
        private const string MIRILIX = "MIRILIX";
        private const string SUPPORT = "support";
        private const string ROAMABLE_ROOT_FOLDER = "RoamableRootFolder";
        private const string REMOVE = "Remove";
        private const string FILE_TYPE = ".pdf";
        private const string FILE_TYPE_U3D = ".u3d";
        private const string ROW_FROM_OUTPUT_TAB_ID = "ID_RBN";
        private const string MENU_ID = "ID_mnuMirilix";
        private const string CREATE_3D_COMMAND_ID = "MMU_201_13250";
        private const string CREATE_U3D_COMMAND_ID = "MMU_201_C8E5D";
        private const string COPY_TO_CLIPBOARD_COMMAND_ID = "MMU_201_2539F";
        private const string SETTINGS_3D_COMMAND_ID = "MMU_201_86094";
        
        //// Toolbar ID's

        private static List<string> _toolbarElementIds = new List<string>()
        {
            "TBU_201_4D5A1",
            "TBU_210_2010F",
            "TBU_210_30965",
            "TBU_210_EDAA8",
            "TBU_210_F566C",
            "TBU_210_D357B",
        };

        private static List<string> ToolbarElementIds { get { return _toolbarElementIds; } }

        //// Menu ID's
        private static List<string> _menuElementIds = new List<string>()
        {
            "PMIU_201_72A5E",
            "PMIU_201_1FFF6",
            "PMIU_201_DA765",
            "PMIU_201_BFF89",
            "PMIU_210_FCB8C",
            "PMIU_210_1F4BE",
            "PMIU_210_8B13D",
            "PMIU_210_D7FCA",
            "PMIU_210_72EC0",
            "PMIU_210_B6430",
            "PMIU_210_8E9AE",
            "PMIU_210_03F6D",
            "PMIU_210_DDEB9",
            "PMIU_210_1E205",
            "PMIU_210_EA3D7",
            "PMIU_210_86151",
            "PMIU_210_B092F",
            "PMIU_210_4C034",
            "PMIU_210_9FC4A",
            "PMIU_210_2462B",
            "PMIU_210_03A51",
            "PMIU_210_8F661",
            "PMIU_210_7BB70",
            "PMIU_210_57D0A",
        };

        private static List<string> MenuElementIds { get { return _menuElementIds; } }
        #endregion

        /// <summary>
        /// AssemblyResolver must connect before any other step touches the Mirilix assemblies, and
        /// it is disconnected last in Terminate. An exception at any step skips all later steps,
        /// including the event hooks, and is reported only as a critical error.
        /// </summary>
        public void Initialize()
        {
          
            try
            {

                AssemblyResolver.Connect();
                // Also caches the entitlement service in a static field that derived classes can
                // read.
                InitializeEntitlement();

                // Sets m_bIsPluginInstalled, which the check below reads, so it must run first.
                CheckPluginInstalled();

                Application.UserConfigurationManager.CurrentProfileReset +=
                    UserConfigurationManager_CurrentProfileReset;

                Application.UserConfigurationManager.CurrentProfileChanged +=
                    UserConfigurationManager_CurrentProfileChanged;

                // Each activation refreshes the static view direction that Export later passes to
                // Exporter.
                Application.DocumentManager.DocumentActivated +=
                    DocumentManager_DocumentActivated;

                // AddTasks and ConnectToPlugin are virtual hooks with empty bodies here; they run
                // only when the registry check passed.
                if (m_bIsPluginInstalled)
                {
                    AddTasks();
                    ConnectToPlugin();
                }

                // Sets the host version only if nothing has set it before, so an existing value is
                // kept.
                if (AutocadUtilities.AcadVersion == null)
                {
                    AutocadUtilities.AcadVersion = Application.Version.ToString();
                }
            }
            catch (Exception ex)
            {
                ReportCriticalError(ex.Message);
            }
        }
        /// <summary>
        /// Extension point for derived classes; called from Initialize only when the plugin is
        /// found installed.
        /// </summary>
        protected virtual void AddTasks()
        {

        }
        /// <summary>
        /// Resolved on each access; the null-conditional lets every EventTrack call be skipped when
        /// the worker or its analytics object is null.
        /// </summary>
        protected static IAnalytics _analytics
        {
            get { return UtilitiesFactory.Worker?.GetAnalytics(); }
        }
        protected static IEntitlementService _entitlementService;

        /// <summary>
        /// Entitlement setup runs inside Initialize's try, so an exception here skips the registry
        /// check and all event hooks.
        /// </summary>
        private void InitializeEntitlement()
        {
            PreferenceCan.Initialize();

            _entitlementService = UtilitiesFactory.Worker.GetEntitlementService();
        }
        public void Terminate()
        {
            try
            {
                Application.UserConfigurationManager.CurrentProfileReset -=
                    UserConfigurationManager_CurrentProfileReset;

                Application.UserConfigurationManager.CurrentProfileChanged -=
                    UserConfigurationManager_CurrentProfileChanged;

                Application.DocumentManager.DocumentActivated -=
                    DocumentManager_DocumentActivated;

                // DisconnectFromPlugin is called only when the flag shows a connection; the base
                // implementation is empty.
                if (m_bBBPbPub)
                {
                    DisconnectFromPlugin();
                }
            }
            catch
            {
                // Passing null shows only the generic message box, with no command-line text.
                ReportCriticalError(null);
            }

            // Outside the try so the resolver is disconnected even when unhooking events throws.
            AssemblyResolver.Disconnect();
        }
        /// <summary>
        /// Override to set up the PushbuttonPub connection; called from Initialize after AddTasks.
        /// </summary>
        protected virtual void ConnectToPlugin()
        {
        }
        /// <summary>
        /// Override to release the connection; Terminate calls it only while m_bBBPbPub is true.
        /// </summary>
        protected virtual void DisconnectFromPlugin()
        {
        }
        private void UserConfigurationManager_CurrentProfileReset(object sender, ProfileEventArgs e)
        {
        }
        private void UserConfigurationManager_CurrentProfileChanged(object sender, ProfileEventArgs e)
        {
        }
        /// <summary>
        /// Records the newly active document's view direction for later exports; with no document,
        /// editor or view it stores (1,1,1) instead.
        /// </summary>
        private void DocumentManager_DocumentActivated(object sender, DocumentCollectionEventArgs args)
        {
            try
            {
                ViewTableRecord view = args?.Document?.Editor?.GetCurrentView();
                if (view != null)
                {
                    Vector3d direction = view.ViewDirection;
                    m_daInitViewDirection = new Vector3d(direction.X, direction.Y, direction.Z);
                }
                else { m_daInitViewDirection = new Vector3d(1, 1, 1); }

            }
            catch
            {
                ReportCriticalError(null);
            }
        }
        /// <summary>
        /// Static and shared by every instance; a default Vector3d has length 0, which Export
        /// treats as not yet set and fills on demand.
        /// </summary>
        private static Vector3d m_daInitViewDirection;

        #region PbPDF for Autocad commands
        /// <summary>
        /// Main AutoCAD window handle, rebuilt on each access and used as the owner for
        /// registration and PushbuttonPub dialogs.
        /// </summary>
        private IntPtr AcadWinPtr { get { return new IntPtr(Application.MainWindow.Handle.ToInt64()); } }
        /// <summary>
        /// Holds what Exporter.Run returned in the last export; Export returns it and the 3D PDF
        /// path skips conversion when it is true.
        /// </summary>
        private bool _isCancelled = false;
        /// <summary>
        /// Written only by CheckPluginInstalled during Initialize.
        /// </summary>
        private static bool m_bIsPluginInstalled = false;
        /// <summary>
        /// Selects the Exporter mode; each 3D command sets it before calling Export.
        /// </summary>
        private Command _command;
        /// <summary>
        /// Target path of the current 3D export, read by DoProcessGenerateU3DFile when it builds
        /// the Exporter.
        /// </summary>
        private string _fileName;

        //// BSI List
        [CommandMethod(COMMAND_BSI_LIST, CommandFlags.Session)]
        public void BSIList()
        {
            // Prints nothing at all when the flag is false.
            if (m_bBBPbPub)
            {
                CmdLineMessage(string.Format(CoreLoc.Translated.STR_BSILIST_MSG1, m_sVersion)
                    + "\n");

                CmdLineMessage(CoreLoc.Translated.STR_BSILIST_MSG2 + "\n");
                CmdLineMessage(CoreLoc.Translated.STR_BSILIST_MSG3 + "\n");
                CmdLineMessage(CoreLoc.Translated.STR_BSILIST_MSG11 + "\n");
                CmdLineMessage(CoreLoc.Translated.STR_BSILIST_MSG4 + "\n");
                CmdLineMessage(CoreLoc.Translated.STR_BSILIST_MSG6 + "\n");
                CmdLineMessage(CoreLoc.Translated.STR_BSILIST_MSG7 + "\n");
                CmdLineMessage(CoreLoc.Translated.STR_BSILIST_MSG8 + "\n");
                CmdLineMessage(CoreLoc.Translated.STR_BSILIST_MSG9 + "\n");
                CmdLineMessage(CoreLoc.Translated.STR_BSILIST_MSG10 + "\n");
                CmdLineMessage("-\n");
            }
        }

        /// <summary>
        /// TileMode false means the active database is on a layout tab; the 3D commands warn and
        /// stop there and run only from model space.
        /// </summary>
        private bool Cancel3DIfLayout()
        {
            if (!Application.DocumentManager.MdiActiveDocument.Database.TileMode)
            {
                MessageBox.Show(CoreLoc.Translated.STR_LAYOUT_3D_EXPORT_DISALLOWED,
                                CoreLoc.Translated.STR_MIRILIX_WARNING, MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                return true;
            }
            return false;
        }

        //// BSI PDF 3D
        [CommandMethod(COMMAND_BSI_PDF3D, CommandFlags.Session)]
        public void BSIPDF3D()
        {
            // True only above version 20.0: 20.0 gives false, 20.1 gives true, 19.x gives false
            // and 21.0 gives true.
            bool bPermittedToDoIt = Application.Version.Major >= 20 &&
                (Application.Version.Major != 20 || Application.Version.Minor != 0);

            if (m_bBBPbPub && bPermittedToDoIt)
            {
                // ExplodeDBText runs before the main command is sent, and UndoPreConvert is called
                // in finally even when sending throws; the null-conditional covers a constructor
                // that threw before preConverter was assigned.
                PreConverter preConverter = null;
                try
                {
                    Document oDoc = Application.DocumentManager.MdiActiveDocument;

                    preConverter = new PreConverter(oDoc.Database, oDoc.Editor);
                    preConverter.ExplodeDBText();
                    preConverter.SendCommand(COMMAND_BSI_PDF3D_MAIN);
                }
                finally
                {
                    preConverter?.UndoPreConvert();
                }
            }
        }

        /// <summary>
        /// Performs no flag or version check of its own, so those checks apply only when it is
        /// reached through BSIPDF3D.
        /// </summary>
        [CommandMethod(COMMAND_BSI_PDF3D_MAIN, CommandFlags.Session)]
        public void BSIPDF3D_CONVERT()
        {
            BSIPDF3D_private();
        }

        /// <summary>
        /// Runs in order: license check, layout check, save dialog, file-lock retry loop, Export to
        /// produce the 3D data, then PdfCreator.Convert.
        /// </summary>
        private void BSIPDF3D_private()
        {
            try
            {
                // Track executed command
                _analytics?.EventTrack(AnalyticsCategory.Autocad, "Generate3DPDFFile");
                // Check License - display registration scrren if neccessary
                if (!PushbuttonPub.ShowRegister(AcadWinPtr, pbPluginType.AutoCAD, false, UtilitiesFactory.Worker.GetBrand().SubProductAcadPlugin + " " + Application.Version))
                    return;

                // Checked after the license prompt, so an unlicensed user sees registration before
                // the layout warning.
                if (Cancel3DIfLayout())
                    return;

                _command = Command.Pdf3D;

                // The suggested name is the drawing name without extension, e.g. Drawing1.dwg
                // gives Drawing1.
                SaveFileDialog oSaveDialog = new SaveFileDialog();
                using (oSaveDialog)
                {
                    // Set filter options and filter index.

                    oSaveDialog.FileName = System.IO.Path.GetFileNameWithoutExtension(Application.DocumentManager.MdiActiveDocument.Name);
                    oSaveDialog.DefaultExt = FILE_TYPE;
                    oSaveDialog.Filter = CoreLoc.Translated.FILE_FILTER;
                    // Cancelling returns before _fileName is touched, so it keeps the value from
                    // the previous command.
                    if (oSaveDialog.ShowDialog() == DialogResult.Cancel) return;
                    _fileName = oSaveDialog.FileName;
                }

                // Forces the .pdf extension whatever the user typed, e.g. plan.txt becomes
                // plan.pdf.
                _fileName = System.IO.Path.ChangeExtension(_fileName, FILE_TYPE);
                PdfCreator pdfMgr = new PdfCreator(_fileName);
                bool bIsFileLocked = pdfMgr.IsFileLocked(_fileName);
                // Repeats the lock check after each Retry until the file is free; Cancel ends the
                // command without exporting.
                while (bIsFileLocked)
                {
                    // The translated text holds literal backslash-n sequences, which are turned
                    // into real line breaks for the dialog.
                    if (MessageBox.Show(CoreLoc.Translated.ErrMsgFileOpen.Replace("\\n", "\n"),
                                        CoreLoc.Translated.SaveAsDialogTitle, MessageBoxButtons.RetryCancel,
                                        MessageBoxIcon.Warning) == DialogResult.Cancel)
                        return;
                    bIsFileLocked = pdfMgr.IsFileLocked(_fileName);
                }

                // Export runs with _command set to Pdf3D; its result decides whether conversion
                // runs.
                _isCancelled = Export();				
                bool bConversionPDF = false;
                oSaveDialog.Dispose();

                //.. Get PDF from U3D
                if (!_isCancelled)
                {
                    bConversionPDF = pdfMgr.Convert();
                }
                else
                {
                    // A cancelled export clears the target path and returns without showing the
                    // error box.
                    pdfMgr = null;
                    _fileName = null;
                    return;
                }

                // The error box appears only when conversion ran and returned false.
                if (!bConversionPDF && !_isCancelled)
                    MessageBox.Show(CoreLoc.Translated.STR_CRITICAL_ERROR_MSG,
                                    CoreLoc.Translated.ERR_STR_CREATING_FILE_EXP, MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                // The log context is the runtime class name plus this method's name, taken from
                // the current stack frame.
                PushbuttonPub.log.Err(this.GetType().FullName + "." + new StackFrame().GetMethod().Name + "()",
                    CoreLoc.Translated.ERR_STR_CREATING_FILE_EXP, ex);
                ReportCriticalError(CoreLoc.Translated.ERR_STR_CREATING_FILE_EXP);
            }
            // Runs after the try completes or an exception is caught; the early returns inside the
            // try skip it.
            GC.Collect();
        }

        //// BSI U3D
        [CommandMethod(COMMAND_BSI_U3D, CommandFlags.Session)]
        public void BSIU3D()
        {
            // Same rule as BSIPDF3D: any version above 20.0.
            bool bPermittedToDoIt = Application.Version.Major >= 20 &&
                        (Application.Version.Major != 20 || Application.Version.Minor != 0);
            if (m_bBBPbPub && bPermittedToDoIt)
            {
                PreConverter preConverter = null;
                try
                {
                    Document oDoc = Application.DocumentManager.MdiActiveDocument;

                    preConverter = new PreConverter(oDoc.Database, oDoc.Editor);
                    preConverter.ExplodeDBText();
                    preConverter.SendCommand(COMMAND_BSI_U3D_MAIN);
                }
                finally
                {
                    preConverter?.UndoPreConvert();
                }
            }
        }

        [CommandMethod(COMMAND_BSI_U3D_MAIN, CommandFlags.Session)]
        public void BSIU3D_CONVERT()
        {
            BSIU3D_private();
        }

        /// <summary>
        /// Same flow as the 3D PDF path without the lock loop or conversion; the U3D file Exporter
        /// writes is the final output.
        /// </summary>
        private void BSIU3D_private()
        {
            try
            {
                // Track executed command
                _analytics?.EventTrack(AnalyticsCategory.Autocad, "GenerateU3DFile");
                // Check License - display registration scrren if neccessary
                if (!PushbuttonPub.ShowRegister(AcadWinPtr, pbPluginType.AutoCAD, false, UtilitiesFactory.Worker.GetBrand().SubProductAcadPlugin + " " + Application.Version))
                    return;
                // Checked after the license prompt, as in the PDF path.
                if (Cancel3DIfLayout())
                    return;

                _command = Command.U3D;

                // Here the suggested name already carries .u3d, e.g. Drawing1.dwg gives
                // Drawing1.u3d.
                SaveFileDialog oSaveDialog = new SaveFileDialog();
                using (oSaveDialog)
                {
                    // Set filter options and filter index.

                    oSaveDialog.FileName = System.IO.Path.GetFileNameWithoutExtension(Application.DocumentManager.MdiActiveDocument.Name) + FILE_TYPE_U3D;
                    oSaveDialog.DefaultExt = FILE_TYPE_U3D;
                    oSaveDialog.Filter = CoreLoc.Translated.StrU3DFilter;
                    if (oSaveDialog.ShowDialog() == DialogResult.Cancel) return;
                    _fileName = oSaveDialog.FileName;
                }

                // Forces .u3d regardless of what the dialog returned.
                _fileName = System.IO.Path.ChangeExtension(_fileName, FILE_TYPE_U3D);				
                _isCancelled = Export();
                oSaveDialog.Dispose();
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(this.GetType().FullName + "." + new StackFrame().GetMethod().Name + "()",
                    CoreLoc.Translated.ERR_STR_CREATING_FILE_EXP, ex);
                ReportCriticalError(CoreLoc.Translated.ERR_STR_CREATING_FILE_EXP);
            }
            GC.Collect();
        }

        //// BSI 3D Clipboard
        [CommandMethod(COMMAND_BSI_U3D_Clipboard, CommandFlags.Session)]
        public void BSIU3DClipboard()
        {
            // No PreConverter step here; the export runs directly in this command.
            bool bPermittedToDoIt = Application.Version.Major >= 20 &&
                      (Application.Version.Major != 20 || Application.Version.Minor != 0);
            if (m_bBBPbPub && bPermittedToDoIt)
            {
                BSIU3DClipboard_private();
            }
        }

        /// <summary>
        /// Exports to the temp folder under the drawing's name and, unless cancelled, puts that
        /// file on the clipboard.
        /// </summary>
        private void BSIU3DClipboard_private()
        {
            try
            {
                // Track executed command
                _analytics?.EventTrack(AnalyticsCategory.Autocad, "Copy3DToClipboard");
                // Check License - display registration scrren if neccessary
                if (!PushbuttonPub.ShowRegister(AcadWinPtr, pbPluginType.AutoCAD, false, UtilitiesFactory.Worker.GetBrand().SubProductAcadPlugin + " " + Application.Version))
                    return;

                if (Cancel3DIfLayout())
                    return;

                _command = Command.Clipboard;
                // Example: Drawing1.dwg gives <temp>\Drawing1, and the next line turns it into
                // <temp>\Drawing1.u3d.
                _fileName = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(Application.DocumentManager.MdiActiveDocument.Name));
                _fileName = System.IO.Path.ChangeExtension(_fileName, FILE_TYPE_U3D);
                _isCancelled = Export();

                // The clipboard copy happens only when Exporter.Run reported no cancellation.
                if (!_isCancelled)
                {
                    Mirilix.Windows.Utilities.Redline.U3DClipboardUtil.CopyToClipboard(_fileName);
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(this.GetType().FullName + "." + new StackFrame().GetMethod().Name + "()",
                    CoreLoc.Translated.ERR_STR_CREATING_FILE_EXP, ex);
                ReportCriticalError(CoreLoc.Translated.ERR_STR_CREATING_FILE_EXP);
            }
            GC.Collect();
        }

        //// BSI Settings
        [CommandMethod(COMMAND_BSI_SETTINGS, CommandFlags.Session)]
        public void BSISettings()
        {
            bool bPermittedToDoIt = Application.Version.Major >= 20 &&
                       (Application.Version.Major != 20 || Application.Version.Minor != 0);

            if (m_bBBPbPub && bPermittedToDoIt)
            {
                BSISettings_private();
            }
        }

        private void BSISettings_private()
        {
            try
            {
                // Track executed command
                _analytics?.EventTrack(AnalyticsCategory.Autocad, "Save3DSettings");
                // The 3D settings come from SettingsManager, not from the PushbuttonPub instance.
                SettingsManager settingsMgr = new SettingsManager();
                settingsMgr.Set3DSettings();

            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(this.GetType().FullName + "." + new StackFrame().GetMethod().Name + "()",
                    CoreLoc.Translated.ERR_STR_DISPLAY_SETTINGS, ex);
                ReportCriticalError(CoreLoc.Translated.ERR_STR_DISPLAY_SETTINGS);
            }
            GC.Collect();
        }

        //// BSI PDF
        [CommandMethod(COMMAND_BSI_PDF, CommandFlags.Session)]
        public void BSIPDF()
        {
            if (m_bBBPbPub)
            {
                BSIPDF_private();
            }
        }

        /// <summary>
        /// Exceptions here are not logged; only the command-line text and message box report them.
        /// </summary>
        private void BSIPDF_private()
        {
            try
            {
                // Track executed command
                _analytics?.EventTrack(AnalyticsCategory.Autocad, "ConvertToPDF");
                // Only when PushbuttonPub is set to plot layouts are the selected layout names
                // passed along.
                if (m_oBBPbPub.WhatToPlot() == PbPlotType.pbPlotType_LAYOUTS)
                {
                    string[] sSelectedLayouts = Mirilix.AcadAddin.Common.Utilities.GetSelectedLayouts();
                    // An empty layout selection falls back to the overload without a layout list,
                    // the same call the non-layout branch makes.
                    if (sSelectedLayouts.Length > 0)
                    {
                        if (m_oBBPbPub.SaveToPDF(AcadWinPtr, sSelectedLayouts) != (int)pbSaveState.pbSaveState_DONE)
                            CmdLineMessage(CoreLoc.Translated.ERR_STR_CREATING_FILE);
                    }
                    else
                    {
                        if (m_oBBPbPub.SaveToPDF(AcadWinPtr) != (int)pbSaveState.pbSaveState_DONE)
                            CmdLineMessage(CoreLoc.Translated.ERR_STR_CREATING_FILE);
                    }
                }
                else
                {
                    if (m_oBBPbPub.SaveToPDF(AcadWinPtr) != (int)pbSaveState.pbSaveState_DONE)
                        CmdLineMessage(CoreLoc.Translated.ERR_STR_CREATING_FILE);
                }
            }
            catch
            {
                ReportCriticalError(CoreLoc.Translated.ERR_STR_CREATING_FILE_EXP);
            }
        }

        //// BSI Save
        [CommandMethod(COMMAND_BSI_Save, CommandFlags.Session)]
        public void BSISave()
        {
            if (m_bBBPbPub)
            {
                BSISave_private();
            }
        }

        /// <summary>
        /// Asks two questions: whether to run interactively, then the output file path, and passes
        /// both to SaveToFileName.
        /// </summary>
        private void BSISave_private()
        {

            try
            {
                // Without an active document and editor the command does nothing and reports
                // nothing.
                if
                (
                    null != Application.DocumentManager.MdiActiveDocument &&
                    Application.DocumentManager.Count != 0 &&
                    null != Application.DocumentManager.MdiActiveDocument.Editor
                )
                {
                    Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
                    PromptStringOptions pStrOpts = new PromptStringOptions("\n" + CoreLoc.Translated.STR_PROPT_FOR_FILENAME + "[Y/N]:");

                    // Spaces end input at the Y/N prompt; the filename prompt below allows them so
                    // paths with spaces work.
                    pStrOpts.AllowSpaces = false;
                    pStrOpts.DefaultValue = "N";
                    PromptResult pStrRes = ed.GetString(pStrOpts);
                    if (pStrRes.Status == PromptStatus.OK)
                    {
                        // Only an answer starting with y or Y turns interactive mode on: "Yes"
                        // gives true, "no" or any other text gives false.
                        bool _bInteractive = false;
                        if (!string.IsNullOrEmpty(pStrRes.StringResult))
                        {
                            _bInteractive = pStrRes.StringResult.ToLower().StartsWith("y");
                        }
                        PromptStringOptions pStrOptsDoc = new PromptStringOptions("\n" + CoreLoc.Translated.STR_ENTER_FILENAME);
                        pStrOptsDoc.AllowSpaces = true;
                        // Suggests the drawing name with .pdf, e.g. Drawing1.dwg gives
                        // Drawing1.pdf.
                        pStrOptsDoc.DefaultValue = System.IO.Path.GetFileNameWithoutExtension(Application.DocumentManager.MdiActiveDocument.Name) + FILE_TYPE;
                        PromptResult docRes = ed.GetString(pStrOptsDoc);
                        if (docRes.Status == PromptStatus.OK)
                        {
                            // The answer is split into directory and file name; a bare name such
                            // as out.pdf yields an empty directory part, which is passed on as is.
                            string bsiPath = System.IO.Path.GetDirectoryName(docRes.StringResult);
                            string bstFile = System.IO.Path.GetFileName(docRes.StringResult);
                            if (m_oBBPbPub.SaveToFileName(AcadWinPtr, bsiPath, bstFile, _bInteractive) != (int)pbSaveState.pbSaveState_DONE)
                                CmdLineMessage(CoreLoc.Translated.ERR_STR_CREATING_FILE);
                        }

                    }

                }
            }
            catch
            {
                ReportCriticalError(CoreLoc.Translated.ERR_STR_CREATING_FILE_EXP);
            }
        }

        /// <summary>
        /// Public but carries no CommandMethod attribute, so this class does not register it as an
        /// AutoCAD command.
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
                if (m_oBBPbPub.ShowBluePrint(AcadWinPtr) != (int)pbBluePrintState.pbBluePrintState_DONE)
                    CmdLineMessage(CoreLoc.Translated.ERR_STR_MIRILIX_EXPRESS);
            }
            catch
            {
                ReportCriticalError(CoreLoc.Translated.ERR_STR_MIRILIX_EXPRESS_EXP);
            }
        }

        //// BSI Settings
        [CommandMethod(COMMAND_BSI_SET, CommandFlags.Session)]
        public void BSISet()
        {
            if (m_bBBPbPub)
            {
                BSISet_private();
            }
        }

        /// <summary>
        /// Opens PushbuttonPub's general settings dialog, unlike bsiSettings, which opens the 3D
        /// settings.
        /// </summary>
        private void BSISet_private()
        {
            try
            {
                // Track executed command
                _analytics?.EventTrack(AnalyticsCategory.Autocad, "SaveSettings");
                if (m_oBBPbPub.ShowSettings(AcadWinPtr) != (int)pbSettingState.pbSettingState_DONE)
                    CmdLineMessage(CoreLoc.Translated.ERR_STR_DISPLAY_SETTINGS);
            }
            catch
            {
                ReportCriticalError(CoreLoc.Translated.ERR_STR_DISPLAY_SETTINGS_EXP);
            }
        }

        //// BSI Settings
        [CommandMethod(COMMAND_BSI_BATCH, CommandFlags.Session)]
        public void BSIBatch()
        {
            if (m_bBBPbPub)
            {
                BSIBatchRedux_private();
            }
        }
        /// <summary>
        /// Any result other than DONE writes a message to the command line; an exception also shows
        /// the message box.
        /// </summary>
        private void BSIBatchRedux_private()
        {
            try
            {
                if (m_oBBPbPub.ShowBatchRedux(AcadWinPtr) != (int)pbBatchState.pbBatchState_DONE)
                    CmdLineMessage(CoreLoc.Translated.ERR_STR_DISPLAYING_BATCH);
            }
            catch
            {
                ReportCriticalError(CoreLoc.Translated.ERR_STR_DISPLAYING_BATCH_EXP);
            }
        }
        //// BSI Help2
        [CommandMethod(COMMAND_BSI_HELP, CommandFlags.Session)]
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
                if (m_oBBPbPub.ShowHelp2() != (int)pbHelpState.pbHelpState_DONE)
                    CmdLineMessage(CoreLoc.Translated.ERR_STR_DISPLAYING_HEPLFILE);
            }
            catch
            {
                ReportCriticalError(CoreLoc.Translated.ERR_STR_DISPLAYING_HEPLFILE_EXP);
            }
        }

        //// BSI About
        [CommandMethod(COMMAND_BSI_ABOUT, CommandFlags.Session)]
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
                if (m_oBBPbPub.ShowAbout(AcadWinPtr) != (int)pbAboutState.pbAboutState_DONE)
                    CmdLineMessage(CoreLoc.Translated.ERR_STR_DISPLAYING_ABOUT_SCREEN);
            }
            catch
            {
                ReportCriticalError(CoreLoc.Translated.ERR_STR_DISPLAYING_ABOUT_SCREEN_EXP);
            }
        }

        //// BSILog
        [CommandMethod(COMMAND_BSI_LOG, CommandFlags.Session)]
        public void BSILog()
        {
            if (m_bBBPbPub)
            {
                BSILog_private();
            }
        }

        /// <summary>
        /// ShowLog is static on PushbuttonPub, so this path does not use m_oBBPbPub, though the
        /// flag is still checked.
        /// </summary>
        private void BSILog_private()
        {
            try
            {
                if (PushbuttonPub.ShowLog() != (int)pbLogState.pbLogState_DONE)
                    CmdLineMessage(CoreLoc.Translated.ERR_STR_DSIPLAYING_LOG);
            }
            catch
            {
                ReportCriticalError(CoreLoc.Translated.ERR_STR_DSIPLAYING_LOG_EXP);
            }
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// Writes the text to the command line only when it is non-empty; the generic message box
        /// appears in every case.
        /// </summary>
        private void ReportCriticalError(string pErrMsg)
        {
            if (!string.IsNullOrEmpty(pErrMsg))
            {
                CmdLineMessage(pErrMsg);
            }

            MessageBox.Show(CoreLoc.Translated.STR_CRITICAL_ERROR_MSG, CoreLoc.Translated.STR_CRITICAL_ERROR_TITLE,
                MessageBoxButtons.OK, MessageBoxIcon.Error);

        }

        /// <summary>
        /// Writes only when an active document with an editor exists, and swallows every exception
        /// so it can be called safely from catch blocks.
        /// </summary>
        public static void CmdLineMessage(string str)
        {
            try
            {
                if (null != Application.DocumentManager.MdiActiveDocument &&
                    Application.DocumentManager.Count != 0 &&
                    null != Application.DocumentManager.MdiActiveDocument.Editor)
                {
                    Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(str);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Returns null when the subkey is missing or the value is absent or not a string; the
        /// subkey is opened read-only and closed before returning.
        /// </summary>
        private string GetRegString(RegistryKey pRootKey, string pSubKey, string pKeyName)
        {
            string sRegKey = null;
            RegistryKey oSubKey = pRootKey.OpenSubKey(pSubKey);
            if (null != oSubKey)
            {
                sRegKey = oSubKey.GetValue(pKeyName) as string;
                oSubKey.Close();
            }
            return sRegKey;
        }
        /// <summary>
        /// Opens the subkey writable and does nothing when it does not exist.
        /// </summary>
        private void SetRegString(RegistryKey pRootKey, string pSubKey, string pKeyName, string pValue)
        {
            RegistryKey oSubKey = pRootKey.OpenSubKey(pSubKey, true);
            if (null != oSubKey)
            {
                oSubKey.SetValue(pKeyName, pValue);
                oSubKey.Close();
            }
        }
        /// <summary>
        /// Installed means two things. The machine key Software\Mirilix Software\&lt;year&gt;\
        /// must hold InstallFolder. The per-user key
        /// Software\Autodesk\AutoCAD\&lt;CurVer&gt;\&lt;CurVer of that
        /// key&gt;\Applications\PushbuttonPDF&lt;year&gt; must exist with Remove missing or 0. Any
        /// exception, such as a Remove value that is not a DWORD, leaves the result false.
        /// </summary>
        private void CheckPluginInstalled()
        {
            bool bRegIssue = false;
            try
            {
                string sPbPubInstallKey0 = MIRILIX_SOFTWARE_FOLDER + ADDIN_YEAR + @"\";
                string sInstallPath = GetRegString(Registry.LocalMachine, sPbPubInstallKey0, INSTALL_FOLDER);
                if (null == sInstallPath)
                {
                    // A missing InstallFolder ends the check with false before the per-user keys
                    // are read.
                    m_bIsPluginInstalled = false;
                    return;
                }

                string sPbPubInstallKey = AUTOCAD_FOLDER;

                // Example: if CurVer under AutoCAD is R1 and CurVer under AutoCAD\R1 is P1, the
                // key checked is AutoCAD\R1\P1\Applications\PushbuttonPDF followed by the year.
                string currVerKey = GetRegString(Registry.CurrentUser, sPbPubInstallKey, CURRENT_VERSION_KEY);
                sPbPubInstallKey += @"\" + currVerKey;
                string currVer = GetRegString(Registry.CurrentUser, sPbPubInstallKey, CURRENT_VERSION_KEY);
                sPbPubInstallKey += @"\" + currVer + APPLICATIONS_PBPDF_LOCATION + ADDIN_YEAR;

                RegistryKey oCurVer = Registry.CurrentUser.OpenSubKey(sPbPubInstallKey);
                if (null != oCurVer)
                {
                    bRegIssue = true;
                    // GetValue returns 0 when Remove is absent, so a key without Remove counts as
                    // installed.
                    bRegIssue = (int)oCurVer.GetValue(REMOVE, 0) == 0;
                    oCurVer.Close();
                }
            }
            catch
            {
                bRegIssue = false;
            }
            m_bIsPluginInstalled = bRegIssue;
        }
        /// <summary>
        /// Fills the view direction if it is still unset, shows a progress form that runs
        /// DoProcessGenerateU3DFile, disposes the form when the using block ends, and returns
        /// _isCancelled as that callback left it.
        /// </summary>
        private bool Export()
        {
            // Length 0 means no document activation has stored a direction yet, so the current
            // view of the active document is used, or (1,1,1) when there is none.
            if (m_daInitViewDirection.Length == 0)
            {
                ViewTableRecord view = Application.DocumentManager.MdiActiveDocument?.Editor?.GetCurrentView();
                m_daInitViewDirection = view != null ? view.ViewDirection : new Vector3d(1, 1, 1);
            }
            using (FormProgressAcad oProgress = FormProgressAcad.ProgressShow(
                new WinWrapper(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle),
                new System.Threading.WaitCallback(DoProcessGenerateU3DFile),
                CoreLoc.Translated.STR_GENERATING_U3D))
            { }

            return _isCancelled;
        }

        /// <summary>
        /// Called by the progress form with its callback; any other argument makes it return
        /// without exporting.
        /// </summary>
        private void DoProcessGenerateU3DFile(object status)
        {
            IProgressCallback _oCallback = status as IProgressCallback;

            if (null == _oCallback)
                return;

            // Result starts as Fail, so an exception thrown by Exporter leaves Fail recorded.
            _oCallback.Result = (int)ResultType.Fail;
            _oCallback.Begin(0, 100);

            Document doc = Application.DocumentManager.MdiActiveDocument;

            // Receives the shared state filled by the command: view direction, target path and
            // mode.
            Exporter exporter = new Exporter(doc.Database, doc.Editor, m_daInitViewDirection, _fileName, _command, _oCallback);

            // 3D Export
            _isCancelled = exporter.Run();

            _oCallback.End();
            // Success is set once Run returns, whether or not it reported cancellation;
            // cancellation travels separately through _isCancelled.
            _oCallback.Result = (int)ResultType.Success;

        }
        #endregion
    }
}
