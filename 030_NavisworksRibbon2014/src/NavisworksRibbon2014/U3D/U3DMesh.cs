/*
 * Mesh data filled by CallbackGeomListener: a vertex list, triangles holding indices into it, and
 * a world bounding box.
 */
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.Interop.ComApi;

using Mirilix.Core.NORTEVEX;

using System.Collections.Generic;

using Mirilix.Core.SharedUtilities;

namespace NavisworksRibbon2014.U3D
{
    public class Mesh
    {
        public List<BBVector3> Vertices = new List<BBVector3>();
        /// <summary>
        /// Starts inverted, with MaxValue as minimum and MinValue as maximum, holding no points
        /// until vertices are unioned in.
        /// </summary>
        public BBBoundingBox WorldBoundingBox = new BBBoundingBox(BBVector3.MaxValue, BBVector3.MinValue);

        public List<MeshTriangle> Triangles = new List<MeshTriangle>();
    }

    public class MeshTriangle
    {
        public int C1Index;
        public int C2Index;
        public int C3Index;

        public MeshTriangle(int c1Index , int c2Index , int c3Index)
        {
            this.C1Index = c1Index;
            this.C2Index = c2Index;
            this.C3Index = c3Index;
        }
    }
}
