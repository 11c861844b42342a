/*
 * Holds the settings for a batch markup summary export and moves them between three places:
 * constructor defaults, JSON files, and the application preference store. LoadFromFile builds an
 * instance from JSON and fills in fields that older format versions did not have, and SaveToFile
 * writes the whole object back with the same serializer setup, so the two round-trip.
 * LoadKegSettings and SaveKegSettings copy each setting to and from APreferences.Keg, and padding
 * is scaled by 100 on the way in and divided by 100 on the way out. A private flag, set through a
 * write-only property, decides whether SaveKegSettings writes the append-to-current and hyperlink
 * preferences.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mirilix.Core.Application.MarkupList.Filter;
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Util;
using Newtonsoft.Json;
using Mirilix.Core.Application.MarkupList;
using MessageBox = System.Windows.MessageBox;

namespace Mirilix.Windows.Dialogs.BatchSummary;

/// <summary>
///   Represents a column in a saved batch summary configuration. The column name is localized
///   while the type is the column's variable name used in code
/// </summary>
public class BatchSummaryColumnConfiguration
{
    /// <summary>
    /// Filter is left null here. Because both serializers use NullValueHandling.Ignore, a column
    /// without a filter is written to JSON with no Filter entry.
    /// </summary>
    public BatchSummaryColumnConfiguration(string key, string name, MarkupListColumnType type)
    {
        Key = key;
        Name = name;
        Type = type;
        FilterOnly = false;
    }

    public string Key { get; set; }
    
    public string Name { get; set; }

    public MarkupListColumnType Type { get; set; }

    public MarkupFilter Filter { get; set; }

	public bool FilterOnly { get; set; }
}

public class BatchSummaryConfiguration
{
    #region Constructor

    /// <summary>
    /// Json.NET runs this constructor before it fills in values from a file. Any setting missing
    /// from the JSON, or present as null, keeps the default set here.
    /// </summary>
    public BatchSummaryConfiguration()
    {
        ExportFormat = MarkupListDataModel.SummaryTypeEnum.XLSX;

        // This is only a fallback. LoadKegSettings replaces it only when the stored save location
        // is non-empty.
        Location = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        Title = CoreLoc.Translated.StrMarkupSummary;
        LayoutStyle = (int)GridContentStyle.context;
        PreviewSize = (int)GridContentPreviewSize.medium;
        // This is in the same units as the value LoadKegSettings produces. SaveKegSettings turns
        // 25 into 0.25 for the preference store.
        Padding = 25;
        PageSize = 0;
        Orientation = 0;
        Columns = new List<BatchSummaryColumnConfiguration>();
        Sorts = new List<Tuple<string, bool>>();

        // With the flag true, SaveKegSettings writes the append and hyperlink preferences unless a
        // caller turns it off through CanUpdateAppendAndHyperlinkPreferences.
        _canUpdateAppendAndHyperlinkPreferences = true;
    }

    #endregion
    
    #region Configuration IO

    /// <summary>
    /// Returns null when the file does not exist or when opening or parsing fails. On failure it
    /// also shows a message box naming the file and reports the exception, so callers only need to
    /// check for null.
    /// </summary>
    public static BatchSummaryConfiguration LoadFromFile(string fileName)
    {
        BatchSummaryConfiguration config = null;
        if (File.Exists(fileName))
        {
            try
            {
                using var file = File.OpenText(fileName);
                // The converter and null handling must match SaveToFile so that saved filters and
                // omitted values read back the same way.
                var serializer = new JsonSerializer
                                       {
                                           Converters =
                                           {
                                               new FilterConditionConverter()
                                           },
                                           NullValueHandling = NullValueHandling.Ignore
                                       };
                // Version is a public field, so Json.NET reads it from the file. A file with no
                // Version entry keeps the initializer value CURRENT_VERSION and gets none of the
                // backfills below.
                config = (BatchSummaryConfiguration)serializer.Deserialize(file, typeof(BatchSummaryConfiguration));

                // Traced: a file with Version 1 runs both blocks and turns on IncludeReplies,
                // IncludeFullStatusHistory and IncludeStatusAuthorAndTime. A file with Version 2
                // runs only the second block. A file with Version 3 keeps every value as read.
                if (config.Version < 2)
                {
                    config.IncludeReplies = true;
                }
				if (config.Version < 3)
				{
					config.IncludeFullStatusHistory = true;
					config.IncludeStatusAuthorAndTime = true;
				}
            }
            catch (Exception ex)
            {
                // The localized text holds literal backslash-r-backslash-n sequences. These are
                // turned into real line breaks before the file name is formatted into it.
                MessageBox.Show(string.Format(CoreLoc.Translated.ErrStrLoadBatchSummaryConfig.Replace("\\r\\n", "\r\n"), fileName));
                PDFUtil.Report.Err(ex);
            }
        }

        return config;
    }

    /// <summary>
    /// FileMode.Create overwrites an existing file, and FileShare.Read lets other readers open it
    /// while it is being written. Any exception is reported and gives false. True is returned only
    /// once Serialize has finished.
    /// </summary>
    public bool SaveToFile(string fileName)
    {
        try
        {
            using var fs = File.Open(fileName, FileMode.Create, FileAccess.Write, FileShare.Read);
            using var sw = new StreamWriter(fs);
            using JsonWriter jw = new JsonTextWriter(sw);
            var serializer = new JsonSerializer
                                   {
                                       Converters =
                                       {
                                           new FilterConditionConverter()
                                       },
                                       NullValueHandling = NullValueHandling.Ignore
                                   };
            // Public properties and the public fields Version, Columns and Sorts are written. The
            // private flag is not, so every loaded instance starts with that flag true from the
            // constructor.
            serializer.Serialize(jw, this);

            return true;
        }
        catch (Exception ex)
        {
            PDFUtil.Report.Err(ex);
        }

        return false;
    }
    #endregion

    #region Preference Integration

    /// <summary>
    /// Copies every summary preference into this instance and overwrites values that came from the
    /// constructor or a file. Location and PreviewSize are kept when the stored value fails its
    /// check.
    /// </summary>
    public void LoadKegSettings()
    {
        if (!string.IsNullOrEmpty(APreferences.Keg.MarkupSummarySaveLocation))
        {
            Location = APreferences.Keg.MarkupSummarySaveLocation;
        }
        SplitReportOnPrimarySort = APreferences.Keg.MarkupSummarySplitReport;
        AppendDateToTitle = APreferences.Keg.MarkupSummaryAppendDateToTitle;
        ReplaceExistingFiles = APreferences.Keg.MarkupSummaryReplaceExisting;
        ExportFormat = (MarkupListDataModel.SummaryTypeEnum)APreferences.Keg.MarkupSummaryExportFormat;
        // A stored preview size above 3 is ignored, so PreviewSize keeps its earlier value.
        if (APreferences.Keg.MarkupSummaryPreviewSize <= 3)
        {
            PreviewSize = APreferences.Keg.MarkupSummaryPreviewSize;
        }
        LayoutStyle = APreferences.Keg.MarkupSummaryStyle;
        PageSize = APreferences.Keg.MarkupSummaryPageSize;
        Orientation = APreferences.Keg.MarkupSummaryOrientation;
        // The preference holds a fraction. For example, a stored 0.25 becomes a Padding of 25.
        Padding = (decimal)(APreferences.Keg.MarkupSummaryContentPadding * 100);
        Template = APreferences.Keg.MarkupSummaryTemplate;
        IncludeContent = APreferences.Keg.MarkupSummaryIncludePageContent;
        // These two are always loaded here, even though SaveKegSettings writes them back only
        // while the private flag is true.
        AppendToCurrentPDF = APreferences.Keg.MarkupSummaryAppendToCurrentPDF;
        IncludeTotals = APreferences.Keg.MarkupSummaryIncludeTotals;
        IncludeMedia = APreferences.Keg.MarkupSummaryIncludeCatpureMediaAddendum;
        AttachMedia = APreferences.Keg.MarkupSummaryAttachMediaAsLinked;
        CreateHyperlinks = APreferences.Keg.MarkupSummaryCreateHyperlinks;
        IncludeTotalsStyle = APreferences.Keg.MarkupSummaryIncludeTotalsStyle;
        FormatNumbers = APreferences.Keg.MarkupSummaryFormatNumbers;
        IncludeHeaders = APreferences.Keg.MarkupSummaryIncludeColHeaders;
        IncludeIDColumn = APreferences.Keg.MarkupSummaryIncludeIDColumns;
        OpenDocument = APreferences.Keg.MarkupSummaryOpenFile;
        InsertPageBreaks = APreferences.Keg.MarkupSummaryInsertPageBreak;
        InsertPageBreakPer = APreferences.Keg.MarkupSummaryInsertPageBreakPer;
        IncludeSpaces = APreferences.Keg.MarkupSummaryIncludeSpaces;
        IncludeUnits = APreferences.Keg.MarkupSummaryIncludeUnits;
        IncludeReplies = APreferences.Keg.MarkupSummaryIncludeReplies;
		IncludeFullStatusHistory = APreferences.Keg.MarkupSummaryIncludeFullStatusHistory;
		IncludeStatusAuthorAndTime = APreferences.Keg.MarkupSummaryIncludeStatusAuthorAndTime;
        ShowEmptyColumns = APreferences.Keg.MarkupSummaryShowEmptyColumns;
        ShowUnselectedColumns = APreferences.Keg.MarkupSummaryShowUnselectedColumns;
        UseCurrentColumnWidths = APreferences.Keg.MarkupSummaryUseCurrentColumnWidths;
    }

    /// <summary>
    /// Mirrors LoadKegSettings, setting for setting. The only difference is the guarded pair of
    /// append and hyperlink preferences.
    /// </summary>
    public void SaveKegSettings()
    {
        APreferences.Keg.MarkupSummarySaveLocation = Location;
        APreferences.Keg.MarkupSummarySplitReport = SplitReportOnPrimarySort;
        APreferences.Keg.MarkupSummaryAppendDateToTitle = AppendDateToTitle;
        APreferences.Keg.MarkupSummaryReplaceExisting = ReplaceExistingFiles;
        APreferences.Keg.MarkupSummaryExportFormat = (int)ExportFormat;
        APreferences.Keg.MarkupSummaryStyle = LayoutStyle;
        APreferences.Keg.MarkupSummaryPreviewSize = PreviewSize;
        APreferences.Keg.MarkupSummaryPageSize = PageSize;
        APreferences.Keg.MarkupSummaryOrientation = Orientation;
        // This reverses the scaling in LoadKegSettings. For example, a Padding of 25 is stored as
        // 0.25.
        APreferences.Keg.MarkupSummaryContentPadding = decimal.ToSingle(Padding) / 100;
        APreferences.Keg.MarkupSummaryTemplate = Template;
        APreferences.Keg.MarkupSummaryIncludePageContent = IncludeContent;

        // Only update append to current/create hyperlinks if allowed
        if (_canUpdateAppendAndHyperlinkPreferences)
        {
            APreferences.Keg.MarkupSummaryAppendToCurrentPDF = AppendToCurrentPDF;
            APreferences.Keg.MarkupSummaryCreateHyperlinks = CreateHyperlinks;
        }

        APreferences.Keg.MarkupSummaryIncludeTotals = IncludeTotals;
        APreferences.Keg.MarkupSummaryIncludeCatpureMediaAddendum = IncludeMedia;
        APreferences.Keg.MarkupSummaryAttachMediaAsLinked = AttachMedia;
        APreferences.Keg.MarkupSummaryIncludeTotalsStyle = IncludeTotalsStyle;
        APreferences.Keg.MarkupSummaryFormatNumbers = FormatNumbers;
        APreferences.Keg.MarkupSummaryIncludeColHeaders = IncludeHeaders;
        APreferences.Keg.MarkupSummaryIncludeIDColumns = IncludeIDColumn;
        APreferences.Keg.MarkupSummaryOpenFile = OpenDocument;
        APreferences.Keg.MarkupSummaryInsertPageBreak = InsertPageBreaks;
        APreferences.Keg.MarkupSummaryInsertPageBreakPer = InsertPageBreakPer;
        APreferences.Keg.MarkupSummaryIncludeSpaces = IncludeSpaces;
        APreferences.Keg.MarkupSummaryIncludeUnits = IncludeUnits;
        APreferences.Keg.MarkupSummaryIncludeReplies = IncludeReplies;
		APreferences.Keg.MarkupSummaryIncludeFullStatusHistory = IncludeFullStatusHistory;
		APreferences.Keg.MarkupSummaryIncludeStatusAuthorAndTime = IncludeStatusAuthorAndTime;
        APreferences.Keg.MarkupSummaryShowEmptyColumns = ShowEmptyColumns;
        APreferences.Keg.MarkupSummaryShowUnselectedColumns = ShowUnselectedColumns;
        APreferences.Keg.MarkupSummaryUseCurrentColumnWidths = UseCurrentColumnWidths;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Write-only, so the flag can be changed after construction only through this setter, and only
    /// SaveKegSettings reads it.
    /// </summary>
    public bool CanUpdateAppendAndHyperlinkPreferences
    {
        set
        {
            _canUpdateAppendAndHyperlinkPreferences = value;
        }
    }

    public MarkupListDataModel.SummaryTypeEnum ExportFormat { get; set; }

    public string Location { get; set; }

    public string Title { get; set; }

    public bool SplitReportOnPrimarySort { get; set; }

    public bool AppendDateToTitle { get; set; }

    public bool ReplaceExistingFiles { get; set; }

    public bool IncludeReplies { get; set; }

    public string Template { get; set; }

    public int LayoutStyle { get; set; }
    
    public int PreviewSize { get; set; }

    public decimal Padding { get; set; }

    public int PageSize { get; set; }
    
    public int Orientation { get; set; }

    public bool IncludeContent { get; set; }

    public bool AppendToCurrentPDF { get; set; }

    public bool IncludeTotals { get; set; }

    public bool CreateHyperlinks { get; set; }

    public bool IncludeMedia { get; set; }

    public bool AttachMedia { get; set; }

    public bool IncludeSpaces { get; set; }

    public bool InsertPageBreaks { get; set; }

    public string InsertPageBreakPer { get; set; }

    public bool UseCurrentColumnWidths { get; set; }

    public bool FormatNumbers { get; set; }

    public int IncludeTotalsStyle { get; set; }

    public bool IncludeHeaders { get; set; }

    public bool IncludeIDColumn { get; set; }

    public bool OpenDocument { get; set; }

    public bool IncludeUnits { get; set; }
    
    public bool IncludeFullStatusHistory { get; set; }

    public bool IncludeStatusAuthorAndTime { get; set; }

    public bool ShowEmptyColumns { get; set; }

    public bool ShowUnselectedColumns { get; set; }

    /// <remarks>
    /// Format version of the configuration. Configurations loaded from older versions get
    /// defaults for fields added later.
    /// </remarks>
    public int Version = CURRENT_VERSION;
    /// <summary>
    /// LoadFromFile compares against the literal values 2 and 3 rather than this constant. A new
    /// format level therefore needs both a higher value here and a matching backfill branch there.
    /// </summary>
    public const int CURRENT_VERSION = 3;

    /// <summary>
    /// Being a public field, this is serialized like the properties. It starts as an empty list, so
    /// a file without Columns leaves it empty rather than null.
    /// </summary>
    public List<BatchSummaryColumnConfiguration> Columns;

    /// <summary>
    /// Json.NET writes each tuple with Item1 and Item2 entries. The constructor gives an empty list
    /// when the file has none.
    /// </summary>
    public List<Tuple<string, bool>> Sorts;

    private bool _canUpdateAppendAndHyperlinkPreferences;
    #endregion
}
