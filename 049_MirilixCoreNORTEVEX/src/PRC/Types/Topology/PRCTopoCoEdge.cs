/*
 * Reads a PRC co-edge record and turns it into ordered boundary samples for meshing one face. A
 * co-edge pairs a shared PRCTopoEdge with a NURBS curve whose X and Y are surface UV coordinates.
 * When the edge has no 3D curve (IsUVCurve), points come from that UV curve evaluated on the
 * face's surface; otherwise they come from the edge itself. The parameterized methods subdivide
 * the UV curve adaptively, using a queue of parameter spans over a linked list of samples. They
 * can mirror every split on a neighbouring co-edge so that both faces share position indices.
 * EdgeOrientation and UVOrientation decide whether results are reversed.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX.Meshing;
using Mirilix.Core.NORTEVEX.PRC.Content.Data;
using Mirilix.Core.NORTEVEX.PRC.Types.Curve;
using Mirilix.Core.NORTEVEX.PRC.Types.Surface;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology {
  public class PRCTopoCoEdge : APRCTopo {
    public PRCBaseTopology BaseTopology { get; private set; }
    public PRCTopoEdge Edge { get; private set; }
    public PRCCurveNURBS Curve { get; private set; }
    /// <summary>
    /// In GetPoints, 0 reverses the edge's points and 2 throws. Start and End swap the edge's
    /// vertices for any value other than 1.
    /// </summary>
    public byte EdgeOrientation { get; private set; }
    /// <summary>
    /// Uses the same convention for UV curve samples: 0 reverses them, 2 throws, and any other
    /// value keeps curve order.
    /// </summary>
    public byte UVOrientation { get; private set; }

    /// <summary>
    /// True when the underlying wire edge carries no 3D curve, so the co-edge's UV curve on the
    /// face surface is the only geometry to sample.
    /// </summary>
    public bool IsUVCurve {
      get { return this.Edge.Curve.Curve == null; }
    }

    /// <summary>
    /// Assigned from outside after reading. The neighbor path reads
    /// pNeighbor.ParentLoop.ParentFace.Surface, so it must be set before that runs.
    /// </summary>
    public PRCTopoLoop ParentLoop { get; set; }

    public PRCTopoCoEdge() :
      base(147u, false) {
    }

    /// <summary>
    /// Returns null without reading further when the leading type is not 147; with pReadType false
    /// the caller has already consumed the tag. Fields are read in stream order, so these calls
    /// must stay in this sequence.
    /// </summary>
    internal static PRCTopoCoEdge Read(PRCReader prcReader, PRCTopoContext pContext, bool pReadType = true) {
      if (pReadType) {
        var type = prcReader.ReadUnsignedInteger("coedge type");
        if (type != 147u)
          return null;
      }
      prcReader.Indent("TopoCoEdge");
      var coedge = new PRCTopoCoEdge();
      coedge.BaseTopology = PRCBaseTopology.Read(prcReader);
      coedge.Edge         = (PRCTopoEdge) PRCPtrTopology.Read(prcReader, pContext);
      // The curve pointer is resolved through the context and cast to NURBS, so the cast throws if
      // it resolves to any other curve type.
      coedge.Curve        = (PRCCurveNURBS) PRCPtrCurve.Read(prcReader, pContext).GetCurve(pContext);
      coedge.EdgeOrientation = prcReader.ReadCharacter("EdgeOrientation");
      coedge.UVOrientation   = prcReader.ReadCharacter("UVOrientation");
      prcReader.Dedent("TopoCoEdge");
      return coedge;
    }

    /// <summary>
    /// Starts from the first knot, the middle parameter and the last knot, then splits spans
    /// breadth-first. Each dequeued span is tested at its parameter midpoint by comparing the
    /// surface point there with the chord midpoint of its two samples. A new sample is inserted
    /// after nodeA when the squared gap exceeds pTolerance or the knot-span test asks for it.
    /// </summary>
    List<PositionNormalUV> GetParameterizedPointsNoNeighbor(MeshInformation pMeshInfo, double pTolerance, double pMinimumEdgeLength, APRCSurface pSurface) {
      DoubleComparer comparer = new DoubleComparer();
      var orderedParamaterizedPoints = new LinkedList<PositionNormalUV>();
      // Example: knots {0,0,0,1,1,1} give KnotCount 6, tStart 0, tEnd Knots[5] = 1 and tMid 0.5.
      // The first spans are then [0,0.5] and [0.5,1], and the first split of [0,0.5] tests t =
      // 0.25.
      double tStart = Curve.Knots[0];
      double tEnd = Curve.Knots[(int) Curve.KnotCount - 1];
      double tMid = (tStart + tEnd) / 2.0;
      BBVector3 paramStart = Curve.GetPoint(tStart);
      BBVector3 paramMid = Curve.GetPoint(tMid);
      BBVector3 paramEnd = Curve.GetPoint(tEnd);

      PositionNormalUV vStart = new PositionNormalUV(pMeshInfo);
      // Only X and Y of the curve point serve as surface UV; Z is dropped.
      vStart.UV = new BBVector2(paramStart.X, paramStart.Y);
      vStart.Position = pSurface.GetPoint(vStart.UV.X, vStart.UV.Y);
      vStart.Normal = pSurface.GetNormal(vStart.UV.X, vStart.UV.Y);

      PositionNormalUV vMid = new PositionNormalUV(pMeshInfo);
      vMid.UV = new BBVector2(paramMid.X, paramMid.Y);
      vMid.Position = pSurface.GetPoint(vMid.UV.X, vMid.UV.Y);
      vMid.Normal = pSurface.GetNormal(vMid.UV.X, vMid.UV.Y);

      PositionNormalUV vEnd = new PositionNormalUV(pMeshInfo);
      vEnd.UV = new BBVector2(paramEnd.X, paramEnd.Y);
      vEnd.Position = pSurface.GetPoint(vEnd.UV.X, vEnd.UV.Y);
      vEnd.Normal = pSurface.GetNormal(vEnd.UV.X, vEnd.UV.Y);

      // The linked list holds samples in parameter order. A span's two nodes are still adjacent
      // when it is dequeued, so inserting after nodeA keeps that order without any reindexing.
      var n0 = orderedParamaterizedPoints.AddLast(vStart);
      var n1 = orderedParamaterizedPoints.AddLast(vMid);
      var n2 = orderedParamaterizedPoints.AddLast(vEnd);

      var toProcess = new Queue<CoEdgeNodePair>();
      toProcess.Enqueue(new CoEdgeNodePair(n0, tStart, n1, tMid));
      toProcess.Enqueue(new CoEdgeNodePair(n1, tMid, n2, tEnd));

      var processed = new List<CoEdgeNodePair>();
      while (toProcess.Count > 0) {
        var check = toProcess.Dequeue();
        double tCheck = (check.tA + check.tB) / 2.0;
        var paramPointCheck = Curve.GetPoint(tCheck);

        var expectedPointCheck = pSurface.GetPoint(paramPointCheck.X, paramPointCheck.Y);
        var actualPointChecK = (check.nodeA.Value.Position + check.nodeB.Value.Position) / 2.0;

        // pMinimumEdgeLength is compared with a squared distance, so it acts as a squared length.
        // A span whose tested point is that close to either end is not refined further.
        if ((check.nodeA.Value.Position - expectedPointCheck).LengthSquared() < pMinimumEdgeLength ||
            (check.nodeB.Value.Position - expectedPointCheck).LengthSquared() < pMinimumEdgeLength)
          continue;

        // pTolerance is likewise a squared deviation, here between the surface point and the
        // straight chord midpoint.
        if ((expectedPointCheck - actualPointChecK).LengthSquared() > pTolerance ||
            Curve.LargeKnotSpanDifference(check.tA, check.tB)) {
          PositionNormalUV vMidCheck = new PositionNormalUV(pMeshInfo);
          vMidCheck.UV = new BBVector2(paramPointCheck.X, paramPointCheck.Y);
          vMidCheck.Position = expectedPointCheck;
          vMidCheck.Normal = pSurface.GetNormal(vMidCheck.UV.X, vMidCheck.UV.Y);
          var nMid = check.nodeA.List.AddAfter(check.nodeA, vMidCheck);

          // Child spans whose ends DoubleComparer treats as equal are not queued, which ends
          // subdivision once the parameter interval collapses.
          if (!comparer.Equals(check.tA, tCheck)) {
            toProcess.Enqueue(new CoEdgeNodePair(check.nodeA, check.tA, nMid, tCheck));
          }

          if (!comparer.Equals(tCheck, check.tB)) {
            toProcess.Enqueue(new CoEdgeNodePair(nMid, tCheck, check.nodeB, check.tB));
          }

          processed.Add(check);
        }
      }

      var ordered = new List<PositionNormalUV>(orderedParamaterizedPoints);
      // The list is built in curve-parameter order, so orientation is applied only once, at the
      // end.
      if (UVOrientation == 0) {
        ordered.Reverse();
      } else if (UVOrientation == 2) {
        throw new NotImplementedException("unknown UV coedge orientation!");
      }

      return ordered;
    }

    /// <summary>
    /// Without a neighbor this delegates to the single-sided sampler. Otherwise it runs the same
    /// subdivision on this co-edge while keeping a second, parallel span queue and sample list for
    /// pNeighbor's curve. Both are split at their parameter midpoints so the two sides get matching
    /// sample counts.
    /// </summary>
    internal List<PositionNormalUV> GetParameterizedPoints(MeshInformation pMeshInfo, double pTolerance, double pMinimumEdgeLength, APRCSurface pSurface, PRCTopoCoEdge pNeighbor) {
      if (pNeighbor == null) {
        return GetParameterizedPointsNoNeighbor(pMeshInfo, pTolerance, pMinimumEdgeLength, pSurface);
      }
      DoubleComparer comparer = new DoubleComparer();
      var orderedParamaterizedPoints = new LinkedList<PositionNormalUV>();
      var orderedNeighborParamaterizedPoints = new LinkedList<PositionNormalUV>();

      double tStart = Curve.Knots[0];
      double tEnd = Curve.Knots[(int) Curve.KnotCount - 1];
      double tMid = (tStart + tEnd) / 2.0;

      // The neighbor's own parameter range is bisected independently, so matching relies on both
      // curves being split in the same pattern, not on equal parameter values.
      double tNeighborStart = pNeighbor.Curve.Knots[0];
      double tNeighborEnd = pNeighbor.Curve.Knots[(int) pNeighbor.Curve.KnotCount - 1];
      double tNeighborMid = (tNeighborStart + tNeighborEnd) / 2.0;

      BBVector3 paramStart = Curve.GetPoint(tStart);
      BBVector3 paramMid = Curve.GetPoint(tMid);
      BBVector3 paramEnd = Curve.GetPoint(tEnd);
      BBVector3 paramNeighborStart = pNeighbor.Curve.GetPoint(tNeighborStart);
      BBVector3 paramNeighborMid = pNeighbor.Curve.GetPoint(tNeighborMid);
      BBVector3 paramNeighborEnd = pNeighbor.Curve.GetPoint(tNeighborEnd);

      PositionNormalUV vStart = new PositionNormalUV(pMeshInfo);
      vStart.UV = new BBVector2(paramStart.X, paramStart.Y);
      vStart.Position = pSurface.GetPoint(vStart.UV.X, vStart.UV.Y);
      vStart.Normal = pSurface.GetNormal(vStart.UV.X, vStart.UV.Y);

      PositionNormalUV vMid = new PositionNormalUV(pMeshInfo);
      vMid.UV = new BBVector2(paramMid.X, paramMid.Y);
      vMid.Position = pSurface.GetPoint(vMid.UV.X, vMid.UV.Y);
      vMid.Normal = pSurface.GetNormal(vMid.UV.X, vMid.UV.Y);

      PositionNormalUV vEnd = new PositionNormalUV(pMeshInfo);
      vEnd.UV = new BBVector2(paramEnd.X, paramEnd.Y);
      vEnd.Position = pSurface.GetPoint(vEnd.UV.X, vEnd.UV.Y);
      vEnd.Normal = pSurface.GetNormal(vEnd.UV.X, vEnd.UV.Y);

      PositionNormalUV vNeighborStart = new PositionNormalUV(pMeshInfo);
      vNeighborStart.UV = new BBVector2(paramNeighborStart.X, paramNeighborStart.Y);
      // Neighbor endpoints reuse this side's position indices instead of evaluating a position, so
      // both faces refer to the same mesh vertices. Only the UV and the normal, taken from the
      // neighbor face's surface, differ.
      vNeighborStart.PositionIndex = vStart.PositionIndex;
      vNeighborStart.Normal = pNeighbor.ParentLoop.ParentFace.Surface.GetNormal(vNeighborStart.UV.X, vNeighborStart.UV.Y);

      PositionNormalUV vNeighborMid = new PositionNormalUV(pMeshInfo);
      vNeighborMid.UV = new BBVector2(paramNeighborMid.X, paramNeighborMid.Y);
      vNeighborMid.PositionIndex = vMid.PositionIndex;
      vNeighborMid.Normal = pNeighbor.ParentLoop.ParentFace.Surface.GetNormal(vNeighborMid.UV.X, vNeighborMid.UV.Y);

      PositionNormalUV vNeighborEnd = new PositionNormalUV(pMeshInfo);
      vNeighborEnd.UV = new BBVector2(paramNeighborEnd.X, paramNeighborEnd.Y);
      vNeighborEnd.PositionIndex = vEnd.PositionIndex;
      vNeighborEnd.Normal = pNeighbor.ParentLoop.ParentFace.Surface.GetNormal(vNeighborEnd.UV.X, vNeighborEnd.UV.Y);

      var n0 = orderedParamaterizedPoints.AddLast(vStart);
      var n1 = orderedParamaterizedPoints.AddLast(vMid);
      var n2 = orderedParamaterizedPoints.AddLast(vEnd);
      var neighbor0 = orderedNeighborParamaterizedPoints.AddLast(vNeighborStart);
      var neighbor1 = orderedNeighborParamaterizedPoints.AddLast(vNeighborMid);
      var neighbor2 = orderedNeighborParamaterizedPoints.AddLast(vNeighborEnd);

      // The two queues are always enqueued and dequeued together. They therefore stay the same
      // length, and each neighbor span dequeued pairs with the span for the same segment.
      var toProcess = new Queue<CoEdgeNodePair>();
      var neighborToProcess = new Queue<CoEdgeNodePair>();
      toProcess.Enqueue(new CoEdgeNodePair(n0, tStart, n1, tMid));
      toProcess.Enqueue(new CoEdgeNodePair(n1, tMid, n2, tEnd));
      neighborToProcess.Enqueue(new CoEdgeNodePair(neighbor0, tNeighborStart, neighbor1, tNeighborMid));
      neighborToProcess.Enqueue(new CoEdgeNodePair(neighbor1, tNeighborMid, neighbor2, tNeighborEnd));

      while (toProcess.Count > 0) {
        var check = toProcess.Dequeue();
        var neighborCheck = neighborToProcess.Dequeue();
        double tCheck = (check.tA + check.tB) / 2.0;
        double tCheckNeighbor = (neighborCheck.tA + neighborCheck.tB) / 2.0;
        var paramPointCheck = Curve.GetPoint(tCheck);
        var paramNeighborCheck = pNeighbor.Curve.GetPoint(tCheckNeighbor);

        var expectedPointCheck = pSurface.GetPoint(paramPointCheck.X, paramPointCheck.Y);
        var actualPointChecK = (check.nodeA.Value.Position + check.nodeB.Value.Position) / 2.0;

        // Skipping here also drops the neighbor span already dequeued, which keeps the queues
        // aligned.
        if ((check.nodeA.Value.Position - expectedPointCheck).LengthSquared() < pMinimumEdgeLength ||
            (check.nodeB.Value.Position - expectedPointCheck).LengthSquared() < pMinimumEdgeLength)
          continue;

        if ((expectedPointCheck - actualPointChecK).LengthSquared() > pTolerance ||
            Curve.LargeKnotSpanDifference(check.tA, check.tB)) {
          PositionNormalUV vMidCheck = new PositionNormalUV(pMeshInfo);
          vMidCheck.UV = new BBVector2(paramPointCheck.X, paramPointCheck.Y);
          vMidCheck.Position = expectedPointCheck;
          vMidCheck.Normal = pSurface.GetNormal(vMidCheck.UV.X, vMidCheck.UV.Y);

          PositionNormalUV vMidCheckNeighbor = new PositionNormalUV(pMeshInfo);
          vMidCheckNeighbor.UV = new BBVector2(paramNeighborCheck.X, paramNeighborCheck.Y);
          // The neighbor sample takes this side's evaluated position, so both faces place the
          // inserted vertex at one point.
          vMidCheckNeighbor.Position = expectedPointCheck;
          vMidCheckNeighbor.Normal = pNeighbor.ParentLoop.ParentFace.Surface.GetNormal(vMidCheckNeighbor.UV.X, vMidCheckNeighbor.UV.Y);

          var neighborMid = neighborCheck.nodeA.List.AddAfter(neighborCheck.nodeA, vMidCheckNeighbor);
          var nMid = check.nodeA.List.AddAfter(check.nodeA, vMidCheck);

          // Only this side's parameters decide whether children are queued. The neighbor span is
          // added under the same condition to keep the pairing.
          if (!comparer.Equals(check.tA, tCheck)) {
            toProcess.Enqueue(new CoEdgeNodePair(check.nodeA, check.tA, nMid, tCheck));
            neighborToProcess.Enqueue(new CoEdgeNodePair(neighborCheck.nodeA, neighborCheck.tA, neighborMid, tCheckNeighbor));
          }

          if (!comparer.Equals(tCheck, check.tB)) {
            toProcess.Enqueue(new CoEdgeNodePair(nMid, tCheck, check.nodeB, check.tB));
            neighborToProcess.Enqueue(new CoEdgeNodePair(neighborMid, tCheckNeighbor, neighborCheck.nodeB, neighborCheck.tB));
          }
        }
      }

      var ordered = new List<PositionNormalUV>(orderedParamaterizedPoints);
      if (UVOrientation == 0) {
        ordered.Reverse();
      } else if (UVOrientation == 2) {
        throw new NotImplementedException("unknown UV coedge orientation!");
      }

      return ordered;
    }

    /// <summary>
    /// Pairs two linked-list samples with their curve parameters. nodeA precedes nodeB with no
    /// other node between them at the time the pair is processed.
    /// </summary>
    internal class CoEdgeNodePair {
      public LinkedListNode<PositionNormalUV> nodeA;
      public double tA;
      public LinkedListNode<PositionNormalUV> nodeB;
      public double tB;

      public CoEdgeNodePair(LinkedListNode<PositionNormalUV> pA, double pTA, LinkedListNode<PositionNormalUV> pB, double pTB) {
        nodeA = pA;
        tA = pTA;
        nodeB = pB;
        tB = pTB;
      }
    }

    /// <summary>
    /// Returns 3D boundary points without registering mesh vertices. A UV co-edge samples its curve
    /// on pSurface; otherwise the shared edge is sampled with its endpoints pinned to its vertices.
    /// Each branch applies its own orientation flag.
    /// </summary>
    internal List<BBVector3> GetPoints(double pTolerance, double pMinimumEdgeLength, APRCSurface pSurface) {
      List<BBVector3> points;
      if (IsUVCurve) {
        points = Curve.GetPointsAdaptiveAsUVCurve(pSurface, pTolerance, pMinimumEdgeLength);

        if (UVOrientation == 0) {
          points.Reverse();
        } else if (UVOrientation == 2) {
          throw new NotImplementedException("unknown UV coedge orientation!");
        }
      } else {
        points = Edge.GetPoints(pTolerance, pMinimumEdgeLength);

        if (EdgeOrientation == 0) {
          points.Reverse();
        } else if (EdgeOrientation == 2) {
          throw new NotImplementedException("unknown coedge orientation!");
        }
      }

      return points;
    }

    internal List<int> GetPoints(MeshInformation pMeshInfo, double pTolerance, double pGrandularity, APRCSurface pSurface, PRCTopoCoEdge pNeighbor) {
      List<int> points;
      if (IsUVCurve) {
        // pGrandularity is passed where the minimum edge length goes.
        var uvPointsInfo = Curve.GetPointsAdaptiveAsUVCurve(pSurface, pTolerance, pGrandularity);
        points = new List<int>(uvPointsInfo.Count);
        foreach (var bbVector3 in uvPointsInfo) {
          // AddVertex returns an index for each point, so the list stays in curve order before any
          // reversal.
          points.Add(pMeshInfo.AddVertex(bbVector3));
        }

        if (UVOrientation == 0) {
          points.Reverse();
        } else if (UVOrientation == 2) {
          throw new NotImplementedException("unknown UV coedge orientation!");
        }
      } else {
        points = Edge.GetPoints(pMeshInfo, pTolerance, pGrandularity);

        if (EdgeOrientation == 0) {
          points.Reverse();
        } else if (EdgeOrientation == 2) {
          throw new NotImplementedException("unknown coedge orientation!");
        }
      }

      return points;
    }

    /// <summary>
    /// Start is the edge's end vertex unless EdgeOrientation is exactly 1, so 0, 2 or any other
    /// value treats the co-edge as reversed.
    /// </summary>
    internal BBVector3 Start {
      get {
        if (EdgeOrientation != 1) {
          return Edge.EndVertex;
        }
        return Edge.StartVertex;
        }
    }

    internal BBVector3 End {
      get {
        if (EdgeOrientation != 1) {
          return Edge.StartVertex;
        }
        return Edge.EndVertex;
      }
    }

    /// <summary>
    /// Compares this co-edge's Start with the End of the loop entry's NextCoEdge within pTolerance;
    /// ComesBefore does the mirror test with End and Start.
    /// </summary>
    internal bool ComesAfter(PRCCoEdgeInLoop edge, double pTolerance) {
      return BBVector3.Compare(Start, edge.NextCoEdge.End, pTolerance);
    }

    internal bool ComesBefore(PRCCoEdgeInLoop edge, double pTolerance) {
      return BBVector3.Compare(End, edge.NextCoEdge.Start, pTolerance);
    }
  }
}
