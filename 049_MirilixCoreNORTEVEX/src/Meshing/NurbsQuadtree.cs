using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.Meshing
{
  /// <summary>
  /// Spatial data structure composed of NurbsQuadtreeNodes. Usually used for holding points on a NURBS surface.
  /// </summary>
  internal class NurbsQuadtree
  {
    private NurbsQuadtreeNode m_oRoot;
    /// <summary>
    /// Create a NurbsQuadtree holding the given points that are not ignored.
    /// </summary>
    /// <param name="pMin">The lower left point of the boundary of the root node of the quadtree.</param>
    /// <param name="pMax">The upper right point of the boundary of the root node of the quadtree.</param>
    /// <param name="pPoints">The points to add to the quadtree.</param>
    public NurbsQuadtree(BBVector2 pMin, BBVector2 pMax, List<AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint> pPoints)
    {
      // Widens the root box by 1% of the diagonal on every side, e.g. corners (0,0) and (3,4) give
      // a 0.05 margin, so points on the outer edge still fall inside the root.
      double margin = (pMin - pMax).Length() / 100;
      BBVector2 vec = new BBVector2(margin, margin);
      m_oRoot = new NurbsQuadtreeNode(pMin - vec, pMax + vec);

      // Points marked Ignore never enter the tree and so are never returned by a query.
      foreach(AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint p in pPoints)
        if(!p.Ignore)
          m_oRoot.AddPoint(p);
    }

    /// <summary>
    /// Get a set of points over a square region of the Quadtree.
    /// </summary>
    /// <param name="pQuery">Center of the query region</param>
    /// <param name="pRadius">This will be the half-width of the region</param>
    /// <returns>HashSet of all points in the (2r)^2 query region. All points returned here must be filtered by proximity, since all points in every box that even slightly intersects the query region will be included.</returns>
    public HashSet<AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint> GetPoints(BBVector2 pQuery, double pRadius)
    {
      return m_oRoot.GetPointsFromBoxes(pQuery, pRadius);
    }
  }
}
