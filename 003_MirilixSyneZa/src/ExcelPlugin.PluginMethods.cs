using System;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Threading;
using Microsoft.Office.Interop.Excel;
using Excel = Microsoft.Office.Interop.Excel;
using System.Reflection;
using SelviDex;
using Mirilix.Core.Utilities;
using Mirilix.Core.Analytics;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Windows.Utilities.UI;
using Mirilix.Distillery;
using Mirilix.Distillery.Excel;
using DradeZa.Util;
using Mirilix.Core.Utilities.Plugin;
using System.Xml.XPath;
using System.Runtime.InteropServices;
using Mirilix.Plugin.Localization;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Brewery;
using ConversionSettings = Mirilix.DistilleryMS.ConversionSettings;
using PbSaveAsResultEnu = SelviDex.PbSaveAsResultEnu;

namespace Mirilix.SyneZa
{
  /// <summary> 
  /// The <c>ExcelPlugin</c> class provides all of the methods and procedures that the 
  /// calling application will use to provide Mirilix PDF functionality.
  /// </summary>
  public
#if (MIRILIX != true)
	partial class ExcelPlugin : APlugin
#else
    partial class ExcelPlugin : APlugin
#endif
  {
    #region Fields (Declarations)

    //
    // Reg Key for HelpFile
    //
    public static readonly string APP_REG_KEY = "Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Plugins\\Office";
    private Mirilix.Core.Utilities.Interfaces.IAnalytics _analytics => UtilitiesFactory.Worker?.GetAnalytics();
    /// <summary>
    /// We only support distillary now
    /// </summary>
    public override bool UseDistillery => true;
    public override List<SupportedFileType> GetSupportedFileTypes()
    {
      if (!UseDistillery) return null;
      return DistilleryMS.Util.SupportedFileTypes(_brewUtils.Converter.DriveFileTypeColorDepths);
    }
    //
    // Reg Key Names
    //
    public static readonly string REG_FILE_PROPERTIES = "Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Plugins\\ExcelFileProperties";

    /// <summary>
    /// The name of the class.
    /// </summary>
    private const string CLASS_NAME = "NorveRelPdf.ExcelPlugin.";

    /// <summary>
    /// Look-Up Parameter used to Find out what version is being used.
    /// </summary>
    private const string EXCEL_LOOKUP = "XLMain";

    /// <summary>
    /// Used to save the way the user wants the Title of the PDF document
    /// to be formed from the name of the Excel file.
    /// </summary>
    public const string KEY_ENABLE_FILE_PROPERTIES = "EnableFileProperties";

    //
    // Part of the interface through which we talk to Excel
    //
    private Excel.Application m_oExcelApp = null;
    //
    // Our Document Information;
    //
    private bool openedAnalytics = false;
    /// <summary>
    /// A PubDoc that will represent the output PDF File.
    /// </summary>
    private PubDoc m_oPubDoc = null;

    /// <summary>
    /// A object that stores the options from JobOpts.pfl.
    /// </summary>
    private JobOpts m_oJobOpts = null;

    //
    // Our output file save in a local string
    //
    private string m_sOutputFile = null;

    /// <summary>
    /// This stores the Xml Writter for the program if one is not passed in.
    /// </summary>
    private XmlTextWriter m_oXmlWriter = null;

    /// <summary>
    /// This saves the hashmap.
    /// </summary>
    private Dictionary<string, string> m_oKeywordMapping = null;

    /// <summary>
    /// This holds the progress callback instance that is used in the plotting
    /// of the documents.
    /// </summary>
    private IProgressCallback m_oIProgressCallback = null;

    /// <summary>
    /// Holds the return value.
    /// </summary>
    private int m_iRetVal = 0;

    // holds the brewery.utilities instance to handle shared distillery code, 
    // just like what webreflect did in supporting the converter reference, however, 
    // with the SWIG cpp2cs converter, we don't need an extra midleware dll any more
    private Mirilix.Brewery.Utilities _brewUtils = new Mirilix.Brewery.Utilities();

    #endregion Fields (Declarations)

    #region Constructors

    /// <summary>
    /// This is the default constructor.  Because of the parameters range, it
    /// can be called from any of the office application plugins.
    /// </summary>
    public
#if (MIRILIX != true)
    ExcelPlugin()
#else
      ExcelPlugin()
#endif
      : base()
    {
#if !MIRILIX
      _brewUtils.SetConverter(Brewery.PbConverterEnu.KdAdobeDistiller);
#else
      _brewUtils.SetConverter(Brewery.PbConverterEnu.BbDistiller);
#endif
      UtilitiesFactory.Worker.OpenLog(PushbuttonPub.log, "PbPlusExcel.log", CoreLoc.Translated.SubProductExcel + " v" + PushbuttonPub.Version + " dll:" + Version(), false);
      PDFUtil.Report.StartLog("PbPlusExcel.log", CoreLoc.Translated.SubProductExcel + " " + this.Version(), false, true);

      // Establish initial values for private variables.
      m_oPubDoc = null;
      m_oJobOpts = null;
      m_sOutputFile = null;
      m_oXmlWriter = null;
      m_oKeywordMapping = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
      m_oKeywordMapping.Add("Layouts", "Sheets");
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    /// This property returns what product we are dealing with.
    /// </summary>
    public override pbPluginType PluginType
    {
      get
      {
        return pbPluginType.Excel;
      }
    }
    #endregion Properties

    #region Methods

    //
    // Used after Distillery object converters are performed
    //
    private void ReportResultFromBrewery(PbSaveAsResultEnu code, string sOutputFileName)
    {
      switch (code)
      {
        case PbSaveAsResultEnu.UserCancel:
          PushbuttonPub.log.Log("", "User Cancelled");
          break;
        case PbSaveAsResultEnu.ViewerNotInstalled:
          PushbuttonPub.log.Err(null, "ERROR: READER NOT INSTALLED", null);
          var psMsg = string.Format(CoreLoc.Translated.MSG_ERR_READER_NOT_INSTALLED, Path.GetExtension(sOutputFileName));;
          PushbuttonPub.MsgBox(Hwnd, psMsg);
          break;
        case PbSaveAsResultEnu.NoPsFiles:
          PushbuttonPub.log.Err(null, "ERROR: EXCEL COULD NOT FIND ANYTHING TO PRINT", null);
          PushbuttonPub.MsgBox(Hwnd, CoreLoc.Translated.MSG_ERR_NOTHING_TO_CONVERT);
          break;
        default:
        {
          if ((int)code < 0)
          {
            PushbuttonPub.log.Err(null, "ERROR SAVING PDF FILE: " + ((int)code).ToString() + " : " +
              code + ", " + m_oPubDoc.ConverterErrorDescription, null);

            string msg = string.Format(CoreLoc.Translated.MSG_ERR_UNKNOWN_ERROR_PbPlusforExcelPlugin, string.Format(CoreLoc.Translated.ErrorUnknown, CoreLoc.Translated.SupportEmail));
            if (PushbuttonPub.MsgBox(Hwnd, msg) == DialogResult.Yes)
              PushbuttonPub.ShowLog();
          }
          else
          {
            OnSaveAsEndStub(sOutputFileName);
            GlobalConversionSettings.SetString("LastFolder", Path.GetDirectoryName(sOutputFileName));
            GlobalConversionSettings.Update();
            PushbuttonPub.log.Log(null, "PDF FILE SAVED");
          }
          break;
        }
      }
    }

    private void ReportResultFromDistillery(PbSaveAsResultEnu resultCode, string sOutputFileName)
    {
      DistilleryResult res = (DistilleryResult)resultCode;
      switch (res)
      {
        case DistilleryResult.Success:
          OnSaveAsEndStub(sOutputFileName);
          PushbuttonPub.log.Log(null, "OUTPUT FILE SAVED");
          GlobalConversionSettings.SetString("LastFolder", Path.GetDirectoryName(sOutputFileName));
          GlobalConversionSettings.Update();
          break;
        case DistilleryResult.Canceled:
          PushbuttonPub.log.Log("", "User Cancelled");
          break;

        default:
          string msg = DistilleryException.GetMessage(res, true);
          PushbuttonPub.log.Err(null, "ERROR SAVING OUTPUT FILE: " + ((int)res).ToString() + " : " + msg, null);
          var unknownMsg = string.Format(CoreLoc.Translated.MSG_ERR_UNKNOWN_ERROR_PbPlusforExcelPlugin, msg);
          if (PushbuttonPub.MsgBox(Hwnd, unknownMsg) == DialogResult.Yes)
            PushbuttonPub.ShowLog();
          break;
      }
    }

    /// <summary>
    /// This converts the entire active document into a PDF File.
    /// </summary>
    public override bool ConvertToPDF(IntPtr pHwnd)
    {
      bool prompt = (bool)GlobalConversionSettings.GetBool("PromptForFileName");

      return ConvertToPDF(pHwnd, null, null, null, prompt);
    }

    /// <summary>
    /// This is the method that does all the work of converting the active
    /// window to a multi-page pdf document, see the description at the top
    /// of this file to get more specific details.
    /// </summary>
    public override bool ConvertToPDF(IntPtr pHwnd, XmlTextWriter pXw, string pOutputPath, string pOutputFilename, bool pPromptFileName)
    {
      bool lRetVal = true;
      Excel.Workbook lWorkbook = null;
      Excel.XlWindowView lViewType = XlWindowView.xlNormal;
      bool originalSaved = m_oExcelApp.ActiveWorkbook?.Saved ?? false;
      try
      {
        //
        // Get the Headline from the header and set the controls
        //
        m_oXmlWriter = pXw;
        _analytics?.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.OfficeExcel, "ConvertToPDF");

        PushbuttonPub.log.Log("", "");
        PushbuttonPub.log.Begin(CLASS_NAME + "ConvertToPDF");

        if (GetInterfaceLocked(pHwnd))
        {
          return false;
        }

        PbSaveAsResultEnu iRetVal = PbSaveAsResultEnu.UserCancel;

        Distillery.Util.SetLicense(PushbuttonPub.log);

        if (PushbuttonPub.ShowRegister(pHwnd, PluginType, false, CoreLoc.Translated.SubProductExcel))
        {
          PushbuttonPub.log.Log(null, "------------------------------");
          PushbuttonPub.log.Log(null, "-- Begin PDF Creation       --");
          PushbuttonPub.log.Log(null, "------------------------------");

          //
          // Init Variables
          //
          Hwnd = pHwnd;
          var lExcelDoc = (ExcelNativeDoc)GetActiveDoc();

          lExcelDoc.ResetPageCount();
          lExcelDoc.InitHyperlinks();
          ExcelNativeDoc.InitHyperlinkColor();
          lWorkbook = lExcelDoc.ExcelDoc;

          try
          {
            // Cache the original window view and set to normal to ensure PageSetup setting isn't ignored.
            // Normal view is required for specifying header/footer settings.
            lViewType = lWorkbook.Application.ActiveWindow.View;
            lWorkbook.Application.ActiveWindow.View = XlWindowView.xlNormal;
          }
          catch (Exception ex)
          {
            PushbuttonPub.log.Debug("ExcelPlugin.ConvertToPDF", "Error: Unable to cache active window view type and set to normal.");
          }

          // Ensure that each sheet's PageSetup isn't stale
          if (lExcelDoc.PageSetup is ExcelPageSetup excelPageSetup)
          {
            excelPageSetup.GetNativePageSetupFromMultipleSheets(lExcelDoc);
          }

          try //the next seven lines cause this COMException if the cursor is in editing mode.
          {
            PageSetup lPageSetup = null;
            try //this fails if no Sheet exists.
            {
              Excel.Worksheet lWorkSheet = (Excel.Worksheet)lWorkbook.ActiveSheet;
              lPageSetup = lWorkSheet.PageSetup;
            }
            catch //this catch is when chart is active.
            {
              try //this fails if no Sheet exists.
              {
                Excel.Chart lChart = (Excel.Chart)lWorkbook.ActiveChart;
                lPageSetup = lChart.PageSetup;
              }
              catch //this catch when no sheet is not active.
              {
              }
            }
            if (lPageSetup != null)
            {
              //apply existing draft setting to force property update?
              lPageSetup.Draft = lPageSetup.Draft;
            }
          }
          catch
          {
            PushbuttonPub.log.Err(null, "Unable to convert file while cursor is in formula bar, or editing cell text.", null);
            PushbuttonPub.MsgBox(Hwnd, CoreLoc.Translated.MSG_ERR_TEXT_EDITING_MODE);
            return false;
          }
          
          m_oPubDoc = new PubDoc(null);

          //
          // OK ... Get Required Information for the Dialog box.
          //
          string lInputPath = lExcelDoc.FullName;

          // Get the Output file and redisplay the dialog as needed with the information.
          string lFileType = GlobalConversionSettings.GetString("DefaultFileType");
          string lOutputFile = Path.GetDirectoryName(lInputPath) + "\\"
            + Path.GetFileNameWithoutExtension(lInputPath) + lFileType;
          string lOutputFilename = Path.GetFileNameWithoutExtension(lOutputFile);

          if (!String.IsNullOrEmpty(pOutputFilename))
          {
            lOutputFilename = Path.GetFileNameWithoutExtension(pOutputFilename);
            lOutputFile = Path.Combine(Path.GetDirectoryName(lInputPath), Path.GetFileNameWithoutExtension(pOutputFilename) + lFileType);
          }

          if (!String.IsNullOrEmpty(pOutputPath))
          {
            lOutputFile = Path.Combine(pOutputPath, lOutputFilename + lFileType);
          }
          else
          {
            switch (GlobalConversionSettings.GetString("UseLastFolder"))
            {
              case "1":
              {
                string lLastFolder = GlobalConversionSettings.GetString("LastFolder");
                if (lLastFolder.Length > 0)
                {
                  lOutputFile = lLastFolder + "\\" + lOutputFilename + lFileType;
                }
                break;
              }

              case "2":
              {
                string lProjectsFolder = GlobalConversionSettings.GetString("ProjectsFolder");
                if (lProjectsFolder.Length > 0)
                {
                  lOutputFile = lProjectsFolder + "\\" + lOutputFilename + lFileType;
                }
                break;
              }
            }
          }
          //
          // O.K. set up some things here for right now.
          //
          m_oJobOpts = m_oGlobalConversionSettings.GetJobOptsCopy();

          if (lInputPath == "")
          {
            PushbuttonPub.log.Err(null, "File name could not be found!", null);
            return false;
          }
          else
          {
            string dirName = Path.GetDirectoryName(lOutputFile);
            if (pPromptFileName || dirName.Length == 0 || dirName == "\\")
            {
              // Default save as folder to My Documents
              if (string.IsNullOrEmpty(dirName) || dirName == "\\")
              {
                lOutputFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                  Path.GetFileName(lOutputFile));
              }

              // ------------------
              // bb plugin does not support this type of call, we need to use the distillery from BB handler
              
              if (!UseDistillery)
              {
                // handled before from BB plugin
                lOutputFile = m_oPubDoc.ShowSaveAsEx(pHwnd, lOutputFile, m_oGlobalConversionSettings.AppName, "bbforcetitle", m_oJobOpts, true);
              }
              else
              {
                int[] fileTypes = _brewUtils.Converter.GetSupportedFileTypes();
                List<ConverterFileType> fileExtensions = fileTypes.Select(item => (ConverterFileType)item).ToList();
                var saveAsDlg = new SaveAsDialog(m_oGlobalConversionSettings.AppName, lOutputFile, m_oJobOpts, _brewUtils.Converter.DriveFileTypeColorDepths);;
                saveAsDlg.ShowPrintQuality = false;
                saveAsDlg.RequireFileExtension = true;
                
                // call the distillery UI directly
                if (DialogResult.OK == saveAsDlg.ShowDialog(pHwnd))
                {
                  lOutputFile = saveAsDlg.FileName;
                }
                else
                {
                  return false;
                }
              }
              bool repeat = false;
              do
              {
                if (Distillery.Util.IsFileLocked(lOutputFile))
                {
                  string msg22 = string.Format(CoreLoc.Translated.MSG_ERR_FILE_ACCESS_ERROR, lOutputFile);
                  if (PushbuttonPub.MsgBox(Hwnd, msg22) == DialogResult.Retry)
                  {
                    repeat = true;
                    continue;
                  }
                  else
                  {
                    return false;
                  }
                }
                else
                {
                  repeat = false;
                }
              }
              while (repeat);

              //to make sure the Settings are up-to-date.
              m_oGlobalConversionSettings.Reload();
            }
            // Ensure the app has permissions to write to the target; If not, prompt until it does.
            else
            {
              while (true)
              {
                try
                {
                  FileInfo fi = new FileInfo(lOutputFile);
                  bool existed = fi.Exists;
                  FileStream fs = existed ? fi.Open(FileMode.Open, FileAccess.Write) : fi.Create();
                  fs.Close();
                  if (!existed)
                    File.Delete(lOutputFile);

                  break;
                }
                catch (Exception)
                {
                  string msg3 = string.Format(CoreLoc.Translated.MSG_ERR_FILE_ACCESS_ERROR, lOutputFile);
                  if (PushbuttonPub.MsgBox(Hwnd, msg3) == DialogResult.Cancel)
                  {
                    return false;
                  }
                }
              }
            }
          }

          if (string.IsNullOrEmpty(lOutputFile))
          {
            PushbuttonPub.log.Err(null, "Could not get a valid Output Filename, or conversion was cancelled.", null);
            return false;
          }

          // Save the compiled output file.
          m_sOutputFile = lOutputFile;

          OnSaveAsBeginStub(m_sOutputFile);

          PushbuttonPub.log.Log(null, "PLUGIN STARTING FILE: " + m_sOutputFile);

          int retValue = GenerateTemporaryDocuments(pHwnd);
          if (retValue < 0)
          {
            PushbuttonPub.log.Err(null, "PlotLayoutToPubDoc Failure Code: " + retValue.ToString(), null);

            return false;
          }

          if (retValue == 1)
          {
            PushbuttonPub.log.Log("", "User Cancelled");
            return false;
          }

          OnSaveAsNotifyStub(m_oPubDoc);

          bool lOpenInViewer = GlobalConversionSettings.GetBool("OpenInViewer");

          iRetVal = m_oPubDoc.SaveAsEx(IntPtr.Zero, lOutputFile, m_oGlobalConversionSettings.AppName, false, lOpenInViewer, true);

          if (!m_oPubDoc.HasDistilleryDoc)
          {
            ReportResultFromBrewery(iRetVal, lOutputFile);
          }
          else
          {
            ReportResultFromDistillery(iRetVal, lOutputFile);
          }
        }
      }
      catch (Exception ex)
      {
         _analytics?.HandledException(ex, "Error creating PDF from Excel");
        PushbuttonPub.log.Err(null, null, ex);
        lRetVal = false;
      }
      finally 
      {
        if (lWorkbook != null && lViewType != XlWindowView.xlNormal)
        {
          // Restore the original window view type
          try
          {
            lWorkbook.Application.ActiveWindow.View = lViewType;
          }
          catch (Exception ex)
          {
            PushbuttonPub.log.Debug("ExcelPlugin.ConvertToPDF", "Cannot restore original window view type");
          }
        }

        if (lWorkbook != null && originalSaved != lWorkbook.Application.ActiveWorkbook.Saved)
        {
          // Restor original save status
          try
          {
            lWorkbook.Application.ActiveWorkbook.Saved = originalSaved;
          }
          catch (Exception ex)
          {
            PushbuttonPub.log.Debug("ExcelPlugin.ConvertToPDF", "Cannot restore original saved status");
          }
        }

        if (m_oPubDoc != null)
        {
          m_oPubDoc.ClearPostProcessData();
          m_oPubDoc = null;
        }
        m_oJobOpts = null;
        m_sOutputFile = null;
        PushbuttonPub.ResetPrinterPageSize();

        PushbuttonPub.log.Log(null, "------------------------------");
        PushbuttonPub.log.Log(null, "-- End PDF Creation         --");
        PushbuttonPub.log.Log(null, "------------------------------");
        PushbuttonPub.log.End(null);
        PushbuttonPub.log.Log("", "");
      }

      return lRetVal;
    }

