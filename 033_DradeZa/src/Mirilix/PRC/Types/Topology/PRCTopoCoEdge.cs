/*
 * Reads a coedge record from a PRC stream and turns it into ordered boundary points for meshing a
 * face. A coedge ties an edge to a NURBS curve whose X and Y are used as U and V on a surface. The
 * vertex builders either sample that curve in surface parameter space or take the edge's own
 * points. They then reverse the list when the relevant orientation byte is 0 and throw when it is
 * 2. The UV subdivision methods refine a linked list by repeated bisection, driven by a queue of
 * adjacent node pairs. GetStartVertex and GetEndVertex swap the edge endpoints by EdgeOrientation
 * so that neighbouring coedges can be checked for continuity.
 */
using System;
using System.Collections.Generic;
using Mirilix.PRC.Content.Data;
using Mirilix.PRC.Types.Curve;
using Mirilix.PRC.Types.Surface;
using Mirilix.PRC.Types;
using Mirilix.Util._3D;

namespace Mirilix.PRC.Types.Topology
{
    public class PRCTopoCoEdge : APRCTopo
    {
        /// <summary>
        /// Base information
        /// </summary>
        public PRCBaseTopology BaseTopology { get; private set; }

        /// <summary>
        /// Is not kept in a shared hash of the context but does not ensure the uniqueness by itself.
        /// </summary>
        public PRCTopoEdge Edge { get; private set; }

        /// <summary>
        /// Read from the stream and cast to NURBS; its X and Y coordinates serve as surface U and V
        /// in the sampling methods, and its first and last knots bound the bisection.
        /// </summary>
        public PRCCurveNURBS Curve { get; private set; }

        /// <summary>
        /// True => same as the curve => same as the edge.
        /// </summary>
        public byte EdgeOrientation { get; private set; }

        /// <summary>
        /// A byte read from the stream: 0 reverses the sampled UV points, 2 throws, and any other
        /// value keeps the curve's direction.
        /// </summary>
        public byte UVOrientation { get; private set; }

        /// <summary>
        /// True when the edge carries no space curve, which sends GetVerticesUV and
        /// GetMeshingVertices down the UV sampling path instead of using the edge's points.
        /// </summary>
        public bool IsUVCurve
        {
            get { return Edge.Curve.Curve == null; }
        }

        /// <summary>
        /// Assigned from outside after reading; the paired overload of GetUVCurveVertices reaches
        /// the neighbouring face's surface through the reversed coedge's ParentLoop, so that must
        /// be set before it is called.
        /// </summary>
        public PRCTopoLoop ParentLoop { get; set; }


        /// <summary>
        /// Passes type code 147, the same code ReadPRCTopoCoEdge checks in the stream.
        /// </summary>
        public PRCTopoCoEdge()
            : base(147, false)
        {
        }

        /// <summary>
        /// Fields are read in a fixed order: base topology, edge pointer, curve pointer, edge
        /// orientation, UV orientation. It returns null when readType is true and the code is not
        /// 147. The curve cast throws if the referenced curve is not NURBS.
        /// </summary>
        internal static PRCTopoCoEdge ReadPRCTopoCoEdge(PRCReader reader, PRCTopoContext context, bool readType = true)
        {
            if (readType && reader.ReadUnsignedInteger("coedge type") != 147) return null;
            reader.Indent("TopoCoEdge");

            PRCTopoCoEdge topocoedge = new PRCTopoCoEdge();
            topocoedge.BaseTopology = PRCBaseTopology.Read(reader);

            topocoedge.Edge = (PRCTopoEdge)PRCPtrTopology.Read(reader, context);
            topocoedge.Curve = (PRCCurveNURBS)PRCPtrCurve.Read(reader, context).Curve(context);

            topocoedge.EdgeOrientation = reader.ReadCharacter("EdgeOrientation");
            topocoedge.UVOrientation = reader.ReadCharacter("UVOrientation");

            reader.Dedent("TopoCoEdge");
            return topocoedge;
        }


