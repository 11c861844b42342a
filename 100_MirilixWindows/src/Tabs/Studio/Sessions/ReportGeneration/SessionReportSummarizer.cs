/*
 * Builds a session summary report as new pages appended to an existing PDF document: a header with
 * the title and current date, optional notes, an attendee list, a linked document list and a table
 * of session record items. GenerateSummary drives the flow, and each section lowers the shared
 * cursor mY. When mY falls below the 36 pt bottom margin, the section calls FinishPage to commit
 * mContent to mPage, then NewPage to insert the next page. Font and icon resource names are valid
 * only on the page they were registered on, so NewPage clears the cached names and callers
 * register fallback fonts and icons again on each new page. Hyperlink annotations are added only
 * when HyperlinkActionProvider has been set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using static DradeZa.DocObject;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.PDFGraphics;
using Mirilix.Framework;

using Mirilix.Core.Graphics;

using Mirilix.Studio.Client;

using Mirilix.Windows;

namespace Mirilix.Windows.Tabs.Studio.Sessions.ReportGeneration
{
    using PageSizeEnum = Mirilix.Studio.Client.PageSizeEnum;

    /// <summary>
    /// The constructor fixes the page geometry and GenerateSummary writes the report. Every section
    /// method reads and moves the same page, content builder and cursor fields, so they only work
    /// between a NewPage and the following FinishPage.
    /// </summary>
    public class SessionReportSummarizer
    {
        private ISession mSession;
        private SessionReportOptions mOptions;
        /// <summary>
        /// Opens the temporary icon documents in EmbedVector; it is separate from mDocument, the
        /// report's target document.
        /// </summary>
        private Documents mDocuments;
        /// <summary>
        /// Icon forms per annotation type, kept for the whole report once embedded, so each type's
        /// icon is embedded only once.
        /// </summary>
        private Dictionary<DradeZa.Annotations.AnnotationTypeEnu, DradeZa.DocObject.FormObjectWrapper> mIconsByType;
        /// <summary>
        /// Resource name of each per-type icon form on the current page; NewPage clears it because
        /// names from an earlier page do not carry over.
        /// </summary>
        private Dictionary<FormObjectWrapper, String> mIconResourceNames;
        /// <summary>
        /// Each icon below is a pair: the form wrapper, embedded on first use and then kept, and
        /// its resource name for the current page. NewPage resets the name to null, and
        /// ReuseFormObject looks it up again when it is next needed.
        /// </summary>
        private FormObjectWrapper mChatIcon = null;
        private String mChatIconName = null;
        private FormObjectWrapper mDocumentIcon = null;
        private String mDocumentIconName = null;
        private FormObjectWrapper mAttendeeIcon = null;
        private String mAttendeeIconName = null;
        private FormObjectWrapper mAlertIcon = null;
        private String mAlertIconName = null;
        private FormObjectWrapper mDeleteIcon = null;
        private String mDeleteIconName = null;
        private FormObjectWrapper mMultipleMarkupsIcon = null;
        private String mMultipleMarkupsIconName = null;
        private FormObjectWrapper mStatusIcon = null;
        private String mStatusIconName = null;
        private FormObjectWrapper mSessionIcon = null;
        private String mSessionIconName = null;
        /// <summary>
        /// Page size in PDF points, already swapped for landscape.
        /// </summary>
        private float mPageWidth;
        private float mPageHeight;
        private Document mDocument;
        /// <summary>
        /// Index of the last page written; it starts at the target document's last page so the
        /// first NewPage appends after it.
        /// </summary>
        private Int32 mPageIndex;
        private DradeZa.Page mPage;
        /// <summary>
        /// Content stream for the current page; each page gets a fresh builder, and FinishPage
        /// hands it to the page.
        /// </summary>
        private DradeZa.PDFGraphics.PDFContentBuilder mContent;
        /// <summary>
        /// False until the first NewPage embeds the two base fonts; after that, pages reuse those
        /// font items.
        /// </summary>
        private bool mFontsEmbedded;
        private PDFFontItem mRegularFont;
        private PDFFontItem mBoldFont;
        private String mRegularFontName;
        private String mBoldFontName;
        /// <summary>
        /// Baseline cursor in PDF points, measured up from the page bottom; sections subtract from
        /// it and start a new page once it drops below 36.
        /// </summary>
        private float mY;
        private IHyperlinkActionProvider mHyperlinkActionProvider;

        /// <summary>
        /// Only stores references and computes the page size; no page exists until GenerateSummary
        /// calls NewPage.
        /// </summary>
        public SessionReportSummarizer(SessionReportOptions pOptions, Document pDoc, ISession pSession)
        {
            mSession = pSession;
            mOptions = pOptions;
            mDocument = pDoc;

            mDocuments = new Documents();
            mIconsByType = new Dictionary<AnnotationTypeEnu, FormObjectWrapper>();
            mIconResourceNames = new Dictionary<FormObjectWrapper, string>();
            mChatIcon = null;
            mChatIconName = null;
            mDocumentIcon = null;
            mDocumentIconName = null;
            mAttendeeIcon = null;
            mAttendeeIconName = null;
            mDeleteIcon = null;
            mDeleteIconName = null;
            mMultipleMarkupsIcon = null;
            mMultipleMarkupsIconName = null;
            mStatusIcon = null;
            mStatusIconName = null;
            mAlertIcon = null;
            mAlertIconName = null;
            mSessionIcon = null;
            mSessionIconName = null;

            // Count minus one, so the pre-increment in NewPage yields Count and appends; an empty
            // document starts at −1 and its first report page is index 0.
            mPageIndex = pDoc.DocCatalog.Pages.Count - 1;
            mFontsEmbedded = false;

            // Sizes are in points at 72 per inch, e.g. Letter 612 × 792 is 8.5 × 11 in; any size
            // not listed falls back to Letter.
            switch(mOptions.PageSize)
            {
                case PageSizeEnum.Letter:
                    mPageWidth = 612;
                    mPageHeight = 792;
                    break;
                case PageSizeEnum.Tabloid:
                    mPageWidth = 792;
                    mPageHeight = 1224;
                    break;
                case PageSizeEnum.Legal:
                    mPageWidth = 612;
                    mPageHeight = 1008;
                    break;
                case PageSizeEnum.Executive:
                    mPageWidth = 522;
                    mPageHeight = 756;
                    break;
                case PageSizeEnum.A4:
                    mPageWidth = 595;
                    mPageHeight = 842;
                    break;
                case PageSizeEnum.A3:
                    mPageWidth = 842;
                    mPageHeight = 1191;
                    break;
                default:
                    mPageWidth = 612;
                    mPageHeight = 792;
                    break;
            }

            // Landscape swaps width and height, e.g. A4 becomes 842 × 595.
            if(mOptions.Landscape == true)
            {
                float lcv = mPageWidth;
                mPageWidth = mPageHeight;
                mPageHeight = lcv;
            }
        }

        /**
         * The provider of Hyperlink action objects.
         */
        public IHyperlinkActionProvider HyperlinkActionProvider
        {
            get
            {
                return mHyperlinkActionProvider;
            }
            set
            {
                if(value == null)
                {
                    throw new System.InvalidOperationException();
                }

                if(mHyperlinkActionProvider != null)
                {
                    throw new System.InvalidOperationException();
                }

                mHyperlinkActionProvider = value;
            }
        }

        /// <summary>
        /// Returns the regular or bold base font with its resource name, unless some character of
        /// pText needs another font. The first distinct character for which the font cache reports
        /// a better font decides the fallback. That font is embedded on the current page with only
        /// the characters of pText plus a space, so callers must pass all the text they will draw
        /// with the result. A fallback font belongs to the page it was embedded on, which is why
        /// callers ReuseFont it after a page break.
        /// </summary>
        protected PDFFontItem GetFont(string pText, bool pBold, out string pResourceName)
        {
            // Defaults to the base font and the resource name it has on the current page.
            PDFFontItem lcFont = pBold == true ? mBoldFont : mRegularFont;
            pResourceName = pBold == true ? mBoldFontName : mRegularFontName;
            IFontCache lcCache = DradeZa.Dependencies.Factory.Worker.GetFontCache();
            // Distinct characters of pText; this becomes the character set handed to EmbedFont.
            HashSet<char> lcCache1 = new HashSet<char>();

            AFontItem lcBestFont = null;
            // The loop keeps collecting characters after a fallback is found so the embedded font
            // covers every character, while the null check stops further font lookups.
            foreach(char lcChar in pText)
            {
                if(lcCache1.Contains(lcChar))
                {
                    continue;
                }

                lcCache1.Add(lcChar);

                AFontItem lcBestFontItem;
                if(lcBestFont == null && lcCache.TryFindBetterFont(lcFont, lcChar, out lcBestFontItem))
                {
                    lcBestFont = lcBestFontItem;
                }
            }

            // A space is always in the character set, even when pText holds none.
            lcCache1.Add(' ');

            if(lcBestFont != null)
            {
                lcFont = mPage.EmbedFont(lcBestFont, lcCache1) as PDFFontItem;
                // The fallback's resource name replaces the base font's, since it was registered
                // on this page under its own name.
                pResourceName = lcFont.ResourceName;
            }

            return lcFont;
        }

        /// <summary>
        /// Order matters: NewPage must run first because GetFont and the content builder need a
        /// current page and embedded base fonts. FinishPage at the end commits the last page, which
        /// would otherwise be left without its content stream.
        /// </summary>
        public void GenerateSummary()
        {
            NewPage();

            String lcTitle = mOptions.Title;
            // The report date is the local current date in the current culture's short format.
            String lcDate = System.DateTime.Now.ToShortDateString();

            System.Text.StringBuilder lcBuilder = new System.Text.StringBuilder();
            lcBuilder.Append(lcTitle);
            lcBuilder.Append(lcDate);

            String lcFontName;
            // Title and date are joined so one font covers both header strings.
            PDFFontItem lcFont = GetFont(lcBuilder.ToString(), true, out lcFontName);

            mContent.BeginText();
            mContent.SetTextFont(lcFontName, 18);
            // The first baseline sits 20.7 pt below the 48 pt top margin set by NewPage, e.g. 792
            // − 48 − 20.7 = 723.3 on Letter portrait.
            mY -= 20.7f;
            mContent.TextStartLine(36, mY);
            mContent.TextShow(lcFont.EncodeStringForContentStream(lcTitle));
            mContent.EndText();
            mContent.BeginText();
            float lcWidth = mContent.MeasureString(lcDate, lcFont, 18);
            // Right-aligns the date on the same baseline: its left edge is the page width minus
            // the 36 pt margin minus its width, e.g. 612 − 36 − 90 = 486 for a 90 pt date.
            mContent.TextStartLine(mPageWidth - 36 - lcWidth, mY);
            mContent.TextShow(lcFont.EncodeStringForContentStream(lcDate));
            mContent.EndText();

            AddNotes();
            AddAttendees();

            // AddDocuments runs through the application invoker instead of being called directly.
            // It still writes to the same page and cursor, so the sections stay in order only if
            // the invoke finishes before AddItems.
            Revu.Application.GetInvoker().Invoke(new Action(InvokeAddDocuments));

            AddItems();

            FinishPage();
        }

        /// <summary>
        /// Draws the optional notes heading at 14 pt bold, then the notes word-wrapped at 10 pt
        /// regular, indented to x 54, breaking pages line by line. When the notes are empty nothing
        /// is drawn, not even the heading.
        /// </summary>
        private void AddNotes()
        {
            String lcTitle = mOptions.NotesTitle;
            // Windows line breaks are reduced to a single carriage return before wrapping, so each
            // break is one character.
            String lcNotes = mOptions.Notes.Replace("\r\n", "\r");

            if(string.IsNullOrEmpty(lcNotes) == true)
            {
                return;
            }

            String lcFontName;
            PDFFontItem lcFont;

            if(string.IsNullOrEmpty(lcTitle) == false)
            {
                lcFont = GetFont(lcTitle, true, out lcFontName);

                // A 34.1 pt gap sits above the heading; if the heading would fall under the bottom
                // margin, it goes to the top of a new page instead.
                mY -= 34.1f;
                if(mY < 36)
                {
                    FinishPage();
                    NewPage();
                }

                mContent.BeginText();
                mContent.SetTextFont(lcFontName, 14);
                mContent.TextStartLine(36, mY);
                mContent.TextShow(lcFont.EncodeStringForContentStream(lcTitle));
                mContent.EndText();
            }

            String lcNotesFontName;
            // The font is chosen from the whole notes text so every wrapped line can be encoded
            // with it.
            PDFFontItem lcNotesFont = GetFont(lcNotes, false, out lcNotesFontName);

            float lcX = 54;
            // The wrap width runs from the indent to the right margin, e.g. 612 − 36 − 54 = 522 pt
            // on Letter portrait.
            float lcMaxWidth = mPageWidth - 36 - lcX;

            List<String> lcLines;
            List<Boolean> lcSplits;
            mContent.WordWrap(lcNotes, lcNotesFont, 10, lcMaxWidth, 0, out lcLines, out lcSplits);

            mContent.BeginText();
            mContent.SetTextFont(lcNotesFontName, 10);
            // The first line sits one 11.5 pt line below the heading baseline; later lines use
            // relative moves of −11.5.
            float lcY = mY - 11.5f;
            if(lcLines.Count > 0)
            {
                mContent.TextStartLine(lcX, lcY);
                for(int lcCount = 0; lcCount < lcLines.Count; lcCount++)
                {
                    String lcLine = lcLines[lcCount];
                    // Trailing whitespace left by wrapping is trimmed before the line is encoded.
                    String lcPlainLine = lcLine.TrimEnd();
                    mY -= 11.5f;
                    // The text object must be closed before FinishPage, and a new one opened with
                    // the font set again, because a new page gets a new content builder.
                    if(mY < 36)
                    {
                        mContent.EndText();
                        FinishPage();
                        NewPage();
                        // A fallback font was embedded on the previous page only, so it is
                        // registered on the new page under a new name; NewPage has already reused
                        // the regular font.
                        if(lcNotesFont != mRegularFont)
                        {
                            mPage.ReuseFont(lcNotesFont, out lcNotesFontName);
                        }
                        // After a break the line goes one step below the new page's top cursor,
                        // e.g. 792 − 48 − 11.5 = 732.5 on Letter portrait.
                        mY -= 11.5f;
                        lcY = mY;
                        mContent.BeginText();
                        mContent.SetTextFont(lcNotesFontName, 10);
                        mContent.TextStartLine(lcX, lcY);
                    }
                    mContent.TextShow(lcNotesFont.EncodeStringForContentStream(lcPlainLine));
                    // Relative move to the next line, measured from the start of the line just
                    // shown, so x stays at the indent.
                    mContent.TextStartLine(0, -11.5f);
                }
            }

            mContent.EndText();
        }

        /// <summary>
        /// Lists each attendee as the name, followed by the e-mail in parentheses when there is
        /// one, through AddStuff without links; skipped when the option is off.
        /// </summary>
        private void AddAttendees()
        {
            if(mOptions.ShowAttendees == false)
            {
                return;
            }

            List<String> lcAttendees = new List<string>();
            foreach(ISessionAttendee lcAttendee in mSession.SessionAttendees)
            {
                String lcAttendeeString = lcAttendee.Name;
                if(string.IsNullOrEmpty(lcAttendee.Email) == false)
                {
                    lcAttendeeString = lcAttendeeString + " (" + lcAttendee.Email + ")";
                }

                lcAttendees.Add(lcAttendeeString);
            }

            AddStuff( Mirilix.Windows.Properties.Resources.StrAttendees, lcAttendees, 36, false );
        }

        /// <summary>
        /// Lists document file names in SessionDocuments order, with links. The order matters
        /// because AddStuff passes each item's list index to AddDocument, which looks the document
        /// up by that index.
        /// </summary>
        private void AddDocuments()
        {
            if( mOptions.ShowDocuments == false )
            {
                return;
            }

            List<String> lcDocuments = new List<string>();

            foreach( ISessionDocument lcDocument in mSession.SessionDocuments )
            {
                lcDocuments.Add( lcDocument.FileName );
            }

            AddStuff( Mirilix.Windows.Properties.Resources.StrDocuments, lcDocuments, 36, true );
        }

        /// <summary>
        /// Places a borderless hyperlink annotation over a drawn document name on the current page,
        /// pointing at that session document by its ID. No annotation is added when the provider is
        /// unset or returns no action.
        /// </summary>
        private void AddDocument(int pIndex, BBRectangleF pRectangle)
        {
            ISessionDocument lcDocument = mSession.SessionDocuments[pIndex];
    
            if(HyperlinkActionProvider != null)
            {
                AAction lcAction = HyperlinkActionProvider.CreateAction(mOptions, mDocument, lcDocument.DocumentID.ToString(), null);
        
                if(lcAction != null)
                {
                    AnnotationHyperlink lcHyperlink = mPage.Annotations.Add(AnnotationTypeEnu.Hyperlink, null) as AnnotationHyperlink;
            
                    lcHyperlink.RectangleF = pRectangle;
                    lcHyperlink.BorderWidth = 0;
                    lcHyperlink.ActionClick = lcAction;
                    lcHyperlink.Rebuild();
                }
            }
        }

        /// <summary>
        /// Builds the record table with one row per history item: the index, an icon marker column
        /// and "label: message", then the date, time, document and page columns the options enable,
        /// in that order. Column widths are fixed shares of the table width, and the message column
        /// takes the rest. DrawTable is called once per page until all rows are drawn.
        /// </summary>
        private void AddItems()
        {
            mY -= 34.1f;
            if(mY < 36)
            {
                FinishPage();
                NewPage();
            }

            String lcTitle = Mirilix.Windows.Properties.Resources.StrRecord;

            String lcFontName;
            PDFFontItem lcFont = GetFont(lcTitle, true, out lcFontName);

            mContent.BeginText();
            mContent.SetTextFont(lcFontName, 14);
            mContent.TextStartLine(36, mY);
            mContent.TextShow(lcFont.EncodeStringForContentStream(Mirilix.Windows.Properties.Resources.StrRecord));
            mContent.EndText();

            // Small gap between the heading baseline and the top of the table.
            mY -= 2.1f;

            List<List<string>> lcText = new List<List<string>>();
            // Parallel to the table rows: row r came from item r, which the row callback and
            // AddHyperlinks both depend on.
            List<ARecordItem> lcRecordItems = new List<ARecordItem>();

            foreach(ARecordItem lcItem in mSession.SessionHistory.GetItems(mOptions.IncludeFilteredReportItems))
            {
                lcRecordItems.Add(lcItem);
                List<string> lcTimeLine = new List<string>();
                // Column 1 stays empty here; AddHyperlinks fills it with an icon marker later.
                lcTimeLine.Add(lcItem.Index.ToString());
                lcTimeLine.Add(string.Empty);
                lcTimeLine.Add(lcItem.Label + ": " + lcItem.Message);
                // Timestamps are shown in local time.
                System.DateTime lcTime = lcItem.TimeStamp.ToLocalTime();

                if(mOptions.ColumnDate == true)
                {
                    lcTimeLine.Add(lcTime.ToShortDateString());
                }

                if(mOptions.ColumnTime == true)
                {
                    lcTimeLine.Add(lcTime.ToShortTimeString());
                }

                string lcDocumentID = lcItem.DocumentID;
                // Items without a document still get empty document and page cells, so every row
                // has as many cells as lcColumnCount.
                if(string.IsNullOrEmpty(lcDocumentID) == true)
                {
                    if(mOptions.ColumnDocument == true)
                    {
                        lcTimeLine.Add(string.Empty);
                    }

                    if(mOptions.ColumnPage == true)
                    {
                        lcTimeLine.Add(string.Empty);
                    }
                }
                else
                {
                    ISessionDocument lcSessionDocument = mSession.SessionDocuments.FindSessionDocument(lcDocumentID);

                    if(mOptions.ColumnDocument == true)
                    {
                        // A document ID not found in the session gives an empty file name cell.
                        lcTimeLine.Add(lcSessionDocument != null ? lcSessionDocument.FileName : string.Empty);
                    }

                    if(mOptions.ColumnPage == true)
                    {
                        string lcPlainePosition = lcItem.PagePosition;
                        if(string.IsNullOrEmpty(lcPlainePosition) == true)
                        {
                            lcTimeLine.Add(string.Empty);
                        }
                        else
                        {
                            // Page numbers are shown 1-based, so index 0 shows "1"; a negative
                            // index gives an empty cell.
                            int lcPageIndex = Mirilix.Framework.View.DocumentContext.PagePosition.GetPageIndex(lcPlainePosition);
                            if(lcPageIndex >= 0)
                            {
                                lcTimeLine.Add((lcPageIndex + 1).ToString());
                            }
                            else
                            {
                                lcTimeLine.Add(string.Empty);
                            }
                        }
                    }
                }

                lcText.Add(lcTimeLine);
            }

            // The index, marker and message columns are always present, and each enabled option
            // adds one, matching the cells added per row above.
            int lcColumnCount = 3;

            if(mOptions.ColumnDate == true)
            {
                lcColumnCount++;
            }

            if(mOptions.ColumnTime == true)
            {
                lcColumnCount++;
            }

            if(mOptions.ColumnDocument == true)
            {
                lcColumnCount++;
            }

            if(mOptions.ColumnPage == true)
            {
                lcColumnCount++;
            }

            // Every row's length equals lcColumnCount, so the copy below fills the array exactly.
            string[,] lcTable = new string[lcText.Count,lcColumnCount];

            StringBuilder lcTableBuilder = new StringBuilder();

            for(int lcCount1 = 0; lcCount1 < lcText.Count; lcCount1++)
            {
                List<string> lcLine1 = lcText[lcCount1];
                for(int lcCount2 = 0; lcCount2 < lcLine1.Count; lcCount2++)
                {
                    string lcWord = lcLine1[lcCount2];
                    // Every cell is also collected so one regular font can be chosen for the whole
                    // table body.
                    lcTableBuilder.Append(lcWord);
                    lcTable[lcCount1,lcCount2] = lcWord;
                }
            }

            String lcTableFontName;
            PDFFontItem lcTableFont = GetFont(lcTableBuilder.ToString(), false, out lcTableFontName);
            // The builder is emptied and reused to gather the header text for the bold font.
            lcTableBuilder.Length = 0;

            // Markers are written after the table font was chosen, so marker text takes no part in
            // font selection; they name icons registered on the current page.
            AddHyperlinks(lcRecordItems, 0, lcTable);

            // The table spans the page between the two 36 pt margins, e.g. 540 pt on Letter
            // portrait.
            float lcTableWidth = mPageWidth - 36 - 36;

            String[] lcHeaders = new string[lcColumnCount];
            bool[] lcHeadersNoSplit = new bool[lcColumnCount];
            float[] lcHeaderWidth = new float[lcColumnCount];

            for(int lcCount = 0; lcCount < lcColumnCount; lcCount++)
            {
                // All columns start as no-split; only the page column is switched to false below.
                lcHeadersNoSplit[lcCount] = true;
            }

            // Widths are 5% each for the index and marker columns, 10% for date and time, 20% for
            // document and 10% for page. The message column starts at 0 and gets the remainder
            // below. With all columns on a 540 pt table, 27 + 27 + 54 + 54 + 108 + 54 = 324,
            // leaving 216 for messages.
            int lcHeaderIndex = 0;
            lcHeaders[lcHeaderIndex] = string.Empty;
            lcHeaderWidth[lcHeaderIndex++] = lcTableWidth * 0.05f;
            lcHeaders[lcHeaderIndex] = string.Empty;
            lcHeaderWidth[lcHeaderIndex++] = lcTableWidth * 0.05f;
            lcHeaders[lcHeaderIndex] = Mirilix.Windows.Properties.Resources.StrMessage;
            lcHeaderWidth[lcHeaderIndex++] = 0;

            if(mOptions.ColumnDate == true)
            {
                lcHeaders[lcHeaderIndex] = Mirilix.Windows.Properties.Resources.StrDate;
                lcHeaderWidth[lcHeaderIndex++] = lcTableWidth * 0.1f;
            }

            if(mOptions.ColumnTime == true)
            {
                lcHeaders[lcHeaderIndex] = Mirilix.Windows.Properties.Resources.StrTime;
                lcHeaderWidth[lcHeaderIndex++] = lcTableWidth * 0.1f;
            }

            if(mOptions.ColumnDocument == true)
            {
                lcHeaders[lcHeaderIndex] = Mirilix.Windows.Properties.Resources.StrDocument;
                lcHeaderWidth[lcHeaderIndex++] = lcTableWidth * 0.2f;
            }

            if(mOptions.ColumnPage == true)
            {
                lcHeaders[lcHeaderIndex] = Mirilix.Windows.Properties.Resources.StrPage;
                lcHeadersNoSplit[lcHeaderIndex] = false;
                lcHeaderWidth[lcHeaderIndex++] = lcTableWidth * 0.1f;
            }

            foreach(string lcHeader in lcHeaders)
            {
                lcTableBuilder.Append(lcHeader);
            }

            // The bold header font covers all header strings; the two empty headers add no
            // characters.
            lcFont = GetFont(lcTableBuilder.ToString(), true, out lcFontName);

            // When the date column is shown it is the fourth column. It is made at least as wide
            // as a sample date at 10 pt plus 8 pt, and the extra width is taken from the sixth
            // column. For example, with a 60 pt sample and a 54 pt column, the slack is
            // 68 − 54 = 14. The fourth column becomes 68 and a 108 pt sixth column becomes 94, so
            // the total is unchanged. If there are only four or five columns, nothing is taken
            // back, and the message column shrinks instead.
            float lcSlackWidth = mContent.MeasureString("00/00/0000", lcTableFont, 10) + 8;
            if(mOptions.ColumnDate == true && lcHeaderWidth.Count() > 3)
            {
                lcSlackWidth -= lcHeaderWidth[3];
            }

            if(mOptions.ColumnDate == true && lcSlackWidth > 0)
            {
                if(lcHeaderWidth.Count() > 3)
                {
                    lcHeaderWidth[3] += lcSlackWidth;
                }

                if(lcHeaderWidth.Count() > 5)
                {
                    lcHeaderWidth[5] -= lcSlackWidth;
                }
            }

            float lcTotalWidth = 0;
            foreach(float lcWidth in lcHeaderWidth)
            {
                lcTotalWidth += lcWidth;
            }
            
            // The message column takes what remains after the other widths, so all widths sum to
            // the table width; lcHeaderWidth[2] is still 0 inside the sum.
            lcHeaderWidth[2] = lcTableWidth - lcTotalWidth;

            int lcTableCount1 = lcText.Count;
            int lcTableCount2 = 0;
            // DrawTable returns the index of the first row it did not draw, and each pass starts
            // at that index on a fresh page until it reaches the row count. An empty history skips
            // the loop, so no table, not even its header row, is drawn.
            while(lcTableCount2 < lcTableCount1)
            {
                // The callback gets a drawn row's index and rectangle. When that record has a
                // document ID and the provider returns an action, it lays a borderless hyperlink
                // over the row, pointing at the record's document and page position.
                lcTableCount2 = mContent.DrawTable(lcFont, lcTableFont, lcFontName, lcTableFontName, 10, 36, mY, mY - 36, lcHeaderWidth, lcHeaders, lcTable, false, lcHeadersNoSplit, lcTableCount2, (int pRow, BBRectangleF pRectangle, object pTag) =>
                {
                    if(HyperlinkActionProvider != null)
                    {
                        ARecordItem lcRecordItem = lcRecordItems[pRow];

                        string lcDocumentID = lcRecordItem.DocumentID;
                        if(string.IsNullOrEmpty(lcDocumentID) == false)
                        {
                            AAction lcAction = HyperlinkActionProvider.CreateAction(mOptions, mDocument, lcDocumentID.ToString(), lcRecordItem.PagePosition);
                            if(lcAction != null)
                            {
                                AnnotationHyperlink lcHyperlink = mPage.Annotations.Add(AnnotationTypeEnu.Hyperlink, null) as AnnotationHyperlink;

                                lcHyperlink.RectangleF = pRectangle;
                                lcHyperlink.BorderWidth = 0;
                                lcHyperlink.ActionClick = lcAction;
                                lcHyperlink.Rebuild();
                            }
                        }
                    }

                    return true;
                });

                // Before the next pass, this page is committed and another opened. The bold or
                // fallback fonts are registered under the new page's names, and the markers of the
                // remaining rows are rewritten, since icon names from the old page are not valid
                // on the new one.
                if(lcTableCount2 < lcTableCount1)
                {
                    FinishPage();
                    NewPage();
                    if(lcTableFont != mRegularFont)
                    {
                        mPage.ReuseFont(lcTableFont, out lcTableFontName);
                    }
                    if(lcFont != mRegularFont)
                    {
                        mPage.ReuseFont(lcFont, out lcFontName);
                    }
                    AddHyperlinks(lcRecordItems, lcTableCount2, lcTable);
                }
            }
        }

        /// <summary>
        /// For each record from pInitialIndex on, writes into column 1 the icon's resource name
        /// wrapped in percent signs, or an empty string when the item's type has no icon. Icons are
        /// fetched for the current page, so this must run after the page that will draw those rows
        /// exists.
        /// </summary>
        private void AddHyperlinks(List<ARecordItem> pRecordItems, int pInitialIndex, string[,] pText)
        {
            int lcIndex = 0;

            foreach(ARecordItem lcItem in pRecordItems)
            {
                // Rows before pInitialIndex are on earlier pages and keep their markers.
                if(lcIndex >= pInitialIndex)
                {
                    string lcMarker = string.Empty;

                    RecordItemChat lcChat = lcItem as RecordItemChat;
                    if(lcChat != null)
                    {
                        string lcID;
                        if(GetChatIcon(out lcID) != null)
                        {
                            lcMarker = "%" + lcID + "%";
                        }
                    }

                    RecordItemMarkups lcMarkups = lcItem as RecordItemMarkups;
                    if(lcMarkups != null)
                    {
                        AnnotationTypeEnu lcType;
                        bool lcIsGroup;
                        bool lcIsMultiple;
                        // A markups item maps to one icon: a group gets the multiple-markups icon,
                        // several markups get the status icon, and a single markup gets its type's
                        // icon. When TryGetType fails, the item gets the delete icon.
                        if(lcMarkups.TryGetType(out lcType, out lcIsGroup, out lcIsMultiple) == true)
                        {
                            if(lcIsGroup == true)
                            {
                                String lcGroupID;
                                if(GetMultipleMarkupsIcon(out lcGroupID) != null)
                                {
                                    lcMarker = "%" + lcGroupID + "%";
                                }
                            }
                            else if(lcIsMultiple == true)
                            {
                                String lcMultipleID;
                                if(GetStatusIcon(out lcMultipleID) != null)
                                {
                                    lcMarker = "%" + lcMultipleID + "%";
                                }
                            }
                            else
                            {
                                String lcMarkupID;
                                // An annotation type without an icon leaves the marker empty.
                                if(GetMarkupIcon(lcType, out lcMarkupID) != null)
                                {
                                    lcMarker = "%" + lcMarkupID + "%";
                                }
                            }
                        }
                        else
                        {
                            String lcDeleteID;
                            if(GetDeleteIcon(out lcDeleteID) != null)
                            {
                                lcMarker = "%" + lcDeleteID + "%";
                            }
                        }
                    }

                    RecordItemDocument lcDocument = lcItem as RecordItemDocument;
                    if(lcDocument != null)
                    {
                        string lcDocumentID;
                        if(GetDocumentIcon(out lcDocumentID) != null)
                        {
                            lcMarker = "%" + lcDocumentID + "%";
                        }
                    }

                    RecordItemAttendee lcAttendee = lcItem as RecordItemAttendee;
                    if(lcAttendee != null)
                    {
                        string lcAttendeeID;
                        if(GetAttendeeIcon(out lcAttendeeID) != null)
                        {
                            lcMarker = "%" + lcAttendeeID + "%";
                        }
                    }

                    RecordItemAlert lcAlert = lcItem as RecordItemAlert;
                    if(lcAlert != null)
                    {
                        string lcAlertID;
                        if(GetAlertIcon(out lcAlertID) != null)
                        {
                            lcMarker = "%" + lcAlertID + "%";
                        }
                    }

                    RecordItemSystem lcSystem = lcItem as RecordItemSystem;
                    if(lcSystem != null)
                    {
                        string lcSessionID;
                        if(GetSessionIcon(out lcSessionID) != null)
                        {
                            lcMarker = "%" + lcSessionID + "%";
                        }
                    }

                    // Each later match overwrites the marker, so an item matching more than one
                    // record type gets the last one's icon.
                    pText[lcIndex,1] = lcMarker;
                }

                lcIndex++;
            }
        }

        /// <summary>
        /// Draws a 14 pt bold heading at pX and the items below it at 10 pt, indented 18 pt and
        /// 11.5 pt apart, in one text object. With pLinks, each item gets a hyperlink through
        /// AddDocument by its list index. An empty list draws only the heading.
        /// </summary>
        private void AddStuff(String pTitle, List<String> pItems, float pX, bool pLinks)
        {
            mY -= 34.1f;
            if(mY < 36)
            {
                FinishPage();
                NewPage();
            }

            String lcFontName;
            PDFFontItem lcFont = GetFont(pTitle, true, out lcFontName);
            mContent.BeginText();
            mContent.SetTextFont(lcFontName, 14);
            mContent.TextStartLine(pX, mY);
            mContent.TextShow(lcFont.EncodeStringForContentStream(pTitle));

            StringBuilder lcBullets = new StringBuilder();
            foreach(String lcItem in pItems)
            {
                lcBullets.Append(lcItem);
            }

            String lcBulletFontName;
            PDFFontItem lcBulletFont = GetFont(lcBullets.ToString(), false, out lcBulletFontName);

            // The first item moves 18 pt right and one line down from the heading origin; lcH is
            // then 0, so later items move straight down.
            float lcH = 18;
            const int lcBulletFontSize = 10;
            const float lcLineSpacing = 11.5f;

            mContent.SetTextFont(lcBulletFontName, lcBulletFontSize);
            for(int lcCount = 0; lcCount < pItems.Count; lcCount++)
            {
                String lcItem = pItems[lcCount];

                // Checked before each item: when the cursor is under the bottom margin, the list
                // continues on a new page without repeating the heading, starting 10 pt under the
                // new top cursor at the indent.
                if(mY < 36)
                {
                    mContent.EndText();
                    FinishPage();
                    NewPage();
                    if(lcBulletFont != mRegularFont)
                    {
                        mPage.ReuseFont(lcBulletFont, out lcBulletFontName);
                    }
                    mContent.BeginText();
                    mContent.SetTextFont(lcBulletFontName, lcBulletFontSize);
                    mContent.TextStartLine(pX + 18, mY - 10);
                }
                else
                {
                    mContent.TextStartLine(lcH, -lcLineSpacing);
                }

                mContent.TextShow(lcBulletFont.EncodeStringForContentStream(lcItem));
                // For the first item and for items placed by relative moves, mY now matches the
                // item's baseline, and the link box below is built from it.
                mY -= lcLineSpacing;

                if(pLinks == true)
                {
                    float lcWidth = mContent.MeasureString(lcItem, lcBulletFont, 10);
                    var lcTextStart = new System.Drawing.PointF(pX + 18, mY);
                    // Font metrics are in thousandths of an em, scaled to 10 pt; adding a negative
                    // descent starts the box below the baseline. E.g. ascent 800 and descent −200
                    // give 8 and −2: a box from baseline − 2 with height 10.
                    float lcWordAsc = lcBulletFont.Ascent / 1000f * 10;
                    float lcWordDesc = lcBulletFont.Descent / 1000f * 10;
                    float lcWordHeight = lcWordAsc - lcWordDesc;
                    BBRectangleF lcBounds = new BBRectangleF(lcTextStart.X, lcTextStart.Y + lcWordDesc, lcWidth, lcWordHeight);
                    AddDocument(lcCount, lcBounds);
                }

                lcH = 0;
            }

            mContent.EndText();

        }

        /// <summary>
        /// Inserts and loads the next report page and clears every per-page icon name. It embeds
        /// the two base fonts on the first call and registers the existing ones on later calls,
        /// then resets the builder and puts the cursor 48 pt below the top edge. Callers must run
        /// FinishPage on the previous page first, or its builder is discarded without being
        /// committed.
        /// </summary>
        private void NewPage()
        {
            // Pages.Insert takes inches, so points are divided by 72. For example, Letter portrait
            // is 612/72 = 8.5 by 792/72 = 11. The pre-increment puts the first new page right
            // after the document's last existing page.
            mDocument.DocCatalog.Pages.Insert(++mPageIndex, mPageWidth / 72, mPageHeight / 72, 1, DradeZa.Page.PageStyleEnum.Default);
            mPage = mDocument.DocCatalog.Pages[mPageIndex];
            mPage.LoadAnnotations(false);

            // Resource names from the previous page are dropped; the icon getters register again
            // on first use on this page.
            mIconResourceNames.Clear();

            mChatIconName = null;
            mDocumentIconName = null;
            mAttendeeIconName = null;
            mDeleteIconName = null;
            mMultipleMarkupsIconName = null;
            mStatusIconName = null;
            mAlertIconName = null;
            mSessionIconName = null;

            if(mFontsEmbedded == true)
            {
            mPage.ReuseFont(mRegularFont, out mRegularFontName);
            mPage.ReuseFont(mBoldFont, out mBoldFontName);
            }
            else
            {
            AFontItem lcBaseFont = DradeZa.Dependencies.Factory.Worker.GetFontCache().Standard14Fonts["Helvetica"];
            mRegularFont = mPage.EmbedFont(lcBaseFont) as PDFFontItem;
            mRegularFontName = mRegularFont.ResourceName;

            AFontItem lcStyleBaseFont = DradeZa.Dependencies.Factory.Worker.GetFontCache().Standard14Fonts["Helvetica-Bold"];
            mBoldFont = mPage.EmbedFont(lcStyleBaseFont) as PDFFontItem;
            mBoldFontName = mBoldFont.ResourceName;

            mFontsEmbedded = true;
            }
        
            mContent = new PDFContentBuilder();
            mY = mPageHeight - 48;
        }

        /// <summary>
        /// Hands the builder to the page as its content stream and drops the page reference;
        /// nothing may draw or embed until the next NewPage.
        /// </summary>
        private void FinishPage()
        {
            mPage.SetContentStream(mContent);
            mPage = null;
        }

        /// <summary>
        /// The first call embeds the icon on the current page and keeps the wrapper for the whole
        /// report. Later calls get the current page's name through ReuseFormObject when none is
        /// cached, and keep it until NewPage clears it. The other fixed icon getters below follow
        /// the same pattern.
        /// </summary>
        private FormObjectWrapper GetChatIcon(out String pResourceName)
        {
        if (mChatIcon == null) {
            byte[] lcBytes = Mirilix.Windows.Properties.Resources.vector_chat;
            mChatIcon = EmbedVector(lcBytes, out pResourceName);
        } else {
            if (mChatIconName == null) { mPage.ReuseFormObject(mChatIcon, out mChatIconName); }
            pResourceName = mChatIconName;
        }
    return mChatIcon;
        }

        private FormObjectWrapper GetDocumentIcon(out String pResourceName)
        {
        if (mDocumentIcon == null) {
            byte[] lcBytes = Mirilix.Windows.Properties.Resources.vector_pdf_document_icon;
            mDocumentIcon = EmbedVector(lcBytes, out pResourceName);
        } else {
            if (mDocumentIconName == null) { mPage.ReuseFormObject(mDocumentIcon, out mDocumentIconName); }
            pResourceName = mDocumentIconName;
        }
    return mDocumentIcon;
        }

        private FormObjectWrapper GetSessionIcon(out String pResourceName)
        {
        if (mSessionIcon == null) {
            byte[] lcBytes = Mirilix.Windows.Properties.Resources.vector_session;
            mSessionIcon = EmbedVector(lcBytes, out pResourceName);
        } else {
            if (mSessionIconName == null) { mPage.ReuseFormObject(mSessionIcon, out mSessionIconName); }
            pResourceName = mSessionIconName;
        }
    return mSessionIcon;
        }

        private FormObjectWrapper GetAttendeeIcon(out String pResourceName)
        {
        if (mAttendeeIcon == null) {
            byte[] lcBytes = Mirilix.Windows.Properties.Resources.vector_black_attendee;
            mAttendeeIcon = EmbedVector(lcBytes, out pResourceName);
        } else {
            if (mAttendeeIconName == null) { mPage.ReuseFormObject(mAttendeeIcon, out mAttendeeIconName); }
            pResourceName = mAttendeeIconName;
        }
    return mAttendeeIcon;
}

        private FormObjectWrapper GetAlertIcon(out String pResourceName)
        {
        if (mAlertIcon == null) {
            byte[] lcBytes = Mirilix.Windows.Properties.Resources.vector_alert;
            mAlertIcon = EmbedVector(lcBytes, out pResourceName);
        } else {
            if (mAlertIconName == null) { mPage.ReuseFormObject(mAlertIcon, out mAlertIconName); }
            pResourceName = mAlertIconName;
        }
    return mAlertIcon;
        }

        private FormObjectWrapper GetDeleteIcon(out String pResourceName)
        {
        if (mDeleteIcon == null) {
            byte[] lcBytes = Mirilix.Windows.Properties.Resources.vector_gray_delete;
            mDeleteIcon = EmbedVector(lcBytes, out pResourceName);
        } else {
            if (mDeleteIconName == null) { mPage.ReuseFormObject(mDeleteIcon, out mDeleteIconName); }
            pResourceName = mDeleteIconName;
        }
    return mDeleteIcon;
}
        private FormObjectWrapper GetMultipleMarkupsIcon(out String pResourceName)
        {
        if (mMultipleMarkupsIcon == null) {
            byte[] lcBytes = Mirilix.Windows.Properties.Resources.vector_multiple_markups;
            mMultipleMarkupsIcon = EmbedVector(lcBytes, out pResourceName);
        } else {
            if (mMultipleMarkupsIconName == null) { mPage.ReuseFormObject(mMultipleMarkupsIcon, out mMultipleMarkupsIconName); }
            pResourceName = mMultipleMarkupsIconName;
        }
    return mMultipleMarkupsIcon;
        }

        private FormObjectWrapper GetStatusIcon(out String pResourceName)
        {
        if (mStatusIcon == null) {
            byte[] lcBytes = Mirilix.Windows.Properties.Resources.vector_status;
            mStatusIcon = EmbedVector(lcBytes, out pResourceName);
        } else {
            if (mStatusIconName == null) { mPage.ReuseFormObject(mStatusIcon, out mStatusIconName); }
            pResourceName = mStatusIconName;
        }
    return mStatusIcon;
}

        /// <summary>
        /// Uses the same caching as the fixed icons, but keyed by annotation type. A known wrapper
        /// is registered on the current page once, through mIconResourceNames, while an unseen type
        /// is embedded from its vector resource and recorded in both dictionaries. Types with no
        /// icon return null and a null name and are not cached, so each call for them runs the
        /// switch again.
        /// </summary>
        private FormObjectWrapper GetMarkupIcon(AnnotationTypeEnu pType, out String pResourceName)
        {
            pResourceName = null;

            FormObjectWrapper lcWrapper;
            bool lcFound = mIconsByType.TryGetValue(pType, out lcWrapper);
            if(lcFound == true)
            {
                if(mIconResourceNames.TryGetValue(lcWrapper, out pResourceName) == false)
                {
                    mPage.ReuseFormObject(lcWrapper, out pResourceName);
                    mIconResourceNames[lcWrapper] = pResourceName;
                }
            }
            else
            {
                byte[] lcBytes = null;

                switch(pType)
                {
                    case AnnotationTypeEnu.Group:
                        lcBytes = Mirilix.Windows.Properties.Resources.vector_group;
                        break;
                    case AnnotationTypeEnu.Line:
                        lcBytes = Mirilix.Windows.Properties.Resources.vector_line;
                        break;
                    case AnnotationTypeEnu.LineDimension:
                        lcBytes = Mirilix.Windows.Properties.Resources.vector_dimension;
                        break;
                    case AnnotationTypeEnu.Arrow:
                        lcBytes = Mirilix.Windows.Properties.Resources.vector_arrow;
                        break;
                    case AnnotationTypeEnu.Square:
                        lcBytes = Mirilix.Windows.Properties.Resources.vector_square;
                        break;
                    case AnnotationTypeEnu.Circle:
                        lcBytes = Mirilix.Windows.Properties.Resources.vector_circle;
                        break;
                    case AnnotationTypeEnu.MeasureDiameter:
                        lcBytes = Mirilix.Windows.Properties.Resources.vector_diameter_measurement;
                        break;
                    case AnnotationTypeEnu.MeasureCount:
                        lcBytes = Mirilix.Windows.Properties.Resources.vector_count_measurement;
                        break;
                    case AnnotationTypeEnu.Arc:
                        lcBytes = Mirilix.Windows.Properties.Resources.vector_arc;
                        break;
                    case AnnotationTypeEnu.Polyline:
                        lcBytes = Mirilix.Windows.Properties.Resources.vector_polyline;
                        break;
                    case AnnotationTypeEnu.MeasurePerimeter:
                        lcBytes = Mirilix.Windows.Properties.Resources.vector_perimeter_measurement;
                        break;
                    case AnnotationTypeEnu.MeasureAngle:
                        lcBytes = Mirilix.Windows.Properties.Resources.vector_angle_measurement;
                        break;
                    case AnnotationTypeEnu.MeasureRadius:
                        lcBytes = Mirilix.Windows.Properties.Resources.vector_radius_measurement;
                        break;
                    case AnnotationTypeEnu.Polygon:
                        lcBytes = Mirilix.Windows.Properties.Resources.vector_polygon;
                        break;
                    case AnnotationTypeEnu.Cloud:
                        lcBytes = Mirilix.Windows.Properties.Resources.vector_cloud;
                        break;
                    case AnnotationTypeEnu.CloudPlus:
                    // Both cloud-plus types share one icon, but the cache is keyed by type, so it
                    // is embedded once for each of them.
                    case AnnotationTypeEnu.CloudPlusPolygon:
                        lcBytes = Mirilix.Windows.Properties.Resources.vector_cloud9;
                        break;
                    case AnnotationTypeEnu.Ink:
                        lcBytes = Mirilix.Windows.Properties.Resources.vector_ink;
                        break;
                    case AnnotationTypeEnu.TextBox:
                        lcBytes = Mirilix.Windows.Properties.Resources.vector_text_box;
                        break;
                    case AnnotationTypeEnu.Typewriter:
                        lcBytes = Mirilix.Windows.Properties.Resources.vector_typewriter;
                        break;
                    case AnnotationTypeEnu.Callout:
                        lcBytes = Mirilix.Windows.Properties.Resources.vector_callout;
                        break;
                    case AnnotationTypeEnu.Text:
                        lcBytes = Mirilix.Windows.Properties.Resources.vector_note;
                        break;
                    case AnnotationTypeEnu.Image:
                        lcBytes = Mirilix.Windows.Properties.Resources.vector_image;
                        break;
                    case AnnotationTypeEnu.MeasureArea:
                        lcBytes = Mirilix.Windows.Properties.Resources.vector_area_measurement;
                        break;
                    case AnnotationTypeEnu.MeasureVolume:
                        lcBytes = Mirilix.Windows.Properties.Resources.vector_volume_measurement;
                        break;
                    case AnnotationTypeEnu.MeasureLength:
                        lcBytes = Mirilix.Windows.Properties.Resources.vector_length_measurement;
                        break;
                    case AnnotationTypeEnu.FileAttachment:
                        lcBytes = Mirilix.Windows.Properties.Resources.vector_file_attachment;
                        break;
                    case AnnotationTypeEnu.Redact:
                        lcBytes = Mirilix.Windows.Properties.Resources.vector_redaction;
                        break;
                    case AnnotationTypeEnu.SnapShot:
                        lcBytes = Mirilix.Windows.Properties.Resources.vector_snapshot;
                        break;
                    case AnnotationTypeEnu.Stamp:
                        lcBytes = Mirilix.Windows.Properties.Resources.vector_stamp;
                        break;
                    case AnnotationTypeEnu.Highlighter:
                        lcBytes = Mirilix.Windows.Properties.Resources.vector_highlighter;
                        break;
                    case AnnotationTypeEnu.TextHighlight:
                        lcBytes = Mirilix.Windows.Properties.Resources.vector_text_highlighter;
                        break;
                    case AnnotationTypeEnu.Underline:
                        lcBytes = Mirilix.Windows.Properties.Resources.vector_underline;
                        break;
                    case AnnotationTypeEnu.Squiggly:
                        lcBytes = Mirilix.Windows.Properties.Resources.vector_squiggly;
                        break;
                    case AnnotationTypeEnu.StrikeOut:
                        lcBytes = Mirilix.Windows.Properties.Resources.vector_strikeout;
                        break;
                    case AnnotationTypeEnu.TextInsert:
                        lcBytes = Mirilix.Windows.Properties.Resources.vector_insert_text;
                        break;
                    case AnnotationTypeEnu.TextReplace:
                        lcBytes = Mirilix.Windows.Properties.Resources.vector_replace_text;
                        break;
                    case AnnotationTypeEnu.RectangleSketchToScale:
                        lcBytes = Mirilix.Windows.Properties.Resources.studio_report_sketch_rectangle;
                        break;
                    case AnnotationTypeEnu.EllipseSketchToScale:
                        lcBytes = Mirilix.Windows.Properties.Resources.studio_report_sketch_ellipse;
                        break;
                    case AnnotationTypeEnu.PolygonSketchToScale:
                        lcBytes = Mirilix.Windows.Properties.Resources.studio_report_sketch_polygon;
                        break;
                    case AnnotationTypeEnu.PolylineSketchToScale:
                        lcBytes = Mirilix.Windows.Properties.Resources.studio_report_sketch_polyline;
                        break;
                    default:
                        return null;
                }

                lcWrapper = EmbedVector(lcBytes, out pResourceName);

                mIconsByType[pType] = lcWrapper;
                mIconResourceNames[lcWrapper] = pResourceName;
            }

        return lcWrapper;
    }

        /// <summary>
        /// Writes the icon bytes to a fixed file under the temp folder, opens that file as a
        /// document, and embeds it as a form object on the current page. It returns the wrapper and
        /// its resource name. The finally block closes the opened document even when embedding
        /// throws.
        /// </summary>
        private FormObjectWrapper EmbedVector(byte[] pBytes, out String pResourceName)
        {
        Document lcDoc = null;

        try
        {
            string lcBasePath = Path.Combine(Path.GetTempPath(), "Mirilix Software");
            string lcPath = Path.Combine(lcBasePath, "Vector");

            // FileMode.Create truncates an existing file, so bytes left from a larger earlier icon
            // cannot remain; every call reuses this same path.
            FileStream lcStream = new FileStream(lcPath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
            lcStream.Write(pBytes, 0, pBytes.Length);
            lcStream.Flush();
            lcStream.Close();

            Documents.DocumentOpenResultEnu lcResult = default(Documents.DocumentOpenResultEnu);
            lcDoc = mDocuments.Open(lcPath, out lcResult);

            // Returns from inside try; the finally block still closes the source document after
            // the form object has been created.
            return mPage.EmbedFormObject(lcDoc, out pResourceName);
        }
        finally
        {
            if(lcDoc != null)
            {
                mDocuments.Close(lcDoc, false);
            }
        }
    }

        /// <summary>
        /// Wraps AddDocuments as the Action handed to the invoker in GenerateSummary.
        /// </summary>
        private void InvokeAddDocuments()
        {
            AddDocuments();
        }
    }
}
