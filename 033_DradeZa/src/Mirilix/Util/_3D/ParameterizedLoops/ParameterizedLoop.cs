using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.PRC.Types;
using Mirilix.Util;
using Mirilix.Util._3D;
using Mirilix.Util._3D.ParameterizedLoops;

namespace Mirilix.Util._3D.ParameterizedLoops
{
    /// <summary>
    /// A finite loop on a parameterized surface.
    /// </summary>
    public class ParameterizedLoop
    {
        /// <summary>
        /// The set of all <see cref="ParameterizedLoop"/>s that make up the boundary
        /// of this Loop's parent surface.
        /// </summary>
        public ParameterizedLoopSet LoopSet { get; private set; }
        /// <summary>
        /// The finite collection of <see cref="ALoopSegment"/> objects that make
        /// up this loop.
        /// </summary>
        public LinkedList<ALoopSegment> Segments { get; private set; }

        /// <summary>
        /// Instantiate with the mesher's vertex references of a loop and the point preceding the loop.
        /// </summary>
        public ParameterizedLoop(ParameterizedLoopSet pParentSet, List<int> pLoopPoints, PositionNormalUV pPrevious)
        {
            LoopSet = pParentSet;
            Segments = new LinkedList<ALoopSegment>();

            constructor(pLoopPoints, pPrevious);
        }

        /// <summary>
        /// Instantiate with a collection of surface points that are complete to the loop (the last element is connected to the
        /// first) and a flag specifying whether we're connecting the first and last point. When you don't want to connect the
        /// first and last parameters pass in false to the pConnectFirstAndLast. this parameter defaults to true.
        /// </summary>
        public ParameterizedLoop(ParameterizedLoopSet pParentSet, List<PositionNormalUV> pParameterizedLoopPoints, bool pConnectFirstAndLast = true)
        {
            LoopSet = pParentSet;
            Segments = new LinkedList<ALoopSegment>();

            constructor(pParameterizedLoopPoints, pConnectFirstAndLast);
        }
        public ParameterizedLoop(ParameterizedLoopSet pParentSet)
        {
            LoopSet = pParentSet;
            Segments = new LinkedList<ALoopSegment>();
        }

        /// <summary>
        /// The total number of point references across all segments. A point shared by two segments
        /// is counted twice.
        /// </summary>
        public int GetCount()
        {
            int count = 0;
            foreach (var s in Segments)
            {
                count += s.Count;
            }
            return count;
        }

        public List<PositionNormalUV> ToList()
        {
            List<PositionNormalUV> list = new List<PositionNormalUV>(GetCount());
            foreach (var sgmt in Segments)
            {
                foreach (int index in sgmt.List)
                {
                    list.Add(LoopSet.Points[index]);
                }
            }
            return list;
        }

        /// <summary>
        /// See constructor comment.
        /// </summary>
        private void constructor(List<PositionNormalUV> pPoints, bool pConnectFirstAndLast = true)
        {
            var first = pPoints[0];

            // NURBS parameters are scaled by the domain lengths here, which puts them in the same
            // units as LengthU and LengthV used by the period and crossing tests.
            if (LoopSet.Mesher is NurbsBuilder)
            {
                first.UV.U *= LoopSet.Mesher.LengthU;
                first.UV.V *= LoopSet.Mesher.LengthV;
            }

            // The first point seeds the loop set's limits, and later points only widen them.
            if (!LoopSet.LimitSet)
                LoopSet.SetLimit(first);
            else
                LoopSet.UpdateBoundaries(first, checkRange: false);

            int prev = LoopSet.AddVertex(first);
            addAndSegmentVertex(first, prev);

            for (int i = 1; i < pPoints.Count; ++i)
            {
                mergeConstructorInNext(pPoints[i]);
            }

            CrossingSegment added;
            // This closes the loop across a seam between its last and first points. It is skipped
            // when either end segment is degenerate, because those ends are joined by the
            // collapsed edge.
            if (!(Segments.Last.Value is DegenerateSegment)
                && !(Segments.First.Value is DegenerateSegment)
                && addCrossingMaybe(Segments.Last.Value.Last.Value, Segments.First.Value.First.Value, out added))
            {
                AddSegment(added);
            }

            // The merge needs at least two segments, since with a single segment the first and
            // last are the same object.
            if (pConnectFirstAndLast && Segments.Count > 1)
            {
                mergeConstructorFirstAndLast();
            }
        }

