namespace DradeZa.Annotations
{
    using System;
    using System.Collections.Generic;

    using Mirilix.Core.Graphics;
    using DradeZa.Dependencies;
    using DradeZa.Util;

    /// <summary>
    /// Provides control point data functions for an Annotation.
    /// </summary>
    public class ControlPointData
    {
        #region Private Members

        private Annotation m_oAnnotation;

        // general control point data
        private List<ControlPoint> m_oControlPoints;
        private List<ControlPoint> m_oControlPointsGroup;

        // getter/setter specific control point data
        private ControlPoint m_oControlPointUpperLeft;
        private ControlPoint m_oControlPointUpperRight;
        private ControlPoint m_oControlPointLowerLeft;
        private ControlPoint m_oControlPointLowerRight;
        private ControlPoint m_oControlPointStretchLeft;
        private ControlPoint m_oControlPointStretchRight;
        private ControlPoint m_oControlPointStretchTop;
        private ControlPoint m_oControlPointStretchBottom;
        private ControlPoint m_oControlPointRotation;
        private ControlPoint m_oControlPointCaptionRotation;

        // control point anchor
        private ControlPoint m_oAnchorPoint;

        // Hit testing members
        private float m_fCachedControlPointScaleX;
        private float m_fCachedControlPointScaleY;
        private bool m_bCachedControlPointGroupOnly;
        private IHitTester m_oHitTester;

        #endregion

        /// <summary>
        /// Initializes a new instance of the ControlPointData class.
        /// </summary>
        /// <param name="pAnnotation">The anntoation.</param>
        internal ControlPointData(Annotation pAnnotation)
        {
            m_oAnnotation = pAnnotation;
            m_oControlPoints = new List<ControlPoint>();
            // The group list stays null until DefineControlPointsGroup runs, and callers of
            // ControlPointsGroup must expect null.
            m_oControlPointsGroup = null;

            m_oControlPointUpperLeft = null;
            m_oControlPointUpperRight = null;
            m_oControlPointLowerLeft = null;
            m_oControlPointLowerRight = null;

            m_oControlPointRotation = null;
            m_oControlPointCaptionRotation = null;
            m_oAnchorPoint = null;

            m_fCachedControlPointScaleX = 0f;
            m_fCachedControlPointScaleY = 0f;

            m_oHitTester = null;
        }

        #region Get/Set/Is Methods

        /// <summary>
        /// Gets the list of ControlPoints. By default there are
        /// four corner control points (top left, etc...).
        /// </summary>
        public List<ControlPoint> ControlPoints
        {
            get { return m_oControlPoints; }
        }

        /// <summary>
        /// Gets the group control points: the four corners
        /// (top left, top right, bottom left, bottom right) and optionally a rotation point.
        /// </summary>
        /// <value>The control points group.</value>
        public IReadOnlyList<ControlPoint> ControlPointsGroup
        {
            get { return m_oControlPointsGroup; }
        }

        /// <summary>
        /// Gets the rotation control point of the group. The rotation group has five
        /// control points: four corner control points for scaling and
        /// one control point for rotation.
        /// </summary>
        /// <value>The control point rotation group.</value>
        public ControlPoint ControlPointRotationGroup
        {
            get
            {
                // Index 4 holds the rotation handle only when the group was built with rotation
                // support; a four-point group has none.
                if (m_oControlPointsGroup?.Count == 5)
                {
                    return m_oControlPointsGroup[4];
                }

                return null;
            }
        }

        /// <summary>
        /// Gets or sets the default upper-left control point.
        /// </summary>
        public ControlPoint ControlPointUpperLeft
        {
            get { return m_oControlPointUpperLeft; }
            set { m_oControlPointUpperLeft = value; }
        }

        /// <summary>
        /// Gets or sets the default upper-right control point.
        /// </summary>
        public ControlPoint ControlPointUpperRight
        {
            get { return m_oControlPointUpperRight; }
            set { m_oControlPointUpperRight = value; }
        }

        /// <summary>
        /// Gets or sets the default lower-left control point.
        /// </summary>
        public ControlPoint ControlPointLowerLeft
        {
            get { return m_oControlPointLowerLeft; }
            set { m_oControlPointLowerLeft = value; }
        }

