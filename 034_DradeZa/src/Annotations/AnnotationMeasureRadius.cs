using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using Mirilix.Core.Graphics;
using Mirilix.Types.Core.Enums;

using DradeZa.Dependencies;
using DradeZa.Fonts;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.Fonts.TextData;
using DradeZa.Measurement;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;

namespace DradeZa.Annotations
{
    /// <summary>
    /// An annotation for radius measures.
    /// </summary>
    /// <remarks>
    /// <para>
    /// It is important to ALWAYS keep Point1 and Point2 in order of (Angle1, Angle2), with Center in the middle.
    /// Whenever a new orientation is needed, the orientation must be swaped.  DO NOT change Angle1 and Angle2
    /// these are variables that are already in degrees based off of the orientation.
    /// </para>
    /// </remarks>
    public class AnnotationMeasureRadius : AnnotationPolygon
    {
        #region Constants

        /// <summary>
        /// Radius Measure Name.
        /// </summary>
        public const string NAME = "DradeZa.Annotations.AnnotationMeasureRadius";

        /// <summary>
        /// Polygon Radius Type.
        /// </summary>
        public const string KEY_POLYGONRADIUS = "PolygonRadius";

        /// <summary>
        /// Caption Key.
        /// </summary>
        private const string KEY_CAP = "Cap";

        /// <summary>
        /// Caption Best Fit Key.
        /// </summary>
        private const string KEY_CAP_EX = "CapEx";

        /// <summary>
        /// Default Style (DS) Key.
        /// </summary>
        private const string KEY_DS = "DS";

        /// <summary>
        /// Default style string.
        /// </summary>
        private const string DEFAULT_STYLE = "font: Helvetica,sans-serif 12.0pt; text-align:center; color:#ff0000";

        /// <summary>
        /// Measurement type flag for the radius distance.
        /// </summary>
        private const uint MEASUREMENT_TYPE_DISTANCE = 2u;

        /// <summary>
        /// Measurement type flag for the angle.
        /// </summary>
        private const uint MEASUREMENT_TYPE_ANGLE = 1024u;

        /// <summary>
        /// Measurement type flag for the arc length.
        /// </summary>
        private const uint MEASUREMENT_TYPE_ARC_LENGTH = 4096u;

        #endregion Constants

        /// <summary>
        /// Member field of the same name.
        /// </summary>
        private string m_sDefaultStyle;

        /// <summary>
        /// Member field of the same name.
        /// </summary>
        private bool m_bCaption;

        /// <summary>
        /// Member field of the same name.
        /// </summary>
        private bool m_bCaptionEx;

        /// <summary>
        /// Text data for the measurement only, not the caption.
        /// </summary>
        /// <date>7/11/11</date>
        private PDFTextData m_oTextData;

        private IHitTester m_oTextRegion;

        /// <summary>
        /// True while the data is rebuilt only to compute points, without editing the appearance.
        /// </summary>
        private bool m_bRebuildWithoutEdit;

        /// <inheritdoc />
        public override AnnotationTypeEnu TYPE
        {
            get { return AnnotationTypeEnu.MeasureRadius; }
        }

        /// <summary>
        /// Holds the value of the point in the center of the caption
        /// </summary>
        /// <remarks>
        /// BBPointF.Empty is a valid point.  It should only happen, though, when there is no caption.
        /// The value is made only after the ordering of (Point1, Center, Point2) change.  This is used
        /// for rotating the caption location in order to edit it.
        /// </remarks>
        private BBPointF m_oCaptionCenterPoint = BBPointF.Empty;

        /// <summary>
        /// Holds the point of center, in paperspace, for the measurement (not caption) for the purpose
        /// of rotating the mesurement.
        /// </summary>
        BBPointF m_oMeasurementRotationCenterPoint = BBPointF.Empty;

        /// <summary>
        /// Holds the value of the contents in the last measurements.
        /// </summary>
        private string m_sLastContents = "";

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationMeasureRadius"/> class.
        /// </summary>
        /// <param name="pParent">Parent page.</param>
        /// <param name="pDict">PDF Dictionary.</param>
        internal AnnotationMeasureRadius(Page pParent, PDFDictionary pDict)
            : base(pParent, pDict)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationMeasureRadius"/> class.
        /// </summary>
        /// <param name="pParent">The page we are associated with.</param>
        internal AnnotationMeasureRadius(Page pParent)
            : base(pParent, AnnotationPolygon.PolygonTypeEnum.None)
        {
            m_sIT = KEY_POLYGONRADIUS;
        }

        /// <inheritdoc />
        internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
        {
            GetDataItem(pDict, KEY_DS);
            GetDataItem(pDict, KEY_CAP);
            GetDataItem(pDict, KEY_CAP_EX);
            GetDataItem(pDict, KEY_MEASUREMENT_TYPES);
            return base.GetData(pDict, pGetDataFlgs);
        }

        /// <inheritdoc />
        internal override void SetData(PDFDictionary pDict)
        {
            SetDataItem(pDict, KEY_DS);
            SetDataItem(pDict, KEY_CAP);
            SetDataItem(pDict, KEY_CAP_EX);
            SetDataItem(pDict, KEY_MEASUREMENT_TYPES);
            base.SetData(pDict);
        }

        #region properties

