/*
 * Turns the vertex list of a polygon-style PDF annotation into an editable model and back again.
 * ParseData reads the Vertices, Curves and IC entries of the annotation dictionary into m_oPoints,
 * which holds vertices with optional Bezier handles. It also builds m_oPointsAAFlat, a flattened
 * point list in AA space that hit testing, selection and Contains work on. RebuildData writes
 * m_oPoints back to the dictionary. The editing methods (moving, scaling, mirroring, normalizing
 * and dragging control points or handles) change m_oPoints, mostly between Edit() and Rebuild().
 * DefineControlPoints lays out ControlPointData in a fixed order: main vertices, then
 * alternate-path vertices, then four bounding corners, then the rotation points. GetPath,
 * ControlPointDefaultAnchor, GetOppositeControlPoint and GetAdjacentControlPoint all rely on that
 * order.
 */
using System;
using System.Collections.Generic;
using Mirilix.Types.Core.Enums;
using Mirilix.Core.Graphics;
using Mirilix.Core.SharedUtilities;
using DradeZa.Dependencies;
using DradeZa.Fonts;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Spaces;
using DradeZa.Util;

namespace DradeZa.Annotations
{
    public abstract class AnnotationPolyBase : AnnotationShapeBase
    {
        /// <summary>
        /// Hides the base NAME with its own identifier through the new modifier, so code that reads
        /// NAME through this type gets this string instead of the base one.
        /// </summary>
        public new const string NAME = "DradeZa.Annotations.AnnotationPolyBase";

        /// <summary>
        /// Vertices holds a flat run of numbers, two per vertex as x then y, in the order the
        /// points are drawn.
        /// </summary>
        protected const string KEY_VERTICES = "Vertices";
        /// <summary>
        /// Curves holds five numbers per curved vertex: the vertex index, the previous handle x and
        /// y, then the next handle x and y. ParseData reads this layout and RebuildData writes it.
        /// </summary>
        protected const string KEY_CURVES = "Curves";
        /// <summary>
        /// IC is the interior fill color array. It is removed from the dictionary when the color is
        /// transparent, and ParseData treats its absence as transparent.
        /// </summary>
        protected const string KEY_INTERIOR_COLOR = "IC";

        public const int ROTATION_POINT_REVERSE_OFFSET = 1;

        // The user can create arbitrary shapes but this is what we internally keep track of
        protected List<PolyPointItem> m_oPoints;
        /// <summary>
        /// Flattened outline in AA space. With no Curves array it holds the parsed vertices
        /// themselves; with curves it is the FlattenCurve result. It stays null until ParseData
        /// runs, and hit testing, InSpace and Contains all read it.
        /// </summary>
        protected List<BBPointF> m_oPointsAAFlat;
        /// <summary>
        /// Built lazily by CreateHitTester for one scale and disposed before it is replaced.
        /// </summary>
        protected IHitTester m_oHitTester;
        /// <summary>
        /// Scale that m_oHitTester was built for. GetHitTester compares it with the requested scale
        /// to decide whether to rebuild.
        /// </summary>
        protected float m_fCachedHitTesterScale;

        /// <summary>
        /// One bar per existing Bezier handle. Each bar keeps a reference to the vertex
        /// ControlPoint it belongs to, plus a Prev or Next direction, and
        /// ProcessUpdateControlPoints matches bars to vertices by that reference.
        /// </summary>
        protected List<ControlPointHandleBar> m_oControlPointsHandlebar;

        protected PDFRichText m_oDragRichText;

        public override AnnotationTypeEnu TYPE => AnnotationTypeEnu.Polygon;

        /// <summary>
        /// Loads an existing annotation from its dictionary. The point lists are filled later by
        /// ParseData, not here.
        /// </summary>
        internal AnnotationPolyBase(Page pParent, PDFDictionary pDict) : base(pParent, pDict)   
        {
            this.m_oDragRichText = null;
        }

        internal AnnotationPolyBase(Page pParent) : base(pParent)
        {
            // Creating a new annotation of this kind raises the document version to 1.5, the PDF
            // version that introduced polygon and polyline annotations.
            pParent.Document.SetVersion(1.5f);
            this.m_oDragRichText = null;
        }

        /// <summary>
        /// Vertices and Curves are copied only when IncludeDrawingData is requested, while IC is
        /// always copied. The base class then adds its own entries and produces the returned
        /// string.
        /// </summary>
        internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
        {
            if ((pGetDataFlgs & GetDataFlgs.IncludeDrawingData) == GetDataFlgs.IncludeDrawingData)
            {
                this.GetDataItem(pDict, KEY_VERTICES);
                this.GetDataItem(pDict, KEY_CURVES);
            }

            this.GetDataItem(pDict, KEY_INTERIOR_COLOR);

            return base.GetData(pDict, pGetDataFlgs);
        }

        /// <summary>
        /// Unlike GetData, this copies all three keys every time before the base class handles the
        /// rest.
        /// </summary>
        internal override void SetData(PDFDictionary pDict)
        {
            this.SetDataItem(pDict, KEY_VERTICES);
            this.SetDataItem(pDict, KEY_CURVES);
            this.SetDataItem(pDict, KEY_INTERIOR_COLOR);

            base.SetData(pDict);
        }


        /// <summary>
        /// Returns the live list, not a copy. Assigning a new list swaps the reference without
        /// calling Edit or Rebuild, so the dictionary and m_oPointsAAFlat keep their old content
        /// until a rebuild.
        /// </summary>
        public List<PolyPointItem> Points
        {
            get { return this.m_oPoints; }
            set { m_oPoints = value; }
        }

        /// <summary>
        /// Default for polygons; polyline-style subclasses can override it. ParseData, RebuildData
        /// and DrawShape all branch on it.
        /// </summary>
        public virtual bool IsClosed => true;

        /// <summary>
        /// Replaces every vertex with a plain PolyPointItem, so any Bezier handles on the old
        /// points are lost. It needs m_oPoints to exist already (ParseData creates it) and neither
        /// marks an edit nor rebuilds.
        /// </summary>
        public void SetPoints(List<BBPointF> pPoints)
        {
            this.m_oPoints.Clear();

            foreach (BBPointF afPoint in pPoints)
            {
                this.m_oPoints.Add(new PolyPointItem(afPoint));
            }
        }

        /// <summary>
        /// Maximum number of vertices to read. Any value of zero or below, such as the default -1,
        /// means no cap, because ParseData applies the cap only when the doubled or multiplied
        /// limit is positive.
        /// </summary>
        protected virtual int PointLimit => -1;

