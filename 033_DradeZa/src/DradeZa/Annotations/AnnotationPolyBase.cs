/*
 * Holds the vertex list of a polygon-style annotation and keeps it in step with the annotation
 * dictionary, the hit-test geometry and the on-screen edit handles. ParseData reads the "Vertices"
 * and optional "Curves" arrays into PolyPointItem objects and builds a flattened list, passed
 * through ThroughTheAAMatrix, that CreateSelectableRegion and InSpace use for hit-testing.
 * RebuildData writes the points back. DefineControlPoints lays out the ControlPointData list as
 * the main vertices, then the alternate-path vertices, then four scale corners, with one more
 * entry counted for DefineControlPointRotation. GetPath, the anchor lookup and the opposite and
 * adjacent lookups all depend on that order. Edits call Edit, change the points in annotation
 * space and then call Rebuild.
 */
namespace DradeZa.Annotations
{
    using Annotations;
    using Graphics;
    using PDFGraphics.Model.PDFGraphicsTypes;
    using PDFGraphics.Rendering.PDFGraphicsTypes;
    using PDFGraphics.Rendering;
    using PDFTypes;
    using PDFTypes.Extended;
    using Spaces;
    using ControlPoints;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using DradeZa.Util;

    /// <summary>
    /// Abstract base for vertex-based annotations. Subclasses adjust its behaviour by overriding
    /// IsClosed, PointLimit, AlternatePaths, ProcessPositionNormalized and ProcessNormalize.
    /// </summary>
    public abstract class AnnotationPolyBase : AnnotationShapeBase
    {
        #region Constants

        /// <summary>
        /// The new modifier hides the base class constant of the same name, so the value seen
        /// depends on the static type used to read it.
        /// </summary>
        public new const string NAME = "DradeZa.Annotations.AnnotationPolyBase";

        public const int ROTATION_POINT_REVERSE_OFFSET = 1;

        /// <summary>
        /// Dictionary keys read and written through bmc; "IC" holds the interior fill colour as a
        /// colour array.
        /// </summary>
        protected const string
            KEY_VERTICES = "Vertices",
            KEY_CURVES = "Curves",
            KEY_INTERIOR_COLOR = "IC";

        #endregion Constants

        #region Data Members

        /// <summary>
        /// Vertices in untransformed annotation space. This stays null until ParseData runs, so
        /// SetPoints, GetPath and the control-point code all require ParseData to have run first.
        /// </summary>
        protected List<PolyPointItem> m_oPoints = null;
        /// <summary>
        /// Flattened outline in transformed space, used only for hit-testing. Among the shown
        /// methods, only ParseData assigns it.
        /// </summary>
        protected List<PointF> m_oPointsAAFlat = null;
        protected Color m_oInteriorColor;

        /// <summary>
        /// Cached hit-test region. It is disposed and rebuilt by CreateSelectableRegion whenever
        /// the requested scale changes.
        /// </summary>
        protected Region m_oSelectRegion = null;
        /// <summary>
        /// Scale that m_oSelectRegion was built for. It starts at 0, so the first request with a
        /// positive scale builds the region.
        /// </summary>
        protected float m_fCachedSelectRegionScale;
        /// <summary>
        /// Bezier handle bars shown while editing. Each one references the vertex ControlPoint it
        /// belongs to, and MoveControlPointsInternal matches them by that reference.
        /// </summary>
        protected List<ControlPointHandleBar> m_oControlPointsHandlebar = null;

        #endregion Data Members

        #region Attributes

        /// <summary>
        /// Reports Polygon for this class and for any subclass that does not override it.
        /// </summary>
        public override AnnotationTypeEnu TYPE
        {
            get { return AnnotationTypeEnu.Polygon; }
        }

        #endregion Attributes

        #region Constructor

        /// <summary>
        /// Used for an annotation loaded from an existing dictionary; all parsing is left to the
        /// base chain.
        /// </summary>
        internal AnnotationPolyBase(Document pDoc, Page pParent, PDFDictionary pDict)
            : base(pDoc, pParent, pDict)
        {
        }

