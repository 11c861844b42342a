using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using DradeZa;
using Mirilix.Core.Framework.DocumentView;

namespace Mirilix.Core.Application.Thumbnails
{
	/// <summary>
	/// A ThumbnailViewInfo stores each page's location and size that is used by the 
	/// thumbnail view to fit pages in a grid. This class allows the thumbnail view to use the model view 
	/// item directly to render each page instead of finding that page's view item. The renderer also relies on the 
	/// passed individual page view item's location to determine if they are visible in the view's current height.
	/// </summary>
	public class ThumbnailViewInfo : IThumbnailViewModel
	{
		#region Members

		private const int VERTICAL_PADDING = 8;
		private const int HORIZONTAL_PADDING = 20;

		private IThumbnailView m_oThumbnailView;
		private int m_iItemWidth = 0;
		private int m_iItemHeight = 0;
		private int m_iLastActivePage = -1;

		private int m_iBoxSize;
		private int m_iColumns = 1;
		private int m_iRows = 0;
		private int m_iOffset = 1;
		private List<IThumbnailModel> m_oThumbnailList;

		private IDocumentContextCore m_oDocumentContext;
		private DocCatalog m_oDocCatalog;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="ThumbnailViewInfo"/> class.
		/// </summary>
		/// <param name="pBoxSize">P box size.</param>
		public ThumbnailViewInfo(int pBoxSize)
		{
			m_iBoxSize = pBoxSize;
			m_oThumbnailList = new List<IThumbnailModel>();			
		}

		/// <summary>
		/// Sets the document context.
		/// </summary>
		/// <returns><c>true</c>, if document context was setted, <c>false</c> otherwise.</returns>
		/// <param name="pDocumentContext">P page document.</param>
		public bool SetDocumentContext(IDocumentContextCore pDocumentContext)
		{
			// In multi-select mode, setting the same context on an unchanged catalog returns false
			// and keeps the loaded thumbnails and selection.
			if (m_oDocumentContext != null && this.MultiSelectMode && m_oDocumentContext == pDocumentContext && m_oDocCatalog == pDocumentContext.Document.DocCatalog)
				return false;

			m_oDocumentContext = pDocumentContext;
			m_oDocCatalog = pDocumentContext == null ? null : pDocumentContext.Document.DocCatalog;
			// Layout counters and the active page are reset before the list is rebuilt.
			LoadPages(m_iBoxSize);

			if (pDocumentContext != null && !pDocumentContext.Document.Unloaded)
				this.SetActivePage(pDocumentContext.ActivePageIndex);

			return true;
		}

		/// <summary>
		/// Loads the pages.
		/// </summary>
		/// <param name="pBoxSize">P box size.</param>
		void LoadPages(int pBoxSize)
		{
			m_iItemWidth = 0;
			m_iItemHeight = 0;
			m_iLastActivePage = -1;
			m_iColumns = 1;
			m_iRows = 0;
			m_iOffset = 1;

			this.ReloadPages(pBoxSize);
		}

		/// <summary>
		/// Reloads the pages with a fresh state.
		/// </summary>
		/// <param name="pBoxSize"></param>
		public void ReloadPages(int pBoxSize)
		{
			m_oThumbnailList.Clear();
			if(m_oDocumentContext != null && !m_oDocumentContext.Document.Unloaded)
			{
				var pages = m_oDocumentContext.Document.DocCatalog.Pages;
				ThumbnailItem item = null;
				foreach(var page in pages)
				{
					item = new ThumbnailItem();
					item.SetPage(page, pBoxSize);
					m_oThumbnailList.Add(item);
				}
				// All items share one box size, so the last item's size stands for every item; an
				// empty document leaves the sizes at zero.
				if (item != null)
				{
					m_iItemWidth = (int)item.Width;
					m_iItemHeight = (int)item.Height;
				}
			}
		}

		#region Properties

		private int ColumnPadding
		{
			get
			{
				var result = m_oThumbnailView.Width - this.ItemWidth;
				if (result < 0)
				{
					// Cannot have negative column padding
					return 0;
				}
				return result;
			}
		}

		private int ItemWidth
		{
			get { return HORIZONTAL_PADDING * 2 + m_iItemWidth; }
		}

		private int ItemHeight
		{
			get { return VERTICAL_PADDING + m_iItemHeight; }
		}

		#endregion

		#region IThumbnailViewModel Impl & Stuff

		/// <summary>
		/// Gets the column count.
		/// </summary>
		/// <value>The column count.</value>
		public int ColumnCount
		{
			get { return m_iColumns; }
		}

		/// <summary>
		/// Gets the row count.
		/// </summary>
		/// <value>The row count.</value>
		public int RowCount
		{
			get { return m_iRows; }
		}

		/// <summary>
		/// Updates the layout.
		/// </summary>
		/// <param name="pThumbnailView">P thumbnail view.</param>
		public void UpdateLayout(IThumbnailView pThumbnailView)
		{
			this.m_oThumbnailView = pThumbnailView;
			this.UpdateColumnsAndRows();
			this.UpdateThumbnails();
		}

		/// <summary>
		/// Updates the thumbnail layout based on view width and box size.
		/// </summary>
		public void UpdateThumbnails()
		{
			var model_index = 0;
			// Half the spare width centres the single column of items in the view.
			var col = (this.ColumnPadding / 2);
			// Each row holds exactly one item, placed below the previous item plus the vertical
			// padding.
			var y = (float)VERTICAL_PADDING;
			for (var row = 0; row < this.Rows; row++)
			{
				if (model_index < m_oThumbnailList.Count)
				{
					var model = m_oThumbnailList[model_index++];
					model.Location = new PointF(
						HORIZONTAL_PADDING + col,
						y);
					y += model.Height + VERTICAL_PADDING;
				}
			}
		}

