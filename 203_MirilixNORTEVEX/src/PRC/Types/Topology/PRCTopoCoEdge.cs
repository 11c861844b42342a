/*
 * Reads a coedge record from a PRC stream and turns it into ordered boundary points for meshing a
 * face. A coedge pairs a shared PRCTopoEdge with its own NURBS curve in the face's UV space and
 * with two orientation bytes, all filled by Read. ParentLoop is not read and is set through its
 * public setter. GetPrimitiveEvaluation subdivides the UV curve adaptively on the face surface.
 * When a neighbouring coedge is passed, it refines that coedge's curve in lockstep so both sides
 * split at the same steps. The remaining methods return edge points or mesh indices in coedge
 * direction, or test start and end matching inside a loop.
 */
using System;
using System.Collections.Generic;
using Mirilix.NORTEVEX.Meshing;
using Mirilix.NORTEVEX.PRC.Content.Data;
using Mirilix.NORTEVEX.PRC.Exceptions;
using Mirilix.NORTEVEX.PRC.Types.Curve;
using Mirilix.NORTEVEX.PRC.Types.Surface;

namespace Mirilix.NORTEVEX.PRC.Types.Topology
{
    /// <summary>
    /// Defines a TopoCoEdge
    /// </summary>
    public class PRCTopoCoEdge : APRCTopo
    {
        private PRCBaseTopology m_baseTopology;
        private PRCTopoEdge m_edge;
        private PRCCurveNURBS m_curve;
        /// <summary>
        /// Read as a byte. GetStart and GetEnd swap the edge's vertices when it is 1, while the
        /// edge evaluation paths reverse points when it is 0 and throw when it is 2.
        /// </summary>
        private Byte m_edgeOrientation;
        /// <summary>
        /// Same rule for the UV curve paths: 0 reverses the tessellated or refined points, 2
        /// throws, and any other value keeps curve order.
        /// </summary>
        private Byte m_uvOrientation;
        /// <summary>
        /// Not filled by Read. The neighbour branch of GetPrimitiveEvaluation reads
        /// neighbor.ParentLoop.ParentFace.Surface, so it must be set on the neighbour before that
        /// call.
        /// </summary>
        private PRCTopoLoop m_parentLoop;



        /// <summary>
        /// Base information.
        /// </summary>
        public PRCBaseTopology BaseTopology
        {
            get { return m_baseTopology; }
            private set { m_baseTopology = value; }
        }

        /// <summary>
        /// PRCTopoEdge reference containing surface coordinates.
        /// </summary>
        public PRCTopoEdge Edge
        {
            get { return m_edge; }
            private set { m_edge = value; }
        }

        /// <summary>
        /// This entity's parameters.
        /// </summary>
        public PRCCurveNURBS Curve
        {
            get { return m_curve; }
            private set { m_curve = value; }
        }

        /// <summary>
        /// Orientation with respect to the associated face.
        /// </summary>
        public Byte EdgeOrientation
        {
            get { return m_edgeOrientation; }
            private set { m_edgeOrientation = value; }
        }

        /// <summary>
        /// UV orientation.
        /// </summary>
        public Byte UVOrientation
        {
            get { return m_uvOrientation; }
            private set { m_uvOrientation = value; }
        }

        /// <summary>
        /// Whether this coedge is a UV curve.
        /// </summary>
        public Boolean IsUVCurve
        {
            // True when the shared edge carries no 3D curve, so only the UV curve describes the
            // geometry. Edge and Edge.Curve must be non-null for this to evaluate.
            get { return Edge.Curve.Curve == null; }
        }

        /// <summary>
        /// This coedge's parent loop.
        /// </summary>
        public PRCTopoLoop ParentLoop
        {
            get { return m_parentLoop; }
            set { m_parentLoop = value; }
        }


        /// <summary>
        /// Creates a new, empty PRCTopoCoEdge.
        /// </summary>
        public PRCTopoCoEdge()
            : base(147, false)
        {
        }


