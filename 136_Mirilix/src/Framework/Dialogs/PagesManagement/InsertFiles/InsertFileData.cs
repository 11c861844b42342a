/*
 * Holds what is needed to insert pages of a source document as layers: the document, its page
 * list, how the range was chosen, and an optional DocumentLayerItem. Most properties read through
 * that layer item and fall back to neutral values when it is null: Normal blend, opacity 1,
 * transparent background, no region and an identity transform. BuildDefaltDocumentLayerItem fills
 * the item once, after which those properties come from it. BuildTransform pairs this instance
 * with another IInsertLayerData used as the base.
 */
using System.IO;
using Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Properties;
using System.Collections.Generic;
using DradeZa;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Graphics;
using DradeZa.Util;

namespace Mirilix.Framework.Dialogs.PagesManagement.InsertFiles
{
    public class InsertFileData : IInsertLayerData
    {
        private Document mDoc = (Document)null;
        /// <summary>
        /// Page indexes into the document's page catalog; which list object this is depends on the
        /// constructor used.
        /// </summary>
        private List<int> mPageList = new List<int>();
        private PageRangeEnum mPageRangeType = PageRangeEnum.CurrentPage;
        /// <summary>
        /// Null means no per-layer settings; every accessor below checks for this.
        /// </summary>
        private DocumentLayerItem mDocumentLayerItem = (DocumentLayerItem)null;

        public InsertFileData(Document pDoc, PageRangeEnum pPageRangeType, params int[] pPages)
        {
            this.mDoc = pDoc;
            // The params array is copied into a new list, so later changes to the caller's array
            // do not reach this object.
            this.mPageList = new List<int>((IEnumerable<int>)pPages);
            this.mPageRangeType = pPageRangeType;
            this.mDocumentLayerItem = (DocumentLayerItem)null;
        }

        public InsertFileData(Document pDoc, PageRangeEnum pPageRangeType, List<int> pPages)
        {
            this.mDoc = pDoc;
            // The caller's list is stored as is, so both sides share one list and see each other's
            // changes.
            this.mPageList = pPages;
            this.mPageRangeType = pPageRangeType;
            this.mDocumentLayerItem = (DocumentLayerItem)null;
        }

        public InsertFileData(Document pDoc, DocumentLayerItem pDocumentLayerItem)
        {
            this.mDoc = pDoc;
            // Reads this.Document, so mDoc must be assigned on the line above first; the range
            // covers every page and is marked Custom.
            this.mPageList = PageRangeDocItem.BuildAllPagesList(this.Document);
            this.mPageRangeType = PageRangeEnum.Custom;
            this.mDocumentLayerItem = pDocumentLayerItem;
        }

        public InsertFileData(DocumentLayerItem pDocumentLayerItem)
        {
            // Document and pages both come from the layer item, so pDocumentLayerItem must not be
            // null.
            this.mDoc = pDocumentLayerItem.Document;
            this.mPageList = pDocumentLayerItem.Pages;
            this.mPageRangeType = PageRangeEnum.Custom;
            this.mDocumentLayerItem = pDocumentLayerItem;
        }


        public Document Document => this.mDoc;

        public List<int> Pages => this.mPageList;

        public PageRangeEnum PageRangeType => this.mPageRangeType;

        public DocumentLayerItem DocumentLayerItem => this.mDocumentLayerItem;

        public BlendModeEnum BlendMode
        {
            get
            {
                return this.mDocumentLayerItem != null ? this.mDocumentLayerItem.BlendMode : BlendModeEnum.Normal;
            }
        }

        public float Opacity
        {
            get
            {
                return this.mDocumentLayerItem != null ? this.mDocumentLayerItem.Opacity : 1f;
            }
        }

        public bool MergeDocumentLayers
        {
            get
            {
                return this.mDocumentLayerItem != null && this.mDocumentLayerItem.LayerType == DocumentLayerItem.LayerTypeEnum.MergeDocumentLayers;
            }
        }

