/*
 * Handles a polygon annotation that measures area, with optional cutout holes. ParseData reads
 * depth, caption flags, caption offset and rotation, centroid display and the cutout paths from
 * the annotation dictionary. The GetArea, GetPerimeter, GetWallArea and GetVolume methods compute
 * values from the outer points minus or plus the cutout paths, and ReformatMeasure turns them into
 * the caption text held in Contents. RebuildData writes the dictionary back and draws the
 * appearance stream. Each move or edit method calls Edit, makes sure a Measure exists, changes the
 * points, then calls ReformatMeasure and Rebuild so the caption and appearance follow the new
 * geometry.
 */
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts.TextData.TextCommand;
using DradeZa.Measurement;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using Mirilix.Properties;
using Mirilix.Utilities;
using Mirilix.Utilities.Redline;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;

namespace DradeZa.Annotations
{
    /// <summary>
    /// RebuildData writes the Subtype as Polygon, so in the file this annotation differs from a
    /// plain polygon only through its IT entry and its extra keys, while TYPE reports MeasureArea
    /// inside the program.
    /// </summary>
    public class AnnotationMeasureArea : AnnotationPolygon
    {
        /// <summary>
        /// Declared with new so these constants hide the same-named constants of the base classes
        /// when used from this class.
        /// </summary>
        public new const String NAME = "DradeZa.Annotations.AnnotationMeasureArea";
        public new const String KEY_FONTSIZE = "FontSize";
        public new const String KEY_MIT = "MIT";
        public new const String KEY_MEASUREAREA = "MeasureArea";
        /// <summary>
        /// Stored as the IT name value; ParseData maps it to MeasureArea and the MeasureIntent
        /// setter maps back, so the two must stay in step.
        /// </summary>
        public new const String KEY_POLYGONDIMENSION = "PolygonDimension";
        /// <summary>
        /// IT name value for volume intent; ExpectedNumberOfContentsLines and ReformatMeasure both
        /// treat it as the four-line extended caption case.
        /// </summary>
        public new const String KEY_VOLUMEDIMENSION = "PolygonVolume";

        #region NonPrimitive
        
        /// <summary>
        /// Read from the DS entry in ParseData, with a centered Helvetica red style as the default
        /// when DS is missing; replaced from the rich text in RebuildData and handed to the base
        /// through RichTextDefaultStyle.
        /// </summary>
        private String m_sDefaultStyle;
        #endregion

        /// <summary>
        /// Mirrors the IT value held in m_sIT; the MeasureIntent setter and ParseData keep the two
        /// consistent.
        /// </summary>
        private PolygonMeasureIntentEnum m_eMeasureIntent;
        /// <summary>
        /// When true, ParseData builds caption text data for hit testing and RebuildData draws the
        /// rich text caption.
        /// </summary>
        private bool m_bCaption;

        /// <summary>
        /// Adds perimeter, wall area and volume lines to the caption text and raises the expected
        /// line count used for caption placement.
        /// </summary>
        private bool m_bCaptionEx;
        private bool m_bShowCentroid;
        /// <summary>
        /// Added to CaptionPositionDefault; written to the CO entry only when non-empty and rotated
        /// by ProcessPositionNormalized and ProcessNormalize when page rotation is folded in or
        /// out.
        /// </summary>
        private PointF m_pCaptionOffset;

        #region Non-Primitive with Default Value
        /// <summary>
        /// Built in ParseData only when Caption is on and appearance content exists;
        /// CreateSelectableRegion walks its commands to make the caption clickable.
        /// </summary>
        private PDFTextData m_oTextData;
        #endregion

        /// <summary>
        /// Rebuilt on each CreateSelectableRegion call that has text data and a positive scale; the
        /// previous region is disposed first.
        /// </summary>
        private Region m_oTextRegion;
        /// <summary>
        /// Set by GetArea in ParseData when ShowCentroid is on and by GetAreaScaled in
        /// ReformatMeasure; used to place the caption and to draw the centroid cross.
        /// </summary>
        private PointF m_pCentroid;
        /// <summary>
        /// Editable cutout paths; null means no cutouts, and a non-null list, even an empty one,
        /// switches filling to odd-even and makes RebuildData write a Cutouts entry.
        /// </summary>
        private System.Collections.Generic.List<System.Collections.Generic.List<PolyPointItem>> m_aCutouts;
        /// <summary>
        /// Flattened cutouts, already passed through ThroughTheAAMatrix; assigned only in ParseData
        /// and read only by CreateSelectableRegion for hit testing.
        /// </summary>
        private System.Collections.Generic.List<System.Collections.Generic.List<PointF>> m_aCutoutsFlattened;
        public override AnnotationTypeEnu TYPE
        {
            get { return AnnotationTypeEnu.MeasureArea; }
        }

        #region Constructors

        /// <summary>
        /// Wraps an existing annotation dictionary; its values are read later through ParseData.
        /// </summary>
        internal AnnotationMeasureArea(Document pDoc, Page pParent, PDFDictionary pDict)
            : base(pDoc, pParent, pDict)
        {
        }

        /// <summary>
        /// Creates a new annotation on a page, passing PolygonTypeEnum.None to the polygon base.
        /// </summary>
        public AnnotationMeasureArea(Document pDoc, Page pParent)
            : base(pDoc, pParent, PolygonTypeEnum.None)
        {
        }
        #endregion

        /// <summary>
        /// Unloads this class's own keys into the data string before the base adds its keys; the
        /// caption offset and cutout geometry are unloaded only when IncludeDrawingData is set, so
        /// plain data requests leave out point geometry.
        /// </summary>
        internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
        {
            UnloadProp(pDict, "DS");
            UnloadProp(pDict, "Cap");
            UnloadProp(pDict, "CapEx");
            UnloadProp(pDict, "Centroid");
            
            if ((pGetDataFlgs & GetDataFlgs.IncludeDrawingData) == GetDataFlgs.IncludeDrawingData)
            {
                UnloadProp(pDict, "CO");
            }
            UnloadProp(pDict, "IT");
            UnloadProp(pDict, KEY_DEPTH);
            if ((pGetDataFlgs & GetDataFlgs.IncludeDrawingData) == GetDataFlgs.IncludeDrawingData)
            {
                UnloadProp(pDict, "Cutouts");
                UnloadProp(pDict, "CutoutsCurves");
                UnloadProp(pDict, "CO");
            }
            return base.GetData(pDict, pGetDataFlgs);
        }

        /// <summary>
        /// Counterpart of GetData: every key of this class is processed unconditionally, then the
        /// base applies its own keys.
        /// </summary>
        internal override void SetData(PDFDictionary pDict)
        {
            ProcDictProp(pDict, "DS");
            ProcDictProp(pDict, "Cap");
            ProcDictProp(pDict, "CapEx");
            ProcDictProp(pDict, "Centroid");
            ProcDictProp(pDict, "CO");
            ProcDictProp(pDict, "IT");
            ProcDictProp(pDict, KEY_DEPTH);
            ProcDictProp(pDict, "Cutouts");
            ProcDictProp(pDict, "CutoutsCurves");
            ProcDictProp(pDict, "CO");
            base.SetData(pDict);
        }

        #region Caption and Offset Management
        /// <summary>
        /// Always on, so the fill opacity is applied even when the base would not force it.
        /// </summary>
        protected override bool ForceOpacityFill { get { return true; } }

        /// <summary>
        /// Always on, so FDF export always carries the appearance data of this annotation.
        /// </summary>
        public override bool FDFIncludeAPData { get { return true; } }

        /**
		 * Caption
		 * Boolean indicating whether to display a caption associated with the 
		 * polygon based on the Measure dictionary's "Area Distance" value.
		 * Default value: false.
		 */
        public Boolean Caption
        {
            // The setter only stores the flag; the caption is not drawn or hidden until the next
            // rebuild.
            get { return this.m_bCaption; }
            set { this.m_bCaption = value; }
        }
        
        public Boolean CaptionEx
        {
            get { return this.m_bCaptionEx; }
            set
            {
                // ReformatMeasure runs right away so Contents gains or loses the perimeter, wall
                // area and volume lines with the flag.
                this.m_bCaptionEx = value;
                ReformatMeasure();
            }
        }