    /// <summary>
    /// this will show the save as dialog for the current plugin if the plugin doesn't support distiller
    /// </summary>
    /// <param name="hwnd"></param>
    /// <param name="initialPath"></param>
    /// <param name="jo"></param>
    /// <returns></returns>
    public override string DoShowSaveAs(IntPtr hwnd, string initialPath, ref JobOpts jo)
    {
      if (jo == null)
      {
        jo = m_oGlobalConversionSettings.GetJobOptsCopy();
      }

      return Mirilix.Distillery.Util.DoShowSaveAs(hwnd, m_oGlobalConversionSettings.AppName, initialPath, _brewUtils.Converter.DriveFileTypeColorDepths, ref jo);
    }

    #region Thread Functions

    internal void DoProcessPlotSheets(object status)
    {

      IProgressCallback lIProgress = status as IProgressCallback;
      try
      {
        if (lIProgress != null)
        {
          lIProgress.Begin(0, 100);
        }
        //
        // Get the Result from the call
        //
        lIProgress.Result = PlotSheets(lIProgress);

        //
        // Just take a second before closing the object to allow things to catch up.
        //
        Thread.Sleep(100);
      }
      catch (Exception ex)
      {
        lIProgress.Result = 1;
        PushbuttonPub.log.Err("NorveRelPdf.ExcelPlugin.DoProcessPlotSheets", null, ex);
      }
      finally
      {
        if (lIProgress != null)
        {
          lIProgress.End();
        }
      }
    }

