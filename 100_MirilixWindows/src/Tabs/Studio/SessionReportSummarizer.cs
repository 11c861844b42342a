/*
 * Builds summary pages for a session report inside an existing PDF document, appending them after
 * its current last page. GenerateSummary makes a single pass: it starts a page, draws a title and
 * date, then the notes, attendees, documents and a record history table. Whenever the vertical
 * cursor offsetY falls below a 36-point bottom limit, drawing moves on to a new page. Each page
 * has its own content builder and its own resource names. Fonts and icon forms are created once
 * and cached in fields, then registered again on every new page after BeginSummaryPage clears
 * their per-page names. Hyperlink annotations from an optional provider tie document lines and
 * history rows to actions.
 */
using Mirilix.Windows.Tabs.Studio.Sessions;
namespace Mirilix.Windows.Tabs.Studio {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Text;

    using static Mirilix.Framework.View.DocumentContext;
    using DradeZa.Actions;
    using DradeZa.Annotations;
    using static DradeZa.DocObject;
    using DradeZa.Fonts.Cache.FontItem;
    using DradeZa.PDFGraphics;
    using Mirilix.Windows.Properties;
    using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

    using Font = DradeZa.Fonts.Cache.FontItem.PDFFontItem;
    using Page = DradeZa.Page;
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Provides methods for summarizing a session.
    /// </summary>
    public class SessionReportSummarizer {
        #region Constants

        /// <summary>
        /// The normal line spacing for text.
        /// </summary>
        private const float SessionReportSummarizer_NormalLineSpacing = 11.5f;

        /// <summary>
        /// The line spacing for headings.
        /// </summary>
        private const float SessionReportSummarizer_HeadingLineSpacing = 34.1f;

        /// <summary>
        /// The top margin for headings.
        /// </summary>
        private const float SessionReportSummarizer_HeadingTopMargin = 2.1000001f;

        #endregion Constants
        #region Variables

        /// <summary>
        /// The session object.
        /// </summary>
        private ISession session;

        /// <summary>
        /// The options object.
        /// </summary>
        private SessionReportOptions options;

        /// <summary>
        /// The document collection.
        /// </summary>
        private DradeZa.Documents docs;

        /// <summary>
        /// The dictionary of annotation vector icons.
        /// </summary>
        private Dictionary<AnnotationTypeEnu, FormObjectWrapper> annotationVectorIcons;

        /// <summary>
        /// The dictionary of form names.
        /// </summary>
        private Dictionary<FormObjectWrapper, string> annotationVectorIconNames;

        /// <summary>
        /// The chat vector icon form object.
        /// </summary>
        private FormObjectWrapper chatVectorIcon;

        /// <summary>
        /// The chat vector icon form name.
        /// </summary>
        private string chatVectorIconName;

        /// <summary>
        /// The document vector icon form object.
        /// </summary>
        private FormObjectWrapper documentVectorIcon;

        /// <summary>
        /// The document vector icon form name.
        /// </summary>
        private string documentVectorIconName;

        /// <summary>
        /// The attendee vector icon form object.
        /// </summary>
        private FormObjectWrapper attendeeVectorIcon;

        /// <summary>
        /// The attendee vector icon form name.
        /// </summary>
        private string attendeeVectorIconName;

        /// <summary>
        /// The delete vector icon form object.
        /// </summary>
        private FormObjectWrapper deleteVectorIcon;

        /// <summary>
        /// The delete vector icon form name.
        /// </summary>
        private string deleteVectorIconName;

        /// <summary>
        /// The multiple markups vector icon form object.
        /// </summary>
        private FormObjectWrapper multipleMarkupsVectorIcon;

        /// <summary>
        /// The multiple markups vector icon form name.
        /// </summary>
        private string multipleMarkupsVectorIconName;

        /// <summary>
        /// The status vector icon form object.
        /// </summary>
        private FormObjectWrapper statusVectorIcon;

        /// <summary>
        /// The status vector icon form name.
        /// </summary>
        private string statusVectorIconName;

        /// <summary>
        /// The page width.
        /// </summary>
        private float pageWidth;

        /// <summary>
        /// The page height.
        /// </summary>
        private float pageHeight;

        /// <summary>
        /// The landscape report document.
        /// </summary>
        private DradeZa.Document doc;

        /// <summary>
        /// The current page index in the report document.
        /// </summary>
        private int pageIndex;

        /// <summary>
        /// The current page.
        /// </summary>
        private DradeZa.Page page;

        /// <summary>
        /// The content builder to use to draw on the page.
        /// </summary>
        private PDFContentBuilder content;

        /// <summary>
        /// Indicates whether to reuse embedded font resources.
        /// </summary>
        private bool reuseFont;

        /// <summary>
        /// The normal embedded font.
        /// </summary>
        private Font normalFontObject;

        /// <summary>
        /// The bold embedded font.
        /// </summary>
        private Font boldFontObject;

        /// <summary>
        /// The name of the resource used to identify the normal font.
        /// </summary>
        private string normalFontResource;

        /// <summary>
        /// The name of the resource used to identify the bold font.
        /// </summary>
        private string boldFontResource;

        /// <summary>
        /// The current Y offset on the page.
        /// </summary>
        private float offsetY;

        /// <summary>
        /// The action provider to use for hyperlinks and jumps.
        /// </summary>
        private IHyperlinkActionProvider hyperlinkActionProvider;

