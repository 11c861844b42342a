using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.Meshing
{
  /// <summary>
  /// Spatial data structure used in AdaptiveNurbsMeshBuilder to store points on a NURBS surface
  /// </summary>
  internal class NurbsQuadtreeNode
  {
    /// <summary>
    /// Points whose parameter value lies within this distance of the center line are placed in
    /// every sub-node on either side, so a point on a boundary is found by queries from both
    /// quadrants.
    /// </summary>
    private static double EPSILON = 1e-6;
    /// <summary>
    /// A leaf splits once it holds more than this many points, unless its half-size is already
    /// within EPSILON on both axes, since its children would then each receive every point.
    /// </summary>
    private static int MAX_COUNT = 8;
    private HashSet<AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint> m_oPoints;
    private NurbsQuadtreeNode[] m_oSubNodes;

    private BBVector2 m_oMin;
    private BBVector2 m_oMax;
    private BBVector2 m_oCenter;
    private bool m_bIsLeaf;

    private static int NW = 0;
    private static int NE = 1;
    private static int SW = 2;
    private static int SE = 3;

    /// <summary>
    /// Usually called from NurbsQuadtree Constructor.
    /// Do not use this constructor unless you are creating a sub-node of another NurbsQuadtreeNode.
    /// </summary>
    /// <param name="pMin">Minimum corner of the bounding box for this node</param>
    /// <param name="pMax">Maximum corner of the bounding box for this node</param>
    public NurbsQuadtreeNode(BBVector2 pMin, BBVector2 pMax)
    {
      this.m_oMin = pMin;
      this.m_oMax = pMax;
      // Center of the box, for example min (0,0) and max (4,2) give (2,1); the sub-nodes meet at
      // this point.
      this.m_oCenter = (pMin + pMax) / 2;
      this.m_bIsLeaf = true;
      this.m_oPoints = new HashSet<AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint>();
      this.m_oSubNodes = null;
    }

    public void AddPoint(AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint pPoint)
    {
      if (m_bIsLeaf)
      {
        m_oPoints.Add(pPoint);
        if (m_oPoints.Count > MAX_COUNT &&
            (m_oCenter.X - m_oMin.X > EPSILON || m_oCenter.Y - m_oMin.Y > EPSILON))
        {
          // The leaf flag is cleared before the stored points are re-added, so the recursive
          // AddPoint calls go to the sub-nodes instead of back into this set.
          m_bIsLeaf = false;
          m_oSubNodes = new NurbsQuadtreeNode[4];
          m_oSubNodes[NW] = new NurbsQuadtreeNode(new BBVector2(m_oMin.X,    m_oCenter.Y), new BBVector2(m_oCenter.X, m_oMax.Y));
          m_oSubNodes[NE] = new NurbsQuadtreeNode(new BBVector2(m_oCenter.X, m_oCenter.Y), new BBVector2(m_oMax.X,    m_oMax.Y));
          m_oSubNodes[SW] = new NurbsQuadtreeNode(new BBVector2(m_oMin.X,    m_oMin.Y),    new BBVector2(m_oCenter.X, m_oCenter.Y));
          m_oSubNodes[SE] = new NurbsQuadtreeNode(new BBVector2(m_oCenter.X, m_oMin.Y),    new BBVector2(m_oMax.X,    m_oCenter.Y));

          foreach (AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint p in m_oPoints)
            AddPoint(p);

          // Only leaves hold points; a split node keeps none and answers queries through its
          // sub-nodes.
          m_oPoints = null;
        }
      }
      else
      {
        // Both tests can pass near the center, so a single point may be stored in up to four
        // sub-nodes; the result sets are HashSets, which removes these repeats.
        if (pPoint.ParameterValue.X < m_oCenter.X + EPSILON)
        {
          if (pPoint.ParameterValue.Y < m_oCenter.Y + EPSILON)
            m_oSubNodes[SW].AddPoint(pPoint);
          if (pPoint.ParameterValue.Y > m_oCenter.Y - EPSILON)
            m_oSubNodes[NW].AddPoint(pPoint);
        }
        if (pPoint.ParameterValue.X > m_oCenter.X - EPSILON)
        {
          if (pPoint.ParameterValue.Y < m_oCenter.Y + EPSILON)
            m_oSubNodes[SE].AddPoint(pPoint);
          if (pPoint.ParameterValue.Y > m_oCenter.Y - EPSILON)
            m_oSubNodes[NE].AddPoint(pPoint);
        }

      }
    }

    /// <summary>
    /// Clamps the query point to this box and compares the squared distance to the nearest box
    /// point with the squared radius, so the circle test needs no square root.
    /// </summary>
    private bool Intersects(BBVector2 pQuery, double pRadius)
    {
      BBVector2 closestpoint = pQuery;
      if (closestpoint.X < m_oMin.X)
        closestpoint.X = m_oMin.X;
      if (closestpoint.X > m_oMax.X)
        closestpoint.X = m_oMax.X;
      if (closestpoint.Y < m_oMin.Y)
        closestpoint.Y = m_oMin.Y;
      if (closestpoint.Y > m_oMax.Y)
        closestpoint.Y = m_oMax.Y;

      return (closestpoint - pQuery).LengthSquared() < pRadius * pRadius;
    }

    /// <summary>
    /// Check to see which bounding boxes in this quadtree intersect with a query rectangle.
    /// Fill a HashSet with the points that were contained within those boxes.
    /// </summary>
    /// <param name="pQuery">The center of the query rectangle</param>
    /// <param name="pRadius">Each query should have an area of (2r)^2</param>
    /// <returns>Returns a HashSet of points in the corresponding section of the quadtree</returns>
    public HashSet<AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint> GetPointsFromBoxes(BBVector2 pQuery, double pRadius)
    {
      // A leaf returns its own set without filtering by the query, and the caller gets the stored
      // set itself rather than a copy.
      if (m_bIsLeaf)
      {
        return this.m_oPoints;
      }
      else
      {
        HashSet<AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint> q = new HashSet<AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint>();
        foreach (NurbsQuadtreeNode qnode in m_oSubNodes)
        {
          if (qnode.Intersects(pQuery, pRadius))
          {
            foreach (AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint p in qnode.GetPointsFromBoxes(pQuery, pRadius))
              q.Add(p);
          }
        }
        return q;
      }
    }

    /// <summary>
    /// Filter the points returned by GetPointsFromBoxes into those just within the query radius
    /// </summary>
    /// <param name="pQuery">The center of the query rectangle</param>
    /// <param name="pRadius">Each query should have an area of (2r)^2</param>
    /// <returns>Returns a HashSet of points from GetPointsFromBoxes that are within pQuery's radius</returns>
    public HashSet<AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint> GetPointsInRadius(BBVector2 pQuery, double pRadius)
    {
      HashSet<AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint> q = new HashSet<AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint>();
      // Only in leaves is the exact distance test applied; inner nodes just skip sub-nodes whose
      // box misses the query circle.
      if (m_bIsLeaf)
      {
        foreach (AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint p in this.m_oPoints)
          if ((p.ParameterValue - pQuery).LengthSquared() < pRadius * pRadius)
            q.Add(p);
      }
      else
      {
        foreach (NurbsQuadtreeNode qnode in m_oSubNodes)
        {
          if (qnode.Intersects(pQuery, pRadius))
          {
            foreach (AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint p in qnode.GetPointsInRadius(pQuery, pRadius))
              q.Add(p);
          }
        }
      }
      return q;
    }
  }
}
