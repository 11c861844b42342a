using System;
using System.Collections.Generic;
using Mirilix.Core.Utilities;

namespace Mirilix.NORTEVEX.Meshing.ParameterizedLoops
{
    /// <summary>
    /// A 2D connected loop with orientation (counterclockwise: shell, clockwise: hole).
    /// </summary>
    public class ParameterizedLoop
    {
        private ParameterizedLoopSet _loopSet;
        
        /// <summary>
        /// A reference to the set that the loop belongs to.
        /// </summary>
        public ParameterizedLoopSet LoopSet
        {
            get { return _loopSet; }
            private set { _loopSet = value; }
        }

        private LinkedList<ALoopSegment> _segments;
        
        /// <summary>
        /// The segments that the loop is comprised of.
        /// </summary>
        public LinkedList<ALoopSegment> Segments
        {
            get { return _segments; }
            private set { _segments = value; }
        }

        /// <summary>
        /// Create a loop, updating the boundaries of the parameter space to fit. 
        /// </summary>
        /// <param name="pParentSet">The set that the loop will belong to.</param>
        /// <param name="pLoopPoints">The list of positions to find parameters for. Does not include start point.</param>
        /// <param name="pPrevious">The start point. The loop will use points after that until it loops back around.</param>
        public ParameterizedLoop(ParameterizedLoopSet pParentSet, List<int> pLoopPoints, PositionNormalUV pPrevious)
        {
            LoopSet = pParentSet;
            Segments = new LinkedList<ALoopSegment>();
            ConstructLoop(pLoopPoints, pPrevious);
        }

        /// <summary>
        /// Create a loop from parameterized points, updating the boundaries of the parameter space to fit.
        /// </summary>
        /// <param name="pParentSet">The set that the loop will belong to.</param>
        /// <param name="pParameterizedLoopPoints">The list of points. Generally does not include the start point.</param>
        /// <param name="pConnectFirstAndLast">If true, the first and last segments are connected (forms a closed loop). Default: true.</param>
        public ParameterizedLoop(ParameterizedLoopSet pParentSet, List<PositionNormalUV> pParameterizedLoopPoints, bool pConnectFirstAndLast = true)
        {
            LoopSet = pParentSet;
            Segments = new LinkedList<ALoopSegment>();
            ConstructLoop(pParameterizedLoopPoints, pConnectFirstAndLast);
        }

        /// <summary>
        /// Create an empty loop.
        /// </summary>
        /// <param name="pParentSet">The set that the loop will belong to.</param>
        public ParameterizedLoop(ParameterizedLoopSet pParentSet)
        {
            LoopSet = pParentSet;
            Segments = new LinkedList<ALoopSegment>();
        }

        /// <summary>
        /// The number of vertices in the loop
        /// </summary>
        /// <returns>The number of vertices in the loop</returns>
        public int GetCount()
        {
            int vCount = 0;
            foreach (var segment in Segments)
            {
                vCount += segment.Count;
            }
            return vCount;
        }

        /// <summary>
        /// Puts the vertices of the loop in order into a list.
        /// </summary>
        /// <returns>A list of PositionNormalUVs in order.</returns>
        public List<PositionNormalUV> ToList()
        {
            // The list is pre-sized to the total vertex count so adding points does not cause it
            // to grow again.
            List<PositionNormalUV> retList = new List<PositionNormalUV>(GetCount());
            foreach (var segment in Segments)
            {
                foreach (var index in segment.List)
                {
                    retList.Add(LoopSet.Points[index]);
                }
            }
            return retList;
        }

        #region Construction - Methods used to build a loop from more primitive points
        
