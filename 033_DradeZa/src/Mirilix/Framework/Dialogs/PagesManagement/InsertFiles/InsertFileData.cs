using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

namespace Mirilix.Framework.Dialogs.PagesManagement.InsertFiles
{
	/// <summary>
	/// Internal data structure for representing a document/file item.
	/// </summary>
	public class InsertFileData
	{
		private DradeZa.Document _docContext;
		private List<int> _pageRange;
		private PageRangeEnum _pageRangeType;

		private DocumentLayerItem _documentLayerItem;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="pDoc">Document Context</param>
		/// <param name="pPages">Selected Pages</param>
		public InsertFileData(DradeZa.Document pDoc, PageRangeEnum pPageRangeType, params Int32[] pPages)
		{
			_docContext = pDoc;
			// The params array is copied into a new list, so later changes to the caller's array
			// do not reach this item.
			_pageRange = new List<int>(pPages);

			_pageRangeType = pPageRangeType;
			_documentLayerItem = null;
		}
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="pDoc">Document Context</param>
		/// <param name="pPages">Selected Pages</param>
		public InsertFileData(DradeZa.Document pDoc, PageRangeEnum pPageRangeType, List<int> pPages)
		{
			_docContext = pDoc;
			// The caller's list is kept by reference, so changes made through Pages are seen by
			// the caller and the other way round.
			_pageRange = pPages;

			this._pageRangeType = pPageRangeType;
			_documentLayerItem = null;
		}
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="pDoc">Document Context</param>
		/// <param name="pDocumentLayerItem">Document Layer Item</param>
		public InsertFileData(DradeZa.Document pDoc, DocumentLayerItem pDocumentLayerItem)
		{
			_docContext = pDoc;
			// Document is read here, so _docContext must be assigned first; the page list covers
			// every page of the document.
			_pageRange = PageRangeDocItem.BuildAllPagesList(this.Document);

			_pageRangeType = PageRangeEnum.Custom;

			_documentLayerItem = pDocumentLayerItem;
		}
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="pDocumentLayerItem">Document Layer Item</param>
		public InsertFileData(DocumentLayerItem pDocumentLayerItem)
		{
			_docContext = pDocumentLayerItem.Document;
			// Shares the layer item's own page list rather than a copy.
			_pageRange = pDocumentLayerItem.Pages;

			_pageRangeType = PageRangeEnum.Custom;

			_documentLayerItem = pDocumentLayerItem;
		}
		/// <summary>
		/// Returns the Document context
		/// </summary>
		public DradeZa.Document Document { get { return _docContext; } }
		/// <summary>
		/// Returns the Pages/Page range
		/// </summary>
		public List<int> Pages { get { return _pageRange; } }
		/// <summary>
		/// Returns the Page Range Type of this data element.
		/// </summary>
		public PageRangeEnum PageRangeType { get { return _pageRangeType; } }
		/// <summary>
		/// Returns the Document/Layer Item of this data element.
		/// </summary>
		public DocumentLayerItem DocumentLayerItem
		{
			get { return _documentLayerItem; }
		}
		/// <summary>
		/// Returns the blend mode.
		/// </summary>
		public Mirilix.Utilities.Redline.BlendModeEnum BlendMode
		{
			get
			{
				if (_documentLayerItem == null)
					return Utilities.Redline.BlendModeEnum.Normal;
				return _documentLayerItem.BlendMode;
			}
		}
		internal string GetName(bool pUseFilename, int pPageIndex)
		{
			string name = null;
			// The page label is always computed first, so pPageIndex must be a valid page index
			// even when the file name or layer name replaces it.
			name = _docContext.DocCatalog.Pages[pPageIndex].PageLabel(Mirilix.Properties.Resources.MsgPage + " ");
		
			if (pUseFilename)
				name = Path.GetFileNameWithoutExtension(_docContext.FileName);

			// A non-empty layer name overrides both the page label and the file name; an empty one
			// keeps whichever was chosen above.
			if (this._documentLayerItem != null)
				switch (_documentLayerItem.LayerType)
				{
					case DocumentLayerItem.LayerTypeEnum.CreateNewLayer:
					case DocumentLayerItem.LayerTypeEnum.UseExistingLayer:
						if (!string.IsNullOrEmpty(_documentLayerItem.LayerName))
							name = _documentLayerItem.LayerName;
						break;
					case DocumentLayerItem.LayerTypeEnum.MergeDocumentLayers:
						// Callers must handle a null name for merged layers.
						return null;	// Merging is a document operation and doesn't need a separate name
				}
			return name;
		}

		/// <summary>
		/// Returns if this item has transparency.
		/// </summary>
		public bool HasTransparency
		{
			get
			{
				// Without a layer item there is never transparency; otherwise any blend mode other
				// than Normal or an opacity below 1 counts.
				return this._documentLayerItem != null && (_documentLayerItem.BlendMode != Utilities.Redline.BlendModeEnum.Normal || _documentLayerItem.Opacity < 1);
			}
		}
		/// <summary>
		/// Returns the background color.
		/// </summary>
		public Color BackgroundColor
		{
			get
			{
				if (this._documentLayerItem != null)
					return _documentLayerItem.BackgroundColor;
				return System.Drawing.Color.Transparent;
			}
		}
		internal Matrix GetTransformMatrix(InsertFileData pTargetData, int pSourceIndex, int pTargetIndex, bool pSelectedTargetPageFlip)
		{
			// Identity is returned when either side has no layer item, so placement is left
			// unchanged.
			if (this._documentLayerItem == null || pTargetData == null)
				return new Matrix();	// return identity
			return this._documentLayerItem.GetTransformMatrix(pTargetData.DocumentLayerItem, this.Document, pSourceIndex, pTargetIndex, pSelectedTargetPageFlip);
		}
		/// <summary>
		/// Gets the area region.
		/// </summary>
		public List<PointF> Region
		{
			get
			{
				if (this._documentLayerItem == null)
					return null;
				PointF[] region = _documentLayerItem.Region;
				// A null or empty region is treated the same as no region, so callers only have to
				// test for null.
				if (region == null || region.Length == 0)
					return null;
				return new List<PointF>(region);
			}
		}
		/// <summary>
		/// Gets the bounding box of the clip rectangle.
		/// </summary>
		public RectangleF ClipRect
		{
			get
			{
				if (this._documentLayerItem == null)
					return RectangleF.Empty;
				PointF[] region = _documentLayerItem.Region;
				// RectangleF.Empty stands for no clip, matching the null result of Region.
				if (region == null || region.Length == 0)
					return RectangleF.Empty;
				return PDF.Util.GraphicUtil.FindBoundingBoxPoints(region);
			}
		}
		/// <summary>
		/// Builds a DocumentLayerItem based on the current document.
		/// </summary>
		public void BuildDefaltDocumentLayerItem()
		{
			// Only builds the item when none exists, so an existing layer setup is never replaced;
			// repeated calls do nothing.
			if (_documentLayerItem == null)
				_documentLayerItem = new DocumentLayerItem(null, this.Document, this.Pages, 0, null, System.Drawing.Color.Transparent, false, DocumentLayerItem.DLIType.AddLayer);
		}
	}
}
