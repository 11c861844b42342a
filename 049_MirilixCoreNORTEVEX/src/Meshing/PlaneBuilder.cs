#region Usings
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
#endregion

namespace Mirilix.Core.NORTEVEX.Meshing
{
  /// <summary>
  /// Builds planes going clockwise (if m_bOriginConvertsToCurve is set to false) or counterclockwise (when set to true).
  /// Clockwise is the default winding order for 1010, etc.
  /// </summary>
  public class PlaneBuilder : MeshBuilder
  {
    public static System.Diagnostics.Stopwatch timer = new Stopwatch();
    public static int BuildCount = 0;
    private BBVector3 m_oNormal;
    private BBVector3 m_oOrigin;
    private BBVector3 m_oXAxis;
    private BBVector3 m_oYAxis;
    /// <summary>
    /// Gives the stored normal when OutwardFacingNormals is set and its negation otherwise; every
    /// vertex and GetNormal uses this value.
    /// </summary>
    private BBVector3 m_oOrientedNormal => (OutwardFacingNormals) ? m_oNormal : m_oNormal * -1;

    private class Edge
    {
      public int index1;
      public int index2;
      public HashSet<int> AssociatedPoints = new HashSet<int>();
    }

    /// <summary>
    /// Swaps the loop with the largest bounding-box diameter into index 0 and changes the caller's
    /// list in place, whatever order the loops came in.
    /// </summary>
    private static void SetOuterLoopFirst(List<List<BBVector3>> pVertexLoops)
    {
      // the outer loop will have the longest diameter
      int longestLoopIndex = 0;
      double LongestLoopWidth = double.MinValue;
      int i = 0;
      foreach (List<BBVector3> pLoop in pVertexLoops)
      {
        var boundingBox = BBBoundingBox.FromPoints(pLoop);
        if (boundingBox.Diameter > LongestLoopWidth)
        {
          LongestLoopWidth = boundingBox.Diameter;
          longestLoopIndex = i;
        }
        i++;
      }
      if (longestLoopIndex != 0)
      {
        List<BBVector3> longestLoop = pVertexLoops[longestLoopIndex];
        pVertexLoops[longestLoopIndex] = pVertexLoops[0];
        pVertexLoops[0] = longestLoop;
      }
    }

    public static List<Int32> Triangulate(List<BBVector3> pVertexLoop, bool pReverseWinding = false, bool pMaterialToLeft = true)
    {
      return Triangulate(new List<List<BBVector3>>(1) { pVertexLoop }, pReverseWinding, pMaterialToLeft);
    }
    
    /// <summary>
    /// Triangulate a list of points using the Delaunay2O algorithm.
    /// Unlike typical 3D meshing that uses this class, the assumption is made that your outer loop goes clockwise.
    /// If you feed the method a set of points that is not two-dimensionally planar, the results will be unpredictable.
    /// If outer loops go counter-clockwise, set pReverseWinding to True.
    /// You may also provide an arbitrary number of inner loops. These loops */must/* be going clockwise.
    /// </summary>
    /// <param name="pVertexLoops">The first List in this is the outer loop. Any subsequent lists are inner loops.</param>
    public static List<Int32> Triangulate(List<List<BBVector3>> pVertexLoops, bool pReverseWinding = false, bool pMaterialToLeft = true)
    {
      if (pVertexLoops.Count == 0)
        return new List<Int32>(0);
      // Must run before the outer loop is read, since every later step takes index 0 as the outer
      // loop.
      SetOuterLoopFirst(pVertexLoops);
      if (pVertexLoops[0].Count < 3)
        return new List<Int32>(0);
      List<Int32> indexList = new List<int>(pVertexLoops[0].Count);
      for (int k = 0; k < pVertexLoops[0].Count; k++)
        indexList.Add(k);

      var normal    = CalculateNormal(pVertexLoops[0], indexList, pMaterialToLeft);
      if (pReverseWinding)
        normal = -normal;
      
      // The first outer vertex becomes the plane origin, despite the variable name.
      var yAxis     = pVertexLoops[0][0];
      // The first outer edge sets the U axis; if its two vertices coincide this normalizes a zero
      // vector.
      var xAxis     = BBVector3.Normalize(pVertexLoops[0][1] - pVertexLoops[0][0]);
      // The V axis is the normal crossed with the U axis, so U, V and the normal form a
      // right-handed frame on the plane.
      var cross     = BBVector3.Cross(normal, xAxis);
      var tempBuilder     = new PlaneBuilder(normal, yAxis, xAxis, cross, 1, true, false, pMaterialToLeft);
      // The normal is already negated above; flipping the material direction here also reverses
      // the winding of the triangles produced.
      if (pReverseWinding)
        tempBuilder.FlipMaterialDirection();
      var convertedLoops  = tempBuilder.ParameterizeTrimLoops(pVertexLoops);
      var vertices  = new List<PositionNormalUV>();
      var indexLoops      = new LinkedList<LinkedList<int>>();
      tempBuilder.BuildIndexLoops(convertedLoops, ref vertices, ref indexLoops);
      return tempBuilder.TriangulateDelaunay(indexLoops, vertices, MeshTriangulator.FlipMode.DELAUNAY_2D);
    }
    