        /// <summary>
        /// For use with CurveMesher's UV parameterizatons.  See constructor comments.
        /// </summary>
        private void constructor(List<int> pPoints, PositionNormalUV pPrevious)
        {
            // BeginParameterization is called before any ConvertToUV call for this loop.
            LoopSet.Mesher.BeginParameterization();

            var curPoint3d = LoopSet.Mesher.ConvertToUV(pPoints[0]);

            if (!LoopSet.LimitSet)
                LoopSet.SetLimit(curPoint3d);
            else
                LoopSet.UpdateBoundaries(curPoint3d, pPrevious, checkRange: true);

            int curIdx = LoopSet.AddVertex(curPoint3d);
            addAndSegmentVertex(curPoint3d, curIdx);

            for (int i = 1; i < pPoints.Count; ++i)
            {
                mergeConstructorInNext(pPoints[i]);
            }

            CrossingSegment crossingSgmt;
            if (!(Segments.Last.Value is DegenerateSegment)
                && !(Segments.First.Value is DegenerateSegment)
                && addCrossingMaybe(Segments.Last.Value.Last.Value, Segments.First.Value.First.Value, out crossingSgmt))
            {
                AddSegment(crossingSgmt);
            }

            if (Segments.Count > 1)
            {
                mergeConstructorFirstAndLast();
            }
        }

        /// <summary>
        /// Attempt to merge the first segment at the end of the list
        /// </summary>
        private void mergeConstructorFirstAndLast()
        {
            // When the first and last segments lie on the same line, they are joined into one
            // segment. When one side is a single-point default segment on the other's line, that
            // point is moved into it. Only one merge is done.
            var first = Segments.First.Value;
            var last = Segments.Last.Value;

            if (first is IsometricUSegment
                && last is IsometricUSegment)
            {
                var firstSgmt = first as IsometricUSegment;
                var lastSgmt = last as IsometricUSegment;

                if (LoopSet.DC.Equals(firstSgmt.Value, lastSgmt.Value))
                {
                    lastSgmt.AppendSegment(firstSgmt);
                    Segments.RemoveFirst();
                    return;
                }
            }
            else if (first is IsometricVSegment
                && last is IsometricVSegment)
            {
                var firstSgmt = first as IsometricVSegment;
                var lastSgmt = last as IsometricVSegment;

                if (LoopSet.DC.Equals(firstSgmt.Value, lastSgmt.Value))
                {
                    lastSgmt.AppendSegment(firstSgmt);
                    Segments.RemoveFirst();
                    return;
                }
            }
            else if (first is IsometricUSegment
                && last is DefaultSegment
                && last.Count == 1)
            {
                var firstSgmt = first as IsometricUSegment;

                // A lone default point at the end is prepended to the first isometric segment,
                // because it comes right before that segment in the loop.
                if (LoopSet.DC.Equals(firstSgmt.Value, LoopSet.Points[last.Last.Value].UV.U))
                {
                    firstSgmt.AddVertex(last);
                    Segments.RemoveLast();
                    return;
                }
            }
            else if (last is IsometricUSegment
                && first is DefaultSegment
                && first.Count == 1)
            {
                var lastSgmt = last as IsometricUSegment;

                if (LoopSet.DC.Equals(lastSgmt.Value, LoopSet.Points[first.Last.Value].UV.U))
                {
                    lastSgmt.AppendSegment(first);
                    Segments.RemoveFirst();
                    return;
                }
            }
            else if (first is IsometricVSegment
                && last is DefaultSegment
                && last.Count == 1)
            {
                var firstSgmt = first as IsometricVSegment;

                if (LoopSet.DC.Equals(firstSgmt.Value, LoopSet.Points[last.Last.Value].UV.V))
                {
                    firstSgmt.AddVertex(last);
                    Segments.RemoveLast();
                    return;
                }
            }
            else if (last is IsometricVSegment
                && first is DefaultSegment
                && first.Count == 1)
            {
                var lastSgmt = last as IsometricVSegment;

                if (LoopSet.DC.Equals(lastSgmt.Value, LoopSet.Points[first.Last.Value].UV.V))
                {
                    lastSgmt.AppendSegment(first);
                    Segments.RemoveFirst();
                    return;
                }
            }
            else if (first is DefaultSegment
                && last is DefaultSegment)
            {
                // Two default segments at the two ends are always joined, with the first appended
                // after the last.
                last.AppendSegment(first);
                Segments.RemoveFirst();
            }
        }