    #endregion Thread Functions

    public override string[] GetPlotLayoutList(ANativeDoc pNativeDoc)
    {
      ExcelNativeDoc lExcelDoc = pNativeDoc as ExcelNativeDoc;

      Excel.Workbook lWorkBook = lExcelDoc.ExcelDoc;
      try
      {
        if (lExcelDoc != null)
        {
          //
          // Get global plugin settings for what to output:  all sheets, all open sheets
          // only the sheet that has the focus.
          //
          int lWhatToPlot = GlobalConversionSettings.GetInt("WhatToPlot");
          Excel.Sheets lSheets = null;
          if (lWhatToPlot == 1)
          {
            lSheets = lWorkBook.Sheets;
          }
          else
          {
            lSheets = m_oExcelApp.ActiveWindow.SelectedSheets;
          }
          string[] lPlotMe = new string[lSheets.Count];
          for (int i = 0; i < lSheets.Count; i++)
          {
            lPlotMe[i] = ExcelNativeDoc.GetSheetNameInternal(lSheets[(i + 1)]);
          }

          return lPlotMe;
        }
      }
      catch 
      {
      }

      return null;
    }

    /// <summary>
    /// Plots the Sheets to a PubDoc.
    /// </summary>
    private void PlotSheets()
    {
      try
      {
        ExcelNativeDoc lExcelDoc = (ExcelNativeDoc)GetActiveDoc();
        Excel.Workbook lWorkbook = lExcelDoc.ExcelDoc;
        int lWhatToPlot = GlobalConversionSettings.GetInt("WhatToPlot");

        object lActiveSheet = lWorkbook.ActiveSheet;
        Excel.Sheets lSelectedSheets = m_oExcelApp.ActiveWindow.SelectedSheets;

        //
        // Get the list of sheets to print
        //
        string[] lPlotMe = GetPlotLayoutList(lExcelDoc);
        int lSheetCount = lPlotMe.Length;
        int lPercCount = 80 / (lSheetCount + 1);

        lExcelDoc.PlotLayoutToPubDoc(
          m_oPubDoc,
          lPlotMe,
          m_oJobOpts.Copy(),
          false,
          (lWhatToPlot == 2),
          m_oXmlWriter,
          m_sOutputFile,
          m_oIProgressCallback);

        //
        // Restore the selected Sheets.
        //
        try
        {
          lSelectedSheets.Select(System.Reflection.Missing.Value);
          ExcelNativeDoc.ActivateSheet(lActiveSheet);
        }
        catch (Exception)
        {
        }
        m_iRetVal = 0;
      }
      catch (Exception ex)
      {
        PushbuttonPub.log.Err("NorveRelPdf.ExcelPlugin.PlotSheets()", null, ex);
      }
    }

