/*
 * Stores one annotation of a copy group (BBCopyItem) in a form that can be pasted, saved to XML
 * and loaded again. The serialized state is the annotation's type name, its raw data string, its
 * offset from the group's bounding box and its index. A live annotation is also kept in the active
 * document for drawing and comparison. An instance is made by copying a live annotation, by
 * reading an XML node written by Save, or by cloning. Paste turns the stored data into a new
 * annotation on a page and places it from the paste point and the offset, following the page
 * rotation.
 */
namespace Mirilix.Redline.View.Input
{
    using DradeZa;
    using DradeZa.Annotations;
    using DradeZa.PDFGraphics.Rendering;
    using DradeZa.Util;
    using Mirilix.Redline.Support;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Xml;

    [Serializable]
    internal class BBCopyItemItem
    {
        private string m_sType;
        private string m_sRawData;
        private PointF m_oOffset;
        private int m_iIndex;
        /// <summary>
        /// The three NonSerialized fields get default values after binary deserialization, so the
        /// members that use them need an instance built by one of the constructors here.
        /// </summary>
        [NonSerialized]
        private BBCopyItem m_oParent;
        [NonSerialized]
        private Annotation m_oAnnotation;
        [NonSerialized]
        private List<string> m_oGlobalResList;

        public BBCopyItemItem(Redline pRedline, BBCopyItem pParent, Annotation pAnnotation, RectangleF pBoundingBox)
        {
            this.m_oParent = pParent;
            this.m_sType = pAnnotation.GetType().ToString();
            Page oParent = pAnnotation.Page;
            this.m_iIndex = pAnnotation.GetIndex();
            this.m_oOffset = this.ComputeOffset(pAnnotation, pBoundingBox);
            // The working copy is made in the active document, not on the source page.
            this.m_oAnnotation = pRedline.ActiveDocument.AddAnnotation(this.m_sType, pAnnotation.GetData(), false);
            // The data read back on the next line is taken after normalizing with the source
            // page's rotation, so m_sRawData holds the normalized form.
            this.m_oAnnotation.Normalize(oParent.Rotate, true);
            this.m_sRawData = this.m_oAnnotation.GetData();
            this.m_oGlobalResList = this.m_oAnnotation.GlobalResList;
            // Poly annotations are moved to the origin only after m_sRawData was captured, so
            // saved and pasted data keeps the original position while the live copy sits at (0,0).
            if (this.m_oAnnotation is AnnotationPolyBase)
            {
                this.m_oAnnotation.MoveTo(new PointF(0f, 0f), true, true);
            }
        }

        public BBCopyItemItem(Redline pRedline, BBCopyItem pParent, XmlNode pNode)
        {
            this.m_oParent = pParent;
            this.m_sType = pNode.SelectSingleNode("Type").FirstChild.Value;
            // Raw data is stored as a zipped hex string; this undoes the encoding Save applies.
            this.m_sRawData = PDFUtil.ZippedHexStringToString(pNode.SelectSingleNode("Raw").FirstChild.Value);
            XmlNode node = pNode.SelectSingleNode("X");
            // A missing X or Y element becomes 0 and a missing Index becomes -1. The floats are
            // parsed with PDFUtil.NFI, the format Save writes them with.
            float num = (node != null) ? float.Parse(node.FirstChild.Value, PDFUtil.NFI) : 0f;
            node = pNode.SelectSingleNode("Y");
            float y = (node != null) ? float.Parse(node.FirstChild.Value, PDFUtil.NFI) : 0f;
            this.m_oOffset = new PointF(num, y);
            node = pNode.SelectSingleNode("Index");
            this.m_iIndex = (node != null) ? int.Parse(node.FirstChild.Value) : -1;
            this.m_oAnnotation = pRedline.ActiveDocument.AddAnnotation(this.m_sType, this.m_sRawData, true);
            this.m_oGlobalResList = this.m_oAnnotation.GlobalResList;
            if (this.m_oAnnotation is AnnotationPolyBase)
            {
                this.m_oAnnotation.MoveTo(new PointF(0f, 0f), true, true);
            }
        }

        private BBCopyItemItem(BBCopyItemItem pItem, BBCopyItem pParent)
        {
            this.m_oParent = pParent;
            this.m_sRawData = pItem.Annotation.GetData();
            this.m_sType = pItem.Annotation.GetType().ToString();
            // The clone's data comes from the source item's live annotation rather than its
            // m_sRawData, so for a poly annotation it holds the position moved to the origin.
            this.m_oAnnotation = pItem.Annotation.Page.AddAnnotation(this.m_sType, this.m_sRawData, true);
            this.m_oGlobalResList = this.m_oAnnotation.GlobalResList;
            this.m_oOffset = pItem.m_oOffset;
            this.m_iIndex = pItem.m_iIndex;
        }

        internal BBCopyItemItem Clone(BBCopyItem pParent)
        {
            return new BBCopyItemItem(this, pParent);
        }

