/*
 * Adds PowerPoint support to a document-conversion plugin host: it attaches to or starts
 * PowerPoint, keeps a list of wrapped presentations, and turns the active one into the configured
 * output file. Initialize registers this object as PowerPoint's event sink, so opening or creating
 * a presentation adds a wrapper to m_oNativeDocs. ConvertToPDF works out and checks the output
 * name, then sets m_oPubDoc, m_oJobOpts, m_oXmlWriter and m_sOutputFile for the run. It shows a
 * progress form whose callback marshals PlotSheets onto the form's thread; that code reads those
 * fields, and the result comes back through m_iRetVal. The per-run fields are cleared in
 * ConvertToPDF's finally block, and QuitApp later closes PowerPoint and, if needed, kills its
 * process.
 */
using Mirilix.Core.Analytics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Interop;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Utilities.UI;
using Mirilix.Windows.Utilities.UI;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using PowerPointApp = Microsoft.Office.Interop.PowerPoint.Application;
using Mirilix.Core.Utilities.Plugin;
using SelviDex;
using Mirilix.Plugin.Localization;
using System.Xml;

namespace Mirilix.BelnoTia
{
    /// <summary>
    /// Host-facing plugin for PowerPoint. The host calls Initialize before any conversion, because
    /// nearly every member reads m_oPowerPointApp.
    /// </summary>
    public class PPTPlugin : APlugin
    {
        #region Members

        /// <summary>
        /// Prefix for log Begin entries and error sources, so they read as
        /// "BelnoTia.PPTPlugin.Method()".
        /// </summary>
        private const string CLASS_NAME = "BelnoTia.PPTPlugin.";
        /// <summary>
        /// Built once when the type is first used, from the brand's ProductYear. For example, a
        /// year of 2020 gives a key ending in "\2020\Plugins\Office". GetHelpFile reads this key
        /// under HKEY_LOCAL_MACHINE.
        /// </summary>
        public static readonly string APP_REG_KEY = @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\Office";

        //ANALYTICS
        private IAnalytics _analytics =>
            UtilitiesFactory.Worker?.GetAnalytics();
        /// <summary>
        /// Set only after _analytics.Start succeeds in Initialize, so QuitApp calls Stop only on a
        /// session that was started.
        /// </summary>
        private bool openedAnalytics = false;
        /// <summary>
        /// Live COM reference to PowerPoint, set by Initialize. It stays null until then, and most
        /// members dereference it without a check.
        /// </summary>
        private PowerPointApp m_oPowerPointApp;
        /// <summary>
        /// Connection point found for the EApplication event interface. Advise on it registers this
        /// object, and the registration is identified by m_iCookie.
        /// </summary>
        private IConnectionPoint m_oConnectionPoint;
        private int m_iCookie;
        /// <summary>
        /// Output document for the current conversion. It exists only between its creation in
        /// ConvertToPDF and that method's finally block.
        /// </summary>
        private PubDoc m_oPubDoc;
        /// <summary>
        /// Optional XML writer passed into ConvertToPDF and forwarded to PlotLayoutToPubDoc. It is
        /// cleared when the run ends.
        /// </summary>
        private XmlTextWriter m_oXmlWriter;
        private JobOpts m_oJobOpts; // Job information specific to a plot
        /// <summary>
        /// Output path chosen for the current run. PlotSheets hands it to PlotLayoutToPubDoc.
        /// </summary>
        private string m_sOutputFile;
        /// <summary>
        /// When true, OpenHandler ignores PresentationOpen and PresentationNew events, so no
        /// wrapper is added and OnDocOpenStub is not raised.
        /// </summary>
        private bool m_bIgnoreOpenEvent;
        /// <summary>
        /// Decides whether QuitApp closes PowerPoint. It starts true and turns false only when
        /// Initialize creates the application while a powerpnt process is already running.
        /// </summary>
        private bool m_bShutdown;
        /// <summary>
        /// Keyword map exposed through KeywordMapping. It uses a case-insensitive comparer, so
        /// "layouts" and "LAYOUTS" both map to "Slides".
        /// </summary>
        private Dictionary<string, string> m_oKeywordMapping;
        // Each user can choose to have a message box shown or not shown; this is applicable to all instances of a PerProductInfo assembly.
        private static BBMsgBoxShowAgain bbMsgBoxShowAgain;
        /// <summary>
        /// Progress callback of the plot that is running. The int overloads of PlotSheets and
        /// GenerateTempPdf set it before invoking the parameterless worker.
        /// </summary>
        private IProgressCallback m_oIProgressCallback;
        /// <summary>
        /// Carries the worker's result from the marshalled parameterless method back to the int
        /// overload that invoked it.
        /// </summary>
        private int m_iRetVal;

        /// <summary>
        /// Global setting name for the annotation warning. Storing "0" under it stops the warning
        /// from appearing again.
        /// </summary>
        private const string SHOW_ANNOTATION_WARNING = "ShowAnnotationWarning";
        /// <summary>
        /// Window-title suffix that the Hwnd getter passes to HwndHandler to find PowerPoint's main
        /// window.
        /// </summary>
        private const string POWER_POINT_WINDOW_TITLE = "- microsoft powerpoint";
        #endregion Members

        #region Properties

        /// <summary>
        /// Always false, so GenerateTemporaryDocuments always takes the GeneratePostscript branch,
        /// not GenerateTemporaryPdf.
        /// </summary>
        public override bool UseDistillery
        {
            get { return false; }
        }

        /// <summary>
        /// Use a registry entry to determine if the message box should show again.
        /// </summary>
        public DialogResult MsgBoxShowAgain(string pMsg)
        {
            // Parents the box on PowerPoint's window. The static bbMsgBoxShowAgain records whether
            // the user ticked "do not show again", and ConvertToPDF reads that afterwards.
            return bbMsgBoxShowAgain.MsgBox(new WinWrapper(Hwnd), pMsg);
        }