        /// <summary>
        /// Gets or sets the default lower-right control point.
        /// </summary>
        public ControlPoint ControlPointLowerRight
        {
            get { return m_oControlPointLowerRight; }
            set { m_oControlPointLowerRight = value; }
        }

        /// <summary>
        /// Gets or sets the stretch left control point.
        /// </summary>
        public ControlPoint ControlPointStretchLeft
        {
            get { return m_oControlPointStretchLeft; }
            private set { m_oControlPointStretchLeft = value; }
        }

        /// <summary>
        /// Gets or sets the stretch right control point.
        /// </summary>
        public ControlPoint ControlPointStretchRight
        {
            get { return m_oControlPointStretchRight; }
            private set { m_oControlPointStretchRight = value; }
        }

        /// <summary>
        /// Gets or sets the stretch top control point.
        /// </summary>
        public ControlPoint ControlPointStretchTop
        {
            get { return m_oControlPointStretchTop; }
            private set { m_oControlPointStretchTop = value; }
        }

        /// <summary>
        /// Gets or sets the stretch botton control point.
        /// </summary>
        public ControlPoint ControlPointStretchBottom
        {
            get { return m_oControlPointStretchBottom; }
            private set { m_oControlPointStretchBottom = value; }
        }

        /// <summary>
        /// Gets or sets the rotation control point.
        /// </summary>
        public ControlPoint ControlPointRotation
        {
            get { return m_oControlPointRotation; }
            set { m_oControlPointRotation = value; }
        }

        /// <summary>
        /// Gets or sets the control point caption rotation for annotation with caption.
        /// </summary>
        public ControlPoint ControlPointCaptionRotation
        {
            get { return m_oControlPointCaptionRotation; }
            set
            {
                m_oControlPointCaptionRotation = value;
                if (m_oControlPointCaptionRotation != null)
                {
                    // Marks only a non-null handle; assigning null does not clear the flag on the
                    // previously held point.
                    this.ControlPointCaptionRotation.CaptionRotation = true;
                }
            }
        }

        /// <summary> Gets or sets the Anchor point for this control pointed annotation. </summary>
        ///
        /// <value> The anchor point. </value>
        public ControlPoint AnchorPoint
        {
            get { return m_oAnchorPoint; }
            set { m_oAnchorPoint = value; }
        }

        /// <summary> Gets or sets the cached control point scale x. </summary>
        ///
        /// <value> The cached control point scale x. </value>
        public float CachedControlPointScaleX
        {
            get { return m_fCachedControlPointScaleX; }
            private set { m_fCachedControlPointScaleX = value; }
        }

        /// <summary>
        /// Gets the cached control point scale y.
        /// </summary>
        ///
        /// <value>
        /// The cached control point scale y.
        /// </value>
        public float CachedControlPointScaleY
        {
            get { return m_fCachedControlPointScaleY; }
            private set { m_fCachedControlPointScaleY = value; }
        }

        /// <summary>
        /// Gets the cached state of the control point group only hit tester.
        /// </summary>
        ///
        /// <value>
        /// The cached control point group only.
        /// </value>
        public bool CachedControlPointGroupOnly
        {
            get { return m_bCachedControlPointGroupOnly; }
            private set { m_bCachedControlPointGroupOnly = value; }
        }

        #endregion

        /// <summary>
        /// Performs the disposing and freeing of resources.
        /// </summary>
        internal void Dispose()
        {
            // Only the hit tester holds a disposable resource; control point lists are left as
            // they are.
            if (m_oHitTester != null)
            {
                m_oHitTester.Dispose();
                m_oHitTester = null;
            }
        }

        #region IControlPoints implementation

