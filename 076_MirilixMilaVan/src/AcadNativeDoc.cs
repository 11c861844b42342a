using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using SelviDex;

using Acad = Mirilix.Interop.acad;
using System.Windows.Forms;
using System.Drawing.Printing;
using SelviDex.Properties;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Utilities;
using Mirilix.Plugin.Localization;
using System.Collections;
using Mirilix.Core.Brand;
using Mirilix.Core.Utilities.UI;

namespace Mirilix.MilaVan
{
    /// <summary>
    /// Abstract class serves as a starting point for defining 
    /// CAD Natives.
    /// </summary>
    public abstract class AcadNativeDoc : ANativeDoc
    {
        #region Constants
        /// <summary>
        /// Classname for writing out to the log.  Sometimes methods
        /// will use a member instead of calling GetType for performance...
        /// </summary>
        internal const string CLASS_NAME = @"MilaVan." + @"AcadNativeDoc.";
        #endregion

        #region Public Constants
        public const string MODEL_SPACE = "MODEL";
        public const string PAPER_SPACE = "PAPER";

        public const string CURRENT_LAYOUT_TAB = "*CURRENT TAB*";
        public const string LAST_ACTIVE_LAYOUT_TAB = "*LAST ACTIVE LAYOUT*";
        public const string MODEL_LAYOUTS = "Model and Layouts";
        public const string MODEL_LAYOUTS_BY_NAME = "Model and Layouts by Name";
        public const string ALL_LAYOUTS = "All Layouts";
        public const string ALL_LAYOUTS_BY_NAME = "All Layouts by Name";
        public const string ALL_VIEWS = "All Model Views";
        public const string ALL_VIEWS_BY_NAME = "All Views by Name";
        public const string VIEW_PREFIX = "VIEW=";
        public const string PB_ATTRIB_STR = "Att:";
        public const string COMMA = ",";
        public const string ACAD_SUFFIX = " (AutoCAD)";
        #endregion

        #region Static Variables

        // used in .ppd parsing for setting the pipe values of PC3s.
        public static AcadNativeDoc InternalActiveAcadNativeDoc = null;

        #endregion

        #region Attributes
        private Acad.AcadDocument m_oAcadDoc;
        #endregion

        #region Member Variables
        private AcadPlugin m_oAcadPlugin;
        private Acad.AcadLayout m_oActiveLayout;    

        private bool m_bTranslateCoordinatesEnabled;
        private bool m_bIsInitialized;

        private double m_dScale;
        private double m_dXoffset;
        private double m_dYoffset;

        private bool m_bOnClosed;
        #endregion

        #region Construction / Initialization / Destruction

        /// <summary>
        ///	Call this method to create a child object of type
        ///	AcadPageProperties that is expected to extend the
        ///	class AcadPageProperties. 
        /// </summary>
        /// <remarks>
        ///	This method is used to assist in the creation of
        ///	the AcadNativeDoc to force that the PageProperties of
        ///	each instance must extend AcadPageProperties.
        /// </remarks>
        internal abstract AcadPageSetup CreatePageSetup();

        public string CurrentLayout { get; private set; }

        public string CurrentSheet { get; private set; }

        /// <summary>
        /// Prefers FullName, and falls back to Name when FullName is empty, which is the case for
        /// an unsaved drawing. Returns "" for a null document.
        /// </summary>
        public static string GetTheDocName(Acad.AcadDocument pAcadDoc)
        {
            string retStr = "";
            if (pAcadDoc != null)
            {
                retStr = pAcadDoc.Name;

                retStr = pAcadDoc.FullName;

				if (retStr.Length == 0)
				{
					retStr = pAcadDoc.Name;
				}
            }
            return retStr;
        }
        /// <summary>	Constructor. </summary>
        /// <param name="pPlugin">	The plugin. </param>
        public AcadNativeDoc(APlugin pPlugin) : base(pPlugin)
        {
            PushbuttonPub.log.Debug("MilaVan.AcadNativeDoc.AcadNativeDoc()", null);
            m_bIsInitialized = false;
            m_oAcadPlugin = (AcadPlugin) pPlugin;

            m_SelectedPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;

            m_oAcadDoc = null;

            m_dScale = 1.0;
            m_dXoffset = 0.0;
            m_dYoffset = 0.0;
            m_bOnClosed = false;
            m_bTranslateCoordinatesEnabled = false;
        }

        /// <summary> Initialize with a  Autocad Document. </summary>
        /// <param name="pCadDoc">	An Autocad document. </param>
        /// <returns> true if it succeeds, false if it fails. </returns>
        public override bool Initialize(Object pCadDoc)
        {
            bool retVal = true;
            try
            {
                PushbuttonPub.log.Begin("MilaVan.AcadNativeDoc.Initialize()");

                // A full re-init happens only when the document object changes. Refresh passes in
                // the same document, so it only re-initializes the page setup.
                if (this.m_oAcadDoc != (Acad.AcadDocument)pCadDoc)
                {
                    m_bOnClosed = false;
                    // the doc pointer is null do a Full Init
                    string product = m_oAcadPlugin.GetProductName();

                    //  If the AcadDocument exists, Make sure we release it's batch enable - so that we don't get duplicate events.
                    if (m_oAcadPlugin.IsBatchEnabled)
                        ResetBatchEnable();

                    // set our doc pointer...
                    m_oAcadDoc = (Acad.AcadDocument)pCadDoc;

                    // Setup Document Event Handler so we can torch our pointer...
                    if (m_oAcadPlugin.IsBatchEnabled)
                        BatchEnable();
                }

                if (null == m_oPageSetup)
                {
                    m_oPageSetup = CreatePageSetup();
                }

                m_oPageSetup.Initialize(this);

                m_bIsInitialized = true;

                DetermineResetPlotterError();
            }
            catch (Exception exc)
            {
                PushbuttonPub.log.Err(null, null, exc);
                retVal = false;
            }
            finally
            {
                PushbuttonPub.log.End(retVal.ToString());
            }

            PushbuttonPub.log.Log("MilaVan.AcadNativeDoc.Initialize: End");
            return retVal;
        }

        internal virtual void DetermineResetPlotterError()
        {
        }

        /// <summary> Reset a Batch Enable.</summary>
        internal void ResetBatchEnable()
        {
            // Activate events are wired only at batch compatibility level 1 and only for documents
            // that have a FullName. This mirrors BatchEnable, so every += has a matching -=.
            if (PushbuttonPub.BatchCompatibilityLevel == 1)
            {
                if (m_oAcadDoc != null)
                {
                    var doc_name = m_oAcadDoc.FullName;
                    if (string.IsNullOrEmpty(doc_name) == false)
                    {
                        Acad._DAcadDocumentEvents_Event eventLink = (Acad._DAcadDocumentEvents_Event)m_oAcadDoc;
                        eventLink.Activate -= new Acad._DAcadDocumentEvents_ActivateEventHandler(OnDocActivate);
                    }
                }
            }
        }

        /// <summary> Batch Enable.</summary>
        internal void BatchEnable()
        {
            if (PushbuttonPub.BatchCompatibilityLevel == 1)
            {
                if (m_oAcadDoc != null)
                {
                    var doc_name = m_oAcadDoc.FullName;
                    if (string.IsNullOrEmpty(doc_name) == false)
                    {
                        Acad._DAcadDocumentEvents_Event eventLink = (Acad._DAcadDocumentEvents_Event)m_oAcadDoc;
                        eventLink.Activate += new Acad._DAcadDocumentEvents_ActivateEventHandler(OnDocActivate);
                    }
                }
            }
        }

        /// <summary> Executes the document activate action. </summary>
        internal void OnDocActivate()
        {
            m_oAcadPlugin.OnDocActivateStub(this.FullName);
        }

        /// <summary> Executes the document close action. </summary>
        internal void OnDocClose()
        {
            // The guard makes the close callback and ReleaseDoc run at most once per opened
            // document. OpenDoc and Initialize clear it again.
            if (false == m_bOnClosed)
            {
                m_bOnClosed = true;

                m_oPlugin.OnDocCloseStub(this.FullName);

                // Added to release the COM object if we're in batch.
                ReleaseDoc();
            }
        }

        /// <summary> Open a Doc. </summary>
        /// <param name="pNativeApp"> [in,out] The native application. </param>
        /// <param name="pFileName">  Filename of the file. </param>
        /// <returns> true if it succeeds, false if it fails. </returns>
        public override bool OpenDoc(ref Object pNativeApp, string pFileName)
        {
            bool retVal = false;

            try
            {
                PushbuttonPub.log.Begin("MilaVan.AcadNativeDoc.OpenDoc()");
                PushbuttonPub.log.Log(null, "FileName = " + pFileName);

                m_oAcadPlugin.RemoveDWGCheckWarning(pFileName);
                Acad.AcadApplication app = Acad.Utilities.As<Acad.AcadApplication>(pNativeApp);

                // The static reference is valid only while Documents.Open runs, so .ppd parsing
                // during the open can find this document. The finally block always clears it.
                AcadNativeDoc.InternalActiveAcadNativeDoc = this; // static reference needed during Open for .ppd parse...
                Acad.AcadDocument oDoc = app.Application.Documents.Open(pFileName, false, System.Reflection.Missing.Value);

                if (m_oAcadPlugin.IsChildApp)
                {
                    app.WindowState = Acad.AcWindowState.acMin;
                    app.Visible = false;
                }

                // Only the first opened document initializes this object. Later opens leave it
                // bound to its first document.
                if (!m_bIsInitialized && oDoc != null)
                {
                    // this will always be the one we're initializing on the first
                    //  open
                    retVal = Initialize(oDoc);
                }
                m_bOnClosed = false;

                // Returns true once the open succeeds, even if Initialize failed or was skipped.
                return retVal = true;
            }
            catch (Exception exc)
            {
                PushbuttonPub.log.Err(null, "Exception Opening AutoCad drawing!", exc);
                return retVal;
            }
            finally
            {
                AcadNativeDoc.InternalActiveAcadNativeDoc = null;
                PushbuttonPub.log.End(retVal.ToString());

            }
        }
        /// <summary>
        ///     Gets the document. This isn't implemented at this time so just returns false.
        /// </summary>
        /// <param name="pNativeApp">      [in,out] The native application. </param>
        /// <param name="pDoc">            [in,out] The document. </param>
        /// <returns>   true if it succeeds, false if it fails. </returns>
        public override bool GetDoc(ref Object pNativeApp, ref Object pDoc)
        {
            // this is NOT implemented for Autocad
			return false;
        }

