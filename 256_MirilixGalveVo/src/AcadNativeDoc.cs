/*
 * Connects an AutoCAD drawing, driven through its COM interface, to the publishing pipeline: it
 * opens, activates and closes drawings, lists sheets and views, and plots each requested layout or
 * named view to a temporary PostScript or DWF file that becomes a PubDoc page. Per sheet, the
 * layout is resolved, a page setup and plot preferences are applied, the plot is made and details
 * go to an optional XML writer, and then the drawing's setup and preferences are restored. After
 * each page, SetupPageOffsets enables TranslateCoordinates, which the nested
 * BlockTransferProcessor uses to place hyperlinks while copying attributes and custom properties.
 * String lists can also be stored in the drawing as extended data.
 */
using System;
using System.Collections;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using Mirilix.Interop.acad18;

using SelviDex;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.Brand;
using DradeZa.Util;

namespace Mirilix.GalveVo
{
    public class AcadNativeDoc : ANativeDoc
    {
        private const string CLASS_NAME = "GalveVo.AcadNativeDoc.";
        public const string MODEL_SPACE = "MODEL";
        public const string PAPER_SPACE = "PAPER";
        /// <summary>
        /// Special sheet names shared by FilterSheets, CurrentSheetName, ActivateLayout and
        /// plotting. Plotting and ActivateLayout compare them after ToUpper, so any letter case
        /// matches, and there an empty name is treated like the current tab. The switch statements
        /// compare them exactly.
        /// </summary>
        public const string CURRENT_LAYOUT_TAB = "*CURRENT TAB*";
        public const string LAST_ACTIVE_LAYOUT_TAB = "*LAST ACTIVE LAYOUT*";
        /// <summary>
        /// Filter names understood by FilterSheets; each "by name" filter yields the same list as
        /// its plain counterpart.
        /// </summary>
        public const string MODEL_LAYOUTS = "Model and Layouts";
        public const string MODEL_LAYOUTS_BY_NAME = "Model and Layouts by Name";
        public const string ALL_LAYOUTS = "All Layouts";
        public const string ALL_LAYOUTS_BY_NAME = "All Layouts by Name";
        public const string ALL_VIEWS = "All Model Views";
        public const string ALL_VIEWS_BY_NAME = "All Views by Name";
        /// <summary>
        /// Marks a sheet entry as a named model view rather than a layout. FilterSheets puts it in
        /// front of each view name, and plotting strips it and switches to plotting by view, e.g.
        /// "VIEW=Front" plots the view "Front" from the Model layout.
        /// </summary>
        public const string VIEW_PREFIX = "VIEW=";

        /// <summary>
        /// Prefix of the custom-info keys written for block attributes, e.g. "Att:DOOR/WIDTH[1,0]".
        /// </summary>
        public const string PB_ATTRIB_STR = "Att:";
        /// <summary>
        /// Points at the instance whose OpenDoc is running. It is set just before Documents.Open
        /// and reset to null in OpenDoc's finally block, so outside that call it is null.
        /// </summary>
        public static AcadNativeDoc InternalActiveAcadNativeDoc = null;

        private AcadDocument m_oAcadDoc;
        private AcadPlugin m_oAcadPlugin;
        /// <summary>
        /// True only between a successful SetupPageOffsets and the end of that page's block
        /// transfer. While it is false, TranslateCoordinates reports failure and yields (0,0).
        /// </summary>
        private bool m_bTranslateCoordinatesEnabled;
        private bool m_bIsInitialized;

        /// <summary>
        /// Page mapping computed by SetupPageOffsets: page point = display point × m_dScale +
        /// offset, in points. The constructor's values of 1, 0 and 0 form an identity mapping.
        /// </summary>
        double m_dScale;
        double m_dXoffset;
        double m_dYoffset;


        /// <summary>
        /// Guards OnDocClose so that the close stub and ReleaseDoc run once per open document. It
        /// is cleared again when Initialize takes on a different document and when OpenDoc
        /// finishes.
        /// </summary>
        private bool m_bOnClosed = false;

        /// <summary>
        /// Returns the full path when the drawing has one and otherwise falls back to its bare
        /// name. A null document gives an empty string.
        /// </summary>
        public static string GetTheDocName(AcadDocument pAcadDoc)
        {
            string sFullName = "";
            if (pAcadDoc != null)
            {
                string docName = pAcadDoc.Name;
                string docFullName = pAcadDoc.FullName;
                sFullName = pAcadDoc.FullName;
                if (sFullName.Length == 0)
                    sFullName = pAcadDoc.Name;
            }
            return sFullName;
        }

        /// <summary>
        /// Starts uninitialized with no document attached; the document arrives later through
        /// Initialize, usually called from OpenDoc. A plugin that is not an AcadPlugin makes the
        /// cast throw InvalidCastException.
        /// </summary>
        public AcadNativeDoc(APlugin pPlugin)
            : base(pPlugin)
        {
            PushbuttonPub.log.Debug("GalveVo.AcadNativeDoc.AcadNativeDoc()", null);
            m_bIsInitialized = false;
            m_oAcadPlugin = (AcadPlugin) pPlugin;
            m_SelectedPageSetupType = pbPageSetupTypeEnu.ModelSpace;
            m_oAcadDoc = null;
            m_dScale = 1;
            m_dXoffset = 0;
            m_dYoffset = 0;
            m_bOnClosed = false;
            m_bTranslateCoordinatesEnabled = false;
        }

        /// <summary>
        /// Attaches this wrapper to a drawing and rebuilds its page setup. When the document
        /// differs from the attached one, batch event handling is detached from the old document
        /// before the field changes and attached to the new one afterwards; swapping that order
        /// would detach from the wrong document. Passing the attached document again, as Refresh
        /// does, skips that step and only re-initializes the page setup and resets the plot
        /// preferences. Any exception is logged and gives false.
        /// </summary>
        public override bool Initialize(Object pCadDoc)
        {
            bool bRetVal = true;
            try
            {
                PushbuttonPub.log.Begin("GalveVo.AcadNativeDoc.Initialize()");

                //Only prime events if my document is associtiated with this event..
                if (m_oAcadDoc != pCadDoc)
                {
                    // A newly attached document has not been closed yet, so the OnDocClose guard
                    // is re-armed.
                    m_bOnClosed = false;
                    string sProduct = m_oAcadPlugin.GetProductName();

                    //Release the previous event handler...
                    if (m_oAcadPlugin.IsBatchEnabled)
                        ResetBatchEnable();
                    
                    //Find my active document..
                    m_oAcadDoc = (AcadDocument)pCadDoc;

                    //Add the new event handler..
                    if (m_oAcadPlugin.IsBatchEnabled)
                        BatchEnable();
                }

                // The page setup object is created once and reused. Its Initialize runs on every
                // call so that it reflects the current document.
                if (m_oPageSetup == null)
                    m_oPageSetup = new AcadPageSetup();

                m_oPageSetup.Initialize(this);
                m_bIsInitialized = true;

                // A failure to reset the plotter preferences is only logged; initialization still
                // reports success.
                if (!m_oAcadPlugin.AcadResetPrefs())
                {
                    string err = m_oAcadPlugin.MsgBoxErrString("MSG_ERR_NO_RESET_PLOTTER_FOLDER", 
                        new String[] { m_oAcadDoc.Application.Preferences.Files.PrinterConfigPath });
                    PushbuttonPub.log.Err(null, err, null); //no winow might be visible.
                }
            }
            catch (System.Exception ex)
            {
                PushbuttonPub.log.Err(null, null, ex);
                bRetVal = false;
            }
            finally
            {
                PushbuttonPub.log.End(bRetVal.ToString());
            }
            return bRetVal;
        }

        /// <summary>
        /// Forwards activation to the plugin, which identifies the drawing by FullName.
        /// </summary>
        internal void OnDocActivate()
        {
            m_oAcadPlugin.OnDocActivateStub(FullName);
        }

        /// <summary>
        /// Notifies the plugin and releases this wrapper at most once, even when it is called
        /// repeatedly, e.g. from CloseDoc and again by another caller.
        /// </summary>
        internal void OnDocClose()
        {
            if (!m_bOnClosed)
            {
                m_bOnClosed = true;
                m_oPlugin.OnDocCloseStub(FullName);
                ReleaseDoc();
            }
        }

