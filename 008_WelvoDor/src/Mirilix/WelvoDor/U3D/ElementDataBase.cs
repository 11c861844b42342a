#region Namespaces

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.BooleanOps;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;
using Mirilix.Plugin.Localization;

#endregion

namespace Mirilix.WelvoDor.U3D
{
    public class ElementDataBase
    {
        #region Members

        public ThreeDSettings TdSettings;

        private const string EMPTY_NAME = " ";

        #region Public Members

        /// <summary>
        /// Get or set the unique identifier for this element.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Get or set the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Get or set the transform of the element data.
        /// </summary>
        public Transform DataTransform { get; set; }

        /// <summary>
        /// Get or set the parent's unique identifier of the parent element.
        /// </summary>
        public int ParentId { get; set; }

        /// <summary>
        /// Get or set the category name.
        /// </summary>
        public string CategoryName { get; set; }

        /// <summary>
        /// Get or set the metadata of the element.
        /// </summary>
        public string Metadata { get; set; }

        /// <summary>
        /// Get or set the unique id of the element.
        /// </summary>
        public string UniqueId { get; set; }

        /// <summary>
        /// Get or set the unique id of the parent element.
        /// </summary>
        public string ParentUniqueId { get; set; }

        /// <summary>
        /// Set the active view.
        /// </summary>
        public View3D ActiveView
        {
            set { _mOActiveView = value; }
        }

        /// <summary>
        /// Flag has to be set from the parent element data. We keep track here if it is set.
        /// </summary>
        public bool IsGenericModel { get; set; }

        /// <summary>
        /// A list of all faces of this element.
        /// </summary>
        public List<U3DBaseFace> Faces { get; set; }

        /// <summary>
        /// A list of all vertices of this element.
        /// </summary>
        public List<BBVector3> Vertices { get; set; }

        /// <summary>
        /// A list of all indices of this element.
        /// </summary>
        public List<int> Indices { get; set; }

        /// <summary>
        /// A list of all normals of this element.
        /// </summary>
        public List<XYZ> Normals { get; set; }

        /// <summary>
        /// A list of all part's color of this element.
        /// </summary>
        public List<Color> PartColor { get; set; }

        /// <summary>
        /// A list of all part's transparency of this element.
        /// </summary>
        public List<double> PartTransparency { get; set; }

        /// <summary>
        /// A list of all part's material of this element.
        /// </summary>
        public List<Material> PartMaterial { get; set; }

        /// <summary>
        /// This is a list of faces of this element. We store the different faces of parts here. 
        /// Every entry in the list has a list with faces.
        /// </summary>
        public List<IList<Face>> PartFace { get; set; }

        /// <summary>
        /// One single list of faces.
        /// </summary>
        public IList<Face> FaceMesh { get; set; }

        /// <summary>
        /// The reference to the <c>Element</c> class.
        /// </summary>
        public Element Element { get; set; }

        /// <summary>
        /// Flag to indicate if we are processing linked files.
        /// </summary>
        public bool ProcessingLinkedFiles { get; set; }

        /// <summary>
        /// The strategy which determine how to create the elements,.
        /// </summary>
        public ObjectCreationStrategy CreationStrategy
        {
            get { return _mECreationStrategy; }
            set { _mECreationStrategy = value; }
        }

        /// <summary>
        /// Current set of categories. 
        /// </summary>
        public Revit3DCategorySet CategorySet { get; set; }

        /// <summary>
        /// Current count of elements which are processed.
        /// </summary>
        public int ObjectCount
        {
            get { return _mIObjCount; }
            set { _mIObjCount = value; }
        }

        /// <summary>
        /// A set of materials we already have found. On this way we can avoid creating multiple materials and shaders.
        /// </summary>
        public Dictionary<string, int> MatterialDescription
        {
            get { return _mOMatterialDescription; }
            // A null assignment is replaced by an empty dictionary so lookups never meet a null.
            set { _mOMatterialDescription = value ?? new Dictionary<string, int>(); }
        }

        /// <summary>
        /// A list of all type nodes. Here we store a name of the type as key and inside an entity for nodes which represent a type 
        /// and a list of all nodes which belongs to this type.
        /// </summary>
        public Dictionary<string, KeyValuePair<string, U3DBlockModelNode>> TypeNodes
        {
            get { return m_oTypeNodes; }
            set { m_oTypeNodes = value ?? new Dictionary<string, KeyValuePair<string, U3DBlockModelNode>>(); }
        }

        /// <summary>
        /// The list of object names to discover duplicates.
        /// </summary>
        public Dictionary<string, int> NamesList
        {
            get { return _mONamesList; }
            set { _mONamesList = value ?? new Dictionary<string, int>(); }
        }

        #endregion Public Members

        #region Protected Members

        /// <summary>
        /// The reference to the current document.
        /// </summary>
        public Document CurrentDocument;

        /// <summary>
        /// The reference to the exported document.
        /// </summary>
        public UIDocument ExportedDocument;

        #endregion Protected Members

        #region Private Members

        /// <summary>
        /// Clipping to the section box is always enabled, since nothing here sets this flag to
        /// false.
        /// </summary>
        private bool m_bUseSectionBox = true;

        private int _mIObjCount;

        protected View3D _mOActiveView;
        
        private Dictionary<string, int> _mONamesList = new Dictionary<string, int>();
        
        private Hashtable _mOMaterialMap;
        
        private string _mSMetadata;
        
        private Dictionary<int, Dictionary<string, string>> _mOGenricModelElements;
        
        private Dictionary<string, int> _mOMatterialDescription = new Dictionary<string, int>();
        
        private Revit3DObject _mONewObject;
        
        protected Dictionary<string, KeyValuePair<string, U3DBlockModelNode>> m_oTypeNodes = new Dictionary<string, KeyValuePair<string,U3DBlockModelNode>>();

        private ObjectCreationStrategy _mECreationStrategy = ObjectCreationStrategy.SplitObjectOnMaterial;

        #endregion Private Members

        #endregion // Members

        #region Constructor

        /// <summary>
        /// The constructor of the <c>ElementDataBase</c> class.
        /// </summary>
        public ElementDataBase()
        {
            Vertices = new List<BBVector3>();
            Indices = new List<int>();
            Normals = new List<XYZ>();
            Faces = new List<U3DBaseFace>();

            // default scale and transform
            DataTransform = Transform.Identity;

            // part's properties
            PartColor = new List<Color>();
            PartTransparency = new List<double>();
            PartMaterial = new List<Material>();
            PartFace = new List<IList<Face>>(); 

            FaceMesh = new List<Face>();

            TdSettings = new ThreeDSettings();
            _mOGenricModelElements = new Dictionary<int, Dictionary<string, string>>();

            // Settings are loaded once, when the object is built; later changes are not seen by
            // this instance.
            TdSettings.Load();
        }

        #endregion // Constructor

        #region Methods

        /// <summary>
        /// Process all faces
        /// </summary>
        public void ProcessFaces()
        {
            var iTriangleCount = 0;

            if (Indices != null)
                iTriangleCount = Indices.Count() / 3;

            var iCurrentIndex = 0;

            // Builds one face per three indices, and the normal index is the triangle number.
            // Leftover indices that do not make a full triangle, for example 7 indices giving 2
            // faces, are ignored.
            for (var i = 0; i < iTriangleCount; i++)
            {
                var cornerArray = new U3DBaseCornerInfo[3];
                cornerArray[0] = new U3DBaseCornerInfo()
                {
                    PositionIndex = (uint)Indices[iCurrentIndex],
                    NormalIndex = (uint)i,
                    TextureCoordIndex = new uint[0],
                };
                cornerArray[1] = new U3DBaseCornerInfo()
                {
                    PositionIndex = (uint)Indices[iCurrentIndex + 1],
                    NormalIndex = (uint)i,
                    TextureCoordIndex = new uint[0],
                };
                cornerArray[2] = new U3DBaseCornerInfo()
                {
                    PositionIndex = (uint)Indices[iCurrentIndex + 2],
                    NormalIndex = (uint)i,
                    TextureCoordIndex = new uint[0],
                };

                var face = new U3DBaseFace(0, cornerArray);
                Faces.Add(face);
                iCurrentIndex += 3;
            }
        }

        #region Protected and Internal Methods