        /// <summary>
        /// When typeId is true the type identifier is read first, and a value other than 147
        /// returns null after that integer has been consumed. With typeId false the caller has
        /// already read it.
        /// </summary>
        internal static PRCTopoCoEdge Read(PRCReader reader, PRCTopoContext context, Boolean typeId = true)
        {
            if (typeId && reader.ReadUnsignedInteger("coedge type") != 147)
            {
                return null;
            }

            reader.Indent("TopoCoEdge");

            PRCTopoCoEdge coEdge = new PRCTopoCoEdge();

            // Fields are read in stream order: base data, the edge pointer, the curve pointer
            // resolved through context, then the two orientation bytes. The casts throw if a
            // pointer resolves to another type.
            coEdge.BaseTopology = PRCBaseTopology.Read(reader);
            coEdge.Edge = (PRCTopoEdge)PRCPtrTopology.Read(reader, context);
            coEdge.Curve = (PRCCurveNURBS)PRCPtrCurve.Read(reader, context).Curve(context);
            coEdge.EdgeOrientation = reader.ReadCharacter("EdgeOrientation");
            coEdge.UVOrientation = reader.ReadCharacter("UVOrientation");

            reader.Dedent("TopoCoEdge");

            return coEdge;
        }

        /// <summary>
        /// Adaptive subdivision of the UV curve alone. It seeds three points at the first knot, the
        /// midpoint and the last knot, evaluates each on surface for position and normal, and
        /// splits intervals breadth-first until they pass the flatness test.
        /// </summary>
        private List<PositionNormalUV> GetUVCurvePrimitiveEvaluation(MeshInformation mesh,
            Double chordHeightMaximum, Double uvTolerance, APRCSurface surface)
        {
            DoubleComparer doubleComparer = new DoubleComparer();
            LinkedList<PositionNormalUV> circularList = new LinkedList<PositionNormalUV>();

            // The parameter range comes from the first and last knots; for knots running 0 to 4
            // the seed points sit at t = 0, 2 and 4.
            Double tMin = Curve.Knots[0];
            Double tMax = Curve.Knots[Curve.KnotCount - 1];
            Double tMid = (tMin + tMax) / 2;

            BBVector3 uvMin = Curve.GetPoint(tMin);
            BBVector3 uvMid = Curve.GetPoint(tMid);
            BBVector3 uvMax = Curve.GetPoint(tMax);

            PositionNormalUV vA = new PositionNormalUV(mesh);
            vA.UV = new BBVector2(uvMin.X, uvMin.Y);
            vA.Position = surface.GetPoint(vA.UV.X, vA.UV.Y);
            vA.Normal = surface.GetNormal(vA.UV.X, vA.UV.Y);

            PositionNormalUV vB = new PositionNormalUV(mesh);
            vB.UV = new BBVector2(uvMid.X, uvMid.Y);
            vB.Position = surface.GetPoint(vB.UV.X, vB.UV.Y);
            vB.Normal = surface.GetNormal(vB.UV.X, vB.UV.Y);

            PositionNormalUV vC = new PositionNormalUV(mesh);
            vC.UV = new BBVector2(uvMax.X, uvMax.Y);
            vC.Position = surface.GetPoint(vC.UV.X, vC.UV.Y);
            vC.Normal = surface.GetNormal(vC.UV.X, vC.UV.Y);

            // The linked list stays in parameter order because each new point is inserted directly
            // after the start node of the interval it splits.
            LinkedListNode<PositionNormalUV> vALN = circularList.AddLast(vA);
            LinkedListNode<PositionNormalUV> vBLN = circularList.AddLast(vB);
            LinkedListNode<PositionNormalUV> vCLN = circularList.AddLast(vC);
            
            // Each queued pair is an interval between two list nodes that are adjacent when
            // enqueued; the halves [tMin,tMid] and [tMid,tMax] seed the queue.
            Queue<CoEdgeNodePair> queue = new Queue<CoEdgeNodePair>();
            queue.Enqueue(new CoEdgeNodePair(vALN, tMin, vBLN, tMid));
            queue.Enqueue(new CoEdgeNodePair(vBLN, tMid, vCLN, tMax));

            List<CoEdgeNodePair> refined = new List<CoEdgeNodePair>();

            while (queue.Count > 0)
            {
                CoEdgeNodePair toRefine = queue.Dequeue();
                Double t = (toRefine.tA + toRefine.tB) / 2;
                BBVector3 uv = Curve.GetPoint(t);
                BBVector3 position = surface.GetPoint(uv.X, uv.Y);
                // idealPosition is the chord midpoint, and the squared distance from it to the
                // true surface point is the sag tested against chordHeightMaximum.
                BBVector3 idealPosition = (toRefine.nodeA.Value.Position + toRefine.nodeB.Value.Position) / 2;

                Double length = (position - idealPosition).LengthSquared();
                BBVector3 v1 = toRefine.nodeA.Value.Position - position;
                BBVector3 v2 = toRefine.nodeB.Value.Position - position;
              
                // An interval is split only when the new point is at least uvTolerance away from
                // both ends, measured as a squared distance. It must also have either too much sag
                // or a curve that reports several spans between tA and tB; otherwise the interval
                // is final. Example: for t from 0 to 2 the test point is t = 1, and a split queues
                // [0,1] and [1,2].
                if (v1.LengthSquared() >= uvTolerance &&
                    v2.LengthSquared() >= uvTolerance && 
                        ((length > chordHeightMaximum) ||
                         (Curve.IsBoundingBoxMultipleSpans(toRefine.tA, toRefine.tB))))
                {
                    PositionNormalUV v = new PositionNormalUV(mesh);
                    v.UV = new BBVector2(uv.X, uv.Y);
                    v.Position = position;
                    v.Normal = surface.GetNormal(v.UV.X, v.UV.Y);

                    LinkedListNode<PositionNormalUV> ln = toRefine.nodeA.List.AddAfter(toRefine.nodeA, v);

                    // A half whose ends are equal under DoubleComparer is not requeued, which
                    // stops subdivision once the parameter step collapses.
                    if (!doubleComparer.Equals(toRefine.tA, t))
                    {
                        queue.Enqueue(new CoEdgeNodePair(toRefine.nodeA, toRefine.tA, ln, t));
                    }

                    if (!doubleComparer.Equals(t, toRefine.tB))
                    {
                        queue.Enqueue(new CoEdgeNodePair(ln, t, toRefine.nodeB, toRefine.tB));
                    }

                    refined.Add(toRefine);
                }
            }

            List<PositionNormalUV> values = new List<PositionNormalUV>(circularList);
            // Order follows UVOrientation: 0 reverses, 2 throws after all refinement work is done,
            // and any other value keeps curve order.
            if (UVOrientation == 0)
            {
                values.Reverse();
            }

            if (UVOrientation == 2)
            {
                throw new NotImplementedException("unknown UV coedge orientation!");
            }
            return values;
        }


