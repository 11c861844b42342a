/*
 * Reads a PRC edge and resolves its start and end vertices to positions. It samples the edge into
 * points or mesh vertex indices, with those vertices pinned at both ends.
 */
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX.Meshing;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology {

  public class PRCTopoEdge : APRCTopo {
    public PRCTopoWireEdge Curve { get; private set; }
    public BBVector3 StartVertex { get; private set; }
    public BBVector3 EndVertex { get; private set; }

    /// <summary>
    /// Null unless the stream set HasTolerance.
    /// </summary>
    public double? Tolerance { get; private set; }

    public PRCTopoEdge() : base(146u, true) {}

    /// <summary>
    /// Read a PRCTopoEdge from PRC data
    /// </summary>
    internal static PRCTopoEdge Read(PRCReader prcReader, PRCTopoContext pContext, bool pReadType = true) {
      if (pReadType) {
        var type = prcReader.ReadUnsignedInteger("edge type");
        if (type != 146u)
          return null;
      }

      prcReader.Indent("TopoEdge");
      var edge = new PRCTopoEdge();
      // The wire edge follows without a type tag of its own, hence false.
      edge.Curve = PRCTopoWireEdge.Read(prcReader, pContext, false);

      var startVertex = PRCPtrTopology.Read(prcReader, pContext);
      var endVertex = PRCPtrTopology.Read(prcReader, pContext);

      var hasTolerance = prcReader.ReadBoolean("HasTolerance");

      if (hasTolerance) {
        edge.Tolerance = prcReader.ReadDouble("Tolerance");
      }

      // A vertex pointer that is not a unique vertex is taken as a multiple vertex. A null pointer
      // falls back to the curve's own endpoint.
      if (startVertex != null) {
        if (startVertex is PRCTopoUniqueVertex) {
          edge.StartVertex = (startVertex as PRCTopoUniqueVertex).Position;
        } else {
          edge.StartVertex = (startVertex as PRCTopoMultipleVertex).Position;
        }
      } else {
        edge.StartVertex = edge.Curve.GetStartPoint();
      }

      if (endVertex != null) {
        if (endVertex is PRCTopoUniqueVertex) {
          edge.EndVertex = (endVertex as PRCTopoUniqueVertex).Position;
        } else {
          edge.EndVertex = (endVertex as PRCTopoMultipleVertex).Position;
        }
      } else {
        edge.EndVertex = edge.Curve.GetEndPoint();
      }

      prcReader.WriteString("StartVertex: " + edge.StartVertex);
      prcReader.WriteString("EndVertex: " + edge.EndVertex);

      prcReader.Dedent("TopoEdge");
      return edge;
    }

    /// <summary>
    /// The edge's own tolerance, when present, replaces the caller's.
    /// </summary>
    internal List<BBVector3> GetPoints(double pTolerance, double pMinimumEdgeLength) {
      if (Tolerance.HasValue) {
        pTolerance = Tolerance.Value;
      }
      var points = Curve.GetPointsAdaptive(pTolerance, pMinimumEdgeLength);

      // the curve will be a line if it returns 0 points
      // but PRC does not define them as such, so create
      // a point from the start and end
      if (points.Count == 0) {
        points = new List<BBVector3>(2);
        points.Add(this.StartVertex);
        points.Add(this.EndVertex);
        return points;
      }

      // Pinning the ends to the vertex positions makes co-edges that share a vertex meet at
      // identical coordinates rather than at separate curve evaluations.
      points[0] = this.StartVertex;
      points[points.Count - 1] = this.EndVertex;
      return points;
    }

    /// <summary>
    /// pGrandularity is passed on as the minimum edge length. Each point is registered with
    /// AddVertex and its index kept in point order.
    /// </summary>
    internal List<int> GetPoints(MeshInformation pMeshInfo, double pTolerance, double pGrandularity) {
      var orderedPositionIndices = new List<int>();
      var points = GetPoints(pTolerance, pGrandularity);
      for (int i = 0; i < points.Count; i++) {
        orderedPositionIndices.Add(pMeshInfo.AddVertex(points[i]));
      }
      return orderedPositionIndices;
    }

  }
}