        internal void DefineRectangularControlPoints(BBRectangleF pRectangle, bool pBuildPoints = true, bool pBuildStretchPoints = true, bool pThroughAAMatrix = true)
        {
            if (m_oControlPoints == null)
            {
                m_oControlPoints = new List<ControlPoint>();
            }

            if (pBuildPoints)
            {
                // lower left
                BBPointF pointF = new BBPointF(pRectangle.X, pRectangle.Y);
                // Corners are computed in the rectangle's own space and, by default, mapped
                // through the annotation matrix; pass false when the rectangle is already in the
                // target space.
                if (pThroughAAMatrix)
                {
                    pointF = m_oAnnotation.ThroughTheAAMatrix(pointF);
                }

                // A corner is created and appended only on first use; later calls move the
                // existing object, so references held elsewhere and list order stay valid across
                // redefinitions.
                if (m_oControlPointLowerLeft == null)
                {
                    m_oControlPointLowerLeft = new ControlPoint(m_oAnnotation, pointF, ControlPoint.TypeEnum.Normal, ControlPoint.CursorTypeEnum.All, false);
                    m_oControlPoints.Add(m_oControlPointLowerLeft);
                }
                else
                {
                    m_oControlPointLowerLeft.PointF = pointF;
                }

                // lower right
                pointF = new BBPointF(pRectangle.X + pRectangle.Width, pRectangle.Y);
                if (pThroughAAMatrix)
                {
                    pointF = m_oAnnotation.ThroughTheAAMatrix(pointF);
                }

                if (m_oControlPointLowerRight == null)
                {
                    m_oControlPointLowerRight = new ControlPoint(m_oAnnotation, pointF, ControlPoint.TypeEnum.Normal, ControlPoint.CursorTypeEnum.All, false);
                    m_oControlPoints.Add(m_oControlPointLowerRight);
                }
                else
                {
                    m_oControlPointLowerRight.PointF = pointF;
                }

                // upper left
                pointF = new BBPointF(pRectangle.X, pRectangle.Y + pRectangle.Height);
                if (pThroughAAMatrix)
                {
                    pointF = m_oAnnotation.ThroughTheAAMatrix(pointF);
                }

                if (m_oControlPointUpperLeft == null)
                {
                    m_oControlPointUpperLeft = new ControlPoint(m_oAnnotation, pointF, ControlPoint.TypeEnum.Normal, ControlPoint.CursorTypeEnum.All, false);
                    m_oControlPoints.Add(m_oControlPointUpperLeft);
                }
                else
                {
                    m_oControlPointUpperLeft.PointF = pointF;
                }

                // upper right
                pointF = new BBPointF(pRectangle.X + pRectangle.Width, pRectangle.Y + pRectangle.Height);
                if (pThroughAAMatrix)
                {
                    pointF = m_oAnnotation.ThroughTheAAMatrix(pointF);
                }

                if (m_oControlPointUpperRight == null)
                {
                    m_oControlPointUpperRight = new ControlPoint(m_oAnnotation, pointF, ControlPoint.TypeEnum.Normal, ControlPoint.CursorTypeEnum.All, false);
                    m_oControlPoints.Add(m_oControlPointUpperRight);
                }
                else
                {
                    m_oControlPointUpperRight.PointF = pointF;
                }

                // Stretch handles sit at edge midpoints, e.g. X 10, Width 40 puts top and bottom
                // at X 30. They are only created when corners are built.
                if (pBuildStretchPoints)
                {
                    // left
                    pointF = new BBPointF(pRectangle.X, pRectangle.Y + (pRectangle.Height / 2));
                    if (pThroughAAMatrix)
                    {
                        pointF = m_oAnnotation.ThroughTheAAMatrix(pointF);
                    }

                    if (m_oControlPointStretchLeft == null)
                    {
                        m_oControlPointStretchLeft = new ControlPoint(m_oAnnotation, pointF, ControlPoint.TypeEnum.Stretch, ControlPoint.CursorTypeEnum.LeftRight, false);
                        m_oControlPoints.Add(m_oControlPointStretchLeft);
                    }
                    else
                    {
                        m_oControlPointStretchLeft.PointF = pointF;
                    }

                    // right
                    pointF = new BBPointF(pRectangle.X + pRectangle.Width, pRectangle.Y + (pRectangle.Height / 2));
                    if (pThroughAAMatrix)
                    {
                        pointF = m_oAnnotation.ThroughTheAAMatrix(pointF);
                    }

                    if (m_oControlPointStretchRight == null)
                    {
                        m_oControlPointStretchRight = new ControlPoint(m_oAnnotation, pointF, ControlPoint.TypeEnum.Stretch, ControlPoint.CursorTypeEnum.LeftRight, false);
                        m_oControlPoints.Add(m_oControlPointStretchRight);
                    }
                    else
                    {
                        m_oControlPointStretchRight.PointF = pointF;
                    }

                    // top
                    pointF = new BBPointF(pRectangle.X + (pRectangle.Width / 2), pRectangle.Y + pRectangle.Height);
                    if (pThroughAAMatrix)
                    {
                        pointF = m_oAnnotation.ThroughTheAAMatrix(pointF);
                    }

                    if (m_oControlPointStretchTop == null)
                    {
                        m_oControlPointStretchTop = new ControlPoint(m_oAnnotation, pointF, ControlPoint.TypeEnum.Stretch, ControlPoint.CursorTypeEnum.UpDown, false);
                        m_oControlPoints.Add(m_oControlPointStretchTop);
                    }
                    else
                    {
                        m_oControlPointStretchTop.PointF = pointF;
                    }

                    // bottom
                    pointF = new BBPointF(pRectangle.X + (pRectangle.Width / 2), pRectangle.Y);
                    if (pThroughAAMatrix)
                    {
                        pointF = m_oAnnotation.ThroughTheAAMatrix(pointF);
                    }

                    if (m_oControlPointStretchBottom == null)
                    {
                        m_oControlPointStretchBottom = new ControlPoint(m_oAnnotation, pointF, ControlPoint.TypeEnum.Stretch, ControlPoint.CursorTypeEnum.UpDown, false);
                        m_oControlPoints.Add(m_oControlPointStretchBottom);
                    }
                    else
                    {
                        m_oControlPointStretchBottom.PointF = pointF;
                    }
                }
            }
        }

