// Stand-in for the AEC API of AutoCAD's architecture vertical (AecBaseMgd: Autodesk.Aec.DatabaseServices,
// Autodesk.Aec.Modeler): AutoCAD is a host program and is not rebuilt. An AEC object (Geo) is an AutoCAD entity with
// an element coordinate system, a style and overrides; a mass element carries one modeler body, a body is a set of
// planar faces, each bounded by edges that start at its corner points.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Aec.DatabaseServices
{
    /// <summary>An AEC object placed by its element coordinate system.</summary>
    public class Geo : Autodesk.AutoCAD.DatabaseServices.Entity
    {
        public Matrix3d GeoEcs { get; set; } = Matrix3d.Identity;
        /// <summary>The overrides set on the object (material assignments, display properties).</summary>
        public List<object> Overrides { get; } = new List<object>();
        public Autodesk.AutoCAD.DatabaseServices.ObjectId StyleId { get; set; }
        /// <summary>The bodies the host's display system streams for the object, one a material (by material definition id).</summary>
        public Dictionary<Autodesk.AutoCAD.DatabaseServices.ObjectId, Autodesk.Aec.Modeler.Body> MaterialBodies { get; } =
            new Dictionary<Autodesk.AutoCAD.DatabaseServices.ObjectId, Autodesk.Aec.Modeler.Body>();
    }

    /// <summary>A mass element: one body of a shape and its sizes.</summary>
    public class MassElement : Geo
    {
        public Autodesk.Aec.Modeler.Body Body { get; set; }
        public string ShapeType { get; set; } = "Box";
        public double Width { get; set; }
        public double Depth { get; set; }
        public double Height { get; set; }
        public double Volume => Body == null ? 0 : Width * Depth * Height;
    }

    /// <summary>The drawing's display configurations; the standard one is the object every drawing has under that name.</summary>
    public static class DictionaryDisplayConfiguration
    {
        public static Autodesk.AutoCAD.DatabaseServices.ObjectId GetStandardDisplayConfiguration(Autodesk.AutoCAD.DatabaseServices.Database database) =>
            database.AddObject(new Autodesk.AutoCAD.DatabaseServices.DBObject());
    }

    /// <summary>The drawing's material definitions: the records of its material dictionary.</summary>
    public class DictionaryMaterialDefinition
    {
        public DictionaryMaterialDefinition(Autodesk.AutoCAD.DatabaseServices.Database database) { _database = database; }
        private readonly Autodesk.AutoCAD.DatabaseServices.Database _database;
        public Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection Records
        {
            get
            {
                var records = new Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection();
                if (!_database.MaterialDictionaryId.IsNull &&
                    _database.MaterialDictionaryId.GetObject(Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) is Autodesk.AutoCAD.DatabaseServices.DBDictionary dictionary)
                    records.AddRange(dictionary.Select(e => e.Value));
                return records;
            }
        }
    }

    /// <summary>Collects the bodies of the streamed objects by material, for the materials in the filter.</summary>
    public class StreamCollectMaterials
    {
        public StreamCollectMaterials(Autodesk.AutoCAD.DatabaseServices.Database database) { }
        private readonly Dictionary<Autodesk.AutoCAD.DatabaseServices.ObjectId, Autodesk.Aec.Modeler.Body> _bodies =
            new Dictionary<Autodesk.AutoCAD.DatabaseServices.ObjectId, Autodesk.Aec.Modeler.Body>();
        private Autodesk.AutoCAD.DatabaseServices.ObjectId _displayConfiguration;
        public Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection MaterialFilter { get; set; } = new Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection();
        [Obsolete("Combined bodies are kept for older drawings.")]
        public bool CombineBodies { get; set; }
        public void PushDisplayParameters(Autodesk.AutoCAD.DatabaseServices.ObjectId displayConfiguration, Autodesk.AutoCAD.DatabaseServices.Transaction transaction) { _displayConfiguration = displayConfiguration; }
        public void PopDisplayParameters() { _displayConfiguration = Autodesk.AutoCAD.DatabaseServices.ObjectId.Null; }
        /// <summary>Streams the object under the pushed display configuration (none pushed: nothing is collected).</summary>
        public void Stream(Autodesk.AutoCAD.DatabaseServices.Entity entity, bool explodeNested)
        {
            if (_displayConfiguration.IsNull || !(entity is Geo geo)) return;
            foreach (var pair in geo.MaterialBodies)
                if (MaterialFilter.Contains(pair.Key)) _bodies[pair.Key] = pair.Value;
        }
        public Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection MaterialIds
        {
            get { var ids = new Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection(); ids.AddRange(_bodies.Keys); return ids; }
        }
        public Autodesk.Aec.Modeler.Body GetBody(Autodesk.AutoCAD.DatabaseServices.ObjectId materialId) =>
            _bodies.TryGetValue(materialId, out var body) ? body : null;
    }

    /// <summary>A mass element style: its name and description.</summary>
    public class MassElementStyle : Autodesk.AutoCAD.DatabaseServices.DBObject
    {
        public string Name { get; set; }
        public string Description { get; set; } = "";
    }
}

namespace Autodesk.Aec.Arch.DatabaseServices
{
    /// <summary>A wall: its sizes; its bodies come by material through the material stream.</summary>
    public class Wall : Autodesk.Aec.DatabaseServices.Geo
    {
        public double BaseHeight { get; set; }
        public double Length { get; set; }
        public double Width { get; set; }
    }
}

namespace Autodesk.Aec.Modeler
{
    /// <summary>A boundary-representation body: planar faces, each a loop of edges.</summary>
    public class Body : IDisposable
    {
        public Body() { }
        public Body(IEnumerable<Face> faces) { Faces.AddRange(faces); }
        public List<Face> Faces { get; } = new List<Face>();
        /// <summary>The corner points of the faces, each once.</summary>
        public List<Point3d> Vertices => Faces.SelectMany(f => f.Edges.Select(e => e.Point)).Distinct().ToList();
        /// <summary>The next body of a chain (none here).</summary>
        public Body Next { get; set; }
        /// <summary>Splits each face of more than three edges into triangles fanned from its first corner.</summary>
        public void TriangulateAllFaces()
        {
            var triangles = new List<Face>();
            foreach (var face in Faces)
            {
                var points = face.Edges.Select(e => e.Point).ToList();
                for (int i = 1; i + 1 < points.Count; i++)
                    triangles.Add(new Face(points[0], points[i], points[i + 1]));
            }
            Faces.Clear();
            Faces.AddRange(triangles);
        }
        public Body Copy() => new Body(Faces.Select(f => new Face(f.Edges.Select(e => e.Point).ToArray())));
        public void Dispose() { }
    }

    /// <summary>A planar face bounded by edges; each edge starts at one corner.</summary>
    public class Face
    {
        public Face(params Point3d[] corners) { Edges = corners.Select(p => new Edge(p)).ToList(); }
        public List<Edge> Edges { get; }
    }

    public class Edge
    {
        public Edge(Point3d point) { Point = point; }
        public Point3d Point { get; }
    }
}
