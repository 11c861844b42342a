using Mirilix.NORTEVEX.PRC.Types.Surface;

using System;
using System.Collections.Generic;
using Mirilix.NORTEVEX.Meshing.ParameterizedLoops;

namespace Mirilix.NORTEVEX.Meshing
{
  public abstract class MeshBuilder
  {
        public static bool PrintDebug = false;

    // 2*pi
    public static double TwoPI = 2 * Math.PI;

    protected bool m_bHasInteriorPoints;

    #region Radial Sorters

    /// <summary>
    /// This class provides an implementation of IComparer for sorting point indices by their
    /// UVdistance from some point, with the smallest values (ie the closest points) getting sorted
    /// first.
    /// </summary>
    public class RadialSorter : Comparer<int>
    {
      #region Member Data

      /// <summary>
      /// The points that the sorted indices refer to.
      /// </summary>
      private List<PositionNormalUV> m_pTotalPoints;

      /// <summary>
      /// The center point that we're sorting around.
      /// </summary>
      private BBVector2 m_CenterPoint;

      #endregion

      #region Constructors

      /// <summary>
      /// Constructs a new sorter that will sort indices around the given point.  The points, as
      /// well as the indices that will be provided for sorting, must be indices into the given
      /// collection's point list.  The given center point should be defined in object-master
      /// space.
      /// </summary>
      /// <param name="pTotalPoints">The PRC object that contains the point list.</param>
      /// <param name="pCenter">The point used to sort all other points radially around.</param>
      public RadialSorter(List<PositionNormalUV> pTotalPoints, BBVector2 pCenter)
      {
        m_pTotalPoints = pTotalPoints;
        m_CenterPoint = pCenter;
      }

      #endregion

      #region Public Implementation

      /// <summary>
      /// Returns an integer indicating the sort order of the two given point handles, where the
      /// points are sorted radially around the center point.  Less than zero means the first
      /// point is radially closer to the center than the second, while greater than zero means
      /// it's radially farther away.  These values are always in object-master space because
      /// equality between a center vector and a normalized vector is not assumed.
      /// </summary>
      /// <param name="x">The first point in this sort comparison.</param>
      /// <param name="y">The second point in this sort comparison.</param>
      /// <returns>
      /// Less than zero if the first point is radially closer to the center than the second;
      /// greater than zero if it's radially farther away.
      /// </returns>
      public override int Compare(int x, int y)
      {
        double distX, distY;
        // Squared distances sort in the same order as distances and avoid the square root.
        distX = (m_pTotalPoints[x].UV - m_CenterPoint).LengthSquared();
        distY = (m_pTotalPoints[y].UV - m_CenterPoint).LengthSquared();
        return distX.CompareTo(distY);

      }

      #endregion
    }

    /// <summary>
    /// This class provides an implementation of IComparer for sorting point indices by their
    /// 3D distance from some point, with the smallest values (ie the closest points) getting sorted
    /// first.
    /// </summary>
    public class RadialSorter3D : Comparer<int>
    {
      #region Member Data

      /// <summary>
      /// The points that the sorted indices refer to.
      /// </summary>
      private List<PositionNormalUV> m_pTotalPoints;

      /// <summary>
      /// The center point that we're sorting around.
      /// </summary>
      private BBVector3 m_CenterPoint;

      #endregion

      #region Constructors

      /// <summary>
      /// Constructs a new sorter that will sort indices around the given point.  The points, as
      /// well as the indices that will be provided for sorting, must be indices into the given
      /// collection's point list.  The given center point should be defined in object-master
      /// space.
      /// </summary>
      /// <param name="pTotalPoints">The PRC object that contains the point list.</param>
      /// <param name="pCenter">The point used to sort all other points radially around.</param>
      public RadialSorter3D(List<PositionNormalUV> pTotalPoints, BBVector3 pCenter)
      {
        m_pTotalPoints = pTotalPoints;
        m_CenterPoint = pCenter;
      }

      #endregion

      #region Public Implementation

      /// <summary>
      /// Returns an integer indicating the sort order of the two given point handles, where the
      /// points are sorted radially around the center point.  Less than zero means the first
      /// point is radially closer to the center than the second, while greater than zero means
      /// it's radially farther away.  These values are always in object-master space because
      /// equality between a center vector and a normalized vector is not assumed.
      /// </summary>
      /// <param name="x">The first point in this sort comparison.</param>
      /// <param name="y">The second point in this sort comparison.</param>
      /// <returns>
      /// Less than zero if the first point is radially closer to the center than the second;
      /// greater than zero if it's radially farther away.
      /// </returns>
      public override int Compare(int x, int y)
      {
        double distX, distY;
        distX = (m_pTotalPoints[x].Position - m_CenterPoint).LengthSquared();
        distY = (m_pTotalPoints[y].Position - m_CenterPoint).LengthSquared();
        return distX.CompareTo(distY);

      }

      #endregion
    }

    /// <summary>
    /// This class provides an implementation of IComparer for sorting nodes whose values are
    /// indices of points in a list. The point lists are in 2 dimensions, and the points are sorted 
    /// by their distance from some specified central point.
    /// </summary>
    public class RadialNodeSorter : Comparer<LinkedListNode<int>>
    {
      #region Member Data

      /// <summary>
      /// The points that the sorted node values refer to.
      /// </summary>
      private List<PositionNormalUV> m_pTotalPoints;

      /// <summary>
      /// The center point that we're sorting around.
      /// </summary>
      private BBVector2 m_CenterPoint;

      #endregion

      #region Constructors

      /// <summary>
      /// Constructs a new sorter that will sort indices around the given point.  The points, as
      /// well as the indices that will be provided for sorting, must be indices into the given
      /// collection's point list.  The given center point should be defined in object-master
      /// space.
      /// </summary>
      /// <param name="pTotalPoints">The PRC object that contains the point list.</param>
      /// <param name="pCenter">The point used to sort all other points radially around.</param>
      public RadialNodeSorter(List<PositionNormalUV> pTotalPoints, BBVector2 pCenter)
      {
        m_pTotalPoints = pTotalPoints;
        m_CenterPoint = pCenter;
      }

      #endregion

      #region Public Implementation

      /// <summary>
      /// Returns an integer indicating the sort order of the two given point handles, where the
      /// points are sorted radially around the center point.  Less than zero means the first
      /// point is radially closer to the center than the second, while greater than zero means
      /// it's radially farther away.  These values are always in object-master space because
      /// equality between a center vector and a normalized vector is not assumed.
      /// </summary>
      /// <param name="x">The first point in this sort comparison.</param>
      /// <param name="y">The second point in this sort comparison.</param>
      /// <returns>
      /// Less than zero if the first point is radially closer to the center than the second;
      /// greater than zero if it's radially farther away.
      /// </returns>
      public override int Compare(LinkedListNode<int> x, LinkedListNode<int> y)
      {
        double distX, distY;
        distX = (m_pTotalPoints[x.Value].UV - m_CenterPoint).LengthSquared();
        distY = (m_pTotalPoints[y.Value].UV - m_CenterPoint).LengthSquared();
        return distX.CompareTo(distY);

      }

      #endregion
    }
    #endregion

    #region Sorting Comparer Classes
    /// <summary>
    /// Comparer class for sorting PositionNormalUVs by increasing U.
    /// </summary>
    protected class PNUVSorter_IncreasingU : Comparer<PositionNormalUV>
    {
      public override int Compare(PositionNormalUV x, PositionNormalUV y)
      {
        return x.UV.X.CompareTo(y.UV.X);
      }
    }

    /// <summary>
    /// Comparer class for sorting UVs by increasing U.
    /// </summary>
    protected class UVSorter_IncreasingU : Comparer<BBVector2>
    {
      public override int Compare(BBVector2 x, BBVector2 y)
      {
        return x.X.CompareTo(y.X);
      }
    }

    /// <summary>
    /// Comparer class for sorting PositionNormalUVs by decreasing U.
    /// </summary>
    protected class PNUVSorter_DecreasingU : Comparer<PositionNormalUV>
    {
      public override int Compare(PositionNormalUV x, PositionNormalUV y)
      {
        return y.UV.X.CompareTo(x.UV.X);
      }
    }

