/*
 * Registers the AutoCAD commands of the add-in and routes each one either to a shared
 * PushbuttonPub object (2D PDF, settings, batch, help, about, log) or to an in-process 3D export
 * that writes a 3D PDF, a U3D file or a U3D clipboard copy of the active drawing. Initialize
 * checks the registry for an install record, subscribes to profile and document events and, when
 * the plugin is installed, runs the virtual AddTasks and ConnectToPlugin hooks. Each 3D export
 * runs in order: a license check, a model-space check, choosing the output file, then Export,
 * which shows a progress form that runs DoProcessGenerateU3DFile. The instance fields _command and
 * _fileName must be set before Export, because the worker reads them to build the Exporter and
 * writes its outcome back to _isCancelled. The static m_daInitViewDirection is captured whenever a
 * document is activated and is used as the initial view of each export.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using SelviDex;
using Microsoft.Win32;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Mirilix.AcadAddin.Resources;
using Mirilix.AcadAddin.Dialogs;
using Microsoft.VisualBasic;
using System.Runtime.InteropServices;
using Mirilix.Interop.acad;
using Mirilix.AcadAddin.Common;
using Mirilix.AcadAddin.Exceptions;
using Mirilix.Core.Logger;
using Mirilix.Core.Analytics;
using Mirilix.Core.Brand;
using Mirilix.Core.Utilities;
using Mirilix.Core.Registration;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Redline;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace Mirilix.AcadAddin {
    /// <summary>
    /// Implements the IExtensionApplication interface.
    /// </summary>
    public class ACadAddin : IExtensionApplication {

        /// <summary>
        /// Shared PushbuttonPub instance that serves bsiPDF, bsiSave, bsiSet, bsibatch, bsiHelp,
        /// bsiAbout and the blueprint call; the license check, the log window and the error log use
        /// static members of PushbuttonPub instead.
        /// </summary>
        protected static SelviDex.PushbuttonPub m_oBBPbPub;

        /// <summary>
        /// Read once, when the type is first used, from the brand data of UtilitiesFactory.Worker;
        /// it is appended to both registry paths checked in CheckPluginInstalled.
        /// </summary>
        private static readonly string ADDIN_YEAR = UtilitiesFactory.Worker.GetBrand().ProductYear;

        /// <summary>
        /// Command names registered through CommandMethod below; the two _Convert names are also
        /// handed to PreConverter.SendCommand by the outer 3D commands.
        /// </summary>
        private const string COMMAND_BSI_LIST = "bsiList";
        private const string COMMAND_BSI_PDF3D = "bsiPDF3D";
        private const string COMMAND_BSI_PDF3D_MAIN = "bsiPDF3D_Convert";
        private const string COMMAND_BSI_U3D = "bsiU3D";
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
        private const string CURRENT_VERSION_KEY = "CurVer";
        private const string PDF_3D = "3D PDF";
        private const string MIRILIX_SOFTWARE_FOLDER = @"Software\Mirilix Software\";
        private const string INSTALL_FOLDER = "InstallFolder";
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

        static private List<string> _toolbarElementIds = new List<string>()
            {"TBU_201_4D5A1", "TBU_210_2010F", "TBU_210_30965", "TBU_210_EDAA8", "TBU_210_F566C", "TBU_210_D357B"};

        static private List<string> _menuElementIds = new List<string>() {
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
            "PMIU_210_57D0A"
        };

        private static List<string> ToolbarElementIds { get { return _toolbarElementIds; } }

        private static List<string> MenuElementIds { get { return _menuElementIds; } }


        /// <summary>
        /// Printed in the first line of the bsiList output.
        /// </summary>
        protected static string m_sVersion = "";
        /// <summary>
        /// Gate tested by every command entry point and by Terminate; while it is false, each
        /// command returns without doing anything.
        /// </summary>
        protected static bool m_bBBPbPub = false;

        /// <summary>
        /// Result of CheckPluginInstalled; Initialize runs the AddTasks and ConnectToPlugin hooks
        /// only when it is true.
        /// </summary>
        private static bool m_bIsPluginInstalled = false;

        /// <summary>
        /// View direction of the last activated document's current view, passed to each Exporter;
        /// until a document is activated it holds the default zero vector.
        /// </summary>
        private static Vector3d m_daInitViewDirection;

        /// <summary>
        /// Per-instance state shared between a 3D command and DoProcessGenerateU3DFile: the command
        /// picks the export kind and the target path, and the worker writes back whether the run
        /// was cancelled.
        /// </summary>
        private bool _isCancelled;
        private Command _command;
        private string _fileName;

        /// <summary>
        /// Evaluated on every access; when UtilitiesFactory.Worker is null it yields null, and
        /// every caller uses ?. so the tracking call is then skipped.
        /// </summary>
        protected static IAnalytics _analytics {
            get {
                return UtilitiesFactory.Worker?.GetAnalytics();
            }
        }

        /// <summary>
        /// Extension points for subclasses; the base versions do nothing. AddTasks and
        /// ConnectToPlugin run from Initialize, and DisconnectFromPlugin runs from Terminate.
        /// </summary>
        protected virtual void AddTasks() { }
        protected virtual void ConnectToPlugin() { }
        protected virtual void DisconnectFromPlugin() { }

        /// <summary>
        /// Called by AutoCad to notify plugin of initialization event.
        /// </summary>
        public void Initialize() {
            try {
                // Runs first so that m_bIsPluginInstalled is known before the hooks below are
                // chosen.
                CheckPluginInstalled();

                // These subscriptions are made whether or not the plugin is installed;
                // DocumentActivated keeps m_daInitViewDirection current.
                Application.UserConfigurationManager.CurrentProfileReset += new ProfileEventHandler(UserConfigurationManager_CurrentProfileReset);
                Application.UserConfigurationManager.CurrentProfileChanged += new ProfileEventHandler(UserConfigurationManager_CurrentProfileChanged);
                Application.DocumentManager.DocumentActivated += new DocumentCollectionEventHandler(DocumentManager_DocumentActivated);

                // Only an installed plugin gets its tasks added and its connection made.
                if (m_bIsPluginInstalled) {
                    AddTasks();
                    ConnectToPlugin();
                }

                // Fills the shared AutoCAD version string only when no other code has set it yet.
                if (Mirilix.Interop.acad.AutocadUtilities.AcadVersion == null) {
                    Mirilix.Interop.acad.AutocadUtilities.AcadVersion = Application.Version.ToString();
                }
            } catch (System.Exception ex) {
                // Any failure during start-up is written to the command line and followed by the
                // generic critical-error box; AutoCAD loading continues.
                ReportCriticalError(ex.Message);
            }
        }

        /// <summary>
        /// Called by AutoCad to notify plugin of terminate event.
        /// Here inner catch for protection from closing document.
        /// </summary>
        public void Terminate() {
            // Removes the two profile handlers added in Initialize; -= with a new delegate works
            // because delegates compare equal by target and method.
            try {
                Application.UserConfigurationManager.CurrentProfileReset -= new ProfileEventHandler(UserConfigurationManager_CurrentProfileReset);
                Application.UserConfigurationManager.CurrentProfileChanged -= new ProfileEventHandler(UserConfigurationManager_CurrentProfileChanged);

                // Disconnection depends on m_bBBPbPub, not on the install flag used in Initialize.
                if (m_bBBPbPub) {
                    DisconnectFromPlugin();
                }
            }
            catch {
                // Passes null, so only the message box is shown and nothing is written to the
                // command line.
                ReportCriticalError(null);
            }
        }

        private void UserConfigurationManager_CurrentProfileReset(object sender, ProfileEventArgs e) {

        }

        private void UserConfigurationManager_CurrentProfileChanged(object sender, ProfileEventArgs e) {

        }

        /// <summary>
        /// Each null check guards one step of the chain from the document manager to the current
        /// view; if any link is missing, the stored direction keeps its old value.
        /// </summary>
        private void DocumentManager_DocumentActivated(object sender, DocumentCollectionEventArgs args) {
            if (Application.DocumentManager != null) {
                Document oDoc = Application.DocumentManager.MdiActiveDocument;
                if (oDoc != null) {
                    Editor oEditor = oDoc.Editor;
                    if (oEditor != null) {
                        ViewTableRecord oView = oEditor.GetCurrentView();
                        if (oView != null) {
                            Vector3d v = args.Document.Editor.GetCurrentView().ViewDirection;
                            // Stored as a new Vector3d built from the three components, so later
                            // exports use the direction seen at activation time.
                            m_daInitViewDirection = new Autodesk.AutoCAD.Geometry.Vector3d(v.X, v.Y, v.Z);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Main AutoCAD window handle, passed as the owner window to the license check and the
        /// PushbuttonPub dialogs.
        /// </summary>
        private IntPtr AcadWinPtr {
            get { return new IntPtr(Autodesk.AutoCAD.ApplicationServices.Application.MainWindow.Handle.ToInt64()); }
        }

		//Command-line functions to create the PDF or show the Export dialog
#region COMMANDS

        [CommandMethod(COMMAND_BSI_LIST, CommandFlags.Session)]
		public void BSIList()
        {
            // Prints the version line, a fixed set of resource strings and a closing "-" line to
            // the command line; it prints nothing unless m_bBBPbPub is set.
            if (m_bBBPbPub)
            {
                CmdLineMessage(string.Format(Mirilix.AcadAddin.Properties.Resources.STR_BSILIST_MSG1, m_sVersion) + "\n");

                CmdLineMessage(Mirilix.AcadAddin.Properties.Resources.STR_BSILIST_MSG2 + "\n");
                CmdLineMessage(Mirilix.AcadAddin.Properties.Resources.STR_BSILIST_MSG3 + "\n");
                CmdLineMessage(Mirilix.AcadAddin.Properties.Resources.STR_BSILIST_MSG11 + "\n");
                CmdLineMessage(Mirilix.AcadAddin.Properties.Resources.STR_BSILIST_MSG4 + "\n");
                CmdLineMessage(Mirilix.AcadAddin.Properties.Resources.STR_BSILIST_MSG6 + "\n");
                CmdLineMessage(Mirilix.AcadAddin.Properties.Resources.STR_BSILIST_MSG7 + "\n");
                CmdLineMessage(Mirilix.AcadAddin.Properties.Resources.STR_BSILIST_MSG8 + "\n");
                CmdLineMessage(Mirilix.AcadAddin.Properties.Resources.STR_BSILIST_MSG9 + "\n");
                CmdLineMessage(Mirilix.AcadAddin.Properties.Resources.STR_BSILIST_MSG10 + "\n");

                CmdLineMessage("-\n");
            }
		}

        /// <summary>
        /// TileMode is false while a paper-space layout tab is active; the 3D exports then warn the
        /// user and return true so the caller aborts.
        /// </summary>
        private bool Cancel3DIfLayout() {
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            if (!acDoc.Database.TileMode) {
                var msg = Mirilix.AcadAddin.Properties.Resources.STR_LAYOUT_3D_EXPORT_DISALLOWED;
                var title = Mirilix.AcadAddin.Properties.Resources.STR_MIRILIX_WARNING;
                MessageBox.Show(msg, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Outer 3D PDF command: it explodes DB text through PreConverter, hands the
        /// bsiPDF3D_Convert command name to SendCommand, and always reverts the pre-conversion in
        /// finally.
        /// </summary>
        [CommandMethod(COMMAND_BSI_PDF3D, CommandFlags.Session)]
        public void BSIPDF3D() {
            // True for major 21 and above and for 20.x with a nonzero minor: 19.5 gives false,
            // 20.0 gives false, 20.1 gives true, 21.0 gives true.
            bool isCompatibleVersion =
                (Application.Version.Major >= 20) && ((Application.Version.Major != 20) || (Application.Version.Minor != 0));

            if (m_bBBPbPub && isCompatibleVersion) {
                PreConverter preconverter = null;
                try {
                    Document acDoc = Application.DocumentManager.MdiActiveDocument;
                    // Works on the active document; if there is none, the exception comes before
                    // preconverter is assigned, and the ?. in finally skips the undo.
                    preconverter = new PreConverter(acDoc.Database, acDoc.Editor);
                    preconverter.ExplodeDBText();
                    preconverter.SendCommand(COMMAND_BSI_PDF3D_MAIN);
                }
                finally {
                    // Runs even when ExplodeDBText or SendCommand throws, so the drawing changes
                    // are reverted before the exception leaves the command.
                    preconverter?.UndoPreConvert();
                }
            }
        }

        /// <summary>
        /// Inner command that the outer bsiPDF3D command passes to SendCommand; it does the actual
        /// 3D PDF export.
        /// </summary>
        [CommandMethod(COMMAND_BSI_PDF3D_MAIN, CommandFlags.Session)]
        public void BSIPDF3D_CONVERT() {
            BSIPDF3D_private();
        }

        private void BSIPDF3D_private() {
            string finalFilename = string.Empty;
            try {
                // Records the event before the license check, so refused attempts are counted too.
                _analytics?.EventTrack(AnalyticsCategory.AutocadPlugin, "Generate3DPDFFile");
                var productAvailabilityList = new HashSet<ProductCodeEnum>() {
                        ProductCodeEnum.AutocadPDF3DExtended,
                        ProductCodeEnum.PDFStandard,
                        ProductCodeEnum.PDF3DFromPDFStandardTrial
                    };

                // ask user if their license can generate 3D PDF
                if (!PushbuttonPub.ShowRegister(AcadWinPtr, productAvailabilityList, display: false, subproductName:
                    $"{UtilitiesFactory.Worker.GetBrand().SubProductAcadPlugin} {Application.Version}")) {
                    // A false result from the license check ends the command silently; display is
                    // passed as false.
                    return;
                }

                // A paper-space layout blocks the export after the license check has already
                // passed.
                if (Cancel3DIfLayout()) {
                    return;
                }

                // Tells the worker in DoProcessGenerateU3DFile to produce 3D PDF output.
                _command = Command.Pdf3D;

                SaveFileDialog saveFileDialog = new SaveFileDialog();
                // We initialize the file name to avoid alerting the user when
                // they don't change its value.
                saveFileDialog.FileName = Path.GetFileNameWithoutExtension(Application.DocumentManager.MdiActiveDocument.Name);
                // The suggested name is the drawing name without its extension, so "plan.dwg" is
                // offered as "plan".
                saveFileDialog.DefaultExt = FILE_TYPE;
                saveFileDialog.Filter = Mirilix.AcadAddin.Properties.Resources.FILE_FILTER;
                using (saveFileDialog)
                {
                    if (saveFileDialog.ShowDialog() == DialogResult.Cancel) {
                        return; //if we click cancel -> exit from process without ask
                    }
                    _fileName = saveFileDialog.FileName;
                }

                // The extension is forced to .pdf whatever the user typed, so "out.txt" becomes
                // "out.pdf" and "plan" becomes "plan.pdf".
                _fileName = Path.ChangeExtension(_fileName, FILE_TYPE);
                // The PdfCreator is made before the export so its lock check can run on the
                // target; Convert runs only after Export has finished.
                PdfCreator oPDF = new PdfCreator(_fileName);
                var isFileLocked = oPDF.IsFileLocked(_fileName);
                // Repeats the check on each Retry until the file is no longer locked; Cancel ends
                // the command without exporting.
                while (isFileLocked) {
                    var result = MessageBox.Show(Mirilix.AcadAddin.Properties.Resources.ERROR_MESSAGE_FILE_OPEN.Replace("\\n", "\n"),
                    Mirilix.AcadAddin.Properties.Resources.SAVE_AS_DIALOG_TITLE,
                    MessageBoxButtons.RetryCancel,
                    MessageBoxIcon.Warning);

                    if (result == DialogResult.Cancel) {
                        return;
                    }

                    isFileLocked = oPDF.IsFileLocked(_fileName);
                }

                // Runs the geometry export with the progress form and returns the cancellation
                // flag that the worker left in _isCancelled.
                var isCancelled = Export();
                var success = false;
                saveFileDialog.Dispose();
                if (!isCancelled) {
                    // Conversion runs only for an export that was not cancelled; a cancelled run
                    // clears the file name and returns.
                    success = oPDF.Convert();
                } else {
                    oPDF = null;
                    _fileName = null;
                    return;
                }

                // Reached only when the export was not cancelled, so a false from Convert alone
                // shows the error box.
                if (!success && !isCancelled) {
                    MessageBox.Show(Mirilix.AcadAddin.Properties.Resources.STR_CRITICAL_ERROR_MSG,
                        Mirilix.AcadAddin.Properties.Resources.ERR_STR_CREATING_FILE_EXP,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }
            } catch (System.Exception ex) {
                // The log entry names this class and method, taken from the current stack frame,
                // then the user gets the generic error.
                PushbuttonPub.log.Err($"{this.GetType().FullName}.{new System.Diagnostics.StackFrame().GetMethod().Name}()", Mirilix.AcadAddin.Properties.Resources.ERR_STR_CREATING_FILE_EXP, ex);
                ReportCriticalError(Mirilix.AcadAddin.Properties.Resources.ERR_STR_CREATING_FILE_EXP);
            }

            // Runs after a normal finish or a caught exception; the early returns inside the try
            // skip it.
            GC.Collect();
        }


        /// <summary>
        /// Outer U3D command: the same version gate, text explosion, command hand-off and
        /// guaranteed undo as bsiPDF3D, but the bsiU3D_Convert command name is sent.
        /// </summary>
        [CommandMethod(COMMAND_BSI_U3D, CommandFlags.Session)]
        public void BSIU3D() {
            bool isCompatibleVersion =
                (Application.Version.Major >= 20) && ((Application.Version.Major != 20) || (Application.Version.Minor != 0));

            if (m_bBBPbPub && isCompatibleVersion) {
                PreConverter preconverter = null;
                try {
                    Document acDoc = Application.DocumentManager.MdiActiveDocument;
                    preconverter = new PreConverter(acDoc.Database, acDoc.Editor);
                    preconverter.ExplodeDBText();
                    preconverter.SendCommand(COMMAND_BSI_U3D_MAIN);
                }
                finally {
                    preconverter?.UndoPreConvert();
                }
            }
        }

        /// <summary>
        /// Inner command that the outer bsiU3D command passes to SendCommand.
        /// </summary>
        [CommandMethod(COMMAND_BSI_U3D_MAIN, CommandFlags.Session)]
        public void BSIU3D_CONVERT() {
            BSIU3D_private();
        }

        /// <summary>
        /// Generate U3D output through a file save dialog
        /// </summary>
        private void BSIU3D_private() {
            try {
                _analytics?.EventTrack(AnalyticsCategory.AutocadPlugin, "GenerateU3DFile");
                var productAvailabilityList = new HashSet<ProductCodeEnum>() {
                        ProductCodeEnum.AutocadPDF3DExtended,
                        ProductCodeEnum.PDFStandard,
                        ProductCodeEnum.PDF3DFromPDFStandardTrial
                    };

                // ask user if their license can generate 3D PDF
                if (!PushbuttonPub.ShowRegister(AcadWinPtr, productAvailabilityList, display: false, subproductName:
                    $"{UtilitiesFactory.Worker.GetBrand().SubProductAcadPlugin} {Application.Version}")) {
                    return;
                }

                if (Cancel3DIfLayout()) {
                    return;
                }

                // Selects U3D output for the worker; unlike the PDF path, no converter step
                // follows the export.
                _command = Command.U3D;

                SaveFileDialog oFD = new SaveFileDialog();
                // We initialize the file name to avoid alerting the user when
                // they don't change its value.
                oFD.FileName = Path.GetFileNameWithoutExtension(Application.DocumentManager.MdiActiveDocument.Name) + FILE_TYPE_U3D;
                oFD.DefaultExt = FILE_TYPE_U3D;
                oFD.Filter = Mirilix.AcadAddin.Properties.Resources.FILE_FILTER_U3D;
                using (oFD) {
                    if (oFD.ShowDialog() == DialogResult.Cancel) {
                        return; //if we click cancel -> exit from process without ask
                    }
                    _fileName = oFD.FileName;
                }

                // Forces the .u3d extension whatever was typed in the dialog, so "model.dat"
                // becomes "model.u3d".
                _fileName = Path.ChangeExtension(_fileName, FILE_TYPE_U3D);
                // The cancellation result is kept in _isCancelled; nothing else is done with it in
                // this method.
                _isCancelled = Export();
                oFD.Dispose();
            } catch (System.Exception ex) {
                PushbuttonPub.log.Err($"{this.GetType().FullName}.{new System.Diagnostics.StackFrame().GetMethod().Name}()", Mirilix.AcadAddin.Properties.Resources.ERR_STR_CREATING_FILE_EXP, ex);
                ReportCriticalError(Mirilix.AcadAddin.Properties.Resources.ERR_STR_CREATING_FILE_EXP);
            }

            GC.Collect();
        }

        /// <summary>
        /// Clipboard export: it has the same version gate but no PreConverter step, so DB text is
        /// not exploded first.
        /// </summary>
        [CommandMethod(COMMAND_BSI_U3D_Clipboard, CommandFlags.Session)]
        public void BSIU3DClipboard() {
            bool isCompatibleVersion =
                (Application.Version.Major >= 20) && ((Application.Version.Major != 20) || (Application.Version.Minor != 0));

            if (m_bBBPbPub && isCompatibleVersion) {
                BSIU3DClipboard_private();
            }
        }

        /// <summary>
        /// Copy U3D output to the clipboard
        /// </summary>
        private void BSIU3DClipboard_private() {
            try {
                _analytics?.EventTrack(AnalyticsCategory.AutocadPlugin, "Copy3DToClipboard");
                var productAvailabilityList = new HashSet<ProductCodeEnum>() {
                        ProductCodeEnum.AutocadPDF3DExtended,
                        ProductCodeEnum.PDFStandard,
                        ProductCodeEnum.PDF3DFromPDFStandardTrial
                    };

                // ask user if their license can generate 3D PDF
                if (!PushbuttonPub.ShowRegister(AcadWinPtr, productAvailabilityList, display: false, subproductName:
                    $"{UtilitiesFactory.Worker.GetBrand().SubProductAcadPlugin} {Application.Version}")) {
                    return;
                }

                if (Cancel3DIfLayout()) {
                    return;
                }

                // Selects clipboard output for the worker.
                _command = Command.Clipboard;

                // The export goes to the system temp folder under the drawing name, so
                // "Drawing1.dwg" becomes Drawing1.u3d in the temp folder, replacing any earlier
                // copy of that name.
                _fileName = Path.Combine(
                    Path.GetTempPath(),
                    Path.GetFileNameWithoutExtension(Application.DocumentManager.MdiActiveDocument.Name));

                _fileName = Path.ChangeExtension(_fileName, FILE_TYPE_U3D);

                _isCancelled = Export();
                if (!_isCancelled) {
                    // The file is put on the clipboard only when the export was not cancelled.
                    U3DClipboardUtil.CopyToClipboard(_fileName);
                }
            } catch (System.Exception ex) {
                PushbuttonPub.log.Err($"{this.GetType().FullName}.{new System.Diagnostics.StackFrame().GetMethod().Name}()", Mirilix.AcadAddin.Properties.Resources.ERR_STR_CREATING_FILE_EXP, ex);
                ReportCriticalError(Mirilix.AcadAddin.Properties.Resources.ERR_STR_CREATING_FILE_EXP);
            }

            GC.Collect();
        }

        /// <summary>
        /// Version-gated like the 3D commands; it opens the 3D settings dialog through
        /// SettingsManager.
        /// </summary>
        [CommandMethod(COMMAND_BSI_SETTINGS, CommandFlags.Session)]
        public void BSISettings() {
            bool isCompatibleVersion =
                (Application.Version.Major >= 20) && ((Application.Version.Major != 20) || (Application.Version.Minor != 0));

            if (m_bBBPbPub && isCompatibleVersion) {
                BSISettings_private();
            }
        }

        /// <summary>
        /// Display settings dialog and save settings
        /// </summary>
        private void BSISettings_private() {
            try {
                _analytics?.EventTrack(AnalyticsCategory.AutocadPlugin, "Save3DSettings");
                // Set3DSettings shows the dialog and saves the values; its result is not used
                // here.
                SettingsManager manager = new SettingsManager();
                var success = manager.Set3DSettings();
            } catch (System.Exception ex) {
                PushbuttonPub.log.Err($"{this.GetType().FullName}.{new System.Diagnostics.StackFrame().GetMethod().Name}()", Mirilix.AcadAddin.Properties.Resources.ERR_STR_DISPLAY_SETTINGS, ex);
                ReportCriticalError(Mirilix.AcadAddin.Properties.Resources.ERR_STR_DISPLAY_SETTINGS);
            }

            GC.Collect();
        }

        /// <summary>
        /// Plain PDF output through PushbuttonPub, gated only by m_bBBPbPub with no AutoCAD version
        /// check.
        /// </summary>
        [CommandMethod(COMMAND_BSI_PDF, CommandFlags.Session)]
		public void BSIPDF()
        {
            if (m_bBBPbPub)
            {
                BSIPDF_private();
            }
		}

        private void BSIPDF_private() {
            try {
                _analytics?.EventTrack(AnalyticsCategory.AutocadPlugin, "ConvertToPDF");
                // A WhatToPlot result of 0 is the only case that looks at the layouts selected in
                // the drawing; every other value goes straight to the default SaveToPDF.
                int iWhatToPlot = m_oBBPbPub.WhatToPlot();

                if (iWhatToPlot == 0) {
                    string[] layouts = Common.Utilities.GetSelectedLayouts();
                    // With a selection, only the named layouts are passed; an empty selection
                    // falls back to the default save.
                    if (layouts.Length > 0) {
                        if (m_oBBPbPub.SaveToPDF(AcadWinPtr, layouts) != 1) {
                            CmdLineMessage(Mirilix.AcadAddin.Properties.Resources.ERR_STR_CREATING_FILE);
                        }
                    } else {
                        if (m_oBBPbPub.SaveToPDF(AcadWinPtr) != 1) {
                            CmdLineMessage(Mirilix.AcadAddin.Properties.Resources.ERR_STR_CREATING_FILE);
                        }
                    }
                } else if (m_oBBPbPub.SaveToPDF(AcadWinPtr) != 1) {
                    // Every PushbuttonPub call in these commands treats any return other than 1 as
                    // failure and reports it on the command line.
                    CmdLineMessage(Mirilix.AcadAddin.Properties.Resources.ERR_STR_CREATING_FILE);
                }

            } catch {
                // Unlike the 3D commands, the exception is not logged; only the generic error is
                // shown.
                ReportCriticalError(Mirilix.AcadAddin.Properties.Resources.ERR_STR_CREATING_FILE_EXP);
            }
		}

        [CommandMethod(COMMAND_BSI_Save, CommandFlags.Session)]
        public void BSISave()
        {
            if (m_bBBPbPub)
            {
                BSISave_private();
            }
        }

        /// <summary>
        /// Asks two questions on the command line, whether to skip the file name dialog and which
        /// file name to use, then passes both answers to SaveToFileName.
        /// </summary>
        private void BSISave_private() {
            try {
                // Without an open document there is no editor to prompt with, so the command does
                // nothing.
                if (Application.DocumentManager.MdiActiveDocument != null) {
                    if (Application.DocumentManager.Count > 0) {
                        Editor oEditor = Application.DocumentManager.MdiActiveDocument.Editor;
                        if (oEditor != null) {
                            // Spaces are not allowed in the yes/no answer, so a space ends the
                            // input; "N" is offered as the default.
                            PromptStringOptions pStrOpts = new PromptStringOptions("\n" + Mirilix.AcadAddin.Properties.Resources.STR_PROPT_FOR_FILENAME + "[Y/N]:");
                            pStrOpts.AllowSpaces = false;
                            pStrOpts.DefaultValue = "N";
                            PromptResult pResult = oEditor.GetString(pStrOpts);
                            if (pResult.Status == PromptStatus.OK) {
                                bool bSkipFileNameDialog = false;
                                if (!string.IsNullOrEmpty(pResult.StringResult)) {
                                    // Any answer starting with y or Y, such as "yes" or "Y", sets
                                    // the skip flag; anything else leaves it false.
                                    bSkipFileNameDialog = pResult.StringResult.ToLower().StartsWith("y");
                                }

                                PromptStringOptions pPromptLayout = new PromptStringOptions("\n" + Mirilix.AcadAddin.Properties.Resources.STR_ENTER_FILENAME);
                                pPromptLayout.AllowSpaces = true;
                                // Spaces are allowed in the file name; the suggested default is
                                // the drawing name with .pdf, so "plan.dwg" gives "plan.pdf".
                                pPromptLayout.DefaultValue = Path.GetFileNameWithoutExtension(Application.DocumentManager.MdiActiveDocument.Name) + FILE_TYPE;
                                PromptResult pResFileName = oEditor.GetString(pPromptLayout);
                                if (pResFileName.Status == PromptStatus.OK) {
                                    // The answer is split into folder and name, so "C:\out\a.pdf"
                                    // gives "C:\out" and "a.pdf"; a bare name has no folder part.
                                    string sPath = Path.GetDirectoryName(pResFileName.StringResult);
                                    string sName = Path.GetFileName(pResFileName.StringResult);

                                    if (m_oBBPbPub.SaveToFileName(AcadWinPtr, sPath, sName, bSkipFileNameDialog) != 1) {
                                        CmdLineMessage(Mirilix.AcadAddin.Properties.Resources.ERR_STR_CREATING_FILE);
                                    }
                                }
                            }
                        }
                    }
                }
            } catch {
                ReportCriticalError(Mirilix.AcadAddin.Properties.Resources.ERR_STR_CREATING_FILE_EXP);
            }
        }

        /// <summary>
        /// Opens the blueprint window through PushbuttonPub when m_bBBPbPub is set; unlike the
        /// other commands here, it carries no CommandMethod attribute.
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
                // A return other than 1 writes the blueprint error to the command line; a thrown
                // exception shows the critical-error box instead.
                if (m_oBBPbPub.ShowBluePrint(AcadWinPtr) != 1)
                {
                    CmdLineMessage(Mirilix.AcadAddin.Properties.Resources.ERR_STR_MIRILIX_EXPRESS);
                }
            }
            catch
            {
                ReportCriticalError(Mirilix.AcadAddin.Properties.Resources.ERR_STR_MIRILIX_EXPRESS_EXP);
            }
        }

		[CommandMethod(COMMAND_BSI_SET, CommandFlags.Session)]
        public void BSISet()
        {
            if (m_bBBPbPub)
            {
                BSISet_private();
            }
		}

        /// <summary>
        /// Opens the PushbuttonPub settings dialog owned by the AutoCAD main window.
        /// </summary>
        private void BSISet_private() {
            try {
                _analytics?.EventTrack(AnalyticsCategory.AutocadPlugin, "SaveSettings");
                if (m_oBBPbPub.ShowSettings(AcadWinPtr) != 1) {
                    CmdLineMessage(Mirilix.AcadAddin.Properties.Resources.ERR_STR_DISPLAY_SETTINGS);
                }
            } catch {
                ReportCriticalError(Mirilix.AcadAddin.Properties.Resources.ERR_STR_DISPLAY_SETTINGS_EXP);
            }
        }

		[CommandMethod(COMMAND_BSI_BATCH, CommandFlags.Session)]
		public void BSIBatch()
        {
            if (m_bBBPbPub)
            {
                BSIBatchRedux_private();
            }
		}

        private void BSIBatchRedux_private() {
            try {
                _analytics?.EventTrack(AnalyticsCategory.AutocadPlugin, "BatchPDF");
                // Opens the batch dialog; any result other than 1 is reported on the command line.
                if (m_oBBPbPub.ShowBatchRedux(AcadWinPtr) != 1) {
                    CmdLineMessage(Mirilix.AcadAddin.Properties.Resources.ERR_STR_DISPLAYING_BATCH);
                }
            } catch {
                ReportCriticalError(Mirilix.AcadAddin.Properties.Resources.ERR_STR_DISPLAYING_BATCH_EXP);
            }
        }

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
                // ShowHelp2 is called without an owner window, unlike the other dialog calls here.
                if (m_oBBPbPub.ShowHelp2() != 1)
                {
                    CmdLineMessage(Mirilix.AcadAddin.Properties.Resources.ERR_STR_DISPLAYING_HEPLFILE);
                }
            }
            catch
            {
                ReportCriticalError(Mirilix.AcadAddin.Properties.Resources.ERR_STR_DISPLAYING_HEPLFILE_EXP);
            }
        }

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
                // Opens the about box owned by the AutoCAD main window.
                if (m_oBBPbPub.ShowAbout(AcadWinPtr) != 1)
                {
                    CmdLineMessage(Mirilix.AcadAddin.Properties.Resources.ERR_STR_DISPLAYING_ABOUT_SCREEN);
                }
            }
            catch
            {
                ReportCriticalError(Mirilix.AcadAddin.Properties.Resources.ERR_STR_DISPLAYING_ABOUT_SCREEN_EXP);
            }
        }

        [CommandMethod(COMMAND_BSI_LOG, CommandFlags.Session)]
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
                // Uses the static ShowLog, so the log opens without the shared PushbuttonPub
                // instance; only the m_bBBPbPub gate applies.
                if (PushbuttonPub.ShowLog() != 1)
                {
                    CmdLineMessage(Mirilix.AcadAddin.Properties.Resources.ERR_STR_DSIPLAYING_LOG);
                }
            }
            catch
            {
                ReportCriticalError(Mirilix.AcadAddin.Properties.Resources.ERR_STR_DSIPLAYING_LOG_EXP);
            }
        }
#endregion

        /// <summary>
        /// A null or empty message skips the command line; the generic critical-error box is shown
        /// in every case.
        /// </summary>
        private void ReportCriticalError(string pErrMsg)
        {
            if (!string.IsNullOrEmpty(pErrMsg))
            {
                CmdLineMessage(pErrMsg);
            }

            MessageBox.Show(Mirilix.AcadAddin.Properties.Resources.STR_CRITICAL_ERROR_MSG, Mirilix.AcadAddin.Properties.Resources.STR_CRITICAL_ERROR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Writes to the command line of the active document, if one is open.
        /// </summary>
        public static void CmdLineMessage(string str)
        {
            // Every exception is swallowed, so callers in catch blocks never get a second
            // exception from reporting; with no active document the text is dropped.
            try
            {
                if (Application.DocumentManager.MdiActiveDocument != null)
                {
                    if (Application.DocumentManager.Count > 0)
                    {
                        if (Application.DocumentManager.MdiActiveDocument.Editor != null)
                        {
                            Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(str);
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns null when the subkey is missing, when the value is absent or when the value is
        /// not a string, because of the as cast.
        /// </summary>
        private string GetRegString(RegistryKey pRootKey, string pSubKey, string pKeyName)
        {
            string sResult = null;

            RegistryKey key = pRootKey.OpenSubKey(pSubKey);
            if (key != null)
            {
                // The key is closed only on this branch, since a null key was never opened.
                sResult = key.GetValue(pKeyName) as string;
                key.Close();
            }

            return sResult;
        }

        /// <summary>
        /// Opens the subkey for writing and does nothing when it does not exist.
        /// </summary>
        private void SetRegString(RegistryKey pRootKey, string pSubKey, string pKeyName, string pValue)
        {
            RegistryKey key = pRootKey.OpenSubKey(pSubKey, true);

            if (key != null)
            {
                key.SetValue(pKeyName, pValue);
                key.Close();
            }
        }

        /// <summary>
        /// The plugin counts as installed only when all of these hold: the machine-wide install
        /// record exists and the per-user AutoCAD profile has the add-in key with a Remove value of
        /// 0.
        /// </summary>
        private void CheckPluginInstalled()
        {
            bool bResult = false;

            try
            {
                // Machine-wide check under HKLM, in the form Software\Mirilix Software\<year>\
                // with InstallFolder; a missing value means not installed and stops here.
                string sSubKey = MIRILIX_SOFTWARE_FOLDER + ADDIN_YEAR + @"\";
                string sInstallFolder = GetRegString(Registry.LocalMachine, sSubKey, INSTALL_FOLDER);

                if (sInstallFolder == null)
                {
                    m_bIsPluginInstalled = false;
                    return;
                }

                string sBaseKey = AUTOCAD_FOLDER;
                // Under HKCU, CurVer of the AutoCAD key gives the release subkey, and CurVer of
                // that subkey gives the product subkey.
                string sVersion = GetRegString(Registry.CurrentUser, sBaseKey, CURRENT_VERSION_KEY);
                sBaseKey = sBaseKey + @"\" + sVersion;
                string sProduct = GetRegString(Registry.CurrentUser, sBaseKey, CURRENT_VERSION_KEY);

                // Builds
                // Software\Autodesk\AutoCAD\<release>\<product>\Applications\PushbuttonPDF<year>,
                // with the year appended straight after PushbuttonPDF and no separator.
                sBaseKey = sBaseKey + @"\" + sProduct + APPLICATIONS_PBPDF_LOCATION + ADDIN_YEAR;

                // A missing key leaves the result false.
                RegistryKey key = Registry.CurrentUser.OpenSubKey(sBaseKey);
                if (key != null)
                {
                    bResult = true;
                    // An absent Remove value counts as 0, so the add-in is installed; a nonzero
                    // value means it is removed, and a value that is not an int throws and the
                    // catch leaves the result false.
                    bResult = (int)key.GetValue(REMOVE, 0) == 0;
                    key.Close();
                }
            }
            catch { }

            m_bIsPluginInstalled = bResult;
        }

        /// <summary>
        /// Runs DoProcessGenerateU3DFile under a progress form and returns whatever the worker left
        /// in _isCancelled.
        /// </summary>
        private bool Export()
        {
            // The owner of the progress form is the main window handle of the current process; the
            // Process object is disposed once the handle is read.
            var p = System.Diagnostics.Process.GetCurrentProcess();
            var wnd = p.MainWindowHandle;
            p.Dispose();

            IntPtr hWin32Wnd = wnd;

            //Determine the owner from the handle we can access
            using (FormProgressAcad.ProgressShow(new WinWrapper(hWin32Wnd),
                                        DoProcessGenerateU3DFile,
                                        Mirilix.AcadAddin.Properties.Resources.STR_GENERATING_U3D))
            { }

            // If the worker returned early because it had no progress callback, this is still the
            // value left by the previous run.
            return _isCancelled;
        }

        /// <summary>
        /// Worker run by the progress form for all three 3D commands; the output type comes from
        /// _command and the target path from _fileName, which the calling command set.
        /// </summary>
        private void DoProcessGenerateU3DFile(object status)
        {
            // get the current document being converted
            Autodesk.AutoCAD.ApplicationServices.Document oAcadDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            // get progress callback from status
            var cb = status as Mirilix.Core.Utilities.GUI.IProgressCallback;
            // Without a progress callback in status, no export happens and _isCancelled is left
            // unchanged.
            if (cb == null) {
                return;
            }

            // begin the progress bar
            cb.Result = 0;
            // The progress range runs from 0 to 100; Exporter gets the callback so it can report
            // progress on this scale and see a cancel request.
            cb.Begin(0, 100);

            // create the conversion class with the active document, current view, and output file name
            Exporter exporter = new Exporter(oAcadDoc.Database, oAcadDoc.Editor, m_daInitViewDirection, _fileName, _command, cb);

            // run the conversion process, and set _isCancel flag
            _isCancelled = exporter.Run();

            // end the progress bar
            cb.End();

            // cb.Result will not be returned correctly, as it's used by the progress bar for results
            cb.Result = 1;
        }
    }

}