        #endregion Variables
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SessionReportSummarizer" /> class.
        /// </summary>
        /// <param name="pOptions">
        /// The options with which to generate the report.
        /// </param>
        /// <param name="pDoc">
        /// The document to alter.
        /// </param>
        public SessionReportSummarizer(SessionReportOptions pOptions, DradeZa.Document pDoc) {
            // The active session is read once here, and every section later draws from this same
            // reference.
            this.session = StudioManager.Client.ActiveSession;
            this.options = pOptions;
            this.doc = pDoc;
            // This separate document collection is used only to open the temporary icon documents
            // in GetFormObject.
            this.docs = new DradeZa.Documents();

            // Init the forms dictionaries
            this.annotationVectorIcons = new Dictionary<AnnotationTypeEnu, FormObjectWrapper>();
            // Keyed by form object rather than by annotation type, so the per-page name of each
            // cached form can be cleared on a new page while the form itself is kept.
            this.annotationVectorIconNames = new Dictionary<FormObjectWrapper, string>();

            // Icon forms and their per-page names start unset and are created lazily by the icon
            // getter methods the first time a history row needs them.
            this.chatVectorIcon = null;
            this.chatVectorIconName = null;
            this.documentVectorIcon = null;
            this.documentVectorIconName = null;
            this.attendeeVectorIcon = null;
            this.attendeeVectorIconName = null;
            this.deleteVectorIcon = null;
            this.deleteVectorIconName = null;
            this.multipleMarkupsVectorIcon = null;
            this.multipleMarkupsVectorIconName = null;
            this.statusVectorIcon = null;
            this.statusVectorIconName = null;

            // BeginSummaryPage pre-increments this value, so it starts at the last existing index.
            // With a 3-page document it is 2, and the first summary page is inserted at index 3,
            // after every existing page. On an empty document it is -1, and the first insert goes
            // to index 0.
            this.pageIndex = pDoc.DocCatalog.Pages.Count - 1;

            // This stays false until the first summary page has embedded the base fonts.
            // BeginSummaryPage then sets it, so later pages reuse those same font objects instead
            // of embedding new ones.
            this.reuseFont = false;

            // Sizes are in PDF points, 72 per inch, and BeginSummaryPage divides them by 72 to
            // pass inches. Any size not listed, Letter included, falls to the 612 by 792 default.
            switch (this.options.PageSize) {
                default:
                    // US Letter
                    this.pageWidth = 612;
                    this.pageHeight = 792;
                    break;
                case PageSizeEnum.Tabloid:
                    this.pageWidth = 792;
                    this.pageHeight = 1224;
                    break;
                case PageSizeEnum.Legal:
                    this.pageWidth = 612;
                    this.pageHeight = 1008;
                    break;
                case PageSizeEnum.Executive:
                    this.pageWidth = 522;
                    this.pageHeight = 756;
                    break;
                case PageSizeEnum.A4:
                    this.pageWidth = 595;
                    this.pageHeight = 842;
                    break;
                case PageSizeEnum.A3:
                    this.pageWidth = 842;
                    this.pageHeight = 1191;
                    break;
            }

            // Landscape only swaps the two dimensions, so Letter becomes 792 wide by 612 high.
            // Every later margin, wrap width and table width is computed from the swapped values.
            if (this.options.Landscape) {
                float tmp = this.pageWidth;
                this.pageWidth = this.pageHeight;
                this.pageHeight = tmp;
            }
        }

        #endregion Constructors
        #region Properties

        /// <summary>
        /// The provider can be assigned only once, and only with a non-null value: null or a second
        /// assignment throws InvalidOperationException. While it is unset, no hyperlink annotations
        /// are added to document lines or history rows.
        /// </summary>
        public IHyperlinkActionProvider HyperlinkActionProvider {
            get {
                return this.hyperlinkActionProvider;
            }

            set {
                if (value == null) {
                    throw new InvalidOperationException();
                }

                if (this.hyperlinkActionProvider != null) {
                    throw new InvalidOperationException();
                }

                this.hyperlinkActionProvider = value;
            }
        }

        #endregion Properties
        #region Protected functions

        /// <summary>
        /// Gets the embedded font to use to draw the text, as well as its resource name.
        /// </summary>
        /// <param name="pText">
        /// The text to possibly change fonts for.
        /// </param>
        /// <param name="pBold">
        /// Whether to use a bold typeface.
        /// </param>
        /// <param name="pResourceName">
        /// The name of the resource to use when drawing.
        /// </param>
        /// <returns>
        /// The embedded font to use for drawing.
        /// </returns>
        protected Font GetFont(string pText, bool pBold, out string pResourceName) {
            // Starts from the base font for the requested weight and its resource name on the
            // current page. Both are set by BeginSummaryPage, so a page must already be open
            // before this is called.
            Font font = pBold ? this.boldFontObject : this.normalFontObject;
            pResourceName = pBold ? this.boldFontResource : this.normalFontResource;

            var fontCache = Redline.Core.Documents.FontCache;

            // Each distinct character is checked only once. After the first character for which
            // the font cache offers a better font, no further candidates are looked up, so at most
            // one substitute is chosen and it is used for the whole string.
            var charSet = new HashSet<char>();
            AFontItem original = font;
            AFontItem better = null;
            foreach (char c in pText) {
                if (!charSet.Contains(c)) {
                    charSet.Add(c);
                    AFontItem candidate;
                    if (better == null && fontCache.TryFindBetterFont(original, c, out candidate)) {
                        better = candidate;
                    }
                }
            }

            // The substitute is embedded on the current page with every distinct character of the
            // text plus a space, and its own resource name replaces the base one. Without a
            // substitute, the base font and its name are returned unchanged.
            charSet.Add(' ');
            if (better != null) {
                font = (Font)this.page.EmbedFont(better, charSet);
                pResourceName = font.ResourceName;
            }

            return font;
        }

        #endregion Protected functions
        #region Functions

        /// <summary>
        /// Add a summary page to the report.
        /// </summary>
        public void GenerateSummary() {
 // Generate the title page
           this.BeginSummaryPage();

            // Title
            string title = this.options.Title;

            // Date
            string date = DateTime.Now.ToShortDateString();

            // Measure the heading
            var msb = new StringBuilder();
            // Title and date are joined only so that one bold font is chosen that can render both;
            // they then share that font and resource name.
            msb.Append(title);
            msb.Append(date);
            string resourceName;
            Font headingFontObject = this.GetFont(msb.ToString(), true, out resourceName);

            // Draw the title
            this.content.BeginText();
            this.content.SetTextFont(resourceName, 18);
            // Moves the cursor down 36 × 0.575 = 20.7 points to the title baseline. On Letter
            // portrait, offsetY goes from 744 to 723.3.
            this.offsetY -= 36 * 0.575f; // magic 0.575
            this.content.TextStartLine(36, this.offsetY);
            this.content.TextShow(headingFontObject.EncodeStringForContentStream(title));
            this.content.EndText();

            // Draw the date
            this.content.BeginText();
            // Right-aligns the date against a 36-point right margin on the title's baseline. With
            // a 612-point page and a date 80 points wide, it starts at x = 612 − 36 − 80 = 496.
            float datePx = this.content.MeasureString(date, headingFontObject, 18);
            this.content.TextStartLine((this.pageWidth - 36) - datePx, this.offsetY);
            this.content.TextShow(headingFontObject.EncodeStringForContentStream(date));
            this.content.EndText();

            // Session notes
            this.DrawSummaryNotes();

            // Summary sections
            this.DrawSummaryAttendees();
            // Sections run in this fixed order. Each one moves offsetY down and may open new
            // pages, so each starts where the previous one stopped.
            this.DrawSummaryDocuments();
            this.DrawSummaryRecordHistory();
            // Only the final page is closed here. Earlier pages were closed inside the sections
            // whenever they overflowed, each time by EndCurrentPage followed by BeginSummaryPage.
            this.EndCurrentPage();
        }