        /// <summary>
        /// Constructs the loop
        /// </summary>
        /// <param name="pParameterizedLoopPoints">The points to use to build the loop</param>
        /// <param name="pConnectFirstAndLast">If true: wrap first and last loop segments around</param>
        private void ConstructLoop(List<PositionNormalUV> pParameterizedLoopPoints, bool pConnectFirstAndLast = true)
        {
            //Get the first point
            PositionNormalUV firstPoint = pParameterizedLoopPoints[0];

            //the first boundaries are the first point
            if(!LoopSet.LimitSet)
            {
                LoopSet.SetLimit(firstPoint);
            }
            else
            {
                LoopSet.UpdateBoundaries(firstPoint, null, false);
            }

            //Add the first vertex to the loop set
            int firstIndex = LoopSet.AddVertex(firstPoint);

            //Create the start of the loop by adding the vertex
            AddVertex(firstPoint, firstIndex);

            //For the rest of the points, continue making the loop with AddVertex
            for (int i = 1; i < pParameterizedLoopPoints.Count; i++)
            {
                AddVertex(pParameterizedLoopPoints[i]);
            }

            //Closed loop
            //Accomplish this by checking if first and last points are crossing segments and adding any necessary
            //crossings and checking segments at the end of the loop in order to connect them properly.
            CrossingSegment loopCrossing;
            // The closing edge from the last point back to the first also needs a seam test. This
            // is skipped when either end segment is degenerate, because collapsed edges do not
            // have a meaningful parameter jump.
            if(!(Segments.Last.Value is DegenerateSegment) && !(Segments.First.Value is DegenerateSegment) &&
                PointPairIsCrossing(Segments.Last.Value.Last.Value, Segments.First.Value.First.Value, out loopCrossing))
            {
                AddCrossingSegment(loopCrossing);
            }
            //Check if the first and last segment need to be connected. If so, make it so.
            if (pConnectFirstAndLast && Segments.Count > 1)
            {
                Connect();
            }
        }

        /// <summary>
        /// Constructs the loop
        /// </summary>
        /// <param name="pLoopPoints">The indices of the points to use to build the loop</param>
        /// <param name="pPrevious">The 3D position that we are coming from - used to assign a parameterization to pLoopPoints[0].</param>
        private void ConstructLoop(List<int> pLoopPoints, PositionNormalUV pPrevious)
        {
            //If LoopSet has been mapped then singularities had to have been retopologized by the mapper
            LoopSet.Mesher.BeginParameterization();
            
            //Get the first point
            PositionNormalUV firstPoint = LoopSet.Mesher.ConvertToUV(pLoopPoints[0]);
            
            //the first boundaries are the first point
            if (!LoopSet.LimitSet)
            {
                LoopSet.SetLimit(firstPoint);
            }
            else
            {
                LoopSet.UpdateBoundaries(firstPoint, pPrevious, true);
            }

            //Add the first vertex to the loop set
            int firstIndex = LoopSet.AddVertex(firstPoint);

            //Create the start of the loop by adding the vertex
            AddVertex(firstPoint, firstIndex);

            //For the rest of the points, continue making the loop with AddVertex
            for (int i = 1; i < pLoopPoints.Count; i++)
            {
                AddVertex(pLoopPoints[i]);
            }

            //Closed loop
            //Accomplish this by checking if first and last points are crossing segments and adding any necessary
            //crossings and checking segments at the end of the loop in order to connect them properly.
            CrossingSegment loopCrossing;
            if (!(Segments.Last.Value is DegenerateSegment) && !(Segments.First.Value is DegenerateSegment) &&
                PointPairIsCrossing(Segments.Last.Value.Last.Value, Segments.First.Value.First.Value, out loopCrossing))
            {
                AddCrossingSegment(loopCrossing);
            }
            //Check if the first and last segment need to be connected. If so, make it so.
            if (Segments.Count > 1)
            {
                Connect();
            }
        }

