/*
 * Models a hatch fill as an ordered list of line and dot elements whose coordinates are fractions
 * of one square tile, turned into points by the tile size and per-axis scale. BuildPattern walks
 * that list once and writes a PDF tiling cell: optional background, then each element's path,
 * emitting a stroke or fill operator only when the draw type of consecutive elements changes. Save
 * and Load round-trip the pattern through XML with the PDFUtil.NFI number format, and
 * HatchElement.FromXml picks the element subclass from its Type attribute. The elements also serve
 * an editor: Draw renders a preview with Y flipped, and selection paths, edge-wrapping shadow
 * paths and point snapping work in tile-fraction coordinates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.PathBuilder;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;
using Mirilix.Types.Core.Interfaces;

namespace DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch
{
    public class HatchPattern: IEnumerable<HatchPattern.HatchElement>, IHatchPattern
    {
        /// <summary>
        /// Edge length of one tile; the HatchSize setter converts it to PDF points (72 per inch).
        /// </summary>
        public enum HatchSizeEnu
        {
            QuarterInch,
            HalfInch,
            Inch,
            Centimeter
        }

        /// <summary>
        /// Chooses the dot radius in HatchDot.Radius: Small gives 0.5 points, Large gives 1.0.
        /// </summary>
        public enum DotSizeEnum
        {
            Small,
            Large
        }

        /// <summary>
        /// Mutable holder for a tile-fraction point; the same HatchPoint object sits in an
        /// element's named field and in its Points list, so setting Point through either reference
        /// changes what the element builds and saves.
        /// </summary>
        public class HatchPoint
        {
            public const float RADIUS = 6.0f;

            private BBPointF m_oPoint;

            public HatchPoint(BBPointF pPoint)
            {
                m_oPoint = pPoint;
            }

            public BBPointF Point
            {
                get { return m_oPoint; }
                set { m_oPoint = value; }
            }

            public float X
            {
                get { return m_oPoint.X; }
                set { m_oPoint.X = value; }
            }

            public float Y
            {
                get { return m_oPoint.Y; }
                set { m_oPoint.Y = value; }
            }
        }

        #region IEnumerable implementation

        /// <summary>
        /// Yields elements in list order, which is also the order they are painted in BuildPattern
        /// and written in Save; changing the list while enumerating makes List throw.
        /// </summary>
        public IEnumerator<HatchElement> GetEnumerator()
        {
            foreach (HatchElement oElement in m_oElements)
                yield return oElement;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (HatchElement oElement in m_oElements)
                yield return oElement;
        }

        #endregion

        #region XML Keys

        /// <summary>
        /// Names shared by Save and Load; KEY_SIZE is used both for the pattern's Size child
        /// element and for a dot's Size attribute.
        /// </summary>
        private const string KEY_NAME = "Name";
        private const string KEY_DESCRIPTION = "Description";
        private const string KEY_SCALEX = "ScaleX";
        private const string KEY_SCALEY = "ScaleY";
        private const string KEY_LINEWIDTH = "LineWidth";
        private const string KEY_SIZE = "Size";
        private const string KEY_ELEMENT = "Element";
        private const string KEY_TYPE = "Type";
        private const string KEY_LINE = "Line";
        private const string KEY_DOT = "Dot";
        private const string KEY_X1 = "X1";
        private const string KEY_Y1 = "Y1";
        private const string KEY_X2 = "X2";
        private const string KEY_Y2 = "Y2";
        private const string KEY_X = "X";
        private const string KEY_Y = "Y";

        #endregion

        private string                      m_sName;
        private string                      m_sDescription;
        private List<HatchElement>          m_oElements;
        /// <summary>
        /// m_fHatchPoints is derived from m_eHatchSize and is only recomputed in the HatchSize
        /// setter, so assign the enum through the property, never the field.
        /// </summary>
        private HatchSizeEnu                m_eHatchSize;
        private float                       m_fHatchPoints;
        private float                       m_fLineWidth;
        private float                       m_fScaleX;
        private float                       m_fScaleY;

        public HatchPattern(string pName, string pDescription)
        {
            m_sName = pName;
            m_sDescription = pDescription;
            m_oElements = new List<HatchElement>();
            // Goes through the property so m_fHatchPoints is set too: QuarterInch gives 0.25 × 72
            // = 18 points.
            HatchSize = HatchSizeEnu.QuarterInch;
            m_fLineWidth =  1.0f;
            m_fScaleX = 1.0f;
            m_fScaleY = 1.0f;
        }

        /// <summary>
        /// Every field is filled by Load; a missing Name, ScaleX, ScaleY or Size in the XML ends in
        /// a NullReferenceException here.
        /// </summary>
        public HatchPattern(XElement pXel)
        {
            Load(pXel);
        }

        public string Name
        {
            get { return m_sName; }
            set { m_sName = value; }
        }

        public string Description
        {
            get { return m_sDescription; }
            set { m_sDescription = value; }
        }

        public HatchSizeEnu HatchSize
        {
            get { return m_eHatchSize; }
            // Recomputes the tile edge in points: HalfInch 36, Inch 72, Centimeter 72 / 2.54 ≈
            // 28.35. A cast value outside the enum matches no case and leaves the previous point
            // size.
            set
            {
                m_eHatchSize = value;
                switch (m_eHatchSize)
                {
                    case HatchSizeEnu.QuarterInch:
                        m_fHatchPoints = 0.25f*72.0f;
                        break;

                    case HatchSizeEnu.HalfInch:
                        m_fHatchPoints = 0.5f*72.0f;
                        break;

                    case HatchSizeEnu.Inch:
                        m_fHatchPoints = 1.0f*72.0f;
                        break;

                    case HatchSizeEnu.Centimeter:
                        m_fHatchPoints = 1.0f*72.0f/2.54f;
                        break;
                }
            }
        }

        public float LineWidth
        {
            get { return m_fLineWidth; }
            set { m_fLineWidth = value; }
        }

        /// <summary>
        /// The scales stretch the tile independently on each axis; they are not applied to
        /// LineWidth or to dot radii.
        /// </summary>
        public void SetScale(float pScaleX, float pScaleY)
        {
            m_fScaleX = pScaleX;
            m_fScaleY = pScaleY;
        }

        public float ScaleX
        {
            get { return m_fScaleX; }
        }

        public float ScaleY
        {
            get { return m_fScaleY; }
        }

        public float HatchPoints
        {
            get { return m_fHatchPoints; }
        }

        /// <summary>
        /// Tile size is HatchPoints × scale per axis, so a QuarterInch pattern with ScaleX 2 and
        /// ScaleY 1 yields a 36 × 18 point cell. Path segments of consecutive elements accumulate,
        /// and the painting operator for a run is emitted only when the next element's DrawType
        /// differs or the loop ends. For Line, Line, Dot, Line this writes two moveto/lineto pairs,
        /// a stroke, an ellipse, a fill, one more moveto/lineto and a final stroke.
        /// </summary>
        internal void BuildPattern(TilingCellBuilder pCellBuilder, BBColor pForeground, BBColor pBackground, float pRotation, float pScale)
        {
            float fSizeX = m_fHatchPoints*ScaleX;
            float fSizeY = m_fHatchPoints*ScaleY;

            PDFContentBuilder pcb = new PDFContentBuilder();
            // The background rectangle is painted only for a non-transparent colour; otherwise the
            // cell leaves the area under the pattern showing through.
            if (!Annotation.IsColorTransparent(pBackground))
            {
                pcb.SetFillRGB(pBackground);
                pcb.Rectangle(0, 0, fSizeX, fSizeY);
                pcb.Fill();
            }
            // Stroke colour and width are set once for the whole cell, so every line run shares
            // them.
            pcb.SetStrokeRGB(pForeground);
            pcb.SetLineWidth(m_fLineWidth);
            // bFillSet makes the fill colour be set at most once, just before the first fill,
            // leaving the background fill colour in force until then; bTypeSet marks that the
            // first element has fixed the current run's type.
            bool bFillSet = false;
            bool bTypeSet = false;
            HatchElement.DrawTypeEnum eDrawType = HatchElement.DrawTypeEnum.Fill;
            foreach (HatchElement oElement in m_oElements)
            {
                HatchElement.DrawTypeEnum eElementDrawType = oElement.DrawType;
                if (!bTypeSet)
                {
                    eDrawType = eElementDrawType;
                    bTypeSet = true;
                }
                else if (eElementDrawType != eDrawType)
                {
                    switch (eDrawType)
                    {
                        case HatchElement.DrawTypeEnum.Stroke:
                            pcb.Stroke();
                            break;

                        case HatchElement.DrawTypeEnum.Fill:
                            if (!bFillSet)
                            {
                                pcb.SetFillRGB(pForeground);
                                bFillSet = true;
                            }
                            pcb.Fill();
                            break;
                    }
                    eDrawType = eElementDrawType;
                }

                oElement.BuildPCB(pcb, fSizeX, fSizeY);
            }

            // Paints the last run. With no elements eDrawType keeps its Fill default, so the Fill
            // branch runs.
            switch (eDrawType)
            {
                case HatchElement.DrawTypeEnum.Stroke:
                    pcb.Stroke();
                    break;

                case HatchElement.DrawTypeEnum.Fill:
                    if (!bFillSet)
                    {
                        // bFillSet is not updated here because nothing after this reads it.
                        pcb.SetFillRGB(pForeground);
                    }
                    pcb.Fill();
                    break;
            }

            // Rewinds the content builder to its start before it is handed to the cell builder.
            pcb.Position = 0;
            pCellBuilder.SetContentStream(pcb, 1);

            // The pattern matrix applies pRotation and a uniform pScale to the tile; its six
            // elements are passed in the order Elements returns them.
            BBMatrix matrix = BBMatrix.Identity;
            matrix.Rotate(pRotation);
            matrix.Scale(pScale, pScale);
            float[] fMatrix = matrix.Elements;
            pCellBuilder.SetMatrix(fMatrix[0], fMatrix[1], fMatrix[2], fMatrix[3], fMatrix[4], fMatrix[5]);
            // The cell bounding box equals the scaled tile size computed at the top, so geometry
            // outside 0..1 in tile fractions lies outside it.
            pCellBuilder.SetBBox(fSizeX, fSizeY); 
        }

        /// <summary>
        /// Coordinates are tile fractions (0..1 maps to one tile edge); the element is appended, so
        /// it is painted after all existing ones.
        /// </summary>
        public void AddLine(BBPointF pStart, BBPointF pEnd)
        {
            m_oElements.Add(new HatchLine(pStart, pEnd));
        }

        public void AddDot(BBPointF pLocation, DotSizeEnum pSize)
        {
            m_oElements.Add(new HatchDot(pLocation, pSize));
        }

        public void Clear()
        {
            m_oElements.Clear();
        }

        /// <summary>
        /// Contains and Remove use Equals, which none of the shown element types override, so this
        /// matches by reference and removes only the first occurrence; an element not in the list
        /// is ignored.
        /// </summary>
        public void Delete(HatchElement pElement)
        {
            if (m_oElements.Contains(pElement))
            {
                m_oElements.Remove(pElement);
            }
        }

        /// <summary>
        /// Writes an attribute first, so the caller must already have started the enclosing element
        /// and written no content into it, or XmlWriter throws.
        /// </summary>
        public void Save(XmlWriter pXmlWriter)
        {
            pXmlWriter.WriteAttributeString(KEY_NAME, m_sName);
            // A null description is omitted, and Load turns a missing Description back into null.
            if (m_sDescription != null)
                pXmlWriter.WriteElementString(KEY_DESCRIPTION, m_sDescription);
            // Floats use PDFUtil.NFI so Load parses them back in the same format whatever the
            // current culture.
            pXmlWriter.WriteElementString(KEY_SCALEX, m_fScaleX.ToString(PDFUtil.NFI));
            pXmlWriter.WriteElementString(KEY_SCALEY, m_fScaleY.ToString(PDFUtil.NFI));
            // The size is stored by enum name, which Load reads back with Enum.Parse.
            pXmlWriter.WriteElementString(KEY_SIZE, m_eHatchSize.ToString());
            pXmlWriter.WriteElementString(KEY_LINEWIDTH, m_fLineWidth.ToString(PDFUtil.NFI));
            foreach (HatchElement oElement in m_oElements)
            {
                // Each element gets its own Element wrapper, and list order is kept so the paint
                // order survives a round trip.
                pXmlWriter.WriteStartElement(KEY_ELEMENT);
                oElement.Save(pXmlWriter);
                pXmlWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Name, ScaleX, ScaleY and Size are required; Description and LineWidth are optional,
        /// LineWidth defaulting to 1.0.
        /// </summary>
        public void Load(XElement pXel)
        {
            XAttribute xa = pXel.Attribute(KEY_NAME);
            m_sName = xa.Value;
            XElement xe = pXel.Element(KEY_DESCRIPTION);
            m_sDescription = (xe == null) ? (null) : (xe.Value);
            xe = pXel.Element(KEY_SCALEX);
            m_fScaleX = float.Parse(xe.Value, PDFUtil.NFI);
            xe = pXel.Element(KEY_SCALEY);
            m_fScaleY = float.Parse(xe.Value, PDFUtil.NFI);
            xe = pXel.Element(KEY_SIZE);
            // Enum.Parse is case-sensitive here and throws on an unknown name; assigning through
            // HatchSize also recomputes HatchPoints.
            HatchSize = (HatchSizeEnu)Enum.Parse(typeof(HatchSizeEnu), xe.Value);
            xe = pXel.Element(KEY_LINEWIDTH);
            m_fLineWidth = xe != null ? float.Parse(xe.Value, PDFUtil.NFI) : 1.0f;
            // Replaces the element list instead of appending, so calling Load on an existing
            // pattern discards its old elements.
            m_oElements = new List<HatchElement>();
            foreach (XElement oSubXel in pXel.Elements(KEY_ELEMENT))
            {
                m_oElements.Add(HatchElement.FromXml(oSubXel));
            }
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Base of the drawable parts of a tile. Points are tile fractions with Y growing upward as
        /// in PDF space; subclasses scale them by the tile size when building content and flip Y
        /// when drawing the preview.
        /// </summary>
        public abstract class HatchElement
        {
            public enum DrawTypeEnum
            {
                Stroke,
                Fill
            }

            /// <summary>
            /// Holds the same HatchPoint objects as the subclass's own fields, so the subclass must
            /// refill it whenever it replaces those objects.
            /// </summary>
            protected List<HatchPoint> m_oPoints;

            public HatchElement()
            {
                m_oPoints = new List<HatchPoint>();
            }

            /// <summary>
            /// Load is virtual and runs before the subclass constructor body, so each override must
            /// create its own fields and refill m_oPoints by itself, as the HatchLine and HatchDot
            /// overrides do.
            /// </summary>
            public HatchElement(XElement pXel)
            {
                m_oPoints = new List<HatchPoint>();
                Load(pXel);
            }

            /// <summary>
            /// A missing Type attribute throws a NullReferenceException; any Type other than Dot,
            /// known or not, is read as a HatchLine and then needs X1, Y1, X2 and Y2.
            /// </summary>
            public static HatchElement FromXml(XElement pXel)
            {
                string sType = pXel.Attribute(KEY_TYPE).Value;

                switch (sType)
                {
                    case KEY_LINE:
                        return new HatchLine(pXel);

                    case KEY_DOT:
                        return new HatchDot(pXel);

                    default:
                        return new HatchLine(pXel);
                }
            }

            /// <summary>
            /// Value written as the Type attribute by Save and matched in FromXml.
            /// </summary>
            public abstract string XmlType { get; }

            /// <summary>
            /// Chooses whether BuildPattern closes this element's run with a stroke or with a fill.
            /// </summary>
            public abstract DrawTypeEnum DrawType { get; }

            public List<HatchPoint> Points
            {
                get { return m_oPoints; }
            }

            public abstract void BuildPCB(PDFContentBuilder pPCB, float pSizeX, float pSizeY);
            public abstract void Draw(APDFGraphics pGraphics, IPDFPen pPen, float pSizeX, float pSizeY);

            /// <summary>
            /// pHandler maps a tile-fraction point into the caller's space and pUnitX sizes the hit
            /// area there.
            /// </summary>
            public abstract PDFPath GetSelectionPath(GraphicUtil.PointFHandler pHandler, float pUnitX);

            /// <summary>
            /// Default: the element produces no wrapped copies.
            /// </summary>
            public virtual bool TryGetShadowPath(GraphicUtil.PointFHandler pHandler, float pUnitX, out List<PDFPath> pPath)
            {
                pPath = null;
                return false;
            }

            /// <summary>
            /// Default: no snap, with float.MaxValue as distance so a caller keeping the nearest
            /// candidate never picks it.
            /// </summary>
            public virtual bool TrySnapPoint(BBPointF pPoint, float pSnapFactor, out BBPointF pSnapPoint, out float pSnapDistance)
            {
                pSnapPoint = pPoint;
                pSnapDistance = float.MaxValue;
                return false;
            }

            internal virtual void Load(XElement pXel)
            {
            }

            /// <summary>
            /// Subclasses call this first so the Type attribute precedes their coordinate
            /// attributes.
            /// </summary>
            internal virtual void Save(XmlWriter pXmlWriter)
            {
                pXmlWriter.WriteAttributeString(KEY_TYPE, XmlType);
            }
        }

        public class HatchLine : HatchElement
        {
            private HatchPoint m_oStart;
            private HatchPoint m_oEnd;

            /// <summary>
            /// Points holds start then end, in that order.
            /// </summary>
            public HatchLine(BBPointF pStart, BBPointF pEnd)
            {
                m_oStart = new HatchPoint(pStart);
                m_oEnd = new HatchPoint(pEnd);
                m_oPoints.Add(m_oStart);
                m_oPoints.Add(m_oEnd);
            }

            public HatchLine(XElement pXel) : base(pXel)
            {
            }

            public BBPointF Start
            {
                get { return m_oStart.Point; }
                set { m_oStart.Point = value; }
            }

            public BBPointF End
            {
                get { return m_oEnd.Point; }
                set { m_oEnd.Point = value; }
            }

            public override string XmlType
            {
                get { return KEY_LINE; }
            }

            public override DrawTypeEnum DrawType
            {
                get { return DrawTypeEnum.Stroke; }
            }

            /// <summary>
            /// Adds only a subpath; BuildPattern emits the stroke once the run of lines ends.
            /// </summary>
            public override void BuildPCB(PDFContentBuilder pPCB, float pSizeX, float pSizeY)
            {
                pPCB.MoveTo(m_oStart.X*pSizeX, m_oStart.Y*pSizeY);
                pPCB.LineTo(m_oEnd.X*pSizeX, m_oEnd.Y*pSizeY);
            }

            public override void Draw(APDFGraphics pGraphics, IPDFPen pPen, float pSizeX, float pSizeY)
            {
                // Y is flipped for a top-down preview surface: with a tile of 18, Y = 0.25 maps to
                // (1 − 0.25) × 18 = 13.5.
                BBPointF pStart = new BBPointF(m_oStart.X*pSizeX, (1.0f - m_oStart.Y)*pSizeY);
                BBPointF pEnd = new BBPointF(m_oEnd.X*pSizeX, (1.0f - m_oEnd.Y)*pSizeY);

                pGraphics.DrawLine(pPen, pStart, pEnd);
            }

            /// <summary>
            /// The hit area is the converted line widened by pUnitX through GraphicUtil.ExpandLine.
            /// </summary>
            public override PDFPath GetSelectionPath(GraphicUtil.PointFHandler pConversion, float pUnitX)
            {
                BBPointF pStart = pConversion(m_oStart.Point);
                BBPointF pEnd = pConversion(m_oEnd.Point);
                return GraphicUtil.ExpandLine(pStart, pEnd, pUnitX);
            }

            /// <summary>
            /// For each edge the line crosses, a copy shifted by one whole tile back toward the
            /// tile is added, showing where the overhang lands in the neighbouring tile: a start at
            /// X 1.2 yields a copy starting at 0.2. Each axis is shifted on its own, so a line past
            /// both the right and top edges gives two copies and none shifted diagonally; a line
            /// fully inside 0..1 returns false with a null list.
            /// </summary>
            public override bool TryGetShadowPath(GraphicUtil.PointFHandler pConversion, float pUnitX, out List<PDFPath> pPath)
            {
                pPath = null;
                if ((m_oStart.X > 1) || (m_oEnd.X > 1))
                {
                    BBPointF pStart = pConversion(new BBPointF(m_oStart.X - 1, m_oStart.Y));
                    BBPointF pEnd = pConversion(new BBPointF(m_oEnd.X - 1, m_oEnd.Y));
                    pPath = new List<PDFPath>();
                    pPath.Add(GraphicUtil.ExpandLine(pStart, pEnd, pUnitX));
                }
                if ((m_oStart.X < 0) || (m_oEnd.X < 0))
                {
                    BBPointF pStart = pConversion(new BBPointF(m_oStart.X + 1, m_oStart.Y));
                    BBPointF pEnd = pConversion(new BBPointF(m_oEnd.X + 1, m_oEnd.Y));
                    if (pPath == null)
                        pPath = new List<PDFPath>();
                    pPath.Add(GraphicUtil.ExpandLine(pStart, pEnd, pUnitX));
                }
                if ((m_oStart.Y > 1) || (m_oEnd.Y > 1))
                {
                    BBPointF pStart = pConversion(new BBPointF(m_oStart.X, m_oStart.Y - 1));
                    BBPointF pEnd = pConversion(new BBPointF(m_oEnd.X, m_oEnd.Y - 1));
                    if (pPath == null)
                        pPath = new List<PDFPath>();
                    pPath.Add(GraphicUtil.ExpandLine(pStart, pEnd, pUnitX));
                }
                if ((m_oStart.Y < 0) || (m_oEnd.Y < 0))
                {
                    BBPointF pStart = pConversion(new BBPointF(m_oStart.X, m_oStart.Y + 1));
                    BBPointF pEnd = pConversion(new BBPointF(m_oEnd.X, m_oEnd.Y + 1));
                    if (pPath == null)
                        pPath = new List<PDFPath>();
                    pPath.Add(GraphicUtil.ExpandLine(pStart, pEnd, pUnitX));
                }
                // True exactly when at least one edge test added a copy.
                return pPath != null;
            }

            /// <summary>
            /// Endpoints are tried first, the start before the end, so a point within reach of both
            /// snaps to the start.
            /// </summary>
            public override bool TrySnapPoint(BBPointF pPoint, float pSnapFactor, out BBPointF pSnapPoint, out float pSnapDistance)
            {
                float fDist = GraphicUtil.LineLength(pPoint, m_oStart.Point);
                if (fDist < pSnapFactor)
                {
                    pSnapPoint = m_oStart.Point;
                    pSnapDistance = fDist;
                    return true;
                }
                fDist = GraphicUtil.LineLength(pPoint, m_oEnd.Point);
                if (fDist < pSnapFactor)
                {
                    pSnapPoint = m_oEnd.Point;
                    pSnapDistance = fDist;
                    return true;
                }
                // A line snap is accepted only when the GetNormalOnLine point lies closer to the
                // midpoint than half the line length. For a line from (0,0) to (1,0) half the
                // length is 0.5, so (0.7,0), 0.2 from the midpoint, is accepted and (1.3,0), 0.8
                // away, is rejected.
                float fLen = GraphicUtil.DistanceBetweenParallelLines(pPoint, m_oStart.Point, m_oEnd.Point);
                if (fLen < pSnapFactor)
                {
                    pSnapPoint = GraphicUtil.GetNormalOnLine(m_oStart.Point, m_oEnd.Point, pPoint);
                    BBPointF pMid = GraphicUtil.MidPoint(m_oStart.Point, m_oEnd.Point);
                    float fLineLen = GraphicUtil.LineLength(m_oStart.Point, pMid);
                    if (GraphicUtil.LineLength(pSnapPoint, pMid) < fLineLen)
                    {
                        pSnapDistance = fLen;
                        return true;
                    }
                }
                // On failure the out values match the base default except that the point becomes
                // BBPointF.Empty instead of the input.
                pSnapDistance = float.MaxValue;
                pSnapPoint = BBPointF.Empty;
                return false;
            }

            /// <summary>
            /// All four coordinate attributes are required; fresh HatchPoint objects replace the
            /// old ones, so Points is cleared and refilled to keep it sharing them.
            /// </summary>
            internal override void Load(XElement pXel)
            {
                XAttribute xa = pXel.Attribute(KEY_X1);
                float x1 = float.Parse(xa.Value, PDFUtil.NFI);
                xa = pXel.Attribute(KEY_Y1);
                float y1 = float.Parse(xa.Value, PDFUtil.NFI);
                xa = pXel.Attribute(KEY_X2);
                float x2 = float.Parse(xa.Value, PDFUtil.NFI);
                xa = pXel.Attribute(KEY_Y2);
                float y2 = float.Parse(xa.Value, PDFUtil.NFI);
                m_oStart = new HatchPoint(new BBPointF(x1, y1));
                m_oEnd = new HatchPoint(new BBPointF(x2, y2));
                m_oPoints.Clear();
                m_oPoints.Add(m_oStart);
                m_oPoints.Add(m_oEnd);
            }

            /// <summary>
            /// Writes the four attributes that Load expects, using the same number format.
            /// </summary>
            internal override void Save(XmlWriter pXmlWriter)
            {
                base.Save(pXmlWriter);
                pXmlWriter.WriteAttributeString(KEY_X1, m_oStart.X.ToString(PDFUtil.NFI));
                pXmlWriter.WriteAttributeString(KEY_Y1, m_oStart.Y.ToString(PDFUtil.NFI));
                pXmlWriter.WriteAttributeString(KEY_X2, m_oEnd.X.ToString(PDFUtil.NFI));
                pXmlWriter.WriteAttributeString(KEY_Y2, m_oEnd.Y.ToString(PDFUtil.NFI));
            }
        }

        public class HatchDot : HatchElement
        {
            private HatchPoint m_oLocation;
            private DotSizeEnum m_eSize;

            /// <summary>
            /// Points holds only the dot's centre.
            /// </summary>
            public HatchDot(BBPointF pLocation, DotSizeEnum pSize)
            {
                m_oLocation = new HatchPoint(pLocation);
                m_oPoints.Add(m_oLocation);
                m_eSize = pSize;
            }

            public HatchDot(XElement pXel) : base(pXel)
            {
            }

            /// <summary>
            /// Radius is in points and is scaled neither by the tile size nor by ScaleX or ScaleY,
            /// so dots keep their size when the tile is enlarged; a value outside the enum falls
            /// back to 0.5.
            /// </summary>
            private float Radius
            {
                get
                {
                    float size = 0.5f;
                    switch (m_eSize)
                    {
                        case DotSizeEnum.Small:
                            size = 0.5f;
                            break;

                        case DotSizeEnum.Large:
                            size = 1.0f;
                            break;
                    }
                    return size;
                }
            }

            public BBPointF Location
            {
                get { return m_oLocation.Point; }
                set { m_oLocation.Point = value; }
            }

            public DotSizeEnum Size
            {
                get { return m_eSize; }
                set { m_eSize = value; }
            }

            public override string XmlType
            {
                get { return KEY_DOT; }
            }

            public override DrawTypeEnum DrawType
            {
                get { return DrawTypeEnum.Fill; }
            }

            /// <summary>
            /// Adds only the ellipse path; BuildPattern fills it with the foreground colour when
            /// the run of dots ends.
            /// </summary>
            public override void BuildPCB(PDFContentBuilder pPCB, float pSizeX, float pSizeY)
            {
                pPCB.Ellipse(new BBPointF(m_oLocation.X*pSizeX, m_oLocation.Y*pSizeY), Radius);
            }

            /// <summary>
            /// Uses the Y flip as HatchLine.Draw and fills a square box of side twice the radius
            /// around the centre, with a brush made from the pen colour and disposed afterwards.
            /// </summary>
            public override void Draw(APDFGraphics pGraphics, IPDFPen pPen, float pSizeX, float pSizeY)
            {
                BBPointF pCenter = new BBPointF(m_oLocation.X*pSizeX, (1.0f - m_oLocation.Y)*pSizeY);
                float fRadius = Radius;
                IPDFBrush pBrush = pGraphics.CreateBrush(pPen.Color);
                pGraphics.FillEllipse(pBrush, new BBRectangleF(pCenter.X - fRadius, pCenter.Y - fRadius,
                    fRadius*2f, fRadius*2f));
                pBrush.Dispose();
            }

            /// <summary>
            /// Unlike the PDF output, the hit circle's radius is multiplied by pUnitX so it grows
            /// with the caller's scale.
            /// </summary>
            public override PDFPath GetSelectionPath(GraphicUtil.PointFHandler pConversion, float pUnitX)
            {
                BBPointF pPoint = pConversion(m_oLocation.Point);
                float fRadius = Radius*pUnitX;
                PDFPathBuilder pb = new PDFPathBuilder();
                pb.Ellipse(new BBRectangleF(pPoint.X - fRadius, pPoint.Y - fRadius, fRadius*2f, fRadius*2f));
                return pb.CreateFillWinding();
            }

            /// <summary>
            /// X, Y and Size attributes are required; Size is parsed by enum name and an unknown
            /// name throws.
            /// </summary>
            internal override void Load(XElement pXel)
            {
                XAttribute xa = pXel.Attribute(KEY_X);
                float fX = float.Parse(xa.Value, PDFUtil.NFI);
                xa = pXel.Attribute(KEY_Y);
                float fY = float.Parse(xa.Value, PDFUtil.NFI);
                xa = pXel.Attribute(KEY_SIZE);
                m_eSize = (DotSizeEnum)Enum.Parse(typeof(DotSizeEnum), xa.Value);
                // As in HatchLine.Load, the new HatchPoint replaces the old one, so Points is
                // cleared and refilled to keep sharing it.
                m_oLocation = new HatchPoint(new BBPointF(fX, fY));
                m_oPoints.Clear();
                m_oPoints.Add(m_oLocation);
            }

            /// <summary>
            /// Size is written by enum name so Load can parse it back.
            /// </summary>
            internal override void Save(XmlWriter pXmlWriter)
            {
                base.Save(pXmlWriter);
                pXmlWriter.WriteAttributeString(KEY_X, m_oLocation.X.ToString(PDFUtil.NFI));
                pXmlWriter.WriteAttributeString(KEY_Y, m_oLocation.Y.ToString(PDFUtil.NFI));
                pXmlWriter.WriteAttributeString(KEY_SIZE, m_eSize.ToString());
            }
        }
    }
}