		public void UpdateColumnsAndRows()
		{
			// floor (width of content / serialized view width + padding)
			var columns = this.m_oThumbnailView.Width / this.ItemWidth;
			// A view narrower than one item still gets one column, and so does a single page.
			if (columns <= 0 || m_oThumbnailList == null || this.m_oThumbnailList.Count == 1)
				columns = 1;

			// Rows counts items, so 5 pages in 2 columns gives 3 rows.
			var rows = (int)Math.Ceiling(((float)this.Rows / (float)columns));
			this.m_iColumns = columns;
			this.m_iRows = rows;
		}

		/// <summary>
		/// Sets the size of the box.
		/// </summary>
		/// <param name="pThumbnailView">P thumbnail view.</param>
		/// <param name="pSize">P size.</param>
		/// <param name="pDisplayLabel">P display label.</param>
		public void SetBoxSize(IThumbnailView pThumbnailView, int pSize, bool pDisplayLabel)
		{
			m_iBoxSize = pSize;
			foreach (ThumbnailItem item in m_oThumbnailList)
				item.SetBoxSize(pSize);
			// The first item stands for all items, as they share one box size; with no items the
			// sizes go to zero.
			if (m_oThumbnailList.Count > 0)
			{
				var item = m_oThumbnailList[0];
				m_iItemWidth = (int)item.Width;
				m_iItemHeight = (int)item.Height;
			}
			else
			{
				m_iItemHeight = 0;
				m_iItemWidth = 0;
			}
			this.UpdateLayout(pThumbnailView);
		}

		/// <summary>
		/// Deselects all.
		/// </summary>
		public void DeselectAll()
		{
			foreach (var item in this.ThumbnailItems)
				item.IsSelected = false;
		}

		public void SelectAllThumbnails()
		{
			foreach (var item in this.ThumbnailItems)
				item.IsSelected = true;
		}

		#endregion

		/// <summary>
		/// Gets the active tumbnail.
		/// </summary>
		/// <value>The active tumbnail.</value>
		public IThumbnailModel ActiveTumbnail
		{
			// This throws while no page has been made active, since the index is then -1.
			get { return m_oThumbnailList[m_iLastActivePage]; }
		}

		/// <summary>
		/// Gets the rows.
		/// </summary>
		/// <value>The rows.</value>
		public int Rows
		{
			get { return this.ThumbnailItems.Count; }
		}

		/// <summary>
		/// Gets the thumbnail items.
		/// </summary>
		/// <value>The thumbnail items.</value>
		public List<IThumbnailModel> ThumbnailItems
		{
			get { return m_oThumbnailList; }
		}

		/// <summary>
		/// Gets the page indices of the selected thumbnails.
		/// </summary>
		/// <returns>The selected page indices.</returns>
		public List<int> SelectedThumbnailIndices()
		{
			return new List<int>(
					m_oThumbnailList.FindAll((a) => a.IsSelected)
					.Select((a) => a.PageIndex)
				);
		}

		/// <summary>
		/// Rotates the selected pages.
		/// </summary>
		/// <param name="pRotation">P rotation.</param>
		/// <param name="pageIndex">Page index.</param>
		public void RotateSelectedPages(float pRotation, int pageIndex)
		{
			foreach (var item in ThumbnailItems)
			{
				// The page at pageIndex is skipped, presumably as the caller rotates it
				// separately.
				if (item.IsSelected && item.PageIndex != pageIndex)
					item.RotatePageBy(pRotation);
			}
		}

		/// <summary>
		/// Gets the size of the box.
		/// </summary>
		/// <value>The size of the box.</value>
		public int BoxSize
		{
			get { return m_iBoxSize; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether multi select mode.
		/// </summary>
		/// <value>True if multi select mode; otherwise, false.</value>
		public bool MultiSelectMode
		{
			get;
			set;
		}

		/// <summary>
		/// Gets the number of selected thumbnails.
		/// </summary>
		/// <value>The number of selected thumbnails.</value>
		public int SelectedThumbnailCount
		{
			get { return this.ThumbnailItems.FindAll((a) => a.IsSelected).Count; }
		}
		public List<int> GetActivePageAndSelectedPageIndices()
		{
			List<int> sortedList = new List<int>();
			if (this.SelectedThumbnailCount > 0)
			{
				sortedList = this.SelectedThumbnailIndices();
			}
			// Add the page that is currently active as well
			if (!sortedList.Contains(m_oDocumentContext.ActivePageIndex))
			{
				sortedList.Add(m_oDocumentContext.ActivePageIndex);
			}
			sortedList.Sort();
			return sortedList;
		}

		public void SetActivePage(int pIndex)
		{
			// The previous active flag is only cleared when its index is still in range after a
			// reload.
			if (m_iLastActivePage > -1 && m_iLastActivePage < m_oThumbnailList.Count)
			{
				var last = m_oThumbnailList[m_iLastActivePage];
				last.IsActivePage = false;
			}
			// An index past the end leaves no page active and keeps the last index.
			if (pIndex < m_oThumbnailList.Count)
			{
				m_oThumbnailList[pIndex].IsActivePage = true;
				m_iLastActivePage = pIndex;
			}
		}
	}
}