    /// <summary>
    /// Triangulates the points described by pIndexLoops (in pVertexList), calculating the normal from the outer loop.
    /// </summary>
    /// <param name="pReverseWinding">If True, all triangles in the returned data will have the inverse winding (clockwise if False)</param>
    public static List<Int32> Triangulate(List<BBVector3> pVertexList, List<List<Int32>> pIndexLoops, bool pReverseWinding, bool pMaterialToLeft)
    {
      // Fewer than three vertices in the outer loop cannot form a triangle, so an empty index list
      // is returned.
      if (pIndexLoops.Count == 0 || pIndexLoops[0].Count < 3)
        return new List<Int32>(0);

      var normal    = CalculateNormal(pVertexList, pIndexLoops[0], pMaterialToLeft);
      if (pReverseWinding)
        normal      = -normal;
      var yAxis     = pVertexList[pIndexLoops[0][0]];
      var xAxis     = BBVector3.Normalize(pVertexList[pIndexLoops[0][1]] - pVertexList[pIndexLoops[0][0]]);
      var cross     = BBVector3.Cross(normal, xAxis);
      var tempBuilder     = new PlaneBuilder(normal, yAxis, xAxis, cross, 1, true, false, pMaterialToLeft);
      if (pReverseWinding)
        tempBuilder.FlipMaterialDirection();
      var convertedVerts  = tempBuilder.ParameterizeVertexList(pVertexList);
      // Collects each vertex referenced by any loop once, so vertices of pVertexList outside the
      // loops are left out of the triangulation.
      HashSet<int> verticeSet = new HashSet<int>();
      foreach (List<int> list in pIndexLoops)
        foreach (int index in list)
          verticeSet.Add(index);
      return tempBuilder.TriangulateDelaunay(pIndexLoops, convertedVerts, MeshTriangulator.FlipMode.DELAUNAY_2D, verticeSet.ToList());
    }
    
