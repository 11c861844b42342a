/*
 * One indexed triangle mesh: shared vertices, triangles that index into them, and world bounds
 * that start inverted so that unions grow them.
 */
namespace Mirilix.NavisworksPlugin2011
{
    using System.Collections.Generic;
    using Mirilix.Core.NORTEVEX;

    public class Mesh
    {
        public List<BBVector3> Vertices = new List<BBVector3>();
        public BBBoundingBox WorldBoundingBox = new BBBoundingBox(BBVector3.MaxValue, BBVector3.MinValue);
        public List<MeshTriangle> Triangles = new List<MeshTriangle>();
    }
}
