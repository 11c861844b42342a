/*
 * Builds report pages in a PDF document. It creates each page, either blank or copied from a
 * template, and writes text, tables, images, icons and copied markups into that page's content
 * builder. Fonts are resolved through the shared font cache into builders keyed by family, style
 * and weight. A builder is registered with a page the first time that page uses it. In
 * disk-caching mode each page is built in its own temporary document under a unique batch
 * directory, and font dependencies are recorded per page instead of added; PostProcess merges
 * those pages back and applies the recorded fonts. Call order: construct, call NewPage before any
 * drawing, draw, call PostProcess, then call EndReport or CancelReport to remove the temporary
 * files.
 */
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa.Capture;
using DradeZa.Dependencies;
using DradeZa.Fonts;
using DradeZa.Fonts.Builders;
using DradeZa.Fonts.Cache;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;
using System.Text;
using System.IO;
using DradeZa.Annotations;
using System.Text.RegularExpressions;
using DradeZa.PDFGraphics3D;
using DradeZa.Actions;
using DradeZa.Outlines;

namespace DradeZa.Util.Report
{
    /// <summary>
    /// Holds the per-report state: the target document, the current page and its content builder,
    /// font builders reused across pages, cached icons, and the markups queued for flattening.
    /// Nothing can be drawn until NewPage has created a page and its content builder.
    /// </summary>
    public class ReportBuilder
    {
        #region Tables

        /// <summary>
        /// Styling for DrawTable and DrawTableInternationalized. Headers default to bold 12pt
        /// Helvetica and cells to regular 12pt Helvetica, with lines shown and no colours. A colour
        /// left as BBColor.Empty means that fill or colour change is skipped entirely.
        /// </summary>
        public class ReportTableOptions
        {
            public ReportTableOptions()
            {
                HeaderFamily = "Helvetica";
                HeaderStyle = "Normal";
                HeaderWeight = "Bold";
                CellFamily = "Helvetica";
                CellStyle = "Normal";
                CellWeight = "Normal";
                FontSize = 12f;
                ShowLines = true;
                // Applied only to rows whose tallest cell wraps to a single line. It also sets the
                // first-baseline padding and trims 1pt of each striped row fill (half of 2 with
                // the value 2; half of 1 with the default).
                LineHeightFactor = 1f;
                FirstLineFactor = 1f;
                // When false, header text is kept to one line by truncating it with "..." instead
                // of wrapping.
                WordWrapHeaders = true;
                GrayLines = false;
                // Draws a rule under every row, plus a second rule above any extra height given
                // for that row.
                DrawHorzLines = false;
                HeaderForeColor = BBColor.Empty;
                HeaderBackColor = BBColor.Empty;
                RowForeColor = BBColor.Empty;
                RowBackColor = BBColor.Empty;
                AltRowForeColor = BBColor.Empty;
                AltRowBackColor = BBColor.Empty;
            }

            public string HeaderFamily { get; set; }
            public string HeaderStyle { get; set; }
            public string HeaderWeight { get; set; }
            public string CellFamily { get; set; }
            public string CellStyle { get; set; }
            public string CellWeight { get; set; }
            public float FontSize { get; set; }
            public bool ShowLines { get; set; }
            public float LineHeightFactor { get; set; }
            public float FirstLineFactor { get; set; }
            public bool WordWrapHeaders { get; set; }
            public bool GrayLines { get; set; }
            public bool DrawHorzLines { get; set; }
            public BBColor HeaderForeColor { get; set; }
            public BBColor HeaderBackColor { get; set; }
            public BBColor RowForeColor { get; set; }
            public BBColor RowBackColor { get; set; }
            public BBColor AltRowForeColor { get; set; }
            public BBColor AltRowBackColor { get; set; }
        }

        // Pass this function to DrawTable to handle any additional functionality that needs done after a row is rendered.
        public delegate bool RowHandler(int pRow, BBRectangleF pRect);

        /// <summary>
        /// Returns the live queue of markups waiting to be flattened on the current page. FlushPage
        /// flattens and clears it when the page is finished.
        /// </summary>
        public List<FlattenItem> FlattenItems
        {
            get { return _mOFlattenItems; }
        }

        /// <summary>
        /// Applied on both sides of every column. For example, a 100pt column leaves 100 - 2 × 4 =
        /// 92pt for its text.
        /// </summary>
        public const float TABLE_PADDING = 4f;
        /// <summary>
        /// Multiplier from font size to baseline spacing. At 12pt, successive wrapped lines are 12
        /// × 1.15 = 13.8pt apart.
        /// </summary>
        public const float TABLE_LEADING = 1.15f;

        public enum TextAlignEnum
        {
            Left,
            Center,
            Right
        }

        /// <summary>
        /// Records a delimited token found by the token-aware WordWrap. X and Width are in points
        /// from the start of the line that held it, and Line is the number of lines already emitted
        /// when the closing delimiter was reached.
        /// </summary>
        public class WordWrapToken
        {
            public string Token { get; set; }
            public float X { get; set; }
            public float Width { get; set; }
            public int Line { get; set; }
        }

        /// <summary>
        /// Decides right alignment for columns flagged in pRightAlignNumbers. "1,234.56" and "$5"
        /// match. "1234.5" (one decimal), "-5" and "1,23" do not, so those stay left-aligned.
        /// </summary>
        private static Regex NUMBER_MONEY_REGEX = new Regex(@"^\$?[0-9]+(,[0-9]{3})*(\.[0-9]{2})?$"); // Matches "1", "1.00", "$1.00", "1,000", etc.

        #endregion Tables

        private Document m_oDoc;
        /// <summary>
        /// One key can hold several builders, because an existing builder is reused only when its
        /// CanReuseForText accepts the new characters. Otherwise another builder is appended under
        /// the same key.
        /// </summary>
        private Dictionary<string, List<IBuilderFont>> m_oFontBuilders;
        /// <summary>
        /// Builders already registered as dependencies of the current page. FlushPage clears the
        /// set so that the next page registers them again.
        /// </summary>
        private HashSet<IBuilderFont> m_oLoadedFonts;

        /// <summary>
        /// Icons are embedded once per report and keyed by the caller's key. Their per-page
        /// resource names live in m_oIconResources, which is cleared for every page because each
        /// page needs its own resource entry.
        /// </summary>
        private Dictionary<string, IconItem> m_oIcons;
        private Dictionary<string, string> m_oIconResources;
        /// <summary>
        /// Filled with the positions of the text cells in the row being drawn, and cleared after
        /// the row handler runs. GetCellLocation is therefore meaningful only inside a RowHandler
        /// callback.
        /// </summary>
        private List<BBPointF> m_oCellLocations;

        /// <summary>
        /// Both stay null until NewPage, and FlushPage nulls the page again. Drawing calls made
        /// between pages would dereference null.
        /// </summary>
        private PDFContentBuilder m_oPCB;
        private Page m_oPage;

        private List<FlattenItem> _mOFlattenItems;

        /// <summary>
        /// When set, page 0 of this document is copied to start every new page, and NewPage's width
        /// and height are ignored.
        /// </summary>
        private Document _template;
        private BBRectangleF _contentBounds;
        /// <summary>
        /// The temporary document that holds the page currently being built in caching mode. It is
        /// null between pages.
        /// </summary>
        private Document _tempDoc;
        private Documents _tempDocs;
        private bool _cachePagesToDisk;
        private string _tempDirectory;
        /// <summary>
        /// Used both as the temporary directory name and as the transaction identifier for every
        /// temporary document. This keeps concurrent builders sharing one temp path from colliding.
        /// </summary>
        private string _batchID = Guid.NewGuid().ToString("D");     // This must be universally unique
        /// <summary>
        /// Count of pages created in caching mode, starting at 1 for the first page. Every lookup
        /// into _pageFontDependencyList uses _currentPage - 1.
        /// </summary>
        private int _currentPage;
        private List<Capture.PDFCaptureMediaSummarizer.CaptureMediaItem> _captureItems = new List<Capture.PDFCaptureMediaSummarizer.CaptureMediaItem>();
        /// <summary>
        /// An owner object inside the real document that font builders are created against in
        /// caching mode. This keeps them from being bound to a temporary page that is saved and
        /// closed.
        /// </summary>
        private DocObject _dummyObj;

        /// <summary>
        /// Exposed so callers can add items whose link source and target pages PostProcess
        /// re-points from temporary documents to the merged pages.
        /// </summary>
        public List<Capture.PDFCaptureMediaSummarizer.CaptureMediaItem> CaptureItems
        {
            get { return _captureItems; }
        }

        // Keeps track of the fonts expected to be added onto each page.  Only necessary when caching pages to disk.
        private List<Dictionary<IBuilderFont, string>> _pageFontDependencyList;

        #region Properties

