/*
 * A triangulation vertex for shading meshes, holding a 2-D position plus an associated
 * TriangleVertex value.
 */
using Mirilix.Core.NORTEVEX; // BBVector2 (049, folded into the core)
using Mirilix.Core.NORTEVEX.Meshing; // ITriangulationVertex
namespace DradeZa.PDFGraphics.ColorSpace.Patterns.Shading
{

    internal class PatchPoint : ITriangulationVertex
    {
        public BBVector2 Position { get; set; }

        public TriangleVertex Vertex;

        public PatchPoint()
        {
        }
    }
}