        /// <summary>
        /// Gets or sets a value indicating whether a caption is on the annotation.
        /// </summary>
        /// <value>
        /// A value indicating whether a caption is on the annotation.
        /// </value>
        public bool Caption
        {
            get { return m_bCaption; }
            set { m_bCaption = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether pick best fit if any portion of the caption will not fit within
        /// the bounding box of the annotation.
        /// </summary>
        /// <value>
        /// A value indicating whether to pick best fit if any portion of the caption will not fit within
        /// the bounding box of the annotation.
        /// </value>
        public bool CaptionEx
        {
            get { return m_bCaptionEx; }
            set
            {
                m_bCaptionEx = value;
                ReformatMeasure();
            }
        }

        /// <inheritdoc />
        public override bool FDFIncludeAPData { get { return true; } }

        /// <inheritdoc />
        public override bool IsMeasure { get { return true; } }

        /// <inheritdoc />
        public override Measure GetAnnotationMeasure()
        {
            if (m_oPoints.Count > 0)
                return m_oPage.FindEmbeddedMeasure(m_oPoints[0].Point);
            else
                return null;
        }

        /// <inheritdoc />
        public override ViewPort GetAnnotationViewPort()
        {
            if (m_oPoints.Count > 0)
                return Page.ViewPortAtPoint(m_oPoints[0].Point);
            else
                return null;
        }

        /// <inheritdoc />
        public override void ReformatMeasure(bool forceUpdate = false, bool forceGetViewportMeasureInReadOnlyDocument = false)
        {
            if (m_oPoints.Count == 3)
            {
                // The viewport measure is refreshed only when the document may be edited, unless
                // the caller forces it.
                if (Document.DocSecurityFlags.CanEdit | forceGetViewportMeasureInReadOnlyDocument)
                    UpdateViewportMeasure(m_oPoints[0].Point, forceUpdate);

                if (m_oMeasure != null)
                {
                    StringBuilder sb = new StringBuilder();
                    AppendLabel(sb);
                    // Only the radius is written to the contents; angle and arc length appear only
                    // as drawn captions.
                    if (m_oMeasure != null && ((MeasurementTypes & MEASUREMENT_TYPE_DISTANCE) != 0))
                        AppendMeasurement(sb, string.Empty, m_oMeasure.FormatDistanceScaled(RadiusScaled));
                    Contents = sb.ToString();
                    // The formatted text is kept so RebuildData can tell a user edit from this
                    // generated value.
                    m_sLastContents = Contents;
                }
            }
        }

        /// <inheritdoc />
        public override BBPointF RotationPoint
        {
            get { return m_oMeasurementRotationCenterPoint; }
        }

        /// <inheritdoc />
        public override bool SupportCaptionRotation
        {
            get { return true; }
        }

        /// <inheritdoc />
        public override BBPointF CaptionRotationPoint
        {
            get
            {
                // This is called before the rebuild to show the rotating action,
                // so make sure the points are updated, then show the rotating action afterwards
                //
                if (m_oCaptionCenterPoint.IsEmpty && m_oRichText.Count > 0)
                {
                    // The physical point of the caption is not known,
                    // perform a rebuild to set the correct point.
                    //
                    m_bRebuildWithoutEdit = true;
                    try
                    {
                        RebuildData();
                    }
                    finally
                    {
                        m_bRebuildWithoutEdit = false;
                    }
                }
    
                BBPointF p = m_oCaptionCenterPoint;

                // The stored caption center is unrotated; it is turned by -Rotation about
                // RotationPoint to match the displayed annotation.
                if (Rotation != 0)
                {
                    BBMatrix m = BBMatrix.Identity;
                    m.RotateAt(-Rotation, RotationPoint);

                    BBPointF[] v = { p };
                    m.TransformPoints(v);
                    p = v[0];
                }

                return p;
            }
        }

        /// <inheritdoc />
        public override AnnotationPropertyEnu SupportedProperties
        {
            get
            {
                return 
                    AnnotationPropertyEnu.Color |
                    AnnotationPropertyEnu.ColorFill |
                    AnnotationPropertyEnu.Opacity |
                    AnnotationPropertyEnu.OpacityFill |
                    AnnotationPropertyEnu.LineWidth |
                    AnnotationPropertyEnu.LineStyle |
                    AnnotationPropertyEnu.ShowCaption |
                    AnnotationPropertyEnu.Font |
                    AnnotationPropertyEnu.Rotation |
                    AnnotationPropertyEnu.ColorFont |
                    AnnotationPropertyEnu.LayoutLocation |
                    AnnotationPropertyEnu.LayoutSize |
                    AnnotationPropertyEnu.Mirror |
                    AnnotationPropertyEnu.FontSize |
                    AnnotationPropertyEnu.Label |
                    AnnotationPropertyEnu.HatchPattern |
                    AnnotationPropertyEnu.ShowAllMeasurements |
                    AnnotationPropertyEnu.BlendMode;
            }
        }

        /// <inheritdoc />
        public override bool CanEditContents { get { return true; } }

        /// <inheritdoc />
        protected override bool RichTextEmbedFonts { get { return true; } }

        /// <inheritdoc />
        public override bool RichTextForceCenterJustify { get { return true; } }

        /// <inheritdoc />
        protected override string RichTextDefaultStyle { get { return m_sDefaultStyle; } }

        public float Angle
        {
            get;
            set;
        }

        public void SetRadius(BBPointF pCenter, float pRadius, float pAngle1, float pAngle2)
        {
            ArcBuilder arc = new ArcBuilder(pCenter, pRadius, pRadius, pAngle1, pAngle2);

            BBPointF start = arc.Start;
            BBPointF end = arc.End;

            // Points are stored as {start, center, end}; Point1, Center, Point2 and the control
            // point accessors depend on this order.
            m_oPoints.Clear();
            m_oPoints.Add(new PolyPointItem(start));
            m_oPoints.Add(new PolyPointItem(pCenter));
            m_oPoints.Add(new PolyPointItem(end));

            ControlPointData cpd = ControlPointData;
            // Anchor on the center point.
            // This counts on the points being
            // ordered as point{Start, Center, End}
            if (cpd.ControlPoints != null && cpd.ControlPoints.Count > 2)
            {
                // Anchoring on the center keeps the sector's center fixed while the other handles
                // are dragged.
                cpd.AnchorPoint = cpd.ControlPoints[1];
            }
        }

        public void SetRadius(BBPointF pCenter, BBPointF pPoint1, BBPointF pPoint2)
        {
            m_oPoints.Clear();
            m_oPoints.Add(new PolyPointItem(pPoint1));
            m_oPoints.Add(new PolyPointItem(pCenter));
            m_oPoints.Add(new PolyPointItem(pPoint2));

            ControlPointData cpd = ControlPointData;
            // Anchor on the center point.
            // This counts on the points being
            // ordered as point{Start, Center, End}
            if (cpd.ControlPoints != null && cpd.ControlPoints.Count > 2)
            {
                cpd.AnchorPoint = cpd.ControlPoints[1];
            }
        }

        public ControlPoint ControlPointStart
        {
            get { return ControlPointData.ControlPoints[0]; }
        }

        public ControlPoint ControlPointCenter
        {
            get { return ControlPointData.ControlPoints[1]; }
        }

        public ControlPoint ControlPointEnd
        {
            get { return ControlPointData.ControlPoints[2]; }
        }

        public float Radius
        {
            get { return GraphicUtil.LineLength(m_oPoints[0].Point, m_oPoints[1].Point); }
        }

        public float RadiusScaled
        {
            get 
            {
                BBPointF p1 = Point1;
                BBPointF p2 = Center;
                BBMatrix m = BBMatrix.Identity;
                // The radius end is rotated with the annotation before scaled length is taken,
                // since the measure scale can differ on X and Y.
                m.RotateAt(Rotation, p2);
                BBPointF[] ps = { p1, p2 };
                m.TransformPoints(ps);
                return GraphicUtil.LineLengthScaled(ps[0], ps[1], Measure);
            }
        }

        public BBPointF Point1
        {
            get { return m_oPoints[0].Point; }
        }

        public BBPointF Center
        {
            get { return m_oPoints[1].Point; }
        }

        public BBPointF Point2
        {
            get { return m_oPoints[2].Point; }
        }

        public float Angle1
        {
            get
            {
                // With fewer than two points no center exists, so 0 is returned rather than
                // indexing past the list.
                if (m_oPoints.Count <= 1)
                    return 0;

                return GetAngle(m_oPoints[0].Point);
            }
        }

        public float Angle2
        {
            get
            {
                // Point2 needs all three points; with two or fewer the angle is 0.
                if (m_oPoints.Count <= 2)
                    return 0;

                return GetAngle(m_oPoints[2].Point);
            }
        }

        /// <summary>
        /// Get the angle of the given point around the center of the measurement.
        /// </summary>
        /// <param name="pPoint">The point to get the angle from.</param>
        /// <returns>the angle in degrees</returns>
        private float GetAngle(BBPointF pPoint)
        {
            float x0 = m_oPoints[1].Point.X;
            float y0 = m_oPoints[1].Point.Y;

            float d = GraphicUtil.LineLength(pPoint, m_oPoints[1].Point);

            // Angle is measured from a point at the same distance on the positive X axis through
            // the center, so a point directly right of the center gives 0.
            return GraphicUtil.AngleCircle(new BBPointF(x0 + d, y0), m_oPoints[1].Point, pPoint);
        }

        #endregion // properties

        #region add/remove point overriden protected methods

        /// <inheritdoc />
        protected override int PointLimit { get { return 3; } }

        #endregion

        #region AnnotationMeasureRadius

        /// <summary>
        /// Parse the PDF data.
        /// </summary>
        /// <param name="pBuildStreams">Rebuild the appearance stream if true; otherwise, do not.</param>
        /// <param name="pApplyUserUnitScale">Apply user unit scale.</param>
        protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
        {
            PDFObject o = m_oDict[KEY_DS];
            if (o != null)
                m_sDefaultStyle = new PDFTextString(o as PDFString).Value;
            else
                m_sDefaultStyle = DEFAULT_STYLE;

            PDFBool b = m_oDoc.GetXRefItem(m_oDict[KEY_CAP]) as PDFBool;
            if (b != null)
                m_bCaption = b.Value;
            else
                m_bCaption = false;

            PDFBool be = m_oDoc.GetXRefItem(m_oDict[KEY_CAP_EX]) as PDFBool;
            if (be != null)
                m_bCaptionEx = be.Value;
            else
                m_bCaptionEx = false;

            PDFNumber crNum = m_oDoc.GetXRefItem(m_oDict[KEY_CR]) as PDFNumber;
            if (crNum != null)
                m_fCaptionRotation = crNum.ValueFloat;
            else
                m_fCaptionRotation = CR_NOROTATION;

            // Measurement types are fixed before the base parse so the rebuild it may trigger sees
            // valid flags.
            UpdateMeasurementTypes(m_bCaptionEx);

            base.ParseData(pBuildStreams, pApplyUserUnitScale);

            #region reformat points

            // This is done because if two points are switched, there is a weird sweep effect.
            if (m_oPoints.Count == 3 && !m_oDoc.IsTemp)
            {
                BBPointF pCenter = Center;
                float l1 = GraphicUtil.LineLength(pCenter, Point1);
                float l2 = GraphicUtil.LineLength(pCenter, Point2);

                // The two radius lines must be equal for the arc to be built from one radius; if a
                // stored file has unequal lengths, the point on the longer side is pulled in to
                // the shorter length along its own angle, keeping (Point1, Center, Point2) in
                // order.
                if (!BBMath.Equals(l1, l2))
                {
                    float angle;
                    float length;

                    if (l1 < l2)
                    {
                        angle = Angle2;
                        length = l1;
                    }
                    else
                    {
                        angle = Angle1;
                        length = l2;
                    }

                    double radians = BBMath.DegreesToRadiansD(angle);
                    // Dividing sine and cosine by the same positive length leaves Atan2 unchanged,
                    // so angle2 equals the source angle in radians; the new point sits at the
                    // shorter length in the direction of the longer side's angle.
                    double angle2 = System.Math.Atan2(System.Math.Sin(radians) / length, System.Math.Cos(radians) / length);

                    float lX = (float)(length * System.Math.Cos(angle2));
                    float lY = (float)(length * System.Math.Sin(angle2));
                    BBPointF pN = new BBPointF(pCenter.X + lX, pCenter.Y + lY);

                    if (l1 < l2)
                    {
                        m_oPoints[2].Point = pN;
                        m_oPointsAAFlat[2] = ThroughTheAAMatrix(pN);
                    }
                    else
                    {
                        m_oPoints[0].Point = pN;
                        m_oPointsAAFlat[0] = ThroughTheAAMatrix(pN);
                    }
                }
            }

            #endregion // reformat points

            AppearanceStream o2 = AppearanceStreamManager.Normal;
            // Caption text is parsed back out of the existing normal appearance stream so its area
            // can be hit tested without a rebuild.
            if (m_bCaption && o2 != null)
            {
                // Parse out the text (that is on the rotated line)
                m_oTextData = new PDFTextData(null, PDFTextData.TextDataModeEnum.Generic);
                m_oTextData.Parse(o2.BaseStream);
                m_oTextData.Finish();
            }
            else
            {
                m_oTextData = null;
            }

            CreateHitTester(m_fCachedHitTesterScale);
        }

        /// <inheritdoc />
        public override void SetSubject()
        {
            m_sSubject = Properties.Resources.MsgSubjectMeasureRadius;
            m_oDict[KEY_SUBJ] = (new PDFTextString(m_sSubject)).Encode();
        }

        /// <inheritdoc />
        public override void MoveTo(BBPointF pPoint, bool pMultiSelect, bool pMoveGroupCenter)
        {
            Edit();

            float offsetX = m_rRectBox.X - pPoint.X;
            float offsetY = m_rRectBox.Y - pPoint.Y;

            if (pMoveGroupCenter & IsGroupedParent)
            {
                m_pGroupCenter = new BBPointF(m_pGroupCenter.X - offsetX, m_pGroupCenter.Y - offsetY);
            }

            foreach (PolyPointItem p in m_oPoints)
            {
                p.Offset(-offsetX, -offsetY);
            }

            ReformatMeasure();
            Rebuild();
        }

        /// <inheritdoc />
        public override void MoveToBoundingBox(BBRectangleF pGroupBox, float pOffsetX, float pOffsetY, float pScaleX, float pScaleY, bool pScaleProperties = false)
        {
            Edit();

            // The smaller of the two scales is used on both axes so the sector stays circular.
            float scaleSmaller = Math.Min(pScaleX, pScaleY);

            MoveToBoundingBox(pGroupBox, pOffsetX, pOffsetY, scaleSmaller, scaleSmaller, m_oPoints);

            if (pScaleProperties)
            {
                ApplyScaleFactor(Math.Min(pScaleX, pScaleY));
            }

            ReformatMeasure();
            Rebuild();
        }

        /// <inheritdoc />
        public override void MoveControlPoint(ControlPoint pControlPoint, BBPointF pPoint)
        {
            // Group scale handles are left to the base class, which scales the whole group.
            if (pControlPoint.Group && pControlPoint.BallType == ControlPoint.TypeEnum.Scale)
            {
                base.MoveControlPoint(pControlPoint, pPoint);
                return;
            }

            ControlPointData cpd = ControlPointData;
            BBPointF pBack = BackThroughTheAAMatrix(pPoint);

            cpd.AnchorPoint = pControlPoint;

            if (pControlPoint.BallType == ControlPoint.TypeEnum.Scale)
            {
                // Scale points while keeping one point (move control point) as a locked point

                // Find the rectangle that connects the control point underneath the mouse with its
                // opposite
                ControlPoint cpOpposite = GetOppositeControlPoint(pControlPoint);
                BBRectangleF rRect = PDFRectangle.GetRectangle(BackThroughTheAAMatrix(cpOpposite.PointF), pBack);
                BBRectangleF rBox = BackThroughAAMatrixBox;

                // Find the offsets and amount of scaling
                float oX = rRect.X - rBox.X;
                float oY = rRect.Y - rBox.Y;
                // Scale factors are the ratio of the new handle rectangle to the current box; a
                // zero-width or zero-height box gives infinite or NaN factors.
                float sX = rRect.Width / rBox.Width;
                float sY = rRect.Height / rBox.Height;

                // Perform the scaling move
                MoveToBoundingBox(rBox, oX, oY, sX, sY);

                return;
            }
            else if (pControlPoint.BallType == ControlPoint.TypeEnum.MoveArrow)
            {
                // The control point index matches the point index because handles are created in
                // the same {start, center, end} order.
                int iPoints = cpd.ControlPoints.IndexOf(pControlPoint);
                PolyPointItem p = m_oPoints[iPoints];
                float oX = pBack.X - p.Point.X;
                float oY = pBack.Y - p.Point.Y;
                Edit();
                p.Offset(oX, oY);
                ReformatMeasure();
                Rebuild();
                return;
            }

            return;
        }

        /// <summary>
        /// Creates the hit tester.
        /// </summary>
        /// <param name="pScale">The scale.</param>
        protected override void CreateHitTester(float pScale)
        {
            base.CreateHitTester(pScale);

            #region create radius

            if (m_oHitTester != null)
            {
                float radius = Radius;

                // The arc is flattened to line segments and added to the hit tester at border
                // width, so clicks on the curved edge select the annotation.
                ArcBuilder arc = new ArcBuilder(Center, radius, radius, Angle1, Angle2);

                BBPointF pLast = BBPointF.Empty;

                arc.BuildPath(p1 =>
                {
                    pLast = p1;
                },
                    (p2, p3, p4) =>
                    {
                        // because the points are rotated into graphics space already, this shouldn't rotate the points, but
                        // simply flatten the curve
                        List<BBPointF> arr = GraphicUtil.FlattenCurve(pLast, p2, p3, p4, CurveToleranceQuality.Normal, true);

                        for (int i = 1; i < arr.Count; i++)
                        {
                            m_oHitTester.UnionLine(arr[i - 1], arr[i], m_fBorderWidth, pScale);
                        }

                        pLast = p4;
                    }
                    );
            }

            #endregion // create radius

            #region measurement text only

            // The measurement text region is added only when the caption text was parsed from the
            // normal appearance.
            if (pScale > 0.0f && m_oTextData != null)
            {
                if (m_oTextData != null)
                {
                    m_oTextRegion?.Dispose();
                    m_oTextRegion = WinHitTestFactory.CreateEmpty();
                    for (var c = m_oTextData.FirstCommand; c != null; c = c.Next)
                    {
                        m_oTextRegion.UnionTextCommand(c);
                    }
 

                    BBMatrix m = AAMatrix;
                    if (m != null)
                    {
                        m_oTextRegion.Transform(m);
                    }

                    if (m_oHitTester != null)
                    {
                        m_oHitTester.Union(m_oTextRegion);
                    }
                }
            }

            #endregion // measurement text only
        }

        #region layout

        /// <summary>
        /// Size of the layout bounding box.
        /// </summary>
        /// <remarks>
        /// This is the size of the annotation excluding the leader and caption.
        /// </remarks>
        public override BBSizeF LayoutSize
        {
            get
            {
                return base.LayoutSize;
            }
            set
            {
                if (IsGroupedParent)
                {
                    base.LayoutSize = value;
                    return;
                }

                BBSizeF sizeCurrent = base.LayoutSize;
                float resize = 1;

                // A resize that changes only one side is applied to both, and a two-sided resize
                // takes the smaller ratio, so the sector keeps its aspect; zero sides leave the
                // factor at 1.
                if (BBMath.Compare(sizeCurrent.Width, value.Width) == 0)
                {
                    if (sizeCurrent.Height != 0)
                    {
                        resize = value.Height / sizeCurrent.Height;
                    }
                }
                else if (BBMath.Compare(sizeCurrent.Height, value.Height) == 0)
                {
                    if (sizeCurrent.Width != 0)
                    {
                        resize = value.Width / sizeCurrent.Width;
                    }
                }
                else if (sizeCurrent.Width != 0 && sizeCurrent.Height != 0)
                {
                    resize = Math.Min(value.Width / sizeCurrent.Width, value.Height / sizeCurrent.Height);
                }

                base.LayoutSize = new BBSizeF(sizeCurrent.Width * resize, sizeCurrent.Height * resize);
            }
        }

        #endregion // layout


        #region Rebuild Data

        /// <summary>
        /// This measure uses a simple class to carry the options.  It is long, and this should minimize mistakes
        /// of getting the arguments in the wrong order.
        /// </summary>
        internal class MeasureRadiusAppearanceOptions
        {
            /// <copydoc cref="AnnotationMeasureRadius.m_bRebuildWithoutEdit" />
            public bool RebuildWithoutEdit;

            /// <copydoc cref="AnnotationMeasureRadius.m_fOpacity" />
            public float Opacity;

            /// <copydoc cref="AnnotationMeasureRadius.m_fOpacityFill" />
            public float OpacityFill;

            /// <copydoc cref="AnnotationMeasureRadius.Color" />
            public BBColor Color;

            /// <copydoc cref="AnnotationMeasureRadius.InteriorColor" />
            public BBColor InteriorColor;

            /// <copydoc cref="AnnotationMeasureRadius.BorderWidth" />
            public float BorderWidth;

            /// <copydoc cref="AnnotationMeasureRadius.BorderStyle" />
            public Annotation.BorderStyleEnu BorderStyle;

            /// <copydoc cref="AnnotationMeasureRadius.BorderPattern" />
            public float[] BorderPatternUnscaled;

            /// <copydoc cref="AnnotationMeasureRadius.HasHatchPattern" />
            public string HatchPatternResourceKey;
            public bool HasHatchPattern { get { return HatchPatternResourceKey != null; } }

            /// <copydoc cref="AnnotationMeasureRadius.m_iPageRotation" />
            public int PageRotation;

            /// <copydoc cref="AnnotationMeasureRadius.Caption" />
            public bool Caption;

            /// <copydoc cref="AnnotationMeasureRadius.CaptionEx" />
            public bool CaptionEx;

            /// <copydoc cref="AnnotationMeasureRadius.MeasurementTypes" />
            public uint MeasurementTypes;

            /// <copydoc cref="AnnotationMeasureRadius.CaptionRotation" />
            public float CaptionRotation;

            /// <copydoc cref="AnnotationMeasureRadius.m_fRotation" />
            public float Rotation;

            /// <copydoc cref="AnnotationMeasureRadius.Angle" />
            public float Angle;

            /// <copydoc cref="AnnotationMeasureRadius.Measure" />
            public Measure Measure;

            /// <copydoc cref="AnnotationMeasureRadius.RichText" />
            public PDFRichText RichText;

            /// <summary>
            /// if Points has 3 points in it it may copy it here.  It has to copy it heare since the main values change, anyways.
            /// </summary>
            public RadiusPoints RadiusInfo;
        }

        internal class RadiusPoints
        {
            public BBPointF Center;
            public BBPointF Point1;
            public BBPointF Point2;
            public float Angle1;
            public float Angle2;
            public float Radius;
        }

        /// <summary>
        /// Initializes the main form.
        /// </summary>
        /// <param name="gfo">The form object.</param>
        /// <param name="options">Arguments for creating the points.</param>
        internal static ComputedMeasureRadiusValues InitializeMainForm(Annotation.GroupFormObject gfo, MeasureRadiusAppearanceOptions options)
        {
            ComputedMeasureRadiusValues toReturn = new ComputedMeasureRadiusValues();

            FormObject foMain = gfo.Main;

            PDFContentBuilder pcb = new PDFContentBuilder();

            #region set extended graphics state

            if (!options.RebuildWithoutEdit)
            {
                // An extended graphics state is only written when either opacity is below 1;
                // otherwise any stale one is removed from the resources.
                if (options.Opacity != 1f | options.OpacityFill != 1f)
                {
                    PDFExtendedGraphicsState egs = GetExtendedGraphicsState(gfo.Main);
                    egs.AlphaFill = options.OpacityFill;
                    egs.AlphaStroke = options.Opacity;

                    pcb.SetGraphicsState(EXTENDED_GRAPHICS_STATE_NAME);
                }
                else if (gfo.Main.GetResource(RES_KEY_EXTGSTATE, EXTENDED_GRAPHICS_STATE_NAME) is PDFDictionary)
                {
                    gfo.Main.SetResourcePtr(RES_KEY_EXTGSTATE, EXTENDED_GRAPHICS_STATE_NAME, null);
                }
            }

            #endregion // set extended graphics state

            #region Set defaults

            pcb.SetStrokeRGB(options.Color);

            pcb.SetLineWidth(options.BorderWidth);

            if (options.BorderStyle == Annotation.BorderStyleEnu.Dashed)
            {
                pcb.SetDashPattern(options.BorderPatternUnscaled, 0);
            }

            bool hasFill = false;
            if (!options.RebuildWithoutEdit)
            {
                if (options.HasHatchPattern)
                {
                    pcb.SetFillColorSpace(PDFContentBuilder.ColorSpaceEnu.Pattern);
                    pcb.SetFillColor(options.HatchPatternResourceKey);
                    hasFill = true;
                }
                else
                {
                    if (!IsColorTransparent(options.InteriorColor))
                    {
                        pcb.SetFillRGB(options.InteriorColor);
                        hasFill = true;
                    }
                }
            }

            #endregion // Set defaults

            #region Radius

            BBRectangleF bbox;

            if (options.RadiusInfo != null)
            {
                // Get angle1 and angle 2
                // the arrow is always drawn clockwise (annoying, but convienent for PDF drawing)
                float angle1 = options.RadiusInfo.Angle1;
                float angle2 = options.RadiusInfo.Angle2;

                // Get the center, and the radius
                BBPointF center = options.RadiusInfo.Center;

                float radius = options.RadiusInfo.Radius;

                #region build PDFpath

                // Build a pdf path from the curves
                ArcBuilder arc = new ArcBuilder(center, radius, radius, angle1, angle2);

                // The path starts at the center and the first arc point is reached with LineTo, so
                // closing the path draws both radius lines and the arc as one closed sector.
                pcb.MoveTo(center);

                arc.BuildPath(p1 =>
                {
                    pcb.LineTo(p1);
                },
                    (p2, p3, p4) =>
                    {
                        pcb.CurveTo(p2, p3, p4);
                    });

                // End the path

                if (options.BorderWidth != 0)
                {
                    if (hasFill)
                    {
                        pcb.CloseFillStroke();
                    }
                    else
                    {
                        pcb.CloseStroke();
                    }
                }
                else
                {
                    if (hasFill)
                    {
                        pcb.ClosePath();
                        pcb.Fill();
                    }
                }

                #endregion // build pdf path

                #region text on lines

                PCBRTRenderer rtrend = null;
                BBSizeF sizeText = BBSizeF.Empty;
                BBRectangleF rOuterConstrainsBox = new BBRectangleF(float.MinValue, float.MinValue, float.MaxValue, float.MaxValue);

                bool bAngle = (options.MeasurementTypes & MEASUREMENT_TYPE_ANGLE) != 0;
                bool bArcLength = (options.MeasurementTypes & MEASUREMENT_TYPE_ARC_LENGTH) != 0;

                if (options.Caption && (bAngle | bArcLength) && options.Measure != null)
                {
                    #region create the arc path

                    // The angle marker arc is drawn at a third of the radius, e.g. radius 90 gives
                    // an inner arc of radius 30.
                    float innerRadius = radius / 3;

                    arc = new ArcBuilder(center, innerRadius, innerRadius, angle1, angle2);

                    if (bAngle)
                    {
                        arc.BuildPath(p1 =>
                        {
                            pcb.MoveTo(p1);
                        },
                            (p2, p3, p4) =>
                            {
                                pcb.CurveTo(p2, p3, p4);
                            });

                        // The marker arc is stroked only when a stroke width exists.
                        if (options.BorderWidth != 0)
                            pcb.Stroke();
                    }

                    #endregion // create the arc path

                    #region text along the radius

                    float toAngle = angle2;
                    float fromAngle = angle1;
                    // Angle2 may be smaller than Angle1 when the sweep crosses 0 degrees; shifting
                    // the start by -360 keeps the sweep positive, e.g. 350 to 10 becomes -10 to
                    // 10, a 20 degree sweep.
                    if (fromAngle > toAngle)
                        fromAngle -= 360;

                    PDFRichText prt = options.RichText.Clone();
                    prt.LoadFlatText(options.Measure.AngleFormat.Format(toAngle - fromAngle));
                    rtrend = new PCBRTRenderer(prt, rOuterConstrainsBox, pcb, ARTRenderer.DisplayModeEnu.LeaderLine);
                    sizeText = rtrend.GetPreferredSize(ARTRenderer.WordWrapModeEnu.LineReturnsOnly);

                    // find the location of the angle a little past the curve

                    float angle = (fromAngle + toAngle) / 2;
                    if (angle < 0)
                        angle += 360;
                    double r = BBMath.DegreesToRadiansD(angle);
                    float rx = (float)Math.Abs(Math.Cos(r) * (sizeText.Width / 2));
                    float ry = (float)Math.Abs(Math.Sin(r) * (sizeText.Height / 2));

                    // The label is pushed past the inner arc by the half extent of the text
                    // projected on the mid direction plus a 2 unit gap, so wide text at 0 degrees
                    // and tall text at 90 degrees both clear the arc.
                    float labelRadius = innerRadius + rx + ry + 2;
                    double labelAngle = Math.Atan2(Math.Sin(r) / labelRadius, Math.Cos(r) / labelRadius);

                    float lX = (float)(labelRadius * Math.Cos(labelAngle));
                    float lY = (float)(labelRadius * Math.Sin(labelAngle));

                    BBPointF pCenter = new BBPointF(center.X + lX, center.Y + lY);

                    BBRectangleF bboxText = new BBRectangleF(pCenter.X - (sizeText.Width / 2), pCenter.Y - (sizeText.Height / 2), sizeText.Width, sizeText.Height);

                    pcb.Push();

                    if (options.PageRotation != 0)
                    {
                        BBMatrix mtx = BBMatrix.Identity;
                        mtx.RotateAt((float)options.PageRotation, pCenter);
                        pcb.TransformMatrix(mtx);
                    }

                    #region EGS

                    string text_egs_name = "BBGS_TEXT";
                    if (!options.RebuildWithoutEdit)
                    {
                        // A separate text state is needed only when stroke and fill opacity
                        // differ, so text uses the stroke opacity for both.
                        if (options.Opacity != options.OpacityFill)
                        {
                            PDFExtendedGraphicsState egs = GetExtendedGraphicsState(foMain, text_egs_name);

                            egs.AlphaFill = options.Opacity;
                            egs.AlphaStroke = options.Opacity;

                            pcb.SetGraphicsState(text_egs_name);
                        }
                        else
                        {
                            DeleteExtendedGraphicsState(foMain, text_egs_name);
                        }
                    }

                    #endregion // EGS

                    // Only render the text if we are not rebuilding the data in order to edit it.  If we are only rebuilding the data
                    // in order to edit, then we do not want the text hindering out ability to edit it.
                    //
                    if (!options.RebuildWithoutEdit & bAngle)
                    {
                        prt.Render(rtrend, foMain, bboxText);
                    }


                    pcb.Pop();

                    #endregion text along the radius

                    #region text along the edge of the circle

                    // Arc length is sweep in radians times radius, e.g. a 90 degree sweep at
                    // radius 100 gives about 157.08 before scaling by the measure.
                    float lengthArc = (float)(BBMath.DegreesToRadiansD(toAngle - fromAngle) * radius);

                    prt = options.RichText.Clone();
                    prt.LoadFlatText(options.Measure.FormatDistance(lengthArc));
                    rtrend = new PCBRTRenderer(prt, rOuterConstrainsBox, pcb, ARTRenderer.DisplayModeEnu.LeaderLine);
                    sizeText = rtrend.GetPreferredSize(ARTRenderer.WordWrapModeEnu.LineReturnsOnly);

                    // The arc-length text sits outside the outer arc by half its height, half the
                    // stroke width and one unit.
                    labelRadius = radius + (sizeText.Height / 2) + options.BorderWidth / 2 + 1;
                    labelAngle = Math.Atan2(Math.Sin(r) / labelRadius, Math.Cos(r) / labelRadius);

                    lX = (float)(labelRadius * Math.Cos(labelAngle));
                    lY = (float)(labelRadius * Math.Sin(labelAngle));

                    pCenter = new BBPointF(center.X + lX, center.Y + lY);

                    bboxText = new BBRectangleF(pCenter.X - (sizeText.Width / 2), pCenter.Y - (sizeText.Height / 2), sizeText.Width, sizeText.Height);

                    pcb.Push();

                    BBMatrix bbmatrix = BBMatrix.Identity;

                    // Rotating by (mid angle - 90) sets the text tangent to the arc at its
                    // midpoint.
                    bbmatrix.RotateAt(angle - 90, pCenter);

                    BBPointF[] v = GraphicUtil.RectangleFToPointFArray(bboxText);

                    bbmatrix.TransformPoints(v);

                    foreach (BBPointF vp in v)
                    {
                        pcb.ExtendBoundingBox(vp);
                    }

                    pcb.TransformMatrix(bbmatrix);

                    #region EGS

                    if (!options.RebuildWithoutEdit)
                    {
                        if (options.Opacity != options.OpacityFill)
                        {
                            PDFExtendedGraphicsState egs = GetExtendedGraphicsState(foMain, text_egs_name);

                            egs.AlphaFill = options.Opacity;
                            egs.AlphaStroke = options.Opacity;

                            pcb.SetGraphicsState(text_egs_name);
                        }
                        else
                        {
                            DeleteExtendedGraphicsState(foMain, text_egs_name);
                        }
                    }

                    #endregion // EGS

                    // Only render the text if we are not rebuilding the data in order to edit it.  If we are only rebuilding the data
                    // in order to edit, then we do not want the text hindering out ability to edit it.
                    //
                    if (!options.RebuildWithoutEdit & bArcLength)
                    {
                        prt.Render(rtrend, foMain, bboxText);
                    }

                    pcb.Pop();

                    #endregion // text along the edge of the circle
                }

                #endregion // text on lines

                #region raterial caption

                rtrend = null;

                if (options.RichText != null && options.RichText.Count > 0 && options.Caption)
                {
                    rtrend = new PCBRTRenderer(options.RichText, rOuterConstrainsBox, pcb, ARTRenderer.DisplayModeEnu.LeaderLine);
                    sizeText = rtrend.GetPreferredSize(ARTRenderer.WordWrapModeEnu.LineReturnsOnly);
                }

                #endregion // raterial caption

                #region Create textr

                if (options.BorderStyle == Annotation.BorderStyleEnu.Dashed)
                {
                    // The dash pattern is reset to solid so any later strokes, including text, are
                    // not dashed.
                    pcb.SetDashPattern(new float[0], 0);
                }

                #endregion // Create text

                if (rtrend != null)
                {
                    BBPointF p1 = options.RadiusInfo.Center;
                    BBPointF p2;

                    // Move caption to be parallel w/the radius to the page, not the page
                    float angleStart = angle1 - options.PageRotation;
                    float angleEnd = angle2 - options.PageRotation;

                    if (angleStart < 0)
                        angleStart += 360;
                    if (angleEnd < 0)
                        angleEnd += 360;

                    // Degrees-to-radians factor for the sine tests below; the side whose end point
                    // lies farther from the horizontal (larger |sin|) is chosen, so the caption
                    // runs along the steeper radius line.
                    double b = (1 * (System.Math.PI / 180));
                    double intermediary = Math.Abs(Math.Sin(angleStart * b));
                    bool flip;

                    if (Math.Abs(Math.Sin(angleEnd * b)) >= intermediary)
                    {
                        p2 = options.RadiusInfo.Point1;
                        // flip selects whether the caption is shifted above or below the chosen
                        // radius line, depending on which half of the circle that line points
                        // into.
                        flip = (angleStart <= 90 || angleStart >= 270);
                    }
                    else
                    {
                        p2 = options.RadiusInfo.Point2;
                        flip = (angleEnd > 90 && angleEnd < 270);
                    }

                    // Inverse the points if nessecary to generate a projection
                    bool bInverse = false;
                    switch (options.PageRotation)
                    {
                        case 90: bInverse = p1.Y > p2.Y; break;
                        case 180: bInverse = p1.X < p2.X; break;
                        case 270: bInverse = p1.Y < p2.Y; break;
                        default: bInverse = p1.X > p2.X; break;
                    }

                    if (bInverse)
                    {
                        BBPointF t = p1;
                        p1 = p2;
                        p2 = t;
                    }

                    float angle = GraphicUtil.CircleATan(p1, p2);

                    BBRectangleF bboxText = new BBRectangleF((p1.X + p2.X) / 2 - sizeText.Width / 2, (p1.Y + p2.Y) / 2 - sizeText.Height / 2, sizeText.Width, sizeText.Height);

                    pcb.Push();

                    #region EGS

                    string text_egs_name = "BBGS_TEXT";
                    if (!options.RebuildWithoutEdit)
                    {
                        if (options.Opacity != options.OpacityFill)
                        {
                            PDFExtendedGraphicsState egs = GetExtendedGraphicsState(foMain, text_egs_name);

                            egs.AlphaFill = options.Opacity;
                            egs.AlphaStroke = options.Opacity;

                            pcb.SetGraphicsState(text_egs_name);
                        }
                        else
                        {
                            DeleteExtendedGraphicsState(foMain, text_egs_name);
                        }
                    }

                    #endregion // EGS

                    BBPointF pCenter = GraphicUtil.FindCenter(bboxText);

                    // Set the caption center point
                    toReturn.CaptionCenterPoint = pCenter;

                    BBMatrix bbmatrix = BBMatrix.Identity;

                    #region raterial caption rotation

                    // Without a caption rotation the caption follows the line;
                    // otherwise it is rotated to the provided location.
                    //
                    if (options.CaptionRotation == CR_NOROTATION)
                    {
                        // We should rotate the caption to be parallel with the rotation.
                        bbmatrix.RotateAt((float)BBMath.RadiansToDegreesD(angle), GraphicUtil.MidPoint(p1, p2));
                    }
                    else
                    {
                        // We should rotate the linear or radial caption to a provided location
                        bbmatrix.RotateAt(options.Rotation, pCenter);
                    }

                    float fYMove = sizeText.Height / 2 + options.BorderWidth / 2 + 1;

                    if (options.CaptionRotation != CR_NOROTATION)
                    {
                        BBPointF r = pCenter;
                        if (flip)
                            r.Y -= fYMove;
                        else
                            r.Y += fYMove;

                        bbmatrix.RotateAt(-options.CaptionRotation, r);
                    }

                    // The caption is moved off the line by half its height, half the stroke width
                    // and one unit, so it does not overlap the stroke.
                    if (flip)
                        bbmatrix.Translate(0, -fYMove);
                    else
                        bbmatrix.Translate(0, fYMove);

                    // The caption center is passed through the same matrix as the text, so
                    // CaptionRotationPoint matches where the caption is actually drawn.
                    BBPointF[] vCenterPoint = { pCenter };
                    bbmatrix.TransformPoints(vCenterPoint);
                    toReturn.CaptionCenterPoint = vCenterPoint[0];

                    BBPointF[] v = GraphicUtil.RectangleFToPointFArray(bboxText);

                    bbmatrix.TransformPoints(v);

                    foreach (BBPointF vp in v)
                    {
                        pcb.ExtendBoundingBox(vp);
                    }

                    pcb.TransformMatrix(bbmatrix);

                    #endregion // raterial caption rotation

                    if (!options.RebuildWithoutEdit)
                    {
                        options.RichText.Render(rtrend, foMain, bboxText);
                    }

                    pcb.Pop();
                }
            }

            #endregion

            // Set the bounding box
            if (options.Angle > 180)
            {
                bbox = pcb.GetBoundingBox(options.BorderWidth);
                bbox.Inflate(4.5f, 4.5f);
            }
            else
            {
                bbox = pcb.GetBoundingBox(options.BorderWidth);
            }

            gfo.MainPCB = pcb;
            gfo.BBox = bbox;

            return toReturn;
        }

        internal class ComputedMeasureRadiusValues
        {
            public BBPointF CaptionCenterPoint;
        }

        /// <summary>
        /// Rebuild the appearance stream.
        /// </summary>
        protected override void RebuildData()
        {
            // The subtype is always written as Polygon and the intent as PolygonRadius, which
            // together mark this annotation kind.
            m_oDict[KEY_SUBTYPE] = new PDFName("Polygon", false);

            #region distance

            // When the user typed new contents that differ from the last formatted text, the text
            // is read as a new radius and the sector is rebuilt at that length with unchanged
            // angles.
            if (m_sContents != null && m_sLastContents != "" && m_sLastContents != m_sContents && m_oMeasure != null)
            {
                // Get the first line
                string s;
                if (m_bCaptionEx)
                {
                    try
                    {
                        // With CaptionEx the contents hold several labeled lines; the value
                        // follows the first '=' on the first line. Text without that shape gives
                        // an empty string, which is then not applied.
                        s = m_sContents.Split('\r')[0].Split('=')[1].Trim();
                    }
                    catch
                    {
                        s = "";
                    }
                }
                else
                {
                    s = m_sContents;
                }

                float f = Measure.RemeasureLengthMeasurement(m_oMeasure, s);

                // Zero or values above 14400 in unconverted units are rejected, and the contents
                // are restored to the last formatted text so a later move shows the measured value
                // again.
                if (f != 0 && f / m_oMeasure.XFormat[0].Conversion <= 14400)
                {
                    f /= m_oMeasure.XFormat[0].Conversion;
                    // Point1 and Point2 are rebuilt at the new length around the unchanged center,
                    // keeping the Angle1, Angle2 order.
                    SetRadius(m_oPoints[1].Point, f, Angle1, Angle2);
                    ReformatMeasure();
                }
                else
                {
                    // restore it so that in the case of an annotation getting moved around we always have this value.
                    m_sContents = m_sLastContents;
                }
            }

            #endregion // distance

            ValidateRichTextForRebuild();

            #region Default Style

            if (m_oRichText != null)
                m_sDefaultStyle = m_oRichText.BuildDefaultStyle();
            else
                m_sDefaultStyle = null;

            if (m_sDefaultStyle != null && m_sDefaultStyle.Length > 0)
            {
                PDFTextString s = new PDFTextString(m_sDefaultStyle);
                m_oDict[KEY_DS] = s.Encode();
            }
            else
            {
                m_oDict.Remove(KEY_DS);
            }

            #endregion // Default Style

            #region Caption

            if (m_bCaption)
                m_oDict[KEY_CAP] = new PDFBool(m_bCaption);
            else
                m_oDict.Remove(KEY_CAP);

            #endregion // Caption

            #region Caption best fit

            if (m_bCaptionEx)
                m_oDict[KEY_CAP_EX] = new PDFBool(m_bCaptionEx);
            else
                m_oDict.Remove(KEY_CAP_EX);

            #endregion // Caption best fit

            #region Caption rotation

            if (m_fCaptionRotation != CR_NOROTATION)
            {
                PDFNumber o = new PDFNumberFloat(m_fCaptionRotation);
                m_oDict[KEY_CR] = o;
            }
            else
            {
                m_oDict.Remove(KEY_CR);
            }

            #endregion // Caption rotation

            #region measurement types

            m_oDict[KEY_MEASUREMENT_TYPES] = new PDFNumberInt((int)m_iMeasurementTypes);

            #endregion // measurement types

            m_oDict[KEY_IT] = new PDFName(KEY_POLYGONRADIUS, false);

            bool bTransparencyGroup = m_eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal;

            // Main form
            Annotation.GroupFormObject gfo = GetGroupFormObjects(bTransparencyGroup);

            // In a points-only rebuild the hatch pattern and graphics states are left alone, so
            // the stored appearance is not touched.
            if (!m_bRebuildWithoutEdit)
            {
                #region hatch pattern

                if (HasHatchPattern)
                {
                    // Create hatch pattern?
                    if (RebuildHatch)
                    {
                        TilingCellBuilder tcb = GetTilingPattern(gfo.Main, KEY_PATTERN_RESOURCE);
                        m_oHatchPtr = tcb.PDFXRefPtr;
                        m_oHatch.BuildPattern(tcb, m_oHatchColor, InteriorColor, m_fRotation + m_oPage.Rotate, m_fHatchScale);
                    }
                    else
                    {
                        SetTilingPattern(gfo.Main, m_oHatchPtr, KEY_PATTERN_RESOURCE, m_fRotation + m_oPage.Rotate, m_fHatchScale);
                    }
                }
                else
                {
                    DeleteTilingPattern(gfo.Main, KEY_PATTERN_RESOURCE);
                }

                #endregion // hatch pattern
            }

            // Initalize the main form.  Setup the main form, shadow form, and text form using the specified options
            MeasureRadiusAppearanceOptions opts = new MeasureRadiusAppearanceOptions()
                {
                    RebuildWithoutEdit = m_bRebuildWithoutEdit,
                    Opacity = m_fOpacity,
                    OpacityFill = m_fOpacityFill,
                    Color = Color,
                    InteriorColor = m_oInteriorColor,
                    BorderWidth = m_fBorderWidth,
                    BorderStyle = m_eBorderStyle,
                    BorderPatternUnscaled = m_fBorderPattern,
                    PageRotation = m_oPage.Rotate,
                    Caption = m_bCaption,
                    CaptionEx = m_bCaptionEx,
                    MeasurementTypes = m_iMeasurementTypes,
                    CaptionRotation = m_fCaptionRotation,
                    Rotation = m_fRotation,
                    Angle = Angle,
                    Measure = m_oMeasure,
                    RichText = m_oRichText
                };

            if (!m_bRebuildWithoutEdit && HasHatchPattern)
                opts.HatchPatternResourceKey = KEY_PATTERN_RESOURCE;

            if (m_oPoints != null && m_oPoints.Count == 3)
            {
                opts.RadiusInfo = new RadiusPoints()
                    {
                        Angle1 = Angle1,
                        Angle2 = Angle2,
                        Center = Center,
                        Radius = Radius,
                        Point1 = Point1,
                        Point2 = Point2
                    };
            }

            // Create the actual form from the options.
            var computeValuesBuilt = InitializeMainForm(gfo, opts);

            // Read the computed values here
            m_oCaptionCenterPoint = computeValuesBuilt.CaptionCenterPoint;

            // For sectors over 180 degrees the bounding box center drifts from the shape, so
            // rotation turns about the circle center instead.
            if (Angle > 180)
            {
                m_oMeasurementRotationCenterPoint = Center;
            }
            else
            {
                m_oMeasurementRotationCenterPoint = GraphicUtil.FindCenter(gfo.BBox);
            }

            // Only a full rebuild writes the normal appearance and shifts the points back by the
            // offset RebuildFormObject returns.
            if (!m_bRebuildWithoutEdit)
            {
                // Shift the main annotation to be in paperspace again
                BBPointF oShift = RebuildFormObject(gfo, @"N", m_eBlendMode, 1f, 1f);

                // Reset back to normal
                foreach (PolyPointItem p in m_oPoints)
                {
                    p.Offset(oShift.X, oShift.Y);
                }

                BaseRebuildData();
            }

            // Reset here too so a caller that set it outside the try in CaptionRotationPoint does
            // not leave it on.
            m_bRebuildWithoutEdit = false;
        }
        #endregion // Rebuild Data

        #endregion // AnnotationMeasureRadius

        /// <summary>
        /// Fix measurement types so that they are valid with this annotation type.
        /// </summary>
        /// <param name="pCaptionEx">
        /// True if caption may be moved outside bounding box if all of it does not fit inside,
        /// otherwise, false.
        /// </param>
        public override void UpdateMeasurementTypes(bool pCaptionEx)
        {
            // A dictionary without stored types defaults to showing only the radius distance.
            if (m_oDict[KEY_MEASUREMENT_TYPES] == null)
                m_iMeasurementTypes = MEASUREMENT_TYPE_DISTANCE;
            
            base.UpdateMeasurementTypes(pCaptionEx);
        }
    }
}
