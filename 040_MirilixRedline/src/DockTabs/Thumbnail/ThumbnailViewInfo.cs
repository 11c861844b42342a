/*
 * Lays out and draws a grid of page thumbnails for a PDF document tab, and tracks the scroll
 * offset, the active page, the page selection and a drop-position marker. ReloadPages builds one
 * ThumbnailItem2 per page but does no layout. UpdateLayout works out the column and row counts
 * from the ThumbnailView size, clamps the vertical pixel offset, positions the visible items and
 * records the visible index range. Draw, NeedsToRefresh and BuildThumbnailLoad loop only over that
 * range. Scrolling, box-size changes and view-driven active-page changes end in UpdateLayout.
 * Hit-test methods map view points to item indices using the same 4-pixel margins and the current
 * offset.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DradeZa;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Redline.DockTabs.Thumbnail
{
	public class ThumbnailViewInfo : ICloneable
	{
		private Redline m_oRedline;

		/// <summary>
		/// Column count. The private RefreshSettings sets it to 1 and
		/// UpdateItemsWideAndScrollbarDisplay keeps it at least 1, which is what the divisions by
		/// it depend on.
		/// </summary>
		private int m_iItemsWide;

		/// <summary>
		/// Despite its name, this holds a row count: the number of rows placed per layout pass,
		/// including rows that are only partly visible.
		/// </summary>
		private int m_iPixelsTall;

		/// <summary>
		/// Vertical scroll position, in pixels, from the top of the whole grid.
		/// </summary>
		private int m_iYBoxOffset;

		/// <summary>
		/// First item index laid out by the last UpdateLayout.
		/// </summary>
		private int m_iStartBoxOffset;

		/// <summary>
		/// One past the last item laid out, so [start, end) is the visible range.
		/// </summary>
		private int m_iEndBoxOffset;

		/// <summary>
		/// Rotation passed to each item's SetPage and SetBoxSize; ReloadPages resets it to 0.
		/// </summary>
		private int m_iCachedRotation;

		private List<ThumbnailItem2> m_cThumbs;

		/// <summary>
		/// -1 means there is no active page.
		/// </summary>
		private int m_iActivePageIndex;

		/// <summary>
		/// Item hit by the last GetItemIndexAt, or -1. FetchWorkingPageIndex returns it and clears
		/// it.
		/// </summary>
		private int m_iWorkingPageIndex;

		/// <summary>
		/// When true and a marker location is set, Draw paints a diamond at
		/// m_pointHighlightLocation.
		/// </summary>
		private bool m_bHisliteSite;

		private int m_iItemHeight;

		private int m_iItemWidth;

		/// <summary>
		/// Marker centre in view coordinates, set by GetHighlightIndex. Point.Empty suppresses the
		/// marker.
		/// </summary>
		private Point m_pointHighlightLocation;

		private Font m_oFont;

		/// <summary>
		/// Filled by Draw from the active item; Draw resets it to empty first, so it stays empty
		/// when the active item is not drawn.
		/// </summary>
		private Rectangle m_rectActivePageLocation;

		private float m_fActivePageScale;

		private int m_iBoxSize;

		private bool m_bDisplayLabel;

		/// <summary>
		/// Anchor for shift-click range selection; -1 until a page is activated or clicked.
		/// </summary>
		private int m_iNewSelectIndx;

		public ThumbnailViewInfo(Redline pRedLine, PDFDocumentTab pDocTab, int pBoxSize, bool pDisplayLabel, Font pFont)
		{
			m_iNewSelectIndx = -1;
			m_iWorkingPageIndex = -1;
			m_oRedline = pRedLine;
			m_cThumbs = new List<ThumbnailItem2>();
			m_iStartBoxOffset = 0;
			m_iEndBoxOffset = 0;
			m_bHisliteSite = false;
			m_pointHighlightLocation = Point.Empty;
			m_oFont = pFont;
			m_rectActivePageLocation = Rectangle.Empty;
			m_fActivePageScale = 1f;
			RefreshSettings(pDocTab, pBoxSize, pDisplayLabel);
		}

		/// <summary>
		/// Copies layout and selection state and clones each item. m_iBoxSize, m_bDisplayLabel and
		/// the highlight fields are not copied and keep their default values.
		/// </summary>
		private ThumbnailViewInfo(ThumbnailViewInfo pCloneSource)
		{
			m_oRedline = pCloneSource.m_oRedline;
			m_oFont = pCloneSource.m_oFont;
			m_iYBoxOffset = pCloneSource.m_iYBoxOffset;
			m_iItemsWide = pCloneSource.m_iItemsWide;
			m_iPixelsTall = pCloneSource.m_iPixelsTall;
			m_rectActivePageLocation = pCloneSource.m_rectActivePageLocation;
			m_fActivePageScale = pCloneSource.m_fActivePageScale;
			m_iItemWidth = pCloneSource.m_iItemWidth;
			m_iItemHeight = pCloneSource.m_iItemHeight;
			m_iStartBoxOffset = pCloneSource.m_iStartBoxOffset;
			m_iEndBoxOffset = pCloneSource.m_iEndBoxOffset;
			m_iCachedRotation = pCloneSource.m_iCachedRotation;
			m_cThumbs = new List<ThumbnailItem2>();
			foreach (ThumbnailItem2 cThumb in pCloneSource.m_cThumbs)
			{
				m_cThumbs.Add((ThumbnailItem2)cThumb.Clone());
			}
			m_iActivePageIndex = pCloneSource.m_iActivePageIndex;
			m_iWorkingPageIndex = pCloneSource.m_iWorkingPageIndex;
			m_iNewSelectIndx = pCloneSource.m_iNewSelectIndx;
		}

		/// <summary>
		/// Resets the column and row counts, the offset, the active index and the item size before
		/// loading. With no tab or no pages, the item size stays 0.
		/// </summary>
		private void RefreshSettings(PDFDocumentTab pDocTab, int pBoxSize, bool pDisplayLabel)
		{
			m_iItemsWide = 1;
			m_iPixelsTall = 0;
			m_iYBoxOffset = 0;
			m_iActivePageIndex = -1;
			m_iItemWidth = 0;
			m_iItemHeight = 0;
			ReloadPages(pDocTab, pBoxSize, pDisplayLabel);
		}

		/// <summary>
		/// Reloads pages with the last box size and label flag. The offset and the column count are
		/// left untouched.
		/// </summary>
		internal void RefreshSettings(PDFDocumentTab pDocTab)
		{
			ReloadPages(pDocTab, m_iBoxSize, m_bDisplayLabel);
		}

		/// <summary>
		/// Rebuilds the items in document order and clears the active page. Width and height come
		/// from the last page's item; with no pages they keep their previous values.
		/// </summary>
		public void ReloadPages(PDFDocumentTab pDocTab, int pBoxSize, bool pDisplayLabel)
		{
			m_iBoxSize = pBoxSize;
			m_bDisplayLabel = pDisplayLabel;
			m_iActivePageIndex = -1;
			m_iCachedRotation = 0;
			m_cThumbs.Clear();
			if (pDocTab != null)
			{
				Pages pages = pDocTab.Document.DocCatalog.Pages;
				ThumbnailItem2 thumbnailItem = null;
				foreach (Page item in pages)
				{
					thumbnailItem = new ThumbnailItem2(m_oFont);
					thumbnailItem.SetPage(item, pBoxSize, pDisplayLabel, m_iCachedRotation);
					m_cThumbs.Add(thumbnailItem);
				}
				if (thumbnailItem != null)
				{
					m_iItemWidth = thumbnailItem.Width;
					m_iItemHeight = thumbnailItem.Height;
				}
			}
		}

		public int CachedRotation => m_iCachedRotation;

		public void SetOffset(ThumbnailView pThumbnailView, int pOffset)
		{
			m_iYBoxOffset = pOffset;
			UpdateLayout(pThumbnailView, true);
		}

		/// <summary>
		/// Clamps at 0 before the forced layout; for example, offset 10 with a delta of -25 becomes
		/// 0.
		/// </summary>
		public void SetOffsetDelta(ThumbnailView pThumbnailView, int pOffsetDelta)
		{
			m_iYBoxOffset += pOffsetDelta;
			if (m_iYBoxOffset < 0)
			{
				m_iYBoxOffset = 0;
			}
			UpdateLayout(pThumbnailView, true);
		}

		/// <summary>
		/// Adds the 4-pixel gap between items. Every row, column and hit-test calculation uses
		/// these padded sizes.
		/// </summary>
		private int GetItemWidthWithMargin()
		{
			return 4 + m_iItemWidth;
		}

		private int GetItemHeightWithMargin()
		{
			return 4 + m_iItemHeight;
		}

		/// <summary>
		/// Height of all rows in pixels: the item count rounded up to whole rows, times the row
		/// height. For example, 10 pages 3 wide with items 100 tall give 4 rows × 104 = 416.
		/// </summary>
		private int TotalVerticalSizeIfScrollbarActive()
		{
			int count = m_cThumbs.Count;
			return (count / m_iItemsWide + ((count % m_iItemsWide > 0) ? 1 : 0)) * GetItemHeightWithMargin();
		}

		/// <summary>
		/// Columns are (view width + 4) / padded item width, at least 1; for example, width 300
		/// with items 96 wide gives 304 / 100 = 3. Rows are the full rows in the view, plus up to
		/// two for partial rows. Returns true when either count changed, or when the content is
		/// shorter than the view while scrolled.
		/// </summary>
		private bool UpdateItemsWideAndScrollbarDisplay(ThumbnailView pThumbnailView)
		{
			int num = (pThumbnailView.Width + 4) / GetItemWidthWithMargin();
			if (num <= 0)
			{
				num = 1;
			}
			int height = pThumbnailView.Height;
			int num2 = height / GetItemHeightWithMargin() + ((m_iYBoxOffset % GetItemHeightWithMargin() != 0) ? 1 : 0) + ((m_iYBoxOffset + height % GetItemHeightWithMargin() != 0) ? 1 : 0);
			bool result = false;
			if (num2 != m_iPixelsTall || num != m_iItemsWide)
			{
				m_iItemsWide = num;
				m_iPixelsTall = num2;
				result = true;
			}
			int num3 = TotalVerticalSizeIfScrollbarActive();
			// The scrollbar range and position are pushed to the view on every call, even when
			// nothing changed.
			pThumbnailView.SetScrollBarPosition(num3, m_iYBoxOffset);
			if (num3 < pThumbnailView.Height && m_iYBoxOffset != 0)
			{
				return true;
			}
			return result;
		}

		public void UpdateLayout(ThumbnailView pThumbnailView, bool pForceRefresh)
		{
			// Unless forced, does nothing when neither count changed.
			if (!UpdateItemsWideAndScrollbarDisplay(pThumbnailView) && !pForceRefresh)
			{
				return;
			}
			int num = TotalVerticalSizeIfScrollbarActive();
			// After the scrollbar visibility is toggled, the counts are recomputed against the
			// view and the total height is read again.
			if (num > pThumbnailView.Height != pThumbnailView.ScrollBarVisible)
			{
				pThumbnailView.ScrollBarVisible = num > pThumbnailView.Height;
				UpdateItemsWideAndScrollbarDisplay(pThumbnailView);
				num = TotalVerticalSizeIfScrollbarActive();
			}
			// num2 is the largest offset that still fills the view. For example, a total of 416 in
			// a view 300 tall caps the offset at 116; when everything fits, the offset resets to
			// 0.
			int num2 = num - pThumbnailView.Height;
			if (num2 > 0 && m_iYBoxOffset > num2)
			{
				m_iYBoxOffset = num2;
				pThumbnailView.SetScrollBarPosition(num, m_iYBoxOffset);
			}
			else if (num2 < 0)
			{
				m_iYBoxOffset = 0;
			}
			// num3 is how far the top row is scrolled out of view, and every item is shifted up by
			// it. For example, offset 250, row height 104 and 3 columns give start row 2, start
			// index 6 and a shift of 42.
			int num3 = m_iYBoxOffset % GetItemHeightWithMargin();
			m_iStartBoxOffset = m_iYBoxOffset / GetItemHeightWithMargin() * m_iItemsWide;
			int num4 = m_iStartBoxOffset;
			List<Page> list = new List<Page>();
			for (int i = 0; i < m_iPixelsTall && num4 < m_cThumbs.Count; i++)
			{
				for (int j = 0; j < m_iItemsWide && num4 < m_cThumbs.Count; j++)
				{
					ThumbnailItem2 thumbnailItem = m_cThumbs[num4++];
					thumbnailItem.Location = new Point(j * GetItemWidthWithMargin() + 4, i * GetItemHeightWithMargin() + 4 - num3);
					list.Add(thumbnailItem.Page);
				}
			}
			m_iEndBoxOffset = num4;
			pThumbnailView.Invalidate();
			// Passes the pages placed in this pass to the Redline object's background queue.
			m_oRedline.QueuePageIndicatorVisiblePagesBackground(list);
		}

		/// <summary>
		/// num is the first fully visible index, skipping a partly hidden top row; num2 is the end
		/// of the last full row in view. An active row above the view is moved to the top. One
		/// below is moved so that its bottom meets the view's bottom: for example, active 20, 3
		/// wide, rows 104 and view 300 give 624 − 300 + 104 = 428. Only the offset and scrollbar
		/// change here.
		/// </summary>
		private void ScrollToActivePageIfNotVisible(ThumbnailView pThumbnailView)
		{
			if (m_iActivePageIndex != -1)
			{
				int num = m_iYBoxOffset / GetItemHeightWithMargin() * m_iItemsWide + ((m_iYBoxOffset % GetItemHeightWithMargin() != 0) ? m_iItemsWide : 0);
				int num2 = (m_iYBoxOffset + pThumbnailView.Height) / GetItemHeightWithMargin() * m_iItemsWide;
				if (m_iActivePageIndex < num)
				{
					m_iYBoxOffset = GetItemHeightWithMargin() * (m_iActivePageIndex / m_iItemsWide);
					pThumbnailView.SetScrollBarPosition(TotalVerticalSizeIfScrollbarActive(), m_iYBoxOffset);
				}
				else if (m_iActivePageIndex > num2 - 1)
				{
					m_iYBoxOffset = GetItemHeightWithMargin() * (m_iActivePageIndex / m_iItemsWide) - pThumbnailView.Height + GetItemHeightWithMargin();
					pThumbnailView.SetScrollBarPosition(TotalVerticalSizeIfScrollbarActive(), m_iYBoxOffset);
				}
			}
		}

		/// <summary>
		/// Ignores an index that is out of range or already active. Clears the selection of every
		/// item except the old active one, moves the active flag and makes the page the shift
		/// anchor. Unlike the view overload, it neither scrolls nor lays out.
		/// </summary>
		public void SetActivePage(int pIndex)
		{
			if (pIndex >= 0 && pIndex < m_cThumbs.Count && pIndex != m_iActivePageIndex)
			{
				SelectAllPages(pNone: false);
				if (m_iActivePageIndex > -1)
				{
					ThumbnailItem2 thumbnailItem = m_cThumbs[m_iActivePageIndex];
					thumbnailItem.ActivatePage = false;
				}
				ThumbnailItem2 thumbnailItem2 = m_cThumbs[pIndex];
				thumbnailItem2.ActivatePage = true;
				m_iActivePageIndex = pIndex;
				m_iNewSelectIndx = pIndex;
			}
		}

		/// <summary>
		/// Same state change as the one-argument overload, then scrolls the page into view and
		/// forces a layout.
		/// </summary>
		public void SetActivePage(ThumbnailView pThumbnailView, int pIndex)
		{
			if (pIndex >= 0 && pIndex < m_cThumbs.Count && pIndex != m_iActivePageIndex)
			{
				SelectAllPages(pNone: false);
				if (m_iActivePageIndex > -1)
				{
					ThumbnailItem2 thumbnailItem = m_cThumbs[m_iActivePageIndex];
					thumbnailItem.ActivatePage = false;
				}
				ThumbnailItem2 thumbnailItem2 = m_cThumbs[pIndex];
				thumbnailItem2.ActivatePage = true;
				m_iActivePageIndex = pIndex;
				m_iNewSelectIndx = pIndex;
				ScrollToActivePageIfNotVisible(pThumbnailView);
				UpdateLayout(pThumbnailView, true);
			}
		}

		public object Clone()
		{
			return new ThumbnailViewInfo(this);
		}

		/// <summary>
		/// True when a visible item has no cached thumbnail, or its cached scale is more than 0.001
		/// below the item's scale. A cached image at a larger scale is accepted.
		/// </summary>
		public bool NeedsToRefresh()
		{
			for (int i = m_iStartBoxOffset; i < m_iEndBoxOffset; i++)
			{
				ThumbnailItem2 thumbnailItem = m_cThumbs[i];
				if (!thumbnailItem.Page.HasCachedImage(PageCachedImageType.ThumbnailPhotoShopType) || thumbnailItem.Scale - thumbnailItem.Page.GetCachedImageScale(PageCachedImageType.ThumbnailPhotoShopType) > 0.001f)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns false if any drawn item's Draw returned false. A non-empty clip skips items that
		/// do not intersect it, while an empty clip draws every visible item.
		/// </summary>
		public bool Draw(APDFGraphics g2, Rectangle pClipRect)
		{
			bool result = true;
			m_rectActivePageLocation = Rectangle.Empty;
			m_fActivePageScale = 1f;
			for (int i = m_iStartBoxOffset; i < m_iEndBoxOffset; i++)
			{
				ThumbnailItem2 thumbnailItem = m_cThumbs[i];
				if (!pClipRect.IsEmpty && !thumbnailItem.BBox.IntersectsWith(pClipRect))
				{
					continue;
				}
				g2.SmoothingMode = SmoothingMode.AntiAlias;
				g2.PixelOffsetMode = PixelOffsetMode.Half;
				g2.InterpolationMode = InterpolationMode.Bilinear;
				if (!thumbnailItem.Draw(g2))
				{
					result = false;
				}
				if (thumbnailItem.ActivatePage)
				{
					m_fActivePageScale = thumbnailItem.Scale;
					// Records the active item's scale and the rectangle that
					// GetIsPointInActivePage tests against.
					m_rectActivePageLocation = thumbnailItem.RecalculateThumbnailLocationRect(g2, m_oRedline.ActiveViewManager.DocumentView.PDFPageViewRectangleNoOffset);
				}
			}
			if (m_bHisliteSite && !m_pointHighlightLocation.IsEmpty)
			{
				g2.SmoothingMode = SmoothingMode.HighQuality;
				int num = 0;
				int num2;
				int num3;
				// With several columns the diamond is narrow and tall (±5 by ±20), matching a
				// marker on a column edge. With one column it is wide and flat, matching a marker
				// on a row edge.
				if (m_iItemsWide > 1)
				{
					num2 = 5;
					num3 = 20;
					num++;
				}
				else
				{
					num2 = 20;
					num3 = 5;
				}
				Point[] points = new Point[4]
				{
					new Point(m_pointHighlightLocation.X, m_pointHighlightLocation.Y - num3),
					new Point(m_pointHighlightLocation.X + num2, m_pointHighlightLocation.Y),
					new Point(m_pointHighlightLocation.X, m_pointHighlightLocation.Y + num3),
					new Point(m_pointHighlightLocation.X - num2, m_pointHighlightLocation.Y)
				};
				GraphicsPath graphicsPath = new GraphicsPath();
				graphicsPath.AddLines(points);
				graphicsPath.CloseFigure();
				PathGradientBrush pathGradientBrush = new PathGradientBrush(points);
				pathGradientBrush.SurroundColors = new Color[1]
				{
					ColorUtil.BB_LIGHTBLUE
				};
				pathGradientBrush.CenterColor = ColorUtil.BB_DARKBLUE;
				g2.FillPath(pathGradientBrush, graphicsPath);
				g2.DrawPath(Pens.DarkGray, graphicsPath);
				pathGradientBrush.Dispose();
				graphicsPath.Dispose();
			}
			return result;
		}

		/// <summary>
		/// Uses the same stale-image test as NeedsToRefresh and passes the matching pages to the
		/// view, in visible order.
		/// </summary>
		public void BuildThumbnailLoad(ThumbnailView pThumbnailView)
		{
			List<Page> list = new List<Page>();
			for (int i = m_iStartBoxOffset; i < m_iEndBoxOffset; i++)
			{
				ThumbnailItem2 thumbnailItem = m_cThumbs[i];
				if (!thumbnailItem.Page.HasCachedImage(PageCachedImageType.ThumbnailPhotoShopType) || thumbnailItem.Scale - thumbnailItem.Page.GetCachedImageScale(PageCachedImageType.ThumbnailPhotoShopType) > 0.001f)
				{
					list.Add(thumbnailItem.Page);
				}
			}
			pThumbnailView.BuildOrderToLoadThumbnail(list);
		}

		/// <summary>
		/// Resizes every item and takes the size from the first one. An unforced layout updates the
		/// counts, the active page is scrolled into view, and a forced layout then places the items
		/// at the new offset.
		/// </summary>
		internal void SetBoxSize(ThumbnailView pView, int tSize, bool pDisplayLabel)
		{
			foreach (ThumbnailItem2 cThumb in m_cThumbs)
			{
				cThumb.SetBoxSize(tSize, pDisplayLabel, m_iCachedRotation);
			}
			if (m_cThumbs.Count > 0)
			{
				ThumbnailItem2 thumbnailItem = m_cThumbs[0];
				m_iItemHeight = thumbnailItem.Height;
				m_iItemWidth = thumbnailItem.Width;
			}
			else
			{
				m_iItemHeight = 0;
				m_iItemWidth = 0;
			}
			UpdateLayout(pView, false);
			ScrollToActivePageIfNotVisible(pView);
			UpdateLayout(pView, true);
		}

		internal void HighlightSiteOn()
		{
			m_bHisliteSite = true;
			m_pointHighlightLocation = Point.Empty;
		}

		internal void HighlightSiteOff()
		{
			m_bHisliteSite = false;
			m_pointHighlightLocation = Point.Empty;
		}

		/// <summary>
		/// Returns the gap index for a drop and can place the marker there. In several columns, the
		/// left half of item k gives k−1 and the right half gives k. For example, with 3 columns
		/// and a padded width of 104, x = 30 on index 3 gives 2 with the marker at x = 2, and x =
		/// 80 gives 3 with the marker at x = 106. A point past the last column counts as the right
		/// half of that column. Points past the last item give the item count. One column uses the
		/// upper and lower halves of the row instead.
		/// </summary>
		internal int GetHighlightIndex(Point pPoint, bool pCalcPointLocation)
		{
			int num = pPoint.X / GetItemWidthWithMargin();
			bool flag = pPoint.X % GetItemWidthWithMargin() < GetItemWidthWithMargin() / 2;
			if (num > m_iItemsWide - 1)
			{
				num--;
				flag = false;
			}
			int num2 = (m_iYBoxOffset + pPoint.Y) / GetItemHeightWithMargin();
			bool flag2 = (m_iYBoxOffset + pPoint.Y) % GetItemHeightWithMargin() < GetItemHeightWithMargin() / 2;
			int num3 = num + num2 * m_iItemsWide;
			if (num3 >= m_cThumbs.Count)
			{
				num3 = m_cThumbs.Count - 1;
				num2 = num3 / m_iItemsWide;
				num = num3 % m_iItemsWide;
				flag = false;
				flag2 = false;
			}
			else
			{
				num3--;
			}
			if (m_iItemsWide > 1)
			{
				if (!flag)
				{
					num3++;
				}
				if (pCalcPointLocation)
				{
					int x = num * GetItemWidthWithMargin() + ((!flag) ? GetItemWidthWithMargin() : 0) + 2;
					int y = num2 * GetItemHeightWithMargin() - m_iYBoxOffset + GetItemHeightWithMargin() / 2 + 1;
					m_pointHighlightLocation = new Point(x, y);
				}
			}
			else
			{
				if (!flag2)
				{
					num3++;
				}
				if (pCalcPointLocation)
				{
					int x2 = GetItemWidthWithMargin() / 2 + 1;
					int y2 = num2 * GetItemHeightWithMargin() - m_iYBoxOffset + ((!flag2) ? GetItemHeightWithMargin() : 0) + 2;
					m_pointHighlightLocation = new Point(x2, y2);
				}
			}
			return num3;
		}

		/// <summary>
		/// Index-based variant in which both half flags are always false. An in-range index returns
		/// itself and an index at or past the end returns the count, with the marker placed after
		/// the item.
		/// </summary>
		internal int GetHighlightIndex(int pPoint, bool pCalcPointLocation)
		{
			int num = pPoint % m_iItemsWide;
			bool flag = false;
			if (num > m_iItemsWide - 1)
			{
				num--;
				flag = false;
			}
			int num2 = pPoint / m_iItemsWide;
			bool flag2 = false;
			int num3 = num + num2 * m_iItemsWide;
			if (num3 >= m_cThumbs.Count)
			{
				num3 = m_cThumbs.Count - 1;
				num2 = num3 / m_iItemsWide;
				num = num3 % m_iItemsWide;
				flag = false;
				flag2 = false;
			}
			else
			{
				num3--;
			}
			if (m_iItemsWide > 1)
			{
				if (!flag)
				{
					num3++;
				}
				if (pCalcPointLocation)
				{
					int x = num * GetItemWidthWithMargin() + ((!flag) ? GetItemWidthWithMargin() : 0) + 2;
					int y = num2 * GetItemHeightWithMargin() - m_iYBoxOffset + GetItemHeightWithMargin() / 2 + 1;
					m_pointHighlightLocation = new Point(x, y);
				}
			}
			else
			{
				if (!flag2)
				{
					num3++;
				}
				if (pCalcPointLocation)
				{
					int x2 = GetItemWidthWithMargin() / 2 + 1;
					int y2 = num2 * GetItemHeightWithMargin() - m_iYBoxOffset + ((!flag2) ? GetItemHeightWithMargin() : 0) + 2;
					m_pointHighlightLocation = new Point(x2, y2);
				}
			}
			return num3;
		}

		/// <summary>
		/// Points right of the last column return the old working index unchanged, and points past
		/// the last item set it to -1. Ctrl toggles the item, first clearing the others when
		/// selecting and pSelect is false. Without Ctrl, an unselected item is selected and a
		/// selected one is set to pSelect. Shift with an anchor selects the inclusive range, so
		/// anchor 7 and a click on 3 select 3 to 7 and keep the anchor. Without Shift, the click
		/// becomes the anchor.
		/// </summary>
		internal int GetItemIndexAt(Point pPoint, bool pSelect, bool pShift, bool pCtrl)
		{
			int num = pPoint.X / GetItemWidthWithMargin();
			if (num > m_iItemsWide - 1)
			{
				return m_iWorkingPageIndex;
			}
			int num2 = (m_iYBoxOffset + pPoint.Y) / GetItemHeightWithMargin();
			int num3 = num + num2 * m_iItemsWide;
			if (num3 < m_cThumbs.Count)
			{
				m_iWorkingPageIndex = num3;
				ThumbnailItem2 thumbnailItem = m_cThumbs[num3];
				if (pCtrl)
				{
					if (thumbnailItem.SelectedPage)
					{
						thumbnailItem.SetSelected(false);
					}
					else
					{
						if (!pSelect)
						{
							SelectAllPages(pNone: true);
						}
						thumbnailItem.SetSelected(true);
					}
				}
				else if (!pSelect && !thumbnailItem.SelectedPage)
				{
					thumbnailItem.SetSelected(true);
				}
				else
				{
					thumbnailItem.SetSelected(pSelect);
				}
				if (pShift && m_iNewSelectIndx != -1)
				{
					if (!pSelect)
					{
						SelectAllPages(pNone: true);
					}
					int num4 = Math.Min(m_iWorkingPageIndex, m_iNewSelectIndx);
					int num5 = Math.Max(m_iWorkingPageIndex, m_iNewSelectIndx);
					for (int i = num4; i <= num5; i++)
					{
						m_cThumbs[i].SelectedPage = true;
					}
					if (m_iNewSelectIndx == -1)
					{
						m_iNewSelectIndx = m_iWorkingPageIndex;
					}
				}
				else
				{
					m_iNewSelectIndx = m_iWorkingPageIndex;
				}
			}
			else
			{
				m_iWorkingPageIndex = -1;
			}
			return m_iWorkingPageIndex;
		}

		/// <summary>
		/// The finally block clears the index after the return value is taken, so each hit is read
		/// only once.
		/// </summary>
		internal int FetchWorkingPageIndex(Point pPoint)
		{
			try
			{
				return m_iWorkingPageIndex;
			}
			finally
			{
				m_iWorkingPageIndex = -1;
			}
		}

		/// <summary>
		/// pNone true clears every item; false clears all items except the active page.
		/// </summary>
		internal void SelectAllPages(bool pNone)
		{
			foreach (ThumbnailItem2 cThumb in m_cThumbs)
			{
				if (pNone || !cThumb.ActivatePage)
				{
					cThumb.SelectedPage = false;
				}
			}
		}

		/// <summary>
		/// Returns each selected item's PageIndex in list order.
		/// </summary>
		internal List<int> GetSelectedPages()
		{
			List<int> list = new List<int>();
			foreach (ThumbnailItem2 cThumb in m_cThumbs)
			{
				if (cThumb.SelectedPage)
				{
					list.Add(cThumb.PageIndex);
				}
			}
			return list;
		}

		internal int GetSelectedPageCount()
		{
			int num = 0;
			foreach (ThumbnailItem2 cThumb in m_cThumbs)
			{
				if (cThumb.SelectedPage)
				{
					num++;
				}
			}
			return num;
		}

		/// <summary>
		/// Replaces the selection. Out-of-range indices are skipped, and a duplicate index just
		/// selects the same item again.
		/// </summary>
		internal void SetSelectedPages(List<int> pSelectedPages)
		{
			SelectAllPages(pNone: true);
			foreach (int pSelectedPage in pSelectedPages)
			{
				if (pSelectedPage >= 0 && pSelectedPage < m_cThumbs.Count)
				{
					m_cThumbs[pSelectedPage].SelectedPage = true;
				}
			}
		}

		internal void SelectAllPages()
		{
			SelectAllPages(pNone: true);
			foreach (ThumbnailItem2 cThumb in m_cThumbs)
			{
				cThumb.SelectedPage = true;
			}
		}

		/// <summary>
		/// Returns the tooltip of the item under the point, or null past the last column or the
		/// last item.
		/// </summary>
		internal string GetHover(Point pPoint)
		{
			int column = pPoint.X / GetItemWidthWithMargin();
			int highlightIndex = column + (m_iYBoxOffset + pPoint.Y) / GetItemHeightWithMargin() * m_iItemsWide;
			if (column < m_iItemsWide && highlightIndex >= 0 && highlightIndex < m_cThumbs.Count)
			{
				ThumbnailItem2 thumbnailItem = m_cThumbs[highlightIndex];
				return thumbnailItem.GetToolTip(pPoint);
			}
			return null;
		}

		/// <summary>
		/// Matches items by Page reference; returns Rectangle.Empty when the page is not in the
		/// list.
		/// </summary>
		internal Rectangle GetBoundingBoxForPage(Page pPage)
		{
			for (int i = 0; i < m_cThumbs.Count; i++)
			{
				ThumbnailItem2 thumbnailItem = m_cThumbs[i];
				if (thumbnailItem.Page == pPage)
				{
					return thumbnailItem.BBox;
				}
			}
			return Rectangle.Empty;
		}

		internal float GetActivePageScale()
		{
			return m_fActivePageScale;
		}

		internal Rectangle GetActivePageLocation()
		{
			return m_rectActivePageLocation;
		}

		/// <summary>
		/// True only in a band 3 pixels either side of the active rectangle's edge: inside the
		/// rectangle grown by 3 but not inside it shrunk by 3. With X = 10 and Width = 40, x from 7
		/// to 12 or 47 to 52 qualifies when y is inside the band.
		/// </summary>
		internal bool GetIsPointInActivePage(Point pPoint)
		{
			if (m_rectActivePageLocation.IsEmpty)
			{
				return false;
			}
			Rectangle rectangle = m_rectActivePageLocation;
			Rectangle rectangle2 = m_rectActivePageLocation;
			rectangle.Inflate(3, 3);
			rectangle2.Inflate(-3, -3);
			return rectangle.Contains(pPoint) && !rectangle2.Contains(pPoint);
		}
	}
}