        /// <summary>
        /// Connect the first and last segments
        /// </summary>
        private void Connect()
        {
            //Check if the first and last segment are from the same isometric path and connect them
            //together if both are isometric u or v paths of the same value or if a closed isometric
            //path has ended immediately.
            var firstSegment = Segments.First.Value;
            var lastSegment = Segments.Last.Value;
            if (firstSegment is IsometricUSegment && lastSegment is IsometricUSegment)
            {
                var first = firstSegment as IsometricUSegment;
                var last = lastSegment as IsometricUSegment;
                // Two end segments of the same kind on the same constant form one path split only
                // by where the loop starts. The first segment is appended to the last one and then
                // removed, so the path stays continuous.
                if (LoopSet.DC.Equals(first.Value, last.Value))
                {
                    last.AppendSegment(first);
                    Segments.RemoveFirst();
                }
            }
            else if (firstSegment is IsometricVSegment && lastSegment is IsometricVSegment)
            {
                var first = firstSegment as IsometricVSegment;
                var last = lastSegment as IsometricVSegment;
                if (LoopSet.DC.Equals(first.Value, last.Value))
                {
                    last.AppendSegment(first);
                    Segments.RemoveFirst();
                }
            }
            else if(firstSegment is IsometricUSegment && lastSegment is DefaultSegment && lastSegment.Count == 1)
            {
                var first = firstSegment as IsometricUSegment;
                if (LoopSet.DC.Equals(first.Value, LoopSet.Points[lastSegment.Last.Value].UV.X))
                {
                    first.PrependSegment(lastSegment);
                    Segments.RemoveLast();
                }
            }
            else if (lastSegment is IsometricUSegment && firstSegment is DefaultSegment && firstSegment.Count == 1)
            {
                var last = lastSegment as IsometricUSegment;
                if (LoopSet.DC.Equals(last.Value, LoopSet.Points[firstSegment.Last.Value].UV.X))
                {
                    last.AppendSegment(firstSegment);
                    Segments.RemoveFirst();
                }
            }
            else if (firstSegment is IsometricVSegment && lastSegment is DefaultSegment && lastSegment.Count == 1)
            {
                var first = firstSegment as IsometricVSegment;
                if (LoopSet.DC.Equals(first.Value, LoopSet.Points[lastSegment.Last.Value].UV.Y))
                {
                    first.PrependSegment(lastSegment);
                    Segments.RemoveLast();
                }
            }
            else if (lastSegment is IsometricVSegment && firstSegment is DefaultSegment && firstSegment.Count == 1)
            {
                var last = lastSegment as IsometricVSegment;
                if (LoopSet.DC.Equals(last.Value, LoopSet.Points[firstSegment.Last.Value].UV.Y))
                {
                    last.AppendSegment(firstSegment);
                    Segments.RemoveFirst();
                }
            }
            else if (firstSegment is DefaultSegment && lastSegment is DefaultSegment)
            {
                //Just merge the segments together as they are essentially a boundary path since they
                //are more or less co-linear.
                lastSegment.AppendSegment(firstSegment);
                Segments.RemoveFirst();
            }
        }

        /// <summary>
        /// Get a loop iterator
        /// </summary>
        internal LoopIterator GetLoopIterator()
        {
            // The iterator starts at the first index of the first segment. This requires at least
            // one segment.
            return new LoopIterator(Segments.First, Segments.First.Value.First);
        }

        /// <summary>
        /// Add a vertex while constructing a loop. 
        /// </summary>
        /// <param name="pNext">The next vertex to add</param>
        private void AddVertex(PositionNormalUV pNext)
        {
            // Reconstruct the parameterization of the last point added. This is necessary because some 
            //singularities will be mended by the mesher, causing their parameterizations to lose that
            //information. We don't save this because distrubituting that information is impossible
            //by the time it matters (to save on memory).
            var lastLoopSegment = Segments.Last.Value;
            LoopIterator lastPointIterator = new LoopIterator(Segments.Last, lastLoopSegment.Last);
            var lastPoint = LoopSet.Points[lastPointIterator.Value.Value];
            lastPointIterator.Retreat();
            // This walks backward to the newest point whose parameterization is valid, and stops
            // after coming round to the end of the last segment again. If no point is valid,
            // lastPoint stays invalid. The walk has to happen before pNext is stored, so that
            // pNext is never picked as its own predecessor.
            while (lastPoint.HasInvalidParameterization() && lastPointIterator.Value != Segments.Last.Value.Last)
            {
                lastPoint = LoopSet.Points[lastPointIterator.Value.Value];
                lastPointIterator.Retreat();
            }

            //Update the limit
            if (!LoopSet.LimitSet)
            {
                LoopSet.SetLimit(pNext);
            }
            else
            {
                LoopSet.UpdateBoundaries(pNext, null, false);
            }

            //Add the vertex
            int nextIndex = LoopSet.AddVertex(pNext);

            //If last loop is isometric along u or v, then we need to check
            //for crossings and that the vertex occurs on the path.
            if (lastLoopSegment is IsometricUSegment)
            {
                if (IsUPathValue(pNext, lastPoint))
                {
                    ContinuePath(pNext, nextIndex);
                }
                else
                {
                    AddVertex(pNext, nextIndex);
                }
                return;
            }
            if (lastLoopSegment is IsometricVSegment)
            {
                if (IsVPathValue(pNext, lastPoint))
                {
                    ContinuePath(pNext, nextIndex);
                }
                else
                {
                    AddVertex(pNext, nextIndex);
                }
                return;
            }
            if (lastLoopSegment is DegenerateSegment)
            {
                AddVertex(pNext, nextIndex);
                return;
            }

            //Otherwise add the vertex, possibly starting a new isometric path
            AddVertexAlongIsometric(pNext, nextIndex);
        }