        /// <summary>
        /// Draws the notes section text.
        /// </summary>
        private void DrawSummaryNotes() {
            string notesTitle = this.options.NotesTitle;
            // CRLF pairs are collapsed into single carriage returns before wrapping. If the notes
            // are empty, the whole section is skipped, title included, and the cursor does not
            // move.
            string notesText = this.options.Notes.Replace("\r\n", "\r");
            if (!String.IsNullOrEmpty(notesText)) {
                // Header
                string resourceName;
                Font font;
                // Without a title, no heading space is reserved and the text starts one line below
                // the current cursor.
                if (!String.IsNullOrEmpty(notesTitle)) {
                    font = this.GetFont(notesTitle, true, out resourceName);
                    // A heading moves the cursor 34.1 points down. If that lands under the
                    // 36-point limit, the heading is drawn at the starting height of a fresh page
                    // instead.
                    this.offsetY -= SessionReportSummarizer_HeadingLineSpacing;
                    if (this.offsetY < 36) {
                        this.EndCurrentPage();
                        this.BeginSummaryPage();
                    }

                    this.content.BeginText();
                    this.content.SetTextFont(resourceName, 14);
                    this.content.TextStartLine(36, this.offsetY);
                    this.content.TextShow(font.EncodeStringForContentStream(notesTitle));
                    this.content.EndText();
                }

                // Content
                Font contentFont = this.GetFont(notesText, false, out resourceName);
                // Notes are indented 54 points from the left and keep a 36-point right margin. On
                // Letter portrait, that gives a wrap width of 612 − 36 − 54 = 522 points.
                float notesMargin = 54;
                float wrapWidth = this.pageWidth - 36 - notesMargin;
                List<string> lines;
                List<bool> needsJustify;
                // WordWrap fills the list of wrapped lines and a parallel list of flags, which the
                // loop reads at the same index as each line.
                this.content.WordWrap(notesText, contentFont, 10, wrapWidth, 0, out lines, out needsJustify);
                int linesCount = lines.Count;

                this.content.BeginText();
                this.content.SetTextFont(resourceName, 10);
                // The first line sits one normal line spacing, 11.5 points, below the cursor. An
                // empty line list still opens and closes a text block, but draws nothing.
                float firstLineOffsetY = this.offsetY - SessionReportSummarizer_NormalLineSpacing;
                if (linesCount > 0) {
                    this.content.TextStartLine(notesMargin, firstLineOffsetY);
                    for (int i = 0; i < linesCount; i++) {
                        string line = lines[i];
                        bool mustJustify = needsJustify[i];
                        string trimmedLine = line.TrimEnd();

                        this.content.MeasureString(trimmedLine, contentFont, 10);

                        // The cursor is lowered before each line, so it always holds the baseline
                        // of the line about to be shown. That baseline is the value tested against
                        // the 36-point limit.
                        this.offsetY -= SessionReportSummarizer_NormalLineSpacing;
                        if (this.offsetY < 36) {
                            // On overflow, the open text block is closed before the page receives
                            // its content, and a new block is opened on the next page.
                            this.content.EndText();

                            this.EndCurrentPage();
                            this.BeginSummaryPage();

                            // A new page has its own resource table. BeginSummaryPage already
                            // reused the normal font there, but a substitute font chosen by
                            // GetFont has to be registered again, and its new resource name is
                            // used from then on.
                            if (contentFont != this.normalFontObject) {
                                this.page.ReuseFont(contentFont, out resourceName);
                            }

                            // Restarts one line spacing under the new page's starting height, for
                            // example 744 − 11.5 = 732.5 on Letter portrait. The position is
                            // absolute, because the text position from the old page does not carry
                            // over.
                            this.offsetY -= SessionReportSummarizer_NormalLineSpacing;
                            firstLineOffsetY = this.offsetY;
                            this.content.BeginText();
                            this.content.SetTextFont(resourceName, 10);
                            this.content.TextStartLine(notesMargin, firstLineOffsetY);
                        }

                        this.content.TextShow(contentFont.EncodeStringForContentStream(trimmedLine));

                        // Moves the text position one line down, relative to the current line,
                        // which matches the cursor decrement at the top of the loop.
                        this.content.TextStartLine(0, -SessionReportSummarizer_NormalLineSpacing);
                    }
                }

                this.content.EndText();
            }
        }

        /// <summary>
        /// Draws the attendees section text.
        /// </summary>
        private void DrawSummaryAttendees() {
            // Each attendee becomes one line: the name, followed by the email in parentheses when
            // one is set. These lines get no links.
            if (this.options.ShowAttendees) {
                var listItems = new List<string>();
                foreach (ISessionAttendee attendee in this.session.SessionAttendees) {
                    string itemText = attendee.Name;
                    if (!String.IsNullOrEmpty(attendee.Email)) {
                        itemText = itemText + " (" + attendee.Email + ")";
                    }

                    listItems.Add(itemText);
                }

                // Attendees and documents share the 36-point margin used for the rest of the page;
                // only the documents section asks for clickable lines.
                this.DrawSummarySection(Mirilix.Windows.Properties.Resources.StrAttendees, listItems, 36, false);
            }
        }