        /// <summary>
        /// Picks the name in rising priority: page label, then the file name without extension,
        /// then a non-empty layer item name for CreateNewLayer or UseExistingLayer. For example,
        /// with pUseFileNameAsLayerName true and file "report.pdf" the result is "report", but a
        /// CreateNewLayer item named "Scans" turns it into "Scans". MergeDocumentLayers gives null.
        /// pPageIndex must be valid, since the label is read before any override.
        /// </summary>
        public string GetLayerName(bool pUseFileNameAsLayerName, int pPageIndex)
        {
            string str = this.mDoc.DocCatalog.Pages[pPageIndex].PageLabel(Resources.MsgPage + " ");
            if (pUseFileNameAsLayerName)
                str = Path.GetFileNameWithoutExtension(this.mDoc.FileName);
            if (this.mDocumentLayerItem != null)
            {
                switch (this.mDocumentLayerItem.LayerType)
                {
                    case DocumentLayerItem.LayerTypeEnum.CreateNewLayer:
                    case DocumentLayerItem.LayerTypeEnum.UseExistingLayer:
                        if (!string.IsNullOrEmpty(this.mDocumentLayerItem.LayerName))
                        {
                            str = this.mDocumentLayerItem.LayerName;
                            break;
                        }
                        break;
                    case DocumentLayerItem.LayerTypeEnum.MergeDocumentLayers:
                        return (string)null;
                }
            }
            return str;
        }

        public bool HasTransparency
        {
            get
            {
                // Opacity 0.5 with Normal blend gives true, as does any non-Normal blend at
                // opacity 1.
                return this.mDocumentLayerItem != null && (this.mDocumentLayerItem.BlendMode != BlendModeEnum.Normal || (double)this.mDocumentLayerItem.Opacity < 1.0);
            }
        }

        public BBColor BackgroundColor
        {
            get
            {
                return this.mDocumentLayerItem != null ? this.mDocumentLayerItem.BackgroundColor : BBColor.Transparent;
            }
        }

        /// <summary>
        /// Delegates to this layer item's ComputeAffineTransform, measured against the base's layer
        /// item and page.
        /// </summary>
        public BBMatrix BuildTransform(IInsertLayerData pIFDBase, int pBasePageIndex, int pPageIndex, bool pAddToActivePage)
        {
            InsertFileData insertFileData = pIFDBase as InsertFileData;
            if (this.mDocumentLayerItem == null || insertFileData == null || insertFileData.DocumentLayerItem == null)
                return BBMatrix.Identity;
            // A base that is not InsertFileData casts to null and, like a base without a layer
            // item, gives the identity matrix above.
            return this.mDocumentLayerItem.ComputeAffineTransform(insertFileData.DocumentLayerItem, this.Document, pBasePageIndex, pPageIndex, pAddToActivePage);
        }

        public List<BBPointF> Region
        {
            get
            {
                // Null is returned both for no layer item and for an empty region, so callers
                // cannot tell these apart.
                if (this.mDocumentLayerItem == null)
                    return (List<BBPointF>)null;
                BBPointF[] region = this.mDocumentLayerItem.Region;
                if (region == null || region.Length == 0)
                    return (List<BBPointF>)null;
                // Each call returns a new list, so changing it does not change the layer item's
                // Region array.
                return new List<BBPointF>((IEnumerable<BBPointF>)region);
            }
        }

        public BBRectangleF ClipRect
        {
            get
            {
                if (this.mDocumentLayerItem == null)
                    return BBRectangleF.Empty;
                BBPointF[] region = this.mDocumentLayerItem.Region;
                // Uses the same points as Region, reduced to their bounding box; Empty stands for
                // no clipping data.
                return region == null || region.Length == 0 ? BBRectangleF.Empty : GraphicUtil.FindBoundingBoxPoints(region);
            }
        }

        public void BuildDefaltDocumentLayerItem()
        {
            // Returns early so an existing item and its settings are never replaced.
            if (this.mDocumentLayerItem != null)
                return;
            // The new item receives this.Pages itself, so it shares the page list held by this
            // object.
            this.mDocumentLayerItem = new DocumentLayerItem((Page)null, this.Document, this.Pages, 0, (string)null, BBColor.Transparent, false, DocumentLayerItem.DLIType.AddLayer);
        }
    }
}