        /// <summary>
        /// Adds a 3D object to our object list and split the parts of an object on its faces. 
        /// </summary>
        /// <param name="element">The revit element.</param>
        /// <param name="geoObject">The geometry element.</param>
        /// <param name="u3D">The U3D file.</param>
        /// <param name="parentGeoObject">The parent geometry object. If set this element is a child.</param>
        /// <param name="parentObject">The reference to the parent object. If this is null and there is a parant geometry object a new instance is created here.</param>
        protected internal Revit3DObject Add3DObject(Element element, GeometryObject geoObject, U3DFile u3D, GeometryObject parentGeoObject, Revit3DObject parentObject)
        {
            // The geometry object has to be a solid otherwise we just skipp this part.
            if (geoObject as Solid == null)
            {
                return null;
            }

            var categoryName = Revit3DModel.GenericCategory;

            if (element.Category != null)
                categoryName = element.Category.Name;

            var objectName = element.Name;

            // if we don't have a parent object but a parent geometry object we create a new instance here.
            if (parentObject == null && parentGeoObject != null)
                parentObject = new Revit3DObject(objectName, categoryName, element);

            // When hasParent is true, ProcessParts stores its result in _mONewObject and returns
            // false, so this branch is taken only if the object was written out directly.
            _mONewObject = null;
            if (ProcessParts(element, geoObject, u3D, true))
            {
                return parentObject;
            }

            // Add the child to the parent if both are set.
            if (parentObject != null && _mONewObject != null)
            {
                parentObject.Children.Add(_mONewObject);
                _mONewObject.Parent = parentObject;
            }

            return parentObject;
        }

        /// <summary>
        /// Process a part of an object. We create a <c>Revit3DObject</c> out of the geometry object and add it to the current file.
        /// </summary>
        /// <param name="element">The revit element.</param>
        /// <param name="geoObject">The geometry element.</param>
        /// <param name="u3D">The U3D file.</param>
        /// <param name="hasParent">Flag to indicate if this element has a parent object or not.</param>
        /// <returns>True if the object has been processed otherwise false.</returns>
        protected internal bool ProcessParts(Element element, GeometryObject geoObject, U3DFile u3D, bool hasParent = false)
        {
            // At this point we just allow solids. Only elements with a solid as geometry object is processed.
            var solid = geoObject as Solid;

            if (solid == null)
            {
                return false;
            }

            var objectName = element.Name;
            
            var categoryName = Revit3DModel.GenericCategory;

            if (element.Category != null)
                categoryName = element.Category.Name;

            // Complete object means that we don't differentiate between different faces. 
            // It means anyway that we process a whole Revit object as one single U3D object.
            if (CreationStrategy == ObjectCreationStrategy.CompleteObject)
            {
                CreateCompleteObject(element, u3D, objectName, categoryName, solid);
                return true;
            }

            if (CreationStrategy != ObjectCreationStrategy.SplitObjectOnMaterial)
            {
                return false;
            }

            // We differentiate by face materials. First we collect the faces and their material.
            var facePool = new Dictionary<string, List<Face>>();
            // For all faces we found we collecte all faces including its materials.
            GroupFaces(element, solid, facePool);

            // With these key-value-set we found more then one material id so we have create a parent and some children here.
            var count = facePool.Keys.Count;

            // Returns false when no faces were found, so callers can treat the solid as
            // unprocessed.
            if (count == 0)
                return false;

            // Here we create our custom object with its name and category.
            var newObject = new Revit3DObject(objectName, categoryName, element);

            // Default color and transparency, it will be overwritten for objects which have a specified color or tranparrency.
            Color objectColor = null;
            // Zero means "no override"; only a non-zero value replaces the transparency taken from
            // the material.
            var objectTransparency = 0;

            if (element is MEPCurve)
            {
                var curve = element as MEPCurve;
                var overrideSettings = ExportedDocument.ActiveView.GetElementOverrides(element.Id);
                // A valid projection line colour set on the view overrides the system's material
                // and line colour.
                if (overrideSettings.ProjectionLineColor.IsValid)
                {
                    objectColor = overrideSettings.ProjectionLineColor;
                }
                else if (curve.MEPSystem != null)
                {
                    var typeId = curve.MEPSystem.ConnectorManager.Owner.GetTypeId();
                    var type = ExportedDocument.Document.GetElement(typeId) as MEPSystemType;
                    if (type != null)
                    {
                        var material = GetMaterial(type.MaterialId);
                        if (material != null)
                        {
                            var tuple = GetElementColorAndTransparency(element, material);
                            objectColor = tuple.Item1;
                            objectTransparency = tuple.Item2;
                        }
                        else
                        {
                            if (type.LineColor.IsValid)
                            {
                                objectColor = type.LineColor;
                            }
                        }
                    }
                }
            }

            // If there is just one face we create the 3D object directly and we have no children. 
            if (count == 1)
            {
                if (!CreateSingleObject(element, facePool, newObject))
                    return false;
            }
            // If we have more then one face it means that we have different materials and we need to create a parent and some children here.
            else if (count > 1)
            {
                CreateObjectWithChildren(element, facePool, categoryName, newObject);
            }

            if (objectColor != null)
            {
                newObject.ObjectColor = objectColor;
            }

            // These values are applied after CreateSingleObject and CreateObjectWithChildren, so
            // they replace any colour or transparency that the face material set on the parent
            // object.
            if (objectTransparency != 0)
            {
                newObject.Transparency = objectTransparency;
            }

            // Child objects are not inserted here; the caller attaches them to its parent object,
            // which is inserted later.
            if (hasParent)
            {
                _mONewObject = newObject;
                return false;
            }

            // Finally we insert the object into the U3D file. 
            if (u3D != null)
                Insert3DObject(u3D, newObject, null);

            return true;
        }

        /// <summary>
        /// Groups the faces by its material.
        /// </summary>
        /// <param name="element">The revit element.</param>
        /// <param name="solid">The solid object.</param>
        /// <param name="facePool">A collection of all faces grouped by its materials.</param>
        private void GroupFaces(Element element, Solid solid, Dictionary<string, List<Face>> facePool)
        {
            // Iterate through all faces and group them by there material ids.
            foreach (Face face in solid.Faces)
            {
                var regions = face.GetRegions();

                if (regions != null && regions.Count > 0)
                {
                    foreach (var region in regions)
                    {
                        var material = GetMaterial(element, region);
                        var color = string.Empty;
                        if (material != null)
                            color = material.Color.Red + "-" + material.Color.Blue + "-" + material.Color.Green;

                        if (!facePool.ContainsKey(color))
                            facePool[color] = new List<Face>();
                        facePool[color].Add(region);
                    }
                }
                else
                {
                    var material = GetMaterial(element, face);
                    {
                        var color = string.Empty;
                        // Only whole faces check IsValid on the colour. Split regions use the
                        // colour even when it is invalid.
                        if (material != null && material.Color.IsValid)
                            color = material.Color.Red + "-" + material.Color.Blue + "-" + material.Color.Green;

                        if (!facePool.ContainsKey(color))
                            facePool[color] = new List<Face>();
                        facePool[color].Add(face);
                    }
                }
            }
        }

        /// <summary>
        /// Create a 3D object which contains children objects grouped by material. 
        /// </summary>
        /// <param name="element">The revit element.</param>
        /// <param name="facePool">The collection of faces grouped by material.</param>
        /// <param name="categoryName">The category name.</param>
        /// <param name="newObject">The object to assign the faces to.</param>
        private void CreateObjectWithChildren(Element element, Dictionary<string, List<Face>> facePool, string categoryName, Revit3DObject newObject)
        {
            // In this case we have different faces with different materials. 
            foreach (var key in facePool.Keys)
            {
                var name = string.Empty;
                var faces = facePool[key];
                // The name and material of the child come from the first face in the group. Other
                // faces in that group may have different materials of the same colour.
                var faceMaterial = GetMaterial(element, faces[0]);
                if (faceMaterial != null)
                    name = faceMaterial.Name;

                // Each face gets its own child but without children.
                var childObject = new Revit3DObject(name, categoryName, element);
                // If we have a material we are be able to set the color and transparency here
                // otherwise we set the default color here.
                if (key != string.Empty)
                {
                    if (faceMaterial != null)
                    {
                        SetElementColorAndTransparency(element, faceMaterial, childObject);
                        childObject.ObjectMaterial = faceMaterial;
                    }
                    else
                        childObject.ObjectColor = new Color(128, 128, 128);
                }
                else
                    childObject.ObjectColor = new Color(128, 128, 128);

                foreach (var face in faces)
                {
                    var mesh = face.Triangulate();
                    childObject.Meshes.Add(mesh);
                }

                // Try to add it to our object list.
                if (childObject.Meshes.Count != 0)
                    newObject.Children.Add(childObject);
            }
        }