        /// <summary>
        /// Draws the documents section text.
        /// </summary>
        private void DrawSummaryDocuments() {
            // Lines are added in the collection's own order. DrawSummarySection passes each line's
            // list index to ChangeRowRectangle, which looks the document up again at that same
            // index in SessionDocuments.
            if (this.options.ShowDocuments) {
                var listItems = new List<string>();
                foreach (ISessionDocument document in this.session.SessionDocuments) {
                    listItems.Add(document.FileName);
                }

                this.DrawSummarySection(Mirilix.Windows.Properties.Resources.StrDocuments, listItems, 36, true);
            }
        }

        /// <summary>
        /// Places a borderless hyperlink annotation over one drawn document line. The index must be
        /// the document's position in SessionDocuments. Nothing is added when no provider is set or
        /// when it returns no action. The target is the document ID alone, without a page position.
        /// </summary>
        private void ChangeRowRectangle(int listIndex, RectangleF rect) {
            var sessionDoc = this.session.SessionDocuments[listIndex];
            if (this.HyperlinkActionProvider != null) {
                AAction action = this.HyperlinkActionProvider.CreateAction(this.options, this.doc, sessionDoc.DocumentID.ToString(), null);
                if (action != null) {
                    var link = this.page.AddAnnotation(AnnotationTypeEnu.Hyperlink) as AnnotationHyperlink;
                    link.RectangleF = rect;
                    link.BorderWidth = 0f;
                    link.ActionClick = action;
                    link.Rebuild();
                }
            }
        }

