/*
 * Adds an AutoCAD extension that registers the "bsi" command set and exports the active drawing to
 * 3D PDF, U3D or the clipboard, with PDF, batch, settings, help, about and log dialogs. On
 * Initialize it checks the registry for an install. It subscribes to profile and document events,
 * and when installed it calls the virtual AddTasks and ConnectToPlugin hooks. Each 3D export runs
 * in two steps: a public command prepares the drawing with PreConverter and sends a second
 * "_Convert" command. That command picks a file name and calls Export. Export passes the shared
 * _command, _fileName and view direction fields to an Exporter inside a progress dialog and reads
 * the cancel flag back through _isCancelled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Exception = System.Exception;
using Mirilix.Plugin.Localization;
using Mirilix.Brewery;
using SelviDex;
using Mirilix.Brewery.Defect;
using Mirilix.Core.Brand;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Logger;
using Mirilix.Core.Entitlement;
using ObjectIdCollection = Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection;


namespace Mirilix.AcadAddin
{
    // This class is instantiated by AutoCAD to provide the
    // Initialization and Termination functions for the application 
    //
    public class ACadAddin : IExtensionApplication
    {
        #region Constants
        /// <summary>
        /// AutoCAD command names bound by the CommandMethod attributes below; each 3D command has a
        /// "_Convert" partner that the first stage sends to run the actual export.
        /// </summary>
        const string COMMAND_BSI_LIST = "bsiList";

        const string COMMAND_BSI_PDF3D = "bsiPDF3D";
        const string COMMAND_BSI_PDF3D_MAIN = "bsiPDF3D_Convert";

        const string COMMAND_BSI_U3D = "bsiU3D";
        const string COMMAND_BSI_U3D_MAIN = "bsiU3D_Convert";

        const string COMMAND_BSI_U3D_Clipboard = "bsiU3DClipboard";
        const string COMMAND_BSI_SETTINGS = "bsiSettings";

        const string COMMAND_BSI_PDF = "bsiPDF";
        const string COMMAND_BSI_Save = "bsiSave";
        const string COMMAND_BSI_SET = "bsiSet";
        const string COMMAND_BSI_BATCH = "bsibatch";
        const string COMMAND_BSI_HELP = "bsiHelp";
        const string COMMAND_BSI_ABOUT = "bsiAbout";
        const string COMMAND_BSI_LOG = "bsiLog";

        /// <summary>
        /// Registry names used by CheckPluginInstalled to build the HKLM and HKCU key paths.
        /// </summary>
        private const string CURRENT_VERSION_KEY = "CurVer";
        private const string PDF_3D = "3D PDF";
        private const string MIRILIX_SOFTWARE_FOLDER = "Software\\Mirilix Software\\";
        private const string INSTALL_FOLDER = "InstallFolder";
        private const string APPLICATIONS_PBPDF_LOCATION = "\\Applications\\PushbuttonPDF";
        private const string AUTOCAD_FOLDER = "Software\\Autodesk\\AutoCAD";

        /// <summary>
        /// Command-line strings that end in a space, which AutoCAD's command input treats as Enter.
        /// </summary>
        const string UNDEFINE_COMMAND_BSI_PDF_3D = "_.UNDEFINE _bsipdf3d ";
        const string UNDEFINE_COMMAND_BSI_U3D = "_.UNDEFINE _bsiu3d ";
        const string UNDEFINE_COMMAND_BSI_3D_CLIPBOARD = "_.UNDEFINE _bsiu3dclipboard ";
        const string UNDEFINE_COMMAND_BSI_SETTINGS = "_.UNDEFINE _bsisettings ";
        const string OUTPUT = "Output";
        const string MIRILIX = "MIRILIX";
        const string SUPPORT = "support";
        const string ROAMABLE_ROOT_FOLDER = "RoamableRootFolder";
        const string REMOVE = "Remove";
        /// <summary>
        /// Extensions forced onto chosen file names with Path.ChangeExtension.
        /// </summary>
        const string FILE_TYPE = ".pdf";
        const string FILE_TYPE_U3D = ".u3d";
        /// <summary>
        /// Element identifier strings, kept as opaque values.
        /// </summary>
        private const string ROW_FROM_OUTPUT_TAB_ID = "ID_RBN";
        private const string MENU_ID = "ID_mnuMirilix";
        private const string CREATE_3D_COMMAND_ID = "MMU_201_13250";
        private const string CREATE_U3D_COMMAND_ID = "MMU_201_C8E5D";
        private const string COPY_TO_CLIPBOARD_COMMAND_ID = "MMU_201_2539F";
        private const string SETTINGS_3D_COMMAND_ID = "MMU_201_86094";
        #endregion
        #region Members
        /// <summary>
        /// The PushbuttonPub object behind the PDF, save, settings, batch, help and about commands;
        /// every call through it is guarded by m_bBBPbPub.
        /// </summary>
        protected static PushbuttonPub m_oBBPbPub;
        /// <summary>
        /// Set only by CheckPluginInstalled; Initialize calls AddTasks and ConnectToPlugin only
        /// when it is true.
        /// </summary>
        private static bool m_bIsPluginInstalled;
        /// <summary>
        /// Re-read from the brand on every access; it supplies the year segment of both registry
        /// paths.
        /// </summary>
        private static string ADDIN_YEAR => UtilitiesFactory.Worker.GetBrand().ProductYear;
        /// <summary>
        /// Static, so it is shared by all instances and starts as the zero vector; Export treats
        /// zero length as "not yet captured".
        /// </summary>
        private  static Vector3d m_daInitViewDirection;
        /// <summary>
        /// Per-command state that a command method sets before Export and that
        /// DoProcessGenerateU3DFile reads or writes during the export.
        /// </summary>
        private bool _isCancelled;
        private Command _command;
        private string _fileName;
        private static List<string> ToolbarElementIds => _toolbarElementIds;
        private static List<string> MenuElementIds => _menuElementIds;
        /// <summary>
        /// Element identifier lists, exposed read-only through ToolbarElementIds and
        /// MenuElementIds.
        /// </summary>
        private static readonly List<string> _toolbarElementIds = new List<string>
        {
            "TBU_201_4D5A1",
            "TBU_210_2010F",
            "TBU_210_30965",
            "TBU_210_EDAA8",
            "TBU_210_F566C",
            "TBU_210_D357B",
        };
        private static readonly List<string> _menuElementIds = new List<string>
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
        /// <summary>
        /// Inserted into the first bsiList line.
        /// </summary>
        protected static string m_sVersion = "";
        /// <summary>
        /// Gate for every command and for DisconnectFromPlugin in Terminate; with the value false,
        /// the commands do nothing.
        /// </summary>
        protected static bool m_bBBPbPub = false;

        /// <summary>
        /// Null when UtilitiesFactory.Worker is null, which is why every EventTrack call uses the
        /// null-conditional operator.
        /// </summary>
        protected static Mirilix.Core.Utilities.Interfaces.IAnalytics _analytics => UtilitiesFactory.Worker?.GetAnalytics();
        protected static IEntitlementService _entitlementService;
        #endregion

        #region Interface
        /// <summary>
        /// Virtual hooks with empty bodies here; a derived class supplies the behavior, and
        /// Initialize runs them only after the install check passes.
        /// </summary>
        protected virtual void AddTasks() {}
        protected virtual void ConnectToPlugin() { }
        protected virtual void DisconnectFromPlugin() { }
        #endregion
        
        #region IExtensionApplication Members

        /// <summary>
        /// AutoCAD calls this once on load. AssemblyResolver.Connect runs first, before anything
        /// that touches the other libraries' types. Entitlement setup comes before
        /// CheckPluginInstalled, because that check reads ADDIN_YEAR through
        /// UtilitiesFactory.Worker. Any exception is reported in a message box instead of
        /// propagating into AutoCAD.
        /// </summary>
        public void Initialize()
        {
            try
            {
                AssemblyResolver.Connect();
                InitializeEntitlement();
                CheckPluginInstalled();
                Application.UserConfigurationManager.CurrentProfileReset += UserConfigurationManager_CurrentProfileReset;
                Application.UserConfigurationManager.CurrentProfileChanged += UserConfigurationManager_CurrentProfileChanged;
                Application.DocumentManager.DocumentActivated += DocumentManager_DocumentActivated;
                // Event handlers are attached even when the plugin is not installed; only the
                // hooks depend on the flag.
                if(m_bIsPluginInstalled)
                {
                    AddTasks();
                    ConnectToPlugin();
                }
            }
            catch(Exception ex)
            {
                ReportCriticalError(ex.Message);
            }
        }

        /// <summary>
        /// PreferenceCan must be initialized before the entitlement service is fetched from the
        /// worker.
        /// </summary>
        private void InitializeEntitlement()
        {
            Core.Utilities.Redline.PreferenceCan.Initialize();
            _entitlementService = UtilitiesFactory.Worker.GetEntitlementService();
        }

        /// <summary>
        /// Removes the same three handlers that Initialize added. AssemblyResolver.Disconnect sits
        /// outside the try, so it runs even when the unsubscribe or DisconnectFromPlugin fails.
        /// </summary>
        public void Terminate()
        {
            try
            {
                Application.UserConfigurationManager.CurrentProfileReset -= UserConfigurationManager_CurrentProfileReset;
                Application.UserConfigurationManager.CurrentProfileChanged -= UserConfigurationManager_CurrentProfileChanged;
                Application.DocumentManager.DocumentActivated -= DocumentManager_DocumentActivated;
                if(m_bBBPbPub)
                {

                    DisconnectFromPlugin();
                }
            }
            catch 
            {
                // A null message skips the command-line echo, so only the generic error box
                // appears.
                ReportCriticalError(null);
            }

            AssemblyResolver.Disconnect();

        }

        /// <summary>
        /// Subscribed and unsubscribed, but they take no action.
        /// </summary>
        void UserConfigurationManager_CurrentProfileReset(
            object sender, ProfileEventArgs e)
        {

        }

        void UserConfigurationManager_CurrentProfileChanged(
            object sender, ProfileEventArgs e)
        {

        }

        /// <summary>
        /// Captures the view direction of each newly activated document for the next 3D export. The
        /// three components are copied into a new vector, and a missing document, editor or view
        /// falls back to (1,1,1).
        /// </summary>
        void DocumentManager_DocumentActivated(object sender, DocumentCollectionEventArgs args)
        {
            try
            {
                ViewTableRecord liveView = args?.Document?.Editor?.GetCurrentView();
                if (liveView != null)
                {
                    Vector3d viewDirection = liveView.ViewDirection;
                    m_daInitViewDirection = new Vector3d(
                        viewDirection.X,
                        viewDirection.Y,
                        viewDirection.Z);
                }
                else
                {
                    m_daInitViewDirection = new Vector3d(1, 1, 1);
                }
            }
            catch
            {
                ReportCriticalError(null);
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Computed on each access by rebuilding an IntPtr from the AutoCAD main window handle; it
        /// is passed as the owner window to the dialog calls.
        /// </summary>
        private IntPtr AcadWinPtr => new IntPtr(Application.MainWindow.Handle.ToInt64());

        #endregion

        #region AutoCAD Commands
        /// <summary>
        /// Prints the localized command list to the command line, formatting the first line with
        /// m_sVersion and ending with a "-" separator line.
        /// </summary>
        [CommandMethod(COMMAND_BSI_LIST, CommandFlags.Session)]
        public void BSIList()
        {
            if (m_bBBPbPub)
            {
                CmdLineMessage(string.Format(CoreLoc.Translated.STR_BSILIST_MSG1, m_sVersion) + "\n");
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
        /// A false TileMode means a paper-space layout is active. The user is warned and true is
        /// returned, so the caller aborts the 3D export.
        /// </summary>
        private bool Cancel3DIfLayout()
        {
            if (!Application.DocumentManager.MdiActiveDocument.Database.TileMode)
            {
                System.Windows.Forms.MessageBox.Show(CoreLoc.Translated.STR_LAYOUT_3D_EXPORT_DISALLOWED,
                                                 CoreLoc.Translated.STR_MIRILIX_WARNING,
                                                 System.Windows.Forms.MessageBoxButtons.OK,
                                                 System.Windows.Forms.MessageBoxIcon.Warning);
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// First stage of 3D PDF export. It runs only on version 20.1 or later: 19.x fails the
        /// first test, exactly 20.0 fails the second, and 20.1 or 21.0 pass. It explodes DBText
        /// through PreConverter and sends bsiPDF3D_Convert. The finally block calls UndoPreConvert
        /// even if the send throws; it is skipped only when the constructor itself failed.
        /// </summary>
        [CommandMethod(COMMAND_BSI_PDF3D, CommandFlags.Session)]
        //Creates "Generate 3D  PDF..." command
        public void BSIPDF3D()
        {
            bool valid = (Application.Version.Major >= 20) && 
                         ((Application.Version.Major != 20) || 
                          (Application.Version.Minor != 0));
            if (m_bBBPbPub && valid)
            {

                PreConverter converter = null;
                try
                {
                    Document currentDoc = Application.DocumentManager.MdiActiveDocument;
                    converter = new PreConverter(currentDoc.Database, currentDoc.Editor);
                    converter.ExplodeDBText();
                    converter.SendCommand(COMMAND_BSI_PDF3D_MAIN);
                }
                finally
                {
                    converter?.UndoPreConvert();
                } 
            }
        }
       
        /// <summary>
        /// Second-stage entry sent by BSIPDF3D; it has no version or m_bBBPbPub check of its own.
        /// </summary>
        [CommandMethod(COMMAND_BSI_PDF3D_MAIN, CommandFlags.Session)]
        public void BSIPDF3D_CONVERT()
        {
            BSIPDF3D_private();
        }

        /// <summary>
        /// Order of checks: registration dialog, then layout check, then save dialog. Returning
        /// false from any step ends the command without an error.
        /// </summary>
        private void BSIPDF3D_private()
        {

            try
            {
                _analytics?.EventTrack(AnalyticsCategory.AutoCad, "Generate3DPDFFile");
                if (!PushbuttonPub.ShowRegister(AcadWinPtr, pbPluginType.PbPDF_PLUGIN_TYPE_NONE, false, $"{UtilitiesFactory.Worker.GetBrand().SubProductAcadPlugin} {Application.Version}"))
                {
                    return;
                }

                if (Cancel3DIfLayout())
                {
                    return;
                }

                _command = Command.Pdf3D;
                SaveFileDialog newSaveFileDialog = new SaveFileDialog();
                using (newSaveFileDialog)
                {
                    newSaveFileDialog.FileName = Path.GetFileNameWithoutExtension(Application.DocumentManager.MdiActiveDocument.Name);
                    newSaveFileDialog.DefaultExt = FILE_TYPE;
                    newSaveFileDialog.Filter = CoreLoc.Translated.FILE_FILTER;
                    if(newSaveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                    {
                        return;
                    }
               
                    _fileName = newSaveFileDialog.FileName;
                }
                _fileName = Path.ChangeExtension(_fileName, FILE_TYPE);
                // PdfCreator is created before Export so the lock check can run on the target path
                // first.
                PdfCreator pdfCreator = new PdfCreator(_fileName);
                bool isLocked = pdfCreator.IsFileLocked(_fileName);
                // Loops until the target file is no longer locked or the user chooses Cancel;
                // Retry re-tests the same path.
                while (isLocked)
                {

                    DialogResult msgBoxResult = System.Windows.Forms.MessageBox.Show(CoreLoc.Translated.ErrMsgFileOpen.Replace("\\n", "\n"),
                                                                   CoreLoc.Translated.SaveAsDialogTitle,
                                                                   MessageBoxButtons.RetryCancel,
                                                                   MessageBoxIcon.Warning);
                    if (msgBoxResult == DialogResult.Cancel)
                    {
                        return;
                    }
                    isLocked = pdfCreator.IsFileLocked(_fileName);
                }

                // Export returns true when the user cancelled; only a completed export goes on to
                // pdfCreator.Convert.
                bool isUserCancelled = Export();
                bool bCreated = false;
                newSaveFileDialog.Dispose();
                if (!isUserCancelled)
                {
                    bCreated = pdfCreator.Convert();
                }
                else
                {
                    pdfCreator = null;
                    _fileName = null;
                    return;
                }

                // At this point isUserCancelled is always false, so the error box appears exactly
                // when Convert returned false.
                if (bCreated == false && isUserCancelled == false)
                {
                    System.Windows.Forms.MessageBox.Show(CoreLoc.Translated.STR_CRITICAL_ERROR_MSG,
                                                         CoreLoc.Translated.ERR_STR_CREATING_FILE_EXP,
                                                         System.Windows.Forms.MessageBoxButtons.OK,
                                                         System.Windows.Forms.MessageBoxIcon.Error);
                }
            }
            catch (Exception e)
            {
                // The StackFrame method name makes the log entry read
                // "Namespace.ACadAddin.BSIPDF3D_private()".
                PushbuttonPub.log.Err(GetType().FullName + "." + new System.Diagnostics.StackFrame().GetMethod().Name + "()", CoreLoc.Translated.ERR_STR_CREATING_FILE_EXP, e);
                ReportCriticalError(CoreLoc.Translated.ERR_STR_CREATING_FILE_EXP);
            }

            GC.Collect(); // this will force the collection of unreferenced 3D graphics
        }
       
        /// <summary>
        /// Same two-stage pattern and version gate as BSIPDF3D, sending bsiU3D_Convert instead.
        /// </summary>
        [CommandMethod(COMMAND_BSI_U3D, CommandFlags.Session)]  //Creates "Generate U3D..." command                                                               
        public void BSIU3D()
        {
            bool valid = (Application.Version.Major >= 20) && 
                         ((Application.Version.Major != 20) || 
                          (Application.Version.Minor != 0));
            if (m_bBBPbPub && valid)
            {
                PreConverter converter = null;
                try
                {
                    Document currentDoc = Application.DocumentManager.MdiActiveDocument;
                    converter = new PreConverter(currentDoc.Database, currentDoc.Editor);
                    converter.ExplodeDBText();
                    converter.SendCommand(COMMAND_BSI_U3D_MAIN);
                }
                finally
                {
                    converter?.UndoPreConvert();
                }
            }
        }
        
        /// <summary>
        /// Second-stage entry sent by BSIU3D.
        /// </summary>
        [CommandMethod(COMMAND_BSI_U3D_MAIN, CommandFlags.Session)]
        public void BSIU3D_CONVERT()
        {
            BSIU3D_private();
        }

        /// <summary>
        /// Same gating as the PDF path, but there is no PdfCreator or lock check. Export writes the
        /// U3D directly to _fileName, and the cancel flag is only stored in _isCancelled.
        /// </summary>
        private void BSIU3D_private()
        {
            try
            {
                _analytics?.EventTrack(AnalyticsCategory.AutoCad, "GenerateU3DFile");
                if (!PushbuttonPub.ShowRegister(AcadWinPtr, pbPluginType.PbPDF_PLUGIN_TYPE_NONE, false, $"{UtilitiesFactory.Worker.GetBrand().SubProductAcadPlugin} {Application.Version}"))
                {
                    return;
                }

                if (Cancel3DIfLayout())
                {
                    return;
                }

                _command = Command.U3D;
                using (SaveFileDialog newSaveFileDialog = new SaveFileDialog())
                {
                    // Unlike the PDF dialog, the suggested name already carries ".u3d".
                    newSaveFileDialog.FileName = Path.GetFileNameWithoutExtension(Application.DocumentManager.MdiActiveDocument.Name) +
                        FILE_TYPE_U3D;
                    newSaveFileDialog.DefaultExt = FILE_TYPE_U3D;
                    newSaveFileDialog.Filter = CoreLoc.Translated.StrU3DFilter;
                    if (newSaveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                        return;

                    _fileName = newSaveFileDialog.FileName;
                }
                _fileName = Path.ChangeExtension(_fileName, FILE_TYPE_U3D);

                _isCancelled = Export();
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(GetType().FullName + "." + new System.Diagnostics.StackFrame().GetMethod().Name + "()", CoreLoc.Translated.ERR_STR_CREATING_FILE_EXP, e);
                ReportCriticalError(CoreLoc.Translated.ERR_STR_CREATING_FILE_EXP);
            }

            GC.Collect(); // this will force the collection of unreferenced 3D graphics
        }

        /// <summary>
        /// Runs the export directly, with no PreConverter step, under the same 20.1-or-later gate.
        /// </summary>
        [CommandMethod(COMMAND_BSI_U3D_Clipboard, CommandFlags.Session)]   //Creates "Copy 3D file to clipboard..." command                                                              
        public void BSIU3DClipboard()
        {
            bool valid = (Application.Version.Major >= 20) && 
                         ((Application.Version.Major != 20) || 
                          (Application.Version.Minor != 0));
            if (m_bBBPbPub && valid)
            {
                BSIU3DClipboard_private();
            }
        }

        /// <summary>
        /// Exports to the temp folder and copies the result to the clipboard.
        /// </summary>
        private void BSIU3DClipboard_private()
        {
            try
            {
                _analytics?.EventTrack(AnalyticsCategory.AutoCad, "Copy3DToClipboard");
                if (!PushbuttonPub.ShowRegister(AcadWinPtr, pbPluginType.PbPDF_PLUGIN_TYPE_NONE, false, $"{UtilitiesFactory.Worker.GetBrand().SubProductAcadPlugin} {Application.Version}"))
                {
                    return;
                }

                if (Cancel3DIfLayout())
                {
                    return;
                }

                _command = Command.Clipboard;
                // For a drawing "Bracket.dwg", the target becomes "<temp path>\Bracket.u3d". A
                // later export of the same drawing name reuses that path.
                _fileName = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(Application.DocumentManager.MdiActiveDocument.Name));
                _fileName = Path.ChangeExtension(_fileName, FILE_TYPE_U3D);

                _isCancelled = Export();

                // The clipboard copy happens only when Export reports no cancel.
                if (!_isCancelled)
                {
                    Core.Utilities.Redline.U3DClipboardUtil.CopyToClipboard(_fileName);
                }
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(GetType().FullName + "." + new System.Diagnostics.StackFrame().GetMethod().Name + "()", CoreLoc.Translated.ERR_STR_CREATING_FILE_EXP, e);
                ReportCriticalError(CoreLoc.Translated.ERR_STR_CREATING_FILE_EXP);
            }

            GC.Collect(); // this will force the collection of unreferenced 3D graphics
        }

        /// <summary>
        /// Opens the 3D settings through SettingsManager, under the same version and m_bBBPbPub
        /// gate.
        /// </summary>
        [CommandMethod(COMMAND_BSI_SETTINGS, CommandFlags.Session)]
        public void BSISettings()
        {
            bool valid = (Application.Version.Major >= 20) && 
                         ((Application.Version.Major != 20) || 
                          (Application.Version.Minor != 0));
            if (m_bBBPbPub && valid)
            {
                BSISettings_private();
            }
        }

        private void BSISettings_private()
        {
            try
            {
                // The analytics event is tracked before the dialog opens, so it is counted even if
                // Set3DSettings throws.
                _analytics?.EventTrack(AnalyticsCategory.AutoCad, "Save3DSettings");
                SettingsManager settingsManager = new SettingsManager();
                settingsManager.Set3DSettings();
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(GetType().FullName + "." + new System.Diagnostics.StackFrame().GetMethod().Name + "()", CoreLoc.Translated.ERR_STR_DISPLAY_SETTINGS, e);
                ReportCriticalError(CoreLoc.Translated.ERR_STR_DISPLAY_SETTINGS);
            }
            GC.Collect(); // this will force the collection of unreferenced 3D graphics
        }

        /// <summary>
        /// Plots to PDF through m_oBBPbPub; a return value other than 1 is treated as failure.
        /// </summary>
        [CommandMethod(COMMAND_BSI_PDF, CommandFlags.Session)]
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
                _analytics?.EventTrack(AnalyticsCategory.AutoCad, "ConvertToPDF");
                // In layouts mode, the currently selected layouts are passed. An empty selection
                // falls back to the plain SaveToPDF call, as in the other mode.
                if (m_oBBPbPub.WhatToPlot() == PBPDFWhatToPlot.PDF_WHAT_TO_PLOT_LAYOUTS)
                {
                    string[] layoutList = Mirilix.AcadAddin.Common.Utilities.GetSelectedLayouts();
                    if (layoutList.Length != 0)
                    {
                        if (m_oBBPbPub.SaveToPDF(AcadWinPtr, layoutList) != 1)
                        {
                            CmdLineMessage(CoreLoc.Translated.ERR_STR_CREATING_FILE);
                        }
                    }
                    else if (m_oBBPbPub.SaveToPDF(AcadWinPtr) != 1)
                    {
                        CmdLineMessage(CoreLoc.Translated.ERR_STR_CREATING_FILE);
                    }
                }
                else if (m_oBBPbPub.SaveToPDF(AcadWinPtr) != 1)
                {
                    CmdLineMessage(CoreLoc.Translated.ERR_STR_CREATING_FILE);
                }

            }
            catch
            {
                ReportCriticalError(CoreLoc.Translated.ERR_STR_CREATING_FILE_EXP);
            }
        }

        /// <summary>
        /// Command-line save that asks two prompts and passes the answers to SaveToFileName.
        /// </summary>
        [CommandMethod(COMMAND_BSI_Save, CommandFlags.Session)]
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
                // Runs only with an active document and editor; otherwise the command silently
                // does nothing.
                if (Application.DocumentManager.MdiActiveDocument != null &&
                    Application.DocumentManager.Count > 0 &&
                    Application.DocumentManager.MdiActiveDocument.Editor != null)
                {
                    Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;

                    PromptStringOptions pso = new PromptStringOptions("\n" + CoreLoc.Translated.STR_PROPT_FOR_FILENAME + "[Y/N]:");
                    pso.AllowSpaces = false;
                    pso.DefaultValue = "N";

                    PromptResult pr = ed.GetString(pso);
                    if (pr.Status == PromptStatus.OK)
                    {
                        bool bUseBaseFileName = false;

                        // Any answer starting with "y" or "Y" selects the base-file-name option.
                        // For example, "yes" gives true, while "N" or an empty reply gives false.
                        if (!string.IsNullOrEmpty(pr.StringResult))
                            bUseBaseFileName = pr.StringResult.ToLower().StartsWith("y");

                        PromptStringOptions psoFN = new PromptStringOptions("\n" + CoreLoc.Translated.STR_ENTER_FILENAME);
                        psoFN.AllowSpaces = true;
                        // The default reply is the drawing name with ".pdf", for example
                        // "Bracket.pdf". Spaces are allowed here, unlike in the Y/N prompt.
                        psoFN.DefaultValue = System.IO.Path.GetFileNameWithoutExtension(Application.DocumentManager.MdiActiveDocument.Name) + FILE_TYPE;

                        PromptResult prFN = ed.GetString(psoFN);
                        if (prFN.Status == PromptStatus.OK)
                        {
                            // Splits the reply into folder and file. "C:\out\a.pdf" gives "C:\out"
                            // and "a.pdf"; a bare "a.pdf" gives an empty folder string.
                            string dir = System.IO.Path.GetDirectoryName(prFN.StringResult);
                            string file = System.IO.Path.GetFileName(prFN.StringResult);

                            if (m_oBBPbPub.SaveToFileName(AcadWinPtr, dir, file, bUseBaseFileName) != 1)
                            {
                                CmdLineMessage(CoreLoc.Translated.ERR_STR_CREATING_FILE);
                            }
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
        /// Opens the blueprint view through m_oBBPbPub when the gate flag is set.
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
                {
                    CmdLineMessage(CoreLoc.Translated.ERR_STR_MIRILIX_EXPRESS);
                }
            }
            catch
            {
                ReportCriticalError(CoreLoc.Translated.ERR_STR_MIRILIX_EXPRESS_EXP);
            }
        }

        /// <summary>
        /// Opens the general settings dialog through m_oBBPbPub; a result other than 1 prints an
        /// error line.
        /// </summary>
        [CommandMethod(COMMAND_BSI_SET, CommandFlags.Session)]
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

                _analytics?.EventTrack(AnalyticsCategory.AutoCad, "SaveSettings");

                if (m_oBBPbPub.ShowSettings(AcadWinPtr) != 1)
                {
                    CmdLineMessage(CoreLoc.Translated.ERR_STR_DISPLAY_SETTINGS);
                }
            }
            catch
            {
                ReportCriticalError(CoreLoc.Translated.ERR_STR_DISPLAY_SETTINGS_EXP);
            }
        }

        /// <summary>
        /// Opens the batch dialog; the public command name maps to BSIBatchRedux_private.
        /// </summary>
        [CommandMethod(COMMAND_BSI_BATCH, CommandFlags.Session)]
        public void BSIBatch()
        {
            if (m_bBBPbPub)
            {
                BSIBatchRedux_private();
            }
        }

        private void BSIBatchRedux_private()
        {
            try
            {
                if (m_oBBPbPub.ShowBatchRedux(AcadWinPtr) != 1)
                {
                    CmdLineMessage(CoreLoc.Translated.ERR_STR_DISPLAYING_BATCH);
                }
            }
            catch
            {
                ReportCriticalError(CoreLoc.Translated.ERR_STR_DISPLAYING_BATCH_EXP);
            }
        }

        /// <summary>
        /// Shows help through ShowHelp2, which, unlike the other dialog calls, takes no owner
        /// window.
        /// </summary>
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
                if (m_oBBPbPub.ShowHelp2() != 1)
                {
                    CmdLineMessage(CoreLoc.Translated.ERR_STR_DISPLAYING_HEPLFILE);
                }
            }
            catch
            {
                ReportCriticalError(CoreLoc.Translated.ERR_STR_DISPLAYING_HEPLFILE_EXP);
            }
        }


        /// <summary>
        /// Shows the about screen owned by the AutoCAD main window.
        /// </summary>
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
                if (m_oBBPbPub.ShowAbout(AcadWinPtr) != 1)
                {
                    CmdLineMessage(CoreLoc.Translated.ERR_STR_DISPLAYING_ABOUT_SCREEN);
                }
            }
            catch
            {
                ReportCriticalError(CoreLoc.Translated.ERR_STR_DISPLAYING_ABOUT_SCREEN_EXP);
            }
        }

        /// <summary>
        /// Shows the log through the static PushbuttonPub.ShowLog rather than the m_oBBPbPub
        /// instance.
        /// </summary>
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
                if (PushbuttonPub.ShowLog() != 1)
                {
                    CmdLineMessage(CoreLoc.Translated.ERR_STR_DSIPLAYING_LOG);
                }
            }
            catch
            {
                ReportCriticalError(CoreLoc.Translated.ERR_STR_DSIPLAYING_LOG_EXP);
            }
        }
        #endregion

        /// <summary>
        /// Echoes a non-empty message to the command line first, then always shows the same
        /// localized critical-error box; null or empty skips only the echo.
        /// </summary>
        private void ReportCriticalError(string pErrMsg)
        {
            if(string.IsNullOrEmpty(pErrMsg) == false)   
                CmdLineMessage(pErrMsg);
            System.Windows.Forms.MessageBox.Show(CoreLoc.Translated.STR_CRITICAL_ERROR_MSG,
                                                 CoreLoc.Translated.STR_CRITICAL_ERROR_TITLE,
                                                 System.Windows.Forms.MessageBoxButtons.OK,
                                                 System.Windows.Forms.MessageBoxIcon.Error);
        }

        /// <summary>
        /// Static, so other classes can call it without an instance. Text is written only when an
        /// active document with an editor exists. Any exception is swallowed, so this method is
        /// itself never a source of failure while reporting errors.
        /// </summary>
        public static void CmdLineMessage(string str)
        {
            try
            {
                if (Application.DocumentManager.MdiActiveDocument != null &&
                    Application.DocumentManager.Count > 0 &&
                    Application.DocumentManager.MdiActiveDocument.Editor != null)
                {
                    Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(str);

                }
            }
            catch
            {
            } 
        }
        #region Reg_Entry methods

        /// <summary>
        /// Returns null when the subkey is missing or the value is absent or not a string, because
        /// of the "as string" cast.
        /// </summary>
        private string GetRegString(Microsoft.Win32.RegistryKey pRootKey, string pSubKey, string pKeyName)
        {
            string sValue = null;
            Microsoft.Win32.RegistryKey oRegKey = pRootKey.OpenSubKey(pSubKey);
            if (oRegKey != null)
            {
                sValue = oRegKey.GetValue(pKeyName) as string;
                oRegKey.Close();
            }
            return sValue;
        }

        /// <summary>
        /// Opens the subkey writable and does nothing if it does not exist; it never creates keys.
        /// </summary>
        private void SetRegString(Microsoft.Win32.RegistryKey pRootKey, string pSubKey, string pKeyName, string pValue)
        {
            Microsoft.Win32.RegistryKey oRegKey = pRootKey.OpenSubKey(pSubKey, true);
            if (oRegKey != null)
            {
                oRegKey.SetValue(pKeyName, pValue);
                oRegKey.Close();
            }
        }
        #endregion Reg_Entry methods

        /// <summary>
        /// An install needs two things. First, HKLM "Software\Mirilix Software\&lt;year&gt;\" must
        /// hold an InstallFolder string. Second, the HKCU key
        /// "Software\Autodesk\AutoCAD\&lt;CurVer&gt;\&lt;CurVer&gt;\Applications\PushbuttonPDF&lt;year&gt;"
        /// must exist. Both CurVer values are read one level after another. Any failure, including
        /// a Remove value that is not a DWORD, leaves the flag false.
        /// </summary>
        private void CheckPluginInstalled()
        {
            bool bPluginInstalled = false;
            try
            {
                // The HKLM key path ends in a backslash, for example "Software\Mirilix Software\"
                // + year + "\".
                string subKey = MIRILIX_SOFTWARE_FOLDER + ADDIN_YEAR + "\\";
                if (null == GetRegString(Microsoft.Win32.Registry.LocalMachine, subKey, INSTALL_FOLDER))
                {
                    m_bIsPluginInstalled = false;
                    return;
                }

                subKey = AUTOCAD_FOLDER;
                // The first CurVer under the AutoCAD key names the next subkey, whose own CurVer
                // names the level below it. With values A and B, the path becomes
                // "Software\Autodesk\AutoCAD\A\B\Applications\PushbuttonPDF" + year. A null value
                // joins as an empty segment.
                string sEngine = GetRegString(Microsoft.Win32.Registry.CurrentUser, subKey, CURRENT_VERSION_KEY);
                subKey += "\\" + sEngine;
                string sVersion = GetRegString(Microsoft.Win32.Registry.CurrentUser, subKey, CURRENT_VERSION_KEY);
                subKey += "\\" + sVersion + APPLICATIONS_PBPDF_LOCATION + ADDIN_YEAR;
                Microsoft.Win32.RegistryKey prodKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(subKey);
                if (prodKey != null)  //Check the registry for the LOAD Flag
                {
                    // The assignment to true is overwritten at once; the outcome rests only on the
                    // Remove value, where 0 or absent means installed and any other integer means
                    // not installed.
                    bPluginInstalled = true;
                    bPluginInstalled = ((int)prodKey.GetValue(REMOVE, 0) == 0);
                    prodKey.Close();
                }
            }
            catch
            {
                bPluginInstalled = false;
            }
            m_bIsPluginInstalled = bPluginInstalled;
        }

        /// <summary>
        /// Fills in the view direction if no DocumentActivated event has captured one yet, falling
        /// back to (1,1,1) when there is no current view. It then runs DoProcessGenerateU3DFile
        /// under the progress dialog. The cancel result comes back through the shared _isCancelled
        /// field, which the callback writes and this method reads inside the using block.
        /// </summary>
        private bool Export()
        {
            bool isCancel;
            if (m_daInitViewDirection.IsZeroLength())
            {
                ViewTableRecord liveView = Application.DocumentManager.MdiActiveDocument?.Editor?.GetCurrentView();
                m_daInitViewDirection = liveView != null ? liveView.ViewDirection : new Vector3d(1, 1, 1);
            }
            using (var progress = Dialogs.FormProgressAcad.ProgressShow(new WinWrapper(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle), 
                       DoProcessGenerateU3DFile, CoreLoc.Translated.STR_GENERATING_U3D))
            {
                isCancel = _isCancelled;
            }
            return(isCancel);
        }

        /// <summary>
        /// Progress callback run by the dialog. A status that is not an IProgressCallback returns
        /// at once and leaves _isCancelled unchanged, so Export then returns whatever the previous
        /// command left there.
        /// </summary>
        private void DoProcessGenerateU3DFile(object status)
        {
            if (!(status is Core.Utilities.GUI.IProgressCallback iStatus))
            {
                return;
            }

            // Result starts at 0 and is set to 1 only after End. An exception from Exporter.Run
            // therefore leaves Result at 0.
            iStatus.Result = 0;
            iStatus.Begin(0, 100);

            Document currentDoc = Application.DocumentManager.MdiActiveDocument;
            // Hands the Exporter the shared state that the calling command prepared: the target
            // file, the command kind and the captured view direction.
            Exporter exporter = new Exporter(currentDoc.Database,
                                             currentDoc.Editor,
                                             m_daInitViewDirection,
                                             _fileName,
                                             _command,
                                             iStatus);
            _isCancelled = exporter.Run();
            iStatus.End();
            iStatus.Result = 1;
        }
    }
}
