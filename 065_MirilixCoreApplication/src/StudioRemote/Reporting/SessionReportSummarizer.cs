/*
 * Renders a summary report of a session into a PDF document as new pages inserted after the
 * document's existing last page. GenerateSummary drives the whole flow: it opens a page, writes
 * the date and title, then the notes, the attendee list, the document list and a table of the
 * session record. Each section moves one shared vertical cursor downward and starts a new page
 * when that cursor falls below the bottom margin. Every page follows InitPage, then drawing into
 * one content builder, then FlushPage, which hands the builder to the page. Fonts and icon form
 * objects are embedded once on the first page that needs them and are re-referenced on later
 * pages, with their per-page resource names cached and then cleared by InitPage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.PDFGraphics;
using Mirilix.Studio.Client.SDK.Sessions;
using FormObjectWrapper = DradeZa.DocObject.FormObjectWrapper;
// ReSharper disable PossibleNullReferenceException

namespace Mirilix.Core.Application.StudioRemote.Reporting
{
    using PDF = DradeZa;
    /// <summary>
    /// All layout state lives in instance fields: the current page, its content builder, the page
    /// index and the vertical cursor. The private section builders therefore depend on the order
    /// GenerateSummary calls them in, and each one assumes a page is open.
    /// </summary>
    public class SessionReportSummarizer
    {
        /// <summary>
        /// Margins are in PDF points (1/72 inch), the same unit as the page size the constructor
        /// sets. The top margin is where the cursor of each new page starts, and the bottom margin
        /// is the threshold below which content moves to a new page.
        /// </summary>
        private const float MARGIN_TOP = 48;
        private const float MARGIN_BOTTOM = 36;
        private const float MARGIN_LEFT = 36;
        private const float MARGIN_RIGHT = 36;

        private StudioSession m_oSession;
        private SessionReportOptions m_oOptions;
        private PDF.Documents m_oResourceDocuments;

        /// <summary>
        /// Icons keyed by annotation type stay embedded for the whole document. The second
        /// dictionary holds each icon's resource name on the current page only; InitPage clears it,
        /// so a missing entry means the icon must be re-referenced on the new page.
        /// </summary>
        private Dictionary<AnnotationTypeEnu, FormObjectWrapper> m_oResources;
        private Dictionary<FormObjectWrapper, string> m_oResourceNames;

        /// <summary>
        /// Each icon field pair works the same way. The form object is embedded once and kept for
        /// every later page, while the string is its resource name on the current page. InitPage
        /// resets only the strings, which makes the getter call ReuseFormObject on the next page.
        /// </summary>
        private FormObjectWrapper m_oChatIcon;
        private string m_sChatResource;

        private FormObjectWrapper m_oDocumentIcon;
        private string m_sDocumentResource;

        private FormObjectWrapper m_oAttendeeIcon;
        private string m_sAttendeeResource;

        private FormObjectWrapper m_oAlertIcon;
        private string m_sAlertResource;

        private FormObjectWrapper m_oDeleteIcon;
        private string m_sDeleteResource;

        private FormObjectWrapper m_oMultipleIcon;
        private string m_sMultipleResource;

        private FormObjectWrapper m_oStatusIcon;
        private string m_sStatusResource;

        private FormObjectWrapper m_oSessionIcon;
        private string m_sSessionResource;

        /// <summary>
        /// Page width and height in points, already swapped by the constructor when the report is
        /// landscape.
        /// </summary>
        private float m_fWidth;
        private float m_fHeight;
        private PDF.Document m_oDoc;
        /// <summary>
        /// Index of the page most recently inserted. It starts at the document's last existing
        /// page, so each InitPage inserts the next report page directly after the previous one.
        /// </summary>
        private int m_iCurrentIndex;
        private Page m_oCurrentPage;
        /// <summary>
        /// Content builder for the page being drawn. InitPage replaces it and FlushPage hands it to
        /// the page, so it never spans two pages.
        /// </summary>
        private PDFContentBuilder m_oPCB;

        /// <summary>
        /// The standard Helvetica and Helvetica-Bold fonts are embedded on the first page only. On
        /// later pages InitPage refreshes their resource names through ReuseFont, and the flag
        /// records which of the two paths to take.
        /// </summary>
        private bool m_bFontsInitialized;
        private PDFFontItem m_oPRIVATE_HelvFont;
        private PDFFontItem m_oPRIVATE_HelvBoldFont;
        private string m_sPRIVATE_HelvFontResource;
        private string m_sPRIVATE_HelvBoldFontResource;

        /// <summary>
        /// Vertical cursor in PDF coordinates, where y grows upward from the page bottom. Writing a
        /// line therefore subtracts from it, and a value below MARGIN_BOTTOM triggers a page break.
        /// </summary>
        private float m_fCurrentYOffset;

        private IHyperlinkActionProvider m_oHyperlinkActionProvider;
        /// <summary>
        /// Can be assigned exactly once, with a non-null value. Assigning null, or assigning a
        /// second time, throws InvalidOperationException. While it stays null, the report creates
        /// no hyperlink annotations at all.
        /// </summary>
        public IHyperlinkActionProvider HyperlinkActionProvider
        {
            get
            {
                return m_oHyperlinkActionProvider;
            }
            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException();
                }
                if (m_oHyperlinkActionProvider != null)
                {
                    throw new InvalidOperationException();
                }
                m_oHyperlinkActionProvider = value;
            }
        }

        /// <summary>
        /// Only stores the inputs and works out the page size; it does not create a page, because
        /// the first InitPage in GenerateSummary does. pDoc must be non-null and have a page
        /// catalog, since its page count is read here.
        /// </summary>
        public SessionReportSummarizer(SessionReportOptions pOptions, PDF.Document pDoc, StudioSession pSession)
        {
            m_oSession = pSession;
            m_oOptions = pOptions;
            m_oDoc = pDoc;
            m_oResourceDocuments = new PDF.Documents(null);
            m_oResources = new Dictionary<AnnotationTypeEnu, FormObjectWrapper>();
            m_oResourceNames = new Dictionary<FormObjectWrapper, string>();
            m_oChatIcon = null;
            m_sChatResource = null;
            m_oDocumentIcon = null;
            m_sDocumentResource = null;
            m_oAttendeeIcon = null;
            m_sAttendeeResource = null;
            m_oDeleteIcon = null;
            m_sDeleteResource = null;
            m_oMultipleIcon = null;
            m_sMultipleResource = null;
            m_oStatusIcon = null;
            m_sStatusResource = null;
            m_oAlertIcon = null;
            m_sAlertResource = null;
            m_oSessionIcon = null;
            m_sSessionResource = null;
            // For example, a document with 3 pages gives 2, so the first InitPage inserts at index
            // 3, right after the last existing page. An empty document gives -1, so the report
            // starts at index 0.
            m_iCurrentIndex = pDoc.DocCatalog.Pages.Count - 1;
            m_bFontsInitialized = false;
            // Sizes are in points at 72 per inch, so Letter 612 by 792 is 8.5 by 11 inches. Any
            // value not listed falls back to Letter.
            switch (m_oOptions.PageSize)
            {
                case PageSizeEnum.Letter:
                    m_fWidth = 612;
                    m_fHeight = 792;
                    break;
                case PageSizeEnum.Tabloid:
                    m_fWidth = 792;
                    m_fHeight = 1224;
                    break;
                case PageSizeEnum.Legal:
                    m_fWidth = 612;
                    m_fHeight = 1008;
                    break;
                case PageSizeEnum.Executive:
                    m_fWidth = 522;
                    m_fHeight = 756;
                    break;
                case PageSizeEnum.A4:
                    m_fWidth = 595;
                    m_fHeight = 842;
                    break;
                case PageSizeEnum.A3:
                    m_fWidth = 842;
                    m_fHeight = 1191;
                    break;
                default:
                    m_fWidth = 612;
                    m_fHeight = 792;
                    break;
            }
            // Landscape swaps the two sides; for example, A4 becomes 842 wide by 595 tall.
            if (m_oOptions.Landscape)
            {
                float f = m_fWidth;
                m_fWidth = m_fHeight;
                m_fHeight = f;
            }
        }

        /// <summary>
        /// Starts with regular or bold Helvetica and its current resource name. It then asks the
        /// font cache whether some character of pText needs a different font, and the first
        /// acceptable suggestion wins. If one is found, that font is embedded on the current page
        /// as a subset with every distinct character of the text, and its resource name replaces
        /// the standard one. The method uses m_oCurrentPage, so it must run after InitPage.
        /// </summary>
        protected PDFFontItem GetFont(string pText, bool pBold, out string pResourceName)
        {
            var oFont = (pBold ? m_oPRIVATE_HelvBoldFont : m_oPRIVATE_HelvFont);
            pResourceName = (pBold ? m_sPRIVATE_HelvBoldFontResource : m_sPRIVATE_HelvFontResource);
            var oCache = PDF.Dependencies.PDFFactory.Worker.GetFontCache();
            // Collects each distinct character once. The same set later serves as the subset of
            // characters to embed.
            var oCharsToEmbed = new HashSet<char>();
            AFontItem oBetterFont = null;

            foreach (char ch in pText)
            {
                if (!oCharsToEmbed.Contains(ch))
                {
                    oCharsToEmbed.Add(ch);
                    AFontItem oNewFont;
                    // After a substitute is found, later characters are only added to the set and
                    // not searched. A Wingdings suggestion is rejected and leaves oBetterFont
                    // null, so the search goes on with the next new character.
                    if (oBetterFont == null && oCache.TryFindBetterFont(oFont, ch, out oNewFont))
                    {
                        if (!oNewFont.FamilyName.Equals("wingdings", StringComparison.CurrentCultureIgnoreCase))
                        {
                            oBetterFont = oNewFont;
                        }
                    }
                }
            }
            // The space is added after the scan, so it is part of the embedded subset but never
            // triggers a font search of its own.
            oCharsToEmbed.Add(' ');

            if (oBetterFont != null)
            {
                // The substitute is embedded on this page only. Any caller that breaks to a new
                // page must call ReuseFont for it, as WriteTextWithWordwrap, BuildStringList and
                // BuildRecord do.
                oFont = m_oCurrentPage.EmbedFont(oBetterFont, oCharsToEmbed);
                pResourceName = oFont.ResourceName;
            }
            return oFont;
        }

        /// <summary>
        /// The sections run in a fixed order, and each one continues from the cursor the previous
        /// one left. The attendee and record sections await session queries. The closing FlushPage
        /// writes the last page's content, which no section does on its own.
        /// </summary>
        public async Task GenerateSummary()
        {
            InitPage();

            string strTitle = m_oOptions.Title;
            // Today's date in the current culture's short date format, written at the right margin
            // on the first line.
            string strToday = DateTime.Now.ToShortDateString();

            string strTodayResourceName;
            var todayFont = GetFont(strToday, true, out strTodayResourceName);

            // The width is measured so the date can be right-aligned; the title's wrap width is
            // also reduced by this amount.
            float fTodayWidth = m_oPCB.MeasureString(strToday, todayFont, 18);
            // Drops one 18-point line (18 × 1.15 = 20.7 points) to place the date's baseline, then
            // restores the cursor. This lets the title's first line share the same height as the
            // date.
            m_fCurrentYOffset -= (18 * 1.15f);
            m_oPCB.BeginText();
            m_oPCB.SetTextFont(strTodayResourceName, 18);
            m_oPCB.TextStartLine(m_fWidth - MARGIN_RIGHT - fTodayWidth, m_fCurrentYOffset);
            m_oPCB.TextShow(todayFont.EncodeStringForContentStream(strToday));
            m_oPCB.EndText();
            m_fCurrentYOffset += (18 * 1.15f);

            // Example on Letter paper: the title wraps within 612 − 36 − 36 − 0 − the date width,
            // so no title line reaches under the right-aligned date.
            WriteTextWithWordwrap(strTitle, 18, true, 0, fTodayWidth);

            BuildNotes();

            await BuildAttendees();

            BuildDocuments();

            await BuildRecord();

            FlushPage();
        }

        /// <summary>
        /// Writes nothing when the notes are empty. The title is optional; when present it follows
        /// an 18-point gap in bold 14-point type, and the body follows in 10-point type indented 18
        /// points.
        /// </summary>
        private void BuildNotes()
        {
            var strNotesTitle = m_oOptions.NotesTitle;
            // Notes must be non-null here, because Replace runs on it before the emptiness check.
            var strNotes = m_oOptions.Notes.Replace("\r\n", "\r");
            if (!String.IsNullOrEmpty(strNotes))
            {
                if (!String.IsNullOrEmpty(strNotesTitle))
                {
                    m_fCurrentYOffset -= 18;
                    WriteTextWithWordwrap(strNotesTitle, 14, true);
                }
                WriteTextWithWordwrap(strNotes, 10, false, 18);
            }
        }

        private void WriteTextWithWordwrap(string text, float fontSize = 10, bool bold = false, float indent = 0, float rightExtraMargin = 0)
        {
            string strFontResourceName;
            var font = GetFont(text, bold, out strFontResourceName);

            var x = MARGIN_LEFT + indent;
            // Example on Letter paper with an indent of 18: x is 54 and w is 612 − 36 − 54 − 0 =
            // 522 points.
            var w = m_fWidth - MARGIN_RIGHT - x - rightExtraMargin;
            List<string> lines;
            List<bool> booleans;
            m_oPCB.WordWrap(text, font, fontSize, w, 0, out lines, out booleans);

            m_oPCB.BeginText();
            m_oPCB.SetTextFont(strFontResourceName, fontSize);
            // The first baseline sits one line height below the cursor; at 10 points that is 11.5
            // points lower.
            var fOffsetY = m_fCurrentYOffset - fontSize * 1.15f;
            if (lines.Count > 0)
            {
                m_oPCB.TextStartLine(x, fOffsetY);

                // Each wrapped line has its trailing spaces trimmed before it is encoded.
                foreach (var line in lines.Select(line => line.TrimEnd()))
                {
                    m_fCurrentYOffset -= (fontSize * 1.15f);
                    // On a page break the current text object must be closed before FlushPage. On
                    // the new page, the cursor moves down one line from the top margin and a new
                    // text object is started at that absolute position.
                    if (m_fCurrentYOffset < MARGIN_BOTTOM)
                    {
                        m_oPCB.EndText();
                        FlushPage();
                        InitPage();
                        // Only regular Helvetica is skipped, because InitPage has just refreshed
                        // its resource name. Any other font, including bold Helvetica or an
                        // embedded substitute, is re-referenced on the new page and its resource
                        // name is updated.
                        if (font != m_oPRIVATE_HelvFont)
                        {
                            m_oCurrentPage.ReuseFont(font, out strFontResourceName);
                        }
                        m_fCurrentYOffset -= (fontSize * 1.15f);
                        fOffsetY = m_fCurrentYOffset;
                        m_oPCB.BeginText();
                        m_oPCB.SetTextFont(strFontResourceName, fontSize);
                        m_oPCB.TextStartLine(x, fOffsetY);
                    }
                    m_oPCB.TextShow(font.EncodeStringForContentStream(line));
                    // Moves the start of the next line down one line height, relative to the
                    // current line. This matches the cursor decrement at the top of the loop.
                    m_oPCB.TextStartLine(0, fontSize * -1.15f);
                }
            }
            m_oPCB.EndText();
        }

        /// <summary>
        /// Runs only when ShowAttendees is set, and awaits the attendee list. Each entry reads
        /// "Name (Email)", or just the name when the email is empty. The list is drawn at x = 36
        /// without hyperlinks.
        /// </summary>
        private async Task BuildAttendees()
        {
            if (m_oOptions.ShowAttendees)
            {
                var colAttendees = await m_oSession.Attendees.GetAttendees();
                var l = new List<string>();
                foreach (var attendee in colAttendees)
                {
                    var strAttendee = attendee.Name;
                    if (!string.IsNullOrEmpty(attendee.Email))
                    {
                        strAttendee = strAttendee + " (" + attendee.Email + ")";
                    }
                    l.Add(strAttendee);
                }
                BuildStringList(CoreLoc.Translated.StrAttendees, l, 36, false);
            }
        }

        /// <summary>
        /// Runs only when ShowDocuments is set. It lists each session document's name and turns on
        /// hyperlink placement, so HandleTextPlacement can link each name through its position in
        /// this list.
        /// </summary>
        private void BuildDocuments()
        {
            if (m_oOptions.ShowDocuments)
            {
                List<string> l = new List<string>();
                foreach (StudioSessionDocument doc in m_oSession.Documents)
                {
                    l.Add(doc.Id.name);
                }
                BuildStringList(CoreLoc.Translated.StrDocuments, l, 36, true);
            }
        }

        /// <summary>
        /// Looks up the document again by position in m_oSession.Documents, so the order must match
        /// the one BuildDocuments used to list the names. It adds a borderless hyperlink annotation
        /// over the rectangle only when a provider is set and returns an action.
        /// </summary>
        private void HandleTextPlacement(int pIndex, BBRectangleF pRectangle)
        {
            var studioDoc = m_oSession.Documents.ElementAt(pIndex);
            if (HyperlinkActionProvider != null)
            {
                var oAction = HyperlinkActionProvider.CreateAction(m_oOptions, m_oDoc, studioDoc.Id.value.ToString(), null);
                if (oAction != null)
                {
                    var oHLAnnot = m_oCurrentPage.Annotations.Add(AnnotationTypeEnu.Hyperlink, null) as AnnotationHyperlink;
                    oHLAnnot.RectangleF = pRectangle;
                    oHLAnnot.BorderWidth = 0;
                    oHLAnnot.ActionClick = oAction;
                    oHLAnnot.Rebuild();
                }
            }
        }

        /// <summary>
        /// Runs only when ShowRecord is set. It writes the header, an optional line naming the
        /// categories hidden by filters, and then the history table. The table can span several
        /// pages, with icons and hyperlinks added for each row.
        /// </summary>
        private async Task BuildRecord()
        {
            if (!m_oOptions.ShowRecord)
            {
                return;
            }
            // Reserves an 18-point gap plus one 14-point line (14 × 1.15 = 16.1) and starts a new
            // page if that passes the bottom margin. The header's baseline is then placed at the
            // cursor.
            m_fCurrentYOffset -= (18 + 14 * 1.15f);
            if (m_fCurrentYOffset < MARGIN_BOTTOM)
            {
                FlushPage();
                InitPage();
            }
            string strRecordTitle = CoreLoc.Translated.StrRecord;
            string strFontResourceNameHeader;
            var fontHeader = GetFont(strRecordTitle, true, out strFontResourceNameHeader);
            m_oPCB.BeginText();
            m_oPCB.SetTextFont(strFontResourceNameHeader, 14);
            m_oPCB.TextStartLine(MARGIN_LEFT, m_fCurrentYOffset);
            m_oPCB.TextShow(fontHeader.EncodeStringForContentStream(CoreLoc.Translated.StrRecord));
            m_oPCB.EndText();
            // Only 0.15 × 14 = 2.1 points are taken below the header's baseline, so the next
            // content starts close under it.
            m_fCurrentYOffset -= 14 * 0.15f;

            // Filter notification
            if(m_oOptions.FilteredItemsOnly)
            {
                // Each flag is negated, so each local is true when the session filters hide that
                // category.
                var showChats = !m_oSession.History.Filters.ShowChat;
                var showMarkup = !m_oSession.History.Filters.ShowMarkup;
                var showDocuments = !m_oSession.History.Filters.ShowDocument;
                var showAttendee = !m_oSession.History.Filters.ShowAttendee;
                var showAlerts = !m_oSession.History.Filters.ShowAlert;
                // The notice is written only when at least one category is hidden.
                if (showChats || showMarkup || showDocuments || showAttendee || showAlerts)
                {
                    var pTag = new StringBuilder(CoreLoc.Translated.StrActionsNotShownColon);
                    pTag.Append(" ");
                    if (showChats)
                    {
                        pTag.Append(CoreLoc.Translated.StrChat);
                        pTag.Append(", ");
                    }
                    if (showMarkup)
                    {
                        pTag.Append(CoreLoc.Translated.StrMarkup);
                        pTag.Append(", ");
                    }
                    if (showDocuments)
                    {
                        pTag.Append(CoreLoc.Translated.StrDocument);
                        pTag.Append(", ");
                    }
                    if (showAttendee)
                    {
                        pTag.Append(CoreLoc.Translated.StrAttendee);
                        pTag.Append(", ");
                    }
                    if (showAlerts)
                    {
                        pTag.Append(CoreLoc.Translated.StrAlert);
                    }
                    // Trim drops the trailing space and TrimEnd drops the comma. For example, "X:
                    // Chat, Markup, " becomes "X: Chat, Markup", while a list ending in the alert
                    // entry has nothing to strip.
                    var strFilterNotification = pTag.ToString().Trim().TrimEnd(new[] {','});

                    string strFontResourceFilter;
                    var fontFilter = GetFont(strFilterNotification, false, out strFontResourceFilter);
                    // The notice is indented 18 points and written as one unwrapped 10-point line,
                    // followed by an 18-point gap.
                    const float ndent = 18;
                    m_fCurrentYOffset -= 11;

                    m_oPCB.BeginText();
                    m_oPCB.SetTextFont(strFontResourceFilter, 10);
                    m_oPCB.TextStartLine(MARGIN_LEFT + ndent, m_fCurrentYOffset);
                    m_oPCB.TextShow(fontFilter.EncodeStringForContentStream(strFilterNotification));
                    m_oPCB.EndText();
                    m_fCurrentYOffset -= 18;
                }
            }

            // Each row's cells go in this order: index, an icon placeholder filled later, "name:
            // message", then date, time, document and page when those columns are enabled.
            // recordItems stays parallel to the rows, so row i and recordItems[i] always describe
            // the same history entry.
            List<List<string>> tableData = new List<List<string>>();
            var recordItems = new List<StudioSessionChat>();
            foreach (StudioSessionChat chat in await m_oSession.History.GetChatsForRecordSummary(m_oOptions.FilteredItemsOnly))
            {
                recordItems.Add(chat);
                var row = new List<string>();
                row.Add(chat.Index.ToString());
                row.Add(string.Empty);
                row.Add(chat.Name + ": " + chat.Message);
                // Timestamps are converted to local time before the date and time cells are
                // formatted.
                var time = chat.TimeStamp.ToLocalTime();
                if (m_oOptions.ColumnDate)
                {
                    row.Add(time.ToShortDateString());
                }
                if (m_oOptions.ColumnTime)
                {
                    row.Add(time.ToShortTimeString());
                }

                var docID = chat.DocumentID;

                // A document id of zero or less means no document. The empty cells keep the
                // optional columns aligned with the headers.
                if (docID <= 0)
                {
                    if (m_oOptions.ColumnDocument)
                    {
                        row.Add(String.Empty);
                    }
                    if (m_oOptions.ColumnPage)
                    {
                        row.Add(String.Empty);
                    }
                }
                else
                {
                    // The session documents are fetched for each chat that has a document id and
                    // matched by the id. When there is no match the document cell is left empty.
                    var doc = (await m_oSession.Documents.GetDocuments()).FirstOrDefault(a => a.Id.value == docID);

                    if (m_oOptions.ColumnDocument)
                    {
                        row.Add((doc != null) ? doc.Id.name : String.Empty);
                    }
                    if (m_oOptions.ColumnPage)
                    {
                        var pagePosition = chat.PagePosition;
                        if (String.IsNullOrEmpty(pagePosition))
                        {
                            row.Add(String.Empty);
                        }
                        else
                        {
                            // The page index is zero-based and shown one-based, so index 0 prints
                            // as "1". A negative index leaves the cell empty.
                            var idx = Core.Framework.DocumentView.PagePosition.GetPageIndex(pagePosition);
                            if (idx >= 0)
                            {
                                row.Add((idx + 1).ToString());
                            }
                            else
                            {
                                row.Add(string.Empty);
                            }
                        }
                    }
                }
                tableData.Add(row);
            }

            // Three fixed columns (index, icon, message) plus one for each enabled option. This
            // matches the number of cells every row received above.
            int iNumColumns = 3;
            if (m_oOptions.ColumnDate)
            {
                iNumColumns++;
            }
            if (m_oOptions.ColumnTime)
            {
                iNumColumns++;
            }
            if (m_oOptions.ColumnDocument)
            {
                iNumColumns++;
            }
            if (m_oOptions.ColumnPage)
            {
                iNumColumns++;
            }

            // Every row has exactly iNumColumns cells, so the rectangular array is filled
            // completely.
            var data = new string[tableData.Count, iNumColumns];
            // All cell text is joined only so GetFont can choose one font that covers every
            // character in the table.
            var sb = new StringBuilder();
            for (int i = 0; i < tableData.Count; i++)
            {
                var row = tableData[i];
                for (int j = 0; j < row.Count; j++)
                {
                    var str = row[j];
                    sb.Append(str);
                    data[i, j] = str;
                }
            }
            string strFontResourceNameData;
            var fontData = GetFont(sb.ToString(), false, out strFontResourceNameData);
            // The builder is reset here and reused to join the header texts.
            sb.Length = 0;

            // Icon cells are filled for all rows using resource names valid on the current page.
            // After each page break the call is repeated from the first undrawn row, so the names
            // match the new page.
            UpdateRecordResources(recordItems, 0, data);

            // Width available to the table; on Letter paper that is 612 − 72 = 540 points.
            var width = (m_fWidth - MARGIN_LEFT - MARGIN_RIGHT);
            string[] saHeaders = new string[iNumColumns];
            bool[] baJustifyLeft = new bool[iNumColumns];
            // Column widths follow the order of the row cells. The message column gets 0 for now
            // and receives the leftover width further down.
            float[] fa = new float[iNumColumns];
            for (int i = 0; i < iNumColumns; i++)
            {
                baJustifyLeft[i] = true;
            }

            // The index and icon columns each take 5% of the width, which is 27 points on Letter
            // paper; neither has a header text.
            int oNextSlot = 0;
            saHeaders[oNextSlot] = string.Empty;
            fa[oNextSlot++] = width * .05f;
            saHeaders[oNextSlot] = string.Empty;
            fa[oNextSlot++] = width * .05f;
            saHeaders[oNextSlot] = CoreLoc.Translated.StrMessage;
            fa[oNextSlot++] = 0;
            if (m_oOptions.ColumnDate)
            {
                saHeaders[oNextSlot] = CoreLoc.Translated.StrColumnDate;
                fa[oNextSlot++] = width * .1f;
            }
            if (m_oOptions.ColumnTime)
            {
                saHeaders[oNextSlot] = CoreLoc.Translated.StrTime;
                // The time and page columns are right-aligned, and all other columns are
                // left-aligned.
                baJustifyLeft[oNextSlot] = false;
                fa[oNextSlot++] = width * .1f;
            }
            if (m_oOptions.ColumnDocument)
            {
                saHeaders[oNextSlot] = CoreLoc.Translated.StrDocument;
                fa[oNextSlot++] = width * .2f;
            }
            if (m_oOptions.ColumnPage)
            {
                saHeaders[oNextSlot] = CoreLoc.Translated.StrPageLabel;
                baJustifyLeft[oNextSlot] = false;
                // So the German translation fits
                if (LocalizationUtil.CurrentLanguage.ShortCode == "de")
                {
                    fa[oNextSlot++] = 108;
                }
                else
                {
                    fa[oNextSlot++] = width * .1f;
                }
            }

            foreach (string str in saHeaders)
            {
                sb.Append(str);
            }
            string strFontResourceNameHeaders;
            var fontHeaders = GetFont(sb.ToString(), true, out strFontResourceNameHeaders);

            //Ensures that the date is visible on the first page of the record, in-case some sort of BOM is prefixed in front of the data.
            var bomOffset = m_oPCB.MeasureString("00/00/0000", fontData, 10) + 8;
            // Column 3 is the date column whenever ColumnDate is on. bomOffset becomes the amount
            // by which the measured sample date plus 8 points exceeds that column. For example, a
            // 50-point measurement gives 58, so a 54-point column leaves an excess of 4.
            if (fa.Count() > 3)
                bomOffset = bomOffset - fa[3];
            // A positive excess is added to column 3 and, when a sixth column exists, subtracted
            // from column 5. In that case the total width stays the same.
            if (bomOffset > 0)
            {
                if (fa.Count() > 3)
                    fa[3] += bomOffset;
                if (fa.Count() > 5)
                    fa[5] -= bomOffset;
            }

            // fa[2] is still 0 here, so the sum is the width of every other column. The message
            // column gets the rest. Example on Letter paper with every column, no date excess and
            // a non-German interface: 27+27+54+54+108+54 = 324, so the message gets 216.
            float takenWidth = 0;
            foreach (float f in fa)
            {
                takenWidth += f;
            }

            fa[2] = width - takenWidth;

            // DrawTable starts at the given row, draws as many rows as fit, and returns the index
            // of the next undrawn row. The loop opens new pages until every row is drawn. With no
            // rows, DrawTable is never called.
            var rows = tableData.Count;
            int iLastdRowDrawn = 0;
            while (iLastdRowDrawn < rows)
            {
                // The available height is the cursor minus the bottom margin. The callback
                // receives each drawn row's index and rectangle and always returns true. The
                // cursor is not lowered after the table, which is the last section GenerateSummary
                // writes.
                iLastdRowDrawn = m_oPCB.DrawTable(fontHeaders, fontData, strFontResourceNameHeaders, strFontResourceNameData, 10, MARGIN_LEFT, m_fCurrentYOffset, m_fCurrentYOffset - MARGIN_BOTTOM, fa, saHeaders, data, false, baJustifyLeft, iLastdRowDrawn,
                    (pRow, pRectangle, pTag) =>
                    {
                        // pRow indexes recordItems, which is parallel to the data rows. Only rows
                        // with a positive document id get a link, and the link carries that id and
                        // the row's page position.
                        if (HyperlinkActionProvider != null)
                        {
                            var record = recordItems[pRow];
                            var docID = record.DocumentID;
                            if (docID > 0)
                            {
                                var oAction = HyperlinkActionProvider.CreateAction(m_oOptions, m_oDoc, docID.ToString(), record.PagePosition);
                                if (oAction != null)
                                {
                                    var oHLAnnot = m_oCurrentPage.Annotations.Add(AnnotationTypeEnu.Hyperlink, null) as AnnotationHyperlink;
                                    oHLAnnot.RectangleF = pRectangle;
                                    oHLAnnot.BorderWidth = 0;
                                    oHLAnnot.ActionClick = oAction;
                                    oHLAnnot.Rebuild();
                                }
                            }
                        }
                        return true;
                    });
                // Before drawing continues, both table fonts are re-referenced on the new page
                // unless they are regular Helvetica, and the icon cells of the remaining rows are
                // refreshed.
                if (iLastdRowDrawn < rows)
                {
                    FlushPage();
                    InitPage();
                    if (fontData != m_oPRIVATE_HelvFont)
                    {
                        m_oCurrentPage.ReuseFont(fontData, out strFontResourceNameData);
                    }
                    if (fontHeaders != m_oPRIVATE_HelvFont)
                    {
                        m_oCurrentPage.ReuseFont(fontHeaders, out strFontResourceNameHeaders);
                    }
                    UpdateRecordResources(recordItems, iLastdRowDrawn, data);
                }
            }
        }

        /// <summary>
        /// Writes an icon token, the resource name wrapped in percent signs, into column 1 of each
        /// row from pStartIndex onward. The token therefore names a resource of the page currently
        /// open. The cell stays empty when the type has no icon or the getter returns null.
        /// </summary>
        private void UpdateRecordResources(List<StudioSessionChat> pRecordItems, int pStartIndex, string[,] pData)
        {
            int iIndex = pStartIndex;
            foreach (var pRecord in pRecordItems.Skip(pStartIndex))
            {
                string strIcon = string.Empty;
                string strResourceName = string.Empty;
                // Types not listed here fall through with an empty icon cell.
                switch (pRecord.Type)
                {
                    case ChatType.Chat:
                        if (GetChatIcon(out strResourceName) != null)
                        {
                            strIcon = "%" + strResourceName + "%";
                        }
                        break;
                    case ChatType.Markup:
                        if (GetMarkupIcon(pRecord, out strResourceName) != null)
                        {
                            strIcon = "%" + strResourceName + "%";
                        }
                        break;
                    case ChatType.Document:
                        if (GetDocumentIcon(out strResourceName) != null)
                        {
                            strIcon = "%" + strResourceName + "%";
                        }
                        break;
                    case ChatType.Attendee:
                        if (GetAttendeeIcon(out strResourceName) != null)
                        {
                            strIcon = "%" + strResourceName + "%";
                        }
                        break;
                    case ChatType.Alert:
                        if (GetAlertIcon(out strResourceName) != null)
                        {
                            strIcon = "%" + strResourceName + "%";
                        }
                        break;
                    case ChatType.SessionNote:
                        if (GetSessionIcon(out strResourceName) != null)
                        {
                            strIcon = "%" + strResourceName + "%";
                        }
                        break;
                }
                pData[iIndex++, 1] = strIcon;
            }
        }

        /// <summary>
        /// Build and display a list of string.
        /// </summary>
        /// <param name="pHeader">The header for the list.</param>
        /// <param name="pStrings">The list of strings.</param>
        /// <param name="pX">The left margin for the list.</param>
        private void BuildStringList(string pHeader, List<string> pStrings, float pX, bool pHandleTextPlacement)
        {
            // Uses the same gap and page-break check as the record header, then writes the header
            // in 14-point bold at pX. The items follow in 10-point type within the same text
            // object, each on its own line, indented 18 points. A page break can happen before any
            // item. With pHandleTextPlacement set, each item gets a hyperlink rectangle passed to
            // HandleTextPlacement along with its list index.
            m_fCurrentYOffset -= (18 + 14 * 1.15f);
            if (m_fCurrentYOffset < MARGIN_BOTTOM)
            {
                FlushPage();
                InitPage();
            }

            string strFontResourceNameHeader;
            var fontHeader = GetFont(pHeader, true, out strFontResourceNameHeader);
            m_oPCB.BeginText();
            m_oPCB.SetTextFont(strFontResourceNameHeader, 14);
            m_oPCB.TextStartLine(pX, m_fCurrentYOffset);
            m_oPCB.TextShow(fontHeader.EncodeStringForContentStream(pHeader));

            // The items are joined so a single font covers the characters of every item.
            var sb = new StringBuilder();
            foreach (string str in pStrings)
            {
                sb.Append(str);
            }
            string strFontResourceName;
            var font = GetFont(sb.ToString(), false, out strFontResourceName);

            // The text offsets are relative to the current line. The first item moves 18 points
            // right of the header and later items move 0, so all items stay aligned under the
            // first one.
            float dX = 18;
            m_oPCB.SetTextFont(strFontResourceName, 10);
            for (int i = 0; i < pStrings.Count; i++)
            {
                var str = pStrings[i];
                // The check runs before an item is written. After a break, the item is placed at
                // the absolute position pX + 18 and 10 points below the new top cursor.
                if (m_fCurrentYOffset < MARGIN_BOTTOM)
                {
                    m_oPCB.EndText();
                    FlushPage();
                    InitPage();
                    if (font != m_oPRIVATE_HelvFont)
                    {
                        m_oCurrentPage.ReuseFont(font, out strFontResourceName);
                    }
                    m_oPCB.BeginText();
                    m_oPCB.SetTextFont(strFontResourceName, 10);
                    m_oPCB.TextStartLine(pX + 18, m_fCurrentYOffset - 10);
                }
                else
                {
                    m_oPCB.TextStartLine(dX, -1 * 10 * 1.15f);
                }
                m_oPCB.TextShow(font.EncodeStringForContentStream(str));
                // The cursor moves down one 10-point line (11.5 points) for each item, so the link
                // rectangle below uses the lowered cursor as the item's baseline.
                m_fCurrentYOffset -= 10 * 1.15f;
                if (pHandleTextPlacement)
                {
                    float lengthOfText = m_oPCB.MeasureString(str, font, 10);
                    // Font ascent and descent are in units per 1000 and are scaled to 10 points.
                    // For example, an ascent of 700 and a descent of -200 give 7 and -2. The
                    // rectangle then starts 2 points below the baseline and is 9 points tall.
                    var start = new BBPointF(pX + 18, m_fCurrentYOffset);
                    var end = new BBPointF(start.X + lengthOfText, m_fCurrentYOffset);
                    var pAscent = font.Ascent / 1000.0f * 10.0f;
                    var pDescent = font.Descent / 1000.0f * 10.0f;
                    var height = pAscent - pDescent;
                    var scoot = new BBRectangleF(start.X, start.Y + pDescent, lengthOfText, height);
                    HandleTextPlacement(i, scoot);
                }
                // After the first item, later relative moves go straight down.
                dX = 0;
            }
            m_oPCB.EndText();
        }

        /// <summary>
        /// Inserts a page right after the previous one; the page size is passed in inches, so 612 /
        /// 72 gives 8.5. It loads the page's annotations so hyperlinks can be added and clears
        /// every per-page resource name. On the first call it embeds both Helvetica fonts, and on
        /// later calls it only re-references them. It finishes with a fresh content builder and the
        /// cursor at the top margin.
        /// </summary>
        private void InitPage()
        {
            m_oDoc.DocCatalog.Pages.Insert(++m_iCurrentIndex, m_fWidth / 72, m_fHeight / 72, 1, PDF.Page.PageStyleEnum.Default);
            m_oCurrentPage = m_oDoc.DocCatalog.Pages[m_iCurrentIndex];
            m_oCurrentPage.Annotations.Load();
            // The embedded icons and the m_oResources entries are kept; only their names for the
            // new page are forgotten.
            m_oResourceNames.Clear();
            m_sChatResource = null;
            m_sDocumentResource = null;
            m_sAttendeeResource = null;
            m_sDeleteResource = null;
            m_sMultipleResource = null;
            m_sStatusResource = null;
            m_sAlertResource = null;
            m_sSessionResource = null;
            if (m_bFontsInitialized)
            {
                m_oCurrentPage.ReuseFont(m_oPRIVATE_HelvFont, out m_sPRIVATE_HelvFontResource);
                m_oCurrentPage.ReuseFont(m_oPRIVATE_HelvBoldFont, out m_sPRIVATE_HelvBoldFontResource);
            }
            else
            {
                var helvetica                = PDF.Dependencies.PDFFactory.Worker.GetFontCache().Standard14Fonts["Helvetica"];
                this.m_oPRIVATE_HelvFont     = m_oCurrentPage.EmbedFont(helvetica);
                this.m_sPRIVATE_HelvFontResource = m_oPRIVATE_HelvFont.ResourceName;
            
                helvetica = PDF.Dependencies.PDFFactory.Worker.GetFontCache().Standard14Fonts["Helvetica-Bold"];
                this.m_oPRIVATE_HelvBoldFont = m_oCurrentPage.EmbedFont(helvetica);
                this.m_sPRIVATE_HelvBoldFontResource = m_oPRIVATE_HelvBoldFont.ResourceName;
                m_bFontsInitialized = true;
            }
            m_oPCB = new PDFContentBuilder();
            m_fCurrentYOffset = m_fHeight - MARGIN_TOP;
        }

        /// <summary>
        /// Stores the builder as the page's content and drops the page reference. InitPage must run
        /// before anything else is drawn.
        /// </summary>
        private void FlushPage()
        {
            m_oCurrentPage.SetContentStream(m_oPCB);
            m_oCurrentPage = null;
        }

        /// <summary>
        /// On first use, the icon is embedded on the current page and its new resource name is
        /// returned. That branch does not store the name in m_sChatResource, so the next call, even
        /// on the same page, goes through ReuseFormObject and caches the name it gets. The other
        /// fixed-icon getters follow this same pattern.
        /// </summary>
        private FormObjectWrapper GetChatIcon(out string pResourceName)
        {
            if (m_oChatIcon == null)
            {
                var icon = global::Mirilix.Core.Application.Properties.Resources.vector_chat;
                m_oChatIcon = EmbedIcon(icon, out pResourceName);
            }
            else
            {
                if (m_sChatResource == null)
                {
                    m_oCurrentPage.ReuseFormObject(m_oChatIcon, out m_sChatResource);
                }
                pResourceName = m_sChatResource;
            }
            return m_oChatIcon;
        }

        /// <summary>
        /// Same embed-once, re-reference-per-page pattern as GetChatIcon, for the document history
        /// icon.
        /// </summary>
        private FormObjectWrapper GetDocumentIcon(out string pResourceName)
        {
            if (m_oDocumentIcon == null)
            {
                var icon = global::Mirilix.Core.Application.Properties.Resources.vector_pdf_document_icon;
                m_oDocumentIcon = EmbedIcon(icon, out pResourceName);
            }
            else
            {
                if (m_sDocumentResource == null)
                {
                    m_oCurrentPage.ReuseFormObject(m_oDocumentIcon, out m_sDocumentResource);
                }
                pResourceName = m_sDocumentResource;
            }
            return m_oDocumentIcon;
        }

        /// <summary>
        /// Same pattern as GetChatIcon, for session note entries.
        /// </summary>
        private FormObjectWrapper GetSessionIcon(out string pResourceName)
        {
            if (m_oSessionIcon == null)
            {
                var icon = global::Mirilix.Core.Application.Properties.Resources.vector_session;
                m_oSessionIcon = EmbedIcon(icon, out pResourceName);
            }
            else
            {
                if (m_sSessionResource == null)
                {
                    m_oCurrentPage.ReuseFormObject(m_oSessionIcon, out m_sSessionResource);
                }
                pResourceName = m_sSessionResource;
            }
            return m_oSessionIcon;
        }

        /// <summary>
        /// Same pattern as GetChatIcon, for attendee entries.
        /// </summary>
        private FormObjectWrapper GetAttendeeIcon(out string pResourceName)
        {
            if (m_oAttendeeIcon == null)
            {
                var icon = global::Mirilix.Core.Application.Properties.Resources.vector_black_attendee;
                m_oAttendeeIcon = EmbedIcon(icon, out pResourceName);
            }
            else
            {
                if (m_sAttendeeResource == null)
                {
                    m_oCurrentPage.ReuseFormObject(m_oAttendeeIcon, out m_sAttendeeResource);
                }
                pResourceName = m_sAttendeeResource;
            }
            return m_oAttendeeIcon;
        }

        /// <summary>
        /// Same pattern as GetChatIcon, for alert entries.
        /// </summary>
        private FormObjectWrapper GetAlertIcon(out string pResourceName)
        {
            if (m_oAlertIcon == null)
            {
                var icon = global::Mirilix.Core.Application.Properties.Resources.vector_alert;
                m_oAlertIcon = EmbedIcon(icon, out pResourceName);
            }
            else
            {
                if (m_sAlertResource == null)
                {
                    m_oCurrentPage.ReuseFormObject(m_oAlertIcon, out m_sAlertResource);
                }
                pResourceName = m_sAlertResource;
            }
            return m_oAlertIcon;
        }

        /// <summary>
        /// Chooses a markup row's icon from its IconType text. Four special values map directly to
        /// their icons. "Cloud9" is renamed to the enum member name, and any other value is parsed
        /// as an annotation type. A value that fails to parse, including null, gets the delete
        /// icon. A type that parses but has no icon makes GetIcon return null, which leaves the
        /// cell empty.
        /// </summary>
        private FormObjectWrapper GetMarkupIcon(StudioSessionChat chat, out string resName)
        {
            var strType = chat.IconType;

            if(strType == "Status")
            {
                return GetStatusIcon(out resName);
            }
            if(strType == "MultipleMarkups")
            {
                return GetMultipleMarkupIcon(out resName);
            }
            if (strType == "Group")
            {
                return GetIcon(AnnotationTypeEnu.Group, out resName);
            }
            if (strType == "FailedToParse")
            {
                return GetDeleteIcon(out resName);
            }
            
            try
            {
                if (strType == "Cloud9")
                {
                    strType = "Cloud9Cloud";
                }
                // ignoreCase is false, so the text must match the member name's case exactly.
                // Enum.Parse also accepts numeric strings.
                var pAnnotType = (AnnotationTypeEnu)Enum.Parse(typeof(AnnotationTypeEnu), strType, false);
                return GetIcon(pAnnotType, out resName);
            }
            catch (Exception)
            {
                return GetDeleteIcon(out resName);
            }
        }

        /// <summary>
        /// Same pattern as GetChatIcon. It also serves as the fallback icon for markup types that
        /// cannot be parsed.
        /// </summary>
        private FormObjectWrapper GetDeleteIcon(out string pResourceName)
        {
            if (m_oDeleteIcon == null)
            {
                var icon = global::Mirilix.Core.Application.Properties.Resources.vector_gray_delete;
                m_oDeleteIcon = EmbedIcon(icon, out pResourceName);
            }
            else
            {
                if (m_sDeleteResource == null)
                {
                    m_oCurrentPage.ReuseFormObject(m_oDeleteIcon, out m_sDeleteResource);
                }
                pResourceName = m_sDeleteResource;
            }
            return m_oDeleteIcon;
        }

        /// <summary>
        /// Same pattern as GetChatIcon, for the "MultipleMarkups" icon type.
        /// </summary>
        private FormObjectWrapper GetMultipleMarkupIcon(out string pResourceName)
        {
            if (m_oMultipleIcon == null)
            {
                var icon = global::Mirilix.Core.Application.Properties.Resources.vector_multiple_markups;
                m_oMultipleIcon = EmbedIcon(icon, out pResourceName);
            }
            else
            {
                if (m_sMultipleResource == null)
                {
                    m_oCurrentPage.ReuseFormObject(m_oMultipleIcon, out m_sMultipleResource);
                }
                pResourceName = m_sMultipleResource;
            }
            return m_oMultipleIcon;
        }

        /// <summary>
        /// Same pattern as GetChatIcon, for the "Status" icon type.
        /// </summary>
        private FormObjectWrapper GetStatusIcon(out string pResourceName)
        {
            if (m_oStatusIcon == null)
            {
                var icon = global::Mirilix.Core.Application.Properties.Resources.vector_status;
                m_oStatusIcon = EmbedIcon(icon, out pResourceName);
            }
            else
            {
                if (m_sStatusResource == null)
                {
                    m_oCurrentPage.ReuseFormObject(m_oStatusIcon, out m_sStatusResource);
                }
                pResourceName = m_sStatusResource;
            }
            return m_oStatusIcon;
        }
        
        /// <summary>
        /// Caches icons by annotation type rather than through separate fields. A cached icon gets
        /// its per-page name from m_oResourceNames, or through ReuseFormObject when the page is
        /// new. An unseen type embeds its icon bytes and records both entries. A type without an
        /// icon returns null with a null name and is not cached, so it is checked again on each
        /// call.
        /// </summary>
        private FormObjectWrapper GetIcon(AnnotationTypeEnu pAnnotType, out string pResourceName)
        {
            pResourceName = null;
            FormObjectWrapper oIconXobj;
            if(m_oResources.TryGetValue(pAnnotType, out oIconXobj))
            {
                if(!m_oResourceNames.TryGetValue(oIconXobj, out pResourceName))
                {
                    m_oCurrentPage.ReuseFormObject(oIconXobj, out pResourceName);
                    m_oResourceNames[oIconXobj] = pResourceName;
                }   
            }
            else
            {
                byte[] bytes = null;
                switch (pAnnotType)
                {
                    case AnnotationTypeEnu.Group:
                        bytes = global::Mirilix.Core.Application.Properties.Resources.vector_group;
                        break;
                    case AnnotationTypeEnu.Line:
                        bytes = global::Mirilix.Core.Application.Properties.Resources.vector_line;
                        break;
                    case AnnotationTypeEnu.LineDimension:
                        bytes = global::Mirilix.Core.Application.Properties.Resources.vector_dimension;
                        break;
                    case AnnotationTypeEnu.Arrow:
                        bytes = global::Mirilix.Core.Application.Properties.Resources.vector_arrow;
                        break;
                    case AnnotationTypeEnu.Square:
                        bytes = global::Mirilix.Core.Application.Properties.Resources.vector_square;
                        break;
                    case AnnotationTypeEnu.Circle:
                        bytes = global::Mirilix.Core.Application.Properties.Resources.vector_circle;
                        break;
                    case AnnotationTypeEnu.MeasureDiameter:
                        bytes = global::Mirilix.Core.Application.Properties.Resources.vector_diameter_measurement;
                        break;
                    case AnnotationTypeEnu.MeasureCount:
                        bytes = global::Mirilix.Core.Application.Properties.Resources.vector_count_measurement;
                        break;
                    case AnnotationTypeEnu.Arc:
                        bytes = global::Mirilix.Core.Application.Properties.Resources.vector_arc;
                        break;
                    case AnnotationTypeEnu.Polyline:
                        bytes = global::Mirilix.Core.Application.Properties.Resources.vector_polyline;
                        break;
                    case AnnotationTypeEnu.MeasurePerimeter:
                        bytes = global::Mirilix.Core.Application.Properties.Resources.vector_perimeter_measurement;
                        break;
                    case AnnotationTypeEnu.MeasureAngle:
                        bytes = global::Mirilix.Core.Application.Properties.Resources.vector_angle_measurement;
                        break;
                    case AnnotationTypeEnu.MeasureRadius:
                        bytes = global::Mirilix.Core.Application.Properties.Resources.vector_radius_measurement;
                        break;
                    case AnnotationTypeEnu.Polygon:
                        bytes = global::Mirilix.Core.Application.Properties.Resources.vector_polygon;
                        break;
                    case AnnotationTypeEnu.Cloud:
                        bytes = global::Mirilix.Core.Application.Properties.Resources.vector_cloud;
                        break;
                    // These two types share the same bytes, but because the cache is keyed by
                    // type, each one embeds its own copy on first use.
                    case AnnotationTypeEnu.Cloud9Cloud:
                    case AnnotationTypeEnu.Cloud9Callout:
                        bytes = global::Mirilix.Core.Application.Properties.Resources.vector_cloud9;
                        break;
                    case AnnotationTypeEnu.Ink:
                        bytes = global::Mirilix.Core.Application.Properties.Resources.vector_ink;
                        break;
                    case AnnotationTypeEnu.FreeText:
                        bytes = global::Mirilix.Core.Application.Properties.Resources.vector_text_box;
                        break;
                    case AnnotationTypeEnu.Typewriter:
                        bytes = global::Mirilix.Core.Application.Properties.Resources.vector_typewriter;
                        break;
                    case AnnotationTypeEnu.Callout:
                        bytes = global::Mirilix.Core.Application.Properties.Resources.vector_callout;
                        break;
                    case AnnotationTypeEnu.Text:
                        bytes = global::Mirilix.Core.Application.Properties.Resources.vector_note;
                        break;
                    case AnnotationTypeEnu.Image:
                        bytes = global::Mirilix.Core.Application.Properties.Resources.vector_image;
                        break;
                    case AnnotationTypeEnu.MeasureArea:
                        bytes = global::Mirilix.Core.Application.Properties.Resources.vector_area_measurement;
                        break;
                    case AnnotationTypeEnu.MeasureVolume:
                        bytes = global::Mirilix.Core.Application.Properties.Resources.vector_volume_measurement;
                        break;
                    case AnnotationTypeEnu.MeasureLength:
                        bytes = global::Mirilix.Core.Application.Properties.Resources.vector_length_measurement;
                        break;
                    case AnnotationTypeEnu.FileAttachment:
                        bytes = global::Mirilix.Core.Application.Properties.Resources.vector_file_attachment;
                        break;
                    case AnnotationTypeEnu.Redact:
                        bytes = global::Mirilix.Core.Application.Properties.Resources.vector_redaction;
                        break;
                    case AnnotationTypeEnu.SnapShot:
                        bytes = global::Mirilix.Core.Application.Properties.Resources.vector_snapshot;
                        break;
                    case AnnotationTypeEnu.Stamp:
                        bytes = global::Mirilix.Core.Application.Properties.Resources.vector_stamp;
                        break;
                    case AnnotationTypeEnu.Highlight:
                        bytes = global::Mirilix.Core.Application.Properties.Resources.vector_highlighter;
                        break;
                    case AnnotationTypeEnu.TextHighlight:
                        bytes = global::Mirilix.Core.Application.Properties.Resources.vector_text_highlighter;
                        break;
                    case AnnotationTypeEnu.Underline:
                        bytes = global::Mirilix.Core.Application.Properties.Resources.vector_underline;
                        break;
                    case AnnotationTypeEnu.Squiggly:
                        bytes = global::Mirilix.Core.Application.Properties.Resources.vector_squiggly;
                        break;
                    case AnnotationTypeEnu.StrikeOut:
                        bytes = global::Mirilix.Core.Application.Properties.Resources.vector_strikeout;
                        break;
                    case AnnotationTypeEnu.TextInsert:
                        bytes = global::Mirilix.Core.Application.Properties.Resources.vector_insert_text;
                        break;
                    case AnnotationTypeEnu.TextReplace:
                        bytes = global::Mirilix.Core.Application.Properties.Resources.vector_replace_text;
                        break;
                    case AnnotationTypeEnu.RectangleSketchToScale:
                        bytes = global::Mirilix.Core.Application.Properties.Resources.studio_report_sketch_rectangle;
                        break;
                    case AnnotationTypeEnu.EllipseSketchToScale:
                        bytes = global::Mirilix.Core.Application.Properties.Resources.studio_report_sketch_ellipse;
                        break;
                    case AnnotationTypeEnu.PolygonSketchToScale:
                        bytes = global::Mirilix.Core.Application.Properties.Resources.studio_report_sketch_polygon;
                        break;
                    case AnnotationTypeEnu.PolylineSketchToScale:
                        bytes = global::Mirilix.Core.Application.Properties.Resources.studio_report_sketch_polyline;
                        break;
                    default:
                        return null;
                }
                oIconXobj = EmbedIcon(bytes, out pResourceName);
                m_oResources[pAnnotType] = oIconXobj;
                m_oResourceNames[oIconXobj] = pResourceName;
            }
            return oIconXobj;
        }
        
        /// <summary>
        /// Writes the icon bytes to a fixed file under the temp folder and opens that file as a PDF
        /// through the resource document collection. It embeds it as a form object on the current
        /// page, then closes the opened document in finally. FileMode.Create overwrites the file on
        /// every call, so calls must not overlap. FileStream does not create folders, so the parent
        /// folder must already exist.
        /// </summary>
        private FormObjectWrapper EmbedIcon(byte[] pIcon, out string pResourceName)
        {
            PDF.Document oDoc = null;
            try
            {
                string strFile = Path.Combine(Path.Combine(Path.GetTempPath(), "Mirilix Software"), "Vector");
                var oFileStream = new FileStream(strFile, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                oFileStream.Write(pIcon, 0, pIcon.Length);
                oFileStream.Flush();
                oFileStream.Close();
                
                PDF.Documents.DocumentOpenResultEnu enuResult;
                // The resource document is closed in finally, whether EmbedFormObject returns or
                // throws.
                oDoc = m_oResourceDocuments.Open(strFile, out enuResult);
                return m_oCurrentPage.EmbedFormObject(oDoc, out pResourceName);
            }
            finally
            {
                if(oDoc != null)
                {
                    m_oResourceDocuments.Close(oDoc);
                }
            }
        }
    }
}