        /// <summary>
        /// Draws the record history section text.
        /// </summary>
        private void DrawSummaryRecordHistory() {
            // Heading
            this.offsetY -= SessionReportSummarizer_HeadingLineSpacing;
            // Unlike the attendees and documents sections, this section is always drawn. Its
            // heading uses the same 34.1-point step and bottom-limit check as the other sections.
            if (this.offsetY < 36) {
                this.EndCurrentPage();
                this.BeginSummaryPage();
            }

            string resourceName;
            Font headingFont = this.GetFont(Mirilix.Windows.Properties.Resources.StrRecord, true, out resourceName);
            this.content.BeginText();
            this.content.SetTextFont(resourceName, 14);
            this.content.TextStartLine(36, this.offsetY);
            this.content.TextShow(headingFont.EncodeStringForContentStream(Mirilix.Windows.Properties.Resources.StrRecord));
            this.content.EndText();

            // Table
            this.offsetY -= SessionReportSummarizer_HeadingTopMargin; // magic 2.1000001

            // First we need to get the number of rows
            var rowItems = new List<List<string>>();
            // recordItems keeps each history item at the same index as its table row. This lets
            // the row handler and the icon filler find the record behind any row index.
            var recordItems = new List<ARecordItem>();
            // Each history item yields one row. Column 0 is the 1-based record number (Index 0
            // shows as 1), column 1 is an empty placeholder for an icon token filled in later, and
            // column 2 is the label and message joined by a colon and a space.
            foreach (ARecordItem record in this.session.SessionHistory.GetItems(this.options.IncludeFilteredReportItems)) {
                recordItems.Add(record);
                List<string> rowItem = new List<string>();
                rowItem.Add((record.Index + 1).ToString());
                rowItem.Add(string.Empty);
                rowItem.Add(record.Label + ": " + record.Message);

                // Timestamps are converted to local time and added with the short date and short
                // time formats, each only when its column is enabled.
                var date = record.TimeStamp.ToLocalTime();
                if (this.options.ColumnDate) {
                    rowItem.Add(date.ToShortDateString());
                }

                if (this.options.ColumnTime) {
                    rowItem.Add(date.ToShortTimeString());
                }

                string documentID = record.DocumentID;
                // Rows without a document ID still get empty cells for the enabled document and
                // page columns, so every row has exactly columnsCount cells in the same order.
                if (String.IsNullOrEmpty(documentID)) {
                    if (this.options.ColumnDocument) {
                        rowItem.Add(string.Empty);
                    }

                    if (this.options.ColumnPage) {
                        rowItem.Add(string.Empty);
                    }
                } else {
                    // An ID that matches no session document leaves the file name cell empty, but
                    // the page cell is still filled from the record's page position.
                    ISessionDocument sessionDocument = this.session.SessionDocuments.FindSessionDocument(documentID);

                    if (this.options.ColumnDocument) {
                        rowItem.Add(sessionDocument != null ? sessionDocument.FileName : string.Empty);
                    }

                    if (this.options.ColumnPage) {
                        string pagePosition = record.PagePosition;
                        if (String.IsNullOrEmpty(pagePosition)) {
                            rowItem.Add(string.Empty);
                        } else {
                            // This local shadows the field of the same name. A negative index from
                            // PagePosition gives an empty cell; otherwise the page is shown
                            // 1-based, so index 4 prints as 5.
                            int pageIndex = PagePosition.GetPageIndex(pagePosition);
                            if (pageIndex >= 0) {
                                rowItem.Add((pageIndex + 1).ToString());
                            } else {
                                rowItem.Add(string.Empty);
                            }
                        }
                    }
                }

                rowItems.Add(rowItem);
            }

            // The count is the three fixed columns (number, icon, message) plus one per enabled
            // optional column. It must match the number of cells each row received above, or the
            // copy into data would overrun.
            int columnsCount = 3;
            if (this.options.ColumnDate) {
                columnsCount++;
            }

            if (this.options.ColumnTime) {
                columnsCount++;
            }

            if (this.options.ColumnDocument) {
                columnsCount++;
            }

            if (this.options.ColumnPage) {
                columnsCount++;
            }

            // Rows are copied into a 2D array while all cell text is concatenated, so a single
            // regular font is chosen for the whole table body. Icon cells are still empty at this
            // point, so their tokens play no part in that choice.
            string[,] data = new string[rowItems.Count, columnsCount];
            var sb = new StringBuilder();
            for (int i = 0; i < rowItems.Count; i++) {
                List<string> rowItem = rowItems[i];
                for (int j = 0; j < rowItem.Count; j++) {
                    string d = rowItem[j];
                    sb.Append(d);
                    data[i, j] = d;
                }
            }

            string fontResourceName;
            Font font = this.GetFont(sb.ToString(), false, out fontResourceName);

            // The builder is emptied and reused below to collect the heading text for the bold
            // header font.
            sb.Length = 0;

            // Fills the icon column of every row, starting from row 0, with form names registered
            // on the current page.
            this.DrawMessagesColumnLabel(recordItems, 0, data);

            // Now we can start laying them out
            float width = this.pageWidth - 36 - 36;

            var headings = new string[columnsCount];
            var justify = new bool[columnsCount];
            var widths = new float[columnsCount];

            // Every column starts with its flag set to true; only the page column is set to false
            // further down.
            for (int i = 0; i < columnsCount; i++) {
                justify[i] = true;
            }

            int k = 0;

            // record id, type
            headings[k] = string.Empty;
            // On a 540-point table, the number and icon columns each get 5 percent, 27 points.
            widths[k++] = width * 0.05f;
            headings[k] = string.Empty;
            widths[k++] = width * 0.05f;

            // message text
            headings[k] = Mirilix.Windows.Properties.Resources.StrMessage;
            // The message width starts at 0, so the sum below counts only the other columns. The
            // message column is then given whatever width remains.
            widths[k++] = 0;

            // optional: date, time, document, page
            if (this.options.ColumnDate) {
                headings[k] = Mirilix.Windows.Properties.Resources.StrDate;
                widths[k++] = width * 0.1f;
            }

            if (this.options.ColumnTime) {
                headings[k] = Mirilix.Windows.Properties.Resources.StrTime;
                widths[k++] = width * 0.1f;
            }

            if (this.options.ColumnDocument) {
                headings[k] = Mirilix.Windows.Properties.Resources.StrDocument;
                widths[k++] = width * 0.2f;
            }

            if (this.options.ColumnPage) {
                headings[k] = Mirilix.Windows.Properties.Resources.StrPage;
                justify[k] = false;
                widths[k++] = width * 0.1f;
            }

            foreach (var h in headings) {
                sb.Append(h);
            }

            Font headerFont = this.GetFont(sb.ToString(), true, out resourceName);

            // Measures a sample date at 10 points, adds 8 points of padding and subtracts the date
            // column's current width. A positive result is the extra room the date column needs.
            float measureDate = this.content.MeasureString("00/00/0000", font, 10) + 8;
            if (this.options.ColumnDate && widths.Count() > 3) {
                measureDate -= widths[3];
            }

            // The extra width goes to column 3, which is the date column because ColumnDate is
            // checked. It is taken from column 5 when that column exists; that is the document
            // column when date and time are both on, and the page column when time is off but
            // document and page are on.
            if (this.options.ColumnDate && measureDate > 0) {
                if (widths.Count() > 3) {
                    widths[3] += measureDate;
                }

                if (widths.Count() > 5) {
                    widths[5] -= measureDate;
                }
            }

            // Example with all optional columns on a 540-point table and no date adjustment: 27 +
            // 27 + 54 + 54 + 108 + 54 = 324, which leaves 216 points for the message column.
            float headerWidth = 0;
            foreach (float w in widths) {
                headerWidth += w;
            }

            // The message column takes the remaining width
            widths[2] = (width - headerWidth);

            // DrawTable calls this with a row index into data and that row's rectangle. For rows
            // whose record has a document ID, it adds a borderless hyperlink built from that ID
            // and the record's page position. It works because recordItems and data share their
            // row indexes.
            PDFContentBuilder.RowHandler rowHandler = (row, rectangle) => {
                if (this.HyperlinkActionProvider != null) {
                    ARecordItem recordItem = recordItems[row];
                    string recordDocumentID = recordItem.DocumentID;
                    if (!String.IsNullOrEmpty(recordDocumentID)) {
                        AAction action = this.HyperlinkActionProvider.CreateAction(this.options, this.doc, recordDocumentID, recordItem.PagePosition);
                        if (action != null) {
                            var link = this.page.AddAnnotation(AnnotationTypeEnu.Hyperlink) as AnnotationHyperlink;
                            link.RectangleF = rectangle;
                            link.BorderWidth = 0f;
                            link.ActionClick = action;
                            link.Rebuild();
                        }
                    }
                }
            };

            // DrawTable receives the first row to draw and its result is taken as the next row
            // still to draw. The loop ends once that reaches the row count. An empty history gives
            // s = 0, so only the heading is drawn.
            int s = data.GetLength(0);
            int y = 0;
            while (y < s) {
                y = this.content.DrawTable(headerFont, font, resourceName, fontResourceName, 10, 36, this.offsetY, this.offsetY - 36f, widths, headings, data, false, justify, y, rowHandler, 1, 1, true, false, false, null, null);

                // Rows remain, so the current page is closed and a new one opened.
                // BeginSummaryPage resets offsetY, so the next call starts near the top of the new
                // page.
                if (y < s) {
                    this.EndCurrentPage();
                    this.BeginSummaryPage();

                    // The body and header fonts are each registered on the new page unless they
                    // are the normal font, which BeginSummaryPage already reused. The fresh
                    // resource names are passed to the next DrawTable call.
                    if (font != this.normalFontObject) {
                        this.page.ReuseFont(font, out fontResourceName);
                    }
                    if (headerFont != this.normalFontObject) {
                        this.page.ReuseFont(headerFont, out resourceName);
                    }

                    // Icon names are valid for one page only, so the icon cells of the rows still
                    // to draw are rewritten with names registered on the new page. Rows before y
                    // are skipped.
                    this.DrawMessagesColumnLabel(recordItems, y, data);
                }
            }
        }