        /// <summary>
        /// Add a vertex based off of an index.
        /// </summary>
        /// <param name="pNextIndex">The index of the next vertex to add</param>
        private void AddVertex(int pNextIndex)
        {
            var lastLoopSegment = Segments.Last.Value;
            LoopIterator lastPointIterator = new LoopIterator(Segments.Last, lastLoopSegment.Last);
            var lastPoint = LoopSet.Points[lastPointIterator.Value.Value];
            lastPointIterator.Retreat();
            while (lastPoint.HasInvalidParameterization() && lastPointIterator.Value != Segments.Last.Value.Last)
            {
                lastPoint = LoopSet.Points[lastPointIterator.Value.Value];
                lastPointIterator.Retreat();
            }

            PositionNormalUV next = LoopSet.Mesher.ConvertToUV(pNextIndex);
            //Update the limit
            if (!LoopSet.LimitSet)
            {
                LoopSet.SetLimit(next);
            }
            else
            {
                LoopSet.UpdateBoundaries(next, lastPoint, true);
            }

            //Add the vertex
            int nextIndex = LoopSet.AddVertex(next);

            //If last loop is isometric along u or v, then we need to check
            //for crossings and that the vertex occurs on the path.
            AddVertexToPath(next, nextIndex);
        }

        /// <summary>
        /// Add an already stored vertex to the loop, choosing how based on the last segment of the loop.
        /// </summary>
        /// <param name="pNext">The next vertex to add</param>
        /// <param name="pNextIndex">The index of the next vertex to add</param>
        private void AddVertexToPath(PositionNormalUV pNext, int pNextIndex)
        {
            //Find the last point with a valid parameterization
            var lastLoopSegment = Segments.Last.Value;
            LoopIterator lastPointIterator = new LoopIterator(Segments.Last, lastLoopSegment.Last);
            var lastPoint = LoopSet.Points[lastPointIterator.Value.Value];
            lastPointIterator.Retreat();
            while (lastPoint.HasInvalidParameterization() && lastPointIterator.Value != Segments.Last.Value.Last)
            {
                lastPoint = LoopSet.Points[lastPointIterator.Value.Value];
                lastPointIterator.Retreat();
            }

            //If last loop is isometric along u or v, then we need to check
            //for crossings and that the vertex occurs on the path.
            if (lastLoopSegment is IsometricUSegment)
            {
                if (IsUPathValue(pNext, lastPoint))
                {
                    ContinuePath(pNext, pNextIndex);
                }
                else
                {
                    AddVertex(pNext, pNextIndex);
                }
                return;
            }
            if (lastLoopSegment is IsometricVSegment)
            {
                if (IsVPathValue(pNext, lastPoint))
                {
                    ContinuePath(pNext, pNextIndex);
                }
                else
                {
                    AddVertex(pNext, pNextIndex);
                }
                return;
            }
            if (lastLoopSegment is DegenerateSegment)
            {
                AddVertex(pNext, pNextIndex);
                return;
            }

            //Otherwise add the vertex, possibly starting a new isometric path
            AddVertexAlongIsometric(pNext, pNextIndex);
        }

        /// <summary>
        /// Add parameterized point and loop index as the start of a new segment
        /// </summary>
        /// <param name="pNext">The next vertex to add</param>
        /// <param name="pNextIndex">The index of the next vertex to add</param>
        private void AddVertex(PositionNormalUV pNext, int pNextIndex)
        {
            //There can't be crossings at the start of the loop, so only check for
            //one once the loop has segments.
            if (Segments.Count > 0)
            {
                var lastLoopSegment = Segments.Last.Value;
                var lastLoopIndex = lastLoopSegment.Last.Value;
                var lastPoint = LoopSet.Points[lastLoopIndex];
                CrossingSegment potentialCrossing;
                bool foundCrossing = PointPairIsCrossing(lastLoopIndex, pNextIndex, out potentialCrossing);
                if (foundCrossing)
                {
                    //Add the crossing between the end of the loop and the next vertex
                    AddCrossingSegment(potentialCrossing);
                }
            }
            
            //Check if current segment is on the surface boundary and belongs there, make sure
            //segment is added appropriately.
            if(LoopSet.Mesher.VertexIsOnCollapsedEdge(pNext))
            {
                //Create a degenerate segment which will become the segment that the next point belongs to
                AddDegenerateSegment(new DegenerateSegment(pNextIndex, this));
            }
            else
            {
                //Create a new default segment and assign it to the segment in the loop
                Segments.AddLast(new DefaultSegment(pNextIndex, this));
            }
        }