    /// <summary>
    /// Comparer class for sorting UVs by increasing V.
    /// </summary>
    protected class UVSorter_IncreasingV : Comparer<BBVector2>
    {
      public override int Compare(BBVector2 x, BBVector2 y)
      {
        return x.Y.CompareTo(y.Y);
      }
    }
    
    /// <summary>
    /// Comparer class for sorting PositionNormalUVs by increasing V.
    /// </summary>
    protected class PNUVSorter_IncreasingV : Comparer<PositionNormalUV>
    {
      public override int Compare(PositionNormalUV x, PositionNormalUV y)
      {
        return x.UV.Y.CompareTo(y.UV.Y);
      }
    }

    /// <summary>
    /// Comparer class for sorting PositionNormalUVs by decreasing V.
    /// </summary>
    protected class PNUVSorter_DecreasingV : Comparer<PositionNormalUV>
    {
      public override int Compare(PositionNormalUV x, PositionNormalUV y)
      {
        return y.UV.Y.CompareTo(x.UV.Y);
      }
    }

    /// <summary>
    /// Comparer class for sorting crossings by increasing Theta.
    /// </summary>
    private class IncreasingTheta : Comparer<Crossing>
    {
      /// <summary>
      /// The points that the crossing nodes refer to.
      /// </summary>
      private List<PositionNormalUV> m_pPoints;

      /// <summary>
      /// Constructs a new sorter that will sort crossings by the U value of their points.
      /// </summary>
      /// <param name="pPoints">The points in this surface</param>
      public IncreasingTheta(List<PositionNormalUV> pPoints)
      {
        m_pPoints = pPoints;
      }

      public override int Compare(Crossing x, Crossing y)
      {
        double val1, val2;
        val1 = m_pPoints[x.Node.Value].UV.X;
        val2 = m_pPoints[y.Node.Value].UV.X;

        return val1.CompareTo(val2);
      }
    }

    /// <summary>  
    /// Comparer class for sorting crossings by decreasing Phi.
    /// </summary>
    protected class DecreasingPhi : Comparer<Crossing>
    {
      /// <summary>
      /// The points that the crossing nodes refer to.
      /// </summary>
      private List<PositionNormalUV> m_pPoints;

      /// <summary>
      /// Constructs a new sorter that will sort crossings by decreasing V value of their points.
      /// </summary>
      /// <param name="pPoints">The points in this surface</param>
      public DecreasingPhi(List<PositionNormalUV> pPoints)
      {
        m_pPoints = pPoints;
      }

      public override int Compare(Crossing x, Crossing y)
      {
        double val1, val2;
        // The arguments are swapped to give decreasing V. On a tie within
        // DoubleComparer.Precision, the V of each crossing's previous loop node (wrapping
        // circularly) breaks it, so coincident crossings order by the direction they arrive from.
        val1 = m_pPoints[y.Node.Value].UV.Y;
        val2 = m_pPoints[x.Node.Value].UV.Y;

        // if the values are tied...
        if (DoubleComparer.Equals(val1, val2, DoubleComparer.Precision))
        {
          // get the distances from the other side
          val1 = m_pPoints[retreatNode(y.Node).Value].UV.Y;
          val2 = m_pPoints[retreatNode(x.Node).Value].UV.Y;
        }

        return val1.CompareTo(val2);
      }
    }
    #endregion

    #region Data Members

    /// <summary>
    /// True if the X/U direction is identified, false if it reaches a boundary.
    /// </summary>
    protected bool m_bXIsPeriodic;

    /// <summary>
    /// True if any part of the boundary crosses the seam at theta = 0, false if the boundary
    /// doesn't touch that point or lies on it.
    /// </summary>
    protected bool m_bXHasCrossings;

    /// <summary>
    /// True if the Y/V direction is identified, false if it reaches a boundary.
    /// </summary>
    protected bool m_bYIsPeriodic;

    /// <summary>
    /// True if traveling in the direction of increasing U will keep the material on your left
    /// as you make a closed loop with the boundary, false otherwise.
    /// </summary>
    protected bool m_bMaterialToLeft;

    /// <summary>
    /// The smallest value that would make a significant difference in how calculations came out.
    /// </summary>
    protected double m_fTolerance;

    /// <summary>
    /// How the triangulator determines which triangles are good and which need to be flipped into
    /// another orientation.
    /// </summary>
    protected MeshTriangulator.FlipMode m_eFlipMode;

    /// <summary>
    /// The loops associated with my surface.
    /// </summary>
    protected ParameterizedLoopSet m_oLoopSet;

    /// <summary>
    /// The name of the surface. Used for debugging purposes.
    /// </summary>
    protected string m_sName;

    /// <summary>
    /// Collection containing position and normal information in the form of an index into some list.
    /// </summary>
    private MeshInformation m_oMeshInfo;

    /// <summary>
    /// The length of my surface in the U direction.
    /// </summary>
    private double m_fLengthU;

    /// <summary>
    /// The length of my surface in the V direction.
    /// </summary>
    private double m_fLengthV;

    /// <summary>
    /// True if the normals given point away from the material, false if they point towards it.
    /// </summary>
    private bool m_bOutwardFacingNormals;

    /// <summary>
    /// True if the outer loop of each loop set exists before the other loops, false otherwise.
    /// </summary>
    private bool m_bOuterLoopFirst;

    #endregion

    #region Getters and Setters
    public MeshInformation MeshInfo
    {
      get { return m_oMeshInfo; }
      protected set { m_oMeshInfo = value; }
    }
    /// <summary>
    /// Calculates the normal at the given position.
    /// </summary>
    /// <param name="pPosition">The position at which to calculate the normal.</param>
    /// <returns>The normal at the specified position.</returns>
    public abstract BBVector3 GetNormal(BBVector3 pPosition);

    /// <summary>
    /// Calculates a normal at the specified UV, in a UV space with no offset from lower limits.
    /// </summary>
    /// <param name="pUV">
    /// The UV space position at which to calculate the normal.  Should not have an offset from the
    /// lower limits.
    /// </param>
    /// <returns>The normal at the specified position.</returns>
    public abstract BBVector3 GetNormal(BBVector2 pUV);

    /// <summary>
    /// The x-limit imposed by the map from UV space to model space.  If m_bXIsPeriodic is true,
    /// will return 0.
    /// </summary>
    public virtual double UnperiodicMinU
    {
      get { return 0d; }
    }

    /// <summary>
    /// The y-limit imposed by the map from UV space to model space.  If m_bYIsPeriodic is true,
    /// will return 0.
    /// </summary>
    public virtual double UnperiodicMinV
    {
      get { return 0d; }
    }


    /// <summary>
    /// The length of the whole object in the dimension of U.
    /// </summary>
    public double LengthU
    {
      get { return m_fLengthU; }
      protected set { m_fLengthU = value; }
    }

    /// <summary>
    /// The length of the whole object in the V dimension.
    /// </summary>
    public double LengthV
    {
      get { return m_fLengthV; }
      protected set { m_fLengthV = value; }
    }
    
    /// <summary>
    /// True if myU dimension is identified (and therefor reaches the negative boundary when it
    /// reaches the positive one).
    /// </summary>
    public bool UIsPeriodic
    {
      get { return m_bXIsPeriodic; }
    }

    /// <summary>
    /// True if my V dimension is identified (and therefor reaches the negative boundary when it
    /// reaches the positive one).
    /// </summary>
    public bool VIsPeriodic
    {
      get { return m_bYIsPeriodic; }
    }

    /// <summary>
    /// Determines if the material lies to the left or right of the positive-going boundaries.
    /// </summary>
    public bool MaterialToLeft
    {
      get { return m_bMaterialToLeft; }
    }

    /// <summary>
    /// Returns true if the normals given point away from the material, false if the normals
    /// given point towards it.
    /// </summary>
    public bool OutwardFacingNormals
    {
      get { return m_bOutwardFacingNormals; }
      protected set { m_bOutwardFacingNormals = value; }
    }

    /// <summary>
    /// Returns true if the rule is to create the outer loop of each loop set before the inner loops.
    /// </summary>
    public bool OuterLoopFirst
    {
      get { return m_bOuterLoopFirst; }
      protected set { m_bOuterLoopFirst = value; }
    }

