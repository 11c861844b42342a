namespace DradeZa.Util.Clipping {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Mirilix.Core.Graphics;
    using DradeZa.PDFGraphics.PathBuilder;
    using Mirilix.Types.Core.Enums;
    using DradeZa.PDFTypes.Extended;
    using DradeZa.PDFTypes.Strict;
    using Mirilix.Core.PDF.Utility;
    using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

    /// <summary>
    /// Polygon
    /// </summary>
    public class Polygon : PolyBase
    {
        #region Static
        /// <summary>
        /// FromRectangle
        /// </summary>
        /// <param name="pRectangle">Rectangle</param>
        /// <returns>Polygon</returns>
        public static Polygon FromRectangle(BBRectangleF pRectangle)
        {
            return new Polygon(new List<BBPointF>(PDFRectangle.RectangleFToPointFArray(pRectangle)));
        }

        /// <summary>
        /// Performs given clipping operation on given inputs.
        /// </summary>
        /// <param name="pSource">The polygon to clip.</param>
        /// <param name="pClip">The polygon to clip against.</param>
        /// <param name="pClipMode">The clipping mode.</param>
        /// <returns>Resulting polygon.</returns>
        public static PDFPath Clip(PDFPath pSource, Polygon pClip, PolygonClipModeEnu pClipMode)
        {
            return Clip(pSource, PolyBase.BASE_MATRIX, pClip, pClipMode);
        }

        /// <summary>
        /// Performs given clipping operation on the given path, transformed by the given matrix,
        /// and transforms the result back with the inverse of the matrix.
        /// </summary>
        /// <param name="pSource">The path to clip.</param>
        /// <param name="pGPMatrix">Transform applied to the source path.</param>
        /// <param name="pClip">The polygon to clip against.</param>
        /// <param name="pClipMode">The clipping mode.</param>
        /// <returns>Resulting path.</returns>
        public static PDFPath Clip(PDFPath pSource, BBMatrix pGPMatrix, Polygon pClip, PolygonClipModeEnu pClipMode)
        {
            if (pSource == null || pClip == null) return null;
            Polygon gSource = new Polygon(pSource, pGPMatrix);
            PDFPath gPath = gSource.ClipPDFPath(pClip, pClipMode, true);
            if (gPath != null && gPath.CommandCount > 0)
            {
                BBMatrix gMatrixFlatten = pGPMatrix.Clone();
                gMatrixFlatten.Invert();
                gPath.Transform(gMatrixFlatten);
            }
            return gPath;
        }

        /// <summary>
        /// Overload of the Clip function that takes in a PDFPath a a Polygon and returns a Polygon. 
        /// This will accept a PDFPath to be used as the source for the clipping, which will be converted to a polygon with the given matrix. 
        /// The pInvertFlatten will flatten the final polygon with the inverse of the given matrix.
        /// </summary>
        public static Polygon Clip(PDFPath pSource, BBMatrix pGPMatrix, Polygon pClip, PolygonClipModeEnu pClipMode, bool pInvertFlatten)
        {
            if (pSource == null || pClip == null) return null;

            // Create the source polygon
            Polygon gSelf = new Polygon(pSource, pGPMatrix);

            // Invert the matrix
            BBMatrix gMatrixFlatten = pGPMatrix.Clone();
            gMatrixFlatten.Invert();

            // Perform clipping operation on the polygon
            Polygon gNewPoly = gSelf.ClipX(pClip, pClipMode, true);

            // Flatten the object according to the matrix
            if (gNewPoly != null & pInvertFlatten)
            {
                gNewPoly.Transform(gMatrixFlatten);
            }

            return gNewPoly;
        }

        /// <summary>
        /// Performs given clipping operation on given inputs.
        /// </summary>
        /// <param name="pSource">The polygon to clip.</param>
        /// <param name="pClip">The polygon to clip against.</param>
        /// <param name="pClipMode">The clipping mode.</param>
        /// <returns>Resulting polygon.</returns>
        public static Polygon Clip(Polygon pSource, Polygon pClip, PolygonClipModeEnu pClipMode)
        {
            return pSource.ClipX(pClip, pClipMode, true);
        }
        #endregion

        #region Constructors 
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pRect">Vertices of polygon.</param>
        public Polygon(BBRectangleF pRect) : base(pRect) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pPath">Vertices of polygon.</param>
        public Polygon(List<BBPointF> pPath) : base(pPath, true) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pPath">PDFPath of polygon.</param>
        public Polygon(PDFPath pPath) : this(pPath, PolyBase.BASE_MATRIX, CurveToleranceQuality.Low) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pPath">PDFPath of polygon.</param>
        /// <param name="pMatrix">Transform.</param>
        public Polygon(PDFPath pPath, BBMatrix pMatrix) : this(pPath, pMatrix, CurveToleranceQuality.Low) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pPath">PDFPath of polygon.</param>
        /// <param name="pMatrix">Transform.</param>
        /// <param name="pQuality">Curve flattening tolerence.</param>
        public Polygon(PDFPath pPath, BBMatrix pMatrix, CurveToleranceQuality pQuality) : base(pPath, pMatrix, pQuality)
        {
            m_eFillMode = pPath.PDFFillMode;
        }

        private Polygon(Polygon pClone)
            : base(pClone)
        {
            this.m_eFillMode = pClone.m_eFillMode;
        }

        /// <summary>
        /// Clone
        /// </summary>
        /// <returns>Polygon</returns>
        public Polygon Clone()
        {
            return new Polygon(this);
        }

        #endregion

		private PDFFillMode m_eFillMode;
        /// <summary>
        /// FillMode
        /// </summary>
        public PDFFillMode FillMode
        {
            get { return m_eFillMode; }
            set { m_eFillMode = value; }
        }

		#region Intersections

		// given 2 lines defined as <p1, p2> <q1, q2>, see if an intersection occurs
		// if intersection occurs, calculate the point and also place how far away from the given points the intersection is at
        // pTryDifferentPoint is specifically for when an intersection is in the bloom corners and requires perturbation.
        protected bool Intersect(Vertex p1, Vertex p2, Vertex q1, Vertex q2, ref bool pTryDifferentPoint)
        {
            double p1X = p1.X, p1Y = p1.Y;
            double p2X = p2.X, p2Y = p2.Y;
            double q1X = q1.X, q1Y = q1.Y;
            double q2X = q2.X, q2Y = q2.Y;

            // Cheap bounding-box rejection: if the two segments' extents do not overlap on X or on
            // Y they cannot cross, so the parametric solve below is skipped.
            if ((p1X < p2X ? p1X : p2X) > (q1X > q2X ? q1X : q2X) ||
                (p1X > p2X ? p1X : p2X) < (q1X < q2X ? q1X : q2X) ||
                (p1Y < p2Y ? p1Y : p2Y) > (q1Y > q2Y ? q1Y : q2Y) ||
                (p1Y > p2Y ? p1Y : p2Y) < (q1Y < q2Y ? q1Y : q2Y))
            {
                return false;
            }

            // Cross product of the two direction vectors; zero means the segments are parallel or
            // collinear, which is never counted as a crossing.
            double denom = (q2Y - q1Y) * (p2X - p1X) - (q2X - q1X) * (p2Y - p1Y);
            if (Compare0(denom)) return false;
            // Stores the reciprocal so both parameters below cost a multiply instead of a divide.
            // The float literal is widened to double, so precision is unchanged.
            denom = 1.0f / denom;
            // us is the position along p1->p2 and ut the position along q1->q2, both as fractions
            // from 0 to 1. For example, p from (0,0) to (10,0) and q from (5,-5) to (5,5) give us
            // = 0.5 and ut = 0.5, a crossing at (5,0).
            double us = ((q2X - q1X) * (p1Y - q1Y) - (q2Y - q1Y) * (p1X - q1X)) * denom;
            double ut = ((p2X - p1X) * (p1Y - q1Y) - (p2Y - p1Y) * (p1X - q1X)) * denom;
            // A hit exactly on an endpoint is not counted. When a ray passes through a shared
            // vertex, this keeps the two adjacent edges from both counting it.
            if ((us == 1) || (ut == 1) || (us == 0) || (ut == 0)) return false;
            // A hit very near an endpoint cannot be trusted either way. The caller is told to
            // retry from a different point and this pair is not counted.
            if (Compare0or1_wider(us) || Compare0or1_wider(ut))
            {
                pTryDifferentPoint = true;
                return false;
            }
            // Only strictly interior crossings count.
            return ((us > 0) && (us < 1) && (ut > 0) && (ut < 1));
        }

        /// <summary>
        /// Like CheckInside, but when the test point's ray lands too close to a vertex, the test
        /// moves to the following vertices of the same figure until one gives a clear answer.
        /// </summary>
        internal bool CheckInsideRetry(LinkedListNode<Vertex> pNode)
        {
            bool bTryDifferentPoint;
            bool bInside = CheckInside(pNode.Value, out bTryDifferentPoint);
            if (bTryDifferentPoint)
            {
                LinkedListNode<Vertex> gNewNode = pNode;
                bool bFinalAnswer = false;
                while (bTryDifferentPoint)
                {
                    gNewNode = GetNextNode(gNewNode);
                    // Each intersection vertex stepped over is a crossing of the other boundary,
                    // so inside and outside flip once for each one passed.
                    while (gNewNode.Value.Intersect)
                    {
                        gNewNode = GetNextNode(gNewNode);
                        bFinalAnswer = !bFinalAnswer;
                    }
                    // Reaching the next figure start means this figure has no usable vertex left,
                    // so the first, uncertain answer is kept.
                    if (gNewNode.Value.PathType == VertexPathType.Start)
                    {
                        break;
                    }
                    bool bSecondTry = CheckInside(gNewNode.Value, out bTryDifferentPoint);
                    if (!bTryDifferentPoint)
                    {
                        // The answer for the new vertex is corrected by the parity of the
                        // intersections stepped over, to give the answer for the original node.
                        if (bSecondTry)
                        {
                            return !bFinalAnswer;
                        }
                        else
                        {
                            return bFinalAnswer;
                        }
                    }
                }
            }
            return bInside;
        }

		/// <summary>
		// given a tested point, cast a ray towards the left and count the intersections with
		// this polygon to determine if the point is inside or outside.
		// even = outside, odd = inside
		// This only works if we are dealing with just outter boundaries; when introducing holes
		// this will need to be rewritten, as the concepts will be different.
		// If an intersection falls on a vertex, the intersection will not be counted.
		// This is mainly used for intersection detection, and we have not found a situation that requires
		// it counted.
		/// </summary>
		/// <param name="pVertex">The point to test (bloom)</param>
		public bool CheckInside(Vertex pVertex)
		{
            bool triedPerturb;
            return CheckInside(pVertex, out triedPerturb);
        }

        private bool CheckInside(Vertex pVertex, out bool pTryDifferentPoint)
		{
            pTryDifferentPoint = false;
			int nIntersections = 0;
            // The ray runs from the test point to a point at the far-left bound, 10 units below
            // it. The slant lowers the chance of running exactly along a horizontal edge or
            // through a vertex.
            Vertex gBloomData = new Vertex(new BBPointF(m_fMinXInfi, pVertex.Y - 10), VertexPathType.Line);

            LinkedListNode<Vertex> gFigureStart = m_oVertexList.First;
            LinkedListNode<Vertex> gNode1 = gFigureStart;
            LinkedListNode<Vertex> gNode2 = null;
            
            for (; gNode1 != null; gNode1 = gNode1.Next)
            {
                // Intersection vertices added by clipping lie on existing edges. Skipping them
                // keeps each original edge counted only once.
                if (!gNode1.Value.Intersect)  //This eliminates calculations on the bloom corners
                {
                    switch (gNode1.Value.PathType)
                    {
                        case VertexPathType.Start:
                            gFigureStart = gNode1;
                            gNode2 = GetNextNodeNonIntersecting(gNode1);
                            break;
                        case VertexPathType.Line:
                            gNode2 = GetNextNodeNonIntersecting(gNode1);
                            break;
                        case VertexPathType.Close:
                            // A Close vertex wraps back to its figure's start, so the closing edge
                            // of every figure is tested too.
                            gNode2 = gFigureStart;
                            break;
                    }

                    if (Intersect(gBloomData, pVertex, gNode1.Value, gNode2.Value, ref pTryDifferentPoint))
                    {
                        ++nIntersections;
                    }
                    
                }
            }

			// after counting the intersections, if the count is odd, it's inside, else, its outside
			return (nIntersections % 2 != 0);
		}

        /// <summary>
        /// used to determine if point angles tend toward expanding towards the left or right
        /// </summary>
        /// <param name="pV1"></param>
        /// <param name="pV2"></param>
        /// <returns></returns>
        private int Direction(Vertex pV1, Vertex pV2)
        {
            float fDeltaY = pV1.Y - pV2.Y;
            if (fDeltaY == 0)
            {
                float fDeltaX = pV1.X - pV2.X;
                if (fDeltaX == 0) return 0;
                if (fDeltaX < 0) 
                    return 1;
                else
                    return -1;
            }
            else if (fDeltaY < 0) return 1;
            return -1;
        }

        /// <summary>
        /// Returns true only when the first vertex of every figure of this list gets the same
        /// inside answer as the first, and that answer is inside. pInside always holds the first
        /// figure's answer, even when the figures disagree.
        /// </summary>
        private bool CheckInsideAllFigures(LinkedListNode<Vertex> pNode, out bool pInside)
        {
            LinkedListNode<Vertex> gFigStart = GetFigureStart(pNode);
            LinkedListNode<Vertex> gFigFirstLast = gFigStart;
            bool bFigInside;

            bFigInside = CheckInsideRetry(gFigFirstLast);
            pInside = bFigInside;
            // Advances to the next figure. The loop stops after wrapping back to the first figure
            // start, or at null.
            gFigFirstLast = GetFigureStart(gFigFirstLast.Next);    //Skip to next figure start

            for (; gFigFirstLast != null && gFigFirstLast != gFigStart; 
                gFigFirstLast = GetFigureStart(gFigFirstLast.Next))
            {
                if (bFigInside != CheckInsideRetry(gFigFirstLast))
                {
                    return false;
                }
            }

            return bFigInside;
        }

		#endregion		

        public override PDFPath ToPDFPath()
        {
            PDFPath gRetObj = base.ToPDFPath();

            if (gRetObj != null)
            {
                gRetObj.PDFFillMode = m_eFillMode;
            }
            return gRetObj;
        }
		
        #region VertexList

        /// <summary>
        /// Circular step: the last node wraps to the first, so walks never run off the list.
        /// </summary>
        internal override LinkedListNode<Vertex> GetNextNode(LinkedListNode<Vertex> pNode)
        {
            LinkedListNode<Vertex> gNextNode = pNode.Next;

            if (gNextNode == null)
                gNextNode = pNode.List.First;
            
            return gNextNode;

        }

        internal override LinkedListNode<Vertex> GetPrevNode(LinkedListNode<Vertex> pNode)
        {
            LinkedListNode<Vertex> gPrevNode = pNode.Previous;

            if (gPrevNode == null)
                gPrevNode = pNode.List.Last;

            return gPrevNode;
        }

        internal override LinkedListNode<Vertex> GetNextNodeNonIntersecting(LinkedListNode<Vertex> pNode)
        {
            LinkedListNode<Vertex> gNextNode = GetNextNode(pNode);

            while (gNextNode.Value.Intersect)
                gNextNode = GetNextNode(gNextNode);

            return gNextNode;
        }

        /// <summary>
        /// This will go to the next non-intersecting node.  However, 
        /// if it reaches a figure start, it will go to the last vertex of the figure.
        /// </summary>
        /// <param name="pNode">current node</param>
        /// <returns>next non-intersecting vertex or last vertex of the figure.</returns>
        internal override LinkedListNode<Vertex> GetNextNodePath(LinkedListNode<Vertex> pNode)
        {
            // When a figure's end is reached, the walk wraps to that figure's own start, taken
            // from PrevFigure, instead of moving into the next figure. PrevFigure is linked in
            // ClipX before this is used.
            LinkedListNode<Vertex> gNextNode = pNode.Next;
            if (gNextNode == null) gNextNode = pNode.List.First;
            if (gNextNode.Value is VertexStart)
                return (gNextNode.Value as VertexStart).PrevFigure;
            return gNextNode;
        }

        internal override LinkedListNode<Vertex> GetPrevNodePath(LinkedListNode<Vertex> pNode)
        {
            LinkedListNode<Vertex> gPrevNode;
            // At a figure start, a backward step goes to the last vertex of the same figure: the
            // node just before the next figure's start.
            if (pNode.Value is VertexStart)
                gPrevNode = (pNode.Value as VertexStart).NextFigure.Previous;
            else
                gPrevNode = pNode.Previous;
            
            if (gPrevNode == null)
                gPrevNode = pNode.List.Last;
            
            return gPrevNode;
        }

        /// <summary>
        /// Returns null unless the node is a figure start. Otherwise it copies vertices up to the
        /// next Start or the end of the list.
        /// </summary>
        protected List<BBPointF> GetFigure(LinkedListNode<Vertex> pNode)
        {
            List<BBPointF> gFig = null;

            if (pNode.Value.PathType == VertexPathType.Start)
            {
                gFig = new List<BBPointF>();
                gFig.Add(pNode.Value.ToPointF());
                for (LinkedListNode<Vertex> iter = pNode.Next; iter != null && iter.Value.PathType != VertexPathType.Start; iter = iter.Next)
                {
                    gFig.Add(iter.Value.ToPointF());
                }
            }
            
            return gFig;
        }

        #endregion

        internal bool FindAllIntersections(Polygon pOther)
        {
            bool dummy;
            return FindAllIntersections(pOther, out dummy);
        }

        /// <summary>
        /// Loops through the lines of the passed in polygon and tests each line 
        /// of this against it, and inserts the points of intersection into both
        /// the polygon objects.
        /// </summary>
        /// <param name="pOther">the arthmetic intersection polygon object</param>
        /// <returns>if an intersection is found or not</returns>
        /// 
        internal bool FindAllIntersections(Polygon pOther, out bool pPerturbed)
        {
            pPerturbed = false;
            // Running against itself would make every edge meet its own copy and fill both lists
            // with degenerate crossings.
            if (this == pOther)
            {
                throw new System.InvalidOperationException("Contains polygon cannot be the same as source polygon");
            }
            bool bOtherNear = false;
            LinkedListNode<Vertex> gMainFirstLast = null;  //This is the first or last point of a figure
            LinkedListNode<Vertex> gOtherFirstLast = null;  //This is the first or last point of a figure
            LinkedListNode<Vertex> gMainFigureStart = null;
            LinkedListNode<Vertex> gMainNext = null;
            LinkedListNode<Vertex> gOtherFigureStart = null;
            LinkedListNode<Vertex> gOtherNext = null;
            BBPointF gIntersectPt;
            double dMain_um, dOther_us;
            VertexPathType eMainPathType = VertexPathType.Line;
            VertexPathType eOtherPathType = VertexPathType.Line;

            bool bIntersectFound = false;
            bool bMainNear = false;

            gMainFigureStart = m_oVertexList.First;
            gMainFirstLast = gMainFigureStart;
            gMainNext = null;

            for (; gMainFirstLast != null; gMainFirstLast = gMainFirstLast.Next)     //  This is the main loop to etch through this group of lines against the other
            {
                // Intersection vertices already inserted must not act as edge endpoints, or edges
                // split earlier would be tested twice.
                if (!gMainFirstLast.Value.Intersect)     //If this is an intersection with prev figure, skip
                {
                    VertexPathType eCurPathType = eMainPathType = gMainFirstLast.Value.PathType;

                    switch (eCurPathType)
                    {
                        case VertexPathType.Start:
                            // Closes out the figure just finished: records whether any crossing
                            // touched it. Figures marked false are handled later as nested or
                            // separate.
                            if (gMainFigureStart.Value is VertexStart)
                                ((VertexStart)gMainFigureStart.Value).IntersectFigure = bMainNear;
                            bMainNear = false;
                            eMainPathType = VertexPathType.Line;
                            gMainFigureStart = gMainFirstLast;
                            gMainNext = GetNextNodeNonIntersecting(gMainFirstLast);
                            break;
                        case VertexPathType.Line:
                            gMainNext = GetNextNodeNonIntersecting(gMainFirstLast);
                            break;
                        case VertexPathType.Close:
                            gMainNext = gMainFigureStart;
                            break;
                    }

                    gOtherFigureStart = pOther.m_oVertexList.First;
                    gOtherFirstLast = gOtherFigureStart;
                    gOtherNext = null;
                    bOtherNear = false;

                    //This assumes we are dealing with figures that are closed.  (Start and Close)
                    //With that assumption, the Start and Close are  the same and essentially
                    //one and the same.
                    for (; gOtherFirstLast != null; gOtherFirstLast = gOtherFirstLast.Next)
                    {
                        if (!gOtherFirstLast.Value.Intersect)  //If this is an intersection with prev figure, skip
                        {
                            eCurPathType = eOtherPathType = gOtherFirstLast.Value.PathType;

                            switch (eCurPathType)
                            {
                                case VertexPathType.Start:
                                    if (gOtherFigureStart.Value is VertexStart)
                                        ((VertexStart)gOtherFigureStart.Value).IntersectFigure |= bOtherNear;
                                    bOtherNear = false;
                                    gOtherFigureStart = gOtherFirstLast;
                                    gOtherNext = pOther.GetNextNodeNonIntersecting(gOtherFirstLast);
                                    eOtherPathType = VertexPathType.Line;
                                    break;
                                case VertexPathType.Line:
                                    gOtherNext = pOther.GetNextNodeNonIntersecting(gOtherFirstLast);
                                    break;
                                case VertexPathType.Close:
                                    gOtherNext = gOtherFigureStart;
                                    break;
                            }

                            if (Intersect(     //Test the line 1 from this against the line 1 from other
                                gMainFirstLast.Value,
                                gMainNext.Value,
                                gOtherFirstLast.Value,
                                gOtherNext.Value,
                                out gIntersectPt,
                                out dMain_um,
                                out dOther_us,
                                0,
                                ref pPerturbed))
                            {                                                  

                                Vertex gMain = new Vertex(gIntersectPt, true, dMain_um, eMainPathType);
                                Vertex gOther = new Vertex(gIntersectPt, true, dOther_us, eOtherPathType);

                                // The near flags are per figure and reset at each Start; the found
                                // flag covers the whole call.
                                bOtherNear = bMainNear = bIntersectFound = true;

                                // Each new vertex keeps a reference to its partner's list node.
                                // Clip traversal jumps between the polygons through these links.
                                gOther.Neighbor = InsertSort(gMain, gMainFirstLast);
                                gMain.Neighbor = pOther.InsertSort(gOther, gOtherFirstLast);
                            }
                        }
                    }
                    if (gOtherFigureStart.Value is VertexStart)
                        ((VertexStart)gOtherFigureStart.Value).IntersectFigure |= bOtherNear;
                }

                
            }
            // The last figure's flag is never stored inside the loop, because no Start follows it.
            if (gMainFigureStart != null && gMainFigureStart.Value is VertexStart)
                ((VertexStart)gMainFigureStart.Value).IntersectFigure = bMainNear;
            return bIntersectFound;
        }

        internal bool Contains(BBRectangleF pRectangle)
        {
            return Contains(new Polygon(pRectangle), false);
        }

        internal bool Contains(PDFPath pPath)
        {
            return Contains(new Polygon(pPath), false);
        }
        
        internal bool Contains(Polygon pOther)
        {
            return Contains(pOther, false);
        }

		/// <summary>
		/// Tests to see if this polygon contains the given polygon.  The other polygon
        /// Does not have to be closed.
		/// </summary>
		private bool Contains(Polygon pOther, bool pClean)
		{
            bool bPerturbed = false;
            // With no crossings, containment depends only on the other polygon's figures all lying
            // inside. When crossings exist, partial overlap rules containment out.
            if (!FindAllIntersections(pOther, out bPerturbed))      //No intersections found
            {
                bool bInside;
                return CheckInsideAllFigures(pOther.m_oVertexList.First, out bInside);
            }
            else                    //Intersections found, no containment
            {
                // Removes the inserted intersection vertices from both polygons. This happens only
                // on this branch, since the other branch adds none.
                pOther.Reset(pClean);
                this.Reset(true);
                return false;
            }
		}

        internal bool IntersectsWith(BBRectangleF pRectangle)
        {
            return IntersectsWith(new Polygon(pRectangle), false);
        }

        internal bool IntersectsWith(PDFPath pPath)
        {
            return IntersectsWith(new Polygon(pPath), false);
        }

        internal bool IntersectsWith(Polygon pOther)
        {
            return IntersectsWith(pOther, true);
        }

		/// <summary>
		/// Tests to see if the given polygon intersects this polygon.  The other polygon does
        /// not have to be closed.
		/// </summary>
		private bool IntersectsWith(Polygon pOther, bool pClean)
		{
            bool bPerturbed = false;
            bool bResult = FindAllIntersections(pOther, out bPerturbed);  //true meand intersections found

            if(!bResult)
            {
                bool dummy1, dummy2;
                // With no edge crossings the shapes still overlap if either one lies wholly inside
                // the other, so both directions are checked.
                bResult =
                    pOther.CheckInsideAllFigures(m_oVertexList.First, out dummy1) ||
                    CheckInsideAllFigures(pOther.m_oVertexList.First, out dummy2);
            }

            pOther.Reset(pClean);
            Reset(true);

            return bResult;
		}

        #region Clipping

        /// <summary>
        /// Performs given clipping operation on given inputs and writes
        /// to PDF.
        /// </summary>
        /// <param name="pOther">The polygon to clip against.</param>
        /// <param name="pClipMode">The clipping mode.</param>
        /// <param name="pClean">Specifies if to clean up polygon (sorting intersections, marking labels, etc.)</param>
        /// <returns>Resulting path for given clipping</returns>
        public PDFPath ClipPDFPath(Polygon pOther, PolygonClipModeEnu pClipMode, bool pClean)
        {
            Polygon gNewPoly = ClipX(pOther, pClipMode, pClean);

            if (gNewPoly == null) return null;

            return gNewPoly.ToPDFPath();
        }

        /// <summary>
        /// Performs given clipping operation on given inputs.
        /// </summary>
        /// <param name="pOther">The polygon to clip against.</param>
        /// <param name="pClipMode">The clipping mode.</param>
        /// <param name="pClean">Specifies if to clean up polygon (sorting intersections, marking labels, etc.)</param>
        /// <returns>Resulting polygon</returns>
        /// <remarks>This function is the older, more mature version of ClipPDFPath.  It does not rely on ToPDFPath.  ClipPDFPath, now does use it.</remarks>
        public Polygon ClipX( Polygon pOther, PolygonClipModeEnu pClipMode, bool pClean)
        {
            if (this == pOther)
            {
                throw new System.InvalidOperationException("Clip polygon cannot be the same as source polygon");
            }

            bool bPerturbed = false;
            bool bFoundIntersects = FindAllIntersections(pOther, out bPerturbed);

            LinkedListNode<Vertex> gSourceFigureStart = null;    //When first node of outer figure is found (First/Last)
            LinkedListNode<Vertex> gSourceFirstLast = null;  //This is the first or last point of each figure
            LinkedListNode<Vertex> gOtherFigureStart = null;
            LinkedListNode<Vertex> gOtherFirstLast = null;  
            Polygon gNewPoly = null;
            
            // Give up and try a different point to avoid errors when the intersections are within curves bloom distances
            if (bPerturbed)
            {
                this.Reset(true);
                pOther.Reset(true);
                return ClipX(pOther, pClipMode, pClean);
            }

            // Edge Condition: no intersections were found, so the figures are either nested or apart
            bool bBloom;
            bool bSourceInside, bOtherInside;
            // The inside tests run only when there are no crossings. When a figure set disagrees,
            // CheckInsideAllFigures returns false and the fallback through the general path below
            // is taken.
            if (!bFoundIntersects && 
                pOther.CheckInsideAllFigures(m_oVertexList.First, out bSourceInside) && 
                this.CheckInsideAllFigures(pOther.m_oVertexList.First, out bOtherInside))
            {
                switch(pClipMode)
                {
                    case PolygonClipModeEnu.Intersection:
                        // Intersection of nested shapes is the inner one; the result stays null
                        // when they are apart.
                        if (bSourceInside)
                        {
                            gNewPoly = new Polygon(this);
                        }
                        else if (bOtherInside)
                        {
                            gNewPoly = new Polygon(pOther);
                        }
                        break;
                    case PolygonClipModeEnu.Union:
                        if (bSourceInside)
                        {
                            gNewPoly = new Polygon(pOther);
                        }
                        else if (bOtherInside)
                        {
                            gNewPoly = new Polygon(this);
                        }
                        else
                        {
                            gNewPoly = new Polygon(this);
                            gNewPoly.AddPoly(pOther);
                        }
                        break;
                    case PolygonClipModeEnu.AMinusB:
                        // B is nested in A: the result keeps A with B added as a further figure,
                        // so the fill rule can show it as a hole. When A lies inside B the result
                        // stays null, since nothing is left.
                        if (bOtherInside)
                        {
                            gNewPoly = new Polygon(this);
                            gNewPoly.AddPoly(pOther);
                        }
                        else if (!bSourceInside)
                        {
                            gNewPoly = new Polygon(this);
                        }
                        break;
                    case PolygonClipModeEnu.BMinusA:
                        if (bSourceInside)
                        {
                            gNewPoly = new Polygon(pOther);
                            gNewPoly.AddPoly(this);
                        }
                        else if (!bOtherInside)
                        {
                            gNewPoly = new Polygon(pOther);
                        }
                        break;
                }

                // Reset the arrays since have not been flattened
                pOther.Reset(pClean);
                this.Reset(pClean);

                if (gNewPoly != null)
                {
                    gNewPoly.Reset(false);    //Reset the new poly (cleanup false, because we are making a new poly
                }

                return gNewPoly; 
            }
            else
            {
                // Picks the starting entry/exit label for this polygon's crossings in each mode.
                // Intersection and BMinusA follow edges that enter the other shape, Union and
                // AMinusB the ones that leave it.
                switch (pClipMode)
                {
                    case PolygonClipModeEnu.Union:
                        bBloom = false;
                        break;
                    case PolygonClipModeEnu.AMinusB:
                        bBloom = false;
                        break;
                    case PolygonClipModeEnu.BMinusA:
                        bBloom = true;
                        break;
                    default:
                        bBloom = true;
                        break;
                }

                bool bReverse = false;
                gSourceFigureStart = gSourceFirstLast = GetFigureStart(m_oVertexList.First);
                LinkedListNode<Vertex> iter = gSourceFirstLast;
                do
                {
                    // At each figure start, the figures are chained into a ring through
                    // PrevFigure/NextFigure, and labeling starts again from whether this figure
                    // begins inside the other polygon.
                    if (iter.Value.PathType == VertexPathType.Start)
                    {
                        (iter.Value as VertexStart).PrevFigure = gSourceFigureStart;
                        (gSourceFigureStart.Value as VertexStart).NextFigure = iter;
                        gSourceFigureStart = iter;
                        if (pOther.CheckInsideRetry(iter))
                        {
                            bReverse = !bBloom;
                        }
                        else
                        {
                            bReverse = bBloom;
                        }
                    }
                    // Crossings alternate between entering and leaving along a figure, so the
                    // label flips at each one.
                    if (iter.Value.Intersect)
                    {
                        iter.Value.Entry = bReverse;
                        bReverse = !bReverse;
                    }
                    iter = GetNextNode(iter);
                } while (iter != gSourceFirstLast);
                (gSourceFirstLast.Value as VertexStart).PrevFigure = gSourceFigureStart;
                (gSourceFigureStart.Value as VertexStart).NextFigure = gSourceFirstLast;

                // Labels for the other polygon. Subtraction flips the choice relative to the
                // source, so the subtracted shape is walked backwards.
                switch (pClipMode)
                {
                    case PolygonClipModeEnu.Union:
                        bBloom = false;
                        break;
                    case PolygonClipModeEnu.AMinusB:
                        bBloom = true;
                        break;
                    case PolygonClipModeEnu.BMinusA:
                        bBloom = false;
                        break;
                    default:
                        bBloom = true;
                        break;
                }

                bReverse = false;
                gOtherFigureStart = gOtherFirstLast = pOther.GetFigureStart(pOther.m_oVertexList.First);
                iter = gOtherFirstLast;
                do
                {
                    if (iter.Value.PathType == VertexPathType.Start)
                    {
                        (iter.Value as VertexStart).PrevFigure = gOtherFigureStart;
                        (gOtherFigureStart.Value as VertexStart).NextFigure = iter;
                        gOtherFigureStart = iter;
                        if (CheckInsideRetry(iter))
                        {
                            bReverse = !bBloom;
                        }
                        else
                        {
                            bReverse = bBloom;
                        }
                    }
                    if (iter.Value.Intersect)
                    {
                        iter.Value.Entry = bReverse;
                        bReverse = !bReverse;
                    }
                    iter = GetNextNode(iter);
                } while (iter != gOtherFirstLast);
                (gOtherFirstLast.Value as VertexStart).PrevFigure = gOtherFigureStart;
                (gOtherFigureStart.Value as VertexStart).NextFigure = gOtherFirstLast;




                
                List<BBPointF> gAdd = new List<BBPointF>();

                // Weiler-Atherton style walk: from each unvisited crossing, follow this polygon's
                // edges forwards or backwards by label up to the next crossing, then jump to the
                // partner crossing in the other polygon. The walk repeats until it returns to a
                // visited node, which closes one output figure.
                while (this.UncheckedRemaining)
                {
                    LinkedListNode<Vertex> pIter = this.FirstUnchecked;
                    gAdd.Clear();
                    do
                    {
                        pIter.Value.Checked = true;

                        if (pIter.Value.Entry)
                        {
                            do
                            {
                                pIter = GetNextNodePath(pIter);
                                gAdd.Add(pIter.Value.ToPointF());
                            } while (!pIter.Value.Intersect);
                        }
                        else
                        {
                            do
                            {
                                pIter = GetPrevNodePath(pIter);
                                gAdd.Add(pIter.Value.ToPointF());
                            } while (!pIter.Value.Intersect);
                        }
                        // Switches to the partner vertex in the other list; its label decides
                        // which way to go next.
                        pIter = pIter.Value.Neighbor;
                    } while (!pIter.Value.Checked);

                    if (gAdd.Count > 0)
                    {
                        if (gNewPoly == null)
                        {
                            gNewPoly = new Polygon(gAdd);
                        }
                        else
                        {
                            gNewPoly.AddPath(gAdd, true);
                        }
                    }
                }

                #region Figures with no intersections

                // Resolves inner figures with out intersections
                gSourceFigureStart = gSourceFirstLast = GetFigureStart(m_oVertexList.First);
                if (gSourceFigureStart != null && gSourceFigureStart.Value is VertexStart)
                {
                    do
                    {
                        if (!(gSourceFigureStart.Value as VertexStart).IntersectFigure)
                        {
                            switch (pClipMode)
                            {
                                case PolygonClipModeEnu.Intersection:
                                case PolygonClipModeEnu.BMinusA:
                                    //If in, build it, else do nothing.
                                    if (pOther.CheckInsideRetry(gSourceFigureStart))
                                    {
                                        // The new polygon is either created or we merge the figure with it
                                        if (gNewPoly == null)
                                        {
                                            gNewPoly = new Polygon(GetFigure(gSourceFigureStart));
                                        }
                                        else
                                        {
                                            gNewPoly.AddPath(GetFigure(gSourceFigureStart), true);
                                        }
                                    }
                                    break;
                                case PolygonClipModeEnu.Union:
                                case PolygonClipModeEnu.AMinusB:
                                    //If out, build it, else do nothing
                                    if (!pOther.CheckInsideRetry(gSourceFigureStart))
                                    {
                                        // The new polygon is either created or we merge the figure with it
                                        if (gNewPoly == null)
                                        {
                                            gNewPoly = new Polygon(GetFigure(gSourceFigureStart));
                                        }
                                        else
                                        {
                                            gNewPoly.AddPath(GetFigure(gSourceFigureStart), true);
                                        }
                                    }
                                    break;
                            }
                        }

                        // Follows the NextFigure ring built during labeling; the loop ends on
                        // returning to the first figure.
                        gSourceFigureStart = (gSourceFigureStart.Value as VertexStart).NextFigure;
                    } while (gSourceFigureStart != null && gSourceFigureStart.Value is VertexStart && gSourceFigureStart != gSourceFirstLast);
                }

                // Resolves inner figures with out intersections
                gOtherFigureStart = gOtherFirstLast = pOther.GetFigureStart(pOther.m_oVertexList.First);
                if (gOtherFigureStart != null && gOtherFigureStart.Value is VertexStart)
                {
                    do
                    {
                        if (!(gOtherFigureStart.Value as VertexStart).IntersectFigure)
                        {
                            switch (pClipMode)
                            {
                                case PolygonClipModeEnu.Intersection:
                                case PolygonClipModeEnu.AMinusB:
                                    //If in, build it, else do nothing.
                                    if (CheckInsideRetry(gOtherFigureStart))
                                    {
                                        // The new polygon is either created or we merge the figure with it
                                        if (gNewPoly == null)
                                        {
                                            gNewPoly = new Polygon(GetFigure(gOtherFigureStart));
                                        }
                                        else
                                        {
                                            gNewPoly.AddPath(GetFigure(gOtherFigureStart), true);
                                        }
                                    }
                                    break;
                                case PolygonClipModeEnu.Union:
                                case PolygonClipModeEnu.BMinusA:
                                    //If out, build it, else do nothing
                                    if (!CheckInsideRetry(gOtherFigureStart))
                                    {
                                        // The new polygon is either created or we merge the figure with it
                                        if (gNewPoly == null)
                                        {
                                            gNewPoly = new Polygon(GetFigure(gOtherFigureStart));
                                        }
                                        else
                                        {
                                            gNewPoly.AddPath(GetFigure(gOtherFigureStart), true);
                                        }
                                    }
                                    break;
                            }
                        }

                        gOtherFigureStart = (gOtherFigureStart.Value as VertexStart).NextFigure;
                    } while (gOtherFigureStart != null && gOtherFigureStart.Value is VertexStart && gOtherFigureStart != gOtherFirstLast);
                }
                #endregion
            }

            // Reset the arrays since have not been flattened
            pOther.Reset(pClean);
            this.Reset(pClean);

            // Reset the new polygon arrays since they are not flattened
            if (gNewPoly != null)
            {
                gNewPoly.Reset(false);    //Reset the new poly (cleanup false, because we are making a new poly
            }


            return gNewPoly;
        }

        /// <summary>
        /// Gets the subpolygon count.  Were talkin holes and filled spots in the
        /// middle thereof.
        /// </summary>
        /// <returns>SubPolygon count</returns>
        public int SubPolygonCount
        {
            get
            {
                // Counts Close vertices, so an open figure without a Close is not counted.
                int iCount = 0;

                foreach (Vertex v in m_oVertexList)
                {
                    if (v.PathType == VertexPathType.Close)
                        ++iCount;
                }

                return iCount;
            }
        }

        #endregion

	}
}
