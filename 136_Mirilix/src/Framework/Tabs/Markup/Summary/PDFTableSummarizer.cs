/*
 * Collects the rows of a markup summary and lays them out as a paged PDF table. The base
 * summarizer calls the overrides while walking the tree. Group header text, color and totals are
 * held in fields until the next ProcessRow turns them into a header row. Each annotation row, plus
 * any extra status rows, is appended to m_oValues with a matching entry in m_oSummaryRowsInfo.
 * PostProcess then runs WriteTable, which fits the column widths to the page, copies the rows into
 * arrays and draws the table page by page. For every drawn row the builder calls DrawOnRow, which
 * adds reply arrows, color boxes, previews and photos, using the row index into those same lists.
 */
using System;
using System.Collections.Generic;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Utilities.GUI.TreeListView;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.Builders;
using System.Drawing;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Core.Graphics;
using DradeZa.Util.Report;
using Mirilix.Core.NORTEVEX;
using Mirilix.Properties;

using IndexedPdfObject = System.UInt64;

namespace Mirilix.Framework.Tabs.Markup.Summary
{
    public class PDFTableSummarizer : PDFSummarizer
    {
        #region Variables

        /// <summary>
        /// One entry per row of m_oValues, at the same index. Group header rows, status rows and
        /// annotation rows each add to both lists together, and DrawOnRow's index reads both.
        /// </summary>
        private List<SummaryRowInfo> m_oSummaryRowsInfo;
        private List<PDFFontItem> m_oFonts;
        private List<List<string>> m_oValues;      //Values in columns
        private List<string> m_oStatuses;          //a list of status used to print columns after the first
        private List<int> m_oRightAlignCells;      //the cell indices of the row that need to be right aligned
        /// <summary>
        /// Keys are row indices into m_oValues and m_oSummaryRowsInfo; each value is the height
        /// reserved below that row, 54 for every row with attachments.
        /// </summary>
        private Dictionary<int, float> m_oPhotoRowsHeight;     // a list of rows where we are to save room for photos
        /// <summary>
        /// Queued by InsertTotal and written only into the next group header row; they stay queued
        /// while no header is pending.
        /// </summary>
        private List<KeyValuePair<int, string>> m_oTotals;  // a list of totals that have to be inserted before the row is processed
        /// <summary>
        /// Pending header text and color, set by ProcessGroupHeader and DrawColorAsGroupHeader and
        /// reset once ProcessRow emits the header row. An empty string together with ColorDontDraw
        /// means no header is pending.
        /// </summary>
        private string m_sGroupHeader;
        private BBColor m_oGroupHeaderColor;
        /// <summary>
        /// Default widths per column key, filled by FillStandardColumns and read by AddColumnWidth.
        /// </summary>
        private Dictionary<string, int> m_oColumnWidthDict;

        #endregion

        #region Constructor

        public PDFTableSummarizer(IReportTracker pSummaryTracker, DockTabMarkup pDockTabMarkup, Document pOldDoc, string pFileName, List<int> pPages) :
            base(pSummaryTracker, pDockTabMarkup, pOldDoc, pFileName, pPages)
        {
            m_oValues = new List<List<string>>();
            m_oStatuses = new List<string>();
            m_oRightAlignCells = new List<int>();
            m_oPhotoRowsHeight = new Dictionary<int, float>();
            m_oSummaryRowsInfo = new List<SummaryRowInfo>();
            m_oFonts = new List<PDFFontItem>();
            m_oColumnWidthDict = new Dictionary<string, int>();
            m_oTotals = new List<KeyValuePair<int, string>>();
            // The dictionary must exist before this call, and Dictionary.Add throws on a repeated
            // key, so each key listed in FillStandardColumns must be unique.
            FillStandardColumns();

            m_sGroupHeader = string.Empty;
            m_oGroupHeaderColor = SummaryRowInfo.ColorDontDraw;
            m_bPreDrawFirstItem = false;
        }
        #endregion

        #region Header Methods

        protected override void DrawFirstGroupHeaderLine(float pHeaderOffset)
        {
            // In the begining of a new page - currently we don't need a group header on top
            // We have a group header after the standard header we drew in PDFSummerizer class
        }

