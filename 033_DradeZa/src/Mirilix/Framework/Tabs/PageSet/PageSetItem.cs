/*
 * Represents one page in a page set and handles its on-screen layout, painting, mouse hit-testing,
 * selection and sort order. UpdatePosition computes and stores the thumbnail, selection, label,
 * image and stack-arrow rectangles. Paint, the mouse handlers and UpdateScrollPosition all read or
 * shift those stored rectangles, so a layout pass must come first. An item can carry a copied list
 * of other items (its addendum stack) plus a stack index running from 0 to the list's Count, where
 * Count means the item itself is current. Painting, clicking and selecting are redirected to the
 * current stack member. Sort settings, addendum and previous-revision actions come from the owning
 * PageSetBEXFile, and label visibility comes from PreferenceKeg.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using DradeZa;
using DradeZa.DataObjects;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI.Support;

using IO = System.IO;

namespace Mirilix.Framework.Tabs.PageSet
{
    // ------------------------------------------------------------------------------------------------------------
    public class PageSetItem : IComparable<PageSetItem>
    {
        // ------------------------------------------------------------------------------------------------------------
        #region Member Variables

        private static readonly TextFormatFlags TFF_PAGE_LABEL = 
            TextFormatFlags.HorizontalCenter |
            TextFormatFlags.NoClipping |
            TextFormatFlags.NoPrefix |
            TextFormatFlags.SingleLine |
            TextFormatFlags.WordEllipsis;

        /// <summary>
        /// Left-aligned and vertically centred document-name format; GetIdealBounds removes
        /// WordEllipsis from it while measuring, because it XORs that flag off.
        /// </summary>
        private static readonly TextFormatFlags TFF_DOCUMENT_AND_PAGE_LABEL =
            TextFormatFlags.NoClipping |
            TextFormatFlags.NoPrefix |
            TextFormatFlags.SingleLine |
            TextFormatFlags.VerticalCenter |
            TextFormatFlags.WordEllipsis;

        /// <summary>
        /// Right-aligned format with an end ellipsis; Paint uses it for the page label in list mode
        /// when the document label is also shown, so the two labels sit at opposite ends of one
        /// row.
        /// </summary>
        private static readonly TextFormatFlags TFF_DOCUMENT_LABEL =
            TextFormatFlags.EndEllipsis |
            TextFormatFlags.NoPrefix |
            TextFormatFlags.Right |
            TextFormatFlags.SingleLine |
            TextFormatFlags.VerticalCenter;

        /// <summary>
        /// Left-aligned single-line format used for labels in list mode, when no page image is
        /// drawn.
        /// </summary>
        private static readonly TextFormatFlags TFF_STACKED_PAGE_LABEL =
            TextFormatFlags.EndEllipsis |
            TextFormatFlags.NoPrefix |
            TextFormatFlags.SingleLine |
            TextFormatFlags.VerticalCenter;

        /// <summary>
        /// Owning page set; supplies the sort settings, the addendum and previous-revision actions,
        /// the text font and the page and document lookups.
        /// </summary>
        private PageSetBEXFile m_pPageSetBEXFile;
        /// <summary>
        /// Page index within its document; a sort tie-breaker and part of the temp image file name.
        /// </summary>
        private int m_nPageIndex;
        private string m_sPageLabel;
        /// <summary>
        /// Key for page and document lookups in the page set: either the DMS remote path or the
        /// local file name, as chosen in the constructor.
        /// </summary>
        private string m_sDocumentFileName;
        /// <summary>
        /// Identity strings set by SetAddendumPreviousRevisions; CheckPreviousRevision and
        /// CompareTo read them, and CompareTo sorts on the file identity first when both items have
        /// one.
        /// </summary>
        private string m_sFileIdentity;
        private string m_sFileModifiedIdentity;
        private bool m_bIsAddendum;
        private bool m_bIsPreviousRevision;
        /// <summary>
        /// Position in m_oAddendumStack: values 0..Count-1 select a stack member, Count selects
        /// this item itself, and -1 means no stack has been set.
        /// </summary>
        private int m_nStackIndex;
        /// <summary>
        /// Private copy of the stack list, so later changes to the caller's list do not move this
        /// item's stack index out of range.
        /// </summary>
        private List<PageSetItem> m_oAddendumStack;
        /// <summary>
        /// Centre points of the two stack arrow triangles; the one named Forward sits at the left
        /// edge and the one named Back at the right edge.
        /// </summary>
        private Point m_oStackPreviousForward;
        private Point m_oStackPreviousBack;
        /// <summary>
        /// Hit boxes for the arrows: the Back box is on the left and decrements the stack index,
        /// the Forward box is on the right and increments it.
        /// </summary>
        private Rectangle m_oStackPreviousBackBox;
        private Rectangle m_oStackPreviousForwardBox;
        /// <summary>
        /// Hover state for the left and right arrows; it turns an arrow orange and lets
        /// UpdateMouseOver report changes.
        /// </summary>
        private bool m_bBackMouseOver;
        private bool m_bNextMouseOver;
        /// <summary>
        /// Layout rectangles stored by UpdatePosition, in the same coordinates that the mouse
        /// handlers test; Paint subtracts the scroll offset when drawing them.
        /// </summary>
        private Rectangle m_oThumbnailBox;
        private Rectangle m_oSelectionBox;
        /// <summary>
        /// Per-item image cache; CopyState may replace it with the source item's cache instance.
        /// </summary>
        private PageSetItemImageCache m_pPageSetItemImageCache;
        /// <summary>
        /// Set as out results of GetIdealBounds when a label is wider than the space it is given.
        /// </summary>
        private bool m_bLabelTruncated;
        private bool m_bDocumentLabelTruncated;
        private Rectangle m_oPageLabelBox;
        private Rectangle m_oDocumentLabelBox;
        private Rectangle m_oPageImageBox;
        /// <summary>
        /// Both label flags start true but are reassigned from PreferenceKeg and the
        /// show-document-label argument on every UpdatePosition call.
        /// </summary>
        private bool m_bDrawFileName = true;
        private bool m_bDrawPageLabel = true;
        private bool m_bSelected;
        /// <summary>
        /// Only set in list mode, by UpdateMouseOver; it selects the hover fill and arrow colours
        /// in Paint.
        /// </summary>
        private bool m_bIsMouseOver;
        private bool m_bIsPreviewed;

        #endregion
        // ------------------------------------------------------------------------------------------------------------
        #region Static Methods

        private static Size s_oMinimumLabelSize;

        /// <summary>
        /// Must run before layout: GetIdealBounds uses the stored size as a minimum label width,
        /// and the Size.Empty default leaves no minimum in effect.
        /// </summary>
        static internal void InitializeTextFont(Graphics pGraphics, Font pFont)
        {
            // Four digits measured with the page-label format set the minimum width, so very short
            // page labels still get a usable box.
            s_oMinimumLabelSize = TextRenderer.MeasureText(
                pGraphics, "8888", pFont, Size.Empty, TFF_PAGE_LABEL);
        }

        #endregion
        // ------------------------------------------------------------------------------------------------------------

        // ------------------------------------------------------------------------------------------------------------
        #region Constructors

        public PageSetItem(PageSetBEXFile pPageSetBEXFile,
            PageSetDocument pPageSetDocument, Page pPage)
        {
            // The page label and index are captured now; Page is looked up again later through the
            // document file name and index.
            m_pPageSetBEXFile = pPageSetBEXFile;
            m_nPageIndex = pPage.Index;
            m_sPageLabel = pPage.PageLabel(true);

            // DMS-backed documents are keyed by their remote path, others by the page set
            // document's file name; the key matters because GetDocument, Page and IsDirty all look
            // up by it.
            if (pPage.Document.DMSDocument != null)
            {
                m_sDocumentFileName = pPage.Document.DMSDocument.RemoteFilePath;
            }
            else
            {
                m_sDocumentFileName = pPageSetDocument.FileName;
            }

            m_bIsAddendum = false;
            m_bIsPreviousRevision = false;
            // -1 and a null stack mean no addendum stack until SetAddendumStack runs.
            m_nStackIndex = -1;
            m_oAddendumStack = null;
            m_oStackPreviousBack = Point.Empty;
            m_oStackPreviousForward = Point.Empty;
            m_oStackPreviousBackBox = Rectangle.Empty;
            m_oStackPreviousForwardBox = Rectangle.Empty;
            m_bBackMouseOver = false;
            m_bNextMouseOver = false;
            m_oSelectionBox = Rectangle.Empty;
            m_oPageImageBox = Rectangle.Empty;
            m_oPageLabelBox = Rectangle.Empty;
            m_oDocumentLabelBox = Rectangle.Empty;
            // The cache is given this item so it can later reach the item's page and scale.
            m_pPageSetItemImageCache = new PageSetItemImageCache(this);
            m_bSelected = false;
        }

        #endregion
        // ------------------------------------------------------------------------------------------------------------

        // ------------------------------------------------------------------------------------------------------------
        #region Implementation

        public void CopyState(PageSetItem pSource)
        {
            // Carries view state over from an older item for the same page. The stack index is
            // copied only when this item has a stack: if the source was showing itself (index
            // equal to its Count), this item also shows itself; a source index inside this stack's
            // range is copied; otherwise the index keeps whatever SetAddendumStack set.
            if (m_oAddendumStack != null && m_oAddendumStack.Count > 0)
            {
                if (pSource.m_oAddendumStack != null &&
                    pSource.m_nStackIndex == pSource.m_oAddendumStack.Count)
                {
                    m_nStackIndex = m_oAddendumStack.Count;
                }
                else if (pSource.m_nStackIndex >= 0 &&
                         pSource.m_nStackIndex < m_oAddendumStack.Count)
                {
                    m_nStackIndex = pSource.m_nStackIndex;
                }
            }

            // When the cache reports a successful state copy, this item adopts the source's cache
            // object itself, so both items then share one cache.
            if (m_pPageSetItemImageCache.CopyState(pSource.m_pPageSetItemImageCache))
            {
                m_pPageSetItemImageCache = pSource.m_pPageSetItemImageCache;
            }

            // Whichever cache was kept is rescaled for this item.
            m_pPageSetItemImageCache.RefreshScalingProperties(this);

            m_bSelected = pSource.m_bSelected;
        }

        /// <summary>
        /// Text depends on SortBy, for example "Plan + A1" for FileNamePageLabel or "Plan + 3" for
        /// FileNamePageIndex; unknown SortBy values fall back to the page label alone.
        /// </summary>
        public override string ToString()
        {
            switch (m_pPageSetBEXFile.SortBy)
            {
                case PageSetBEXFile.PageSortBy.PageLabelOnly:
                default:
                    return PageLabel;

                case PageSetBEXFile.PageSortBy.FileNamePageLabel:
                    return(DocumentLabel + " + " + PageLabel);

                case PageSetBEXFile.PageSortBy.FileNamePageIndex:
                    return (DocumentLabel + " + " + m_nPageIndex.ToString());
            }
        }

        /// <summary>
        /// Looks up the owning document through the page set by its file-name key; pAllowTemp is
        /// passed through as is.
        /// </summary>
        public Document GetDocument(bool pAllowTemp)
        {
            return (m_pPageSetBEXFile.GetDocument(
                m_sDocumentFileName, pAllowTemp, false));
        }

        // --------------------------------------------------------------------------------------------------------
        #region Public Properties

        public PageSetBEXFile PageSetBEXFile
        {
            get { return (m_pPageSetBEXFile); }
        }

        public int PageIndex
        {
            get { return (m_nPageIndex); }
        }

        /// <summary>
        /// Not cached: each read asks the page set again for the page by file name and index.
        /// </summary>
        public Page Page
        {
            get { return (m_pPageSetBEXFile.GetPage(m_sDocumentFileName, m_nPageIndex)); }
        }

        /// <summary>
        /// File name with no folder and no extension, e.g. "C:\Docs\Plan.pdf" gives "Plan"; sorting
        /// and labels use it.
        /// </summary>
        public string DocumentLabel
        {
            get { return (IO.Path.GetFileNameWithoutExtension(m_sDocumentFileName)); }
        }

        public string DocumentFileName
        {
            get { return (m_sDocumentFileName); }
        }

        public string PageLabel
        {
            get { return (m_sPageLabel); }
        }

        public bool IsAddendum
        {
            get { return (m_bIsAddendum); }
        }

        public bool IsPreviousRevision
        {
            get { return (m_bIsPreviousRevision); }
        }

        public bool IsMouseOver
        {
            get { return (m_bIsMouseOver); }
        }

        public bool IsPreviewed
        {
            get { return (m_bIsPreviewed); }
            set { m_bIsPreviewed = value; }
        }

        public bool DrawFileName
        {
            get { return (m_bDrawFileName); }
            set { m_bDrawFileName = value; }
        }

        public bool DrawPageLabel
        {
            get { return (m_bDrawPageLabel); }
            set { m_bDrawPageLabel = value; }
        }

        public bool Selected
        {
            get { return (m_bSelected); }
            set { m_bSelected = value; }
        }

        public PageSetItemImageCache ImageCache
        {
            get { return (m_pPageSetItemImageCache); }
        }

        public Rectangle ThumbnailBox
        {
            get { return (m_oThumbnailBox); }
        }

        public Rectangle PageImageBox
        {
            get { return (m_oPageImageBox); }
        }

        public Rectangle PageLabelBox
        {
            get { return (m_oPageLabelBox); }
            set { m_oPageLabelBox = value; }
        }

        /// <summary>
        /// Box for editing the page label in place: 4 px inside the selection box on each side, at
        /// the label's vertical position and height.
        /// </summary>
        public Rectangle PageLabelEditBox
        {
            get
            {
                return (new Rectangle(m_oSelectionBox.X + 4, m_oPageLabelBox.Y,
                    m_oSelectionBox.Width - 8, m_oPageLabelBox.Height));
            }
        }

        /// <summary>
        /// Returns a copy, so callers cannot change the stored selection box through it.
        /// </summary>
        public Rectangle SelectionBox
        {
            get { return (new Rectangle(m_oSelectionBox.Location, m_oSelectionBox.Size)); }
        }

        public Rectangle DocumentLabelBox
        {
            get { return (m_oDocumentLabelBox); }
            set { m_oDocumentLabelBox = value; }
        }

        #endregion
        // --------------------------------------------------------------------------------------------------------

        // --------------------------------------------------------------------------------------------------------
        #region Internal Methods

        public bool CheckPreviousRevision(PageSetItem pPageSetItem)
        {
            // True only when both identity strings are non-null and equal those of the given item.
            // The result is stored every time, so a non-matching call clears an earlier true
            // value.
            m_bIsPreviousRevision = (m_sFileIdentity != null &&
                m_sFileIdentity.Equals(pPageSetItem.m_sFileIdentity) &&
                    m_sFileModifiedIdentity != null && m_sFileModifiedIdentity.Equals(
                        pPageSetItem.m_sFileModifiedIdentity));

            return (m_bIsPreviousRevision);
        }

        /// <summary>
        /// Stores the flags and identity strings that CheckPreviousRevision and CompareTo read
        /// later.
        /// </summary>
        internal void SetAddendumPreviousRevisions(bool pIsAddendum,
            string pFileIdentity, string pFileModifiedIdentity)
        {
            m_bIsAddendum = pIsAddendum;
            m_sFileIdentity = pFileIdentity;
            m_sFileModifiedIdentity = pFileModifiedIdentity;
        }

        /// <summary>
        /// Copies the list and starts at index Count, so the item shows itself until the user steps
        /// through the stack.
        /// </summary>
        internal void SetAddendumStack(List<PageSetItem> pAddendumStack)
        {
            m_oAddendumStack = new List<PageSetItem>(pAddendumStack);
            m_nStackIndex = m_oAddendumStack.Count;
        }

        /// <summary>
        /// Reports the stack size, or 0 when there is no stack; it is not the current stack index.
        /// </summary>
        internal int DebugStackIndex
        {
            get
            {
                if (m_oAddendumStack == null) return (0);
                return (m_oAddendumStack.Count);
            }
        }

        /// <summary>
        /// Moves every stored rectangle and arrow point down by the given amount (up if negative)
        /// without a new layout, so hit tests and painting stay in step with the scroll.
        /// </summary>
        internal void UpdateScrollPosition(int pScrollPosition)
        {
            m_oThumbnailBox.Y += pScrollPosition;
            m_oSelectionBox.Y += pScrollPosition;
            m_oDocumentLabelBox.Y += pScrollPosition;
            m_oPageLabelBox.Y += pScrollPosition;
            m_oPageImageBox.Y += pScrollPosition;
            m_oStackPreviousForward.Y += pScrollPosition;
            m_oStackPreviousBack.Y += pScrollPosition;
            m_oStackPreviousForwardBox.Y += pScrollPosition;
            m_oStackPreviousBackBox.Y += pScrollPosition;
        }

        /// <summary>
        /// Lays out the item from the top-left of pThumbnailBox and returns it with the height
        /// filled in, so the caller can place the next item below it. pShowPageImage false gives a
        /// single-row list layout. Afterwards all stored boxes are set, and Paint and the hit tests
        /// use them.
        /// </summary>
        public Rectangle UpdatePosition(bool pShowDocumentLabel,
            Rectangle pThumbnailBox, bool pShowPageImage = true)
        {
            m_oThumbnailBox = pThumbnailBox;

            // A previous revision in Hide mode collapses to zero height with empty boxes, so it
            // takes no vertical space. Stack mode is excluded, because there such revisions stay
            // in the stack and are reached through the arrows.
            if (m_bIsPreviousRevision && 
                m_pPageSetBEXFile.PreviousRevisionActionValue == PageSetBEXFile.PreviousRevisionAction.Hide && 
                m_pPageSetBEXFile.AddendumActionValue != PageSetBEXFile.AddendumAction.Stack)
            {
                m_oThumbnailBox.Height = 0;
                m_oSelectionBox = Rectangle.Empty;
                m_oPageLabelBox = Rectangle.Empty;
                m_oDocumentLabelBox = Rectangle.Empty;
                m_oPageImageBox = Rectangle.Empty;
                return m_oThumbnailBox;
            }

            // Side margin of 25 px, scaled down in proportion below 250 px width: 200 px gives
            // 200/250 = 0.8, so the margin is 20 and the selection box is 160 wide.
            int nMargin = 25;
            if (m_oThumbnailBox.Width < 250)
            {                
                float fWidthFactor = m_oThumbnailBox.Width / 250f;
                nMargin = (int)(25f * fWidthFactor);
            }

            int nSelectionBoxWidth = m_oThumbnailBox.Width - nMargin * 2;
            int nPageLabelWidth = 0;

            // This measure only serves to get the label's line height; the page label box itself
            // is measured again below.
            Rectangle oLabelRectangle = GetIdealBounds(m_sPageLabel,
                1.0f, TFF_PAGE_LABEL, nSelectionBoxWidth, out m_bLabelTruncated);

            // Despite its name, this holds the label's height; it later sizes the stack arrows
            // and, in list mode, the row.
            nPageLabelWidth = oLabelRectangle.Height; // Beware of the switcheroo.

            float fDocumentScale = 0.8f;
            if(!pShowPageImage) fDocumentScale = 1.0f;

            // The document label is measured 6 px narrower than the selection box, and at 0.8
            // scale when the page image is drawn.
            m_oDocumentLabelBox = GetIdealBounds(DocumentLabel, fDocumentScale,
                TFF_DOCUMENT_AND_PAGE_LABEL, nSelectionBoxWidth - 6, out m_bDocumentLabelTruncated);

            if (pShowDocumentLabel)
            {
                if (PreferenceKeg.PageSetShowDocumentLabel)
                {
                    m_bDrawFileName = true;
                    // 8 extra pixels of padding under the document name when it is drawn.
                    m_oDocumentLabelBox.Height += 8;
                }
                else
                {
                    m_bDrawFileName = false;
                }

                // X is the bare margin, not offset by the thumbnail's X; Y leaves a 12 px top gap.
                m_oDocumentLabelBox.Location = new Point(nMargin,
                    m_oThumbnailBox.Y + 12);
            }
            else
            {
                m_bDrawFileName = false;
            }

            Page oPage = Page;
            // The page is scaled to 2 px less than the selection width. With selection width 250
            // and a page 500 wide, the factor is 0.496 and the display width is 248.
            float mDocumentShrinkFactor = (nSelectionBoxWidth - 2) / oPage.Width;
            float nImageDisplayWidth =
                oPage.Width * mDocumentShrinkFactor;

            float nImageDisplayHeight =
                oPage.Height * mDocumentShrinkFactor;

            // The image is centred horizontally in the thumbnail. With thumbnail width 300 and
            // image 248, the left edge is 26 px from the thumbnail's X. It sits under the document
            // label, plus 12 px when that label is shown.
            m_oPageImageBox = new Rectangle(
                (int)((m_oThumbnailBox.Width - nImageDisplayWidth) / 2) + m_oThumbnailBox.X,
                m_oThumbnailBox.Y + m_oDocumentLabelBox.Height +
                    (pShowDocumentLabel ? 12 : 0),
                        (int)nImageDisplayWidth,
                            (int)nImageDisplayHeight);

            if (pShowPageImage)
            {
                m_pPageSetItemImageCache.UpdateScale(
                    this, mDocumentShrinkFactor, m_oPageImageBox.Size);
            }
            else
            {
                // In list mode no thumbnail is drawn, but the cache is still scaled to a fixed 300
                // px width. A page 600 wide gets factor 0.5.
                mDocumentShrinkFactor = 300 / (float)oPage.Width;
                Size oScaledImageSize =
                    new Size((int)(oPage.Width * mDocumentShrinkFactor),
                        (int)(oPage.Height * mDocumentShrinkFactor));

                m_pPageSetItemImageCache.UpdateScale(
                    this, mDocumentShrinkFactor, oScaledImageSize);
            }

            if (!pShowPageImage)
            {
                // In list mode the image takes no height in the thumbnail total below; the list
                // branch later restores it for the cache.
                m_oPageImageBox.Height = 0;
            }

            if (pShowPageImage)
            {
                // In list mode the page label shrinks to 0.8 scale when the document label shares
                // the row.
                m_oPageLabelBox = GetIdealBounds(m_sPageLabel,
                    1.0f, TFF_PAGE_LABEL, nSelectionBoxWidth, out m_bLabelTruncated);
            }
            else
            {
                m_oPageLabelBox = GetIdealBounds(m_sPageLabel,
                    PreferenceKeg.PageSetShowDocumentLabel ? 0.8f : 1.0f,
                        TFF_PAGE_LABEL, nSelectionBoxWidth, out m_bLabelTruncated);
            }

            if (PreferenceKeg.PageSetShowPageLabel)
            {
                m_bDrawPageLabel = true;
            }
            else
            {
                m_bDrawPageLabel = false;
            }

            // Stays 0 unless the item is an addendum in Stack mode, where it takes the label line
            // height. The arrows and the list-mode row height come from it.
            int nStackPreviewHeight = 0;

            if (m_pPageSetBEXFile.AddendumActionValue == PageSetBEXFile.AddendumAction.Stack &&
                m_bIsAddendum)
            {
                nStackPreviewHeight = nPageLabelWidth;

                // Left arrow point: 4 px inside the left margin and vertically centred on the
                // label row under the image.
                m_oStackPreviousForward = new Point(nMargin + 4, m_oPageImageBox.Bottom + 4 +
                    nStackPreviewHeight / 2);

                m_oStackPreviousBack = new Point(m_oThumbnailBox.Width - nMargin - 4,
                    m_oPageImageBox.Bottom + 4 + nStackPreviewHeight / 2);

                float fScale = 1.0f;
                if (!pShowPageImage && PreferenceKeg.PageSetShowDocumentLabel)
                {
                    fScale = 0.8f;
                }

                // The label width is reduced by 30 px (16 + 14) so that the text leaves room for
                // the arrows on both sides.
                m_oPageLabelBox = GetIdealBounds(m_sPageLabel, fScale,
                    TFF_PAGE_LABEL, nSelectionBoxWidth - 16 - 14,
                            out m_bLabelTruncated);

                // Each arrow hit box is half the row height wide and one row high. The left box
                // starts at the left arrow point and the right box ends at the right arrow point.
                m_oStackPreviousBackBox = new Rectangle(
                    m_oStackPreviousForward.X, m_oPageImageBox.Bottom + 4,
                        nStackPreviewHeight / 2, nStackPreviewHeight);

                m_oStackPreviousForwardBox = new Rectangle(
                    m_oStackPreviousBack.X - nStackPreviewHeight / 2, 
                        m_oPageImageBox.Bottom + 4,
                            nStackPreviewHeight / 2, nStackPreviewHeight);
            }
            else
            {
                // Without a stack there are no arrows; the empty boxes contain no points, so the
                // arrow hit tests never match.
                m_oStackPreviousForward = Point.Empty;
                m_oStackPreviousBack = Point.Empty;
                m_oStackPreviousForwardBox = Rectangle.Empty;
                m_oStackPreviousBackBox = Rectangle.Empty;
            }

            // The page label is centred within the selection width and placed 4 px below the
            // image.
            m_oPageLabelBox.Location = new Point(
                ((nSelectionBoxWidth - m_oPageLabelBox.Width) / 2 + nMargin),
                    m_oPageImageBox.Bottom + 4);

            int nAdjustedDocumentLabelAreaHeight = pShowDocumentLabel ?
                12 : 0;

            // Total height = top gap (12 or 0) + document label + image + 4 + page label + 8. The
            // document label height counts even when that label is not shown.
            m_oThumbnailBox.Height = nAdjustedDocumentLabelAreaHeight +
                m_oDocumentLabelBox.Height + m_oPageImageBox.Height + 4 +
                    m_oPageLabelBox.Height + 8;

            // The selection box starts below the 12 px top gap and is 1 px wider than the computed
            // selection width.
            m_oSelectionBox = new Rectangle(nMargin,
                m_oThumbnailBox.Y + nAdjustedDocumentLabelAreaHeight,
                    nSelectionBoxWidth + 1,
                        m_oThumbnailBox.Height - nAdjustedDocumentLabelAreaHeight);

            // List mode: rebuilds the layout as one row with the document name on the left and the
            // page label on the right, each 15 px in from the selection edges. The row height is
            // nStackPreviewHeight + 8.
            if (!pShowPageImage)
            {
                m_oDocumentLabelBox.X = nMargin + 15;
                // Both labels share a Y 4 px below the selection top. The page label gets another
                // 4 px at the end of this block, which Paint takes back off.
                m_oDocumentLabelBox.Y = m_oPageLabelBox.Y =
                    m_oSelectionBox.Y + 4;
                m_oDocumentLabelBox.Height = nStackPreviewHeight;
                m_oPageLabelBox.X = nMargin + nSelectionBoxWidth -
                    m_oPageLabelBox.Width - 15;
                m_oPageLabelBox.Height = nStackPreviewHeight;

                m_oSelectionBox.Height = (nStackPreviewHeight + 8);

                // The image height is restored to the scaled page height; the thumbnail height
                // below no longer includes it.
                m_oPageImageBox.Height = (int)(nImageDisplayHeight);

                m_oThumbnailBox.Height = m_oSelectionBox.Height +
                    nAdjustedDocumentLabelAreaHeight;

                if (m_pPageSetBEXFile.AddendumActionValue == PageSetBEXFile.AddendumAction.Stack &&
                    m_bIsAddendum)
                {
                    // In list mode the arrows and their hit boxes move to the row's vertical
                    // centre and top.
                    m_oStackPreviousForward.Y = m_oSelectionBox.Top +
                        m_oSelectionBox.Height / 2;
                    m_oStackPreviousBack.Y = m_oSelectionBox.Top +
                        m_oSelectionBox.Height / 2;
                    m_oStackPreviousForwardBox.Y = m_oSelectionBox.Top;
                    m_oStackPreviousBackBox.Y = m_oSelectionBox.Top;
                }
                // With only one label shown, that label is stretched from the document label's
                // left edge to the page label's right edge.
                if (!PreferenceKeg.PageSetShowDocumentLabel)
                {
                    m_oPageLabelBox = new Rectangle(m_oDocumentLabelBox.Left,
                        m_oPageLabelBox.Top, m_oPageLabelBox.Right - m_oDocumentLabelBox.Left,
                        nStackPreviewHeight);
                }
                else if (!PreferenceKeg.PageSetShowPageLabel)
                {
                    m_oDocumentLabelBox = new Rectangle(m_oDocumentLabelBox.Left,
                        m_oPageLabelBox.Top, m_oPageLabelBox.Right - m_oDocumentLabelBox.Left,
                        m_oDocumentLabelBox.Height);
                }
                else
                {
                    // Room left for both labels once 30 px of arrow space is taken from the
                    // selection width.
                    int nLabelRegionWidth = m_oSelectionBox.Width - 14 - 16;

                    if (m_oDocumentLabelBox.IntersectsWith(m_oPageLabelBox))
                    {
                        // Overlap is resolved from the width difference. With region 171 (half
                        // 85), a document label of 150 and a page label of 40, the difference is
                        // 110. The document label shrinks to 40, which is under 85, so the page
                        // label moves 110 px left and grows to 150. When the shrunk width is half
                        // the region or more, both labels get half the region.
                        int nOverlappingWidth = Math.Abs(m_oDocumentLabelBox.Width -
                            m_oPageLabelBox.Width);

                        if (m_oDocumentLabelBox.Width > m_oPageLabelBox.Width)
                        {
                            m_oDocumentLabelBox.Width -= nOverlappingWidth;
                            if (m_oDocumentLabelBox.Width < nLabelRegionWidth / 2)
                            {
                                m_oPageLabelBox.X -= nOverlappingWidth;
                                m_oPageLabelBox.Width += nOverlappingWidth;
                            }
                            else
                            {
                                m_oDocumentLabelBox.Width = nLabelRegionWidth / 2;
                                m_oPageLabelBox.X = m_oDocumentLabelBox.Right;
                                m_oPageLabelBox.Width = nLabelRegionWidth / 2;
                            }
                        }
                        else
                        {
                            m_oDocumentLabelBox.Width += nOverlappingWidth;
                            if (m_oDocumentLabelBox.Width < nLabelRegionWidth / 2)
                            {
                                m_oPageLabelBox.X += nOverlappingWidth;
                                m_oPageLabelBox.Width -= nOverlappingWidth;
                            }
                            else
                            {
                                m_oDocumentLabelBox.Width = nLabelRegionWidth / 2;
                                m_oPageLabelBox.X = m_oDocumentLabelBox.Right;
                                m_oPageLabelBox.Width = nLabelRegionWidth / 2;
                            }
                        }
                    }

                    // A page label pushed past 15 px from the selection's left edge is put back
                    // there and given the whole label region.
                    if (m_oPageLabelBox.Left < m_oSelectionBox.Left + 7 + 8)
                    {
                        m_oPageLabelBox.X = m_oSelectionBox.Left + 7 + 8;
                        m_oPageLabelBox.Width = nLabelRegionWidth;
                    }
                }

                // Matched by the Y -= 4 in Paint, so the page label is drawn at the same row as
                // the document label.
                m_oPageLabelBox.Y += 4;
            }

            return m_oThumbnailBox;
        }

        /// <summary>
        /// Draws the item at its stored layout minus nScrollPosition and returns at once when the
        /// item is outside the clip rectangle. Order matters: background, then stack images and
        /// arrows, then the labels, the dirty marker and the list-mode cross-out line on top.
        /// </summary>
        internal void Paint(PaintEventArgs e, Font pTextFont, int nScrollPosition,
            bool pDrawFindHighlights, bool pShowPageImage)
        {
            PageSetItem pDisplayItem = this;

            Rectangle oThumbnailRect = m_oThumbnailBox;
            oThumbnailRect.Offset(0, -nScrollPosition);

            if (!e.ClipRectangle.IntersectsWith(oThumbnailRect)) return;

            Rectangle oSelectionRect = m_oSelectionBox;
            oSelectionRect.Offset(0, -nScrollPosition);

            if (pShowPageImage)
            {
                e.Graphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushControlDark, oSelectionRect);
            }
            else
            {
                // In list mode the selection look follows the current stack member when one is
                // shown rather than the item itself.
                bool bSelected = m_bSelected;
                if (m_pPageSetBEXFile.AddendumActionValue == PageSetBEXFile.AddendumAction.Stack &&
                    m_oAddendumStack != null && m_oAddendumStack.Count > 0 &&
                        m_nStackIndex < m_oAddendumStack.Count)
                {
                    bSelected = m_oAddendumStack[m_nStackIndex].Selected;
                }

                if (m_bIsMouseOver)
                {
                    // The hover fill is 1 px wider on each side and 1 px shorter at top and
                    // bottom; the inflate is undone right after so later drawing uses the original
                    // rectangle.
                    oSelectionRect.Inflate(1, -1);
                    e.Graphics.FillRectangle(ColorUtil.BB_BLUE10_BRUSH, oSelectionRect);
                    oSelectionRect.Inflate(-1, 1);
                }
                else if (bSelected)
                {
                    e.Graphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushControlDark, oSelectionRect);

                    // A 2 px border straddles its rectangle, so the rectangle is shrunk 1 px
                    // vertically first to keep the border's top and bottom lines in the row.
                    Pen pSelectedPen = new Pen(ColorUtil.BB_BLUE10, 2.0f);
                    oSelectionRect.Inflate(0, -1);
                    e.Graphics.DrawRectangle(pSelectedPen, oSelectionRect);
                    oSelectionRect.Inflate(0, 1);
                    pSelectedPen.Dispose();
                }
                else
                {
                    e.Graphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushControlDark, oSelectionRect);

                    // The orange outline marks an addendum in Highlight mode, and only when the
                    // item is not hovered, not selected and not a previous revision.
                    if (!m_bIsPreviousRevision && m_bIsAddendum &&
                        m_pPageSetBEXFile.AddendumActionValue == PageSetBEXFile.AddendumAction.Highlight)
                    {
                        Pen pHighlightPen = new Pen(ColorUtil.BB_ORANGE, 2.0f);
                        oSelectionRect.Inflate(0, -1);
                        e.Graphics.DrawRectangle(pHighlightPen, oSelectionRect);
                        oSelectionRect.Inflate(0, 1);
                        pHighlightPen.Dispose();
                    }
                }

                if (pDrawFindHighlights)
                {
                    Pen pMatchHighlightPen = new Pen(ColorUtil.BB_COLOR_TABLE.ForeColor, 1.0f);
                    pMatchHighlightPen.DashPattern = new float[] { 1.0f, 1.0f };

                    oSelectionRect.Inflate(2, -1);
                    e.Graphics.DrawLine(pMatchHighlightPen,
                        new Point(oSelectionRect.Left, oSelectionRect.Top + 1),
                            new Point(oSelectionRect.Left, oSelectionRect.Bottom));
                    oSelectionRect.Inflate(-2, 1);

                    pMatchHighlightPen.Dispose();
                }
            }

            if (m_pPageSetBEXFile.AddendumActionValue == PageSetBEXFile.AddendumAction.Stack &&
                m_oAddendumStack != null && m_oAddendumStack.Count > 0)
            {
                if (m_nStackIndex < m_oAddendumStack.Count)
                {
                    // Labels and the front image come from the current stack member. At index
                    // Count, pDisplayItem stays as this item.
                    pDisplayItem = m_oAddendumStack[m_nStackIndex];
                }

                if (pShowPageImage)
                {
                    if (m_nStackIndex > 0)
                    {
                        // Neighbours are drawn first, 10 px left and right, so the current image
                        // drawn last covers them and they show as edges behind it.
                        m_oAddendumStack[m_nStackIndex - 1].PaintAddendumPageImage(
                            e, -10, nScrollPosition, false);
                    }

                    if (m_nStackIndex < m_oAddendumStack.Count - 1)
                    {
                        m_oAddendumStack[m_nStackIndex + 1].PaintAddendumPageImage(
                            e, 10, nScrollPosition, false);
                    }
                    else if (m_nStackIndex < m_oAddendumStack.Count)
                    {
                        // When the last stack member is current, the item itself is the next one,
                        // so it is drawn as the right-hand neighbour.
                        PaintAddendumPageImage(e, 10, nScrollPosition, false);
                    }

                    pDisplayItem.PaintAddendumPageImage(e, 0, nScrollPosition, pDrawFindHighlights);
                }

                // A left triangle is drawn only when the index can still go down.
                if (m_nStackIndex > 0)
                {
                    Color oBackColor;
                    if (pShowPageImage)
                    {
                        oBackColor = m_bBackMouseOver ? ColorUtil.BB_ORANGE : ColorUtil.BB_BLUE10;
                    }
                    else
                    {
                        oBackColor = m_bBackMouseOver ? ColorUtil.BB_ORANGE :
                            m_bIsMouseOver ? ColorUtil.BB_COLOR_TABLE.ControlDark : ColorUtil.BB_BLUE10;
                    }

                    Point oBackPoint = new Point(m_oStackPreviousForward.X,
                        m_oStackPreviousForward.Y - nScrollPosition);

                    DrawingUtil.DrawTriangle(e.Graphics, oBackColor,
                        TriangleDirectionEnu.Left, oBackPoint, 7);
                }

                // A right triangle is drawn while the index is below Count, meaning a stack member
                // rather than the item itself is showing.
                if (m_nStackIndex < m_oAddendumStack.Count)
                {
                    Color oNextColor;
                    if (pShowPageImage)
                    {
                        oNextColor = m_bNextMouseOver ? ColorUtil.BB_ORANGE : ColorUtil.BB_BLUE10;
                    }
                    else
                    {
                        oNextColor = m_bNextMouseOver ? ColorUtil.BB_ORANGE :
                            m_bIsMouseOver ? ColorUtil.BB_COLOR_TABLE.ControlDark : ColorUtil.BB_BLUE10;
                    }

                    Point oNextPoint = new Point(m_oStackPreviousBack.X,
                        m_oStackPreviousBack.Y - nScrollPosition);

                    DrawingUtil.DrawTriangle(e.Graphics, oNextColor,
                        TriangleDirectionEnu.Right, oNextPoint, 7);
                }
            }
            else if (pShowPageImage)
            {
                PaintAddendumPageImage(e, 0, nScrollPosition, pDrawFindHighlights);
            }

            Color oTextColor = ColorUtil.BB_COLOR_TABLE.ForeColor;

            // In list mode with GrayOut, the text is drawn half-transparent for a previous
            // revision or while a stack member rather than the item itself is shown.
            if (!pShowPageImage && m_pPageSetBEXFile.PreviousRevisionActionValue ==
                PageSetBEXFile.PreviousRevisionAction.GrayOut)
            {
                if (m_bIsPreviousRevision)
                {
                    oTextColor = Color.FromArgb(128, 108, 98, 100);
                }
                else if (m_pPageSetBEXFile.AddendumActionValue == PageSetBEXFile.AddendumAction.Stack &&
                    m_oAddendumStack != null && m_oAddendumStack.Count > 0 &&
                        m_nStackIndex < m_oAddendumStack.Count)
                {
                    oTextColor = Color.FromArgb(128, 108, 98, 100);
                }
            }

            // The page label box comes from the displayed item's layout; the document label box
            // always comes from this item.
            Rectangle oPageLabelRect = pDisplayItem.m_oPageLabelBox;
            Rectangle oDocumentLabelRect = m_oDocumentLabelBox;

            // If the two labels still overlap when drawn, the span from the document label's left
            // edge to the page label's right edge is split into equal halves.
            if (!pShowPageImage && DrawFileName && DrawPageLabel &&
                oPageLabelRect.IntersectsWith(oDocumentLabelRect))
            {
                int nLabelRegionWidth = oPageLabelRect.Right - oDocumentLabelRect.Left;
                oDocumentLabelRect.Width = nLabelRegionWidth / 2;
                oPageLabelRect.X = oDocumentLabelRect.Right;
                oPageLabelRect.Width = oDocumentLabelRect.Width;
            }

            if (DrawFileName)
            {
                float fScale = 0.8f;
                if (!pShowPageImage)
                {
                    fScale = 1.0f;
                }

                // A new font is made at the scale used in layout (0.8 beside an image, 1.0 in list
                // mode) and disposed after drawing.
                Font oDocumentLabelFont = new Font(pTextFont.FontFamily,
                    pTextFont.Size * fScale);

                oDocumentLabelRect.Offset(0, -nScrollPosition);
                TextRenderer.DrawText(e.Graphics,
                    pDisplayItem.DocumentLabel, oDocumentLabelFont, oDocumentLabelRect,
                        oTextColor,
                            pShowPageImage ? TFF_DOCUMENT_AND_PAGE_LABEL : TFF_STACKED_PAGE_LABEL);

                oDocumentLabelFont.Dispose();

                // An asterisk marks a document with unsaved changes. It goes in a 12 px box at the
                // selection's right edge, 10 px further left in list mode to clear the right
                // arrow.
                Document pDocument = GetDocument(true);
                if (pDocument != null && pDocument.IsDirty)
                {
                    Rectangle oDirtyRect = new Rectangle(oSelectionRect.Right - 12,
                        oDocumentLabelRect.Y, 12, oDocumentLabelRect.Height);

                    if (!pShowPageImage)
                    {
                        oDirtyRect.X -= 10;
                    }

                    TextRenderer.DrawText(e.Graphics,
                        "*", pTextFont, oDirtyRect, oTextColor,
                        pShowPageImage ? TFF_DOCUMENT_AND_PAGE_LABEL : TFF_STACKED_PAGE_LABEL);
                }
            }

            if (DrawPageLabel)
            {
                // Undoes the 4 px added in list-mode layout. With an image the 5 px offset below
                // puts the label 1 px below its layout position.
                oPageLabelRect.Y -= 4;
                oPageLabelRect.Offset(0, -nScrollPosition);
                TextFormatFlags pFormatFlags = TFF_PAGE_LABEL;

                if (!pShowPageImage)
                {
                    // In list mode the page label is right-aligned when the document name shares
                    // its row, and left-aligned when it is alone.
                    if (PreferenceKeg.PageSetShowDocumentLabel)
                    {
                        pFormatFlags = TFF_DOCUMENT_LABEL;
                    }
                    else
                    {
                        pFormatFlags = TFF_STACKED_PAGE_LABEL;
                    }
                }
                else
                {
                    oPageLabelRect.Offset(0, 5);
                }

                float fScale = 1.0f;
                if (!pShowPageImage && PreferenceKeg.PageSetShowDocumentLabel)
                {
                    fScale = 0.8f;
                }

                Font oPageLabelFont = new Font(pTextFont.FontFamily,
                    pTextFont.Size * fScale);

                TextRenderer.DrawText(e.Graphics,
                    pDisplayItem.PageLabel, oPageLabelFont, oPageLabelRect,
                        oTextColor, pFormatFlags);

                oPageLabelFont.Dispose();
            }

            // In list mode with CrossOut, a red line runs through the row's middle, 14 px in from
            // each side. It appears for a previous revision, or when the current stack member is
            // one.
            if (!pShowPageImage && m_pPageSetBEXFile.PreviousRevisionActionValue ==
                PageSetBEXFile.PreviousRevisionAction.CrossOut)
            {
                Pen pCrossoutPen = new Pen(Color.Red, 1.0f);

                if (m_bIsPreviousRevision)
                {
                    e.Graphics.DrawLine(pCrossoutPen,
                        oSelectionRect.Left + 14, oSelectionRect.Top + oSelectionRect.Height / 2,
                        oSelectionRect.Right - 14, oSelectionRect.Top + oSelectionRect.Height / 2);
                }
                else if (m_pPageSetBEXFile.AddendumActionValue ==
                    PageSetBEXFile.AddendumAction.Stack && m_oAddendumStack != null &&
                        m_oAddendumStack.Count > 0 && m_nStackIndex < m_oAddendumStack.Count)
                {
                    PageSetItem pPreviousRevision = m_oAddendumStack[m_nStackIndex];

                    if (pPreviousRevision.IsPreviousRevision)
                    {
                        e.Graphics.DrawLine(pCrossoutPen,
                            oSelectionRect.Left + 14, oSelectionRect.Top + oSelectionRect.Height / 2,
                            oSelectionRect.Right - 14, oSelectionRect.Top + oSelectionRect.Height / 2);
                    }
                }

                pCrossoutPen.Dispose();
            }
        }

        /// <summary>
        /// Draws this item's image at its layout position, shifted right by nDepthX (negative for
        /// left) for stacked neighbours. The overlays go on in order: revision marking, addendum
        /// highlight, border, then the find-match frame.
        /// </summary>
        private void PaintAddendumPageImage(PaintEventArgs e, int nDepthX,
            int nScrollPosition, bool pDrawFindHighlights)
        {
            Rectangle oImageRect = m_oPageImageBox;
            oImageRect.Offset(nDepthX, -nScrollPosition);

            m_pPageSetItemImageCache.PaintImage(e.Graphics, oImageRect);

            if (m_bIsPreviousRevision)
            {
                switch (m_pPageSetBEXFile.PreviousRevisionActionValue)
                {
                    case PageSetBEXFile.PreviousRevisionAction.CrossOut:
                    {
                        // Antialiasing is turned on only for the diagonal cross and then set back
                        // to None afterwards, not to whatever mode was active before.
                        e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                        Pen pCrossOutPen = new Pen(Color.Red, 2.0f);

                        e.Graphics.DrawLine(pCrossOutPen,
                            oImageRect.Left, oImageRect.Top,
                                oImageRect.Right, oImageRect.Bottom);

                        e.Graphics.DrawLine(pCrossOutPen,
                            oImageRect.Left, oImageRect.Bottom,
                                oImageRect.Right, oImageRect.Top);

                        pCrossOutPen.Dispose();
                        e.Graphics.SmoothingMode = SmoothingMode.None;
                    }
                    break;

                    // Hide shares the gray-out overlay, because hidden revisions still show here
                    // in Stack mode.
                    case PageSetBEXFile.PreviousRevisionAction.Hide:
                    case PageSetBEXFile.PreviousRevisionAction.GrayOut:
                    {
                        SolidBrush pGrayOutBrush = 
                            new SolidBrush(Color.FromArgb(128, 108, 98, 100));

                        e.Graphics.FillRectangle(pGrayOutBrush, oImageRect);

                        pGrayOutBrush.Dispose();
                    }
                    break;
                }
            }

            if (!m_bIsPreviousRevision && m_bIsAddendum &&
                m_pPageSetBEXFile.AddendumActionValue == PageSetBEXFile.AddendumAction.Highlight)
            {
                // The 4 px orange frame is drawn 2 px outside the image; the rectangle is shrunk
                // back so the border below sits on the image edge.
                Pen pHighlightPen = new Pen(ColorUtil.BB_ORANGE, 4.0f);
                oImageRect.Inflate(2, 2);
                e.Graphics.DrawRectangle(pHighlightPen, oImageRect);
                pHighlightPen.Dispose();
                oImageRect.Inflate(-2, -2);
            }

            Color pThumbnailBorderColor;

            if (!m_bSelected)
            {
                pThumbnailBorderColor = Color.FromArgb(120, 120, 120);
            }
            else
            {
                pThumbnailBorderColor = ColorUtil.BB_BLUE10;
            }

            // Selected images get a 3 px blue border, others a 1 px gray one.
            Pen pThumbnailBorderPen = new Pen(pThumbnailBorderColor,
                m_bSelected ? 3 : 1);

            e.Graphics.DrawRectangle(pThumbnailBorderPen, oImageRect);
            pThumbnailBorderPen.Dispose();

            if (pDrawFindHighlights)
            {
                Pen pMatchHighlightPen = new Pen(ColorUtil.BB_COLOR_TABLE.ForeColor, 1.0f);
                pMatchHighlightPen.DashPattern = new float[] { 1.0f, 1.0f };

                Rectangle oMatchHighlightRect = oImageRect;
                // The dotted find-match frame sits 3 px outside the image.
                oMatchHighlightRect.Inflate(3, 3);

                e.Graphics.DrawRectangle(pMatchHighlightPen, oMatchHighlightRect);
                pMatchHighlightPen.Dispose();
            }
        }

        /// <summary>
        /// Returns true when the press landed on a stack arrow, even at the end of the range where
        /// the index does not change, so the caller can treat the press as used. The index stays
        /// between 0 and Count; previous revisions ignore presses in Stack mode.
        /// </summary>
        internal bool OnMouseDown(Point pMouseLocation)
        {
            if (m_pPageSetBEXFile.AddendumActionValue ==
                PageSetBEXFile.AddendumAction.Stack)
            {
                if (m_bIsPreviousRevision) return (false);

                if (m_oAddendumStack != null)
                {
                    if(m_oStackPreviousBackBox.Contains(pMouseLocation))
                    {
                        if (m_nStackIndex > 0) m_nStackIndex--;
                        return (true);
                    }
                    else if(m_oStackPreviousForwardBox.Contains(pMouseLocation))
                    {
                        if (m_nStackIndex < m_oAddendumStack.Count) m_nStackIndex++;
                        return (true);
                    }
                }
            }

            return (false);
        }

        /// <summary>
        /// Returns the item under the point. For an addendum showing a stack member, only that
        /// member's own selection box counts, and a miss returns null without testing this item's
        /// box. Previous revisions return null in Stack mode.
        /// </summary>
        internal PageSetItem OnMouseClick(Point pMouseLocation)
        {
            if (m_pPageSetBEXFile.AddendumActionValue ==
                PageSetBEXFile.AddendumAction.Stack)
            {
                if (m_bIsPreviousRevision) return (null);

                if (m_oAddendumStack != null)
                {
                    if (m_bIsAddendum && m_nStackIndex < m_oAddendumStack.Count)
                    {
                        PageSetItem pAddendumItem = m_oAddendumStack[m_nStackIndex];
                        if (pAddendumItem.m_oSelectionBox.Contains(pMouseLocation))
                        {
                            return pAddendumItem;
                        }

                        return null;
                    }
                }
            }

            if (m_oSelectionBox.Contains(pMouseLocation))
            {
                return this;
            }

            return null;
        }

        /// <summary>
        /// Selects and returns the item under the point, or null. A multi-select click toggles; a
        /// plain click selects the hit item and clears the others this item knows about. A plain
        /// click that misses clears this item's selection.
        /// </summary>
        internal PageSetItem OnSingleSelect(Point pMouseLocation, bool pIsMultiSelect)
        {
            if (m_pPageSetBEXFile.AddendumActionValue ==
                PageSetBEXFile.AddendumAction.Stack)
            {
                if (m_bIsPreviousRevision) return (null);

                if (m_oAddendumStack != null)
                {
                    if (m_bIsAddendum && m_nStackIndex < m_oAddendumStack.Count)
                    {
                        PageSetItem pAddendumItem = m_oAddendumStack[m_nStackIndex];

                        if (pAddendumItem.m_oSelectionBox.Contains(pMouseLocation))
                        {
                            if (pIsMultiSelect)
                            {
                                pAddendumItem.Selected = !pAddendumItem.Selected;
                            }
                            else
                            {
                                pAddendumItem.Selected = true;
                            }

                            if (!pIsMultiSelect)
                            {
                                // A plain click on a stack member clears every other stack member
                                // and this item, so only one selection stays in the stack.
                                foreach (PageSetItem pStackMember in m_oAddendumStack)
                                {
                                    if (pStackMember != pAddendumItem)
                                    {
                                        pStackMember.Selected = false;
                                    }
                                }

                                m_bSelected = false;
                            }

                            return pAddendumItem;
                        }

                        return null;
                    }
                    else
                    {
                        // While the item itself is showing, a plain click clears every stack
                        // member before this item is tested.
                        if (!pIsMultiSelect)
                        {
                            foreach (PageSetItem pStackMember in m_oAddendumStack)
                            {
                                pStackMember.Selected = false;
                            }
                        }
                    }
                }
            }

            if (m_oSelectionBox.Contains(pMouseLocation))
            {
                if (pIsMultiSelect)
                {
                    m_bSelected = !m_bSelected;
                }
                else
                {
                    m_bSelected = true;
                }

                return this;
            }

            if (!pIsMultiSelect)
            {
                m_bSelected = false;
            }

            return null;
        }

        /// <summary>
        /// Returns true when the item is hovered or either arrow's hover state changed. It still
        /// returns true on later moves inside the item, not only on changes.
        /// </summary>
        internal bool UpdateMouseOver(Point pMouseLocation)
        {
            bool bWasBackMouseOver = m_bBackMouseOver;
            bool bWasNextMouseOver = m_bNextMouseOver;

            if (m_bIsAddendum &&
                m_pPageSetBEXFile.AddendumActionValue ==
                    PageSetBEXFile.AddendumAction.Stack)
            {
                // Arrow hover is tracked only for addenda in Stack mode; all others are reset to
                // false.
                m_bBackMouseOver =
                    m_oStackPreviousBackBox.Contains(pMouseLocation);

                m_bNextMouseOver =
                    m_oStackPreviousForwardBox.Contains(pMouseLocation);
            }
            else
            {
                m_bBackMouseOver = false;
                m_bNextMouseOver = false;
            }

            m_bIsMouseOver = false;
            // Whole-item hover exists only when thumbnails are off; a previewed item always counts
            // as hovered.
            if (!this.PageSetBEXFile.ShowPageThumbnails)
            {
                m_bIsMouseOver = m_oSelectionBox.Contains(pMouseLocation) || m_bIsPreviewed;
            }

            return (m_bIsMouseOver || bWasBackMouseOver != m_bBackMouseOver ||
                bWasNextMouseOver != m_bNextMouseOver);
        }

        /// <summary>
        /// Moves one step toward index 0 and returns false once there.
        /// </summary>
        internal bool StackPrevious()
        {
            if (m_oAddendumStack != null && m_nStackIndex > 0)
            {
                m_nStackIndex--;
                return (true);
            }

            return (false);
        }

        /// <summary>
        /// Moves one step toward Count, where the item itself is shown, and returns false once
        /// there.
        /// </summary>
        internal bool StackNext()
        {
            if (m_oAddendumStack != null && m_nStackIndex < m_oAddendumStack.Count)
            {
                m_nStackIndex++;
                return (true);
            }

            return (false);
        }

        /// <summary>
        /// Makes the given item current: this item selects index Count, a stack member selects its
        /// own index. Any other item, or having no stack, leaves the index as it is.
        /// </summary>
        internal void SetStackCurrent(PageSetItem pPageSetItem)
        {
            if (m_oAddendumStack != null)
            {
                if (pPageSetItem == this)
                {
                    m_nStackIndex = m_oAddendumStack.Count;
                    return;
                }

                int nStackIndex = m_oAddendumStack.IndexOf(pPageSetItem);

                if (nStackIndex > -1)
                {
                    m_nStackIndex = nStackIndex;
                    return;
                }
            }
        }

        public PageSetItem CurrentStackItem
        {
            get
            {
                // Returns this item at index Count or with no stack, otherwise the stack member at
                // the index.
                if (m_oAddendumStack == null || m_oAddendumStack.Count == m_nStackIndex) 
                    return (this);

                return (m_oAddendumStack[m_nStackIndex]);
            }
        }

        /// <summary>
        /// Builds a file name from hex hashes of the folder and of the file name, the folder path's
        /// length in hex, and the decimal page index. A 7-character folder and page 3 give
        /// "&lt;hash&gt;-7-&lt;hash&gt;-3.bxc".
        /// </summary>
        public string TempImageFileName
        {
            get
            {
                string sEnclosingFolderName = IO.Path.GetDirectoryName(m_sDocumentFileName);
                string sOriginalFileName = IO.Path.GetFileNameWithoutExtension(m_sDocumentFileName);

                StringBuilder oBldr = new StringBuilder();
                oBldr.Append(StringUtil.GetHashCode(sEnclosingFolderName).ToString("X"));
                oBldr.Append('-');
                oBldr.Append(sEnclosingFolderName.Length.ToString("X"));
                oBldr.Append('-');
                oBldr.Append(StringUtil.GetHashCode(sOriginalFileName).ToString("X"));
                oBldr.Append('-');
                oBldr.Append(m_nPageIndex.ToString());
                oBldr.Append(".bxc");

                return (oBldr.ToString());
            }
        }

        #endregion
        // --------------------------------------------------------------------------------------------------------

        // --------------------------------------------------------------------------------------------------------
        #region Private Methods

        private Rectangle GetIdealBounds(string sDocumentLabel,
            float fScale, TextFormatFlags pFormatFlags,
                int nPageSetBoxWidth, out bool bTextWillBeTruncated)
        {
            // Measures one line of text in a box of the given width and returns a rectangle at
            // (0,0) with the measured height; callers set the position. A scaled copy of the page
            // set's font is made only when fScale is not 1, and only that copy is disposed.
            Font oPageLabelFont = m_pPageSetBEXFile.GetTextFont();
            if (fScale != 1.0)
            {
                oPageLabelFont = new Font(oPageLabelFont.FontFamily,
                    fScale * oPageLabelFont.Size);
            }

            Rectangle oBounds = Rectangle.Empty;
            bTextWillBeTruncated = false;

            Size pPageLabelSize = Size.Empty;
            // Empty or null text is measured as "8888", so a missing label still gets a normal
            // line height.
            if (String.IsNullOrEmpty(sDocumentLabel))
            {
                // Both formats passed in here include WordEllipsis, so the XOR removes it and the
                // full width of the text is measured rather than a shortened one.
                pPageLabelSize = TextRenderer.MeasureText(
                    "8888", oPageLabelFont,
                    new Size(nPageSetBoxWidth, int.MaxValue),
                        pFormatFlags ^ TextFormatFlags.WordEllipsis);
            }
            else
            {
                pPageLabelSize = TextRenderer.MeasureText(
                    sDocumentLabel, oPageLabelFont,
                        new Size(nPageSetBoxWidth, int.MaxValue),
                            pFormatFlags ^ TextFormatFlags.WordEllipsis);
            }

            // Too-wide text is capped at the box width and flagged; too-narrow text is widened to
            // the minimum from InitializeTextFont; otherwise the measured width is used.
            if (pPageLabelSize.Width > nPageSetBoxWidth)
            {
                bTextWillBeTruncated = true;
                oBounds.Width = nPageSetBoxWidth;
            }
            else if (pPageLabelSize.Width < s_oMinimumLabelSize.Width)
            {
                oBounds.Width = s_oMinimumLabelSize.Width;
            }
            else
            {
                oBounds.Width = pPageLabelSize.Width;
            }

            oBounds.Height = pPageLabelSize.Height;

            if (fScale != 1.0)
            {
                oPageLabelFont.Dispose();
            }

            return (oBounds);
        }

        #endregion
        // --------------------------------------------------------------------------------------------------------

        // --------------------------------------------------------------------------------------------------------
        #region IComparable implementation

        public int CompareTo(PageSetItem pOther)
        {
            // The multiplier flips every comparison for descending sorts. A SortType not listed
            // keeps the ascending alphanumeric defaults.
            int nMultiplier = +1;
            bool bIsNumeric = false;

            switch (m_pPageSetBEXFile.SortType)
            {
                case PageSetBEXFile.PageSortType.AlphaNumericAscending:
                    nMultiplier = 1; break;
                case PageSetBEXFile.PageSortType.AlphaNumericDescending:
                    nMultiplier = -1; break;
                case PageSetBEXFile.PageSortType.NumericAscending:
                    nMultiplier = 1; bIsNumeric = true; break;
                case PageSetBEXFile.PageSortType.NumericDescending:
                    nMultiplier = -1; bIsNumeric = true; break;
            }

            // A null item comes last in ascending order and first in descending order.
            if (pOther == null) return (-1 * nMultiplier);

            int nResult = 0;
            int nResult2 = 0;

            if (!bIsNumeric)
            {
                // The file identity is the first sort key when both items have one; SortBy only
                // decides ties or items without an identity.
                if (!String.IsNullOrEmpty(m_sFileIdentity) &&
                    !String.IsNullOrEmpty(pOther.m_sFileIdentity))
                {
                    // String.Compare here uses the current culture's rules.
                    nResult = String.Compare(m_sFileIdentity,
                        pOther.m_sFileIdentity) * nMultiplier;
                }

                if (nResult == 0)
                {
                    switch (m_pPageSetBEXFile.SortBy)
                    {
                        case PageSetBEXFile.PageSortBy.PageLabelOnly:
                            // First compare this file's actual page label with the other file's
                            // actual page label.  This should be the most common case too.
                            nResult = PageLabel.CompareTo(pOther.PageLabel) * nMultiplier;
                            if (nResult != 0) break;

                            // If the labels of each page in either file are the same then
                            // try to sort based on the file name.
                            nResult = DocumentLabel.CompareTo(pOther.DocumentLabel) * nMultiplier;
                            if (nResult != 0) break;

                            // If the files in each page are also, somehow, the same
                            // then just compare the page indexes.  This should never
                            // happen since some page in only one file can't have the
                            // same label, but we're just being safe.
                            nResult =
                                m_nPageIndex.CompareTo(pOther.m_nPageIndex) *
                                    nMultiplier;
                            break;

                        case PageSetBEXFile.PageSortBy.FileNamePageLabel:
                            // First compare the file name labels which should be 
                            // the most common case.
                            nResult =
                                DocumentLabel.CompareTo(pOther.DocumentLabel) *
                                    nMultiplier;

                            if (nResult != 0) break;

                            // If the files are also, somehow, the same then compare
                            // the page labels of each file.
                            nResult =
                                PageLabel.CompareTo(pOther.PageLabel) *
                                    nMultiplier;
                            break;

                        case PageSetBEXFile.PageSortBy.FileNamePageIndex:
                            // First compare the file name labels which should be 
                            // the most common case.
                            nResult =
                                DocumentLabel.CompareTo(pOther.DocumentLabel) *
                                    nMultiplier;

                            if (nResult != 0)
                            {
                                break;
                            }

                            // If the files are also, somehow, the same then compare
                            // the page indexes.
                            nResult =
                                m_nPageIndex.CompareTo(
                                    pOther.m_nPageIndex) * nMultiplier;
                            break;
                    }
                }
            }
            else
            {
                if (!String.IsNullOrEmpty(m_sFileIdentity) &&
                    !String.IsNullOrEmpty(pOther.m_sFileIdentity))
                {
                    // Numeric sorts compare identities and labels with PDFUtil.NumericCompareTo. A
                    // difference in identity ends the comparison at once.
                    nResult =
                        PDF.Util.PDFUtil.NumericCompareTo(
                            m_sFileIdentity,
                                pOther.m_sFileIdentity) * nMultiplier;
                }

                if (nResult != 0) return (nResult);

                switch (m_pPageSetBEXFile.SortBy)
                {
                    case PageSetBEXFile.PageSortBy.PageLabelOnly:
                        // First compare this file's actual page label with the 
                        // other file's actual page label.
                        nResult2 =
                            PDF.Util.PDFUtil.NumericCompareTo(
                                PageLabel,
                                    pOther.PageLabel);

                        if (nResult2 == 0)
                        {
                            // If the labels of each page in either file are the same then
                            // try to sort based on the file name.
                            nResult2 =
                                PDF.Util.PDFUtil.NumericCompareTo(
                                    DocumentLabel,
                                        pOther.DocumentLabel);

                            nResult = nResult2 * nMultiplier;

                            // If the files in each page are also, somehow, the same
                            // then just compare the page labels.
                            if (nResult == 0)
                            {
                                nResult2 =
                                    PDF.Util.PDFUtil.NumericCompareTo(
                                        PageLabel,
                                            pOther.PageLabel);

                                nResult = nResult2 * nMultiplier;
                            }
                        }

                        // Whichever comparison ran last decides the result: page label first, then
                        // document label. Items equal in both compare as 0, with no page index
                        // tie-break.
                        nResult = nResult2 * nMultiplier;
                        break;

                    case PageSetBEXFile.PageSortBy.FileNamePageLabel:
                        nResult2 =
                            PDF.Util.PDFUtil.NumericCompareTo(
                                DocumentLabel,
                                pOther.DocumentLabel);

                        nResult = nResult2 * nMultiplier;
                        if (nResult != 0)
                        {
                            break;
                        }

                        // If the files are also, somehow, the same then compare
                        // the page labels of each file.
                        nResult2 =
                            PDF.Util.PDFUtil.NumericCompareTo(
                                PageLabel,
                                    pOther.PageLabel);

                        nResult = nResult2 * nMultiplier;
                        break;

                    case PageSetBEXFile.PageSortBy.FileNamePageIndex:
                        // First compare the file name labels which should be 
                        // the most common case.
                        nResult2 =
                            PDF.Util.PDFUtil.NumericCompareTo(
                                DocumentLabel,
                                pOther.DocumentLabel);

                        // The page index breaks ties with a plain integer compare, as in the
                        // alphanumeric branch.
                        nResult = nResult2 * nMultiplier;
                        if (nResult != 0)
                        {
                            break;
                        }

                        // If the files are also, somehow, the same then compare
                        // the page indexes.
                        nResult =
                            m_nPageIndex.CompareTo(
                                pOther.m_nPageIndex) * nMultiplier;
                        break;
                }
            }

            return (nResult);
        }

        #endregion
        // --------------------------------------------------------------------------------------------------------
        #endregion
        // ------------------------------------------------------------------------------------------------------------

        internal bool IsDirty()
        {
            // Asks the page set by document key, unlike Paint, which checks IsDirty on the
            // document it gets back from GetDocument.
            return m_pPageSetBEXFile.IsDocumentDirty(m_sDocumentFileName);
        }
    }
}