        /// <summary>
        /// Writes an icon token of the form %name% into column 1 of each row from rowOffset onward,
        /// chosen by record type: chat, markup, document or attendee. Rows matching no type, or
        /// whose icon getter returns null, get an empty cell. The enumeration order must match the
        /// row order of data.
        /// </summary>
        private void DrawMessagesColumnLabel(IEnumerable<ARecordItem> recordItems, int rowOffset, string[,] data) {
            int i = 0;
            foreach (var record in recordItems) {
                if (i < rowOffset) {
                    i++;
                    continue;
                }

                string text = string.Empty;

                if (record is RecordItemChat chat) {
                    if (this.TryGetChatVectorIcon(out string iconName) != null) {
                        text = "%" + iconName + "%";
                    }
                }

                if (record is RecordItemMarkups markup) {
                    // A markup whose type cannot be determined gets the delete icon.
                    // Multiple-markup and status records each have their own icon, and any other
                    // markup uses the icon for its annotation type.
                    if (markup.TryGetType(out AnnotationTypeEnu annotationType, out bool isMultipleMarkup, out bool isStatus)) {
                        if (isMultipleMarkup) {
                            if (this.TryGetMultipleMarkupsVectorIcon(out string iconName) != null) {
                                text = "%" + iconName + "%";
                            }
                        } else if (isStatus) {
                            if (this.TryGetStatusVectorIcon(out string iconName) != null) {
                                text = "%" + iconName + "%";
                            }
                        } else {
                            if (this.TryGetAnnotationVectorIconName(annotationType, out string iconName) != null) {
                                text = "%" + iconName + "%";
                            }
                        }
                    } else {
                        if (this.TryGetDeleteVectorIcon(out string iconName) != null) {
                            text = "%" + iconName + "%";
                        }
                    }
                }

                if (record is RecordItemDocument document) {
                    if (this.TryGetDocumentVectorIcon(out string iconName) != null) {
                        text = "%" + iconName + "%";
                    }
                }

                if (record is RecordItemAttendee attendee) {
                    if (this.TryGetAttendeeVectorIcon(out string iconName) != null) {
                        text = "%" + iconName + "%";
                    }
                }

                data[i, 1] = text;
                i++;
            }
        }

        /// <summary>
        /// Draw a section of the summary page
        /// </summary>
        /// <param name="heading">The heading.</param>
        /// <param name="lines">The lines.</param>
        /// <param name="margin">The margin.</param>
        /// <param name="drawButton">The actionButton.</param>
        private void DrawSummarySection(string heading, List<string> lines, float margin, bool drawButton) {
            // Heading
            this.offsetY -= SessionReportSummarizer_HeadingLineSpacing;
            // The heading reserves 34.1 points like the other sections and moves to a new page
            // when the cursor would fall under the 36-point limit.
            if (this.offsetY < 36) {
                this.EndCurrentPage();
                this.BeginSummaryPage();
            }

            string resourceName;
            Font font = this.GetFont(heading, true, out resourceName);
            this.content.BeginText();
            this.content.SetTextFont(resourceName, 14);
            this.content.TextStartLine(margin, this.offsetY);
            // The heading's text block is left open. The lines below continue inside it,
            // positioned relative to the heading's starting point.
            this.content.TextShow(font.EncodeStringForContentStream(heading));

            // Lines
            var textLines = new StringBuilder();
            foreach (string l in lines) {
                textLines.Append(l);
            }

            {
                // One regular font is chosen for all the lines together, based on their
                // concatenated text.
                Font lfont = this.GetFont(textLines.ToString(), false, out resourceName);
                {
                    // The first line moves 18 points right and one line down from the heading.
                    // Later lines use an offset of 0, so they stay aligned under the first.
                    float indent = 18;
                    this.content.SetTextFont(resourceName, 10);
                    {
                            {
                                    {
                                        for (int i = 0; i < lines.Count; i++) {
                                                {
                                                    string line = lines[i];

                                                    // The limit is checked against the cursor before
                                                    // each line is drawn. On overflow, the line is drawn
                                                    // on the new page at an absolute position, 18 points
                                                    // inside the margin and 10 points under the starting
                                                    // height.
                                                    if (this.offsetY < 36) {
                                                        this.content.EndText();

                                                        this.EndCurrentPage();
                                                        this.BeginSummaryPage();

                                                        if (lfont != this.normalFontObject) {
                                                            this.page.ReuseFont(lfont, out resourceName);
                                                        }

                                                        this.content.BeginText();
                                                        this.content.SetTextFont(resourceName, 10);
                                                        this.content.TextStartLine(margin + 18, this.offsetY - 10);
                                                    } else {
                                                        this.content.TextStartLine(indent, -SessionReportSummarizer_NormalLineSpacing);
                                                    }

                                                    this.content.TextShow(lfont.EncodeStringForContentStream(line));

                                                    // After this decrement the cursor holds the baseline
                                                    // of the line just drawn, which the link rectangle
                                                    // below starts from.
                                                    this.offsetY -= SessionReportSummarizer_NormalLineSpacing;
                                                    // For linked sections, a rectangle is built over the
                                                    // drawn text from its measured width and the font's
                                                    // ascent and descent. Those metrics are given per
                                                    // 1000 units and scaled to 10 points. For example,
                                                    // ascent 700 and descent −200 give 7 and −2, so the
                                                    // rectangle starts 2 points below the baseline and
                                                    // is 9 points high.
                                                    if (drawButton) {
                                                        float width = this.content.MeasureString(line, lfont, 10);
                                                        PointF start = new PointF(margin + 18, this.offsetY);
                                                        float ascent = (lfont.Ascent / 1000f) * 10;
                                                        float descent = (lfont.Descent / 1000f) * 10;
                                                        float height = ascent - descent;
                                                        RectangleF button = new RectangleF(start.X, start.Y + descent, width, height);

                                                        // Action
                                                        this.ChangeRowRectangle(i, button);
                                                    }

                                                    indent = 0;
                                                }
                                            }
                                    }
                            }
                    }
                }
            }

            // Closes the text block opened for the heading, or the block reopened after the last
            // page break.
            this.content.EndText();
        }

        #endregion Functions

        #region Helper Functions