        /// <summary>
        /// Given an array of sheet names, plot each one to the active pub doc.  Prints all of the sheets
        /// unless there is an error which would result from bad page setups.
        /// </summary>
        /// <param name="pSheetNames"> [in,out] The sheet names. </param>
        /// <param name="pSilent">     if set to <c>true</c> [p silent]. </param>
        /// <returns>   The result of the last plotted sheet. </returns>
        public override AddToPubDocResultEnu PlotLayoutToPubDoc(
            PubDoc pubDoc, string[] pSheetNames,
            JobOpts pJobOptions, bool pSilent,
            bool pPlotByView, System.Xml.XmlTextWriter pXw, string pOutFile)
        {
            // Plots each named sheet in order and returns the result of the last one. USER_CANCEL
            // is returned before any sheet is plotted if the entity pre-pass is cancelled.
            AddToPubDocResultEnu retVal =  AddToPubDocResultEnu.pbAddToPubDocSuccessful;

            SetDocProperties(pubDoc);

            // The hyperlink/SHX pre-pass and the layout-to-page map run once for the whole list,
            // before the first sheet is plotted.
            ProcessDrawingEntities task = new ProcessDrawingEntities(this, pSheetNames, pSilent);
            if (!task.Process())
            {
                return retVal = AddToPubDocResultEnu.pbUserCancelled;
            }

            foreach (string sheetName in pSheetNames)
            {
                try
                {
                    // Pumps the UI message queue between sheets so the host application stays
                    // responsive during long batches.
                    Application.DoEvents();

                    // Issue #5518: Support >4GB Page Counts
                    if (pXw != null)
                    {
                        pXw.WriteStartElement("DrawingInfo");

                        pXw.WriteStartElement("FileName");
                        pXw.WriteString(WebUtil.BBUrlEncode(System.IO.Path.GetFileName(pOutFile)));
                        pXw.WriteEndElement();
                    }

                    this.CurrentSheet = sheetName;

                    retVal = PlotLayoutToPubDoc(pubDoc, sheetName, pJobOptions, pSilent, pPlotByView, pXw);
                }
                finally
                {
                    // Issue #5518: Support >4GB Page Counts
                    if (pXw != null)
                    {
                        pXw.WriteEndElement();
                    }
                }

                // Negative codes are errors. When plotting by view, a view that can't be plotted
                // is skipped and the loop goes on. Every other error stops the loop and is
                // returned immediately.
                if ((int)retVal < 0)
                {
                    if (pPlotByView && retVal == AddToPubDocResultEnu.pbAcadSetViewFailed)
                    {
                        retVal = AddToPubDocResultEnu.pbAddToPubDocSuccessful;
                        continue;
                    }
                    return retVal;
                }
            }
            return retVal;
        }


        private void SetupHyperlinkAndSHXTransfer(IEnumerable<string> pSheetNames)
        {
            var trasnferHyperlinks = (m_oAcadPlugin.GlobalConversionSettings as DataHash).GetBool("TransferHyperLinks");
            var transferSHX = (m_oAcadPlugin.GlobalConversionSettings as DataHash).GetBool("TransferSHXFonts");

            if (trasnferHyperlinks && m_oAcadPlugin.Operator != null)
            {
                m_oAcadPlugin.Operator.ProcessHyperLinks();
            }

            if (transferSHX && m_oAcadPlugin.Operator != null)
            {
                m_oAcadPlugin.Operator.ProcessSHXText();
            }

            if (!m_oAcadPlugin.IsBatchEnabled)
                BuildLayoutMapping(pSheetNames);           
        }

        private void BuildLayoutMapping(IEnumerable<string> acadLayoutsArr)
        {
            var trasnferHyperlinks = (m_oAcadPlugin.GlobalConversionSettings as DataHash).GetBool("TransferHyperLinks");
            var transferSHX = (m_oAcadPlugin.GlobalConversionSettings as DataHash).GetBool("TransferSHXFonts");

            if (trasnferHyperlinks || transferSHX)
            {
                // The map is rebuilt from scratch for every run, and only when hyperlink or SHX
                // transfer is turned on.
                m_oAcadPlugin.LayoutMap.Clear();

                m_oAcadPlugin.LayoutMap.Layouts.AddRange(acadLayoutsArr);

                // Page numbers start at 1 and follow the order of the sheet list. A duplicate
                // layout name makes Dictionary.Add throw.
                int pgNum = 1; // 1 based page numbers
                foreach (string loName in acadLayoutsArr)
                {
                    m_oAcadPlugin.LayoutMap.LayoutToPageNumber.Add(loName, pgNum);
                    m_oAcadPlugin.LayoutMap.PageNumberToLayout.Add(pgNum, loName);
                    ++pgNum;
                }
            }
        }