    #endregion
    #region Constructor
    /// <summary>
    /// Constructs a MeshBuilder with the minimum amount of data.  This allows more customization
    /// later, if that is useful.
    /// </summary>
    /// <param name="pXIsPeriodic">True if traveling in X reaches the bound (0,0) as well as (2pi, 0).</param>
    /// <param name="pYIsPeriodic">True if traveling in Y reaches the bound (0,0) as well as (0, 2pi).</param>
    /// <param name="pMaterialToLeft">True if traveling in the direction of the loops the material will be on your left.</param>
    /// <param name="pOutwardFacingNormals">True if the normals should point away from the material.</param>
    /// <param name="pOuterLoopFirst">True to add the loop type before the Inner loop type when writing in the PRC specification.</param>
    /// <param name="pHasInteriorPoints">True if there are interior points to create as part of this loop set.</param>
    /// <param name="pFlipMode">Affects the order of triangle's points if they do not create an outward-facing normal.</param>
    public MeshBuilder(bool pXIsPeriodic, bool pYIsPeriodic, bool pMaterialToLeft, bool pOutwardFacingNormals, bool pOuterLoopFirst, bool pHasInteriorPoints, MeshTriangulator.FlipMode pFlipMode, double pTolerance)
    {
      m_bXIsPeriodic = pXIsPeriodic;
      m_bYIsPeriodic = pYIsPeriodic;
      m_bMaterialToLeft = pMaterialToLeft;
      m_bOutwardFacingNormals = pOutwardFacingNormals;
      m_bOuterLoopFirst = pOuterLoopFirst;
      m_fTolerance = pTolerance;
      m_bHasInteriorPoints = pHasInteriorPoints;
      m_eFlipMode = pFlipMode;

      // Both parameter lengths default to one full turn. Derived builders with other ranges reset
      // them through the protected setters.
      m_fLengthU = TwoPI;
      m_fLengthV = TwoPI;

      m_oMeshInfo = new MeshInformation(pTolerance);

      m_oLoopSet = new ParameterizedLoopSet(this);
    }
    #endregion

    #region Mesh Updaters
    /// <summary>
    /// Changes the set of loops that we're using to make loop-bounded surfaces.  Note that the
    /// given object must persist until MeshBuilder::AddToMesh(PRCSurfaceBase,MeshAttributeMap*,uint32_t)
    /// is called, as this class will only maintain an index into the list.
    /// </summary>
    /// <param name="trimLoops">The new loop set.</param>
    protected virtual void SetTrimLoops(List<List<int>> pTrimLoops)
    {
      m_oLoopSet.Initialize(pTrimLoops);

      // Loops are oriented only when outer loops must come first, so the orientation step fixes
      // their order and direction.
      if (m_bOuterLoopFirst)
      {
        m_oLoopSet.OrientLoops();
      }
    }

    protected virtual void SetTrimLoops(List<List<PositionNormalUV>> pParameterizedTrimLoops)
    {

      m_oLoopSet.Initialize(pParameterizedTrimLoops);

      if (m_bOuterLoopFirst)
      {
        m_oLoopSet.OrientLoops();
      }
    }

    /// <summary>
    /// Changes the set of loops that we're using to make loop-bounded surfaces.  Note that the
    /// given object must persist until MeshBuilder::AddToMesh(PRCSurfaceBase,MeshAttributeMap*,uint32_t)
    /// is called, as this class will only maintain an index into the list.
    /// </summary>
    /// <param name="trimLoops">The new loop set.</param>
    protected void SetTrimLoops(List<List<BBVector3>> pTrimLoops)
    {
      List<List<int>> indexLoops = new List<List<int>>(pTrimLoops.Count);
      foreach (List<BBVector3> loop in pTrimLoops)
      {
        List<int> indexLoop = new List<int>(loop.Count);
        foreach (BBVector3 pt in loop)
        {
          // Each 3D loop point is added to the shared mesh vertex list. The loops then hold
          // indices into that list.
          indexLoop.Add(MeshInfo.AddVertex(pt));
        }
        indexLoops.Add(indexLoop);
      }

      SetTrimLoops(indexLoops);
    }

    public virtual void AddToMesh(MeshInformation pMeshInfo, List<List<int>> pTrimLoops, int pAttributeIndex)
    {
      MeshInfo = pMeshInfo;
      SetTrimLoops(pTrimLoops);
      AuxAddToMesh(pAttributeIndex);
    }

    /// <summary>
    /// This overload only stores the mesh information. Derived builders that take a domain must do
    /// the triangulation themselves.
    /// </summary>
    public virtual void AddToMesh(MeshInformation pMeshInfo, PRCDomain pDomain, int pAttributeIndex)
    {
      MeshInfo = pMeshInfo;
    }

    /// <summary>
    /// Connects the loops across any periodic edge, triangulates them together with any interior
    /// points, and adds the resulting triangles to the mesh information.
    /// </summary>
    /// <param name="pAttributeIndex">The attribute index given to the added triangles.</param>
    protected void AuxAddToMesh(int pAttributeIndex)
    {
      // Loops must be joined across the periodic seam before indices are collected, or the
      // triangulator would see seam edges as separate boundaries.
      m_oLoopSet.ConnectAcrossPeriodicEdge();

      List<PositionNormalUV> totalPoints;
      LinkedList<LinkedList<int>> indexLoops;
      m_oLoopSet.GetIndexLoops(out totalPoints, out indexLoops);

      // The full index list is passed to the triangulator so that interior points, which belong to
      // no loop, are still triangulated.
      List<int> indices = new List<int>(totalPoints.Count);
      foreach (LinkedList<int> indexLoop in indexLoops)
      {
        foreach (int index in indexLoop)
        {
          indices.Add(index);
        }
      }

      if (m_bHasInteriorPoints)
      {
        List<PositionNormalUV> interiorPoints = CreateInteriorPoints(indexLoops, totalPoints);
        for (int i = 0; i < interiorPoints.Count; i++)
        {
          // Interior points are appended after all loop points. Their index is the list count
          // before each Add, keeping indices and list positions in step.
          indices.Add(totalPoints.Count);
          totalPoints.Add(interiorPoints[i]);
        }
      }

      List<int> triangles = TriangulateDelaunay(indexLoops, totalPoints, m_eFlipMode, indices);
      AddTrianglesToMeshInfo(pAttributeIndex, totalPoints, triangles);
    }
    #endregion
    #region Utility Methods



    /// <summary>
    /// Fills in the edge, assuming that this edge is associated with a surface that is periodic
    /// along V.
    /// </summary>
    public virtual void FillEdge_AlongV(EdgeSegment pEdge, bool pIncreasingValues)
    { }

    /// <summary>
    /// Fills in the edge, assuming that this edge is associated with a surface that is periodic
    /// along U.
    /// </summary>
    public virtual void FillEdge_AlongU(EdgeSegment pEdge, bool pIncreasingValues)
    { }
    #endregion

    #region Abstract Methods
    /// <summary>
    /// Converts the given position in 3-space to a computed UV space, along with a corresponding normal.
    /// </summary>
    /// <param name="pPosition">The position in 3-space that is to be mapped.</param>
    /// <returns>Returns a normal and UV value together representing the given point.</returns>
    public abstract PositionNormalUV ConvertToUV(BBVector3 pPosition);

    /// <summary>
    /// Converts the point at the given index in the mesh information to a computed UV space,
    /// along with a corresponding normal.
    /// </summary>
    /// <param name="pPositionIndex">The index of the position in the mesh information's points.</param>
    /// <returns>Returns a normal and UV value together representing the given point.</returns>
    public virtual PositionNormalUV ConvertToUV(int pPositionIndex)
    {
      return ConvertToUV(MeshInfo.Points[pPositionIndex]);
    }

