/*
 * Turns Revit element geometry into nodes and resources of a U3DFile. Solids, meshes, polylines
 * and nested geometry instances come in through the Add3DObject overloads and
 * RecurseElementParsing. These build Revit3DObject trees, split solid faces into groups by
 * material color and pick a display color and transparency. Insert3DObject then walks each tree
 * and writes group, model, line set and mesh entries, plus shared materials and shaders, placing
 * every top-level object under a category node and a type node keyed by name and category, with
 * parameter metadata as XML. Several maps persist across calls on one instance (materials, used
 * names, type nodes, material keys), and _mSMetadata carries one generated metadata string to the
 * next node that consumes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using Autodesk.Revit.DB;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.BooleanOps;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.WelvoDor.U3D
{
    /// <summary>
    /// Holds one element's export state and the caches shared across its calls. The public geometry
    /// lists are created empty by the constructor; of the methods here, only ProcessFaces reads
    /// Indices and fills Faces.
    /// </summary>
    public class ElementDataBase
    {
        #region Members

        /// <summary>
        ///     Use this empty name when an object has no name instead of an empty string.
        /// </summary>
        private const string EMPTY_NAME = " ";

        /// <summary>
        /// View whose section box clips exported lines and meshes in Insert3DObject. It is set only
        /// through the write-only ActiveView setter and is read there without a null check, so it
        /// has to be assigned before any object with geometry is inserted.
        /// </summary>
        protected View3D _mOActiveView;

        /// <summary>
        ///     Cache of all materials used by the given element as they get created.
        /// </summary>
        private Hashtable _mOMaterialMap;

        /// <summary>
        ///     Temporary stores the parsed metadata to be attached to objects.
        /// </summary>
        private string _mSMetadata;

        /// <summary>
        ///     The Revit document to pull element data from
        /// </summary>
        public Document CurrentDocument;

        /// <summary>
        ///     The active view
        /// </summary>
        public Autodesk.Revit.UI.UIDocument ExportedDocument;

        /// <summary>
        ///     Keeps track how many U3D objects have been created via this class.
        /// </summary>
        private int _mIObjCount;

        /// <summary>
        /// Stores list of all processed Generic Model Family elements
        /// </summary>
        private Dictionary<int, Dictionary<string, string>> _mOGenricModelElements;

        /// <summary>
        /// Stores reference to object constructed from sub-geometry
        /// </summary>
        private Revit3DObject _mONewObject;

        #endregion

        #region Properties

        public int Id
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Identity by default. Insert3DObject turns it into the node matrix and, when ParentId is
        /// non-zero, applies it to vertices before section box clipping and applies its inverse
        /// afterwards. RecurseElementParsing multiplies it in front of each instance transform.
        /// </summary>
        public Autodesk.Revit.DB.Transform DataTransform
        {
            get;
            set;
        }

        /// <summary>
        /// Acts as the switch for TransformLinkPoints: while it is 0, vertices are never moved by
        /// DataTransform, so clipping happens in the coordinates the geometry already has.
        /// </summary>
        public int ParentId
        {
            get;
            set;
        }

        public string CategoryName
        {
            get;
            set;
        }

        ///<summary>
        /// Stores generated XML metadata from all parameters the corresponding Revit element contains. 
        ///</summary>
        public string Metadata
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets and sets the unique id of the element
        /// </summary>
        public string UniqueId
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets and sets the unique id of the parent element
        /// </summary>
        public string ParentUniqueId
        {
            get;
            set;
        }

        /// <summary>
        /// State holder indicating whether the element is a Generic Model
        /// For the purposed of cross-family LOD parsing
        /// </summary>
        public bool IsGenericModel
        {
            get;
            set;
        }

        public List<U3DBaseFace> Faces
        {
            get;
            set;
        }

        public List<BBVector3> Vertices
        {
            get;
            set;
        }

        public List<int> Indices
        {
            get;
            set;
        }

        public List<XYZ> Normals
        {
            get;
            set;
        }

        public List<Color> PartColor
        {
            get;
            set;
        }

        public List<double> PartTransparency
        {
            get;
            set;
        }

        public List<Material> PartMaterial
        {
            get;
            set;
        }

        public List<IList<Face>> PartFace
        {
            get;
            set;
        }

        public IList<Face> FaceMesh
        {
            get;
            set;
        }

        public Element Element
        {
            get;
            set;
        }

        public bool ProcessingLinkedFiles
        {
            get;
            set;
        }

        /// <summary>
        /// Defaults to SplitObjectOnMaterial. ProcessParts handles CompleteObject and
        /// SplitObjectOnMaterial; for any other value it returns false without creating anything.
        /// </summary>
        public ObjectCreationStrategy CreationStrategy
        {
            get
            {
                return _mECreationStrategy;
            }
            set
            {
                _mECreationStrategy = value;
            }
        }

        public Revit3DCategorySet CategorySet
        {
            get;
            set;
        }

        /// <summary>
        /// Mirrors _mIObjCount, which Insert3DObject increments once per line set or mesh resource
        /// it adds and which AttachShaderModifier uses in the names of new materials.
        /// </summary>
        public int ObjectCount
        {
            get
            {
                return _mIObjCount;
            }
            set
            {
                _mIObjCount = value;
            }
        }

        /// <summary>
        /// Maps a color-and-opacity key to the material id assigned by AttachShaderModifier, so
        /// equal looks share one shader; the setter turns null into an empty map so later lookups
        /// never meet null.
        /// </summary>
        public Dictionary<string, int> MatterialDescription
        {
            get
            {
                return _mOMatterialDescription;
            }
            set
            {
                _mOMatterialDescription = value ?? new Dictionary<string, int>();
            }
        }

        /// <summary>
        /// Maps "Name - Category" to the type node made by AddTypeNode; GetTypeNode reads it so the
        /// same pair never gets a second type node, and null is replaced by an empty map.
        /// </summary>
        public Dictionary<string, KeyValuePair<string, U3DBlockModelNode>> TypeNodes
        {
            get
            {
                return m_oTypeNodes;
            }
            set
            {
                m_oTypeNodes = value ?? new Dictionary<string, KeyValuePair<string, U3DBlockModelNode>>();
            }
        }

        /// <summary>
        /// Write-only and the only way to set _mOActiveView, which Insert3DObject reads for the
        /// section box.
        /// </summary>
        public View3D ActiveView
        {
            set
            {
                _mOActiveView = value;
            }
        }

        /// <summary>
        /// Counts uses of each node name so that repeats get a " - n" suffix. GetName and
        /// AddTypeNode share this map, so type node names and instance node names are deduplicated
        /// against each other. Null is replaced with an empty map.
        /// </summary>
        public Dictionary<string, int> NamesList
        {
            get
            {
                return _mONamesList;
            }
            set
            {
                _mONamesList = value ?? new Dictionary<string, int>();
            }
        }

        #endregion

        #region Fields

        private Dictionary<string, int> _mONamesList = new Dictionary<string, int>();
        private Dictionary<string, int> _mOMatterialDescription = new Dictionary<string, int>();
        protected Dictionary<string, KeyValuePair<string, U3DBlockModelNode>> m_oTypeNodes = new Dictionary<string, KeyValuePair<string, U3DBlockModelNode>>();
        /// <summary>
        /// Private and never changed in this class, so clipping depends only on the view's section
        /// box and on the checks in Insert3DObject.
        /// </summary>
        private bool m_bUseSectionBox = true;
        private ObjectCreationStrategy _mECreationStrategy = ObjectCreationStrategy.SplitObjectOnMaterial;

        /// <summary>
        /// Supplies the RemoveCharacters, UseRevitID and ExportProperties flags read by
        /// EscapeXmlEntities, GetName, AddTypeNode and GenerateMetadata.
        /// </summary>
        public ThreeDSettings TdSettings;
        #endregion

        /// <summary>
        /// Creates every list property empty, sets DataTransform to identity and loads TdSettings;
        /// the material map stays null until the first GetMaterial call.
        /// </summary>
        public ElementDataBase()
        {
            Vertices = new List<BBVector3>();
            Indices = new List<int>();
            Normals = new List<XYZ>();
            Faces = new List<U3DBaseFace>();
            DataTransform = Autodesk.Revit.DB.Transform.Identity;
            PartColor = new List<Color>();
            PartTransparency = new List<double>();
            PartMaterial = new List<Material>();
            PartFace = new List<IList<Face>>();
            FaceMesh = new List<Face>();
            TdSettings = new ThreeDSettings();
            _mOGenricModelElements = new Dictionary<int, Dictionary<string, string>>();

            TdSettings.Load();
        }

        #region Methods

        /// <summary>
        /// Converts the flat Indices list into triangle faces appended to Faces, taking three
        /// indices per face and using the face number as the normal index. For example, Indices
        /// {0,1,2,2,3,0} gives two faces with normal indices 0 and 1. Indices past the last full
        /// triple are ignored, and Faces is appended to rather than cleared.
        /// </summary>
        public void ProcessFaces()
        {
            var numFaces = 0;
            if (Indices != null)
            {
                // 3 indexes for every face!
                numFaces = Indices.Count()/3;
            }

            var j = 0;

            for (var i = 0; i < numFaces; i++)
            {
                var cornerInfo = new[]
                {
                    new U3DBaseCornerInfo
                    {
                        PositionIndex = (uint) Indices[j],
                        NormalIndex = (uint) i,
                        TextureCoordIndex = new uint[] {}
                    },
                    new U3DBaseCornerInfo
                    {
                        PositionIndex = (uint) Indices[j + 1],
                        NormalIndex = (uint) i,
                        TextureCoordIndex = new uint[] {}
                    },
                    new U3DBaseCornerInfo
                    {
                        PositionIndex = (uint) Indices[j + 2],
                        NormalIndex = (uint) i,
                        TextureCoordIndex = new uint[] {}
                    }
                };

                var newFace = new U3DBaseFace(0, cornerInfo);
                Faces.Add(newFace);

                j += 3;
            }
        }

        /// <summary>
        ///     Processes a solid or mesh.
        /// </summary>
        /// <param name="element">The element to process.</param>
        /// <param name="geoObject">The geometric representation of the element.</param>
        /// <param name="u3D">The U3D file that receives the exported data.</param>
        /// <param name="parentGeoObject">In case the element to process is a recursive element, then this is the recursion parent.</param>
        /// <param name="parentObject">In case the element to process is a recursive element, then this is the recursion parent.</param>
        protected internal Revit3DObject Add3DObject(Element element, GeometryObject geoObject, U3DFile u3D, GeometryObject parentGeoObject, Revit3DObject parentObject)
        {
            // Returns null for anything that is not a Solid, so callers can pass any geometry
            // object; meshes and instances go through the other overloads.
            var solid = geoObject as Solid;
            if (solid == null)
            {
                return null;
            }

            var objectName = element.Name;
            var categoryName = Revit3DModel.GenericCategory;
            if (element.Category != null)
            {
                categoryName = element.Category.Name;
            }

            // the hack added here so the types will not be messed up.
            var sParentObject = objectName;

            // A nested solid with no parent tree yet gets a new parent object named after the
            // element, so the object built below has somewhere to hang.
            if (parentObject == null && parentGeoObject != null)
            {
                parentObject = new Revit3DObject(sParentObject, categoryName, element);
            }

            // Cleared first so that only an object produced by this ProcessParts call is attached
            // below, never one left over from an earlier call.
            _mONewObject = null;
            var success = ProcessParts(element, geoObject, u3D, true);

            // True here means the CompleteObject strategy already wrote its result to the file, so
            // there is nothing to attach. With hasParent set, the split strategy never returns
            // true and passes any object it built through _mONewObject.
            if (success)
            {
                return parentObject;
            }

            // Links the new object both ways, adding it to the parent's Children and setting its
            // Parent; Insert3DObject later uses Parent to name child nodes after their parent
            // node.
            if (parentObject != null && _mONewObject != null)
            {
                parentObject.Children.Add(_mONewObject);
                _mONewObject.Parent = parentObject;
            }

            return parentObject;
        }

        /// <summary>
        /// Builds Revit3DObjects from one solid according to CreationStrategy. CompleteObject puts
        /// every face into one object and inserts it at once. SplitObjectOnMaterial groups faces by
        /// material color, then makes either one object for a single group or a parent with one
        /// child per group. With hasParent, the split result is stored in _mONewObject instead of
        /// being inserted and false is returned, which is how the solid overload of Add3DObject
        /// collects it.
        /// </summary>
        protected internal bool ProcessParts(Element element, GeometryObject geoObject, U3DFile u3D, bool hasParent = false)
        {
            var solid = geoObject as Solid;
            if (solid == null)
            {
                return false;
            }

            var objectName = element.Name;
            var sParentObject = objectName;
            var categoryName = Revit3DModel.GenericCategory;
            if (element.Category != null)
            {
                categoryName = element.Category.Name;
            }

            // Create 3D object - single or multiple faces parent
            if (CreationStrategy == ObjectCreationStrategy.CompleteObject)
            {
                // One object consolidates all element faces

                CreateCompleteObject(element, u3D, sParentObject, categoryName, solid);

                // We are done
                return true;
            }

            if (CreationStrategy == ObjectCreationStrategy.SplitObjectOnMaterial)
            {
                // Keys: Material Name, Values: Mesh Faces

                var facePool = new Dictionary<string, List<Face>>();
                // facePool gets one entry per distinct color key, and the empty key collects faces
                // without a usable material.
                GroupFaces(element, solid, facePool);

                // Total number of used materials + potential empty
                var materialCount = facePool.Keys.Count;

                // this should only for DAFAULT case
                if (materialCount == 0)
                {
                    // An empty pool means the solid had no faces, so nothing is built and the
                    // caller sees failure.
                    return false;
                }

                var newObject = new Revit3DObject(sParentObject, categoryName, element);

                // 3. get additional object info from first(!) material and assign

                // two values we might get from the element properties
                Color color = null;
                var transparency = 0;

                // #3. It inherits the type, color, transparency, and fill from the line style or the visibility graphics of its owner category
                if (element is MEPCurve)
                {
                    var item = element as MEPCurve;
                    // MEP curves take their color from the UI document's active view first: a
                    // valid projection line override wins, and the system type is then not
                    // consulted.
                    var overrides = ExportedDocument.ActiveView.GetElementOverrides(element.Id);
                    if (overrides.ProjectionLineColor.IsValid)
                    {
                        color = overrides.ProjectionLineColor;
                    }
                    else if (item.MEPSystem != null)
                    {
                        // Without an override, the owner of the system's connector manager
                        // supplies a type id. If that type is an MEPSystemType, its material's
                        // color and transparency from GetElementColorAndTransparency are used;
                        // otherwise its line color is used when valid.
                        var ownerTypeId = item.MEPSystem.ConnectorManager.Owner.GetTypeId();
                        var ownerType = ExportedDocument.Document.GetElement(ownerTypeId) as MEPSystemType;
                        if (ownerType != null)
                        {
                            var material = GetMaterial(ownerType.MaterialId);

                            // #4. If the material is available get this as preferred peering.
                            if (material != null)
                            {
                                var item3 = GetElementColorAndTransparency(element, material);
                                color = item3.Item1;
                                transparency = item3.Item2;
                            }
                                // #5. In case material is not available take the line color of the system types.
                            else if (ownerType.LineColor.IsValid)
                            {
                                color = ownerType.LineColor;
                            }
                        }
                    }
                }

                // 4. convert to object

                if (materialCount == 1)
                {
                    // Single object - no faces
                    if (CreateSingleObject(element, facePool, newObject) == false)
                    {
                        return false;
                    }
                }
                else if (materialCount > 1)
                {
                    // Parent object with children
                    CreateObjectWithChildren(element, facePool, categoryName, newObject);
                }

                // Applied after CreateSingleObject or CreateObjectWithChildren, so an MEP color
                // found above replaces the material color set on the parent object; children keep
                // their own colors.
                if (color != null)
                {
                    newObject.ObjectColor = color;
                }

                // A transparency of 0 counts as not found, so the object keeps whatever
                // transparency the material step gave it unless the MEP path produced a non-zero
                // value.
                if (transparency != 0)
                {
                    newObject.Transparency = transparency;
                }

                // And return success
                if (hasParent)
                {
                    // Nested call: hands the object to Add3DObject through _mONewObject instead of
                    // inserting it, and returns false so the caller attaches it to its parent.
                    _mONewObject = newObject;
                    return false;
                }

                // Top-level call: the tree is written with no parent name, so it lands under its
                // category node. A null file skips writing but still returns true.
                if (u3D != null)
                {
                    Insert3DObject(u3D, newObject, null);
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Buckets the solid's faces by a key built from the material color as red-blue-green; for
        /// example, color (200, 10, 50) gives "200-50-10". Faces split into regions add each region
        /// separately, while other faces go in whole. Materials with equal colors share a bucket,
        /// and faces without a material fall under the empty key.
        /// </summary>
        private void GroupFaces(Element element, Solid solid, Dictionary<string, List<Face>> facePool)
        {
            foreach (Face face in solid.Faces)
            {
                // Regions are sub-faces that can carry their own material, so each region is
                // looked up on its own rather than through the parent face.
                var regions = face.GetRegions();

                if (regions != null && regions.Count > 0)
                {
                    foreach (var region in regions)
                    {
                        var material = GetMaterial(element, region);

                        var materialKey = string.Empty;
                        if (material != null)
                        {
                            materialKey = material.Color.Red + "-" + material.Color.Blue + "-" + material.Color.Green;
                        }

                        if (!facePool.ContainsKey(materialKey))
                        {
                            facePool[materialKey] = new List<Face>();
                        }
                        var faceContainer = facePool[materialKey];
                        faceContainer.Add(region);
                    }
                    continue;
                }

                var deepmaterial = GetMaterial(element, face);
                var deepmaterialKey = string.Empty;
                // For a whole face, an invalid material color also sends the face to the empty
                // key.
                if (deepmaterial != null && deepmaterial.Color.IsValid)
                {
                    deepmaterialKey = deepmaterial.Color.Red + "-" + deepmaterial.Color.Blue + "-" + deepmaterial.Color.Green;
                }

                if (!facePool.ContainsKey(deepmaterialKey))
                {
                    facePool[deepmaterialKey] = new List<Face>();
                }
                var deepfaceContainer = facePool[deepmaterialKey];
                deepfaceContainer.Add(face);
            }
        }

        /// <summary>
        /// Makes one child per color bucket, named after the material of the bucket's first face
        /// and holding one triangulated mesh per face. A bucket under the empty key, or whose first
        /// face has no material, gets mid grey (128, 128, 128); otherwise the child takes color,
        /// transparency and material from that material.
        /// </summary>
        private void CreateObjectWithChildren(Element element, Dictionary<string, List<Face>> facePool, string categoryName, Revit3DObject newObject)
        {
            foreach (var key in facePool.Keys)
            {
                var materialName = string.Empty;
                var rawFaces = facePool[key];
                // Every bucket holds at least one face, because GroupFaces adds a face in the same
                // step that creates its key, so index 0 exists.
                var material = GetMaterial(element, rawFaces[0]);
                if (material != null)
                {
                    materialName = material.Name;
                }

                var childObject = new Revit3DObject(materialName, categoryName, element);
                if (key != string.Empty)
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

                foreach (var commonFace in rawFaces)
                {
                    var tmpMesh = commonFace.Triangulate();
                    childObject.Meshes.Add(tmpMesh);
                }

                // Only children that received meshes are added to the parent.
                if (childObject.Meshes.Count != 0)
                {
                    newObject.Children.Add(childObject);
                }
            }
        }

        /// <summary>
        /// The base version ignores both arguments and returns white with transparency 1; derived
        /// classes can override it. Every color taken from a material in this class comes through
        /// here.
        /// </summary>
        protected virtual Tuple<Color, int> GetElementColorAndTransparency(Element element, Material material)
        {
            return new Tuple<Color, int>(new Color(255, 255, 255), 1);
        }

        /// <summary>
        ///     3.1 This lists tells us which priority each object has in respect to its material's color and transparency
        ///     The priority with "like" = "Appearance properties" = "Materialabwicklung" is top priority.
        /// 5. Appearance properties of the element - if available, use these
        /// 4. Appearance properties of its material - if available, use these
        /// 2. The color of the line weight and style - this does not apply to our case because the object don't have a line style
        /// 3. The color of its category - if no element, material or line style is available, we can use it
        /// </summary>
        private void SetElementColorAndTransparency(Element element, Material material, Revit3DObject obj)
        {
            // Item1 becomes the color and Item2 the transparency, which AttachShaderModifier later
            // turns into opacity as 1 - transparency/100.
            var item = GetElementColorAndTransparency(element, material);
            obj.ObjectColor = item.Item1;
            obj.Transparency = item.Item2;
        }

        /// <summary>
        /// Combines element, material and view transparency percentages into one value. A non-zero
        /// view value takes precedence over the element value; if both are zero, the material value
        /// is returned unchanged. Results above 100 are cut to 100.
        /// </summary>
        protected int CalculateTransparency(int elementTr, int materialTr, int viewTr)
        {
            var oTransparancy = materialTr;
            if (viewTr != 0)
            {
                // Example: viewTr 50 and materialTr 40 give 40 * ((27.4 - 13.5) / 55) + 50 = 40 *
                // 0.2527 + 50 = 60.11, rounded to 60.
                oTransparancy = (int) Math.Round(materialTr*((27.4 - 0.27*viewTr)/55d) + viewTr);
            }
            else if (elementTr != 0)
            {
                // Example: elementTr 30 and materialTr 20 give 30 * (0.9 + (5.6 - 5.6) / 55) + 20
                // / 2 = 27 + 10 = 37.
                oTransparancy = (int) Math.Round(elementTr*(0.9 + (5.6 - 0.28*materialTr)/55d) + materialTr/2d);
            }

            return oTransparancy <= 100 ? oTransparancy : 100;
        }

        /// <summary>
        /// Handles the single-bucket case by triangulating every face of the only bucket straight
        /// into newObject. It returns false when no mesh results, so ProcessParts reports failure.
        /// The material of the first face sets color and material, with mid grey for the empty key.
        /// </summary>
        private bool CreateSingleObject(Element element, Dictionary<string, List<Face>> facePool, Revit3DObject newObject)
        {
            // This call is correct because the facePool contains only one element
            var materialName = facePool.Keys.First();
            var rawFaces = facePool[materialName];

            foreach (var commonFace in rawFaces)
            {
                var tmpMesh = commonFace.Triangulate();
                newObject.Meshes.Add(tmpMesh);
            }

            if (newObject.Meshes.Count == 0)
            {
                return false;
            }

            // 3. only one? where is grid <-> solid association, this is not clear from the result from Revit itself. but this can happen, eg. pointy polygon grid from PMC
            var material = GetMaterial(element, rawFaces[0]);
            // 3.1 if available, use color from material's render settings
            if (materialName != string.Empty)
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
        /// CompleteObject strategy: builds one object with a triangulated mesh per face of the
        /// solid and inserts it at top level right away. Only the first face whose material is
        /// found sets color and material; later faces are triangulated but not looked up. If no
        /// face has a material, the object is mid grey.
        /// </summary>
        private void CreateCompleteObject(Element element, U3DFile u3D, string objectName, string categoryName, Solid solid)
        {
            var newObject = new Revit3DObject(objectName, categoryName, element);

            // Fill in the data
            foreach (Face t in solid.Faces)
            {
                var tmpMesh = t.Triangulate();
                newObject.Meshes.Add(tmpMesh);
                if (newObject.ObjectMaterial != null)
                {
                    continue;
                }

                var material = GetMaterial(element, t);
                if (material != null)
                {
                    SetElementColorAndTransparency(element, material, newObject);
                    newObject.ObjectMaterial = material;
                }
            }

            if (newObject.ObjectMaterial == null)
            {
                newObject.ObjectColor = new Color(128, 128, 128);
            }

            if (u3D != null)
            {
                Insert3DObject(u3D, newObject, null);
            }
        }

        /// <summary>
        /// Wraps one polyline in its own top-level object colored black and inserts it at once;
        /// Insert3DObject turns it into a line set.
        /// </summary>
        protected internal void Add3DObject(Element element, PolyLine polyLine, U3DFile u3D, GeometryObject parentGeoObject)
        {
            var categoryName = Revit3DModel.GenericCategory;
            if (element.Category != null)
            {
                categoryName = element.Category.Name;
            }

            var objectName = element.Name;

            var newObject = new Revit3DObject(objectName, categoryName, element);
            if (newObject.PolyLines == null)
            {
                newObject.PolyLines = new List<PolyLine>();
            }

            newObject.PolyLines.Add(polyLine);
            newObject.ObjectColor = new Color(0, 0, 0);

            if (u3D != null)
            {
                Insert3DObject(u3D, newObject, null);
            }
        }

        /// <summary>
        /// Resolves a mesh's material, returning null for a null mesh. An id of -1 means no
        /// material: the element's category material is used when there is one, and otherwise the
        /// lookup below runs with -1 and yields null.
        /// </summary>
        protected Material GetMaterial(Element element, Mesh mesh)
        {
            if (mesh == null) // this would mean an empty geometry instance
            {
                return null;
            }

            // suppress intentionally placed API invalid materialId
            if (mesh.MaterialElementId.IntegerValue == -1)
            {
                if (element.Category != null && element.Category.Material != null)
                {
                    return element.Category.Material;
                }
            }

            return GetMaterial(mesh.MaterialElementId);
        }

        /// <summary>
        /// Applies the same rule to faces: id -1 falls back to the element's category material when
        /// present. Unlike the mesh overload, face must not be null.
        /// </summary>
        protected Material GetMaterial(Element element, Face face)
        {
            if (face.MaterialElementId.IntegerValue == -1 && element.Category != null && element.Category.Material != null)
            {
                return element.Category.Material;
            }

            return GetMaterial(face.MaterialElementId);
        }

        /// <summary>
        /// Looks a material up by integer id in _mOMaterialMap, loading every material of the
        /// document on first use. The Hashtable indexer yields null for an unknown key, so missing
        /// or non-material ids return null rather than throwing. The map is filled once per
        /// instance, so materials added to the document later are not found.
        /// </summary>
        protected Material GetMaterial(ElementId materialElementId)
        {
            // The material will not be found only in the first time
            if (_mOMaterialMap == null)
            {
                GetAllMaterials();
            }

            var key = materialElementId.IntegerValue;
            var oMaterial = (Material) _mOMaterialMap[key];

            return oMaterial;
        }

        /// <summary>
        ///     This method just loads all materials of the document and stores them in our proper map.
        /// </summary>
        private void GetAllMaterials()
        {
            // Rebuilds the map from scratch, keyed by ElementId.IntegerValue, which matches the
            // key GetMaterial looks up.
            _mOMaterialMap = new Hashtable();

            // CurrentDocument takes precedence; ExportedDocument is read only when CurrentDocument
            // is null, and in that case it must be set.
            var materialCollector = CurrentDocument == null ? new FilteredElementCollector(ExportedDocument.Document) : new FilteredElementCollector(CurrentDocument);

            var materialIterator = materialCollector.OfClass(typeof(Material)).GetElementIterator();
            materialIterator.Reset();

            var hasMaterial = materialIterator.MoveNext();
            while (hasMaterial)
            {
                var material = materialIterator.Current as Material;
                if (material == null)
                {
                    hasMaterial = materialIterator.MoveNext();
                    continue;
                }

                _mOMaterialMap.Add(material.Id.IntegerValue, material);

                hasMaterial = materialIterator.MoveNext();
            }
        }

        /// <summary>
        ///     Puts a Revit3DObject into the u3d file in preperation for writing. Recursive if the element has children.
        /// </summary>
        protected internal void Insert3DObject(U3DFile u3D, Revit3DObject obj, string parent)
        {
            // Writes one Revit3DObject, and recursively its children, into u3D. An object with
            // children becomes a group node. Otherwise its polylines become a line set resource
            // and its meshes a mesh resource, and an object with both gets both. A null or empty
            // parent marks a top-level call, which also generates metadata; child calls pass the
            // group node name as parent.
            if (parent != null)
            {
                parent = EscapeXmlEntities(parent);
            }

            var indexList = new List<U3DBaseFace>();
            List<BBVector3> vertexArray;

            // this is a new approach for grouing the objects by categories. w`ill be refactored ASAP.
            var parentName = parent;
            // Top-level objects hang under their category node when CategorySet knows the
            // category, and under the generic category otherwise; child objects hang under the
            // parent name passed in.
            if (string.IsNullOrEmpty(parent))
            {
                parentName = Revit3DModel.GenericCategory;
                if (CategorySet.CategoryExists(obj.Category))
                {
                    parentName = obj.Category;
                }
            }

            // Built on every call but attached only to the line set and mesh nodes; type nodes and
            // group nodes get no matrix.
            var transformationMatrix = GetTransformationMatrix(DataTransform);

            // Parent branch: the object gets a type node shared by all objects with the same name
            // and category, and a group node beneath it. Each child is then inserted with the
            // group's name as parent, and the method returns without writing geometry of its own.
            if (obj.Children.Count != 0)
            {
                // Parent nodes can't have values.
                var currentObjParentNodeName = obj.Name + " - " + obj.Category;

                var typeNode = GetTypeNode(obj);
                KeyValuePair<string, U3DBlockModelNode> nodeData;

                // we'll add a new type node in this case
                if (!typeNode.HasValue)
                {
                    // This is the first object of this name and category. It creates the type
                    // node, gives it the element type's parameters as metadata, parents it to the
                    // category node and registers it. Later objects of the same pair reuse the
                    // node and add no type metadata.
                    typeNode = AddTypeNode(obj);
                    nodeData = typeNode.Value;
                    var typeModelNode = nodeData.Value;

                    nodeData = typeNode.Value;
                    var typeModelNodeName = nodeData.Key;

                    // Type metadata is generated before the instance metadata below because both
                    // pass through the single _mSMetadata field, which is set to null after each
                    // use.
                    if (string.IsNullOrEmpty(parent))
                    {
                        GenerateMetadata(obj.RevitElement, true);
                    }

                    if (!string.IsNullOrEmpty(_mSMetadata))
                    {
                        var metaDataString = _mSMetadata;
                        var m3DMetaData = new U3DMetaData(metaDataString);
                        typeModelNode.AddMetaData(m3DMetaData);
                        _mSMetadata = null;
                    }

                    var typeParentNode = new U3DParentNode(parentName);
                    typeModelNode.SetParentNode(typeParentNode);

                    u3D.NodePalette.Add(typeModelNodeName, typeModelNode);
                }
                else
                {
                    nodeData = typeNode.Value;
                }

                var typeNodeName = nodeData.Key;

                var newModelNodeName = GetName(currentObjParentNodeName, obj.RevitElement);
                var newParentNode = new U3DParentNode(typeNodeName);
                // The group node is created with the category as its parent, but that parent list
                // is cleared and replaced, so the group actually hangs under the type node.
                var newModelGroupNode = new U3DBlockGroupNode(newModelNodeName, parentName);

                if (newModelGroupNode.ParentNodes != null)
                {
                    newModelGroupNode.ParentNodes = null;
                }

                newModelGroupNode.SetParentNode(newParentNode);
                u3D.NodePalette.Add(newModelNodeName, newModelGroupNode);

                // Instance metadata for the element itself. Child calls skip it because parent is
                // set, so only the top-level group carries it.
                if (string.IsNullOrEmpty(parent))
                {
                    GenerateMetadata(obj.RevitElement, false);
                }

                if (!string.IsNullOrEmpty(_mSMetadata))
                {
                    var metaDataString = _mSMetadata;
                    var m3DMetaData = new U3DMetaData(metaDataString);
                    newModelGroupNode.AddMetaData(m3DMetaData);
                    _mSMetadata = null;
                }

                // Children are inserted under the unique group name returned by GetName, so each
                // child's node is parented to the group with the matrix built from DataTransform.
                foreach (var child in obj.Children)
                {
                    Insert3DObject(u3D, child, newModelNodeName);
                }

                return;
            }
            else if (obj.PolyLines != null && obj.PolyLines.Count > 0)
                // In the new replacement group any element containing PolyLines is promoted to a 3D curve and treated separately
                // This greatly simplifies management of "standalone" 3D curves
                {
                    // Polyline branch: the points of the polylines are flattened into one vertex
                    // list of start-end pairs, one pair per segment, because the line set reads
                    // positions two at a time.
                    vertexArray = new List<BBVector3>();
                    foreach (var polyLine in obj.PolyLines)
                    {
                        var points = polyLine.GetCoordinates();

                        foreach (var tmpPoint in points)
                        {
                            // in my U3D parser today, the points are points, not vectors, which is correct vor vertexes right?
                            var vertex = new BBVector3((float) tmpPoint.X, (float) tmpPoint.Y, (float) tmpPoint.Z);
                            // since 3d curves will move in pairs from "start" to "end"
                            // we need to preload the start value of each new curve with the end value of the previous one.
                            // effectively creating two overlapping lines.
                            if (vertexArray.Count > 1)
                            {
                                // From the third point on, the previous end point is repeated as
                                // the next start. For example, points p0, p1, p2 give p0, p1, p1,
                                // p2, which are the segments p0-p1 and p1-p2.
                                vertexArray.Add(vertexArray[vertexArray.Count - 1]);
                            }

                            vertexArray.Add(vertex);
                        }
                    }

                    // Necessary for transformed lines when they are loaded and intersected
                    if (vertexArray.Count%2 == 1)
                    {
                        // Pads an odd count by repeating the last vertex so every position has a
                        // partner; a lone point p0 becomes p0, p0, a zero-length segment.
                        vertexArray.Add(vertexArray[vertexArray.Count - 1]);
                    }

                    // An object with Parent set is named after its parent node plus the StrElement
                    // resource text; otherwise it is named after its own name and category.
                    var curveModelNodeName = obj.Name + " - " + obj.Category;
                    if (obj.Parent != null)
                    {
                        curveModelNodeName = parent + Mirilix.WelvoDor.Properties.Resources.StrElement;
                    }

                    string modelName;
                    U3DBlockModelNode curveModelNode;
                    U3DParentNode curveParentNode;
                    // With a parent, the curve node hangs directly under it. Without one, it goes
                    // through the same type-node lookup and creation as the parent branch, so a
                    // top-level curve sits under its name-and-category type node.
                    if (parent != null)
                    {
                        curveModelNodeName = GetName((string.IsNullOrEmpty(curveModelNodeName) ? "-" : curveModelNodeName), obj.RevitElement);

                        modelName = curveModelNodeName;
                        curveModelNode = new U3DBlockModelNode(modelName, curveModelNodeName);

                        curveParentNode = new U3DParentNode(parentName, transformationMatrix);
                    }
                    else
                    {
                        // trying to search an existing type node
                        var typeNode = GetTypeNode(obj);
                        KeyValuePair<string, U3DBlockModelNode> nodeData;

                        // creating a new type node in this case
                        if (!typeNode.HasValue)
                        {
                            typeNode = AddTypeNode(obj);
                            nodeData = typeNode.Value;
                            var typeModelNode = nodeData.Value;

                            nodeData = typeNode.Value;
                            var typeModelNodeName = nodeData.Key;

                            if (string.IsNullOrEmpty(parent))
                            {
                                GenerateMetadata(obj.RevitElement, true);
                            }

                            if (!string.IsNullOrEmpty(_mSMetadata))
                            {
                                var metaDataString = _mSMetadata;
                                var m3DMetaData = new U3DMetaData(metaDataString);
                                typeModelNode.AddMetaData(m3DMetaData);
                                _mSMetadata = null;
                            }

                            var typeParentNode = new U3DParentNode(parentName);
                            typeModelNode.SetParentNode(typeParentNode);

                            u3D.NodePalette.Add(typeModelNodeName, typeModelNode);
                        }
                        else
                        {
                            nodeData = typeNode.Value;
                        }

                        var typeNodeName = nodeData.Key;

                        curveModelNodeName = GetName((string.IsNullOrEmpty(curveModelNodeName) ? "-" : curveModelNodeName), obj.RevitElement);
                        modelName = curveModelNodeName;
                        curveModelNode = new U3DBlockModelNode(modelName, curveModelNodeName);
                        curveParentNode = new U3DParentNode(typeNodeName, transformationMatrix);
                    }

                    // Instance metadata for top-level curves, attached to the curve node and then
                    // cleared.
                    if (string.IsNullOrEmpty(parent))
                    {
                        GenerateMetadata(obj.RevitElement);
                    }

                    if (!string.IsNullOrEmpty(_mSMetadata))
                    {
                        var metaDataString = _mSMetadata;
                        var m3DMetaData = new U3DMetaData(metaDataString);
                        curveModelNode.AddMetaData(m3DMetaData);
                        _mSMetadata = null;
                    }

                    curveModelNode.SetParentNode(curveParentNode);
                    u3D.NodePalette.Add(modelName, curveModelNode);

                    var vertices = vertexArray.ToArray();

                    // Clipping works on a copy of the positions. They are moved by DataTransform
                    // when ParentId is non-zero, cut by the six section box planes, and moved back
                    // with the inverse so the node matrix still places them.
                    var sectionBox = _mOActiveView.GetSectionBox();
                    TransformLinkPoints(DataTransform, ref vertices);

                    // Intersect lines with section box
                    if (m_bUseSectionBox && sectionBox != null && sectionBox.Enabled && vertices != null && vertices.Length != 0)
                    {
                        // Planes are applied only when the section box has a non-identity
                        // transform or linked files are being processed; otherwise lines stay
                        // unclipped even with the box enabled.
                        if (!sectionBox.Transform.IsIdentity || ProcessingLinkedFiles)
                        {
                            var planes = GetBoundingPlanes(sectionBox);
                            MeshUtility.IntersectLines(planes, ref vertices);
                        }
                    }

                    TransformLinkPoints(DataTransform.Inverse, ref vertices);

                    // Add the curve data only if it is not empty
                    if (vertices.Length != 0)
                    {
                        // Written only when clipping left vertices; an empty result adds no
                        // resource and does not count, although the curve node above is already
                        // registered.
                        var newLineSetResource = (U3DBlockLineSet) U3DBlockLineSet.GetDefault(null);
                        newLineSetResource.Positions = vertices;
                        newLineSetResource.PositionCount = (uint) vertices.Length;
                        // The line count is half the positions; for example, the 4 positions p0,
                        // p1, p1, p2 give 2 lines.
                        newLineSetResource.LineSetDescription.LineCount = newLineSetResource.PositionCount/2;
                        newLineSetResource.LineSetDescription.PositionCount = newLineSetResource.PositionCount;

                        var lsc = new U3DBlockLineSetContinuation(newLineSetResource, modelName, vertices);
                        // inside the LS has been instantiated the continuation.
                        newLineSetResource.SetContinuation(lsc);

                        newLineSetResource.SetName(modelName);

                        // get material id for this curve
                        BBColor4 diffuseColor;
                        // Returns the material id of the shared shader chosen by color and
                        // opacity, and the same color, which is copied to every position below.
                        var materialID = AttachShaderModifier(u3D, curveModelNode, obj, out diffuseColor);

                        //diffuse color part
                        newLineSetResource.DiffuseColors = new BBColor4[newLineSetResource.PositionCount];
                        newLineSetResource.DiffuseColorsList = new List<BBColor4>();
                        // One identical diffuse color per position, filled into both the array and
                        // the list form.
                        for (long i = 0; i < newLineSetResource.PositionCount; ++i)
                        {
                            newLineSetResource.DiffuseColors[i] = diffuseColor;
                            newLineSetResource.DiffuseColorsList.Add(diffuseColor);
                        }

                        newLineSetResource.LineSetDescription.DiffuseColorCount = newLineSetResource.PositionCount;
                        newLineSetResource.DiffuseCount = newLineSetResource.PositionCount;

                        // Each line's two diffuse color indices point at the same slots as its two
                        // position indices, which works because there is exactly one color per
                        // position.
                        foreach (var tmpLineInfo in newLineSetResource.LineInfo)
                        {
                            // this should probably be already at "true" from the createlineinfo routine. not sure why it's not
                            tmpLineInfo.HasDiffuseColors[0] = true;
                            tmpLineInfo.HasDiffuseColors[1] = true;

                            tmpLineInfo.DiffuseColorIndices[0] = tmpLineInfo.FirstPositionIndex;
                            tmpLineInfo.DiffuseColorIndices[1] = tmpLineInfo.SecondPositionIndex;
                        }

                        // modifier part
                        var linesetModifier = new U3DShadingDescription
                        {
                            // same as mesh
                            Attributes = (U3DShadingDescription.ShadingFlags) 1,
                            // the first one is reserved for glblock (puke!)
                            OriginalShadingID = (uint) (materialID + 1)
                        };

                        // The shading id is the material id plus one, the same offset the mesh
                        // path below uses.
                        newLineSetResource.LineSetDescription.AddShadingDescription(linesetModifier);

                        // stay with me, he is finally done.
                        u3D.ModelResourcePalette.Add(newLineSetResource.Name, newLineSetResource);

                        // life goes on
                        _mIObjCount++;
                    }
                }

            // Reset array
            vertexArray = new List<BBVector3>();
            // This array holds the resulting facets
            var meshFacetData = new List<int>();

            // For each Mesh
            foreach (var mesh in obj.Meshes)
            {
                // Mesh branch: all meshes of the object are merged into one vertex list and one
                // index list, and null meshes are skipped.
                if (mesh == null)
                {
                    continue;
                }

                // We need to take account based of number of vertices previously written
                var iPreviousCount = vertexArray.Count();

                // 1: Read vertices in order
                foreach (var vertex in mesh.Vertices)
                {
                    var newVertex = new BBVector3(vertex.X, vertex.Y, vertex.Z);
                    vertexArray.Add(newVertex);
                }

                // 2: The indexes are indexes of vertices read in 1
                var iTriangles = mesh.NumTriangles;
                for (var tIdx = 0; tIdx < iTriangles; tIdx++)
                {
                    var tri = mesh.get_Triangle(tIdx);

                    // We are using a globally indexed mesh in U3D, so we need to take into the account the number of the already written vertices
                    meshFacetData.Add((int) tri.get_Index(0) + iPreviousCount);
                    // Indices are shifted by the number of vertices already collected; for
                    // example, if the first mesh had 4 vertices, triangle (0, 1, 2) of the second
                    // becomes (4, 5, 6).
                    meshFacetData.Add((int) tri.get_Index(1) + iPreviousCount);
                    meshFacetData.Add((int) tri.get_Index(2) + iPreviousCount);
                }
            }

            BBVector3[] vertexPositions;

            // Actual process
            {
                // For each valid mesh create the necessary modelnode
                // Check that completely out of view objects won't be added to the scene
                // Fix section box interaction with linked files
                // Transform points according to section box's transformation & offset
                vertexPositions = vertexArray.ToArray();
                // The same transform, clip and transform-back sequence as for curves, here
                // clipping triangles; MeshUtility.Intersect may replace both the positions and the
                // index array.
                var sectionBox = _mOActiveView.GetSectionBox();
                TransformLinkPoints(DataTransform, ref vertexPositions);

                if (m_bUseSectionBox && sectionBox != null && sectionBox.Enabled && vertexPositions != null && vertexPositions.Length != 0)
                {
                    var indexArray = meshFacetData.ToArray();

                    if (!sectionBox.Transform.IsIdentity || ProcessingLinkedFiles)
                    {
                        var planes = GetBoundingPlanes(sectionBox);
                        MeshUtility.Intersect(planes, ref vertexPositions, ref indexArray);
                    }

                    // If clipping removed every vertex, the index list is emptied too, so the
                    // object ends up with no faces and is not written.
                    if (vertexPositions != null && vertexPositions.Length != 0)
                        meshFacetData = indexArray.ToList();
                    else
                    {
                        meshFacetData = new List<int>();
                    }
                }

                // Transform points according to original revit offset
                TransformLinkPoints(DataTransform.Inverse, ref vertexPositions);

                // 3: Create face info (using the list of vertexes and the indexes)
                var iFaceCount = 0;
                if (meshFacetData != null)
                {
                    // 3 indexes for every face!
                    iFaceCount = (meshFacetData.Count())/3;
                }

                var j = 0;
                // Every corner uses normal index 0, unlike ProcessFaces, which gives each face its
                // own normal index.
                for (var i = 0; i < iFaceCount; i++)
                {
                    var cornerInfo = new[]
                    {
                        new U3DBaseCornerInfo
                        {
                            PositionIndex = (uint) meshFacetData[j],
                            NormalIndex = 0,
                            TextureCoordIndex = new uint[] {}
                        },
                        new U3DBaseCornerInfo
                        {
                            PositionIndex = (uint) meshFacetData[j + 1],
                            NormalIndex = 0,
                            TextureCoordIndex = new uint[] {}
                        },
                        new U3DBaseCornerInfo
                        {
                            PositionIndex = (uint) meshFacetData[j + 2],
                            NormalIndex = 0,
                            TextureCoordIndex = new uint[] {}
                        }
                    };

                    var newFace = new U3DBaseFace(0, cornerInfo);
                    indexList.Add(newFace);

                    j += 3;
                }
            }

            // after all first child is added, then this will be executed
            var numFaces = indexList.Count;

            // Nothing is added to the file when there are no faces, whether the object had no
            // meshes or the section box cut it all away.
            if (numFaces > 0)
            {
                // a check for multiple dimension objects
                var currentObjName = obj.Name + " - " + obj.Category;
                // Naming, type node handling and metadata mirror the curve branch above: child
                // objects go directly under the parent with the matrix, and top-level ones go
                // under their type node.
                if (obj.Parent != null)
                {
                    currentObjName = parent + Mirilix.WelvoDor.Properties.Resources.StrElement;
                }

                string newModelNodeName;
                U3DBlockModelNode newModelNode;
                U3DParentNode newParentNode;
                // I will simply try another approach: not meterialbased spliting, but categoory base spliting
                if (parent != null)
                {
                    currentObjName = GetName((string.IsNullOrEmpty(currentObjName) ? "-" : currentObjName), obj.RevitElement);
                    newModelNodeName = currentObjName;
                    newModelNode = new U3DBlockModelNode(newModelNodeName, currentObjName);
                    newParentNode = new U3DParentNode(parentName, transformationMatrix);
                }
                else
                {
                    // trying to search an existing type node
                    var typeNode = GetTypeNode(obj);
                    KeyValuePair<string, U3DBlockModelNode> nodeData;

                    // creating a new type node in this case
                    if (!typeNode.HasValue)
                    {
                        typeNode = AddTypeNode(obj);
                        nodeData = typeNode.Value;
                        var typeModelNode = nodeData.Value;

                        nodeData = typeNode.Value;
                        var typeModelNodeName = nodeData.Key;

                        if (string.IsNullOrEmpty(parent))
                        {
                            GenerateMetadata(obj.RevitElement, true);
                        }

                        if (!string.IsNullOrEmpty(_mSMetadata))
                        {
                            var metaDataString = _mSMetadata;
                            var m3DMetaData = new U3DMetaData(metaDataString);
                            typeModelNode.AddMetaData(m3DMetaData);
                            _mSMetadata = null;
                        }

                        var typeParentNode = new U3DParentNode(parentName);
                        typeModelNode.SetParentNode(typeParentNode);

                        u3D.NodePalette.Add(typeModelNodeName, typeModelNode);
                    }
                    else
                    {
                        nodeData = typeNode.Value;
                    }

                    var typeNodeName = nodeData.Key;

                    currentObjName = GetName((string.IsNullOrEmpty(currentObjName) ? "-" : currentObjName), obj.RevitElement);
                    newModelNodeName = currentObjName;
                    newModelNode = new U3DBlockModelNode(newModelNodeName, currentObjName);
                    newParentNode = new U3DParentNode(typeNodeName, transformationMatrix);
                }

                if (string.IsNullOrEmpty(parent))
                {
                    GenerateMetadata(obj.RevitElement);
                }

                if (!string.IsNullOrEmpty(_mSMetadata))
                {
                    var metaDataString = _mSMetadata;
                    var m3DMetaData = new U3DMetaData(metaDataString);
                    newModelNode.AddMetaData(m3DMetaData);
                    _mSMetadata = null;
                }

                newModelNode.SetParentNode(newParentNode);
                u3D.NodePalette.Add(newModelNodeName, newModelNode);

                BBColor4 diffuseColor;
                var materialId = AttachShaderModifier(u3D, newModelNode, obj, out diffuseColor);

                // The shading id is materialId + 1; for example, material id 0 is referenced as
                // shading id 1.
                var rhsModifier = new U3DShadingDescription {OriginalShadingID = (uint) (materialId + 1)};

                // The resource is registered under the same unique name as its model node, with
                // the merged positions, the built faces and empty arrays for the remaining data.
                var newMeshResource = new U3DBlockRightHemisphere(u3D, currentObjName, new List<U3DShadingDescription> {rhsModifier}, vertexPositions, null, indexList.ToArray(), new BBColor4[0], new BBColor4[0], new U3DTextureCoord[0]);
                u3D.ModelResourcePalette.Add(currentObjName, newMeshResource);

                _mIObjCount++; // all done, obj++
            }
        }

        /// <summary>
        /// Applies t to each vertex in place, but only when ParentId is non-zero; otherwise the
        /// array is left as it is. Insert3DObject calls it with DataTransform and then with its
        /// inverse around clipping.
        /// </summary>
        private void TransformLinkPoints(Autodesk.Revit.DB.Transform t, ref BBVector3[] vertexArray)
        {
            if (ParentId != 0 && vertexArray != null)
            {
                for (var i = 0; i < vertexArray.Length; i++)
                {
                    var pt = t.OfPoint(new XYZ(vertexArray[i].X, vertexArray[i].Y, vertexArray[i].Z));
                    vertexArray[i] = new BBVector3(pt.X, pt.Y, pt.Z);
                }
            }
        }

        /// <summary>
        ///     This converts the matrix coming from Revit to our matrix.
        /// </summary>
        protected BBMatrix44 GetTransformationMatrix(Autodesk.Revit.DB.Transform transform)
        {
            // Copies Revit's basis vectors into rows 1 to 3 and the origin into row 4, the
            // row-vector layout. For example, a pure translation by (10, 0, 0) yields identity
            // rows plus M41 = 10. The fourth column keeps its identity values.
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

        /// <summary>
        ///     Removes all extended ascii characters from the supplied string.
        /// </summary>
        /// <param name="inputString">The string that needs to have the characters removed.</param>
        protected string EscapeXmlEntities(string inputString)
        {
            // Returns the input unchanged when the settings are missing or RemoveCharacters is
            // off.
            if (TdSettings == null || !TdSettings.RemoveCharacters)
            {
                return inputString;
            }

            // Deletes every character outside U+0020 to U+007F, including tabs and line breaks;
            // for example, "Tür 1" becomes "Tr 1". Characters such as < and & are kept.
            inputString = Regex.Replace(inputString, @"[^\u0020-\u007F]", "");
            return inputString;
        }

        /// <summary>
        ///     Returns the type node object by the given object's name and category name.
        ///     In case the pair was not created so far then this will return null.
        ///     In this case call the function AddTypeNode to create the type node before searching for it aggain.
        /// </summary>
        /// <param name="revitObject"></param>
        protected KeyValuePair<string, U3DBlockModelNode>? GetTypeNode(Revit3DObject revitObject)
        {
            // Returns null both when the map is missing and when no type node exists for the key
            // "Name - Category", for example "Basic Wall - Walls".
            if (m_oTypeNodes == null)
            {
                return null;
            }

            var parentName = revitObject.Name + " - " + revitObject.Category;
            if (!m_oTypeNodes.ContainsKey(parentName))
            {
                return null;
            }

            var parentNode = m_oTypeNodes[parentName];
            return parentNode;
        }

        /// <summary>
        /// Fills _mSMetadata with an XML fragment of the element's parameters: type parameters when
        /// type is true, instance parameters otherwise. The fragment is a namespace element with a
        /// fixed name attribute and one item element per parameter. The field is reset to empty
        /// first and set only when at least one item was written.
        /// </summary>
        protected void GenerateMetadata(Element element, bool type = false)
        {
            _mSMetadata = string.Empty;

            // With property export off or no element, the field stays empty, which callers treat
            // as no metadata.
            if (!TdSettings.ExportProperties || element == null)
            {
                return;
            }

            // Any exception from the Revit API or the writer ends in the empty catch below and
            // leaves _mSMetadata empty, so the node simply gets no metadata.
            try
            {
                using (var sw = new StringWriter())
                {
                    var propertyCounter = 0;
                    // No XML declaration is written, so the fragment can be embedded as it is in
                    // U3D metadata.
                    var xmlSettings = new XmlWriterSettings {OmitXmlDeclaration = true};
                    using (var xw = XmlWriter.Create(sw, xmlSettings))
                    {
                        xw.WriteStartElement("namespace");
                        xw.WriteAttributeString("name", "Lumenfield Revit PDF Plugin");

                        if (type)
                        {
                            // add type information from element type
                            propertyCounter = GenerateType(element, xw, propertyCounter);
                        }
                        else
                        {
                            // add instance information from element directly and leave type information
                            propertyCounter = GenerateInstance(element, xw, propertyCounter);
                        }

                        xw.WriteEndElement();
                    }

                    // store result in global variable, will be added to element
                    if (propertyCounter > 0)
                    {
                        _mSMetadata = sw.ToString();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes one item per named parameter of the element's type and returns pc increased by
        /// the number written; an element whose type id resolves to no ElementType writes nothing.
        /// </summary>
        private int GenerateType(Element element, XmlWriter xw, int pc)
        {
            var typeId = element.GetTypeId();
            var elementType = element.Document.GetElement(typeId) as ElementType;

            if (elementType != null && elementType.Parameters != null)
            {
                foreach (Parameter p in elementType.Parameters)
                {
                    var name = string.Empty;
                    if (p.Definition != null)
                    {
                        name = p.Definition.Name;
                    }

                    if (string.IsNullOrEmpty(name))
                    {
                        continue;
                    }

                    var value = string.Empty;

                    var sType = p.StorageType;
                    switch (sType)
                    {
                        // ElementId values are written as the referenced element's name, or as
                        // empty when the id resolves to nothing.
                        case StorageType.ElementId:

                            var v = element.Document.GetElement(p.AsElementId());
                            if (v != null)
                            {
                                value = v.Name;
                            }

                            break;

                        // Integers and doubles are written raw with ToString rather than
                        // formatted, so doubles appear in Revit's internal units and in the
                        // current culture's number format; a failing read leaves the value empty.
                        case StorageType.Integer:
                            try
                            {
                                value = p.AsInteger().ToString();
                            }
                            catch
                            {
                            }

                            // Do nothing
                            break;

                        case StorageType.Double:
                            try
                            {
                                value = p.AsDouble().ToString();
                            }
                            catch
                            {
                            }

                            // Do nothing
                            break;

                        // Other storage types prefer the formatted value string and fall back to
                        // the raw string.
                        default:
                            value = p.AsValueString();
                            if (string.IsNullOrEmpty(value))
                            {
                                value = p.AsString();
                            }

                            break;
                    }

                    if (value == null)
                    {
                        value = string.Empty;
                    }

                    xw.WriteStartElement("item");
                    xw.WriteAttributeString("name", EscapeXmlEntities(name));
                    xw.WriteAttributeString("value", EscapeXmlEntities(value));
                    xw.WriteEndElement();
                    pc++;
                }
            }

            return pc;
        }

        /// <summary>
        /// Writes the element's own parameters, then an element id item named by the StrElementID
        /// resource, and returns the updated counter. Generic models go through
        /// AddGenericModelElementMetadata, which caches values per element id.
        /// </summary>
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
                    foreach (Parameter p in parameters)
                    {
                        name = string.Empty;
                        if (p.Definition != null)
                        {
                            name = p.Definition.Name;
                        }

                        if (!string.IsNullOrEmpty(name))
                        {
                            value = string.Empty;

                            if (p.StorageType == StorageType.ElementId)
                            {
                                var v = element.Document.GetElement(p.AsElementId());

                                if (v != null)
                                {
                                    value = v.Name;
                                }
                            }
                            else
                            {
                                value = p.AsValueString();
                                if (string.IsNullOrEmpty(value))
                                {
                                    value = p.AsString();
                                }
                            }

                            if (value == null)
                            {
                                value = string.Empty;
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
            // The id item is written even when the element has no parameters, so instance metadata
            // normally has at least one item and is kept.
            try
            {
                // element id
                name = Mirilix.WelvoDor.Properties.Resources.StrElementID;
                value = element.Id.IntegerValue.ToString();

                xw.WriteStartElement("item");
                xw.WriteAttributeString("name", EscapeXmlEntities(name));
                xw.WriteAttributeString("value", EscapeXmlEntities(value));
                xw.WriteEndElement();

                pc++;
            }
            catch
            {
            }

            return pc;
        }

        /// <summary>
        ///     This method converts the material into metadata that can be embedded into the u3df file.
        /// </summary>
        protected string GenerateMaterialMetadata(Material material)
        {
            // Uses the same XML layout as GenerateMetadata, but for a material's parameters, and
            // returns the result instead of storing it. A null material, no named parameters or
            // any exception give an empty string.
            if (material == null)
            {
                return string.Empty;
            }

            try
            {
                using (var sw = new StringWriter())
                {
                    var propertyCounter = 0;

                    var xmlSettings = new XmlWriterSettings {OmitXmlDeclaration = true};
                    using (var xw = XmlWriter.Create(sw, xmlSettings))
                    {
                        xw.WriteStartElement("namespace");
                        xw.WriteAttributeString("name", "Lumenfield Revit PDF Plugin");

                        if (material.Parameters != null)
                        {
                            foreach (Parameter p in material.Parameters)
                            {
                                var name = (p.Definition != null) ? p.Definition.Name : string.Empty;

                                if (string.IsNullOrEmpty(name))
                                {
                                    continue;
                                }

                                string value;
                                if (p.StorageType == StorageType.ElementId)
                                {
                                    var v = material.Document.GetElement(p.AsElementId());
                                    value = (v != null) ? v.Name : string.Empty;
                                }
                                else
                                {
                                    // Uses the formatted value when available and the raw string
                                    // otherwise; a null or empty result is written as empty.
                                    value = String.IsNullOrEmpty(p.AsValueString()) ? p.AsString() : p.AsValueString();
                                }

                                xw.WriteStartElement("item");
                                xw.WriteAttributeString("name", EscapeXmlEntities(name));
                                xw.WriteAttributeString("value", (String.IsNullOrEmpty(value)) ? string.Empty : EscapeXmlEntities(value));
                                xw.WriteEndElement();

                                propertyCounter++;
                            }
                        }

                        xw.WriteEndElement();
                    }

                    if (propertyCounter > 0)
                    {
                        return sw.ToString();
                    }
                }
            }
            catch (Exception)
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Gives a model node a shader whose material matches the object's color and opacity, and
        /// returns the material id. A material and shader are created only for a color-opacity
        /// combination not seen before. diffuseColor returns the color used, which line sets copy
        /// to every position.
        /// </summary>
        protected int AttachShaderModifier(U3DFile u3D, U3DBlockModelNode newModelNode, Revit3DObject obj, out BBColor4 diffuseColor)
        {
            // attach modifier for material sharing
            var newMaterial = U3DBlockMaterialResource.GetDefault(null);
            // name cannot be identical, or not unnecessary?
            newMaterial.SetName("material_" + _mIObjCount);

            //material color assignment
            if (obj.ObjectColor == null)
            {
                // Standard grey - to be decide is this could be default by Revit or not
                newMaterial.DiffuseColor = new BBColor4(0.5f, 0.5f, 0.5f);
            }
            else
            {
                // from 0 to 255, but we need from 0.0 to 1.0
                var iRed = obj.ObjectColor.Red/255f;
                var iGreen = obj.ObjectColor.Green/255f;
                var iBlue = obj.ObjectColor.Blue/255f;
                newMaterial.DiffuseColor = new BBColor4(iRed, iGreen, iBlue);
                // Colors become 0-to-1 fractions and opacity is 1 minus the transparency percent.
                // For example, color (255, 128, 0) with transparency 25 gives diffuse (1, 0.502,
                // 0) and opacity 0.75. Without a color, the grey diffuse keeps the material's
                // default opacity.
                newMaterial.Opacity = 1f - (obj.Transparency/100f);
            }

            // The key built next joins diffuse red, green, blue and opacity with dashes, so
            // objects with the same look share one material and shader.
            diffuseColor = newMaterial.DiffuseColor;

            // create a key for material description
            var materialKey = newMaterial.DiffuseColor.Red + "-" + newMaterial.DiffuseColor.Green + "-" + newMaterial.DiffuseColor.Blue + "-" + newMaterial.Opacity;
            int materialId;
            // shading modifier part
            // search metarial existence according to the color material description
            if (!_mOMatterialDescription.ContainsKey(materialKey))
            {
                // shading modifier id
                materialId = u3D.MaterialResourcePalette.Count - 1;
                // A new id is the palette count minus one, taken before the material is added. For
                // example, with one entry already present, the first new material gets id 0 and
                // the shader name "shader_0", and callers use shading id 1. The id is stored under
                // the key so later objects with the same key reuse that shader.
                _mOMatterialDescription.Add(materialKey, materialId);
                u3D.MaterialResourcePalette.Add(newMaterial.Name, newMaterial);

                var newShading = U3DBlockLitTextureShader.GetDefault(null);
                newShading.SetName("shader_" + materialId);
                newShading.SetMaterialName(newMaterial.Name);

                u3D.LitTextureShaderResourcePalette.Add(newShading.Name, newShading);
            }
            else
            {
                // get shading modifier according to the material and color desciption
                materialId = _mOMatterialDescription[materialKey];
            }

            // attach curve to its owner line's shading modifier
            newModelNode.SetShadingModifier("shader_" + materialId, (ShaderAttribFlags) 3);
            // The node is bound to "shader_" + id whether the shader was created in this call or
            // by an earlier object.
            return materialId;
        }

        /// <summary>
        ///     Runs the supplied nodename through several replacements in order to filter out usual problems.
        /// </summary>
        /// <param name="name">Name of the U3D node in consideration.</param>
        /// <returns></returns>
        protected string GetName(string name, Element element)
        {
            // filters out extended ascii characters
            name = EscapeXmlEntities(name);

            // When UseRevitID is on, the element id is appended after the StrID resource text
            // before the duplicate check.
            if (element != null && TdSettings != null && TdSettings.UseRevitID)
            {
                // write element-ID to end of name instead of object counter
                name += Mirilix.WelvoDor.Properties.Resources.StrID + element.Id.IntegerValue;
            }

            // take care of duplicate node names
            if (_mONamesList.ContainsKey(name))
            {
                // there is a name conflict
                _mONamesList[name]++;
                // Repeated names get " - n" from a counter kept per base name. With UseRevitID
                // off, the first use stores 0, giving "Door - Doors", then "Door - Doors - 1" and
                // "Door - Doors - 2". With it on, or without settings, the first use stores 1 and
                // the first repeat ends in " - 2".
                var conflictResolvedName = name + " - " + _mONamesList[name];
                return conflictResolvedName;
            }

            // no name conflict
            var counter = 1;
            if (TdSettings != null && !TdSettings.UseRevitID)
            {
                counter = 0;
            }

            _mONamesList.Add(name, counter);
            return name;
        }

        /// <summary>
        /// Turns a section box into six clipping planes, two per box axis, in model coordinates
        /// through the box transform.
        /// </summary>
        private static BBPlane[] GetBoundingPlanes(BoundingBoxXYZ bbXYZ)
        {
            Func<XYZ, BBVector3> c = v => new BBVector3(v.X, v.Y, v.Z);

            // Each point is the origin moved along one basis direction by that axis's min or max
            // coordinate only, which fixes the plane's position along that direction. For example,
            // Min.X = -5 with BasisX (1, 0, 0) and the origin at zero gives (-5, 0, 0).
            var minX = bbXYZ.Transform.Origin + bbXYZ.Transform.BasisX*bbXYZ.Min.X;
            var minY = bbXYZ.Transform.Origin + bbXYZ.Transform.BasisY*bbXYZ.Min.Y;
            var minZ = bbXYZ.Transform.Origin + bbXYZ.Transform.BasisZ*bbXYZ.Min.Z;

            var maxX = bbXYZ.Transform.Origin + bbXYZ.Transform.BasisX*bbXYZ.Max.X;
            var maxY = bbXYZ.Transform.Origin + bbXYZ.Transform.BasisY*bbXYZ.Max.Y;
            var maxZ = bbXYZ.Transform.Origin + bbXYZ.Transform.BasisZ*bbXYZ.Max.Z;

            // Min planes get the basis direction and max planes its negation, so for each axis the
            // min plane's direction points toward the max plane and the max plane's direction
            // toward the min plane.
            var planes = new[]
            {
                new BBPlane(c(minX), c(bbXYZ.Transform.BasisX)),
                new BBPlane(c(minY), c(bbXYZ.Transform.BasisY)),
                new BBPlane(c(minZ), c(bbXYZ.Transform.BasisZ)),
                new BBPlane(c(maxX), -c(bbXYZ.Transform.BasisX)),
                new BBPlane(c(maxY), -c(bbXYZ.Transform.BasisY)),
                new BBPlane(c(maxZ), -c(bbXYZ.Transform.BasisZ))
            };

            return planes;
        }

        /// <summary>
        ///     Creates the matching type node for a given object. Every node type has it's own unique matching node type as it's
        ///     child.
        /// </summary>
        protected KeyValuePair<string, U3DBlockModelNode>? AddTypeNode(Revit3DObject revitObject)
        {
            // Creates the map on demand, so this also works when GetTypeNode returned null because
            // the map was missing.
            if (m_oTypeNodes == null)
            {
                m_oTypeNodes = new Dictionary<string, KeyValuePair<string, U3DBlockModelNode>>();
            }

            // Keyed by "Name - Category", like GetTypeNode. Dictionary.Add below throws for an
            // existing key, so callers check GetTypeNode first.
            var parentName = revitObject.Name + " - " + revitObject.Category;

            string currentTypeNodeName;
            var currentTypeNodeSimpleName = parentName;
            if (string.IsNullOrEmpty(currentTypeNodeSimpleName))
            {
                currentTypeNodeSimpleName = EMPTY_NAME;
            }

            //Build a new RHE model node...
            if (_mONamesList.ContainsKey(currentTypeNodeSimpleName))
            {
                // The node name goes through the same duplicate counter as GetName, but without
                // escaping or an id suffix. For example, with UseRevitID off, the first type node
                // takes "Door - Doors", and the instance node GetName names next becomes "Door -
                // Doors - 1".
                _mONamesList[currentTypeNodeSimpleName]++;
                currentTypeNodeName = currentTypeNodeSimpleName + " - " + _mONamesList[currentTypeNodeSimpleName];
            }
            else
            {
                var counter = 1;
                if (TdSettings != null && !TdSettings.UseRevitID)
                {
                    counter = 0;
                }

                _mONamesList.Add(currentTypeNodeSimpleName, counter);
                currentTypeNodeName = currentTypeNodeSimpleName;
            }

            var childModelNode = new U3DBlockModelNode(currentTypeNodeName, currentTypeNodeName);
            var childTypeNode = new KeyValuePair<string, U3DBlockModelNode>(currentTypeNodeName, childModelNode);
            // The stored pair's key is the unique node name used in NodePalette, while the map key
            // stays the plain "Name - Category".
            m_oTypeNodes.Add(parentName, childTypeNode);

            return childTypeNode;
        }

        /// <summary>
        ///     Processes the api meshes.
        /// </summary>
        protected internal Revit3DObject Add3DObject(Element element, Mesh mesh, U3DFile u3D, GeometryObject parentGeoObject, Revit3DObject parentObject)
        {
            // The mesh overload without a transform forwards with the identity matrix, so no
            // TransformMatrix is set on the object.
            var identity = BBMatrix44.Identity;
            return Add3DObject(element, mesh, u3D, parentGeoObject, parentObject, identity);
        }

        /// <summary>
        /// Wraps one mesh in its own object, colored from the mesh material or mid grey when there
        /// is none. With a parent object, it is attached as a child and the parent is returned;
        /// otherwise it is inserted at top level at once and null is returned.
        /// </summary>
        protected internal Revit3DObject Add3DObject(Element element, Mesh mesh, U3DFile u3D, GeometryObject parentGeoObject, Revit3DObject parentObject, BBMatrix44 transformatinoMatrix)
        {
            var categoryName = Revit3DModel.GenericCategory;
            if (element.Category != null)
            {
                categoryName = element.Category.Name;
            }

            var objectName = element.Name;
            var sParentObject = objectName;

            var newObject = new Revit3DObject(sParentObject, categoryName, element);

            // transformation part
            if (!transformatinoMatrix.IsIdentity())
            {
                // Only a non-identity matrix is stored; with the identity matrix, TransformMatrix
                // is left as it is.
                newObject.TransformMatrix = transformatinoMatrix;
            }

            newObject.Meshes.Add(mesh);

            // currently only use default material
            var material = GetMaterial(element, mesh);
            // #3. Try to get material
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
            {
                Insert3DObject(u3D, newObject, null);
            }

            return null;
        }

        /// <summary>
        /// Walks a geometry instance's symbol geometry, placed by the instance transform, adding
        /// meshes and solids to one parent object and recursing into nested instances. The parent
        /// object is created on first use and passed through every call, so all pieces end up in
        /// one tree that is returned to the caller.
        /// </summary>
        protected internal Revit3DObject RecurseElementParsing(GeometryInstance geometryInstance, Element element, GeometryObject geoObject, U3DFile u3D, Revit3DObject parentObject, BBMatrix44 parentMatrix)
        {
            if (parentObject == null)
            {
                var categoryName = Revit3DModel.GenericCategory;
                if (element.Category != null)
                {
                    categoryName = element.Category.Name;
                }

                var objectName = element.Name;
                parentObject = new Revit3DObject(objectName, categoryName, element);
            }

            var symbolGeometry = geometryInstance.SymbolGeometry;
            // Transforming by the instance transform returns a copy of the symbol geometry placed
            // where the instance is.
            var sGeo = symbolGeometry.GetTransformed(geometryInstance.Transform);
            // The geometry is already placed by GetTransformed. The instance transform is combined
            // with DataTransform into a matrix, which is multiplied by parentMatrix and handed
            // only to nested instances.
            var transform = geometryInstance.Transform;
            transform = DataTransform.Multiply(transform);
            var transformMatrix = GetTransformationMatrix(transform);
            transformMatrix *= parentMatrix;

            // Objects that are not a Mesh, a GeometryInstance or a Solid are skipped.
            foreach (var geometryObject in sGeo)
            {
                if (geometryObject is Mesh)
                {
                    parentObject = Add3DObject(element, (Mesh) geometryObject, u3D, geoObject, parentObject);
                }
                else if (geometryObject is GeometryInstance)
                {
                    parentObject = RecurseElementParsing(geometryObject as GeometryInstance, element, geometryObject, u3D, parentObject, transformMatrix);
                }
                else if (geometryObject is Solid)
                {
                    parentObject = Add3DObject(element, geometryObject, u3D, geoObject, parentObject);
                }
            }

            return parentObject;
        }

        /// <summary>
        /// Writes a generic model's instance parameters and caches them per element id. The first
        /// visit reads each named parameter, stores its value (the first value per name wins) and
        /// writes it escaped. Later visits re-read ElementId parameters and write the referenced
        /// name; all other values come from the cache and are written without escaping.
        /// </summary>
        private void AddGenericModelElementMetadata(Element element, XmlWriter xw, ref int pc, ParameterSet parameters)
        {
            var elementId = element.Id.IntegerValue;
            var isExisting = _mOGenricModelElements.ContainsKey(elementId);
            if (!isExisting)
            {
                _mOGenricModelElements.Add(elementId, new Dictionary<string, string>());
            }

            foreach (Parameter p in parameters)
            {
                var name = string.Empty;
                if (p.Definition != null)
                {
                    name = p.Definition.Name;
                }

                if (string.IsNullOrEmpty(name))
                {
                    continue;
                }

                if (isExisting)
                {
                    // an element with this sub family type already existed
                    var value = string.Empty;
                    if (p.StorageType == StorageType.ElementId)
                    {
                        var v = element.Document.GetElement(p.AsElementId());

                        if (v != null)
                        {
                            value = v.Name;
                        }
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
                        xw.WriteAttributeString("value", _mOGenricModelElements[elementId][name]);
                        xw.WriteEndElement();

                        pc++;
                    }
                }
                else
                {
                    // this is a new sub family type
                    var value = string.Empty;

                    if (p.StorageType == StorageType.ElementId)
                    {
                        var v = element.Document.GetElement(p.AsElementId());

                        if (v != null)
                        {
                            value = v.Name;
                        }
                    }
                    else
                    {
                        value = p.AsValueString();
                        if (string.IsNullOrEmpty(value))
                        {
                            value = p.AsString();
                        }
                    }

                    if (value == null)
                    {
                        value = string.Empty;
                    }

                    if (!_mOGenricModelElements[elementId].ContainsKey(name))
                    {
                        _mOGenricModelElements[elementId].Add(name, value);
                    }

                    xw.WriteStartElement("item");
                    xw.WriteAttributeString("name", EscapeXmlEntities(name));
                    xw.WriteAttributeString("value", EscapeXmlEntities(value));
                    xw.WriteEndElement();

                    pc++;
                }
            }
        }

        #endregion
    }
}
