using System;
using System.Collections.Generic;
using System.Drawing;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.GUI.TreeListView;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Columns;
using DradeZa.PDFGraphics;
using PDFFontItem = DradeZa.Fonts.Cache.FontItem.PDFFontItem;

namespace Mirilix.Framework.Tabs.Markup.Summary
{
	#region PDFTableSummarizer
	/// <summary>
	/// Collects one row per markup plus extra attribute rows (group headers, overflow status
	/// lines), then lays them out as a single table across as many pages as needed.
	/// mInfoTableExtended, mSummaryRowList and mFonts are parallel lists and must stay the same
	/// length, because the row callbacks index all three by the same row number.
	/// </summary>
	public class PDFTableSummarizer : PDFSummarizer
	{
		#region Constants
        /// <summary>
        /// Fallback width for a column whose header key is not in mColumnWidthsDic.
        /// </summary>
        private const float OriginalSubjctWidth = 85f;
        /// <summary>
        /// Converts on-screen column widths to PDF points, so a 100 pixel column becomes 75 points.
        /// </summary>
        private const float PDF_POINTS_PER_PIXEL = 0.75f;
        private const float AttachmentRowHeight = 54f;
        private const float MinColumnWidth = 18f;
        private const float MarkupColumnWidth = 60f;
        /// <summary>
        /// Progress is spread as if the table took 90% of the work, so each row adds 1 / (0.9 *
        /// rowCount).
        /// </summary>
        private const float ProgressSummarizePage = 0.9f;
        private const float HeaderHeight = 28f;
        private const float SummaryTableFontSize = 9f;
        private const float ReplyArrowWidth = 11.8f;
        private const float ColorBoxSize = 9f;
        private const float PhotoBorder = 4f;
		#endregion

		#region Members
		// List of row info (color, summarizer level, aspect ratio)
        private List<SummaryRowInfo> mSummaryRowList;
        private List<PDFFontItem> mFonts;

        // Store spannings for table drawing, one string per cell
        private List<List<string>> mInfoTableExtended;

        // Overflow status
        private List<string> mAdditionalStatus;
        private List<string> mBetterFontCheckList;

        // Right aligment list
        private List<int> mRightAlign;
        /// <summary>
        /// Maps a row index, counted from mSummaryRowList, to the extra height reserved for its
        /// attachment photos.
        /// </summary>
        private Dictionary<int, float> mPhotoRows;

        // Insert total arraylist
        private List<KeyValuePair<int, string>> mTotals;

        // Very special handling of group headers with subject column enabled
        private string mCurrentGroupHeaderString;
        private Color mCurrentGroupHeaderColor;
        private Dictionary<string, int> mColumnWidthsDic;

        /// <summary>
        /// Cleared only while EvaluateFontsState re-requests fonts, so strings passed back through
        /// AddBetterFontString are not added to the list a second time.
        /// </summary>
        private bool mInitializeFonts;
        #endregion

        #region Constructor(s)
        public PDFTableSummarizer(DockTabMarkup pDockTabMarkup, Document pOldDoc, string pFileName, List<int> pPages)
            :
			base(pDockTabMarkup, pOldDoc, pFileName, pPages)
		{
			// Arraylists
            mInfoTableExtended = new List<List<string>>();
            mAdditionalStatus = new List<string>();
            mBetterFontCheckList = new List<string>();
            mRightAlign = new List<int>();
            mPhotoRows = new Dictionary<int, float>();
            mSummaryRowList = new List<SummaryRowInfo>();
            mFonts = new List<PDFFontItem>();
            mColumnWidthsDic = new Dictionary<string, int>();

            // Must run after mColumnWidthsDic is created, and before any AddColumnWidth call.
            initColumnWidthsDic();

            // Group header
            mCurrentGroupHeaderString = string.Empty;
            mCurrentGroupHeaderColor = SummaryRowInfo.ColorDontDraw;

            // Insert missing attributes
            mTotals = new List<KeyValuePair<int, string>>();


            // Turns off the base class's pre-drawing of the first item.
            m_bPreDrawFirstItem = false;
            mInitializeFonts = true;

		}

        #region Private columnWidthsDic methods