    /// <summary>
    /// Converts a position in UV-space to (x,y,z) space, for a surface that is not periodic.  This
    /// space creates new axes with the same units as UV-space, and whose axes are aligned with
    /// (x-y,y-z,z-x)-space, for which the origin is 0,0.
    /// </summary>
    /// <param name="pUV">The UV space position to be mapped.</param>
    /// <returns></returns>
    public abstract BBVector3 ConvertFromUV(BBVector2 pUV);
    #endregion
    #region Static Helper Methods
    /// <summary>
    /// Takes a 2D point and determines if it lies to the left of a 2D line segment or not.
    /// </summary>
    /// <param name="pStart">The start of the segment to test against.</param>
    /// <param name="pEnd">The end of the segment to test against.</param>
    /// <param name="pTest">The point to test against the segment.</param>
    /// <returns></returns>
    public static bool IsToLeft2D(BBVector2 pStart, BBVector2 pEnd, BBVector2 pTest)
    {
      // If the result of this cross product is positive, then the test vector (pEnd - pStart) is
      // to the left of the indicator vector (pTest - pStart).  Since the resulting vector is Z, no
      // UV mapping matters.
      double cross = BBVector2.Cross(pEnd - pStart, pTest - pStart);
      // The 1e-9 margin makes collinear or nearly collinear points count as not to the left.
      return (cross > 1e-9);
    }

    /// <summary>
    /// Picks the extreme vertex with the lowest V, taking the largest U on ties. The turn at a hull
    /// vertex shows the winding of the whole loop. Neighbours wrap at both ends of the list. The
    /// loop needs at least two points, and collinear neighbours (cross product at or below 1e-9)
    /// report false.
    /// </summary>
    public static bool LoopIsCCW (List<PositionNormalUV> pPoints)
    {
      // find a point on the outside
      int index = 0;
      BBVector2 point = pPoints[0].UV;

      for (int i = 1; i < pPoints.Count; i++)
      {
        BBVector2 uv = pPoints[i].UV;
        if (uv.Y > point.Y || (FloatUtil.Equals(uv.Y, point.Y) && uv.X < point.X))
        { continue; }
        index = i;
        point = uv;
      }

      if (index == 0)
      {
        return IsToLeft2D(pPoints[pPoints.Count - 1].UV, pPoints[0].UV, pPoints[1].UV);
      }
      else if (index == pPoints.Count - 1)
      {
        return IsToLeft2D(pPoints[index - 1].UV, pPoints[index].UV, pPoints[0].UV);
      }
      else
      {
        return IsToLeft2D(pPoints[index - 1].UV, pPoints[index].UV, pPoints[index + 1].UV);
      }
    }

    /// <summary>
    /// Finds which side of this loop the material lies on by growing a convex hull in UV space. It
    /// starts from a triangle built from point 0, the point farthest from it, and the point
    /// farthest to one side of that chord. The hull is then refined by quickhull-style splitting.
    /// The orientation of the first three hull vertices, taken in loop order, gives the answer. The
    /// loop needs at least three points that are not collinear.
    /// </summary>
    public bool HasMaterialToLeft(List<PositionNormalUV> pPoints)
    {
      HashSet<int> verticeChecklist = new HashSet<int>();
      HashSet<int> totalVertices = new HashSet<int>();

      // Point 0 is left out of the candidate set on purpose, since it is always the first hull
      // vertex.
      for (int i = 1; i < pPoints.Count; i++)
      {
        totalVertices.Add(i);
      }

      int index1, index2;

      index1 = 0;
      BBVector2 point1 = pPoints[index1].UV;
      var tempValue = double.MinValue;
      BBVector2 compareVector;
      double distanceCompare;
      index2 = 0;
      foreach (int i in totalVertices)
      {
        compareVector = pPoints[i].UV - point1;
        distanceCompare = compareVector.LengthSquared();
        if (distanceCompare > tempValue)
        {
          tempValue = distanceCompare;
          index2 = i;
        }
      }


      int index3 = index2;
      totalVertices.Remove(index3);

      BBVector2 point2 = pPoints[index2].UV;

      tempValue = double.MinValue;
      int index4 = 0;
      foreach (int i in totalVertices)
      {
        // Because calculateSignedArea normalises only the chord, this picks the point with the
        // greatest signed perpendicular distance from the chord point1->point2.
        double angleCompare = calculateSignedArea(point1, point2, pPoints[i].UV);
        if (angleCompare > tempValue)
        {
          tempValue = angleCompare;
          index4 = i;
        }
      }
      totalVertices.Remove(index4);


      Edge initialChord = new Edge();
      initialChord.index1 = index1;
      initialChord.index2 = index3;
      BBVector2 referenceVector, testVector;
      foreach (int i in totalVertices)
      {
        referenceVector = pPoints[i].UV - point1;
        testVector = point2 - point1;
        // Only points strictly on the positive-cross side of each chord are assigned to it. Points
        // on or inside the starting triangle are dropped, since they cannot be hull vertices.
        if (BBVector2.Cross(referenceVector, testVector) > 0)
        {
          initialChord.AssociatedPoints.Add(i);
        }

      }

      // Assigned points are taken out of the pool so each point belongs to at most one chord, and
      // later chords test only what is left.
      foreach (int i in initialChord.AssociatedPoints)
      {
        totalVertices.Remove(i);
      }

      Edge chord2 = new Edge();
      chord2.index1 = index3;
      chord2.index2 = index4;

      foreach (int i in totalVertices)
      {
        referenceVector = pPoints[i].UV - pPoints[chord2.index1].UV;
        testVector = pPoints[chord2.index2].UV - pPoints[chord2.index1].UV;

        if (BBVector2.Cross(referenceVector, testVector) > 0)
        {
          chord2.AssociatedPoints.Add(i);
        }

      }

      foreach (int i in chord2.AssociatedPoints)
      {
        totalVertices.Remove(i);
      }

      Edge chord3 = new Edge();
      chord3.index1 = index4;
      chord3.index2 = index1;

      foreach (int i in totalVertices)
      {
        referenceVector = pPoints[i].UV - pPoints[chord3.index1].UV;
        testVector = pPoints[chord3.index2].UV - pPoints[chord3.index1].UV;

        if (BBVector2.Cross(referenceVector, testVector) > 0)
        {
          chord3.AssociatedPoints.Add(i);
        }

      }

      foreach (int i in chord3.AssociatedPoints)
      {
        totalVertices.Remove(i);
      }


      HashSet<Edge> foldChordList = new HashSet<Edge>(); //chord3, chord 2, and initialchord

      foldChordList.Add(initialChord);
      foldChordList.Add(chord2);
      foldChordList.Add(chord3);

      bool notResolved = true;

      // Each pass replaces every chord that still has outside points with two chords through its
      // farthest point. The loop ends when no new chord gathers points beyond the 0.0001
      // cross-product margin, so near-collinear points stop the splitting instead of recursing
      // forever.
      while (notResolved)
      {
        notResolved = false;
        HashSet<Edge> complementaryChords = new HashSet<Edge>();
        HashSet<Edge> updatedChords = new HashSet<Edge>();

        foreach (Edge oldChord in foldChordList)
        {
          if (oldChord.AssociatedPoints.Count > 0)
          {
            // The search starts at -float.MaxValue, so some associated point is always chosen even
            // if every signed distance is negative.
            tempValue = -float.MaxValue;
            index1 = 0;
            foreach (int indx in oldChord.AssociatedPoints)
            {
              distanceCompare = calculateSignedArea(pPoints[oldChord.index2].UV, pPoints[oldChord.index1].UV, pPoints[indx].UV);
              if (distanceCompare > tempValue)
              {
                tempValue = distanceCompare;
                index1 = indx;
              }
            }


            complementaryChords.Add(oldChord);

            Edge tempChord = new Edge();
            tempChord.index1 = oldChord.index1;
            tempChord.index2 = index1;
            foreach (int indx in oldChord.AssociatedPoints)
            {
              referenceVector = pPoints[indx].UV - pPoints[tempChord.index1].UV;
              testVector = pPoints[tempChord.index2].UV - pPoints[tempChord.index1].UV;
              if (BBVector2.Cross(referenceVector, testVector) > 0.0001)
              {
                notResolved = true;
                tempChord.AssociatedPoints.Add(indx);
                continue;
              }
              else
              {
                continue;
              }
            }
            updatedChords.Add(tempChord);

            foreach (int i in tempChord.AssociatedPoints)
            {
              oldChord.AssociatedPoints.Remove(i);
            }


            tempChord = new Edge();
            tempChord.index1 = index1;
            tempChord.index2 = oldChord.index2;

            foreach (int indx in oldChord.AssociatedPoints)
            {
              referenceVector = pPoints[indx].UV - pPoints[tempChord.index1].UV;
              testVector = pPoints[tempChord.index2].UV - pPoints[tempChord.index1].UV;
              if (BBVector2.Cross(referenceVector, testVector) > 0.0001)
              {
                notResolved = true;
                tempChord.AssociatedPoints.Add(indx);
                continue;
              }
              else
              {
                continue;
              }
            }
            updatedChords.Add(tempChord);
            foreach (int i in tempChord.AssociatedPoints)
            {
              oldChord.AssociatedPoints.Remove(i);
            }

          }
        }



        // Old split chords are removed after the foreach, because a HashSet cannot be changed
        // while it is being enumerated.
        while (complementaryChords.Count > 0)
        {
          var enumerator = complementaryChords.GetEnumerator();
          enumerator.MoveNext();
          Edge chordTemp = enumerator.Current;
          foldChordList.Remove(chordTemp);
          complementaryChords.Remove(chordTemp);
        }


        foreach (Edge edge in updatedChords)
        {
          foldChordList.Add(edge);
        }
      }



      foreach (Edge edge in foldChordList)
      {
        verticeChecklist.Add(edge.index1);
      }

      // Hull vertices are taken in increasing loop index, not in hull order. The sign of their
      // cross product therefore reflects the direction in which the loop visits the hull. This
      // needs at least three distinct chord start points, or indexing below throws.
      List<int> verticeChecklistClean = new List<int>();
      for (int i = 0; i < pPoints.Count; i++)
      {
        if (verticeChecklist.Contains(i))
        {
          verticeChecklistClean.Add(i);
          if (verticeChecklistClean.Count == 3)
          {
            break;
          }
        }
      }



      BBVector2 testVec1 = pPoints[verticeChecklistClean[0]].UV - pPoints[verticeChecklistClean[1]].UV;
      BBVector2 testVec2 = pPoints[verticeChecklistClean[2]].UV - pPoints[verticeChecklistClean[1]].UV;



      // A positive cross product of (p0 - p1) and (p2 - p1) means the three hull vertices are
      // visited clockwise in UV space.
      return (BBVector2.Cross(testVec1, testVec2) > 0);

    }

