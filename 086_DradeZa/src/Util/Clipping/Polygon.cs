using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.PathBuilder;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Extended;
using Mirilix.Types.Core.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DradeZa.Util.Clipping
{
    /// <summary>
    /// The polygon class utilizes PolyBase to provide clipping through operations for polygons
    /// and pdf paths, including unions, differences, and intersections.
    /// </summary>
    public class Polygon : PolyBase
    {
        /// <summary>
        /// Creates polygon from rectangle.
        /// </summary>
        /// <param name="pRectangle">Rectangle to create polygon from</param>
        /// <returns>Polygon whose path is the input rectangle</returns>
        public static Polygon FromRectangle(BBRectangleF pRectangle)
        {
            // The rectangle's corner points become a single closed figure.
            List<BBPointF> lValues = new List<BBPointF>(PDFRectangle.RectangleFToPointFArray(pRectangle));
            return new Polygon(lValues);
        }

        /// <summary>
        /// Clips two pdf paths according to the union, intersection, A - B, or B - A based on clip mode and adheres
        /// to the pdf fill rules (non zero, odd even).
        /// </summary>
        public static PDFPath Clip(PDFPath pSource, Polygon pClip, PolygonClipModeEnu pClipMode)
        {
            // BASE_MATRIX is passed so the source points are used as they are, before any
            // transform is applied.
            return Clip(pSource, BASE_MATRIX, pClip, pClipMode);
        }

        /// <summary>
        /// Clips two pdf paths according to the union, intersection, A - B, or B - A based on clip mode and adheres
        /// to the pdf fill rules (non zero, odd even).
        /// </summary>
        public static PDFPath Clip(PDFPath pSource, BBMatrix pGPMatrix, Polygon pClip, PolygonClipModeEnu pClipMode)
        {
            if (pSource == null || pClip == null)
            {
                return null;
            }

            // The source is flattened in the space given by pGPMatrix. pClip must already be
            // expressed in that same space, or the two outlines will not line up.
            Polygon lSource = new Polygon(pSource, pGPMatrix);

            // pClean is true here, so both polygons are restored after clipping and can be reused.
            PDFPath lResult = lSource.ClipPDFPath(pClip, pClipMode, true);
            if (lResult != null && lResult.CommandCount > 0)
            {
                // The result is still in transformed space. Inverting a clone maps it back to the
                // source path's own coordinates and leaves the caller's matrix unchanged.
                BBMatrix lInvertedMatrix = pGPMatrix.Clone();
                lInvertedMatrix.Invert();

                // This is skipped for an empty result, so an empty path is returned without
                // inverting the matrix.
                lResult.Transform(lInvertedMatrix);
            }

            return lResult;
        }

        /// <summary>
        /// This overload returns a Polygon instead of a PDFPath. When pInvertFlatten is false, the
        /// result stays in the transformed space of pGPMatrix.
        /// </summary>
        public static Polygon Clip(PDFPath pSource, BBMatrix pGPMatrix, Polygon pClip, PolygonClipModeEnu pClipMode, bool pInvertFlatten)
        {
            if (pSource == null || pClip == null)
            {
                return null;
            }

            Polygon lSource = new Polygon(pSource, pGPMatrix);

            // The matrix is inverted before clipping even when pInvertFlatten is false. A singular
            // matrix therefore affects this call either way.
            BBMatrix lInvertedMatrix = pGPMatrix.Clone();
            lInvertedMatrix.Invert();

            Polygon lResult = lSource.ClipX(pClip, pClipMode, true);
            if (lResult != null && pInvertFlatten)
            {
                lResult.Transform(lInvertedMatrix);
            }

            return lResult;
        }

        public static Polygon Clip(Polygon pSource, Polygon pClip, PolygonClipModeEnu pClipMode)
        {
            // There is no null check here, unlike the PDFPath overloads, so a null pSource throws.
            return pSource.ClipX(pClip, pClipMode, true);
        }

        /// <summary>
        /// Creates a Polygon from a BBRectangleF, where the path is the rectangle.
        /// </summary>
        public Polygon(BBRectangleF pRect) : base(pRect) { }

        /// <summary>
        /// Creates a polygon from a list of BBPointF's, where the path is the list of point.
        /// </summary>
        public Polygon(List<BBPointF> pPath) : base(pPath, true) { }

        /// <summary>
        /// Creates a polygon from a pdf path's original points.
        /// </summary>
        public Polygon(PDFPath pPath) : this(pPath, BASE_MATRIX, CurveToleranceQuality.NORMAL) { }

        /// <summary>
        /// Creates a polygon from a pdf path's points after they are tranformed by a matrix
        /// </summary>
        public Polygon(PDFPath pPath, BBMatrix pMatrix) : this(pPath, pMatrix, CurveToleranceQuality.NORMAL) { }

        /// <summary>
        /// Creates a polygon from a pdf path's points after they are tranformed by a matrix, adding bezier curves if they
        /// are added to path, with the given quality.
        /// </summary>
        public Polygon(PDFPath pPath, BBMatrix pMatrix, CurveToleranceQuality pQuality) : base(pPath, pMatrix, pQuality)
        {
            // The fill mode is copied from the path so that ToPDFPath writes the same mode back
            // out.
            m_eFillMode = pPath.PDFFillMode;
        }

        /// <summary>
        /// The private copy constructor keeps the fill mode alongside the vertices that PolyBase
        /// copies.
        /// </summary>
        private Polygon(Polygon pClone) : base(pClone)
        {
            m_eFillMode = pClone.m_eFillMode;
        }

        public Polygon Clone()
        {
            return new Polygon(this);
        }

        private PDFFillMode m_eFillMode;
        /// <summary>
        /// Contains the Fill Mode connected to the original path. This is important for some pdf paths
        /// with subpaths drawn in different directions, which indicated the inverse of the area to be
        /// filled when the fill is odd-even.
        /// </summary>
        public PDFFillMode FillMode 
        {
            get { return m_eFillMode; }
            set { m_eFillMode = value; }
        }

        #region Intersect
        /// <summary>
        /// Checks to see if the two lines formed by the vertices exactly intersect without either one being
        /// in line with either of the other start or end points. If the intersection is a point on both lines
        /// or the intersect is an end point of one or both line the return is false. If the the intersection
        /// is a midpoint of both lines the return is true. pTryDifferentPoint is signaled true when the intersection
        /// would be a vertex on either line, causing an instability in the clipping algorithm.
        /// </summary>
        protected bool Intersect(Vertex p1, Vertex p2, Vertex q1, Vertex q2, out bool pTryDifferentPoint)
        {
            // The bounding-box test below is a cheap rejection. Only segments whose extents
            // overlap reach the division.
            pTryDifferentPoint = false;

            double lX0 = p1.X;
            double lY0 = p1.Y;

            double lX1 = p2.X;
            double lY1 = p2.Y;

            double lX2 = q1.X;
            double lY2 = q1.Y;

            double lX3 = q2.X;
            double lY3 = q2.Y;

            if (Math.Min(lX0, lX1) > Math.Max(lX2, lX3) || Math.Max(lX0, lX1) < Math.Min(lX2, lX3)
                || Math.Min(lY0, lY1) > Math.Max(lY2, lY3) || Math.Max(lY0, lY1) < Math.Min(lY2, lY3))
            {
                return false;
            }

            // A denominator of zero means the segments are parallel or collinear. Those cases are
            // reported as not crossing, so shared collinear edges never add a crossing.
            double lDenominator = (lY3 - lY2) * (lX1 - lX0) - (lX3 - lX2) * (lY1 - lY0);

            if (!Compare0(lDenominator))
            {
                // The code takes the reciprocal once and multiplies twice, where the other
                // overload divides. This can make rounding differ slightly between the two
                // overloads.
                lDenominator = 1 / lDenominator;

                // lUa and lUb are the parameters along p and q. For p=(0,0)-(2,0) and
                // q=(1,-1)-(1,1), the denominator is 4, lUa = 2/4 = 0.5 and lUb = 2/4 = 0.5,
                // giving a crossing at (1,0).
                double lUa = ((lX3 - lX2) * (lY0 - lY2) - (lY3 - lY2) * (lX0 - lX2)) * lDenominator;
                double lUb = ((lX1 - lX0) * (lY0 - lY2) - (lY1 - lY0) * (lX0 - lX2)) * lDenominator;

                // A crossing exactly at an endpoint is not counted. Otherwise a ray through a
                // shared vertex would be counted once for each of the two edges that meet there.
                if (lUa == 1.0 || lUb == 1.0 || lUa == 0.0 || lUb == 0.0)
                {
                    return false;
                }

                // When a parameter is merely close to 0 or 1, the result is unreliable. The caller
                // is asked to retest from another point instead of trusting the count.
                if (Compare0or1_wider(lUa) || Compare0or1_wider(lUb))
                {
                    pTryDifferentPoint = true;
                    return false;
                }

                // The crossing must lie strictly inside both segments.
                return (lUa > 0 && lUa < 1) && (lUb > 0 && lUb < 1);
            }

            return false;
        }

        /// <summary>
        /// Checks to see if the two lines formed by the vertices exactly intersect without either one being
        /// in line with either of the other start or end points. If the intersection is a point on both lines
        /// or the intersect is an end point of one or both line the return is false. If the the intersection
        /// is a midpoint of both lines the return is true. pTryDifferentPoint is signaled true when the intersection
        /// would be a vertex on either line, causing an instability in the clipping algorithm.
        /// </summary>
        protected bool Intersect(Vertex p1, Vertex p2, Vertex q1, Vertex q2, out BBPointF pIntersect, out bool pTryDifferentPoint)
        {
            // The intersection point stays BBPointF.Empty on every false return.
            pIntersect = BBPointF.Empty;
            pTryDifferentPoint = false;

            double lX0 = p1.X;
            double lY0 = p1.Y;

            double lX1 = p2.X;
            double lY1 = p2.Y;

            double lX2 = q1.X;
            double lY2 = q1.Y;

            double lX3 = q2.X;
            double lY3 = q2.Y;

            if (Math.Min(lX0, lX1) > Math.Max(lX2, lX3) || Math.Max(lX0, lX1) < Math.Min(lX2, lX3)
                || Math.Min(lY0, lY1) > Math.Max(lY2, lY3) || Math.Max(lY0, lY1) < Math.Min(lY2, lY3))
            {
                return false;
            }

            double lDenominator = (lY3 - lY2) * (lX1 - lX0) - (lX3 - lX2) * (lY1 - lY0);

            if (!Compare0(lDenominator))
			{
                double lUa = ((lX3 - lX2) * (lY0 - lY2) - (lY3 - lY2) * (lX0 - lX2)) / lDenominator;
                double lUb = ((lX1 - lX0) * (lY0 - lY2) - (lY1 - lY0) * (lX0 - lX2)) / lDenominator;

                if (lUa == 1.0 || lUb == 1.0 || lUa == 0.0 || lUb == 0.0)
				{ 
                    return false;
                }

                // This uses the narrower Compare0or1 tolerance, where the boolean overload uses
                // Compare0or1_wider. The two overloads can therefore disagree on near-endpoint
                // hits.
                if (Compare0or1(lUa) || Compare0or1(lUb))
				{ 
                    pTryDifferentPoint = true;
                    return false;
                }

                if (lUa > 0 && lUa < 1 && lUb > 0 && lUb < 1)
                {
                    // The point is computed from lUa along p and narrowed to float. For the
                    // example above, 0 + 0.5 * 2 gives (1,0).
                    float lX = (float)(lX0 + lUa * (lX1 - lX0));
                    float lY = (float)(lY0 + lUa * (lY1 - lY0));

                    pIntersect = new BBPointF(lX, lY);
                    return true;
                }

				return false; 
			} 

			return false;
		}

        /// <summary>
        /// Starting at the given node attempts to find a vertex that gives a result of CheckInside(); doing this instead
        /// of just directly using the final version of CheckInside() can stop unnecessary iterating over all the vertices
        /// might occur when non convex polygons overalap onto points exactly such that two points are exact matches and the
        /// otherwise non-overlapping line segments perfectly intersect.
        /// </summary>
        internal bool CheckInsideRetry(LinkedListNode<Vertex> pNode)
        {
            // CheckInsideRetry is used wherever a whole figure's side is needed, because a single
            // vertex lying on the other boundary gives an ambiguous ray count.
            bool lTryDifferentPoint;
            bool lInside = CheckInside(pNode.Value, out lTryDifferentPoint);
            if (lTryDifferentPoint)
			{ 
			// The search walks forward through the same figure until a vertex gives a stable
			// count.
			LinkedListNode<Vertex> lNode = pNode;
			bool lCheckInside = false;
			bool lDifferent = false;
			while (lTryDifferentPoint)
			{
				lNode = GetNextNode(lNode, true);
				// Each intersection vertex passed marks a crossing of the other polygon's
				// boundary. The inside state flips every time, so lDifferent tracks the parity.
				while (lNode.Value.Intersect)
				{
					lNode = GetNextNode(lNode, true);
					lDifferent = lDifferent == false;
				}

				// Reaching the next figure's start ends the search. The first ambiguous answer is
				// then returned as it stands.
				if (lNode.Value.PathType == VertexPathType.Start)
				{
					break;
				}

				lCheckInside = CheckInside(lNode.Value, out lTryDifferentPoint);
				if (!lTryDifferentPoint)
				{
					// An odd number of crossings between the tested vertex and pNode means pNode
					// lies on the opposite side, so the result is inverted.
					return lDifferent ? lCheckInside == false : lCheckInside;
				}
			}
			}

			return lInside;
        }

        /// <summary>
        /// Checks to see if a vertex is inside another polygon using odd even intersection counting. If the
        /// count is odd, guaranteeing it should intersect every boundary when entering and leaving at least once,
        /// the result is true. Likewise even indicates the point is outside the polygon.
        /// </summary>
        public bool CheckInside(Vertex pVertex)
        {
            bool tryDifferentPoint;
            return CheckInside(pVertex, out tryDifferentPoint);
        }

        /// <summary>
        /// Checks to see if a vertex is inside another polygon using odd even intersection counting. If the
        /// count is odd, guaranteeing it should intersect every boundary when entering and leaving at least once,
        /// the result is true. Likewise even indicates the point is outside the polygon.
        /// </summary>
        private bool CheckInside(Vertex pVertex, out bool pTryDifferentPoint)
        {
            pTryDifferentPoint = false;
            int lIntersections = 0;

            // checking to the left
            Vertex lStart = new Vertex(new BBPointF(m_fMinX, pVertex.Y - 10), VertexPathType.Line);

            // Only original vertices are walked. Intersection vertices lie on existing edges and
            // would split them into pieces that get counted twice.
            LinkedListNode<Vertex> lFigureStart = m_oVertexList.First;
            LinkedListNode<Vertex> lFigureNode = lFigureStart;
            LinkedListNode<Vertex> lFigureNext = null;

            while (lFigureNode != null)
            {
                if (!lFigureNode.Value.Intersect)
                {
                    switch (lFigureNode.Value.PathType)
                    {
                        case VertexPathType.Start:
                            lFigureStart = lFigureNode;
                            lFigureNext = GetNextNodeNonIntersecting(lFigureNode, true);
                            break;
                        case VertexPathType.Line:
                            lFigureNext = GetNextNodeNonIntersecting(lFigureNode, true);
                            break;
                        case VertexPathType.Close:
                            // The Close vertex's edge runs back to the figure's Start, which
                            // closes each figure for the count.
                            lFigureNext = lFigureStart;
                            break;
                    }

                    // pTryDifferentPoint is overwritten on each edge, so only the last edge tested
                    // decides its final value.
                    if (Intersect(lStart, pVertex, lFigureNode.Value, lFigureNext.Value, out pTryDifferentPoint))
                    {
                        lIntersections++;
                    }
                }

                // end of bulk iteration statement to guarantee the node exists.
                lFigureNode = lFigureNode.Next;
            }

            // The odd-even rule applies: an odd number of crossings means inside. Two crossings,
            // entering and then leaving, count as outside.
            return lIntersections % 2 != 0;
        }

        /// <summary>
        /// This is the nonzero-winding counterpart of CheckInside. It uses a straight horizontal or
        /// vertical ray from the minimum bound, and each crossing adds the edge's direction instead
        /// of 1.
        /// </summary>
        internal bool CheckInsideNonZero(Vertex pVertex, bool pHorizontalTest, out bool pTryDifferentPoint)
        {
            pTryDifferentPoint = false;

            int lCountLeft = 0;

            // checking to the left
            Vertex lStart = pHorizontalTest ? new Vertex(new BBPointF(m_fMinX, pVertex.Y), VertexPathType.Line)
                : new Vertex(new BBPointF(pVertex.X, m_fMinY), VertexPathType.Line);

            LinkedListNode<Vertex> lFigureStart = m_oVertexList.First;
            LinkedListNode<Vertex> lFigureNode = lFigureStart;
            LinkedListNode<Vertex> lFigureNext = null;

            while (lFigureNode != null)
            {
                if (!lFigureNode.Value.Intersect)
                {
                    switch (lFigureNode.Value.PathType)
                    {
                        case VertexPathType.Start:
                            lFigureStart = lFigureNode;
                            lFigureNext = GetNextNodeNonIntersecting(lFigureNode, true);
                            break;
                        case VertexPathType.Line:
                            lFigureNext = GetNextNodeNonIntersecting(lFigureNode, true);
                            break;
                        case VertexPathType.Close:
                            lFigureNext = lFigureStart;
                            break;
                    }

                    if (Intersect(lStart, pVertex, lFigureNode.Value, lFigureNext.Value, out pTryDifferentPoint))
                    {
                        lCountLeft += Direction(lFigureNode.Value, lFigureNext.Value, pHorizontalTest);
                    }
                }

                // end of bulk iteration statement to guarantee the node exists.
                lFigureNode = lFigureNode.Next;
            }

            // Any nonzero sum counts as inside. For example, two nested figures drawn in the same
            // direction sum to 2 and are filled.
            return lCountLeft != 0;
        }

        /// <summary>
        /// The result is never 0. Edges with equal coordinates count as -1, so a horizontal edge in
        /// a horizontal test is always treated as going down.
        /// </summary>
        private int Direction(Vertex pV1, Vertex pV2, bool pHorizonalTest)
		{
            if (pHorizonalTest)
			{
				if (pV1.Y > pV2.Y) // going up
				{
					return 1;
				}
				else // going down
				{
					return -1;
				}
			}
			else
			{
				if (pV1.X > pV2.X) // going right
				{
					return 1;
				}
				else // going left 
				{
					return -1;
				}
			}
		}

		/// <summary>
		/// Checks whether every figure starting from the given node lies inside this polygon; returns false
		/// as soon as two figures disagree.
		/// </summary>
		private bool CheckInsideAllFigures(LinkedListNode<Vertex> pNode, out bool pInside)
        {
            // The first figure's answer is the reference. Each later figure must agree with it.
            LinkedListNode<Vertex> lFirst = GetFigureStart(pNode);
            LinkedListNode<Vertex> lNode = lFirst;

            pInside = CheckInsideRetry(lNode);

            lNode = GetFigureStart(lNode.Next);

            while (lNode != null && lNode != lFirst)
            {
                if (pInside != CheckInsideRetry(lNode))
                {
                    // pInside holds the first figure's value even when false is returned because
                    // figures disagree.
                    return false;
                }

                lNode = GetFigureStart(lNode.Next);
            }

            // The method returns true only when every figure is inside. When every figure is
            // outside, it returns false and pInside is false.
            return pInside;
        }

        public override PDFPath ToPDFPath()
        {
            PDFPath lPath = base.ToPDFPath();
            if (lPath != null)
            {
                lPath.PDFFillMode = m_eFillMode;
            }
            return lPath;
        }

        internal override LinkedListNode<Vertex> GetNextNode(LinkedListNode<Vertex> pNode, bool pAllowLooping = true)
        {
            LinkedListNode<Vertex> lNode = pNode.Next;
            // The non-short-circuit & is harmless here because both operands are plain bools.
            if (lNode == null & pAllowLooping)
            {
                lNode = pNode.List.First;
            }

            return lNode;
        }

        internal override LinkedListNode<Vertex> GetPrevNode(LinkedListNode<Vertex> pNode)
        {
            LinkedListNode<Vertex> lNode = pNode.Previous;
            if (lNode == null)
            {
                lNode = pNode.List.Last;
            }

            return lNode;
        }

        internal override LinkedListNode<Vertex> GetNextNodeNonIntersecting(LinkedListNode<Vertex> pNode, bool pAllowLooping = true)
        {
            LinkedListNode<Vertex> lNode = GetNextNode(pNode, pAllowLooping);
            while (lNode != null && lNode.Value.Intersect)
            { 
                lNode = GetNextNode(lNode, pAllowLooping);
            }

            return lNode;
        }

        /// <summary>
        /// Path traversal wraps within a figure. Stepping onto the next figure's Start is
        /// redirected through PrevFigure, which ClipX links so that the traversal lands back at
        /// this figure's own Start.
        /// </summary>
        internal override LinkedListNode<Vertex> GetNextNodePath(LinkedListNode<Vertex> pNode)
        {
            LinkedListNode<Vertex> lNode = pNode.Next;
            if (lNode == null)
            {
                lNode = pNode.List.First;
            }

            // The PrevFigure and NextFigure links are valid only after ClipX's figure set-up has
            // run.
            if (lNode.Value is VertexStart)
            {
                return (lNode.Value as VertexStart).PrevFigure;
            }

            return lNode;
        }

        internal override LinkedListNode<Vertex> GetPrevNodePath(LinkedListNode<Vertex> pNode)
        {
            LinkedListNode<Vertex> lNode;
            if (pNode.Value is VertexStart)
            {
                // Stepping backward from a Start goes to the last vertex of the same figure. That
                // vertex sits just before the next figure's Start in the list.
                lNode = (pNode.Value as VertexStart).NextFigure.Previous;
            }
            else
            {
                lNode = pNode.Previous;
            }

            if (lNode == null)
            {
                lNode = pNode.List.Last;
            }

            return lNode;
        }

        /// <summary>
        /// Only returns set of points if the node given is a start node, returns null
        /// if the node is anything else.
        /// </summary>
        protected List<BBPointF> GetFigure(LinkedListNode<Vertex> pNode)
        {
            // The points run from the Start up to, but not including, the next Start. Intersection
            // vertices still in the list are included.
            if (pNode.Value.PathType == VertexPathType.Start)
            { 
                List<BBPointF> lPoints = new List<BBPointF>();

                lPoints.Add(pNode.Value.ToPointF());

                for (LinkedListNode<Vertex> lNode = pNode.Next; lNode != null && 
                    lNode.Value.PathType != VertexPathType.Start; lNode = lNode.Next)
                {
                    lPoints.Add(lNode.Value.ToPointF());
                }

                return lPoints;
            }

            return null;
        }
        #endregion

        #region Polygon Booleans
        /// <summary>
        /// Finds all intersections between two polygons once each, sorted between the two polygons critical
        /// to the sweeping action of the clipping algorithm.
        /// </summary>
        internal bool FindAllIntersections(Polygon pOther)
        {
            bool lPerturbed;
            return FindAllIntersections(pOther, out lPerturbed);
        }

        /// <summary>
        /// Finds all intersections between two polygons once each, sorted between the two polygons critical
        /// to the sweeping action of the clipping algorithm.
        /// </summary>
        internal bool FindAllIntersections(Polygon pOther, out bool pPerturbed)
        {
            pPerturbed = false;

            // A polygon is compared by reference. Self-intersections go through
            // ConvertNonZeroToOddEven instead, because inserting into the same list on both sides
            // would corrupt the traversal.
            if (this == pOther)
            {
                throw new InvalidOperationException("Contains polygon cannot be the same as source polygon");
            }

            LinkedListNode<Vertex> lNode = null;
            LinkedListNode<Vertex> lStart = null;
            LinkedListNode<Vertex> lNext = null;

            LinkedListNode<Vertex> lOtherNode = null;
            LinkedListNode<Vertex> lOtherStart = null;
            LinkedListNode<Vertex> lOtherNext = null;

            BBPointF lIntersect;
            double lOut;
            double lOutOther;
            VertexPathType lNodePathType = VertexPathType.Line;
            VertexPathType lOtherPathType = VertexPathType.Line;

            bool lFlag = false;
            bool lFlagFigure = false;
            bool lOtherFlagFigure = false;

            // Every edge of this polygon is tested against every edge of pOther. The cost grows
            // with the product of the two vertex counts.
            lStart = m_oVertexList.First;
            lNode = lStart;
            lNext = null;
            while (lNode != null)
            {
                VertexStart lType;
                switch (lNodePathType = lNode.Value.PathType)
                {
                    case VertexPathType.Start:
                        // At each new Start, the flag collected for the previous figure is saved
                        // on that figure's Start. A figure with no crossings is later handled as a
                        // whole in ClipX.
                        lType = (lStart.Value as VertexStart);
                        if (lType != null)
                        {
                            lType.IntersectFigure = lFlagFigure;
                        }
                        lFlagFigure = false;

                        // A Start vertex begins a line edge, so intersections on it are typed
                        // Line.
                        lNodePathType = VertexPathType.Line;
                        lStart = lNode;
                        lNext = GetNextNodeNonIntersecting(lNode, true);
                        break;
                    case VertexPathType.Line:
                        lNext = GetNextNodeNonIntersecting(lNode, true);
                        break;
                    case VertexPathType.Close:
                        lNext = lStart;
                        break;
                }

                lOtherStart = pOther.m_oVertexList.First;
                lOtherNode = lOtherStart;
                lOtherNext = null;

                lOtherFlagFigure = false;

                while (lOtherNode != null)
                {
                    switch (lOtherPathType = lOtherNode.Value.PathType)
                    {
                        case VertexPathType.Start:
                            VertexStart lOtherType = lOtherStart.Value as VertexStart;
                            if (lOtherType != null)
                            {
                                // The other polygon's figures are visited once for each edge of
                                // this polygon, so the flag is OR-ed and never cleared.
                                lOtherType.IntersectFigure |= lOtherFlagFigure;
                            }
                            lOtherFlagFigure = false;
                            lOtherStart = lOtherNode;
                            lOtherNext = pOther.GetNextNodeNonIntersecting(lOtherNode, true);
                            lOtherPathType = VertexPathType.Line;
                            break;
                        case VertexPathType.Line:
                            lOtherNext = pOther.GetNextNodeNonIntersecting(lOtherNode, true);
                            break;
                        case VertexPathType.Close:
                            lOtherNext = lOtherStart;
                            break;
                    }

                    // Intersections can perturb vertices. When pPerturbed is set, ClipX resets
                    // both polygons and runs the search again.
                    if (Intersect(lNode.Value, lNext.Value, lOtherNode.Value, lOtherNext.Value, out lIntersect, out lOut, out lOutOther, 0, ref pPerturbed))
                    {
                        // lOut and lOutOther are the positions along each edge. InsertSort uses
                        // them to keep several crossings on one edge in order along that edge.
                        Vertex lIntersectVertex = new Vertex(lIntersect, true, lOut, lNodePathType);
                        Vertex lOtherIntersectVertex = new Vertex(lIntersect, true, lOutOther, lOtherPathType);

                        lOtherFlagFigure = lFlagFigure = lFlag = true;

                        // Each intersection vertex is linked to its twin in the other list. ClipX
                        // follows this link to switch between the two outlines.
                        lOtherIntersectVertex.Neighbor = InsertSort(lIntersectVertex, lNode);
						lIntersectVertex.Neighbor = pOther.InsertSort(lOtherIntersectVertex, lOtherNode);
					}

                    // The walk does not loop, and it skips vertices inserted during this pass.
                    // Without this, a new intersection vertex would be tested as an edge start and
                    // the walk would never end.
                    lOtherNode = GetNextNodeNonIntersecting(lOtherNode, false);
                }

                VertexStart lOtherStartPath = lOtherStart.Value as VertexStart;
                if (lOtherStartPath != null)
                {
                    lOtherStartPath.IntersectFigure |= lOtherFlagFigure;
                }

                lNode = GetNextNodeNonIntersecting(lNode, false);
            }

            // The last figure's flag is written here, because no further Start follows it inside
            // the loop.
            if (lStart != null && lStart.Value is VertexStart)
            {
                (lStart.Value as VertexStart).IntersectFigure = lFlagFigure;
            }

            return lFlag;
        }

        /// <summary>
        /// ConvertNonZeroToOddEven splits self-crossing edges and then rebuilds the outline from
        /// only the edges that border the nonzero-filled area. The result fills the same area under
        /// the even-odd rule. It returns false when nothing changed or the rebuild failed.
        /// </summary>
        internal bool ConvertNonZeroToOddEven()
        {
            LinkedListNode<Vertex> lNode;
            LinkedListNode<Vertex> lNext;

            BBPointF lIntersect;
            double lOut;
            double lOutOther;

            bool lPerturbed = false;

            lNode = m_oVertexList.First;

            bool lFlag = false;
            // The first LineSegment walk includes Close edges, so every edge is compared with
            // every later edge.
            LineSegment lCurrLine = new LineSegment(lNode, true);
            while (!lCurrLine.IsLast(true))
			{
                LineSegment lNextLine = lCurrLine.GetNext(true);

				// The edge right after the current one shares its endpoint and cannot cross it
				// properly, so it is skipped. The exception is after a Close edge, whose next edge
				// starts a new figure.
				if (lCurrLine.Start.Value.PathType != VertexPathType.Close)
				{
					// get the next line, this will be the end to our current line
					lNextLine = lNextLine.GetNext(true);
				}

				// start an inner loop to check intersections
				while (!lNextLine.IsFirst)
				{
					// The End check skips the edge that closes back onto the current edge's start,
					// for the same shared-endpoint reason.
					if (lNextLine.End != lCurrLine.Start && Intersect(lCurrLine.Start.Value, lCurrLine.End.Value, lNextLine.Start.Value, lNextLine.End.Value, out lIntersect, out lOut, out lOutOther, 0, ref lPerturbed))
					{
						lFlag = true;

						Vertex lIntersectVertex = new Vertex(lIntersect, true, lOut, VertexPathType.Line);
						Vertex lOtherIntersectVertex = new Vertex(lIntersect, true, lOutOther, VertexPathType.Line);

						// Both intersection vertices go into this same list, each sorted on its
						// own edge, and are linked as Neighbors.
						lOtherIntersectVertex.Neighbor = InsertSort(lIntersectVertex, lCurrLine.Start);
						lIntersectVertex.Neighbor = InsertSort(lOtherIntersectVertex, lNextLine.Start);
					}

					lNextLine = lNextLine.GetNext(true);
				}

				lCurrLine = lCurrLine.GetNext(true);
			}

			// identify other two types of non-zero windings
			if (lFlag || GetFigureCount() > 1)
			{
                List<LineSegment> lNonZeroEdges = new List<LineSegment>();

				// This pass walks the edges as split by the inserted intersection vertices, so
				// each piece is classified separately.
				lCurrLine = new LineSegment(lNode, false);

				// collect the edges that lie on the non-zero perimeter
				do
				{
                    if (IsNonZeroEdge(lCurrLine))
                    {
                        lNonZeroEdges.Add(lCurrLine);
                    }

					lCurrLine = lCurrLine.GetNext(false);

				} while (!lCurrLine.IsFirst);

				// The old list is kept so that it can be restored if the edges cannot be chained
				// into closed loops.
				LinkedList<Vertex> lOldList = m_oVertexList;
                m_oVertexList = new LinkedList<Vertex>();

                if (lNonZeroEdges.Count > 0)
				{
                    List<BBPointF> lPoints = new List<BBPointF>();

					while (lNonZeroEdges.Count > 0)
					{
                        LineSegment lLine = lNonZeroEdges.FirstOrDefault(); 

						lNonZeroEdges.Remove(lLine);

						LinkedListNode<Vertex> lLineStart = lLine.Start;
                        lPoints.Add(lLineStart.Value.ToPointF());

						// Edges are chained head to tail, matching on exact coordinates, until the
						// chain returns to its starting point.
						while(lLineStart.Value.X != lLine.End.Value.X || lLineStart.Value.Y != lLine.End.Value.Y)
						{
                            lPoints.Add(lLine.End.Value.ToPointF());


							// find another line that fits the description
                            LineSegment lNextFound = lNonZeroEdges.Find(l => l.Start.Value.X == lLine.End.Value.X && l.Start.Value.Y == lLine.End.Value.Y);

							// When no edge continues the chain, Find yields a default segment
							// whose End is null. The original vertices are restored and reset, and
							// false is returned.
							if (lNextFound.End == null)
							{
								m_oVertexList = lOldList;
                                Reset(true);
                                return false;
							}

							lLine = lNextFound;
                            lNonZeroEdges.Remove(lLine);
						}

						// Each closed chain becomes one new figure of the rebuilt list.
						AddPath(lPoints, true);
                        lPoints.Clear();
					}
				}
				// This returns true even when no edges were collected. In that case the vertex
				// list has been replaced by an empty one.
				return true;
			}

			return false;
        }
        #endregion

        #region ContainmentTesting
        /// <summary>
        /// Checks that the current polygon contains a given rectangle, and does not just intersect with that rectangle.
        /// </summary>
        internal bool Contains(BBRectangleF pRectangle)
        {
            return Contains(new Polygon(pRectangle), false);
        }

        /// <summary>
        /// Checks that the current polygon contains a given pdf path, and does not just intersect with that path.
        /// </summary>
        internal bool Contains(PDFPath pPath)
        {
            return Contains(new Polygon(pPath), false);
        }

        /// <summary>
        /// Checks that the current polygon contains a given polygon, and does not just intersect with that polygon.
        /// </summary>
        internal bool Contains(Polygon pOther)
        {
            return Contains(pOther, false);
        }

        /// <summary>
        /// Checks that the current polygon contains a given polygon, and does not just intersect with that polygon.
        /// </summary>
        private bool Contains(Polygon pOther, bool pClean)
        {
            bool lPerturbed = false;

            // A polygon contains pOther only when their outlines never cross and every figure of
            // pOther lies inside.
            if (!FindAllIntersections(pOther, out lPerturbed))
            {
                // FindAllIntersections found no crossings, so no intersection vertices were
                // inserted and nothing needs resetting on this path.
                return CheckInsideAllFigures(pOther.m_oVertexList.First, out _);
            }

            // After crossings were found, both polygons are reset to remove the inserted
            // intersection vertices.
            pOther.Reset(pClean);
            Reset(true);

            return false;
        }
        #endregion

        #region IntersectionTesting
        /// <summary>
        /// Tests whether the two polygons intersect.
        /// </summary>
        internal bool IntersectsWith(BBRectangleF pRectangle)
        {
            return IntersectsWith(new Polygon(pRectangle), false);
        }

        /// <summary>
        /// Tests whether the two polygons intersect.
        /// </summary>
        internal bool IntersectsWith(PDFPath pPath)
        {
            return IntersectsWith(new Polygon(pPath), false);
        }

        /// <summary>
        /// Tests whether the two polygons intersect.
        /// </summary>
        internal bool IntersectsWith(Polygon pOther)
        {
            return IntersectsWith(pOther, true);
        }

        /// <summary>
        /// Tests whether the two polygons intersect.
        /// </summary>
        private bool IntersectsWith(Polygon pOther, bool pClean)
        {
            bool lFoundIntersections = false;
            // The out value reports perturbation, not intersections, and is otherwise unused.
            bool lIntersects = FindAllIntersections(pOther, out lFoundIntersections);
            if (lIntersects == false)
            {
                bool lInside, lOtherInside;
                // With no crossing outlines, the shapes intersect only when one lies entirely
                // inside the other.
                lIntersects = pOther.CheckInsideAllFigures(m_oVertexList.First, out lInside) || CheckInsideAllFigures(pOther.m_oVertexList.First, out lOtherInside);
            }

            pOther.Reset(pClean);
            Reset(true);

            return lIntersects;
        }
        #endregion

        #region Clipping
        public PDFPath ClipPDFPath(Polygon pOther, PolygonClipModeEnu pClipMode, bool pClean)
        {
           // Returns null rather than an empty path when no area remains.
           Polygon lClip = ClipX(pOther, pClipMode, pClean);
            if (lClip == null)
            {
                return null;
            }

            return lClip.ToPDFPath();
        }

        public Polygon ClipX(Polygon pOther, PolygonClipModeEnu pClipMode, bool pClean)
        {
            if (this == pOther)
            {
                // The same instance cannot be both operands, because intersection vertices would
                // be inserted into one list twice.
                throw new InvalidOperationException("Clip polygon cannot be the same as source polygon");
            }

            bool lPerturbed;

            // potentially perturb numbers to fix vertex intersections
            int lPertubationCount = 0;

            bool lHasIntersections;
            do
            {
                // Intersections that land near a vertex are perturbed and the search is repeated.
                // 50000 caps the retries, and after that the last pass is used as it stands.
                lHasIntersections = FindAllIntersections(pOther, out lPerturbed);
                if (lPerturbed)
                {
                    Reset(true);
                    pOther.Reset(true);

                    ++lPertubationCount;
                }

            } while (lPerturbed && lPertubationCount < 50000);

            LinkedListNode<Vertex> lFigureStart = null;
            LinkedListNode<Vertex> lFigureNode = null;

            LinkedListNode<Vertex> lOtherFigureStart = null;
            LinkedListNode<Vertex> lOtherFigureNode = null;

            Polygon lFinal = null;

            // CLEAN polygons, return as is essentially, merge with one another for PDFClipPathType union paths
            if (!lHasIntersections)
            {
                bool lInside;
                bool lOtherInside;

                // This branch is taken only when both calls return true. Otherwise the general
                // traversal below runs, even though no intersections exist.
                if (pOther.CheckInsideAllFigures(m_oVertexList.First, out lInside) && CheckInsideAllFigures(pOther.m_oVertexList.First, out lOtherInside))
                {
                    switch (pClipMode)
                    {
                        // For intersection, the result is whichever shape lies inside the other.
                        case PolygonClipModeEnu.Intersection:
                            if (lInside)
                            {
                                lFinal = new Polygon(this);
                            }
                            else if (lOtherInside)
                            {
                                lFinal = new Polygon(pOther);
                            }

                            break;
                        case PolygonClipModeEnu.Union:
                            if (lInside)
                            {
                                lFinal = new Polygon(pOther);
                            }
                            else if (lOtherInside)
                            {
                                lFinal = new Polygon(this);
                            }
                            else
                            {
                                lFinal = new Polygon(this);
                                // AddPoly merges the two shapes as separate figures of one
                                // polygon.
                                lFinal.AddPoly(pOther);
                            }

                            break;
                        case PolygonClipModeEnu.AMinusB:
                            if (lOtherInside)
                            {
                                // The inner B becomes a hole in A, which relies on even-odd
                                // filling of the combined figures.
                                lFinal = new Polygon(this);
                                lFinal.AddPoly(pOther);
                            }
                            else if (!lInside)
                            {
                                lFinal = new Polygon(this);
                            }
                            break;
                        case PolygonClipModeEnu.BMinusA:
                            if (lInside)
                            {
                                lFinal = new Polygon(pOther);
                                lFinal.AddPoly(this);
                            }
                            else if (!lOtherInside)
                            {
                                lFinal = new Polygon(pOther);
                            }
                            break;
                    }

                    pOther.Reset(pClean);
                    Reset(pClean);

                    if (lFinal != null)
                    {
                        // Reset(false) prepares the result for its own later use without restoring
                        // anything from the operands.
                        lFinal.Reset(false);
                    }

                    return lFinal;
                }
            }

            // adjust likewise with inside flags depending on the polygons combining to shrink or grow, helpful for boolean operations
            bool lInsideFlag, lOtherInsideFlag;
            // The flags decide which side of the other outline counts as entry. Union walks the
            // outside parts of both shapes, intersection walks the inside parts, and each
            // difference walks the outside of one shape and the inside of the other.
            switch (pClipMode)
            {
                case PolygonClipModeEnu.Union:
                    lInsideFlag = false;
                    lOtherInsideFlag = false;
                    break;
                case PolygonClipModeEnu.Intersection:
                default:
                    lInsideFlag = true;
                    lOtherInsideFlag = true;
                    break;
                case PolygonClipModeEnu.AMinusB:
                    lInsideFlag = false;
                    lOtherInsideFlag = true;
                    break;
                case PolygonClipModeEnu.BMinusA:
                    lInsideFlag = true;
                    lOtherInsideFlag = false;
                    break;
            }

            bool lFlag = false;

            // figure set up
            lFigureStart = lFigureNode = GetFigureStart(m_oVertexList.First);

            LinkedListNode<Vertex> lNode = lFigureNode;
            do
            {
                if (lNode.Value.PathType == VertexPathType.Start)
                {
                    // set the linked figure positions
                    (lNode.Value as VertexStart).PrevFigure = lFigureNode;
                    (lFigureNode.Value as VertexStart).NextFigure = lNode;

                    lFigureNode = lNode;

                    // check if figure starts inside - different from checking if the first vertex is inside
                    if (pOther.CheckInsideRetry(lNode))
                    {
                        // A figure that starts inside the other shape meets an exit first, so the
                        // first flag is the opposite of lInsideFlag.
                        lFlag = !lInsideFlag;
                    }
                    else
                    {
                        lFlag = lInsideFlag;
                    }
                }

                if (lNode.Value.Intersect)
                {
                    // Entry and exit alternate at each crossing along a figure. This assumes every
                    // crossing changes sides, which the perturbation loop aims to ensure.
                    lNode.Value.Entry = lFlag;
                    lFlag = !lFlag;
                }

                lNode = GetNextNode(lNode, true);

            } while (lNode != lFigureStart);

            (lFigureStart.Value as VertexStart).PrevFigure = lFigureNode;
            (lFigureNode.Value as VertexStart).NextFigure = lFigureStart;

            // other figure set up
            lOtherFigureStart = lOtherFigureNode = GetFigureStart(pOther.m_oVertexList.First);

            lNode = lOtherFigureNode;
            do
            {
                if (lNode.Value.PathType == VertexPathType.Start)
                {
                    // set the prev linked figure positions
                    (lNode.Value as VertexStart).PrevFigure = lOtherFigureNode;
                    (lOtherFigureNode.Value as VertexStart).NextFigure = lNode;

                    lOtherFigureNode = lNode;

                    // check if figure starts inside - different from checking if the first vertex is inside
                    if (CheckInsideRetry(lNode))
                    {
                        lFlag = !lOtherInsideFlag;
                    }
                    else
                    {
                        lFlag = lOtherInsideFlag;
                    }
                }

                if (lNode.Value.Intersect)
                {
                    lNode.Value.Entry = lFlag;
                    lFlag = !lFlag;
                }

                lNode = GetNextNode(lNode, true);

            } while (lNode != lOtherFigureStart);

            (lOtherFigureStart.Value as VertexStart).PrevFigure = lOtherFigureNode;
            (lOtherFigureNode.Value as VertexStart).NextFigure = lOtherFigureStart;

            // sweeping algorithm adding intersections
            List<BBPointF> lPoints = new List<BBPointF>();

            // Each pass traces one closed output contour. It starts at an unchecked intersection
            // and ends when the walk reaches one that was already visited.
            while (UncheckedRemaining)
            {
                LinkedListNode<Vertex> lPosition = FirstUnchecked;

                lPoints.Clear();

                do
                {
                    lPosition.Value.Checked = true;

                    // Entry vertices are followed forward and exit vertices backward. Walking
                    // backward reverses a figure's direction, which differences need in order to
                    // cut holes.
                    if (lPosition.Value.Entry)
                    {
                        do
                        {
                            lPosition = GetNextNodePath(lPosition);
                            lPoints.Add(lPosition.Value.ToPointF());

                        } while (!lPosition.Value.Intersect);
                    }
                    else
                    {
                        do
                        {
                            lPosition = GetPrevNodePath(lPosition);
                            lPoints.Add(lPosition.Value.ToPointF());

                        } while (!lPosition.Value.Intersect);
                    }

                    // At each crossing, the walk switches to the other polygon's outline through
                    // the Neighbor link.
                    lPosition = lPosition.Value.Neighbor;

                } while (!lPosition.Value.Checked);

                // An empty contour is dropped, so the result stays null when nothing is traced.
                if (lPoints.Count > 0)
                {
                    if (lFinal == null)
                    {
                        lFinal = new Polygon(lPoints);
                    }
                    else
                    {
                        lFinal.AddPath(lPoints, true);
                    }
                }
            }

            // if a path maintained itself does not overlap the intersection of the two shapes it get added to the final path
            // critical for unions, ignorable for intersections, safe for clip operations
            lOtherFigureStart = lOtherFigureNode = GetFigureStart(m_oVertexList.First);
            if (lOtherFigureNode != null && lOtherFigureNode.Value is VertexStart)
            {
                do
                {
                    VertexStart lPath = lOtherFigureNode.Value as VertexStart;
                    if (!lPath.IntersectFigure)
                    {
                        switch (pClipMode)
                        {
                            case PolygonClipModeEnu.Intersection:
                            case PolygonClipModeEnu.BMinusA:
                                // In intersection and B minus A, a figure of this polygon survives
                                // only inside the other. In B minus A it then forms a hole.
                                if (pOther.CheckInsideRetry(lOtherFigureNode))
                                {
                                    if (lFinal == null)
                                    {
                                        lFinal = new Polygon(GetFigure(lOtherFigureNode));
                                    }
                                    else
                                    {
                                        lFinal.AddPath(GetFigure(lOtherFigureNode), true);
                                    }
                                }
                                break;
                            case PolygonClipModeEnu.Union:
                            case PolygonClipModeEnu.AMinusB:
                                if (!pOther.CheckInsideRetry(lOtherFigureNode))
                                {
                                    if (lFinal == null)
                                    {
                                        lFinal = new Polygon(GetFigure(lOtherFigureNode));
                                    }
                                    else
                                    {
                                        lFinal.AddPath(GetFigure(lOtherFigureNode), true);
                                    }
                                }
                                break;
                        }
                    }

                    // The NextFigure ring set up earlier ends this loop when it returns to the
                    // first figure.
                    lOtherFigureNode = lPath.NextFigure;

                } while (lOtherFigureNode != null && lOtherFigureNode.Value is VertexStart && lOtherFigureNode != lOtherFigureStart);
            }

            // if a path maintained itself does not overlap the intersection of the two shapes it get added to the final path
            // critical for unions, ignorable for intersections, safe for clip operations
            lOtherFigureStart = lOtherFigureNode = pOther.GetFigureStart(pOther.m_oVertexList.First);
            if (lOtherFigureNode != null && lOtherFigureNode.Value is VertexStart)
            {
                do
                {
                    VertexStart lPath = lOtherFigureNode.Value as VertexStart;
                    if (!lPath.IntersectFigure)
                    {
                        switch (pClipMode)
                        {
                            // Figures of pOther that lie inside this polygon are kept for
                            // intersection, and become holes for A minus B.
                            case PolygonClipModeEnu.Intersection:
                            case PolygonClipModeEnu.AMinusB:
                                if (CheckInsideRetry(lOtherFigureNode))
                                {
                                    if (lFinal == null)
                                    {
                                        lFinal = new Polygon(pOther.GetFigure(lOtherFigureNode));
                                    }
                                    else
                                    {
                                        lFinal.AddPath(pOther.GetFigure(lOtherFigureNode), true);
                                    }
                                }
                                break;
                            case PolygonClipModeEnu.Union:
                            case PolygonClipModeEnu.BMinusA:
                                if (!CheckInsideRetry(lOtherFigureNode))
                                {
                                    if (lFinal == null)
                                    {
                                        lFinal = new Polygon(pOther.GetFigure(lOtherFigureNode));
                                    }
                                    else
                                    {
                                        lFinal.AddPath(pOther.GetFigure(lOtherFigureNode), true);
                                    }
                                }
                                break;
                        }
                    }

                    lOtherFigureNode = lPath.NextFigure;

                } while (lOtherFigureNode != null && lOtherFigureNode.Value is VertexStart && lOtherFigureNode != lOtherFigureStart);
            }

            // Resetting with pClean restores the operands. The result is reset separately so that
            // it carries no traversal state.
            pOther.Reset(pClean);
            Reset(pClean);

            if (lFinal != null)
            {
                lFinal.Reset(false);
            }

            return lFinal;
        }
        #endregion

        /// <summary>
        /// The count is the number of Close vertices. An open figure without a Close vertex is not
        /// counted.
        /// </summary>
        public int SubPolygonCount
        {
            get
            { 
                int lCount = 0;
                foreach (Vertex lVertex in m_oVertexList)
                {
                    if (lVertex.PathType == VertexPathType.Close)
                    {
                        lCount++;
                    }
                }

                return lCount;
            }
        }

        protected override void NonZeroToOddEven()
        {
            base.NonZeroToOddEven();

            // Duplicate subpaths are removed first. Identical outlines overlap edge on edge, which
            // produces only parallel and non-counted crossings, and that would defeat the edge
            // classification.
            RemoveRedundantSubpaths();

            ConvertNonZeroToOddEven();

            // The fill mode is set to Alternate even when ConvertNonZeroToOddEven returns false
            // and the outline is unchanged.
            FillMode = PDFFillMode.Alternate;
        }

        #region Intersections
        /// <summary>
        /// Every figure is compared with each later figure, and later duplicates are removed. The
        /// comparison starts over after each removal because the list has changed.
        /// </summary>
        private void RemoveRedundantSubpaths()
        {
            LinkedListNode<Vertex> lFirst = m_oVertexList.First;
            LinkedListNode<Vertex> lNode1 = lFirst;
            LinkedListNode<Vertex> lNode2 = GetFigureStart(lNode1.Next);

            while (lNode1 != null && lNode2 != null && lNode1 != lNode2)
            {
                // When the inner walk wraps back to the first figure, the outer figure advances,
                // and the scan stops once that one wraps too.
                if (lNode2 == lFirst)
                {
                    lNode1 = GetFigureStart(lNode1.Next);

                    lNode2 = GetFigureStart(lNode1.Next);

                    if (lNode1 == lFirst)
                    {
                        break;
                    }

                    continue;
                }

                if (EqualSubPath(lNode1, lNode2))
                {
                    RemoveSubpath(lNode2);

                    lNode2 = GetFigureStart(lNode1.Next);
                }
                else
                {
                    lNode2 = GetFigureStart(lNode2.Next);
                }
            }
        }

        /// <summary>
        /// Removal stops after the Close vertex, so only this figure is removed, including any
        /// intersection vertices inside it.
        /// </summary>
        private void RemoveSubpath(LinkedListNode<Vertex> pStart)
        {
            LinkedListNode<Vertex> lNode = pStart;
            while (lNode != null && lNode.Value != null)
            { 
                LinkedListNode<Vertex> lOldNode = lNode;
                lNode = lOldNode.Next;

                m_oVertexList.Remove(lOldNode);

                if (lOldNode.Value.PathType == VertexPathType.Close)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// The figures must match vertex by vertex, within the Compare tolerance and in the same
        /// order and direction.
        /// </summary>
        private bool EqualSubPath(LinkedListNode<Vertex> pStart1, LinkedListNode<Vertex> pStart2)
        {
            LinkedListNode<Vertex> lNode1 = pStart1;
            LinkedListNode<Vertex> lNode2 = pStart2;

            while (lNode1 != null && lNode2 != null)
            {
                if (Compare(lNode1.Value.X, lNode2.Value.X) && Compare(lNode1.Value.Y, lNode2.Value.Y))
                {
                    if (lNode1.Value.PathType == VertexPathType.Close || lNode2.Value.PathType == VertexPathType.Close)
                    {
                        // When only one figure closes first, it is a prefix of the other figure,
                        // not a duplicate.
                        return lNode1.Value.PathType == VertexPathType.Close && lNode2.Value.PathType == VertexPathType.Close;
                    }

                    lNode1 = lNode1.Next;
                    lNode2 = lNode2.Next;
                }
                else
                {
                    return false;
                }
            }

            return false;
        }
        #endregion

        #region Non-Zero To Odd-Even
        /// <summary>
        /// These are fractions along an edge where a sample point is tried, starting at the
        /// midpoint. The sampled coordinate should not line up with a vertex, which would make the
        /// ray count ambiguous.
        /// </summary>
        private static readonly float[] AXIS_SHIFT_FACTORS = new float[] {0.5f, 0.25f, 0.75f, 0.375f, 0.625f, 0.15f, 0.85f};

        internal bool CheckVertexOnXAxis(float xAxis)
        {
            return m_oVertexList.Any(v => Compare0(v.X - xAxis));
        }

        internal bool CheckVertexOnYAxis(float yAxis)
        {
            return m_oVertexList.Any(v => Compare0(v.Y - yAxis));
        }

        /// <summary>
        /// This decides whether an edge separates winding 0 from nonzero winding, which means it
        /// lies on the nonzero outline.
        /// </summary>
        internal bool IsNonZeroEdge(LineSegment pLine)
        {
            // A zero-length edge encloses nothing and is never part of the outline.
            if (pLine.Length == 0)
            {
                return false;
            }
            bool lIsMoreVertical = pLine.IsMoreVertical();

            bool lHasVertex = true;
            int lFactorIndex = 0;
            BBPointF lMidPoint;

            // If all seven factors hit a vertex coordinate, the last sample is used anyway.
            do
            {
                lMidPoint = pLine.GetMidPoint(AXIS_SHIFT_FACTORS[lFactorIndex]);
                if (lIsMoreVertical)
                {
                    lHasVertex = CheckVertexOnYAxis(lMidPoint.Y);
                }
                else
                {
                    lHasVertex = CheckVertexOnXAxis(lMidPoint.X);
                }

                lFactorIndex++;
            } while (lHasVertex && lFactorIndex < AXIS_SHIFT_FACTORS.Length);


            Vertex lStart;
            Vertex lEnd;
            if (lIsMoreVertical)
            {
                // For a mostly vertical edge, a horizontal ray is cast from 10 units right of the
                // sample point to the left bound. A mostly horizontal edge uses a vertical ray
                // instead.
                lStart = new Vertex(new BBPointF(lMidPoint.X + 10, lMidPoint.Y), VertexPathType.Line);
                lEnd = new Vertex(new BBPointF(m_fMinX, lMidPoint.Y), VertexPathType.Line);
            }
            else
            {
                lStart = new Vertex(new BBPointF(lMidPoint.X, lMidPoint.Y + 10), VertexPathType.Line);
                lEnd = new Vertex(new BBPointF(lMidPoint.X, m_fMinY), VertexPathType.Line);
            }

            int lCountLeft = 0;

            bool lFlag = false;

            BBPointF lIntersect;
            // The sample point is located on the whole original edge, without the intersection
            // vertices that split it.
            LineSegment lCheckedLine = pLine.GetLineWithoutIntersections();
            if (!Intersect(lEnd, lStart, lCheckedLine.Start.Value, lCheckedLine.End.Value, out lIntersect, out lFlag))
            {
                // If the ray misses the original edge, for example when the sample falls near an
                // endpoint, the edge is treated as not on the outline.
                return false;
            }

            float lCompare = lIsMoreVertical ? lIntersect.X : lIntersect.Y;
            int lInitialDirection = Direction(pLine.Start.Value, pLine.End.Value, lIsMoreVertical);

            LinkedListNode<Vertex> lFigureStart = m_oVertexList.First;
            LinkedListNode<Vertex> lFigureNode = lFigureStart;
            LinkedListNode<Vertex> lFigureNext = null;

            while (lFigureNode != null)
            {
                if (!lFigureNode.Value.Intersect)
                {
                    switch (lFigureNode.Value.PathType)
                    {
                        case VertexPathType.Start:
                            lFigureStart = lFigureNode;
                            lFigureNext = GetNextNodeNonIntersecting(lFigureNode, true);
                            break;
                        case VertexPathType.Line:
                            lFigureNext = GetNextNodeNonIntersecting(lFigureNode, true);
                            break;
                        case VertexPathType.Close:
                            lFigureNext = lFigureStart;
                            break;
                    }


                    if (Intersect(lEnd, lStart, lFigureNode.Value, lFigureNext.Value, out lIntersect, out lFlag))
                    {
                        // Only edges before the sample point along the ray contribute to the
                        // winding on the near side.
                        if ((lIsMoreVertical && lIntersect.X < lCompare) ||
                            (!lIsMoreVertical && lIntersect.Y < lCompare))
                        {
                            lCountLeft += Direction(lFigureNode.Value, lFigureNext.Value, lIsMoreVertical);
                        }
                    }
                }

                // end of bulk iteration statement to guarantee the node exists.
                lFigureNode = lFigureNode.Next;
            }

            // The edge is kept when the winding on the near side is ±1 and the edge runs opposite
            // to it, so crossing the edge brings the winding to 0. For example, a count of 1 with
            // a direction of -1 gives true. Direction never returns 0, so a count of 0, as with
            // the outermost edge, always keeps the edge.
            return (lCountLeft != 0 || lInitialDirection == 0) ? (lCountLeft == 1 && lInitialDirection == -1) || (lCountLeft == -1 && lInitialDirection == 1) : true;
        }
        #endregion
    }
}