        /// <summary>
        /// Builds the point model from the dictionary after the base class has parsed its own data,
        /// so m_oDoc and m_oDict are ready to use.
        /// </summary>
        protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
        {
            base.ParseData(pBuildStreams, pApplyUserUnitScale);

            // A fresh list on every parse, so points left over from an earlier parse never
            // survive.
            m_oPoints = new List<PolyPointItem>();

            // Parse Vertex Data
            PDFArray poVertices = this.m_oDoc.GetXRefItem(this.m_oDict[KEY_VERTICES]) as PDFArray;
            PDFArray oCurves = m_oDoc.GetXRefItem(this.m_oDict[KEY_CURVES]) as PDFArray;
            // The mere presence of a Curves array decides how m_oPointsAAFlat is produced:
            // directly from the vertices when it is absent, or by flattening the curves when it is
            // present.
            bool bUsesCurves = oCurves != null;

            if (!bUsesCurves)
            {
                // In the curve case this list stays unassigned until FlattenCurve replaces it
                // below.
                m_oPointsAAFlat = new List<BBPointF>();
            }

            if (poVertices != null)
            {
                int pointCount = poVertices.Length;
                // The cap is counted in numbers, two per vertex. For example, PointLimit 3 gives a
                // cap of 6, so a Vertices array of 10 numbers is cut to 6 and yields 3 points.
                int pointLimit = this.PointLimit * 2;
                if (pointLimit > 0 && pointCount > pointLimit)
                {
                    pointCount = pointLimit;
                }

                //When the annotation is closed, the closing line is implied, so we do not store the end point in the point
                //list. We're skipping the closing point here, and we tell the PolyPointItem that it isn't closed.
                //The data model of AnnotationPolygon expects IsClosed to be false, and will therefor return
                //true from IsClosed.  For AnnotationPolyLine we do it this way to preserve backwards compatibility
                //with how we handled PolyLines before.  It didn't affect the Rendering because the start and the end
                //points are the same.
                bool isClosed = this.IsClosed;
                // Radius measurements keep their final point even when it lands on the first one,
                // so their vertex count is never reduced here.
                if (this is AnnotationMeasureRadius)
                    isClosed = false;

                // Index of the x value of the last complete pair. With 8 numbers the loop visits i
                // = 0, 2, 4 and 6, and only the pair at 6 can be dropped as the closing point.
                // With an odd count such as 7, the loop stops after i = 4, closingPoint (5) is
                // never reached, and the stray last number is ignored.
                int closingPoint = pointCount - 2;
                for (int i = 0; i < pointCount - 1; i += 2)
                {
                    float px = ((PDFNumber)poVertices[i]).ValueFloat;
                    float py = ((PDFNumber)poVertices[i + 1]).ValueFloat;
                    var p = new BBPointF(px, py);
                    // The last pair is dropped only when it repeats the first vertex, which is the
                    // implied closing vertex. Any other final point is kept.
                    if (isClosed && i == closingPoint && m_oPoints.Count > 0 && GraphicUtil.ComparePoints(p, m_oPoints[0].Point))
                    {
                        break;
                    }

                    this.m_oPoints.Add(new PolyPointItem(p));

                    if (!bUsesCurves)
                    {
                        // Without curves the flattened list is simply the vertices, in the same
                        // order.
                        this.m_oPointsAAFlat.Add(p);
                    }
                }
            }
            
            if (bUsesCurves)
            {
                int x = oCurves.Length;
                // Five numbers per allowed vertex, applied only when PointLimit is positive.
                int y = this.PointLimit * 5;
                // The Curves array is capped at one 5-number entry per allowed vertex.
                if (y > 0 && x > y)
                {
                    x = y;
                }

                // The i + 4 < x test makes sure all five numbers of an entry are present, so a
                // short trailing entry is skipped rather than read past the end.
                for (int i = 0; i + 4 < x; i += 5)
                {
                    int index = ((PDFNumber)oCurves[i]).ValueInt;
                    // Entries that point at a vertex that doesn't exist, such as one cut off by
                    // PointLimit or dropped as the closing point, are skipped. A later entry with
                    // the same index calls SetControlPoints again on that vertex.
                    if (index < 0 || index >= m_oPoints.Count)
                    {
                        continue;
                    }

                    var pointPrevious = new BBPointF(
                        ((PDFNumber)oCurves[i + 1]).ValueFloat, 
                        ((PDFNumber)oCurves[i + 2]).ValueFloat);
                    var pointNext = new BBPointF(
                        ((PDFNumber)oCurves[i + 3]).ValueFloat, 
                        ((PDFNumber)oCurves[i + 4]).ValueFloat);

                    m_oPoints[index].SetControlPoints(pointPrevious, pointNext);
                }

                // Performance hack: Intentionally using the low QUALITY Tolerance Here
                m_oPointsAAFlat = GraphicUtil.FlattenCurve(m_oPoints, CurveToleranceQuality.Low, IsClosed);
            }

            // Runs after both branches have finished filling m_oPointsAAFlat, so it always sees
            // the complete flattened list.
            this.ThroughTheAAMatrix(m_oPointsAAFlat);

            // Parse interior color
            var poIC = this.m_oDoc.GetXRefItem(this.m_oDict[KEY_INTERIOR_COLOR]) as PDFArray;
            if (poIC != null)
            {
                // A present IC array is converted to a color; otherwise the fill is transparent,
                // which RebuildData later writes back as no IC entry.
                m_oInteriorColor = PDFArrayToColor(poIC);
            }
            else
            {
                m_oInteriorColor = BBColor.Transparent;
            }
        }

        /// <summary>
        /// Rebuilds the hit tester from the flattened outline, with each segment widened by the
        /// border offsets at the given scale.
        /// </summary>
        protected virtual void CreateHitTester(float pScale)
        {
            // The scale is cached before anything else, so a non-positive scale is also
            // remembered. GetHitTester then keeps returning null for it instead of rebuilding on
            // each call.
            m_fCachedHitTesterScale = pScale;

            if (m_oHitTester != null)
            {
                // The previous tester is disposed before being replaced, so only one is ever alive
                // per annotation.
                m_oHitTester.Dispose();
                m_oHitTester = null;
            }

            if (pScale > 0.0f)
            {
                m_oHitTester = WinHitTestFactory.CreateEmpty();

                // A single point has no segment, so a tester with fewer than two flattened points
                // stays empty.
                if (m_oPointsAAFlat != null && m_oPointsAAFlat.Count > 1)
                {
                    // Add AA Space lines to hittester (Pass the same scale as the annot)
                    float offset1 = m_fBorderWidth / 2.0f;
                    // By default the band extends half the border width on each side of the line.
                    // For example, a border width of 4 gives offsets of 2 and 2.
                    float offset2 = m_fBorderWidth / 2.0f;

                    // Determine angles from points (good for most markups),
                    // but not highlight.  Highlight will override this method
                    // to provide precise offsets for its unique corners
                    if (m_oLineStyleData != null)
                    {
                        bool bIsCW = GraphicUtil.IsPolygonClockWise(m_oPointsAAFlat);

                        // Line style data can replace the symmetric offsets. The winding direction
                        // is passed so it can tell which side of each segment is outside.
                        m_oLineStyleData.GetBorderOffsets(bIsCW, m_fBorderWidth, out offset1, out offset2);
                    }

                    int x = m_oPointsAAFlat.Count;

                    // One band per consecutive pair of flattened points. Four points give three
                    // bands here.
                    for (int i = 1; i < x; i++)
                    {
                        m_oHitTester.UnionLine(
                            m_oPointsAAFlat[i - 1],
                            m_oPointsAAFlat[i],
                            offset1, 
                            offset2, 
                            pScale);
                    }

                    // Only AnnotationPolygon instances get the extra band from the last point back
                    // to the first, so four polygon points make four bands. Other subclasses get
                    // only the open chain, whatever their IsClosed returns.
                    if (this is AnnotationPolygon)
                    {
                        m_oHitTester.UnionLine(
                            m_oPointsAAFlat[x - 1],
                            m_oPointsAAFlat[0],
                            offset1, 
                            offset2, 
                            pScale);
                    }
                }
            }
        }

        // if this is an AnnotationPolygon
        // and both the StateModel and the associated Cloud9
        // are selected then update the Cloud9 to be monitoring
        // AnnotationPolygon points
        public virtual void UpdateCloud9Friend() { }

        /// <summary>
        /// Exposes the same list that DefineControlPoints fills and ProcessUpdateControlPoints
        /// edits in place.
        /// </summary>
        public override List<ControlPointHandleBar> ControlPointsHandlebar => m_oControlPointsHandlebar;

        /// <summary>
        /// Total vertex count over all alternate paths, or 0 when there are none. For example,
        /// paths of 3 and 4 points give 7. Control point indices past the main vertices are offset
        /// by this amount.
        /// </summary>
        public int AlternatePointCount
        {
            get
            {
                List<List<PolyPointItem>> tAlternatePaths = this.AlternatePaths;

                int iCount = 0;
                if (tAlternatePaths != null)
                {
                    foreach (List<PolyPointItem> alternatePath in tAlternatePaths)
                    {
                        iCount += alternatePath.Count;
                    }
                }

                return iCount;
            }
        }