        /// <summary>
        /// The temporary directory, dummy object and dependency list are created in Initialize only
        /// when caching is requested at construction. Turning the flag on afterwards leaves them
        /// unset.
        /// </summary>
        public bool CachePagesToDisk
        {
            get { return _cachePagesToDisk; }
            set { _cachePagesToDisk = value; }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// No template, empty content bounds and no disk caching, so pages are built directly in
        /// pDoc.
        /// </summary>
        public ReportBuilder(Document pDoc) : this(pDoc, null, new BBRectangleF(), false)
        {
        }

        /// <summary>
        /// In caching mode, documents is the collection used to create and open the temporary page
        /// documents. When it is null, a new collection is made.
        /// </summary>
        public ReportBuilder(Document pDoc, Document pTemplate, BBRectangleF contentBounds, bool cachePagesToDisk, Documents documents = null)
        {
            Initialize(pDoc, pTemplate, contentBounds, cachePagesToDisk, documents);
        }

        /// <summary>
        /// Caching setup must run before the font and icon containers exist, because it needs
        /// pDoc.Documents.TempPath and a transaction on the target document.
        /// </summary>
        private void Initialize(Document pDoc, Document pTemplate, BBRectangleF contentBounds, bool cachePagesToDisk, Documents documents=null)
        {
            m_oDoc = pDoc;
            _template = pTemplate;
            _contentBounds = contentBounds;
            _cachePagesToDisk = cachePagesToDisk;
            if (_cachePagesToDisk)
            {
                if (documents != null)
                {
                    _tempDocs = documents;
                }
                else
                {
                    _tempDocs = new Documents(null);
                }
                // Deleting a leftover directory with the same batch name guarantees that page
                // files "1.pdf", "2.pdf", and so on start empty.
                _tempDirectory = Path.Combine(pDoc.Documents.TempPath, _batchID);
                if (Directory.Exists(_tempDirectory))
                {
                    Directory.Delete(_tempDirectory, true);
                }
                Directory.CreateDirectory(_tempDirectory);

                // Adding the empty dictionary inside a transaction gives the real document an
                // object. _dummyObj wraps that object so caching-mode builders have an owner
                // outside the temporary pages.
                PDFDictionary tempDictionaryForFontDependencies = new PDFDictionary();
                m_oDoc.TransactionStart("*");
                m_oDoc.Add(tempDictionaryForFontDependencies);
                m_oDoc.TransactionEnd();
                _dummyObj = new DocObject(m_oDoc, tempDictionaryForFontDependencies);

                _pageFontDependencyList = new List<Dictionary<IBuilderFont, string>>();
            }

            m_oFontBuilders = new Dictionary<string, List<IBuilderFont>>();
            m_oLoadedFonts = new HashSet<IBuilderFont>();
            m_oIcons = new Dictionary<string, IconItem>();
            m_oIconResources = new Dictionary<string, string>();
            m_oCellLocations = new List<BBPointF>();

            m_oPCB = null;
            m_oPage = null;

            _mOFlattenItems = new List<FlattenItem>();
        }

        #endregion Constructors

        #region Page and Content

        public Page Page { get { return m_oPage; } }

        public PDFContentBuilder PCB { get { return m_oPCB; } }

        /// <summary>
        /// Resolves a font from family, style and weight through the font cache, falls back to the
        /// cache's Helvetica when nothing matches, then writes the text run by run. The caller must
        /// already be inside BeginText on the current page.
        /// </summary>
        public void TextShow(string pFamily, string pStyle, string pWeight, float pSize, string pText)
        {
            IFontCache oFC = PDFFactory.Worker.GetFontCache();
            
            bool bMatchedBold = false;
            bool bMatchedItalic = false;
            bool bMatchedExactFamily = false;
            AFontItem fontItem = oFC.MatchFont(null, pStyle, pWeight, pFamily, out bMatchedBold, out bMatchedItalic, out bMatchedExactFamily);

            if (fontItem == null)
            {
                // HARD FAILURE!  This should never, ever happen!
                fontItem = oFC.Helvetica;
            }

            FontMappedString fms = new FontMappedString(pText, oFC, null, fontItem);
            TextShow(fms, pSize);
        }

        /// <summary>
        /// For each font run, reuses a builder under the run's key that accepts its characters. If
        /// that builder is not yet on this page, it is registered (or, in caching mode, given a
        /// recorded name); with no usable builder, GetFont creates one. Each run then emits a font
        /// selection followed by the encoded text.
        /// </summary>
        public void TextShow(FontMappedString pFMS, float pSize)
        {
            foreach (FontRun run in pFMS.FontRuns)
            {
                string rsrcName;
                string key = GetBuilderFontKey(run.Font);
                IBuilderFont builder = FindExistingBuilder(key, run.Text);
                if (builder != null)
                {
                    rsrcName = builder.GetResourceName(m_oPage);
                    // A null name means the builder exists but has not yet been attached to the
                    // current page.
                    if (rsrcName == null)
                    {
                        if (_cachePagesToDisk)
                        {
                            rsrcName = m_oPage.GenerateUniqueResourceName("Font", builder.PostscriptName);
                            // In caching mode the name is only reserved on the temporary page and
                            // remembered. PostProcess adds the real dependency after the page is
                            // merged.
                            _pageFontDependencyList[_currentPage - 1][builder] = rsrcName;
                        }
                        else
                        {
                            rsrcName = builder.AddDependency(m_oPage);
                        }
                    }
                }
                else
                {
                    builder = GetFont(run.Font, new HashSet<char>(run.Text.ToCharArray()), out rsrcName);
                }

                // When no resource name could be obtained for a run, that run is not written.
                if (rsrcName != null)
                {
                    m_oPCB.SetTextFont(rsrcName, pSize);
                    m_oPCB.TextShow(builder.EncodeStringForContentStream(run.Text));
                }
            }
        }

        /// <summary>
        /// Builds keys such as "Helvetica-Italic-Bold". The string-based GetFont builds its key
        /// from the raw style and weight arguments, so the two agree only when those are spelled
        /// "Normal", "Italic" and "Bold" exactly.
        /// </summary>
        private string GetBuilderFontKey(AFontItem pFont)
        {
            string familyName = pFont.FamilyName;
            string style = pFont.Italic ? "Italic" : "Normal";
            string weight = pFont.Bold ? "Bold" : "Normal";

            string key = familyName + "-" + style + "-" + weight;

            return key;
        }

        /// <summary>
        /// Returns the first builder under the key whose CanReuseForText accepts all the
        /// characters. It returns null when the key is unknown or no builder accepts them.
        /// </summary>
        private IBuilderFont FindExistingBuilder(string key, string characters)
        {
            List<IBuilderFont> builderList;
            if (m_oFontBuilders.TryGetValue(key, out builderList))
            {
                return builderList.FirstOrDefault((IBuilderFont f) => { return f.CanReuseForText(characters); });
            }

            return null;
        }

        /// <summary>
        /// Returns a builder for the given font item that covers the characters, together with its
        /// resource name on the current page. It reuses an existing builder where possible, creates
        /// and files one otherwise, makes sure the builder is attached to this page once, and
        /// finally adds the characters to the builder's set.
        /// </summary>
        public IBuilderFont GetFont(AFontItem fi, HashSet<char> characters, out string pResourceName)
        {
            IFontCache oFC = PDFFactory.Worker.GetFontCache();

            AFontItem otherFontItem = null;

            string key = GetBuilderFontKey(fi);
            pResourceName = null;

            IBuilderFont builder = FindExistingBuilder(key, new string(characters.ToArray()));

            if (builder != null)
            {
                // In caching mode the name comes only from this page's recorded list. If it is
                // absent there, the not-yet-loaded branch below reserves one.
                if (_cachePagesToDisk)
                {
                    if (_pageFontDependencyList[_currentPage - 1].ContainsKey(builder))
                    {
                        pResourceName = _pageFontDependencyList[_currentPage - 1][builder];
                    }
                }
                else
                {
                    pResourceName = builder.GetResourceName(m_oPage);
                }
            }
            else
            {
                otherFontItem = fi;
            }

            if (builder == null)
            {
                if (_cachePagesToDisk)
                {
                    // Created against the dummy object rather than the temporary page. The name is
                    // reserved on the page and recorded, to be bound in PostProcess.
                    builder = FontBuilder.CreateBuilder(otherFontItem, _dummyObj, true);
                    pResourceName = m_oPage.GenerateUniqueResourceName("Font", builder.PostscriptName);
                    _pageFontDependencyList[_currentPage - 1][builder] = pResourceName;
                }
                else
                {
                    builder = FontBuilder.CreateBuilder(otherFontItem, m_oPage, true);
                    pResourceName = builder.GetResourceName(m_oPage);
                }
                List<IBuilderFont> builderList = null;
                if (m_oFontBuilders.TryGetValue(key, out builderList))
                {
                    builderList.Add(builder);
                }
                else
                {
                    m_oFontBuilders[key] = new List<IBuilderFont>() { builder };
                }

                // Marking the builder loaded stops the branch below from registering it with this
                // page a second time.
                m_oLoadedFonts.Add(builder);
            }
            else if (!m_oLoadedFonts.Contains(builder))
            {
                // This branch handles a builder that already exists from an earlier page but is
                // used on this page for the first time.
                if (_cachePagesToDisk)
                {
                    pResourceName = m_oPage.GenerateUniqueResourceName("Font", builder.PostscriptName);
                    _pageFontDependencyList[_currentPage - 1][builder] = pResourceName;
                }
                else
                {
                    pResourceName = builder.AddDependency(m_oPage);
                }
                m_oLoadedFonts.Add(builder);
            }

            // Accumulates every character the builder must be able to draw. Builders are finalized
            // with their collected sets in PostProcess.
            builder.AddToCharSet(characters);

            return builder;
        }

        /// <summary>
        /// String-based lookup. The key is the raw family-style-weight triple, and a font is
        /// matched from the cache only when no reusable builder exists. Then, if the font cache
        /// offers a better font for any character of pText, that font's builder is used instead.
        /// </summary>
        public IBuilderFont GetFont(string pFamily, string pStyle, string pWeight, string pText, out string pResourceName)
        {
            IFontCache oFC = PDFFactory.Worker.GetFontCache();

            AFontItem fontItem = null;
            AFontItem otherFontItem = null;

            string key = pFamily + "-" + pStyle + "-" + pWeight;
            pResourceName = null;

            IBuilderFont builder = FindExistingBuilder(key, pText);

            if (builder != null)
            {
                if (_cachePagesToDisk)
                {
                    if (_pageFontDependencyList[_currentPage - 1].ContainsKey(builder))
                    {
                        pResourceName = _pageFontDependencyList[_currentPage - 1][builder];
                    }
                }
                else
                {
                    pResourceName = builder.GetResourceName(m_oPage);
                }
                fontItem = builder.FontItem;
            }
            else
            {
                bool bMatchedBold;
                bool bMatchedItalic;
                bool bMatchedExactFamily;
                // MatchFont's matched-bold, matched-italic and exact-family flags are not
                // consulted. Any non-null match is accepted.
                fontItem = oFC.MatchFont(null, pStyle, pWeight, pFamily, out bMatchedBold, out bMatchedItalic, out bMatchedExactFamily);
                if (fontItem == null)
                {
                    // HARD FAILURE!  This should never, ever happen!
                    fontItem = oFC.Standard14Fonts["Helvetica"];
                }
            }

            otherFontItem = null;
            HashSet<char> characters = new HashSet<char>();
            // Collects the distinct characters. Only the first character for which
            // TryFindBetterFont succeeds picks the alternative font, because otherFontItem stops
            // the search once it is set.
            foreach (char c in pText)
            {
                if (!characters.Contains(c))
                {
                    characters.Add(c);
                    AFontItem otherItem;
                    if (fontItem != null && otherFontItem == null && oFC.TryFindBetterFont(fontItem, c, out otherItem))
                    {
                        otherFontItem = otherItem;
                    }
                }
            }

            // The space is always included, so even an empty pText, as the table headers pass,
            // yields the set {' '}.
            characters.Add(' ');

            // When a better font is found, the key switches to that font's own key. If builders
            // already exist there, the AFontItem overload handles reuse; otherwise a new builder
            // is forced even if one was found under the original key.
            if (otherFontItem != null)
            {
                // Found a font that has all of the characters we need...
                key = GetBuilderFontKey(otherFontItem);
                if (m_oFontBuilders.ContainsKey(key))
                {
                    // We already have a builder for this font, just with different attributes than we want.
                    return GetFont(otherFontItem, characters, out pResourceName);
                }
                fontItem = otherFontItem;
                builder = null;
            }

            // Creation mirrors the AFontItem overload: in caching mode a builder on the dummy
            // object with a recorded name, otherwise a builder bound directly to the current page.
            if (builder == null)
            {
                if (_cachePagesToDisk)
                {
                    builder = FontBuilder.CreateBuilder(fontItem, _dummyObj, true);
                    pResourceName = m_oPage.GenerateUniqueResourceName("Font", builder.PostscriptName);
                    _pageFontDependencyList[_currentPage - 1][builder] = pResourceName;
                }
                else
                {
                    builder = FontBuilder.CreateBuilder(fontItem, m_oPage, true);
                    pResourceName = builder.GetResourceName(m_oPage);
                }

                List<IBuilderFont> builderList = null;
                if (m_oFontBuilders.TryGetValue(key, out builderList))
                {
                    builderList.Add(builder);
                }
                else
                {
                    m_oFontBuilders[key] = new List<IBuilderFont>() { builder };
                }

                m_oLoadedFonts.Add(builder);
            }
            else if (!m_oLoadedFonts.Contains(builder))
            {
                if (_cachePagesToDisk)
                {
                    pResourceName = m_oPage.GenerateUniqueResourceName("Font", builder.PostscriptName);
                    _pageFontDependencyList[_currentPage - 1][builder] = pResourceName;
                }
                else
                {
                    pResourceName = builder.AddDependency(m_oPage);
                }
                m_oLoadedFonts.Add(builder);
            }

            builder.AddToCharSet(characters);

            return builder;
        }

        /// <summary>
        /// Chooses header or cell family and flags from the options. The comparison is
        /// case-insensitive, so "BOLD" is bold, while any other weight such as "Semibold" is
        /// treated as not bold.
        /// </summary>
        static private FontMappedString GetFontMappedStringForReport(string text, ReportTableOptions options, List<AFontItem> fonts = null, bool isHeader = false)
        {
            IFontCache oFC = PDFFactory.Worker.GetFontCache();

            bool bold, italic;
            string fontFamily;
            if (isHeader)
            {
                bold = options.HeaderWeight.ToLower() == "bold";
                italic = options.HeaderStyle.ToLower() == "italic";
                fontFamily = options.HeaderFamily;
            }
            else
            {
                bold = options.CellWeight.ToLower() == "bold";
                italic = options.CellStyle.ToLower() == "italic";
                fontFamily = options.CellFamily;
            }

            return new FontMappedString(text, oFC, fonts, bold, italic, fontFamily);
        }

        /// <summary>
        /// Maps the text to fonts through the cache and gets one builder per resulting font.
        /// builders[i] and fontRsrcNames[i] refer to the same font, in the order fms.Fonts lists
        /// them.
        /// </summary>
        private List<IBuilderFont> GetFontsForRow(string row, ReportTableOptions options, bool header, out string[] fontRsrcNames)
        {
            FontMappedString fms = GetFontMappedStringForReport(row, options, null, header);
            int count = fms.Fonts.Count();

            List<IBuilderFont> builders = new List<IBuilderFont>();
            fontRsrcNames = new string[count];
            for (int i = 0; i < count; ++i)
            {
                builders.Add(GetFont(fms.Fonts[i], fms.GetCharacterSet(i), out fontRsrcNames[i]));
            }

            return builders;
        }

        /// <summary>
        /// Concatenates every cell of row j with no separator, so the fonts and character sets
        /// cover all of that row's text at once.
        /// </summary>
        private List<IBuilderFont> GetFontsForRow(string[,] data, int j, ReportTableOptions options, bool header, out string[] fontRsrcNames)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < data.GetLength(1); ++i)
            {
                sb.Append(data[j, i]);
            }

            return GetFontsForRow(sb.ToString(), options, header, out fontRsrcNames);
        }