        /// <summary>
        /// Default widths, in points, used when current column widths are not in use. Keys must
        /// match the column header keys passed to AddColumnWidth, and Add throws on a duplicate
        /// key.
        /// </summary>
        private void initColumnWidthsDic()
        {
            mColumnWidthsDic.Add("Subject", 125);
            mColumnWidthsDic.Add("Page", 60);
            mColumnWidthsDic.Add("Status", 65);
            mColumnWidthsDic.Add("Checkmark", 65);
            mColumnWidthsDic.Add("Author", 70);
            mColumnWidthsDic.Add("Date", 105);
            mColumnWidthsDic.Add("Color", 35);
            mColumnWidthsDic.Add("Comments", 225);
            mColumnWidthsDic.Add("Page Index", 55);
            mColumnWidthsDic.Add("Lock", 55);
            mColumnWidthsDic.Add("Creation Date", 105);

            // columns we don't have in the Rev UI
            mColumnWidthsDic.Add("X", 50);
            mColumnWidthsDic.Add("Y", 50);
            mColumnWidthsDic.Add("Width", 50);
            mColumnWidthsDic.Add("Height", 50);
            mColumnWidthsDic.Add("Length", 50);
            mColumnWidthsDic.Add("Area", 50);
            mColumnWidthsDic.Add("Volume", 50);
            mColumnWidthsDic.Add("Count", 35);
            mColumnWidthsDic.Add("Measurement", 70);
            mColumnWidthsDic.Add("Label", 150);
            mColumnWidthsDic.Add("Sequence", 55);
            mColumnWidthsDic.Add("Layer", 90);
            mColumnWidthsDic.Add("Room", 75);
            mColumnWidthsDic.Add("Space", 75);
            mColumnWidthsDic.Add("View3D", 75);
        }

        #endregion

        #endregion

        #region Private properties

        /// <summary>
        /// Thumbnails are drawn at preview scale, so rows grow with PreviewFactor only when markups
        /// are shown.
        /// </summary>
        private float ScaleFactor
        {
            get
            {
                if (!ShowMarkups)
                    return 1f;
                return PreviewFactor;
            }
        }

        private float CurrentRowHeight
        {
            get
            {
                // At scale 1 a row is 4 + 9 * 1.15 = 14.35 points high.
                return 4f + ScaleFactor * SummaryTableFontSize * 1.15f;
            }
        }

        #endregion

        #region Virtual methods

        protected override void DrawFirstGroupHeaderLine(float pHeaderOffset)
        {
            // There is no first line for PDF summaries
        }

        protected override void DrawLastGroupHeaderLine(float pHeaderOffset)
        {
            // There is no last line for PDF summaries
        }

        /// <summary>
        /// Table cells are wrapped by DrawTable itself.
        /// </summary>
        protected override void WordWrap(List<int> pWordWraps, List<string> pDataText, bool pHasPhotos)
        {
            // We do not have to word wrap if we are in a grid
        }

        protected override void DrawTotals(List<string> pTotalsHeader, List<string> pTotalsValues, float pHeaderOffset)
        {
        }

        protected override void DrawColorAsGroupHeader(ATLSubItem pHeaderItem, float pHeaderOffset)
        {
            // Draw the color column as a group header
            TLSubItemColor item = pHeaderItem as TLSubItemColor;
            // Read in ProcessRow, where it is put on the next inserted header row and then reset.
            // As written, a header item that is not a TLSubItemColor throws here.
            mCurrentGroupHeaderColor = item.Color;
        }

        protected override void ProcessGroupHeader(float pHeaderOffset, ATLSubItem pHeaderItem, TLTree pTree)
        {
            // Store the group header, it is inserted with the next row
            mCurrentGroupHeaderString = GetGroupHeaderStr(pHeaderItem, pTree);
        }

        /// <summary>
        /// Only the first status line goes in the row. The remaining lines become extra rows in
        /// ProcessRow, which reads the list and then clears it.
        /// </summary>
        protected override void UpdateMultiLineStatusText(string[] status, List<string> dataText)
        {
            // Store the status in data string, it will be fixed laters
            dataText.Add(status[0]);

            // Keep a copy of the full status so I know what text to draw
            // in row 0
            mAdditionalStatus.AddRange(status);
        }

        protected override void AddColumnWidth(string pKey, int pColumnWidth)
        {
            // Either the fixed defaults, in points, or the user's current widths converted from
            // pixels.
            if (!m_bUseCurrentColumnWidths)
            {
                int value = 0;
                if (mColumnWidthsDic.TryGetValue(pKey, out value))
                {
                    m_oColumnWidths.Add(value);
                }
                else
                {
                    m_oColumnWidths.Add(PDFTableSummarizer.OriginalSubjctWidth);
                }
            }
            else
            {
                m_oColumnWidths.Add(pColumnWidth * PDF_POINTS_PER_PIXEL);
            }
        }