        /// <summary>
        /// PPTPlugin Constructor
        /// </summary>
        public PPTPlugin()
        {
            // The log is opened first so that the message-box helper and all later steps have
            // somewhere to write.
            UtilitiesFactory.Worker.OpenLog(PushbuttonPub.log, @"PbPlusPowerPoint.log", CoreLoc.Translated.SubProductPowerPoint + @" Version: " + PushbuttonPub.Version + @" dll:" + Version(), false);
            // The helper is static, so each new PPTPlugin replaces the instance that every other
            // instance uses too.
            bbMsgBoxShowAgain = new BBMsgBoxShowAgain(@"Mirilix.BelnoTia.Properties.Resources", Assembly.GetExecutingAssembly(), GetHelpFile(), PushbuttonPub.APP_NAME, PushbuttonPub.log);

            m_oPowerPointApp = null;
            m_oPubDoc = null;
            m_sOutputFile = null;
            // Defaults to closing PowerPoint in QuitApp; Initialize may clear this when it starts
            // its own application.
            m_bShutdown = true;
            m_bIgnoreOpenEvent = false;
            m_oKeywordMapping = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
            m_oKeywordMapping.Add("Layouts", "Slides");
        }

        public bool IgnoreOpenEvent
        {
            get { return m_bIgnoreOpenEvent; }
            set { m_bIgnoreOpenEvent = value; }
        }

        public PowerPointApp PPTApplication
        {
            get { return m_oPowerPointApp; }
        }

        /// <summary>
        /// Builds a new list on each read, so callers may change the list they get without
        /// affecting later reads.
        /// </summary>
        public override List<string> BatchSupportedWhatToPlot
        {
            get
            {
                List<string> whats = new List<string>();

                whats.Add("*Current*");
                whats.Add("All Slides");
                whats.Add("All Slides by Name");

                return whats;
            }
        }

        public override pbPluginType PluginType
        {
            get { return pbPluginType.PowerPoint; }
        }

        #endregion Properties

        /// <summary>
        /// Reads the PromptForFileName setting, then passes null writer, path and name to the full
        /// overload, so the default naming rules apply.
        /// </summary>
        public override bool ConvertToPDF(IntPtr pHwnd)
        {
            bool retVal = false;

            bool bPrompt = m_oGlobalConversionSettings.GetBool(@"PromptForFileName");

            // Detect if there is an active edit window, which must be closed in order for the plugin to remain intact
            if (m_oPowerPointApp.Windows.Count > 1)
            {
                // The active window's handle is used as the parent for the dialogs shown during
                // the conversion.
                IntPtr hWnd = new IntPtr(m_oPowerPointApp.ActiveWindow.HWND);
                retVal = ConvertToPDF(hWnd, null, null, null, bPrompt);
            }
            else
            {
                retVal = ConvertToPDF(pHwnd, null, null, null, bPrompt);
            }

            return retVal;
        }

