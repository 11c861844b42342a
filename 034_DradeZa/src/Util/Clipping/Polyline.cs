/*
 * Clips open or closed polylines against a Polygon and returns the result as a new Polyline or
 * PDFPath. Intersection mode keeps the pieces inside the clip and Subtraction keeps the pieces
 * outside it. The static Clip overloads build a Polyline from a PDFPath through a matrix, call
 * ClipX, and map the result back with the inverted matrix. ClipX first traces every self segment
 * against every clip edge and inserts crossing vertices into the self list. It then gives each
 * crossing an Entry direction and walks from crossing to crossing with the figure-aware navigators
 * below, and finally adds whole figures that never cross. All of this runs on flags stored in both
 * vertex lists, and Reset is called on both inputs on the normal exits.
 */
namespace DradeZa.Util.Clipping
{
    using System.Collections.Generic;
    
    using Mirilix.Core.Graphics;
    using Mirilix.Types.Core.Enums;
    using DradeZa.PDFGraphics.PathBuilder;

	/// <summary>
	/// Represents a polyline ("polyline" as in the pdf operator, not a line of polys)
	/// </summary>
	public class Polyline : PolyBase
	{
        /// <summary>
        /// Same as the matrix overload with PolyBase.BASE_MATRIX, whose inverse is then applied to
        /// a non-empty result.
        /// </summary>
        public static PDFPath Clip(PDFPath pSource, Polygon pClip, PolylineClipModeEnu pClipMode)
        {
            return Polyline.Clip(pSource, PolyBase.BASE_MATRIX, pClip, pClipMode);
        }

        /// <summary>
        /// The source is converted through pGPMatrix but pClip is used untransformed, so the clip
        /// polygon has to be given in the matrix's target space. A null source or clip yields null.
        /// A non-empty result is mapped back with the inverse of pGPMatrix so it ends up in the
        /// source path's coordinates.
        /// </summary>
        public static PDFPath Clip(PDFPath pSource, BBMatrix pGPMatrix, Polygon pClip, PolylineClipModeEnu pClipMode)
        {
            if (pSource == null || pClip == null) return null;

            Polyline oSource = new Polyline(pSource, pGPMatrix);
            PDFPath oResult = oSource.ClipGP(pClip, pClipMode, true);

            if (oResult != null && oResult.CommandCount > 0)
            {
                // Inverting a clone leaves the caller's matrix unchanged.
                BBMatrix oMatrix = pGPMatrix.Clone();
                oMatrix.Invert();

                oResult.Transform(oMatrix);
            }

            return oResult;
        }

        /// <summary>
        /// Returns the Polyline itself. The inverse matrix is applied to the result only when
        /// pInvertFlatten is set; otherwise the pieces stay in pGPMatrix space.
        /// </summary>
        public static Polyline Clip(PDFPath pSource, BBMatrix pGPMatrix, Polygon pClip, PolylineClipModeEnu pClipMode, bool pInvertFlatten)
        {
            if (pSource == null || pClip == null) return null;

            Polyline oSource = new Polyline(pSource, pGPMatrix);
            BBMatrix oMatrix = pGPMatrix.Clone();
            oMatrix.Invert();

            Polyline oResult = oSource.ClipX(pClip, pClipMode, true);

            if (oResult != null & pInvertFlatten) oResult.Transform(oMatrix);

            return oResult;
        }

        /// <summary>
        /// Clips an existing Polyline with no matrix step, passing true as pClean so both inputs
        /// get Reset(true) afterwards.
        /// </summary>
        public static Polyline Clip(Polyline pSource, Polygon pClip, PolylineClipModeEnu pClipMode)
        {
            return pSource.ClipX(pClip, pClipMode, true);
        }

        public Polyline(BBRectangleF pRect)
            : base(pRect)
        { }

        public Polyline(List<BBPointF> pPath, bool pClosePath)
            : base(pPath, pClosePath) { }

        /// <summary>
        /// Creates a polyline from a path using Identity as the transform
        /// </summary>
        public Polyline(PDFPath pPath)
            : this(pPath, PolyBase.BASE_MATRIX, CurveToleranceQuality.OneHundredth) { }