    /// <summary>
    /// Handy function to call the set text method in the m_oIProgressCallback.
    /// </summary>
    /// <param name="pText">Text</param>
    internal void SetProgressText(string pText)
    {
      if (m_oIProgressCallback != null)
      {
        m_oIProgressCallback.SetText(pText);
      }
    }

    /// <summary>
    /// Handy function to call the increment method in the m_oIProgressCallback.
    /// </summary>
    /// <param name="pInc">int</param>
    internal void SetProgressInc(int pInc)
    {
      if (m_oIProgressCallback != null)
      {
        m_oIProgressCallback.Increment(pInc);
      }
    }

    internal int PlotSheets(IProgressCallback callback)
    {
      m_oIProgressCallback = callback;
      Form lForm = (Form)m_oIProgressCallback;
      lForm.Invoke(new MethodInvoker(this.PlotSheets));
      return m_iRetVal;
    }

    /// <summary>
    /// This routine creates the postscript that will be distilled by the
    /// GS Engine.
    /// </summary>
    private int GeneratePostscript(IntPtr pHwnd)
    {
      FormProgress lProgress = FormProgress.ProgressShow(new WinWrapper(pHwnd),
        new WaitCallback(this.DoProcessPlotSheets), CoreLoc.Translated.ProgressPlotProgress, CoreLoc.Translated.MsgComplete);
      return lProgress.Result;
    }

