using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace CalvoNia.Utils
{
    /// <summary>
    /// Geometry helpers for the sheets' views.
    /// </summary>
    public static class GeomUtil
    {
        /// <summary>
        /// The turn of a viewport on its sheet as an angle about Z, counterclockwise positive: a quarter
        /// turn clockwise is -PI/2, counterclockwise +PI/2, none 0.
        /// </summary>
        public static double GetViewPortRotationAngleInRadians(ViewportRotation rotation)
        {
            switch (rotation)
            {
                case ViewportRotation.Clockwise:
                    return -Math.PI / 2;
                case ViewportRotation.Counterclockwise:
                    return Math.PI / 2;
                default:
                    return 0;
            }
        }
            /// <summary>
        /// Adds one geometry per face of the solid: the face's triangulation with the face's material.
        /// </summary>
        public static void RetriveGeometryFromSolid(Element elem, Solid solid, ref List<RvtGeom> geoms)
        {
            foreach (Face face in solid.Faces)
            {
                AddMesh(face.Triangulate(), face.MaterialElementId, geoms);
            }
        }

        public static void RetriveGeometryFromMesh(ref Document doc, Element elem, Mesh mesh, ref List<RvtGeom> geoms)
        {
            AddMesh(mesh, mesh.MaterialElementId, geoms);
        }

        public static void RetrieveGeometryfromFace(ref Document doc, Element elem, Face face, ref List<RvtGeom> geoms)
        {
            AddMesh(face.Triangulate(), face.MaterialElementId, geoms);
        }

        /// <summary>
        /// Curves, edges and lines have no surface: the glTF is written as triangles only, so they
        /// add no geometry.
        /// </summary>
        public static void RetrieveGeometryfromCurve(ref Document doc, Element elem, Curve curve, ref List<RvtGeom> geoms)
        {
        }

        public static void RetrieveGeometryfromEdge(ref Document doc, Element elem, Edge edge, ref List<RvtGeom> geoms)
        {
        }

        public static void RetrieveGeometryfromPolyLine(ref Document doc, Element elem, PolyLine polyLine, ref List<RvtGeom> geoms)
        {
        }

        public static void RetrieveGeometryfromLine(ref Document doc, Element elem, Line line, ref List<RvtGeom> geoms)
        {
        }

        private static void AddMesh(Mesh mesh, ElementId materialId, List<RvtGeom> geoms)
        {
            if (mesh == null || mesh.NumTriangles == 0)
            {
                return;
            }

            RvtGeom geom = new RvtGeom();
            geom.materialId = materialId;
            for (int i = 0; i < mesh.NumTriangles; i++)
            {
                MeshTriangle triangle = mesh.get_Triangle(i);
                for (int k = 0; k < 3; k++)
                {
                    XYZ point = triangle.get_Vertex(k);
                    geom.points.Add((float)point.X);
                    geom.points.Add((float)point.Y);
                    geom.points.Add((float)point.Z);
                }
            }
            geoms.Add(geom);
        }

        /// <summary>
        /// Joins geometries that share material, colour and symbol placement into one, keeping the
        /// order in which each first appears.
        /// </summary>
        public static void mergeGeometry(List<RvtGeom> geoms, ref List<RvtGeom> merged)
        {
            foreach (RvtGeom geom in geoms)
            {
                RvtGeom same = merged.FirstOrDefault(m => m.materialId == geom.materialId
                    && m.color == geom.color && m.transparency == geom.transparency
                    && m.issymbol == geom.issymbol && m.symbolid == geom.symbolid && m.matrix == geom.matrix);
                if (same == null)
                {
                    same = new RvtGeom();
                    same.materialId = geom.materialId;
                    same.color = geom.color;
                    same.transparency = geom.transparency;
                    same.issymbol = geom.issymbol;
                    same.symbolid = geom.symbolid;
                    same.matrix = geom.matrix;
                    merged.Add(same);
                }
                same.points.AddRange(geom.points);
            }
        }

        /// <summary>
        /// The solids with volume in the geometry, also those inside family instances.
        /// </summary>
        public static void getSolids(GeometryElement geomElem, ref List<Solid> solids)
        {
            foreach (GeometryObject geomObj in geomElem)
            {
                Solid solid = geomObj as Solid;
                if (solid != null && solid.Volume > 0)
                {
                    solids.Add(solid);
                }
                GeometryInstance instance = geomObj as GeometryInstance;
                if (instance != null)
                {
                    getSolids(instance.GetInstanceGeometry(), ref solids);
                }
            }
        }

        /// <summary>
        /// The meshes in the geometry, also those inside family instances.
        /// </summary>
        public static void getMesh(GeometryElement geomElem, ref List<Mesh> meshes)
        {
            foreach (GeometryObject geomObj in geomElem)
            {
                Mesh mesh = geomObj as Mesh;
                if (mesh != null)
                {
                    meshes.Add(mesh);
                }
                GeometryInstance instance = geomObj as GeometryInstance;
                if (instance != null)
                {
                    getMesh(instance.GetInstanceGeometry(), ref meshes);
                }
            }
        }
    }
}