        /// <summary>
        /// Creates a polyline from a path.
        /// </summary>
        public Polyline(PDFPath pPath, BBMatrix pMatrix)
            : this(pPath, pMatrix, CurveToleranceQuality.OneHundredth) { }

        public Polyline(PDFPath pPath, BBMatrix pMatrix, CurveToleranceQuality pQuality)
            : base(pPath, pMatrix, pQuality) { }

        private Polyline(Polyline pClone)
            : base(pClone) { }

        public Polyline Clone()
        {
            return new Polyline(this);
        }

        /// <summary>
        /// Returns the list successor. It wraps to the list head only when the current vertex is a
        /// Close at the end of the list and looping is allowed, so an open last figure ends in
        /// null.
        /// </summary>
        internal override LinkedListNode<Vertex> GetNextNode(LinkedListNode<Vertex> pNode, bool pAllowLooping = true)
        {
            LinkedListNode<Vertex> oNext = pNode.Next;

            if (pNode.Value.PathType == VertexPathType.Close && oNext == null && pAllowLooping)
                oNext = pNode.List.First;

            return oNext;
        }

        /// <summary>
        /// Takes the predecessor, wrapping from the list head to its tail, but returns it only if
        /// that vertex is a Close; any other predecessor yields null.
        /// </summary>
        internal override LinkedListNode<Vertex> GetPrevNode(LinkedListNode<Vertex> pNode)
        {
            LinkedListNode<Vertex> oPrev = pNode.Previous;

            if (oPrev == null)
                oPrev = pNode.List.Last;

            if (oPrev.Value.PathType != VertexPathType.Close)
                return null;

            return oPrev;
        }

        /// <summary>
        /// Skips inserted crossing vertices to reach the next vertex of the source outline, or
        /// returns null when the walk runs off an open end.
        /// </summary>
        internal override LinkedListNode<Vertex> GetNextNodeNonIntersecting(LinkedListNode<Vertex> pNode, bool pAllowLooping = true)
        {
            LinkedListNode<Vertex> oNext = GetNextNode(pNode, pAllowLooping);
            
            while (oNext != null && oNext.Value.Intersect)
                oNext = GetNextNode(oNext, pAllowLooping);

            return oNext;
        }

        /// <summary>
        /// Starts at the list head and returns the first original vertex, or null if none is
        /// reached before GetNextNode stops.
        /// </summary>
        internal LinkedListNode<Vertex> GetFirstNodeNonIntersecting()
        {
            LinkedListNode<Vertex> oNext = m_oVertexList.First;

            while (oNext != null && oNext.Value.Intersect)
                oNext = GetNextNode(oNext);

            return oNext;
        }

        /// <summary>
        /// Follows one figure only: at the figure's end it wraps to the figure's own start if the
        /// current vertex closes its figure, else it stops.
        /// </summary>
        internal override LinkedListNode<Vertex> GetNextNodePath(LinkedListNode<Vertex> pNode)
        {
            LinkedListNode<Vertex> oNext = pNode.Next;

            if (oNext == null || oNext.Value is VertexStart)
            {
                if (pNode.Value.PathType != VertexPathType.Close)
                    return null;

                oNext = pNode;
                // Walks back to the figure's VertexStart; the Previous null test stops at the list
                // head if the first figure has no VertexStart.
                while (oNext.Previous != null && !(oNext.Value is VertexStart))
                    oNext = oNext.Previous;
            }

            return oNext;
        }

        /// <summary>
        /// Steps back within one figure. From a VertexStart it uses NextFigure.Previous, which is
        /// the last vertex of the same figure, so it depends on the figure ring linked in step 3 of
        /// ClipX. The wrap is taken only when that last vertex is a Close. When NextFigure is the
        /// list's first node, its Previous is null and the list tail is used instead, again only if
        /// it is a Close.
        /// </summary>
        internal override LinkedListNode<Vertex> GetPrevNodePath(LinkedListNode<Vertex> pNode)
        {
            LinkedListNode<Vertex> oPrev;

            if (pNode.Value is VertexStart == false)
                oPrev = pNode.Previous;
            else
            {
                oPrev = (pNode.Value as VertexStart).NextFigure.Previous;

                if (oPrev != null && oPrev.Value.PathType != VertexPathType.Close)
                    return null;
            }

            if (oPrev == null)
            {
                oPrev = pNode.List.Last;

                if (oPrev.Value.PathType == VertexPathType.Close)
                    return oPrev;
                else
                    return null;
            }

            return oPrev;
        }