        /// <summary>
        /// Find the element color and transparency.
        /// </summary>
        /// <param name="element">The <c>Element</c> to find the color and transparency.</param>
        /// <param name="material">The <c>Material</c> to find the color and transparency in.</param>
        /// <returns>The <c>Color</c> and transparency <c>Int32</c> value.</returns>
        protected virtual System.Tuple<Color, int> GetElementColorAndTransparency(Element element, Material material)
        {
            return new System.Tuple<Color, int>(new Color(255, 255, 255), 1);
        }

        private void SetElementColorAndTransparency(Element element, Material material, Revit3DObject obj)
        {
            var tuple = GetElementColorAndTransparency(element, material);
            obj.ObjectColor = tuple.Item1;
            obj.Transparency = tuple.Item2;
        }

        /// <summary>
        /// Combines element, material and view transparency in the range 0..100, where 100 means
        /// fully transparent. A non-zero view value takes priority over the element value.
        /// </summary>
        protected int CalculateTransparency(int elementTr, int materialTr, int viewTr)
        {
            var tr = materialTr;

            if (0 != viewTr)
            {
                // Blends material transparency toward the view override: at viewTr 0 this is
                // materialTr; e.g. materialTr 50, viewTr 40 gives round(50 * (27.4 - 10.8) / 55 +
                // 40) = round(55.09) = 55.
                tr = (int)Math.Round(materialTr * ((27.4 - 0.27 * viewTr) / 55) + viewTr);
            }
            else if (0 != elementTr)
            {
                // Used only when the view sets no transparency; e.g. elementTr 20, materialTr 30
                // gives round(20 * (0.9 + (5.6 - 8.4) / 55) + 15) = round(32.98) = 33.
                tr = (int)Math.Round(elementTr * (0.9 + (5.6 - 0.28 * materialTr) / 55) + materialTr / 2.0);
            }
            // Results are capped at 100 but not floored, so negative inputs pass through
            // unchanged; the caller turns this into opacity as 1 - tr / 100.
            if (tr > 100)
                return 100;
            return tr;
        }

        /// <summary>
        /// Create a 3D object which has none children because all faces are grouped by there material.
        /// </summary>
        /// <param name="element">The revit element.</param>
        /// <param name="facePool">The collection of faces grouped by material.</param>
        /// <param name="newObject">The object to assign the faces to.</param>
        private bool CreateSingleObject(Element element, Dictionary<string, List<Face>> facePool, Revit3DObject newObject)
        {
            // Only called when facePool holds exactly one key.
            var materialKey = facePool.Keys.First();
            var faces = facePool[materialKey];

            foreach (var face in faces)
            {
                var mesh = face.Triangulate();
                newObject.Meshes.Add(mesh);
            }

            if (newObject.Meshes.Count == 0)
                return false;

            var material = GetMaterial(element, faces[0]);

            // Set the color if we have one otherwise we set the default color.
            if (materialKey != string.Empty)
            {
                SetElementColorAndTransparency(element, material, newObject);
                newObject.ObjectMaterial = material;
            }
            else
                newObject.ObjectColor = new Color(128, 128, 128);
            return true;
        }

