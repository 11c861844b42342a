/*
 * Collects batch commands (open, close, plot, begin save and end save, with separate distillery
 * variants) from the public creator methods into a queue, and runs them in order when
 * ProcessCommands is called. ProcessCommands swaps in the batch conversion settings, can ask the
 * user to confirm overwrites, and builds layout-to-page mappings up front. It then dequeues each
 * command into ProcessCommand's dispatch. Save commands bracket plot commands: begin creates a
 * PubDoc and loads the plot file's settings, the plot commands add pages to it, and end writes it
 * out. On the non-distillery path the plotting itself runs in the document activation handler,
 * which can also drain later plot commands for the same file. Show runs the wizard dialog loop and
 * calls ProcessCommands after each pass, and fields such as m_oCommand, m_oPubDoc and
 * m_sCurrentFileName carry state between all these calls.
 */
using System;
using System.IO;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Interop;
using Mirilix.Plugin.Localization;
using SelviDex.GUI.Express;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using static SelviDex.Settings.SettingsModel;
using Mirilix.Core.Utilities.Plugin;
using BatchPageMapping = Mirilix.Core.Utilities.Plugin.BatchPageMapping; // both 207 (Mirilix.Core.Utilities) and 035 (.Plugin) declare it: the plug-in one, as APlugin names it
using LayoutKey = Mirilix.Core.Utilities.Plugin.LayoutKey; // the key type of that BatchPageMapping's LayoutToPage
using LayoutKeyComparer = Mirilix.Core.Utilities.Plugin.LayoutKeyComparer;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using System.Linq;
using  SelviDex.Interfaces;

namespace SelviDex.Batch
{
	/// <summary>
	/// One instance holds a single batch's queue, forms and saved settings; ProcessCommands clears
	/// the queues and per-run fields at its end, so the same manager can build and run another
	/// batch.
	/// </summary>
	public class BatchCommandManagerRedux : IBatchCommandManager
    {
		#region Private Const

		/// <summary>
		/// Prefix for the method tags passed to the log, so "Batch.BatchCmdMan." + "openDocX()"
		/// names the logging method.
		/// </summary>
		private const string CLASS_NAME = "Batch.BatchCmdMan.";
        /// <summary>
        /// Matched against lower-cased names: Show compares the product name for equality, while
        /// ConvertWithDistillery checks whether the current process name contains this text or
        /// WORD_NAME.
        /// </summary>
        private const string EXCEL_NAME = "excel";
        private const string WORD_NAME = "winword";
		#endregion attributes

		#region -- attributes --
		private PushbuttonPub   m_PushbuttonPub;
        private IBatchPlotForm m_oBatchPlotForm;
        private BatchOptionsForm      m_oBatchOptionsForm;
        private GalviTropressForm  m_oGalviTropressForm;
        private BatchOverwriteForm    m_oBatchOverwriteForm;
        private BatchProcessForm      m_oBatchProcessForm;
        /// <summary>
        /// Parent window handle taken from Show; processSave_End and GetUpdatedHwnd replace it with
        /// the plugin's Hwnd when it is no longer a window or a Win32Exception occurs.
        /// </summary>
        private IntPtr          m_iHwnd;
        /// <summary>
        /// When true, Plugin_OnDocActivate plots and stamps each layout with its own call; Show
        /// forces it to false when the product name equals EXCEL_NAME.
        /// </summary>
        private bool            m_bPageByPageMode;
        private bool            m_bShowGlobalBookmarksButton;
        /// <summary>
        /// FIFO of pending commands: the creator methods enqueue and ProcessCommand dequeues,
        /// including dequeues made early by ProcessPlotDocPeek.
        /// </summary>
        private Queue<BatchCommand>    m_oCmdQueue;
        /// <summary>
        /// SaveAs_Begin and SaveAs_End each enqueue the output path, so one save adds two entries;
        /// ProcessCommand only takes from here when m_sCurrentFileName is null.
        /// </summary>
        private Queue<string>   m_oFileNameQueue;
        /// <summary>
        /// Expected output files of the batch: before a run with the express form they are deleted,
        /// and afterwards each must exist before Submit is called.
        /// </summary>
        private List<string>    m_oFileNameList;
        /// <summary>
        /// Document active when Show started the wizard; closeDocX leaves it open unless
        /// PbPub.IsChildApp is set.
        /// </summary>
        private ANativeDoc        m_oBatchStartDoc;
        private bool            m_bShowProcess;
        /// <summary>
        /// The backup fields are written by SetBatchEnviroment and written back by
        /// ResetBatchEnviroment, so the two must run as a pair around each batch.
        /// </summary>
        private bool            m_bbackupOpenInReader;
        private bool            m_bbackupDeletePSFile;
        private string          m_sbackupDefaultFileType;
        private int             m_ibackupColorDepth;
        private int             m_ibackupLineRes;
        private JobOpts         m_obackupJobOpts;
        /// <summary>
        /// Set by SaveAs_Begin and read by PlotByDistillery and SaveAs_End, which then clears it;
        /// processSave_Begin and BeginDistillery assign it again from the command's Param while the
        /// batch runs.
        /// </summary>
        private PlotFileData    m_oPlotFile;
        /// <summary>
        /// Global stamps applied to every plotted page on both plot paths, in addition to each
        /// drawing's own stamps.
        /// </summary>
        private HashSet<BatchStampData>     m_oStamps;
        private BatchBookmarksData      m_oBookmarks;
        /// <summary>
        /// Filled by PageSetupSwitch with one entry per switched document, in the same order as its
        /// switch data, and read back by UpdatePageSetup and PageSetupRestore.
        /// </summary>
        private List<PageSetupRetoreData>   m_oRestorePageSetup;
        /// <summary>
        /// Reset to true at the start of each run and cleared for good once the process form's
        /// Check reports a cancel; from then on the remaining commands are only marked cancelled.
        /// </summary>
        private bool            m_bDoProcess;
        /// <summary>
        /// Result of the express form's Start; after the run it selects Submit or Cancel.
        /// </summary>
        private bool            m_bBbExpressRet;

        /// <summary>
        /// Passed to every PlotLayoutToPubDoc call; it comes from the express form's XmlDataFile
        /// and is null when no express form is in use.
        /// </summary>
        private XmlTextWriter   m_XmlW;
        private String          m_sCurrentFileName;

        /// <summary>
        /// Static so the static ShowHelp can read it; every constructor call overwrites it with the
        /// plugin's help file.
        /// </summary>
        private static string   m_sHelpFilePath = "";

        /// <summary>
        /// PubDoc being filled between a begin save and its end save; ClosePubDoc and Show set it
        /// back to null.
        /// </summary>
        private PubDoc          m_oPubDoc;
        /// <summary>
        /// Command being processed now; ProcessCommand sets it to null after each command, and
        /// ProcessPlotDocPeek restores it after its nested calls.
        /// </summary>
        private BatchCommand    m_oCommand;

        /// <summary>
        /// Output file name to page mapping, built by PreProcessCommands; the comparer ignores
        /// case, so two spellings of the same path share one mapping.
        /// </summary>
        private Dictionary<string, BatchPageMapping> m_oPageMapping;
        private DialogResult    m_eDialogResult;
        /// <summary>
        /// Re-entry guard so a plot reached from inside ProcessPlotDocPeek does not start a second
        /// peek.
        /// </summary>
        private bool            m_bPeeking;
        
        #endregion attributes

        #region -- properties --
        /// <summary>
        /// May be null; Show then creates a BatchPlotFormRedux.
        /// </summary>
        private IBatchPlotFormFactory _batchPlotFormFactory { get; set; }

        public PushbuttonPub PbPub => m_PushbuttonPub;

        /// <summary>
        /// True if UseDistillery == true and:
        /// Aspose is used, no plot file is set, or the plot file is a PDF.
        /// </summary>
        public bool PlotByDistillery => (m_PushbuttonPub.Plugin.UseDistillery && (m_PushbuttonPub.Plugin.UseAspose || m_oPlotFile == null || m_oPlotFile.FileExt.ToLower() == ".pdf")); 
        #endregion properties

        #region -- constructors --
        /// <summary>
        /// Creates a new BatchCommandManager. The constructor for the factory may be passed null or an implementation of the form interface. This
        /// is designed to allow custom batching DLLs to be written that use different form implementations, but it is not advisable to use anything
        /// other than BatchPlotFormRedux. Using null is acceptable.
        /// </summary>
        /// <param name="pPbPub">The PB PubDoc object.</param>
        /// <param name="pBatchPlotFormFactory">The batch plot form factory.</param>
        internal BatchCommandManagerRedux(PushbuttonPub pPbPub, IBatchPlotFormFactory pBatchPlotFormFactory = null)
        {
            // The options, overwrite and process forms are created once here and reused by every
            // batch this manager runs.
            m_PushbuttonPub = pPbPub;
            m_oBatchOptionsForm = new BatchOptionsForm(this);
            m_oBatchOverwriteForm = new BatchOverwriteForm(this);
            m_oBatchProcessForm = new BatchProcessForm();
            m_oGalviTropressForm = null;
            m_oCmdQueue = new Queue<BatchCommand>();
            m_oFileNameQueue = new Queue<string>();
            m_oFileNameList = new List<string>();
            m_oRestorePageSetup = new List<PageSetupRetoreData>();

            // Both branches attach the same handler, to activation or to open events; the handler
            // acts only for a BATCH_PLOT_DOC command in CMD_START state whose file name matches.
            if (PushbuttonPub.BatchCompatibilityLevel == CompatibilityLevel.Standard)
            {
                m_PushbuttonPub.Plugin.OnDocActivate += Plugin_OnDocActivate;
            }
            else
            {
                m_PushbuttonPub.Plugin.OnDocOpen += Plugin_OnDocActivate;
            }
            m_oPageMapping = new Dictionary<string, BatchPageMapping>(StringComparer.CurrentCultureIgnoreCase);
            // Sets the shared static help path, so the most recently constructed manager decides
            // which help file ShowHelp opens.
            m_sHelpFilePath = m_PushbuttonPub.Plugin.GetHelpFile();
            _batchPlotFormFactory = pBatchPlotFormFactory;
        }
        #endregion constructors

        #region -- public interface --

        #region Defaults
        /// <summary>
        /// Returns the default layout from the batch options.
        /// </summary>
        public string GetDefaultLayout()
        {
            return m_oBatchOptionsForm.GetDefaultLatout();
        }

        /// <summary>
        /// Returns the default page setup from the batch options.
        /// </summary>
        public string GetDefaultPageSetup()
        {
            return m_oBatchOptionsForm.GetDefaultPageSetup();
        }
        #endregion Defaults