        /// <summary>
        /// Draws a table whose text is split into font runs, so characters missing from the chosen
        /// family come from other fonts. pY is the top edge and y decreases downward. The method
        /// returns the index of the first row that did not fit, which the caller passes as
        /// pStartIndex on the next page. It returns the row count when every row was drawn or when
        /// pRowHandler returned false.
        /// </summary>
        public int DrawTableInternationalized(ReportTableOptions pOptions, float pX, float pY, float pHeight, float[] pHeaderWidths, string[] pHeaders, string[,] pData, bool[] pRightAlignNumbers, int pStartIndex, RowHandler pRowHandler, bool[] pIsGroupHeader = null, Dictionary<int, float> pExtraRowHeights = null)
        {
            // Table width is the sum of the column widths, for example {100, 50, 80} gives 230.
            float fTableWidth = 0f;

            foreach (float f in pHeaderWidths)
            {
                fTableWidth = fTableWidth + f;
            }

            string headerRsrcName;
            // Used only to size the header band and the rectangles. With ascent 718, descent -207
            // and size 12, the height is 925 / 1000 × 12 + 8 = 19.1pt.
            IBuilderFont headerFont = GetFont(pOptions.HeaderFamily, pOptions.HeaderStyle, pOptions.HeaderWeight, string.Empty, out headerRsrcName);
            float fHeaderHeight = GetHeaderHeight(headerFont, pOptions.FontSize);

            if (pOptions.HeaderBackColor != BBColor.Empty)
            {
                m_oPCB.Push();
                m_oPCB.Rectangle(pX, pY - fHeaderHeight, fTableWidth, fHeaderHeight);
                m_oPCB.SetFillRGB(pOptions.HeaderBackColor);
                m_oPCB.Fill();
                m_oPCB.Pop();
            }

            float y = pY - fHeaderHeight;
            float x = pX;
            // Set without Push/Pop, so the grey stroke stays in effect for the rest of the page's
            // content stream.
            if (pOptions.GrayLines)
            {
                m_oPCB.SetStrokeRGB(BBColor.DarkGray);
            }

            // Header fonts are resolved once from all headers joined together. The first font's
            // resource name and metrics are then used for every header cell.
            List<IBuilderFont> headerFonts = GetFontsForRow(String.Join("", pHeaders), pOptions, true, out string[] rsrcNames);

            // The Push here is balanced by the Pop after the loop under the same condition, so
            // both checks must stay identical.
            if (pOptions.HeaderForeColor != BBColor.Empty)
            {
                m_oPCB.Push();
                m_oPCB.SetFillRGB(pOptions.HeaderForeColor);
            }
            for (int i = 0; i < pHeaderWidths.Length; i++)
            {
                float columnWidth = pHeaderWidths[i];
                FontMappedString fms = GetFontMappedStringForReport(pHeaders[i], pOptions, null, true);
                if (!string.IsNullOrEmpty(fms.Text))
                {
                    m_oPCB.BeginText();
                    m_oPCB.SetTextFont(rsrcNames[0], pOptions.FontSize);
                    TextAlignEnum alghn = (pRightAlignNumbers[i] && NUMBER_MONEY_REGEX.IsMatch(fms.Text)) ? TextAlignEnum.Right : TextAlignEnum.Left;
                    List<FontMappedString> lines;
                    List<bool> lineReturns;
                    // Text width excludes padding on both sides, matching the x + TABLE_PADDING
                    // start used when drawing.
                    float width = columnWidth - (TABLE_PADDING + TABLE_PADDING);

                    if (pOptions.WordWrapHeaders)
                    {
                        WordWrap(fms, pOptions.FontSize, width, 0f, out lines, out lineReturns);
                    }
                    else
                    {
                        UpdateHeaderText(fms, pOptions, columnWidth, out lines, out lineReturns);
                    }

                    // The baseline sits GetTextOffset below the top. With the 19.1pt header from
                    // above and ascent 8.616pt, it is (19.1 - 8.616) / 2 + 8.616 = 13.858pt below
                    // pY.
                    DrawCell(lines, lineReturns, pOptions.FontSize, alghn, new BBPointF(x + TABLE_PADDING, pY - GetTextOffset(headerFonts[0], pOptions.FontSize)), width, rsrcNames);
                    m_oPCB.EndText();
                }
                // Advances for empty headers too, so later columns stay aligned.
                x = x + columnWidth;
            }
            if (pOptions.HeaderForeColor != BBColor.Empty)
            {
                m_oPCB.Pop();
            }

            int frow = 0;

            if (pData != null)
            {
                // GetUpperBound(0) + 1 is the number of rows. Every row must have at least
                // pHeaderWidths.Length columns, because cells are indexed by column position.
                frow = pData.GetUpperBound(0) + 1;
                // At 12pt with factor 1: vPad = 4 + 13.8 = 17.8, firstCellPadding = 8.9 + 4.8 =
                // 13.7. The first row's baseline is therefore 13.7pt below the header band.
                float vPad = TABLE_PADDING + pOptions.LineHeightFactor * pOptions.FontSize * TABLE_LEADING;
                float firstCellPadding = 0.5f * vPad + 0.4f * pOptions.FontSize;
                float lastYPos = y - firstCellPadding;
                float lineHeightFactor = pOptions.LineHeightFactor;
                // curY tracks the top of the next row's background fill, separately from y (the
                // row tops used for the fit test) and lastYPos (the baselines).
                float curY = pY - fHeaderHeight;
                for (int j = pStartIndex; j < frow; j++)
                {
                    List<List<FontMappedString>> rowData = new List<List<FontMappedString>>();
                    List<List<bool>> rowLineReturns = new List<List<bool>>();

                    string[] rsrcNames2;
                    List<IBuilderFont> fonts = GetFontsForRow(pData, j, pOptions, false, out rsrcNames2);

                    // Starts at 1 so that a row of empty cells still takes one line of height.
                    int maxRowValue = 1;
                    for (int i = 0; i < pHeaderWidths.Length; i++)
                    {
                        float columnWidth = pHeaderWidths[i];
                        FontMappedString fms = GetFontMappedStringForReport(pData[j,i], pOptions);

                        float width = columnWidth - (TABLE_PADDING + TABLE_PADDING);
                        List<FontMappedString> cellLines;
                        List<bool> cellLineReturns;
                        WordWrap(fms, pOptions.FontSize, width, 0f, out cellLines, out cellLineReturns);
                        rowData.Add(cellLines);
                        rowLineReturns.Add(cellLineReturns);

                        if (cellLines.Count > maxRowValue)
                        {
                            maxRowValue = cellLines.Count;
                        }
                    }
                    // At 12pt with factor 1, one line gives 13.8 + 4 = 17.8pt. Three lines give
                    // 41.4 + 4 + 9 = 54.4pt, and the factor is not applied.
                    float height2 = maxRowValue * pOptions.FontSize * TABLE_LEADING;
                    if (maxRowValue == 1)
                    {
                        height2 *= pOptions.LineHeightFactor;
                    }
                    height2 += TABLE_PADDING;

                    if (maxRowValue > 1)
                    {
                        height2 += 9f;
                    }

                    float heightAddition = 0f;
                    // Extra heights are keyed by the absolute row index j, not the position on
                    // this page.
                    if (pExtraRowHeights != null && pExtraRowHeights.TryGetValue(j, out heightAddition))
                    {
                        height2 = height2 + heightAddition;
                    }

                    // Stripes use the absolute row index, so a table continued on another page
                    // keeps its alternation. The fill is shortened by LineHeightFactor / 2, for
                    // example 0.5pt at the default.
                    if (pOptions.RowBackColor != BBColor.Empty && j % 2 == 0)
                    {
                        m_oPCB.Push();
                        m_oPCB.Rectangle(pX, curY - height2, fTableWidth, height2 - lineHeightFactor / 2);
                        m_oPCB.SetFillRGB(pOptions.RowBackColor);
                        m_oPCB.Fill();
                        m_oPCB.Pop();
                    }
                    else if (pOptions.AltRowBackColor != BBColor.Empty && j % 2 != 0)
                    {
                        m_oPCB.Push();
                        m_oPCB.Rectangle(pX, curY - height2, fTableWidth, height2 - lineHeightFactor / 2);
                        m_oPCB.SetFillRGB(pOptions.AltRowBackColor);
                        m_oPCB.Fill();
                        m_oPCB.Pop();
                    }
                    curY = curY - height2;

                    // The first row on a page (j == pStartIndex) is always drawn, even if it
                    // overflows, so each call makes progress. A later row stops the table when its
                    // bottom would pass pY - pHeight. A group-header row also stops it when there
                    // is no room for it plus one more row of the same height.
                    if (j > pStartIndex && y - height2 < pY - pHeight || (pIsGroupHeader != null && pIsGroupHeader[j] && (j > pStartIndex) && (lastYPos - 2f * height2 < pY - pHeight)))
                    {
                        if (pOptions.ShowLines)
                        {
                            if (pOptions.GrayLines)
                            {
                                m_oPCB.SetStrokeRGB(BBColor.DarkGray);
                            }
                            // When the table breaks, the frame and column lines span the full
                            // pHeight regardless of how many rows were drawn.
                            BBRectangleF rectangleF = new BBRectangleF(pX, pY - pHeight, fTableWidth, pHeight);
                            m_oPCB.Rectangle(rectangleF);
                            m_oPCB.Stroke();
                            m_oPCB.DrawLine(pX, pY - fHeaderHeight, pX + fTableWidth, pY - fHeaderHeight);

                            float x2 = pX;
                            for (int i = 0; i < pHeaderWidths.Length - 1; i++)
                            {
                                x2 += pHeaderWidths[i];
                                m_oPCB.MoveTo(x2, pY);
                                m_oPCB.LineTo(x2, pY - pHeight);
                                m_oPCB.Stroke();
                            }
                        }

                        // Returning j tells the caller to start the next page's table at this row.
                        return j;
                    }
                    x = pX + TABLE_PADDING;
                    for (int i = 0; i < pHeaderWidths.Length; i++)
                    {
                        List<FontMappedString> cellLines = rowData[i];
                        List<bool> cellLineReturns = rowLineReturns[i];
                        float columnWidth = pHeaderWidths[i];

                        BBPointF location2 = new BBPointF(x, lastYPos);
                        // A cell whose only line is "%name%" draws the page XObject resource
                        // called name, so that resource must already exist on the page. It is
                        // scaled to the line height: at 12pt the scale is 13.8 / 72, about 0.19.
                        if (cellLines.Count == 1 && cellLines[0].Text.StartsWith("%") && cellLines[0].Text.EndsWith("%")) // Hybrid yuck.  Interact with images in a way better matched for "stamp" usage
                        {
                            string resourceName = cellLines[0].Text;
                            string key = resourceName.Substring(1, resourceName.Length - 2);
                            float ifsForImage = pOptions.FontSize * TABLE_LEADING;
                            m_oPCB.Push();
                            m_oPCB.TransformMatrix(ifsForImage / 72f, 0f, 0f, ifsForImage / 72f, location2.X + 2f, location2.Y - 2f); // Augh...  I hate PDF coordinates right now.
                            m_oPCB.Do(key);
                            m_oPCB.Pop();
                        }
                        else
                        {
                            m_oPCB.BeginText();
                            string cellText = pData[j, i];
                            // Alignment is tested on the raw cell text. Header and cell arrays,
                            // pRightAlignNumbers and pHeaderWidths must all have the same length.
                            TextAlignEnum horizontalAlign = (pRightAlignNumbers[i] && NUMBER_MONEY_REGEX.IsMatch(cellText)) ? TextAlignEnum.Right : TextAlignEnum.Left;
                            DrawCell(cellLines, cellLineReturns, pOptions.FontSize, horizontalAlign, location2, columnWidth - (TABLE_PADDING + TABLE_PADDING), rsrcNames2);
                            // Records the cell's x with the row's top y for GetCellLocation. Image
                            // cells are not recorded, so indices can differ from column numbers
                            // when a row has images.
                            BBPointF pCell = new BBPointF(location2.X, y);
                            m_oCellLocations.Add(pCell);
                            m_oPCB.EndText();
                        }
                        if (i < pHeaders.Length - 1)
                        {
                            x = x + columnWidth;
                        }

                        // Per-row column separators are drawn only when pExtraRowHeights is
                        // supplied. Each runs from the row's top padding down through the row
                        // height, excluding the extra height.
                        if (pOptions.ShowLines && pExtraRowHeights != null && i < pHeaderWidths.Length - 1)
                        {
                            m_oPCB.MoveTo(x - TABLE_PADDING, lastYPos + firstCellPadding);
                            m_oPCB.LineTo(x - TABLE_PADDING, lastYPos + firstCellPadding - (height2 - heightAddition));
                            m_oPCB.Stroke();
                        }
                    }
                    y -= height2;

                    if (pOptions.DrawHorzLines)
                    {
                        m_oPCB.DrawLine(pX, y, pX + fTableWidth, y);
                        if (heightAddition > 0f)
                        {
                            // The second rule marks where the row's normal content ends and the
                            // extra space begins.
                            float newY = y + heightAddition;
                            m_oPCB.DrawLine(pX, newY, pX + fTableWidth, newY);
                        }
                    }
                    // The handler receives the row's index and rectangle. Returning false stops
                    // drawing immediately and reports every row as done, and no closing frame is
                    // drawn.
                    if (pRowHandler != null)
                    {
                        IBuilderFont firstFont = fonts[0];
                        // The rectangle's y is measured from the baseline: at 12pt, descent -2.484
                        // and height 17.8 it is lastYPos - 17.8 + 13.8 - 2.484.
                        BBRectangleF bBRectangleF2 = new BBRectangleF(pX, lastYPos - height2 + TABLE_LEADING * pOptions.FontSize + GetTextDescent(firstFont, pOptions.FontSize), fTableWidth, height2);
                        if (!pRowHandler(j, bBRectangleF2))
                        {
                            return frow;
                        }
                    }

                    m_oCellLocations.Clear();
                    lastYPos -= height2;
                }
            }

            // Reached only after every row fit. The frame again spans the full pHeight.
            if (pOptions.ShowLines)
            {
                if (pOptions.GrayLines)
                {
                    m_oPCB.SetStrokeRGB(BBColor.DarkGray);
                }
                BBRectangleF rectangleF3 = new BBRectangleF(pX, pY - pHeight, fTableWidth, pHeight);
                m_oPCB.Rectangle(rectangleF3);
                m_oPCB.Stroke();
                m_oPCB.DrawLine(pX, pY - fHeaderHeight, pX + fTableWidth, pY - fHeaderHeight);

                float x3 = pX;
                for (int i = 0; i < pHeaderWidths.Length - 1; i++)
                {
                    x3 += pHeaderWidths[i];
                    m_oPCB.MoveTo(x3, pY);
                    m_oPCB.LineTo(x3, pY - pHeight);
                    m_oPCB.Stroke();
                }
            }

            return frow;
        }