        /// <summary>
        /// One pending interval: two nodes of a point list and their curve parameters, held in the
        /// same order as the nodes.
        /// </summary>
        internal class CoEdgeNodePair
        {
            public LinkedListNode<PositionNormalUV> nodeA;
            public LinkedListNode<PositionNormalUV> nodeB;

            public Double tA;
            public Double tB;

            public CoEdgeNodePair(LinkedListNode<PositionNormalUV> pA, Double pTA,
                LinkedListNode<PositionNormalUV> pB, Double pTB)
            {
                nodeA = pA;
                tA = pTA;

                nodeB = pB;
                tB = pTB;
            }
        }

        /// <summary>
        /// With a neighbour coedge, refines this curve and the neighbour's curve together so both
        /// faces get boundary vertices at the same positions. Without one it falls back to the
        /// UV-only refinement.
        /// </summary>
        internal List<PositionNormalUV> GetPrimitiveEvaluation(MeshInformation mesh,
            Double chordHeightMaximum, Double uvTolerance, APRCSurface surface, PRCTopoCoEdge neighbor)
        {
            // if there is no neighbor, continue with parameter type based evaluation of coedge
            if (neighbor == null)
            {
                return GetUVCurvePrimitiveEvaluation(mesh, chordHeightMaximum, uvTolerance, surface);
            }

            DoubleComparer doubleComparer = new DoubleComparer();
            LinkedList<PositionNormalUV> circularList = new LinkedList<PositionNormalUV>();
            LinkedList<PositionNormalUV> neighborCircluarList = new LinkedList<PositionNormalUV>();
            Double tMin = Curve.Knots[0];
            Double tMax = Curve.Knots[Curve.KnotCount - 1];
            Double tMid = (tMin + tMax)/2;

            // The neighbour's own parameter range is bisected the same way as this curve's, so the
            // splits on both sides correspond by parameter fraction, not by distance.
            Double uMin = neighbor.Curve.Knots[0];
            Double uMax = neighbor.Curve.Knots[neighbor.Curve.KnotCount - 1];
            Double uMid = (uMin + uMax)/2;

            BBVector3 uvMin = Curve.GetPoint(tMin);
            BBVector3 uvMid = Curve.GetPoint(tMid);
            BBVector3 uvMax = Curve.GetPoint(tMax);

            BBVector3 nMin = neighbor.Curve.GetPoint(uMin);
            BBVector3 nMid = neighbor.Curve.GetPoint(uMid);
            BBVector3 nMax = neighbor.Curve.GetPoint(uMax);

            PositionNormalUV vA = new PositionNormalUV(mesh);
            vA.UV = new BBVector2(uvMin.X, uvMin.Y);
            vA.Position = surface.GetPoint(vA.UV.X, vA.UV.Y);
            vA.Normal = surface.GetNormal(vA.UV.X, vA.UV.Y);

            PositionNormalUV vB = new PositionNormalUV(mesh);
            vB.UV = new BBVector2(uvMid.X, uvMid.Y);
            vB.Position = surface.GetPoint(vB.UV.X, vB.UV.Y);
            vB.Normal = surface.GetNormal(vB.UV.X, vB.UV.Y);

            PositionNormalUV vC = new PositionNormalUV(mesh);
            vC.UV = new BBVector2(uvMax.X, uvMax.Y);
            vC.Position = surface.GetPoint(vC.UV.X, vC.UV.Y);
            vC.Normal = surface.GetNormal(vC.UV.X, vC.UV.Y);

            // Neighbour seed points reuse the PositionIndex of the matching vA, vB and vC, so they
            // refer to the same positions as this side. Their UV and normal come from the
            // neighbour curve and the neighbour's face surface.
            PositionNormalUV nA = new PositionNormalUV(mesh);
            nA.UV = new BBVector2(nMin.X, nMin.Y);
            nA.PositionIndex = vA.PositionIndex;
            nA.Normal = neighbor.ParentLoop.ParentFace.Surface.GetNormal(nA.UV.X, nA.UV.Y);

            PositionNormalUV nB = new PositionNormalUV(mesh);
            nB.UV = new BBVector2(nMid.X, nMid.Y);
            nB.PositionIndex = vB.PositionIndex;
            nB.Normal = neighbor.ParentLoop.ParentFace.Surface.GetNormal(nB.UV.X, nB.UV.Y);

            PositionNormalUV nC = new PositionNormalUV(mesh);
            nC.UV = new BBVector2(nMax.X, nMax.Y);
            nC.PositionIndex = vC.PositionIndex;
            nC.Normal = neighbor.ParentLoop.ParentFace.Surface.GetNormal(nC.UV.X, nC.UV.Y);


            LinkedListNode<PositionNormalUV> vALN = circularList.AddLast(vA);
            LinkedListNode<PositionNormalUV> vBLN = circularList.AddLast(vB);
            LinkedListNode<PositionNormalUV> vCLN = circularList.AddLast(vC);

            LinkedListNode<PositionNormalUV> nALN = neighborCircluarList.AddLast(nA);
            LinkedListNode<PositionNormalUV> nBLN = neighborCircluarList.AddLast(nB);
            LinkedListNode<PositionNormalUV> nCLN = neighborCircluarList.AddLast(nC);

            Queue<CoEdgeNodePair> queue = new Queue<CoEdgeNodePair>();
            queue.Enqueue(new CoEdgeNodePair(vALN, tMin, vBLN, tMid));
            queue.Enqueue(new CoEdgeNodePair(vBLN, tMid, vCLN, tMax));

            // The two queues are filled and emptied in lockstep, so each dequeue pairs an interval
            // of this curve with the matching neighbour interval. The split test uses only this
            // side's geometry.
            Queue<CoEdgeNodePair> neighborQueue = new Queue<CoEdgeNodePair>();
            neighborQueue.Enqueue(new CoEdgeNodePair(nALN, uMin, nBLN, uMid));
            neighborQueue.Enqueue(new CoEdgeNodePair(nBLN, uMid, nCLN, uMax));

            while (queue.Count > 0)
            {

                CoEdgeNodePair toRefine = queue.Dequeue();
                CoEdgeNodePair toRefineNeighbor = neighborQueue.Dequeue();

                Double t = (toRefine.tA + toRefine.tB) / 2;
                Double u = (toRefineNeighbor.tA + toRefineNeighbor.tB) / 2;

                BBVector3 uv = Curve.GetPoint(t);
                BBVector3 uvw = neighbor.Curve.GetPoint(u);

                BBVector3 position = surface.GetPoint(uv.X, uv.Y);
                BBVector3 idealPosition = (toRefine.nodeA.Value.Position + toRefine.nodeB.Value.Position) / 2;

                Double length = (position - idealPosition).LengthSquared();
                BBVector3 v1 = toRefine.nodeA.Value.Position - position;
                BBVector3 v2 = toRefine.nodeB.Value.Position - position;

                if (v1.LengthSquared() >= uvTolerance &&
                    v2.LengthSquared() >= uvTolerance &&
                        ((length > chordHeightMaximum) ||
                         (Curve.IsBoundingBoxMultipleSpans(toRefine.tA, toRefine.tB))))
                {
                    PositionNormalUV v = new PositionNormalUV(mesh);
                    v.UV = new BBVector2(uv.X, uv.Y);
                    v.Position = position;
                    v.Normal = surface.GetNormal(v.UV.X, v.UV.Y);
                    
                    PositionNormalUV n = new PositionNormalUV(mesh);
                    n.UV = new BBVector2(uvw.X, uvw.Y);
                    // The neighbour point takes this side's surface position rather than one
                    // evaluated on the neighbour surface, so shared boundary positions stay
                    // identical.
                    n.Position = position;
                    n.Normal = neighbor.ParentLoop.ParentFace.Surface.GetNormal(n.UV.X, n.UV.Y);

                    LinkedListNode<PositionNormalUV> neighborln = toRefineNeighbor.nodeA.List.AddAfter(toRefineNeighbor.nodeA, n);
                    LinkedListNode<PositionNormalUV> ln = toRefine.nodeA.List.AddAfter(toRefine.nodeA, v);

                    // Each half is enqueued on both queues at once, which keeps the pairing intact
                    // for the next dequeue.
                    if (!doubleComparer.Equals(toRefine.tA, t))
                    {
                        queue.Enqueue(new CoEdgeNodePair(toRefine.nodeA, toRefine.tA, ln, t));
                        neighborQueue.Enqueue(new CoEdgeNodePair(toRefineNeighbor.nodeA, toRefineNeighbor.tA, neighborln, u));
                    }

                    if (!doubleComparer.Equals(t, toRefine.tB))
                    {
                        queue.Enqueue(new CoEdgeNodePair(ln, t, toRefine.nodeB, toRefine.tB));
                        neighborQueue.Enqueue(new CoEdgeNodePair(neighborln, u, toRefineNeighbor.nodeB, toRefineNeighbor.tB));
                    }
                }

            }

            // The result is ordered by UVOrientation exactly as in the UV-only method.
            List<PositionNormalUV> values = new List<PositionNormalUV>(circularList);
            if (UVOrientation == 0)
            {
                values.Reverse();
            }

            if (UVOrientation == 2)
            {
                throw new NotImplementedException("unknown UV coedge orientation!");
            }
            return values;
        }