        /// <summary>
        /// Opens the file read-write (the second argument of Documents.Open is false) through the
        /// application's document collection. For a child application, AutoCAD is minimized and
        /// hidden. Initialize runs only on the first open of this wrapper; later opens keep the
        /// state that is already attached. Exceptions are logged and leave the result false, and
        /// the static active-document pointer is cleared in every case.
        /// </summary>
        public override bool OpenDoc(ref Object pNativeApp, String pFileName)
        {
            bool bRetVal = false;
            try
            {
                PushbuttonPub.log.Begin("GalveVo.AcadNativeDoc.OpenDoc()");
                PushbuttonPub.log.Log(null, "FileName = " + pFileName);
                AcadApplication oAcadApp = (AcadApplication) pNativeApp;
                InternalActiveAcadNativeDoc = this;
                AcadDocument oAcadDoc = oAcadApp.Application.Documents.Open(pFileName, false, Missing.Value);
                if (((AcadPlugin)m_oPlugin).IsChildApp)
                {
                    oAcadApp.WindowState = AcWindowState.acMin;
                    oAcadApp.Visible = false;
                }
                if (!m_bIsInitialized && oAcadDoc != null)
                    bRetVal = Initialize(oAcadDoc);
                m_bOnClosed = false;
                bRetVal = true;
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(null, "Exception Opening AutoCad drawing!", ex);
            }
            finally 
            {
                InternalActiveAcadNativeDoc = null;
                PushbuttonPub.log.End(bRetVal.ToString());
            }
            return bRetVal;
        }

        /// <summary>
        /// Not supported for AutoCAD: always returns false and leaves both references untouched.
        /// </summary>
        public override bool GetDoc(ref Object pNativeApp, ref Object pDoc)
        {
            return false;
        }

        /// <summary>
        /// Plots each named sheet in order into the PubDoc, after copying the drawing's summary
        /// properties once. With an XML writer, each sheet is wrapped in a DrawingInfo element that
        /// holds the output file name, and the finally block closes that element even when plotting
        /// throws. A negative result stops the loop and is returned, except a view failure while
        /// pPlotByView is true, which is turned into 0 so the remaining views still plot. The last
        /// sheet's result is returned, or 0 for an empty list.
        /// </summary>
        public override AddToPubDocResultEnu PlotLayoutToPubDoc(PubDoc pubDoc, string[] pSheetNames,
            JobOpts pJobOptions, bool pSilent, bool pPlotByView, XmlTextWriter pXw, string pOutFile)
        {
            AddToPubDocResultEnu rslt = 0;
            SetDocProperties(pubDoc);
            foreach (string pSheetName in pSheetNames)
            {
                try
                {
                    // Lets pending window messages run between sheets, so the UI keeps responding
                    // during a long list.
                    Application.DoEvents();

                    if (pXw != null)
                    {
                        pXw.WriteStartElement("DrawingInfo");
                        pXw.WriteStartElement("FileName");
                        pXw.WriteString(WebUtil.BBUrlEncode(Path.GetFileName(pOutFile)));
                        pXw.WriteEndElement();
                    }
                    rslt = PlotLayoutToPubDoc(pubDoc, pSheetName, pJobOptions, pSilent, pPlotByView, pXw);
                }
                finally
                {
                    if (pXw != null)
                        pXw.WriteEndElement(); // end sheet
                }
                // The view-failure exception tests the caller's pPlotByView. A "VIEW=" entry
                // inside a layout list therefore still stops the loop when it fails.
                if (rslt < 0)
                {
                    if (pPlotByView && rslt == AddToPubDocResultEnu.AcadPlotViewFailed)
                        rslt = 0;
                    else
                        return rslt;
                }
            }
            return rslt;
        }

