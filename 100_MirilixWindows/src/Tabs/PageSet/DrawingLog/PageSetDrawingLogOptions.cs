/*
 * Holds the settings for exporting a page set's drawing log and turns them into an output path and
 * a column list. The constructor loads every option from the stored Windows preferences and picks
 * a starting folder. Assigning that folder through FilePath also asks the DMS manager for a folder
 * object, and whether one comes back decides how FileName joins the path. DoInitializeColumns
 * merges the tags found on the set's pages and a fixed group of built-in columns into the existing
 * list, so repeated calls update the list rather than rebuild it. FileName combines the folder,
 * FormattedTitle, an optional instance suffix and the extension that follows SaveAsType.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Mirilix.Core.Localization;

using DradeZa;
using DradeZa.Tags;
using Mirilix.Windows.Dependencies;
using Mirilix.Framework.Dependencies;
using Mirilix.Framework.DMS;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.DMS;
using Mirilix.Framework.Tabs.PageSet;

namespace Mirilix.Windows.Tabs.PageSet.DrawingLog
{
    public class PageSetDrawingLogOptions
    {
        private PageSetBEXFile _pageSetDocument;
        private DrawingLogExportType _saveAsType;
        private string _filePath;
        private string _ext;
        private bool _autoExport;
        private string _title;
        private bool _appendDateToTitle;
        /// <summary>
        /// A value of -1 means no instance suffix is added to FileName. Any other value is appended
        /// as "_N" unless OverwriteExisting is set.
        /// </summary>
        private int _uniqueInstance = -1;
        private bool _overwriteExisting;
        private bool _onlyLatestRevisions;
        /// <summary>
        /// These initial values are replaced by the preference values in the constructor. They only
        /// show the field defaults.
        /// </summary>
        private bool _openDocument = true;
        private bool _prependSetNameToTitle = true;
        private int _pageSizeIndex;
        private string _template;
        private bool _hyperlinkLogToSheets = true;
        private bool _addToSet = true;
        private bool _landscape = true;
        /// <summary>
        /// Column order is carried by each ColumnInfo.Index, not by list position. New entries are
        /// appended at the end while keeping the next free index.
        /// </summary>
        private List<ColumnInfo> _columnNames = new List<ColumnInfo>();
        /// <summary>
        /// This manager is used by the FilePath setter, so it must be assigned before FilePath is
        /// first set.
        /// </summary>
        private readonly IWinDMSManager _dmsManager;
        /// <summary>
        /// This stays null when the current FilePath is not a DMS location. IsDMSLocation and the
        /// path joining in FileName depend on that.
        /// </summary>
        private ADMSFolder _dmsDocument;


        public PageSetDrawingLogOptions(PageSetBEXFile pPageSetDocument, IWinDMSManager dmsManager)
        {
            _dmsManager = dmsManager;
            _pageSetDocument = pPageSetDocument;
            // The export type must be set before GetExtension runs, because GetExtension reads
            // _saveAsType.
            _saveAsType = (DrawingLogExportType)WinPreferences.Keg.DrawingLogExportType;
            _ext = GetExtension();
            _openDocument = WinPreferences.Keg.DrawingLogShouldOpenDocument;
            _autoExport = WinPreferences.Keg.DrawingLogAutoExportLog;
            _title = WinPreferences.Keg.DrawingLogTitle;
            _appendDateToTitle = WinPreferences.Keg.DrawingLogAppendDate;
            _prependSetNameToTitle = WinPreferences.Keg.DrawingLogPrependSetName;
            _overwriteExisting = WinPreferences.Keg.DrawingLogOverwriteExisting;
            _onlyLatestRevisions = WinPreferences.Keg.DrawingLogLatestRevisionsOnly;
            _hyperlinkLogToSheets = WinPreferences.Keg.DrawingLogHyperlinkDrawing;
            _addToSet = WinPreferences.Keg.DrawingLogAddToSet;
            _landscape = WinPreferences.Keg.DrawingLogLandscapeOrientation;
            _pageSizeIndex = WinPreferences.Keg.DrawingLogPageSizeIndex;
            _template = WinPreferences.Keg.DrawingLogTemplate;

            string dir = null;
            // For a set stored in a DMS, the starting folder is its remote path cut just before
            // the first occurrence of the local file name. For example, remote
            // "\Projects\A\set.bex" with file "set.bex" gives "\Projects\A\". If the name is not
            // found, the whole remote path is kept.
            if (_pageSetDocument != null && !string.IsNullOrEmpty(_pageSetDocument.DMSRemoteFileName))
            {
                string fileName = System.IO.Path.GetFileName(_pageSetDocument.FileName);
                dir = _pageSetDocument.DMSRemoteFileName;
                int index = dir.IndexOf(fileName);
                if (index != -1)
                {
                    dir = dir.Substring(0, index);
                }
            }
            else
            {
                dir = APreferences.Keg.InitialOpenDirectory;
            }

            // An empty result or a bare root backslash falls back to the user's Personal
            // (documents) folder.
            if (string.IsNullOrEmpty(dir) || dir == "\\")
                dir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            // The folder is assigned through the property, not the field, so that _dmsDocument is
            // created for it at the same time.
            FilePath = dir;
        }

        /// <summary>
        /// Requires a non-null page set, because it is dereferenced immediately. Progress is
        /// reported to the dialog as a fraction from 0 to 1 while the pages are scanned. Existing
        /// columns keep their indexes and visibility; only missing columns are added and stale tag
        /// columns are dropped.
        /// </summary>
        public void DoInitializeColumns(DialogProgressViewModel pDialogProgress)
        {
            // New columns get indexes that continue after the existing count or the highest
            // existing index, whichever is larger. With 5 columns indexed 0 to 4, the first added
            // one gets index 5.
            int numberOfColumns = _columnNames.Count == 0 ? 0 : Math.Max(_columnNames.Count, _columnNames.Max((ColumnInfo c) => c.Index) + 1);
            if (_pageSetDocument.PageSetItemList != null)
            {
                List<string> docInfoTags = new List<string>();
                Dictionary<string, string> TagDict = new Dictionary<string, string>();

                //populate a dictionary using  key-field to get a list of all available tags
                int currentNumberOfItems = 0;
                // Category entries carry no page and are skipped, but they still count toward
                // progress.
                foreach (PageSetItem page in _pageSetDocument.PageSetItemList)
                {
                    if (!page.IsCategoryItem())
                    {
                        Page document = page.Page;
                        if (document != null)
                        {
                            foreach (Tag tag in document.Tags)
                            {
                                // Keys are deduplicated by the dictionary. When pages disagree on
                                // the field name for a key, the last page scanned wins.
                                TagDict[tag.Key] = tag.FieldName;
                            }
                        }
                    }
                    // Progress goes up by 1/Count per item, so with 4 items it reads 0.25, 0.5,
                    // 0.75 and 1.0. The loop body only runs when Count is at least 1, so no
                    // division by zero occurs.
                    pDialogProgress.Progress = (++currentNumberOfItems) * (1.0f / _pageSetDocument.PageSetItemList.Count);
                }
                
                foreach (string docInfoTag in docInfoTags)
                {
                    if (_columnNames.FirstOrDefault((ColumnInfo c) => { return c.Key == docInfoTag; }) == null)
                    {
                        _columnNames.Add(new ColumnInfo(docInfoTag, numberOfColumns++, true, "", ColumnInfo.ColumnType.DocInfo));
                    }
                }

                // make a list of current tag names	
                var currentTags = (from c in _columnNames where c.Type == ColumnInfo.ColumnType.Tag select c).ToList();

                //add new tags that were not in the current dictionary
                foreach (KeyValuePair<string, string> entry in TagDict)
                {
                    // The match is by Key against columns of every type. A tag whose key equals an
                    // existing built-in or doc-info key is treated as already present and gets no
                    // separate column.
                    ColumnInfo col = _columnNames.FirstOrDefault((ColumnInfo c) => { return c.Key == entry.Key; });
                    if (col == null)
                        _columnNames.Add(new ColumnInfo(entry.Key, entry.Value, numberOfColumns++, true, "", ColumnInfo.ColumnType.Tag));
                    else
                        currentTags.Remove(col);

                }

                //remove tags that are no longer available
                if (currentTags != null && currentTags.Count > 0)
                {
                    foreach (ColumnInfo info in currentTags)
                    {
                        _columnNames.Remove(info);
                    }
                }

                // Each built-in column is added only when no column has its key. Keys are the
                // current translated strings, and the order of these checks sets the indexes given
                // to newly added built-ins.
                if (_columnNames.Count((ColumnInfo c) => { return c.Key == CoreLoc.Translated.StrSuperseded; }) == 0)
                {
                    _columnNames.Add(new ColumnInfo(CoreLoc.Translated.StrSuperseded, numberOfColumns++, true, "", ColumnInfo.ColumnType.BuiltIn));
                }
                if (_columnNames.Count((ColumnInfo c) => { return c.Key == CoreLoc.Translated.StrAutoCompleteCategoryLabel; }) == 0)
                {
                    _columnNames.Add(new ColumnInfo(CoreLoc.Translated.StrAutoCompleteCategoryLabel, numberOfColumns++, true, "", ColumnInfo.ColumnType.BuiltIn));
                }
                if (_columnNames.Count((ColumnInfo c) => { return c.Key == CoreLoc.Translated.StrFileName; }) == 0)
                {
                    _columnNames.Add(new ColumnInfo(CoreLoc.Translated.StrFileName, numberOfColumns++, true, "", ColumnInfo.ColumnType.BuiltIn));
                }
                if (_columnNames.Count((ColumnInfo c) => { return c.Key == CoreLoc.Translated.StrCategory; }) == 0)
                {
                    _columnNames.Add(new ColumnInfo(CoreLoc.Translated.StrCategory, numberOfColumns++, true, "", ColumnInfo.ColumnType.BuiltIn));
                }
                if (_columnNames.Count((ColumnInfo c) => { return c.Key == CoreLoc.Translated.StrSetNameColumnName; }) == 0)
                {
                    _columnNames.Add(new ColumnInfo(CoreLoc.Translated.StrSetNameColumnName, numberOfColumns++, true, "", ColumnInfo.ColumnType.BuiltIn));
                }
                if (_columnNames.Count((ColumnInfo c) => { return c.Key == CoreLoc.Translated.StrPageNumber; }) == 0)
                {
                    _columnNames.Add(new ColumnInfo(CoreLoc.Translated.StrPageNumber, numberOfColumns++, true, "", ColumnInfo.ColumnType.BuiltIn));
                }
                if (_columnNames.Count((ColumnInfo c) => { return c.Key == CoreLoc.Translated.StrFilePathColumnName; }) == 0)
                {
                    _columnNames.Add(new ColumnInfo(CoreLoc.Translated.StrFilePathColumnName, numberOfColumns++, true, "", ColumnInfo.ColumnType.BuiltIn));
                }

            }

        }

        /// <summary>
        /// Types outside the three listed cases keep the ".xlsx" default.
        /// </summary>
        private string GetExtension()
        {
            string ext = ".xlsx";
            switch (_saveAsType)
            {
                case DrawingLogExportType.XLSX: ext = ".xlsx"; break;
                case DrawingLogExportType.PDF: ext = ".pdf"; break;
                case DrawingLogExportType.CSV: ext = ".csv"; break;
            }
            return ext;
        }

        public DrawingLogExportType SaveAsType
        {
            get { return _saveAsType; }
            // The extension is recomputed on every assignment, so FileName always reflects the
            // latest export type.
            set
            {
                _saveAsType = value;
                _ext = GetExtension();
            }
        }

        public string FilePath
        {
            get { return _filePath; }
            // Every assignment replaces the DMS folder object. A plain local path can therefore
            // switch IsDMSLocation back to false.
            set
            {
                _filePath = value;
                _dmsDocument = _dmsManager.CreateDMSFolder(_filePath, false);
                
            }
        }

        public List<ColumnInfo> Columns
        {
            get { return _columnNames; }
        }

        /// <summary>
        /// Built from the folder, the title, an optional instance suffix and the extension, in that
        /// order. For example, folder "C:\Logs", title "Tower Log", instance 2, overwrite off and
        /// ".pdf" give "C:\Logs\Tower Log_2.pdf". If the formatted title is empty, the suffix and
        /// extension are attached directly to the folder string.
        /// </summary>
        public string FileName
        {
            get
            {
                string fileName = "";

                if (!string.IsNullOrEmpty(_filePath))
                {
                    fileName = _filePath;
                }

                if (!string.IsNullOrEmpty(FormattedTitle))
                {
                    // DMS paths are joined with the folder object's own combine method, because
                    // they may not follow local file-system rules.
                    if (IsDMSLocation) fileName = DMSFolder.Combine(fileName, FormattedTitle);
                    else fileName = System.IO.Path.Combine(fileName, FormattedTitle);
                }

                if (!OverwriteExisting && _uniqueInstance != -1)
                {
                    fileName = fileName + "_" + _uniqueInstance;
                }

                if (!string.IsNullOrEmpty(_ext))
                {
                    fileName += _ext;
                }

                return fileName;
            }
        }

        public PageSetBEXFile PageSetDocument
        {
            get { return _pageSetDocument; }
        }

        public bool ShouldOpenDocument
        {
            get { return _openDocument; }
            set { _openDocument = value; }
        }

        public bool AutoExport
        {
            get { return _autoExport; }
            set { _autoExport = value; }
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        /// <summary>
        /// The date is applied before the set name, and the result is trimmed. With title "Drawing
        /// Log", set file "Tower.bex" and both options on, the result is "Tower Drawing Log "
        /// followed by the date. Prepending the set name reads the page set's file name, so it
        /// needs a page set.
        /// </summary>
        public string FormattedTitle
        {
            get
            {
                string title = _title;

                if (AppendDateToTitle)
                {
                    // The current culture's short date is used, with slashes turned into dashes so
                    // the text can be part of a file name.
                    string date = DateTime.Now.ToString("d").Replace("/", "-");
                    // When the translated date placeholder appears in the title, every occurrence
                    // is replaced in place. Otherwise the date is appended after a space.
                    if (title.Contains(CoreLoc.Translated.StrDateSuffix))
                    {
                        title = title.Replace(CoreLoc.Translated.StrDateSuffix, date);
                    }
                    else
                    {
                        title = String.Format("{0} {1}", title, date);
                    }
                }
                if (PrependSetNameToTitle)
                {
                    // The set name is the page set file name without its extension. It replaces
                    // the translated prefix placeholder if present, or is placed in front followed
                    // by a space.
                    if (title.Contains(CoreLoc.Translated.StrSetNamePrefix))
                    {
                        title = title.Replace(CoreLoc.Translated.StrSetNamePrefix, System.IO.Path.GetFileNameWithoutExtension(_pageSetDocument.FileName));
                    }
                    else
                    {
                        title = String.Format("{0} {1}", System.IO.Path.GetFileNameWithoutExtension(_pageSetDocument.FileName), title);
                    }
                }
                return title.Trim();
            }
        }

        /// <summary>
        /// This property is write-only. Set it to -1 to suppress the "_N" suffix in FileName.
        /// </summary>
        public int UniqueInstance
        {
            set { _uniqueInstance = value; }
        }

        public bool AppendDateToTitle
        {
            get { return _appendDateToTitle; }
            set { _appendDateToTitle = value; }
        }

        public bool PrependSetNameToTitle
        {
            get { return _prependSetNameToTitle; }
            set { _prependSetNameToTitle = value; }
        }

        public bool OverwriteExisting
        {
            get { return _overwriteExisting; }
            set { _overwriteExisting = value; }
        }

        public bool OnlyLatestRevisions
        {
            get
            {
                return _onlyLatestRevisions;
            }
            set
            {
                _onlyLatestRevisions = value;
            }
        }

        public bool HyperlinkLogToSheets
        {
            get { return _hyperlinkLogToSheets; }
            set { _hyperlinkLogToSheets = value; }
        }

        public bool AddToSet
        {
            get { return _addToSet; }
            set { _addToSet = value; }
        }

        public bool Landscape
        {
            get { return _landscape; }
            set { _landscape = value; }
        }

        public int PageSizeIndex
        {
            get { return _pageSizeIndex; }
            set { _pageSizeIndex = value; }
        }

        public string Template
        {
            get { return _template; }
            set { _template = value; }
        }

        public bool IsDMSLocation
        {
            get
            {
                // True whenever the DMS manager returned a folder object for the current FilePath.
                return _dmsDocument != null;
            }
        }

        public ADMSFolder DMSFolder
        {
            get { return _dmsDocument; }
        }
    }

    /// <summary>
    /// Describes one log column. Key identifies it for matching during DoInitializeColumns, Title
    /// is what is shown, and Index gives its position.
    /// </summary>
    public class ColumnInfo
    {
        public enum ColumnType { BuiltIn, Tag, DocInfo };

        public string Title;
        public string Key;
        public int Index;
        public bool IsVisible;
        public string Sample;
        public ColumnType Type;

        public ColumnInfo()
        {
        }

        /// <summary>
        /// The title defaults to the key, so columns built with this constructor display their key.
        /// </summary>
        public ColumnInfo(string pKey, int pIndex, bool pIsVisible, string pSample, ColumnType pColumnType = ColumnType.BuiltIn)
        {
            Key = pKey;
            Title = pKey;
            Index = pIndex;
            IsVisible = pIsVisible;
            Sample = pSample;
            Type = pColumnType;
        }

        public ColumnInfo(string pKey, string pTitle, int pIndex, bool pIsVisible, string pSample, ColumnType pColumnType = ColumnType.BuiltIn)
        : this(pKey, pIndex, pIsVisible, pSample, pColumnType)
        {
            // An empty or null title keeps the key set by the chained constructor as the displayed
            // title.
            if (!string.IsNullOrEmpty(pTitle))
            {
                Title = pTitle;
            }
        }
    }
}
