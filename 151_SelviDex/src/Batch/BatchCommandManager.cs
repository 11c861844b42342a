using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;
using System.Management;
using System.Xml;

using SelviDex.GUI.Express;
using Mirilix.Windows.Utilities;

namespace SelviDex.Batch
{
    /// <summary>
    /// This class provides the Batch Command Management functions that can be utilized 
    /// by an Mirilix plugin to process multiple files in a batch operation.
    /// </summary>
    public class BatchCommandManager : IBatchCommandManager
    {
        /// <summary>
        /// The class name as a string. 
        /// </summary>
        private const string CLASS_NAME = "Batch.BatchCmdMan.";

        /// <summary>
        /// The owning Mirilix Pushbutton Plugin connected to this batch manager.
        /// </summary>
        private PushbuttonPub m_PushbuttonPub;
        /// <summary>
        /// Store the current command being executed.
        /// </summary>
        private BatchCommand m_Command;
        /// <summary>
        /// Queue of commands to process.
        /// </summary>
        private Queue<BatchCommand> m_CmdQueue;
        /// <summary>
        /// Output file names in the order their save commands were queued. ProcessCommand takes one
        /// each time a save session starts.
        /// </summary>
        private Queue<string> m_FileNameQueue;
        /// <summary>
        /// Paths where output files are expected. Used to delete stale files before an Express
        /// order and to check that every file exists before Submit.
        /// </summary>
        private List<string> m_FileNameList;
        /// <summary>
        /// Is the process status form going to show?
        /// </summary>
        private Boolean m_bShowProcess;
        /// <summary>
        /// Should running the command continue?
        /// </summary>
        private Boolean m_bDoProcess;
        /// <summary>
        /// Save as data to 
        /// </summary>
        private PlotFileData m_oPlotFile;
        /// <summary>
        /// Window handle for plotted events.
        /// </summary>
        private IntPtr m_iHwnd;
        /// <summary>
        /// Form for Display the Batch Plot Dialog.
        /// </summary>
        private BatchPlotForm batchPlotForm;
        /// <summary>
        /// Form for Display the Batch Progress Dialog.
        /// </summary>
        private BatchProcessForm batchProcessForm;
        /// <summary>
        /// Form for Display the Batch Options Dialog.
        /// </summary>
        private BatchOptionsForm batchOptionsForm;
        /// <summary>
        /// Mirilix Express Form.
        /// </summary>
        private GalviTropressForm galviTropressForm;
        /// <summary>
        /// Form for Display the Batch Overwrite Dialog.
        /// </summary>
        private BatchOverwriteForm batchOverwriteForm;
        /// <summary>
        /// Xml File Writer.
        /// </summary>
        private XmlTextWriter m_XmlW;

        /// <summary>
        /// The pub doc output file for the current save session. It is null outside a session.
        /// </summary>
        private string m_CurrentFileName;

        private bool m_bBbExpressRet;

        /// Restore_drawingCustomSettings
        ///<summary>The custom settings saved in .cnt file.</summary>
        private string[] Restore_drawingCustomSettings;
        /// <summary>
        /// Restore_drawingPageSetupType
        /// </summary>
        private pbPageSetupTypeEnu Restore_drawingPageSetupType;
        /// <summary>
        /// Restore_drawingPageSetupName
        /// </summary>
        private string Restore_drawingPageSetupName;
        /// <summary>
        /// Restore_aNativeDoc
        /// </summary>
        private ANativeDoc Restore_aNativeDoc;
        /// <summary>
        /// Open in reader API settings backup.
        /// </summary>
        private bool m_bbackupOpenInReader;
        private bool m_bbackupDeletePSFile;
        private JobOpts m_obackupJobOpts;
        private string m_sbackupDefaultFileType;
        private int m_ibackupColorDepth;
        private int m_ibackupLineRes;
        private ANativeDoc m_oBatchStartDoc;

        public bool ShowGlobalBookmarksButton
        {
            get { return m_bShowGlobalBookmarksButton; }
        }

        /// <summary>
        /// The stamp being added.
        /// </summary>
        private HashSet<BatchStampData> m_oStamps;
        /// <summary>
        /// The top level bookmark to add.
        /// </summary>
        private BatchBookmarksData m_oBookmarks;

        /// <summary>
        /// Pub doc.
        /// </summary>
        private PubDoc m_PubDoc;

        /// <summary>
        /// Find the pushbutton pub for this batch mangaer.
        /// </summary>
        public PushbuttonPub PbPub
        {
            get { return m_PushbuttonPub; }
        }

        /// <summary>
        /// Create a new batch command manager that is used to control the batch of commands.
        /// </summary>
        /// <param name="pPbPub">The pushbutton Pub that create this batch command manager.</param>
        internal BatchCommandManager(PushbuttonPub pPbPub)
        {
            m_CurrentFileName = null;

            m_PushbuttonPub = pPbPub;
            m_bShowProcess = true;
            m_iHwnd = IntPtr.Zero;

            // Replaces "<X>" in shared static settings. After the first instance,
            // PLUGINS_BATCH_SETTINGS_KEY no longer contains "<X>", so later instances leave it as
            // it is.
            string l_sPageName = m_PushbuttonPub.Plugin.PageDescriptor;
            BatchConst.LAYOUT_ALL = "All <X>s".Replace("<X>", l_sPageName);
            BatchConst.PLUGINS_BATCH_SETTINGS_KEY = BatchConst.PLUGINS_BATCH_SETTINGS_KEY.Replace("<X>", m_PushbuttonPub.Plugin.GlobalConversionSettings.AppName);
            // Compatibility level 1 starts plots on document activation, and every other level
            // starts them on document open. Either way the same handler runs.
            if (PushbuttonPub.BatchCompatibilityLevel == 1)
            {
                m_PushbuttonPub.Plugin.OnDocActivate += this.Plugin_OnDocActivate;
            }
            else
            {
                m_PushbuttonPub.Plugin.OnDocOpen += this.Plugin_OnDocActivate;
            }

            m_Command = null;

            m_CmdQueue = new Queue<BatchCommand>();
            m_FileNameQueue = new Queue<string>();
            m_FileNameList = new List<string>();

            m_oPlotFile = null;
            m_PubDoc = null;

            batchPlotForm = null;
            batchProcessForm = new BatchProcessForm();
            batchOptionsForm = new BatchOptionsForm(this);
            batchOverwriteForm = new BatchOverwriteForm(this);
            galviTropressForm = null;

            m_obackupJobOpts = null;
            m_sbackupDefaultFileType = "";
            m_ibackupColorDepth = 0;
            m_ibackupLineRes = 0;

            m_XmlW = null;

            m_oStamps = null;
            m_oBookmarks = null;

            // ShowHelp is static and reads this path. Until an instance has been constructed, the
            // path is empty and no help is shown.
            m_sHelpFilePath = m_PushbuttonPub.Plugin.GetHelpFile();
        }