        public override bool SupportCaptionOffset
        {
            get
            {
                return true;
            }
        }

        public override PointF CaptionOffset
        {
            get
            {
                // Offset added to CaptionPositionDefault, in the same coordinates as the polygon
                // points.
                return this.m_pCaptionOffset;
            }
            set
            {
                this.m_pCaptionOffset = value;
            }
        }

        public bool ShowCentroid
        {
            get { return this.m_bShowCentroid; }
            set { this.m_bShowCentroid = value; }
        }

        public Region TextRegion
        {
            // Stays null until CreateSelectableRegion has run with a positive scale and caption
            // text data present.
            get { return this.m_oTextRegion; }
        }

        public override System.Collections.Generic.List<System.Collections.Generic.List<PolyPointItem>> AlternatePaths
        {
            get
            {
                // Returns the same list instance as Cutouts, so base code working on alternate
                // paths edits the cutouts directly.
                return this.m_aCutouts;
            }
        }

        public System.Collections.Generic.List<System.Collections.Generic.List<PolyPointItem>> Cutouts
        {
            get
            {
                return this.m_aCutouts;
            }
        }

        public void CreateCutouts()
        {
            // Creates the list only when missing, keeping any existing cutouts; once created,
            // later rebuilds fill with the odd-even rule.
            if (this.m_aCutouts == null)
                this.m_aCutouts = new System.Collections.Generic.List<System.Collections.Generic.List<PolyPointItem>>();
        }

        public PointF CaptionPositionDefault
        {
            get
            {
                // Centroid mode places the caption beside the centroid by half the text block
                // height plus half a font size. For a 12 point font with one line and no label:
                // fontPt2 = 12 / 2 + 0.5 * 12 = 12, so at rotation 0 the caption center sits 12
                // units toward smaller Y.
                if (m_bShowCentroid)
                {
                    float fontPt = m_oRichText.DefaultFontSize;
                    float fontPt2 = fontPt;

                    int lineCount = this.ExpectedNumberOfContentsLines;
                    lineCount += string.IsNullOrEmpty(this.Label) ? 0 : 1;
                    // Each line after the first adds one font size times LEADING_RATIO to the
                    // block height before it is halved.
                    if (lineCount > 1)
                        fontPt2 += (lineCount - 1) * fontPt * LEADING_RATIO;

                    fontPt2 /= 2;
                    fontPt2 += 0.5f * fontPt;

                    // Shifts along the axis that points up in the rotated view; angles other than
                    // 0, 90, 180 and 270, including negative remainders, take the rotation 0
                    // shift.
                    switch (m_oPage.Rotate % 360)
                    {
                        case 0: return new PointF(m_pCentroid.X, m_pCentroid.Y - fontPt2);
                        case 90: return new PointF(m_pCentroid.X + fontPt2, m_pCentroid.Y);
                        case 180: return new PointF(m_pCentroid.X, m_pCentroid.Y + fontPt2);
                        case 270: return new PointF(m_pCentroid.X - fontPt2, m_pCentroid.Y);
                        default: return new PointF(m_pCentroid.X, m_pCentroid.Y - fontPt2);
                    }
                }

                // Without the centroid, the caption is placed at the plain average of the
                // flattened outline points, not at the area centroid.
                System.Collections.Generic.List<PointF> pts = GraphicUtil.FlattenCurve(m_oPoints, GraphicUtil.CurveToleranceQualityEnu.Low);
                if (pts == null)
                    return PointF.Empty;

                // Skip last for closed shape:
                int count = pts.Count;
                // The last flattened point is treated as a repeat of the first: for
                // (0,0),(10,0),(10,10),(0,10),(0,0) only four points are summed, giving (5,5).
                count--;
                float x = 0f;
                float y = 0f;

                for (int i = 0; i < count; i++)
                {
                    x += pts[i].X;
                    y += pts[i].Y;
                }

                x /= count;
                y /= count;
                return new PointF(x, y);
            }
        }

        // Y-Axis Downwards, X-Axis Rightwards.
        public PointF CaptionPosition
        {
            get
            {
                // Default position plus the user offset: a default of (50,40) with offset (5,-3)
                // gives (55,37).
                var cp = this.CaptionPositionDefault;
                return new PointF(cp.X + this.m_pCaptionOffset.X, cp.Y + this.m_pCaptionOffset.Y);
            }
        }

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
                PointF cp = this.CaptionPosition;