        /// <summary>
        /// Retrieves every file dependency by its 1-based index. The first retrieval that throws
        /// makes the method return false, meaning some dependency could not be read.
        /// </summary>
        public override bool CheckDependencies()
        {
            AcadFileDependencies files = m_oAcadDoc.FileDependencies;
            for (int i = 1; i <= files.Count; i++)
            {
                try
                {
                    files.Item(i);
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Plots one sheet and adds it as a page. The steps run in this order: check the PostScript
        /// printer, resolve and activate the layout, prepare the page setups and plot preferences,
        /// write the native page setup, plot to a temporary file, add the page, then transfer links
        /// and attributes. Each early failure returns its own AddToPubDocResultEnu value. Once the
        /// page setups exist, the inner finally resets the preferences and writes back the
        /// model-space setup on every exit.
        /// </summary>
        private AddToPubDocResultEnu PlotLayoutToPubDoc(PubDoc pubDoc, String pSheetName, JobOpts pJobOptions, bool Silent, bool PlotByView, XmlTextWriter pXw)
        {
            AddToPubDocResultEnu bRetVal = 0;

            try
            {
                PushbuttonPub.log.Begin("GalveVo.AcadNativeDoc.PlotLayoutToPubDoc()");
                PushbuttonPub.log.Log(null, pSheetName + ", " + Silent);
                // Without the required PostScript printer nothing can be plotted, so the method
                // fails before the drawing is touched.
                if (!m_oAcadPlugin.VerifyPsPrinter())
                {
                    if (!Silent)
                        m_oAcadPlugin.MsgBox("MSG_ERR_PS_DRIVER_NOT_FOUND");
                    PushbuttonPub.log.Err(null, "AcadPlugin.VerifPSPrinter failed!", null);
                    return bRetVal = AddToPubDocResultEnu.AcadPSDriverNotFound;
                }

                AcadLayout oLayout = null;

                try
                {
                    // A "VIEW=" entry plots by view whatever the caller's flag says; e.g.
                    // "VIEW=Front" becomes the view name "Front".
                    if (pSheetName.StartsWith(VIEW_PREFIX))
                    {
                        pSheetName = pSheetName.Substring(VIEW_PREFIX.Length);
                        PlotByView = true;
                    }
                    if (!PlotByView)
                    {
                        // An empty name and the two special tab names mean the layout that is
                        // active after the optional switch to paper space. The sheet name is then
                        // replaced by the real layout name, which later log lines and the page
                        // label use.
                        if (pSheetName == "" || pSheetName.ToUpper() == CURRENT_LAYOUT_TAB || pSheetName.ToUpper() == LAST_ACTIVE_LAYOUT_TAB)
                        {
                            // Switching to paper space first makes ActiveLayout name a paper-space
                            // layout rather than Model.
                            if (pSheetName.ToUpper() == LAST_ACTIVE_LAYOUT_TAB)
                                m_oAcadDoc.ActiveSpace = AcActiveSpace.acPaperSpace;
                            oLayout = m_oAcadDoc.Layouts.Item(m_oAcadDoc.ActiveLayout.Name);
                            m_oAcadDoc.ActiveLayout = oLayout;
                            pSheetName = oLayout.Name;
                        }
                        else
                        {
                            oLayout = m_oAcadDoc.Layouts.Item(pSheetName);
                            m_oAcadDoc.ActiveLayout = oLayout;
                        }
                        // Paper layouts are plotted from paper space with model-space viewport
                        // focus turned off.
                        if (oLayout.Name != "Model")
                        {
                            m_oAcadDoc.ActiveSpace = AcActiveSpace.acPaperSpace;
                            m_oAcadDoc.MSpace = false;
                        }
                    }
                    else
                    {
                        // Named views are model views, so they are always plotted from the Model
                        // layout.
                        oLayout = m_oAcadDoc.Layouts.Item("Model");
                        m_oAcadDoc.ActiveLayout = oLayout;
                    }
                }
                catch (System.Exception e)
                {
                    PushbuttonPub.log.Err(null, null, e);
                    return bRetVal = AddToPubDocResultEnu.AcadLayoutGetFailed;
                }
                // The document-wide page setup is preferred. A fresh model-space setup is built
                // for this sheet both as a fallback and as the copy that the finally block
                // restores.
                AcadPageSetup oParentPageSetups = (AcadPageSetup)m_oPageSetup;
                AcadPageSetup oViewPageSetup = new AcadPageSetup();
                try
                {
                    if (!oViewPageSetup.Initialize(this, pbPageSetupTypeEnu.ModelSpace))
                    {
                        if (!Silent)
                            m_oAcadPlugin.MsgBox("MSG_ERR_MODEL_PAGE_SETUP");
                        // A setup that reported failure but still counts as initialized is kept
                        // and used; only an uninitialized one aborts the sheet.
                        if (!oViewPageSetup.IsInitiallized)
                            return bRetVal = AddToPubDocResultEnu.InitFailed;
                    }
                    if (!m_oAcadPlugin.AcadSetPrefs(Silent))
                        return bRetVal = AddToPubDocResultEnu.SetPrefsFailed;
                    PushbuttonPub.log.Log(null, "Use " + oParentPageSetups.PageSetupType.ToString() +" page setup for "+ pSheetName);
                    // Falls back to the freshly built setup when the document-wide setup is not
                    // initialized or its UsePageSetup option is off.
                    if (!oParentPageSetups.IsInitiallized || !oParentPageSetups.GetBool("UsePageSetup"))
                        oParentPageSetups = oViewPageSetup;
                    // Interactive runs ask for a page size when the chosen setup found none, and
                    // cancelling that dialog cancels the sheet.
                    if (!Silent && !oParentPageSetups.PageSizeFound)
                    {
                        if (!oParentPageSetups.ShowPageSizeSelection(m_oPlugin.Hwnd))
                            return bRetVal = AddToPubDocResultEnu.UserCancel;
                    }
                    // The plot always goes to the printer configuration that GetMirilixPrinter
                    // returns, whatever the setup held before.
                    oParentPageSetups.Set("ConfigName", m_oAcadPlugin.GetMirilixPrinter());
                    // Writes the setup into the layout. Negative codes map to results as follows:
                    // -1 setup failed, -2 user cancel, -4 no plotter, -5 paper size, and -6 and -7
                    // view failures, each showing its message only when not silent. Every other
                    // code, including -3, falls through and plotting continues.
                    switch (oParentPageSetups.SaveNativePageSetup(m_oAcadPlugin.Hwnd, oLayout,
                        PlotByView, Silent, false, m_oAcadPlugin.GetAutocadVersion()))
                    {
                        case -1: return bRetVal = AddToPubDocResultEnu.GetSetupFailed;
                        case -2: return bRetVal = AddToPubDocResultEnu.UserCancel;
                        case -4:
                            {
                                if (!Silent)
                                    m_oAcadPlugin.MsgBox("MSG_ERR_FAILED_NO_PLOTTERS");
                                return bRetVal = AddToPubDocResultEnu.SetupPlotterFailed;
                            }
                        case -5:
                            {
                                if (!Silent)
                                    m_oAcadPlugin.MsgBox("MSG_ERR_MEDIA_NO_EXIST");
                                return bRetVal = AddToPubDocResultEnu.SetupPapersizeFailed;
                            }
                        case -6:
                            {
                                if (!Silent)
                                    m_oAcadPlugin.MsgBox("MSG_ERR_VIEW_NOT_LAYOUT");
                                return bRetVal = AddToPubDocResultEnu.AcadPlotViewFailed;
                            }
                        case -7:
                            {
                                if (!Silent)
                                    m_oAcadPlugin.MsgBox("MSG_ERR_VIEW_NOT_EXIST");
                                return bRetVal = AddToPubDocResultEnu.AcadPlotViewFailed;
                            }
                    }
                    // A view that is missing or cannot be assigned ends this sheet with
                    // AcadPlotViewFailed, which the public caller skips when plotting by view.
                    if (PlotByView)
                    {
                        try
                        {
                            /*Must be careful - if acPlotType = acPlotView then you must have a ViewToPlot set 
                             * AND prior to that when you set the Viewport it resets the acPlotType to acPlotDisplay*/
                            oLayout.ViewToPlot = pSheetName;
                            oLayout.PlotType = AcPlotType.acView;
                        }
                        catch (System.Exception e)
                        {
                            PushbuttonPub.log.Err(null, null, e);
                            return bRetVal = AddToPubDocResultEnu.AcadPlotViewFailed;
                        }
                    }
                    double d_PageWidth, d_PageHeight;
                    // The size is treated as millimetres and converted to points by dividing by
                    // 25.4 and multiplying by 72; e.g. 210 × 297 mm becomes about 595.3 × 841.9
                    // points.
                    oLayout.GetPaperSize(out d_PageWidth, out d_PageHeight);
                    d_PageWidth = (d_PageWidth / 25.4) * 72;
                    d_PageHeight = (d_PageHeight / 25.4) * 72;
                    // The temporary file gets a .dwf extension when DWF output is enabled and .ps
                    // otherwise.
                    string psFile = pubDoc.GetTempPsFileName();
                    if(m_oAcadPlugin.DWFEnabled)
                        psFile += ".dwf";
                    else
                        psFile += ".ps";
                    PushbuttonPub.log.Log(null, "Temp File Name : " + psFile);
                    try
                    {
                        Application.DoEvents();
                        bool bPlt = false;
                        AcadPlot thePlot = m_oAcadDoc.Plot;
                        // Quiet error mode keeps AutoCAD from raising modal error dialogs during
                        // the plot.
                        thePlot.QuietErrorMode = true;
                        bPlt = thePlot.PlotToFile(psFile, Missing.Value);
                        // A false return from PlotToFile is reported as a user cancel.
                        if (!bPlt)
                            return bRetVal = AddToPubDocResultEnu.UserCancel;
                        if (pXw != null)
                        {
                            // Sheet details go into the open DrawingInfo element: the layout name,
                            // the plotted view, and the page size in inches with one decimal, e.g.
                            // 595.3 points → "8.3".
                            pXw.WriteStartElement("SheetName");
                            pXw.WriteString(WebUtil.BBUrlEncode(m_oAcadDoc.ActiveLayout.Name));
                            pXw.WriteEndElement();
                            pXw.WriteStartElement("SheetView");
                            pXw.WriteString(WebUtil.BBUrlEncode(m_oAcadDoc.ActiveLayout.ViewToPlot));
                            pXw.WriteEndElement();
                            pXw.WriteStartElement("Width");
                            double width = d_PageWidth / 72;
                            pXw.WriteString(width.ToString("0.0", PushbuttonPub.NFI));
                            pXw.WriteEndElement();
                            pXw.WriteStartElement("Height");
                            double height = d_PageHeight / 72;
                            pXw.WriteString(height.ToString("0.0", PushbuttonPub.NFI));
                            pXw.WriteEndElement();
                        }
                    }
                    catch (System.Exception e)
                    {
                        PushbuttonPub.log.Err(null, null, e);
                        return bRetVal = AddToPubDocResultEnu.GetSetupFailed;
                    }

                    // The page size in points and the rotation are stored on the job options, and
                    // the page receives pJobOptions.Copy() rather than the shared object itself.
                    int nRtn = 0;
                    pJobOptions.Height = d_PageHeight;
                    pJobOptions.Width = d_PageWidth;
                    pJobOptions.Orient = oParentPageSetups.GetInt("PlotRotation");
                    // With LayoutAsPageLabel on, the resolved sheet name is passed to AddPage as
                    // the page label.
                    if (m_oAcadPlugin.GlobalConversionSettings.GetBool("LayoutAsPageLabel"))
                        nRtn = pubDoc.AddPage(psFile, 1, pJobOptions.Copy(), AcadPageSetup.UseHeidiPSDriver() ? 1 : 0, pSheetName);
                    else
                        nRtn = pubDoc.AddPage(psFile, 1, pJobOptions.Copy(), AcadPageSetup.UseHeidiPSDriver() ? 1 : 0);
                    // AddPage reports success as 0. Any other code is logged, and an interactive
                    // user who answers OK to the error box is shown the log.
                    if (nRtn != 0)
                    {
                        PushbuttonPub.log.Err(null, "FAILED TO ADD PS TO PUB DOC = " + nRtn, null);
                        if (!Silent && m_oAcadPlugin.MsgBox("MSG_ERR_UNKNOWN_ERROR", BrandManager.ErrorUnknown) == DialogResult.OK)
                            PushbuttonPub.log.Show("");
                        return bRetVal = AddToPubDocResultEnu.AddPageFailed;
                    }
                    // Links and attributes are transferred only when the page mapping could be
                    // computed. The mapping is disabled again right after the transfer, so
                    // TranslateCoordinates only works during this page's transfer.
                    if (SetupPageOffsets())
                    {
                        BlockTransferProcessor o = new BlockTransferProcessor(this, Silent);
                        if (!o.process(pubDoc, oLayout.Block.Name))
                            return bRetVal = AddToPubDocResultEnu.UserCancel;
                        m_oPlugin.OnAddPageStub(pubDoc, oLayout.Name, Silent);
                        m_bTranslateCoordinatesEnabled = false;
                    }
                    // When the page carries annotations but the setup's PlotType is 0, the
                    // annotations are dropped. Interactively, answering No cancels the sheet;
                    // silent runs report AcadPlotNoPDFMarks.
                    if (pubDoc.AnnotationCount > 0 && oParentPageSetups.GetInt("PlotType") == 0)
                    {
                        pubDoc.ClearAnnotations();
                        if (!Silent)
                        {
                            if (m_oAcadPlugin.MsgBox("MSG_ERR_PDFMARKS_NOWRITE") == DialogResult.No)
                                return bRetVal = AddToPubDocResultEnu.UserCancel;
                        }
                        else
                            return bRetVal = AddToPubDocResultEnu.AcadPlotNoPDFMarks;
                    }
                }
                catch (System.Exception e)
                {
                    PushbuttonPub.log.Err(null, null, e);
                    return bRetVal = AddToPubDocResultEnu.GetSetupFailed;
                }
                finally
                {
                    // Runs on every exit from the plotting steps, including the early returns, so
                    // the preferences and the drawing's page setup are put back.
                    PushbuttonPub.log.Log(null, "Reset page setup");
                    if (!m_oAcadPlugin.AcadResetPrefs() && !Silent)
                        m_oAcadPlugin.MsgBox("MSG_ERR_NO_RESET_PLOTTER_FOLDER", m_oAcadDoc.Application.Preferences.Files.PrinterConfigPath);
                    // Batch mode never shows dialogs during the restore, whatever Silent was.
                    if (m_oPlugin.PluginMode == epbPluginMode.Batch)
                        Silent = true;
                    int nRtn = 0;
                    // The saved model-space setup is restored and written back to whichever layout
                    // is now active, with the fifth argument true. nRtn stays 0 when that setup
                    // never initialized.
                    if (oViewPageSetup.IsInitiallized)
                    {
                        oViewPageSetup.Restore();
                        nRtn = oViewPageSetup.SaveNativePageSetup(m_oAcadPlugin.Hwnd, m_oAcadDoc.ActiveLayout,
                            false, Silent, true, m_oAcadPlugin.GetAutocadVersion());
                    }
                    // A -5 from the restore shows a notice. Answering No stores "1" in the global
                    // setting, so the notice is not shown again.
                    if (nRtn == -5 && !Silent
                        && AcadConversionSettings.GetGlobalSetting("NoShowAcad2000PlotterMsg", "0") == "0")
                    {
                        if (m_oAcadPlugin.MsgBox("MSG_ERR_ACAD2000_PLOTS") == DialogResult.No)
                            AcadConversionSettings.SetGlobalSetting("NoShowAcad2000PlotterMsg", "1");
                        else
                            AcadConversionSettings.SetGlobalSetting("NoShowAcad2000PlotterMsg", "0");
                    }
                }
            }

            finally
            {
                // Logs the result both as a number and by name; for paths that fall through,
                // bRetVal is still 0.
                PushbuttonPub.log.End(((int)bRetVal).ToString() + " : " + bRetVal.ToString());
                PushbuttonPub.log.Log("", "");
            }
            return 0;
        }

        private void DrawWindowRec()
        {
            object oMin, oMax;
            m_oAcadDoc.ActiveLayout.GetWindowToPlot(out oMin, out oMax);
            double[][] pts = new double[4][];
            ArrayList _min = new ArrayList((Array)oMin);
            ArrayList _max = new ArrayList((Array)oMax);
            double border = 0.0;
            pts[0] = new double[3] { (double)_min[0] - border, (double)_min[1] - border, 0 };
            pts[1] = new double[3] { (double)_max[0] + border, (double)_min[1] - border, 0 };
            pts[2] = new double[3] { (double)_min[0] - border, (double)_max[1] + border, 0 };
            pts[3] = new double[3] { (double)_max[0] + border, (double)_max[1] + border, 0 };
            m_oAcadDoc.PaperSpace.AddLine(pts[0], pts[1]);
            m_oAcadDoc.PaperSpace.AddLine(pts[1], pts[3]);
            m_oAcadDoc.PaperSpace.AddLine(pts[3], pts[2]);
            m_oAcadDoc.PaperSpace.AddLine(pts[2], pts[0]);
            m_oAcadDoc.Regen(AcRegenType.acAllViewports);
            int i = 0;
            while (i < 100)
            {
                i++;
                Application.DoEvents();
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Detaches batch events, runs the close notification and release through OnDocClose, then
        /// closes the drawing, saving it when pSave is true. With no document attached it does
        /// nothing and still reports success. An exception is logged and gives false.
        /// </summary>
        public override bool CloseDoc(bool pSave)
        {
            bool bRetVal = true;
            try
            {
                PushbuttonPub.log.Begin("GalveVo.AcadNativeDoc.CloseDoc()");
                if (m_oAcadDoc !=null)
                {
                    ResetBatchEnable();
                    OnDocClose();
                    m_oAcadDoc.Close(pSave, Missing.Value);
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(null, null, ex);
                return bRetVal = false;
            }
            finally { PushbuttonPub.log.End(bRetVal.ToString()); }
            return true;
        }

        /// <summary>
        /// Hands this wrapper back to the plugin and always reports success.
        /// </summary>
        public override bool ReleaseDoc()
        {
            m_oAcadPlugin.ReleaseDoc((ANativeDoc)this);
            return true;
        }

        /// <summary>
        /// Only AUDIT is recognised, in any letter case. An argument of "true" in any case makes
        /// the audit fix errors, and any other text only reports them; a null argument or a missing
        /// document skips the audit. Unknown commands do nothing and still return true, while a
        /// null command throws and returns false.
        /// </summary>
        public override bool ExeCmd(string pCmd, string pArgs)
        {
            try
            {
                PushbuttonPub.log.Begin("GalveVo.AcadNativeDoc.ExeCmd()");
                
                switch(pCmd.ToUpper())
                {
                    case "AUDIT":
                    {
                        PushbuttonPub.log.Debug(null,"Audit");
                        if (m_oAcadDoc != null && pArgs != null)
                            m_oAcadDoc.AuditInfo(pArgs.ToUpper() == "TRUE");
                        else
                            PushbuttonPub.log.Debug(null,"Audit NULL REFERECE");
                    }
                    break;
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(null, null, ex);
                return false;
            }
            finally
            {
                PushbuttonPub.log.End(null);
            }
            return true;
        }

        /// <summary>
        /// Expands a filter name into sheet entries, comparing names exactly. GetSheetName maps a
        /// tab order to a layout name, so the layout loops walk tab orders. Plain layouts start at
        /// 1, leaving out tab order 0, the Model tab, while the Model variants start at 0. For
        /// example, with Model plus two layouts, ALL_LAYOUTS gives tab orders 1 and 2. Views come
        /// from the page setup's Views list, each with the VIEW= prefix. Anything else is returned
        /// as the only entry.
        /// </summary>
        public override ArrayList FilterSheets(string pSheetFilter)
        {
            ArrayList oRetVal = new ArrayList();
            switch(pSheetFilter)
            {
                case "":
                case ALL_LAYOUTS_BY_NAME:
                case ALL_LAYOUTS:
                    {
                        for (int i = 1; i < SheetCount; i++)
                            oRetVal.Add(GetSheetName(i));
                    }
                    break;

                case MODEL_LAYOUTS:
                case MODEL_LAYOUTS_BY_NAME:
                    {
                        for (int i = 0; i < SheetCount; i++)
                            oRetVal.Add(GetSheetName(i));
                    }
                    break;

                case ALL_VIEWS:
                case ALL_VIEWS_BY_NAME:
                    {
                        ArrayList oViews = (ArrayList) m_oPageSetup.Get("Views");
                        foreach (string sTheView in oViews)
                        {
                            oRetVal.Add(VIEW_PREFIX + sTheView);
                        }
                    }
                    break;

                case CURRENT_LAYOUT_TAB: //*CURRENT TAB*
                case LAST_ACTIVE_LAYOUT_TAB://*LAST ACTIVE LAYOUT*
                case MODEL_SPACE://Model
                default:
                    {
                        oRetVal.Add(pSheetFilter);
                    }
                    break;
            }
            return oRetVal;
        }

        /// <summary>
        /// Number of layouts including Model, or 0 without a document.
        /// </summary>
        public override int SheetCount
        {
            get
            {
                if (m_oAcadDoc != null && m_oAcadDoc.Layouts != null)
                    return m_oAcadDoc.Layouts.Count;
                return 0;
            }
        }

        /// <summary>
        /// Scans all layouts for the one whose tab order equals the number. No match, or any error,
        /// gives an empty string.
        /// </summary>
        public override string GetSheetName(int pSheetNum)
        {
            string sLayout;
            try
            {
                foreach (AcadLayout oLayout in m_oAcadDoc.Layouts)
                {
                    if (pSheetNum == oLayout.TabOrder)
                    {
                        sLayout = oLayout.Name;
                        return sLayout;
                    }
                }
            }
            catch (Exception)
            {
            }
            return "";
        }

        /// <summary>
        /// The getter returns the active layout's name, or logs and returns an empty string when
        /// the name cannot be read.
        /// </summary>
        public override string CurrentSheetName
        {
            get
            { 
                try
                {
                    return m_oAcadDoc.ActiveLayout.Name;
                }
                catch (Exception ex)
                {
                    PushbuttonPub.log.Err("GalveVo.AcadNativeDoc.CurrentSheetName", "GET", ex);
                    return "";
                }
            }
            // Filter names, view entries and the current tab are ignored because they need no
            // change. The last-active tab switches to paper space, and any other value activates
            // the layout of that name; a failure is only logged.
            set
            {
                try
                {
                    switch (value)
                    {
                        case "":
                        case CURRENT_LAYOUT_TAB: //*CURRENT TAB*
                        case MODEL_LAYOUTS:
                        case MODEL_LAYOUTS_BY_NAME:
                        case ALL_LAYOUTS:
                        case ALL_LAYOUTS_BY_NAME:
                        case ALL_VIEWS:
                        case ALL_VIEWS_BY_NAME:
                            return;
                    }
                    if (value.StartsWith(VIEW_PREFIX) || value.ToUpper() == CURRENT_LAYOUT_TAB)
                        return;
                    if (value.ToUpper() == LAST_ACTIVE_LAYOUT_TAB)//*LAST ACTIVE LAYOUT*
                    {
                        m_oAcadDoc.ActiveSpace = AcActiveSpace.acPaperSpace;
                        return;
                    }

                    m_oAcadDoc.ActiveLayout = m_oAcadDoc.Layouts.Item(value);
                }
                catch (Exception ex) { PushbuttonPub.log.Err("GalveVo.AcadNativeDoc.CurrentSheetName", "SET : "+value, ex); }
            }
        }

        /// <summary>
        /// Reports the active space as MODEL_SPACE or PAPER_SPACE; any other value gives an empty
        /// string.
        /// </summary>
        public override string CurrentPageType
        {
            get
            {
                switch (m_oAcadDoc.ActiveSpace)
                { 
                    case AcActiveSpace.acPaperSpace:
                        return PAPER_SPACE;

                    case AcActiveSpace.acModelSpace:
                        return MODEL_SPACE;
                }
                return "";
            }
        }

        public AcadDocument AcadDoc
        {
            get { return m_oAcadDoc; }
        }

        /// <summary>
        /// Maps AutoCAD's window state. Without a document, or for an unknown value, Norm is
        /// reported, and the setter does nothing without a document.
        /// </summary>
        public override PbWindowStateEnu WindowState
        {
            get
            {
                if (m_oAcadDoc != null)
                {
                    switch (m_oAcadDoc.WindowState)
                    {
                        case AcWindowState.acMin:
                            return PbWindowStateEnu.Min;

                        case AcWindowState.acMax:
                            return PbWindowStateEnu.Max;

                        case AcWindowState.acNorm:
                            return PbWindowStateEnu.Norm;
                    }
                }
                return PbWindowStateEnu.Norm;
            }
            set
            {
                if (m_oAcadDoc != null)
                {
                    switch (value)
                    {
                        case PbWindowStateEnu.Min:
                            m_oAcadDoc.WindowState = AcWindowState.acMin;
                            break;
                        case PbWindowStateEnu.Max:
                            m_oAcadDoc.WindowState = AcWindowState.acMax;
                            break;
                        case PbWindowStateEnu.Norm:
                            m_oAcadDoc.WindowState = AcWindowState.acNorm;
                            break;
                    }
                }
            }
        }

        public override string FullName
        {
            get { return GetTheDocName(m_oAcadDoc);}
        }

        public override string Name
        {
            get { return m_oAcadDoc.Name; }
        }

        public override bool IsActive
        {
            get { return (m_oAcadDoc != null && m_oAcadDoc.Active); }
        }

        /// <summary>
        /// Re-runs Initialize on the attached document, which keeps the event wiring and only
        /// rebuilds the page setup and resets preferences.
        /// </summary>
        public override bool Refresh()
        {
            return Initialize(m_oAcadDoc);
        }

        /// <summary>
        /// Activates the layout when one is named, then prompts for a point. On a paper layout,
        /// model-space viewport focus is turned off first so the pick is in paper coordinates. Only
        /// X and Y are returned. A result that is not three values, or any exception, gives false
        /// with (0,0).
        /// </summary>
        public override bool GetPoint(out double pXpos, out double pYpos, string pLayout)
        {
            pXpos = 0;
            pYpos = 0;
            try
            {
                double[] ptValues = new double[3] { 0, 0, 0 };
                ActivateLayout(pLayout);
                if (!m_oAcadDoc.ActiveLayout.ModelType)
                    m_oAcadDoc.MSpace = false;
                ptValues = (double[])m_oAcadDoc.Utility.GetPoint(Missing.Value, "Enter a point: ");
                if (ptValues == null || ptValues.Length != 3)
                    return false;
                pXpos = (double)ptValues[0];
                pYpos = (double)ptValues[1];
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("GalveVo.AcadNativeDoc.GetPoint()", null, ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Prompts for two corners, converts both from world to display coordinates, and orders
        /// them so that (pX1,pY1) is the lower-left corner and (pX2,pY2) the upper-right. For
        /// corners (5,8) and (2,10) the result is X1=2, X2=5, Y1=8, Y2=10. Unlike GetPoint,
        /// viewport focus is turned off only when a layout is named.
        /// </summary>
        public override bool GetRectangle(out double pX1, out double pY1, out double pX2, out double pY2, string pLayout)
        {
            pX1 = 0;
            pX2 = 0;
            pY1 = 0;
            pY2 = 0;
            try
            {
                ActivateLayout(pLayout);
                Object missingValue = Missing.Value;
                double[] p = new double[3] { 0, 0, 0 };
                double[] p1 = new double[3] { 0, 0, 0 };
                double[] wcsp = new double[3] { 0, 0, 0 };
                double[] wcsp2 = new double[3] { 0, 0, 0 };
                if (pLayout != null && !m_oAcadDoc.ActiveLayout.ModelType)
                    m_oAcadDoc.MSpace = false;
                wcsp = (double[])m_oAcadDoc.Utility.GetPoint(Missing.Value, "Enter First Corner: ");
                wcsp2 = (double[])m_oAcadDoc.Utility.GetCorner(wcsp, "Enter Other Corner: ");
                p = (double[])m_oAcadDoc.Utility.TranslateCoordinates(wcsp, AcCoordinateSystem.acWorld, AcCoordinateSystem.acDisplayDCS, 0, null);
                p1 = (double[])m_oAcadDoc.Utility.TranslateCoordinates(wcsp2, AcCoordinateSystem.acWorld, AcCoordinateSystem.acDisplayDCS, 0, null);
                if (p[0] < p1[0])
                {
                    pX1 = p[0];
                    pX2 = p1[0];
                }
                else
                {
                    pX2 = p[0];
                    pX1 = p1[0];
                }
                if (p[1] < p1[1])
                {
                    pY1 = p[1];
                    pY2 = p1[1];
                }
                else
                {
                    pY2 = p[1];
                    pY1 = p1[1];
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("GalveVo.AcadNativeDoc.GetRectangle()", null, ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Resolves layouts the same way plotting does: empty or special tab names use the active
        /// layout, other names select that layout, and a null name leaves the current one. Layouts
        /// other than Model are put into paper space. Returns false only when an exception was
        /// logged.
        /// </summary>
        private bool ActivateLayout(String pSheetName)
        {
            AcadLayout oLayout = null;
            try
            {
                if (pSheetName != null && (pSheetName == "" || pSheetName.ToUpper() == CURRENT_LAYOUT_TAB || pSheetName.ToUpper() == LAST_ACTIVE_LAYOUT_TAB))
                {
                    if (pSheetName.ToUpper() == LAST_ACTIVE_LAYOUT_TAB)
                        m_oAcadDoc.ActiveSpace = AcActiveSpace.acPaperSpace;
                    oLayout = m_oAcadDoc.Layouts.Item(m_oAcadDoc.ActiveLayout.Name);
                    m_oAcadDoc.ActiveLayout = oLayout;
                }
                else if (pSheetName != null)
                {
                    oLayout = m_oAcadDoc.Layouts.Item(pSheetName);
                    m_oAcadDoc.ActiveLayout = oLayout;
                }
                if (oLayout != null && oLayout.Name != "Model")
                {
                    m_oAcadDoc.ActiveSpace = AcActiveSpace.acPaperSpace;
                    m_oAcadDoc.MSpace = false;
                }
                return true;
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(null, null, ex);
            }
            return false;
        }

        /// <summary>
        /// Reads the string list stored by SetNativeData as extended data on the document's
        /// Dictionaries collection, under "BBSI_" plus the key. Returns null without a document,
        /// without stored data, or on error. When only the application name is stored, the result
        /// is an empty array.
        /// </summary>
        public override String[] GetNativeData(string pKey)
        {
            try
            {
                if (m_oAcadDoc != null)
                {
                    object oType = null;
                    object oData = null;
                    string sRegAppName = "BBSI_" + pKey;
                    String[] sRetVal = null;
                    AcadDoc.Dictionaries.GetXData(sRegAppName, out oType, out oData);
                    if (oData != null)
                    {
                        ArrayList oStrs = new ArrayList((Array)oData);
                        if (oStrs.Count > 0)
                            oStrs.RemoveAt(0); //First one is always the registered application name..
                        sRetVal = (String[])oStrs.ToArray(typeof(String));
                    }
                    return sRetVal;
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("GalveVo.AcadNativeDoc.GetNativeData()", "Failure On Key: "+pKey , ex);
            }
            return null;
        }

        /// <summary>
        /// Stores the strings as extended data under "BBSI_" plus the key. The write is skipped
        /// when the stored list already has the same length and the same strings in order, so an
        /// unchanged value never modifies the drawing. A null pData fails on Length and returns
        /// false after logging.
        /// </summary>
        public override bool SetNativeData(string pKey, string[] pData)
        {
            try
            {
                String[] oPrevData = GetNativeData(pKey);
                if (oPrevData != null && oPrevData.Length == pData.Length)
                {
                    bool bAreEquals = true;
                    int nCounter = 0;
                    foreach(string sTest in pData)
                    {
                        if (sTest != oPrevData[nCounter++])
                        {
                            bAreEquals = false;
                            break;
                        }
                    }
                    if (bAreEquals)
                        return true;
                }        

                string sRegAppName = "BBSI_" + pKey;

                // allocate arrays for XData entities and values
                short[] oType = new short[pData.Length + 1];
                // One extra slot holds the application name at index 0, so the values occupy
                // indices 1 to Length; for two strings, each array has three entries.
                object[] oData = new object[pData.Length + 1];

                // RegAppName
                oType[0] = 1001;
                // As in DXF extended data, group code 1001 marks the registered application name
                // and 1000 marks each string value.
                oData[0] = sRegAppName;
                // XData values
                for (int i = 0; i < pData.Length; i++)
                {
                    oType[i + 1] = 1000;
                    oData[i + 1] = pData[i];
                }

                // add XData to the document dictionaries
                AcadDoc.Dictionaries.SetXData(oType, oData);
                return true;
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("GalveVo.AcadNativeDoc.SetNativeData()", "Failure On Key: "+pKey, ex);
            }
            return false;
        }

        /// <summary>
        /// Maps a drawing point to page points with the mapping from SetupPageOffsets: world to
        /// display coordinates, then scale and offset. When the page setup's PlotRotation is 1 or
        /// 3, the axes are swapped before and after scaling, which crosses the offsets. With scale
        /// 2, offsets (10,20) and display point (3,4), rotation 0 gives (16,28) and rotation 1
        /// gives (26,18). Returns false with (0,0) while the mapping is disabled.
        /// </summary>
        public override bool TranslateCoordinates(double pXpos, double pYpos, out double pX, out double pY)
        {
            if (m_bTranslateCoordinatesEnabled)
            {
                double pTmp = 0;
                double[] p = new double[] { pXpos, pYpos, 0 };
                double[] p1 = null;
                int nPlotRotation = m_oPageSetup.GetInt("PlotRotation");
                p1 = (double[])m_oAcadDoc.Utility.TranslateCoordinates(p, AcCoordinateSystem.acWorld, AcCoordinateSystem.acDisplayDCS, 0, null);
                if (nPlotRotation == 1 || nPlotRotation == 3)
                {
                    pTmp = p1[0];
                    p1[0] = p1[1];
                    p1[1] = pTmp;
                }
                pX = p1[0] * m_dScale + m_dXoffset;
                pY = p1[1] * m_dScale + m_dYoffset;
                if (nPlotRotation == 1 || nPlotRotation == 3)
                {
                    pTmp = pX;
                    pX = pY;
                    pY = pTmp;
                }
                return true;
            }
            pX = 0;
            pY = 0;
            return false;
        }

        /// <summary>
        /// Computes m_dScale and the offsets in points for the active layout and enables
        /// TranslateCoordinates. On any exception it logs and returns false, leaving the previous
        /// mapping and the flag untouched.
        /// </summary>
        private bool SetupPageOffsets()
        {
            try
            {
                AcadLayout pLayout = m_oAcadDoc.ActiveLayout;
                int nPlotRotation = (int)pLayout.PlotRotation;
                double dPPageWidth = 0;
                double dPPageHeight = 0;
                double dScale = 1;
                pLayout.GetPaperSize(out dPPageWidth, out dPPageHeight);
                double dSheetWidth = 0;
                double dSheetHeight = 0;
                // The custom scale ratio (numerator over denominator) becomes points per drawing
                // unit. 2.834645669291339 is 72/25.4, the points per millimetre, and 72 is the
                // points per inch; e.g. a 1:2 scale in millimetres gives about 1.417.
                pLayout.GetCustomScale(out dSheetWidth, out dSheetHeight);
                switch (pLayout.PaperUnits)
                {
                    case AcPlotPaperUnits.acMillimeters:
                        dScale = (dSheetWidth / dSheetHeight) * 2.834645669291339;
                        break;

                    case AcPlotPaperUnits.acInches:
                        dScale = (dSheetWidth / dSheetHeight) * 72;
                        break;

                    default:
                        dScale = dSheetWidth / dSheetHeight;
                        break;
                }
                // The offsets start from the plot origin plus the lower-left paper margin, both
                // converted from millimetres; e.g. an origin of (10,5) becomes about (28.35,14.17)
                // points.
                double[] plot_orgion = (double[])pLayout.PlotOrigin;
                double dXoffset = plot_orgion[0] * 2.834645669291339;
                double dYoffset = plot_orgion[1] * 2.834645669291339;
                Object oMins;
                Object oMaxs;
                pLayout.GetPaperMargins(out oMins, out oMaxs);
                double[] oMin = (double[])oMins;
                double[] oMax = (double[])oMaxs;
                dXoffset += oMin[0] * 2.834645669291339;
                dYoffset += oMin[1] * 2.834645669291339;
                // Each plot type then subtracts the lower-left corner of its plotted area, scaled
                // to points. For odd rotations, the X and Y of that corner trade places.
                if (pLayout.PlotType == AcPlotType.acWindow)
                {
                    pLayout.GetWindowToPlot(out oMins, out oMaxs);
                    oMin = (double[])oMins;
                    oMax = (double[])oMaxs;
                    if (nPlotRotation % 2 == 0)
                    {
                        dXoffset -= oMin[0] * dScale;
                        dYoffset -= oMin[1] * dScale;
                    }
                    else
                    {
                        dXoffset -= oMin[1] * dScale;
                        dYoffset -= oMin[0] * dScale;
                    }
                }
                else if (pLayout.PlotType == AcPlotType.acLimits)
                {
                    double[] limits = (double[])m_oAcadDoc.Limits;
                    double[] pt = new double[] { limits[0], limits[1], 0 };
                    oMin = (double[])m_oAcadDoc.Utility.TranslateCoordinates(pt, AcCoordinateSystem.acWorld, AcCoordinateSystem.acDisplayDCS, 0, null);
                    if (nPlotRotation % 2 == 0)
                    {
                        dXoffset -= oMin[0] * dScale;
                        dYoffset -= oMin[1] * dScale;
                    }
                    else
                    {
                        dXoffset -= oMin[1] * dScale;
                        dYoffset -= oMin[0] * dScale;
                    }
                }
                else if (pLayout.PlotType == AcPlotType.acLayout)
                {
                    // Layout plots replace the offsets outright with the negated, scaled LIMMIN,
                    // so the origin and margins are not included.
                    m_oAcadDoc.Regen(AcRegenType.acAllViewports);
                    double[] limmin = (double[])m_oAcadDoc.GetVariable("LIMMIN");
                    if (nPlotRotation % 2 == 0)
                    {
                        dXoffset = limmin[0] * -dScale;
                        dYoffset = limmin[1] * -dScale;
                    }
                    else
                    {
                        dXoffset = limmin[1] * -dScale;
                        dYoffset = limmin[0] * -dScale;
                    }
                }
                else if (pLayout.PlotType == AcPlotType.acView)
                {
                    // The view is looked up by the layout's ViewToPlot, which plotting by view set
                    // earlier.
                    double[] oCenterPt = (double[])m_oAcadDoc.Views.Item(pLayout.ViewToPlot).Center;
                    double dH = m_oAcadDoc.Views.Item(pLayout.ViewToPlot).Height;
                    double dW = m_oAcadDoc.Views.Item(pLayout.ViewToPlot).Width;
                    if (nPlotRotation % 2 == 0)
                    {
                        // The view's lower-left corner is its center minus half its width and
                        // height. Under odd rotation, the two axes trade places.
                        dXoffset -= (oCenterPt[0] - (dW / 2)) * dScale;
                        dYoffset -= (oCenterPt[1] - (dH / 2)) * dScale;
                    }
                    else
                    {
                        dXoffset -= (oCenterPt[1] - (dH / 2)) * dScale;
                        dYoffset -= (oCenterPt[0] - (dW / 2)) * dScale;
                    }
                }
                else if (pLayout.PlotType == AcPlotType.acDisplay)
                {
                }
                else if (pLayout.PlotType == AcPlotType.acExtents)
                {
                    m_oAcadDoc.Regen(AcRegenType.acAllViewports);
                    double[] extMin = (double[])m_oAcadDoc.GetVariable("EXTMIN");
                    // Extents are converted to paper-space DCS, whereas limits use display DCS.
                    oMin = (double[])m_oAcadDoc.Utility.TranslateCoordinates(extMin, AcCoordinateSystem.acWorld, AcCoordinateSystem.acPaperSpaceDCS, 0, null);
                    if (nPlotRotation % 2 == 0)
                    {
                        dXoffset -= oMin[0] * dScale;
                        dYoffset -= oMin[1] * dScale;
                    }
                    else
                    {
                        dXoffset -= oMin[1] * dScale;
                        dYoffset -= oMin[0] * dScale;
                    }
                }
                // The mapping is published only after every step has succeeded, so a failure
                // leaves the previous values in place.
                m_dScale = dScale;
                m_dXoffset = dXoffset;
                m_dYoffset = dYoffset;
                m_bTranslateCoordinatesEnabled = true;
                return true;
            }
            catch (System.Exception e)
            {
                PushbuttonPub.log.Err("GalveVo.AcadNativeDoc.SetupPageOffsets()", null, e);
                return false;
            }
        }

        /// <summary>
        /// Set the properties for this pdf document.
        /// </summary>
        private void SetDocProperties(PubDoc pPubDoc)
        {
            // The author falls back to the LOGINNAME system variable and the title to the full
            // path. Creation and modification dates are both set to now, Creator names the
            // application and its version, and each non-empty summary field becomes a custom
            // entry, with HyperlinkBase stored as BaseHyperLink. The inner try keeps a login-name
            // failure from losing the other fields, and the outer catch keeps any failure from
            // stopping the plot.
            try
            {
                string sAuthor = "";
                string sTitle = "";
                AcadSummaryInfo oSumInfo = m_oAcadDoc.SummaryInfo;
                try
                {
                    sAuthor = oSumInfo.Author;
                    if (sAuthor == null || sAuthor.Length == 0)
                        sAuthor = (string)m_oAcadDoc.GetVariable("LOGINNAME");
                }
                catch (Exception ex)
                {
                    PushbuttonPub.log.Err(null, "Error Accessing LoginName!", ex);
                }
                sTitle = m_oAcadDoc.SummaryInfo.Title;
                if (sTitle == null || sTitle.Length == 0)
                    sTitle = m_oAcadDoc.FullName;
                pPubDoc.SetDocInfo(sTitle, sAuthor, System.DateTime.Now, System.DateTime.Now);
                pPubDoc.AddCustomInfo("Creator", PushbuttonPub.APP_NAME + " " + PushbuttonPub.GetVersionNumber(505));
                string str;
                str = oSumInfo.Comments;
                if (str != null && str.Length != 0)
                    pPubDoc.AddCustomInfo("Comments", str);
                str = oSumInfo.Keywords;
                if (str != null && str.Length != 0)
                    pPubDoc.AddCustomInfo("Keywords", str);
                str = oSumInfo.LastSavedBy;
                if (str != null && str.Length != 0)
                    pPubDoc.AddCustomInfo("LastSavedBy", str);
                str = oSumInfo.RevisionNumber;
                if (str != null && str.Length != 0)
                    pPubDoc.AddCustomInfo("RevisionNumber", str);
                str = oSumInfo.Subject;
                if (str != null && str.Length != 0)
                    pPubDoc.AddCustomInfo("Subject", str);
                str = oSumInfo.HyperlinkBase;
                if (str != null && str.Length != 0)
                    pPubDoc.AddCustomInfo("BaseHyperLink", str);
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(null, "Error Setting Properties!", ex);
            }
        }

        #region Internal Class
        /// <summary>
        /// Copies the custom properties, hyperlinks and block attributes of one block's entities
        /// into the PubDoc, using the owning AcadNativeDoc's coordinate mapping. A new instance is
        /// created for each page, so its table of block names counts references within that page
        /// only.
        /// </summary>
        private class BlockTransferProcessor : FormProgressSimple
        {
            /// <summary>
            /// Holds, per block name, the name written into attribute keys and how many references
            /// to it have been seen, starting at 1.
            /// </summary>
            public class BlockEnt
            {
                public string m_sInstName;
                public int m_RefCount;
                public BlockEnt(string pBlockName)
                {
                    m_RefCount = 1;
                    m_sInstName = pBlockName;
                }
            }

            private bool m_bSilent;
            private PubDoc m_oPubDoc;
            /// <summary>
            /// Transfer switches, read once from the global conversion settings when the processor
            /// is built.
            /// </summary>
            private bool m_bXferHlinks;
            private bool m_bXferAtributes;
            private bool m_bXferCustProps;
            private string m_sBlock;
            /// <summary>
            /// Counts the entities visited, nested blocks included; the count is only logged.
            /// </summary>
            private int counter;
            private AcadNativeDoc outer;
            private AcadBlocks m_oBlocks;
            private Hashtable m_oHashtable;
            internal BlockTransferProcessor(AcadNativeDoc pAdoc, bool pSilent)
            {
                outer = pAdoc;
                m_bSilent = pSilent;
                m_bXferHlinks = pAdoc.m_oAcadPlugin.GlobalConversionSettings.GetBool("TransferHyperLinks");
                m_bXferAtributes = pAdoc.m_oAcadPlugin.GlobalConversionSettings.GetBool("TransferAttributes");
                m_bXferCustProps = pAdoc.m_oAcadPlugin.GlobalConversionSettings.GetBool("TransferCustProps");
                m_oBlocks = pAdoc.m_oAcadDoc.Blocks;
                m_oPubDoc = null;
                m_oHashtable = new Hashtable();
            }

            /// <summary>
            /// Custom properties always go first. Links and attributes are walked only when at
            /// least one of them is enabled. Silent runs walk in this thread; interactive runs show
            /// a modal progress dialog parented to AutoCAD's window, whose DoWork does the walk,
            /// and only a Result of 1 counts as success. Otherwise, silent or disabled runs return
            /// true and errors return false. The dialog is disposed after use.
            /// </summary>
            public bool process(PubDoc pPubDoc, string pBlock)
            {
                Application.DoEvents();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                m_oPubDoc = pPubDoc;
                counter = 0;
                try
                {
                    PushbuttonPub.log.Begin("GalveVo.AcadNativeDoc.PBE.process()");
                    PushbuttonPub.log.Debug(null, "Start Processing Attributes");
                    ProcessCustomProperties();
                    if (m_bXferHlinks || m_bXferAtributes)
                    {
                        if (!m_bSilent)
                        {
                            m_sBlock = pBlock;
                            this.Text = Properties.Resources.MsgProcessTransferData;
                            WinWrapper wrapper = new WinWrapper(outer.m_oAcadPlugin.Hwnd);
                            ShowDialog(wrapper);
                            Thread.Sleep(100);
                            bool bOk = (Result == 1);
                            Dispose();
                            return bOk;
                        }
                        else
                        {
                            process(pBlock);
                        }
                    }

                    PushbuttonPub.log.Debug(null,  "End Processing Attributes : " +counter);
                    return true;
                }
                catch (System.Exception e)
                {
                    PushbuttonPub.log.Err(null, null, e);
                }
                finally
                {
                    PushbuttonPub.log.End(null);
                    Application.DoEvents();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                }
                return false;
            }

            /// <summary>
            /// Runs the walk for the block saved by process. The progress range is five times the
            /// block's top-level entity count, and errors are logged.
            /// </summary>
            protected override void DoWork()
            {
                try
                {
                    SetText(Properties.Resources.MsgProcessTransferHyperlinksAndBlocks);
                    AcadBlock oBlock = m_oBlocks.Item(m_sBlock);
                    if (oBlock != null)
                    {
                        int count2 = oBlock.Count * 5;
                        Begin(0, count2);
                        process(m_sBlock);
                        End();
                    }
                }
                catch (Exception ex)
                {
                    PushbuttonPub.log.Err("GalveVo.AcadNativeDoc.DoWork", null, ex);
                }
            }

            /// <summary>
            /// Visits every entity of the block and stops early when the progress dialog is
            /// aborting. Block references recurse through processArrtibutes, so nested blocks are
            /// walked too, and a block placed twice is walked twice. An error ends this block's
            /// walk but not the caller's.
            /// </summary>
            private void process(string pBlock)
            {
                try
                {
                    AcadBlock oBlock = m_oBlocks.Item(pBlock);
                    foreach (AcadEntity item in oBlock)
                    {
                        if (IsAborting)
                            return;
                        Application.DoEvents();
                        counter++;
                        ProcessHLinks(item);
                        processArrtibutes(item);
                    }
                }
                catch (Exception ex)
                {
                    PushbuttonPub.log.Err("GalveVo.AcadNativeDoc.process", null, ex);
                }
            }

            /// <summary>
            /// Copies each custom summary property, by index, as a name/value pair. It needs
            /// m_oPubDoc, which process sets before calling it.
            /// </summary>
            private void ProcessCustomProperties()
            {
                try
                {
                    if (m_bXferCustProps)
                    {
                        AcadSummaryInfo oInfo = outer.m_oAcadDoc.SummaryInfo;
                        int nCount = oInfo.NumCustomInfo();
                        for (int i = 0; i < nCount; i++)
                        {
                            string pName;
                            string pValue;
                            oInfo.GetCustomByIndex(i, out pName, out pValue);
                            m_oPubDoc.AddCustomInfo(pName, pValue);
                        }
                    }
                }
                catch (Exception ex)
                {
                    PushbuttonPub.log.Err("GalveVo.AcadNativeDoc.PBE.ProcessCustomProperties()", null, ex);
                }
            }

            /// <summary>
            /// For an entity with hyperlinks, maps the corners of its bounding box to page points
            /// and adds one link area carrying only the first hyperlink's URL. Without an enabled
            /// mapping, TranslateCoordinates leaves both corners at zero.
            /// </summary>
            private void ProcessHLinks(AcadEntity pItem)
            {
                try
                {
                    if (pItem != null)
                    {
                        AcadHyperlinks oLinks = pItem.Hyperlinks;
                        if (oLinks != null && oLinks.Count > 0 && m_bXferHlinks)
                        {
                            double dX1, dY1, dX2, dY2;
                            Object pMin, pMax;
                            pItem.GetBoundingBox(out pMin, out pMax);
                            double[] oMin = (double[])pMin;
                            double[] oMax = (double[])pMax;
                            outer.TranslateCoordinates(oMin[0], oMin[1], out dX1, out dY1); //the NativeDoc does the translate..
                            outer.TranslateCoordinates(oMax[0], oMax[1], out dX2, out dY2);
                            string sLink = ((AcadHyperlink)oLinks.Item(0)).URL;
                            m_oPubDoc.AddHyperLink(0, dX1, dY1, dX2, dY2, sLink);
                            PushbuttonPub.log.Log("GalveVo.AcadNativeDoc.PBE.ProcessHLinks()", "'" + sLink + "', [" + dX1.ToString("0.00") + " " + dY1.ToString("0.00") + " " + dX2.ToString("0.00") + " " + dY2.ToString("0.00") + "]");
                        }
                    }
                }
                catch (Exception ex) { PushbuttonPub.log.Err("GalveVo.AcadNativeDoc.PBE.ProcessHLinks()", null, ex); }
            }

            /// <summary>
            /// For a block reference, records its non-empty attributes, then its constant
            /// attributes, as custom info, and then walks the referenced block's definition. The
            /// reference counter grows only for references with attributes while transfer is on.
            /// The index after the comma counts written attributes across both lists; e.g. the
            /// second DOOR reference with a non-empty WIDTH and a constant TYPE gives
            /// "Att:DOOR/WIDTH[2,0]" and "Att:DOOR/TYPE[2,1]".
            /// </summary>
            private void processArrtibutes(AcadEntity pItem)
            {
                try
                {
                    string sItemType = pItem.ObjectName;
                    if (sItemType == "AcDbBlockReference")
                    {
                        AcadBlockReference Ref = (AcadBlockReference)pItem;
                        try
                        {
                            /* each block and its attributes have a reference count which is uounted like this:
                             * the attributes are a text string like "Att:BLOCK_X/STRING[2,5]" when the block X3 appears a second time
                             * hence we need 2 counters, one for the block name and one for attribute (entity) of that block
                             * NOTE: the block soccurances are nested sometimes*/
                            if (m_bXferAtributes && Ref.HasAttributes)
                            {
                                // Ref.Name is the block definition name, so every reference to one
                                // block shares one counter.
                                BlockEnt o = (BlockEnt)m_oHashtable[Ref.Name];
                                if (o != null)
                                    o.m_RefCount++;
                                else
                                {
                                    o = new BlockEnt(Ref.Name);
                                    m_oHashtable[Ref.Name] = o;
                                }
                                Object[] atts = (Object[])Ref.GetAttributes();
                                StringBuilder sb = new StringBuilder();
                                int nCount = 0;
                                foreach (AcadAttributeReference att in atts)
                                {
                                    if (att.TextString != "")
                                    {
                                        sb.Length = 0;
                                        sb.Append(PB_ATTRIB_STR);
                                        sb.Append(o.m_sInstName);
                                        sb.Append('/');
                                        sb.Append(att.TagString);
                                        sb.Append('[');
                                        sb.Append(o.m_RefCount);
                                        sb.Append(',');
                                        sb.Append(nCount++);
                                        sb.Append(']');
                                        m_oPubDoc.AddCustomInfo(sb.ToString(), att.TextString);
                                    }
                                }

                                atts = (Object[])Ref.GetConstantAttributes();
                                foreach (AcadAttributeReference att in atts)
                                {
                                    if (att.TextString != "")
                                    {
                                        sb.Length = 0;
                                        sb.Append(PB_ATTRIB_STR);
                                        sb.Append(o.m_sInstName);
                                        sb.Append('/');
                                        sb.Append(att.TagString);
                                        sb.Append('[');
                                        sb.Append(o.m_RefCount);
                                        sb.Append(',');
                                        sb.Append(nCount++);
                                        sb.Append(']');
                                        m_oPubDoc.AddCustomInfo(sb.ToString(), att.TextString);
                                    }
                                }
                            }
                        }
                        catch (System.Exception ex) { PushbuttonPub.log.Err("GalveVo.AcadNativeDoc.PBE.processArrtibutes()", null, ex); }
                        // Recursion into the definition runs whether or not attributes are
                        // transferred, and its own try keeps an attribute failure from skipping
                        // nested hyperlinks.
                        try
                        {
                            process(Ref.Name);
                        }
                        catch (System.Exception ex) { PushbuttonPub.log.Err("GalveVo.AcadNativeDoc.PBE.processArrtibutes()", null, ex); }
                    }
                }
                catch (System.Exception ex) { PushbuttonPub.log.Err("GalveVo.AcadNativeDoc.PBE.processArrtibutes()", null, ex); }
            }
        }
        #endregion

        internal AcadPlugin AcadPluginPtr
        {
            get { return m_oAcadPlugin; }
        }
    }
}