        /// <summary>
        /// Returns the group parent only when this annotation is a grouped child of a free text of
        /// type FreeTextCloud9; otherwise it is null. Corner control points and property scaling
        /// are skipped while it is set.
        /// </summary>
        public AnnotationFreeText Cloud9Friend
        {
            get
            {
                if (this.IsGroupedChild)
                {
                    if (this.GroupParent is AnnotationFreeText freetext)
                    {
                        if (freetext.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9)
                        {
                            return freetext;
                        }
                    }
                }

                return null;
            }
       }

        /// <summary>
        /// Maps a flat control point index to the point list that holds it and to the local index
        /// inside that list. The return value is the alternate path index, or -1 for the main list.
        /// For example, with 4 main points and alternate paths of 3 and 2 points: index 2 gives the
        /// main list, local index 2 and return -1; index 5 gives path 0, local index 1; index 8
        /// gives path 1, local index 1. Index 9 matches nothing, leaves pPoints null and pNewIndex
        /// -1, yet returns 1, so callers must check pPoints rather than the return value.
        /// </summary>
        public int GetPath(int pIndex, out List<PolyPointItem> pPoints, out int pNewIndex)
        {
            pPoints = null;
            pNewIndex = -1;
            int ret = -1;

            var arr = this.AlternatePaths;

            // A negative pIndex also lands here and comes back as a negative local index, which is
            // why callers check pathIdx < 0.
            if (pIndex < m_oPoints.Count)
            {
                pPoints = m_oPoints;
                pNewIndex = pIndex;
            }
            else if (arr != null)
            {
                int addIndex = m_oPoints.Count;
                foreach (var array in arr)
                {
                    // Incremented before the range test, so the first alternate path reports 0.
                    ret++;
                    int endIndex = addIndex + array.Count;
                    if (pIndex < endIndex)
                    {
                        pPoints = array;
                        pNewIndex = pIndex - addIndex;
                        return ret;
                    }
                    addIndex += array.Count;
                }
            }
            return ret;
        }

        /// <summary>
        /// Overrides base to provide additional Polygonal Annotations with Controlpoints
        /// </summary>
        internal override void DefineControlPoints(ControlPointData pCPD, bool pResetAnchor)
        {
            // Create ControlPointData
            if (m_oControlPointsHandlebar == null)
            {
                // Created once and then reused, cleared only on a full rebuild.
                m_oControlPointsHandlebar = new List<ControlPointHandleBar>();
            }

            // total # of control points for main annotation and all groups
            var arr = this.AlternatePaths;
            int alternatePointCount = this.AlternatePointCount;

            // Expected layout length. For example, 5 main vertices, no alternate paths and no
            // caption rotation give 5 + 0 + 4 + 1 = 10.
            int controlPointsCount = m_oPoints.Count + // Annot's native Poly points
                alternatePointCount +                            // Any alternate poly points
                4 +                                              // 4 corners
                1;                                               // Line Rotation control point

            if (this.SupportCaptionRotation)
            {
                controlPointsCount++; // If we support text rotation, account for the extra rotation control point
            }

            // A different count means vertices were added or removed, or caption rotation support
            // changed. Both lists are then rebuilt, because handlebars reference ControlPoint
            // objects that are about to be discarded.
            if (pCPD.ControlPoints.Count != controlPointsCount)
            {
                // Initialize and populate
                pCPD.ControlPoints.Clear();
                m_oControlPointsHandlebar.Clear();

                ControlPoint from;
                BBRectangleF drawRect;
                BBRectangleF rect;
                // Main vertices come first and in list order, so control point index i is vertex
                // i. GetPath and the update branch depend on this.
                foreach (PolyPointItem pt in m_oPoints)
                {
                    from = new ControlPoint(this, ThroughTheAAMatrix(pt.Point), ControlPoint.TypeEnum.Normal);
                    pCPD.ControlPoints.Add(from);

                    // A bar is added only for handles that exist, with the vertex ControlPoint as
                    // its reference so later updates can find it by identity.
                    if (pt.HasControlPointPrev)
                    {
                        m_oControlPointsHandlebar.Add(new ControlPointHandleBar(from, 
                            ControlPointHandleBar.HandlerBarDirectionEnu.Prev, 
                            ThroughTheAAMatrix(pt.ControlPointPrev)));
                    }
                    if (pt.HasControlPointNext)
                    {
                        m_oControlPointsHandlebar.Add(new ControlPointHandleBar(from, 
                            ControlPointHandleBar.HandlerBarDirectionEnu.Next, 
                            ThroughTheAAMatrix(pt.ControlPointNext)));
                    }
                }

                if (arr != null)
                {
                    // Alternate path vertices follow straight after the main vertices, path by
                    // path, matching the offsets GetPath walks through.
                    foreach (var array in arr)
                    {
                        foreach (PolyPointItem pt in array)
                        {
                            from = new ControlPoint(this, ThroughTheAAMatrix(pt.Point), ControlPoint.TypeEnum.Normal);
                            pCPD.ControlPoints.Add(from);

                            if (pt.HasControlPointPrev)
                            {
                                m_oControlPointsHandlebar.Add(new ControlPointHandleBar(
                                    from, 
                                    ControlPointHandleBar.HandlerBarDirectionEnu.Prev,
                                    ThroughTheAAMatrix(pt.ControlPointPrev)));
                            }

                            if (pt.HasControlPointNext)
                            {
                                m_oControlPointsHandlebar.Add(new ControlPointHandleBar(
                                    from, 
                                    ControlPointHandleBar.HandlerBarDirectionEnu.Next, 
                                    ThroughTheAAMatrix(pt.ControlPointNext)));
                            }
                        }
                    }
                }

                // A radius measurement sweeping more than 180 degrees uses the square around the
                // full circle instead of the vertex bounds. The circle is centered on point 1 with
                // its radius taken from point 0. For example, point 0 at (10,0) and point 1 at
                // (0,0) give radius 10 and the box (-10,-10,20,20).
                if (this is AnnotationMeasureRadius && ((AnnotationMeasureRadius)this).Angle > 180)
                {
                    float fRadius = GraphicUtil.LineLength(m_oPoints[0], m_oPoints[1]);
                    drawRect = new BBRectangleF(m_oPoints[1].Point.X - fRadius, m_oPoints[1].Point.Y - fRadius, 
                        fRadius * 2,
                        fRadius * 2);
                    rect = drawRect;
                } else
                {
                    drawRect = GraphicUtil.FindBoundingBoxPoints(m_oPoints);
                    // In the general case the handles sit on the vertex bounds, while their
                    // offsets are measured against the appearance box.
                    rect = APBBox;
                }

                // and do bounding box points
                pCPD.ControlPointLowerLeft = new ControlPoint(this, ThroughTheAAMatrix(drawRect.TopLeft), ControlPoint.TypeEnum.Scale, ControlPoint.CursorTypeEnum.NE_SW_45);
                pCPD.ControlPointLowerRight = new ControlPoint(this, ThroughTheAAMatrix(drawRect.TopRight), ControlPoint.TypeEnum.Scale, ControlPoint.CursorTypeEnum.NW_SE_45);
                pCPD.ControlPointUpperLeft = new ControlPoint(this, ThroughTheAAMatrix(drawRect.BottomLeft), ControlPoint.TypeEnum.Scale, ControlPoint.CursorTypeEnum.NW_SE_45);
                pCPD.ControlPointUpperRight = new ControlPoint(this, ThroughTheAAMatrix(drawRect.BottomRight), ControlPoint.TypeEnum.Scale, ControlPoint.CursorTypeEnum.NE_SW_45);
                // Each corner records its offset against the matching corner of rect, which is the
                // circle box in the wide radius case and APBBox otherwise.
                pCPD.ControlPointLowerLeft.CalculateOffset(ThroughTheAAMatrix(rect.TopLeft));
                pCPD.ControlPointLowerRight.CalculateOffset(ThroughTheAAMatrix(rect.TopRight));
                pCPD.ControlPointUpperLeft.CalculateOffset(ThroughTheAAMatrix(rect.BottomLeft));
                pCPD.ControlPointUpperRight.CalculateOffset(ThroughTheAAMatrix(rect.BottomRight));

                // With a Cloud9 parent, the corner points are still assigned to the
                // ControlPointData properties but are left out of the list, so they can't be
                // picked for scaling.
                if (this.Cloud9Friend == null)
                {
                    pCPD.ControlPoints.Add(pCPD.ControlPointLowerLeft);
                    pCPD.ControlPoints.Add(pCPD.ControlPointLowerRight);
                    pCPD.ControlPoints.Add(pCPD.ControlPointUpperLeft);
                    pCPD.ControlPoints.Add(pCPD.ControlPointUpperRight);
                }

                // true marks the rotation control point as newly defined, while the update branch
                // passes false.
                this.DefineControlPointRotation(pCPD, true);
            }
            else
            {
                // Update existing Control Points
                int offset = 0;

                // Join all points into one big list for the sake of coordinate transformation
                offset = this.ProcessUpdateControlPoints(m_oPoints, offset);

                if (arr != null)
                {
                    foreach (List<PolyPointItem> tAlternatePoints in arr)
                    {
                        offset = this.ProcessUpdateControlPoints(tAlternatePoints, offset);
                    }
                }

                if (this.Cloud9Friend == null)
                {

                    // Uses the same circle box as the creation branch, so the corners keep their
                    // positions between a full rebuild and an update.
                    if (this is AnnotationMeasureRadius && ((AnnotationMeasureRadius)this).Angle > 180)
                    {
                        var radius = GraphicUtil.LineLength(m_oPoints[0].Point, m_oPoints[1].Point);
                        var rect2 = new BBRectangleF(m_oPoints[1].Point.X - radius, m_oPoints[1].Point.Y - radius,
                            radius * 2,
                            radius * 2);
                        pCPD.ControlPoints[offset].PointF = ThroughTheAAMatrix(rect2.TopLeft);
                        pCPD.ControlPoints[offset + 1].PointF = ThroughTheAAMatrix(rect2.TopRight);
                        pCPD.ControlPoints[offset + 2].PointF = ThroughTheAAMatrix(rect2.BottomLeft);
                        pCPD.ControlPoints[offset + 3].PointF = ThroughTheAAMatrix(rect2.BottomRight);

                        pCPD.ControlPoints[offset].CalculateOffset(ThroughTheAAMatrix(rect2.TopLeft));
                        pCPD.ControlPoints[offset + 1].CalculateOffset(ThroughTheAAMatrix(rect2.TopRight));
                        pCPD.ControlPoints[offset + 2].CalculateOffset(ThroughTheAAMatrix(rect2.BottomLeft));
                        pCPD.ControlPoints[offset + 3].CalculateOffset(ThroughTheAAMatrix(rect2.BottomRight));
                    }
                    else
                    {
                        // Update boundbox points
                        var rect2 = GraphicUtil.FindBoundingBoxPoints(m_oPoints);
                        var rect3 = APBBox;
                        // Writes the four corners in the order they were inserted: LowerLeft,
                        // LowerRight, UpperLeft, UpperRight.
                        pCPD.ControlPoints[offset].PointF = ThroughTheAAMatrix(rect2.TopLeft);
                        pCPD.ControlPoints[offset + 1].PointF = ThroughTheAAMatrix(rect2.TopRight);
                        pCPD.ControlPoints[offset + 2].PointF = ThroughTheAAMatrix(rect2.BottomLeft);
                        pCPD.ControlPoints[offset + 3].PointF = ThroughTheAAMatrix(rect2.BottomRight);

                        pCPD.ControlPoints[offset].CalculateOffset(ThroughTheAAMatrix(rect3.TopLeft));
                        pCPD.ControlPoints[offset + 1].CalculateOffset(ThroughTheAAMatrix(rect3.TopRight));
                        pCPD.ControlPoints[offset + 2].CalculateOffset(ThroughTheAAMatrix(rect3.BottomLeft));
                        pCPD.ControlPoints[offset + 3].CalculateOffset(ThroughTheAAMatrix(rect3.BottomRight));
                    }
                }
                else
                {
                    // Having a Cloud9 parent now removes the four corner entries that would sit at
                    // offset, keeping corners out of the list just as the creation branch does.
                    pCPD.ControlPoints.RemoveRange(offset, 4);
                }

                this.DefineControlPointRotation(pCPD, false);
            }
            if (IsGrouped)
            {
                // Grouped annotations also get the base class's group control points on top of
                // their own.
                base.DefineControlPoints(pCPD, pResetAnchor);
            }
        }