    private int GenerateDistilleryDoc(IntPtr pHwnd)
    {
      var lExcelDoc = GetActiveDoc() as ExcelNativeDoc;
      string nameBookmark = lExcelDoc.Name;

      Excel.Sheets lSelectedSheets = m_oExcelApp.ActiveWindow.SelectedSheets;
      List<string> sheetList = new List<string>();

      foreach (object o in lSelectedSheets)
      {
        var sheetActive = o as Excel.Worksheet;
        if (sheetActive != null )
        {
          sheetList.Add(sheetActive.Name);
        }
        else
        {
          var chartActive = o as Excel.Chart;
          sheetList.Add(chartActive.Name);
        }

      }

      // 2 options here.   outputfile passed in...  or if no output file via dropdown, then use Options.
      var selection = new SheetSelection((WhatToSave)GlobalConversionSettings.GetInt("WhatToPlot"), sheetList, lExcelDoc.SheetSelection);
      var bqwOperation = new CreateExcelDocOperation(PushbuttonPub.log, m_oPubDoc,
        this,
        m_oJobOpts.Copy(),
        lExcelDoc,
        selection,
        null,
        null,
        nameBookmark);

      int iRetVal = bqwOperation.Run(new WinWrapper(pHwnd), false);

      if (DistilleryException.IsError((DistilleryResult)iRetVal))
      {
        throw new DistilleryException((DistilleryResult)iRetVal);
      }

      return iRetVal;
    }