        /// <summary>
        /// Continue the isometric path with the next vertex
        /// </summary>
        /// <param name="pNext">The next vertex to add</param>
        /// <param name="pNextIndex">The index of the next vertex to add</param>
        private void ContinuePath(PositionNormalUV pNext, int pNextIndex)
        {
            if (LoopSet.Mesher.VertexIsOnCollapsedEdge(pNext))
            {
                //Create a degenerate segment which will become the segment that the next point belongs to
                AddDegenerateSegment(new DegenerateSegment(pNextIndex, this));
            }
            else
            {
                var lastLoopSegment = Segments.Last.Value;
                var lastLoopIndex = lastLoopSegment.Last.Value;
                var lastPoint = LoopSet.Points[lastLoopIndex];

                //Since we are on an isometric, we can assume that we are on the same coordinate as the point on the isometric
                if (lastLoopSegment is IsometricUSegment)
                {
                    // The point is snapped onto the path's exact constant, which removes tolerance
                    // drift and seam offsets. pNext is changed here after it has been stored in
                    // LoopSet, so the stored point is only affected if PositionNormalUV is a
                    // reference type.
                    pNext.UV.X = (lastLoopSegment as IsometricUSegment).Value;
                }
                else if (lastLoopSegment is IsometricVSegment)
                {
                    pNext.UV.Y = (lastLoopSegment as IsometricVSegment).Value;
                }

                CrossingSegment potentialCrossing;
                bool foundCrossing = PointPairIsCrossing(lastLoopIndex, pNextIndex, out potentialCrossing);
                if (foundCrossing)
                {
                    //Add the crossing between the end of the loop and the next vertex
                    AddCrossingSegment(potentialCrossing);

                    //We are on the path, but we pass a parameter singularity. Therefore, we
                    //need to create a new DefaultSegment and continue on that after the vertex is added
                    var degenerateSegment = new DefaultSegment(pNextIndex, this);
                    Segments.AddLast(degenerateSegment);
                }
                else
                {
                    //Add the vertex
                    lastLoopSegment.AddVertex(pNextIndex, LoopSet.Points);
                }
            }
        }

        /// <summary>
        /// Add a vertex, starting a new isometric path if it shares a u or v value with the last point.
        /// </summary>
        /// <param name="pNext">The next vertex to add</param>
        /// <param name="pNextIndex">The index of the vertex to add</param>
        private void AddVertexAlongIsometric(PositionNormalUV pNext, int pNextIndex)
        {
            if (LoopSet.Mesher.VertexIsOnCollapsedEdge(pNext))
            {
                //Create a degenerate segment which will become the segment that the next point belongs to
                AddDegenerateSegment(new DegenerateSegment(pNextIndex, this));
            }
            else
            {
                var lastLoopSegment = Segments.Last.Value;
                var lastLoopIndex = lastLoopSegment.Last.Value;
                var lastPoint = LoopSet.Points[lastLoopIndex];
                
                //Add a default segment
                CrossingSegment potentialCrossing;
                bool foundCrossing = PointPairIsCrossing(lastLoopIndex, pNextIndex, out potentialCrossing);
                if (foundCrossing)
                {
                    //Add the crossing between the end of the loop and the next vertex
                    AddCrossingSegment(potentialCrossing);

                    //We pass a parameter singularity. Therefore, we need to create a
                    //new DefaultSegment and continue on that after the vertex is added
                    var degenerateSegment = new DefaultSegment(pNextIndex, this);
                    Segments.AddLast(degenerateSegment);
                }
                //Check if the segment runs along an isometric
                else if (IsUPathValue(pNext, lastPoint))
                {
                    // The last point moves from the end of the previous segment to the start of
                    // the new isometric path. If that leaves the previous segment empty, the
                    // segment is removed so the loop never holds an empty segment.
                    lastLoopSegment.RemoveLast();
                    if (lastLoopSegment.Count == 0)
                    {
                        Segments.RemoveLast();
                    }
                    // The path's constant is the smaller of the two U values. When the pair
                    // matched across the seam (offset by LengthU), this picks the lower copy.
                    Segments.AddLast(new IsometricUSegment(lastLoopIndex, Math.Min(pNext.UV.X, lastPoint.UV.X), this));
                    Segments.Last.Value.AddVertex(pNextIndex, LoopSet.Points);
                }
                else if (IsVPathValue(pNext, lastPoint))
                {
                    lastLoopSegment.RemoveLast();
                    if (lastLoopSegment.Count == 0)
                    {
                        Segments.RemoveLast();
                    }
                    Segments.AddLast(new IsometricVSegment(lastLoopIndex, Math.Min(pNext.UV.Y, lastPoint.UV.Y), this));
                    Segments.Last.Value.AddVertex(pNextIndex, LoopSet.Points);
                }
                else
                {
                    //Add the vertex
                    lastLoopSegment.AddVertex(pNextIndex, LoopSet.Points);
                }
            }
        }