        /// <summary>
        /// Builds the boundary by adaptive bisection over the full knot range. With knots 0 to 1,
        /// nodes at 0, 0.5 and 1 start the list and pairs (0,0.5) and (0.5,1) are queued. Splitting
        /// (0,0.5) inserts a node at 0.25 right after the node at 0 and queues (0,0.25) and
        /// (0.25,0.5). Each gap between neighbours belongs to exactly one queued pair and new nodes
        /// go right after nodeA, so the list stays in parameter order.
        /// </summary>
        private List<PositionNormalUV> GetUVCurveVertices(MeshInformation meshInfo, double maxDist, double minDist, APRCSurface surface)
        {
            DoubleComparer comparer = new DoubleComparer(1E+11f);
            LinkedList<PositionNormalUV> pos;
            pos = new LinkedList<PositionNormalUV>();

            // Create start, mid, and end nodes and add to list
            double knotStart = Curve.Knots[0];
            double knotEnd = Curve.Knots[Curve.KnotCount - 1];
            double knotMid = (knotStart + knotEnd) / 2;

            PRCVector3d startPoint = Curve.GetPoint(knotStart);
            PRCVector3d midPoint = Curve.GetPoint(knotMid);
            PRCVector3d endPoint = Curve.GetPoint(knotEnd);

            // Each node takes U and V from the curve point's X and Y, then its 3D position and
            // normal from the surface; AddSurfacePointMap records which surface and UV produced
            // each position index.
            PositionNormalUV startNode = new PositionNormalUV(meshInfo);
            startNode.UV = new UVPair(startPoint.X, startPoint.Y);
            startNode.Position = surface.GetPoint(startNode.UV.U, startNode.UV.V);
            startNode.Normal = surface.GetNormal(startNode.UV.U, startNode.UV.V);

            PositionNormalUV midNode = new PositionNormalUV(meshInfo);
            midNode.UV = new UVPair(midPoint.X, midPoint.Y);
            midNode.Position = surface.GetPoint(midNode.UV.U, midNode.UV.V);
            midNode.Normal = surface.GetNormal(midNode.UV.U, midNode.UV.V);

            PositionNormalUV endNode = new PositionNormalUV(meshInfo);
            endNode.UV = new UVPair(endPoint.X, endPoint.Y);
            endNode.Position = surface.GetPoint(endNode.UV.U, endNode.UV.V);
            endNode.Normal = surface.GetNormal(endNode.UV.U, endNode.UV.V);
            meshInfo.AddSurfacePointMap(startNode.PositionIndex, surface, startNode.UV);
            meshInfo.AddSurfacePointMap(midNode.PositionIndex, surface, midNode.UV);
            meshInfo.AddSurfacePointMap(endNode.PositionIndex, surface, endNode.UV);


            LinkedListNode<PositionNormalUV> startListNode = pos.AddLast(startNode);
            LinkedListNode<PositionNormalUV> midListNode = pos.AddLast(midNode);
            LinkedListNode<PositionNormalUV> endListNode = pos.AddLast(endNode);

            // Create queue and add the first pair
            Queue<CoEdgeNodePair> queue = new Queue<CoEdgeNodePair>();
            queue.Enqueue(new CoEdgeNodePair(startListNode, knotStart, midListNode, knotMid));
            queue.Enqueue(new CoEdgeNodePair(midListNode, knotMid, endListNode, knotEnd));

            List<CoEdgeNodePair> finishedPairs = new List<CoEdgeNodePair>();
            while (queue.Count > 0)
            {
                CoEdgeNodePair pair = queue.Dequeue();
                double knotMidPair = (pair.tA + pair.tB) / 2;
                PRCVector3d curvePoint = Curve.GetPoint(knotMidPair);

                // Compute the mid point of the edge
                PRCVector3d curveMid = surface.GetPoint(curvePoint.X, curvePoint.Y);
                // Compares the surface point at the parametric midpoint with the straight midpoint
                // of the two 3D endpoints; their distance measures how far the chord strays from
                // the surface.
                PRCVector3d pairMid = (pair.nodeA.Value.Position + pair.nodeB.Value.Position) / 2;

                PRCVector3d compA = pair.nodeA.Value.Position - curveMid;
                // LengthSquared is compared directly with minDist and maxDist, so both act as
                // squared distances: a maxDist of 0.01 allows a chord deviation up to 0.1. A pair
                // whose surface midpoint lands this close to one of its ends is dropped without a
                // split.
                if (compA.LengthSquared() < minDist) continue;

                PRCVector3d compB = pair.nodeB.Value.Position - curveMid;
                // After this check the pair is left unsplit when the chord deviation is within
                // maxDist, unless Curve.IsNurbsPointInside returns true for (tA, tB), which forces
                // a split whatever the deviation.
                if (compB.LengthSquared() < minDist) continue;

                // If this is not tiny . . . 
                if ((curveMid - pairMid).LengthSquared() <= maxDist && !Curve.IsNurbsPointInside(pair.tA, pair.tB)) continue;

                // . . . then generate a new node to insert
                PositionNormalUV midPairNode = new PositionNormalUV(meshInfo);
                // Reuses curveMid instead of evaluating the surface again, so the node's position
                // is exactly the value used in the deviation test.
                midPairNode.UV = new UVPair(curvePoint.X, curvePoint.Y);
                midPairNode.Position = curveMid;
                midPairNode.Normal = surface.GetNormal(midPairNode.UV.U, midPairNode.UV.V);
                meshInfo.AddSurfacePointMap(midPairNode.PositionIndex, surface, midPairNode.UV);
                
                // Insert it for the two edges
                LinkedListNode<PositionNormalUV> midPairListNode = pair.nodeA.List.AddAfter(pair.nodeA, midPairNode);

                // Add more pairs if there is a difference
                if (!comparer.Equals(pair.tA, knotMidPair)) queue.Enqueue(new CoEdgeNodePair(pair.nodeA, pair.tA, midPairListNode, knotMidPair));
                // Child pairs are queued only while the comparer still sees the interval ends as
                // different, which ends the bisection once the halves become too small to tell
                // apart.
                if (!comparer.Equals(knotMidPair, pair.tB)) queue.Enqueue(new CoEdgeNodePair(midPairListNode, knotMidPair, pair.nodeB, pair.tB));

                // This pair was finished
                finishedPairs.Add(pair);
            }

            // Copies the linked list in order: start node, every inserted node, end node.
            List<PositionNormalUV> vertices = new List<PositionNormalUV>(pos);

            // Reverse runs before the check for 2, so orientation 0 flips the list, 2 throws, and
            // other values return the list in curve order.
            if (this.UVOrientation == 0) vertices.Reverse(); // clockwise = counterclockwise inside
            if (this.UVOrientation == 2) throw new NotImplementedException("unknown UV coedge orientation!");

            return vertices;
        }


