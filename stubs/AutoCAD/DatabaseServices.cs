// Stand-in for AutoCAD's Autodesk.AutoCAD.DatabaseServices (acdbmgd.dll): AutoCAD is a host program and is not
// rebuilt. Only the members that the G20 add-ins call. Objects live in an in-memory Database: a test plays the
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
        public virtual void Dispose() { }
    }

    public class DBObject : Autodesk.AutoCAD.GraphicsInterface.Drawable
    {
        public ObjectId ObjectId { get; internal set; }
    }

    public class Entity : DBObject
    {
        public string Layer { get; set; } = "0";
        public ObjectId LayerId { get; set; }
        public string Material { get; set; } = "ByLayer";
        public ObjectId MaterialId { get; set; }
        public Autodesk.AutoCAD.Colors.Color Color { get; set; } = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByLayer, 256);
        public Autodesk.AutoCAD.GraphicsInterface.Mapper MaterialMapper { get; set; }
        /// <summary>The entity's COM wrapper: AutoCAD's COM server is absent here.</summary>
        public object AcadObject => throw new InvalidOperationException("AutoCAD's COM server is not running");
    }

    public class Material : DBObject
    {
        public string Name { get; set; }
    }

    public enum Method { UseDefault = 0, Override = 1 }

    public static class HostApplicationServices
    {
        /// <summary>The drawing that commands work on (AutoCAD sets it to the active document's).</summary>
        public static Database WorkingDatabase { get; set; }
    }

    /// <summary>The drawing: objects by handle.</summary>
    public class Database : DisposableWrapper
    {
        private readonly Dictionary<long, DBObject> _objects = new Dictionary<long, DBObject>();
        private long _next = 1;
        public Database() { TransactionManager = new TransactionManager(); }
        public TransactionManager TransactionManager { get; }
        /// <summary>Adds an object to the drawing and gives it its id (the host's part).</summary>
        public ObjectId AddObject(DBObject o)
        {
            var id = new ObjectId(this, _next++); o.ObjectId = id; _objects[id.Handle] = o; return id;
        }
        internal DBObject Get(ObjectId id) => _objects.TryGetValue(id.Handle, out var o) ? o : throw new InvalidOperationException("eNullObjectId");
    }

    public class TransactionManager
    {
        internal TransactionManager() { }
        public OpenCloseTransaction StartOpenCloseTransaction() => new OpenCloseTransaction();
    }

    public class Transaction : DisposableWrapper
    {
        public virtual DBObject GetObject(ObjectId id, OpenMode mode) => id.GetObject(mode);
    }

    public class OpenCloseTransaction : Transaction
    {
        internal OpenCloseTransaction() { }
    }
}
