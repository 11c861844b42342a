using System;
using System.Collections.Generic;
using System.Drawing;
using DradeZa.Dependencies;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Line;
using DradeZa.Properties;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Annotations.DrawInfo;
using DradeZa.Util;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa.Annotations
{
    #region AnnotationInk Class

    /// <summary>
    /// Ink Annotation.
    /// </summary>
    public class AnnotationInk : AnnotationMarkup
    {
        #region Constructor - Destructor

        /// <summary>
        /// Constructor for existing ink object.
        /// </summary>
        /// <param name="pParent"></param>
        /// <param name="pDict"></param>
        internal AnnotationInk(Page pParent, PDFDictionary pDict) : base(pParent, pDict)
        {
            // Default to NOT computing the bounding region.
            m_bIsAddPathUpdateSection = false;
            return;
        }

        /// <summary>
        /// Constructor for new ink object.
        /// </summary>
        /// <param name="pParent"></param>
        internal AnnotationInk(Page pParent) : base(pParent)
        {
            // Both lists start empty rather than null. RebuildData and BreakApart read
            // Pressure.Count without a null check.
            m_oSegments = new List<BBPointF[]>();
            m_oPressure = new List<int[]>();
            m_bIsAddPathUpdateSection = false;
            return;
        }

        #endregion


        #region Methods

        /// <summary>
        /// Break apart each ink segment into a single annotation.
        /// </summary>
        public void BreakApart()
        {
            PDFDictionary pDict = new PDFDictionary();
            // The shared data is read once, before any segment is removed. Drawing data is not
            // included, so each new ink starts with no segments and gets only its own path below.
            String sData = GetData(pDict, GetDataFlgs.None);

            // With one segment or none there is nothing to split, so the annotation is left
            // unedited.
            if (m_oSegments.Count > 1) {
                Edit();

                // Segment 0 stays on this annotation. Every later segment becomes its own ink
                // annotation on the same page.
                for (int i = 1; i < m_oSegments.Count; i++) {
                    BBPointF[] path = m_oSegments[i];
                    AnnotationInk new_ink = m_oPage.Annotations.Add(typeof(AnnotationInk).ToString(), sData, false, true) as AnnotationInk;
                    new_ink.AddPath(path);

                    // Pressure is copied only when this segment has a matching entry. Lists with
                    // fewer pressure arrays than segments leave the later pieces without pressure.
                    if (i < m_oPressure.Count) {
                        new_ink.AddPathPressure(m_oPressure[i]);
                        new_ink.PressureLevels = m_iPressureLevels;
                    }

                    new_ink.Rebuild();
                }

                // The other segments are removed only after the loop has copied them out. Trimming
                // first would lose them.
                m_oSegments.RemoveRange(1, m_oSegments.Count - 1);

                // The pressure list may be shorter than the segment list, or empty, so it is
                // trimmed only when it holds more than one entry.
                if (m_oPressure.Count > 1) {
                    m_oPressure.RemoveRange(1, m_oPressure.Count - 1);
                }

                Rebuild();
            }
        }

        /// <summary>
        /// Remove all the segments and pressures of the ink.
        /// </summary>
        public void ClearPaths()
        {
            m_oSegments.Clear();

            // m_oPressure can be null on an existing ink until ParseData has run.
            if (m_oPressure != null) {
                m_oPressure.Clear();
            }
        }

        /// <summary>
        /// Start a section of several AddPath calls. The select region is only rebuilt in <see cref="EndAddPath"/>.
        /// </summary>
        public void BeginAddPath()
        {
            // AddPath skips rebuilding the select region until EndAddPath. Each rebuild walks
            // every segment, so doing it per call would repeat the full work.
            m_bIsAddPathUpdateSection = true;
        }

        /// <summary>
        /// End a section of several AddPath calls and rebuild the select region.
        /// </summary>
        public void EndAddPath()
        {
            m_bIsAddPathUpdateSection = false;
            CreateSelectRegion(m_fCachedSelectRegionScale);
        }

        /// <summary>
        /// Add a segment to the ink.
        /// </summary>
        /// <param name="pPoints">Points of the segment.</param>
        public void AddPath(BBPointF[] pPoints)
        {
            // The array is stored as given, not copied. Later moves and transforms change the
            // caller's array in place.
            m_oSegments.Add(pPoints);

            if (!m_bIsAddPathUpdateSection) {
                CreateSelectRegion(m_fCachedSelectRegionScale);
            }
        }

        /// <summary>
        /// Add the pressures of a segment to the ink.
        /// </summary>
        /// <param name="pPressure">Pressures of the segment.</param>
        public void AddPathPressure(int[] pPressure)
        {
            m_oPressure.Add(pPressure);
        }

        /// <summary>
        /// Returns a copy of the segments with every point passed through the AA matrix.
        /// </summary>
        public List<BBPointF[]> GenerateInk()
        {
            List<BBPointF[]> ink = new List<BBPointF[]>();

            foreach (BBPointF[] segment in m_oSegments) {
                int count = segment.Length;
                BBPointF[] points = new BBPointF[count];

                for (int i = 0; i < count; i++) {
                    points[i] = ThroughTheAAMatrix(segment[i]);
                }

                ink.Add(points);
            }

            return ink;
        }

        #endregion


        #region Private Methods


        /// <summary>
        /// Test if all the paths are empty.
        /// </summary>
        private bool EmptyInk()
        {
            // An existing ink has null segments until ParseData runs, because only the new-ink
            // constructor creates the list.
            if (m_oSegments == null)
            {
                // The points are not initialized: It is empty.
                return true;
            }

            bool bEmpty = true;

            // Ink is empty only when every segment has zero points. A list of empty arrays counts
            // as empty.
            foreach (BBPointF[] seg in m_oSegments) {
                if (seg.Length != 0) {
                    bEmpty = false;
                    break;
                }
            }

            return bEmpty;
        }


        #endregion


        #region PDFDC Overriding Methods


        /// <summary>
        /// Used to move position to <paramref name="pPoint"/>. This current position of the region is relative to this
        /// position. See <see cref="MoveTo(BBPointF, bool, bool)"/> for more details.
        /// </summary>
        /// <param name="pPoint"></param>
        /// <param name="pMultiSelect">True if this annotation is part of multiple selected annotations</param>
        public override void PositionNormalized(Mirilix.Core.Graphics.BBPointF pPoint, bool pMultiSelect)
        {
            Edit();

            int iRotation = Page.Rotate;
            BBMatrix bbMatrix = BBMatrix.Identity;
            // The translation comes first and the page rotation is applied about the box origin. A
            // rotated page therefore moves the ink along its own axes.
            bbMatrix.Translate(pPoint.X, pPoint.Y);
            bbMatrix.RotateAt(iRotation, m_rRectBox.Location);

            float[] f = bbMatrix.Elements;

            foreach (BBPointF[] bbPoints in m_oSegments) {
                GraphicUtil.TransformPoints(f, bbPoints);
            }

            Rebuild();
        }


        /// <summary>
        /// If a rotation is applied, the control points are calculated to the new rotated bounding box. In this case
        /// undo the rotations and put the control points in the correct location.
        /// </summary>
        /// <param name="pOriginalRotation">The rotation that was applied when the annotation was first created.</param>
        /// <param name="pMultiSelect">True if this annotation is part of multiple selected annotations</param>
        public override void Normalize(int pOriginalRotation, bool pMultiSelect)
        {
            // Rotation 0 or less needs no undo, so only the anchor is refreshed through a
            // zero-point move.
            if (pOriginalRotation > 0)
            {
                BBMatrix rotateMatrix = BBMatrix.Identity;
                BBPointF center = GraphicUtil.FindCenter(m_rRectBox);
                // The two box corners are rotated back about the box center. The new top-left
                // corner gives the offset that the strokes are translated by, along with the same
                // rotation.
                rotateMatrix.RotateAt(-pOriginalRotation, center);
                BBPointF[] bbPoints = new BBPointF[2];
                bbPoints[0] = m_rRectBox.Location;
                bbPoints[1] = new BBPointF(m_rRectBox.X + m_rRectBox.Width, m_rRectBox.Y + m_rRectBox.Height);
                GraphicUtil.TransformPoints(rotateMatrix, bbPoints);
                BBRectangleF adjustPoints = PDFRectangle.GetRectangle(bbPoints[0], bbPoints[1]);
                BBMatrix translateMatrix = BBMatrix.Identity;
                translateMatrix.Translate(-adjustPoints.X, -adjustPoints.Y);
                translateMatrix.RotateAt(-pOriginalRotation, center);
                float[] translateRotateMatrix = translateMatrix.Elements;

                foreach (BBPointF[] bbPoints2 in m_oSegments)
                {
                    GraphicUtil.TransformPoints(translateRotateMatrix, bbPoints2);
                }

                Rebuild();
            }
            else
            {
                //update anchor for AnnotationProperties
                MoveTo(BBPoint.Empty, false, true);
            }
        }


        #endregion


        #region Attributes

        /// <summary>
        /// Name of the AnnotationInk.
        /// </summary>
        public const String NAME = "DradeZa.Annotations.AnnotationInk";

        /// <summary>
        /// Scaler used for curve fit.
        /// </summary>
        public const float CURVE_FIT_SCALER = 2540f;

        /// <summary>
        /// Key for the InkList array.
        /// </summary>
        private const String KEY_INKLIST = "InkList";

        /// <summary>
        /// List of pressures for each segment. Not typically used in PDF 1.7.
        /// </summary>
	    private const String KEY_PRESSURELIST = "PressureList";

        /// <summary>
        /// Number of supported pressure ranges. Typically expected to be 256.
        /// </summary>
        private const String KEY_PRESSURELEVELS = "PressureLevels";

        /// <summary>
        /// Key for the blend mode being used by the ink annotation.
        /// </summary>
        private const String KEY_BLENDMODE = "BM";

        /// <summary>
        /// List of curves for each section of the ink annotation.
        /// </summary>
        private List<BBPointF[]> m_oSegments;

        /// <summary>
        /// The pressure of the ink over the course of the pen. If values not given then pressure is not used.
        /// </summary>
        private List<int[]> m_oPressure;

        /// <summary>
        /// Stores number of levels of pressure.
        /// </summary>
        private int m_iPressureLevels;

        // Used to store the region which is selected when doing a hit test.
        IHitTester m_oSelectRegion = null;

        // Used to cache the scale that was used for creating the select region.
        private float m_fCachedSelectRegionScale = 0;

        /// <summary>
        /// Blend mode being used with the ink annotation.
        /// </summary>
        private Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum m_eBlendMode;

        /// <summary>
        /// Rectangle used for the bounding box not counting the width part of the bounding box.
        /// </summary>
        private BBRectangleF m_rRectBoxNoBorders;

        /// <summary>
        /// Holds the state of the currecnt GraphicsUtil.AddPath section. When this boolean is true the overload
        /// of the AddPath method should only append the new points the annotation.
        /// </summary>
        private bool m_bIsAddPathUpdateSection;


        IPDFGraphicsPath m_oCachedNoAPPath;


        #endregion




        #region Properties


        /// <summary>
        /// Return the annotation type.
        /// </summary>
        public override AnnotationTypeEnu TYPE
        {
            get { return AnnotationTypeEnu.Ink; }
        }

        /// <summary>
        /// Used for legacy ink annotations that don't receive an update of their graphic appearance from an FDF.
        /// </summary>
        public override bool FDFIncludeAPData
        {
            get { return true; }
        }

        /// <summary>
        /// Number of segments in the ink annotation.
        /// </summary>
        public int SegmentCount
        {
            get
            {
                return (m_oSegments == null) ? 0 : m_oSegments.Count;
            }
        }

        /// <summary>
        /// Checks to see if the ink annotation is a Highlight.
        /// </summary>
        public bool Highlight
        {
            get { return (m_eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal); }
        }

        /// <summary>
        /// The blend mode being used with the ink annotation.
        /// </summary>
        public Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum BlendMode
        {
            get
            {
                return m_eBlendMode;
            }
            set
            {
                m_eBlendMode = value;
            }
        }

        /// <summary>
        /// The number of supported pressure levels.
        /// </summary>
        public int PressureLevels
        {
            get { return m_iPressureLevels; }
            set { m_iPressureLevels = value; }
        }

        /// <summary>
        /// List of pressures for each segment.
        /// </summary>
        public List<int[]> Pressure
        {
            get { return m_oPressure; }
        }


        /// <summary>
        /// Rectangle used for the bounding box not counting the width part of the bounding box.
        /// </summary>
        public BBRectangleF RectBoxNoBorder
        {
            get { return m_rRectBoxNoBorders; }
        }


        #endregion




        #region PDFDC Methods

        /// <summary>
        /// Get PDF data for the annotation.
        /// </summary>
        /// <param name="pDict"></param>
        /// <param name="pGetDataFlgs"></param>
        /// <returns></returns>
        internal override String GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
        {
            if ((pGetDataFlgs & GetDataFlgs.IncludeDrawingData) == GetDataFlgs.IncludeDrawingData)
            {
                GetDataItem(pDict, KEY_INKLIST);
                GetDataItem(pDict, KEY_PRESSURELIST);
                GetDataItem(pDict, KEY_PRESSURELEVELS);
            }

            GetDataItem(pDict, KEY_BLENDMODE);

            return base.GetData(pDict, pGetDataFlgs);
        }


        /// <summary>
        /// Set the annotation data for new annotations.
        /// </summary>
        /// <param name="pDict">Dictionary with the data for the new annotation.</param>
        internal override void SetData(PDFDictionary pDict)
        {
            // Required elements for a safe file.
            SetDataItem(pDict, KEY_INKLIST);
            SetDataItem(pDict, KEY_PRESSURELIST);
            SetDataItem(pDict, KEY_PRESSURELEVELS);
            SetDataItem(pDict, KEY_BLENDMODE);

            // Get data from the base class.
            base.SetData(pDict);
        }


        /// <summary>
        /// Parse the drawing section of the annotation.
        /// </summary>
        /// <param name="pBuildStreams">True to build the areas of the annotation data stream.</param>
        /// <param name="pApplyUserUnitScale"></param>
        protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
        {
            // The no-AP path from before is disposed so that a new parse does not leak it.
            if (m_oCachedNoAPPath != null) {
                m_oCachedNoAPPath.Dispose();
                m_oCachedNoAPPath = null;
            }

            //Parse the ink segments.
            PDFArray oInkList = m_oDoc.GetXRefItem(m_oDict[KEY_INKLIST]) as PDFArray;

            m_oSegments = new List<BBPointF[]>();

            if (oInkList != null) {
                foreach (PDFObject segment in oInkList) {
                    PDFArray oSegmentArray = m_oDoc.GetXRefItem(segment) as PDFArray;
                    if (oSegmentArray == null) {
                        continue;
                    }

                    List<BBPointF> points = new List<BBPointF>();

                    // Coordinates are read in X,Y pairs. An odd trailing value is ignored, and a
                    // pair with a non-number is skipped whole.
                    for (int i = 0; i + 1 < oSegmentArray.Length; i += 2) {
                        PDFNumber pdfX = m_oDoc.GetXRefItem(oSegmentArray[i]) as PDFNumber;
                        PDFNumber pdfY = m_oDoc.GetXRefItem(oSegmentArray[i + 1]) as PDFNumber;
                        if (pdfX == null || pdfY == null) {
                            continue;
                        }

                        points.Add(new BBPointF(pdfX.ValueFloat, pdfY.ValueFloat));
                    }

                    // A segment left with no points is still added, so segment and pressure
                    // indices stay lined up.
                    m_oSegments.Add(points.ToArray());
                }
            }

            //Parse the pressure segments
            PDFArray oPressureList = m_oDoc.GetXRefItem(m_oDict[KEY_PRESSURELIST]) as PDFArray;

            m_oPressure = new List<int[]>();

            if (oPressureList != null) {
                foreach (PDFObject segment in oPressureList) {
                    PDFArray oSegmentArray = m_oDoc.GetXRefItem(segment) as PDFArray;
                    if (oSegmentArray == null) {
                        continue;
                    }

                    List<int> points = new List<int>();

                    for (int i = 0; i < oSegmentArray.Length; i++) {
                        // Pressure entries are read straight from the array with no reference
                        // lookup, unlike the coordinates.
                        PDFNumber pdfX = oSegmentArray[i] as PDFNumber;
                        if (pdfX == null) {
                            continue;
                        }

                        points.Add(pdfX.ValueInt);
                    }

                    m_oPressure.Add(points.ToArray());
                }
            }

            //Parse the number of levels of pressure.
            PDFNumber oLevelValue = m_oDict[KEY_PRESSURELEVELS] as PDFNumber;
            m_iPressureLevels = (oLevelValue != null) ? oLevelValue.ValueInt : 0;

            PDFName name = m_oDict[KEY_BLENDMODE] as PDFName;
            // Enum.Parse throws on a BM name that is not in BlendModeEnum.
            m_eBlendMode = name != null ? (Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum)Enum.Parse(typeof(Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum), name.Value) : Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal;

            base.ParseData(pBuildStreams, pApplyUserUnitScale);

            // This is rebuilt at the cached scale, which is still zero until the first
            // GetHitTester call, so no region is built yet.
            CreateSelectRegion(m_fCachedSelectRegionScale);

            CalculateBoundingRegion(false);
        }


        /// <summary>
        /// Properties supported by the annotation.
        /// </summary>
        public override AnnotationPropertyEnu SupportedProperties
        {
            get
            {
                return AnnotationPropertyEnu.Color | AnnotationPropertyEnu.Opacity | AnnotationPropertyEnu.LineWidth |
                    AnnotationPropertyEnu.Rotation | AnnotationPropertyEnu.LayoutLocation | AnnotationPropertyEnu.LayoutSize | AnnotationPropertyEnu.Mirror |
                    AnnotationPropertyEnu.BlendMode;
            }
        }


        /// <summary>
        /// Define the control points.
        /// </summary>
        /// <param name="pCPD">ControlPointData.</param>
        /// <param name="pResetAnchor"></param>
        internal override void DefineControlPoints(ControlPointData pCPD, bool pResetAnchor)
        {
            pCPD.DefineControlPointsScaleWithOffset(m_rRectBoxNoBorders, APBBox);
            DefineControlPointRotation(pCPD, true);

            base.DefineControlPoints(pCPD, pResetAnchor);
        }


        private void CreateSelectRegion(float pScale)
        {
            // The scale is cached even when it is zero, so EndAddPath, AddPath and ParseData
            // rebuild at the last scale that GetHitTester asked for.
            m_fCachedSelectRegionScale = pScale;
            if (m_oSelectRegion != null)
            {
                //hit test region
                m_oSelectRegion.Dispose();
                m_oSelectRegion = null;
            }

            // A scale of zero means no select region has been asked for yet. In that case the old
            // region is only disposed and m_oSelectRegion stays null. A segment with one point or
            // none adds no lines.
            if (pScale > 0 && m_oSegments != null)
            {
                foreach (BBPointF[] segment in m_oSegments)
                {
                    for (int i = 0; i < segment.Length - 1; i++)
                    {
                        // Points are taken through the AA matrix so the hit region is built in the
                        // same space the ink is shown in.
                        BBPointF p0 = ThroughTheAAMatrix(segment[i]);
                        BBPointF p1 = ThroughTheAAMatrix(segment[i + 1]);

                        bool backward = false;
                        // Points closer to p0 than the border width are skipped by moving p1
                        // forward. A very short piece would give indents that overlap or flip
                        // direction. The i bound stops the scan at the last point of the segment.
                        while (GraphicUtil.LineLength(p0, p1) < m_fBorderWidth && i < segment.Length - 1)
                        {
                            p1 = ThroughTheAAMatrix(segment[++i]);
                            backward = true;
                        }
                        // i now sits on the new p1. Stepping back one lets the for loop's
                        // increment start the next line at this p1, so no point is dropped between
                        // lines.
                        if (backward)
                        {
                            // Next loop iteration will process these new points.
                            i--;
                        }

                        // Each end is pulled in toward the other by the border width. UnionLine
                        // adds its own width around the line, so without the indent the hit area
                        // would reach past the drawn stroke.
                        BBPointF point1 = GraphicUtil.GetLineIndent(p0, p1, m_fBorderWidth);
                        BBPointF point2 = GraphicUtil.GetLineIndent(p1, p0, m_fBorderWidth);

                        // The region is made lazily on the first line. Ink with no drawable lines
                        // leaves it null, and GetHitTester then returns null.
                        if (m_oSelectRegion == null)
                            m_oSelectRegion = WinHitTestFactory.CreateEmpty();

                        m_oSelectRegion.UnionLine(point1, point2, m_fBorderWidth, pScale);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the subject string based on the type of ink being drawn - Pen or Highlighter
        /// </summary>
        public override void SetSubject()
        {
            if (Highlight)
            {
                m_sSubject = Resources.MsgSubjectHighlight;
            }
            else
            {
                m_sSubject = Resources.MsgSubjectPen;
            }

            m_oDict[KEY_SUBJ] = new PDFTextString(m_sSubject).Encode();
        }


        /// <summary>
        /// Initialize the dictionary.
        /// </summary>
        protected override void CreateDefault()
        {
            base.CreateDefault();
            m_oDict[KEY_SUBTYPE] = new PDFName("Ink", false);
        }

        #endregion


        #region Public Methods


        /// <summary>
        /// Calculate bounding box by checking the min and max x and y coordinates of each point in the ink.
        /// </summary>
        private void CalculateBoundingRegion(bool pAdjustRectBox)
        {
            // Empty ink has no points to measure, so the border-free box falls back to the full
            // rect box.
            if (EmptyInk())
            {
                m_rRectBoxNoBorders = m_rRectBox;
                return;
            }

            float minX = float.MaxValue;
            float minY = float.MaxValue;
            float maxX = float.MinValue;
            float maxY = float.MinValue;

            foreach (BBPointF[] segment in m_oSegments)
            {
                foreach (BBPointF pt in segment)
                {
                    if (pt.X < minX)
                    {
                        minX = pt.X;
                    }
                    if (pt.Y < minY)
                    {
                        minY = pt.Y;
                    }
                    if (pt.X > maxX)
                    {
                        maxX = pt.X;
                    }
                    if (pt.Y > maxY)
                    {
                        maxY = pt.Y;
                    }
                }
            }

            // Example: points (10,20) and (30,5) give the box X=10, Y=5, Width=20, Height=15. The
            // stroke width is not added.
            m_rRectBoxNoBorders = new BBRectangleF(minX, minY, maxX - minX, maxY - minY);
        }


        /// <summary>
        /// Normalize the bounding region of the annotation such that the x and y of the origin of the bounding region are zero.
        /// </summary>
        private void NormalizeBoundingRegion()
        {
            // This runs only when the box is not already at the origin. The points are shifted by
            // minus the box origin, and then the border-free box is measured again.
            if (m_rRectBox.X != 0 || m_rRectBox.Y != 0)
            {
                BBMatrix bbMatrix = BBMatrix.Identity;
                bbMatrix.Translate(-m_rRectBox.X, -m_rRectBox.Y);

                float[] f = bbMatrix.Elements;

                foreach (BBPointF[] segment in m_oSegments)
                {
                    GraphicUtil.TransformPoints(f, segment);
                }

                CalculateBoundingRegion(true);
            }
        }

        /// <summary>
        /// Performs a hit test of this annotation by the specified shape. This method is used
        /// to determine if this annotation is selected, when selecting with the hit tool.
        /// </summary>
        /// <param name="pDocRotation"></param>
        /// <param name="pScale"></param>
        /// <param name="pBaseScale"></param>
        /// <returns></returns>
        public override IHitTester GetHitTester(int pDocRotation, float pScale, float pBaseScale)
        {
            // The region is rebuilt only when the scale changes. The last region is kept and
            // reused for repeated tests at the same zoom.
            if (!Mirilix.Core.Graphics.BBMath.Equals(m_fCachedSelectRegionScale, pScale))
                CreateSelectRegion(pScale);

            return m_oSelectRegion;
        }


        /// <summary>
        /// Move bounding box regions such that <param name="pPoint"/> is the origin of the annotation.
        /// Must be in PDF space.
        /// </summary>
        /// <param name="pPoint"></param>
        /// <param name="pMultiSelect">True if this annotation is part of multiple selected annotations</param>
        /// <param name="pMoveGroupCenter"></param>
        public override void MoveTo(BBPointF pPoint, bool pMultiSelect, bool pMoveGroupCenter)
        {
            Edit();

            // The offset is the current box origin minus the target, subtracted from every point.
            // Example: box X 50 and target 20 move every point 30 to the left.
            float fMoveAmountX = m_rRectBox.X - pPoint.X;
            float fMoveAmountY = m_rRectBox.Y - pPoint.Y;

            // The group center is moved by the same amount only for the grouped parent, and only
            // when asked.
            if (pMoveGroupCenter & IsGroupedParent)
            {
                m_pGroupCenter = new BBPointF(m_pGroupCenter.X - fMoveAmountX, m_pGroupCenter.Y - fMoveAmountY);
            }

            foreach (BBPointF[] path in m_oSegments)
            {
                for (int i = 0; i < path.Length; i++)
                {
                    path[i] = new BBPointF(path[i].X - fMoveAmountX, path[i].Y - fMoveAmountY);
                }
            }

            Rebuild();
        }


        public override void MoveToBoundingBox(BBRectangleF pGroupBox, float pOffsetX, float pOffsetY, float pScaleX, float pScaleY, bool pScaleProperties = false)
        {
            Edit();

            foreach (BBPointF[] path in m_oSegments)
            {
                for (int i = 0; i < path.Length; i++)
                {
                    // Points are scaled about the group box origin and then offset. Example: a
                    // group X of 100, X 110, scale 2 and offset 5 give 125.
                    path[i] = new BBPointF(((path[i].X - pGroupBox.X) * pScaleX) + pOffsetX + pGroupBox.X, ((path[i].Y - pGroupBox.Y) * pScaleY) + pOffsetY + pGroupBox.Y);
                }
            }

            if (pScaleProperties)
            {
                // Line width and similar properties use the smaller axis scale, so a stretch in
                // one direction does not thicken the stroke.
                ApplyScaleFactor(Math.Min(pScaleX, pScaleY));
            }

            Rebuild();
        }


        /// <summary>
        /// Called when a fixed control point is modified. Subclasses that use ControlPointHandler can override
        /// MoveControlPoint to move whatever point they want.
        /// </summary>
        /// <param name="pControlPoint"></param>
        /// <param name="pPoint"></param>
        public override void MoveControlPoint(ControlPoint pControlPoint, BBPointF pPoint)
        {
            // A group scale handle is left to the base class. Only the handles of this annotation
            // rescale the points here.
            if (pControlPoint.Group && pControlPoint.BallType == ControlPoint.TypeEnum.Scale)
            {
                base.MoveControlPoint(pControlPoint, pPoint);
                return;
            }

            Edit();

            float scaleX, scaleY;
            // The scaled copy replaces the list rather than changing it in place. Arrays given to
            // AddPath are no longer shared after this.
            m_oSegments = CalculateNewInk(pControlPoint, pPoint, out scaleX, out scaleY);

            Rebuild();
        }

        /// <summary>
        /// The scale values are thrown away. Callers get the new points without changing the
        /// annotation.
        /// </summary>
        public List<BBPointF[]> CalculateNewInk(ControlPoint pControlPoint, BBPointF pPoint)
        {
            float scaleX, scaleY;
            return CalculateNewInk(pControlPoint, pPoint, out scaleX, out scaleY);
        }

        /// <summary>
        /// Ink Annotation have scale, but not rotation or skew
        /// Ink Annotations must also maintain their stroke weight
        /// Recalculate point locations.
        /// </summary>
        private List<BBPointF[]> CalculateNewInk(ControlPoint pControlPoint, BBPointF pPoint, out float pScaleX, out float pScaleY)
        {
            BBRectangleF newRect = CalculateNewRectangle(pControlPoint, pPoint);

            float moveAmountX = newRect.X - m_rRectBoxNoBorders.X;
            float moveAmountY = newRect.Y - m_rRectBoxNoBorders.Y;

            float scaleX = 1.0f;
            float scaleY = 1.0f;

            // A zero width, as with a vertical line, cannot be scaled. The scale stays 1 and the
            // move is dropped so the points stay put on that axis.
            if (m_rRectBoxNoBorders.Width != 0)
            {
                scaleX = newRect.Width / m_rRectBoxNoBorders.Width;
            }
            else
            {
                moveAmountX = 0;
            }

            if (m_rRectBoxNoBorders.Height != 0)
            {
                scaleY = newRect.Height / m_rRectBoxNoBorders.Height;
            }
            else
            {
                moveAmountY = 0;
            }

            List<BBPointF[]> newInk = new List<BBPointF[]>();
            foreach (BBPointF[] path in m_oSegments)
            {
                BBPointF[] newPath = new BBPointF[path.Length];

                for (int i = 0; i < path.Length; i++)
                {
                    // Example: a box X of 10 and width 20 dragged to X 10 and width 40 give scale
                    // 2, so X 20 maps to 30.
                    newPath[i] = new BBPointF(((path[i].X - m_rRectBoxNoBorders.X) * scaleX) + moveAmountX + m_rRectBoxNoBorders.X, ((path[i].Y - m_rRectBoxNoBorders.Y) * scaleY) + moveAmountY + m_rRectBoxNoBorders.Y);
                }

                newInk.Add(newPath);
            }

            pScaleX = scaleX;
            pScaleY = scaleY;

            return newInk;
        }


        /// <summary>
        /// Mirror Ink Annotations
        /// </summary>
        /// <param name="pMode"></param>
        public override void Mirror(MirrorModeEnum pMode)
        {
            // find bounding box of all points
            List<BBRectangleF> boundingBoxes = new List<BBRectangleF>();
            foreach (BBPointF[] paths in m_oSegments)
            {
                boundingBoxes.Add(GraphicUtil.FindBoundingBoxPoints(paths));
            }
            // The mirror center is the center of the union of each segment's bounds.
            BBPointF center = GraphicUtil.FindCenter(GraphicUtil.FindBoundingBoxRectangles(boundingBoxes));

            BBMatrix transform = BBMatrix.Identity;
            transform.Translate(center.X, center.Y);

            // On a page turned by 90 or 270 degrees the page axes are swapped, so a horizontal
            // mirror as seen on screen flips Y.
            bool rotate90or270 = m_oPage.Rotate == 90 || m_oPage.Rotate == 270;

            switch (pMode)
            {
                case MirrorModeEnum.Horizontal:
                    if(rotate90or270)
                        transform.Scale(1, -1);
                    else
                        transform.Scale(-1, 1);
                    break;
                case MirrorModeEnum.Vertical:
                    if(rotate90or270)
                        transform.Scale(-1, 1);
                    else
                        transform.Scale(1, -1);
                    break;
            }

            // The matrix does the translate, the scale and the translate back. This makes the flip
            // happen about the center instead of the origin.
            transform.Translate(-center.X, -center.Y);

            // apply transformation to all points
            foreach(BBPointF[] paths in m_oSegments)
            {
                // No Rebuild happens here, so the appearance and select region stay stale until
                // the caller rebuilds.
                transform.TransformPoints(paths);
            }
        }


        #endregion


        #region Stream Methods


        /// <summary>
        /// Sets up the main form appearance, ordinarily used by the array editor
        /// </summary>
        internal static void InitializeMainForm(Annotation.GroupFormObject gfo, InkAppearanceOptions options)
        {
            FormObject oMain = gfo.Main;

            PDFContentBuilder oPCB = new PDFContentBuilder();

            // A blend mode left over in ExtGState is cleared only when the wrapper is new or
            // missing.
            if (gfo.WrapperIsNew || gfo.Wrapper == null)
            {
                // Remove a blending mode from the ExtGState dictionary if it exists
                if (oMain.GetResource(RES_KEY_EXTGSTATE, EXTENDED_GRAPHICS_STATE_NAME) is PDFDictionary)
                    oMain.SetResourcePtr(RES_KEY_EXTGSTATE, EXTENDED_GRAPHICS_STATE_NAME, null);
            }

            // Rebuild the p/s code
            // Draw Pressure Ink
            if (options.Pressure.Count > 0)
            {
                oPCB.SetFillRGB(options.Color);
                oPCB.SetMiterLimit(1.414f);
                oPCB.FitCurvePressure(options.Segments, options.Pressure, options.PressureLevels, options.BorderWidth);
            }
            // Draw Normal Ink
            else
            {
                oPCB.SetStrokeRGB(options.Color);
                oPCB.SetLineWidth(options.BorderWidth);
                oPCB.SetLineJoin(1);
                oPCB.SetLineCap(1);
                oPCB.FitCurve(options.Segments, false, true);
            }

            // Create the BBox
            gfo.BBox = oPCB.GetBoundingBox(options.BorderWidth / 2f + 2);

            gfo.MainPCB = oPCB;
        }


        #endregion


        #region PDFDC Overriding


        /// <summary>
        /// Rebuild the annotation data dictionary.
        /// </summary>
        protected override void RebuildData()
        {
            m_oDict[KEY_SUBTYPE] = new PDFName("Ink", false);

            // The BM key is written only for a blend mode other than Default, and ParseData reads
            // a missing key back as Default.
            if (m_eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal)
            {
                m_oDict[KEY_BLENDMODE] = new PDFName(Enum.GetName(typeof(Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum), m_eBlendMode), false);
            }
            else
            {
                m_oDict.Remove(KEY_BLENDMODE);
            }

            // Any opacity other than 1, or any blend mode, needs a transparency group form.
            bool isTransparent = !BBMath.Equals(m_fOpacity, 1) || m_eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal;
            Annotation.GroupFormObject fo = GetGroupFormObjects(isTransparent);

            AnnotationInk.InkAppearanceOptions ao = new AnnotationInk.InkAppearanceOptions
            {
                BorderWidth = m_fBorderWidth,
                Color = Color,
                Pressure = m_oPressure,
                PressureLevels = m_iPressureLevels,
                Segments = m_oSegments
            };

            InitializeMainForm(fo, ao);

            // The offset that RebuildFormObject returns is added to every stored point. InkList is
            // therefore written in the placed coordinates, while m_oSegments stays unshifted.
            BBPointF offset = RebuildFormObject(fo, "N", m_eBlendMode, m_fOpacity, m_fOpacity);

            PDFArray oInkList = new PDFArray();
            foreach (BBPointF[] segment in m_oSegments)
            {
                PDFArray oSegment = new PDFArray();
                foreach (BBPointF pt in segment)
                {
                    oSegment.Add(new PDFNumberFloat(pt.X + offset.X)); oSegment.Add(new PDFNumberFloat(pt.Y + offset.Y));
                }
                oInkList.Add(oSegment);
            }
            m_oDict[KEY_INKLIST] = oInkList;

            // Empty pressure or a zero level count removes the key, so no empty arrays are
            // written.
            if (m_oPressure.Count > 0)
            {
                PDFArray pressureList = new PDFArray();
                foreach (int[] paths in m_oPressure)
                {
                    PDFArray path = new PDFArray();
                    foreach (int press in paths)
                    {
                        path.Add(new PDFNumberInt(press));
                    }
                    pressureList.Add(path);
                }
                m_oDict[KEY_PRESSURELIST] = pressureList;
            }
            else
            {
                m_oDict.Remove(KEY_PRESSURELIST);
            }

            if (m_iPressureLevels > 0)
            {
                m_oDict[KEY_PRESSURELEVELS] = new PDFNumberInt(m_iPressureLevels);
            }
            else
            {
                m_oDict.Remove(KEY_PRESSURELEVELS);
            }

            base.RebuildData();
        }


        #endregion




        #region Settings Related


        #region No AP Stream Code

        internal class InkAppearanceOptions
        {
            public BBColor Color;
            public float BorderWidth;
            public List<BBPointF[]> Segments;
            public List<int[]> Pressure;
            public int PressureLevels;
        }

        private class NoApStreamRendererInk: Annotation.INoApStreamRenderer
        {
            public BBRectangleF Rect { get; private set; }

            public NoApStreamRendererInk(AnnotationInk ann, IPDFGraphicsFactory graphicsFactory)
            {
                Color = ann.Color;
                m_eBlendMode = ann.m_eBlendMode;
                m_fOpacity = ann.m_fOpacity;
                m_fBorderWidth = ann.m_fBorderWidth;

                // The path is built once when the renderer is made. Later edits to the ink need a
                // new renderer.
                m_oCachedNoAPPath = graphicsFactory.CreateGraphicsPath();

                Rect = ann.Rect;

                var myBezierHandler = new CurveFitter.BezierHandler(pBezierCurve =>
                {
                    m_oCachedNoAPPath.AddBezier(pBezierCurve[0], pBezierCurve[1], pBezierCurve[2], pBezierCurve[3]);
                });

                foreach (BBPointF[] bbPoints in ann.m_oSegments)
                {
                    // Each segment starts a new figure, so separate strokes are not joined by a
                    // line.
                    m_oCachedNoAPPath.StartFigure();

                    CurveFitter oCurveFitter = new CurveFitter(myBezierHandler);
                    oCurveFitter.FitCurve(bbPoints, 7.6f);
                }
            }

            public void DrawNoApStream(APDFGraphics g, BBRectangleF pRectangleF, int pProgressID, DrawParams pDrawParams)
            {
                BBColor drawColor = pDrawParams.GetColor(Color);

                if (m_eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal)
                {
                    g.EnableBlendMode();
                    g.SetTransparencyState(m_eBlendMode, 255, 255);
                }

                // Opacity goes into the pen color's alpha. Example: 0.5 gives alpha 127.
                if (m_fOpacity < 1)
                    drawColor = BBColor.FromArgb((byte)(m_fOpacity * 255), drawColor);

                IPDFPen pen = g.CreatePen(drawColor, m_fBorderWidth);
                pen.StrokeLineJoin = PDFLineJoin.Round;
                pen.StrokeLineCap = PDFLineCap.Round;
                g.DrawPath(pen, m_oCachedNoAPPath);
                // The pen is disposed after each draw. The cached path is kept for later draws.
                pen.Dispose();
            }

            private BBColor Color;

            private Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum m_eBlendMode;
            private float m_fOpacity;
            private float m_fBorderWidth;

            private IPDFGraphicsPath m_oCachedNoAPPath;
        }


        public override Annotation.INoApStreamRenderer GetNoApStreamRenderer(IPDFGraphicsFactory pFactory, IImageCache pImageCache, ILargeImageTracker pImageTracker)
        {
            return new NoApStreamRendererInk(this, pFactory);
        }


        #endregion

        #region AnnotationDrawInfo


        public override AnnotationDrawInfo GetAnnotationDrawInfo(PageDrawInfo pageInfo, IPDFGraphicsFactory pGraphicsFactory, IAnnotationRenderer pRenderer)
        {
            return new AnnotationDrawInfo(this, pageInfo, pRenderer);
        }


        #endregion


        #endregion
    }


    #endregion
}