        /// <summary>
        /// Open a document by name.
        /// </summary>
        /// <param name="pFileName">The file name to open.</param>
        /// <param name="pViewOnly">File is in view only mode.</param>
        /// <returns>An ANativeDoc if it was open or null otherwise.</returns>
        private ANativeDoc openDocX(string pFileName, bool pViewOnly)
        {
            ANativeDoc l_doc = null;

            try
            {
                if (m_PushbuttonPub != null)
                {
                    // Try to open the file.
                    l_doc = getOpenDocX(pFileName);  // Is it already open?
                    if (l_doc == null)
                    {
                        l_doc = m_PushbuttonPub.Plugin.OpenDoc(pFileName, pViewOnly);
                    }
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "openDocX()", pFileName, ex);
            }

            return l_doc;
        }

        /// <summary>
        /// Get a document already open that matches the file name.
        /// </summary>
        /// <param name="pFile"></param>
        /// <returns></returns>
        private ANativeDoc getOpenDocX(string pFileName)
        {
            ANativeDoc l_doc = null;

            try
            {
                if (m_PushbuttonPub != null)
                {
                    l_doc = m_PushbuttonPub.Plugin.GetDocByName(pFileName, false);
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "getOpenDocX()", pFileName, ex);
            }

            return l_doc;
        }

        /// <summary>
        /// Search the managed list for the pattern.
        /// </summary>
        /// <param name="pCmd">The command to search for.</param>
        /// <param name="pStr">The file name to search for.</param>
        /// <returns>true if found false otherwise.</returns>
        private bool InList(BatchCommandEnum pCmd, string pStr)
        {
            try
            {
                if (m_CmdQueue != null)
                {
                    foreach (BatchCommand lCmd in m_CmdQueue)
                    {
                        if (lCmd != null && lCmd.Command == pCmd && lCmd.FileName == pStr)
                            return true;
                    }
                }
            }
            catch (Exception Ex)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "InList()", pCmd.ToString() + ", " + pStr, Ex);
            }