    /// <summary>
    /// Triangulates the points described by pIndexLoops (in pVertexList) and describes the triangles that result
    /// from that triangulation using indices into pVertexList.
    /// </summary>
    public static List<Int32> Triangulate(List<BBVector3> pVertexList, List<List<Int32>> pIndexLoops, BBVector3 pNormal, bool pReverseWinding, bool pMaterialToLeft)
    {
      if (pIndexLoops.Count == 0 || pIndexLoops[0].Count < 3)
        return new List<Int32>(0);

      // Don't use .Add() on this
      if (pIndexLoops.Count == 1 && pIndexLoops[0].Count == 3)
        return pIndexLoops[0];

      var normal          = pNormal;

      var yAxis           = pVertexList[pIndexLoops[0][0]];
      var xAxis           = BBVector3.Normalize(pVertexList[pIndexLoops[0][1]] - pVertexList[pIndexLoops[0][0]]);
      var cross           = BBVector3.Cross(normal, xAxis);
      var tempBuilder     = new PlaneBuilder(normal, yAxis, xAxis, cross, 1, true, false, pMaterialToLeft);
      // Unlike the overload above, the winding is not flipped here even when pReverseWinding is
      // true, and the given normal is used unchanged.
      var convertedVerts  = tempBuilder.ParameterizeVertexList(pVertexList);
      HashSet<int> verticeSet = new HashSet<int>();
      foreach (List<int> list in pIndexLoops)
        foreach (int index in list)
          verticeSet.Add(index);

      return tempBuilder.TriangulateDelaunay(pIndexLoops, convertedVerts, MeshTriangulator.FlipMode.DELAUNAY_2D, verticeSet.ToList());
    }
    
    /// <summary>
    /// This method takes a set of vertices in a clockwise loop, assumes the normal points away from that perimeter, and
    /// makes two versions of the loop. One is moved in the opposite (from the normal) direction by pDepth units.
    /// Finally returns a list of points describing a clockwise winding where the original loop has lower indexes than
    /// the extruded loop. WILL RETURN LISTS OF DUPLICATE POINTS.
    /// </summary>
    /// <param name="pVertexLoops">The first list is the outer perimeter. Any subsequent lists are holes.</param>
    /// <param name="pDirection">The direction along which to extrude. The opposite normal </param>
    public static void TriangulateExtrudedPlane(List<List<BBVector3>> pVertexLoops, BBVector3 pDirection, float pDepth, bool pMaterialToLeft, out List<BBVector3> pVertexList, out List<Int32> pIndexList)
    {
      SetOuterLoopFirst(pVertexLoops);
      int totalVerts = 0;
      foreach (List<BBVector3> pLoop in pVertexLoops)
        totalVerts += pLoop.Count;        
      var vertexList    = new List<BBVector3>(totalVerts * 2);
      foreach (List<BBVector3> pLoop in pVertexLoops)
        foreach (BBVector3 vert in pLoop)
          vertexList.Add(vert);

      bool reverseWinding = false;
      // When the cap normal points along the extrusion direction, the winding is reversed so the
      // original cap faces away from the solid.
      if (BBVector3.Dot(CalculateNormal(pVertexLoops[0], pMaterialToLeft), pDirection) > 0)
      {
        reverseWinding = true;
      }
      var indexList       = Triangulate(pVertexLoops, reverseWinding, pMaterialToLeft);
      int totalIndices    = indexList.Count;

      // The extruded copies are appended after all originals, so original vertex i has its copy at
      // i + totalVerts.
      for (int i = 0; i < totalVerts; i++)
        vertexList.Add(vertexList[i] + pDirection * pDepth);

      // The bound is the index count taken before this loop, so only the first cap's triangles are
      // copied. Swapping the last two indices gives the far cap the opposite winding, so it faces
      // outward.
      for (int i = 0; i < totalIndices;)
      {
        int orig1           = indexList[i++];
        int orig2           = indexList[i++];
        int orig3           = indexList[i++];
        indexList.Add(orig1 + totalVerts);
        indexList.Add(orig3 + totalVerts);
        indexList.Add(orig2 + totalVerts);
      }

      // baseInd is the offset of the current loop inside vertexList, because every loop was
      // flattened into it in order.
      int baseInd = 0;
      for (int pLoop = 0; pLoop < pVertexLoops.Count; pLoop++)
      {
        for (int vLoop = 0; vLoop < pVertexLoops[pLoop].Count;)
        {
          int startVert = vLoop++ + baseInd;
          // The modulo makes the last vertex connect back to the first, which closes each wall
          // ring.
          int endVert = vLoop % pVertexLoops[pLoop].Count + baseInd;
          // Each edge becomes a quad of two triangles, wound to match the cap orientation picked
          // above.
          if (reverseWinding)
          {
            indexList.Add(startVert);
            indexList.Add(startVert + totalVerts);
            indexList.Add(endVert);
            indexList.Add(startVert + totalVerts);
            indexList.Add(endVert + totalVerts);
            indexList.Add(endVert);
          }
          else
          {
            indexList.Add(startVert);
            indexList.Add(endVert);
            indexList.Add(startVert + totalVerts);
            indexList.Add(startVert + totalVerts);
            indexList.Add(endVert);
            indexList.Add(endVert + totalVerts);
          }

        }
        baseInd += pVertexLoops[pLoop].Count;
      }
      pVertexList = vertexList;
      pIndexList = indexList;
    }


