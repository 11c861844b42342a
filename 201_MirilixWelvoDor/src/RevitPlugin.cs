/*
 * Implements the Revit host side of a print-to-PDF plugin. Initialize stores the UIApplication,
 * starts analytics and subscribes to the document close and save events, and QuitApp removes those
 * subscriptions again. ConvertToPDF is the main path: it picks the views or sheets to plot from
 * the "WhatToPlot" setting, either through GetSheetsToPlot or through a selection dialog, and
 * builds the output path with GeneratePDFFileName. It then runs PlotSheets on a progress form,
 * which hands the named sheets to the active RevitNativeDoc to fill a PubDoc that is saved at the
 * end. ConvertToPDF sets m_oPubDoc, m_oJobOpts, m_oXmlWriter, m_sOutputFile and m_ActiveView
 * before the progress callback reads them, so that order must hold. The save handlers move or copy
 * a side file ending in ".bvl" so that it follows the project to a new or changed path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime;
using System.Security.Principal;
using System.Windows;
using System.Windows.Forms;
using System.Text;
using System.IO;
using System.Xml;
using System.Threading;

using Microsoft.Win32;

using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;

using Mirilix;
using Mirilix.Core.Analytics;
using SelviDex;
using Mirilix.Plugin.Localization;
using Mirilix.Windows.Utilities.UI;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Brewery;
using Mirilix.Core.Utilities.Dependencies;
using AnalyticsCategory = Mirilix.Core.Utilities.Dependencies.AnalyticsCategory;
using MessageBox = System.Windows.Forms.MessageBox;
using PbSaveAsResultEnu = SelviDex.PbSaveAsResultEnu;
using Units = SelviDex.Units;

namespace Mirilix.WelvoDor {
    public class RevitPlugin : APlugin {
        /// <summary>
        /// Prefix for the method names written by log Begin calls.
        /// </summary>
        private const string CLASS_NAME = "WelvoDor.RevitPlugin.";
        /// <summary>
        /// Registry path under HKEY_LOCAL_MACHINE that GetHelpFile reads; it is built from the
        /// brand's product year during type initialization, so UtilitiesFactory.Worker must already
        /// be usable when the class is first touched.
        /// </summary>
        public static readonly string APP_REG_KEY = @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\Revit";
        #region Instance Variables
        /// <summary>
        /// Set only by Initialize when it receives a non-null application; most members dereference
        /// it without a check, so they need Initialize to have run with an application first.
        /// </summary>
        private UIApplication m_oRevitApp;
        public UIApplication RevitApp {
          get { return m_oRevitApp; }
        }
        /// <summary>
        /// PubDoc of the current conversion; PlotSheets adds pages to it, and the finally block of
        /// ConvertToPDF clears its post-process data.
        /// </summary>
        private PubDoc m_oPubDoc;
        /// <summary>
        /// Writer passed into ConvertToPDF and forwarded to PlotLayoutToPubDocStub; it is null when
        /// the conversion starts from the overload that takes only a window handle.
        /// </summary>
        private XmlTextWriter m_oXmlWriter;
        /// <summary>
        /// Per-conversion copy of the global job options; PlotSheets passes a further copy on each
        /// run, so every retry of failed sheets starts from the same options.
        /// </summary>
        private JobOpts m_oJobOpts;
        /// <summary>
        /// Final output path chosen by ConvertToPDF; PlotSheets and the one-PDF-per-page and
        /// failed-sheets dialogs read it.
        /// </summary>
        private string m_sOutputFile = null;
        /// <summary>
        /// Active view captured at the start of ConvertToPDF; GetSheetsToPlot falls back to it when
        /// ActiveGraphicalView is null.
        /// </summary>
        private Autodesk.Revit.DB.View m_ActiveView;
        /// <summary>
        /// Names collected through AddNotFoundView while plotting; ConvertToPDF resets the list
        /// before plotting and lists its entries in a warning after a successful save.
        /// </summary>
        private List<string> m_ViewsNotFound;

        /// <summary>
        /// Driver DPI saved by SetPrintQuality(true) and put back by SetPrintQuality(false); the
        /// 600 is used only if a restore runs without an earlier set.
        /// </summary>
        private int m_origDPI = 600;
        #endregion

        #region Constructor
        public RevitPlugin() {
          // The log opens at construction, so logging works before Initialize has run.
          UtilitiesFactory.Worker.OpenLog(PushbuttonPub.log, "WelvoDorPlugin.log", "Revit v" + PushbuttonPub.Version + " dll:" + Version(), false);
          m_oPubDoc = null;
          m_oXmlWriter = null;
          m_oJobOpts = null;
          m_sOutputFile = null;
          m_ActiveView = null;
        }
        #endregion

        #region Overridden Methods

        #region Initialization

        /// <summary>
        /// Does no setup without a host application; it only logs and returns true.
        /// </summary>
        public override bool InitializeNoApp() {
          bool bReturn = true;
          try {
            PushbuttonPub.log.Begin(CLASS_NAME + "InitializeNoApp()");
          }
          finally {
            PushbuttonPub.log.End(bReturn.ToString());
          }
          return true;
        }

        /// <summary>
        /// Returns null, so no plot layout list is offered for this host.
        /// </summary>
        public override string[] GetPlotLayoutList(ANativeDoc pNativeDoc) {
          return null;
        }

              
                /// <summary>
                /// Creates the list on first use, so it works even before ConvertToPDF has created
                /// one; duplicate names are kept.
                /// </summary>
                public void AddNotFoundView(String viewName)
                {

                    if (m_ViewsNotFound == null)
                    {
                        m_ViewsNotFound = new List<string>();

                    }
                    m_ViewsNotFound.Add(viewName);
                }

        /// <summary>
        /// Resolved on each access and null when Worker is null; Initialize and QuitApp call it
        /// without a null check, while the conversion code uses the null-conditional form.
        /// </summary>
        private IAnalytics _analytics {
            get {
                return UtilitiesFactory.Worker?.GetAnalytics();
            }
        }
        

                private void DocumentClosed(object obj, DocumentClosedEventArgs ev) 
                {
                }

              
                /// <summary>
                /// Drops the cached native document for the closing project so a later document
                /// with the same path, or title when unsaved, gets a new one.
                /// </summary>
                private void DocumentClosing(object obj, DocumentClosingEventArgs ev) 
                {
                        // The key is built by RevitNativeDoc.GetTheDocName for the closing
                        // document and looked up the same way GetActiveDoc looks documents up.
                        ANativeDoc pNativeDoc = GetDocByName(RevitNativeDoc.GetTheDocName(ev.Document), false);
                        if (pNativeDoc != null) 
                        {
                            m_oNativeDocs.Remove(pNativeDoc);
                        }
                }

                /// <summary>
                /// Runs after a plain save. When no .bvl exists yet beside the saved project, it
                /// moves a temporary .bvl into place at the path given by BvlFileHelper. If the
                /// project already has a .bvl, or no temporary file exists, nothing changes.
                /// </summary>
                private void DocumentSaved(object obj, DocumentSavedEventArgs ev) 
                {
                        var bvlFileName = BvlFileHelper.GetBvlFilePath(ev.Document);
                        if (File.Exists(bvlFileName))
                        {
                            return;
                        }

                        // The temporary name comes from the active RevitNativeDoc, built from the
                        // saved document's title, with ".bvl" appended on the next line.
                        var tempBvlFileName = ((RevitNativeDoc)GetActiveDoc()).GetTempXmlFileName(ev.Document.Title);
                        tempBvlFileName += ".bvl";

                        if (!File.Exists(tempBvlFileName))
                        {
                            return;
                        }

                        if (File.Exists(bvlFileName))
                        {
                            File.Delete(bvlFileName);
                        }
                        // After the move the temporary file is gone, so a later save finds it
                        // missing and returns early.
                        File.Move(tempBvlFileName, bvlFileName);
                }

                /// <summary>
                /// Copies, rather than moves, the .bvl that sits next to the old path, so the
                /// original project keeps its own; for example, saving C:\a.rvt as C:\b.rvt copies
                /// C:\a.rvt.bvl to C:\b.rvt.bvl.
                /// </summary>
                private void DocumentSavedAs(object obj, DocumentSavedAsEventArgs ev) {


                        
                            // An unchanged path or an empty original path means there is nothing
                            // to copy. An existing target .bvl is overwritten.
                            if (ev.OriginalPath == ev.Document.PathName)
                            {
                                return;// user did save as to the same place
                            }
                            if (ev.OriginalPath == string.Empty)
                            {
                                return; // user selected save as but cancelled the dialog
                            }
                            // The side file name is the full project path plus ".bvl", for example
                            // "C:\p\model.rvt.bvl".
                            var tempbvlFile = ev.OriginalPath + ".bvl";
                            var bvlFileName = ev.Document.PathName + ".bvl";
                            if (File.Exists(tempbvlFile))
                            {
                                File.Copy(tempbvlFile, bvlFileName, true);
                            }
                

                }

                #region Event Handling Code.
                /// <summary>
                /// Runs before a save-as and acts only for a project with no path yet. Its
                /// temporary .bvl is moved to the target path reported by the event plus ".bvl". A
                /// project that already has a path is handled after the save by DocumentSavedAs.
                /// </summary>
                private void DocumentSavingAs(object obj, DocumentSavingAsEventArgs ev) 
                {

                        if (ev.Document.PathName == string.Empty)
                        {
                            var tempbvlFile = ((RevitNativeDoc)GetActiveDoc()).GetTempXmlFileName(ev.Document.Title);
                            tempbvlFile += ".bvl";
                            if (!File.Exists(tempbvlFile))
                            {
                                return;
                            }

                            var bvlFileName = ev.PathName + ".bvl";

                            // The target is deleted first because File.Move throws when the
                            // destination file already exists.
                            if (File.Exists(bvlFileName))
                            {
                                File.Delete(bvlFileName);
                            }
                            if (File.Exists(tempbvlFile))
                            {
                                File.Move(tempbvlFile, bvlFileName);
                            }
                        }
                        
                }

                #endregion

                /// <summary>
                /// With a null application it only logs and still returns true; bReturn is never
                /// set to false in this method.
                /// </summary>
                public override bool Initialize(object pNativeApp) {
          bool bReturn = true;
          try {
            PushbuttonPub.log.Begin(CLASS_NAME + "Initialize()");
            if (pNativeApp != null) {
              m_oNativeApp = pNativeApp;
              m_oRevitApp = (UIApplication)pNativeApp;
              // These settings are later read by ConvertToPDF, SetPrintQuality, GetSheetsToPlot
              // and GeneratePDFFileName.
              m_oGlobalConversionSettings = new RevitConversionSettings();

              try {
                  // The OR keeps the protocols already enabled for the process and adds TLS 1.1
                  // and 1.2; a failure is only logged and does not stop initialization.
                  System.Net.ServicePointManager.SecurityProtocol |= System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
              }
              catch (Exception err) {
                  PushbuttonPub.log.Err("Initialize", "Unable to set TLS 1.2", err);
              }

              // The "pluginVer" tag combines product name and year, for example "Revit" + 2023
              // gives "Revit2023"; openedAnalytics lets QuitApp stop only analytics that were
              // started.
              _analytics.Start(new[] { new KeyValuePair<string, string>("pluginVer", GetProductName() + GetProductYear()) });
              openedAnalytics = true;

              // QuitApp removes these with new delegates for the same instance methods, which .NET
              // matches by target and method.
              m_oRevitApp.Application.DocumentClosed += new EventHandler<DocumentClosedEventArgs>(this.DocumentClosed);
              m_oRevitApp.Application.DocumentClosing += new EventHandler<DocumentClosingEventArgs>(this.DocumentClosing);
              m_oRevitApp.Application.DocumentSaved += new EventHandler<DocumentSavedEventArgs>(this.DocumentSaved);
              m_oRevitApp.Application.DocumentSavingAs += new EventHandler<DocumentSavingAsEventArgs>(this.DocumentSavingAs);
              m_oRevitApp.Application.DocumentSavedAs += new EventHandler<DocumentSavedAsEventArgs>(this.DocumentSavedAs);

              
              // The host's version string is parsed as an integer; any parse failure leaves 2017
              // in its place.
              string sRevitVersionNumber = m_oRevitApp.Application.VersionNumber;
              try {
                AConversionSettings.RevitVersionNumber = int.Parse(sRevitVersionNumber);
              }
              catch {
                AConversionSettings.RevitVersionNumber = 2017;
              }
            }
          }
          finally {
            PushbuttonPub.log.End(bReturn.ToString());
          }
          return bReturn;
        }

        protected void _OnDocumentOpening(Autodesk.Revit.DB.Document doc) {
        }
        protected void _OnDocumentOpened(Autodesk.Revit.DB.Document doc) {
        }
        public override bool VisibleGetPoint { get { return false; } }
        #endregion

        #region Print
        /// <summary>
        /// Uses the PromptForFileName setting and passes no writer, name or output path, so
        /// GeneratePDFFileName picks the folder from the settings.
        /// </summary>
        public override bool ConvertToPDF(IntPtr pHwnd) {
            bool bPromtFileName = m_oGlobalConversionSettings.GetBool("PromptForFileName");
          return ConvertToPDF(pHwnd, null, null, null, bPromtFileName);
        }
        /// <summary>
        /// Returns true only when the PubDoc save succeeds or the one-PDF-per-page dialog is
        /// confirmed. Every early exit, cancel or caught exception returns false, and the finally
        /// block restores the driver DPI on every path.
        /// </summary>
        public override bool ConvertToPDF(IntPtr pHwnd, XmlTextWriter pXw, string pOutputPath, string pOutputFilename, bool pPromtFileName) {
          bool bReturn = false;
          try {
            _analytics?.EventTrack(AnalyticsCategory.Conversion, "ConvertToPDF");
            // Driver DPI is raised before any plotting and restored in the finally block, even
            // after an early return.
            SetPrintQuality(true);
            PushbuttonPub.log.Log(string.Empty, string.Empty);
            PushbuttonPub.log.Begin(CLASS_NAME + "ConvertToPDF");
            // The whole conversion runs only when ShowRegister returns true; otherwise the method
            // returns false with nothing done.
            if (PushbuttonPub.ShowRegister(pHwnd, PluginType, false, CoreLoc.Translated.SubProductRevitPlugin + "-" + m_oRevitApp.Application.VersionName)) {
              PushbuttonPub.log.Log(null, "------------------------------");
              PushbuttonPub.log.Log(null, "-- Begin PDF Creation       --");
              PushbuttonPub.log.Log(null, "------------------------------");

              Hwnd = pHwnd;
              RevitNativeDoc oRevitDoc = (RevitNativeDoc)GetActiveDoc();
              Autodesk.Revit.DB.Document doc = oRevitDoc.RevitDoc;
              string sCurrFilePath = oRevitDoc.FullName;
              if (sCurrFilePath == string.Empty) {
                PushbuttonPub.log.Err(null, "Invalid file name!", null);
                return false;
              }

              string[] sheetsToPlotArray = null;

              // A value of 3 takes the custom view list, either saved on the document or chosen in
              // a dialog; every other value goes through GetSheetsToPlot.
              int theValue = m_oGlobalConversionSettings.GetInt("WhatToPlot");
              if (theValue == 3) {
                // A saved custom list is reused without showing the dialog.
                if (oRevitDoc.ViewNamesToPlotCustom != null && oRevitDoc.ViewNamesToPlotCustom.Length > 0) {
                  oRevitDoc.ViewsToPlot = oRevitDoc.ViewsToPlotCustom;
                  oRevitDoc.ViewNamesToPlot = oRevitDoc.ViewNamesToPlotCustom;
                }
                else {
                  #region Selected Views - Ask user to select views from pensil
                  SelectViewsDialog viewsDialog = new SelectViewsDialog(oRevitDoc.SelectedViewTypes, oRevitDoc);
                  viewsDialog.RevitNativeDoc = oRevitDoc;
                  viewsDialog.SelectedViewNames = oRevitDoc.ViewNamesToPlotCustom;
                  viewsDialog.GenerateTree();
                  if (viewsDialog.ShowDialog() == DialogResult.Cancel) {
                    PushbuttonPub.log.Err(null, "Operation canceled by user!", null);
                    return false;
                  }
                  
                  oRevitDoc.SelectedViewTypes = viewsDialog.SelectedViewTypes;
                  ArrayList viewNames = null;
                  // GetSelectedViews fills viewNames by reference and returns the matching views;
                  // both are stored so views and names stay in step.
                  var views = viewsDialog.GetSelectedViews(ref viewNames);

                  oRevitDoc.ViewsToPlot = views;
                  oRevitDoc.ViewNamesToPlot = (string[])viewNames.ToArray(typeof(string));
                  #endregion
                }
                
                // Either way into the custom branch must end with at least one view; otherwise the
                // user is told and the conversion stops.
                if (oRevitDoc.ViewsToPlot == null || oRevitDoc.ViewsToPlot.Count == 0) {
                  String error5 = CoreLoc.Translated.MSG_ERR_NO_VIEWS_SHEETS_SELECTED;
                  PushbuttonPub.log.Err(null, error5, null);

                  PushbuttonPub.MsgBox(Hwnd, error5);
                  return false;
                }
              }
              else {
                // Called before GetSheetsToPlot, which for values other than 0 and 4 returns any
                // ViewNamesToPlot already stored on the document instead of collecting them again.
                oRevitDoc.ResetViewsToPlot();
                sheetsToPlotArray = GetSheetsToPlot();
                if (sheetsToPlotArray == null || sheetsToPlotArray.Length == 0) {
                  String error7 = CoreLoc.Translated.MSG_ERR_NO_SHEETS_AVAILABLE;
                  PushbuttonPub.log.Err(null, error7, null);
                  PushbuttonPub.MsgBox(Hwnd, error7);
                  return false;
                }
              }

              // A fresh list per conversion keeps views from an earlier run out of the final
              // warning.
              m_ViewsNotFound = new List<string>();

              // These fields must be set before the progress form starts, because PlotSheets reads
              // them from the worker callback.
              PubDoc pubDoc = new PubDoc(null);
              m_oPubDoc = pubDoc;
              JobOpts oJobOpts = m_oGlobalConversionSettings.GetJobOptsCopy();
              m_oJobOpts = oJobOpts;
              m_oXmlWriter = pXw;
              m_ActiveView = doc.ActiveView;

              bool bOnePDFPerPage = m_oGlobalConversionSettings.GetBool("OnePDFPerPage");
              var sOutputFile = GeneratePDFFileName(pOutputPath, sCurrFilePath);
              if (sOutputFile == string.Empty) {
                PushbuttonPub.log.Err(null, "Invalid file name!", null);
                return false;
              }
              // The save dialog is shown when prompting is requested or when the generated path
              // has no folder part; with one PDF per page the dialog below handles naming instead.
              if (pPromtFileName || (Path.GetDirectoryName(sOutputFile).Length == 0)) {
                if (bOnePDFPerPage == false) {
                  sOutputFile = pubDoc.ShowSaveAs(pHwnd, sOutputFile, m_oGlobalConversionSettings.AppName, oJobOpts);
                  if (String.IsNullOrEmpty(sOutputFile)) {
                    PushbuttonPub.log.Err(null, "File name is empty or user canceled the operation!", null);
                    return false;
                  }
                }
              }

              m_sOutputFile = sOutputFile;

              // In one-PDF-per-page mode the dialog does the plotting and saving, and the method
              // returns before the PubDoc save below; it returns true unless the dialog is
              // canceled.
              if (bOnePDFPerPage) {
                string[] shtsToPlot = GetSheetsToPlot();
                OnePDFPerPageDialog onePdfPerPageDialog = new OnePDFPerPageDialog(m_sOutputFile, shtsToPlot, this, pHwnd);
                if (onePdfPerPageDialog.ShowDialog() == DialogResult.Cancel) {
                  return false;
                }
                return true;
              }
              else {
                #region Launch a single instance of Revit
                OnSaveAsBeginStub(sOutputFile);
                PushbuttonPub.log.Log(null, "PLUGIN STARTING PDF FILE: " + sOutputFile);

                // ProgressShow runs DoProcessPlotSheets with the progress form as its status
                // argument; Result then holds PlotSheets' result cast to int, or 1 if it threw.
                FormProgress progress = FormProgress.ProgressShow(new Mirilix.Core.Utilities.WinWrapper(pHwnd), DoProcessPlotSheets, Mirilix.Plugin.Localization.CoreLoc.Translated.ProgressPlotProgress);
                // A result of 1 is treated as a cancel here, which also covers an exception caught
                // in DoProcessPlotSheets.
                if (progress.Result == 1) {
                  PushbuttonPub.log.Log("", "User Cancelled");
                  return false;
                }
                // A negative result aborts only when the failed list exists and is empty. A null
                // list makes the ?. comparison false, so conversion continues. When sheets did
                // fail, the retry dialog below takes over.
                if (progress.Result < 0) {
                  if (oRevitDoc.FailedToConvertSheetsList?.Count == 0) {
                    PushbuttonPub.log.Log(null, "Failed communication with Revit");
                    MessageBox.Show(CoreLoc.Translated.StrFailedCommWithRevit, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                  }
                }
                // A null failed list gives null > 0, which is false, so the per-sheet collections
                // are cleared.
                if (oRevitDoc.FailedToConvertSheetsList?.Count > 0) {
                  ConvertFailedSheetsToPDF(pHwnd);
                }
                else {
                  oRevitDoc.ClearSheetPsCollections();
                }
                #endregion
              }
              OnSaveAsNotifyStub(pubDoc);

              // The rooms warning is shown once and the flag is reset, so the next conversion does
              // not repeat it.
              if (oRevitDoc.RoomsExportFailed) {
                MessageBox.Show(CoreLoc.Translated.StrErrorSpaces, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                oRevitDoc.RoomsExportFailed = false;
              }

              PbSaveAsResultEnu result;
              // With no pages, SaveAs is never called and the result becomes NoPsFiles directly.
              if (pubDoc.GetPageCount() > 0) {
                result = pubDoc.SaveAs(pHwnd, sOutputFile, m_oGlobalConversionSettings.AppName);
              }
              else
                result = PbSaveAsResultEnu.NoPsFiles;

              // Specific outcomes are tested first, then any other negative value counts as a
              // general error; zero or positive counts as success.
              if (result == PbSaveAsResultEnu.UserCancel) {
                PushbuttonPub.log.Log(string.Empty, "User Cancelled");
              }
              else if (result == PbSaveAsResultEnu.ViewerNotInstalled) {
                PushbuttonPub.log.Err(null, "ERROR: READER NOT INSTALLED", null);
                string sErr = string.Format(CoreLoc.Translated.MSG_ERR_READER_NOT_INSTALLED, Path.GetExtension(sOutputFile));
                PushbuttonPub.MsgBox(Hwnd, sErr);
              }
              else if (result == PbSaveAsResultEnu.NoPsFiles) {
                PushbuttonPub.log.Err(null, "ERROR: NO PS FILES", null);
                PushbuttonPub.MsgBox(Hwnd, CoreLoc.Translated.MSG_ERR_NO_PS_FILES);
              }
              else if (result < 0) {
                PushbuttonPub.log.Err(null, "ERROR SAVING PDF FILE: " + (int)result + " : " + result + ", " + pubDoc.ConverterErrorDescription, null);
                string sErr = string.Format(CoreLoc.Translated.MSG_ERR_UNKNOWN_ERROR_PbPDFforRevit2019Plugin, string.Format(CoreLoc.Translated.ErrorUnknown, CoreLoc.Translated.SupportEmail));
                // Answering Yes in the error box opens the log.
                if (PushbuttonPub.MsgBox(Hwnd, sErr) == DialogResult.Yes)
                  PushbuttonPub.ShowLog();
              }
              else {
                OnSaveAsEndStub(sOutputFile);
                bReturn = true;
                PushbuttonPub.log.Log(null, "PDF FILE SAVED");

                // Stores the folder used by GeneratePDFFileName's "LastPDFFolder" choices; Update
                // persists the settings.
                m_oGlobalConversionSettings.SetString("LastPDFFolder", Path.GetDirectoryName(sOutputFile));
                m_oGlobalConversionSettings.Update();

                if (m_ViewsNotFound != null && m_ViewsNotFound.Count > 0)
                {
                    var showMessage = string.Empty;

                    // Each name gets its own line; for example "A" and "B" give the heading, a
                    // blank line, then "A\nB\n".
                    foreach (var viewName in m_ViewsNotFound)
                    {
                        showMessage += viewName + "\n";
                    }

                    showMessage = CoreLoc.Translated.MSG_ERR_MISSING_VIEWS + "\n\n" + showMessage;
                    MessageBox.Show(showMessage, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
              }
            }
          }
          catch (Exception err) {
              // Any exception is reported to analytics, logged and shown, then false is returned;
              // the finally block still runs.
              _analytics?.HandledException(err, "Error creating 2D PDF from Revit");
              PushbuttonPub.log.Err(null, null, err);
            string sErr = string.Format(CoreLoc.Translated.MSG_ERR_UNKNOWN_ERROR_PbPDFforRevit2019Plugin, string.Format(CoreLoc.Translated.ErrorUnknown, CoreLoc.Translated.SupportEmail));
            if (PushbuttonPub.MsgBox(Hwnd, sErr) == DialogResult.Yes)
              PushbuttonPub.ShowLog();
            return false;
          }
          finally {
            // Runs on every exit path, including early returns and exceptions.
            SetPrintQuality(false);
            if (m_oPubDoc != null)
              m_oPubDoc.ClearPostProcessData();
            PushbuttonPub.log.Log(null, "------------------------------");
            PushbuttonPub.log.Log(null, "-- End PDF Creation         --");
            PushbuttonPub.log.Log(null, "------------------------------");
            PushbuttonPub.log.End(null);
            PushbuttonPub.log.Log(string.Empty, string.Empty);
          }
          return bReturn;
        }

        /// <summary>
        /// Returns a new printer wrapper on each call, so the set and the restore in
        /// SetPrintQuality use separate instances.
        /// </summary>
        private static SystemPrinter GetISystemPrinter() {
          SystemPrinter result;
          result = new SystemPrinter();
          return result;
        }

        /// <summary>
        /// Shows the sheets that failed. OK keeps only the pages that converted and clears the
        /// per-sheet collections. Any other result plots just the failed sheets again and repeats
        /// while failures remain. The repeats end only when the user accepts, the retry result is
        /// 1, or no failures are left.
        /// </summary>
        private void ConvertFailedSheetsToPDF(IntPtr pHwnd) {
          RevitNativeDoc oRevitDoc = (RevitNativeDoc)GetActiveDoc();

          // The list is assumed non-null; ConvertToPDF calls this only when its Count is above
          // zero.
          String[] failedToConvertSheetsArray = oRevitDoc.FailedToConvertSheetsList.ToArray();
          FailedToConvertDialog failedToConvertDialog = new FailedToConvertDialog(m_sOutputFile, GetSheetsToPlot(), failedToConvertSheetsArray, this, pHwnd);
          var dr = failedToConvertDialog.ShowDialog();
          if (dr == DialogResult.OK) {
            //user decided to convert valid sheets only
            oRevitDoc.ClearSheetPsCollections();
          }
          else {
            //try again
            FormProgress progress = FormProgress.ProgressShow(new Mirilix.Core.Utilities.WinWrapper(pHwnd), DoProcessFailedPlotSheets, Mirilix.Plugin.Localization.CoreLoc.Translated.ProgressPlotProgress);
            // A result of 1, set when DoProcessFailedPlotSheets catches an exception, clears the
            // collections and ends the retries.
            if (progress.Result == 1) {
              //Error happened.
              oRevitDoc.ClearSheetPsCollections();
              return;
            }
            if (oRevitDoc.FailedToConvertSheetsList?.Count > 0) {
              //recursively try again
              ConvertFailedSheetsToPDF(pHwnd);
            }
            else {
              oRevitDoc.ClearSheetPsCollections();
            }
          }
        }

        /// <summary>
        /// Passing true saves the driver's current DPI, then applies PrintDPI, or DraftDPI when
        /// LineQuality is 1; passing false puts the saved DPI back. Example: driver at 1200,
        /// LineQuality 1 and DraftDPI 300 give 300 during conversion and 1200 afterwards.
        /// </summary>
        private void SetPrintQuality(bool bSet) {
          SystemPrinter iSysPrinter = GetISystemPrinter();
          if (bSet == false) {
            iSysPrinter.SetDriverName("MirilixPSDriver");
            iSysPrinter.SetDPI(m_origDPI);
          }
          else {
            iSysPrinter.SetDriverName("MirilixPSDriver");
            m_origDPI = iSysPrinter.GetDPI();
            int nLineQuality = m_oGlobalConversionSettings.GetInt("LineQuality");
            int newDPI = m_oGlobalConversionSettings.GetInt("PrintDPI");
            if (nLineQuality == 1) {
              newDPI = m_oGlobalConversionSettings.GetInt("DraftDPI");
            }
            iSysPrinter.SetDPI(newDPI);
          }
        }
        #endregion

        /// <summary>
        /// Written into the log header by the constructor.
        /// </summary>
        public override string Version() {
          return "1.0";
        }
        
        /// <summary>
        /// Set only after analytics was started in Initialize.
        /// </summary>
        bool openedAnalytics = false;
        
        /// <summary>
        /// Stops analytics only if it was started, then removes the five subscriptions made in
        /// Initialize; it dereferences m_oRevitApp, so Initialize must have received an
        /// application.
        /// </summary>
        public override void QuitApp() {
          if (openedAnalytics) {
            _analytics.Stop();                 
          }                
          m_oRevitApp.Application.DocumentClosed -= new System.EventHandler<Autodesk.Revit.DB.Events.DocumentClosedEventArgs>(this.DocumentClosed);
          m_oRevitApp.Application.DocumentClosing -= new System.EventHandler<Autodesk.Revit.DB.Events.DocumentClosingEventArgs>(this.DocumentClosing);
          m_oRevitApp.Application.DocumentSaved -= new System.EventHandler<Autodesk.Revit.DB.Events.DocumentSavedEventArgs>(this.DocumentSaved);
          m_oRevitApp.Application.DocumentSavingAs -= new System.EventHandler<Autodesk.Revit.DB.Events.DocumentSavingAsEventArgs>(this.DocumentSavingAs);
          m_oRevitApp.Application.DocumentSavedAs -= new System.EventHandler<Autodesk.Revit.DB.Events.DocumentSavedAsEventArgs>(this.DocumentSavedAs);
        }

        protected override ANativeDoc CreateNativeDoc() {
          return new RevitNativeDoc(this);
        }

        /// <summary>
        /// Parses the text as a double, rewrites it in default format, lets the Units object
        /// attached to the box format it, and stores the formatted value in Data. Any failure, such
        /// as empty text, a non-number or a failed cast, sets the text to "0" and Data to 0.0.
        /// </summary>
        public override void OnTextFormat(object sender) {
          PushbuttonTextBox sTextbox = (PushbuttonTextBox)sender;
          try {
            double dblCell = double.Parse(sTextbox.Text);
            sTextbox.Text = dblCell.ToString();
            Units units = (Units)sTextbox.Attachment;
            TextBox tb = sTextbox;
            units.FormatTextBox(ref tb);
            sTextbox.Data = double.Parse(sTextbox.Text);
          }
          catch (Exception) {
            sTextbox.Text = "0";
            sTextbox.Data = (double)0.0;
          }
        }
        /// <summary>
        /// This function returns current revit document in the current session
        /// </summary>
        /// <returns>returns ANativeDoc</returns>
        public override ANativeDoc GetActiveDoc() {
          // Documents are keyed by PathName, or by Title when unsaved, matching the key
          // DocumentClosing removes. New wrappers are inserted at the front of m_oNativeDocs. Any
          // exception, such as having no active UI document, is logged and null is returned, which
          // the callers here cast and use without a check.
          ANativeDoc pDoc = null;
          try {
            Autodesk.Revit.DB.Document doc = m_oRevitApp.ActiveUIDocument.Document;
            if (doc != null) {
              string sVarForLookup = doc.PathName;
              if (string.IsNullOrEmpty(sVarForLookup))
                sVarForLookup = doc.Title;

              pDoc = GetDocByName(sVarForLookup, false);
              if (pDoc == null) {
                pDoc = CreateNativeDoc();
                pDoc.Initialize(doc);
                m_oNativeDocs.Insert(0, pDoc);
              }
            }
          }
          catch (Exception err) {
            PushbuttonPub.log.Err(null, null, err);
          }
          return pDoc;
        }

        /// <summary>
        /// Reads the HelpFile value from the key under HKEY_LOCAL_MACHINE; returns null when the
        /// key or the value is absent.
        /// </summary>
        public override string GetHelpFile() {
          string sPath = null;
          string sKey = APP_REG_KEY;
          RegistryKey rk = Registry.LocalMachine.OpenSubKey(sKey);
          if (rk != null) {
            sPath = (string)rk.GetValue("HelpFile");
            rk.Close();
          }
          return sPath;
        }

        /// <summary>
        /// Called when batch starts for revit batch
        /// </summary>
        public override bool SetBatchEnabled() {
          // No batch setup is done; it only reports success.
          return true;
        }

        /// <summary>
        /// Called when batch ends for revit batch
        /// </summary>
        public override bool ResetBatchEnabled() {
          // No batch teardown is done; it only reports success.
          return true;
        }

        public override string GetProductName() {
          return "Revit";
        }

        public override int GetProductYear() {
          // This year feeds the analytics tag set in Initialize.
          return 2023;
        }

        //Sub classes should override theses return the file type supported and the file extension.
        //For example and overridden function could return {"Revit Drawing(*.rvt)|*.rvt"}
        public override List<String> SupportedFileTypes {
          // A new list is built on each get, so callers may change it freely.
          get {
            List<String> dLisFileTypes = new List<String>();
            dLisFileTypes.Add("Revit Drawing (*.rvt)|*.rvt");
            return dLisFileTypes;
          }
        }
        //For example and overridden function could return { ".rvt" }
        public override List<String> SupportedFileExtensions {
          get {
            List<String> dFileExtensions = new List<String>();
            dFileExtensions.Add(".rvt");
            return dFileExtensions;
          }
        }
        //Sub classes my override this if the options for plotting are different for the plugin.
        public override List<String> BatchSupportedWhatToPlot {
          get {
            List<String> dLisFileTypes = new List<String>();
            dLisFileTypes.Add("All Sheets");
            dLisFileTypes.Add("All Sheets with Views"); // index is 1  
            return dLisFileTypes;
          }
        }
        public override String PageDescriptor {
          get {
            return "View";
          }
        }
        public override pbPluginType PluginType {
          get { return pbPluginType.Revit; }
        }

        /// <summary>
        /// Insertion sort by the name from GetNameFromView using string.Compare, which is
        /// culture-sensitive. Each sheet goes before the first strictly greater name, so equal
        /// names keep their input order; names "B", "A", "B" give A, B, B. Returns null for null
        /// input and an empty list for empty input.
        /// </summary>
        private List<ViewSheet> SortSheetsAlphabetically(List<ViewSheet> inputCollection) {
          if (inputCollection == null) return null;

          List<ViewSheet> orderedCollection = new List<ViewSheet>();
          List<string> orderedNames = new List<string>();
          var sheetCount = inputCollection.Count;

          var oRevitDoc = (RevitNativeDoc)GetActiveDoc();

          for (int index = 0; index < sheetCount; index++) {
              var viewName = oRevitDoc.GetNameFromView(inputCollection[index]);
               int idx;
              for (idx = 0; idx < orderedNames.Count; idx++)
              {
                    // Strictly less, so ties go after existing entries.
                    if (string.Compare(viewName, orderedNames[idx]) < 0)
                  {
                      break; //Index is at the position to perform insertion
                  }
              }
              orderedNames.Insert(idx, viewName);
              orderedCollection.Insert(idx, inputCollection[index]);
          }
          return orderedCollection;
        }

        /// <summary>
        /// Returns the names to plot and stores the views and names on the active RevitNativeDoc.
        /// For values other than 0 and 4, names already stored win, and for 3 the custom names do
        /// when no plain names exist. A value of 1 collects printable sheets in name order; 0 and 4
        /// use the current view. Any other value with no stored names stores and returns null.
        /// </summary>
        public string[] GetSheetsToPlot() {

          var oRevitDoc = (RevitNativeDoc)GetActiveDoc();
          Document doc = oRevitDoc.RevitDoc;
          int theValue = m_oGlobalConversionSettings.GetInt("WhatToPlot");
          switch (theValue) {
              case 0:
              case 4:
                  break;
              default:
                  if (oRevitDoc.ViewNamesToPlot != null) {
                      return oRevitDoc.ViewNamesToPlot;
                  }
                  else {
                      if (oRevitDoc.ViewNamesToPlotCustom != null && theValue == 3) {
                          return oRevitDoc.ViewNamesToPlotCustom;
                      }
                  }
                  break;
          }
          String[] theNames = null;
          //If we are here, ViewsToPlot is not populated.
          List<Autodesk.Revit.DB.View> theViews = null;
          if (theValue == 1) {//All Sheets
              theViews = new List<Autodesk.Revit.DB.View>();
              ArrayList theNamesArray = new ArrayList();

              FilteredElementCollector collector = new FilteredElementCollector(doc);
              collector.OfClass(typeof(ViewSheet));
              // The collector is already filtered to ViewSheet; the type test below only guards
              // the cast.
              IList<Element> sheets = collector.ToElements();

              List<ViewSheet> unsortedCollection = new List<ViewSheet>();
              foreach (Autodesk.Revit.DB.Element e in sheets) {
                  if (e is ViewSheet) {
                      ViewSheet eSheet = (ViewSheet)e;
                      unsortedCollection.Add(eSheet);
                  }
              }

              List<ViewSheet> SheetsOrderedCollection = SortSheetsAlphabetically(unsortedCollection);
              int count = SheetsOrderedCollection.Count;
              for (int index = 0; index < count; index++) {
                  ViewSheet eSheet = SheetsOrderedCollection[index];
                  // Sheets that cannot be printed are skipped together with their placed views.
                  if (eSheet.CanBePrinted) {
                      theViews.Add(eSheet);
                      var theName = oRevitDoc.GetNameFromView(eSheet);
                      theNamesArray.Add(theName);

                      // Each placed view is added right after its sheet, so views and names stay
                      // index-aligned.
                      if (m_oGlobalConversionSettings.GetBool("AddViewsForSheets")) {
                          //Get the Viewports that belong to the sheet and add
                          var placedViews = eSheet.GetAllPlacedViews();
                          foreach (var vpId in placedViews) {
                              var vpView = (Autodesk.Revit.DB.View)doc.GetElement(vpId);
                              theViews.Add(vpView);
                              theName = oRevitDoc.GetNameFromView(vpView);
                              theNamesArray.Add(theName);
                          }
                      }
                  }
              }
              theNames = (String[])theNamesArray.ToArray(typeof(String));
          }
          else if (theValue == 4 || theValue == 0) {//Current View/Sheet
              Autodesk.Revit.DB.View av = m_oRevitApp.ActiveUIDocument.ActiveGraphicalView;

              //Sometimes the ActiveUIDocument.ActiveGraphicalView is wrong.  Use the ActiveView if this happens
              if (av == null) {
                av = m_ActiveView;
              }

              if (av != null) {

                  // When APlugin.ActiveViewName is set and differs from the view's Name, all views
                  // are searched for one whose Title equals it; Title, not Name, is compared. If
                  // none match, the original view stays.
                  if (APlugin.ActiveViewName != null && 
                      (av as Element) != null &&
                      ((Element)av).Name != APlugin.ActiveViewName) {
                          var elms = new FilteredElementCollector(m_oRevitApp.ActiveUIDocument.Document);
                          elms.OfClass(typeof(Autodesk.Revit.DB.View));
                          foreach (Autodesk.Revit.DB.View view in elms) {
                              if (view.Title == APlugin.ActiveViewName) {
                                  av = view;
                                  break;
                              }
                          }
                  }

                  theViews = new List<Autodesk.Revit.DB.View>();
                  ArrayList theNamesArray = new ArrayList();
                {
                  theViews.Add(av);
                  var theName = oRevitDoc.GetNameFromView(av);
                  theNamesArray.Add(theName);
                  // Placed views are added only when the setting is on and the view is a sheet.
                  if (m_oGlobalConversionSettings.GetBool("AddChildViews") &&
                      av is ViewSheet) { //AddChildViews
                      //Get the Viewports that belong to the sheet and add
                      var placedViews = ((ViewSheet)av).GetAllPlacedViews();
                      foreach (var vpId in placedViews) {
                          var vpView = (Autodesk.Revit.DB.View)doc.GetElement(vpId);
                          theViews.Add(vpView);
                          theName = oRevitDoc.GetNameFromView(vpView);
                          theNamesArray.Add(theName);
                      }
                  }
                  theNames = (String[])theNamesArray.ToArray(typeof(String));
                }
              }
          }
          // Reached only by the collecting paths; the early returns above leave the stored lists
          // unchanged.
          oRevitDoc.ViewsToPlot = theViews;
          oRevitDoc.ViewNamesToPlot = theNames;

          return theNames;
        }

        /// <summary>
        /// Builds folder plus project base name plus the DefaultFileType extension, or ".pdf" when
        /// it is empty. An explicit output path wins; otherwise UseLastPDFFolder decides. Example:
        /// "C:\p\model.rvt", no output path, UseLastPDFFolder "2" and ProjectsFolder "D:\out" give
        /// "D:\out\model.pdf".
        /// </summary>
        private string GeneratePDFFileName(string pOutputPath, string sRevitFileName) {

          string sExt = m_oGlobalConversionSettings.GetString("DefaultFileType");
          if (String.IsNullOrEmpty(sExt)) {
            sExt = ".pdf";
          }

          string sBaseDir = Path.GetDirectoryName(sRevitFileName);
          string sFileNameNoExt = Path.GetFileNameWithoutExtension(sRevitFileName);

          if (pOutputPath != null && pOutputPath.Length > 0) {
            sBaseDir = pOutputPath;
          }
          else {
            //BIM360 won't be returning saved path, so write it to ~\Documents.
            string sUseLastPdfFolder = m_oGlobalConversionSettings.GetString("UseLastPDFFolder");
            // Paths with the two prefixes checked here have no usable folder; the first is matched
            // case-sensitively, the second after upper-casing. They go to Documents, or to
            // LastPDFFolder when UseLastPDFFolder is "0" and that folder exists.
            if (sBaseDir.StartsWith("BIM 360:") == true || sBaseDir.ToUpper().StartsWith("A360:")) {
              sBaseDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
              if (sUseLastPdfFolder == "0") {
                string sTempLastPDFFolder = m_oGlobalConversionSettings.GetString("LastPDFFolder");
                if (String.IsNullOrEmpty(sTempLastPDFFolder) == false) {
                  if (Directory.Exists(sTempLastPDFFolder)) {
                    sBaseDir = sTempLastPDFFolder;
                  }
                }
              }
            }
            //Set output file.
            switch (sUseLastPdfFolder) {
              // "1" takes LastPDFFolder without checking it exists, "2" takes ProjectsFolder, and
              // any other value keeps the folder chosen above; both cases override the choice made
              // for the prefixed paths.
              case "1": {
                  string sLastPdfFolder = m_oGlobalConversionSettings.GetString("LastPDFFolder");
                  if (String.IsNullOrEmpty(sLastPdfFolder) == false) {
                    sBaseDir = sLastPdfFolder;
                  }
                  break;
                }
              case "2": {
                  string sProjectsFolder = m_oGlobalConversionSettings.GetString("ProjectsFolder");
                  if (String.IsNullOrEmpty(sProjectsFolder) == false) {
                    sBaseDir = sProjectsFolder;
                  }
                  break;
                }
            }
          }
          return Path.Combine(sBaseDir, sFileNameNoExt + sExt);
        }
        #region Actual work functions
        public void CloseActiveDoc() {
          // Document.Close(true) saves changes before closing.
          m_oRevitApp.ActiveUIDocument.Document.Close(true);
        }

        /// <summary>
        /// Worker run by the progress form: Begin(0, 100), then PlotSheets' result goes into
        /// Result, and an exception sets 1, the value ConvertToPDF reads as a cancel. End runs in
        /// every case after a 100 ms pause.
        /// </summary>
        internal void DoProcessPlotSheets(object status) {
          var progress = status as FormProgress;
          try {
            if (progress != null) {
              progress.Begin(0, 100);
            }
            progress.Result = PlotSheets(progress);
            Thread.Sleep(100);
          }
          catch (Exception err) {
            progress.Result = 1;
            PushbuttonPub.log.Err("WelvoDor.RevitPlugin.DoProcessPlotSheets", null, err);
          }
          finally {
            if (progress != null) {
              progress.End();
            }
          }
        }

        /// <summary>
        /// Same pattern as DoProcessPlotSheets, but it plots only the sheets recorded as failed.
        /// </summary>
        internal void DoProcessFailedPlotSheets(object status) {
          var progress = status as FormProgress;
          try {
            if (progress != null) {
              progress.Begin(0, 100);
            }
            progress.Result = PlotSheets(progress, true);
            Thread.Sleep(100);
          }
          catch (Exception err) {
            progress.Result = 1;
            PushbuttonPub.log.Err("WelvoDor.RevitPlugin.DoProcessFailedPlotSheets", null, err);
          }
          finally {
            if (progress != null) {
              progress.End();
            }
          }
        }

        /// <summary>
        /// Takes the failed list when retrying, otherwise GetSheetsToPlot, and passes the shared
        /// PubDoc, a fresh copy of the job options, the writer, the output file and the progress
        /// callback; the enum result cast to int becomes the progress result.
        /// </summary>
        internal int PlotSheets(FormProgress callback, bool isFailedSheets = false) {
          RevitNativeDoc oRevitDoc = (RevitNativeDoc)GetActiveDoc();
          string[] sheetsToPlot;
          if (isFailedSheets) {
            sheetsToPlot = oRevitDoc.FailedToConvertSheetsList.ToArray();
          }
          else {
            sheetsToPlot = GetSheetsToPlot();
          }

          AddToPubDocResultEnu result = oRevitDoc.PlotLayoutToPubDocStub(this.m_oPubDoc, sheetsToPlot, m_oJobOpts.Copy(), false, false, m_oXmlWriter, m_sOutputFile, callback);
          if (callback != null) {
            callback.SetText(CoreLoc.Translated.ProgressDonePlotting);
          }

          return (int)result;
        }


        /// <summary>
        /// Lets the user pick custom views outside a conversion; on OK the view types are saved,
        /// and the change notice is sent only when the list changed. Cancel leaves everything as it
        /// was.
        /// </summary>
        public override void ShowSelectViewsDialog() {

          RevitNativeDoc oRevitDoc = (RevitNativeDoc)GetActiveDoc();

          SelectViewsDialog viewsDialog = new SelectViewsDialog(oRevitDoc.SelectedViewTypes, oRevitDoc);

          viewsDialog.SelectedViewNames = oRevitDoc.ViewNamesToPlotCustom;
          viewsDialog.RevitNativeDoc = oRevitDoc;

          viewsDialog.GenerateTree();
          if (viewsDialog.ShowDialog() == DialogResult.OK) {
            oRevitDoc.SelectedViewTypes = viewsDialog.SelectedViewTypes;
            if (viewsDialog.IsListChanged) {
              OnSelectionViewChangeStub();
            }
          }
        }

        #endregion

        #region These functions are PDG features and not implemented in the FREE version
        /// <summary>
        /// Does nothing when there is no active document.
        /// </summary>
        public override void ClearSelectedViews() {
          var oRevitDoc = (RevitNativeDoc)GetActiveDoc();
          if (oRevitDoc != null)
            oRevitDoc.ResetViewsToPlot();
        }
        /// <summary>
        /// Returns the active document's unit text, or an empty string when GetActiveDoc returns
        /// null.
        /// </summary>
        public override string ActiveUnit() {

          //Get Units for the feet and inch conversion
          var oRevitDoc = (RevitNativeDoc)GetActiveDoc();
          if (oRevitDoc != null)
            return oRevitDoc.Unit();
          return string.Empty;
        }
        #endregion // end PDG FEATURE - FREE Version
        #endregion
    }
}
