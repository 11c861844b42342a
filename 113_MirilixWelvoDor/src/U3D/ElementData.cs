/*
 * Turns Revit element geometry into U3D scene data: solids, meshes and polylines become
 * Revit3DObject trees, and Insert3DObject writes those trees into a U3DFile as nodes, line-set or
 * mesh resources, shared materials and shaders. A solid is exported whole or split into one child
 * per face color, depending on CreationStrategy, and geometry instances are walked recursively.
 * Top-level objects get one type node per "Name - Category" key, with each instance node parented
 * under it and carrying XML property metadata built from Revit parameters. The material cache,
 * name counters, type-node map, shader-index map and pending metadata string live on the instance
 * and persist across calls, so names stay unique and shaders are shared only within one instance.
 * ActiveView must be set before meshes or polylines are inserted, because its section box is read
 * for clipping.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.BooleanOps;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;
using System.Runtime.CompilerServices;

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace Mirilix.WelvoDor.U3D
{
    /// <summary>
    ///     Holds information about an element in Revit.
    /// </summary>
    public partial class ElementData
    {
        /// <summary>
        /// AddTypeNode uses this as the node name when the type key is empty.
        /// </summary>
        private const string EMPTY_NAME = " ";
        /// <summary>
        /// Set only through ActiveView. Its section box is read on every mesh and polyline
        /// insertion, so it must be assigned before Insert3DObject reaches them.
        /// </summary>
        private View3D _activeView;

        /// <summary>
        /// When false, GenerateMetadata leaves the pending metadata empty, so no node receives
        /// properties.
        /// </summary>
        private bool _exportProperties = true;
        /// <summary>
        /// Cache from material element id integer to Material. GetMaterial(ElementId) fills it on
        /// the first lookup and reuses it afterwards. An id missing from it yields null, because
        /// the Hashtable indexer returns null for unknown keys.
        /// </summary>
        private Hashtable _materialMap;

        /// <summary>
        /// Per-name use counters that GetName and AddTypeNode share. Each repeat of a name gets a
        /// numeric suffix, so type nodes and instance nodes draw from the same counters.
        /// </summary>
        private Dictionary<string, int> _namesList = new Dictionary<string, int>();

        /// <summary>
        /// Maps a "red-green-blue-opacity" string to a shader index. Objects with equal color and
        /// opacity then reuse one material and shader resource instead of adding new ones.
        /// </summary>
        private Dictionary<string, int> _matterialDescription = new Dictionary<string, int>();
        /// <summary>
        /// Keyed by "Name - Category". The value pairs the unique node name with the type node that
        /// every instance of that key is parented under.
        /// </summary>
        private Dictionary<string, KeyValuePair<string, U3DBlockModelNode>> _typeNodes  = new Dictionary<string, KeyValuePair<string, U3DBlockModelNode>>();

        /// <summary>
        /// Pending XML written by GenerateMetadata and consumed, then set to null, by the next node
        /// that takes it. Generating again before it is consumed overwrites it, so the order of
        /// generate and consume calls matters.
        /// </summary>
        private string _metadata;
        /// <summary>
        /// Gates section-box clipping of meshes and polylines.
        /// </summary>
        private bool _useSectionBox = true;
        public Document CurrentDocument = null;
        public UIDocument ExportedDocument = null;

        /// <summary>
        /// Default strategy: a solid's faces are grouped by color, giving one object, or one child
        /// per color group.
        /// </summary>
        private  ObjectCreationStrategy _creationStrategy = ObjectCreationStrategy.SplitObjectOnMaterial;

        /// <summary>
        /// Hand-off slot: when ProcessParts runs with hasParent it stores the built object here
        /// instead of inserting it, and Add3DObject attaches it to the parent.
        /// </summary>
        private Revit3DObject _newObject = null;
        public ThreeDSettings TdSettings;
        /// <summary>
        /// Incremented once per mesh or line-set resource written. AttachShaderModifier uses it to
        /// name materials.
        /// </summary>
        private int _objCount = 0;

        /// <summary>
        ///     Initializes a new instance of the ElementData class.
        /// </summary>
        public ElementData()
        {
            // Every list starts empty and the transform starts as identity, so inserted geometry
            // is placed unchanged until DataTransform is assigned.
            Vertices = new List<BBVector3>();
            Indices = new List<int>();
            Normals = new List<XYZ>();
            Faces = new List<U3DBaseFace>();
            DataTransform = Transform.Identity;
            PartColor = new List<Color>();
            PartTransparency = new List<double>();
            PartMaterial = new List<Material>();
            PartFace = new List<IList<Face>>();
            FaceMesh = new List<Face>();
        }

        /// <summary>
        /// Gets or sets the element id.
        /// </summary>
        /// <value>The element id.</value>
        public int Id { get; set; }

        /// <summary>
        ///     Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }

        /// <summary>
        ///     Gets or sets the data transform.
        /// </summary>
        /// <value>The data transform.</value>
        public Transform DataTransform { get; set; }

        /// <summary>
        /// Gets or sets the id of the parent.
        /// </summary>
        /// <value>The parent id.</value>
        public int ParentId { get; set; }

        /// <summary>
        ///     Gets or sets the name of the category.
        /// </summary>
        /// <value>The name of the category.</value>
        public string CategoryName { get; set; }

        /// <summary>
        /// Gets or sets the metadata.
        /// </summary>
        /// <value>The metadata.</value>
        public string Metadata { get; set; }

        /// <summary>
        /// Gets or sets the id of the unique.
        /// </summary>
        /// <value>The unique id.</value>
        public string UniqueId { get; set; }

        /// <summary>
        /// Gets or sets the id of the parent unique.
        /// </summary>
        /// <value>The parent unique id.</value>
        public string ParentUniqueId { get; set; }

        /// <summary>
        ///     Gets or sets the faces.
        /// </summary>
        /// <value> The faces. </value>
        public List<U3DBaseFace> Faces { get; set; }

        /// <summary>
        ///     Gets or sets the vertices.
        /// </summary>
        /// <value> The vertices. </value>
        public List<BBVector3> Vertices { get; set; }

        /// <summary>
        ///     Gets or sets the indices.
        /// </summary>
        /// <value> The indices. </value>
        public List<int> Indices { get; set; }

        /// <summary>
        ///     Gets or sets the normals.
        /// </summary>
        /// <value> The normals. </value>
        public List<XYZ> Normals { get; set; }

        /// <summary>
        ///     Gets or sets the object color.
        /// </summary>
        /// <value> The color of the object. </value>
        public List<Color> PartColor { get; set; }

        /// <summary>
        ///     Gets or sets the object transparency.
        /// </summary>
        /// <value> The object transparency. </value>
        public List<double> PartTransparency { get; set; }

        /// <summary>
        ///     Gets or sets the object material.
        /// </summary>
        /// <value> The object material. </value>
        public List<Material> PartMaterial { get; set; }

        /// <summary>
        ///     Gets or sets the faces.
        /// </summary>
        /// <value> The faces. </value>
        public List<IList<Face>> PartFace { get; set; }

        /// <summary>
        ///     Gets or sets the faces for mesh.
        /// </summary>
        /// <value> The faces. </value>
        public IList<Face> FaceMesh { get; set; }

        /// <summary>
        ///     Gets or sets the element.
        /// </summary>
        /// <value> The element. </value>
        public Element Element { get; set; }

        /// <summary>
        /// When true, geometry is clipped against the section box even if the box's transform is
        /// identity.
        /// </summary>
        public bool ProcessingLinkedFiles { get; set; }

        /// <summary>
        /// ProcessParts acts only on OneObject and SplitObjectOnMaterial. For any other value it
        /// returns false and creates nothing.
        /// </summary>
        public ObjectCreationStrategy CreationStrategy
        {
            get { return _creationStrategy; }
            set { _creationStrategy = value; }
        }

        public Revit3DCategorySet CategorySet { get; set; }

        /// <summary>
        /// Exposes the resource counter so it can be read or carried over between instances.
        /// </summary>
        public int ObjectCount
        {
            get { return _objCount; }
            set { _objCount = value; }
        }

        /// <summary>
        /// A null assignment is replaced by an empty dictionary, so the field stays usable.
        /// Assigning one dictionary to several instances lets them share shader indexes.
        /// </summary>
        public Dictionary<string, int> MatterialDescription
        {
            get { return _matterialDescription; }
            set { _matterialDescription = value ?? new Dictionary<string, int>(); }
        }

        /// <summary>
        /// A null assignment becomes an empty dictionary. Sharing one map across instances makes
        /// them reuse type nodes by "Name - Category".
        /// </summary>
        public Dictionary<string, KeyValuePair<string, U3DBlockModelNode>> TypeNodes
        {
            get { return _typeNodes; }
            set { _typeNodes = value ?? new Dictionary<string, KeyValuePair<string, U3DBlockModelNode>>(); }
        }

        /// <summary>
        /// Write-only. The view is read internally for its section box.
        /// </summary>
        public View3D ActiveView
        {
            set { _activeView = value; }
        }

        /// <summary>
        /// A null assignment becomes an empty dictionary. Sharing the map keeps suffixes unique
        /// across instances.
        /// </summary>
        public Dictionary<string, int> NamesList
        {
            get { return _namesList; }
            set { _namesList = value ?? new Dictionary<string, int>(); }
        }

        /// <summary>
        ///     Processes the faces.
        /// </summary>
        public void ProcessFaces()
        {
            // Reads Indices as consecutive triples and appends one triangular face per triple to
            // Faces. All three corners of triangle i use normal index i, so Normals is indexed per
            // triangle, not per vertex.
            var totalIndices = 0;

            if (Indices != null)
            {
                // Integer division drops a trailing partial triple. For example, 7 indices give 2
                // faces and the last index is ignored. A null list gives no faces.
                totalIndices = Indices.Count()/3;
            }

            var count = 0;
            for (var i = 0; i < totalIndices; ++i)
            {
                var faceInfoCorners = new U3DBaseCornerInfo[3];
                faceInfoCorners[0] = new U3DBaseCornerInfo
                {
                    PositionIndex = (uint) Indices[count],
                    NormalIndex = (uint) i,
                    TextureCoordIndex = new uint[] {},
                };
                faceInfoCorners[1] = new U3DBaseCornerInfo
                {
                    PositionIndex = (uint) Indices[count + 1],
                    NormalIndex = (uint) i,
                    TextureCoordIndex = new uint[] {},
                };
                faceInfoCorners[2] = new U3DBaseCornerInfo
                {
                    PositionIndex = (uint) Indices[count + 2],
                    NormalIndex = (uint) i,
                    TextureCoordIndex = new uint[] {},
                };
                var face = new U3DBaseFace(0, faceInfoCorners);
                Faces.Add(face);

                // Moves to the first index of the next triple: 0, 3, 6, …
                count += 3;
            }
        }

        /// <summary>
        /// Non-solid geometry yields null. A parent wrapper named after the element is created only
        /// when a parent geometry object is given and no parent Revit3DObject exists yet.
        /// </summary>
        protected internal Revit3DObject Add3DObject(Element element, GeometryObject geoObject, U3DFile u3D,
            GeometryObject parentGeoObject, Revit3DObject parentObject)
        {
            var solid = geoObject as Solid;
            if (solid == null)
            {
                return null;
            }

            var categoryName = Revit3DModel.GenericCategory;
            if (element.Category != null) categoryName = element.Category.Name;
            var elementName = element.Name;
            var fullName = elementName;
            if (parentObject == null && parentGeoObject != null)
            {
                parentObject = new Revit3DObject(fullName, categoryName, element);
            }

            // Cleared so an object left over from an earlier call is not attached to this parent.
            _newObject = null;
            // With hasParent set, split mode does not insert the object. It leaves it in
            // _newObject and returns false, so true comes back only from the OneObject path, which
            // has already inserted the whole solid.
            var hasChildren = ProcessParts(element, geoObject, u3D, hasParent: true);

            // The solid was exported as a standalone object, so the parent gains no child.
            if (hasChildren) return parentObject;

            // _newObject stays null when the solid had no faces or its single color group gave no
            // meshes; then nothing is attached.
            if (parentObject != null && _newObject != null)
            {
                parentObject.Children.Add(_newObject);
                _newObject.Parent = parentObject;
            }

            // May be null when neither a parent object nor a parent geometry object was given.
            return parentObject;
        }

        /// <summary>
        /// Returns true only after the object has been built and, when u3D is set, inserted as a
        /// top-level object. It returns false for non-solids, for empty results, when hasParent
        /// hands the object back through _newObject, and for an unhandled strategy.
        /// </summary>
        protected internal bool ProcessParts(Element element, GeometryObject geoObject, U3DFile u3D,
            bool hasParent = false)
        {
            var solid = geoObject as Solid;
            if (solid == null)
            {
                return false;
            }

            var elementName = element.Name;
            var fullName = elementName;
            var categoryName = Revit3DModel.GenericCategory;

            if (element.Category != null)
                categoryName = element.Category.Name;

            // The whole solid becomes one object colored from its first face that has a material.
            if (CreationStrategy == ObjectCreationStrategy.OneObject)
            {
                CreateCompleteObject(element, u3D, fullName, categoryName, solid);

                return true;
            }
            if (CreationStrategy == ObjectCreationStrategy.SplitObjectOnMaterial)
            {
                // Keys are color strings, so faces of different materials with identical colors
                // share one group.
                var facePool = new Dictionary<string, List<Face>>();
                GroupFaces(element, solid, facePool);

                var totalFaces = facePool.Keys.Count;
                // No faces, for example an empty solid, means nothing is created.
                if (totalFaces == 0)
                    return false;

                var newObject = new Revit3DObject(fullName, categoryName, element);
                Color objColor = null;
                var transparency = 0;

                // Color order for MEP curves: the view's projection line color override when
                // valid, then the color and transparency of the system type's material, then the
                // system type's line color. Overrides come from ExportedDocument's active view,
                // which need not be the view stored in _activeView.
                if (element is MEPCurve)
                {
                    var mepCurve = element as MEPCurve;
                    var elementOverrides = ExportedDocument.ActiveView.GetElementOverrides(element.Id);
                    if (elementOverrides.ProjectionLineColor.IsValid)
                        objColor = elementOverrides.ProjectionLineColor;
                    else if (mepCurve.MEPSystem != null)
                    {
                        // The system type is found through the owner of the system's connector
                        // manager.
                        var mepTypeId = mepCurve.MEPSystem.ConnectorManager.Owner.GetTypeId();
                        var mepSystemType = ExportedDocument.Document.GetElement(mepTypeId) as MEPSystemType;
                        if (mepSystemType != null)
                        {
                            var material = GetMaterial(mepSystemType.MaterialId);
                            if (material != null)
                            {
                                var colorTransparencyPair = GetElementColorAndTransparency(element, material);
                                objColor = colorTransparencyPair.Item1;
                                transparency = colorTransparencyPair.Item2;
                            }
                            else
                            {
                                if (mepSystemType.LineColor.IsValid)
                                    objColor = mepSystemType.LineColor;
                            }
                        }
                    }
                }

                // One color group puts its meshes directly on newObject. Several groups give one
                // child per group, and newObject only holds the children.
                if (totalFaces == 1)  // single part
                {
                    if (!CreateSingleObject(element, facePool, newObject))
                        return false;
                }
                else if (totalFaces > 1)  // Multiple Parts
                {
                    CreateObjectWithChildren(element, facePool, categoryName, newObject);
                }

                // Applied after CreateSingleObject, so an MEP color replaces the material color
                // set there.
                if (objColor != null)
                    newObject.ObjectColor = objColor;

                // Zero is treated as "not set" and leaves any transparency from the material in
                // place.
                if (transparency != 0)
                    newObject.Transparency = transparency;

                // The caller, Add3DObject, attaches the object to its own parent, so it is not
                // inserted here.
                if (hasParent)
                {
                    _newObject = newObject;
                    return false;
                }
                // With no file, the object is built but not written, and true is still returned.
                if (u3D != null)
                    Insert3DObject(u3D, newObject, null);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Splits the solid's faces into groups keyed by material color, as "red-blue-green" text.
        /// A face with painted regions is replaced by its regions, each grouped by its own
        /// material, so one wall face painted in two colors lands in two groups. A face without a
        /// resolvable material goes under the empty-string key.
        /// </summary>
        private void GroupFaces(Element element, Solid solid, Dictionary<string, List<Face>> facePool)
        {
            foreach (Face face in solid.Faces)
            {
                var face3D = face.GetRegions();
                if (face3D != null && face3D.Count > 0)
                {
                    foreach (var p in face3D)
                    {
                        var internalMaterial = GetMaterial(element, p);

                        var materialDescription = string.Empty;
                        if (internalMaterial != null)
                            materialDescription = internalMaterial.Color.Red + "-" +
                                                  internalMaterial.Color.Blue + "-" +
                                                  internalMaterial.Color.Green;

                        // First sight of a color creates its list. Later faces of the same color
                        // append to it.
                        if (!facePool.ContainsKey(materialDescription))
                            facePool[materialDescription] = new List<Face>();
                        var faceList = facePool[materialDescription];
                        faceList.Add(p);
                    }
                }
                else
                {
                    // A face without regions is grouped as a whole.
                    var material = GetMaterial(element, face);
                    var materialDescription = string.Empty;
                    if (material != null)
                        materialDescription = material.Color.Red + "-" +
                                              material.Color.Blue + "-" +
                                              material.Color.Green;

                    if (!facePool.ContainsKey(materialDescription))
                        facePool[materialDescription] = new List<Face>();
                    var faceList = facePool[materialDescription];
                    faceList.Add(face);
                }
            }
        }

        /// <summary>
        /// Builds one child per color group, named after the material of the group's first face, or
        /// an empty name when it has none. Material-less groups are colored gray 128. Each face is
        /// triangulated, and a child with no meshes is not added.
        /// </summary>
        private void CreateObjectWithChildren(Element element, Dictionary<string, List<Face>> facePool,
            string categoryName, Revit3DObject newObject)
        {
            foreach (var materialDescription in facePool.Keys)
            {
                var materialName = string.Empty;
                var faceList = facePool[materialDescription];
                // The first face's material stands for the whole group, since all faces in it
                // share the same color key.
                var material = GetMaterial(element, faceList[0]);
                if (material != null)
                    materialName = material.Name;
                var childObject = new Revit3DObject(materialName, categoryName, element);

                if (materialDescription != string.Empty)
                {
                    if (material != null)
                    {
                        SetElementColorAndTransparency(element, material, childObject);
                        childObject.ObjectMaterial = material;
                    }
                    else
                    {
                        childObject.ObjectColor = new Color(128, 128, 128);
                    }
                }
                else
                {
                    childObject.ObjectColor = new Color(128, 128, 128);
                }

                foreach (var uniqueFace in faceList)
                {
                    var currentMesh = uniqueFace.Triangulate();
                    childObject.Meshes.Add(currentMesh);
                }

                if (childObject.Meshes.Count != 0)
                    newObject.Children.Add(childObject);
            }
        }

        /// <summary>
        /// Copies the color and transparency computed from the element and material onto the
        /// object.
        /// </summary>
        private void SetElementColorAndTransparency(Element element, Material material, Revit3DObject obj)
        {
            var colorAndTransparencyPair = GetElementColorAndTransparency(element, material);
            obj.ObjectColor = colorAndTransparencyPair.Item1;
            obj.Transparency = colorAndTransparencyPair.Item2;
        }

        /// <summary>
        /// Combines element and material transparency on a 0–100 scale, capped at 100. Example:
        /// elementTr 50, materialTr 20 gives the factor 0.9 + (5.6 − 5.6)/55 = 0.9, so 45 + 10 =
        /// 55.
        /// </summary>
        private int CalculateTransparency(int elementTr, int materialTr)
        {
            var transparency =
                (int)Math.Round(elementTr * (0.9 + (5.6 - 0.28 * materialTr) / 55.0) + materialTr / 2.0);
            if (transparency > 100)
                return 100;
            return transparency;
        }

        /// <summary>
        /// Builds the object from the only color group. It returns false when that group yields no
        /// meshes, and the caller then creates nothing.
        /// </summary>
        private bool CreateSingleObject(Element element, Dictionary<string, List<Face>> facePool,
            Revit3DObject newObject)
        {
            var materialDescription = facePool.Keys.First();
            var faceList = facePool[materialDescription];
            foreach (var uniqueFace in faceList)
            {
                var currentMesh = uniqueFace.Triangulate();
                newObject.Meshes.Add(currentMesh);
            }
            if (newObject.Meshes.Count == 0)
                return false;

            // The first face's material gives the color. The key is non-empty only when a material
            // was found for that color.
            var firstFace = faceList[0];
            var material = GetMaterial(element, firstFace);
            if (materialDescription != string.Empty)
            {
                SetElementColorAndTransparency(element, material, newObject);
                newObject.ObjectMaterial = material;
            }
            else
            {
                newObject.ObjectColor = new Color(128, 128, 128);
            }

            return true;
        }

        /// <summary>
        /// Triangulates every face into one object. The first face with a material sets color and
        /// ObjectMaterial, and later faces keep that choice because ObjectMaterial is no longer
        /// null. With no material at all the object is gray 128. It is inserted at top level when a
        /// file is given.
        /// </summary>
        private void CreateCompleteObject(Element element, U3DFile u3D, string objectName, string categoryName,
            Solid solid)
        {
            var newObject = new Revit3DObject(objectName, categoryName, element);
            foreach (Face face in solid.Faces)
            {
                var mesh = face.Triangulate();
                newObject.Meshes.Add(mesh);
                if (newObject.ObjectMaterial == null)
                {
                    var material = GetMaterial(element, face);
                    if (material != null)
                    {
                        SetElementColorAndTransparency(element, material, newObject);
                        newObject.ObjectMaterial = material;
                    }
                }
            }
            if (newObject.ObjectMaterial == null)
            {
                newObject.ObjectColor = new Color(128, 128, 128);
            }
            if (u3D != null)
                Insert3DObject(u3D, newObject, null);
        }

        /// <summary>
        /// Wraps one polyline in its own black object and inserts it at top level when a file is
        /// given. No parent object is involved.
        /// </summary>
        protected internal void Add3DObject(Element element, PolyLine polyLine, U3DFile u3D,
            GeometryObject parentGeoObject)
        {
            var categoryName = Revit3DModel.GenericCategory;
            if (element.Category != null) categoryName = element.Category.Name;
            var elementName = element.Name;
            var fullName = elementName;
            var newObject = new Revit3DObject(fullName, categoryName, element);
            // A fresh object may lack a polyline list, so one is created before adding.
            if (newObject.PolyLines == null)
                newObject.PolyLines = new List<PolyLine>();
            newObject.PolyLines.Add(polyLine);
            newObject.ObjectColor = new Color(0, 0, 0);

            if (u3D != null)
                Insert3DObject(u3D, newObject, null);
        }

        /// <summary>
        /// A mesh with an invalid material id falls back to its category's material when the
        /// category has one. Otherwise the id is looked up in the cache, so an invalid id with no
        /// category material gives null.
        /// </summary>
        protected Material GetMaterial(Element element, Mesh mesh)
        {
            if (mesh == null)
            {
                return null;
            }
            if (mesh.MaterialElementId.IntegerValue == ElementId.InvalidElementId.IntegerValue &&
                element.Category != null && element.Category.Material != null)
            {
                return element.Category.Material;
            }
            return GetMaterial(mesh.MaterialElementId);
        }

        /// <summary>
        /// Same fallback as the mesh overload, applied to a face's material id.
        /// </summary>
        protected Material GetMaterial(Element element, Face face)
        {
            if (face.MaterialElementId.IntegerValue == ElementId.InvalidElementId.IntegerValue &&
                element.Category != null && element.Category.Material != null)
            {
                return element.Category.Material;
            }
            return GetMaterial(face.MaterialElementId);
        }

        /// <summary>
        /// The first call builds the cache for the whole document. Every lookup after that is a
        /// hash lookup.
        /// </summary>
        protected Material GetMaterial(ElementId materialElementId)
        {
            if (_materialMap == null)
            {
                GetAllMaterials();
            }

            var materialId = materialElementId.IntegerValue;
            return (Material) _materialMap[materialId];
        }

        /// <summary>
        /// Collects every Material in CurrentDocument, or in ExportedDocument's document when
        /// CurrentDocument is null, keyed by id integer. Both documents cannot be null here without
        /// the collector failing.
        /// </summary>
        private void GetAllMaterials()
        {
            _materialMap = new Hashtable();

            var col = CurrentDocument == null ? new FilteredElementCollector(ExportedDocument.Document) : new FilteredElementCollector(CurrentDocument);
            var iter = col.OfClass(typeof (Material)).GetElementIterator();

            iter.Reset();
            while (iter.MoveNext())
            {
                var currentMaterial = iter.Current as Material;
                if (currentMaterial == null)
                {
                    continue;
                }

                _materialMap.Add(currentMaterial.Id.IntegerValue, currentMaterial);
            }
        }

        /// <summary>
        ///     Insert objects into the U3D model.
        /// </summary>
        /// <param name="u3D"> The u3d. </param>
        /// <param name="obj"> The obj. </param>
        protected internal void Insert3DObject(U3DFile u3D, Revit3DObject obj, string parent)
        {
            // Only a given parent name is filtered. An empty or null parent selects the category
            // branch below.
            if (parent != null)
                parent = EscapeXmlEntities(parent);

            var parentName = parent;
            // Top-level objects hang under their category's name when CategorySet knows it,
            // otherwise under the generic category. For example, an unregistered category places
            // the node under the generic category.
            if (string.IsNullOrEmpty(parent))
            {
                parentName = Revit3DModel.GenericCategory;
                if (CategorySet.CategoryExists(obj.Category))
                    parentName = obj.Category;
            }
            // An object with children is written as a group node with its children beneath it. Its
            // own meshes and polylines are not written in this branch.
            if (obj.Children.Count != 0)
            {
                InsertChildren(u3D, obj, parent, parentName);
                return;
            }

            // DataTransform becomes each node's transform. The vertices stay in the element's own
            // coordinates.
            var transformationMatrix = GetTransformationMatrix(DataTransform);
            // An object holding both polylines and meshes gets a line-set node and a mesh node.
            if (obj.PolyLines != null && obj.PolyLines.Count > 0)
            {
                InsertPolylines(u3D, obj, parent, parentName, transformationMatrix);
            }

            InsertMeshes(u3D, obj, parent, parentName, transformationMatrix);
        }

        private void InsertChildren(U3DFile u3D, Revit3DObject obj, string parent,
            string parentName)
        {
            // Instance names follow the same "Name - Category" form as the type key.
            var childName = obj.Name + " - " + obj.Category;

            var typeNode = GetTypeNode(obj);

            string baseName;
            // The first object with a given key creates and registers the type node, with
            // type-level properties when it is top level, parented to the category node. Later
            // objects with that key reuse the stored node name.
            if (typeNode == null)
            {
                typeNode = AddTypeNode(obj);
                var parentTypeNode = typeNode.Value.Value;
                baseName = typeNode.Value.Key;
                if (string.IsNullOrEmpty(parent))
                {
                    GenerateMetadata(obj.RevitElement, true);
                }
                if (!string.IsNullOrEmpty(_metadata))
                {
                    var xxx = _metadata;
                    var metadata = new U3DMetaData(xxx);
                    parentTypeNode.AddMetaData(metadata);
                    _metadata = null;
                }

                var pn = new U3DParentNode(parentName);
                parentTypeNode.SetParentNode(pn);
                u3D.NodePalette.Add(baseName, parentTypeNode);
            }
            else
            {
                baseName = typeNode.Value.Key;
            }

            // GetName shares counters with AddTypeNode. When the type node already took "Door -
            // Doors", the instance becomes "Door - Doors - 1" or "- 2", depending on the initial
            // counter value.
            var newName = GetName(childName, obj.RevitElement);
            var parentNode = new U3DParentNode(baseName);
            var node = new U3DBlockGroupNode(newName, parentName);
            // Clearing any parent list the constructor set leaves the type node as the only
            // parent, added next.
            if (node.ParentNodes != null)
                node.ParentNodes = null;
            node.SetParentNode(parentNode);
            u3D.NodePalette.Add(newName, node);

            
            // Instance properties are generated only for top-level objects. The type node has
            // already consumed the type metadata, so this does not overwrite it.
            if (string.IsNullOrEmpty(parent))
            {
                GenerateMetadata(obj.RevitElement);
            }
            
            if (!string.IsNullOrEmpty(_metadata))
            {
                var xxx = _metadata;
                var metadata = new U3DMetaData(xxx);
                node.AddMetaData(metadata);
                _metadata = null;
            }

            foreach (var revitObject in obj.Children)
            {
                // Children receive the group's unique name as their parent. That sends them down
                // the nested branches, which parent them to this group node.
                Insert3DObject(u3D, revitObject, newName);
            }
        }

        private void InsertPolylines(U3DFile u3D, Revit3DObject obj, string parent, string parentName,
            BBMatrix44 transformationMatrix)
        {
            // Builds a flat list of segment endpoint pairs. Coordinates A, B, C, D become A B B C
            // C D, that is segments AB, BC, CD. A later polyline E, F continues as D E E F, so
            // successive polylines are joined by a segment.
            var vertexPositionDataList = new List<BBVector3>();

            foreach (var pLines in obj.PolyLines)
            {
                var coordinates = pLines.GetCoordinates();
                foreach (var coord in coordinates)
                {
                    var vertexPostion = new BBVector3((float) coord.X, (float) coord.Y, (float) coord.Z);
                    if (vertexPositionDataList.Count > 1)
                        vertexPositionDataList.Add(vertexPositionDataList[vertexPositionDataList.Count - 1]);
                    vertexPositionDataList.Add(vertexPostion);
                }
            }

            // The count is odd only when the total input is one coordinate. Repeating it gives a
            // zero-length segment pair such as P P.
            if (vertexPositionDataList.Count%2 == 1)
                vertexPositionDataList.Add(vertexPositionDataList[vertexPositionDataList.Count - 1]);

            var newName = obj.Name + " - " + obj.Category;
            // Children are named from their parent's name plus a resource suffix, and top-level
            // objects from "Name - Category".
            if (obj.Parent != null)
            {
                newName = parent + Properties.Resources.StrElement;
            }
            // Returns the unique node name and creates the model node and the parent link it
            // should use.
            newName = GetPolylineNodes(u3D, obj, parent, parentName, transformationMatrix, newName, out var newModelNode,
                out var parentNode);

            
            // As for meshes: instance properties only for top-level objects, generated after any
            // type metadata has been consumed.
            if (string.IsNullOrEmpty(parent))
            {
                GenerateMetadata(obj.RevitElement);
            }
                

            if (!string.IsNullOrEmpty(_metadata))
            {
                var xxx = _metadata;
                var metadata = new U3DMetaData(xxx);
                newModelNode.AddMetaData(metadata);
                _metadata = null;
            }

            // The node is registered before clipping, so it stays in the palette even if clipping
            // removes every vertex and no line set is written.
            newModelNode.SetParentNode(parentNode);
            u3D.NodePalette.Add(newName, newModelNode);

            var vertexArr = vertexPositionDataList.ToArray();

            var viewSectionBox = _activeView.GetSectionBox();
            if (
                _useSectionBox && viewSectionBox != null &&
                viewSectionBox.Enabled &&
                vertexArr.Length != 0)
            {
                // Clipping runs only for a rotated or offset box, or for linked files. The array
                // is replaced by reference with the clipped segments and may become empty.
                if (!viewSectionBox.Transform.IsIdentity ||
                    ProcessingLinkedFiles)
                {
                    var planes = GetBoundingPlanes(viewSectionBox);
                    MeshUtility.IntersectLines(planes, ref vertexArr);
                }
            }

            if (vertexArr.Length != 0)
            {
                InsertPolylinesIntoModelResourcePalette(u3D, obj, vertexArr, newName, newModelNode);
            }
        }

        private string GetPolylineNodes(U3DFile u3D, Revit3DObject obj, string parent, string parentName,
            BBMatrix44 transformationMatrix, string newName, out U3DBlockModelNode newModelNode,
            out U3DParentNode parentNode)
        {
            // Nested objects parent directly to parentName. Top-level objects parent to their type
            // node, which is created here on first use with type metadata. Both carry the
            // transform on the parent link.
            string name;
            if (parent != null)
            {
                newName = GetName(string.IsNullOrEmpty(newName) ? "-" : newName, obj.RevitElement);
                name = newName;
                newModelNode = new U3DBlockModelNode(name, newName);
                parentNode = new U3DParentNode(parentName, transformationMatrix);
            }
            else
            {
                var typeNode = GetTypeNode(obj);
                string baseName;
                if (typeNode == null)
                {
                    typeNode = AddTypeNode(obj);
                    var parentTypeNode = typeNode.Value.Value;
                    baseName = typeNode.Value.Key;
                    GenerateMetadata(obj.RevitElement, true);
                    if (!string.IsNullOrEmpty(_metadata))
                    {
                        var xxx = _metadata;
                        var metadata = new U3DMetaData(xxx);
                        parentTypeNode.AddMetaData(metadata);
                        _metadata = null;
                    }

                    var pn = new U3DParentNode(parentName);
                    parentTypeNode.SetParentNode(pn);
                    u3D.NodePalette.Add(baseName, parentTypeNode);
                }
                else
                {
                    baseName = typeNode.Value.Key;
                }

                newName = GetName(string.IsNullOrEmpty(newName) ? "-" : newName, obj.RevitElement);
                name = newName;
                newModelNode = new U3DBlockModelNode(name, newName);
                parentNode = new U3DParentNode(baseName, transformationMatrix);
            }
            return name;
        }

        private void InsertPolylinesIntoModelResourcePalette(U3DFile u3D, Revit3DObject obj,
            BBVector3[] vertexArr, string newModelNodeName, U3DBlockModelNode newModelNode)
        {
            // The line set's name is the node's name, so node and resource share one name.
            var lineSet = (U3DBlockLineSet) U3DBlockLineSet.GetDefault(null);
            lineSet.Positions = vertexArr;
            lineSet.PositionCount = (uint) vertexArr.Length;
            // Each line uses two consecutive positions. For example, 6 positions give 3 lines.
            lineSet.LineSetDescription.LineCount = lineSet.PositionCount/2;
            lineSet.LineSetDescription.PositionCount = lineSet.PositionCount;

            var lineContinuation = new U3DBlockLineSetContinuation(lineSet, newModelNodeName, vertexArr);
            lineSet.SetContinuation(lineContinuation);
            lineSet.SetName(newModelNodeName);

            // Registers or reuses a shader for the object's color and returns its index. The same
            // color then fills every vertex's diffuse entry.
            var attachColor = AttachShaderModifier(u3D, newModelNode, obj, out var diffuseColor);
            lineSet.DiffuseColors = new BBColor4[lineSet.PositionCount];
            lineSet.DiffuseColorsList = new List<BBColor4>();
            for (var i = 0; i < lineSet.PositionCount; i++)
            {
                lineSet.DiffuseColors[i] = diffuseColor;
                lineSet.DiffuseColorsList.Add(diffuseColor);
            }
            lineSet.LineSetDescription.DiffuseColorCount = lineSet.PositionCount;
            lineSet.DiffuseCount = lineSet.PositionCount;
            // Each line's two color indices point at its own two position indices, so both
            // endpoints take the per-vertex color.
            foreach (var lineInfo in lineSet.LineInfo)
            {
                lineInfo.HasDiffuseColors[0] = true;
                lineInfo.HasDiffuseColors[1] = true;
                lineInfo.DiffuseColorIndices[0] = lineInfo.FirstPositionIndex;
                lineInfo.DiffuseColorIndices[1] = lineInfo.SecondPositionIndex;
            }

            var shadingDescription = new U3DShadingDescription
            {
                Attributes = U3DShadingDescription.ShadingFlags.PositionLocationFlag,
                OriginalShadingID = (uint) (attachColor + 1)
            };
            lineSet.LineSetDescription.AddShadingDescription(shadingDescription);

            u3D.ModelResourcePalette.Add(lineSet.Name, lineSet);
            // Advances the counter used to name the next material.
            _objCount++;
        }

        private void InsertMeshes(U3DFile u3D, Revit3DObject obj, string parent, string parentName,
            BBMatrix44 transformationMatrix)
        {
            // Concatenates all meshes into one vertex array and one index list. Each mesh's
            // indices are shifted by the vertices already added. For example, after a 4-vertex
            // mesh, the next mesh's index 0 becomes 4.
            var vertexPositionDataList = new List<BBVector3>();
            var indicesList = new List<int>();

            // Converts the row-based matrix back to a Revit Transform. Rows 1–3 are the basis
            // vectors and row 4 is the origin.
            var transformationMatrixInRevitFormat = new Transform(Transform.Identity)
            {
                BasisX = new XYZ(transformationMatrix.M11, transformationMatrix.M12, transformationMatrix.M13),
                BasisY = new XYZ(transformationMatrix.M21, transformationMatrix.M22, transformationMatrix.M23),
                BasisZ = new XYZ(transformationMatrix.M31, transformationMatrix.M32, transformationMatrix.M33),
                Origin = new XYZ(transformationMatrix.M41, transformationMatrix.M42, transformationMatrix.M43)
            };

            foreach (var mesh in obj.Meshes)
            {
                if (mesh == null)
                    continue;
                var totalVertices = vertexPositionDataList.Count();
                vertexPositionDataList.AddRange(mesh.Vertices.Select(vertix => new BBVector3(vertix.X, vertix.Y, vertix.Z)));
                for (int i = 0, totalTrianges = mesh.NumTriangles; i < totalTrianges; i++)
                {
                    var triangle = mesh.get_Triangle(i);
                    indicesList.Add((int) triangle.get_Index(0) + totalVertices);
                    indicesList.Add((int) triangle.get_Index(1) + totalVertices);
                    indicesList.Add((int) triangle.get_Index(2) + totalVertices);
                }
            }

            var vertexArr = vertexPositionDataList.ToArray();

            var viewSectionBox = _activeView.GetSectionBox();
            var inverseTrasform = transformationMatrixInRevitFormat.Inverse;
            // Vertices stay in element coordinates while the node carries the transform. Applying
            // the inverse brings the section box into the same space as the vertices before
            // clipping.
            viewSectionBox.Transform = inverseTrasform.Multiply(viewSectionBox.Transform);
            if (_useSectionBox &&
                viewSectionBox != null &&
                viewSectionBox.Enabled &&
                vertexArr.Length != 0)
            {
                var indexArr = indicesList.ToArray();

                // Clipping runs only for a transformed box or linked files. It may replace both
                // arrays by reference.
                if (!viewSectionBox.Transform.IsIdentity ||
                    ProcessingLinkedFiles)
                {
                    var planes = GetBoundingPlanes(viewSectionBox);
                    MeshUtility.Intersect(planes, ref vertexArr, ref indexArr);
                }

                // If clipping removed everything, the index list is emptied. Then no faces exist,
                // and neither a node nor a resource is written.
                if (vertexArr != null && vertexArr.Length != 0)
                    indicesList = indexArr.ToList();
                else
                {
                    indicesList = new List<int>();
                }
            }

            var faces = new List<U3DBaseFace>();
            GetMeshFaces(faces, indicesList);
            var totalFaces = faces.Count;

            if (totalFaces > 0)
            {
                InsertMeshesIntoModelResourcePalette(u3D, obj, parent, faces, parentName,
                    vertexArr, transformationMatrix);
            }
        }

        /// <summary>
        /// Same triple-to-face conversion as ProcessFaces, except every corner uses normal index 0.
        /// A trailing one or two indices are dropped.
        /// </summary>
        private static void GetMeshFaces(List<U3DBaseFace> faces, List<int> indexes)
        {
            var totalIndices = indexes.Count()/3;

            var count = 0;
            for (var i = 0; i < totalIndices; ++i)
            {
                var faceInfoCorners = new U3DBaseCornerInfo[3];
                faceInfoCorners[0] = new U3DBaseCornerInfo
                {
                    PositionIndex = (uint) indexes[count],
                    NormalIndex = 0,
                    TextureCoordIndex = new uint[] {},
                };
                faceInfoCorners[1] = new U3DBaseCornerInfo
                {
                    PositionIndex = (uint) indexes[count + 1],
                    NormalIndex = 0,
                    TextureCoordIndex = new uint[] {},
                };
                faceInfoCorners[2] = new U3DBaseCornerInfo
                {
                    PositionIndex = (uint) indexes[count + 2],
                    NormalIndex = 0,
                    TextureCoordIndex = new uint[] {},
                };
                var face = new U3DBaseFace(0, faceInfoCorners);
                faces.Add(face);
                count += 3;
            }
        }

        private void InsertMeshesIntoModelResourcePalette(U3DFile u3D, Revit3DObject obj, string parent,
            List<U3DBaseFace> faces, string parentName, BBVector3[] vertexArray,
            BBMatrix44 transformationMatrix)
        {
            // Children are named from their parent plus a resource suffix, and top-level objects
            // from "Name - Category".
            var newName = obj.Name + " - " + obj.Category;
            if (obj.Parent != null)
            {
                newName = parent + Properties.Resources.StrElement;
            }
            U3DBlockModelNode newModelNode;
            U3DParentNode parentNode;
            string name;
            // Nested objects parent directly to parentName with the transform. Top-level objects
            // parent to their type node, created on first use, with the transform.
            if (parent != null)
            {
                newName = GetName(string.IsNullOrEmpty(newName) ? "-" : newName, obj.RevitElement);
                name = newName;
                newModelNode = new U3DBlockModelNode(name, newName);
                parentNode = new U3DParentNode(parentName, transformationMatrix);
            }
            else
            {
                var typeNode = GetTypeNode(obj);
                string baseName;
                if (typeNode == null)
                {
                    typeNode = AddTypeNode(obj);
                    var parentTypeNode = typeNode.Value.Value;
                    baseName = typeNode.Value.Key;
                    // Type properties are consumed by the type node before instance properties are
                    // generated below, because generating again overwrites _metadata.
                    GenerateMetadata(obj.RevitElement, true);
                    if (!string.IsNullOrEmpty(_metadata))
                    {
                        var xxx = _metadata;
                        var metadata = new U3DMetaData(xxx);
                        parentTypeNode.AddMetaData(metadata);
                        _metadata = null;
                    }

                    var pn = new U3DParentNode(parentName);
                    parentTypeNode.SetParentNode(pn);
                    u3D.NodePalette.Add(baseName, parentTypeNode);
                }
                else
                {
                    baseName = typeNode.Value.Key;
                }

                newName = GetName(string.IsNullOrEmpty(newName) ? "-" : newName, obj.RevitElement);
                name = newName;
                newModelNode = new U3DBlockModelNode(name, newName);
                parentNode = new U3DParentNode(baseName, transformationMatrix);
            }

            // Generated only for top-level objects. Nested objects take whatever is pending,
            // normally nothing, since every consumer resets it to null.
            if (string.IsNullOrEmpty(parent))
            {
                GenerateMetadata(obj.RevitElement);
            }
            if (!string.IsNullOrEmpty(_metadata))
            {
                var xxx = _metadata;
                var metadata = new U3DMetaData(xxx);
                newModelNode.AddMetaData(metadata);
                _metadata = null;
            }

            newModelNode.SetParentNode(parentNode);
            // The node is added only when faces exist, which InsertMeshes has already checked.
            u3D.NodePalette.Add(name, newModelNode);

            var attachColor = AttachShaderModifier(u3D, newModelNode, obj, out var diffuseColor);

            // Shading ids are the shader index plus one, as for line sets.
            var shadingDescription = new U3DShadingDescription {OriginalShadingID = (uint)(attachColor + 1)};

            var uniqueMesh = new U3DBlockRightHemisphere(u3D, newName,
                new List<U3DShadingDescription> {shadingDescription},
                vertexArray, null,
                faces.ToArray(),
                new BBColor4[] {},
                new BBColor4[] {},
                new U3DTextureCoord[] {});

            // The mesh resource is stored under the same name given to its model node, linking the
            // two by name.
            u3D.ModelResourcePalette.Add(newName, uniqueMesh);

            _objCount++;
        }

        /// <summary>
        /// Writes the basis vectors as rows 1–3 and the origin as row 4, with column 4 left from
        /// identity. For example, a translation by (10, 0, 0) gives M41 = 10 and an identity upper
        /// block.
        /// </summary>
        protected BBMatrix44 GetTransformationMatrix(Transform transform)
        {
            var matrix = BBMatrix44.Identity;
            matrix.M11 = transform.BasisX.X;
            matrix.M12 = transform.BasisX.Y;
            matrix.M13 = transform.BasisX.Z;
            matrix.M21 = transform.BasisY.X;
            matrix.M22 = transform.BasisY.Y;
            matrix.M23 = transform.BasisY.Z;
            matrix.M31 = transform.BasisZ.X;
            matrix.M32 = transform.BasisZ.Y;
            matrix.M33 = transform.BasisZ.Z;

            matrix.M41 = transform.Origin.X;
            matrix.M42 = transform.Origin.Y;
            matrix.M43 = transform.Origin.Z;

            return matrix;
        }

        protected string EscapeXmlEntities(string inputString)
        {
            // Without settings, or when RemoveCharacters is off, the text is returned unchanged.
            // XmlWriter still escapes markup characters in attribute values.
            if (TdSettings == null || !TdSettings.RemoveCharacters) return inputString;

            // Removes every character outside U+0020–U+007F, including control characters and all
            // non-ASCII letters. For example, "Café" becomes "Caf".
            inputString = Regex.Replace(inputString, "[^\\u0020-\\u007F]", "");
            return inputString;
        }

        /// <summary>
        /// Returns null when no type node exists yet for the object's "Name - Category" key.
        /// Callers then create one with AddTypeNode.
        /// </summary>
        protected KeyValuePair<string, U3DBlockModelNode>? GetTypeNode(Revit3DObject revitObject)
        {
            if (_typeNodes == null) return null;
            var name = revitObject.Name + " - " + revitObject.Category;
            if (!_typeNodes.ContainsKey(name)) return null;

            var v = _typeNodes[name];
            return v;
        }

        protected void GenerateMetadata(Element element, bool type = false)
        {
            // Reset first, so a disabled export, a null element, a failure or an empty result all
            // leave empty metadata, which callers skip.
            _metadata = string.Empty;
            if (!_exportProperties || element == null)
            {
                return;
            }
            try
            {
                using (var sw = new StringWriter())
                {
                    var propertiesCount = 0;
                    var settings = new XmlWriterSettings {OmitXmlDeclaration = true};
                    using (var xw = XmlWriter.Create(sw, settings))
                    {
                        // Output is one namespace element with a fixed name attribute and one item
                        // element per parameter, each carrying name and value attributes.
                        xw.WriteStartElement("namespace");
                        xw.WriteAttributeString("name", "Mirilix Revit PDF Plugin");
                        propertiesCount = type
                            ? GenerateType(element, xw, propertiesCount)
                            : GenerateInstance(element, xw, propertiesCount);

                        xw.WriteEndElement();
                    }

                    // Only a document with at least one item is kept.
                    if (propertiesCount > 0)
                    {
                        _metadata = sw.ToString();
                    }
                }
            }
            catch (Exception)
            {       
            }
        }

        /// <summary>
        /// Writes the parameters of the element's type and returns pc plus the number of items
        /// written. Every named parameter yields an item, even with an empty value. It returns pc
        /// unchanged when the element has no type.
        /// </summary>
        private int GenerateType(Element element, XmlWriter xw, int pc)
        {
            var typeId = element.GetTypeId();
            var elementType = element.Document.GetElement(typeId) as ElementType;
            if (elementType == null) return pc;
            if (elementType.Parameters == null) return pc;

            foreach (Parameter parameter in elementType.Parameters)
            {
                var parameterName = string.Empty;
                if (parameter.Definition != null) parameterName = parameter.Definition.Name;

                if (string.IsNullOrEmpty(parameterName)) continue;

                var parameterValue = string.Empty;
                switch (parameter.StorageType)
                {
                    // Element references are written as the referenced element's name, or as empty
                    // text when it cannot be found.
                    case StorageType.ElementId:
                        var tempElement = element.Document.GetElement(parameter.AsElementId());
                        if (tempElement != null)
                        {
                            parameterValue = tempElement.Name;
                        }
                        break;

                    case StorageType.Integer:
                        try
                        {
                            // Integers are written raw. Failures leave the value empty instead of
                            // dropping the item.
                            parameterValue = parameter.AsInteger().ToString();
                        }
                        catch
                        {
                        }
                        break;

                    case StorageType.Double:
                        try
                        {
                            // Doubles are written raw, in Revit's internal units and formatted
                            // with the current culture.
                            parameterValue = parameter.AsDouble().ToString();
                        }
                        catch
                        {
                        }
                        break;

                    default:
                        // Other storage types prefer the unit-formatted string and fall back to
                        // the stored string.
                        parameterValue = parameter.AsValueString();
                        if (string.IsNullOrEmpty(parameterValue))
                            parameterValue = parameter.AsString();
                        break;
                }
                if (parameterValue == null)
                    parameterValue = string.Empty;

                xw.WriteStartElement("item");
                xw.WriteAttributeString("name", EscapeXmlEntities(parameterName));
                xw.WriteAttributeString("value", EscapeXmlEntities(parameterValue));
                xw.WriteEndElement();
                pc++;
            }
            return pc;
        }

        /// <summary>
        /// Writes the element's own parameters, with element ids resolved to names and other values
        /// written as formatted text, then appends one element-id item. Because of that item, a
        /// successful run always reports at least one property, even for an element without
        /// parameters.
        /// </summary>
        private int GenerateInstance(Element element, XmlWriter xw, int pc)
        {
            string parameterName, parameterValue;
            var parameterSet = element.Parameters;
            if (parameterSet != null)
            {
                foreach (Parameter parameter in parameterSet)
                {
                    parameterName = string.Empty;
                    if (parameter.Definition != null) parameterName = parameter.Definition.Name;
                    if (string.IsNullOrEmpty(parameterName)) continue;

                    parameterValue = string.Empty;
                    if (parameter.StorageType == StorageType.ElementId)
                    {
                        var tempElement = element.Document.GetElement(parameter.AsElementId());
                        if (tempElement != null)
                        {
                            parameterValue = tempElement.Name;
                        }
                    }
                    else
                    {
                        parameterValue = parameter.AsValueString();
                        if (string.IsNullOrEmpty(parameterValue))
                            parameterValue = parameter.AsString();
                    }
                    if (parameterValue == null)
                        parameterValue = string.Empty;

                    xw.WriteStartElement("item");
                    xw.WriteAttributeString("name", EscapeXmlEntities(parameterName));
                    xw.WriteAttributeString("value", EscapeXmlEntities(parameterValue));
                    xw.WriteEndElement();
                    pc++;
                }
            }
            // The id item is written separately so a failure there does not lose the parameters
            // already written.
            try
            {
                parameterName = Properties.Resources.StrElementID;
                parameterValue = element.Id.IntegerValue.ToString();

                xw.WriteStartElement("item");
                xw.WriteAttributeString("name", EscapeXmlEntities(parameterName));
                xw.WriteAttributeString("value", EscapeXmlEntities(parameterValue));
                xw.WriteEndElement();
                pc++;
            }
            catch
            {
            }
            return pc;
        }

        /// <summary>
        /// Builds the same namespace/item XML from a material's parameters and returns it directly
        /// rather than through _metadata. Null material, no named parameters or any failure give an
        /// empty string.
        /// </summary>
        protected string GenerateMaterialMetadata(Material material)
        {
            if (material == null)
            {
                return string.Empty;
            }
            try
            {
                using (var sw = new StringWriter())
                {
                    var propertiesCount = 0;
                    var settings = new XmlWriterSettings {OmitXmlDeclaration = true};
                    using (var xw = XmlWriter.Create(sw, settings))
                    {
                        xw.WriteStartElement("namespace");
                        xw.WriteAttributeString("name", "Mirilix Revit PDF Plugin");
                        if (material.Parameters != null)
                        {
                            foreach (Parameter parameter in material.Parameters)
                            {
                                var parameterName = parameter.Definition != null ? parameter.Definition.Name : string.Empty;
                                if (!string.IsNullOrEmpty(parameterName))
                                {
                                    var parameterValue = string.Empty;
                                    if (parameter.StorageType == StorageType.ElementId)
                                    {
                                        var tempElement = material.Document.GetElement(parameter.AsElementId());
                                        // Unresolvable references become empty values.
                                        parameterValue = tempElement != null ? tempElement.Name : string.Empty;
                                    }
                                    else
                                    {
                                        parameterValue = string.IsNullOrEmpty(parameter.AsValueString())
                                            ? parameter.AsString()
                                            : parameter.AsValueString();
                                    }

                                    xw.WriteStartElement("item");
                                    xw.WriteAttributeString("name", EscapeXmlEntities(parameterName));
                                    // Empty or null values are written as empty text without
                                    // filtering.
                                    xw.WriteAttributeString("value",
                                        string.IsNullOrEmpty(parameterValue)
                                            ? string.Empty
                                            : EscapeXmlEntities(parameterValue));
                                    xw.WriteEndElement();
                                    propertiesCount++;
                                }
                            }
                        }
                        xw.WriteEndElement();
                    }

                    if (propertiesCount > 0)
                    {
                        return sw.ToString();
                    }
                }
            }
            catch (Exception )
            {
            }
            return string.Empty;
        }

        protected int AttachShaderModifier(U3DFile u3D, U3DBlockModelNode newModelNode, Revit3DObject obj,
            out BBColor4 diffuseColor)
        {
            // A fresh material is named from the resource counter, but it is added to the palette
            // only when its color description is new.
            var material = (U3DBlockMaterialResource) U3DBlockMaterialResource.GetDefault(null);
            material.SetName("material_" + _objCount);

            if (obj.ObjectColor == null)
            {
                // Objects without a color get mid gray and keep the default opacity.
                material.DiffuseColor = new BBColor4(0.5f, 0.5f, 0.5f);
            }
            else
            {
                // Maps 0–255 channels to 0–1. For example, 128 becomes about 0.502.
                var red = obj.ObjectColor.Red*1.0f/255;
                var green = obj.ObjectColor.Green*1.0f/255;
                var blue = obj.ObjectColor.Blue*1.0f/255;

                material.DiffuseColor = new BBColor4(red, green, blue);
                // Transparency is a percentage. For example, 40 gives opacity 0.6.
                material.Opacity = 1.0f - obj.Transparency * 1.0f / 100;
            }

            diffuseColor = material.DiffuseColor;
            // Equal color and opacity give an equal key and reuse the earlier shader. The
            // material's name plays no part in the key.
            var desc = material.DiffuseColor.Red + "-" + material.DiffuseColor.Green + "-" + material.DiffuseColor.Blue + "-" + material.Opacity;
            int index;
            if (!_matterialDescription.ContainsKey(desc))
            {
                // The index is taken before this material is added. For example, with one entry
                // already in the palette the new shader is "shader_0", and callers use shading id
                // 1.
                index = u3D.MaterialResourcePalette.Count - 1;
                _matterialDescription.Add(desc, index);

                u3D.MaterialResourcePalette.Add(material.Name, material);

                var shader = (U3DBlockLitTextureShader) U3DBlockLitTextureShader.GetDefault(null);
                shader.SetName("shader_" + index);
                shader.SetMaterialName(material.Name);
                u3D.LitTextureShaderResourcePalette.Add(shader.Name, shader);
            }
            else
            {
                // Reuses the stored index, and the material built above is discarded.
                index = _matterialDescription[desc];
            }

            // Links the node to the shader by name for both the new and the reused case.
            newModelNode.SetShadingModifier("shader_" + index,
                ShaderAttribFlags.PositionLocationFlag | ShaderAttribFlags.DiffuseColorFlag);

            return index;
        }

        /// <summary>
        /// Filters the name, appends the element id through a resource prefix when UseRevitID is
        /// on, then makes it unique through the shared counters. With UseRevitID off, "Wall" comes
        /// back as "Wall", then "Wall - 1", then "Wall - 2". With settings absent, the counter
        /// starts at 1, so the second request gives "Wall - 2".
        /// </summary>
        protected string GetName(string name, Element element)
        {
            name = EscapeXmlEntities(name);
            if (element != null && TdSettings != null && TdSettings.UseRevitID)
                name += Properties.Resources.StrID + element.Id.IntegerValue;

            const int firstValue = 1;
            if (_namesList.ContainsKey(name))
            {
                // Bumps the counter first, so the returned suffix is the new count.
                _namesList[name]++;
                var newName = name + " - " + _namesList[name];
                return newName;
            }
            var initalValue = firstValue;
            if (TdSettings != null && !TdSettings.UseRevitID)
            {
                initalValue = 0;
            }
            _namesList.Add(name, initalValue);
            return name;
        }

        /// <summary>
        /// Builds the six faces of the section box as planes. Each plane passes through the box
        /// origin shifted along one basis axis to the min or max coordinate. Min planes take the
        /// positive axis as normal and max planes the negative axis, so all normals face into the
        /// box. For example, with an identity transform, Min (0,0,0) and Max (10,5,3), the x-planes
        /// are x = 0 with normal +X and x = 10 with normal −X.
        /// </summary>
        private static BBPlane[] GetBoundingPlanes(BoundingBoxXYZ bbXyz)
        {
            Func<XYZ, BBVector3> convert = v => new BBVector3(v.X, v.Y, v.Z);

            var p1 = bbXyz.Transform.Origin + (bbXyz.Transform.BasisX * bbXyz.Min.X);
            var p2 = bbXyz.Transform.Origin + (bbXyz.Transform.BasisY * bbXyz.Min.Y);
            var p3 = bbXyz.Transform.Origin + (bbXyz.Transform.BasisZ * bbXyz.Min.Z);

            var p4 = bbXyz.Transform.Origin + (bbXyz.Transform.BasisX * bbXyz.Max.X);
            var p5 = bbXyz.Transform.Origin + (bbXyz.Transform.BasisY * bbXyz.Max.Y);
            var p6 = bbXyz.Transform.Origin + (bbXyz.Transform.BasisZ * bbXyz.Max.Z);

            var planes = new[]
            {
                new BBPlane(convert(p1), convert(bbXyz.Transform.BasisX)),
                new BBPlane(convert(p2), convert(bbXyz.Transform.BasisY)),
                new BBPlane(convert(p3), convert(bbXyz.Transform.BasisZ)),

                new BBPlane(convert(p4), -convert(bbXyz.Transform.BasisX)),
                new BBPlane(convert(p5), -convert(bbXyz.Transform.BasisY)),
                new BBPlane(convert(p6), -convert(bbXyz.Transform.BasisZ))
            };

            return planes;
        }

        /// <summary>
        /// Creates the type node for an object's "Name - Category" key. The node's name is made
        /// unique with the same counters GetName uses, but without XML filtering or id suffix. The
        /// map is keyed by the raw key and stores the unique name alongside the node.
        /// </summary>
        protected KeyValuePair<string, U3DBlockModelNode>? AddTypeNode(Revit3DObject revitObject)
        {
            if (_typeNodes == null)
            {
                _typeNodes = new Dictionary<string, KeyValuePair<string, U3DBlockModelNode>>();
            }

            var key = revitObject.Name + " - " + revitObject.Category;
            string name;
            var valName = key;
            if (string.IsNullOrEmpty(valName))
                valName = EMPTY_NAME;

            // A repeated key, for example after TypeNodes was shared or reset, gets the next
            // suffix, like the names from GetName.
            if (_namesList.ContainsKey(valName))
            {
                _namesList[valName]++;
                name = valName + " - " + _namesList[valName];
            }
            else
            {
                var initalValue = 1;
                if (TdSettings != null && !TdSettings.UseRevitID)
                {
                    initalValue = 0;
                }
                _namesList.Add(valName, initalValue);
                name = valName;
            }

            // The node name is passed for both constructor arguments.
            var node = new U3DBlockModelNode(name, name);
            var typeValue = new KeyValuePair<string, U3DBlockModelNode>(name, node);

            _typeNodes.Add(key, typeValue);
            return typeValue;
        }

        /// <summary>
        /// No extra placement, so an identity matrix is used.
        /// </summary>
        protected internal Revit3DObject Add3DObject(Element element, Mesh mesh, U3DFile u3D,
            GeometryObject parentGeoObject, Revit3DObject parentObject)
        {
            var matrix = BBMatrix44.Identity;
            return Add3DObject(element, mesh, u3D, parentGeoObject, parentObject, matrix);
        }


        /// <summary>
        /// Wraps one mesh in an object colored from its material, or gray 128 without one. With a
        /// parent, the object becomes its child and the parent is returned. Otherwise the object is
        /// inserted at top level and null is returned.
        /// </summary>
        protected internal Revit3DObject Add3DObject(Element element, Mesh mesh, U3DFile u3D,
            GeometryObject parentGeoObject, Revit3DObject parentObject, BBMatrix44 transformatinoMatrix)
        {
            var categoryName = Revit3DModel.GenericCategory;
            if (element.Category != null) categoryName = element.Category.Name;
            var elementName = element.Name;
            var fullName = elementName;
            var newObject = new Revit3DObject(fullName, categoryName, element);
            // Identity matrices are not stored, so the object keeps its default transform.
            if (!transformatinoMatrix.IsIdentity())
            {
                newObject.TransformMatrix = transformatinoMatrix;
            }

            newObject.Meshes.Add(mesh);

            var material = GetMaterial(element, mesh);
            if (material != null)
            {
                SetElementColorAndTransparency(element, material, newObject);
                newObject.ObjectMaterial = material;
            }
            else
            {
                newObject.ObjectColor = new Color(128, 128, 128);
            }

            if (parentObject != null)
            {
                parentObject.Children.Add(newObject);
                newObject.Parent = parentObject;
                return parentObject;
            }

            if (u3D != null)
                Insert3DObject(u3D, newObject, null);

            return null;
        }

        protected internal Revit3DObject RecurseElementParsing(GeometryInstance geometryInstance,
            Element element, GeometryObject geoObject, U3DFile u3D, Revit3DObject parentObject,
            BBMatrix44 parentMatrix)
        {
            // The first call creates the parent object named after the element, and all geometry
            // found in the instance collects under it.
            if (parentObject == null)
            {
                var categoryName = Revit3DModel.GenericCategory;
                if (element.Category != null) categoryName = element.Category.Name;
                var elementName = element.Name;
                var fullName = elementName;
                parentObject = new Revit3DObject(fullName, categoryName, element);
            }
            var geometryElement = geometryInstance.SymbolGeometry;
            // The instance transform gives a copy of the symbol geometry placed where the
            // instance is.
            var symbolGeometry = geometryElement.GetTransformed(geometryInstance.Transform);
            // Composes DataTransform with the instance transform, then with the accumulated parent
            // matrix. The result is handed to nested instances as their parentMatrix.
            var transform = geometryInstance.Transform;
            transform = DataTransform.Multiply(transform);
            var transformationMatrix = GetTransformationMatrix(transform);
            transformationMatrix *= parentMatrix;

            // Geometry other than meshes, nested instances and solids, such as curves, is skipped.
            foreach (var o in symbolGeometry)
            {
                if (o is Mesh childMesh)
                {
                    // The symbol geometry is already placed by the instance transform, so
                    // meshes found here take the one-argument overload with an identity transform.
                    parentObject = Add3DObject(element, childMesh, u3D, geoObject, parentObject);
                }
                else if (o is GeometryInstance)
                {
                    // Nested instances reuse the same element and parent, so their geometry joins
                    // the same object tree.
                    parentObject = RecurseElementParsing(o as GeometryInstance, element, o, u3D, parentObject, transformationMatrix);
                }
                else if (o is Solid)
                {
                    // Returns the current parent, also when ProcessParts inserted the object
                    // itself.
                    parentObject = Add3DObject(element, o, u3D, geoObject, parentObject);
                }
            }
            // Returns the parent carrying every child collected from this instance and its nested
            // instances.
            return parentObject;
        }
    }
}