        /// <summary>
        /// Phase One
        /// </summary>
        public override bool ConvertToPDF(IntPtr pHwnd, XmlTextWriter pXw, string pOutputPath, string pOutputFilename, bool pPromtFileName)
        {
            // Everything below runs inside this try. Any exception shows the generic error box and
            // returns false, and the finally block still clears the per-run state.
            try
            {
                PushbuttonPub.log.Log(@"", @"");
                PushbuttonPub.log.Begin(CLASS_NAME + "ConvertToPDF()");

                // A locked interface ends the call at once with false.
                if (GetInterfaceLocked(pHwnd))
                    return false;

                // GetActiveDoc goes through FindPresentation, so the active presentation gets a
                // wrapper if it has none yet.
                PPTNativeDoc poNativeDoc = (PPTNativeDoc)GetActiveDoc();

                // Registration check. When it returns false, none of the conversion steps below
                // run.
                if (PushbuttonPub.ShowRegister(pHwnd, PluginType, false, CoreLoc.Translated.SubProductPowerPoint))
                {
                    if (poNativeDoc != null)
                    {
                        Presentation oPres = poNativeDoc.Presentation;

                        // A fresh output document and a copy of the job options are taken for each
                        // run, so settings changed during the run do not alter the stored
                        // defaults.
                        m_oPubDoc = new PubDoc(null);
                        m_oJobOpts = m_oGlobalConversionSettings.GetJobOptsCopy();
                        m_oXmlWriter = pXw;

                        _analytics?.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.OfficePowerPoint, "ConvertToPDF");
                        //Determine where we are going to save the converted file
                        string sFileName = "";
                        // Receives the extension of pOutputPath but is not read in this method.
                        string outputExtension = "";
                        // This is the name of the ppt file to become the pdf.
                        string sPathAndFile = poNativeDoc.FullName;
                        // A presentation with an empty FullName has no folder to save beside, so
                        // the conversion stops with false before the name work, and nothing has
                        // been written yet.
                        if (sPathAndFile == @"") // if this is a new, unsaved presentation, stop
                        {
                            // Nothing has been written and no per-run field needs cleanup beyond
                            // what the finally block already does.
                            return false;
                        }
                        // This is the name of the ppt file without the extension
                        string sNameWithoutExt = poNativeDoc.Name;

                        // Default naming, for example: FullName "C:\Decks\Q.pptx" with
                        // DefaultFileType ".pdf" gives "C:\Decks\Q.pdf". pOutputFilename
                        // "Summary.docx" then gives "C:\Decks\Summary.pdf", and pOutputPath
                        // "D:\Out" gives "D:\Out\Summary.pdf".
                        if (pOutputPath != null)
                            outputExtension = Path.GetExtension(pOutputPath);

                        sNameWithoutExt = Path.GetFileNameWithoutExtension(sNameWithoutExt);

                        // This is the file type
                        string sExtension = m_oGlobalConversionSettings.GetString("DefaultFileType");

                        // By default, we want the file to go wherever the ppt file is.
                        sFileName = Path.GetDirectoryName(sPathAndFile) + @"\" + sNameWithoutExt + sExtension;
                        // Only the stem of pOutputFilename is used, and the configured extension
                        // always replaces its own.
                        if (!string.IsNullOrEmpty(pOutputFilename))
                        {
                            // Unless of course we want it to go someplace else.
                            sNameWithoutExt = Path.GetFileNameWithoutExtension(pOutputFilename);
                            sFileName = Path.Combine(Path.GetDirectoryName(sFileName), Path.GetFileNameWithoutExtension(pOutputFilename) + sExtension);
                        }

                        // An explicit output path wins over the UseLastFolder choice. The name
                        // stem from pOutputFilename is still kept.
                        if (!string.IsNullOrEmpty(pOutputPath))
                        {
                            sFileName = Path.Combine(pOutputPath, sNameWithoutExt + sExtension);
                        }
                        else
                        {
                            // Do we want the last folder that was saved?  Or do we want a project folder?
                            string useLastFolder = m_oGlobalConversionSettings.GetString(@"UseLastFolder");
                            // "1" uses the folder saved after the last successful conversion, and
                            // "2" uses the ProjectsFolder setting. Any other value, or an empty
                            // folder setting, keeps the folder beside the presentation.
                            switch (useLastFolder)
                            {
                                case "1":
                                    string lastFolder = m_oGlobalConversionSettings.GetString(@"LastFolder");
                                    if (lastFolder.Length > 0)
                                    {
                                        sFileName = lastFolder + @"\" + sNameWithoutExt + sExtension;
                                    }
                                    break;
                                case "2":
                                    string projectFolder = m_oGlobalConversionSettings.GetString(@"ProjectsFolder");
                                    if (projectFolder.Length > 0)
                                    {
                                        sFileName = projectFolder + @"\" + sNameWithoutExt + sExtension;
                                    }
                                    break;
                            }
                        }

                        // The dialog appears when the caller asks for it, or when the computed
                        // name has no folder part.
                        if (pPromtFileName || Path.GetDirectoryName(sFileName).Length == 0)
                        {
                            var folder = Path.GetDirectoryName(sFileName);
                            // A name with no usable folder is moved into the user's Documents
                            // folder, so the dialog opens there and not in the working directory.
                            if(string.IsNullOrEmpty(folder) || folder == "\\")
                                sFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), Path.GetFileName(sFileName));
                            // Prompt for the file name
                            sFileName = this.m_oPubDoc.ShowSaveAsEx(pHwnd, sFileName, this.m_oGlobalConversionSettings.AppName, "bbforcetitle", this.m_oJobOpts, true);

                            // The dialog may have changed settings, so they are reloaded before
                            // being read again.
                            m_oGlobalConversionSettings.Reload();
                        }
                        else
                        {
                            // Used only when no dialog is shown, so a name nobody picked by hand
                            // is still checked for write access.
                            bool bRepeatIt = true;

                            while (bRepeatIt)
                            {
                                try
                                {
                                    // Creating and then deleting the target file is a write-access
                                    // probe. An existing file of that name is only opened for
                                    // writing, so it is kept if the conversion fails. On failure the
                                    // user gets a retry prompt. The loop repeats until the probe
                                    // succeeds or the user picks Cancel, which ends the conversion
                                    // with false.
                                    FileInfo fi = new FileInfo(sFileName);
                                    bool bExisted = fi.Exists;
                                    // Opening an existing file for writing without truncating it
                                    // leaves its contents untouched. Creating a new file and then
                                    // deleting it leaves no trace.
                                    FileStream fi_stream = bExisted ? fi.Open(FileMode.Open, FileAccess.Write) : fi.Create();
                                    fi_stream.Close();

                                    if (!bExisted)
                                        File.Delete(sFileName);
                                    bRepeatIt = false;
                                }
                                catch (Exception)
                                {
                                    string sMsgBox = string.Format(CoreLoc.Translated.MSG_ERR_FILE_ACCESS_ERROR, sFileName);

                                    // Any answer other than Cancel goes round the loop again and
                                    // probes the same name.
                                    if (PushbuttonPub.MsgBox(Hwnd, sMsgBox) == DialogResult.Cancel)
                                    {
                                        return false;
                                    }
                                }
                            }
                        }

                        // Catches both a cancelled save dialog and a dialog that returned an empty
                        // name.
                        if (string.IsNullOrEmpty(sFileName))
                        {
                            PushbuttonPub.log.Err(null, @"Could not get a valid Output Filename, or conversion was cancelled.", null);
                            return false;
                        }

                        m_sOutputFile = sFileName;

                        // Raised only after the name is fixed and before any plotting, so
                        // listeners see the final output path.
                        OnSaveAsBeginStub(sFileName);

                        PushbuttonPub.log.Log(null, @"PLUGIN STARTING OUTPUT FILE: " + sFileName);

                        // Check if we should process annotations, then pop up a warning
                        try
                        {
                            // An OutputType of 0 means annotations are processed, and any other
                            // value raises the warning. The warning is skipped once the global
                            // setting holds "0".
                            bool bAnnot = poNativeDoc.PageSetup.GetInt("OutputType") == 0;
                            if (!bAnnot && PPTConversionSettings.GetGlobalSetting(SHOW_ANNOTATION_WARNING, "") == "")
                            {
                                if (MsgBoxShowAgain(CoreLoc.Translated.MSG_WARN_NOT_PROCESS_ANNOTATIONS) == DialogResult.OK)
                                {
                                    if (bbMsgBoxShowAgain.DoNotShowAgain)
                                    {
                                        PPTConversionSettings.SetGlobalSetting(SHOW_ANNOTATION_WARNING, "0");
                                    }
                                }
                            }
                        }
                        catch { }

                        // Return codes: below 0 is a plotting failure and 1 is a cancel. An
                        // exception in DoProcessPlotSheets also yields 1, so it is logged as "User
                        // Cancelled".
                        int generationReturnValue = GenerateTemporaryDocuments(pHwnd);

                        if (generationReturnValue < 0)
                        {
                            PushbuttonPub.log.Err(null, @"PlotLayoutToPubDoc Failure Code: " + generationReturnValue, null);
                            return false;
                        }
                        else if (generationReturnValue == 1)
                        {
                            PushbuttonPub.log.Log(@"", @"User Cancelled");
                            return false;
                        }

                        // Generate the pdf
                        OnSaveAsNotifyStub(m_oPubDoc);

                        // The plotted pages in m_oPubDoc are written to sFileName here.
                        PbSaveAsResultEnu convRes = m_oPubDoc.SaveAs(pHwnd, sFileName, m_oGlobalConversionSettings.AppName);

                        // Inform of success or failure
                        if (convRes == PbSaveAsResultEnu.UserCancel)
                        {
                            PushbuttonPub.log.Log(@"", @"User Cancelled");
                        }
                        else if (convRes == PbSaveAsResultEnu.ViewerNotInstalled)
                        {
                            PushbuttonPub.log.Err(null, @"Reader Not Installed", null);
                            string msgNoReader = string.Format(CoreLoc.Translated.MSG_ERR_READER_NOT_INSTALLED, Path.GetExtension(sFileName));
                            PushbuttonPub.MsgBox(Hwnd, msgNoReader);
                        }
                        else if ((int)convRes < 0)
                        {
                            // Error saving the output file.  Abort the conversion
                            PushbuttonPub.log.Err(null, @"ERROR SAVING OUTPUT FILE: " + ((int)convRes) + @" : " + convRes + @", " + m_oPubDoc.ConverterErrorDescription, null);

                            string msg = string.Format(CoreLoc.Translated.MSG_ERR_UNKNOWN_ERROR_PbPlusforPowerPointPlugin, string.Format(CoreLoc.Translated.ErrorUnknown, CoreLoc.Translated.SupportEmail));

                            // A Yes answer opens the log for the user.
                            if (PushbuttonPub.MsgBox(Hwnd, msg) == DialogResult.Yes)
                            {
                                PushbuttonPub.ShowLog();
                            }
                        }
                        else
                        {
                            OnSaveAsEndStub(sFileName);
                            PushbuttonPub.log.Log(null, @"OUTPUT FILE SAVED");

                            // Saving the folder feeds the UseLastFolder "1" choice on the next
                            // run.
                            m_oGlobalConversionSettings.SetString(@"LastFolder", Path.GetDirectoryName(sFileName));
                            m_oGlobalConversionSettings.Update();
                        }
                    }
                    else
                    {
                        PushbuttonPub.log.Err(null, @"Could Not Validate Active Document", null);
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                _analytics?.HandledException(e, @"Error creating PDF from PowerPoint");

                string msg = string.Format(CoreLoc.Translated.MSG_ERR_UNKNOWN_ERROR_PbPlusforPowerPointPlugin, string.Format(CoreLoc.Translated.ErrorUnknown, CoreLoc.Translated.SupportEmail));

                if (PushbuttonPub.MsgBox(Hwnd, msg) == DialogResult.Yes)
                {
                    PushbuttonPub.ShowLog();
                }

                PushbuttonPub.log.Err(null, null, e);
                return false;
            }
            finally
            {
                // Runs on every exit, including the early returns. It resets the printer page size
                // and clears the per-run fields so that later calls start clean.
                PushbuttonPub.ResetPrinterPageSize();

                if (m_oPubDoc != null)
                    m_oPubDoc.ClearPostProcessData();

                m_oJobOpts = null;
                m_oPubDoc = null;
                m_oXmlWriter = null;
                m_sOutputFile = null;

                PushbuttonPub.log.Log(null, @"-------------------------------");
                PushbuttonPub.log.Log(null, "-   End Creation\t\t\t   -");
                PushbuttonPub.log.Log(null, @"-------------------------------");

                PushbuttonPub.log.End();
                PushbuttonPub.log.Log(@"", @"");
            }