        /// <summary>
        /// Add and post-process a degenerate segment
        /// </summary>
        /// <param name="pDegenerateSegment">The segment to add</param>
        private void AddDegenerateSegment(DegenerateSegment pDegenerateSegment)
        {
            Segments.AddLast(pDegenerateSegment);
            // The segment is registered by its list node rather than its value, so the set can
            // later reach its neighbouring segments.
            LoopSet.DegenerateSegments.Add(Segments.Last);
            LoopSet.Mesher.PreProcessDegenerateSegment(Segments.Last);
        }

        /// <summary>
        /// Add and categorize a crossing segments
        /// </summary>
        /// <param name="pCrossingSegment">The crossing segment to add</param>
        private void AddCrossingSegment(CrossingSegment pCrossingSegment)
        {
            Segments.AddLast(pCrossingSegment);
            if (pCrossingSegment.Type == CrossingSegment.CrossingType.U_Crossing)
            {
                // Crossings are also sorted into U or V lists in the set. A type that is neither U
                // nor V is added to the loop only.
                LoopSet.U_Crossings.Add(Segments.Last);
            }
            else if (pCrossingSegment.Type == CrossingSegment.CrossingType.V_Crossing)
            {
                LoopSet.V_Crossings.Add(Segments.Last);
            }
        }

