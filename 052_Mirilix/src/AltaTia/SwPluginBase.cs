/*
 * Connects a PDF publishing plugin to a running or newly started SolidWorks instance, keeps a list
 * of wrapper objects for its open documents, and converts the active document's sheets to PDF.
 * Initialize either adopts a host application object or creates one through COM, then wraps every
 * document already open. ConvertToPDF works out an output path, stores the per-run document,
 * PubDoc, job options, XML writer and output path in fields, and runs PlotSheets on a progress
 * form through DoProcessPlotSheets, which reads those fields back. The finally block of
 * ConvertToPDF clears them again. Event handlers add wrappers as documents are activated or
 * created, and QuitApp or ReleaseApp tear everything down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using Microsoft.Win32;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Reflection;

using Mirilix.Core.SharedUtilities;
using Mirilix.Windows.Utilities.UI;

using Mirilix.Interop.sldworks;

using SelviDex;
using Mirilix.Core.Analytics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Interfaces;
using AnalyticsCategory = Mirilix.Core.Utilities.Dependencies.AnalyticsCategory;

namespace Mirilix.AltaTia
{
    public partial class SwPluginBase : APlugin
    {
        /// <summary>
        /// Prefix joined with a method name for log Begin and Err entries.
        /// </summary>
        const string CLASS_NAME = "AltaTia.SwPlugin.";

        /// <summary>
        /// Registry value names read in OnFileNew under SwNativeDoc.REG_FILE_PROPERTIES to decide
        /// whether to open the file-properties tab for a new document.
        /// </summary>
        public const string KEY_ENABLE_GLOBAL_SETTINGS = "EnableGlobalSettings";
        public const string KEY_SHOW_ON_NEW = "ShowOnNew";
        public const string KEY_TEMPLATE_FOLDER = "TemplateFolder";
        public const string KEY_USE_SAME_TEMPLATE_FOR_ALL = "UseSameForAll";
        public const string KEY_DEFAULT_TEMPLATE = "DefaultTemplate";
        public const string KEY_DRAWING_ENABLED = "DrawingEnabled";
        public const string KEY_PART_ENABLED = "PartEnabled";
        public const string KEY_ASSEMBLY_ENABLED = "AssemblyEnabled";
        public const string KEY_DRAWING_TEMPLATE = "DrawingTemplate";
        public const string KEY_PART_TEMPLATE = "PartTemplate";
        public const string KEY_ASSEMBLY_TEMPLATE = "AssemblyTemplate";

        /// <summary>
        /// Built once when the type is first used, with the brand's product year placed in the
        /// middle of the path; Initialize reads ShowAutomationError from this key.
        /// </summary>
        public static readonly string APP_REG_KEY = @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\SolidWorks";

        #region "Fields"

        /// <summary>
        /// Interface view of the SolidWorks application; null after InitializeNoApp or ReleaseApp,
        /// and most methods below assume it is set.
        /// </summary>
        private ISldWorks m_oSwApp;
        /// <summary>
        /// The same application object cast to the SldWorks class type rather than the interface.
        /// </summary>
        private SldWorks m_oSwEventPtr;

        /// <summary>
        /// Document being converted; set by ConvertToPDF before the progress form starts so
        /// PlotSheets on the worker callback plots the same document, and reset to null in its
        /// finally block.
        /// </summary>
        private SwNativeDoc m_oNativeDocPlotting;
        private PubDoc m_oPubDoc;
        private XmlTextWriter m_oXmlWriter;
        private JobOpts m_oJobOpts;
        private string m_sOutputFile;

        /// <summary>
        /// Holds the COM object only when Initialize created SolidWorks itself, so QuitApp releases
        /// only an instance this plugin started.
        /// </summary>
        private object m_oSolidWorksComObject;

        /// <summary>
        /// True between SetBatchEnabled and ResetBatchEnabled; while set, OnModelDocChange does not
        /// begin tracking newly activated documents.
        /// </summary>
        private bool m_bInBatch;

        /// <summary>
        /// Set once analytics has been started in Initialize, so QuitApp stops it only if it was
        /// started.
        /// </summary>
        private bool openedAnalytics;

        private int productYear;

        /// <summary>
        /// Looked up again on every access rather than cached.
        /// </summary>
        private IAnalytics _analytics => UtilitiesFactory.Worker?.GetAnalytics();

        #endregion "Fields"

        #region "Constructor"

        /// <summary>
        /// Opens the log first so that everything the plugin does later, including failures in
        /// Initialize, is written to it.
        /// </summary>
        public SwPluginBase(int year) : base()
        {
            UtilitiesFactory.Worker.OpenLog(PushbuttonPub.log, "PbPlusSw.log", UtilitiesFactory.Worker.GetBrand().SubProductSWPlugin + " Version: " + PushbuttonPub.Version + " dll:" + Version());
            m_oPubDoc = null;
            m_oXmlWriter = null;
            m_oJobOpts = null;
            m_sOutputFile = null;
            m_oSolidWorksComObject = null;
            m_oNativeDocPlotting = null;
            productYear = year;

            m_bInBatch = false;
        }

        #endregion "Constructor"

        /// <summary>
        /// Swedish is reported as unsupported for this plugin.
        /// </summary>
        public override string[] UnSupportedLanguages { get { return new string[] { "sv" }; } }

        #region "APlugin Members"

        /// <summary>
        /// Shortcut that uses no XML writer, output path or file name, and takes the prompt choice
        /// from the PromptForFileName setting.
        /// </summary>
        public override bool ConvertToPDF(IntPtr pHwnd)
        {
            bool bPrompt = m_oGlobalConversionSettings.GetBool("PromptForFileName");
            return ConvertToPDF(pHwnd, null, null, null, bPrompt);
        }

        /// <summary>
        /// Returns false when the interface is locked, the active document is not tracked, no
        /// output name is found, the path cannot be written and the user cancels, or plotting fails
        /// or is cancelled. Every result from SaveAs, including cancel and errors, still returns
        /// true. When ShowRegister returns false nothing is converted and true is returned.
        /// </summary>
        public override bool ConvertToPDF(IntPtr pHwnd, XmlTextWriter pXw, string pOutputPath, string pOutputFilename, bool pPromtFileName)
        {
            try
            {
                PushbuttonPub.log.Log("", "");
                PushbuttonPub.log.Begin(CLASS_NAME + "ConvertToPDF()");

                if (GetInterfaceLocked(pHwnd))
                    return false;

                // GetActiveDoc returns null when the SolidWorks active document has no wrapper,
                // which leads to the "Could Not Validate Active Document" branch below.
                SwNativeDoc oNativeDoc = (SwNativeDoc)GetActiveDoc();
                m_oNativeDocPlotting = oNativeDoc;

                _analytics.EventTrack(AnalyticsCategory.Conversion, "BeginGenerate3DPDFFile");

                if (PushbuttonPub.ShowRegister(pHwnd, PluginType,false, UtilitiesFactory.Worker.GetBrand().SubProductSWPlugin))
                {
                    if (oNativeDoc != null)
                    {
                        IModelDoc2 swDocument = oNativeDoc.SwDoc;

                        // These three fields are read by PlotSheets on the progress callback, so
                        // they must be set before FormProgress.ProgressShow is called.
                        m_oPubDoc = new PubDoc(null);
                        // A copy is taken so that changes made during this run stay out of the
                        // shared settings.
                        m_oJobOpts = m_oGlobalConversionSettings.GetJobOptsCopy();
                        m_oXmlWriter = pXw;

                        string sExt = "";
                        string sOutputPath = "";
                        if (pOutputPath != null)
                            sExt = Path.GetExtension(pOutputPath);

                        // Only a path ending in the exact upper-case ".PDF" is used unchanged as
                        // the output file; any other value of pOutputPath is treated as a folder
                        // further down.
                        if (sExt == ".PDF")
                            sOutputPath = pOutputPath;
                        else
                        {
                            String sFullName = oNativeDoc.FullName;
                            String sName = oNativeDoc.Name;
                            // Default is the document's own folder plus its Name and ".pdf"; for
                            // example, a document in C:\work named bracket gives
                            // C:\work\bracket.pdf.
                            sOutputPath = Path.GetDirectoryName(sFullName) + @"\" + sName + ".pdf";

                            // An explicit file name replaces the base name and keeps the folder
                            // chosen so far; the extension given is dropped and ".pdf" is always
                            // used.
                            if (!String.IsNullOrEmpty(pOutputFilename))
                            {
                                sName = Path.GetFileNameWithoutExtension(pOutputFilename);
                                sOutputPath = Path.Combine(Path.GetDirectoryName(sOutputPath), Path.GetFileNameWithoutExtension(pOutputFilename) + ".pdf");
                            }

                            // A caller-supplied folder takes priority over the UseLastFolder
                            // preference; the switch runs only when no folder was passed.
                            if (!String.IsNullOrEmpty(pOutputPath))
                                sOutputPath = Path.Combine(pOutputPath, sName + ".pdf");
                            else
                            {
                                // "1" reuses the folder saved after the last successful
                                // conversion, "2" uses ProjectsFolder, and any other value keeps
                                // the document's folder. An empty stored folder also leaves the
                                // document folder in place.
                                switch (m_oGlobalConversionSettings.GetString("UseLastFolder"))
                                {
                                    case "1":
                                        {
                                            String sLast = m_oGlobalConversionSettings.GetString("LastFolder");
                                            if (sLast.Length > 0)
                                            {
                                                sOutputPath = sLast + @"\" + sName + ".pdf";
                                            }
                                        }
                                        break;
                                    case "2":
                                        {
                                            String sLast = m_oGlobalConversionSettings.GetString("ProjectsFolder");
                                            if (sLast.Length > 0)
                                            {
                                                sOutputPath = sLast + @"\" + sName + ".pdf";
                                            }
                                        }
                                        break;
                                }
                            }

                            if (sFullName == "")
                                return false;

                            // A document with no folder in its full name is treated like a request
                            // to prompt, so the user picks a location in the Save As dialog.
                            if (pPromtFileName || Path.GetDirectoryName(sFullName).Length == 0)
                            {
                                sOutputPath = m_oPubDoc.ShowSaveAs(pHwnd, sOutputPath, m_oGlobalConversionSettings.AppName, m_oJobOpts);
                                // The dialog can change the global settings, so they are reloaded
                                // before the rest of the run reads them.
                                m_oGlobalConversionSettings.Reload();
                            }
                            else
                            {
                                // Probes write access by creating and then deleting the target
                                // file. On failure the user is asked; Cancel ends the conversion
                                // with false, and any other answer tries the same path again.
                                while (true)
                                {
                                    try
                                    {
                                        FileInfo oFile = new FileInfo(sOutputPath);
                                        oFile.Create().Close();
                                        File.Delete(sOutputPath);
                                        break;
                                    }
                                    catch (Exception)
                                    {
                                        String sMessage = string.Format(Properties.Resources.MSG_ERR_FILE_ACCESS_ERROR, sOutputPath);
                                        if (PushbuttonPub.MsgBox(Hwnd, sMessage) == DialogResult.Cancel)
                                            return false;
                                    }
                                }
                            }
                        }

                        // The Save As dialog may return an empty path when it is dismissed, which
                        // ends the run here.
                        if (String.IsNullOrEmpty(sOutputPath))
                        {
                            PushbuttonPub.log.Err(null, "Could not get a valid Output Filename", null);
                            return false;
                        }

                        m_sOutputFile = sOutputPath;

                        OnSaveAsBeginStub(sOutputPath);
                        PushbuttonPub.log.Log(null, "PLUGIN STARTING OUTPUT FILE: " + sOutputPath);

                        _analytics.EventTrack(AnalyticsCategory.Conversion, "Generate3DPDFFile");
                        // Runs DoProcessPlotSheets on the progress form and waits for it;
                        // oProgress.Result carries the value PlotSheets returned, or 1 if it
                        // threw.
                        FormProgress oProgress = FormProgress.ProgressShow(new WinWrapper(pHwnd), new WaitCallback(DoProcessPlotSheets), Properties.Resources.ProgressPlotProgress, CoreLoc.Translated.MsgComplete);

                        // Negative results are plot failures. DoProcessPlotSheets also sets 1 when
                        // PlotSheets throws, so an exception during plotting is reported as a user
                        // cancel.
                        if (oProgress.Result < 0)
                        {
                            PushbuttonPub.log.Err(null, "PlotLayoutToPubDoc Failure Code: " + oProgress.Result.ToString(), null);
                            return false;
                        }

                        if (oProgress.Result == 1)
                        {
                            PushbuttonPub.log.Log("", "User Cancelled");
                            _analytics.EventTrack(AnalyticsCategory.Conversion, "CancelGenerate3DPDFFile");
                            return false;
                        }

                        OnSaveAsNotifyStub(m_oPubDoc);
                        // Writes the plotted PubDoc to disk; the outcome is only reported, and the
                        // method returns true for every case handled below.
                        PbSaveAsResultEnu eSaveResult = m_oPubDoc.SaveAs(pHwnd, sOutputPath, m_oGlobalConversionSettings.AppName);

                        if (eSaveResult == PbSaveAsResultEnu.UserCancel)
                        {
                            PushbuttonPub.log.Log("", "User Cancelled");
                            _analytics.EventTrack(AnalyticsCategory.Conversion, "CancelGenerate3DPDFFile");
                        }
                        else if (eSaveResult == PbSaveAsResultEnu.ViewerNotInstalled)
                        {
                            PushbuttonPub.log.Err(null, "Reader Not Installed", null);
                            String sMessage = string.Format(Properties.Resources.MSG_ERR_READER_NOT_INSTALLED, Path.GetExtension(sOutputPath));
                            PushbuttonPub.MsgBox(Hwnd, sMessage);
                        }
                        else if (eSaveResult < 0)
                        {
                            PushbuttonPub.log.Err(null, "ERROR SAVING OUTPUT FILE: " + ((int)eSaveResult).ToString() + " : " + eSaveResult.ToString() + ", "+ m_oPubDoc.ConverterErrorDescription, null);

                            string sMessage = string.Format(Properties.Resources.MSG_ERR_UNKNOWN_ERROR, string.Format(CoreLoc.Translated.ErrorUnknown, CoreLoc.Regional.SupportEmail));
                            if (PushbuttonPub.MsgBox(Hwnd, sMessage) == DialogResult.Yes)
                                PushbuttonPub.ShowLog();
                        }
                   else{
                            OnSaveAsEndStub(sOutputPath);
                            PushbuttonPub.log.Log(null, "OUTPUT FILE SAVED");

                            // Saved only on success, so UseLastFolder "1" points next time at the
                            // folder of the last file actually written.
                            m_oGlobalConversionSettings.SetString("LastFolder", Path.GetDirectoryName(sOutputPath));
                            m_oGlobalConversionSettings.Update();
                        }
                    }
                    else
                    {
                        PushbuttonPub.log.Err(null, "Could Not Validate Active Document", null);
                        return false;
                    }
                }

                return true;
            }
            catch (Exception oEx)
            {
                string sMessage = string.Format(Properties.Resources.MSG_ERR_UNKNOWN_ERROR, string.Format(CoreLoc.Translated.ErrorUnknown, CoreLoc.Regional.SupportEmail));
                if (PushbuttonPub.MsgBox(Hwnd, sMessage) == DialogResult.Yes)
                    PushbuttonPub.ShowLog();

                PushbuttonPub.log.Err(null, null, oEx);
                return false;
            }
            finally
            {
                PushbuttonPub.ResetPrinterPageSize();
                PushbuttonPub.ReleaseLicense();
                // Post-process data is cleared only when a PubDoc was created; early returns
                // happen before it exists.
                if (m_oPubDoc != null)
                    m_oPubDoc.ClearPostProcessData();

                m_oJobOpts = null;
                m_oPubDoc = null;
                m_oXmlWriter = null;
                m_sOutputFile = null;
                m_oNativeDocPlotting = null;
                _analytics.EventTrack(AnalyticsCategory.Conversion, "EndGenerate3DPDFFile");
                PushbuttonPub.log.Log(null, "-------------------------------");
                PushbuttonPub.log.Log(null, "-   End Creation\t\t\t   -");
                PushbuttonPub.log.Log(null, "-------------------------------");
                PushbuttonPub.log.End();
                PushbuttonPub.log.Log("", "");
            }
        }

        /// <summary>
        /// Worker passed to FormProgress; status is expected to be the progress form's
        /// IProgressCallback, which reports a 0 to 100 range.
        /// </summary>
        internal void DoProcessPlotSheets(Object status)
        {
            IProgressCallback callback = status as IProgressCallback;

            try
            {
                if (callback != null) callback.Begin(0, 100);
                // The callback's Result becomes the plot result code that ConvertToPDF inspects
                // after ProgressShow returns.
                callback.Result = PlotSheets(callback);
                // Short pause before End is called in the finally block.
                Thread.Sleep(100);
            }
            catch (Exception oEx)
            {
                // Any exception is mapped to 1, which ConvertToPDF reads as a user cancel.
                callback.Result = 1;
                PushbuttonPub.log.Err(CLASS_NAME + "DoProcessPlotSheets", null, oEx);
            }
            finally
            {
                if (callback != null) callback.End();
            }
        }

        /// <summary>
        /// Returns null for documents that are not SolidWorks wrappers; otherwise returns the sheet
        /// names chosen by the WhatToPlot setting.
        /// </summary>
        public override string[] GetPlotLayoutList(ANativeDoc pNativeDoc)
        {
            SwNativeDoc oNativeDoc = pNativeDoc as SwNativeDoc;

            if (oNativeDoc != null)
                return (String[])GetPlotSheetList(oNativeDoc).ToArray(typeof(String));

            return null;
        }

        public override bool SupportsViewOnly { get { return true; } }

        #endregion "APlugin Members"

        #region "Internal Methods"

        /// <summary>
        /// Falls back to the active document when no conversion has set m_oNativeDocPlotting. The
        /// returned int is the AddToPubDocResultEnu value, where ConvertToPDF treats below 0 as
        /// failure and 1 as cancel.
        /// </summary>
        internal int PlotSheets(IProgressCallback callback)
        {
            if (m_oNativeDocPlotting == null)
                m_oNativeDocPlotting = (SwNativeDoc)GetActiveDoc();

            IModelDoc2 swModel = m_oNativeDocPlotting.SwDoc;

            string[] sTmpSheetList = GetPlotLayoutList(m_oNativeDocPlotting);

            // The current sheet is remembered so that it can be made current again once plotting
            // finishes.
            string sSheetName = m_oNativeDocPlotting.CurrentSheetName;

            // The callback is cast to Form, so it must be the progress form instance; the job
            // options are copied again for this call.
            AddToPubDocResultEnu eResult = m_oNativeDocPlotting.PlotLayoutToPubDocStub(m_oPubDoc, sTmpSheetList, m_oJobOpts.Copy(), false, false, m_oXmlWriter, m_sOutputFile, (Form)callback);

            m_oNativeDocPlotting.CurrentSheetName = sSheetName;

            if (callback != null)
                callback.SetText(Properties.Resources.ProgressDonePlotting);

            return (int)eResult;
        }

        #endregion "Internal Methods"

        #region "SDK Methods"

        /// <summary>
        /// File-dialog filter strings in display order: SolidWorks files, drawings, parts,
        /// assemblies, then all files.
        /// </summary>
        public override List<string> SupportedFileTypes
        {
            get
            {
                List<string> oFileFilterList = new List<string>();
                oFileFilterList.Add(Mirilix.AltaTia.Properties.Resources.StrSolidWorksFilesFilter);
                oFileFilterList.Add(Mirilix.AltaTia.Properties.Resources.StrDrawingFilter);
                oFileFilterList.Add(Mirilix.AltaTia.Properties.Resources.StrPartFilter);
                oFileFilterList.Add(Mirilix.AltaTia.Properties.Resources.StrAssemblyFilter);
                oFileFilterList.Add(Mirilix.AltaTia.Properties.Resources.StrAllFilesFilter);
                return oFileFilterList;
            }
        }

        /// <summary>
        /// Lower-case extensions; the same six are mapped to document types in OpenModel.
        /// </summary>
        public override List<string> SupportedFileExtensions
        {
            get
            {
                List<string> oFileExtensions = new List<string>();
                oFileExtensions.Add(".slddrw");
                oFileExtensions.Add(".sldprt");
                oFileExtensions.Add(".sldasm");
                oFileExtensions.Add(".prt");
                oFileExtensions.Add(".asm");
                oFileExtensions.Add(".drw");

                return oFileExtensions;
            }
        }

        /// <summary>
        /// Batch choices for which sheets to plot: the current one, all sheets, or all sheets by
        /// name.
        /// </summary>
        public override List<string> BatchSupportedWhatToPlot { get { return new List<string>() { "*Current*", "All Sheets", "All Sheets by Name" }; } }

        public override string PageDescriptor { get { return "Sheet"; } }

        /// <summary>
        /// Looks up the wrapper for the application's active document. When SolidWorks has no
        /// active document, every comparison in NativeDocSearch throws and is logged, and the
        /// result is null.
        /// </summary>
        public override ANativeDoc GetActiveDoc()
        {
            return NativeDocSearch((ModelDoc2)m_oSwApp.ActiveDoc);
        }

        /// <summary>
        /// Reads HelpFile from the HKLM key formed by APP_REG_KEY followed directly by the product
        /// year; returns an empty string when the key is missing.
        /// </summary>
        public override string GetHelpFile()
        {
            string sHelpFile = "";
            string sSubKey = APP_REG_KEY + GetProductYear();
            RegistryKey key = Registry.LocalMachine.OpenSubKey(sSubKey);

            if (key != null)
            {
                sHelpFile = (string)key.GetValue("HelpFile");
                key.Close();
            }
            return sHelpFile;
        }

        /// <summary>
        /// Setup order matters: analytics starts first, then the application object is obtained,
        /// settings are created, events are attached, and only then are the already open documents
        /// wrapped. Returns false when the user aborts the automation warning or any step throws.
        /// </summary>
        public override bool Initialize(object pNativeApp)
        {
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "Initialize()");

                try
                {
                    // Adds TLS 1.1 and 1.2 to the process-wide protocol set; a failure is logged
                    // and setup continues.
                    System.Net.ServicePointManager.SecurityProtocol |= System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
                }
                catch (Exception e)
                {
                    PushbuttonPub.log.Err("Initialize", "Unable to set TLS 1.2", e);
                }

                _analytics.Start(new[] { new KeyValuePair<string, string>("pluginVer", GetProductName() + GetProductYear())} );

                openedAnalytics = true;

                // A host-supplied application object is used directly; with none, a new SolidWorks
                // instance is created through COM below.
                if (pNativeApp != null)
                {
                    m_oNativeApp = pNativeApp;
                    m_oSwApp = (ISldWorks)pNativeApp;
                    m_oSwEventPtr = (SldWorks)pNativeApp;
                }
                else
                {
                    bool bShowAutoErrors = true;
                    // ShowAutomationError defaults to 1, so the warning is shown unless the value
                    // exists and is 0.
                    RegistryKey oKey = Registry.LocalMachine.OpenSubKey(APP_REG_KEY);
                    if (oKey != null)
                        bShowAutoErrors = (int)oKey.GetValue("ShowAutomationError", 1) != 0;

                    if (bShowAutoErrors)
                    {
                        // Repeats while any process named sldworks exists: Abort stops
                        // initialization, Ignore continues, and any other answer checks the
                        // process list again.
                        while (Process.GetProcessesByName("sldworks").Length != 0)
                        {
                            DialogResult eResult = PushbuttonPub.MsgBox(Hwnd, Mirilix.AltaTia.Properties.Resources.SW_AUTOMATION_ERROR);
                            if (eResult == DialogResult.Abort)
                                return false;
                            else if (eResult == DialogResult.Ignore)
                                break;
                        }
                    }

                    // Creates SolidWorks from its ProgID and keeps the raw COM object so QuitApp
                    // can release it.
                    Type swType = Type.GetTypeFromProgID("SldWorks.Application");
                    m_oSolidWorksComObject = Activator.CreateInstance(swType);
                    m_oSwApp = (ISldWorks)m_oSolidWorksComObject;
                    m_oSwEventPtr = (SldWorks)m_oSwApp;
                    m_oNativeApp = m_oSwApp;
                }

                // Settings are created after the application is known and before events are
                // attached.
                m_oGlobalConversionSettings = new SwConversionSettings();

                AttachSwEvents();
                ModelDoc2 oModelDoc = (ModelDoc2)m_oSwApp.GetFirstDocument();
                // Walks SolidWorks' open document chain and wraps each document not yet tracked,
                // so documents opened before the plugin loaded are known; NativeDocExists prevents
                // duplicates.
                while (oModelDoc != null)
                {
                    if (!NativeDocExists(oModelDoc))
                    {
                        SwNativeDoc oDoc = (SwNativeDoc)CreateNativeDoc();
                        oDoc.Initialize(oModelDoc);
                        m_oNativeDocs.Add(oDoc);
                    }
                    oModelDoc = (ModelDoc2)oModelDoc.GetNext();
                }

                try
                {
                    // The process ID is what QuitApp waits on; a failure here is only logged, and
                    // QuitApp then cannot find the process and skips the wait.
                    m_iProcessID = m_oSwApp.GetProcessID();
                }
                catch (Exception oError)
                {
                    PushbuttonPub.log.Err("", "", oError);
                }

                return true;
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err("", "", oEx);
                return false;
            }
            finally
            {
                PushbuttonPub.log.End();
            }
        }

        /// <summary>
        /// Prepares the plugin without an application: fresh settings, no application references,
        /// and every tracked document released and removed.
        /// </summary>
        public override bool InitializeNoApp()
        {
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "InitializeNoApp()");

                m_oGlobalConversionSettings = new SwConversionSettings();
                m_oSwApp = null;
                m_oSwEventPtr = null;
                foreach (SwNativeDoc oDoc in m_oNativeDocs)
                    oDoc.ReleaseDoc();

                m_oNativeDocs.Clear();
                return true;
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err("", "", oEx);
                return false;
            }
            finally
            {
                PushbuttonPub.log.End();
            }
        }


        protected override ANativeDoc CreateNativeDoc()
        {
            return new SwNativeDoc(this);
        }
        #endregion "SDK Methods"

        #region "Supporting Methods"

        /// <summary>
        /// Returns an already open document whose path matches, or opens the file and returns it.
        /// The first pass compares full paths without regard to case; if nothing matches, it
        /// recurses comparing file names only. pNeedsInvisible reflects whether the match was
        /// hidden, and pNeedsClosing is true only when this call opened the file.
        /// </summary>
        private ModelDoc2 OpenModel(string pPath, string pConfiguration, out bool pNeedsInvisible, out bool pNeedsClosing, bool pCompareDirectories)
        {
            try
            {
                ModelDoc2 oModelDoc = (ModelDoc2)m_oSwApp.GetFirstDocument();
                while (oModelDoc != null)
                {
                    string sPathName = oModelDoc.GetPathName();
                    string sPath = pPath;
                    string sPathName2 = sPathName;

                    if (!pCompareDirectories)
                    {
                        sPath = Path.GetFileName(sPath);
                        sPathName2 = Path.GetFileName(sPathName2);
                    }

                    // For example, pPath C:\a\Part1.SLDPRT matches an open C:\b\part1.sldprt only
                    // on the file-name pass.
                    if (sPath.ToLower() == sPathName2.ToLower())
                    {
                        if (oModelDoc.Visible)
                            pNeedsInvisible = false;
                        else
                            pNeedsInvisible = true;

                        int iErr = 0;
                        // The stored path of the matching document, not pPath, is activated, so a
                        // file-name match activates the document that is already open.
                        ModelDoc2 oDoc = (ModelDoc2)m_oSwApp.ActivateDoc2(sPathName, true, ref iErr);
                        pNeedsClosing = false;

                        return oDoc;
                    }
                    oModelDoc = (ModelDoc2)oModelDoc.GetNext();
                }

                if (pCompareDirectories)
                {
                    return OpenModel(pPath, pConfiguration, out pNeedsInvisible, out pNeedsClosing, false);
                }
                else
                {
                    // The document type comes from the extension; an unknown extension leaves 0.
                    int iDocType = 0;
                    string sExtension = Path.GetExtension(pPath).ToLower();

                    switch (sExtension)
                    {
                        case ".slddrw":
                        case ".drw":
                            iDocType = (int)swDocumentTypes_e.swDocDRAWING;
                            break;
                        case ".sldprt":
                        case ".prt":
                            iDocType = (int)swDocumentTypes_e.swDocPART;
                            break;
                        case ".sldasm":
                        case ".asm":
                            iDocType = (int)swDocumentTypes_e.swDocASSEMBLY;
                            break;
                    }

                    int iErr = 0;
                    int iWarn = 0;
                    if (File.Exists(pPath))
                    {
                        m_oSwApp.OpenDoc6(pPath, iDocType, 0, pConfiguration, ref iErr, ref iWarn);
                        // After opening, the document is looked up again through the open-document
                        // list with full paths, and pNeedsClosing is then forced to true because
                        // this call opened it.
                        ModelDoc2 oOpenedDoc = OpenModel(pPath, pConfiguration, out pNeedsInvisible, out pNeedsClosing, true);
                        pNeedsClosing = true;
                        return oOpenedDoc;
                    }

                    // A missing file returns null with both out flags false.
                    pNeedsClosing = false;
                    pNeedsInvisible = false;

                    return null;
                }
            }
            catch (Exception oEx)
            {
                pNeedsClosing = false;
                pNeedsInvisible = false;
                PushbuttonPub.log.Err(CLASS_NAME + "OpenModel", null, oEx);
                return null;
            }
        }
        /// <summary>
        /// Stops analytics, detaches events, closes every tracked document without saving, exits
        /// SolidWorks, releases the COM object when this plugin created it, and waits for the
        /// process to end.
        /// </summary>
        public override void QuitApp()
        {
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "QuitApp()");

                if (openedAnalytics)
                {
                    _analytics.Stop();
                }

                LogCallStack("QuitApp");
                if (m_oSwApp != null)
                {
                    DetachSwEvents();
                    // Indexes from the end so that lower indices stay in place if closing a
                    // document removes its entry from m_oNativeDocs.
                    for (int i = (m_oNativeDocs.Count - 1); i >= 0; i--)
                        ((SwNativeDoc)m_oNativeDocs[i]).CloseDoc(false);

                    Process oSWProcess = null;
                    try
                    {
                        // The process is looked up before ExitApp, while it still exists; if
                        // lookup fails the wait below is skipped.
                        oSWProcess = Process.GetProcessById(m_iProcessID);
                    }
                    catch { oSWProcess = null; }

                    m_oSwApp.ExitApp();

                    if (m_oSolidWorksComObject != null)
                        Marshal.ReleaseComObject(m_oSolidWorksComObject);

                    if (oSWProcess != null)
                    {
                        // Compared with TotalMilliseconds, so the wait lasts at most 120000 ms,
                        // which is two minutes, checked every 50 ms.
                        int nMaxSeconds = 120000;
                        DateTime oStartTime = DateTime.Now;

                        while (!oSWProcess.HasExited && (DateTime.Now - oStartTime).TotalMilliseconds < nMaxSeconds)
                        {
                            Thread.Sleep(50);
                        }
                    }
                }
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err("", "", oEx);
            }
            finally
            {
                PushbuttonPub.log.End();
            }
        }

        /// <summary>
        /// Drops the application and document references without closing SolidWorks; does nothing
        /// when no application is attached.
        /// </summary>
        public override void ReleaseApp()
        {
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "ReleaseApp()");

                if (m_oSwApp != null)
                {
                    DetachSwEvents();
                    foreach (SwNativeDoc oDoc in m_oNativeDocs)
                        oDoc.ReleaseDoc();

                    m_oNativeDocs.Clear();
                    m_oNativeApp = null;
                    m_oSwApp = null;
                    m_oSwEventPtr = null;
                }
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err("", "", oEx);
            }
            finally
            {
                PushbuttonPub.log.End();
            }
        }

        /// <summary>
        /// Lists documents whose save flag is set and which have a path; never-saved documents with
        /// an empty path are left out. Returns null when there is no application or on any
        /// exception, rather than an empty list.
        /// </summary>
        public override List<string> GetUnsavedFileList()
        {
            try
            {
                if (m_oSwApp != null)
                {
                    List<string> oFileList = new List<string>();
                    ModelDoc2 oModelDoc = (ModelDoc2)m_oSwApp.GetFirstDocument();
                    while (oModelDoc != null)
                    {
                        if (oModelDoc.GetSaveFlag())
                        {
                            string sPathName = oModelDoc.GetPathName();
                            if (sPathName != null && sPathName != "")
                                oFileList.Add(sPathName);
                        }
                        oModelDoc = (ModelDoc2)oModelDoc.GetNext();
                    }

                    return oFileList;
                }

                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public override bool ResetBatchEnabled()
        {
            m_bInBatch = false;
            return true;
        }

        public override bool SetBatchEnabled()
        {
            m_bInBatch = true;
            return true;
        }

        /// <summary>
        /// Returns the executing assembly's version, or "No Version" if reading it throws; the
        /// constructor writes this value into the log header.
        /// </summary>
        public override string Version()
        {
            string sVersion = "No Version";
            try
            {
                Version oVersion = Assembly.GetExecutingAssembly().GetName().Version;

                sVersion = oVersion.ToString();
            }
            catch (Exception oError)
            {
                PushbuttonPub.log.Err("", "", oError);
            }

            return sVersion;
        }

        /// <summary>
        /// Meters, which matches the value OnTextFormat stores in Data.
        /// </summary>
        public override string DefaultUnit()
        {
            return "m";
        }

        /// <summary>
        /// Reformats a length typed into the text box into the active document's unit and stores
        /// the value in meters in Data. On any failure, including a parse error or no active
        /// document, the text is restored from Buffer. A sender that is not a PushbuttonTextBox is
        /// ignored.
        /// </summary>
        public override void OnTextFormat(object sender)
        {
            PushbuttonTextBox oText;
            try
            {
                oText = (PushbuttonTextBox)sender;
            }
            catch
            {
                return;
            }

            try
            {
                // Element 0 of GetUnits is used as the length unit and element 3 as the default
                // number of decimal places; a non-zero Precision on the text box overrides it.
                short[] nSwUnits = (short[])((ModelDoc2)m_oSwApp.ActiveDoc).GetUnits();
                short nUnit = nSwUnits[0];

                short nPrecision = nSwUnits[3];
                if (oText.Precision != 0) nPrecision = oText.Precision;

                short nIn;

                string sText = oText.Text.Trim();
                if (string.IsNullOrEmpty(sText))
                    return;

                string sExt = "";
                string sChar;
                int iSplit = 0;

                // Scans from the end for the last character that is not a letter A to Z;
                // everything after it is the unit suffix. For "25.4mm" the scan stops at '4', so
                // the suffix is "MM" and the number is "25.4". With no suffix, as in "12", the
                // suffix is empty and the document unit applies. If every character is a letter,
                // iSplit stays 0, parsing fails, and the catch restores Buffer.
                for (int i = sText.Length - 1; i >= 0; i--)
                {
                    sChar = sText.Substring(i, 1).ToUpper();
                    if (sChar[0] < 'A' || sChar[0] > 'Z')
                    {
                        iSplit = i;
                        break;
                    }
                }

                sExt = sText.Substring(iSplit + 1, sText.Length - 1 - iSplit).ToUpper();
                sText = sText.Substring(0, iSplit + 1).Trim();

                double dText = double.Parse(sText);

                // Unrecognised suffixes fall back to the document's own unit.
                if (sExt == "MM" || sExt == "MILLIMETERS" || sExt == "MILLIMETER")
                    nIn = (short)swLengthUnit_e.swMM;
                else if (sExt == "CM" || sExt == "CENTIMETERS" || sExt == "CENTIMETER")
                    nIn = (short)swLengthUnit_e.swCM;
                else if (sExt == "M" || sExt == "METERS" || sExt == "METER")
                    nIn = (short)swLengthUnit_e.swMETER;
                else if (sExt == "IN" || sExt == "INCHES" || sExt == "INCH")
                    nIn = (short)swLengthUnit_e.swINCHES;
                else if (sExt == "FT" || sExt == "FEET")
                    nIn = (short)swLengthUnit_e.swFEET;
                else
                    nIn = nUnit;

                // Worked example: "25.4mm" in an inches document gives dMeters = 25.4 × 0.001 =
                // 0.0254 and dData = 0.0254; displayed text is 0.0254 / 0.0254 = 1, rounded and
                // then given the suffix "in".
                double dMeters = dText * GetConversion(nIn);
                double dData = dMeters / GetConversion((short)swLengthUnit_e.swMETER);

                sText = Math.Round((dMeters / GetConversion(nUnit)), nPrecision).ToString();

                switch (nUnit)
                {
                    case (short)swLengthUnit_e.swMM:
                        sText = sText + "mm";
                        break;
                    case (short)swLengthUnit_e.swCM:
                        sText = sText + "cm";
                        break;
                    case (short)swLengthUnit_e.swMETER:
                        sText = sText + "m";
                        break;
                    case (short)swLengthUnit_e.swINCHES:
                        sText = sText + "in";
                        break;
                    case (short)swLengthUnit_e.swFEET:
                        sText = sText + "ft";
                        break;
                    // Feet-and-inches documents are shown in plain inches, matching GetConversion,
                    // which uses the inch factor for that unit.
                    case (short)swLengthUnit_e.swFEETINCHES:
                        sText = sText + "in";
                        break;
                    default:
                        sText = sText + "m";
                        break;
                }

                oText.Text = sText;
                oText.Buffer = sText;
                oText.Data = dData;
            }
            catch (Exception)
            {
                oText.Text = oText.Buffer;
            }
        }

        /// <summary>
        /// Meters per unit for each length unit; unknown units are treated as meters, a factor of
        /// 1.
        /// </summary>
        private double GetConversion(short unit)
        {
            switch (unit)
            {
                case (short)swLengthUnit_e.swMM:
                    return 0.001;
                case (short)swLengthUnit_e.swCM:
                    return 0.010;
                case (short)swLengthUnit_e.swMETER:
                    return 1;
                case (short)swLengthUnit_e.swINCHES:
                    return 0.0254;
                case (short)swLengthUnit_e.swFEET:
                    return 0.3048;
                case (short)swLengthUnit_e.swFEETINCHES:
                    return 0.0254;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// True only when the active document is a drawing; no active document or any COM error
        /// gives false.
        /// </summary>
        public override bool EnableGetPoint
        {
            get
            {
                try
                {
                    if (((ModelDoc2)m_oSwApp.ActiveDoc).GetType() == (int)swDocumentTypes_e.swDocDRAWING)
                        return true;
                    else
                        return false;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public override string GetProductName()
        {
            return "SolidWorks";
        }

        public override int GetProductYear()
        {
            return productYear;
        }

        #endregion "Supporting Methods"

        #region "Private Members"

        /// <summary>
        /// WhatToPlot set to all tabs lists every sheet in index order; any other value plots just
        /// the current sheet.
        /// </summary>
        private ArrayList GetPlotSheetList(SwNativeDoc swNativeDoc)
        {
            ArrayList oSheetArray = new ArrayList();
            int nWhatToPlot = ((DataHash)m_oGlobalConversionSettings).GetInt("WhatToPlot");
            if (nWhatToPlot == (int)pbWhatToPlot.pbPdfAllTabs)
            {
                for (int x = 0; x < swNativeDoc.SheetCount; x++)
                {
                    oSheetArray.Add(swNativeDoc.GetSheetName(x));
                }
            }
            else
            {
                oSheetArray.Add(swNativeDoc.CurrentSheetName);
            }
            return oSheetArray;
        }

        /// <summary>
        /// pSave true uses CloseDoc and false uses QuitDoc; an empty or null name does nothing and
        /// still returns true.
        /// </summary>
        public bool CloseDoc(string pName, bool pSave)
        {
            try
            {
                if (pName != null && pName != "")
                {
                    if (pSave)
                        m_oSwApp.CloseDoc(pName);
                    else
                        m_oSwApp.QuitDoc(pName);
                }
                return true;
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "CloseDoc()", null, oEx);
                return false;
            }
        }

        internal bool NativeDocExists(ModelDoc2 pDoc)
        {
            return NativeDocSearch(pDoc) != null;
        }

        /// <summary>
        /// Two passes: first by object identity against each wrapper's SwDoc, then by matching
        /// path, or by title when the document has no path, for example a new unsaved document. A
        /// wrapper whose document throws is logged and skipped, so one stale wrapper does not stop
        /// the search.
        /// </summary>
        internal SwNativeDoc NativeDocSearch(ModelDoc2 pDoc)
        {
            foreach (SwNativeDoc oDoc in m_oNativeDocs)
            {
                try
                {
                    if (pDoc == oDoc.SwDoc)
                        return oDoc;
                }
                catch (Exception oEx)
                {
                    PushbuttonPub.log.Err("", "", oEx);
                }
            }

            foreach (SwNativeDoc oDoc in m_oNativeDocs)
            {
                try
                {
                    string sDocPath = pDoc.GetPathName();
                    string sCheckPath = oDoc.SwDoc.GetPathName();

                    string sDocTitle = pDoc.GetTitle();
                    string sCheckTitle = oDoc.SwDoc.GetTitle();

                    if ((sDocPath != "" && sDocPath == sCheckPath) || (sDocPath == "" && sDocTitle == sCheckTitle))
                        return oDoc;
                }
                catch (Exception oEx)
                {
                    PushbuttonPub.log.Err("", "", oEx);
                }
            }

            return null;
        }
        #endregion "Private Members"

        #region "Events"

        /// <summary>
        /// Handles activation of a document with a path. A wrapper with the same cached path is
        /// probed by reading Name; if that throws, the wrapper is re-initialized from the active
        /// document. If no wrapper matched and no batch is running, a new one is created and open
        /// notification is sent. Documents without a path are ignored here.
        /// </summary>
        private int OnModelDocChange()
        {
            ModelDoc2 oModelDoc = (ModelDoc2)m_oSwApp.ActiveDoc;

            string sPath = oModelDoc.GetPathName();

            if (sPath != null && sPath != "")
            {
                bool bFound = false;
                foreach (SwNativeDoc oNativeDoc in m_oNativeDocs)
                {
                    if (oNativeDoc.CachedPathName == sPath)
                    {
                        try
                        {
                            bFound = true;
                            String sTest = oNativeDoc.Name;
                        }
                        catch (Exception)
                        {
                            try
                            {
                                //Maybe if the doc is minimized is causes the cache to become invalid, so re-cache it
                                PushbuttonPub.log.Log("SwPlugin.OnDocChange", "Document Activated From Memory, Re-Initializing Document");
                                oNativeDoc.Initialize(oModelDoc);
                            }
                            catch (Exception oEx)
                            {
                                PushbuttonPub.log.Err("SwPlugin.OnDocChange", "Re-Initialization Failed", oEx);
                            }
                        }
                    }
                }

                if (!bFound && !m_bInBatch)
                {
                    ANativeDoc oNativeDoc = CreateNativeDoc();
                    oNativeDoc.Initialize(oModelDoc);
                    m_oNativeDocs.Add(oNativeDoc);

                    if (sPath != null) 
                        OnDocOpenStub(sPath);
                    else 
                        OnDocOpenStub(oModelDoc.GetTitle());
                }
            }

            return 0;
        }

        /// <summary>
        /// Placeholder handler that does nothing and reports 0.
        /// </summary>
        public int OnDocChange()
        {
            return 0;
        }

        public int OnDocLoad(String docTitle, String docPath)
        {
            return 0;
        }

        /// <summary>
        /// Wraps the new document and reports it as opened by title, since a new document has no
        /// path yet. It then reads the file-properties registry settings and opens the
        /// file-properties tab when the feature, global settings and show-on-new are all enabled
        /// and a template file for this document type exists.
        /// </summary>
        public int OnFileNew(object newDoc, int docType, string templateName)
        {
            SwNativeDoc oDoc = (SwNativeDoc)CreateNativeDoc();
            oDoc.Initialize(newDoc);
            m_oNativeDocs.Add(oDoc);

            OnDocOpenStub(((ModelDoc2)newDoc).GetTitle());

            string sDefaultTemplate = "";
            string sDrawingTemplate = "";
            string sPartTemplate = "";
            string sAssemblyTemplate = "";
            bool bEnableProperties = false;
            bool bEnableGlobal = false;
            bool bUseSame = false;
            bool bDrawEnabled = false;
            bool bPartEnabled = false;
            bool bAssemblyEnabled = false;
            bool bShowOnNew = false;

            try
            {
                // CreateSubKey opens the key, creating it if absent, so the missing-key case
                // yields the defaults below. A stored value that is not "True" or "False" makes
                // bool.Parse throw, which is logged, and later values keep their defaults.
                RegistryKey oKey = Registry.CurrentUser.CreateSubKey(SwNativeDoc.REG_FILE_PROPERTIES);
                if (oKey != null)
                {
                    sDefaultTemplate = (string)oKey.GetValue(KEY_DEFAULT_TEMPLATE, "");
                    sDrawingTemplate = (string)oKey.GetValue(KEY_DRAWING_TEMPLATE, "");
                    sPartTemplate = (string)oKey.GetValue(KEY_PART_TEMPLATE, "");
                    sAssemblyTemplate = (string)oKey.GetValue(KEY_ASSEMBLY_TEMPLATE, "");
                    bEnableProperties = bool.Parse((string)oKey.GetValue("EnableFileProperties", "False"));
                    bEnableGlobal = bool.Parse((string)oKey.GetValue(KEY_ENABLE_GLOBAL_SETTINGS, "False"));
                    bShowOnNew = bool.Parse((string)oKey.GetValue(KEY_SHOW_ON_NEW, "False"));
                    // Unlike the other switches, UseSameForAll defaults to true, so the default
                    // template applies unless per-type templates were turned on.
                    bUseSame = bool.Parse((string)oKey.GetValue(KEY_USE_SAME_TEMPLATE_FOR_ALL, "True"));
                    bDrawEnabled = bool.Parse((string)oKey.GetValue(KEY_DRAWING_ENABLED, "False"));
                    bPartEnabled = bool.Parse((string)oKey.GetValue(KEY_PART_ENABLED, "False"));
                    bAssemblyEnabled = bool.Parse((string)oKey.GetValue(KEY_ASSEMBLY_ENABLED, "False"));
                }
            }
            catch (Exception oError)
            {
                PushbuttonPub.log.Err("", "", oError);
            }

            if (bEnableProperties && bEnableGlobal && bShowOnNew)
            {
                string sTemplate = "";

                // With per-type templates, a disabled type or another document type leaves
                // sTemplate empty, and File.Exists then returns false, so no tab is shown.
                if (bUseSame)
                    sTemplate = sDefaultTemplate;
                else
                {
                    switch (docType)
                    {
                        case (int)swDocumentTypes_e.swDocDRAWING:
                            if (bDrawEnabled)
                                sTemplate = sDrawingTemplate;
                            break;
                        case (int)swDocumentTypes_e.swDocPART:
                            if (bPartEnabled)
                                sTemplate = sPartTemplate;
                            break;
                        case (int)swDocumentTypes_e.swDocASSEMBLY:
                            if (bAssemblyEnabled)
                                sTemplate = sAssemblyTemplate;
                            break;
                    }
                }

                if (File.Exists(sTemplate))
                {
                    // The SolidWorks main window handle is used as the parent for the properties
                    // tab.
                    int iHwnd = ((IFrame)m_oSwApp.Frame()).GetHWnd();
                    m_oPushbuttonPub.GUI.ShowSingleTab(new IntPtr(iHwnd), Mirilix.AltaTia.Properties.Resources.TitleFileProperties);
                }
            }

            return 0;
        }

        /// <summary>
        /// Passes the saved file name on to the shared save notification.
        /// </summary>
        public void OnFileSave(string pFileName)
        {
            OnDocSaveStub(pFileName);
        }
        #endregion "Events"
    }
}