            return false;
        }

        /// <summary>
        /// Close a document after finding it. If it has not been modified then no need.
        /// </summary>
        /// <param name="pFile"></param>
        /// <returns></returns>
        private bool closeDocX()
        {
            try
            {
                if (m_PushbuttonPub != null)
                {
                    ANativeDoc l_doc = getOpenDocX(m_Command.FileName);
                    // A document that is not open counts as already closed.
                    if (l_doc == null)
                        return true;

                    if (l_doc != null)
                    {
                        // The document that was active when the batch dialog opened is left open,
                        // unless the plugin runs as a child application. Skipping that close makes
                        // this method return false, which is reported as a close error.
                        if (l_doc != m_oBatchStartDoc || PbPub.IsChildApp)
                        {
                            // Close the doc.
                            l_doc.CloseDoc(m_Command.BFlag);

                            return true;
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "closeDocX()", null, Ex);
            }

            return false;
        }

        /// <summary>
        /// Process the open command.
        /// </summary>
        /// <returns>True if it worked false otherwise.</returns>
        private bool processOpen()
        {
            // A failed open is logged by openDocX and reported by returning false.
            ANativeDoc l_doc = openDocX(m_Command.FileName, m_Command.BFlag);

            return l_doc != null;
        }

        /// <summary>
        /// Called when a document open or activated
        /// </summary>
        /// <param name="pFileName">The docs file name.</param>
        void Plugin_OnDocActivate(string pFileName)
        {
            // This handler is the entry point of a plot. It acts only while the current command is
            // a BATCH_PLOT_DOC still in CMD_START whose file matches the event's file name,
            // ignoring case. Open and activate events for any other document, or a repeat event
            // after processing began, are ignored.
            if (m_Command != null
                && m_Command.Command == BatchCommandEnum.BATCH_PLOT_DOC
                && m_Command.CommandState == BatchCommandState.CMD_START
                && String.Compare(pFileName, m_Command.FileName, true) == 0)
            {
                try
                {
                    PushbuttonPub.log.Begin(CLASS_NAME + "processPlotDoc");

                    // Get the document to plot.
                    ANativeDoc l_doc = getOpenDocX(m_Command.FileName);
                    if (l_doc == null)
                    {
                        m_Command.SetErrorState(String.Format(Properties.Resources.BatchErrMsgFileNotFound, m_Command.FileName));
                        return;
                    }

                    // Processing this command
                    m_Command.CommandState = BatchCommandState.CMD_PROCESSING;

                    // Extract the CAD drawing object data.
                    CADDrawingData l_drawing = (CADDrawingData)m_Command.Param;

                    // Page setup
                    string l_sLayout = l_drawing.Layout;
                    string l_sPlotSetupName = l_drawing.PlotSetup;
                    string[] l_sCustomSettings = null;
                    // PlotSettings is stored with a trailing pipe by PlotDoc, so splitting "A|B|"
                    // gives three entries: "A", "B" and an empty last one.
                    if (l_drawing.PlotSettings != null && l_drawing.PlotSettings.Length > 0)
                        l_sCustomSettings = l_drawing.PlotSettings.Split(new char[] { '|' });

                    // Set the silent plot flag to 
                    bool l_bSilentPlot = batchOptionsForm.Data.GetBool("SilentPlot");
                    AddToPubDocResultEnu l_oResult = AddToPubDocResultEnu.pbAddToPubDocSuccessful;

                    // Create a copy of the current plot settings so they don't get current with Batch Plot settings.
                    JobOpts l_oTemp = m_PushbuttonPub.Plugin.GlobalConversionSettings.GetJobOptsCopy();

                    // Determine sheets to plot.
                    List<string> l_slSheets = l_doc.FilterSheets(l_sLayout);
                    // In page-by-page mode every sheet gets its own page setup switch and plot
                    // call. The first failure stops the remaining sheets of this drawing.
                    if (m_bPageByPageMode)
                    {
                        // Create the pdf appending the content from one sheet at a time.
                        // Process each sheet in the list.
                        foreach (string l_sSheet in l_slSheets)
                        {
                            //Switch page setup.
                            if (PageSetupSwitch(l_doc, l_drawing, l_sSheet, ref l_sPlotSetupName, ref l_sCustomSettings, false) != 0)
                            {
                                m_Command.SetErrorState(Properties.Resources.BatchErrMsgCouldNotProcessPageSetupSwitch);
                                break;
                            }

                            l_oResult = l_doc.PlotLayoutToPubDoc(m_PubDoc, new string[] { l_sSheet }, l_oTemp.Copy(), l_bSilentPlot, false, m_XmlW, m_CurrentFileName);

                            // Stamps are applied after each single-sheet plot, so each stamp is
                            // applied once per sheet as it is appended.
                            if (m_oStamps != null)
                            {
                                foreach (BatchStampData lstamp in m_oStamps)
                                {
                                    lstamp.StampDoc(m_PubDoc);
                                }
                            }

                            // Any result other than pbAddToPubDocSuccessful, whether negative or
                            // positive, is turned into an error state carrying the result text.
                            if (l_oResult < 0)
                            {
                                m_Command.SetErrorState(l_doc.EnumToString(l_oResult));
                                break;
                            }
                            else if (l_oResult > 0)
                            {
                                m_Command.SetErrorState(l_doc.EnumToString(l_oResult));
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Create the pdf appending all content from all the sheets.
                        //Switch page setup.
                        if (PageSetupSwitch(l_doc, l_drawing, l_slSheets[0], ref l_sPlotSetupName, ref l_sCustomSettings, false) != 0)
                        {
                            m_Command.SetErrorState(Properties.Resources.BatchErrMsgCouldNotProcessPageSetupSwitch);
                        }
                        else
                        {
                            string[] l_oList = new string[l_slSheets.Count];
                            for (int l_iSheet = 0; l_iSheet < l_slSheets.Count; ++l_iSheet)
                            {
                                l_oList[l_iSheet] = l_slSheets[l_iSheet];
                            }
                            l_oResult = l_doc.PlotLayoutToPubDoc(m_PubDoc, l_oList, l_oTemp.Copy(), l_bSilentPlot, false, m_XmlW, m_CurrentFileName);

                            if (m_oStamps != null)
                            {
                                foreach (BatchStampData lstamp in m_oStamps)
                                {
                                    // Stamps are applied once per sheet index from 0 to Count-1,
                                    // after all sheets have been added in a single call.
                                    for (int l_iSheet = 0; l_iSheet < l_slSheets.Count; ++l_iSheet)
                                    {
                                        lstamp.StampDoc(m_PubDoc, l_iSheet);
                                    }
                                }
                            }

                            if (l_oResult < 0)
                            {
                                m_Command.SetErrorState(l_doc.EnumToString(l_oResult));
                            }
                            else if (l_oResult > 0)
                            {
                                m_Command.SetErrorState(l_doc.EnumToString(l_oResult));
                            }
                        }
                    }
                    // If the command is still in CMD_PROCESSING here, every sheet plotted and it
                    // is marked finished. Its state is never left at CMD_PROCESSING once
                    // this handler ends.
                    if (m_Command.CommandState == BatchCommandState.CMD_PROCESSING)
                    {
                        m_Command.CommandState = BatchCommandState.CMD_FINISH;
                    }
                }
                catch (Exception Ex)
                {
                    m_Command.SetErrorState(String.Format(Properties.Resources.BatchErrMsgException, Ex.Message));
                    PushbuttonPub.log.Err(null, null, Ex);
                }
                finally
                {
                    // Always restore the page setup information.
                    PushbuttonPub.log.End(m_Command.ErrorMessage);

                    // The restore runs even after an exception so that the drawing's original page
                    // setup comes back. A restore failure is reported only when no earlier error
                    // message exists, so that earlier message is not overwritten.
                    if (!PageSetupRestore())
                    {
                        if (m_Command.CommandState != BatchCommandState.CMD_ERROR)
                        {
                            m_Command.SetErrorState(Properties.Resources.BatchErrMsgCouldNotRestorePageSetup);
                        }
                    }
                }
                // Runs after the finally block, so later plot commands for the same file are
                // handled inside this same event while the document is still open.
                ProcessPlotDocPeek();
            }
        }

        /// <summary>
        /// Process a plot of the current document to a PDF.
        /// </summary>
        private bool processPlotDoc()
        {
            try
            {
                // Call the reuse method then restore what we changed.
                ANativeDoc l_doc = getOpenDocX(m_Command.FileName);
                if (l_doc != null && l_doc.IsActive)
                {
                    Plugin_OnDocActivate(l_doc.FullName);
                }
                else
                {
                    // Close the document if already open.
                    if (l_doc != null)
                        l_doc.CloseDoc(false);
                    // Open the file to be plot.
                    l_doc = openDocX(m_Command.FileName, m_Command.BFlag);
                    if (l_doc == null)
                    {
                        m_Command.SetErrorState(String.Format(Properties.Resources.BatchErrMsgCouldNotOpenFile, m_Command.FileName));
                        return false;
                    }
                    // By this point the event handler has finished the plot during the open, so
                    // the drawing can be closed again without saving.
                    l_doc.CloseDoc(false);
                }
                return m_Command.CommandState != BatchCommandState.CMD_ERROR;
            }
            catch (Exception Ex)
            {
                m_Command.SetErrorState(String.Format(Properties.Resources.BatchErrMsgException, Ex.Message));
                PushbuttonPub.log.Err(CLASS_NAME + "processPlotDoc()", null, Ex);
            }

            return false;
        }

        /// <summary>
        /// Processes the commands that follow the current plot directly from this event. It stops
        /// at an open, a close, a plot of a different file, or after BatchMaxProcessCount further
        /// plots of the same file. Save commands in between are processed without being counted.
        /// </summary>
        private void ProcessPlotDocPeek()
        {
            // ProcessCommand can come back here through processPlotDoc and Plugin_OnDocActivate.
            // The m_bPeeking flag keeps that nested call from starting a second drain of the
            // queue.
            if (!m_bPeeking && m_CmdQueue != null)
            {
                int l_nCnt = 0;
                m_bPeeking = true;
                BatchCommand l_oCmd = this.m_Command;
                try
                {
                    while (m_CmdQueue.Count > 0)
                    {
                        BatchCommand ldata = m_CmdQueue.Peek();
                        // Set a maximum number of drawing that can be combined together.
                        if (ldata == null || l_nCnt >= PushbuttonPub.BatchMaxProcessCount)
                        {
                            break;
                        }

                        switch (ldata.Command)
                        {
                            // If we get to an open or close end the peek for additional plot commands.
                            case BatchCommandEnum.BATCH_OPEN:
                            case BatchCommandEnum.BATCH_CLOSE:
                                return;
                            case BatchCommandEnum.BATCH_PLOT_DOC:
                                if (ldata.FileName == l_oCmd.FileName)
                                {
                                    l_nCnt++;
                                }
                                else
                                {
                                    return;
                                }
                                break;
                        }
                        this.ProcessCommand();
                    }
                    return;
                }
                catch (Exception ex)
                {
                    PushbuttonPub.log.Err("SelviDex.Batch.BatchCommandManager.ProcessPlotDocPeek", null, ex);
                    return;
                }
                finally
                {
                    // ProcessCommand sets m_Command to null after each command. Putting back the
                    // original command keeps the caller's finally block and state checks working
                    // on the plot that started the peek.
                    this.m_Command = l_oCmd;
                    m_bPeeking = false;
                }
            }
        }

        /// <summary>
        /// Setup for the save.
        /// </summary>
        /// <returns></returns>
        private bool processSave_Begin()
        {
            try
            {
                // Create the pubdoc to use with this save process.
                m_PubDoc = new PubDoc();

                // Apply the plot file setting to the global conversion settings object.
                AConversionSettings l_settings = m_PushbuttonPub.Plugin.GlobalConversionSettings;
                m_oPlotFile = (PlotFileData)m_Command.Param;
                m_oPlotFile.CopyTo(l_settings);

                // Write to undoable.
                l_settings.Update();

                // Call a custom event to for users to affect the Save As operation.
                m_PushbuttonPub.Plugin.OnSaveAsBeginStub(m_oPlotFile.FileName);

                return true;
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "processSave_Begin", null, ex);
            }
            return false;
        }

        /// <summary>
        /// Create the pdf at the save as location.
        /// </summary>
        private bool processSave_End()
        {
            // A save end with no pub doc, for example after a failed begin, fails at once. The pub
            // doc is always released, so each begin allows exactly one save.
            try
            {
                if (m_PubDoc == null)
                {
                    m_Command.SetErrorState(String.Format(Properties.Resources.BatchErrMsgCouldNotBeginSaveOfFile, m_Command.FileName));
                    return false;
                }

                // Load the parameters from the batch command.
                string l_sName = m_Command.FileName;

                // Set the silent plot flag to 
                bool l_bSilentPlot = batchOptionsForm.Data.GetBool("SilentPlot");

                if (galviTropressForm != null)
                {
                    // For an Express order the output goes to the order's temp directory. For
                    // example, "Sheet1.xyz" becomes "<temp>\Sheet1.pdf" when the order is PDF
                    // only, and keeps its name otherwise.
                    if (galviTropressForm.PDFOnly)
                    {
                        l_sName = galviTropressForm.OrderTempDir + "\\" + Path.GetFileNameWithoutExtension(m_Command.FileName) + ".pdf";
                    }
                    else
                    {
                        l_sName = galviTropressForm.OrderTempDir + "\\" + Path.GetFileName(m_Command.FileName);
                    }
                }

                // Call a custom event to for users to affect the Save As operation.
                m_PushbuttonPub.Plugin.OnSaveAsNotifyStub(m_PubDoc);

                // Save the file.
                AConversionSettings l_oConvSettings = m_PushbuttonPub.Plugin.GlobalConversionSettings;
                PbSaveAsResultEnu l_SaveAsResult = m_PubDoc.SaveAs(m_iHwnd, m_PushbuttonPub.Plugin.ProductCodes, l_sName, l_oConvSettings.AppName);

                // Call a custom event to for users to affect the Save As operation.
                m_PushbuttonPub.Plugin.OnSaveAsEndStub(l_sName);

                if (l_SaveAsResult != PbSaveAsResultEnu.pbSaveAsSuccessful)
                {
                    m_Command.SetErrorState(m_PubDoc.EnumToString(l_SaveAsResult));
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "processSave_End", null, ex);
                m_Command.SetErrorState(String.Format(Properties.Resources.BatchErrMsgException, ex.Message));
                return false;
            }
            finally
            {
                m_PubDoc = null;
            }

            return m_Command.CommandState != BatchCommandState.CMD_ERROR;
        }

        /// <summary>
        /// Should the progress status screen be displayed?
        /// </summary>
        public Boolean ShowProcess
        {
            get { return m_bShowProcess; }
            set { m_bShowProcess = value; }
        }

        /// <summary>
        /// Display the batch printing dialog as a forced user modal dialog box.
        /// </summary>
        /// <params name="Hwnd">Owner handle</params>
        /// <returns>True if the user selected OK, false otherwise.</returns>
        public bool Show(IntPtr Hwnd)
        {
            return Show(Hwnd, true, true);
        }

        public bool Show(IntPtr Hwnd, bool pUseGlobalBookmarks)
        {
            return Show(Hwnd, pUseGlobalBookmarks, true);
        }

        /// <summary>
        /// hWnd -1 means there is no owner window. The plot form then shows in the taskbar and
        /// becomes the plugin's owner itself.
        /// </summary>
        public bool Show(IntPtr Hwnd, bool pUseGlobalBookmarks, bool pUsePageByPageMode)
        {
            m_iHwnd = Hwnd;

            m_bPageByPageMode = pUsePageByPageMode;

            m_bShowGlobalBookmarksButton = pUseGlobalBookmarks;

            DialogResult l_ret = DialogResult.Cancel;

            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "Show()");

                // Check for unsaved files in the managed list.
                List<string> l_noSaveFiles = m_PushbuttonPub.Plugin.GetUnsavedFileList();
                if (l_noSaveFiles != null && l_noSaveFiles.Count > 0)
                {
                    using FormWarnBatch lsaveWarn = new FormWarnBatch(l_noSaveFiles);
                    DialogResult result = lsaveWarn.ShowDialog();
                    // If the select cancel we are out of here.
                    if (result == DialogResult.Cancel)
                    {
                        return false;
                    }
                }

                // Check for perms.
                string l_name = m_PushbuttonPub.Plugin.GetProductName();
                l_name = l_name.ToLower();

                // Check if the interface is locked.
                if (m_PushbuttonPub.Plugin.GetInterfaceLocked(m_iHwnd))
                    return false;

                // Check the license.
                if (PushbuttonPub.ShowRegister(m_iHwnd, m_PushbuttonPub.Plugin.ProductCodes, false, m_PushbuttonPub.PluginName))
                {
                    if (m_PushbuttonPub != null)
                    {
                        if (m_PushbuttonPub.Plugin.SetBatchEnabled())
                        {
                            // Wrap the owner window handle so that clicking on it does not bring it to the front.
                            WinWrapper lOwnerWrapper = null;
                            // Create and show the batch plot dialog.
                            batchPlotForm = new BatchPlotForm(this);
                            if (m_iHwnd.ToInt32() == -1)
                            {
                                batchPlotForm.ShowInTaskbar = true;
                                m_PushbuttonPub.Plugin.Owner = new WinWrapper(batchPlotForm.Handle);
                            }
                            else
                            {
                                lOwnerWrapper = new WinWrapper(m_iHwnd);
                                m_PushbuttonPub.Plugin.Owner = lOwnerWrapper;
                            }
                            // Get the active doc so we can determine if we need to leave it active.
                            m_oBatchStartDoc = m_PushbuttonPub.Plugin.GetActiveDoc();
                            // The wizard and the processing repeat while the dialog returns Retry.
                            // Each pass processes the commands queued by that pass.
                            do
                            {
                                l_ret = DialogResult.Cancel;
                                if(batchPlotForm.ProcessBatchWizard(true))
                                {
                                    if (m_iHwnd.ToInt32() == -1)
                                    {
                                        l_ret = batchPlotForm.ShowDialog();
                                    }
                                    else
                                    {
                                        //if in a dialog we only have to disable one of the windows.  this will satish all dialogs in order to fix BSIW-4695
                                        l_ret = batchPlotForm.ShowDialog(lOwnerWrapper);
                                    }
                                }
                            
                                ProcessCommands();
                            }
                            while (l_ret == DialogResult.Retry);
                            m_oBatchStartDoc = null;
                        }
                        m_PushbuttonPub.Plugin.ResetBatchEnabled();
                        batchPlotForm = null;
                    }
                }
            }
            catch (Exception Ex)
            {
                PushbuttonPub.log.Err(null, null, Ex);
            }
            finally
            {
                // The license is released on every path, including after an early return for
                // unsaved files or a locked interface.
                PushbuttonPub.ReleaseLicense();
                PushbuttonPub.log.End(l_ret.ToString());
            }

            batchPlotForm = null;
            return l_ret == DialogResult.OK;
        }

        /// <summary>
        /// Display the Batch Options form.
        /// </summary>
        /// <param name="pHwnd"></param>
        /// <returns></returns>
        public bool ShowOptions(System.IntPtr pHwnd)
        {
            DialogResult l_eRet = batchOptionsForm.ShowDialog(new WinWrapper(pHwnd));

            if (l_eRet == DialogResult.OK)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Add open document command to the batch command queue.
        /// </summary>
        /// <param name="pFileName"></param>
        /// <returns></returns>
        public BatchCommand OpenDoc(string pFileName, bool pViewOnly)
        {
            try
            {
                BatchCommand oo = new BatchCommand();
                oo.Command = BatchCommandEnum.BATCH_OPEN;
                oo.FileName = pFileName;
                oo.BFlag = pViewOnly;
                m_CmdQueue.Enqueue(oo);
                return oo;
            }
            catch (Exception Ex)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "OpenDoc()", pFileName, Ex);
            }

            return null;
        }

        /// <summary>
        /// Add close command to the batch control queue.
        /// </summary>
        /// <param name="pFileName"></param>
        /// <param name="pSaveFile"></param>
        /// <returns></returns>
        public BatchCommand CloseDoc(string pFileName, bool pSaveFile)
        {
            try
            {
                BatchCommand oo = new BatchCommand();
                oo.Command = BatchCommandEnum.BATCH_CLOSE;
                oo.FileName = pFileName;
                oo.BFlag = pSaveFile;
                m_CmdQueue.Enqueue(oo);
                return oo;
            }
            catch (Exception Ex)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "CloseDoc()", pFileName, Ex);
            }

            return null;
        }

        /// <summary>
        /// Add a plot command to the batch command queue by 
        /// </summary>
        /// <param name="pFileName">Doc file name.</param>
        /// <param name="pLayoutName">Layout to plot.</param>
        /// <param name="pPageSetup">Page setup to use.</param>
        /// <returns></returns>
        public BatchCommand PlotDoc(uint pID, string pFileName, string pLayoutName, string pPageSetup, string[] pCustomSettings)
        {
            try
            {
                // Create a CAD drawing object.
                CADDrawingData l_drawing = new CADDrawingData(pFileName);

                // Set the plot settings for the drawing.
                l_drawing.Layout = pLayoutName;
                l_drawing.PlotSetup = pPageSetup;
                // Page setup settings should be saved as a single string with pipes as delimiters between entries.
                if (pCustomSettings != null)
                {
                    StringBuilder l_oBuilder = new StringBuilder();
                    foreach (string l_sSetting in pCustomSettings)
                    {
                        l_oBuilder.Append(l_sSetting);
                        l_oBuilder.Append('|');
                    }
                    l_drawing.PlotSettings = l_oBuilder.ToString();
                }
                // Return a plot doc command.
                return PlotDoc(l_drawing);
            }
            catch (Exception Ex)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "PlotDoc()", pFileName, Ex);
            }

            return null;
        }

        public BatchCommand PlotDoc(CADDrawingData pCADDrawing)
        {
            try
            {
                // Create a new batch command.
                BatchCommand oo = new BatchCommand();
                // Set the command for plot a doc.
                oo.Command = PbPub.Plugin.UseDistillery ? BatchCommandEnum.BATCH_PLOT_DOC_DISTILLERY : BatchCommandEnum.BATCH_PLOT_DOC;
                // Set the ID of the batch command.
                oo.ID = pCADDrawing.ID;
                // Set the file name from the CAD drawing.
                oo.FileName = pCADDrawing.FullPath;
                // Set the view only flag from the CAD drawing.
                oo.BFlag = pCADDrawing.ViewOnly;
                // Set the param to the plot layout used for the drawing.
                oo.Param = pCADDrawing;
                // Add the command to the queue
                m_CmdQueue.Enqueue(oo);

                return oo;
            }
            catch (Exception Ex)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "PlotDoc()", pCADDrawing.FileName, Ex);
            }

            return null;
        }

        /// <summary>
        /// Add a save as command to the batch command queue.
        /// </summary>
        /// <param name="pFileName">The pdf file name.</param>
        /// <returns></returns>
        public BatchCommand SaveAs_Begin(uint pID, string pFileName)
        {
            try
            {
                // Get the app name to see if we need to create a PADT or not.
                PlotFileData l_plotFile = new PlotFileData(pFileName, m_PushbuttonPub.Plugin.GlobalConversionSettings);
                return SaveAs_Begin(l_plotFile);
            }
            catch (Exception Ex)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "SaveAs()", pFileName, Ex);
            }

            return null;
        }

        public BatchCommand SaveAs_Begin(PlotFileData pPlotFile)
        {
            try
            {
                // Create a new batch comnd.
                BatchCommand oo = new BatchCommand();
                // Set the command type to save as begin
                oo.Command = BatchCommandEnum.BATCH_BEGIN_SAVE;
                // Set the ID of the command.
                oo.ID = pPlotFile.ID;
                // Set the file name from the pdf to save.
                oo.FileName = pPlotFile.FullPath;
                // Set the param to the plot file.
                oo.Param = pPlotFile;
                // Add the command to the batch queue.
                m_CmdQueue.Enqueue(oo);
                // Save a reference to the pc what we are saving.
                m_oPlotFile = pPlotFile;
                // Add the file name of the item we are about to save.
                m_FileNameQueue.Enqueue(oo.FileName);
                // The list holds the paths expected after plotting. With an Express order these
                // are temp-directory paths, because processSave_End writes there. The form must
                // already be set by BatchBluePrint when this is queued.
                if (galviTropressForm == null)
                {
                    m_FileNameList.Add(oo.FileName);
                }
                else
                {
                    m_FileNameList.Add(galviTropressForm.OrderTempDir + "\\" + Path.GetFileName(oo.FileName));
                }

                return oo;
            }
            catch (Exception Ex)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "SaveAs_Begin()", pPlotFile.FullPath, Ex);
            }

            return null;
        }

        /// <summary>
        /// Requires a preceding SaveAs_Begin. Without one, m_oPlotFile is null, the error is logged
        /// and null is returned.
        /// </summary>
        public BatchCommand SaveAs_End()
        {
            try
            {
                // Create a new end save commnad.
                BatchCommand oo = new BatchCommand();
                // Set the command type to save as end.
                oo.Command = PbPub.Plugin.UseDistillery ? BatchCommandEnum.BATCH_END_SAVE_DISTILLERY : BatchCommandEnum.BATCH_END_SAVE;
                // Set the ID of the command.
                oo.ID = m_oPlotFile.ID;
                // Set the file name from the pdf to save.
                oo.FileName = m_oPlotFile.FullPath;
                // Set the param to null we don't care for this operation.
                oo.Param = null;
                // Add the command to the batch queue.
                m_CmdQueue.Enqueue(oo);
                // Null the file reference.
                m_oPlotFile = null;
                // Add the file name of the item we are about to save.
                m_FileNameQueue.Enqueue(oo.FileName);

                return oo;
            }
            catch (Exception Ex)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "SaveAs_End()", null, Ex);
            }

            return null;
        }

        /// <summary>
        /// Return the current command object being processed.
        /// </summary>
        public BatchCommand CurrentCommand
        {
            get { return m_Command; }
        }


        /// <summary>
        /// Check whether or not the doc is already open.
        /// </summary>
        /// <param name="pFilename"></param>
        /// <returns></returns>
        public bool CheckOpenDoc(string pFilename)
        {
            return false;
        }

        /// <summary>
        /// When processing OpenDoc, CloseDoc and plot functions it is possible the document was already opened
        /// and this call will return it, otherwise null will be returned.
        /// </summary>
        /// <param name="pFileName">The file name to search for.</param>
        /// <returns>An object the represents the open document or null otherwise.</returns>
        public Object GetOpenDoc(string pFileName)
        {
            return getOpenDocX(pFileName);
        }

        /// <summary>
        /// You can use this function to temporarily prepare the active Mirilix application instance for batch processing. For example,
        /// perhaps for batch plotting to PDF you would desire to set the plugin to never show the open in reader, or other dialogs. 
        /// After calling the method set whatever settings you want to the current conversion settings and then when ready call
        /// reset batch environment to restore to the usual calling convention.
        /// </summary>
        public void SetBatchEnviroment(bool pUpdate)
        {
            try
            {
                AConversionSettings l_settings = m_PushbuttonPub.Plugin.GlobalConversionSettings;
                m_bbackupOpenInReader = l_settings.GetBool("OpenInViewer");
                m_bbackupDeletePSFile = l_settings.GetBool("DeleteTargetPs");
                m_obackupJobOpts = l_settings.GetJobOptsCopy();
                m_sbackupDefaultFileType = l_settings.GetString("DefaultFileType");
                m_ibackupColorDepth = l_settings.GetInt("ColorDepth");
                m_ibackupLineRes = l_settings.GetInt("LineQuality");
                l_settings.Set("OpenInViewer", batchOptionsForm.Data.GetBool("OpenInViewer"));
                l_settings.Set("DeleteTargetPs", batchOptionsForm.Data.GetBool("DeleteTargetPs"));
                if (pUpdate) l_settings.Update();
            }
            catch (Exception Ex)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "SetBatchEnviroment", "Error setting values!", Ex);
            }
        }

        /// <summary>
        /// You can use this function to return processing back to the usual calling convention.
        /// </summary>
        public void ResetBatchEnviroment()
        {
            try
            {
                AConversionSettings l_settings = m_PushbuttonPub.Plugin.GlobalConversionSettings;

                // The value the user may have changed during the batch is written back into the
                // batch options first. Only after that is the conversion setting returned to the
                // value saved before the batch.
                batchOptionsForm.Data.Set("OpenInViewer", l_settings.GetBool("OpenInViewer"));
                batchOptionsForm.SaveSettings();


                // Set to the Mirilix version of the value since this is what should be displayed everywhere.
                l_settings.Set("OpenInViewer", this.m_bbackupOpenInReader);
                l_settings.Set("DeleteTargetPs", this.m_bbackupDeletePSFile);
                l_settings.Set("DefaultFileType", m_sbackupDefaultFileType);
                l_settings.Set("ColorDepth",this.m_ibackupColorDepth);
                l_settings.Set("LineQuality", this.m_ibackupLineRes);
                // Replacing JobOptsObj puts back the copy taken in SetBatchEnviroment, so job
                // option changes made by the plots are discarded.
                l_settings.JobOptsObj = m_obackupJobOpts;
                l_settings.Update();
            }
            catch (Exception Ex)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "SetBatchEnviroment", "Error Resetting values!", Ex);
            }

        }

        /// <summary>
        /// Process the batch commands.
        /// </summary>
        public void ProcessCommands()
        {
            // Runs the whole queue with batch settings in place. The finally block always restores
            // the user's conversion settings, clears every queue and returns the plugin to NORMAL
            // mode, including after a cancel or an error.
            bool l_bBeginEndCommand = false;

            m_bDoProcess = true;
            // This stays false after the run, because only the ShowProcess setter turns it back
            // on.
            if (m_CmdQueue.Count <= 1)
            {
                // Since the progress control will show a blank window with only one drawing being plotted
                // we will not show the progress window if only one drawing will be plotted.
                m_bShowProcess = false;
            }

            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "ProcessCommands()");


                SetBatchEnviroment(true);

                // Put the plugin in batch mode to prevent embedded drawing updates from occuring.
                m_PushbuttonPub.Plugin.PluginMode = epbPluginMode.BATCH;

                // Check for Mirilix Express command and handle accordingly.
                if (galviTropressForm != null)
                {
                    try
                    {
                        // Delete the temp batch files.
                        foreach (string l_sFileName in m_FileNameList)
                        {
                            if (File.Exists(l_sFileName))
                            {
                                File.Delete(l_sFileName);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Line breaks are inserted around quoted paths in the exception message so
                        // that each file name appears on its own line in the message box.
                        string lerrmsg = String.Format(Properties.Resources.MSG_ERR_BATCH_DELETE_FILES, ex.Message.Replace(" \"", "\r\n\"").Replace("\" ", "\"\r\n"));
                        PushbuttonPub.MsgBox(m_iHwnd, lerrmsg);
                        PushbuttonPub.log.Err(CLASS_NAME + "ProcessCommands", "Error Resetting values!", ex);

                        return;
                    }

                    m_bBbExpressRet = galviTropressForm.Start(m_iHwnd, m_FileNameList.Count);
                    m_XmlW = galviTropressForm.XmlDataFile;
                }


                if (batchOptionsForm.ShowBatchOverwriteDialog)
                {
                    bool result = batchOverwriteForm.ProcessShow(new WinWrapper(m_iHwnd), m_CmdQueue);
                    // Declining the overwrite dialog cancels every queued command, so the
                    // processing loop below runs zero times.
                    if (result == false)
                    {
                        foreach (BatchCommand l_command in m_CmdQueue)
                        {
                            l_command.CommandState = BatchCommandState.CMD_CANCEL;
                        }
                        m_CmdQueue.Clear();
                    }
                }
                // Indicate that a begin end save session is occuring
                foreach (BatchCommand l_oCommand in m_CmdQueue)
                {
                    if (l_oCommand.Command == BatchCommandEnum.BATCH_BEGIN_SAVE ||
                        l_oCommand.Command == BatchCommandEnum.BATCH_BEGIN_SAVE_DISTILLERY)
                    {
                        // A batch doesn't have "closing" command since it's start is never 
                        // traditionally called
                        m_PushbuttonPub.Plugin.OnBatchBeginStub();
                        l_bBeginEndCommand = true;
                        break;
                    }
                }


                if (m_bShowProcess)
                {
                    batchProcessForm.ShowStatus(m_CmdQueue);
                }

                // Process the commands in the queue.
                while (m_CmdQueue.Count > 0)
                {
                    ProcessCommand();
                }

                // Check to see if we need to hide the progress screen.
                if (m_bShowProcess)
                {
                    batchProcessForm.Hide();
                }
                if (galviTropressForm != null)
                {
                    if (m_bBbExpressRet)
                    {
                        bool l_bpass = true;

                        // The order is submitted only when every expected output file exists and
                        // at least one exists. A single missing file cancels the order instead.
                        foreach (string l_sFileName in m_FileNameList)
                        {
                            if (!File.Exists(l_sFileName))
                            {
                                galviTropressForm.Cancel(m_iHwnd, false);
                                l_bpass = false;
                                break;
                            }
                        }
                        if (l_bpass && m_FileNameList.Count > 0)
                        {
                            galviTropressForm.Submit(m_iHwnd);
                        }
                    }
                    else
                    {
                        // Start having failed earlier means the order is cancelled after plotting,
                        // and the files written locally are not submitted.
                        galviTropressForm.Cancel(m_iHwnd, true);
                    }
                }
            }
            catch (Exception Ex)
            {
                PushbuttonPub.log.Err(null, null, Ex);
            }
            finally
            {
                if (l_bBeginEndCommand)
                {
                    // The closing doesn't occur since the commands queue is 
                    // cleared by the Batch Ends methods below.
                    m_PushbuttonPub.Plugin.OnBatchEndStub();
                }

                ResetBatchEnviroment();


                PushbuttonPub.log.End(null);

                m_CurrentFileName = null;
                this.galviTropressForm = null;
                m_XmlW = null;
                m_PubDoc = null;
                if (m_CmdQueue != null)
                    m_CmdQueue.Clear();
                if (m_FileNameQueue != null)
                    m_FileNameQueue.Clear();
                if (m_FileNameList != null)
                    m_FileNameList.Clear();

                if (m_bShowProcess)
                {
                    batchProcessForm.Hide();
                }
                m_PushbuttonPub.Plugin.PluginMode = epbPluginMode.NORMAL;


            }
        }

        /// <summary>
        /// Process the next command in the batch queue. The commands are dequeued.
        /// </summary>
        private bool ProcessCommand()
        {
            // Forcing collection, a short pause and a message pump between commands lets the host
            // release closed documents and lets the progress form's cancel button be seen.
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.Threading.Thread.Sleep(25);
            System.Windows.Forms.Application.DoEvents();
            if (m_bShowProcess)
                m_bDoProcess &= !batchProcessForm.Check();

            m_Command = m_CmdQueue.Dequeue();
            m_Command.CommandState = BatchCommandState.CMD_START;
            // The output file name is taken from the name queue only when no save session is
            // current. BEGIN_SAVE sets it and END_SAVE clears it, so every plot between those two
            // commands writes to the same file.
            if (m_CurrentFileName == null && m_FileNameQueue.Count > 0)
                m_CurrentFileName = m_FileNameQueue.Dequeue();

            if (m_bShowProcess && m_bDoProcess)
                batchProcessForm.UpdateStatus(m_Command);
            try
            {
                if (m_bDoProcess)
                {
                    switch (m_Command.Command)
                    {
                        case BatchCommandEnum.BATCH_OPEN:
                            if (!processOpen())
                                m_Command.SetErrorState(String.Format(Properties.Resources.BatchErrMsgCouldNotOpenFile, m_Command.FileName));
                            break;

                        case BatchCommandEnum.BATCH_CLOSE:
                            if (!closeDocX())
                                m_Command.SetErrorState(String.Format(Properties.Resources.BatchErrMsgCouldNotCloseFile, m_Command.FileName));
                            break;

                        case BatchCommandEnum.BATCH_BEGIN_SAVE:
                            if (!processSave_Begin())
                                m_Command.SetErrorState(String.Format(Properties.Resources.BatchErrMsgCouldNotBeginSaveOfFile, m_Command.FileName));
                            m_CurrentFileName = m_Command.FileName;
                            break;

                        case BatchCommandEnum.BATCH_PLOT_DOC:
                            processPlotDoc();
                            break;

                        case BatchCommandEnum.BATCH_END_SAVE:
                            this.processSave_End();
                            m_CurrentFileName = null;
                            break;
                    }

                    // Command types with no case above, such as the distillery variants, fall
                    // through and are marked CMD_FINISH unchanged.
                    if (m_Command.CommandState != BatchCommandState.CMD_ERROR)
                        m_Command.CommandState = BatchCommandState.CMD_FINISH;
                    else
                    {
                        if (galviTropressForm != null && m_Command.Command != BatchCommandEnum.BATCH_CLOSE)
                            return false;
                    }
                }
                else
                {
                    // Those that are not processed need to update thier status
                    // to cancelled to prevent UI artifacts.
                    m_Command.CommandState = BatchCommandState.CMD_CANCEL;
                }
            }
            catch (Exception Ex)
            {
                PushbuttonPub.log.Err(null, null, Ex);
            }

            if (m_bShowProcess)
                batchProcessForm.FinishItem();

            m_Command = null;
            return true;
        }

        /// <summary>
        /// Switch a page setup for a specific ANativeDoc.
        /// </summary>
        /// <param name="adoc">Doc to activate the specific sheet name on.</param>
        /// <param name="pSheetName">Specific sheet name to set as active.</param>
        /// <param name="pDisplay">Weather or not to display the user interface.</param>
        /// <returns>The Dialog result as an int.</returns>
        public int PageSetupSwitch(ANativeDoc adoc, CADDrawingData pDrawing, String pSheetName, ref string pType, ref string[] pCustomSettings, bool pDisplay)
        {
            if (adoc == null)
                return 0;

            DialogResult lret_code = DialogResult.None;
            try
            {
                // Store the initial page setup settings before any change was made.
                this.Restore_drawingCustomSettings = null;
                Restore_drawingPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
                Restore_drawingPageSetupName = "Native";
                this.Restore_aNativeDoc = adoc;

                this.Restore_aNativeDoc.CurrentSheetName = pSheetName;
                Restore_drawingPageSetupType = this.Restore_aNativeDoc.PageSetup.PageSetupType;
                Restore_drawingPageSetupName = this.Restore_aNativeDoc.PageSetup.CurrentPageSetupName;
                if (Restore_drawingPageSetupType == pbPageSetupTypeEnu.pbCustomPageSetup)
                {
                    // Custom setups keep their values in the "Plots" native data. That data is
                    // saved so it can be written back on restore.
                    Restore_drawingCustomSettings = this.Restore_aNativeDoc.GetNativeData("Plots");
                }

                bool found = false;
                pbPageSetupTypeEnu pagesetuptype = APageSetup.GetPageSetupTypeFromName(m_PushbuttonPub.Plugin, pType, null, null, out found);
                switch (pagesetuptype)
                {
                    case pbPageSetupTypeEnu.pbNativePageSetup:
                        this.Restore_aNativeDoc.PageSetup.Initialize(this.Restore_aNativeDoc, pbPageSetupTypeEnu.pbNativePageSetup);
                        break;
                    case pbPageSetupTypeEnu.pbCustomPageSetup:
                        // With no custom settings supplied, the custom setup is initialized from
                        // the "Plots" data the drawing already holds.
                        if (pCustomSettings != null && pCustomSettings.Length > 0)
                        {
                            this.Restore_aNativeDoc.SetNativeData("Plots", pCustomSettings);
                        }
                        this.Restore_aNativeDoc.PageSetup.Initialize(this.Restore_aNativeDoc, pbPageSetupTypeEnu.pbCustomPageSetup);
                        break;
                    case pbPageSetupTypeEnu.pbGlobalPageSetup:
                        this.Restore_aNativeDoc.PageSetup.InitalizeGlobal(this.Restore_aNativeDoc, pType);
                        break;
                }
                this.Restore_aNativeDoc.PageSetup.Update(this.Restore_aNativeDoc, pType);

                if (pDisplay)
                {
                    this.PbPub.Plugin.SetSubActiveDoc(Restore_aNativeDoc);
                    lret_code = (DialogResult)this.PbPub.GUI.ShowSingleTab(this.batchPlotForm.Handle, Properties.Resources.StrPageSetupCaption);

                    if (lret_code == DialogResult.OK)
                    {
                        pType = Restore_aNativeDoc.PageSetup.CurrentPageSetupName;
                        if (Restore_aNativeDoc.PageSetup.PageSetupType == pbPageSetupTypeEnu.pbCustomPageSetup)
                        {
                            pCustomSettings = Restore_aNativeDoc.GetNativeData("Plots");
                        }
                    }
                }

            }
            catch (Exception Ex)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "PageSetupSwitch()", null, Ex);
                return 3;
            }
            finally
            {

                // The sub-active document is cleared on every path, including when no dialog was
                // shown.
                this.PbPub.Plugin.SetSubActiveDoc(null);

            }

            return (int)lret_code;
        }

        /// <summary>
        /// Restore the page setup settings used before PageSetupSwitch was called.
        /// </summary>
        /// <returns>True if restore succeeds false otherwise.</returns>
        public bool PageSetupRestore()
        {
            if (Restore_aNativeDoc == null)
                return false;

            try
            {
                if (this.Restore_drawingPageSetupType == pbPageSetupTypeEnu.pbCustomPageSetup &&
                    Restore_drawingCustomSettings != null)
                {
                    this.Restore_aNativeDoc.SetNativeData("Plots", Restore_drawingCustomSettings);
                }

                // Global setups are re-initialized by name. Native and custom setups are
                // re-initialized by type alone.
                if (this.Restore_drawingPageSetupType != pbPageSetupTypeEnu.pbGlobalPageSetup)
                {
                    this.Restore_aNativeDoc.PageSetup.Initialize(this.Restore_aNativeDoc, this.Restore_drawingPageSetupType);
                }
                else
                {
                    this.Restore_aNativeDoc.PageSetup.InitalizeGlobal(this.Restore_aNativeDoc, Restore_drawingPageSetupName);
                }
                this.Restore_aNativeDoc.PageSetup.Update(this.Restore_aNativeDoc, Restore_drawingPageSetupName);
            }
            catch (Exception Ex)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "PageSetupRestore()", null, Ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Mirilix Express dialog.
        /// </summary>
        /// <param name="pOwner"></param>
        /// <returns></returns>
        public bool BatchBluePrint(IWin32Window pOwner, bool pShowForm)
        {
            // Returns true when the batch should go on and plot files for the order. The form is
            // kept so that ProcessCommands and SaveAs_Begin can find the order's temp directory.
            galviTropressForm = new GalviTropressForm(m_PushbuttonPub.Plugin);

            if (pShowForm)
            {
                DialogResult l_ret = galviTropressForm.ShowDialog(pOwner);

                if (l_ret == DialogResult.OK)
                {
                    if (galviTropressForm.ProcessFiles == true)
                    {
                        // The batch plot needs to process the file that was created.
                        return true;
                    }
                    else
                    {
                        // When the order needs no plotting, it is started and submitted here with
                        // zero files. False tells the caller to skip the batch.
                        if (galviTropressForm.Start( pOwner.Handle, 0))
                        {
                            galviTropressForm.Submit( pOwner.Handle );
                        }
                        else
                        {
                            galviTropressForm.Cancel( pOwner.Handle, true );
                        }
                        // Batch plot doesn't need to process the file, we did it.
                        return false;
                    }
                }
                else
                {
                    galviTropressForm = null;
                    return false;
                }
            }

            // Without showing the form, an order with default settings is prepared and the batch
            // continues.
            return true;
        }

        /// <summary>
        /// Get the Mirilix default layout.
        /// </summary>
        /// <returns></returns>
        public string GetDefaultLayout()
        {
            return batchOptionsForm.GetDefaultLatout();
        }

        /// <summary>
        /// Get default Mirilix page setup.
        /// </summary>
        /// <returns></returns>
        public string GetDefaultPageSetup()
        {
            return batchOptionsForm.GetDefaultPageSetup();
        }

        /// <summary>
        /// Get/set Show Batch Complete dialog.  The value is saved in the user settings.
        /// </summary>
        public bool ShowBatchCompleteDialog
        {
            get { return batchOptionsForm.ShowBatchCompleteDialog; }
            set { batchOptionsForm.ShowBatchCompleteDialog = value; }
        }

        /// <summary>
        /// Get/set Show Overwrite dialog.  The value is saved in the user settings.
        /// </summary>
        public bool ShowBatchOverwriteDialog
        {
            get { return batchOptionsForm.ShowBatchOverwriteDialog; }
            set { batchOptionsForm.ShowBatchOverwriteDialog = value; }
        }

        /// <summary>
        /// Get/set Show Startup dialog.  The value is saved in the user settings.
        /// </summary>
        public bool ShowStartupDialog
        {
            get { return batchOptionsForm.ShowStartupDialog; }
            set { batchOptionsForm.ShowStartupDialog = value; }
        }

        /// <summary>
        /// Display the Help topic index in the CHM.
        /// </summary>
        /// <param name="pIndex"></param>
        public static void ShowHelp(int pIndex)
        {
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "ShowHelp()");

                if (m_sHelpFilePath != "")
                {
                    // Help object to show the help file to open to the main index.
                    Form oForm = new Form();

                    Help.ShowHelp(oForm, m_sHelpFilePath, HelpNavigator.TopicId, pIndex.ToString());
                }
            }
            catch (Exception Ex)
            {
                PushbuttonPub.log.Err(null, null, Ex);
            }
            finally
            {
                PushbuttonPub.log.End("0");
            }
        }

        private static String m_sHelpFilePath = "";

        private bool m_bShowGlobalBookmarksButton = true;

        public void SetStamps(HashSet<BatchStampData> pStamps)
        {
            m_oStamps = pStamps;
        }

        public void SetBookmarks(BatchBookmarksData pBookmarks)
        {
            m_oBookmarks = pBookmarks;
        }

        /// <summary>
        /// The bookmark properties require SetBookmarks to have been called with a non-null value
        /// first.
        /// </summary>
        public bool BookmarksEnabled
        {
            get
            {
                return m_oBookmarks.Enabled;
            }
        }

        public BatchBookmarksTypeEnu BookmarksType
        {
            get
            {
                return m_oBookmarks.BookmarksType;
            }
        }

        public String BookmarksDyanimcText
        {
            get
            {
                return m_oBookmarks.DynamicText;
            }
        }

        public bool BookmarksIncludePage
        {
            get
            {
                return m_oBookmarks.IncludePage;
            }
        }

        public bool BookmarksIncludeExtension
        {
            get
            {
                return m_oBookmarks.IncludeExtension;
            }
        }

        private bool m_bPageByPageMode = true;

        private bool m_bPeeking;
    }
}
