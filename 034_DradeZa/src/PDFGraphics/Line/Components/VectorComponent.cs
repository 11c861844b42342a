using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Line.Iterators;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace DradeZa.PDFGraphics.Line.Components
{
    /// <summary>
    /// A line-style piece that draws a small path of Start, Line and Curve items at a point along a
    /// drawn line. The path is scaled, rotated to the line's direction and optionally filled. The
    /// item list is read as subpaths: each Start begins one, and a subpath counts as closed when
    /// its last point equals its Start point.
    /// </summary>
    public class VectorComponent : ALineComponent
    {
        #region Statics

        internal const string KEY_VECTOR = "Vector";

        private const string KEY_LEFT = "Left";
        private const string KEY_RIGHT = "Right";
        private const string KEY_SCALE = "Scale";
        private const string KEY_FILL = "Fill";

        private const string KEY_POINT = "Point";
        private const string KEY_TYPE = "Type";
        private const string KEY_INDEX = "Index";
        private const string KEY_X = "X";
        private const string KEY_Y = "Y";
        #endregion
        private List<VectorItemPoint> m_oPoints;

        private float m_fPaddingLeft;
        private float m_fPaddingRight;
        private float m_fScale;

        private bool m_bFill;

        private bool m_bHasClosedPath;

        /// <summary>
        /// Default constructor.
        /// </summary>
        internal VectorComponent()
        {
            m_oPoints = new List<VectorItemPoint>();

            m_fPaddingLeft = 5;
            m_fPaddingRight = 5;
            m_fScale = 1;

            m_bFill = false;

            m_bHasClosedPath = false; 
        }

        /// <summary>
        /// Constructor that emits a VectorComponent from an XElement.
        /// </summary>
        /// <param name="pXel">The XElement to create the VectorComponent from.</param>
        internal VectorComponent(XElement pXel)
        {
            m_oPoints = new List<VectorItemPoint>();

            Parse(pXel);
        }

        /// <summary>
        /// Constructor for VectorComponent class.
        /// </summary>
        /// <param name="pArray">The pdfArray to use for the constructor.</param>
        internal VectorComponent(PDFArray pArray)
        {
            m_oPoints = new List<VectorItemPoint>();

            Parse(pArray);
        }

        /// <summary>
        /// Private copy constructor.
        /// </summary>
        /// <param name="pCopyFrom">The object to copy from.</param>
        private VectorComponent(VectorComponent pCopyFrom)
        {
            // The points are copied one by one, so changes to the clone's list or points do not
            // reach the source.
            m_oPoints = new List<VectorItemPoint>(pCopyFrom.m_oPoints.Count);
            foreach (VectorItemPoint item in pCopyFrom.m_oPoints)
            {
                m_oPoints.Add(item.Clone());
            }

            m_fPaddingLeft = pCopyFrom.m_fPaddingLeft;
            m_fPaddingRight = pCopyFrom.m_fPaddingRight;
            m_fScale = pCopyFrom.m_fScale;

            m_bFill = pCopyFrom.m_bFill;

            m_bHasClosedPath = pCopyFrom.m_bHasClosedPath;
        }

        /// <summary>
        /// The component Type property.
        /// </summary>
        public override LineStyleCustomComponentEnu Type
        {
            get { return LineStyleCustomComponentEnu.Vector; }
        }

        /// <summary>
        /// The component Key property.
        /// </summary>
        public override string Key
        {
            get { return KEY_VECTOR; }
        }

        /// <summary>
        /// The component PaddingLeft property.
        /// </summary>
        public float PaddingLeft { get => m_fPaddingLeft; set => m_fPaddingLeft = value; }

        /// <summary>
        /// The component PaddingRight property.
        /// </summary>
        public float PaddingRight { get => m_fPaddingRight; set => m_fPaddingRight = value; }

        /// <summary>
        /// The component Scale property.
        /// </summary>
        public float Scale { get => m_fScale; set => m_fScale = value; }

        /// <summary>
        /// The component Fill property.
        /// </summary>
        public bool Fill { get => m_bFill; set => m_bFill = value; }

        /// <summary>
        /// The component Points property.
        /// </summary>
        public List<VectorItemPoint> Points { get => m_oPoints; }

        /// <summary>
        /// A fill color is needed only when fill is on and at least one subpath actually closes.
        /// </summary>
        internal override bool RequiresFillColor => m_bFill && m_bHasClosedPath;

        /// <summary>
        /// Indicates whether the component is vertically centered or not.
        /// </summary>
        public override bool IsVerticallyCentered
        {
            // The shape is centered on the line when its first point lies exactly on the axis. The
            // constructor snaps values below 0.001 to zero, so near-zero values also count.
            get => m_oPoints.Count > 0 && m_oPoints[0].Point.Y == 0;
        }

        /// <summary>
        /// Parses the given PDFArray into the content of this VectorComponent.
        /// </summary>
        /// <param name="pArray">The PDFArray containing the serialized point data.</param>
        private void Parse(PDFArray pArray)
        {
            m_oPoints.Clear();

            // The array holds four header values: left padding, right padding, scale and fill.
            // Then come triples of type, x and y. For example, [5, 5, 1, false, 0, 0, 0, 1, 10, 0]
            // gives Start(0,0) and Line(10,0).
            if (pArray.Length > 1)
            {
                m_fPaddingLeft = (pArray[0] as PDFNumber).ValueFloat;
                m_fPaddingRight = (pArray[1] as PDFNumber).ValueFloat;
                m_fScale = (pArray[2] as PDFNumber).ValueFloat;

                m_bFill = (pArray[3] as PDFBool).Value;

                for (int i = 4; i < pArray.Length; i += 3)
                {
                    VectorItemType eType = (VectorItemType)(pArray[i] as PDFNumber).ValueInt;

                    var fX = (pArray[i + 1] as PDFNumber).ValueFloat;
                    var fY = (pArray[i + 2] as PDFNumber).ValueFloat;

                    m_oPoints.Add(new VectorItemPoint(eType, fX, fY));
                }
            }

            UpdateHasClosedPath();
        }

        /// <summary>
        /// Encodes the VectorComponent into a PDFArray object, which is returned.
        /// </summary>
        /// <returns>The encoded VectorComponent in the form of a PDFArray.</returns>
        internal override PDFObject Encode()
        {
            // The order written here must match what Parse(PDFArray) reads back.
            PDFArray retArr = new PDFArray();
            retArr.Add(m_fPaddingLeft);
            retArr.Add(m_fPaddingRight);
            retArr.Add(m_fScale);
            retArr.Add(m_bFill);

            foreach (var pt in m_oPoints)
            {
                retArr.Add((int)pt.Type);
                retArr.Add(pt.Point.X);
                retArr.Add(pt.Point.Y);
            }
            return retArr;
        }

        /// <summary>
        /// Parses the given XElement into the content of this VectorComponent.
        /// </summary>
        /// <param name="pXel">The XElement containing the point data to serialize/parse.</param>
        private void Parse(XElement pXel)
        {
            // A missing attribute means no padding, a scale of 1 and no fill.
            var att = pXel.Attribute(KEY_LEFT);
            m_fPaddingLeft = att != null ? float.Parse(att.Value, PDFUtil.NFI) : 0;
            att = pXel.Attribute(KEY_RIGHT);
            m_fPaddingRight = att != null ? float.Parse(att.Value, PDFUtil.NFI) : 0;
            att = pXel.Attribute(KEY_SCALE);
            m_fScale = att != null ? float.Parse(att.Value, PDFUtil.NFI) : 1;

            att = pXel.Attribute(KEY_FILL);
            m_bFill = att != null ? Boolean.Parse(att.Value) : false;

            // Points are keyed by their Index attribute and sorted, so the order of the elements
            // in the XML does not matter, and gaps in the numbering are allowed. A repeated Index
            // throws from Dictionary.Add. A missing Type, Index, X or Y attribute throws as well.
            Dictionary<int, VectorItemPoint> dItems = new Dictionary<int, VectorItemPoint>();

            foreach (XElement pointItemEle in pXel.Elements(KEY_POINT))
            {
                VectorItemType eType = (VectorItemType)Enum.Parse(typeof(VectorItemType), pointItemEle.Attribute(KEY_TYPE).Value);
                int nIndex = int.Parse(pointItemEle.Attribute(KEY_INDEX).Value);
                var fX = float.Parse(pointItemEle.Attribute(KEY_X).Value, PDFUtil.NFI);
                var fY = float.Parse(pointItemEle.Attribute(KEY_Y).Value, PDFUtil.NFI);
                dItems.Add(nIndex, new VectorItemPoint(eType, fX, fY));
            }

            List<int> lIndices = new List<int>(dItems.Keys);
            lIndices.Sort();

            m_oPoints.Clear();
            foreach (int nIndex in lIndices)
            {
                m_oPoints.Add(dItems[nIndex]);
            }

            UpdateHasClosedPath();
        }

        /// <summary>
        /// Updates the HasClosedPath flag that is used in a couple of places.
        /// </summary>
        public void UpdateHasClosedPath()
        {
            m_bHasClosedPath = false;
            BBPointF oStartPoint = new BBPointF(float.MaxValue, float.MaxValue);
            BBPointF pt = BBPointF.Empty;

            for (int i = 0; i < m_oPoints.Count; i++)
            {
                BBPointF point = m_oPoints[i].Point;

                switch (m_oPoints[i].Type)
                {
                    case VectorItemType.Start:
                        // check to see if our start point is the same as our end point

                        if (GraphicUtil.ComparePoints(pt, oStartPoint))
                        {
                            m_bHasClosedPath = true;
                            return;
                        }

                        pt = point;
                        oStartPoint = point;
                        break;
                    case VectorItemType.Line:
                        pt = point;
                        break;
                    case VectorItemType.Curve:
                        // An incomplete curve triple leaves the current point where it was, just
                        // as when drawing.
                        if (i + 2 < m_oPoints.Count &&
                            m_oPoints[i + 1].Type == VectorItemType.Curve &&
                            m_oPoints[i + 2].Type == VectorItemType.Curve)
                        {
                            BBPointF buff = m_oPoints[i + 2].Point;
                            i += 2;
                            pt = buff;
                        }
                        break;
                }
            }

            if (GraphicUtil.ComparePoints(pt, oStartPoint))
            {
                m_bHasClosedPath = true;
            }
        }

        /// <summary>
        /// Saves the VectorComponent to the given XML writer.
        /// </summary>
        /// <param name="pXmlTextWriter">The XML writer to save the VectorComponent object to.</param>
        internal override void Save(XmlWriter pXmlTextWriter)
        {
            pXmlTextWriter.WriteAttributeString(KEY_LEFT, m_fPaddingLeft.ToString(PDFUtil.NFI));
            pXmlTextWriter.WriteAttributeString(KEY_RIGHT, m_fPaddingRight.ToString(PDFUtil.NFI));
            pXmlTextWriter.WriteAttributeString(KEY_SCALE, m_fScale.ToString(PDFUtil.NFI));

            pXmlTextWriter.WriteAttributeString(KEY_FILL, m_bFill.ToString());

            for (int i = 0; i < m_oPoints.Count; i++)
            {
                VectorItemPoint itemPoint = m_oPoints[i];

                pXmlTextWriter.WriteStartElement(KEY_POINT);
                pXmlTextWriter.WriteAttributeString(KEY_TYPE, itemPoint.Type.ToString());
                // The index written is the list position, which Parse(XElement) uses to restore
                // the order.
                pXmlTextWriter.WriteAttributeString(KEY_INDEX, i.ToString());
                pXmlTextWriter.WriteAttributeString(KEY_X, itemPoint.Point.X.ToString(PDFUtil.NFI));
                pXmlTextWriter.WriteAttributeString(KEY_Y, itemPoint.Point.Y.ToString(PDFUtil.NFI));
                pXmlTextWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// The Width property.
        /// </summary>
        public override float Width
        {
            // The width is the padding only, scaled. For example, (5 + 5) * 2 = 20. The extent of
            // the shape itself is given by Length.
            get { return (m_fPaddingLeft + m_fPaddingRight) * m_fScale; }
        }

        /// <summary>
        /// The MinY property.
        /// </summary>
        public override float MinY
        {
            get 
            {
                // Starting at 0 means the range always includes the axis. If every Y is positive,
                // MinY is 0.
                float ret = 0;

                foreach (var pt in m_oPoints)
                {
                    float fY = pt.Point.Y * m_fScale;
                    if (fY < ret)
                    {
                        ret = fY;
                    }
                }

                return ret;
            }
        }

        /// <summary>
        /// The MaxY property.
        /// </summary>
        public override float MaxY
        {
            get 
            {
                float ret = 0;

                foreach (var pt in m_oPoints)
                {
                    float fY = pt.Point.Y * m_fScale;
                    if (fY > ret)
                    {
                        ret = fY;
                    }
                }

                return ret;
            }
        }

        /// <summary>
        /// The MinX property.
        /// </summary>
        private float MinX
        {
            get
            {
                // The range starts at 0 like MinY, so the anchor is always inside it.
                float ret = 0;

                foreach (var pt in m_oPoints)
                {
                    float fX = pt.Point.X * m_fScale;
                    if (fX < ret)
                    {
                        ret = fX;
                    }
                }

                return ret;
            }
        }

        /// <summary>
        /// The MaxX property.
        /// </summary>
        private float MaxX
        {
            get
            {
                float ret = 0;

                foreach (var pt in m_oPoints)
                {
                    float fX = pt.Point.X * m_fScale;
                    if (fX > ret)
                    {
                        ret = fX;
                    }
                }

                return ret;
            }
        }

        /// <summary>
        /// The length property.
        /// </summary>
        public override float Length
        {
            get
            {
                // The extent on both sides of the anchor is added together. X from -2 to 8 at
                // scale 1 gives 10, while X from 3 to 8 gives 8, because 0 is always included.
                return (Math.Abs(MinX) + Math.Abs(MaxX));
            }
        }

        /// <summary>
        /// Draws a preview of the VectorComponent using the given pen, start point, end point, and scale.
        /// </summary>
        /// <param name="pGraphics">The graphics object to create a path on.</param>
        /// <param name="pPen">The pen to use to draw the path.</param>
        /// <param name="pStartPoint">The start point for the path.</param>
        /// <param name="pEndPoint">The end point for the path.</param>
        /// <param name="pScale">The scale to use to draw the path.</param>
        internal override void DrawPreview(APDFGraphics pGraphics, IPDFPen pPen, BBPointF pStartPoint, BBPointF pEndPoint, float pScale)
        {
            // The preview scale and the component scale multiply. The preview does not rotate the
            // shape and does not flip Y.
            float fScale = pScale * m_fScale;

            PDFSmoothingMode eSmoothMode = pGraphics.SmoothingMode;
            pGraphics.SmoothingMode = PDFSmoothingMode.AntiAlias;

            // The shape sits to the right of the preview start by the scaled left padding.
            BBPointF start = new BBPointF(pStartPoint.X + m_fPaddingLeft * fScale, pStartPoint.Y);

            BBPointF oStartPoint = new BBPointF(float.MaxValue, float.MaxValue);
            BBPointF pt = BBPointF.Empty;

            IPDFGraphicsPath path = pGraphics.CreateGraphicsPath();
            // The brush is created on first use only, once for all filled subpaths, and disposed
            // at the end.
            IPDFBrush pBrush = null;

            for (int i = 0; i < m_oPoints.Count; i++)
            {
                BBPointF point = m_oPoints[i].Point;
                point = new BBPointF(point.X * fScale + start.X, point.Y * fScale + start.Y);

                switch (m_oPoints[i].Type)
                {
                    case VectorItemType.Start:
                        // Each subpath is drawn and reset before the next Start, so the fill of
                        // one subpath does not include the others.
                        if (path.PointCount > 0)
                        {
                            // For a path to be filled it needs to be closed. Draw the fill before closing (since that connects the last point to the first)
                            if(GraphicUtil.ComparePoints(pt, oStartPoint) && m_bFill)
                            { 
                                if (pBrush == null)
                                {
                                    pBrush = pGraphics.CreateBrush(pPen.Color);
                                }
                                // Filling before drawing leaves the outline on top of the fill.
                                pGraphics.FillPath(pBrush, path);
                            }

                            pGraphics.DrawPath(pPen, path);
                            path.Reset();
                        }
                        pt = point;
                        oStartPoint = point;

                        break;
                    case VectorItemType.Line:
                        path.AddLine(pt, point);
                        pt = point;
                        break;
                    case VectorItemType.Curve:
                        BBPointF first = point;
                        if (i + 2 < m_oPoints.Count &&
                            m_oPoints[i + 1].Type == VectorItemType.Curve &&
                            m_oPoints[i + 2].Type == VectorItemType.Curve)
                        {
                            BBPointF second = m_oPoints[i + 1].Point;
                            BBPointF third = m_oPoints[i + 2].Point;
                            second = new BBPointF(second.X * fScale + start.X, second.Y * fScale + start.Y);
                            third = new BBPointF(third.X * fScale + start.X, third.Y * fScale + start.Y);

                            path.AddBezier(pt, first, second, third);
                            i += 2;
                            pt = third;
                        }
                        break;
                }
            }

            if (path.PointCount > 0)
            {
                // For a path to be filled it needs to be closed. Draw the fill before closing (since that connects the last point to the first)
                if (GraphicUtil.ComparePoints(pt, oStartPoint) && m_bFill)
                {
                    if(pBrush == null)
                    {
                        pBrush = pGraphics.CreateBrush(pPen.Color);
                    }
                    pGraphics.FillPath(pBrush, path);
                }

                pGraphics.DrawPath(pPen, path);
            }

            path.Dispose();

            if (pBrush != null)
            {
                pBrush.Dispose();
            }

            // The caller's smoothing mode is put back after anti-aliased drawing.
            pGraphics.SmoothingMode = eSmoothMode;
        }

        /// <summary>
        /// Tries to write this component to the content stream builder, using the given starting point, segment definition, angle, scale, and placement characteristics.
        /// </summary>
        /// <param name="pPCB">The PDFContentBuilder object to write to.</param>
        /// <param name="pStartPoint">The points to base the component off of.</param>
        /// <param name="pSegments">Optional: The run length item or items to use</param>
        /// <param name="pAngle">The angle to put the component at.</param>
        /// <param name="pIsFirst">A flag indicating whether this component is the first of the segment.</param>
        /// <param name="pIsLast">A flag indicating whether this component is the last of the segment.</param>
        /// <param name="pClosed">A flag indicating whether written component should close the path.</param>
        /// <param name="pScale">The scale to write the component at.</param>
        /// <param name="pNewLastPoint">If the writing was successful, this parameter is set to the new last point. Otherwise, it is set to <c>BBPoint.Empty</c>.</param>
        /// <returns>Returns true if the component was written successful, or false otherwise.</returns>
        internal override bool TryWrite(PDFContentBuilder pPCB, BBPointF pStartPoint, List<LineRunLengthItem> pSegments, float pAngle, bool pIsFirst, bool pIsLast, bool pClosed, float pScale, out BBPointF pNewLastPoint)
        {
            // A closed subpath in this shape gets its own close or fill operator below. Ending the
            // path built so far with a stroke keeps that operator from also acting on the line
            // content already in the builder.
            if (m_bHasClosedPath)
            {
                pPCB.Stroke();
            }

            // The new last point is the end of the last segment whatever happens to the shape, so
            // the caller continues the line from there even when nothing is drawn.
            if (pSegments != null && pSegments.Count > 0)
            {
                BBPointF[] lastPts = pSegments[pSegments.Count - 1].Points;
                pNewLastPoint = lastPts[lastPts.Length - 1];
            }
            else
            {
                pNewLastPoint = pStartPoint;
            }

            // With no points there is nothing to draw, but the call still succeeds so the line
            // carries on.
            if (m_oPoints.Count == 0)
            {
                return true;
            }

            // The default anchor is midway between the start point and the end of the last
            // segment. A zero padding puts it at the start point instead, and a nonzero padding
            // moves it that far along the segments.
            BBPointF start = GraphicUtil.MidPoint(pStartPoint, pNewLastPoint);
            // The padding is in shape units, so it is scaled like the points. For example, padding
            // 5, scale 2 and pScale 1.5 give 15.
            float fPadding = m_fPaddingLeft * m_fScale * pScale;
            if (BBMath.IsZero(fPadding))
            {
                start = pStartPoint;
            }
            else if (pSegments != null)
            {
                float fLen = 0;
                bool bFound = false;

                for (int i = 0; i < pSegments.Count; i++)
                {
                    LineRunLengthItem item = pSegments[i];

                    BBPointF prev = pStartPoint;
                    if (i > 0)
                    {
                        prev = pSegments[i - 1].LastPoint;
                    }

                    // Lengths are added up segment by segment until the segment that contains the
                    // padding distance is reached.
                    if (fLen + item.Length >= fPadding)
                    {
                        float fFollowDistance = fPadding - fLen;
                        BBPointF[] pts;
                        float fNewLen;

                        // One point is a straight segment and three points are a cubic curve. Any
                        // other count is walked as a straight line to its first point.
                        switch (item.Points.Length)
                        {
                            default:
                            case 1:
                            {
                                LineIterator lineIt = new LineIterator(prev, item.Points[0]);
                                if (!lineIt.TryGetNext(fFollowDistance, out pts, out fNewLen))
                                {
                                    return false;
                                }

                                // The shape is turned to the direction of the line at the padding
                                // point, not to the angle passed in.
                                pAngle = lineIt.CurrentAngle;
                                break;
                            }
                            case 3:
                            { 
                                CurveIterator curveIt = new CurveIterator(prev, item.Points[0], item.Points[1], item.Points[2]);
                                if (!curveIt.TryGetNext(fFollowDistance, out pts, out fNewLen))
                                {
                                    return false;
                                }

                                pAngle = curveIt.CurrentAngle;
                                break;
                            }
                        }
                    
                        start = pts[pts.Length - 1];
                        bFound = true;
                        break;
                    }

                    fLen += item.Length;
                }

                // When the padding is longer than all segments together, the shape is skipped.
                // True is still returned, so this is not reported as a failure.
                if (!bFound)
                {
                    return true;
                }
            }

            float fCos = (float)(Math.Cos(pAngle));
            float fSin = (float)(Math.Sin(pAngle));
            float fSinNeg = -1 * fSin;

            // This is a rotation by pAngle in radians about the origin, with no translation yet.
            BBMatrix oMatrix = new BBMatrix(fCos, fSin, fSinNeg, fCos, 0, 0);

            BBPointF[] start1 = new BBPointF[]
            {
                new BBPointF(start.X, start.Y)
            };
            GraphicUtil.TransformPoints(oMatrix, start1);

            // The offset is the start minus its rotated image. Adding it makes the rotation pivot
            // on the start, so the anchor stays in place and the shape turns around it.
            var translateX = start.X - start1[0].X;
            var translateY = start.Y - start1[0].Y;

            oMatrix = new BBMatrix(fCos, fSin, fSinNeg, fCos, translateX, translateY);

            BBPointF[] points = new BBPointF[m_oPoints.Count];
            for (int i = 0; i < m_oPoints.Count; i++)
            {
                BBPointF p = m_oPoints[i].Point;
                // Y is negated here, while the preview adds Y. A positive stored Y therefore ends
                // up on the opposite side of the line in the content stream from where it shows in
                // the preview.
                points[i] = new BBPointF(start.X + p.X * m_fScale * pScale, start.Y + (-p.Y) * m_fScale * pScale);
            }
            oMatrix.TransformPoints(points);

            BBPointF ptLast = BBPointF.Empty;
            // This sentinel never equals a real point, so the first Start never closes a previous
            // subpath.
            BBPointF oStartPoint = new BBPointF(float.MaxValue, float.MaxValue);

            for (int i = 0; i < m_oPoints.Count; i++)
            {
                BBPointF p = points[i];

                switch (m_oPoints[i].Type)
                {
                    case VectorItemType.Start:
                        // The previous subpath is closed, and filled if Fill is set, only when it
                        // returned to its own start. Open subpaths are left as they are.
                        if (GraphicUtil.ComparePoints(ptLast, oStartPoint))
                        {
                            if (m_bFill)
                            {
                                pPCB.CloseFillStroke();
                            }
                            else
                            {
                                pPCB.ClosePath();
                            }
                        }

                        pPCB.MoveTo(p);
                        ptLast = p;
                        oStartPoint = p;
                        break;
                    case VectorItemType.Line:
                        pPCB.LineTo(p);
                        ptLast = p;
                        break;
                    case VectorItemType.Curve:
                        BBPointF first = p;
                        // A curve needs three Curve items in a row: two control points and the end
                        // point. The current point is the curve's start. An incomplete run at the
                        // end is skipped.
                        if (i + 2 < m_oPoints.Count &&
                            m_oPoints[i + 1].Type == VectorItemType.Curve &&
                            m_oPoints[i + 2].Type == VectorItemType.Curve)
                        {
                            BBPointF second = points[i + 1];
                            BBPointF third = points[i + 2];

                            pPCB.CurveTo(first, second, third);
                            // Skipping two items here, plus the loop's own step, moves past the
                            // whole triple.
                            i += 2;
                            ptLast = third;
                        }
                        break;
                }
            }

            // The last subpath has no following Start to close it, so the same closed-path rule is
            // applied here.
            if (GraphicUtil.ComparePoints(ptLast, oStartPoint))
            {
                // close the path
                if (m_bFill)
                {
                    pPCB.CloseFillStroke();
                }
                else
                {
                    pPCB.ClosePath();
                }
            }

            return true;
        }

        /// <summary>
        /// Flushes the component...does nothing.
        /// </summary>
        public override void Flush(int pPageRotation, FormObject pFormObject, PDFContentBuilder pPCB, BBColor pColor, bool pClosed, float pScale)
        {
            // Do nothing
        }

        /// <summary>
        /// Returns a clone of this VectorComponent.
        /// </summary>
        /// <returns>Returns a clone of this VectorComponent.</returns>
        internal override ALineComponent Clone()
        {
            // This is a deep copy through the private copy constructor.
            return new VectorComponent(this);
        }

        /// <summary>
        /// Enumeration over VectorItemType.
        /// </summary>
        public enum VectorItemType
        {
            Start,
            Line,
            Curve,
        }

        /// <summary>
        /// Class that represents a point of a VectorComponent.
        /// </summary>
        public class VectorItemPoint
        {
            private VectorItemType m_eType;
            private BBPointF m_oPoint;

            /// <summary>
            /// Constructor for the VectorItemPoint class.
            /// </summary>
            /// <param name="pType">The type of the item.</param>
            /// <param name="pPoint">The point for the VectorItemPoint.</param>
            public VectorItemPoint(VectorItemType pType, BBPointF pPoint) : this(pType, pPoint.X, pPoint.Y)
            { }

            /// <summary>
            /// Constructor for the VectorItemPoint class.
            /// </summary>
            /// <param name="pType">The type of the item.</param>
            /// <param name="pX">The X location of the point.</param>
            /// <param name="pY">The Y location of the point.</param>
            public VectorItemPoint(VectorItemType pType, float pX, float pY)
            {
                m_eType = pType;

                // Tiny values are snapped to zero so that points on the axis compare as exactly 0,
                // which IsVerticallyCentered relies on.
                if (Math.Abs(pX) < 0.001f)
                {
                    pX = 0;
                }

                if (Math.Abs(pY) < 0.001f)
                {
                    pY = 0;
                }

                m_oPoint = new BBPointF(pX, pY);
            }

            /// <summary>
            /// The type property for the VectorItemPoint class.
            /// </summary>
            public VectorItemType Type { get => m_eType; }

            /// <summary>
            /// The point property for the VectorItemPoint class.
            /// </summary>
            public BBPointF Point { get => m_oPoint; }

            /// <summary>
            /// Function for cloning this VectorItemPoint.
            /// </summary>
            /// <returns>A deep copy of this VectorItemPoint.</returns>
            public VectorItemPoint Clone()
            {
                return new VectorItemPoint(m_eType, m_oPoint);
            }
        }
    }
}