        /// <summary>
        /// Moves the control points at pOffset + j onto their vertices and brings the handlebar
        /// list in line with the handles each vertex has now. Existing bars are moved, bars for
        /// removed handles are deleted, and bars for new handles are added. The cost is the number
        /// of points times the number of bars.
        /// </summary>
        private int ProcessUpdateControlPoints(List<PolyPointItem> pPoints, int pOffset)
        {
            ControlPointData controlPointData = this.ControlPointData; // Local to avoid frequent C++/CLI marshalling
            for (int j = 0; j < pPoints.Count; j++)
            {
                var pt = pPoints[j];
                // Update anchor point
                var cp = controlPointData.ControlPoints[j + pOffset];
                // The ControlPoint object is kept and only its position changes, so anchor
                // references and handlebar references to it stay valid.
                cp.PointF = ThroughTheAAMatrix(pt.Point);

                // Update CP handlebars
                bool matchedPrev = false;
                bool matchedNext = false;
                for (int i = 0; i < m_oControlPointsHandlebar.Count; i++)
                {
                    var cph = m_oControlPointsHandlebar[i];

                    // Find the matching CP handlebar
                    //  We can do a direct comparison here because CP handlebar references are up-to-date and not copies
                    if (cph.Reference == cp)
                    {
                        // Update its position
                        switch (cph.Direction)
                        {
                            case ControlPointHandleBar.HandlerBarDirectionEnu.Prev:
                                matchedPrev = true;
                                if (pt.HasControlPointPrev)
                                {
                                    cph.PointF = ThroughTheAAMatrix(pt.ControlPointPrev);
                                }
                                else
                                {
                                    // Handle bar must be removed
                                    m_oControlPointsHandlebar.RemoveAt(i);
                                    // After RemoveAt the next bar has shifted into position i, so
                                    // stepping back makes the loop visit it.
                                    i--; // Ensure that we don't skip over the next item
                                }

                                break;

                            case ControlPointHandleBar.HandlerBarDirectionEnu.Next:
                                matchedNext = true;
                                if (pt.HasControlPointNext)
                                {
                                    cph.PointF = ThroughTheAAMatrix(pt.ControlPointNext);
                                }
                                else
                                {
                                    // Handle bar must be removed
                                    m_oControlPointsHandlebar.RemoveAt(i);
                                    i--; // Ensure that we don't skip over the next item
                                }
                                break;
                        }
                    }
                }

                // A handle with no bar, for example one added by an edit since the last rebuild,
                // gets a new bar here.
                if (pt.HasControlPointPrev && !matchedPrev)
                {
                    m_oControlPointsHandlebar.Add(new ControlPointHandleBar(cp, ControlPointHandleBar.HandlerBarDirectionEnu.Prev, ThroughTheAAMatrix(pt.ControlPointPrev)));
                }

                if (pt.HasControlPointNext && !matchedNext)
                {
                    m_oControlPointsHandlebar.Add(new ControlPointHandleBar(cp, ControlPointHandleBar.HandlerBarDirectionEnu.Next, ThroughTheAAMatrix(pt.ControlPointNext)));
                }
            }
            // The caller uses this as the start index for the next list.
            return pOffset + pPoints.Count;
        }

