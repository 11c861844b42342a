/*
 * Turns glyph outlines, given as closed loops of points, into a triangle mesh using a constrained
 * Delaunay triangulator. Points holds the vertices of all loops in input order, and Indices holds
 * the triangle index list that the triangulator returns. Without loops, both lists are empty.
 */
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.Meshing;
using Mirilix.Core.Graphics;
using Mirilix.Fonts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DradeZa.PDFGraphics3D.PRC
{
    /// <summary>
    /// Stores a 2 dimensional triangulation that can be exported as a PRC glyph
    /// </summary>
    public partial class TriangulatedGlyph : IGlyph
    {
        public List<BBVector2> Points { get; private set; }
        public List<int> Indices { get; private set; }

        public bool HasTriangles
        {
            // True as soon as there are any points; the index list is not checked.
            get { return Points != null && Points.Any(); }
        }

        public TriangulatedGlyph(List<List<BBPointF>> loops = null)
        {
            if (loops != null)
            {
                var pointList = new List<ITriangulationVertex>();
                var loopList = new LinkedList<LinkedList<int>>();
                foreach (var loop in loops)
                {
                    var loopInside = new LinkedList<int>();

                    // The last point of each loop is skipped, and the loop is closed by repeating
                    // its first index: five points whose last equals the first give four vertices
                    // and indices 0, 1, 2, 3, 0.
                    foreach (var point in loop.Take(loop.Count - 1))
                    {
                        // Indices keep counting across loops because they are positions in the
                        // shared point list.
                        loopInside.AddLast(pointList.Count);
                        pointList.Add(new BBVector2(point.X, point.Y));
                    }
                    loopInside.AddLast(loopInside.First.Value);

                    loopList.AddLast(loopInside);
                }

                var triangulation = new DelaunayTriangulator(false, pointList, null);
                triangulation.SetConstraintLoops(loopList);
                // The cast back succeeds because every vertex added above is a BBVector2.
                Points = pointList.Cast<BBVector2>().ToList();
                Indices = triangulation.Triangulate();
            }
            else
            {
                Points = new List<BBVector2>();
                Indices = new List<int>();
            }
        }

        public bool CenterGlyph { get; set; }
    }
}
