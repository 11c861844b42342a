/*
 * Adapts the Word interop application to the plugin base class so that the active Word document
 * can be converted to an output file. ConvertToPDF is the main path. It resolves the active
 * document through GetActiveDoc and temporarily lifts document protection. It then works out the
 * output path from its arguments and the stored settings, builds the output through
 * GenerateTemporaryDocuments and saves it through the PubDoc. Finally it reports the result and
 * restores the view and the protection. Batch callers instead call InitializeDistillery once and
 * then AddDistilleryDoc for each document, and both share the m_oPubDoc field.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Office.Interop.Word;
using Microsoft.Win32;
using Mirilix.Brewery;
using Mirilix.Core.Analytics;
using Mirilix.Core.SharedUtilities.GUI;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.BBMaterialsHelper;
using Mirilix.Core.Utilities.Debugging;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Plugin;
using Mirilix.Core.Utilities.UI;
using Mirilix.Distillery;
using Mirilix.Distillery.Operations;
using Mirilix.Distillery.Word;
using DradeZa.Util.PDFUtil.SaveAsFeature;
using Mirilix.Plugin.Localization;
using SelviDex;
using SelviDex.Interfaces;
using Application = Microsoft.Office.Interop.Word.Application;

#endregion

namespace Mirilix.MireVia
{
  public class WordPlugin : APlugin
  {
    #region Fields & Constants

    /// <summary>
    /// Registry path under HKEY_LOCAL_MACHINE that GetHelpFile reads. The brand's product year is
    /// spliced into it, so the path depends on what UtilitiesFactory.Worker reports when the type
    /// is first initialised.
    /// </summary>
    public static readonly string APP_REG_KEY =
      string.Concat("Software\\Mirilix Software\\", UtilitiesFactory.Worker.GetBrand().ProductYear,
        "\\Plugins\\Office");

    /// <summary>
    /// Same path as APP_REG_KEY with a WordFileProperties subkey appended.
    /// </summary>
    public static readonly string REG_FILE_PROPERTIES =
      string.Concat("Software\\Mirilix Software\\", UtilitiesFactory.Worker.GetBrand().ProductYear,
        "\\Plugins\\Office\\WordFileProperties");

    /// <summary>
    /// Word application object used by GetActiveDoc, Hwnd, QuitApp, GetUnsavedFileList and the
    /// version queries. While it is null, GetActiveDoc and GetUnsavedFileList return null.
    /// </summary>
    private Application m_oWordApp;

    /// <summary>
    /// Prefix for log scope names, so QuitApp logs its scope as "MireVia.WordPlugin.QuitApp()".
    /// </summary>
    private const string CLASS_NAME = "MireVia.WordPlugin.";

    /// <summary>
    /// Global-setting key. An empty stored value means the protected-document warning is still
    /// shown, and "0" is stored once the user ticks do-not-show-again.
    /// </summary>
    private const string SHOW_PROTECTED_DOC_WARNING = "ShowProtectedDocWarning";

    public const string KEY_ENABLE_FILE_PROPERTIES = "EnableFileProperties";

    public const string KEY_ENABLE_GLOBAL_SETTINGS = "EnableGlobalSettings";

    public const string KEY_SHOW_PAPERSIZE_WARNING = "ShowPapersizeWarning";

    /// <summary>
    /// Window class name that HwndHandler.GetHwndWord uses to find the Word main window.
    /// </summary>
    private const string WORD_LOOKUP = "OpusApp";

    /// <summary>
    /// QuitApp stops analytics only when this is set.
    /// </summary>
    private bool openedAnalytics;

    /// <summary>
    /// Points per inch.
    /// </summary>
    private const double POINTS_TO_INCHES = 72.0;

    /// <summary>
    /// Points per millimetre, that is 72 divided by 25.4.
    /// </summary>
    private const double POINTS_TO_MM = 2.8346456692913384;

    /// <summary>
    /// Output document for the current conversion. ConvertToPDF creates it, or InitializeDistillery
    /// supplies it, and ConvertToPDF's finally block sets it back to null.
    /// </summary>
    private PubDoc m_oPubDoc;

    /// <summary>
    /// This field, m_oJobOpts and m_sOutputFile hold per-conversion state that PlotSheets reads on
    /// the UI thread. ConvertToPDF fills them before generating output and clears them afterwards.
    /// </summary>
    private XmlTextWriter m_oXmlWriter;

    private JobOpts m_oJobOpts;

    private string m_sOutputFile;

    /// <summary>
    /// Section numbers in document order, as filled by CacheSectionBreaks and read by 1-based index
    /// through GetCachedSectionBreak.
    /// </summary>
    private List<int> m_oCachedSectionBreaks;

    /// <summary>
    /// Case-insensitive alias table exposed through KeywordMapping.
    /// </summary>
    private Dictionary<string, string> m_oKeyworkMapping;

    private WdMeasurementUnits m_oMeasurementUnits;

    /// <summary>
    /// Word version string. ConvertToPDF reads it once by late binding and keeps it for later
    /// calls.
    /// </summary>
    internal string WordVersion;

    /// <summary>
    /// Shared do-not-show-again message box. Because it is static, each construction of the plugin
    /// replaces the instance for all instances.
    /// </summary>
    internal static BBMsgBoxShowAgain bbMsgBoxShowAgain;
    #endregion Fields

    #region Properties

    /// <summary>
    /// Looked up on every access. It yields null when no worker is available, which is why callers
    /// use the null-conditional operator.
    /// </summary>
    private IAnalytics _analytics
    {
      get
      {
        IUtilitiesWorker worker = UtilitiesFactory.Worker;
        return worker?.GetAnalytics();
      }
    }

    /// <summary>
    /// Always true in this class, so the distillery branches are the ones taken throughout
    /// ConvertToPDF and GenerateTemporaryDocuments.
    /// </summary>
    public override bool UseDistillery
    {
      get { return true; }
    }

    /// <summary>
    /// With UseDistillery returning true here, the list comes from
    /// Distillery.Util.SupportedFileTypes rather than null.
    /// </summary>
    public override List<SupportedFileType> GetSupportedFileTypes()
    {
      if (!UseDistillery)
      {
        return null;
      }

      return Distillery.Util.SupportedFileTypes;
    }

    private Utilities _brewUtils = new Utilities();

    #endregion Properties

    #region Constructor and Overrides

    public WordPlugin()
    {
      // The converter is selected first. Both logs are then opened, so the message box helper
      // created next, which receives PushbuttonPub.log, has an open log to write to.
      _brewUtils.SetConverter(PbConverterEnu.PdfCreator);
     
      UtilitiesFactory.Worker.OpenLog(PushbuttonPub.log, "PbPlusWord.log",
        CoreLoc.Translated.SubProductWord + " v" + PushbuttonPub.Version + " dll:" + Version(), false);
      PDF.Util.PDFUtil.Report.StartLog("PbPlusWord.log", CoreLoc.Translated.SubProductWord + " " + Version(), false, true);

      bbMsgBoxShowAgain = new BBMsgBoxShowAgain("Mirilix.MireVia.Properties.Resources",
              Assembly.GetExecutingAssembly(), GetHelpFile(), PushbuttonPub.APP_NAME, PushbuttonPub.log);

      this.m_oCachedSectionBreaks = new List<int>();
      // Maps the keyword "Layouts" to "Pages" in any letter case, so "layouts" matches as well.
      m_oKeyworkMapping = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase)
      {
        { "Layouts", "Pages" }
      };
      // Units start as inches and are exposed read-only through MeasurementUnits.
      m_oMeasurementUnits = WdMeasurementUnits.wdInches;
    }

    /// <summary>
    /// Rebuilds the cache from scratch, so entries from a previous document never survive. Entry
    /// i-1 holds the section number that Word reports at the active end of section i's range.
    /// </summary>
    private void CacheSectionBreaks(_Document pWordDoc)
    {
      m_oCachedSectionBreaks.Clear();

      foreach (Section oWordSection in pWordDoc.Sections)
      {
        m_oCachedSectionBreaks.Add((int)(oWordSection.Range.Information[WdInformation.wdActiveEndSectionNumber]));
      }
    }

    /// <summary>
    /// Converts a 1-based index into a cached value. With three cached sections, indexes 1 to 3
    /// return entries 0 to 2, while 0 or 4 return -1.
    /// </summary>
    internal int GetCachedSectionBreak(int pIndex)
    {
      if (pIndex > 0 && pIndex <= m_oCachedSectionBreaks.Count)
      {
        return m_oCachedSectionBreaks[pIndex - 1];
      }

      return -1;
    }

    /// <summary>
    /// Shows a warning that the document is protected. 
    /// We will mirror the protection state on the plugin output.
    /// </summary>
    internal void ShowProtectedDocWarning()
    {
      // Any failure to read the setting, show the box or store the choice is swallowed, so the
      // warning can never block the conversion.
      try
      {
        if (WordConversionSettings.GetGlobalSetting(SHOW_PROTECTED_DOC_WARNING, "") == "")
        {
          DialogResult result = bbMsgBoxShowAgain.MsgBox(new WinWrapper(Hwnd), CoreLoc.Translated.MSG_WARN_PROTECTED_DOCUMENT);
          if (result == DialogResult.OK && bbMsgBoxShowAgain.DoNotShowAgain)
          {
            WordConversionSettings.SetGlobalSetting(SHOW_PROTECTED_DOC_WARNING, "0");
          }
        }
      }
      catch (Exception e)
      {
      }
    }

    /// <inheritdoc cref="APlugin.PluginType"/>
    public override pbPluginType PluginType
    {
      get { return pbPluginType.pbPluginTypeWordDoc; }
    }

    /// <summary>
    /// Entry point with only a window handle. It passes no writer, output path or filename, and
    /// takes the prompt flag from the PromptForFileName setting.
    /// </summary>
    public override bool ConvertToPDF(IntPtr pHwnd)
    {
      bool promptForFileName = m_oGlobalConversionSettings.GetBool("PromptForFileName");

      return ConvertToPDF(pHwnd, null, null, null, promptForFileName);
    }

    /// <summary>
    /// Returns false on cancellation, failure or a locked interface. Returns true after a save
    /// attempt has been reported, or when ShowRegister returns false. The outer finally runs on
    /// every exit once the try has begun, so protection restore and log closing always happen.
    /// </summary>
    public override bool ConvertToPDF(IntPtr pHwnd, XmlTextWriter pXw, string pOutputPath,
      string pOutputFilename, bool pPromtFileName)
    {
      // These locals live outside the try so that the finally block can re-protect the document
      // with the original type, the password used and the parsed Word version.
      WdProtectionType protectionType = WdProtectionType.wdNoProtection;
      object password = "";
      WordNativeDoc wordActiveWordDocument = null;
      double version = -1.0;

      try
      {
        _analytics?.EventTrack(AnalyticsCategory.PluginStart, "ConvertToPDF");
        PushbuttonPub.log.Log("", "");
        PushbuttonPub.log.Begin(CLASS_NAME + "ConvertToPDF()");

        // A locked interface ends the call before any conversion state is set.
        if (GetInterfaceLocked(pHwnd))
        {
          return false;
        }

        Distillery.Util.SetLicense(PushbuttonPub.log);

        // GetActiveDoc returns null when Word has no active document, and the conversion stops.
        wordActiveWordDocument = (WordNativeDoc)GetActiveDoc();
        if (wordActiveWordDocument == null)
        {
          return false;
        }

        // The original protection type is saved here for the finally block. Documents that allow
        // only revisions, or that report -1 (wdNoProtection in the Word interop enumeration), skip
        // the unprotect step.
        protectionType = wordActiveWordDocument.WordDoc.ProtectionType;
        if ((wordActiveWordDocument.WordDoc.ProtectionType != WdProtectionType.wdAllowOnlyRevisions) && ((int)wordActiveWordDocument.WordDoc.ProtectionType != -1))
        {
          bool shouldTryToUnprotect = false;

          try
          {
            // The version is fetched through late-bound InvokeMember and cached in WordVersion, so
            // only the first conversion makes the call. Any exception during the lookup or the
            // parse leaves shouldTryToUnprotect false.
            if (WordVersion == null)
                WordVersion = (string) wordActiveWordDocument.WordDoc.Application.GetType().InvokeMember("Version",
                    BindingFlags.GetProperty, null, wordActiveWordDocument.WordDoc.Application, null);

            // Parsed with the PushbuttonPub.NFI number format. For example, "16.0" gives 16.0,
            // which is above 11.5 and sets shouldTryToUnprotect.
            if (double.TryParse(WordVersion, System.Globalization.NumberStyles.Float, PushbuttonPub.NFI, out version))
                  {
              if (version > 11.5) /*greater than word 2003*/
              {
                shouldTryToUnprotect = true;
              }
            }
          }
          catch
          {}

          if (!shouldTryToUnprotect)
          {
            bool errorOccurred = false;
            bool userCancelled = false;
            try
            {
              wordActiveWordDocument.WordDoc.Unprotect(ref password);

              // The document is still opened at this point. Reset it to remain protected later on 
              // so that any subsequent call to ConvertToPDF won't attempt to access the document 
              // again after it has been unprotected? 
              // We'll only reset the document in the finalyy clause if we know it was unprotected.
              errorOccurred = true;

            }
            catch (Exception ex)
            {
              // When unprotecting with the empty password throws, the user is asked for a password
              // and one more attempt is made with it.
              BBInputBox ib = new BBInputBox(CoreLoc.Translated.CaptionUnprotect, CoreLoc.Translated.StatementUnprotect,
                  true);
              if (ib.ShowDialog() == DialogResult.OK)
              {
                password = ib.Value;
                try
                {
                  wordActiveWordDocument.WordDoc.Unprotect(ref password);
                  errorOccurred = true;
                }
                catch (Exception tex)
                {
                }
              }
              else
              {
                userCancelled = true;
              }
            }
            // errorOccurred becomes true only after an Unprotect call returns. Otherwise the
            // conversion stops, with an error box unless the user cancelled the password prompt.
            if (!errorOccurred)
            {
              if (!userCancelled)
              {
                PushbuttonPub.MsgBox(Hwnd, CoreLoc.Translated.MSG_ERR_PROTECTED_DOCUMENT);
              }

              return false;
            }
          }
        }

        // When ShowRegister returns false, the conversion is abandoned but true is returned.
        if (!PushbuttonPub.ShowRegister(pHwnd, PluginType, false, CoreLoc.Translated.SubProductWord))
        {
          return true;
        }

        if (wordActiveWordDocument == null)
        {
          PushbuttonPub.log.Err("", "Could Not Validate Active Document", null);
          return false;
        }

        _Document pWordDoc = wordActiveWordDocument.WordDoc;
        // The current view is saved so that the inner finally can restore it after the switch to
        // print layout.
        WdViewType currView = pWordDoc.ActiveWindow.View.Type;
        try //finally restore view type
        {

        m_oPubDoc = new PubDoc(null); // don't create pd here its done
        // in SaveAsNotify;

        m_oJobOpts = m_oGlobalConversionSettings.GetJobOptsCopy();
        m_oXmlWriter = pXw;
        // The custom page-size warning applies only when UseDistillery is false and the user has
        // not suppressed it.
        WordPageSetup setup = (WordPageSetup)wordActiveWordDocument.PageSetup;

        if (!UseDistillery && WordConversionSettings.GetGlobalSetting(KEY_SHOW_PAPERSIZE_WARNING, "") == "" &&
            (setup.IsPageSizeInPrinter(wordActiveWordDocument) == -1))
        {
          DialogResult answer = PushbuttonPub.MsgBox(Hwnd, CoreLoc.Translated.MSG_WARN_CUSTOM_PAGESIZE);
          if (answer == DialogResult.OK && bbMsgBoxShowAgain.DoNotShowAgain)
          {
            WordConversionSettings.SetGlobalSetting(KEY_SHOW_PAPERSIZE_WARNING, "0");
          }
        }

        // The default path is the document's folder, plus its base name, plus DefaultFileType. For
        // example, C:\Docs\Report.docx with ".pdf" gives C:\Docs\Report.pdf.
        string path = "";
        string docFileName = wordActiveWordDocument.FullName;
        string docName = wordActiveWordDocument.Name;
        docName = Path.GetFileNameWithoutExtension(docName);
        string fileExt = m_oGlobalConversionSettings.GetString("DefaultFileType");
        path = Path.GetDirectoryName(docFileName) + @"\" + docName + fileExt;

        // A caller-supplied filename keeps the folder but replaces the base name, so Final.doc
        // gives C:\Docs\Final.pdf. docName is updated too, so the folder rules below use the new
        // name.
        if (string.IsNullOrEmpty(pOutputFilename) == false)
        {
          docName = Path.GetFileNameWithoutExtension(pOutputFilename);
          path = Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(pOutputFilename) + fileExt);
        }

        string sUseLastFolder = m_oGlobalConversionSettings.GetString("UseLastFolder");

        // UseLastFolder selects the folder. "1" means the stored LastFolder and "2" means
        // ProjectsFolder, and any other value keeps the current folder. An empty stored folder
        // also keeps the current one, so "1" with LastFolder D:\Out gives D:\Out\Final.pdf.
        switch (sUseLastFolder)
        {
          case "1":

            // Use the last file folder.
            string sLastFolder = m_oGlobalConversionSettings.GetString("LastFolder");
            if (sLastFolder.Length > 0)
            {
              path = sLastFolder + @"\" + docName + fileExt;
            }

            break;

          case "2":
            // Use the projects folder.
            string projectsFolder = m_oGlobalConversionSettings.GetString("ProjectsFolder");
            if (projectsFolder.Length > 0)
            {
              path = projectsFolder + @"\" + docName + fileExt;
            }

            break;
        }

        // An explicit output path overrides every folder rule above.
        if (string.IsNullOrEmpty(pOutputPath) == false)
        {
          path = Path.Combine(pOutputPath, docName + fileExt);
        }

        // directoryPath is captured before the My Documents fallback below, so the prompt test
        // that follows still sees the folder as it was at this point.
        string directoryPath = Path.GetDirectoryName(path);

        if (pPromtFileName == false)
        {
          // With no prompt and no folder preference, a path that has no folder, or only a drive
          // root, is moved into the Personal special folder.
          if (sUseLastFolder == "0" || string.IsNullOrEmpty(sUseLastFolder))
          {
            if (string.IsNullOrEmpty(directoryPath) || directoryPath == @"\")
            {
              string mydocpath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
              string filename = Path.GetFileName(path);
              //set default to "My Documents"
              path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                Path.GetFileName(path));
            }
          }
        }

        if (docFileName == "")
        {
          return false;
        }

        // A prompt happens when one is requested or when no folder could be derived. Otherwise the
        // path is only tested for writability.
        if (pPromtFileName || directoryPath.Length == 0)
        {


          // If the file path is empty or just a '\' (indicating a drive, e.g. C:\)  use the user's My Documents directory,
          // instead of the root of the drive
          string testDirectoryPath = Path.GetDirectoryName(path);
          if (string.IsNullOrEmpty(testDirectoryPath) || testDirectoryPath == @"\")
          {
            path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),
              Path.GetFileName(path));
          }

          // UseDistillery returns true in this class, so the SaveAsDialog branch is the one taken,
          // and cancelling that dialog returns false.
          if (UseDistillery == false)
          {
            path = m_oPubDoc.ShowSaveAsEx(pHwnd, path, m_oGlobalConversionSettings.AppName, "bbforcetitle",
              m_oJobOpts, true);
          }
          else
          {
            // The dialog requires a file extension and hides print quality. Its colour depths come
            // from the converter selected in the constructor.
            SaveAsDialog sd = new SaveAsDialog(m_oGlobalConversionSettings.AppName, path, m_oJobOpts,
              _brewUtils.Converter.DriveFileTypeColorDepths)
            {
              ShowPrintQuality = false,
              RequireFileExtension = true
            };
            DialogResult res = sd.ShowDialog(pHwnd);
            if (res == DialogResult.OK)
            {
              path = sd.FileName;
            }
            else
            {
              return false;
            }
          }

          // Repeats while the chosen file is locked and the user answers Retry. Any other answer
          // ends the conversion with false.
          bool gRetryAborted = false;
          do
          {
            if (Distillery.Util.IsFileLocked(path))
            {
              string msg = string.Format(CoreLoc.Translated.MSG_ERR_FILE_ACCESS_ERROR, path);
              if (PushbuttonPub.MsgBox(Hwnd, msg) == DialogResult.Retry)
              {
                gRetryAborted = true;
              }
              else
              {
                return false;
              }
            }
            else
            {
              gRetryAborted = false;
            }
          } while (gRetryAborted);

          m_oGlobalConversionSettings.Reload();
        }
        else
        {
          // Writability is tested by creating and then deleting the target file, or by opening an
          // existing one for writing; the loop repeats until the test passes or the user chooses
          // Cancel.
          while (true)
          {
            try
            {
              FileInfo oInfo = new FileInfo(path);

              bool bExisted = oInfo.Exists;
              // An existing file is opened for writing, and a missing one is created and then
              // deleted again, so the test leaves no new file behind.
              FileStream oStream = bExisted ? oInfo.Open(FileMode.Open, FileAccess.Write) : oInfo.Create();
              oStream.Close();
              if (!bExisted)
                System.IO.File.Delete(path);
              break;
            }
            catch (Exception except)
            {
              string outerr = string.Format(CoreLoc.Translated.MSG_ERR_FILE_ACCESS_ERROR, path);
              DialogResult userResult = PushbuttonPub.MsgBox(Hwnd, outerr);
              // Only Cancel stops. Any other answer retries the same path.
              if (userResult == DialogResult.Cancel)
              {
                return false;
              }
              else
              {
                // Don't return and loop again...
              }
            }
          }
        }

        // Check the output file name.
        if (string.IsNullOrEmpty(path))
        {
          PushbuttonPub.log.Err(null, "Could not get a valid Output Filename, or conversion was cancelled.", null);
          return false;
        }

        // m_sOutputFile must be set before GenerateTemporaryDocuments, because PlotSheets passes
        // it to PlotLayoutToPubDoc.
        m_sOutputFile = path;

        // OnSaveAsBeginStub is notified before any output is generated. OnSaveAsNotifyStub follows
        // generation and comes before saving, and OnSaveAsEndStub follows only a successful save.
        this.OnSaveAsBeginStub(path);

        PushbuttonPub.log.Log(null, "PLUGIN STARTING OUTPUT FILE: " + path);

        // Print layout is forced while output is generated, and the inner finally restores
        // currView.
        pWordDoc.ActiveWindow.View.Type = WdViewType.wdPrintView;

        // Generate temporary Post Script file, print job etc.
        int result = GenerateTemporaryDocuments(pHwnd);
        // Negative results are failures and 1 means the user cancelled. On the PostScript path, a
        // worker that throws reports 1 through DoProcessPlotSheets.
        if (result < 0)
        {
          PushbuttonPub.log.Err(null, "PlotLayoutToPubDoc Failure Code: " + result, null);

          return false;
        }
        else
        {
          if (result == 1)
          {
            PushbuttonPub.log.Log("", "User Cancelled");

            return false;
          }
        }

        this.OnSaveAsNotifyStub(m_oPubDoc);

        bool openInViewer = base.GlobalConversionSettings.GetBool("OpenInViewer");
        // Which reporter interprets the save result depends on whether the PubDoc holds a
        // distillery document, because the two reporters read the code differently.
        PbSaveAsResultEnu resultCode = m_oPubDoc.SaveAsEx(pHwnd, path, m_oGlobalConversionSettings.AppName, false,
          openInViewer, true);

        if (m_oPubDoc.HasDistilleryDoc == false)
        {
          ReportResultFromBrewery(resultCode, path);
        }
        else
        {
          ReportResultFromDistillery(resultCode, path);
        }

        }
        finally
        {
            pWordDoc.ActiveWindow.View.Type = currView;
        }
      }
      catch (DistilleryException e)
      {
        // Distillery errors put their own message into the error box, while other exceptions get
        // the generic support text. In both cases, answering Yes opens the log.
        _analytics?.HandledException(e, "Error creating PDF from Word");

        string sMsg = string.Format(CoreLoc.Translated.MSG_ERR_UNKNOWN_ERROR_PbPlusforWordPlugin, e.Message);
        if (PushbuttonPub.MsgBox(Hwnd, sMsg) == DialogResult.Yes)
        {
          PushbuttonPub.ShowLog();
        }

        PushbuttonPub.log.Err(null, null, e);

        return false;
      }
      catch (Exception e)
      {
        _analytics?.HandledException(e, "Error creating PDF from Word");

        string sMsg = string.Format(CoreLoc.Translated.MSG_ERR_UNKNOWN_ERROR_PbPlusforWordPlugin, string.Format(CoreLoc.Translated.ErrorUnknown, CoreLoc.Translated.SupportEmail));
        if (PushbuttonPub.MsgBox(Hwnd, sMsg) == DialogResult.Yes)
        {
          PushbuttonPub.ShowLog();
        }

        PushbuttonPub.log.Err(null, null, e);

        return false;
      }
      finally
      {
        // Cleanup runs on every exit. It resets the printer page size and clears the
        // per-conversion fields, so a later PlotSheets call does not see this conversion's PubDoc,
        // options, writer or path.
        PushbuttonPub.ResetPrinterPageSize();

        m_oPubDoc?.ClearPostProcessData();
        m_oJobOpts = null;
        m_oPubDoc = null;
        m_oXmlWriter = null;
        m_sOutputFile = null;

        try
        {
          //re establish protection state.
          if (wordActiveWordDocument != null &&
              ((int) wordActiveWordDocument.WordDoc.ProtectionType == -1) &&
              ((int) protectionType != -1))
          {
            object oMissing = null;
            // Version stays -1 when it was never parsed, and then the five-argument Protect branch
            // is taken.
            if ((int)version == 10) // for word 2002 there are apparently only 2 options on the open/protect function.
            {
              wordActiveWordDocument.WordDoc.Protect2002(protectionType, ref oMissing, ref password);
            }
            else
            {
              wordActiveWordDocument.WordDoc.Protect(protectionType, ref oMissing, ref password, ref oMissing,
                ref oMissing);
            }
          }
        }
        catch (Exception wordException)
        {
          // A failed re-protect is logged rather than rethrown, so the closing log lines still
          // run.
          _analytics?.HandledException(wordException, "Error trying to re-protect word document");

          PushbuttonPub.log.Err(null,
            "Unable to re-protect document",
            wordException);
        }

        PushbuttonPub.log.Log(null, @"-------------------------------");
        PushbuttonPub.log.Log(null, "-   End Creation\t\t\t   -");
        PushbuttonPub.log.Log(null, @"-------------------------------");
        PushbuttonPub.log.End();
        PushbuttonPub.log.Log("", "");
      }

      return true;
    }

    /// <summary>
    /// Supplies fresh job options when the caller passes null, and hands them back through the ref
    /// parameter.
    /// </summary>
    public override string DoShowSaveAs(IntPtr hwnd, string initialPath, ref JobOpts jo)
    {
      if (null == jo)
      {
        jo = m_oGlobalConversionSettings.GetJobOptsCopy();
      }

      return Distillery.Util.DoShowSaveAs(hwnd, m_oGlobalConversionSettings.AppName, initialPath, _brewUtils.Converter.DriveFileTypeColorDepths, ref jo);
    }

    private void ReportResultFromBrewery(PbSaveAsResultEnu code, string sOutputFileName)
    {
      PbSaveAsResultEnu resultCode = code;

      // Besides the two named results, negative codes are errors shown with the generic message.
      // Every other code counts as success and stores the output folder as LastFolder.
      switch (code)
      {
        case PbSaveAsResultEnu.pbSaveAsResultUserCancelled:
          PushbuttonPub.log.Log("", "User Cancelled");
          break;
        case PbSaveAsResultEnu.pbSaveAsResultErrorApplicationNotFound:
          PushbuttonPub.log.Err(null, "Reader Not Installed", null);

          string fileExtension = Path.GetExtension(sOutputFileName);
          string sMsg = string.Format(CoreLoc.Translated.MSG_ERR_READER_NOT_INSTALLED, fileExtension);
          PushbuttonPub.MsgBox(Hwnd, sMsg);
          break;
        default:
          if (resultCode < 0)
          {
            PushbuttonPub.log.Err(null,
              "ERROR SAVING OUTPUT FILE: " + (int)resultCode + " : " + resultCode + ", " +
              m_oPubDoc.ConverterErrorDescription, null);

            string message = string.Format(CoreLoc.Translated.MSG_ERR_UNKNOWN_ERROR_PbPlusforWordPlugin,
              string.Format(CoreLoc.Translated.ErrorUnknown, CoreLoc.Translated.SupportEmail));
            if (PushbuttonPub.MsgBox(Hwnd, message) == DialogResult.Yes)
            {
              PushbuttonPub.ShowLog();
            }
          }
          else
          {
            this.OnSaveAsEndStub(sOutputFileName);

            PushbuttonPub.log.Log(null, "OUTPUT FILE SAVED");
            m_oGlobalConversionSettings.SetString("LastFolder", Path.GetDirectoryName(sOutputFileName));
            m_oGlobalConversionSettings.Update();
          }

          break;
      }
    }

    private void ReportResultFromDistillery(PbSaveAsResultEnu resultCode, string sOutputFileName)
    {
      // The save result is reinterpreted as a DistilleryResult. Only Success and UserCancel return
      // early, and every other value is logged and shown with the text from
      // DistilleryException.GetMessage.
      DistilleryResult result = (DistilleryResult)resultCode;

      switch (result)
      {
        case DistilleryResult.Success:
          this.OnSaveAsEndStub(sOutputFileName);
          PushbuttonPub.log.Log(null, "OUTPUT FILE SAVED");
          m_oGlobalConversionSettings.SetString("LastFolder", Path.GetDirectoryName(sOutputFileName));
          m_oGlobalConversionSettings.Update();
          return;
        case DistilleryResult.UserCancel:
          PushbuttonPub.log.Log("", "User Cancelled");
          return;
      }

      string msg = DistilleryException.GetMessage(result, true);
      PushbuttonPub.log.Err(null, "ERROR SAVING OUTPUT FILE: " + (int)resultCode + " : " + msg, null);

      string message = string.Format(CoreLoc.Translated.MSG_ERR_UNKNOWN_ERROR_PbPlusforWordPlugin, msg);

      if (PushbuttonPub.MsgBox(Hwnd, message) == DialogResult.Yes)
      {
        PushbuttonPub.ShowLog();
      }
    }

    /// <summary>
    /// Generate PostScript print file
    /// </summary>
    /// <param name="pHwnd"></param>
    /// <returns></returns>
    private int GeneratePostscript(IntPtr pHwnd)
    {
      // Runs DoProcessPlotSheets under a progress form and returns the Result that the callback
      // received.
      FormProgress WorkProgress =
        FormProgress.ProgressShow(new WinWrapper(pHwnd), new WaitCallback(DoProcessPlotSheets), CoreLoc.Translated.ProgressPlotProgress,
          CoreLoc.Translated.MsgComplete);

      return WorkProgress.Result;
    }

    /// <summary>
    /// Generate distillery document
    /// </summary>
    /// <param name="pHwnd"></param>
    /// <returns></returns>
    // ReSharper disable once InconsistentNaming
    private int GenerateDistilleryDoc(IntPtr pHwnd)
    {
      // Page ranges come from GetPageRanges for the active document. An error result is turned
      // into a DistilleryException, which ConvertToPDF catches.
      WordNativeDoc wordNativeDoc = GetActiveDoc() as WordNativeDoc;
      PageRangeSetting pages = GetPageRanges(wordNativeDoc);
      CreateWordDocOperation createDoc = new CreateWordDocOperation(PushbuttonPub.log, m_oPubDoc, this,
        m_oJobOpts.Copy(), pages, wordNativeDoc, null, null, "");

      int result = createDoc.Run(new WinWrapper(pHwnd), false);
      if (DistilleryException.IsError((DistilleryResult)result))
      {
        throw new DistilleryException((DistilleryResult)result);
      }

      return result;
    }

    /// <summary>
    /// Chooses PostScript generation or the distillery operation according to UseDistillery.
    /// ConvertToPDF treats a negative return as failure and 1 as cancellation.
    /// </summary>
    private int GenerateTemporaryDocuments(IntPtr pHwnd)
    {
      if (UseDistillery == false)
      {
        return GeneratePostscript(pHwnd);
      }

      return GenerateDistilleryDoc(pHwnd);
    }

    #region Overrides and Implementation of APlugin

    protected override ANativeDoc CreateNativeDoc()
    {
      return new WordNativeDoc(this);
    }

    public override bool Equals(object obj)
    {
      return base.Equals(obj);
    }

    /// <inheritdoc cref="APlugin.GetActiveDoc()"/>
    public override ANativeDoc GetActiveDoc()
    {
      // Reuses the wrapper already registered under the document's name. Otherwise a new wrapper
      // is initialised and inserted at the front of m_oNativeDocs. Any exception is logged and
      // yields null.
      ANativeDoc nativeDoc = null;
      try
      {
        _Document wordDoc = GetActiveDocFromWord(m_oWordApp);
        if (wordDoc != null)
        {
          string name = WordNativeDoc.GetTheDocName(wordDoc);
          nativeDoc = GetDocByName(name, false);
          if (nativeDoc == null)
          {
            nativeDoc = CreateNativeDoc();
            nativeDoc.Initialize(wordDoc);
            m_oNativeDocs.Insert(0, nativeDoc);
          }
        }
      }
      catch (Exception e)
      {
        PushbuttonPub.log.Err(null, null, e);
      }

      return nativeDoc;
    }

    /// <summary>
    /// Helper method for GetActiveDoc.
    /// </summary>
    /// <param name="app"></param>
    /// <returns></returns>
    /// <remarks> Marked as static only to due no usage of class fields in her.</remarks>
    private static _Document GetActiveDocFromWord(Application app)
    {
      // A failed ActiveDocument read, such as when no document is open, gives null just as a null
      // application does.
      if (app == null)
      {
        return null;
      }

      try
      {
        return app.ActiveDocument;
      }
      catch (Exception)
      {
        return null;
      }
    }

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    public override IntPtr Hwnd
    {
      // Each read asks HwndHandler for Word's main window again and stores the result in the base
      // property before returning it.
      get
      {
        base.Hwnd = HwndHandler.GetHwndWord(m_oWordApp, WORD_LOOKUP);
        return base.Hwnd;
      }
      set { base.Hwnd = value; }
    }

    /// <summary>
    /// Reads the HelpFile value under APP_REG_KEY in HKEY_LOCAL_MACHINE. Returns an empty string
    /// when the key is missing, and null when the key exists without that value.
    /// </summary>
    public override string GetHelpFile()
    {
      string HelpDir = "";

      string subkey = APP_REG_KEY;
      RegistryKey askForJob = Registry.LocalMachine.OpenSubKey(subkey);
      if (askForJob != null)
      {
        HelpDir = (string)askForJob.GetValue("HelpFile");
        askForJob.Close();
      }

      return HelpDir;
    }

    public override bool InitializeNoApp()
    {
      return false;
    }

    /// <summary>
    /// Stops analytics if this plugin opened it, closes Word without saving any open document, and
    /// then releases the COM object. Errors are logged, and the log scope is always closed.
    /// </summary>
    public override void QuitApp()
    {
      try
      {
        PushbuttonPub.log.Begin(CLASS_NAME + "QuitApp()");

        if (m_oWordApp != null)
        {
          if (openedAnalytics)
          {
            _analytics.Stop();
          }

          object saveChanges = WdSaveOptions.wdDoNotSaveChanges;
          object originalFileFormat = Missing.Value;
          object routeDocument = Missing.Value;

          m_oWordApp.Quit(ref saveChanges, ref originalFileFormat, ref routeDocument);

          ReleaseObject(m_oWordApp);
        }
      }
      catch (Exception e)
      {
        PushbuttonPub.log.Err("", "", e);
      }
      finally
      {
        PushbuttonPub.log.End();
      }
    }

    /// <summary>
    /// Releases the COM reference and ignores any failure, such as the ArgumentException raised for
    /// an object that is not a COM object.
    /// </summary>
    internal void ReleaseObject(object o)
    {
      try
      {
        Marshal.ReleaseComObject(o);
      }
      catch (Exception e)
      {
      }
      finally
      {
        o = null;
      }
    }

    public override void ReleaseApp()
    {
    }

    /// <summary>
    /// Collects the names of documents whose Saved flag is false, skipping null or empty names.
    /// Returns null without a Word application or on any exception, and an empty list when every
    /// document is saved.
    /// </summary>
    public override List<string> GetUnsavedFileList()
    {
      try
      {
        if (m_oWordApp != null)
        {
          List<string> names = new List<string>();
          foreach (_Document doc in m_oWordApp.Documents)
          {
            if (!doc.Saved)
            {
              string name = doc.Name;
              if (name != null && name != "")
              {
                names.Add(name);
              }
            }
          }

          return names;
        }
        else
        {
          return null;
        }
      }
      catch (Exception e)
      {
        return null;
      }
    }

    /// <summary>
    /// Only clears the inherited batch flag. SetBatchEnabled sets it, and both report success.
    /// </summary>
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

    public override string ToString()
    {
      return base.ToString();
    }

    public override string Version()
    {
      string sVersion = CoreLoc.Translated.MsgNoVersion;
      try
      {
        Assembly executingAssembly = Assembly.GetExecutingAssembly();
        sVersion = executingAssembly.GetName().Version.ToString();
      }
      catch (Exception ex)
      {
        // If something goes wrong getting the file version it may be that the file does not have one.  
        // In this instance just return the string with no version number on the end
      }

      return sVersion;
    }

    #endregion

    /// <summary>
    /// Builds a new list on each read, always in the order *Current*, All Pages, All Pages by Name.
    /// </summary>
    public override List<string> BatchSupportedWhatToPlot
    {
      get
      {
        List<string> items = new List<string>();
        items.Add("*Current*");
        items.Add("All Pages");
        items.Add("All Pages by Name");
        return items;
      }
    }

    public override Dictionary<string, string> KeywordMapping
    {
      get { return m_oKeyworkMapping; }
    }

    public override string DefaultUnit()
    {
      return "";
    }

    /// <summary>
    /// Normalises numeric text. A parsable value is rewritten through double.ToString and stored in
    /// Data, so "007.50" becomes "7.5" under a culture that uses a dot. Text that does not parse
    /// becomes "0" with Data 0.0.
    /// </summary>
    public override void OnTextFormat(object sender)
    {
      if (sender is PushbuttonTextBox)
      {
        PushbuttonTextBox pbt = (PushbuttonTextBox)sender;
        try
        {
          double v = double.Parse(pbt.Text);
          // Take off any leading zeros.
          pbt.Text = v.ToString();
          pbt.Data = v;
        }
        catch (Exception e)
        {
          pbt.Text = "0";
          pbt.Data = 0.0;
        }
      }
      else if (sender is TextBox)
      {
        // Plain text boxes are only validated. Text that parses is left as typed, and anything
        // else is replaced by "0".
        TextBox tbox = (TextBox)sender;
        try
        {
          double v = double.Parse(tbox.Text);
        }
        catch (Exception e)
        {
          tbox.Text = "0";
        }
      }
    }

    public override string PageDescriptor
    {
      get { return "Page"; }
    }

    /// <summary>
    /// Built fresh on every read, so callers can change the returned list without affecting later
    /// reads.
    /// </summary>
    public override List<string> SupportedFileExtensions
    {
      get
      {
        List<string> exts = new List<string>();
        exts.Add(".doc");
        exts.Add(".docx");
        exts.Add(".docm");
        exts.Add(".dot");
        exts.Add(".dotx");
        exts.Add(".dotm");
        exts.Add(".rtf");
        exts.Add(".xml");
        return exts;
      }
    }

    /// <summary>
    /// Filter strings come from the localised resources in the order Word document, Word template,
    /// RTF, XML and all files.
    /// </summary>
    public override List<string> SupportedFileTypes
    {
      get
      {
        List<string> types = new List<string>();
        types.Add(CoreLoc.Translated.StrWordDocumentFilter);
        types.Add(CoreLoc.Translated.StrWordTemplateFilter);
        types.Add(CoreLoc.Translated.StrRTFFilter);
        types.Add(CoreLoc.Translated.StrXMLFilter);
        types.Add(CoreLoc.Translated.StrAllFilesFilter);
        return types;
      }
    }

    /// <summary>
    /// Both new and opened documents are reported through OnDocOpenStub with the document's full
    /// name. Errors are logged, not rethrown.
    /// </summary>
    internal void OnDocNewX(Document pDoc)
    {
      try
      {
        OnDocOpenStub(pDoc.FullName);
      }
      catch (Exception e)
      {
        PushbuttonPub.log.Err(CLASS_NAME + "OnDocNewX", null, e);
      }
    }

    internal void OnDocOpenX(Document pDoc)
    {
      try
      {
        OnDocOpenStub(pDoc.FullName);
      }
      catch (Exception e)
      {
        PushbuttonPub.log.Err(CLASS_NAME + "OnDocOpenX", null, e);
      }
    }

    /// <summary>
    /// Forwards the full name to OnDocSaveStub and leaves the saveAs and cancel arguments
    /// unchanged.
    /// </summary>
    internal void OnDocBeginSave(Document pDoc, ref bool saveAs, ref bool cancel)
    {
      this.OnDocSaveStub(pDoc.FullName);
    }

    public override bool VisibleGetPoint
    {
      get { return false; }
    }

    public override string GetProductName()
    {
      return "Word";
    }

    /// <summary>
    /// Maps the late-bound Version string to a year. For example, version "16.0" with build
    /// "16.0.12000.1" splits into four parts, and part 2 is 12000, which is at least 11901 and
    /// gives 2019. Unlisted versions, and exceptions before a match, give 0.
    /// </summary>
    public override int GetProductYear()
    {
      int wordYear = 0;
      try
      {
        string version = (string) m_oWordApp.GetType().InvokeMember("Version",
          BindingFlags.GetProperty, null, m_oWordApp, null);

        switch (version)
        {
          case "12.0":
            wordYear = 2007;
            break;
          case "14.0":
            wordYear = 2010;
            break;
          case "15.0":
            wordYear = 2013;
            break;
          case "16.0": //office 2016/2019
            string build = (string) m_oWordApp.GetType().InvokeMember("Build",
              BindingFlags.GetProperty, null, m_oWordApp, null);
            // A null Build is treated as empty, which splits into a single part and therefore
            // gives 2016.
            string[] buildParts = (build ?? "").Split('.');
            int buildNumber;

            // Get the build version
            if (buildParts.Length > 2 && int.TryParse(buildParts[2], out buildNumber) && buildNumber >= 11901)
            {
              wordYear = 2019;
            }
            else
            {
              wordYear = 2016;
            }

            break;
        }
      }
      catch (Exception ex)
      {
        PushbuttonPub.log.Err(ex);
      }

      return wordYear;
    }

    /// <summary>
    /// Returns "Word " followed by the build string, or an empty string when the lookup fails.
    /// </summary>
    private string GetOfficeVersion()
    {
      try
      {
        string build = (string) m_oWordApp.GetType().InvokeMember("Build",
          BindingFlags.GetProperty, null, m_oWordApp, null);

        return GetProductName() + " " + build;
      }
      catch (Exception ex)
      {
        PushbuttonPub.log.Err(ex);
        return string.Empty;
      }
    }

    public bool VerifyPsPrinter()
    {
      // No need to validate the PS printer
      return true;
    }

    // Method called from the ThreadPool
    internal void DoProcessPlotSheets(object status)
    {
      // Runs on a thread-pool thread for the progress form. Begin sets a 0 to 100 range, and
      // Result receives the value from PlotSheets, or 1 when it throws. When a callback exists,
      // End always follows.
      IProgressCallback callback = status as IProgressCallback;

      try
      {
        if (null != callback)
        {
          callback.Begin(0, 100);
        }

        callback.Result = PlotSheets(callback);
        Thread.Sleep(100);
      }
      catch (Exception e)
      {
        callback.Result = 1;
        PushbuttonPub.log.Err(CLASS_NAME + "DoProcessPlotSheets", null, e);
      }
      finally
      {
        if (null != callback)
        {
          callback.End();
        }
      }
    }

    /// <summary>
    /// Returns an array of "pages" to combine.  Based on the "What To Plot" setting in the 
    /// Plugin options.
    /// </summary>
    /// <returns></returns>
    public override string[] GetPlotLayoutList(ANativeDoc pNativeDoc)
    {
      // Returns null for a document that is not a WordNativeDoc, and for WhatToPlot values other
      // than the three handled cases.
      WordNativeDoc wordNativeDoc = pNativeDoc as WordNativeDoc;
      if (wordNativeDoc != null)
      {
        string[] plotLayoutNames = null;

        int nWhatToPlot = m_oGlobalConversionSettings.GetInt("WhatToPlot");
        switch (nWhatToPlot)
        {
          case (int)EWhatToPlot.PlotCurrent:
            plotLayoutNames = new string[] { wordNativeDoc.CurrentSheetName };
            break;
          case (int)EWhatToPlot.PlotAllPages:
            plotLayoutNames = wordNativeDoc.WordPageHandler.GetAllSheetNamesToPlot();
            break;
          // The PlotPages text and the UseAbsolutePages flag are passed straight to the page
          // handler.
          case (int)EWhatToPlot.PlotPages:
            {
              string PlotPages = m_oGlobalConversionSettings.GetString("PlotPages");
              bool useAbsPages = m_oGlobalConversionSettings.GetBool("UseAbsolutePages");
              plotLayoutNames = wordNativeDoc.WordPageHandler.GetSheetNames(PlotPages, useAbsPages);
            }
            break;
        }

        return plotLayoutNames;
      }

      return null;
    }

    /// <summary>
    /// Executed on the progress form's thread by PlotSheets(IProgressCallback). It reads the
    /// per-conversion fields that ConvertToPDF set and leaves its error code in m_iRetVal for the
    /// caller.
    /// </summary>
    private void PlotSheets()
    {
      WordNativeDoc wordNativeDoc = (WordNativeDoc)GetActiveDoc();
      string[] pageNames = GetPlotLayoutList(wordNativeDoc);

      int err = (int)wordNativeDoc.PlotLayoutToPubDoc(m_oPubDoc, pageNames, m_oJobOpts.Copy(), false, false, m_oXmlWriter,
        m_sOutputFile, m_oIProgressCallback);

      // Store the return value on the shared prop so we can return it on the right thread.
      this.m_iRetVal = err;
    }

    /// <summary>
    /// Shared between the worker thread and the UI thread. The callback is set before the Invoke
    /// and the result is read after it, and that order holds because Form.Invoke waits until the
    /// delegate completes.
    /// </summary>
    IProgressCallback m_oIProgressCallback;
    int m_iRetVal;

    internal int PlotSheets(IProgressCallback callback)
    {
      // The callback must be a Form, because it is cast to one in order to marshal PlotSheets onto
      // the thread that owns it. Invoke blocks until PlotSheets finishes, so m_iRetVal is ready to
      // return.
      m_oIProgressCallback = callback;

      // Invoke the call PlotSheets() on the correct thread.  We cannot refer to any variables in PlotSheets in this method, because trying to get them 
      // fron the native document causes an error.  It must be that the native document was created on a different thread.
      Form form = (Form)m_oIProgressCallback;
      MethodInvoker methodInvoker = PlotSheets;

      form.Invoke(methodInvoker);

      return m_iRetVal;
    }

    internal PageRangeSetting GetPageRanges(WordNativeDoc doc)
    {
      if (doc == null)
      {
        return null;
      }
      
      // Maps WhatToPlot to a PageRangeSetting. Current uses the document's current page pair, All
      // uses the default range and Absolute parses the PlotPages text. Other values and a null
      // document give null.
      PageRangeSettingType whatToPlot = (PageRangeSettingType)m_oGlobalConversionSettings.GetInt("WhatToPlot");
      bool useAbsolutePages = m_oGlobalConversionSettings.GetBool("UseAbsolutePages");

      switch (whatToPlot)
      {
        case PageRangeSettingType.Current:
          Tuple<int, int> currRange = doc.CurrentPage;
          return new PageRangeSetting(currRange.Item1, currRange.Item2, useAbsolutePages);
        case PageRangeSettingType.All:
          return new PageRangeSetting();
        case PageRangeSettingType.Absolute:
          string plotPages = m_oGlobalConversionSettings.GetString("PlotPages");
          return new PageRangeSetting(plotPages, useAbsolutePages);
      }

      return null;
    }

    public ConversionSettings GetConversionSettings(JobOpts jopOpts)
    {
      int printMarkup = m_oGlobalConversionSettings.GetInt("PrintMarkup");
      bool wordBookmarks = m_oGlobalConversionSettings.GetBool("TransferBookmarks");
      bool wordBookmarksInWord = m_oGlobalConversionSettings.GetBool("TransferWordBookmarks");
      bool headings = m_oGlobalConversionSettings.GetBool("TransferWordHeadings");
      bool hyperlinks = m_oGlobalConversionSettings.GetBool("TransferHyperlinks");
      bool formFields = m_oGlobalConversionSettings.GetBool("TransferFormFields");
      bool transferFileProperties = m_oGlobalConversionSettings.GetBool("TransferFileProperties");
      // The stored heading level is incremented by one before it is passed on, so a stored 2 is
      // passed as 3.
      int heading = m_oGlobalConversionSettings.GetInt("BookmarksHeading") + 1;
      return new ConversionSettings(m_oGlobalConversionSettings.AppName, jopOpts, null, transferFileProperties, hyperlinks, formFields, wordBookmarks, wordBookmarksInWord, headings, false, heading);
    }

    /// <summary>
    /// Must run before AddDistilleryDoc, because both overloads build their operations on the
    /// m_oPubDoc set here. It also sets the license and attaches a new DistilleryDocuments to the
    /// PubDoc.
    /// </summary>
    public override void InitializeDistillery(PubDoc pubDoc, string filenamePdf, JobOpts jobOpts)
    {
      Distillery.Util.SetLicense(PushbuttonPub.log);
      m_oPubDoc = pubDoc;

      m_oPubDoc.DistilleryDocs = new DistilleryDocuments(null, GetConversionSettings(jobOpts));
    }

    // ReSharper disable once InconsistentNaming
    public override void AddDistilleryDoc(ANativeDoc doc, string pages, List<Batch.BatchStampModel> stamps, string settings,
      JobOpts jobOptions = null, bool isFilenameBookmarks = false)
    {
      // An empty pages string selects the default range, and a non-empty one is parsed with
      // absolute pages off. A settings string produces a user page setup, and no string produces
      // null.
      PageRangeSetting range = string.IsNullOrEmpty(pages) ? new PageRangeSetting() : new PageRangeSetting(pages, false);
      WordPageSetup localSettings = !string.IsNullOrEmpty(settings) ? new WordPageSetup(settings, pbPageSetupTypeEnu.pbPageSetupTypeUser) : null;

      // With filename bookmarks on, the document's full name becomes the bookmark text. Otherwise
      // the bookmark text is empty.
      string bookmark = isFilenameBookmarks ? doc.FullName : "";
      CreateWordDocOperation createDocOp = new CreateWordDocOperation(PushbuttonPub.log, m_oPubDoc,
        this, jobOptions != null ? jobOptions : m_oGlobalConversionSettings.GetJobOptsCopy(), range, doc, stamps, localSettings, bookmark);

      int result = createDocOp.Run(new WinWrapper(Hwnd), false);
      // Error results become a DistilleryException, so the batch caller sees the failure instead
      // of a return code.
      if (DistilleryException.IsError((DistilleryResult)result))
      {
        throw new DistilleryException((DistilleryResult)result);
      }
    }

    public override void AddDistilleryDoc(string filenameWord, string pages, List<Batch.BatchStampModel> stamps, string settings,
      JobOpts jobOptions, bool isFilenameBookmarks = false)
    {
      // While Word has filenameWord as its active document, that document is converted with the
      // same filename bookmark flag.
      WordNativeDoc doc = GetActiveDoc() as WordNativeDoc;
      // The name match ignores case, so C:\A.docx and c:\a.DOCX count as the same document.
      if (doc != null && string.Equals(doc.FullName, filenameWord, StringComparison.OrdinalIgnoreCase))
      {
        AddDistilleryDoc(doc, pages, stamps, settings, jobOptions, isFilenameBookmarks);
        return;
      }

      PageRangeSetting range = string.IsNullOrEmpty(pages) ? new PageRangeSetting() : new PageRangeSetting(pages, false);
      string bookmark = isFilenameBookmarks ? filenameWord : "";
      WordPageSetup localSettings = !string.IsNullOrEmpty(settings) ? new WordPageSetup(settings, pbPageSetupTypeEnu.pbPageSetupTypeUser) : null;

      // Otherwise the operation is built from the file name, with the same range, page setup and
      // bookmark rules as the document overload.
      CreateWordDocOperation createDocOp = new CreateWordDocOperation(PushbuttonPub.log, m_oPubDoc,
        this, jobOptions != null ? jobOptions : m_oGlobalConversionSettings.GetJobOptsCopy(), range, filenameWord, stamps, localSettings, bookmark);

      int result = createDocOp.Run(new WinWrapper(Hwnd), false);
      if (DistilleryException.IsError((DistilleryResult)result))
      {
        throw new DistilleryException((DistilleryResult)result);
      }
    }

    public override void ClearPageHandler()
    {
      // Resets the page handler of the active document and does nothing when there is none.
      WordNativeDoc doc = (WordNativeDoc)GetActiveDoc();
      doc?.ResetPageHandler();
    }

    public WdMeasurementUnits MeasurementUnits
    {
      get { return m_oMeasurementUnits; }
    }

    #endregion

    public override string DefaultPage
    {
      get { return "p1s1"; }
    }
  }
}
