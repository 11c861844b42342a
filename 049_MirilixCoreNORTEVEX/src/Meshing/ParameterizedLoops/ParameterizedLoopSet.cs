/*
 * Holds a surface's trim loops in UV parameter space and reshapes them for a mesher. Points is the
 * vertex pool that loops and segments refer to by index; AddVertex appends to it and grows the UV
 * bounding box. For periodic directions, UpdateBoundaryU/V unwrap each coordinate against the
 * previous point and grow a window of at most one period, which FinalizeLimitU/V widen to one
 * period when it is narrower. Initialize builds the loops, finalizes the windows and passes
 * degenerate segments to the mesher; ConnectAcrossPeriodicEdge then closes or joins seam-crossing
 * segments, and BuildIndexLoops flattens everything into index lists.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.Meshing.ParameterizedLoops
{
    /// <summary>
    /// Each instance is bound to one MeshBuilder, whose periodicity flags, period lengths and
    /// MaterialToLeft setting steer most of the methods below.
    /// </summary>
    public class ParameterizedLoopSet
    {
        /// <summary>
        /// Parameter window for U. In a periodic direction UpdateBoundaryU keeps UpperLimitU -
        /// LowerLimitU at most Mesher.LengthU, and FinalizeLimitU widens a narrower window to that
        /// period; seam corners are placed at LowerLimitU and LowerLimitU + Mesher.LengthU.
        /// </summary>
        public double LowerLimitU;
        public double UpperLimitU;
        /// <summary>
        /// Same window for V, maintained by UpdateBoundaryV and FinalizeLimitV.
        /// </summary>
        public double LowerLimitV;
        public double UpperLimitV;

        /// <summary>
        /// Bounding box of every UV passed to AddVertex; the constructor starts it inverted so the
        /// first vertex sets all four values.
        /// </summary>
        public double MinU;
        public double MaxU;
        public double MinV;
        public double MaxV;

        /// <summary>
        /// Optional; OutputCurrentState does nothing while it is null.
        /// </summary>
        public ILoopSetDebugDrawer DebugDrawer;

        /// <summary>
        /// Shared vertex pool: segments and index loops refer to points by their position in this
        /// list, and this class only ever appends to it, so indices stay valid.
        /// </summary>
        public List<PositionNormalUV> Points { get; private set; }
        /// <summary>
        /// Assigned by Initialize and null until then.
        /// </summary>
        public LinkedList<ParameterizedLoop> Loops { get; private set; }

        public MeshBuilder Mesher { get; private set; }
        
        public void OutputCurrentState(ParameterizedLoop currentLoop)
        {
            if (DebugDrawer != null)
            {
                DebugDrawer.RenderCurrentState(this, currentLoop);
            }
        }

        //ACCESSORS
        public bool LimitSet { get; private set; }
        /// <summary>
        /// Once set, UpdateBoundaryU stops growing the U window, though coordinates can still be
        /// shifted by whole periods.
        /// </summary>
        public bool LimitUFinalized { get; private set; }
        public bool LimitVFinalized { get; private set; }
        /// <summary>
        /// Seam-crossing segment nodes consumed by ConnectAcrossPeriodicEdge; their values must be
        /// CrossingSegment instances, because they are cast with as and then dereferenced.
        /// </summary>
        public List<LinkedListNode<ALoopSegment>> U_Crossings { get; private set; }
        public List<LinkedListNode<ALoopSegment>> V_Crossings { get; private set; }
        /// <summary>
        /// Handed one by one to Mesher.ProcessDegenerateSegment at the end of Initialize.
        /// </summary>
        public List<LinkedListNode<ALoopSegment>> DegenerateSegments { get; private set; }

        /// <summary>
        /// Tolerance comparer, so that coordinates differing only by rounding count as equal in the
        /// window and degeneracy checks.
        /// </summary>
        public DoubleComparer DC = new DoubleComparer();
        public ParameterizedLoopSet(MeshBuilder pMesher)
        {
            Points = new List<PositionNormalUV>();
            Mesher = pMesher;
            LimitSet = false;
            LimitUFinalized = false;
            LimitVFinalized = false;

            U_Crossings = new List<LinkedListNode<ALoopSegment>>();
            V_Crossings = new List<LinkedListNode<ALoopSegment>>();
            DegenerateSegments = new List<LinkedListNode<ALoopSegment>>();

            MinU = double.MaxValue;
            MaxU = double.MinValue;
            MinV = double.MaxValue;
            MaxV = double.MinValue;
        }

        /// <summary>
        /// Builds one loop per trim loop of UV points, then finalizes any window not yet final, so
        /// the limits are settled before degenerate segments are processed. At least one trim loop
        /// is required, since element 0 is read unconditionally.
        /// </summary>
        internal void Initialize(List<List<PositionNormalUV>> pParameterizedTrimLoops)
        {
            Loops = new LinkedList<ParameterizedLoop>();
            Loops.AddLast(new ParameterizedLoop(this,
                                                pParameterizedTrimLoops[0],
                                                true));
            for (int i = 1; i < pParameterizedTrimLoops.Count; i++)
            {
                Loops.AddLast(new ParameterizedLoop(this,
                                                    pParameterizedTrimLoops[i],
                                                    true));
            }
            if (!LimitUFinalized)
            {
                FinalizeLimitU();
            }
            if (!LimitVFinalized)
            {
                FinalizeLimitV();
            }

            // Runs only after both windows are final.
            ProcessDegenerateSegments();
        }

        /// <summary>
        /// Builds loops from index lists into Points, which must already hold those vertices. The
        /// first loop gets null as its previous point; each later loop gets the point that ends the
        /// last segment of the loop built just before it. An empty list leaves Loops empty but
        /// still finalizes the windows.
        /// </summary>
        public void Initialize(List<List<int>> pLoops)
        {
            Loops = new LinkedList<ParameterizedLoop>();
            if (pLoops.Count > 0)
            {
                Loops.AddLast(new ParameterizedLoop(this,
                                                    pLoops[0],
                                                    (PositionNormalUV)null));

                for (int i = 1; i < pLoops.Count; i++)
                {
                    Loops.AddLast(new ParameterizedLoop(this,
                                                        pLoops[i],
                                                        Points[Loops.Last.Value.Segments.Last.Value.Last.Value]));
                }
            }

            if (!LimitUFinalized)
            {
                FinalizeLimitU();
            }
            if (!LimitVFinalized)
            {
                FinalizeLimitV();
            }

            ProcessDegenerateSegments();
        }

        /// <summary>
        /// Closes the U window. For periodic U narrower than one period, the shortfall is split
        /// evenly: LengthU 10 with limits 2 and 9 gives surplus 3, so the limits become 0.5 and
        /// 10.5. A window already one period or wider is left unchanged, and non-periodic U is only
        /// marked final.
        /// </summary>
        public void FinalizeLimitU()
        {
            if (Mesher.UIsPeriodic)
            {
                double surplus = (LowerLimitU + Mesher.LengthU - UpperLimitU);
                if (surplus > 0)
                {
                    LowerLimitU -= surplus / 2;
                    UpperLimitU += surplus / 2;
                }
            }
            LimitUFinalized = true;
        }

        /// <summary>
        /// Same as FinalizeLimitU, for V.
        /// </summary>
        public void FinalizeLimitV()
        {
            if (Mesher.VIsPeriodic)
            {
                double surplus = (LowerLimitV + Mesher.LengthV - UpperLimitV);
                if (surplus > 0)
                {
                    LowerLimitV -= surplus / 2;
                    UpperLimitV += surplus / 2;
                }
            }
            LimitVFinalized = true;
        }

        /// <summary>
        /// Seeds the limits from a first point; a point with invalid parameterization is ignored
        /// and leaves LimitSet unchanged. In a periodic direction both limits collapse onto the
        /// point's coordinate, giving a zero-width window that UpdateBoundaryU/V then grow;
        /// otherwise the limits come from the mesher's unperiodic minimum and length.
        /// </summary>
        public void SetLimit(PositionNormalUV pnuv)
        {
            if (pnuv.HasInvalidParameterization())
            {
                return;
            }

            if (Mesher.UIsPeriodic)
            {
                LowerLimitU = pnuv.UV.X;
                UpperLimitU = pnuv.UV.X;
            }
            else
            {
                LowerLimitU = Mesher.UnperiodicMinU;
                UpperLimitU = Mesher.LengthU;
            }
            if (Mesher.VIsPeriodic)
            {
                LowerLimitV = pnuv.UV.Y;
                UpperLimitV = pnuv.UV.Y;
            }
            else
            {
                LowerLimitV = Mesher.UnperiodicMinV;
                UpperLimitV = Mesher.LengthV;
            }

            LimitSet = true;
        }

        /// <summary>
        /// Extends the bounding box, appends the point, notifies the mesher and returns the new
        /// index, which equals the list count before the append; adding the same point twice yields
        /// two indices.
        /// </summary>
        public int AddVertex(PositionNormalUV pnuv)
        {
            if (pnuv.UV.X < MinU)
            {
                MinU = pnuv.UV.X;
            }
            if (pnuv.UV.X > MaxU)
            {
                MaxU = pnuv.UV.X;
            }
            if (pnuv.UV.Y < MinV)
            {
                MinV = pnuv.UV.Y;
            }
            if (pnuv.UV.Y > MaxV)
            {
                MaxV = pnuv.UV.Y;
            }

            int indexOfPoint = Points.Count;
            Points.Add(pnuv);
            Mesher.VertexAdded(pnuv);
            return indexOfPoint;
        }

        /// <summary>
        /// Applies seam handling only in periodic directions, so a non-periodic coordinate is never
        /// shifted and never grows a window.
        /// </summary>
        public void UpdateBoundaries(PositionNormalUV pnuv,
                                     PositionNormalUV pPrevious,
                                     bool pAllowUVModification = true)
        {
            if (Mesher.UIsPeriodic)
            {
                UpdateBoundaryU(pnuv, pPrevious);
            }
            if (Mesher.VIsPeriodic)
            {
                UpdateBoundaryV(pnuv, pPrevious);
            }
        }

        /// <summary>
        /// Rewrites pnuv.UV.X in place for periodic U, then grows the U window while it is not
        /// final.
        /// </summary>
        public void UpdateBoundaryU(PositionNormalUV pnuv,
                                    PositionNormalUV pPrevious,
                                    bool pAllowUVModification = true)
        {
            if (pnuv.HasInvalidParameterization())
            {
                return;
            }

            if (pAllowUVModification)
            {
                // Unwraps against the previous point: a jump of more than half a period is taken
                // as a seam crossing and undone. With LengthU 10, previous 9.5 and current 0.5,
                // diff is 9 > 5, so current becomes 10.5 and the path stays continuous.
                if (pPrevious != null)
                {
                    double diff = pPrevious.UV.X - pnuv.UV.X;
                    if (diff < -Mesher.LengthU / 2)
                    {
                        pnuv.UV.X -= Mesher.LengthU;
                    }
                    else if (diff > Mesher.LengthU / 2)
                    {
                        pnuv.UV.X += Mesher.LengthU;
                    }
                }
                // Keeps the point within one period of the window: above LowerLimitU + LengthU it
                // moves down one period, below UpperLimitU - LengthU it moves up one.
                if (pnuv.UV.X > LowerLimitU + Mesher.LengthU)
                {
                    pnuv.UV.X -= Mesher.LengthU;
                }
                else if (pnuv.UV.X < UpperLimitU - Mesher.LengthU)
                {
                    pnuv.UV.X += Mesher.LengthU;
                }
            }

            // A limit is pushed out only while the new span stays within one period, tolerance
            // included, so the window never grows beyond LengthU.
            if (!LimitUFinalized)
            {
                if (pnuv.UV.X < LowerLimitU)
                {
                    if (pnuv.UV.X > UpperLimitU - Mesher.LengthU
                        || DC.Equals(pnuv.UV.X, UpperLimitU - Mesher.LengthU))
                    {
                        LowerLimitU = pnuv.UV.X;
                    }
                }
                if (pnuv.UV.X > UpperLimitU)
                {
                    if (pnuv.UV.X < LowerLimitU + Mesher.LengthU
                        || DC.Equals(pnuv.UV.X, LowerLimitU + Mesher.LengthU))
                    {
                        UpperLimitU = pnuv.UV.X;
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of UpdateBoundaryU, using the V coordinate, LengthV and the V window.
        /// </summary>
        public void UpdateBoundaryV(PositionNormalUV pnuv,
                                    PositionNormalUV pPrevious,
                                    bool pAllowUVModification = true)
        {
            if (pnuv.HasInvalidParameterization())
            {
                return;
            }

            if (pAllowUVModification)
            {
                if (pPrevious != null)
                {
                    double diff = pPrevious.UV.Y - pnuv.UV.Y;
                    if (diff < -Mesher.LengthV / 2)
                    {
                        pnuv.UV.Y -= Mesher.LengthV;
                    }
                    else if (diff > Mesher.LengthV / 2)
                    {
                        pnuv.UV.Y += Mesher.LengthV;
                    }
                }
                if (pnuv.UV.Y > LowerLimitV + Mesher.LengthV)
                {
                    pnuv.UV.Y -= Mesher.LengthV;
                }
                else if (pnuv.UV.Y < UpperLimitV - Mesher.LengthV)
                {
                    pnuv.UV.Y += Mesher.LengthV;
                }
            }

            if (!LimitVFinalized)
            {
                if (pnuv.UV.Y < LowerLimitV)
                {
                    if (pnuv.UV.Y > UpperLimitV - Mesher.LengthV
                        || DC.Equals(pnuv.UV.Y, UpperLimitV - Mesher.LengthV))
                    {
                        LowerLimitV = pnuv.UV.Y;
                    }
                }
                if (pnuv.UV.Y > UpperLimitV)
                {
                    if (pnuv.UV.Y < LowerLimitV + Mesher.LengthV
                        || DC.Equals(pnuv.UV.Y, LowerLimitV + Mesher.LengthV))
                    {
                        UpperLimitV = pnuv.UV.Y;
                    }
                }
            }
        }

        /// <summary>
        /// Converts 3D points to UV in order, starting a fresh parameterization pass first; pPoints
        /// must be non-empty, since element 0 is read directly. With pLimitToBoundaries each point
        /// is unwrapped against the one before it; the first point is passed as its own previous,
        /// so its diff is zero and only the window clamp applies.
        /// </summary>
        public List<PositionNormalUV> ConvertPoints(List<BBVector3> pPoints, bool pLimitToBoundaries, BBVector2 pUVOffset)
        {
            List<PositionNormalUV> pnuvList = new List<PositionNormalUV>(pPoints.Count);

            Mesher.BeginParameterization();
            PositionNormalUV previous = Mesher.ConvertToUV(pPoints[0]);
            if (pLimitToBoundaries)
            {
                UpdateBoundaries(previous, previous);
            }

            // The offset is added after the boundary update, so the next point is unwrapped
            // against this offset-shifted coordinate.
            previous.UV += pUVOffset;
            pnuvList.Add(previous);
            for (int i = 1; i < pPoints.Count; i++)
            {
                PositionNormalUV current = Mesher.ConvertToUV(pPoints[i]);
                if (pLimitToBoundaries)
                {
                    UpdateBoundaries(current, previous);
                }

                current.UV += pUVOffset;
                pnuvList.Add(current);
                previous = current;
            }

            return pnuvList;
        }

        private void ProcessDegenerateSegments()
        {
            foreach (LinkedListNode<ALoopSegment> degNode in DegenerateSegments)
            {
                Mesher.ProcessDegenerateSegment(degNode);
            }
        }

        /// <summary>
        /// Resolves the segments that cross a periodic seam. Crossings are sorted along the seam;
        /// each one is then closed alone against a window edge (Down or Left when its first point
        /// lies in the half of the window selected by MaterialToLeft, Up or Right when it is the
        /// last one left over), or it is paired with the next crossing in sort order, which is then
        /// skipped.
        /// </summary>
        public void ConnectAcrossPeriodicEdge()
        {
            if (Mesher.UIsPeriodic)
            {
                List<LinkedListNode<ALoopSegment>> crossingList = U_Crossings;
                // U crossings are ordered by the V of their first point; see IncreasingPhiSorter.
                crossingList.Sort(new IncreasingPhiSorter(Points));
                for (int j = 0; j < crossingList.Count; j++)
                {
                    CrossingSegment crossingSegment = crossingList[j].Value as CrossingSegment;
                    PositionNormalUV test = Points[crossingSegment.First.Value];
                    // The midpoint LowerLimitU + LengthU / 2 splits the window, and MaterialToLeft
                    // flips which half sends a crossing to the bottom edge.
                    if (Mesher.MaterialToLeft && test.UV.X < LowerLimitU + Mesher.LengthU / 2
                        || !Mesher.MaterialToLeft && test.UV.X > LowerLimitU + Mesher.LengthU / 2)
                    {
                        ConnectCrossing_Down(crossingList[j]);
                    }
                    else
                    {
                        if (j == crossingList.Count - 1)
                        {
                            ConnectCrossing_Up(crossingList[j]);
                        }
                        else
                        {
                            ConnectCrossings(crossingList[j], crossingList[j + 1], true);
                            // Skips the crossing just used as the partner.
                            j++;
                        }
                    }
                }
            }

            if (Mesher.VIsPeriodic)
            {
                List<LinkedListNode<ALoopSegment>> theCrossingList = V_Crossings;
                // V crossings are ordered by the U of their first point.
                theCrossingList.Sort(new IncreasingThetaSorter(Points));
                for (int i = 0; i < theCrossingList.Count; i++)
                {
                    CrossingSegment crossingSegment = theCrossingList[i].Value as CrossingSegment;
                    PositionNormalUV pos = Points[crossingSegment.First.Value];
                    // The half tests are reversed from the U case: with MaterialToLeft set, the
                    // upper half of V goes to the left edge.
                    if (Mesher.MaterialToLeft && pos.UV.Y > LowerLimitV + Mesher.LengthV / 2
                        || !Mesher.MaterialToLeft && pos.UV.Y < LowerLimitV + Mesher.LengthV / 2)
                    {
                        ConnectCrossing_Left(theCrossingList[i]);
                    }
                    else
                    {
                        if (i == theCrossingList.Count - 1)
                        {
                            ConnectCrossing_Right(theCrossingList[i]);
                        }
                        else
                        {
                            ConnectCrossings(theCrossingList[i], theCrossingList[i + 1], false);
                            i++;
                        }
                    }
                    // Lets an attached debug drawer show the loops after each V step; the U pass
                    // makes no such call.
                    OutputCurrentState(null);
                }
            }
        }

        /// <summary>
        /// Joins two crossings with two new edge segments, one from the first crossing's start to
        /// the second's end and one from the second's start to the first's end, after which neither
        /// crossing remains in any loop still held in Loops. Edges are filled along V when joining
        /// U crossings and along U otherwise.
        /// </summary>
        private void ConnectCrossings(LinkedListNode<ALoopSegment> pFirstCrossingNode,
                                      LinkedListNode<ALoopSegment> pNextCrossingNode,
                                      bool pConnectingUCrossings)
        {
            CrossingSegment firstCrossing = pFirstCrossingNode.Value as CrossingSegment;
            CrossingSegment nextCrossing = pNextCrossingNode.Value as CrossingSegment;

            int sharedTurn = firstCrossing.First.Value;
            int sharedIntersection = nextCrossing.Last.Value;
            int lastIndexToSkip = nextCrossing.First.Value;
            int lastReconnectingVertex = firstCrossing.Last.Value;

            // Crossings in different loops: the second loop is spliced into the first and dropped
            // from Loops.
            if (pFirstCrossingNode.List != pNextCrossingNode.List)
            {
                // 3-1 remove nextCrossing's loop, and add connect the segments.
                ParameterizedLoop firstCrossingLoop = pFirstCrossingNode.Value.Loop;

                EdgeSegment segmentPart1 = new EdgeSegment(sharedTurn, sharedIntersection, firstCrossingLoop);
                if (pConnectingUCrossings)
                {
                    Mesher.FillEdge_AlongV(segmentPart1, true);
                }
                else
                {
                    Mesher.FillEdge_AlongU(segmentPart1, true);
                }
                firstCrossingLoop.Segments.AddAfter(pFirstCrossingNode, segmentPart1);

                // nodeAppendingTo starts at the new segmentPart1 node, so the spliced segments
                // follow it.
                LinkedListNode<ALoopSegment> nodeAppendingTo = advanceNode(pFirstCrossingNode);
                firstCrossingLoop.Segments.Remove(pFirstCrossingNode);

                // Walks the second loop cyclically, from just after its crossing until it returns
                // to that crossing, and moves every other segment over in order with its Loop
                // reassigned. The next node is fetched before each move because a removed node
                // loses its Next.
                LinkedListNode<ALoopSegment> nodeEvaluating = advanceNode(pNextCrossingNode);
                while (nodeEvaluating != pNextCrossingNode)
                {
                    LinkedListNode<ALoopSegment> currentNode = nodeEvaluating;
                    nodeEvaluating = advanceNode(nodeEvaluating);
                    currentNode.Value.Loop = firstCrossingLoop;
                    pNextCrossingNode.List.Remove(currentNode);
                    firstCrossingLoop.Segments.AddAfter(nodeAppendingTo, currentNode);
                    nodeAppendingTo = nodeAppendingTo.Next;
                }
                // The second crossing was never moved or reassigned, so its Loop still names the
                // abandoned loop. The first loop now reads segmentPart1, the moved run,
                // segmentPart2, and then whatever followed the first crossing.
                Loops.Remove(pNextCrossingNode.Value.Loop);

                EdgeSegment segmentPart2 = new EdgeSegment(lastIndexToSkip, lastReconnectingVertex, firstCrossingLoop);
                if (pConnectingUCrossings)
                {
                    Mesher.FillEdge_AlongV(segmentPart2, false);
                }
                else
                {
                    Mesher.FillEdge_AlongU(segmentPart2, false);
                }
                firstCrossingLoop.Segments.AddAfter(nodeAppendingTo, segmentPart2);
            }
            else
            {
                //3-2b create a new node.
                ParameterizedLoop oldLoop = pFirstCrossingNode.Value.Loop;
                // Crossings in the same loop: the loop is split in two, unless the only segment
                // between the crossings is an isometric one.
                if (pConnectingUCrossings)
                {
                    // If the crossings enclose only one isometric U segment, that segment is moved
                    // onto a window edge and both crossings are deleted, so no edge segments or
                    // new loop are created. The edge depends on which crossing comes first and on
                    // MaterialToLeft.
                    LinkedListNode<ALoopSegment> fromU = advanceNode(pFirstCrossingNode);
                    if (fromU.Value is IsometricUSegment
                        && advanceNode(fromU) == pNextCrossingNode)
                    {
                        (fromU.Value as IsometricUSegment).MoveTo(Mesher.MaterialToLeft
                            ? LowerLimitU + Mesher.LengthU
                            : LowerLimitU);
                        oldLoop.Segments.Remove(pFirstCrossingNode);
                        oldLoop.Segments.Remove(pNextCrossingNode);
                        return;
                    }
                    fromU = advanceNode(pNextCrossingNode);
                    if (fromU.Value is IsometricUSegment
                        && advanceNode(fromU) == pFirstCrossingNode)
                    {
                        (fromU.Value as IsometricUSegment).MoveTo(Mesher.MaterialToLeft
                            ? LowerLimitU
                            : LowerLimitU + Mesher.LengthU);
                        oldLoop.Segments.Remove(pFirstCrossingNode);
                        oldLoop.Segments.Remove(pNextCrossingNode);
                        return;
                    }
                }
                else
                {
                    // Same shortcut for V, with the edge choice reversed relative to the U case.
                    LinkedListNode<ALoopSegment> fromV = advanceNode(pFirstCrossingNode);
                    if (fromV.Value is IsometricVSegment
                        && advanceNode(fromV) == pNextCrossingNode)
                    {
                        (fromV.Value as IsometricVSegment).MoveTo(Mesher.MaterialToLeft
                            ? LowerLimitV
                            : LowerLimitV + Mesher.LengthV);
                        oldLoop.Segments.Remove(pFirstCrossingNode);
                        oldLoop.Segments.Remove(pNextCrossingNode);
                        return;
                    }
                    fromV = advanceNode(pNextCrossingNode);
                    if (fromV.Value is IsometricVSegment
                        && advanceNode(fromV) == pFirstCrossingNode)
                    {
                        (fromV.Value as IsometricVSegment).MoveTo(Mesher.MaterialToLeft
                            ? LowerLimitV + Mesher.LengthV
                            : LowerLimitV);
                        oldLoop.Segments.Remove(pFirstCrossingNode);
                        oldLoop.Segments.Remove(pNextCrossingNode);
                        return;
                    }
                }

                //actually create a new node
                EdgeSegment segmentPart1 = new EdgeSegment(sharedTurn, sharedIntersection, oldLoop);
                if (pConnectingUCrossings)
                {
                    Mesher.FillEdge_AlongV(segmentPart1, true);
                }
                else
                {
                    Mesher.FillEdge_AlongU(segmentPart1, true);
                }
                // segmentPart1 stays in the old loop; the nodes after it, up to but not including
                // the second crossing, move in order into a new loop.
                LinkedListNode<ALoopSegment> newLoopStart = oldLoop.Segments.AddAfter(pFirstCrossingNode, segmentPart1);
                ParameterizedLoop newLoop = new ParameterizedLoop(this);
                LinkedListNode<ALoopSegment> nodeSwitching = advanceNode(newLoopStart);
                while (nodeSwitching != pNextCrossingNode)
                {
                    LinkedListNode<ALoopSegment> currentNode = nodeSwitching;
                    nodeSwitching = advanceNode(nodeSwitching);
                    currentNode.Value.Loop = newLoop;
                    oldLoop.Segments.Remove(currentNode);
                    newLoop.Segments.AddLast(currentNode);
                }
                Loops.AddLast(newLoop);
                // Once both crossings are removed, the old loop reads segmentPart1 followed by
                // what came after the second crossing. The new loop is the moved run, closed by
                // segmentPart2 from the second crossing's start back to the first crossing's end.
                oldLoop.Segments.Remove(pFirstCrossingNode);
                oldLoop.Segments.Remove(pNextCrossingNode);

                EdgeSegment segmentPart2 = new EdgeSegment(lastIndexToSkip, lastReconnectingVertex, newLoop);
                if (pConnectingUCrossings)
                {
                    Mesher.FillEdge_AlongV(segmentPart2, false);
                }
                else
                {
                    Mesher.FillEdge_AlongU(segmentPart2, false);
                }
                newLoop.Segments.AddLast(segmentPart2);
            }
        }


        //find the border, create two new points on the border, and assume the segment makes a cut there
        private void ConnectCrossing_Left(LinkedListNode<ALoopSegment> pCrossingNode)
        {
            // Closes one V crossing at the left edge, U = LowerLimitU. The two corners are one V
            // period apart, and MaterialToLeft sets their order.
            if (Mesher.MaterialToLeft)
            {
                ConnectSingleCrossing_V(pCrossingNode,
                                        new BBVector2(LowerLimitU, LowerLimitV + Mesher.LengthV),
                                        new BBVector2(LowerLimitU, LowerLimitV),
                                        true);
            }
            else
            {
                ConnectSingleCrossing_V(pCrossingNode,
                                        new BBVector2(LowerLimitU, LowerLimitV),
                                        new BBVector2(LowerLimitU, LowerLimitV + Mesher.LengthV),
                                        true);
            }
        }

        /// <summary>
        /// Closes one V crossing at the right edge, U = LowerLimitU + LengthU.
        /// </summary>
        private void ConnectCrossing_Right(LinkedListNode<ALoopSegment> pCrossingNode)
        {
            if (Mesher.MaterialToLeft)
            {
                ConnectSingleCrossing_V(pCrossingNode,
                                        new BBVector2(LowerLimitU + Mesher.LengthU, LowerLimitV),
                                        new BBVector2(LowerLimitU + Mesher.LengthU, LowerLimitV + Mesher.LengthV),
                                        false);
            }
            else
            {
                ConnectSingleCrossing_V(pCrossingNode,
                                        new BBVector2(LowerLimitU + Mesher.LengthU, LowerLimitV + Mesher.LengthV),
                                        new BBVector2(LowerLimitU + Mesher.LengthU, LowerLimitV),
                                        false);
            }
        }

        /// <summary>
        /// Closes one U crossing at the bottom edge, V = LowerLimitV; the corners are one U period
        /// apart.
        /// </summary>
        private void ConnectCrossing_Down(LinkedListNode<ALoopSegment> pCrossingNode)
        {
            if (Mesher.MaterialToLeft)
            {
                ConnectSingleCrossing_U(pCrossingNode,
                                        new BBVector2(LowerLimitU, LowerLimitV),
                                        new BBVector2(LowerLimitU + Mesher.LengthU, LowerLimitV),
                                        true);
            }
            else
            {
                ConnectSingleCrossing_U(pCrossingNode,
                                        new BBVector2(LowerLimitU + Mesher.LengthU, LowerLimitV),
                                        new BBVector2(LowerLimitU, LowerLimitV),
                                        true);
            }
        }

        /// <summary>
        /// Closes one U crossing at the top edge, V = LowerLimitV + LengthV.
        /// </summary>
        private void ConnectCrossing_Up(LinkedListNode<ALoopSegment> pCrossingNode)
        {
            if (Mesher.MaterialToLeft)
            {
                ConnectSingleCrossing_U(pCrossingNode,
                                        new BBVector2(LowerLimitU + Mesher.LengthU, LowerLimitV + Mesher.LengthV),
                                        new BBVector2(LowerLimitU, LowerLimitV + Mesher.LengthV),
                                        false);
            }
            else
            {
                ConnectSingleCrossing_U(pCrossingNode,
                                        new BBVector2(LowerLimitU, LowerLimitV + Mesher.LengthV),
                                        new BBVector2(LowerLimitU + Mesher.LengthU, LowerLimitV + Mesher.LengthV),
                                        false);
            }
        }

        /// <summary>
        /// Replaces a crossing with a three-segment detour: along V from the crossing's start to
        /// the first corner, along U between the corners, then along V from the second corner to
        /// the crossing's end.
        /// </summary>
        private void ConnectSingleCrossing_U(LinkedListNode<ALoopSegment> pCrossingNode,
                                             BBVector2 pFirstCorner,
                                             BBVector2 pSecondCorner,
                                             bool pOpensDown)
        {
            PositionNormalUV firstPoint = new PositionNormalUV(Mesher.MeshInfo);
            firstPoint.UV = pFirstCorner;
            firstPoint.Position = Mesher.ConvertFromUV(firstPoint.UV);
            firstPoint.Normal = Mesher.GetNormal(firstPoint.UV);

            // The second corner is copied from the first point and only its UV is replaced, so
            // both corners keep the first corner's position and normal.
            PositionNormalUV secondPoint = new PositionNormalUV(firstPoint);
            secondPoint.UV = pSecondCorner;

            // Both corners become new entries in Points even if an equal UV already exists;
            // BuildIndexLoops later merges points with equal UV.
            int firstIndex = AddVertex(firstPoint);
            int secondIndex = AddVertex(secondPoint);

            ParameterizedLoop loop = pCrossingNode.Value.Loop;
            EdgeSegment segment1 = new EdgeSegment(pCrossingNode.Value.First.Value,
                                                    firstIndex,
                                                    loop);
            Mesher.FillEdge_AlongV(segment1, !pOpensDown);

            EdgeSegment segment2 = new EdgeSegment(firstIndex,
                                                   secondIndex,
                                                   loop);
            // The middle edge's flag is !pOpensDown XOR MaterialToLeft: at the bottom edge
            // (pOpensDown true) it is false without MaterialToLeft and true with it.
            Mesher.FillEdge_AlongU(segment2, (!pOpensDown ^ Mesher.MaterialToLeft));

            EdgeSegment segment3 = new EdgeSegment(secondIndex,
                                                   pCrossingNode.Value.Last.Value,
                                                   loop);
            Mesher.FillEdge_AlongV(segment3, pOpensDown);

            // Inserting after the crossing in reverse order leaves segment1, segment2 and segment3
            // in sequence; the crossing is removed only afterwards because it serves as the
            // insertion anchor.
            loop.Segments.AddAfter(pCrossingNode, segment3);
            loop.Segments.AddAfter(pCrossingNode, segment2);
            loop.Segments.AddAfter(pCrossingNode, segment1);
            loop.Segments.Remove(pCrossingNode);
        }

        /// <summary>
        /// Counterpart of ConnectSingleCrossing_U with the axes swapped: along U to the first
        /// corner, along V between the corners, then along U back to the crossing's end.
        /// </summary>
        private void ConnectSingleCrossing_V(LinkedListNode<ALoopSegment> pCrossingNode,
                                             BBVector2 pFirstCorner,
                                             BBVector2 pSecondCorner,
                                             bool pOpensLeft)
        {
            PositionNormalUV firstPoint = new PositionNormalUV(Mesher.MeshInfo);
            firstPoint.UV = pFirstCorner;
            firstPoint.Position = Mesher.ConvertFromUV(firstPoint.UV);
            firstPoint.Normal = Mesher.GetNormal(firstPoint.UV);

            PositionNormalUV secondPoint = new PositionNormalUV(firstPoint);
            secondPoint.UV = pSecondCorner;

            int firstIndex = AddVertex(firstPoint);
            int secondIndex = AddVertex(secondPoint);

            ParameterizedLoop loop = pCrossingNode.Value.Loop;
            EdgeSegment segment1 = new EdgeSegment(pCrossingNode.Value.First.Value,
                                                    firstIndex,
                                                    loop);
            Mesher.FillEdge_AlongU(segment1, !pOpensLeft);

            EdgeSegment segment2 = new EdgeSegment(firstIndex,
                                                   secondIndex,
                                                   loop);
            Mesher.FillEdge_AlongV(segment2, (!pOpensLeft ^ Mesher.MaterialToLeft));

            EdgeSegment segment3 = new EdgeSegment(secondIndex,
                                                   pCrossingNode.Value.Last.Value,
                                                   loop);
            Mesher.FillEdge_AlongU(segment3, pOpensLeft);

            loop.Segments.AddAfter(pCrossingNode, segment3);
            loop.Segments.AddAfter(pCrossingNode, segment2);
            loop.Segments.AddAfter(pCrossingNode, segment1);
            loop.Segments.Remove(pCrossingNode);
        }

        /// <summary>
        /// Flattens every loop into a list of point indices; totalPoints is the Points list itself.
        /// The UV map is shared across all loops, so any later point with an equal UV is rewritten
        /// to the first index that had it.
        /// </summary>
        internal void BuildIndexLoops(out List<PositionNormalUV> totalPoints, out LinkedList<LinkedList<int>> indexLoops)
        {
            totalPoints = Points;
            indexLoops = new LinkedList<LinkedList<int>>();

            Dictionary<BBVector2, int> map = new Dictionary<BBVector2, int>(BBVector2.Comparer);
            foreach (ParameterizedLoop loop in Loops)
            {
                LinkedList<int> loopIndices = new LinkedList<int>();
                // The iterator walks the loop's index nodes, and first marks where the lap began.
                ParameterizedLoop.LoopIterator it = loop.GetIterator();
                LinkedListNode<int> first = it.Value;
                int count = loop.GetCount();
                // Runs for at most one lap and stops early if deletions leave two or fewer points;
                // count tracks the loop's remaining size.
                while (count > 2)
                {
                    BBVector2 pt = Points[it.Value.Value].UV;
                    int alreadyUsedIndex;
                    if (map.TryGetValue(pt, out alreadyUsedIndex))
                    {
                        // Writing through the node changes the loop's own stored index, so the
                        // merge persists in the loop as well as in the output.
                        it.Value.Value = alreadyUsedIndex;
                    }
                    else
                    {
                        map[pt] = it.Value.Value;
                    }

                    // Degenerate points are deleted and not emitted. Deleting the lap's first
                    // point needs a new marker: the iterator steps back and then forward onto the
                    // successor, which becomes first, and the end-of-lap check is skipped so it is
                    // not mistaken for a finished lap.
                    if (CheckIfPointIsDegenerate(it))
                    {
                        if (it.Value == first)
                        {
                            it.DeleteAndRetreat();
                            count--;
                            it.Advance();
                            first = it.Value;
                            continue;
                        }
                        else
                        {
                            // After DeleteAndRetreat, the Advance below lands on the removed
                            // point's successor, which is then tested against its new neighbours.
                            it.DeleteAndRetreat();
                            count--;
                        }
                    }
                    else
                    {
                        int savedIndex = it.Value.Value;
                        loopIndices.AddLast(savedIndex);
                    }

                    it.Advance();
                    if (it.Value == first)
                    {
                        break;
                    }
                }

                // Loops left with two or fewer indices enclose no area and are dropped.
                if (loopIndices.Count > 2)
                {
                    indexLoops.AddLast(loopIndices);
                }
            }

            // Reports each distinct index in the kept loops to the mesher once, in loop order.
            HashSet<int> used = new HashSet<int>();
            foreach (LinkedList<int> loop in indexLoops)
            {
                foreach (int index in loop)
                {
                    if (!used.Contains(index))
                    {
                        Mesher.VertexAddedToFinalIndexLoop(totalPoints[index]);
                        used.Add(index);
                    }
                }
            }
        }

        /// <summary>
        /// Tests a loop vertex against its neighbours in UV. A vertex is degenerate if it coincides
        /// with a neighbour within tolerance or forms a near-reversal spike; points that continue
        /// straight on are kept.
        /// </summary>
        private bool CheckIfPointIsDegenerate(ParameterizedLoop.LoopIterator pIterator)
        {
            BBVector2 prev = Points[pIterator.Previous.Value].UV;
            BBVector2 next = Points[pIterator.Next.Value].UV;
            BBVector2 curr = Points[pIterator.Value.Value].UV;

            // When either coordinate is NaN, both are recomputed as the neighbours' midpoint and
            // written back to Points with a fresh normal.
            if (double.IsNaN(curr.X) || double.IsNaN(curr.Y))
            {
                // Neighbours more than half a period apart are taken to straddle the seam, so one
                // period is added before halving: LengthU 10 with prev 9 and next 1 differ by 8,
                // giving (9 + 1 + 10) / 2 = 10, which lies between 9 and 1 + 10.
                if (Math.Abs(prev.X - next.X) > Mesher.LengthU / 2)
                {
                    curr.X = (prev.X + next.X + Mesher.LengthU) / 2;
                }
                else
                {
                    curr.X = (prev.X + next.X) / 2;
                }

                if (Math.Abs(prev.Y - next.Y) > Mesher.LengthV / 2)
                {
                    curr.Y = (prev.Y + next.Y + Mesher.LengthV) / 2;
                }
                else
                {
                    curr.Y = (prev.Y + next.Y) / 2;
                }

                Points[pIterator.Value.Value].UV = curr;
                Points[pIterator.Value.Value].Normal = Mesher.GetNormal(curr);
            }

            // next_curr holds the incoming direction curr - prev, and curr_prev holds the outgoing
            // direction next - curr.
            BBVector2 next_curr = curr - prev;
            BBVector2 curr_prev = next - curr;
            next_curr.Normalize();
            curr_prev.Normalize();

            if (DC.Equals(curr.X, prev.X) && DC.Equals(curr.Y, prev.Y)
                || DC.Equals(curr.X, next.X) && DC.Equals(curr.Y, next.Y))
            {
                return true;
            }

            // A dot product below -0.99999999 means the path turns back to within about 0.008
            // degrees of a full reversal.
            if (BBVector2.Dot(next_curr, curr_prev) < -0.99999999)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Leaves the first loop counterclockwise when MaterialToLeft is true and clockwise
        /// otherwise, and gives every other loop the opposite orientation. Loops must be non-empty,
        /// since its first node is dereferenced directly.
        /// </summary>
        public void OrientLoops()
        {
            LinkedListNode<ParameterizedLoop> loopNode = Loops.First;
            if (Mesher.MaterialToLeft ^ loopNode.Value.IsCCW())
            {
                loopNode.Value.Reverse();
            }
            loopNode = loopNode.Next;
            while (loopNode != null)
            {
                if (Mesher.MaterialToLeft ^ !loopNode.Value.IsCCW())
                {
                    loopNode.Value.Reverse();
                }
                loopNode = loopNode.Next;
            }
        }

        /// <summary>
        /// Cyclic neighbour within a loop's linked list, wrapping from either end to the other. The
        /// node must still belong to a list, because List is dereferenced at the ends.
        /// </summary>
        public static LinkedListNode<ALoopSegment> retreatNode(LinkedListNode<ALoopSegment> pNode)
        {
            return pNode.Previous != null ? pNode.Previous : pNode.List.Last;
        }

        public static LinkedListNode<ALoopSegment> advanceNode(LinkedListNode<ALoopSegment> pNode)
        {
            return pNode.Next != null ? pNode.Next : pNode.List.First;
        }

        /// <summary>
        /// Same wrap-around stepping for index lists.
        /// </summary>
        public static LinkedListNode<int> retreatNode(LinkedListNode<int> pNode)
        {
            return pNode.Previous != null ? pNode.Previous : pNode.List.Last;
        }

        public static LinkedListNode<int> advanceNode(LinkedListNode<int> pNode)
        {
            return pNode.Next != null ? pNode.Next : pNode.List.First;
        }

        /// <summary>
        /// Sum of the counts each loop reports; Loops must already be initialized.
        /// </summary>
        internal int GetCount()
        {
            int count = 0;
            foreach (var loop in Loops)
            {
                count += loop.GetCount();
            }

            return count;
        }

        /// <summary>
        /// Orders U crossings by ascending V of their first point. Ties within
        /// DoubleComparer.Precision are broken by the V where the segment before each crossing
        /// ends.
        /// </summary>
        private class IncreasingPhiSorter : Comparer<LinkedListNode<ALoopSegment>>
        {
            private List<PositionNormalUV> m_oPoints;
            public IncreasingPhiSorter(List<PositionNormalUV> pPoints)
            {
                m_oPoints = pPoints;
            }

            /// <summary>
            /// first comes from y and second from x, so second.CompareTo(first) yields ascending
            /// order.
            /// </summary>
            public override int Compare(LinkedListNode<ALoopSegment> x, LinkedListNode<ALoopSegment> y)
            {
                double first = m_oPoints[y.Value.First.Value].UV.Y;
                double second = m_oPoints[x.Value.First.Value].UV.Y;
                if (DoubleComparer.Equals(first, second, DoubleComparer.Precision))
                {
                    first = m_oPoints[ParameterizedLoopSet.retreatNode(y).Value.Last.Value].UV.Y;
                    second = m_oPoints[ParameterizedLoopSet.retreatNode(x).Value.Last.Value].UV.Y;
                }

                return second.CompareTo(first);
            }
        }
        
        /// <summary>
        /// Orders V crossings by ascending U of their first point, breaking ties the same way using
        /// U.
        /// </summary>
        private class IncreasingThetaSorter : Comparer<LinkedListNode<ALoopSegment>>
        {
            private List<PositionNormalUV> m_oPoints;
            public IncreasingThetaSorter(List<PositionNormalUV> pPoints)
            {
                m_oPoints = pPoints;
            }

            public override int Compare(LinkedListNode<ALoopSegment> x, LinkedListNode<ALoopSegment> y)
            {
                double first = m_oPoints[y.Value.First.Value].UV.X;
                double second = m_oPoints[x.Value.First.Value].UV.X;

                if (DoubleComparer.Equals(first, second, DoubleComparer.Precision))
                {
                    first = m_oPoints[ParameterizedLoopSet.retreatNode(y).Value.Last.Value].UV.X;
                    second = m_oPoints[ParameterizedLoopSet.retreatNode(x).Value.Last.Value].UV.X;
                }

                return second.CompareTo(first);
            }
        }
    }
}