    private class Edge
    {
      public int index1;
      public int index2;
      public HashSet<int> AssociatedPoints = new HashSet<int>();
    }
    /// <summary>
    /// This is not a true area: only b - a is normalised, so the result is the signed perpendicular
    /// distance of c from the line a-&gt;b. It is positive when c lies to the left.
    /// </summary>
    private double calculateSignedArea(BBVector2 a, BBVector2 b, BBVector2 c)
    {
      BBVector2 v1 = b - a;
      v1.Normalize();

      BBVector2 v2 = c - a;

      double crossProdPositionVals = BBVector2.Cross(v1, v2);
      return crossProdPositionVals;
    }

    

    public void FlipMaterialDirection()
    {
      m_bMaterialToLeft = !m_bMaterialToLeft;
    }
    #endregion


    #region Sort Nodes Around Loop
    /// <summary>
    /// This method gets the next node in a sorted list, treating the list as sorted circular, so
    /// there's always a next one.
    /// </summary>
    /// <param name="pNode">The node whose neighbor we want.</param>
    /// <returns>The node following the given node in a circular way.</returns>
    public static LinkedListNode<int> advanceNode(LinkedListNode<int> pNode)
    {
      // Wraps circularly: the last node's successor is the first. The node must belong to a list,
      // otherwise pNode.List is null.
      if (pNode.Next == null)
      {
        return pNode.List.First;
      }
      else
      {
        return pNode.Next;
      }
    }

    /// <summary>
    /// This method gets the previous node in a sorted list, treating the list as sorted circular, so
    /// there's always a previous one.
    /// </summary>
    /// <param name="pNode">The node whose neighbor we want.</param>
    /// <returns>The node preceding the given node in a circular way.</returns>
    public static LinkedListNode<int> retreatNode(LinkedListNode<int> pNode)
    {
      // Wraps circularly: the first node's predecessor is the last. The node must belong to a
      // list, otherwise pNode.List is null.
      if (pNode.Previous == null)
      {
        return pNode.List.Last;
      }
      else
      {
        return pNode.Previous;
      }
    }
    #endregion

    /// <summary>
    /// Tests whether two 2D line segments cross.  Can optionally attach a bound check and exclude
    /// crossings that land on the end of a line
    /// </summary>
    /// <param name="pA">
    /// The first point in the first segment in the crossing test (old notation of (d, w)).
    /// </param>
    /// <param name="pB">
    /// The second point in the first segment in the crossing test (old notation of (U, V)).
    /// </param>
    /// <param name="pC">
    /// The first point in the second segment in the crossing test (old notation of (v, W)).
    /// </param>
    /// <param name="pD">
    /// The second point in the second segment in the crossing test (old notation of (S, T)).
    /// </param>
    /// <param name="pCheckBounds">
    /// True if the crossing test should consider the bounds of the line segments, false if the
    /// crossing should consider the infinite 2D line.
    /// </param>
    /// <param name="pCrossing">
    /// Where the segments cross, assuming they only cross once.
    /// </param>
    /// <param name="pIncludeFirstEnds">
    /// True if the first segment's endpoints are included in the crossing test, false if they
    /// aren't.
    /// </param>
    /// <param name="pIncludeSecondEnds">
    /// True if the second segment's endpoints are included in the crossing test, false if they
    /// aren't.
    /// </param>
    /// <returns>True if the given segments cross.</returns>
    public static bool LinesCross(BBVector2 pA, BBVector2 pB, BBVector2 pC, BBVector2 pD, bool pCheckBounds,
        out BBVector2 pCrossing, bool pIncludeFirstEnds = false, bool pIncludeSecondEnds = false)
    {
        pCrossing = BBVector2.Zero;
      bool crossing = BBVector2.LinesCross(pA, pB, pC, pD, out pCrossing);;
      
      if (!pCheckBounds)
      {
        return crossing;
      }
      else if (crossing)
      {
        DoubleComparer comparer = new DoubleComparer();

        // Bounded checks the crossing against each segment's box on both axes. For a point already
        // on both infinite lines, that is the same as lying within both segments.
        crossing &= BBVector2.Bounded(pA.X, pB.X, pCrossing.X);
        crossing &= BBVector2.Bounded(pA.Y, pB.Y, pCrossing.Y);

        // is the crossing point between the first line segment's points?
        if (!crossing)
        {
          WriteLine("not between first segment");
          return false;
        }

        crossing &= BBVector2.Bounded(pC.X, pD.X, pCrossing.X);
        crossing &= BBVector2.Bounded(pC.Y, pD.Y, pCrossing.Y);

        // is the crossing point between the second line segment's points?
        if (!crossing)
        {
          WriteLine("not between second segment");
          return false;
        }

        if (!pIncludeFirstEnds)
        {
          // Endpoint exclusion is tested per segment. A touch at a shared vertex is not counted
          // unless that segment's ends are explicitly included.
          crossing &= !(comparer.Equals(pA.X, pCrossing.X) && comparer.Equals(pA.Y, pCrossing.Y));
          crossing &= !(comparer.Equals(pB.X, pCrossing.X) && comparer.Equals(pB.Y, pCrossing.Y));

          if (!crossing)
          {
            WriteLine("fail: crossing same as one of first's endpoints");
            WriteLine(pA + " == " + pCrossing);
            WriteLine("or " + pB + " == " + pCrossing);
            return false;
          }
        }


        if (!pIncludeSecondEnds)
        {
          crossing &= !(comparer.Equals(pC.X, pCrossing.X) && comparer.Equals(pC.Y, pCrossing.Y));
          crossing &= !(comparer.Equals(pD.X, pCrossing.X) && comparer.Equals(pD.Y, pCrossing.Y));

          if (!crossing)
          {
            WriteLine("fail: crossing same as one of second's endpoints");
            WriteLine(pC + " == " + pCrossing);
            WriteLine("or " + pD + " == " + pCrossing);
            return false;
          }
        }

        return crossing;
      }
      else
      {
        return false;
      }
    }