        /// <summary>
        /// Setup the content stream so that we can write the summary page.
        /// </summary>
        private void BeginSummaryPage() {
            // Create the summary page
            this.doc.DocCatalog.PageInsert(++this.pageIndex, this.pageWidth / 72, this.pageHeight / 72, 1, Page.PageStyleEnum.Normal);
            // The page is inserted right after the previous summary page, with its size in inches:
            // 612 / 72 = 8.5 and 792 / 72 = 11 for Letter. Its annotations are loaded before any
            // hyperlink annotations are added to it.
            this.page = this.doc.DocCatalog.Pages[this.pageIndex];
            this.page.LoadAnnotations(false);

            // Reset the variables
            this.annotationVectorIconNames.Clear();
            // Resource names belong to a single page, so the cached names are cleared here while
            // the form objects themselves are kept. The icon getters then register each form on
            // this page the first time it is needed.
            this.chatVectorIconName = null;
            this.documentVectorIconName = null;
            this.attendeeVectorIconName = null;
            this.deleteVectorIconName = null;
            this.multipleMarkupsVectorIconName = null;
            this.statusVectorIconName = null;

            // Embed fonts 
            if (this.reuseFont) {
                // After the first page, the same two font objects are reused, and only their
                // resource names for this page are fetched again.
                this.page.ReuseFont(this.normalFontObject, out this.normalFontResource);
                this.page.ReuseFont(this.boldFontObject, out this.boldFontResource);
            } else {
                AFontItem item;
                // The first page embeds Helvetica and Helvetica-Bold from the font cache's
                // standard set. These become the base fonts that GetFont starts from on every
                // page.
                item = Redline.Core.Documents.FontCache.Standard14Fonts["Helvetica"];
                this.normalFontObject = (Font)this.page.EmbedFont(item);
                this.normalFontResource = this.normalFontObject.ResourceName;

                item = Redline.Core.Documents.FontCache.Standard14Fonts["Helvetica-Bold"];
                this.boldFontObject = (Font)this.page.EmbedFont(item);
                this.boldFontResource = this.boldFontObject.ResourceName;

                this.reuseFont = true;
            }

            // Create a new content builder and set the state
            this.content = new PDFContentBuilder();
            // Each page gets a new content builder. The cursor starts 48 points under the top
            // edge, for example 792 − 48 = 744 on Letter portrait.
            this.offsetY = this.pageHeight - 48;
        }

        /// <summary>
        /// End the current page.  Assigns the PDFContentBuilder to doc.
        /// </summary>
        private void EndCurrentPage() {
            // Hands the builder's content to the page and clears the page reference. No drawing or
            // embedding may follow until BeginSummaryPage opens the next page.
            this.page.SetContentStream(this.content);
            this.page = null;
        }

        /// <summary>
        /// The form is created once per summarizer from resource bytes. On the first call it is
        /// embedded into the current page and its name is returned without being stored. On later
        /// calls, a name missing for the current page is obtained through ReuseFormObject and kept
        /// until BeginSummaryPage clears it.
        /// </summary>
        private FormObjectWrapper TryGetChatVectorIcon(out string name) {
            if (this.chatVectorIcon == null) {
                var data = Resources.vector_chat;
                this.chatVectorIcon = this.GetFormObject(data, out name);
            } else {
                if (this.chatVectorIconName == null) {
                    this.page.ReuseFormObject(this.chatVectorIcon, out this.chatVectorIconName);
                }

                name = this.chatVectorIconName;
            }

            return this.chatVectorIcon;
        }

        /// <summary>
        /// Same lazy, page-aware pattern as the chat icon, used for document records.
        /// </summary>
        private FormObjectWrapper TryGetDocumentVectorIcon(out string name) {
            if (this.documentVectorIcon == null) {
                var data = Resources.vector_pdf_document_icon;
                this.documentVectorIcon = this.GetFormObject(data, out name);
            } else {
                if (this.documentVectorIconName == null) {
                    this.page.ReuseFormObject(this.documentVectorIcon, out this.documentVectorIconName);
                }

                name = this.documentVectorIconName;
            }

            return this.documentVectorIcon;
        }

        /// <summary>
        /// Same pattern, used for attendee records.
        /// </summary>
        private FormObjectWrapper TryGetAttendeeVectorIcon(out string name) {
            if (this.attendeeVectorIcon == null) {
                var data = Resources.vector_black_attendee;
                this.attendeeVectorIcon = this.GetFormObject(data, out name);
            } else {
                if (this.attendeeVectorIconName == null) {
                    this.page.ReuseFormObject(this.attendeeVectorIcon, out this.attendeeVectorIconName);
                }

                name = this.attendeeVectorIconName;
            }

            return this.attendeeVectorIcon;
        }

        /// <summary>
        /// Same pattern, used for markup records whose type cannot be determined.
        /// </summary>
        private FormObjectWrapper TryGetDeleteVectorIcon(out string name) {
            if (this.deleteVectorIcon == null) {
                var data = Resources.vector_gray_delete;
                this.deleteVectorIcon = this.GetFormObject(data, out name);
            } else {
                if (this.deleteVectorIconName == null) {
                    this.page.ReuseFormObject(this.deleteVectorIcon, out this.deleteVectorIconName);
                }

                name = this.deleteVectorIconName;
            }

            return this.deleteVectorIcon;
        }

        /// <summary>
        /// Same pattern, used for records that cover multiple markups.
        /// </summary>
        private FormObjectWrapper TryGetMultipleMarkupsVectorIcon(out string name) {
            if (this.multipleMarkupsVectorIcon == null) {
                var data = Resources.vector_multiple_markups;
                this.multipleMarkupsVectorIcon = this.GetFormObject(data, out name);
            } else {
                if (this.multipleMarkupsVectorIconName == null) {
                    this.page.ReuseFormObject(this.multipleMarkupsVectorIcon, out this.multipleMarkupsVectorIconName);
                }

                name = this.multipleMarkupsVectorIconName;
            }

            return this.multipleMarkupsVectorIcon;
        }

        /// <summary>
        /// Same pattern, used for status markup records.
        /// </summary>
        private FormObjectWrapper TryGetStatusVectorIcon(out string name) {
            if (this.statusVectorIcon == null) {
                var data = Resources.vector_status;
                this.statusVectorIcon = this.GetFormObject(data, out name);
            } else {
                if (this.statusVectorIconName == null) {
                    this.page.ReuseFormObject(this.statusVectorIcon, out this.statusVectorIconName);
                }

                name = this.statusVectorIconName;
            }

            return this.statusVectorIcon;
        }

