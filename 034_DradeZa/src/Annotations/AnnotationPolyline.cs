/*
 * Models a PDF polyline annotation: an open chain of vertices, with optional line-end shapes at
 * the first and last vertex. Each segment is straight, or a cubic Bézier when its ends carry
 * control points. ParseData runs after the base parse and reads the LE and LES arrays into the
 * start and end fields. RebuildData writes those arrays back and regenerates the normal appearance
 * stream through a PDFContentBuilder. NoApStreamRendererPolyline copies the same state so the
 * annotation can be drawn straight onto an APDFGraphics. Both drawing paths choose segment shapes
 * and end-point directions by the same rules, so a change to one should be mirrored in the other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Properties;
using DradeZa.Security;
using Mirilix.Types.Core.Enums;
using Mirilix.Core.Utilities;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa.Annotations
{
    /// <summary>
    /// Only the line-end kinds and scales are declared here; vertices, colours, opacity, border and
    /// blend mode come from the base class hierarchy.
    /// </summary>
    public class AnnotationPolyline : AnnotationPolyBase
    {
        public const string NAME = "DradeZa.Annotations.AnnotationPolyline";

        /// <summary>
        /// Takes a copy of the annotation's drawing state when it is constructed, so drawing does
        /// not read the live annotation; later changes need a new renderer from
        /// GetNoApStreamRenderer.
        /// </summary>
        private class NoApStreamRendererPolyline : INoApStreamRenderer
        {
            public BBRectangleF Rect { get; private set; }

            private BBColor Color;
            private BBColor InteriorColor;
            private Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum m_eBlendMode;
            private List<PolyPointItem> m_oPoints;
            private float m_fOpacity;
            private float m_fBorderWidth;
            private BorderStyleEnu m_eBorderStyle;
            private float[] m_fBorderPattern;
            private float m_fStartLineScale;
            private float m_fEndLineScale;
            private LineEndEnum m_eStartLine;
            private LineEndEnum m_eEndLine;

            public NoApStreamRendererPolyline(AnnotationPolyline ann)
            {
                Color = ann.Color;
                InteriorColor = ann.InteriorColor;
                m_eBlendMode = ann.m_eBlendMode;
                // ToList makes a new list, so points added to or removed from the annotation
                // afterwards do not change what this renderer draws.
                m_oPoints = ann.m_oPoints.ToList();
                m_fOpacity = ann.m_fOpacity;
                m_fBorderWidth = ann.m_fBorderWidth;
                m_eBorderStyle = ann.m_eBorderStyle;
                // The null-conditional keeps a missing dash pattern as null instead of throwing.
                m_fBorderPattern = ann.m_fBorderPattern?.ToArray();
                m_fStartLineScale = ann.m_fStartLineScale;
                m_fEndLineScale = ann.m_fEndLineScale;
                m_eStartLine = ann.m_eStartLine;
                m_eEndLine = ann.m_eEndLine;
                Rect = ann.Rect;
            }

            /// <summary>
            /// Draws nothing unless there are at least two points. The steps run in order: resolve
            /// colours, work out the directions for the two line ends, build the pen and brush,
            /// stroke the path, then draw the end shapes with a solid pen.
            /// </summary>
            public void DrawNoApStream(PDFGraphics.Rendering.APDFGraphics g, BBRectangleF pRectangleF, int pProgressID,
                DrawParams pDrawParams)
            {
                // Both colours go through pDrawParams first, so any mapping it applies also
                // decides whether the interior counts as transparent.
                BBColor color = pDrawParams.GetColor(Color);
                BBColor interiorColor = pDrawParams.GetColor(InteriorColor);
                bool fillInterior = !IsColorTransparent(interiorColor);
                bool hasBlendMode = m_eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal;
                if (m_oPoints.Count > 1)
                {
                    // startcp is the point the start line end is aimed by: the first vertex's
                    // outgoing control point, else the second vertex's incoming one, else the
                    // second vertex itself. For a plain line (0,0)-(100,100) this gives startcp
                    // (100,100) and endcp (0,0).
                    PolyPointItem prev = m_oPoints[0];
                    BBPointF startcp;
                    if (prev.HasControlPointNext)
                    {
                        startcp = prev.ControlPointNext;
                    }
                    else
                    {
                        PolyPointItem next = m_oPoints[1];
                        if (next.HasControlPointPrev)
                        {
                            startcp = next.ControlPointPrev;
                        }
                        else
                        {
                            // no control points
                            startcp = next.Point;
                        }
                    }

                    PolyPointItem start = prev;
                    // endcp mirrors startcp, working back from the last vertex; the Count > 1
                    // check makes Count - 2 a valid index.
                    PolyPointItem end = m_oPoints[m_oPoints.Count - 1];
                    BBPointF endcp;
                    if (end.HasControlPointPrev)
                    {
                        endcp = end.ControlPointPrev;
                    }
                    else
                    {
                        PolyPointItem prevEnd = m_oPoints[m_oPoints.Count - 2];
                        if (prevEnd.HasControlPointNext)
                        {
                            endcp = prevEnd.ControlPointNext;
                        }
                        else
                        {
                            // no contol points.
                            endcp = prevEnd.Point;
                        }
                    }

                    IPDFBrush brush = null;
                    if (fillInterior)
                    {
                        if (m_fOpacity < 1.0)
                        {
                            // Opacity becomes the alpha byte by truncation: 0.5 * 255 = 127.5
                            // gives 127. The RGB part of the colour is kept.
                            interiorColor = BBColor.FromArgb((int) (byte) (m_fOpacity * byte.MaxValue),
                                interiorColor);
                        }
                        brush = brush = g.CreateBrush(interiorColor);
                    }

                    // determine border color, with opacity
                    if (m_fOpacity < 1.0)
                    {
                        color = BBColor.FromArgb((int)(byte)(m_fOpacity * byte.MaxValue), color);
                    }
                    // A zero border width is replaced by 0.01, so the path is still stroked as a
                    // hairline.
                    IPDFPen pen = g.CreatePen(color, m_fBorderWidth == 0.0 ? 0.01f : m_fBorderWidth);
                    if (m_eBorderStyle == Annotation.BorderStyleEnu.Dashed)
                    {
                        pen.SetDashPattern(m_fBorderPattern, 0.0f);
                    }

                    // With a non-Normal blend mode, the same opacity byte is passed again as both
                    // alphas of the transparency state.
                    if (hasBlendMode)
                    {
                        g.EnableBlendMode();
                        g.SetTransparencyState(m_eBlendMode, (byte) (m_fOpacity * byte.MaxValue),
                            (byte) (m_fOpacity * byte.MaxValue));
                    }

                    IPDFGraphicsPath path = g.CreateGraphicsPath();
                    // Each segment takes its shape from the control points at its two ends. Both
                    // present gives a full cubic, and neither gives a straight line. With only one
                    // present, the missing control point collapses onto its own vertex: prev (0,0)
                    // without a control point and next (10,0) with incoming control (5,5) gives
                    // AddBezier((0,0),(0,0),(5,5),(10,0)).
                    for (int i = 1; i < m_oPoints.Count; i++)
                    {
                        PolyPointItem next = m_oPoints[i];
                        if (prev.HasControlPointNext && next.HasControlPointPrev)
                        {
                            path.AddBezier(prev.Point, prev.ControlPointNext, next.ControlPointPrev, next.Point);
                        }
                        else if (!prev.HasControlPointNext && next.HasControlPointPrev)
                        {
                            path.AddBezier(prev.Point, prev.Point, next.ControlPointPrev, next.Point);
                        }
                        else if (prev.HasControlPointNext && !next.HasControlPointPrev)
                        {
                            path.AddBezier(prev.Point, prev.ControlPointNext, next.Point, next.Point);
                        }
                        else
                        {
                            path.AddLine(prev.Point, next.Point);
                        }
                        // prev advances so the next segment starts where this one ended, keeping
                        // the path continuous.
                        prev = next;
                    }

                    g.DrawPath(pen, path);
                    // The dash pattern is reset after stroking, so the end shapes drawn with the
                    // same pen come out solid.
                    if (m_eBorderStyle == Annotation.BorderStyleEnu.Dashed)
                    {
                        pen.SetDashPattern(PDFDashStyle.Solid);
                    }

                    // The end shape size is three times the line-end scale when that scale is
                    // positive, otherwise three times the border width. A scale of 2 gives 6; a
                    // scale of 0 with width 1.5 gives 4.5.
                    float startscale = m_fStartLineScale > 0 ? m_fStartLineScale * 3.0f : m_fBorderWidth * 3.0f;
                    float endscale = m_fEndLineScale > 0 ? m_fEndLineScale * 3.0f : m_fBorderWidth * 3.0f;
                    // Build the end points.
                    Annotation.BuildEndPoint(g, start.Point, startcp, m_eStartLine, startscale, pen, brush);
                    // brush is still null when the interior is transparent, and it is passed on as
                    // null.
                    Annotation.BuildEndPoint(g, end.Point, endcp, m_eEndLine, endscale, pen, brush);
                    // Path, pen and brush are all created in this method and released here, only
                    // after both end points are drawn.
                    path.Dispose();
                    pen.Dispose();
                    if (brush != null)
                        brush.Dispose();
                }
            }
        }

        /// <summary>
        /// PDF dictionary keys: LE holds the pair of line-end names and LES the pair of scales.
        /// </summary>
        protected const string KEY_LINE_END = "LE";
        protected const string KEY_LINE_END_SCALE = "LES";

        /// <summary>
        /// Start applies to the first vertex and end to the last; a scale of zero lets the border
        /// width decide the end shape size.
        /// </summary>
        protected LineEndEnum m_eStartLine;
        protected LineEndEnum m_eEndLine;
        protected float m_fStartLineScale;
        protected float m_fEndLineScale;

        public override AnnotationTypeEnu TYPE
        {
            get { return AnnotationTypeEnu.Polyline; }
        }
        internal AnnotationPolyline(Page pParent, PDFDictionary pDict)
            : base(pParent, pDict)
        {
        }

        internal AnnotationPolyline(Page pParent)
            : base(pParent)
        {
        }

        /// <summary>
        /// Handles LE and LES here and leaves every other key to the base implementation.
        /// </summary>
        internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
        {
            GetDataItem(pDict, KEY_LINE_END);
            GetDataItem(pDict, KEY_LINE_END_SCALE);
            return base.GetData(pDict, pGetDataFlgs);
        }
        internal override void SetData(PDFDictionary pDict)
        {
            SetDataItem(pDict, KEY_LINE_END);
            SetDataItem(pDict, KEY_LINE_END_SCALE);
            base.SetData(pDict);
        }

        public LineEndEnum StartLine
        {
            get
            {
                return m_eStartLine;
            }
            set
            {
                // Choosing OpenArrow calls SetVersion(1.6f) on the document before the value is
                // stored; other line ends leave the version alone.
                if(value == LineEndEnum.OpenArrow)
                {
                    m_oDoc.SetVersion(1.6f);
                }
                m_eStartLine = value;
            }
        }
        public LineEndEnum EndLine
        {
            get
            {
                return m_eEndLine;
            }
            set
            {
                if (value == LineEndEnum.OpenArrow)
                {
                    m_oDoc.SetVersion(1.6f);
                }
                m_eEndLine = value;
            }
        }

        /// <summary>
        /// There is no range check here. A zero or negative value makes drawing fall back to the
        /// border width, and RebuildData drops LES when both scales are zero.
        /// </summary>
        public float StartLineScale
        {
            get
            {
                return m_fStartLineScale;
            }
            set
            {
                m_fStartLineScale = value;
            }
        }
        public float EndLineScale
        {
            get
            {
                return m_fEndLineScale;
            }
            set
            {
                m_fEndLineScale = value;
            }
        }

        public override bool IsMeasure
        {
            get { return false; }
        }

        /// <summary>
        /// The drawing loops here add no closing segment back to the first vertex.
        /// </summary>
        public override bool IsClosed
        {
            get { return false; }
        }

        /// <summary>
        /// Runs the base parse first, then reads IT, LE and LES, each through GetXRefItem so
        /// indirect objects resolve. The hit tester is rebuilt last, after these fields are set.
        /// </summary>
        protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
        {
            base.ParseData(pBuildStreams, pApplyUserUnitScale);
            PDFName it;
            it = m_oDoc.GetXRefItem(this.m_oDict[KEY_IT]) as PDFName;
            // IT is taken only when it is a name; otherwise m_sIT keeps whatever the base parse
            // left in it.
            if (it != null)
            {
                this.m_sIT = it.Value;
            }
            PDFArray le;
            le = m_oDoc.GetXRefItem(this.m_oDict[KEY_LINE_END]) as PDFArray;
            if (le != null)
            {
                // A missing or non-name entry of LE gives no line end.
                PDFName leStart = le.Length > 0 ? m_oDoc.GetXRefItem(le[0]) as PDFName : null;
                PDFName leEnd = le.Length > 1 ? m_oDoc.GetXRefItem(le[1]) as PDFName : null;
                this.m_eStartLine = leStart != null ? LineEndStrToEnum(leStart.Value) : LineEndEnum.None;
                this.m_eEndLine = leEnd != null ? LineEndStrToEnum(leEnd.Value) : LineEndEnum.None;
            }
            else
            {
                // With no LE array, both ends are reset to None, so values from an earlier parse
                // do not remain.
                this.m_eStartLine = LineEndEnum.None;
                this.m_eEndLine = LineEndEnum.None;
            }

            PDFArray les;
            les = m_oDoc.GetXRefItem(this.m_oDict[KEY_LINE_END_SCALE]) as PDFArray;
            if (les != null)
            {
                // LES holds the start scale first and then the end scale; zero means "use the
                // border width" when drawing, as does a missing or non-number entry.
                PDFNumber lesStart = les.Length > 0 ? m_oDoc.GetXRefItem(les[0]) as PDFNumber : null;
                PDFNumber lesEnd = les.Length > 1 ? m_oDoc.GetXRefItem(les[1]) as PDFNumber : null;
                this.m_fStartLineScale = lesStart != null ? lesStart.ValueFloat : 0;
                this.m_fEndLineScale = lesEnd != null ? lesEnd.ValueFloat : 0;
            }
            else
            {
                this.m_fStartLineScale = 0;
                this.m_fEndLineScale = 0;
            }
            CreateHitTester(m_fCachedHitTesterScale);
        }
        public override AnnotationPropertyEnu SupportedProperties
        {
            get
            {
                return AnnotationPropertyEnu.Color |
                    AnnotationPropertyEnu.ColorFill |
                    AnnotationPropertyEnu.Opacity |
                    AnnotationPropertyEnu.LineWidth |
                    AnnotationPropertyEnu.LineStyle |
                    AnnotationPropertyEnu.LineStart |
                    AnnotationPropertyEnu.LineEnd |
                    AnnotationPropertyEnu.Rotation |
                    AnnotationPropertyEnu.LayoutLocation |
                    AnnotationPropertyEnu.LayoutSize |
                    AnnotationPropertyEnu.Mirror |
                    AnnotationPropertyEnu.BlendMode |
                    AnnotationPropertyEnu.LineStyleCustom |
                    AnnotationPropertyEnu.LineStartScale |
                    AnnotationPropertyEnu.LineEndScale;
            }
        }

        /// <summary>
        /// Localized subject text, read from the resources once when the class is first used.
        /// </summary>
        public static readonly string POLYLINE_SUBJECT = Resources.MsgSubjectPolyline;

        /// <summary>
        /// Keeps the field and the Subj entry in step; the dictionary gets the text-string
        /// encoding.
        /// </summary>
        public override void SetSubject()
        {
            m_sSubject = POLYLINE_SUBJECT;
            m_oDict[KEY_SUBJ] = new PDFTextString(m_sSubject).Encode();
        }

        /// <summary>
        /// Edit is called before the points move and Rebuild after them. With pScaleProperties, one
        /// factor, the smaller of the two, scales the properties: pScaleX 2 with pScaleY 0.5 uses
        /// 0.5.
        /// </summary>
        public override void MoveToBoundingBox(BBRectangleF pGroupBox, float pOffsetX, float pOffsetY, float pScaleX,
            float pScaleY, bool pScaleProperties = false)
        {
            Edit();
            MoveToBoundingBox(pGroupBox, pOffsetX, pOffsetY, pScaleX, pScaleY, m_oPoints);

            if (pScaleProperties)
            {
                ApplyScaleFactor(Math.Min(pScaleX, pScaleY));
            }
            Rebuild();
        }

        /// <summary>
        /// A new polyline gets a single diagonal segment from (0,0) to (100,100), stored as a flat
        /// x,y list under Vertices, and a red interior.
        /// </summary>
        protected override void CreateDefault()
        {
            base.CreateDefault();

            m_oDict[KEY_SUBTYPE] = new PDFName(POLYLINE_SUBJECT, false);
            PDFArray pdfPoints = new PDFArray();
            pdfPoints.Add(new PDFNumberFloat(0));
            pdfPoints.Add(new PDFNumberFloat(0));
            pdfPoints.Add(new PDFNumberFloat(100));
            pdfPoints.Add(new PDFNumberFloat(100));
            m_oDict[KEY_VERTICES] = pdfPoints;

            m_oInteriorColor = BBColor.Red;
            m_oDict[KEY_INTERIOR_COLOR] = ColorToPDFArray(m_oInteriorColor);
        }

        /// <summary>
        /// Draws a small preview of the current style inside pRect; with a zero border width
        /// nothing is drawn. The three points form a V: for X 0, Y 0, Width 108 and Height 40 they
        /// are (8,10), (50,32) and (100,10).
        /// </summary>
        public override void DrawProperties(APDFGraphics pPDFGraphics, BBRectangle pRect)
        {
            if (m_fBorderWidth != 0)
            {
                IPDFPen pen = pPDFGraphics.CreatePen(Color, m_fBorderWidth);
                if (m_eBorderStyle == BorderStyleEnu.Dashed)
                {
                    pen.SetDashPattern(m_fBorderPattern, 0f);
                }

                BBPoint[] points = new BBPoint[3];
                points[0] = new BBPoint(pRect.X + 8, pRect.Y + pRect.Height/4);
                points[1] = new BBPoint(pRect.X + (pRect.Width - 8)/2, pRect.Y + (pRect.Height/5)*4);
                points[2] = new BBPoint(pRect.X + pRect.Width - 8, pRect.Y + pRect.Height/4);
                IPDFGraphicsPath path = pPDFGraphics.CreateGraphicsPath();
                path.AddLines(points);
                pPDFGraphics.DrawPath(pen, path);

                // Both end shapes are aimed by the middle point, so each follows the direction of
                // its own leg.
                IPDFGraphicsPath startPath = pPDFGraphics.CreateGraphicsPathEndPoint(points[0], points[1], m_eStartLine,
                    m_fBorderWidth);
                IPDFGraphicsPath endPath = pPDFGraphics.CreateGraphicsPathEndPoint(points[2], points[1], m_eEndLine,
                    m_fBorderWidth);

                // The fill goes before the stroke, so the outline is painted over the interior.
                if (!IsColorTransparent(InteriorColor))
                {
                    using (IPDFBrush brush = pPDFGraphics.CreateBrush(InteriorColor))
                    {
                        pPDFGraphics.FillPath(brush, startPath);
                        pPDFGraphics.FillPath(brush, endPath);
                    }
                }
                pPDFGraphics.DrawPath(pen, startPath);
                pPDFGraphics.DrawPath(pen, endPath);
                path.Dispose();
                startPath.Dispose();
                endPath.Dispose();
                pen.Dispose();
            }
        }
        /// <summary>
        /// Gives subclasses a way to run the base rebuild without this class's appearance rebuild.
        /// </summary>
        protected void BaseRebuildData()
        {
            base.RebuildData();
        }
        /// <summary>
        /// Rewrites the dictionary entries and builds the normal appearance content. It then shifts
        /// the vertices by the offset the form rebuild returns, and runs the base rebuild only
        /// after that, so the base sees the shifted points.
        /// </summary>
        protected override void RebuildData()
        {
            m_oDict[KEY_SUBTYPE] = new PDFName("PolyLine", false);
            // LE is written as a pair whenever either end has a shape, for example None at the
            // start and OpenArrow at the end; with both None the entry is removed.
            if (m_eEndLine != LineEndEnum.None || m_eStartLine != LineEndEnum.None)
            {
                PDFArray rCollection = new PDFArray();
                rCollection.Add(new PDFName(LineEndEnumToStr(m_eStartLine), false));
                rCollection.Add(new PDFName(LineEndEnumToStr(m_eEndLine), false));
                m_oDict[KEY_LINE_END] = rCollection;
            }
            else
            {
                m_oDict.Remove(KEY_LINE_END);
            }
            // LES follows the same rule: it is written when either scale is non-zero by
            // BBMath.IsZero and removed otherwise.
            if (!BBMath.IsZero(m_fStartLineScale) || !BBMath.IsZero(m_fEndLineScale))
            {
                PDFArray rCollection = new PDFArray();
                rCollection.Add(m_fStartLineScale);
                rCollection.Add(m_fEndLineScale);
                m_oDict[KEY_LINE_END_SCALE] = rCollection;
            }
            else
            {
                m_oDict.Remove(KEY_LINE_END_SCALE);
            }
            // Only a non-Normal blend mode asks for a transparency group form.
            bool useTransGroup = m_eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal;
            FormObject form;
            FormObject transGroupForm;
            bool needsBlendMode;
            bool needsOpacity;
            GetGroupFormObjects(useTransGroup, out form, out transGroupForm, out needsBlendMode, out needsOpacity);
            PDFContentBuilder buildOutline = new PDFContentBuilder();
            // Any opacity other than 1 goes into an extended graphics state on the form, for both
            // fill and stroke.
            if (m_fOpacity != 1.0)
            {
                PDFExtendedGraphicsState res = Annotation.GetExtendedGraphicsState(form);
                res.AlphaFill = m_fOpacity;
                res.AlphaStroke = m_fOpacity;
                buildOutline.SetGraphicsState(EXTENDED_GRAPHICS_STATE_NAME);
            }
            else if (form.GetResource(RES_KEY_EXTGSTATE, EXTENDED_GRAPHICS_STATE_NAME) is PDFDictionary)
            {
                // At full opacity, a graphics state left by an earlier rebuild is detached from
                // the form's resources.
                form.SetResourcePtr(RES_KEY_EXTGSTATE, EXTENDED_GRAPHICS_STATE_NAME, null);
            }
            buildOutline.SetStrokeRGB(Color);
            // The fill colour is set only for a visible interior; the end shapes are given
            // InteriorColor again when they are built.
            if (!Annotation.IsColorTransparent(InteriorColor))
            {
                buildOutline.SetFillRGB(InteriorColor);
            }
            buildOutline.SetLineWidth(m_fBorderWidth);
            if (m_oPoints.Count > 1)
            {
                // startcp and endcp use the same fallback as in the renderer above.
                BBPointF startcp;
                PolyPointItem prev = m_oPoints[0];
                if (prev.HasControlPointNext)
                {
                    startcp = prev.ControlPointNext;
                }
                else
                {
                    PolyPointItem next = m_oPoints[1];
                    if (next.HasControlPointPrev)
                    {
                        startcp = next.ControlPointPrev;
                    }
                    else
                    {
                        // no control points
                        startcp = next.Point;
                    }
                }
                PolyPointItem start = prev;
                PolyPointItem end = m_oPoints[m_oPoints.Count - 1];
                BBPointF endcp;
                if (end.HasControlPointPrev)
                {
                    endcp = end.ControlPointPrev;
                }
                else
                {
                    PolyPointItem prevEnd = m_oPoints[m_oPoints.Count - 2];
                    if (prevEnd.HasControlPointNext)
                    {
                        endcp = prevEnd.ControlPointNext;
                    }
                    else
                    {
                        // no contol points.
                        endcp = prevEnd.Point;
                    }
                }
                // When line style data is present, it renders the outline itself, and the dash and
                // segment code below is skipped; the end shapes are still added afterwards.
                if (m_oLineStyleData != null)
                {
                    m_oLineStyleData.Render(m_oPage.Rotate, form, buildOutline, m_oPoints, false, Color, m_fBorderWidth, m_fOpacity, m_fOpacityFill);
                }
                else
                {
                    if (m_eBorderStyle == BorderStyleEnu.Dashed)
                    {
                        buildOutline.SetDashPattern(m_fBorderPattern, 0f);
                    }
                    // The CurveTo variants match the renderer's AddBezier cases, with the current
                    // point taking the place of the first Bézier point.
                    buildOutline.MoveTo(prev.Point);
                    for (int i = 1; i < m_oPoints.Count; i++)
                    {
                        PolyPointItem next = m_oPoints[i];
                        if (prev.HasControlPointNext && next.HasControlPointPrev)
                        {
                            buildOutline.CurveTo(prev.ControlPointNext, next.ControlPointPrev, next.Point);
                        }
                        else if (!prev.HasControlPointNext && next.HasControlPointPrev)
                        {
                            buildOutline.CurveTo(prev.Point, next.ControlPointPrev, next.Point);
                        }
                        else if (prev.HasControlPointNext && !next.HasControlPointPrev)
                        {
                            buildOutline.CurveTo(prev.ControlPointNext, next.Point, next.Point);
                        }
                        else
                        {
                            buildOutline.LineTo(next.Point);
                        }
                        prev = next;
                    }
                    buildOutline.Stroke();
                    if (m_eBorderStyle == BorderStyleEnu.Dashed)
                    {
                        // An empty dash array restores solid lines before the end shapes are
                        // written.
                        buildOutline.SetDashPattern(new float[0], 0f);
                    }
                }
                float startscale = m_fStartLineScale > 0 ? m_fStartLineScale * 3.0f : m_fBorderWidth * 3.0f;
                float endscale = m_fEndLineScale > 0 ? m_fEndLineScale * 3.0f : m_fBorderWidth * 3.0f;
                // Build the end points.
                Annotation.BuildEndPoint(buildOutline, start.Point, startcp, m_eStartLine, startscale, InteriorColor);
                Annotation.BuildEndPoint(buildOutline, end.Point, endcp, m_eEndLine, endscale, InteriorColor);
            }
            // The bounding box is computed from the built content with the border width passed in,
            // and it feeds the form rebuild.
            BBRectangleF bRect = buildOutline.GetBoundingBox(m_fBorderWidth);
            // The content is written as the normal appearance, N; the returned offset is applied
            // to every vertex in the loop below.
            BBPointF pUserSpaceOffset = base.RebuildFormObject(form, transGroupForm, needsBlendMode, needsOpacity, buildOutline, bRect, "N", m_eBlendMode, 1f, 1f);
            foreach (PolyPointItem p in m_oPoints)
            {
                p.Offset(pUserSpaceOffset.X, pUserSpaceOffset.Y);
            }
            base.RebuildData();
        }

        /// <summary>
        /// Each call returns a new renderer holding the state at that moment.
        /// </summary>
        public override Annotation.INoApStreamRenderer GetNoApStreamRenderer(IPDFGraphicsFactory pFactory, IImageCache pImageCache, ILargeImageTracker pImageTracker)
        {
            return new NoApStreamRendererPolyline(this);
        }

        public virtual string PanelCaption
        {
            get
            {
                return Resources.StrPolylineProperties;
            }
        }
    }
}
