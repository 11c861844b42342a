// Stand-in for AutoCAD's entity classes in Autodesk.AutoCAD.DatabaseServices (acdbmgd.dll): AutoCAD is a host
// program and is not rebuilt. Only the members that the AutoCAD add-ins call or name.
using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum LineWeight { ByLineWeightDefault = -3, ByBlock = -2, ByLayer = -1, LineWeight000 = 0 }

    public abstract class Curve : Entity
    {
        public virtual bool Closed { get; set; }
        /// <summary>The curve's spline form; a curve without one is eNotApplicable, as in the host.</summary>
        public Spline Spline => this as Spline ?? throw new Autodesk.AutoCAD.Runtime.Exception(Autodesk.AutoCAD.Runtime.ErrorStatus.NotApplicable);
    }

    /// <summary>A lightweight polyline: its vertices and the bulge of the segment that starts at each.</summary>
    public class Polyline : Curve
    {
        public List<Autodesk.AutoCAD.Geometry.Point3d> Vertices { get; } = new List<Autodesk.AutoCAD.Geometry.Point3d>();
        public List<double> Bulges { get; } = new List<double>();
        public int NumberOfVertices => Vertices.Count;
        public bool HasBulges => Bulges.Exists(b => b != 0.0);
        public Autodesk.AutoCAD.Geometry.Point3d GetPoint3dAt(int index) => Vertices[index];
    }

    public class MText : Entity
    {
        public string Contents { get; set; }
        /// <summary>The text without its format codes (here Contents with \P paragraph breaks as new lines).</summary>
        public string Text => (Contents ?? string.Empty).Replace("\\P", "\n");
        public double TextHeight { get; set; }
        public double Rotation { get; set; }
        public string TextStyleName { get; set; } = "Standard";
        /// <summary>The fragments the host splits the text into (the host's part: a test fills them).</summary>
        public List<MTextFragment> Fragments { get; } = new List<MTextFragment>();
        public void ExplodeFragments(MTextFragmentCallback callback, object userData)
        {
            foreach (var f in Fragments)
                if (callback(f, userData) != MTextFragmentCallbackStatus.Continue) break;
        }
        public ObjectId FieldId { get; set; }
        public ObjectId GetField() => FieldId;
    }

    public class DBText : Entity
    {
        public string TextString { get; set; }
        public double Height { get; set; }
        public double Rotation { get; set; }
        public string TextStyleName { get; set; } = "Standard";
        public Autodesk.AutoCAD.Geometry.Point3d Position { get; set; }
        public Autodesk.AutoCAD.Geometry.Vector3d Normal { get; set; } = Autodesk.AutoCAD.Geometry.Vector3d.ZAxis;
        public override string DxfName => "TEXT";
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class ProxyEntity : Entity { }
    public class AttributeReference : DBText { public string Tag { get; set; } }
    public class AttributeDefinition : DBText { public string Tag { get; set; } public bool Constant { get; set; } }
    public class Line : Curve
    {
        public Line() { }
        public Line(Autodesk.AutoCAD.Geometry.Point3d start, Autodesk.AutoCAD.Geometry.Point3d end) { StartPoint = start; EndPoint = end; }
        public Autodesk.AutoCAD.Geometry.Point3d StartPoint { get; set; }
        public Autodesk.AutoCAD.Geometry.Point3d EndPoint { get; set; }
        public override void TransformBy(Autodesk.AutoCAD.Geometry.Matrix3d transform)
        {
            StartPoint = StartPoint.TransformBy(transform);
            EndPoint = EndPoint.TransformBy(transform);
        }
    }

    /// <summary>A 3D polyline; enumerating it gives its vertices (the host gives ids of drawing-resident ones).</summary>
    public class Polyline3d : Curve, System.Collections.IEnumerable
    {
        public List<PolylineVertex3d> Vertices { get; } = new List<PolylineVertex3d>();
        public System.Collections.IEnumerator GetEnumerator()
        {
            foreach (var v in Vertices) yield return v.ObjectId.IsNull ? (object)v : v.ObjectId;
        }
    }

    public class PolylineVertex3d : Entity
    {
        public PolylineVertex3d() { }
        public PolylineVertex3d(Autodesk.AutoCAD.Geometry.Point3d position) { Position = position; }
        public Autodesk.AutoCAD.Geometry.Point3d Position { get; set; }
    }

    /// <summary>A spline by its control points; its polyline form runs through them.</summary>
    public class Spline : Curve
    {
        public List<Autodesk.AutoCAD.Geometry.Point3d> ControlPoints { get; } = new List<Autodesk.AutoCAD.Geometry.Point3d>();
        public Curve ToPolyline(bool convertAsVertices, bool forceToPolyline3d)
        {
            var polyline = new Polyline3d { Closed = Closed };
            foreach (var p in ControlPoints) polyline.Vertices.Add(new PolylineVertex3d(p));
            return polyline;
        }
    }

    /// <summary>A list of database objects (what Explode fills); disposing it disposes them.</summary>
    public class DBObjectCollection : List<DBObject>, IDisposable
    {
        public void Dispose() { foreach (var o in this) o?.Dispose(); }
    }

    public class ViewTable : SymbolTable { }
    public class ViewTableRecord : AbstractViewTableRecord
    {
        public bool IsPaperspaceView { get; set; }
        public string CategoryName { get; set; }
        public ObjectId Layout { get; set; }
    }
    public class TextStyleTable : SymbolTable { }
    public class TextStyleTableRecord : SymbolTableRecord
    {
        public string FileName { get; set; }
        public string BigFontFileName { get; set; }
        public bool IsShapeFile { get; set; }
        public double XScale { get; set; } = 1.0;
    }
    public class RegAppTable : SymbolTable
    {
        public ObjectId Add(SymbolTableRecord record)
        {
            var id = ObjectId.Database.AddObject(record); Records[record.Name] = id; return id;
        }
    }
    public class RegAppTableRecord : SymbolTableRecord { }
    public class LayerTable : SymbolTable { }
    public class LayerTableRecord : SymbolTableRecord
    {
        public bool IsFrozen { get; set; }
        public bool IsOff { get; set; }
        public bool IsPlottable { get; set; } = true;
        public bool IsHidden { get; set; }
        public bool IsLocked { get; set; }
        public Autodesk.AutoCAD.Colors.Color Color { get; set; } = Autodesk.AutoCAD.Colors.Color.FromRgb(255, 255, 255);
        public Autodesk.AutoCAD.Colors.Transparency Transparency { get; set; }
        public ObjectId MaterialId { get; set; }
    }
}