        /// <summary>
        /// Forms are cached per annotation type, and their names for the current page are cached
        /// per form. A cached form with no name on this page is registered again. A new form is
        /// embedded, and both caches are filled at once.
        /// </summary>
        private FormObjectWrapper TryGetAnnotationVectorIconName(AnnotationTypeEnu annotationType, out string iconName) {
            iconName = null;
            if (this.annotationVectorIcons.TryGetValue(annotationType, out FormObjectWrapper form)) {
                if (!this.annotationVectorIconNames.TryGetValue(form, out iconName)) {
                    this.page.ReuseFormObject(form, out iconName);
                    this.annotationVectorIconNames[form] = iconName;
                }
            } else {
                byte[] data = null;
                // Types without an icon here return null with iconName still null, so the caller
                // leaves the cell empty. Nothing is cached for those types, so the lookup runs
                // again for each such row.
                switch (annotationType) {
                    case AnnotationTypeEnu.Group:
                        data = Resources.vector_group;
                        break;
                    case AnnotationTypeEnu.Line:
                        data = Resources.vector_line;
                        break;
                    case AnnotationTypeEnu.LinearDimension:
                        data = Resources.vector_dimension;
                        break;
                    case AnnotationTypeEnu.LinearArrow:
                        data = Resources.vector_arrow;
                        break;
                    case AnnotationTypeEnu.Rectangle:
                        data = Resources.vector_square;
                        break;
                    case AnnotationTypeEnu.Ellipse:
                        data = Resources.vector_circle;
                        break;
                    case AnnotationTypeEnu.RadialDimension:
                        data = Resources.vector_diameter_measurement;
                        break;
                    case AnnotationTypeEnu.Count:
                        data = Resources.vector_count_measurement;
                        break;
                    case AnnotationTypeEnu.Arc:
                        data = Resources.vector_arc;
                        break;
                    case AnnotationTypeEnu.PolyLine:
                        data = Resources.vector_polyline;
                        break;
                    case AnnotationTypeEnu.MultiSegmentLinearDimension:
                        data = Resources.vector_perimeter_measurement;
                        break;
                    case AnnotationTypeEnu.AngleMeasurement:
                        data = Resources.vector_angle_measurement;
                        break;
                    case AnnotationTypeEnu.RadiusMeasurement:
                        data = Resources.vector_radius_measurement;
                        break;
                    case AnnotationTypeEnu.Polygon:
                        data = Resources.vector_polygon;
                        break;
                    case AnnotationTypeEnu.Cloud:
                        data = Resources.vector_cloud;
                        break;
                    case AnnotationTypeEnu.Ink:
                        data = Resources.vector_ink;
                        break;
                    case AnnotationTypeEnu.TextBox:
                        data = Resources.vector_text_box;
                        break;
                    case AnnotationTypeEnu.TypewriterText:
                        data = Resources.vector_typewriter;
                        break;
                    case AnnotationTypeEnu.Callout:
                        data = Resources.vector_callout;
                        break;
                    case AnnotationTypeEnu.Note:
                        data = Resources.vector_note;
                        break;
                    case AnnotationTypeEnu.Image:
                        data = Resources.vector_image;
                        break;
                    case AnnotationTypeEnu.PerimeterMeasurement:
                        data = Resources.vector_area_measurement;
                        break;
                    case AnnotationTypeEnu.VolumeMeasurement:
                        data = Resources.vector_volume_measurement;
                        break;
                    case AnnotationTypeEnu.DistanceMeasurement:
                        data = Resources.vector_length_measurement;
                        break;
                    case AnnotationTypeEnu.FileAttachment:
                        data = Resources.vector_file_attachment;
                        break;
                    case AnnotationTypeEnu.Redact:
                        data = Resources.vector_redaction;
                        break;
                    case AnnotationTypeEnu.Snapshot:
                        data = Resources.vector_snapshot;
                        break;
                    case AnnotationTypeEnu.Stamp:
                        data = Resources.vector_stamp;
                        break;
                    case AnnotationTypeEnu.Highlight:
                        data = Resources.vector_highlighter;
                        break;
                    case AnnotationTypeEnu.TextHighlight:
                        data = Resources.vector_text_highlighter;
                        break;
                    case AnnotationTypeEnu.Underline:
                        data = Resources.vector_underline;
                        break;
                    case AnnotationTypeEnu.Squiggly:
                        data = Resources.vector_squiggly;
                        break;
                    case AnnotationTypeEnu.StrikeOut:
                        data = Resources.vector_strikeout;
                        break;
                    case AnnotationTypeEnu.InsertText:
                        data = Resources.vector_insert_text;
                        break;
                    case AnnotationTypeEnu.ReplaceText:
                        data = Resources.vector_replace_text;
                        break;
                    default:
                        return null;
                }

                form = this.GetFormObject(data, out iconName);
                this.annotationVectorIcons[annotationType] = form;
                this.annotationVectorIconNames[form] = iconName;
            }

            return form;
        }

        /// <summary>
        /// Gets the icon form object for the PDF data.
        /// </summary>
        /// <param name="data">
        /// The PDF data.
        /// </param>
        /// <param name="formName">
        /// The name of the resource to use to reference the drawn object.
        /// </param>
        /// <returns>
        /// The icon form object for the PDF data.
        /// </returns>
        private FormObjectWrapper GetFormObject(byte[] data, out string formName) {
            // Writes the bytes to a fixed file under the temp folder, opens that file as a
            // document and embeds it into the current page as a form object, returning its
            // resource name. Every call reuses the same path with FileMode.Create, overwriting the
            // previous icon's bytes.
            DradeZa.Document iconDoc = null;
            try {
                string tempPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Mirilix Software");
                string path = System.IO.Path.Combine(tempPath, "Vector");

                var fs = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                fs.Write(data, 0, data.Length);
                fs.Flush();
                fs.Close();

                DradeZa.Documents.DocumentOpenResultEnu result;
                iconDoc = this.docs.Open(path, out result);

                return this.page.EmbedFormObject(iconDoc, out formName);
            } finally {
                if (iconDoc != null) {
                    // The icon document is closed without saving, whether embedding succeeded or
                    // threw. The form returned above stays in use.
                    this.docs.Close(iconDoc, false);
                }
            }
        }

        #endregion Helper Functions
    }
}