        /// <summary>
        /// Runs the same bisection as the private overload, and a second list for reversedCoEdge is
        /// refined in lockstep. Each step dequeues one pair from each queue, and the two are either
        /// split together or skipped together, so the queues keep matching intervals. Only this
        /// coedge's curve decides the splits, and only this coedge's list is returned. When
        /// reversedCoEdge is null it falls back to the single-curve version.
        /// </summary>
        internal List<PositionNormalUV> GetUVCurveVertices(MeshInformation meshInfo, double maxDist, double minDist, APRCSurface surface, PRCTopoCoEdge reversedCoEdge)
        {
            if (reversedCoEdge == null) return this.GetUVCurveVertices(meshInfo, maxDist, minDist, surface);
            DoubleComparer comparer = new DoubleComparer(1E+11f);
            LinkedList<PositionNormalUV> pos = new LinkedList<PositionNormalUV>();
            LinkedList<PositionNormalUV> revPos = new LinkedList<PositionNormalUV>();

            double knotStart = Curve.Knots[0];
            double knotEnd = Curve.Knots[Curve.KnotCount - 1];
            double knotMid = (knotStart + knotEnd) / 2;

            // The reversed curve uses its own knot range, so its midpoints are halfway in its own
            // parameters rather than mapped from this curve's.
            double revKnotStart = reversedCoEdge.Curve.Knots[0];
            double revKnotEnd = reversedCoEdge.Curve.Knots[reversedCoEdge.Curve.KnotCount - 1];
            double revKnotMid = (revKnotStart + revKnotEnd) / 2;


            //Build six vertices
            PRCVector3d orgStartGlobalPoint = Curve.GetPoint(knotStart);
            PRCVector3d orgMidGlobalPoint = Curve.GetPoint(knotMid);
            PRCVector3d orgEndGlobalPoint = Curve.GetPoint(knotEnd);

            PRCVector3d revOrgStartGlobalPoint = reversedCoEdge.Curve.GetPoint(revKnotStart);
            PRCVector3d revOrgMidGlobalPoint = reversedCoEdge.Curve.GetPoint(revKnotMid);
            PRCVector3d revOrgEndGlobalPoint = reversedCoEdge.Curve.GetPoint(revKnotEnd);

            PositionNormalUV startNode = new PositionNormalUV(meshInfo);
            startNode.UV = new UVPair(orgStartGlobalPoint.X, orgStartGlobalPoint.Y);
            startNode.Position = surface.GetPoint(startNode.UV.U, startNode.UV.V);
            startNode.Normal = surface.GetNormal(startNode.UV.U, startNode.UV.V);

            PositionNormalUV midNode = new PositionNormalUV(meshInfo);
            midNode.UV = new UVPair(orgMidGlobalPoint.X, orgMidGlobalPoint.Y);
            midNode.Position = surface.GetPoint(midNode.UV.U, midNode.UV.V);
            midNode.Normal = surface.GetNormal(midNode.UV.U, midNode.UV.V);

            PositionNormalUV endNode = new PositionNormalUV(meshInfo);
            endNode.UV = new UVPair(orgEndGlobalPoint.X, orgEndGlobalPoint.Y);
            endNode.Position = surface.GetPoint(endNode.UV.U, endNode.UV.V);
            endNode.Normal = surface.GetNormal(endNode.UV.U, endNode.UV.V);

            PositionNormalUV revStartNode = new PositionNormalUV(meshInfo);
            revStartNode.UV = new UVPair(revOrgStartGlobalPoint.X, revOrgStartGlobalPoint.Y);
            // The reversed nodes take the position index of the matching node on this side, so
            // both faces refer to the same mesh vertex, while their UV and normal come from the
            // neighbouring face's surface.
            revStartNode.PositionIndex = startNode.PositionIndex;
            revStartNode.Normal = reversedCoEdge.ParentLoop.ParentFace.Surface.GetNormal(revStartNode.UV.U, revStartNode.UV.V);

            PositionNormalUV revMidNode = new PositionNormalUV(meshInfo);
            revMidNode.UV = new UVPair(revOrgMidGlobalPoint.X, revOrgMidGlobalPoint.Y);
            revMidNode.PositionIndex = midNode.PositionIndex;
            revMidNode.Normal = reversedCoEdge.ParentLoop.ParentFace.Surface.GetNormal(revMidNode.UV.U, revMidNode.UV.V);

            PositionNormalUV revEndNode = new PositionNormalUV(meshInfo);
            revEndNode.UV = new UVPair(revOrgEndGlobalPoint.X, revOrgEndGlobalPoint.Y);
            revEndNode.PositionIndex = endNode.PositionIndex;
            revEndNode.Normal = reversedCoEdge.ParentLoop.ParentFace.Surface.GetNormal(revEndNode.UV.U, revEndNode.UV.V);


            //Add to the list of vertices
            LinkedListNode<PositionNormalUV> startListNode = pos.AddLast(startNode);
            LinkedListNode<PositionNormalUV> midListNode = pos.AddLast(midNode);
            LinkedListNode<PositionNormalUV> endListNode = pos.AddLast(endNode);

            LinkedListNode<PositionNormalUV> revStartListNode = revPos.AddLast(revStartNode);
            LinkedListNode<PositionNormalUV> revMidListNode = revPos.AddLast(revMidNode);
            LinkedListNode<PositionNormalUV> revEndListNode = revPos.AddLast(revEndNode);
            

            //Create queues and add the first pairs
            Queue<CoEdgeNodePair> queue = new Queue<CoEdgeNodePair>();
            queue.Enqueue(new CoEdgeNodePair(startListNode, knotStart, midListNode, knotMid));
            queue.Enqueue(new CoEdgeNodePair(midListNode, knotMid, endListNode, knotEnd));

            Queue<CoEdgeNodePair> revQueue = new Queue<CoEdgeNodePair>();
            revQueue.Enqueue(new CoEdgeNodePair(revStartListNode, revKnotStart, revMidListNode, revKnotMid));
            revQueue.Enqueue(new CoEdgeNodePair(revMidListNode, revKnotMid, revEndListNode, revKnotEnd));

            while (queue.Count > 0)
            {
                CoEdgeNodePair pair = queue.Dequeue();
                // Dequeued together so that pair and revPair always describe corresponding
                // intervals; any continue below skips both.
                CoEdgeNodePair revPair = revQueue.Dequeue();
                
                double knotMidPair = (pair.tA + pair.tB) / 2;
                PRCVector3d curvePoint = Curve.GetPoint(knotMidPair);

                double revKnotMidPair = (revPair.tA + revPair.tB) / 2;
                PRCVector3d revCurvePoint = reversedCoEdge.Curve.GetPoint(revKnotMidPair);
 
                // Compute the mid point of the edge
                PRCVector3d curveMid = surface.GetPoint(curvePoint.X, curvePoint.Y);
                PRCVector3d pairMid = (pair.nodeA.Value.Position + pair.nodeB.Value.Position) / 2;

                PRCVector3d compA = pair.nodeA.Value.Position - curveMid;
                if (compA.LengthSquared() < minDist) continue;

                PRCVector3d compB = pair.nodeB.Value.Position - curveMid;
                if (compB.LengthSquared() < minDist) continue;

                // If this is not tiny . . . 
                if ((curveMid - pairMid).LengthSquared() <= maxDist && !Curve.IsNurbsPointInside(pair.tA, pair.tB)) continue;
                // . . . then generate a new nodes to insert


                PositionNormalUV midPairNode = new PositionNormalUV(meshInfo);
                midPairNode.UV = new UVPair(curvePoint.X, curvePoint.Y);
                midPairNode.Position = curveMid;
                midPairNode.Normal = surface.GetNormal(midPairNode.UV.U, midPairNode.UV.V);

                PositionNormalUV revMidPairNode = new PositionNormalUV(meshInfo);
                revMidPairNode.UV = new UVPair(revCurvePoint.X, revCurvePoint.Y);
                // Takes this side's surface point, so both inserted nodes share one 3D position.
                revMidPairNode.Position = curveMid;
                revMidPairNode.Normal = reversedCoEdge.ParentLoop.ParentFace.Surface.GetNormal(revMidPairNode.UV.U, revMidPairNode.UV.V);
                
                // Insert it for the two edges
                LinkedListNode<PositionNormalUV> revMidPairListNode = revPair.nodeA.List.AddAfter(revPair.nodeA, revMidPairNode);
                LinkedListNode<PositionNormalUV> midPairListNode = pair.nodeA.List.AddAfter(pair.nodeA, midPairNode);

                // Add more pairs if there is a difference
                if (!comparer.Equals(pair.tA, knotMidPair)) 
                {
                    // The reversed side is queued under the same condition as this side, which
                    // keeps the two queues aligned.
                    queue.Enqueue(new CoEdgeNodePair(pair.nodeA, pair.tA, midPairListNode, knotMidPair));
                    revQueue.Enqueue(new CoEdgeNodePair(revPair.nodeA, revPair.tA, revMidPairListNode, revKnotMidPair));
                }
                if (!comparer.Equals(knotMidPair, pair.tB)) 
                {
                    queue.Enqueue(new CoEdgeNodePair(midPairListNode, knotMidPair, pair.nodeB, pair.tB));
                    revQueue.Enqueue(new CoEdgeNodePair(revMidPairListNode, revKnotMidPair, revPair.nodeB, revPair.tB));
                }
            }

            List<PositionNormalUV> vertices = new List<PositionNormalUV>(pos);
            if (this.UVOrientation == 0) vertices.Reverse(); // clockwise = counterclockwise inside
            if (this.UVOrientation == 2) throw new NotImplementedException("unknown UV coedge orientation!");

            return vertices;
        }