        /// <summary>
        /// Same layout and return contract as DrawTableInternationalized, but each row uses one
        /// builder chosen from the cell options and the row's full text. When every row fits, the
        /// closing frame is sized to the header plus the rows actually drawn instead of pHeight.
        /// </summary>
        public int DrawTable(ReportTableOptions pOptions, float pX, float pY, float pHeight, float[] pHeaderWidths, string[] pHeaders, string[,] pData, bool[] pRightAlignNumbers, int pStartIndex, RowHandler pRowHandler, bool[] pIsGroupHeader = null, Dictionary<int, float> pExtraRowHeights = null)
        {
            float fTableWidth = 0f;

            foreach (float f in pHeaderWidths)
            {
                fTableWidth = fTableWidth + f;
            }

            string headerRsrcName;
            IBuilderFont headerFont = GetFont(pOptions.HeaderFamily, pOptions.HeaderStyle, pOptions.HeaderWeight, string.Empty, out headerRsrcName);
            float fHeaderHeight = GetHeaderHeight(headerFont, pOptions.FontSize);

            if (pOptions.HeaderBackColor != BBColor.Empty)
            {
                m_oPCB.Push();
                m_oPCB.Rectangle(pX, pY - fHeaderHeight, fTableWidth, fHeaderHeight);
                m_oPCB.SetFillRGB(pOptions.HeaderBackColor);
                m_oPCB.Fill();
                m_oPCB.Pop();
            }

            float y = pY - fHeaderHeight;
            float x = pX;
            if (pOptions.GrayLines)
            {
                m_oPCB.SetStrokeRGB(BBColor.DarkGray);
            }

            if (pOptions.HeaderForeColor != BBColor.Empty)
            {
                m_oPCB.Push();
                m_oPCB.SetFillRGB(pOptions.HeaderForeColor);
            }
            for (int i = 0; i < pHeaderWidths.Length; i++)
            {
                float columnWidth = pHeaderWidths[i];
                string displayText = pHeaders[i];
                if (!string.IsNullOrEmpty(displayText))
                {
                    string headerResourceName;
                    // The header builder is requested with empty text for every header, so only
                    // its family, style and weight and the always-added space drive the lookup.
                    IBuilderFont headerFont2 = GetFont(pOptions.HeaderFamily, pOptions.HeaderStyle, pOptions.HeaderWeight, String.Empty, out headerResourceName);
                    m_oPCB.BeginText();
                    m_oPCB.SetTextFont(headerResourceName, pOptions.FontSize);
                    TextAlignEnum alghn = (pRightAlignNumbers[i] && NUMBER_MONEY_REGEX.IsMatch(displayText)) ? TextAlignEnum.Right : TextAlignEnum.Left;
                    List<string> lines;
                    List<bool> lineReturns;
                    float width = columnWidth - (TABLE_PADDING + TABLE_PADDING);

                    if (pOptions.WordWrapHeaders)
                    {
                        WordWrap(displayText, headerFont2, pOptions.FontSize, width, 0f, out lines, out lineReturns);
                    }
                    else
                    {
                        UpdateHeaderText(displayText, headerFont2, pOptions.FontSize, columnWidth, out lines, out lineReturns);
                    }

                    DrawCell(lines, lineReturns, headerFont2, pOptions.FontSize, alghn, new BBPointF(x + TABLE_PADDING, pY - GetTextOffset(headerFont2, pOptions.FontSize)), width);
                    m_oPCB.EndText();
                }
                x = x + columnWidth;
            }
            if (pOptions.HeaderForeColor != BBColor.Empty)
            {
                m_oPCB.Pop();
            }

            int frow = 0;
            // Sums every row height, not just the extras, and is used to size the final frame and
            // column lines.
            float totalExtraHeight = 0f;
            if (pData != null)
            {
                frow = pData.GetUpperBound(0) + 1;
                float vPad = TABLE_PADDING + pOptions.LineHeightFactor * pOptions.FontSize * TABLE_LEADING;
                float firstCellPadding = 0.5f * vPad + 0.4f * pOptions.FontSize;
                float lastYPos = y - firstCellPadding;
                float lineHeightFactor = pOptions.LineHeightFactor;
                float curY = pY - fHeaderHeight;
                for (int j = pStartIndex; j < frow; j++)
                {
                    List<List<string>> rowData = new List<List<string>>();
                    List<List<bool>> rowLineReturns = new List<List<bool>>();
                    StringBuilder rowStrings = new StringBuilder();
                    for (int i = 0; i < pHeaderWidths.Length; ++i)
                    {
                        rowStrings.Append(pData[j, i]);
                    }
                    string cellResourceName;
                    // One font for the whole row. Passing all the row's text lets the lookup pick
                    // a builder, or a better font, that covers every cell's characters.
                    IBuilderFont textFont = GetFont(pOptions.CellFamily, pOptions.CellStyle, pOptions.CellWeight, rowStrings.ToString(), out cellResourceName);
                    int maxRowValue = 1;
                    for (int i = 0; i < pHeaderWidths.Length; i++)
                    {
                        float columnWidth = pHeaderWidths[i];
                        string cellText = pData[j, i];
                        // Null cells become empty for wrapping, and are also treated as empty by
                        // the number match below.
                        if (cellText == null)
                        {
                            cellText = string.Empty;
                        }
                        float width = columnWidth - (TABLE_PADDING + TABLE_PADDING);
                        List<string> cellLines;
                        List<bool> cellLineReturns;
                        WordWrap(cellText, textFont, pOptions.FontSize, width, 0f, out cellLines, out cellLineReturns);
                        rowData.Add(cellLines);
                        rowLineReturns.Add(cellLineReturns);

                        if (cellLines.Count > maxRowValue)
                        {
                            maxRowValue = cellLines.Count;
                        }
                    }
                    float height2 = maxRowValue * pOptions.FontSize * TABLE_LEADING;
                    if (maxRowValue == 1)
                    {
                        height2 *= pOptions.LineHeightFactor;
                    }
                    height2 += TABLE_PADDING;

                    if (maxRowValue > 1)
                    {
                        height2 += 9f;
                    }

                    float heightAddition = 0f;
                    if (pExtraRowHeights != null && pExtraRowHeights.TryGetValue(j, out heightAddition))
                    {
                        height2 = height2 + heightAddition;
                    }
                    // Added before the fit test. On an early return the frame uses pHeight
                    // instead, so this sum only shapes tables that complete.
                    totalExtraHeight += height2;

                    if (pOptions.RowBackColor != BBColor.Empty && j % 2 == 0)
                    {
                        m_oPCB.Push();
                        m_oPCB.Rectangle(pX, curY - height2, fTableWidth, height2 - lineHeightFactor / 2);
                        m_oPCB.SetFillRGB(pOptions.RowBackColor);
                        m_oPCB.Fill();
                        m_oPCB.Pop();
                    }
                    else if (pOptions.AltRowBackColor != BBColor.Empty && j % 2 != 0)
                    {
                        m_oPCB.Push();
                        m_oPCB.Rectangle(pX, curY - height2, fTableWidth, height2 - lineHeightFactor / 2);
                        m_oPCB.SetFillRGB(pOptions.AltRowBackColor);
                        m_oPCB.Fill();
                        m_oPCB.Pop();
                    }
                    curY = curY - height2;

                    if (j > pStartIndex && y - height2 < pY - pHeight || (pIsGroupHeader != null && pIsGroupHeader[j] && (j > pStartIndex) && (lastYPos - 2f * height2 < pY - pHeight)))
                    {
                        if (pOptions.ShowLines)
                        {
                            if (pOptions.GrayLines)
                            {
                                m_oPCB.SetStrokeRGB(BBColor.DarkGray);
                            }
                            BBRectangleF rectangleF = new BBRectangleF(pX, pY - pHeight, fTableWidth, pHeight);
                            m_oPCB.Rectangle(rectangleF);
                            m_oPCB.Stroke();
                            m_oPCB.DrawLine(pX, pY - fHeaderHeight, pX + fTableWidth, pY - fHeaderHeight);

                            float x2 = pX;
                            for (int i = 0; i < pHeaderWidths.Length - 1; i++)
                            {
                                x2 += pHeaderWidths[i];
                                m_oPCB.MoveTo(x2, pY);
                                m_oPCB.LineTo(x2, pY - pHeight);
                                m_oPCB.Stroke();
                            }
                        }

                        return j;
                    }

                    x = pX + TABLE_PADDING;
                    for (int i = 0; i < pHeaderWidths.Length; i++)
                    {
                        List<string> cellLines = rowData[i];
                        List<bool> cellLineReturns = rowLineReturns[i];
                        float columnWidth = pHeaderWidths[i];

                        BBPointF location2 = new BBPointF(x, lastYPos);
                        if (cellLines.Count == 1 && cellLines[0].StartsWith("%") && cellLines[0].EndsWith("%")) // Hybrid yuck.  Interact with images in a way better matched for "stamp" usage
                        {
                            string resourceName = cellLines[0].Substring(1, cellLines[0].Length - 2);
                            float ifsForImage = pOptions.FontSize * TABLE_LEADING;
                            m_oPCB.Push();
                            m_oPCB.TransformMatrix(ifsForImage / 72f, 0f, 0f, ifsForImage / 72f, location2.X + 2f, location2.Y - 2f); // Augh...  I hate PDF coordinates right now.
                            m_oPCB.Do(resourceName);
                            m_oPCB.Pop();
                        }
                        else
                        {
                            m_oPCB.BeginText();
                            // Unlike the internationalized version, the font is set once per cell,
                            // and DrawCell writes every line with that single builder.
                            m_oPCB.SetTextFont(cellResourceName, pOptions.FontSize);
                            string cellText = pData[j, i] ?? string.Empty;
                            TextAlignEnum horizontalAlign = (pRightAlignNumbers[i] && NUMBER_MONEY_REGEX.IsMatch(cellText)) ? TextAlignEnum.Right : TextAlignEnum.Left;
                            DrawCell(cellLines, cellLineReturns, textFont, pOptions.FontSize, horizontalAlign, location2, columnWidth - (TABLE_PADDING + TABLE_PADDING));
                            BBPointF pCell = new BBPointF(location2.X, y);
                            m_oCellLocations.Add(pCell);
                            m_oPCB.EndText();
                        }
                        if (i < pHeaders.Length - 1)
                        {
                            x = x + columnWidth;
                        }

                        if (pOptions.ShowLines && pExtraRowHeights != null && i < pHeaderWidths.Length - 1)
                        {
                            m_oPCB.MoveTo(x - TABLE_PADDING, lastYPos + firstCellPadding);
                            m_oPCB.LineTo(x - TABLE_PADDING, lastYPos + firstCellPadding - (height2 - heightAddition));
                            m_oPCB.Stroke();
                        }
                    }
                    y -= height2;

                    if (pOptions.DrawHorzLines)
                    {
                        m_oPCB.DrawLine(pX, y, pX + fTableWidth, y);
                        if (heightAddition > 0f)
                        {
                            float newY = y + heightAddition;
                            m_oPCB.DrawLine(pX, newY, pX + fTableWidth, newY);
                        }
                    }
                    if (pRowHandler != null)
                    {
                        BBRectangleF bBRectangleF2 = new BBRectangleF(pX, lastYPos - height2 + TABLE_LEADING * pOptions.FontSize + GetTextDescent(textFont, pOptions.FontSize), fTableWidth, height2);
                        if (!pRowHandler(j, bBRectangleF2))
                        {
                            return frow;
                        }
                    }

                    m_oCellLocations.Clear();
                    lastYPos -= height2;
                }

                // With extra row heights, the per-row separators stop at each row's content. These
                // lines continue the columns from the last baseline region down to the bottom of
                // the drawn rows.
                if (pOptions.ShowLines && pExtraRowHeights != null)
                {
                    x = pX;
                    for (int i = 0; i < pHeaderWidths.Length; i++)
                    {
                        if (i < pHeaderWidths.Length - 1)
                        {
                            x = x + pHeaderWidths[i];
                            m_oPCB.MoveTo(x, lastYPos + firstCellPadding);
                            m_oPCB.LineTo(x, pY - (fHeaderHeight + totalExtraHeight));
                            m_oPCB.Stroke();
                        }
                    }
                }
            }

            if (pOptions.ShowLines)
            {
                if (pOptions.GrayLines)
                {
                    m_oPCB.SetStrokeRGB(BBColor.DarkGray);
                }

                // This is the full drawn height: for example, a 19.1pt header plus three 17.8pt
                // rows gives a 72.5pt frame.
                float headerHeight = fHeaderHeight + totalExtraHeight;

                BBRectangleF rectangleF3 = new BBRectangleF(pX, pY - headerHeight, fTableWidth, headerHeight);
                m_oPCB.Rectangle(rectangleF3);
                m_oPCB.Stroke();
                m_oPCB.DrawLine(pX, pY - fHeaderHeight, pX + fTableWidth, pY - fHeaderHeight);

                float x3 = pX;
                for (int i = 0; i < pHeaderWidths.Length - 1; i++)
                {
                    x3 += pHeaderWidths[i];
                    m_oPCB.MoveTo(x3, pY);
                    m_oPCB.LineTo(x3, pY - headerHeight);
                    m_oPCB.Stroke();
                }
            }

            return frow;
        }

