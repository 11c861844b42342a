namespace Mirilix.MilaVan
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml;

    using Mirilix;
    using Mirilix.Interop.acad;
    using Mirilix.Core.Utilities;
    using Mirilix.Core.Utilities.Dependencies;
    using Mirilix.Plugin.Localization;
    using SelviDex;
    using Microsoft.Win32;

    public abstract class AcadPlugin : APlugin
    {
        #region Constants

        const string CLASS_NAME = "MilaVan.AcadPlugin.";
        public const string APP_REG_KEY  = @"Software\Mirilix Software\Pushbutton PDF\AutoCAD";

        const string KEY_BACKGROUNDPLOT = "BackgroundPlot";
        const string KEY_UPDATETHUMBNAIL = "UpdateThumbNail";
        const string KEY_ACADLSPASDOC = "acadlspasdoc";
        const string KEY_PLQUIET = "PLQUIET";
        internal const string KEY_OPENPARTIAL = "OPENPARTIAL";

        #endregion

        #region Members

        private AcadApplication   m_oAcadApp = null;

        short m_iBackgroundPlotOld = -1;
        short m_iUpdateThumbNailOld = -1;
        short m_iAcadLsPasDocOld = -1;
        short m_iPlotQuiet;
        static private string cache_GetCurVerPath = null;
        static private float  cache_Version = -1;

        bool m_bEnableDWF = false;

        bool m_bIsChild;

        #endregion
        #region Properties

        // Messages go through PushbuttonPub's message box, over the plug-in's window
        public DialogResult MsgBox(string pMessage)
        {
            return PushbuttonPub.MsgBox(this.Hwnd, pMessage);
        }

        public DialogResult MsgBox(string pMessage, string pParam)
        {
            return PushbuttonPub.MsgBox(this.Hwnd, string.Format(pMessage, pParam));
        }
       

        #region APlugin Members

        public AcadPlugin()
        {
            m_bIsChild = false;
            m_bEnableDWF = false;

            m_iBackgroundPlotOld = -1;
            m_iAcadLsPasDocOld = -1; 
            m_iUpdateThumbNailOld = -1;

            UtilitiesFactory.Worker.OpenLog(PushbuttonPub.log, "PbPdfAcad" + AcadPluginVersion + ".log", "AutoCAD " + AcadPluginVersion + " v" + PushbuttonPub.Version + " dll:" + Version(), false);
        }

        /// <summary>A release plug-in created with the product codes it serves (17 to 20: the codes' numbers).</summary>
        public AcadPlugin(int[] pProductCodes)
            : this()
        {
            ProductCodes = pProductCodes;
        }

        /// <summary>A release plug-in created with the licence product codes it serves (21 and 22).</summary>
        public AcadPlugin(HashSet<Mirilix.Core.Registration.ProductCodeEnum> pProductCodes)
            : this(pProductCodes.Select(code => (int)code).ToArray())
        {
        }

        /// <summary>The product codes the plug-in was created for; null when created without.</summary>
        internal int[] ProductCodes { get; }

        #region Release members

        /// <summary>The host's OPENPARTIAL value before SetupVariables set it.</summary>
        internal short OpenPartial { get; set; }

        /// <summary>The add-in's operations inside the host (hyperlink and SHX text transfer); null when none is connected.</summary>
        internal IAcadOperations Operator { get; set; }

        /// <summary>The hyperlink processor of a run inside the host; null when the plug-in runs outside it.</summary>
        internal Mirilix.Windows.Utilities.Plugin.IDrawingProcessor<Mirilix.Core.Utilities.Plugin.HyperLinkData> HLProcessor { get; set; }

        /// <summary>The drawing factory of a run inside the host (the background documents); null when the plug-in runs outside it.</summary>
        internal IDocumentFactory DocumentFactory { get; set; }

        /// <summary>The SHX text processor of a run inside the host; null when the plug-in runs outside it.</summary>
        internal Mirilix.Windows.Utilities.Plugin.IDrawingProcessor<Mirilix.Core.Utilities.Plugin.TextData> TextProcessor { get; set; }

        /// <summary>The layouts of the last plot and their page numbers in the PDF.</summary>
        internal Mirilix.Core.Utilities.Plugin.LayoutMapping LayoutMap { get; } = new Mirilix.Core.Utilities.Plugin.LayoutMapping();

        /// <summary>The release's number (16, 23, 24.1 ...): the plugin's version and the registry's current version check.</summary>
        internal abstract double VersionNumber { get; }
        /// <summary>The lowest host version this release plugin accepts.</summary>
        internal abstract double MinVersion { get; }
        /// <summary>The first host version this release plugin no longer accepts.</summary>
        internal abstract double MaxVersion { get; }
        /// <summary>The release's suffix of the Sheet Set Manager ProgID and of the log file.</summary>
        internal abstract string AcadPluginVersion { get; }
        /// <summary>The prefix of the host's registry key for this release ("R23.").</summary>
        internal abstract string RevisionPrefix { get; }
        internal abstract string DWFPrinterName { get; }
        internal abstract string PC3_PS_PRINTER_HIGH { get; }
        internal abstract string PC3_PS_PRINTER_MED { get; }
        internal abstract string PC3_PDF_PRINTER_HIGH { get; }
        internal abstract string PC3_PDF_PRINTER_MED { get; }

        internal abstract AcadConversionSettings CreateAcadConversionSettings();
        internal abstract AcadPageSetup CreatePageSetup();
        /// <summary>Sets the host variables the release needs once per start; a release that needs none keeps this.</summary>
        internal virtual void SetupVariables(AcadDocument acadDoc)
        {
        }
        /// <summary>Puts back the release's own preferences; false when nothing was put back.</summary>
        internal abstract bool ResetPrefs();
        /// <summary>The sheets of a sheet set file (.dst), read through the release's Sheet Set Manager.</summary>
        internal abstract List<ComplexFileData> ProcessComplexFileTypeHelper(string filename);

        /// <summary>
        /// True if the folder holds one of the PostScript drivers (ps6/ps7/ps8.hdi).
        /// </summary>
        internal virtual bool PsPrinterExists(string folder)
        {
            return File.Exists(folder + @"\ps6.hdi") ||
                File.Exists(folder + @"\ps7.hdi") ||
                File.Exists(folder + @"\ps8.hdi");
        }

        #endregion

        public override string[] UnSupportedLanguages
        {
		    get {return new string[]{ "sv" };}
        }

        internal bool IsChildApp
        { 
            get {  return m_bIsChild; }
        }

        public override bool Initialize(object pNativeApp)
        {
            bool rRes = true;

            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME+"Initialize()");

                // A native application object means the plug-in runs inside the host. A null
                // object means a hidden instance is started, but only after confirming that a
                // registry key of this release (RevisionPrefix) exists for the current user.
                if (pNativeApp != null)//we're in the parent app!
                {
                    m_bIsChild = false;
                    m_oNativeApp = pNativeApp;
                    m_oAcadApp = (AcadApplication)pNativeApp;
                }
                else
                {
                    RegistryKey oRegKey = Registry.CurrentUser.OpenSubKey(@"Software\Autodesk\AutoCAD");
                    if (oRegKey == null)
                        return false;

                    String[] subkeynames = oRegKey.GetSubKeyNames();
                    oRegKey.Close();
                    bool bFound = false;
                    foreach (string subkeyname in subkeynames)
                        if (subkeyname.StartsWith(RevisionPrefix))
                            bFound = true;
                    if (!bFound)
                        return false;
                    
                    m_bIsChild = true;
                    m_oAcadApp = new AcadApplication(Activator.CreateInstance(Type.GetTypeFromProgID("AutoCAD.Application")));
                    try
                    {
                        // The process ID is used only when it can be read. If the call fails, the
                        // ID is left unchanged.
                        Mirilix.Core.Utilities.Interop.User32.GetWindowThreadProcessId(new IntPtr(m_oAcadApp.HWND), ref m_iProcessID);
                    }
                    catch
                    {}
                    m_oNativeApp = m_oAcadApp;
                    m_oAcadApp.WindowState = AcWindowState.acMin;
                    m_oAcadApp.Visible = false;
                }

                PushbuttonPub.log.Log(null, GetProductName());

                m_oGlobalConversionSettings = CreateAcadConversionSettings();
                base.OnSaveAsBegin += new OnSaveAsBeginDelegate(AcadPlugin_OnSaveAsBegin);
                base.OnSaveAsEnd += new OnSaveAsEndDelegate(AcadPlugin_OnSaveAsEnd);


                // A printer configuration path left over from an earlier session is restored
                // before any documents are wrapped.
                AcadResetPrefs();

                AcadDocuments oDocs = m_oAcadApp.Documents;
                
                for (int iDoc = 0; iDoc < oDocs.Count; iDoc++)
                {
                    ANativeDoc oDoc = CreateNativeDoc();
                    oDoc.Initialize(oDocs.Item(iDoc));
                    // Documents are inserted at the front, so the list ends up in the reverse
                    // order of the host's collection.
                    m_oNativeDocs.Insert(0,oDoc);
                }
            }
            finally
            {
                PushbuttonPub.log.End(rRes.ToString());
            }

            return true;
        }

        public override List<string> SupportedFileTypes
        {
            get 
            {
                List<string> arTypes = new List<string>();
                arTypes.Add("AutoCAD Drawing (*.dwg)|*.dwg");
                return arTypes;
            }
        }

        public override List<string> SupportedFileExtensions
        {
            get 
            {
                List<string> arTypes = new List<string>();
                arTypes.Add(".dwg");
                return arTypes;
            }
        }
        
        public override List<string> BatchSupportedWhatToPlot
        {
            get 
            {
                List<string> arTypes = new List<string>();
                arTypes.Add("*CURRENT TAB*");
                arTypes.Add("*LAST ACTIVE LAYOUT*");
                arTypes.Add("MODEL");
                arTypes.Add("Model and Layouts");
                arTypes.Add("Model and Layouts by Name");
                arTypes.Add("All Layouts");
                arTypes.Add("All Layouts by Name");
                arTypes.Add("All Model Views");
                arTypes.Add("All Views by Name");
                return arTypes;
            }
        }

        public override void OnTextFormat(object sender)
        {
            PushbuttonTextBox oBox = (PushbuttonTextBox)sender;

            try
            {
                double val = Double.Parse(oBox.Text);
                oBox.Text = val.ToString();

                Units oUnits = (Units)oBox.Attachment;
                TextBox oTextBox = oBox;
                oUnits.FormatTextBox(ref oTextBox);
                
                oBox.Data = Double.Parse(oBox.Text);
            }
            catch (Exception)
            {
                // Input that cannot be parsed or formatted falls back to zero rather than keeping
                // invalid text.
                oBox.Text = "0";
                oBox.Data = 0.0D;
            }
        }

        public override string PageDescriptor
        { 
            get{ return "Layout";}
        }
     
        void AcadPlugin_OnSaveAsBegin(string FileName)
        {
            // DWF mode is chosen by the output extension at the start of each save. It selects the
            // DWF printer and its .pmp file.
            m_bEnableDWF = Path.GetExtension(FileName).ToLower() == ".dwf";
        }

        void AcadPlugin_OnSaveAsEnd(string pFileName)
        {
            m_bEnableDWF = false;
        }

        internal bool DWFEnabled
        {
            get { return m_bEnableDWF; }
        }

        public override bool InitializeNoApp()
        {
            bool rRes = true;

            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME+"InitializeNoApp()");

                m_oGlobalConversionSettings = CreateAcadConversionSettings();
                m_oAcadApp = null;
                m_oNativeDocs.Clear();
            }
            finally
            {
                PushbuttonPub.log.End(rRes.ToString());
            }

            return true;
        }

        public override bool ConvertToPDF(IntPtr pHwnd)
        {
            bool bPromptUser = m_oGlobalConversionSettings.GetBool("PromptForFileName");
            return ConvertToPDF(pHwnd, null, null, null, bPromptUser);
        }

        //Pass pOutputPath or pOutputFile as NULL to use default outputname and path.
        public override bool ConvertToPDF(IntPtr pHwnd, XmlTextWriter pXw, string pOutputPath, string pOutputFilename, bool pPromtFileName)
        {
		    bool bRes = true;
            AcadNativeDoc oAcadNativeDoc = null;
            Mirilix.Interop.acad.AcadDocument oAcadDoc = null;
            PubDoc oPubDoc = null;
		
            try
            {
                PushbuttonPub.log.Log("", "");
                PushbuttonPub.log.Begin(CLASS_NAME+"ConvertToPDF");

                if (PushbuttonPub.ShowRegister(pHwnd, PluginType, false, CoreLoc.Translated.SubProductPlugin))
                {
		            PushbuttonPub.log.Log(null,"------------------------------");
		            PushbuttonPub.log.Log(null, "-- Begin PDF Creation       --");
		            PushbuttonPub.log.Log(null, "------------------------------");

                    Hwnd = pHwnd;

		            // Start by making sure the active document and layout is still valid.
		            if (!ValidateActiveDoc())
			            return false;

                    oAcadNativeDoc = (AcadNativeDoc)GetActiveDoc();
                    oAcadDoc = oAcadNativeDoc.AcadDoc;
             
                    // Background plotting and thumbnail updates are switched off for the run, and
                    // only on version 16.1 or later. The original values are captured so ResetVar
                    // can put them back after the plot.
                    SetVar(oAcadDoc, KEY_BACKGROUNDPLOT, 0, ref m_iBackgroundPlotOld, 16.1F);
                    SetVar(oAcadDoc, KEY_UPDATETHUMBNAIL, 0, ref m_iUpdateThumbNailOld, 16.1F);
		            SetVar(oAcadDoc, KEY_ACADLSPASDOC, 0, ref m_iAcadLsPasDocOld);

                    oPubDoc = new PubDoc();

                    // All-views mode needs at least one saved view. The check runs after SetVar,
                    // and the changed variables are restored in the finally block.
                    if ((m_oGlobalConversionSettings.GetInt("WhatToPlot") == (int)WhatToPlotEnum.AllViews)
                        && oAcadNativeDoc.AcadDoc.Views.Count == 0)
                    {
                        PushbuttonPub.log.Err(null, "Can not plot all views, Active Document view count is zero.", null);
                        MsgBox(CoreLoc.Translated.MSG_ERR_PLOT_ALL_VIEWS_FAILED);
                        return false;
                    }

                    // Precalculate the filename from the Automation document
                    String sDefaultFileType = m_oGlobalConversionSettings.GetString("DefaultFileType");
                    if (sDefaultFileType == null || sDefaultFileType.Length == 0)
                    {
                        sDefaultFileType = ".pdf";
                    }

                    String sLayoutString = "";

                    if ((m_oGlobalConversionSettings.GetInt("WhatToPlot") == (int)WhatToPlotEnum.CurrentTab) &&
                        m_oGlobalConversionSettings.GetBool("AppendLayoutName"))
                    {
                        // The layout name is appended only when plotting the current tab.
                        // Backslashes in it become underscores so the name cannot add a folder
                        // level.
                        sLayoutString = "-" + oAcadNativeDoc.CurrentSheetName.Replace('\\','_');
                    }

                    String sFilename = oAcadNativeDoc.FullName;
                    String sOutputFile = Path.GetDirectoryName(sFilename) + "\\" + Path.GetFileNameWithoutExtension(sFilename) +
                        sLayoutString + sDefaultFileType;

                    // A caller-supplied file name replaces the drawing's base name and keeps the
                    // drawing's folder. Its extension, if present, also replaces the default file
                    // type.
                    if (!String.IsNullOrEmpty(pOutputFilename))
                    {
                        String sExt = Path.GetExtension(pOutputFilename);
                        if (!String.IsNullOrEmpty(sExt))
                        {
                            sDefaultFileType = sExt;
                        }
                        sOutputFile = Path.Combine(Path.GetDirectoryName(sFilename), 
                            Path.GetFileNameWithoutExtension(pOutputFilename) + sDefaultFileType);
                        
                    }

                    // An explicit output path overrides the folder choice. Otherwise
                    // "UseLastPDFFolder" selects the folder: "1" means the last PDF folder and "2"
                    // means the projects folder. Either one is used only when it is not empty, and
                    // any other value keeps the drawing's folder.
                    if (!String.IsNullOrEmpty(pOutputPath))
                    {
                        sOutputFile = Path.Combine(pOutputPath, Path.GetFileNameWithoutExtension(sOutputFile) + sDefaultFileType);
                    }
                    else
                    {
                        String sUseLastPDFFolder = m_oGlobalConversionSettings.GetString("UseLastPDFFolder");
                        switch (sUseLastPDFFolder)
                        {
                            case "1":
                                String sLastPDFFolder = m_oGlobalConversionSettings.GetString("LastPDFFolder");
                                if (sLastPDFFolder.Length > 0)
                                    sOutputFile = sLastPDFFolder + "\\" +
                                        Path.GetFileNameWithoutExtension(sOutputFile) +
                                        sDefaultFileType;
                                break;
                            case "2":
                                String sProjectsFolder = m_oGlobalConversionSettings.GetString("ProjectsFolder");
                                if (sProjectsFolder.Length > 0)
                                    sOutputFile = sProjectsFolder + "\\" + 
                                        Path.GetFileNameWithoutExtension(sOutputFile) + 
                                        sDefaultFileType;
                                break;
                        }
                        
                    }

                    JobOpts oOpts = m_oGlobalConversionSettings.GetJobOptsCopy();

                    if (sFilename == "")    //there was no available file, cancel.
                    {
                        PushbuttonPub.log.Err(null, "File name could not be found!", null);
                        return false;
                    }

                    //****************************
                    //PDF DESTINATION IS SELECTED
                    if ((pPromtFileName == true) ||     //show it anyway if someone selected it via batch
                        (Path.GetDirectoryName(sFilename).Length == 0))    //show too if there is no drawing path for some reason
                    {
                        //we default to the personal folder iff we dont have a valid directory to save into (that we can use)

                        string sOutputDir = Path.GetDirectoryName(sOutputFile);
                        // An output folder that is empty or just the root separator is replaced
                        // with the user's Documents folder, so the dialog opens in a usable place.
                        if (String.IsNullOrEmpty(sOutputDir) || sOutputDir == "\\")
                        {
                            sOutputFile = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal),
                                Path.GetFileName(sOutputFile));
                        }

                        sOutputFile = oPubDoc.ShowSaveAs(new IntPtr(oAcadDoc.HWND), sOutputFile, m_oGlobalConversionSettings.AppName, oOpts);
                        // The settings are reloaded after the dialog, since choices made in it may
                        // have changed them.
                        m_oGlobalConversionSettings.Reload();
                    }
                    else
                    {
                        // When no dialog is shown, an existing output file is tested by opening it
                        // for writing, which keeps it. This surfaces a lock early, before the plot
                        // runs. The user can retry until the file is free, or cancel and end the
                        // run.
                        while (true)
                        {
                            bool bCont = true;
                            try //testing file writability is the only way to ensure that AutoCAD doesn't stop at a late point
                            {
                                if (File.Exists(sOutputFile))
                                {
                                    FileInfo oFi = new FileInfo(sOutputFile);
                                    FileStream oStream = oFi.Open(FileMode.Open, FileAccess.Write);
                                    oStream.Close();
                                }
                            }
                            catch (Exception oEx)
                            {
                                if (MsgBox(CoreLoc.Translated.MSG_ERR_FILE_ACCESS_ERROR, sOutputFile) == System.Windows.Forms.DialogResult.Cancel)
                                {
                                    PushbuttonPub.log.Err(null, "File name was locked!", oEx);
                                    return false;
                                }
                                else
                                    bCont = false;
                            }
                            if (bCont == true)
                                break;
                        }
                    }
                    //END

                    if (String.IsNullOrEmpty(sOutputFile))
                    {
                        PushbuttonPub.log.Err(null, "File name was blank!", null);
                        return false;
                    }

                    OnSaveAsBeginStub(sOutputFile);
                    PushbuttonPub.log.Log(null, "PLUGIN STARTING PDF FILE: " + sOutputFile);

                    ArrayList arPlotLayouts = GetPlotLayoutList(oAcadDoc);

                    // The active layout is remembered because plotting can switch tabs. After
                    // DoEvents lets pending work finish, the layout is switched back if it
                    // changed.
                    AcadLayout oCurrentLayout = oAcadNativeDoc.AcadDoc.ActiveLayout;
                    
                    bool bIsAllViewsMode = (m_oGlobalConversionSettings.GetInt("WhatToPlot") == (int)WhatToPlotEnum.AllViews);
                    string[] arPlotLayoutsArray = (string[])arPlotLayouts.ToArray(typeof(string));
                    
                    AddToPubDocResultEnu eRes = oAcadNativeDoc.PlotLayoutToPubDoc(oPubDoc, arPlotLayoutsArray,
                        oOpts.Copy(), false, bIsAllViewsMode, pXw, sOutputFile);
                    
                    // A negative result from PlotLayoutToPubDoc is a failure and ends the run. A
                    // positive result is only logged as a warning.
                    if (eRes < 0)
                    {
                        PushbuttonPub.log.Err(null, "PlotLayoutToPubDoc failed returning " + eRes, null);
                        return false;
                    }
                    else if (eRes > 0)
                    {
                        PushbuttonPub.log.Err(null, "PlotLayoutToPubDoc Warning " + eRes, null); 
                    }
                    
                    Application.DoEvents();
                    if (oAcadNativeDoc.AcadDoc.ActiveLayout.Name != oCurrentLayout.Name)
                        oAcadNativeDoc.AcadDoc.ActiveLayout = oCurrentLayout;

		            if (m_oGlobalConversionSettings.GetBool("LineMergeOn"))
                    {
			            m_oGlobalConversionSettings.GetString("LineMergeBlendMode");
			            string sAlpha = m_oGlobalConversionSettings.GetString("LineMergeAlpha");
			            try
                        {
                            double dVal = Double.Parse(sAlpha, PushbuttonPub.NFI);
				        }
			            catch(Exception) {}
		            }

		            OnSaveAsNotifyStub(oPubDoc);

        	
                    PbSaveAsResultEnu eSaveRes = oPubDoc.SaveAs(new IntPtr(oAcadDoc.HWND), sOutputFile, m_oGlobalConversionSettings.AppName);

                    // A user cancel skips all messages and does not record the folder. The regen
                    // and variable restore below still run.
                    if (eSaveRes != PbSaveAsResultEnu.UserCancel)
                    {
                        if (eSaveRes == PbSaveAsResultEnu.ViewerNotInstalled)
                        {
                            PushbuttonPub.log.Err(null, "ERROR: READER NOT INSTALLED", null);
                            bRes = false;
                            MsgBox(CoreLoc.Translated.MSG_ERR_READER_NOT_INSTALLED, Path.GetExtension(sOutputFile));
                        }
                        else if (eSaveRes < 0)
                        {
                            PushbuttonPub.log.Err(null, "ERROR SAVING PDF FILE: " + (int)eSaveRes + " : " + eSaveRes.ToString() + ", " + oPubDoc.ConverterErrorDescription, null);
                            bRes = false;
                            
                            if (MsgBox(CoreLoc.Translated.MSG_ERR_UNKNOWN_ERROR_PbPDFDynamicAcad, string.Format(CoreLoc.Translated.ErrorUnknown, CoreLoc.Translated.SupportEmail)) == DialogResult.Yes)
                            {
                                PushbuttonPub.ShowLog();
                            }
                        }
                        else
                        {
                            OnSaveAsEndStub(sOutputFile);

                            // The folder is remembered only after a successful save, for the
                            // "UseLastPDFFolder" option.
                            m_oGlobalConversionSettings.SetString("LastPDFFolder", Path.GetDirectoryName(sOutputFile));

                            PushbuttonPub.log.Log(null, "PDF FILE SAVED");
                            bRes = true;

                        }
                    }
                    oAcadDoc.Regen(AcRegenType.acAllViewports);

                    m_oGlobalConversionSettings.Update();
                }
            }
            catch(Exception oEx)
            {
                PushbuttonPub.log.Err(null, null, oEx);

                if (MsgBox(CoreLoc.Translated.MSG_ERR_UNKNOWN_ERROR_PbPDFDynamicAcad, string.Format(CoreLoc.Translated.ErrorUnknown, CoreLoc.Translated.SupportEmail)) == DialogResult.Yes)
                {
                    PushbuttonPub.ShowLog();
                }
                return false;
            }
            finally
            {
                // The DWF flag is cleared on every exit so the next run defaults to PDF printers.
                m_bEnableDWF = false;
                if (oAcadDoc != null)
                {
                    ResetVar(oAcadDoc, KEY_BACKGROUNDPLOT, m_iBackgroundPlotOld);
                    ResetVar(oAcadDoc, KEY_UPDATETHUMBNAIL, m_iUpdateThumbNailOld);
                    ResetVar(oAcadDoc, KEY_ACADLSPASDOC, m_iAcadLsPasDocOld);
                }
                PushbuttonPub.log.Log(null, "------------------------------");
                PushbuttonPub.log.Log(null, "-- End PDF Creation         --");
                PushbuttonPub.log.Log(null, "------------------------------");
                PushbuttonPub.log.End(null);
                PushbuttonPub.log.Log("", "");
            }
            
		    return bRes;
        }
        
        public override string Version()
        {
            string rResult = "No Version";

            try
            {
                Assembly oMyAssembly = Assembly.GetExecutingAssembly();
                rResult = oMyAssembly.GetName().Version.ToString();
            }
            catch (Exception) { }

            return rResult;
        }

        public override string PluginVersion
        {
            get{ return VersionNumber.ToString("0.0", CultureInfo.InvariantCulture);}
        }

        public override void QuitApp()
        {
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME+"QuitApp");

                if (m_oAcadApp != null)
                {
                    try
                    {
                        // The document list is iterated through a copy, since closing a document
                        // can remove it from m_oNativeDocs through ReleaseDoc.
                        ArrayList oNativeDocs = new ArrayList(m_oNativeDocs);
                        foreach (AcadNativeDoc oDoc in oNativeDocs)
                        {
                            oDoc.CloseDoc(false);
                        }

                    }
                    catch (Exception oEx)
                    {
                        PushbuttonPub.log.Err(null, null, oEx);
                    }
                    m_oAcadApp.Quit();
                }
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err(null, null, oEx);
            }
            finally
            {
                PushbuttonPub.log.End(null);
            }
        }


        public override ANativeDoc GetActiveDoc()
        {
            // A sub-active document, if one is set, takes priority over the host's active
            // document.
            if (m_oSubActiveDoc != null)
                return m_oSubActiveDoc;

            ANativeDoc oNativeDoc = null;

            AcadDocument oAcadDoc = m_oAcadApp.ActiveDocument;
            if (oAcadDoc != null)
            {
                string sDocName = AcadNativeDoc.GetTheDocName(oAcadDoc);
                    oNativeDoc = GetDocByName(sDocName, false);

                    if (oNativeDoc == null)
                    {
                        // A pending wrapper is consumed once and then cleared, so it is not reused
                        // for another document.
                        if (AcadNativeDoc.InternalActiveAcadNativeDoc != null)
                        {
                            oNativeDoc = AcadNativeDoc.InternalActiveAcadNativeDoc;
                            AcadNativeDoc.InternalActiveAcadNativeDoc = null;
                        }
                        else
                        {
                            oNativeDoc = CreateNativeDoc();
                        }
                    
                        oNativeDoc.Initialize(oAcadDoc);
                        m_oNativeDocs.Insert(0,oNativeDoc);
                    }
                
            }
            return oNativeDoc;
        }

        public override string GetHelpFile()
        {
            string sResult = "";
            string sRegKey = AcadPlugin.APP_REG_KEY;
            RegistryKey oRegKey = Registry.LocalMachine.OpenSubKey(sRegKey);
            if (oRegKey != null)
            {
                sResult = (string)oRegKey.GetValue("HelpFile");
                oRegKey.Close();
            }

            return sResult;
        }

        public override List<string> GetUnsavedFileList()
        {
            try
            {       
                AcadDocuments oDocs = m_oAcadApp.Documents;

                for(int i=0; i<oDocs.Count; i++)
                {
                    AcadDocument doc = oDocs.Item(i);
                    string sDocName = AcadNativeDoc.GetTheDocName(doc);
                    ANativeDoc oNativeDoc = GetDocByName(sDocName, false);

                    if (oNativeDoc == null)
                    {
                        oNativeDoc = CreateNativeDoc();

                        oNativeDoc.Initialize(doc);
                        m_oNativeDocs.Insert(0,oNativeDoc);
                    }
                }
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err(CLASS_NAME+"GetUnsavedFileList", null, oEx);
            }

            List<string> arFiles = new List<string>();

            // The loop runs backwards because entries whose COM document no longer responds are
            // removed from the list while it is iterated.
            for (int ii = m_oNativeDocs.Count - 1; ii >= 0; ii--)
            {
                AcadNativeDoc doc = m_oNativeDocs[ii] as AcadNativeDoc;

                try
                {
                    if (!doc.AcadDoc.Saved)
                        arFiles.Add(doc.FullName);
                }
                catch
                {
                    m_oNativeDocs.Remove(doc);
                }
            }

            return arFiles;
        }

        internal void ReleaseDoc(AcadNativeDoc pDoc)
        {
            m_oNativeDocs.Remove(pDoc);
        }

        #endregion

        #region Protected Methods

        private bool ValidateActiveDoc()
        {
    	    Mirilix.Interop.acad.AcadDocument pAcadDoc;
    	    AcadLayout pAcadLayout; 
            bool bRes = true;

            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME+"ValidateActiveDoc()");

                if (m_oNativeApp == null || m_oAcadApp == null)
                {
                    PushbuttonPub.log.Err(null, "VALIDATION ERROR: Could Not Validate AutoCAD ActiveX Application object.", null);
                    return false;
                }

                AcadNativeDoc pNativeDoc = (AcadNativeDoc)GetActiveDoc();
                if (pNativeDoc == null || pNativeDoc.AcadDoc == null)
                {
                    PushbuttonPub.log.Err(null, "VALIDATION ERROR: Could Not Validate AutoCAD ActiveX ActiveDrawing object.", null);
                    return false;
                }
                pAcadDoc = pNativeDoc.AcadDoc;

                pAcadLayout = pAcadDoc.ActiveLayout;
                if (pAcadLayout == null)
                {
                    PushbuttonPub.log.Err(null, "VALIDATION ERROR: Could Not Validate AutoCAD ActiveX ActiveLayout object.", null);
                    return false;
                }
                
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err(CLASS_NAME+"ValidateActiveDoc()", null, oEx);
                bRes = false;
            }
            finally
            {
                PushbuttonPub.log.End(bRes.ToString());

            }
            return bRes;
        }

        public override string[] GetPlotLayoutList(ANativeDoc pNativeDoc)
        {
            AcadNativeDoc oAcadNativeDoc = (pNativeDoc as AcadNativeDoc);
            if (oAcadNativeDoc != null)
            {
                return (string[])GetPlotLayoutList(oAcadNativeDoc.AcadDoc).ToArray(typeof(String));
            }
            return null;
        }

        private ArrayList GetPlotLayoutList(AcadDocument pAcadDoc)
        {
            ArrayList rResult = new ArrayList();

            int iWhatToPlot = m_oGlobalConversionSettings.GetInt("WhatToPlot");

            if (iWhatToPlot == (int)WhatToPlotEnum.CurrentTab)
            {
                rResult.Add(pAcadDoc.ActiveLayout.Name);
            }
            else if (iWhatToPlot == (int)WhatToPlotEnum.ModelAndLayouts)
            {
                bool bIncludeModel = m_oGlobalConversionSettings.GetBool("IncludeModel");
                // When the model tab is left out, the array has one slot fewer and each layout's
                // TabOrder is shifted down by one. With three paper layouts, model at TabOrder 0
                // and layouts at 1 to 3, the array holds 3 names at indices 0 to 2. With the model
                // included it holds 4 names at indices 0 to 3. The code assumes TabOrder values
                // run without gaps from 0 to Count - 1.
                string[] arLayouts = new string[pAcadDoc.Layouts.Count + (bIncludeModel ? 0 : -1)];
                foreach (AcadLayout oLayout in pAcadDoc.Layouts)
                {
                    int iOrder = oLayout.TabOrder;
                    if (iOrder != 0 || (bIncludeModel))
                    {
                        arLayouts[iOrder + (bIncludeModel ? 0 : -1)] = oLayout.Name;
                    }
                }
                rResult.AddRange(arLayouts);
            }
            else if (iWhatToPlot == (int)WhatToPlotEnum.AllViews)
            {
                foreach (AcadView oView in pAcadDoc.Views)
                {
                    rResult.Add(oView.Name);
                }

                bool bOrderByName = (m_oGlobalConversionSettings.GetBool("AlphabeticalOrder"));
                
                if (bOrderByName)
                    rResult.Sort();
            }
            return rResult;
        }
        
        #endregion

        internal bool VerifyPsPrinter()
        {
            string sDriversPath = m_oAcadApp.Preferences.Files.DriversPath;
            char[] separator = {';'};
            String[] arDirs = sDriversPath.Split(separator);

            foreach (String sDir in arDirs)
            {
                // A PostScript driver counts as available if any folder in the semicolon-separated
                // drivers path holds one of these three .hdi files.
                if (File.Exists(sDir + @"\ps6.hdi") || 
                    File.Exists(sDir + @"\ps7.hdi") ||
                    File.Exists(sDir + @"\ps8.hdi"))
                {
                    return true;
                }
            }
            return false;
        }
               
        public float GetAutocadVersion()
        {
            // The version is cached in a static field. After the first call it is never read from
            // the application again, even after the application object is replaced.
            if (cache_Version == -1)
            {
                String sVer = m_oAcadApp.Version;

                StringBuilder sbVer = new StringBuilder();


                PushbuttonPub.log.Log(CLASS_NAME+"GetAutocadVersion()", "AutoCAD Version Number : " + sVer.ToString());
                bool DecimalSepFound = true;
                // Only digits and the first punctuation character are kept. That character becomes
                // the current culture's decimal separator, so the Single.Parse below succeeds
                // under any culture. For example, "16.2s (LMS Tech)" yields "16.2", and with a
                // comma culture "16,2", both parsing to 16.2.
                foreach (Char c in sVer)
                {
                    if (Char.IsDigit(c))
                        sbVer.Append(c);
                    else if (Char.IsPunctuation(c))
                    {
                        if (DecimalSepFound == true)
                        {
                            sbVer.Append(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                            DecimalSepFound = false;
                        }
                    }
                }

                try
                {
                    PushbuttonPub.log.Debug(CLASS_NAME+"GetAutocadVersion()", "Filter Version : " + sbVer.ToString());
                    cache_Version = Single.Parse(sbVer.ToString());
                }
                catch (Exception e)
                {
                    PushbuttonPub.log.Err(CLASS_NAME+"GetAutocadVersion()", null, e);
                    // If the version cannot be parsed, 15 is cached. This is below every minimum
                    // version in use here, so the version-gated variables are then skipped.
                    cache_Version = 15F;
                }
                PushbuttonPub.log.Log(CLASS_NAME+"GetAutocadVersion()", "AutoCAD vCached Number : " + cache_Version.ToString());
            }
            return cache_Version;
        }

        private string GetCurVerPath()
        {
            try
            {
                if (cache_GetCurVerPath == null)
                {
                    // When the running version matches this plug-in's major version, the
                    // current-version subkeys are read from HKCU. Otherwise they are read from
                    // HKLM. The cached result is two levels deep, such as "\<CurVer>\<CurVer>",
                    // and is appended to registry paths.
                    if ((int)GetAutocadVersion() == (int)VersionNumber)
                    {
                        RegistryKey oRegKey = Registry.CurrentUser.OpenSubKey(@"Software\Autodesk\AutoCAD");
                        String sCurVer = (string)oRegKey.GetValue("CurVer");
                        oRegKey.Close();
                        oRegKey = Registry.CurrentUser.OpenSubKey(@"Software\Autodesk\AutoCAD\"+sCurVer);
                        String sCurVer2 = (string)oRegKey.GetValue("CurVer");
                        oRegKey.Close();
                        cache_GetCurVerPath = @"\"+sCurVer+@"\"+sCurVer2;
                    }
                    else
                    {
                        RegistryKey oRegKey = Registry.LocalMachine.OpenSubKey(@"Software\Autodesk\AutoCAD");
                        String sCurVer = (string)oRegKey.GetValue("CurVer");
                        oRegKey.Close();
                        oRegKey = Registry.LocalMachine.OpenSubKey(@"Software\Autodesk\AutoCAD\"+sCurVer);
                        String sCurVer2 = (string)oRegKey.GetValue("CurVer");
                        oRegKey.Close();
                        
                        cache_GetCurVerPath = @"\"+sCurVer+@"\"+sCurVer2;
                    }
                }
            }
            catch (Exception oEx)
            {
                // On failure the cache stays null, so the next call tries again. Callers then
                // concatenate null, which leaves their base key unchanged.
                PushbuttonPub.log.Err(CLASS_NAME+"GetCurVerPath()", null, oEx);
            }

            return cache_GetCurVerPath;
        }

        public string GetCurVerSetting(string Name)
        {
            string rResult = "";
            string sRegKey = AcadPlugin.APP_REG_KEY + GetCurVerPath();

            RegistryKey oRegKey = Registry.CurrentUser.OpenSubKey(sRegKey);
            if (oRegKey != null)
            {
                rResult = (string)oRegKey.GetValue(Name);
                oRegKey.Close();
            }
            return rResult;
        }
        
        public void SetCurVerSetting(string Name, string Value)
        {
            string sRegKey = AcadPlugin.APP_REG_KEY + GetCurVerPath();

            RegistryKey oRegKey = Registry.CurrentUser.CreateSubKey(sRegKey);
            if (oRegKey != null)
            {
                oRegKey.SetValue(Name, Value);
                oRegKey.Close();
            }
        }



        public string GetAutoCadRoamableRoot()
        {
            string rResult = "";
            string sRegKey = @"Software\Autodesk\AutoCAD\" + GetCurVerPath();
            RegistryKey oRegKey = Registry.CurrentUser.OpenSubKey(sRegKey);
            if (oRegKey != null)
            {
                rResult = (string)oRegKey.GetValue("RoamableRootFolder");
                oRegKey.Close();
            }
            return rResult;

        }

        public override string GetProductName()
        {
            string rResult = "";
            string sRegKey = @"Software\Autodesk\AutoCAD\" + GetCurVerPath();
            RegistryKey oRegKey = Registry.LocalMachine.OpenSubKey(sRegKey);
            if (oRegKey != null)
            {
                rResult = (string)oRegKey.GetValue("ProductName");
                oRegKey.Close();
            }
            return rResult;
        }

        /// <summary>
        /// Returns a change stamp for the given plotter configuration file and its media file, so a
        /// caller can tell when either has been rewritten.
        /// </summary>
        internal long PmpTicks(string pPC3FileName)
        {
            try
            {
                long rResult = 0;
                long lPc3 = 0;
                long lPmp1 = 0;
                long lPmp2 = 0;
                long lPmp3 = 0;

                string sPc3Path = GetPC3Folder(true) + @"\" + pPC3FileName;
                if (File.Exists(sPc3Path))
                    lPc3 = File.GetLastWriteTime(sPc3Path).Ticks;

                rResult = lPc3;

                // The result is the newest last-write time, in ticks, across the .pc3 file and up
                // to three copies of the media .pmp file. If none of these files exist the result
                // is 0, and -1 means an exception was thrown.
                if (AcadPageSetup.MEDIA_PMP_FILE != null)
                {
                    string sPmpName = AcadPageSetup.MEDIA_PMP_FILE;

                    string sPmpPath = GetPC3Folder(true) + @"\" + sPmpName;
                    string sPmpPath2 = GetPC3Folder(false) + @"\" + sPmpName;

                    string sPmpPath3 = "";
                    try
                    {
                        sPmpPath3 = m_oAcadApp.Preferences.Files.PrinterDescPath + @"\" + sPmpName;
                    }
                    catch (Exception e)
                    {
                        PushbuttonPub.log.Err("MilaVan.AcadPlugin.PmpTicks", "StrBbFile3", e);
                    }

                    if (File.Exists(sPmpPath))
                    {
                        lPmp1 = File.GetLastWriteTime(sPmpPath).Ticks;
                        if (lPmp1 > rResult)
                            rResult = lPmp1;
                    }

                    if (File.Exists(sPmpPath2))
                    {
                        lPmp2 = File.GetLastWriteTime(sPmpPath2).Ticks;
                        if (lPmp2 > rResult)
                            rResult = lPmp2;
                    }

                    if (File.Exists(sPmpPath3))
                    {
                        lPmp3 = File.GetLastWriteTime(sPmpPath3).Ticks;
                        if (lPmp3 > rResult)
                            rResult = lPmp3;
                    }
                }
                return rResult;
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "PmpTicks", null, oEx);
            }
            return -1;
        }

        private void CopyPMPFiles(string pPrinterDescPath)
        {
            try
            {
                // Only the .pmp file for the current output kind is copied. An existing target
                // file is never overwritten, and copy errors are logged rather than thrown.
                if (!m_bEnableDWF)
                {
                    if (AcadPageSetup.MEDIA_PMP_FILE != null)
                    {
                        string sPmpTarget = Path.Combine(pPrinterDescPath, AcadPageSetup.MEDIA_PMP_FILE);
                        if (!File.Exists(sPmpTarget))
                        {
                            string sPmpSource = Path.Combine(GetPC3Folder(true), AcadPageSetup.MEDIA_PMP_FILE);
                            File.Copy(sPmpSource, sPmpTarget);
                        }
                    }
                }
                else
                {
                    string sPmpTarget = Path.Combine(pPrinterDescPath, "Mirilix DWF.pmp");
                    if (!File.Exists(sPmpTarget))
                    {
                        string sPmpSource = Path.Combine(GetPC3Folder(true), "Mirilix DWF.pmp");
                        File.Copy(sPmpSource, sPmpTarget);
                    }
                }
            }
            catch(Exception oEx)
            {
                PushbuttonPub.log.Err(CLASS_NAME+"CopyPMPFiles", null, oEx);
            }
            
        }

        internal bool AcadSetPrefs(bool pSilent)
        {
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME+"AcadSetPrefs()");

                CopyPMPFiles(m_oAcadApp.Preferences.Files.PrinterDescPath);

                string strPrefProfile = m_oAcadApp.Preferences.Profiles.ActiveProfile;
                PushbuttonPub.log.Log(null, "Original Profile Name: " + strPrefProfile);
                // The original profile and printer configuration path are saved under the
                // current-version key before anything changes. AcadResetPrefs relies on these
                // values to restore the settings, including in a later session, because Initialize
                // calls it at startup.
                SetCurVerSetting("Profile", strPrefProfile);
                        
                string strPriorPath = m_oAcadApp.Preferences.Files.PrinterConfigPath;
                PushbuttonPub.log.Log(null, "Original PrinterConfigPath: " + strPriorPath);
                SetCurVerSetting("PrinterConfigPath", strPriorPath);

                // Passing true to GetPC3Folder returns the fixed common application data folder.
                // When the HeiDi PostScript driver is not in use, the per-user "PC3Path" override
                // is tried first. If setting it fails, the fixed folder is retried.
                string strBBPath = GetPC3Folder(!AcadPageSetup.UseHeidiPSDriver());
                PushbuttonPub.log.Log(null, "Set PrinterConfigPath To: " + strBBPath);

                if (Directory.Exists(strBBPath))
                {
                    try
                    {
                        if (m_oAcadApp.Preferences.Files.PrinterConfigPath != strBBPath)
                            m_oAcadApp.Preferences.Files.PrinterConfigPath = strBBPath;
                    }
                    catch (Exception oEx)
                    {
                        PushbuttonPub.log.Err(null, "ERROR: Could not set Plotter Path. Retry Default!", oEx);
                        try
                        {
                            strBBPath = GetPC3Folder(true);
                            if (m_oAcadApp.Preferences.Files.PrinterConfigPath != strBBPath)
                                m_oAcadApp.Preferences.Files.PrinterConfigPath = strBBPath;
                        }
                        catch (Exception oEx2)
                        {
                            PushbuttonPub.log.Err(null, "ERROR: Could not set Plotter Path: " + strBBPath, oEx2);
                            if (!pSilent)
                            {
                                MsgBox(CoreLoc.Translated.MSG_ERR_NOSET_BB_PLOT_FOLDER, strBBPath);
                            }
                            return false;
                        }
                    }
                }
                else
                {
                    PushbuttonPub.log.Err(null, "ERROR: Could not find plotter folder: " + strBBPath, null);
                    if (!pSilent)
                    {
                        MsgBox(CoreLoc.Translated.MSG_ERR_NOFIND_BB_PLOT_FOLDER, strBBPath);
                    }
                    return false;
                }   
            }
            finally
            {
                PushbuttonPub.log.End(null);
            }
            return true;
        }
    
        internal bool AcadResetPrefs()
        {
            // AcadSetPrefs stores this value before it redirects the printer configuration path.
            // It is read before the try block, so a registry error here escapes without logging.
            string strPriorPath = GetCurVerSetting("PrinterConfigPath");
            bool bRes = false;
            
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME+"AcadResetPrefs()");

                if (strPriorPath != "")
                {
                    try
                    {
                        try
                        {
                            PushbuttonPub.log.Log("Reset PrinterConfigPath To: " + strPriorPath);
                            if (m_oAcadApp.Preferences.Files.PrinterConfigPath != strPriorPath)
                                m_oAcadApp.Preferences.Files.PrinterConfigPath = strPriorPath;
                            bRes = true;
                        }
                        catch (ArgumentException ae)
                        {
                            // read only
                            DirectoryInfo di = new DirectoryInfo(strPriorPath);

                            if ((di.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                            {
                                string sPriorDir = Path.Combine(GetAutoCadRoamableRoot(), "BBPlotters");
                                if (!Directory.Exists(sPriorDir))
                                    Directory.CreateDirectory(sPriorDir);
                                string linkname = "PC3Link";
                                if (!Mirilix.Core.Utilities.Win32Util.CreateShortcut(linkname, Path.Combine(sPriorDir, linkname), strPriorPath))
                                {
                                    PushbuttonPub.log.Err(null, "Error creating shortcut: " + sPriorDir + linkname, ae);
                                    throw ae;
                                }

                                if (m_oAcadApp.Preferences.Files.PrinterConfigPath != sPriorDir)
                                    m_oAcadApp.Preferences.Files.PrinterConfigPath = sPriorDir;
                            }
                            else
                                throw ae;
                            // Returning here skips clearing the saved "PrinterConfigPath" and
                            // "Profile" values, so they are still present on the next reset.
                            return true;
                        }
                    }
                    catch (Exception oEx) //illegal (locked) path
                    {
                        // The outer handler only falls back to the default plotter folder if the
                        // path is not already the saved one.
                        if (m_oAcadApp.Preferences.Files.PrinterConfigPath != strPriorPath)
                        {
                            PushbuttonPub.log.Err(null, "Could not reset PrinterConfigPath, try default AutoCAD PrinterConfigPath.", oEx);
                            // The fallback path is built by plain concatenation. It therefore
                            // depends on the roamable root value ending with a separator.
                            string strDefaultPlotterPath = GetAutoCadRoamableRoot()+"Plotters";
                            PushbuttonPub.log.Log(null, "Reset Plotter Path To: " + strDefaultPlotterPath);
                            try
                            {
                                if (m_oAcadApp.Preferences.Files.PrinterConfigPath != strDefaultPlotterPath)
                                    m_oAcadApp.Preferences.Files.PrinterConfigPath = strDefaultPlotterPath;
                                bRes = true;
                            }
                            catch (Exception oEx2)
                            {
                                
                                // The setter can throw even though the value was accepted. So it
                                // counts as success when the path now reads back as the target.
                                if (m_oAcadApp.Preferences.Files.PrinterConfigPath != strDefaultPlotterPath) //might be the same if it if illegal yet readible (another process wrote the file
                                {
                                    PushbuttonPub.log.Err(null, "ERROR: Could not reset PrinterConfigPath.", oEx2);
                                    return false;
                                }
                                else
                                    bRes = true;
                            }
                        }
                        else
                            bRes = true;
                    }
                    // The saved values are cleared only after the restore attempt. An empty
                    // "PrinterConfigPath" is what marks the preferences as already reset.
                    SetCurVerSetting("PrinterConfigPath", "");
                    SetCurVerSetting("Profile", "");
                }
                else
                {
                    PushbuttonPub.log.Log(null, "OK: Plotter Already Reset");
                    bRes = false;
                }
            }
            finally
            {
                PushbuttonPub.log.End(bRes.ToString());
            }
            return bRes;
        }

        internal string GetPC3Folder(bool pDefault)
        {
            string rResult = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData),
                    @"Mirilix Software\Pushbutton PDF\AutoCAD\PC3");
		    
		    // The per-user "PC3Path" value overrides the common folder only when pDefault is
		    // false. If the key or value is missing, the common folder is used.
		    if (!pDefault)
            {
			    RegistryKey oRegKey = Registry.CurrentUser.OpenSubKey(APP_REG_KEY);
                if ( oRegKey != null )
                {
                    rResult=(string)oRegKey.GetValue("PC3Path", rResult);
                    oRegKey.Close();
                }
            }
            
            return rResult;
        }

        public bool IsHighResolution()
        {
            // A LineQuality of 0 is treated as high resolution, and every other value as mid
            // resolution.
            return (m_oGlobalConversionSettings.GetInt("LineQuality") == 0);
        }

        public string GetMirilixPrinter()
        {
            double dVer = GetAutocadVersion();
		    bool bHighRes = IsHighResolution();

            // Printer names exist only for major version 16. Any other version gets an empty
            // string.
            if(dVer >=16 && dVer < 17 )
		    {
                // DWF output takes priority over the resolution and driver choices.
                if (m_bEnableDWF)
                    return "Mirilix DWF8.pc3";
			    if(AcadPageSetup.UseHeidiPSDriver())
			    {
				    if(bHighRes == false)
					    return "Mirilix PS8 MidRes.pc3";
				    else
					    return "Mirilix PS8 HighRes.pc3";
			    }
			    else
			    {
                    if (bHighRes == false)
                        return "Mirilix PDF8 Printer MidRes.pc3";
                    else
                        return "Mirilix PDF8 Printer HighRes.pc3";
			    }
		    }
            return "";
        }

        public short GetVar(AcadDocument pAcadDoc, string pKey)
        {
            return GetVar(pAcadDoc, pKey, 0); //get from all versions
        }

        public short GetVar(AcadDocument pAcadDoc, string pKey, float pMinVer)
        {
            try
            {
                if (pMinVer <= GetAutocadVersion())
                    return (short)pAcadDoc.GetVariable(pKey);
                else
                    return 0;
            }
            catch {}
            // -1 is returned only when reading the variable throws. A version below pMinVer
            // returns 0 instead.
            return -1;
        }

        /// <summary>
        /// Switches off the host's warning for drawings last saved by another program (DWGCHECK) before
        /// pFileName is opened; a host without an open drawing keeps its setting.
        /// </summary>
        internal void RemoveDWGCheckWarning(string pFileName)
        {
            try
            {
                if (m_oAcadApp != null && m_oAcadApp.Documents.Count > 0)
                    m_oAcadApp.ActiveDocument.SetVariable("DWGCHECK", (short)0);
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "RemoveDWGCheckWarning()", pFileName, oEx);
            }
        }

        internal void SetVar(AcadDocument pAcadDoc, string pKey, short pVal, ref short pOldVal)
        {
            SetVar(pAcadDoc, pKey, pVal, ref pOldVal, 0); //set at all versions
        }

        void SetVar(AcadDocument pAcadDoc, string pKey, short pVal, ref short pOldVal, float pMinVer)
        {
            try
            {
                // The old value is set to -1 first so that ResetVar skips this variable if it was
                // never read or set. That covers a version below the minimum and a GetVariable or
                // SetVariable call that throws.
                pOldVal = -1;
                // The 0.05 tolerance absorbs float rounding in the parsed version. A version
                // parsed as 16.0999 still counts as meeting a 16.1 minimum.
                if (GetAutocadVersion() - pMinVer >= (-0.05F))
                {
                    pOldVal = (short)pAcadDoc.GetVariable(pKey);
                    pAcadDoc.SetVariable(pKey, pVal);
                }
            }
            catch{}
        }

        void ResetVar(AcadDocument pAcadDoc, string pKey, short pVal)
        {
            try
            {
                // -1 means SetVar never captured an original value, so nothing is written back.
                if (pVal != -1)
                    pAcadDoc.SetVariable(pKey, pVal);
            }
            catch {}
        }

        public override pbPluginType PluginType
        {
            get { return pbPluginType.AutoCAD; }
        }

        public override bool SetBatchEnabled()
        {
            m_bIsBatchEnabled = true;
            return true;
        }

        public override bool ResetBatchEnabled()
        {
            m_bIsBatchEnabled = false;
            return true;
        }

        /// <summary>
        /// A sheet set file (.dst) holds the sheets of other drawings.
        /// </summary>
        public override bool IsComplexFileType(string extension)
        {
            return string.Equals(extension.TrimStart('.'), "dst", StringComparison.OrdinalIgnoreCase);
        }

        public override List<ComplexFileData> ProcessComplexFileType(string filename)
        {
            return ProcessComplexFileTypeHelper(filename);
        }
    }
    #endregion
}