            return true;
        }

        private void GenerateTempPdf()
        {
            PPTNativeDoc officeNativeDoc = (PPTNativeDoc)GetActiveDoc();
            // Runs on the progress form's thread. It passes a further copy of the job options and
            // stores the numeric result in m_iRetVal for the int overload.
            int val = (int)officeNativeDoc.GenerateTempPdf(m_oPubDoc, m_oJobOpts.Copy(), m_oIProgressCallback);
            m_iRetVal = val;
        }

        internal int GenerateTempPdf(IProgressCallback callback)
        {
            m_oIProgressCallback = callback;
            // The callback must also be a Form, because Invoke needs a control to marshal onto.
            // Invoke blocks until GenerateTempPdf has finished, so m_iRetVal is set before it is
            // returned.
            Form form = (Form)m_oIProgressCallback;
            MethodInvoker invoker = new MethodInvoker(GenerateTempPdf);
            form.Invoke(invoker);
            return m_iRetVal;
        }

        /// <summary>
        /// WaitCallback body handed to FormProgress.ProgressShow for the temporary-PDF path. Begin
        /// sets the progress range to 0–100.
        /// </summary>
        internal void DoProcessGenerateTemporaryPdf(object status)
        {
            IProgressCallback callback = status as IProgressCallback;
            try
            {
                if (callback != null) { callback.Begin(0, 100); }

                // The short sleep after the result is set comes before End closes the progress in
                // the finally block.
                callback.Result = GenerateTempPdf(callback);
                Thread.Sleep(100);
            }
            catch (Exception e)
            {
                // A failure is reported as 1, the same code as a user cancel.
                callback.Result = 1;
                PushbuttonPub.log.Err(CLASS_NAME + "DoProcessGenerateTemporaryPdf", null, e);
            }
            finally { if (callback != null) { callback.End(); } }
        }