        /// <summary>
        /// Truncates the header text with an ellipsis so that it fits into a single line of the column.
        /// </summary>
        private void UpdateHeaderText(FontMappedString fms, ReportTableOptions options, float pColumnWidth, out List<FontMappedString> pLines,  out List<bool> pLineReturns)
        {
            // When the text already fits, the loop never runs and the untouched text is returned
            // without an ellipsis. Otherwise one character is dropped per pass and "..." is
            // re-measured until the result fits.
            FontMappedString tempFMS = fms;
            FontMappedString newFMS = fms;
            float tmpWidth = fms.MeasureWidth() * options.FontSize;
            float width = pColumnWidth - (TABLE_PADDING + TABLE_PADDING);
            while (tmpWidth > width)
            {
                tempFMS = tempFMS.Substring(0, tempFMS.Text.Length - 1);
                newFMS = tempFMS.Concatenate(GetFontMappedStringForReport("...", options, fms.Fonts, true));
                tmpWidth = newFMS.MeasureWidth() * options.FontSize;
            }

            pLines = new List<FontMappedString>();
            pLines.Add(newFMS);
            pLineReturns = new List<bool>();
            pLineReturns.Add(true);
        }

        /// <summary>
        /// String version of the truncation. Width comes from summing the header builder's glyph
        /// widths, for example "Quantity" shrinks to "Quant..." once the full word plus ellipsis is
        /// wider than the column less 8pt.
        /// </summary>
        private void UpdateHeaderText(string pText, IBuilderFont pFontHeader, float pFontSize, float pColumnWidth, out List<string> pLines, out List<bool> pLineReturns)
        {
            string tempText = pText;
            string displayText = pText;
            float tmpWidth = MeasureString(pText, pFontHeader, pFontSize);
            float width = pColumnWidth - (TABLE_PADDING + TABLE_PADDING);
            while (tmpWidth > width)
            {
                tempText = tempText.Remove(tempText.Length - 1, 1);
                displayText = tempText + "...";
                tmpWidth = MeasureString(displayText, pFontHeader, pFontSize);
            }

            pLines = new List<string>();
            pLines.Add(displayText);
            pLineReturns = new List<bool>();
            pLineReturns.Add(true);
        }

        /// <summary>
        /// Calculates word wrap imbedded white space treats the whole string as one word and will overrun if it's to long
        /// </summary>
        /// <param name="pWidth">Desired width of the rectangular area</param>
        /// <param name="pFirstLineOffset">used for bullets and numbered lists where we start the paragraph after the buller or the numbers</param>
        public void WordWrap(FontMappedString text, float pFontSize, float pWidth, float pFirstLineOffset, out List<FontMappedString> pLines, out List<bool> pLineReturns)
        {
            pLines = new List<FontMappedString>();
            pLineReturns = new List<bool>();
            // Image markers are returned whole as one line, with its line-return flag false, so
            // they are never split.
            if (text.Text.StartsWith("%") && text.Text.EndsWith("%")) // Special image case
            {
                pLines.Add(text);
                pLineReturns.Add(false);
                return;
            }
            else
            {
                float lineLength = 0;
                int startOfWord = 0;
                int choppedToHere = 0;
                // Tracks where the current word starts (just after a space) and where the last
                // line ended. When a character would overrun the width, or is '\r', the line is
                // cut at the word start if that lies past the last cut, otherwise before the
                // current character. Scanning then restarts at the cut. Example with 1pt
                // characters and width 3.5: "ab cd" gives "ab " and "cd".
                for (int i = 0; i < text.Text.Length; i++)
                {
                    char c = text.Text[i];
                    if (i > 0 && text.Text[i - 1] == ' ')
                        startOfWord = i;
                    bool lineReturn = (c == '\r');
                    if (lineReturn)
                        startOfWord = i;

                    float charSize = text.GetCharacterWidth(i) * pFontSize;

                    // The first line's available width is reduced by pFirstLineOffset. Later lines
                    // use the full pWidth.
                    float overrun = lineLength + charSize - (pLines.Count == 0 ? (pWidth - pFirstLineOffset) : pWidth);
                    if (lineReturn || overrun > 0)
                    {
                        lineLength = 0;

                        int breakPoint = -1;
                        if (startOfWord > choppedToHere)
                            breakPoint = startOfWord;
                        else if (i > 0)
                            breakPoint = i;

                        if (breakPoint > choppedToHere)
                        {
                            FontMappedString line = text.Substring(choppedToHere, breakPoint - choppedToHere);
                            pLines.Add(line);
                            pLineReturns.Add(lineReturn);
                            choppedToHere = breakPoint;
                            // Rewinding i makes the loop re-measure the carried-over characters on
                            // the new line, because lineLength was reset to 0.
                            i = breakPoint - 1;
                            // A '\r' is consumed rather than carried to the next line. Only '\r'
                            // forces a break, so a lone '\n' is measured like any other character.
                            if (lineReturn)
                            {
                                ++choppedToHere;
                                ++i;
                            }
                        }
                        else
                        {
                            // nothing to chop, just move the line on
                            pLines.Add(new FontMappedString(text.Fonts));
                            pLineReturns.Add(lineReturn);
                            ++choppedToHere;
                        }
                    }
                    else
                    {
                        lineLength += charSize;
                    }
                }
                // The remaining text after the last cut becomes the final line, flagged as a line
                // return.
                if (choppedToHere < text.Text.Length)
                {
                    FontMappedString line = text.Substring(choppedToHere);
                    pLines.Add(line);
                    pLineReturns.Add(true);
                }
            }
        }

        /// <summary>
        /// Token-free form. Passing a null identifier disables token detection, and the token list
        /// is discarded.
        /// </summary>
        public void WordWrap(string pText, IBuilderFont pFont, float pFontSize, float pWidth, float pFirstLineOffset, out List<string> pLines, out List<bool> pLineReturns)
        {
            List<WordWrapToken> tokens;
            WordWrap(pText, pFont, pFontSize, pWidth, pFirstLineOffset, null, out pLines, out pLineReturns, out tokens);
        }

        /// <summary>
        /// Calculates word wrap imbedded white space treats the whole string as one word and will overrun if it's to long
        /// </summary>
        /// <param name="pWidth">Desired width of the rectangular area</param>
        /// <param name="pFirstLineOffset">used for bullets and numbered lists where we start the paragraph after the buller or the numbers</param>
        public void WordWrap(string pText, IBuilderFont pFont, float pFontSize, float pWidth, float pFirstLineOffset, string pTokenIdentifier, out List<string> pLines, out List<bool> pLineReturns, out List<WordWrapToken> pTokens)
        {
            pLines = new List<string>();
            pLineReturns = new List<bool>();
            pTokens = new List<WordWrapToken>();
            if (pText.StartsWith("%") && pText.EndsWith("%")) // Special image case
            {
                pLines.Add(pText);
                pLineReturns.Add(false);
                return;
            }
            else
            {
                float lineLength = 0;
                int startOfWord = 0;
                int choppedToHere = 0;
                bool inToken = false;
                int tokenStart = -1;
                float tokenX = 0f;
                for (int i = 0; i < pText.Length; i++)
                {
                    char c = pText[i];
                    if (!string.IsNullOrEmpty(pTokenIdentifier) && pTokenIdentifier[0] == c)
                    {
                        bool foundToken = true;
                        for (int j = 1; j < pTokenIdentifier.Length; ++j)
                        {
                            // The identifier must match fully within the text. A partial match at
                            // the end of pText is treated as ordinary characters.
                            if (j + i >= pText.Length || pText[j+i] != pTokenIdentifier[j])
                            {
                                foundToken = false;
                                break;
                            }
                        }
                        if (foundToken)
                        {
                            if (inToken)
                            {
                                WordWrapToken token = new WordWrapToken();
                                token.Token = pText.Substring(tokenStart, i - tokenStart);
                                token.X = tokenX;
                                token.Width = lineLength - tokenX;
                                token.Line = pLines.Count;
                                pTokens.Add(token);
                                inToken = false;
                            }
                            else
                            {
                                tokenStart = i + pTokenIdentifier.Length;
                                tokenX = lineLength;
                                inToken = true;
                            }
                            // Skips the rest of the delimiter. The continue also keeps its
                            // characters out of the line width and out of the word-start tracking.
                            i = i + pTokenIdentifier.Length - 1;
                            continue;
                        }
                    }
                    if (i > 0 && pText[i - 1] == ' ')
                    {
                        startOfWord = i;
                    }
                    bool lineReturn = (c == '\r');
                    if (lineReturn)
                        startOfWord = i;

                    float charSize = pFont.GetWidth(c) * pFontSize;

                    float overrun = lineLength + charSize - (pLines.Count == 0 ? (pWidth - pFirstLineOffset) : pWidth);
                    if (lineReturn || overrun > 0)
                    {
                        lineLength = 0;

                        int breakPoint = -1;
                        if (startOfWord > choppedToHere)
                            breakPoint = startOfWord;
                        else if (i > 0)
                            breakPoint = i;

                        if (breakPoint > choppedToHere)
                        {
                            string line = pText.Substring(choppedToHere, breakPoint - choppedToHere);
                            if (!string.IsNullOrEmpty(pTokenIdentifier) && !string.IsNullOrEmpty(line))
                            {
                                line = line.Replace(pTokenIdentifier, "");
                            }
                            pLines.Add(line);
                            pLineReturns.Add(lineReturn);
                            choppedToHere = breakPoint;
                            i = breakPoint - 1;
                            // When the rewind moves back before an open token's start, the token
                            // is abandoned so it is re-detected from its opening delimiter on the
                            // new line.
                            if (inToken && i < tokenStart)
                            {
                                inToken = false;
                            }
                            if (lineReturn)
                            {
                                ++choppedToHere;
                                ++i;
                            }
                        }
                        else
                        {
                            // nothing to chop, just move the line on
                            pLines.Add(String.Empty);
                            pLineReturns.Add(lineReturn);
                            ++choppedToHere;
                        }
                    }
                    else
                    {
                        lineLength += charSize;
                    }
                }
                if (choppedToHere < pText.Length)
                {
                    string line = pText.Substring(choppedToHere);
                    if (!string.IsNullOrEmpty(pTokenIdentifier) && !string.IsNullOrEmpty(line))
                    {
                        line = line.Replace(pTokenIdentifier, "");
                    }
                    pLines.Add(line);
                    pLineReturns.Add(true);
                }
            }
        }