        /// <summary>   Plot layout to pub document. </summary>
        /// <param name="pSheetName">   Name of the sheet. </param>
        /// <param name="pJobOptions">  Options for controlling the job. </param>
        /// <param name="Silent">       true to silent. </param>
        /// <param name="PlotByView"> </param>
        /// <returns>   Zero if it succeeds, else error code. </returns>
        private AddToPubDocResultEnu PlotLayoutToPubDoc(PubDoc pubDoc, string pSheetName,
             JobOpts pJobOptions, bool Silent, bool PlotByView, System.Xml.XmlTextWriter pXw)
        {
            AddToPubDocResultEnu iOutCode = AddToPubDocResultEnu.pbAddToPubDocSuccessful;

            PushbuttonPub.log.Begin("MilaVan.AcadNativeDoc.PlotLayoutToPubDoc()");

            try
            {
                PushbuttonPub.log.Log(null, pSheetName + ", " + Silent.ToString());

                //Verify the validity of the PS driver            
                if (m_oAcadPlugin.VerifyPsPrinter() == false)
                {
                    if (!Silent)
                    {
                        PushbuttonPub.MsgBox(m_oAcadPlugin.Hwnd, 
                            CoreLoc.Translated.MSG_ERR_PS_DRIVER_NOT_FOUND);
                    }
                    PushbuttonPub.log.Err(null, "AcadPlugin.VerifPSPrinter failed!", null);
                    return iOutCode = AddToPubDocResultEnu.pbAcadPsPrinterDriverNotAvail;
                }

                Acad.AcadLayout oLayout = null;
                try
                {
                    // A "VIEW=" name always forces plot-by-view, whatever the caller passed in,
                    // and the prefix is stripped from the name.
                    if( pSheetName.StartsWith(VIEW_PREFIX))
                    {
                        pSheetName = pSheetName.Substring(VIEW_PREFIX.Length);
                        PlotByView = true;
                    }

                    if (!PlotByView)
                    {
                        // An empty name or either of the special tab names resolves to the active
                        // layout. For the last-active choice, paper space is switched on first so
                        // that the active layout is a paper layout.
                        if (pSheetName == "" ||
                            pSheetName.ToUpper() == CURRENT_LAYOUT_TAB ||
                            pSheetName.ToUpper() == LAST_ACTIVE_LAYOUT_TAB)
                        {
                            if (pSheetName.ToUpper() == LAST_ACTIVE_LAYOUT_TAB)
                            {
                                m_oAcadDoc.ActiveSpace = Acad.AcActiveSpace.acPaperSpace;
                            }

                            oLayout = m_oAcadDoc.Layouts.Item(m_oAcadDoc.ActiveLayout.Name);
                            m_oAcadDoc.ActiveLayout = oLayout;

                            pSheetName = oLayout.Name;
                        }
                        else
                        {
                            oLayout = m_oAcadDoc.Layouts.Item(pSheetName);
                            m_oAcadDoc.ActiveLayout = oLayout;
                        }

                        // Any layout other than Model is plotted from paper space with MSpace off,
                        // so the plot isn't limited to a viewport.
                        if (String.Compare(oLayout.Name, "Model", true) != 0)
                        {
                            m_oAcadDoc.ActiveSpace = Acad.AcActiveSpace.acPaperSpace;
                            m_oAcadDoc.MSpace = false;
                        }
                    }
                    else
                    {
                        // Views are always plotted through the Model layout.
                        oLayout = m_oAcadDoc.Layouts.Item("Model");
                        m_oAcadDoc.ActiveLayout = oLayout;
                    }
                }
                catch (Exception exc)
                {
                    PushbuttonPub.log.Err(null, null, exc);
                    return iOutCode = AddToPubDocResultEnu.pbLayoutNotExist;
                }

                CurrentLayout = oLayout.Name;


                // Get the page settings for the plotter
                AcadPageSetup originalApplPageSetup = (AcadPageSetup)m_oPageSetup;

                // tempPgStgs holds the plotter defaults. It replaces the chosen setup when that
                // setup isn't initialized or UsePageSetup is off, and in the finally block it is
                // restored and saved back to the active layout.
                AcadPageSetup tempPgStgs = CreatePageSetup();
                try
                {
                    if (!tempPgStgs.Initialize(this, pbPageSetupTypeEnu.pbNativePageSetup))
                    {
                        if (!Silent)
                        {
                            PushbuttonPub.MsgBox(m_oAcadPlugin.Hwnd, 
                                CoreLoc.Translated.StrErrModelPageSetup);
                        }

                        // A failed Initialize only aborts the plot when the object stayed
                        // uninitialized. A partial failure shows the message and carries on.
                        if (false == tempPgStgs.IsInitiallized)
                            return iOutCode = AddToPubDocResultEnu.pbNativePlotSettingsNotExist;
                    }

                    if (!m_oAcadPlugin.AcadSetPrefs(Silent))
                    {
                        return iOutCode = AddToPubDocResultEnu.pbAcadSetPlotterSearchFolderFailed;
                    }

                    PushbuttonPub.log.Log(null, "Use " + originalApplPageSetup.PageSetupType.ToString() + 
                        " page setup for " + pSheetName);

                    if (originalApplPageSetup.IsInitiallized == false ||
                        // Issue #3374: Ignore Page Rotation is Broken  Use page settings is false
                        (originalApplPageSetup as DataHash).GetBool("UsePageSetup") == false)
                    {
                        originalApplPageSetup = tempPgStgs;
                    }

                    if (!Silent && originalApplPageSetup.PageSizeFound == false)
                    {
                        if (!originalApplPageSetup.ShowPageSizeSelection(
                                                    m_oPlugin.Hwnd))
                        {
                            return iOutCode = AddToPubDocResultEnu.pbUserCancelled;
                        }
                    }


                    if (!originalApplPageSetup.UpdateApplicationPageSetup(this))
                    {
                        DialogResult confirm = PushbuttonPub.MsgBox(m_oAcadPlugin.Hwnd, 
                            CoreLoc.Translated.MSG_ERR_UNABLE_TO_APPLY_PAGE_SETUP);

                        // In silent mode the MsgBox result is still read, but Abort is only acted
                        // on when not silent, so silent runs continue with the unapplied setup.
                        if (DialogResult.Abort == confirm && !Silent)
                        {
                            return iOutCode = AddToPubDocResultEnu.pbRuntimeError;
                        }
                    }

                    // - Autocad 2010+ WA, DWF on, Default Printer has been deleted.  
                    // - Methodolgoy
                    //   - Add the printer config name to the page setup object - SAVE PAGE SETUP will first look for this, and then fall back on Mirilix Printer if it's invalid.

                    // This prevents Autocad from crashing out on PlotToFile.    
                    (originalApplPageSetup as DataHash).Set("ConfigName",
                    m_oAcadPlugin.GetMirilixPrinter());
                    int saveResult = originalApplPageSetup.SaveNativePageSetup(m_oAcadPlugin.Hwnd,
                        oLayout, PlotByView, Silent, false, 
                        m_oAcadPlugin.GetAutocadVersion());

                    switch (saveResult)
                    {
                        case AcadPageSetup.ERR_UNABLE_TO_CONFIGURE_PAGE_SETTINGS:
                            return iOutCode = AddToPubDocResultEnu.pbRuntimeError;
                        case AcadPageSetup.ERR_USERCANCEL:
                            return iOutCode = AddToPubDocResultEnu.pbUserCancelled;
                        case AcadPageSetup.ERR_NO_PLOTTERS:
                            if (!Silent)
                            {
                                PushbuttonPub.MsgBox(m_oAcadPlugin.Hwnd,
                                    CoreLoc.Translated.MSG_ERR_FAILED_NO_PLOTTERS);
                            }
                            return iOutCode = AddToPubDocResultEnu.pbAcadSetPlotterFailed;
                        case AcadPageSetup.ERR_MEDIA_NO_EXIST:
                            if (!Silent)
                            {
                                PushbuttonPub.MsgBox(m_oAcadPlugin.Hwnd,
                                    CoreLoc.Translated.MSG_ERR_MEDIA_NO_EXIST);
                            }
                            return iOutCode = AddToPubDocResultEnu.pbAcadSetMediaFailed;
                        case AcadPageSetup.ERR_VIEW_NOT_LAYOUT:
                            if (!Silent)
                            {
                                PushbuttonPub.MsgBox(m_oAcadPlugin.Hwnd,
                                    CoreLoc.Translated.MSG_ERR_VIEW_NOT_LAYOUT);
                            }
                            return iOutCode = AddToPubDocResultEnu.pbAcadSetViewFailed;
                        // A missing view is reported with its own message but returns the same
                        // code as a view that isn't a layout, so the caller's plot-by-view skip
                        // covers both cases.
                        case AcadPageSetup.ERR_VIEW_NOT_EXIST:
                            if (!Silent)
                            {
                                PushbuttonPub.MsgBox(m_oAcadPlugin.Hwnd,
                                    CoreLoc.Translated.MSG_ERR_VIEW_NOT_EXIST);
                            }
                            return iOutCode = AddToPubDocResultEnu.pbAcadSetViewFailed;
                        default:
                            break;
                    }

                    if (PlotByView)
                    {
                        try
                        {
                            oLayout.ViewToPlot = pSheetName;
                            oLayout.PlotType = Acad.AcPlotType.acView;
                        }
                        catch (Exception exc)
                        {
                            PushbuttonPub.log.Err(null, null, exc);
                            return iOutCode = AddToPubDocResultEnu.pbAcadSetViewFailed;
                        }
                    }

                    // Set input filename for job options
                    double paperWidth = 0.0;
                    double paperHeight = 0.0;

                    oLayout.GetPaperSize(out paperWidth, out paperHeight);

                    // millimeters are units of measure in which paper is measured out...
                    paperWidth = paperWidth / 25.4 * 72;
                    paperHeight = paperHeight / 25.4 * 72;

                    String tempFilename = pubDoc.GetTempPsFileName();
                    if (m_oAcadPlugin.DWFEnabled)
                    {
                        tempFilename += ".dwf";
                    }
                    else
                    {
                        tempFilename += ".ps";
                    }

                    PushbuttonPub.log.Log(null, "Temp File Name : " + tempFilename);
                    try
                    {
                        Application.DoEvents();
                        bool iRetVal = false;

                        Acad.AcadPlot acadPlot = m_oAcadDoc.Plot;
                        // QuietErrorMode keeps AutoCAD from showing modal error dialogs during
                        // PlotToFile.
                        acadPlot.QuietErrorMode = true;

                        iRetVal = acadPlot.PlotToFile(tempFilename, System.Reflection.Missing.Value);

                        // A false result from PlotToFile is reported as a user cancel, not as an
                        // error.
                        if (!iRetVal)
                        {
                            return iOutCode = AddToPubDocResultEnu.pbUserCancelled;
                        }

                        // Issue #5518: Support >4GB Page Counts
                        //  When the PS REs get to be so big that they encapsulate an entire Autocad PS file 
                        //  (i.e. > 4.07GB) - then the seek amount in PS2PDf needs to be so large 
                        //  that We have to roll our own rather than let the DSC dictate what to seek.
                        if (pXw != null)
                        {
                            pXw.WriteStartElement("SheetName");
                            pXw.WriteString(WebUtil.BBUrlEncode(m_oAcadDoc.ActiveLayout.Name));
                            pXw.WriteEndElement();
                            pXw.WriteStartElement("SheetView");
                            pXw.WriteString(WebUtil.BBUrlEncode(m_oAcadDoc.ActiveLayout.ViewToPlot));
                            pXw.WriteEndElement();
                            pXw.WriteStartElement("Width");
                            // Width and Height are written in inches (points/72) with one decimal
                            // place. For example, 841.9 pt becomes "11.7".
                            double width = paperWidth / 72d;
                            pXw.WriteString(width.ToString("0.0", PushbuttonPub.NFI));
                            pXw.WriteEndElement();
                            pXw.WriteStartElement("Height");
                            double height = paperHeight / 72d;
                            pXw.WriteString(height.ToString("0.0", PushbuttonPub.NFI));
                            pXw.WriteEndElement();
                        }

                    }
                    catch (Exception exc)
                    {
                        PushbuttonPub.log.Err(null, null, exc);

                        return iOutCode = AddToPubDocResultEnu.pbRuntimeError;
                    }
                    int error = 0;
                    pJobOptions.Height = paperHeight;
                    pJobOptions.Width = paperWidth;

                    // The rotation comes from the page setup actually used for the plot, which may
                    // be the plotter defaults.
                    pJobOptions.Orient = (originalApplPageSetup as DataHash).GetInt("PlotRotation");
                    if ((m_oAcadPlugin.GlobalConversionSettings as DataHash).GetBool("LayoutAsPageLabel"))
                    {
                        // The layout name is passed as the page label only when LayoutAsPageLabel
                        // is on. The fourth argument is 1 when the Heidi PS driver is in use,
                        // otherwise 0.
                        error = pubDoc.AddPage(tempFilename, 1, pJobOptions.Copy(), 
                            AcadPageSetup.UseHeidiPSDriver() ? 1 : 0, pSheetName);
                    }
                    else
                    {
                        error = pubDoc.AddPage(tempFilename, 1, pJobOptions.Copy(), 
                            AcadPageSetup.UseHeidiPSDriver() ? 1 : 0);
                    }

                    if (error != 0)
                    {
                        PushbuttonPub.log.Err(null, "FAILED TO ADD PS TO PUB DOC = " + 
                            error.ToString(), null);

                        string sMsg = string.Format(CoreLoc.Translated.MSG_ERR_UNKNOWN_ERROR_PbPDFDynamicAcad,
                            string.Format(CoreLoc.Translated.ErrorUnknown,
                            CoreLoc.Translated.SupportEmail));

                        if (!Silent && DialogResult.OK == PushbuttonPub.MsgBox(m_oAcadPlugin.Hwnd, sMsg))
                        {
                            PushbuttonPub.ShowLog();
                        }
                        return iOutCode = AddToPubDocResultEnu.pbRuntimeError;
                    }

                    // If the offsets can't be worked out, the page is still added, but entity
                    // processing and the add-page callback are skipped.
                    if (SetupPageOffsets())
                    {
                        AcadProcessBlockEntities acadEntities =
                           new AcadProcessBlockEntities(this, Silent);

                        if (!acadEntities.process(pubDoc, oLayout.Block.Name))
                        {
                            return iOutCode = AddToPubDocResultEnu.pbUserCancelled;
                        }

                        m_oPlugin.OnAddPageStub(pubDoc, oLayout.Name, Silent);

                        // Translation is turned off after each sheet so that offsets from this
                        // sheet can't leak into the next.
                        m_bTranslateCoordinatesEnabled = false;
                    }

                    return AddToPubDocResultEnu.pbAddToPubDocSuccessful;
                }
                catch (Exception exc)
                {
                    PushbuttonPub.log.Err(null, null, exc);
                    return iOutCode = AddToPubDocResultEnu.pbRuntimeError;
                }
                finally
                {
                    // Reset the page setups back to original values
                    PushbuttonPub.log.Log(null, "Reset page setup");

                    String report;
                    report = string.Format(CoreLoc.Translated.MSG_ERR_NO_RESET_PLOTTER_FOLDER, 
                        m_oAcadDoc.Application.Preferences.Files.PrinterConfigPath);
                    // Preferences are reset on every exit path, and a failure is reported only
                    // when not silent.
                    if (!m_oAcadPlugin.AcadResetPrefs() && Silent == false)
                    {
                        PushbuttonPub.MsgBox(m_oAcadPlugin.Hwnd, report);
                    }

                    // Batch mode always suppresses the dialogs from the restore step, even if the
                    // caller asked for non-silent mode.
                    if (epbPluginMode.BATCH == m_oPlugin.PluginMode)
                    {
                        Silent = true;
                    }

                    int error = 0;
                    if (tempPgStgs.IsInitiallized)
                    {
                        tempPgStgs.Restore();
                        // The restore saves to whichever layout is active now, which is the
                        // sheet's layout set above.
                        error = tempPgStgs.SaveNativePageSetup(m_oAcadPlugin.Hwnd, 
                            m_oAcadDoc.ActiveLayout, false, Silent, true, 
                            m_oAcadPlugin.GetAutocadVersion());                      
                    }

                    // The MEDIA_NO_EXIST notice stays shown unless the user answers No, which
                    // stores "1" and hides it in later runs.
                    if (error == AcadPageSetup.ERR_MEDIA_NO_EXIST && !Silent &&
                        AcadConversionSettings.GetGlobalSetting("NoShowAcad2000PlotterMsg", "0") == "0")
                    {
                        if (DialogResult.No == 
                            PushbuttonPub.MsgBox(m_oAcadPlugin.Hwnd, 
                            CoreLoc.Translated.MSG_ERR_ACAD2000_PLOTS))
                        {
                            AcadConversionSettings.SetGlobalSetting(
                                "NoShowAcad2000PlotterMsg", "1");
                        }
                        else
                        {
                            AcadConversionSettings.SetGlobalSetting(
                                "NoShowAcad2000PlotterMsg", "0");
                        }
                    }
                }
            }
            finally
            {
                PushbuttonPub.log.End(((int)iOutCode).ToString() + " : " + iOutCode.ToString());
                PushbuttonPub.log.Log("", "");
            }
        }

