/*
 * Wraps one Word document opened through COM interop so the conversion plugin can print it to
 * PostScript section by section and build the result into a PubDoc. OpenDoc or Initialize binds
 * the document. PlotLayoutToPubDoc then gets the ranges to plot from the lazily built PageHandler,
 * prints each one through PlotLayoutToPubDocWord, and afterwards transfers file properties,
 * bookmark outline entries and hyperlinks, which it reads from Word's selection and layout
 * information. Link positions go through TranslateCoordinates, which maps Word page positions onto
 * the paper size held in the page setup. Several steps change Word state for a while (screen
 * updating, revision display, printer, alerts, selection, view) and put it back in finally blocks.
 */
using System;
using Microsoft.Office.Interop.Word;
using Word = Microsoft.Office.Interop.Word;
using MsoHyperlinkType = Microsoft.Office.Core.MsoHyperlinkType;
using SelviDex;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Xml;
using System.Collections;
using System.Reflection;
using Mirilix.Plugin.Localization;
using Mirilix.MireVia;
using Mirilix.Core.SharedUtilities;
using System.Collections.Generic;
using Mirilix.Core.Brand;
using Mirilix.Core.Utilities.GUI;

namespace Mirilix.MireVia
{
    /// <summary>
    /// Summary description for WordNativeDoc.
    /// </summary>
    public class WordNativeDoc : ANativeDoc
    {
        /// <summary>
        /// Joined with a method name to label log entries, for example CLASS_NAME + "CloseDoc()".
        /// </summary>
        const String CLASS_NAME = "Mirilix.MireVia.WordNativeDoc.";
        /// <summary>
        /// Matched character for character against the Version string Word reports, so OpenDoc
        /// picks its Open call only on an exact string match such as "11.0".
        /// </summary>
        const string OFFICE2K = "9.0";
        const string OFFICEXP = "10.0";
        const string OFFICE2003 = "11.0";
        const string OFFICE2007 = "12.0";
        const string OFFICE2010 = "14.0";
        /// <summary>
        /// Global setting key; once the user ticks "do not show again" on the bookmark warning, "0"
        /// is stored under it, and any non-empty value suppresses that warning from then on.
        /// </summary>
        const string PROCESS_BOOKMARKS_WARNING = "ProcessBookmarksWarning";
        /// <summary>
        /// Values of the PrintMarkup conversion setting; PlotLayoutToPubDoc treats 0, or any value
        /// other than these two, as leaving Word's revision display unchanged.
        /// </summary>
        const int SHOW_MARKUP = 1;
        const int HIDE_MARKUP = 2;

        private Microsoft.Office.Interop.Word._Document m_oWordDoc;
        private WordPlugin m_oWordPlugin;
        private string m_sWordDocPath;
        private PageHandler m_oPageHandler;
        /// <summary>
        /// Points at this instance only while OpenDoc runs; its finally block sets it back to null
        /// whether or not the open succeeded.
        /// </summary>
        public static WordNativeDoc InternalActiveWordNativeDoc;
        /// <summary>
        /// Set after a plot when batch mode is on, so later plots of the same document skip file
        /// properties, bookmarks and hyperlinks and do not add them twice.
        /// </summary>
        private bool m_bBatchAlreadyTransferredExtras;
        private string m_sWordVersion;
        private bool m_bIsInitialized;
        /// <summary>
        /// Holds BookmarkNode entries in document order; TransferBookmarks and FindBookmark fill
        /// it, and PlotLayoutToPubDoc turns it into PubDoc bookmarks.
        /// </summary>
        private ArrayList m_oBookmarkList;
        /// <summary>
        /// Section whose page setup TranslateCoordinates uses when it gets no range; -1 means the
        /// document-level page setup. PlotLayoutToPubDoc sets it for each sheet before the add-page
        /// callback.
        /// </summary>
        private int m_iCurrentSection;
        /// <summary>
        /// Static and built on first use by DocumentFileExtension; it maps Word's SaveFormat to an
        /// extension without a leading dot for documents whose FullName has no extension.
        /// </summary>
        private static Dictionary<WdSaveFormat, String> m_dictFileFormatToExtension;
        /// <summary>
        /// Keys are stored with the BSI prefix, and values are arrays joined with BSI_SEPARATOR, or
        /// null when nothing is left to store.
        /// </summary>
        private Dictionary<string, string> m_oNativeData = new Dictionary<string, string>();
        private const string BSI = "BSI";
        private const char BSI_SEPARATOR = 'þ';
        /// <summary>
        /// One outline entry: Indent is the heading or TOC level, Page the Word page the entry
        /// points to, and Count the number of direct children, which TransferBookmarks fills in
        /// after all nodes are collected.
        /// </summary>
        class BookmarkNode
        {
            public int Indent;
            public int Count;
            public int Page;
            public string Text;
            public BookmarkNode(int pIndent, int pCount, int pPage, string pText)
            {
                Indent = pIndent;
                Count = pCount;
                Page = pPage;
                Text = pText;
            }
        }
        /// <summary>
        /// Leaves the document unbound; OpenDoc or Initialize must run before any member that reads
        /// m_oWordDoc, or those members throw on the null reference.
        /// </summary>
        public WordNativeDoc(WordPlugin pPlugin)
            : base(pPlugin)
        {
            PushbuttonPub.log.Debug(CLASS_NAME + "WordNativeDoc()", null);
            m_bIsInitialized = false;
            m_bBatchAlreadyTransferredExtras = false;
            m_oWordPlugin = pPlugin;
            m_SelectedPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
            m_oWordDoc = null;
            m_oPageHandler = null;
            m_oBookmarkList = new ArrayList();
            m_iCurrentSection = -1;
        }

        /// <summary>
        /// Casts the base plugin reference instead of reading m_oWordPlugin; both are set from the
        /// same constructor argument.
        /// </summary>
        internal WordPlugin WordPlugin { get { return (WordPlugin)m_oPlugin; } }

        /// <summary>
        /// Returns an empty string for a null document and uses Name only when FullName comes back
        /// empty.
        /// </summary>
        public static String GetTheDocName(Microsoft.Office.Interop.Word._Document pWordDoc)
        {
            String sDocName = "";
            if (pWordDoc != null)
            {
                sDocName = pWordDoc.FullName;
                if (sDocName.Length == 0)
                    sDocName = pWordDoc.Name;
            }
            return sDocName;
        }