        /// <summary>
        /// WaitCallback body for the plotting path. Its Result becomes FormProgress.Result and so
        /// the value GeneratePostscript returns.
        /// </summary>
        internal void DoProcessPlotSheets(object status)
        {
            IProgressCallback callback = status as IProgressCallback;
            try
            {
                if (callback != null) { callback.Begin(0, 100); }

                // The short sleep after the result is set comes before End closes the progress in
                // the finally block.
                callback.Result = PlotSheets(callback);
                Thread.Sleep(100);
            }
            catch (Exception e)
            {
                callback.Result = 1;
                PushbuttonPub.log.Err(CLASS_NAME + "DoProcessPlotSheets", null, e);
            }
            finally { if (callback != null) { callback.End(); } }
        }

        /// <summary>
        /// Turns the WhatToPlot setting into the list of slide names passed to PlotLayoutToPubDoc.
        /// A document that is not a PPTNativeDoc yields null.
        /// </summary>
        public override string[] GetPlotLayoutList(ANativeDoc pNativeDoc)
        {
            PPTNativeDoc oNativeDoc = pNativeDoc as PPTNativeDoc;
            if (oNativeDoc != null)
            {
                System.Collections.ArrayList oSheetNames = new System.Collections.ArrayList();
                int iNumToPlot = oNativeDoc.SheetCount;
                int iWhatToPlot = m_oGlobalConversionSettings.GetInt("WhatToPlot");
                // 0 gives just the current slide and 1 gives every slide, named through
                // GetSheetName from index 0. Any value outside 0–2 leaves the list empty.
                switch (iWhatToPlot)
                {
                    case 0: //Plot Current Sheet
                        string sCurrent = oNativeDoc.CurrentSheetName;
                        oSheetNames.Add(sCurrent);
                        break;

                    case 1: //Plot All Sheets
                        for (int i = 0; i < iNumToPlot; i++)
                        {
                            string sName = oNativeDoc.GetSheetName(i);
                            oSheetNames.Add(sName);
                        }
                        break;

                    case 2: //Plot Sheet Range
                        Microsoft.Office.Interop.PowerPoint.Selection selection;
                        Microsoft.Office.Interop.PowerPoint.SlideRange sliderange;

                        selection = m_oPowerPointApp.ActiveWindow.Selection;
                        sliderange = selection.SlideRange;

                        // Names are built from each selected slide's index. For example, selecting
                        // slides 2 and 4 gives "Slide 2" and "Slide 4".
                        foreach (Slide slide in sliderange)
                        {
                            oSheetNames.Add(@"Slide " + slide.SlideIndex.ToString());
                        }
                        break;
                }

                return (string[])oSheetNames.ToArray(typeof(string));
            }
            return null;
        }

        /// <summary>
        /// Worker that PlotSheets(callback) invokes on the progress form's thread. It reads the
        /// per-run fields set by ConvertToPDF.
        /// </summary>
        private void PlotSheets()
        {
            PPTNativeDoc officeNativeDoc = (PPTNativeDoc)GetActiveDoc();
            Presentation oPres = officeNativeDoc.Presentation;
            // The current slide is remembered here and put back after plotting, so the user is
            // left on the slide that was current before.
            string currentSheetName = officeNativeDoc.CurrentSheetName;

            int iNumToPlot = officeNativeDoc.SheetCount;
            double progressPlot = 100 / (iNumToPlot + 1);

            int iErr = 0;
            string[] sheetNames = GetPlotLayoutList(officeNativeDoc);
            string progressTextLabel = null;

            int whatToPlot = m_oGlobalConversionSettings.GetInt("WhatToPlot");
            // Picks the progress caption for the same three WhatToPlot values that
            // GetPlotLayoutList handles. Other values show no caption.
            switch (whatToPlot)
            {
                case 0://Plot Current Sheet
                    progressTextLabel = CoreLoc.Translated.ProgressPlottingCurrentSlide;
                    break;

                case 1: //Plot All Sheets
                    progressTextLabel = CoreLoc.Translated.ProgressPlottingAllSlides;
                    break;

                case 2: //Plot Sheet Range
                    progressTextLabel = CoreLoc.Translated.ProgressPlottingSlideRange;
                    break;
            }

            if (m_oIProgressCallback != null && progressTextLabel != null)
            {
                m_oIProgressCallback.SetText(progressTextLabel);
            }

            if (m_oIProgressCallback != null) { m_oIProgressCallback.Increment(10); }
            // Plots the chosen slides into m_oPubDoc, using the run's job options, XML writer and
            // output path, and reports progress through the callback.
            officeNativeDoc.PlotLayoutToPubDoc(m_oPubDoc, sheetNames, m_oJobOpts, false, false, m_oXmlWriter, m_sOutputFile, m_oIProgressCallback);

            officeNativeDoc.CurrentSheetName = currentSheetName;
            m_iRetVal = iErr;
            // Cleared here, so a later call without a new callback reports no progress.
            m_oIProgressCallback = null;
        }

        internal int PlotSheets(IProgressCallback callback)
        {
            m_oIProgressCallback = callback;
            Form form = (Form)m_oIProgressCallback;
            // Same pattern as GenerateTempPdf(callback): the callback must be a Form, and the
            // result is read after the blocking Invoke returns.
            MethodInvoker invoker = new MethodInvoker(PlotSheets);
            form.Invoke(invoker);
            return m_iRetVal;
        }

        private int GeneratePostscript(IntPtr pHwnd)
        {
            // Shows the progress form with DoProcessPlotSheets as its work. The form's Result, as
            // set by that worker, is returned.
            FormProgress oProgress = FormProgress.ProgressShow(new WinWrapper(pHwnd), new WaitCallback(DoProcessPlotSheets), CoreLoc.Translated.ProgressPlotProgress, CoreLoc.Translated.MsgComplete);
            int iRetVal = oProgress.Result;
            return iRetVal;
        }

        private int GenerateTemporaryPdf(IntPtr pHwnd)
        {
            FormProgress oProgress = FormProgress.ProgressShow(new WinWrapper(pHwnd), new WaitCallback(DoProcessGenerateTemporaryPdf), CoreLoc.Translated.ProgressPlotProgress, CoreLoc.Translated.MsgComplete);
            int iRetVal = oProgress.Result;
            return iRetVal;
        }

