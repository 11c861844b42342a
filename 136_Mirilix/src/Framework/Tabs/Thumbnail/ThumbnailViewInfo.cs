/*
 * Models a grid of page thumbnails: one ThumbnailItem2 per document page, laid out in columns and
 * rows that depend on the view size, the item size and a vertical scroll offset. ReloadPages or
 * SetBoxSize set the item dimensions. UpdateLayout then recomputes the grid, clamps the offset and
 * positions only the visible slice [mStartIndex, mEndIndex), and Draw, PostDraw, NeedsToRefresh,
 * BuildThumbnailLoad and FindItemIndex all work on that slice, so layout must run before them.
 * Selection state is kept beside the layout: the active page, the cursor page, the last mouse-down
 * page and the anchor for range selection. Changes to selection are reported through the view's
 * DoSelectedPagesUpdate.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Mirilix.Core.Graphics;
using DradeZa;
using Mirilix.Framework;
using Mirilix.Framework.View;
using Mirilix.Utilities.GUI.Support;
using DradeZa.PDFGraphics;
using Mirilix.Core;
using DradeZa.PDFGraphics.Rendering;

namespace Mirilix.Framework.Tabs.Thumbnail
{
	public class ThumbnailViewInfo : ICloneable
	{
		public ThumbnailViewInfo(ThumbnailView pThumbnailView, DocumentContext pDocumentContext, int pBoxSize, bool pDisplayLabel, Font pFont)
		{
			this.mThumbnailView = pThumbnailView;
			// -1 means no mouse-down page and no range anchor.
			this.mMouseDownPage = -1;
			this.mShiftMouseDownPage = -1;
			this.mPageItems       = new List<ThumbnailItem2>();
			this.mStartIndex      = 0;
			this.mEndIndex        = 0;
			this.mDragActive      = false;
			this.mDropLocation    = Point.Empty;

			// The font is assigned before Init because ReloadPages builds each item with it.
			this.mFont            = pFont;
			this.mPageThumbnailHighlightRect = BBRectangle.Empty;
			this.mPageHighlighScale		  = 1;
			// Init runs last because ReloadPages clears and refills mPageItems, which must already
			// exist.
			this.Init(pDocumentContext, pBoxSize, pDisplayLabel);
		}

		/// <summary>
		/// Copy used by Clone: items are cloned one by one, while the view and font references are
		/// shared. Drag state and the cached box size and label flag are not copied and keep their
		/// default values.
		/// </summary>
		ThumbnailViewInfo(ThumbnailViewInfo pCloneSource)
		{
			this.mThumbnailView  = pCloneSource.mThumbnailView;
			this.mFont           = pCloneSource.mFont;

			this.mOffset         = pCloneSource.mOffset;
			this.mColumnCount    = pCloneSource.mColumnCount;
			this.mRowCount       = pCloneSource.mRowCount;

			this.mPageThumbnailHighlightRect  = pCloneSource.mPageThumbnailHighlightRect;
			this.mPageHighlighScale = pCloneSource.mPageHighlighScale;
			
			this.mPageWidth         = pCloneSource.mPageWidth;
			this.mPageHeight        = pCloneSource.mPageHeight;

			this.mStartIndex     = pCloneSource.mStartIndex;
			this.mEndIndex       = pCloneSource.mEndIndex;
			this.mCachedRotation = pCloneSource.mCachedRotation;

			this.mPageItems      = new List<ThumbnailItem2>();
			foreach (ThumbnailItem2 pageItem in pCloneSource.mPageItems)
			{
				this.mPageItems.Add((ThumbnailItem2)pageItem.Clone());
			}

			this.mCursorPage     = pCloneSource.mCursorPage;
			this.mActivePage     = pCloneSource.mActivePage;
			this.mMouseDownPage  = pCloneSource.mMouseDownPage;
			this.mShiftMouseDownPage = pCloneSource.mShiftMouseDownPage;
		}

		void Init(DocumentContext pDocumentContext, int pBoxSize, bool pDisplayLabel)
		{
			this.mColumnCount    = 1;
			this.mRowCount       = 0;
			this.mOffset         = 0;
			this.mActivePage     = -1;
			this.mCursorPage     = pDocumentContext.ActivePageIndex;
			this.mPageWidth      = 0;
			this.mPageHeight     = 0;
			// Only builds the items; the grid is not laid out until UpdateLayout is called.
			this.ReloadPages(pDocumentContext, pBoxSize, pDisplayLabel);
		}

		internal void DocCatalogUpdated(DocumentContext pContext)
		{
			// Rebuilds the items with the box size and label flag from the last ReloadPages call.
			this.ReloadPages(pContext, m_iCachedBoxSize, m_bCachedDisplayLabel);
		}

		/// <summary>
		/// Discards all items and creates one per page of the document's catalog. Nothing is active
		/// afterwards (mActivePage is -1), and the cursor moves to the document's active page. The
		/// grid dimensions come from the last item created; with no pages they keep their earlier
		/// values. Layout is not updated here.
		/// </summary>
		public void ReloadPages(DocumentContext pDocumentContext, int pBoxSize, bool pDisplayLabel)
		{
			this.m_iCachedBoxSize = pBoxSize;
			this.m_bCachedDisplayLabel = pDisplayLabel;
			this.mActivePage = -1;
			this.mCursorPage = pDocumentContext.ActivePageIndex;
			mCachedRotation = 0;

			this.mPageItems.Clear();

			if (pDocumentContext != null)
			{
				Pages _pages = pDocumentContext.Document.DocCatalog.Pages;

				ThumbnailItem2 pageItem = null;
				foreach (Page aPage in _pages)
				{
					pageItem = new ThumbnailItem2(this.mFont);
					pageItem.SetPage(aPage, pBoxSize, pDisplayLabel, mCachedRotation);
					this.mPageItems.Add(pageItem);
				}
				
				if (pageItem != null)
				{
					this.mPageWidth     = pageItem.Width;
					this.mPageHeight    = pageItem.Height;
				}
			} // If
		}

		public int CachedRotation
		{
			get
			{
				return mCachedRotation;
			}
		}

		/// <summary>
		/// No lower clamp here; UpdateLayout only limits the offset against the document height.
		/// </summary>
		public void SetOffset(ThumbnailView pThumbnailView, int pOffset)
		{
			this.mOffset = pOffset;
			this.UpdateLayout(pThumbnailView);
		}

		/// <summary>
		/// Scrolls relatively and stops at the top: offset 10 with delta -30 becomes 0.
		/// </summary>
		public void SetOffsetDelta(ThumbnailView pThumbnailView, int pOffsetDelta)
		{
			this.mOffset += pOffsetDelta;
			if (this.mOffset < 0)
			{
				this.mOffset = 0;
			}
			this.UpdateLayout(pThumbnailView);
		}

     	/// <summary>
     	/// Spare horizontal space per column after one item and its padding, never below 0.
     	/// Example: view width 300 with 2 columns and item width 100 gives 150 - 104 = 46; half of
     	/// it is used as the gap between thumbnails.
     	/// </summary>
     	int PageWidth
		{
			get
			{
				int iWidth = (mThumbnailView.Width / mColumnCount) - HorizPadding;
				if (iWidth < 0)
				{
					return 0;
				}
				return iWidth;
			}
		}

		/// <summary>
		/// Both use the document's active page, not the cursor page; with 2 columns page 5 is row
		/// 2, column 1.
		/// </summary>
		public int CurrentRow(DocumentContext pDocumentContext)
		{
			return pDocumentContext.ActivePageIndex / this.mColumnCount;
		}

		public int CurrentColumn(DocumentContext pDocumentContext)
		{
			return pDocumentContext.ActivePageIndex % this.mColumnCount;
		}

		public int TopRow()
		{
			return this.mStartIndex / this.mColumnCount;
		}

		/// <summary>
		/// Counts partially visible rows in mRowCount; with a start index of 4, 2 columns and 4
		/// rows this gives 2 + 4 - 2 = 4.
		/// </summary>
		public int BottomRow()
		{
			return (this.mStartIndex / this.mColumnCount) + mRowCount - 2;
		}

		public int CursorPage
		{
			get
			{
				return this.mCursorPage;
			}
		}

		public ThumbnailItem2 CursorPageItem
		{
			get
			{
				// Null when there is no cursor page or the index is beyond the items.
				if (mCursorPage < 0 || mCursorPage >= mPageItems.Count)
				{
					return null;
				}

				return this.mPageItems[mCursorPage];
			}
		}

		public BBRectangle GetThumbnailBox(int pIndex)
		{
			if (pIndex < 0 || pIndex >= mPageItems.Count)
			{
				return BBRectangle.Empty;
			}
			return mPageItems[pIndex].ThumbnailBox;
		}

		public int StartIndex
		{
			get
			{
				return this.mStartIndex;
			}
		}

		public int RowCount
		{
			get
			{
				return this.mRowCount;
			}
		}

		public int ColumnCount
		{
			get
			{
				return this.mColumnCount;
			}
		}

		/// <summary>
		/// Equals the view width divided by the column count (before PageWidth's clamp), e.g. 46 +
		/// 104 = 150. GetDropIndex uses it as the column width.
		/// </summary>
		int HorizIncrement
		{
			get
			{
				return this.PageWidth + this.HorizPadding;
			}
		}

		int HorizPadding
		{
			get
			{
				// Item width plus 4; this is the column pitch used to place items.
				return 4 + this.mPageWidth;
			}
		}

		int VertPadding
		{
			get
			{
				// Item height plus 8; this is the row pitch and the unit for converting the scroll
				// offset into rows.
				return 8 + this.mPageHeight;
			}
		}

		/// <summary>
		/// Height of all rows, rounding a partial last row up: 5 pages in 2 columns make 3 rows, so
		/// with item height 120 the result is 3 * 128 = 384.
		/// </summary>
		int DocHeight
		{
			get
			{
				int iTotalPages = this.mPageItems.Count;
				int iPageIndex  = (iTotalPages / this.mColumnCount) + ((iTotalPages % this.mColumnCount) > 0 ? 1 : 0);
				return iPageIndex * this.VertPadding;
			}
		}

		/// <summary>
		///  Return true if layout really changed
		/// </summary>
		bool CalculateLayout()
		{
			// Columns that fit the view, counting 4 extra units because the last column needs no
			// trailing gap: (300 + 4) / 104 = 2. A single item, or a view too narrow for one item,
			// gives 1 column.
			int ColumnCount = ( mThumbnailView.Width + 4 ) / this.HorizPadding;
			if (ColumnCount <= 0 || mPageItems == null || mPageItems.Count == 1)
			{
				ColumnCount = 1;
			}

			int VisibleHeight    = mThumbnailView.Height;
			// Whole rows that fit, plus one when the offset is not on a row boundary, plus one
			// unless mOffset plus the height's remainder over VertPadding is zero. Example: height
			// 400, pitch 128, offset 0 gives 3 + 0 + 1 = 4.
			int NewNumbOfRow     = ((VisibleHeight) / this.VertPadding) + ((mOffset % this.VertPadding) == 0 ? 0 : 1) + ((mOffset + VisibleHeight % this.VertPadding) == 0 ? 0 : 1);

			bool bLayoutChanged = false;
			if ((NewNumbOfRow != mRowCount) || (ColumnCount != mColumnCount))
			{
				mColumnCount = ColumnCount;
				mRowCount    = NewNumbOfRow;
				bLayoutChanged = true;
			}

			// fix Scroll Bar
			{
				int iDocHeight = this.DocHeight;
				// The scroll bar is told the document height and offset on every calculation, even
				// when the grid is unchanged.
				mThumbnailView.SetScrollBarPosition(iDocHeight, this.mOffset);
				if (iDocHeight < mThumbnailView.Height && mOffset != 0)
				{
					return true;  // LayoutChangedByScroll
				}
			}
			return bLayoutChanged;
		}

		/// <summary>
		/// Recomputes the grid, scroll bar and clamped offset, places the items of the visible
		/// slice and tells the page manager which pages are visible.
		/// </summary>
		public void UpdateLayout(ThumbnailView pThumbnailView)
		{
			mThumbnailView = pThumbnailView;
			this.CalculateLayout();
			int iDocHeight = this.DocHeight;
			// Runs when the need for a scroll bar disagrees with its visibility: the bar is
			// switched and the grid is recalculated so columns and rows reflect the view after the
			// switch.
			if (iDocHeight > pThumbnailView.Height != pThumbnailView.ScrollBarVisible)
			{
				pThumbnailView.ScrollBarVisible = iDocHeight > pThumbnailView.Height;
				this.CalculateLayout();
				iDocHeight = this.DocHeight;
			} // If

			// fix scroll bar
			{
				// If the document is taller than the view, the offset may not pass the last full
				// screen. If it is shorter, the offset goes back to 0. If the heights are equal,
				// the offset is left as it is.
				int differece = iDocHeight - pThumbnailView.Height;
				if (differece > 0)
				{
					if (mOffset > differece)
					{
						mOffset = differece;
						pThumbnailView.SetScrollBarPosition(iDocHeight, mOffset);
					}
				}
				else if (differece < 0)
				{
					mOffset = 0;
				}
			}
			
			int _offset = this.mOffset % this.VertPadding;
			// First visible item is the first item of the row at the offset. With offset 300,
			// pitch 128 and 2 columns, the slice starts at item 4, and its row is drawn at y = 8 -
			// 44 = -36, partly scrolled off.
			this.mStartIndex = this.mOffset / this.VertPadding * this.mColumnCount;
			int idx = this.mStartIndex;
			List<Page> pages = new List<Page>();
			int horizPad = this.PageWidth / 2;
			for (int row = 0; row < mRowCount; row++)
			{
				for (int column = 0; column < mColumnCount; column++)
				{
					if (idx >= mPageItems.Count)
					{
						goto outside;
					}
					ThumbnailItem2 pageItem = this.mPageItems[idx++];
					// Column x positions add the half-gap once per column so the spare width is
					// spread out. With pitch 104 and half-gap 23, column 0 starts at 27 and column
					// 1 at 154.
					pageItem.Location = new BBPoint(column * this.HorizPadding + 4 + (horizPad * (column + 1)), row * this.VertPadding + 8 - _offset);
					pages.Add(pageItem.Page);
				}
			}
		outside:

			this.mEndIndex = idx;
			pThumbnailView.Invalidate();

			Redline.Core.PageManager.UpdateThumbnailPages(pages);
		}

		/// <summary>
		/// Scrolls so the active item is fully in view. firstRow and lastRow hold item indices, not
		/// rows. With offset 200, pitch 128, 2 columns and height 400, the fully visible items are
		/// 4 to 7. An earlier item scrolls to the top of its row; a later one scrolls so that its
		/// row ends at the bottom of the view. The caller must run UpdateLayout afterwards.
		/// </summary>
		void EnsureThumbnailShown(ThumbnailView pThumbnailView)
		{
			if (this.mActivePage == -1)
			{
				return;
			}

			int firstRow = mOffset / this.VertPadding * mColumnCount + (mOffset % this.VertPadding != 0 ? mColumnCount : 0);
			int lastRow  = (mOffset + pThumbnailView.Height) / this.VertPadding * mColumnCount;

			if (this.mActivePage < firstRow)
			{
				this.mOffset = this.VertPadding * (mActivePage / this.mColumnCount);
				pThumbnailView.SetScrollBarPosition(this.DocHeight, this.mOffset);
			}
			else if (this.mActivePage > lastRow - 1)
			{
				this.mOffset = this.VertPadding * (mActivePage / this.mColumnCount) - pThumbnailView.Height + this.VertPadding;
				pThumbnailView.SetScrollBarPosition(this.DocHeight, this.mOffset);
			}
		}

		/// <summary>
		/// Same as EnsureThumbnailShown, but for the cursor page.
		/// </summary>
		void EnsureSelectionShown(ThumbnailView pThumbnailView)
		{
			if (this.mCursorPage == -1)
			{
				return;
			}

			int firstRow = mOffset / this.VertPadding * mColumnCount + (mOffset % this.VertPadding != 0 ? mColumnCount : 0);
			int lastRow = (mOffset + pThumbnailView.Height) / this.VertPadding * mColumnCount;

			if (this.mCursorPage < firstRow)
			{
				this.mOffset = this.VertPadding * (mCursorPage / this.mColumnCount);
				pThumbnailView.SetScrollBarPosition(this.DocHeight, this.mOffset);
			}
			else if (this.mCursorPage > lastRow - 1)
			{
				this.mOffset = this.VertPadding * (mCursorPage / this.mColumnCount) - pThumbnailView.Height + this.VertPadding;
				pThumbnailView.SetScrollBarPosition(this.DocHeight, this.mOffset);
			}
		}

		/// <summary>
		/// Marks the active page without moving the cursor or scrolling. Other selections are
		/// cleared except the current active item's. A notification is raised only if the old
		/// active item was selected or the new one was not. An index that is out of range or
		/// already active does nothing.
		/// </summary>
		public void SetActivePage(int pIndex)
		{
			bool bSelectionChanged = false;
			if (pIndex >= 0 && pIndex < this.mPageItems.Count && pIndex != this.mActivePage)
			{
				this.ClearAllSelectedPages(false);
				ThumbnailItem2 pageItem;
				if (this.mActivePage > -1)
				{
					pageItem = this.mPageItems[this.mActivePage];
					if (pageItem.SelectedPage)
					{
						bSelectionChanged = true;
					}
					pageItem.ActivatePage = false;
				}

				pageItem = this.mPageItems[pIndex];
				if (!pageItem.SelectedPage)
				{
					bSelectionChanged = true;
				}
				pageItem.ActivatePage = true;
				this.mActivePage = pIndex;
				this.mShiftMouseDownPage = pIndex;
			}

			if ( bSelectionChanged )
			{
				this.mThumbnailView.DoSelectedPagesUpdate();
			}
		}

		/// <summary>
		/// Like the one-argument overload, but the cursor moves too, the item is scrolled into view
		/// and layout is redone. Clearing other selections also counts as a change here.
		/// </summary>
		public void SetActivePage(ThumbnailView pThumbnailView, int pIndex)
		{
			bool bSelectionChanged = false;
			if (pIndex >= 0 && pIndex < this.mPageItems.Count && pIndex != this.mActivePage)
			{
				bSelectionChanged = this.ClearAllSelectedPages(false);
				ThumbnailItem2 pageItem;
				if (this.mActivePage > -1)
				{
					pageItem = this.mPageItems[this.mActivePage];
					if (pageItem.SelectedPage)
					{
						bSelectionChanged = true;
					}
					pageItem.ActivatePage = false;
				}

				pageItem = this.mPageItems[pIndex];
				if (!pageItem.SelectedPage)
				{
					bSelectionChanged = true;
				}
				pageItem.ActivatePage = true;
				this.mActivePage = pIndex;
				this.mCursorPage = pIndex;
				this.mShiftMouseDownPage = pIndex;

				this.EnsureThumbnailShown(pThumbnailView);
				this.UpdateLayout(pThumbnailView);
			}
			if (bSelectionChanged)
			{
				this.mThumbnailView.DoSelectedPagesUpdate();
			}
		}

		/// <summary>
		/// Clamps the index into range; on an empty list a non-negative index becomes -1. The range
		/// anchor moves with the cursor, and the view scrolls only when the cursor actually
		/// changes.
		/// </summary>
		public void SetCursorPage(ThumbnailView pThumbnailView, int pIndex)
		{
			if (pIndex < 0)
			{
				pIndex = 0;
			}
			else if (pIndex >= this.mPageItems.Count)
			{
				pIndex = this.mPageItems.Count - 1;
			}
			if (pIndex != this.mCursorPage)
			{
				this.mCursorPage         = pIndex;
				this.mShiftMouseDownPage = pIndex;
			
				this.EnsureSelectionShown(pThumbnailView);
				this.UpdateLayout(pThumbnailView);
			}
		}

		/// <summary>
		/// Toggles the cursor item's selection and makes it the range anchor; it repaints but
		/// raises no selection notification.
		/// </summary>
		internal void MouseCmdSelects(ThumbnailView pThumbnailView)
		{
			if (this.mCursorPage > -1)
			{
				ThumbnailItem2 pageItem = this.mPageItems[this.mCursorPage];
				pageItem.SelectedPage = !pageItem.SelectedPage;
			}
			this.mShiftMouseDownPage = this.mCursorPage;
			pThumbnailView.Invalidate();
		}

		#region ICloneable Members

		public object Clone()
		{
			return new ThumbnailViewInfo(this);
		}

		#endregion

		public bool NeedsToRefresh()
		{
			for (int i = this.mStartIndex; i < this.mEndIndex; i++)
			{
				ThumbnailItem2 pageItem = this.mPageItems[i];
				// A refresh is needed when a visible item has no cached thumbnail or needs a scale
				// more than 0.001 above the cached one; a cached image at a larger scale is kept.
				if (!pageItem.Page.HasCachedImage(PageCachedImageType.Thumb) || (pageItem.Scale - pageItem.Page.GetCachedImageScale(PageCachedImageType.Thumb) > 0.001f))
				{
					return true;
				}
			}

			return false;
		}

		public void PostDraw(Graphics pGraphics, BBRectangle pClipRect)
		{
			for (int i = this.mStartIndex; i < this.mEndIndex; i++)
			{
				ThumbnailItem2 pageItem = this.mPageItems[i];
				// An empty clip rectangle means no clipping, so every item in the slice is drawn.
				if (!pClipRect.IsEmpty)
				{
					if (!pageItem.BBox.IntersectsWith(pClipRect))
					{
						continue;
					}
				}

				pageItem.PostDraw(pGraphics);
			}
		}

		public bool Draw(APDFGraphics g2, BBRectangle pClipRect)
		{
			// Becomes false if any drawn item's Draw returns false. Highlight values are reset
			// each call and set only from the active item, so they stay empty when the active item
			// is clipped or off-screen.
			bool bAllImagesCached = true;

			mPageThumbnailHighlightRect = BBRectangle.Empty;
			mPageHighlighScale = 1;

			for (int i = mStartIndex; i < mEndIndex; i++)
			{
				ThumbnailItem2 pageItem = this.mPageItems[i];
				if (!pClipRect.IsEmpty)
				{
					if (!pageItem.BBox.IntersectsWith(pClipRect)) 
					{
						continue;
					}
				}
				
				g2.SmoothingMode = PDFSmoothingMode.AntiAlias;
				g2.PixelOffsetMode = PDFPixelOffsetMode.Half;
				g2.InterpolationMode = PDFInterpolationMode.HighQualityBicubic;

				// The second argument is true only for the cursor item.
				if (!pageItem.Draw(g2, pageItem.PageIndex == mCursorPage))
				{
					bAllImagesCached = false;
				}

                if (pageItem.ActivatePage)
                {
					mPageHighlighScale = pageItem.Scale;
					mPageThumbnailHighlightRect = pageItem.DrawViewRect(g2, Redline.Core.ActiveDocumentCanvas.PDFPageViewRectangleNoOffset);
                }
			}

			// The drop marker is drawn only after GetDropIndex has calculated a location. With
			// several columns it is a vertical 40-unit line in the gap between items; with one
			// column it is a horizontal line between rows.
			if (mDragActive && !mDropLocation.IsEmpty)
			{
				g2.SmoothingMode = PDFSmoothingMode.AntiAlias;

				BBPoint pTopPoint, pBottomPoint;
				if (mColumnCount > 1)
				{
					pTopPoint    = new BBPoint(mDropLocation.X, (mDropLocation.Y - 20));
					pBottomPoint = new BBPoint(mDropLocation.X, (mDropLocation.Y + 20));
				}
				else
				{
					pTopPoint    = new BBPoint((mDropLocation.X - 20), mDropLocation.Y);
					pBottomPoint = new BBPoint((mDropLocation.X + 20), mDropLocation.Y);
				}
				DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFPen pen = g2.CreatePen(BBColor.BB_BLUE10, 3.0f);
				g2.DrawLine(pen, pTopPoint, pBottomPoint);
				pen.Dispose();
			}

			return bAllImagesCached;
		}

		/// <summary>
		/// Same cache test as NeedsToRefresh; the pages it collects are handed to the view to load.
		/// </summary>
		public void BuildThumbnailLoad(ThumbnailView pThumbnailView)
		{
			List<Page> pages = new List<Page>();
			for (int i = this.mStartIndex; i < this.mEndIndex; i++)
			{
				ThumbnailItem2 pageItem = this.mPageItems[i];
				if (!pageItem.Page.HasCachedImage(PageCachedImageType.Thumb) || (pageItem.Scale - pageItem.Page.GetCachedImageScale(PageCachedImageType.Thumb) > 0.001f))
				{
					pages.Add(pageItem.Page);
				}
			}

			pThumbnailView.SetThumbnailLoad(pages);
		}

		/// <summary>
		/// Resizes every item and takes the grid dimensions from the first one (0 when there are
		/// none). Layout runs twice: once so EnsureThumbnailShown sees the new pitch, and again to
		/// apply the offset it may have changed.
		/// </summary>
		internal void SetBoxSize(ThumbnailView pThumbnailView, int pSize, bool pDisplayLabel)
		{
			this.mThumbnailView = pThumbnailView;
			foreach (ThumbnailItem2 pageItem in this.mPageItems)
			{
				pageItem.SetBoxSize(pSize, pDisplayLabel, this.mCachedRotation);
			}

			if (this.mPageItems.Count > 0)
			{
				ThumbnailItem2 pageItem = this.mPageItems[0];
				this.mPageHeight = pageItem.Height;
				this.mPageWidth  = pageItem.Width;
			}
			else
			{
				this.mPageHeight = 0;
				this.mPageWidth  = 0;
			}

			this.UpdateLayout(pThumbnailView);
			this.EnsureThumbnailShown(pThumbnailView);
			this.UpdateLayout(pThumbnailView);
		}

		/// <summary>
		/// The old drop location is cleared, so no marker is drawn until GetDropIndex calculates a
		/// new one.
		/// </summary>
		internal void StartShowingDragccursor()
		{
			this.mDragActive  = true;
			this.mDropLocation = Point.Empty;
		}

		internal void StopShowingDragCursor()
		{
			this.mDragActive = false;
			this.mDropLocation = Point.Empty;
		}

		/// <summary>
		/// Converts a point to a drop index: pointing at item n gives n - 1 for its left half (top
		/// half in one column) and n for its right or bottom half. Example with 2 columns and width
		/// 150: x = 200, y = 10 is the left half of item 1 and gives 0, so the top-left half of
		/// item 0 gives -1. A point past the last item gives the item count. Optionally stores
		/// where to draw the drop marker.
		/// </summary>
		internal int GetDropIndex(BBPoint mousePoint, bool pWantCalculatedDraggingDropLocation)
		{
			int _colWidth = this.HorizIncrement;
			int column    = mousePoint.X / _colWidth;
			bool left     = (mousePoint.X % _colWidth) < (_colWidth / 2);

			// A point right of the last column counts as the right half of the last column.
			if (column > this.mColumnCount - 1)
			{
				column--;
				left = false;
			}
			int row      = (this.mOffset + mousePoint.Y) / this.VertPadding;
			bool isTop   = ((this.mOffset + mousePoint.Y) % this.VertPadding) < (this.VertPadding / 2);

			int newMouseDown = column + (row * mColumnCount);
			if (newMouseDown >= this.mPageItems.Count)
			{
				newMouseDown = this.mPageItems.Count - 1;
				row = newMouseDown / mColumnCount;
				column = newMouseDown % mColumnCount;
				left = false;
				isTop = false;
			}
			else
			{
				newMouseDown--;
			}

			int iHorizSpace = this.PageWidth / 2;
			if (this.mColumnCount > 1)
			{
				if (!left) { newMouseDown++; }

				if (pWantCalculatedDraggingDropLocation)
				{
					int _X;
					// At the outer edges the marker x is computed from the item's own position;
					// between columns it sits on the column boundary.
					if ((column == 0 && left != false) || (column == mColumnCount -1 && !left))
					{
						_X =  column * this.HorizPadding + (left ? 0 : this.HorizPadding) + 2 +  (column + 1)* iHorizSpace ;
					}
					else
					{
						_X = (column + ( left ? 0 : 1)) * _colWidth;
					}

                    int _Y = row * this.VertPadding - this.mOffset + this.VertPadding / 2 + 1;
					mDropLocation        = new Point(_X, _Y);
				}
			}
			else
			{
				if (!isTop) { newMouseDown++; }

				if (pWantCalculatedDraggingDropLocation)
				{
					int _X       = this.HorizPadding / 2 + 1 + iHorizSpace;
                    int _Y       = row * this.VertPadding - this.mOffset + (isTop ? 0 : this.VertPadding) + 2;
					mDropLocation = new Point(_X, _Y);
				}
			}

			return newMouseDown;
		}
		/// <summary>
		/// Same computation for an item index instead of a point. left and isTop are always false,
		/// so an index below the count is returned unchanged and the marker goes after that item;
		/// an index at or past the count gives the count.
		/// </summary>
		internal int GetDropIndex(int i , bool pWantCalculatedDraggingDropLocation)
		{
			int column = i % mColumnCount;
			bool left = false;

			if (column > this.mColumnCount - 1)
			{
				column--;
				left = false;
			}
			int row = i / mColumnCount;
			bool isTop = false;

			int newMouseDown = column + (row * mColumnCount);
			if (newMouseDown >= this.mPageItems.Count)
			{
				newMouseDown = this.mPageItems.Count - 1;
				row = newMouseDown / mColumnCount;
				column = newMouseDown % mColumnCount;
				left = false;
				isTop = false;
			}
			else
			{
				newMouseDown--;
			}

			int iHorizSpace = this.PageWidth / 2;
			if (this.mColumnCount > 1)
			{
				if (!left) { newMouseDown++; }

				if (pWantCalculatedDraggingDropLocation)
				{
					int _X;
					if ((column == 0 && left != false) || (column == mColumnCount - 1 && !left))
					{
						_X = column * this.HorizPadding + (left ? 0 : this.HorizPadding) + 2 + (column + 1) * iHorizSpace;
					}
					else
					{
						_X = (column + (left ? 0 : 1)) * HorizIncrement;
					}

					int _Y = row * this.VertPadding - this.mOffset + this.VertPadding / 2 + 1;
					mDropLocation = new Point(_X, _Y);
				}
			}
			else
			{
				if (!isTop) { newMouseDown++; }

				if (pWantCalculatedDraggingDropLocation)
				{
					int _X = this.HorizPadding / 2 + 1 + iHorizSpace;
					int _Y = row * this.VertPadding - this.mOffset + (isTop ? 0 : this.VertPadding) + 2;
					mDropLocation = new Point(_X, _Y);
				}
			}

			return newMouseDown;
		}

		/// <summary>
		/// Hit-tests a point and updates the selection, returning the item index or -1 when no
		/// visible item holds the point. With pWantSelectiontToChange the item's selection is
		/// toggled (a non-shift select clears all others first) and it becomes the cursor. Without
		/// it, a non-shift click selects an unselected item but deselects a selected one without
		/// notifying, and a shift click selects it. With pDoArrangeForDrag and an anchor, the whole
		/// span between the anchor and the click is selected; otherwise the click becomes the
		/// anchor.
		/// </summary>
		internal int GetThumbnailIndexForPoint(BBPoint pLocation, bool pAllowShiftClick, bool pDoArrangeForDrag, bool pWantSelectiontToChange)
		{
			bool selectionwChanged = false;

			int index = FindItemIndex(pLocation);
			if (index < this.mPageItems.Count)
			{
				this.mMouseDownPage = index;
				ThumbnailItem2 pageItem = this.mPageItems[index];				
				if ( pWantSelectiontToChange ) // single or not
				{
					if (pageItem.SelectedPage)
					{
						pageItem.SelectedPage = false;
					}
					else
					{
						if (!pAllowShiftClick)
						{
							if (this.ClearAllSelectedPages(true))
							{
								selectionwChanged = true;
							}
						}

						pageItem.SelectedPage = true;
						selectionwChanged = true;
					}

					this.mCursorPage = index;
				}
				else if (!pAllowShiftClick && !pageItem.SelectedPage)
				{
					pageItem.SelectedPage = true;
					selectionwChanged = true;
				}
				else
				{
					pageItem.SelectedPage = pAllowShiftClick;
					if (pAllowShiftClick)
					{
						selectionwChanged = true;
					}
				}

				if (pDoArrangeForDrag && this.mShiftMouseDownPage != -1)
				{
					if (!pAllowShiftClick)
					{
						if (this.ClearAllSelectedPages(true))
						{
							selectionwChanged = true;
						}
					}

					int iPageMin = Math.Min(this.mMouseDownPage, this.mShiftMouseDownPage);
					int iPageMax = Math.Max(this.mMouseDownPage, this.mShiftMouseDownPage);
					for (int i = iPageMin; i <= iPageMax; i++)
					{
						if (!this.mPageItems[i].SelectedPage)
						{						
							this.mPageItems[i].SelectedPage = true;
							selectionwChanged = true;
						}
					}

					if (this.mShiftMouseDownPage == -1)
					{
						this.mShiftMouseDownPage = this.mMouseDownPage;
					}
				}
				else
				{
					this.mShiftMouseDownPage = this.mMouseDownPage;
				}
			}
			else
			{
				this.mMouseDownPage = -1;
			}

			if (selectionwChanged)
			{
				this.mThumbnailView.DoSelectedPagesUpdate();
			}

			return this.mMouseDownPage;
		}

		/// <summary>
		/// Returns the last mouse-down index and resets it to -1; the finally block makes the reset
		/// happen after the value is read.
		/// </summary>
		internal int ResetMouseDown(Point pLocation)
		{
			try
			{
				return this.mMouseDownPage;
			}
			finally
			{
				this.mMouseDownPage = -1;
			}
		}

		/// <summary>
		/// With false, the active item keeps its selection. Returns whether any item was
		/// deselected.
		/// </summary>
		internal bool ClearAllSelectedPages(bool pAllowActivePageToSelected)
		{
			bool isChanged = false;

			foreach (ThumbnailItem2 item in this.mPageItems)
			{
				if (pAllowActivePageToSelected || !item.ActivatePage)
				{
					if (item.SelectedPage)
					{
						item.SelectedPage = false;
						isChanged = true;
					} // If
				} // If
			} // For each

			return isChanged;
		}

		internal List<int> SelectedPages()
		{
			List<int> pages = new List<int>();

			foreach (ThumbnailItem2 item in this.mPageItems)
			{
				if (item.SelectedPage)
				{					
					pages.Add(item.PageIndex);
				}
			}

			return pages;
		}

		internal int GetSelectedPagesCount()
		{
			int iCount = 0;
			foreach (ThumbnailItem2 item in this.mPageItems)
			{
				if (item.SelectedPage)
				{
					++iCount;
				}
			}

			return iCount;
		}

		/// <summary>
		/// Null clears every selection except the active item's. A list clears all selections, then
		/// selects its in-range indices and skips the others; duplicates change nothing.
		/// </summary>
		internal bool SelectPages(List<int> pages)
		{
			bool changed = ClearAllSelectedPages(pages == null ? false : true);
			if (pages != null)
			{
				foreach (int i in pages)
				{
					if (i >= 0 && i < this.mPageItems.Count)
					{
						if (this.mPageItems[i].SelectedPage == false)
						{
							changed = true;
							this.mPageItems[i].SelectedPage = true;
						} // If
					} // If
				}
			} // If

			if (changed)
			{
				this.mThumbnailView.DoSelectedPagesUpdate();
			}
			return changed;
		}

		/// <summary>
		/// On a non-empty list this always notifies: either some item was selected and got cleared,
		/// or none was and they all become selected.
		/// </summary>
		internal void SelectAllPages()
		{
			bool changed = this.ClearAllSelectedPages(true);

			foreach (ThumbnailItem2 item in this.mPageItems)
			{
				if (item.SelectedPage == false)
				{
					item.SelectedPage = true;
					changed = true;
				}
			}

			if (changed)
			{
				this.mThumbnailView.DoSelectedPagesUpdate();
			}
		}

		/// <summary>
		/// Index of the first item, from the row under the point to the end of the visible slice,
		/// whose box with label holds the point; the item count when there is none.
		/// </summary>
		private int FindItemIndex(BBPoint pLocation)
		{
			// ignore x
			int row = (this.mOffset + pLocation.Y) / this.VertPadding;
			int index = row * this.mColumnCount;
			// A point above the document gives a negative row, so the scan starts at item 0.
			if (index < 0)
			{
				index = 0;
			}

			for (; index < this.mPageItems.Count && index < this.mEndIndex; index++)
			{
				if (mPageItems[index].BBoxWithLabel.Contains(pLocation))
				{
					break;
				}
			}
			return index < this.mEndIndex ? index : this.mPageItems.Count;
		}

		/// <summary>
		/// Returns null when no visible item holds the point.
		/// </summary>
		internal string GetThumbnailHint(BBPoint location)
		{
			int i = FindItemIndex(location);
			if (i < this.mPageItems.Count)
			{
				ThumbnailItem2 item = this.mPageItems[i];
				return item.GetToolTip(location);
			}
			return null;
		}

		/// <summary>
		/// Finds the item by page reference and returns its box from the latest layout, or Empty
		/// when the page has no item.
		/// </summary>
		internal BBRectangle GetVisibleRect(Page page)
		{
			foreach (ThumbnailItem2 item in this.mPageItems)
			{
				if (item.Page == page)
				{
					return item.BBox;
				}
			}

			return BBRectangle.Empty;
		}

		internal float PageHighlightScale
		{
			get
			{
				return this.mPageHighlighScale;
			}
		}

		internal BBRectangle PageHighlightRectangle
		{
			get
			{
				return this.mPageThumbnailHighlightRect;
			}
		}

		/// <summary>
		/// True when the point lies within 3 units on either side of the highlight rectangle's
		/// edge: inside it grown by 3, outside it shrunk by 3.
		/// </summary>
		internal bool IsPageRectangleClicked(BBPoint dPDFPoint)
		{
			if (mPageThumbnailHighlightRect.IsEmpty)
			{
				return false;
			}

			BBRectangle rBigHighlightRect = mPageThumbnailHighlightRect;
			BBRectangle rSmallHighlighRect = mPageThumbnailHighlightRect;

			rBigHighlightRect.Inflate(3, 3);
			rSmallHighlighRect.Inflate(-3, -3);

			return ((rBigHighlightRect.Contains(dPDFPoint)) && (!rSmallHighlighRect.Contains(dPDFPoint)));
		}

		ThumbnailView mThumbnailView;
		Font          mFont;
		/// <summary>
		/// Scroll position from the top of the grid, in the same units as VertPadding.
		/// </summary>
		int           mOffset;
		int           mColumnCount;
		int           mRowCount;
		int mPageWidth;
		int mPageHeight;
		int mStartIndex;
		int mEndIndex;
		List<ThumbnailItem2> mPageItems;
		/// <summary>
		/// Cursor and active page are item indices; -1 means none.
		/// </summary>
		int mCursorPage;
		int mActivePage;
		int          mMouseDownPage;
		/// <summary>
		/// Anchor for range selection; -1 means none.
		/// </summary>
		int          mShiftMouseDownPage;
		bool         mDragActive;
		/// <summary>
		/// Drop-marker position in view coordinates; Empty means no marker is drawn.
		/// </summary>
		Point        mDropLocation;
		BBRectangle  mPageThumbnailHighlightRect;
		float		 mPageHighlighScale;
		/// <summary>
		/// Only ever set to 0 in this class and passed to each item with the box size.
		/// </summary>
		int mCachedRotation;
        /// <summary>
        /// Box size and label flag from the last ReloadPages call, reused by DocCatalogUpdated.
        /// </summary>
        int m_iCachedBoxSize;
		bool m_bCachedDisplayLabel;
	}
}