        protected override void DrawLastGroupHeaderLine(float pHeaderOffset)
        {
            //We don't need this for the table - this is for the grid we used to put around the header
        }

        #endregion

        #region Header Methods
        protected override void WordWrap(List<int> pWordWraps, List<string> pDataText, bool pHasPhotos, IBuilderFont pBoldFont, IBuilderFont pFont)
        {
            // We don't need this anymore since we are not drawing lines around everything. So we will just let the header autowrap
        }

        protected override void DrawTotals(List<string> pTotalsHeader, List<string> pTotalsValues, float pHeaderOffset)
        {
            //The totals are written directly into the cells so we don't need any further processing here.
        }
        #endregion

        #region LevelItemMethods

        protected override void DrawColorAsGroupHeader(ATLSubItem pHeaderItem, float pHeaderOffset)
        {
            TLSubItemColor oTLSubItemColor = pHeaderItem as TLSubItemColor;
            // Only stores the color; the color box is drawn later for the header row that
            // ProcessRow creates.
            m_oGroupHeaderColor = oTLSubItemColor.Color.ToBBColor();
        }

        protected override void ProcessGroupHeader(float pHeaderOffset, ATLSubItem pHeaderItem, TLTree pTree)
        {
            // The text is held until the next ProcessRow, which emits it as its own table row.
            m_sGroupHeader = GetGroupHeaderStr(pHeaderItem, pTree);
        }
        #endregion

        #region ItemMethods

        protected override void UpdateMultiLineStatusText(string[] status, List<string> dataText)
        {
            // The first status line stays in this row's cell. The full array is kept so that
            // ProcessRow can add one extra row for each further line, so this must run before
            // ProcessRow for the same row.
            dataText.Add(status[0]);
            m_oStatuses.AddRange(status);
        }

        protected override void AddColumnWidth(string pKey, int pColumnWidth)
        {
            // With stored widths, the column key picks a width from the dictionary, falling back
            // to 85 for keys not listed. Otherwise the current width is scaled by 0.75, so 200
            // becomes 150.
            if (!m_bUseCurrentColumnWidths)
            {
                int width = 0;
                if (m_oColumnWidthDict.TryGetValue(pKey, out width))
                {
                    m_oColumnWidths.Add(width);
                }
                else
                {
                    m_oColumnWidths.Add(85);
                }
            }
            else
            {
                m_oColumnWidths.Add(pColumnWidth * 0.75f);
            }
        }

        protected override void AddCommentsColumn(List<string> pDataText, string pStr)
        {
            // Header and cell are added together so the comments column has the same index in
            // m_oHeaderText and in the row.
            m_oHeaderText.Add(Properties.Resources.StrComments);
            pDataText.Add(pStr);
        }

        private void AddTotal(List<string> pRowText, int pCol, string pTotal, BBColor pTotalColor, int pLevel, bool pIsHeader)
        {
            // Builds an extra row as wide as pRowText with every cell empty except pCol: 5 cells
            // with pCol 2 give "", "", total, "", "". Its row info has no markup and aspect ratio
            // 0, so DrawAnnotation and DrawPhotos draw nothing for it.
            List<string> columns = new List<string>();
            for (int i = 0; i < pRowText.Count; i++)
            {
                columns.Add(string.Empty);
            }
            columns[pCol] = pTotal;
            m_oValues.Add(columns);
            SummaryRowInfo oTotalRow = new SummaryRowInfo(pTotalColor, pLevel, 0, null, pIsHeader);
            m_oSummaryRowsInfo.Add(oTotalRow);
        }

        protected override void AddRightAlignColumn(int pCol)
        {
            // A column may be reported for many rows, but it is recorded only once.
            if (!m_oRightAlignCells.Contains(pCol))
            {
                m_oRightAlignCells.Add(pCol);
            }
        }

        protected override void InsertTotal(int col, string value)
        {
            // Totals are not drawn here; ProcessRow copies them into the cells of the next group
            // header row.
            KeyValuePair<int, string> total = new KeyValuePair<int, string>(col, value);
            m_oTotals.Add(total);
        }

