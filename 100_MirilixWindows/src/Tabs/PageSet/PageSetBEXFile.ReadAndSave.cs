/*
 * Reads a page set file's XML header into this object's fields, opens every document it lists
 * through the DMS manager, and writes the category table back out when saving.
 * OpenSetProgress_OnProcess drives the load: it parses the file, checks the version, then reads
 * settings, category states, tag fields and drawing log options, resolves relative paths and opens
 * all documents in one DMS call. For each opened document it builds a PageSetDocument and, through
 * UpdatePageSetDocCategoryFields and AddPageItem, cached PageSetItem entries with their tags. DMS
 * list caching is switched on at the start; the finally block switches it off and clears the cache
 * only when the file has no categories. Save passes the current file name, DMS document and
 * CheckIn to SaveAs, and WriteCategories emits the first table of the category DataSet.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Xml;
using System.Xml.Linq;
using System.Windows;

using DradeZa;
using DradeZa.Actions;
using DradeZa.Tags;
using DradeZa.Util;
using DradeZa.View;

using Mirilix.Core;
using Mirilix.Core.PDF;
using Mirilix.Core.PDF.Document;
using Mirilix.Core.Property;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.PathResolvers;

using Mirilix.Windows.Dependencies;
using Mirilix.Windows.Dialogs.Tags;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.DMS;
using Mirilix.Windows.DMS.SharePoint;
using Mirilix.Windows.Framework.IO;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Studio;
using Mirilix.Windows.Studio.Models;
using Mirilix.Windows.Support.Compare;
using Mirilix.Windows.Support.Buzz;
using Mirilix.Windows.Support.Search;
using Mirilix.Windows.Support.Messages;
using Mirilix.Windows.Tabs.PageSet.DrawingLog;
using Mirilix.Windows.Tabs.PageSet.ReportBuilder;
using Mirilix.Windows.Tabs.PageSet;

namespace Mirilix.Windows.Tabs.PageSet
{
    /// <summary>
    /// Class represents a *.beb file and a Page Set.
    /// </summary>
    public partial class PageSetBEXFile
    {
        /// <summary>
        /// Fills DrawingLogOptions from the header's drawing log element. Each setting takes the
        /// stored value when its element is present, and otherwise the matching preference in
        /// WinPreferences.Keg. Flags are stored as integers where only 1 means true, so "0" and "2"
        /// both give false. A non-numeric value makes int.Parse throw, and the exception reaches
        /// the load method's catch.
        /// </summary>
        private void ParseDrawingLogOptions(XElement pHeaderXel)
        {
            // A null or childless header leaves every drawing log option as it was.
            if (pHeaderXel == null || !pHeaderXel.HasElements)
            {
                return;
            }

            var options = pHeaderXel.Element(KEY_DRAWINGLOG);
            // When the drawing log element is missing or has no children, no option is touched,
            // not even reset to preferences.
            if (options != null && options.HasElements)
            {
                var xe = options.Element(KEY_LOG_TYPE);
                // The stored integer is cast straight to the export type enum, with no check that
                // it names a defined member.
                DrawingLogOptions.SaveAsType = xe != null ? (DrawingLogExportType)int.Parse(xe.Value, PDFUtil.NFI) : WinPreferences.Keg.DrawingLogExportType;

                xe = options.Element(KEY_OPEN_LOG);
                DrawingLogOptions.ShouldOpenDocument = xe != null ? int.Parse(xe.Value, PDFUtil.NFI) == 1 : WinPreferences.Keg.DrawingLogShouldOpenDocument;

                xe = options.Element(KEY_AUTO_EXPORT);
                DrawingLogOptions.AutoExport = xe != null ? int.Parse(xe.Value, PDFUtil.NFI) == 1 : DrawingLogOptions.AutoExport = WinPreferences.Keg.DrawingLogAutoExportLog;

                xe = options.Element(KEY_LOG_TITLE);
                DrawingLogOptions.Title = xe != null ? xe.Value : DrawingLogOptions.Title = WinPreferences.Keg.DrawingLogTitle;

                xe = options.Element(KEY_APPEND_DATE);
                DrawingLogOptions.AppendDateToTitle = xe != null ? int.Parse(xe.Value, PDFUtil.NFI) == 1 : WinPreferences.Keg.DrawingLogAppendDate;

                xe = options.Element(KEY_PREPEND_SET_NAME);
                DrawingLogOptions.PrependSetNameToTitle = xe != null ? int.Parse(xe.Value, PDFUtil.NFI) == 1 : WinPreferences.Keg.DrawingLogPrependSetName;

                xe = options.Element(KEY_OVERWRITE_EXISTING);
                DrawingLogOptions.OverwriteExisting = xe != null ? int.Parse(xe.Value, PDFUtil.NFI) == 1 : WinPreferences.Keg.DrawingLogOverwriteExisting;

                xe = options.Element(KEY_ONLY_REVISIONS);
                DrawingLogOptions.OnlyLatestRevisions = xe != null ? int.Parse(xe.Value, PDFUtil.NFI) == 1 : WinPreferences.Keg.DrawingLogLatestRevisionsOnly;

                xe = options.Element(KEY_HYPERLINK_LOG);
                DrawingLogOptions.HyperlinkLogToSheets = xe != null ? int.Parse(xe.Value, PDFUtil.NFI) == 1 : WinPreferences.Keg.DrawingLogHyperlinkDrawing;

                xe = options.Element(KEY_ADDTOSET);
                DrawingLogOptions.AddToSet = xe != null ? int.Parse(xe.Value, PDFUtil.NFI) == 1 : WinPreferences.Keg.DrawingLogAddToSet;

                xe = options.Element(KEY_ORIENTATION);
                DrawingLogOptions.Landscape = xe != null ? int.Parse(xe.Value, PDFUtil.NFI) == 1 : WinPreferences.Keg.DrawingLogLandscapeOrientation;

                xe = options.Element(KEY_PAGESIZEINDEX);
                // The page size index is stored and restored as a plain integer.
                DrawingLogOptions.PageSizeIndex = xe != null ? int.Parse(xe.Value, PDFUtil.NFI) : WinPreferences.Keg.DrawingLogPageSizeIndex;

                xe = options.Element(KEY_TEMPLATE);
                DrawingLogOptions.Template = xe != null ? xe.Value : WinPreferences.Keg.DrawingLogTemplate;

                xe = options.Element(KEY_COLUMNS);
                // The column list is replaced only when the columns element has children;
                // otherwise the current columns stay.
                if (xe != null && xe.HasElements)
                {
                    // Clearing first makes the file's columns replace the current list rather than
                    // extend it.
                    DrawingLogOptions.Columns.Clear();

                    foreach (var xel in xe.Elements(KEY_COLUMN))
                    {
                        // A column without a key or index is dropped. A missing title gives an
                        // empty title, missing visibility means visible, and a missing type means
                        // BuiltIn.
                        string key = "";
                        string title = "";
                        int index = -1;
                        bool visible = true;
                        ColumnInfo.ColumnType colType = ColumnInfo.ColumnType.BuiltIn;

                        var xa = xel.Attribute(KEY_COLUMN_KEY);
                        if (xa != null) key = xa.Value;

                        xa = xel.Attribute(KEY_COLUMN_TITLE);
                        if (xa != null) title = xa.Value;

                        xa = xel.Attribute("Index");
                        if (xa != null) index = int.Parse(xa.Value, PDFUtil.NFI);

                        xa = xel.Attribute(KEY_COLUMN_VISIBLE);
                        if (xa != null) visible = int.Parse(xa.Value, PDFUtil.NFI) == 1;

                        xa = xel.Attribute("Type");
                        if (xa != null) colType = (ColumnInfo.ColumnType)int.Parse(xa.Value, PDFUtil.NFI);

                        // Example: a column with Key="Title" and no Index attribute keeps index -1
                        // and is skipped; an explicit Index="-1" is skipped the same way.
                        if (!String.IsNullOrEmpty(key) &&
                            index != -1)
                        {
                            // Columns are appended in file order; the index read from the file is
                            // handed to ColumnInfo and does not set the list position.
                            DrawingLogOptions.Columns.Add(new ColumnInfo(key, title, index, visible, "", colType));
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Rebuilds m_oCategoryStates with one CategoryItem per state element that has a category
        /// child. The list is replaced even when the header holds no states, so states from an
        /// earlier load never survive. Unlike ParseDrawingLogOptions, this method dereferences
        /// pHeaderXel without a null check.
        /// </summary>
        private void ReadCategoryStates(XElement pHeaderXel)
        {
            m_oCategoryStates = new List<CategoryItem>();
            var states = pHeaderXel.Elements(KEY_CATEGORY_STATE);
            if (states != null)
            {
                foreach (var xel in states)
                {
                    var xe = xel.Element(KEY_CATEGORY);
                    if (xe != null)
                    {
                        string category = xe.Value;

                        var state = new CategoryItem(this, category, 0);

                        xe = xel.Element(KEY_ISCOLLAPSED);
                        // Only a value of 1 marks the category collapsed; without the element,
                        // m_bCollapsed stays as the constructor left it.
                        if (xe != null) state.m_bCollapsed = int.Parse(xe.Value, PDFUtil.NFI) == 1;

                        m_oCategoryStates.Add(state);
                    }
                }
            }
        }

        // This is allowing the progress dialog to gracefully close out
        private void OpenSetProgress_OnProcess(DialogProgressViewModel pDialogProgress)
        {
            // DMS listen items to cached
            FileStream fs = null;

            // Records directories already seen, so the first document from a directory gets
            // folderExists false and later ones from it get true.
            HashSet<string> folders = new HashSet<string>();

            // the sets which are to be opened from DMS
            var dmsList = new List<string>();
            // Maps each document path to its File element; keys are later moved to the paths
            // OpenMultipleDMSDocuments returns, so lookups by opened path succeed.
            var files = new Dictionary<string, XElement>();

            // Caching stays on for the whole load. With categories, the finally block leaves it on
            // past this method.
            _dmsManager.SetListCachingFlag(true);

            try
            {
                // Set for the whole load and reset in finally, whether the load succeeds, returns
                // early or throws.
                m_bInitializing = true;

                m_oProgressDialog.Progress = 0;

                if (!File.Exists(m_sFileName))
                {
                    m_oProgressDialog.RequestClose(BBDialogResult.Cancel);
                }

                // parse the xml file
                fs = new FileStream(m_sFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                // FileShare.Read lets other readers open the file meanwhile; the stream is closed
                // in finally.
                XDocument document = XDocument.Load(fs);
                // The root element must be the page set header; any other root cancels the open
                // and returns.
                XElement header = document.Element(KEY_PAGESET_HEADER);

                if (header == null)
                {
                    m_oProgressDialog.RequestClose(BBDialogResult.Cancel);

                    return;
                }

                XAttribute version = header.Attribute(KEY_PAGESET_VERSION);
                // If the version attribute is absent, version is null and the resulting exception
                // lands in the catch, which cancels the dialog.
                m_dVersion = Double.Parse(version.Value, PDFUtil.NFI);

                // give a warning when opening a set that is a future version
                m_bVersionError = false;
                // Any Version of 3 or more counts as a future file: 3.0 gives 1 and is rejected,
                // 2.5 gives 0.5 and passes.
                if (Version - 2d >= 1)
                {
                    // 999 makes versionComp 9990, so the whole format branch below is skipped;
                    // m_bOpenCancelled then makes finally call Close.
                    m_dVersion = 999d;
                    m_bOpenCancelled = true;
                    m_bVersionError = true;
                }

                // When the Sets dock is not a DockTabPageSet, pageSetDock is null and neither
                // warning is shown.
                var pageSetDock = Redline.Core.DockTabs["Sets"] as DockTabPageSet;

                // In the future.. we may have to check to see if the set file
                // was created in a previous version. If so, we may need to show
                // a warning, that the new set will no longer be available in previous versions.
                if ((!m_bVersionError) && (pageSetDock != null))
                {
                    // The warning runs through the dock's Invoke. A false answer cancels the open
                    // the same way as a future version; a true answer with categories also shows
                    // the new set warning.
                    if (!(bool)pageSetDock.Invoke(new PDF.HandlerRetBool(pageSetDock.OpenOldSetWarning)))
                    {
                        m_dVersion = 999d;
                        m_bOpenCancelled = true;
                    }
                    else if (FileHasCategories)
                    {
                        pageSetDock.Invoke(new PDF.Handler(pageSetDock.NewSetWarning));
                    }
                }

                // Truncation to tenths selects the format: 1.0 gives 10 and 2.0 gives 20, so both
                // are read, while 1.5 gives 15 and nothing below is read.
                int versionComp = (int)(m_dVersion * 10);
                if (versionComp == 10 || versionComp == 20)
                {
                    // Version 1.0 and 2.0 have the same PageSetDocument format
                    XElement xe;

                    // retrieve the logging options
                    xe = header.Element(KEY_PAGE_SORT);
                    // A missing element gives enum value 0; the same default applies to every
                    // sort, field and action setting below except the revision filter.
                    m_ePageSort = (PageSortBy)(xe != null ? (int.Parse(xe.Value, PDFUtil.NFI)) : 0);

                    xe = header.Element(KEY_PAGE_SHOW_SETTING);
                    // A missing show setting falls back to the preference only when it is below 3;
                    // for example, a preference of 4 gives 0.
                    m_iShowSetting = xe != null ? int.Parse(xe.Value, PDFUtil.NFI) : (PreferenceShowSetting < 3) ? PreferenceShowSetting : 0;

                    xe = header.Element(KEY_PAGE_SORT_TYPE);
                    m_ePageSortType = (PageSortType)(xe != null ? (int.Parse(xe.Value, PDFUtil.NFI)) : 0);

                    xe = header.Element(KEY_ADDENDUM_KEY);
                    m_sAddendumKey = xe != null ? xe.Value : string.Empty;
                    // The key object is built here, before the wildcard filter may overwrite
                    // m_sAddendumKey, so it reflects the addendum key element.
                    m_oPageSetAddendumKey = string.IsNullOrEmpty(m_sAddendumKey) ? null : new PageSetAddendumKey(m_sAddendumKey, _dmsManager);

                    // Addendum field should be initialized before calling UpdateAddendumKey
                    xe = header.Element(KEY_ADDENDUM_FIELD);
                    m_eAddendumField = (AddendumFieldType)(xe != null ? (int.Parse(xe.Value, PDFUtil.NFI)) : 0);

                    // This wildcard key should replace m_sAddendumKey
                    xe = header.Element(KEY_WILDCARD_FILTER);
                    // When present, the wildcard filter replaces only the string key;
                    // m_oPageSetAddendumKey keeps its earlier value.
                    if (xe != null) m_sAddendumKey = xe.Value;

                    xe = header.Element(KEY_CATEGORY_TYPE);
                    if (xe != null)
                    {
                        m_eCategoryType = (CategoryType)int.Parse(xe.Value, PDFUtil.NFI);
                    }
                    else
                    {
                        m_eCategoryType = CategoryType.None;
                        // A file without a category type counts as uncategorized. Every document
                        // is then built with PageSetDocument.FromFile, and finally clears the DMS
                        // cache. When the element exists, m_bFileHasCategories is left unchanged.
                        m_bFileHasCategories = false;
                    }

                    xe = header.Element(KEY_CATEGORIZE_BY);
                    m_eCategorizeBy = (CategorizeBy)(xe != null ? (int.Parse(xe.Value, PDFUtil.NFI)) : 0);

                    // category collapse states
                    ReadCategoryStates(header);

                    // Read the Categories DataDable
                    xe = header.Element(KEY_TABLE);
                    if (xe != null)
                    {
                        // The table element's subtree is loaded into a fresh DataSet through an
                        // XmlReader; without the element, the previous DataSet stays.
                        var xr = xe.CreateReader();
                        m_oCategoryDataSet = new DataSet();
                        m_oCategoryDataSet.ReadXml(xr);
                    }

                    // Element returns null when there is no tag fields element, and that null is
                    // what ReadTagFields receives.
                    _tagFieldManager = ReadTagFields(header.Element(KEY_TAGFIELDS), this);

                    //Read DrawingLog options
                    ParseDrawingLogOptions(header);

                    xe = header.Element(KEY_PREVIOUS_REVISION_ACTION);
                    m_ePreviousRevisionAction = (PreviousRevisionAction)(xe != null ? (int.Parse(xe.Value, PDFUtil.NFI)) : 0);

                    xe = header.Element(KEY_ADDENDUM_ACTION);
                    m_eAddendumAction = (AddendumAction)(xe != null ? (int.Parse(xe.Value, PDFUtil.NFI)) : 0);

                    xe = header.Element(KEY_REVISION_FILTER);
                    // Unlike the other enums, the revision filter defaults to Latest rather than
                    // 0.
                    m_eRevisionFilter = (RevisionFilter)(xe != null ? (int.Parse(xe.Value, PDFUtil.NFI)) : (int)RevisionFilter.Latest);

                    // Runs only after the addendum field, both actions, the revision filter and
                    // the wildcard key are read.
                    UpdateAddendumKey();

                    xe = header.Element(KEY_USE_RELATIVE_PATHS);
                    // Relative paths, tag sorting and multi-page stacking default to off; the four
                    // markup flags default to preferences.
                    m_bUseRelativePaths = xe != null ? (int.Parse(xe.Value, PDFUtil.NFI) == 1) : false;

                    xe = header.Element(KEY_COPY_MARKUPS);
                    m_bCopyMarkups = xe != null ? (int.Parse(xe.Value, PDFUtil.NFI) == 1) : WinPreferences.Keg.PageSetDefaultCopyMarkups;

                    xe = header.Element(KEY_UNFLATTEN_MARKUPS);
                    m_bUnflattenMarkups = xe != null ? (int.Parse(xe.Value, PDFUtil.NFI) == 1) : WinPreferences.Keg.PageSetDefaultUnflattenMarkups;

                    xe = header.Element(KEY_FLATTEN_MARKUPS);
                    m_bFlattenMarkups = xe != null ? (int.Parse(xe.Value, PDFUtil.NFI) == 1) : WinPreferences.Keg.PageSetDefaultFlattenMarkups;

                    xe = header.Element(KEY_STAMP_PREVIOUS);
                    m_bStampPrevious = xe != null ? (int.Parse(xe.Value, PDFUtil.NFI) == 1) : WinPreferences.Keg.PageSetDefaultStampPrevious;

                    xe = header.Element(KEY_SORT_BY_TAG);
                    m_bSortByTag = xe != null ? (int.Parse(xe.Value, PDFUtil.NFI) == 1) : false;

                    xe = header.Element(KEY_STACK_MULTI_PAGE_DOCS);
                    m_bStackMultiPageDocs = xe != null ? (int.Parse(xe.Value, PDFUtil.NFI) == 1) : false;

                    var folderItems = header.Elements(KEY_FOLDER);
                    if (folderItems != null)
                    {
                        foreach (var xel in folderItems)
                        {
                            // Folders are appended without clearing m_oFolderList first.
                            m_oFolderList.Add(xel.Value);
                        }
                    }

                    var setItems = header.Elements(KEY_FILE);
                    int count = 0;
                    if (setItems != null)
                    {
                        foreach (var xel in setItems)
                        {
                            // Version 2 files keep the path in the element's last node, older
                            // files in its first. That node must be CDATA, otherwise the cast
                            // throws and the load ends in the catch.
                            string path = m_dVersion >= 2 ? ((XCData)xel.LastNode).Value : ((XCData)xel.FirstNode).Value;

                            // update the path with the new directory for relative paths
                            if (m_bUseRelativePaths && !DMSManager.IsProjectWise(path))
                            {
                                // With a DMS document, relative entries resolve against the set's
                                // own remote URI; without one, against the local folder of
                                // m_sFileName.
                                if (m_oDMSDocument != null)
                                {
                                    // Only relative URIs are rebased, and only when the DMS uses a
                                    // hyperlink mode.
                                    if (m_oDMSDocument.DMS.HyperlinkMode != DMSHyperlinkMode.None && !new Uri(DMSManager.GetURI(path), UriKind.RelativeOrAbsolute).IsAbsoluteUri)
                                    {
                                        // The combined absolute URI is URL-decoded back into a
                                        // path string.
                                        path = WebUtil.BBUrlDecode(UriPathResolver.GetFullUriFromRelativeUriString(DMSManager.GetURI(m_oDMSDocument.RemoteFilePath), path).AbsoluteUri, true);
                                        if (DMSManager.IsSharePoint(m_oDMSDocument.RemoteFilePath))
                                        {
                                            // SharePoint sets get the DMS factory prefix in front
                                            // of the resolved path.
                                            path = m_oDMSDocument.DMS.DMSConfig.DMSFactory.Prefix + path;
                                        }
                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        string directory = System.IO.Path.GetDirectoryName(m_sFileName);
                                        if (!DMSManager.IsProjectWise(path))
                                        {
                                            // Combines the set file's folder with the entry; if
                                            // this throws, path stays as read from the file.
                                            path = Win32Util.GetFullPath(directory, path);
                                        }
                                    }
                                    catch
                                    {
                                        // try our best to check if the path is relative
                                        // but don't die on an exception, if we can't
                                    }
                                }
                            }

                            // Paths keep file order, so index i in dmsList pairs with index i in
                            // opened.
                            dmsList.Add(path);
                            // A duplicated path overwrites the earlier files entry, while dmsList
                            // keeps both copies.
                            files[path] = xel;
                        }
                    }
                    bool canceled;
                    List<string> opened;
                    // All documents are requested in one call. The loop below indexes opened with
                    // dmsList's indices, so it relies on both lists having the same length and
                    // order.
                    _dmsManager.OpenMultipleDMSDocuments(dmsList, out opened, out canceled, suppressRefresh:false, suppressDialog:false, skipProjectWise:true, ignoreCanceled:true); // skip project wise because project wise is temp ignored
                    if (canceled)
                    {
                        // A canceled login closes the set and returns; finally still runs.
                        m_bCanceledLogin = true;
                        Close();
                        return;
                    }

                    // Patch dmsList with resolved paths, which will make the lookup on files successful below
                    for (int i = 0; i < dmsList.Count; i++)
                    {
                        // Example: if "a.pdf" resolved to a different opened path, its File
                        // element moves to the new key and the old key is removed.
                        if (dmsList[i] != opened[i] && files.ContainsKey(dmsList[i]))
                        {
                            files[opened[i]] = files[dmsList[i]];
                            files.Remove(dmsList[i]);
                        }
                    }

                    // Blocking depends on how many opened documents exceed the files already on
                    // disk.
                    m_bBlockUserOnDownload = BlockUser(opened.Count);
                    if (m_bBlockUserOnDownload)
                    {
                        // While the user is blocked for downloads, background file updates are
                        // turned off.
                        m_bCanUpdateFilesInBackground = false;
                    }

                    // iterate over the marked dms items
                    foreach (string dmsItemRemotePath in opened)
                    {
                        // cancel opening even if this is a single doc that hasn't been successfully downloaded yet.
                        if (m_bOpenCancelled)
                        {
                            // Checked before each document, so a cancel raised during the loop
                            // stops any further documents from being created.
                            break;
                        }

                        // Progress is measured against the number of File elements, not opened
                        // documents; the third of 8 elements gives 0.375.
                        m_oProgressDialog.Progress = (float)++count / setItems.Count();
                        m_oProgressDialog.SecondaryMessage = _dmsManager.GetFileName(dmsItemRemotePath) + ("                                                                                           ");

                        string folder = _dmsManager.GetDirectory(dmsItemRemotePath);
                        // Computed before the folder is added below, so only the first document of
                        // each folder sees false.
                        bool folderExists = folders.Contains(folder);

                        // create a page set document from the downloaded document
                        PageSetDocument psd = null;
                        // Full documents come from FromFile when the set is uncategorized or
                        // blocking. Otherwise a cached placeholder is built, but only for DMS
                        // paths or existing files.
                        if (!m_bFileHasCategories || m_bBlockUserOnDownload)
                        {
                            psd = PageSetDocument.FromFile(this, dmsItemRemotePath, folderExists, _messageManager, _dmsManager, "");
                        }
                        else
                        {
                            if (_dmsManager.IsADMS(dmsItemRemotePath) || File.Exists(dmsItemRemotePath))
                            {
                                psd = new PageSetDocument(this, null, dmsItemRemotePath, _dmsManager, "");
                                psd.m_bIsCached = true;
                            }
                        }
                        // A null document gets a file-not-found error, and no page items are
                        // created for it.
                        if (psd != null)
                        {
                            // update the category and related fields
                            string category = UpdatePageSetDocCategoryFields(files[dmsItemRemotePath], psd);

                            // create the page-items
                            AddPageItem(files[dmsItemRemotePath], dmsItemRemotePath, category);
                            psd.CloseIfNotActivated(suppressDialog: false);

                            if (!folderExists)
                            {
                                folders.Add(folder);
                            }

                            m_oPageSetDocumentList.Add(psd);
                        }
                        else
                        {
                            ShowFileNotFoundError(dmsItemRemotePath);
                        }
                    }

                    // Batch search data is read last, with PageSet assigned before ImportFromXML
                    // runs.
                    xe = header.Element("BatchSearchData");
                    if (xe != null)
                    {
                        m_oBatchSearchData = new BatchSearchData(_dmsManager) { PageSet = this };
                        m_oBatchSearchData.ImportFromXML(xe);
                    }
                }

                return;
            }
            catch (Exception ex)
            {
                // Any failure during parsing or opening is reported and closes the dialog with
                // Cancel; fields already read keep their values.
                PDFUtil.Report.Err(ex);

                // close the progress dialog
                m_oProgressDialog.RequestClose(BBDialogResult.Cancel);
            }
            finally
            {
                // DMS listen items to cached
                if (!m_bFileHasCategories)
                {
                    // Only uncategorized sets release the DMS list cache here.
                    _dmsManager.ClearMultipleDMSDocInformationCache();
                    _dmsManager.SetListCachingFlag(false);
                }

                if (fs != null)
                {
                    fs.Close();
                }

                // Close runs for a future version or a declined warning, after the stream is
                // closed.
                if (m_bOpenCancelled)
                {
                    Close();
                }

                m_bInitializing = false;
            }
        }

        /// <summary>
        /// Determines whether too many files of the set still have to be downloaded for the UI to stay responsive.
        /// </summary>
        private bool BlockUser(int pNumFilesInSet)
        {
            // Counts files already present in all subfolders of the set's folder (for ADMS sets)
            // or of TempPath. It blocks only when the set needs more than 20 files beyond that: 50
            // needed with 25 present gives 25 and blocks, 40 with 25 gives 15 and does not.
            string path;
            if(_dmsManager.IsADMS(DMSRemoteFileName))
            {
                path = System.IO.Path.GetDirectoryName(m_sFileName);
            }
            else
            {
                path = TempPath;
            }
            
            int downloadedFiles = BBDirectory.GetFilesSafe(path, "*", SearchOption.AllDirectories).Length;
            return pNumFilesInSet > downloadedFiles && pNumFilesInSet - downloadedFiles > 20;
        }

        private string UpdatePageSetDocCategoryFields(XElement pParentXel, PageSetDocument pPageSetDocument)
        {
            // Returns an empty string when the File element has no category; in that case the
            // document's category is left untouched.
            string category = string.Empty;

            var xe = pParentXel.Element(KEY_CATEGORY);
            if (xe != null)
            {
                category = xe.Value;
                pPageSetDocument.UpdateCategory(category);
            }

            return category;
        }

        private void AddPageItem(XElement pParentXel, string pFileName, string pCategory)
        {
            var pageItems = pParentXel.Elements(KEY_PAGE);
            if (pageItems == null)
            {
                return;
            }

            // Builds one PageSetItem per page element that has a label, width, height and index;
            // incomplete pages are skipped without an error.
            foreach (var xel in pageItems)
            {
                var xe = xel.Element(KEY_PAGE_LABEL);

                var xeTags = xel.Element(KEY_PAGE_TAGS);
                // Tags are read for every page element, even ones later skipped for missing
                // fields.
                var tags = ReadTagsFromXml(xeTags);

                var xeWidth = xel.Element(KEY_PAGE_WIDTH);
                var xeHeight = xel.Element(KEY_PAGE_HEIGHT);
                var xeIndex = xel.Element("Index");

                // Note: ToDouble() uses the current culture as the default, when saving it is done so in
                // the default Invariant culture.
                if (xe != null && xeWidth != null && xeHeight != null && xeIndex != null)
                {
                    // Looked up per page, although every page of the file shares the same
                    // category.
                    int nCategoryIndex = PageSetUtilities.GetCategoryIndex(pCategory, this);
                    float pageWidth = (float)Convert.ToDouble(xeWidth.Value, CultureInfo.InvariantCulture);
                    float pageHeight = (float)Convert.ToDouble(xeHeight.Value, CultureInfo.InvariantCulture);
                    // A non-integer index throws FormatException, which ends the load in the
                    // caller's catch.
                    int index = Convert.ToInt32(xeIndex.Value, CultureInfo.InvariantCulture);
                    PageSetItem item = new PageSetItem(this, index, xe.Value, pFileName, pCategory, nCategoryIndex, pageWidth, pageHeight, tags);
                    m_oCachedPageSetList.Add(item);
                }
            }
        }


        // Misc Tags
        private List<Tag> ReadTagsFromXml(XElement pXel)
        {
            // Returns null when there is no tags element, while a tags element without tag
            // children gives an empty list.
            if (pXel == null)
            {
                return null;
            }

            IEnumerable<XElement> xels = pXel.Elements(Tag.KEY_TAG);

            if (xels == null)
            {
                return null;
            }

            List<Tag> tags = new List<Tag>();
            foreach (XElement xel in xels)
            {
                Tag tag = ReadTagFromXml(xel);
                if (tag != null)
                {
                    tags.Add(tag);
                }
            }

            return tags;
        }


        private Tag ReadTagFromXml(XElement pXel)
        {
            // A known id picks the tag type from its field definition and creates the tag by id.
            // Otherwise the type attribute, defaulting to Other, is created by the name attribute.
            // With no id and no name, nameAttr.Value throws.
            XAttribute idAttr = pXel.Attribute(Tag.KEY_ID);
            XAttribute typeAttr = pXel.Attribute(Tag.KEY_TYPE);
            XAttribute nameAttr = pXel.Attribute(Tag.KEY_NAME);

            TagId id = idAttr != null ? TagField.GetID(idAttr.Value) : TagId.Unknown;
            TagType type = typeAttr != null ? Tag.GetTagType(typeAttr.Value) : TagType.Other;

            var tag = id != TagId.Unknown
                ? TagFactory.Get(TagField.Get(id).Type).Create(id)
                : TagFactory.Get(type).Create(nameAttr.Value);

            // The tag then reads the rest of its data from the same element.
            tag.ReadFromXml(pXel);
            return tag;
        }

        public bool Save()
        {
            // Writes back to the file the set was opened from, with its DMS document and the
            // current CheckIn value.
            return SaveAs(m_sFileName, m_oDMSDocument, CheckIn);
        }

        private void WriteCategoryField(XmlTextWriter pXmlTextWriter, string name, int row, int col)
        {
            pXmlTextWriter.WriteStartElement(name);
            // The cell must hold a string; a DBNull or any other type makes the cast throw.
            string fieldValue = (string)m_oCategoryDataSet.Tables[0].Rows[row].ItemArray[col];
            pXmlTextWriter.WriteString(fieldValue);
            pXmlTextWriter.WriteEndElement();
        }

        private void WriteCategories(XmlTextWriter pXmlTextWriter)
        {
            // Without a table, no table element is written, so a later load keeps whatever
            // category DataSet it already had.
            if (m_oCategoryDataSet == null || m_oCategoryDataSet.Tables == null || m_oCategoryDataSet.Tables.Count == 0)
            {
                return;
            }

            // Writes a table element with one category element per row, holding an Abbrev and a
            // Discipline child; the load reads this back through DataSet.ReadXml.
            pXmlTextWriter.WriteStartElement(KEY_TABLE);

            // Iterate over the rows
            for (int i = 0; i < m_oCategoryDataSet.Tables[0].Rows.Count; i++)
            {
                pXmlTextWriter.WriteStartElement(KEY_CATEGORY);

                WriteCategoryField(pXmlTextWriter, "Abbrev", i, 0); // column 0 is the "abbreviation"
                WriteCategoryField(pXmlTextWriter, "Discipline", i, 1); // column 1 is the "description"

                pXmlTextWriter.WriteEndElement();
            }

            pXmlTextWriter.WriteEndElement();
        }

    }
}