        #region OpenDocX
        /// <summary>
        /// This function allows the user to open and close files, and control the output of how those files will be handled.
        /// </summary>
        /// <param name="pFileName">FileName of file to open.</param>
        /// <returns>ANativeDoc of the opened document.</returns>

        private ANativeDoc getOpenDocX(String pFileName)
        {
            // Looks only among documents the plugin already has; null comes back when there is no
            // PushbuttonPub, no match, or an exception, which is logged.
            ANativeDoc doc = null;
            try
            {
                if(m_PushbuttonPub != null)
                {
                    doc = m_PushbuttonPub.Plugin.GetDocByName(pFileName, false);
                }
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "getOpenDocX()", pFileName, e);
            }
            return doc;
        }

        private ANativeDoc openDocX(String pFileName, bool pViewOnly)
        {
            ANativeDoc doc = null;
            try
            {
                if (m_PushbuttonPub != null)
                {
                    // An already open document is reused before the plugin is asked to open the
                    // file, so opening a file twice returns the same document.
                    doc = getOpenDocX(pFileName);
                    if (doc == null)
                    {
                        doc = m_PushbuttonPub.Plugin.OpenDoc(pFileName, pViewOnly);
                    }
                }
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "openDocX()", pFileName, e);
            }
            return doc;
        }
        #endregion  OpenDocX

        #region CloseDocX
        /// <summary>
        /// This function allows the user to open and close files, and control the output of how those files will be handled.
        /// </summary>
        /// <returns>bool true -> closed file; false -> failed to close file</returns>

        private bool closeDocX()
        {
            try
            {
                if(m_PushbuttonPub != null)
                {
                    // A document that is not open counts as closed and returns true. The start
                    // document is skipped unless the host is a child app, and that path returns
                    // false, which ProcessCommand reports as a close error.
                    ANativeDoc doc = getOpenDocX(m_oCommand.FileName);
                    if (doc == null)
                    {
                        return true;
                    }
                    else if (doc != null && (doc != m_oBatchStartDoc || PbPub.IsChildApp))
                    {
                        // For a close command BFlag holds CloseDoc's save flag.
                        doc.CloseDoc(m_oCommand.BFlag);
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "closeDocX()", null, e);
            }
            return false;
        }
        #endregion CloseDocX


        #region Process commands.

        private bool processOpen()
        {
            // For an open command BFlag holds OpenDoc's view-only flag.
            ANativeDoc doc = openDocX(m_oCommand.FileName, m_oCommand.BFlag);
            return doc != null;
        }

        private void Plugin_OnDocActivate(string pFileName)
        {
            // The guard makes the handler act at most once per command: it moves the state to
            // CMD_PROCESSING, so later activation events for the same file no longer match.
            if (m_oCommand != null && m_oCommand.Command == BatchCommandEnum.BATCH_PLOT_DOC && m_oCommand.CommandState == BatchCommandState.CMD_START && string.Compare(pFileName, m_oCommand.FileName, ignoreCase: true) == 0)
            {
                try
                {
                    PushbuttonPub.log.Begin(CLASS_NAME + "processPlotDoc");
                    ANativeDoc doc = getOpenDocX(m_oCommand.FileName);
                    if (doc == null)
                    {
                        m_oCommand.SetErrorState(string.Format(CoreLoc.Translated.BatchErrMsgFileNotFound, m_oCommand.FileName));
                    }
                    else
                    {
                        m_oCommand.CommandState = BatchCommandState.CMD_PROCESSING;
                        CADDrawingData drawing = (CADDrawingData)m_oCommand.Param;
                        string layouts = drawing.Layout;
                        string setup = drawing.PlotSetup;
                        string[] settings = null;
                        if (!string.IsNullOrEmpty(drawing.PlotSettings))
                        {
                            // PlotDoc ends every setting with '|', so {"a","b"} is stored as
                            // "a|b|" and splits back into {"a","b",""}.
                            settings = drawing.PlotSettings.Split('|');
                        }
                        bool silent = m_oBatchOptionsForm.Data.GetBool("SilentPlot");
                        AddToPubDocResultEnu result = AddToPubDocResultEnu.pbAddToPubDocSuccessful;
                        // Each PlotLayoutToPubDoc call below receives jobOpts.Copy() rather than
                        // jobOpts itself.
                        JobOpts jobOpts = this.m_PushbuttonPub.Plugin.GlobalConversionSettings.GetJobOptsCopy();

                        // FilterSheets turns the drawing's layout text into the list of sheet
                        // names to plot.
                        List<string> sheets = doc.FilterSheets(layouts);
                        if (m_bPageByPageMode == true)
                        {
                            foreach (string curLayout in sheets)
                            {
                                // With pDisplay false, PageSetupSwitch returns DialogResult.None,
                                // which is 0, unless it caught an exception and returned Abort;
                                // any nonzero value stops plotting.
                                int retSwitch = PageSetupSwitch(doc, drawing, curLayout, ref setup, ref settings, false);
                                if (retSwitch != 0)
                                {
                                    m_oCommand.SetErrorState(CoreLoc.Translated.BatchErrMsgCouldNotProcessPageSetupSwitch);
                                    break;
                                }
                                result = doc.PlotLayoutToPubDoc(m_oPubDoc, new string[]{curLayout}, jobOpts.Copy(), silent, false, m_XmlW, m_sCurrentFileName);
                                if (m_oStamps != null)
                                {
                                    foreach (BatchStampData stn in m_oStamps)
                                    {
                                        stn.StampDoc(m_oPubDoc);
                                    }
                                }

                                if (drawing.Stamps != null)
                                {
                                    foreach (BatchStampModel stn in drawing.Stamps)
                                    {
                                        stn.StampDoc(m_oPubDoc);
                                    }
                                }

                                // Negative and positive results are handled alike: the command's
                                // error is set from the result's text and no further layouts are
                                // plotted.
                                if (result < 0)
                                {
                                    m_oCommand.SetErrorState(doc.EnumToString(result));
                                    break;
                                }
                                else if (result > 0)
                                {
                                    m_oCommand.SetErrorState(doc.EnumToString(result));
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // In combined mode the page setup of the first sheet is switched once
                            // and every sheet is plotted in a single call.
                            int retSwitch = PageSetupSwitch(doc, drawing, sheets[0], ref setup, ref settings, false);
                            if (retSwitch != 0)
                            {
                                m_oCommand.SetErrorState(CoreLoc.Translated.BatchErrMsgCouldNotProcessPageSetupSwitch);
                            }
                            else
                            {
                                string[] layoutArray = new string[sheets.Count];
                                for (int i = 0; i < sheets.Count; i++)
                                {
                                    layoutArray[i] = sheets[i];
                                }
                                result = doc.PlotLayoutToPubDoc(m_oPubDoc, layoutArray, jobOpts.Copy(), silent, false, m_XmlW, m_sCurrentFileName);
                                // Each stamp is applied once per plotted sheet with page indexes 0
                                // to sheets.Count - 1, so with three sheets a stamp gets
                                // StampDoc(m_oPubDoc, 0), (…, 1) and (…, 2).
                                if (m_oStamps != null)
                                {
                                    foreach (BatchStampData stn in m_oStamps)
                                    {
                                        for (int i = 0; i < sheets.Count; i++)
                                        {
                                            stn.StampDoc(m_oPubDoc, i);
                                        }
                                    }
                                }

                                if (drawing.Stamps != null)
                                {
                                    foreach (var stn in drawing.Stamps)
                                    {
                                        for (int i = 0; i < sheets.Count; i++)
                                        {
                                            stn.StampDoc(m_oPubDoc, i);
                                        }
                                    }
                                }

                                if (result < 0)
                                {
                                    m_oCommand.SetErrorState(doc.EnumToString(result));
                                }
                                else if (result > 0)
                                {
                                    m_oCommand.SetErrorState(doc.EnumToString(result));
                                }
                            }
                        }
                    }
                }
                catch(Exception e)
                {
                    m_oCommand.SetErrorState(string.Format(CoreLoc.Translated.BatchErrMsgException, e.Message));
                    PushbuttonPub.log.Err(null, null, e);
                }
                finally
                {
                    // The finally runs even after errors. It restores page setups, reporting a
                    // failed restore only if the command is not already in error, and then drains
                    // following plot commands while this document is still active.
                    PushbuttonPub.log.End(m_oCommand.ErrorMessage);
                    // PageSetupRestore returns false when nothing was switched, for example when
                    // the document was not found; that case is already in error, so no second
                    // message replaces the first.
                    if (!PageSetupRestore() && m_oCommand.CommandState != BatchCommandState.CMD_ERROR)
                    {
                        m_oCommand.SetErrorState(CoreLoc.Translated.BatchErrMsgCouldNotRestorePageSetup);
                    }
                    ProcessPlotDocPeek();
                    m_oPubDoc?.BreweryPsDoc?.InitializeDocInfo();
                }
            }
        }

        private bool processPlotDoc()
        {
            try
            {
                // An open, active document is plotted at once. Otherwise any open copy is closed
                // and the file is opened again, and the plotting is left to Plugin_OnDocActivate,
                // which the constructor attached to the plugin's activation or open event; this
                // method then closes the document.
                ANativeDoc doc = getOpenDocX(m_oCommand.FileName);
                if (doc != null && doc.IsActive)
                {
                    Plugin_OnDocActivate(doc.FullName);
                }
                else
                {
                    if (doc != null)
                    {
                        doc.CloseDoc(false);
                    }
                    doc = openDocX(m_oCommand.FileName, m_oCommand.BFlag);

                    if (doc != null)
                    {
                        doc.CloseDoc(false);
                    }
                    else
                    {
                        m_oCommand.SetErrorState(string.Format(CoreLoc.Translated.BatchErrMsgCouldNotOpenFile, m_oCommand.FileName));
                    }
                }
                // Success is read from the command's state, which Plugin_OnDocActivate may have
                // set to CMD_ERROR.
                return m_oCommand.CommandState != BatchCommandState.CMD_ERROR;
            }
            catch (Exception e)
            {
                m_oCommand.SetErrorState(string.Format(CoreLoc.Translated.BatchErrMsgException, e.Message));
                PushbuttonPub.log.Err(CLASS_NAME + "processPlotDoc()", null, e);
            }
            return false;
        }

        private void ProcessPlotDocPeek()
        {
            // While the current document is active, this drains queued plot commands for the same
            // file name (exact, case-sensitive ==) without reopening it. Begin and end save
            // commands in between are run as well; it stops at a plot command for another file, at
            // an open or close, at a null entry, or after BatchMaxProcessCount matching plots.
            if (!m_bPeeking && m_oCmdQueue != null)
            {
                int processCount = 0;
                m_bPeeking = true;
                BatchCommand cachedCmd = m_oCommand;
                try
                {
                    while (m_oCmdQueue.Count > 0)
                    {
                        BatchCommand next = m_oCmdQueue.Peek();
                        // Worked case: after PLOT a, the queue [PLOT a, END_SAVE, BEGIN_SAVE, PLOT
                        // a, PLOT b] runs the first PLOT a (count 1), END_SAVE, BEGIN_SAVE and
                        // PLOT a (count 2), then returns at PLOT b. With a maximum of 1 it would
                        // break at the second PLOT a.
                        if (next == null || processCount >= PushbuttonPub.BatchMaxProcessCount)
                        {
                            break;
                        }

                        switch (next.Command)
                        {
                            case BatchCommandEnum.BATCH_PLOT_DOC:
                                if (next.FileName == cachedCmd.FileName)
                                {
                                    processCount++;
                                }
                                else
                                {
                                    return;
                                }

                                break;
                            case BatchCommandEnum.BATCH_OPEN:
                            case BatchCommandEnum.BATCH_CLOSE:
                                return;
                        }

                        // The nested ProcessCommand sets m_oCommand to null, so the finally puts
                        // the cached command back for the caller, including after the early
                        // returns.
                        ProcessCommand();
                    }
                }
                catch (Exception e)
                {
                    PushbuttonPub.log.Err(typeof(BatchCommandManagerRedux).FullName + ".ProcessPlotDocPeek", null, e);
                }
                finally
                {
                    m_oCommand = cachedCmd;
                    m_bPeeking = false;
                }
            }
        }

        private bool processSave_Begin()
        {
            try
            {
                // Each begin save starts a fresh PubDoc that the following plot commands fill
                // until the matching end save.
                m_oPubDoc = new PubDoc(null);

                AConversionSettings pSettings = this.m_PushbuttonPub.Plugin.GlobalConversionSettings;

                m_oPlotFile = (PlotFileData) m_oCommand.Param;
                // The plot file's settings are pushed into the global conversion settings and
                // applied; ResetBatchEnviroment puts the backed-up keys back after the run.
                m_oPlotFile.CopyTo(pSettings);
                pSettings.Update();

                this.m_PushbuttonPub.Plugin.OnSaveAsBeginStub(m_oPlotFile?.FileName);
                return true;
            }
            catch(Exception e)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "processSave_Begin", null, e);
            }
            return false;
        }

        private bool processSave_End()
        {
            try
            {
                // A null PubDoc means no begin save ran since the last ClosePubDoc or Show, so
                // nothing can be written.
                if(m_oPubDoc == null)
                {
                    m_oCommand.SetErrorState(string.Format(CoreLoc.Translated.BatchErrMsgCouldNotBeginSaveOfFile, m_oCommand.FileName));
                    return false;
                }

                string outFile = m_oCommand.FileName;

                bool silent = m_oBatchOptionsForm.Data.GetBool("SilentPlot");

                if (m_oGalviTropressForm != null)
                {
                    // With the express form the output goes to its order temp folder:
                    // "C:\out\plan.tif" becomes OrderTempDir + "\plan.pdf" when PDFOnly is set,
                    // and OrderTempDir + "\plan.tif" when it is not.
                    if (m_oGalviTropressForm.PDFOnly)
                    {
                        outFile = m_oGalviTropressForm.OrderTempDir + "\\" + Path.GetFileNameWithoutExtension(m_oCommand.FileName) + ".pdf";
                    }
                    else
                    {
                        outFile = m_oGalviTropressForm.OrderTempDir + "\\" + Path.GetFileName(m_oCommand.FileName);
                    }
                }
                m_PushbuttonPub.Plugin.OnSaveAsNotifyStub(m_oPubDoc);

                AConversionSettings pSettings = this.m_PushbuttonPub.Plugin.GlobalConversionSettings;

                // The stored handle can stop being a window during a long batch. It is refreshed
                // from the plugin and made the Owner again; if it is still invalid, only a warning
                // is logged and the save goes ahead.
                if(!User32.IsWindow(m_iHwnd))
                {
                    PushbuttonPub.log.Debug(null, CLASS_NAME + "processSave_End: Updating/refreshing the current window handle.");
                    m_iHwnd = m_PushbuttonPub.Plugin.Hwnd;
                    m_PushbuttonPub.Plugin.Owner = new WinWrapper(m_iHwnd);
                    if(!User32.IsWindow(m_iHwnd))
                    {
                        PushbuttonPub.log.Warn(null, CLASS_NAME + "processSave_End: Refreshed current window handle is still invalid.");
                    }
                }

                // OpenInViewer was set from the batch options by SetBatchEnviroment at the start
                // of the run.
                bool bOpenFile = pSettings.GetBool("OpenInViewer");
                PbSaveAsResultEnu pbResult = m_oPubDoc.SaveAsEx(m_iHwnd, outFile, pSettings.AppName, false, bOpenFile, true);
                m_PushbuttonPub.Plugin.OnSaveAsEndStub(outFile);
                if (pbResult != PbSaveAsResultEnu.SaveAsSuccessful) // its success value (the other copy names it pbPdfSaveAsSuccessful)
                {
                    m_oCommand.SetErrorState(m_oPubDoc.EnumToString(pbResult));
                }
                return m_oCommand.CommandState != BatchCommandState.CMD_ERROR;
            }
            catch (Exception e)
            {
                m_oCommand.SetErrorState(string.Format(CoreLoc.Translated.BatchErrMsgException, e.Message));
                PushbuttonPub.log.Err(CLASS_NAME + "processSave_End", null, e);
            }
            finally
            {
                // Post-process data is cleared whether the save worked, failed or threw.
                m_oPubDoc?.ClearPostProcessData();
            }
            return false;
        }
        #endregion process commands.

        #region ClearPubDoc
        /// <summary>
        /// This function will clear the PubDoc for the next savesas call
        /// </summary>
        public void ClosePubDoc()
        {
            IDistilleryDocuments docs = m_oPubDoc?.DistilleryDocs;
            if (docs != null)
            {
                foreach (var doc in docs)
                {
                    // Each distillery document's temporary file is checked for locks, with
                    // closeAppsUsingFile set, before the document is closed.
                    // The Brewery's check (129) reports a lock in its log.
                    Mirilix.Brewery.Utilities.IsFileLocked(doc.TemporaryFilename, true);

                    doc.Close();
                }
            }

            // After this, processSave_End reports a begin-save error unless a new begin save
            // creates a PubDoc first.
            m_oPubDoc = null;
        }
        #endregion ClearPubDoc

        #region Process Commands.
        /// <summary>
        /// This function will actually accomplish the various file operations that are stored internally. It will process each one and then would be best to reset the list.
        /// Use the reset method to do that to allow flexible re-use.
        /// </summary>
        public void ProcessCommands()
        {
            // Records whether OnBatchBeginStub was called, so OnBatchEndStub is called only in
            // that case.
            bool pbBatchBeginCalled = false;
            m_bDoProcess = true;

            // With zero or one command the progress form is not shown, and ShowProcess stays false
            // after the run.
            if (m_oCmdQueue.Count <= 1)
            {
                m_bShowProcess = false;
            }

            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "ProcessCommands()");
                // Backs up the global settings and applies the batch options; the outer finally
                // always undoes this through ResetBatchEnviroment, even after the early return
                // below.
                SetBatchEnviroment(true);
                m_PushbuttonPub.Plugin.PluginMode = epbPluginMode.BATCH;
                if (m_oGalviTropressForm != null)
                {
                    try
                    {
                        // We want to clear out everything in our temp directory.
                        foreach (string file in m_oFileNameList)
                        {
                            if (File.Exists(file))
                            {
                                File.Delete(file);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // The exception text is split so each quoted path starts on its own line:
                        // a space before an opening quote and a space after a closing quote become
                        // line breaks.
                        string msg = string.Format(CoreLoc.Translated.MSG_ERR_BATCH_DELETE_FILES, e.Message.Replace(" \"", "\r\n\"").Replace("\" ", "\"\r\n"));
                        PushbuttonPub.MsgBox(m_iHwnd, msg);
                        PushbuttonPub.log.Err(CLASS_NAME + "ProcessCommands", "Error Resetting values!", e);
                        return;
                    }
                    // Start receives the number of expected output files, and its result later
                    // decides between Submit and Cancel.
                    m_bBbExpressRet = m_oGalviTropressForm.Start(m_iHwnd, m_oFileNameList.Count);
                    // Need to setup the new XML writer.
                    m_XmlW = m_oGalviTropressForm.XmlDataFile;
                }

                if (m_oBatchOptionsForm.ShowBatchOverwriteDialog)
                {
                    // If the user declines, every queued command is marked cancelled and the queue
                    // is emptied, so the loop below has nothing to run.
                    bool overwriteApproved = m_oBatchOverwriteForm.ProcessShow(new WinWrapper(m_iHwnd), m_oCmdQueue);
                    if (!overwriteApproved)
                    {
                        foreach (BatchCommand cmd in m_oCmdQueue)
                        {
                            cmd.CommandState = BatchCommandState.CMD_CANCEL;
                        }
                        m_oCmdQueue.Clear();
                    }
                }

                foreach (BatchCommand cmd in m_oCmdQueue)
                {
                    // The begin stub runs once per batch, at the first begin save of either kind,
                    // before any command is processed.
                    if (cmd.Command == BatchCommandEnum.BATCH_BEGIN_SAVE || cmd.Command == BatchCommandEnum.BATCH_BEGIN_SAVE_DISTILLERY)
                    {
                        m_PushbuttonPub.Plugin.OnBatchBeginStub();
                        pbBatchBeginCalled = true;
                        break;
                    }
                }

                if (m_bShowProcess)
                {
                    m_oBatchProcessForm.ShowStatus(m_oCmdQueue);
                }

                // Must run before the loop, because it walks the whole queue to number pages
                // before any command is dequeued.
                PreProcessCommands();

                // The loop ends only when the queue is empty; commands drained early by
                // ProcessPlotDocPeek shorten it.
                while (m_oCmdQueue.Count > 0)
                {
                    ProcessCommand();
                }

                if (m_bShowProcess)
                {
                    m_oBatchProcessForm.Hide();
                }

                if (m_oGalviTropressForm != null)
                {
                    // Submit needs a successful Start, every expected file on disk, and at least
                    // one file; a missing file leads to Cancel(…, false) and a failed Start to
                    // Cancel(…, true).
                    if (m_bBbExpressRet)
                    {
                        bool bSubmit = true;
                        foreach (String file in m_oFileNameList)
                        {
                            if (!File.Exists(file))
                            {
                                m_oGalviTropressForm.Cancel(m_iHwnd, false);
                                bSubmit = false;
                                break;
                            }
                        }

                        if (bSubmit && m_oFileNameList.Count > 0)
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
            catch (Exception e)
            {
                PushbuttonPub.log.Err(null, null, e);
            }
            finally
            {
                // The nested finally makes sure the settings are reset and the log section is
                // closed even if OnBatchEndStub throws.
                try
                {
                    if (pbBatchBeginCalled)
                    {
                        m_PushbuttonPub.Plugin.OnBatchEndStub();
                    }
                }
                finally
                {
                    ResetBatchEnviroment();
                    PushbuttonPub.log.End(null);
                }

                // Clearing the per-run fields and queues leaves the manager ready for the next
                // batch; the express form and XML writer are used for one run only.
                m_oPubDoc?.ClearPostProcessData();
                m_sCurrentFileName = null;
                m_oGalviTropressForm = null;
                m_XmlW = null;
                if (m_oCmdQueue != null)
                {
                    m_oCmdQueue.Clear();
                }
                if (m_oFileNameQueue != null)
                {
                    m_oFileNameQueue.Clear();
                }
                if (m_oFileNameList != null)
                {
                    m_oFileNameList.Clear();
                }
                if (m_bShowProcess)
                {
                    m_oBatchProcessForm.Hide();
                }
                // Returns the plugin to normal mode and drops any layout mapping left by an
                // unfinished save.
                m_PushbuttonPub.Plugin.PluginMode = epbPluginMode.NORMAL;
                m_PushbuttonPub.Plugin.LayoutToPageMapping = null;
            }
        }


        private void PreProcessCommands()
        {
            try
            {
                // Rebuilt for every run, so mappings from an earlier batch never carry over.
                m_oPageMapping.Clear();

                // Mappings are built only when the TransferHyperLinks feature is on; otherwise
                // begin save finds no entry and sets the plugin mapping to null.
                bool pbHyperLinkData = m_PushbuttonPub.Plugin.FeatureStatus("TransferHyperLinks");
                if(pbHyperLinkData)
                {
                    int pageCounter = 1;
                    BatchPageMapping lastPageMapping = null;
                    Dictionary<LayoutKey, int> fileLayouts = new Dictionary<LayoutKey, int>(new LayoutKeyComparer());
                    foreach(BatchCommand cmd in m_oCmdQueue)
                    {
                        if (cmd.Command == BatchCommandEnum.BATCH_BEGIN_SAVE || cmd.Command == BatchCommandEnum.BATCH_BEGIN_SAVE_DISTILLERY)
                        {
                            // Each begin save selects or creates the mapping for its output file
                            // and restarts page numbering at 1, so the plot commands after it
                            // number their pages from 1 in that file.
                            if(!m_oPageMapping.TryGetValue(cmd.FileName, out lastPageMapping))
                            {
                                lastPageMapping = new BatchPageMapping();
                                m_oPageMapping.Add(cmd.FileName, lastPageMapping);
                            }
                            pageCounter = 1;
                        }
                        if(cmd.Command == BatchCommandEnum.BATCH_PLOT_DOC || cmd.Command == BatchCommandEnum.BATCH_PLOT_DOC_DISTILLERY)
                        {
                            ANativeDoc doc = this.PbPub.Plugin.GetDocByName(cmd.FileName, true);
                            CADDrawingData cadData = cmd.Param as CADDrawingData;
                            if(cadData != null)
                            {
                                List<string> sheets = doc.FilterSheets(cadData.Layout);
                                foreach(string layout in sheets)
                                {
                                    // The lookup key always uses Occurrence 1; the count stored in
                                    // fileLayouts then gives this layout's occurrence across the
                                    // whole batch, which is not reset per save.
                                    LayoutKey layoutKey = new LayoutKey()
                                    {
                                        FileName = cadData.FullPath,
                                        LayoutName = layout,
                                        Occurrence = 1
                                    };
                                    int layoutPage = 0;
                                    if(!fileLayouts.TryGetValue(layoutKey, out layoutPage))
                                    {
                                        layoutPage = 1;
                                        fileLayouts.Add(layoutKey, layoutPage);
                                    }
                                    else
                                    {
                                        // Worked case: save X plots drawing A's layouts [L1, L2]
                                        // and then [L1]; L1 gets occurrence 1 on page 1, L2
                                        // occurrence 1 on page 2, and the second L1 occurrence 2
                                        // on page 3. A later save Y plotting L1 gets occurrence 3
                                        // on Y's page 1.
                                        layoutPage = (++fileLayouts[layoutKey]);
                                    }
                                    layoutKey.Occurrence = layoutPage;
                                    // A key already in the mapping keeps its first page number,
                                    // and the counter moves on only when a new key is added.
                                    if(lastPageMapping != null && !lastPageMapping.LayoutToPage.ContainsKey(layoutKey))
                                    {
                                        lastPageMapping.LayoutToPage.Add(layoutKey, pageCounter++);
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
            catch(Exception e)
            {
                PushbuttonPub.log.Err(null, null, e);
            }
        }

        /// <summary>
        /// This function will process a command. Ala the workers within the ProcessCommands() function.
        /// </summary>
        private bool ProcessCommand()
        {
            // Before each command, garbage is collected, finalizers are awaited, the thread sleeps
            // 25 ms, and Application.DoEvents pumps pending window messages, so a cancel click on
            // the progress form can be seen by Check.
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            Thread.Sleep(25);
            Application.DoEvents();

            if (m_bShowProcess)
            {
                // The &= keeps the flag false once a cancel has been seen, even if later Check
                // calls return false.
                m_bDoProcess &= !m_oBatchProcessForm.Check();
            }

            m_oCommand = m_oCmdQueue.Dequeue();
            m_oCommand.CommandState = BatchCommandState.CMD_START;

            // Fills the current output name only when none is set; begin save sets it again and
            // end save clears it.
            if (m_sCurrentFileName == null && m_oFileNameQueue.Count > 0)
            {
                m_sCurrentFileName = m_oFileNameQueue.Dequeue();
            }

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
                                m_oCommand.SetErrorState(string.Format(CoreLoc.Translated.BatchErrMsgCouldNotOpenFile, m_oCommand.FileName));
                            }
                            break;

                        case BatchCommandEnum.BATCH_CLOSE:
                            if (!closeDocX())
                            {
                                m_oCommand.SetErrorState(string.Format(CoreLoc.Translated.BatchErrMsgCouldNotCloseFile, m_oCommand.FileName));
                            }
                            break;

                        case BatchCommandEnum.BATCH_PLOT_DOC:
                            processPlotDoc();
                            break;

                        // These command types have no action here and finish as CMD_FINISH.
                        case BatchCommandEnum.BATCH_DELETE_FILE:
                        case BatchCommandEnum.BATCH_OVERWRITE_FILE:
                        case BatchCommandEnum.BATCH_NO_OVERWRITE_FILE:
                        case BatchCommandEnum.BATCH_RESET:
                        case BatchCommandEnum.BATCH_UPDATE:
                            break;

                        case BatchCommandEnum.BATCH_BEGIN_SAVE:
                            if (!processSave_Begin())
                            {
                                m_oCommand.SetErrorState(string.Format(CoreLoc.Translated.BatchErrMsgCouldNotBeginSaveOfFile, m_oCommand.FileName));
                            }
                            // The current file name and the plugin's layout mapping are set even
                            // when the begin save failed, so plots that follow look up pages in
                            // this output's mapping.
                            m_sCurrentFileName = m_oCommand.FileName;
                            BatchPageMapping pageMapping;
                            if(m_oPageMapping.TryGetValue(m_sCurrentFileName, out pageMapping))
                            {
                                m_PushbuttonPub.Plugin.LayoutToPageMapping = pageMapping.LayoutToPage;
                            }
                            else
                            {
                                m_PushbuttonPub.Plugin.LayoutToPageMapping = null;
                            }
                            break;
                        case BatchCommandEnum.BATCH_END_SAVE:
                            processSave_End();

                            // Clearing the name and the mapping keeps plots outside a save from
                            // using the last output's page numbers.
                            m_sCurrentFileName = null;
                            m_PushbuttonPub.Plugin.LayoutToPageMapping = null;
                            break;
                        case BatchCommandEnum.BATCH_BEGIN_SAVE_DISTILLERY:
                            if (!BeginDistillery())
                            {
                                m_oCommand.SetErrorState(string.Format(CoreLoc.Translated.BatchErrMsgCouldNotBeginSaveOfFile, m_oCommand.FileName));
                            }
                            break;
                        case BatchCommandEnum.BATCH_PLOT_DOC_DISTILLERY:
                            if (!ConvertWithDistillery())
                            {
                                m_oCommand.SetErrorState(string.Format(CoreLoc.Translated.BatchErrMsgCouldNotOpenFile, m_oCommand.FileName));
                            }
                            break;
                        case BatchCommandEnum.BATCH_END_SAVE_DISTILLERY:
                            processSave_End();
                            break;
                    }

                    // A command not in error becomes CMD_FINISH. An error while the express form
                    // is in use (close errors excepted) returns false before FinishItem runs and
                    // before m_oCommand is cleared.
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
                    m_oCommand.CommandState = BatchCommandState.CMD_CANCEL;
                }
            }
            catch (Exception e)
            {
                // An exception is logged only; the command keeps whatever state it had reached.
                PushbuttonPub.log.Err(null, null, e);
            }

            if (m_bShowProcess)
            {
                m_oBatchProcessForm.FinishItem();
            }

            m_oCommand = null;
            return true;
        }

        bool BeginDistillery()
        {
            try
            {
                // Works like processSave_Begin, then starts distillery output for this file with
                // m_obackupJobOpts, the job options SetBatchEnviroment saved at the start of the
                // run.
                m_oPubDoc = new PubDoc(null);

                AConversionSettings pSettings = this.m_PushbuttonPub.Plugin.GlobalConversionSettings;

                m_oPlotFile = (PlotFileData)m_oCommand.Param;
                m_oPlotFile.CopyTo(pSettings);
                pSettings.Update();

                this.m_PushbuttonPub.Plugin.OnSaveAsBeginStub(m_oPlotFile.FileName);
                m_sCurrentFileName = m_oCommand.FileName;
                m_PushbuttonPub.Plugin.InitializeDistillery(m_oPubDoc, m_sCurrentFileName, m_obackupJobOpts);

                return true;
            }
            catch (Exception)
            {
                // The exception is not logged here; ProcessCommand turns the false result into a
                // begin-save error.
                return false;
            }
        }

        bool ConvertWithDistillery()
        {
            try
            {
                ANativeDoc doc = getOpenDocX(m_oCommand.FileName);
                bool docIsOpen = false;

                // A document that is not open is opened read-only only when the process name
                // contains EXCEL_NAME or WORD_NAME; its page setup is initialised from the
                // drawing's PageSetupType, and it is closed again after being added.
                bool isOffice = (Process.GetCurrentProcess().ProcessName.ToLower().Contains(EXCEL_NAME) || Process.GetCurrentProcess().ProcessName.ToLower().Contains(WORD_NAME));
                if (doc == null && isOffice)
                {
                    doc = openDocX(m_oCommand.FileName, true); // Open readonly, even in office.
                    docIsOpen = true;
                    doc.PageSetup.Initialize(doc, (m_oCommand.Param as CADDrawingData).PageSetupType);
                }


                string pageRange = GetPageRangeString(doc, m_oCommand);
                List<BatchStampModel> stamps = GetStamps();
                String settings = GetSettings();

                // An open document is handed over as an object; otherwise only the file name is
                // passed and the plugin has to reach the file itself.
                if (doc != null)
                {
                    this.m_PushbuttonPub.Plugin.AddDistilleryDoc(doc, pageRange, stamps, settings, null, m_oBatchOptionsForm.FilenameBookmarks);
                }
                else
                {
                    this.m_PushbuttonPub.Plugin.AddDistilleryDoc(m_oCommand.FileName, pageRange, stamps, settings, null, m_oBatchOptionsForm.FilenameBookmarks);
                }

                if (docIsOpen)
                {
                    doc.CloseDoc(false);
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        string GetPageRangeString(ANativeDoc doc, BatchCommand cmd)
        {
            if (cmd.Param == null || !(cmd.Param is CADDrawingData)) return null;
            CADDrawingData cad = cmd.Param as CADDrawingData;

            // The literals are compared with case: "*Current*" becomes the document's current
            // sheet or, with no document, the plugin's DefaultPage; "All Pages" and "All Sheets"
            // give null, meaning no range; any other text is passed on unchanged.
            if (cad.Layout == "*Current*")
            {
                if (doc != null)
                {
                    return doc.CurrentSheetName;
                }
                else
                {
                    return this.m_PushbuttonPub.Plugin.DefaultPage;
                }
            }
            else if (cad.Layout == "All Pages" || cad.Layout == "All Sheets")
            {
                return null;
            }
            else
            {
                return cad.Layout;
            }
        }

        string GetSettings()
        {
            if(m_oCommand.Param == null || !(m_oCommand.Param is CADDrawingData))
            {
                return null;
            }

            CADDrawingData cad = m_oCommand.Param as CADDrawingData;
            // Returns the raw pipe-joined settings string built by PlotDoc, not the split array.
            return cad.PlotSettings;
        }

        List<BatchStampModel> GetStamps()
        {
            // Never returns null: the drawing's own stamps come first, followed by each global
            // stamp wrapped in a BatchStampModel.
            List<BatchStampModel> stamps = new List<BatchStampModel>();
            if (m_oCommand.Param != null && m_oCommand.Param is CADDrawingData)
            {
                CADDrawingData cad = m_oCommand.Param as CADDrawingData;
                if (cad.Stamps != null)
                {
                    stamps.AddRange(cad.Stamps);
                }
            }

            if (m_oStamps != null)
            {
                stamps.AddRange(m_oStamps.Select(bsd => {return new BatchStampModel(bsd);}));
            }

            return stamps;
        }

        bool SaveDistillery()
        {
            try
            {
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }


        #endregion process commands.

        #region Show and Hide public functions.
        /// <summary>
        /// Will show the batching form
        /// </summary>
        /// <param name="Hwnd">Hwnd to the parent window</param>
        /// <returns>A boolean to indicate the batching form and plotting process executed correctly without errors, or not</returns>
        public bool Show(IntPtr Hwnd)
        {
            // The short overloads show the global bookmarks button and enable page-by-page mode.
            return Show(Hwnd, true, true);
        }

        /// <summary>
        /// Will show the batching form
        /// </summary>
        /// <param name="Hwnd">Hwnd to the parent window</param>
        /// <param name="pUseGlobalBookmarks">Boolean to indicate whether to show the Global Bookmarks button or not</param>
        /// <returns>A boolean to indicate the batching form and plotting process executed correctly without errors, or not</returns>
        public bool Show(IntPtr Hwnd, bool pUseGlobalBookmarks)
        {
            return Show(Hwnd, pUseGlobalBookmarks, true);
        }

        /// <summary>
        /// Will show the batching form
        /// </summary>
        /// <param name="Hwnd">Hwnd to the parent window</param>
        /// <param name="pUseGlobalBookmarks">determines if the global bookmarks button is shown</param>
        /// <param name="pUsePageByPageMode">determines if page by page mode is enabled or disabled</param>
        /// <returns>A boolean to indicate the batching form and plotting process executed correctly without errors, or not</returns>
        public bool Show(IntPtr Hwnd, bool pUseGlobalBookmarks, bool pUsePageByPageMode)
        {
            // These are stored before any check, so they stay set even when Show returns early.
            this.m_iHwnd = Hwnd;
            this.m_bPageByPageMode = pUsePageByPageMode;
            this.m_bShowGlobalBookmarksButton = pUseGlobalBookmarks;
            DialogResult batchFormResult = DialogResult.Cancel;
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "Show()");
                List<string> unsavedFileList = m_PushbuttonPub.Plugin.GetUnsavedFileList();
                if (unsavedFileList != null && unsavedFileList.Count > 0)
                {
                    using FormWarnBatch warnBatch = new FormWarnBatch(unsavedFileList);
                    // Cancelling the unsaved-files warning leaves before any batch state is
                    // touched.
                    if (warnBatch.ShowDialog() == DialogResult.Cancel)
                    {
                        return false;
                    }
                }
                string strExecutableName = m_PushbuttonPub.Plugin.GetProductName().ToLower();
                if (strExecutableName == EXCEL_NAME)
                {
                    this.m_bPageByPageMode = false;
                }
                bool boolAutoCAD = false;
                // A product name containing the literal checked here sets IsAutocad on the batch
                // form.
                if (strExecutableName.ToLower().Contains("autocad"))
                {
                    boolAutoCAD = true;
                }

                if (m_PushbuttonPub.Plugin.GetInterfaceLocked(m_iHwnd))
                {
                    return false;
                }
                if (PushbuttonPub.ShowRegister(m_iHwnd, m_PushbuttonPub.Plugin.PluginType, false, m_PushbuttonPub.PluginName) && m_PushbuttonPub != null)
                {
                    // ResetBatchEnabled below runs whenever the register check passes, even if
                    // SetBatchEnabled returned false.
                    if (m_PushbuttonPub.Plugin.SetBatchEnabled())
                    {
                        WinWrapper appWrapper = null;

                        m_oBatchPlotForm = _batchPlotFormFactory?.CreateBatchPlotForm(this) ?? new BatchPlotFormRedux(this);
                        m_oBatchPlotForm.IsAutocad = boolAutoCAD;

                        // A handle of -1 means there is no parent window: the form shows in the
                        // taskbar, becomes the plugin's Owner, and is shown without an owner.
                        if (m_iHwnd.ToInt32() == -1)
                        {
                            m_oBatchPlotForm.ShowInTaskbar = true;
                            m_PushbuttonPub.Plugin.Owner = new Mirilix.Core.Utilities.WinWrapper(m_oBatchPlotForm.Handle);
                        }
                        else
                        {
                            appWrapper = new WinWrapper(m_iHwnd);
                            m_PushbuttonPub.Plugin.Owner = appWrapper;
                        }

                        // Remembered so closeDocX does not close the document the user started
                        // from.
                        m_oBatchStartDoc = m_PushbuttonPub.Plugin.GetActiveDoc();
                        do
                        {
                            try
                            {
                                // Every pass runs ProcessCommands, even after a cancel, so queued
                                // commands are run or cleared and the settings are reset each
                                // time.
                                if (m_oBatchPlotForm.ProcessBatchWizard(true))
                                {
                                    if (m_iHwnd.ToInt32() == -1)
                                    {
                                        batchFormResult = m_oBatchPlotForm.ShowDialog();
                                    }
                                    else
                                    {
                                        batchFormResult = m_oBatchPlotForm.ShowDialog(appWrapper);
                                    }
                                }
                                else
                                {
                                    batchFormResult = DialogResult.Cancel;
                                }

                                m_eDialogResult = batchFormResult;
                                
                                this.ProcessCommands();
                            }
                            catch(System.ComponentModel.Win32Exception ex)
                            {
                                // A Win32Exception refreshes the handle and owner; batchFormResult
                                // keeps its last value, so a Retry returned before the throw loops
                                // again, while a throw in the first ShowDialog leaves Cancel and
                                // ends the loop.
                                appWrapper = GetUpdatedHwnd(appWrapper, ex);
                            }

                            // After a run, m_oPlotFile holds the plot file of the last processed
                            // begin save, because processSave_Begin and BeginDistillery assign it
                            // again after SaveAs_End cleared it when the command was queued.
                            if(batchFormResult == DialogResult.Retry && !string.IsNullOrEmpty(m_oPlotFile?.FileExt))
                            {
                                AnalyticsCategory ext = AnalyticsCat.GetAnalyticsCategory(strExecutableName);
                                if(ext == AnalyticsCategory.PDF_from_APPext || ext == AnalyticsCategory.PDF_from_CAD || ext == AnalyticsCategory.PDF_from_SU)
                                {
                                    IAnalytics pAnalytics = UtilitiesFactory.Worker?.GetAnalytics();
                                    pAnalytics?.EventTrack(ext, "BatchPDF", m_oPlotFile.FileExt);
                                }
                            }

                        } while (batchFormResult == DialogResult.Retry);
                        m_oBatchStartDoc = null;
                    }
                    m_PushbuttonPub.Plugin.ResetBatchEnabled();
                    m_oBatchPlotForm = null;
                }
            }
            catch (Exception e)
            {
                // Any other exception leaves the loop, sets the public DialogResult to Retry, and
                // makes Show return false.
                m_eDialogResult = DialogResult.Retry;
                PushbuttonPub.log.Err(null, null, e);
            }
            finally
            {
                PushbuttonPub.log.End(batchFormResult.ToString());
            }
            m_oPubDoc = null;
            m_oBatchPlotForm = null;
            // Only OK counts as success; the loop exits only on a result other than Retry.
            return batchFormResult == DialogResult.OK;
        }

        private WinWrapper GetUpdatedHwnd(WinWrapper w32w, System.ComponentModel.Win32Exception ex)
        {
            PushbuttonPub.log.Err(null, null, ex);
            // Takes the plugin's current window as the new parent and owner, and returns the new
            // wrapper for the next ShowDialog.
            m_iHwnd = this.m_PushbuttonPub.Plugin.Hwnd;
            w32w = new WinWrapper(m_iHwnd);
            this.m_PushbuttonPub.Plugin.Owner = w32w;
            return w32w;
        }

        /// <summary>
        /// This function used to launch the batching Options dialog so the user can set batching behaviors independent from
        /// creating a call.
        /// </summary>
        /// <param name="pHwnd">Hwnd to the parent window</param>
        /// <returns>Boolean to indicate Ok(true) or Cancel(false)</returns>
        public bool ShowOptions(IntPtr pHwnd)
        {
            WinWrapper appWrapper = new WinWrapper(pHwnd);
            // Only OK returns true; any other dialog result returns false.
            if (this.m_oBatchOptionsForm.ShowDialog(appWrapper) == DialogResult.OK)
            {
                return true;
            }

            return false;
        }
        #endregion


        #region Create Open and Close commands.
        /// <summary>
        /// This function allows the user to open and close files, and control the output of how those files will be handled.
        /// </summary>
        /// <param name="pFileName">FileName of file to open.</param>
        /// <param name="pViewOnly">Boolean true -> open read only; false -> open for Markup.</param>
        /// <returns>A BatchCommand with state and possible info about the new document.</returns>
        public BatchCommand OpenDoc(String pFileName, bool pViewOnly)
        {
            try
            {
                // Only queues the command; nothing opens until ProcessCommands. The returned
                // object is the one ProcessCommand updates, so callers can read its state after
                // the run.
                BatchCommand cmd = new BatchCommand();
                cmd.Command = BatchCommandEnum.BATCH_OPEN;
                cmd.FileName = pFileName;
                cmd.BFlag = pViewOnly;
                m_oCmdQueue.Enqueue(cmd);
                return cmd;
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "OpenDoc()", pFileName, e);
            }
            return null;
        }
        #endregion  Create Open and Close commands.

        #region Toggle whether or not the process dialog is shown.
        /// <value>True to show the process dialog, false to hide.</value>
        public bool ShowProcess
        {
            get
            {
                // ProcessCommands sets this to false for a queue of zero or one command, and the
                // value stays false afterwards.
                return m_bShowProcess;
            }
            set
            {
                m_bShowProcess = value;
            }
        }
        #endregion toggle process dialog.

        #region Create Open / Close commands

        /// <summary>
        /// This function allows the user to open and close files, and control the output of how those files will be handled.
        /// </summary>
        /// <param name="pFileName">FileName of file to close.</param>
        /// <param name="pSaveFile">Boolean true -> save open doc; false -> ignore changes.</param>
        /// <returns>A BatchCommand with state and possible info about the closed document.</returns>
        public BatchCommand CloseDoc(String pFileName, bool pSaveFile)
        {
            try
            {
                // BFlag here means save changes, which closeDocX passes to CloseDoc.
                BatchCommand cmd = new BatchCommand();
                cmd.Command = BatchCommandEnum.BATCH_CLOSE;
                cmd.FileName = pFileName;
                cmd.BFlag = pSaveFile;
                m_oCmdQueue.Enqueue(cmd);
                return cmd;
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "CloseDoc()", pFileName, e);
            }
            return null;
        }
        #endregion Create Open / Close commands

        #region Batch Enviroment Reset / Update

        /// <summary>
        /// Will update the Batch enviroment with the user specified settings in the Batch Options form.
        /// </summary>
        /// <param name="pUpdate">A boolean indicating whether or not to update the settings</param>
        public void SetBatchEnviroment(bool pUpdate)
        {
            try
            {
                // Six values are backed up, but only OpenInViewer and DeleteTargetPs are
                // overwritten from the options; a second call before ResetBatchEnviroment would
                // back up the batch values in place of the user's.
                AConversionSettings pSettings = m_PushbuttonPub.Plugin.GlobalConversionSettings;
                m_bbackupOpenInReader = pSettings.GetBool("OpenInViewer");
                m_bbackupDeletePSFile = pSettings.GetBool("DeleteTargetPs");
                m_obackupJobOpts = pSettings.GetJobOptsCopy();
                m_sbackupDefaultFileType = pSettings.GetString("DefaultFileType");
                m_ibackupColorDepth = pSettings.GetInt("ColorDepth");
                m_ibackupLineRes = pSettings.GetInt("LineQuality");

                pSettings.Set("OpenInViewer", m_oBatchOptionsForm.Data.GetBool("OpenInViewer"));
                pSettings.Set("DeleteTargetPs", m_oBatchOptionsForm.Data.GetBool("DeleteTargetPs"));

                // With pUpdate false the new values are set but not applied until a later Update.
                if (pUpdate)
                {
                    pSettings.Update();
                }
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "SetBatchEnviroment", "Error setting values!", e);
            }
        }

        /// <summary>
        /// This function will undo all set functions, does NOT clear class attributes.
        /// </summary>
        public void ResetBatchEnviroment()
        {
            try
            {
                AConversionSettings pSettings = m_PushbuttonPub.Plugin.GlobalConversionSettings;

                // The OpenInViewer value in force during the batch is first copied into the
                // options and saved, so a change made during the batch persists there, and only
                // then are the backups restored.
                m_oBatchOptionsForm.Data.Set("OpenInViewer", pSettings.GetBool("OpenInViewer"));
                m_oBatchOptionsForm.SaveSettings();

                pSettings.Set("OpenInViewer", m_bbackupOpenInReader);
                pSettings.Set("DeleteTargetPs", m_bbackupDeletePSFile);
                pSettings.Set("DefaultFileType", m_sbackupDefaultFileType);
                pSettings.Set("ColorDepth", m_ibackupColorDepth);
                pSettings.Set("LineQuality", m_ibackupLineRes);
                // Job options are put back as an object, alongside the five keyed values.
                pSettings.JobOptsObj = m_obackupJobOpts;
                pSettings.Update();
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "SetBatchEnviroment", "Error Resetting values!", e);
            }
        }
        #endregion Batch Enviroment Reset / Update

        #region Create Save Commands.



        /// <summary>
        /// This fucntion is the beginning of the SaveAs command used in the Batch system.
        /// </summary>
        /// <param name="pID">ID number of the BatchCommand to use for internal reference</param>
        /// <param name="pFileName">FileName of document to plot.</param>
        /// <returns>A BatchCommand with state and info about what was done.</returns>
        public BatchCommand SaveAs_Begin(uint pID, string pFileName)
        {
            try
            {
                // Builds the plot file from the current global conversion settings and defers to
                // the overload, which queues the command.
                PlotFileData plotFile = new PlotFileData(pFileName, m_PushbuttonPub.Plugin.GlobalConversionSettings);
                return SaveAs_Begin(plotFile);
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "SaveAs()", pFileName, e);
            }
            return null;
        }

        public BatchCommand SaveAs_Begin(PlotFileData pPlotFile)
        {
            try
            {
                // Must be set before PlotByDistillery is read, so the command type follows this
                // plot file's extension.
                m_oPlotFile = pPlotFile;
                this.PbPub.Plugin.GetUseAspose(); // refreshes Plugin.UseAspose, which PlotByDistillery reads (GetUseAspose returns nothing, as 221's WordPlugin declares it)
                BatchCommand cmd = new BatchCommand();
                cmd.Command = PlotByDistillery ? BatchCommandEnum.BATCH_BEGIN_SAVE_DISTILLERY : BatchCommandEnum.BATCH_BEGIN_SAVE;
                cmd.ID = pPlotFile.ID;
                cmd.FileName = pPlotFile.FullPath;
                cmd.Param = pPlotFile;
                m_oCmdQueue.Enqueue(cmd);
                // The output path also goes into the file-name queue, which ProcessCommand reads
                // when no current file is set.
                m_oFileNameQueue.Enqueue(cmd.FileName);
                if (m_oGalviTropressForm == null)
                {
                    // The expected file is the given path, or the same file name inside the
                    // express form's temp folder when that form exists at the time of queuing.
                    m_oFileNameList.Add(cmd.FileName);
                }
                else
                {
                    m_oFileNameList.Add(m_oGalviTropressForm.OrderTempDir + "\\" + Path.GetFileName(cmd.FileName));
                }

                return cmd;
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "SaveAs_Begin()", pPlotFile.FullPath, e);
            }
            return null;
        }

        /// <summary>
        /// This function is the end of the SaveAs Command used in the Batch system.
        /// </summary>
        /// <returns>A BatchCommand with state and info about the conversion.</returns>
        public BatchCommand SaveAs_End()
        {
            try
            {
                BatchCommand cmd = new BatchCommand();
                // Relies on m_oPlotFile from the last SaveAs_Begin, so the end command type
                // matches its begin; without one, m_oPlotFile is null, the exception is logged and
                // null is returned.
                cmd.Command = PlotByDistillery ? BatchCommandEnum.BATCH_END_SAVE_DISTILLERY : BatchCommandEnum.BATCH_END_SAVE;
                cmd.ID = m_oPlotFile.ID;
                cmd.FileName = m_oPlotFile.FullPath;
                cmd.Param = null;
                m_oCmdQueue.Enqueue(cmd);
                // With m_oPlotFile cleared, plot commands queued outside a save use the distillery
                // path whenever UseDistillery is on.
                m_oPlotFile = null;
                m_oFileNameQueue.Enqueue(cmd.FileName);
                return cmd;
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "SaveAs_End()", null, e);
            }
            return null;
        }
        #endregion Create Save Commands

        #region Create PlotDoc Command
        /// <summary>
        /// Creates a PlotDoc command in the command queue.
        /// If the PDF type is selected then a conversion will occur. Otherwise
        /// all other plot commands will not have any affect except to open
        /// the given filename.
        /// </summary>
        /// <returns></returns>
        public BatchCommand PlotDoc(uint pID, string pFileName, string pLayoutName, string pPageSetup, string[] pCustomSettings)
        {
            try
            {
                CADDrawingData drawing = new CADDrawingData(pFileName);
                drawing.Layout = pLayoutName;
                drawing.PlotSetup = pPageSetup;
                if (pCustomSettings != null)
                {
                    // Each setting is followed by '|', so {"a","b"} becomes "a|b|"; a null array
                    // leaves PlotSettings unset.
                    StringBuilder sb = new StringBuilder();
                    foreach (string setting in pCustomSettings)
                    {
                        sb.Append(setting);
                        sb.Append('|');
                    }
                    drawing.PlotSettings = sb.ToString();
                }
                return PlotDoc(drawing);
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "PlotDoc()", pFileName, e);
            }
            return null;
        }

        /// <summary>
        /// Creates a PlotDoc command in the command queue.
        /// If the PDF type is selected then a conversion will occur. Otherwise
        /// all other plot commands will not have any affect except to open
        /// the given filename.
        /// </summary>
        /// <param name="pCADDrawing">CADDrawing in the list of files to open and plot from.</param>
        /// <returns></returns>
        public BatchCommand PlotDoc(CADDrawingData pCADDrawing)
        {
            try
            {
                BatchCommand cmd = new BatchCommand();
                // The plot type is fixed at queue time from the plot file of the latest
                // SaveAs_Begin, so PlotDoc belongs between SaveAs_Begin and SaveAs_End.
                cmd.Command = PlotByDistillery ? BatchCommandEnum.BATCH_PLOT_DOC_DISTILLERY : BatchCommandEnum.BATCH_PLOT_DOC;
                cmd.ID = pCADDrawing.ID;
                cmd.FileName = pCADDrawing.FullPath;
                // BFlag carries the drawing's view-only flag into openDocX.
                cmd.BFlag = pCADDrawing.ViewOnly;
                cmd.Param = pCADDrawing;
                m_oCmdQueue.Enqueue(cmd);
                return cmd;
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "PlotDoc()", pCADDrawing.FileName, e);
            }
            return null;
        }
        #endregion Create PlotDoc command.

        #region Stamps and Bookmarks
        /// <summary>
        /// This functions applies the list of BatchStampData to any CAD file that is marked as PluginName = "PDF".
        /// </summary>
        /// <param name="pStamps"></param>
        public void SetStamps(HashSet<BatchStampData> pStamps)
        {
            // The set is kept as given and read again at each plot, so later changes to it affect
            // plots still queued.
            m_oStamps = pStamps;
        }

        /// <summary>
        /// This function applies the BatchBookmarksdata to any saveas command that is being processed. If set, the information will be overwritten by the information stored in the kCadDrawingData for pmf files.
        /// </summary>
        /// <param name="pBookmarks">The default bookmarks to use in the pubdoc conversion.</param>
        public void SetBookmarks(BatchBookmarksData pBookmarks)
        {
            m_oBookmarks = pBookmarks;
        }
        #endregion Stamps/Bookmarks

        #region Show dialog controls.
        public bool ShowBatchCompleteDialog
        {
            get
            {
                // These dialog flags are stored on the options form, and ProcessCommands reads
                // ShowBatchOverwriteDialog from there.
                return m_oBatchOptionsForm.ShowBatchCompleteDialog;
            }
            set
            {
                m_oBatchOptionsForm.ShowBatchCompleteDialog = value;
            }
        }
        public bool ShowBatchOverwriteDialog
        {
            get
            {
                return m_oBatchOptionsForm.ShowBatchOverwriteDialog;
            }
            set
            {
                m_oBatchOptionsForm.ShowBatchOverwriteDialog = value;
            }
        }
        public bool ShowStartupDialog
        {
            get
            {
                return this.m_oBatchOptionsForm.ShowStartupDialog;
            }
            set
            {
                m_oBatchOptionsForm.ShowStartupDialog = value;
            }
        }
        #endregion Show dialog controls

        #region PageSetupSwitch
        /// <summary>
        /// This function is used to switch the page setup during the batch system. Look to the adoc.PageSetup object for public variables & functions that may
        /// be passed into this function.
        /// </summary>
        /// <param name="adoc"></param>
        /// <param name="pDrawing">pFileName is the name of the PMF document.</param>
        /// <param name="pSheetName">Sheet to allow changes on.</param>
        /// <param name="pType">The page setup to change to.</param>
        /// <param name="pCustomSettings">Any custom settings associated with the change.</param>
        /// <param name="pDisplay">Determines whether or not the page setup switch dialog should be shown.</param>
        public int PageSetupSwitch(ANativeDoc adoc, CADDrawingData pDrawing, String pSheetName, ref String pType, ref String[] pCustomSettings, bool pDisplay)
        {
            // Wraps one document in a one-element list for the list overload; the ref parameters
            // are only read here, never assigned.
            List<PageSetupSwitchData> switchData = new List<PageSetupSwitchData>();
            PageSetupSwitchData data = new PageSetupSwitchData();
            data.NativeDoc = adoc;
            data.SheetName = pSheetName;
            data.SetupType = pType;
            data.CustomSettings = pCustomSettings;
            data.Drawing = pDrawing;
            switchData.Add(data);
            return PageSetupSwitch(switchData, pDisplay);
        }
        
        /// <summary>
        /// This function is used to switch the page setup during the batch system. Look to the adoc.PageSetup object for public variables & functions that may
        /// be passed into this function.
        /// </summary>
        /// <param name="switchData">The file specific PageSetup information for the change.</param>
        /// <param name="pDisplay">Determines whether or not the page setup switch dialog should be shown.</param>
        public int PageSetupSwitch(List<PageSetupSwitchData> switchData, bool pDisplay)
        {
            // An empty list returns None, which is 0, without clearing the restore data of an
            // earlier switch.
            if(switchData.Count == 0)
            {
                return (int)DialogResult.None;
            }
            DialogResult result = DialogResult.None;
            // Restore data from any earlier switch is discarded, so PageSetupRestore must follow
            // each switch it is meant to undo.
            m_oRestorePageSetup.Clear();


            try
            {
                IntersectedPageSetup intersectedSetup = new IntersectedPageSetup();

                // The intersection starts from the first document's names and default; each
                // document is then merged into it.
                intersectedSetup.NativePageSetupName = switchData[0].NativeDoc.PageSetup.NativePageSetupName;
                intersectedSetup.GlobalPageSetupNames = switchData[0].NativeDoc.PageSetup.GlobalPageSetupNames;
                intersectedSetup.DefaultPageSetup = switchData[0].NativeDoc.PageSetup.DefaultPageSetup;
                intersectedSetup.CurrentPageType = null;

                // Prevent duplicate entries before they ever reach to backend.
                HashSet<PageSetupItem> pageSetups = new HashSet<PageSetupItem>(new PageSetupItemComparer());

                // track the files that are selected for the formankeys.
                List<ANativeDoc> selectedFiles = new List<ANativeDoc>();

                // Intersect the files to determine what the default values should be
                // in the PageSetup dialog.
                foreach(PageSetupSwitchData data in switchData)
                {
                    // Restore entries are added in switchData order, and UpdatePageSetup relies on
                    // index i matching in both lists.
                    PageSetupRetoreData restoreData = BuildRestoreData(intersectedSetup, pageSetups, selectedFiles, data);

                    m_oRestorePageSetup.Add(restoreData);
                }

                // Set the selected files for the front end.
                PbPub.Plugin.SelectedFiles = selectedFiles;

                // Set the values for the front end.
                if(intersectedSetup != null)
                {
                    intersectedSetup.PageSetupInfo = pageSetups.ToList<PageSetupItem>();
                    PbPub.Plugin.IntersectedPageSetup = intersectedSetup;
                }

                // Show the page setup switch if required.
                if (pDisplay)
                {
                    // The result is cast to DialogResult: OK applies the edited intersection to
                    // every document; any other result rolls them back only if the dialog reports
                    // DidRestore.
                    result = (DialogResult)PbPub.GUI.ShowSingleTab(m_oBatchPlotForm.Handle, CoreLoc.Translated.ToolBarButtonPageSetupToolTipText);

                    IntersectedPageSetup pUpdatedIntersect = PbPub.Plugin.IntersectedPageSetup as IntersectedPageSetup;

                    if (result == DialogResult.OK)
                    {
                        UpdatePageSetup(switchData, pUpdatedIntersect);
                    }
                    else
                    {
                        if(pUpdatedIntersect.DidRestore)
                        {
                            for (int i = 0; i < m_oRestorePageSetup.Count; i++)
                            {
                                APageSetup pageSetup = m_oRestorePageSetup[i].NativeDoc.PageSetup;
                                pageSetup.Restore();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "PageSetupSwitch()", null, e);
                // Any exception returns Abort, which callers see as a nonzero failure.
                return (int)DialogResult.Abort;
            }
            finally
            {
                // Runs on every path, so the plugin never keeps a sub-active document or
                // intersection from this switch.
                PbPub.Plugin.SetSubActiveDoc(null);
                PbPub.Plugin.IntersectedPageSetup = null;
            }
            return (int)result;
        }

        private void UpdatePageSetup(List<PageSetupSwitchData> pSwitchData, IntersectedPageSetup pUpdatedIntersect)
        {
            // Index i addresses both pSwitchData and m_oRestorePageSetup, which PageSetupSwitch
            // built in the same order.
            for (int i = 0; i < pSwitchData.Count; i++)
            {
                APageSetup pageSetup = m_oRestorePageSetup[i].NativeDoc.PageSetup;

                pUpdatedIntersect.TransferTo(pageSetup, null);
                // A non-empty chosen setup name becomes the new SetupType and is applied to the
                // document's page setup.
                if (pUpdatedIntersect.CurrentPageSetupName != null && pUpdatedIntersect.CurrentPageSetupName.Length > 0)
                {
                    pSwitchData[i].SetupType = pUpdatedIntersect.CurrentPageSetupName;
                    pageSetup.Update(pSwitchData[i].NativeDoc, pUpdatedIntersect.CurrentPageSetupName);
                }

                // An application custom setup keeps its file name only when the dialog chose one;
                // every other type clears the drawing's page setup file name.
                if (pageSetup.PageSetupType == pbPageSetupTypeEnu.pbApplicationCustomPageSetup && !string.IsNullOrEmpty(pUpdatedIntersect.CurrentPageSetupFileName))
                {
                    pSwitchData[i].Drawing.PageSetupFileName = pUpdatedIntersect.CurrentPageSetupFileName;
                }
                else if (pageSetup.PageSetupType != pbPageSetupTypeEnu.pbApplicationCustomPageSetup)
                {
                    pSwitchData[i].Drawing.PageSetupFileName = String.Empty;
                }
                pSwitchData[i].Drawing.PageSetupType = pageSetup.PageSetupType;
                // For custom setups the edited "Plots" native data is read back, so later plots
                // use what the dialog produced.
                if (m_oRestorePageSetup[i].NativeDoc.PageSetup.PageSetupType == pbPageSetupTypeEnu.pbCustomPageSetup)
                {
                    pSwitchData[i].CustomSettings = m_oRestorePageSetup[i].NativeDoc.GetNativeData("Plots");
                }
            }
        }

        private PageSetupRetoreData BuildRestoreData(IntersectedPageSetup pIntersect, HashSet<PageSetupItem> pPageSetups, List<ANativeDoc> pSelectedFiles, PageSetupSwitchData pData)
        {
            PageSetupRetoreData restoreData = new PageSetupRetoreData();
            restoreData.DrawingCustomSettings = null;

            // Store the current native configuration, in case we need to restore later.
            restoreData.DrawingPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
            restoreData.NativeDoc = pData.NativeDoc;
            restoreData.DrawingPageSetupName = "Native";

            // The native defaults set just above are replaced at once by the document's current
            // page setup type and name, which PageSetupRestore later puts back.
            restoreData.DrawingPageSetupType = restoreData.NativeDoc.PageSetup.PageSetupType;
            restoreData.DrawingPageSetupName = restoreData.NativeDoc.PageSetup.CurrentPageSetupName;

            // Add the files to the selected files list for the front end page setup dialog.
            pSelectedFiles.Add(pData.NativeDoc);

            // Add the Application level page setups to the HashSet
            string fileName = pData.Drawing.FullPath;
            IList<String> applicationPageSetup = this.m_PushbuttonPub.Plugin.GetApplicationPageSetups(fileName);
            // The comparer in the HashSet merges application setups repeated across documents;
            // each item's file name is the drawing's own path.
            pPageSetups.AddRange(applicationPageSetup.Select(setup =>
            {
                PageSetupItem pageItem = new PageSetupItem();
                pageItem.PageSetup = setup;

                // Set the multiple field to the same file path,
                // to make this type of page setup "application" wide.
                pageItem.PageSetupFileName = fileName;
                return pageItem;
            }));



            // Add the custom page setup name to the setup list if it exists.
            if (!string.IsNullOrEmpty(pData.Drawing.PageSetupFileName))
            {
                PageSetupItem item = new PageSetupItem();
                item.PageSetup = pData.Drawing.PlotSetup;
                item.PageSetupFileName = pData.Drawing.PageSetupFileName;
                pPageSetups.Add(item);
            }

            // Custom setups keep their "Plots" native data, so PageSetupRestore can write it back.
            if (restoreData.DrawingPageSetupType == pbPageSetupTypeEnu.pbCustomPageSetup)
            {
                restoreData.DrawingCustomSettings = restoreData.NativeDoc.GetNativeData("Plots");
            }

            // Open this setup so we can see if the CurrentPageType will match up.
            bool found = false;
            pbPageSetupTypeEnu pageSetupTypeEnum = APageSetup.GetPageSetupTypeFromName(this.m_PushbuttonPub.Plugin, pData.Drawing.PlotSetup, pData.Drawing.FullPath, pData.Drawing.PageSetupFileName, out found);
            if (!found)
            {
                // The current m_oCommand receives a not-applied warning through SetErrorState, but
                // switching goes on; m_oCommand must not be null here.
                this.m_oCommand.SetErrorState(string.Format(CoreLoc.Translated.MSG_WARN_PAGE_SETUP_NOT_APPLIED, pData.Drawing.PlotSetup));
            }


            // Applies the requested setup to the open document before it is merged into the
            // intersection.
            GetPageSetupFromOpenDocument(pData, restoreData, pageSetupTypeEnum);

            pIntersect.Intersect(restoreData.NativeDoc.PageSetup);
            // Worked case for page types: "A4" then "a4" keeps "A4" because the compare ignores
            // case, while "A4" then "Letter" gives an empty string; setup names below follow the
            // same rule, their file name going along with them.
            if (pIntersect.CurrentPageType == null)
            {
                pIntersect.CurrentPageType = restoreData.NativeDoc.CurrentPageType;
            }
            else if (string.Compare(pIntersect.CurrentPageType, restoreData.NativeDoc.CurrentPageType, true) != 0)
            {
                pIntersect.CurrentPageType = string.Empty;
            }


            if (pIntersect.CurrentPageSetupName == null)
            {
                pIntersect.CurrentPageSetupName = pData.Drawing.PlotSetup;
                pIntersect.CurrentPageSetupFileName = pData.Drawing.PageSetupFileName;
            }
            else if (string.Compare(pIntersect.CurrentPageSetupName, pData.Drawing.PlotSetup, true) != 0)
            {
                pIntersect.CurrentPageSetupName = string.Empty;
                pIntersect.CurrentPageSetupFileName = string.Empty;
            }

            return restoreData;
        }

        /// <summary>
        /// This method is the end point for Adobe DLL special handling. It
        /// passes through to the open backend to grab the proper page setup,
        /// even though the dialog is not launched.
        /// </summary>
        /// <param name="pData"></param>
        /// <param name="pRestoreData"></param>
        /// <param name="pTypeEnum"></param>
        /// <returns></returns>
        private IDataHash SilentlyOpenAndReadPageSetup(PageSetupSwitchData pData, PageSetupRetoreData pRestoreData, pbPageSetupTypeEnu pTypeEnum)
        {
            // Asks the plugin for the page setup named by the drawing's file name, setup name and
            // type; pRestoreData is not used.
            return PbPub.Plugin.GetPageSetup(pData.Drawing.PageSetupFileName, pData.Drawing.PlotSetup, pTypeEnum);
        }

        /// <summary>
        /// This method is the default handling for most other DLLs. It opens
        /// the file in the foreground, but the DLL should suppress the Save
        /// changes dialog, as well as the default opening file progress bar.
        /// </summary>
        /// <param name="pData"></param>
        /// <param name="pRestoreData"></param>
        /// <param name="pTypeEnum"></param>
        /// <returns></returns>
        private static IDataHash GetPageSetupFromOpenDocument(PageSetupSwitchData pData, PageSetupRetoreData pRestoreData, pbPageSetupTypeEnu pTypeEnum)
        {
            // Each type initialises the page setup its own way: custom writes the given "Plots"
            // data first when there is any, global uses SetupType, and application custom passes
            // the drawing's file and setup names. Every type then gets Update with SetupType.
            switch (pTypeEnum)
            {
                case pbPageSetupTypeEnu.pbNativePageSetup:
                    {
                        pRestoreData.NativeDoc.PageSetup.Initialize(pRestoreData.NativeDoc, pbPageSetupTypeEnu.pbNativePageSetup);
                        break;
                    }
                case pbPageSetupTypeEnu.pbCustomPageSetup:
                    {
                        if (pData.CustomSettings != null && pData.CustomSettings.Length != 0)
                        {
                            pRestoreData.NativeDoc.SetNativeData("Plots", pData.CustomSettings);
                        }
                        pRestoreData.NativeDoc.PageSetup.Initialize(pRestoreData.NativeDoc, pbPageSetupTypeEnu.pbCustomPageSetup);
                        break;
                    }

                case pbPageSetupTypeEnu.pbGlobalPageSetup:
                    {
                        pRestoreData.NativeDoc.PageSetup.InitalizeGlobal(pRestoreData.NativeDoc, pData.SetupType);
                        break;
                    }
                case pbPageSetupTypeEnu.pbApplicationCustomPageSetup:
                    {
                        pRestoreData.NativeDoc.PageSetup.Initialize(pRestoreData.NativeDoc, pbPageSetupTypeEnu.pbApplicationCustomPageSetup, pData.Drawing.PageSetupFileName, pData.Drawing.PlotSetup);
                        break;
                    }
            }
            pRestoreData.NativeDoc.PageSetup.Update(pRestoreData.NativeDoc, pData.SetupType);
            return pRestoreData.NativeDoc.PageSetup;
        }

        #endregion PageSetupSwitch

        #region ShowHelp
        /// <summary>
        /// This functions displays the BatchAPI help file.
        /// </summary>
        /// <param name="pageName"></param>
        public static void ShowHelp(string pageName)
        {
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "ShowHelp()");
                // Uses a new Form as the help owner and the static path set by the last
                // constructor call; errors are only logged.
                Help.ShowHelp(new Form(), m_sHelpFilePath, HelpNavigator.Topic, pageName);
            }
            catch(Exception e)
            {
                PushbuttonPub.log.Err(null, null, e);
            }
            finally
            {
                PushbuttonPub.log.End("0");
            }
        }
        #endregion

        #region PageSetupRestore
        /// <summary>
        /// This function will restore the page setup on the NativeDoc provided in the PageSetupSwitch function.
        /// </summary>
        /// <returns></returns>
        public bool PageSetupRestore()
        {
            // Without a prior switch there is nothing to restore: false is returned before the
            // try, so CloseBackgroundDocuments is not called on this path.
            if (m_oRestorePageSetup.Count == 0)
            {
                return false;
            }

            try
            {
                foreach (PageSetupRetoreData data in m_oRestorePageSetup)
                {
                    // Custom setups get their saved "Plots" data back before being initialised
                    // again; global setups are initialised by their saved name and all others by
                    // their saved type, then each is updated with the saved name.
                    if (data.DrawingPageSetupType == pbPageSetupTypeEnu.pbCustomPageSetup)
                    {
                        if (data.DrawingCustomSettings != null)
                        {
                            data.NativeDoc.SetNativeData("Plots", data.DrawingCustomSettings);
                        }
                    }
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
            catch (Exception e)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "PageSetupRestore()", null, e);
                return false;
            }
            finally
            {
                // Background documents are closed after any restore attempt, whether it worked or
                // threw.
                PbPub.Plugin.CloseBackgroundDocuments();
            }

            return true;
        }
        #endregion PageSetupRestore

        #region Mapping to properties
        public bool ShowGlobalBookmarksButton { get { return m_bShowGlobalBookmarksButton; } }
        /// <summary>
        /// These read m_oBookmarks directly, so SetBookmarks must be called before any of them is
        /// read.
        /// </summary>
        public bool BookmarksEnabled {  get {  return m_oBookmarks.Enabled; } }
        public BatchBookmarksTypeEnu BookmarksType { get { return m_oBookmarks.BookmarksType; } }
        public string BookmarksDyanimcText { get { return m_oBookmarks.DynamicText; } }
        public bool BookmarksIncludePage { get { return m_oBookmarks.IncludePage; } }
        public bool BookmarksIncludeExtension { get { return m_oBookmarks.IncludeExtension; } }

        /// <summary>
        /// Result of the last wizard pass in Show, or Retry if Show hit an exception.
        /// </summary>
        public DialogResult DialogResult => m_eDialogResult;
        #endregion

        #endregion -- public interface --
	}
}