        /// <summary>
        /// Computes a list of vertices (which are vectors of 3D geometry points).
        /// </summary>
        /// <param name="maxDist">Max distance to actual geometry</param>
        internal List<PRCVector3d> GetVerticesUV(double maxDist, double minDist, APRCSurface surface)
        {
            // For a UV curve it samples Curve over the surface with parameter arguments 0 and 1
            // and flips by UVOrientation; for a space curve it takes the edge's vertices and flips
            // by EdgeOrientation.
            List<PRCVector3d> vertices;

            // UVCurve
            if (IsUVCurve)
            {
                vertices = Curve.GetNurbsVerticesOnedim(surface, maxDist, minDist, 0, 1);
                if (UVOrientation == 0) vertices.Reverse(); // clockwise = counterclockwise inside
                if (UVOrientation == 2) throw new NotImplementedException("unknown UV coedge orientation!");
            }
            // Space Curve
            else
            {
                vertices = Edge.GetVertices(maxDist, minDist);

                if (EdgeOrientation == 0) vertices.Reverse();
                if (EdgeOrientation == 2) throw new NotImplementedException("unknown coedge orientation!");
            }

            return vertices;
        }


        /// <summary>
        /// Returns mesh vertex indices. The UV path first looks in meshInfo for indices stored
        /// under this coedge and returns them unchanged on a hit. On a miss it samples the curve,
        /// adds each point with AddVertex, stores the list and then applies UVOrientation. The
        /// space-curve path hands off to the edge and applies EdgeOrientation.
        /// </summary>
        internal List<int> GetMeshingVertices(MeshInformation meshInfo, double maxDist, double minDist, APRCSurface surface, PRCTopoCoEdge reversedCoEdge)
        {
            List<int> vertices;

            // UVCurve
            if (IsUVCurve)
            {
                if (meshInfo.GetUVCurvePoints(this, out vertices)) return vertices;

                List<PRCVector3d> uvVertices = Curve.GetNurbsVerticesOnedim(surface, maxDist, minDist, 0, 1);
                vertices = new List<int>(uvVertices.Count);
                foreach (var vertex in uvVertices) vertices.Add(meshInfo.AddVertex(vertex));
                meshInfo.SetUVCurvePoints(this, vertices);

                if (UVOrientation == 0) vertices.Reverse(); // clockwise = counterclockwise inside
                if (UVOrientation == 2) throw new NotImplementedException("unknown UV coedge orientation!");
                
            }
            // Space Curve
            else
            {
                vertices = Edge.GetMeshingVertices(meshInfo, maxDist, minDist);

                if (EdgeOrientation == 0) vertices.Reverse();
                if (EdgeOrientation == 2) throw new NotImplementedException("unknown coedge orientation!");
            }

            return vertices;
        }

