/*
 * Maintains a legend table attached to a stamp annotation. It reads the legend's settings, saved
 * legend keys and saved per-key sums from a PDF dictionary stored in the stamp. It groups the
 * markups on a chosen page range into legend items by LegendKey, and it keeps a reverse map from
 * markup unique IDs to the key each was registered under. RebuildStamp resolves fonts through
 * LoadFonts, measures every cell, then draws the fill, title, column headers, rows and borders
 * into the stamp's appearance form and persists state through RebuildLegendDict. Load must run
 * before markups are attached, because AddMarkup only fills keys that already exist. On load, the
 * saved sums are compared with fresh totals to decide whether an automatic rebuild is needed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Mirilix.Core.NORTEVEX;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Text;
using DradeZa.Annotations;
using DradeZa.Columns;
using DradeZa.Dependencies;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.PDFGraphics;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Properties;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Measurements;

namespace DradeZa.Legend
{
    /// <summary>
    /// An instance keeps two structures in step: _itemDict, which maps each LegendKey to its item
    /// and its attached markups, and _markupNameToKeyDict, which maps each markup's UniqueID to the
    /// key it was filed under. Every add, remove and update path below touches both.
    /// </summary>
    public class MarkupLegend
    {
        /// <summary>
        /// Entry in the stamp's own dictionary that holds the legend dictionary; Load reads it and
        /// RebuildLegendDict reattaches it under this name.
        /// </summary>
        public const string KEY_LEGEND = "BSILegend";
        /// <summary>
        /// The keys from here down name entries inside the legend dictionary. Load reads each with
        /// a default, and RebuildLegendDict writes them back, dropping many entries whose value
        /// equals the default.
        /// </summary>
        public const string KEY_MAJOR_VERSION = "MajorVersion";
        public const string KEY_MINOR_VERSION = "MinorVersion";
        public const string KEY_FONT_SIZE = "FontSize";
        public const string KEY_TITLE_FONT_SIZE = "TitleFontSize";
        public const string KEY_HEADER_FONT_SIZE = "HeaderFontSize";
        public const string KEY_FONT_COLOR = "FontColor";
        public const string KEY_FILL_OPACITY = "FillOpacity";
        public const string KEY_OPACITY = "Opacity";
        public const string KEY_FILL_COLOR = "FillColor";
        public const string KEY_ALIGNMENT = "Alignment";
        public const string KEY_FONT_STYLE = "FontStyle";
        public const string KEY_UNDERLINE = "Underline";
        public const string KEY_STRIKETHROUGH = "StrikeThrough";
        public const string KEY_TITLE_FONT_STYLE = "TitleFontStyle";
        public const string KEY_TITLE_UNDERLINE = "TitleUnderline";
        public const string KEY_TITLE_STRIKETHROUGH = "TitleStrikeThrough";
        public const string KEY_HEADER_FONT_STYLE = "HeaderFontStyle";
        public const string KEY_HEADER_UNDERLINE = "HeaderUnderline";
        public const string KEY_HEADER_STRIKETHROUGH = "HeaderStrikeThrough";
        public const string KEY_MARGIN = "Margin";
        public const string KEY_FONT_FAMILY = "FontFamily";
        public const string KEY_TABLE_STYLE = "TableStyle";
        public const string KEY_LINE_WIDTH = "LineWidth";
        public const string KEY_SYMBOL_SCALE = "SymbolScale";
        public const string KEY_TITLE = "Title";
        public const string KEY_SHOW_TITLE = "ShowTitle";
        public const string KEY_SHOW_COLUMN_HEADERS = "ShowColumnHeaders";
        /// <summary>
        /// When this entry is absent, Load generates a fresh unique ID, but it reaches the
        /// dictionary only on the next RebuildLegendDict.
        /// </summary>
        public const string KEY_NAMEID = "NameID";
        public const string KEY_BOUND_TOOLSETS = "BoundToolsets";
        public const string KEY_ADDITIONAL_COLUMNS = "AdditionalColumns";
        /// <summary>
        /// Array of dictionaries, one per LegendKey. Its order matters, because the arrays under
        /// KEY_SUMS are paired with keys by position.
        /// </summary>
        public const string KEY_KEYS = "Keys";
        /// <summary>
        /// Dictionary from each summable data key to an array of floats, one float per legend item,
        /// in the same order the items are enumerated.
        /// </summary>
        public const string KEY_SUMS = "Sums";
        /// <summary>
        /// Stored as an integer through PageRangeFlagsToInt: 0 for All, 1 for Current and 2 for
        /// Custom.
        /// </summary>
        public const string KEY_PAGE_RANGE_TYPE = "PageRangeType";
        public const string KEY_PAGE_RANGE = "PageRange";
        /// <summary>
        /// Besides naming a dictionary entry, this string is also a pseudo-column key in
        /// _additionalDataKeys; KeyIsSummable always treats it as summable.
        /// </summary>
        public const string KEY_QUANTITY_COLUMN = "QuantityColumn";
        /// <summary>
        /// Used two ways: as the dictionary entry holding the description data key, and as a
        /// pseudo-column key that GetMarkupDataForSerialization and GetAdditionalDataForDisplay
        /// redirect to _descriptionDataKey.
        /// </summary>
        public const string KEY_DESCRIPTION_COLUMN = "DescriptionColumn";

        /// <summary>
        /// VerifyMarkupTotals invokes this with didRebuild set to whether the document allows
        /// editing, which is also whether the stamp was actually rebuilt.
        /// </summary>
        public delegate void AutomaticRebuildHandler(MarkupLegend legend, bool didRebuild);

        /// <summary>
        /// IsSupportedLegendDict rejects a dictionary whose major version exceeds this; a missing
        /// version is read as this value.
        /// </summary>
        private const int LatestMajorVersion = 1;
        private const int LatestMinorVersion = 0;

        /// <summary>
        /// Read from the dictionary and written back unchanged; nothing here alters it.
        /// </summary>
        private int _minorVersion;

        private static readonly string DefaultTitle = Resources.StrLegend;
        private static readonly BBColor DefaultFillColor = BBColor.Transparent;
        private static readonly BBColor DefaultFontColor = BBColor.Black;

        /// <summary>
        /// The legend dictionary from the last Load. When the stamp has none, Load substitutes an
        /// empty one so the defaults apply. RebuildLegendDict writes into it and reattaches it to
        /// the stamp.
        /// </summary>
        private PDFDictionary _dict;
        private AnnotationBRXStamp _stamp;

        /// <summary>
        /// Persisted font family. LoadFonts keeps only embedded fonts of this family, compared
        /// ignoring case, and then overwrites it with the family actually used. SetFont and
        /// SetFonts overwrite it too.
        /// </summary>
        private string _fontFamily;
        /// <summary>
        /// When set, Page returns this instead of the stamp's page; only the constructor taking
        /// realPage assigns it.
        /// </summary>
        private Page _overridePage;

        /// <summary>
        /// One item per LegendKey. Keys come from the saved Keys array or from the Create methods;
        /// AddMarkup never creates an item.
        /// </summary>
        private readonly Dictionary<LegendKey, LegendItem> _itemDict = new Dictionary<LegendKey, LegendItem>();
        /// <summary>
        /// Lets removal find a markup's item even after its data changed and its recomputed
        /// LegendKey no longer matches the key it was filed under.
        /// </summary>
        private readonly Dictionary<string, LegendKey> _markupNameToKeyDict = new Dictionary<string, LegendKey>();

        private int _majorVersion = LatestMajorVersion;

        private const float DefaultOpacity = 1f;
        private const float DefaultFillOpacity = 1f;
        private const float DefaultFontSize = 12f;
        private const float DefaultMargin = 4f;
        private const string DefaultFontFamily = "Helvetica";
        private const LegendTableStyle DefaultTableStyle = LegendTableStyle.Outline;
        private const float DefaultSymbolScale = 1f;
        /// <summary>
        /// With a line width of 0, every border and rule in RebuildStamp is skipped, since each
        /// stroke is guarded by LineWidth &gt; 0.
        /// </summary>
        private const float DefaultLineWidth = 0f;
        private const HorizontalAlignmentEnum DefaultAlignment = HorizontalAlignmentEnum.Center;
        private const Standard14.FontStyleEnu DefaultFontStyle = Standard14.FontStyleEnu.None;
        private const bool DefaultUnderline = false; 
        private const bool DefaultStrikeThrough = false;
        private const bool DefaultShowTitle = true;
        private const bool DefaultShowColumnHeaders = true;

        /// <summary>
        /// The markup data key shown in the description pseudo-column; LegendKey construction reads
        /// it through DescriptionKey.
        /// </summary>
        private string _descriptionDataKey = DefaultDescriptionColumn;
        private const string DefaultDescriptionColumn = "Subject";
        /// <summary>
        /// Ordered column keys. Column i of a LegendKey's AdditionalData belongs to entry i here.
        /// When the dictionary has no column list, Load sets description, quantity and "Units".
        /// </summary>
        private List<string> _additionalDataKeys = new List<string>();
        private const PageRangeFlags DefaultPageRangeType = PageRangeFlags.Current;

        public string Title { get; set; }
        public string NameID { get; private set; }
        public bool ShowTitle { get; set; }
        public bool ShowColumnHeaders { get; set; }
        public float Opacity { get; set; }
        public float FillOpacity { get; set; }
        public BBColor FillColor { get; set; }
        public float BodyFontSize { get; set; }
        public float TitleFontSize { get; set; }
        public float HeaderFontSize { get; set; }
        public float Margin { get; set; }
        public BBColor FontColor { get; set; }
        public Standard14.FontStyleEnu BodyFontStyle { get; set; }
        public Standard14.FontStyleEnu TitleFontStyle { get; set; }
        public Standard14.FontStyleEnu HeaderFontStyle { get; set; }
        public HorizontalAlignmentEnum Alignment { get; set; }
        public bool BodyUnderline { get; set; }
        public bool BodyStrikethrough { get; set; }
        public bool TitleUnderline { get; set; }
        public bool TitleStrikethrough { get; set; }
        public bool HeaderUnderline { get; set; }
        public bool HeaderStrikethrough { get; set; }
        public LegendTableStyle TableStyle { get; set; }
        public float SymbolScale { get; set; }
        public float LineWidth { get; set; }
        /// <summary>
        /// Titles of bound toolsets. Load fills it from the dictionary, and Clear empties it along
        /// with the items.
        /// </summary>
        public readonly HashSet<string> BoundToolsetNames = new HashSet<string>();

        public string DescriptionKey => _descriptionDataKey;

        /// <summary>
        /// Lazily filtered on each enumeration, so the result follows the document's current column
        /// definitions.
        /// </summary>
        private IEnumerable<string> SummableAdditionalDataKeys => _additionalDataKeys.Where(key => KeyIsSummable(Document, key));

        public AnnotationBRXStamp Stamp => _stamp;
        public Document Document => Page.Document;
        /// <summary>
        /// Falls back from the override page to the stamp's page and returns null if neither
        /// exists. Document dereferences this, so any member that uses Document needs one of them.
        /// </summary>
        public Page Page
        {
            get
            {
                Page overridePage = _overridePage;
                if (overridePage == null)
                {
                    if (_stamp == null)
                    {
                        return null;
                    }

                    overridePage = _stamp.Page;
                }

                return overridePage;
            }
        }

        public IList<string> AdditionalDataKeys => _additionalDataKeys;

        public PageRangeFlags PageRangeType { get; set; }
        public List<int> CustomPageRange { get; set; }
        /// <summary>
        /// Recomputed on every access from the current type, page and custom list.
        /// </summary>
        public List<int> PageRange => GetPageRange(Page, PageRangeType, CustomPageRange);

        /// <summary>
        /// Maps a range type to zero-based page indices. Current gives the source page alone, All
        /// gives 0 to count minus 1 (for a 3-page document, [0, 1, 2]), and Custom returns the
        /// supplied list itself, which may be null. Any other value falls back to the current page.
        /// </summary>
        public static List<int> GetPageRange(Page srcPage, PageRangeFlags type, List<int> customRange)
        {
            switch (type)
            {
                case PageRangeFlags.Current:
                    return new List<int>() { srcPage.Index };
                case PageRangeFlags.All:
                    return Enumerable.Range(0, srcPage.Document.DocCatalog.Pages.Count).ToList();
                case PageRangeFlags.Custom:
                    return customRange;
            }

            return new List<int>() { srcPage.Index };
        }

        /// <summary>
        /// Resolves each index through the page list and drops null pages.
        /// </summary>
        public List<Page> Pages => PageRange.Select(i => Document.DocCatalog.Pages[i]).Where(p => p != null).ToList();
        /// <summary>
        /// Lazily yields every markup on the ranged pages, including kinds that IsValidMarkup
        /// rejects; AddMarkup filters those out.
        /// </summary>
        public IEnumerable<AnnotationMarkup> PagesMarkups => Pages.SelectMany(p => p.Annotations.Markups);

        public IEnumerable<LegendItem> Items => _itemDict.Values;

        public IEnumerable<MarkupLegend> LinkedLegends => Document.LegendCollection.GetLinkedLegends(this);

        /// <summary>
        /// Full load. It reads the saved settings and keys, attaches the markups of the page range
        /// to matching keys, and then compares saved sums with fresh totals, possibly rebuilding
        /// the stamp and notifying the handler. ToList snapshots the markups before attaching.
        /// </summary>
        public MarkupLegend(AnnotationBRXStamp stamp, AutomaticRebuildHandler notifyAutomaticRebuildOnLoad)
        {
            Load(stamp);

            var markups = PagesMarkups.ToList();
            InitializeMarkups(markups);

            VerifyMarkupTotals(notifyAutomaticRebuildOnLoad);
        }

        /// <summary>
        /// Loads the dictionary only, so items exist but hold no markups. Any write from such an
        /// instance must pass LegendMarkupsAreUninitialized so that zero totals do not replace the
        /// saved Keys and Sums.
        /// </summary>
        public MarkupLegend(AnnotationBRXStamp stamp)
        {
            Load(stamp);

            //do not InitializeMarkups(...), this loading scheme is only used by UpdateDict(...)
        }

        /// <summary>
        /// The override page is set before Load, because Load may read Page.Index for a custom
        /// range that has no stored array.
        /// </summary>
        public MarkupLegend(AnnotationBRXStamp stamp, Page realPage)
        {
            _overridePage = realPage;
            Load(stamp);

            InitializeMarkups(PagesMarkups);
        }

        /// <summary>
        /// The new ID is persisted only when RebuildLegendDict runs.
        /// </summary>
        public void GenerateNewNameID()
        {
            NameID = PDFUtil.BuildUniqueID();
        }

        /// <summary>
        /// Summable keys yield an empty string, so their values stay out of the serialized data and
        /// their totals come from the legend item instead. The description pseudo-key is redirected
        /// to the real description key, "Units" is blanked when ignoreUnits is set, and a null from
        /// MarkupData becomes an empty string.
        /// </summary>
        string GetMarkupDataForSerialization(string key, AnnotationMarkup markup, bool ignoreUnits)
        {
            if (KeyIsSummable(Document, key))
            {
                return "";
            }

            if (key == KEY_DESCRIPTION_COLUMN)
            {
                return GetDescriptionForSerialization(markup, ignoreUnits);
            }

            if (key == "Units" && ignoreUnits)
            {
                return "";
            }

            return MarkupData.GetSerializableMarkupData(key, markup, Document.DocCatalog.BSIColumns) ?? "";
        }

        /// <summary>
        /// Resolves the value through the configured description data key, not the pseudo-key.
        /// </summary>
        public string GetDescriptionForSerialization(AnnotationMarkup markup, bool ignoreUnits) => GetMarkupDataForSerialization(_descriptionDataKey, markup, ignoreUnits);
        /// <summary>
        /// Returns one string per additional column, in column order, which is the shape
        /// LegendKey.AdditionalData is indexed by.
        /// </summary>
        public List<string> GetAdditionalDataForSerialization(AnnotationMarkup markup, bool ignoreUnits) => _additionalDataKeys.Select(additionalKey => GetMarkupDataForSerialization(additionalKey, markup, ignoreUnits)).ToList();

        #region Load
        /// <summary>
        /// The stamp is stored first, because the dictionary load may need Page, which falls back
        /// to _stamp.
        /// </summary>
        void Load(AnnotationBRXStamp stamp)
        {
            _stamp = stamp;

            var dict = _stamp.Dict[KEY_LEGEND] as PDFDictionary;
            Load(dict);
        }

        /// <summary>
        /// Clear runs first, so items, the reverse map and toolset names from a previous load never
        /// mix with the new ones.
        /// </summary>
        void Load(PDFDictionary dict)
        {
            Clear();

            if (dict == null)
            {
                dict = new PDFDictionary();
            }

            _dict = dict;

            _majorVersion = dict.GetInt(KEY_MAJOR_VERSION, LatestMajorVersion);
            _minorVersion = dict.GetInt(KEY_MINOR_VERSION, LatestMinorVersion);

            Title = dict.GetString(KEY_TITLE, DefaultTitle);
            Opacity = dict.GetFloat(KEY_OPACITY, DefaultOpacity);
            FillOpacity = dict.GetFloat(KEY_FILL_OPACITY, DefaultFillOpacity);
            FillColor = dict.GetIntColor(KEY_FILL_COLOR, DefaultFillColor);
            BodyFontSize = dict.GetFloat(KEY_FONT_SIZE, DefaultFontSize);
            TitleFontSize = dict.GetFloat(KEY_TITLE_FONT_SIZE, DefaultFontSize);
            HeaderFontSize = dict.GetFloat(KEY_HEADER_FONT_SIZE, DefaultFontSize);
            Margin = dict.GetFloat(KEY_MARGIN, DefaultMargin);
            _fontFamily = dict.GetString(KEY_FONT_FAMILY, DefaultFontFamily);
            TableStyle = (LegendTableStyle)dict.GetInt(KEY_TABLE_STYLE, (int)DefaultTableStyle);
            SymbolScale = dict.GetFloat(KEY_SYMBOL_SCALE, DefaultSymbolScale);
            LineWidth = dict.GetFloat(KEY_LINE_WIDTH, DefaultLineWidth);
            FontColor = dict.GetIntColor(KEY_FONT_COLOR, DefaultFontColor);
            Alignment = (HorizontalAlignmentEnum)dict.GetInt(KEY_ALIGNMENT, (int)DefaultAlignment);
            BodyFontStyle = (Standard14.FontStyleEnu)dict.GetInt(KEY_FONT_STYLE, (int)DefaultFontStyle);
            BodyUnderline = dict.GetBool(KEY_UNDERLINE, DefaultUnderline);
            BodyStrikethrough = dict.GetBool(KEY_STRIKETHROUGH, DefaultStrikeThrough);
            TitleFontStyle = (Standard14.FontStyleEnu)dict.GetInt(KEY_TITLE_FONT_STYLE, (int)DefaultFontStyle);
            TitleUnderline = dict.GetBool(KEY_TITLE_UNDERLINE, DefaultUnderline);
            TitleStrikethrough = dict.GetBool(KEY_TITLE_STRIKETHROUGH, DefaultStrikeThrough);
            HeaderFontStyle = (Standard14.FontStyleEnu)dict.GetInt(KEY_HEADER_FONT_STYLE, (int)DefaultFontStyle);
            HeaderUnderline = dict.GetBool(KEY_HEADER_UNDERLINE, DefaultUnderline);
            HeaderStrikethrough = dict.GetBool(KEY_HEADER_STRIKETHROUGH, DefaultStrikeThrough);
            ShowTitle = dict.GetBool(KEY_SHOW_TITLE, defaultValue: DefaultShowTitle);
            ShowColumnHeaders = dict.GetBool(KEY_SHOW_COLUMN_HEADERS, defaultValue: DefaultShowColumnHeaders);
            // A legend saved without a NameID receives a new one here on every load until it is
            // written back.
            NameID = dict.GetString(KEY_NAMEID, null);
            if (NameID == null)
            {
                NameID = PDFUtil.BuildUniqueID();
            }

            BoundToolsetNames.Clear();
            // Only PDFString entries are taken; other object types in the array are skipped.
            var bdict = dict[KEY_BOUND_TOOLSETS] as PDFArray;
            if (bdict != null)
            {
                foreach (var boundTitleObj in bdict.OfType<PDFString>())
                {
                    BoundToolsetNames.Add(new PDFTextString(boundTitleObj).Value);
                }
            }

            // The braces that follow only scope the locals.
            _descriptionDataKey = dict.GetString(KEY_DESCRIPTION_COLUMN, DefaultDescriptionColumn);
            {
                // A saved list replaces the list object outright. Without one, the list is reset
                // to the three default columns.
                if (dict[KEY_ADDITIONAL_COLUMNS] is PDFArray addDict)
                {
                    _additionalDataKeys = addDict.OfType<PDFString>().Select(str => new PDFTextString(str).Value).ToList();
                }
                else
                {
                    _additionalDataKeys.Clear();
                    _additionalDataKeys.Add(KEY_DESCRIPTION_COLUMN);
                    _additionalDataKeys.Add(KEY_QUANTITY_COLUMN);
                    _additionalDataKeys.Add("Units");
                }

                // Each dictionary entry becomes a LegendKey with an empty item, and
                // non-dictionaries are skipped. If two entries produce equal keys, the indexer
                // assignment keeps the later item.
                var dictaDict = dict[KEY_KEYS] as PDFArray;
                if (dictaDict != null)
                {
                    foreach (var objDict in dictaDict.Select(obj => obj as PDFDictionary).Where(objDict => objDict != null))
                    {
                        var newKey = new LegendKey(this, objDict);
                        _itemDict[newKey] = new LegendItem(this, newKey);
                    }
                }

                // A missing entry defaults to Current, while an unrecognised stored integer
                // becomes All.
                PageRangeType = PageRangeIntToFlags(dict.GetInt(KEY_PAGE_RANGE_TYPE, (int)DefaultPageRangeType));
                if (PageRangeType == PageRangeFlags.Custom)
                {
                    var rangeArray = dict[KEY_PAGE_RANGE] as PDFArray;
                    if (rangeArray != null)
                    {
                        CustomPageRange = rangeArray.OfType<PDFNumber>().Select(number => number.ValueInt).ToList();
                    }
                    else
                    {
                        // A custom range with no stored array collapses to the stamp's own page.
                        CustomPageRange = new List<int> { Page.Index };
                    }
                }
                else
                {
                    CustomPageRange = null;
                }

                // Each sums array is paired with keys in _itemDict enumeration order, which must
                // match the order RebuildLegendDict wrote them in. For example, keys [A, B] with
                // Area [10, 20] give A a base Area of 10 and B a base Area of 20. Surplus numbers
                // are ignored, and keys beyond a short array get no base total.
                if (dict[KEY_SUMS] is PDFDictionary sumsDict)
                {
                    foreach (string sumKey in sumsDict.GetKeys())
                    {
                        if (sumsDict[sumKey] is PDFArray sumsArray)
                        {
                            var keyEnumerator = _itemDict.Keys.GetEnumerator();
                            foreach (PDFNumber baseSumNum in sumsArray.OfType<PDFNumber>())
                            {
                                if (!keyEnumerator.MoveNext())
                                {
                                    break;
                                }

                                keyEnumerator.Current.BaseTotals[sumKey] = baseSumNum.ValueFloat;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The inverse of PageRangeFlagsToInt. For example, 2 gives Custom, and an unexpected value
        /// such as 7 gives All.
        /// </summary>
        PageRangeFlags PageRangeIntToFlags(int pageRangeInt)
        {
            switch (pageRangeInt)
            {
                case 0:
                    return PageRangeFlags.All;
                case 1:
                    return PageRangeFlags.Current;
                case 2:
                    return PageRangeFlags.Custom;
                default:
                    return PageRangeFlags.All;
            }
        }

        /// <summary>
        /// Unknown flags are written as 0, which reads back as All.
        /// </summary>
        int PageRangeFlagsToInt(PageRangeFlags pageRangeFlags)
        {
            switch (pageRangeFlags)
            {
                case PageRangeFlags.All:
                    return 0;
                case PageRangeFlags.Current:
                    return 1;
                case PageRangeFlags.Custom:
                    return 2;
                default:
                    return 0;
            }
        }
        #endregion

        #region GetMarkups
        /// <summary>
        /// Leaves the settings and _dict untouched; only items, markup registrations and toolset
        /// names go.
        /// </summary>
        public void Clear()
        {
            _itemDict.Clear();
            _markupNameToKeyDict.Clear();
            BoundToolsetNames.Clear();
        }

        /// <summary>
        /// Re-reads the stamp's stored dictionary, discarding unsaved property changes. Markups are
        /// not re-attached, so every item ends up empty.
        /// </summary>
        public void Reset()
        {
            Load(_stamp);
        }

        /// <summary>
        /// Ignores null or the current stamp. Otherwise it performs the full load sequence against
        /// the new stamp, checking totals without a notification handler.
        /// </summary>
        public void MigrateMarkups(AnnotationBRXStamp legendStamp)
        {
            if (legendStamp == _stamp || legendStamp == null)
            {
                return;
            }

            Load(legendStamp);

            var markups = PagesMarkups.ToList();
            InitializeMarkups(markups);
            VerifyMarkupTotals(null);
        }

        /// <summary>
        /// Looks up by a key that was already built, so the match depends on LegendKey equality.
        /// </summary>
        public bool TryGetLegendItem(LegendKey key, out LegendItem item)
        {
            return _itemDict.TryGetValue(key, out item);
        }

        /// <summary>
        /// The key is rebuilt from the markup's current data, so a markup edited since it was filed
        /// may find a different item or none.
        /// </summary>
        public bool TryGetLegendItem(AnnotationMarkup markup, out LegendItem item)
        {
            return _itemDict.TryGetValue(new LegendKey(this, markup), out item);
        }

        /// <summary>
        /// Uses the registration map, so it reports the key the markup was filed under rather than
        /// the one its current data would produce.
        /// </summary>
        public bool TryGetLegendKey(AnnotationMarkup markup, out LegendKey key)
        {
            key = null;
            if (!_markupNameToKeyDict.ContainsKey(markup.UniqueID))
            {
                return false;
            }

            key = _markupNameToKeyDict[markup.UniqueID];
            return true;
        }

        /// <summary>
        /// True only when an item is stored for the key; the out value is null on a miss.
        /// </summary>
        public bool ContainsKey(LegendKey legendKey)
        {
            TryGetLegendItem(legendKey, out var item);
            return item != null;
        }

        /// <summary>
        /// Requires both that the key from the markup's current data exists and that the markup
        /// sits in that item, so an edited but not yet updated markup reports false.
        /// </summary>
        public bool ContainsMarkup(AnnotationMarkup markup)
        {
            return TryGetLegendItem(new LegendKey(this, markup), out var item) && item.Markups.Contains(markup);
        }

        /// <summary>
        /// For each key, every summable column that has a saved base total is compared with the
        /// item's current total using FloatUtil.Equals; keys without saved totals pass. Any
        /// mismatch, for example a saved Area of 10 against a current total of 12, triggers the
        /// rebuild branch. The handler is notified even when editing is not allowed.
        /// </summary>
        void VerifyMarkupTotals(AutomaticRebuildHandler notifyAutomaticRebuildOnLoad)
        {
            //did we need to rebuild, (has the totals been updated)
            if (!_itemDict.Keys.All(key => SummableAdditionalDataKeys.Where(key.BaseTotals.ContainsKey).All(dataKey =>
            {
                float oldTotal = key.BaseTotals[dataKey];
                float newTotal = (float)_itemDict[key].GetTotal(dataKey);
                return FloatUtil.Equals(oldTotal, newTotal);
            })))
            {
                if (Document.DocSecurityFlags.CanEdit)
                {
                     // Drops columns that are no longer valid for the document; SetAdditionalKeys
                     // then rebuilds the items, and therefore runs only when something was
                     // dropped.
                     var newAdditionalKeys = _additionalDataKeys.Where(key => IsValidColumnKey(key, Document.DocCatalog.BSIColumns)).ToList();
                    if (newAdditionalKeys.Count != _additionalDataKeys.Count)
                    {
                        SetAdditionalKeys(newAdditionalKeys);
                    }

                    // Passing false makes the rebuild's transaction invisible.
                    UpdateStamp(AnnotationBRXStamp.PreservePositionAnchor.UpperLeft, false);

                }

                notifyAutomaticRebuildOnLoad?.Invoke(this, Document.DocSecurityFlags.CanEdit);
            }
        }

        /// <summary>
        /// Empties every item but keeps the items themselves, so keys left without markups are
        /// still saved under Keys, although RebuildStamp does not draw them.
        /// </summary>
        public void InitializeMarkups(IEnumerable<AnnotationMarkup> annotationMarkups)
        {
            foreach (var key in _itemDict.Values)
            {
                key.Markups.Clear();
            }

            _markupNameToKeyDict.Clear();

            foreach (var markup in annotationMarkups)
            {
                AddMarkup(markup);
            }
        }

        /// <summary>
        /// Returns the stored item when the key already has one, so repeated calls with equal keys
        /// share a single item.
        /// </summary>
        public LegendItem GetOrCreateLegendItem(LegendKey key)
        {
            if (_itemDict.TryGetValue(key, out var existing))
            {
                return existing;
            }

            var newItem = new LegendItem(this, key);
            _itemDict.Add(key, newItem);
            return newItem;
        }

        /// <summary>
        /// Returns null instead of the item when the key already exists, letting callers tell
        /// creation apart from reuse.
        /// </summary>
        public LegendItem CreateNewLegendItem(LegendKey key)
        {
            if (_itemDict.TryGetValue(key, out _))
            {
                return null;
            }

            var newItem = new LegendItem(this, key);
            _itemDict.Add(key, newItem);
            return newItem;
        }

        /// <summary>
        /// Returns the item only when the markup was actually added. It returns null for an invalid
        /// markup, for a key that has no item and for a markup the item already holds.
        /// </summary>
        public LegendItem AddMarkup(AnnotationMarkup markup)
        {

            if (!IsValidMarkup(markup))
            {
                return null;
            }

            var key = new LegendKey(this, markup);
            if (!_itemDict.TryGetValue(key, out var item))
            {
                return null;
            }

            if (item.Markups.Contains(markup))
            {
                return null;
            }

            item.Markups.Add(markup);
            AddMarkupToNameToKeyDict(markup, key);
            return item;
        }

        /// <summary>
        /// A parent keeps the first key it was registered under. Child IDs go through
        /// Dictionary.Add, which throws on a duplicate, so children must not already be registered.
        /// </summary>
        void AddMarkupToNameToKeyDict(AnnotationMarkup markup, LegendKey key)
        {
            if (!_markupNameToKeyDict.ContainsKey(markup.UniqueID))
            {
                _markupNameToKeyDict.Add(markup.UniqueID, key);
            }

            if (markup.IsGroupedParent)
            {
                foreach (var childMarkup in markup.GetGroupChildren())
                {
                    _markupNameToKeyDict.Add(childMarkup.UniqueID, key);
                }
            }

        }

        /// <summary>
        /// Removes the parent and any registered children; missing IDs are skipped.
        /// </summary>
        void RemoveMarkupFromNameToKeyDict(AnnotationMarkup markup)
        {
            if (_markupNameToKeyDict.ContainsKey(markup.UniqueID))
            {
                _markupNameToKeyDict.Remove(markup.UniqueID);
            }

            if (markup.IsGroupedParent)
            {
                foreach (var childMarkup in markup.GetGroupChildren().Where(child => _markupNameToKeyDict.ContainsKey(child.UniqueID)))
                {
                    _markupNameToKeyDict.Remove(childMarkup.UniqueID);
                }
            }
        }

        /// <summary>
        /// Prefers the registered key so that a markup whose data changed is still found, and falls
        /// back to the key from its current data. It returns the item whenever the key exists,
        /// whether or not the markup was in it.
        /// </summary>
        public LegendItem RemoveMarkup(AnnotationMarkup markup)
        {
            if (!IsValidMarkup(markup))
            {
                return null;
            }

            if (!_markupNameToKeyDict.TryGetValue(markup.UniqueID, out var key))
            {
                key = new LegendKey(this, markup);
            }

            if (!_itemDict.TryGetValue(key, out var item))
            {
                return null;
            }

            item.Markups.Remove(markup);
            RemoveMarkupFromNameToKeyDict(markup);
            return item;
        }

        /// <summary>
        /// Re-files a markup after its data changed. Children of a grouped parent are first
        /// detached from their own items. Then, if no item exists for the new key, a previously
        /// tracked markup is detached from its old item and an empty item is created for the new
        /// key; the markup is not added to it. If an item exists, the markup is moved into it
        /// unless it is already there.
        /// </summary>
        public LegendItemUpdate UpdateMarkup(AnnotationMarkup markup)
        {
            if (!IsValidMarkup(markup))
            {
                return null;
            }

            bool topLevelParentChanged = false;

            if (markup.IsGroupedParent)
            {
                foreach (var childMarkup in markup.GetGroupChildren())
                {
                    if (_markupNameToKeyDict.TryGetValue(childMarkup.UniqueID, out var childDictKey))
                    {
                        if (_itemDict.TryGetValue(childDictKey, out var childLegendItem))
                        {
                            // Matches by UniqueID rather than by reference, so another instance
                            // representing the same markup is also removed.
                            childLegendItem.Markups.RemoveWhere(m => m.UniqueID == childMarkup.UniqueID);
                            RemoveMarkupFromNameToKeyDict(childMarkup);
                            topLevelParentChanged = true;
                        }
                        else
                        {
                            // There is a Legend item for this child markup, but not the child itself. This means there is a conflict. One markup is suggesting it is a child, but this legend suggests otherwise. Abort this update!
                            if (markup.TreatAsGroup)
                            {
                                // Exception: A top-level markup and a child share the same custom area properties, but their data does not match. As result, the parent has been split from the child.
                                return null;
                            }
                        }
                    }
                }
            }

            // Built after the children are detached, from the parent's current data.
            var newLegendKey = new LegendKey(this, markup);
            if (!_itemDict.TryGetValue(newLegendKey, out var newLegendItem))
            {
                if (_markupNameToKeyDict.TryGetValue(markup.UniqueID, out var oldLegendKey))
                {
                    // The returned update carries OldItem only when the old key still had an item.
                    var returnItemUpdate = new LegendItemUpdate();

                    if (_itemDict.TryGetValue(oldLegendKey, out var oldLegendItem))
                    {
                        oldLegendItem.Markups.RemoveWhere(m => m.UniqueID == markup.UniqueID);
                        returnItemUpdate.OldItem = oldLegendItem;
                    }

                    RemoveMarkupFromNameToKeyDict(markup);

                    // The key is absent from _itemDict at this point, so CreateNewLegendItem
                    // always returns a new item here.
                    var justCreatedLegendItem = CreateNewLegendItem(newLegendKey);
                    returnItemUpdate.NewItem = justCreatedLegendItem;
                    returnItemUpdate.NewItemWasJustCreated = true;
                    return returnItemUpdate;
                }
                else if (topLevelParentChanged)
                {
                    // Reached when the markup was not tracked but its children were moved out, so
                    // the group gets an item of its own.
                    var newItem =CreateNewLegendItem(newLegendKey);
                    return new LegendItemUpdate { OldItem = null, NewItem = newItem, NewItemWasJustCreated = true };
                }

                // markup is not being tracked, and legend item does not exist
                return null;
            }

            // OldItem stays null unless the markup is moved below.
            var itemUpdate = new LegendItemUpdate { NewItem = newLegendItem };

            //early exit when item has newest data
            if (newLegendItem.Markups.All(m => m.UniqueID != markup.UniqueID))
            {
                // Runs only when the target item does not yet hold this markup; the markup is
                // removed from whatever item it was registered under before being added.
                if (_markupNameToKeyDict.TryGetValue(markup.UniqueID, out var oldLegendKey))
                {
                    if (_itemDict.TryGetValue(oldLegendKey, out var oldLegendItem))
                    {
                        oldLegendItem.Markups.RemoveWhere(m => m.UniqueID == markup.UniqueID);
                        itemUpdate.OldItem = oldLegendItem;
                    }

                    RemoveMarkupFromNameToKeyDict(markup);
                }

                newLegendItem.Markups.Add(markup);
                AddMarkupToNameToKeyDict(markup, newLegendKey);

            }

            return itemUpdate;
        }

        /// <summary>
        /// Unregisters each markup and its children before dropping the item, so the reverse map
        /// never points at a removed key.
        /// </summary>
        public void RemoveLegendItem(LegendItem item)
        {
            foreach (var markup in item.Markups)
            {
                RemoveMarkupFromNameToKeyDict(markup);
            }

            _itemDict.Remove(item.Key);
        }
        #endregion

        #region State Serialization
        /// <summary>
        /// Wraps the redraw in a document transaction. A null transaction only skips the visibility
        /// setting, and TransactionEnd is always called after the rebuild.
        /// </summary>
        public void UpdateStamp(AnnotationBRXStamp.PreservePositionAnchor anchor = AnnotationBRXStamp.PreservePositionAnchor.UpperLeft, bool pVisibleTransaction = true)
        {
            var doc = Document;
            var transaction = doc.TransactionStart(Resources.StrUpdateMarkupLegend);
            if (transaction != null)
            {
                transaction.Visible = pVisibleTransaction;
            }

            RebuildStamp(anchor);

            doc.TransactionEnd();
        }

        /// <summary>
        /// Inspects only the first font resource of the normal appearance form and returns it only
        /// when its family equals _fontFamily exactly; otherwise it returns null.
        /// </summary>
        public PDFFont GetFirstFont()
        {
            var n = Stamp.GetNormalAppearanceStream()?.FormObject;
            if (n == null)
            {
                return null;
            }

            var dict = n.GetResources("Font");
            if (dict != null && dict.Count > 0)
            {
                var keys = new List<string>(dict.GetKeys());
                var font = Stamp.Document.FontCatalog?.Load(n, keys[0]);
                if (font?.FontFamily == _fontFamily)
                {
                    return font;
                }
            }

            return null;
        }


        /// <summary>
        /// Wraps the same font for font-item consumers, passing null through.
        /// </summary>
        public AFontItem GetFirstFontItem()
        {
            var firstLoadedFont = GetFirstFont();
            if (firstLoadedFont == null)
            {
                return null;
            }
           
            return new PDFFontItem(firstLoadedFont);
         }

        /// <summary>
        /// Collects every character the stamp can show: the title, the localized header names (even
        /// when headers are hidden) and the displayed cell text of every key, including keys
        /// without markups. The set drives font subsetting and per-character fallback.
        /// </summary>
        HashSet<char> GetCharSet()
        {
            var charSet = new HashSet<char>();

            if (Title != null)
            {
                foreach (char c in Title)
                {
                    charSet.Add(c);
                }
            }

            foreach (char c in AdditionalDataKeys.SelectMany(k => LocalizeDataKey(k).ToCharArray()))
            {
                charSet.Add(c);
            }

            foreach (var key in _itemDict.Keys)
            {
                for (int i = 0; i < _additionalDataKeys.Count; i++)
                {
                    string s = GetAdditionalDataForDisplay(key, i);

                    foreach (char c in s)
                    {
                        charSet.Add(c);
                    }
                }
            }

            return charSet;
        }

        /// <summary>
        /// Drops and removes every font resource on the normal appearance form, then embeds each
        /// item subset to the current characters. _fontFamily ends as the family of whichever item
        /// the set enumerates last. System fonts that cannot be editably embedded raise a
        /// once-dismissable warning.
        /// </summary>
        public List<PDFFontItem> SetFonts(HashSet<AFontItem> fontItems)
        {
             var doc = Stamp.GetNormalAppearanceStream().FormObject;

            var resources = doc.GetResources("Font");
            if (resources != null && resources.Count > 0)
            {
                foreach (var key in resources.GetKeys())
                {
                    var loadedFont = doc.Document.FontCatalog.Load(doc, key);
                    doc.Document.FontCatalog.TryDropFont(loadedFont, doc);
                }

                doc.RemoveResources("Font");
            }

            var returnFonts = new List<PDFFontItem>();

            foreach (var fontItem in fontItems)
            {
                var newFont = doc.EmbedFont(fontItem, GetCharSet());
                returnFonts.Add(newFont);
                _fontFamily = newFont.PDFFont.FontFamily ;

                if (fontItem is SystemFontItem && !fontItem.Font.CanEditableEmbed)
                {
                    string message = string.Format(Resources.ErrMsgFontNotEmbeddedDueToLicLimit, fontItem.PostscriptName);
                    Stamp.Document.Documents.DoWarningDoNotShowAgain("FontLicenseWarning", message);
                }

            }

            return returnFonts;
        }

        /// <summary>
        /// The single-font form of SetFonts: it clears all fonts on the form, embeds this one and
        /// adopts its family.
        /// </summary>
        public PDFFontItem SetFont(AFontItem fontItem)
        {
            var doc = Stamp.GetNormalAppearanceStream().FormObject;

            var resources = doc.GetResources("Font");
            if (resources != null && resources.Count > 0)
            {
                foreach (var key in resources.GetKeys())
                {
                    var loadedFontObject = doc.Document.FontCatalog.Load(doc, key);
                    doc.Document.FontCatalog.TryDropFont(loadedFontObject, doc);
                }

                doc.RemoveResources("Font");
            }

            var returnFont = doc.EmbedFont(fontItem, GetCharSet());
            _fontFamily = returnFont.PDFFont.FontFamily;

            if (fontItem is SystemFontItem && !fontItem.Font.CanEditableEmbed)
            {
                string message = string.Format(Resources.ErrMsgFontNotEmbeddedDueToLicLimit, fontItem.PostscriptName);
                Stamp.Document.Documents.DoWarningDoNotShowAgain("FontLicenseWarning", message);
            }

            return returnFont;
        }

        /// <summary>
        /// Built fresh on each access; duplicates collapse. For example, body None with header and
        /// title Bold gives {None, Bold}, so LoadFonts resolves two fonts.
        /// </summary>
        public HashSet<Standard14.FontStyleEnu> FontStyles => new HashSet<Standard14.FontStyleEnu>
        {
            BodyFontStyle,
            HeaderFontStyle,
            TitleFontStyle
        };
        #endregion

        #region Additional Data Keys
        /// <summary>
        /// Flattens all items' markups; a markup appears once per item that holds it.
        /// </summary>
        public IEnumerable<AnnotationMarkup> TrackedMarkups=> _itemDict.Values.SelectMany(item => item.Markups);

        #endregion

        #region Display
        /// <summary>
        /// Result of UpdateMarkup. OldItem is the item a markup left, NewItem is the item it now
        /// belongs to or the one created for it, and the flag marks creation.
        /// </summary>
        public class LegendItemUpdate
        {
            public LegendItem OldItem;
            public LegendItem NewItem;
            public bool NewItemWasJustCreated;
        }

        /// <summary>
        /// ForceBold and ForceItalic come from the font cache match. They are passed to the text
        /// renderer and also make RebuildStamp set the stroke colour before printing.
        /// </summary>
        class LoadedFont
        {
            public PDFFontItem FontItem;
            public bool ForceBold;
            public bool ForceItalic;
        }

        /// <summary>
        /// Scales the font's 1000-unit metrics to the point size. For example, an ascent of 800 and
        /// a descent of -200 at size 12 give Ascent 9.6, Descent -2.4 and DescentOffset 1.2, which
        /// is the baseline lift used for every text row.
        /// </summary>
        class LegendFont
        {
            public readonly LoadedFont LoadedFont;
            public readonly float FontSize;
            public readonly float Height;
            public readonly float DescentOffset;
            public readonly float Descent;
            public readonly float Ascent;

            public LegendFont(LoadedFont loadedFont, float fontSize)
            {
                LoadedFont = loadedFont;
                FontSize = fontSize;
                Height = LoadedFont.FontItem.GetHeight() * fontSize;
                Ascent = loadedFont.FontItem.Ascent / 1000f * fontSize;
                Descent = loadedFont.FontItem.Descent / 1000f * fontSize;
                DescentOffset = -Descent / 2f;
            }
        }

        /// <summary>
        /// Resolves one embedded font for each style the legend needs. Embedded fonts of
        /// _fontFamily are indexed by their style. If none match, Helvetica is used and the family
        /// resets to the default, and missing styles are matched within the first matched family.
        /// Each font is then swapped for a better one for any character it lacks, re-matched to
        /// obtain the force flags, and either reused from the form or newly embedded. Font
        /// resources left unused are removed and dropped.
        /// </summary>
        Dictionary<Standard14.FontStyleEnu, LoadedFont> LoadFonts(DocObject docObject, HashSet<char> charSet)
        {
            var retDict = new Dictionary<Standard14.FontStyleEnu, LoadedFont>();
            var resources = docObject.GetResources("Font");
            var loadedFonts = new List<PDFFontItem>();
            if (resources != null && resources.Count > 0)
            {
                foreach (var key in new List<string>(resources.GetKeys()))
                {
                    PDFFont font = docObject.Document.FontCatalog.Load(docObject, key);
                    if (font != null)
                    {
                        var fontItem = new PDFFontItem(font);
                        loadedFonts.Add(fontItem);
                    }
                }
            }

            var matchedFonts = new Dictionary<Standard14.FontStyleEnu, AFontItem>();
            foreach (var font in loadedFonts.Where(font => string.Equals(_fontFamily, font.PDFFont.FontFamily, StringComparison.OrdinalIgnoreCase)))
            {
                var flags = Standard14.FontStyleEnu.None;
                if (font.Bold || font.ForceBold)
                {
                    flags |= Standard14.FontStyleEnu.Bold;
                }

                if (font.Italic || font.ForceItalic)
                {
                    flags |= Standard14.FontStyleEnu.Italic;
                }

                matchedFonts.Add(flags, font);
            }

            // Every style lookup and fallback below goes through this shared font cache.
            var fontCache = PDFFactory.Worker.GetFontCache();

            var fontStyles = FontStyles;
            if (!matchedFonts.Any())
            {
                foreach (var fontStyle in fontStyles)
                {
                    bool isBold = fontStyle.HasFlag(Standard14.FontStyleEnu.Bold);
                    bool isItalic = fontStyle.HasFlag(Standard14.FontStyleEnu.Italic);
                    var item = fontCache.MatchFont(isBold, isItalic, fontCache.Helvetica.FamilyName);
                    matchedFonts.Add(fontStyle, item);
                }

                _fontFamily = DefaultFontFamily;
            }

            // Fills styles still missing after the family match, for example an Italic title when
            // only regular and bold faces are embedded.
            foreach (var fontStyle in fontStyles)
            {
                if (!matchedFonts.ContainsKey(fontStyle))
                {
                    var currentFont = matchedFonts.FirstOrDefault().Value;
                    var isBold = fontStyle.HasFlag(Standard14.FontStyleEnu.Bold);
                    var isItalic = fontStyle.HasFlag(Standard14.FontStyleEnu.Italic);
                    var item = fontCache.MatchFont(isBold, isItalic, currentFont.FamilyName);
                    matchedFonts.Add(fontStyle, item);
                }
            }

            foreach (var matchedFontPair in matchedFonts)
            {
                var fontStyle = matchedFontPair.Key;

                var matchingFontItem = matchedFontPair.Value;

                // Only fonts loaded from the PDF need loading here; other font items are left as
                // they are.
                if (!matchingFontItem.HasFontLoaded && matchingFontItem.IsPDFFontItem)
                {
                    ((PDFFontItem)matchingFontItem).PDFFont.LoadFont();
                }

                // Each character can replace the candidate with a better parent, and later
                // characters test against the replacement, so the final font is the last one the
                // cache preferred.
                foreach (char c in charSet)
                {
                    AFontItem bestParent = null;
                    if (fontCache.TryFindBetterFont(matchingFontItem, c, out bestParent))
                    {
                        matchingFontItem = bestParent;
                    }
                }


                var loaded = new LoadedFont();
                string weight = fontStyle.HasFlag(Standard14.FontStyleEnu.Bold) ? "Bold" : "Normal";
                string width = fontStyle.HasFlag(Standard14.FontStyleEnu.Italic) ? "Italic" : "Normal";
                var matchedFont = fontCache.MatchFont(null, width, weight, matchingFontItem.FamilyName, out bool forceItalic, out bool forceBold, out _);
                loaded.ForceBold = forceBold;
                loaded.ForceItalic = forceItalic;

                // Reuses an embedded font whose matching item is the matched font, avoiding a
                // second embed of the same face.
                var existingFont = loadedFonts.FirstOrDefault(font => matchedFont == font.PDFFont.MatchingFontItem);
                if (existingFont != null)
                {
                    existingFont.PDFFont.LoadFont();
                    loaded.FontItem = existingFont;
                }
                else
                {
                    loaded.FontItem = EmbedFont(docObject, matchedFont, charSet);
                }

                // Updated on every style, so after the loop it holds the family of the last
                // resolved font.
                _fontFamily = loaded.FontItem.PDFFont.FontFamily;

                retDict.Add(fontStyle, loaded);
            }

            // Only runs when the form had font resources; fonts that no resolved style uses are
            // unlinked from the form and dropped from the catalog.
            if (resources != null)
            {
                foreach (var existingFont in loadedFonts)
                {
                    if (retDict.Values.All(lf => lf.FontItem != existingFont))
                    {
                        docObject.SetResourcePtr("Font", existingFont.ResourceName, null);
                        docObject.Document.FontCatalog.TryDropFont(existingFont.PDFFont, docObject);
                    }
                }
            }

            return retDict;
        }

        /// <summary>
        /// Creates a font in the catalog, subset to the given characters; the embed status is
        /// discarded.
        /// </summary>
        PDFFontItem EmbedFont(DocObject pDocObject, AFontItem pFontItem, HashSet<char> charSet)
        {
            var doc = pDocObject.Document;
            var fontStatus = new PDFFont.FontEmbedStatusEnu();

            return new PDFFontItem(doc.FontCatalog.CreateFontFromItem(doc, pDocObject, pFontItem, charSet, out fontStatus));
        }

        /// <summary>
        /// Orders rows by the number of additional data entries, then column by column on the
        /// displayed text using AlphanumericComparer. For example, a key with two entries sorts
        /// before one with three.
        /// </summary>
        class LegendKeySortComparison : Comparer<LegendKey>
        {
            private readonly AlphanumericComparer _comparer = new AlphanumericComparer();
            private readonly MarkupLegend _legend;
            public LegendKeySortComparison(MarkupLegend legend)
            {
                _legend = legend;
            }

            public override int Compare(LegendKey x, LegendKey y)
            {
                int count = x.AdditionalData.Count.CompareTo(y.AdditionalData.Count);
                if (count != 0)
                {
                    return count;
                }

                for (int i = 0; i < x.AdditionalData.Count; i++)
                {
                    string xData = _legend.GetAdditionalDataForDisplay(x, i);
                    string yData = _legend.GetAdditionalDataForDisplay(y, i);
                    int sort = _comparer.Compare(xData, yData);
                    if (sort != 0)
                    {
                        return sort;
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// The outer outline uses the full line width in every table style.
        /// </summary>
        float OutlineBorderWidth => LineWidth;

        /// <summary>
        /// Vertical column separators exist only in Gridlines and Vertical styles; a zero width
        /// removes them from both drawing and the width arithmetic.
        /// </summary>
        float VerticalBorderWidth
        {
            get
            {

                switch (TableStyle)
                {
                    case LegendTableStyle.Gridlines:
                    case LegendTableStyle.Vertical:
                        return LineWidth;
                    case LegendTableStyle.Outline:
                    case LegendTableStyle.Horizontal:
                        return 0;
                }

                return 0;
            }
        }

        /// <summary>
        /// The rule under the title is drawn in every style except Outline.
        /// </summary>
        float TitleUnderbarBorderWidth
        {
            get
            {
                switch (TableStyle)
                {
                    case LegendTableStyle.Outline:
                        return 0;
                    default:
                        return LineWidth;
                }
            }
        }

        /// <summary>
        /// Row separators and the header rule exist only in Gridlines and Horizontal styles; a zero
        /// width keeps them out of the height arithmetic too.
        /// </summary>
        float HorizontalBorderWidth
        {
            get
            {
                switch (TableStyle)
                {
                    case LegendTableStyle.Gridlines:
                    case LegendTableStyle.Horizontal:
                        return LineWidth;
                    case LegendTableStyle.Vertical:
                    case LegendTableStyle.Outline:
                        return 0;
                }

                return 0;
            }
        }

        /// <summary>
        /// Redraws the whole appearance in two passes: first it resolves fonts and measures every
        /// cell to size the table, then it draws the fill, title, headers, rows and borders.
        /// Finally it writes the legend dictionary, the content stream and the BBox to the stamp.
        /// Without a stamp it does nothing.
        /// </summary>
        public void RebuildStamp(AnnotationBRXStamp.PreservePositionAnchor anchor = AnnotationBRXStamp.PreservePositionAnchor.UpperLeft)
        {
            if (_stamp == null)
            {
                return;
            }

            bool isnull;
            // The null flag from the appearance lookup is passed on to each key's symbol drawing.
            var doc = _stamp.GetAppearanceStream(out isnull).FormObject;
            var pcb = new PDFContentBuilder();
            var renderer = new PCBTextRenderer(pcb);

            //First Pass: Create Font, FontSize Parings for the stamp and measure using them

            var loadedFonts = LoadFonts(doc, GetCharSet());
            // LoadFonts returns an entry for every style in FontStyles, so these three lookups
            // find a font.
            var titleFont = new LegendFont(loadedFonts[TitleFontStyle], TitleFontSize);
            var headerFont = new LegendFont(loadedFonts[HeaderFontStyle], HeaderFontSize);
            var bodyFont = new LegendFont(loadedFonts[BodyFontStyle], BodyFontSize);

            // Keys without markups are left out of the drawing but stay in _itemDict.
            var sortedKeys = _itemDict.Keys.Where(key => _itemDict[key].Markups.Any()).ToList();
            sortedKeys.Sort(new LegendKeySortComparison(this));

            // Null or empty text measures 0, so empty cells add no width.
            Func<string, LegendFont, float> measureStringFunc = (str, font) => string.IsNullOrEmpty(str) ? 0 : pcb.MeasureString(str, font.LoadedFont.FontItem, font.FontSize);

            //Create a list of widths for each header, as well as the total the widest of those for use in sizing the stamp
            var maxLengthList = new List<List<float>>();
            // Each column collects one body-font width per drawn row plus the header width when
            // headers are shown; the widest entry becomes the column width, and a column with no
            // entries is 0 wide.
            for (int i = 0; i < _additionalDataKeys.Count; i++)
            {
                var widths = sortedKeys.Select(key => measureStringFunc(GetAdditionalDataForDisplay(key, i), bodyFont)).ToList();
                if (ShowColumnHeaders)
                {
                    widths.Add(measureStringFunc(LocalizeDataKey(_additionalDataKeys[i]), headerFont));
                }

                maxLengthList.Add(widths);
            }

            var maxLengths = maxLengthList.Select(widths => widths.Any() ? widths.Max() : 0).ToList();

            // The symbol cell is a square of body height times SymbolScale. For example, a height
            // of 14 at scale 1.5 gives 21, a symbol column of 4 + 21 + 4 = 29 and a text lift of
            // (21 - 14) / 2 = 3.5.
            float dataPercentWidth = bodyFont.Height * SymbolScale;
            float symbolColumnWidth = Margin + dataPercentWidth + Margin;
            float dataYOffset = Math.Max(0, (dataPercentWidth - bodyFont.Height)) / 2;

            int columnYOffset = 0;
            int titleYOffset = 0;

            //Rowheight
            float rowHeight = Margin + Math.Max(dataPercentWidth, bodyFont.Height) + Margin;
            // Each header or title band includes its own rule width, which is 0 in styles that
            // draw no rule.
            float headerHeight = Margin + headerFont.Height + Margin + HorizontalBorderWidth; //Using header to layout Column designations
            float titleHeight = Margin + titleFont.Height + Margin + TitleUnderbarBorderWidth;

            // The minus HorizontalBorderWidth accounts for rounding errors
            float stampHeight = OutlineBorderWidth + (rowHeight + HorizontalBorderWidth) * sortedKeys.Count + OutlineBorderWidth;
            // Rows contribute one separator each, and subtracting one removes the separator
            // counted after the last row. For example, outline 1, row 29, separator 1 and 3 rows
            // give 1 + 30 × 3 + 1 - 1 = 91.
            stampHeight -= HorizontalBorderWidth;
            // The top edge of the row area; rows are drawn downward from here, with the header and
            // title bands stacked above it.
            float contentHeight = stampHeight - OutlineBorderWidth;

            if (ShowTitle)
            {
                stampHeight += titleHeight;
            }

            if (ShowColumnHeaders)
            {
                stampHeight += headerHeight;
            }

            // Outline, symbol column, then per column a separator plus margins around the text,
            // then outline. For example, columns of 50 and 30 in Gridlines style with a line width
            // of 1 give 1 + 29 + 59 + 39 + 1 = 129.
            float stampWidthNoTitle = OutlineBorderWidth + symbolColumnWidth + maxLengths.Sum(val => VerticalBorderWidth + Margin + val + Margin) + OutlineBorderWidth;

            float titleExtraLeadingIndent = 0;
            // A title wider than the table widens the stamp, and half the excess becomes a leading
            // indent that later shifts the table right to centre it. For example, a title of 150
            // plus margins is 158 against 129, giving an indent of 14.5.
            if (ShowTitle)
            {
                float strWidth = measureStringFunc(Title, titleFont) + (Margin * 2);
                if (strWidth > stampWidthNoTitle)
                {
                    titleExtraLeadingIndent = (strWidth - stampWidthNoTitle) / 2;
                    stampWidthNoTitle = strWidth;
                }
            }

            //Draw Area
            if (FillOpacity > 0 && !Annotation.IsColorTransparent(FillColor))
            {
                // The fill sits inside Push and Pop so its graphics state does not reach the text.
                pcb.Push();

                // An extended graphics state is added only for a non-default fill opacity, under
                // the fixed resource name R0.
                if (FillOpacity != DefaultFillOpacity)
                {

                    var fillGs = new PDFExtendedGraphicsState
                    {
                        AlphaFill = FillOpacity,
                        AlphaStroke = DefaultFillOpacity
                    };
                    var fillDict = fillGs.Dict;
                    const string fillRName = "R0";
                    doc.AddResource("ExtGState", fillRName, fillDict);

                    pcb.SetGraphicsState(fillRName);
                }

                pcb.SetFillRGB(FillColor);
                // Drawn from the origin across the widened width, before the indent translation is
                // applied.
                pcb.Rectangle(0, 0, stampWidthNoTitle, stampHeight);
                pcb.Fill();

                pcb.Pop();
            }

            // Not wrapped in Push, so the text colour and the R1 opacity apply to everything drawn
            // afterwards, borders included.
            pcb.SetFillRGB(FontColor);
            if (Opacity != DefaultOpacity)
            {
                var alphaGs = new PDFExtendedGraphicsState
                {
                    AlphaFill = Opacity,
                    AlphaStroke = Opacity
                };
                var alphaDict = alphaGs.Dict;
                const string alphaRName = "R1";
                doc.AddResource("ExtGState", alphaRName, alphaDict);

                pcb.SetGraphicsState(alphaRName);
            }

            // One argument object is reused and mutated for the header and body sections below.
            var lineArgs = new DradeZa.Legend.Extensions.LineArgs
            {
                StrikeThroughText = TitleStrikethrough,
                UnderlineText = TitleUnderline,
                HalfAscent = titleFont.Ascent / 2,
                HalfDescent = titleFont.Descent / 2,
                LineColor = FontColor,
                LineWidth = TitleFontSize / 24  //This width gives a visually pleasing strikethrough or underline for the given TitleFontSize
            };

            if (ShowTitle)
            {
                pcb.Push();
                var normalDistance = ShowColumnHeaders ? headerHeight : 0;
                // The title baseline sits above the rows, the header band when shown, the title
                // rule and a margin, lifted by the title font's descent offset.
                pcb.TransformMatrix(BBMatrix.Translation(OutlineBorderWidth + Margin, contentHeight + normalDistance + TitleUnderbarBorderWidth + Margin + titleFont.DescentOffset));

                var titleArgs = new DradeZa.Legend.Extensions.PrintArgs()
                {
                    TextRenderer = renderer,
                    Text = Title,
                    TextWidth = measureStringFunc(Title, titleFont),
                    AvailableWidth = stampWidthNoTitle - (Margin * 2) - (OutlineBorderWidth * 2),
                    YOffset = titleYOffset,
                    Alignment = HorizontalAlignmentEnum.Center,
                    LineArgs = lineArgs
                };

                renderer.SetFont(titleFont.LoadedFont.FontItem, titleFont.LoadedFont.FontItem.PDFFont.ResourceName, TitleFontSize, titleFont.LoadedFont.ForceBold, titleFont.LoadedFont.ForceItalic);
                if (titleFont.LoadedFont.ForceBold)
                {
                    pcb.SetStrokeRGB(FontColor);
                }

                pcb.PrintString(titleArgs);

                // The title rule is placed back down at the bottom of the title band, half a line
                // width lower so the stroke lies inside the band.
                if (TableStyle != LegendTableStyle.Outline && LineWidth > 0)
                {
                    pcb.SetStrokeRGB(Stamp.Color);
                    pcb.SetLineWidth(LineWidth);

                    float descDist = -Margin - titleFont.DescentOffset - (LineWidth / 2);
                    pcb.MoveTo(-Margin, descDist);
                    pcb.LineTo(stampWidthNoTitle, descDist);
                    pcb.Stroke();
                }

                pcb.Pop();
            }

            // Applied outside any Push, so the headers, rows and all later borders are shifted
            // right by the indent; later strokes subtract it to reach the left edge.
            if (titleExtraLeadingIndent > 0)
            {
                pcb.TransformMatrix(BBMatrix.Translation(titleExtraLeadingIndent, 0));
            }

            lineArgs.UnderlineText = HeaderUnderline;
            lineArgs.StrikeThroughText = HeaderStrikethrough;
            lineArgs.HalfAscent = (headerFont.Ascent / 2);
            lineArgs.HalfDescent = (headerFont.Descent / 2);
            lineArgs.LineWidth = HeaderFontSize / 24;  //This width gives a visually pleasing strikethrough or underline for the given HeaderFontSize

            if (ShowColumnHeaders)
            {
                pcb.Push();

                // Headers start after the outline, the symbol column, the first separator and a
                // margin, on the first header baseline.
                pcb.TransformMatrix(BBMatrix.Translation(OutlineBorderWidth + symbolColumnWidth + VerticalBorderWidth + Margin, contentHeight + HorizontalBorderWidth + Margin + headerFont.DescentOffset));

                for (int i = 0; i < _additionalDataKeys.Count; i++)
                {
                    var additionalKey = _additionalDataKeys[i];
                    float width = maxLengths[i];
                    var localized = LocalizeDataKey(additionalKey);
                    var printArgs = new DradeZa.Legend.Extensions.PrintArgs()
                    {
                        TextRenderer = renderer,
                        Text = localized,
                        TextWidth = measureStringFunc(localized, headerFont),
                        AvailableWidth = width,
                        YOffset = columnYOffset,
                        Alignment = Alignment,
                        LineArgs = lineArgs
                    };

                    renderer.SetFont(headerFont.LoadedFont.FontItem, headerFont.LoadedFont.FontItem.PDFFont.ResourceName, HeaderFontSize, headerFont.LoadedFont.ForceBold, headerFont.LoadedFont.ForceItalic);
                    if (headerFont.LoadedFont.ForceBold)
                    {
                        pcb.SetStrokeRGB(FontColor);
                    }

                    pcb.PrintString(printArgs);
                    // Advances by the column width, both margins and a separator, mirroring the
                    // width formula so that headers and cells line up.
                    pcb.TransformMatrix(BBMatrix.Translation(width + (Margin * 2) + VerticalBorderWidth, 0));
                }

                pcb.Pop();
                // The rule under the headers is drawn only in Gridlines and Horizontal styles; it
                // starts at minus the indent to cancel the earlier shift.
                if (TableStyle != LegendTableStyle.Outline && TableStyle != LegendTableStyle.Vertical && LineWidth > 0)
                {
                    pcb.Push();

                    //Column Borders
                    pcb.SetStrokeRGB(Stamp.Color);
                    pcb.SetLineWidth(LineWidth);
                    pcb.TransformMatrix(BBMatrix.Translation(0, contentHeight + LineWidth / 2));
                    pcb.MoveTo(-titleExtraLeadingIndent, 0);
                    pcb.LineTo(stampWidthNoTitle, 0);
                    pcb.Stroke();

                    pcb.Pop();
                }
            }

            lineArgs.UnderlineText = BodyUnderline;
            lineArgs.StrikeThroughText = BodyStrikethrough;
            lineArgs.HalfAscent = (bodyFont.Ascent / 2);
            lineArgs.HalfDescent = (bodyFont.Descent / 2);
            lineArgs.LineWidth = BodyFontSize / 24;  //This width gives a visually pleasing strikethrough or underline for the given BodyFontSize

            // The body font is set once, and every row uses it.
            renderer.SetFont(bodyFont.LoadedFont.FontItem, bodyFont.LoadedFont.FontItem.PDFFont.ResourceName, BodyFontSize, bodyFont.LoadedFont.ForceBold, bodyFont.LoadedFont.ForceItalic);
            if (bodyFont.LoadedFont.ForceBold)
            {
                pcb.SetStrokeRGB(FontColor);
            }

            // Scale the count keys based on the max scale, division happens hera because we don't know the max scale in the legend key itself.
            var countKeys = sortedKeys.Where(key => key.Type == AnnotationTypeEnu.MeasureCount).ToList();
            // Every count key gets the same ratio of 0.6 divided by the largest count scale. For
            // example, scales 2 and 4 give 0.15 for both keys.
            if (countKeys.Any())
            {
                var maxCountScale = countKeys.Select(key => key.CountScale.Value).Max();
                var countScaleRatio = 0.6f / maxCountScale;
                foreach (var key in countKeys)
                {
                    key.CountScaleDisplayRatio = countScaleRatio;
                }
            }

            // Existing XObject resources are removed from the form before the key symbols are
            // drawn into it.
            doc.Document.Edit(doc.PDFDict);
            doc.RemoveResources("XObject");

            //Second Pass: Draw the legend using the measurments taken above
            pcb.Push();
            // The origin moves to the bottom-left of the first row, inside the outline and margin.
            pcb.TransformMatrix(BBMatrix.Translation(OutlineBorderWidth + Margin, contentHeight - rowHeight));
            foreach (var key in sortedKeys)
            {
                pcb.Push();
                pcb.SetTextRenderMode(0);
                // The symbol box is one body height square above the row margin; the key scales it
                // by SymbolScale and draws it from its first markup.
                var rect = new BBRectangleF(0, Margin, bodyFont.Height, bodyFont.Height);
                key.AddGraphicRepresentation(doc, pcb, rect, SymbolScale, Page.Rotate, _itemDict[key].Markups.FirstOrDefault(), isnull);
                pcb.Pop();

                pcb.Push();
                pcb.TransformMatrix(BBMatrix.Translation(dataPercentWidth + Margin + VerticalBorderWidth, 0));

                pcb.TransformMatrix(BBMatrix.Translation(Margin, Margin + bodyFont.DescentOffset));

                // Iterates the key's own data count while indexing maxLengths, so a key must not
                // have more entries than there are columns.
                for (int i = 0; i < key.AdditionalData.Count; i++)
                {
                    var data = GetAdditionalDataForDisplay(key, i);
                    float width = maxLengths[i];

                    var printArgs = new DradeZa.Legend.Extensions.PrintArgs()
                    {
                        TextRenderer = renderer,
                        Text = data,
                        TextWidth = measureStringFunc(data, bodyFont),
                        AvailableWidth = width,
                        YOffset = dataYOffset,
                        Alignment = Alignment,
                        LineArgs = lineArgs
                    };

                    pcb.PrintString(printArgs);
                    pcb.TransformMatrix(BBMatrix.Translation(width + (Margin * 2) + VerticalBorderWidth, 0));
                }

                pcb.Pop();

                // A separator under each row, drawn at minus half a line width and pulled left by
                // the margin and the indent to span the full width.
                if (TableStyle != LegendTableStyle.Outline && TableStyle != LegendTableStyle.Vertical && LineWidth > 0)
                {
                    pcb.Push();

                    //Rowlines
                    pcb.SetStrokeRGB(Stamp.Color);
                    pcb.SetLineWidth(LineWidth);
                    pcb.MoveTo(-Margin - titleExtraLeadingIndent, -LineWidth / 2);
                    pcb.LineTo(stampWidthNoTitle - Margin - titleExtraLeadingIndent, -LineWidth / 2);
                    pcb.Stroke();

                    pcb.Pop();
                }


                // Steps down one row plus its separator, matching the height formula.
                pcb.TransformMatrix(BBMatrix.Translation(0, -rowHeight - HorizontalBorderWidth));
            }

            pcb.Pop();

            pcb.SetStrokeRGB(Stamp.Color);

            //Row Borders
            pcb.SetLineWidth(LineWidth);
            // Column separators run from the top of the header band (or of the rows when headers
            // are hidden) down to the bottom, one to the left of each text column, starting just
            // right of the symbol column.
            if ((TableStyle == LegendTableStyle.Gridlines || TableStyle == LegendTableStyle.Vertical) && LineWidth > 0)
            {
                float xSpot = OutlineBorderWidth + symbolColumnWidth + LineWidth / 2;
                float yStop = contentHeight;
                if (ShowColumnHeaders)
                {
                    yStop += headerHeight;
                }

                for (int i = 0; i < _additionalDataKeys.Count; i++)
                {
                    pcb.MoveTo(xSpot, yStop);
                    pcb.LineTo(xSpot, 0);
                    xSpot += Margin + maxLengths[i] + Margin + VerticalBorderWidth;
                }

                pcb.Stroke();
            }

            if (LineWidth > 0)
            {
                //Outline
                var outlineRect = new BBRectangleF(-titleExtraLeadingIndent, 0, stampWidthNoTitle, stampHeight);
                // Inset by half the line width so the outline stroke stays inside the stamp box.
                outlineRect.Inflate(-(LineWidth / 2), -(LineWidth / 2));
                pcb.Rectangle(outlineRect);
                pcb.Stroke();
            }

            _stamp.Edit();
            RebuildLegendDict();
            // The box is at least one row high, even when the legend has no rows.
            var bBox = new BBRectangleF(0, 0, stampWidthNoTitle, Math.Max(rowHeight, stampHeight));  // rowHeight for the clickLink appearance

            doc.SetContentStream(pcb);
            doc.m_oDict["BBox"] = new PDFRectangle(bBox).PDFArray;

            // Places the rebuilt form while keeping the chosen corner of the stamp fixed.
            _stamp.SetAPStream_PreservePosition_NoEdit(anchor, doc);
            _stamp.RebuildAppearanceStreams();
            _stamp.Rebuild();
        }
        #endregion
        /// <summary>
        /// Units are formatted as measure units, and summable columns show the item's total, which
        /// requires the key to exist in _itemDict. Everything else is formatted as serialized data,
        /// with the description pseudo-key mapped to the real description key.
        /// </summary>
        string GetAdditionalDataForDisplay(LegendKey key, int i)
        {
            string dataKey = _additionalDataKeys[i];
            string additionalData = key.AdditionalData[i];
            if (dataKey == "Units")
            {
                return MeasureUnit.FormatMeasureUnit(additionalData);
            }

            if (KeyIsSummable(Document, dataKey))
            {
                return _itemDict[key].GetTotalString(dataKey);
            }

            return MarkupData.FormatSerializeableData(dataKey == KEY_DESCRIPTION_COLUMN ? DescriptionKey : dataKey, additionalData, Document);
        }

        /// <summary>
        /// The built-in measurement names and the quantity pseudo-column are always summable. Any
        /// other key is summable only when it names a numeric document column with Totals set.
        /// Choice columns, non-numeric columns, unknown keys and documents without columns all give
        /// false.
        /// </summary>
        static bool KeyIsSummable(Document document, string additionalDataKey)
        {
            switch (additionalDataKey)
            {
                case "Wall Area":
                case "Area":
                case "Length":
                case "Volume":
                case "Count":
                case "Measurement":
                case KEY_QUANTITY_COLUMN:
                    return true;

                default:
                    var bsiColumns = document.DocCatalog.BSIColumns;
                    if (bsiColumns == null)
                    {
                        return false;
                    }

                    var column = bsiColumns.FirstOrDefault(col => col.SerializationKey == additionalDataKey);
                    if (column == null)
                    {
                        return false;
                    }

                    if (column is BSIColumnItemChoice)
                    {
                        return false;
                    }

                    var cNum = column as BSIColumnItemNumeric;
                    if (cNum == null)
                    {
                        return false;
                    }

                    return cNum.Totals;
            }
        }

        /// <summary>
        /// Gives the two pseudo-columns their resource strings and delegates every other key to the
        /// document's column names.
        /// </summary>
        string LocalizeDataKey(string dataKey)
        {
            if (dataKey == KEY_QUANTITY_COLUMN)
            {
                return Resources.StrQuantity;
            }

            if (dataKey == KEY_DESCRIPTION_COLUMN)
            {
                return Resources.StrDescription;
            }

            return MarkupData.SerializationKeyToColumnName(dataKey, Document);
        }


        /// <summary>
        /// Persists settings without redrawing the appearance; the stamp is put into edit before
        /// writing and rebuilt afterwards.
        /// </summary>
        internal void UpdateDict(UpdateOptions options = UpdateOptions.None)
        {
            _stamp.Edit();
            RebuildLegendDict(options);
            _stamp.Rebuild();
        }

        /// <summary>
        /// Flags combine bitwise; LegendMarkupsAreUninitialized keeps the saved Keys and Sums
        /// untouched.
        /// </summary>
        [Flags]
        internal enum UpdateOptions
        {
            None = 0x00,
            LegendMarkupsAreUninitialized = 0x01,
        }

        /// <summary>
        /// Reattaches the dictionary to the stamp and marks the stamp for snapshot. Versions,
        /// NameID, title and description key are always written, while most style values are
        /// removed when they equal their default. Toolsets, columns, the page range, keys and sums
        /// are removed when empty.
        /// </summary>
        void RebuildLegendDict(UpdateOptions options = UpdateOptions.None)
        {
            if (_dict == null)
            {
                _dict = new PDFDictionary();
            }

            _stamp.Dict[KEY_LEGEND] = _dict;
            _stamp.Snapshot = true;

            _dict.Set(KEY_MAJOR_VERSION, _majorVersion);
            _dict.Set(KEY_MINOR_VERSION, _minorVersion);
            _dict.Set(KEY_NAMEID, NameID);

            _dict.Set(KEY_TITLE, new PDFTextString(Title).Encode());
            _dict.SetOrRemoveIfDefault(KEY_FONT_SIZE, BodyFontSize, DefaultFontSize);
            _dict.SetOrRemoveIfDefault(KEY_TITLE_FONT_SIZE, TitleFontSize, DefaultFontSize);
            _dict.SetOrRemoveIfDefault(KEY_HEADER_FONT_SIZE, HeaderFontSize, DefaultFontSize);
            _dict.SetOrRemoveIfDefault(KEY_FILL_OPACITY, FillOpacity, DefaultFillOpacity);
            _dict.SetOrRemoveIfDefault(KEY_OPACITY, Opacity, DefaultOpacity);
            _dict.SetOrRemoveIfDefault(KEY_FILL_COLOR, FillColor.ToArgb(), DefaultFillColor.ToArgb());
            _dict.SetOrRemoveIfDefault(KEY_MARGIN, Margin, DefaultMargin);
            _dict.SetOrRemoveIfDefault(KEY_FONT_FAMILY, _fontFamily, DefaultFontFamily);
            _dict.SetOrRemoveIfDefault(KEY_TABLE_STYLE, (int)TableStyle, (int)DefaultTableStyle);
            _dict.SetOrRemoveIfDefault(KEY_SYMBOL_SCALE, SymbolScale, DefaultSymbolScale);
            _dict.SetOrRemoveIfDefault(KEY_LINE_WIDTH, LineWidth, DefaultLineWidth);
            _dict.SetOrRemoveIfDefault(KEY_FONT_COLOR, FontColor.ToArgb(), DefaultFontColor.ToArgb());
            _dict.SetOrRemoveIfDefault(KEY_ALIGNMENT, (int)Alignment, (int)DefaultAlignment);
            _dict.SetOrRemoveIfDefault(KEY_FONT_STYLE, (int)BodyFontStyle, (int)DefaultFontStyle);
            _dict.SetOrRemoveIfDefault(KEY_UNDERLINE, BodyUnderline, DefaultUnderline);
            _dict.SetOrRemoveIfDefault(KEY_STRIKETHROUGH, BodyStrikethrough, DefaultStrikeThrough);
            _dict.SetOrRemoveIfDefault(KEY_TITLE_FONT_STYLE, (int)TitleFontStyle, (int)DefaultFontStyle);
            _dict.SetOrRemoveIfDefault(KEY_TITLE_UNDERLINE, TitleUnderline, DefaultUnderline);
            _dict.SetOrRemoveIfDefault(KEY_TITLE_STRIKETHROUGH, TitleStrikethrough, DefaultStrikeThrough);
            _dict.SetOrRemoveIfDefault(KEY_HEADER_FONT_STYLE, (int)HeaderFontStyle, (int)DefaultFontStyle);
            _dict.SetOrRemoveIfDefault(KEY_HEADER_UNDERLINE, HeaderUnderline, DefaultUnderline);
            _dict.SetOrRemoveIfDefault(KEY_HEADER_STRIKETHROUGH, HeaderStrikethrough, DefaultStrikeThrough);

            _dict.SetOrRemoveIfDefault(KEY_SHOW_TITLE, ShowTitle, DefaultShowTitle);
            _dict.SetOrRemoveIfDefault(KEY_SHOW_COLUMN_HEADERS, ShowColumnHeaders, DefaultShowColumnHeaders);

            if (BoundToolsetNames.Any())
            {
                _dict.Set(KEY_BOUND_TOOLSETS, new PDFArray(BoundToolsetNames.Select(str => new PDFTextString(str).Encode()).ToArray()));
            }
            else
            {
                _dict.Remove(KEY_BOUND_TOOLSETS);
            }

            _dict.Set(KEY_DESCRIPTION_COLUMN, _descriptionDataKey);
            if (_additionalDataKeys.Any())
            {
                _dict.Set(KEY_ADDITIONAL_COLUMNS, new PDFArray(_additionalDataKeys.Select(str => new PDFTextString(str).Encode()).ToArray()));
            }
            else
            {
                _dict.Remove(KEY_ADDITIONAL_COLUMNS);
            }

            _dict.Set(KEY_PAGE_RANGE_TYPE, PageRangeFlagsToInt(PageRangeType));
            // Only a custom range stores indices, written from PageRange, which is the custom list
            // itself.
            if (PageRangeType == PageRangeFlags.Custom)
            {
                var array = new PDFArray();
                foreach (var pageIndex in PageRange)
                {
                    array.Add(new PDFNumberInt(pageIndex));
                }

                if (array.Any())
                {
                    _dict.Set(KEY_PAGE_RANGE, array);
                }
                else
                {
                    _dict.Remove(KEY_PAGE_RANGE);
                }
            }
            else
            {
                _dict.Remove(KEY_PAGE_RANGE);
            }

            // Skipped for legends whose items were never filled, so the saved keys survive.
            if (!options.HasFlag(UpdateOptions.LegendMarkupsAreUninitialized))
            {
                var keyArray = new PDFArray();
                // Written in _itemDict enumeration order, the same order the sums loop uses below;
                // Load relies on that pairing.
                foreach(var key in _itemDict.Keys)
                {
                    keyArray.Add(key.Dict);
                }

                if (keyArray.Any())
                {
                    _dict.Set(KEY_KEYS, keyArray);
                }
                else
                {
                    _dict.Remove(KEY_KEYS);
                }
            }

            if (!options.HasFlag(UpdateOptions.LegendMarkupsAreUninitialized))
            {
                var sumsDict = new PDFDictionary();
                // Every item contributes a value, including items without markups, so each array
                // has one entry per key in Keys.
                foreach (var dataKey in SummableAdditionalDataKeys)
                {
                    var sumsArray = new PDFArray();
                    foreach (var item in _itemDict.Values)
                    {
                        sumsArray.Add((float)item.GetTotal(dataKey));
                    }

                    sumsDict.Add(dataKey, sumsArray);
                }

                if (sumsDict.GetKeys().Any())
                {
                    _dict.Set(KEY_SUMS, sumsDict);
                }
                else
                {
                    _dict.Remove(KEY_SUMS);
                }
            }
        }

        /// <summary>
        /// Rejects null, replies, other legend stamps, file attachments and grouped children;
        /// children are registered through their parent instead.
        /// </summary>
        public static bool IsValidMarkup(AnnotationMarkup markup)
        {
            if (markup == null)
            {
                return false;
            }

            if (AnnotationMarkup.IsReplyMarkup(markup))
            {
                return false;
            }

            if (markup is AnnotationBRXStamp && (markup as AnnotationBRXStamp).IsMarkupLegend)
            {
                return false;
            }

            if (markup is AnnotationFileAttachment)
            {
                return false;
            }

            if (markup.IsGroupedChild)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Registers only in the reverse map; the markup is not added to any item's markups.
        /// </summary>
        public void RegisterMarkup(AnnotationMarkup markup, LegendKey key)
        {
            AddMarkupToNameToKeyDict(markup, key);
        }

        /// <summary>
        /// Removes the matching legend items from the legend
        /// </summary>
        /// <param name="markupTypesToRemove"></param>
        /// <returns>True if at least one item was modified, otherwise false</returns>
        public bool RemoveMatchingLegendItems(IEnumerable<IMarkupTreeNode> markupTypesToRemove)
        {
            bool legendModified = false;

            foreach (var node in markupTypesToRemove)
            {
                // At most one removal per node, since RemoveLegendItem drops the key and the next
                // lookup fails.
                while (TryGetLegendItem(new LegendKey(this, node), out var itemToRemove))
                {
                    RemoveLegendItem(itemToRemove);
                    legendModified = true;
                }
            }

            return legendModified;
        }

        /// <summary>
        /// Binds a Markup Toolset to the markup legend to so it will update automatically.
        /// </summary>
        /// <param name="title">The title of the toolset</param>
        public void BindToolset(string title)
        {
            // Writes the dictionary immediately but does not redraw the appearance.
            BoundToolsetNames.Add(title);
            UpdateDict();
        }

        /// <summary>
        /// Unbinds a Markup Toolset to the markup legend and optionally removes the markups the toolset was bound to
        /// </summary>
        /// <param name="title">The title of the toolset</param>
        /// <param name="markupTypesToRemove">The types of markup that will have legend items removed</param>
        /// <returns>True if anything changed, otherwise false</returns>
        public bool UnbindToolsetAndRemoveMatchingItems(string title, IEnumerable<IMarkupTreeNode> markupTypesToRemove)
        {
            // Neither writes the dictionary nor redraws the appearance.
            bool legendModified = false;

            if (BoundToolsetNames.Contains(title))
            {
                BoundToolsetNames.Remove(title);
                legendModified = true;
            }

            legendModified |= RemoveMatchingLegendItems(markupTypesToRemove);

            return legendModified;
        }

        /// <summary>
        /// Markups whose data produce equal keys collapse into a single entry.
        /// </summary>
        public HashSet<LegendKey> GetKeysFromMarkups(IEnumerable<AnnotationMarkup> markups)
        {
            return new HashSet<LegendKey>(markups.Select(markup => new LegendKey(this, markup)));
        }

        /// <summary>
        /// Groups markups by the key their current data produce; each group's set holds distinct
        /// markups.
        /// </summary>
        public Dictionary<LegendKey, HashSet<AnnotationMarkup>> SortMarkupsByKey(IEnumerable<AnnotationMarkup> markups)
        {
            var returnDict = new Dictionary<LegendKey, HashSet<AnnotationMarkup>>();

            foreach (var markup in markups)
            {
                var key = new LegendKey(this, markup);
                if (!returnDict.TryGetValue(key, out var matchingMarkups))
                {
                    matchingMarkups = new HashSet<AnnotationMarkup>();
                    returnDict.Add(key, matchingMarkups);
                }

                matchingMarkups.Add(markup);
            }

            return returnDict;
        }

        /// <summary>
        /// Rebuilding keys requires fresh items. Tracked markups are re-keyed under the new
        /// description, which creates empty items, and then the page-range markups are attached.
        /// Keys that no tracked markup produces disappear, and saved base totals on the old keys
        /// are lost.
        /// </summary>
        public void SetDescriptionKey(string markupDataKey)
        {
            _descriptionDataKey = markupDataKey;
            var markups = _itemDict.Values.SelectMany(item => item.Markups).ToList();
            _itemDict.Clear();
            _markupNameToKeyDict.Clear();

            foreach (var markup in markups)
            {
                var key = new LegendKey(this, markup);
                GetOrCreateLegendItem(key);
            }

            InitializeMarkups(PagesMarkups);
        }

        /// <summary>
        /// Swaps the list only, so existing keys keep data built for the old columns until items
        /// are rebuilt.
        /// </summary>
        internal void SetAdditionalKeysUnsafe(List<string> additionalKeys)
        {
            _additionalDataKeys = additionalKeys;
        }

        /// <summary>
        /// Same rebuild pattern as SetDescriptionKey, driven by the new column list.
        /// </summary>
        public void SetAdditionalKeys(List<string> additionalKeys)
        {
            _additionalDataKeys = additionalKeys;

            var markups = _itemDict.Values.SelectMany(item => item.Markups).ToList();
            _itemDict.Clear();
            _markupNameToKeyDict.Clear();

            foreach (var markup in markups)
            {
                var key = new LegendKey(this, markup);
                GetOrCreateLegendItem(key);
            }

            InitializeMarkups(PagesMarkups);
        }

        /// <summary>
        /// Re-keys the tracked markups under the current settings, then re-attaches the markups of
        /// the page range.
        /// </summary>
        public void ResetLegendContent()
        {
            var markups = _itemDict.Values.SelectMany(item => item.Markups).ToList();
            _itemDict.Clear();
            _markupNameToKeyDict.Clear();

            foreach (var markup in markups)
            {
                var key = new LegendKey(this, markup);
                GetOrCreateLegendItem(key);
            }

            InitializeMarkups(PagesMarkups);
        }

        /// <summary>
        /// Parses the custom text, using the legend's own page when no index matches. It returns
        /// early when the type and range are unchanged. Otherwise it detaches every markup,
        /// attaches the markups of the new range to existing keys only and redraws.
        /// </summary>
        public void SetPageRange(PageRangeFlags rangeType, string customPageRangeText)
        {          
            List<int> customRange = null;
            if (rangeType == PageRangeFlags.Custom)
            {
                customRange = PDFUtil.ParsePageRangestoList(Document, customPageRangeText);
                if (customRange.Count == 0) // make a valid custom range in case text is valid but there are no indexes that match the current document.
                {
                    customRange.Add(Page.Index);
                }
            }

            if (PageRangeType == rangeType)
            {
                if (customRange != null && CustomPageRange != null && customRange.IsEqualTo(CustomPageRange))
                {
                    return;
                }

                if (customRange == null && CustomPageRange == null)
                {
                    return;
                }
            }

            PageRangeType = rangeType;
            CustomPageRange = customRange;

            foreach (var markup in _itemDict.Values.SelectMany(item => item.Markups).ToList())
            {
                RemoveMarkup(markup);
            }

            InitializeMarkups(PagesMarkups);
            UpdateStamp();
        }

#region isMarkupLegend
        /// <summary>
        /// True only for the stamp kind that flags itself as a legend.
        /// </summary>
        public static bool IsMarkupLegend(Annotation ann)
        {
            return ann is AnnotationBRXStamp && (ann as AnnotationBRXStamp).IsMarkupLegend;
        }

        /// <summary>
        /// Looks the legend up in the document's collection by the annotation's NameID and returns
        /// whatever TryGetLegend leaves in its out value.
        /// </summary>
        public static MarkupLegend GetAsMarkupLegend(Annotation ann)
        {
            ann.Document.LegendCollection.TryGetLegend(ann.NameID, out var legend);
            return legend;
        }
        #endregion

        #region isSupportedLegendType
        /// <summary>
        /// Only a dictionary can qualify; a missing major version counts as the latest.
        /// </summary>
        public static bool IsSupportedLegendDict(PDFObject legendDict)
        {
            var dict = legendDict as PDFDictionary;
            if (dict == null)
            {
                return false;
            }

            return dict.GetInt(KEY_MAJOR_VERSION, LatestMajorVersion) <= LatestMajorVersion;
        }

#endregion

        /// <summary>
        /// A fixed set of built-in names is valid, and a few others are always invalid; for
        /// example, "Height" is rejected even when a document column uses it. Any other key is
        /// valid only if some document column has it as its serialization key.
        /// </summary>
        static bool IsValidColumnKey(string key, BSIColumns docColumns)
        {
            switch (key)
            {
                case "Wall Area":
                case "Subject":
                case "Capture":
                case "Page":
                case "Lock":
                case "Date":
                case "Area":
                case "Page Index":
                case "Creation Date":
                case "Color":
                case "Label":
                case "Status":
                case "Author":
                case "View3D":
                case "Length":
                case "Volume":
                case "Checkmark":
                case "Layer":
                case "Space":
                case "Depth":
                case "Units":
                case "Count":
                case "Comments":
                case "Sequence":
                case "Measurement":
                case KEY_QUANTITY_COLUMN:
                case KEY_DESCRIPTION_COLUMN:
                    return true;

                case "Height":
                case "File Name":
                case "Width":
                case "X":
                case "Y":
                    return false;

                default:
                    return docColumns != null && docColumns.Any(col => col.SerializationKey == key);
            }
        }

        /// <summary>
        /// Uses the dictionary-only constructor, assigns a new ID and writes with
        /// LegendMarkupsAreUninitialized so the saved keys and sums stay as they were.
        /// </summary>
        public static void GiveUniqueNameID(AnnotationBRXStamp stamp)
        {
            var legend = new MarkupLegend(stamp);
            legend.GenerateNewNameID();
            legend.UpdateDict(UpdateOptions.LegendMarkupsAreUninitialized);
        }
    }
}