        /// <summary>
        /// At rotation 0 the offset is the box corner minus the annotation corner, e.g. box at
        /// (100,200) and annotation at (130,250) give (-30,-50). The other rotations also use the
        /// widths and heights. A negative rotation or one that is not a multiple of 90 falls to the
        /// default case.
        /// </summary>
        private PointF ComputeOffset(Annotation pAnnotation, RectangleF pBoundingBox)
        {
            Page page = pAnnotation.Page;
            int rotate = page.Rotate;
            RectangleF rect = pAnnotation.Rect;
            PointF location = rect.Location;
            PointF push = pBoundingBox.Location;
            switch ((rotate % 360))
            {
                case 90:
                    return new PointF(push.Y - location.Y, -push.X + ((location.X - pBoundingBox.Width) + pAnnotation.Rect.Width));

                case 180:
                    return new PointF(-push.X + ((location.X - pBoundingBox.Width) + pAnnotation.Rect.Width), -push.Y + ((location.Y - pBoundingBox.Height) + pAnnotation.Rect.Height));

                case 270:
                    return new PointF(-push.Y + ((location.Y - pBoundingBox.Height) + pAnnotation.Rect.Height), push.X - location.X);

                case 0:
                default:
                    return new PointF(push.X - location.X, push.Y - location.Y);
            }
        }

        public void Save(XmlTextWriter pXmlTextWriter)
        {
            pXmlTextWriter.WriteElementString("Type", this.m_sType);
            pXmlTextWriter.WriteElementString("Raw", PDFUtil.StringToZippedHexString(this.m_sRawData));
            pXmlTextWriter.WriteElementString("X", this.m_oOffset.X.ToString(PDFUtil.NFI));
            pXmlTextWriter.WriteElementString("Y", this.m_oOffset.Y.ToString(PDFUtil.NFI));
            pXmlTextWriter.WriteElementString("Index", this.m_iIndex.ToString());
        }

        public Annotation Paste(Page pPage, PointF pPoint)
        {
            // The new annotation is built from m_sRawData, not from the live copy, so the origin
            // move made for poly annotations does not affect it.
            Annotation annotation = pPage.AddAnnotation(this.m_sType, this.m_sRawData, false);
            annotation.Rebuild();
            PointF locationPageMouse = PointF.Empty;
            switch (pPage.Rotate % 360)
            {
                case 90:
                    locationPageMouse = new PointF(pPoint.X + this.m_oOffset.Y, pPoint.Y - this.m_oOffset.X);
                    break;

                case 180:
                    locationPageMouse = new PointF(pPoint.X + this.m_oOffset.X, pPoint.Y + this.m_oOffset.Y);
                    break;

                case 270:
                    locationPageMouse = new PointF(pPoint.X - this.m_oOffset.Y, pPoint.Y + this.m_oOffset.X);
                    break;

                case 0:
                default:
                    // Continuing the example, an offset of (-30,-50) places the annotation 30
                    // right and 50 down from the paste point, as in the source group.
                    locationPageMouse = new PointF(pPoint.X - this.m_oOffset.X, pPoint.Y - this.m_oOffset.Y);
                    break;
            }
            annotation.PositionNormalized(locationPageMouse, true);
            return annotation;
        }

        public Annotation Annotation
        {
            get
            {
                return this.m_oAnnotation;
            }
        }

        public RectangleF BBox
        {
            get
            {
                // Negating the offset gives the annotation's corner relative to the group box,
                // e.g. (30,50) for an offset of (-30,-50).
                return new RectangleF(-this.m_oOffset.X, -this.m_oOffset.Y, this.m_oAnnotation.Rect.Width, this.m_oAnnotation.Rect.Height);
            }
        }

        public List<string> GlobalResList
        {
            get
            {
                return this.m_oGlobalResList;
            }
        }

        public int Index
        {
            get
            {
                return this.m_iIndex;
            }
            internal set
            {
                this.m_iIndex = value;
                // Setting the index makes the parent re-sort its annotations, so m_oParent must be
                // set.
                this.m_oParent.SortAnnotations();
            }
        }

        internal void Delete()
        {
            this.m_oAnnotation.Page.DeleteAnnotation(this.m_oAnnotation);
        }

        internal void Draw(APDFGraphics pGraphics, float pZoom, float pResolution)
        {
            // The caller's transform is saved and restored, so drawing this item leaves the
            // graphics state as it was.
            Matrix transform = pGraphics.Transform;
            pGraphics.TranslateTransform(-this.m_oOffset.X, -this.m_oOffset.Y);
            this.m_oAnnotation.Draw(pGraphics, RectangleF.Empty, 0, pZoom, pResolution, false, false);
            pGraphics.Transform = transform;
        }

        /// <summary>
        /// Repeats the copy constructor's data steps for an edited annotation, but leaves the
        /// offset alone; UpdateOffset recomputes it separately.
        /// </summary>
        internal void Update(Annotation pAnnotation)
        {
            string data = pAnnotation.GetData();
            this.m_oAnnotation.SetData(data, false);
            this.m_oAnnotation.Normalize(pAnnotation.Page.Rotate, true);
            this.m_sRawData = this.m_oAnnotation.GetData();
            this.m_oGlobalResList = this.m_oAnnotation.GlobalResList;
            if (this.m_oAnnotation is AnnotationPolyBase)
            {
                this.m_oAnnotation.MoveTo(new PointF(0f, 0f), true, true);
            }
        }

        internal void UpdateOffset(Annotation pAnnotation, RectangleF pBoundingBox)
        {
            this.m_oOffset = this.ComputeOffset(pAnnotation, pBoundingBox);
        }

        internal bool CompareData(BBCopyItemItem pItem)
        {
            return this.m_oAnnotation.CompareData(pItem.Annotation, true);
        }
    }
}