        /// <summary>
        /// Picks the corner that acts as the default anchor for the current page rotation. The
        /// corners are found by counting back from the end of the list.
        /// </summary>
        public override ControlPoint ControlPointDefaultAnchor
        {
            get
            {
                var cpData = this.ControlPointData;
                if (cpData?.ControlPoints == null)
                    return null;

                if (this.IsGroupedParent)
                    return base.ControlPointDefaultAnchor;

                // Assumes the list ends with the four corners and one rotation point, plus the
                // caption rotation point when present.
                int iStaticCpCount = 5;
                if (this.SupportCaptionRotation && cpData.ControlPointCaptionRotation != null)
                    iStaticCpCount++;

                // Index of the LowerLeft corner. For example, 10 control points with no caption
                // rotation give 5.
                int iCoordinateStart = cpData.ControlPoints.Count - iStaticCpCount;

                // The remainder keeps its sign in C#, so a rotation of 450 maps to 90, while a
                // negative rotation such as -90 stays negative and falls to the default case.
                int iRot = this.m_oPage.Rotate % 360;
                switch (iRot)
                {
                    case 0:
                        // At no rotation the anchor is UpperLeft (start + 2). At 90 degrees it is
                        // LowerLeft, at 180 LowerRight, and at 270 UpperRight.
                        return cpData.ControlPoints[iCoordinateStart + 2];

                    case 90:
                        return cpData.ControlPoints[iCoordinateStart];

                    case 180:
                        return cpData.ControlPoints[iCoordinateStart + 1];

                    case 270:
                        return cpData.ControlPoints[iCoordinateStart + 3];

                    default:
                        return cpData.ControlPoints[iCoordinateStart + 2];
                }
            }
        }