    #region NonStatic

    /// <summary>
    /// Creates a new plane going clockwise (from the normal) based on the parameters given. By default, normals are
    /// assumed to be pointed away from the material, but this method cannot know anything about the material.
    /// Set OutwardFacingNormals to False if you want the normals facing inward.
    /// These two calls will create planes with opposite winding:
    /// new PlaneBuilder(normal: BBVector3.Forward, origin: BBVector3.Zero, xAxis: BBVector3.Right, yAxis: BBVector3.Up, tolerance: 1e-7, outwardFacingNormals: True)
    /// new PlaneBuilder(normal: BBVector3.Forward, origin: BBVector3.Zero, xAxis: BBVector3.Left, yAxis: BBVector3.Up, tolerance: 1e-7, outwardFacingNormals: False)
    /// </summary>
    /// <param name="pNormal">The normal of the new plane</param>
    /// <param name="pOrigin">The 1,0 origin of the 2D space that covers the surface</param>
    /// <param name="pXAxis">The unit vector from 1,0 to 1,1</param>
    /// <param name="pYAxis">The unit vector from 1,0 to 0,0</param>
    /// <param name="pTolerance">Minimum length edge to consider/create</param>
    /// <param name="pOutwardFacingNormals">If true, the normals given will face away from the plane; normals given otherwise will face toward it.</param>
    /// <param name="pMaterialToLeft">If true, parameterize points with the material on the left; normals given will still be given in clockwise winding</param>
    public PlaneBuilder(BBVector3 pNormal, BBVector3 pOrigin, BBVector3 pXAxis, BBVector3 pYAxis, double pTolerance, bool pOutwardFacingNormals = true, bool pOuterLoopFirst = false, bool pMaterialToLeft = true)
      : base(false, false, pMaterialToLeft, pOutwardFacingNormals, pOuterLoopFirst, false, MeshTriangulator.FlipMode.DELAUNAY_2D, pTolerance)
    {
      m_oNormal = pNormal;
      m_oOrigin = pOrigin;
      m_oXAxis = pXAxis;
      m_oYAxis = pYAxis;
      // The axes are normalized, so UV coordinates come out in the same length units as the 3D
      // points.
      m_oXAxis.Normalize();
      m_oYAxis.Normalize();
    }

    private List<PositionNormalUV> ParameterizeVertexList(List<BBVector3> pVertexList)
    {
      var convertedList = new List<PositionNormalUV>(pVertexList.Count);
      foreach (BBVector3 vert in pVertexList)
        convertedList.Add(ConvertToUV(vert));
      return convertedList;
    }

    public List<List<PositionNormalUV>> ParameterizeTrimLoops(List<List<BBVector3>> pTrimLoops)
    {
      var convertedLoops = new List<List<PositionNormalUV>>(pTrimLoops.Count);
      foreach (List<BBVector3> pLoop in pTrimLoops)
        convertedLoops.Add(ParameterizeVertexList(pLoop));
      return convertedLoops;
    }


