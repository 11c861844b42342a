// Stand-in for AutoCAD's Autodesk.AutoCAD.DatabaseServices (acdbmgd.dll): AutoCAD is a host program and is not
// rebuilt. Only the members that the AutoCAD add-ins call. Objects live in an in-memory Database: a test plays the
// host's part by adding objects to it and reading them back through a transaction, as AutoCAD's drawing does.
using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode { ForRead = 0, ForWrite = 1, ForNotify = 2 }

    public struct ObjectId : IEquatable<ObjectId>
    {
        internal ObjectId(Database db, long handle) { Database = db; Handle = handle; }
        public Database Database { get; }
        public long Handle { get; }
        public static ObjectId Null => default(ObjectId);
        public bool IsNull => Database == null;
        public DBObject GetObject(OpenMode mode) => Database?.Get(this);
        public bool Equals(ObjectId o) => ReferenceEquals(Database, o.Database) && Handle == o.Handle;
        public override bool Equals(object o) => o is ObjectId id && Equals(id);
        public override int GetHashCode() => Handle.GetHashCode();
        public static bool operator ==(ObjectId a, ObjectId b) => a.Equals(b);
        public static bool operator !=(ObjectId a, ObjectId b) => !a.Equals(b);
        public override string ToString() => "(" + Handle + ")";
    }

    public abstract class DisposableWrapper : IDisposable
    {
        private static long s_lastObject;
        public virtual void Dispose() { IsDisposed = true; }
        public bool IsDisposed { get; private set; }
        /// <summary>The native object behind the wrapper: a different value for each wrapper.</summary>
        public IntPtr UnmanagedObject { get; } = new IntPtr(System.Threading.Interlocked.Increment(ref s_lastObject));
    }

    public enum DwgVersion { AC1027 = 29, Current = 33 }

    public class DBObject : Autodesk.AutoCAD.GraphicsInterface.Drawable
    {
        public ObjectId ObjectId { get; internal set; }
        public ObjectId Id => ObjectId;
        public ObjectId OwnerId { get; set; }
        public bool IsErased { get; set; }
        /// <summary>The object's extended data (null when it has none).</summary>
        public ResultBuffer XData { get; set; }
        /// <summary>The extended data of one registered application: its 1001 entry and the values after it.</summary>
        public ResultBuffer GetXDataForApplication(string regAppName)
        {
            if (XData == null) return null;
            ResultBuffer r = null;
            foreach (TypedValue v in XData)
            {
                if (v.TypeCode == 1001) { if (r != null) break; if (string.Equals(v.Value as string, regAppName, StringComparison.OrdinalIgnoreCase)) r = new ResultBuffer(v); continue; }
                if (r != null) r.Add(v);
            }
            return r;
        }
        public void UpgradeOpen() { }
        public void DowngradeOpen() { }
        /// <summary>A copy outside the drawing, as AutoCAD's RXObject.Clone gives.</summary>
        public virtual object Clone() { var copy = (DBObject)MemberwiseClone(); copy.ObjectId = ObjectId.Null; return copy; }
        /// <summary>The object's COM wrapper: AutoCAD's COM server is absent here.</summary>
        public object AcadObject => throw new InvalidOperationException("AutoCAD's COM server is not running");
    }

    public class Entity : DBObject
    {
        public string Layer { get; set; } = "0";
        public ObjectId LayerId { get; set; }
        public string Material { get; set; } = "ByLayer";
        public ObjectId MaterialId { get; set; }
        public CollisionType CollisionType { get; set; }
        /// <summary>The entity's DXF name (TEXT for a DBText): its class name in capitals, as most of the host's are.</summary>
        public virtual string DxfName => GetType().Name.ToUpperInvariant();
        public Autodesk.AutoCAD.Colors.Color Color { get; set; } = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByLayer, 256);
        public Autodesk.AutoCAD.GraphicsInterface.Mapper MaterialMapper { get; set; }
        public Autodesk.AutoCAD.Geometry.Extents3d GeometricExtents { get; set; }
        public HyperLinkCollection Hyperlinks { get; } = new HyperLinkCollection();
        public bool Visible { get; set; } = true;
        public bool HasFields { get; set; }
        /// <summary>The simpler objects this entity breaks into (the host's part: a test fills them).</summary>
        public List<DBObject> ExplodedPieces { get; private set; } = new List<DBObject>();
        /// <summary>Sets the layer by its id, and the layer name from its record when the drawing holds it.</summary>
        public void SetLayerId(ObjectId newValue, bool allowHidden)
        {
            LayerId = newValue;
            if (!newValue.IsNull && newValue.GetObject(OpenMode.ForRead) is SymbolTableRecord layer) Layer = layer.Name;
        }
        public Autodesk.AutoCAD.Runtime.RXClass GetRXClass() => new Autodesk.AutoCAD.Runtime.RXClass(DxfName);
        /// <summary>Moves the entity's geometry; in the stand-in an entity's geometry is its own points and the pieces it breaks into.</summary>
        public virtual void TransformBy(Autodesk.AutoCAD.Geometry.Matrix3d transform)
        {
            foreach (var piece in ExplodedPieces) (piece as Entity)?.TransformBy(transform);
        }
        /// <summary>A copy outside the drawing, moved by the transform; the original stays as it is.</summary>
        public Entity GetTransformedCopy(Autodesk.AutoCAD.Geometry.Matrix3d transform)
        {
            var copy = (Entity)MemberwiseClone();
            copy.ObjectId = ObjectId.Null;
            copy.ExplodedPieces = ExplodedPieces.ConvertAll(p => p is Entity e ? e.GetTransformedCopy(Autodesk.AutoCAD.Geometry.Matrix3d.Identity) : p);
            copy.CopyGeometry();
            copy.TransformBy(transform);
            return copy;
        }
        /// <summary>A copy outside the drawing, as AutoCAD's RXObject.Clone gives.</summary>
        public override object Clone() => GetTransformedCopy(Autodesk.AutoCAD.Geometry.Matrix3d.Identity);
        /// <summary>Gives a memberwise copy its own point lists.</summary>
        protected virtual void CopyGeometry() { }
        /// <summary>Adds the pieces the entity breaks into; one that cannot be broken up is eInvalidInput.</summary>
        public void Explode(DBObjectCollection entitySet)
        {
            if (ExplodedPieces.Count == 0) throw new Autodesk.AutoCAD.Runtime.Exception(Autodesk.AutoCAD.Runtime.ErrorStatus.InvalidInput);
            entitySet.AddRange(ExplodedPieces);
        }
        /// <summary>The entity's COM wrapper: AutoCAD's COM server is absent here.</summary>
        public object AcadObject => throw new InvalidOperationException("AutoCAD's COM server is not running");
    }

    public enum CollisionType { None = 0, Solid = 1 }

    [Flags]
    public enum ChannelFlags { None = 0, UseDiffuse = 1, UseSpecular = 2, UseReflection = 4, UseOpacity = 8, UseBump = 16, UseRefraction = 32, UseNormalMap = 64 }

    public class Material : DBObject
    {
        public string Name { get; set; }
        public string Description { get; set; } = "";
        public ChannelFlags ChannelFlags { get; set; }
        public MaterialColor Ambient { get; set; } = new MaterialColor();
        public double Reflectivity { get; set; }
        public MaterialMap Bump { get; set; } = new MaterialMap();
        public MaterialComponent Diffuse { get; set; } = new MaterialComponent();
        public MaterialComponent Opacity { get; set; } = new MaterialComponent();
        public MaterialComponent Specular { get; set; } = new MaterialComponent();
        public MaterialMap Reflection { get; set; } = new MaterialMap();
        public MaterialComponent Refraction { get; set; } = new MaterialComponent();
    }

    public enum Method { UseDefault = 0, Override = 1 }

    public enum FindFileHint { Default = 0, FontFile = 1, CompiledShapeFile = 2, TrueTypeFontFile = 3 }

    public class HostApplicationServices
    {
        public static HostApplicationServices Current { get; } = new HostApplicationServices();
        /// <summary>The font AutoCAD uses for a missing one.</summary>
        public string AlternateFontName { get; set; } = "simplex.shx";
        /// <summary>The support folders that FindFile searches (the host's part: a test may fill them).</summary>
        public List<string> SupportPaths { get; } = new List<string>();
        /// <summary>Finds a file: as given, beside the drawing, then in the support folders; else eFileNotFound.</summary>
        public string FindFile(string fileName, Database database, FindFileHint hint)
        {
            if (System.IO.File.Exists(fileName)) return System.IO.Path.GetFullPath(fileName);
            var dirs = new List<string>();
            if (!string.IsNullOrEmpty(database?.Filename)) dirs.Add(System.IO.Path.GetDirectoryName(database.Filename));
            dirs.AddRange(SupportPaths);
            foreach (var d in dirs)
            {
                var p = System.IO.Path.Combine(d, System.IO.Path.GetFileName(fileName));
                if (System.IO.File.Exists(p)) return p;
            }
            throw new Autodesk.AutoCAD.Runtime.Exception(Autodesk.AutoCAD.Runtime.ErrorStatus.FileNotFound);
        }
        /// <summary>The drawing that commands work on (AutoCAD sets it to the active document's).</summary>
        public static Database WorkingDatabase { get; set; }
    }

    /// <summary>The drawing: objects by handle.</summary>
    public class Database : DisposableWrapper
    {
        private readonly Dictionary<long, DBObject> _objects = new Dictionary<long, DBObject>();
        private long _next = 1;
        public Database() { TransactionManager = new TransactionManager(); }
        public Database(bool buildDefaultDrawing, bool noDocument) : this() { }
        public ObjectId NamedObjectsDictionaryId { get; set; }
        public ObjectId ViewTableId { get; set; }
        public ObjectId TextStyleTableId { get; set; }
        public ObjectId RegAppTableId { get; set; }
        public ObjectId LayerTableId { get; set; }
        public ObjectId MaterialDictionaryId { get; set; }
        /// <summary>The drawing's home view; a drawing that has none set is eNotApplicable.</summary>
        public DbHomeView HomeView
        {
            get => _homeView ?? throw new Autodesk.AutoCAD.Runtime.Exception(Autodesk.AutoCAD.Runtime.ErrorStatus.NotApplicable);
            set => _homeView = value;
        }
        private DbHomeView _homeView;
        /// <summary>Reading a DWG file needs AutoCAD's drawing engine.</summary>
        public void ReadDwgFile(string fileName, System.IO.FileShare share, bool allowCPConversion, string password)
        {
            if (!System.IO.File.Exists(fileName)) throw new Autodesk.AutoCAD.Runtime.Exception(Autodesk.AutoCAD.Runtime.ErrorStatus.FileNotFound);
            throw new NotSupportedException("reading a DWG file needs AutoCAD");
        }
        public void CloseInput(bool closeFile) { }
        /// <summary>Writing a DWG file needs AutoCAD's drawing engine.</summary>
        public void SaveAs(string fileName, DwgVersion version) => throw new NotSupportedException("writing a DWG file needs AutoCAD");
        public TransactionManager TransactionManager { get; }
        public ObjectId BlockTableId { get; set; }
        public ObjectId LayoutDictionaryId { get; set; }
        public ObjectId PlotSettingsDictionaryId { get; set; }
        public ObjectId CurrentSpaceId { get; set; }
        /// <summary>True while model space is current (the Model tab), false on a paper space layout.</summary>
        public bool TileMode { get; set; } = true;
        public string Filename { get; set; }
        /// <summary>Adds an object to the drawing and gives it its id (the host's part).</summary>
        public ObjectId AddObject(DBObject o)
        {
            var id = new ObjectId(this, _next++); o.ObjectId = id; _objects[id.Handle] = o; return id;
        }
        internal IEnumerable<DBObject> Objects => _objects.Values;
        internal DBObject Get(ObjectId id) => _objects.TryGetValue(id.Handle, out var o) ? o : throw new InvalidOperationException("eNullObjectId");
    }

    public class TransactionManager
    {
        internal TransactionManager() { }
        public OpenCloseTransaction StartOpenCloseTransaction() => new OpenCloseTransaction();
        public Transaction StartTransaction() => new Transaction();
    }

    public class Transaction : DisposableWrapper
    {
        public virtual DBObject GetObject(ObjectId id, OpenMode mode) => id.GetObject(mode);
        public virtual DBObject GetObject(ObjectId id, OpenMode mode, bool openErased) => id.GetObject(mode);
        public virtual void Commit() { }
        public virtual void Abort() { }
        public virtual void AddNewlyCreatedDBObject(DBObject obj, bool add) { }
    }

    public class OpenCloseTransaction : Transaction
    {
        public OpenCloseTransaction() { }
    }
}