        protected override bool ProcessRow(List<string> pDataText, AnnotationMarkup pAnnMarkup, int pLevel, TLNode pNode, bool pFirstNode, TLView pTLView, ref int pIndex, float annotAspectRatio, BBColor annotColor)
        {
            // Group headers need the subject column to hold their text. Without it, any pending
            // header text, color and totals are left in place.
            if (m_iSubjectIndex >= 0)
            {
                //If we have a group header draw it
                if (!string.IsNullOrEmpty(m_sGroupHeader) || m_oGroupHeaderColor != SummaryRowInfo.ColorDontDraw)
                {
                    // The header row is added before the annotation row so it appears above it.
                    // Level 0 and isHeader true mark it as a group header for WriteTable.
                    AddTotal(pDataText, m_iSubjectIndex, m_sGroupHeader, m_oGroupHeaderColor, 0, true);
                    m_oGroupHeaderColor = SummaryRowInfo.ColorDontDraw;
                    m_sGroupHeader = string.Empty;

                    //Insert the right totals
                    foreach (KeyValuePair<int, string> kvp in m_oTotals)
                    {
                        // The last row is the header just added, so each queued total lands in its
                        // own column of that header row.
                        m_oValues[m_oValues.Count - 1][kvp.Key] = kvp.Value;
                    }

                    m_oTotals.Clear();
                }
            }

            //If we have attachements save room for photos
            if (pAnnMarkup.Attachments.Count > 0)
            {
                // The key is the index the annotation row receives a few lines below, because
                // Count is read before that row is added.
                m_oPhotoRowsHeight.Add(m_oSummaryRowsInfo.Count, 54);
            }

            m_oValues.Add(pDataText);
            m_oSummaryRowsInfo.Add(new SummaryRowInfo(annotColor, pLevel, annotAspectRatio, pAnnMarkup, false));
            //If we have multiline stati we need to create additional rows
            if (m_oStatuses.Count > 1)
            {
                for (int i = 1; i < m_oStatuses.Count; i++)
                {
                    AddTotal(pDataText, m_iStatusIndex, m_oStatuses[i], SummaryRowInfo.ColorDontDraw, pLevel, false);
                }
            }
            // Cleared so the next row starts with no leftover status lines.
            m_oStatuses.Clear();

            // If a parent node has been grouped together we need to use the grouped subnode
            if (pAnnMarkup.IsGroupedParent)
            {
                // When FindNode returns null, the original node is kept.
                TLNode grouppedNode = FindNode(pTLView, pAnnMarkup);
                if (grouppedNode != null)
                {
                    pNode = grouppedNode;
                }
            }

            // Children are processed after this row, so reply rows follow their parent in
            // m_oValues.
            ProcessChildNodes(pNode, pFirstNode, pLevel, pTLView, ref pIndex);

            return true;
        }

        public override bool PostProcess()
        {
            // WriteTable returns false only when the columns cannot fit on the page; a cancel
            // during drawing still returns true.
            bool success = WriteTable();
            if (success)
            {
                return base.PostProcess();
            }

            // On failure, the batch annotation end handler runs for m_oDoc through the invoker
            // instead of the base post-processing, and false is returned.
            DradeZa.HandlerDocument OnEnd = new DradeZa.HandlerDocument(Redline.Core.BatchAnnotationManager.End);
            Redline.Core.GetInvoker().Invoke(OnEnd, new object[] { m_oDoc });
            return false;
        }

