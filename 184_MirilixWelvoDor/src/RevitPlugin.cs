/*
 * Connects the PDF conversion framework to a running Revit application. Initialize stores the host
 * application and subscribes to view and document events, and GetActiveDoc maps the active
 * document to a cached wrapper keyed by path, or by title when there is no path. ConvertToPDF
 * drives a conversion: it sets the printer DPI, checks registration, works out which sheets or
 * views to plot, builds an output name, then either hands off to a one-PDF-per-page dialog or
 * plots into one PubDoc on a progress form and saves it. The plot runs through DoProcessPlotSheets
 * and PlotSheets, which read the PubDoc, job options, XML writer and output file that ConvertToPDF
 * stores in fields first, so those fields must be set before the progress form starts. The save
 * events move or copy a ".bvl" side file so that it follows the document to its saved path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using System.IO;
using System.Reflection;

using Autodesk.Revit;
using Autodesk.Revit.Elements;

using Microsoft.Win32;

using SelviDex;
using Mirilix.WelvoDor.Properties;
using Mirilix.COM.Interfaces;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Utilities;
using Mirilix.Brewery;
using Mirilix.Utilities.Brand;
using Mirilix.Utilities.GUI;

namespace Mirilix.WelvoDor
{
    /// <summary>
    /// Plugin bound to one host application; the instance fields below hold the state of the
    /// current conversion, which ConvertToPDF replaces on each run.
    /// </summary>
    public class RevitPlugin : APlugin
    {
        #region Global Constants
        /// <summary>
        /// Prefix for the method names passed to log.Begin, so each log entry starts with the class
        /// name and then the method.
        /// </summary>
        private const string CLASS_NAME = "WelvoDor.RevitPlugin.";
        #endregion

        /// <summary>
        /// Registry path for this plugin; GetHelpFile reads HelpFile from the same path under HKLM
        /// but spells the path out again as its own literal.
        /// </summary>
        public const string APP_REG_KEY = "Software\\Mirilix Software\\Pushbutton PDF\\Revit";

        /// <summary>
        /// Set only by Initialize with a non-null host object; until then RevitApp returns null,
        /// and GetActiveDoc's read of ActiveDocument throws, which GetActiveDoc catches and logs
        /// before returning null.
        /// </summary>
        private Autodesk.Revit.Application m_oRevitApp = null;

        /// <summary>
        /// Static, so the message box built by the most recently constructed plugin, with its help
        /// file and log, serves every instance.
        /// </summary>
        private static BBMsgBox bbMsgBox;

        public Autodesk.Revit.Application RevitApp
        {
            get { return m_oRevitApp; }
        }

        /// <summary>
        /// Looks up the resource string pErrorId and fills in pParams through the shared helper,
        /// without showing anything.
        /// </summary>
        public string MsgBoxErrString(string pErrorId, params string[] pParams)
        {
            return bbMsgBox.GetResourceString(pErrorId, pParams);
        }

        /// <summary>
        /// Shows the resource message pErrorId, owned by the window in Hwnd; ConvertToPDF assigns
        /// Hwnd once registration passes, so its messages are parented to the caller's window.
        /// </summary>
        public DialogResult MsgBox(string pErrorId)
        {
            return bbMsgBox.MsgBox(new WinWrapper(this.Hwnd), pErrorId, "");
        }

        /// <summary>
        /// Same as the single-argument overload but with one parameter for the message, e.g. the
        /// output file's extension for the reader-not-installed message.
        /// </summary>
        public DialogResult MsgBox(string pErrorId, string pParam)
        {
            return bbMsgBox.MsgBox(new WinWrapper(this.Hwnd), pErrorId, pParam);
        }

        /// <summary>
        /// Per-run state: ConvertToPDF fills these before starting the progress form, and
        /// PlotSheets reads them inside the progress callback.
        /// </summary>
        private PubDoc m_oPubDoc = null;
        private XmlTextWriter m_oXmlWriter = null;
        private JobOpts m_oJobOpts = null;
        private string m_sOutputFile;
        private View m_ActiveView = null;
        /// <summary>
        /// Names collected through AddNotFoundView; ConvertToPDF replaces the list before each plot
        /// and lists its contents in a warning after a successful save.
        /// </summary>
        private List<string> m_ViewsNotFound = null;
        /// <summary>
        /// DPI saved by SetPrintQuality(true) so that SetPrintQuality(false) can restore it; the
        /// initial 600 is used only if restoring happens before any set has read the driver's
        /// value.
        /// </summary>
        Int32 m_origDPI = 600;

        #region Constructor
        //***** Constructor w n parameters
        public RevitPlugin(int[] pProductCodes)
            : base(pProductCodes)
        {
            // Opens the log with the host version, this assembly's Version() string and the serial
            // number for the product codes; it runs before the message box helper is built, which
            // receives the same log.
            log.Open("MivoNor.log", "Revit v" + GetVersion() + " dll:" + this.Version(), GetSerialNumber(this.ProductCodes));
            // Message ids passed to MsgBox are resolved through this helper, built from this
            // assembly's Properties.Resources base name, the help file read from the registry and
            // the shared log.
            bbMsgBox = new BBMsgBox(
                "Mirilix.WelvoDor.Properties.Resources",
                Assembly.GetExecutingAssembly(),
                this.GetHelpFile(),
                APP_NAME,
                log);

            // Restates the field defaults; no conversion state exists until ConvertToPDF runs.
            m_oPubDoc = null;
            m_oXmlWriter = null;
            m_oJobOpts = null;
            m_sOutputFile = null;

            m_ActiveView = null;

        }
        #endregion

        /// <summary>
        /// Without a host application there is nothing to set up, so this only logs entry and exit
        /// and always returns true.
        /// </summary>
        public override bool InitializeNoApp()
        {
            bool returnValue = true;

            try
            {
                log.Begin(CLASS_NAME + "InitializeNoApp()");
            }
            finally
            {
                log.End(returnValue.ToString());
            }

            return returnValue;
        }

        /// <summary>
        /// Always returns true, even when pNativeApp is null; in that case nothing is stored and no
        /// events are subscribed.
        /// </summary>
        public override bool Initialize(object pNativeApp)
        {
            bool returnValue = true;

            try
            {
                log.Begin(CLASS_NAME + "Initialize()");

                if (pNativeApp != null)
                {
                    m_oNativeApp = pNativeApp;
                    // The cast throws InvalidCastException if the host object is not a Revit
                    // Application; the finally block still logs the exit, and the exception
                    // propagates to the caller.
                    m_oRevitApp = (Autodesk.Revit.Application)pNativeApp;
                    // Conversion settings are created only here, so ConvertToPDF, GetSheetsToPlot
                    // and GeneratePDFFileName depend on Initialize having received a host
                    // application.
                    m_oGlobalConversionSettings = new RevitConversionSettings();

                    // ViewActivated drops the cached plot list, DocumentClosing drops the cached
                    // wrapper, and the three save handlers keep the .bvl side file beside the
                    // document.
                    m_oRevitApp.ViewActivated += new EventHandler<Autodesk.Revit.Events.ViewActivatedEventArgs>(ViewActivated);
                    m_oRevitApp.DocumentClosed += new EventHandler<Autodesk.Revit.Events.DocumentClosedEventArgs>(DocumentClosed);
                    m_oRevitApp.DocumentClosing += new EventHandler<Autodesk.Revit.Events.DocumentClosingEventArgs>(DocumentClosing);
                    m_oRevitApp.DocumentSaved += new EventHandler<Autodesk.Revit.Events.DocumentSavedEventArgs>(DocumentSaved);
                    m_oRevitApp.DocumentSavingAs += new EventHandler<Autodesk.Revit.Events.DocumentSavingAsEventArgs>(DocumentSavingAs);
                    m_oRevitApp.DocumentSavedAs += new EventHandler<Autodesk.Revit.Events.DocumentSavedAsEventArgs>(DocumentSavedAs);
                }
            }
            finally
            {
                log.End(returnValue.ToString());
            }

            return returnValue;
        }

        protected void _OnDocumentOpening(Autodesk.Revit.Document doc)
        {
        }

        protected void _OnDocumentOpened(Autodesk.Revit.Document doc)
        {

        }

        /// <summary>
        /// Always returns null; this plugin chooses sheets and views through GetSheetsToPlot and
        /// the view dialog instead of a layout list.
        /// </summary>
        public override string[] GetPlotLayoutList(ANativeDoc pNativeDoc)
        {
            return null;
        }

        /// <summary>
        /// Creates the list lazily, so adding works even before ConvertToPDF has reset it;
        /// duplicates are kept, so a name added twice is listed twice in the warning.
        /// </summary>
        public void AddNotFoundView(string viewName)
        {
            if (m_ViewsNotFound == null)
            {
                m_ViewsNotFound = new List<string>();
            }
            m_ViewsNotFound.Add(viewName);
        }

        #region Revit Events
        /// <summary>
        /// Any view switch discards the cached views to plot, so the next conversion rebuilds them
        /// from the newly active view; nothing happens when no document is active.
        /// </summary>
        private void ViewActivated(object obj, Autodesk.Revit.Events.ViewActivatedEventArgs ev)
        {
            RevitNativeDoc revitDoc = (RevitNativeDoc)GetActiveDoc();
            if (revitDoc == null) return;

            revitDoc.ResetViewsToPlot();
        }

        private void DocumentClosed(object obj, Autodesk.Revit.Events.DocumentClosedEventArgs ev)
        {
        }

        /// <summary>
        /// Called just before a document is closed
        /// </summary>
        private void DocumentClosing(object obj, Autodesk.Revit.Events.DocumentClosingEventArgs ev)
        {
            // The lookup uses the same key as GetActiveDoc: PathName, or the title when the path
            // is empty. The entry is dropped so a later document with the same name starts fresh.
            string docName = ev.Document.PathName;
            if (string.IsNullOrEmpty(docName))
            {
                docName = ev.Document.Title;
            }
            ANativeDoc doc = GetDocByName(docName, false);
            if (doc != null)
            {
                // Only the cached wrapper is removed; the .bvl side file beside the document is
                // left in place.
                m_oNativeDocs.Remove(doc);
            }
        }

        /// <summary>
        /// Moves a .bvl side file that was written under a temporary name to sit beside the saved
        /// document as its path plus ".bvl", e.g. C:\p\a.rvt gets C:\p\a.rvt.bvl. If that side file
        /// already exists it wins, and the temporary one is left untouched.
        /// </summary>
        private void DocumentSaved(object obj, Autodesk.Revit.Events.DocumentSavedEventArgs ev)
        {
            string oldDocName = ev.Document.PathName;
            oldDocName += ".bvl";
            if (File.Exists(oldDocName))
            {
                // nothing to do
                return;
            }

            // The temporary name comes from the active document's wrapper and the saved document's
            // title, so it matches the name used while the document had no path.
            RevitNativeDoc revitDoc = (RevitNativeDoc)GetActiveDoc();
            string tmpFileName = revitDoc.GetTempXMLFileName(ev.Document.Title);
            tmpFileName += ".bvl";
            if (!File.Exists(tmpFileName))
            {
                // nothing to do
                return;
            }

            if (File.Exists(oldDocName))
            {
                File.Delete(oldDocName);
            }
            // The temporary file is moved, not copied, so after this it exists only under the
            // document's side-file name.
            File.Move(tmpFileName, oldDocName);
        }

        /// <summary>
        /// After Save As, copies the side file from the old path to the new one, so the document
        /// keeps its .bvl under the new name while the old one stays beside the old file.
        /// </summary>
        private void DocumentSavedAs(object obj, Autodesk.Revit.Events.DocumentSavedAsEventArgs ev)
        {
            // Saving to the same path leaves the side file already in the right place.
            if (ev.OriginalPath == ev.Document.PathName)
            {
                // nothing to do
                return;
            }
            // An empty original path means the document had never been saved; for that case
            // DocumentSavingAs, which runs before this event, has already moved the temporary side
            // file to the new name.
            if (ev.OriginalPath == string.Empty)
            {
                return;
            }
            string oldAssocFilename = ev.OriginalPath + ".bvl";
            string newAssocFileName = ev.Document.PathName + ".bvl";
            if (File.Exists(oldAssocFilename))
            {
                // An existing target ".bvl" is overwritten.
                File.Copy(oldAssocFilename, newAssocFileName, true);
            }
        }

        /// <summary>
        /// Runs before Save As and acts only for a document without a path, moving its temporary
        /// side file to the target path plus ".bvl" so that it is in place when the document lands
        /// there.
        /// </summary>
        private void DocumentSavingAs(object obj, Autodesk.Revit.Events.DocumentSavingAsEventArgs ev)
        {
            if (ev.Document.PathName == string.Empty)
            {
                // this is a "save as" event from a newly created doc, not yet saved
                RevitNativeDoc revitDoc = (RevitNativeDoc)GetActiveDoc();
                string tmpFileName = revitDoc.GetTempXMLFileName(ev.Document.Title);
                tmpFileName += ".bvl";
                if (!File.Exists(tmpFileName))
                {
                    // nothing to do
                    return;
                }
                string newDocName = ev.PathName + ".bvl";
                // File.Move throws if the destination exists, so any stale side file at the new
                // name is deleted first.
                if (File.Exists(newDocName))
                {
                    File.Delete(newDocName);
                }
                if (File.Exists(tmpFileName))
                {
                    File.Move(tmpFileName, newDocName);
                }
            }

        }
        #endregion

        /// <summary>
        /// Always false for this host.
        /// </summary>
        public override bool VisibleGetPoint
        {
            get { return false; }
        }

        /// <summary>
        /// Interactive entry point: no XML writer, no output path and no file name, and whether to
        /// prompt for a name comes from the PromptForFileName setting.
        /// </summary>
        public override bool ConvertToPDF(IntPtr pHwnd)
        {
            bool promptForFileName = ((RevitConversionSettings)m_oGlobalConversionSettings).GetBool("PromptForFileName");
            return ConvertToPDF(pHwnd, null, null, null, promptForFileName);
        }

        /// <summary>
        /// Returns true only after a successful save, or when the one-PDF-per-page dialog closes
        /// with anything but Cancel; a declined registration and every early exit return false. The
        /// finally block restores the printer DPI, releases the license and closes the log block on
        /// every path, including exceptions, which are logged and reported as an unknown error.
        /// </summary>
        public override bool ConvertToPDF(IntPtr pHwnd, XmlTextWriter pXw, string pOutputPath, string pOutputFilename, bool pPromtFileName)
        {
            bool returnValue = false;

            try
            {
                // Set before the registration check so that the plot uses the configured DPI; the
                // finally block undoes it even when registration fails.
                SetPrintQuality(true);

                log.Log(string.Empty, string.Empty);
                log.Begin(CLASS_NAME + "ConvertToPDF");

                // When ShowRegister returns false the whole body is skipped and the method returns
                // false.
                if (PushbuttonPub.ShowRegister(pHwnd, this.ProductCodes, false, BrandManager.SubProductRevitPlugin))
                {
                    log.Log(null, "------------------------------");
                    log.Log(null, "-- Begin PDF Creation       --");
                    log.Log(null, "------------------------------");

                    this.Hwnd = pHwnd;

                    // With no active document GetActiveDoc returns null, so reading RevitDoc
                    // throws a NullReferenceException that the catch block reports as an unknown
                    // error.
                    RevitNativeDoc revitDoc = (RevitNativeDoc)GetActiveDoc();
                    Autodesk.Revit.Document doc = revitDoc.RevitDoc;
                    string sRevitFileName = revitDoc.FullName;

                    if (sRevitFileName == string.Empty)
                    {
                        log.Err(null, "Invalid file name!", null);
                        return false;
                    }

                    string[] sheetsToPlot = null;
                    RevitConversionSettings currentSettings = (RevitConversionSettings)m_oGlobalConversionSettings;
                    int whatToPlot = currentSettings.GetInt("WhatToPlot");
                    // In mode 3 a saved custom selection is reused without showing the dialog;
                    // otherwise the dialog asks, and its view types and names are stored on the
                    // document so the next run reuses them.
                    if (whatToPlot == 3)
                    {
                        if (revitDoc.ViewNamesToPlotCustom != null && revitDoc.ViewNamesToPlotCustom.Length > 0)
                        {
                            revitDoc.ViewsToPlot = revitDoc.ViewsToPlotCustom;
                            revitDoc.ViewNamesToPlot = revitDoc.ViewNamesToPlotCustom;
                        }
                        else
                        {
                            // user wants to plot specific views
                            SelectViewsDialog selectViewDialog = new SelectViewsDialog(revitDoc.SelectedViewTypes, revitDoc);
                            selectViewDialog.RevitNativeDoc = revitDoc;
                            selectViewDialog.SelectedViewNames = revitDoc.ViewNamesToPlotCustom;
                            selectViewDialog.GenerateTree();
                            DialogResult result = selectViewDialog.ShowDialog();
                            if (result == DialogResult.Cancel)
                            {
                                log.Err(null, "Operation canceled by user!", null);
                                return false;
                            }
                            revitDoc.SelectedViewTypes = selectViewDialog.SelectedViewTypes;
                            revitDoc.ViewNamesToPlotCustom = selectViewDialog.SelectedViewNames;
                            System.Collections.ArrayList names = null;
                            // The resolved views and names go into ViewsToPlot and
                            // ViewNamesToPlot, which GetSheetsToPlot's default branch returns as
                            // they are whenever they are set.
                            List<View> selectedViews = selectViewDialog.GetSelectedViews(ref names);
                            revitDoc.ViewsToPlot = selectedViews;
                            revitDoc.ViewNamesToPlot = (string[])names.ToArray(typeof(string));
                        }


                        // Ends the run with a message when neither the saved selection nor the
                        // dialog produced any view.
                        if (revitDoc.ViewsToPlot == null || revitDoc.ViewsToPlot.Count == 0)
                        {
                            string sMsg = Resources.MSG_ERR_NO_VIEWS_SHEETS_SELECTED;
                            log.Err(null, sMsg, null);
                            MsgBox("MSG_ERR_NO_VIEWS_SHEETS_SELECTED");
                            return false;
                        }
                    }
                    else
                    {
                        // get sheets to plot
                        revitDoc.ResetViewsToPlot();
                        // A null or empty result stops the run with a message, e.g. in active-view
                        // mode when neither the document nor the saved view gives an active view.
                        sheetsToPlot = GetSheetsToPlot();
                        if (sheetsToPlot == null || sheetsToPlot.Length == 0)
                        {
                            string sMsg = Resources.MSG_ERR_NO_SHEETS_AVAILABLE;
                            log.Err(null, sMsg, null);
                            MsgBox("MSG_ERR_NO_SHEETS_AVAILABLE");
                            return false;
                        }
                    }
                    // reset not found views
                    m_ViewsNotFound = new List<string>();

                    // A new PubDoc and a copy of the job options are made for each run and stored
                    // in fields for PlotSheets; pXw may be null on the interactive path.
                    PubDoc oPubDoc = new PubDoc(false);
                    m_oPubDoc = oPubDoc;
                    JobOpts jobOpts = m_oGlobalConversionSettings.GetJobOptsCopy();
                    m_oJobOpts = jobOpts;
                    m_oXmlWriter = pXw;

                    // Saved so that GetSheetsToPlot can fall back to it when the document reports
                    // no active view during plotting.
                    m_ActiveView = doc.ActiveView;

                    string pdfFilename = GeneratePDFFileName(pOutputPath, sRevitFileName);
                    if (pdfFilename == string.Empty)
                    {
                        log.Err(null, "Invalid file name!", null);
                        return false;
                    }

                    // The save dialog appears when the caller asks for it or when the generated
                    // name has no directory part; a cancelled or empty answer ends the run.
                    if (pPromtFileName || Path.GetDirectoryName(pdfFilename).Length == 0)
                    {
                        pdfFilename = oPubDoc.ShowSaveAs(pHwnd, pdfFilename, m_oGlobalConversionSettings.AppName, jobOpts);
                        if (string.IsNullOrEmpty(pdfFilename))
                        {
                            log.Err(null, "File name is empty or user canceled the operation!", null);
                            return false;
                        }
                    }
                    m_sOutputFile = pdfFilename;

                    // check user setting        
                    bool onePagePerPDF = currentSettings.GetBool("OnePDFPerPage");
                    // One-PDF-per-page mode fetches the sheet list again and hands it, with the
                    // output name and this plugin, to OnePDFPerPageDialog; any result except
                    // Cancel returns true, and the single-document save below is skipped.
                    if (onePagePerPDF == true)
                    {
                        sheetsToPlot = GetSheetsToPlot();
                        OnePDFPerPageDialog dlg = new OnePDFPerPageDialog(m_sOutputFile, sheetsToPlot, this, pHwnd);
                        DialogResult result = dlg.ShowDialog();
                        if (result == DialogResult.Cancel)
                        {
                            return false;
                        }
                        returnValue = true;
                    }

                    else // continue with the normal process of generating one big PDF
                    {
                        OnSaveAsBeginStub(pdfFilename);

                        log.Log(null, "PLUGIN STARTING PDF FILE: " + pdfFilename);

                        // DoProcessPlotSheets runs as the progress form's WaitCallback and writes
                        // its outcome into the form's Result, which is checked just below.
                        FormProgress oFormProgress = FormProgress.ProgressShow(new WinWrapper(pHwnd), new WaitCallback(DoProcessPlotSheets), Resources.ProgressPlotProgress);
                        // A negative result means the plot failed. This includes the value -1 that
                        // DoProcessPlotSheets sets on an exception. A separate CANCEL code means the
                        // user stopped it. In both cases nothing is saved.
                        if (oFormProgress.Result < 0) // plot was aborted do not save file
                        {
                            log.Err(null, "PlotLayoutToPubDoc Failure Code: " + oFormProgress.Result.ToString(), null);
                            return false;
                        }
                        if (oFormProgress.Result == ((int)PubDoc.ePlotLayoutToDocResult.CANCEL))
                        {
                            log.Log("", "User Cancelled"); return false;
                        }

                        // confirm with user to add eSign
                        OnSaveAsNotifyStub(oPubDoc);

                        pbSaveAsResultEnu pbSaveAsResult;
                        // A PubDoc with no pages is treated as the no-PS-files error without
                        // calling SaveAs.
                        if (oPubDoc.GetPageCount() > 0)
                        {
                            pbSaveAsResult = oPubDoc.SaveAs(pHwnd, this.ProductCodes, pdfFilename, m_oGlobalConversionSettings.AppName);
                        }
                        else
                        {
                            pbSaveAsResult = pbSaveAsResultEnu.pbSaveAsResultErrNoPSFiles;
                        }

                        if (pbSaveAsResult == pbSaveAsResultEnu.pbSaveAsResultUserCancelled)
                        {
                            log.Log(string.Empty, "User Cancelled");
                        }
                        else if (pbSaveAsResult == pbSaveAsResultEnu.pbSaveAsResultErrNoReader)
                        {
                            log.Err(null, "ERROR: READER NOT INSTALLED", null);
                            MsgBox("MSG_ERR_READER_NOT_INSTALLED", Path.GetExtension(pdfFilename));
                        }
                        else if (pbSaveAsResult == pbSaveAsResultEnu.pbSaveAsResultErrNoPSFiles)
                        {
                            log.Err(null, "ERROR: NO PS FILES", null);
                            MsgBox("MSG_ERR_NO_PS_FILES");
                        }
                        else if (pbSaveAsResult < 0)
                        {
                            // Any other negative SaveAs result is logged with its number, name and
                            // converter description; answering Yes to the message opens the log.
                            log.Err(null, "ERROR SAVING PDF FILE: " + (int)pbSaveAsResult + " : " + pbSaveAsResult.ToString() + ", " + oPubDoc.ConverterErrorDescription, null);
                            if (MsgBox("MSG_ERR_UNKNOWN_ERROR", BrandManager.ErrorUnknown) == DialogResult.Yes)
                            {
                                log.Show(string.Empty);
                            }
                        }
                        else // Success
                        {
                            OnSaveAsEndStub(pdfFilename);
                            returnValue = true;
                            log.Log(null, "PDF FILE SAVED");
                            // The saved folder is what GeneratePDFFileName uses on later runs when
                            // UseLastPDFFolder is "1".
                            currentSettings.SetString("LastPDFFolder", Path.GetDirectoryName(pdfFilename));
                            currentSettings.Update();

                            // Views reported through AddNotFoundView during this run are shown
                            // after the save succeeds, one per line under the resource heading.
                            if (m_ViewsNotFound != null && m_ViewsNotFound.Count > 0)
                            {
                                string viewsNotFound = string.Empty;
                                foreach (string name in m_ViewsNotFound)
                                {
                                    viewsNotFound += name + "\n";                                    
                                }
                                viewsNotFound = Mirilix.WelvoDor.Properties.Resources.MSG_ERR_MISSING_VIEWS + "\n\n" + viewsNotFound;
                                MessageBox.Show(viewsNotFound, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }

                    }
                }
            }
            catch (Exception exc)
            {
                log.Err(null, null, exc);
                if (MsgBox("MSG_ERR_UNKNOWN_ERROR", BrandManager.ErrorUnknown) == DialogResult.Yes)
                {
                    log.Show("");
                }
                return false;
            }
            finally
            {
                // Runs on every exit, so the DPI set at the start of the try block is always
                // restored.
                SetPrintQuality(false);

                // The license is released even when registration, plotting or saving failed.
                PushbuttonPub.ReleaseLicense();

                log.Log(null, "------------------------------");
                log.Log(null, "-- End PDF Creation         --");
                log.Log(null, "------------------------------");

                log.End(null);
                log.Log(string.Empty, string.Empty);

            }

            return returnValue;
        }

        /// <summary>
        /// Creates the printer COM object from its ProgID on each call; Type.GetTypeFromProgID
        /// returns null for an unregistered ProgID, and Activator.CreateInstance then throws
        /// ArgumentNullException.
        /// </summary>
        private static ISystemPrinter GetISystemPrinter()
        {
            Type type = Type.GetTypeFromProgID("Mirilix.Brewery.SystemPrinter");
            object objSysPrinter = Activator.CreateInstance(type);
            return (ISystemPrinter)objSysPrinter;
        }

        /// <summary>
        /// sets the DPI for the plot.  If bSet is false, resets to back to the original DPI
        /// </summary>
        /// <param name="bSet"></param>
        private void SetPrintQuality(bool bSet)
        {
            // Both branches select the same driver first, so the DPI that is read and written
            // belongs to that driver.
            ISystemPrinter oSysPrinter = GetISystemPrinter();
            if (bSet == false)
            {
                // return to original
                oSysPrinter.SetDriverName("MirilixPSDriver");
                oSysPrinter.SetDPI(m_origDPI);
            }
            else
            {
                // set dpi from settings
                oSysPrinter.SetDriverName("MirilixPSDriver");
                // Stores the driver's current DPI before overwriting it, so that the later call
                // with false can put it back.
                m_origDPI = oSysPrinter.GetDPI();
                int iQuality = ((OtherConversionSettings)m_oGlobalConversionSettings).GetInt("LineQuality");
                int iDPI = ((OtherConversionSettings)m_oGlobalConversionSettings).GetInt("PrintDPI");
                // draft quality
                if (iQuality == 1)
                {
                    // LineQuality 1 takes DraftDPI instead of PrintDPI, e.g. LineQuality 1,
                    // PrintDPI 600 and DraftDPI 300 set 300.
                    iDPI = ((OtherConversionSettings)m_oGlobalConversionSettings).GetInt("DraftDPI");
                }
                oSysPrinter.SetDPI(iDPI);
            }
        }

        #region Version
        //***** Version
        /// <returns>Version</returns>
        public override string Version()
        {
            return "1.0";
        }
        #endregion // End Version

        #region Create NativeDoc

        protected override ANativeDoc CreateNativeDoc()
        {
            // Factory that GetActiveDoc uses for documents that are not yet cached.
            return new RevitNativeDoc(this);
        }
        #endregion // End Create NativeDoc

        #region On Text Format
        /// <summary>
        /// Normalizes a numeric text box: parses the text with the current culture, rewrites it in
        /// default double format (e.g. "1.50" becomes "1.5"), lets the attached Units format it,
        /// then stores the parsed formatted text in Data. Any failure, such as non-numeric text or
        /// an Attachment that is not a Units, resets the text to "0" and Data to 0.0.
        /// </summary>
        public override void OnTextFormat(object sender)
        {
            PushbuttonTextBox oPushbuttonTextBox = (PushbuttonTextBox)sender;

            try
            {
                double dVal = double.Parse(oPushbuttonTextBox.Text);
                oPushbuttonTextBox.Text = dVal.ToString();
                Units units = (Units)(oPushbuttonTextBox.Attachment);
                TextBox textBox = oPushbuttonTextBox;
                units.FormatTextBox(ref textBox);

                // set the Data property in case the PropertyChanged event triggers the Save button to save the item
                oPushbuttonTextBox.Data = double.Parse(oPushbuttonTextBox.Text);
            }
            catch (System.Exception)
            {
                oPushbuttonTextBox.Text = "0";
                oPushbuttonTextBox.Data = 0.0;
            }
        }
        #endregion // End On Text Format

        /// <summary>
        /// Returns the cached wrapper for the active document, or creates one, initializes it with
        /// the document and inserts it at the front of the cache when none matches; returns null
        /// when no document is active or when anything throws, and logs the error.
        /// </summary>
        public override ANativeDoc GetActiveDoc()
        {
            ANativeDoc returnDoc = null;

            try
            {
                Autodesk.Revit.Document doc = m_oRevitApp.ActiveDocument;

                if (doc != null)
                {
                    string docName = doc.PathName;
                    if (string.IsNullOrEmpty(docName))
                    {
                        // Newly created documents have an empty path name.
                        // Use the document title when the path is empty.
                        docName = doc.Title;
                    }
                    returnDoc = GetDocByName(docName, false);

                    if (returnDoc == null)
                    {
                        returnDoc = CreateNativeDoc();
                        returnDoc.Initialize(doc);
                        // put back at front of list                        
                        m_oNativeDocs.Insert(0, returnDoc);
                    }
                }
            }
            catch (System.Exception exc)
            {
                log.Err(null, null, exc);
            }
            return returnDoc;
        }

        /// <summary>
        /// Reads HelpFile from HKLM and returns null when the key or the value is missing; the cast
        /// throws InvalidCastException if the value is not a string.
        /// </summary>
        public override string GetHelpFile()
        {
            string helpFile = null;
            string RevitKey = @"Software\Mirilix Software\Pushbutton PDF\Revit";
            RegistryKey orkFolder = Registry.LocalMachine.OpenSubKey(RevitKey);
            if (orkFolder != null)
            {
                helpFile = (string)orkFolder.GetValue("HelpFile");
                orkFolder.Close();
            }
            return helpFile;
        }

        #region Set Batch Enabled
        /// <summary>
        /// Always true.
        /// </summary>
        public override bool SetBatchEnabled()
        {
            return true;
        }
        #endregion // End Set Batch Enabled

        #region Get Product Name
        public override string GetProductName()
        {
            return "Revit";
        }
        #endregion // End Get Product Name
        /// <summary>
        /// Builds a new list on each read, so changes a caller makes never reach later reads.
        /// </summary>
        public override System.Collections.Generic.List<string> SupportedFileTypes
        {
            get
            {
                List<string> fileTypes = new List<string>();
                // Each entry uses the file dialog filter form of description, a bar, then pattern.
                fileTypes.Add("Revit Drawing (*.rvt)|*.rvt");
                return fileTypes;
            }
        }

        public override System.Collections.Generic.List<string> SupportedFileExtensions
        {
            get
            {
                List<string> fileExtensions = new List<string>();
                fileExtensions.Add(".rvt");
                return fileExtensions;
            }
        }

        /// <summary>
        /// New list on each read with two display entries.
        /// </summary>
        public override System.Collections.Generic.List<string> BatchSupportedWhatToPlot
        {
            get
            {
                List<string> whatToPlotList = new List<string>();
                whatToPlotList.Add("All Sheets");
                whatToPlotList.Add("All Sheets with Views");
                return whatToPlotList;
            }
        }


        /// <summary>
        /// Always "View".
        /// </summary>
        public override string PageDescriptor
        {
            get
            {
                return "View";
            }
        }

        /// <summary>
        /// Sorts by view name using the sheet title from sheet.ViewName as opposed to the sheet number.
        /// </summary>
        /// <param name="inputCollection"> The collection of sheets to sort.  Does not contain duplicates.</param>
        /// <returns></returns>
        private List<ViewSheet> SortSheetsAlphabetically(List<ViewSheet> inputCollection)
        {
            // Sorts by insertion: each sheet's name is compared with the names placed so far, and
            // the sheet goes before the first name that is greater under the culture-sensitive
            // String.Compare, so equal names keep their input order. E.g. names B, A, B give A, B,
            // B with the two Bs in their original order; null input returns null.
            if (inputCollection == null)
            {
                return null;
            }
            List<ViewSheet> sortedCollection = new List<ViewSheet>();
            List<string> alphaNames = new List<string>();

            List<string> secondaryOrdering = new List<string>();

            // insertion sort
            RevitNativeDoc revitDoc = (RevitNativeDoc)GetActiveDoc();

            for (int j = inputCollection.Count, i = 0; i < j; ++i)
            {
                // Names come from the active document's wrapper, which also names the entries in
                // GetSheetsToPlot, so the sort order matches the names the plot uses.
                string itemName = revitDoc.GetNameFromView(inputCollection[i]);
                int k;
                int count;
                for (k = 0, count = alphaNames.Count; k < count; ++k)
                {
                    if (System.String.Compare(itemName, alphaNames[k]) < 0)
                    {
                        break;
                    }
                }


                alphaNames.Insert(k, itemName);
                sortedCollection.Insert(k, inputCollection[i]);
            }
            return sortedCollection;
        }

        /// <summary>
        /// Returns the view names to plot and stores the matching views and names on the active
        /// document's wrapper. All-sheets and active-view modes always rebuild; any other mode
        /// first returns a cached ViewNamesToPlot, or ViewNamesToPlotCustom in specific-view mode.
        /// Current-view mode checks that cache and, if it is empty, builds from the active view
        /// like active-view mode; any other mode with no cache stores null in both lists and
        /// returns null.
        /// </summary>
        public string[] GetSheetsToPlot()
        {
            RevitNativeDoc revitDoc = GetActiveDoc() as RevitNativeDoc;
            Autodesk.Revit.Document doc = revitDoc.RevitDoc;

            RevitConversionSettings currentSettings = (RevitConversionSettings)m_oGlobalConversionSettings;
            int whatToPlot = currentSettings.GetInt(RevitConversionSettings.DRAWING_WHAT_TO_PLOT_KEY);
            switch (whatToPlot)
            {
                case RevitConversionSettings.DRAWING_WHAT_TO_PLOT_ALLSHEETS:
                    // always get the latest
                    break;
                case RevitConversionSettings.DRAWING_WHAT_TO_PLOT_ACTIVEVIEW:
                    // always get the latest
                    break;
                default:
                    // see if we have what we need
                    if (revitDoc.ViewNamesToPlot != null)
                    {
                        return revitDoc.ViewNamesToPlot;
                    }
                    else if (revitDoc.ViewNamesToPlotCustom != null && whatToPlot == RevitConversionSettings.DRAWING_WHAT_TO_PLOT_SPECIFICVIEW)
                    {
                        return revitDoc.ViewNamesToPlotCustom;
                    }
                    break;
            }


            string[] returnStr = null;
            List<View> viewsToPlot = null;
            if (whatToPlot == RevitConversionSettings.DRAWING_WHAT_TO_PLOT_ALLSHEETS)
            {
                viewsToPlot = new List<View>();
                ArrayList names = new ArrayList();

                // get all sheets
                Autodesk.Revit.Filter catFilter = doc.Application.Create.Filter.NewCategoryFilter(Autodesk.Revit.BuiltInCategory.OST_Sheets);
                Autodesk.Revit.ElementIterator itemIterator = doc.get_Elements(catFilter);
                List<ViewSheet> elementSheetList = new List<ViewSheet>();
                while (itemIterator.MoveNext())
                {
                    if (itemIterator.Current is Autodesk.Revit.Elements.ViewSheet)
                    {
                        elementSheetList.Add((ViewSheet)itemIterator.Current);
                    }
                }
                // Sheets are plotted in name order, not in the order the iterator yields them.
                List<ViewSheet> sortedSheets = this.SortSheetsAlphabetically(elementSheetList);
                for (int j = sortedSheets.Count, i = 0; i < j; ++i)
                {
                    ViewSheet viewSheet = sortedSheets[i];
                    viewsToPlot.Add(viewSheet);
                    string viewName = revitDoc.GetNameFromView(viewSheet);
                    names.Add(viewName);
                    // now get any child views for the sheets
                    bool addChildViews = currentSettings.GetBool(RevitConversionSettings.DRAWING_PRINT_CHILDVIEWS_KEY);
                    if (addChildViews && viewSheet.Views != null)
                    {
                        foreach (View childView in viewSheet.Views)
                        {
                            viewsToPlot.Add(childView);
                            viewName = revitDoc.GetNameFromView(childView);
                            names.Add(viewName);
                        }
                    }

                }
                returnStr = (string[])names.ToArray(typeof(string));
            }
            else if (whatToPlot == RevitConversionSettings.DRAWING_WHAT_TO_PLOT_ACTIVEVIEW || whatToPlot == RevitConversionSettings.DRAWING_WHAT_TO_PLOT_CURRENTVIEW)
            {
                // hack for 2012 and subsequent forward versions.  Active view is always the sheet, not the current view.
                View activeView = doc.ActiveView;
                // When the document reports no active view, the view saved by ConvertToPDF is
                // used; if that is null too, nothing is built and null is stored and returned.
                if (activeView == null)
                {
                    activeView = m_ActiveView;
                }
                if (activeView != null)
                {
                    viewsToPlot = new List<View>();
                    ArrayList names = new ArrayList();
                    viewsToPlot.Add(activeView);

                    string viewName = revitDoc.GetNameFromView(activeView);
                    names.Add(viewName);
                    // now get any child views for the sheets
                    bool addChildViews = currentSettings.GetBool(RevitConversionSettings.DRAWING_PRINT_CHILDVIEWS_KEY);
                    // Child views are added only when the active view is a sheet whose view set is
                    // non-empty.
                    if (addChildViews && activeView is ViewSheet)
                    {
                        ViewSet set = ((ViewSheet)activeView).Views;
                        if (set != null && set.Size > 0)
                        {
                            foreach (View childView in set)
                            {
                                viewsToPlot.Add(childView);
                                viewName = revitDoc.GetNameFromView(childView);
                                names.Add(viewName);
                            }
                        }
                    }

                    returnStr = (string[])names.ToArray(typeof(string));
                }
            }
            // Assigned on every rebuild path, null results included, so the cache always holds the
            // latest computation.
            revitDoc.ViewsToPlot = viewsToPlot;
            revitDoc.ViewNamesToPlot = returnStr;
            return returnStr;
        }

        /// <summary>
        /// Derives the name from the Revit file's folder and base name plus DefaultFileType (".pdf"
        /// when unset), then relocates it: to pOutputPath when given, otherwise to LastPDFFolder
        /// when UseLastPDFFolder is "1" or to ProjectsFolder when it is "2". Any other value, or an
        /// empty folder setting, keeps the name beside the Revit file. E.g. C:\p\a.rvt with
        /// pOutputPath D:\out gives D:\out\a.pdf.
        /// </summary>
        private string GeneratePDFFileName(string pOutputPath, string sRevitFileName)
        {
            string pdfFilename = string.Empty;
            RevitConversionSettings currentSettings = (RevitConversionSettings)m_oGlobalConversionSettings;
            string defFileType = currentSettings.GetString("DefaultFileType");
            if (defFileType == null || defFileType.Length == 0)
            {
                defFileType = ".pdf";
            }

            string extRevit = string.Empty;
            pdfFilename = Path.GetDirectoryName(sRevitFileName) + "\\" + Path.GetFileNameWithoutExtension(sRevitFileName) + extRevit + defFileType;
            if (!string.IsNullOrEmpty(pOutputPath))
            {
                pdfFilename = Path.Combine(pOutputPath, Path.GetFileNameWithoutExtension(pdfFilename) + defFileType);
            }
            else
            {
                switch (currentSettings.GetString("UseLastPDFFolder"))
                {
                    case "1":
                        {
                            string path = currentSettings.GetString("LastPDFFolder");
                            // Only a non-empty folder replaces the default; otherwise the name
                            // stays beside the Revit file.
                            if (path.Length > 0)
                            {
                                pdfFilename = path + "\\" + Path.GetFileNameWithoutExtension(pdfFilename) + defFileType;
                            }
                        }
                        break;

                    case "2":
                        {
                            string path = currentSettings.GetString("ProjectsFolder");
                            if (path.Length > 0)
                            {
                                pdfFilename = path + "\\" + Path.GetFileNameWithoutExtension(pdfFilename) + defFileType;
                            }
                        }
                        break;
                }
            }
            return pdfFilename;
        }

        /// <summary>
        /// Closes the active document, passing true to Close, which asks the host to save changes;
        /// throws if no document is active.
        /// </summary>
        public void CloseActiveDoc()
        {
            this.m_oRevitApp.ActiveDocument.Close(true);
        }

        /// <summary>
        /// Worker body for the progress form: sets a range of 0 to 100, stores PlotSheets' result
        /// in the callback, and on an exception stores -1 so that ConvertToPDF treats the run as
        /// failed. When a callback is present, End is called in every case.
        /// </summary>
        internal void DoProcessPlotSheets(object status)
        {
            IProgressCallback oCallback = status as IProgressCallback;

            try
            {
                if (oCallback != null)
                {
                    oCallback.Begin(0, 100);
                }
                oCallback.Result = PlotSheets(oCallback);
                System.Threading.Thread.Sleep(100);
            }
            catch (System.Exception e)
            {
                oCallback.Result = -1;
                log.Err("WelvoDor.RevitPlugin.DoProcessPlotSheets", null, e);
            }
            finally
            {
                if (oCallback != null)
                {
                    oCallback.End();
                }
            }
        }

        /// <summary>
        /// GetSheetsToPlot may return the list cached earlier in ConvertToPDF or rebuild it,
        /// depending on the mode; the plot goes into the PubDoc stored by ConvertToPDF, with a
        /// fresh copy of the job options so that the stored copy is left unchanged.
        /// </summary>
        internal int PlotSheets(IProgressCallback callback)
        {
            RevitNativeDoc revitDoc = (RevitNativeDoc)GetActiveDoc();
            string[] sheetsToPlot = GetSheetsToPlot();
            int iReturn = 0;

            // The callback is cast to Form, so it has to be the progress form itself; a callback
            // that is not a Form throws InvalidCastException, which DoProcessPlotSheets turns into
            // -1.
            iReturn = (int)revitDoc.PlotLayoutToPubDocStub(m_oPubDoc, sheetsToPlot, m_oJobOpts.Copy(), false, false, m_oXmlWriter, m_sOutputFile, (Form)callback);

            if (callback != null)
            {
                callback.SetText(Resources.ProgressDonePlotting);
            }

            return iReturn;
        }

        /// <summary>
        /// Stores the dialog's choice only on OK; unlike the ConvertToPDF path, it saves the view
        /// types and names but not the resolved views.
        /// </summary>
        public override void ShowSelectViewsDialog()
        {
            RevitNativeDoc revitDoc = (RevitNativeDoc)GetActiveDoc();
            SelectViewsDialog selectViewDialog = new SelectViewsDialog(revitDoc.SelectedViewTypes, revitDoc);
            selectViewDialog.SelectedViewNames = revitDoc.ViewNamesToPlotCustom;
            selectViewDialog.RevitNativeDoc = revitDoc;
            selectViewDialog.GenerateTree();
            DialogResult result = selectViewDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                revitDoc.SelectedViewTypes = selectViewDialog.SelectedViewTypes;
                revitDoc.ViewNamesToPlotCustom = selectViewDialog.SelectedViewNames;
            }
        }

        /// <summary>
        /// Clears the cached views to plot on the active document, if there is one.
        /// </summary>
        public override void ClearSelectedViews()
        {
            RevitNativeDoc revitDoc = (RevitNativeDoc)GetActiveDoc();
            if (revitDoc != null)
            {
                revitDoc.ResetViewsToPlot();
            }
        }

        /// <summary>
        /// Returns the active document's unit string, or an empty string when no document is
        /// active.
        /// </summary>
        public override string ActiveUnit()
        {
            RevitNativeDoc revitDoc = (RevitNativeDoc)GetActiveDoc();
            if (revitDoc != null)
            {
                return revitDoc.Unit();
            }
            return string.Empty;
        }
    }
}