        /// <summary>
        /// Returns the diagonally opposite corner, so LowerLeft pairs with UpperRight and
        /// LowerRight with UpperLeft. A scale drag pins this corner while the dragged one moves.
        /// </summary>
        public override ControlPoint GetOppositeControlPoint(ControlPoint pControlPoint)
        {
            var cpData = this.ControlPointData;
            if (cpData.ControlPoints == null || m_oPoints == null)
            {
                return null;
            }

            if (this.IsGroupedParent)
            {
                return base.GetOppositeControlPoint(pControlPoint);
            }

            /* Control Point order:
             * 0: Lower Left
             * 1: Lower Right
             * 2: Upper Left
             * 3: Upper Right
             */
            int iStaticCPOffset = m_oPoints.Count + this.AlternatePointCount;

            // A point that is not in the list has IndexOf -1. That gives a negative difference,
            // which, like vertices, rotation points and anything else outside 0 to 3, falls to the
            // default case and returns null.
            switch (cpData.ControlPoints.IndexOf(pControlPoint) - iStaticCPOffset)
            {
                case 0:
                    return cpData.ControlPoints[iStaticCPOffset + 3];

                case 2:
                    return cpData.ControlPoints[iStaticCPOffset + 1];

                case 1:
                    return cpData.ControlPoints[iStaticCPOffset + 2];

                case 3:
                    return cpData.ControlPoints[iStaticCPOffset];

                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns the neighbouring corner in a fixed cycle: LowerLeft goes to UpperLeft, UpperLeft
        /// to UpperRight, UpperRight to LowerRight, and LowerRight to LowerLeft.
        /// </summary>
        public override ControlPoint GetAdjacentControlPoint(ControlPoint pControlPoint)
        {
            var cpData = this.ControlPointData;
            if (cpData.ControlPoints == null || m_oPoints == null)
            {
                return null;
            }

            if (this.IsGroupedParent)
            {
                return base.GetAdjacentControlPoint(pControlPoint);
            }

            // Control Point order:
            // 0: Lower Left
            // 1: Lower Right
            // 2: Upper Left
            // 3: Upper Right

            int iOffset = m_oPoints.Count + this.AlternatePointCount;

            switch (cpData.ControlPoints.IndexOf(pControlPoint) - iOffset)
            {
                case 0:
                    return cpData.ControlPoints[iOffset + 2];

                case 2:
                    return cpData.ControlPoints[iOffset + 3];

                case 1:
                    return cpData.ControlPoints[iOffset];

                case 3:
                    return cpData.ControlPoints[iOffset + 1];

                default:
                    return null;
            }
        }

        /// <summary>
        /// Rebuilds only when the scale changes. The rotation and base scale arguments are not used
        /// here. Because the cached scale starts at 0, the first call with a positive scale builds
        /// the tester.
        /// </summary>
        public override IHitTester GetHitTester(int pDocRotation, float pScale, float pBaseScale)
        {
            if (!BBMath.Equals(m_fCachedHitTesterScale, pScale))
            {
                this.CreateHitTester(pScale);
            }

            return m_oHitTester;
        }

        /// <summary>
        /// Decides whether a selection space takes in this annotation. Annotations whose rotated
        /// appearance box misses the space's box are rejected quickly; the rest are tested against
        /// the flattened outline.
        /// </summary>
        protected override bool InSpace(Space pSpace)
        {
            var rPolyBox = this.ThroughTheAAMatrixBounding(this.m_rAPBBox);

            if (!rPolyBox.IntersectsWith(pSpace.BBox))
            {
                return false;
            }

            if (pSpace.IsRectangle)
            {
                // A rectangular space needs every flattened point inside it. An empty flattened
                // list passes once the box test has passed.
                foreach (var v in this.m_oPointsAAFlat)
                {
                    if (!pSpace.Contains(v))
                    {
                        return false;
                    }
                }

                return true;
            }

            // Any other space is first flattened into a closed polygon at low quality, then
            // compared with the outline.
            var poSelPoints = GraphicUtil.FlattenCurve(pSpace.Path, CurveToleranceQuality.Low, true);
            bool bInSpace = GraphicUtil.Contains(m_oPointsAAFlat, poSelPoints, 0, 0);

            // If the rotation select space is an arc, we need to allow to grab the sweep-less lines rotation
            //  This checks if the matching rotation line is within in the polypoint vert list arc.
            //  Note that the Contains function will fail for open polylines
            if (!bInSpace && this.m_oPointsAAFlat.Count == 2)
            {
                var iIndex1 = poSelPoints.IndexOf(m_oPointsAAFlat[0]);
                var iIndex2 = poSelPoints.IndexOf(m_oPointsAAFlat[1]);

                if (iIndex1 > -1 && iIndex2 > -1)
                {
                    bInSpace = Math.Abs(iIndex2 - iIndex1) == 1 ||
                        iIndex1 == 0 && iIndex2 == poSelPoints.Count - 1 ||
                        iIndex2 == 0 && iIndex1 == poSelPoints.Count - 1;

                    if (!bInSpace)
                    {
                        // Radius lines could pass through the same point twice
                        iIndex1 = poSelPoints.LastIndexOf(m_oPointsAAFlat[0]);
                        iIndex2 = poSelPoints.LastIndexOf(m_oPointsAAFlat[1]);
                        bInSpace = Math.Abs(iIndex2 - iIndex1) == 1;
                    }
                }
            }

            return bInSpace;
        }

        /// <summary>
        /// Turns points stored in page-rotated space back into their upright layout, then moves the
        /// annotation to pPoint. Only positive rotations transform the points; the subclass hook
        /// and the move run at any rotation.
        /// </summary>
        public override void PositionNormalized(BBPointF pPoint, bool pMultiSelect)
        {
            var page = this.Page;
            int rotation = page.Rotate;

            if (rotation > 0)
            {
                // Transform all our internal points
                var matrix = BBMatrix.Identity;
                float centerx = m_rRectBox.X + m_rRectBox.Width / 2;
                float centery = m_rRectBox.Y + m_rRectBox.Height / 2;

                // At 90 or 270 degrees the box's width and height, and its X and Y, are swapped,
                // and the pivot moves to the swapped center. For example, a box at X 10, Y 20, 200
                // wide and 100 high has center (110,70). It becomes X 20, Y 10, 100 wide and 200
                // high, whose center is (70,110), which is (centery, centerx).
                if (rotation % 180 == 90)
                {
                    float thold = m_rRectBox.Height;
                    m_rRectBox.Height = m_rRectBox.Width;
                    m_rRectBox.Width = thold;

                    thold = m_rRectBox.X;
                    m_rRectBox.X = m_rRectBox.Y;
                    m_rRectBox.Y = thold;

                    matrix.Translate(centery, centerx);
                }
                else
                {
                    matrix.Translate(centerx, centery);
                }

                // Translating to the pivot, rotating and translating back is applied to every main
                // and alternate point, handles included as TransformPoints treats them.
                matrix.Rotate(rotation);
                matrix.Translate(-centerx, -centery);

                GraphicUtil.TransformPoints(matrix, m_oPoints);

                var tAlternatePaths = this.AlternatePaths;

                if (tAlternatePaths != null)
                {
                    foreach (List<PolyPointItem> list in tAlternatePaths)
                    {
                        GraphicUtil.TransformPoints(matrix, list);
                    }
                }

                // Rebuilt before the hook and the move, so both work on dictionary data that
                // matches the rotated points.
                this.Rebuild();
            }

            this.ProcessPositionNormalized(rotation);
            this.MoveToAdjustRotation(pPoint);
        }

        protected virtual void ProcessPositionNormalized(int pPageRotation) { }

        /// <summary>
        /// The reverse of PositionNormalized: it moves the annotation to the origin, rotates the
        /// points by the negative of the original rotation, and moves it to the origin again after
        /// the subclass hook.
        /// </summary>
        public override void Normalize(int pOriginalRotation, bool pMultiSelect)
        {
            // Commits the move with a rebuild first, so the box read below belongs to the moved
            // points.
            this.MoveToInternal(BBPoint.Empty, true, true);

            if (pOriginalRotation > 0)
            {
                var matrix = BBMatrix.Identity;
                // The pivot uses only half the width and height, which is the box center once its
                // lower-left corner sits at the origin.
                float halfWidth = m_rRectBox.Width / 2;
                float halfHeight = m_rRectBox.Height / 2;

                // At 90 or 270 degrees the box dimensions are swapped after the halves are taken,
                // and the pivot is swapped to match. For example, a box 200 wide and 100 high
                // pivots at (100,50) and then becomes 100 by 200, whose center is (50,100).
                if (pOriginalRotation % 180 == 90)
                {
                    float thold = m_rRectBox.Height;
                    m_rRectBox.Height = m_rRectBox.Width;
                    m_rRectBox.Width = thold;

                    matrix.Translate(halfHeight, halfWidth);
                }
                else
                {
                    matrix.Translate(halfWidth, halfHeight);
                }

                matrix.Rotate(-pOriginalRotation);
                matrix.Translate(-halfWidth, -halfHeight);

                GraphicUtil.TransformPoints(matrix, this.m_oPoints);

                var tAlternatePaths = this.AlternatePaths;

                if (tAlternatePaths != null)
                {
                    foreach (List<PolyPointItem> list in tAlternatePaths)
                    {
                        GraphicUtil.TransformPoints(matrix, list);
                    }
                }
            }

            this.ProcessNormalize(pOriginalRotation);
            // This final MoveTo commits a rebuild, which also records the rotated points in the
            // dictionary.
            this.MoveTo(BBPoint.Empty, false, true);
        }

        protected virtual void ProcessNormalize(int pOrginalRotation) { }

        /// <summary>
        /// Always commits with a rebuild; pMultiSelect is not used.
        /// </summary>
        public override void MoveTo(BBPointF pPoint, bool pMultiSelect, bool pMoveGroupCenter)
        {
            MoveToInternal(pPoint, true, pMoveGroupCenter);
        }

        /// <summary>
        /// Shifts every main and alternate vertex so that the box's lower-left corner lands on
        /// pPoint.
        /// </summary>
        private void MoveToInternal(BBPointF pPoint, bool pCommit, bool pMoveGroupCenter)
        {
            // current point is just the lower left value here
            this.Edit();
            // The shift is the distance from the box corner to the target. For example, a box at
            // (50,80) moved to (10,20) gives fromX 40 and fromY 60, so every vertex moves by
            // (-40,-60).
            float fromX = m_rRectBox.X - pPoint.X;
            float fromY = m_rRectBox.Y - pPoint.Y;

            if (pMoveGroupCenter && IsGroupedParent)
            {
                // A group parent's center moves by the same amount, so the group stays in place
                // around its members.
                m_pGroupCenter = new BBPointF(m_pGroupCenter.X - fromX, m_pGroupCenter.Y - fromY);
            }

            foreach (PolyPointItem vert in m_oPoints)
            {
                vert.Offset(-fromX, -fromY);
            }

            var tAlternatePaths = this.AlternatePaths;

            if(tAlternatePaths != null)
            {
                foreach (List<PolyPointItem> polyPointItems in tAlternatePaths)
                {
                    foreach (PolyPointItem vert in polyPointItems)
                    {
                        vert.Offset(-fromX, -fromY);
                    }
                }
            }

            // Without a commit the points move but the dictionary is not rebuilt; both callers
            // shown pass true.
            if (pCommit)
            {
                this.Rebuild();
            }
        }

        /// <summary>
        /// Maps the main vertices into a scaled and offset box, optionally scales properties such
        /// as border width, and rebuilds.
        /// </summary>
        public override void MoveToBoundingBox(
            BBRectangleF pGroupBox, 
            float pOffsetX, 
            float pOffsetY, 
            float pScaleX, 
            float pScaleY, 
            bool pScaleProperties = false)
        {
            this.Edit();

            MoveToBoundingBox(pGroupBox, pOffsetX, pOffsetY, pScaleX, pScaleY, m_oPoints);

            // Properties scale by the smaller axis factor, so a 2 by 0.5 resize scales them by
            // 0.5. Annotations with a Cloud9 parent never scale properties here.
            if (pScaleProperties && this.Cloud9Friend == null)
            {
                this.ApplyScaleFactor(Math.Min(pScaleX, pScaleY));
            }

            this.Rebuild();
        }

        /// <summary>
        /// Maps each point relative to the box origin: (p - box) * scale + offset + box. For
        /// example, box X 10, point X 30, scale 2 and offset 5 give (20 * 2) + 5 + 10 = 55. The
        /// same mapping is given to ProcessPoints for each item.
        /// </summary>
        public static void MoveToBoundingBox(
            BBRectangleF pGroupBox, 
            float pOffsetX, 
            float pOffsetY, 
            float pScaleX, 
            float pScaleY, 
            List<PolyPointItem> pPoints)
        {
            foreach (PolyPointItem pt in pPoints)
            {
                pt.ProcessPoints(
                    pPoint => new BBPointF(
                        (pPoint.X - pGroupBox.X) * pScaleX + pOffsetX + pGroupBox.X, 
                        (pPoint.Y - pGroupBox.Y) * pScaleY + pOffsetY + pGroupBox.Y));
            }
        }

        /// <summary>
        /// Makes the first control point the anchor, which in the DefineControlPoints layout is
        /// main vertex 0.
        /// </summary>
        public void SetFirstControlPointAsAnchor()
        {
            var cpd = this.ControlPointData;
            if (cpd.ControlPoints.Count > 0) // safety, should always be > 0 if we are calling this.
            {
                // Set Point index[0] is Anchor
                cpd.AnchorPoint = cpd.ControlPoints[0];
            }
        }

        /// <summary>
        /// Moves one Bezier handle to a drag position given in AA space. With smoothing on a smooth
        /// vertex, the opposite handle is recomputed so it follows the drag.
        /// </summary>
        public virtual void MoveControlPointHandleBar(ControlPointHandleBar pHandleBar, BBPointF pPoint, bool pProcessSmooth)
        {
            var cpData = this.ControlPointData;
            // Drag positions arrive in AA space and are converted back, because points are stored
            // without the AA matrix.
            var tPoint = BackThroughTheAAMatrix(pPoint);

            int idx = cpData.ControlPoints.IndexOf(pHandleBar.Reference);
            if (idx >= 0)
            {
                // The handle's vertex becomes the anchor before the path lookup, so the anchor
                // changes even when the lookup then finds nothing.
                cpData.AnchorPoint = pHandleBar.Reference;
                this.GetPath(idx, out var pts, out int pathIdx);
                if (pts == null || pathIdx < 0)
                {
                    return;
                }
                var tItem = pts[pathIdx];

                // Smoothing needs both the caller's request and the vertex's own smooth flag.
                bool bProcessSmooth = pProcessSmooth && tItem.IsSmooth;

                this.Edit();
                switch (pHandleBar.Direction)
                {
                    case ControlPointHandleBar.HandlerBarDirectionEnu.Prev:
                        tItem.ControlPointPrev = tPoint; // point being dragged
                        // The opposite handle is rebuilt from the anchor, the dragged position and
                        // its own current distance from the anchor.
                        if (bProcessSmooth)
                            tItem.ControlPointNext = GraphicUtil.GetLineIndent(tItem.Point, tPoint, GraphicUtil.LineLength(tItem.ControlPointNext, tItem.Point));
                            break;

                    case ControlPointHandleBar.HandlerBarDirectionEnu.Next:
                        tItem.ControlPointNext = tPoint;
                        if (bProcessSmooth)
                            tItem.ControlPointPrev = GraphicUtil.GetLineIndent(tItem.Point, tPoint, GraphicUtil.LineLength(tItem.ControlPointPrev, tItem.Point));
                        break;
                }

                this.Rebuild();
            }
        }

        /// <summary>
        /// Sends a control point drag to the right edit. Group scale points go to the base class,
        /// handlebars go to the handle code with smoothing on, corner points rescale the shape, and
        /// vertex points move one vertex.
        /// </summary>
        public override void MoveControlPoint(ControlPoint pControlPoint, BBPointF pPoint)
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

            var cpData = this.ControlPointData;
            var tPoint = BackThroughTheAAMatrix(pPoint);

            // The dragged point becomes the anchor before the index lookup, even when the point
            // turns out not to be in the list.
            cpData.AnchorPoint = pControlPoint;

            int idx = cpData.ControlPoints.IndexOf(pControlPoint);

            if (idx >= 0)
            {
                if (pControlPoint.BallType == ControlPoint.TypeEnum.Scale)
                {
                    // The opposite corner stays fixed, and the new box spans from it to the drag
                    // position.
                    var pcp = this.GetOppositeControlPoint(pControlPoint);
                    var rOriginal = this.BackThroughAAMatrixBox;

                    var rDestination = PDFRectangle.GetRectangle(BackThroughTheAAMatrix(pcp.PointF), tPoint);

                    // A zero-width or zero-height box keeps a scale of 1 on that axis instead of
                    // dividing by zero. For example, width 100 dragged to 150 gives 1.5.
                    float fScaleX = !BBMath.IsZero(rOriginal.Width) ? rDestination.Width / rOriginal.Width : 1f;
                    float fScaleY = !BBMath.IsZero(rOriginal.Height) ? rDestination.Height / rOriginal.Height : 1f;

                    // The offset moves the box origin to the new origin, since the mapping scales
                    // around the original origin.
                    float fOffsetX = rDestination.X - rOriginal.X;
                    float fOffsetY = rDestination.Y - rOriginal.Y;

                    // Calls the instance overload without property scaling, so border width and
                    // other properties keep their size during a corner drag.
                    this.MoveToBoundingBox(rOriginal, fOffsetX, fOffsetY, fScaleX, fScaleY);
                    return;
                }

                if (pControlPoint.BallType == ControlPoint.TypeEnum.Normal)
                {
                    this.GetPath(idx, out var pts, out int pathIdx);

                    if (pts == null || pathIdx < 0)
                    {
                        return;
                    }

                    var tItem = pts[pathIdx];

                    // The vertex moves by the delta from its current spot to the drag position
                    // through Offset, rather than having its point assigned.
                    float fX = tPoint.X - tItem.Point.X;
                    float fY = tPoint.Y - tItem.Point.Y;

                    this.Edit();
                    tItem.Offset(fX, fY);
                    this.Rebuild();
                }
            }
        }

        /// <summary>
        /// Flips all main and alternate points around the center of the main vertices' bounding
        /// box.
        /// </summary>
        public override void Mirror(MirrorModeEnum pMode)
        {
            BBPointF cen = GraphicUtil.FindCenter(GraphicUtil.FindBoundingBoxPoints(m_oPoints));
            var matrix = BBMatrix.Identity;
            matrix.Translate(cen.X, cen.Y);

            // On pages turned a quarter, the screen's horizontal axis is the stored vertical axis,
            // so the two mirror modes swap their scale factors.
            bool swapped = m_oPage.Rotate == 90 || m_oPage.Rotate == 270;

            switch (pMode)
            {
                case MirrorModeEnum.Horizontal:
                    if (swapped)
                    {
                        matrix.Scale(1, -1);
                    }
                    else
                    {
                        matrix.Scale(-1, 1);
                    }

                    break;

                case MirrorModeEnum.Vertical:
                    if (swapped)
                    {
                        matrix.Scale(-1, 1);
                    }
                    else
                    {
                        matrix.Scale(1, -1);
                    }

                    break;
            }
            
            // For any other mode no scale is added, so the translate and the translate back cancel
            // out. Only the point lists change here; Edit and Rebuild are not called in this
            // method.
            matrix.Translate(-cen.X, -cen.Y);
            GraphicUtil.TransformPoints(matrix, m_oPoints);

            var tAlternatePaths = this.AlternatePaths;
            if(tAlternatePaths != null)
            {
                foreach (var items in tAlternatePaths)
                {
                    GraphicUtil.TransformPoints(matrix, items);
                }
            }
        }

        /// <summary>
        /// Writes the point model back to the dictionary before the base class rebuilds the rest.
        /// </summary>
        protected override void RebuildData()
        {
            var arrV = new PDFArray();
            var arrC = new PDFArray();

            for (int i = 0; i < m_oPoints.Count; i++)
            {
                PolyPointItem ppi = m_oPoints[i];
                arrV.Add(new PDFNumberFloat(ppi.Point.X));
                arrV.Add(new PDFNumberFloat(ppi.Point.Y));

                // A vertex with either handle writes a full five-number entry, its index plus both
                // handle positions, which is the layout ParseData reads.
                if (ppi.HasControlPointNext || ppi.HasControlPointPrev)
                {
                    arrC.Add(i);
                    arrC.Add(ppi.ControlPointPrev.X);
                    arrC.Add(ppi.ControlPointPrev.Y);
                    arrC.Add(ppi.ControlPointNext.X);
                    arrC.Add(ppi.ControlPointNext.Y);
                }
            }

            // A closed shape with only two vertices gets a third one, taken from the two points
            // and a small distance, so the written vertex list does not describe a two-point
            // polygon.
            if (IsClosed && m_oPoints.Count == 2)
            {
                //add extra point, no polygon with 2 points.
                BBPointF d = GraphicUtil.GetLineIndent(m_oPoints[0].Point, m_oPoints[1].Point, 1.5f / 1000);

                arrV.Add(d.X);
                arrV.Add(d.Y);
            }

            m_oDict[KEY_VERTICES] = arrV;

            // The Curves key is removed when no vertex has handles, so a later parse takes the
            // straight-line path.
            if (arrC.Length > 0)
            {
                m_oDict[KEY_CURVES] = arrC;
            }
            else
            {
                m_oDict.Remove(KEY_CURVES);
            }

            // The interior color is written only when it is not transparent; its absence reads
            // back as transparent.
            if (!IsColorTransparent(this.m_oInteriorColor))
            {
                m_oDict[KEY_INTERIOR_COLOR] = ColorToPDFArray(this.m_oInteriorColor);
            }
            else
            {
                m_oDict.Remove(KEY_INTERIOR_COLOR);
            }

            base.RebuildData();
        }


        /// <summary>
        /// Builds one path from the vertices, in AA space and mapped through pHandler, then strokes
        /// it with pPen. Each segment is a cubic Bezier if either end has a handle toward the
        /// other, and a straight line otherwise.
        /// </summary>
        public void DrawShape(APDFGraphics pGraphics, IPDFPen pPen, GraphicUtil.PointFHandler pHandler)
        {

            var path = pGraphics.CreateGraphicsPath();
            if (m_oPoints != null && m_oPoints.Count > 1)
            {
                for (int i = 0; i < m_oPoints.Count - 1; i++)
                {
                    var ppi = m_oPoints[i];
                    var ppi2 = m_oPoints[i + 1];

                    BBPointF from = pHandler(ThroughTheAAMatrix(ppi.Point));
                    BBPointF to = pHandler(ThroughTheAAMatrix(ppi2.Point));
                    // A missing handle falls back to its segment endpoint, so a segment with one
                    // handle is still a valid cubic curve.
                    BBPointF cp1 = from;
                    BBPointF cp2 = to;
                    bool hasNext = ppi.HasControlPointNext;
                    if (hasNext)
                    {
                        cp1 = pHandler(ThroughTheAAMatrix(ppi.ControlPointNext));
                    }

                    bool hasPrev = ppi2.HasControlPointPrev;
                    if (hasPrev)
                    {
                        cp2 = pHandler(ThroughTheAAMatrix(ppi2.ControlPointPrev));
                    }

                    if (hasNext || hasPrev)
                    {
                        path.AddBezier(from.X, from.Y, cp1.X, cp1.Y, cp2.X, cp2.Y, to.X, to.Y);
                    }
                    else
                    {
                        path.AddLine(from, to);
                    }
                }

                // Closed shapes add the segment from the last vertex back to the first, using the
                // last vertex's Next handle and the first vertex's Prev handle.
                if (IsClosed)
                {
                    var ppi = m_oPoints[0];
                    var ppi2 = m_oPoints[m_oPoints.Count - 1];

                    BBPointF from = pHandler(ThroughTheAAMatrix(ppi2.Point));
                    BBPointF to = pHandler(ThroughTheAAMatrix(ppi.Point));
                    BBPointF cp1 = from;
                    BBPointF cp2 = to;
                    bool hasNext = ppi2.HasControlPointNext;
                    if (hasNext)
                    {
                        cp1 = pHandler(ThroughTheAAMatrix(ppi2.ControlPointNext));
                    }

                    bool hasPrev = ppi.HasControlPointPrev;
                    if (hasPrev)
                    {
                        cp2 = pHandler(ThroughTheAAMatrix(ppi.ControlPointPrev));
                    }

                    if (hasNext || hasPrev)
                    {
                        path.AddBezier(from.X, from.Y, cp1.X, cp1.Y, cp2.X, cp2.Y, to.X, to.Y);
                    }
                    else
                    {
                        path.AddLine(from, to);
                    }
                }
            }
            // Fewer than two vertices leave the path empty, and it is still drawn. The path is
            // disposed right after drawing.
            pGraphics.DrawPath(pPen, path);
            path.Dispose();
        }

        /// <summary>
        /// Finds a caption angle in degrees and a caption position along a segment, by default the
        /// last segment, ordered so the text reads left to right for the page rotation.
        /// </summary>
        public bool TryGetSnappedCaptionData(PolyPointItem pPpi1, PolyPointItem pPpi2, out float snappedRotation, out BBPointF snappedPosition)
        {
            snappedRotation = 0f;
            snappedPosition = BBPointF.Empty;

            if (m_oPoints.Count < 2)
            {
                return false;
            }

            BBPointF pt1 = BBPointF.Empty;
            BBPointF pt2 = BBPointF.Empty;
            BBPointF tan;
            // A null first item selects the last two vertices. The second item is used only when
            // the first one is given.
            var tSecondTolastPPI = pPpi1 == null ? m_oPoints[m_oPoints.Count - 2] : pPpi1;
            var tLastPPI = pPpi1 == null ? m_oPoints[m_oPoints.Count - 1] : pPpi2;
            // For a curved segment, the point and tangent at t = 0.5 stand in for the segment. pt2
            // is the root point plus the tangent, and pt1 is derived from the root and pt2 using
            // their distance.
            if (tSecondTolastPPI.HasControlPointNext || tLastPPI.HasControlPointPrev)
            {
                BBPointF rootPoint = GraphicUtil.GetPointAndTangentOfCurve(
                    tSecondTolastPPI.Point,
                    tSecondTolastPPI.ControlPointNext,
                    tLastPPI.ControlPointPrev,
                    tLastPPI.Point,
                    0.5f,
                    out tan);

                pt1 = new BBPointF(tan.X, tan.Y);

                pt2 = new BBPointF(rootPoint.X + pt1.X, rootPoint.Y + pt1.Y);
                pt1 = GraphicUtil.GetLineIndent(rootPoint, pt2, GraphicUtil.LineLength(rootPoint, pt2));
            }
            else
            {
                pt1 = tSecondTolastPPI.Point;
                pt2 = tLastPPI.Point;
            }

            bool bSwap = false;
            switch (m_oPage.Rotate)
            {
                case 0: // 0 degrees
                default:
                    // At 0 degrees the points are ordered by increasing X, so (50,0) and (10,0)
                    // are swapped. At 90 degrees they are ordered by Y, and at 180 and 270 degrees
                    // the order is reversed.
                    bSwap = pt1.X > pt2.X;
                    break;

                case 90: // 90 degree
                    bSwap = pt1.Y > pt2.Y;
                    break;

                case 180: // 180
                    bSwap = pt1.X < pt2.X;
                    break;

                case 270: // 270
                    bSwap = pt1.Y < pt2.Y;
                    break;
            }

            if (bSwap)
            {
                // tan is reused only as a temporary variable for the swap.
                tan = pt1;
                pt1 = pt2;
                pt2 = tan;
            }

            // CircleATan gives radians, and 180 / π converts them to degrees.
            snappedRotation = GraphicUtil.CircleATan(pt1, pt2) * (float)(180 / Math.PI);
            snappedPosition = GraphicUtil.MidPoint(pt1, pt2);

            return true;
        }

        /// <summary>
        /// Measures the rich text with effectively unbounded bounds and wrapping only at explicit
        /// line returns, so the size is never limited by a box.
        /// </summary>
        protected BBSizeF GetPreferredSize(PDFRichText pPDFRichText, PDFContentBuilder pPcb)
        {
            // Size is never going to be restrictd when querying the size of the rendered text.
            var rSizeBox = new BBRectangleF(float.MinValue, float.MinValue, float.MaxValue, float.MaxValue);

            var prtr = new PCBRTRenderer(pPDFRichText, rSizeBox, pPcb, ARTRenderer.DisplayModeEnu.LeaderLine);

            return prtr.GetPreferredSize(ARTRenderer.WordWrapModeEnu.LineReturnsOnly);
        }

        /// <summary>
        /// Read-only. Both constructors set it to null, and nothing here assigns it again.
        /// </summary>
        public PDFRichText DragRichText => m_oDragRichText;

        /// <summary>
        /// Point hit testing uses the flattened AA-space outline, so curved shapes are tested
        /// against their low-quality flattening.
        /// </summary>
        public override bool Contains(BBPointF pPoint) => GraphicUtil.Contains(m_oPointsAAFlat, pPoint);
    }
}
