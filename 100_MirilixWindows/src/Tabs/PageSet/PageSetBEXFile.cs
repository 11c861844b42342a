/*
 * Holds the state of one open page set and resets it. That state covers the option flags, sort and
 * revision settings, item and category lists, the cached documents, the DMS document and the
 * references to background threads. The constructor assigns its readonly collections and managers,
 * then calls Close. Close checks DMS files back in and releases the checkout, then restores every
 * setting from the preferences and raises the core page-set notifications. Page-list building goes
 * through AddPageSetItem, which runs addendum matching and inserts a category header before the
 * first item of each new category. A busy check can start a worker thread that waits and then
 * posts a rebuild back to the UI invoker.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using Mirilix.Common.Security.Policy;
using Mirilix.Core.Application;
using Mirilix.Core.PDF;
using Mirilix.Core.Utilities.Diagnostics;
using DradeZa;
using DradeZa.Tags;
using Mirilix.Studio.Client.SDK.Extensions;
using Mirilix.Revu.ViewModel.Base;
using Mirilix.Studio.ClientModel.Services.FileSystem;
using Mirilix.WindowsLib.Threading;
using Mirilix.Windows.BatchToolHelpers;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dependencies;
using Mirilix.Windows.DMS.DMS2;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.Tags;
using Mirilix.Windows.Media.Clipboard;
using Mirilix.Windows.Search;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.Search;
using Mirilix.Windows.Tabs.PageSet.DrawingLog;
using Mirilix.Windows.Tabs.PageSet.Tables;
using Mirilix.Windows.Utilities;

namespace Mirilix.Windows.Tabs.PageSet
{
    public partial class PageSetBEXFile
    {
        #region Constants

        private const int MINIMUM_WIDTH = 100;
        private const int PAGE_LABEL_SPACING = 4;

        private const string KEY_PAGESET_HEADER = "MirilixRevuPageSet";

        private const string KEY_PAGESET_VERSION = "Version";
        /// <summary>
        /// The constructor and Close reset m_dVersion to version 1.0. Version 2.0 is public so that
        /// other code can compare against it.
        /// </summary>
        private const double PAGESET_VERSION_VALUE_1_0 = 1.0;
        public const double PAGESET_VERSION_VALUE_2_0 = 2.0;

        private const string KEY_FOLDER = "Folder";
        private const string KEY_FILE = "File";
        private const string KEY_USE_RELATIVE_PATHS = "UseRelativePaths";
        private const string KEY_COPY_MARKUPS = "CopyMarkups";
        private const string KEY_UNFLATTEN_MARKUPS = "UnflattenMarkups";
        private const string KEY_FLATTEN_MARKUPS = "FlattenMarkups";
        private const string KEY_STAMP_PREVIOUS = "StampPrevious";
        private const string KEY_SORT_BY_TAG = "SortByTag";
        private const string KEY_STACK_MULTI_PAGE_DOCS = "StackMultiPageDocs";
        private const string KEY_PAGE_SORT = "PageSort";
        private const string KEY_PAGE_SHOW_SETTING = "PageShowSetting";
        private const string KEY_PAGE_SORT_TYPE = "PageSortType";
        private const string KEY_ADDENDUM_KEY = "AddendumKey";
        private const string KEY_ADDENDUM_FIELD = "AddendumField";
        private const string KEY_PREVIOUS_REVISION_ACTION = "PreviousRevisionAction";
        private const string KEY_ADDENDUM_ACTION = "AddendumAction";
        private const string KEY_REVISION_FILTER = "RevisionFilter";
        private const string KEY_WILDCARD_FILTER = "WildcardFilter";

        //v2 Tag based filing
        private const string KEY_CATEGORY_TYPE = "CategoryType";
        private const string KEY_CATEGORIZE_BY = "CategorizeBy";
        private const string KEY_CATEGORY = "Category";
        private const string KEY_CATEGORY_STATE = "CategoryState";
        private const string KEY_TABLE = "Table";
        private const string KEY_ISCOLLAPSED = "IsCollapsed";

        //DO NOT CHANGE THESE VALUES!!!!
        private const string KEY_TAGFIELDS = "TagFields";
        private const string KEY_NAME = "Name";
        private const string KEY_TYPE = "Type";
        private const string KEY_ID = "ID";
        //Do NOT change these values

        //Drawing log related keys
        private const string KEY_DRAWINGLOG = "DrawingLog";
        private const string KEY_LOG_TYPE = "LogType";
        private const string KEY_APPEND_DATE = "AppendDateToTitle";
        private const string KEY_PREPEND_SET_NAME = "PrependSetNameToTitle";
        private const string KEY_HYPERLINK_LOG = "HyperlinkLog";
        private const string KEY_LOG_TITLE = "LogTitle";
        private const string KEY_ONLY_REVISIONS = "OnlyLatestRevisions";
        //The below keys are not used by the UI but are present in the BEXFile
        private const string KEY_OPEN_LOG = "OpenLog";
        private const string KEY_AUTO_EXPORT = "AutoExport";
        private const string KEY_OVERWRITE_EXISTING = "OverwriteExisting";
        private const string KEY_ADDTOSET = "AddToSet";

        private const string KEY_ORIENTATION = "LandscapeOrientation";
        private const string KEY_PAGESIZEINDEX = "PageSizeIndex";
        private const string KEY_TEMPLATE = "Template";
        private const string KEY_COLUMNS = "Columns";
        private const string KEY_COLUMN = "Column";
        private const string KEY_COLUMN_KEY = "Key";
        private const string KEY_COLUMN_TITLE = "Title";
        private const string KEY_COLUMN_INDEX = "Index";
        private const string KEY_COLUMN_VISIBLE = "Visible";
        private const string KEY_COLUMN_TYPE = "Type";

        //Custom columns
        private const string KEY_PAGE = "Page";
        private const string KEY_PAGE_LABEL = "Label";
        private const string KEY_PAGE_TAGS = "Tags";
        private const string KEY_PAGE_TAG = "Tag";
        private const string KEY_PAGE_WIDTH = "Width";
        private const string KEY_PAGE_HEIGHT = "Height";
        private const string KEY_PAGE_INDEX = "Index";


        #endregion

        /// <summary>
        /// Receives the queued Invalidate and RefreshDisplay calls from InvalidateView.
        /// </summary>
        private readonly PageSetView m_oPageSetView;
        private Mirilix.Core.Utilities.IO.FileCRCInfo m_oFileCRCInfo;
        private string m_sFileName;
        private string m_sCategoryTemplateFile;
        private string m_sCategory; //used to pre-select a category in the tag dialog, so the user doesn't have to select it twice
        private ADMSDocument m_oDMSDocument;
        private List<PageSetItem> m_oPageSetList;
        /// <summary>
        /// Readonly, so it is never replaced, only cleared; Close clears it twice.
        /// </summary>
        private readonly List<PageSetItem> m_oCachedPageSetList;
        private List<CategoryItem> m_oCategoryItems;
        private List<CategoryItem> m_oCategoryStates;
        /// <summary>
        /// Keyed by remote file name. Item1 is the cached document returned by GetDocument, and
        /// Item2 is the flag read by IsDocumentUpdated.
        /// </summary>
        private readonly Dictionary<string, Tuple<PDF.Document, bool>> m_oDocumentDictionary;
        private PageSetItem m_pPageSetItemDelayedActivate;
        private List<string> m_oFolderList;
        /// <summary>
        /// CheckDMSFilesCheckin reads it through IsBatchCheckinFile, and Close clears it right
        /// after that check-in step.
        /// </summary>
        private readonly List<string> m_oBatchCheckinList;
        //File (m_sFile) Variables
        private List<PageSetDocument> m_oPageSetDocumentList;
        private bool m_bUseRelativePaths;
        private bool m_bVersionError;
        private bool m_bCopyMarkups;
        private bool m_bUnflattenMarkups;
        private bool m_bFlattenMarkups;
        private bool m_bStampPrevious;
        private bool m_bSortByTag; //to determine if we should be looking at tag sets versus file names
        private bool m_bStackMultiPageDocs; //Whether to split multi-page documents into individual files
        private bool m_bCanceledLogin;
        private PageSortBy m_ePageSort;
        // Corresponds to ControlPanel.HideOption, but used in addition to the filter.
        // Values are that enum but with 0 corresponding to "no extra showing,"
        // Otherwise it's increased by 1, as HideOption.None = -1.
        private int m_iShowSetting;
        private PageSortType m_ePageSortType;
        private string m_sAddendumKey;
        private readonly IShowMessage _messageManager;
        private readonly IWinDMSManager _dmsManager;
        /// <summary>
        /// A semicolon-separated list of entries, passed whole to PageSetAddendumKey when the
        /// revision filter is Auto.
        /// </summary>
        private const string DEFAULT_AUTO_REVISION_FILTER = "_Add. #;_Add.#;_Add._#;_Add._?;Add#;Add. #;Add.#;Add._#;Add._?;Add_#;Add_?;Addendum #;Addendum#;Addendum_#;Addendum_?;_Bulletin #;_Bulletin#;_Bulletin_#; Bulletin #; Bulletin#; Bulletin_#;_DR#;_Rev #;_Rev#;_Rev. #;_Rev.#;_Rev._#;_Rev._?;_Rev_#;Rev #;Rev ?;#-#-#;#/#/#; Rev#-#-#;_Rev#-#-#;Rev#-#-#;Rev#;Rev. # ;Rev.#;Rev._#;Rev._?;Rev?;Rev-?;Rev-#;Rev_#;Rev_?;_Revision #;_Revision#;_Revision_#;_Revision_?;Revision #;Revision ?; Revision#-#-#;_Revision#-#-#;Revision#-#-#;Revision#;Revision # ;Revision_?;Revision?;Revision-?;Revision-#;Revision_#;Revision_?";
        /// <summary>
        /// Static, so all instances share it. Each constructor resets it to the default, and
        /// AutoRevisionFilter exposes it.
        /// </summary>
        private static string m_sAutoRevisionFilter;
        private string m_sCopyDestFile = String.Empty;
        private List<PageSetDocument> m_oTempPageSetDocuments;
        
        // Building the page list
        private PageSetAddendumKey m_oPageSetAddendumKey;
        private AddendumFieldType m_eAddendumField;
        private PreviousRevisionAction m_ePreviousRevisionAction;
        private AddendumAction m_eAddendumAction;
        private RevisionFilter m_eRevisionFilter;

        //Tag based filing
        private DataSet m_oCategoryDataSet;
        private CategoryType m_eCategoryType;
        private CategorizeBy m_eCategorizeBy;

        private double m_dVersion;
        private bool m_bFileHasCategories;
       
        private bool m_bBlockUserOnDownload;
        public bool m_bRebuildPageSetList;
        public SetsBatchMatchType m_eBatchMatchType;
        private bool m_bCanBatchMatch;
        public bool m_bIsEditing;
        private bool m_bCanCloseDocuments;
        private bool m_bCanUpdateFilesInBackground;
        private bool m_bIsBackgroundProcessAndRebuildRunning; // only used for displaying because when it is busy it will use it's main thread instead of the core main thread to do the view update which gets hung up by the progress dialog
        private bool m_bIsDirty;
        private bool m_bDMSRefresh;
        private BatchSearchData m_oBatchSearchData;
        private int m_iCursorIndex;
        private int m_iLastSelectIndex;
        private int m_iActivatePageSetItemCount;
        private bool m_bTempFilesCheck;
        private Thread m_oTempFilesThread;
        /// <summary>
        /// Guards m_bTempFilesCheck and m_oTempFilesThread, which Close resets together under this
        /// lock.
        /// </summary>
        private readonly object m_oTempFilesLock = new object();
        /// <summary>
        /// Non-null while a background file update runs. CanDownloadTempFiles and
        /// EndUpdateFilesInBackground branch on it.
        /// </summary>
        private Thread m_oUpdateFilesInBackgroundThread;
        
        private DateTime m_oLastRebuildPageSetListTime;
        private DialogProgressViewModel m_oProgressDialog;
        private bool m_bOpenCancelled;
        private string[] m_sFilesToAdd;
        private string[] m_sCategories;
        private List<ADMSDocument> m_oDmsDocsToAdd;
        private XmlTextWriter m_oXmlTextWriter;
        private bool m_bAddCancelled;
        private bool m_bRebuildPageSetListCancelled;
        private bool m_bWriteDocumentsAsXMLCancelled;
        private bool m_bInitializing;
        /// <summary>
        /// While non-null, CheckIfBusy reports busy without scanning documents or starting another
        /// wait thread.
        /// </summary>
        private Thread m_oRebuildPageSetThread;

        /// <summary>
        /// Created lazily by FlagNewPages; being a set, it ignores pages flagged more than once.
        /// </summary>
        private HashSet<Page> _newPages;
        /// <summary>
        /// Null means no drawing log exists; the DrawingLogOptions getter creates it on first read.
        /// </summary>
        private PageSetDrawingLogOptions _drawingLogOptions;

        /// <summary>
        /// Replaces any current tag field manager with the result of GetDefaultTagFields.
        /// </summary>
        internal void InitializeDefaultTagFields()
        {
            _tagFieldManager = GetDefaultTagFields();
        }

        /// <summary>
        /// Constructor for the class. Basically calls the function Close to initialize stuff properly.
        /// </summary>
        /// <param name="pPageSetView"></param>
        /// <param name="messageManager"></param>
        /// <param name="dmsManager"></param>
        public PageSetBEXFile(PageSetView pPageSetView, IShowMessage messageManager, IWinDMSManager dmsManager)
        {
            _dmsManager = dmsManager;
            m_oRebuildPageSetThread = null;
            m_oUpdateFilesInBackgroundThread = null;
            
            m_bDMSRefresh = false;
            m_oPageSetView = pPageSetView;
            m_iActivatePageSetItemCount = 0;
            m_oCategoryDataSet = null;
            m_eCategoryType = CategoryType.None;
            m_eCategorizeBy = CategorizeBy.FileName;
            m_bRebuildPageSetList = true;
            m_bCanBatchMatch = false;
            m_bIsEditing = false;
            m_bCanCloseDocuments = true;
            CanCloseDocumentsOnActivate = false;
            // Set only here; Close does not reset it.
            ShowPageThumbnails = WinPreferences.Keg.PageSetShowPageThumbnail;

            // Every new instance writes the default back into the shared static filter.
            m_sAutoRevisionFilter = DEFAULT_AUTO_REVISION_FILTER;
            m_sCopyDestFile = String.Empty;

            m_oCachedPageSetList = new List<PageSetItem>();
            m_oDocumentDictionary = new Dictionary<string, Tuple<PDF.Document, bool>>();
            m_oBatchCheckinList = new List<string>();
            m_pPageSetItemDelayedActivate = null;
            m_dVersion = PAGESET_VERSION_VALUE_1_0;
            m_bFileHasCategories = true;
            m_eBatchMatchType = SetsBatchMatchType.None;
            m_bVersionError = false;
            m_bCanceledLogin = false;
            m_sCategoryTemplateFile = WinPreferences.Keg.PageSetCategoriesDefaultTemplate;
            m_sCategory = string.Empty;
            _tagFieldManager = null;
            _drawingLogOptions = null;
            BatchMatchInProgress = false;
            _messageManager = messageManager;
            // At this point m_sFileName is still null and m_oPageSetDocumentList is unset. Close
            // therefore skips the check-in loop, creates the document list and does not raise
            // DoPageSetClosed, but does raise DoPageSetUpdate because both cancel flags are false.
            Close();
        }

        public bool ShowPageThumbnails { get; set; }

        /// <summary>
        /// Saves the flag, clears it for the action and restores it in finally, so an exception
        /// still restores it. Nested calls unwind correctly: if the outer call saves true, the
        /// inner call saves false and restores false, and then the outer call restores true.
        /// </summary>
        public void RunActionRequireSuspendDocumentClosing(Action pAction)
        {
            var bTemp = m_bCanCloseDocuments;
            try
            {
                m_bCanCloseDocuments = false;
                pAction();
            }
            finally
            {
                m_bCanCloseDocuments = bTemp;
            }
        }

        internal bool HasFile()
        {
            // Close sets the name to empty, so this is false after construction and after every
            // Close.
            return !String.IsNullOrEmpty(m_sFileName);
        }

        #region Generating regions + page set

        /// <summary>
        /// Must run again after m_eRevisionFilter or m_sAddendumKey changes, as Close does. Auto
        /// uses the shared filter. Wildcard needs a non-empty key: Wildcard with an empty key gives
        /// null, which disables matching. Any other filter value also gives null.
        /// </summary>
        private void UpdateAddendumKey()
        {
            if (m_eRevisionFilter == RevisionFilter.Auto)
            {
                m_oPageSetAddendumKey = new PageSetAddendumKey(m_sAutoRevisionFilter, _dmsManager);
            }
            else if (m_eRevisionFilter == RevisionFilter.Wildcard && !string.IsNullOrEmpty(m_sAddendumKey))
            {
                m_oPageSetAddendumKey = new PageSetAddendumKey(m_sAddendumKey, _dmsManager);
            }
            else
            {
                m_oPageSetAddendumKey = null;
            }
        }

        #endregion

        /// <summary>
        /// Function to close the file and initialize stuff. To be called from constructor or when user selects new or to close
        /// </summary>
        public void Close()
        {
            ClearPSDCachedFlags();
            _dmsManager.ClearMultipleDMSDocInformationCache();
            _dmsManager.SetListCachingFlag(false);

            // When a login was cancelled, the check-in prompt is skipped; the flag is cleared
            // again near the end of Close.
            if (!m_bCanceledLogin)
            {
                CheckDMSFilesCheckin();
            }
            m_oBatchCheckinList.Clear();
            // Captured before m_sFileName is cleared, so it decides whether DoPageSetClosed is
            // raised at the end.
            bool bFileOpened = !String.IsNullOrEmpty(m_sFileName);

            lock (m_oTempFilesLock)
            {
                m_bTempFilesCheck = false;
                m_oTempFilesThread = null;
            }
            m_oUpdateFilesInBackgroundThread = null;
            m_oLastRebuildPageSetListTime = DateTime.MinValue;
            m_bCanUpdateFilesInBackground = true;

            // The checkout is released while m_oDMSDocument still refers to the document, and only
            // then is the document closed and dropped.
            ReleaseCheckOut();
            if (m_oDMSDocument != null) m_oDMSDocument.CloseDMSDocument();
            m_oDMSDocument = null;
            
            m_oPageSetList = null;
            if (m_oCachedPageSetList != null) m_oCachedPageSetList.Clear();
            if (m_oDocumentDictionary != null) m_oDocumentDictionary.Clear();
            m_pPageSetItemDelayedActivate = null;
            m_oCategoryItems = null;
            // Left as an empty list rather than null so that AddPageSetItem can add category
            // headers without a null check. The later Clear keeps the same empty instance.
            m_oCategoryItems = new List<CategoryItem>();
            m_oCategoryStates = null;
            
            m_dVersion = PAGESET_VERSION_VALUE_1_0;
            m_bFileHasCategories = true;

            m_sFileName = String.Empty;
            m_sCategoryTemplateFile = WinPreferences.Keg.PageSetCategoriesDefaultTemplate;
            m_sCategory = String.Empty;
            _drawingLogOptions = null;
            m_oFileCRCInfo = null;
            m_oDMSDocument = null;
            // The stored preference is an integer-like value, cast to the enum here.
            m_eCategoryType = (CategoryType)WinPreferences.Keg.PageSetCategoriesDefaultMode;
            m_eCategorizeBy = WinPreferences.Keg.PageSetCategoriesDefaultCategorizeBy;
            m_oCategoryDataSet = null;
            m_oFolderList = new List<string>();
            
            m_ePageSort = WinPreferences.Keg.PageSetDefaultSortBy;
            m_iShowSetting = PreferenceShowSetting;
            m_ePageSortType = WinPreferences.Keg.PageSetDefaultSortOrder;
            m_eRevisionFilter = WinPreferences.Keg.PageSetDefaultRevisionFilter;
            m_sAddendumKey = WinPreferences.Keg.PageSetDefaultAddendumKey;
            // Runs after the revision filter and addendum key are restored, so the addendum key
            // matches the new settings.
            UpdateAddendumKey();
            // Only FileNamePageLabel takes the addendum field from preferences. PageLabelOnly and
            // FileNamePageIndex force PageLabel, and any other sort value leaves m_eAddendumField
            // as it was.
            switch (m_ePageSort)
            {
                case PageSortBy.PageLabelOnly:
                    m_eAddendumField = AddendumFieldType.PageLabel;
                    break;
                case PageSortBy.FileNamePageLabel:
                    m_eAddendumField = WinPreferences.Keg.PageSetDefaultAddendumField;
                    break;
                case PageSortBy.FileNamePageIndex:
                    m_eAddendumField = AddendumFieldType.PageLabel;
                    break;
            }
            
            m_ePreviousRevisionAction = PreviousRevisionAction.Default;
            m_eAddendumAction = AddendumAction.Default;
            
            m_bIsDirty = false;
            if (m_oPageSetList != null) m_oPageSetList.Clear();
            if (m_oCachedPageSetList != null) m_oCachedPageSetList.Clear();
            m_oPageSetList = null;
            if (m_oCategoryItems != null) m_oCategoryItems.Clear();
            if (m_oCategoryStates != null) m_oCategoryStates.Clear();
            m_oCategoryStates = null;
            if (m_oDocumentDictionary != null) m_oDocumentDictionary.Clear();
            m_pPageSetItemDelayedActivate = null;
            // The first call creates the list. Later calls first close each document with
            // CloseIfNotActivated(false), then empty the same list instance.
            if (m_oPageSetDocumentList == null)
            {
                m_oPageSetDocumentList = new List<PageSetDocument>();
            }
            else
            {
                foreach (PageSetDocument pPageSetDocument in m_oPageSetDocumentList) pPageSetDocument.CloseIfNotActivated(false);
                m_oPageSetDocumentList.Clear();
            }

            m_bUseRelativePaths = WinPreferences.Keg.PageSetDefaultUseRelativePaths;
            ShowPaths = WinPreferences.Keg.PageSetDefaultShowPaths;
            m_bCopyMarkups = WinPreferences.Keg.PageSetDefaultCopyMarkups;
            m_bUnflattenMarkups = WinPreferences.Keg.PageSetDefaultUnflattenMarkups;
            m_bFlattenMarkups = WinPreferences.Keg.PageSetDefaultFlattenMarkups;
            m_bStampPrevious = WinPreferences.Keg.PageSetDefaultStampPrevious;
            m_bSortByTag = WinPreferences.Keg.PageSetSortByTag;
            m_bStackMultiPageDocs = WinPreferences.Keg.PageSetStackMultiPageDocs;

            m_iCursorIndex = 0;
            m_iLastSelectIndex = -1;
            // The update notification is suppressed when opening or logging in was cancelled.
            if (!m_bOpenCancelled && !m_bCanceledLogin) Redline.Core.DoPageSetUpdate(this);
            m_bCanceledLogin = false;
            m_oBatchSearchData = null;
            m_bBlockUserOnDownload = false;
            ClearTags();
            if (bFileOpened) Redline.Core.DoPageSetClosed(this);
            // Ends with document closing allowed, whatever state a caller left it in.
            CanCloseDocuments = true;
        }

        /// <summary>
        /// Does nothing unless batch check-in is enabled in preferences. Only documents that are
        /// open or are listed for batch check-in are considered, and those for which
        /// CheckDMSFileCheckin returns null are dropped. For example, if three documents qualify
        /// but only two return a document, the user is prompted once with a count of two.
        /// </summary>
        public void CheckDMSFilesCheckin()
        {
            if (WinPreferences.Keg.PageSetEnableBatchCheckin)
            {
                //first gather the files.
                if (m_oPageSetDocumentList != null && m_oPageSetDocumentList.Count > 0)
                {
                    List<PDF.Document> oDocumentList = new List<PDF.Document>();
                    foreach (PageSetDocument pPageSetDocument in m_oPageSetDocumentList)
                    {
                        if (pPageSetDocument.IsDocumentOpened() || IsBatchCheckinFile(pPageSetDocument.FileName))
                        {
                            Document pDocument = pPageSetDocument.CheckDMSFileCheckin();
                            if (pDocument != null)
                                oDocumentList.Add(pDocument);
                        }
                    }

                    //Don't bother prompting if there are no files that were able to be checked in.
                    if (oDocumentList.Count > 0)
                    {
                        string sTitle = Core.Localization.CoreLoc.Translated.StrSetClosing;
                        string sMessage = String.Format(Core.Localization.CoreLoc.Translated.StrSetClosingMessage, oDocumentList.Count);
                        // A null token means the prompt was declined, so nothing is checked in.
                        DMSCheckInToken oToken = _dmsManager.PromptForCheckInToken(sTitle, sMessage, oDocumentList.Count);
                        if (oToken != null)
                        {
                            foreach (Document pDocument in oDocumentList)
                            {
                                // CanCheckIn is tested again for each document just before acting,
                                // because the prompt sits between gathering and checking in.
                                if (pDocument.DMSDocument != null && pDocument.DMSDocument.CanCheckIn(false))
                                {
                                    // Only CheckIn and UpdateServerCopy modes act; any other mode
                                    // leaves the document untouched.
                                    switch (oToken.CheckInMode)
                                    {
                                        case CheckInMode.CheckIn:
                                            pDocument.DMSDocument.AutomatedCheckin(-1, oToken.Comment);
                                            break;
                                        case CheckInMode.UpdateServerCopy:
                                            pDocument.DMSDocument.AutomatedUpdateCheckout(-1, oToken.Comment);
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        public String FileName => m_sFileName;
        /// <summary>
        /// Falls back to the local set file name when the set is not a DMS document.
        /// </summary>
        public String DMSRemoteFileName => ((m_oDMSDocument == null) ? m_sFileName : m_oDMSDocument.RemoteFilePath);
        /// <summary>
        /// Null, not empty, when the set is not a DMS document.
        /// </summary>
        public String DMSFileName => ((m_oDMSDocument == null) ? null : m_oDMSDocument.LocalFileName);

        public ADMSDocument DMSDocument => m_oDMSDocument;

        /// <summary>
        /// Creates the set on first use. Pages already flagged are kept once, and a null list
        /// throws when enumerated.
        /// </summary>
        public void FlagNewPages(List<Page> pages)
        {
            _newPages ??= new HashSet<Page>();
            foreach (Page p in pages)
                _newPages.Add(p);
        }

        public bool DrawingLogCreated => _drawingLogOptions != null;
        /// <summary>
        /// Reading this creates the options on first access and marks the set dirty, unless
        /// initialization is in progress. Use DrawingLogCreated to test for a log without creating
        /// one. After ClearOptions, the next read creates a fresh instance.
        /// </summary>
        public PageSetDrawingLogOptions DrawingLogOptions
        {
            get
            {
                if (!DrawingLogCreated)
                {
                    _drawingLogOptions = new PageSetDrawingLogOptions(this,_dmsManager);
                    if (!m_bInitializing) m_bIsDirty = true;
                }
                return _drawingLogOptions;
            }
        }

        public void ClearOptions()
        {
            _drawingLogOptions = null;
        }

        /// <summary>
        /// Builds a new list on every read, so callers get a snapshot of the file names, not a live
        /// view.
        /// </summary>
        public List<String> Files
        {
            get { return m_oPageSetDocumentList.Select(psd => psd.FileName).ToList(); }
        }

        /// <summary>
        /// Empty after construction.
        /// </summary>
        public string CopyDestFile => m_sCopyDestFile;

        /// <summary>
        /// Write-only; Close puts the preference default back.
        /// </summary>
        public string CategoryTemplateFile
        {
            set { m_sCategoryTemplateFile = value; }
        }

        public string Category
        {
            get { return m_sCategory; }
            set { m_sCategory = value; }
        }
        
        /// <summary>
        /// Like the other option setters, it marks the set dirty only when the value actually
        /// changes; assigning the current value leaves m_bIsDirty untouched.
        /// </summary>
        public bool UseRelativePaths
        {
            get { return m_bUseRelativePaths; }
            set
            {
                if (m_bUseRelativePaths != value)
                {
                    m_bUseRelativePaths = value;
                    m_bIsDirty = true;
                }
            }
        }

        public bool ShowPaths { get; set; }

        public bool CopyMarkups
        {
            // Reports false in view mode even when the stored option is true. The setter compares
            // against the stored field, so setting true while the stored field is already true
            // does not mark the set dirty, whatever the mode.
            get { return m_bCopyMarkups && (Redline.Core == null || !Redline.Core.IsInViewMode); }
            set
            {
                if (m_bCopyMarkups != value)
                {
                    m_bCopyMarkups = value;
                    m_bIsDirty = true;
                }
            }
        }
        
        public bool UnflattenMarkups
        {
            get { return m_bUnflattenMarkups; }
            set
            {
                if (m_bUnflattenMarkups != value)
                {
                    m_bUnflattenMarkups = value;
                    m_bIsDirty = true;
                }
            }
        }

        public bool FlattenMarkups
        {
            get { return m_bFlattenMarkups; }
            set
            {
                if (m_bFlattenMarkups != value)
                {
                    m_bFlattenMarkups = value;
                    m_bIsDirty = true;
                }
            }
        }
        
        public bool StampPrevious
        {
            // Same view-mode masking as CopyMarkups: the getter can read false while the stored
            // option is true.
            get { return m_bStampPrevious && (Redline.Core == null || !Redline.Core.IsInViewMode); }
            set
            {
                if (m_bStampPrevious != value)
                {
                    m_bStampPrevious = value;
                    m_bIsDirty = true;
                }
            }
        }

        public bool SortByTag
        {
            get { return m_bSortByTag; }
            set
            {
                if (m_bSortByTag != value)
                {
                    m_bSortByTag = value;
                    m_bIsDirty = true;
                }
            }
        }

        public bool StackMultiPageDocs
        {
            get { return m_bStackMultiPageDocs; }
            set
            {
                if (m_bStackMultiPageDocs != value)
                {
                    m_bStackMultiPageDocs = value;
                    m_bIsDirty = true;
                }
            }
        }

        /// <summary>
        /// True when the file has no categories, or when no background update thread is recorded.
        /// For example, with categories present and an update running, this returns false.
        /// </summary>
        public bool CanDownloadTempFiles => !m_bFileHasCategories || (m_oUpdateFilesInBackgroundThread == null);
        public static string AutoRevisionFilter => m_sAutoRevisionFilter;
        public double Version => m_dVersion;
        public bool RebuildPageSetListCancelled => m_bRebuildPageSetListCancelled;
        public bool WriteDocumentsAsXMLCancelled => m_bWriteDocumentsAsXMLCancelled;
        /// <summary>
        /// False when no progress dialog exists.
        /// </summary>
        public bool IsInProgress => (m_oProgressDialog != null && m_oProgressDialog.IsInProgress);
        public bool BlockUserOnDownload => m_bBlockUserOnDownload;

        /// <summary>
        /// Gets document in dictionary list for caching if it exists.
        /// </summary>
        /// <param name="pRemoteFileName">The remote file name of the file used in the dictionary.</param>
        /// <returns></returns>
        public PDF.Document GetDocument(String pRemoteFileName)
        {
            if (m_oDocumentDictionary.ContainsKey(pRemoteFileName))
            {
                return m_oDocumentDictionary[pRemoteFileName].Item1;
            }
            return null;
        }

        public bool IsDocumentUpdated(String pRemoteFileName)
        {
            // False both when the name is not cached and when its updated flag is unset.
            return m_oDocumentDictionary.ContainsKey(pRemoteFileName) && m_oDocumentDictionary[pRemoteFileName].Item2;
        }

        // Cross-thread safe version of m_oPageSetView.Invalidate();
        // Probably not strictly necessary, but harmless.
        // Call this if you're changing anything (title, multi-page separation, stamping) that can be changed without invalidating the view otherwise.
        internal void InvalidateView()
        {
            // Nothing is queued until the view's handle exists, because BeginInvoke needs one.
            // Invalidate is queued before RefreshDisplay(true), so the two run in that order on
            // the UI thread.
            if (m_oPageSetView != null && m_oPageSetView.IsHandleCreated)
            {
                m_oPageSetView.BeginInvoke(new Handler(m_oPageSetView.Invalidate));
                m_oPageSetView.BeginInvoke(new HandlerBool(m_oPageSetView.RefreshDisplay), true);
            }
        }

        public bool FileAddCancelled => m_bAddCancelled;

        /// <summary>
        /// Reports busy when a wait thread already exists. Otherwise it scans only the opened
        /// documents, and the first busy one starts a single wait thread that retries the rebuild
        /// later. It returns false when no opened document is busy. It assumes
        /// m_oPageSetDocumentList is non-null, which Close guarantees.
        /// </summary>
        private bool CheckIfBusy()
        {
            if (m_oRebuildPageSetThread != null) return true;
            foreach (var doc in m_oPageSetDocumentList.Select(psd => psd.GetDocumentIfOpened()).Where(x => x != null))
            {
                if (doc.IsBusy)
                {
                    m_oRebuildPageSetThread = new Thread(WaitForRebuildPageSet);
                    m_oRebuildPageSetThread.Start();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs on the worker thread and waits one second, then posts RebuildPageSet(false, true)
        /// to the UI invoker. If the core, its parent window or that window's handle is missing,
        /// nothing is posted.
        /// </summary>
        private void WaitForRebuildPageSet()
        {
            Thread.Sleep(1000);
            if (Redline.Core != null && Redline.Core.ParentWindow != null && ((System.Windows.Forms.Control)Redline.Core.ParentWindow).IsHandleCreated)
            {
                Redline.Core.GetInvoker().BeginInvoke(new HandlerBoolBool(RebuildPageSet), false, true);
            }
        }

        /// <summary>
        /// Zero when categories are off or the page list is null or empty; otherwise the fixed
        /// height of one category header.
        /// </summary>
        private int GetCategoryHeight()
        {
            int iCategoryHeight = 0;
            if (m_eCategoryType != CategoryType.None && m_oPageSetList != null && m_oPageSetList.Count > 0)
                iCategoryHeight = CategoryItem.CATEGORY_HEIGHT;
            return iCategoryHeight;
        }

        /// <summary>
        /// A linear scan that returns the first item whose category equals the name in an exact,
        /// case-sensitive comparison. It returns null for a null list or when nothing matches.
        /// </summary>
        private CategoryItem FindCategoryItem(String pCategory, List<CategoryItem> pCategoryItems)
        {
            if (pCategoryItems == null) return null;
            CategoryItem pCategoryItem = null;
            foreach (CategoryItem pTempCategoryItem in pCategoryItems)
            {
                if (pTempCategoryItem.Category == pCategory)
                {
                    pCategoryItem = pTempCategoryItem;
                    break;
                }
            }
            return pCategoryItem;
        }
        /// <summary>
        /// Both m_oPageSetList and m_oCategoryItems must be non-null. Addendum matching runs first,
        /// then a header is added when needed, and the item itself is always appended last. With
        /// categories A, A, B the list becomes header A, item, item, header B, item. The second A
        /// matches pCategoryPrev, so it gets no header.
        /// </summary>
        private void AddPageSetItem(PageSetItem pPageSetItem, List<String> pCategoryNames, ref String pCategoryPrev)
        {
            if (m_oPageSetAddendumKey != null)
                m_oPageSetAddendumKey.Match(m_ePageSort, m_eAddendumField, m_bSortByTag, pPageSetItem);
                    
            //if the category type (filing status) isn't 'None' and the categories have changed for this page item
            if (m_eCategoryType != CategoryType.None && pPageSetItem.Category != pCategoryPrev && FindCategoryItem(pPageSetItem.Category, m_oCategoryItems) == null)
            {
                pCategoryPrev = pPageSetItem.Category;
                CategoryItem pCategoryItem = new CategoryItem(this, pPageSetItem.Category, pPageSetItem.CategoryIndex);
                CategoryItem pCategoryItem2 = FindCategoryItem(pPageSetItem.Category, m_oCategoryStates);
                // Carries the collapsed state over from the saved category states, matched by
                // category name.
                if (pCategoryItem2 != null) pCategoryItem.m_bCollapsed = pCategoryItem2.m_bCollapsed;
                if (!pCategoryNames.Contains(pCategoryItem.Category))
                {
                    pCategoryNames.Add(pCategoryItem.Category);
                    m_oPageSetList.Add(pCategoryItem);
                    m_oCategoryItems.Add(pCategoryItem);
                }
            }
            m_oPageSetList.Add(pPageSetItem);
        }
        /// <summary>
        /// Cache clearing and restoring unactivated-document closing happen only when a background
        /// update was recorded. The view refresh and studio panel refresh are always posted, and a
        /// cancelled login then closes the whole set.
        /// </summary>
        private void EndUpdateFilesInBackground()
        {
            if (m_oUpdateFilesInBackgroundThread != null)
            {
                m_oUpdateFilesInBackgroundThread = null;
                _dmsManager.ClearMultipleDMSDocInformationCache();
                _dmsManager.SetListCachingFlag(false);
                _dmsManager.CanDocUnactivatedClosed = true;
                ClearPSDCachedFlags();
            }
            InvalidateView();
            Redline.Core.GetInvoker().BeginInvoke(new Handler(Redline.Core.DoRefreshStudioPanel));
            if (m_bCanceledLogin) Close();
        }

        private void CheckTempFile(PageSetDocument pPageSetDocument)
        {
            // A null document is ignored.
            if(pPageSetDocument != null) pPageSetDocument.DoCheckTempFile();
        }
    }
}