        /// <summary>
        /// Get the beginning iterator
        /// </summary>
        internal LoopIterator GetIterator()
        {
            return new LoopIterator(Segments.First, Segments.First.Value.First);
        }

        #region Constructor Helpers 
        private void mergeConstructorInNext(PositionNormalUV pCur)
        {
            var currentSgmt = Segments.Last.Value;

            var itr = new LoopIterator(Segments.Last, currentSgmt.Last);
            var previousPoint =  LoopSet.Points[itr.Value.Value];
            itr.Retreat();
            // This walks back past points with invalid parameterization so that matching is done
            // against the last usable point. The walk stops if it wraps around to the current last
            // node.
            while (previousPoint.HasInvalidParameterization() && itr.Value != Segments.Last.Value.Last)
            {
                previousPoint = LoopSet.Points[itr.Value.Value];
                itr.Retreat();
            }

            if (LoopSet.Mesher is NurbsBuilder)
            {
                pCur.UV.U *= LoopSet.Mesher.LengthU;
                pCur.UV.V *= LoopSet.Mesher.LengthV;
            }

            if (!LoopSet.LimitSet)
                LoopSet.SetLimit(pCur);
            else
                LoopSet.UpdateBoundaries(pCur, checkRange: false);

            int curIdx = LoopSet.AddVertex(pCur);

            if (currentSgmt is IsometricUSegment)
            {
                if (uMatch(pCur, previousPoint))
                {
                    consumeAndSegmentMix(pCur, curIdx);
                    return;
                }
                else
                {
                    addAndSegmentVertex(pCur, curIdx);
                    return;
                }
            }
            else if (currentSgmt is IsometricVSegment)
            {
                if (vMatch(pCur, previousPoint))
                {
                    consumeAndSegmentMix(pCur, curIdx);
                    return;
                }
                else
                {
                    addAndSegmentVertex(pCur, curIdx);
                    return;
                }
            }
            else if (currentSgmt is DegenerateSegment)
            {
                addAndSegmentVertex(pCur, curIdx);
                return;
            }
            consumeAndSegment(pCur, curIdx);
        }

        /// <summary>
        /// Constructor element function
        /// </summary>
        private void mergeConstructorInNext(int pRef)
        {
            var currentSgmt = Segments.Last.Value;

            var itr = new LoopIterator(Segments.Last, currentSgmt.Last);
            var previousPoint = LoopSet.Points[itr.Value.Value];
            itr.Retreat();
            while (previousPoint.HasInvalidParameterization() && itr.Value != Segments.Last.Value.Last)
            {
                previousPoint = LoopSet.Points[itr.Value.Value];
                itr.Retreat();
            }

            var curPoint3d = LoopSet.Mesher.ConvertToUV(pRef);

            if (!LoopSet.LimitSet)
                LoopSet.SetLimit(curPoint3d);
            else
                LoopSet.UpdateBoundaries(curPoint3d, previousPoint, checkRange: true);

            int curIdx = LoopSet.AddVertex(curPoint3d);

            // On a sphere, an edge whose arc passes a pole has no straight path in UV. It is split
            // here into the previous side, a cap along the pole line and the current side. The
            // split only happens when neither end already lies on a collapsed edge.
            if (LoopSet.Mesher is SphereBuilder)
            {
                Mirilix.PRC.Types.PRCVector3d intersection;
                Mirilix.PRC.Types.PRCVector3d normalAtIntersection;
                // Degenerate points are left to the regular parameterization logic to split
                if ((LoopSet.Mesher as SphereBuilder).FindArcCollision(previousPoint, curPoint3d, out intersection, out normalAtIntersection)
                    && !LoopSet.Mesher.VertexIsOnCollapsedEdge(curPoint3d)
                    && !LoopSet.Mesher.VertexIsOnCollapsedEdge(previousPoint))
                {
                    // Pole V is +π/2 or -π/2, taking the sign of the previous point's V; for
                    // example V = -0.3 gives -π/2. A previous V of exactly zero takes the sign of
                    // the current point's V instead.
                    double polePointVParam = Math.Sign(previousPoint.UV.V != 0.0 ? previousPoint.UV.V : curPoint3d.UV.V) * (Math.PI / 2.0);

                    // The pole point's position is the computed intersection.
                    var polePointPos = intersection;

                    // The pole becomes two vertices with one shared position but different U
                    // values, one matching each side, so each side of the hole stays isometric in
                    // U.
                    var polePointRef1 = new PositionNormalUV(LoopSet.Mesher.MeshInfo);
                    polePointRef1.Position = polePointPos;
                    polePointRef1.Normal = normalAtIntersection;
                    polePointRef1.UV = new UVPair(previousPoint.UV.U, polePointVParam);

                    var polePointRef2 = new PositionNormalUV(LoopSet.Mesher.MeshInfo);
                    polePointRef2.Position = polePointPos;
                    polePointRef2.Normal = normalAtIntersection;
                    polePointRef2.UV = new UVPair(curPoint3d.UV.U, polePointVParam);

                    var polePoint1 = LoopSet.AddVertex(polePointRef1);
                    var polePoint2 = LoopSet.AddVertex(polePointRef2);

                    // Cut a hole into the boundary and cap it
                    AddSegment(polePointRef1, polePoint1);
                    // The crossing runs from the second pole vertex back to the first. Adding it
                    // as a U crossing caps the cut across the pole, and AddSegment records it in
                    // the loop set's U crossings.
                    AddSegment(new CrossingSegment(polePoint2, polePoint1, this, CrossingSegment.CrossingType.U_Crossing));
                    addAndSegmentVertex(polePointRef2, polePoint2);
                }
            }

            // The intersection logic above will have added a segment to the boundary...
            // We might still want to break apart this segment further...
            AddSegment(curPoint3d, curIdx);
        }