        bool WriteTable()
        {
            // Progress step per drawn row, applied each time DrawOnRow runs; 10 rows give 1/9 per
            // row.
            float factor = 1.0f / (0.9f * m_oValues.Count); //each row is 90% of the progress 
            m_oSummaryTracker.ResetProgress(factor);

            // This is the same list object as m_oColumnWidths. The inserted 60 and the scaling in
            // ValidateColumnWidths therefore also change m_oColumnWidths, which the copy loop and
            // DrawMarkup later index with the markup offset.
            List<float> fColumnWidths = m_oColumnWidths;

            // Use the relevant column widths?
            if (ShowMarkups)
            {
                // The markup preview column goes first, 60 wide.
                fColumnWidths.Insert(0, 60);
            }

            // On failure the page has already been deleted and an error shown, so no table is
            // drawn.
            bool success = ValidateColumnWidths(fColumnWidths);
            if (!success)
            {
                return success;
            }

            float[] columnWidths = fColumnWidths.ToArray();

            int markupOffset = ShowMarkups ? 1 : 0;
            // Total column count: the header columns, plus the preview column when shown.
            int columnOffset = m_oHeaderText.Count + markupOffset;
            string[] fullHeaderText = new string[columnOffset];

            if (fullHeaderText.Length > 0)
                fullHeaderText[0] = Mirilix.Properties.Resources.StrMarkup;

            int k = markupOffset;

            foreach (string s in m_oHeaderText)
            {
                // Removes every ": " from a header, so "Author: " becomes "Author".
                string header = s.Replace(": ", "");
                fullHeaderText[k++] = header;
            }

            //Make arrays out of our data for faster access
            bool[] isHeader = new bool[m_oValues.Count];
            string[,] values = new string[m_oValues.Count, columnOffset];
            for (int i = 0; i < m_oValues.Count; i++)
            {
                isHeader[i] = m_oSummaryRowsInfo[i].IsGroupHeader;
                // Column 0 is blank for the preview column, where the callbacks paint instead of
                // text. With no preview column, the first data cell overwrites it.
                values[i, 0] = string.Empty;
                // m_oColumnWidths already holds the preview width here, so subtracting the offset
                // gives the number of data columns.
                for (int j = 0; j < m_oColumnWidths.Count - markupOffset; j++)
                {
                    values[i, j + markupOffset] = m_oValues[i][j];
                }
            }

            // Consumes m_oRightAlignCells, which is empty afterwards.
            bool[] rightAlignCells = GetRightAlignCells(columnOffset, markupOffset);
            ReportBuilder.RowHandler oRowHandler = new ReportBuilder.RowHandler(DrawOnRow);
            ReportBuilder.ReportTableOptions reportTableOptions;
            //We need to use the next page if we hit the top and don't have enough space to put even one row in the current page
            int startRow = 0;

            /**
                    Notes: We were cutting off the first line of the table at the top. This was done because it was 15, and it needs to roughly align 
                    With the cololumn header. However, the cell header is 20 lines below that with a font size of 9. So to all centering to 
                    be works we need to move it down -> hence the 28.
                **/
            while (startRow < m_oValues.Count)
            {
                // Each page starts below the top margin. DrawTable gets the bottom margin as its
                // lower limit and returns the index of the first row that did not fit.
                float startY = m_fHeight - m_fMarginTop;

                if (startRow == 0)
                {
                    startY -= 28;
                }
                // Rows on later pages start with the scaled line height; the first page uses
                // factor 1.
                float firstLine = startRow > 0 ? RowScaleFactor : 1;

                reportTableOptions = new ReportBuilder.ReportTableOptions();
                reportTableOptions.FontSize = 9;
                reportTableOptions.LineHeightFactor = RowScaleFactor;
                reportTableOptions.FirstLineFactor = firstLine;
                reportTableOptions.WordWrapHeaders = false;
                reportTableOptions.GrayLines = true;
                reportTableOptions.DrawHorzLines = true;
                // Both builder calls take the same arguments; the flag only picks which drawing
                // routine runs.
                if (!UseInternationalVersion)
                {
                    startRow = m_oReportBuilder.DrawTable(reportTableOptions, m_fMarginLeft, startY, startY - m_fMarginBottom, columnWidths, fullHeaderText, values, rightAlignCells, startRow, oRowHandler, isHeader, m_oPhotoRowsHeight);
                }
                else
                {
                    startRow = m_oReportBuilder.DrawTableInternationalized(reportTableOptions, m_fMarginLeft, startY, startY - m_fMarginBottom, columnWidths, fullHeaderText, values, rightAlignCells, startRow, oRowHandler, isHeader, m_oPhotoRowsHeight);
                }
                // Checked after each page; DrawOnRow also returns false once canceled.
                if (m_oSummaryTracker.Canceled)
                {
                    break;
                }

                //Embed fonts
                if (startRow < m_oValues.Count)
                {
                    // A new page is started only while rows remain.
                    FlushPage(0);
                }
            }
            return true;
        }