        private int GenerateTemporaryDocuments(IntPtr pHwnd)
        {
            if (!UseDistillery)
            {
                return GeneratePostscript(pHwnd);
            }
            else
            {
                return GenerateTemporaryPdf(pHwnd);
            }
        }

        protected override ANativeDoc CreateNativeDoc()
        {
            return new PPTNativeDoc(this);
        }

        /// <summary>
        ///	Returns the current default unit for the driver.  This is used for default
        ///	unit detection only.
        /// </summary>
        public override string DefaultUnit()
        {
            return @"";
        }

        /// <summary>
        ///	Tells the main executable whether or not to require the presence of
        ///	GetPoint on the interface.  GetPoint is real only as a method to
        ///	transform from the plugin coordinates to global coordinates.
        /// </summary>
        public override bool VisibleGetPoint
        {
            get { return false; }
        }

        /// <summary>
        /// Looks up the wrapper for ActivePresentation and creates one if needed. If that lookup
        /// throws, the error is logged and the last entry in m_oNativeDocs is used. Because new
        /// wrappers are inserted at index 0, that entry is the oldest one. With no wrappers at all,
        /// the result is null.
        /// </summary>
        public override ANativeDoc GetActiveDoc()
        {
            try
            {
                PPTNativeDoc oDoc = FindPresentation(m_oPowerPointApp.ActivePresentation);

                if (oDoc != null)
                    return oDoc;
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(@"", @"", e);
            }

            if (m_oNativeDocs.Count > 0)
                return m_oNativeDocs[m_oNativeDocs.Count - 1];
            else
                return null;
        }

        /// <summary>
        ///	Gets the help file for the plugin
        /// </summary>
        public override string GetHelpFile()
        {
            string helpfile = @"";
            string sKey = APP_REG_KEY;

            RegistryKey rk = Registry.LocalMachine.OpenSubKey(sKey);

            if (rk != null)
            {
                // Null when the key exists but has no HelpFile value. An empty string when the key
                // itself is missing.
                helpfile = (string)rk.GetValue(@"HelpFile");
                rk.Close();
            }

            return helpfile;
        }

        /// <summary>
        ///	Returns the name of the product this object is a plugin for
        /// </summary>
        public override string GetProductName()
        {
            return @"PowerPoint";
        }

        /// <summary>
        /// Maps PowerPoint's Version string to a product year. Unknown versions, and any exception,
        /// give 0.
        /// </summary>
        public override int GetProductYear()
        {
            int iYear = 0;

            try
            {
                // Late-bound property read through reflection on the COM object.
                string version = (string)m_oPowerPointApp.GetType().InvokeMember(
                    "Version", BindingFlags.GetProperty, null, m_oPowerPointApp, null);

                switch (version)
                {
                    case @"12.0":   //PowerPoint 2007
                        iYear = 2007;
                        break;
                    case @"14.0":   //PowerPoint 2010
                        iYear = 2010;
                        break;
                    case @"15.0":   //PowerPoint 2013
                        iYear = 2013;
                        break;
                    case @"16.0":   //PowerPoint 2016
                        string build = Convert.ToString(m_oPowerPointApp.GetType().InvokeMember(
                        "Build", BindingFlags.GetProperty, null, m_oPowerPointApp, null), CultureInfo.InvariantCulture);
                        double buildNumber;
                        // A Build string that fails to parse leaves buildNumber at 0, which gives
                        // 2016.
                        double.TryParse(build, NumberStyles.Float, CultureInfo.InvariantCulture, out buildNumber);
                        // 16.0 build numbers start with '1'. Other Versions of PowerPoint might also use 16.0 as a version #.
                        if (buildNumber >= 11901)
                        {
                            iYear = 2019;
                        }
                        else
                        {
                            iYear = 2016;
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(e);
            }

            return iYear;
        }

        private string GetOfficeVersion()
        {
            try
            {
                var version = (string)m_oPowerPointApp.GetType().InvokeMember(
                    "Version", BindingFlags.GetProperty, null, m_oPowerPointApp, null);

                var buildNumber = (string)m_oPowerPointApp.GetType().InvokeMember(
                "Build", BindingFlags.GetProperty, null, m_oPowerPointApp, null);
                // For example, Version "16.0" and Build "11901" give "PowerPoint 16.0.11901". Any
                // failure gives an empty string, which is then sent to analytics as is.
                return $"{GetProductName()} {version}.{buildNumber}";
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(e);
                return string.Empty;
            }
        }

        /// <summary>
        ///	Tells the plugin to create a COM interface to the application
        /// </summary>
        public override bool Initialize(object pNativeApp)
        {
            // The result is logged in the finally block, but the method returns true even when an
            // exception was caught.
            bool bRetVal = true;

            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "Initialize()");

                if (pNativeApp != null)
                {
                    m_oNativeApp = pNativeApp;
                    m_oPowerPointApp = (PowerPointApp)pNativeApp;
                }
                else
                {
                    // When no instance is passed in, a new Application is created. m_bShutdown
                    // stays true only if no powerpnt process was running beforehand, so QuitApp
                    // closes only an instance this call started.
                    Process[] processes = Process.GetProcessesByName(@"powerpnt");
                    m_bShutdown = processes.Length == 0;

                    m_oPowerPointApp = new ApplicationClass();
                    m_oNativeApp = m_oPowerPointApp;
                }


                // Output the version of PowerPoint that we have found
                string product_version = (string)m_oPowerPointApp.GetType().InvokeMember("Version", BindingFlags.GetProperty, null, m_oPowerPointApp, null);
                PushbuttonPub.log.Log(@"PowerPoint Version", product_version);

                // Startup the connection point for PowerPoint events
                IConnectionPointContainer connection_point_container = (IConnectionPointContainer)m_oPowerPointApp;
                Guid connection_point_guid = typeof(EApplication).GUID;
                // After Advise, PowerPoint calls this object's public event methods, such as
                // PresentationOpen and PresentationNew.
                connection_point_container.FindConnectionPoint(ref connection_point_guid, out m_oConnectionPoint);

                m_oConnectionPoint.Advise(this, out m_iCookie);

                m_oGlobalConversionSettings = new PPTConversionSettings();

                try
                {
                    // OR-ing keeps any protocols that are already enabled and adds TLS 1.1 and
                    // 1.2. A failure is logged and initialization goes on.
                    ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                }
                catch(Exception ex)
                {
                    PushbuttonPub.log.Err("Initialize","Unable to set TLS 1.2",ex);
                }

                // The analytics session is tagged with the Office version string from
                // GetOfficeVersion.
                _analytics.Start(new[] { new KeyValuePair<string, string>(@"pluginVer", GetOfficeVersion()) });
                openedAnalytics = true;

                // Look for the process of the app we're attached to.  Otherwise we could
                // have problems releasing it when done.
                try
                {
                    // Fills m_iProcessID with the process that owns PowerPoint's main window.
                    // Failure is ignored.
                    User32.GetWindowThreadProcessId((IntPtr)m_oPowerPointApp.HWND, ref m_iProcessID);
                }
                catch { }

                // Get the existing presentations
                foreach (Presentation oPres in m_oPowerPointApp.Presentations)
                {
                    // Only presentations other than the active one are wrapped here. The active
                    // one gets its wrapper the first time GetActiveDoc runs FindPresentation.
                    if (oPres != m_oPowerPointApp.ActivePresentation)
                    {
                        ANativeDoc doc = CreateNativeDoc();
                        doc.Initialize(oPres);
                        this.m_oNativeDocs.Insert(0, doc);
                    }
                }
            }
            catch (Exception e)
            {
                _analytics?.HandledException(e, @"Error Initializing PowerPoint plugin");
                PushbuttonPub.log.Err(null, null, e);
            }
            finally
            {
                PushbuttonPub.log.End(bRetVal.ToString());
            }

            return true;
        }