        /// <summary>
        /// Returns 3D points in coedge direction. A UV-only coedge tessellates its curve on surface
        /// over parameters 0 to 1 and is ordered by UVOrientation. Otherwise the shared edge is
        /// evaluated and ordered by EdgeOrientation. In both cases 0 reverses and 2 throws.
        /// </summary>
        internal List<BBVector3> GetPrimitiveEvaluation(Double tolerance, Double chord, APRCSurface surface)
        {
            List<BBVector3> points;
            if(IsUVCurve)
            {
                points = Curve.Tessellate(surface, tolerance, chord, 0.0, 1.0);
                if (UVOrientation == 0)
                {
                    points.Reverse();
                }

                if (UVOrientation == 2)
                {
                    throw new NotImplementedException("unknown UV coedge orientation!");
                }

            }
            else
            {
                points = Edge.GetPrimitiveEvaluation(tolerance, chord);
                if (EdgeOrientation == 0)
                {
                    points.Reverse();
                }

                if (EdgeOrientation == 2)
                {
                    throw new NotImplementedException("unknown coedge orientation!");
                }
            }
            return points;
        }

        /// <summary>
        /// Same choice of source and orientation as the point version, but returns mesh vertex
        /// indices. For UV curves each point is added to mesh in curve order before any reversal,
        /// so reversing only reorders the indices.
        /// </summary>
        internal List<int> GetEvaluationLines(MeshInformation mesh, Double tolerance, Double chord, APRCSurface surface, PRCTopoCoEdge neighbor)
        {
            List<int> primitives;
            if (IsUVCurve)
            {
                List<BBVector3> values = Curve.Tessellate(surface, tolerance, chord, 0.0, 1.0);
                primitives = new List<int>(values.Count);
                foreach (BBVector3 v in values)
                {
                    primitives.Add(mesh.AddVertex(v));
                }
                if (UVOrientation == 0)
                {
                    primitives.Reverse();
                }

                if (UVOrientation == 2)
                {
                    throw new NotImplementedException("unknown UV coedge orientation!");
                }

            }
            else
            {
                primitives = Edge.Tessellate(mesh, tolerance, chord);
                if (EdgeOrientation == 0)
                {
                    primitives.Reverse();
                }

                if (EdgeOrientation == 2)
                {
                    throw new NotImplementedException("unknown coedge orientation!");
                }
            }
            return primitives;
        }
        

