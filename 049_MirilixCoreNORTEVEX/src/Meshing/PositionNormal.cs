
namespace Mirilix.Core.NORTEVEX.Meshing
{
  /// <summary>
  /// Simple Position and Normal vector container, which is how normals are normally
  /// specified for meshes
  /// </summary>
  public class PositionNormal
  {
    public PositionNormal()
    {

    }

    public PositionNormal(BBVector3 pPosition)
    {
      Position = pPosition;
      // With only a position given, the normal is the zero vector.
      Normal = BBVector3.Zero;
    }

    public PositionNormal(BBVector3 pPosition, BBVector3 pNormal)
    {
      Position = pPosition;
      Normal = pNormal;
    }

    public override string ToString()
    {
      return "Position: " + Position + ", Normal: " + Normal;
    }


    /// <summary>
    /// Plain settable properties; instances are not shared through MeshInformation the way
    /// PositionNormalUV values are.
    /// </summary>
    public BBVector3 Position { get; set; }
    public BBVector3 Normal { get; set; }
  }
}