    /// <summary>
    /// This method is used to create the post-script files that will be
    /// distilled and combined to create the finished pdf document.
    /// </summary>
    private int GenerateTemporaryDocuments(IntPtr pHwnd)
    {
      if (!UseDistillery)
      {
        return GeneratePostscript(pHwnd);
      }
      return GenerateDistilleryDoc(pHwnd);
    }

    /// <summary>
    /// Create a NativeDoc with the type suitable for the particular plugin
    /// </summary>
    /// <returns></returns>
    protected override ANativeDoc CreateNativeDoc()
    {
      return new ExcelNativeDoc(this);
    }

    /// <summary>
    /// Called to get the associated plugin class.
    /// </summary>
    public override bool Equals(Object obj)
    {
      return base.Equals(obj);
    }

    /// <summary>
    /// Gets the NativeDoc for the current active Excel Document.
    /// </summary>
    /// <returns>NativeDoc</returns>
    public override ANativeDoc GetActiveDoc()
    {
      ANativeDoc lExcelDoc = null;

      try
      {
        Excel.Workbook lWorkbook = m_oExcelApp.ActiveWorkbook;
        if (lWorkbook != null)
        {
          string lDocName = ExcelNativeDoc.GetTheDocName(lWorkbook);
          lExcelDoc = GetDocByName(lDocName, false);

          if (lExcelDoc == null)
          {
            lExcelDoc = this.CreateNativeDoc();
            lExcelDoc.Initialize(lWorkbook);

            if (!(lExcelDoc.FullName.Contains(Path.GetTempPath())))
            {
              this.m_oNativeDocs.Insert(0, lExcelDoc);
            }
          }
        }
      }
      catch (Exception ex)
      {
        PushbuttonPub.log.Err(null, null, ex);
      }
      return lExcelDoc;
    }

    /// <summary>
    /// Used to get a hash code.
    /// </summary>
    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    /// <summary>
    /// This is a hack to get around a problem with automation.  The parent
    /// window is not available for excel dialogs started internally, so a
    /// fake parent is obtained via enumeration ala findwindow.
    /// </summary>
    public override IntPtr Hwnd
    {
      get
      {
        base.Hwnd = HwndHandler.GetHwndExcel(m_oExcelApp, EXCEL_LOOKUP);
        return base.Hwnd;
      }

      set
      {
        base.Hwnd = value;
      }
    }

    /// <summary>
    /// This is a virtual method that is used to get the HelpFile Location.
    /// </summary>
    /// <returns>string (name of the HelpFile)</returns>
    public override string GetHelpFile()
    {
      string lHelpFile = "";

      string regKey = APP_REG_KEY;
      RegistryKey lRegistryKey = Registry.LocalMachine.OpenSubKey(regKey);
      if (lRegistryKey != null)
      {
        lHelpFile = (string)lRegistryKey.GetValue("HelpFile");
        lRegistryKey.Close();
      }

      return lHelpFile;
    }

    private void OnDocBeforeClose(Excel.Workbook pWorkbook, ref bool pCancel)
    {
      //
      // Remove the Document that is closing.
      //
      ExcelNativeDoc lExcelDoc = null;
      foreach (ExcelNativeDoc lItem in m_oNativeDocs)
      {
        if (lItem.ExcelDoc == pWorkbook)
        {
          lExcelDoc = lItem;
          break;
        }
      }

      if (lExcelDoc != null)
      {
        m_oNativeDocs.Remove(lExcelDoc);
        lExcelDoc.CloseDoc(false);
        lExcelDoc = null;
      }
    }

    /// <summary>
    /// This is the central place to determine how to respond to certain events.
    /// </summary>
    public bool IsTempOLE()
    {
      if (m_oExcelApp != null)
      {
        bool lIsVisible = m_oExcelApp.Visible;
        int lWindowCount = m_oExcelApp.Windows.Count;
        if (!lIsVisible && lWindowCount == 0)
        {
          return true;
        }
        else
        {
          return false;
        }
      }
      else
      {
        return false;
      }
    }

    internal void AddNativeDoc(ExcelNativeDoc pDoc)
    {
      m_oNativeDocs.Insert(0, pDoc);
    }

    public override bool InitializeNoApp()
    {
      return false;
    }

