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
	}

	public enum VariantDataType
	{
		None,
		DisplayString,
		NamedConstant
	}

	public class VariantData
	{
		private readonly object value;
		private VariantData(object value) { this.value = value; }
		public static VariantData FromDisplayString(string value) => new VariantData(value);
		public static VariantData FromNamedConstant(NamedConstant value) => new VariantData(value);
		public VariantDataType DataType => value is NamedConstant ? VariantDataType.NamedConstant : value is string ? VariantDataType.DisplayString : VariantDataType.None;
		public string ToDisplayString() => value is NamedConstant c ? c.Name : Convert.ToString(value);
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
			foreach (var item in Selection.SelectMany(i => new[] { i }.Concat(i.Descendants)))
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
	}

	public class Model
	{
		public Model(ModelItem rootItem) { RootItem = rootItem; }
		public ModelItem RootItem { get; }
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
		/// <summary>Plays the host's idle loop once (the host raises Idle whenever its message queue is empty).</summary>
		public static void RaiseIdle() => Idle?.Invoke(null, EventArgs.Empty);
	}
}

namespace Autodesk.Navisworks.Api.DocumentParts
{
	public class DocumentModels : List<Model> { }
}