        protected override void AddCommentsColumn(List<string> pDataText, string pStr)
        {
            m_oHeaderText.Add(Mirilix.Properties.Resources.StrComments);
            pDataText.Add(pStr);
        }

        /// <summary>
        /// The list is replayed after each page break by EvaluateFontsState.
        /// </summary>
        protected override void AddBetterFontString(string pStr)
        {
            if (mInitializeFonts)
            {
                mBetterFontCheckList.Add(pStr);
            }
        }

        // Add attribute based on column values
        private void InsertAttribute(List<string> pList, int pX, string pString,
            Color pColor, int pLevel, bool pDrawColorBox, PDFFontItem pFont)
        {
            // Copy the old list
            List<string> newList = new List<string>();
            for(int i = 0; i < pList.Count; i++)
            {
                newList.Add(string.Empty);
            }
            newList[pX] = pString;

            // Add the extra row
            mInfoTableExtended.Add(newList);
            // A null markup makes this row an attribute row, which the color box callback draws in
            // the subject cell.
            SummaryRowInfo rowInfo = new SummaryRowInfo(pColor, pLevel, 0, null, pDrawColorBox);
            mSummaryRowList.Add(rowInfo);
            mFonts.Add(pFont);
        }

        // Add right alignment for table
        protected override void AddRightAlignColumn(int pCol)
        {
            if (!mRightAlign.Contains(pCol))
            {
                mRightAlign.Add(pCol);
            }
        }

        /// <summary>
        /// Totals wait in this list until the next group header row is inserted, then land in that
        /// header's cells.
        /// </summary>
        protected override void InsertTotal(int col, string value)
        {
            KeyValuePair<int, string> item = new KeyValuePair<int, string>(col, value);
            mTotals.Add(item);
        }

        protected override bool ProcessRow(ISummaryCancelWatcher pCancelWatcher, List<string> pDataText,
                                AnnotationMarkup pAnnMarkup, int pLevel, TLNode pNode, bool pFirstNode,
                                TLView pTLView, ref int pIndex, float annotAspectRatio, Color annotColor, PDFFontItem fontItem)
        {

            // A pending group header is emitted only when there is a subject column to hold its
            // text.
            if (m_iSubjectIndex >= 0)
            {
                // Insert group header string here...
                if (!string.IsNullOrEmpty(mCurrentGroupHeaderString) || mCurrentGroupHeaderColor != SummaryRowInfo.ColorDontDraw)
                {
                    InsertAttribute(pDataText, m_iSubjectIndex, mCurrentGroupHeaderString, mCurrentGroupHeaderColor, 0, true, fontItem);

                    // immediately reset to defaults to no accidentally write the same row multiple times
                    mCurrentGroupHeaderColor = SummaryRowInfo.ColorDontDraw;
                    mCurrentGroupHeaderString = string.Empty;

                    foreach (KeyValuePair<int, string> item in mTotals)
                    {
                        // Writes totals into the header row just appended. Keys are column indexes
                        // without the thumbnail offset.
                        mInfoTableExtended[mInfoTableExtended.Count - 1][item.Key] = item.Value;
                    }
                    mTotals.Clear();
                }
            }

            // Do measured size of all attachments!!!!
            if (pAnnMarkup.Attachments.Count > 0)
                mPhotoRows.Add(mSummaryRowList.Count, PDFTableSummarizer.AttachmentRowHeight);

            // Add text and row information....
            mInfoTableExtended.Add(pDataText);
            mSummaryRowList.Add(new SummaryRowInfo(annotColor,
                                pLevel, annotAspectRatio, pAnnMarkup, false));
            mFonts.Add(fontItem);

            // Process status
            if (mAdditionalStatus.Count > 1)
            {
                for (int i = 1; i < mAdditionalStatus.Count; i++)
                    InsertAttribute(pDataText, m_iStatusIndex, mAdditionalStatus[i],
                                    SummaryRowInfo.ColorDontDraw, pLevel, false, fontItem);
            }
            // Must be cleared for every row, or the next markup would repeat these lines.
            mAdditionalStatus.Clear();

            // Special handler grouping
            if (pAnnMarkup.IsGroupedParent)
            {
                // Grouped parents take their children from the tree view node instead of the node
                // that was passed in.
                pNode = FindNode(pTLView, pAnnMarkup);
            }

            // Process recursively to children
            ProcessChildNodes(pNode, pFirstNode, pLevel, pTLView, pCancelWatcher, ref pIndex);

            return true;

        }