    /// <summary>
    ///  Go from 3D space to a UV space on the plane
    /// </summary>
    /// <param name="v">A point in the plane's 3D space</param>
    /// <returns>The corresponding point on the surface in its UV space</returns>
    public override PositionNormalUV ConvertToUV(BBVector3 v)
    {
      // Every call adds a vertex and a normal to MeshInfo, so converting the same point twice
      // stores it twice.
      var pt = new PositionNormalUV(MeshInfo) { PositionIndex = MeshInfo.AddVertex(v), NormalIndex = MeshInfo.AddNormal(m_oOrientedNormal) };

      BBVector3 delta = v - m_oOrigin;
      // Projects onto the two axes; e.g. delta (3,4,0) with axes X and Y gives UV (3,4). Any
      // offset along the normal is dropped.
      pt.UV = new BBVector2(BBVector3.Dot(delta, m_oXAxis), BBVector3.Dot(delta, m_oYAxis));

      return pt;
    }

    /// <summary>
    /// Go from 2D space to a 3D space on the plane
    /// </summary>
    public override BBVector3 ConvertFromUV(BBVector2 pUV)
    {
      // Exact inverse of ConvertToUV only when the two axes are perpendicular unit vectors.
      return m_oOrigin + m_oXAxis * pUV.X + m_oYAxis * pUV.Y;
    }

