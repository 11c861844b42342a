/*
 * Builds one closed loop of UV points as a linked list of typed segments whose entries index
 * points held by the owning ParameterizedLoopSet. Each incoming point updates the set's UV limits,
 * is appended to its point list, then extends the last segment or starts a new one. Consecutive
 * points sharing U or V form isometric segments, and points on a collapsed edge become degenerate
 * segments. Jumps of over half a period on a periodic axis insert a crossing segment, and the set
 * registers crossings and degenerate segments. Finally the closing edge is checked and compatible
 * end segments are merged.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.Meshing.ParameterizedLoops
{
    public class ParameterizedLoop
    {
        /// <summary>
        /// Takes raw vertex indices that the set's Mesher converts to UV; pPrevious is passed to
        /// UpdateBoundaries for the first point only. The list must not be empty.
        /// </summary>
        public ParameterizedLoop(ParameterizedLoopSet pParentSet, List<int> pLoopPoints, PositionNormalUV pPrevious)
        {
            LoopSet = pParentSet;
            Segments = new LinkedList<ALoopSegment>();
            ParameterizeLoopPoints(pLoopPoints,pPrevious);
        }

        /// <summary>
        /// Takes points already in UV; pConnectFirstAndLast = false leaves the first and last
        /// segments unmerged.
        /// </summary>
        public ParameterizedLoop(ParameterizedLoopSet pParentSet, List<PositionNormalUV> pParameterizedLoopPoints, bool pConnectFirstAndLast = true)
        {
            LoopSet = pParentSet;
            Segments = new LinkedList<ALoopSegment>();
            ProcessLoopPoints(pParameterizedLoopPoints,pConnectFirstAndLast);
        }

        /// <summary>
        /// Leaves Segments empty; GetIterator, IsCCW and Reverse read Segments.First or Last and so
        /// need at least one segment.
        /// </summary>
        public ParameterizedLoop(ParameterizedLoopSet pParentSet)
        {
            LoopSet = pParentSet;
            Segments = new LinkedList<ALoopSegment>();
        }

        /// <summary>
        /// Owning set: it holds the shared point list, the limits, the tolerance comparer DC and
        /// the Mesher used for conversion and collapsed-edge tests.
        /// </summary>
        public ParameterizedLoopSet LoopSet { get; private set; }
        /// <summary>
        /// Segments in loop order; the last point of the last segment connects back to the first
        /// point of the first segment.
        /// </summary>
        public LinkedList<ALoopSegment> Segments { get; private set; }

        /// <summary>
        /// Total point count over all segments, recomputed on each call.
        /// </summary>
        public int GetCount()
        {
            int count = 0;
            foreach (ALoopSegment segment in Segments)
            {
                count += segment.Count;
            }
            return count;
        }

        public List<PositionNormalUV> ToList()
        {
            // Preallocated with GetCount so the list does not regrow; points come out in segment
            // order, each looked up by index in the set.
            List<PositionNormalUV> points = new List<PositionNormalUV>(GetCount());
            foreach (ALoopSegment segment in Segments)
            {
                foreach (int pointIndex in segment.List)
                {
                    points.Add(LoopSet.Points[pointIndex]);
                }
            }
            return points;
        }

        void ProcessLoopPoints(List<PositionNormalUV> pParameterizedLoopPoints, bool pConnectFirstAndLast = true)
        {
            PositionNormalUV firstPNUV = pParameterizedLoopPoints[0];

            // The first point starts the set's limits if none exist yet, otherwise it widens them;
            // index 0 means the list must not be empty.
            if (!LoopSet.LimitSet)
            {
                LoopSet.SetLimit(firstPNUV);
            }
            else
            {
                LoopSet.UpdateBoundaries(firstPNUV, null, false);
            }

            // AddVertex returns the point's index in the set's list; segments store only that
            // index.
            int index = LoopSet.AddVertex(firstPNUV);

            // Segments is still empty here, so CreateNewSegment does no crossing check for the
            // first point.
            CreateNewSegment(firstPNUV, index);

            for (int i = 1; i < pParameterizedLoopPoints.Count; i++)
            {
                AddLoopVertex(pParameterizedLoopPoints[i]);
            }

            // The closing edge, from the last point back to the first, is checked like any other
            // edge, and a crossing found here is appended after the last segment. The check is
            // skipped if either end segment is degenerate.
            CrossingSegment crossing = null;

            if (Segments.Last.Value as DegenerateSegment == null
                && Segments.First.Value as DegenerateSegment == null
                && CheckForCrossing(Segments.Last.Value.Last.Value, Segments.First.Value.First.Value, out crossing))
            {
                AddCrossing(crossing);
                LoopSet.OutputCurrentState(this);
            }
            // Merging needs two distinct segments; with one segment, first and last are the same.
            if (pConnectFirstAndLast && Segments.Count > 1)
            {
                TryToConnectFirstAndLast();
            }
        }

        void ParameterizeLoopPoints(List<int> pLoopPoints, PositionNormalUV pPrevious)
        {
            // BeginParameterization is called on the Mesher before the first ConvertToUV.
            LoopSet.Mesher.BeginParameterization();
            PositionNormalUV firstPNUV = LoopSet.Mesher.ConvertToUV(pLoopPoints[0]);

            if (!LoopSet.LimitSet)
            {
                LoopSet.SetLimit(firstPNUV);
            }
            else
            {
                LoopSet.UpdateBoundaries(firstPNUV, pPrevious, true);
            }

            int index = LoopSet.AddVertex(firstPNUV);

            CreateNewSegment(firstPNUV, index);

            // The index overload passes the previous valid point to UpdateBoundaries; the state is
            // output after every point.
            for (int i = 1; i < pLoopPoints.Count; i++)
            {
                AddLoopVertex(pLoopPoints[i]);
                LoopSet.OutputCurrentState(this);
            }

            CrossingSegment crossing = null;

            if (Segments.Last.Value as DegenerateSegment == null
                && Segments.First.Value as DegenerateSegment == null
                && CheckForCrossing(Segments.Last.Value.Last.Value, Segments.First.Value.First.Value, out crossing))
            {
                AddCrossing(crossing);
                LoopSet.OutputCurrentState(this);
            }
            if (Segments.Count > 1)
            {
                TryToConnectFirstAndLast();
            }
        }

        /// <summary>
        /// The loop is closed, so the last segment runs on into the first. A branch folds one end
        /// into the other when both describe the same run. That holds for two U-isometric or two
        /// V-isometric segments with equal values, or an isometric segment and a one-point default
        /// segment lying on its value. Two default segments always merge. Other pairings are left
        /// as they are.
        /// </summary>
        void TryToConnectFirstAndLast()
        {
            ALoopSegment first = Segments.First.Value;
            ALoopSegment last = Segments.Last.Value;

            if (first as IsometricUSegment != null && last as IsometricUSegment != null)
            {
                IsometricUSegment firstUSegment = first as IsometricUSegment;
                IsometricUSegment lastUSegment = last as IsometricUSegment;
                if (LoopSet.DC.Equals(firstUSegment.Value, lastUSegment.Value))
                {
                    // The last segment absorbs the first, then the first node is dropped, so the
                    // merged run stays at the end of the list.
                    lastUSegment.AppendSegment(firstUSegment);
                    Segments.RemoveFirst();
                    LoopSet.OutputCurrentState(this);
                }

            }
            else if (first as IsometricVSegment != null && last as IsometricVSegment != null)
            {
                IsometricVSegment firstVSegment = first as IsometricVSegment;
                IsometricVSegment lastVSegment = last as IsometricVSegment;
                if (LoopSet.DC.Equals(firstVSegment.Value, lastVSegment.Value))
                {
                    lastVSegment.AppendSegment(firstVSegment);
                    Segments.RemoveFirst();
                    LoopSet.OutputCurrentState(this);
                }
            }
            else if (first as IsometricUSegment != null && last as DefaultSegment != null && last.Count == 1)
            {
                IsometricUSegment firstUSegment = first as IsometricUSegment;

                // The single point is folded in only if its U equals the isometric value within
                // the set's tolerance.
                if (LoopSet.DC.Equals(firstUSegment.Value, LoopSet.Points[last.Last.Value].UV.X))
                {
                    // Prepending keeps loop order, since the last point comes just before the
                    // first segment when the loop wraps.
                    firstUSegment.PrependSegment(last);
                    Segments.RemoveLast();
                    LoopSet.OutputCurrentState(this);
                }
            }
            else if (last as IsometricUSegment != null && first as DefaultSegment != null && first.Count == 1)
            {
                IsometricUSegment lastUSegment = last as IsometricUSegment;

                if (LoopSet.DC.Equals(lastUSegment.Value, LoopSet.Points[first.Last.Value].UV.X))
                {
                    lastUSegment.AppendSegment(first);
                    Segments.RemoveFirst();
                    LoopSet.OutputCurrentState(this);
                }
            }
            else if (first as IsometricVSegment != null && last as DefaultSegment != null && last.Count == 1)
            {
                IsometricVSegment firstVSegment = first as IsometricVSegment;

                if (LoopSet.DC.Equals(firstVSegment.Value, LoopSet.Points[last.Last.Value].UV.Y))
                {
                    firstVSegment.PrependSegment(last);
                    Segments.RemoveLast();
                    LoopSet.OutputCurrentState(this);
                }
            }
            else if (last as IsometricVSegment != null && first as DefaultSegment != null && first.Count == 1)
            {
                IsometricVSegment lastVSegment = last as IsometricVSegment;

                if (LoopSet.DC.Equals(lastVSegment.Value, LoopSet.Points[first.Last.Value].UV.Y))
                {
                    lastVSegment.AppendSegment(first);
                    Segments.RemoveFirst();
                    LoopSet.OutputCurrentState(this);
                }
            }
            else if (first as DefaultSegment != null && last as DefaultSegment != null)
            {
                // Two default ends are joined with no coordinate test.
                last.AppendSegment(first);
                Segments.RemoveFirst();
                LoopSet.OutputCurrentState(this);
            }
        }

        /// <summary>
        /// Starts at the first point of the first segment, so at least one segment is needed.
        /// </summary>
        internal LoopIterator GetIterator()
        {
            return new LoopIterator(Segments.First, Segments.First.Value.First);
        }

        /// <summary>
        /// Walks point nodes in loop order across segment borders. At the end or start of a
        /// segment's list it moves to the neighbouring segment through
        /// ParameterizedLoopSet.advanceNode or retreatNode and takes that segment's first or last
        /// node.
        /// </summary>
        internal class LoopIterator
        {
            private LinkedListNode<ALoopSegment> initialSegment;
            private LinkedListNode<ALoopSegment> currentSegment;
            private LinkedListNode<int> initialNode;
            private LinkedListNode<int> currentNode;
            ParameterizedLoop loop;

            public LoopIterator(LinkedListNode<ALoopSegment> pCurrentSegment, LinkedListNode<int> pCurrentNode)
            {
                this.initialNode = pCurrentNode;
                this.currentNode = pCurrentNode;
                this.initialSegment = pCurrentSegment;
                this.currentSegment = pCurrentSegment;
                // The loop whose Segments DeleteAndRetreat edits is taken from the starting
                // segment.
                this.loop = pCurrentSegment.Value.Loop;
            }

            public void Retreat()
            {
                if (currentNode.Previous == null)
                {
                    LinkedListNode<ALoopSegment> prev = ParameterizedLoopSet.retreatNode(currentSegment);
                    currentSegment = prev;
                    currentNode = prev.Value.Last;
                }
                else
                {
                    currentNode = currentNode.Previous;
                }
            }

            public void Advance()
            {
                if (currentNode.Next == null)
                {
                    LinkedListNode<ALoopSegment> next = ParameterizedLoopSet.advanceNode(currentSegment);
                    currentSegment = next;
                    currentNode = next.Value.First;
                }
                else
                {
                    currentNode = currentNode.Next;
                }
            }

            public LinkedListNode<int> Value
            {
                get { return currentNode; }
            }

            /// <summary>
            /// Peeks at the following point without moving the iterator.
            /// </summary>
            public LinkedListNode<int> Next
            {
                get
                {
                    if (currentNode.Next == null)
                    {
                        LinkedListNode<int> next = ParameterizedLoopSet.advanceNode(currentSegment).Value.First;
                        return next;
                    }
                    else
                    {
                        return currentNode.Next;
                    }
                }
            }

            public LinkedListNode<int> Previous
            {
                get
                {
                    if (currentNode.Previous == null)
                    {
                        LinkedListNode<int> prev = ParameterizedLoopSet.retreatNode(currentSegment).Value.Last;
                        return prev;
                    }
                    else
                    {
                        return currentNode.Previous;
                    }
                }
            }

            public LinkedListNode<ALoopSegment> CurrentSegment
            {
                get
                {
                    return currentSegment;
                }
            }

            /// <summary>
            /// Steps back, then removes the node that was current, leaving the iterator on the
            /// point before it. If the removed node opened its segment, Retreat moved into the
            /// previous segment. The segment after the current one is then the one that lost the
            /// node, and it is unlinked from the loop once empty.
            /// </summary>
            internal void DeleteAndRetreat()
            {
                this.Retreat();
                LinkedListNode<int> next = this.Next;
                next.List.Remove(next);
                if (ParameterizedLoopSet.advanceNode(currentSegment).Value.Count == 0)
                {
                    loop.Segments.Remove(ParameterizedLoopSet.advanceNode(currentSegment));
                }
            }
        }

        void AddLoopVertex(PositionNormalUV pPNUV)
        {
            ALoopSegment lastSegment = Segments.Last.Value;
            LoopIterator it = new LoopIterator(Segments.Last, lastSegment.Last);
            PositionNormalUV previous = LoopSet.Points[it.Value.Value];
            it.Retreat();

            // Steps back until previous has a valid parameterization; coming round to the last
            // point again ends the search.
            while (previous.HasInvalidParameterization() && it.Value != Segments.Last.Value.Last)
            {
                previous = LoopSet.Points[it.Value.Value];
                it.Retreat();
            }

            // A point from this overload widens the limits with no previous point (null, false).
            if (!LoopSet.LimitSet)
            {
                LoopSet.SetLimit(pPNUV);
            }
            else
            {
                LoopSet.UpdateBoundaries(pPNUV, null, false);
            }

            int index = LoopSet.AddVertex(pPNUV);

            // With an isometric last segment, the run continues if the new point matches previous
            // on that axis; otherwise a new segment starts. A degenerate last segment always ends.
            // Any other segment type takes the default path, which can start an isometric run.
            if (lastSegment as IsometricUSegment != null)
            {
                if (UsMatch(pPNUV, previous))
                {
                    AddVertexToCurrentIsometricSegment(pPNUV, index);
                }
                else
                {
                    CreateNewSegment(pPNUV, index);
                }
            }
            else if (lastSegment as IsometricVSegment != null)
            {
                if (VsMatch(pPNUV, previous))
                {
                    AddVertexToCurrentIsometricSegment(pPNUV, index);
                }
                else
                {
                    CreateNewSegment(pPNUV, index);
                }
            }
            else if (lastSegment as DegenerateSegment != null)
            {
                CreateNewSegment(pPNUV, index);
            }
            else
            {
                AddVertexToCurrentDefaultSegment(pPNUV, index);
            }

            LoopSet.OutputCurrentState(this);
        }

        /// <summary>
        /// Same flow as the PositionNormalUV overload, but the point is converted from a vertex
        /// index, and the valid previous point is passed to UpdateBoundaries with true.
        /// </summary>
        void AddLoopVertex(int pVec)
        {
            ALoopSegment lastSegment = Segments.Last.Value;
            LoopIterator it = new LoopIterator(Segments.Last, lastSegment.Last);
            PositionNormalUV previous = LoopSet.Points[it.Value.Value];
            it.Retreat();

            while (previous.HasInvalidParameterization() && it.Value != Segments.Last.Value.Last)
            {
                previous = LoopSet.Points[it.Value.Value];
                it.Retreat();
            }

            PositionNormalUV pPNUV = LoopSet.Mesher.ConvertToUV(pVec);

            if (!LoopSet.LimitSet)
            {
                LoopSet.SetLimit(pPNUV);
            }
            else
            {
                LoopSet.UpdateBoundaries(pPNUV, previous, true);
            }

            int index = LoopSet.AddVertex(pPNUV);

            // AddBoundaryUpdatedVertex chooses the segment, searching again for the previous valid
            // point now that the new one is stored.
            AddBoundaryUpdatedVertex(pPNUV, index);
        }
        /// <summary>
        /// Same segment choice as AddLoopVertex(PositionNormalUV), for a point already stored at
        /// pIndex; it outputs no state.
        /// </summary>
        void AddBoundaryUpdatedVertex(PositionNormalUV pnuv, int pIndex)
        {
            ALoopSegment lastSegment = Segments.Last.Value;
            LoopIterator it = new LoopIterator(Segments.Last, lastSegment.Last);
            PositionNormalUV previous = LoopSet.Points[it.Value.Value];
            it.Retreat();

            while (previous.HasInvalidParameterization() && it.Value != Segments.Last.Value.Last)
            {
                previous = LoopSet.Points[it.Value.Value];
                it.Retreat();
            }

            if (lastSegment as IsometricUSegment != null)
            {
                if (UsMatch(pnuv, previous))
                {
                    AddVertexToCurrentIsometricSegment(pnuv, pIndex);
                }
                else
                {
                    CreateNewSegment(pnuv, pIndex);
                }
            }
            else if (lastSegment as IsometricVSegment != null)
            {
                if (VsMatch(pnuv, previous))
                {
                    AddVertexToCurrentIsometricSegment(pnuv, pIndex);
                }
                else
                {
                    CreateNewSegment(pnuv, pIndex);
                }
            }
            else if (lastSegment as DegenerateSegment != null)
            {
                CreateNewSegment(pnuv, pIndex);
            }
            else
            {
                AddVertexToCurrentDefaultSegment(pnuv, pIndex);
            }
        }

        void CreateNewSegment(PositionNormalUV pnuv, int pIndex)
        {
            // The edge from the last stored point to the new one is checked first, so a crossing
            // segment sits between the old segment and the new one.
            if (Segments.Count > 0)
            {
                int previousvIndex = Segments.Last.Value.Last.Value;
                PositionNormalUV previous = LoopSet.Points[previousvIndex];
                CrossingSegment crossing = null;
                if (CheckForCrossing(previousvIndex, pIndex, out crossing))
                {
                    AddCrossing(crossing);
                }
            }

            // A point on a collapsed edge becomes its own degenerate segment; any other point
            // opens a default segment.
            if (LoopSet.Mesher.VertexIsOnCollapsedEdge(pnuv))
            {
                AddDegenerateSegment(new DegenerateSegment(pIndex, this));
            }
            else
            {
                Segments.AddLast(new DefaultSegment(pIndex, this));
            }
        }

        void AddVertexToCurrentIsometricSegment(PositionNormalUV pnuv, int pIndex)
        {
            // Points on a collapsed edge never join an isometric run.
            if (LoopSet.Mesher.VertexIsOnCollapsedEdge(pnuv))
            {
                AddDegenerateSegment(new DegenerateSegment(pIndex, this));
                return;
            }
            ALoopSegment segment = Segments.Last.Value;
            int previousvIndex = segment.Last.Value;
            PositionNormalUV previous = LoopSet.Points[previousvIndex];
            // The axis match was only within tolerance; the next branches set pnuv's U or V to the
            // segment's exact value before the edge is checked.
            if (segment as IsometricUSegment != null)
            {
                pnuv.UV.X = (segment as IsometricUSegment).Value; //Just to be sure
            }
            else if (segment as IsometricVSegment != null)
            {
                pnuv.UV.Y = (segment as IsometricVSegment).Value; //Just to be sure
            }
            CrossingSegment crossing = null;

            // On a crossing, the point opens a new default segment after the crossing instead of
            // joining the run.
            if (CheckForCrossing(previousvIndex, pIndex, out crossing))
            {
                AddCrossing(crossing);
                Segments.AddLast(new DefaultSegment(pIndex, this));
            }
            else
            {
                segment.AddVertex(pIndex, LoopSet.Points);
            }
        }


        void AddVertexToCurrentDefaultSegment(PositionNormalUV pnuv, int pIndex)
        {
            if (LoopSet.Mesher.VertexIsOnCollapsedEdge(pnuv))
            {
                AddDegenerateSegment(new DegenerateSegment(pIndex, this));
                return;
            }
            ALoopSegment segment = Segments.Last.Value;
            int previousvIndex = segment.Last.Value;
            PositionNormalUV previous = LoopSet.Points[previousvIndex];
            CrossingSegment crossing = null;

            if (CheckForCrossing(previousvIndex, pIndex, out crossing))
            {
                AddCrossing(crossing);
                Segments.AddLast(new DefaultSegment(pIndex, this));
            }
            else if (UsMatch(pnuv, previous))
            {
                // Two consecutive points with equal U move previous out of the default segment
                // into a new U-isometric segment with the new point. Default [a, b] with b.U = 0.3
                // and a new point c with U 0.3 gives default [a], then iso-U [b, c]. A segment
                // emptied this way is removed.
                segment.RemoveLast();
                if (segment.Count == 0)
                {
                    Segments.RemoveLast();
                }
                // The smaller U is stored, which matters when the two differ within tolerance or,
                // on a periodic axis, by one period.
                Segments.AddLast(new IsometricUSegment(previousvIndex, Math.Min(pnuv.UV.X, previous.UV.X), this));
                Segments.Last.Value.AddVertex(pIndex, LoopSet.Points);
            }
            else if (VsMatch(pnuv, previous))
            {
                segment.RemoveLast();
                if (segment.Count == 0)
                {
                    Segments.RemoveLast();
                }
                // As for U, using V.
                Segments.AddLast(new IsometricVSegment(previousvIndex, Math.Min(pnuv.UV.Y, previous.UV.Y), this));
                Segments.Last.Value.AddVertex(pIndex, LoopSet.Points);
            }
            else
            {
                segment.AddVertex(pIndex, LoopSet.Points);
            }
        }

        /// <summary>
        /// Appended first so that Segments.Last is the new node when it is registered with the set
        /// and passed to the Mesher.
        /// </summary>
        void AddDegenerateSegment(DegenerateSegment pSegment)
        {
            Segments.AddLast(pSegment);
            LoopSet.DegenerateSegments.Add(Segments.Last);
            LoopSet.Mesher.PreProcessDegenerateSegment(Segments.Last);
        }

        void AddCrossing(CrossingSegment pCrossing)
        {
            // The list node is recorded in U_Crossings or V_Crossings by type; a crossing of any
            // other type is only appended.
            Segments.AddLast(pCrossing);
            if (pCrossing.Type == CrossingSegment.CrossingType.U_Crossing)
            {
                LoopSet.U_Crossings.Add(Segments.Last);
            }
            else if (pCrossing.Type == CrossingSegment.CrossingType.V_Crossing)
            {
                LoopSet.V_Crossings.Add(Segments.Last);
            }
        }

        /// <summary>
        /// On a periodic axis, a step longer than half the period counts as a crossing. With
        /// LengthU 1, U going from 0.95 to 0.05 differs by 0.9 &gt; 0.5. U is tested before V and
        /// one CrossingSegment at most is made, receiving the second index before the first.
        /// </summary>
        bool CheckForCrossing(int pFirstIndex, int pSecondIndex, out CrossingSegment pSegment)
        {
            PositionNormalUV firstPNUV = LoopSet.Points[pFirstIndex];
            PositionNormalUV secondPNUV = LoopSet.Points[pSecondIndex];
            pSegment = null;

            if (LoopSet.Mesher.UIsPeriodic && Math.Abs(secondPNUV.UV.X - firstPNUV.UV.X) > (LoopSet.Mesher.LengthU / 2))
            {
                pSegment = new CrossingSegment(pSecondIndex, pFirstIndex, this);
                return true;
            }
            if (LoopSet.Mesher.VIsPeriodic && Math.Abs(secondPNUV.UV.Y - firstPNUV.UV.Y) > (LoopSet.Mesher.LengthV / 2))
            {
                pSegment = new CrossingSegment(pSecondIndex, pFirstIndex, this);
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when the U values are equal within the set's tolerance or, on a periodic U axis,
        /// one period apart: with LengthU 1, 0.2 matches 1.2.
        /// </summary>
        bool UsMatch(PositionNormalUV pnuv, PositionNormalUV other)
        {
            return (LoopSet.DC.Equals(pnuv.UV.X, other.UV.X)
                || (LoopSet.Mesher.UIsPeriodic
                    && (LoopSet.DC.Equals(pnuv.UV.X, other.UV.X + LoopSet.Mesher.LengthU) || LoopSet.DC.Equals(pnuv.UV.X, other.UV.X - LoopSet.Mesher.LengthU))));
        }

        /// <summary>
        /// Same test on V, using LengthV.
        /// </summary>
        bool VsMatch(PositionNormalUV pnuv, PositionNormalUV other)
        {
            return (LoopSet.DC.Equals(pnuv.UV.Y, other.UV.Y)
                || (LoopSet.Mesher.VIsPeriodic
                    && (LoopSet.DC.Equals(pnuv.UV.Y, other.UV.Y + LoopSet.Mesher.LengthV) || LoopSet.DC.Equals(pnuv.UV.Y, other.UV.Y - LoopSet.Mesher.LengthV))));
        }

        /// <summary>
        /// Picks the lowest-Y point, rightmost among equal Y, and reports counter-clockwise when
        /// its previous point, itself and its next point turn left. For the square
        /// (0,0),(1,0),(1,1),(0,1) it picks (1,0). Previous (0,0) and next (1,1) give cross 1 &gt;
        /// 0, so true.
        /// </summary>
        internal bool IsCCW()
        {
            LoopIterator it = new LoopIterator(this.Segments.First, this.Segments.First.Value.First);
            LinkedListNode<ALoopSegment> rightmostPoint = this.Segments.First;
            LinkedListNode<int> rightmostNode = it.Value;
            BBVector2 rightmostBBV2 = LoopSet.Points[rightmostNode.Value].UV;
            it.Advance();
            // Ends when the iterator comes back to the first point; each node is paired with its
            // segment so the second iterator can start there.
            while (it.Value != this.Segments.First.Value.First)
            {
                LinkedListNode<int> node = it.Value;
                LinkedListNode<ALoopSegment> segment = it.CurrentSegment;
                it.Advance();
                BBVector2 nodeUV = LoopSet.Points[node.Value].UV;
                // A point replaces the pick unless its Y is higher, or its Y is equal within
                // tolerance and its X smaller; exact ties move the pick to the later point.
                if (!(nodeUV.Y > rightmostBBV2.Y) && !(LoopSet.DC.Equals(nodeUV.Y, rightmostBBV2.Y) && nodeUV.X < rightmostBBV2.X))
                {
                    rightmostNode = node;
                    rightmostBBV2 = nodeUV;
                    rightmostPoint = segment;
                }
            }
            it = new LoopIterator(rightmostPoint, rightmostNode);
            it.Retreat();
            int first = it.Value.Value;
            it.Advance();
            int center = it.Value.Value;
            it.Advance();
            int last = it.Value.Value;

            return IsToLeft(LoopSet.Points[first].UV, LoopSet.Points[center].UV, LoopSet.Points[last].UV);
        }

        /// <summary>
        /// The cross product must exceed 1e-9, so collinear or nearly collinear triples do not
        /// count as left and IsCCW returns false for them.
        /// </summary>
        bool IsToLeft(BBVector2 pStart, BBVector2 pEnd, BBVector2 pTest)
        {
            return BBVector2.Cross(pEnd - pStart, pTest - pStart) > 1e-9;
        }

        /// <summary>
        /// Reverses every segment's points and the segment order. From [A, B, C], C stays, then B
        /// and then A move to the end, giving [C, B, A]. The same list nodes are moved, so nodes
        /// the set keeps in its crossing and degenerate lists stay in Segments.
        /// </summary>
        internal void Reverse()
        {
            LinkedListNode<ALoopSegment> node = this.Segments.Last;
            node.Value.Reverse();
            node = node.Previous;
            while (node != null)
            {
                // Previous is read before Remove, which detaches the node from the list.
                LinkedListNode<ALoopSegment> prev = node.Previous;
                node.Value.Reverse();
                this.Segments.Remove(node);
                this.Segments.AddLast(node);
                node = prev;
            }
        }
    }
}
