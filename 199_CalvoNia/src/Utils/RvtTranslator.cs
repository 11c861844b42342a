/*
 * Converts a Revit document into two outputs: glTF geometry, passed to a native Bim2glTF writer
 * through null-terminated ASCII byte buffers, and BimObject metadata, passed to an
 * RvtTranslator_Json writer. The caller sets the glTF writer first, then the file name (which
 * initializes that writer), the JSON writer and the document, and then runs TranslateDocument.
 * TranslateDocument walks import instances and then every BuiltInCategory, collects each element's
 * geometry into RvtGeom lists, and emits glTF entities with colours and transform matrices plus
 * property sets, bounding boxes and level/discipline indexes. SaveGltfFile and SaveJsonFile write
 * the accumulated results, and the getters expose the collected maps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Dynamic;
using System.Linq.Expressions;


using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.ApplicationServices;

using Brirario.DomainModels.Bim;
using Brirario.DomainModels.Bim.Colorize;

using Bim2glTFWrapper;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace CalvoNia.Utils
{
    //
    // Translate Document in Revit to a glb file.
    //
    partial class RvtTranslator
    {
        /// <summary>
        /// Document being translated, set by SetRvtDocument. TranslateDocument, IsHiddenGeometry,
        /// getColor, GetElementType and the property-set builders all read it, so it must be set
        /// before translation starts.
        /// </summary>
        private Document doc;
        /// <summary>
        /// Output path kept from SetGlbFileName; the writer receives its own null-terminated ASCII
        /// copy during Initialize.
        /// </summary>
        private string gltffilename;
        //  ex) "C:\\Temp\\new_Wall3d.glb";

        private List<Element> spatialElements;
        /// <summary>
        /// These five tables are replaced with new, empty instances at the start of each
        /// TranslateDocument call, so data from an earlier run is dropped.
        /// </summary>
        public Hashtable map_entity_type;
        public Hashtable map_entity_level;
        /// <summary>
        /// Maps each generated geometry id to the entity id that owns it. Only
        /// MakegltfEntityandGeom_ReqularGeom fills it, and only when MakeGltfGeom did not return
        /// -1.
        /// </summary>
        public Hashtable map_geom_entity;
        /// <summary>
        /// Keyed by symbol id (the hash code of a symbol's GeometryElement) and holding the list of
        /// geometry ids created for that symbol. Later instances of the same symbol reuse those ids
        /// by position instead of emitting new geometry.
        /// </summary>
        public Hashtable map_symbolid_geomids;
        public Hashtable map_symbolid_points;
        /// <summary>
        /// Reset together with list_xref at the start of TranslateDocument.
        /// </summary>
        public SortedSet<String> set_xrefpath;
        public List<Tuple<String, string, List<float>>> list_xref;
        /// <summary>
        /// Text form of doc.DisplayUnitSystem, captured when TranslateDocument starts.
        /// </summary>
        public String UnitSystem;

        /// <summary>
        /// Lookup from a key to an IFC type name. Keys tried are BuiltInCategory enum names,
        /// category names with whitespace removed, and CLR type names. Its Values also seed
        /// ifctype_index.
        /// </summary>
        IfcTypeMapper mapper;
        /// <summary>
        /// Discipline name to the category-name fragments that belong to it. getElementDiscipline
        /// matches these fragments as case-insensitive substrings of an element's category name.
        /// </summary>
        Dictionary<string, HashSet<string>> disciplinesAndCategories;
        Dictionary<string, List<string>> map_psets = new Dictionary<string, List<string>>();
        Dictionary<string, string> map_psetid_psetname = new Dictionary<string, string>();
        /// <summary>
        /// Keyed by the Revit-side GUID string built from the element's UniqueId. Dictionary.Add
        /// throws on a repeated key; the catch in AddElement2ModelJson logs it, and that element
        /// then gets no bounding-box or level entries.
        /// </summary>
        Dictionary<string, BimObjectSimplified> bimObjectsSimplifiedMap = new Dictionary<string, BimObjectSimplified>();
        /// <summary>
        /// Scaled 3D bounding box per Revit-side GUID, filled beside bimObjectsSimplifiedMap. The
        /// value can be null when the element has no bounding box.
        /// </summary>
        Dictionary<string, BoundingBox3D> bimObjects3DBoundingBoxMap = new Dictionary<string, BoundingBox3D>();
        /// <summary>
        /// Three-level index from level name to discipline name to the Revit-side GUIDs of the
        /// objects on that level in that discipline.
        /// </summary>
        Dictionary<string, Dictionary<string, List<string>>> levelsToDisciplinesToObjectIds = new Dictionary<string, Dictionary<string, List<string>>>();


        /// <summary>
        /// Grows by the full size of every list handed to ElementsTranslateByType, so it also
        /// counts elements later skipped as null, hidden or geometry-less.
        /// </summary>
        public int obj_count;
        /// <summary>
        /// Set to the number of BuiltInCategory enum values that TranslateDocument iterates.
        /// </summary>
        int total;
        
        // Geometry
        Hashtable map_symbolid_geoms = new Hashtable();

        // Property set
        Dictionary<Tuple<String, string, string>, string> map_type_psetid = new Dictionary<Tuple<string, string, string>, string>();
        Dictionary<string, bool> map_psetid_flag = new Dictionary<string, bool>();

        /// <summary>
        /// Native writer shared with the caller. It must be set before SetGlbFileName, SaveGltfFile
        /// or TranslateDocument, because each of them calls into it.
        /// </summary>
        Bim2glTF gltfwriter;
        /// <summary>
        /// Receives every BimObject built in AddElement2ModelJson and writes them out in
        /// SaveJsonFile.
        /// </summary>
        RvtTranslator_Json rvt2json;

        /// <summary>
        /// One-based index per distinct IFC type, in the order the mapper's values are enumerated.
        /// </summary>
        Dictionary<string, int> ifctype_index = new Dictionary<string, int>();

        /// <summary>
        /// Leaves mapper and disciplinesAndCategories null, so the two-argument constructor is the
        /// one that supplies the lookups that translation reads.
        /// </summary>
        public RvtTranslator()
        {
        }

        /// <summary>
        /// Both lookups are held by reference as given, so changes the caller makes later are seen
        /// during translation.
        /// </summary>
        public RvtTranslator(IfcTypeMapper mapper, Dictionary<string, HashSet<string>> disciplinesAndCategories)
        {
            this.mapper = mapper;
            this.disciplinesAndCategories = disciplinesAndCategories;
        }

        /// <summary>
        /// Stores the writer reference and returns 1. Later calls go to whatever object is stored
        /// here.
        /// </summary>
        public int SetGltfWriter(ref Bim2glTF gltfwriter)
        {
            this.gltfwriter = gltfwriter;
            return 1;
        }

        /// <summary>
        /// Stores the JSON writer reference and returns 1.
        /// </summary>
        public int SetJsonWriter(ref RvtTranslator_Json rvt2json)
        {
            this.rvt2json = rvt2json;
            return 1;
        }
        
        /// <summary>
        /// Asks the native writer to write its accumulated glTF data. It relies on Initialize
        /// having run through SetGlbFileName.
        /// </summary>
        public int SaveGltfFile()
        {
            gltfwriter.WriteglTFFile();
            return 1;
        }

        /// <summary>
        /// Keeps the path, then hands the native writer a null-terminated ASCII copy. For example,
        /// "C:\\Temp\\a.glb" (13 characters) becomes 14 sbytes, the last one 0.
        /// </summary>
        public int SetGlbFileName(String filename)
        {
            this.gltffilename = filename;
            // Encoding.ASCII maps every non-ASCII character to '?', so every byte fits in the
            // range Convert.ToSByte accepts.
            sbyte[] sb_filename = Array.ConvertAll(Encoding.ASCII.GetBytes(gltffilename + "\0"), q => Convert.ToSByte(q));
            unsafe
            {
                // The fixed block pins the array, so the pointer given to Initialize stays valid
                // for the duration of the call.
                fixed (sbyte* p_filename = sb_filename)
                {
                    gltfwriter.Initialize(p_filename);
                }
            }
            return 1;
        }

        public int SetRvtDocument(Document doc)
        {
            this.doc = doc;
            return 1;
        }

        /// <summary>
        /// Lazily evaluated query that returns every Level ordered from lowest to highest
        /// elevation, the reverse of GetSortedLevels.
        /// </summary>
        protected static IOrderedEnumerable<Level> FindAndSortLevels(Document doc)
        {
            return from e in new FilteredElementCollector(doc)
                    .WherePasses(new ElementClassFilter(typeof(Level)))
                    .Cast<Level>()
                    orderby e.Elevation
                    select e;
        }


        /// <summary>
        /// Numbers each distinct IFC type from 1 in enumeration order. For example, values IfcWall,
        /// IfcSlab, IfcWall give IfcWall=1 and IfcSlab=2. A null mapper or null Values leaves the
        /// index empty.
        /// </summary>
        private void InitializeIfcTypeIndexing()
        {
            if (this.mapper == null || this.mapper.Values == null)
            {
                return;
            }
            HashSet<string> ifcTypes = new HashSet<string>();
            int idx = 0;
            foreach (string ifcType in this.mapper.Values)
            {
                // The local set skips repeated values, so ifctype_index.Add is not reached twice
                // for the same type within one pass.
                if (!ifcTypes.Contains(ifcType))
                {
                    ifcTypes.Add(ifcType);
                    this.ifctype_index.Add(ifcType, ++idx);
                }
            }
        }
        /// <summary>
        /// True only for the mass and rooms categories. TranslateDocument then collects those
        /// categories from the whole document rather than limiting them to the current 3D view.
        /// </summary>
        public bool IsInvisiableInDefault3D(ref BuiltInCategory category)
        {
            string category_name = category.ToString();
            if (category_name.CompareTo("OST_Mass") == 0 ||
                category_name.CompareTo("OST_Rooms") == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Section box and volume-of-interest categories are excluded from translation entirely,
        /// compared by their enum names.
        /// </summary>
        public bool IsSkipCategory(BuiltInCategory category)
        {
            string category_name = category.ToString();
            if (category_name.CompareTo("OST_SectionBox") == 0) { return true; }
            if (category_name.CompareTo("OST_VolumeOfInterest") == 0) { return true; }


            return false;
        }

        /// <summary>
        /// Reads the 16-float shared-point matrix and checks its translation entries (indices 12 to
        /// 14, the same slots that hold the origin in SaveSymbolDataToGeoms). If any absolute value
        /// exceeds 100,000,000 the check fails; for example, an x offset of 150,000,000 returns
        /// false.
        /// </summary>
        bool IsValidSharedCoordinate()
        {
            float limitDist = 100 * 1000 * 1000;

            List<float> matrix_survey = new List<float>();
            WelvoDorSystem.Instance.GetMatrixfromSharedPoint(ref matrix_survey);
            if (Math.Abs(matrix_survey[12]) > limitDist || Math.Abs(matrix_survey[13]) > limitDist || Math.Abs(matrix_survey[14]) > limitDist)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Modal OK/Cancel prompt. OK turns the shared-coordinate option off through
        /// BBOptionManager and lets translation continue. Cancel returns false, which makes
        /// TranslateDocument return -1.
        /// </summary>
        bool ContinueSharedCoordinate()
        {
            string message = "The model is located more than 100km away from shared coordinate origin. Do you want to continue without the shared coordiante ?";
            string caption = "Important Question";
            System.Windows.Forms.MessageBoxButtons buttons = System.Windows.Forms.MessageBoxButtons.OKCancel;
            System.Windows.Forms.DialogResult result;

            // Displays the MessageBox. 
            result = System.Windows.Forms.MessageBox.Show(message, caption, buttons);
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                CalvoNia.BBOptionManager.Instance.SetUseSharedCoordinateOption(false);
                return true;
            }
            return false;
        }
        public bool UseSharedCoordinate()
        {
            return CalvoNia.BBOptionManager.Instance.UseSharedCoordinate();
        }


        /// <summary>
        /// Matches only the exact substrings ".rfa" and ".Rfa" in the title, so a title containing
        /// ".RFA" returns false.
        /// </summary>
        bool IsRfaFile(ref Document doc)
        {
            if (doc.Title.Contains(".rfa") || doc.Title.Contains(".Rfa"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Resolves an IFC type in three steps. First the cat_name key, then the category name with
        /// spaces removed (for example "Structural Columns" becomes "StructuralColumns"), then the
        /// element's CLR type name. Exceptions from the mapper indexer are swallowed and leave type
        /// null. An element with no category skips both later steps and returns null.
        /// </summary>
        string getTypeByLookup(Element element, String cat_name)
        {
            ///////////////////////////////////////////////
            // for low lod, we can overload Type of element
            if (mapper.ContainsKey(cat_name))
            {
                return this.mapper[cat_name];
            }

            string type = null;

            if (element.Category != null)
            {
                try
                {
                    if (element.Category.Name != null)
                    {
                        type = this.mapper[element.Category.Name.Replace(" ", "")];
                    }
                }
                catch (System.Exception)
                {

                }

                if (type == null && element.GetType() != null)
                {
                    try
                    {
                        // Reached only when the category-name lookup gave nothing. The CLR type
                        // name (for example "FamilyInstance") is tried as a key.
                        type = this.mapper[element.GetType().Name.Replace(" ", "")];
                    }
                    catch(System.Exception)
                    {

                    }
                }
            }

            return type;
        }

        /// <summary>
        /// Used by ElementsTranslateByType when no IFC type was passed in. If the lookups give
        /// nothing, a FamilyInstance with a beam, column, footing or brace structural type maps to
        /// the matching IFC type (a brace becomes IfcMember). Every other element falls back to
        /// IfcBuildingElementProxy.
        /// </summary>
        string getIfcType(Element element, string cat_name)
        {
            // for low lod, we can overload Type of element
            string type = getTypeByLookup(element, cat_name);
            if (type != null)
            {
                return type;
            }

            if (element is FamilyInstance)
            {
                switch ((element as FamilyInstance).StructuralType)
                {
                    case Autodesk.Revit.DB.Structure.StructuralType.Beam:
                        return "IfcBeam";
                    case Autodesk.Revit.DB.Structure.StructuralType.Column:
                        return "IfcColumn";
                    case Autodesk.Revit.DB.Structure.StructuralType.Footing:
                        return "IfcFooting";
                    case Autodesk.Revit.DB.Structure.StructuralType.Brace:
                        return "IfcMember";
                }

                return "IfcBuildingElementProxy";
            }
            return "IfcBuildingElementProxy";
        }


        /// <summary>
        /// Decides whether one geometry object is skipped. A style id of -1 means no graphics
        /// style, so the object counts as visible. A missing style, category or material also
        /// counts as visible. The "Light Source" category counts as hidden. Otherwise the object is
        /// hidden when either its line style or its category material is hidden in the current 3D
        /// view, and visible when there is no such view.
        /// </summary>
        bool IsHiddenGeometry(GeometryObject geomObj)
        {
            if (geomObj.GraphicsStyleId.IntegerValue != -1)
            {
                GraphicsStyle gstyle = doc.GetElement(geomObj.GraphicsStyleId) as GraphicsStyle;
                if (gstyle == null)
                {
                    return false;
                }

                if (gstyle.GraphicsStyleCategory == null)
                {
                    return false;
                }

                if (gstyle.GraphicsStyleCategory.Material == null)
                {
                    return false;
                }

                // Compared by exact, case-sensitive category name, and only after the material
                // check above. A light-source style whose category has no material therefore
                // counts as visible.
                if (gstyle.GraphicsStyleCategory.Name.CompareTo("Light Source") == 0)
                {
                    return true;
                }


                View view3d = WelvoDorSystem.Instance.GetCurrentView3d();
                if (view3d == null)
                {
                    return false;
                }

                // Line style is hidden
                if (gstyle.IsHidden(view3d))
                {
                    return true;
                }

                // Material is hidden
                if (gstyle.GraphicsStyleCategory.Material.IsHidden(view3d))
                {
                    return true;
                }

            }
            return false;
        }

        

        /// <summary>
        /// Builds a 16-float column-major matrix from the instance transform: BasisX, BasisY and
        /// BasisZ each padded with 0, then Origin padded with 1. It stamps that matrix and the
        /// symbol's hash-code id on every geometry passed in. For example, an identity rotation at
        /// origin (10,0,0) gives m[12]=10, m[13]=0, m[14]=0, m[15]=1.
        /// </summary>
        void SaveSymbolDataToGeoms(ref GeometryInstance geomInstance, ref List<RvtGeom> geoms)
        {
            // Transformation information

            List<float> m = new List<float>();

            Transform tfX = geomInstance.Transform;
            m.Add((float)tfX.BasisX.X); m.Add((float)tfX.BasisX.Y); m.Add((float)tfX.BasisX.Z); m.Add(0);
            m.Add((float)tfX.BasisY.X); m.Add((float)tfX.BasisY.Y); m.Add((float)tfX.BasisY.Z); m.Add(0);
            m.Add((float)tfX.BasisZ.X); m.Add((float)tfX.BasisZ.Y); m.Add((float)tfX.BasisZ.Z); m.Add(0);
            m.Add((float)tfX.Origin.X); m.Add((float)tfX.Origin.Y); m.Add((float)tfX.Origin.Z); m.Add(1);

            GeometryElement geomSym = geomInstance.GetSymbolGeometry();
            // If the symbol geometry is null, the geometries are left untagged and stay regular
            // geometry in MakeGltfEntityandGeom.
            if (null == geomSym)
            {
                return;
            }

            int nSymid = geomSym.GetHashCode();
            foreach (RvtGeom geom in geoms)
            {
                // Every geometry receives a reference to the same list, so a later change to one
                // matrix is seen by all geometries of this instance.
                geom.matrix = m;
                geom.issymbol = true;
                geom.symbolid = nSymid;
            }
        }

        /// <summary>
        /// Appends geometry from one GeometryElement to geoms, dispatching on object type in a
        /// fixed order: Solid, GeometryInstance, Mesh, Face, Curve, Edge, PolyLine, Line. Hidden
        /// objects are skipped. Returns -1 for an empty collection and 1 after the loop, and passes
        /// a 0 from a nested call straight up.
        /// </summary>
        int RetrievGeometryfromGeomSymbol(Element elem, GeometryElement geomSymbol, ref List<RvtGeom> geoms)
        {
            int eltid = elem.GetHashCode();

            int n = geomSymbol.Count();
            if (n == 0)
            {
                return -1;
            }

            // Geometries 
            foreach (var geomObj in geomSymbol)
            {
                if (IsHiddenGeometry(geomObj))
                {
                    continue;
                }

                if (null != (geomObj as Solid))
                {
                    GeomUtil.RetriveGeometryFromSolid(elem, (geomObj as Solid), ref geoms);
                    continue;
                }


                GeometryInstance ginst = geomObj as GeometryInstance;
                if (ginst != null)
                {
                    GeometryElement geomSym = ginst.GetSymbolGeometry();
                    if (geomSym == null)
                    {
                        continue;
                    }

                    int nSymid = geomSym.GetHashCode();
                    // A symbol id already in map_symbolid_geoms makes geoms point at the cached
                    // list through the ref parameter, so later appends in this call go into that
                    // shared list.
                    if (map_symbolid_geoms.ContainsKey(nSymid))
                    {
                        geoms = (List<RvtGeom>)map_symbolid_geoms[nSymid];
                        continue;
                    }

                    // Nested instances are read through GetInstanceGeometry, so their geometry is
                    // already placed by the nested transform and receives no matrix of its own.
                    GeometryElement geomIns = ginst.GetInstanceGeometry();
                    int ret = RetrievGeometryfromGeomSymbol(elem, geomIns, ref geoms);
                    if (ret == -1)
                    {
                        continue;
                    }
                    else if (ret == 0)
                    {
                        return 0;
                    }

                    continue;
                }

                Mesh mesh = geomObj as Mesh;
                if (null != mesh)
                {
                    GeomUtil.RetriveGeometryFromMesh(ref doc, elem, mesh, ref geoms);
                    continue;
                }

                Autodesk.Revit.DB.Face geomFace = geomObj as Autodesk.Revit.DB.Face;
                if (null != geomFace)
                {
                    GeomUtil.RetrieveGeometryfromFace(ref doc, elem, geomFace, ref geoms);
                    continue;
                }

                Autodesk.Revit.DB.Curve geomCurve = geomObj as Autodesk.Revit.DB.Curve;
                if (null != geomCurve)
                {
                    GeomUtil.RetrieveGeometryfromCurve(ref doc, elem, geomCurve, ref geoms);
                    continue;
                }

                Autodesk.Revit.DB.Edge geomEdge = geomObj as Autodesk.Revit.DB.Edge;
                if (null != geomEdge)
                {
                    GeomUtil.RetrieveGeometryfromEdge(ref doc, elem, geomEdge, ref geoms);
                    continue;
                }

                Autodesk.Revit.DB.PolyLine geomLine = geomObj as Autodesk.Revit.DB.PolyLine;
                if (null != geomLine)
                {
                    GeomUtil.RetrieveGeometryfromPolyLine(ref doc, elem, geomLine, ref geoms);
                    continue;
                }

                Autodesk.Revit.DB.Line geomLine2 = geomObj as Autodesk.Revit.DB.Line;
                if (null != geomLine2)
                {
                    GeomUtil.RetrieveGeometryfromLine(ref doc, elem, geomLine2, ref geoms);
                    continue;
                }
            }

            return 1;
        }

        /// <summary>
        /// Top-level counterpart of RetrievGeometryfromGeomSymbol with the same dispatch order and
        /// return codes. For a GeometryInstance it reads the untransformed symbol geometry and
        /// records the instance transform on the geometries it appended. Symbol vertices therefore
        /// stay in symbol space, and the transform later becomes the glTF node matrix.
        /// </summary>
        int RetrieveGeometryfromGeomElement(Element elem, GeometryElement geomElem, ref List<RvtGeom> geoms)
        {
            // Arrange geometries according to the type of geometry
            int eltid = elem.GetHashCode();

            int n = geomElem.Count();
            if (n == 0)
            {
                return -1;
            }

            // Geometries 
            foreach (var geomObj in geomElem)
            {
                if (IsHiddenGeometry(geomObj))
                {
                    continue;
                }
                if (null != (geomObj as Solid))
                {
                    GeomUtil.RetriveGeometryFromSolid(elem, (geomObj as Solid), ref geoms);
                    continue;
                }

                GeometryInstance ginst = geomObj as GeometryInstance;
                if (ginst != null)
                {
                    // InstanceObject
                    GeometryElement geomSym = ginst.GetSymbolGeometry();
                    if (geomSym == null)
                    {
                        continue;
                    }

                    int nSymid = geomSym.GetHashCode();
                    // On a cached symbol, geoms is replaced by the cached list and retagged with
                    // this instance's transform and symbol id.
                    if (map_symbolid_geoms.ContainsKey(nSymid))
                    {
                        geoms = (List<RvtGeom>)map_symbolid_geoms[nSymid];
                        SaveSymbolDataToGeoms(ref ginst, ref geoms);
                        continue;
                    }

                    // Remembers the list length so that only the geometries added for this
                    // instance receive its transform. For example, with 3 entries before and 5
                    // after, GetRange(3, 2) selects the two new ones.
                    int nStart = geoms.Count;
                    GeometryElement geomIns = ginst.GetSymbolGeometry();
                    int ret = RetrievGeometryfromGeomSymbol(elem, geomIns, ref geoms);
                    if (ret == -1)
                    {
                        continue;
                    }
                    // If the symbol produced no geometry, nothing is tagged and the loop moves on.
                    if (geoms.Count <= nStart)
                    {
                        continue;
                    }
                    // GetRange makes a new list that holds the same RvtGeom objects, so the tags
                    // written through symGeoms show up in geoms.
                    List<RvtGeom> symGeoms = geoms.GetRange(nStart, geoms.Count - nStart);
                    SaveSymbolDataToGeoms(ref ginst, ref symGeoms);
                    if (ret == 0)
                    {
                        return 0;
                    }

                    continue;

                }

                Mesh mesh = geomObj as Mesh;
                if (null != mesh)
                {
                    GeomUtil.RetriveGeometryFromMesh(ref doc, elem, mesh, ref geoms);
                    continue;
                }

                Autodesk.Revit.DB.Face geomFace = geomObj as Autodesk.Revit.DB.Face;
                if (null != geomFace)
                {
                    GeomUtil.RetrieveGeometryfromFace(ref doc, elem, geomFace, ref geoms);
                    continue;
                }

                Autodesk.Revit.DB.Curve geomCurve = geomObj as Autodesk.Revit.DB.Curve;
                if (null != geomCurve)
                {
                    GeomUtil.RetrieveGeometryfromCurve(ref doc, elem, geomCurve, ref geoms);
                    continue;
                }

                Autodesk.Revit.DB.Edge geomEdge = geomObj as Autodesk.Revit.DB.Edge;
                if (null != geomEdge)
                {
                    GeomUtil.RetrieveGeometryfromEdge(ref doc, elem, geomEdge, ref geoms);
                    continue;
                }

                Autodesk.Revit.DB.PolyLine geomLine = geomObj as Autodesk.Revit.DB.PolyLine;
                if (null != geomLine)
                {
                    GeomUtil.RetrieveGeometryfromPolyLine(ref doc, elem, geomLine, ref geoms);
                    continue;
                }

                Autodesk.Revit.DB.Line geomLine2 = geomObj as Autodesk.Revit.DB.Line;
                if (null != geomLine2)
                {
                    GeomUtil.RetrieveGeometryfromLine(ref doc, elem, geomLine2, ref geoms);
                    continue;
                }
            }

            return 1;
        }

        /// <summary>
        /// Gets one element's geometry, then merges it. When a current 3D view exists, the geometry
        /// options are bound to that view; otherwise default Options are used. Returns -1 when
        /// there is no geometry, 0 when a nested call asked to stop, and 1 otherwise.
        /// </summary>
        int RetrieveGeometry(Element elem, ref List<RvtGeom> geoms)
        {
            // Geometry
            Options geomOption;
            Autodesk.Revit.ApplicationServices.Application app = WelvoDorSystem.Instance.GetApplication();
            View view3d = WelvoDorSystem.Instance.GetCurrentView3d();
            if (view3d != null)
            {
                geomOption = app.Create.NewGeometryOptions();
                if (view3d != null)
                {
                    geomOption.View = view3d;
                }
                else
                {
                    geomOption.View = elem.Document.ActiveView;
                }
            }
            else
            {
                geomOption = new Options();
            }

            // Objects marked non-visible are left out of the geometry request.
            geomOption.IncludeNonVisibleObjects = false;

            try
            {
                var x = geomOption.View.DetailLevel;
            }
            catch (System.Exception)
            {

            }

            // With a view-bound Options object, the geometry returned is the one for that view's
            // settings, not the model's default representation.
            GeometryElement geomElem = elem.get_Geometry(geomOption);
            if (null == geomElem)
            {
                return -1;
            }


            int ret = RetrieveGeometryfromGeomElement(elem, geomElem, ref geoms);
            if (ret == -1)
            {
                return -1;
            }

            // Merge Geometries
            List<RvtGeom> oldGeoms = new List<RvtGeom>();
            // mergeGeometry writes its result into oldGeoms. The caller's list is then cleared and
            // refilled, so the list object the caller holds now contains the merged geometries.
            GeomUtil.mergeGeometry(geoms, ref oldGeoms);
            geoms.Clear();
            geoms.AddRange(oldGeoms);

            if (ret == 0)
            {
                return 0;
            }

            return 1;
        }

        
        /// <summary>
        /// Translates one batch of elements that share an IFC type and label. Each element is
        /// skipped if null or hidden in the view. Otherwise its geometry is retrieved, a fresh GUID
        /// becomes its entity id, and the glTF entity is built, followed by the JSON object unless
        /// building returned -1. Returns 0 as soon as geometry retrieval returns 0, and 1
        /// otherwise.
        /// </summary>
        protected int ElementsTranslateByType(ref View3D view3d, string ifctype, string rvttype, ICollection<Element> lstElem)
        {
            int countTranslated = 0;
            obj_count += lstElem.Count;

            int nElt = 0;
            foreach (Element elem in lstElem)
            {
                // Lets Windows Forms process pending messages between elements while the loop runs
                // on the UI thread.
                System.Windows.Forms.Application.DoEvents();
                Element elt = elem;
                if (elt == null)
                {
                    continue;
                }

                // Once ifctype is resolved from the first non-null element, the parameter keeps
                // that value for the rest of the batch.
                if (ifctype == null)
                {
                    ifctype = getIfcType(elt, rvttype);
                }

                // Hidden in 3D view
                if (view3d != null && elt.IsHidden(view3d))
                {
                    continue;
                }

                try
                {
                    nElt++;
                    List<RvtGeom> geoms = new List<RvtGeom>();
                    int ret = RetrieveGeometry(elt, ref geoms);
                    if (ret == 0)
                    {
                        return 0;
                    }
                    // Elements with no geometry, or whose geometry lists are all empty, produce
                    // neither a glTF entity nor a JSON object.
                    if (ret == -1 || geoms.Count < 1)
                    {
                        continue;
                    }

                    Type elemType = elt.GetType();

                    string elemId = "";

                    string elemGuid = CreateGuid();
                    sbyte[] sb_elemGuid = Array.ConvertAll(Encoding.ASCII.GetBytes(elemGuid), q => Convert.ToSByte(q));
                    elemId = elemGuid;


                    // The generated GUID is used both as the glTF entity id and as the BimObject
                    // id, which links the two outputs.
                    ret = MakeGltfEntityandGeom(ifctype, rvttype, elt, geoms, elemId);

                    if (ret != -1)
                    {
                        AddElement2ModelJson(ifctype, elt, view3d, ref elemId);
                    }
                }
                catch (Autodesk.Revit.Exceptions.InvalidOperationException ex)
                {
                    // Only this Revit exception type is handled per element. Any other exception
                    // leaves the loop and is caught by TranslateDocument's per-category handler,
                    // which drops the rest of that category.
                    Logger.Instance.write("Check", ex.Message);
                }

                countTranslated ++;
            }
            return 1;
        }

        /// <summary>
        /// Entry point. Returns -1 if the user declines to go on without shared coordinates or a
        /// Revit InvalidOperationException escapes. Returns 0 if any batch asked to stop, and 1
        /// after all categories. Per-run tables are reset first, then import instances are
        /// translated as one batch, then each BuiltInCategory is mapped to an IFC type and
        /// translated.
        /// </summary>
        public int TranslateDocument()
        {
            try
            {
                // The distance prompt appears only when shared coordinates are enabled and the
                // survey offset fails IsValidSharedCoordinate.
                if (UseSharedCoordinate() && !IsValidSharedCoordinate())
                {
                    if (!ContinueSharedCoordinate())
                    {
                        return -1;
                    }
                }

                UnitSystem = doc.DisplayUnitSystem.ToString();

                map_entity_type = new Hashtable();
                map_entity_level = new Hashtable();
                map_geom_entity = new Hashtable();
                map_symbolid_geomids = new Hashtable();
                map_symbolid_points = new Hashtable();

                list_xref = new List<Tuple<string, string, List<float>>>();
                set_xrefpath = new SortedSet<string>();
                InitializeIfcTypeIndexing();

                // All Spatial Elements
                spatialElements = (from elem in new FilteredElementCollector(doc).OfClass(typeof(SpatialElement))
                                   select elem).ToList<Element>();

                Categories categorys = doc.Settings.Categories;
                int nLines = categorys.Size;


                // nLines is recomputed from the enum, so progress is measured against every
                // BuiltInCategory value rather than the document's category count.
                Array arrCategories = Enum.GetValues(typeof(BuiltInCategory));
                nLines = arrCategories.Length;

                total = nLines;

                // Category
                List<string> list_typename = new List<string>();

                string statusMessage = "{0} of " + nLines.ToString() + " categories ({1}) processing...";
                View3D view3d = WelvoDorSystem.Instance.GetCurrentView3d();

                ///////////////////////////////////////////////////////////
                /// Import Instance for mep processing
                ICollection<Element> importInstances;
                // A collector scoped to a view id returns only elements visible in that view,
                // which restricts translation to what the current 3D view shows.
                if (view3d != null)
                {
                    // faster option
                    importInstances = new FilteredElementCollector(this.doc, view3d.Id).OfClass(typeof(ImportInstance)).ToElements();
                }
                else
                {
                    importInstances = new FilteredElementCollector(this.doc).OfClass(typeof(ImportInstance)).ToElements();
                }

                if (importInstances.Count > 0)
                {
                    // Import instances get the fixed type "IfcProxy" and the label "Imported Data"
                    // and bypass the mapper.
                    int ret = this.ElementsTranslateByType(ref view3d, "IfcProxy", "Imported Data", importInstances);
                    if (ret == 0)
                    {
                        return 0;
                    }
                }
                ///////////////////////////////////////////////////////////

                foreach (BuiltInCategory bic in arrCategories)
                {
                    System.Windows.Forms.Application.DoEvents();

                    if (IsSkipCategory(bic))
                    {
                        continue;
                    }

                    try
                    {
                        // Categories the document does not have come back null and are skipped.
                        // Exceptions from this lookup are caught by the handler at the end of the
                        // loop body.
                        Category category = categorys.get_Item(bic);
                        if (category == null)
                        {
                            continue;
                        }

                        // Find FamilyInstance
                        ICollection<Element> elements = null;
                        BuiltInCategory bic2 = (BuiltInCategory)bic;
                        // Mass and room elements are collected from the whole document even when a
                        // 3D view exists, as IsInvisiableInDefault3D decides.
                        if (view3d != null && !IsInvisiableInDefault3D(ref bic2))
                        {
                            elements = new FilteredElementCollector(this.doc, view3d.Id).OfCategory(bic).ToElements();
                        }
                        else
                        {
                            elements = new FilteredElementCollector(this.doc).OfCategory(bic).ToElements();
                        }

                        if (elements.Count > 0)
                        {
                            string type1 = bic.ToString();
                            Enum.GetNames(typeof(BuiltInCategory));

                            string ifctype = null;

                            string str_ifctype;
                            // The mapping is tried first by enum name (for example "OST_Walls"),
                            // then by the display name with every whitespace character removed. If
                            // neither matches, the category is logged as unknown and falls back to
                            // IfcBuildingElementProxy.
                            if (!mapper.TryGetValue(type1, out str_ifctype))
                            {
                                string categoryNameSanitized = new string(category.Name.Where(c => !char.IsWhiteSpace(c)).ToArray());

                                if (!mapper.TryGetValue(categoryNameSanitized, out str_ifctype))
                                {
                                    Logger.Instance.write("DEBUG", string.Format("Unknown category encountered: {0}", type1));

                                    ifctype = "IfcBuildingElementProxy";
                                }
                                else
                                {
                                    ifctype = str_ifctype;
                                }
                            }
                            else
                            {
                                ifctype = str_ifctype;
                            }
                            BuiltInCategory bic2_1 = (BuiltInCategory)bic;
                            // The level of detail is set from category, type and element count and
                            // then read back through GetLevelOfDetail. An Undefined result skips
                            // the whole category.
                            WelvoDorSystem.Instance.SetLevelOfDetail(ref bic2_1, ifctype, elements.Count);

                            if (ifctype == null)
                            {
                                continue;
                            }

                            // The lines category is dropped entirely when it holds more than
                            // 10,000 elements.
                            if (type1 == "OST_Lines")
                            {
                                if (elements.Count > 10000)
                                {
                                    Logger.Instance.write("INFO", "Too much small line segment in " + type1 + ":  Skip translation");
                                    continue;
                                }
                            }

                            Logger.Instance.write("INFO", "Start catagory " + type1 + "  " + elements.Count);
                            Logger.Instance.write("INFO", "LevelOfDetail " + type1 + "  " + WelvoDorSystem.Instance.GetLevelOfDetail());
                            if (WelvoDorSystem.Instance.GetLevelOfDetail() == ViewDetailLevel.Undefined)
                            {
                                Logger.Instance.write("INFO", type1 + " :  Skip Translation");
                                continue;
                            }


                            int ret = this.ElementsTranslateByType(ref view3d, ifctype, type1, elements);
                            if (ret == 0)
                            {
                                return 0;
                            }

                            Logger.Instance.write("INFO", "End catagory " + type1);

                        }
                    }
                    catch (Exception ex)
                    {
                        string message =  ex.GetType().Name + " " + ex.Message;
                        Logger.Instance.write("ERROR", message);
                    }
                }
                return 1;
            }
            catch (Autodesk.Revit.Exceptions.InvalidOperationException ex)
            {
                Console.WriteLine("Revit Fails  ////////////////////////////  \n");
                Logger.Instance.write("ERROR", ex.ToString());
                ex.ToString();
                return -1;
            }
        }

        /// <summary>
        /// Returns a new random GUID in its default 36-character hyphenated form. It is used for
        /// every entity id and geometry id.
        /// </summary>
        public string CreateGuid()
        {
            string a = System.Guid.NewGuid().ToString();
            return a;
        }

        // Make glTF geometry and entity for regular geometries
        int MakegltfEntityandGeom_ReqularGeom(string entityguid, string ifctype, string rvttype, Element elem, List<RvtGeom> geoms)
        {
            if (geoms.Count == 0)
            {
                return -1;
            }

            sbyte[] sb_entityguid = Array.ConvertAll(Encoding.ASCII.GetBytes(entityguid), q => Convert.ToSByte(q));

            string ifcType_upper = ifctype;
            sbyte[] sb_ifctype = Array.ConvertAll(Encoding.ASCII.GetBytes(ifcType_upper), q => Convert.ToSByte(q));

            int id = elem.GetHashCode();
                        //  color
            foreach (RvtGeom geom in geoms)
            {
                if (geom.points.Count == 0)
                {
                    continue;
                }

                RvtGeom geom_new = geom;
                float r = 0, g = 0, b = 0, a = 0;
                getColor(ifctype, ref elem, ref geom_new, ref r, ref g, ref b, ref a);


                string geomid = CreateGuid(); // geometry style

                int ret = MakeGltfGeom(entityguid, geomid, ifctype, rvttype, elem, ref geom_new, r, g, b, a); 
                if (ret != -1)
                {
                    map_geom_entity[geomid] = entityguid;
                }
                
            }
            return 1;
        }

        /// <summary>
        /// Passes the entity id to the writer as a pinned, null-terminated ASCII buffer so the
        /// writer can mark that entity as a room.
        /// </summary>
        unsafe void AddRoom(string id)
        {
            sbyte[] sb_id = Array.ConvertAll(Encoding.ASCII.GetBytes(id + "\0"), q => Convert.ToSByte(q));
            fixed (sbyte* p_id = sb_id)
            {
                gltfwriter.AddRoom(p_id);
            }
        }

        //Make glTF geometry and entity for geometry instance
        unsafe int MakegltfEntityandGeom_SymbolGeom(string entityguid, string ifctype, string rvttype, 
            Element elem, int symbolid, List<RvtGeom> geoms)
        {
            sbyte[] sb_entityguid = Array.ConvertAll(Encoding.ASCII.GetBytes(entityguid + "\0"), q => Convert.ToSByte(q));
            
            // A Hashtable indexer returns null for a missing key, so a symbol id seen for the
            // first time goes to the else branch.
            if (map_symbolid_geomids[symbolid] != null)
            {
                List<string> geomids = (List<string>)map_symbolid_geomids[symbolid];
                for (int i = 0; i < geomids.Count; i++)
                {
                    RvtGeom geom = geoms[i];
                    string geomid = geomids[i];
                    sbyte[] sb_geomid = Array.ConvertAll(Encoding.ASCII.GetBytes(geomid + "\0"), q => Convert.ToSByte(q));

                    if (geom.points.Count < 1)
                    {
                        continue;
                    }

                    fixed (sbyte* p_entityid = sb_entityguid)
                    {
                        fixed (sbyte* p_geomid = sb_geomid)
                        {
                            List<float> matrix = new List<float>();
                            GetMatrix(geom, ref matrix);

                            // The 16 matrix values are passed in the column-major order built by
                            // GetMatrix, with translation in positions 12 to 14.
                            gltfwriter.SaveEntityGeometryId(p_entityid, p_geomid,
                                matrix[0], matrix[1], matrix[2], matrix[3],
                                matrix[4], matrix[5], matrix[6], matrix[7],
                                matrix[8], matrix[9], matrix[10], matrix[11],
                                matrix[12], matrix[13], matrix[14], matrix[15]);
                                
                        }
                    }
                }
            }else
            {
                List<string> geom_ids = new List<string>();
                for (int i = 0; i < geoms.Count; i++)
                {
                    RvtGeom geom_new = geoms[i];

                    if (geom_new.points.Count < 1)
                    {
                        // Empty geometries still get a placeholder id so the positions stay
                        // aligned for later instances. For example, geometries [A, empty, C] store
                        // [idA, placeholder, idC], and later instances skip index 1.
                        geom_ids.Add(CreateGuid());
                        continue;
                    }

                    float r = 0, g = 0, b = 0, a = 0;
                    getColor(ifctype, ref elem, ref geom_new, ref r, ref g, ref b, ref a);

                    string geomid = CreateGuid(); // geometry style

                    MakeGltfGeom(entityguid, geomid, ifctype, rvttype, elem, ref geom_new, r, g, b, a);
                    geom_ids.Add(geomid);
                }
                map_symbolid_geomids[symbolid] = geom_ids;
            }
            return 1;
        }


        //
        // Make glTF entity matching to ifc Entity
        // Make glTF geometry and material and entity-geometry
        // Create 2 cases : (1) regular geometry (2) Symbol Geometry Instance
        public int MakeGltfEntityandGeom(string ifctype, string rvttype, Element elem, List<RvtGeom> geoms, string eltGteamGuid)
        {
            // Make glTF Entity
            if (geoms.Count == 0)
            {
                return -1;
            }

            List<RvtGeom> geomsRegulars = new List<RvtGeom>();
            Dictionary<Int32, List<RvtGeom>> geomMapSymb = new Dictionary<int, List<RvtGeom>>();
            foreach (RvtGeom geom in geoms)
            {
                if (geom.issymbol)
                {
                    Int32 nSymb = geom.symbolid;
                    if (geomMapSymb.ContainsKey(nSymb))
                    {
                        geomMapSymb[nSymb].Add(geom);
                        continue;
                    }
                    else
                    {
                        List<RvtGeom> geomsSym = new List<RvtGeom>();
                        geomsSym.Add(geom);
                        geomMapSymb[nSymb] = geomsSym;
                        continue;
                    }
                }
                geomsRegulars.Add(geom);
            }

            string ifcType_upper = ifctype.ToUpper();
            sbyte[] sb_ifctype = Array.ConvertAll(Encoding.ASCII.GetBytes(ifcType_upper), q => Convert.ToSByte(q));


            int id = elem.GetHashCode();


            // Make glTF geometry
            MakegltfEntityandGeom_ReqularGeom(eltGteamGuid, ifctype, rvttype, elem, geomsRegulars);

            // Make symbol geometry
            foreach (KeyValuePair<Int32, List<RvtGeom>> pairEntry in geomMapSymb)
            {
                List<RvtGeom> geomstemps = pairEntry.Value;
                int symbolid = pairEntry.Key;
                MakegltfEntityandGeom_SymbolGeom(eltGteamGuid, ifctype, rvttype, elem, symbolid, geomstemps);
            }

            // The exact type comparison means only Room itself matches, not types derived from it.
            if (elem.GetType() == typeof(Autodesk.Revit.DB.Architecture.Room))
            {
                AddRoom(eltGteamGuid);
            }


            return 1;
        }

        /// <summary>
        /// Returns a new identity list on each call, so callers can change it without affecting
        /// each other.
        /// </summary>
        public List<float> GetUnitMatrix()
        {
            List<float> unitmatrix = new List<float>
            {
                1, 0, 0, 0,
                0, 1, 0, 0,
                0, 0, 1, 0,
                0, 0, 0, 1
            };
            return unitmatrix;
        }

        // Get Matrix for transform local coordinate to WCS
        int GetMatrix(RvtGeom geom, ref List<float> out_matrix)
        {
            // For scaling and axis-alignment
            float sf = GetScale();

            List<float> matrix_trans = new List<float>();
            matrix_trans.Add(sf);   matrix_trans.Add(0);      matrix_trans.Add(0);        matrix_trans.Add(0);
            matrix_trans.Add(0);    matrix_trans.Add(sf);     matrix_trans.Add(0);        matrix_trans.Add(0);
            matrix_trans.Add(0);    matrix_trans.Add(0);      matrix_trans.Add(sf);       matrix_trans.Add(0);
            matrix_trans.Add(0);    matrix_trans.Add(0);      matrix_trans.Add(0);        matrix_trans.Add(1);

            // Create a matrix to align to Cartesian coordinate system
            List<float> matrix = new List<float>();

            if (geom == null)
            {
                matrix = GetUnitMatrix();
                return 1;
            }

            List<float> out_m = geom.matrix;
            if (out_m == null)
            {
                matrix = GetUnitMatrix();
            }else
            {
                matrix = out_m;
            }


            // The survey matrix is applied before the uniform scale, so survey offsets are scaled
            // together with the geometry.
            if (UseSharedCoordinate())
            {
                List<float> matrix_survey = new List<float>();
                WelvoDorSystem.Instance.GetMatrixfromSharedPoint(ref matrix_survey);

                List<float> matrix3 = new List<float>();
                List<float> matrix2 = new List<float>();
                MatrixMultiply(ref matrix_survey, ref matrix, ref matrix3);

                MatrixMultiply(ref matrix_trans, ref matrix3, ref matrix2);

                out_matrix = matrix2;

            }
            else
            {
                List<float> out_m2 = new List<float>();
                MatrixMultiply(ref matrix_trans, ref matrix, ref out_m2);
                out_matrix = out_m2;
            }

            return 1;
        }

        /// <summary>
        /// Multiplies two column-major 4x4 matrices, where each group of four floats is a column:
        /// mn[4·row+col] = Σk m[4k+col]·n[4·row+k], which is m·n, so n is applied first. Results
        /// are appended, so mn must be passed in empty to end up with exactly 16 entries.
        /// </summary>
        void MatrixMultiply(ref List<float> m, ref List<float> n, ref List<float> mn)
        {
            int cnt = 0;
            for (int row = 0; row < 4; row++)
            {
                for (int col = 0; col < 4; col++)
                {
                    float _s = m[ 0 + col] * n[4 * row + 0] +
                            m[ 4 + col] * n[4 * row + 1] +
                            m[ 8 + col] * n[4 * row + 2] +
                            m[12 + col] * n[4 * row + 3];


                    mn.Add(_s);
                    cnt++;
                }
            }
        }

        /// <summary>
        /// Single scale factor shared by node matrices and bounding boxes. For example, a
        /// coordinate of 2.0 becomes 609.6.
        /// </summary>
        float GetScale()
        {
            float sf = 304.8f;
            return sf;
        }

        /// <summary>
        /// Picks an RGBA colour with components divided by 256, so 255 gives 0.99609375. For
        /// MEP-like, proxy and covering types, a non-black projection-line override is tried first
        /// on the element and then on its category in the active view. After that come the
        /// geometry's material colour, the geometry's own non-black colour, and finally
        /// ColorManager's default for the IFC type. Exceptions are logged, leaving whatever values
        /// were already set.
        /// </summary>
        void getColor(string ifcType, ref Element elem, ref RvtGeom geom, ref float r, ref float g, ref float b, ref float a)
        {
            try
            {
                if (ifcType == "IfcFlowElement" || ifcType == "IfcBuildingElementProxy" || 
                    ifcType == "IfcFlowSegment" || ifcType == "IfcFlowFitting" ||
                    ifcType == "IfcCovering" ||
                    ifcType == "IfcFlowController" || ifcType == "IfcFlowTerminal" 
                    )
                {
                    // Wire color in Mep element
                    OverrideGraphicSettings settings = WelvoDorSystem.Instance.GetDocument().ActiveView.GetElementOverrides( elem.Id);
                    if (settings != null)
                    {
                        if (settings.ProjectionLineColor.IsValid)
                        {
                            Color ecolor = settings.ProjectionLineColor;

                            // Pure black counts as "no colour set" and falls through to the next
                            // source. The override paths leave alpha at the caller's value.
                            if (ecolor.Red != 0 || ecolor.Green != 0 || ecolor.Blue != 0)
                            {
                                r = ecolor.Red / 256.0f;
                                g = ecolor.Green / 256.0f;
                                b = ecolor.Blue / 256.0f;
                                return;
                            }
                        }
                    }

                    OverrideGraphicSettings settingCategory = WelvoDorSystem.Instance.GetDocument().ActiveView.GetCategoryOverrides(elem.Category.Id);
                    if(settingCategory != null)
                    {
                        if(settingCategory.ProjectionLineColor.IsValid)
                        {
                            Color ecolor = settingCategory.ProjectionLineColor;

                            if(ecolor.Red != 0 || ecolor.Green != 0 || ecolor.Blue != 0)
                            {
                                r = ecolor.Red / 256.0f;
                                g = ecolor.Green / 256.0f;
                                b = ecolor.Blue / 256.0f;
                                return;
                            }
                        }
                    }
                }

                ElementId eltid = geom.materialId;
                Autodesk.Revit.DB.Material material = doc.GetElement(eltid) as Autodesk.Revit.DB.Material;
                // Try to get color from elemenet material at first.
                if (material == null || !material.Color.IsValid)
                {
                    // Try to get color from Geometry 
                    if (geom.color != null)
                    {
                        if (geom.color.Red != 0 || geom.color.Green != 0 || geom.color.Blue != 0)
                        {
                            r = geom.color.Red / 256.0f;
                            g = geom.color.Green / 256.0f;
                            b = geom.color.Blue / 256.0f;
                            // Alpha comes from the geometry's percentage value, so 50 becomes 0.5.
                            a = geom.GetAlpha() / 100.0f;
                            return;
                        }
                    }
                    ColorManager.GetDefaultColor(ifcType, ref r, ref g, ref b, ref a);
                    return;
                }

                r = material.Color.Red / 256.0f;
                g = material.Color.Green / 256.0f;
                b = material.Color.Blue / 256.0f;
                // Material transparency is treated as a percentage, so 30 becomes an alpha of 0.3.
                a = material.Transparency / 100.0f;

            }catch(Exception e)
            {
                Logger.Instance.write("Check", e.Message);
            }
        }

        // https://ko.wikipedia.org/wiki/%EB%A0%88%EB%B2%A4%EC%8A%88%ED%83%80%EC%9D%B8_%EA%B1%B0%EB%A6%AC
        public static int LevenshteinDistance(string s, string t)
        {
            int n = s.Length;
            int m = t.Length;
            int[,] d = new int[n + 1, m + 1];

            if (n == 0)
            {
                return m;
            }

            if (m == 0)
            {
                return n;
            }

            // d[i,0]=i++ stores i and then increments it, seeding the first column with 0..n. The
            // next line does the same for the first row.
            for (int i = 0; i <= n; d[i, 0] = i++) ;
            for (int j = 0; j <= m; d[0, j] = j++) ;

            for (int i = 1; i <= n; i++)
            {
                for (int j = 1; j <= m; j++)
                {
                    int cost = (t[j - 1] == s[i - 1]) ? 0 : 1;
                    d[i, j] = Math.Min(Math.Min(d[i - 1, j] + 1, d[i, j - 1] + 1), d[i - 1, j - 1] + cost);
                }
            }

            return d[n, m];
        }

        /// <summary>
        /// Returns "FamilyName:TypeName" (for example "Family A:Type 1") when the element has a
        /// type id other than -1. Otherwise it returns the element's CLR type name.
        /// </summary>
        String GetElementType(Element element)
        {
            String typeName = element.GetType().Name;
            if (element.GetTypeId().IntegerValue != -1)
            {
                ElementType elementType = doc.GetElement(element.GetTypeId()) as ElementType;
                typeName = elementType.FamilyName + ":" + elementType.Name;
            }
            return typeName;
        }

        /// <summary>
        /// Levels are ordered highest first, which GetElementLevel relies on to find the nearest
        /// level at or below a height.
        /// </summary>
        IOrderedEnumerable<Level> GetSortedLevels(Document doc)
        {
            return from lev in new FilteredElementCollector(doc).OfClass(typeof(Level)).Cast<Level>()
                   orderby lev.Elevation descending
                   select lev;
        }

        /// <summary>
        /// Walks the levels from the top and returns the first one whose elevation equals z within
        /// ElementOutline.Util.IsEqual or lies below z. A z below every level falls back to the
        /// lowest level. For example, with levels at 0, 3000 and 6000, z=4500 gives the level at
        /// 3000 and z=-10 gives the level at 0.
        /// </summary>
        Level GetElementLevel(Element e, double z, IOrderedEnumerable<Level> sortedLevels)
        {
            Level level = null;

            foreach (Level lev in sortedLevels)
            {
                double elevation = lev.Elevation;
                if (ElementOutline.Util.IsEqual(z, elevation) || z > lev.Elevation)
                {
                    level = lev;
                    break;
                }
            }

            if (level == null)
            {
                level = sortedLevels.Last<Level>();
            }

            return level;
        }

        /// <summary>
        /// Prefers the raw string value and falls back to the display string. A null parameter
        /// returns null; when both are empty, the display-string result (null or empty) is
        /// returned.
        /// </summary>
        private string getParameterValue(Parameter parameter)
        {
            string parameterValue = null;

            if (parameter != null)
            {
                parameterValue = parameter.AsString();
                if (!String.IsNullOrEmpty(parameterValue))
                {
                    return parameterValue;
                }

                parameterValue = parameter.AsValueString();
                if (!String.IsNullOrEmpty(parameterValue))
                {
                    return parameterValue;
                }

                return parameterValue;
            }
            return parameterValue;
        }

        /// <summary>
        /// Returns every discipline with a fragment contained, ignoring case, in the element's
        /// category name. For example, a fragment "Duct" matches "Duct Fittings". An element can
        /// therefore fall under several disciplines, and one that matches none gets the single
        /// entry "N/A".
        /// </summary>
        private List<string> getElementDiscipline(Element element)
        {
            var elementCategoryName = element.Category.Name;
            var disciplineResults = this.disciplinesAndCategories
                .Where(w => w.Value.Any(a => elementCategoryName.ToLower().Contains(a.ToLower())))
                .Select(s => s.Key).ToList();

            if (!disciplineResults.Any())
            {
                Logger.Instance.write("DEBUG", string.Format("Unknown discipline encountered: {0}", elementCategoryName));
                disciplineResults.Add("N/A");
            }

            return disciplineResults;
        }

        /// <summary>
        /// Creates the inner dictionary and list on first use. Repeated calls with the same ids add
        /// duplicate entries rather than being ignored.
        /// </summary>
        private void addToLevelsToDisciplinesToObjectIds(string objectId, string disciplineName, string levelName)
        {
            Dictionary<string, List<string>> disciplinesToObjectIds;
            if (levelsToDisciplinesToObjectIds.TryGetValue(levelName, out disciplinesToObjectIds))
            {
                List<string> objectIds;
                if (disciplinesToObjectIds.TryGetValue(disciplineName, out objectIds))
                {
                    objectIds.Add(objectId);
                }
                else
                {
                    disciplinesToObjectIds.Add(disciplineName, new List<string>() { objectId });
                }
            }
            else
            {
                Dictionary<string, List<string>> inner = new Dictionary<string, List<string>>();
                inner.Add(disciplineName, new List<string>() { objectId });
                levelsToDisciplinesToObjectIds.Add(levelName, inner);
            }
        }




        /// <summary>
        /// Converts the element's bounding box in the given view to scaled coordinates. With valid
        /// shared coordinates, the survey x and y translations are added before scaling, and z is
        /// left unshifted. For example, min.X=1 with an x offset of 2 gives (1+2)·304.8=914.4.
        /// Returns null when Revit gives no box.
        /// </summary>
        BoundingBox3D GetBoundingBox(ref Element elem, ref View3D view3d)
        {
            var sfactor = GetScale();
            BoundingBoxXYZ boundingBox = elem.get_BoundingBox(view3d);
            BoundingBox3D boundingBox3d = null;
            if (boundingBox != null)
            {
                XYZ min = boundingBox.Min;
                XYZ max = boundingBox.Max;

                if (UseSharedCoordinate() && IsValidSharedCoordinate())
                {                    
                    List<float> matrix_survey = new List<float>();
                    WelvoDorSystem.Instance.GetMatrixfromSharedPoint(ref matrix_survey);
                    float xOffset = matrix_survey[12];
                    float yOffset = matrix_survey[13];                    
                    boundingBox3d = new BoundingBox3D((min.X + xOffset)*sfactor, (min.Y + yOffset)*sfactor, min.Z*sfactor, (max.X + xOffset)*sfactor, (max.Y + yOffset) * sfactor, max.Z * sfactor); 
                }
                else
                {
                    boundingBox3d = new BoundingBox3D(min.X * sfactor, min.Y * sfactor, min.Z * sfactor, max.X * sfactor, max.Y * sfactor, max.Z * sfactor);
                }
                return boundingBox3d;
            }
            return null;
        }

        private PropertySet GetItemPropertySet(string elementId, Element elem, string ifctype, string revitType)
        {
            // The "Id" and "GUID" properties both carry the generated entity id, while "UniqueId"
            // carries Revit's own identifier.
            PropertySet itemPropertySet = new PropertySet() { Name = "Item" };
            var itemId = new Property() { Name = "Id", Value = elementId };
            var itemUniqueId = new Property() { Name = "UniqueId", Value = elem.UniqueId };
            var itemGuid = new Property() { Name = "GUID", Value = elementId };
            var itemName = new Property() { Name = "Name", Value = elem.Name };
            var itemType = new Property() { Name = "Type", Value = revitType };
            var itemIfcType = new Property() { Name = "IfcType", Value = ifctype };            
            itemPropertySet.Properties.Add(itemId);
            itemPropertySet.Properties.Add(itemUniqueId);
            itemPropertySet.Properties.Add(itemGuid);
            itemPropertySet.Properties.Add(itemName);
            itemPropertySet.Properties.Add(itemType);
            itemPropertySet.Properties.Add(itemIfcType);
            return itemPropertySet;
        }

        /// <summary>
        /// Starts both outputs at -1 so that callers can tell "not found" from zero. Returns -1
        /// when the element has no geometry. If there are no solids, only the mesh surface area is
        /// computed and the volume stays -1. Otherwise solid areas and volumes are summed and
        /// multiplied by 0.3048² and 0.3048³; a solid of volume 1 adds 0.028316846592.
        /// </summary>
        private int GetVolumeAndArea(Element elem, ref double vol, ref double area)
        {
            vol = -1;
            area = -1;

            Autodesk.Revit.DB.Options options = new Autodesk.Revit.DB.Options();
            GeometryElement geomElem = elem.get_Geometry(options);
            if (null == geomElem)
            {
                return -1;
            }

            List<Solid> oSolids = new List<Solid>();
            GeomUtil.getSolids(geomElem, ref oSolids);
            if (oSolids.Count < 1)
            {
                GetMeshSurfaceArea(geomElem, ref area);
                return 1;
            }

            foreach (Solid sld in oSolids)
            {
                int nsolid = oSolids.Count;

                if (vol < 0)
                {
                    vol = 0;
                }

                if (area < 0)
                {
                    area = 0;
                }

                // Unit: feet to m
                area += Math.Pow(0.3048, 2) * sld.SurfaceArea;
                vol += Math.Pow(0.3048, 3) * sld.Volume;
            }
            return 1;
        }

        /// <summary>
        /// Sums triangle areas as half the length of the cross product of two edges. For example,
        /// the triangle (0,0,0), (1,0,0), (0,1,0) gives 0.5. A null mesh returns -1.
        /// </summary>
        private double ComputeMeshArea(Mesh mesh)
        {
            double fSum = 0;

            if (null == mesh)
            {
                return -1;
            }

            for (int i = 0; i < mesh.NumTriangles; i++)
            {
                MeshTriangle oMeshTri = mesh.get_Triangle(i);

                XYZ oMeshP0 = oMeshTri.get_Vertex(0);
                XYZ oMeshP1 = oMeshTri.get_Vertex(1);
                XYZ oMeshP2 = oMeshTri.get_Vertex(2);

                XYZ oSide0 = (oMeshP1 - oMeshP0);
                XYZ oSide1 = (oMeshP2 - oMeshP0);
                XYZ fCross = oSide0.CrossProduct(oSide1);

                fSum += 0.5 * fCross.GetLength();
            }
            return fSum;
        }

        private void GetMeshSurfaceArea(GeometryElement geomElem, ref double area)
        {
            if (null == geomElem)
            {
                return;
            }

            List<Mesh> oMeshes = new List<Mesh>();
            GeomUtil.getMesh(geomElem, ref oMeshes);
            if (oMeshes.Count < 1)
            {
                return;
            }

            // The -1 sentinel is replaced with 0 only once meshes were found, so an element
            // without meshes keeps -1.
            if (area < 0)
            {
                area = 0;
            }

            foreach (Mesh it in oMeshes)
            {
                double areaMesh = ComputeMeshArea(it);
                area += Math.Pow(0.3048, 2) * areaMesh;
            }
        }


        /// <summary>
        /// Returns null unless the volume or the area is positive, so the set is never added empty.
        /// Each value is formatted with double.ToString under the current culture.
        /// </summary>
        private PropertySet GetQuantityPropertySet(Element elem)
        {
            PropertySet psetQuantityData = new PropertySet();
            psetQuantityData.Name = "Quantity_Data";

            double vol = -1; double area = -1;
            GetVolumeAndArea(elem, ref vol, ref area);

            if (!(vol > 0.0) && !(area > 0.0))
                return null;

            if (vol > 0.0)
            {
                var volume = new Property() { Name = "NetVolume", Value = vol.ToString(), Unit = "mm^3" };
                psetQuantityData.Properties.Add(volume);
            }

            if (area > 0.0)
            {
                var surface_area = new Property() { Name = "NetSurfaceArea", Value = area.ToString(), Unit = "mm^2" };
                psetQuantityData.Properties.Add(surface_area);
            }
            return psetQuantityData;
        }

        /// <summary>
        /// Resolves the created and demolished phases from their ids and adds a property only for
        /// each phase that resolves. Returns null when neither resolves or when an exception is
        /// logged.
        /// </summary>
        private PropertySet GetPhasePropertySet(Element elem)
        {
            try
            {
                PropertySet psetPhaseData = new PropertySet();
                psetPhaseData.Name = "Phasing";

                // Add phase data to Attribute Set
                ElementId elemIdPhaseCreated = elem.CreatedPhaseId;
                ElementId elemIdPhaseDemolished = elem.DemolishedPhaseId;

                Phase phaseCreated = doc.GetElement(elemIdPhaseCreated) as Phase;
                Phase phaseDemolished = doc.GetElement(elemIdPhaseDemolished) as Phase;

                if (phaseCreated == null && phaseDemolished == null)
                {
                    return null;
                }

                var phase_created = new Property() { Name = "Phase Created" };
                if (phaseCreated != null)
                {
                    phase_created.Value = phaseCreated.Name;
                    psetPhaseData.Properties.Add(phase_created);
                }

                var phase_demolished = new Property() { Name = "Phase Demolished" };
                if (phaseDemolished != null)
                {
                    phase_demolished.Value = phaseDemolished.Name;
                    psetPhaseData.Properties.Add(phase_demolished);
                }


                return psetPhaseData;
            }
            catch (Exception ex)
            {
                Logger.Instance.write("Check", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Turns one Revit parameter into a name, a unit label and a value string, choosing the
        /// conversion by comparing its data type id with known SpecTypeId values. A parameter
        /// without a value becomes "N/A" with unit STRING, which GetPropertySets filters out.
        /// Several force-like types multiply the raw double by a fixed factor. Length, area and
        /// volume are multiplied by 0.3048, 0.3048² and 0.3048³.
        /// </summary>
        private Property GetProperty(Parameter param)
        {
            if (param == null)
            {
                return null;
            }

            var paramDefinition = param.Definition;

            Property property = new Property();
            property.Name = param.Definition.Name.ToString();

            if (!param.HasValue)
            {
                property.Unit = "STRING";
                property.Value = "N/A";
                return property;
            }

            var paramType = param.Definition.GetDataType();
            if (paramType == SpecTypeId.Number)
            {
                property.Unit = "REAL";
                property.Value = param.AsDouble().ToString();
            }
            else if (paramType == SpecTypeId.Moment)
            {
                property.Unit = "MOMENTOFINERTIAUNIT";
                property.Value = (0.04214011 * param.AsDouble()).ToString();
            }
            else if (paramType == SpecTypeId.AreaForce)
            {
                property.Unit = "PLANARFORCEUNIT";
                property.Value = (47.88025898 * param.AsDouble()).ToString();
            }
            else if (paramType == SpecTypeId.LinearForce)
            {
                property.Unit = "LINEARFORCEUNIT";
                property.Value = (4.448221615 * param.AsDouble()).ToString();
            }
            else if (paramType == SpecTypeId.Force)
            {
                property.Unit = "FORCEUNIT";
                property.Value = (4.448221615 * param.AsDouble()).ToString();
            }
            else if (paramType == SpecTypeId.Boolean.YesNo)
            {
                property.Unit = "BOOLEAN";
                // Yes/no values become lowercase "false" or "true" here, while the storage-type
                // fallback below writes "False" or "True".
                property.Value = (param.AsInteger() == 0) ? "false" : "true";
            }
            else if (paramType == SpecTypeId.String.Url)
            {
                property.Unit = "STRING";
                property.Value = param.AsString();
            }
            else if (paramType == SpecTypeId.Angle)
            {
                property.Unit = "PLANEANGLEUNIT";
                property.Value = (param.AsDouble()).ToString();
            }
            else if (paramType == SpecTypeId.Volume)
            {
                property.Unit = "VOLUMEUNIT";
                property.Value = (Math.Pow(0.3048, 3) * param.AsDouble()).ToString();
            }
            else if (paramType == SpecTypeId.Area)
            {
                property.Unit = "AREAUNIT";
                property.Value = (Math.Pow(0.3048, 2) * param.AsDouble()).ToString();
            }
            else if (paramType == SpecTypeId.Int.Integer)
            {
                property.Unit = "INTEGER";
                property.Value = (param.AsInteger()).ToString();
            }
            else if (paramType == SpecTypeId.Length)
            {
                property.Unit = "LENGTHUNIT";
                property.Value = (0.3048 * param.AsDouble()).ToString();
            }
            else if (paramType == SpecTypeId.String.Text)
            {
                property.Unit = "STRING";
                property.Value = param.AsString();
            }
            else if (paramType == SpecTypeId.Reference.Material)
            {
                property.Unit = "STRING";
                ElementId ele_id = param.AsElementId();
                // An unset material reference (id -1) is reported as "By Category" instead of
                // being looked up.
                if (ele_id.IntegerValue == -1)
                {
                    property.Value = "By Category";
                }
                else
                {
                    Autodesk.Revit.DB.Material material = WelvoDorSystem.Instance.GetDocument().GetElement(ele_id) as Autodesk.Revit.DB.Material;
                    property.Value = material.Name;
                }
            }
            else if (paramType == SpecTypeId.Slope)
            {
                property.Unit = "PLANEANGLEUNIT";
                property.Value = (param.AsDouble()).ToString();
            }
            else
            {                
                if (WelvoDorSystem.Instance.PrintUnProcessedProperty())
                {
                    if (paramType.Empty())
                    {
                        Logger.Instance.write("DEBUG", "ParameterType.Invalid : " + paramType.ToString());
                    }
                }

                // Only an empty data type reaches the storage-type fallback. A non-empty type with
                // no matching branch leaves Value null, so GetPropertySets drops the property.
                if (paramType.Empty())
                {
                    if (!paramType.ToString().Contains("INVALID"))
                    {
                        StorageType type_0 = param.StorageType;
                        switch (type_0)
                        {
                            case StorageType.Double:
                                property.Unit = "STRING";
                                var double_val = param.AsValueString(); 
                                // A display value of "-1" is treated like a missing value and
                                // stored as an empty string. The other storage cases below follow
                                // the same rule.
                                if (double_val != null && double_val.CompareTo("-1") != 0)
                                {
                                    property.Value = double_val;
                                }
                                else
                                {
                                    property.Value = "";                                
                                }                            
                                break;
                            case StorageType.ElementId:
                                property.Unit = "STRING";
                                ElementId e_id = param.AsElementId();
                                string params_res = "";
                                // Non-negative ids are reported by the referenced element's name.
                                // Negative ids are reported as their number, and "-1" is then
                                // turned into an empty string.
                                if (e_id.IntegerValue >= 0)
                                {
                                    params_res = WelvoDorSystem.Instance.GetDocument().GetElement(e_id).Name;
                                }
                                else
                                {
                                    params_res = e_id.IntegerValue.ToString();
                                }

                                if (params_res != null && params_res.CompareTo("-1") != 0)
                                {
                                    property.Value = params_res;
                                }
                                else
                                {
                                    property.Value = "";
                                }
                                break;
                            case StorageType.Integer:
                                property.Unit = "STRING";
                                if (SpecTypeId.Boolean.YesNo == paramType)
                                {
                                    if (param.AsInteger() == 0)
                                        property.Value = "False";
                                    else
                                        property.Value = "True";
                                }
                                else
                                {
                                    var int_val = param.AsValueString();
                                    if (int_val != null && int_val.CompareTo("-1") != 0)
                                    {
                                        property.Value = int_val;
                                    }
                                    else
                                    {
                                        property.Value = "";
                                    }
                                }
                                break;
                            case StorageType.String:
                                property.Unit = "STRING";
                                var str_val = param.AsValueString();
                                if (str_val != null && str_val.CompareTo("-1") != 0)
                                {
                                    property.Value = str_val;
                                }
                                else
                                {
                                    property.Value = "";
                                }
                                break;
                            default:
                                property.Unit = "STRING";
                                property.Value = "Unexposed parameter.";
                                break;
                        }   // switch
                    }
                }
                else
                {
                    if (WelvoDorSystem.Instance.PrintUnProcessedProperty())
                    {
                        Logger.Instance.write("DEBUG", "ParameterType.Unindentified : " + paramType.ToString());
                    }
                }
            }

            if (property != null)
                property.Name = paramDefinition.Name;

            return property;
        }

        // Property Set is grouped by parameter-group.
        // Each pset has list of properties.


        List<PropertySet> GetPropertySets(Element elem)
        {

            // Groups the element's parameters by the label of their parameter group, skipping the
            // "Phasing" group because phases come from GetPhasePropertySet. Each group becomes one
            // PropertySet named by its label. Properties with a null value or "N/A" are dropped,
            // and groups left empty are omitted.
            List<PropertySet> _psets = new List<PropertySet>();

            ParameterSet parameters = elem.Parameters;
            if (parameters == null)
            {
                return new List<PropertySet>();
            }

            Dictionary<string, List<Parameter>> gParams = new Dictionary<string, List<Parameter>>();
            foreach (Parameter param in parameters)
            {
                string pset_name = LabelUtils.GetLabelFor(param.Definition.ParameterGroup);
                if (pset_name.CompareTo("Phasing") == 0)
                {
                    continue;
                }

                string prop_name = param.Definition.Name.ToString();
                // The first parameter seen for a group label creates that group's list; later ones
                // are appended in enumeration order.
                if (!gParams.ContainsKey(pset_name))
                {
                    gParams[pset_name] = new List<Parameter>();
                    gParams[pset_name].Add(param);
                }
                else
                {
                    gParams[pset_name].Add(param);
                }
            }

            foreach(KeyValuePair<string, List<Parameter>> pParams in gParams)
            {
                PropertySet _pset = new PropertySet();
                foreach ( var param in pParams.Value)
                {
                    string pset_name = LabelUtils.GetLabelFor(param.Definition.ParameterGroup);
                    _pset.Name = pset_name;


                    var prop = GetProperty(param);
                    if (prop.Value != null && prop.Value.CompareTo("N/A") != 0)
                    {
                        _pset.Properties.Add(prop);
                    }
                }

                if(_pset.Properties.Count() != 0)
                {
                    _psets.Add(_pset);
                }
            }

            return _psets;
        }

        /// <summary>
        /// Builds the JSON record for a translated element. It combines the level name,
        /// disciplines, Revit-side GUID, type name, scaled bounding box, a unique display colour
        /// per element, and property sets in the order Item, Quantity_Data, Phasing, then the
        /// grouped parameters. The object goes to the JSON writer and into the simplified,
        /// bounding-box and level/discipline maps. Any exception is logged, and the remaining steps
        /// for that element are skipped.
        /// </summary>
        private void AddElement2ModelJson(string ifctype, Element elem, View3D view3d, ref string elemId)
        {
            try
            {
                if (elem == null)
                {
                    return;
                }

                string levelName = getLevelName(elem, ref view3d);
                List<string> disciplines = getElementDiscipline(elem);

                string id = elemId;
                string name = elem.Name;
                string elementIdInRevit = WelvoDorSystem.Instance.GetGuidFromUniqueId(elem.UniqueId).ToString();
                string revitType = GetElementType(elem);

                var bbox = GetBoundingBox(ref elem, ref view3d);
                List<PropertySet> psets = new List<PropertySet>();
                var itemPropertySet = GetItemPropertySet(id, elem, ifctype, revitType);
                psets.Add(itemPropertySet);

                var quantityDataPropertySet = GetQuantityPropertySet(elem);
                if (quantityDataPropertySet != null)
                {
                    psets.Add(quantityDataPropertySet);
                }

                var phasingDataPropertySet = GetPhasePropertySet(elem);
                if (phasingDataPropertySet != null)
                {
                    psets.Add(phasingDataPropertySet);
                }

                List<PropertySet> elemPSets = GetPropertySets(elem);
                psets.AddRange(elemPSets);

                ElementUniqueColorGenerator colorGenerator = new ElementUniqueColorGenerator();
                // The colour comes from the Revit-side GUID string. The same RGB triple is stored
                // on both the full and the simplified object.
                System.Drawing.Color colorRGB = colorGenerator.GetUniqueColorForElement(elementIdInRevit);
                var bimObject = new BimObject(id, elementIdInRevit, name, revitType, new List<int>(){ colorRGB.R, colorRGB.G, colorRGB.B }, WelvoDorSystem.Instance.ProjectId, WelvoDorSystem.Instance.ModelId, levelName);
                bimObject.BoundingBox3D = bbox;
                bimObject.PropertySets = psets;

                // The object is handed to the JSON writer before the map entries are added, so if
                // one of the later Add calls throws, the JSON output still contains the object.
                rvt2json.AddBimObject(bimObject);
                bimObjectsSimplifiedMap.Add(elementIdInRevit, new BimObjectSimplified(id, name, ifctype, new List<int>(){ colorRGB.R, colorRGB.G, colorRGB.B }, null));
                bimObjects3DBoundingBoxMap.Add(elementIdInRevit, bbox);

                foreach (string discipline in disciplines)
                {
                    this.addToLevelsToDisciplinesToObjectIds(elementIdInRevit, discipline, levelName);
                }

            }
            catch (Exception ex)
            {
                Logger.Instance.write("ERROR", ex.Message);
            }
            
        }

        /// <summary>
        /// Writes every BimObject passed to the JSON writer during translation.
        /// </summary>
        public void SaveJsonFile(string jsonfile)
        {
            //Write Json file
            rvt2json.Write2Json(jsonfile);
        }

        /// <summary>
        /// Returns the live dictionary rather than a copy, so changes the caller makes show up in
        /// this translator.
        /// </summary>
        public Dictionary<string, BimObjectSimplified> GetObjectsSimplifiedMap()
        {
            return this.bimObjectsSimplifiedMap;
        }

        /// <summary>
        /// Live map from Revit-side GUID to scaled bounding box; values can be null.
        /// </summary>
        public Dictionary<string, BoundingBox3D> GetObjects3DBoundingBoxMap()
        {
            return this.bimObjects3DBoundingBoxMap;
        }

        /// <summary>
        /// Live level-to-discipline-to-object index built by addToLevelsToDisciplinesToObjectIds.
        /// </summary>
        public Dictionary<string, Dictionary<string, List<string>>> GetLevelsToDisciplinesToObjectIds()
        {
            return this.levelsToDisciplinesToObjectIds;
        }

    }
}
