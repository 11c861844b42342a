/*
 * Holds boundary loops in a surface's UV parameter space together with the vertex list whose
 * indices they hold, and rewrites those loops for a MeshBuilder. Initialize builds the loops,
 * fixes the U and V windows if they are not fixed yet, then hands degenerate segments to the
 * mesher. On periodic directions, UpdateBoundaryU and UpdateBoundaryV unwrap each point against
 * the one before it and widen the window around it. ConnectAcrossPeriodicEdge pairs the seam
 * crossings listed in U_Crossings and V_Crossings and either joins each pair with new edges or
 * closes a crossing along a window limit. Return then merges points with equal UV, drops repeated
 * and doubled-back points, and emits index loops.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Mirilix.NORTEVEX.Meshing.ParameterizedLoops
{
    /// <summary>
    /// Owns Points, the shared vertex store: segments hold indices into it, and corner points
    /// created by the connect methods are appended to it, so existing indices stay valid until
    /// Return hands the list out.
    /// </summary>
    public class ParameterizedLoopSet
    {
        public List<PositionNormalUV> Points { get; private set; }

        public MeshBuilder Mesher { get; private set; }

        /// <summary>
        /// Replaced whole by each Initialize call; connectAcrossU removes a merged loop from it and
        /// appends any split-off loop.
        /// </summary>
        public LinkedList<ParameterizedLoop> Loops { get; private set; }

        /// <summary>
        /// Window of U that the loops occupy. On a periodic U, SetLimit starts it as a single value
        /// and UpdateBoundaryU widens it until FinalizeLimitU runs; on a non-periodic U, SetLimit
        /// takes it from the mesher.
        /// </summary>
        public double LowerLimitU;
        public double UpperLimitU;

        public double LowerLimitV;
        public double UpperLimitV;

        /// <summary>
        /// Becomes true only in SetLimit, and only for a point with a valid parameterization.
        /// </summary>
        public bool LimitSet { get; private set; }

        /// <summary>
        /// Once true, UpdateBoundaryU still shifts points into the window but no longer widens it.
        /// </summary>
        public bool LimitUFinalized { get; private set; }

        public bool LimitVFinalized { get; private set; }

        /// <summary>
        /// Nodes of crossing segments inside the loops' own lists; ConnectAcrossPeriodicEdge sorts
        /// this list in place and casts each value to CrossingSegment.
        /// </summary>
        public List<LinkedListNode<ALoopSegment>> U_Crossings { get; private set; }

        public List<LinkedListNode<ALoopSegment>> V_Crossings { get; private set; }

        /// <summary>
        /// Handed to the mesher one at a time at the end of Initialize, after both windows are
        /// final.
        /// </summary>
        public List<LinkedListNode<ALoopSegment>> DegenerateSegments { get; private set; }

        /// <summary>
        /// Bounding box of every point passed to AddVertex, kept apart from the limit windows; the
        /// extreme start values let the first vertex set both bounds.
        /// </summary>
        public double MinU;
        public double MaxU;

        public double MinV;
        public double MaxV;

        /// <summary>
        /// Tolerance comparer for the near-equal tests in the boundary updates and in point
        /// removal.
        /// </summary>
        public DoubleComparer DC = new DoubleComparer();

        public ParameterizedLoopSet(MeshBuilder pMesher)
        {
            this.Points = new List<PositionNormalUV>();
            this.Mesher = pMesher;

            this.LimitSet = false;
            this.LimitUFinalized = false;
            this.LimitVFinalized = false;

            this.U_Crossings = new List<LinkedListNode<ALoopSegment>>();
            this.V_Crossings = new List<LinkedListNode<ALoopSegment>>();
            this.DegenerateSegments = new List<LinkedListNode<ALoopSegment>>();

            this.MinU = Double.MaxValue;
            this.MaxU = Double.MinValue;

            this.MinV = Double.MaxValue;
            this.MaxV = Double.MinValue;
        }

        /// <summary>
        /// Each list becomes a loop built from UV points, and pLoops[0] is added the same way as
        /// the rest. A window is finalized here only if it was not finalized before; degenerate
        /// segments are meshed last, so they see the final limits.
        /// </summary>
        internal void Initialize(List<List<PositionNormalUV>> pLoops)
        {
            this.Loops = new LinkedList<ParameterizedLoop>();
            this.Loops.AddLast(new ParameterizedLoop(this, pLoops[0], true));
            for (int i = 1; i < pLoops.Count; i++)
                this.Loops.AddLast(new ParameterizedLoop(this, pLoops[i], true));

            if (!this.LimitUFinalized)
                this.FinalizeLimitU();
            if (!this.LimitVFinalized)
                this.FinalizeLimitV();

            this.Mesh_DegenerateSegments();
        }

        /// <summary>
        /// Index-list variant: each loop after the first also receives the point at the last index
        /// of the previous loop's last segment. An empty pLoops leaves Loops empty but still
        /// finalizes the windows and meshes degenerate segments.
        /// </summary>
        public void Initialize(List<List<int>> pLoops)
        {
            this.Loops = new LinkedList<ParameterizedLoop>();
            if (pLoops.Count > 0)
            {
                this.Loops.AddLast(new ParameterizedLoop(this, pLoops[0]));

                for (int i = 1; i < pLoops.Count; i++)
                    this.Loops.AddLast(new ParameterizedLoop(this, pLoops[i], this.Points[this.Loops.Last.Value.Segments.Last.Value.Last.Value]));
            }

            if (!this.LimitUFinalized)
                this.FinalizeLimitU();
            if (!this.LimitVFinalized)
                this.FinalizeLimitV();

            this.Mesh_DegenerateSegments();
        }

        /// <summary>
        /// On a periodic U, distance is the part of one period the window does not cover yet;
        /// splitting it evenly makes the span exactly LengthU. A window already one period or wider
        /// is left unchanged, and a non-periodic U only gets the flag.
        /// </summary>
        public void FinalizeLimitU()
        {
            if (this.Mesher.UIsPeriodic)
            {
                // E.g. Lower 1, Upper 5, LengthU 6.28: distance is 2.28, so the window becomes
                // -0.14 to 6.14.
                double distance = this.LowerLimitU + this.Mesher.LengthU - this.UpperLimitU;

                if (distance > 0)
                {
                    this.LowerLimitU -= distance / 2;
                    this.UpperLimitU += distance / 2;
                }
            }
            this.LimitUFinalized = true;
        }

        /// <summary>
        /// Same rule as FinalizeLimitU, applied to V with LengthV.
        /// </summary>
        public void FinalizeLimitV()
        {
            if (this.Mesher.VIsPeriodic)
            {
                double distance = this.LowerLimitV + this.Mesher.LengthV - this.UpperLimitV;

                if (distance > 0)
                {
                    this.LowerLimitV -= distance / 2;
                    this.UpperLimitV += distance / 2;
                }
            }
            this.LimitVFinalized = true;
        }

        /// <summary>
        /// A periodic direction collapses to a zero-width window at this point's coordinate, which
        /// UpdateBoundaryU/V then widen. A non-periodic direction takes the mesher's minimum as its
        /// lower bound and its length as its upper bound. A point with an invalid parameterization
        /// changes nothing, not even LimitSet.
        /// </summary>
        public void SetLimit(PositionNormalUV pnuv)
        {
            if (pnuv.HasInvalidParameterization())
            {
                return;
            }

            if (this.Mesher.UIsPeriodic)
            {
                this.LowerLimitU = pnuv.UV.X;
                this.UpperLimitU = pnuv.UV.X;
            }
            else
            {
                this.LowerLimitU = this.Mesher.UnperiodicMinU;
                this.UpperLimitU = this.Mesher.LengthU;
            }

            if (this.Mesher.VIsPeriodic)
            {
                this.LowerLimitV = pnuv.UV.Y;
                this.UpperLimitV = pnuv.UV.Y;
            }
            else
            {
                this.LowerLimitV = this.Mesher.UnperiodicMinV;
                this.UpperLimitV = this.Mesher.LengthV;
            }

            this.LimitSet = true;
        }

        /// <summary>
        /// Returns the new point's index in Points, which is the count before the append. The
        /// mesher is told about each vertex as it is added.
        /// </summary>
        public int AddVertex(PositionNormalUV pnuv)
        {
            if (pnuv.UV.X < this.MinU)
                this.MinU = pnuv.UV.X;
            if (pnuv.UV.X > this.MaxU)
                this.MaxU = pnuv.UV.X;

            if (pnuv.UV.Y < this.MinV)
                this.MinV = pnuv.UV.Y;
            if (pnuv.UV.Y > this.MaxV)
                this.MaxV = pnuv.UV.Y;

            int ret = this.Points.Count;

            this.Points.Add(pnuv);
            this.Mesher.VertexAdded(pnuv);

            return ret;
        }

        /// <summary>
        /// Dispatches only to the periodic directions, so here a non-periodic coordinate is never
        /// shifted and never widens a window.
        /// </summary>
        public void UpdateBoundaries(PositionNormalUV pnuv, PositionNormalUV pPrevious, bool pAllowUVModification = true)
        {
            if (this.Mesher.UIsPeriodic)
                this.UpdateBoundaryU(pnuv, pPrevious);
            if(this.Mesher.VIsPeriodic)
                this.UpdateBoundaryV(pnuv, pPrevious);
        }

        /// <summary>
        /// Changes pnuv.UV.X in place. First it unwraps X against the previous point: a jump of
        /// more than half a period is undone by one period toward that point. Then at most one more
        /// period shift pulls X toward the range between UpperLimitU - LengthU and LowerLimitU +
        /// LengthU.
        /// </summary>
        public void UpdateBoundaryU(PositionNormalUV pnuv, PositionNormalUV pPrevious, bool pAllowUVModification = true)
        {
            if (pnuv.HasInvalidParameterization())
            {
                return;
            }

            if (pAllowUVModification)
            {
                if (pPrevious != null)
                {
                    // E.g. LengthU 6.28, previous X 6.2, new X 0.1: the difference 6.1 exceeds
                    // 3.14, so X becomes 6.38 and the path continues past the seam. A point passed
                    // as its own predecessor gives a difference of zero and no shift.
                    if (pPrevious.UV.X - pnuv.UV.X < -this.Mesher.LengthU / 2)
                        pnuv.UV.X -= this.Mesher.LengthU;
                    else if (pPrevious.UV.X - pnuv.UV.X > this.Mesher.LengthU / 2)
                        pnuv.UV.X += this.Mesher.LengthU;
                }

                // The two tests exclude each other; with a zero-width seed window s, they keep X
                // within one period of s.
                if (pnuv.UV.X > this.LowerLimitU + this.Mesher.LengthU)
                {
                    pnuv.UV.X -= this.Mesher.LengthU;
                }
                else if (pnuv.UV.X < this.UpperLimitU - this.Mesher.LengthU)
                {
                    pnuv.UV.X += this.Mesher.LengthU;
                }
            }

            // Widening keeps the window no wider than one period. The lower bound moves down only
            // while X is no more than LengthU below UpperLimitU, with equality judged by DC, and
            // the upper bound moves up only under the mirrored rule.
            if (!this.LimitUFinalized)
            {
                if (pnuv.UV.X < this.LowerLimitU)
                {
                    if (pnuv.UV.X > this.UpperLimitU - this.Mesher.LengthU || (this.DC.Equals(pnuv.UV.X, this.UpperLimitU - this.Mesher.LengthU)))
                        this.LowerLimitU = pnuv.UV.X;
                }

                if (pnuv.UV.X > this.UpperLimitU)
                {
                    if (pnuv.UV.X < this.LowerLimitU + this.Mesher.LengthU || (this.DC.Equals(pnuv.UV.X, this.LowerLimitU + this.Mesher.LengthU)))
                        this.UpperLimitU = pnuv.UV.X;
                }
            }
        }

        /// <summary>
        /// Same unwrapping, shifting and widening as UpdateBoundaryU, applied to V with LengthV and
        /// the V limits.
        /// </summary>
        public void UpdateBoundaryV(PositionNormalUV pnuv, PositionNormalUV pPrevious, bool pAllowUVModification = true)
        {
            if (pnuv.HasInvalidParameterization())
            {
                return;
            }

            if (pAllowUVModification)
            {
                if (pPrevious != null)
                {
                    if (pPrevious.UV.Y - pnuv.UV.Y < -this.Mesher.LengthV / 2)
                        pnuv.UV.Y -= this.Mesher.LengthV;
                    else if (pPrevious.UV.Y - pnuv.UV.Y > this.Mesher.LengthV / 2)
                        pnuv.UV.Y += this.Mesher.LengthV;
                }

                if (pnuv.UV.Y > this.LowerLimitV + this.Mesher.LengthV)
                {
                    pnuv.UV.Y -= this.Mesher.LengthV;
                }
                else if (pnuv.UV.Y < this.UpperLimitV - this.Mesher.LengthV)
                {
                    pnuv.UV.Y += this.Mesher.LengthV;
                }
            }

            if (!this.LimitVFinalized)
            {
                if (pnuv.UV.Y < this.LowerLimitV)
                {
                    if (pnuv.UV.Y > this.UpperLimitV - this.Mesher.LengthV || (this.DC.Equals(pnuv.UV.Y, this.UpperLimitV - this.Mesher.LengthV)))
                        this.LowerLimitV = pnuv.UV.Y;
                }

                if (pnuv.UV.Y > this.UpperLimitV)
                {
                    if (pnuv.UV.Y < this.LowerLimitV + this.Mesher.LengthV || (this.DC.Equals(pnuv.UV.Y, this.LowerLimitV + this.Mesher.LengthV)))
                        this.UpperLimitV = pnuv.UV.Y;
                }
            }
        }

        /// <summary>
        /// Maps the 3D points to UV through the mesher, after BeginParameterization, and keeps
        /// their order, because with pLimitToBoundaries each point is unwrapped against the one
        /// before it. The offset is added after the boundary update, so the window grows from the
        /// values before the offset. The result matches pPoints one to one.
        /// </summary>
        public List<PositionNormalUV> ConvertPoints(List<BBVector3> pPoints, bool pLimitToBoundaries, BBVector2 pUVOffset)
        {
            List<PositionNormalUV> ret = new List<PositionNormalUV>(pPoints.Count);

            Mesher.BeginParameterization();

            PositionNormalUV p = Mesher.ConvertToUV(pPoints[0]);
            // The first point is its own predecessor, so only the window shift and the widening
            // act on it.
            if (pLimitToBoundaries)
                UpdateBoundaries(p, p);
            p.UV += pUVOffset;
            ret.Add(p);

            for (int i = 1; i < pPoints.Count; i++)
            {
                PositionNormalUV pnuv = Mesher.ConvertToUV(pPoints[i]);
                if (pLimitToBoundaries)
                    UpdateBoundaries(pnuv, p);
                pnuv.UV += pUVOffset;
                ret.Add(pnuv);

                p = pnuv;
            }

            return ret;
        }

        private void Mesh_DegenerateSegments()
        {
            foreach (var item in this.DegenerateSegments)
            {
                Mesher.ProcessDegenerateSegment(item);
            }
        }

        /// <summary>
        /// Handles each periodic direction on its own. Crossings are sorted in place along the seam
        /// and then walked in order. A crossing whose start lies in one half of the window, chosen
        /// by MaterialToLeft, is closed alone along a limit; a last unpaired crossing is closed
        /// along the other limit. Any other crossing is paired with the next one, which is then
        /// skipped.
        /// </summary>
        public void ConnectAcrossPeriodicEdge()
        {
            if (this.Mesher.UIsPeriodic)
            {
                List<LinkedListNode<ALoopSegment>> sortedU_Crossing = this.U_Crossings;
                sortedU_Crossing.Sort(new IncreasingPhiSorter(this.Points));

                // E.g. sorted crossings A, B, C where only A starts in the lone half: A is closed
                // at the lower limit, then B and C go to connectAcrossU, and i steps past C. The
                // partner's own half is not tested.
                for (int i = 0; i < sortedU_Crossing.Count; ++i)
                {
                    CrossingSegment cs = sortedU_Crossing[i].Value as CrossingSegment;
                    var p = this.Points[cs.First.Value];

                    // The midpoint is LowerLimitU + LengthU / 2. With material on the left, a
                    // start below it goes to the lower limit; otherwise a start above it does.
                    if ((Mesher.MaterialToLeft && p.UV.X < LowerLimitU + Mesher.LengthU / 2) ||
                        (!Mesher.MaterialToLeft && p.UV.X > LowerLimitU + Mesher.LengthU / 2))
                    {
                        this.connectAtVLimit_Lower(sortedU_Crossing[i]);
                        continue;
                    }

                    if (i == sortedU_Crossing.Count - 1)
                    {
                        this.connectAtVLimit_Upper(sortedU_Crossing[i]);
                        continue;
                    }

                    this.connectAcrossU(sortedU_Crossing[i], sortedU_Crossing[i + 1], true);
                    ++i;
                }
            }
            if (this.Mesher.VIsPeriodic)
            {
                // The V seam mirrors the U case, sorted by U, with the half test reversed: with
                // material on the left, starts above the V midpoint go to the lower limit.
                List<LinkedListNode<ALoopSegment>> sortedV_Crossings = this.V_Crossings;
                sortedV_Crossings.Sort(new IncreasingThetaSorter(this.Points));

                for (int i = 0; i < sortedV_Crossings.Count; ++i)
                {
                    CrossingSegment cs = sortedV_Crossings[i].Value as CrossingSegment;
                    var p = this.Points[cs.First.Value];

                    if ((Mesher.MaterialToLeft && p.UV.Y > LowerLimitV + Mesher.LengthV / 2) ||
                        (!Mesher.MaterialToLeft && p.UV.Y < LowerLimitV + Mesher.LengthV / 2))
                    {
                        this.connectAtULimit_Lower(sortedV_Crossings[i]);
                        continue;
                    }

                    if (i == sortedV_Crossings.Count - 1)
                    {
                        this.connectAtULimit_Upper(sortedV_Crossings[i]);
                        continue;
                    }

                    // Passing false makes connectAcrossU fill its new edges along U and look for
                    // IsometricVSegment.
                    this.connectAcrossU(sortedV_Crossings[i], sortedV_Crossings[i + 1], false);
                    ++i;
                }
            }
        }

        /// <summary>
        /// Each crossing runs from First to Last across the seam. The new edges join the first
        /// crossing's start to the second crossing's end, and the second crossing's start to the
        /// first crossing's end, in place of both crossings. Crossings in different loops merge
        /// those loops into one. Crossings in the same loop either have an isometric segment
        /// between them moved or split the loop in two.
        /// </summary>
        private void connectAcrossU(LinkedListNode<ALoopSegment> pFirstCrossingNode, LinkedListNode<ALoopSegment> pLastCrossingNode, bool pCreateAlomgV)
        {
            CrossingSegment firstCrossing = pFirstCrossingNode.Value as CrossingSegment;
            CrossingSegment lastCrossing = pLastCrossingNode.Value as CrossingSegment;

            int firstPoint = firstCrossing.First.Value;
            int secondPoint = lastCrossing.Last.Value;

            int thirdPoint = lastCrossing.First.Value;
            int fourthPoint = firstCrossing.Last.Value;

            // Different lists mean different loops: the second loop's segments are spliced into
            // the first, and the second loop is removed from Loops.
            if (pFirstCrossingNode.List != pLastCrossingNode.List)
            {
                ParameterizedLoop startLoop = pFirstCrossingNode.Value.Loop;

                var firstEdge = new EdgeSegment(firstPoint, secondPoint, startLoop);

                if (pCreateAlomgV)
                    Mesher.FillEdge_AlongV(firstEdge, true);
                else
                    Mesher.FillEdge_AlongU(firstEdge, true);
                startLoop.Segments.AddAfter(pFirstCrossingNode, firstEdge);

                // firstEdge was just added after the first crossing, so this is firstEdge's node;
                // it serves as the insertion cursor once the crossing is removed.
                var retreatingFromSecondOfFirst = ParameterizedLoopSet.advanceNode(pFirstCrossingNode);

                startLoop.Segments.Remove(pFirstCrossingNode);

                var secondSegmentsLoopNode = ParameterizedLoopSet.advanceNode(pLastCrossingNode);
                // Walks the second loop once around, starting just after its crossing, and moves
                // each node behind the cursor in order with its Loop reassigned; the crossing node
                // stays in the dropped list. E.g. a second loop X, C2, Y, Z yields firstEdge, Y,
                // Z, X, then lastEdge.
                while (secondSegmentsLoopNode != pLastCrossingNode)
                {
                    var tempStorage = secondSegmentsLoopNode;
                    // The next node is read before the move, because Remove detaches tempStorage
                    // from its list.
                    secondSegmentsLoopNode = ParameterizedLoopSet.advanceNode(secondSegmentsLoopNode);
                    tempStorage.Value.Loop = startLoop;
                    pLastCrossingNode.List.Remove(tempStorage);
                    startLoop.Segments.AddAfter(retreatingFromSecondOfFirst, tempStorage);
                    retreatingFromSecondOfFirst = retreatingFromSecondOfFirst.Next;
                }

                this.Loops.Remove(pLastCrossingNode.Value.Loop);

                var lastEdge = new EdgeSegment(thirdPoint, fourthPoint, startLoop);

                if (pCreateAlomgV)
                    Mesher.FillEdge_AlongV(lastEdge, false);
                else
                    Mesher.FillEdge_AlongU(lastEdge, false);
                startLoop.Segments.AddAfter(retreatingFromSecondOfFirst, lastEdge);
            }
            else
            {
                ParameterizedLoop startLoop = pFirstCrossingNode.Value.Loop;
                if (pCreateAlomgV)
                {
                    // Shortcut: if the only segment between the two crossings is an
                    // IsometricUSegment, it is moved to one end of the U window and both crossings
                    // are dropped, with no new edge. In this order it moves to LowerLimitU +
                    // LengthU when material is on the left; in the reverse order it moves to
                    // LowerLimitU.
                    var node2 = ParameterizedLoopSet.advanceNode(pFirstCrossingNode);
                    if (node2.Value is IsometricUSegment && ParameterizedLoopSet.advanceNode(node2) == pLastCrossingNode)
                    {
                        var usegment = node2.Value as IsometricUSegment;
                        usegment.MoveTo(Mesher.MaterialToLeft ? LowerLimitU + Mesher.LengthU : LowerLimitU);
                        startLoop.Segments.Remove(pFirstCrossingNode);
                        startLoop.Segments.Remove(pLastCrossingNode);
                    }
                    else
                    {
                        node2 = ParameterizedLoopSet.advanceNode(pLastCrossingNode);
                        if (node2.Value is IsometricUSegment && ParameterizedLoopSet.advanceNode(node2) == pFirstCrossingNode)
                        {
                            var usegment = node2.Value as IsometricUSegment;
                            usegment.MoveTo(Mesher.MaterialToLeft ? LowerLimitU : LowerLimitU + Mesher.LengthU);
                            startLoop.Segments.Remove(pFirstCrossingNode);
                            startLoop.Segments.Remove(pLastCrossingNode);
                        }
                        else
                            createNewEdge();
                    }
                }
                else
                {
                    // Same shortcut on the V seam with IsometricVSegment, but with material on the
                    // left the forward case moves to LowerLimitV and the reverse case to
                    // LowerLimitV + LengthV.
                    var node2 = ParameterizedLoopSet.advanceNode(pFirstCrossingNode);
                    if (node2.Value is IsometricVSegment && ParameterizedLoopSet.advanceNode(node2) == pLastCrossingNode)
                    {
                        var vsegment = node2.Value as IsometricVSegment;
                        vsegment.MoveTo(Mesher.MaterialToLeft ? LowerLimitV : LowerLimitV + Mesher.LengthV);
                        startLoop.Segments.Remove(pFirstCrossingNode);
                        startLoop.Segments.Remove(pLastCrossingNode);
                    }
                    else
                    {
                        node2 = ParameterizedLoopSet.advanceNode(pLastCrossingNode);
                        if (node2.Value is IsometricVSegment && ParameterizedLoopSet.advanceNode(node2) == pFirstCrossingNode)
                        {
                            var vsegment = node2.Value as IsometricVSegment;
                            vsegment.MoveTo(Mesher.MaterialToLeft ? LowerLimitV + Mesher.LengthV : LowerLimitV);
                            startLoop.Segments.Remove(pFirstCrossingNode);
                            startLoop.Segments.Remove(pLastCrossingNode);
                        }
                        else
                            createNewEdge();
                    }
                }

                // Splits the loop. Segments from after firstEdge up to the second crossing move,
                // in order, into a new loop that is appended to Loops and closed by lastEdge. The
                // old loop keeps firstEdge followed by what came after the second crossing. The
                // four point indices and startLoop come from the enclosing method.
                void createNewEdge()
                {
                    var firstEdge = new EdgeSegment(firstPoint, secondPoint, startLoop);

                    if (pCreateAlomgV)
                        Mesher.FillEdge_AlongV(firstEdge, true);
                    else
                        Mesher.FillEdge_AlongU(firstEdge, true);

                    var firstEdgeNode = startLoop.Segments.AddAfter(pFirstCrossingNode, firstEdge);

                    ParameterizedLoop newLoop = new ParameterizedLoop(this);

                    var currentNode = ParameterizedLoopSet.advanceNode(firstEdgeNode);
                    while (currentNode != pLastCrossingNode)
                    {
                        var tempStorage = currentNode;
                        currentNode = ParameterizedLoopSet.advanceNode(currentNode);
                        tempStorage.Value.Loop = newLoop;
                        startLoop.Segments.Remove(tempStorage);
                        newLoop.Segments.AddLast(tempStorage);
                    }

                    this.Loops.AddLast(newLoop);

                    startLoop.Segments.Remove(pFirstCrossingNode);
                    startLoop.Segments.Remove(pLastCrossingNode);

                    var lastEdge = new EdgeSegment(thirdPoint, fourthPoint, newLoop);

                    if (pCreateAlomgV)
                        Mesher.FillEdge_AlongV(lastEdge, false);
                    else
                        Mesher.FillEdge_AlongU(lastEdge, false);

                    newLoop.Segments.AddLast(lastEdge);
                }
            }
        }

        /// <summary>
        /// Corners lie on U = LowerLimitU, at V = LowerLimitV and at V = LowerLimitV + LengthV;
        /// MaterialToLeft only swaps which corner comes first.
        /// </summary>
        private void connectAtULimit_Lower(LinkedListNode<ALoopSegment> pULimitNode)
        {
            if (Mesher.MaterialToLeft)
            {
                this.connectAtULimit(pULimitNode, new BBVector2(LowerLimitU, LowerLimitV + Mesher.LengthV), new BBVector2(LowerLimitU, LowerLimitV), true);
            }
            else
            {
                this.connectAtULimit(pULimitNode, new BBVector2(LowerLimitU, LowerLimitV), new BBVector2(LowerLimitU, LowerLimitV + Mesher.LengthV), true);
            }
        }

        /// <summary>
        /// Like the lower variant, but on U = LowerLimitU + LengthU, with the opposite order for
        /// each MaterialToLeft value and pForV false.
        /// </summary>
        private void connectAtULimit_Upper(LinkedListNode<ALoopSegment> pULimitNode)
        {
            if (Mesher.MaterialToLeft)
            {
                this.connectAtULimit(pULimitNode, new BBVector2(LowerLimitU + Mesher.LengthU, LowerLimitV), new BBVector2(LowerLimitU + Mesher.LengthU, LowerLimitV + Mesher.LengthV), false);
            }
            else
            {
                this.connectAtULimit(pULimitNode, new BBVector2(LowerLimitU + Mesher.LengthU, LowerLimitV + Mesher.LengthV), new BBVector2(LowerLimitU + Mesher.LengthU, LowerLimitV), false);
            }
        }

        /// <summary>
        /// Corners lie on V = LowerLimitV, at U = LowerLimitU and at U = LowerLimitU + LengthU;
        /// with material on the left, the detour runs in increasing U.
        /// </summary>
        private void connectAtVLimit_Lower(LinkedListNode<ALoopSegment> pVLimitNode)
        {
            if (Mesher.MaterialToLeft)
            {
                this.connectAtVLimit(pVLimitNode, new BBVector2(LowerLimitU, LowerLimitV), new BBVector2(LowerLimitU + Mesher.LengthU, LowerLimitV), true);
            }
            else
            {
                this.connectAtVLimit(pVLimitNode, new BBVector2(LowerLimitU + Mesher.LengthU, LowerLimitV), new BBVector2(LowerLimitU, LowerLimitV), true);
            }
        }

        /// <summary>
        /// Corners lie on V = LowerLimitV + LengthV, in the reverse order of the lower variant for
        /// the same MaterialToLeft.
        /// </summary>
        private void connectAtVLimit_Upper(LinkedListNode<ALoopSegment> pVLimitNode)
        {
            if (Mesher.MaterialToLeft)
            {
                this.connectAtVLimit(pVLimitNode, new BBVector2(LowerLimitU + Mesher.LengthU, LowerLimitV + Mesher.LengthV), new BBVector2(LowerLimitU, LowerLimitV + Mesher.LengthV), false);
            }
            else
            {
                this.connectAtVLimit(pVLimitNode, new BBVector2(LowerLimitU, LowerLimitV + Mesher.LengthV), new BBVector2(LowerLimitU + Mesher.LengthU, LowerLimitV + Mesher.LengthV), false);
            }
        }

        /// <summary>
        /// Replaces one crossing with a three-edge detour: from the crossing's start to the first
        /// corner, along the limit to the second corner, then on to the crossing's end. Both
        /// corners go through AddVertex, so they also widen the Min/Max box.
        /// </summary>
        private void connectAtVLimit(LinkedListNode<ALoopSegment> pVLimitNode, BBVector2 pFirstUV, BBVector2 pSecondUV, bool pForV)
        {
            PositionNormalUV p1 = new PositionNormalUV(Mesher.MeshInfo);
            p1.UV = pFirstUV;
            p1.Position = Mesher.ConvertFromUV(p1.UV);
            p1.Normal = Mesher.GetNormal(p1.UV);
            // The two corners differ by exactly one period, LengthU here and LengthV in
            // connectAtULimit, so p2 copies p1's position and normal and only its UV is replaced.
            PositionNormalUV p2 = new PositionNormalUV(p1);
            p2.UV = pSecondUV;

            int pt1 = this.AddVertex(p1);
            int pt2 = this.AddVertex(p2);

            var parentLoop = pVLimitNode.Value.Loop;
            var firstEdge = new EdgeSegment(pVLimitNode.Value.First.Value, pt1, parentLoop);

            // The fill flags pair up: the leg into pt1 uses !pForV and the leg out of pt2 uses
            // pForV, while the middle leg along the limit also flips with MaterialToLeft.
            Mesher.FillEdge_AlongV(firstEdge, !pForV);
            var secondEdge = new EdgeSegment(pt1, pt2, parentLoop);
            Mesher.FillEdge_AlongU(secondEdge, !pForV ^ Mesher.MaterialToLeft);
            var thirdEdge = new EdgeSegment(pt2, pVLimitNode.Value.Last.Value, parentLoop);

            Mesher.FillEdge_AlongV(thirdEdge, pForV);

            // Each AddAfter targets the crossing node, so inserting third, then second, then first
            // leaves them in the order first, second, third before the crossing is removed.
            parentLoop.Segments.AddAfter(pVLimitNode, thirdEdge);
            parentLoop.Segments.AddAfter(pVLimitNode, secondEdge);
            parentLoop.Segments.AddAfter(pVLimitNode, firstEdge);

            parentLoop.Segments.Remove(pVLimitNode);
        }

        /// <summary>
        /// Mirror of connectAtVLimit with the fill directions swapped: the legs to and from the
        /// corners fill along U, and the middle leg fills along V.
        /// </summary>
        private void connectAtULimit(LinkedListNode<ALoopSegment> pVLimitNode, BBVector2 pFirstUV, BBVector2 pSecondUV, bool pForV)
        {
            PositionNormalUV p1 = new PositionNormalUV(Mesher.MeshInfo);
            p1.UV = pFirstUV;
            p1.Position = Mesher.ConvertFromUV(p1.UV);
            p1.Normal = Mesher.GetNormal(p1.UV);
            PositionNormalUV p2 = new PositionNormalUV(p1);
            p2.UV = pSecondUV;

            int pt1 = this.AddVertex(p1);
            int pt2 = this.AddVertex(p2);

            var parentLoop = pVLimitNode.Value.Loop;
            var firstEdge = new EdgeSegment(pVLimitNode.Value.First.Value, pt1, parentLoop);

            Mesher.FillEdge_AlongU(firstEdge, !pForV);
            var secondEdge = new EdgeSegment(pt1, pt2, parentLoop);
            Mesher.FillEdge_AlongV(secondEdge, !pForV ^ Mesher.MaterialToLeft);
            var thirdEdge = new EdgeSegment(pt2, pVLimitNode.Value.Last.Value, parentLoop);

            Mesher.FillEdge_AlongU(thirdEdge, pForV);

            parentLoop.Segments.AddAfter(pVLimitNode, thirdEdge);
            parentLoop.Segments.AddAfter(pVLimitNode, secondEdge);
            parentLoop.Segments.AddAfter(pVLimitNode, firstEdge);

            parentLoop.Segments.Remove(pVLimitNode);
        }

        /// <summary>
        /// Hands out Points itself, not a copy, and one index list per surviving loop. A point
        /// whose UV equals, by BBVector2.Comparer, a UV seen earlier in any loop is rewritten to
        /// that earlier index; points that repeat a neighbor or double back are then removed. Loops
        /// left with two or fewer indices are dropped.
        /// </summary>
        internal void Return(out List<PositionNormalUV> rPositionsInfo, out LinkedList<LinkedList<int>> rLoopsInfo)
        {
            rPositionsInfo = this.Points;
            rLoopsInfo = new LinkedList<LinkedList<int>>();

            var uvDict = new Dictionary<BBVector2, int>(BBVector2.Comparer);
            foreach (var loop in this.Loops)
            {

                var parameterizedLoop = new LinkedList<int>();
                var node = loop.GetIterator();
                var startNode = node.Value;
                int num = loop.GetCount();
                // The walk ends when only two points remain or when it comes back to startNode.
                while (num > 2)
                {
                    BBVector2 idxUV = this.Points[node.Value.Value].UV;
                    int aliasIdx;
                    // The dictionary spans all loops, so the first index stored for a UV is used
                    // for every later point with that UV.
                    if (uvDict.TryGetValue(idxUV, out aliasIdx))
                    {
                        node.Value.Value = aliasIdx;
                    }
                    else
                        uvDict[idxUV] = node.Value.Value;

                    bool pointRemoved = RemoveAnyExtraPoints(node);
                    if (pointRemoved)
                    {
                        // A removed start node cannot stop the walk, so the walk moves on and the
                        // node it reaches becomes the new start; that node is processed next.
                        if (node.Value == startNode)
                        {
                            node.Remove();
                            --num;
                            node.Advance();
                            startNode = node.Value;
                            continue;
                        }
                        else
                        {
                            node.Remove();
                            --num;
                        }
                    }
                    else
                    {
                        int nodeIndex = node.Value.Value;
                        parameterizedLoop.AddLast(nodeIndex);

                    }
                    node.Advance();
                    if (node.Value == startNode)
                        break;
                }

                if (parameterizedLoop.Count > 2)
                    rLoopsInfo.AddLast(parameterizedLoop);
            }

            // The mesher hears about each vertex used by a kept loop exactly once, in order of
            // first use.
            var finalTotalUsed = new HashSet<int>();
            foreach (var iLoop in rLoopsInfo)
            {
                foreach (var vertexId in iLoop)
                {
                    if (finalTotalUsed.Contains(vertexId))
                        continue;
                    Mesher.VertexAddedToFinalIndexLoop(rPositionsInfo[vertexId]);
                    finalTotalUsed.Add(vertexId);
                }
            }
        }

        /// <summary>
        /// Decides whether the iterator's current point can be removed, using its UV and the UVs of
        /// the previous and next points. It returns true when the point equals either neighbor
        /// within DC tolerance, or when the path turns back on itself, meaning the unit directions
        /// in and out have a dot product below -0.99999999. A point on a straight run, with a dot
        /// product near 1, is kept.
        /// </summary>
        private bool RemoveAnyExtraPoints(ParameterizedLoop.LoopIterator next)
        {
            var lPit = this.Points[next.Previous.Value].UV;
            var nxt = this.Points[next.Next.Value].UV;
            var sPoint = this.Points[next.Value.Value].UV;

            // A NaN UV is replaced by the neighbors' midpoint and its normal is recomputed, while
            // its position stays as it was. When the neighbors are more than half a period apart,
            // one period is added before halving: LengthU 6.28, previous X 6.0 and next X 0.2 give
            // (6.0 + 0.2 + 6.28) / 2 = 6.24.
            if (Double.IsNaN(sPoint.X) || Double.IsNaN(sPoint.Y)) {
                if (Math.Abs(lPit.X - nxt.X) > Mesher.LengthU / 2) {
                    sPoint.X = (lPit.X + nxt.X + Mesher.LengthU) / 2;
                } else {
                    sPoint.X = (lPit.X + nxt.X) / 2;
                }
                if (Math.Abs(lPit.Y - nxt.Y) > Mesher.LengthV / 2) {
                    sPoint.Y = (lPit.Y + nxt.Y + Mesher.LengthV) / 2;
                } else {
                    sPoint.Y = (lPit.Y + nxt.Y) / 2;
                }

                this.Points[next.Value.Value].UV = sPoint;
                this.Points[next.Value.Value].Normal = Mesher.GetNormal(sPoint);
            }
            
            var tPrime = sPoint - lPit;
            var prevSNext = nxt - sPoint;

            tPrime.Normalize();
            prevSNext.Normalize();

            if ((DC.Equals(sPoint.X, lPit.X) && DC.Equals(sPoint.Y, lPit.Y)) ||
                (DC.Equals(sPoint.X, nxt.X) && DC.Equals(sPoint.Y, nxt.Y)))
                return true;


            if (BBVector2.Dot(tPrime, prevSNext) < (-0.99999999))
            {
                return true;
            }

            return false;
        }

        #region sorter

        /// <summary>
        /// Orders crossing nodes by ascending V of their start points, since x's value is compared
        /// to y's. Ties within DoubleComparer.Precision fall back to the V of the last point of the
        /// segment before each crossing, found with wraparound.
        /// </summary>
        private class IncreasingPhiSorter : Comparer<LinkedListNode<ALoopSegment>>
        {
            private List<PositionNormalUV> mPoints;
            public IncreasingPhiSorter(List<PositionNormalUV> pPoints)
            {
                this.mPoints = pPoints;
            }

            public override int Compare(LinkedListNode<ALoopSegment> x, LinkedListNode<ALoopSegment> y)
            {
                double p1 = this.mPoints[y.Value.First.Value].UV.Y;
                double p2 = this.mPoints[x.Value.First.Value].UV.Y;

                if (DoubleComparer.Equals(p1, p2, DoubleComparer.Precision))
                {
                    p1 = this.mPoints[ParameterizedLoopSet.retreatNode(y).Value.Last.Value].UV.Y;
                    p2 = this.mPoints[ParameterizedLoopSet.retreatNode(x).Value.Last.Value].UV.Y;
                }

                return p2.CompareTo(p1);
            }
        }

        /// <summary>
        /// Same ordering as IncreasingPhiSorter, using U in place of V.
        /// </summary>
        private class IncreasingThetaSorter : Comparer<LinkedListNode<ALoopSegment>>
        {
            private List<PositionNormalUV> mPoints;
            public IncreasingThetaSorter(List<PositionNormalUV> pPoints)
            {
                this.mPoints = pPoints;
            }

            public override int Compare(LinkedListNode<ALoopSegment> x, LinkedListNode<ALoopSegment> y)
            {
                double p1 = this.mPoints[y.Value.First.Value].UV.X;
                double p2 = this.mPoints[x.Value.First.Value].UV.X;

                if (DoubleComparer.Equals(p1, p2, DoubleComparer.Precision))
                {
                    p1 = this.mPoints[ParameterizedLoopSet.retreatNode(y).Value.Last.Value].UV.X;
                    p2 = this.mPoints[ParameterizedLoopSet.retreatNode(x).Value.Last.Value].UV.X;
                }

                return p2.CompareTo(p1);
            }
        }
        #endregion

        #region helpers
        /// <summary>
        /// Treats each segment list as a ring: the first node's predecessor is the last node, and
        /// in advanceNode the last node's successor is the first. The node must still belong to a
        /// list, because the wraparound reads pNode.List.
        /// </summary>
        public static LinkedListNode<ALoopSegment> retreatNode(LinkedListNode<ALoopSegment> pNode)
        {
            if (pNode.Previous != null)
                return pNode.Previous;

            return pNode.List.Last;
        }

        public static LinkedListNode<ALoopSegment> advanceNode(LinkedListNode<ALoopSegment> pNode)
        {
            if (pNode.Next != null)
                return pNode.Next;

            return pNode.List.First;
        }

        /// <summary>
        /// Same ring stepping for lists of point indices.
        /// </summary>
        public static LinkedListNode<int> retreatNode(LinkedListNode<int> pNode)
        {
            if (pNode.Previous != null)
                return pNode.Previous;

            return pNode.List.Last;
        }

        public static LinkedListNode<int> advanceNode(LinkedListNode<int> pNode)
        {
            if (pNode.Next != null)
                return pNode.Next;

            return pNode.List.First;
        }

        /// <summary>
        /// Sum of ParameterizedLoop.GetCount over all loops.
        /// </summary>
        internal int GetCount()
        {
            int cnt = 0;
            foreach (var item in Loops)
            {
                cnt += item.GetCount();
            }

            return cnt;
        }
        #endregion

        /// <summary>
        /// Leaves the first loop counterclockwise exactly when MaterialToLeft is true, and every
        /// later loop in the opposite orientation, reversing each loop that does not match. E.g.
        /// with MaterialToLeft true and a clockwise first loop, true ^ false is true, so that loop
        /// is reversed. Loops must hold at least one loop, because its first node is read without a
        /// check.
        /// </summary>
        public void OrientLoops()
        {
            var iter = Loops.First;
            if (this.Mesher.MaterialToLeft ^ iter.Value.IsCounterClockwise())
                iter.Value.Reverse();
            iter = iter.Next;
            while (iter != null)
            {
                if (this.Mesher.MaterialToLeft ^ !iter.Value.IsCounterClockwise())
                    iter.Value.Reverse();
                iter = iter.Next;
            }
        }
    }
}