        /// <summary>
        /// Determine whether the pair is actually a crossing segment, and specifically what kind of crossing segment it is
        /// </summary>
        /// <param name="pLastIndex">The last index added to the loop</param>
        /// <param name="pNextIndex">The next index to add to the loop</param>
        /// <param name="pResultSegment">The resulting crossing segment; null if not a crossing segment</param>
        /// <returns>True if a crossing segment was detected, false otherwise</returns>
        private bool PointPairIsCrossing(int pLastIndex, int pNextIndex, out CrossingSegment pResultSegment)
        {
            var lastPoint = LoopSet.Points[pLastIndex];
            var nextPoint = LoopSet.Points[pNextIndex];
            pResultSegment = null;

            //Check if a u periodic surface crosses the boundary along u
            if (LoopSet.Mesher.UIsPeriodic && Math.Abs(nextPoint.UV.X - lastPoint.UV.X) > LoopSet.Mesher.LengthU / 2.0)
            {
                pResultSegment = new CrossingSegment(pNextIndex, pLastIndex, this);
                return true;
            }
            //Check if a v periodic surface crosses the boundary along v
            if (LoopSet.Mesher.VIsPeriodic && Math.Abs(nextPoint.UV.Y - lastPoint.UV.Y) > LoopSet.Mesher.LengthV / 2.0)
            {
                pResultSegment = new CrossingSegment(pNextIndex, pLastIndex, this);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determine whether two points are on the same parameterized u value, keeping in mind that we are
        /// working with periodic surfaces which make this a bit more complicated.
        /// </summary>
        /// <param name="pNext">The next point to be added during loop construction</param>
        /// <param name="pLastPoint">The last point added to the current loop</param>
        /// <returns>True if they both have the same u value.</returns>
        private bool IsUPathValue(PositionNormalUV pNext, PositionNormalUV pLastPoint)
        {
            // On a periodic surface, U values one period apart lie on the same isoline. Example:
            // with LengthU 1, 0.0 and 1.0 match. Only one period of offset is checked, so values
            // two periods apart do not match.
            return LoopSet.DC.Equals(pNext.UV.X, pLastPoint.UV.X) ||
                (LoopSet.Mesher.UIsPeriodic &&
                (LoopSet.DC.Equals(pNext.UV.X, pLastPoint.UV.X + LoopSet.Mesher.LengthU) ||
                LoopSet.DC.Equals(pNext.UV.X, pLastPoint.UV.X - LoopSet.Mesher.LengthU)));
        }

        /// <summary>
        /// Determine whether two points are on the same parameterized v vlue, keeping in mind that we are
        /// working with periodic surfaces which make this a bit more complicated.
        /// </summary>
        /// <param name="pNext">The next point to be added during loop construction</param>
        /// <param name="pLastPoint">The last point added to the current loop</param>
        /// <returns>True if they both have the same v value.</returns>
        private bool IsVPathValue(PositionNormalUV pNext, PositionNormalUV pLastPoint)
        {
            return LoopSet.DC.Equals(pNext.UV.Y, pLastPoint.UV.Y) ||
                (LoopSet.Mesher.VIsPeriodic &&
                (LoopSet.DC.Equals(pNext.UV.Y, pLastPoint.UV.Y + LoopSet.Mesher.LengthV) ||
                LoopSet.DC.Equals(pNext.UV.Y, pLastPoint.UV.Y - LoopSet.Mesher.LengthV)));
        }
        #endregion

        #region Isometric Clockwise and Counterclockwise Testing Methods

        /// <summary>
        /// Verify that the loop is counter-clockwise.
        /// </summary>
        /// <returns>The result of verifying that the loop is counter-clockwise.</returns>
        internal bool IsCCW()
        {
            //Go through the loop and find the point with the smallest v (bottommost point), based on u if that is vague
            var loopIt = new LoopIterator(Segments.First, Segments.First.Value.First);
            var largest = Segments.First;
            var bound = loopIt.Value;
            var max = LoopSet.Points[bound.Value].UV;
            loopIt.Advance();
            // One full lap is detected by coming back to the first index node. This depends on
            // Advance wrapping from the last segment to the first one.
            while (loopIt.Value != Segments.First.Value.First)
            {
                var tempBound = loopIt.Value;
                var tempSeg = loopIt.CurrentSegment;
                loopIt.Advance();
                var temp = LoopSet.Points[tempBound.Value].UV;
                // A point replaces the current extreme unless its Y is strictly greater. Ties
                // within DC are only taken when X is not smaller, and exact equal Y values that DC
                // treats as different also replace it. Because of this the chosen vertex is the
                // last one found with the lowest V, not the first one.
                if (!(temp.Y > max.Y))
                {
                    if (!LoopSet.DC.Equals(temp.Y, max.Y) || !(temp.X < max.X))
                    {
                        bound = tempBound;
                        largest = tempSeg;
                        max = temp;
                    }
                }
            }

            // The turn is measured at the extreme vertex, where the loop has to be convex. The
            // iterator wraps across segment boundaries, so i1 and i3 can come from neighbouring
            // segments or from the far end of the loop.
            loopIt = new LoopIterator(largest, bound);
            loopIt.Retreat();
            //Grab the point before the extreme point
            int i1 = loopIt.Value.Value;
            loopIt.Advance();
            //Grab the extreme point
            int i2 = loopIt.Value.Value;
            loopIt.Advance();
            //Grab the point after the extreme point
            int i3 = loopIt.Value.Value;

            var p1 = LoopSet.Points[i1].UV;
            var p2 = LoopSet.Points[i2].UV;
            var p3 = LoopSet.Points[i3].UV;
            return IsLeftPositive(p1, p2, p3);
        }

        /// <summary>
        /// Get a value indicating the direction that the 3 points change direction
        /// </summary>
        /// <param name="p1">The first point</param>
        /// <param name="p2">The second point</param>
        /// <param name="p3">The third point</param>
        /// <returns>The result of determining whether the loop is counter-clockwise</returns>
        private bool IsLeftPositive(BBVector2 p1, BBVector2 p2, BBVector2 p3)
        {
            var retValue = BBVector2.Cross(p2 - p1, p3 - p1);
            // The cross product of (p2 - p1) and (p3 - p1) is positive when p3 lies left of the
            // edge p1→p2, which at an extreme vertex means the loop turns counterclockwise.
            // Example: p1 (1,1), p2 (0,0), p3 (1,0) gives (-1)(-1) - (-1)(0) = 1, so CCW. The
            // 1e-09 margin makes collinear or nearly collinear triples count as clockwise.
            return retValue > 1e-09;
        }

        /// <summary>
        /// Swap the direction of the loop.
        /// </summary>
        internal void TransformCCWToCW()
        {
            //Start at the last and go backwards
            //The first node needs to have all its vertices reversed as well, though. We do it before the loop.
            //Reverse this segments list, but don't swap the first node.
            var currentNode = Segments.Last;
            currentNode.Value.ReverseSelf();
            currentNode = currentNode.Previous;

            while (currentNode != null)
            {
                // The previous node is saved before the move, because Remove/AddLast changes the
                // node's Previous link.
                var nextNode = currentNode.Previous;
                currentNode.Value.ReverseSelf();
                Segments.Remove(currentNode);
                Segments.AddLast(currentNode);
                //We keep the previous pointer, but the pointer it have has changed
                currentNode = nextNode;
            }
        }

        #endregion
        
        /// <summary>
        /// Iterates over the vertices of a loop across its segments.
        /// </summary>
        internal class LoopIterator
        {
            private LinkedListNode<ALoopSegment> _currentLoopSegment;
            private LinkedListNode<ALoopSegment> _currentSegment;
            private LinkedListNode<int> _currentNode;
            private LinkedListNode<int> _virtualNode;

            private ParameterizedLoop _parentLoop;

            /// <summary>
            /// Loop iterator for a specific loop
            /// </summary>
            /// <param name="pCurrentSegment">The current segment the iterator is at</param>
            /// <param name="pCurrentNode">The current index the iterator is at</param>
            public LoopIterator(LinkedListNode<ALoopSegment> pCurrentSegment, LinkedListNode<int> pCurrentNode)
            {
                _currentNode = pCurrentNode;
                _virtualNode = pCurrentNode;
                _currentLoopSegment = pCurrentSegment;
                _currentSegment = pCurrentSegment;
                _parentLoop = pCurrentSegment.Value.Loop;
            }

            /// <summary>
            /// Retreat the iterator.
            /// </summary>
            public void Retreat()
            {
                if (_virtualNode.Previous == null)
                {
                    // At the start of a segment the iterator steps to the end of the previous
                    // segment. The segment helpers return the neighbouring segment and wrap around
                    // the loop, so the iteration is cyclic.
                    var segment = ParameterizedLoopSet.retreatNode(_currentSegment);
                    _currentSegment = segment;
                    _virtualNode = segment.Value.Last;
                }
                else
                {
                    _virtualNode = _virtualNode.Previous;
                }
            }

            /// <summary>
            /// Advance the iterator.
            /// </summary>
            public void Advance()
            {
                if (_virtualNode.Next == null)
                {
                    var segment = ParameterizedLoopSet.advanceNode(_currentSegment);
                    _currentSegment = segment;
                    _virtualNode = segment.Value.First;
                }
                else
                {
                    _virtualNode = _virtualNode.Next;
                }
            }

            /// <summary>
            /// Grab the value of the iterator.
            /// </summary>
            public LinkedListNode<int> Value { get { return _virtualNode; } }
            
            /// <summary>
            /// Get the next value (advance forwards once)
            /// </summary>
            public LinkedListNode<int> Next { get
                {
                    if (_virtualNode.Next == null)
                    {
                        return ParameterizedLoopSet.advanceNode(_currentSegment).Value.First;
                    }
                    return _virtualNode.Next;
                }
            }

            /// <summary>
            /// Get the previous value (retreat backwards once)
            /// </summary>
            public LinkedListNode<int> Previous { get
                {
                    if (_virtualNode.Previous == null)
                    {
                        return ParameterizedLoopSet.retreatNode(_currentSegment).Value.Last;
                    }
                    return _virtualNode.Previous;
                }
            }

            /// <summary>
            /// The current segment the iterator is at.
            /// </summary>
            public LinkedListNode<ALoopSegment> CurrentSegment { get { return _currentSegment; } }

            /// <summary>
            /// Remove a redundant vertex from the iterator.
            /// </summary>
            internal void Remove()
            {
                // Stepping back first and then taking Next deletes the node the iterator was on
                // and leaves the iterator on its predecessor, so it stays valid.
                Retreat();
                var temp = Next;
                temp.List.Remove(temp);
                
                // The segment after the current one is checked because the removed node may have
                // been the only one in that segment. An empty segment would break the iteration,
                // so it is removed.
                if(ParameterizedLoopSet.advanceNode(_currentSegment).Value.Count == 0)
                {
                    _parentLoop.Segments.Remove(ParameterizedLoopSet.advanceNode(_currentSegment));
                }
            }
        }
    }
}