    #region Triangulation methods

    /// <summary>
    /// Method for triangulating a cloud of points, so those with inward directed normals get
    /// reversed. 
    /// </summary>
    /// <param name="pPoints">Indexed list of points with normals that are being triangulated.</param>
    /// <param name="pFlipMode">How these points are used to determine whether to flip or not.</param>
    /// <param name="pIndices">If not null, the indices of the indexed-vertices that were given to the triangulator.</param>
    /// <returns>Ordered list of triangle definitions.</returns>
    public List<int> TriangulateDelaunay(
        List<PositionNormalUV> pPoints,
        MeshTriangulator.FlipMode pFlipMode = MeshTriangulator.FlipMode.DELAUNAY_3D,
        List<int> pIndices = null)
    {
      return TriangulateWithLoops((LinkedList<LinkedList<int>>)null, pPoints, pFlipMode, pIndices);
    }

    /// <summary>
    /// Triangulates this surface by connecting the given loops using a Delaunay triangulation on
    /// the given points in U,V or 3D space.
    /// </summary>
    /// <param name="pConstraintLoops">
    /// The constraint loops that will be included in the resulting triangulation.
    /// </param>
    /// <param name="pPoints">The indexed list of vertices with normals that are being triangulated.</param>
    /// <param name="pFlipMode">Which positions to examine when looking to flip a triangle.</param>
    /// <param name="pIndices">If not null, the indices of the indexed-vertices that were given to the triangulator.</param>
    /// <returns>The list of triangle definitions.</returns>
    public List<int> TriangulateDelaunay(
        List<List<int>> pConstraintLoops,
        List<PositionNormalUV> pPoints,
        MeshTriangulator.FlipMode pFlipMode = MeshTriangulator.FlipMode.DELAUNAY_3D,
        List<int> pIndices = null)
    {
      LinkedList<LinkedList<int>> listOfLinkedLists = new LinkedList<LinkedList<int>>();
      // Throws if pConstraintLoops is null. Pass null only to the point-cloud overload.
      foreach (List<int> loop in pConstraintLoops)
      {
        listOfLinkedLists.AddLast(new LinkedList<int>(loop));
      }
      return TriangulateWithLoops(listOfLinkedLists, pPoints, pFlipMode, pIndices);
    }

    /// <summary>
    /// Triangulates this surface by connecting the given loops using a Delaunay triangulation on
    /// the given points in U,V or 3D space.
    /// </summary>
    /// <param name="pConstraintLoops">
    /// The constraint loops that will be included in the resulting triangulation.
    /// </param>
    /// <param name="pPoints">Indexed list of points with normals that are being triangulated.</param>
    /// <param name="pFlipMode">Which positions to examine when looking to flip a triangle.</param>
    /// <param name="pIndices">If not null, the indices of the indexed-vertices that were given to the triangulator.</param>
    /// <returns>The list of triangle definitions.</returns>
    public List<int> TriangulateDelaunay(
        LinkedList<LinkedList<int>> pConstraintLoops,
        List<PositionNormalUV> pPoints,
        MeshTriangulator.FlipMode pFlipMode = MeshTriangulator.FlipMode.DELAUNAY_3D,
        List<int> pIndices = null)
    {
      return TriangulateWithLoops(pConstraintLoops, pPoints, pFlipMode, pIndices);
    }

    /// <summary>
    /// Triangulates this surface by connecting the given loops using a Delaunay triangulation on
    /// the given points in U,V or 3D space.
    /// </summary>
    /// <param name="pConstraintLoops">
    /// The constraint loops that will be included in the resulting triangulation, or null if there are none.
    /// </param>
    /// <param name="pPoints">Indexed list of points with normals that are being triangulated.</param>
    /// <param name="pFlipMode">Which positions to examine when looking to flip a triangle.</param>
    /// <param name="pIndices">If not null, the indices of the indexed-vertices that were given to the triangulator.</param>
    /// <returns>The list of triangle definitions.</returns>
    private List<int> TriangulateWithLoops(
        LinkedList<LinkedList<int>> pConstraintLoops,
        List<PositionNormalUV> pPoints,
        MeshTriangulator.FlipMode pFlipMode = MeshTriangulator.FlipMode.DELAUNAY_3D,
        List<int> pIndices = null)
    {
      // The material side goes to the triangulator, so triangle winding follows the loop
      // orientation chosen here.
      MeshTriangulator triangulator = new MeshTriangulator(pFlipMode, m_bMaterialToLeft, pPoints, pIndices);
      if (pConstraintLoops != null)
      {
        triangulator.SetConstraintLoops(pConstraintLoops);
      }
      return triangulator.Triangulate();
    }
    #endregion

    public static void WriteLine(String message)
    {
    }

    #region Stuff for adding triangles to PRC

    /// <summary>
    /// Takes an unwound loop and wraps it into a linked list, adding each point's index to the given
    /// total point list.  The ordered indices are then added to the given loops, and any necessary factoring
    /// is applied.
    /// </summary>
    /// <param name="pLoops">The loops of points that will be added to the overall loop</param>
    /// <param name="pTotalPoints">The total list of points that will be associated with this surface.</param>
    /// <param name="pIndexLoops">
    /// The loops of indices that will be gotten by indexing the points just added to the total list.
    /// </param>
    protected void BuildIndexLoops(LinkedList<List<PositionNormalUV>> pLoops, ref List<PositionNormalUV> pTotalPoints, ref LinkedList<LinkedList<int>> pIndexLoops)
    {
      for (LinkedListNode<List<PositionNormalUV>> loopNode = pLoops.First; loopNode != null; loopNode = loopNode.Next)
      {
        List<PositionNormalUV> loop = loopNode.Value;

        LinkedList<int> indexLoop = new LinkedList<int>();

        for (int i = 0; i < loop.Count; i++)
        {
          // the index begins at the count, since each one gets added sequentially,
          // and then the point gets added to the global list itself
          indexLoop.AddLast(pTotalPoints.Count);
          pTotalPoints.Add(loop[i]);
        }
        pIndexLoops.AddLast(indexLoop);
        
      }
    }

    protected void BuildIndexLoops(List<List<PositionNormalUV>> pLoops, ref List<PositionNormalUV> pTotalPoints, ref LinkedList<LinkedList<int>> pIndexLoops)
    {
      foreach (List<PositionNormalUV> loop in pLoops) {
        LinkedList<int> indexLoop = new LinkedList<int>();

        for (int i = 0; i < loop.Count; i++) {
          PositionNormalUV nodule = loop[i];
          BBVector2 uv = nodule.UV;

          BBVector2 lastValue = (i > 0) ? loop[i-1].UV : loop[loop.Count-1].UV;
          BBVector2 nextValue = (i < loop.Count - 1) ? loop[i+1].UV : loop[0].UV;

          if (loop.Count > 3)
          {
            BBVector2 v1 = uv - lastValue;
            v1.Normalize();
            BBVector2 v2 = nextValue - uv;
            v2.Normalize();
            if (BBVector2.Dot(v1, v2) < -0.99999999)
            {
              // Removing at i and stepping i back keeps the loop position in step with the
              // shrunken list, so the point that slid into slot i is tested next; its previous
              // neighbour is then the point before the removed one.
              loop.RemoveAt(i--);
              continue;
            }
          }
          // the index begins at the count, since each one gets added sequentially,
          // and then the point gets added to the global list itself

          // if there exists undefined values for UV
          if (Double.IsNaN(uv.X) || Double.IsNaN(uv.Y))
          {
            // A NaN UV is replaced by the midpoint of its neighbours. When the neighbours are more
            // than pi apart they are taken to straddle the 2*pi seam, so 2*pi is added before
            // halving: neighbours 6.0 and 0.2 give (6.0 + 0.2 + 6.283) / 2 = 6.24 rather than 3.1
            // on the far side.
            if (Math.Abs(lastValue.X - nextValue.X) > Math.PI)
            {
              uv.X = (lastValue.X + nextValue.X + TwoPI) / 2.0;
            }
            else
            {
              uv.X = (lastValue.X + nextValue.X) / 2.0;
            }
            if (Math.Abs(lastValue.Y - nextValue.Y) > Math.PI)
            {
              uv.Y = (lastValue.Y + nextValue.Y + TwoPI) / 2.0;
            }
            else
            {
              uv.Y = (lastValue.Y + nextValue.Y) / 2.0;
            }
            nodule.UV = uv;
            // The normal is recomputed from the repaired UV, because a point whose UV was
            // undefined has no usable normal at that spot.
            nodule.Normal = GetNormal(uv);
          }
          indexLoop.AddLast(pTotalPoints.Count);
          pTotalPoints.Add(nodule);
        }
        pIndexLoops.AddLast(indexLoop);

      }
    }