        /// <summary>
        /// Reports true when no document is bound as well; it returns false only when Word's Close
        /// throws, and the finally block logs that result.
        /// </summary>
        public override bool CloseDoc(bool pSave)
        {
            bool bRet = true;
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "CloseDoc()");
                if (m_oWordDoc != null)
                {
                    // Only SaveChanges is given a value; the format and routing arguments are
                    // Missing, so Word uses its defaults for them.
                    Object oSaveChanges = pSave;
                    Object oOriginalFormat = System.Reflection.Missing.Value;
                    Object oRouteDocument = System.Reflection.Missing.Value;
                    m_oWordDoc.Close(ref oSaveChanges, ref oOriginalFormat, ref oRouteDocument);
                }
                return true;
            }
            catch (System.Exception exc)
            {
                PushbuttonPub.log.Err(null, null, exc);
                return (bRet = false);
            }
            finally
            {
                PushbuttonPub.log.End(bRet.ToString());
            }
        }

        public override string CurrentPageType
        {
            get { return null; }
        }

        /// <summary>
        /// Reports the page and section at the active end of the current selection, with the page
        /// as Item1 and the section as Item2.
        /// </summary>
        public System.Tuple<int, int> CurrentPage
        {
            get
            {
                // Turns screen updating off only if it was on and turns it back on afterwards, so
                // a caller that already froze the screen keeps it frozen.
                bool bScreenUpdating = m_oWordDoc.Application.ScreenUpdating;
                if (bScreenUpdating)
                    m_oWordDoc.Application.ScreenUpdating = false;

                int iSection = Convert.ToInt32(m_oWordDoc.ActiveWindow.Selection.get_Information(WdInformation.wdActiveEndSectionNumber));
                int iPage = Convert.ToInt32(m_oWordDoc.ActiveWindow.Selection.get_Information(WdInformation.wdActiveEndPageNumber));

                if (bScreenUpdating)
                    m_oWordDoc.Application.ScreenUpdating = true;

                return new Tuple<int, int>(iPage, iSection);
            }
        }

        /// <summary>
        /// Builds a label from the selection's page and section; the setter discards its value.
        /// Example: the cursor on page 3 of section 2 gives "Page 3 Sec 2".
        /// </summary>
        public override string CurrentSheetName
        {
            set { }
            get
            {
                bool bScreenUpdating = m_oWordDoc.Application.ScreenUpdating;
                if (bScreenUpdating)
                    m_oWordDoc.Application.ScreenUpdating = false;

                int iSection = Convert.ToInt32(m_oWordDoc.ActiveWindow.Selection.get_Information(WdInformation.wdActiveEndSectionNumber));
                int iPage = Convert.ToInt32(m_oWordDoc.ActiveWindow.Selection.get_Information(WdInformation.wdActiveEndPageNumber));

                if (bScreenUpdating)
                    m_oWordDoc.Application.ScreenUpdating = true;

                return "Page " + iPage + " Sec " + iSection;
            }
        }

        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        /// <summary>
        /// Always returns false; no command strings are acted on here.
        /// </summary>
        public override bool ExeCmd(string pCmd, string pArgs)
        {
            return false;
        }

        public override string FullName
        {
            get
            {
                return m_oWordDoc.FullName;
            }
        }

        public override bool GetDoc(ref object pNativeApp, ref object pDoc)
        {
            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Goes through WordPageHandler, so the first call builds the section list from the current
        /// document.
        /// </summary>
        public override string GetSheetName(int pSheetNum)
        {
            return WordPageHandler.GetSheetName(pSheetNum);
        }

        /// <summary>
        /// Can run more than once: the document reference and its path are replaced only when a
        /// different object is passed, the page setup object is created once, and its Initialize
        /// runs on every call.
        /// </summary>
        public override bool Initialize(Object pWordDoc)
        {
            Boolean bRet = true;
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "Initialize()");
                if (m_oWordDoc != pWordDoc)
                {
                    // The path recorded here is what IsExists checks and what CreateTempFile
                    // copies from, so it keeps the name the document had when it was bound.
                    m_oWordDoc = (Microsoft.Office.Interop.Word._Document)pWordDoc;
                    m_sWordDocPath = m_oWordDoc.FullName;
                }
                if (m_oPageSetup == null)
                    m_oPageSetup = new WordPageSetup(m_oWordPlugin.UseDistillery);
                // Loads the page setup from this document each time, so Refresh picks up changes
                // made in Word since the last call.
                m_oPageSetup.Initialize(this);
                m_bIsInitialized = true;
            }
            catch (System.Exception e)
            {
                PushbuttonPub.log.Err(null, null, e);
                bRet = false;
            }
            finally
            {
                PushbuttonPub.log.End(bRet.ToString());
            }
            return bRet;
        }

        public override bool IsActive
        {
            get { return false; }
        }

        public override string Name
        {
            get
            {
                return m_oWordDoc.Name;
            }
        }

        /// <summary>
        /// Opens pFileName in the given Word application and, on the first successful open, binds
        /// and registers this wrapper. It returns false when Open throws, since the catch logs the
        /// error and bSuccess stays false.
        /// </summary>
        public override bool OpenDoc(ref object pNativeApp, string pFileName)
        {
            bool bSuccess = false;
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "OpenDoc()");
                PushbuttonPub.log.Log(null, "FileName = " + pFileName);
                Microsoft.Office.Interop.Word.Application oApp = (Microsoft.Office.Interop.Word.Application)pNativeApp;

                InternalActiveWordNativeDoc = this;

                Object oMissing = System.Reflection.Missing.Value;
                // The version string is read late-bound and stored for the version choice below;
                // it must match one of the constants exactly, otherwise the current Open signature
                // is used.
                m_sWordVersion = oApp.GetType().InvokeMember("Version", BindingFlags.GetProperty, null, oApp, null).ToString();

                Microsoft.Office.Interop.Word._Document oWordDoc = null;

                object filename = pFileName;
                if (m_sWordVersion == OFFICE2K)
                {
                    // Open2000 takes twelve arguments; all but the file name are Missing.
                    oWordDoc = oApp.Documents.Open2000(ref filename, ref oMissing,
                    ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                    ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                    ref oMissing, ref oMissing);
                    }
                else if (m_sWordVersion == OFFICEXP || m_sWordVersion == OFFICE2003)
                {
                    // The file name followed by fourteen Missing values; the call is made through
                    // reflection, so it binds to whatever Open method Word's Documents object
                    // exposes at run time rather than to the typed interop signature.
                    Object[] oPara = { filename, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing };
                    Microsoft.Office.Interop.Word.Documents oTempDocs = oApp.Documents;
                    oWordDoc = (Microsoft.Office.Interop.Word._Document)oTempDocs.GetType().InvokeMember("Open", System.Reflection.BindingFlags.InvokeMethod, null, oTempDocs, oPara);

                }
                else
                {
                    // Typed Open with the file name and fifteen Missing arguments, used for any
                    // version string not matched above.
                    oWordDoc = oApp.Documents.Open(ref filename, ref oMissing, ref oMissing,
                        ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                        ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                        ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                        ref oMissing);
                }
                // Only the first successful open of this wrapper initializes it, puts it at the
                // front of the plugin's document list and fires the open and activate
                // notifications; a later call that opens a document again returns true without
                // registering it a second time.
                if (m_bIsInitialized == false && oWordDoc != null)
                {
                    bSuccess = Initialize(oWordDoc);
                    ((List<ANativeDoc>)m_oPlugin.NativeDocList).Insert(0, this);
                    m_oWordPlugin.OnDocOpenStub(pFileName);
                    m_oWordPlugin.OnDocActivateStub(pFileName);
                }
                else
                {
                    // Success is reported when the document was already initialized and Open
                    // returned a document.
                    bSuccess = oWordDoc != null;
                }
            }
            catch (System.Exception e)
            {
                PushbuttonPub.log.Err(null, "Error Opening Document", e);
            }
            finally
            {
                // Cleared on every exit path, so the static reference is only set while Open and
                // the notifications run.
                InternalActiveWordNativeDoc = null;
                PushbuttonPub.log.End(bSuccess.ToString());
            }
            return bSuccess;
        }

        /// <summary>
        /// Calls the full overload with no progress callback, so that run cannot be cancelled from
        /// a progress dialog.
        /// </summary>
        public override AddToPubDocResultEnu PlotLayoutToPubDoc(PubDoc pubDoc, string[] pSheetNames, JobOpts pJobOptions, bool pSilent, bool pPlotByView, XmlTextWriter pXw, string pOutFile)
        {
            return PlotLayoutToPubDoc(pubDoc, pSheetNames, pJobOptions, pSilent, pPlotByView, pXw, pOutFile, null);
        }

        /// <summary>
        /// Prints each requested sheet range to PostScript and adds it to pubDoc. Then, unless
        /// batch mode already did so, it adds file properties, bookmarks and hyperlinks, and last
        /// it fires the add-page callback for every sheet name. It returns the first non-success
        /// result from a section, pbUserCancelled on abort, or pbAddPstoPubDocFailed when any
        /// exception is caught.
        /// </summary>
        internal AddToPubDocResultEnu PlotLayoutToPubDoc(PubDoc pubDoc, string[] pSheetNames, JobOpts pJobOptions, bool pSilent, bool pPlotByView, XmlTextWriter pXw, string pOutFile, IProgressCallback pProgressCallback)
        {
            bool bScreenUpdating = false;
            bool markupPlotted = false;
            try
            {
                if (m_bBatchAlreadyTransferredExtras == false)
                    TransferFileProperties(pubDoc);

                PushbuttonPub.ResetPrinterPageSize();

                // The hashtable maps a section number to its Range; the keys are sorted so
                // sections are plotted in ascending order unless they are reversed below.
                Hashtable oSheets = WordPageHandler.SetPagesToPlot(pSheetNames);
                ArrayList numList = new ArrayList(oSheets.Keys);
                numList.Sort();

                // Progress is spread over 80 units with one share held back; for 3 sections the
                // step is 80 / 4 = 20. Integer division gives a step of 0 once there are more than
                // 79 sections.
                int progressIncrement = 80 / (numList.Count + 1);

                // markupPlotted records whether the revision display was flipped, so the finally
                // block flips it back. Example: PrintMarkup 1 with revisions hidden shows them now
                // and hides them again afterwards.
                int printMarkup = Plugin.GlobalConversionSettings.GetInt("PrintMarkup");
                if (printMarkup != 0)
                {
                    if (printMarkup == SHOW_MARKUP && !m_oWordDoc.ShowRevisions)
                        {
                        m_oWordDoc.ShowRevisions = true;
                        markupPlotted = true;
                    }
                    else if (printMarkup == HIDE_MARKUP && m_oWordDoc.ShowRevisions)
                        {
                        m_oWordDoc.ShowRevisions = false;
                        markupPlotted = true;
                    }
                    // else don't do anything
                }

                // With more than one section and at least one table of contents, sections are
                // plotted last to first, and the PubDoc's page count from before plotting is kept
                // so ReverseInputFiles can be given it once all sections are added.
                int origDocCount = -1;
                if (numList.Count > 1 && m_oWordDoc.TablesOfContents.Count > 0)
                {
                    origDocCount = pubDoc.GetPageCount();
                    numList.Reverse();
                }

                foreach (int pSec in numList)
                {
                    Range oRange = (Range)oSheets[pSec];
                    if (pProgressCallback != null)
                    {
                        pProgressCallback.SetText(CoreLoc.Translated.MsgProgressPlottingRange + oRange.ToString());
                        pProgressCallback.Increment(progressIncrement);
                        // The abort check runs after each progress step; returning here still runs
                        // the finally block, so Word's state is restored and the page handler is
                        // reset.
                        if (pProgressCallback.IsAborting)
                            return AddToPubDocResultEnu.pbUserCancelled;
                    }
                    // Each section gets its own copy of the job options, because
                    // PlotLayoutToPubDocWord changes and saves the options it is given.
                    AddToPubDocResultEnu secResult = PlotLayoutToPubDocWord(pubDoc, pSec, oRange, pJobOptions.Copy(), pSilent, pPlotByView, pXw);
                    if (secResult != AddToPubDocResultEnu.pbAddToPubDocSuccessful)
                        return secResult;
                    // Writes one DrawingInfo element for each page name in the range, with
                    // URL-encoded file and sheet names, an empty view, and the size in inches.
                    if (pXw != null)
                    {
                        foreach (string s in oRange.PageNames)
                        {
                            pXw.WriteStartElement("DrawingInfo");
                            pXw.WriteStartElement("FileName");
                            pXw.WriteString(Mirilix.Core.Utilities.WebUtil.BBUrlEncode(Path.GetFileName(pOutFile)));
                            pXw.WriteEndElement();
                            pXw.WriteStartElement("SheetName");
                            pXw.WriteString(Mirilix.Core.Utilities.WebUtil.BBUrlEncode(s));
                            pXw.WriteEndElement();
                            pXw.WriteStartElement("SheetView");
                            pXw.WriteString(Mirilix.Core.Utilities.WebUtil.BBUrlEncode(""));
                            pXw.WriteEndElement();
                            pXw.WriteStartElement("Width");
                            // Width and height are the page size in points that
                            // PlotLayoutToPubDocWord stored on the range; dividing by 72 gives
                            // inches, so 612 × 792 becomes "8.5" and "11.0".
                            Double Width = (oRange.Width / 72);
                            pXw.WriteString(Width.ToString("0.0", PushbuttonPub.NFI));
                            pXw.WriteEndElement();
                            pXw.WriteStartElement("Height");
                            Double Height = (oRange.Height / 72);
                            pXw.WriteString(Height.ToString("0.0", PushbuttonPub.NFI));
                            pXw.WriteEndElement();
                            pXw.WriteEndElement();
                        }
                    }
                }

                if (numList.Count > 1 && m_oWordDoc.TablesOfContents.Count > 0)
                {
                    pubDoc.ReverseInputFiles(origDocCount);
                }

                // Screen updating is turned off for the bookmark and hyperlink steps, which select
                // many ranges; bScreenUpdating stays true only when it was on before, so the
                // finally block turns it back on only in that case.
                bScreenUpdating = m_oWordDoc.Application.ScreenUpdating;
                if (bScreenUpdating)
                    m_oWordDoc.Application.ScreenUpdating = false;

                // The list is cleared before each transfer so bookmarks from an earlier plot are
                // not added again.
                if (m_bBatchAlreadyTransferredExtras == false)
                {
                    m_oBookmarkList.Clear();
                    if (Plugin.GlobalConversionSettings.GetBool("TransferBookmarks") == true)
                    {
                        // Bookmarks are transferred only when the whole document is plotted,
                        // because the nodes carry Word page numbers that map onto PubDoc pages
                        // only in that case.
                        if (Plugin.GlobalConversionSettings.GetInt("WhatToPlot") == (int)Mirilix.DistilleryMS.PageRangeSettingType.All)
                        {
                            TransferBookmarks(pubDoc);
                            for (int i = 0; i < m_oBookmarkList.Count; i++)
                            {
                                BookmarkNode bookmark = (BookmarkNode)m_oBookmarkList[i];
                                // The page offset shifts each Word page number by the number of
                                // sheets plotted in this call. Example: 3 sheets and a bookmark on
                                // page 5 give an offset of 2.
                                pubDoc.PageOffset = -pSheetNames.Length + bookmark.Page;
                                pubDoc.AddJumpToPageBookmark(bookmark.Text, bookmark.Count, 0, 0, 0);
                            }
                        }
                        else if (WordConversionSettings.GetGlobalSetting(PROCESS_BOOKMARKS_WARNING, "") == "" && pSilent == false)
                        {
                            if (DialogResult.OK == PushbuttonPub.MsgBox(m_oPlugin.Hwnd, CoreLoc.Translated.MSG_WARN_NOT_PROCESS_BOOKMARKS))
                            {
                                // Reads the do-not-show-again state from the plugin's message box
                                // and, if it is ticked, saves the setting that stops the warning.
                                if (WordPlugin.bbMsgBoxShowAgain.DoNotShowAgain == true)
                                    WordConversionSettings.SetGlobalSetting(PROCESS_BOOKMARKS_WARNING, "0");
                            }
                        }
                    }
                }
                // Resets the offset left over from the bookmark loop before hyperlinks are added.
                pubDoc.PageOffset = 0;

                if (m_bBatchAlreadyTransferredExtras == false)
                {
                    if (m_oPlugin.GlobalConversionSettings.GetBool("TransferHyperlinks") == true)
                    {
                        TransferHyperlinks(pubDoc);
                    }
                }

                // This adds the plotted words to the new PDF doc.
                int offsetPage = -pSheetNames.Length + 1; // Offset For reverseing insert orders
                // The offset starts at 1 - N and goes up by one for each sheet; for 3 sheets the
                // callbacks see -2, -1 and 0.
                pubDoc.PageOffset = offsetPage;
                foreach (string pSheetName in pSheetNames)
                {
                    // Sets the section that TranslateCoordinates uses while the add-page callback
                    // for this sheet runs.
                    m_iCurrentSection = WordPageHandler.GetSheetSection(pSheetName);
                    m_oPlugin.OnAddPageStub(pubDoc, pSheetName, pSilent, null);
                    pubDoc.PageOffset++;
                }
                pubDoc.PageOffset = 0;
            }
            catch (System.Exception exc)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "PlotLayoutToPubDoc()", null, exc);
                return AddToPubDocResultEnu.pbAddPstoPubDocFailed;
            }
            finally
            {
                // These restores run on success, cancel and failure alike, so Word is never left
                // with screen updating off or with a changed revision display.
                if (bScreenUpdating) //if bScreenUpdating = true then reset it
                    m_oWordDoc.Application.ScreenUpdating = true;
                if (markupPlotted)
                    m_oWordDoc.ShowRevisions = !m_oWordDoc.ShowRevisions;

                // Set in the finally block, so in batch mode the extras are marked as transferred
                // even when this run failed or was cancelled.
                if (Plugin.IsBatchEnabled == true)
                    m_bBatchAlreadyTransferredExtras = true;

                // Drops the page handler so the next plot builds its section list again from the
                // document as it is then.
                ResetPageHandler();
            }

            return AddToPubDocResultEnu.pbAddToPubDocSuccessful;
        }

        /// <summary>
        /// Gives the extension used for the temporary copy, or an empty string if it can't be
        /// found. A FullName with an extension gives a value with a leading dot, such as ".docx",
        /// while the SaveFormat table gives "docx"; Path.ChangeExtension in CreateTempFile accepts
        /// both forms.
        /// </summary>
        internal String DocumentFileExtension
        {
            get
            {
                var path = Path.GetExtension(m_oWordDoc.FullName);
                if (!String.IsNullOrEmpty(path))
                {
                    return path;
                }

                // Built once and shared by all instances; several save formats map to the same
                // extension, such as the text formats to "txt".
                if(m_dictFileFormatToExtension == null)
                {
                    m_dictFileFormatToExtension = new Dictionary<WdSaveFormat, string>()
                    {
                        {WdSaveFormat.wdFormatDocument,"doc"}, //Word 97 - 2003
                        {WdSaveFormat.wdFormatTemplate,"dot"}, //Word 97 - 2003 Template
                        {WdSaveFormat.wdFormatText,"txt"},
                        {WdSaveFormat.wdFormatTextLineBreaks,"txt"},
                        {WdSaveFormat.wdFormatDOSText,"txt"}, //DOS Text
                        {WdSaveFormat.wdFormatDOSTextLineBreaks,"txt"}, //DOS Text with Line Breaks
                        {WdSaveFormat.wdFormatOpenDocumentText,"odt"},
                        {WdSaveFormat.wdFormatRTF,"rtf"}, //Rich Text Format
                        {WdSaveFormat.wdFormatUnicodeText,"txt"}, //Unicode Text
                        {WdSaveFormat.wdFormatHTML,"htm"},
                        {WdSaveFormat.wdFormatWebArchive,"mht"}, //Single File Web Page
                        {WdSaveFormat.wdFormatFilteredHTML,"htm"},
                        {WdSaveFormat.wdFormatXML,"xml"}, //Word 2003 XML Document
                        {WdSaveFormat.wdFormatXMLDocument,"docx"},
                        {WdSaveFormat.wdFormatXMLDocumentMacroEnabled,"docm"},
                        {WdSaveFormat.wdFormatXMLTemplate,"dotx"},
                        {WdSaveFormat.wdFormatXMLTemplateMacroEnabled,"dotm"},
                        {WdSaveFormat.wdFormatDocumentDefault,"doc"},
                        {WdSaveFormat.wdFormatPDF,"pdf"}, //PDF
                        {WdSaveFormat.wdFormatXPS,"xps"}, //XPS
                        {WdSaveFormat.wdFormatFlatXML,"docx"},
                        {WdSaveFormat.wdFormatFlatXMLMacroEnabled,"docm"},
                        {WdSaveFormat.wdFormatFlatXMLTemplate,"dotx"},
                        {WdSaveFormat.wdFormatFlatXMLTemplateMacroEnabled,"dotm"}
                    };
                }
                // Only used when the path has no extension; a SaveFormat missing from the table
                // gives an empty string, which CreateTempFile turns into an exception.
                var saveType = (WdSaveFormat)m_oWordDoc.SaveFormat;

                if(!m_dictFileFormatToExtension.ContainsKey(saveType))
                {
                    return "";
                }
                return m_dictFileFormatToExtension[saveType];
            }
        }

        /// <summary>
        /// True when Word reports unsaved changes; CreateTempFileOnWord2007 then builds a new
        /// document instead of copying the file on disk.
        /// </summary>
        public bool IsDirty
        {
            get { return m_oWordDoc.Saved == false; }
        }

        /// <summary>
        /// Checks the path recorded at Initialize, not the document's current FullName.
        /// </summary>
        public bool IsExists
        {
            get { return File.Exists(m_sWordDocPath); }
        }

        /// <summary>
        /// Makes a temporary copy of the document next to the PubDoc's temporary PostScript name,
        /// with the document's extension, and lets the page setup mark its automatic page breaks.
        /// It throws when no extension can be found.
        /// </summary>
        public override string CreateTempFile(PubDoc pubDoc)
        {
            var application = (Word.Application)m_oWordPlugin.NativeApp;
            // A version string that can't be parsed becomes float.MaxValue, so it takes the
            // newer-version branch. Example: "14.0" parses to 14 and, if the file exists, the file
            // is copied directly.
            var version = GetVersion(application);

            string extension = DocumentFileExtension;
            if (string.IsNullOrEmpty(extension))
                throw new Exception("Unknown WordNativeDoc format");

            string result = Path.ChangeExtension(pubDoc.GetTempPsFileName(), extension);

            // Read-only recommendation is turned off while the copy is made; the finally block
            // turns it back on and restores the Saved flag, because setting the property marks the
            // document as changed.
            bool originalReadOnlyRecommended = m_oWordDoc.ReadOnlyRecommended;
            bool originalSaved = m_oWordDoc.Saved;
            try
            {
                if (originalReadOnlyRecommended)
                    m_oWordDoc.ReadOnlyRecommended = false;

                // Version 12 or older, or a document with no file on disk, goes through Word
                // itself; newer versions copy the saved file and overwrite any earlier temporary
                // copy. On that path unsaved edits are not in the copy.
                if (version <= 12f ||
                    !IsExists)
                {
                    result = CreateTempFileOnWord2007(result);
                }
                else
                {
                    File.Copy(m_sWordDocPath, result, true);
                }
            }
            finally
            {
                if (originalReadOnlyRecommended)
                {
                    m_oWordDoc.ReadOnlyRecommended = true;
                    m_oWordDoc.Saved = originalSaved; //Prevent save dialog
                }
            }

            // Runs on the temporary file after the read-only flag has been restored; its failures
            // are logged there and not passed back to the caller.
            PrepareTempWordFileForDistilleryConversion(result);

            return result;
        }

        /// <summary>
        /// Returns path after writing the document there. A dirty or never-saved document is
        /// rebuilt through a new Word document; otherwise the file is copied with File.Copy, which
        /// throws if path already exists.
        /// </summary>
        private string CreateTempFileOnWord2007(string path)
        {
            if (IsDirty || !IsExists) // we have to create a temporary copy
            {
                // Only the main text story goes through the clipboard into the new document, so
                // the system clipboard content is replaced as a side effect.
                var document = CopyToNewDocument((Document)m_oWordDoc);

                // Clone returns the same string typed as object, as SaveAs needs a ref object
                // argument.
                object filename = path.Clone();

                Object nullobj = System.Reflection.Missing.Value;
                document.SaveAs(ref filename, ref nullobj, ref nullobj, ref nullobj,
                ref nullobj, ref nullobj, ref nullobj, ref nullobj,
                ref nullobj, ref nullobj, ref nullobj, ref nullobj,
                ref nullobj, ref nullobj, ref nullobj, ref nullobj);

                // The new document is closed with Missing arguments, so Word's default save
                // handling applies; it has just been saved under path.
                document.Close(ref nullobj, ref nullobj, ref nullobj);
            }
            else
            {
                File.Copy(FullName, path);
            }

            return path;
        }

        /// <summary>
        /// Parses Word's Version string with the program's number format and returns float.MaxValue
        /// when it can't be parsed.
        /// </summary>
        private static float GetVersion(Microsoft.Office.Interop.Word.Application app)
        {
            float version;
            if (!float.TryParse(app.Version, System.Globalization.NumberStyles.Float, PushbuttonPub.NFI, out version))
                version = float.MaxValue;
            return version;
        }

        /// <summary>
        /// Adds a new document to the same Word instance and pastes the source's main story into
        /// it; the caller owns the returned document and must close it.
        /// </summary>
        private static Document CopyToNewDocument(Document document)
        {
            document.StoryRanges[WdStoryType.wdMainTextStory].Copy();

            var result = document.Application.Documents.Add();
            result.StoryRanges[WdStoryType.wdMainTextStory].Paste();

            return result;
        }

        /// <summary>
        /// Does nothing unless the page setup is a WordPageSetup. Otherwise it opens the file at
        /// path in Word, lets the page setup add bookmarks at automatic page breaks, and saves and
        /// closes it; errors are logged and not thrown.
        /// </summary>
        private void PrepareTempWordFileForDistilleryConversion(string path)
        {
            if (m_oPageSetup is WordPageSetup)
            {
                Object objNull = System.Reflection.Missing.Value;
                Document document = null;

                try
                {
                    // we must do the page break search and modifications on a copy. Otherwise it is possible that the changes are seen by end word user
                    Object missing = System.Reflection.Missing.Value;
                    Object filename = path;
                    // Despite its name this holds false; passed as the third and twelfth Open
                    // arguments, it opens the copy writable and not visible.
                    Object fTrue = false;
                    document = WordDoc.Application.Documents.Open(ref filename, ref missing, ref fTrue,
                                                           ref missing, ref missing, ref missing, ref missing,
                                                           ref missing, ref missing, ref missing, ref missing,
                                                           ref fTrue, ref missing, ref missing, ref missing, ref missing);
                    ((WordPageSetup)m_oPageSetup).AddBookmarksToAutomaticPageBreaks(document);
                }
                catch (System.Exception exc)
                {
                    PushbuttonPub.log.Err(null, null, exc);
                }
                finally
                {
                    if (document != null)
                    {
                        // The copy is closed with its changes saved whenever it was opened, even
                        // if adding the bookmarks threw halfway.
                        Object saveChanges = WdSaveOptions.wdSaveChanges;
                        document.Close(ref saveChanges, ref objNull, ref objNull);
                    }
                }
            }
        }
        /// <summary>
        /// Prints pages pRange of section pSection to a temporary PostScript file and adds it to
        /// pubDoc. It returns pbAcadSetMediaFailed when the native page setup can't be loaded,
        /// pbNativeAppActiveXFailure when AddPage fails, pbAddPstoPubDocFailed on exceptions, and
        /// success otherwise. As side effects it stores the page size on pRange and saves
        /// pJobOptions.
        /// </summary>
        internal AddToPubDocResultEnu PlotLayoutToPubDocWord(PubDoc pubDoc, int pSection, Range pRange, JobOpts pJobOptions, bool Silent, bool PlotByView, XmlTextWriter pXw)
        {
            AddToPubDocResultEnu result = AddToPubDocResultEnu.pbAddToPubDocSuccessful;
            try //RES
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "PlotLayoutToPubDocWord()");
                PushbuttonPub.log.Log(null, "Section: " + pSection);
                PushbuttonPub.log.Log(null, "Range: " + pRange);

                // Alerts are suppressed for the whole print and restored in the inner finally
                // block, so Word's prompts don't block the automated print.
                WdAlertLevel alertLevel = m_oWordDoc.Application.DisplayAlerts;
                m_oWordDoc.Application.DisplayAlerts = WdAlertLevel.wdAlertsNone;

                // The version is looked up once per plugin; if the lookup fails it stays null,
                // TryParse fails, and the branch below treats it as an old version.
                if (m_oWordPlugin.WordVersion == null)
                {
                    try
                    {
                        m_oWordPlugin.WordVersion = m_oWordDoc.Application.GetType().InvokeMember("Version", BindingFlags.GetProperty, null, m_oWordDoc.Application, null).ToString();
                    }
                    catch
                    {
                        //We tried...
                    }
                }
                double dWordVersion;
                // Background printing is turned off when the version is below 11.5 or can't be
                // parsed; for newer versions the option is left unchanged.
                if (double.TryParse(m_oWordPlugin.WordVersion, System.Globalization.NumberStyles.Float, PushbuttonPub.NFI, out dWordVersion))
                {
                    if (dWordVersion < 11.5)
                    {
                        m_oWordDoc.Application.Options.PrintBackground = false;
                    }
                }
                else
                {
                    m_oWordDoc.Application.Options.PrintBackground = false;
                }

                // Try and put the document into page layout prior to plotting
                try
                {
                    // Setting the view can fail for some windows or documents; the error is
                    // ignored and printing goes on in the current view.
                    if (m_oWordDoc.ActiveWindow.View.Type != WdViewType.wdPageView)
                        m_oWordDoc.ActiveWindow.View.Type = WdViewType.wdPageView;
                }
                catch { }//: ignore if an error

                // Two page setups are used: the native one is loaded from the section and is used
                // later to restore the document, while the selected one holds the user's chosen
                // settings unless the code below falls back to the native one.
                WordPageSetup oSelectedPageSetup = (WordPageSetup)m_oPageSetup;
                WordPageSetup oNativePageSetup = new WordPageSetup(m_oWordPlugin.UseDistillery);

                oSelectedPageSetup.Section = pSection;
                oNativePageSetup.Section = pSection;
                string strOldPrinter = null;

                try
                {
                    // A failed load still lets plotting go on when the setup reports itself as
                    // initialized; only a setup that is not initialized stops the section.
                    if (!oNativePageSetup.Initialize(this, pbPageSetupTypeEnu.pbNativePageSetup))
                    {
                        if (!Silent)
                            PushbuttonPub.MsgBox(m_oWordPlugin.Hwnd, CoreLoc.Translated.StrErrModelPageSetup);

                        if (!oNativePageSetup.IsInitiallized)
                            return result = AddToPubDocResultEnu.pbAcadSetMediaFailed;
                    }

                    PushbuttonPub.log.Log(null, "PageSetupType: " + oSelectedPageSetup.PageSetupType);

                    // Without a usable selected page setup, or with UsePageSetup off, the section
                    // is printed with its own native settings.
                    if (!oSelectedPageSetup.IsInitiallized || oSelectedPageSetup.GetBool("UsePageSetup") == false)
                        oSelectedPageSetup = oNativePageSetup;

                    //changes the default printer
					strOldPrinter = m_oWordDoc.Application.ActivePrinter;
					// The old printer was saved just above; it is restored right after printing
					// and, if needed, again in the finally block.
					SetWordPrinter(PushbuttonPub.GetPrinterName());

                    PushbuttonPub.log.Log(null, "Printer: " + PushbuttonPub.GetPrinterName());
                    // Applies the chosen page setup to the section before printing; the job
                    // options are saved afterwards so they reflect what was applied.
                    oSelectedPageSetup.SaveNativePageSetup(this, pSection, Silent, 0, pJobOptions);

                    pJobOptions.Save();

                    double dPS_Width = 0, dPS_Height = 0;
                    // The size stored on pRange is what PlotLayoutToPubDoc later writes as
                    // DrawingInfo width and height.
                    oSelectedPageSetup.GetPageSize(this, pSection, out dPS_Width, out dPS_Height);
                    pRange.Width = dPS_Width;
                    pRange.Height = dPS_Height;
                    PushbuttonPub.log.Debug(null, "Page Width: " + dPS_Width);
                    PushbuttonPub.log.Debug(null, "Page Height: " + dPS_Height);

                    // Appends ".ps" to the PubDoc's temporary name; the same path is handed to
                    // AddPage after printing.
                    String tempPsFileName = pubDoc.GetTempPsFileName() + ".ps";
                    PushbuttonPub.log.Log(null, "Temp File Name: " + Path.GetFileName(tempPsFileName));

                    try //RES
                    {
                        Object fCollate = false, missing = Type.Missing, psFileName = tempPsFileName;
                        Object pageType = Microsoft.Office.Interop.Word.WdPrintOutPages.wdPrintAllPages, oTrue = true;
                        Object fileName = psFileName;
                        Object psWidth = missing, psHeight = missing;

                        //If the user has specified to zoom pages to paper
                        //then we will resize the word doc to fit that paper
                        if (oSelectedPageSetup.ZoomPaper(this, pSection) && !oSelectedPageSetup.UseNativePageSize())
                        {
                            PushbuttonPub.log.Log(null, "PAPER ZOOM: True");
                            double psWidthIn = 612, psHeightIn = 792;
                            //The PageSize is in PixiPoints instead of Inches.
                            oSelectedPageSetup.GetPageSize(this, pSection, out psWidthIn, out psHeightIn);
                            // The zoom paper arguments are in twips, 20 per point, so a 612 × 792
                            // point page is passed as 12240 × 15840.
                            psWidth = (psWidthIn * 20);
                            psHeight = (psHeightIn * 20);
                        }
                        else
                        {
                            PushbuttonPub.log.Log(null, "PAPER ZOOM: False");
                            psWidth = missing;
                            //we have to set both ps dims else word will assume one is correct
                            psHeight = missing;
                        }
                        object objPrintOutRange;
                        object objPageRange;
                        objPrintOutRange = Microsoft.Office.Interop.Word.WdPrintOutRange.wdPrintRangeOfPages;
                        // The page string comes from the range's own formatting and is passed as
                        // the Pages argument with the page-range print mode.
                        objPageRange = pRange.ToString();
                        PushbuttonPub.log.Debug(null, "Printing...");
                        PushbuttonPub.log.Debug(null, "Pages: " + objPageRange);

                        // Pumping messages before and after each PrintOut lets Word and the form
                        // process pending events while printing.
                        System.Windows.Forms.Application.DoEvents();
                        // Versions 10 and up use the current PrintOut and older ones PrintOut2000,
                        // with the same arguments. A version string that can't be parsed throws
                        // here and the section fails.
                        if (Double.Parse(m_oWordDoc.Application.Version, PushbuttonPub.NFI) >= 10)
                        {
                            m_oWordDoc.PrintOut(ref fCollate, ref missing, ref objPrintOutRange, ref fileName,
                                ref missing, ref missing, ref missing, ref missing,
                                ref objPageRange, ref pageType, ref oTrue, ref missing,
                                ref missing, ref missing, ref missing, ref missing,
                                ref psWidth, ref psHeight
                                );
                        }
                        else
                        {
                            m_oWordDoc.PrintOut2000(ref fCollate, ref missing, ref objPrintOutRange, ref fileName,
                                ref missing, ref missing, ref missing, ref missing,
                                ref objPageRange, ref pageType, ref oTrue, ref missing,
                                ref missing, ref missing, ref missing, ref missing,
                                ref psWidth, ref psHeight
                                );
                        }
                        System.Windows.Forms.Application.DoEvents();

                        // A second PrintOut with PrintToFile false, no output file, page "0" and
                        // even pages only is sent to reset Word's print-to-file state, as the log
                        // message says.
                        objPageRange = "0";
                        oTrue = false;
                        fileName = missing;
                        pageType = Microsoft.Office.Interop.Word.WdPrintOutPages.wdPrintEvenPagesOnly;
                        PushbuttonPub.log.Debug(null, "Resetting PrintToFile...");
                        if (Double.Parse(m_oWordDoc.Application.Version, PushbuttonPub.NFI) >= 10)
                        {
                            m_oWordDoc.PrintOut(ref fCollate, ref missing, ref objPrintOutRange, ref fileName,
                                ref missing, ref missing, ref missing, ref missing,
                                ref objPageRange, ref pageType, ref oTrue, ref missing,
                                ref missing, ref missing, ref missing, ref missing,
                                ref psWidth, ref psHeight
                                );
                        }
                        else
                        {
                            m_oWordDoc.PrintOut2000(ref fCollate, ref missing, ref objPrintOutRange, ref fileName,
                                ref missing, ref missing, ref missing, ref missing,
                                ref objPageRange, ref pageType, ref oTrue, ref missing,
                                ref missing, ref missing, ref missing, ref missing,
                                ref psWidth, ref psHeight
                                );
                        }
                        System.Windows.Forms.Application.DoEvents();
                        // Set default printer back
                        object IDlg = m_oWordDoc.Application.Dialogs.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, m_oWordDoc.Application.Dialogs, new object[] { WdWordDialog.wdDialogFilePrintSetup });
                        IDlg.GetType().InvokeMember("Printer", BindingFlags.SetProperty, null, IDlg, new object[] { strOldPrinter });
                        IDlg.GetType().InvokeMember("DoNotSetAsSysDefault", BindingFlags.SetProperty, null, IDlg, new object[] { true });
                        try
                        {
                            IDlg.GetType().InvokeMember("Execute", BindingFlags.InvokeMethod, null, IDlg, null);
                        }
                        catch (Exception exc)
                        {
                            PushbuttonPub.log.Err(null, exc.Message, null);
                        }

                        int iRetVal = 0;

                        PushbuttonPub.log.Debug(null, "Adding Page...");

                        // Adds the PostScript file with the range's page count; any non-zero
                        // return counts as failure.
                        iRetVal = pubDoc.AddPage(tempPsFileName, pRange.PageCount, pJobOptions, 0);

                        if (iRetVal != 0)
                        {
                            PushbuttonPub.log.Err(null, "FAILED TO ADD PS TO PUB DOC = " + iRetVal, null);
                            return result = AddToPubDocResultEnu.pbNativeAppActiveXFailure;
                        }
                    }
                    catch (System.Exception e) //RTE
                    {
                        PushbuttonPub.log.Err(null, null, e);
                        return result = AddToPubDocResultEnu.pbAddPstoPubDocFailed;
                    }
                }
                catch (System.Exception e)//CATCH and FINALLY for RES
                {
                    PushbuttonPub.log.Err(null, null, e);
                    return result = AddToPubDocResultEnu.pbAddPstoPubDocFailed;
                }
                finally
                {
                    // Runs on every exit path, including the early returns, so Word's printer is
                    // put back unless it already matches.
                    if (strOldPrinter != null && m_oWordDoc.Application.ActivePrinter != strOldPrinter)
                    {
                        try
                        {
                            SetWordPrinter(strOldPrinter);
                        }
                        catch (Exception exc)
                        {
                            PushbuttonPub.log.Err(null, exc.Message, null);
                        }
                    }
                    int err = 0;
                    // Returns the section to its native settings after printing by restoring the
                    // stored values and applying them again with a fresh copy of the job options.
                    if (oNativePageSetup.IsInitiallized)
                    {
                        // Begin Reset Settings
                        oNativePageSetup.Restore();
                        err = oNativePageSetup.SaveNativePageSetup(this, pSection, Silent, 0, pJobOptions.Copy());
                        oNativePageSetup.ResetSettings(this, pSection);
                    }

                    // End Reset Settings
                    m_oWordDoc.Application.DisplayAlerts = alertLevel;
                }
            }
            finally
            {
                // Logs the value last put in result, so an early return shows its failure code
                // here, while a normal finish shows success.
                PushbuttonPub.log.End(((int)result) + " : " + result);
                PushbuttonPub.log.Log("","");
            }
            return AddToPubDocResultEnu.pbAddToPubDocSuccessful;
        }

        /// <summary>
        /// Sets Word's printer through the print setup dialog with DoNotSetAsSysDefault, so the
        /// printer changes only for Word, not for the whole system.
        /// </summary>
        private void SetWordPrinter(string pPrinter)
        {
            // Unlike the restore in PlotLayoutToPubDocWord, an exception from Execute is not
            // caught here and goes to the caller.
            object IDlg = m_oWordDoc.Application.Dialogs.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, m_oWordDoc.Application.Dialogs, new object[] { WdWordDialog.wdDialogFilePrintSetup });
            IDlg.GetType().InvokeMember("Printer", BindingFlags.SetProperty, null, IDlg, new object[] { pPrinter });
            IDlg.GetType().InvokeMember("DoNotSetAsSysDefault", BindingFlags.SetProperty, null, IDlg, new object[] { true });
            IDlg.GetType().InvokeMember("Execute", BindingFlags.InvokeMethod, null, IDlg, null);
        }

        /// <summary>
        /// Fills m_oBookmarkList either from heading styles or from table-of-contents entries,
        /// depending on the TransferWordHeadings setting, and then works out how many direct
        /// children each node has. Errors on single paragraphs are logged and that paragraph is
        /// skipped; any other error ends the transfer and is logged.
        /// </summary>
        private void TransferBookmarks(PubDoc pPubDoc)
        {
            try
            {
                m_oBookmarkList = new ArrayList();
                // Hidden bookmarks, which TOC entries point to, are made visible while searching;
                // the earlier state is restored once collecting ends.
                bool bHiddenBookmarksVisible = m_oWordDoc.Bookmarks.ShowHidden;
                m_oWordDoc.Bookmarks.ShowHidden = true;
                if (m_oPlugin.GlobalConversionSettings.GetString("TransferWordHeadings") == "1")
                {
                    // Example: a BookmarksHeading setting of 1 keeps heading levels 1 and 2.
                    int iHeadingLevel = m_oPlugin.GlobalConversionSettings.GetInt("BookmarksHeading") + 1;//Right now it is 0 indexed but we want 1 indexed
                    foreach (Paragraph oPara in m_oWordDoc.Paragraphs)
                    {
                        try
                        {
                            Style oStyle = (Style)oPara.Style;
                            string strName = oStyle.NameLocal;
                            if (strName != null && strName.Length > 6)
                            {
                                int iLevel = 0;
                                // The level is the single digit after the style prefix and its
                                // space, such as "Heading 2" giving 2 from index 8; names for the
                                // other two languages are read the same way at their own offsets.
                                // A name too short for its offset throws and is caught per
                                // paragraph.
                                if (strName.Length > 8 && strName.Substring(0, 7) == "Heading")
                                    iLevel = int.Parse(strName.Substring(8, 1));
                                else if (strName.Length > 12 && strName.Substring(0, 11) == "Überschrift")
                                    iLevel = int.Parse(strName.Substring(12, 1));
                                else if (strName.Substring(0, 6) == "Rubrik")
                                    iLevel = int.Parse(strName.Substring(7, 1));

                                if (iLevel != 0 && iLevel <= iHeadingLevel)
                                {
                                    int iPGnum = Convert.ToInt32(oPara.Range.get_Information(WdInformation.wdActiveEndPageNumber));
                                    // Paragraph, line and page break marks are removed and tabs
                                    // become spaces; an entry whose text is then empty is skipped.
                                    string sText = oPara.Range.Text.Replace("\r", "").Replace("\n", "").Replace("\f", "").Replace("\t", " ");
                                    if (sText.Length < 1 || sText[0] == '\f')
                                        continue;
                                    // The list number, if the heading has one, is put before the
                                    // text, so a numbered heading becomes "2.1 Scope".
                                    if (!string.IsNullOrEmpty(oPara.Range.ListFormat.ListString))
                                        sText = oPara.Range.ListFormat.ListString + " " + sText;
                                    BookmarkNode node = new BookmarkNode(iLevel, 0, iPGnum, sText);
                                    m_oBookmarkList.Add(node);
                                }
                            }
                        }
                        catch (System.Exception exc)
                        {
                            PushbuttonPub.log.Err("TransferBookmarks", "Problem parsing Heading name", exc);
                        }
                    } //end Paragraph
                }
                else
                {
                    // In TOC mode each TOC paragraph whose style name starts with a TOC prefix
                    // gives at most one node, from its first PAGEREF field that has a bookmark
                    // name.
                    foreach (Word.TableOfContents oTOC in m_oWordDoc.TablesOfContents)
                    {
                        foreach (Word.Paragraph oPara in oTOC.Range.Paragraphs)
                        {
                            try
                            {
                                String sStyleName = null;
                                //try catch for Word 2000
                                try
                                {
                                    Style oStyle = (Style)oPara.Style;
                                    sStyleName = oStyle.NameLocal;
                                }
                                catch (System.Exception)
                                {
                                    // When the style can't be read, a fake name starting with
                                    // "TOC1 " is built so the paragraph is still treated as a
                                    // level 1 entry.
                                    sStyleName = "TOC1 " + oPara.Range.Text;
                                }
                                if (sStyleName != null && sStyleName.Length > 3)
                                {
                                    bool bIsTOC = false;
                                    //if a TOC paragraph...(indexes begin with TOC...
                                    if (sStyleName.Substring(0, 3) == "TOC" || (sStyleName.Length > 8 && sStyleName.Substring(0, 8) == "Innehåll") || (sStyleName.Length > 11 && sStyleName.Substring(0, 11) == "Verzeichnis"))
                                        bIsTOC = true;

                                    if (bIsTOC)
                                    {
                                        foreach (Word.Field oField in oPara.Range.Fields)
                                        {
                                            String sBookmark;
                                            if (oField.Type == (Microsoft.Office.Interop.Word.WdFieldType.wdFieldPageRef))
                                            {
                                                // The field code is split on single spaces and the
                                                // third token is the bookmark. Example: " PAGEREF
                                                // _Toc123 \h " gives "", "PAGEREF", "_Toc123", … so
                                                // s_ret[2] is "_Toc123".
                                                String[] s_ret = oField.Code.Text.Split(' ');
                                                if (s_ret != null && s_ret.Length > 2)
                                                {
                                                    sBookmark = s_ret[2].ToUpper();
                                                    FindBookmark(sBookmark, sStyleName, oPara);
                                                    break;
                                                }
                                            }
                                        }//end Field
                                    }
                                }
                            }
                            catch (System.Exception exc)
                            {
                                PushbuttonPub.log.Err("TransferBookmarks", "Problem parsing TOC name", exc);
                            }
                        } //end Paragraph
                    } //end TOC
                }

                m_oWordDoc.Bookmarks.ShowHidden = bHiddenBookmarksVisible;
                // Child counting walks the nodes in order and compares each with the next one: a
                // deeper next node makes the current node the parent, a shallower one pops back to
                // the nearest ancestor shallower than it, and each node after the first adds one
                // to the parent in effect. The last node is never the current node but is counted
                // by the step before it.
                Stack<BookmarkNode> stack = new Stack<BookmarkNode>();
                BookmarkNode topNode = null;
                for (int i = 0; i < m_oBookmarkList.Count; i++)
                {
                    BookmarkNode node = (BookmarkNode)m_oBookmarkList[i];
                    if (i < m_oBookmarkList.Count - 1)
                    {
                        //now decide what the counts are
                        BookmarkNode nextNode = (BookmarkNode)m_oBookmarkList[i + 1];
                        // Trace for indents 1, 2, 3, 2: A becomes the parent (A=1); B becomes the
                        // parent with A pushed (B=1); C is followed by a level 2 node, so A is
                        // popped as its parent (A=2). The result is A=2 and B=1.
                        if (nextNode.Indent > node.Indent)
                        {
                            if (topNode != null)
                                stack.Push(topNode);
                            topNode = node;

                            topNode.Count++;
                        }
                        else if (nextNode.Indent < node.Indent)
                        {
                            BookmarkNode parentNode = null;
                            // Pops until it finds a node shallower than the next node; if none is
                            // left the parent becomes null and the next nodes count toward no
                            // parent.
                            while (stack.Count > 0)
                            {
                                BookmarkNode poppedNode = stack.Pop();
                                if (nextNode.Indent > poppedNode.Indent)
                                {
                                    parentNode = poppedNode;
                                    break;
                                }
                            }
                            topNode = parentNode;
                            if (topNode != null)
                                topNode.Count++;
                        }
                        else if (topNode != null)
                            topNode.Count++;
                    }
                }
            }
            catch (System.Exception exc)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "TransferBookmarks()", null, exc);
            }
        }

        /// <summary>
        /// Adds a BookmarkNode for the bookmark whose upper-cased name equals pBookmark, with the
        /// page it sits on, a level read from the TOC style name, and the TOC paragraph's text.
        /// Bookmarks whose page can't be read add nothing.
        /// </summary>
        private void FindBookmark(string pBookmark, string pLocalName, Paragraph pParagraph)
        {
            if (pBookmark != null)
            {
                foreach (Bookmark oBookmark in m_oWordDoc.Bookmarks)
                {
                    if (oBookmark.Name.ToUpper() == pBookmark)
                    {
                        int iPGnum;
                        // Selecting the bookmark moves Word's selection; TransferBookmarks does
                        // not restore it.
                        try { oBookmark.Range.Select(); iPGnum = Convert.ToInt32(oBookmark.Range.get_Information(WdInformation.wdActiveEndPageNumber)); }
                        catch
                        {
                            return;
                        }
                        int iLevel;
                        // Reads the level from characters 3 and 4 of the style name, so "TOC 2"
                        // gives " 2" and then 2. Failing that it uses the first digit 1–9 anywhere
                        // in the name, and then 1.
                        try { iLevel = int.Parse(pLocalName.Substring(3, 2).Trim()); }
                        catch
                        {
                            char[] c = { '1', '2', '3', '4', '5', '6', '7', '8', '9' };
                            try { iLevel = int.Parse(pLocalName.Substring(pLocalName.IndexOfAny(c), 1)); }
                            catch { iLevel = 1; }
                        }
                        // Form feeds are kept here, so a TOC line that starts with a page break is
                        // skipped by the check below.
                        string sText = pParagraph.Range.Text.Replace("\r", "").Replace("\n", "").Replace("\t", " ");
                        if (sText.Length < 1 || sText[0] == '\f')
                            return;
                        BookmarkNode node = new BookmarkNode(iLevel, 0, iPGnum, sText);
                        m_oBookmarkList.Add(node);
                    }
                }
            }
        }

        /// <summary>
        /// Adds PubDoc links for hyperlinks in footnotes, endnotes, text boxes in shapes,
        /// cross-reference fields with the \h switch, and the main body. The user's selection is
        /// saved first and restored at the end, because the helpers select every range they
        /// measure.
        /// </summary>
        private void TransferHyperlinks(PubDoc pPubDoc)
        {
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "TransferHyperlinks()");

                Word.Hyperlinks links = m_oWordDoc.Hyperlinks;
                Word.Range selectionRange = m_oWordDoc.ActiveWindow.Selection.Range;
                try
                {
                    // Footnotes and endnotes share one try, so an error in one note stops the rest
                    // of the notes but not the steps after them.
                    foreach (Word.Footnote footnote in m_oWordDoc.Footnotes)
                    {
                        var footnoteLinks = footnote.Range.Hyperlinks;
                        if (footnoteLinks.Count > 0)
                            TransferHyperlinksLoop(pPubDoc, footnoteLinks);
                    }

                    foreach (Word.Endnote endnote in m_oWordDoc.Endnotes)
                    {
                        var endnoteLinks = endnote.Range.Hyperlinks;
                        if (endnoteLinks.Count > 0)
                            TransferHyperlinksLoop(pPubDoc, endnoteLinks);
                    }
                }
                catch (System.Exception exc)
                {
                    PushbuttonPub.log.Err("TransferHyperlinks", "Problem with Footnotes or Endnotes", exc);
                }

                // Shapes without a text frame throw when it is read; those are skipped silently.
                foreach (Word.Shape shape in m_oWordDoc.Shapes)
                {
                    try
                    {
                        var shapeLinks = shape.TextFrame.TextRange.Hyperlinks;
                        if (shapeLinks.Count > 0)
                            TransferHyperlinksLoop(pPubDoc, shapeLinks);
                    }
                    catch
                    {
                    }
                }

                // REF, NOTEREF and PAGEREF fields with the \h switch act as links; the first
                // "_Ref" token of the field code names the target bookmark, and the field code
                // range is measured as a conversion bookmark rather than as a real hyperlink.
                foreach (Word.Field field in m_oWordDoc.Fields)
                {
                    if (field.Type == Word.WdFieldType.wdFieldRef || field.Type == Word.WdFieldType.wdFieldNoteRef || field.Type == Word.WdFieldType.wdFieldPageRef)
                    {
                        if (field.Code.Text.Contains(@"\h"))
                        {
                            try
                            {
                                char[] t = { ' ' };
                                var codes = field.Code.Text.Split(t);
                                String bookmark = null;
                                foreach (var code in codes)
                                {
                                    if (code.StartsWith("_Ref"))
                                    {
                                        bookmark = code;
                                        break;
                                    }
                                }

                                if (bookmark != null)
                                    TransferHyperlinkHelper(pPubDoc,null, bookmark, field.Code, false, MsoHyperlinkType.msoHyperlinkRange, null);
                            }
                            catch
                            {
                                PushbuttonPub.log.Debug("TransferHyperlinks", "Problem tranferring REF hyperlink");
                            }
                        }
                    }
                }

                // The main body's hyperlinks are handled last, after notes, shapes and fields.
                TransferHyperlinksLoop(pPubDoc, links);
                
                selectionRange.Select();
            }
            catch (System.Exception exc)
            {
                PushbuttonPub.log.Err(null, null, exc);
            }
            finally
            {
                PushbuttonPub.log.End();
            }
        }

        /// <summary>
        /// Sends each hyperlink in links to TransferHyperlinkHelper; an exception stops the rest of
        /// this collection but is only logged.
        /// </summary>
        private void TransferHyperlinksLoop(PubDoc pPubDoc, Word.Hyperlinks links)
        {
            try
            {
                foreach (Word.Hyperlink linkRange in links)
                {
                    // Links with an address always go through; internal links with no address go
                    // through only when the whole document is plotted.
                    if (linkRange.Address != null || m_oPlugin.GlobalConversionSettings.GetInt("WhatToPlot") == (int)Mirilix.DistilleryMS.PageRangeSettingType.All)
                    {
                        Word.Range pRange = null;
                        // Shape hyperlinks are placed at the shape's anchor range, as the
                        // Hyperlink itself has no text range for them.
                        if (linkRange.Type == MsoHyperlinkType.msoHyperlinkShape)
                        {
                            pRange = linkRange.Shape.Anchor;
                        }
                        else
                        {
                            pRange = linkRange.Range;
                        }

                        TransferHyperlinkHelper(pPubDoc, linkRange.Address, linkRange.SubAddress, pRange, true, linkRange.Type, linkRange);
                    }
                }
            }
            catch (System.Exception exc)
            {
                PushbuttonPub.log.Err(null, null, exc);
            }
        }

        /// <summary>
        /// Measures where pRange sits on its page in Word points, builds one or more link
        /// rectangles from that, translates them into page coordinates and adds them to pPubDoc. A
        /// link with an address becomes an external link; otherwise pSubAddress is looked up as a
        /// bookmark and the link jumps to that bookmark's page. Errors are logged, and that link is
        /// dropped.
        /// </summary>
        private void TransferHyperlinkHelper(PubDoc pPubDoc, string pAddress, string pSubAddress, Microsoft.Office.Interop.Word.Range pRange, bool pIsRealHyperlink, MsoHyperlinkType pMsoHyperlinkType, Hyperlink pLink)
        {
            try
            {
                Word.Range range = pRange;
                int iStartYpos = 0, iEndYpos = 0, iStartXpos = 0, iEndXpos = 0, iWidth = 0, iHeight = 0, iFontSize = 0, iStartPage = 0, iSpecialLinkWidth = 1;
                // The start position, page and later positions are read from Word's selection, so
                // each measured range must be selected first.
                range.Select();

                //Set iPgNum Before hyperlink shows...
                iStartPage = Convert.ToInt32(m_oWordDoc.Application.Selection.get_Information(Word.WdInformation.wdActiveEndPageNumber));
                iStartYpos = Convert.ToInt32(m_oWordDoc.Application.Selection.get_Information(Word.WdInformation.wdVerticalPositionRelativeToPage));
                iStartXpos = Convert.ToInt32(m_oWordDoc.Application.Selection.get_Information(Word.WdInformation.wdHorizontalPositionRelativeToPage));
                float fPageWidth = 0;
                float fPageHeight = 0;
                float fRightMargin = 0;
                float fLeftMargin = 0;

                //really not sure why but if range has no parent range(like in the footnote) then expection is thrown, so assume the first page setup
                try
                {
                    fPageWidth = range.PageSetup.PageWidth;
                    fPageHeight = range.PageSetup.PageHeight;
                    fRightMargin = range.PageSetup.RightMargin;
                    fLeftMargin = range.PageSetup.LeftMargin;
                }
                catch
                {
                    fPageWidth = m_oWordDoc.Sections.First.PageSetup.PageWidth;
                    fPageHeight = m_oWordDoc.Sections.First.PageSetup.PageHeight;
                    fRightMargin = m_oWordDoc.Sections.First.PageSetup.RightMargin;
                    fLeftMargin = m_oWordDoc.Sections.First.PageSetup.LeftMargin;   
                }

                // Real hyperlinks get their size from the link type; field cross-references, in
                // the else branch, get a square of the font size.
                if (pIsRealHyperlink)
                {
                    switch (pMsoHyperlinkType)
                    {
                        case MsoHyperlinkType.msoHyperlinkRange:
                            {
                                // Measures the end from a copy that is shortened by one character
                                // and collapsed to its end, leaving the original range unchanged.
                                range = pRange.Duplicate;
                                range.End = range.End - 1;
                                Object oCollapseEnd = WdCollapseDirection.wdCollapseEnd;
                                range.Collapse(ref oCollapseEnd);
                                range.Select();
                                iEndYpos = Convert.ToInt32(m_oWordDoc.Application.Selection.get_Information(Word.WdInformation.wdVerticalPositionRelativeToPage));
                                iEndXpos = Convert.ToInt32(m_oWordDoc.Application.Selection.get_Information(Word.WdInformation.wdHorizontalPositionRelativeToPage));

                                iFontSize = Convert.ToInt32(range.Font.Size);
                                //Just in case it is multiple lines
                                if (iEndYpos - iStartYpos > iFontSize / 3)
                                {
                                    range = pRange;
                                    Word.Range charRange = null;
                                    Word.Range direction = null;
                                    Word.Range lastCharRange = null;

                                    int YposRight = 0;
                                    int YposLeft = 0;
                                    int YposMidRight = 0;
                                    // Determines MAX R pos left value of hit area...
                                    for (int i = 1; i <= range.Characters.Count; ++i)
                                    {
                                        charRange = range.Characters[i];
                                        charRange.End = charRange.End - 1;
                                        charRange.Collapse(ref oCollapseEnd);
                                        charRange.Select();
                                        YposMidRight = Convert.ToInt32(m_oWordDoc.Application.Selection.get_Information(Word.WdInformation.wdVerticalPositionRelativeToPage));
                                        if (YposMidRight != iStartYpos)
                                        {
                                            break;
                                        }
                                        lastCharRange = direction;
                                        direction = charRange;
                                    }

                                    // Determines MAX R pos left value of hit area...
                                    if (direction != null)
                                    {
                                        direction.Select();
                                        YposRight = Convert.ToInt32(m_oWordDoc.Application.Selection.get_Information(Word.WdInformation.wdHorizontalPositionRelativeToPage));
                                        if (lastCharRange != null)
                                        {
                                            lastCharRange.Select();
                                            int iOldXpos = Convert.ToInt32(m_oWordDoc.Application.Selection.get_Information(Word.WdInformation.wdHorizontalPositionRelativeToPage));
                                            YposRight += YposRight - iOldXpos;
                                        }
                                    }
                                    else
                                    {
                                        //set MAX right pos value to width of page...
                                        YposRight = (int)fPageWidth - (int)fRightMargin;
                                    }

                                    // Walks back from the end to the first character on the last
                                    // line; its x position is where the last line's rectangle
                                    // starts, and the left margin is used if none is found.
                                    for (int i = range.Characters.Count - 1; i > 0; --i)
                                    {
                                        charRange = range.Characters[i];
                                        charRange.Collapse(ref oCollapseEnd);
                                        charRange.Select();
                                        YposMidRight = Convert.ToInt32(m_oWordDoc.Application.Selection.get_Information(Word.WdInformation.wdVerticalPositionRelativeToPage));
                                        if (YposMidRight != iEndYpos)
                                        {
                                            break;
                                        }
                                        direction = charRange;
                                    }
                                    if (direction != null)
                                    {
                                        direction.Select();
                                        YposLeft = Convert.ToInt32(m_oWordDoc.Application.Selection.get_Information(Word.WdInformation.wdHorizontalPositionRelativeToPage));
                                    }
                                    else
                                    {
                                        YposLeft = (int)fLeftMargin;
                                    }

                                    // iWidth spans the first line from the link start; iHeight
                                    // holds the horizontal width of the last line, which the last
                                    // rectangle uses below.
                                    iWidth = (YposRight - iStartXpos);
                                    iHeight = (iEndXpos - YposLeft);
                                    // Works out the number of lines, rounding up and adding one.
                                    // Example: font 12, start y 100 and end y 128 give 1 + (4 +
                                    // 28) / 12 = 3 rectangles.
                                    iSpecialLinkWidth = 1 + ((iFontSize / 3 + iEndYpos - iStartYpos) / iFontSize); //+1 just in case
                                }
                                else
                                {
                                    iWidth = System.Math.Abs(iEndXpos - iStartXpos);
                                }
                                break;
                            }
                        case MsoHyperlinkType.msoHyperlinkInlineShape:
                            {
                                Word.InlineShape iShape = (Word.InlineShape)range.InlineShapes[1];
                                iWidth = (int)iShape.Width;
                                iFontSize = (int)iShape.Height;//Using Font_size for real height.
                                break;
                            }
                        case MsoHyperlinkType.msoHyperlinkShape:
                            {
                                iWidth = (int)pLink.Shape.Width;
                                iFontSize = (int)pLink.Shape.Height; //Using Font_size for real height.
                                break;
                            }
                    } //end switch
                    // Y values are flipped so they are measured up from the bottom of the page; on
                    // a 792 point page a position 100 points from the top becomes 692.
                    iStartYpos = (int)fPageHeight - iStartYpos;
                    iEndYpos = (int)fPageHeight - iEndYpos;
                }
                else //we are dealing with a Conversion Bookmark
                {
                    // Field cross-references get one square whose side is the font size, so 10
                    // point text at x 72 gives a box from 72 to 82.
                    range.Select();
                    iSpecialLinkWidth = 1;
                    iStartYpos = iEndYpos = (int)fPageHeight - iStartYpos;
                    iFontSize = Convert.ToInt32(range.Font.Size);
                    iEndXpos = iStartXpos + iFontSize;
                    iWidth = iHeight = iEndXpos - iStartXpos;
                }
                // The d…Ypos variables hold horizontal positions and the d…Xpos ones vertical
                // positions, in inches, and they are passed in that order, so the translator gets
                // x first. The first rectangle covers the start of the link, the last one the end
                // of the last line, and any middle ones a full line up to the right margin.
                for (int i = 0; i < iSpecialLinkWidth; ++i)
                {
                    double dStartXpos;
                    double dStartYpos;
                    double dEndXpos;
                    double dEndYpos;
                    //Two result links(go from top of link to one end or another...
                    if (i == 0)
                    {
                        dStartYpos = (double)iStartXpos / 72;
                        dStartXpos = (double)iStartYpos / 72;
                        dEndYpos = (double)(iStartXpos + iWidth) / 72;
                        dEndXpos = (double)(iStartYpos - iFontSize) / 72;
                    }
                    else if (i == iSpecialLinkWidth - 1)//Two result links(go from top of link to one end or another...
                    {
                        dStartYpos = (double)System.Math.Max(fLeftMargin, iEndXpos - iHeight) / 72;
                        dStartXpos = (double)iEndYpos / 72;
                        dEndYpos = (double)iEndXpos / 72;
                        dEndXpos = (double)(iEndYpos - iFontSize) / 72;
                    }
                    else
                    {
                        dStartYpos = (double)System.Math.Max(fLeftMargin, iEndXpos - iHeight) / 72;
                        dStartXpos = (double)((iStartYpos) - (((double)iStartYpos - (double)iEndYpos) * ((double)i / (double)(iSpecialLinkWidth - 1)))) / 72;
                        dEndYpos = (double)(fPageWidth - fRightMargin) / 72;
                        dEndXpos = (dStartXpos - (double)iFontSize / 72);
                    }

                    double dX, dY, dX1, dY1;
                    TranslateCoordinatesHyperlinks(range, dStartYpos, dStartXpos, out dX, out dY);
                    TranslateCoordinatesHyperlinks(range, dEndYpos, dEndXpos, out dX1, out dY1);

                    if (pAddress != null)
                    {
                        PushbuttonPub.log.Debug(null, "Transferring Hyperlink: " + pAddress);
                        pPubDoc.AddHyperLink(iStartPage, dX, dY, dX1, dY1, pAddress);
                    }
                    else if (pSubAddress != null)
                    {
                        //REALLY try to find an internal bookmark
                        bool bHiddenBookmarksVisible = m_oWordDoc.Bookmarks.ShowHidden;
                        m_oWordDoc.Bookmarks.ShowHidden = true;
                        PushbuttonPub.log.Debug(null, "Found Internal Link: " + pSubAddress);
                        // Bookmarks are matched by name with case and surrounding spaces ignored,
                        // and hidden bookmarks are included; only the first match adds a link.
                        string sBookmark = pSubAddress.ToLower().Trim();

                        foreach (Microsoft.Office.Interop.Word.Bookmark oBookmark in m_oWordDoc.Bookmarks)
                        {
                            string sBookmarkName = oBookmark.Name.ToLower().Trim();
                            if (sBookmarkName == sBookmark)
                            {
                                oBookmark.Range.Select();
                                //This has to be here, because we need to get the new page numbers
                                // This is well known for _Rref bookmarks
                                //Format button sizes...
                                if (!pIsRealHyperlink)
                                {
                                    System.Drawing.Font oFont = null;
                                    System.Drawing.Size oSize;
                                    try
                                    {
                                        oFont = new System.Drawing.Font(pRange.Font.Name, pRange.Font.Size, System.Drawing.FontStyle.Regular);
                                        oSize = TextRenderer.MeasureText(oBookmark.Range.Text, oFont);
                                    }
                                    catch
                                    {
                                        oFont = new System.Drawing.Font(@"Arial", pRange.Font.Size, System.Drawing.FontStyle.Regular);
                                        oSize = TextRenderer.MeasureText(oBookmark.Range.Text, oFont);
                                    }
                                    oFont.Dispose();
                                    float fHack = 1.1f;
                                    float fPercentage = (float)iFontSize / (float)oSize.Height;
                                    fPercentage = fPercentage * fHack;
                                    dX1 = System.Math.Min(dX + (oSize.Width * fPercentage), (double)(fPageWidth - fRightMargin));
                                }
                                // The target page is read after the bookmark range is selected,
                                // and the link is added on the page where the link itself starts.
                                int iPageNum = Convert.ToInt32(oBookmark.Range.get_Information(Word.WdInformation.wdActiveEndPageNumber));
                                PushbuttonPub.log.Debug(null, "Transferring Internal Link: " + iPageNum);
                                pPubDoc.AddHyperlink(iStartPage, dX, dY, dX1, dY1, iPageNum);
                                break;
                            }
                        }
                        m_oWordDoc.Bookmarks.ShowHidden = bHiddenBookmarksVisible;
                    }
                }
            }
            catch (System.Exception exc)
            {
                PushbuttonPub.log.Err(null, null, exc);
            }
        }

        /// <summary>
        /// Sets title and author first, then copies custom properties only when
        /// TransferFileProperties is on, and built-in properties always.
        /// </summary>
        private void TransferFileProperties(PubDoc pPubDoc)
        {
            try
            {
                SetDocProperties(pPubDoc);

                if (m_oPlugin.GlobalConversionSettings.GetBool("TransferFileProperties") == true)
                    TransferFileProperties(m_oWordDoc.CustomDocumentProperties, pPubDoc);
                TransferFileProperties(m_oWordDoc.BuiltInDocumentProperties, pPubDoc);
            }
            catch (System.Exception exc)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "TransferFileProperties()", null, exc);
            }
        }

        /// <summary>
        /// Walks a document property collection late-bound, with Item indexes starting at 1, and
        /// adds every property whose name and value are both non-empty strings. A property that
        /// fails to read, including one whose value is not a string and so fails the cast, is
        /// skipped.
        /// </summary>
        private void TransferFileProperties(object pDocPropertiesObj, PubDoc pPubDoc)
        {
            Type tDocProperties = pDocPropertiesObj.GetType();

            int iDocPropertyCount = (int)tDocProperties.InvokeMember("Count",
                BindingFlags.GetProperty, null, pDocPropertiesObj, null);

            for (int i = 0; i < iDocPropertyCount; i++)
            {
                try
                {
                    object oDocProperty = tDocProperties.InvokeMember("Item", BindingFlags.GetProperty,
                        null, pDocPropertiesObj, new object[] { i + 1 });

                    Type tDocProperty = oDocProperty.GetType();

                    string sDocPropertyValue = (string)tDocProperty.InvokeMember("Value",
                        BindingFlags.GetProperty, null, oDocProperty, null);

                    string sDocPropertyName = (string)tDocProperty.InvokeMember("Name",
                        BindingFlags.GetProperty, null, oDocProperty, null);

                    if (sDocPropertyName != null && sDocPropertyName != "" && sDocPropertyValue != null && sDocPropertyValue != "")
                    {
                        string sCustomKeyName = sDocPropertyName;
                        pPubDoc.AddCustomInfo(sCustomKeyName, sDocPropertyValue);
                    }
                }
                catch (System.Exception)
                {
                }
            }
        }
        /// <summary>
        /// Uses the file name when the title is empty, stamps both document dates with the current
        /// time, and records the converter's name and version as the Creator.
        /// </summary>
        private void SetDocProperties(PubDoc pPubDoc)
        {
            try
            {
                object oDocProperties = m_oWordDoc.BuiltInDocumentProperties;
                Type tDocProperties = oDocProperties.GetType();
                object oDocPropertyAuthor = tDocProperties.InvokeMember("Item", BindingFlags.GetProperty, null, m_oWordDoc.BuiltInDocumentProperties, new object[] { Word.WdBuiltInProperty.wdPropertyAuthor });
                string sAuthor = (string)oDocPropertyAuthor.GetType().InvokeMember("Value", BindingFlags.GetProperty, null, oDocPropertyAuthor, null);
                object oDocPropertyTitle = tDocProperties.InvokeMember("Item", BindingFlags.GetProperty, null, m_oWordDoc.BuiltInDocumentProperties, new object[] { Word.WdBuiltInProperty.wdPropertyTitle });
                string sTitle = (string)oDocPropertyTitle.GetType().InvokeMember("Value", BindingFlags.GetProperty, null, oDocPropertyTitle, null);
                if (sTitle == null || sTitle.Length == 0)
                    sTitle = Path.GetFileName(FullName);

                pPubDoc.SetDocInfo(sTitle, sAuthor, System.DateTime.Now, System.DateTime.Now);
                pPubDoc.AddCustomInfo("Creator", PushbuttonPub.APP_NAME + " " + PushbuttonPub.Version);
            }
            catch (System.Exception exc)
            {
                PushbuttonPub.log.Err(null, "Error Setting Properties!", exc);
            }
        }

        /// <summary>
        /// Passes the already bound document, so only the page setup is loaded again.
        /// </summary>
        public override bool Refresh()
        {
            return Initialize(m_oWordDoc);
        }

        /// <summary>
        /// Returns the parts stored under pKey split at the separator, or null when the key was
        /// never set or was cleared. A stored part that contained the separator comes back split
        /// into more parts.
        /// </summary>
        public override string[] GetNativeData(string pKey)
        {
            string sData;
            if (m_oNativeData.TryGetValue(String.Concat(BSI, pKey), out sData) && sData != null)
            {
                return sData.Split(BSI_SEPARATOR);
            }
            return null;
        }

        /// <summary>
        /// A null array, or one that joins to an empty string such as a single "", clears the entry
        /// by storing null, so GetNativeData then returns null.
        /// </summary>
        public override bool SetNativeData(string pKey, string[] pData)
        {
            string sData = pData == null ? "" : String.Join(BSI_SEPARATOR.ToString(), pData);
            m_oNativeData[String.Concat(BSI, pKey)] = sData.Length == 0 ? null : sData;
            return true;
        }

        public override bool ReleaseDoc()
        {
            return false;
        }

        /// <summary>
        /// Reads Word's built-in Pages document property late-bound, so the count is the value
        /// stored in the document's properties.
        /// </summary>
        public override int SheetCount
        {
            get
            {
                Object oDocProperties = m_oWordDoc.BuiltInDocumentProperties;
                Type tDocProperties = oDocProperties.GetType();

                object o = tDocProperties.InvokeMember("Item", BindingFlags.GetProperty, null,
                    oDocProperties, new object[] { WdBuiltInProperty.wdPropertyPages });

                Type t = o.GetType();
                string sPageCount = t.InvokeMember("Value",
                    BindingFlags.GetProperty, null, o, new object[] { }).ToString();

                int iPageCount = Convert.ToInt32(sPageCount);
                return iPageCount;
            }
        }

        /// <summary>
        /// Uses the current section's page setup and applies margin offsets, as used for points on
        /// the page rather than hyperlinks.
        /// </summary>
        public override bool TranslateCoordinates(double pXpos, double pYpos, out double pX, out double pY)
        {
            return TranslateCoordinates(null, pXpos, pYpos, out pX, out pY, true); //default call
        }

        /// <summary>
        /// Uses the range's page setup and leaves out the margin offsets, because the hyperlink
        /// positions are already measured from the page edge.
        /// </summary>
        private bool TranslateCoordinatesHyperlinks(Microsoft.Office.Interop.Word.Range pRange, double pXpos, double pYpos, out double pX, out double pY)
        {
            return TranslateCoordinates(pRange, pXpos, pYpos, out pX, out pY, false); //For hyperlinks
        }

        // doc range is optional, offsets default to true, option to run only fix routine is to call with false.
        private bool TranslateCoordinates(Microsoft.Office.Interop.Word.Range pRange, double pXpos, double pYpos, out double pX, out double pY, bool pWithOffsets)
        {
            //Takes in inches, Return pixel points browser x,y
            pXpos = pXpos * 72;
            // Scales inches to points, since the calculation below works in points.
            pYpos = pYpos * 72;
            double pPaperWidth, pPaperHeight;
            int pOrientation;
            WordPageSetup pPageSetup = (WordPageSetup)base.PageSetup;
            Microsoft.Office.Interop.Word.PageSetup pDocPageSetup = null;
            // The page setup comes from the range if one is given, else from the document while no
            // section is set, else from m_iCurrentSection; if reading the width throws, the first
            // section is used.
            if (pRange != null)
                pDocPageSetup = pRange.PageSetup;
            else if (m_iCurrentSection < 0)
                pDocPageSetup = m_oWordDoc.PageSetup;
            else
                pDocPageSetup = m_oWordDoc.Sections[m_iCurrentSection].PageSetup;
            try
            {
                pPaperWidth = pDocPageSetup.PageWidth;
            }
            catch
            {
                pDocPageSetup = m_oWordDoc.Sections.First.PageSetup;
                pPaperWidth = pDocPageSetup.PageWidth;
            }
            pPaperHeight = pDocPageSetup.PageHeight;
            pOrientation = (int)pDocPageSetup.Orientation;

            // Revisions only affect the mapping when they are shown and the document has comments
            // or revisions.
            bool pRevisions = m_oWordDoc.ShowRevisions && (m_oWordDoc.Comments.Count > 0 || m_oWordDoc.Revisions.Count > 0);
            int sizeTest = 0;

            // Adjust for Automatic paper size to map to the default printer
            if (m_oWordDoc.Application.Options.MapPaperSize)
            {
                // With Word's paper size mapping on, an A4 document printed to a Letter default,
                // or the reverse, is measured on the printer's paper, and sizeTest records which
                // way (1 or -1).
                string dp = Brewery.SystemPrinter.GetDefaultPageSize();
                if (pDocPageSetup.PaperSize == WdPaperSize.wdPaperA4 && dp == "Letter")
                {
                    pPaperWidth = 612;//points (8.5in) 
                    pPaperHeight = 792;//points (11in)
                    sizeTest = 1;
                }
                else if (pDocPageSetup.PaperSize == WdPaperSize.wdPaperLetter && dp == "A4")
                {
                    pPaperWidth = 595.44; //points (8.27in) 
                    pPaperHeight = 841.68; //points (11.69in)
                    sizeTest = -1;
                }
                if (sizeTest != 0)
                {
                    // Adjust for default letter paper -> A4 Acrobat paper
                    double pPaperWidthAdj = pPaperWidth - pDocPageSetup.RightMargin - pDocPageSetup.LeftMargin;
                    double pPaperHeightAdj = pPaperHeight - pDocPageSetup.TopMargin - pDocPageSetup.BottomMargin;
                    double pXAdj = 1.2;             // remeasure according to glyph wr = 10.8 gl = 9.97
                    double pYAdj = 2.5;             // remeasure according lines 73 == ~ 30 for printed doc

                    if (!pRevisions || pWithOffsets || sizeTest == -1)
                    {
                        // The shift grows with how far the point is from the middle of the
                        // printable width or height, with empirical factors; the x shift is left
                        // out for the Letter-to-A4 case only when revisions are shown and no
                        // offsets are wanted.
                        pXpos += sizeTest * 0.23 * 72 * (pXAdj + (pPaperWidthAdj / 2.0 - pXpos) / pPaperWidthAdj);
                    }
                    pYpos -= sizeTest * 0.69 * 72 * (1 - (pPaperHeightAdj / 2.0 - pYpos) / (pPaperHeightAdj * pYAdj));
                }
            }
            ////Convert back to Word points for offsets
            if (pWithOffsets)
            {
                // Uses the document's own margins when the page setup is off or standard margins
                // are chosen, else the configured paper margins.
                double pXlAdj = 0;
                double pYtAdj = 0;
                if ((pPageSetup.GetInt("UsePageSetup") == 0) || pPageSetup.GetBool("UseStandardMargins"))
                {
                    pXlAdj = pDocPageSetup.LeftMargin;
                    pYtAdj = pDocPageSetup.TopMargin;
                }
                else
                {
                    pXlAdj = pPageSetup.GetDouble("PaperMarginLeft");
                    pYtAdj = pPageSetup.GetDouble("PaperMarginTop");
                }
                pXpos += pXlAdj;
                // Flips y to measure from the bottom edge. Example: height 792, top margin 72 and
                // y 72 give 648.
                pYpos = pPaperHeight - pYtAdj - pYpos;
            }
            else if (pRevisions)
            {
                // With revisions shown, Word shrinks the page to fit the balloon area; pDig scales
                // positions by page width over page width plus balloons plus 9 minus the right
                // margin, such as 612 / 649 ≈ 0.943 for 100 point balloons and a 72 point margin.
                double pBalloonWidth = m_oWordDoc.ActiveWindow.View.RevisionsBalloonWidth;
                if (m_oWordDoc.ActiveWindow.View.RevisionsBalloonWidthType == WdRevisionsBalloonWidthType.wdBalloonWidthPercent)
                    pBalloonWidth = pBalloonWidth * (pPaperWidth / 100);
                double piXadj = 0;
                double pDist = 1;
                // adjust for native
                if (sizeTest == 1)
                {
                    pBalloonWidth -= 52;
                    piXadj = (pBalloonWidth * 0.412);
                    pDist = .975;
                }
                // adjust for distillery
                else if (sizeTest == -1)
                {
                    pBalloonWidth -= 7;
                    piXadj = (pBalloonWidth * 0.375);
                    pDist = .980;
                }
                double pOuterMargin = 9;    // i.e. balloonwidth + pPaperwidth + outermargin ~ 531
                double pDig = (pPaperWidth / (pPaperWidth + pBalloonWidth + pOuterMargin - pDocPageSetup.RightMargin)); // account for changed width
                pXpos = pXpos * pDig * pDist;
                pYpos = pPaperHeight - pDig * (pPaperHeight - pYpos) - piXadj; // pXpos = balloon, new_pYpos = old_pXpos, i.e. flip
            }

            double pPdfWidth = pPageSetup.GetDouble("PaperWidth");
            double pPdfHeight = pPageSetup.GetDouble("PaperHeight");
            pOrientation = pPageSetup.GetInt("PageOrientation");
            // A PageOrientation of 1 swaps the target paper's width and height.
            if (pOrientation == 1) //Landscape
            {
                double temp = pPdfWidth;
                pPdfWidth = pPdfHeight;
                pPdfHeight = temp;
            }//End setting Orientation
            int pPaperType = pPageSetup.GetInt("PaperScaleType");

            //
            //Correct for Scale
            //
            if (pPaperType == 0) //Zoomed Native
            {
                //if both the pdf and paper are landscape then we dont need to rotate
                // however, if one is landscape and the other is not, then rotate one of em
                if (pPdfWidth == pPaperHeight && pPdfHeight == pPaperWidth)
                {
                    double ttt = pPdfWidth;
                    pPdfWidth = pPdfHeight;
                    pPdfHeight = ttt;
                }

                double pDist;
                //Compare Widths first
                double pWidthDist = pPdfWidth / pPaperWidth;
                double pHeightDist = pPdfHeight / pPaperHeight;
                //We will use the smallest dist possible (smallest side) to default everything else by that amount
                if (pWidthDist > pHeightDist)
                {
                    pDist = pHeightDist;
                }
                else
                {
                    pDist = pWidthDist;
                }

                //convert back to native webbrowser pDist
                pPaperWidth *= pDist;
                pPaperHeight *= pDist;
                pX = pXpos * pDist + (pPdfWidth - pPaperWidth) / 2; // approx 612x792
                pY = pYpos * pDist + (pPdfHeight - pPaperHeight) / 2;
            }
            else
            {
                // Any other scale type uses the adjusted positions as they are.
                pX = pXpos;
                pY = pYpos;
            }
            return true;
        }

        public override PbWindowStateEnu WindowState
        {
            get
            {
                return PbWindowStateEnu.pbNorm;
            }
            set
            {
            }
        }

        public Microsoft.Office.Interop.Word._Document WordDoc { get { return m_oWordDoc; } }

        /// <summary>
        /// Built on first use with its section list; ResetPageHandler drops it so the next use
        /// builds a fresh one.
        /// </summary>
        internal PageHandler WordPageHandler
        {
            get
            {
                if (m_oPageHandler == null)
                {
                    m_oPageHandler = new PageHandler(this);
                    m_oPageHandler.BuildSections();
                }
                return m_oPageHandler;
            }
        }

        internal void ResetPageHandler() { m_oPageHandler = null; }

        /// <summary>
        /// "*Current*" gives the single label of the page at the selection, such as "Page 3 Sec 1";
        /// an empty, null or all-pages filter gives every sheet name; anything else is passed
        /// through as one sheet name.
        /// </summary>
        public override List<string> FilterSheets(string pSheetFilter)
        {
            List<string> oSheetLi = new List<string>();
            switch (pSheetFilter)
            {
                case  "*Current*":
                    oSheetLi.Add(CurrentSheetName);
                    break;

                case "":
                case "All Pages by Name":
                case "All Pages":
                case null:
                    string[] oSections = WordPageHandler.GetAllSheetNames();
                    oSheetLi.AddRange(oSections);
                    break;

                default:// it should be Currentsheet or "Layout01"
                    oSheetLi.Add(pSheetFilter);
                    break;
            }
            return oSheetLi;
        }

        /// <summary>
        /// Always gives 0, 0 and returns false; no point can be picked in a Word document here.
        /// </summary>
        public override bool GetPoint(out double pXpos, out double pYpos, string sLayout)
        {
            pXpos = 0;
            pYpos = 0;
            return false;
        }

        /// <summary>
        /// Always gives a zero rectangle and returns false.
        /// </summary>
        public override bool GetRectangle(out double pX1, out double pY1, out double pX2, out double pY2, string sLayout)
        {
            pX1 = 0;
            pY1 = 0;
            pX2 = 0;
            pY2 = 0;
            return false;
        }
    } //end WordNativeDoc
}//end ns