        /// <summary>
        /// Scales the data columns to fit between the side margins when their sum is too wide,
        /// keeping their ratios. The preview column is taken off the free space but is never
        /// scaled. For example, 400 free with widths 300 and 200 (sum 500) gives 240 and 160. A
        /// column that would drop under 18 is raised to 18; then an error is shown, the page is
        /// deleted and false is returned. The list keeps the new widths either way.
        /// </summary>
        bool ValidateColumnWidths(List<float> pColumnWidths)
        {
            float totalWidth = 0;
            float overflowWidth = 0;

            bool bResult = true;

            bool bOverflowApplicable = false;

            int iStart = 0;

            float fOverflowWidth = m_fWidth - m_fMarginLeft - m_fMarginRight;

            if (ShowMarkups)
            {
                iStart = 1;
                fOverflowWidth -= pColumnWidths[0];
            }
            for (int j = iStart; j < pColumnWidths.Count; j++)
            {
                totalWidth += pColumnWidths[j];
            }

            if (totalWidth > fOverflowWidth)
            {
                for (int i = iStart; i < pColumnWidths.Count; i++)
                {
                    overflowWidth = (fOverflowWidth * pColumnWidths[i]) / totalWidth;
                    // 18 is the smallest column width allowed; reaching it means the table cannot
                    // fit.
                    if (overflowWidth < 18)
                    {
                        bOverflowApplicable = true;
                        overflowWidth = 18;
                    }
                    pColumnWidths[i] = overflowWidth;
                }
                if (bOverflowApplicable == true)
                {
                    Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.ErrStrCannotFitOnPage);
                    m_oReportBuilder.Page.Delete(false);
                    bResult = false;
                }
            }
            return bResult;

        }

        bool[] GetRightAlignCells(int cellCount, int startColumnOffset)
        {
            // Builds one flag per table column, shifted by startColumnOffset because the stored
            // indices do not count the preview column; column 2 with offset 1 sets flag 3.
            bool[] rightAlignCells = new bool[cellCount];

            for (int i = 0; i < cellCount; ++i)
            {
                rightAlignCells[i] = false;
            }

            foreach (int column in m_oRightAlignCells)
            {
                rightAlignCells[column + startColumnOffset] = true; //compensate the columns designation for our preview column
            }

            // Cleared so the next table starts with no right-aligned columns.
            m_oRightAlignCells.Clear();

            return rightAlignCells;
        }

        #endregion

        #region DrawTable

        /// <summary>
        /// Draws a reply arrow in the preview column for nested rows, indented by half an arrow per
        /// level, so level 2 starts 11.8 from the cell. The arrow is centered on the text line and
        /// skipped when it would come within one unit of the subject cell.
        /// </summary>
        void DrawPreview(int index)
        {
            if (m_oSummaryRowsInfo[index].Level != 0 && ShowMarkups)
            {

                BBPointF nextCellLocation = m_oReportBuilder.GetCellLocation(0);
                float arrowSize = 11.8f;
                float x = nextCellLocation.X + (arrowSize / 2) * m_oSummaryRowsInfo[index].Level;

                BBPointF subjectLocation = m_oReportBuilder.GetCellLocation(1);
                float textHeight = LastNextYDiff;
                float y = nextCellLocation.Y - 0.5f * textHeight - 0.5f * arrowSize;

                if (x + arrowSize + 1 < subjectLocation.X)
                {
                    DrawReplyArrow(new BBRectangleF(x, y, arrowSize, arrowSize));
                }
            }
        }