    /// <summary>
    /// Adds triangles from the list of index-triples to the mesh information, ordering the
    /// corners according to the normal direction.
    /// </summary>
    /// <param name="pAttributeIndex">The attribute index given to the added triangles.</param>
    /// <param name="totalPoints">The points that the triangle indices refer to.</param>
    /// <param name="triangles">The triangle definitions, three indices per triangle.</param>
    protected void AddTrianglesToMeshInfo(int pAttributeIndex, List<PositionNormalUV> totalPoints, List<int> triangles)
    {
      for (int i = 0; i < triangles.Count; i += 3)
      {
        int index1, index2, index3;
        // When normals face inward the last two corners are swapped. This reverses the winding so
        // the face orientation matches the stored normals.
        if (m_bOutwardFacingNormals)
        {
          index1 = triangles[i + 0];
          index2 = triangles[i + 1];
          index3 = triangles[i + 2];
        }
        else
        {
          index1 = triangles[i + 0];
          index2 = triangles[i + 2];
          index3 = triangles[i + 1];
        }

        TriangleFace face = new TriangleFace();
        // Corners refer to the mesh-wide position and normal indices stored on each point, not to
        // indices into totalPoints.
        face.Corners[0].PositionIndex = (uint)totalPoints[index1].PositionIndex;
        face.Corners[0].NormalIndex = (uint)totalPoints[index1].NormalIndex;
        face.Corners[1].PositionIndex = (uint)totalPoints[index2].PositionIndex;
        face.Corners[1].NormalIndex = (uint)totalPoints[index2].NormalIndex;
        face.Corners[2].PositionIndex = (uint)totalPoints[index3].PositionIndex;
        face.Corners[2].NormalIndex = (uint)totalPoints[index3].NormalIndex;
        MeshInfo.AddTriangle(face, pAttributeIndex);
      }
    }

    #region Overridable Methods
    /// <summary>
    /// An overridable method for making any number of interior points to be triangulated with the
    /// edge loops in the surface.
    /// </summary>
    /// <returns>
    /// The interior vertices, expressed as coordinates in UV space.  If no interior points are
    /// deemed necessary, return an empty list.
    /// </returns>
    protected virtual List<PositionNormalUV> CreateInteriorPoints(LinkedList<LinkedList<int>> pIndexLoops, List<PositionNormalUV> pTotalPoints)
    {
      return new List<PositionNormalUV>();
    }

