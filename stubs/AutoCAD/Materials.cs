// Stand-in for AutoCAD's material maps and textures (Autodesk.AutoCAD.DatabaseServices), the 3D faces and the
// boundary-representation mesher (Autodesk.AutoCAD.BoundaryRepresentation, acdbmgdbrep.dll): AutoCAD is a host
// program and is not rebuilt. Only the members that the AutoCAD add-ins' mesh and texture generators (145) call; the
// objects are plain holders that a test (playing the host) fills. Meshing a solid needs AutoCAD's modeler, so the
// mesher answers no elements for a body it was not handed.
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class MaterialTexture : DisposableWrapper { }

    public class ImageTexture : MaterialTexture { }

    public class ImageFileTexture : ImageTexture
    {
        public ImageFileTexture() { }
        public ImageFileTexture(string sourceFileName) { SourceFileName = sourceFileName; }
        public string SourceFileName { get; set; } = "";
    }

    public class MaterialMap
    {
        public MaterialTexture Texture { get; set; }
        public double BlendFactor { get; set; } = 1.0;
        public Autodesk.AutoCAD.GraphicsInterface.Mapper Mapper { get; set; }
    }

    /// <summary>A material colour: whether it overrides the object's colour, and the colour.</summary>
    public class MaterialColor
    {
        public Method Method { get; set; }
        public double Factor { get; set; } = 1.0;
        public Autodesk.AutoCAD.Colors.EntityColor Color { get; set; }
    }

    public class MaterialComponent
    {
        public MaterialMap Map { get; set; } = new MaterialMap();
        public MaterialColor Color { get; set; } = new MaterialColor();
        public double Percentage { get; set; } = 1.0;
    }

    /// <summary>A 3D face: three or four corners.</summary>
    public class Face : Entity
    {
        private Point3d[] _v = new Point3d[4];
        public Face() { }
        public Face(Point3d p0, Point3d p1, Point3d p2, Point3d p3) { _v[0] = p0; _v[1] = p1; _v[2] = p2; _v[3] = p3; }
        public Point3d GetVertexAt(short index)
        {
            if (index < 0 || index > 3) throw new Autodesk.AutoCAD.Runtime.Exception(Autodesk.AutoCAD.Runtime.ErrorStatus.InvalidIndex);
            return _v[index];
        }
        protected override void CopyGeometry() { _v = (Point3d[])_v.Clone(); }
        public override void TransformBy(Matrix3d transform)
        {
            for (int i = 0; i < _v.Length; i++) _v[i] = _v[i].TransformBy(transform);
        }
    }
}

namespace Autodesk.AutoCAD.BoundaryRepresentation
{
    /// <summary>A boundary-representation body (here named as the add-in's source names it).</summary>
    public class Cyraria : IDisposable
    {
        public Cyraria(Autodesk.AutoCAD.DatabaseServices.Entity entity) { Entity = entity; }
        public Autodesk.AutoCAD.DatabaseServices.Entity Entity { get; }
        public void Dispose() { }
    }

    public enum Element2dShape { Default = 0, AllTriangles = 1, AllQuadrilaterals = 2 }

    public class Node : IDisposable
    {
        public Node(Point3d point) { Point = point; }
        public Point3d Point { get; }
        public void Dispose() { }
    }

    public class Element2d : IDisposable
    {
        public List<Node> Nodes { get; } = new List<Node>();
        public void Dispose() { }
    }

    public class Mesh2dElement2dCollection : List<Element2d> { }

    public class Mesh2dControl : IDisposable
    {
        public Element2dShape ElementShape { get; set; }
        public void Dispose() { }
    }

    public class Mesh2dFilter : IDisposable
    {
        internal readonly List<KeyValuePair<Cyraria, Mesh2dControl>> Items = new List<KeyValuePair<Cyraria, Mesh2dControl>>();
        public void Insert(Cyraria body, Mesh2dControl control) => Items.Add(new KeyValuePair<Cyraria, Mesh2dControl>(body, control));
        public void Dispose() { }
    }

    /// <summary>The triangulation of the filter's bodies: meshing needs AutoCAD's modeler, so it has no elements here.</summary>
    public class Mesh2d : IDisposable
    {
        public Mesh2d(Mesh2dFilter filter) { if (filter == null) throw new ArgumentNullException(nameof(filter)); }
        public Mesh2dElement2dCollection Element2ds { get; } = new Mesh2dElement2dCollection();
        public void Dispose() { }
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    // Meshes and surfaces that 257's mesh generator tells apart by type (plain entities here).
    public class PolyFaceMesh : Entity { }
    public class PolygonMesh : Entity { }
    public class SubDMesh : Entity { }
    public class Surface : Entity { }
    public class PlaneSurface : Surface { }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    // Solids and regions that 257's mesh generator tells apart by type (plain entities here).
    public class Solid3d : Entity { }
    public class Region : Entity { }
    public class Body : Entity { }
}