        void DrawMarkup(int index)
        {
            // Group header rows have no markup, so their box sits at the left of the subject
            // column. Annotation rows get theirs centered in the color column: a 35-wide column
            // leaves 27 usable, so the box starts 9 in.
            if (m_iColorIndex >= 0 && m_oSummaryRowsInfo[index].DrawColorBox)
            {
                bool isGroupHeader = m_oSummaryRowsInfo[index].AnnotationMarkup == null;
                int columnIndex = m_oSummaryRowsInfo[index].AnnotationMarkup == null ? m_iSubjectIndex : m_iColorIndex;

                //If we are printing markups our droping the left column we need to compensate for it
                if (ShowMarkups)
                {
                    columnIndex++;
                }

                BBPointF nextCellLocation = m_oReportBuilder.GetCellLocation(columnIndex);
                float colorBoxWidth = 9;
                // m_oColumnWidths includes the preview width when it is shown, so the shifted
                // columnIndex reads the matching width.
                float columnWidth = m_oColumnWidths[columnIndex] - 8;

                float x = nextCellLocation.X;
                if (!isGroupHeader)
                {
                    x += (columnWidth - colorBoxWidth) / 2;
                }
                float textHeight = LastNextYDiff;
                float y = nextCellLocation.Y - 0.5f * textHeight - 0.5f * colorBoxWidth;

                BBRectangleF colorBoxRect = new BBRectangleF(x, y, colorBoxWidth, colorBoxWidth);
                colorBoxRect.Inflate(-1, -1);

                DrawColorBox(colorBoxRect, m_oSummaryRowsInfo[index].Color);
            }
        }

        float RowScaleFactor
        {
            // Row heights scale by PreviewFactor only when the preview column is shown.
            get { return ShowMarkups ? PreviewFactor : 1.0f; }
        }

        float LastNextYDiff
        {
            // One text line at font size 9 with 1.15 spacing, plus 4; with factor 1 this is 14.35.
            get { return 4 + (RowScaleFactor * 9 * 1.15f); }
        }

        void DrawAnnotation(int index)
        {
            if (!ShowMarkups)
                return;

            const float annotationHeight = 2;
            // The preview is one line tall minus 2 above and 2 below, and as wide as its aspect
            // ratio gives: factor 1 and ratio 2 make it 10.35 high and 20.7 wide.
            float annotationDrawingHeight = LastNextYDiff - 2 * annotationHeight;
            float annotationDrawingWidth = annotationDrawingHeight * m_oSummaryRowsInfo[index].AnnotAspectRatio;

            BBPointF cellLocation = m_oReportBuilder.GetCellLocation(0);
            cellLocation.Y -= annotationDrawingHeight + annotationHeight;

            BBRectangleF annotationRect = new BBRectangleF(cellLocation.X, cellLocation.Y, annotationDrawingWidth, annotationDrawingHeight);

            // Only top-level rows with a markup get a preview; reply rows and header rows stay
            // blank.
            if (m_oSummaryRowsInfo[index].Level == 0 && m_oSummaryRowsInfo[index].AnnotationMarkup != null)
            {
                m_oReportBuilder.AddMarkup(m_oSummaryRowsInfo[index].AnnotationMarkup, annotationRect, IncludePageContent, 0, ContentPadding);

                // The hyperlink is made through the invoker, and only when appending to the
                // current PDF with hyperlinks enabled.
                if (m_bAppendToCurrentPDF && m_bCreateHyperlinks)
                {
                    Redline.Core.GetInvoker().Invoke(new CreateHyperlinkHandler(CreateHyperlink), new object[] { m_oReportBuilder.Page, annotationRect, m_oSummaryRowsInfo[index].AnnotationMarkup });
                }
            }
        }

        /// <summary>
        /// Callback run by the table drawing for each drawn row. It returns false on cancel;
        /// otherwise it steps the progress and draws the preview arrow, color box, annotation and
        /// photos in that order.
        /// </summary>
        bool DrawOnRow(int index, BBRectangleF pRectangle)
        {
            //Check for cancel
            if (m_oSummaryTracker.Canceled)
            {
                return false;
            }
            m_oSummaryTracker.UpdateProgress();

            //Draw data for the row
            DrawPreview(index);
            DrawMarkup(index);
            DrawAnnotation(index);
            DrawPhotos(index, pRectangle);

            return true;
        }