        /// <summary>   Draw window rectangle. </summary>
        private void DrawWindowRec()
        {
            double[] LL = new double[3];
            double[] UL = new double[3];
            double[] UR = new double[3];
            double[] LR = new double[3];

            object varLowerLeft, varUpperRight;

            m_oAcadDoc.ActiveLayout.GetWindowToPlot(out varLowerLeft, out varUpperRight);

            List<double> dllLowerLeft = new List<double>((double[])varLowerLeft);
            List<double> dllUpperRight = new List<double>((double[])varUpperRight);

            double offset = 0.0;

            // offset is 0, so the four corners are exactly the plot window. UL and UR swap the
            // roles of the two points, but together the four lines still close the rectangle.
            LL[0] = dllLowerLeft[0] - offset;
            LL[1] = dllLowerLeft[1] - offset;
            LL[2] = 0.0;

            UL[0] = dllUpperRight[0] + offset;
            UL[1] = dllLowerLeft[1] - offset;
            UL[2] = 0.0;

            UR[0] = dllLowerLeft[0] - offset;
            UR[1] = dllUpperRight[1] + offset;
            UR[2] = 0.0;

            LR[0] = dllUpperRight[0] + offset;
            LR[1] = dllUpperRight[1] + offset;
            LR[2] = 0.0;

            // just draw the lines...
            m_oAcadDoc.PaperSpace.AddLine(LL, UL);
            m_oAcadDoc.PaperSpace.AddLine(UL, LR);
            m_oAcadDoc.PaperSpace.AddLine(LR, UR);
            m_oAcadDoc.PaperSpace.AddLine(UR, LL);

            // refresh the screen rendering...
            m_oAcadDoc.Regen(Acad.AcRegenType.acAllViewports);

            // this is a very poor way to let the doc render, but it's the only
            //  way to ensure that plot to file works...
            int x = 0;
            // Waits about 10 seconds (100 x 100 ms) while pumping messages so the regen finishes
            // before PlotToFile.
            while (x < 100)
            {
                x++;
                // let the screen render...
                Application.DoEvents();
                System.Threading.Thread.Sleep(100);
            }
        }

        /// <summary>   Closes the doc. </summary>
        /// <param name="pSave">    true to save. </param>
        /// <returns>   true if it succeeds, false if it fails. </returns>
        public override bool CloseDoc(bool pSave)
        {
            bool lRet = true;
            try
            {
                PushbuttonPub.log.Begin("MilaVan.AcadNativeDoc.CloseDoc()");

                if (null != m_oAcadDoc)
                {
                    // If the AcadDocument exists, Make sure we release it's batch enable - so that we don't get duplicate events.
                    ResetBatchEnable();

                    OnDocClose();

                    m_oAcadDoc.Close(pSave, System.Reflection.Missing.Value);
                }

                return true;
            }
            catch (Exception exc)
            {
                PushbuttonPub.log.Err(null, null, exc);
                return lRet = false;
            }
            finally
            {
                PushbuttonPub.log.End(lRet.ToString());
            }
        }

        /// <summary>   Releases the doc. </summary>
        /// <returns>   true if it succeeds, false if it fails. </returns>
        public override bool ReleaseDoc()
        {
            // remove this native doc from the hash in acadPlugin...
            m_oAcadPlugin.ReleaseDoc(this);
            return true;
        }

        /// <summary>   Executes the Autocad commandline command. </summary>
        /// <param name="pCmd">     The command. </param>
        /// <param name="pArgs">    argc. </param>
        /// <returns>   true if it succeeds, false if it fails. </returns>
        public override bool ExeCmd(string pCmd, string pArgs)
        {
            try
            {
                PushbuttonPub.log.Begin("MilaVan.AcadNativeDoc.ExeCmd()");

                String cmd = pCmd.ToUpper();

                // Added audit, for CASE 5237, So an option can be provided in PbPDF Dynamic Autocad -> Advanced Options 
                //   to Utilize 'audit' on each file converted by Autocad.

                // pArgs == writeAudit flag (True or false)
                //  1 = True
                //  0 = False
                if (cmd == "AUDIT")
                {
                    PushbuttonPub.log.Debug(null, "Audit");
                    if (null != m_oAcadDoc && null != pArgs)
                    {                        
                        m_oAcadDoc.AuditInfo(pArgs.ToUpper() == "TRUE");
                    }
                    else
                    {
                        PushbuttonPub.log.Debug(null, "Audit NULL REFERECE");
                    }
                }

                return true;
            }
            catch (Exception exc)
            {
                PushbuttonPub.log.Err(null, null, exc);
                return false;
            }
            finally
            {
                PushbuttonPub.log.End(null);
            }
        }

        /// <summary>   Filter sheets. </summary>
        /// <param name="pSheetFilter"> Filter for the sheet. </param>
        /// <returns>   A List&lt;string&gt; </returns>
        public override List<string> FilterSheets(string pSheetFilter)
        {
            List<string> outputList = new List<string>();

            if (pSheetFilter == "" || pSheetFilter == null ||
                pSheetFilter == ALL_LAYOUTS_BY_NAME ||
                pSheetFilter == ALL_LAYOUTS)
            {
                // we skip model space...
                for (int sheet = 1; sheet < SheetCount; sheet++ )
                {
                    // map the plotted name with PbDataBasic convention...
                    outputList.Add(GetSheetName(sheet));
                }
            }
            else if (pSheetFilter == MODEL_LAYOUTS ||
                     pSheetFilter == MODEL_LAYOUTS_BY_NAME)
            {
                for (int sheet = 0; sheet < SheetCount; sheet++)
                {
                    outputList.Add(GetSheetName(sheet));
                }
            }
            else if (pSheetFilter == ALL_VIEWS ||
                     pSheetFilter == ALL_VIEWS_BY_NAME)
            {
                // We can't sort on the SheetPrefix, because of the driver = ALL LAYOUTS
                //  so we recreate the names for all views, and sort using the 
                //  lexical sorter...
                List<string> viewsArray =
                    (m_oPageSetup as DataHash).Get("Views") as List<string>;

                outputList.AddRange(
                    from string view in viewsArray
                    select VIEW_PREFIX + view);
            }
            else
            {
                // Any other filter is taken as a single layout or view name.
                outputList.Add(pSheetFilter);
            }

            return outputList;
        }

        /// <summary>   Query the sheet count. </summary>
        /// <value> The sheet count. </value>
        public override int SheetCount
        {
            get
            {
                if (m_oAcadDoc != null)
                {
                    if (m_oAcadDoc.Layouts != null)
                    {
                        return m_oAcadDoc.Layouts.Count;
                    }
                }
                return 0;
            }
        }

