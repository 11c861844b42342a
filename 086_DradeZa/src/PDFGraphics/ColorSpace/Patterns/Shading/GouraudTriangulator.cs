using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.Meshing;

namespace DradeZa.PDFGraphics.ColorSpace.Patterns.Shading
{
    /// <summary>
    /// Triangulates the points of one sampled mesh-shading patch for Gouraud filling. A Delaunay triangulation
    /// (049's DelaunayTriangulator) of the points' positions, held inside the patch outline.
    /// </summary>
    internal static class GouraudTriangulator
    {
        /// <summary>
        /// Triangles (three indices each into pPoints) covering the area inside the outline.
        /// </summary>
        /// <param name="pPoints">All points of the patch.</param>
        /// <param name="pOutline">The indices of the outline points, in order around the patch.</param>
        public static List<int> Triangulate(List<PatchPoint> pPoints, List<int> pOutline)
        {
            if (pPoints.Count < 3)
                return new List<int>();

            // The triangulator keeps the material to one side of the loop; the patch may map its parameter
            // square either way round, so the side follows the outline's winding.
            double area = 0;
            for (int i = 0; i < pOutline.Count; i++)
            {
                BBVector2 a = pPoints[pOutline[i]].Position;
                BBVector2 b = pPoints[pOutline[(i + 1) % pOutline.Count]].Position;
                area += a.X * b.Y - b.X * a.Y;
            }

            var triangulator = new DelaunayTriangulator(area >= 0, pPoints.Cast<ITriangulationVertex>().ToList());
            if (pOutline.Count >= 3)
            {
                var loops = new LinkedList<LinkedList<int>>();
                loops.AddLast(new LinkedList<int>(pOutline));
                triangulator.SetConstraintLoops(loops);
            }
            return triangulator.Triangulate();
        }
    }
}