        /// <summary>
        /// Adds an already stored vertex behind the last segment, either continuing that segment
        /// or starting a new one.
        /// </summary>
        private void AddSegment(PositionNormalUV pCur, int curIdx)
        {
            var currentSgmt = Segments.Last.Value;

            var itr = new LoopIterator(Segments.Last, currentSgmt.Last);
            var previousPoint = LoopSet.Points[itr.Value.Value];
            itr.Retreat();
            while (previousPoint.HasInvalidParameterization() && itr.Value != Segments.Last.Value.Last)
            {
                previousPoint = LoopSet.Points[itr.Value.Value];
                itr.Retreat();
            }

            if (currentSgmt is IsometricUSegment)
            {
                if (uMatch(pCur, previousPoint))
                {
                    consumeAndSegmentMix(pCur, curIdx);
                    return;
                }
                else
                {
                    addAndSegmentVertex(pCur, curIdx);
                    return;
                }
            }
            else if (currentSgmt is IsometricVSegment)
            {
                if (vMatch(pCur, previousPoint))
                {
                    consumeAndSegmentMix(pCur, curIdx);
                    return;
                }
                else
                {
                    addAndSegmentVertex(pCur, curIdx);
                    return;
                }
            }
            else if (currentSgmt is DegenerateSegment)
            {
                addAndSegmentVertex(pCur, curIdx);
                return;
            }
            consumeAndSegment(pCur, curIdx);
        }

        /// <summary>
        /// Create <see cref="ALoopSegment"/> objects between good <see cref="PositionNormalUV"/> objects.
        /// Don't use between "bad" parameterized points.
        /// </summary>
        /// <param name="pCur">The <see cref="PositionNormalUV"/> object currently being added to a list of vertices but whose segment 
        /// <see cref="Type"/> hasn't been determined, yet.</param>
        private void addAndSegmentVertex(PositionNormalUV pCur, int curIdx)
        {
            if (Segments.Count > 0)
            {
                var currentSgmt = Segments.Last.Value;
                var currentIdx = currentSgmt.Last.Value;

                CrossingSegment crossingSegment;
                if (addCrossingMaybe(currentIdx, curIdx, out crossingSegment))
                {
                    AddSegment(crossingSegment);
                }
            }

            // A crossing from the previous point is added before the new point's segment, so the
            // crossing sits between them in order.
            if (LoopSet.Mesher.VertexIsOnCollapsedEdge(pCur))
            {
                AddSegment(new DegenerateSegment(curIdx, this));
                return;
            }

            var regularSegment = new DefaultSegment(curIdx,this);
            Segments.AddLast(regularSegment);
        }