        // PostProcessTree
        public override bool PostProcessTree(ISummaryCancelWatcher pCancelWatcher)
        {
            bool bRet = PrintTable(pCancelWatcher);
            if (!bRet)
            {
                // We're done batch editing. End batch editing to save any font changes
                Redline.Core.ParentControl.Invoke(new HandlerDocument(Redline.Core.BatchAnnotationManager.End), m_oDoc);

            }

            // Cancel button
            return bRet;
        }

        #endregion

        #region Private table methods

        //  Fail out if the table does not fit
        private bool FitTableOnPage(List<float> pColumnWidth)
        {
            float loopWidth = 0.0f;
            float newLoopWidth = 0.0f;
            bool fail = false;
            bool ret = true;

            int loopStart = 0;
            float contentWidth = this.m_fWidth - this.m_fMarginLeft - this.m_fMarginRight;

            if (base.ShowMarkups)
            {
                loopStart = 1; // Skip the thumbnail column
                contentWidth -= pColumnWidth[0];
            }

            // Find out total width
            for (int i = loopStart; i < pColumnWidth.Count; i++)
            {
                loopWidth += pColumnWidth[i];
            }

            if (loopWidth <= contentWidth)
            {
                // The widths fit
                return ret;
            }

            for (int i = loopStart; i < pColumnWidth.Count; i++)
            {
                // Make sure the columns fit on the page
                newLoopWidth = contentWidth * pColumnWidth[i] / loopWidth;
                if (newLoopWidth < PDFTableSummarizer.MinColumnWidth)
                {
                    fail = true;
                    newLoopWidth = PDFTableSummarizer.MinColumnWidth;
                }

                pColumnWidth[i] = newLoopWidth;
            }

            if (fail)
            {
                Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.ErrStrCannotFitOnPage);
                m_oPage.DeletePage(false);
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// pRows is really the column count. Right-align columns are stored without the thumbnail
        /// offset, which is added here. The list is cleared after each call.
        /// </summary>
        private bool[] FindRightAlignment(int pRows, int pLoopStart)
        {
            bool[] ret = new bool[pRows];
            for (int i = 0; i < pRows; i++)
            {
                ret[i] = false;
            }

            // Store the right alignments
            foreach (int col in mRightAlign)
            {
                ret[col + pLoopStart] = true;
            }

            mRightAlign.Clear();

            return ret;
        }

        private bool PrintTable(ISummaryCancelWatcher pCancelWatcher)
        {
            // Re-calculate column widths for better fit
            // 90% of the page
            float progressAmount = 1.0f / (ProgressSummarizePage * mInfoTableExtended.Count);
            ResetProgress(progressAmount);

            // Same list as m_oColumnWidths, so inserting the thumbnail width here also shifts
            // m_oColumnWidths, which PrintTableColorBoxCB later indexes with the thumbnail offset.
            List<float> columnWidth = m_oColumnWidths;

            // Show the thumbnail column
            if (ShowMarkups)
            {
                columnWidth.Insert(0, PDFTableSummarizer.MarkupColumnWidth);
            }

            bool bRet = FitTableOnPage(columnWidth);
            if (!bRet)
            {
                return bRet;
            }

            float[] widths = columnWidth.ToArray();

            int loopStart = ShowMarkups ? 1 : 0;
            int actualRows = this.m_oHeaderText.Count + loopStart;

            // Extract column headers for the table
            string[] pColumnHeaders = new string[actualRows];
            // Handle the case when we are showing only comments on a page
            if (pColumnHeaders.Length > 0)
            {
                // Always column 0, so when markups are off it is overwritten by the first real
                // header.
                pColumnHeaders[0] = Mirilix.Properties.Resources.StrMarkup;
            }
            int loop = loopStart;
            foreach (String header in this.m_oHeaderText)
            {
                // Remove the colon, it's ugly
                string newHeader = header.Replace(": ", "");

                pColumnHeaders[loop++] = newHeader;
            }

            // Construct the table headers
            bool[] pIsHeader = new bool[mInfoTableExtended.Count];
            string[,] pTextTable = new string[mInfoTableExtended.Count, actualRows];

            // Fill table
            for (int i = 0; i < mInfoTableExtended.Count; i++)
            {
                pIsHeader[i] = mSummaryRowList[i].IsGroupHeader;
                // When markups are off this is overwritten by the first data column in the loop
                // below.
                pTextTable[i, 0] = string.Empty; // Thumbnail is first cells

                // putting the normal stuff in afterwards
                for (int j = 0; j < m_oColumnWidths.Count - loopStart; j++)
                {
                    pTextTable[i, j + loopStart] = mInfoTableExtended[i][j];
                }
            }

            // Find all right alignment colums
            bool[] pRightAlignment = FindRightAlignment(actualRows, loopStart);

            // Callback handler
            PDFContentBuilder.RowHandler pFunc = new PDFContentBuilder.RowHandler(PrintTableRowCB);

            // Do the actual drawing and word wrapping of the table
            // Loop so we go to new pages if we go over
            int start = 0;

            while (start < mInfoTableExtended.Count)
            {
                // Only the first page reserves room for the summary header.
                float height = this.m_fHeight - this.m_fMarginTop;
                if (start == 0)
                    height -= HeaderHeight;

                // Rows on pages after the first use the preview scale as their leading.
                float leading = start > 0 ? ScaleFactor : 1.0f;

                // Returns the index of the first row that did not fit, which becomes the start for
                // the next page.
                start = m_oPCB.DrawTable(m_oBoldFont, m_oFont, m_sBoldRes, m_sRes, SummaryTableFontSize,
                                        this.m_fMarginLeft, height, height - this.m_fMarginBottom,
                                        widths, pColumnHeaders, pTextTable, true,
                                        pRightAlignment, start, pFunc, ScaleFactor, leading,
                                        false, true, true, pIsHeader, mPhotoRows, mFonts, pCancelWatcher);

                // Did we get cancelled by the user?
                if (pCancelWatcher.Canceled)
                {
                    break;
                }
                // we don't want to add another page if this is the last row being drawn
                if (start < mInfoTableExtended.Count)
                {
                    // files too big, need to add new page
                    FlushPage(0);
                    // Fonts are requested again after each new page, presumably so they are
                    // available on it.
                    EvaluateFontsState();
                }
            }
            return true;
        }

        private void EvaluateFontsState()
        {
            mInitializeFonts = false;

            string fontRes = string.Empty;
            foreach (string str in mBetterFontCheckList)
            {
                GetFont(str, false, out fontRes);
            }

            mInitializeFonts = true;
        }

        // Table row callback, used to draw small
        // things in each cell
        private void PrintTableRowCB(int row)
        {
            // Note -- No need to call setColorWDefaultColorTable or w/e because
            // the drawColorBox method does it and drawReplyArrow uses SummaryRowInfo.Color

            // return early if there's no need to do anything
            if ((0 == mSummaryRowList[row].Level) || (!ShowMarkups))
                return;

            PointF anchorLocation = m_oPCB.GetCellLocation(0);

            // Arrow points
            float arrowWidth = PDFTableSummarizer.ReplyArrowWidth;
            float arrowLocationX = anchorLocation.X + (PDFTableSummarizer.ReplyArrowWidth / 2) * mSummaryRowList[row].Level;

            
            PointF subjectLocation = m_oPCB.GetCellLocation(1);
            float arrowLocationY = anchorLocation.Y - 0.5f * CurrentRowHeight - 0.5f * arrowWidth;

            // Make sure it doesnt bleed into the subject column in weird ways...
            if (arrowLocationX + arrowWidth + 1 < subjectLocation.X)
                DrawReplyArrow(new RectangleF(arrowLocationX, arrowLocationY, arrowWidth, arrowWidth));
        }

        private void PrintTableColorBoxCB(int row)
        {
            // Quick return failure check
            if (m_iColorIndex < 0 || !mSummaryRowList[row].DrawColorBox)
                return;

            // Header and attribute rows have no markup, so their box goes left-aligned in the
            // subject cell. Markup rows center it in the color cell.
            bool isAttributeRow = (mSummaryRowList[row].AnnotationMarkup == null);

            // Find the subject cell
            int cellId = (isAttributeRow) ? m_iSubjectIndex : m_iColorIndex;
            if (ShowMarkups)
                ++cellId;

            PointF subjectLocation = m_oPCB.GetCellLocation(cellId);

            float boxHeight = PDFTableSummarizer.ColorBoxSize;
            // Centering example: a color column of 35 gives a box width of 27, so the box shifts
            // (27 - 9) / 2 = 9 points right.
            float boxWidth = this.m_oColumnWidths[cellId] - 8;

            float locationX = subjectLocation.X;
            if (!isAttributeRow)
                locationX += (boxWidth - boxHeight) / 2;

            float locationY = subjectLocation.Y - 0.5f * CurrentRowHeight - 0.5f * boxHeight;

            RectangleF bounds = new RectangleF(locationX, locationY, boxHeight, boxHeight);
            bounds.Inflate(-1, -1);
            DrawColorBox(bounds, mSummaryRowList[row].Color);
        }

        private void PrintTableMarkupCB(int row)
        {
            if (!ShowMarkups)
                return;

            float imgBoxDimension = 2;
            // The thumbnail fills the row height less a 2-point margin above and below, and its
            // width follows the markup's aspect ratio.
            float markupBoxSizeY = CurrentRowHeight - 2 * imgBoxDimension;
            float markupBoxSizeX = markupBoxSizeY * mSummaryRowList[row].AnnotAspectRatio;
            
            PointF anchorLocation = m_oPCB.GetCellLocation(0);
            anchorLocation.Y -= markupBoxSizeY + imgBoxDimension;

            RectangleF imgRect = new RectangleF(anchorLocation.X, anchorLocation.Y, markupBoxSizeX, markupBoxSizeY);

            if (mSummaryRowList[row].Level == 0 && mSummaryRowList[row].AnnotationMarkup != null)
            {
                DrawMarkup(imgRect, mSummaryRowList[row].AnnotationMarkup, anchorLocation);
            }
        }

        /// <summary>
        /// Called for each row by DrawTable. Returning false stops drawing when the user cancels.
        /// </summary>
        private bool PrintTableRowCB(int pRow, RectangleF pRenderBox, object pCancelWatcherObject)
        {
            // Cancel information
            ISummaryCancelWatcher cancelWatcher = pCancelWatcherObject as ISummaryCancelWatcher;
            if (cancelWatcher != null && cancelWatcher.Canceled)
                return false;

            UpdateProgress();
            PrintTableRowCB(pRow);
            PrintTableColorBoxCB(pRow);
            PrintTableMarkupCB(pRow);
            PrintTableAttachmentsCB(pRow, pRenderBox);
            return true;
        }

        private void PrintTableAttachmentsCB(int pRow, RectangleF pRenderBox)
        {
            // Do the drawing of the attachments
            float itemHeight;
            if (mPhotoRows.TryGetValue(pRow, out itemHeight))
            {
                PointF anchorLocation = m_oPCB.GetCellLocation(0);

                // Anchor location here is 0 column, so I should draw....
                // Height, pRenderBox.Pheight - itemheight
                RectangleF renderRect = new RectangleF(pRenderBox.X, anchorLocation.Y - pRenderBox.Height,
                                                        pRenderBox.Width, itemHeight);

                AnnotationMarkup annot = mSummaryRowList[pRow].AnnotationMarkup;
                if (annot == null)
                    return;

                // 4/3, which makes each photo slot wider than it is high. Only as many photos as
                // fit across the row are drawn, and any extra attachments are left out.
                float inflateScale = 1.3333334f;
                float sizePerImg = renderRect.Height * inflateScale;
                int imagesPerRow = (int)(Math.Floor(renderRect.Width / sizePerImg));
                imagesPerRow = Math.Min(imagesPerRow, annot.Attachments.Count);

                // Draw...
                for (int i = 0; i < imagesPerRow; i++)
                {
                    float locationX = renderRect.X + i * sizePerImg + PDFTableSummarizer.PhotoBorder;
                    float locationY = renderRect.Y + PDFTableSummarizer.PhotoBorder;
                    float width = sizePerImg - PDFTableSummarizer.PhotoBorder * 2;
                    float height = renderRect.Height - PDFTableSummarizer.PhotoBorder * 2;

                    // Draw all images that fit in the row
                    FileAttachment attach = annot.Attachments[i];
                    DrawPhoto(attach, new RectangleF(locationX, locationY, width, height));
                }
            }
        }

        #endregion
    }
    #endregion
}
