using System;
using System.Collections.Generic;
using System.Drawing;
using Autodesk.Revit.DB;
using Brirario.DomainModels.Bim.Colorize;
using CalvoNia.Utils;
using Clipper2Lib;

namespace ElementOutline
{
    /// <summary>
    /// Element outlines in a view: every face of an element's geometry is projected onto the view
    /// plane and the projected triangles are united into polygons.
    /// </summary>
    public static class Clipper2Rvt
    {
        private const double FeetToMillimetres = 304.8;

        /// <summary>
        /// The outline of each element with geometry, keyed by element id. Points are millimetres
        /// along the view's right and up directions from its origin, turned by rotationAngle about
        /// the origin and then moved by delta.
        /// </summary>
        public static Dictionary<int, JtLoops> GetElementLoops(View view, Dictionary<string, BimObjectSimplified> bimObjectsSimplifiedMap, List<ElementId> ids, double rotationAngle, Point2dInt delta)
        {
            var loops = new Dictionary<int, JtLoops>();
            double cos = Math.Cos(rotationAngle);
            double sin = Math.Sin(rotationAngle);

            foreach (var id in ids)
            {
                var element = view.Document.GetElement(id);
                if (element == null)
                {
                    continue;
                }
                var geometry = element.get_Geometry(new Options { View = view });
                if (geometry == null)
                {
                    continue;
                }

                var triangles = new Paths64();
                foreach (var mesh in GetMeshes(geometry))
                {
                    for (int i = 0; i < mesh.NumTriangles; i++)
                    {
                        var triangle = mesh.get_Triangle(i);
                        var path = new Path64();
                        for (int k = 0; k < 3; k++)
                        {
                            var p = triangle.get_Vertex(k) - view.Origin;
                            double u = p.DotProduct(view.RightDirection) * FeetToMillimetres;
                            double v = p.DotProduct(view.UpDirection) * FeetToMillimetres;
                            path.Add(new Point64(Math.Round(u * cos - v * sin) + delta.X, Math.Round(u * sin + v * cos) + delta.Y));
                        }
                        if (Clipper.Area(path) != 0)
                        {
                            triangles.Add(path);
                        }
                    }
                }
                if (triangles.Count == 0)
                {
                    continue;
                }

                var elementLoops = new JtLoops { ElementUniqueId = element.UniqueId };
                foreach (var polygon in Clipper.Union(triangles, FillRule.NonZero))
                {
                    var loop = new JtLoop();
                    foreach (var point in polygon)
                    {
                        loop.Add(new Point2dInt((int)point.X, (int)point.Y));
                    }
                    elementLoops.Add(loop);
                }

                BimObjectSimplified bimObject;
                var bimId = WelvoDorSystem.Instance.GetGuidFromUniqueId(element.UniqueId).ToString();
                if (bimObjectsSimplifiedMap.TryGetValue(bimId, out bimObject) && bimObject.Shape != null && bimObject.Shape.Count >= 3)
                {
                    elementLoops.ShapeColor = System.Drawing.Color.FromArgb(bimObject.Shape[0], bimObject.Shape[1], bimObject.Shape[2]);
                }
                loops[id.IntegerValue] = elementLoops;
            }
            return loops;
        }

        /// <summary>
        /// The triangulated faces and meshes of the geometry, also inside family instances.
        /// </summary>
        private static IEnumerable<Mesh> GetMeshes(GeometryElement geometry)
        {
            var solids = new List<Solid>();
            GeomUtil.getSolids(geometry, ref solids);
            foreach (var solid in solids)
            {
                foreach (Face face in solid.Faces)
                {
                    var mesh = face.Triangulate();
                    if (mesh != null)
                    {
                        yield return mesh;
                    }
                }
            }
            var meshes = new List<Mesh>();
            GeomUtil.getMesh(geometry, ref meshes);
            foreach (var mesh in meshes)
            {
                yield return mesh;
            }
        }
    }
}