        /// <summary>
        /// Defines a pair of ControlPoints used to do smooth scaling with
        /// offset control points, used by image annoation with offset.
        /// </summary>
        /// <param name="pScaleRect">The scale rect.</param>
        /// <param name="pOffsetRect">The offset rect.</param>
        internal void DefineControlPointsScaleWithOffset(BBRectangleF pScaleRect, BBRectangleF pOffsetRect)
        {
            // Unlike DefineRectangularControlPoints, this replaces the corners with new objects,
            // and any stretch handles are dropped from the list but their fields keep the old
            // objects.
            m_oControlPoints.Clear();
            // The rectangle's TopLeft is stored as the lower-left point and BottomLeft as the
            // upper-left, so the naming follows a flipped vertical axis; keep this pairing when
            // changing either side.
            this.ControlPointLowerLeft = new ControlPoint(m_oAnnotation, m_oAnnotation.ThroughTheAAMatrix(pScaleRect.TopLeft), ControlPoint.TypeEnum.Scale, ControlPoint.CursorTypeEnum.NE_SW_45, false);
            this.ControlPointLowerRight = new ControlPoint(m_oAnnotation, m_oAnnotation.ThroughTheAAMatrix(pScaleRect.TopRight), ControlPoint.TypeEnum.Scale, ControlPoint.CursorTypeEnum.NW_SE_45, false);
            this.ControlPointUpperLeft = new ControlPoint(m_oAnnotation, m_oAnnotation.ThroughTheAAMatrix(pScaleRect.BottomLeft), ControlPoint.TypeEnum.Scale, ControlPoint.CursorTypeEnum.NW_SE_45, false);
            this.ControlPointUpperRight = new ControlPoint(m_oAnnotation, m_oAnnotation.ThroughTheAAMatrix(pScaleRect.BottomRight), ControlPoint.TypeEnum.Scale, ControlPoint.CursorTypeEnum.NE_SW_45, false);
            // Offsets are taken from the matching corner of the offset rectangle, mapped through
            // the same matrix as the scale corners.
            this.ControlPointLowerLeft.CalculateOffset(m_oAnnotation.ThroughTheAAMatrix(pOffsetRect.TopLeft));
            this.ControlPointLowerRight.CalculateOffset(m_oAnnotation.ThroughTheAAMatrix(pOffsetRect.TopRight));
            this.ControlPointUpperLeft.CalculateOffset(m_oAnnotation.ThroughTheAAMatrix(pOffsetRect.BottomLeft));
            this.ControlPointUpperRight.CalculateOffset(m_oAnnotation.ThroughTheAAMatrix(pOffsetRect.BottomRight));

            m_oControlPoints.Add(this.ControlPointLowerLeft);
            m_oControlPoints.Add(this.ControlPointLowerRight);
            m_oControlPoints.Add(this.ControlPointUpperLeft);
            m_oControlPoints.Add(this.ControlPointUpperRight);
        }