                // Undoes the annotation rotation by turning the caption position by -Rotation
                // around the center of Rect, so the point matches unrotated geometry.
                if (base.Rotation != 0)
                {
                    Matrix reverseSrRotate = new Matrix();
                    reverseSrRotate.RotateAt(-this.Rotation, GraphicUtil.FindCenter(this.Rect));
                    PointF[] arrCP = { cp };
                    reverseSrRotate.TransformPoints(arrCP);
                    cp = arrCP[0];
                }
                return cp;
            }
        }

        protected override void ProcessPositionNormalized(int pPageRotation)
        {
            // Turns the offset vector by the page rotation: at 90 degrees (3,4) becomes (-4,3).
            // Only exact 90, 180 and 270 change it; other values leave the offset as is.
            if (pPageRotation > 0)
            {
                switch (pPageRotation)
                {
                    case 90:
                        this.m_pCaptionOffset = new PointF(-this.m_pCaptionOffset.Y, this.m_pCaptionOffset.X);
                        break;
                    case 180:
                        this.m_pCaptionOffset = new PointF(-this.m_pCaptionOffset.X, -this.m_pCaptionOffset.Y);
                        break;
                    case 270:
                        this.m_pCaptionOffset = new PointF(this.m_pCaptionOffset.Y, -this.m_pCaptionOffset.X);
                        break;
                    default:
                        break;
                }
            }
        }

        protected override void ProcessNormalize(int pOrginalRotation)
        {
            // Inverse of ProcessPositionNormalized: at 90 degrees (-4,3) becomes (3,4) again, so a
            // pair of calls with the same angle restores the offset.
            if (pOrginalRotation > 0)
            {
                switch (pOrginalRotation)
                {
                    case 90:
                        this.m_pCaptionOffset = new PointF(this.m_pCaptionOffset.Y, -this.m_pCaptionOffset.X);
                        break;
                    case 180:
                        this.m_pCaptionOffset = new PointF(-this.m_pCaptionOffset.X, -this.m_pCaptionOffset.Y);
                        break;
                    case 270:
                        this.m_pCaptionOffset = new PointF(-this.m_pCaptionOffset.Y, this.m_pCaptionOffset.X);
                        break;
                    default:
                        break;
                }
            }
        }

        protected override void CreateSelectableRegion(float pScale)
        {
            // The base builds the outline region first; this method then unions in cutout edges
            // and the caption, and a scale of zero or less adds nothing here.
            base.CreateSelectableRegion(pScale);

            if (pScale > 0f && this.m_aCutoutsFlattened != null)
            {
                // Add alternate path line selection regions.
                foreach (System.Collections.Generic.List<PointF> simplePath in this.m_aCutoutsFlattened)
                {
                    int pathSize = simplePath.Count;
                    // Paths with fewer than two points have no edge and are skipped.
                    if (pathSize > 1)
                    {
                        // Exterior to interior points.
                        for (int i = 1; i < pathSize; i++)
                            m_oSelectRegion.Union(GraphicUtil.GetSelectableRegionFromLine(simplePath[i - 1], simplePath[i], m_fBorderWidth, pScale));
                        // Last interior to first exterior point.
                        m_oSelectRegion.Union(GraphicUtil.GetSelectableRegionFromLine(simplePath[pathSize - 1], simplePath[0], m_fBorderWidth, pScale));
                    }
                }
            }

            if (pScale > 0)
            {
                // Make select region cover caption.
                if (this.m_oTextData != null)
                {
                    // The previous region is disposed before replacement because Region holds a
                    // native handle.
                    if (m_oTextRegion != null)
                        m_oTextRegion.Dispose();
                    m_oTextRegion = new Region();
                    m_oTextRegion.MakeEmpty();
                    // Each text command adds its own area to the empty region, giving the union of
                    // all caption glyph areas.
                    for (APDFTextCommand textCommand = m_oTextData.FirstCommand; textCommand != null; textCommand = textCommand.Next)
                        textCommand.Union(m_oTextRegion);

                    // Brings the caption region into the same space as the select region before
                    // the union.
                    this.ThroughTheAAMatrix(m_oTextRegion);

                    if (m_oSelectRegion != null)
                        m_oSelectRegion.Union(m_oTextRegion);
                }
            }
        }
        #endregion

        public override void MoveControlPointHandleBar(ControlPointHandleBar pHandleBar, PointF pPoint, bool pProcessSmooth)
        {
            // pPoint arrives in view space and is converted back through the matrix so it matches
            // the stored point coordinates.
            ControlPointData controlPointData = this.ControlPointData;
            PointF pConPt = this.BackThroughTheAAMatrix(pPoint);

            // The index of the handle's owning control point in ControlPoints selects the path and
            // point through GetPath; an unknown control point makes the method do nothing.
            int indexPath = controlPointData.ControlPoints.IndexOf(pHandleBar.Reference);
            if (indexPath >= 0)
            {
                // Need to rebuild measure for new control point to take effect.
                if (base.m_oMeasure == null)
                {
                    // Without a Measure, scaled values cannot be formatted, so one is cloned from
                    // the annotation and the appearance rebuilt before the edit.
                    this.Edit();
                    base.Measure = Measure.CloneFromAnnot(this);
                    this.Rebuild();
                }

                System.Collections.Generic.List<PolyPointItem> aCloned;
                int idxPt;
                this.GetPath(indexPath, out aCloned, out idxPt);
                if (aCloned != null && idxPt >= 0)
                {
                    controlPointData.AnchorPoint = pHandleBar.Reference;
                    PolyPointItem polyPointItem = aCloned[idxPt];
                    // Smoothing applies only when requested and the point is marked smooth;
                    // otherwise the two handles move independently.
                    bool lSmooth = (pProcessSmooth && polyPointItem.IsSmooth);

                    this.Edit();
                    switch (pHandleBar.Direction)
                    {
                        case ControlPointHandleBar.HandlerBarDirectionEnu.Prev:
                            polyPointItem.ControlPointPrev = pConPt;
                            if (lSmooth)
                                polyPointItem.ControlPointNext = GraphicUtil.GetLineIndent(polyPointItem.Point, pConPt, GraphicUtil.LineLength(polyPointItem.ControlPointNext, polyPointItem.Point));
                            break;

                        case ControlPointHandleBar.HandlerBarDirectionEnu.Next:
                            polyPointItem.ControlPointNext = pConPt;
                            if (lSmooth)
                                polyPointItem.ControlPointPrev = GraphicUtil.GetLineIndent(polyPointItem.Point, pConPt, GraphicUtil.LineLength(polyPointItem.ControlPointPrev, polyPointItem.Point));
                            break;
                    }

                    // Caption text is reformatted before Rebuild so the new appearance shows
                    // values for the edited curve.
                    this.ReformatMeasure();
                    this.Rebuild();
                }
            }
        }

        public override void MoveControlPoint(ControlPoint pControlPoint, PointF pPoint)
        {
            // Group scale handles keep the base behaviour, which scales the whole group rather
            // than this polygon alone.
            if (pControlPoint.Group && pControlPoint.BallType == ControlPoint.TypeEnum.Scale)
            {
                base.MoveControlPoint(pControlPoint, pPoint);
                return;
            }

            ControlPointHandleBar pHandleBar = pControlPoint as ControlPointHandleBar;
            if (pHandleBar != null)
            {
                // Handle bars are moved with smoothing on, so dragging one handle of a smooth
                // point also moves its partner.
                this.MoveControlPointHandleBar(pHandleBar, pPoint, true);
                return;
            }

            ControlPointData controlPointData = this.ControlPointData;
            PointF pConPt = this.BackThroughTheAAMatrix(pPoint);

            // The anchor is set before the lookup, so it changes even when the control point does
            // not belong to this annotation.
            controlPointData.AnchorPoint = pControlPoint;

            int indexPath = controlPointData.ControlPoints.IndexOf(pControlPoint);
            if (indexPath >= 0)
            {
                // Need to rebuild measure for new control point to take effect.
                if (base.m_oMeasure == null)
                {
                    this.Edit();
                    base.Measure = Measure.CloneFromAnnot(this);
                    this.Rebuild();
                }

                switch (pControlPoint.BallType)
                {
                    case ControlPoint.TypeEnum.Scale:
                        {
                            // The new box spans the opposite control point and the dragged point.
                            // With a current box (0,0,100,50) and a new box (10,0,50,50), offsets
                            // are 10 and 0 and scales are 0.5 and 1.
                            ControlPoint pBasisPt = this.GetOppositeControlPoint(pControlPoint);
                            PointF pOppPt = this.BackThroughTheAAMatrix(pBasisPt.PointF);
                            RectangleF rct = DradeZa.PDFTypes.Extended.PDFRectangle.GetRectangle(pOppPt, pConPt);

                            RectangleF box = this.BackThroughAAMatrixBox;
                            float offsetX = rct.X - box.X;
                            float offsetY = rct.Y - box.Y;
                            float scaleX = rct.Width / box.Width;
                            float scaleY = rct.Height / box.Height;
                            this.MoveToBoundingBox(box, offsetX, offsetY, scaleX, scaleY);
                        }
                        break;

                    case ControlPoint.TypeEnum.Ball:
                        {
                            System.Collections.Generic.List<PolyPointItem> aCloned;
                            int idxPt;
                            this.GetPath(indexPath, out aCloned, out idxPt);
                            if (aCloned != null && idxPt >= 0)
                            {
                                PolyPointItem polyPointItem = aCloned[idxPt];
                                // The point moves by the difference to the target: a point at
                                // (10,10) dragged to (12,15) is offset by (2,5), which moves its
                                // control points with it as far as PolyPointItem.Offset does so.
                                float offsetX = pConPt.X - polyPointItem.Point.X;
                                float offsetY = pConPt.Y - polyPointItem.Point.Y;

                                this.Edit();
                                polyPointItem.Offset(offsetX, offsetY);

                                this.ReformatMeasure();
                                this.Rebuild();
                            }
                        }
                        break;
                }
            }
        }

        public override void MoveTo(PointF pPoint, Boolean pMultiSelect, Boolean pMoveGroupCenter)
        {
            // Unlike the control point methods, Edit is called before the Measure check, and the
            // Measure is cloned without a separate rebuild.
            this.Edit();

            if (base.m_oMeasure == null)
                base.Measure = Measure.CloneFromAnnot(this);

            // pPoint is the new top-left of m_rRectBox; points move by pPoint minus the box
            // corner. A box at (20,30) moved to (25,10) gives offsets (-5,20), and each point
            // shifts by (5,-20).
            float offsetX = m_rRectBox.X - pPoint.X;
            float offsetY = m_rRectBox.Y - pPoint.Y;

            // The group center moves only when asked and when this annotation is a grouped parent;
            // the non-short-circuit & evaluates both sides.
            if (pMoveGroupCenter & base.IsGroupedParent)
                base.m_pGroupCenter = new PointF(base.m_pGroupCenter.X - offsetX, base.m_pGroupCenter.Y - offsetY);

            foreach (PolyPointItem polyPointItem in m_oPoints)
                polyPointItem.Offset(-offsetX, -offsetY);

            // Cutouts move by the same amount so holes stay aligned with the outline.
            if (this.m_aCutouts != null)
                foreach (System.Collections.Generic.List<PolyPointItem> aAlt in this.m_aCutouts)
                    foreach (PolyPointItem polyPointItem in aAlt)
                        polyPointItem.Offset(-offsetX, -offsetY);

            this.ReformatMeasure();
            this.Rebuild();
        }

        public override void MoveToBoundingBox(RectangleF pGroupBox, float pOffsetX, float pOffsetY, float pScaleX, float pScaleY)
        {
            this.Edit();

            if (base.m_oMeasure == null)
                base.Measure = Measure.CloneFromAnnot(this);

            // The same group box transform is applied to the outline and to each cutout so their
            // relative positions are kept.
            AnnotationPolyBase.MoveToBoundingBox(pGroupBox, pOffsetX, pOffsetY, pScaleX, pScaleY, m_oPoints);

            if (this.m_aCutouts != null)
                foreach (System.Collections.Generic.List<PolyPointItem> aAlt in this.m_aCutouts)
                    AnnotationPolyBase.MoveToBoundingBox(pGroupBox, pOffsetX, pOffsetY, pScaleX, pScaleY, aAlt);

            this.ReformatMeasure();
            this.Rebuild();
        }

        #region Measurement

        public float GetArea()
        {
            PointF pCentroid;
            // Unscaled area in point coordinates; the centroid is computed and discarded.
            return this.GetArea(out pCentroid);
        }

        public float GetArea(out PointF pCentroid)
        {
            // Outer area and centroid come first; cutouts then subtract their areas and their
            // area-weighted centroids.
            float area = GraphicUtil.GetArea(m_oPoints, out pCentroid);

            if (this.m_aCutouts != null)
            {
                // Centroid of the shape with holes is the area-weighted difference. Outer area 100
                // at (5,5) with a cutout of area 20 at (2,2): dX = 500 - 40 = 460, area = 80, so X
                // = 5.75.
                double dX = area * pCentroid.X;
                double dY = area * pCentroid.Y;

                PointF pAltCentroid;
                float altArea;
                foreach (System.Collections.Generic.List<PolyPointItem> polyAlt in this.m_aCutouts)
                {
                    altArea = GraphicUtil.GetArea(polyAlt, out pAltCentroid);
                    dX -= pAltCentroid.X * altArea;
                    dY -= pAltCentroid.Y * altArea;
                    area -= altArea;
                }

                pCentroid.X = (float)(dX / area);
                pCentroid.Y = (float)(dY / area);
            }

            return area;
        }

        public float GetAreaScaled()
        {
            PointF pCentroid;
            return this.GetAreaScaled(out pCentroid);
        }

        public float GetAreaScaled(out PointF pCentroid)
        {
            // Without a Measure the area is 0 and the centroid stays empty.
            pCentroid = PointF.Empty;
            if (Measure == null)
                return 0.0f;

            PointF center = PointF.Empty;
            // The centroid returned comes from the outer path only; cutouts reduce the scaled area
            // but not this centroid, and the same center variable is passed by reference to every
            // call.
            float area = GraphicUtil.GetAreaScaled(m_oPoints, this.Measure, Rotation, ref center, out pCentroid);
            if (this.m_aCutouts != null)
            {
                PointF pAltCentroid;
                float altArea;
                foreach (System.Collections.Generic.List<PolyPointItem> polyAlt in this.m_aCutouts)
                {
                    altArea = GraphicUtil.GetAreaScaled(polyAlt, this.Measure, Rotation, ref center, out pAltCentroid);
                    area -= altArea;
                }
            }
            return area;
        }

        // Perimeter
        public float GetPerimeter()
        {
            // Cutout edges count toward the perimeter: an outline of length 40 with a cutout of
            // length 12 gives 52.
            float distance = GraphicUtil.GetLength(m_oPoints, true);
            if (this.m_aCutouts != null)
                foreach (System.Collections.Generic.List<PolyPointItem> polyAlt in this.m_aCutouts)
                    distance += GraphicUtil.GetLength(polyAlt, true);
            return distance;
        }

        public float GetPerimeterScaled()
        {
            // Without a Measure the scaled perimeter is 0 even when points exist.
            if (this.Measure == null)
                return 0.0f;

            float distance = GraphicUtil.GetLengthScaled(m_oPoints, true, this.Measure);
            if (this.m_aCutouts != null)
                foreach (System.Collections.Generic.List<PolyPointItem> polyAlt in this.m_aCutouts)
                    distance += GraphicUtil.GetLengthScaled(polyAlt, true, this.Measure);
            return distance;
        }

        public float GetVolumeScaled()
        {
            if (this.Measure == null)
                return 0.0f;

            float areaScaled = this.GetAreaScaled();
            float heightScaled;
            // Depth is converted into the measure's target unit with the first entry of the depth
            // unit chain. Depth 2 with target conversion 12 and depth conversion 1 gives 24; a
            // scaled area of 10 then gives a volume of 240.
            if (m_oDepthUnit != null)
                heightScaled = (float)m_fDepth * (m_oMeasure.TargetUnitConversion / (float)m_oDepthUnit[0].Conversion);
            else
                heightScaled = (float)m_fDepth;
            return (float)(areaScaled * heightScaled);
        }

        public float GetWallAreaScaled()
        {
            if (this.Measure == null)
                return 0.0f;

            float heightScaled;
            // Wall area is the scaled perimeter times the same converted depth, so a depth of zero
            // yields zero.
            if (m_oDepthUnit != null)
                heightScaled = (float)m_fDepth * (m_oMeasure.TargetUnitConversion / (float)m_oDepthUnit[0].Conversion);
            else
                heightScaled = (float)m_fDepth;
            return (float)(this.GetPerimeterScaled() * heightScaled);
        }

        #endregion

        #region Special Property & Methods

        #region Rebuild and Reformat

        protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
        {
            // This class's own keys are read before base.ParseData; intent, caption text data,
            // centroid and select region come after it, because they depend on the base having
            // loaded points, IT and appearance content.
            PDFNumber pDepth = m_oDoc.ResolveObject(m_oDict[KEY_DEPTH]) as PDFNumber;
            if (pDepth != null)
                this.m_fDepth = (float)pDepth.ValueFloat;
            else
                this.m_fDepth = 0.0f;


            // Without a DepthUnit array, depth is later used as a plain number in the measure's
            // units.
            PDFArray pDepthUnit = m_oDoc.ResolveObject(m_oDict[KEY_DEPTHUNIT]) as PDFArray;
            if (pDepthUnit != null)
                 this.m_oDepthUnit = new NumberFormatChain(m_oDoc, pDepthUnit);
            else
                 this.m_oDepthUnit = null;

            PDFObject pDS = m_oDict["DS"];
            // A missing DS falls back to the centered Helvetica red style so the caption still has
            // a font and color.
            if (pDS != null)
                this.m_sDefaultStyle = new PDFTextString(pDS as PDFString).Value;
            else
                // Appearance Stream (DS) Example.
                // font: Helvetica,sans-serif 12.0pt; text-align:left; color:#ff0000
                // font: 'Lucida Handwriting',fantasy 12.0pt; text-align:left; color:#ff0000
                this.m_sDefaultStyle = @"font: Helvetica,sans-serif 12.0pt; text-align:center; color:#ff0000";

            // Missing Cap, CapEx and Centroid entries all default to false.
            PDFBool pCap = m_oDoc.ResolveObject(m_oDict["Cap"]) as PDFBool;
            if (pCap != null)
                this.m_bCaption = pCap.Value;
            else
                this.m_bCaption = false;

            // Caption Ex
            PDFBool pCapEx = m_oDoc.ResolveObject(m_oDict["CapEx"]) as PDFBool;
            if (pCapEx != null)
                this.m_bCaptionEx = pCapEx.Value;
            else
                this.m_bCaptionEx = false;

            // Caption Offset
            PDFArray pCO = m_oDoc.ResolveObject(m_oDict["CO"]) as PDFArray;
            float fOffsetX, fOffsetY;
            // Only the first two entries of CO are read, as X and Y; a missing CO gives an empty
            // offset.
            if (pCO != null)
            {
                fOffsetX = (pCO[0] as PDFNumber).ValueFloat;
                fOffsetY = (pCO[1] as PDFNumber).ValueFloat;
                this.m_pCaptionOffset = new PointF(fOffsetX, fOffsetY);
            }
            else
            {
                this.m_pCaptionOffset = PointF.Empty;
            }

            // Caption Rotation
            PDFNumber pCR = m_oDoc.ResolveObject(m_oDict[KEY_CR]) as PDFNumber;
            // Without a CR entry, the caption rotation is CR_NOROTATION and RebuildData leaves the
            // rotation matrix step out.
            if (pCR != null)
                m_fCaptionRotation = (float)pCR.ValueFloat;
            else
                m_fCaptionRotation = CR_NOROTATION;

            // 2D Center
            PDFBool pCenterTri = m_oDoc.ResolveObject(m_oDict["Centroid"]) as PDFBool;
            if (pCenterTri != null)
                this.m_bShowCentroid = pCenterTri.Value;
            else
                this.m_bShowCentroid = false;

            // Alternate Paths (Cutout)
            PDFArray pCutouts = m_oDoc.ResolveObject(m_oDict["Cutouts"]) as PDFArray;
            // Cutouts is an array of flat x,y arrays; CutoutsCurves, when present, is a parallel
            // array of five-number groups: point index, previous control x and y, next control x
            // and y, the layout RebuildData writes.
            if (pCutouts != null)
            {
                PDFArray pCutoutsCurves = m_oDoc.ResolveObject(m_oDict["CutoutsCurves"]) as PDFArray;
                bool hasCutoutCurves = (pCutoutsCurves != null);

                this.m_aCutoutsFlattened = new System.Collections.Generic.List<System.Collections.Generic.List<PointF>>();
                this.m_aCutouts = new System.Collections.Generic.List<System.Collections.Generic.List<PolyPointItem>>();
                for (int kIdx = 0; kIdx < pCutouts.Length; kIdx++)
                {
                    System.Collections.Generic.List<PolyPointItem> simplePath = new System.Collections.Generic.List<PolyPointItem>();

                    PDFArray pCutout = m_oDoc.ResolveObject(pCutouts[kIdx]) as PDFArray;
                    PDFArray pCutoutCurves = null;
                    // Curves are matched to cutouts by position; a shorter CutoutsCurves array
                    // leaves the later cutouts without curves.
                    if (hasCutoutCurves && kIdx < pCutoutsCurves.Length)
                        pCutoutCurves = m_oDoc.ResolveObject(pCutoutsCurves[kIdx]) as PDFArray;

                    // With curves, the flattened path comes from FlattenCurve after control points
                    // are set; without, the raw points are used directly.
                    bool processCurves = (pCutoutCurves != null && pCutoutCurves.Length > 0);

                    System.Collections.Generic.List<PointF> newPath = null;
                    if (!processCurves)
                        newPath = new System.Collections.Generic.List<PointF>();

                    if (pCutout != null)
                    {
                        // Points are read in x,y pairs and a trailing odd number is ignored:
                        // [0,0,10,0,10,10] gives three points.
                        for (int i = 0; i < pCutout.Length - 1; i += 2)
                        {
                            float lX = (pCutout[i] as PDFNumber).ValueFloat;
                            float lY = (pCutout[i + 1] as PDFNumber).ValueFloat;
                            var lPt = new PointF(lX, lY);
                            simplePath.Add(new PolyPointItem(lPt));

                            if (!processCurves)
                                newPath.Add(lPt);
                        }
                    }

                    // This should never happen. Cutouts should always have cutouts curves.
                    // But if they don't, we still have a mechanism for generating one. 
                    if (processCurves)
                    {
                        for (int i = 0; i + 4 < pCutoutCurves.Length; i += 5)
                        {
                            int ptIdx = (pCutoutCurves[i] as PDFNumber).ValueInt;
                            // Groups naming a point index outside the cutout are skipped rather
                            // than failing.
                            if (ptIdx < 0 || ptIdx >= simplePath.Count)
                                continue;
                            float cpAX = (pCutoutCurves[i + 1] as PDFNumber).ValueFloat;
                            float cpAY = (pCutoutCurves[i + 2] as PDFNumber).ValueFloat;
                            float cpBX = (pCutoutCurves[i + 3] as PDFNumber).ValueFloat;
                            float cpBY = (pCutoutCurves[i + 4] as PDFNumber).ValueFloat;

                            // Control Points are Optional.
                            PolyPointItem pt = simplePath[ptIdx];
                            pt.SetControlPoints(new PointF(cpAX, cpAY), new PointF(cpBX, cpBY));
                        }
                        // IsClosed decides whether the flattened path includes the closing
                        // segment.
                        newPath = GraphicUtil.FlattenCurve(simplePath, GraphicUtil.CurveToleranceQualityEnu.Low, IsClosed);
                    }

                    this.m_aCutouts.Add(simplePath);
                    // The flattened copy is moved through the matrix into selection space; the
                    // editable points stay untouched.
                    this.ThroughTheAAMatrix(newPath);
                    this.m_aCutoutsFlattened.Add(newPath);
                }
            }
            else
            {
                this.m_aCutouts = null;
                this.m_aCutoutsFlattened = null;
            }

            base.ParseData(pBuildStreams, pApplyUserUnitScale);

            if (m_sIT != null)
            {
                // IT values other than the two known names leave the intent as it was; a missing
                // IT defaults to area intent and is written back by RebuildData.
                switch (m_sIT)
                {
                    case KEY_POLYGONDIMENSION: this.m_eMeasureIntent = PolygonMeasureIntentEnum.MeasureArea; break;
                    case KEY_VOLUMEDIMENSION: this.m_eMeasureIntent = PolygonMeasureIntentEnum.MeasureVolume; break;
                }
            }
            else
            {
                m_sIT = KEY_POLYGONDIMENSION;
                this.m_eMeasureIntent = PolygonMeasureIntentEnum.MeasureArea;
            }

            var aContent = m_oAP.m_poContent;
            // Caption text data is built from the appearance content, so it reflects the
            // appearance as loaded rather than the current Contents.
            if (this.m_bCaption && aContent != null)
            {
                this.m_oTextData = new PDFTextData(null, PDFTextData.TextDataModeEnum.Generic);
                aContent.GenerateTextData(this.m_oTextData);
                this.m_oTextData.BuildData();
            }
            else
            {
                this.m_oTextData = null;
            }

            // This centroid is unscaled; ReformatMeasure later overwrites it with the one from
            // GetAreaScaled.
            if (this.m_bShowCentroid)
                this.GetArea(out this.m_pCentroid);

            // Run last so the select region includes the caption text data built just above.
            this.CreateSelectableRegion(m_fCachedSelectRegionScale);
        }

        public override AnnotationPropertyEnu SupportedProperties
        {
            get
            {
                // Properties the editor may change on this annotation; each one named here is
                // enabled for it.
                return AnnotationPropertyEnu.Color
                    | AnnotationPropertyEnu.ColorFill
                    | AnnotationPropertyEnu.Opacity
                    | AnnotationPropertyEnu.OpacityFill
                    | AnnotationPropertyEnu.LineWidth
                    | AnnotationPropertyEnu.LineStyle
                    | AnnotationPropertyEnu.ShowCaption
                    | AnnotationPropertyEnu.Font
                    | AnnotationPropertyEnu.Rotation
                    | AnnotationPropertyEnu.ColorFont
                    | AnnotationPropertyEnu.LayoutLocation
                    | AnnotationPropertyEnu.LayoutSize
                    | AnnotationPropertyEnu.Mirror
                    | AnnotationPropertyEnu.FontSize
                    | AnnotationPropertyEnu.Label
                    | AnnotationPropertyEnu.HatchPattern
                    | AnnotationPropertyEnu.ShowAllMeasurements
                    | AnnotationPropertyEnu.BlendMode;
            }
        }

        /// <summary>
        /// Always on, so caption fonts are embedded in the appearance.
        /// </summary>
        protected override bool RichTextEmbedFonts { get { return true; } }

        /// <summary>
        /// Always on; RebuildData centers the caption rectangle on CaptionPosition and relies on
        /// centered text.
        /// </summary>
        public override bool RichTextForceCenterJustify { get { return true; } }

        protected override string RichTextDefaultStyle
        {
            get
            {
                return this.m_sDefaultStyle;
            }
        }

        public PolygonMeasureIntentEnum MeasureIntent
        {
            get
            {
                return this.m_eMeasureIntent;
            }
            set
            {
                // Only the two known intents update m_sIT; ReformatMeasure is not called, so
                // Contents keeps the old layout until it runs.
                this.m_eMeasureIntent = value;
                switch (this.m_eMeasureIntent)
                {
                    case PolygonMeasureIntentEnum.MeasureArea:
                        m_sIT = KEY_POLYGONDIMENSION;
                        break;

                    case PolygonMeasureIntentEnum.MeasureVolume:
                        m_sIT = KEY_VOLUMEDIMENSION;
                        break;
                }
            }
        }

        public override bool IsMeasure
        {
            get
            {
                return true;
            }
        }

        public override bool SupportsDepth
        {
            get
            {
                return true;
            }
        }

        protected override int ExpectedNumberOfContentsLines
        {
            get
            {
                // Reads IT from the dictionary rather than m_sIT. With CaptionEx on: area intent
                // gives 2 lines, or 4 with a positive depth; volume intent gives 4; any other IT
                // gives 1. These counts match the lines ReformatMeasure builds.
                if (m_bCaptionEx)
                {
                    PDFName pIT = m_oDoc.ResolveObject(m_oDict["IT"]) as PDFName;
                    if (pIT != null)
                    {
                        switch (pIT.Value)
                        {
                            case KEY_POLYGONDIMENSION:
                                if (m_fDepth > 0.0f)
                                    return 4;
                                break;

                            case KEY_VOLUMEDIMENSION:
                                return 4;

                            default:
                                return 1;
                        }
                        return 2;
                    }
                }
                return 1;
            }
        }

        public override void ReformatMeasure()
        {
            // No Measure or no points leaves Contents unchanged.
            if (m_oMeasure == null)
                return;

            if (m_oPoints.Count > 0)
            {
                PointF pPoint = m_oPoints[0].Point;
                // The viewport measure is chosen from the first point before any scaled value is
                // computed.
                this.UpdateViewportMeasure(pPoint);

                // Build the Text for Caption
                StringBuilder sb = new StringBuilder();

                // Lines are separated by '\r', which the caption renderer treats as line breaks.
                if (m_bCaptionEx)
                {
                    sb.Append(Resources.StrPerimeterFirstLetter + " = ");
                    sb.Append(m_oMeasure.FormatDistanceScaled(this.GetPerimeterScaled()));
                    sb.Append('\r');
                }
                // This call also replaces m_pCentroid with the centroid of the outer path used for
                // caption placement.
                float packedSurface = this.GetAreaScaled(out this.m_pCentroid); // Sets centroid, reports packed surface as base area.

                float packedDepth;
                // Same depth conversion as GetVolumeScaled, repeated here so the caption and the
                // volume method agree.
                if (m_oDepthUnit != null)
                    packedDepth = (float)m_fDepth * (m_oMeasure.TargetUnitConversion / (float)m_oDepthUnit[0].Conversion);
                else
                    packedDepth = (float)m_fDepth;

                switch (m_eMeasureIntent)
                {
                    case PolygonMeasureIntentEnum.MeasureArea:
                        {
                            // Area intent with CaptionEx lists perimeter, then wall area and
                            // volume only when depth is positive, then the labelled area; without
                            // CaptionEx only the area value is written.
                            if (m_bCaptionEx)
                            {
                                if (packedDepth > 0.0f)
                                {
                                    sb.Append(Resources.StrWallAreaFirstLetters + " = ");
                                    sb.Append(m_oMeasure.FormatAreaScaled(this.GetPerimeterScaled(), packedDepth));
                                    sb.Append('\r');

                                    sb.Append(Resources.StrVolumeFirstLetter + " = ");
                                    sb.Append(m_oMeasure.FormatVolumeScaled(packedSurface, packedDepth));
                                    sb.Append('\r');
                                }

                                sb.Append(Resources.StrAreaFirstLetter + " = ");
                            }
                            sb.Append(m_oMeasure.FormatAreaScaled(packedSurface));
                        }
                        break;

                    case PolygonMeasureIntentEnum.MeasureVolume:
                        {
                            // Volume intent with CaptionEx lists perimeter, area, wall area and
                            // the labelled volume; without CaptionEx only the volume value is
                            // written.
                            if (m_bCaptionEx)
                            {
                                sb.Append(Resources.StrAreaFirstLetter + " = ");
                                sb.Append(m_oMeasure.FormatAreaScaled(packedSurface));
                                sb.Append('\r');

                                sb.Append(Resources.StrWallAreaFirstLetters + " = ");
                                sb.Append(m_oMeasure.FormatAreaScaled(this.GetPerimeterScaled(), packedDepth));
                                sb.Append('\r');

                                sb.Append(Resources.StrVolumeFirstLetter + " = ");
                            }

                            sb.Append(m_oMeasure.FormatVolumeScaled(packedSurface, packedDepth));
                        }
                        break;
                }
                // Setting Contents feeds the rich text that RebuildData draws as the caption.
                this.Contents = sb.ToString();
            }
        }

        #endregion

        #region Rebuild

        protected override void RebuildData()
        {
            // Each optional entry below is written only when it holds a non-default value and
            // removed otherwise, so stale values from an earlier state do not remain.
            m_oDict["Subtype"] = new PDFName("Polygon", false);

            // Measure Intent
            m_oDict.Remove(KEY_MIT);
            // KEY_MIT is always removed; IT is written only for a non-empty m_sIT.
            if (m_sIT != null && m_sIT.Length > 0)
                m_oDict["IT"] = new PDFName(m_sIT, false);
            else
                m_oDict.Remove("IT");

            // Depth
            if (PDFNumber.Compare(m_fDepth, 0.0f) != 0)
                m_oDict[KEY_DEPTH] = new PDFNumber(m_fDepth);
            else
                m_oDict.Remove(KEY_DEPTH);

            // Depth Unit
            if (m_oDepthUnit != null)
                m_oDict[KEY_DEPTHUNIT] = m_oDepthUnit.CloneToPDFObject();
            else
                m_oDict.Remove(KEY_DEPTHUNIT);

            // False flags are removed rather than written, and ParseData reads a missing flag as
            // false, so both forms load the same.
            if (this.m_bCaption)
                m_oDict["Cap"] = new PDFBool(this.m_bCaption);
            else
                m_oDict.Remove("Cap");

            if (this.m_bCaptionEx)
                m_oDict["CapEx"] = new PDFBool(this.m_bCaptionEx);
            else
                m_oDict.Remove("CapEx");

            if (this.m_bShowCentroid)
                m_oDict["Centroid"] = new PDFBool(this.m_bShowCentroid);
            else
                m_oDict.Remove("Centroid");

            // An empty offset is removed; ParseData reads a missing CO as an empty offset.
            if (!this.m_pCaptionOffset.IsEmpty)
            {
                // Center offset
                PDFArray pCO = new PDFArray();
                pCO.Add(this.m_pCaptionOffset.X);
                pCO.Add(this.m_pCaptionOffset.Y);
                m_oDict["CO"] = pCO;
            }
            else
            {
                m_oDict.Remove("CO");
            }

            if (m_fCaptionRotation != CR_NOROTATION)
            {
                PDFNumber pCR = new PDFNumber(m_fCaptionRotation);
                m_oDict[KEY_CR] = pCR;
            }
            else
            {
                m_oDict.Remove(KEY_CR);
            }

            // Each cutout adds a curve array, even an empty one, so curve arrays keep the same
            // positions as Cutouts; CutoutsCurves is written only when some point has a control
            // point.
            if (this.m_aCutouts != null)
            { 
                PDFArray pCutouts = new PDFArray();
                PDFArray pCutoutCurves = new PDFArray();
                bool lHasCutoutCurves = false;
                foreach (System.Collections.Generic.List<PolyPointItem> simplePath in this.m_aCutouts)
                {
                    PDFArray pCutout = new PDFArray();
                    PDFArray pCutoutCurve = new PDFArray();
                    for (int i = 0; i < simplePath.Count; i++)
                    {
                        PolyPointItem pt = simplePath[i];
                        pCutout.Add(new PDFNumber(pt.Point.X));
                        pCutout.Add(new PDFNumber(pt.Point.Y));

                        // A point with only one control point still writes both; the other
                        // handle's stored value is written as it stands.
                        if (pt.HasControlPointNext || pt.HasControlPointPrev)
                        {
                            lHasCutoutCurves = true;
                            pCutoutCurve.Add(i);
                            pCutoutCurve.Add(pt.ControlPointPrev.X);
                            pCutoutCurve.Add(pt.ControlPointPrev.Y);
                            pCutoutCurve.Add(pt.ControlPointNext.X);
                            pCutoutCurve.Add(pt.ControlPointNext.Y);
                        }
                    }
                    pCutouts.Add(pCutout);
                    pCutoutCurves.Add(pCutoutCurve);
                }
                m_oDict["Cutouts"] = pCutouts;
                if (lHasCutoutCurves)
                    m_oDict["CutoutsCurves"] = pCutoutCurves;
                else
                    m_oDict.Remove("CutoutsCurves");
            }
            else
            {
                m_oDict.Remove("Cutouts");
                m_oDict.Remove("CutoutsCurves");
            }

            // The default style is taken from the current rich text so DS follows font and color
            // changes; no rich text removes DS.
            this.ValidateRichTextForRebuild();
            if (m_oRichText != null)
                this.m_sDefaultStyle = m_oRichText.GetDefaultStyle();
            else
                this.m_sDefaultStyle = null;

            if (this.m_sDefaultStyle != null && this.m_sDefaultStyle.Length > 0)
            {
                PDFTextString pDS = new PDFTextString(this.m_sDefaultStyle);
                m_oDict["DS"] = pDS.Encode();
            }
            else
            {
                m_oDict.Remove("DS");
            }

            PDFGraphics.PDFContentBuilder ctBuilder = new PDFGraphics.PDFContentBuilder();

            FormObject pFm;
            FormObject ptPattern;
            Boolean lNewForm, lNewPattern;

            Boolean lHasBlendMode = this.m_eBlendMode != Utilities.Redline.BlendModeEnum.Normal;

            // Supplies the appearance form and pattern form, and reports whether each was newly
            // created, for SetRebuildContents.
            this.GetRebuildForms(lHasBlendMode, out pFm, out ptPattern, out lNewForm, out lNewPattern);

            ctBuilder = new PDFGraphics.PDFContentBuilder();

            // Opacity Property
            if (m_fOpacity != 1.0f || m_fOpacityFill != 1.0f)
            {
                // Partial opacity uses the named state BBGS; fully opaque annotations remove an
                // older BBGS resource instead.
                PDFGraphics.PDFExtendedGraphicsState pMyGraphicsState = this.ApplyExtendedGraphicsState(pFm);
                pMyGraphicsState.AlphaFill = m_fOpacityFill;
                pMyGraphicsState.AlphaStroke = m_fOpacity;
                ctBuilder.SetGraphicsState("BBGS");
            }
            else
            {
                PDFDictionary pGS = pFm.FindResourceInMap(RES_KEY_EXTGSTATE, "BBGS") as PDFDictionary;
                if (pGS != null)
                    pFm.SetResourceInMap(RES_KEY_EXTGSTATE, "BBGS", (PDFXRefPtr)null);
            }

            // Line Color
            ctBuilder.SetStrokeRGB(m_oColor);

            // The border width also scales the centroid cross and pads the final bounding box.
            ctBuilder.SetLineWidth(m_fBorderWidth);

            // Dash
            if (m_eBorderStyle == BorderStyleEnu.Dashed)
                ctBuilder.SetDashPattern(this.m_fBorderPatternUnscaled, 0f);

            // Filling happens only with a hatch pattern or a non-transparent interior color;
            // otherwise the outline is only stroked.
            Boolean lFillAllowed = false;

            // Hatch Pattern
            if (HasHatchPattern)
            {
                // The hatch tiling cell is rebuilt when flagged, otherwise the existing reference
                // is kept, with the page rotation added to the annotation rotation in both cases.
                if (this.RebuildHatch)
                {
                    TilingCellBuilder tilingCell = this.RetrieveRebuildFormResource(pFm, KEY_PATTERN_RESOURCE);
                    this.m_oHatchRef = ((DocObject)tilingCell).GenerateReference();
                    m_oHatch.ApplyHatchPattern(tilingCell, m_oHatchColor, m_oInteriorColor, m_fRotation + m_oPage.Rotate, m_fHatchScale);
                }
                else
                    this.EnsureRebuildFormResource(pFm, this.m_oHatchRef, KEY_PATTERN_RESOURCE, (m_fRotation + m_oPage.Rotate), m_fHatchScale);

                // note fill and stroke cs to PCS when doing closed polys
                ctBuilder.SetFillColorSpace(DradeZa.PDFGraphics.PDFContentBuilder.ColorSpaceEnu.Pattern);
                ctBuilder.SetFillColor(KEY_PATTERN_RESOURCE);
                lFillAllowed = true;
            }
            else
            {
                // If there's no hatch pattern, clean the pattern resource, if it exists
                this.RemoveRebuildFormResource(pFm, KEY_PATTERN_RESOURCE);

                // Fill RGB, if possible.
                if (!IsColorTransparent(m_oInteriorColor))
                {
                    ctBuilder.SetFillRGB(m_oInteriorColor);
                    lFillAllowed = true;
                }
            }

            if (IsCloudy)
            {
                // The cloud border is drawn from the flattened outline only; cutouts and the
                // centroid cross are not drawn in this mode.
                System.Collections.Generic.List<PointF> flatPoints = GraphicUtil.FlattenCurve(m_oPoints, GraphicUtil.CurveToleranceQualityEnu.Low);
                if (flatPoints != null)
                    this.GenerateCloudEffect(ctBuilder, flatPoints.ToArray(), m_fBorderEffectIntensity, m_bBorderEffectInverted, m_oInteriorColor, false, lFillAllowed);

                // Control points extend the bounding box so curved parts of the outline are not
                // clipped.
                foreach (PolyPointItem pt in m_oPoints)
                {
                    if (pt.HasControlPointPrev)
                        ctBuilder.ExtendBoundingBox(pt.ControlPointPrev);

                    if (pt.HasControlPointNext)
                        ctBuilder.ExtendBoundingBox(pt.ControlPointNext);
                }
            }
            else
            { 
                // Each segment becomes a cubic curve when either end has a handle, with the
                // endpoint itself standing in for a missing handle, and a straight line when
                // neither has one.
                if (m_oPoints.Count > 1)
                {
                    PolyPointItem prevPt = m_oPoints[0];
                    ctBuilder.MoveTo(prevPt.Point);
                    for (int i = 1; i < m_oPoints.Count; i++)
                    {
                        PolyPointItem currPt = m_oPoints[i];
                        if (prevPt.HasControlPointNext && currPt.HasControlPointPrev)
                            ctBuilder.CurveTo(prevPt.ControlPointNext, currPt.ControlPointPrev, currPt.Point);
                        else if (!prevPt.HasControlPointNext && currPt.HasControlPointPrev)
                            ctBuilder.CurveTo(prevPt.Point, currPt.ControlPointPrev, currPt.Point);
                        else if (prevPt.HasControlPointNext && !currPt.HasControlPointPrev)
                            ctBuilder.CurveTo(prevPt.ControlPointNext, currPt.Point, currPt.Point);
                        else
                            ctBuilder.LineTo(currPt.Point);
                        prevPt = currPt;
                    }

                    // The closing segment uses the same rule; a straight closing edge is left to
                    // the close operator used when painting.
                    PolyPointItem firstPt = m_oPoints[0];
                    if (firstPt.HasControlPointPrev)
                    {
                        if (prevPt.HasControlPointNext)
                            ctBuilder.CurveTo(prevPt.ControlPointNext, firstPt.ControlPointPrev, firstPt.Point);
                        else
                            ctBuilder.CurveTo(prevPt.Point, firstPt.ControlPointPrev, firstPt.Point);
                    }
                    else if (prevPt.HasControlPointNext)
                    {
                        ctBuilder.CurveTo(prevPt.ControlPointNext, firstPt.Point, firstPt.Point);
                    }
                }
                // Each cutout becomes its own subpath; ClosePath before MoveTo closes the previous
                // subpath, and empty cutouts are skipped.
                if (this.m_aCutouts != null)
                {
                    foreach (System.Collections.Generic.List<PolyPointItem> altPath in this.m_aCutouts)
                    {
                        if (altPath.Count == 0)
                            continue;
                        ctBuilder.ClosePath();

                        PolyPointItem prevPt = altPath[0];
                        ctBuilder.MoveTo(prevPt.Point);
                        for (int i = 1; i < altPath.Count; i++)
                        {
                            PolyPointItem currPt = altPath[i];
                            if (prevPt.HasControlPointNext && currPt.HasControlPointPrev)
                                ctBuilder.CurveTo(prevPt.ControlPointNext, currPt.ControlPointPrev, currPt.Point);
                            else if (!prevPt.HasControlPointNext && currPt.HasControlPointPrev)
                                ctBuilder.CurveTo(prevPt.Point, currPt.ControlPointPrev, currPt.Point);
                            else if (prevPt.HasControlPointNext && !currPt.HasControlPointPrev)
                                ctBuilder.CurveTo(prevPt.ControlPointNext, currPt.Point, currPt.Point);
                            else
                                ctBuilder.LineTo(currPt.Point);
                            prevPt = currPt;
                        }

                        PolyPointItem firstPt = altPath[0];
                        if (firstPt.HasControlPointPrev)
                        {
                            if (prevPt.HasControlPointNext)
                                ctBuilder.CurveTo(prevPt.ControlPointNext, firstPt.ControlPointPrev, firstPt.Point);
                            else
                                ctBuilder.CurveTo(prevPt.Point, firstPt.ControlPointPrev, firstPt.Point);
                        }
                        else if (prevPt.HasControlPointNext)
                        {
                            ctBuilder.CurveTo(prevPt.ControlPointNext, firstPt.Point, firstPt.Point);
                        }
                    }
                }

                // With no border, the path is only filled and only when filling is allowed,
                // otherwise nothing is painted; the odd-even rule whenever a cutout list exists
                // leaves holes unfilled.
                if( m_fBorderWidth == 0.0f )
                {
                    if (lFillAllowed)
                    {
                        ctBuilder.ClosePath();
                        if (this.m_aCutouts != null)
                            ctBuilder.FillOddEven();
                        else
                            ctBuilder.Fill();
                    }
                }
                else if (lFillAllowed)
                {
                    if (this.m_aCutouts != null)
                        ctBuilder.CloseFillOddEvenStroke();
                    else
                        ctBuilder.CloseFillStroke();
                }
                else
                {
                    ctBuilder.CloseStroke(); 
                }

                // The cross arms extend three border widths from the centroid: a border of 1 gives
                // ±3 in each axis, and a border of 0 gives a cross of zero size.
                if (m_bShowCentroid)
                {
                    // Draw X on Center of Gravity
                    float yt = m_fBorderWidth * 3f;
                    ctBuilder.MoveTo(m_pCentroid.X - yt, m_pCentroid.Y - yt);
                    ctBuilder.LineTo(m_pCentroid.X + yt, m_pCentroid.Y + yt);
                    ctBuilder.MoveTo(m_pCentroid.X - yt, m_pCentroid.Y + yt);
                    ctBuilder.LineTo(m_pCentroid.X + yt, m_pCentroid.Y - yt);
                    ctBuilder.Stroke();
                }
            }

            // Caption(Text) Property
            PCBRTRenderer textRenderer = null;
            SizeF szt = SizeF.Empty;
            // The caption is drawn only when the rich text has entries and Caption is on; the
            // unbounded box and line-returns-only wrapping keep each '\r' line from
            // ReformatMeasure on its own row.
            if (m_oRichText.Count > 0 && m_bCaption)
            {
                RectangleF boundingBox = new RectangleF(float.MinValue, float.MinValue, float.MaxValue, float.MaxValue);
                textRenderer = new PCBRTRenderer(m_oRichText, boundingBox, ctBuilder, ARTRenderer.DisplayModeEnu.LeaderLine);
                szt = textRenderer.GetPreferredSize(PCBRTRenderer.WordWrapModeEnu.LineReturnsOnly);
            }

            // Dash
            if (m_eBorderStyle == BorderStyleEnu.Dashed)
                ctBuilder.SetDashPattern(new float[] { }, 0f);

            if (textRenderer != null)
            {
                // The caption rectangle is centered on CaptionPosition, so a 40 by 12 caption at
                // (55,37) spans (35,31) to (75,43).
                PointF pctPos = this.CaptionPosition;
                float hOffset = pctPos.X;
                float vOffset = pctPos.Y;

                // NOTE: This relies on RichText Vertical Center Justify
                RectangleF rc = new RectangleF(hOffset - (szt.Width / 2),
                                               vOffset - (szt.Height / 2),
                                               szt.Width,
                                               szt.Height);

                // Caption(Text) Rotation seperated from other 
                ctBuilder.Push();

                if (m_fOpacity != 1.0f || m_fOpacityFill != 1.0f)
                {
                    String imGsName = "BBGS_TEXT";
                    PDFGraphics.PDFExtendedGraphicsState grapicsState = this.ApplyExtendedGraphicsState(pFm, imGsName);
                    // The caption state uses the stroke opacity for both fill and stroke, separate
                    // from the shape's BBGS state.
                    grapicsState.AlphaFill = m_fOpacity;
                    grapicsState.AlphaStroke = m_fOpacity;
                    ctBuilder.SetGraphicsState(imGsName);
                }

                System.Drawing.Drawing2D.Matrix viewToPageMatrix = new System.Drawing.Drawing2D.Matrix();
                // Text is turned by the page rotation around its center; when a caption rotation
                // is set, the annotation rotation is added and the caption rotation subtracted.
                viewToPageMatrix.RotateAt(m_oPage.Rotate, new PointF(hOffset, vOffset));
                if (m_fCaptionRotation != CR_NOROTATION)
                {
                    if (Rotation != 0)
                        viewToPageMatrix.RotateAt(this.Rotation, new PointF(hOffset, vOffset));
                    viewToPageMatrix.RotateAt(-m_fCaptionRotation, new PointF(hOffset, vOffset));
                }

                // At 90 and 270 degrees the caption box is extended with width and height swapped,
                // matching its turned footprint on the page.
                switch (m_oPage.Rotate % 360)
                {
                    case 90:
                    case 270:
                        RectangleF rcR = new RectangleF(hOffset - (szt.Height / 2),
                                               vOffset - (szt.Width / 2),
                                               szt.Height,
                                               szt.Width);
                        ctBuilder.ExtendBoundingBox(rcR);
                        break;
                    case 0:
                    case 180:
                    default:
                        ctBuilder.ExtendBoundingBox(rc);
                        break;
                }

                ctBuilder.TransformMatrix(viewToPageMatrix);
                this.m_oRichText.GeneratePDFContent(textRenderer, pFm, rc);
                ctBuilder.Pop();
            }

            RectangleF bd = ctBuilder.GetBoundingBox(m_fBorderWidth);
            // SetRebuildContents places the form and returns how far the content was shifted; the
            // points are shifted by the same amount so they match the new form position.
            PointF offset = this.SetRebuildContents(pFm, ptPattern, lNewForm, lNewPattern, ctBuilder, bd, "N", this.m_eBlendMode, 1.0f, 1.0f);

            // shift all the actual points to match the offset correction from SetRebuildContents
            foreach (PolyPointItem polyPointItem in m_oPoints)
                polyPointItem.Offset(offset.X, offset.Y);
            // Cutouts get the same shift so holes stay aligned with the outline.
            if (this.m_aCutouts != null)
                foreach (System.Collections.Generic.List<PolyPointItem> aAlt in this.m_aCutouts)
                    foreach (PolyPointItem polyPointItem in aAlt)
                        polyPointItem.Offset(offset.X, offset.Y);

            // calculate bounding box etc
            this.BaseRebuildData();
        }

        public override void SetSubject()
        {
            // The subject comes from the resource string and is written to Subj as an encoded text
            // string.
            m_sSubject = Resources.MsgSubjectMeasureArea;
            m_oDict["Subj"] = new PDFTextString(m_sSubject).Encode();
        }
        #endregion
        #endregion
    }
}