        /// <summary>   Gets the name of the sheet. </summary>
        /// <param name="pSheetNum">    Number of sheets. </param>
        /// <returns>   The sheet name. </returns>
        public override string GetSheetName(int pSheetNum)
        {
            try
            {
                foreach (Acad.AcadLayout layout in m_oAcadDoc.Layouts)
                {
                    // Returns "" when no layout has that tab order or the lookup fails.
                    if (pSheetNum == layout.TabOrder)
                    {
                        return layout.Name;
                    }
                }
            }
            catch (Exception)
            {
            }
            return "";
        }

        /// <summary>   Query the current sheet name. </summary>
        /// <value> The name of the current sheet. </value>
        public override string CurrentSheetName
        {
            get
            {
                try
                {
                    return m_oAcadDoc.ActiveLayout.Name;
                }
                catch (Exception exc)
                {
                    PushbuttonPub.log.Err("MilaVan.AcadNativeDoc.CurrentSheetName", "GET", exc);
                    return "";
                }
            }
            set
            {
                try
                {
                    // The wildcard and filter names aren't real layouts, so the setter ignores
                    // them. Only a real layout name changes the active layout.
                    if (value == CURRENT_LAYOUT_TAB ||
                        value == MODEL_LAYOUTS ||
                        value == ALL_VIEWS_BY_NAME ||
                        value == MODEL_LAYOUTS_BY_NAME ||
                        value == ALL_LAYOUTS ||
                        value == ALL_LAYOUTS_BY_NAME ||
                        value == ALL_VIEWS ||
                        value == "" ||
                        value.StartsWith(VIEW_PREFIX) ||
                        value.ToUpper() == CURRENT_LAYOUT_TAB)
                    {
                        // skip setting
                    }
                    else if (value.ToUpper() == LAST_ACTIVE_LAYOUT_TAB)
                    {
                        m_oAcadDoc.ActiveSpace = Acad.AcActiveSpace.acPaperSpace;
                    }
                    else
                    {
                        m_oAcadDoc.ActiveLayout = m_oAcadDoc.Layouts.Item(value);
                    }
                }
                catch (Exception exc)
                {
                    PushbuttonPub.log.Err(
                        "MilaVan.AcadNativeDoc.CurrentSheetName",
                        "SET : " + value, exc);
                }
            }


        }

        /// <summary>   Gets the Autocad plugin. </summary>
        internal AcadPlugin AutocadPlugin
        {
            get { return m_oAcadPlugin; }
        }

        /// <summary>   Query the current page type. </summary>
        /// <value> The type of the current page. </value>
        public override string CurrentPageType
        {
            get
            {
                switch (m_oAcadDoc.ActiveSpace)
                {
                    case Acad.AcActiveSpace.acPaperSpace:
                        return PAPER_SPACE;
                    case Acad.AcActiveSpace.acModelSpace:
                        return MODEL_SPACE;
                    default:
                        return "";
                }
            }
        }

        /// <summary>   Gets the Autocad document. </summary>
        public Mirilix.Interop.acad.AcadDocument AcadDoc
        {
            get { return m_oAcadDoc; }
        }


        /// <summary>   Query the window state. </summary>
        /// <value> State of the window. </value>
        public override PbWindowStateEnu WindowState
        {
            get
            {
                PbWindowStateEnu iWinState = PbWindowStateEnu.pbNorm;
                if (m_oAcadDoc != null)
                {
                    switch (m_oAcadDoc.WindowState)
                    {
                        case Acad.AcWindowState.acMax:
                            iWinState = PbWindowStateEnu.pbMax;
                            break;
                        case Acad.AcWindowState.acMin:
                            iWinState = PbWindowStateEnu.pbMin;
                            break;
                        case Acad.AcWindowState.acNorm:
                            iWinState = PbWindowStateEnu.pbNorm;
                            break;
                    }
                }

                return iWinState;
            }
            set
            {
                if (m_oAcadDoc != null)
                {
                    switch (value)
                    {
                        case PbWindowStateEnu.pbMax:
                            m_oAcadDoc.WindowState = Acad.AcWindowState.acMax;
                            break;
                        case PbWindowStateEnu.pbMin:
                            m_oAcadDoc.WindowState = Acad.AcWindowState.acMin;
                            break;
                        case PbWindowStateEnu.pbNorm:
                            m_oAcadDoc.WindowState = Acad.AcWindowState.acNorm;
                            break;
                    }
                }
            }
        }

        /// <summary>   Query the full path of the doc. </summary>
        /// <value> The full pathname of the file. </value>
        public override string FullName
        {
            get
            {
                return AcadNativeDoc.GetTheDocName(m_oAcadDoc);
            }
        }

        /// <summary>   Name of the file. </summary>
        /// <value> The name. </value>
        public override string Name
        {
            get
            {
                return m_oAcadDoc.Name;
            }
        }

        /// <summary>   Query if this doc is active. </summary>
        /// <value> true if this object is active, false if not. </value>
        public override bool IsActive
        {
            get
            {
                return (m_oAcadDoc != null && m_oAcadDoc.Active);
            }
        }

        /// <summary>   Refreshes this object. </summary>
        /// <returns>   true if it succeeds, false if it fails. </returns>
        public override bool Refresh()
        {
            return Initialize(m_oAcadDoc);
        }

        /// <summary>   Gets a point drawn on the autocad doc. </summary>
        /// <param name="pXpos">    [out] The xpos. </param>
        /// <param name="pYpos">    [out] The ypos. </param>
        /// <param name="pLayout">  The layout. </param>
        /// <returns>   true if it succeeds, false if it fails. </returns>
        public override bool GetPoint(out double pXpos, out double pYpos, string pLayout)
        {

            pXpos = 0;
            pYpos = 0;

            try
            {
                double[] varPoint = new double[3];

                ActivateLayout(pLayout);

                // see if we have to get a model space point
                // paper space layout has modelType = false
                if (!m_oAcadDoc.ActiveLayout.ModelType)
                {
                    m_oAcadDoc.MSpace = false;
                }

                varPoint = (double[])
                    m_oAcadDoc.Utility.GetPoint(
                        System.Reflection.Missing.Value,
                        "Enter a point: ");

                // A missing or non-3D point, for example when the user cancels, returns false with
                // both outputs at 0.
                if (varPoint == null || varPoint.Length != 3)
                {
                    return false;
                }

                pXpos = (double)varPoint[0];
                pYpos = (double)varPoint[1];
            }
            catch (Exception exc)
            {
                PushbuttonPub.log.Err("MilaVan.AcadNativeDoc.GetPoint()",
                    null, exc);

                return false;
            }

            return true;
        }

        /// <summary>   Gets a signature window. </summary>
        /// <param name="pX1">          [out] The x coordinate of 1st pt. </param>
        /// <param name="pY1">          [out] The y coordinate of 1st pt. </param>
        /// <param name="pX2">          [out] The x coordinate of 2nd pt. </param>
        /// <param name="pY2">          [out] The y coordinate of 2nd pt. </param>
        /// <param name="pImage">       The image. </param>
        /// <param name="pHotSpot">     The hot spot. </param>
        /// <param name="pScaleBitmap"> true to scale bitmap. </param>
        /// <param name="pBitmapScale"> The bitmap scale. </param>
        /// <param name="sLayout">      The sheet name. </param>
        /// <returns>   true if it succeeds, false if it fails. </returns>
        public override bool GetRectangle(out double pX1, out double pY1, out double pX2, out double pY2,
            Object pImage, Object pHotSpot, bool pScaleBitmap, double pBitmapScale, string sLayout)
        {
            return GetSignatureWindow(out pX1, out pY1, out pX2, out pY2, sLayout);
        }

        /// <summary>   Gets the signature window. </summary>
        /// <param name="pX1">      [out] The x coordinate of 1st pt. </param>
        /// <param name="pY1">      [out] The y coordinate of 1st pt. </param>
        /// <param name="pX2">      [out] The x coordinate of 2nd pt. </param>
        /// <param name="pY2">      [out] The y coordinate of 2nd pt. </param>
        /// <param name="pLayout">  The layout. </param>
        /// <returns>   true if it succeeds, false if it fails. </returns>
        private bool GetSignatureWindow(out double pX1, out double pY1, out double pX2, out double pY2, string pLayout)
        {
            pX1 = 0.0;
            pX2 = 0.0;
            pY1 = 0.0;
            pY2 = 0.0;

            try
            {
                double[] varLowerLeft = new double[3];
                double[] varUpperRight = new double[3];                                

                // We have to get the coords in the model - the transorm
                // is inappropriate, because it uses the CAD Coordinate System...
                GetWindowCoordinates(pLayout, out varLowerLeft, out varUpperRight);

                AssignCoordinates(out pX1, out pY1, out pX2, out pY2, varLowerLeft, varUpperRight);
            }
            catch (Exception exc)
            {
                PushbuttonPub.log.Err("MilaVan.AcadNativeDoc.GetSignatureWindow()",
                    null, exc);
                return false;
            }

            return true;
        }

        /// <summary>   Gets a rectangle. </summary>
        /// <param name="pX1">          [out] The x coordinate of 1st pt. </param>
        /// <param name="pY1">          [out] The y coordinate of 1st pt. </param>
        /// <param name="pX2">          [out] The x coordinate of 2nd pt. </param>
        /// <param name="pY2">          [out] The y coordinate of 2nd pt. </param>
        /// <param name="pLayout">      The sheet name. </param>
        /// <returns>   true if it succeeds, false if it fails. </returns>
        public override bool GetRectangle(out double pX1, out double pY1, out double pX2, out double pY2, string pLayout)
        {            
            pX1 = 0.0;
            pX2 = 0.0;
            pY1 = 0.0;
            pY2 = 0.0;

            try
            {
                double[] varLowerLeft = new double[3];
                double[] varUpperRight = new double[3];

                GetWindowCoordinates(pLayout, out varLowerLeft, out varUpperRight);

                // Need to transform the Points coordinates to DCS
                varLowerLeft = (double[])m_oAcadDoc.Utility.TranslateCoordinates(
                    varLowerLeft, Acad.AcCoordinateSystem.acWorld,
                    Acad.AcCoordinateSystem.acDisplayDCS, 0, null);

                varUpperRight = (double[])m_oAcadDoc.Utility.TranslateCoordinates(
                       varUpperRight, Acad.AcCoordinateSystem.acWorld,
                       Acad.AcCoordinateSystem.acDisplayDCS, 0, null);

                AssignCoordinates(out pX1, out pY1, out pX2, out pY2, varLowerLeft, varUpperRight);
            }
            catch (Exception exc)
            {
                PushbuttonPub.log.Err("MilaVan.AcadNativeDoc.GetRectangle()", null, exc);
                return false;
            }

            return true;
        }