        /// <summary>
        /// Defines ControlPoints used to do smooth scaling and rotation for
        /// annotations with control point group support.
        /// </summary>
        /// <param name="pBBoxCorners">The bbox corners.</param>
        /// <param name="pBoundingBoxCorners">The bounding box corners.</param>
        internal void DefineControlPointsGroup(BBPointF[] pBBoxCorners, BBPointF[] pBoundingBoxCorners)
        {
            if (m_oControlPointsGroup == null)
            {
                m_oControlPointsGroup = new List<ControlPoint>();
            }

            // Corner arrays are ordered clockwise (0 top-left, 1 top-right, 2 bottom-right, 3
            // bottom-left), while the group list stores left-top, right-top, left-down,
            // right-down; indexes 2 and 3 are swapped here to convert.
            BBPointF leftTopP = pBBoxCorners[0];
            BBPointF rightTopP = pBBoxCorners[1];
            BBPointF leftDownP = pBBoxCorners[3];
            BBPointF rightDownP = pBBoxCorners[2];

            var annotationMarkup = this.m_oAnnotation as AnnotationMarkup;

            // If we've already built the control points, update their positions with the given points.
            if (m_oControlPointsGroup.Count == 5)
            {
                m_oControlPointsGroup[0].PointF = leftTopP;
                m_oControlPointsGroup[1].PointF = rightTopP;
                m_oControlPointsGroup[2].PointF = leftDownP;
                m_oControlPointsGroup[3].PointF = rightDownP;
            }
            else
            {
                m_oControlPointsGroup.Clear();

                // left top
                m_oControlPointsGroup.Add(new ControlPoint(m_oAnnotation, leftTopP, ControlPoint.TypeEnum.Scale, ControlPoint.CursorTypeEnum.NE_SW_45, true));

                // right top
                m_oControlPointsGroup.Add(new ControlPoint(m_oAnnotation, rightTopP, ControlPoint.TypeEnum.Scale, ControlPoint.CursorTypeEnum.NW_SE_45, true));

                // left down
                m_oControlPointsGroup.Add(new ControlPoint(m_oAnnotation, leftDownP, ControlPoint.TypeEnum.Scale, ControlPoint.CursorTypeEnum.NW_SE_45, true));

                // right down
                m_oControlPointsGroup.Add(new ControlPoint(m_oAnnotation, rightDownP, ControlPoint.TypeEnum.Scale, ControlPoint.CursorTypeEnum.NE_SW_45, true));

                if (annotationMarkup != null && annotationMarkup.SupportGroupRotation)
                {
                    // rotation
                    m_oControlPointsGroup.Add(new ControlPoint(m_oAnnotation, BBPointF.Empty, ControlPoint.TypeEnum.Rotation, ControlPoint.CursorTypeEnum.Rotation, true));
                }
            }

            // Update offsets in case the annoation has moved.
            m_oControlPointsGroup[0].CalculateOffset(pBoundingBoxCorners[0]);
            m_oControlPointsGroup[1].CalculateOffset(pBoundingBoxCorners[1]);
            m_oControlPointsGroup[2].CalculateOffset(pBoundingBoxCorners[3]);
            m_oControlPointsGroup[3].CalculateOffset(pBoundingBoxCorners[2]);
            if (annotationMarkup != null && annotationMarkup.SupportGroupRotation)
            {
                // The rotation handle sits ROTATION_STEM_LENGTH along the line between the join
                // point and the group centre. It is recomputed on every call, so it starts as
                // BBPointF.Empty only until this line runs.
                ControlPointsGroup[4].PointF = GraphicUtil.GetLineIndent(annotationMarkup.RotationBoxJoinPointGroup, annotationMarkup.GroupCenter, ControlPoint.ROTATION_STEM_LENGTH);
            }
            else
            {
                // Drops a rotation handle left from when rotation was supported, keeping the group
                // at four corners so ControlPointRotationGroup returns null.
                if (m_oControlPointsGroup.Count == 5)
                {
                    m_oControlPointsGroup.RemoveAt(4);
                }
            }
        }

        /// <summary>
        /// The next DefineControlPointsGroup call creates a fresh list and new point objects. The
        /// cached hit tester is not cleared here.
        /// </summary>
        internal void ResetControlPointsGroup()
        {
            m_oControlPointsGroup = null;
        }
        #endregion