    /// <summary>
    /// Calculates a normal from a given set of points. By default assumes material should be
    /// on the outside of the enclosed region in a clockwise direction (like 1010),
    /// so clockwise gives normal away from user with no inverting
    /// </summary>
    /// <param name="pMaterialToLeft">If true, the normal will be calculated as if
    /// the material should be on the inside of the enclosed region in a clockwise direction
    /// = invert</param>
    /// <returns>A normalized vector along the normal to the loop</returns>
    public static BBVector3 CalculateNormal(List<BBVector3> pVertexLoop, bool pMaterialToLeft = false)
    {
      var list = new List<Int32>(pVertexLoop.Count);
      for (int i = 0; i < pVertexLoop.Count; i++)
        list.Add(i);
      return CalculateNormal(pVertexLoop, list, pMaterialToLeft);
    }
    /// <summary>
    /// Given a list of 3D coordinates and a list of indices in that list, calculate what the normal
    /// to the plane on which those points lie would point outward.
    /// Points on a straight line give no contribution to the normal; a set of collinear points
    /// will give BBVector3.Zero.
    /// I do not make exhaustive checks against non-planar sets of points, and the behavior in such cases is
    /// undefined (but generally will not crash).
    /// This method will flip the sign if pMaterialToLeft is true.
    /// </summary>
    /// <param name="pPoints">The points from which to find the normal. If this list is swapped with the indices in pLoop,
    /// exceptions will be thrown.</param>
    /// <param name="pIndexLoop">The indices into pPoints that describe a loop.</param>
    /// <param name="pMaterialToLeft">Set this to true if you want material to be on the left; normal will be as if it is</param>
    /// <returns>A normalized vector along the normal to the surface described by pPoints</returns>
    public static BBVector3 CalculateNormal(List<BBVector3> pPoints, List<Int32> pIndexLoop, bool pMaterialToLeft = false)
    {
      var validPoints       = new HashSet<int>();
      // Duplicate indices in the loop are merged here, so each point is processed once.
      var toProcess         = new HashSet<int>(pIndexLoop);

      double tempDistSq     = double.MinValue;
      int tempIndex         = 0;

      // Starts the hull from the point farthest from the coordinate origin, which is always a hull
      // vertex of the point set.
      foreach (var item in toProcess)
      {
        var temp = pPoints[item];
        double distSq = temp.LengthSquared();
        if (distSq > tempDistSq)
        {
          tempDistSq = distSq;
          tempIndex  = item;
        }
      }

      int firstSeed         = tempIndex;
      toProcess.Remove(firstSeed);
      var firstSeedPos      = pPoints[firstSeed];
      tempDistSq            = float.MinValue;
      tempIndex             = 0;
      // The second seed is the point farthest from the first, and the third below is the point
      // farthest from the line through both, which gives a large reference triangle.
      foreach (var item in toProcess)
      {
        var temp            = pPoints[item] - firstSeedPos;
        double distSq       = temp.LengthSquared();
        if (distSq > tempDistSq)
        {
          tempDistSq        = distSq;
          tempIndex         = item;
        }
      }
      int secondSeed        = tempIndex;
      toProcess.Remove(secondSeed);
      var secondSeedPos     = pPoints[secondSeed];
      tempDistSq            = float.MinValue;
      tempIndex             = 0;

      foreach (var item in toProcess)
      {
        double distSq       = BBVector3.GetDistanceSquaredToLine(firstSeedPos, secondSeedPos, pPoints[item]);
        if (distSq > tempDistSq)
        {
          tempDistSq        = distSq;
          tempIndex         = item;
        }
      }
      toProcess.Remove(tempIndex);
      // nOff gives the orientation of the seed triangle; the side tests below compare each point
      // against it by sign.
      var nOff              = BBVector3.Cross(secondSeedPos - firstSeedPos, pPoints[tempIndex] - secondSeedPos);

      var edge1             = new Edge();
      edge1.index1          = firstSeed;
      edge1.index2          = secondSeed;
      foreach (var item in toProcess)
      {
        // A point falls to an edge when it lies outside that edge with respect to nOff; points
        // inside the triangle belong to no edge and are dropped.
        if (BBVector3.Dot(BBVector3.Cross(pPoints[item] - firstSeedPos, secondSeedPos - firstSeedPos), nOff) > 0)
          edge1.AssociatedPoints.Add(item);
      }
      foreach (var item in edge1.AssociatedPoints)
        toProcess.Remove(item);

      var edge2             = new Edge();
      edge2.index1          = secondSeed;
      edge2.index2          = tempIndex;
      foreach (var item in toProcess)
      {
        if (BBVector3.Dot(BBVector3.Cross(pPoints[item] - secondSeedPos, pPoints[tempIndex] - secondSeedPos), nOff) > 0)
          edge2.AssociatedPoints.Add(item);
      }
      foreach (var item in edge2.AssociatedPoints)
        toProcess.Remove(item);

      var edge3             = new Edge();
      edge3.index1          = tempIndex;
      edge3.index2          = firstSeed;
      foreach (var item in toProcess)
      {
        if (BBVector3.Dot(BBVector3.Cross(pPoints[item] - pPoints[tempIndex], firstSeedPos - pPoints[tempIndex]), nOff) > 0)
          edge3.AssociatedPoints.Add(item);
      }
      foreach (var item in edge3.AssociatedPoints)
        toProcess.Remove(item);

      var edgeSet           = new HashSet<Edge>();
      edgeSet.Add(edge1);
      edgeSet.Add(edge2);
      edgeSet.Add(edge3);

      // Quickhull-style growth: every edge that still has outside points is split at its farthest
      // point, until no edge has any left.
      bool trouble  = true;
      while (trouble)
      {
        trouble = false;
        var removeSet     = new HashSet<Edge>();
        var changeSet     = new HashSet<Edge>();
        foreach (Edge edge in edgeSet)
        {
          if (edge.AssociatedPoints.Count > 0)
          {
            tempDistSq = float.MinValue;
            tempIndex  = 0;

            foreach (var item in edge.AssociatedPoints)
            {
              double distSq = BBVector3.GetDistanceSquaredToLine(pPoints[edge.index2], pPoints[edge.index1], pPoints[item]);
              if (distSq > tempDistSq)
              {
                tempDistSq = distSq;
                tempIndex = item;
              }
            }

            removeSet.Add(edge);
            {
              var newEdge1 = new Edge();
              newEdge1.index1 = edge.index1;
              newEdge1.index2 = tempIndex;
              foreach (var item in edge.AssociatedPoints)
              {
                // The 1e-5 threshold keeps points nearly on the new edge from being split again,
                // which would otherwise loop without end on collinear input.
                if (BBVector3.Dot(BBVector3.Cross(pPoints[item] - pPoints[newEdge1.index1], pPoints[newEdge1.index2]- pPoints[newEdge1.index1]), nOff) > 1e-5)
                {
                  trouble = true;
                  newEdge1.AssociatedPoints.Add(item);
                }
              }
              changeSet.Add(newEdge1);
              foreach (var item in newEdge1.AssociatedPoints)
              {
                edge.AssociatedPoints.Remove(item);
              }

              var newEdge2 = new Edge();
              newEdge2.index1 = tempIndex;
              newEdge2.index2 = edge.index2;
              foreach (var item in edge.AssociatedPoints)
              {
                if (BBVector3.Dot(BBVector3.Cross(pPoints[item] - pPoints[newEdge2.index1], pPoints[newEdge2.index2] - pPoints[newEdge2.index1]), nOff) > 1e-5)
                {
                  trouble = true;
                  newEdge2.AssociatedPoints.Add(item);
                }
              }
              changeSet.Add(newEdge2);
              foreach (var item in newEdge2.AssociatedPoints)
              {
                edge.AssociatedPoints.Remove(item);
              }
            }
          }
        }
        // Edges are removed only after the foreach is over, since changing edgeSet while
        // enumerating it would throw.
        while (removeSet.Count > 0)
        {
          var removeEnumerator = removeSet.GetEnumerator();
          removeEnumerator.MoveNext();
          Edge pEdge = removeEnumerator.Current;
          edgeSet.Remove(pEdge);
          removeSet.Remove(pEdge);
        }
        foreach (Edge pEdge in changeSet)
          edgeSet.Add(pEdge);
      }


      // Each hull edge adds its start point, so validPoints ends up as exactly the hull vertices.
      foreach(Edge pEdge in edgeSet)
        validPoints.Add(pEdge.index1);
      var possSet           = new List<Int32>();
      foreach (var ind in pIndexLoop)
      {
        // Walks the loop in its own order, keeping the last three hull vertices, and stops at the
        // first three that are not nearly collinear (direction cosine of 0.9999 or less).
        if (possSet.Count == 3) possSet.RemoveAt(0);
        if (validPoints.Contains(ind)) possSet.Add(ind);
        if (possSet.Count == 3 && !(BBVector3.Dot(BBVector3.Normalize((pPoints[possSet[1]] - pPoints[possSet[0]])), BBVector3.Normalize((pPoints[possSet[2]] - pPoints[possSet[1]]))) > .9999))
          break;
      }

      // The zero vector here means no non-collinear triple was found, as with collinear points.
      if (possSet.Count != 3)
        return new BBVector3(0, 0, 0);

      // Uses the loop order of the chosen vertices, so the sign of the normal follows the winding
      // of the loop rather than the hull.
      var normal = BBVector3.Cross((pPoints[possSet[0]] - pPoints[possSet[1]]), (pPoints[possSet[2]] - pPoints[possSet[1]]));
      normal.Normalize();

      if (pMaterialToLeft)
        normal = -normal;

      return normal;
    }
    #endregion

    /// <summary>
    /// Given a surface point at any position on this surface, this method provides the
    /// normal to the plane.
    /// </summary>
    /// <param name="pPosition">The position can be a point anywhere on the plane</param>
    /// <returns>The oriented normal to the plane</returns>
    public override BBVector3 GetNormal(BBVector3 pPosition)
    {
      return m_oOrientedNormal;
    }

    public override BBVector3 GetNormal(BBVector2 pUV)
    {
      return m_oOrientedNormal;
    }

    public override bool VertexIsOnCollapsedEdge(PositionNormalUV pnuv)
    {
      return false;
    }
  }
}
