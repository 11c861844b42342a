/*
 * Connects the add-in to a running Word instance and turns the active document into a PDF or
 * another output file. ConvertToPDF is the main path. It resolves the active document and lifts
 * any editing protection. It then works out and checks the output path and switches Word to print
 * layout. Next it builds the output, either by plotting pages through a progress form or through a
 * CreateWordDocOperation, and reports the result. The per-conversion fields (m_oPubDoc,
 * m_oJobOpts, m_oXmlWriter, m_sOutputFile) are filled along that path and cleared in its finally
 * block, and Initialize must supply the Word application before any of it runs.
 * InitializeDistillery followed by AddDistilleryDoc is a second route that builds output into a
 * caller-supplied PubDoc.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Office.Interop.Word;
using Mirilix.Brewery;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Utilities.Plugin;
using Mirilix.Core.Utilities.UI;
using Mirilix.Windows.Utilities.UI;
using Mirilix.Distillery;
using Mirilix.Distillery.Word;
using Mirilix.DistilleryMS;
using Mirilix.DistilleryMS.Word;
using DradeZa.Util;
using Mirilix.Plugin.Localization;
using SelviDex;
using SelviDex.Batch;
using Microsoft.Win32;
using Application = Microsoft.Office.Interop.Word.Application;
using ConversionSettings = Mirilix.DistilleryMS.ConversionSettings;
using CreateWordDocOperation = Mirilix.Distillery.Word.CreateWordDocOperation;
using DistilleryException = Mirilix.DistilleryMS.DistilleryException;
using DistilleryResult = Mirilix.DistilleryMS.DistilleryResult;
using Form = System.Windows.Forms.Form;
using PageRangeSetting = Mirilix.DistilleryMS.PageRangeSetting;
using PageRangeSettingType = Mirilix.DistilleryMS.PageRangeSettingType;
using Path = System.IO.Path;
using PbSaveAsResultEnu = SelviDex.PbSaveAsResultEnu;


namespace Mirilix.MireVia
{ /// <summary>
    ///		The MireVia plugin implementation.
    ///		This class implements the methods defined in the APlugin
    ///		abstract class.
    /// </summary>
    public class WordPlugin : APlugin
    {
        /// <summary>
        /// Set only by Initialize. Every Word call in this class goes through this reference, so it
        /// is null until then, and GetActiveDocFromWord then yields null.
        /// </summary>
        private Application m_oWordApp;
        /// <summary>
        /// Current-user key read by GetUseAspose. GetHelpFile reads the same path under the
        /// local-machine hive. The path depends on the brand's product year, so each product year
        /// has its own key.
        /// </summary>
        public static readonly string APP_REG_KEY  = string.Concat("Software\\Mirilix Software\\", UtilitiesFactory.Worker.GetBrand().ProductYear ,"\\Plugins\\Office");
        public static readonly string REG_FILE_PROPERTIES = string.Concat("Software\\Mirilix Software\\", UtilitiesFactory.Worker.GetBrand().ProductYear, "\\Plugins\\Office\\WordFileProperties");
        private const string CLASS_NAME = "MireVia.WordPlugin.";
        /// <summary>
        /// Name of the global setting that, once set to "0", stops ShowProtectedDocWarning from
        /// showing its dialog again.
        /// </summary>
        private const string SHOW_PROTECTED_DOC_WARNING = "ShowProtectedDocWarning";
        public const string KEY_ENABLE_FILE_PROPERTIES = "EnableFileProperties";
        public const string KEY_ENABLE_GLOBAL_SETTINGS = "EnableGlobalSettings";
        public const string KEY_SHOW_PAPERSIZE_WARNING = "ShowPapersizeWarning";
        /// <summary>
        /// Passed with the Word application to HwndHandler.GetHwndWord each time the Hwnd getter
        /// runs.
        /// </summary>
        private const string WORD_LOOKUP = "OpusApp";
        /// <summary>
        /// Word's Version property as a string. It is read once through late binding during the
        /// first protected-document conversion and reused by later conversions in the same plugin
        /// instance.
        /// </summary>
        internal string WordVersion;
        /// <summary>
        /// True only if an analytics worker existed when Initialize started it, so QuitApp calls
        /// Stop only on a session that was started.
        /// </summary>
        private bool openedAnalytics = false;

        /// <summary>
        /// 72 points make one inch.
        /// </summary>
        private const double POINTS_TO_INCHES = 72.0;
        /// <summary>
        /// Points per millimetre: 72 / 25.4 ≈ 2.8346, so 10 mm is about 28.35 points.
        /// </summary>
        private const double POINTS_TO_MM = 72.0 / 25.4;

        #region Class Members
        /// <summary>
        /// Output document for the conversion in progress. ConvertToPDF creates it, and
        /// InitializeDistillery replaces it with the caller's PubDoc. ConvertToPDF's finally block
        /// closes its distillery documents and sets it to null.
        /// </summary>
        private PubDoc m_oPubDoc;
        private XmlTextWriter m_oXmlWriter;
        private JobOpts m_oJobOpts;
        private string m_sOutputFile;
        /// <summary>
        /// Static, so every WordPlugin instance shares the dialog and its "do not show again"
        /// state. Each construction replaces it.
        /// </summary>
        internal static Mirilix.Core.Utilities.UI.BBMsgBoxShowAgain bbMsgBoxShowAgain;
        /// <summary>
        /// One entry per section, in section order, holding the adjusted page number at the end of
        /// that section. Filled by CacheSectionBreaks and read with a 1-based index through
        /// GetCachedSectionBreak.
        /// </summary>
        private List<int> m_oCachedSectionBreaks;
        /// <summary>
        /// Case-insensitive mapping that KeywordMapping exposes. The constructor makes "Layouts"
        /// (in any case) map to "Pages".
        /// </summary>
        private Dictionary<string, string> m_oKeyworkMapping;
        private WdMeasurementUnits m_oMeasurementUnits;
        private IProgressCallback m_oIProgressCallback;
        /// <summary>
        /// Result handed back from the parameterless PlotSheets, which runs on the form's thread,
        /// to PlotSheets(callback).
        /// </summary>
        private int m_iRetVal;
        private Mirilix.Brewery.Utilities _brewUtils = new Mirilix.Brewery.Utilities();

        /// <summary>
        /// Resolved on each access, so the result is null whenever the worker or its analytics
        /// object is absent, and every caller uses ?. on it.
        /// </summary>
        private IAnalytics _analytics
        {
            get
            {
                return UtilitiesFactory.Worker?.GetAnalytics();
            }
        }

        /// <summary>
        /// We want the ColorConverter to handle all printing, as our Aspose plugin is not an actual printer driver.
        /// </summary>
        public override bool UseDistillery { get { return true; } }

        /// <summary>
        ///  We want to override this property to default it to true
        /// </summary>
        public override bool UseAspose { get; set; } = true;

        /// <summary>
        /// UseDistillery is fixed at true in this class, so this returns the file types built from
        /// the converter's colour depths rather than null.
        /// </summary>
        public override List<SupportedFileType> GetSupportedFileTypes()
        {
            if (!UseDistillery)
            {
                return null;
            }

            return DistilleryMS.Util.SupportedFileTypes(_brewUtils.Converter.DriveFileTypeColorDepths);
        }
        #endregion

        #region Constructor
        /// <summary>
        ///  Constructor
        /// </summary>
        public WordPlugin()
        {
            // The converter has to be chosen before anything else reads _brewUtils.Converter, for
            // example GetSupportedFileTypes or the save dialog.
            _brewUtils.SetConverter(PbConverterEnu.WordPlugin);
            // Opens two logs on the same file name: the plugin's own log and the PDFUtil report.
            // Both are labelled with the translated product name (empty if none) and the assembly
            // version.
            UtilitiesFactory.Worker.OpenLog(PushbuttonPub.log, "PbPlusWord.log", (CoreLoc.Translated.SubProductWord ?? "") + " v" + PushbuttonPub.Version + " dll:" + Version(), false);
            PDFUtil.Report.StartLog("PbPlusWord.log", (CoreLoc.Translated.SubProductWord ?? "") + " " + Version(), false, true);
            bbMsgBoxShowAgain = new Mirilix.Core.Utilities.UI.BBMsgBoxShowAgain("Mirilix.MireVia.Properties.Resources", Assembly.GetExecutingAssembly(), GetHelpFile(), PushbuttonPub.APP_NAME, PushbuttonPub.log);
            m_oCachedSectionBreaks = new List <int>();
            m_oKeyworkMapping = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
            m_oKeyworkMapping.Add("Layouts", "Pages");
            // Inches are the default unit that MeasurementUnits reports. Nothing else in this
            // class changes it.
            m_oMeasurementUnits = WdMeasurementUnits.wdInches;
            // Loads UseAspose from the registry, so the setting is in place before any conversion.
            // ConvertToPDF reads it again on every run.
            GetUseAspose();
        }
        #endregion

        #region Internal Methods

        /// <summary>
        ///       Caches all section breaks in the document, so that we 
        ///       don't have to enumerate wordDoc.Section[] all the time.
        /// </summary>
        private void CacheSectionBreaks(_Document pWordDoc)
        {
            // Clearing first keeps stale entries from an earlier document out of the list, so the
            // index always matches the current document's sections.
            m_oCachedSectionBreaks.Clear();
            foreach (Microsoft.Office.Interop.Word.Section oSection in pWordDoc.Sections)
            {
                // The range's end position gives the adjusted page number. If section 1 ends on
                // page 3 and section 2 on page 7, the list becomes [3, 7].
                m_oCachedSectionBreaks.Add((int)oSection.Range.get_Information(WdInformation.wdActiveEndAdjustedPageNumber));
            }
        }

        /// <summary>
        /// Takes a 1-based section index. With the list [3, 7], index 2 returns 7, and 0, negative
        /// numbers or 3 return -1.
        /// </summary>
        internal int GetCachedSectionBreak(int pIndex)
        {
            if (pIndex > 0 && pIndex <= m_oCachedSectionBreaks.Count)
            {
                return m_oCachedSectionBreaks[pIndex-1];
            }
            return -1;
        }

        /// <summary>
        /// Shows the protected-document warning until the user ticks "do not show again". An empty
        /// stored value means the warning has not been suppressed yet.
        /// </summary>
        internal void ShowProtectedDocWarning()
        {
            try
            {
                // check if the dialog was shown once already 
                if (WordConversionSettings.GetGlobalSetting(SHOW_PROTECTED_DOC_WARNING, "") == "")
                {
                    // DoNotShowAgain reflects the checkbox of this dialog, so it is read only
                    // after MsgBox returns.
                    DialogResult dr = bbMsgBoxShowAgain.MsgBox(new WinWrapper(Hwnd), CoreLoc.Translated.MSG_WARN_PROTECTED_DOCUMENT);
                    if (dr == DialogResult.OK)
                    {
                        if (bbMsgBoxShowAgain.DoNotShowAgain)
                        {
                            WordConversionSettings.SetGlobalSetting(SHOW_PROTECTED_DOC_WARNING, "0");
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Overridden Common Methods
        public override pbPluginType PluginType
        {
            get { return pbPluginType.Word; }
        }



        /// <summary>
        /// Parameterless entry point. It leaves output path, file name and XML writer to the
        /// defaults and takes the prompt choice from the PromptForFileName setting.
        /// </summary>
        public override bool ConvertToPDF(IntPtr pHwnd)
        {
            bool b_Prompt = m_oGlobalConversionSettings.GetBool("PromptForFileName");
            return (ConvertToPDF(pHwnd, null, null, null, b_Prompt));
        }


        /// <summary>
        ///  <para>Converts a pages into a pdf file</param>
        ///  </para>
        /// </summary>
        public override bool ConvertToPDF(IntPtr pHwnd, XmlTextWriter pXw, string pOutputPath, string pOutputFilename, bool pPromtFileName)
        {
            // Records the document's original protection so the finally block can tell whether it
            // must be restored. The value stays unprotected if no document is found.
            WdProtectionType protection_type = WdProtectionType.wdNoProtection;
            // Starts as an empty password, which is tried first. It is replaced by whatever the
            // user types, and the finally block reuses it to protect the document again.
            object password = "";
            WordNativeDoc oDoc = null;
            // Stays -1 unless the Word version string is parsed during the protection check. The
            // finally block uses it to choose between Protect2002 (version 10) and Protect.
            double version = -1.0;
            // Captured before conversion so the finally block can tell whether the conversion left
            // a different document active in Word.
            string activeDocName = GetActiveDocFromWord(m_oWordApp)?.FullName;
            try
            {
                _analytics?.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.OfficeWord, "ConvertToPDF");

                PushbuttonPub.log.Log("", "");
                PushbuttonPub.log.Begin(CLASS_NAME + "ConvertToPDF()");

                // A locked interface ends the call at once. The finally block still runs, but with
                // no document it only clears fields and closes the log.
                if (GetInterfaceLocked(pHwnd))
                {
                    return false;
                }

                // Re-reads the registry every run, so a changed UseAspose value applies to the
                // next conversion without reloading the plugin.
                GetUseAspose();
                if (UseAspose)
                {
                    Distillery.Util.SetLicense(PushbuttonPub.log);
                }

                oDoc = (WordNativeDoc)GetActiveDoc();

                if (oDoc == null)
                {
                    return false;
                }
                // Saved before any Unprotect call. After a successful Unprotect the document
                // reports -1, which is how the finally block spots a document that needs
                // re-protecting.
                protection_type = oDoc.WordDoc.ProtectionType;

                // is the document protected?
                if (oDoc.WordDoc.ProtectionType != WdProtectionType.wdAllowOnlyRevisions && 
                    (int)oDoc.WordDoc.ProtectionType != -1)
                {
                    // see if we are at a version of word that we can try to unprotect
                    bool unprotect = false;
                    // The version decides whether protection is removed here. For "11.0", 11.0 is
                    // not above 11.5, so unprotect stays false and removal is tried. For "16.0" it
                    // becomes true, and conversion goes on with protection left in place.
                    try
                    {
                        if (WordVersion == null)
                        {
                            WordVersion = (string)oDoc.WordDoc.Application.GetType().InvokeMember("Version",
                                                BindingFlags.GetProperty, null,
                                                oDoc.WordDoc.Application, null);
                        }
                        if (double.TryParse(WordVersion, System.Globalization.NumberStyles.Float, PushbuttonPub.NFI, out version))
                        {
                            if (version > 11.5)
                            {
                                unprotect = true;
                            }
                        }
                    }
                    catch
                    {
                    }

                    if (!unprotect)
                    {
                        // first time through, see if it is blank
                        bool success = false;
                        // Marks that the user dismissed the password box, so the failure below
                        // returns quietly without an error message.
                        bool switch_sticky = false;
                        try
                        {
                            // Tries the empty password first. The prompt only appears if this
                            // throws.
                            oDoc.WordDoc.Unprotect(ref password);
                            success = true;
                        }
                        catch (Exception)
                        {
                            //prompt for it;             
                            BBInputBox pwd = new BBInputBox(CoreLoc.Translated.CaptionUnprotect, CoreLoc.Translated.StatementUnprotect, true);
                            if (pwd.ShowDialog() == DialogResult.OK)
                            {
                                password = pwd.Value;
                                try
                                {
                                    oDoc.WordDoc.Unprotect(ref password);
                                    success = true;
                                }
                                catch (Exception)
                                {
                                }
                            }
                            else
                            {
                                switch_sticky = true;
                            }
                        }
                        if(!success)
                        {
                            if (!switch_sticky)
                                PushbuttonPub.MsgBox(Hwnd, CoreLoc.Translated.MSG_ERR_PROTECTED_DOCUMENT);
                            return false;
                        }
                    }
                }

                // Conversion runs only when ShowRegister returns true.
                if (PushbuttonPub.ShowRegister(pHwnd, this.PluginType, false, CoreLoc.Translated.SubProductWord))
                {
                    if (oDoc != null)
                    {
                        _Document pWordDoc = oDoc.WordDoc;
                        // Remembered so the finally block below can put back the user's view after
                        // the switch to print layout.
                        WdViewType docType = pWordDoc.ActiveWindow.View.Type;

                        try
                        {
                            m_oPubDoc = new PubDoc(null);
                            // Works on a copy, so changes made during this conversion do not alter
                            // the stored global job options.
                            m_oJobOpts = m_oGlobalConversionSettings.GetJobOptsCopy();
                            m_oXmlWriter = pXw;

                            WordPageSetup cWordSetup = (WordPageSetup)oDoc.PageSetup;

                            if (!UseDistillery && WordConversionSettings.GetGlobalSetting(KEY_SHOW_PAPERSIZE_WARNING, "") == ""
                                && cWordSetup.IsPageSizeInPrinter(oDoc as WordNativeDoc) == -1)
                            {
                                DialogResult dr = PushbuttonPub.MsgBox(Hwnd, CoreLoc.Translated.MSG_WARN_CUSTOM_PAGESIZE);
                                if (dr == DialogResult.OK)
                                {
                                    if (bbMsgBoxShowAgain.DoNotShowAgain)
                                    {
                                        WordConversionSettings.SetGlobalSetting(KEY_SHOW_PAPERSIZE_WARNING, "0");
                                    }
                                }
                            }

                            // Get Default OutputFileName (& Create Folder)
                            string sOutputFilename = "";
                            // For a saved file this is a full path, and for a never-saved document
                            // it is just a name such as "Document1". The empty-name case is
                            // rejected further down.
                            string sFullName = oDoc.FullName;
                            string sInputFilename = oDoc.Name;
                            sInputFilename = Path.GetFileNameWithoutExtension(sInputFilename);

                            string ext = m_oGlobalConversionSettings.GetString("DefaultFileType");

                            // With C:\Docs\Report.docx and a DefaultFileType of ".pdf" this gives
                            // C:\Docs\Report.pdf. For an unsaved "Document1" the directory is
                            // empty, so the result is "\Document1.pdf".
                            sOutputFilename = Path.GetDirectoryName(sFullName) + "\\" + sInputFilename + ext;

                            if (!string.IsNullOrEmpty(pOutputFilename))
                            {
                                sInputFilename = Path.GetFileNameWithoutExtension(pOutputFilename);
                                // A caller-supplied name replaces only the base name. The folder
                                // and the configured extension stay, so "Final.xyz" becomes
                                // C:\Docs\Final.pdf.
                                sOutputFilename = Path.Combine(Path.GetDirectoryName(sOutputFilename), Path.GetFileNameWithoutExtension(pOutputFilename) + ext);
                            }
                            string sLastFolderSetting = m_oGlobalConversionSettings.GetString("UseLastFolder");

                            // Folder choice in priority order: an explicit output path, then
                            // LastFolder when UseLastFolder is "1", then ProjectsFolder when it is
                            // "2". An empty stored folder leaves the document's own folder in
                            // place.
                            if (!string.IsNullOrEmpty(pOutputPath))
                            {
                                sOutputFilename = Path.Combine(pOutputPath, sInputFilename + ext);
                            }
                            else if (sLastFolderSetting == "1")  // Use last folder
                            {
                                string stringLastFolder = m_oGlobalConversionSettings.GetString("LastFolder");
                                if (stringLastFolder.Length > 0)
                                    sOutputFilename = stringLastFolder + "\\" + sInputFilename + ext;
                            }
                            else if (sLastFolderSetting == "2")  // Use projects folder
                            {
                                string stringProjectsFolder = m_oGlobalConversionSettings.GetString("ProjectsFolder");
                                if (stringProjectsFolder.Length > 0)
                                    sOutputFilename = stringProjectsFolder + "\\" + sInputFilename + ext;
                            }

                            string sFolder = Path.GetDirectoryName(sOutputFilename);

                            // if the "prompt" flag is set, we can bypass using the defaults
                            if (pPromtFileName == false)
                            {
                                // When folder selection is off ("0" or unset) and the folder is
                                // empty or just "\", the file goes to the user's Personal
                                // (Documents) folder. "\Document1.pdf" therefore becomes
                                // Documents\Document1.pdf.
                                if (sLastFolderSetting == "0" || string.IsNullOrEmpty(sLastFolderSetting))
                                {
                                    if (string.IsNullOrEmpty(sFolder) || sFolder == @"\")
                                    {
                                        sOutputFilename = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), Path.GetFileName(sOutputFilename));
                                    }
                                }
                            }
                            // if for some reason we don't have an input filename, bail out
                            if (sFullName == "")
                            {
                                return false;
                            }
                            // if we are going to prompt, then ignore these defaults, just make sure the directory exists
                            if (pPromtFileName || sFolder.Length == 0)
                            {
                                string dir = Path.GetDirectoryName(sOutputFilename);
                                if (string.IsNullOrEmpty(dir) || dir == @"\")
                                {
                                    sOutputFilename = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), 
                                                                   Path.GetFileName(sOutputFilename));
                                }

                                if (!UseDistillery)
                                {
                                    sOutputFilename = m_oPubDoc.ShowSaveAsEx(pHwnd, sOutputFilename, m_oGlobalConversionSettings.AppName, "bbforcetitle", m_oJobOpts, true);
                                }
                                else
                                {
                                    // UseDistillery is true here, so this dialog is the one shown.
                                    // Print quality is hidden, and the chosen name must carry an
                                    // extension.
                                    var sad = new DistilleryMS.SaveAsDialog(m_oGlobalConversionSettings.AppName, sOutputFilename, m_oJobOpts, _brewUtils.Converter.DriveFileTypeColorDepths);
                                    sad.ShowPrintQuality = false;
                                    sad.RequireFileExtension = true;
                                    if (sad.ShowDialog(pHwnd) == DialogResult.OK)
                                    {
                                        sOutputFilename = sad.FileName;
                                        // Lower-cases only the extension, so D:\Out\Report.PDF
                                        // becomes D:\Out\Report.pdf. The .pdf comparisons later in
                                        // this method rely on this.
                                        sOutputFilename = Path.Combine(Path.GetDirectoryName(sOutputFilename), Path.GetFileNameWithoutExtension(sOutputFilename)) + Path.GetExtension(sOutputFilename)?.ToLower();
                                    }
                                    else
                                    {
                                        // Cancel
                                        return false;
                                    }
                                }

                                // keep trying if the file is locked
                                bool bLocked;
                                // Loops while the chosen file is locked. Retry checks it again,
                                // and any other answer ends the conversion with false.
                                do
                                {
                                    if (DistilleryMS.Util.IsFileLocked(sOutputFilename))
                                    {
                                        string err = string.Format(CoreLoc.Translated.MSG_ERR_FILE_ACCESS_ERROR, sOutputFilename);
                                        if (PushbuttonPub.MsgBox(Hwnd, err) == DialogResult.Retry)
                                        {
                                            bLocked = true;
                                            continue;
                                        }
                                        return false;
                                    }
                                    bLocked = false;
                                } while (bLocked);

                                // Reloaded after the dialog, because the save dialog can change
                                // settings that the rest of the conversion reads.
                                m_oGlobalConversionSettings.Reload();
                            }
                            else
                            {
                                //verify the path is valid to write to
                                while (true)
                                {
                                    // Write test for a path chosen without a dialog. An existing
                                    // file is opened for writing and closed. A new file is created
                                    // and deleted, so the test leaves nothing behind. Each failure
                                    // shows an error box, where Cancel stops the conversion and
                                    // any other answer tries again.
                                    try
                                    {
                                        System.IO.FileInfo f = new System.IO.FileInfo(sOutputFilename);
                                        bool existed = f.Exists;
                                        System.IO.FileStream fs = existed ? f.Open(System.IO.FileMode.Open, System.IO.FileAccess.Write) : f.Create();
                                        fs.Close();
                                        if (!existed)
                                            System.IO.File.Delete(sOutputFilename);
                                        break;
                                    }
                                    catch (Exception)
                                    {
                                        string err = string.Format(CoreLoc.Translated.MSG_ERR_FILE_ACCESS_ERROR, sOutputFilename);
                                        if (PushbuttonPub.MsgBox(Hwnd, err) == DialogResult.Cancel)
                                        {
                                            return false;
                                        }
                                    }
                                }
                            }

                            // Make sure we received an output filename
                            if (string.IsNullOrEmpty(sOutputFilename))
                            {
                                PushbuttonPub.log.Err(null, "Could not get a valid Output Filename, or conversion was cancelled.", null);
                                return false;
                            }
                            else
                            {
                                // Store Output File for Distillery
                                m_sOutputFile = sOutputFilename;
                            }

                            // Notifies listeners before any output is produced, with the final
                            // output path.
                            OnSaveAsBeginStub(sOutputFilename);

                            PushbuttonPub.log.Log(null, "PLUGIN STARTING OUTPUT FILE: " + sOutputFilename);

                            // Set Word View to Print Layout for the Duration of the Conversion
                            pWordDoc.ActiveWindow.View.Type = WdViewType.wdPrintView;

                            // Returns a negative number on failure, 1 when the user cancelled (or
                            // plotting threw), and other values on success.
                            int retCode = GenerateTemporaryDocuments(pHwnd);

                            // return result
                            if (retCode < 0)
                            {
                                PushbuttonPub.log.Err(null, "PlotLayoutToPubDoc Failure Code: " + retCode, null);
                                return false;
                            }
                            else if (retCode == 1)
                            {
                                PushbuttonPub.log.Log("", "User Cancelled");
                                return false;
                            }

                            // ***** POST NOTIFICATIONS HERE....
                            OnSaveAsNotifyStub(m_oPubDoc);

                            bool bOpenInViewer = false;
                            bOpenInViewer = m_oGlobalConversionSettings.GetBool("OpenInViewer");

                            PbSaveAsResultEnu eCode = m_oPubDoc.SaveAsEx(pHwnd, sOutputFilename, m_oGlobalConversionSettings.AppName, false, (bool)bOpenInViewer, true);

                            // Uses the same test as GenerateTemporaryDocuments. If no distillery
                            // document was produced, or UseAspose is off and the output is not
                            // .pdf, the plotting path made the file and its codes go through
                            // ReportResultFromBrewery. Otherwise DistilleryResult codes are
                            // expected.
                            if (!m_oPubDoc.HasDistilleryDoc || (!UseAspose && Path.GetExtension(sOutputFilename).ToLower() != ".pdf"))
                            {
                                ReportResultFromBrewery(eCode, sOutputFilename);
                            }
                            else
                            {
                                ReportResultFromDistillery(eCode, sOutputFilename);
                            }
                        }
                        finally
                        {
                            // Runs even when plotting throws, so the user's original view type
                            // always comes back.
                            pWordDoc.ActiveWindow.View.Type = docType;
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
            catch (DistilleryException err)
            {
                // A DistilleryException carries its own message, so it is shown to the user. Other
                // exceptions get a generic text that points to support.
                _analytics?.HandledException(err, "Error creating PDF from Word");
                // report error
                string szExtra = string.Format(CoreLoc.Translated.MSG_ERR_UNKNOWN_ERROR_PbPlusforWordPlugin, err.Message);
                if (PushbuttonPub.MsgBox(Hwnd, szExtra) == DialogResult.Yes)
                {
                    PushbuttonPub.ShowLog();
                }
                PushbuttonPub.log.Err(null, null, err);
                return false;
            }
            catch (Exception err)
            {
                _analytics?.HandledException(err, "Error creating PDF from Word");
                // report error
                string szExtra = string.Format(CoreLoc.Translated.MSG_ERR_UNKNOWN_ERROR_PbPlusforWordPlugin, string.Format(CoreLoc.Translated.ErrorUnknown, CoreLoc.Translated.SupportEmail));
                if (PushbuttonPub.MsgBox(Hwnd, szExtra) == DialogResult.Yes)
                {
                    PushbuttonPub.ShowLog();
                }
                PushbuttonPub.log.Err(null, null, err);
                return false;
            }
            finally
            {
                // Cleanup order: close every distillery document, reset the printer page size,
                // clear post-process data, then drop per-conversion fields so the next call starts
                // fresh.
                if (m_oPubDoc?.DistilleryDocs != null)
                {
                    foreach (var dd in m_oPubDoc.DistilleryDocs)
                    {
                        dd?.Close();
                    }
                }
                PushbuttonPub.ResetPrinterPageSize();
                m_oPubDoc?.ClearPostProcessData();
                m_oJobOpts = null;
                m_oPubDoc = null;
                m_oXmlWriter = null;
                m_sOutputFile = null;
                // turn back on protection
                try
                {
                    // Re-protects only when the document is now unprotected but started out
                    // protected. A revisions-only document that was never unprotected is skipped.
                    // The saved password and original protection type are reused.
                    if (oDoc != null && (int)oDoc.WordDoc.ProtectionType == -1 && (int)protection_type != -1)
                    {
                        object dummy_var = null;
                        object wordHWND = null;
                        object passwordDoc = null;
                        if ((int)version == 10)
                        {
                            oDoc.WordDoc.Protect2002(protection_type, ref dummy_var, ref password);
                        }
                        else
                        {
                            oDoc.WordDoc.Protect(protection_type, ref dummy_var, ref password, ref wordHWND, ref passwordDoc);
                        }
                    }

                    // If a different document became active during conversion, it is closed. The
                    // first recent-file entry is deleted when its path matches that document's
                    // path. The original document is then reopened and activated, and the closed
                    // document's file is deleted from disk if it exists.
                    if (activeDocName != null && !activeDocName.Equals(m_oWordApp?.ActiveDocument?.FullName))
                    {
                        string currentDocName = m_oWordApp.ActiveDocument.FullName;
                        m_oWordApp.ActiveDocument.Close();
                        string newDocName = Path.Combine(m_oWordApp.RecentFiles[1]?.Path, m_oWordApp.RecentFiles[1]?.Name);
                        if (!string.IsNullOrEmpty(newDocName) && newDocName.Equals(currentDocName))
                        {
                            m_oWordApp.RecentFiles[1].Delete();
                        }
                        m_oWordApp.Documents.Open(activeDocName).Activate();
                        if (System.IO.File.Exists(currentDocName))
                        {
                            System.IO.File.Delete(currentDocName);
                        }
                    }
                }
                catch (Exception err)
                {
                    _analytics?.HandledException(err, "Error trying to re-protect word document");
                    PushbuttonPub.log.Err(null, "Unable to re-protect document", err);
                }
                PushbuttonPub.log.Log(null, "-------------------------------");
                PushbuttonPub.log.Log(null, "-   End Creation			   -");
                PushbuttonPub.log.Log(null, "-------------------------------");
                PushbuttonPub.log.End();
                PushbuttonPub.log.Log("", "");//adds a blank space at the end
            }
        }


        /// <summary>
        /// A null job-options argument is replaced by a fresh copy of the global options. Because
        /// it is passed by ref, the caller gets back the options the dialog worked with.
        /// </summary>
        public override string DoShowSaveAs(IntPtr hwnd, string initialPath, ref JobOpts jo)
        {
            if (jo == null)
            {
                jo = m_oGlobalConversionSettings.GetJobOptsCopy();
            }
            return (DistilleryMS.Util.DoShowSaveAs(hwnd, m_oGlobalConversionSettings.AppName, initialPath, _brewUtils.Converter.DriveFileTypeColorDepths, ref jo));
        }


        /// <summary>
        /// Handles result codes from the plotting path. Negative codes are errors, and any other
        /// code not handled by a case counts as success and records the output folder as
        /// LastFolder.
        /// </summary>
        private void ReportResultFromBrewery(PbSaveAsResultEnu code, string sOutputFileName)
        {
            switch (code)
            {
                case PbSaveAsResultEnu.UserCancel:
                    PushbuttonPub.log.Log("", "User Cancelled");
                    break;
                case PbSaveAsResultEnu.ConverterNotAvail:
                    PushbuttonPub.log.Err(null, "Reader Not Installed", null);
                    // The message includes the output file's extension, for example ".pdf", to
                    // name the reader that is missing.
                    string reader_not_installed = string.Format(CoreLoc.Translated.MSG_ERR_READER_NOT_INSTALLED,
                        Path.GetExtension(sOutputFileName));
                    PushbuttonPub.MsgBox(Hwnd, reader_not_installed);
                    break;
                default:
                    if ((int)code < 0)
                    {
                        PushbuttonPub.log.Err(null, "ERROR SAVING OUTPUT FILE: " +
                                                 ((int)code) + " : " + code.ToString() + ", " + m_oPubDoc.ConverterErrorDescription, null);
                        string szExtra = string.Format(
                            CoreLoc.Translated.MSG_ERR_UNKNOWN_ERROR_PbPlusforWordPlugin,
                            string.Format(CoreLoc.Translated.ErrorUnknown,
                            CoreLoc.Translated.SupportEmail));
                        if (PushbuttonPub.MsgBox(Hwnd, szExtra) == DialogResult.Yes)
                        {
                            PushbuttonPub.ShowLog();
                        }
                    }
                    else
                    {
                        OnSaveAsEndStub(sOutputFileName);
                        PushbuttonPub.log.Log(null, "OUTPUT FILE SAVED");

                        // Store Last Folder Used
                        m_oGlobalConversionSettings.SetString("LastFolder", Path.GetDirectoryName(sOutputFileName));
                        m_oGlobalConversionSettings.Update();
                    }

                    break;
            }
        }

        /// <summary>
        /// Handles codes from CreateWordDocOperation, which are DistilleryResult values cast
        /// through PbSaveAsResultEnu. Only Success saves LastFolder.
        /// </summary>
        private void ReportResultFromDistillery(PbSaveAsResultEnu resultCode, string sOutputFileName)
        {
            switch (resultCode)
            {
                case (PbSaveAsResultEnu)DistilleryResult.Success:
                    OnSaveAsEndStub(sOutputFileName);
                    PushbuttonPub.log.Log(null, "OUTPUT FILE SAVED");

                    // Store Last Folder Used
                    m_oGlobalConversionSettings.SetString("LastFolder", Path.GetDirectoryName(sOutputFileName));
                    m_oGlobalConversionSettings.Update();
                    break;
                case (PbSaveAsResultEnu)DistilleryResult.Canceled:
                    PushbuttonPub.log.Log("", "User Cancelled");
                    break;

                default:
                    // Every code other than Success and Canceled is treated as an error, and its
                    // text comes from DistilleryException.
                    string szErrorText = DistilleryException.GetMessage((DistilleryResult)resultCode, true);
                    PushbuttonPub.log.Err(null, "ERROR SAVING OUTPUT FILE: " +
                                             ((int)resultCode) + " : " + szErrorText, null);
                    string szExtra = string.Format(
                        CoreLoc.Translated.MSG_ERR_UNKNOWN_ERROR_PbPlusforWordPlugin,
                        szErrorText);
                    if (PushbuttonPub.MsgBox(Hwnd, szExtra) == DialogResult.Yes)
                    {
                        PushbuttonPub.ShowLog();
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs DoProcessPlotSheets on the progress form's worker and blocks until it finishes. The
        /// return value is the Result the callback was given.
        /// </summary>
        private int GeneratePostscript(IntPtr pHwnd)
        {
            FormProgress formProgress = FormProgress.ProgressShow(new WinWrapper(pHwnd),
                            new WaitCallback(this.DoProcessPlotSheets), CoreLoc.Translated.ProgressPlotProgress, CoreLoc.Translated.MsgComplete);
            return formProgress.Result;
        }

        private int GenerateDistilleryDoc(IntPtr pHwnd)
        {
            int retCode;
            WordNativeDoc doc = GetActiveDoc() as WordNativeDoc;
            // Both branches build a page range from the WhatToPlot setting and run a create
            // operation over a copy of the job options. The branches differ in which library's
            // types they use.
            if (UseAspose)
            {
                Distillery.PageRangeSetting pages = GetPageRanges2(doc);
                CreateWordDocOperation createWordDoc = new CreateWordDocOperation(PushbuttonPub.log, m_oPubDoc, this, m_oJobOpts.Copy(), pages, doc, null, null, "");
                retCode = createWordDoc.Run(new WinWrapper(pHwnd), false);
            }
            else
            {
                Microsoft.Office.Interop.Word.View view = m_oWordApp.ActiveWindow.View;
                // Snapshot of the window's current markup and revision display, handed to the
                // operation together with the document.
                DistilleryMS.Word.WordAppSettings oldAppSettings = new DistilleryMS.Word.WordAppSettings
                {
                    ShowComments = view.ShowComments,
                    ShowInsertions = view.ShowInsertionsAndDeletions,
                    ShowFormatChanges = view.ShowFormatChanges,
                    ShowInkAnnotations = view.ShowInkAnnotations,
                    ShowRevisions = doc.WordDoc.ShowRevisions,
                    RevisionsView = (int)view.RevisionsView,
                    RevisionsMode = (int)view.MarkupMode
                };

                PageRangeSetting pages = GetPageRanges(doc);

                DistilleryMS.Word.CreateWordDocOperation createWordDoc = new DistilleryMS.Word.CreateWordDocOperation(PushbuttonPub.log, m_oPubDoc, this, m_oJobOpts.Copy(), pages, doc, oldAppSettings);
                retCode = createWordDoc.Run(new WinWrapper(pHwnd), false);
            }

            // Error codes are turned into a DistilleryException, which ConvertToPDF catches and
            // shows with its message.
            if (DistilleryException.IsError((DistilleryResult)retCode))
            {
                throw new DistilleryException((DistilleryResult)retCode);
            }
            return retCode;
        }

        private int GenerateTemporaryDocuments(IntPtr pHwnd)
        {
            // UseDistillery is always true here, so the choice rests on the other test. With
            // UseAspose off, "Report.tif" goes to plotting and "Report.pdf" to the distillery
            // operation. With UseAspose on, every extension goes to the distillery operation.
            if (!UseDistillery || (!UseAspose && Path.GetExtension(m_sOutputFile).ToLower() != ".pdf"))
            {
                return GeneratePostscript(pHwnd);
            }
            return GenerateDistilleryDoc(pHwnd);
        }

        protected override ANativeDoc CreateNativeDoc()
        {
            return new WordNativeDoc(this);
        }
        #endregion

        #region Implementing APlugin Methods
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns the wrapper for Word's active document, reusing a cached one with the same name.
        /// A new wrapper is created, initialised and placed at the front of the cache. Any failure
        /// is logged and gives null.
        /// </summary>
        public override ANativeDoc GetActiveDoc()
        {
            ANativeDoc doc = null;

            try
            {
                _Document document = GetActiveDocFromWord(this.m_oWordApp);
                if (document != null)
                {
                    string theDocName = WordNativeDoc.GetTheDocName(document);
                    doc = GetDocByName(theDocName, false);
                    if (doc == null)
                    {
                        doc = CreateNativeDoc();
                        doc.Initialize(document);
                        this.m_oNativeDocs.Insert(0, doc);
                    }
                }
            }
            catch (Exception exception)
            {
                PushbuttonPub.log.Err(null, null, exception);
            }
            return doc;
        }

        private static _Document GetActiveDocFromWord(Application app)
        {
            if (app == null)
            {
                return null;
            }
            try
            {
                // Reading ActiveDocument throws when Word has no open document, so every exception
                // here is turned into null.
                return app.ActiveDocument;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public override void GetUseAspose()
        {
            string sKey = APP_REG_KEY;
            RegistryKey oRegKey = Registry.CurrentUser.OpenSubKey(sKey);

            if (oRegKey != null)
            {
                // A missing value, or the string "1", turns UseAspose on. Any other string turns
                // it off. A missing key also leaves it on, so the default is true.
                UseAspose = (oRegKey.GetValue("UseAspose") == null || (string)(oRegKey.GetValue("UseAspose")) == "1");
                oRegKey.Close();
            }
            else
            {
                UseAspose = true;
            }
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override IntPtr Hwnd
        {
            get
            {
                // rebuild this every time
                base.Hwnd = HwndHandler.GetHwndWord(m_oWordApp, WORD_LOOKUP);
                return base.Hwnd;
            }
            set
            {
                base.Hwnd = value;
            }
        }
        #region Find HelpFile
        public override string GetHelpFile()
        {
            string outString = "";
            string sKey = APP_REG_KEY;
            // Read from the local-machine hive. A missing key or value gives an empty string or
            // null.
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(sKey);
            if (rk != null)
            {
                outString = (string)(rk.GetValue("HelpFile"));
                rk.Close();
            }
            return outString;
        }
        #endregion
        #region Initialize, Release and Quit
        /// <summary>
        ///	Takes the Word application the add-in is connected to
        /// </summary>
        public override bool Initialize(object pNativeApp)
        {
            bool bRetVal = true;

            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "Initialize()");

                m_oNativeApp = pNativeApp;
                m_oWordApp = (Application)pNativeApp;

                // Settings are created here, so they do not exist before Initialize. Every
                // conversion method reads m_oGlobalConversionSettings.
                m_oGlobalConversionSettings = new WordConversionSettings();

                // Starts analytics with the Word build string, for example "Word
                // 16.0.12345.20000", as the plugin version.
                _analytics?.Start(new[] { new KeyValuePair<string, string>(@"pluginVer", GetOfficeVersion()) });
                openedAnalytics = _analytics != null;
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(e);
                bRetVal = false;
            }
            finally
            {
                PushbuttonPub.log.End();
            }
            return bRetVal;
        }

        public override bool InitializeNoApp()
        {
            return false;// no app instance
        }
        public override void QuitApp()
        {
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "QuitApp()");
                if (m_oWordApp != null)
                {
                    object save_changes;
                    object missing = Type.Missing;
                    object originalFormat = Type.Missing;

                    if (openedAnalytics)
                    {
                        _analytics.Stop();
                    }

                    // Quits Word without saving any open document and then releases the COM
                    // reference. m_oWordApp itself is left set.
                    save_changes = WdSaveOptions.wdDoNotSaveChanges;
                    m_oWordApp.Quit(ref save_changes, ref originalFormat, ref missing);
                    ReleaseObject(m_oWordApp);
                }
            }
            catch (Exception err)
            {
                PushbuttonPub.log.Err("", "", err);
            }
            finally
            {
                PushbuttonPub.log.End();
            }
        }

        internal void ReleaseObject(object o) 
        { 
            try 
            { 
                
                Marshal.ReleaseComObject(o); 
            } 
            catch (Exception e) 
            { 
                // do nothing 
            } 
            finally 
            { 
                o = null; 
            } 
        } 

        public override void ReleaseApp()
        {
            return;// no app instance
        }
        #endregion

        #region Get List of Any Unsaved Files
        /// <summary>
        /// Returns the names of unsaved documents, or an empty list if all are saved. No
        /// application, or any COM failure during the loop, gives null.
        /// </summary>
        public override List<string> GetUnsavedFileList()
        {
            try
            {
                if (m_oWordApp != null)
                {
                    List<string> unsavedDocs = new List<string>();

                    foreach (_Document oDoc in m_oWordApp.Documents)
                    {
                        if (!oDoc.Saved)
                        {
                            string sFileName = oDoc.Name;
                            // Documents with a null or empty name are not reported.
                            if (sFileName != null && sFileName != "")
                            {
                                unsavedDocs.Add(sFileName);
                            }
                        }
                    }
                    return unsavedDocs;
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion
        #region Batch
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
        #endregion
        public override string ToString()
        {
            return base.ToString();
        }

        public override string Version()
        {
            string szVersion = CoreLoc.Translated.MsgNoVersion;
            try
            {
                Assembly asm = Assembly.GetExecutingAssembly();
                szVersion = asm.GetName().Version.ToString();
            }
            catch (Exception)
            {
            }
            return szVersion;
        }
        #region Override Properties and Methods for Common File List

        /// <summary>
        /// Builds a new list on each read, so callers may change it without affecting later reads.
        /// </summary>
        public override List<string> BatchSupportedWhatToPlot
        {
            get 
            {
                List<string> whatToPlot = new List<string>();
                whatToPlot.Add("*Current*");
                whatToPlot.Add("All Pages");
                whatToPlot.Add("All Pages by Name");
                return whatToPlot;
            }
        }

        public override Dictionary<string, string> KeywordMapping
        {
	        get 
	        { 
                return m_oKeyworkMapping;
	        }
        }

        public override string DefaultUnit()
        {
            return "";
        }

        /// <summary>
        /// Normalises a numeric text box. For a PushbuttonTextBox, "3.50" becomes "3.5" with Data
        /// 3.5 under a culture using a dot separator. Text that does not parse, such as ".",
        /// becomes "0". A plain TextBox only gets the "0" reset.
        /// </summary>
        public override void OnTextFormat(object sender)
        {
            if (sender is PushbuttonTextBox)
            {
                PushbuttonTextBox bolusTextBox = (PushbuttonTextBox)sender;
                try
                {
                    // double.Parse uses the current culture, so the accepted decimal separator
                    // depends on the user's settings.
                    double d = double.Parse(bolusTextBox.Text);
                    bolusTextBox.Text = d.ToString();
                    bolusTextBox.Data = d;
                }
                catch (Exception) //handles case "."
                {
                    bolusTextBox.Text = "0";
                    bolusTextBox.Data = 0.0;
                }
            }
            else if (sender is TextBox)
            {
                TextBox textBox = (TextBox)sender;
                try
                {
                    double d = double.Parse(textBox.Text);
                }
                catch (Exception) //handles case "."
                {
                    textBox.Text = "0";
                }
            }
        }

        public override string PageDescriptor
        {
            get { return "Page"; }
        }

        public override List<string> SupportedFileExtensions
        {
            get
            {
                List<string> extensions = new List<string>();
                 extensions.Add(".doc");
                extensions.Add(".docx");
                extensions.Add(".docm");
                  extensions.Add(".dot");
                  extensions.Add(".dotx");
                 extensions.Add(".dotm");
                  extensions.Add(".rtf");
                  extensions.Add(".xml");
                return extensions;
                
            }
        }


        public override List<string> SupportedFileTypes
        {
	        get 
	        { 
                  List<string> fileTypes = new List<string>();
                  fileTypes.Add(CoreLoc.Translated.StrWordDocumentFilter);
                  fileTypes.Add(CoreLoc.Translated.StrWordTemplateFilter);
                  fileTypes.Add(CoreLoc.Translated.StrRTFFilter);
                  fileTypes.Add(CoreLoc.Translated.StrXMLFilter);
                  fileTypes.Add(CoreLoc.Translated.StrAllFilesFilter);
                  return fileTypes;
            }
        }
        #endregion
        #endregion


        #region Implementing IHandleWordEvents

        /// <summary>
        /// A new document is reported through the same OnDocOpenStub as an opened one. Exceptions
        /// are logged so the Word event handler does not fail.
        /// </summary>
        internal void OnDocNewX(Document pDoc)
        {
            try
            {
                OnDocOpenStub(pDoc.FullName);
            }
            catch (Exception err)
            {
                PushbuttonPub.log.Err("MireVia.WordPlugin.OnDocNewX", null, err);
            }
        }

        internal void OnDocOpenX(Document pDoc)
        {
            try
            {
                OnDocOpenStub(pDoc.FullName);
            }
            catch (Exception err)
            {
                PushbuttonPub.log.Err("MireVia.WordPlugin.OnDocOpenX", null, err);
            }
        }


        /// <summary>
        /// Forwards the full name only. saveAs and cancel are left unchanged, so Word's save goes
        /// ahead.
        /// </summary>
        internal void OnDocBeginSave(Document pDoc, ref Boolean saveAs, ref bool cancel)
        {
                OnDocSaveStub(pDoc.FullName);
        }

        public override bool VisibleGetPoint
        {
            get { return false; }
        }
        #endregion


        #region Misc

        public override string GetProductName()
        {
            return "Word";
        }

        /// <summary>
        /// Maps Word's major version to a product year, and 0 means unknown. For 16.0 the third
        /// part of the Build string decides: "16.0.12000.1" has Build 12000, which is at least
        /// 11901 and selects the later year. A Build below 11901, or one that does not parse,
        /// selects the earlier year.
        /// </summary>
        public override int GetProductYear()
        {
            int nYear = 0;
            try
            {
                string version = (string)m_oWordApp.GetType().InvokeMember("Version",
                                                 BindingFlags.GetProperty, null,
                                                 m_oWordApp, null);
                switch (version)
                {
                    case "12.0":
                        nYear = 2007;
                        break;
                    case "14.0":
                        nYear = 2010;
                        break;
                    case "15.0":
                        nYear = 2013;
                        break;
                    case "16.0":
                        string build = (string)m_oWordApp.GetType().InvokeMember("Build",
                                                 BindingFlags.GetProperty, null,
                                                 m_oWordApp, null);
                        System.Version buildVersion;
                        if (System.Version.TryParse(build, out buildVersion) && buildVersion.Build >= 11901)
                        {
                            nYear = 2019;
                        }
                        else
                        {
                            nYear = 2016;
                        }
                        break;
                }
            }
            catch (Exception err)
            {
                PushbuttonPub.log.Err(err);
            }
            return nYear;
        }
        /// <summary>
        /// Used only for the analytics start data. Failure is logged and yields an empty string, so
        /// Initialize still succeeds.
        /// </summary>
        private string GetOfficeVersion()
        {
            try
            {
                string build = (string)m_oWordApp.GetType().InvokeMember("Build",
                       BindingFlags.GetProperty, null,
                       m_oWordApp, null);

                return GetProductName() + " " + build;
            }
            catch (Exception err)
            {
                PushbuttonPub.log.Err(err);
                return String.Empty;
            }
        }

        public bool VerifyPsPrinter()
        {
            return true;
        }
        #endregion

        #region Plotting
        /// <summary>
        /// Worker callback for GeneratePostscript. Any exception sets Result to 1, the same value
        /// ConvertToPDF reads as a user cancel, so a failed plot ends quietly after being logged.
        /// </summary>
        internal void DoProcessPlotSheets(object status)
        {
            IProgressCallback callback = status as IProgressCallback;
            try
            {
                if (callback != null)
                {
                    callback.Begin(0, 100);
                }
                callback.Result = PlotSheets(callback);
                // A short pause after plotting, before End is called on the progress callback.
                Thread.Sleep(100);
            }
            catch (Exception err)
            {
                callback.Result = 1;
                PushbuttonPub.log.Err("MireVia.WordPlugin.DoProcessPlotSheets", null, err);
            }
            finally
            {
                if (callback != null)
                {
                    callback.End();
                }
            }
        }

        /// <summary>
        /// Chooses page names by WhatToPlot: the current page alone, every page, or the names
        /// selected by the PlotPages string. An unmatched setting, or a document that is not a
        /// WordNativeDoc, returns null.
        /// </summary>
        public override string[] GetPlotLayoutList(ANativeDoc pNativeDoc)
        {
            if (pNativeDoc is WordNativeDoc pWordDoc)
            {
                string[] aList = null;
                int nWhatToPrint = m_oGlobalConversionSettings.GetInt("WhatToPlot");
                switch (nWhatToPrint)
                {
                    case (int)PageRangeSettingType.Page:
                        // Get list of Current Sheet Names to Save
                        aList = new string[1];
                        aList[0] = pWordDoc.CurrentSheetName;
                        break;

                    case (int)PageRangeSettingType.All:
                        // Get list of All Sheets to Save
                        aList = pWordDoc.WordPageHandler.GetAllSheetNamesToPlot();
                        break;

                    case (int)PageRangeSettingType.Ranges:
                        // Get list of Selected Sheet Names
                        string sRanges = m_oGlobalConversionSettings.GetString("PlotPages");
                        bool bUsesAbsolutePages = m_oGlobalConversionSettings.GetBool("UseAbsolutePages");
                        aList = pWordDoc.WordPageHandler.GetSheetNames(sRanges, bUsesAbsolutePages);
                        break;
                }
                return aList;
            }
            return null;
            
        }

        /// <summary>
        /// Must run on the progress form's thread. It reads m_oIProgressCallback, so
        /// PlotSheets(callback) sets that field before invoking it.
        /// </summary>
        private void PlotSheets()
        {
            WordNativeDoc pWordDoc = (WordNativeDoc)GetActiveDoc();
            string[] aList = GetPlotLayoutList(pWordDoc);            
            // The result is stored rather than returned because MethodInvoker has no return value.
            // PlotSheets(callback) reads it after Invoke completes.
            int retcode = (int)pWordDoc.PlotLayoutToPubDoc(m_oPubDoc, aList, m_oJobOpts.Copy(),
                false , false, m_oXmlWriter, m_sOutputFile, m_oIProgressCallback);
            m_iRetVal = retcode;
        }

        /// <summary>
        /// The callback must be a Form, or the cast throws. Invoke runs the plot on that form's
        /// thread and waits, so m_iRetVal is final when read.
        /// </summary>
        internal int PlotSheets(IProgressCallback callback)
        {
            m_oIProgressCallback = callback;
            Form form = (Form)m_oIProgressCallback;
            MethodInvoker m = new MethodInvoker(PlotSheets);
            form.Invoke(m);
            return m_iRetVal;
        }

        /// <summary>
        /// Builds a DistilleryMS range from settings: All gives the whole document, Page gives the
        /// current page's pair, and Ranges parses the PlotPages string. UseAbsolutePages is passed
        /// along. A null document or an unknown type gives null.
        /// </summary>
        internal DistilleryMS.PageRangeSetting GetPageRanges(WordNativeDoc doc)
        {
            if (doc == null)
            {
                return null;
            }
            PageRangeSettingType rangeType = (PageRangeSettingType)m_oGlobalConversionSettings.GetInt("WhatToPlot");
            bool flag = m_oGlobalConversionSettings.GetBool("UseAbsolutePages");
            switch (rangeType)
            {
                case PageRangeSettingType.All:
                    return new DistilleryMS.PageRangeSetting();

                case PageRangeSettingType.Page:
                    var currentPage = doc.CurrentPage;
                    return new DistilleryMS.PageRangeSetting(currentPage.Item1, currentPage.Item2, flag);

                case PageRangeSettingType.Ranges:
                    return new DistilleryMS.PageRangeSetting(m_oGlobalConversionSettings.GetString("PlotPages"), flag);
            }
            return null;
        }

        /// <summary>
        /// Same logic as GetPageRanges, but builds the Distillery type used on the UseAspose path.
        /// </summary>
        internal Distillery.PageRangeSetting GetPageRanges2(WordNativeDoc doc)
        {
            if (doc == null)
            {
                return null;
            }
            PageRangeSettingType rangeType = (PageRangeSettingType)m_oGlobalConversionSettings.GetInt("WhatToPlot");
            var flag = m_oGlobalConversionSettings.GetBool("UseAbsolutePages");
            switch (rangeType)
            {
                case PageRangeSettingType.All:
                    return new Distillery.PageRangeSetting();

                case PageRangeSettingType.Page:
                    var currentPage = doc.CurrentPage;
                    return new Distillery.PageRangeSetting(currentPage.Item1, currentPage.Item2, flag);

                case PageRangeSettingType.Ranges:
                    return new Distillery.PageRangeSetting(m_oGlobalConversionSettings.GetString("PlotPages"), flag);
            }
            return null;
        }

        public DistilleryMS.ConversionSettings GetConversionSettings(JobOpts jopOpts)
        {
            bool isTransferBookmarks = m_oGlobalConversionSettings.GetBool("TransferBookmarks");
            bool transferWordBookmarks = m_oGlobalConversionSettings.GetBool("TransferWordBookmarks");
            bool transferWordHeadings = m_oGlobalConversionSettings.GetBool("TransferWordHeadings");
            bool transferHyperlinks = m_oGlobalConversionSettings.GetBool("TransferHyperlinks");
            bool transferFormFields = m_oGlobalConversionSettings.GetBool("TransferFormFields");
            bool transferFileProperties = m_oGlobalConversionSettings.GetBool("TransferFileProperties");
            // The stored heading level is raised by one before use, so a stored 0 is passed as 1.
            int bookmarksHeading = m_oGlobalConversionSettings.GetInt("BookmarksHeading") + 1;
            return new ConversionSettings(m_oGlobalConversionSettings.AppName, jopOpts, null, transferFileProperties, transferHyperlinks, transferFormFields, isTransferBookmarks, transferWordBookmarks, transferWordHeadings, false, bookmarksHeading);
        }

        /// <summary>
        /// Entry point for the second route. It adopts the caller's PubDoc and attaches the
        /// document collection matching UseAspose. It must run before AddDistilleryDoc, which
        /// writes into m_oPubDoc.
        /// </summary>
        public override void InitializeDistillery(PubDoc pubDoc, string filenamePdf, JobOpts jobOpts)
        {
            m_oPubDoc = pubDoc;

            if (UseAspose)
            {
                // On the UseAspose route the license is set before the documents collection is
                // created.
                Distillery.Util.SetLicense(PushbuttonPub.log);
                m_oPubDoc.DistilleryDocs = new Mirilix.Distillery.DistilleryDocuments(null, GetConversionSettings(jobOpts));
            }
            else
            {
                m_oPubDoc.DistilleryDocs = new DistilleryMS.DistilleryDocuments(null, GetConversionSettings(jobOpts));
            }
        }

        /// <summary>
        /// Adds one open document to m_oPubDoc. A non-empty settings string becomes a custom page
        /// setup, an empty pages string means the whole document, and null job options fall back to
        /// a copy of the global ones. Error codes throw DistilleryException.
        /// </summary>
        public override void AddDistilleryDoc(ANativeDoc doc, string pages, List<BatchStampModel> stamps, string settings, JobOpts jobOptions = null, bool isFilenameBookmarks = false)
        {
            WordPageSetup wordPageSettings = !string.IsNullOrEmpty(settings) ? new WordPageSetup(settings, pbPageSetupTypeEnu.pbApplicationCustomPageSetup) : null;
            int retCode;
            if (UseAspose)
            {
                // Passes the document's full name as bookmark text only when isFilenameBookmarks
                // is set. Otherwise it passes an empty string.
                string filenameBookmarks = isFilenameBookmarks ? doc.FullName : "";
                Distillery.PageRangeSetting pageRange = string.IsNullOrEmpty(pages) ? new Distillery.PageRangeSetting() : new Distillery.PageRangeSetting(pages, false);
                CreateWordDocOperation createWordDoc = new CreateWordDocOperation(PushbuttonPub.log, m_oPubDoc, this, jobOptions ?? m_oGlobalConversionSettings.GetJobOptsCopy(), pageRange, doc, stamps, wordPageSettings, filenameBookmarks);
                retCode = createWordDoc.Run(new WinWrapper(Hwnd), false);
            }
            else
            {
                PageRangeSetting pageRange = string.IsNullOrEmpty(pages) ? new PageRangeSetting() : new PageRangeSetting(pages, false);
                DistilleryMS.Word.CreateWordDocOperation createWordDoc = new DistilleryMS.Word.CreateWordDocOperation(PushbuttonPub.log, m_oPubDoc, this, jobOptions ?? m_oGlobalConversionSettings.GetJobOptsCopy(), pageRange, doc, stamps, wordPageSettings);
                retCode = createWordDoc.Run(new WinWrapper(Hwnd), false);
            }

            if (DistilleryException.IsError((DistilleryResult)retCode))
            {
                throw new DistilleryException((DistilleryResult)retCode);
            }
        }

        /// <summary>
        /// Same as the overload above, but takes a file name. The operation receives only the path,
        /// unless Word's active document has that name, compared without regard to case.
        /// </summary>
        public override void AddDistilleryDoc(string filenameWord, string pages, List<BatchStampModel> stamps, string settings, JobOpts jobOptions, bool isFilenameBookmarks = false)
        {
            WordNativeDoc doc = GetActiveDoc() as WordNativeDoc;
            // An active Word document of that name is passed to the overload above.
            if (doc != null && string.Equals(doc.FullName, filenameWord, StringComparison.OrdinalIgnoreCase))
            {
                AddDistilleryDoc(doc, pages, stamps, settings, jobOptions, isFilenameBookmarks);
                return;
            }
            WordPageSetup wordPageSettings = !string.IsNullOrEmpty(settings) ? new WordPageSetup(settings, pbPageSetupTypeEnu.pbApplicationCustomPageSetup) : null;
            int retCode;
            if (UseAspose)
            {
                string filenameBookmarks = isFilenameBookmarks ? filenameWord : "";
                Distillery.PageRangeSetting pageRange = string.IsNullOrEmpty(pages) ? new Distillery.PageRangeSetting() : new Distillery.PageRangeSetting(pages, false);
                CreateWordDocOperation createWordDoc = new CreateWordDocOperation(PushbuttonPub.log, m_oPubDoc, this, jobOptions ?? m_oGlobalConversionSettings.GetJobOptsCopy(), pageRange, filenameWord, stamps, wordPageSettings, filenameBookmarks);
                retCode = createWordDoc.Run(new WinWrapper(Hwnd), false);
            }
            else
            {
                PageRangeSetting pageRange = string.IsNullOrEmpty(pages) ? new PageRangeSetting() : new PageRangeSetting(pages, false);
                DistilleryMS.Word.CreateWordDocOperation createWordDoc = new DistilleryMS.Word.CreateWordDocOperation(PushbuttonPub.log, m_oPubDoc, this, jobOptions ?? m_oGlobalConversionSettings.GetJobOptsCopy(), pageRange, filenameWord, stamps, wordPageSettings);
                retCode = createWordDoc.Run(new WinWrapper(Hwnd), false);
            }

            if (DistilleryException.IsError((DistilleryResult)retCode))
            {
                throw new DistilleryException((DistilleryResult)retCode);
            }
        }

        public override void ClearPageHandler()
        {
            // With no active Word document there is nothing to reset.
            WordNativeDoc doc = (WordNativeDoc)GetActiveDoc();
            doc?.ResetPageHandler();
        }

        /// <summary>
        /// Always returns the unit set by the constructor, inches.
        /// </summary>
        public WdMeasurementUnits MeasurementUnits
        {
            get { return m_oMeasurementUnits; }
        }
        #endregion

        /// <summary>
        /// The fixed string "p1s1" is this plugin's default page value.
        /// </summary>
        public override string DefaultPage
        {
            get
            {
                return "p1s1";
            }
        }
    }
}