        /// <summary>
        /// Gets the HitTester that represents the collection of control points.
        /// </summary>
        public IHitTester GetHitTester(float pScaleX, float pScaleY)
        {
            // Reuses the last group-only mode, so a caller that once asked for group-only keeps
            // getting it until a call passes false or the cache is invalidated.
            return GetHitTester(pScaleX, pScaleY, m_bCachedControlPointGroupOnly);
        }

        /// <summary>
        /// Gets the HitTester that represents the collection of control points.
        /// </summary>
        public IHitTester GetHitTester(float pScaleX, float pScaleY, bool pGroupOnly)
        {
            // early exit check: is the controlpoint hit tester has been calculated
            // and the zoom factors haven't changed since then ...
            if (Math.Abs(pScaleX - m_fCachedControlPointScaleX) < 0.001f && Math.Abs(pScaleY - m_fCachedControlPointScaleY) < 0.001f && pGroupOnly == m_bCachedControlPointGroupOnly && m_oHitTester != null)
            {
                return m_oHitTester;
            }

            // re-create the hit-tester
            if (m_oHitTester != null)
            {
                m_oHitTester.Dispose();
                m_oHitTester = null;
            }

            // start of with the control points
            // it could be not only valid but also null
            if (!pGroupOnly)
            {
                // create and cache the control point hit tester
                if (this.ControlPoints != null)
                {
                    // The first region creates the tester and each later one is unioned into it,
                    // so the result is null when every list is empty or null. Callers must handle
                    // a null tester.
                    foreach (ControlPoint cp in this.ControlPoints)
                    {
                        if (m_oHitTester == null)
                        {
                            m_oHitTester = WinHitTestFactory.CreateRectangleHitTester(cp.GetSelectRegion(pScaleX, pScaleY));
                        }
                        else
                        {
                            m_oHitTester.UnionRectangle(cp.GetSelectRegion(pScaleX, pScaleY));
                        }
                    }
                }
            }

            // add in the control point group
            if (this.ControlPointsGroup != null)
            {
                foreach (ControlPoint cp in this.ControlPointsGroup)
                {
                    if (m_oHitTester == null)
                    {
                        m_oHitTester = WinHitTestFactory.CreateRectangleHitTester(cp.GetSelectRegion(pScaleX, pScaleY));
                    }
                    else
                    {
                        m_oHitTester.UnionRectangle(cp.GetSelectRegion(pScaleX, pScaleY));
                    }
                }
            }

            // add in the handlebar control points
            if (!pGroupOnly)
            {
                if (m_oAnnotation.ControlPointsHandlebar != null)
                {
                    foreach (ControlPoint cp in m_oAnnotation.ControlPointsHandlebar)
                    {
                        if (m_oHitTester == null)
                        {
                            m_oHitTester = WinHitTestFactory.CreateRectangleHitTester(cp.GetSelectRegion(pScaleX, pScaleY));
                        }
                        else
                        {
                            m_oHitTester.UnionRectangle(cp.GetSelectRegion(pScaleX, pScaleY));
                        }
                    }
                }
            }

            // most importantly, cache the settings
            m_fCachedControlPointScaleX = pScaleX;
            m_fCachedControlPointScaleY = pScaleY;
            m_bCachedControlPointGroupOnly = pGroupOnly;

            return m_oHitTester;
        }

        /// <summary>
        /// Reinitializes the metadata of the HitTester.
        /// </summary>
        internal void InvalidateHitTester()
        {
            // Zero scales plus a null tester guarantee the next GetHitTester call rebuilds.
            m_fCachedControlPointScaleX = 0f;
            m_fCachedControlPointScaleY = 0f;
            m_bCachedControlPointGroupOnly = false;

            if (m_oHitTester != null)
            {
                m_oHitTester.Dispose();
                m_oHitTester = null;
            }
        }

