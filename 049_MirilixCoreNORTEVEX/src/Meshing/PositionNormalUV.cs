
namespace Mirilix.Core.NORTEVEX.Meshing
{
  /// <summary>
  /// A Position, Normal, and UV
  /// Many of the items in meshes will have entries in its position array, its normals array
  /// and its UV array. If these point to a data type that has an entry in each,
  /// then we will use the PositionNormalUV container to hold both the
  /// position, normal and UV coords, and index.
  /// </summary>
  public class PositionNormalUV : ITriangulationVertex
  {
    public BBVector2 UV;
    public int PositionIndex;
    public int NormalIndex;

    public BBVector3 Position
    {
      get { return m_oMeshInfo.Points[PositionIndex]; }
      // The setter adds the value to the shared MeshInformation and keeps the returned index; the
      // new position is not written to the point at the old index.
      set { PositionIndex = m_oMeshInfo.AddVertex(value); }
    }

    public BBVector3 Normal
    {
      get { return m_oMeshInfo.Normals[NormalIndex]; }
      set { NormalIndex = m_oMeshInfo.AddNormal(value); }
    }

    private MeshInformation m_oMeshInfo;

    public PositionNormalUV(MeshInformation pMeshInfo)
    {
      m_oMeshInfo = pMeshInfo;
      // Index 0 points at whatever entry 0 of MeshInformation holds until a position or normal is
      // set.
      PositionIndex = 0;
      NormalIndex = 0;
      UV = BBVector2.Zero;
    }

    public PositionNormalUV(PositionNormalUV pPoint)
    {
      // The copy shares the same MeshInformation and indices, so both objects refer to the same
      // stored position and normal.
      m_oMeshInfo = pPoint.m_oMeshInfo;
      this.PositionIndex = pPoint.PositionIndex;
      this.NormalIndex = pPoint.NormalIndex;
      this.UV = pPoint.UV;
    }

    public override string ToString()
    {
      return "P:" + Position + " N:" + Normal + " UV:" + UV;
    }

    public bool HasInvalidParameterization()
    {
      // A NaN UV marks a point that could not be mapped onto the surface.
      return double.IsNaN(UV.X) || double.IsNaN(UV.Y);
    }

    /// <summary>
    /// Triangulation sees the 2D UV as the vertex position, not the 3D point.
    /// </summary>
    BBVector2 ITriangulationVertex.Position
    {
      get { return UV; }
    }
  }

}