        /// <summary>
        /// EdgeOrientation 1 swaps the edge's vertices; any other value, including 0, keeps the
        /// edge's start as the coedge start.
        /// </summary>
        internal BBVector3 GetStart()
        {
            return EdgeOrientation == 1 ? Edge.EndVertex : Edge.StartVertex;
        }
        internal BBVector3 GetEnd()
        {
            return EdgeOrientation == 1 ? Edge.StartVertex : Edge.EndVertex;
        }

        /// <summary>
        /// Compares the end of this coedge to the start of another coedge
        /// </summary>
        /// <param name="nextCoedge">The other coedge</param>
        /// <param name="epsilon">Tolerance to use for comparison</param>
        internal Boolean IsEndToNextStart(PRCCoEdgeInLoop nextCoedge, Double epsilon)
        {
            return BBVector3.Compare(this.GetEnd(), nextCoedge.NextCoEdge.GetStart(), epsilon);
        }

        /// <summary>
        /// Mirror test: this coedge's oriented start against the oriented end of the given entry's
        /// NextCoEdge.
        /// </summary>
        internal Boolean IsStartToNextEnd(PRCCoEdgeInLoop nextCoedge, Double epsilon)
        {
            return BBVector3.Compare(this.GetStart(), nextCoedge.NextCoEdge.GetEnd(), epsilon);

        }
    }
}