        void DrawPhotos(int pIndex, BBRectangleF pRowRectangle)
        {
            //Draw photo attachements
            float photoRowHeight;
            // Only rows registered in m_oPhotoRowsHeight get photos. The area starts at the cell's
            // Y minus the row height and is as tall as the reserved height.
            if (m_oPhotoRowsHeight.TryGetValue(pIndex, out photoRowHeight))
            {

                BBPointF p = m_oReportBuilder.GetCellLocation(0);
                RectangleF annotationRectF = new RectangleF(pRowRectangle.X, p.Y - pRowRectangle.Height, pRowRectangle.Width, photoRowHeight);
                AnnotationMarkup oMarkup = m_oSummaryRowsInfo[pIndex].AnnotationMarkup;

                // Group header rows and status rows have no markup, so they get no photos.
                if (oMarkup == null)
                {
                    return;
                }
                ReportBuilder.ReportLinkTargetFitH oLinkPoint1 = new ReportBuilder.ReportLinkTargetFitH(m_oReportBuilder.Page, pRowRectangle.Y + pRowRectangle.Height);
                ReportBuilder.ReportLinkSource oLinkPoint2 = new ReportBuilder.ReportLinkSource(m_oReportBuilder.Page, annotationRectF.ToBB());
                // The link target at the row's Y plus height and the photo area as link source are
                // handed with the markup to CacheCaptureMarkup.
                CacheCaptureMarkup(oMarkup, oLinkPoint1, oLinkPoint2, pIndex);


                // Each photo slot has a 4:3 shape. A 54-high area gives slots 72 wide, so a
                // 500-wide row fits floor(6.94) = 6 photos, or fewer if the markup has fewer
                // attachments. Each photo is inset 4 on every side, giving 64 by 46.
                float proportion = 4 / 3.0f;
                float photoWidth = annotationRectF.Height * proportion;
                int photoCount = (int)Math.Floor(annotationRectF.Width / photoWidth);
                photoCount = Math.Min(photoCount, oMarkup.Attachments.Count);

                for (int i = 0; i < photoCount; i++)
                {
                    float x = annotationRectF.X + i * photoWidth + 4;
                    float y = annotationRectF.Y + 4;
                    float w = photoWidth - 8;
                    float h = annotationRectF.Height - 8;
                    FileAttachment oAttachment = oMarkup.Attachments[i];

                    DrawPhoto(oAttachment, new BBRectangleF(x, y, w, h));
                }
            }
        }
        #endregion

        #region Initializers

        /// <summary>
        /// Widths used when current widths are off. Keys must match AddColumnWidth's key exactly; a
        /// key missing here gets 85.
        /// </summary>
        private void FillStandardColumns()
        {
            //Standard Markup Columns 
            m_oColumnWidthDict.Add("Subject", 125);    //Markup.Subject
            m_oColumnWidthDict.Add("Page", 60);         //Page.Label
            m_oColumnWidthDict.Add("Status", 65);   //Markup.Status
            m_oColumnWidthDict.Add("Checkmark", 65);   //Checkmark.Status
            m_oColumnWidthDict.Add("Author", 70);    //Author
            m_oColumnWidthDict.Add("Date", 105);   //Date
            m_oColumnWidthDict.Add("Color", 35);    //Color
            m_oColumnWidthDict.Add("Comments", 225);   //Comments 
                                                       //Hidden Markup Columns
            m_oColumnWidthDict.Add("Page Index", 55);    //Page Index

            //Hidden Columns
            m_oColumnWidthDict.Add("Lock", 55);    //Lock
            m_oColumnWidthDict.Add("Creation Date", 105);   //Create Date

            //Measurement Columns
            m_oColumnWidthDict.Add("X", 50);      //X mm       
            m_oColumnWidthDict.Add("Y", 50);      //Y mm
            m_oColumnWidthDict.Add("Width", 50);      //Width mm      
            m_oColumnWidthDict.Add("Height", 50);      //Height mm
            m_oColumnWidthDict.Add("Length", 50);      //Length mm      
            m_oColumnWidthDict.Add("Area", 50);      //Area mm
            m_oColumnWidthDict.Add("Volume", 50);      //Volume mm
            m_oColumnWidthDict.Add("Count", 35);      //Count      
            m_oColumnWidthDict.Add("Measurement", 70);     //Unit

            //COBie Columns
            m_oColumnWidthDict.Add("Label", 150);
            m_oColumnWidthDict.Add("Sequence", 55);
            m_oColumnWidthDict.Add("Layer", 90);
            m_oColumnWidthDict.Add("Room", 75);
            m_oColumnWidthDict.Add("Space", 75);

            // 3D Columns
            m_oColumnWidthDict.Add("View3D", 75);
        }
        #endregion
    }
}
