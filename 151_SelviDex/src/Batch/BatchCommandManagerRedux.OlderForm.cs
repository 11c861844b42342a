/*
 * Queues batch commands (open, close, begin save, plot, end save, and their distillery variants)
 * and then runs them in order against the host application's documents. Callers enqueue work
 * through OpenDoc, CloseDoc, SaveAs_Begin, PlotDoc and SaveAs_End. Show runs the batch wizard and
 * then ProcessCommands. ProcessCommands backs up the global conversion settings, builds page
 * mappings, and drains the queue through ProcessCommand. It then restores the settings. Plotting
 * itself happens in Plugin_OnDocActivate, which is subscribed to the plugin's document event. Page
 * setups are switched before each plot and restored afterwards. Output pages gather in one PubDoc
 * from begin save until end save, and the current command is shared through m_oCommand.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using Mirilix.Core.Analytics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interop;
using Mirilix.Core.Utilities.Plugin;
using Mirilix.Plugin.Localization;
using SelviDex.GUI.Express;
using System.Windows.Forms;
using Mirilix.Core.Utilities.SettingsV2;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SelviDex.Batch
{
    public class BatchCommandManagerRedux : IBatchCommandManager
    {
        #region VARS

        /// <summary>
        /// Prefix for log entries, so a failure in getOpenDocX is logged under
        /// "Batch.BatchCmdMan.getOpenDocX()".
        /// </summary>
        private const string CLASS_NAME = "Batch.BatchCmdMan.";
        /// <summary>
        /// Matched against lowercased names. In Show, a product name equal to this turns
        /// page-by-page mode off. In ConvertWithDistillery, a process name containing this or
        /// WORD_NAME makes an unopened document get opened view-only and closed again afterwards.
        /// </summary>
        private const string EXCEL_NAME = "excel";
        private const string WORD_NAME = "winword";
        private PushbuttonPub m_PushbuttonPub = null;

        /// <summary>
        /// Wizard form, created anew on each Show through the factory or as BatchPlotFormRedux, and
        /// set back to null when Show ends. PageSetupSwitch uses its Handle as the dialog owner
        /// when pDisplay is true, so it must be set at that point.
        /// </summary>
        private IBatchPlotForm m_oBatchPlotForm = null;
        private BatchOptionsForm m_oBatchOptionsForm = null;
        private GalviTropressForm m_oGalviTropressForm = null;
        private BatchOverwriteForm m_oBatchOverwriteForm = null;
        /// <summary>
        /// Progress form; it is only touched while m_bShowProcess is true.
        /// </summary>
        private BatchProcessForm m_oBatchProcessForm = null;
        /// <summary>
        /// Owner window handle taken from Show. A value of -1 makes the wizard appear in the
        /// taskbar and own the plugin itself. processSave_End and GetUpdatedHwnd replace it with
        /// the plugin's Hwnd when it no longer names a window.
        /// </summary>
        private IntPtr m_iHwnd = IntPtr.Zero;

        /// <summary>
        /// Static, so the path loaded by the most recently constructed instance is the one that the
        /// static ShowHelp uses.
        /// </summary>
        private static String m_sHelpFilePath = "";
        
        /// <summary>
        /// When true, each filtered sheet gets its own page setup switch, plot call and stamping.
        /// When false, one switch is made for the first sheet and all sheets are plotted in one
        /// call. Show forces it to false when the product name equals EXCEL_NAME.
        /// </summary>
        private bool m_bPageByPageMode;
        private bool m_bShowGlobalBookmarksButton;

        /// <summary>
        /// FIFO of pending commands. Only the public enqueue methods add to it. Only ProcessCommand
        /// removes from it, called from ProcessCommands or from ProcessPlotDocPeek, and the queue
        /// is cleared when ProcessCommands finishes.
        /// </summary>
        private Queue<BatchCommand> m_oCmdQueue = null;
        /// <summary>
        /// Both SaveAs_Begin and SaveAs_End add the output name here. ProcessCommand dequeues one
        /// only while m_sCurrentFileName is null, so the queue supplies a fallback output name for
        /// plots that run outside a begin/end pair.
        /// </summary>
        private Queue<string> m_oFileNameQueue = null;
        /// <summary>
        /// Expected output files for the run. With a GalviTropressForm they are deleted before the
        /// run, and each must exist afterwards for Submit to be called.
        /// </summary>
        private List<string> m_oFileNameList = null;
        /// <summary>
        /// Document that was active when Show began. closeDocX refuses to close it unless the
        /// plugin is a child app.
        /// </summary>
        private ANativeDoc m_oBatchStartDoc = null;

        /// <summary>
        /// Progress dialog switch, settable through ShowProcess. ProcessCommands forces it to false
        /// when the queue holds one command or none.
        /// </summary>
        private bool m_bShowProcess = false;

        /// <summary>
        /// The six backup fields below are filled by SetBatchEnviroment and written back by
        /// ResetBatchEnviroment. m_obackupJobOpts is also handed to the distillery in
        /// BeginDistillery.
        /// </summary>
        private bool m_bbackupOpenInReader = false;
        private bool m_bbackupDeletePSFile = false;
        private string m_sbackupDefaultFileType;
        private int m_ibackupColorDepth;
        private int m_ibackupLineRes = 0;
        private JobOpts m_obackupJobOpts = null;

        /// <summary>
        /// PlotFileData of the latest SaveAs_Begin. SaveAs_End reads its ID and path and then nulls
        /// it, so every SaveAs_End needs a SaveAs_Begin before it. processSave_Begin and
        /// BeginDistillery overwrite it while running, and Show reads its FileExt for analytics.
        /// </summary>
        private PlotFileData m_oPlotFile = null;
        /// <summary>
        /// Extra stamps applied to every plotted page on top of each drawing's own stamps; set
        /// through SetStamps.
        /// </summary>
        private HashSet<BatchStampData> m_oStamps = null;
        private BatchBookmarksData m_oBookmarks = null;

        /// <summary>
        /// One restore record per document touched by the last PageSetupSwitch, in the same order
        /// as its switch data. PageSetupRestore replays these records, and UpdatePageSetup relies
        /// on the matching indexes.
        /// </summary>
        private List<PageSetupRetoreData> m_oRestorePageSetup = null;

        /// <summary>
        /// Set to true at the start of each ProcessCommands. Once the progress form's Check returns
        /// true, the &amp;= keeps it false, so every remaining command is marked CMD_CANCEL instead
        /// of run.
        /// </summary>
        private bool m_bDoProcess = false;
        /// <summary>
        /// Result of GalviTropressForm.Start. It decides whether the order is submitted or
        /// cancelled after the queue drains.
        /// </summary>
        private bool m_bBbExpressRet = false;
        private XmlTextWriter m_XmlW = null;

        /// <summary>
        /// Output file name passed to PlotLayoutToPubDoc. BATCH_BEGIN_SAVE sets it, BATCH_END_SAVE
        /// clears it, and ProcessCommands resets it to null.
        /// </summary>
        private String m_sCurrentFileName = null;

        /// <summary>
        /// Output document that collects plotted pages. It is created by processSave_Begin or
        /// BeginDistillery, and processSave_End saves it and nulls it.
        /// </summary>
        private PubDoc m_oPubDoc = null;
        /// <summary>
        /// Command currently being handled, or null between commands. ProcessPlotDocPeek saves and
        /// restores it around nested processing.
        /// </summary>
        private BatchCommand m_oCommand = null;
        /// <summary>
        /// Page mapping per output file name, matched case-insensitively, so "A.pdf" and "a.pdf"
        /// share one mapping. PreProcessCommands builds it before the queue is drained.
        /// </summary>
        private Dictionary<string, BatchPageMapping> m_oPageMapping = null;

        /// <summary>
        /// Last wizard result, exposed through DialogResult. Show sets it to Retry when an
        /// exception escapes.
        /// </summary>
        private DialogResult m_eDialogResult;

        private IBatchPlotFormFactory _batchPlotFormFactory { get; set; }

        #endregion

        #region PROPERTIES

        public PushbuttonPub PbPub
        {
            get { return m_PushbuttonPub; }
        }
        #endregion

        #region PUBLIC

        /// <summary>
        /// Subscribes Plugin_OnDocActivate to the plugin's document event. A
        /// BatchCompatibilityLevel of 1 uses OnDocActivate and any other value uses OnDocOpen. The
        /// handler filters on the current command, so events fired outside a plot command do
        /// nothing.
        /// </summary>
        internal BatchCommandManagerRedux(PushbuttonPub pPbPub, IBatchPlotFormFactory pBatchPlotFormFactory = null)
        {
            m_PushbuttonPub = pPbPub;

            m_oBatchOptionsForm = new BatchOptionsForm(this);
            m_oBatchOverwriteForm = new BatchOverwriteForm(this);
            m_oBatchProcessForm = new BatchProcessForm();
            m_oGalviTropressForm = null;

            // Commands and file names to operate on...
            m_oCmdQueue = new Queue<BatchCommand>();
            m_oFileNameQueue = new Queue<string>();
            m_oFileNameList = new List<string>();
            m_oRestorePageSetup = new List<PageSetupRetoreData>();

            if (PushbuttonPub.BatchCompatibilityLevel == 1)
            {
                m_PushbuttonPub.Plugin.OnDocActivate +=
                   new OnDocEventDelegate(Plugin_OnDocActivate);
            }
            else
            {
                m_PushbuttonPub.Plugin.OnDocOpen +=
                   new OnDocEventDelegate(Plugin_OnDocActivate);
            }

            m_oPageMapping = new Dictionary<string, BatchPageMapping>(StringComparer.CurrentCultureIgnoreCase);

            // Help file to browse to...
            m_sHelpFilePath = m_PushbuttonPub.Plugin.GetHelpFile();
            _batchPlotFormFactory = pBatchPlotFormFactory;
        }

        public string GetDefaultLayout()
        {
            // Passes the options form's value through unchanged.
            return m_oBatchOptionsForm.GetDefaultLatout();
        }

        public string GetDefaultPageSetup()
        {
            return m_oBatchOptionsForm.GetDefaultPageSetup();
        }

        #endregion

        #region PROCESSING
        private ANativeDoc getOpenDocX(string pFileName)
        {
            // Returns null when there is no PushbuttonPub or when the lookup throws; the exception
            // is logged.
            ANativeDoc oADoc = null;
            try
            {
                if (m_PushbuttonPub != null)
                {
                    oADoc = m_PushbuttonPub.Plugin.GetDocByName(pFileName, false);
                }
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "getOpenDocX()", pFileName, oEx);
            }
            return oADoc;
        }

        private ANativeDoc openDocX(string pFileName, bool pViewOnly)
        {
            // Reuses a document that is already open before asking the plugin to open it. Null
            // means neither worked, and any exception is logged rather than thrown.
            ANativeDoc oADoc = null;
            try
            {
                if (m_PushbuttonPub != null)
                {
                    oADoc = getOpenDocX(pFileName);
                    if (oADoc == null)
                    {
                        oADoc = m_PushbuttonPub.Plugin.OpenDoc(pFileName, pViewOnly);
                    }
                }

            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "openDocX()", pFileName, oEx);
            }
            return oADoc;
        }

        private bool closeDocX()
        {
            try
            {
                // BFlag here is the save flag given to CloseDoc. A document that is not open
                // counts as closed (true). The batch start document is left open unless the plugin
                // is a child app, which returns false, and ProcessCommand turns that into a "could
                // not close" error.
                if (m_PushbuttonPub != null)
                {
                    ANativeDoc oADoc = getOpenDocX(m_oCommand.FileName);

                    // If no open doc - return...
                    if (oADoc == null)
                        return true;

                    if (oADoc != null)
                    {
                        // If the close call is for the first file open and we are not child app - close it...
                        if (oADoc != m_oBatchStartDoc || m_PushbuttonPub.IsChildApp)
                        {
                            oADoc.CloseDoc(m_oCommand.BFlag);
                            return true;
                        }
                    }
                }

            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "closeDocX()", null, oEx);
            }
            return false;
        }

        private bool processOpen()
        {
            // BFlag here is the view-only flag given to OpenDoc; the result is true when a
            // document handle came back.
            ANativeDoc oADoc = openDocX(m_oCommand.FileName, m_oCommand.BFlag);
            return oADoc != null;
        }


        /**
         * doIt
         */
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void Plugin_OnDocActivate(string pFileName)
        {
            // Runs only for the current BATCH_PLOT_DOC command while it is still CMD_START and the
            // event names its file (case-insensitive). Every other activation, including the
            // repeated ones fired during plotting, falls through untouched.
            if (m_oCommand != null && m_oCommand.Command == BatchCommandEnum.BATCH_PLOT_DOC && m_oCommand.CommandState == BatchCommandState.CMD_START
                && String.Compare(pFileName, m_oCommand.FileName, true) == 0)
            {
                try
                {
                    PushbuttonPub.log.Begin(CLASS_NAME + "processPlotDoc");
                    ANativeDoc oADoc = getOpenDocX(m_oCommand.FileName);
                    if (oADoc == null)
                    {
                        // File could not be found...
                        m_oCommand.SetErrorState(String.Format(CoreLoc.Translated.BatchErrMsgFileNotFound, m_oCommand.FileName));
                        return;
                    }

                    // Change command state - so that the 1st calling of this func is only processed - the program will continue to 'activate' the doc during processing...
                    m_oCommand.CommandState = BatchCommandState.CMD_PROCESSING;

                    // Param must be a CADDrawingData; any other type throws here and is turned
                    // into an error state by the catch.
                    var oCADDrawing = (CADDrawingData)m_oCommand.Param;
                    string pLayout = oCADDrawing.Layout;
                    string pPageSetupName = oCADDrawing.PlotSetup;
                    string[] pCustomSettings = null;
                    // PlotDoc joins the settings with a '|' after each item, so {"A","B"} arrives
                    // as "A|B|" and splits into "A", "B" and an empty last entry.
                    if (!string.IsNullOrEmpty(oCADDrawing.PlotSettings))
                        pCustomSettings = oCADDrawing.PlotSettings.Split('|');

                    bool pSilentPlot = m_oBatchOptionsForm.Data.GetBool("SilentPlot");

                    AddToPubDocResultEnu pbPlotResult = AddToPubDocResultEnu.pbAddToPubDocSuccessful;

                    // One copy of the job options is taken per plot, and each PlotLayoutToPubDoc
                    // call gets a further Copy, so one call cannot change the options of the next.
                    JobOpts pJobOpts = m_PushbuttonPub.Plugin.GlobalConversionSettings.GetJobOptsCopy();

                    // With page-by-page mode, sheets ["L1","L2"] give two switch/plot/stamp
                    // rounds, and the first failing round stops the rest.
                    List<string> filteredSheets = oADoc.FilterSheets(pLayout);

                    if (m_bPageByPageMode)
                    {
                        // PageSetup Switch
                        foreach (String sSheetName in filteredSheets)
                        {
                            // PageSetupSwitch returns the DialogResult as an int. Without display
                            // that stays 0 on success, so any nonzero value, including the 3
                            // returned on exception, counts as failure.
                            if (PageSetupSwitch(oADoc, oCADDrawing, sSheetName, ref pPageSetupName, ref pCustomSettings, false) != 0)
                            {
                                m_oCommand.SetErrorState(CoreLoc.Translated.BatchErrMsgCouldNotProcessPageSetupSwitch);
                                break;
                            }

                            // Plot Doc
                            pbPlotResult = oADoc.PlotLayoutToPubDoc(m_oPubDoc, new String[] { sSheetName }, pJobOpts.Copy(), pSilentPlot, false, m_XmlW, m_sCurrentFileName);

                            // Stamping runs before the plot result is checked, so a failed plot is
                            // still stamped before the loop breaks.
                            if (m_oStamps != null)
                            {
                                foreach (BatchStampData oStampData in m_oStamps)
                                {
                                    oStampData.StampDoc(m_oPubDoc);
                                }
                            }

                            if (oCADDrawing.Stamps != null)
                            {
                                foreach (BatchStampModel oStampData in oCADDrawing.Stamps)
                                {
                                    oStampData.StampDoc(m_oPubDoc);
                                }
                            }

                            // Results below zero and results above pbAddToPubDocSuccessful are
                            // both turned into an error message, so only the exact success value
                            // lets the loop continue.
                            if (pbPlotResult < 0)
                            {
                                m_oCommand.SetErrorState(oADoc.EnumToString(pbPlotResult));
                                break;
                            }

                            if (pbPlotResult > AddToPubDocResultEnu.pbAddToPubDocSuccessful)
                            {
                                m_oCommand.SetErrorState(oADoc.EnumToString(pbPlotResult));
                                break;
                            }
                        }
                    }
                    else
                    {
                        // PageSetup Switch
                        if (PageSetupSwitch(oADoc, oCADDrawing, filteredSheets[0], ref pPageSetupName, ref pCustomSettings, false) != 0)
                        {
                            m_oCommand.SetErrorState(CoreLoc.Translated.BatchErrMsgCouldNotProcessPageSetupSwitch);
                        }
                        else
                        {
                            // Plot Doc
                            String[] oSheets = new String[filteredSheets.Count];
                            for (int i = 0; i < filteredSheets.Count; i++)
                            {
                                oSheets[i] = filteredSheets[i];
                            }

                            pbPlotResult = oADoc.PlotLayoutToPubDoc(m_oPubDoc, oSheets, pJobOpts.Copy(), pSilentPlot, false, m_XmlW, m_sCurrentFileName);

                            // Each stamp is applied to page indexes 0 to Count-1, one per sheet
                            // plotted by the single call above.
                            if (m_oStamps != null)
                            {
                                foreach (BatchStampData oStampData in m_oStamps)
                                {
                                    for (int i = 0; i < filteredSheets.Count; i++)
                                    {
                                        oStampData.StampDoc(m_oPubDoc, i);
                                    }
                                }
                            }

                            if (oCADDrawing.Stamps != null)
                            {
                                foreach(BatchStampModel oStampData in oCADDrawing.Stamps)
                                {
                                    for (int i = 0; i < filteredSheets.Count; i++)
                                    {
                                        oStampData.StampDoc(m_oPubDoc, i);
                                    }
                                }
                            }

                            if (pbPlotResult < 0)
                            {
                                m_oCommand.SetErrorState(oADoc.EnumToString(pbPlotResult));
                            }
                            else if (pbPlotResult > AddToPubDocResultEnu.pbAddToPubDocSuccessful)
                            {
                                m_oCommand.SetErrorState(oADoc.EnumToString(pbPlotResult));
                            }
                        }
                    }
                }
                catch (Exception oEx)
                {
                    m_oCommand.SetErrorState(String.Format(CoreLoc.Translated.BatchErrMsgException, oEx.Message));
                    PushbuttonPub.log.Err(null, null, oEx);
                }
                finally
                {
                    // The log entry closes with the command's error message, which is empty or
                    // null on success.
                    PushbuttonPub.log.End(m_oCommand.ErrorMessage);

                    // Restore any PageSettings... who cares if error occurs here - shouldnt effect processing..
                    if (!PageSetupRestore() && m_oCommand.CommandState != BatchCommandState.CMD_ERROR)
                    {
                        m_oCommand.SetErrorState(CoreLoc.Translated.BatchErrMsgCouldNotRestorePageSetup);
                    }

                    m_oPubDoc.BreweryPsDoc.InitializeDocInfo();
                }
                // Once this plot is done, other queued plots of the same file are processed right
                // away while the document is still active.
                ProcessPlotDocPeek();
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private bool processPlotDoc()
        {
            try
            {
                // When the document is open and active, the plot runs directly through the event
                // handler. Otherwise the document is closed, reopened and closed again, and the
                // plot work itself stays in Plugin_OnDocActivate, which is subscribed to the
                // plugin's document events.
                ANativeDoc oADoc = getOpenDocX(m_oCommand.FileName);
                if (oADoc != null && oADoc.IsActive)
                {
                    Plugin_OnDocActivate(oADoc.FullName);
                }
                else
                {
                    // * This will probaly never get caled! *

                    // If the doc is already open then close it...
                    if (oADoc != null)
                    {
                        oADoc.CloseDoc(false);
                    }

                    // Open the doc...
                    oADoc = openDocX(m_oCommand.FileName, m_oCommand.BFlag);
                    if (oADoc != null)
                    {
                        // Close the doc - (it will automatically be open...)
                        oADoc.CloseDoc(false);
                    }
                    else
                    {
                        // File could not be found...
                        m_oCommand.SetErrorState(String.Format(CoreLoc.Translated.BatchErrMsgCouldNotOpenFile, m_oCommand.FileName));
                    }
                }
                // Success is judged by the command state, which the handler has set by the time it
                // returns.
                return m_oCommand.CommandState != BatchCommandState.CMD_ERROR;

            }
            catch (Exception oEx)
            {
                m_oCommand.SetErrorState(String.Format(CoreLoc.Translated.BatchErrMsgException, oEx.Message));
                PushbuttonPub.log.Err(CLASS_NAME + "processPlotDoc()", null, oEx);
            }
            return false;

        }

        /// <summary>
        /// Guards against re-entry: ProcessCommand can call processPlotDoc, whose handler calls
        /// this method again.
        /// </summary>
        private bool m_bPeeking = false;
        /// <summary>
        /// Drains queued commands while the front one is not OPEN or CLOSE. Plot commands count
        /// only when they name the same file, with at most BatchMaxProcessCount of them. For
        /// example, after plotting "a", the queue [PLOT a, END_SAVE, CLOSE a] runs the plot and the
        /// end save and then stops at CLOSE. A plot of another file stops the lookahead without
        /// processing it.
        /// </summary>
        private void ProcessPlotDocPeek()
        {
            if (!m_bPeeking && m_oCmdQueue != null)
            {
                int iCount = 0;
                m_bPeeking = true;
                BatchCommand oSaveCommand = m_oCommand;
                try
                {
                    while (m_oCmdQueue.Count > 0)
                    {
                        var oCommand = m_oCmdQueue.Peek();
                        // A null entry or reaching the count limit ends the lookahead by break, so
                        // the finally block still restores the saved command.
                        if (oCommand == null || iCount >= PushbuttonPub.BatchMaxProcessCount)
                            break;
                        switch (oCommand.Command)
                        {
                            case BatchCommandEnum.BATCH_OPEN:
                            case BatchCommandEnum.BATCH_CLOSE:
                                return;
                            case BatchCommandEnum.BATCH_PLOT_DOC:
                                if (oCommand.FileName == oSaveCommand.FileName)
                                    ++iCount;
                                else
                                    return;
                                break;
                        }

                        // Can't break out of switch so ... just call it and continue...
                        ProcessCommand();
                    }
                }
                catch (Exception oEx)
                {
                    PushbuttonPub.log.Err("SelviDex.Batch.BatchCommandManagerRedux.ProcessPlotDocPeek", null, oEx);
                }
                finally
                {
                    // ProcessCommand sets m_oCommand to null, so the outer command is put back for
                    // the callers up the stack that still read its state.
                    m_oCommand = oSaveCommand;
                    m_bPeeking = false;
                }
            }
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private bool processSave_Begin()
        {
            try
            {
                // Starts a fresh output document and copies the plot file's values into the global
                // conversion settings before the plugin is told a save begins. Param must be a
                // PlotFileData.
                m_oPubDoc = new PubDoc(null);
                AConversionSettings oSettings = m_PushbuttonPub.Plugin.GlobalConversionSettings;

                // Transfer plot command values to the conversion settings...
                m_oPlotFile = (PlotFileData)m_oCommand.Param;
                m_oPlotFile.CopyTo(oSettings);
                oSettings.Update();

                m_PushbuttonPub.Plugin.OnSaveAsBeginStub(m_oPlotFile?.FileName);
                return true;
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "processSave_Begin", null, oEx);
            }
            // Reached only after an exception, which is logged; ProcessCommand then sets the
            // "could not begin save" error.
            return false;
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private bool processSave_End()
        {
            try
            {
                // A null output document means no begin save ran or it failed, so there is nothing
                // to save.
                if (m_oPubDoc == null)
                {
                    m_oCommand.SetErrorState(String.Format(CoreLoc.Translated.BatchErrMsgCouldNotBeginSaveOfFile, m_oCommand.FileName));
                    return false;
                }

                string pFileName = m_oCommand.FileName;

                bool pSilentPlot = m_oBatchOptionsForm.Data.GetBool("SilentPlot");

                // With a GalviTropressForm the output goes into its OrderTempDir. For example,
                // "D:\jobs\plan.abc" becomes "<OrderTempDir>\plan.pdf" when PDFOnly is set and
                // "<OrderTempDir>\plan.abc" otherwise.
                if (m_oGalviTropressForm != null)
                {
                    if (m_oGalviTropressForm.PDFOnly)
                    {
                        pFileName = m_oGalviTropressForm.OrderTempDir + "\\" + System.IO.Path.GetFileNameWithoutExtension(m_oCommand.FileName) + ".pdf";
                    }
                    else
                    {
                        pFileName = m_oGalviTropressForm.OrderTempDir + "\\" + System.IO.Path.GetFileName(m_oCommand.FileName);
                    }
                }

                m_PushbuttonPub.Plugin.OnSaveAsNotifyStub(m_oPubDoc);

                AConversionSettings oSettings = m_PushbuttonPub.Plugin.GlobalConversionSettings;
                // Confirm window is visable..
                if (!User32.IsWindow(m_iHwnd))
                {
                    PushbuttonPub.log.Debug(null, "Batch.BatchCmdMan.processSave_End: Updating/refreshing the current window handle.");
                    m_iHwnd = m_PushbuttonPub.Plugin.Hwnd;
                    m_PushbuttonPub.Plugin.Owner = new WinWrapper(m_iHwnd);
                    if (!User32.IsWindow(m_iHwnd))
                    {
                        PushbuttonPub.log.Warn(null, "Batch.BatchCmdMan.processSave_End: Refreshed current window handle is still invalid.");
                    }
                }

                bool bOpenInViewer = oSettings.GetBool("OpenInViewer");
                // OnSaveAsEndStub is called whatever the result; any result other than
                // pbPdfSaveAsSuccessful is turned into an error message.
                PbSaveAsResultEnu pbSaveAsResult = m_oPubDoc.SaveAsEx(m_iHwnd, pFileName, oSettings.AppName, false, bOpenInViewer, true);
                m_PushbuttonPub.Plugin.OnSaveAsEndStub(pFileName);
                if (pbSaveAsResult != PbSaveAsResultEnu.pbPdfSaveAsSuccessful)
                {
                    m_oCommand.SetErrorState(m_oPubDoc.EnumToString(pbSaveAsResult));
                }

            }
            catch (Exception oEx)
            {
                m_oCommand.SetErrorState(String.Format(CoreLoc.Translated.BatchErrMsgException, oEx.Message));
                PushbuttonPub.log.Err(CLASS_NAME + "processSave_End", null, oEx);
                return false;
            }
            finally
            {
                // Runs on every path, so each end-save releases the output document and the next
                // begin-save starts clean.
                if (m_oPubDoc != null)
                {
                    m_oPubDoc.ClearPostProcessData();
                }
                m_oPubDoc = null;
            }
            return m_oCommand.CommandState != BatchCommandState.CMD_ERROR;
        }

        /**
         * startProcessing
         */
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void ProcessCommands()
        {
            // Records whether OnBatchBeginStub was called, so OnBatchEndStub is only called to
            // match it.
            bool bBeginSequenceProcessed = false;
            m_bDoProcess = true;

            // If there is only 1 command on the queue - no dialog needed...
            if (m_oCmdQueue.Count <= 1)
            {
                m_bShowProcess = false;
            }

            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "ProcessCommands()");

                // Call function( Replaces code that used to be in here... )
                SetBatchEnviroment(true);

                m_PushbuttonPub.Plugin.PluginMode = epbPluginMode.BATCH;

                if (m_oGalviTropressForm != null)
                {
                    try
                    {
                        // Old output files are deleted first, so that the existence check after
                        // the run only sees files made by this run. A failure shows a message and
                        // returns, and the finally block still resets the environment.
                        foreach (String sFileName in m_oFileNameList)
                        {
                            if (File.Exists(sFileName))
                            {
                                File.Delete(sFileName);
                            }
                        }
                    }
                    catch (Exception oEx)
                    {
                        string sMsg = string.Format(CoreLoc.Translated.MSG_ERR_BATCH_DELETE_FILES, oEx.Message.Replace(" \"", "\r\n\"").Replace("\" ", "\"\r\n"));
                        PushbuttonPub.MsgBox(m_iHwnd, sMsg);
                        PushbuttonPub.log.Err(CLASS_NAME + "ProcessCommands", "Error Resetting values!", oEx);
                        return;
                    }

                    m_bBbExpressRet = m_oGalviTropressForm.Start(m_iHwnd, m_oFileNameList.Count);
                    m_XmlW = m_oGalviTropressForm.XmlDataFile;
                }

                // Declining the overwrite dialog marks every queued command CMD_CANCEL and empties
                // the queue, so nothing is processed.
                if (m_oBatchOptionsForm.ShowBatchOverwriteDialog)
                {
                    bool bRet2 = m_oBatchOverwriteForm.ProcessShow(new WinWrapper(m_iHwnd), m_oCmdQueue);
                    if (!bRet2)
                    {
                        foreach (BatchCommand oCmd in m_oCmdQueue)
                        {
                            oCmd.CommandState = BatchCommandState.CMD_CANCEL;
                        }
                        m_oCmdQueue.Clear();
                    }
                }

                // If a save is going to occur call the Batch Start
                foreach (BatchCommand oCommand in m_oCmdQueue)
                {
                    if (oCommand.Command == BatchCommandEnum.BATCH_BEGIN_SAVE ||
                        oCommand.Command == BatchCommandEnum.BATCH_BEGIN_SAVE_DISTILLERY )
                    {
                        m_PushbuttonPub.Plugin.OnBatchBeginStub();
                        bBeginSequenceProcessed = true;
                        break;
                    }
                }

                if (m_bShowProcess)
                {
                    m_oBatchProcessForm.ShowStatus(m_oCmdQueue);
                }

                // Page mappings must exist before draining, because BATCH_BEGIN_SAVE looks up the
                // mapping for its file as it runs.
                PreProcessCommands();

                while (m_oCmdQueue.Count > 0)
                {
                    ProcessCommand();

                }

                //hide Dialog
                if (m_bShowProcess)
                {
                    m_oBatchProcessForm.Hide();
                }

                // The order is submitted only when Start succeeded, the file list is non-empty and
                // every listed file exists. A missing file cancels with false, and a failed Start
                // cancels with true.
                if (m_oGalviTropressForm != null)
                {
                    if (m_bBbExpressRet)
                    {
                        bool bExist = true;
                        foreach (String sFileName in m_oFileNameList)
                        {
                            if (!File.Exists(sFileName))
                            {
                                m_oGalviTropressForm.Cancel(m_iHwnd, false);
                                bExist = false;
                                break;
                            }
                        }
                        if (bExist && m_oFileNameList.Count > 0)
                        {
                            m_oGalviTropressForm.Submit(m_iHwnd);
                        }
                    }
                    else
                    {
                        m_oGalviTropressForm.Cancel(m_iHwnd, true);
                    }
                }

            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err(null, null, oEx);
            }
            finally
            {
                // The nested try/finally makes ResetBatchEnviroment and log End run even when
                // OnBatchEndStub throws.
                try
                {
                    // Must be called - as the Batch-Emd will clean up the interface and send the program back to life...
                    if (bBeginSequenceProcessed)
                    {
                        m_PushbuttonPub.Plugin.OnBatchEndStub();
                    }
                }
                finally
                {
                    // Probally dont need to reset these 2 lines...
                    ResetBatchEnviroment();
                    PushbuttonPub.log.End();
                }
                // Clears all per-run state so the next Show starts with empty queues, no output
                // document and NORMAL plugin mode.
                m_oPubDoc?.ClearPostProcessData();
                m_sCurrentFileName = null;
                m_oGalviTropressForm = null;
                m_XmlW = null;
                m_oPubDoc = null;

                if (m_oCmdQueue != null) { m_oCmdQueue.Clear(); }
                if (m_oFileNameQueue != null) { m_oFileNameQueue.Clear(); }
                if (m_oFileNameList != null) { m_oFileNameList.Clear(); }
                if (m_bShowProcess) { m_oBatchProcessForm.Hide(); }
                m_PushbuttonPub.Plugin.PluginMode = epbPluginMode.NORMAL;
                m_PushbuttonPub.Plugin.LayoutToPageMapping = null;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void PreProcessCommands()
        {
            try
            {
                // Walks the queue without dequeuing it and numbers output pages per output file.
                // For example, begin "A", plot d1 sheets [L1,L2], then plot d1 [L1] gives
                // (d1,L1,1)→1, (d1,L2,1)→2 and (d1,L1,2)→3.
                m_oPageMapping.Clear();

                bool bEnabled = m_PushbuttonPub.Plugin.FeatureStatus("TransferHyperLinks");
                // With the feature off, no mapping is built and the plugin's mapping is cleared.
                if (bEnabled)
                {
                    var iCurPbPage = 1;
                    BatchPageMapping oPageMapping = null;
                    var oLayoutTracker = new Dictionary<LayoutKey, int>(new LayoutKeyComparer());

                    foreach (BatchCommand oCommand in m_oCmdQueue)
                    {
                        if (oCommand.Command == BatchCommandEnum.BATCH_BEGIN_SAVE ||
                            oCommand.Command == BatchCommandEnum.BATCH_BEGIN_SAVE_DISTILLERY)
                        {
                            // New Filename means a new PDF and a new page mapping...
                            if (!m_oPageMapping.TryGetValue(oCommand.FileName, out oPageMapping))
                            {
                                oPageMapping = new BatchPageMapping();
                                m_oPageMapping.Add(oCommand.FileName, oPageMapping);
                            }
                            iCurPbPage = 1;
                        }


                        if (oCommand.Command == BatchCommandEnum.BATCH_PLOT_DOC ||
                            oCommand.Command == BatchCommandEnum.BATCH_PLOT_DOC_DISTILLERY)
                        {
                            // The drawing's sheets are resolved now, so the page numbers match
                            // what FilterSheets returns when plotting.
                            ANativeDoc cad = m_PushbuttonPub.Plugin.GetDocByName(oCommand.FileName, true);
                            var oData = oCommand.Param as CADDrawingData;
                            if(oData != null)
                            {
                                var sheets = cad.FilterSheets(oData.Layout);
                                foreach (string sheet in sheets)
                                {
                                    var key = new LayoutKey
                                    {
                                        FileName = oData.FullPath,
                                        LayoutName = sheet,
                                        Occurrence = 1,
                                    };

                                    // Occurrence counts how many times the same file and sheet
                                    // have been queued across the whole run, because the tracker
                                    // is not reset per begin-save; repeats therefore get their own
                                    // page entries.
                                    int count;
                                    if (!oLayoutTracker.TryGetValue(key, out count))
                                    {
                                        count = 1;
                                        oLayoutTracker.Add(key, count);
                                    }
                                    else
                                    {
                                        oLayoutTracker[key] = ++count;
                                    }
                                    key.Occurrence = count;
                                    // Plots queued before any begin-save have no mapping, so they
                                    // add to the occurrence count but get no page number.
                                    if (oPageMapping != null && !oPageMapping.LayoutToPage.ContainsKey(key))
                                    {
                                        oPageMapping.LayoutToPage.Add(key, iCurPbPage++);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    m_PushbuttonPub.Plugin.LayoutToPageMapping = null;
                }
            }
            catch (Exception ex)
            {
                // An exception ends the walk and leaves the mappings built so far in place.
                PushbuttonPub.log.Err(null, null, ex);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private bool ProcessCommand()
        {
            // Forces a full collection and finalizer pass before each command, then sleeps 25 ms
            // and pumps messages so the host interface stays responsive during long runs.
            GC.Collect();
            GC.WaitForPendingFinalizers();

            // Allow interface to perform some minor process...
            System.Threading.Thread.Sleep(25);
            Application.DoEvents();

            if (m_bShowProcess)
            {
                // Check is polled once per command; once it reports true, processing stays off for
                // the rest of the run.
                m_bDoProcess &= !m_oBatchProcessForm.Check();
            }

            // Dequeue throws on an empty queue; every caller checks Count > 0 first. Setting
            // CMD_START is what lets Plugin_OnDocActivate accept the command.
            m_oCommand = m_oCmdQueue.Dequeue();
            m_oCommand.CommandState = BatchCommandState.CMD_START;

            if (m_sCurrentFileName == null && m_oFileNameQueue.Count > 0)
                m_sCurrentFileName = m_oFileNameQueue.Dequeue();

            if (m_bShowProcess && m_bDoProcess)
            {
                m_oBatchProcessForm.UpdateStatus(m_oCommand);
            }

            try
            {
                if (m_bDoProcess)
                {
                    switch (m_oCommand.Command)
                    {
                        case BatchCommandEnum.BATCH_OPEN:
                            if (!processOpen())
                            {
                                m_oCommand.SetErrorState(String.Format(CoreLoc.Translated.BatchErrMsgCouldNotOpenFile, m_oCommand.FileName));
                            }
                            break;
                        case BatchCommandEnum.BATCH_CLOSE:
                            if (!closeDocX())
                            {
                                m_oCommand.SetErrorState(String.Format(CoreLoc.Translated.BatchErrMsgCouldNotCloseFile, m_oCommand.FileName));
                            }
                            break;
                        case BatchCommandEnum.BATCH_BEGIN_SAVE:
                            if (!processSave_Begin())
                            {
                                m_oCommand.SetErrorState(String.Format(CoreLoc.Translated.BatchErrMsgCouldNotBeginSaveOfFile, m_oCommand.FileName));
                            }
                            // The output name and page mapping are set even when begin-save
                            // failed, so later plots still target this file name.
                            m_sCurrentFileName = m_oCommand.FileName;
                            BatchPageMapping oPageMapping;
                            if (m_oPageMapping.TryGetValue(m_sCurrentFileName, out oPageMapping))
                            {
                                m_PushbuttonPub.Plugin.LayoutToPageMapping = oPageMapping.LayoutToPage;
                            }
                            else
                            {
                                m_PushbuttonPub.Plugin.LayoutToPageMapping = null;
                            }
                            break;
                        case BatchCommandEnum.BATCH_PLOT_DOC:
                            processPlotDoc();
                            break;
                        case BatchCommandEnum.BATCH_END_SAVE:
                            // After end-save the output name and page mapping are cleared, so
                            // plots queued later fall back to the file name queue.
                            processSave_End();
                            m_sCurrentFileName = null;
                            m_PushbuttonPub.Plugin.LayoutToPageMapping = null;
                            break;
                        case BatchCommandEnum.BATCH_BEGIN_SAVE_DISTILLERY:
                            if (!BeginDistillery())
                            {
                                m_oCommand.SetErrorState(String.Format(CoreLoc.Translated.BatchErrMsgCouldNotBeginSaveOfFile, m_oCommand.FileName));
                            }
                            break;
                        case BatchCommandEnum.BATCH_PLOT_DOC_DISTILLERY:
                            if (!ConvertWithDistillery())
                            {
                                m_oCommand.SetErrorState(String.Format(CoreLoc.Translated.BatchErrMsgCouldNotOpenFile, m_oCommand.FileName));
                            }
                            break;
                        case BatchCommandEnum.BATCH_END_SAVE_DISTILLERY:
                            processSave_End();
                            break;
                    }

                    // Commands without an error become CMD_FINISH. With a GalviTropressForm, a
                    // failed command other than close returns false at once, skipping FinishItem
                    // and leaving m_oCommand set.
                    if (m_oCommand.CommandState != BatchCommandState.CMD_ERROR)
                    {
                        m_oCommand.CommandState = BatchCommandState.CMD_FINISH;
                    }
                    else if (m_oGalviTropressForm != null && m_oCommand.Command != BatchCommandEnum.BATCH_CLOSE)
                    {
                        return false;
                    }
                }
                else
                {
                    // Reached once processing was stopped through the progress form; the command
                    // is kept for status display but never run.
                    m_oCommand.CommandState = BatchCommandState.CMD_CANCEL;
                }
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err(null, null, oEx);
            }

            if (m_bShowProcess)
            {
                m_oBatchProcessForm.FinishItem();
            }
            m_oCommand = null;
            return true;
        }

        private bool BeginDistillery()
        {
            try
            {
                // Same steps as processSave_Begin, and it also sets the current output name. The
                // distillery is started with the job options that SetBatchEnviroment captured at
                // the start of the run. Any exception gives false without logging.
                m_oPubDoc = new PubDoc(null);
                AConversionSettings oSettings = m_PushbuttonPub.Plugin.GlobalConversionSettings;

                // Transfer plot command values to the conversion settings...
                m_oPlotFile = (PlotFileData)m_oCommand.Param;
                m_oPlotFile.CopyTo(oSettings);
                oSettings.Update();

                m_PushbuttonPub.Plugin.OnSaveAsBeginStub(m_oPlotFile.FileName);

                m_sCurrentFileName = m_oCommand.FileName;

                m_PushbuttonPub.Plugin.InitializeDistillery(m_oPubDoc, m_sCurrentFileName, m_obackupJobOpts );

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private bool ConvertWithDistillery()
        {
            try
            {
                var cad = getOpenDocX(m_oCommand.FileName);
                var fIsHeadless = false;
                
                // The process name is lowercased, so the check against EXCEL_NAME and WORD_NAME is
                // case-insensitive.
                var AreWeHeadless = Process.GetCurrentProcess().ProcessName.ToLower().Contains(EXCEL_NAME) || Process.GetCurrentProcess().ProcessName.ToLower().Contains(WORD_NAME);
                if (cad == null && AreWeHeadless)
                {
                        // A document opened here is opened view-only and its page setup is
                        // re-initialized from the drawing's PageSetupType; fIsHeadless makes sure
                        // it is closed without saving afterwards.
                        cad = openDocX(m_oCommand.FileName, true);
                        fIsHeadless = true;

                    // Force Re-Initialization of page setup
                    cad.PageSetup.Initialize(cad, (m_oCommand.Param as CADDrawingData).PageSetupType);
                }

                var range = this.GetPageRangeString(cad, m_oCommand);
                var stamps = this.GetStamps();
                var settings = this.GetSettings();

                // Without an open document, only the file name is passed to the distillery.
                if (cad != null)
                {
                    m_PushbuttonPub.Plugin.AddDistilleryDoc(cad, range, stamps, settings, null, m_oBatchOptionsForm.FilenameBookmarks);
                }
                else
                {
                    m_PushbuttonPub.Plugin.AddDistilleryDoc(m_oCommand.FileName, range, stamps, settings, null, m_oBatchOptionsForm.FilenameBookmarks);
                }

                if (fIsHeadless)
                    cad.CloseDoc(false);
                
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private string GetPageRangeString(ANativeDoc doc, BatchCommand cmd)
        {
            // Returns null when the command has no CADDrawingData. "*Current*" becomes the open
            // document's current sheet, or the plugin's DefaultPage when no document is given.
            // "All Pages" and "All Sheets" also give null, and any other layout string is returned
            // unchanged. The comparisons are exact and case-sensitive.
            if (cmd.Param == null || !(cmd.Param is CADDrawingData))
            {
                return null;
            }

            var cadDrawingData = cmd.Param as CADDrawingData;
            if (cadDrawingData.Layout == "*Current*")
            {
                if(doc != null)
                {
                    return doc.CurrentSheetName;
                }
                else
                {
                    return m_PushbuttonPub.Plugin.DefaultPage;
                }
            }
            else if (cadDrawingData.Layout == "All Pages" || cadDrawingData.Layout == "All Sheets")
            {
                return null;
            }
            else
            {
                return cadDrawingData.Layout;
            }
        }

        private string GetSettings()
        {
            // Returns the raw '|'-joined settings string as stored by PlotDoc, or null when Param
            // is not a CADDrawingData.
            if (m_oCommand.Param != null && m_oCommand.Param is CADDrawingData)
            {
                var cadDrawingData = m_oCommand.Param as CADDrawingData;
                return cadDrawingData.PlotSettings;
            }
            else
            {
                return null;
            }
        }

        private List<BatchStampModel> GetStamps()
        {
            // Never returns null. The drawing's own stamps come first, then the global stamps
            // wrapped as BatchStampModel, whose order follows HashSet enumeration.
            var ret = new List<BatchStampModel>();
            if (m_oCommand.Param != null && m_oCommand.Param is CADDrawingData)
            {
                var cadDrawingData = m_oCommand.Param as CADDrawingData;
                if (cadDrawingData.Stamps != null)
                {
                    ret.AddRange(cadDrawingData.Stamps);
                }
            }
            if (m_oStamps != null)
            {
                ret.AddRange(m_oStamps.Select(bsd => new BatchStampModel(bsd)));
            }
            return ret;
        }

        private bool SaveDistillery()
        {
            try
            {
                return true;
            }
            catch(Exception)
            {
                return false;
            }
        }

        /**
         * Show
         */
        public bool Show(IntPtr Hwnd)
        {
            // Uses global bookmarks and page-by-page mode.
            return Show(Hwnd, true, true);
        }

        /**
         * Show
         */
        public bool Show(IntPtr Hwnd, bool pUseGlobalBookmarks)
        {
            // Page-by-page mode stays on.
            return Show(Hwnd, pUseGlobalBookmarks, true);
        }

        /**
         * Show
         */
        public bool Show(IntPtr Hwnd, bool pUseGlobalBookmarks, bool pUsePageByPageMode)
        {
            // Returns true only when the last wizard dialog ended with OK. It returns false early
            // when unsaved files are found and the warning is cancelled, or when the interface is
            // locked.
            m_iHwnd = Hwnd;
            m_bPageByPageMode = pUsePageByPageMode;
            m_bShowGlobalBookmarksButton = pUseGlobalBookmarks;

            var result = DialogResult.Cancel;
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "Show()");

                //Test for any unsaved files...
                List<string> m_oFileNames = m_PushbuttonPub.Plugin.GetUnsavedFileList();
                if (m_oFileNames != null && m_oFileNames.Count > 0)
                {
                    using FormWarnBatch oWarnForm = new FormWarnBatch(m_oFileNames);
                    if (oWarnForm.ShowDialog() == DialogResult.Cancel)
                    {
                        return false;
                    }
                }

                //fix #5061 - need to disable PageByPage stuff for excel only!
                var sProdName = m_PushbuttonPub.Plugin.GetProductName().ToLower();

                if (sProdName == EXCEL_NAME)
                {
                    m_bPageByPageMode = false;
                }

                //Fix 5298 - show process icon tray
                bool bIsAutocad = false;
                if (sProdName.Contains("autocad")) bIsAutocad = true;

                // ResetBatchEnabled is called after SetBatchEnabled whether or not batch mode
                // could be enabled, but only when registration passed.
                if (m_PushbuttonPub.Plugin.GetInterfaceLocked(m_iHwnd))
                {
                    return false;
                }

                if (PushbuttonPub.ShowRegister(m_iHwnd, m_PushbuttonPub.Plugin.PluginType, false, m_PushbuttonPub.PluginName))
                {
                    if (m_PushbuttonPub != null)
                    {
                        if (m_PushbuttonPub.Plugin.SetBatchEnabled())
                        {
                            WinWrapper w32w = null;

                            m_oBatchPlotForm = _batchPlotFormFactory?.CreateBatchPlotForm(this) ?? new BatchPlotFormRedux(this);
                            // this dialog's showintaskbar property does not rely on the form being shown
                            m_oBatchPlotForm.IsAutocad = bIsAutocad;

                            // With -1 as handle, the wizard has no parent window, so it is shown
                            // in the taskbar and its own handle becomes the plugin's owner.
                            if (m_iHwnd.ToInt32() == -1)
                            {
                                m_oBatchPlotForm.ShowInTaskbar = true;
                                m_PushbuttonPub.Plugin.Owner = new WinWrapper(m_oBatchPlotForm.Handle);
                            }
                            else
                            {
                                w32w = new WinWrapper(m_iHwnd);
                                m_PushbuttonPub.Plugin.Owner = w32w;
                            }

                            // Used in the case of a 'Save As' - if this doc returns with a No PubDocFileName...
                            m_oBatchStartDoc = m_PushbuttonPub.Plugin.GetActiveDoc();

                            // The wizard loop repeats while the dialog returns Retry.
                            // ProcessCommands runs after every pass, even after a cancelled
                            // wizard, so the queue and the settings are reset each time.
                            do
                            {
                                try
                                {
                                    if (m_oBatchPlotForm.ProcessBatchWizard (true))
                                    {
                                        if (m_iHwnd.ToInt32() == -1)
                                        {   // If the dialog goes behind another window, something went wrong with the SetParent call.
                                            result = m_oBatchPlotForm.ShowDialog();
                                        }
                                        else
                                        {
                                            result = m_oBatchPlotForm.ShowDialog(w32w);
                                        }
                                    }
                                    else
                                    {
                                        result = DialogResult.Cancel;
                                    }

                                    m_eDialogResult = result;

                                    ProcessCommands();
                                }
                                catch (Win32Exception oEx)
                                {
                                    // A Win32Exception skips ProcessCommands for this pass and
                                    // refreshes the owner handle. result keeps its earlier value,
                                    // so the loop continues only if that was Retry.
                                    w32w = GetUpdatedHwnd(w32w, oEx);
                                }

                                if (result == DialogResult.Retry)
                                {
                                    // Only the three batch PDF categories send an analytics event,
                                    // and it carries the file extension of the last plot file.
                                    if (!string.IsNullOrEmpty(m_oPlotFile?.FileExt))
                                    {
                                        var category = AnalyticsCat.GetAnalyticsCategory(sProdName);
                                        if (category == AnalyticsCategory.ACadBatchPdf
                                            || category == AnalyticsCategory.OfficeBatchPdf
                                            || category == AnalyticsCategory.ArchiCadBatchPdf)
                                        {
                                            var analytics = UtilitiesFactory.Worker?.GetAnalytics();
                                            analytics?.EventTrack(category, "BatchPDF", m_oPlotFile.FileExt);
                                        }
                                    }

                                }
                            }
                            while (result == DialogResult.Retry);

                            // Reset the batch doc - it should no longer be nessacary at this point...
                            m_oBatchStartDoc = null;
                        }

                        m_PushbuttonPub.Plugin.ResetBatchEnabled();
                        m_oBatchPlotForm = null;
                    }
                }
            }
            catch (Exception oEx)
            {
                m_eDialogResult = DialogResult.Retry;
                PushbuttonPub.log.Err(null, null, oEx);
            }
            finally
            {
                PushbuttonPub.log.End(result.ToString());
            }

            m_oBatchPlotForm = null;
            return (result == DialogResult.OK);
        }

        private WinWrapper GetUpdatedHwnd(WinWrapper w32w, Win32Exception ex)
        {
            // Re-reads the plugin's Hwnd and makes it the owner, so the next ShowDialog has a live
            // window to attach to.
            PushbuttonPub.log.Err(null, null, ex);
            // The main window has been closed while we're in a dialog that is owned by it.
            // We can't hand our seeming 0 hwnd owner to dotnet so we have to grab handle the hard way
            m_iHwnd = m_PushbuttonPub.Plugin.Hwnd;
            w32w = new WinWrapper(m_iHwnd);
            m_PushbuttonPub.Plugin.Owner = w32w;
            return w32w;
        }

        /**
         * Show
         */
        public bool ShowOptions(IntPtr pHwnd)
        {
            // Returns true only when the options dialog closed with OK.
            return m_oBatchOptionsForm.ShowDialog(new WinWrapper(pHwnd)) == DialogResult.OK;
        }

        /**
         * OpenDoc(String,bool )
         */
        public BatchCommand OpenDoc(String pFileName, bool pViewOnly)
        {
            try
            {
                // Only enqueues; nothing opens until ProcessCommands runs. BFlag holds the
                // view-only flag. The command is returned so that its state can be read after the
                // run, and null is returned when enqueueing throws.
                BatchCommand oCmd = new BatchCommand();
                oCmd.Command = BatchCommandEnum.BATCH_OPEN;
                oCmd.FileName = pFileName;
                oCmd.BFlag = pViewOnly;

                m_oCmdQueue.Enqueue(oCmd);
                return oCmd;
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "OpenDoc()", pFileName, oEx);
            }
            return null;
        }

        /// <summary>
        /// ProcessCommands overrides a true value when the queue holds one command or none.
        /// </summary>
        public bool ShowProcess { get { return m_bShowProcess; } set { m_bShowProcess = value; } }

        /**
         * CloseDoc
         */
        public BatchCommand CloseDoc(String pFileName, bool pSaveFile)
        {
            try
            {
                // Only enqueues. BFlag holds the save flag, which closeDocX passes to CloseDoc.
                BatchCommand oCmd = new BatchCommand();
                oCmd.Command = BatchCommandEnum.BATCH_CLOSE;
                oCmd.FileName = pFileName;
                oCmd.BFlag = pSaveFile;

                m_oCmdQueue.Enqueue(oCmd);
                return oCmd;
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "CloseDoc()", pFileName, oEx);
            }
            return null;
        }

        /// <summary>
        /// This function is NOT Localized!!!
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void SetBatchEnviroment(bool pUpdate)
        {
            try
            {
                AConversionSettings oSettings = m_PushbuttonPub.Plugin.GlobalConversionSettings;

                // Backs up six settings and overwrites only OpenInViewer and DeleteTargetPs from
                // the batch options. With pUpdate false the new values are set but Update is not
                // called.
                m_bbackupOpenInReader = oSettings.GetBool("OpenInViewer");
                m_bbackupDeletePSFile = oSettings.GetBool("DeleteTargetPs");
                m_obackupJobOpts = oSettings.GetJobOptsCopy();
                m_sbackupDefaultFileType = oSettings.GetString("DefaultFileType");
                m_ibackupColorDepth = oSettings.GetInt("ColorDepth");
                m_ibackupLineRes = oSettings.GetInt("LineQuality");

                // Override settings as chosen by the user...
                oSettings.Set("OpenInViewer", m_oBatchOptionsForm.Data.GetBool("OpenInViewer"));
                oSettings.Set("DeleteTargetPs", m_oBatchOptionsForm.Data.GetBool("DeleteTargetPs"));

                if (pUpdate)
                {
                    oSettings.Update();
                }
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "SetBatchEnviroment", "Error setting values!", oEx);
            }
        }

        /// <summary>
        /// This function is NOT Localized!!!
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void ResetBatchEnviroment()
        {
            try
            {
                AConversionSettings oSettings = m_PushbuttonPub.Plugin.GlobalConversionSettings;

                // The OpenInViewer value in use at the end of the batch is first saved into the
                // batch options, so a change made during the run is kept there. The six backed-up
                // values are then written back. If SetBatchEnviroment never ran, the backups are
                // still their field defaults.
                m_oBatchOptionsForm.Data.Set("OpenInViewer", oSettings.GetBool("OpenInViewer"));
                m_oBatchOptionsForm.SaveSettings();

                oSettings.Set("OpenInViewer", m_bbackupOpenInReader);
                oSettings.Set("DeleteTargetPs", m_bbackupDeletePSFile);
                oSettings.Set("DefaultFileType", m_sbackupDefaultFileType);
                oSettings.Set("ColorDepth", m_ibackupColorDepth);
                oSettings.Set("LineQuality", m_ibackupLineRes);
                oSettings.JobOptsObj = m_obackupJobOpts;
                oSettings.Update();
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "SetBatchEnviroment", "Error Resetting values!", oEx);
            }
        }

        /// <summary>
        /// Function will add a save begin command to the process queue.
        /// Calling function MUST create the PDF download file.
        /// </summary>
        public BatchCommand SaveAs_Begin(uint pID, String pFileName)
        {
            try
            {
                // The plot file is built from the path and the current global conversion settings,
                // then queued through the other overload.
                PlotFileData oData = new PlotFileData(pFileName, m_PushbuttonPub.Plugin.GlobalConversionSettings);
                return SaveAs_Begin(oData);
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "SaveAs()", pFileName, oEx);
            }
            return null;
        }

        public BatchCommand SaveAs_Begin(PlotFileData pPlotFile)
        {
            try
            {
                BatchCommand oCmd = new BatchCommand();
                
                // The command type is chosen by UseDistillery at enqueue time, not when the
                // command runs.
                if (PbPub.Plugin.UseDistillery)
                {
                    oCmd.Command = BatchCommandEnum.BATCH_BEGIN_SAVE_DISTILLERY;
                }
                else
                {
                    oCmd.Command = BatchCommandEnum.BATCH_BEGIN_SAVE;
                }

                oCmd.ID = pPlotFile.ID;
                oCmd.FileName = pPlotFile.FullPath;
                oCmd.Param = pPlotFile;

                m_oCmdQueue.Enqueue(oCmd);
                // Remembered so that SaveAs_End can pair with it. The output path is also recorded
                // in both file name structures.
                m_oPlotFile = pPlotFile;
                m_oFileNameQueue.Enqueue(oCmd.FileName);
                // With a GalviTropressForm, the expected file is the same name inside
                // OrderTempDir: "D:\out\a.pdf" is listed as "<OrderTempDir>\a.pdf".
                if (m_oGalviTropressForm == null)
                {
                    m_oFileNameList.Add(oCmd.FileName);
                }
                else
                {
                    m_oFileNameList.Add(m_oGalviTropressForm.OrderTempDir + "\\" + System.IO.Path.GetFileName(oCmd.FileName));
                }

                return oCmd;
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "SaveAs_Begin()", pPlotFile.FullPath, oEx);
            }
            return null;
        }

        /// <summary>
        /// Function will add a Save End command to the queue.
        /// Calling function MUST initialize the global conversion settings 
        /// and fullfill the PDF Download call - this may be done with the
        /// client plot funtions.
        /// </summary>
        public BatchCommand SaveAs_End()
        {
            try
            {
                // Needs a preceding SaveAs_Begin. With no plot file remembered, the null access is
                // caught and logged and null is returned. Clearing m_oPlotFile afterwards makes
                // each begin pair with one end.
                BatchCommand oCmd = new BatchCommand();
                if (PbPub.Plugin.UseDistillery)
                {
                    oCmd.Command = BatchCommandEnum.BATCH_END_SAVE_DISTILLERY;
                }
                else
                {
                    oCmd.Command = BatchCommandEnum.BATCH_END_SAVE;
                }

                oCmd.ID = m_oPlotFile.ID;
                oCmd.FileName = m_oPlotFile.FullPath;
                oCmd.Param = null; //Not NOT use the settings from the end call.

                m_oCmdQueue.Enqueue(oCmd);
                m_oPlotFile = null;
                m_oFileNameQueue.Enqueue(oCmd.FileName);

                return oCmd;
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "SaveAs_End()", null, oEx);
            }
            return null;
        }

        /// <summary>
        /// Function will add a Plot command to the queue.
        /// </summary>
        public BatchCommand PlotDoc(uint pID, String pFileName, String pLayoutName, String pPageSetup, String[] pCustomSettings)
        {
            try
            {
                var data = new CADDrawingData(pFileName);
                data.Layout = pLayoutName;
                data.PlotSetup = pPageSetup;
                // Each setting is followed by '|', so {"a","b"} becomes "a|b|". A null array
                // leaves PlotSettings untouched.
                if (pCustomSettings != null)
                {
                    var builder = new StringBuilder();
                    foreach (var item in pCustomSettings)
                    {
                        builder.Append(item);
                        builder.Append('|');
                    }
                    data.PlotSettings = builder.ToString();
                }

                return PlotDoc(data);
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "PlotDoc()", pFileName, oEx);
            }
            return null;
        }

        /// <summary>
        /// Function will add a Plot command to the queue.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public BatchCommand PlotDoc(CADDrawingData pCADDrawing)
        {
            try
            {
                BatchCommand oCmd = new BatchCommand();

                // Distillery mode is decided at enqueue time, as for saves.
                if (PbPub.Plugin.UseDistillery)
                {
                    oCmd.Command = BatchCommandEnum.BATCH_PLOT_DOC_DISTILLERY;
                }
                else
                {
                    oCmd.Command = BatchCommandEnum.BATCH_PLOT_DOC;
                }

                oCmd.ID = pCADDrawing.ID;
                oCmd.FileName = pCADDrawing.FullPath;
                // BFlag carries the drawing's ViewOnly flag, which processPlotDoc uses if it has
                // to reopen the document.
                oCmd.BFlag = pCADDrawing.ViewOnly;
                
                oCmd.Param = pCADDrawing;

                m_oCmdQueue.Enqueue(oCmd);

                return oCmd;
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "PlotDoc()", pCADDrawing.FileName, oEx);
            }
            return null;
        }

        /// <summary>
        /// Set Additonal Stamps during the Save As Command
        /// </summary>
        public void SetStamps(HashSet<BatchStampData> pStamps)
        {
            // The set is kept by reference and applied to every later plot until it is replaced.
            m_oStamps = pStamps;
        }

        /// <summary>
        /// Set Additonal Global Bookmarks during the Save As Command
        /// </summary>
        public void SetBookmarks(BatchBookmarksData pBookmarks)
        {
            // The Bookmarks* properties below read this object, so it must be set before they are
            // used.
            m_oBookmarks = pBookmarks;
        }

        /// <summary>
        /// Get/Set "Show Batch Complete Dialog"
        /// opreates on option from the 'Batch Options Dialog'
        /// </summary>
        public bool ShowBatchCompleteDialog
        {
            // These three properties pass straight through to the batch options form.
            get { return m_oBatchOptionsForm.ShowBatchCompleteDialog; }
            set { m_oBatchOptionsForm.ShowBatchCompleteDialog = value; }
        }

        /// <summary>
        /// Get/Set "Show Overwrite File Dialog"
        /// opreates on option from the 'Batch Options Dialog'
        /// </summary>
        public bool ShowBatchOverwriteDialog
        {
            get { return m_oBatchOptionsForm.ShowBatchOverwriteDialog; }
            set { m_oBatchOptionsForm.ShowBatchOverwriteDialog = value; }
        }

        /// <summary>
        /// Get/Set "Show Startup Dialog"
        /// opreates on option from the 'Batch Options Dialog'
        /// </summary>
        public bool ShowStartupDialog
        {
            get { return m_oBatchOptionsForm.ShowStartupDialog; }
            set { m_oBatchOptionsForm.ShowStartupDialog = value; }
        }
        #endregion

        #region HANDLE PAGE SETUPS

        /// <summary>
        /// This function will change the page setup / controls the page setup switch vent. All information
        /// must be conveyed as strings in order to allow this function to be called from the PbClientInterface
        /// (See command: CMD_DRAW_LAYOUT) Proper format of strings that convey complex information are stated
        /// in the function comments (if any)...
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public int PageSetupSwitch(ANativeDoc adoc, CADDrawingData pDrawing, String pSheetName, ref String pType, ref String[] pCustomSettings, bool pDisplay)
        {
            // Wraps one document into a one-item list. The return value follows the list overload:
            // 0 for success without display, and 3 when an exception is caught.
            var switchData = new List<PageSetupSwitchData>();
            var data = new PageSetupSwitchData();
            data.NativeDoc = adoc;
            data.SheetName = pSheetName;
            data.SetupType = pType;
            data.CustomSettings = pCustomSettings;
            data.Drawing = pDrawing;
            switchData.Add(data);
            return PageSetupSwitch(switchData, pDisplay);
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public int PageSetupSwitch(List<PageSetupSwitchData> switchData, bool pDisplay)
        {
            // An empty list does nothing and returns 0. Otherwise the return value is the page
            // setup dialog's DialogResult as an int, None (0) when not displayed, or 3 when an
            // exception is caught.
            if (switchData.Count == 0)
            {
                return 0;
            }

            var result = DialogResult.None;
            m_oRestorePageSetup.Clear();
            try
            {
                // The intersect starts from the first document's native, global and default
                // setups. Each following document narrows it through BuildRestoreData.
                IntersectedPageSetup intersect = new IntersectedPageSetup();
                intersect.NativePageSetupName = switchData[0].NativeDoc.PageSetup.NativePageSetupName;
                intersect.GlobalPageSetupNames = switchData[0].NativeDoc.PageSetup.GlobalPageSetupNames;
                intersect.DefaultPageSetup = switchData[0].NativeDoc.PageSetup.DefaultPageSetup;
                intersect.CurrentPageType = null;
                var pageSetupData = new HashSet<PageSetupItem>(new PageSetupItemComparer());
                var selectedFiles = new List<ANativeDoc>();

                foreach (var data in switchData)
                {
                    // Restore records are added in the same order as switchData, which
                    // UpdatePageSetup and PageSetupRestore rely on.
                    var bdata = BuildRestoreData(intersect, pageSetupData, selectedFiles, data);
                    m_oRestorePageSetup.Add(bdata);
                }

                PbPub.Plugin.SelectedFiles = selectedFiles;
                
                if (intersect != null)
                {
                    intersect.PageSetupInfo = pageSetupData.ToList();
                    PbPub.Plugin.IntersectedPageSetup = intersect;
                }

                if (pDisplay)
                {
                    result = (DialogResult)PbPub.GUI.ShowSingleTab(m_oBatchPlotForm.Handle, CoreLoc.Translated.ToolBarButtonPageSetupToolTipText);
                    IntersectedPageSetup updatedIntersect = PbPub.Plugin.IntersectedPageSetup as IntersectedPageSetup;
                    if (result == DialogResult.OK)
                    {
                        UpdatePageSetup(switchData, updatedIntersect);
                    }
                    else
                    {
                        // If the dialog was not accepted but it restored the setups, every touched
                        // document's page setup is restored as well.
                        if (updatedIntersect.DidRestore)
                        {
                            for (int i = 0; i < m_oRestorePageSetup.Count; i++)
                            {
                                var pageSetup = m_oRestorePageSetup[i].NativeDoc.PageSetup;
                                pageSetup.Restore();
                            }
                        }
                    }
                }
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "PageSetupSwitch()", null, oEx);
                return 3;
            }
            finally
            {
                // Runs on every path, so the plugin never keeps the sub-active document or
                // intersect from this switch.
                PbPub.Plugin.SetSubActiveDoc(null);
                PbPub.Plugin.IntersectedPageSetup = null;
            }

            return (int)result;
        }

        private void UpdatePageSetup(List<PageSetupSwitchData> pSwitchData, IntersectedPageSetup pUpdatedIntersect)
        {
            // For each document, applies the page setup chosen in the dialog. A non-empty common
            // setup name becomes the drawing's SetupType.
            for (int i = 0; i < pSwitchData.Count; i++)
            {
                var setupItem = m_oRestorePageSetup[i].NativeDoc.PageSetup;
                pUpdatedIntersect.TransferTo(setupItem, null);
                if (pUpdatedIntersect.CurrentPageSetupName != null && pUpdatedIntersect.CurrentPageSetupName.Length > 0)
                {
                    pSwitchData[i].SetupType = pUpdatedIntersect.CurrentPageSetupName;
                    setupItem.Update(pSwitchData[i].NativeDoc, pUpdatedIntersect.CurrentPageSetupName);
                }
                // A page setup file name is stored only for application custom setups. Other types
                // clear it, and an application custom setup with no new file name keeps the old
                // one.
                if (setupItem.PageSetupType == pbPageSetupTypeEnu.pbApplicationCustomPageSetup && !string.IsNullOrEmpty(pUpdatedIntersect.CurrentPageSetupFileName))
                {
                    pSwitchData[i].Drawing.PageSetupFileName = pUpdatedIntersect.CurrentPageSetupFileName;
                }
                else if (setupItem.PageSetupType != pbPageSetupTypeEnu.pbApplicationCustomPageSetup)
                {
                    pSwitchData[i].Drawing.PageSetupFileName = string.Empty;
                }
                pSwitchData[i].Drawing.PageSetupType = setupItem.PageSetupType;

                // For custom setups, the document's "Plots" data is captured into the switch data.
                if (m_oRestorePageSetup[i].NativeDoc.PageSetup.PageSetupType == pbPageSetupTypeEnu.pbCustomPageSetup)
                {
                    pSwitchData[i].CustomSettings = m_oRestorePageSetup[i].NativeDoc.GetNativeData("Plots");
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private PageSetupRetoreData BuildRestoreData(IntersectedPageSetup pIntersect, HashSet<PageSetupItem> pPageSetups, List<ANativeDoc> pSelectedFiles, PageSetupSwitchData pData)
        {
            // The "Native" defaults are replaced at once by the document's current type and name,
            // which PageSetupRestore later puts back.
            var resData = new PageSetupRetoreData();
            resData.DrawingCustomSettings = null;
            resData.DrawingPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
            resData.NativeDoc = pData.NativeDoc;
            resData.DrawingPageSetupName = "Native";

            resData.DrawingPageSetupType = resData.NativeDoc.PageSetup.PageSetupType;
            resData.DrawingPageSetupName = resData.NativeDoc.PageSetup.CurrentPageSetupName;

            pSelectedFiles.Add(pData.NativeDoc);
            var filename = pData.Drawing.FullPath;
            var appNames = this.m_PushbuttonPub.Plugin.GetApplicationPageSetups(filename);

            // Setups from every selected file go into one set; the comparer drops duplicates, so
            // each setup is offered once in the dialog.
            pPageSetups.AddRange(appNames.Select(setup => new PageSetupItem { PageSetup = setup, PageSetupFileName = filename }));


            if (!string.IsNullOrEmpty(pData.Drawing.PageSetupFileName))
            {
                var item = new PageSetupItem { PageSetup = pData.Drawing.PlotSetup, PageSetupFileName = pData.Drawing.PageSetupFileName };
                pPageSetups.Add(item);
            }

            // For custom setups, the current "Plots" data is snapshotted so that PageSetupRestore
            // can write it back.
            if (resData.DrawingPageSetupType == pbPageSetupTypeEnu.pbCustomPageSetup)
            {
                resData.DrawingCustomSettings = resData.NativeDoc.GetNativeData("Plots");
            }

            bool found = false;
            var pageSetupType = APageSetup.GetPageSetupTypeFromName(m_PushbuttonPub.Plugin, pData.Drawing.PlotSetup, pData.Drawing.FullPath, pData.Drawing.PageSetupFileName, out found);
            // A setup name that cannot be resolved marks the current command as failed, while the
            // switch still returns 0 and plotting goes ahead.
            if(!found && m_oCommand != null)
                m_oCommand.SetErrorState(string.Format(CoreLoc.Translated.MSG_WARN_PAGE_SETUP_NOT_APPLIED, pData.Drawing.PlotSetup));

            //This will initialize the current page setup - i.e. this will switch the setups. If the PageSetupName is a global setup name it will revert back to that global setup.
            var pageSetup = GetPageSetupFromOpenDocument(pData, resData, pageSetupType);

            pIntersect.Intersect(resData.NativeDoc.PageSetup);

            // The first document sets the page type. Any document that differs (case-insensitive)
            // sets it to empty, which then stays empty because "" never matches again.
            if (pIntersect.CurrentPageType == null)
            {
                pIntersect.CurrentPageType = resData.NativeDoc.CurrentPageType;
            }
            else
            {
                if (String.Compare(pIntersect.CurrentPageType, resData.NativeDoc.CurrentPageType, true) != 0)
                {
                    pIntersect.CurrentPageType = string.Empty;
                }
            }

            // The setup name and file follow the same rule: "A4" and "a4" keep "A4", while "A4"
            // and "A3" clear both values to empty.
            if (pIntersect.CurrentPageSetupName == null)
            {
                pIntersect.CurrentPageSetupName = pData.Drawing.PlotSetup;
                pIntersect.CurrentPageSetupFileName = pData.Drawing.PageSetupFileName;
            }
            else
            {
                if(string.Compare(pIntersect.CurrentPageSetupName, pData.Drawing.PlotSetup, true) != 0)
                {
                    pIntersect.CurrentPageSetupName = string.Empty;
                    pIntersect.CurrentPageSetupFileName = string.Empty;
                }
            }

            return resData;
        }

        private IDataHash SilentlyOpenAndReadPageSetup(PageSetupSwitchData pData, PageSetupRetoreData pRestoreData, pbPageSetupTypeEnu pTypeEnum)
        {
            // Asks the plugin for the setup named by the drawing's PlotSetup inside its
            // PageSetupFileName, of the given type.
            return PbPub.Plugin.GetPageSetup(pData.Drawing.PageSetupFileName, pData.Drawing.PlotSetup, pTypeEnum);
        }

        private static IDataHash GetPageSetupFromOpenDocument(PageSetupSwitchData pData, PageSetupRetoreData pRestoreData, pbPageSetupTypeEnu pTypeEnum)
        {
            // Get current page-layout name - use this value for psName (i.e. act as a pseudo save as)
            switch (pTypeEnum)
            {
                case pbPageSetupTypeEnu.pbNativePageSetup:
                    pRestoreData.NativeDoc.PageSetup.Initialize(pRestoreData.NativeDoc, pbPageSetupTypeEnu.pbNativePageSetup);
                    break;
                case pbPageSetupTypeEnu.pbCustomPageSetup:
                    if (pData.CustomSettings != null && pData.CustomSettings.Length > 0)
                    {
                        pRestoreData.NativeDoc.SetNativeData("Plots", pData.CustomSettings);
                    }
                    pRestoreData.NativeDoc.PageSetup.Initialize(pRestoreData.NativeDoc, pbPageSetupTypeEnu.pbCustomPageSetup);
                    break;
                case pbPageSetupTypeEnu.pbGlobalPageSetup:
                    pRestoreData.NativeDoc.PageSetup.InitalizeGlobal(pRestoreData.NativeDoc, pData.SetupType);
                    break;
                case pbPageSetupTypeEnu.pbApplicationCustomPageSetup:
                    pRestoreData.NativeDoc.PageSetup.Initialize(pRestoreData.NativeDoc, pbPageSetupTypeEnu.pbApplicationCustomPageSetup, pData.Drawing.PageSetupFileName, pData.Drawing.PlotSetup);
                    break;
            }

            pRestoreData.NativeDoc.PageSetup.Update(pRestoreData.NativeDoc, pData.SetupType);
            return pRestoreData.NativeDoc.PageSetup;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static void ShowHelp(String pageName)
        {
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "ShowHelp()");
                // A new Form serves as the owner of the help window; the log always closes with
                // "0".
                Help.ShowHelp(new Form(), m_sHelpFilePath, HelpNavigator.Topic, pageName);
                return;
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err(null, null, oEx);
            }
            finally
            {
                PushbuttonPub.log.End("0");
            }
            return;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public bool PageSetupRestore()
        {
            // Returns false when the last switch recorded nothing; in that case no documents are
            // touched and CloseBackgroundDocuments is not called.
            if (m_oRestorePageSetup.Count == 0)
            {
                return false;
            }

            try
            {
                foreach (var data in m_oRestorePageSetup)
                {
                    // Records are not cleared after use, so calling this again replays the same
                    // restore.
                    if (data.DrawingPageSetupType == pbPageSetupTypeEnu.pbCustomPageSetup && data.DrawingCustomSettings != null)
                    {
                        data.NativeDoc.SetNativeData("Plots", data.DrawingCustomSettings);
                    }
                    // Global setups are restored by name and every other type by its type; each
                    // document then gets Update with its saved setup name.
                    if (data.DrawingPageSetupType != pbPageSetupTypeEnu.pbGlobalPageSetup)
                    {
                        data.NativeDoc.PageSetup.Initialize(data.NativeDoc, data.DrawingPageSetupType);
                    }
                    else
                    {
                        data.NativeDoc.PageSetup.InitalizeGlobal(data.NativeDoc, data.DrawingPageSetupName);
                    }
                    data.NativeDoc.PageSetup.Update(data.NativeDoc, data.DrawingPageSetupName);
                }
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "PageSetupRestore()", null, oEx);
                return false;
            }
            finally
            {
                // Background documents are closed after any restore attempt, even one that failed.
                PbPub.Plugin.CloseBackgroundDocuments();
            }
            return true;
        }
        #endregion

        #region BOOKMARKS

        public bool ShowGlobalBookmarksButton
        {
            get { return m_bShowGlobalBookmarksButton; }
        }

        /// <summary>
        /// The Bookmarks* properties read m_oBookmarks directly and need SetBookmarks to have
        /// supplied a value.
        /// </summary>
        public bool BookmarksEnabled { get { return m_oBookmarks.Enabled; } }

        public BatchBookmarksTypeEnu BookmarksType { get { return m_oBookmarks.BookmarksType; } }

        public String BookmarksDyanimcText { get { return m_oBookmarks.DynamicText; } }

        public bool BookmarksIncludePage { get { return m_oBookmarks.IncludePage; } }

        public bool BookmarksIncludeExtension { get { return m_oBookmarks.IncludeExtension; } }

        /// <summary>
        /// Result of the last wizard dialog, or Retry after an exception in Show.
        /// </summary>
        public DialogResult DialogResult { get { return m_eDialogResult; } }

        #endregion
    }
}