        /// <summary>
        /// Runs ClipX and converts a non-null result to a PDFPath; an empty clip stays null.
        /// </summary>
        public PDFPath ClipGP(Polygon pOther, PolylineClipModeEnu pClipMode, bool pClean)
        {
            Polyline oPolyResult = ClipX(pOther, pClipMode, pClean);
            if (oPolyResult == null) return null;

            return oPolyResult.ToPDFPath();
        }

        /// <summary>
        /// Clips this Polyline to a Polygon.
        /// </summary>
        /// <param name="pOther">Polygon.</param>
        /// <param name="pClipMode">Clipping mode [intersection or subtraction] </param>
        /// <returns>Polyline. Null if the clip result in empty clipping.</returns>
        public Polyline ClipX(Polygon pOther, PolylineClipModeEnu pClipMode, bool pClean)
        {
            LinkedListNode<Vertex> oNodeSelfP = null;
            LinkedListNode<Vertex> oNodeOtherP = null;
            
            LinkedListNode<Vertex> oNodeStartSelfP;
            LinkedListNode<Vertex> oNodeStartOtherP;
            
            Polyline oResult = null;
        
            LinkedListNode<Vertex> oFirstSelf;
            LinkedListNode<Vertex> oFirstOther = null;

            LinkedListNode<Vertex> oNextSelf;
            LinkedListNode<Vertex> oNextOther;

            #region --- 1. Trace ---

            // First pass over vertices in self to verify intersections:
            // 1) check if in other
            // 2) if not set entry Property to false like out of other
            // 3) if flag is true negate
            bool bIntersected = false;
            // bIntersectedFigure tracks crossings in the current figure only and is written into
            // that figure's VertexStart when the next Start is met. bRetry is set by Intersect and
            // forces a full rerun after the trace.
            bool bIntersectedFigure = false;
            bool bRetry = false;

            oFirstSelf = oNodeSelfP = m_oVertexList.First;
            oNodeStartSelfP = oNodeSelfP;

            oNextSelf = null;

            // eSelfPrevType becomes the path type of each inserted crossing. It is reset to Line
            // on a Start, so a crossing on a figure's first segment is stored as Line and not as a
            // second Start.
            VertexPathType eSelfPrevType = VertexPathType.Line;

            while (oNodeSelfP != null)
            {
                // Only interested in test unintersected vertices
                if (oNodeSelfP.Value.Intersect == false)
                {
                    VertexPathType eSelfType = eSelfPrevType = oNodeSelfP.Value.PathType;
                    switch (eSelfType)
                    {
                        case VertexPathType.Start:
                            // On the first pass oNodeStartSelfP is the head itself, so false is
                            // written here before the first figure has been traced; the real value
                            // is written at the following Start or after the loop.
                            if (oNodeStartSelfP.Value is VertexStart)
                                (oNodeStartSelfP.Value as VertexStart).IntersectFigure = bIntersectedFigure;

                            bIntersectedFigure = false;
                            //Set previous figure type to line for the next figure iteration
                            eSelfPrevType = VertexPathType.Line;
                            //Save the figure start for the figure intersection determination
                            oNodeStartSelfP = oNodeSelfP;
                            //Find the next line
                            oNextSelf = GetNextNodeNonIntersecting(oNodeSelfP);
                            break;
                        case VertexPathType.Line:
                            oNextSelf = GetNextNodeNonIntersecting(oNodeSelfP);
                            break;
                        // A Close vertex's segment runs back to its own figure's start, which is
                        // the closing edge of the outline.
                        case VertexPathType.Close:
                            oNextSelf =  oNodeStartSelfP;
                            break;
                    }

                    // Reached when an open last figure ends the list, or when only crossing
                    // vertices follow.
                    if (oNextSelf == null) break; //Nothing unintersected left

                    // Skips the gap from the last vertex of an open figure to the next figure's
                    // Start, which is not a drawn segment. A Close segment is always tested.
                    if (oNodeSelfP.Value.PathType == VertexPathType.Close || oNextSelf.Value.PathType != VertexPathType.Start)
                    {
                        // Search through the Other vertices to find an intersect
                        // with the vertices in self
                        oFirstOther = pOther.m_oVertexList.First;
                        oNodeStartOtherP = oFirstOther;
                        oNextOther = null;

                        oNodeOtherP = oFirstOther;

                        // Every non-crossing edge of the clip polygon is tested against the
                        // current self segment, so the trace costs self edges times clip edges.
                        while (oNodeOtherP != null)
                        {
                            if (!oNodeOtherP.Value.Intersect)
                            {
                                switch (oNodeOtherP.Value.PathType)
                                {
                                    case VertexPathType.Start:
                                        oNodeStartOtherP = oNodeOtherP;
                                        oNextOther = pOther.GetNextNodeNonIntersecting(oNodeOtherP);
                                        break;
                                    case VertexPathType.Line:
                                        oNextOther = pOther.GetNextNodeNonIntersecting(oNodeOtherP);
                                        break;
                                    case VertexPathType.Close:
                                        oNextOther = oNodeStartOtherP;
                                        break;
                                }

                                BBPointF oRealPos;
                                double fRealDist1;
                                double fRealDist2;

                                // On a hit, fRealDist1 becomes the crossing's Alpha. The new
                                // vertex is then handed to InsertSort together with the node that
                                // starts the self segment.
                                if (Intersect(oNodeSelfP.Value, oNextSelf.Value, oNodeOtherP.Value, oNextOther.Value, out oRealPos, out fRealDist1, out fRealDist2, 0, ref bRetry))
                                {
                                    Vertex oVertex = new Vertex(oRealPos, true, fRealDist1, eSelfPrevType);
                                    bIntersectedFigure = bIntersected = true;
                                    InsertSort(oVertex, oNodeSelfP);
                                }
                            }

                            oNodeOtherP = oNodeOtherP.Next;
                        }
                    }
                }

                // LinkedListNode.Next returns null after the last node, so the loop normally ends
                // there; the head comparison is a second stop.
                oNodeSelfP = oNodeSelfP.Next;

                if (oNodeSelfP == oFirstSelf)
                    //Done, circullared back to the first node
                    break;
            }

            // Test last figure intersection
            // Lets see if there were any intersections. If not we can just go straight to the classifier pick algorithm
            if (oNodeStartSelfP == null) return null;

            // Stores the flag for the last figure, which has no following Start to trigger the
            // write inside the loop.
            if (oNodeStartSelfP.Value is VertexStart)
                (oNodeStartSelfP.Value as VertexStart).IntersectFigure = bIntersectedFigure;

            //If 'bRetry' then 'polygon' is self-intersecting. Need to cleanup polygon and try intersect
            if (bRetry)
            {
                // Both lists are Reset(true) and the whole clip reruns recursively. The recursion
                // ends only when a trace completes without Intersect setting bRetry.
                Reset(true);
                pOther.Reset(true);

                return ClipX(pOther, pClipMode, pClean);
            }

            #endregion

            #region --- 2. Find unintersected vertices ---

            oNodeStartSelfP = null;

            // Without crossings each figure lies wholly inside or wholly outside the clip, so one
            // inside test per figure decides whether to copy it.
            if (bIntersected == false)
            {
                // oNodeSelfP keeps the first figure start so the do loop can stop when the walk
                // wraps back to it.
                oNodeSelfP = oNodeOtherP = oNodeStartSelfP = GetFigureStart(m_oVertexList.First);
                oNodeStartOtherP = oNodeStartSelfP;

                do
                {
                    // See if vertex was entered
                    bool bInsideSelf = pOther.CheckInsideRetry(oNodeStartSelfP);
                    bool bInsideOther = false;

                    // Only interested in start nodes
                    if (oNodeStartSelfP.Value.PathType == VertexPathType.Start)
                    {
                        // Handle everything but intersection of self with other
                        switch (pClipMode)
                        {
                            case PolylineClipModeEnu.Intersection:
                                bInsideOther = bInsideSelf;
                                break;

                            case PolylineClipModeEnu.Subtraction:
                                bInsideOther = !bInsideSelf;
                                break;
                        }

                        if (bInsideOther)
                        {
                            //Create a new array
                            bool bClosePath;
                            // GetFigure reports through bClosePath whether the figure is closed,
                            // so closed outlines stay closed in the result.
                            List<BBPointF> oFigure = GetFigure(oNodeStartSelfP, out bClosePath);

                            if (oResult == null)
                            {
                                oResult = new Polyline(oFigure, bClosePath);
                            }
                            else
                            {
                                oResult.AddPath(oFigure, bClosePath);
                            }
                        }
                    }

                    oNodeStartSelfP = GetFigureStart(oNodeStartSelfP.Next);
                }
                while (oNodeStartSelfP != null && oNodeStartSelfP != oNodeSelfP);

                // pClean goes to both inputs, while the new result is always Reset(false).
                pOther.Reset(pClean);
                Reset(pClean);

                if (oResult != null)
                    oResult.Reset(false);

                return oResult;
            }

            #endregion

            #region --- 3. Mark all intersecting vertices with ---

            bool bValue;

            // bValue is the Entry given to the first crossing of a figure whose start lies outside
            // the clip.
            switch (pClipMode)
            {
                case PolylineClipModeEnu.Subtraction:
                    bValue = true;
                    break;
                case PolylineClipModeEnu.Intersection:
                default:
                    bValue = false;
                    break;
            }

            bool bIsStatus = false;

            oNodeSelfP = oNodeOtherP = oNodeStartSelfP = GetFigureStart(m_oVertexList.First);
            oNodeStartOtherP = oNodeStartSelfP;

            do
            {
                switch (oNodeStartSelfP.Value.PathType)
                {
                    // Links the figure ring. Each new start gets the previous start as PrevFigure,
                    // and the previous start gets it as NextFigure. On the first figure both links
                    // point to itself.
                    case VertexPathType.Start:
                        (oNodeStartSelfP.Value as VertexStart).PrevFigure = oNodeSelfP;
                        (oNodeSelfP.Value as VertexStart).NextFigure = oNodeStartSelfP;
                        oNodeSelfP = oNodeStartSelfP;

                        // In Intersection mode a figure starting outside gets bIsStatus false, so
                        // its crossings receive Entry false, true, false and so on. Step 4 walks
                        // forward from false crossings and backward from true ones, so both ends
                        // of an inside stretch lead into that same stretch. Subtraction flips
                        // every value and so selects the outside stretches.
                        if (pOther.CheckInsideRetry(oNodeStartSelfP))
                            bIsStatus = !bValue;
                        else
                            bIsStatus = bValue;

                        break;
                }

                // Only crossings receive an Entry value, and each one toggles the status because
                // passing a boundary swaps inside and outside.
                if (oNodeStartSelfP.Value.Intersect)
                {
                    oNodeStartSelfP.Value.Entry = bIsStatus;
                    bIsStatus ^= true;
                }

                // GetNextNode returns null after an open last figure, or wraps to the head after a
                // final Close, where the comparison with the first start ends the loop. After the
                // loop the last and first starts are linked to close the ring.
                oNodeStartSelfP = GetNextNode(oNodeStartSelfP);

            } while (oNodeStartSelfP != null && oNodeStartSelfP != oNodeOtherP);

            (oNodeOtherP.Value as VertexStart).PrevFigure = oNodeSelfP;
            (oNodeSelfP.Value as VertexStart).NextFigure = oNodeOtherP;

			#endregion

			#region --- 4. Traverse the other figures ---

			// One buffer is cleared and refilled for each piece before it is handed to the result.
			List<BBPointF> oNewPath = new List<BBPointF>();

			// Each pass starts from FirstUnchecked and emits the stretch that crossing leads into,
			// marking both end crossings as checked. The Checked setter also marks each crossing's
			// Neighbor.
			while (UncheckedRemaining)
			{
				LinkedListNode<Vertex> oNode = FirstUnchecked;
				oNewPath.Clear();

				oNewPath.Add(oNode.Value.ToPointF());

				// The walk marks the crossing it stops on as checked, so this loop ends after one
				// stretch. Each piece therefore runs from one crossing to the next, or to an open
				// figure end where the navigator returns null.
				do
				{
					oNode.Value.Checked = true;

					if (oNode.Value.Entry == false)
					{
						// Traverse forward
						do
						{
							// GetNextNodePath wraps only inside a figure whose last vertex is a
							// Close, so a piece can pass a closed outline's start but stops at an
							// open end.
							oNode = GetNextNodePath(oNode);
							if (oNode == null) break;

							oNewPath.Add(oNode.Value.ToPointF());

							if (oNode.Value.Intersect)
								oNode.Value.Checked = true;	// This is to prevent the outer while from looping

						} while (oNode.Value.Intersect == false);
					}
					else
					{
						// Traverse backwards
						do
						{
							// GetPrevNodePath reads the NextFigure links set in step 3 to wrap
							// from a figure's start to its end.
							oNode = GetPrevNodePath(oNode);
							if (oNode == null) break;

							oNewPath.Add(oNode.Value.ToPointF());

							if (oNode.Value.Intersect)
								oNode.Value.Checked = true;	// This is to prevent the outer while from looping

						} while (oNode.Value.Intersect == false);
					}

				} while (oNode != null && oNode.Value.Checked == false);

				// Pieces are always added as open, even when they are cut from a closed figure.
				if (oNewPath.Count > 0)
				{
                    // Append this new path to result
					if (oResult == null)
						oResult = new Polyline(oNewPath, false);
					else
						oResult.AddPath(oNewPath, false);
				}
			}

			#endregion

            #region --- 5. Create a new Figure for unintersected shapes ---

            bool bClose = false;

            // Figures with no crossing produce nothing in step 4. They are copied here when their
            // inside test matches the mode, following the NextFigure ring from the first start
            // until it returns to it.
            oNodeSelfP = oNodeOtherP = oNodeStartSelfP = GetFigureStart(m_oVertexList.First);

            if (oNodeSelfP != null && oNodeSelfP.Value is VertexStart)
            {
                do
                {
                    if (!(oNodeSelfP.Value as VertexStart).IntersectFigure)
                    {
                        switch (pClipMode)
                        {
                            case PolylineClipModeEnu.Intersection:
                                if (pOther.CheckInsideRetry(oNodeSelfP))
                                {
                                    if (oResult == null)
                                        oResult = new Polyline(GetFigure(oNodeSelfP, out bClose), bClose);
                                    else
                                        oResult.AddPath(GetFigure(oNodeSelfP, out bClose), bClose);
                                }
                                break;
                            case PolylineClipModeEnu.Subtraction:
                                if (pOther.CheckInsideRetry(oNodeSelfP) == false)
                                {
                                    if (oResult == null)
                                        oResult = new Polyline(GetFigure(oNodeSelfP, out bClose), bClose);
                                    else
                                        oResult.AddPath(GetFigure(oNodeSelfP, out bClose), bClose);
                                }
                                break;
                        }
                    }
                    oNodeSelfP = (oNodeSelfP.Value as VertexStart).NextFigure;

                } while (oNodeSelfP != null && oNodeSelfP.Value is VertexStart && oNodeSelfP != oNodeOtherP);
            }
            #endregion

            #region --- 6. Cleanup ---

            // Same cleanup as the no-crossing branch: the inputs use pClean and the result uses
            // Reset(false).
            pOther.Reset(pClean);
            Reset(pClean);

            if (oResult != null)
                oResult.Reset(false);

            #endregion

            return oResult;
        }
	}
}