        /// <summary>
        /// Sums per-character widths scaled by size, with no kerning. A glyph width of 0.5 at 12pt
        /// adds 6pt per character.
        /// </summary>
        public float MeasureString(string pText, IBuilderFont pFont, float pFontSize)
        {
            float lineLength = 0;
            foreach (char c in pText)
            {
                lineLength += pFont.GetWidth(c) * pFontSize;
            }
            return lineLength;
        }

        /// <summary>
        /// Places the first line absolutely after BeginText, then moves each following line
        /// relative to the previous one. Left alignment keeps x and steps down one leading. Centre
        /// and right recompute x from each line's width and move by the difference, for example
        /// right-aligned lines of 30pt and 40pt in 92pt start at +62 and +52, a move of -10.
        /// </summary>
        private void DrawCell(List<FontMappedString> lines, List<bool> lineReturns, float pFontSize, TextAlignEnum pAlignment, BBPointF pLocation, float pWidth, string[] rsrc)
        {
            float textxStart = pLocation.X;
            float textyStart = pLocation.Y;
            if (lines.Count > 0)
            {
                FontMappedString line = lines[0];
                float textX = textxStart;
                float lineLen;
                switch (pAlignment)
                {
                    case TextAlignEnum.Left:
                        m_oPCB.TextStartLine(textxStart, textyStart);
                        break;
                    case TextAlignEnum.Center:
                        lineLen = line.MeasureWidth() * pFontSize;
                        textX = textxStart + (pWidth - lineLen) / 2;
                        m_oPCB.TextStartLine(textX, textyStart);
                        break;
                    case TextAlignEnum.Right:
                        lineLen = line.MeasureWidth() * pFontSize;
                        textX = textxStart + pWidth - lineLen;
                        m_oPCB.TextStartLine(textX, textyStart);
                        break;
                }
                float lastX = textX;

                for (int k = 0; k < lines.Count; k++)
                {
                    line = lines[k];
                    bool retn = lineReturns[k];
                    lineLen = line.Trim().MeasureWidth() * pFontSize;
                    // Runs are resolved per font inside TextShow, so each line may switch fonts
                    // several times.
                    TextShow(line, pFontSize);
                    if (k < (lines.Count - 1))
                    {
                        FontMappedString nextLine = lines[k + 1];
                        switch (pAlignment)
                        {
                            case TextAlignEnum.Left:
                                m_oPCB.TextStartLine(0f, -pFontSize * TABLE_LEADING);
                                break;
                            case TextAlignEnum.Center:
                                lineLen = nextLine.MeasureWidth() * pFontSize;
                                textX = textxStart + (pWidth - lineLen) / 2;
                                m_oPCB.TextStartLine(textX - lastX, -pFontSize * TABLE_LEADING);
                                lastX = textX;
                                break;
                            case TextAlignEnum.Right:
                                lineLen = nextLine.MeasureWidth() * pFontSize;
                                textX = textxStart + pWidth - lineLen;
                                m_oPCB.TextStartLine(textX - lastX, -pFontSize * TABLE_LEADING);
                                lastX = textX;
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Single-font version: each line is encoded with pFont and written untrimmed, so leading
        /// and trailing spaces take up space on the page.
        /// </summary>
        private void DrawCell(List<String> pLines, List<Boolean> pLineReturns, IBuilderFont pFont, float pFontSize, TextAlignEnum pAlignment, BBPointF pLocation, float pWidth)
        {
            float textxStart = pLocation.X;
            float textyStart = pLocation.Y;
            if (pLines.Count > 0)
            {
                String line = pLines[0];
                float textX = textxStart;
                float lineLen;
                switch (pAlignment)
                {
                    case TextAlignEnum.Left:
                        m_oPCB.TextStartLine(textxStart, textyStart);
                        break;
                    case TextAlignEnum.Center:
                        lineLen = MeasureString(line, pFont, pFontSize);
                        textX = textxStart + (pWidth - lineLen) / 2;
                        m_oPCB.TextStartLine(textX, textyStart);
                        break;
                    case TextAlignEnum.Right:
                        lineLen = MeasureString(line, pFont, pFontSize);
                        textX = textxStart + pWidth - lineLen;
                        m_oPCB.TextStartLine(textX, textyStart);
                        break;
                }
                float lastX = textX;

                for (int k = 0; k < pLines.Count; k++)
                {
                    line = pLines[k];
                    Boolean retn = pLineReturns[k];
                    String trimmedLine = line.Trim();
                    lineLen = MeasureString(trimmedLine, pFont, pFontSize);
                    m_oPCB.TextShow(pFont.EncodeStringForContentStream(line));
                    if (k < (pLines.Count - 1))
                    {
                        String nextLine = pLines[k + 1];
                        switch (pAlignment)
                        {
                            case TextAlignEnum.Left:
                                m_oPCB.TextStartLine(0f, -pFontSize * TABLE_LEADING);
                                break;
                            case TextAlignEnum.Center:
                                lineLen = MeasureString(nextLine, pFont, pFontSize);
                                textX = textxStart + (pWidth - lineLen) / 2;
                                m_oPCB.TextStartLine(textX - lastX, -pFontSize * TABLE_LEADING);
                                lastX = textX;
                                break;
                            case TextAlignEnum.Right:
                                lineLen = MeasureString(nextLine, pFont, pFontSize);
                                textX = textxStart + pWidth - lineLen;
                                m_oPCB.TextStartLine(textX - lastX, -pFontSize * TABLE_LEADING);
                                lastX = textX;
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ascent and descent are in thousandths of the font size, with descent negative. The band
        /// is the glyph height plus one padding above and one below.
        /// </summary>
        private float GetHeaderHeight(IBuilderFont pFont, float pFontSize)
        {
            return (float)(pFont.Ascent - pFont.Descent) / 1000f * pFontSize + 2f * TABLE_PADDING;
        }

        /// <summary>
        /// Returns the baseline's distance below the top, centring the ascent within the band: (h -
        /// t) / 2 + t.
        /// </summary>
        private float GetTextOffset(IBuilderFont pFont, float pFontSize)
        {
            float h = GetHeaderHeight(pFont, pFontSize);
            float t = (float)pFont.Ascent / 1000f * pFontSize;

            return (h - t) / 2f + t;
        }

        /// <summary>
        /// Usually negative, for example -207 at 12pt gives -2.484. Callers add it to move a
        /// rectangle down to the descender line.
        /// </summary>
        private float GetTextDescent(IBuilderFont pFont, float pFontSize)
        {
            return (float)pFont.Descent / 1000f * pFontSize;
        }

        /// <summary>
        /// Index i is the i-th text cell recorded in the row being drawn. It is valid only while a
        /// RowHandler is running, because the list is cleared after each row.
        /// </summary>
        public BBPointF GetCellLocation(int idx)
        {
            return m_oCellLocations[idx];
        }

        #endregion Page and Content

        #region Images and Markups

        /// <summary>
        /// Fits the image into the rectangle without changing its aspect ratio and centres it.
        /// Images that would exceed pMaxDPI are downsampled first. Example: 3000px drawn 300pt wide
        /// is 720 DPI; with a 300 DPI limit the scale is 300 / 720, about 0.4167, giving 1250px.
        /// </summary>
        public void AddImage(PDFBitmap pImage, BBRectangleF pRectangle, float pMaxDPI)
        {
            // In caching mode the image goes into the temporary document that owns the current
            // page.
            Document docToUse = _cachePagesToDisk ? _tempDoc : m_oDoc;

            float width = pImage.Width;
            float height = pImage.Height;

            float scale = Math.Min(pRectangle.Width / width, pRectangle.Height / height);
            float scaledWidth = width * scale;
            float scaledHeight = height * scale;

            PDFBitmap imageToUse = pImage;
            float currentDPI = width / scaledWidth * 72f;
            if (currentDPI > pMaxDPI)
            {
                scale = pMaxDPI / currentDPI;
                int newWidth = (int)(width * scale);
                int newHeight = (int)(height * scale);
                imageToUse = pImage.DownSample(PDFFactory.Worker.GetActiveGraphicsFactory(), newWidth, newHeight);
            }

            m_oPCB.Push();
            // Image space is a unit square, so the matrix scales it straight to the fitted size
            // and offsets it by half the unused space on each axis.
            m_oPCB.TransformMatrix(scaledWidth, 0f, 0f, scaledHeight, pRectangle.X + (pRectangle.Width - scaledWidth) / 2f, pRectangle.Y + (pRectangle.Height - scaledHeight) / 2f);
            m_oPCB.DoImage(docToUse, m_oPage, imageToUse, "im", ImageTypeEnum.JPEG);

            m_oPCB.Pop();

            // Only the downsampled copy is disposed. The caller keeps ownership of pImage.
            if (imageToUse != pImage)
            {
                imageToUse.Dispose();
            }
        }
        /// <summary>
        /// Pastes a copied item onto the current page at the rectangle's original corner and queues
        /// the pasted annotations for flattening into a box. The box is shrunk by the border
        /// padding and then scaled by 1 - pContentPadding: for example, 200x100 with border 10 and
        /// padding 0.1 becomes 162x72, centred.
        /// </summary>
        public void AddMarkupFromCopy(ICopyItem ci, BBRectangleF pRectangle, bool pIncludePageContent, float pBorderPadding, float pContentPadding)
        {
            float scaleAsGroup = 1f - pContentPadding;

            // Captured before the inflate so the paste uses the unpadded corner.
            BBPointF oldLocation = pRectangle.Location;
            pRectangle.Inflate(-pBorderPadding, -pBorderPadding);
            BBRectangleF destinationSquare = pRectangle;
            BBPointF destCenter = GraphicUtil.FindCenter(destinationSquare);
            destinationSquare = new BBRectangleF(destCenter.X - (destinationSquare.Width * scaleAsGroup) / 2f, destCenter.Y - (destinationSquare.Height * scaleAsGroup) / 2f, destinationSquare.Width * scaleAsGroup, destinationSquare.Height * scaleAsGroup);
            List<Annotation> outItems = new List<Annotation>();
            ci.PasteItem(m_oPage, oldLocation, out outItems);

            AnnotationMarkup.ResolveTempGroupAndReplyStructure(outItems);
            _mOFlattenItems.Add(new FlattenItem(m_oPage, outItems, destinationSquare));
        }

        /// <summary>
        /// Copies a markup group onto pPage. When pIncludePageContent is true, the source page area
        /// under the markup is first captured as a stamp fitted to the rectangle. Every annotation
        /// of the group is then copied, moved so it keeps its position relative to the group, and
        /// queued with the copies for flattening into the group-scaled box.
        /// </summary>
        public static void AddMarkup(Page pPage, List<FlattenItem> pFlattenItems, AnnotationMarkup pAnnMarkup, BBRectangleF pRectangle, bool pIncludePageContent, float pBorderPadding, float pContentPadding, List<Annotation> addedAnnotations)
        {
            float scaleAsGroup = 1f - pContentPadding;
            // With page content included, the individual scale also shrinks by the content
            // padding. Without it, the copies keep their size.
            float scaleIndividually = pIncludePageContent ? scaleAsGroup : 1f;

            BBPointF oldLocation = pRectangle.Location;
            pRectangle.Inflate(-pBorderPadding, -pBorderPadding);

            View3D saved3dView = null;
            BBRectangleF destinationSquare = pRectangle;
            BBPointF destCenter = GraphicUtil.FindCenter(destinationSquare);
            destinationSquare = new BBRectangleF(destCenter.X - (destinationSquare.Width * scaleAsGroup) / 2f, destCenter.Y - (destinationSquare.Height * scaleAsGroup) / 2f, destinationSquare.Width * scaleAsGroup, destinationSquare.Height * scaleAsGroup);
            List<Annotation> markupPieces = pAnnMarkup.GetGroup();
            List<Annotation> addedItems = new List<Annotation>();
            if (pIncludePageContent)
            {
                if (pAnnMarkup.Annotation3D != null)
                {
                    // The scene's current view is saved, replaced with the markup's view for the
                    // capture, and restored once the stamp is built.
                    DradeZa.PDFGraphics3D.Scene.Scene3D scene = pAnnMarkup.Annotation3D.Scene; // Using this for rendering.  Can't save a Scene3D to markup right now.  Will have to save as an XBR.
                    saved3dView = scene.RenderState.BuildView3D(null, false);
                    pAnnMarkup.Annotation3D.Scene.SetAsCurrentView(pAnnMarkup.View3D, false, true);
                }

                // Calculate the bounds of the markup we're grabbing for the Stamp.
                float boundsMinX = float.MaxValue;
                float boundsMinY = float.MaxValue;
                float boundsMaxX = float.MinValue;
                float boundsMaxY = float.MinValue;
                foreach (Annotation a in markupPieces)
                {
                    BBRectangleF currentBounds = a.Rect;
                    if (currentBounds.Left < boundsMinX)
                    {
                        boundsMinX = currentBounds.Left;
                    }
                    if (currentBounds.Right > boundsMaxX)
                    {
                        boundsMaxX = currentBounds.Right;
                    }
                    if (currentBounds.Y < boundsMinY)
                    {
                        boundsMinY = currentBounds.Y;
                    }
                    if (currentBounds.Y + currentBounds.Height > boundsMaxY)
                    {
                        boundsMaxY = currentBounds.Y + currentBounds.Height;
                    }
                }
                BBRectangleF bounds = new BBRectangleF(boundsMinX, boundsMinY, boundsMaxX - boundsMinX, boundsMaxY - boundsMinY);

                // We adjust the stamp area (and thus, the size of the FlattenItem in the report),
                // because if we clip to the page bounds, we can reduce the remaining size.
                float destinationWidth = pRectangle.Width;
                float destinationHeight = pRectangle.Height;
                Page pageToUse = pAnnMarkup.Page;

                // For a phantom document, the page at the same index in the real document is used
                // as the stamp source.
                if (pAnnMarkup.Document is PhantomDocument)
                {
                    pageToUse = (pAnnMarkup.Document as PhantomDocument).RealDocument.DocCatalog.Pages[pageToUse.Index];
                }

                // On pages rotated 90 or 270 degrees the destination's width and height are
                // swapped to match the unrotated page coordinates.
                if (pageToUse.Rotate % 360 == 90 || pageToUse.Rotate % 360 == 270)
                {
                    destinationWidth = pRectangle.Height;
                    destinationHeight = pRectangle.Width;
                }

                AnnotationBRXStamp stamp = pPage.Annotations.Add(AnnotationTypeEnu.Stamp, null) as AnnotationBRXStamp;
                // Example: a 180x80 destination and 90x20 bounds give min(2, 4) = 2, times 0.9 =
                // 1.8. The captured region is then 100x44.4 around the bounds' centre, so it fills
                // the destination's aspect ratio.
                float scaleFactor = Math.Min(destinationWidth / bounds.Width, destinationHeight / bounds.Height) * scaleIndividually;
                BBPointF center = GraphicUtil.FindCenter(bounds);
                float initialWidth = destinationWidth / scaleFactor;
                float initialHeight = destinationHeight / scaleFactor;
                BBRectangleF adjustedRect = new BBRectangleF(center.X - initialWidth / 2f, center.Y - initialHeight / 2f, initialWidth, initialHeight);
                BBRectangleF pageBounds = pageToUse.CropBox;
                BBRectangleF newStampArea = pRectangle;

                // Improved support for markups near page boundaries.
                // We need to adjust the stamp's rect and the found points relating to it, 
                // because the stamp is going to be clipped by MirilixClips() and we want the result to look right.
                if (adjustedRect.X < pageBounds.X)
                {
                    float xAdjust = (pageBounds.X - adjustedRect.X) * scaleFactor;
                    switch (pageToUse.Rotate % 360)
                    {
                        case 0:
                            newStampArea.X = newStampArea.X + xAdjust;
                            newStampArea.Width = newStampArea.Width - xAdjust;
                            break;
                        case 90:
                            newStampArea.Height = newStampArea.Height - xAdjust;
                            break;
                        case 180:
                            newStampArea.Width = newStampArea.Width - xAdjust;
                            break;
                        case 270:
                            newStampArea.Y = newStampArea.Y + xAdjust;
                            newStampArea.Height = newStampArea.Height - xAdjust;
                            break;
                    }
                }

                if (adjustedRect.Right > pageBounds.Right)
                {
                    float rightXAdjust = (adjustedRect.Right - pageBounds.Right) * scaleFactor;
                    switch (pageToUse.Rotate % 360)
                    {
                        case 0:
                            newStampArea.Width = newStampArea.Width - rightXAdjust;
                            break;
                        case 90:
                            newStampArea.Y = newStampArea.Y + rightXAdjust;
                            newStampArea.Height = newStampArea.Height - rightXAdjust;
                            break;
                        case 180:
                            newStampArea.X = newStampArea.X + rightXAdjust;
                            newStampArea.Width = newStampArea.Width - rightXAdjust;
                            break;
                        case 270:
                            newStampArea.Height = newStampArea.Height - rightXAdjust;
                            break;
                    }
                }

                if (adjustedRect.Y < pageBounds.Y)
                {
                    float yAdjust = (pageBounds.Y - adjustedRect.Y) * scaleFactor;
                    switch (pageToUse.Rotate % 360)
                    {
                        case 0:
                            newStampArea.Y = newStampArea.Y + yAdjust;
                            newStampArea.Height = newStampArea.Height - yAdjust;
                            break;
                        case 90:
                            newStampArea.X = newStampArea.X + yAdjust;
                            newStampArea.Width = newStampArea.Width - yAdjust;
                            break;
                        case 180:
                            newStampArea.Height = newStampArea.Height - yAdjust;
                            break;
                        case 270:
                            newStampArea.Width = newStampArea.Width - yAdjust;
                            break;
                    }
                }

                if (adjustedRect.Bottom > pageBounds.Bottom)
                {
                    float bottomYAdjust = (adjustedRect.Bottom - pageBounds.Bottom) * scaleFactor;
                    switch (pageToUse.Rotate % 360)
                    {
                        case 0:
                            newStampArea.Height = newStampArea.Height - bottomYAdjust;
                            break;
                        case 90:
                            newStampArea.Width = newStampArea.Width - bottomYAdjust;
                            break;
                        case 180:
                            newStampArea.Y = newStampArea.Y + bottomYAdjust;
                            newStampArea.Height = newStampArea.Height - bottomYAdjust;
                            break;
                        case 270:
                            newStampArea.X = newStampArea.X + bottomYAdjust;
                            newStampArea.Width = newStampArea.Width - bottomYAdjust;
                            break;
                    }
                }

                //WHEN markup is on the boarder of a page , and the graphical copy clipped, it gets width or height of 0
                //In this case we revert it back to the size of destination area
                if (newStampArea.Width <= 0)
                {
                    newStampArea.Width = pRectangle.Width;
                }

                if (newStampArea.Height <= 0)
                {
                    newStampArea.Height = pRectangle.Height;
                }

                if (newStampArea.Width > 0 && newStampArea.Height > 0 && adjustedRect.Width > 0 && adjustedRect.Height > 0)
                {
                    // The stamp shows adjustedRect of the source page. It is then resized to the
                    // clipped area and scaled so the page content keeps its size.
                    if (stamp.SetPageAsStamp(pageToUse, adjustedRect, null, true, -1, false))
                    {
                        // Make the stamp the size of the area, not the area of the page.
                        stamp.RectangleF = newStampArea;
                        // Can't just scale PDF markup by .75, because it will still have boundaries past the markup line drawn at 
                        // the edge of the page.  We change the rect, then invert the changes, causing the BBox size change finds 
                        // a differently-sized BBox for the contents.
                        stamp.ScaleX = scaleFactor;
                        stamp.ScaleY = scaleFactor;
                        stamp.Edit();
                        stamp.Rebuild();

                        if (pFlattenItems != null)
                        {
                            pFlattenItems.Add(new FlattenItem(pPage, stamp, newStampArea));
                        }
                        if (addedAnnotations != null)
                        {
                            addedAnnotations.Add(stamp);
                        }
                    }
                    else
                    {
                        // We still want to remove the stamp.
                        addedItems.Add(stamp);
                    }
                }

                if (pAnnMarkup.Annotation3D != null && saved3dView != null)
                {
                    pAnnMarkup.Annotation3D.Scene.SetAsCurrentView(saved3dView, false, true);
                }
            }

            // Offsets are measured from this group bounding box, so the copies keep their layout
            // relative to one another.
            BBRectangleF markupBounds = Annotation.FindBoundingBoxControlPoints(markupPieces);
            foreach (Annotation ann in markupPieces)
            {
                string annType = ann.GetType().ToString();
                int index = ann.GetIndex();
                BBPointF markupOffset = BuildMarkupOffset(ann, markupBounds);
                // A source annotation whose user unit is not 1 needs the target page to share that
                // unit while the copy is added. The page unit is reset to 1 and the copy rebuilt
                // afterwards.
                bool isSetPageUserUnit = (ann.UserUnit != 1f);
                if (isSetPageUserUnit)
                {
                    // We need to match the parent annotation page so that the copy of the annotation will be rotated correctly when it is added to the new page
                    pPage.UserUnit = ann.UserUnit;
                }

                Annotation copy = pPage.Annotations.Add(annType, ann.GetData(GetDataFlgs.IncludeDrawingData | GetDataFlgs.IncludeCustomData | GetDataFlgs.ForSummary), false, true);
                addedItems.Add(copy);
                if (isSetPageUserUnit)
                {
                    // Have to change user unit fo the pge in order for Rebuild to work correctly and taking into account the user unit of the copy
                    pPage.UserUnit = 1;
                    copy.Rebuild();
                }
                // Restoring the rect back to the default rotation after rebuilding the annotation
                copy.Normalize(ann.Page.Rotate, true);
                int rotation = pPage.Rotate % 360;

                BBPointF movePoint = BBPointF.Empty;

                // Moves each copy so it keeps its offset from the group's corner, adjusted for the
                // target page's rotation. At rotation 0, a corner of (100, 500) and offset (-20,
                // -10) place the copy at (120, 510).
                switch (rotation)
                {
                    case 90: movePoint = new BBPointF(oldLocation.X + markupOffset.Y, oldLocation.Y - markupOffset.X); break;
                    case 180: movePoint = new BBPointF(oldLocation.X + markupOffset.X, oldLocation.Y + markupOffset.Y); break;
                    case 270: movePoint = new BBPointF(oldLocation.X - markupOffset.Y, oldLocation.Y + markupOffset.X); break;
                    case 0:
                    default: movePoint = new BBPointF(oldLocation.X - markupOffset.X, oldLocation.Y - markupOffset.Y); break;
                }
                copy.MoveTo(movePoint, true, true);

                if (addedAnnotations != null)
                {
                    addedAnnotations.Add(copy);
                }
            }

            AnnotationMarkup.ResolveTempGroupAndReplyStructure(addedItems);

            // The copies and any unused stamp are flattened together into the group-scaled square
            // when the page is flushed.
            if (pFlattenItems != null)
            {
                pFlattenItems.Add(new FlattenItem(pPage, addedItems, destinationSquare));
            }
        }

        /// <summary>
        /// Adds the markup to the current page and to this report's flatten queue, without
        /// collecting the added annotations.
        /// </summary>
        public void AddMarkup(AnnotationMarkup pAnnMarkup, BBRectangleF pRectangle, bool pIncludePageContent, float pBorderPadding, float pContentPadding)
        {
            AddMarkup(m_oPage, _mOFlattenItems, pAnnMarkup, pRectangle, pIncludePageContent, pBorderPadding, pContentPadding, null);
        }

        /// <summary>
        /// Returns the offset between the group's corner and the annotation's corner in the source
        /// page's unrotated frame. For 90, 180 and 270 degrees, the offsets are taken from the
        /// corners that rotation brings to the origin, using the widths and heights of the
        /// rectangles.
        /// </summary>
        private static BBPointF BuildMarkupOffset(Annotation pAnnotation, BBRectangleF pBoundingBox)
        {
            Page page = pAnnotation.Page;
            BBPointF pos;
            BBPointF mpos;

            BBRectangleF annotationRect = pAnnotation.Rect;
            pos = annotationRect.Location;
            mpos = pBoundingBox.Location;

            int rotation = page.Rotate % 360;

            switch (rotation)
            {
                case 90: return new BBPointF(mpos.Y - pos.Y, -mpos.X + pos.X - pBoundingBox.Width + pAnnotation.Rect.Width);
                case 180: return new BBPointF(-mpos.X + pos.X - pBoundingBox.Width + pAnnotation.Rect.Width, -mpos.Y + pos.Y - pBoundingBox.Height + pAnnotation.Rect.Height);
                case 270: return new BBPointF(-mpos.Y + pos.Y - pBoundingBox.Height + pAnnotation.Rect.Height, mpos.X - pos.X);
                case 0:
                default: return new BBPointF(mpos.X - pos.X, mpos.Y - pos.Y);
            }
        }

        /// <summary>
        /// Called only the first time a key is used in the report. The returned bytes must be a
        /// document whose first page is the icon.
        /// </summary>
        public delegate byte[] IconLoader();

        /// <summary>
        /// The embedded form object together with its native page size, which AddIcon uses to scale
        /// it into each rectangle.
        /// </summary>
        private class IconItem
        {
            public IconItem(DocObject.FormObjectWrapper pFormObject, BBSizeF pSize)
            {
                FormObject = pFormObject;
                Size = pSize;
            }

            public DocObject.FormObjectWrapper FormObject { get; private set; }

            public BBSizeF Size { get; private set; }
        }

        /// <summary>
        /// Embeds an icon once per report and reuses its form object on later pages under a new
        /// per-page resource name. It then draws the icon scaled to fit and centred: a 16x16 icon
        /// in a 40x20 rectangle scales by 1.25 to 20x20 and is offset 10pt horizontally.
        /// </summary>
        public void AddIcon(string pKey, IconLoader pLoader, BBRectangleF pRectangle)
        {
            string resource;
            IconItem item;
            if (m_oIcons.TryGetValue(pKey, out item))
            {
                if (!m_oIconResources.TryGetValue(pKey, out resource))
                {
                    m_oPage.ReuseFormObject(item.FormObject, out resource);
                    m_oIconResources[pKey] = resource;
                }
            }
            else
            {
                byte[] icon = pLoader();
                item = EmbedIcon(icon, out resource);
                m_oIconResources[pKey] = resource;
                m_oIcons[pKey] = item;
            }

            float width = item.Size.Width;
            float height = item.Size.Height;

            float scale = Math.Min(pRectangle.Width / width, pRectangle.Height / height);

            float scaledWidth = width * scale;
            float scaledHeight = height * scale;

            m_oPCB.Push();
            m_oPCB.TransformMatrix(scale, 0f, 0f, scale, pRectangle.X + (pRectangle.Width - scaledWidth) / 2f, pRectangle.Y + (pRectangle.Height - scaledHeight) / 2f);
            m_oPCB.Do(resource);
            m_oPCB.Pop();
        }

        /// <summary>
        /// Writes the bytes to a fixed file under the system temp directory, overwriting any
        /// earlier icon. It opens that file as a document, embeds it as a form object on the
        /// current page, and reads the first page's size. The temporary document is closed in the
        /// finally block whether or not embedding succeeds.
        /// </summary>
        private IconItem EmbedIcon(byte[] pIcon, out string pResourceName)
        {
            Documents tempDocs = new Documents(null);
            Document tempDoc = null;
            try
            {
                string filePath = Path.Combine(Path.Combine(Path.GetTempPath(), "Mirilix Software"), "Vector");

                using (Stream stream = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(filePath, false).OpenFile(BBFileMode.Create, BBFileAccess.Write, BBFileShare.None))
                {
                    stream.Write(pIcon, 0, pIcon.Length);
                    stream.Flush();
                }
                Documents.DocumentOpenResultEnu res;
                tempDoc = tempDocs.Open(filePath, out res);
                DocObject.FormObjectWrapper formObject = m_oPage.EmbedFormObject(tempDoc, out pResourceName);
                Page page = tempDoc.DocCatalog.Pages[0];
                BBSizeF size = new BBSizeF(page.Width, page.Height);
                return new IconItem(formObject, size);
            }
            finally
            {
                if (tempDoc != null)
                    tempDocs.Close(tempDoc, false, false, false);
            }
        }

        #endregion Images and Markups

        #region Report Link

        /// <summary>
        /// A destination page for a report link. Subclasses turn it into an action in a given
        /// document.
        /// </summary>
        public abstract class ReportLinkTarget
        {
            public ReportLinkTarget(Page pPage)
            {
                Page = pPage;
            }

            public Page Page { get; set; }

            public abstract AAction BuildAction(Document pDocument);
        }

        public class ReportLinkTargetFitH : ReportLinkTarget
        {
            public ReportLinkTargetFitH(Page pPage, float pTop) :
                base(pPage)
            {
                Top = pTop;
            }

            public float Top { get; private set; }

            /// <summary>
            /// Creates a go-to action that opens Page scrolled so that Top is at the top of the
            /// window.
            /// </summary>
            public override AAction BuildAction(Document pDocument)
            {
                ActionGoTo goTo = AAction.CreateAction(pDocument, AAction.ActionTypeEnu.Goto) as ActionGoTo;
                goTo.EditFitH(Page, Top);
                return goTo;
            }
        }

        /// <summary>
        /// A clickable rectangle on a report page.
        /// </summary>
        public class ReportLinkSource
        {
            public ReportLinkSource(Page pPage, BBRectangleF pRectangle)
            {
                Page = pPage;
                Rectangle = pRectangle;
            }

            public Page Page { get; set; }

            public BBRectangleF Rectangle { get; private set; }
        }

        #endregion Report Link

        #region Report

        /// <summary>
        /// Finishes the previous page and appends a new one. In caching mode the new page lives in
        /// its own temporary document "N.pdf", kept open in a batch transaction, with a fresh
        /// font-dependency record. Without a template the page is a blank pWidth × pHeight point
        /// page, passed to Insert as pWidth / 72 and pHeight / 72 (612 × 792 becomes 8.5 × 11).
        /// </summary>
        public void NewPage(float pWidth, float pHeight)
        {
            // Finish off the current page
            FlushPage();

            // Get the correct document object for page manipulation
            Document DocumentToManipulate = m_oDoc;

            if (_cachePagesToDisk)
            {
                // Create a temporary document to save the new page into
                _currentPage++;
                _tempDoc = _tempDocs.CreateNewDocument(Path.Combine(_tempDirectory, _currentPage.ToString() + ".pdf"), true);
                _tempDoc.TransactionStart(_batchID);
                DocumentToManipulate = _tempDoc;
                // Setup the list to save the font dependencies into
                _pageFontDependencyList.Add(new Dictionary<IBuilderFont, string>());
            }

            // Do the page insertion
            int newPageIndex = DocumentToManipulate.DocCatalog.Pages.Count;
            // Copies only the template's first page. Per the flags, its annotations and form
            // fields are not kept.
            if (_template != null)
            {
                // Do not keep annotations, and do not keep form fields
                DocumentToManipulate.DocCatalog.Pages.Insert(newPageIndex, _template, new List<int> { 0 }, false, true, true, true, false, -1, true);
            }
            else
            {
                DocumentToManipulate.DocCatalog.Pages.Insert(newPageIndex, pWidth / 72f, pHeight / 72f, 1, Page.PageStyleEnum.Blank, null, ImageTypeEnum.None);
            }

            // Set the page associated with the new page.
            m_oPage = DocumentToManipulate.DocCatalog.Pages[newPageIndex];
            // The content builder starts from the page's existing content, so template graphics
            // stay underneath the report drawing.
            m_oPage.Annotations.Load(false, true);
            m_oPCB = m_oPage.ContentToPCB();
        }

        /// <summary>
        /// Flushes the last page. In caching mode it then reopens each temporary page file in
        /// order, appends its pages to the target document, re-points capture link pages from the
        /// temporary document to the inserted pages, and attaches the fonts recorded for that page.
        /// Every font builder is finalized at the end, so no text may be added afterwards.
        /// </summary>
        public void PostProcess()
        {
            // Finish off the current page
            FlushPage();

            if (_cachePagesToDisk)
            {
                // Move the pages from the temp documents into the document to save
                for (int i = 1; i <= _currentPage; ++i)
                {
                    Documents.DocumentOpenResultEnu err = Documents.DocumentOpenResultEnu.Success;
                    Document doc = _tempDocs.OpenShared(_batchID, Path.Combine(_tempDirectory, i.ToString() + ".pdf"), true, out err);
                    if (doc != null && err == Documents.DocumentOpenResultEnu.Success)
                    {
                        UpdateHyperlinkPageMap hyperlinkLookup;
                        int index = m_oDoc.DocCatalog.Pages.Count;
                        m_oDoc.DocCatalog.Pages.Insert(index, doc, true, true, true, true, false, -1, out hyperlinkLookup, null);

                        // Items are matched to this temporary document by file name. The new page
                        // is the insertion index plus the item's page index within the temporary
                        // document.
                        foreach (Capture.PDFCaptureMediaSummarizer.CaptureMediaItem item in _captureItems.Where((Capture.PDFCaptureMediaSummarizer.CaptureMediaItem item) => { return item.LinkSource != null && item.LinkSource.Page.Document.EventualFileName.Equals(doc.EventualFileName); }))
                        {
                            item.LinkSource.Page = m_oDoc.DocCatalog.Pages[index + item.LinkSource.Page.Index];
                        }

                        foreach (Capture.PDFCaptureMediaSummarizer.CaptureMediaItem item in _captureItems.Where((Capture.PDFCaptureMediaSummarizer.CaptureMediaItem item) => { return item.LinkTarget != null && item.LinkTarget.Page.Document.EventualFileName.Equals(doc.EventualFileName); }))
                        {
                            item.LinkTarget.Page = m_oDoc.DocCatalog.Pages[index + item.LinkTarget.Page.Index];
                        }

                        _tempDocs.Close(doc, false, false, false);

                        // Get all the proper font dependencies onto the pages that were inserted
                        for (int k = index; k < m_oDoc.DocCatalog.Pages.Count; ++k)
                        {
                            m_oDoc.DocCatalog.Pages[k].LoadPage(-1);
                            foreach (IBuilderFont font in _pageFontDependencyList[i - 1].Keys)
                            {
                                font.AddDependency(m_oDoc.DocCatalog.Pages[k]);
                            }
                        }
                    }
                }
            }

            // Perform task-specific cleanup on all fonts that we built
            foreach(List<IBuilderFont> fontList in m_oFontBuilders.Values)
            {
                foreach (IBuilderFont font in fontList)
                {
                    font.Finalize();
                }
            }
        }

        /// <summary>
        /// Removes the temporary page files. It is meant to run after PostProcess has merged them.
        /// </summary>
        public void EndReport()
        {
            if (_cachePagesToDisk && Directory.Exists(_tempDirectory))
            {
                Directory.Delete(_tempDirectory, true);
            }
        }
        /// <summary>
        /// Annotations and the box they are flattened into on one page, queued until that page is
        /// flushed.
        /// </summary>
        public class FlattenItem
        {
            private Page m_oPage;
            private List<Annotation> m_oAnnots;
            private BBRectangleF m_rBBox;

            public FlattenItem(Page pPage, List<Annotation> pAnnots, BBRectangleF pBBox)
            {
                m_oPage = pPage;
                m_oAnnots = pAnnots;
                m_rBBox = pBBox;
            }

            public FlattenItem(Page pPage, Annotation pAnnot, BBRectangleF pBBox)
            {
                m_oPage = pPage;
                m_oAnnots = new List<Annotation>();
                m_oAnnots.Add(pAnnot);
                m_rBBox = pBBox;
            }

            /// <summary>
            /// Drops its annotation list after flattening, so each item is used once. FlushPage
            /// ensures this by clearing the queue.
            /// </summary>
            public void FlattenToBBox()
            {
                m_oPage.FlattenMarkupsToBBox(m_oAnnots, m_rBBox, -1);
                m_oAnnots = null;
            }
        }

        /// <summary>
        /// Finishes the current page. It commits the builder's content, flattens the queued
        /// markups, unloads the page, and clears the per-page font and icon registrations so the
        /// next page attaches its own. In caching mode it also ends the transaction, saves and
        /// closes the temporary document. With no current page it does nothing.
        /// </summary>
        private void FlushPage()
        {
            if (m_oPage != null)
            {
                m_oPage.SetContentStream(m_oPCB);

                foreach (FlattenItem fi in _mOFlattenItems)
                {
                    fi.FlattenToBBox();
                }
                _mOFlattenItems.Clear();

                m_oPage.UnloadPage(false);
                m_oPage.Annotations.Unload(false);

                m_oLoadedFonts.Clear();

                m_oPage = null;

                m_oIconResources.Clear();

                if (_cachePagesToDisk)
                {
                    _tempDoc.TransactionEnd();
                    _tempDoc.Save(Document.SaveTypeEnum.Publish, -1);
                    _tempDocs.Close(_tempDoc, false, false, false);
                    _tempDoc = null;
                }
            }
        }

        /// <summary>
        /// Abandons caching-mode work: closes any open temporary document without saving and
        /// deletes the batch directory. Without caching it does nothing.
        /// </summary>
        public void CancelReport()
        {
            if (_cachePagesToDisk)
            {
                if (_tempDoc != null)
                {
                    _tempDocs.Close(_tempDoc, false, false, false);
                    _tempDoc = null;
                }
                if (Directory.Exists(_tempDirectory))
                {
                    Directory.Delete(_tempDirectory, true);
                }
            }
        }
        #endregion Report
    }
}