        /// <summary>Gets the opposite control point group. Only works on
        /// ControlPointGroup(Only one group at a time is allowed).</summary>
        ///
        /// <param name="pControlPoint"> The control point.</param>
        ///
        /// <returns>The opposite control point, or null if there is none.</returns>
        public ControlPoint GetOppositeControlPointGroup(ControlPoint pControlPoint)
        {
            // Requires all four corners and membership; the rotation handle at index 4 matches
            // none of the branches below and returns null.
            if (m_oControlPointsGroup == null || m_oControlPointsGroup.Count < 4 || !m_oControlPointsGroup.Contains(pControlPoint))
            {
                return null;
            }

            // Opposite pairs are diagonal: left-top with right-down (0 and 3), and right-top with
            // left-down (1 and 2).
            if (pControlPoint == m_oControlPointsGroup[0])
            {
                return m_oControlPointsGroup[3];
            }
            else if (pControlPoint == m_oControlPointsGroup[2])
            {
                return m_oControlPointsGroup[1];
            }
            else if (pControlPoint == m_oControlPointsGroup[1])
            {
                return m_oControlPointsGroup[2];
            }
            else if (pControlPoint == m_oControlPointsGroup[3])
            {
                return m_oControlPointsGroup[0];
            }
            else
            {
                return null;
            }
        }

        /// <summary>Gets the adjacent control point group. Only works on
        /// ControlPointGroup(Only one group at a time is allowed).</summary>
        ///
        /// <param name="pControlPoint"> The control point.</param>
        ///
        /// <returns>The adjacent control point, or null if there is none.</returns>
        public ControlPoint GetAdjacentControlPointGroup(ControlPoint pControlPoint)
        {
            if (m_oControlPointsGroup == null || m_oControlPointsGroup.Count < 4 || !m_oControlPointsGroup.Contains(pControlPoint))
            {
                return null;
            }

            // The mapping runs counter-clockwise around the box: left-top to left-down, left-down
            // to right-down, right-down to right-top, right-top to left-top.
            if (pControlPoint == m_oControlPointsGroup[0])
            {
                return m_oControlPointsGroup[2];
            }
            else if (pControlPoint == m_oControlPointsGroup[2])
            {
                return m_oControlPointsGroup[3];
            }
            else if (pControlPoint == m_oControlPointsGroup[1])
            {
                return m_oControlPointsGroup[0];
            }
            else if (pControlPoint == m_oControlPointsGroup[3])
            {
                return m_oControlPointsGroup[1];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the control point default anchor annotation.
        /// </summary>
        internal ControlPoint ControlPointDefaultAnchorAnnotation
        {
            get
            {
                // Only 0, 90, 180 and 270 map to distinct anchors; any other remainder falls back
                // to upper-left. A negative Rotate keeps its sign under %, so -90 yields -90 and
                // also falls back to upper-left rather than matching 270.
                int pageRotate = m_oAnnotation.Page.Rotate % 360;
                switch (pageRotate)
                {
                    case 0:
                        return m_oControlPointUpperLeft;
                    case 90:
                        return m_oControlPointLowerLeft;
                    case 180:
                        return m_oControlPointLowerRight;
                    case 270:
                        return m_oControlPointUpperRight;
                    default:
                        return m_oControlPointUpperLeft;
                }
            }
        }
    }

    /// <summary>
    /// Represents an additional type of control point: a stem that allows the
    /// user to manipulate the direction of a measurement Leader.
    /// </summary>
    public class ControlPointHandleBar : ControlPoint
    {
        /// <summary>
        /// Initializes a new instance of the ControlPointHandleBar class.
        /// </summary>
        /// <param name="pReference">the control point that the new controlpoint references</param>
        /// <param name="pDirection">The direction of the handlebar relative to the reference</param>
        /// <param name="pPoint">The location of the new control point</param>
        public ControlPointHandleBar(ControlPoint pReference, HandlerBarDirectionEnu pDirection, BBPointF pPoint)
            : base(pReference.Annotation, pPoint, TypeEnum.Normal, CursorTypeEnum.All, false)
        {
            m_oReference = pReference;
            m_eDirection = pDirection;
        }

        private ControlPoint m_oReference;
        private HandlerBarDirectionEnu m_eDirection;

        /// <summary>
        /// Describes the direction of the handlebar relative to the Reference control point.
        /// </summary>
        public enum HandlerBarDirectionEnu
        {
            /// <summary>
            /// The previous direction.
            /// </summary>
            Prev = 0,

            /// <summary>
            /// The next direction.
            /// </summary>
            Next = 1,
        }

        /// <summary>
        /// Gets the reference.
        /// </summary>
        public ControlPoint Reference
        {
            get { return m_oReference; }
        }

        /// <summary>
        /// Gets the direction.
        /// </summary>
        public HandlerBarDirectionEnu Direction
        {
            get { return m_eDirection; }
        }
    }
}