    internal void OnDocOpenX(Excel.Workbook pWorkbook)
    {
      try
      {
        ANativeDoc lExcelDoc = GetActiveDoc();
        if (lExcelDoc.FullName.ToLower() == pWorkbook.FullName.ToLower())
        {
          OnDocOpenStub(lExcelDoc. FullName);
        }
      }
      catch (Exception ex)
      {
        PushbuttonPub.log.Err("NorveRelPdf.ExcelPlugin.OnDocOpenX", null, ex);
      }
    }

    internal void OnDocNewX(Excel.Workbook pWorkbook)
    {
      try
      {
        OnDocOpenStub(pWorkbook.FullName);
      }
      catch (Exception ex)
      {
        PushbuttonPub.log.Err("NorveRelPdf.ExcelPlugin.OnDocNewX", null, ex);
      }
    }

    internal void OnDocBeforeSave(Excel.Workbook pWorkbook, bool SaveAs, ref bool Cancel)
    {
      OnDocSaveStub(pWorkbook.FullName);
    }

    //
    // Releases objects to avoid memory leaks
    //
    internal void ReleaseObject(object o)
    {
      try
      {
        while (Marshal.ReleaseComObject(o) > 0) { };
      }
      catch (Exception)
      { }
      finally
      {
        o = null;
      }
    }

    public override List<string> GetUnsavedFileList()
    {
      try
      {
        if (m_oExcelApp != null)
        {
          List<String> lFiles = new List<string>();
          foreach (Excel.Workbook lWorkbook in m_oExcelApp.Workbooks)
          {
            if (!lWorkbook.Saved)
            {
              string lName = lWorkbook.Name;
              if (lName != null && lName != "")
              {
                lFiles.Add(lName);
              }
            }
          }
          return lFiles;
        }
        else
        {
          return null;
        }
      }
      catch (Exception)
      {
        return null;
      }
    }

    /// <summary>
    /// Called to setup things at the start of the batch run
    /// </summary>
    public override void OnBatchBeginStub()
    {
      base.OnBatchBeginStub();

      // Init the Hyperlink Color, at this point we have Application Info
      ExcelNativeDoc.InitHyperlinkColor();
    }

    public override bool ResetBatchEnabled()
    {
      m_bIsBatchEnabled = false;
      return true;
    }

    public override bool SetBatchEnabled()
    {
      m_bIsBatchEnabled = true;
      return true;
    }

    /// <summary>
    /// Called to convert a Plugin class to a String.
    /// </summary>
    public override string ToString()
    {
      return base.ToString();
    }

    public override string Version()
    {
      string version = "No Version";
      try
      {
        System.Reflection.Assembly info = Assembly.GetExecutingAssembly();
        version = info.GetName().Version.ToString();
      }
      catch (Exception)
      {

      }
      return version;
    }

    public override List<string> BatchSupportedWhatToPlot
    {
      get
      {
        List<string> names = new List<string>();
        names.Add("*Current*");
        names.Add("All Sheets");
        names.Add("All Sheets by Name");
        return names;
      }
    }
    public override string DefaultUnit()
    {
      return base.DefaultUnit();
    }

    /// <summary>
    /// Used to hook into the text format
    /// </summary>
    public override void OnTextFormat(object sender)
    {
      if (sender is PushbuttonTextBox)
      {
        PushbuttonTextBox control = (PushbuttonTextBox)sender;
        try
        {
          double val = Double.Parse(control.Text);
          control.Text = val.ToString();
          control.Data = val;
        }
        catch (Exception)
        {
          control.Text = "0";
          control.Data = (double)0;
        }
      }
      else if (sender is System.Windows.Forms.TextBox)
      {
        System.Windows.Forms.TextBox control = (System.Windows.Forms.TextBox)sender;
        try
        {
          double val = Double.Parse(control.Text);
        }
        catch (Exception)
        {
          control.Text = "0";
        }
      }
    }

    public override string PageDescriptor
    {
      get
      {
        return "Sheet";
      }
    }

    /// <summary>
    /// Return Supported file extensions
    /// </summary>
    public override List<string> SupportedFileExtensions
    {
      get
      {
        List<string> extensions = new List<string>();
        extensions.Add(".xls");
        extensions.Add(".xlsx");
        extensions.Add(".xlsm");
        extensions.Add(".xlsb");
        extensions.Add(".xlt");
        extensions.Add(".xltx");
        extensions.Add(".xltm");
        return extensions;
      }
    }

    /// <summary>
    /// Return Supported File Types for saving in FileOpen/FileSaveAs Dialog
    /// </summary>
    public override List<string> SupportedFileTypes
    {
      get
      {
        List<string> fileTypes = new List<string>();
        fileTypes.Add(CoreLoc.Translated.StrExcelWorkbookFilter);
        fileTypes.Add(CoreLoc.Translated.StrExcelTemplateFilter);
        fileTypes.Add(CoreLoc.Translated.StrAllFilesFilter);
        return fileTypes;
      }
    }