        /// <summary>
        /// Create a complete object by geometry. This is the default creation procedure.
        /// </summary>
        /// <param name="element">The revit element.</param>
        /// <param name="u3D">The U3D file.</param>
        /// <param name="objectName">The name of the element.</param>
        /// <param name="categoryName">The category name.</param>
        /// <param name="solid">The solid geometry object.</param>
        private void CreateCompleteObject(Element element, U3DFile u3D, string objectName, string categoryName, Solid solid)
        {
            var newObject = new Revit3DObject(objectName, categoryName, element);

            // We don't differentiate the different materials here even if all faces have no material.
            foreach (Face face in solid.Faces)
            {
                var mesh = face.Triangulate();
                newObject.Meshes.Add(mesh);
                // The first face with a material decides the colour and material for the whole
                // object. Later faces are triangulated but do not change it.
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
                newObject.ObjectColor = new Color(128, 128, 128);

            // Insert the object into the U3D file.
            if (u3D != null)
                Insert3DObject(u3D, newObject, null);
        }

        /// <summary>
        /// Adds a 3D objects which consists of polylines. 
        /// </summary>
        /// <param name="element">The revit element.</param>
        /// <param name="polyLine">The polyline.</param>
        /// <param name="u3D">The U3D file.</param>
        /// <param name="parentGeoObject">The parent geometry element.</param>
        protected internal void Add3DObject(Element element, PolyLine polyLine, U3DFile u3D, GeometryObject parentGeoObject)
        {
            // Get elements category name.
            var categoryName = Revit3DModel.GenericCategory;

            if (element.Category != null)
                categoryName = element.Category.Name;

            var newObject = new Revit3DObject(element.Name, categoryName, element);

            if (newObject.PolyLines == null)
                newObject.PolyLines = new List<PolyLine>();

            newObject.PolyLines.Add(polyLine);

            newObject.ObjectColor = new Color(0, 0, 0);

            // Insert the object into the U3D file.
            if (u3D != null)
                Insert3DObject(u3D, newObject, null);
        }

        /// <summary>
        /// Determine the material which is assigned to the mesh object.
        /// </summary>
        /// <param name="element">The revit element.</param>
        /// <param name="mesh">The mesh to determine the material from.</param>
        /// <returns>The material, otherwise null.</returns>
        protected Material GetMaterial(Element element, Mesh mesh)
        {
            if (mesh == null)
                return null;

            // Id -1 means no material; in that case the category material is used if the category
            // has one.
            if (mesh.MaterialElementId.IntegerValue == -1 && element.Category != null && element.Category.Material != null)
            {
                // Current  does not provide a way for determining whether a material applies to a given
                // Mesh or Face. It is incredibly common for the Category Material to be set when the Mesh/Face material is not.
                // Therefore, we override The Category Material if it is not set and use it to match a color (later).
                return element.Category.Material;
            }
            return GetMaterial(mesh.MaterialElementId);
        }

        /// <summary>
        /// Determine the material which is assigned to the face.
        /// </summary>
        /// <param name="element">The revit element.</param>
        /// <param name="face">The face to determine the material from.</param>
        /// <returns>The material, otherwise null.</returns>
        protected Material GetMaterial(Element element, Face face)
        {
            if (face.MaterialElementId.IntegerValue == -1 && element.Category != null && element.Category.Material != null)
            {
                // Current  does not provide a way for determining whether a material applies to a given
                // Mesh or Face. It is incredibly common for the Category Material to be set when the Mesh/Face material is not.
                // Therefore, we override The Category Material if it is not set and use it to match a color (later).
                return element.Category.Material;
            }

            return GetMaterial(face.MaterialElementId);
        }

        /// <summary>
        /// Determine the material to a given material id.
        /// </summary>
        /// <param name="materialElementId">The material id.</param>
        /// <returns>The material which has been searched, otherwise null.</returns>
        protected Material GetMaterial(ElementId materialElementId)
        {
            // The material table is filled once, on first use, and then kept for the lifetime of
            // this instance. Materials added to the document later are not seen.
            if (_mOMaterialMap == null)
            {
                GetAllMaterials();
            }

            // ReSharper disable once PossibleNullReferenceException
            var index = materialElementId.IntegerValue;
            // An unknown id, including -1, finds nothing in the Hashtable, so the result is null
            // and no exception is thrown.
            return (Material)_mOMaterialMap[index];
        }

        /// <summary>
        /// Get all materials of the active document.
        /// </summary>
        private void GetAllMaterials()
        {
            _mOMaterialMap = new Hashtable();
            // get access to all the materials in the model...
            var materialCollector = CurrentDocument == null ? new FilteredElementCollector(ExportedDocument.Document).OfClass(typeof(Material)) : new FilteredElementCollector(CurrentDocument).OfClass(typeof(Material));
            var itor = materialCollector.GetElementIterator();
            itor.Reset();
            while (itor.MoveNext())
            {
                var e = itor.Current;
                var material = e as Material;
                if (material == null)
                {
                    continue;
                }
                // save them off by their ElementId...
                _mOMaterialMap.Add((material).Id.IntegerValue, material);
            }
        }

        /// <summary>
        /// Adds a 3D object to the U3D file.
        /// </summary>
        /// <param name="u3D">The current U3D file.</param>
        /// <param name="obj">Revit object.</param>
        /// <param name="parent">Name of the parent object.</param>
        protected internal void Insert3DObject(U3DFile u3D, Revit3DObject obj, string parent)
        {
            if (parent != null)
            {
                parent = EscapeXmlEntities(parent);
            }

            // Clipping with the section box happens below only when _mOActiveView has been set
            // through ActiveView.
            var faceList = new List<U3DBaseFace>();
            List<BBVector3> vertices;

            // Objects without a parent are placed below their category node.
            var category = parent;
            if (string.IsNullOrEmpty(parent))
            {
                category = Revit3DModel.GenericCategory;
                if (CategorySet.CategoryExists(obj.Category))
                    category = obj.Category;
            }

            // A parent becomes a group node under its type node, and each child is inserted
            // recursively with the group's name as its parent. The parent's own meshes are not
            // written.
            if (obj.Children.Count != 0) // If we have children we have to ignore the main object because we create at least one object per child.
            {
                var nameX = obj.Name + " - " + obj.Category;

                string keyX;
                var typeNode = GetTypeNode(obj);

                if (typeNode == null)
                {
                    typeNode = AddTypeNode(obj);

                    var newTypeModelNode = typeNode.Value.Value;
                    keyX = typeNode.Value.Key;
                    if (string.IsNullOrEmpty(parent))
                    {
                        // Type metadata is made only for top-level objects. _mSMetadata is a
                        // shared buffer that is filled, used once and then cleared, so each node
                        // only picks up metadata generated for it.
                        GenerateMetadata(obj.RevitElement, true);
                    }

                    if (!string.IsNullOrEmpty(_mSMetadata))
                    {
                        var metaData = new U3DMetaData(_mSMetadata);
                        newTypeModelNode.AddMetaData(metaData);
                        _mSMetadata = null;
                    }

                    var parentNode = new U3DParentNode(category);
                    newTypeModelNode.SetParentNode(parentNode);
                    u3D.NodePalette.Add(keyX, newTypeModelNode);
                }
                else
                {
                    keyX = typeNode.Value.Key;
                }

                var name = GetName(nameX, obj.RevitElement);

                var newParent = new U3DParentNode(keyX);
                var newGroupNode = new U3DBlockGroupNode(name, category);

                // Clears any parents set by the constructor so the group hangs only below the type
                // node.
                if (newGroupNode.ParentNodes != null)
                {
                    newGroupNode.ParentNodes = null;
                }

                newGroupNode.SetParentNode(newParent);

                u3D.NodePalette.Add(name, newGroupNode);
                if (string.IsNullOrEmpty(parent))
                {
                    GenerateMetadata(obj.RevitElement, false);
                }

                if (!string.IsNullOrEmpty(_mSMetadata))
                {
                    var metaData = new U3DMetaData(_mSMetadata);
                    newGroupNode.AddMetaData(metaData);
                    _mSMetadata = null;
                }

                foreach (Revit3DObject childX in obj.Children)
                {
                    Insert3DObject(u3D, childX, name);
                }
                return;
            }

            var xfrm = GetTransformationMatrix(DataTransform);

            if (obj.PolyLines != null && obj.PolyLines.Count > 0)
            {
                vertices = new List<BBVector3>();

                foreach (var polyLine in obj.PolyLines)
                {
                    foreach (var vertex in polyLine.GetCoordinates())
                    {
                        var point = new BBVector3((float)vertex.X, (float)vertex.Y, (float)vertex.Z);

                        // Each polyline is turned into separate segments. From the third point
                        // onward the previous point is repeated, so consecutive pairs form lines.
                        // For points A B C this gives A B B C.
                        if (vertices.Count > 1)
                            vertices.Add(vertices[vertices.Count - 1]);

                        vertices.Add(point);
                    }
                }

                // A line set needs an even number of positions, two per line, so an odd count is
                // padded by repeating the last point.
                if (vertices.Count % 2 == 1)
                    vertices.Add(vertices[vertices.Count - 1]);

                // Add name and category name together to find duplicates so we
                // can avoid adding twice.
                var name = string.Format("{0} - {1}", obj.Name, obj.Category);

                // Children are named after their parent plus a fixed suffix. GetName then makes
                // these names unique.
                if (obj.Parent != null)
                    name = parent + CoreLoc.Translated.StrElement;

                // Create a model node
                U3DBlockModelNode newModelNode;
                U3DParentNode parentNode;
                // Children hang directly under the parent group. Top-level objects hang under a
                // shared type node named after "Name - Category".
                if (parent != null)
                {
                    name = GetName(string.IsNullOrEmpty(name) ? "-" : name, obj.RevitElement);

                    var nameY = name;
                    newModelNode = new U3DBlockModelNode(nameY, name);
                    parentNode = new U3DParentNode(category, xfrm);
                }
                else
                {
                    // Try to get the type node.
                    string keyY;
                    var typeNode = GetTypeNode(obj);
                    if (typeNode == null)
                    {
                        typeNode = AddTypeNode(obj);
                        var newTypeModelNode = typeNode.Value.Value;
                        keyY = typeNode.Value.Key;

                        if (string.IsNullOrEmpty(parent))
                        {
                            GenerateMetadata(obj.RevitElement, true);
                        }

                        if (!string.IsNullOrEmpty(_mSMetadata))
                        {
                            var metaData = new U3DMetaData(_mSMetadata);
                            newTypeModelNode.AddMetaData(metaData);
                            _mSMetadata = null;
                        }

                        var typeParentNode = new U3DParentNode(category);
                        newTypeModelNode.SetParentNode(typeParentNode);
                        u3D.NodePalette.Add(keyY, newTypeModelNode);
                    }
                    else
                    {
                        keyY = typeNode.Value.Key;
                    }

                    name = GetName(string.IsNullOrEmpty(name) ? "-" : name, obj.RevitElement);

                    // Name and key has to be the same.
                    var nameZ = name;
                    newModelNode = new U3DBlockModelNode(nameZ, nameZ);
                    parentNode = new U3DParentNode(keyY, xfrm);
                }

                if (string.IsNullOrEmpty(parent))
                {
                    GenerateMetadata(obj.RevitElement, false);
                }

                if (!string.IsNullOrEmpty(_mSMetadata))
                {
                    var metaData = new U3DMetaData(_mSMetadata);
                    newModelNode.AddMetaData(metaData);
                    _mSMetadata = null;
                }

                newModelNode.SetParentNode(parentNode);

                u3D.NodePalette.Add(name, newModelNode);
                
                var localVertices = vertices.ToArray();

                // ReSharper disable once PossibleNullReferenceException
                var sectionBox = _mOActiveView.GetSectionBox();
                
                // This clip is the line counterpart of the mesh clip below. As for meshes, these
                // points are moved into host space first and back afterwards.
                TransformLinkPoints(DataTransform, ref localVertices);

                if (m_bUseSectionBox && sectionBox != null && sectionBox.Enabled && localVertices != null && localVertices.Length > 0)
                {
                    // Call MeshUtility.IntersectLines to wrap the boundings
                    if (!sectionBox.Transform.IsIdentity || ProcessingLinkedFiles)
                        MeshUtility.IntersectLines(
                            GetBoundingPlanes(sectionBox),
                            ref localVertices);
                }

                TransformLinkPoints(DataTransform.Inverse, ref localVertices);

                if (localVertices.Length != 0)
                {
                    U3DBlockLineSet lineSet = (U3DBlockLineSet)U3DBlockLineSet.GetDefault(null);

                    lineSet.Positions = localVertices;
                    lineSet.PositionCount = (uint)localVertices.Length;
                    // Each line uses two consecutive positions; for example, 6 positions give 3
                    // lines.
                    lineSet.LineSetDescription.LineCount = lineSet.PositionCount / 2;
                    lineSet.LineSetDescription.PositionCount = lineSet.PositionCount;

                    U3DBlockLineSetContinuation lineSetContinuation = new U3DBlockLineSetContinuation(lineSet, name, localVertices);

                    lineSet.SetContinuation(lineSetContinuation);

                    lineSet.SetName(name);

                    // Create Collor and Shading attributes
                    BBColor4 diffuseColor;
                    var oldShaderId = AttachShaderModifier(u3D, newModelNode, obj, out diffuseColor);

                    // Create color and attributes
                    lineSet.DiffuseColors = new BBColor4[lineSet.PositionCount];
                    lineSet.DiffuseColorsList = new List<BBColor4>();
                    for (var i = 0; i < lineSet.PositionCount; i++)
                    {
                        lineSet.DiffuseColors[i] = diffuseColor;
                        lineSet.DiffuseColorsList.Add(diffuseColor);
                    }
                    lineSet.LineSetDescription.DiffuseColorCount = lineSet.PositionCount;
                    lineSet.DiffuseCount = lineSet.PositionCount;

                    foreach (var lineInfo in lineSet.LineInfo)
                    {
                        lineInfo.HasDiffuseColors[0] = true;
                        lineInfo.HasDiffuseColors[1] = true;
                        lineInfo.DiffuseColorIndices[0] = lineInfo.FirstPositionIndex;
                        lineInfo.DiffuseColorIndices[1] = lineInfo.SecondPositionIndex;
                    }

                    // Add Shading Description
                    var shadingDescription = new U3DShadingDescription
                    {
                        Attributes = U3DShadingDescription.ShadingFlags.Lighting,
                        OriginalShadingID = (uint)(oldShaderId + 1)
                    };

                    // OriginalShadingID is one more than the value returned by
                    // AttachShaderModifier, matching the "shader_" numbering.
                    lineSet.LineSetDescription.AddShadingDescription(shadingDescription);

                    u3D.ModelResourcePalette.Add(lineSet.Name, lineSet);
                    _mIObjCount++;
                }
            }

            // Now we start with creating the faces... :)
            vertices = new List<BBVector3>();
            var localIndices = new List<int>();

            foreach (var mesh in obj.Meshes)
            {
                if (mesh == null)
                    continue;

                // Offset for this mesh's triangle indices, because all meshes are concatenated
                // into one vertex list; for example, a second mesh after 8 vertices has its index
                // 0 stored as 8.
                var index = vertices.Count();

                foreach (var vert in mesh.Vertices)
                {
                    var point = new BBVector3(vert.X, vert.Y, vert.Z);
                    vertices.Add(point);
                }

                for (var j = 0; j < mesh.NumTriangles; j++)
                {
                    var tri = mesh.get_Triangle(j);
                    localIndices.Add((int)tri.get_Index(0) + index);
                    localIndices.Add((int)tri.get_Index(1) + index);
                    localIndices.Add((int)tri.get_Index(2) + index);
                }
            }

            var localVertexArray = vertices.ToArray();

            var bbXYZ = _mOActiveView.GetSectionBox();

            // The section box is in host-model coordinates. Vertices are moved into that space
            // before clipping and moved back afterwards, because the node transform xfrm is
            // applied again later.
            TransformLinkPoints(DataTransform, ref localVertexArray);

            if (m_bUseSectionBox && bbXYZ != null && bbXYZ.Enabled && localVertexArray != null && localVertexArray.Length > 0)
            {
                var indexArray = localIndices.ToArray();

                // Clipping happens only when the box is rotated or moved, or when a link is being
                // processed. An identity box on the host model is left unclipped.
                if (!bbXYZ.Transform.IsIdentity || ProcessingLinkedFiles)
                    MeshUtility.Intersect(GetBoundingPlanes(bbXYZ), ref localVertexArray, ref indexArray);

                // Clipping may remove every vertex. Indices are then cleared so that no face
                // refers to a missing position.
                if (localVertexArray != null && localVertexArray.Length > 0)
                {
                    localIndices = indexArray.ToList();
                }
                else
                {
                    localIndices = new List<int>();
                }
            }

            // Undoes the transform applied before clipping. TransformLinkPoints does nothing when
            // ParentId is 0, so host elements pass through untouched both times.
            TransformLinkPoints(DataTransform.Inverse, ref localVertexArray);

            var numOfFaces = 0;
            if (localIndices != null)
            {
                numOfFaces = localIndices.Count() / 3;
            }

            var indexCounter = 0;

            for (var i = 0; i < numOfFaces; i++)
            {
                var cornerArray = new U3DBaseCornerInfo[3];
                cornerArray[0] = new U3DBaseCornerInfo
                {
                    PositionIndex = (uint)localIndices[indexCounter],
                    NormalIndex = 0,
                    TextureCoordIndex = new uint[0],
                };
                cornerArray[1] = new U3DBaseCornerInfo
                {
                    PositionIndex = (uint)localIndices[indexCounter + 1],
                    NormalIndex = 0,
                    TextureCoordIndex = new uint[0],
                };
                cornerArray[2] = new U3DBaseCornerInfo
                {
                    PositionIndex = (uint)localIndices[indexCounter + 2],
                    NormalIndex = 0,
                    TextureCoordIndex = new uint[0],
                };

                var face = new U3DBaseFace(0, cornerArray);
                faceList.Add(face);
                indexCounter += 3;
            }

            if (faceList.Count > 0)
            {
                var name = string.Format("{0} - {1}", obj.Name, obj.Category);

                if (obj.Parent != null)
                    name = parent + CoreLoc.Translated.StrElement;

                if (parent != null)
                {
                    name = GetName(string.IsNullOrEmpty(name) ? "-" : name, obj.RevitElement);

                    // Create a model node
                    var nameX = name;
                    var newModelNode = new U3DBlockModelNode(nameX, name);
                    var parentNode = new U3DParentNode(category, xfrm);
                    // Child branch: parent is non-empty here, so no metadata is generated and the
                    // node gets none unless the buffer still holds an earlier value.
                    if (string.IsNullOrEmpty(parent))
                    {
                        GenerateMetadata(obj.RevitElement, false);
                    }

                    if (!string.IsNullOrEmpty(_mSMetadata))
                    {
                        var metaData = new U3DMetaData(_mSMetadata);
                        newModelNode.AddMetaData(metaData);
                        _mSMetadata = null;
                    }
                    newModelNode.SetParentNode(parentNode);

                    u3D.NodePalette.Add(nameX, newModelNode);

                    // And do the necessary config at this model node.
                    BBColor4 color;
                    var oldShaderId = AttachShaderModifier(u3D, newModelNode, obj, out color);

                    var rightHemisphere = new U3DBlockRightHemisphere(u3D, name, new List<U3DShadingDescription>()
                    {
                        new U3DShadingDescription()
                        {
                            OriginalShadingID = (uint)(oldShaderId + 1)
                        }
                    }, localVertexArray, null, faceList.ToArray(), new BBColor4[0], new BBColor4[0], new U3DTextureCoord[0]);
                    u3D.ModelResourcePalette.Add(name, rightHemisphere);

                    _mIObjCount++;
                }
                else
                {
                    string keyZ;
                    var typeNode = GetTypeNode(obj);
                    if (typeNode == null)
                    {
                        typeNode = AddTypeNode(obj);
                        var newTypeModelNode = typeNode.Value.Value;
                        keyZ = typeNode.Value.Key;

                        if (string.IsNullOrEmpty(parent))
                        {
                            GenerateMetadata(obj.RevitElement, true);
                        }

                        if (!string.IsNullOrEmpty(_mSMetadata))
                        {
                            var metaData = new U3DMetaData(_mSMetadata);
                            newTypeModelNode.AddMetaData(metaData);
                            _mSMetadata = null;
                        }

                        var typeParentNode = new U3DParentNode(category);
                        newTypeModelNode.SetParentNode(typeParentNode);
                        u3D.NodePalette.Add(keyZ, newTypeModelNode);
                    }
                    else
                    {
                        keyZ = typeNode.Value.Key;
                    }
                    
                    name = GetName(string.IsNullOrEmpty(name) ? "-" : name, obj.RevitElement);

                    // Name and key has to be the same.
                    var nameZ = name;
                    var newModelNode = new U3DBlockModelNode(nameZ, nameZ);
                    var newParentNode = new U3DParentNode(keyZ, xfrm);

                    if (string.IsNullOrEmpty(parent))
                    {
                        GenerateMetadata(obj.RevitElement, false);
                    }

                    if (!string.IsNullOrEmpty(_mSMetadata))
                    {
                        var metaData = new U3DMetaData(_mSMetadata);
                        newModelNode.AddMetaData(metaData);
                        _mSMetadata = null;
                    }

                    newModelNode.SetParentNode(newParentNode);

                    u3D.NodePalette.Add(nameZ, newModelNode);

                    // And do the necessary config at this model node.
                    BBColor4 color;
                    var oldShaderId = AttachShaderModifier(u3D, newModelNode, obj, out color);

                    var new_shading_desc = new U3DShadingDescription()
                    {
                        OriginalShadingID = (uint)(oldShaderId + 1)
                    };
                    var rightHemisphere = new U3DBlockRightHemisphere(u3D, name, new List<U3DShadingDescription>()
                    {
                        new_shading_desc
                    }, localVertexArray, null, faceList.ToArray(), new BBColor4[0], new BBColor4[0], new U3DTextureCoord[0]);
                    u3D.ModelResourcePalette.Add(name, rightHemisphere);

                    _mIObjCount++;
                }
            }
        }

        private void TransformLinkPoints(Transform t, ref BBVector3[] vertexArray)
        {
            // Only linked content, where ParentId is non-zero, is transformed. A null array is
            // left as it is.
            if (ParentId == 0 || vertexArray == null)
                return;

            for (var i = 0; i < vertexArray.Length; i++)
            {
                var newPoint = t.OfPoint(new XYZ(vertexArray[i].X, vertexArray[i].Y, vertexArray[i].Z));

                vertexArray[i] = new BBVector3(newPoint.X, newPoint.Y, newPoint.Z);
            }
        }

        /// <summary>
        /// Convert the Revit transform into a BB matrix. 
        /// </summary>
        /// <param name="transform">The <c>Transform</c> what should be converted into a BB matrix.</param>
        /// <returns>Converted native transform into a BBMatrix44.</returns>
        protected BBMatrix44 GetTransformationMatrix(Transform transform)
        {
            var xfrm = BBMatrix44.Identity;

            xfrm.M11 = transform.BasisX.X;
            xfrm.M12 = transform.BasisX.Y;
            xfrm.M13 = transform.BasisX.Z;
            xfrm.M21 = transform.BasisY.X;
            xfrm.M22 = transform.BasisY.Y;
            xfrm.M23 = transform.BasisY.Z;
            xfrm.M31 = transform.BasisZ.X;
            xfrm.M32 = transform.BasisZ.Y;
            xfrm.M33 = transform.BasisZ.Z;
            xfrm.M41 = transform.Origin.X;
            xfrm.M42 = transform.Origin.Y;
            xfrm.M43 = transform.Origin.Z;

            return xfrm;
        }

        /// <summary>
        /// Removes XML entities.
        /// </summary>
        /// <param name="inputString">The input string.</param>
        /// <returns>Returns the given string with removed XML entities.</returns>
        protected string EscapeXmlEntities(string inputString)
        {
            if (TdSettings == null || !TdSettings.RemoveCharacters)
            {
                return inputString;
            }
            // Keeps only characters from space up to U+007F and drops everything else, including
            // accented letters and line breaks.
            inputString = Regex.Replace(inputString, @"[^\u0020-\u007F]", "");

            return inputString;
        }

        /// <summary>
        /// Retrievs the type node for a given revit object.
        /// </summary>
        /// <param name="revitObject">The revit object from which to retrieve the type node for.</param>
        /// <returns>Returns the type node.</returns>
        protected KeyValuePair<string, U3DBlockModelNode>? GetTypeNode(Revit3DObject revitObject)
        {
            if (m_oTypeNodes == null)
                return null;

            // The lookup key has to be built exactly as in AddTypeNode, "Name - Category", or type
            // nodes get created twice and their names collide.
            var revitCategory = revitObject.Name + " - " + revitObject.Category;

            if (!m_oTypeNodes.ContainsKey(revitCategory))
                return null;

            return m_oTypeNodes[revitCategory];
        }

        /// <summary>
        /// Generates a meta data string for the given revit elements.
        /// </summary>
        /// <param name="element">The revit element..</param>
        /// <param name="type">Flag which determine if the element is a type or not. </param>
        protected void GenerateMetadata(Element element, bool type = false)
        {
            // The buffer is reset first, so that when properties are disabled, an error occurs or
            // there are no properties, the empty string stops metadata from being attached.
            _mSMetadata = string.Empty;
            if (!TdSettings.ExportProperties || element == null)
                return;

            try
            {
                using (var output = new StringWriter())
                {
                    var propertyCount = 0;

                    var settings = new XmlWriterSettings
                    {
                        OmitXmlDeclaration = true
                    };

                    using (var xw = XmlWriter.Create(output, settings))
                    {
                        xw.WriteStartElement("namespace");
                        xw.WriteAttributeString("name", "Mirilix Revit PDF Plugin");
                        if (!type)
                        {
                            propertyCount = GenerateInstance(element, xw, propertyCount);
                        }
                        else
                        {
                            propertyCount = GenerateType(element, xw, propertyCount);
                        }
                        xw.WriteEndElement();
                    }

                    // Metadata is produced only when at least one item was written, so an empty
                    // namespace element never gets out.
                    if (propertyCount > 0)
                    {
                        _mSMetadata = output.ToString();
                    }
                }
            }
            catch (Exception)
            {
                // nothing to do, sorry.
            }
        }

        /// <summary>
        /// Generate type meta data for a revit element.
        /// </summary>
        /// <param name="element">The revit element.</param>
        /// <param name="xw">The <c>XmlWriter</c> to generate the meta data.</param>
        /// <param name="pc">The parameter count</param>
        /// <returns>The increased parameter count.</returns>
        private int GenerateType(Element element, XmlWriter xw, int pc)
        {
            var type = element.GetTypeId();

            var elementType = element.Document.GetElement(type) as ElementType;

            if (elementType != null && elementType.Parameters != null)
            {
                foreach (Autodesk.Revit.DB.Parameter p in elementType.Parameters)
                {
                    var name = string.Empty;
                    if (p.Definition != null)
                        name = p.Definition.Name;
                    if (!string.IsNullOrEmpty(name))
                    {
                        var value = string.Empty;
                        // Type parameters format integers and doubles as raw numbers, without
                        // units. Instance parameters instead use the value string and fall back to
                        // the raw string.
                        switch (p.StorageType)
                        {
                            case StorageType.ElementId:
                            {
                                var element1 = element.Document.GetElement(p.AsElementId());
                                if (element1 != null)
                                    value = element1.Name;
                            }
                                break;
                            case StorageType.Integer:
                            {
                                try
                                {
                                    value = p.AsInteger().ToString();
                                }
                                catch
                                {
                                    // ignored
                                }
                            }
                                break;
                            case StorageType.Double:
                            {
                                try
                                {
                                    value = p.AsDouble().ToString();
                                }
                                catch
                                {
                                    // ignored
                                }
                            }
                                break;
                            default:
                            {
                                value = p.AsValueString();
                                if (string.IsNullOrEmpty(value))
                                    value = p.AsString();
                            }
                                break;
                        }
                        if (value == null)
                            value = string.Empty;

                        xw.WriteStartElement("item");
                        xw.WriteAttributeString("name", EscapeXmlEntities(name));
                        xw.WriteAttributeString("value", EscapeXmlEntities(value));
                        xw.WriteEndElement();
                        pc++;
                    }
                }
            }
            return pc;
        }

        /// <summary>
        /// Generate instance meta data for a revit element.
        /// </summary>
        /// <param name="element">The revit element.</param>
        /// <param name="xw">The <c>XmlWriter</c> to generate the meta data.</param>
        /// <param name="pc">The parameter count</param>
        /// <returns>The increased parameter count.</returns>
        private int GenerateInstance(Element element, XmlWriter xw, int pc)
        {
            string name, value;
            var parameters = element.Parameters;
            if (parameters != null)
            {
                if (IsGenericModel)
                {
                    AddGenericModelElementMetadata(element, xw, ref pc, parameters);
                }
                else
                {
                    foreach (Autodesk.Revit.DB.Parameter p in parameters)
                    {
                        name = string.Empty;
                        if (p.Definition != null)
                            name = p.Definition.Name;
                        if (!string.IsNullOrEmpty(name))
                        {
                            value = string.Empty;
                            if (p.StorageType == StorageType.ElementId)
                            {
                                var element1 = element.Document.GetElement(p.AsElementId());
                                if (element1 != null)
                                    value = element1.Name;
                            }
                            else
                            {
                                value = p.AsValueString();
                                if (string.IsNullOrEmpty(value))
                                    value = p.AsString();
                            }
                            if (value == null)
                                value = string.Empty;

                            xw.WriteStartElement("item");
                            xw.WriteAttributeString("name", EscapeXmlEntities(name));
                            xw.WriteAttributeString("value", EscapeXmlEntities(value));
                            xw.WriteEndElement();
                            pc++;
                        }
                    }
                }
            }

            // The element id is always added as the last item, and a failure here is swallowed so
            // that earlier items are kept.
            try
            {
                name = CoreLoc.Translated.StrElementID;
                value = element.Id.IntegerValue.ToString();
                xw.WriteStartElement("item");
                xw.WriteAttributeString("name", EscapeXmlEntities(name));
                xw.WriteAttributeString("value", EscapeXmlEntities(value));
                xw.WriteEndElement();

                pc++;
            }
            catch
            {
                // ignored
            }

            return pc;
        }

        /// <summary>
        /// Wrap this method to deliver the meta data for a revit material.
        /// </summary>
        /// <param name="material">The revit material.</param>
        /// <returns></returns>
        protected string GenerateMaterialMetadata(Material material)
        {
            if (material == null)
                return string.Empty;

            try
            {
                using (var output = new StringWriter())
                {
                    var propertyCount = 0;

                    var settings = new XmlWriterSettings
                                   {
                                       OmitXmlDeclaration = true
                                   };

                    using (var xw = XmlWriter.Create(output, settings))
                    {
                        xw.WriteStartElement("namespace");
                        xw.WriteAttributeString("name", "Mirilix Revit PDF Plugin");

                        var parameters = material.Parameters;
                        if (parameters != null)
                        {
                            foreach (Autodesk.Revit.DB.Parameter p in parameters)
                            {
                                var locName = p.Definition != null ? p.Definition.Name : string.Empty;
                                if (!string.IsNullOrEmpty(locName))
                                {
                                    string value;
                                    if (p.StorageType == StorageType.ElementId)
                                    {
                                        var element = material.Document.GetElement(p.AsElementId());
                                        value = element != null ? element.Name : string.Empty;
                                    }
                                    else
                                    {
                                        value = string.IsNullOrEmpty(p.AsValueString()) ? p.AsString() : p.AsValueString();
                                    }

                                    xw.WriteStartElement("item");
                                    xw.WriteAttributeString("name", EscapeXmlEntities(locName));
                                    xw.WriteAttributeString("value", string.IsNullOrEmpty(value) ? string.Empty : EscapeXmlEntities(value));
                                    xw.WriteEndElement();
                                    propertyCount++;
                                }
                            }
                        }
                        xw.WriteEndElement();
                    }

                    if (propertyCount > 0)
                    {
                        return output.ToString();
                    }
                }
            }
            catch (Exception)
            {
                // nothing to do, sorry.
            }

            return string.Empty;
        }

        #region Shader, Material Attributes

        /// <summary>
        /// Attaches a shader to the given model node.
        /// </summary>
        /// <param name="u3D">The U3D file to attach the sader to.</param>
        /// <param name="newModelNode">The model node.</param>
        /// <param name="obj">The revit object.</param>
        /// <param name="diffuseColor">The return valuefor the diffuse color.</param>
        /// <returns>The original shader id.</returns>
        protected int AttachShaderModifier(U3DFile u3D, U3DBlockModelNode newModelNode, Revit3DObject obj, out BBColor4 diffuseColor)
        {
            var material = U3DBlockMaterialResource.GetDefault(null);
            material.SetName("material_" + _mIObjCount);

            // Apply material data
            if (obj.ObjectColor == null)
            {
                // Mid grey is used when no colour is set. In that case opacity is left at the
                // resource's default and the object's Transparency is ignored.
                material.DiffuseColor = new BBColor4(0.5f, 0.5f, 0.5f);
            }
            else
            {
                float red = obj.ObjectColor.Red / 255.0F;
                float green = obj.ObjectColor.Green / 255.0F;
                float blue = obj.ObjectColor.Blue / 255.0F;
                material.DiffuseColor = new BBColor4(red, green, blue);
                // Transparency 0..100 maps to opacity 1..0; for example, transparency 30 gives
                // opacity 0.7.
                material.Opacity = 1.0f - (obj.Transparency / 100.0f);
            }

            diffuseColor = material.DiffuseColor;

            // Materials with the same colour and opacity share one material and shader. An object
            // without a colour keeps the default opacity, so its key depends on that default.
            var materialKey = material.DiffuseColor.Red + "-" + material.DiffuseColor.Green + "-" + material.DiffuseColor.Blue + "-" + material.Opacity;

            int refID;
            if (!_mOMatterialDescription.ContainsKey(materialKey))
            {
                // The shader index is one less than the palette count before this material is
                // added. The model node refers to "shader_" + refID, and each shading description
                // uses refID + 1, so both must stay in step with this numbering.
                refID = u3D.MaterialResourcePalette.Count - 1;

                _mOMatterialDescription.Add(materialKey, refID);
                u3D.MaterialResourcePalette.Add(material.Name, material);

                // Prepare shader attribute
                var shader = U3DBlockLitTextureShader.GetDefault(null);
                shader.SetName("shader_" + refID);
                shader.SetMaterialName(material.Name);

                u3D.LitTextureShaderResourcePalette.Add(shader.Name, shader);
            }
            else
            {
                refID = _mOMatterialDescription[materialKey];
            }

            // Attach Shader
            newModelNode.SetShadingModifier("shader_" + refID, ShaderAttribFlags.Lighting | ShaderAttribFlags.NormalsInFaces);

            return refID;
        }
        #endregion


        /// <summary>
        /// Ensures the object a unique name and saves it into the known name list.
        /// </summary>
        /// <param name="name">The name which should be checked.</param>
        /// <param name="element">The revit element.</param>
        /// <returns>The <paramref name="name" /> with added index or original name.</returns>
        protected string GetName(string name, Element element)
        {
            // Characters are stripped before the ID suffix is added and before the duplicate
            // lookup, so two names that differ only in stripped characters count as duplicates.
            name = EscapeXmlEntities(name);

            if (element != null && TdSettings != null && TdSettings.UseRevitID)
            {
                name = name + CoreLoc.Translated.StrID + element.Id.IntegerValue;
            }

            if (_mONamesList.ContainsKey(name))
            {
                // ReSharper disable once PossibleInvalidOperationException
                var i = _mONamesList[name]++;
                // The suffixed name is not itself added to the list, so a literal name equal to an
                // earlier suffixed one is not caught.
                return name + " - " + _mONamesList[name];
            }

            var start = 1;
            if (TdSettings != null && !TdSettings.UseRevitID)
            {
                start = 0;
            }
            _mONamesList.Add(name, start);
            return name;
        }

        /// <summary>
        /// Gets the section box boundaries in an array.
        /// </summary>
        /// <param name="bbXYZ"></param>
        /// <returns></returns>
        private static BBPlane[] GetBoundingPlanes(BoundingBoxXYZ bbXYZ)
        {
            Func<XYZ, BBVector3> getVector3 = (XYZ v) => new BBVector3(v.X, v.Y, v.Z);

            // Each lower corner coordinate is projected only along its own axis from the box
            // origin. A plane is defined by a point and a normal, so only the offset along that
            // normal matters.
            var zeroX = bbXYZ.Transform.Origin + bbXYZ.Transform.BasisX * bbXYZ.Min.X;
            var zeroY = bbXYZ.Transform.Origin + bbXYZ.Transform.BasisY * bbXYZ.Min.Y;
            var zeroZ = bbXYZ.Transform.Origin + bbXYZ.Transform.BasisZ * bbXYZ.Min.Z;

            var oneX = bbXYZ.Transform.Origin + bbXYZ.Transform.BasisX * bbXYZ.Max.X;
            var oneY = bbXYZ.Transform.Origin + bbXYZ.Transform.BasisY * bbXYZ.Max.Y;
            var oneZ = bbXYZ.Transform.Origin + bbXYZ.Transform.BasisZ * bbXYZ.Max.Z;

            // The three Min planes point along +Basis and the three Max planes point along -Basis,
            // so each normal faces into the box; clipping keeps the side the normal points to.
            return new BBPlane[]
            {
                new BBPlane(
                    getVector3(zeroX),
                    getVector3(bbXYZ.Transform.BasisX)),
                new BBPlane(
                    getVector3(zeroY),
                    getVector3(bbXYZ.Transform.BasisY)),
                new BBPlane(
                    getVector3(zeroZ),
                    getVector3(bbXYZ.Transform.BasisZ)),
                new BBPlane(
                    getVector3(oneX),
                    -getVector3(bbXYZ.Transform.BasisX)),
                new BBPlane(
                    getVector3(oneY),
                    -getVector3(bbXYZ.Transform.BasisY)),
                new BBPlane(
                    getVector3(oneZ),
                    -getVector3(bbXYZ.Transform.BasisZ)),
            };
        }
        
        /// <summary>
        /// Adds a type node to the internal dictionary.
        /// </summary>
        /// <param name="revitObject">The revit object from which to retrieve the type node from.</param>
        protected KeyValuePair<string, U3DBlockModelNode>? AddTypeNode(Revit3DObject revitObject)
        {
            if (m_oTypeNodes == null)
                m_oTypeNodes = new Dictionary<string, KeyValuePair<string, U3DBlockModelNode>>();
            var revitCategory = revitObject.Name + " - " + revitObject.Category;

            string name;

            var localName = revitCategory;
            // An empty key becomes a single space so the node name is never empty.
            if (String.IsNullOrEmpty(localName))
            {
                localName = EMPTY_NAME;
            }

            // Uses the same counter as GetName, so a type node and an instance node with the same
            // text get different suffixes.
            if (_mONamesList.ContainsKey(localName))
            {
                // ReSharper disable once PossibleInvalidOperationException
                var i = _mONamesList[localName]++;
                name = localName + " - " + _mONamesList[localName];
            }
            else
            {
                var start = 1;
                if (TdSettings != null && !TdSettings.UseRevitID)
                {
                    start = 0;
                }
                _mONamesList.Add(localName, start);
                name = localName;
            }

            var node = new U3DBlockModelNode(name, name);
            var entry = new KeyValuePair<string, U3DBlockModelNode>(name, node);

            // The dictionary key stays the unsuffixed "Name - Category", so GetTypeNode finds the
            // entry, while the node itself may carry a suffixed name.
            m_oTypeNodes.Add(revitCategory, entry);

            return entry;
        }

        /// <summary>
        /// Adds a revit object to the dataset.
        /// </summary>
        protected internal Revit3DObject Add3DObject(Element element, Mesh mesh, U3DFile u3D, GeometryObject parentGeoObject, Revit3DObject parentObject)
        {
            var xfrm = BBMatrix44.Identity;
            return Add3DObject(element, mesh, u3D, parentGeoObject, parentObject, xfrm);
        }

        /// <summary>
        /// Adds a revit object to the dataset.
        /// </summary>
        protected internal Revit3DObject Add3DObject(Element element, Mesh mesh, U3DFile u3D, GeometryObject parentGeoObject, Revit3DObject parentObject, BBMatrix44 transformatinoMatrix)
        {
            var categoryName = Revit3DModel.GenericCategory;

            if (element.Category != null)
                categoryName = element.Category.Name;
            
            var newObject = new Revit3DObject(element.Name, categoryName, element);

            // A transform is stored only when it is not the identity.
            if (!transformatinoMatrix.IsIdentity())
                newObject.TransformMatrix = transformatinoMatrix;

            newObject.Meshes.Add(mesh);

            var material = GetMaterial(element, mesh);

            if (material != null)
            {
                SetElementColorAndTransparency(element, material, newObject);
                newObject.ObjectMaterial = material;
            }
            else
                newObject.ObjectColor = new Color(128, 128, 128);

            // With a parent the mesh is only attached and the parent is returned. Without one the
            // object is written out at once and null is returned.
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

        /// <summary>
        /// Parses instances recursivley to get all necessary data.
        /// </summary>
        protected internal Revit3DObject RecurseElementParsing(GeometryInstance geometryInstance, Element element, GeometryObject geoObject, U3DFile u3D, Revit3DObject parentObject, BBMatrix44 parentMatrix)
        {
            if (parentObject == null)
            {
                var category = Revit3DModel.GenericCategory;

                if (element.Category != null)
                    category = element.Category.Name;

                parentObject = new Revit3DObject(element.Name, category, element);
            }

            // Takes the symbol geometry placed by the instance transform; the placement is also
            // combined below, first with DataTransform and then with the parent matrix.
            var geometryElement = geometryInstance.SymbolGeometry.GetTransformed(geometryInstance.Transform);
            var nativeTransform = geometryInstance.Transform;

            nativeTransform = DataTransform.Multiply(nativeTransform);

            var xfrm = GetTransformationMatrix(nativeTransform);
            // The matrices are multiplied with the local matrix first and the parent after, so
            // nested instances stack their placements; xfrm is passed down to deeper instances.
            xfrm *= parentMatrix;

            // Only meshes, nested instances and solids are handled; curves and other geometry in
            // the symbol are skipped.
            foreach (var go in geometryElement)
            {
                if (go is Mesh)
                {
                    // Each call returns the parent object used further on. When parentObject is
                    // set it is returned unchanged, so all pieces gather under one parent.
                    parentObject = Add3DObject(element, (Mesh)go, u3D, geoObject, parentObject, xfrm);
                }
                else if (go is GeometryInstance)
                {
                    parentObject = RecurseElementParsing(go as GeometryInstance, element, go, u3D, parentObject, xfrm);
                }
                else if (go is Solid)
                {
                    parentObject = Add3DObject(element, go, u3D, geoObject, parentObject);
                }
            }

            return parentObject;
        }

        private void AddGenericModelElementMetadata(Element element, XmlWriter xw, ref int pc, ParameterSet parameters)
        {
            string name, value;

            var id = element.Id.IntegerValue;

            // A generic model element's parameters are captured the first time it appears. Later
            // appearances reuse the cached values rather than reading the parameters again, apart
            // from element-id parameters.
            var parameterCollected = _mOGenricModelElements.ContainsKey(id);

            if (!parameterCollected)
            {
                _mOGenricModelElements.Add(id, new Dictionary<string, string>());
            }

            foreach (Autodesk.Revit.DB.Parameter parameter in parameters)
            {
                name = string.Empty;
                if (parameter.Definition != null)
                    name = parameter.Definition.Name;
                if (!string.IsNullOrEmpty(name))
                {
                    if (parameterCollected)
                    {
                        value = string.Empty;
                        if (parameter.StorageType == StorageType.ElementId)
                        {
                            var e = element.Document.GetElement(parameter.AsElementId());
                            if (e != null)
                                value = e.Name;

                            xw.WriteStartElement("item");
                            xw.WriteAttributeString("name", EscapeXmlEntities(name));
                            xw.WriteAttributeString("value", value);
                            xw.WriteEndElement();
                            pc++;
                        }
                        else
                        {
                            xw.WriteStartElement("item");
                            xw.WriteAttributeString("name", EscapeXmlEntities(name));
                            // Reads from the cache filled the first time. A parameter name that
                            // was not present then throws, and GenerateMetadata swallows that
                            // exception.
                            xw.WriteAttributeString("value", _mOGenricModelElements[id][name]);
                            xw.WriteEndElement();
                            pc++;
                        }
                    }
                    else
                    {
                        value = string.Empty;

                        if (parameter.StorageType == StorageType.ElementId)
                        {
                            var e = element.Document.GetElement(parameter.AsElementId());
                            if (e != null)
                                value = e.Name;
                        }
                        else
                        {
                            value = parameter.AsValueString();
                            if (string.IsNullOrEmpty(value))
                                value = parameter.AsString();
                        }

                        if (value == null)
                            value = string.Empty;

                        // Duplicate parameter names keep the first value in the cache, although
                        // all of them are written.
                        if (!_mOGenricModelElements[id].ContainsKey(name))
                        {
                            _mOGenricModelElements[id].Add(name, value);
                        }

                        xw.WriteStartElement("item");
                        xw.WriteAttributeString("name", EscapeXmlEntities(name));
                        xw.WriteAttributeString("value", EscapeXmlEntities(value));
                        xw.WriteEndElement();
                        pc++;
                    }
                }
            }
        }

        #endregion

        #endregion // Methods
    }
}