        /// <summary>
        ///	Tells the pluign to retain a cookie/token but don't pop open another
        ///	copy of the application
        /// </summary>
        public override bool InitializeNoApp()
        {
            return false;
        }

        public override string PageDescriptor
        {
            get { return @"Slide"; }
        }

        /// <summary>
        /// Does nothing unless m_bShutdown is true. The window handle is read before Quit, because
        /// the process id is taken from it afterwards.
        /// </summary>
        public override void QuitApp()
        {
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + @"QuitApp()");

                if (m_oPowerPointApp != null && m_bShutdown)
                {
                    int iProcessId = 0;
                    int h_wnd = 0;

                    try
                    {
                        h_wnd = m_oPowerPointApp.HWND;
                    }
                    catch { }

                    if (openedAnalytics)
                    {
                        // Stop is called only for a session that Initialize started.
                        _analytics.Stop();
                    }

                    if (h_wnd != 0)
                    {
                        User32.GetWindowThreadProcessId((IntPtr)h_wnd, ref iProcessId);
                    }

                    PushbuttonPub.log.Log(null, @"Attempting to close PowerPoint");

                    // After Quit, collecting garbage, running finalizers and releasing the COM
                    // reference drop the managed references that could keep PowerPoint alive.
                    m_oPowerPointApp.Quit();
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    ReleaseObject(m_oPowerPointApp);
                    System.Windows.Forms.Application.DoEvents();

                    // Gives PowerPoint a second to exit before the process check below.
                    Thread.Sleep(1000);

                    // If the app is still running, kill it
                    System.Diagnostics.Process proc = null;

                    try
                    {
                        // Uses the id taken from the window handle. Without one, it falls back to
                        // the first process named powerpnt, if any.
                        if (iProcessId != 0)
                        {
                            proc = Process.GetProcessById(iProcessId);
                        }
                        else
                        {
                            Process[] processes = Process.GetProcessesByName(@"powerpnt");
                            if (processes.Length > 0)
                            {
                                proc = processes[0];
                            }
                        }

                        // No process left means PowerPoint has already exited. The return still
                        // runs the outer finally block, which ends the log scope.
                        if (proc == null)
                            return;

                        // First asks the window to close and waits a second. Only a process that
                        // is still running is then killed.
                        proc.CloseMainWindow();
                        System.Windows.Forms.Application.DoEvents();
                        Thread.Sleep(1000);

                        if (!proc.HasExited)
                        {
                            proc.Kill();
                        }
                    }
                    catch (Exception) { }
                }
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(@"", @"", e);
            }
            finally
            {
                PushbuttonPub.log.End();
            }
        }

        /// <summary>
        /// Releases one reference on a COM object and ignores any exception from the release.
        /// </summary>
        internal void ReleaseObject(object o)
        {
            try
            {
                Marshal.ReleaseComObject(o);
            }
            catch (Exception)
            { }
            finally
            {
                o = null;
            }
        }

        /// <summary>
        ///	Release both the native and returns out of the plugin any resources which
        ///	are freeable at this point in time.  Typically called after GetProperty().
        /// </summary>
        public override void ReleaseApp()
        {
            base.ReleaseApp();
        }

        /// <summary>
        /// Lists the names of presentations whose Saved state is not msoTrue, skipping empty names.
        /// The result is null when PowerPoint is not attached or any COM call throws.
        /// </summary>
        public override List<string> GetUnsavedFileList()
        {
            try
            {
                if (m_oPowerPointApp != null)
                {
                    List<string> files = new List<string>();

                    foreach (_Presentation pres in m_oPowerPointApp.Presentations)
                    {
                        if (pres.Saved != Microsoft.Office.Core.MsoTriState.msoTrue)
                        {
                            string sFile = pres.Name;
                            if (sFile != null && sFile != @"")
                            {
                                files.Add(sFile);
                            }
                        }
                    }

                    return files;
                }
                else
                    return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Presentation, template and show extensions in their classic, macro-free and
        /// macro-enabled forms. A new list is built on each read.
        /// </summary>
        public override List<string> SupportedFileExtensions
        {
            get
            {
                List<string> extensions = new List<string>();

                extensions.Add(@".ppt");
                extensions.Add(@".pptx");
                extensions.Add(@".pptm");

                extensions.Add(@".pot");
                extensions.Add(@".potx");
                extensions.Add(@".potm");

                extensions.Add(@".pps");
                extensions.Add(@".ppsx");
                extensions.Add(@".ppsm");

                return extensions;
            }
        }

        public override List<string> SupportedFileTypes
        {
            get
            {
                List<string> types = new List<string>();

                // The order is presentations, templates, shows, then all files.
                types.Add(CoreLoc.Translated.StrPowerPointPresentationFilter);
                types.Add(CoreLoc.Translated.StrPowerPointTemplateFilter);
                types.Add(CoreLoc.Translated.StrPowerPointShowFilter);
                types.Add(CoreLoc.Translated.StrAllFilesFilter);

                return types;
            }
        }

        /// <summary>
        /// Non-batch settings only.
        /// </summary>
        public override bool ResetBatchEnabled()
        {
            // The host reads m_bIsBatchEnabled. This method and SetBatchEnabled only switch it and
            // always report success.
            m_bIsBatchEnabled = false;

            return true;
        }

        /// <summary>
        /// Non-batch settings only.
        /// </summary>
        public override bool SetBatchEnabled()
        {
            m_bIsBatchEnabled = true;

            return true;
        }

        /// <summary>
        /// Function returns plugin version number
        /// </summary>
        /// <returns>Plugin version number</returns>
        public override string Version()
        {
            // Falls back to "No Version" if reading the assembly version throws.
            string strFileVersion = @"No Version";

            try
            {
                Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();
                strFileVersion = thisExe.GetName().Version.ToString();
            }
            catch (Exception)
            {
            }

            return strFileVersion;
        }

        public override void OnTextFormat(Object sender)
        {
            // PushbuttonTextBox is tested first, so it gets both the normalized text and the
            // numeric Data. A plain TextBox is only checked.
            if (sender is PushbuttonTextBox)
            {
                PushbuttonTextBox text = (PushbuttonTextBox)sender;

                try
                {
                    // Parsing and printing with the current culture normalizes the text. For
                    // example, "1.50" becomes "1.5" in a culture that uses a period decimal
                    // separator. Text that does not parse resets to "0" and 0.
                    double temp = double.Parse(text.Text);
                    text.Text = temp.ToString();
                    text.Data = temp;
                }
                catch (Exception)
                {
                    text.Text = @"0";
                    text.Data = (double)0;
                }
            }
            else if (sender is TextBox)
            {
                TextBox text = (TextBox)sender;

                try
                {
                    // Parsed only for validation. Valid text is left exactly as typed.
                    double temp = double.Parse(text.Text);
                }
                catch (Exception)
                {
                    text.Text = @"0";
                }
            }
        }

        /// <summary>
        /// Event sink methods called by PowerPoint. Before-save and close events are accepted and
        /// do nothing.
        /// </summary>
        public void PresentationBeforeSave(Presentation pPres, ref bool pCancel)
        {
        }

        public void PresentationClose(Presentation pPres)
        {
        }

        public void PresentationOpen(Presentation pPres)
        {
            // Opening and creating a presentation both go through OpenHandler, so either way the
            // presentation gets a wrapper and the open notice is raised.
            OpenHandler(pPres);
        }

        public void PresentationNew(Presentation pPres)
        {
            OpenHandler(pPres);
        }

        /// <summary>
        /// Makes sure the presentation has a wrapper, then raises OnDocOpenStub with its FullName.
        /// Exceptions are logged, not passed back into PowerPoint's event call.
        /// </summary>
        private void OpenHandler(Presentation pPres)
        {
            try
            {
                // Checked first, so a suppressed event adds no wrapper and raises no notice.
                if (m_bIgnoreOpenEvent) return;

                ANativeDoc doc = FindPresentation(pPres);

                // stop creating duplicates
                if (doc == null)
                {
                    doc = CreateNativeDoc();
                    doc.Initialize(pPres);
                    this.m_oNativeDocs.Insert(0, doc);
                }

                // For a new, unsaved presentation this passes whatever FullName PowerPoint
                // reports.
                this.OnDocOpenStub(pPres.FullName);
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(CLASS_NAME + @"OpenHandler", null, e);
            }
        }

        /// <summary>
        /// Window activation events are accepted and do nothing.
        /// </summary>
        public void WindowActivate(Presentation pPres, DocumentWindow pWn)
        {
        }

        public void WindowDeactivate(Presentation pPres, DocumentWindow pWn)
        {
        }

        /// <summary>
        /// Matches wrappers by comparing COM references with ==. With no match, a new wrapper is
        /// created, inserted at the front of m_oNativeDocs and returned.
        /// </summary>
        private PPTNativeDoc FindPresentation(Presentation pPres)
        {
            foreach (PPTNativeDoc doc in this.m_oNativeDocs)
            {
                if (doc.Presentation == pPres)
                {
                    return doc;
                }
            }
            ANativeDoc pnew = CreateNativeDoc();
            pnew.Initialize(pPres);
            this.m_oNativeDocs.Insert(0, pnew);
            return (PPTNativeDoc)pnew;
        }

        #region Mapping

        public override Dictionary<string, string> KeywordMapping
        {
            get { return m_oKeywordMapping; }
        }
        #endregion Mapping

        public override IntPtr Hwnd
        {
            get
            {
                // Each read looks up PowerPoint's main window again by title and stores it in the
                // base property before returning it. The value therefore follows the current
                // window rather than a cached handle.
                Hwnd = HwndHandler.GetHwndByWindowTitle(m_oPowerPointApp, POWER_POINT_WINDOW_TITLE);
                return base.Hwnd;
            }
            set
            {
                base.Hwnd = value;
            }
        }
    }
}
