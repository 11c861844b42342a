/*
 * Persists one slice of application preferences through the shared Get and Set helpers: DMS logins
 * and passwords, page-insertion options, general options, units, snapping and grid, image and
 * Office export, and markup behaviour. Most properties pair a _Default getter with a property
 * whose getter passes that default to Get and whose setter writes straight back with Set under a
 * fixed key. The units, grid and snap properties instead return in-memory fields and, on
 * assignment, write both the field and the store, and some raise events so listeners can react.
 * DMS entries build per-index keys and route passwords through an encode or encrypt step, chosen
 * by two separately stored storage modes.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Eventing.Weak;
using DradeZa.Settings;
using DradeZa.Settings.Markups;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Interfaces;
using System;
using static DradeZa.PDFTypes;
using static DradeZa.PreferencesMain;

namespace DradeZa
{
    public partial class APreferences : WeakPropertyChangedNotifier, IFlagSettings, IBatchSignSettings, IDimmerSettings, IAnnotationSettings, ICompareReportSettings, IMeasurementSettings, IStudioSettings
    {
        #region File Control

        #region DMS

        /// <summary>
        /// Builds the key from the base key, OS_LABEL and the decimal index, so index 2 and index 3
        /// land under different keys. Only a setter exists for this flag in this part of the class.
        /// </summary>
        public void DMSSharePointUseLegacyAuthenticationSet(int pIndex, bool pValue)
        {
            Set(KEY_DMS_SHAREPOINT_USE_LEGACY_AUTHENTICATION + OS_LABEL + pIndex.ToString(), pValue);
        }

        public string DMSItemLoginName_Default => "";

        /// <summary>
        /// Looks up the entry for pIndex first, then the entry stored under index -1, and only then
        /// the empty default. For pIndex 4 the chain is key+OS_LABEL+"4", then key+OS_LABEL+"-1",
        /// then DMSItemLoginName_Default, so the -1 entry acts as a shared fallback for every index
        /// that has no value of its own.
        /// </summary>
        public string DMSItemLoginNameGet(int pIndex)
        {
            return Get(KEY_DMS_ITEM_LOGINNAME + OS_LABEL + pIndex.ToString(), Get(KEY_DMS_ITEM_LOGINNAME + OS_LABEL + "-1", DMSItemLoginName_Default));
        }

        /// <summary>
        /// Writes only the per-index entry. The -1 entry that DMSItemLoginNameGet falls back to
        /// changes only when pIndex is -1.
        /// </summary>
        public void DMSItemLoginNameSet(int pIndex, string pValue)
        {
            Set(KEY_DMS_ITEM_LOGINNAME + OS_LABEL + pIndex.ToString(), pValue);
        }

        public string DMSItemPassword_Default => "";

        /// <summary>
        /// Uses the same per-index, then -1, fallback chain as the login name, then turns the
        /// stored text back into the password. The decoding path follows DMSStorageModeVersionGet,
        /// not the desired mode. A value written under one mode therefore reads back correctly only
        /// while the version mode names that same mode.
        /// </summary>
        public string DMSItemPasswordGet(int pIndex)
        {
            if (DMSStorageModeVersionGet() == DMSPasswordStorageMode.ObfuscateWithSaltKey)
                return DecodePassword(Get(KEY_DMS_ITEM_PASSWORD + OS_LABEL + pIndex.ToString(), Get(KEY_DMS_ITEM_PASSWORD + OS_LABEL + "-1", DMSItemPassword_Default)));
            else
                return DecryptPassword(Get(KEY_DMS_ITEM_PASSWORD + OS_LABEL + pIndex.ToString(), Get(KEY_DMS_ITEM_PASSWORD + OS_LABEL + "-1", DMSItemPassword_Default)));
        }

        /// <summary>
        /// Chooses the encoding from DMSDesiredStorageModeGet, not from the version mode that the
        /// getter uses. After entries are written under a new desired mode,
        /// DMSStorageModeVersionSet has to record that mode, or DMSItemPasswordGet will decode them
        /// with the other routine.
        /// </summary>
        public void DMSItemPasswordSet(int pIndex, string pValue)
        {
            if (DMSDesiredStorageModeGet() == DMSPasswordStorageMode.ObfuscateWithSaltKey)
                Set(KEY_DMS_ITEM_PASSWORD + OS_LABEL + pIndex.ToString(), EncodePassword(pValue));
            else
                Set(KEY_DMS_ITEM_PASSWORD + OS_LABEL + pIndex.ToString(), EncryptPassword(pValue));
        }

        /// <summary>
        /// Reads one fixed key with no index. The fallback argument reads that same key again, so
        /// when nothing is stored the empty string is what reaches the decoding step. As for item
        /// passwords, the stored version mode chooses between DecodePassword and DecryptPassword.
        /// </summary>
        public string DMSSessionUserPasswordGet()
        {
            if (DMSStorageModeVersionGet() == DMSPasswordStorageMode.ObfuscateWithSaltKey)
                return DecodePassword(Get(KEY_SESSION_USER_PASSWORD, Get(KEY_SESSION_USER_PASSWORD, "")));
            else
                return DecryptPassword(Get(KEY_SESSION_USER_PASSWORD, Get(KEY_SESSION_USER_PASSWORD, "")));
        }

        /// <summary>
        /// Writes under the desired mode, as DMSItemPasswordSet does, so the same rule applies: the
        /// version mode must match the mode the value was written in for DMSSessionUserPasswordGet
        /// to read it back.
        /// </summary>
        public void DMSSessionUserPasswordSet(string pValue)
        {
            if (DMSDesiredStorageModeGet() == DMSPasswordStorageMode.ObfuscateWithSaltKey)
                Set(KEY_SESSION_USER_PASSWORD, EncodePassword(pValue));
            else
                Set(KEY_SESSION_USER_PASSWORD, EncryptPassword(pValue));
        }

        /// <summary>
        /// The mode is kept as an int and cast back. With nothing stored, the desired mode is
        /// EncryptWithCERTIFICATE, so new passwords go through EncryptPassword by default.
        /// </summary>
        public DMSPasswordStorageMode DMSDesiredStorageModeGet()
        {
            return (DMSPasswordStorageMode)Get(KEY_DMS_DESIRED_STORAGE_MODE, (int)DMSPasswordStorageMode.EncryptWithCERTIFICATE);
        }

        public void DMSDesiredStorageModeSet(DMSPasswordStorageMode pMode)
        {
            Set(KEY_DMS_DESIRED_STORAGE_MODE, (int)pMode);
        }

        public DMSPasswordStorageMode DMSStorageModeVersionGet()
        {
            return (DMSPasswordStorageMode)Get(KEY_DMS_STORAGE_MODE_VERSION, (int)DMSPasswordStorageMode.ObfuscateWithSaltKey);
        }

        /// <summary>
        /// Every password getter in this file switches on this value. It should name the mode the
        /// currently stored password values were written in.
        /// </summary>
        public void DMSStorageModeVersionSet(DMSPasswordStorageMode pMode)
        {
            Set(KEY_DMS_STORAGE_MODE_VERSION, (int)pMode);
        }
        #endregion

        /// <summary>
        /// The page-insertion options below are plain stored values. Each getter passes its
        /// _Default to Get, and each setter writes the value back with no change check and no
        /// event.
        /// </summary>
        public bool DocInsertPagesIncludeBookmarks_Default => false;
        public bool DocInsertPagesIncludeBookmarks
        {
            get => Get(KEY_DOC_INSERT_PAGES_INCLUDE_BOOKMARKS, DocInsertPagesIncludeBookmarks_Default);
            set => Set(KEY_DOC_INSERT_PAGES_INCLUDE_BOOKMARKS, value);
        }

        public bool DocInsertPagesIncludeFileAttachments_Default => false;
        public bool DocInsertPagesIncludeFileAttachments
        {
            get => Get(KEY_DOC_INSERT_PAGES_INCLUDE_FILEATTACHMENTS, DocInsertPagesIncludeFileAttachments_Default);
            set => Set(KEY_DOC_INSERT_PAGES_INCLUDE_FILEATTACHMENTS, value);
        }

        public bool DocInsertPagesMergeDocumentProperties_Default => false;

        public bool DocInsertPagesMergeDocumentProperties
        {
            get => Get(KEY_DOC_INSERT_PAGES_MERGE_DOCUMENT_PROPERTIES, DocInsertPagesMergeDocumentProperties_Default);
            set => Set(KEY_DOC_INSERT_PAGES_MERGE_DOCUMENT_PROPERTIES, value);
        }

        public bool DocInsertPagesMergeLayers_Default => false;
        public bool DocInsertPagesMergeLayers
        {
            get => Get(KEY_DOC_INSERT_PAGES_MERGE_LAYERS, DocInsertPagesMergeLayers_Default);
            set => Set(KEY_DOC_INSERT_PAGES_MERGE_LAYERS, value);
        }

        public bool DocInsertPagesUseFilenameAsLayerName_Default => false;

        public bool DocInsertPagesUseFilenameAsLayerName
        {
            get => Get(KEY_DOC_INSERT_PAGES_USE_FILENAME_AS_LAYERNAME, DocInsertPagesUseFilenameAsLayerName_Default);
            set => Set(KEY_DOC_INSERT_PAGES_USE_FILENAME_AS_LAYERNAME, value);
        }

        public bool DocInsertPagesUseFilenameAsPageLabel_Default => false;

        public bool DocInsertPagesUseFilenameAsPageLabel
        {
            get => Get(KEY_DOC_INSERT_PAGES_USE_FILENAME_AS_PAGE_LABEL, DocInsertPagesUseFilenameAsPageLabel_Default);
            set => Set(KEY_DOC_INSERT_PAGES_USE_FILENAME_AS_PAGE_LABEL, value);
        }

        public bool DocReplacePagesContentOnly_Default => false;

        public bool DocReplacePagesContentOnly
        {
            get => Get(KEY_DOC_REPLACE_PAGES_CONTENT_ONLY, DocReplacePagesContentOnly_Default);
            set => Set(KEY_DOC_REPLACE_PAGES_CONTENT_ONLY, value);
        }

        /// <summary>
        /// Placement and relative-to settings are raw ints with default 0. Nothing here checks
        /// their range, so any int written is stored and returned as is.
        /// </summary>
        public int DocInsertPagesPlacement_Default => 0;
        public int DocInsertPagesPlacement
        {
            get => Get(KEY_DOC_INSERT_PAGES_PLACEMENT, DocInsertPagesPlacement_Default);
            set => Set(KEY_DOC_INSERT_PAGES_PLACEMENT, value);
        }

        public int DocInsertPagesInsertRelativeTo_Default => 0;

        public int DocInsertPagesInsertRelativeTo
        {
            get => Get(KEY_DOC_INSERT_PAGES_INSERT_RELATIVE_TO, DocInsertPagesInsertRelativeTo_Default);
            set => Set(KEY_DOC_INSERT_PAGES_INSERT_RELATIVE_TO, value);
        }

        public int DocInsertBlankPagePlacement_Default => 0;

        public int DocInsertBlankPagePlacement
        {
            get => Get(KEY_DOC_INSERT_BLANK_PAGE_PLACEMENT, DocInsertBlankPagePlacement_Default);
            set => Set(KEY_DOC_INSERT_BLANK_PAGE_PLACEMENT, value);
        }

        public int DocInsertBlankPageInsertRelativeTo_Default => 0;

        public int DocInsertBlankPageInsertRelativeTo
        {
            get => Get(KEY_DOC_INSERT_BLANK_PAGE_INSERT_RELATIVE_TO, DocInsertBlankPageInsertRelativeTo_Default);
            set => Set(KEY_DOC_INSERT_BLANK_PAGE_INSERT_RELATIVE_TO, value);
        }

        #endregion

        #region Misc.

        /// <summary>
        /// DEFAULT_USERNAME is returned while no name is stored.
        /// </summary>
        public string UserName_Default => DEFAULT_USERNAME;
        public string UserName
        {
            get => Get(KEY_USERNAME, UserName_Default);
            set => Set(KEY_USERNAME, value);
        }

        /// <summary>
        /// The default is null, so callers get null rather than a path until a directory has been
        /// set.
        /// </summary>
        public string TiffDir_Default => null;
        public string TiffDir
        {
            get => Get(KEY_TIFF_DIR, TiffDir_Default);
            set => Set(KEY_TIFF_DIR, value);
        }

        public bool DocumentRecovery_Default => true;
        public bool DocumentRecovery
        {
            get => Get(KEY_DOC_RECOVERY, DocumentRecovery_Default);
            set => Set(KEY_DOC_RECOVERY, value);
        }

        /// <summary>
        /// The AutoComplete setter raises this after each write, whether or not the value changed.
        /// </summary>
        public event System.EventHandler AutoCompleteUpdated;

        public bool AutoComplete_Default => true;
        /// <summary>
        /// The setter stores the value first and only then invokes AutoCompleteUpdated, so a
        /// handler that reads AutoComplete sees the new value.
        /// </summary>
        public bool AutoComplete
        {
            get => Get(KEY_AUTO_COMPLETE, AutoComplete_Default);
            set
            {
                Set(KEY_AUTO_COMPLETE, value);
                AutoCompleteUpdated?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool FindHyperlinksInPDF_Default => true;
        public bool FindHyperlinksInPDF
        {
            get => Get<bool>(KEY_FIND_HYPERLINKS_IN_PDF, FindHyperlinksInPDF_Default);
            set => Set(KEY_FIND_HYPERLINKS_IN_PDF, value);
        }

        public bool MultiRevu_Default => true;
        /// <summary>
        /// Always returns the default true. There is no stored key and no setter, so preferences
        /// cannot change it.
        /// </summary>
        public bool MultiRevu => MultiRevu_Default;

        public string ExchangeDomain_Default => null;
        public string ExchangeDomain
        {
            get => Get(KEY_EXCHANGE_DOMAIN, ExchangeDomain_Default);
            set => Set(KEY_EXCHANGE_DOMAIN, value);
        }
        #endregion

        #region Units

        public UnitsEnu ApplicationUnits_Default => DEFAULT_UNITS;

        /// <summary>
        /// The getter returns only the in-memory s_eUnits. The setter keeps that field and the
        /// stored value in step.
        /// </summary>
        public UnitsEnu ApplicationUnits
        {
            get => s_eUnits;

            set
            {
                // Assigning the current value does nothing: no write and no OnUnitsChanged call.
                if (s_eUnits != value)
                {
                    s_eUnits = value;
                    // Stored as the enum's name text through ToString rather than as an int,
                    // unlike the other enum settings in this file.
                    Set(KEY_UNITS, s_eUnits.ToString());

                    // Called after both the field and the store hold the new value, and it
                    // receives the new units.
                    if (OnUnitsChanged != null)
                        OnUnitsChanged(value);
                }
            }
        }

        #endregion

        #region Snap & Grid

        /// <summary>
        /// Raised on every ShowGrid assignment, including one that repeats the current value.
        /// </summary>
        public event System.EventHandler ShowGridUpdated;

        public bool ShowGrid_Default => false;

        /// <summary>
        /// Reads come from s_bShowGrid. The setter writes the field, then the store, then raises
        /// ShowGridUpdated, with no change check.
        /// </summary>
        public bool ShowGrid
        {
            get
            {
                return s_bShowGrid;
            }

            set
            {
                s_bShowGrid = value;
                Set(KEY_SHOWGRID, value);

                if (ShowGridUpdated != null)
                    ShowGridUpdated(this, new EventArgs());
            }
        }

        public event System.EventHandler SnapToGridUpdated;

        public bool SnapToGrid_Default => false;

        /// <summary>
        /// Follows the same order as ShowGrid: field, store, then SnapToGridUpdated on every
        /// assignment.
        /// </summary>
        public bool SnapToGrid
        {
            get
            {
                return s_bSnapToGrid;
            }

            set
            {
                s_bSnapToGrid = value;
                Set(KEY_SNAPTOGRID, value);

                if (SnapToGridUpdated != null)
                    SnapToGridUpdated(this, new EventArgs());
            }
        }

        public float GridSpacing_Default => 0.25f;

        /// <summary>
        /// Spacing changes update s_fGridSpacing and the store but raise no event.
        /// </summary>
        public float GridSpacing
        {
            get
            {
                return s_fGridSpacing;
            }

            set
            {
                s_fGridSpacing = value;
                Set(KEY_GRIDSPACING, value);
            }
        }

        public bool SnapToContent_Default => false;

        /// <summary>
        /// Unlike ShowGrid, this writes and notifies only when the value actually changes, and it
        /// passes the new value to OnSnapToContentChanged.
        /// </summary>
        public bool SnapToContent
        {
            get
            {
                return s_bSnapToContent;
            }
            set
            {
                if (s_bSnapToContent != value)
                {
                    s_bSnapToContent = value;
                    Set(KEY_SNAP_TO_CONTENT, value);

                    if (OnSnapToContentChanged != null)
                        OnSnapToContentChanged(value);
                }
            }
        }

        public event System.EventHandler SnapToMarkupUpdated;

        public bool SnapToMarkup_Default => false;

        /// <summary>
        /// Guards on change like SnapToContent, but notifies through the SnapToMarkupUpdated event
        /// handler instead of a callback that carries the value.
        /// </summary>
        public bool SnapToMarkup
        {
            get
            {
                return s_bSnapToMarkup;
            }

            set
            {
                if (s_bSnapToMarkup != value)
                {
                    s_bSnapToMarkup = value;
                    Set(KEY_SNAP_TO_MARKUP, value);

                    if (SnapToMarkupUpdated != null)
                        SnapToMarkupUpdated(this, new EventArgs());
                }
            }
        }

        public bool SnapToForm_Default => true;
        /// <summary>
        /// Writes only on change and sends no notification.
        /// </summary>
        public bool SnapToForm
        {
            get
            {
                return s_bSnapToForm;
            }
            set
            {
                if (s_bSnapToForm != value)
                {
                    s_bSnapToForm = value;
                    Set(KEY_SNAP_TO_FORM, value);
                }
            }
        }

        public bool SnapToLines_Default => true;
        /// <summary>
        /// Each snap flag from here through SnapIgnoreTinyLineSegments writes its field and the
        /// store on every assignment, with no change check and no event.
        /// </summary>
        public bool SnapToLines
        {
            get
            {
                return s_bSnapToLines;
            }
            set
            {
                s_bSnapToLines = value;
                Set(KEY_SNAP_TO_LINES, value);
            }
        }

        public bool SnapToMidPoints_Default => true;

        public bool SnapToMidPoints
        {
            get
            {
                return s_bSnapToMidPoints;
            }
            set
            {
                s_bSnapToMidPoints = value;
                Set(KEY_SNAP_TO_MIDPOINTS, value);
            }
        }

        public bool SnapToEndPoints_Default => true;
        public bool SnapToEndPoints
        {
            get
            {
                return s_bSnapToEndPoints;
            }
            set
            {
                s_bSnapToEndPoints = value;
                Set(KEY_SNAP_TO_ENDPOINTS, value);
            }
        }

        public bool SnapToCurves_Default => true;
        public bool SnapToCurves
        {
            get
            {
                return s_bSnapToCurves;
            }
            set
            {
                s_bSnapToCurves = value;
                Set(KEY_SNAP_TO_CURVES, value);
            }
        }

        public bool SnapToPageBoundary_Default => true;
        public bool SnapToPageBoundary
        {
            get
            {
                return s_bSnapToPageBoundary;
            }
            set
            {
                s_bSnapToPageBoundary = value;
                Set(KEY_SNAP_TO_PAGE_BOUNDARY, value);
            }
        }

        public bool SnapToIntersections_Default => true;
        public bool SnapToIntersections
        {
            get
            {
                return s_bSnapToIntersections;
            }
            set
            {
                s_bSnapToIntersections = value;
                Set(KEY_SNAP_TO_INTERSECTIONS, value);
            }
        }

        public bool SnapIgnoreTinyLineSegments_Default => true;
        public bool SnapIgnoreTinyLineSegments
        {
            get
            {
                return s_bSnapIgnoreTinyLineSegments;
            }
            set
            {
                s_bSnapIgnoreTinyLineSegments = value;
                Set(KEY_SNAP_IGNORE_TINY_LINE_SEGMENTS, value);
            }
        }

        public int SnapSensitivity_Default => 10;

        /// <summary>
        /// The value, default 10, is stored and returned as given, with no range check.
        /// </summary>
        public int SnapSensitivity
        {
            get
            {
                return s_iSnapSensitivity;
            }
            set
            {
                s_iSnapSensitivity = value;
                Set(KEY_SNAP_SENSITIVITY, value);
            }
        }

        public BBColor SnapColor_Default => BBColor.FromArgb(DEFAULT_SNAP_COLOR);
        /// <summary>
        /// Held as a BBColor in s_oSnapColor but stored as its ARGB int. The default is built the
        /// same way, from the DEFAULT_SNAP_COLOR ARGB value.
        /// </summary>
        public BBColor SnapColor
        {
            get => s_oSnapColor;
            set
            {
                s_oSnapColor = value;
                Set(KEY_SNAP_COLOR, value.ToArgb());
            }
        }

        #endregion

        #region File Import/Export

        public ImageColorspace ImportImageColorspace_Default => ImageColorspace.DetermineAutomatically;
        /// <summary>
        /// Enum settings in this region are stored as ints and cast back on read. A stored int with
        /// no matching member still casts without error.
        /// </summary>
        public ImageColorspace ImportImageColorspace
        {
            // Passes the enum literal rather than ImportImageColorspace_Default. Changing the
            // default property alone would therefore not change what this getter returns when
            // nothing is stored; the same holds for ImportImageDPI.
            get => (ImageColorspace)Get(KEY_IMPORT_IMAGE_COLORSPACE, (int)ImageColorspace.DetermineAutomatically);
            set => Set(KEY_IMPORT_IMAGE_COLORSPACE, (int)value);
        }

        public ResolutionEnu ImportImageDPI_Default => ResolutionEnu.AutoDetect;
        public ResolutionEnu ImportImageDPI
        {
            get => (ResolutionEnu)Get(KEY_IMPORT_IMAGE_DPI, (int)ResolutionEnu.AutoDetect);
            set => Set(KEY_IMPORT_IMAGE_DPI, (int)value);
        }

        public bool ImportScanImageAsJPEG_Default => true;
        public bool ImportScanImageAsJPEG
        {
            get => Get(KEY_IMPORT_SCAN_IMAGE_AS_JPEG, ImportScanImageAsJPEG_Default);
            set => Set(KEY_IMPORT_SCAN_IMAGE_AS_JPEG, value);
        }

        public ImageColorspace ExportImageColorspace_Default => ImageColorspace.DetermineAutomatically;
        public ImageColorspace ExportImageColorspace
        {
            get => (ImageColorspace)Get(KEY_EXPORT_IMAGE_COLORSPACE, (int)ExportImageColorspace_Default);
            set => Set(KEY_EXPORT_IMAGE_COLORSPACE, (int)value);
        }

        public ResolutionEnu ExportImageDPI_Default => ResolutionEnu.AutoDetect;
        public ResolutionEnu ExportImageDPI
        {
            get => (ResolutionEnu)Get(KEY_EXPORT_IMAGE_DPI, (int)ExportImageDPI_Default);
            set => Set(KEY_EXPORT_IMAGE_DPI, (int)value);
        }

        public string ExportImagePageNumbering_Default => DEFAULT_EXPORT_IMAGE_PAGE_NUMBERING;
        public string ExportImagePageNumbering
        {
            get => Get(KEY_EXPORT_IMAGE_PAGE_NUMBERING, ExportImagePageNumbering_Default);
            set => Set(KEY_EXPORT_IMAGE_PAGE_NUMBERING, value);
        }
        
        public CompressionEnu ExportImageMonochromeTiffCompression_Default => CompressionEnu.CCITT_G4;
        public CompressionEnu ExportImageMonochromeTiffCompression
        {
            get => (CompressionEnu)Get(KEY_EXPORT_IMAGE_MONOCHROME_TIFF_COMPRESSION, (int)ExportImageMonochromeTiffCompression_Default);
            set => Set(KEY_EXPORT_IMAGE_MONOCHROME_TIFF_COMPRESSION, (int)value);
        }

        public bool ExportImageOpenInViewer_Default => true;
        public bool ExportImageOpenInViewer
        {
            get => Get(KEY_EXPORT_IMAGE_OPEN_IN_VIEWER, ExportImageOpenInViewer_Default);
            set => Set(KEY_EXPORT_IMAGE_OPEN_IN_VIEWER, value);
        }

        public bool ExportCreateMultiPageTIFFs_Default => true;
        public bool ExportCreateMultiPageTIFFs
        {
            get => Get(KEY_EXPORT_CREATE_MULTI_PAGE_TIFFS, ExportCreateMultiPageTIFFs_Default);
            set => Set(KEY_EXPORT_CREATE_MULTI_PAGE_TIFFS, value);
        }

        public int ExportLastRegionOutputType_Default => 2;
        public int ExportLastRegionOutputType
        {
            // The getter passes the literal 2 rather than ExportLastRegionOutputType_Default, so
            // the two have to be kept equal by hand.
            get => Get(KEY_EXPORT_LAST_REGION_OUTPUT_TYPE, 2);
            set => Set(KEY_EXPORT_LAST_REGION_OUTPUT_TYPE, value);
        }

        public WorkbookSettingsEnu ExportExcelWorksheetMode_Default => WorkbookSettingsEnu.SingleWorksheet;
        public WorkbookSettingsEnu ExportExcelWorksheetMode
        {
            get => (WorkbookSettingsEnu)Get(KEY_EXPORT_EXCEL_WORKSHEET_MODE, (int)ExportExcelWorksheetMode_Default);
            set => Set(KEY_EXPORT_EXCEL_WORKSHEET_MODE, (int)value);
        }

        public bool ExportExcelIncludeNonTableContent_Default => true;
        public bool ExportExcelIncludeNonTableContent
        {
            get => Get(KEY_EXPORT_EXCEL_INCLUDE_NON_TABLE_CONTENT, ExportExcelIncludeNonTableContent_Default);
            set => Set(KEY_EXPORT_EXCEL_INCLUDE_NON_TABLE_CONTENT, value);
        }

        public bool ExportExcelCombineTables_Default => true;
        public bool ExportExcelCombineTables
        {
            get => Get(KEY_EXPORT_EXCEL_COMBINE_TABLES, ExportExcelCombineTables_Default);
            set => Set(KEY_EXPORT_EXCEL_COMBINE_TABLES, value);
        }

        public ThousandsEnu ExportExcelThousandsSeparator_Default => ThousandsEnu.Comma;
        public ThousandsEnu ExportExcelThousandsSeparator
        {
            get => (ThousandsEnu)Get(KEY_EXPORT_EXCEL_THOUSANDS_SEPARATOR, (int)ExportExcelThousandsSeparator_Default);
            set => Set(KEY_EXPORT_EXCEL_THOUSANDS_SEPARATOR, (int)value);
        }

        /// <summary>
        /// Evaluated from the current UI culture each time it is read. A culture whose decimal
        /// separator is "," gives Comma; any other separator, such as ".", gives Period.
        /// </summary>
        public SymbolEnu ExportExcelDecimalSymbol_Default => System.Globalization.CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator == "," ? SymbolEnu.Comma : SymbolEnu.Period;
        public SymbolEnu ExportExcelDecimalSymbol
        {
            // Because the default depends on the culture, an unstored setting can read differently
            // under another UI culture, while a stored one keeps its value.
            get => (SymbolEnu)Get(KEY_EXPORT_EXCEL_DECIMAL_SYMBOL, (int)ExportExcelDecimalSymbol_Default);
            set => Set(KEY_EXPORT_EXCEL_DECIMAL_SYMBOL, (int)value);
        }



        public bool ExportAutoDetectSeparator_Default => true;
        public bool ExportAutoDetectSeparator
        {
            get => Get(KEY_EXPORT_EXCEL_AUTO_DETECT_SEPARATOR, ExportAutoDetectSeparator_Default);
            set => Set(KEY_EXPORT_EXCEL_AUTO_DETECT_SEPARATOR, value);
        }

        public bool ExportPptDetectLists_Default => true;
        public bool ExportPptDetectLists
        {
            get => Get(KEY_EXPORT_PPT_DETECT_LISTS, ExportPptDetectLists_Default);
            set => Set(KEY_EXPORT_PPT_DETECT_LISTS, value);
        }

        public bool ExportPptIncludeMarkups_Default => true;
        public bool ExportPptIncludeMarkups
        {
            get => Get(KEY_EXPORT_PPT_INCLUDE_MARKUPS, ExportPptIncludeMarkups_Default);
            set => Set(KEY_EXPORT_PPT_INCLUDE_MARKUPS, value);
        }

        public WordReconstructionEnu ExportWordReconstructionMode_Default => WordReconstructionEnu.Flowing;
        public WordReconstructionEnu ExportWordReconstructionMode
        {
            get => (WordReconstructionEnu)Get(KEY_EXPORT_WORD_RECONSTRUCTION_MODE, (int)ExportWordReconstructionMode_Default);
            set => Set(KEY_EXPORT_WORD_RECONSTRUCTION_MODE, (int)value);
        }

        public WordHeadersFooters ExportWordHeadersFooters_Default => WordHeadersFooters.Retain;
        public WordHeadersFooters ExportWordHeadersFooters
        {
            get => (WordHeadersFooters)Get(KEY_EXPORT_WORD_HEADERS_FOOTERS, (int)ExportWordHeadersFooters_Default);
            set => Set(KEY_EXPORT_WORD_HEADERS_FOOTERS, (int)value);
        }

        public int ExportWordImageAnchoring_Default => 0;
        public int ExportWordImageAnchoring
        {
            get => Get(KEY_EXPORT_WORD_IMAGE_ANCHORING, ExportWordImageAnchoring_Default);
            set => Set(KEY_EXPORT_WORD_IMAGE_ANCHORING, value);
        }

        public bool ExportWordDetectLists_Default => true;
        public bool ExportWordDetectLists
        {
            get => Get(KEY_EXPORT_WORD_DETECT_LISTS, ExportWordDetectLists_Default);
            set => Set(KEY_EXPORT_WORD_DETECT_LISTS, value);
        }

        public bool ExportWordIncludeMarkups_Default => true;
        public bool ExportWordIncludeMarkups
        {
            get => Get(KEY_EXPORT_WORD_INCLUDE_MARKUPS, ExportWordIncludeMarkups_Default);
            set => Set(KEY_EXPORT_WORD_INCLUDE_MARKUPS, value);
        }

        public RecoveryTypeEnu ExportOfficeOcrUsage_Default => RecoveryTypeEnu.ProcessScannedContentOnly;
        public RecoveryTypeEnu ExportOfficeOcrUsage
        {
            get => (RecoveryTypeEnu)Get(KEY_EXPORT_OFFICE_OCR_USAGE, (int)ExportOfficeOcrUsage_Default);
            set => Set(KEY_EXPORT_OFFICE_OCR_USAGE, (int)value);
        }

        /// <summary>
        /// A raw int with default 1, stored and returned without any range check.
        /// </summary>
        public int ExportOfficeOcrNseMode_Default => 1;
        public int ExportOfficeOcrNseMode
        {
            get => Get(KEY_EXPORT_OFFICE_OCR_NSE_MODE, ExportOfficeOcrNseMode_Default);
            set => Set(KEY_EXPORT_OFFICE_OCR_NSE_MODE, value);
        }

        public bool ExportOfficeKeepInvisibleText_Default => true;
        public bool ExportOfficeKeepInvisibleText
        {
            get => Get(KEY_EXPORT_OFFICE_KEEP_INVISIBLE_TEXT, ExportOfficeKeepInvisibleText_Default);
            set => Set(KEY_EXPORT_OFFICE_KEEP_INVISIBLE_TEXT, value);
        }

        #endregion

        #region Annotations

        /// <summary>
        /// Raised on every Reuse assignment, after the store has been written.
        /// </summary>
        public event System.EventHandler ReuseUpdated;

        public bool Reuse_Default => false;
        public bool Reuse
        {
            get
            {
                return Get(KEY_REUSE, Reuse_Default);
            }

            set
            {
                Set(KEY_REUSE, value);

                if (ReuseUpdated != null)
                    ReuseUpdated(this, new EventArgs());
            }
        }

        public bool DynamicDefault_Default => false;
        /// <summary>
        /// Raises PropertyChanged for DynamicDefault after each write, even when the value is
        /// unchanged. Most other properties here send no notification at all.
        /// </summary>
        public bool DynamicDefault
        {
            get => Get(KEY_DYNAMICDEFAULT, DynamicDefault_Default);
            set
            {
                Set(KEY_DYNAMICDEFAULT, value);
                RaisePropertyChanged(nameof(DynamicDefault));
            }
        }

        public bool AutoSizeFreeText_Default => false;
        public bool AutoSizeFreeText
        {
            get => Get(KEY_AUTOSIZEFREETEXT, AutoSizeFreeText_Default);
            set => Set(KEY_AUTOSIZEFREETEXT, value);
        }

        public bool ScaleGroupProperties_Default => true;
        public bool ScaleGroupProperties
        {
            get => Get(KEY_SCALEGROUPPROPERTIES, ScaleGroupProperties_Default);
            set => Set(KEY_SCALEGROUPPROPERTIES, value);
        }

        public bool CopyTextIntoTextMarkups_Default => true;
        public bool CopyTextIntoTextMarkups
        {
            get => Get(KEY_COPYTEXTINTOTEXTMARKUP, CopyTextIntoTextMarkups_Default);
            set => Set(KEY_COPYTEXTINTOTEXTMARKUP, value);
        }

        public bool UseRelativePaths_Default => true;
        public bool UseRelativePaths
        {
            get => Get(KEY_USE_RELATIVE_PATHS, UseRelativePaths_Default);
            set => Set(KEY_USE_RELATIVE_PATHS, value);
        }

        public bool ActionSetNewWindow_Default => true;
        public bool ActionSetNewWindow
        {
            get => Get(KEY_ACTION_SET_NEW_WINDOW, ActionSetNewWindow_Default);
            set => Set(KEY_ACTION_SET_NEW_WINDOW, value);
        }

        /// <summary>
        /// ImageTypeEnum.None is returned while no encoding is stored.
        /// </summary>
        public DradeZa.PDFTypes.ImageTypeEnum DefaultImageEncoding_Default => ImageTypeEnum.None;
        public DradeZa.PDFTypes.ImageTypeEnum DefaultImageEncoding
        {
            get => (ImageTypeEnum)Get(KEY_DEFAULT_IMAGE_ENCODING, (int)DefaultImageEncoding_Default);
            set => Set(KEY_DEFAULT_IMAGE_ENCODING, (int)value);
        }

        public bool MarkupTabZoomFit_Default => false;
        public bool MarkupTabZoomFit
        {
            get => Get(KEY_MARKUPTAB_ZOOMFIT, MarkupTabZoomFit_Default);
            set => Set(KEY_MARKUPTAB_ZOOMFIT, value);
        }

        public bool MarkupTabUseRichText_Default => false;
        public bool MarkupTabUseRichText
        {
            get => Get(KEY_MARKUPTAB_USERICHTEXT, MarkupTabUseRichText_Default);
            set => Set(KEY_MARKUPTAB_USERICHTEXT, value);
        }

        public bool MarkupTabWordWrap_Default => true;
        public bool MarkupTabWordWrap
        {
            get => Get(KEY_MARKUPTAB_WORDWRAP, MarkupTabWordWrap_Default);
            set => Set(KEY_MARKUPTAB_WORDWRAP, value);
        }

        public int MarkupDimPercent_Default => 40;
        /// <summary>
        /// The getter reads the percentage from the store, and the setter also updates
        /// s_fMarkupDimFraction. Setting 40 stores 40 and sets the fraction to 40 / 100 = 0.4.
        /// Casting to float before dividing gives 0.25 for 25 instead of the integer result 0.
        /// </summary>
        public int MarkupDimPercent
        {
            get => Get<int>(KEY_MARKUPDIMMER, MarkupDimPercent_Default);
            set
            {
                s_fMarkupDimFraction = (float)value / 100.0f;
                Set(KEY_MARKUPDIMMER, value);
            }
        }

        /// <summary>
        /// Setting the fraction directly changes only the in-memory field. Neither the stored
        /// percentage nor MarkupDimPercent is updated, so the two can disagree until
        /// MarkupDimPercent is next assigned.
        /// </summary>
        public float MarkupDimFraction { get => s_fMarkupDimFraction; set => s_fMarkupDimFraction = value; }
        public bool MarkupEmbedFonts_Default => true;
        public bool MarkupEmbedFonts
        {
            // Like the page-insertion options, this reads and writes the store directly, with no
            // cached field and no event.
            get { return Get(KEY_MARKUP_EMBED_FONTS, MarkupEmbedFonts_Default); }
            set { Set(KEY_MARKUP_EMBED_FONTS, value); }
        }

        public bool ShowAuthorAndDateInPopups_Default => false;
        public bool ShowAuthorAndDateInPopups
        {
            get => Get(KEY_MARKUP_SHOW_TITLE_AND_DATE_IN_POPUPS, ShowAuthorAndDateInPopups_Default);
            set => Set(KEY_MARKUP_SHOW_TITLE_AND_DATE_IN_POPUPS, value);
        }
        #endregion
    }
}