    internal List<PositionNormalUV> GetPointsWithUAndV(List<PositionNormalUV> pPointsWithU, LinkedList<LinkedList<int>> pIndexLoop, List<PositionNormalUV> pTotalPoints)
    {
      List<BBVector2> crossingPoints = new List<BBVector2>();

      // make some buckets
      List<LoopBucket> buckets = new List<LoopBucket>();

      // if v is much larger, then we'll need to split this differently
      bool isUSearch = true;

      // The spacing of the first two curve points decides the split axis. If they share V, buckets
      // run along U instead. The method needs at least two points in pPointsWithU.
      double differenceBetweenCurveU = pPointsWithU[1].UV.Y - pPointsWithU[0].UV.Y;
      if (FloatUtil.Equals(differenceBetweenCurveU, 0))
      {
        isUSearch = false;
        differenceBetweenCurveU = pPointsWithU[1].UV.X - pPointsWithU[0].UV.X;
      }

      if (isUSearch)
      {
        // The first bucket reaches down to the loop set's lower limit. Each later bucket starts
        // where the previous one ended and ends halfway to the next curve point. The last bucket
        // reaches one full period past the first lower limit, so every value in the period falls
        // in some bucket.
        buckets.Add(new LoopBucket(pPointsWithU[0].UV.Y, m_oLoopSet.LowerLimitV, pPointsWithU[0].UV.Y + differenceBetweenCurveU / 2.0, isUSearch));
        for (int i = 1; i < pPointsWithU.Count - 1; i++)
        {
          buckets.Add(new LoopBucket(pPointsWithU[i].UV.Y, buckets[i - 1].UpperLimit,
              (pPointsWithU[i + 1].UV.Y + pPointsWithU[i].UV.Y) / 2.0, isUSearch));
        }
        double value = pPointsWithU[pPointsWithU.Count - 1].UV.Y;
        double upperLimit = buckets[buckets.Count - 1].UpperLimit;
        buckets.Add(new LoopBucket(value, upperLimit,
            buckets[0].LowerLimit + LengthV, isUSearch));
      }
      else
      {
        buckets.Add(new LoopBucket(pPointsWithU[0].UV.X, m_oLoopSet.LowerLimitU, pPointsWithU[0].UV.X + differenceBetweenCurveU / 2.0, isUSearch));

        for (int i = 1; i < pPointsWithU.Count - 1; i++)
        {
          buckets.Add(new LoopBucket(pPointsWithU[i].UV.X, buckets[i - 1].UpperLimit,
              (pPointsWithU[i + 1].UV.X + pPointsWithU[i].UV.X) / 2.0, isUSearch));
        }
        double value = pPointsWithU[pPointsWithU.Count - 1].UV.X;
        double upperLimit = buckets[buckets.Count - 1].UpperLimit;
        buckets.Add(new LoopBucket(value, upperLimit,
            buckets[0].LowerLimit + LengthU, isUSearch));
      }

      // they are all nodes, even if they currently dont have a parent point
      for (LinkedListNode<LinkedList<int>> loopNode = pIndexLoop.First; loopNode != null; loopNode = loopNode.Next)
      {
        LinkedListNode<int> node = loopNode.Value.First;
        double nodeValue = isUSearch ? pTotalPoints[node.Value].UV.Y : pTotalPoints[node.Value].UV.X;
        int bucketIndex = 0;
        for (; bucketIndex < buckets.Count; bucketIndex++)
        {
          if (buckets[bucketIndex].FitsInBucket(nodeValue))
          {
            buckets[bucketIndex].AddNode(node);
            break;
          }
        }

        // the first point fits in no bucket
        if (bucketIndex == buckets.Count)
        {
          return new List<PositionNormalUV>();
        }

        node = advanceNode(node);
        LinkedListNode<int> startNode = node;
        do
        {
          nodeValue = isUSearch ? pTotalPoints[node.Value].UV.Y : pTotalPoints[node.Value].UV.X;
          if (buckets[bucketIndex].FitsInBucket(nodeValue))
          {
            buckets[bucketIndex].AddNode(node);
          }
          else
          {
            // search outward in both directions for the bucket this node fits in
            int upIndex = bucketIndex + 1;
            int downIndex = bucketIndex - 1;
            while ((upIndex >= 0 && upIndex < buckets.Count) || (downIndex >= 0 && downIndex < buckets.Count))
            {
              if (upIndex >= 0 && upIndex < buckets.Count)
              {
                if (buckets[upIndex].FitsInBucket(nodeValue))
                {
                  LinkedListNode<int> previousNode = retreatNode(node);
                  for (int j = bucketIndex + 1; j < upIndex; j++)
                  {
                    buckets[j].AddNode(previousNode);
                  }
                  buckets[upIndex].AddNode(previousNode);
                  buckets[upIndex].AddNode(node);
                  bucketIndex = upIndex;
                  break;
                }
                upIndex++;
              }
              if (downIndex >= 0 && downIndex < buckets.Count)
              {
                if (buckets[downIndex].FitsInBucket(nodeValue))
                {
                  LinkedListNode<int> previousNode = retreatNode(node);
                  for (int j = bucketIndex - 1; j > downIndex; j--)
                  {
                    buckets[j].AddNode(previousNode);
                  }
                  buckets[downIndex].AddNode(previousNode);
                  buckets[downIndex].AddNode(node);
                  bucketIndex = downIndex;
                  break;
                }
                downIndex--;
              }
            }
          }
          node = advanceNode(node);
        } while (node != startNode);
      }

      // Buckets whose centre lies within 1% of the loop set's extent from its minimum or maximum
      // are skipped. This stops interior rows from being placed almost on the boundary.
      double bucketSizeTolerance = isUSearch ? m_oLoopSet.MaxV - m_oLoopSet.MinV :
          m_oLoopSet.MaxU - m_oLoopSet.MinU;
      bucketSizeTolerance /= 100;

      // the idea is to plow through each bucket's crossing nodes, 
      //each giving you a range to make a crossing point in
      foreach (LoopBucket currentBucket in buckets)
      {
        // make sure that the bucketid a decent size
        if (Math.Abs(currentBucket.CenterValue - (isUSearch ? m_oLoopSet.MinV : m_oLoopSet.MinU)) < bucketSizeTolerance ||
            Math.Abs(currentBucket.CenterValue - (isUSearch ? m_oLoopSet.MaxV : m_oLoopSet.MaxU)) < bucketSizeTolerance)
        {
          continue;
        }

        // see where the crossing points are in this guy
        List<BBVector2> newCrossingPoints = currentBucket.GetCrossingPoints(m_oLoopSet, pTotalPoints);

        if (newCrossingPoints.Count > 1)
        {
          // sort the results
          if (isUSearch)
          {
            newCrossingPoints.Sort(new UVSorter_IncreasingU());
          }
          else
          {
            newCrossingPoints.Sort(new UVSorter_IncreasingV());
          }
          // if there are an odd number of these crossing points
          // (happens at start and end of spine curve of extrusion) then remove one
          if (newCrossingPoints.Count % 2 == 1)
          {
            newCrossingPoints.RemoveAt(newCrossingPoints.Count / 2);
          }

          crossingPoints.AddRange(newCrossingPoints);
        }
      }

      // convert all those UV points into 3D space points
      List<PositionNormalUV> pointsWithUandV = new List<PositionNormalUV>();

      // triangulate the points
      for (int i = 0; i < crossingPoints.Count - 1; i += 2)
      {
        BBVector2 lowerBound = crossingPoints[i];
        BBVector2 upperBound = crossingPoints[i + 1];

        // A pair with equal coordinates along the sort axis spans nothing, so it is skipped.
        if ((isUSearch && FloatUtil.Equals(lowerBound.X, upperBound.X))
            || (!isUSearch && FloatUtil.Equals(lowerBound.Y, upperBound.Y)))
        {
          continue;
        }

        AAdaptiveEvaluator<BBVector2, BBVector3>.PointEvaluator uvMapping = ConvertFromUV;
        AdaptiveSurfaceEvaluator curveAtV;
        // curve is increasing in v, lock in U
        if (isUSearch)
        {
          // The whole period is sampled along the fixed line, and only samples between the paired
          // crossings are kept below. The spacing therefore follows the adaptive tolerance and not
          // the width of the pair.
          curveAtV = new AdaptiveSurfaceEvaluator(
              uvMapping, new BBVector2(m_oLoopSet.LowerLimitU, lowerBound.Y),
              new BBVector2(m_oLoopSet.LowerLimitU + LengthU, lowerBound.Y),
              m_fTolerance
          );
        }
        else
        {
          curveAtV = new AdaptiveSurfaceEvaluator(
              uvMapping, new BBVector2(lowerBound.X, m_oLoopSet.LowerLimitV),
              new BBVector2(lowerBound.X, m_oLoopSet.LowerLimitV + LengthV),
              m_fTolerance
          );
        }


        LinkedList<AAdaptiveEvaluator<BBVector2, BBVector3>.Node> evaluatedPoints =
            curveAtV.EvaluateToNodes();

        LinkedListNode<AAdaptiveEvaluator<BBVector2, BBVector3>.Node> curveNode =
            evaluatedPoints.First;
        while (curveNode != null)
        {
          // we don't want things equal to the intersections of the curve that are useless
          if (isUSearch &&
              (curveNode.Value.ParameterValue.X <= lowerBound.X + Math.Abs(lowerBound.X) / 10000f ||
              curveNode.Value.ParameterValue.X >= upperBound.X - Math.Abs(upperBound.X) / 10000f))
          {
            curveNode = curveNode.Next;
            continue;
          }
          else if (!isUSearch &&
              (curveNode.Value.ParameterValue.Y <= lowerBound.Y + Math.Abs(lowerBound.Y) / 10000f ||
              curveNode.Value.ParameterValue.Y >= upperBound.Y - Math.Abs(upperBound.Y) / 10000f))
          {
            curveNode = curveNode.Next;
            continue;
          }

          BBVector2 newParameterValue = curveNode.Value.ParameterValue;
          PositionNormalUV newPoint = new PositionNormalUV(MeshInfo);
          newPoint.Position = ConvertFromUV(newParameterValue);
          newPoint.Normal = GetNormal(newParameterValue);
          newPoint.UV = newParameterValue;

          // save this point
          pointsWithUandV.Add(newPoint);

          // move on to the next one
          curveNode = curveNode.Next;
        }
      }

      return pointsWithUandV;
    }

    #endregion
    /// <summary>
    /// Tests for winding in 2 dimensions where v[i] is location in x and y, returns false if wrong
    /// </summary>
    /// <param name="a">The index of the start point.</param>
    /// <param name="b">The index of the end point.</param>
    /// <param name="c">The index of the test point.</param>
    /// <param name="d">The points that the indices refer to.</param>
    /// <returns>true if it is counter clockwise</returns>
    private static bool ccw(int a, int b, int c, List<PositionNormalUV> d)
    {

      BBVector2 start = d[a].UV;
      BBVector2 end = d[b].UV;
      BBVector2 test = d[c].UV;
      BBVector2 testToStart = start - test;
      BBVector2 startToEnd = end - start;

      WriteLine("s" + a + ",e" + b + ",t" + c);
      WriteLine("start: " + start);
      WriteLine("end: " + end);
      WriteLine("test: " + test);
      WriteLine("testToStart: " + testToStart);
      WriteLine("startToEnd: " + startToEnd);


      // The tolerance is relative: one millionth of one cross-product term. Near-collinear triples
      // count as not counter-clockwise instead of flipping sign with rounding.
      double tolerance = Math.Abs(testToStart.Y * startToEnd.X / 1000000);
      double left = (testToStart.X * startToEnd.Y), right = (testToStart.Y * startToEnd.X);
      WriteLine(left + " <? " + right);
      WriteLine("with tolerance: " + tolerance);
      WriteLine(left + " <? " + (right - tolerance));

      
      return ((left < right - tolerance) && !new DoubleComparer().Equals(left, right));

    }

    #endregion

    #region Stuff for help with Meshes that are subject to change once I get better input

    internal virtual void PreProcessDegenerateSegment(LinkedListNode<ALoopSegment> segmentNode)
    {
    }
    internal virtual void ProcessDegenerateSegment(LinkedListNode<ALoopSegment> segmentNode)
    {
    }
    internal virtual void VertexAdded(PositionNormalUV pnuv)
    {
    }
    internal virtual void VertexAddedToFinalIndexLoop(PositionNormalUV pnuv)
    {
    }
    #endregion
    #region MeshInformation Creator Methods

    #region Overridable Methods
    /// <summary>
    /// An overridable method for building its first loops, to start as a parameterized set.
    /// </summary>
    internal virtual void BeginParameterization()
    { }

    /// <summary>
    /// Checks if a vertex is too close to the end of an edge, such that if a point were to be 
    /// placed between the second edge and the vertex, their positions and normals would be too similar.
    /// </summary>
    /// <param name="pnuv">
    /// The point to be tested against the ends of its parent segments.
    /// </param>
    /// <returns>True if it is on the end of an edge.</returns>
    public abstract bool VertexIsOnCollapsedEdge(PositionNormalUV pnuv);
    #endregion
    #endregion
  }
}