        /// <summary>   Gets a window coordinates. </summary>
        /// <param name="pLayout">          The layout. </param>
        /// <param name="varLowerLeft">     [in,out] The lower left. </param>
        /// <param name="varUpperRight">    [in,out] The upper right. </param>
        private void GetWindowCoordinates(string pLayout, out double[] varLowerLeft, out double[] varUpperRight)
        {
            ActivateLayout(pLayout);

            object missing = System.Reflection.Missing.Value;

            // A paper layout needs MSpace off, so that the picked points are in paper space rather
            // than inside a viewport.
            if (pLayout != null && m_oAcadDoc.ActiveLayout.ModelType == false)
            {
                m_oAcadDoc.MSpace = false;
            }

            varLowerLeft = (double[])
                   m_oAcadDoc.Utility.GetPoint(
                       System.Reflection.Missing.Value,
                       "Enter First Corner: ");

            varUpperRight = (double[])
                m_oAcadDoc.Utility.GetCorner(
                varLowerLeft,
                "Enter Other Corner: ");
        }


        /// <summary>   Assign coordinates. </summary>
        /// <param name="pX1">              [out] The x coordinate of 1st pt. </param>
        /// <param name="pY1">              [out] The y coordinate of 1st pt. </param>
        /// <param name="pX2">              [out] The x coordinate of 2nd pt. </param>
        /// <param name="pY2">              [out] The y coordinate of 2nd pt. </param>
        /// <param name="varFirstPoint">    The first point. </param>
        /// <param name="varSecondPoint">   The second point. </param>
        private void AssignCoordinates(out double pX1, out double pY1, out double pX2, out double pY2, double[] varFirstPoint, double[] varSecondPoint)
        {
            // The corners are normalized so that (pX1, pY1) is the minimum and (pX2, pY2) the
            // maximum, whichever order they were picked in.
            if (varFirstPoint[0] < varSecondPoint[0])
            {
                pX1 = varFirstPoint[0];
                pX2 = varSecondPoint[0];
            }
            else
            {
                pX2 = varFirstPoint[0];
                pX1 = varSecondPoint[0];
            }

            if (varFirstPoint[1] < varSecondPoint[1])
            {
                pY1 = varFirstPoint[1];
                pY2 = varSecondPoint[1];
            }
            else
            {
                pY2 = varFirstPoint[1];
                pY1 = varSecondPoint[1];
            }
        }


        /// <summary>   Activate the layout. </summary>
        /// <param name="pSheetName">   Name of the sheet. </param>
        /// <returns>   true if it succeeds, false if it fails. </returns>
        private bool ActivateLayout(string pSheetName)
        {
            Acad.AcadLayout oLayout = null;
            try
            {
                // A null name leaves the active layout as it is. The method returns true unless an
                // exception occurs.
                if (pSheetName != null)
                {
                    if (pSheetName == "" ||
                        pSheetName.ToUpper() == CURRENT_LAYOUT_TAB ||
                        pSheetName.ToUpper() == LAST_ACTIVE_LAYOUT_TAB)
                    {
                        if (pSheetName.ToUpper() == LAST_ACTIVE_LAYOUT_TAB)
                        {
                            m_oAcadDoc.ActiveSpace = Acad.AcActiveSpace.acPaperSpace;
                        }
                        oLayout = m_oAcadDoc.Layouts.Item(m_oAcadDoc.ActiveLayout.Name);
                        m_oAcadDoc.ActiveLayout = oLayout;
                    }
                    else
                    {
                        oLayout = m_oAcadDoc.Layouts.Item(pSheetName);
                        m_oAcadDoc.ActiveLayout = oLayout;
                    }
                }

                if (oLayout != null)
                {
                    if (String.Compare(oLayout.Name, "Model", true) != 0)
                    {
                        m_oAcadDoc.ActiveSpace = Acad.AcActiveSpace.acPaperSpace;
                        m_oAcadDoc.MSpace = false;
                    }
                }

                return true;
            }
            catch (Exception exc)
            {
                PushbuttonPub.log.Err(null, null, exc);
                return false;
            }
        }
        #endregion

        #region Doc Data Management
        /// <summary>   Gets the native data. </summary>
        /// <param name="pKey"> The key. </param>
        /// <returns>   Null if it fails, else the native data. </returns>
        public override string[] GetNativeData(string pKey)
        {
            try
            {
                if (null != m_oAcadDoc)
                {
                    object icod = null;
                    object azs = null;

                    string sWatermarkKey = "BBSI_" + pKey;

                    string[] retVal = null;

                    AcadDoc.Dictionaries.GetXData(sWatermarkKey, out icod, out azs);
                    if (azs != null)
                    {
                        // Element 0 of the stored xdata is the "BBSI_" app name, so it is removed
                        // and only the values are returned. Returns null when no xdata exists
                        // under the key.
                        List<string> vals = new List<string>(
                            from object _string_ in (object[])azs
                            select (string)_string_);
                        if (vals.Count > 0)
                        {
                            // the first string will be the name of the dictionary.
                            vals.RemoveAt(0);
                        }
                        retVal = vals.ToArray();
                    }
                    return retVal;
                }
            }
            catch (Exception exc)
            {
                PushbuttonPub.log.Err("MilaVan.AcadNativeDoc.GetNativeData()",
                    "Failure On Key: " + pKey, exc);
            }

            return null;
        }

        /// <summary>   Sets a native data. </summary>
        /// <param name="pKey">     The key. </param>
        /// <param name="pData">    [in,out] Information describing the p. </param>
        /// <returns>   true if it succeeds, false if it fails. </returns>
        public override bool SetNativeData(string pKey, string[] pData)
        {
            try
            {
                string[] sOldSettings = GetNativeData(pKey);
                if (null != sOldSettings && sOldSettings.Length == pData.Length)
                {
                    int j = 0;
                    // Counts as equal only when the length and every element match in order. j
                    // walks sOldSettings in step with All's enumeration. In that case nothing is
                    // written.
                    bool bd = pData.All(s => s == sOldSettings[j++]);

                    if (bd)
                    {
                        return true; // the old xdata setting is equal to the one being written.
                    }
                }

                // the old xdata setting isn't equal
                short[] SettingsCodes = new short[pData.Length + 1];
                object[] SettingsValues = new object[pData.Length + 1];

                // add one for the setting array containing XDATA's
                //  which is the key value - we save the key in the first parameter 
                //  slot.
                string sWatermarkKey = "BBSI_" + pKey;

                // Slot 0 carries the "BBSI_" key as the xdata application name, and the values
                // follow as text items. This is why the arrays have one more entry than pData.
                SettingsCodes[0] = (short)AcDxfCodes.XDataApplicationName;
                SettingsValues[0] = sWatermarkKey;

                // Fill the data...
                for (int i = 0; i < pData.Length; i++)
                {
                    SettingsCodes[i + 1] = (short)AcDxfCodes.Text;
                    SettingsValues[i + 1] = pData[i];
                }

                AcadDoc.Dictionaries.SetXData(SettingsCodes, SettingsValues);

                return true;
            }
            catch (Exception exc)
            {
                PushbuttonPub.log.Err("MilaVan.AcadNativeDoc.SetNativeData()",
                    "Failure On Key: " + pKey, exc);
            }
            return false;
        }
        #endregion

        #region General Implementation

        /// <summary>Translate coordinates.</summary>
        /// <param name="pXpos">The xpos.</param>
        /// <param name="pYpos">The ypos.</param>
        /// <param name="pX">   [in,out] The x coordinate.</param>
        /// <param name="pY">   [in,out] The y coordinate.</param>
        /// <returns>true if it succeeds, false if it fails.</returns>
        public override bool TranslateCoordinates(double pXpos, double pYpos, 
            out double pX, out double pY)
        {
            return this.TranslateCoordinates(pXpos, pYpos, out pX, out pY, false);
        }

        /// <summary>Translate coordinates.</summary>
        /// <param name="pXpos">               The xpos.</param>
        /// <param name="pYpos">               The ypos.</param>
        /// <param name="pX">                  [in,out] The x coordinate.</param>
        /// <param name="pY">                  [in,out] The y coordinate.</param>
        /// <param name="translateToPaperspace"></param>
        /// <returns>true if it succeeds, false if it fails.</returns>
        public override bool TranslateCoordinates(double pXpos, double pYpos, out double pX, out double pY, bool translateToPaperspace)
        {
            // Translation only works between SetupPageOffsets succeeding and the end of that
            // sheet's entity pass, which turns the flag off again. Outside that window both
            // outputs are 0 and the result is false.
            if (m_bTranslateCoordinatesEnabled)
            {
                double[] _i = new double[3];
                double[] _oc = null;

                _i[0] = pXpos;
                _i[1] = pYpos;

                _oc = (double[])m_oAcadDoc.Utility.TranslateCoordinates(_i,
                        Acad.AcCoordinateSystem.acWorld,
                        Acad.AcCoordinateSystem.acDisplayDCS,
                        0, null);

                // The second translation starts again from the raw input _i, not from the DCS
                // result, so when it runs the first result is thrown away.
                if (translateToPaperspace == true)
                {
                    _oc = (double[])m_oAcadDoc.Utility.TranslateCoordinates(_i,
                                Acad.AcCoordinateSystem.acDisplayDCS, Acad.AcCoordinateSystem.acPaperSpaceDCS, 0, null);
                }

                ScaleAndShift(_oc, out pX, out pY, -1);
                return true;
            }
            pX = 0;
            pY = 0;
            return false;
        }