        /// <summary>
        /// Uses a <see cref="DefaultSegment"/> as its current <see cref="ALoopSegment"/> and checks
        /// whether <see cref="pPrevious"/> and <see cref="pCur"/> create a line that
        /// crosses a period boundary. Uses values stored in the current segment.
        /// </summary>
        /// <param name="pCur">The <see cref="PositionNormalUV"/> that <see cref="pCur"/> might 
        /// be merged with for consumption into the current segment.</param>
        private void consumeAndSegmentMix(PositionNormalUV pCur, int curIdx)
        {
            // A point on a collapsed edge always starts its own degenerate segment, even when it
            // matches the current line.
            if (LoopSet.Mesher.VertexIsOnCollapsedEdge(pCur))
            {
                AddSegment(new DegenerateSegment(curIdx, this));
                return;
            }

            var currentSgmt = Segments.Last.Value;
            var currentIdx = currentSgmt.Last.Value;
            var lastPoint = LoopSet.Points[currentIdx];

            if (currentSgmt is IsometricUSegment)
            {
                // The new point is snapped onto the segment's exact U value. This removes
                // tolerance drift, and it also removes a whole-period offset that uMatch accepted.
                pCur.UV.U = (currentSgmt as IsometricUSegment).Value;
            }
            else if (currentSgmt is IsometricVSegment)
            {
                pCur.UV.V = (currentSgmt as IsometricVSegment).Value;
            }

            CrossingSegment crossingSegment;
            if (addCrossingMaybe(currentIdx, curIdx, out crossingSegment))
            {
                AddSegment(crossingSegment);
                var normalSegment = new DefaultSegment(curIdx, this);
                Segments.AddLast(normalSegment);
            }
            else
            {
                currentSgmt.AddVertex(curIdx, LoopSet.Points);
            }
        }

        /// <summary>
        /// Uses a <see cref="DefaultSegment"/> as its current <see cref="ALoopSegment"/> and checks
        /// whether <see cref="pPrevious"/> and <see cref="pCur"/> create a line that
        /// crosses a period boundary.
        /// </summary>
        /// <param name="pCur">The <see cref="PositionNormalUV"/> whose segment is being determined.</param>
        private void consumeAndSegment(PositionNormalUV pCur, int curIdx)
        {
            // Very similar to the function above:
            //      1. Check for collapsed edge false positives....
            //      2. Check for directional change from cur value.
            //      3. If none exists just add the point to the current seg.
            //      4. If a new direction is found deque last point (if needed) and fill a new segment
            //          with it plus the point in question.  Left still another dangling point when all done.
            if (LoopSet.Mesher.VertexIsOnCollapsedEdge(pCur))
            {
                AddSegment(new DegenerateSegment(curIdx, this));
                return;
            }

            var currentSgmt = Segments.Last.Value;
            var currentIdx = currentSgmt.Last.Value;
            var lastPoint = LoopSet.Points[currentIdx];

            CrossingSegment crossingSegment;
            if (addCrossingMaybe(currentIdx, curIdx, out crossingSegment))
            {
                AddSegment(crossingSegment);
                var newSegment = new DefaultSegment(curIdx, this);
                Segments.AddLast(newSegment);
            }
            else if (uMatch(pCur, lastPoint))
            {
                // The last point switches from the current segment to start the new isometric
                // segment. If that empties the current segment, the segment is dropped so that no
                // empty segment is left behind.
                currentSgmt.RemoveLast();
                if (currentSgmt.Count == 0)
                {
                    Segments.RemoveLast();
                }

                // The isometric value is the smaller of the two U values. When the two points
                // differ by a period, this chooses the lower copy.
                Segments.AddLast(new IsometricUSegment(currentIdx, Math.Min(pCur.UV.U, lastPoint.UV.U), this));
                Segments.Last.Value.AddVertex(curIdx, LoopSet.Points);
            }
            else if (vMatch(pCur, lastPoint))
            {
                currentSgmt.RemoveLast();
                if (currentSgmt.Count == 0)
                {
                    Segments.RemoveLast();
                }

                Segments.AddLast(new IsometricVSegment(currentIdx, Math.Min(pCur.UV.V, lastPoint.UV.V), this));
                Segments.Last.Value.AddVertex(curIdx, LoopSet.Points);
            }
            else 
            {
                currentSgmt.AddVertex(curIdx, LoopSet.Points);
            }
        }

        private void AddSegment(DegenerateSegment pDegen)
        {
            Segments.AddLast(pDegen);
            LoopSet.DegenerateSegments.Add(Segments.Last);
            LoopSet.Mesher.PreProcessDegenerateSegment(Segments.Last);
        }

