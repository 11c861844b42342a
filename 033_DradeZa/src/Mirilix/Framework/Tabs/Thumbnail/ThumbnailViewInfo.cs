/*
 * Keeps the layout, scroll position and selection state for a grid of page thumbnails shown in a
 * thumbnail view. ReloadPages builds one ThumbnailItem2 per document page and records the size of
 * a single item. UpdateLayout then works out column and row counts from the view size, clamps the
 * vertical scroll offset, places the visible items and asks the page manager to precache their
 * images. Draw and PostDraw paint only the laid-out index range, and Draw also records the active
 * page's view rectangle for later hit tests. The selection, cursor and drop-point methods use the
 * same offset and geometry, so UpdateLayout must run after any change to the offset, the view or
 * the item size.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Mirilix.Framework.View;
using DradeZa;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Framework.Tabs.Thumbnail {
	/// <summary>
	/// Holds one ThumbnailItem2 per page plus the shared grid geometry; Clone gives an independent
	/// copy whose items are cloned one by one, so changing the copy's selection does not touch the
	/// source.
	/// </summary>
	public class ThumbnailViewInfo : ICloneable
	{
        /// <summary>
        /// View whose Width and Height drive the grid geometry and which receives scrollbar and
        /// selection-change notifications; UpdateLayout and ResetPages replace it with the view
        /// they are given.
        /// </summary>
        private ThumbnailView m_oThumbnailView;

        private Font m_oFont;

        /// <summary>
        /// Vertical scroll position in pixels from the top of the whole thumbnail list; every row
        /// and index calculation adds it to a view Y coordinate.
        /// </summary>
        private int m_iScrollbarOffset;

        private int m_iColumnCount;
        private int m_iRowCount;

        /// <summary>
        /// Width and height of a single thumbnail item, taken from one item after a reload or
        /// resize; the column width and row height add fixed margins of 4 and 8 pixels to them.
        /// </summary>
        private int m_iTotalWidth;
        private int m_iTotalHeight;

        /// <summary>
        /// Index of the active page, or -1 when none is active, which ReloadPages sets until
        /// SetActivePage chooses a page.
        /// </summary>
        private int m_iActivePage;
        private int m_iCursorPage;

        /// <summary>
        /// Half-open range [top, bottom) of the items UpdateLayout placed; the drawing, refresh and
        /// hit-test loops walk only this range.
        /// </summary>
        private int m_iTopThumbnailIndex;
        private int m_iBottomThumbnailIndex;

        /// <summary>
        /// m_iCheckboxPageInex is the index of the item hit by the last click (-1 for none), and
        /// m_iCursorPageRow is the page index that serves as the anchor for Ctrl range selection
        /// (-1 for none).
        /// </summary>
        private int m_iCheckboxPageInex;
        private int m_iCursorPageRow;
        private int m_iCachedRotation;

        /// <summary>
        /// Position of the drop marker in view coordinates; Draw paints it only while
        /// m_bShowDropPoint is set and the point is not Point.Empty.
        /// </summary>
        private Point m_oDropPoint;
        private bool m_bShowDropPoint;

        private List<ThumbnailItem2> m_oPages;

        /// <summary>
        /// Screen rectangle and scale of the active page's view area, recomputed on every Draw and
        /// used by IsOverSensativePageBounds.
        /// </summary>
        private Rectangle m_oActivatePageViewBox;
        private float m_fActiveScale;

        #region Initialization and Updating of Layout
        /// <summary>
        /// Initializes a new instance of the <see cref="ThumbnailViewInfo" /> class.
        /// </summary>
        /// <param name="pThumbnailView">The thumbnail view window.</param>
        /// <param name="pDocumentContext">The document context.</param>
        /// <param name="pBoxSize">Size of the box.</param>
        /// <param name="pDisplayLabel">if set to <c>true</c> [display label].</param>
        /// <param name="pFont">The font.</param>
        public ThumbnailViewInfo( ThumbnailView pThumbnailView, DocumentContext pDocumentContext,
                                  int pBoxSize, bool pDisplayLabel, Font pFont )
		{
            m_oThumbnailView = pThumbnailView;
            // A value of -1 here means no anchor and no clicked item yet.
            m_iCursorPageRow = -1;
            m_iCheckboxPageInex = -1;
            m_oPages = new List<ThumbnailItem2>();
            m_iTopThumbnailIndex = 0;
            m_iBottomThumbnailIndex = 0;
            m_bShowDropPoint = false;
            m_oDropPoint = Point.Empty;
            m_oFont = pFont;
            m_oActivatePageViewBox = Rectangle.Empty;
            m_fActiveScale = 1.0f;
            // InitializeLayout resets the counters and then builds the items, so m_oFont has to be
            // assigned before it runs, because each new item is created with it.
            InitializeLayout( pDocumentContext, pBoxSize, pDisplayLabel );
		}

        /// <summary>
        /// Copy constructor used by Clone; the drop-point fields are not copied, so the clone
        /// starts with no drop marker showing.
        /// </summary>
        private ThumbnailViewInfo( ThumbnailViewInfo pCloneSource )
        {
            m_oThumbnailView = pCloneSource.m_oThumbnailView;
            m_oFont = pCloneSource.m_oFont;
            m_iScrollbarOffset = pCloneSource.m_iScrollbarOffset;
            m_iColumnCount = pCloneSource.m_iColumnCount;
            m_iRowCount = pCloneSource.m_iRowCount;
            m_oActivatePageViewBox = pCloneSource.m_oActivatePageViewBox;
            m_fActiveScale = pCloneSource.m_fActiveScale;
            m_iTotalWidth = pCloneSource.m_iTotalWidth;
            m_iTotalHeight = pCloneSource.m_iTotalHeight;
            m_iTopThumbnailIndex = pCloneSource.m_iTopThumbnailIndex;
            m_iBottomThumbnailIndex = pCloneSource.m_iBottomThumbnailIndex;
            m_iCachedRotation = pCloneSource.m_iCachedRotation;
            m_oPages = new List<ThumbnailItem2>();

            // Each item is cloned rather than shared, so selection and location changes on the
            // copy stay apart from the source.
            foreach( ThumbnailItem2 oItem in pCloneSource.m_oPages )
            {
                m_oPages.Add( (ThumbnailItem2)oItem.Clone() );
            }

            m_iActivePage = pCloneSource.m_iActivePage;
            m_iCursorPage = pCloneSource.m_iCursorPage;
            m_iCheckboxPageInex = pCloneSource.m_iCheckboxPageInex;
            m_iCursorPageRow = pCloneSource.m_iCursorPageRow;
        }

        private void InitializeLayout( DocumentContext pDocumentContext,
                                                         int pBoxSize,
                                      bool pDisplayLabel )
        {
            m_iColumnCount = 1;
            m_iRowCount = 0;
            m_iScrollbarOffset = 0;
            m_iActivePage = -1;
            // The keyboard cursor starts on the document's active page, while the active thumbnail
            // stays unset (-1) until SetActivePage is called.
            m_iCursorPage = pDocumentContext.ActivePageIndex;
            m_iTotalWidth = 0;
            m_iTotalHeight = 0;

            ReloadPages( pDocumentContext, pBoxSize, pDisplayLabel );
        }

        internal void ReloadPages( DocumentContext pDocumentContext )
        {
            // Reuses the box size and label flag stored by the last full ReloadPages call.
            ReloadPages( pDocumentContext, m_iBoxSize, m_bDisplayLabel );
        }

        /// <summary>
        /// Box size and label flag remembered from the last full ReloadPages, so the short overload
        /// can rebuild with the same settings.
        /// </summary>
        private int m_iBoxSize;
        private bool m_bDisplayLabel;

        public void ReloadPages( DocumentContext pDocumentContext,
                                 int pBoxSize,
                                 bool pDisplayLabel )
        {
            m_iBoxSize = pBoxSize;
            m_bDisplayLabel = pDisplayLabel;

            // Each reload drops the active page and resets the cached rotation to 0, and any
            // previous selection goes with the cleared items.
            m_iActivePage = -1;
            m_iCursorPage = pDocumentContext.ActivePageIndex;
            m_iCachedRotation = 0;

            m_oPages.Clear();
            if( pDocumentContext != null )
            {
                // One ThumbnailItem2 is built for each page in catalog order, so an item's index
                // in m_oPages matches its page index.
                Pages oDocumentPages = pDocumentContext.Document.DocCatalog.Pages;
                ThumbnailItem2 oItem = null;
                foreach (Page oPage in oDocumentPages)
                {
                    oItem = new ThumbnailItem2( m_oFont );
                    oItem.SetPage( oPage, pBoxSize, pDisplayLabel, m_iCachedRotation );
                    m_oPages.Add( oItem );
                }

                // The item size comes from the last item built; when the document has no pages,
                // oItem stays null and the previous totals are kept.
                if (oItem != null)
                {
                    m_iTotalWidth = oItem.Width;
                    m_iTotalHeight = oItem.Height;
                }
            }
        }

        public int CachedRotation
        {
            get { return m_iCachedRotation; }
        }

        /// <summary>
        /// Sets the absolute scroll offset and re-lays out; the upper clamp happens inside
        /// UpdateLayout.
        /// </summary>
        public void SetOffset( ThumbnailView pThumbnailView, int pOffset )
        {
            m_iScrollbarOffset = pOffset;
            UpdateLayout( pThumbnailView );
        }

        public void SetOffsetDelta( ThumbnailView pThumbnailView, int pOffsetDelta )
        {
            // Scrolling up past the top is stopped at 0 here, and scrolling past the bottom is
            // clamped later by UpdateLayout.
            m_iScrollbarOffset += pOffsetDelta;
            if( m_iScrollbarOffset < 0 )
                m_iScrollbarOffset = 0;
            UpdateLayout( pThumbnailView );
        }

        /// <summary>
        /// Gets the amount of space is between the thumbnail items.
        /// </summary>
        /// <returns></returns>
        private int GetThumbnailSpacing()
        {
            // Space left over in each column once an item's width is taken out; for example a 320
            // pixel view with 3 columns of width 104 gives 320/3 - 104 = 2, and a negative result
            // becomes 0.
            int iSpacing = (m_oThumbnailView.Width / m_iColumnCount) - GetThumbnailColumnWidth();
            if ( iSpacing < 0 )
            {
                return 0;
            }
            return iSpacing;
        }

        public int CurrentRow( DocumentContext pDocumentContext )
        {
            // Row and column of the document's active page in the grid; for example index 7 with 3
            // columns gives row 2, column 1.
            return ( pDocumentContext.ActivePageIndex / m_iColumnCount );
        }

        public int CurrentColumn( DocumentContext pDocumentContext )
        {
            return ( pDocumentContext.ActivePageIndex % m_iColumnCount );
        }

        public int TopRow()
        {
            return ( m_iTopThumbnailIndex / m_iColumnCount );
        }

        public int BottomRow()
        {
            // Adds the row count, which includes up to two partly visible rows from SizeList, to
            // the top row and then subtracts 2.
            return ( ( m_iTopThumbnailIndex / m_iColumnCount ) + m_iRowCount - 2 );
        }

        public int CursorPage
        {
            get { return m_iCursorPage; }
        }

        public ThumbnailItem2 CursorPageItem
        {
            get
            {
                // Returns null when the cursor is -1 or lies outside the item list.
                if ((m_iCursorPage < 0) || (m_iCursorPage >= m_oPages.Count))
                {
                    return null;
                }
                return m_oPages[m_iCursorPage];
            }
        }

        public Rectangle GetThumbnailBox( int pIndex )
        {
            // Out-of-range indices give Rectangle.Empty rather than throwing.
            if( ( pIndex < 0 ) || ( pIndex >= m_oPages.Count ) )
            {
                return Rectangle.Empty;
            }

            return m_oPages[pIndex].ThumbnailBox;
        }

        public int StartIndex
        {
            get { return m_iTopThumbnailIndex; }
        }

        public int RowCount
        {
            get { return m_iRowCount; }
        }

        public int ColumnCount
        {
            get { return m_iColumnCount; }
        }

        /// <summary>
        /// Gets the horizontal space taken by a thumbnail item, spacing included.
        /// </summary>
        /// <returns></returns>
        private int GetThumbnailItemHeight()
        {
            // Despite its name, this is the horizontal stride of one column: item width plus
            // leftover spacing, for example 104 + 2 = 106.
            return GetThumbnailSpacing() + GetThumbnailColumnWidth();
        }

        /// <summary>
        /// Gets the width of a thumbnail item.
        /// </summary>
        /// <returns></returns>
        private int GetThumbnailColumnWidth()
        {
            // A 4 pixel margin is added to the item width; a 100 pixel item gives a 104 pixel
            // column.
            return 4 + m_iTotalWidth;
        }

        /// <summary>
        /// Gets the height of a thumbnail row.
        /// </summary>
        /// <returns></returns>
        private int GetCurrentHeight()
        {
            // An 8 pixel margin is added to the item height; a 130 pixel item gives a 138 pixel
            // row.
            return 8 + m_iTotalHeight;
        }

        /// <summary>
        /// Gets the overall height of the list the thumbnails appear in.
        /// </summary>
        /// <returns></returns>
        private int GetOverallHeight()
        {
            // The item count is rounded up to whole rows and multiplied by the row height; 10
            // pages in 3 columns gives (3 + 1) * 138 = 552 pixels.
            int iThumbnailCount = m_oPages.Count;
            return
                (
                  ( iThumbnailCount / m_iColumnCount ) +
                  ( ( ( iThumbnailCount % m_iColumnCount ) > 0 ) ? 1 : 0)
                ) *
                GetCurrentHeight();
        }
        #endregion

        //********************************************************************
        //
        // Recalculate Thumbnail size
        //
        //********************************************************************
        #region Autosize code
        private bool SizeList()
        {
            // The column count is how many column widths fit into the view width plus 4; (320 + 4)
            // / 104 = 3. A single page, no pages list or a too-narrow view all force one column.
            int iNewColumnCount = (this.m_oThumbnailView.Width + 4) / GetThumbnailColumnWidth();
            if (iNewColumnCount <= 0 || m_oPages == null || m_oPages.Count == 1)
            {
                iNewColumnCount = 1;
            }

            int iWindowHeight = this.m_oThumbnailView.Height;
            // The visible rows are the whole rows that fit, plus one when the offset splits a row,
            // plus one when offset plus leftover height is non-zero. With height 400 and row 138:
            // offset 0 gives 2 + 0 + 1 = 3, and offset 50 gives 2 + 1 + 1 = 4.
            int iNewRowCount = ((iWindowHeight / GetCurrentHeight()) +
                ((m_iScrollbarOffset % GetCurrentHeight() == 0) ? 0 : 1) +
                (((m_iScrollbarOffset + (iWindowHeight % GetCurrentHeight()) == 0) ? 0 : 1)));

            bool bResizeNeeded = false;
            if ((iNewRowCount != m_iRowCount) || (iNewColumnCount != m_iColumnCount))
            {
                m_iColumnCount = iNewColumnCount;
                m_iRowCount = iNewRowCount;
                bResizeNeeded = true;
            }

            // Calculate the overall height of all the thumbnails
            int iThumbnailsOverallHeight = GetOverallHeight();
            // The scrollbar range and position are pushed to the view on every sizing pass, even
            // when the grid dimensions did not change.
            m_oThumbnailView.SetScrollBarPosition(iThumbnailsOverallHeight, m_iScrollbarOffset);
            // Reports true when the grid shape changed, or when the content is shorter than the
            // view but still scrolled, so the caller knows a new layout is due.
            bool bResult = (iThumbnailsOverallHeight < m_oThumbnailView.Height) && (m_iScrollbarOffset != 0);
            return (bResult || bResizeNeeded);
        }

        /// <summary>
        /// Main layout pass: sizes the grid, syncs scrollbar visibility, clamps the offset, places
        /// the visible items and invalidates the view. Call it after any change to the offset, view
        /// size or item size.
        /// </summary>
        public void UpdateLayout( ThumbnailView pThumbnailView )
        {
            this.m_oThumbnailView = pThumbnailView;
            this.SizeList();

            // Calculate the overall height of all the thumbnails
            int iThumbnailsOverallHeight = GetOverallHeight();
            // When the content height no longer matches whether the scrollbar is shown, the
            // visibility is flipped and SizeList runs again so the grid is measured with the view
            // in its new state.
            if ( ( iThumbnailsOverallHeight > pThumbnailView.Height ) != pThumbnailView.ScrollBarVisible )
            {
                pThumbnailView.ScrollBarVisible = iThumbnailsOverallHeight > pThumbnailView.Height;

                SizeList();

                iThumbnailsOverallHeight = GetOverallHeight();
            }

            // Make sure we don't show an empty space
            int iHeightDifference = iThumbnailsOverallHeight - pThumbnailView.Height;
            // Stops scrolling past the end; with 552 pixels of content in a 400 pixel view the
            // offset is capped at 152. Content shorter than the view always resets the offset to
            // 0.
            if ( ( iHeightDifference > 0 ) && ( m_iScrollbarOffset > iHeightDifference ) )
            {
                m_iScrollbarOffset = iHeightDifference;
                pThumbnailView.SetScrollBarPosition(iThumbnailsOverallHeight, m_iScrollbarOffset);
            }
            else if ( iHeightDifference < 0 )
            {
                m_iScrollbarOffset = 0;
            }

            // Locates the first visible item and how far its row is cut off; offset 200 with row
            // height 138 and 3 columns gives top index (200/138)*3 = 3 and remainder 62.
            int iOffsetRemainder = m_iScrollbarOffset % GetCurrentHeight();
            m_iTopThumbnailIndex = ( m_iScrollbarOffset / GetCurrentHeight() ) * m_iColumnCount;
            int iThumbnailIndex = m_iTopThumbnailIndex;
            List<Page> pages = new List<Page>();
            int columnSpacing = GetThumbnailSpacing() / 2;

            // Rows and columns are filled until the visible row count is reached or the pages run
            // out, so the last row may be partly filled.
            for ( int row = 0; row < m_iRowCount && iThumbnailIndex < m_oPages.Count; row++ )
            {
                for ( int column = 0; column < m_iColumnCount && iThumbnailIndex < m_oPages.Count; column++ )
                {
                    ThumbnailItem2 item = m_oPages[iThumbnailIndex++];
                    // The item X is column width times column plus 4 plus half the spacing per
                    // column passed, and Y is shifted up by the remainder. Column 1 in row 0 with
                    // width 104, half spacing 1 and remainder 62 lands at (110, -54).
                    item.Location = new Point( ( column * GetThumbnailColumnWidth() ) + 4 + ( columnSpacing * ( column + 1 ) ),
                        ( ( row * GetCurrentHeight() ) + 8 - iOffsetRemainder ) );
                    pages.Add( item.Page );

                }
            }
            // The index one past the last placed item closes the half-open range used by the
            // drawing and refresh loops.
            m_iBottomThumbnailIndex = iThumbnailIndex;
            pThumbnailView.Invalidate();
            // Only the pages just placed are queued for high-priority image caching.
            Redline.Core.PageManager.PrecacheImagesHighPriority(pages);
        }

        /// <summary>
        /// Scrolls so the active page's row is fully visible, aligning it to the top when it lies
        /// above the view or to the bottom when it lies below.
        /// </summary>
        private void MakeActiveVisible( ThumbnailView pThumbnailView )
        {
            if (m_iActivePage == -1)
                return;

            // These values are item indices, not row numbers: the first index of the first fully
            // visible row and the index just past the last fully visible row. Offset 50, row 138,
            // 3 columns and height 400 give 3 and 9.
            int iTopRow = (m_iScrollbarOffset / GetCurrentHeight()) * m_iColumnCount + ((m_iScrollbarOffset % GetCurrentHeight() != 0) ? m_iColumnCount : 0);
            int iBottomRow = ((m_iScrollbarOffset + pThumbnailView.Height) / GetCurrentHeight()) * m_iColumnCount;

            if (m_iActivePage < iTopRow)
            {
                // In that example, page 1 is above index 3, so the offset becomes 138 * (1/3) = 0
                // and its row sits at the top.
                m_iScrollbarOffset = GetCurrentHeight() * (m_iActivePage / m_iColumnCount);
                pThumbnailView.SetScrollBarPosition(GetOverallHeight(), m_iScrollbarOffset);
            }
            else if (m_iActivePage > (iBottomRow - 1))
            {
                // Page 10 is past index 8, so the offset becomes 138*3 - 400 + 138 = 152, which
                // places the bottom of its row at the bottom of the view.
                m_iScrollbarOffset = (GetCurrentHeight() * (m_iActivePage / m_iColumnCount) - pThumbnailView.Height) + GetCurrentHeight();
                pThumbnailView.SetScrollBarPosition(GetOverallHeight(), m_iScrollbarOffset);
            }
        }

        /// <summary>
        /// Same scrolling rule as MakeActiveVisible, applied to the keyboard cursor; -1 means there
        /// is no cursor and nothing moves.
        /// </summary>
        private void MakeCursorVisible( ThumbnailView pThumbnailView )
        {
            if ( m_iCursorPage == -1 )
                return;

            int iTopRow = ( m_iScrollbarOffset / GetCurrentHeight() ) * m_iColumnCount + ( ( m_iScrollbarOffset % GetCurrentHeight() != 0 ) ? m_iColumnCount : 0 );
            int iBottomRow = ( ( m_iScrollbarOffset + pThumbnailView.Height ) / GetCurrentHeight() ) * m_iColumnCount;

            if ( m_iCursorPage < iTopRow )
            {
                m_iScrollbarOffset = GetCurrentHeight() * ( m_iCursorPage / m_iColumnCount );
                pThumbnailView.SetScrollBarPosition(GetOverallHeight(), m_iScrollbarOffset);
            }
            else if ( m_iCursorPage > ( iBottomRow - 1 ) )
            {
                m_iScrollbarOffset = ( GetCurrentHeight() * ( m_iCursorPage / m_iColumnCount ) - pThumbnailView.Height ) + GetCurrentHeight();
                pThumbnailView.SetScrollBarPosition(GetOverallHeight(), m_iScrollbarOffset);
            }
        }

        /// <summary>
        /// Makes a page active without moving the cursor or scrolling. Out-of-range indices and the
        /// page that is already active are ignored.
        /// </summary>
        public void SetActivePage(int pIndex)
        {
            bool bSelectionChanged = false;

            if ((pIndex >= 0) && (pIndex < m_oPages.Count) && (pIndex != m_iActivePage))
            {
                // Deselects every page except the active one; the flag set below comes only from
                // the old and new active items.
                ClearSelection(false);

                // Clear the former page
                ThumbnailItem2 oItem;
                if (m_iActivePage > -1)
                {
                    oItem = m_oPages[m_iActivePage];
                    if (oItem.SelectedPage)
                    {
                        // A change is reported when the old active page was selected or the new
                        // one was not, since the active flag alone is set on the items here.
                        bSelectionChanged = true;
                    }
                    oItem.ActivatePage = false;
                }

                // Set the new page
                oItem = m_oPages[pIndex];
                if (!oItem.SelectedPage)
                {
                    bSelectionChanged = true;
                }
                oItem.ActivatePage = true;
                m_iActivePage = pIndex;
                m_iCursorPageRow = pIndex;
            }

            if (bSelectionChanged)
            {
                // Listeners are told only when the selection state may have changed, not on every
                // call.
                m_oThumbnailView.DoSelectedPagesUpdate();
            }
        }

        /// <summary>
        /// Makes a page active and also moves the cursor and the range anchor to it, scrolls it
        /// into view and re-lays out; ignored when out of range or already active.
        /// </summary>
        public void SetActivePage(ThumbnailView pThumbnailView, int pIndex)
        {
            bool bSelectionChanged = false;

            if ((pIndex >= 0) && (pIndex < m_oPages.Count) && (pIndex != m_iActivePage))
            {
                // Here the result of clearing counts toward the change notification, unlike the
                // overload without a view.
                bSelectionChanged = ClearSelection(false);

                // Clear the former page
                ThumbnailItem2 oItem;
                if (m_iActivePage > -1)
                {
                    oItem = m_oPages[m_iActivePage];
                    if (oItem.SelectedPage)
                    {
                        bSelectionChanged = true;
                    }
                    oItem.ActivatePage = false;
                }

                // Set the new page
                oItem = m_oPages[pIndex];
                if (!oItem.SelectedPage)
                {
                    bSelectionChanged = true;
                }
                oItem.ActivatePage = true;
                m_iActivePage = pIndex;
                m_iCursorPage = pIndex;
                m_iCursorPageRow = pIndex;
                // Scrolling must come first so that UpdateLayout places items for the new offset
                // and clamps it.
                MakeActiveVisible(pThumbnailView);
                UpdateLayout(pThumbnailView);
            }

            if (bSelectionChanged)
            {
                m_oThumbnailView.DoSelectedPagesUpdate();
            }
        }

        /// <summary>
        /// Moves the cursor after clamping the index to the page range; 12 with 10 pages becomes 9.
        /// The range anchor follows the cursor, and nothing happens when the cursor is already
        /// there.
        /// </summary>
        public void SetCursorPage(ThumbnailView pThumbnailView, int pIndex)
        {
            if (pIndex < 0)
            {
                pIndex = 0;
            }
            else if (pIndex >= m_oPages.Count)
            {
                pIndex = m_oPages.Count - 1;
            }

            if (pIndex != m_iCursorPage)
            {
                m_iCursorPage = pIndex;
                m_iCursorPageRow = pIndex;
                MakeCursorVisible(pThumbnailView);
                UpdateLayout(pThumbnailView);
            }
        }

        /// <summary>
        /// Toggles the selection of the page under the cursor, then repaints; only the view is
        /// invalidated, so no selection-change notification is sent.
        /// </summary>
        internal void InvertSelection( ThumbnailView pThumbnailView )
        {
            if (m_iCursorPage > -1)
            {
                ThumbnailItem2 oItem = m_oPages[m_iCursorPage];
                oItem.SelectedPage = !oItem.SelectedPage;
            }
            m_iCursorPageRow = m_iCursorPage; //Needs to be updated so that SHIFT drags work as expected

            pThumbnailView.Invalidate();
        }
        #endregion

        //********************************************************************
        //
        // Various functions
        //
        //********************************************************************
        #region Miscellaneous functions
        public object Clone()
        {
            return new ThumbnailViewInfo( this );
        }

        /// <summary>
        /// True when any laid-out item lacks a cached thumbnail image, or needs a scale more than
        /// 0.001 larger than the cached one; a cached image at a larger scale does not count.
        /// </summary>
        public bool NeedsToRefresh()
        {
            for( int i = m_iTopThumbnailIndex; i < m_iBottomThumbnailIndex; i++ )
            {
                ThumbnailItem2 item = m_oPages[i];
                if( ( false == item.Page.HasCachedImage(PageCachedImageType.Thumb) ) ||
                    ( ( item.Scale - item.Page.GetCachedImageScale(PageCachedImageType.Thumb) ) > 0.001f ) )
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs each visible item's PostDraw, skipping items whose box misses a non-empty clip
        /// rectangle; an empty clip draws them all.
        /// </summary>
        public void PostDraw( Graphics pGraphics, Rectangle pClipRect )
        {
            for( int i = m_iTopThumbnailIndex; i < m_iBottomThumbnailIndex; i++ )
            {
                ThumbnailItem2 item = m_oPages[i];
                if( !pClipRect.IsEmpty )
                {
                    if( !item.BBox.IntersectsWith( pClipRect ) )
                    {
                        continue;
                    }
                }

                item.PostDraw( pGraphics );
            }
        }

        /// <summary>
        /// Draws the visible items, returns false if any item reports that it did not fully draw,
        /// then draws the drop marker.
        /// </summary>
        public bool Draw( APDFGraphics g2, Rectangle pClipRect )
        {
            bool bRes = true;

            // The active page rectangle is cleared before each draw, so it stays empty unless the
            // active item is visible and inside the clip on this pass.
            m_oActivatePageViewBox = Rectangle.Empty;
            m_fActiveScale = 1.0f;
            for ( int i = m_iTopThumbnailIndex; i < m_iBottomThumbnailIndex; i++ )
            {
                ThumbnailItem2 item = m_oPages[i];
                if ( !pClipRect.IsEmpty )
                {
                    if ( !item.BBox.IntersectsWith( pClipRect ) )
                    {
                        continue;
                    }
                }
                // These modes are set again before each item, so every item starts with the same
                // settings whatever the previous one left behind.
                g2.SmoothingMode = SmoothingMode.AntiAlias;
                g2.PixelOffsetMode = PixelOffsetMode.Half;
                g2.InterpolationMode = InterpolationMode.Bilinear;
                // The item is told whether it is the cursor page, so it can mark it.
                if ( !item.Draw( g2, ( item.PageIndex == m_iCursorPage ) ) )
                {
                    bRes = false;
                }

                if ( item.ActivatePage )
                {
                    m_fActiveScale = item.Scale;
                    // The active page's view rectangle is mapped into thumbnail coordinates, along
                    // with the scale used, for the page-bounds hover test.
                    m_oActivatePageViewBox = item.GetVirtualPDFPageRect( g2, Redline.Core.ActiveDocumentCanvas.PDFPageViewRectangleNoOffset );
                }
            }

            if ( m_bShowDropPoint && !m_oDropPoint.IsEmpty )
            {
                g2.SmoothingMode = SmoothingMode.None;

                Point oTopHalfDiamond;
                Point oBottomHalfDiamond;

                // With several columns the marker is a vertical 40 pixel line between two
                // thumbnails; with one column it is a horizontal 40 pixel line between two rows.
                if ( m_iColumnCount > 1 )
                {
                    oTopHalfDiamond = new Point( m_oDropPoint.X, m_oDropPoint.Y - 20 );
                    oBottomHalfDiamond = new Point( m_oDropPoint.X, m_oDropPoint.Y + 20 );
                }
                else
                {
                    oTopHalfDiamond = new Point( m_oDropPoint.X - 20, m_oDropPoint.Y );
                    oBottomHalfDiamond = new Point( m_oDropPoint.X + 20, m_oDropPoint.Y );
                }

                // The pen is created for each marker draw and disposed of right after use.
                IPDFPen oPen = g2.CreatePen( ColorUtil.BB_BLUE10, 3f );
                g2.DrawLine( oPen, oTopHalfDiamond, oBottomHalfDiamond );
                oPen.Dispose();
            }
            return bRes;
        }

        /// <summary>
        /// Sends the visible pages that fail the same cache check as NeedsToRefresh to the view for
        /// prerendering.
        /// </summary>
        public void BuildThumbnailLoad( ThumbnailView pThumbnailView )
        {
            List<Page> pagesToCache = new List<Page>();

            for( int i = m_iTopThumbnailIndex; i < m_iBottomThumbnailIndex; i++ )
            {
                ThumbnailItem2 item = m_oPages[i];
                if( ( false == item.Page.HasCachedImage(PageCachedImageType.Thumb) ) ||
                    ( ( item.Scale - item.Page.GetCachedImageScale(PageCachedImageType.Thumb) ) > 0.001f ) )
                {
                    pagesToCache.Add( item.Page );
                }
            }

            pThumbnailView.PrerenderPages( pagesToCache );
        }

        /// <summary>
        /// Applies a new box size and label setting to every item, keeping the cached rotation,
        /// then takes the item size from the first item, or 0 when there are none.
        /// </summary>
        internal void ResetPages( ThumbnailView pThumbnailView, int boxSize, bool displayLabel )
        {
            m_oThumbnailView = pThumbnailView;
            foreach( ThumbnailItem2 item in m_oPages )
            {
                item.SetBoxSize( boxSize, displayLabel, m_iCachedRotation );
            }
            if ( m_oPages.Count > 0 )
            {
                ThumbnailItem2 item = m_oPages[0];
                m_iTotalWidth = item.Width;
                m_iTotalHeight = item.Height;
            }
            else
            {
                m_iTotalHeight = 0;
                m_iTotalWidth = 0;
            }

            // Layout runs once so the column count and offset match the new size, again after
            // scrolling to the active page so the items are placed at the corrected offset.
            UpdateLayout( pThumbnailView );
            MakeActiveVisible( pThumbnailView );

            UpdateLayout( pThumbnailView );
        }

        /// <summary>
        /// Turns the marker on with no position; nothing is drawn until GetInsertionIndex sets a
        /// point.
        /// </summary>
        internal void ShowDropPoint()
        {
            m_bShowDropPoint = true;
            m_oDropPoint = Point.Empty;
        }

        internal void ClearDropPoint()
        {
            m_bShowDropPoint = false;
            m_oDropPoint = Point.Empty;
        }
        #endregion

        /// <summary>
        /// Maps a view point to an insertion index and can place the drop marker. Here iRow counts
        /// columns along X and iColumn counts rows along Y.
        /// </summary>
        internal int GetInsertionIndex( Point pPoint, bool pSetDropPoint )
        {
            // Get the horizontal space taken by each column
            int iTotalSpace = GetThumbnailItemHeight();

            // Get the row
            int iRow = pPoint.X / iTotalSpace;
            // Whether the point lies in the left half of its column; with stride 106, X = 150
            // gives iRow 1 with remainder 44 < 53, so before.
            bool bRowBefore = ( ( pPoint.X % iTotalSpace ) < ( iTotalSpace / 2 ) );

            // Validate inputs
            if ( iRow > m_iColumnCount - 1 )
            {
                // A point beyond the last column is treated as after the last column.
                iRow -= 1;
                bRowBefore = false;
            }

            // Get the column
            int iColumn = ( m_iScrollbarOffset + pPoint.Y ) / GetCurrentHeight();
            // Adds the scroll offset to find the row and whether the point is in its upper half;
            // offset 0, Y = 200 and row height 138 give row 1 with 62 < 69, so before.
            bool bColumnBefore = ( ( ( m_iScrollbarOffset + pPoint.Y ) % GetCurrentHeight() ) < ( GetCurrentHeight() / 2 ) );

            // Get the index
            int iResult = iRow + ( iColumn * m_iColumnCount );

            // Validate output index
            if ( iResult >= m_oPages.Count )
            {
                // Set result to last index and column
                iResult = m_oPages.Count - 1;
                // A point past the last item maps to the last item and after it, which later
                // yields m_oPages.Count; with 10 pages and 3 columns that is index 9 at row 3,
                // column 0, and the result is 10.
                iColumn = iResult / m_iColumnCount;
                iRow = iResult % m_iColumnCount;

                // The boolean checks no longer apply, so insert after the last item.
                bRowBefore = false;
                bColumnBefore = false;
            }
            else
            {
                // The result starts one below the hit item and goes back up when the point is in
                // its right or lower half. In the example, item 4 in the left half gives 3; in the
                // right half it gives 4.
                iResult -= 1;
            }

            int iHalfColumnSpacing = GetThumbnailSpacing() / 2;
            // If we're building columns
            if ( m_iColumnCount > 1 )
            {
                if ( !bRowBefore )
                {
                    // Increment result to end of column
                    iResult++;
                }

                // Set the drop point
                if ( pSetDropPoint )
                {
                    int iDropPointX;
                    // At the outer edge of the first or last column the marker sits against the
                    // thumbnail plus its share of the spacing; between columns it sits at the
                    // column boundary, for example (1 + 0) * 106 = 106.
                    if ( ( iRow == 0 && bRowBefore == true ) || ( iRow == ( m_iColumnCount - 1 ) && false == bRowBefore ) )
                    {
                        iDropPointX = ( ( iRow * GetThumbnailColumnWidth() ) + ( ( bRowBefore == true ) ? 0 : GetThumbnailColumnWidth() ) + 2 +
                                        ( ( iRow + 1 ) * iHalfColumnSpacing ) );
                    }
                    else
                    {
                        iDropPointX = ( ( iRow + ( ( bRowBefore == true ) ? 0 : 1 ) ) * iTotalSpace );
                    }
                    // The marker Y is the middle of the row in view coordinates; row 1 at offset 0
                    // gives 138 + 69 + 1 = 208.
                    int iDropPointY = ( iColumn * GetCurrentHeight() ) - this.m_iScrollbarOffset + ( GetCurrentHeight() / 2 ) + 1;

                    m_oDropPoint = new Point( iDropPointX, iDropPointY );
                }
            }
            else
            {
                if ( false == bColumnBefore )
                {
                    iResult++;
                }

                if ( pSetDropPoint )
                {
                    int iDropPointX = ( GetThumbnailColumnWidth() / 2 ) + 1 + iHalfColumnSpacing;
                    // In a single column the marker goes at the top of the row or at the top of
                    // the next row, 2 pixels down, converted to view coordinates by subtracting
                    // the offset.
                    int iDropPointY = iColumn * GetCurrentHeight() - this.m_iScrollbarOffset + ( ( bColumnBefore == true ) ? 0 : GetCurrentHeight() ) + 2;

                    m_oDropPoint = new Point( iDropPointX, iDropPointY );
                }
            }

            return iResult;
        }

        /// <summary>
        /// Index-based form of GetInsertionIndex. Both before flags are false, so an index inside
        /// the list comes back unchanged and one past the end comes back as m_oPages.Count.
        /// </summary>
        internal int GetInsertionIndex( int pIndex, bool pSetDropPoint )
        {
            // Get the row
            int row = pIndex % m_iColumnCount;
            bool rowBefore = false;

            if ( row > m_iColumnCount - 1 )
            {
                row -= 1;
                rowBefore = false;
            }

            // Get the column
            int column = pIndex / m_iColumnCount;
            bool columnBefore = false;

            // Get the index
            int result = row + ( column * m_iColumnCount );

            // Validate output index
            if ( result >= m_oPages.Count )
            {
                result = m_oPages.Count - 1;
                column = result / m_iColumnCount;
                row = result % m_iColumnCount;
                rowBefore = false;
                columnBefore = false;
            }
            else
            {
                result -= 1;
            }

            int iHalfColumnSpacing = GetThumbnailSpacing() / 2;
            if ( m_iColumnCount > 1 )
            {
                if ( !rowBefore )
                {
                    result++;
                }

                if ( pSetDropPoint )
                {
                    int iDropPointX;
                    // The marker goes after the item; index 5 is in the last column, so its X is
                    // 2*104 + 104 + 2 + 3*1 = 317 with half spacing 1, while index 4 gives (1 + 1)
                    // * 106 = 212.
                    if ( ( row == 0 && rowBefore == true ) || ( row == ( m_iColumnCount - 1 ) && false == rowBefore ) )
                    {
                        iDropPointX = ( ( row * GetThumbnailColumnWidth() ) + ( ( rowBefore == true ) ? 0 : GetThumbnailColumnWidth() ) + 2 +
                                        ( ( row + 1 ) * iHalfColumnSpacing ) );
                    }
                    else
                    {
                        iDropPointX = ( ( row + ( ( rowBefore == true ) ? 0 : 1 ) ) * GetThumbnailItemHeight() );
                    }
                    int iDropPointY = ( column * GetCurrentHeight() ) - this.m_iScrollbarOffset + ( GetCurrentHeight() / 2 ) + 1;

                    m_oDropPoint = new Point( iDropPointX, iDropPointY );
                }
            }
            else
            {
                if ( false == columnBefore )
                {
                    result++;
                }

                if ( pSetDropPoint )
                {
                    int iDropPointX = ( GetThumbnailColumnWidth() / 2 ) + 1 + iHalfColumnSpacing;
                    int iDropPointY = column * GetCurrentHeight() - this.m_iScrollbarOffset + ( ( columnBefore == true ) ? 0 : GetCurrentHeight() ) + 2;

                    m_oDropPoint = new Point( iDropPointX, iDropPointY );
                }
            }

            return result;
        }

        /// <summary>
        /// Handles a click: finds the item under the point, updates selection according to the
        /// modifier flags, moves the range anchor and returns the clicked index, or -1 when nothing
        /// was hit.
        /// </summary>
        internal int SelectThumbnailAtPoint( Point pPoint, bool pShiftState, bool pControlState, bool pSingleSelectionChange )
        { 
            bool bSelectionChanged = false;

            // Get the row
            int iColumn = ( m_iScrollbarOffset + pPoint.Y ) / GetCurrentHeight();
            int index = iColumn * m_iColumnCount;
            if ( index < 0 )
            {
                index = 0;
            }

            while ( index < m_oPages.Count && index < m_iBottomThumbnailIndex && !m_oPages[index].BBoxWithLabel.Contains( pPoint ) )
            {
                index++;
            }

            // Validate output index
            if ( index < m_oPages.Count && index < m_iBottomThumbnailIndex )
            {
                // This is the one we clicked on 
                m_iCheckboxPageInex = index;

                ThumbnailItem2 item = m_oPages[index];
                // Toggle a single page, or select it on its own
                if ( pSingleSelectionChange )
                {
                    if ( item.SelectedPage )
                        item.ClickSelectablePage( false );
                    else
                    {
                        if ( !pShiftState && ClearSelection( true ) )
                            bSelectionChanged = true;
                        item.ClickSelectablePage( true );
                        bSelectionChanged = true;
                    }

                        m_iCursorPage = index;

                }
                else if ( !pShiftState && !item.SelectedPage )
                {
                    item.ClickSelectablePage( true );
                    bSelectionChanged = true;
                }
                else
                {
                    item.ClickSelectablePage( pShiftState );
                    if ( pShiftState )
                        bSelectionChanged = true;
                }

                // If control is pressed, select all pages between the anchor and the clicked page
                if ( pControlState && m_iCursorPageRow != -1 )
                {
                    if ( !pShiftState && ClearSelection( true ) )
                        bSelectionChanged = true;
                    // The range covers every page from the anchor to the clicked page in either
                    // direction, so anchor 7 and click 3 select 3 to 7. The anchor itself stays
                    // put, so repeated Ctrl clicks extend from the same page.
                    int startIndex = Math.Min( m_iCheckboxPageInex, m_iCursorPageRow );
                    int endIndex = Math.Max( m_iCheckboxPageInex, m_iCursorPageRow );
                    for ( int i = startIndex; i <= endIndex; i++ )
                    {
                        if ( !m_oPages[i].SelectedPage )
                        {
                            m_oPages[i].SelectedPage = true;
                            bSelectionChanged = true;
                        }
                    }
                    if ( m_iCursorPageRow == -1 )
                        m_iCursorPageRow = m_iCheckboxPageInex;
                }
                else
                    m_iCursorPageRow = m_iCheckboxPageInex;
                    
            }
            else
            {
                m_iCheckboxPageInex = -1;
            }

            if ( bSelectionChanged )
            {
                m_oThumbnailView.DoSelectedPagesUpdate();
            }

            return (m_iCheckboxPageInex);
        }

        /// <summary>
        /// Gets the index of the checkbox that was clicked in the method SelectThumbnailAtPoint
        /// The returned variable is only valid until the method is called again, then it is resetted.
        /// </summary>
        /// <param name="pPoint">The point that was clicked.</param>
        /// <returns>the index of the checkbox that was clicked</returns>
        internal int GetIndexOfClickedCheckboxInPDFCoordinates(Point pPoint)
        {
            // The finally block resets the stored index after the value is read, so a second call
            // returns -1 until another click sets it.
            try
            {
                return this.m_iCheckboxPageInex;
            }
            finally
            {
                this.m_iCheckboxPageInex = -1;
            }
        }

        /// <summary>
        /// Clears the selection of pages.
        /// </summary>
        /// <param name="pClearActivePage">if set to <c>true</c> the selection state of the currently active page is cleared too.</param>
        /// <returns>
        /// <c>true</c> if at least one thumbnail has changed its selection state. Otherwise <c>false</c>.
        /// </returns>
        internal bool ClearSelection( bool pClearActivePage )
        {
            // With false, the active page keeps its selection, which lets the active thumbnail
            // stay marked while the others are cleared.
            bool bSelectionChanged = false;
            foreach ( ThumbnailItem2 item in m_oPages )
            {
                if ( ( pClearActivePage || ( false == item.ActivatePage ) ) &&
                     ( item.SelectedPage ) )
                {
                    item.SelectedPage = false;
                    bSelectionChanged = true;
                }
            }
            return bSelectionChanged;
        }

        internal List<int> GetSelection()
        {
            List<int> list = new List<int>();
            foreach (ThumbnailItem2 item in m_oPages)
            {
                if (item.SelectedPage)
                {
                    // Collects the stored page index of each selected item, in list order.
                    list.Add(item.PageIndex);
                }
            }
            return list;
        }

        internal int NumSelected()
        {
            int selection = 0;
            foreach (ThumbnailItem2 item in m_oPages)
            {
                if (item.SelectedPage)
                {
                    selection++;
                }
            }
            return selection;
        }

        internal bool SetSelection( List<int> selection )
        {
            // A null list clears every selection except the active page. A list clears everything
            // and then selects its valid indices, skipping out-of-range values and repeats;
            // clearing counts as a change even when the final set is the same as before.
            bool selectionChanged = ClearSelection(selection != null);
            if (selection != null)
            {
                foreach (int page in selection)
                {
                    if (page >= 0 && page < m_oPages.Count && !m_oPages[page].SelectedPage)
                    {
                        selectionChanged = true;
                        m_oPages[page].SelectedPage = true;
                    }
                }
            }
            if (selectionChanged)
            {
                m_oThumbnailView.DoSelectedPagesUpdate();
            }

            return selectionChanged;
        }

        internal void SelectAll()
        {

            // Everything is cleared and then selected again, so whenever there is at least one
            // page the result counts as a change and listeners are notified.
            bool selectionChanged = ClearSelection(true);

            foreach (ThumbnailItem2 item in m_oPages)
            {
                if (!item.SelectedPage)
                {
                    item.SelectedPage = true;
                    selectionChanged = true;
                }
            }
            if (selectionChanged)
            {
                m_oThumbnailView.DoSelectedPagesUpdate();
            }
        }

        internal string GetThumbnailToolTipAt(Point pMousePos)
        {
            // Starts at the first page of the hovered row and scans forward to the item whose
            // label-inclusive box contains the point.
            int index = Math.Max(0, (m_iScrollbarOffset + pMousePos.Y) / GetCurrentHeight() * m_iColumnCount);
            while (index < m_oPages.Count && !m_oPages[index].BBoxWithLabel.Contains(pMousePos))
            {
                index++;
            }
            // Returns null when no item's label-inclusive box contains the point; the first check
            // always holds because of Math.Max.
            if (index >= 0 && index < m_oPages.Count)
            {
                ThumbnailItem2 item = m_oPages[index];
                return item.GetToolTip(pMousePos);
            }
            return null;
        }

        internal Rectangle GetThumbnailBoxForPage(Page pPage)
        {
            foreach( ThumbnailItem2 item in m_oPages )
            {
                // Casting both sides to Object forces a reference comparison, so only the same
                // Page instance matches and any == overload on Page is bypassed.
                if( (Object)item.Page == (Object)pPage )
                {
                    return item.BBox;
                }
            }
            return Rectangle.Empty;
        }

        internal float ActiveScale
        {
            get { return m_fActiveScale; }
        }

        internal Rectangle ActivatedThumbnailWindowRect
        {
            get { return m_oActivatePageViewBox; }
        }

        /// <summary>
        /// True when the mouse is within 3 pixels inside or outside the edge of the active page
        /// rectangle. A box at (10,10) of size 100x80 gives outer (7,7,106,86) and inner
        /// (13,13,94,74), so (8,50) counts and (50,50) does not.
        /// </summary>
        internal bool IsOverSensativePageBounds( Point pCurMouseLoc )
        {
            // The rectangle is empty until a Draw pass has drawn the active item, and in that case
            // no position counts as over the bounds.
            if (m_oActivatePageViewBox.IsEmpty)
            {
                return false;
            }

            Rectangle outerBox = m_oActivatePageViewBox;
            Rectangle innerBox = m_oActivatePageViewBox;
            outerBox.Inflate(3, 3);
            innerBox.Inflate(-3, -3);

            return outerBox.Contains(pCurMouseLoc) && !innerBox.Contains(pCurMouseLoc);
        }
    }
}