        /// <summary>
        /// Used for a newly created annotation; it also passes a line width of 1.5 to the document
        /// through SetLineWidthXPDFHack.
        /// </summary>
        internal AnnotationPolyBase(Document pDoc, Page pParent)
            : base(pDoc, pParent)
        {
            pDoc.SetLineWidthXPDFHack(1.5f);
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// The geometry keys are copied only when IncludeDrawingData is requested, while the
        /// interior colour is always copied. This lets callers transfer style without moving the
        /// shape.
        /// </summary>
        internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
        {
            if ((pGetDataFlgs & GetDataFlgs.IncludeDrawingData) == GetDataFlgs.IncludeDrawingData)
            {
                AddToBaseDict(pDict, KEY_VERTICES);
                AddToBaseDict(pDict, KEY_CURVES);
            }
            AddToBaseDict(pDict, KEY_INTERIOR_COLOR);
            return base.GetData(pDict, pGetDataFlgs);
        }

        /// <summary>
        /// The three keys are taken out with RemoveFromBaseDict before the base processes the
        /// dictionary, so this class's own keys are not applied by the base SetData.
        /// </summary>
        internal override void SetData(PDFDictionary pDict)
        {
            RemoveFromBaseDict(pDict, KEY_VERTICES);
            RemoveFromBaseDict(pDict, KEY_CURVES);
            RemoveFromBaseDict(pDict, KEY_INTERIOR_COLOR);
            base.SetData(pDict);
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// Returns the live list rather than a copy. Assigning a new list does not call Edit or
        /// Rebuild, and it does not refresh the flattened hit-test list.
        /// </summary>
        public List<PolyPointItem> Points
        {
            get { return m_oPoints; }
            set { m_oPoints = value; }
        }

        /// <summary>
        /// Closed shapes get an implicit segment from the last vertex back to the first. This
        /// affects the duplicate-vertex check in ParseData, curve flattening, the extra vertex in
        /// RebuildData and the closing segment in DrawShape.
        /// </summary>
        public virtual bool IsClosed
        {
            get { return true; }
        }

        /// <summary>
        /// Replaces all vertices with plain points that have no Bezier handles. It needs m_oPoints
        /// to be non-null and does not call Edit or Rebuild.
        /// </summary>
        public void SetPoints(List<PointF> pPoints)
        {
            m_oPoints.Clear();
            foreach (PointF pPoint in pPoints)
            {
                m_oPoints.Add(new PolyPointItem(pPoint));
            }
        }

        /// <summary>
        /// Color.Transparent means "no fill": RebuildData then removes the IC key, and ParseData
        /// returns Transparent when IC is missing.
        /// </summary>
        public override Color InteriorColor
        {
            get { return m_oInteriorColor; }
            set { m_oInteriorColor = value; }
        }

        /// <summary>
        /// A value of -1 or less means no limit. Any positive value caps the vertex count:
        /// PointLimit 3 keeps only the first 6 numbers of Vertices and the first 15 of Curves.
        /// </summary>
        protected virtual int PointLimit
        {
            get { return -1; }
        }

        #endregion Properties

        #region Parse Data Methods

        /// <summary>
        /// The base parses first. The method then rebuilds m_oPoints from scratch, so any earlier
        /// edits that were not written to the dictionary are lost.
        /// </summary>
        protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
        {
            base.ParseData(pBuildStreams, pApplyUserUnitScale);
            m_oPoints = new List<PolyPointItem>();

            // GetObject resolves the entry stored under each key, and the as-casts turn anything
            // that is not an array into null, so a malformed entry counts as absent.
            PDFArray oPointArray = m_oDoc.GetObject(bmc[KEY_VERTICES]) as PDFArray;
            PDFArray oCurveArray = m_oDoc.GetObject(bmc[KEY_CURVES]) as PDFArray;

            // Without curves the flattened list is just the vertices; with curves it is computed
            // later by FlattenCurve once every handle is known.
            bool bHasCurves = oCurveArray != null;

            if (!bHasCurves)
                m_oPointsAAFlat = new List<PointF>();

            if (oPointArray != null)
            {
                int iPointsCount = oPointArray.Length;

                // Vertices stores two numbers per point, so the point limit is doubled to get a
                // number count.
                int iLimit = PointLimit * 2;
                if (iLimit > 0 && iPointsCount > iLimit)
                    iPointsCount = iLimit;

                bool bIsClosed = IsClosed;
                // The radius measurement is handled as open here, so its last point is kept even
                // when it coincides with the first.
                if (this is AnnotationMeasureRadius)
                    bIsClosed = false;

                // This is the X index of the last complete pair. For 8 numbers it is 6, and the
                // loop condition skips any trailing unpaired number.
                int lastPointIndex = iPointsCount - 2;
                for (int i = 0; i < iPointsCount - 1; i += 2)
                {
                    float fX = (oPointArray[i] as PDFNumber).ValueFloat;
                    float fY = (oPointArray[i + 1] as PDFNumber).ValueFloat;
                    PointF ptPoint = new PointF(fX, fY);

                    // A closed shape may store its first vertex again at the end. That copy is
                    // dropped because the closing segment is implicit: [0,0, 10,0, 10,10, 0,0]
                    // yields three points.
                    if (bIsClosed && i == lastPointIndex && m_oPoints.Count > 0 && GraphicUtil.ComparePoints(ptPoint, m_oPoints[0].Point))
                        break;

                    m_oPoints.Add(new PolyPointItem(ptPoint));

                    if (!bHasCurves)
                        m_oPointsAAFlat.Add(ptPoint);
                }
            }

            if (bHasCurves)
            {
                int iCurvesCount = oCurveArray.Length;

                // Each curve record is five numbers, so the point limit is multiplied by 5.
                int iLimit = PointLimit * 5;
                if (iLimit > 0 && iCurvesCount > iLimit)
                    iCurvesCount = iLimit;

                // Each record holds a vertex index, then the previous handle's X and Y, then the
                // next handle's X and Y. The i + 4 test skips an incomplete final record, and
                // records with an out-of-range index are ignored.
                for (int i = 0; i + 4 < iCurvesCount; i += 5)
                {
                    int iPointIndex = (oCurveArray[i] as PDFNumber).ValueInt;
                    if (iPointIndex < 0 || iPointIndex >= m_oPoints.Count)
                        continue;
                    float fPrevX = (oCurveArray[i + 1] as PDFNumber).ValueFloat;
                    float fPrevY = (oCurveArray[i + 2] as PDFNumber).ValueFloat;
                    float fNextX = (oCurveArray[i + 3] as PDFNumber).ValueFloat;
                    float fNextY = (oCurveArray[i + 4] as PDFNumber).ValueFloat;

                    PolyPointItem oItem = m_oPoints[iPointIndex];
                    oItem.SetControlPoints(new PointF(fPrevX, fPrevY), new PointF(fNextX, fNextY));
                }
                // The curved outline is approximated by straight segments at low tolerance. Those
                // segments are what hit-testing uses.
                m_oPointsAAFlat = GraphicUtil.FlattenCurve(m_oPoints, GraphicUtil.CurveToleranceQualityEnu.Low, IsClosed);
            }

            // The flattened outline is passed through the appearance matrix, the same transform
            // the control-point positions go through, so hit-tests line up with what is displayed.
            ThroughTheAAMatrix(m_oPointsAAFlat);

            PDFArray oInteriorColorArray = m_oDoc.GetObject(bmc[KEY_INTERIOR_COLOR]) as PDFArray;
            // A missing or non-array IC entry means no fill.
            if (oInteriorColorArray != null)
                m_oInteriorColor = ReadColor(oInteriorColorArray);
            else
                m_oInteriorColor = Color.Transparent;
        }

        /// <summary>
        /// The scale is recorded before anything else, so a call with a scale of zero or less is
        /// also cached and leaves m_oSelectRegion null. A positive scale gives the union of one
        /// thick strip per flattened segment.
        /// </summary>
        protected virtual void CreateSelectableRegion(float pScale)
        {
            m_fCachedSelectRegionScale = pScale;

            if (m_oSelectRegion != null)
            {
                // The old Region is a GDI+ object, so it is disposed before the reference is
                // replaced.
                m_oSelectRegion.Dispose();
                m_oSelectRegion = null;
            }

            if (pScale > 0f)
            {
                m_oSelectRegion = new Region();

                m_oSelectRegion.MakeEmpty();

                if (m_oPointsAAFlat != null && m_oPointsAAFlat.Count > 1)
                {
                    // By default the stroke extends half the border width on each side of the
                    // outline.
                    float fWidthLeft = m_fBorderWidth / 2f, fWidthRight = m_fBorderWidth / 2f;

                    if (m_oLineStyleData != null)
                    {
                        // The line style may place the stroke thickness unevenly to the left and
                        // right of the path, and which side is which depends on the winding
                        // direction. The winding is therefore worked out from the flattened points
                        // first.
                        bool bClockWise = GraphicUtil.IsPolygonClockWise(m_oPointsAAFlat);
                        m_oLineStyleData.GetThickness(bClockWise, m_fBorderWidth, out fWidthLeft, out fWidthRight);
                    }

                    int iCount = m_oPointsAAFlat.Count;
                    // Each segment between consecutive flattened points adds one strip. With
                    // curves, the flattened list already contains the curve approximation.
                    for (int i = 1; i < iCount; i++)
                    {
                        m_oSelectRegion.Union(GraphicUtil.GetSelectableRegionFromLine(m_oPointsAAFlat[i - 1], m_oPointsAAFlat[i], fWidthLeft, fWidthRight, pScale));
                    }

                    // Only AnnotationPolygon gets the closing strip from the last point back to
                    // the first; IsClosed is not consulted here.
                    if (this is AnnotationPolygon)
                    {
                        m_oSelectRegion.Union(GraphicUtil.GetSelectableRegionFromLine(m_oPointsAAFlat[iCount - 1], m_oPointsAAFlat[0], fWidthLeft, fWidthRight, pScale));
                    }
                }
            }
        }

        internal override void DrawBorder(APDFGraphics g)
        {
        }

        public override List<ControlPointHandleBar> ControlPointsHandlebar
        {
            get { return m_oControlPointsHandlebar; }
        }

        /// <summary>
        /// Extra vertex lists that some subclasses edit together with the main one. Their points
        /// follow the main vertices in the control-point list, path by path, and null means there
        /// are none.
        /// </summary>
        public virtual List<List<PolyPointItem>> AlternatePaths
        {
            get { return null; }
        }

        /// <summary>
        /// Total number of vertices across all alternate paths, or 0 when there are none. It is
        /// used to find where the scale corners start in the control-point list.
        /// </summary>
        public int AlternatePointCount
        {
            get
            {
                var alternateList = AlternatePaths;

                int result = 0;

                if (alternateList != null)
                {
                    foreach (var pPoints in alternateList)
                    {
                        result += pPoints.Count;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Maps a flat control-point index to the list that owns it and the position inside that
        /// list. With 4 main points and alternate paths of 3 and 2 points, index 5 gives the first
        /// path at position 1 and index 8 gives the second path at position 1. Indices beyond all
        /// vertices, such as the scale corners, give null and -1.
        /// </summary>
        public void GetPath(int pIndex, out List<PolyPointItem> pPoints, out int pNewIndex)
        {
            pPoints = null;
            pNewIndex = -1;

            var alternatePath = this.AlternatePaths;

            if (pIndex < m_oPoints.Count)
            {
                pPoints = m_oPoints;
                pNewIndex = pIndex;
            }
            else if (alternatePath != null)
            {
                var origLength = m_oPoints.Count;

                foreach (var pPoints2 in alternatePath)
                {
                    int len = origLength + pPoints2.Count;

                    // len is the index just past the current alternate path, so the comparison
                    // picks the first path whose range contains pIndex.
                    if (pIndex < (len))
                    {
                        pPoints = pPoints2;
                        pNewIndex = pIndex - origLength;
                        break;
                    }

                    origLength += pPoints2.Count;
                }
            }
        }

        internal override void DefineControlPoints(ControlPointData pCPD, bool pResetAnchor)
        {
            if (pCPD.ControlPoints == null)
                pCPD.ControlPoints = new List<ControlPoint>();
            if (m_oControlPointsHandlebar == null)
                m_oControlPointsHandlebar = new List<ControlPointHandleBar>();

            // Setup Control Point Handlebar
            var paths = AlternatePaths;
            var alternatePointCount = AlternatePointCount;

            // The expected count is one entry per main and alternate vertex, four scale corners
            // and one more for the rotation point. If the count differs, the whole list is
            // rebuilt; if it matches, the existing ControlPoint objects are moved in place so that
            // references held elsewhere stay valid.
            if (pCPD.ControlPoints.Count != m_oPoints.Count + alternatePointCount + 4 + 1)
            {
                pCPD.ControlPoints.Clear();
                // Handle bars reference the old vertex ControlPoint objects, so they are cleared
                // together with the list.
                m_oControlPointsHandlebar.Clear();
                foreach (PolyPointItem oItem in m_oPoints)
                {
                    // Vertices are stored in annotation space, but control points are displayed in
                    // transformed space, so each position goes through ThroughTheAAMatrix.
                    ControlPoint ccpp = new ControlPoint(this, ThroughTheAAMatrix(oItem.Point));
                    pCPD.ControlPoints.Add(ccpp);
                    if (oItem.HasControlPointPrev)
                        m_oControlPointsHandlebar.Add(new ControlPointHandleBar(ccpp, ControlPointHandleBar.HandlerBarDirectionEnu.Prev, ThroughTheAAMatrix(oItem.ControlPointPrev)));
                    if (oItem.HasControlPointNext)
                        m_oControlPointsHandlebar.Add(new ControlPointHandleBar(ccpp, ControlPointHandleBar.HandlerBarDirectionEnu.Next, ThroughTheAAMatrix(oItem.ControlPointNext)));
                }

                if (paths != null)
                {
                    foreach (var path in paths)
                    {
                        foreach (var oItem in path)
                        {
                            var ccpp = new ControlPoint(this, ThroughTheAAMatrix(oItem.Point));
                            pCPD.ControlPoints.Add(ccpp);
                            if (oItem.HasControlPointPrev)
                                m_oControlPointsHandlebar.Add(new ControlPointHandleBar(ccpp, ControlPointHandleBar.HandlerBarDirectionEnu.Prev, ThroughTheAAMatrix(oItem.ControlPointPrev)));
                            if (oItem.HasControlPointNext)
                                m_oControlPointsHandlebar.Add(new ControlPointHandleBar(ccpp, ControlPointHandleBar.HandlerBarDirectionEnu.Next, ThroughTheAAMatrix(oItem.ControlPointNext)));
                        }
                    }
                }

                RectangleF oRect;

                // For a radius measurement with an angle over 180, the scale box is the square
                // around the second point with a half-side equal to the distance between the first
                // two points. For example, points (0,0) and (3,4) give a radius of 5 and the
                // rectangle (-2, -1, 10, 10).
                if (this is AnnotationMeasureRadius && ((AnnotationMeasureRadius)this).Angle > 180)
                {
                    float iRadius = GraphicUtil.LineLength(this.m_oPoints[0], this.m_oPoints[1]);
                    oRect = new RectangleF(this.m_oPoints[1].Point.X - iRadius, this.m_oPoints[1].Point.Y - iRadius, iRadius * 2, iRadius * 2);
                }
                else
                {
                    oRect = GraphicUtil.FindBoundingBoxPoints(m_oPoints);
                }

                // The rectangle's Location is treated as the lower-left corner. The order added
                // below (lower-left, lower-right, upper-left, upper-right) is what the index
                // offsets 0 to 3 mean in ControlPointDefaultAnchor, GetOppositeControlPoint and
                // GetAdjacentControlPoint.
                pCPD.ControlPointLowerLeft = new ControlPoint(this, ThroughTheAAMatrix(oRect.Location), ControlPoint.TypeEnum.Scale);
                pCPD.ControlPointLowerRight = new ControlPoint(this, ThroughTheAAMatrix(new PointF(oRect.X + oRect.Width, oRect.Y)), ControlPoint.TypeEnum.Scale);
                pCPD.ControlPointUpperLeft = new ControlPoint(this, ThroughTheAAMatrix(new PointF(oRect.X, oRect.Y + oRect.Height)), ControlPoint.TypeEnum.Scale);
                pCPD.ControlPointUpperRight = new ControlPoint(this, ThroughTheAAMatrix(new PointF(oRect.X + oRect.Width, oRect.Y + oRect.Height)), ControlPoint.TypeEnum.Scale);

                pCPD.ControlPoints.Add(pCPD.ControlPointLowerLeft);
                pCPD.ControlPoints.Add(pCPD.ControlPointLowerRight);
                pCPD.ControlPoints.Add(pCPD.ControlPointUpperLeft);
                pCPD.ControlPoints.Add(pCPD.ControlPointUpperRight);

                // Passes true because the list was rebuilt; the in-place branch passes false.
                DefineControlPointRotation(pCPD, true);
            }
            else
            {
                // MoveControlPointsInternal walks the main vertices and then each alternate path
                // in the same order used when the list was built. It returns the index just past
                // them, which is the first scale corner.
                int iCounter = 0;

                iCounter = this.MoveControlPointsInternal(m_oPoints, iCounter);
                if (paths != null)
                {
                    foreach (var path in paths)
                    {
                        iCounter = MoveControlPointsInternal(path, iCounter);
                    }
                }

                RectangleF oRect;

                if (this is AnnotationMeasureRadius && ((AnnotationMeasureRadius)this).Angle > 180)
                {
                    float iRadius = GraphicUtil.LineLength(this.m_oPoints[0].Point, this.m_oPoints[1].Point);
                    oRect = new RectangleF(this.m_oPoints[1].Point.X - iRadius, this.m_oPoints[1].Point.Y - iRadius, iRadius * 2, iRadius * 2);
                }
                else
                {
                    oRect = GraphicUtil.FindBoundingBoxPoints(m_oPoints);
                }

                // The corners are updated at the same offsets and in the same order in which the
                // rebuild branch added them.
                pCPD.ControlPoints[iCounter].PointF = ThroughTheAAMatrix(oRect.Location);
                pCPD.ControlPoints[iCounter + 1].PointF = ThroughTheAAMatrix(new PointF(oRect.X + oRect.Width, oRect.Y));
                pCPD.ControlPoints[iCounter + 2].PointF = ThroughTheAAMatrix(new PointF(oRect.X, oRect.Y + oRect.Height));
                pCPD.ControlPoints[iCounter + 3].PointF = ThroughTheAAMatrix(new PointF(oRect.X + oRect.Width, oRect.Y + oRect.Height));

                DefineControlPointRotation(pCPD, false);
            }

            // Grouped annotations also get the base class's control-point setup, after the vertex
            // and corner entries are in place.
            if (this.IsGrouped)
                base.DefineControlPoints(pCPD, pResetAnchor);
        }

        /// <summary>
        /// Repositions the vertex control points for one list, starting at pIndex, and reconciles
        /// the handle bars with each vertex's current handles. It reads the ControlPointData
        /// property, so it expects that to be the same object DefineControlPoints was given. It
        /// returns pIndex plus the list length.
        /// </summary>
        private int MoveControlPointsInternal(List<PolyPointItem> pPoints, int pIndex)
        {
            var cpd = ControlPointData;

            for (int i = 0; i < pPoints.Count; i++)
            {
                var item = pPoints[i];
                var cp = cpd.ControlPoints[i + pIndex];

                cp.PointF = ThroughTheAAMatrix(item.Point);

                bool hasPrev = false;
                bool hasNext = false;

                // Every handle bar is scanned for each vertex, and only those whose Reference is
                // this vertex's ControlPoint are touched.
                for (int j = 0; j < m_oControlPointsHandlebar.Count; j++)
                {
                    var handlebar = m_oControlPointsHandlebar[j];

                    if (handlebar.Reference == cp)
                    {
                        switch (handlebar.Direction)
                        {
                            case ControlPointHandleBar.HandlerBarDirectionEnu.Prev:
                                hasPrev = true;
                                if (item.HasControlPointPrev)
                                {
                                    handlebar.PointF = ThroughTheAAMatrix(item.ControlPointPrev);
                                }
                                else
                                {
                                    m_oControlPointsHandlebar.RemoveAt(j);
                                    // After RemoveAt the next bar moves into slot j, so j is
                                    // stepped back to keep that bar from being skipped.
                                    j--;
                                }

                                break;

                            case ControlPointHandleBar.HandlerBarDirectionEnu.Next:
                                hasNext = true;
                                if (item.HasControlPointNext)
                                {
                                    handlebar.PointF = ThroughTheAAMatrix(item.ControlPointNext);
                                }
                                else
                                {
                                    m_oControlPointsHandlebar.RemoveAt(j);
                                    j--;
                                }

                                break;
                        }
                    }
                }

                // Adds a bar for a handle that exists on the vertex but had no bar yet, for
                // example one that was set since the list was last built.
                if (item.HasControlPointPrev && !hasPrev)
                {
                    m_oControlPointsHandlebar.Add(new ControlPointHandleBar(cp, ControlPointHandleBar.HandlerBarDirectionEnu.Prev, ThroughTheAAMatrix(item.ControlPointPrev)));
                }
                if (item.HasControlPointNext && !hasNext)
                {
                    m_oControlPointsHandlebar.Add(new ControlPointHandleBar(cp, ControlPointHandleBar.HandlerBarDirectionEnu.Next, ThroughTheAAMatrix(item.ControlPointNext)));
                }
            }

            return pIndex + pPoints.Count;
        }

        /// <summary>
        /// Picks the scale corner used as the default anchor, chosen by page rotation: 0 gives
        /// upper-left, 90 lower-left, 180 lower-right, and 270 upper-right. Any other value also
        /// gives upper-left.
        /// </summary>
        public override ControlPoint ControlPointDefaultAnchor
        {
            get
            {
                ControlPointData oCPD = ControlPointData;
                if (oCPD.ControlPoints == null) return null;
                if (IsGroupedParent) return base.ControlPointDefaultAnchor;

                // The scale corners directly follow the main and alternate vertices, so the index
                // is counted from the start of the list.
                int iCounter = m_oPoints.Count + AlternatePointCount;

                switch (m_oPage.Rotate % 360)
                {
                    case 0: return oCPD.ControlPoints[iCounter + 2];
                    case 90: return oCPD.ControlPoints[iCounter + 0];
                    case 180: return oCPD.ControlPoints[iCounter + 1];
                    case 270: return oCPD.ControlPoints[iCounter + 3];
                }

                return oCPD.ControlPoints[iCounter + 2];
            }
        }

        public override ControlPoint GetOppositeControlPoint(ControlPoint pControlPoint)
        {
            var oCPD = this.ControlPointData;
            if (oCPD.ControlPoints == null || m_oPoints == null) return null;
            if (IsGroupedParent) return base.GetOppositeControlPoint(pControlPoint);

            var len = m_oPoints.Count + this.AlternatePointCount;
            // Subtracting the vertex count turns a corner's list position into 0 to 3. A vertex or
            // an unknown point produces a value outside that range, so the method returns null.
            var iIndex = oCPD.ControlPoints.IndexOf(pControlPoint) - len;

            switch (iIndex)
            {
                // Each corner is paired with the diagonally opposite one: lower-left with
                // upper-right, and lower-right with upper-left.
                case 0: return oCPD.ControlPoints[len + 3];
                case 2: return oCPD.ControlPoints[len + 1];
                case 1: return oCPD.ControlPoints[len + 2];
                case 3: return oCPD.ControlPoints[len + 0];
            }

            return null;
        }

        public override ControlPoint GetAdjacentControlPoint(ControlPoint pControlPoint)
        {
            var oCPD = this.ControlPointData;
            if (oCPD.ControlPoints == null || m_oPoints == null) return null;
            if (IsGroupedParent) return base.GetAdjacentControlPoint(pControlPoint);

            var len = m_oPoints.Count + this.AlternatePointCount;
            // Uses the same corner offsets as GetOppositeControlPoint.
            var iIndex = oCPD.ControlPoints.IndexOf(pControlPoint) - len;

            switch (iIndex)
            {
                // Each corner maps to its neighbour in the cycle lower-left, upper-left,
                // upper-right, lower-right, then back to lower-left.
                case 0: return oCPD.ControlPoints[len + 2];
                case 2: return oCPD.ControlPoints[len + 3];
                case 1: return oCPD.ControlPoints[len + 0];
                case 3: return oCPD.ControlPoints[len + 1];
            }

            return null;
        }

        /// <summary>
        /// Only pScale decides whether the cached region is rebuilt. Scales are compared with the
        /// PDFUtil float tolerance, so tiny zoom differences reuse the cache.
        /// </summary>
        public override Region GetSelectableRegion(int pDocRotation, float pScale, float pBaseScale)
        {
            if (!PDFUtil.CompareFloat(m_fCachedSelectRegionScale, pScale))
                CreateSelectableRegion(pScale);

            return m_oSelectRegion;
        }

        protected override bool InSpace(Space pSpace)
        {
            RectangleF boundingRect;

            // A quick reject: if the transformed appearance box does not touch the space's box, no
            // vertex can lie inside it.
            boundingRect = ThroughTheAAMatrixBounding(m_rAPBBox);
            if (!boundingRect.IntersectsWith(pSpace.BBox))
                return false;

            if (pSpace.IsRectangle)
            {
                // For a rectangular space, every flattened point must be inside it.
                foreach (PointF pPoint in m_oPointsAAFlat)
                {
                    if (!pSpace.Contains(pPoint))
                        return false;
                }
                return true;
            }

            // Do an exact check
            List<PointF> oSpacePointsAAFlat = GraphicUtil.FlattenCurve(pSpace.Path, GraphicUtil.CurveToleranceQualityEnu.Low, true);
            return GraphicUtil.Contains(m_oPointsAAFlat, oSpacePointsAAFlat, 0.0f, 0.0f);
        }

        /// <summary>
        /// Rotates the vertices about the centre of the rect box by the page rotation, then calls
        /// the subclass hook, then moves the shape to pPoint through MoveToAdjustRotation.
        /// </summary>
        public override void PositionNormalized(PointF pPoint, bool pMultiSelect)
        {
            int iPageRotation = this.Page.Rotate;
            if (iPageRotation > 0)
            {
                Matrix oMatrix = new Matrix();
                float fCenterX = m_rRectBox.X + m_rRectBox.Width / 2f;
                float fCenterY = m_rRectBox.Y + m_rRectBox.Height / 2f;

                // At 90 or 270 degrees the box's width and height and its X and Y are swapped, and
                // the first translation uses the swapped centre. For a box at (10, 20) sized 100
                // by 50 at 90 degrees, the old centre (60, 45) maps to (45, 60), which is the
                // centre of the swapped box at (20, 10) sized 50 by 100.
                if (iPageRotation % 180 == 90)
                {
                    float fTempFloat = m_rRectBox.Height;
                    m_rRectBox.Height = m_rRectBox.Width;
                    m_rRectBox.Width = fTempFloat;

                    fTempFloat = m_rRectBox.X;
                    m_rRectBox.X = m_rRectBox.Y;
                    m_rRectBox.Y = fTempFloat;
                    oMatrix.Translate(fCenterY, fCenterX);
                }
                else
                {
                    oMatrix.Translate(fCenterX, fCenterY);
                }

                oMatrix.Rotate(iPageRotation);
                oMatrix.Translate(-fCenterX, -fCenterY);

                GraphicUtil.TransformPoints(oMatrix, m_oPoints);
                var paths = AlternatePaths;
                if (paths != null)
                {
                    foreach (var path in paths)
                    {
                        GraphicUtil.TransformPoints(oMatrix, path);
                    }
                }
                // Matrix wraps a GDI+ resource, so it is disposed once the points are transformed.
                oMatrix.Dispose();
            }

            ProcessPositionNormalized(iPageRotation);

            MoveToAdjustRotation(pPoint);
        }

        protected virtual void ProcessPositionNormalized(int pPageRotation)
        {

        }

        /// <summary>
        /// First shifts the shape so the box origin is at (0,0). It then undoes the original page
        /// rotation around the box centre, runs the subclass hook and shifts to the origin again,
        /// since the rotation can move the shape.
        /// </summary>
        public override void Normalize(int pOriginalRotation, bool pMultiSelect)
        {
            Normalize(Point.Empty, true, true);

            if (pOriginalRotation > 0)
            {
                Matrix oMatrix = new Matrix();
                // The centre is taken from width and height alone because the box origin is
                // treated as being at the origin.
                float fCenterX = m_rRectBox.Width / 2f;
                float fCenterY = m_rRectBox.Height / 2f;

                if (pOriginalRotation % 180 == 90)
                {
                    float fTempFloat = m_rRectBox.Height;
                    m_rRectBox.Height = m_rRectBox.Width;
                    m_rRectBox.Width = fTempFloat;

                    oMatrix.Translate(fCenterY, fCenterX);
                }
                else
                {
                    oMatrix.Translate(fCenterX, fCenterY);
                }

                // Rotating by the negative angle reverses the rotation applied in
                // PositionNormalized.
                oMatrix.Rotate(-pOriginalRotation);
                oMatrix.Translate(-fCenterX, -fCenterY);

                GraphicUtil.TransformPoints(oMatrix, m_oPoints);
                var paths = AlternatePaths;
                if (paths != null)
                {
                    foreach (var path in paths)
                    {
                        GraphicUtil.TransformPoints(oMatrix, path);
                    }
                }
                oMatrix.Dispose();
            }

            ProcessNormalize(pOriginalRotation);

            MoveTo(Point.Empty, false, true);
        }

        protected virtual void ProcessNormalize(int pOrginalRotation)
        {

        }

        /// <summary>
        /// Moving means shifting every vertex so the box origin lands on pPoint, followed by a
        /// rebuild.
        /// </summary>
        public override void MoveTo(PointF pPoint, bool pMultiSelect, bool pMoveGroupCenter = false)
        {
            Normalize(pPoint, true, pMoveGroupCenter);
        }

        /// <summary>
        /// The offset is the box origin minus the target, and every vertex and handle is shifted by
        /// its negative. For a box at X = 50 and a target X of 10, the offset is 40 and every point
        /// moves by -40. When requested for a grouped parent, the group centre is shifted by the
        /// same amount.
        /// </summary>
        private void Normalize(PointF pPoint, bool pRebuild, bool pMoveGroupCenter = false)
        {
            Edit();
            float fOffsetX = m_rRectBox.X - pPoint.X;
            float fOffsetY = m_rRectBox.Y - pPoint.Y;

            if (pMoveGroupCenter & IsGroupedParent)
                m_pGroupCenter = new PointF(m_pGroupCenter.X - fOffsetX, m_pGroupCenter.Y - fOffsetY);

            foreach (PolyPointItem oItem in m_oPoints)
            {
                oItem.Offset(-fOffsetX, -fOffsetY);
            }
            var paths = AlternatePaths;
            if (paths != null)
            {
                foreach (var path in paths)
                {
                    foreach (var item in path)
                    {
                        item.Offset(-fOffsetX, -fOffsetY);
                    }
                }
            }
            if (pRebuild)
                Rebuild();
        }

        /// <summary>
        /// Applies the same bounding-box mapping to the main and alternate vertex lists within one
        /// Edit and Rebuild pair.
        /// </summary>
        public override void MoveToBoundingBox(RectangleF pGroupBox, float pOffsetX, float pOffsetY, float pScaleX, float pScaleY)
        {
            Edit();

            MoveToBoundingBox(pGroupBox, pOffsetX, pOffsetY, pScaleX, pScaleY, m_oPoints);
            var paths = AlternatePaths;
            if (paths != null)
            {
                foreach (var path in paths)
                {
                    MoveToBoundingBox(pGroupBox, pOffsetX, pOffsetY, pScaleX, pScaleY, path);
                }
            }

            Rebuild();
        }

        /// <summary>
        /// Maps every point and handle relative to the group box origin: the distance is scaled,
        /// then offset, then the origin is added back. With a box X of 100, a scale of 2 and an
        /// offset of 10, a point at X = 150 becomes 50 * 2 + 10 + 100 = 210.
        /// </summary>
        public static void MoveToBoundingBox(RectangleF pGroupBox, float pOffsetX, float pOffsetY, float pScaleX, float pScaleY, List<PolyPointItem> pPoints)
        {
            GraphicUtil.PointFHandler oHandler = null;

            foreach (PolyPointItem oItem in pPoints)
            {
                // The following creates a PointFHandler to move the given PolyPointItem to
                // the given bounding box
                PolyPointItem itemCopy = oItem;
                // The handler depends only on the arguments, so one delegate is created and reused
                // for every item.
                if (oHandler == null)
                    oHandler = (PointF pPoint) =>
                    {
                        return new PointF((pPoint.X - pGroupBox.X) * pScaleX + pOffsetX + pGroupBox.X,
                                (pPoint.Y - pGroupBox.Y) * pScaleY + pOffsetY + pGroupBox.Y);
                    };

                itemCopy.ProcessPoints(oHandler);
            }
        }

        /// <summary>
        /// Makes the first main vertex the anchor; nothing changes when the control-point list is
        /// empty.
        /// </summary>
        public void SetFirstControlPointAsAnchor()
        {
            var cpd = ControlPointData;
            if (cpd.ControlPoints.Count > 0)
            {
                cpd.AnchorPoint = cpd.ControlPoints[0];
            }
        }

        /// <summary>
        /// Moves one Bezier handle of the vertex its bar belongs to and makes that vertex the
        /// anchor. The screen point is first converted back into annotation space.
        /// </summary>
        public virtual void MoveControlPointHandleBar(ControlPointHandleBar pHandleBar, PointF pPoint, bool pProcessSmooth)
        {
            var cpd = ControlPointData;

            PointF ptLocalPoint;
            ptLocalPoint = BackThroughTheAAMatrix(pPoint);

            int index = cpd.ControlPoints.IndexOf(pHandleBar.Reference);
            if (index >= 0)
            {
                cpd.AnchorPoint = pHandleBar.Reference;
                List<PolyPointItem> points;
                int tempIndex;
                // The bar's reference is located in the flat control-point list and then mapped to
                // its owning path, so handles on alternate paths work too.
                GetPath(index, out points, out tempIndex);

                if (points == null || tempIndex < 0)
                    return;

                var item = points[tempIndex];
                // The opposite handle is adjusted only when the caller asks for it and the vertex
                // is marked smooth.
                bool processSmooth = pProcessSmooth && item.IsSmooth;

                Edit();

                switch (pHandleBar.Direction)
                {
                    case ControlPointHandleBar.HandlerBarDirectionEnu.Prev:
                        item.ControlPointPrev = ptLocalPoint;
                        if (processSmooth)
                            item.ControlPointNext = GraphicUtil.GetLineIndent(item.Point, ptLocalPoint, GraphicUtil.LineLength(item.ControlPointNext, item.Point));
                        break;

                    case ControlPointHandleBar.HandlerBarDirectionEnu.Next:
                        item.ControlPointNext = ptLocalPoint;
                        if (processSmooth)
                            item.ControlPointPrev = GraphicUtil.GetLineIndent(item.Point, ptLocalPoint, GraphicUtil.LineLength(item.ControlPointPrev, item.Point));
                        break;
                }
                Rebuild();
            }
        }

        /// <summary>
        /// Sends the drag to the right handler: a scale corner of a group goes to the base, a
        /// handle bar moves a Bezier handle, a local scale corner resizes the whole shape, and a
        /// Text-type point moves a single vertex.
        /// </summary>
        public override void MoveControlPoint(ControlPoint pControlPoint, PointF pPoint)
        {
            if (pControlPoint.Group && pControlPoint.BallType == ControlPoint.TypeEnum.Scale)
            {
                base.MoveControlPoint(pControlPoint, pPoint);
                return;
            }
            if (pControlPoint is ControlPointHandleBar)
            {
                MoveControlPointHandleBar(pControlPoint as ControlPointHandleBar, pPoint, true);
                return;
            }

            var cpd = ControlPointData;

            PointF ptLocalPoint;
            ptLocalPoint = BackThroughTheAAMatrix(pPoint);

            // The dragged point becomes the anchor before the index check, even if the point is
            // not in the list.
            cpd.AnchorPoint = pControlPoint;

            int nControlPointIndex = cpd.ControlPoints.IndexOf(pControlPoint);
            if (nControlPointIndex >= 0)
            {
                if (pControlPoint.BallType == ControlPoint.TypeEnum.Scale)
                {
                    // The corner opposite the dragged one stays fixed. The new box is the
                    // rectangle spanned by that fixed corner and the dragged point, both in
                    // annotation space.
                    ControlPoint oOppositeControlPoint = GetOppositeControlPoint(pControlPoint);
                    PointF ptLocalPointOrig = BackThroughTheAAMatrix(oOppositeControlPoint.PointF);
                    RectangleF oRect = PDFRectangle.GetRectangle(ptLocalPointOrig, ptLocalPoint);

                    RectangleF oBackup = BackThroughAAMatrixBox;

                    // The offset is how far the point we are anchoring off of is moved
                    float iOffsetX = oRect.X - oBackup.X;
                    float iOffseyY = oRect.Y - oBackup.Y;

                    // By change in scale is the ratio of the new rect to the old rect
                    // A ratio of 1 is no change
                    float iChangeScaleX = 1;
                    // A zero-width or zero-height box keeps a scale of 1 to avoid dividing by
                    // zero. For an old box of (0,0,100,50) with a drag to (200,50) from the fixed
                    // corner (0,0), the offset is 0, scaleX is 2 and scaleY is 1.
                    if (!PDFUtil.CompareFloat(oBackup.Width, 0))
                        iChangeScaleX = oRect.Width / oBackup.Width;

                    float iChangeScaleY = 1;
                    if (!PDFUtil.CompareFloat(oBackup.Height, 0))
                        iChangeScaleY = oRect.Height / oBackup.Height;

                    MoveToBoundingBox(oBackup, iOffsetX, iOffseyY, iChangeScaleX, iChangeScaleY);
                }
                else if (pControlPoint.BallType == ControlPoint.TypeEnum.Text)
                {
                    List<PolyPointItem> pPoints;
                    int newIndex;
                    GetPath(nControlPointIndex, out pPoints, out newIndex);

                    if (pPoints != null && newIndex >= 0)
                    {
                        PolyPointItem oItem = pPoints[newIndex];
                        // The vertex is moved by the difference between the drag point and its
                        // current position, so Offset also carries its handles, as it does in
                        // Normalize.
                        float fDragX = ptLocalPoint.X - oItem.Point.X;
                        float fDragY = ptLocalPoint.Y - oItem.Point.Y;
                        Edit();
                        oItem.Offset(fDragX, fDragY);
                        Rebuild();
                    }
                }
            }
        }

        /// <summary>
        /// Flips all vertex lists about the centre of the main vertices' bounding box. On a page
        /// rotated 90 or 270 degrees the axes are swapped, so the flip matches what the viewer
        /// sees.
        /// </summary>
        public override void Mirror(MirrorModeEnum pMode)
        {
            RectangleF oBox = GraphicUtil.FindBoundingBoxPoints(m_oPoints);
            PointF ptCenter = GraphicUtil.FindCenter(oBox);

            Matrix oMatrix = new Matrix();
            oMatrix.Translate(ptCenter.X, ptCenter.Y);

            bool bRotated = m_oPage.Rotate == 90 || m_oPage.Rotate == 270;

            switch (pMode)
            {
                case MirrorModeEnum.Horizontal:
                    if (bRotated)
                        oMatrix.Scale(1, -1);
                    else
                        oMatrix.Scale(-1, 1);
                    break;

                case MirrorModeEnum.Vertical:
                    if (bRotated)
                        oMatrix.Scale(-1, 1);
                    else
                        oMatrix.Scale(1, -1);
                    break;
            }

            oMatrix.Translate(-ptCenter.X, -ptCenter.Y);

            GraphicUtil.TransformPoints(oMatrix, m_oPoints);
            var paths = AlternatePaths;
            if (paths != null)
            {
                foreach (var path in paths)
                {
                    GraphicUtil.TransformPoints(oMatrix, path);
                }
            }
            oMatrix.Dispose();
        }

        /// <summary>
        /// Serialises the vertices as flat X,Y pairs. A curve record is written for any vertex that
        /// has at least one handle; it contains the vertex index followed by both handle positions.
        /// </summary>
        protected override void RebuildData()
        {
            PDFArray oVertices = new PDFArray();
            PDFArray oCurves = new PDFArray();
            for (int i = 0; i < m_oPoints.Count; i++)
            {
                PolyPointItem oItem = m_oPoints[i];
                oVertices.Add(new PDFNumber(oItem.Point.X));
                oVertices.Add(new PDFNumber(oItem.Point.Y));

                if (oItem.HasControlPointNext || oItem.HasControlPointPrev)
                {
                    oCurves.Add(i);
                    oCurves.Add(oItem.ControlPointPrev.X);
                    oCurves.Add(oItem.ControlPointPrev.Y);
                    oCurves.Add(oItem.ControlPointNext.X);
                    oCurves.Add(oItem.ControlPointNext.Y);
                }
            }

            if (IsClosed)
            {
                // For a closed shape with exactly two points, a third vertex computed by
                // GetLineIndent at a distance of 0.0015 from the two points is written. It goes
                // into the array only, not into m_oPoints.
                if (m_oPoints.Count == 2)
                {
                    var ptOffset = GraphicUtil.GetLineIndent(m_oPoints[0].Point, m_oPoints[1].Point, 0.0015f);
                    oVertices.Add(ptOffset.X);
                    oVertices.Add(ptOffset.Y);
                }
            }

            bmc[KEY_VERTICES] = oVertices;
            // The Curves key is removed when no vertex has handles, so ParseData takes the
            // straight-line path next time.
            if (oCurves.Length > 0)
            {
                bmc[KEY_CURVES] = oCurves;
            }
            else
            {
                bmc.Remove(KEY_CURVES);
            }

            // A transparent fill removes IC, which ParseData reads back as Transparent.
            if (!IsColorTransparent(m_oInteriorColor))
                bmc[KEY_INTERIOR_COLOR] = WriteColor(m_oInteriorColor);
            else
                bmc.Remove(KEY_INTERIOR_COLOR);

            base.RebuildData();
        }

        /// <summary>
        /// Builds one path through every vertex, mapping each point through the appearance matrix
        /// and then through pHandler. A segment becomes a Bezier when either end has a handle on
        /// that side, with a missing handle replaced by its endpoint; otherwise it is a straight
        /// line. With fewer than two points an empty path is drawn.
        /// </summary>
        public void DrawShape(APDFGraphics pGraphics, IPDFPen pPen, GraphicUtil.PointFHandler pHandler)
        {
            IPDFGraphicsPath oPath = pGraphics.CreateGraphicsPath();

            if (m_oPoints != null && m_oPoints.Count > 1)
            {
                for (int i = 0; i < m_oPoints.Count - 1; i++)
                {
                    PolyPointItem oItem1 = m_oPoints[i];
                    PolyPointItem oItem2 = m_oPoints[i + 1];

                    PointF pPt1 = pHandler(ThroughTheAAMatrix(oItem1.Point));
                    PointF pPt2 = pHandler(ThroughTheAAMatrix(oItem2.Point));

                    PointF ptC1 = pPt1;
                    PointF ptC2 = pPt2;

                    bool bHasNext = oItem1.HasControlPointNext;
                    if (bHasNext)
                        ptC1 = pHandler(ThroughTheAAMatrix(oItem1.ControlPointNext));

                    bool bHasPrev = oItem2.HasControlPointPrev;
                    if (bHasPrev)
                        ptC2 = pHandler(ThroughTheAAMatrix(oItem2.ControlPointPrev));

                    if (bHasNext || bHasPrev)
                    {
                        oPath.AddBezier(pPt1.X, pPt1.Y, ptC1.X, ptC1.Y, ptC2.X, ptC2.Y, pPt2.X, pPt2.Y);
                    }
                    else
                    {
                        oPath.AddLine(pPt1, pPt2);
                    }
                }

                // The closing segment runs from the last vertex to the first, using the last
                // vertex's next handle and the first vertex's previous handle.
                if (IsClosed)
                {
                    PolyPointItem oItem1 = m_oPoints[0];
                    PolyPointItem oItem2 = m_oPoints[m_oPoints.Count - 1];

                    PointF pPt1 = pHandler(ThroughTheAAMatrix(oItem2.Point));
                    PointF pPt2 = pHandler(ThroughTheAAMatrix(oItem1.Point));
                    PointF ptC1 = pPt1;
                    PointF ptC2 = pPt2;

                    bool bHasNext = oItem2.HasControlPointNext;
                    if (bHasNext)
                        ptC1 = pHandler(ThroughTheAAMatrix(oItem2.ControlPointNext));

                    bool bHasPrev = oItem1.HasControlPointPrev;
                    if (bHasPrev)
                        ptC2 = pHandler(ThroughTheAAMatrix(oItem1.ControlPointPrev));

                    if (bHasNext || bHasPrev)
                    {
                        oPath.AddBezier(pPt1.X, pPt1.Y, ptC1.X, ptC1.Y, ptC2.X, ptC2.Y, pPt2.X, pPt2.Y);
                    }
                    else
                    {
                        oPath.AddLine(pPt1, pPt2);
                    }
                }
            }

            pGraphics.DrawPath(pPen, oPath);

            // The path is created by the graphics object for this call only, so it is disposed
            // right after drawing.
            oPath.Dispose();
        }

        #endregion Parse Data Methods
    }
}
