// Stand-in for AutoCAD's drawing structure in Autodesk.AutoCAD.DatabaseServices (acdbmgd.dll): block table
// records, block references, layouts and plot settings, dictionaries, extended data (result buffers), viewports,
// fields and hyperlinks, MText fragments. AutoCAD is a host program and is not rebuilt; only the members that the
// AutoCAD add-ins' extraction processors call. The objects are plain holders: a test plays the host's part by filling
// them into the in-memory Database.
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class ObjectIdCollection : List<ObjectId>
    {
        public ObjectIdCollection() { }
        public ObjectIdCollection(ObjectId[] ids) : base(ids) { }
    }

    /// <summary>A block's records (model space, paper spaces, blocks): entity ids in drawing order.</summary>
    public class BlockTableRecord : SymbolTableRecord, IEnumerable<ObjectId>
    {
        public const string ModelSpace = "*Model_Space";
        public const string PaperSpace = "*Paper_Space";
        public List<ObjectId> Entities { get; } = new List<ObjectId>();
        public ObjectId LayoutId { get; set; }
        public bool IsLayout => !LayoutId.IsNull;
        public IEnumerator<ObjectId> GetEnumerator() => Entities.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class SymbolTableRecord : DBObject
    {
        public string Name { get; set; }
    }

    /// <summary>A symbol table: record ids by name.</summary>
    public class SymbolTable : DBObject, IEnumerable<ObjectId>
    {
        public Dictionary<string, ObjectId> Records { get; } = new Dictionary<string, ObjectId>(StringComparer.OrdinalIgnoreCase);
        public ObjectId this[string key] => Records.TryGetValue(key, out var id) ? id : throw new Autodesk.AutoCAD.Runtime.Exception(Autodesk.AutoCAD.Runtime.ErrorStatus.KeyNotFound);
        public bool Has(string key) => Records.ContainsKey(key);
        public IEnumerator<ObjectId> GetEnumerator() => Records.Values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class BlockTable : SymbolTable { }

    public class BlockReference : Entity
    {
        public ObjectId BlockTableRecord { get; set; }
        public string Name { get; set; }
        public Point3d Position { get; set; }
        public Matrix3d BlockTransform { get; set; } = Matrix3d.Identity;
    }

    public struct DBDictionaryEntry
    {
        public DBDictionaryEntry(string key, ObjectId value) { Key = key; Value = value; }
        public string Key { get; }
        public ObjectId Value { get; }
    }

    /// <summary>A named-object dictionary: object ids by key, in insertion order.</summary>
    public class DBDictionary : DBObject, IEnumerable<DBDictionaryEntry>
    {
        private readonly List<DBDictionaryEntry> _entries = new List<DBDictionaryEntry>();
        public void SetAt(string key, ObjectId id) { _entries.RemoveAll(e => string.Equals(e.Key, key, StringComparison.OrdinalIgnoreCase)); _entries.Add(new DBDictionaryEntry(key, id)); }
        public bool Contains(string key) => _entries.Exists(e => string.Equals(e.Key, key, StringComparison.OrdinalIgnoreCase));
        public ObjectId GetAt(string key) => _entries.Find(e => string.Equals(e.Key, key, StringComparison.OrdinalIgnoreCase)).Value;
        public int Count => _entries.Count;
        public IEnumerator<DBDictionaryEntry> GetEnumerator() => _entries.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public enum PlotRotation { Degrees000 = 0, Degrees090 = 1, Degrees180 = 2, Degrees270 = 3 }
    public enum PlotType { Display = 0, Extents = 1, Limits = 2, View = 3, Window = 4, Layout = 5 }
    public enum PlotPaperUnit { Inches = 0, Millimeters = 1, Pixels = 2 }
    public enum StdScaleType { ScaleToFit = 0 }

    public struct CustomScale
    {
        public CustomScale(double numerator, double denominator) { Numerator = numerator; Denominator = denominator; }
        public double Numerator { get; }
        public double Denominator { get; }
    }

    /// <summary>A page setup: what the plot dialog keeps for a layout.</summary>
    public class PlotSettings : DBObject
    {
        public PlotSettings(bool modelType) { ModelType = modelType; }
        public bool ModelType { get; set; }
        public string PlotSettingsName { get; set; }
        public string PlotConfigurationName { get; set; }
        public string CanonicalMediaName { get; set; }
        public Point2d PlotPaperSize { get; set; }
        public PlotRotation PlotRotation { get; set; }
        public PlotType PlotType { get; set; }
        public bool PlotCentered { get; set; }
        public Point2d PlotOrigin { get; set; }
        public bool UseStandardScale { get; set; }
        public StdScaleType StdScaleType { get; set; }
        public CustomScale CustomPrintScale { get; set; } = new CustomScale(1, 1);
        public PlotPaperUnit PlotPaperUnits { get; set; }
        public bool PlotPlotStyles { get; set; }
        public string CurrentStyleSheet { get; set; }
        public bool ShowPlotStyles { get; set; }
        public bool PlotHidden { get; set; }
        public bool DrawViewportsFirst { get; set; }
        public bool PrintLineweights { get; set; }
        public bool PlotTransparency { get; set; }
        public bool ScaleLineweights { get; set; }
        public bool PlotViewportBorders { get; set; }
        public Extents2d PlotWindowArea { get; set; }
        public string PlotViewName { get; set; }
        public Extents2d PlotPaperMargins { get; set; }
        public void CopyFrom(PlotSettings other)
        {
            if (other == null) throw new ArgumentNullException(nameof(other));
            var keepId = ObjectId; var keepModel = ModelType;
            foreach (var p in typeof(PlotSettings).GetProperties())
                if (p.CanWrite && p.DeclaringType == typeof(PlotSettings)) p.SetValue(this, p.GetValue(other));
            ObjectId = keepId; ModelType = keepModel;
        }
    }

    public class Layout : PlotSettings
    {
        public Layout() : base(false) { }
        public string LayoutName { get; set; }
        public int TabOrder { get; set; }
        public bool TabSelected { get; set; }
        public ObjectId BlockTableRecordId { get; set; }
        public ObjectIdCollection GetViewports() => new ObjectIdCollection(Viewports.ToArray());
        /// <summary>The viewport ids on this layout (the host's part: a test fills them).</summary>
        public List<ObjectId> Viewports { get; } = new List<ObjectId>();
    }

    /// <summary>The layouts of the working drawing and which one is current.</summary>
    public class LayoutManager
    {
        public static LayoutManager Current { get; } = new LayoutManager();
        public string CurrentLayout { get; set; } = "Model";
        public ObjectId GetLayoutId(string name)
        {
            var db = HostApplicationServices.WorkingDatabase;
            if (db == null || db.LayoutDictionaryId.IsNull) return ObjectId.Null;
            var dict = (DBDictionary)db.LayoutDictionaryId.GetObject(OpenMode.ForRead);
            return dict.Contains(name) ? dict.GetAt(name) : ObjectId.Null;
        }
    }

    public enum DxfCode { ExtendedDataRegAppName = 1001, ExtendedDataAsciiString = 1000, Text = 1, Start = 0, LayoutName = 410 }

    public struct TypedValue
    {
        public TypedValue(int typeCode, object value) { TypeCode = (short)typeCode; Value = value; }
        public short TypeCode { get; }
        public object Value { get; }
    }

    public class ResultBufferEnumerator : IEnumerator<TypedValue>
    {
        private readonly IEnumerator<TypedValue> _e;
        internal ResultBufferEnumerator(IEnumerator<TypedValue> e) { _e = e; }
        public TypedValue Current => _e.Current;
        object IEnumerator.Current => Current;
        public bool MoveNext() => _e.MoveNext();
        public void Reset() => _e.Reset();
        public void Dispose() => _e.Dispose();
    }

    /// <summary>A list of typed values (extended data).</summary>
    public class ResultBuffer : DisposableWrapper, IEnumerable<TypedValue>
    {
        private readonly List<TypedValue> _values = new List<TypedValue>();
        public ResultBuffer() { }
        public ResultBuffer(params TypedValue[] values) { _values.AddRange(values); }
        public void Add(TypedValue value) => _values.Add(value);
        public TypedValue[] AsArray() => _values.ToArray();
        public ResultBufferEnumerator GetEnumerator() => new ResultBufferEnumerator(_values.GetEnumerator());
        IEnumerator<TypedValue> IEnumerable<TypedValue>.GetEnumerator() => _values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _values.GetEnumerator();
    }

    public class Viewport : Entity
    {
        public int Number { get; set; }
        public Point3d CenterPoint { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public Point2d ViewCenter { get; set; }
        public double ViewHeight { get; set; }
        public Point3d ViewTarget { get; set; }
        public Vector3d ViewDirection { get; set; }
        public double TwistAngle { get; set; }
        public double CustomScale { get; set; } = 1.0;
        public bool On { get; set; } = true;
        public bool Visible { get; set; } = true;
    }

    public class HyperLink
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string SubLocation { get; set; }
        public int Flag { get; set; }
    }

    public class HyperLinkCollection : List<HyperLink> { }

    public class Field : DBObject
    {
        public Field() { }
        public Field(string code) { FieldCode = code; }
        public string FieldCode { get; set; }
        public HyperLink HyperLink { get; set; }
        public List<Field> Children { get; } = new List<Field>();
        public Field[] GetChildren() => Children.ToArray();
        public string Value { get; set; }
    }

    public enum MTextFragmentCallbackStatus { Terminate = 0, Continue = 1, Stop = Terminate }

    /// <summary>A piece of MText with one format (what ExplodeFragments hands the callback).</summary>
    public class MTextFragment
    {
        public string Text { get; set; }
        public Point3d Location { get; set; }
        public double CapsHeight { get; set; }
        public Point2d Extents { get; set; }
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public bool Underlined { get; set; }
        public bool Overlined { get; set; }
        public string TrueTypeFont { get; set; }
        public string ShxFont { get; set; }
        public string BigFont { get; set; }
        public double WidthFactor { get; set; } = 1.0;
        public double ObliqueAngle { get; set; }
        public Vector3d Direction { get; set; } = new Vector3d(1, 0, 0);
    }

    public delegate MTextFragmentCallbackStatus MTextFragmentCallback(MTextFragment fragment, object userData);
}

namespace Autodesk.AutoCAD.DatabaseServices.Filters
{
    public class SpatialFilter : Autodesk.AutoCAD.DatabaseServices.DBObject { }
}

namespace Autodesk.AutoCAD.PlottingServices
{
    public class DsdEntry
    {
        public string Layout { get; set; }
        public string DwgName { get; set; }
        public string Title { get; set; }
        public string NpsSourceDwg { get; set; }
        public string Nps { get; set; }
    }

    public class DsdEntryCollection : List<DsdEntry> { }

    /// <summary>A DSD (drawing set description) file's sheets; reading a file needs AutoCAD.</summary>
    public class DsdData : IDisposable
    {
        private DsdEntryCollection _entries = new DsdEntryCollection();
        public void ReadDsd(string path)
        {
            if (!System.IO.File.Exists(path)) throw new System.IO.FileNotFoundException(path);
            throw new NotSupportedException("reading a DSD file needs AutoCAD");
        }
        public DsdEntryCollection GetDsdEntryCollection() => _entries;
        public bool IsSheetSet { get; set; }
        public string SheetSetName { get; set; }
        public void SetDsdEntryCollection(DsdEntryCollection entries) { _entries = entries; }
        public void Dispose() { }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    /// <summary>accoremgd's Application: the same documents and system variables as acmgd's.</summary>
    public static class Application
    {
        public static Autodesk.AutoCAD.ApplicationServices.DocumentCollection DocumentManager => Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager;
        public static object GetSystemVariable(string name) => Autodesk.AutoCAD.ApplicationServices.Application.GetSystemVariable(name);
        public static void SetSystemVariable(string name, object value) => Autodesk.AutoCAD.ApplicationServices.Application.SetSystemVariable(name, value);
        public static System.Version Version => Autodesk.AutoCAD.ApplicationServices.Application.Version;
        public static Autodesk.AutoCAD.Windows.Window MainWindow => Autodesk.AutoCAD.ApplicationServices.Application.MainWindow;
        public static Autodesk.AutoCAD.ApplicationServices.UserConfigurationManager UserConfigurationManager => Autodesk.AutoCAD.ApplicationServices.Application.UserConfigurationManager;
    }
}
