// Stand-in for Autodesk Navisworks' .NET API (namespace Autodesk.Navisworks.Api): the model tree,
// its properties, searches and grids as the host hands them to an add-in. Only the members the
// project's add-ins call; the host program (Navisworks) is not on this machine, so a test builds
// the model tree itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Navisworks.Api
{
	public class Point3D
	{
		public Point3D(double x, double y, double z) { X = x; Y = y; Z = z; }
		public double X { get; }
		public double Y { get; }
		public double Z { get; }
	}

	public class BoundingBox3D
	{
		public BoundingBox3D(Point3D min, Point3D max) { Min = min; Max = max; }
		public Point3D Min { get; }
		public Point3D Max { get; }
		public Point3D Center => new Point3D((Min.X + Max.X) / 2, (Min.Y + Max.Y) / 2, (Min.Z + Max.Z) / 2);
	}

	public class NamedConstant
	{
		public NamedConstant(string name) { Name = name; }
		public string Name { get; }
		public override string ToString() => Name;
	}

	public enum VariantDataType
	{
		None,
		DisplayString,
		NamedConstant,
		Boolean,
		DateTime,
		Double,
		DoubleAngle,
		DoubleArea,
		DoubleLength,
		DoubleVolume,
		IdentifierString,
		Int32,
		Point3D
	}

	public class VariantData
	{
		private readonly object value;
		private readonly VariantDataType dataType;
		private VariantData(object value)
			: this(value, value is NamedConstant ? VariantDataType.NamedConstant : value is string ? VariantDataType.DisplayString : VariantDataType.None) { }
		private VariantData(object value, VariantDataType dataType) { this.value = value; this.dataType = dataType; }
		public static VariantData FromDisplayString(string value) => new VariantData(value);
		public static VariantData FromNamedConstant(NamedConstant value) => new VariantData(value);
		/// <summary>A length in the model's units.</summary>
		public static VariantData FromDoubleLength(double value) => new VariantData(value, VariantDataType.DoubleLength);
		public VariantDataType DataType => dataType;
		public string ToDisplayString() => value is NamedConstant c ? c.Name : Convert.ToString(value);
		public bool ToBoolean() => Convert.ToBoolean(value);
		public DateTime ToDateTime() => Convert.ToDateTime(value);
		public double ToDouble() => Convert.ToDouble(value);
		public double ToDoubleAngle() => Convert.ToDouble(value);
		public double ToDoubleArea() => Convert.ToDouble(value);
		public double ToDoubleLength() => Convert.ToDouble(value);
		public double ToDoubleVolume() => Convert.ToDouble(value);
		public string ToIdentifierString() => Convert.ToString(value);
		public int ToInt32() => Convert.ToInt32(value);
		public NamedConstant ToNamedConstant() => value as NamedConstant;
		/// <summary>As the host writes a value: its data type, a colon, then the value.</summary>
		public override string ToString() => DataType + ":" + ToDisplayString();
	}

	public class DataProperty
	{
		public DataProperty(string name, string displayName, VariantData value) { Name = name; DisplayName = displayName; Value = value; }
		public string Name { get; }
		public string DisplayName { get; }
		public VariantData Value { get; }
	}

	public class PropertyCategory
	{
		public PropertyCategory(string name, string displayName) { Name = name; DisplayName = displayName; }
		public string Name { get; }
		public string DisplayName { get; }
		public List<DataProperty> Properties { get; } = new List<DataProperty>();
	}

	public class PropertyCategoryCollection : List<PropertyCategory>
	{
		public PropertyCategory FindCategoryByName(string categoryName) => this.FirstOrDefault(c => c.Name == categoryName);

		public DataProperty FindPropertyByDisplayName(string categoryDisplayName, string propertyDisplayName) =>
			this.Where(c => c.DisplayName == categoryDisplayName).SelectMany(c => c.Properties)
				.FirstOrDefault(p => p.DisplayName == propertyDisplayName);

		public DataProperty FindPropertyByName(string categoryName, string propertyName) =>
			this.Where(c => c.Name == categoryName).SelectMany(c => c.Properties)
				.FirstOrDefault(p => p.Name == propertyName);
	}

	public static class PropertyCategoryNames
	{
		public const string Item = "LcOaNode";
	}

	public static class DataPropertyNames
	{
		public const string ItemIcon = "LcOaNodeIcon";
		public const string ItemType = "LcOaSceneBaseClassUserName";
		public const string ItemName = "LcOaSceneBaseUserName";
		public const string ItemCreator = "LcOaNodeCreator";
	}

	/// <summary>
	/// A colour as the host gives it: red, green and blue from 0 to 1. Only its members are called, so
	/// the stand-in names it apart from System.Drawing.Color, which the add-ins' files import as well.
	/// </summary>
	public class ModelColor
	{
		public ModelColor(double r, double g, double b) { R = r; G = g; B = b; }
		public double R { get; }
		public double G { get; }
		public double B { get; }
	}

	/// <summary>The geometry of an item: its colour and transparency as shown.</summary>
	public class ModelGeometry
	{
		public ModelColor ActiveColor { get; set; }
		public double ActiveTransparency { get; set; }
	}

	/// <summary>Items below an item, in order; First is the first one or null.</summary>
	public class ModelItemEnumerableCollection : IEnumerable<ModelItem>
	{
		private readonly IEnumerable<ModelItem> items;
		public ModelItemEnumerableCollection(IEnumerable<ModelItem> items) { this.items = items; }
		public ModelItem First => items.FirstOrDefault();
		public IEnumerator<ModelItem> GetEnumerator() => items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
	}

	public class ModelItem
	{
		public string DisplayName { get; set; }
		public string ClassDisplayName { get; set; }
		public string ClassName { get; set; }
		public ModelGeometry Geometry { get; set; }
		public bool HasModel { get; set; }
		public bool IsLayer { get; set; }
		public Guid InstanceGuid { get; set; } = Guid.NewGuid();
		public ModelItem Parent { get; private set; }
		public BoundingBox3D Box { get; set; }
		public PropertyCategoryCollection PropertyCategories { get; } = new PropertyCategoryCollection();
		private readonly List<ModelItem> children = new List<ModelItem>();
		public ModelItemEnumerableCollection Children => new ModelItemEnumerableCollection(children);
		public ModelItemEnumerableCollection Descendants => new ModelItemEnumerableCollection(children.SelectMany(c => new[] { c }.Concat(c.Descendants)));
		/// <summary>The items that share this item's geometry; the stand-in's model shares none, so only itself.</summary>
		public ModelItemEnumerableCollection Instances => new ModelItemEnumerableCollection(new[] { this });
		/// <summary>The items above this one, nearest first.</summary>
		public ModelItemEnumerableCollection Ancestors
		{
			get
			{
				var ancestors = new List<ModelItem>();
				for (var parent = Parent; parent != null; parent = parent.Parent)
					ancestors.Add(parent);
				return new ModelItemEnumerableCollection(ancestors);
			}
		}
		/// <summary>Where the item is placed in the model (the stand-in's model places every item as it is).</summary>
		public Transform3D Transform { get; set; } = new Transform3D();
		public void AddChild(ModelItem child) { child.Parent = this; children.Add(child); }
		public BoundingBox3D BoundingBox() => Box;
		public bool IsSameInstance(ModelItem other) => other != null && other.InstanceGuid == InstanceGuid;
	}

	/// <summary>A .NET object over one of the host's native objects.</summary>
	public class NativeHandle
	{
	}

	public class ModelItemCollection : NativeHandle, IEnumerable<ModelItem>
	{
		private readonly List<ModelItem> items = new List<ModelItem>();
		public int Count => items.Count;
		public ModelItem this[int index] => items[index];
		public ModelItem First => items.FirstOrDefault();
		public IEnumerable<ModelItem> DescendantsAndSelf => items.SelectMany(i => new[] { i }.Concat(i.Descendants));
		public void Add(ModelItem item) => items.Add(item);
		public void AddRange(IEnumerable<ModelItem> range) => items.AddRange(range);
		public void Clear() => items.Clear();
		public void CopyFrom(IEnumerable<ModelItem> range) { items.Clear(); items.AddRange(range); }
		/// <summary>Set by SelectAll: a search then starts from every model of the document it searches.</summary>
		internal bool IsSelectAll { get; private set; }
		public void SelectAll() { items.Clear(); IsSelectAll = true; }
		/// <summary>The box around every item's box; null when no item has one.</summary>
		public BoundingBox3D BoundingBox()
		{
			var boxes = items.Select(i => i.BoundingBox()).Where(b => b != null).ToList();
			if (boxes.Count == 0)
				return null;
			return new BoundingBox3D(
				new Point3D(boxes.Min(b => b.Min.X), boxes.Min(b => b.Min.Y), boxes.Min(b => b.Min.Z)),
				new Point3D(boxes.Max(b => b.Max.X), boxes.Max(b => b.Max.Y), boxes.Max(b => b.Max.Z)));
		}
		public IEnumerator<ModelItem> GetEnumerator() => items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
	}

	/// <summary>A condition on one property: it is there, and (optionally) its value passes a test.</summary>
	public class SearchCondition
	{
		private readonly Func<ModelItem, DataProperty> find;
		private readonly Func<string, StringComparison, bool> test;
		private readonly bool ignoreCase;

		private SearchCondition(Func<ModelItem, DataProperty> find, Func<string, StringComparison, bool> test, bool ignoreCase)
		{ this.find = find; this.test = test; this.ignoreCase = ignoreCase; }

		public static SearchCondition HasPropertyByName(string category, string property) =>
			new SearchCondition(i => i.PropertyCategories.FindPropertyByName(category, property), null, false);

		public static SearchCondition HasPropertyByDisplayName(string category, string property) =>
			new SearchCondition(i => i.PropertyCategories.FindPropertyByDisplayName(category, property), null, false);

		public SearchCondition EqualValue(VariantData value) =>
			new SearchCondition(find, (s, c) => string.Equals(s, value.ToDisplayString(), c), ignoreCase);

		public SearchCondition DisplayStringContains(string value) =>
			new SearchCondition(find, (s, c) => s != null && s.IndexOf(value, c) >= 0, ignoreCase);

		public SearchCondition IgnoreStringValueCase() => new SearchCondition(find, test, true);

		internal bool Matches(ModelItem item)
		{
			var p = find(item);
			return p != null && (test == null || test(p.Value.ToDisplayString(),
				ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal));
		}
	}

	/// <summary>Conditions added one by one all hold; each group added with AddGroup is one alternative.</summary>
	public class SearchConditionCollection
	{
		internal readonly List<List<SearchCondition>> Groups = new List<List<SearchCondition>> { new List<SearchCondition>() };
		public void Add(SearchCondition condition) => Groups[Groups.Count - 1].Add(condition);
		public void AddGroup(IEnumerable<SearchCondition> group) => Groups.Add(group.ToList());
	}

	public class Search
	{
		public ModelItemCollection Selection { get; } = new ModelItemCollection();
		public SearchConditionCollection SearchConditions { get; } = new SearchConditionCollection();

		/// <summary>The selected items and all below them that meet every plain condition and one group (if any).</summary>
		public ModelItemCollection FindAll(Document document, bool searchHidden)
		{
			var plain = SearchConditions.Groups[0];
			var groups = SearchConditions.Groups.Skip(1).Where(g => g.Count > 0).ToList();
			var found = new ModelItemCollection();
			var from = Selection.IsSelectAll ? document.Models.Select(m => m.RootItem) : Selection;
			foreach (var item in from.SelectMany(i => new[] { i }.Concat(i.Descendants)))
				if (plain.All(c => c.Matches(item)) && (groups.Count == 0 || groups.Any(g => g.All(c => c.Matches(item)))))
					found.Add(item);
			return found;
		}
	}

	public class GridLevel
	{
		public GridLevel(string displayName, double elevation) { DisplayName = displayName; Elevation = elevation; }
		public string DisplayName { get; }
		public double Elevation { get; }
	}

	public class GridIntersection
	{
		public GridIntersection(GridLevel level) { Level = level; }
		public GridLevel Level { get; }
	}

	public class GridSystem
	{
		public List<GridLevel> Levels { get; } = new List<GridLevel>();

		/// <summary>The level whose elevation is the highest one at or below the point (else the lowest level).</summary>
		public GridIntersection ClosestIntersection(Point3D point)
		{
			var ordered = Levels.OrderBy(l => l.Elevation).ToList();
			var level = ordered.LastOrDefault(l => l.Elevation <= point.Z) ?? ordered.FirstOrDefault();
			return new GridIntersection(level);
		}
	}

	public class DocumentGrids
	{
		public GridSystem ActiveSystem { get; set; }
		public List<GridSystem> Systems { get; } = new List<GridSystem>();
	}

	public enum Units
	{
		Meters,
		Centimeters,
		Millimeters,
		Feet,
		Inches,
		Yards
	}

	public class Model
	{
		public Model(ModelItem rootItem) { RootItem = rootItem; }
		public ModelItem RootItem { get; }
		public Units Units { get; set; } = Units.Feet;
		/// <summary>Where the model is placed in the document.</summary>
		public Transform3D Transform { get; set; } = new Transform3D();
	}

	public class Vector3D
	{
		public Vector3D(double x, double y, double z) { X = x; Y = y; Z = z; }
		public double X { get; }
		public double Y { get; }
		public double Z { get; }
		public override string ToString() => "(" + X + ", " + Y + ", " + Z + ")";
	}

	public class UnitVector3D
	{
		public UnitVector3D(double x, double y, double z) { X = x; Y = y; Z = z; }
		public double X { get; }
		public double Y { get; }
		public double Z { get; }
	}

	public class AxisAndAngleResult
	{
		public AxisAndAngleResult(UnitVector3D axis, double angle) { Axis = axis; Angle = angle; }
		public UnitVector3D Axis { get; }
		public double Angle { get; }
	}

	/// <summary>A rotation by an angle (radians) about an axis.</summary>
	public class Rotation3D
	{
		private readonly AxisAndAngleResult axisAndAngle;
		public Rotation3D(UnitVector3D axis, double angle) { axisAndAngle = new AxisAndAngleResult(axis, angle); }
		public AxisAndAngleResult ToAxisAndAngle() => axisAndAngle;
	}

	/// <summary>A 3x3 matrix, written row by row as the host writes it: "(a, b, c)", a line each.</summary>
	public class Matrix3
	{
		private readonly double[,] values;
		public Matrix3(double[,] values) { this.values = values; }
		public override string ToString() =>
			string.Join("\n", Enumerable.Range(0, 3).Select(r => "(" + values[r, 0] + ", " + values[r, 1] + ", " + values[r, 2] + ")"));
	}

	/// <summary>A transform's parts: its rotation and its translation.</summary>
	public class Factor3D
	{
		public Factor3D(Rotation3D rotation, Vector3D translation) { Rotation = rotation; Translation = translation; }
		public Rotation3D Rotation { get; }
		public Vector3D Translation { get; }
	}

	/// <summary>A rotation about an axis followed by a translation; new Transform3D() leaves everything in place.</summary>
	public class Transform3D
	{
		private readonly Rotation3D rotation;
		public Transform3D() : this(new Rotation3D(new UnitVector3D(0, 0, 1), 0), new Vector3D(0, 0, 0)) { }
		public Transform3D(Rotation3D rotation, Vector3D translation) { this.rotation = rotation; Translation = translation; }
		public Vector3D Translation { get; }
		/// <summary>The rotation as a matrix (Rodrigues' formula).</summary>
		public Matrix3 Linear
		{
			get
			{
				var aa = rotation.ToAxisAndAngle();
				double x = aa.Axis.X, y = aa.Axis.Y, z = aa.Axis.Z, c = Math.Cos(aa.Angle), s = Math.Sin(aa.Angle), t = 1 - c;
				return new Matrix3(new[,]
				{
					{ t * x * x + c, t * x * y - s * z, t * x * z + s * y },
					{ t * x * y + s * z, t * y * y + c, t * y * z - s * x },
					{ t * x * z - s * y, t * y * z + s * x, t * z * z + c }
				});
			}
		}
		public Factor3D Factor() => new Factor3D(rotation, Translation);
	}

	/// <summary>What the user has selected in the host's model.</summary>
	public class Selection
	{
		public ModelItemCollection SelectedItems { get; } = new ModelItemCollection();
		public bool IsEmpty => SelectedItems.Count == 0;
	}

	public class Document
	{
		public Selection CurrentSelection { get; } = new Selection();
		public DocumentParts.DocumentModels Models { get; } = new DocumentParts.DocumentModels();
		public DocumentGrids Grids { get; } = new DocumentGrids();
		public string FileName { get; set; }
		public string Title { get; set; }
	}

	public static class Application
	{
		public static Document ActiveDocument { get; set; }
		public static Document MainDocument => ActiveDocument;
		public static event EventHandler Idle;
		public static ApplicationParts.ApplicationGui Gui { get; } = new ApplicationParts.ApplicationGui();
		public static ApplicationParts.ApplicationPlugins Plugins { get; } = new ApplicationParts.ApplicationPlugins();
		/// <summary>Plays the host's idle loop once (the host raises Idle whenever its message queue is empty).</summary>
		public static void RaiseIdle() => Idle?.Invoke(null, EventArgs.Empty);
	}
}

namespace Autodesk.Navisworks.Api.DocumentParts
{
	public class DocumentModels : List<Model>
	{
		/// <summary>Shows every hidden item again (the stand-in's model hides none).</summary>
		public void ResetAllHidden() { }
	}
}

namespace Autodesk.Navisworks.Api.ApplicationParts
{
	/// <summary>The host's windows: its main window (a test sets it; the host is not here).</summary>
	public class ApplicationGui
	{
		public System.Windows.Forms.IWin32Window MainWindow { get; set; }
	}

	/// <summary>The plug-ins the host has found.</summary>
	public class ApplicationPlugins
	{
		public List<Plugins.PluginRecord> PluginRecords { get; } = new List<Plugins.PluginRecord>();
	}
}
