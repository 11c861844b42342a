// Stand-in for the Revit API (RevitAPI.dll, namespace Autodesk.Revit.DB): the host program's
// model classes. Only the members the project's Revit add-ins call; the host fills them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class ElementId : IComparable<ElementId>
    {
        public static readonly ElementId InvalidElementId = new ElementId(-1);
        public ElementId(int id) { IntegerValue = id; }
        public ElementId(long id) { IntegerValue = (int)id; }
        public ElementId(BuiltInCategory id) { IntegerValue = (int)id; }
        public ElementId(BuiltInParameter id) { IntegerValue = (int)id; }
        public int IntegerValue { get; }
        public long Value => IntegerValue;
        public int CompareTo(ElementId other) => IntegerValue.CompareTo(other.IntegerValue);
        public override bool Equals(object obj) => obj is ElementId o && o.IntegerValue == IntegerValue;
        public override int GetHashCode() => IntegerValue;
        public override string ToString() => IntegerValue.ToString();
        public static bool operator ==(ElementId a, ElementId b) => ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && a.Equals(b));
        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
    }

    public enum BuiltInCategory
    {
        INVALID = -1,
        OST_Rooms = -2000160,
        OST_Levels = -2000240,
        OST_Views = -2000279,
        OST_Sheets = -2003100,
        OST_Viewports = -2000510,
        OST_SectionBox = -2000301,
        OST_TitleBlocks = -2000280,
        OST_Grids = -2000220,
        OST_TextNotes = -2000300,
        OST_SectionBoxContext = -2000302,
        OST_Viewers = -2000278,
        OST_GenericModel = -2000151,
    }

    public class XYZ
    {
        public static readonly XYZ Zero = new XYZ(0, 0, 0);
        public static readonly XYZ BasisX = new XYZ(1, 0, 0);
        public static readonly XYZ BasisY = new XYZ(0, 1, 0);
        public static readonly XYZ BasisZ = new XYZ(0, 0, 1);
        public XYZ() { }
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public double this[int i] => i == 0 ? X : i == 1 ? Y : Z;
        public double GetLength() => Math.Sqrt(X * X + Y * Y + Z * Z);
        public XYZ Normalize() { double l = GetLength(); return new XYZ(X / l, Y / l, Z / l); }
        public double DotProduct(XYZ o) => X * o.X + Y * o.Y + Z * o.Z;
        public XYZ CrossProduct(XYZ o) => new XYZ(Y * o.Z - Z * o.Y, Z * o.X - X * o.Z, X * o.Y - Y * o.X);
        public double DistanceTo(XYZ o) => (this - o).GetLength();
        public XYZ Add(XYZ o) => this + o;
        public XYZ Subtract(XYZ o) => this - o;
        public XYZ Multiply(double d) => this * d;
        public XYZ Divide(double d) => new XYZ(X / d, Y / d, Z / d);
        public XYZ Negate() => new XYZ(-X, -Y, -Z);
        public bool IsAlmostEqualTo(XYZ o) => DistanceTo(o) < 1e-9;
        public bool IsAlmostEqualTo(XYZ o, double tolerance) => DistanceTo(o) < tolerance;
        public static XYZ operator +(XYZ a, XYZ b) => new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static XYZ operator -(XYZ a, XYZ b) => new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static XYZ operator -(XYZ a) => a.Negate();
        public static XYZ operator *(XYZ a, double d) => new XYZ(a.X * d, a.Y * d, a.Z * d);
        public static XYZ operator *(double d, XYZ a) => a * d;
        public static XYZ operator /(XYZ a, double d) => a.Divide(d);
        public override string ToString() => "(" + X + ", " + Y + ", " + Z + ")";
    }

    public class UV
    {
        public UV() { }
        public UV(double u, double v) { U = u; V = v; }
        public double U { get; }
        public double V { get; }
    }

    public class Transform
    {
        public static Transform Identity => new Transform();
        public Transform() { }
        public Transform(Transform t) { Origin = t.Origin; BasisX = t.BasisX; BasisY = t.BasisY; BasisZ = t.BasisZ; }
        public XYZ Origin { get; set; } = XYZ.Zero;
        public XYZ BasisX { get; set; } = XYZ.BasisX;
        public XYZ BasisY { get; set; } = XYZ.BasisY;
        public XYZ BasisZ { get; set; } = XYZ.BasisZ;
        public bool IsIdentity => Origin.IsAlmostEqualTo(XYZ.Zero) && BasisX.IsAlmostEqualTo(XYZ.BasisX) && BasisY.IsAlmostEqualTo(XYZ.BasisY) && BasisZ.IsAlmostEqualTo(XYZ.BasisZ);
        public double Scale => BasisX.GetLength();
        public XYZ OfPoint(XYZ p) => Origin + OfVector(p);
        public XYZ OfVector(XYZ v) => BasisX * v.X + BasisY * v.Y + BasisZ * v.Z;
        public XYZ get_Basis(int index) => index == 0 ? BasisX : index == 1 ? BasisY : BasisZ;
        public static Transform CreateRotation(XYZ axis, double angle)
        {
            // Rodrigues' rotation of the three unit axes about a unit axis through the origin.
            XYZ k = axis.Normalize();
            XYZ Rotate(XYZ v) => v * Math.Cos(angle) + k.CrossProduct(v) * Math.Sin(angle) + k * (k.DotProduct(v) * (1 - Math.Cos(angle)));
            return new Transform { BasisX = Rotate(XYZ.BasisX), BasisY = Rotate(XYZ.BasisY), BasisZ = Rotate(XYZ.BasisZ) };
        }
        public Transform Multiply(Transform r)
        {
            var t = new Transform();
            t.BasisX = OfVector(r.BasisX); t.BasisY = OfVector(r.BasisY); t.BasisZ = OfVector(r.BasisZ);
            t.Origin = OfPoint(r.Origin);
            return t;
        }
        public Transform Inverse
        {
            get
            {
                // orthonormal bases: the inverse is the transpose
                var t = new Transform();
                t.BasisX = new XYZ(BasisX.X, BasisY.X, BasisZ.X);
                t.BasisY = new XYZ(BasisX.Y, BasisY.Y, BasisZ.Y);
                t.BasisZ = new XYZ(BasisX.Z, BasisY.Z, BasisZ.Z);
                t.Origin = -t.OfVector(Origin);
                return t;
            }
        }
        public static Transform CreateTranslation(XYZ v) => new Transform { Origin = v };
        public static Transform CreateRotationAtPoint(XYZ axis, double angle, XYZ origin)
        {
            // a rotation about the axis through origin: p -> R(p - origin) + origin
            Transform t = CreateRotation(axis, angle);
            t.Origin = origin - t.OfVector(origin);
            return t;
        }
        public static Transform operator *(Transform a, Transform b) => a.Multiply(b);
    }

    public class Color
    {
        public Color(byte red, byte green, byte blue) { Red = red; Green = green; Blue = blue; IsValid = true; }
        Color() { }
        public static Color InvalidColorValue => new Color();
        public byte Red { get; set; }
        public byte Green { get; set; }
        public byte Blue { get; set; }
        public bool IsValid { get; }
    }

    public class BoundingBoxXYZ
    {
        public XYZ Min { get; set; }
        public XYZ Max { get; set; }
        public Transform Transform { get; set; } = Transform.Identity;
        public bool Enabled { get; set; } = true;
    }

    public partial class Document : IDisposable
    {
        public string Title { get; set; }
        public string PathName { get; set; }
        public bool IsFamilyDocument { get; set; }
        public bool IsModified { get; set; }
        public View ActiveView { get; set; }
        public Dictionary<int, Element> Elements { get; } = new Dictionary<int, Element>();
        public Element GetElement(ElementId id) => id != null && Elements.TryGetValue(id.IntegerValue, out var e) ? e : null;
        public Category GetCategory(BuiltInCategory categoryId) => new Category { Id = new ElementId(categoryId), Name = categoryId.ToString() };
        public Settings Settings => new Settings(this);
        public DisplayUnit DisplayUnitSystem { get; set; } = DisplayUnit.IMPERIAL;
        public ProjectInfo ProjectInformation { get; set; } = new ProjectInfo();
        public Units Units { get; set; } = new Units();
        public Units GetUnits() => Units;
        public bool IsClosed { get; private set; }
        public bool Close(bool saveModified) { IsClosed = true; return true; }
        public void Dispose() { }
    }

    public enum CategoryType { Invalid, Model, Annotation, Internal, AnalyticalModel }

    public class Category
    {
        public CategoryType CategoryType { get; set; } = CategoryType.Model;
        public string Name { get; set; }
        public ElementId Id { get; set; }
        public Material Material { get; set; }
        public bool AllowsVisibilityControl { get; set; } = true;
        public Color LineColor { get; set; } = Color.InvalidColorValue;
        public static Category GetCategory(Document document, BuiltInCategory categoryId) => document.GetCategory(categoryId);
        public bool get_AllowsVisibilityControl(View view) => AllowsVisibilityControl;
    }

    public class Element
    {
        public Document Document { get; set; }
        public ElementId Id { get; set; }
        public string Name { get; set; }
        public Category Category { get; set; }
        public string UniqueId { get; set; }
        public ParameterSet Parameters { get; } = new ParameterSet();
        public GeometryElement Geometry { get; set; }
        public virtual GeometryElement get_Geometry(Options options) => Geometry;
        /// <summary>
        /// The box around the element's triangulated geometry; null for an element without geometry.
        /// </summary>
        public virtual BoundingBoxXYZ get_BoundingBox(View view)
        {
            var points = new List<XYZ>();
            if (Geometry != null)
                AddPoints(Geometry, points);
            if (points.Count == 0)
                return null;
            return new BoundingBoxXYZ
            {
                Min = new XYZ(points.Min(p => p.X), points.Min(p => p.Y), points.Min(p => p.Z)),
                Max = new XYZ(points.Max(p => p.X), points.Max(p => p.Y), points.Max(p => p.Z))
            };
        }

        static void AddPoints(GeometryElement geometry, List<XYZ> points)
        {
            foreach (var geometryObject in geometry)
            {
                if (geometryObject is Solid solid)
                    foreach (Face face in solid.Faces)
                        AddPoints(face.Triangulate(), points);
                else if (geometryObject is Face face)
                    AddPoints(face.Triangulate(), points);
                else if (geometryObject is Mesh mesh)
                    AddPoints(mesh, points);
                else if (geometryObject is GeometryInstance instance)
                    AddPoints(instance.GetInstanceGeometry(), points);
            }
        }

        static void AddPoints(Mesh mesh, List<XYZ> points)
        {
            if (mesh == null)
                return;
            foreach (var triangle in mesh.TriangleList)
                points.AddRange(triangle.Vertices);
        }
        public ElementId CreatedPhaseId { get; set; } = ElementId.InvalidElementId;
        public ElementId DemolishedPhaseId { get; set; } = ElementId.InvalidElementId;
        public Parameter LookupParameter(string name) { foreach (Parameter p in Parameters) if (p.Definition?.Name == name) return p; return null; }
        public ElementId GetTypeId() => ElementId.InvalidElementId;
        public ExternalFileReference ExternalFileReference { get; set; }
        public ExternalFileReference GetExternalFileReference() => ExternalFileReference;
        public List<ElementId> HiddenInViews { get; } = new List<ElementId>();
        public bool IsHidden(View view) => HiddenInViews.Contains(view.Id);
        public ElementId LevelId { get; set; } = ElementId.InvalidElementId;
        public ElementId OwnerViewId { get; set; } = ElementId.InvalidElementId;
        public bool ViewSpecific => OwnerViewId != ElementId.InvalidElementId;
        public Dictionary<BuiltInParameter, Parameter> BuiltInParameters { get; } = new Dictionary<BuiltInParameter, Parameter>();
        public List<ElementId> MaterialIds { get; } = new List<ElementId>();
        public ICollection<ElementId> GetMaterialIds(bool returnPaintMaterials) => MaterialIds;
        public Parameter get_Parameter(BuiltInParameter parameterId) => BuiltInParameters.TryGetValue(parameterId, out var p) ? p : null;
    }

    public enum BuiltInParameter
    {
        INVALID = -1,
        ID_PARAM = -1002100,
        LEVEL_NAME = -1005112,
        SHEET_NUMBER = -1007401,
        SHEET_WIDTH = -1007402,
        SHEET_HEIGHT = -1007403,
        SHEET_NAME = -1007404,
        VIEWPORT_SHEET_NUMBER = -1152308,
        VIEWPORT_VIEW_NAME = -1152309,
        VIEW_NAME = -1005100,
        VIEW_SCALE = -1005101,
        VIEW_FAMILY_AND_TYPE = -1005102,
        VIEWPORT_DETAIL_NUMBER = -1152310,
        FAMILY_LEVEL_PARAM = -1001352,
        RBS_START_LEVEL_PARAM = -1140362,
    }

    public class FamilyInstance : Element
    {
        public Autodesk.Revit.DB.Structure.StructuralType StructuralType { get; set; } = Autodesk.Revit.DB.Structure.StructuralType.NonStructural;
    }

    public class ProjectInfo : Element
    {
        public string Number { get; set; }
        public string ClientName { get; set; }
        public string Address { get; set; }
        public string Author { get; set; }
        public string BuildingName { get; set; }
        public string IssueDate { get; set; }
        public string OrganizationName { get; set; }
        public string OrganizationDescription { get; set; }
        public string Status { get; set; }
    }

    public class Definition
    {
        public string Name { get; set; }
        public BuiltInParameterGroup ParameterGroup { get; set; } = BuiltInParameterGroup.INVALID;
        public ForgeTypeId DataType { get; set; } = new ForgeTypeId("");
        public ForgeTypeId GetDataType() => DataType;
    }

    public enum BuiltInParameterGroup { INVALID = -1, PG_IDENTITY_DATA = -5000100, PG_CONSTRAINTS = -5000101, PG_GEOMETRY = -5000102, PG_MATERIALS = -5000103, PG_PHASING = -5000104 }

    /// <summary>
    /// The display names of parameter groups, as the English user interface shows them.
    /// </summary>
    public static class LabelUtils
    {
        public static string GetLabelFor(BuiltInParameterGroup group)
        {
            switch (group)
            {
                case BuiltInParameterGroup.PG_IDENTITY_DATA: return "Identity Data";
                case BuiltInParameterGroup.PG_CONSTRAINTS: return "Constraints";
                case BuiltInParameterGroup.PG_GEOMETRY: return "Dimensions";
                case BuiltInParameterGroup.PG_MATERIALS: return "Materials and Finishes";
                case BuiltInParameterGroup.PG_PHASING: return "Phasing";
                default: return "Other";
            }
        }
    }

    public class Phase : Element { }

    public class ImportInstance : Element { }

    public enum StorageType { None, Integer, Double, String, ElementId }

    public class Parameter
    {
        public ElementId Id { get; set; } = ElementId.InvalidElementId;
        public Definition Definition { get; set; }
        public StorageType StorageType { get; set; }
        public bool HasValue { get; set; }
        public object Value { get; set; }
        public string AsString() => Value as string;
        public string AsValueString() => Value?.ToString();
        public int AsInteger() => Value is int i ? i : 0;
        public double AsDouble() => Value is double d ? d : 0;
        public ElementId AsElementId() => Value as ElementId;
        public bool Set(int value) { Value = value; HasValue = true; return true; }
    }

    public class ParameterSet : IEnumerable
    {
        readonly List<Parameter> items = new List<Parameter>();
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public void Insert(Parameter p) => items.Add(p);
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class ElementSet : IEnumerable
    {
        readonly List<Element> items = new List<Element>();
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public void Insert(Element e) => items.Add(e);
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class CategorySet : IEnumerable
    {
        readonly List<Category> items = new List<Category>();
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public void Insert(Category c) => items.Add(c);
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class Material : Element
    {
        public Color Color { get; set; }
        public int Transparency { get; set; }
        public int Shininess { get; set; }
        public int Smoothness { get; set; }
    }

    public class Level : Element
    {
        public double Elevation { get; set; }
        public double ProjectElevation { get; set; }
        public Dictionary<int, IList<Curve>> CurvesInViews { get; } = new Dictionary<int, IList<Curve>>();
        public IList<Curve> GetCurvesInView(DatumExtentType extentMode, View view) => CurvesInViews.TryGetValue(view.Id.IntegerValue, out var c) ? c : new List<Curve>();
    }

    public enum ViewType { Undefined, FloorPlan, CeilingPlan, Elevation, ThreeD, Schedule, DrawingSheet, ProjectBrowser, Report, DraftingView, Legend, EngineeringPlan, AreaPlan, Section, Detail, CostReport, LoadsReport, PresureLossReport, ColumnSchedule, PanelSchedule, Walkthrough, Rendering, SystemBrowser, Internal }

    public class View : Element
    {
        public ViewType ViewType { get; set; }
        public ViewDiscipline Discipline { get; set; } = ViewDiscipline.Architectural;
        public bool IsTemplate { get; set; }
        public int Scale { get; set; } = 1;
        public XYZ Origin { get; set; } = XYZ.Zero;
        public XYZ ViewDirection { get; set; } = XYZ.BasisZ;
        public XYZ RightDirection { get; set; } = XYZ.BasisX;
        public XYZ UpDirection { get; set; } = XYZ.BasisY;
        public bool CanBePrinted { get; set; } = true;
        public BoundingBoxXYZ CropBox { get; set; }
        public bool CropBoxActive { get; set; }
        public Level GenLevel { get; set; }
        public BoundingBoxUV Outline { get; set; }
        public string Title { get; set; }
        public SunAndShadowSettings SunAndShadowSettings { get; set; } = new SunAndShadowSettings();
        public Dictionary<int, OverrideGraphicSettings> ElementOverrides { get; } = new Dictionary<int, OverrideGraphicSettings>();
        public OverrideGraphicSettings GetElementOverrides(ElementId id) => ElementOverrides.TryGetValue(id.IntegerValue, out var o) ? o : new OverrideGraphicSettings();
        public List<ElementId> HiddenCategories { get; } = new List<ElementId>();
        public bool GetCategoryHidden(ElementId categoryId) => HiddenCategories.Contains(categoryId);
        public Dictionary<int, OverrideGraphicSettings> CategoryOverrides { get; } = new Dictionary<int, OverrideGraphicSettings>();
        public OverrideGraphicSettings GetCategoryOverrides(ElementId categoryId) => CategoryOverrides.TryGetValue(categoryId.IntegerValue, out var o) ? o : new OverrideGraphicSettings();
        public ViewDetailLevel DetailLevel { get; set; } = ViewDetailLevel.Medium;
        public SketchPlane SketchPlane { get; set; }
        public bool CanCategoryBeHidden(ElementId categoryId) => true;
        public void SetCategoryHidden(ElementId categoryId, bool hide) { HiddenCategories.Remove(categoryId); if (hide) HiddenCategories.Add(categoryId); }
        public List<ElementId> TemporarilyHidden { get; } = new List<ElementId>();
        public List<ElementId> TemporarilyIsolatedCategories { get; } = new List<ElementId>();
        public void HideElementsTemporary(ICollection<ElementId> elementIds) => TemporarilyHidden.AddRange(elementIds);
        public void IsolateCategoriesTemporary(ICollection<ElementId> categoryIds) => TemporarilyIsolatedCategories.AddRange(categoryIds);
    }

    /// <summary>The document's settings: its categories, found by their built-in id.</summary>
    public class Settings
    {
        internal Settings(Document document) { Categories = new Categories(document); }
        public Categories Categories { get; }
    }

    public class Categories
    {
        readonly Document document;
        internal Categories(Document document) { this.document = document; }
        [System.Runtime.CompilerServices.IndexerName("Category")]
        public Category this[BuiltInCategory categoryId] => document.GetCategory(categoryId);
        public Category get_Item(BuiltInCategory categoryId) => document.GetCategory(categoryId);
        public int Size => Enum.GetValues(typeof(BuiltInCategory)).Length;
    }

    public class ViewPlan : View { }

    public class ViewSection : View { }

    public enum PlanViewPlane { TopClipPlane, CutPlane, BottomClipPlane, UnderlayBottom, ViewDepthPlane }
    public enum ShowHiddenLinesValues { None, ByDiscipline, All }
    public enum ViewDiscipline { Architectural = 1, Structural = 2, Mechanical = 4, Electrical = 8, Plumbing = 16, Coordination = 4095 }
    public enum PartsVisibility { ShowPartsOnly, ShowOriginalOnly, ShowPartsAndOriginal }

    public class BoundingBoxUV
    {
        public BoundingBoxUV() { }
        public BoundingBoxUV(double minU, double minV, double maxU, double maxV) { Min = new UV(minU, minV); Max = new UV(maxU, maxV); }
        public UV Min { get; set; }
        public UV Max { get; set; }
    }

    public class View3D : View
    {
        public bool IsPerspective { get; set; }
        public bool IsSectionBoxActive { get; set; }
        public BoundingBoxXYZ SectionBox { get; set; }
        public BoundingBoxXYZ GetSectionBox() => SectionBox;
        public ViewOrientation3D Orientation { get; set; } = new ViewOrientation3D(XYZ.Zero, XYZ.BasisY, -XYZ.BasisZ);
        public ViewOrientation3D GetOrientation() => Orientation;
    }

    public class ViewSheet : View
    {
        public string SheetNumber { get; set; }
        public bool IsPlaceholder { get; set; }
        public List<ElementId> ViewportIds { get; } = new List<ElementId>();
        public ICollection<ElementId> GetAllViewports() => ViewportIds;
        public List<ElementId> PlacedViewIds { get; } = new List<ElementId>();
        public ICollection<ElementId> GetAllPlacedViews() => PlacedViewIds;
    }

    public class Viewport : Element
    {
        public ElementId SheetId { get; set; }
        public ElementId ViewId { get; set; }
        public XYZ GetBoxCenter() => BoxCenter;
        public XYZ BoxCenter { get; set; } = XYZ.Zero;
        public Outline GetBoxOutline() => BoxOutline;
        public Outline BoxOutline { get; set; }
        public ViewportRotation Rotation { get; set; }
    }

    public class Outline
    {
        public Outline(XYZ min, XYZ max) { MinimumPoint = min; MaximumPoint = max; }
        public XYZ MinimumPoint { get; set; }
        public XYZ MaximumPoint { get; set; }
    }

    public class Options
    {
        public bool ComputeReferences { get; set; }
        public bool IncludeNonVisibleObjects { get; set; }
        public View View { get; set; }
        public ViewDetailLevel DetailLevel { get; set; }
    }

    public enum ViewDetailLevel { Undefined, Coarse, Medium, Fine }

    public abstract class GeometryObject
    {
        public ElementId GraphicsStyleId { get; set; } = ElementId.InvalidElementId;
        public Visibility Visibility { get; set; } = Visibility.Visible;
    }

    public class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        public List<GeometryObject> Items { get; } = new List<GeometryObject>();
        public IEnumerator<GeometryObject> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => Items.GetEnumerator();
        public GeometryElement GetTransformed(Transform t) => this;
    }

    public class GeometryInstance : GeometryObject
    {
        public Transform Transform { get; set; } = Transform.Identity;
        public GeometryElement SymbolGeometry { get; set; } = new GeometryElement();
        public GeometryElement GetInstanceGeometry() => SymbolGeometry;
        public GeometryElement GetSymbolGeometry() => SymbolGeometry;
    }

    public class Solid : GeometryObject
    {
        public FaceArray Faces { get; } = new FaceArray();
        public double Volume { get; set; }
        public double SurfaceArea { get; set; }
    }

    public class Face : GeometryObject
    {
        public ElementId MaterialElementId { get; set; } = ElementId.InvalidElementId;
        public double Area { get; set; }
        public Mesh Triangulate() => TriangulatedMesh;
        public Mesh Triangulate(double levelOfDetail) => TriangulatedMesh;
        public Mesh TriangulatedMesh { get; set; }
        public List<Face> Regions { get; } = new List<Face>();
        public IList<Face> GetRegions() => Regions;
        public EdgeArrayArray EdgeLoops { get; } = new EdgeArrayArray();
        public FaceIntersectionFaceResult Intersect(Face face) => FaceIntersectionFaceResult.NonIntersecting;
    }

    public class FaceArray : IEnumerable
    {
        readonly List<Face> items = new List<Face>();
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public Face get_Item(int i) => items[i];
        public void Append(Face f) => items.Add(f);
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class MeshTriangle
    {
        public XYZ[] Vertices = new XYZ[3];
        public uint[] Indices = new uint[3];
        public XYZ get_Vertex(int i) => Vertices[i];
        public uint get_Index(int i) => Indices[i];
    }

    public class Mesh : GeometryObject
    {
        public List<XYZ> VertexList { get; } = new List<XYZ>();
        public List<MeshTriangle> TriangleList { get; } = new List<MeshTriangle>();
        public IList<XYZ> Vertices => VertexList;
        public int NumTriangles => TriangleList.Count;
        public MeshTriangle get_Triangle(int i) => TriangleList[i];
        public ElementId MaterialElementId { get; set; } = ElementId.InvalidElementId;
    }

    public class PolyLine : GeometryObject
    {
        public List<XYZ> Points { get; } = new List<XYZ>();
        public int NumberOfCoordinates => Points.Count;
        public IList<XYZ> GetCoordinates() => Points;
        public XYZ GetCoordinate(int i) => Points[i];
    }
}