        internal void ScaleAndShift(double pX, double pY, out double pOx, out double pOy, double scale = -1)
        {
            double[] fpt = new double[3];

            fpt[0] = pX;
            fpt[1] = pY;

            ScaleAndShift(fpt, out pOx, out pOy, scale);
        }
        /// <summary>
        /// Maps a DCS point to page points: page = dcs * scale + offset. For example, with scale
        /// 2.0 and offsets (10, 20), DCS (5, 3) becomes (20, 26). When PlotRotation is 1 or 3, x
        /// and y are swapped before scaling and swapped back afterwards, because the offsets were
        /// built from swapped axes. The swap writes into the caller's array, so the passed-in point
        /// is changed.
        /// </summary>
        internal void ScaleAndShift(double[] varDCSpos, out double pX, out double pY, double scale = -1)
        {
            double varValue = 0.0;

            int iPlotRotation;
            // A layout picked through QueryType takes precedence over the page setup's
            // PlotRotation. That field is set only in QueryType, so rotation keeps following the
            // last queried layout until another query replaces it.
            if (m_oActiveLayout != null)
            {
                iPlotRotation = (int)m_oActiveLayout.PlotRotation;
            }
            else
            {
                iPlotRotation = (m_oPageSetup as DataHash).GetInt("PlotRotation");
            }

            if (iPlotRotation == 1 || iPlotRotation == 3)
            {
                // transpose the coordinates - because the DCS coordinates
                //  are probably going to be mapped back into Rect coordinates
                //  and this will get corrected by the rect corrector
                varValue = varDCSpos[0];
                varDCSpos[0] = varDCSpos[1];
                varDCSpos[1] = varValue;
            }

            double dscale = m_dScale;
            // -1 is the sentinel for "use the scale from SetupPageOffsets". Any other value,
            // including 0, overrides it.
            if (scale != -1)
            {
                dscale = scale;
            }

            pX = varDCSpos[0] * dscale + m_dXoffset;
            pY = varDCSpos[1] * dscale + m_dYoffset;

            if (iPlotRotation == 1 || iPlotRotation == 3)
            {
                // transpose the items back..
                varValue = pX;
                pX = pY;
                pY = varValue;            
            }
        }
        public double Scale { get { return m_dScale; } }
        public double XOffset { get { return m_dXoffset; } }
        public double YOffset { get { return m_dYoffset; } }
        /// <summary>
        /// Computes the scale and offsets that map drawing coordinates onto the plotted page in
        /// points, then enables coordinate translation. It must run after PlotToFile, so that the
        /// layout's plot settings are the ones actually used for the sheet.
        /// </summary>
        private bool SetupPageOffsets()
        {
            try
            {
                Acad.AcadLayout oLayout = m_oAcadDoc.ActiveLayout;

                // NOTE: HOW TO DERIVE m_dXoffset AND m_dYoffset FOR 
                //       RECALCULATION OF DWG ENTITY COORDINATES IN TERMS
                //       OF HOW IT WAS PLOTTED
                int iRotation = (int)oLayout.PlotRotation;

                double paperWidth = 0.0;
                double paperHeight = 0.0;
                oLayout.GetPaperSize(out paperWidth, out paperHeight);

                double xScale = 0;
                double yScale = 0;
                double factor = 1;

                oLayout.GetCustomScale(out xScale, out yScale);

                // factor is points per drawing unit: (xScale / yScale) times points per paper
                // unit. For example, a 1:48 custom scale in inches gives (1/48) * INCH_TO_POINTS.
                // Any other paper unit leaves factor at 1.
                if (oLayout.PaperUnits == Acad.AcPlotPaperUnits.acInches)
                {
                    // yScale comes from GetCustomScale. A zero there makes factor infinite or NaN,
                    // and that value carries into every translated point.
                    factor = (xScale / yScale) * PushbuttonPub.INCH_TO_POINTS;
                }
                else if (oLayout.PaperUnits == Acad.AcPlotPaperUnits.acMillimeters)
                {
                    factor = (xScale / yScale) * PushbuttonPub.MM_TO_POINTS;
                }
                else if (oLayout.PaperUnits == Acad.AcPlotPaperUnits.acPixels)
                {
                    factor = (xScale / yScale);
                }

                // Translate print offset from millimeters into points.
                double[] varPrintOffsets = (double[])oLayout.PlotOrigin;
                double x_offset = varPrintOffsets[0] * PushbuttonPub.MM_TO_POINTS;
                double y_offset = varPrintOffsets[1] * PushbuttonPub.MM_TO_POINTS;

                object margin_1_;
                object margin_2_;

                oLayout.GetPaperMargins(out margin_1_, out margin_2_);

                double[] plotMargins1 = (double[])margin_1_;
                double[] plotMargins2 = (double[])margin_2_;

                x_offset += plotMargins1[0] * PushbuttonPub.MM_TO_POINTS;
                y_offset += plotMargins1[1] * PushbuttonPub.MM_TO_POINTS;

                switch (oLayout.PlotType)
                {
                    case Acad.AcPlotType.acDisplay:
                        // The view's lower-left corner is found as VIEWCTR minus half the view.
                        // The height is VIEWSIZE and the width is VIEWSIZE times the SCREENSIZE
                        // aspect ratio. For example, VIEWSIZE 100 on a 1600x800 screen gives a
                        // width of 200, so a center at (300, 150) has its corner at (200, 100).
                        double[] varDCSpos = (double[])m_oAcadDoc.GetVariable("VIEWCTR");
                        varDCSpos = (double[])m_oAcadDoc.Utility.TranslateCoordinates(
                            varDCSpos,
                            Acad.AcCoordinateSystem.acUCS,
                            Acad.AcCoordinateSystem.acDisplayDCS,
                            0, null);
                        double[] viewsize = (double[])m_oAcadDoc.GetVariable("SCREENSIZE");
                        double width = (double)m_oAcadDoc.GetVariable("VIEWSIZE") *
                                            (viewsize[0] / viewsize[1]);
                        double height = (double)m_oAcadDoc.GetVariable("VIEWSIZE");
                        double[] varActualPrint = new double[2];
                        varActualPrint[0] = varDCSpos[0] - width / 2;
                        varActualPrint[1] = varDCSpos[1] - height / 2;

                        // Even rotations (0 and 2) keep the axes as they are. Odd rotations pair
                        // x_offset with the y coordinate and y_offset with the x coordinate, to
                        // match the transpose in ScaleAndShift.
                        if (iRotation % 2 == 0)
                        {
                            x_offset -= varActualPrint[0] * factor;
                            y_offset -= varActualPrint[1] * factor;
                        }
                        else
                        {
                            x_offset -= varActualPrint[1] * factor;
                            y_offset -= varActualPrint[0] * factor;
                        }
                        break;
                    case Acad.AcPlotType.acExtents:
                        m_oAcadDoc.Regen(Acad.AcRegenType.acAllViewports);
                        double[] varActualPrintextmin = (double[])m_oAcadDoc.GetVariable("EXTMIN");
                        varActualPrintextmin = (double[])m_oAcadDoc.Utility.TranslateCoordinates(
                            varActualPrintextmin,
                            Acad.AcCoordinateSystem.acWorld,
                            Acad.AcCoordinateSystem.acPaperSpaceDCS, 0, null);
                        if (iRotation % 2 == 0)
                        {
                            x_offset -= varActualPrintextmin[0] * factor;
                            y_offset -= varActualPrintextmin[1] * factor;
                        }
                        else
                        {

                            x_offset -= varActualPrintextmin[1] * factor;
                            y_offset -= varActualPrintextmin[0] * factor;
                        }
                        break;
                    // Layout and View plots assign the offset directly from LIMMIN instead of
                    // subtracting from it, so the plot origin and margin added above are discarded
                    // for these two plot types.
                    case Acad.AcPlotType.acLayout:
                        m_oAcadDoc.Regen(Acad.AcRegenType.acAllViewports);
                        double[] limmin = (double[])m_oAcadDoc.GetVariable("LIMMIN");
                        if (iRotation % 2 == 0)
                        {
                            x_offset = -limmin[0] * factor;
                            y_offset = -limmin[1] * factor;
                        }
                        else
                        {
                            x_offset = -limmin[1] * factor;
                            y_offset = -limmin[0] * factor;
                        }
                        break;
                    case Acad.AcPlotType.acLimits:
                        // Only the first two entries of Limits, the lower-left x and y, are used
                        // as the plot's origin.
                        double[] limits = (double[])m_oAcadDoc.Limits;
                        double[] pt2 = new double[3];

                        pt2[0] = limits[0];
                        pt2[1] = limits[1];
                        pt2[2] = 0;

                        pt2 = (double[])m_oAcadDoc.Utility.TranslateCoordinates(
                            pt2,
                            Acad.AcCoordinateSystem.acWorld,
                            Acad.AcCoordinateSystem.acDisplayDCS, 0, null);

                        // take into account layout offsets relative to the plot window.
                        if (iRotation % 2 == 0)
                        {
                            x_offset -= pt2[0] * factor;
                            y_offset -= pt2[1] * factor;
                        }
                        else
                        {
                            x_offset -= pt2[1] * factor;
                            y_offset -= pt2[0] * factor;
                        }
                        break;
                    case Acad.AcPlotType.acView:
                        m_oAcadDoc.Regen(Acad.AcRegenType.acAllViewports);
                        double[] limmaxview = (double[])m_oAcadDoc.GetVariable("LIMMIN");
                        if (iRotation % 2 == 0)
                        {
                            x_offset = -limmaxview[0] * factor;
                            y_offset = -limmaxview[1] * factor;
                        }
                        else
                        {

                            x_offset = -limmaxview[1] * factor;
                            y_offset = -limmaxview[0] * factor;
                        }
                        break;
                    case Acad.AcPlotType.acWindow:
                        oLayout.GetWindowToPlot(
                            out margin_1_,
                            out margin_2_);

                        double[] windowLL = (double[])margin_1_;
                        double[] windowUR = (double[])margin_2_;

                        if (iRotation % 2 == 0)
                        {
                            x_offset -= windowLL[0] * factor;
                            y_offset -= windowLL[1] * factor;
                        }
                        else
                        {
                            x_offset -= windowLL[1] * factor;
                            y_offset -= windowLL[0] * factor;
                        }
                        break;
                }

                // The results are stored only if every step succeeded. Any exception leaves the
                // previous scale and offsets in place, keeps translation disabled and returns
                // false.
                m_dScale = factor;
                m_dXoffset = x_offset;
                m_dYoffset = y_offset;
                m_bTranslateCoordinatesEnabled = true;

                return true;
            }
            catch (Exception exc)
            {
                PushbuttonPub.log.Err("MilaVan.AcadNativeDoc.SetupPageOffsets()",null, exc);
                return false;
            }
        }