        private void AddSegment(CrossingSegment pCrossing)
        {
            Segments.AddLast(pCrossing);
            if (pCrossing.Type == CrossingSegment.CrossingType.U_Crossing)
            {
                LoopSet.U_Crossings.Add(Segments.Last);
            }
            else if(pCrossing.Type == CrossingSegment.CrossingType.V_Crossing)
            {
                LoopSet.V_Crossings.Add(Segments.Last);
            }
        }

        /// <summary>
        /// Determines whether two points in a parameterize space equate to a crossing.  
        /// This is used for continuity through U and V seams.
        /// </summary>
        /// <param name="pIndex1">The second UVPair in parameter space </param>
        /// <param name="pIndex2">The first UVPair in parameter space</param>
        /// <param name="pCrossingSgmt">The out parameter for any crossing segment that should be created</param>
        /// <returns><see langword="true"/> if the two points that represent a crossing boundary</returns>
        private bool addCrossingMaybe(int pIndex1, int pIndex2, out CrossingSegment pCrossingSgmt)
        {
            var p1 = LoopSet.Points[pIndex1];
            var p2 = LoopSet.Points[pIndex2];

            pCrossingSgmt = null;

            // U shifts sign between crossings...
            if (LoopSet.Mesher.UIsPeriodic && Math.Abs(p2.UV.U - p1.UV.U) > LoopSet.Mesher.LengthU / 2.0)
            {
                // Arguments are passed in reverse order, so the crossing runs from the newer point
                // back to the older one. The type is left to the constructor overload that takes
                // no type.
                pCrossingSgmt = new CrossingSegment(pIndex2, pIndex1, this);
                return true;
            }
            // V shifts sign between crossings...
            if (LoopSet.Mesher.VIsPeriodic && Math.Abs(p2.UV.V - p1.UV.V) > LoopSet.Mesher.LengthV / 2.0)
            {
                pCrossingSgmt = new CrossingSegment(pIndex2, pIndex1, this);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Two points count as lying on the same U line when their U values are equal within the DC
        /// tolerance, or, on a periodic U, when they differ by exactly one period.
        /// </summary>
        private bool uMatch(PositionNormalUV v1, PositionNormalUV v2)
        {
            return LoopSet.DC.Equals(v1.UV.U, v2.UV.U)
                || (LoopSet.Mesher.UIsPeriodic
                && (LoopSet.DC.Equals(v1.UV.U, v2.UV.U + LoopSet.Mesher.LengthU)
                || LoopSet.DC.Equals(v1.UV.U, v2.UV.U - LoopSet.Mesher.LengthU)));
        }

        private bool vMatch(PositionNormalUV v1, PositionNormalUV v2)
        {
            return LoopSet.DC.Equals(v1.UV.V, v2.UV.V)
                || (LoopSet.Mesher.VIsPeriodic
                && (LoopSet.DC.Equals(v1.UV.V, v2.UV.V + LoopSet.Mesher.LengthV)
                || LoopSet.DC.Equals(v1.UV.V, v2.UV.V - LoopSet.Mesher.LengthV)));
        }
        #endregion
        #region Orientation Helpers

        internal bool DetermineDirectionFlag()
        {
            var point = new LoopIterator(Segments.First, Segments.First.Value.First);
            var sgmt = Segments.First;
            
            var p = point.Value;
            var loc = LoopSet.Points[p.Value].UV;
            point.Advance();
            // The walk stops on returning to the starting node, which relies on the iterator
            // wrapping from the last segment back to the first.
            while (point.Value != Segments.First.Value.First)
            {
                var pNext = point.Value;
                var sgmtNext = point.CurrentSegment;
                point.Advance();

                var locNext = LoopSet.Points[pNext.Value].UV;

                // This keeps the point with the lowest V, breaking ties by lowest U. The "not
                // greater" test means an equal V with a lower U replaces the candidate, and so
                // does any exact V tie. Such an extreme point is convex, so the turn at it gives
                // the loop's winding.
                if (!(locNext.V > loc.V)
                    && !(LoopSet.DC.Equals(locNext.V, loc.V)
                    && locNext.U < loc.U))
                {
                    p = pNext;
                    sgmt = sgmtNext;
                    loc = locNext;
                }
            }

            point = new LoopIterator(sgmt, p);
            point.Retreat();
            var idx1 = point.Value.Value;
            point.Advance();
            var idx2 = point.Value.Value;
            point.Advance();
            var idx3 = point.Value.Value;

            return orientation(LoopSet.Points[idx1].UV, LoopSet.Points[idx2].UV, LoopSet.Points[idx3].UV);
        }

        private bool orientation(UVPair p1, UVPair p2, UVPair p3)
        {
            // A positive z value of the cross product means a counter-clockwise turn in UV. The
            // 1e-9 threshold treats near-collinear triples as clockwise (false).
            var crossProductZ = UVPair.Cross(p2 - p1, p3 - p1);
            return crossProductZ > 1e-9;
        }

        /// <summary>
        /// Every segment is inverted, and all but the original last are moved to the end in reverse
        /// order, so the segment order and the point order within each segment are both reversed.
        /// The node for the next segment is saved before its node is moved.
        /// </summary>
        internal void Invert()
        {
            var sgmtItr = Segments.Last;

            sgmtItr.Value.Invert();

            sgmtItr = sgmtItr.Previous;
            while (sgmtItr != null)
            {
                var next = sgmtItr.Previous;
                sgmtItr.Value.Invert();
                // The node is removed and re-added, not copied, so any LinkedListNode references
                // held in U_Crossings, V_Crossings or DegenerateSegments stay valid.
                Segments.Remove(sgmtItr);
                Segments.AddLast(sgmtItr);

                sgmtItr = next;
            }
        }
        #endregion

        #region Loop Iterator
        /// <summary>
        /// A cursor over individual point references that moves across segment boundaries.
        /// </summary>
        internal class LoopIterator
        {
            public LoopIterator(LinkedListNode<ALoopSegment> pCurrentSegment, LinkedListNode<int> pCurrentNode)
            {
                m_node = pCurrentNode;
                m_currentNode = pCurrentNode;
                m_itrSgmt = pCurrentSegment;
                m_currentSegment = pCurrentSegment;
                m_parent = pCurrentSegment.Value.Loop;
            }

            /// <summary>
            /// Stepping back from the first node of a segment moves to the last node of the segment
            /// that retreatNode returns, which lets iteration wrap across segments.
            /// </summary>
            public void Retreat()
            {
                if (m_currentNode.Previous == null)
                {
                    var itr = ParameterizedLoopSet.retreatNode(m_currentSegment);
                    m_currentSegment = itr;
                    m_currentNode = itr.Value.Last;
                }
                else
                {
                    m_currentNode = m_currentNode.Previous;
                }
            }

            public void Advance()
            {
                if (m_currentNode.Next == null)
                {
                    var itr = ParameterizedLoopSet.advanceNode(m_currentSegment);
                    m_currentSegment = itr;
                    m_currentNode = itr.Value.First;
                }
                else
                {
                    m_currentNode = m_currentNode.Next;
                }
            }

            public LinkedListNode<int> Value { get { return m_currentNode; } }
            public LinkedListNode<int> Next
            {
                get
                {
                    if (m_currentNode.Next == null)
                    {
                        return ParameterizedLoopSet.advanceNode(m_currentSegment).Value.First;
                    }
                    else
                    {
                        return m_currentNode.Next;
                    }
                }
            }
            public LinkedListNode<int> Previous
            {
                get
                {
                    if (m_currentNode.Previous == null)
                    {
                        return ParameterizedLoopSet.retreatNode(m_currentSegment).Value.Last;
                    }
                    else
                    {
                        return m_currentNode.Previous;
                    }
                }
            }

            public LinkedListNode<ALoopSegment> CurrentSegment { get { return m_currentSegment; } }

            /// <summary>
            /// Helper for removing a node when the iterator is the last element of the 
            /// current segment.
            /// </summary>
            internal void RemoveRetreat()
            {
                Retreat();
                var node = Next;
                node.List.Remove(node);

                if (ParameterizedLoopSet.advanceNode(m_currentSegment).Value.Count == 0)
                {
                    m_parent.Segments.Remove(ParameterizedLoopSet.advanceNode(m_currentSegment));
                }
            }

            private LinkedListNode<ALoopSegment> m_currentSegment;
            private LinkedListNode<ALoopSegment> m_itrSgmt;
            private LinkedListNode<int> m_currentNode;
            private LinkedListNode<int> m_node;
            private ParameterizedLoop m_parent;
        }
        #endregion
    }
}
