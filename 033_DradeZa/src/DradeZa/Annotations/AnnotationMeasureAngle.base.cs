/*
 * Models a three-point polyline annotation that measures the angle at its middle point, keeps its
 * caption settings in the PDF dictionary and draws its own appearance. ParseData loads the default
 * text style, the caption flag and the caption rotation, then hands off to the base parse.
 * RebuildData writes those values back with line ends and intent, then builds the content stream.
 * Each edit entry point (MoveTo, MoveToBoundingBox, MoveControlPoint) calls Edit, tries to obtain
 * a Measure when three points exist and none is set, changes the points, calls ReformatMeasure so
 * Contents holds the formatted scaled angle, and finally calls Rebuild. When a caption is drawn,
 * RebuildData stores its center in mMP, and CaptionRotationPoint reports that point.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using Mirilix.Utilities.Redline;

using DradeZa.Fonts;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.Measurement;
using DradeZa.PDFGraphics;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;

using Mirilix.Properties;

namespace DradeZa.Annotations
{
    /// <summary>
    /// PolyLine Layout Matching AutoCAD's <c>Angular</c> type as of AutoCAD 2011
    /// </summary>
    public class AnnotationMeasureAngle : AnnotationPolyline
    {
        /// <summary>
        /// Qualified Name of this <c>Annotation</c>.
        /// </summary>
        public new const string NAME = "DradeZa.Annotations.AnnotationMeasureAngle";

        /// <summary>
        /// Written as the IT name on every RebuildData, and assigned to m_sIT when the annotation
        /// is created without a dictionary.
        /// </summary>
        public new const string KEY_POLYLINEANGLE = "PolyLineAngle";

        #region Data

        /// <summary>
        /// Gets the type of this <see cref="Annotation"/>.
        /// </summary>
        /// <returns>The type as an <c>AnnotationTypeEnum</c> object.</returns>
        public override AnnotationTypeEnu TYPE
        {
            get { return AnnotationTypeEnu.MeasureAngle; }
        }

        /// <summary>
        /// Default rich-text style string. ParseData fills it from DS or a built-in default,
        /// RebuildData refreshes it from the rich text, and RichTextDefaultStyle returns it.
        /// </summary>
        private string mDS;

        /// <summary>
        /// Caption flag. Absent Cap in the dictionary reads as false, and RebuildData writes Cap
        /// only when this is true, so the two stay consistent.
        /// </summary>
        private bool mCap;
        
        /// <summary>
        /// Center of the caption box from the last RebuildData that drew a caption. It stays
        /// PointF.Empty until then and is not cleared when the caption is later hidden.
        /// </summary>
        private PointF mMP = PointF.Empty;

        /// <summary>
        /// Specifies whether to show the caption of this annotation.
        /// </summary>
        public bool Caption
        {
            get { return mCap; }
            set { mCap = value; }
        }

        #endregion

        #region AnnotationResource

        /// <summary>
        /// Returns the FDF include AP data.
        /// </summary>
        public override bool FDFIncludeAPData
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the boolean value that specifies whether this annotation is a measure annotation..
        /// </summary>
        public override bool IsMeasure
        {
            get { return true; }
        }

        /// <summary>
        /// Reformat the measurement text.
        /// </summary>
        public override void ReformatMeasure()
        {
            // The angle needs exactly three points, so with fewer or more the existing Contents
            // text is left unchanged.
            if (m_oPoints.Count == 3)
            {
                this.UpdateViewportMeasure(m_oPoints[0].Point);
                if (m_oMeasure != null)
                {
                    // Contents is only replaced when a Measure exists. Without one, the viewport
                    // update still runs but the text keeps its old value.
                    this.Contents = this.m_oMeasure.FormatAngleScaled(this.GetAngleScaled());
                }
            }
        }

        #endregion

        #region CaptionRotation

        public override bool SupportCaptionRotation
        {
            get
            {
                return true;
            }
        }

        public override PointF CaptionRotationPoint
        {
            get
            {
                // mMP is in unrotated page space. When the annotation is rotated, it is turned by
                // the opposite of Rotation about the center of Rect so it lines up with the
                // annotation as shown.
                PointF pf = mMP;
                if (Rotation != 0.0f)
                {
                    Matrix m = new Matrix();
                    m.RotateAt(-Rotation, GraphicUtil.FindCenter(this.Rect));
                    PointF[] pfs = new PointF[] { pf };
                    m.TransformPoints(pfs);
                    pf = pfs[0];
                }
                return pf;
            }
        }

        #endregion CaptionRotation

        #region Properties

        public override AnnotationPropertyEnu SupportedProperties
        {
            get
            {
                // Starts from the polyline's flags, adds the font, mirror, label and caption
                // options, then strips the custom line style.
                AnnotationPropertyEnu result = base.SupportedProperties;
                result |= AnnotationPropertyEnu.ColorFont;
                result |= AnnotationPropertyEnu.Font;
                result |= AnnotationPropertyEnu.FontSize;
                result |= AnnotationPropertyEnu.Mirror;
                result |= AnnotationPropertyEnu.Label;
                result |= AnnotationPropertyEnu.ShowCaption;
                // XOR would toggle the flag on if it were clear, so it is applied only after
                // confirming the flag is set, which makes it a removal.
                if ((result & AnnotationPropertyEnu.LineStyleCustom) == AnnotationPropertyEnu.LineStyleCustom)
                {
                    result ^= AnnotationPropertyEnu.LineStyleCustom;
                }
                return result;
            }
        }

        protected override bool RichTextEmbedFonts { get { return true; } }

        public override bool RichTextForceCenterJustify { get { return true; } }

        protected override string RichTextDefaultStyle { get { return mDS; } }

        /// <summary>
        /// Caps the polyline at vertex, first arm and second arm. Angle, measure and caption code
        /// all require exactly three points.
        /// </summary>
        protected override int PointLimit { get { return 3; } }

        #endregion

        /// <summary>
        /// Initializes an empty instance of the <see cref="AnnotationMeasureAngle"/> class.
        /// </summary>
        /// <param name="pDoc">Document that this annotation should be attached to.</param>
        /// <param name="pParent">Page that this annotation should be attached to.</param>
        /// <param name="pDict">PDFDictionary that has instructions as to how truely build this annotation.</param>
        internal AnnotationMeasureAngle(Document pDoc, Page pParent, PDFDictionary pDict)
            : base(pDoc, pParent, pDict)
        {
        }

        /// <summary>
        /// Initializes an empty instance of the <see cref="AnnotationMeasureAngle"/> class.
        /// </summary>
        /// <param name="pDoc">Document that this annotation should be attached to.</param>
        /// <param name="pParent">Page that this annotation should be attached to.</param>
        internal AnnotationMeasureAngle(Document pDoc, Page pParent)
            : base(pDoc, pParent)
        {
            // Only the constructor for a new annotation sets this intent. The dictionary-based
            // constructor leaves m_sIT as the base sets it.
            m_sIT = KEY_POLYLINEANGLE;
        }

        /// <summary>
        /// Gets the anotation for saving to a PDF.
        /// </summary>
        /// <param name="pDict">PDFDictionary that represents this annotation.</param>
        /// <param name="pGetDataFlgs">Flags controlling how the data is gathered.</param>
        /// <returns>Data.</returns>
        internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
        {
            // DS, Cap and IT are each passed to SetDefaultValue before the base gathers the rest
            // of the data.
            this.SetDefaultValue(pDict, "DS");
            this.SetDefaultValue(pDict, "Cap");
            this.SetDefaultValue(pDict, "IT");

            return base.GetData(pDict, pGetDataFlgs);
        }

        /// <summary>
        /// Sets the annotation into PDF.
        /// </summary>
        /// <param name="pDict">PDFDictionary that represents this annotation.</param>
        internal override void SetData(PDFDictionary pDict)
        {
            // Mirrors GetData: the same three keys go through ResetToDefaultValue before the base
            // applies the dictionary.
            this.ResetToDefaultValue(pDict, "DS");
            this.ResetToDefaultValue(pDict, "Cap");
            this.ResetToDefaultValue(pDict, "IT");

            base.SetData(pDict);
        }

        /// <summary>
        /// Parses the PDF array for this annotation.
        /// </summary>
        /// <seealso cref="PDFArray"/>
        protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
        {
            // DS is read straight from the dictionary, while Cap and CR below go through
            // ResolveObject.
            PDFObject defaultStyle = this.mPDict["DS"];
            if (defaultStyle != null)
            {
                mDS = new PDFTextString(defaultStyle as PDFString).Value;
            }
            else
            { 
                // Used when the dictionary has no DS: 12pt Helvetica, centered, red.
                mDS = "font: Helvetica,sans-serif 12.0pt; text-align:center; color:#ff0000";
            }

            // Anything that is not a boolean after resolution, including a missing key, leaves the
            // caption hidden.
            PDFBool cap = this.m_oDoc.ResolveObject(this.mPDict["Cap"]) as PDFBool;
            if (cap != null)
            {
                mCap = cap.Value;
            }
            else
            {
                mCap = false;
            }

            // A missing or non-numeric CR maps to CR_NOROTATION, which RebuildData treats as "do
            // not write CR".
            PDFNumber dCr = this.m_oDoc.ResolveObject(this.mPDict[KEY_CR]) as PDFNumber;
            if (dCr != null)
            {
                this.m_fCaptionRotation = dCr.ValueFloat;
            }
            else
            {
                this.m_fCaptionRotation = CR_NOROTATION;
            }

            // The caption fields are set before the base parse runs, so they are in place for
            // anything the base does with the parsed data.
            base.ParseData(pBuildStreams, pApplyUserUnitScale);
        }

        /// <summary>
        /// Sets the subject for a measurement type annotation.
        /// </summary>
        public override void SetSubject()
        {
            this.m_sSubject = Resources.MsgSubjectMeasureAngle;
            // Stores the localized subject both in m_sSubject and, encoded as a PDF text string,
            // under Subj.
            this.mPDict["Subj"] = new PDFTextString(m_sSubject).Encode();
        }

        /// <summary>
        /// Moves the annotation.
        /// </summary>
        /// <param name="pPoint">Point to move the annotation to.</param>
        public override void MoveTo(PointF pPoint, bool pMultiSelect, bool pMoveGroupCenter)
        {
            // Edit is called before any point changes.
            this.Edit();

            // Lazily attaches a Measure once the annotation has its three points, so
            // ReformatMeasure below can format the angle.
            if ((m_oPoints.Count == 3) && (m_oMeasure == null))
            {
                this.Measure = PDF.Measurement.Measure.AttemptFromAnnotation(this);
            }

            // Offsets run from the target back to the box origin and are applied negated. Example:
            // box X 50 and target X 80 give oX -30, so every point moves +30.
            float oX = this.m_rRectBox.X - pPoint.X;
            float oY = this.m_rRectBox.Y - pPoint.Y;

            // update group centre, if applicable
            if (pMoveGroupCenter & this.IsGroupedParent)
            {
                // The group center shifts by the same delta as the points, and only for a grouped
                // parent when the caller asks for it.
                this.m_pGroupCenter = new PointF(this.m_pGroupCenter.X - oX, this.m_pGroupCenter.Y - oY);
            }

            // update point values: polylines have 3 points here
            foreach (PolyPointItem pi in m_oPoints)
            {
                // Translating every point by the same amount leaves the angle unchanged, but
                // ReformatMeasure still runs because the viewport is chosen from the first point.
                pi.Offset(-oX, -oY);
            }

            this.ReformatMeasure();
            Rebuild();
        }

        public override void MoveToBoundingBox(RectangleF pGroupBox, float pOffsetX, float pOffsetY, float pScaleX, float pScaleY)
        {
            this.Edit();

            // The shared polybase helper maps the points from the group box using the given
            // offsets and scales.
            AnnotationPolyBase.MoveToBoundingBox(pGroupBox, pOffsetX, pOffsetY, pScaleX, pScaleY, m_oPoints);

            if ((m_oPoints.Count == 3) && (m_oMeasure == null))
            {
                this.Measure = PDF.Measurement.Measure.AttemptFromAnnotation(this);
            }

            this.ReformatMeasure();
            Rebuild();
        }

        /// <summary>
        /// Moves a control point.
        /// </summary>
        /// <param name="pControlPoint">Control point to move.</param>
        /// <param name="pPoint">Point to move the control point to.</param>
        public override void MoveControlPoint(ControlPoint pControlPoint, PointF pPoint)
        {
            // Group scale handles are handled by the base polyline as a whole, bypassing the
            // per-point logic below.
            if ((pControlPoint.Group == true) && (pControlPoint.BallType == ControlPoint.TypeEnum.Scale))
            { 
                base.MoveControlPoint(pControlPoint, pPoint);
                return;
            }

            this.Edit();

            if ((m_oPoints.Count == 3) && (m_oMeasure == null))
            {
                this.Measure = PDF.Measurement.Measure.AttemptFromAnnotation(this);
            }

            // The dragged control point becomes the anchor of the shared control point data before
            // its index is looked up.
            ControlPointData cp = this.ControlPointData;
            cp.AnchorPoint = pControlPoint;
            // The control point's position in ControlPoints is used directly as the index into
            // m_oPoints, so the two lists must stay in the same order.
            int idx = cp.ControlPoints.IndexOf(pControlPoint);

            // update point values
            if (idx >= 0)
            {
                if (pControlPoint.BallType == ControlPoint.TypeEnum.Scale)
                {
                    // The box is rebuilt from the fixed opposite handle and the drag position,
                    // both taken back through the AA matrix so the scaling happens in unrotated
                    // space.
                    ControlPoint cpOpposite = this.GetOppositeControlPoint(pControlPoint);
                    PointF cpOppositePoint = this.BackThroughTheAAMatrix(cpOpposite.PointF);
                    PointF cpCurrentPoint = this.BackThroughTheAAMatrix(pPoint);
                    RectangleF newBox = PDFRectangle.GetRectangle(cpOppositePoint, cpCurrentPoint);

                    RectangleF oldBox = this.BackThroughAAMatrixBox;

                    float offsetX = newBox.X - oldBox.X;
                    float offsetY = newBox.Y - oldBox.Y;
                    // Scale is the ratio of new to old size. Example: old width 100 and new width
                    // 150 give scaleX 1.5, with offsetX the shift of the left edge.
                    float scaleX = newBox.Width / oldBox.Width;
                    float scaleY = newBox.Height / oldBox.Height;

                    // MoveToBoundingBox itself reformats and rebuilds, and the lines after this
                    // branch do both again.
                    this.MoveToBoundingBox(oldBox, offsetX, offsetY, scaleX, scaleY);
                }
                else if (pControlPoint.BallType == ControlPoint.TypeEnum.Normal)
                {
                    // A plain vertex handle moves only its own point, again converted back through
                    // the AA matrix.
                    m_oPoints[idx].Point = this.BackThroughTheAAMatrix(pPoint);
                }
            }

            // Runs even when the control point was not found (idx -1), so the measure and
            // appearance are refreshed without any point moving.
            this.ReformatMeasure();
            Rebuild();
        }

        /// <summary>
        /// Gets the angle formed by the points in the annotation
        /// </summary>
        /// <returns>the angle in degrees</returns>
        public float GetAngle()
        {
            // Unscaled angle in degrees at the middle point, between the arms to the first and
            // third points.
            if (m_oPoints.Count == 3)
            {
                return GraphicUtil.Angle(m_oPoints[0].Point, m_oPoints[1].Point, m_oPoints[2].Point);
            }

            // Callers must ensure exactly three points. Any other count throws instead of
            // returning a value.
            throw new Exception("Cannot calculate angle");
        }

        public float GetAngleScaled()
        {
            if (m_oPoints.Count == 3)
            {
                // Same three points, passed with m_oMeasure, which may still be null if no Measure
                // was attached.
                return GraphicUtil.AngleScaled(m_oPoints[0].Point, m_oPoints[1].Point, m_oPoints[2].Point, this.m_oMeasure);
            }

            throw new Exception("Cannot calculate angle");
        }

        /// <summary>
        /// Rebuilds this annotation.
        /// </summary>
        protected override void RebuildData()
        {
            // The PDF subtype stays PolyLine. The IT entry written below is what marks the
            // annotation as an angle measure.
            mPDict["Subtype"] = new PDFName("PolyLine", false);

            ValidateRichTextForRebuild();

            if (m_oRichText != null)
            {
                mDS = m_oRichText.GetDefaultStyle();
            }
            else
            {
                mDS = null;
            }

            // DS is written only when non-empty. A null or empty style removes the key, and
            // ParseData will then fall back to its built-in default.
            if ((mDS != null) && (mDS.Length > 0))
            {
                PDFTextString s = new PDFTextString(mDS);
                mPDict["DS"] = s.Encode();
            }
            else
            {
                mPDict.Remove("DS");
            }

            // Only true is stored, and a missing key already parses as false.
            if (mCap == true)
            {
                mPDict["Cap"] = new PDFBool(mCap);
            }
            else
            {
                mPDict.Remove("Cap");
            }

            // CR is dropped when there is no caption rotation, matching ParseData's fallback to
            // CR_NOROTATION.
            if (m_fCaptionRotation != CR_NOROTATION)
            {
                PDFNumber num = new PDFNumber(m_fCaptionRotation);
                mPDict[KEY_CR] = num;
            }
            else
            {
                mPDict.Remove(KEY_CR);
            }

            // set line end
            if ((m_eEndLine != LineEndEnum.None) || (m_eStartLine != LineEndEnum.None))
            {
                // LE needs both entries even if only one end is styled, so the unstyled end is
                // written with its own name.
                PDFArray aLE = new PDFArray();
                aLE.Add(new PDFName(LineEndEnumToStr(m_eStartLine), false));      // first
                aLE.Add(new PDFName(LineEndEnumToStr(m_eEndLine), false));        // last
                mPDict[KEY_LINE_END] = aLE;
            }
            else
            {
                mPDict.Remove(KEY_LINE_END);
            }

            // The end-scale array is written when either scale differs from zero and removed when
            // both are zero.
            if ((!PDFUtil.CompareFloat(m_fStartLineScale, 0.0f)) || !(PDFUtil.CompareFloat(m_fEndLineScale, 0.0f)))
            {
                PDFArray arry = new PDFArray();
                arry.Add(m_fStartLineScale);
                arry.Add(m_fEndLineScale);
                mPDict[KEY_LINE_END_SCALE] = arry;
            }
            else
            {
                mPDict.Remove(KEY_LINE_END_SCALE);
            }

            mPDict["IT"] = new PDFName(KEY_POLYLINEANGLE, false);

            // Only IT is kept; any MIT entry is removed on every rebuild.
            mPDict.Remove("MIT");

            #region Create apply border style

            // A non-normal blend mode asks the graphics setup to use a group.
            bool useGroup = (m_eBlendMode != BlendModeEnum.Normal);

            FormObject fRoot;
            FormObject fAlt; 
            bool nm;
            bool rm;

            this.InitializeGraphicsForRebuild(useGroup, out fRoot, out fAlt, out nm, out rm);

            PDFContentBuilder cb = new PDFContentBuilder();

            // Opacity below 1 goes into an extended graphics state applied to both fill and
            // stroke.
            if (m_fOpacity != 1.0f)
            {
                PDFExtendedGraphicsState gs = this.GetGraphicsState(fRoot);
                gs.AlphaFill = m_fOpacity;
                gs.AlphaStroke = m_fOpacity;
                cb.SetGraphicsState("BBGS");
            }

            cb.SetStrokeRGB(m_oColor);
            // Fill color is set only when the interior color is not transparent. It is used by the
            // line-end drawing calls.
            if (!IsColorTransparent(m_oInteriorColor))
            {
                cb.SetFillRGB(m_oInteriorColor);
            }

            cb.SetLineWidth(m_fBorderWidth);

            if (m_oPoints.Count > 1)
            {
                PointF pStart = m_oPoints[0].Point;
                PointF pStartNeighbor = m_oPoints[1].Point;
                PointF pEnd = m_oPoints[m_oPoints.Count - 1].Point;

                // try to use the line-end-scale e if it is defined.  otherwise
                // use the border width.
                float lineEndScale = (m_fStartLineScale > 0.0f) ? m_fStartLineScale * 3.0f : m_fBorderWidth * 3.0f;
                // The start line end uses three times the start scale, or three times the border
                // width when no scale is set. Example: border 1.5 and scale 0 give 4.5. It is
                // drawn before the dash pattern is set, so it stays solid.
                this.DrawLineEnd(cb, pStart, pStartNeighbor, m_eStartLine, lineEndScale, m_oInteriorColor);

                // The dash pattern applies only to the polyline stroke. It is reset to solid
                // before the arc and before the end line end.
                if (m_eBorderStyle == BorderStyleEnu.Dashed)
                {
                    cb.SetDashPattern(m_fBorderPatternUnscaled, 0.0f);
                }

                cb.MoveTo(pStart);
                // Runs over the inner points only, since the first and last points are handled
                // around the loop. With three points this visits just the vertex.
                for (int ii = 1; ii < (m_oPoints.Count - 1); ++ii)
                {
                    pStartNeighbor = m_oPoints[ii].Point;
                    cb.LineTo(pStartNeighbor);
                }
                cb.LineTo(pEnd);
                cb.Stroke();

                #region draw caption
                // The caption, its arc and its text are drawn only with exactly three points, a
                // positive border width and Cap turned on.
                if (this.m_fBorderWidth > 0 && m_oPoints.Count == 3 && mCap == true)
                {
                    PCBRTRenderer renderer = null;
                    SizeF preferredSize = SizeF.Empty;
                    if (m_oRichText != null && m_oRichText.Count > 0)
                    {
                        // Measured against an effectively unbounded rectangle, so the preferred
                        // size comes only from explicit line returns.
                        RectangleF rRender = new RectangleF(float.MinValue, float.MinValue, float.MaxValue, float.MaxValue);
                        renderer = new PCBRTRenderer(m_oRichText, rRender, cb, ARTRenderer.DisplayModeEnu.LeaderLine);
                        preferredSize = renderer.GetPreferredSize(ARTRenderer.WordWrapModeEnu.LineReturnsOnly);
                    }

                    // Switches back to a solid line so the arc is not dashed.
                    if (m_eBorderStyle == BorderStyleEnu.Dashed)
                    {
                        cb.SetDashPattern(new float[0], 0f);
                    }

                    if (renderer != null)
                    {
                        // Arc radius is one third of the shorter arm. Example: arms 90 and 60 give
                        // radius 20.
                        float length1 = GraphicUtil.LineLength(m_oPoints[1].Point, m_oPoints[0].Point);
                        float length2 = GraphicUtil.LineLength(m_oPoints[1].Point, m_oPoints[2].Point);

                        float radius;
                        if (length1 < length2)
                        {
                            radius = length1 / 3.0f;
                        }
                        else
                        {
                            radius = length2 / 3.0f;
                        }

                        PointF p1 = new PointF(m_oPoints[0].Point.X - m_oPoints[1].Point.X, m_oPoints[0].Point.Y - m_oPoints[1].Point.Y);
                        PointF p2 = new PointF(m_oPoints[2].Point.X - m_oPoints[1].Point.X, m_oPoints[2].Point.Y - m_oPoints[1].Point.Y);

                        // Points at radius distance from the vertex along each arm, found by
                        // scaling each arm vector by radius over its length.
                        PointF pArrowStart1 = new PointF(
                            m_oPoints[1].Point.X + p1.X * radius / length1,
                            m_oPoints[1].Point.Y + p1.Y * radius / length1);
                        PointF pArrowEnd1 = new PointF(
                           m_oPoints[1].Point.X + p2.X * radius / length2,
                           m_oPoints[1].Point.Y + p2.Y * radius / length2);

                        // Builds the arc in both sweep directions and compares the arrays by
                        // length only, keeping the one with fewer points.
                        PointF[] arc1 = GraphicUtil.Arc(m_oPoints[1].Point, pArrowStart1, pArrowEnd1, 0.0f);
                        PointF[] arc2 = GraphicUtil.Arc(m_oPoints[1].Point, pArrowEnd1, pArrowStart1, 0.0f);

                        PointF[] arc = arc1.Length < arc2.Length ? arc1 : arc2;

                        // The array holds groups of four points: a start point and three Bezier
                        // points, one curve per group.
                        for (int i = 0; i < arc.Length; i += 4)
                        {
                            cb.MoveTo(arc[i]);
                            cb.CurveTo(arc[i + 1], arc[i + 2], arc[i + 3]);
                        }

                        cb.Stroke();

                        // p is the midpoint of the chord between the two arc ends, which lies on
                        // the bisector of the angle.
                        PointF p = new PointF((pArrowStart1.X + pArrowEnd1.X) / 2, (pArrowStart1.Y + pArrowEnd1.Y) / 2);
                        float angle3 = GraphicUtil.LineLength(m_oPoints[1].Point, p);
                        // The caption anchor sits at 8/7 of the radius from the vertex. Example:
                        // radius 21 gives 24.
                        float angle4 = radius * 8 / 7;

                        PointF mp = PointF.Empty;

                        // A zero chord-midpoint distance means the arms point in opposite
                        // directions, so there is no bisector to scale along and the anchor is
                        // placed beside the vertex instead.
                        if (PDFNumber.Compare(angle3, 0f) == 0)
                        {
                            float length3 = GraphicUtil.LineLength(pArrowStart1, m_oPoints[1].Point);

                            switch (m_oPage.Rotate % 360)
                            {
                                case 0:
                                case 180:
                                default:
                                    // With page rotation 0 or 180, the anchor goes straight up or
                                    // down from the vertex. Example: vertex (100,100), first point
                                    // (40,100), radius 21 gives mp (100,76). A first point to the
                                    // right flips it to (100,124).
                                    if (m_oPoints[0].Point.X > m_oPoints[1].Point.X)
                                    {
                                        length3 = length3 * (-1);
                                    }
                                    mp = new PointF(m_oPoints[1].Point.X, m_oPoints[1].Point.Y - length3 * (8f / 7f));
                                    break;
                                case 90:
                                case 270:
                                    // With page rotation 90 or 270, the same offset is applied
                                    // along X, and the sign depends on whether the first point
                                    // lies below the vertex.
                                    if (m_oPoints[0].Point.Y < m_oPoints[1].Point.Y)
                                    {
                                        length3 = length3 * (-1);
                                    }
                                    mp = new PointF(m_oPoints[1].Point.X - length3 * (8f / 7f), m_oPoints[1].Point.Y);
                                    break;
                            }
                        }
                        else
                        {
                            // Pushes p outward along the bisector. Example: p at distance 12 and
                            // target 24 give a factor of 2, so mp is twice as far from the vertex
                            // as p.
                            float matrix = angle4 / angle3;

                            float mpx = p.X - m_oPoints[1].Point.X;
                            float mpy = p.Y - m_oPoints[1].Point.Y;

                            mp = new PointF(mpx * matrix + m_oPoints[1].Point.X, mpy * matrix + m_oPoints[1].Point.Y);
                        }

                        // Direction of the anchor seen from the vertex, reduced modulo 2π, which
                        // picks the side of the anchor where the text box is attached.
                        float tagr = (float)(GraphicUtil.CircleATan(m_oPoints[1].Point, mp) % (Math.PI * 2));

                        float gpxMin = mp.X;
                        float gpyMin = mp.Y;

                        RectangleF bounds = RectangleF.Empty;

                        // Anchor roughly to the right of the vertex: the box starts at mp and is
                        // centered vertically on it.
                        if (tagr < Math.PI / 4 || tagr >= Math.PI * 2 / 8 * 7)
                        {
                            switch (m_oPage.Rotate % 360)
                            {
                                case 0:
                                    bounds = new RectangleF(gpxMin, gpyMin - preferredSize.Height / 2, preferredSize.Width, preferredSize.Height);
                                    break;
                                case 90:
                                    // For 90 and 270 the box will be turned about its own center,
                                    // so it is shifted by half of width minus height. Once
                                    // rotated, its near edge then sits at mp.
                                    bounds = new RectangleF(gpxMin - preferredSize.Width / 2 + preferredSize.Height / 2, gpyMin - preferredSize.Height / 2, preferredSize.Width, preferredSize.Height);
                                    break;
                                case 180:
                                    bounds = new RectangleF(gpxMin, gpyMin - preferredSize.Height / 2, preferredSize.Width, preferredSize.Height);
                                    break;
                                case 270:
                                    bounds = new RectangleF(gpxMin - preferredSize.Width / 2 + preferredSize.Height / 2, gpyMin - preferredSize.Height / 2, preferredSize.Width, preferredSize.Height);
                                    break;
                            }
                        }
                        else if (tagr >= Math.PI / 4 && tagr < Math.PI / 4 * 3)
                        {
                            switch (m_oPage.Rotate % 360)
                            {
                                case 0:
                                    // Anchor in the second quarter: the box is centered
                                    // horizontally on mp and extends from mp in the positive Y
                                    // direction.
                                    bounds = new RectangleF(gpxMin - preferredSize.Width / 2, gpyMin, preferredSize.Width, preferredSize.Height);
                                    break;
                                case 90:
                                    bounds = new RectangleF(gpxMin - preferredSize.Width / 2, gpyMin - preferredSize.Height / 2 + preferredSize.Width / 2, preferredSize.Width, preferredSize.Height);
                                    break;
                                case 180:
                                    bounds = new RectangleF(gpxMin - preferredSize.Width / 2, gpyMin, preferredSize.Width, preferredSize.Height);
                                    break;
                                case 270:
                                    bounds = new RectangleF(gpxMin - preferredSize.Width / 2, gpyMin - preferredSize.Height / 2 + preferredSize.Width / 2, preferredSize.Width, preferredSize.Height);
                                    break;
                            }
                        }
                        else if (tagr >= Math.PI / 4 * 3 && tagr < Math.PI / 4 * 5)
                        {
                            switch (m_oPage.Rotate % 360)
                            {
                                case 0:
                                    // Anchor roughly to the left of the vertex: the box ends at mp
                                    // and is centered vertically on it.
                                    bounds = new RectangleF(gpxMin - preferredSize.Width, gpyMin - preferredSize.Height / 2, preferredSize.Width, preferredSize.Height);
                                    break;
                                case 90:
                                    bounds = new RectangleF(gpxMin - preferredSize.Width / 2 - preferredSize.Height / 2, gpyMin - preferredSize.Height / 2, preferredSize.Width, preferredSize.Height);
                                    break;
                                case 180:
                                    bounds = new RectangleF(gpxMin - preferredSize.Width, gpyMin - preferredSize.Height / 2, preferredSize.Width, preferredSize.Height);
                                    break;
                                case 270:
                                    bounds = new RectangleF(gpxMin - preferredSize.Width / 2 - preferredSize.Height / 2, gpyMin - preferredSize.Height / 2, preferredSize.Width, preferredSize.Height);
                                    break;
                            }
                        }
                        else if (tagr >= Math.PI / 4 * 5 && tagr < Math.PI / 8 * 15)
                        {
                            switch (m_oPage.Rotate % 360)
                            {
                                case 0:
                                    // Remaining band: the box is centered horizontally on mp and
                                    // extends from mp in the negative Y direction.
                                    bounds = new RectangleF(gpxMin - preferredSize.Width / 2, gpyMin - preferredSize.Height, preferredSize.Width, preferredSize.Height);
                                    break;
                                case 90:
                                    bounds = new RectangleF(gpxMin - preferredSize.Width / 2, gpyMin - preferredSize.Height / 2 - preferredSize.Width / 2, preferredSize.Width, preferredSize.Height);
                                    break;
                                case 180:
                                    bounds = new RectangleF(gpxMin - preferredSize.Width / 2, gpyMin - preferredSize.Height, preferredSize.Width, preferredSize.Height);
                                    break;
                                case 270:
                                    bounds = new RectangleF(gpxMin - preferredSize.Width / 2, gpyMin - preferredSize.Height / 2 - preferredSize.Width / 2, preferredSize.Width, preferredSize.Height);
                                    break;
                            }
                        }

                        // Push isolates the caption transform so the following line end is drawn
                        // without it.
                        cb.Push();

                        PointF rcenter = GraphicUtil.FindCenter(bounds);
                        // The box center is kept for CaptionRotationPoint.
                        mMP = rcenter;

                        // The text is turned with the page rotation about its own center. A set
                        // caption rotation also adds the annotation's Rotation and subtracts the
                        // caption angle.
                        Matrix m = new Matrix();
                        m.RotateAt(m_oPage.Rotate, rcenter);
                        if (m_fCaptionRotation != CR_NOROTATION)
                        {
                            if (Rotation != 0.0f)
                            {
                                m.RotateAt(Rotation, rcenter);
                            }
                            m.RotateAt(-m_fCaptionRotation, rcenter);
                        }
                        

                        // The appearance bounds must cover the text as shown. At 90 and 270 the
                        // rotated box has width and height swapped around the same center.
                        switch (m_oPage.Rotate % 360)
                        {
                            case 0:
                            case 180:
                            default:
                                cb.ExtendBoundingBox(bounds);
                                break;
                            case 90:
                            case 270:
                                RectangleF b = new RectangleF(rcenter.X - preferredSize.Height / 2, rcenter.Y - preferredSize.Width / 2, preferredSize.Height, preferredSize.Width);
                                cb.ExtendBoundingBox(b);
                                break;
                        }

                        cb.TransformMatrix(m);

                        // The rich text is drawn into the unrotated bounds, and the transform
                        // applied just before maps it to its rotated position.
                        m_oRichText.Draw(renderer, fRoot, bounds);

                        cb.Pop();
                    }
                }
                
                #endregion

                // Makes the end line end solid whether or not the caption was drawn.
                if (m_eBorderStyle == BorderStyleEnu.Dashed)
                {
                    cb.SetDashPattern(new float[0], 0f);
                }

                float lineEndScale2 = (m_fEndLineScale > 0.0f) ? m_fEndLineScale * 3.0f : m_fBorderWidth * 3.0f;
                // The end line end points back toward the second-to-last point. That is the
                // vertex when there are three points.
                this.DrawLineEnd(cb, pEnd, m_oPoints[m_oPoints.Count - 2].Point, m_eEndLine, lineEndScale2, m_oInteriorColor);
            }

            // The bounding box of the drawn content, padded by the border width, is passed to
            // GetOffsetPt along with the graphics objects set up earlier.
            RectangleF rBox = cb.GetBoundingBox(m_fBorderWidth);
            PointF ppOffset = this.GetOffsetPt(
                    fRoot,
                    fAlt,
                    nm,
                    rm,
                    cb,
                    rBox,
                    "N",
                    m_eBlendMode,
                    1.0f,
                    1.0f);

            // Every point is shifted by the returned offset, so the stored points line up with the
            // appearance just built.
            foreach (PolyPointItem pi in m_oPoints)
            {
                pi.Offset(ppOffset.X, ppOffset.Y);
            }

            // Runs after the points have been offset, so the base rebuild sees the final
            // positions.
            this.BaseRebuildData();

            #endregion
        }
    }
}