        /// <summary>   Sets the document properties. </summary>
        /// <param name="pPubDoc">  [in,out] pPubDoc. </param>
        private void SetDocProperties(PubDoc pPubDoc)
        {
            /*
             * https://www.autodesk.com/techpubs/autocad/acadr14/dxf/database_propertiesgroup_codes_8_-_999__ac1014.htm
                8        Product Name
                9        Product Version (308 = 3.08, 202 = 2.02)
               10        Title
               11        Subject
               12        Author
               13        Keywords
               14        Comments
               15        LastSavedBy
               16        RevisionNumber
               17        HyperlinkBase
             */

            try
            {
                string author = "";
                string title = "";

                Acad.AcadSummaryInfo info = m_oAcadDoc.SummaryInfo;

                try
                {
                    author = info.Author;
                    if (string.IsNullOrEmpty(author))
                    {
                        // Falls back to the LOGINNAME system variable when no author is set. A
                        // failure here is logged without dropping the other properties.
                        author = (string)m_oAcadDoc.GetVariable("LOGINNAME");
                    }

                }
                catch (Exception exc)
                {
                    PushbuttonPub.log.Err(null, "Error Accessing LoginName!", exc);
                }

                title = m_oAcadDoc.SummaryInfo.Title;

                if (String.IsNullOrEmpty(title))
                {
                    // Falls back to the file name when the drawing has no title; an unsaved
                    // drawing gives an empty name.
                    title = System.IO.Path.GetFileName(m_oAcadDoc.FullName);
                }

                pPubDoc.SetDocInfo(
                    title,
                    author,
                    DateTime.Now,
                    DateTime.Now);

                pPubDoc.AddCustomInfo("Creator",
                        PushbuttonPub.APP_NAME + " " + PushbuttonPub.Version + " in " +
                        m_oAcadPlugin.GetProductName() + " R" +
                        m_oAcadPlugin.GetAutocadVersion());

                // Adding some custom entries...
                string prop = info.Comments;
                if (String.IsNullOrEmpty(prop) == false)
                    pPubDoc.AddCustomInfo("Comments", prop);
                prop = info.Keywords;
                if (String.IsNullOrEmpty(prop) == false)
                    pPubDoc.AddCustomInfo("Keywords", prop);
                prop = info.LastSavedBy;
                if (String.IsNullOrEmpty(prop) == false)
                    pPubDoc.AddCustomInfo("LastSavedBy", prop);
                prop = info.RevisionNumber;
                if (String.IsNullOrEmpty(prop) == false)
                    pPubDoc.AddCustomInfo("RevisionNumber", prop);
                prop = info.Subject;
                if (String.IsNullOrEmpty(prop) == false)
                    pPubDoc.AddCustomInfo("Subject", prop);
                prop = info.HyperlinkBase;
                if (String.IsNullOrEmpty(prop) == false)
                    pPubDoc.AddCustomInfo("BaseHyperLink", prop);                
            }
            catch (Exception exc)
            {
                PushbuttonPub.log.Err(null, "Error Setting Properties!", exc);
            }
        }

        #endregion

        public override List<ApplicationPageSetup> GetApplicationPageSetups()
        {
            List<ApplicationPageSetup> appPageSetups = new List<ApplicationPageSetup>();

            Acad.AcadPlotConfigurations configs = m_oAcadDoc.PlotConfigurations;
            foreach (Acad.AcadPlotConfiguration config in configs)
            {
                ApplicationPageSetup pgSetup = new ApplicationPageSetup();
                pgSetup.Filename = m_oAcadDoc.FullName;
                // The suffix marks these setups as coming from AutoCAD when they are listed
                // together with others.
                pgSetup.PageSetupName = config.Name + ACAD_SUFFIX;

                appPageSetups.Add(pgSetup);
            }

            return appPageSetups;
        }

        internal AcadPlugin AcadPluginPtr
        {
            get { return m_oAcadPlugin; }
        }

        public ANativeDoc NativeDoc
        {
            get { return this; }
        }

        public override T QueryType<T>(string pType, params string[] pArgs)
        {
            T outVal = default(T);
            try
            {
                // Each branch stores its layout in m_oActiveLayout, which changes the plot
                // rotation that ScaleAndShift uses afterwards. An unknown type, a missing argument
                // or a failure returns default(T).
                if (String.Compare("ActiveLayout", pType, true) == 0)
                {
                    m_oActiveLayout = m_oAcadDoc.ActiveLayout;
                    return (Object)(m_oActiveLayout) as T;
                }
                else if (String.Compare("ModelSpace", pType, true) == 0)
                {
                    m_oActiveLayout = m_oAcadDoc.ModelSpace.Layout;
                    return (Object)(m_oActiveLayout) as T;
                }
                else if (String.Compare("Layout", pType, true) == 0)
                {
                    if (pArgs.Length > 0)
                    {
                        string pLayout = pArgs[0];
                        if (!String.IsNullOrEmpty(pLayout))
                        {
                            m_oActiveLayout = m_oAcadDoc.Layouts.Item(pLayout);
                            return (Object)(m_oActiveLayout) as T;
                        }
                    }
                }                
            }
            catch(Exception exc)
            {
                PushbuttonPub.log.Err(null, null, exc);
            }
            return outVal;
        }

        public override object GetVariable(string pKey)
        {
            return AutocadPlugin.GetVar(m_oAcadDoc, pKey);
        }

        public override List<string> Views 
        { 
            get 
            {
                List<string> iRetVal = new List<string>();
                if( m_oAcadDoc != null)
                {
                    try
                    {
                        iRetVal.AddRange(
                            from Acad.AcadView acadView in m_oAcadDoc.Views
                            select acadView.Name);
                    }
                    catch
                    { 
                    }
                }
                return iRetVal; 
            } 
        }        

        private class ProcessDrawingEntities : FormProgressSimple
        {
            #region Construction
            public ProcessDrawingEntities(
                AcadNativeDoc pNativeDocument,
                IList<string> pSheets,
                bool pSilent)
            {
                m_oNativeDocument = pNativeDocument;
                m_oSheets = pSheets;
                m_bSilent = pSilent;
            }
            #endregion

            #region Public Methods
            /// <summary>
            /// Silent mode runs the pre-pass directly. Otherwise a modal progress dialog runs it in
            /// DoWork, and the result is true only when Result is 1. Exceptions return false.
            /// </summary>
            public bool Process()
            {
                System.Windows.Forms.Application.DoEvents();
                // Finalizers run and memory is collected before and after the pass, so released
                // COM wrappers are let go around the heavy entity work.
                GC.WaitForPendingFinalizers();
                GC.Collect();

                try
                {
                    PushbuttonPub.log.Begin("MilaVan.AcadNativeDoc.ProcessDrawingEntities.process()");
                    PushbuttonPub.log.Debug(null, "Start Processing Entities");
                    // UI Portion
                    Text = CoreLoc.Translated.MsgProcessDrawing;

                    if (null != m_oNativeDocument)
                    {
                        if (!m_bSilent)
                        {
                            Mirilix.Core.Utilities.WinWrapper ww =
                                new Mirilix.Core.Utilities.WinWrapper(m_oNativeDocument.AutocadPlugin.Hwnd);

                            ShowDialog(ww);

                            Thread.Sleep(100);

                            return Result == 1;                           
                        }
                        else
                        {
                            m_oNativeDocument.SetupHyperlinkAndSHXTransfer(m_oSheets);
                        }
                    }

                    return true;
                }
                catch (Exception exc)
                {
                    PushbuttonPub.log.Err(null, null, exc);                    
                }
                finally
				{
                    PushbuttonPub.log.End(null);
                    System.Windows.Forms.Application.DoEvents();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
				}
                return false;
            }
            #endregion

            #region Overrides
            protected override void DoWork()
            {
                try
                {
                    SetText(CoreLoc.Translated.MsgProcessDrawingObjects);

                    if (null != m_oNativeDocument)
                    {
                        int lcbTotal = 100;

                        Begin(0, lcbTotal);

                        m_oNativeDocument.SetupHyperlinkAndSHXTransfer(m_oSheets);
                        End();
                    }                   
                }
                catch(Exception exc)
                {
                    PushbuttonPub.log.Err("MilaVan.AcadNativeDoc.ProcessDrawingEntities.DoWork",
                        null, exc);
                }
            }
            #endregion

            #region Members
            private AcadNativeDoc m_oNativeDocument;
            private IList<string> m_oSheets;
            private bool m_bSilent;
            #endregion
        }
    }
}