        internal PRCVector3d GetStartVertex()
        {
            // EdgeOrientation 1 keeps the edge's direction; 0, 2 or any other value makes the
            // edge's end vertex this coedge's start.
            return EdgeOrientation != 1 ? Edge.EndVertex : Edge.StartVertex;
        }


        internal PRCVector3d GetEndVertex()
        {
            return EdgeOrientation != 1 ? Edge.StartVertex : Edge.EndVertex;
        }


        internal bool IsStartVertex(PRCCoEdgeInLoop pNextCoEdge, double tolerance)
        {
            // Checks, within tolerance, that this coedge begins where the coedge held in
            // pNextCoEdge ends.
            return Vector3PRCComparer.VectorCompare(this.GetStartVertex(), pNextCoEdge.NextCoEdge.GetEndVertex(), tolerance);
        }


        internal bool IsEndVertex(PRCCoEdgeInLoop pNextCoEdge, double tolerance)
        {
            // Checks, within tolerance, that this coedge ends where the coedge held in pNextCoEdge
            // starts.
            return Vector3PRCComparer.VectorCompare(this.GetEndVertex(), pNextCoEdge.NextCoEdge.GetStartVertex(), tolerance);
        }

        /// <summary>
        /// One queued interval for the bisection: two list nodes that were adjacent when queued,
        /// and the curve parameters at which they were sampled.
        /// </summary>
        internal class CoEdgeNodePair
        {
            public LinkedListNode<PositionNormalUV> nodeA;
            public double tA;
            public LinkedListNode<PositionNormalUV> nodeB;
            public double tB;

            public CoEdgeNodePair(LinkedListNode<PositionNormalUV> pA, double pTA, LinkedListNode<PositionNormalUV> pB, double pTB)
            {
                nodeA = pA;
                tA = pTA;
                nodeB = pB;
                tB = pTB;
            }
        }
    }
}
