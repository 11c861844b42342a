/*
 * Holds one triangle mesh: a vertex list, triangles that index into it, and a world bounding box
 * that CallbackGeomListener grows for each new vertex.
 */
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX;

namespace NavisworksRibbon.U3D
{
  public class Mesh
  {
    public List<BBVector3> Vertices = new List<BBVector3>();
    public BBBoundingBox WorldBoundingBox = new BBBoundingBox(BBVector3.MaxValue, BBVector3.MinValue);
    public List<MeshTriangle> Triangles = new List<MeshTriangle>();

    public Mesh()
    {
      
    }
  }

  
}