    /// <summary>
    /// Return Product Name
    /// </summary>
    /// <returns></returns>
    public override String GetProductName()
    {
      return ("Excel");
    }
    public override Int32 GetProductYear()
    {
      Int32 version = 0;
      try
      {
        string productVersion = (string)m_oExcelApp.GetType().InvokeMember("Version",
              BindingFlags.GetProperty, null, m_oExcelApp, null);
        switch (productVersion)
        {
          case "12.0":
            version = 2007;
            break;
          case "14.0":
            version = 2010;
            break;
          case "15.0":
            version = 2013;
            break;
          case "16.0":
            double build = Convert.ToDouble(m_oExcelApp.GetType().InvokeMember("Build",
              BindingFlags.GetProperty, null, m_oExcelApp, null));
            if (build >= 11901)
            {
              version = 2019;
            }
            else
            {
              version = 2016;
            }
            break;
        }
      }
      catch (Exception ex)
      {
        PushbuttonPub.log.Err(ex);
      }
      return version;
    }
    private string GetOfficeVersion()
    {
      try
      {
        string productVersion = (string)m_oExcelApp.GetType().InvokeMember("Version",
              BindingFlags.GetProperty, null, m_oExcelApp, null);
        double build = Convert.ToDouble(m_oExcelApp.GetType().InvokeMember("Build",
            BindingFlags.GetProperty, null, m_oExcelApp, null));
        return string.Format("{0} {1}.{2}", GetProductName(), productVersion, build);
      }
      catch (Exception ex)
      {
        PushbuttonPub.log.Err(ex);
        return string.Empty;
      }
    }

    public override bool VisibleGetPoint
    {
      get { return false; }
    }

    public override Dictionary<string, string> KeywordMapping
    {
      get
      {
        return m_oKeywordMapping;
      }
    }

    #endregion Methods

    #region Distillery
    public ConversionSettings GetConversionSettings(JobOpts jopOpts)
    {
      bool transferFileProperties = GlobalConversionSettings.GetBool("TransferFileProperties");
      bool transferHyperlinks = GlobalConversionSettings.GetBool("TransferHyperlinks");
      bool transferFormFields = GlobalConversionSettings.GetBool("TransferFormFields");
      bool transferHyperlinkBkmrks = GlobalConversionSettings.GetBool("TransferHyperlinkBookmarks");
      bool transferSourceBookmarks = GlobalConversionSettings.GetBool("TransferBookmarks");

      var cs = new ConversionSettings(GlobalConversionSettings.AppName, jopOpts, null, transferFileProperties, transferHyperlinks,
        transferFormFields, transferSourceBookmarks, false, false, transferHyperlinkBkmrks, (int)OutputStyle.Document);
      return cs;
    }
    #endregion


    public override void InitializeDistillery(PubDoc pubDoc, string filenamePdf, JobOpts jobOpts)
    {
      Distillery.Util.SetLicense(PushbuttonPub.log);

      m_oPubDoc = pubDoc;
      m_oPubDoc.DistilleryDocs = new DistilleryDocuments(null, GetConversionSettings(jobOpts));
    }

    public override void AddDistilleryDoc(string filename, string pages
      , List<SelviDex.Batch.BatchStampModel> stamps, string settings, JobOpts jobOptions = null, bool isFilenameBookmarks = false)
    {
      // check for open document and just pull it from the open objects
      var oDoc = GetActiveDoc() as ExcelNativeDoc;
      if (oDoc != null && string.Equals(oDoc.FullName, filename, StringComparison.OrdinalIgnoreCase))
      {
        AddDistilleryDoc(oDoc, pages, stamps, settings, jobOptions);
        return;
      }

      // Otherwise it is a presaved document
      ExcelPageSetup excelPageSetup = !string.IsNullOrEmpty(settings) ? new ExcelPageSetup(settings, pbPageSetupTypeEnu.pbApplicationCustomPageSetup) : null;
      SheetSelection sheets = GetSheetSelection(pages);
      var bqwOperation = new CreateExcelDocOperation(PushbuttonPub.log, m_oPubDoc,
        this,
        (jobOptions != null) ? jobOptions : m_oGlobalConversionSettings.GetJobOptsCopy(),
        filename,
        sheets,
        excelPageSetup,
        stamps);

      int iRetVal = bqwOperation.Run(new WinWrapper(Hwnd), false);

      if (DistilleryException.IsError((DistilleryResult)iRetVal))
      {
        throw new DistilleryException((DistilleryResult)iRetVal);
      }
    }

    public override void AddDistilleryDoc(ANativeDoc doc, string pages
      , List<SelviDex.Batch.BatchStampModel> stamps, string settings
      , JobOpts jobOptions = null, bool isFilenameBookmarks = false)
    {
      ExcelPageSetup excelPageSetup = !string.IsNullOrEmpty(settings) ? new ExcelPageSetup(settings,  pbPageSetupTypeEnu.pbApplicationCustomPageSetup) : null;

      SheetSelection sheets = GetSheetSelection(pages);
      var bqwOperation = new CreateExcelDocOperation(PushbuttonPub.log, m_oPubDoc,
        this,
        (jobOptions != null) ? jobOptions : m_oGlobalConversionSettings.GetJobOptsCopy(),
        doc,
        sheets,
        excelPageSetup,
        stamps);

      int iRetVal = bqwOperation.Run(new WinWrapper(Hwnd), false);
      if (DistilleryException.IsError((DistilleryResult)iRetVal))
      {
        throw new DistilleryException((DistilleryResult)iRetVal);
      }
    }

    public override string DefaultPage
    {
      get { return "Sheet1"; }
    }

    private SheetSelection GetSheetSelection(string sheetString)
    {
      if (string.IsNullOrEmpty(sheetString))
      {
        return new SheetSelection(WhatToSave.AllSheets, new List<string>(), "");
      }
      return new SheetSelection(WhatToSave.SelectedSheets, new List<string>() { sheetString }, "");
    }
  }
}
