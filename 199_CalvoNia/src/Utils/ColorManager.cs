/*
 * Maps IFC type names to default RGBA colors, resolves Revit materials and line colors from meshes
 * and geometry objects, and groups a solid's faces by material to choose a primary material.
 * GetDefaultColor writes its result through ref parameters and returns a status code. BBSolid
 * builds its material-to-faces dictionary lazily, once, on the first call to getMaterialIds,
 * getFaces or getPrimaryMaterial. Later calls reuse that dictionary. BBColor stores integer RGBA
 * channels taken from a Revit Color, with alpha supplied separately.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace CalvoNia.Utils
{
    class ColorManager
    {

        /// <summary>
        /// Compares the name exactly and case-sensitively against each known IFC type and writes
        /// RGB and alpha as floats in the 0–1 range. It returns 1 when the type matches. A null or
        /// unknown name falls through to the grey default. Only IfcSpace (0.75), IfcWindow (0.7)
        /// and IfcCurtainWall (0.5) get a non-zero alpha.
        /// </summary>
        public static int GetDefaultColor(string ifctype, ref float r, ref float g, ref float b, ref float a)
        {

            if (ifctype == "IfcRoof")
            {
                r = 0.55f; g = 0.25f; b = 0.2f; a = 0.0f;
                return 1;
            }
            if (ifctype == "IfcSite")
            {
                r = 0.45f; g = 0.55f; b = 0.40f; a = 0.0f;
                return 1;
            }
            if (ifctype == "IfcProxy")
            {
                r = 0.55f; g = 0.55f; b = 0.55f; a = 0.0f;
                return 1;
            }
            if (ifctype == "IfcFlowElement")
            {
                r = 0.50f; g = 0.55f; b = 0.6f; a = 0.0f;
                return 1;
            }
            if (ifctype == "IfcBeam")
            {
                r = 0.5f; g = 0.5f; b = 0.5f; a = 0.0f;
                return 1;
            }
            if (ifctype == "IfcColumn")
            {
                r = 0.75f; g = 0.75f; b = 0.75f; a = 0.0f;
                return 1;
            }
            if (ifctype == "IfcMember")
            {
                r = 0.5f; g = 0.5f; b = 0.5f; a = 0.0f;
                return 1;
            }

            if (ifctype == "IfcSpace")
            {
                r = 0.57f; g = 1.0f; b = 0.57f; a = 0.75f;
                return 1;
            }
            if (ifctype == "IfcSlab")
            {
                r = 0.9f; g = 0.9f; b = 0.9f; a = 0.0f;
                return 1;
            }
            if (ifctype == "IfcCurtainWall")
            {
                r = 0.0f; g = 1.0f; b = 1.0f; a = 0.5f;
                return 1;
            }
            if (ifctype == "IfcWall")
            {
                r = 0.9f; g = 0.9f; b = 0.9f; a = 0.0f;
                return 1;
            }
            if (ifctype == "IfcDoor")
            {
                r = 0.65f; g = 0.45f; b = 0.3f; a = 0.0f;
                return 1;
            }
            if (ifctype == "IfcWindow")
            {
                r = 0.1f; g = 0.3f; b = 0.4f; a = 0.7f;
                return 1;
            }
            if (ifctype == "IfcFurnishing")
            {
                r = 0.6f; g = 0.6f; b = 0.6f; a = 0.0f;
                return 1;
            }
            if (ifctype == "IfcStair")
            {
                r = 0.8f; g = 0.8f; b = 0.8f; a = 0.0f;
                return 1;
            }
            if (ifctype == "IfcStairFlight")
            {
                r = 0.8f; g = 0.8f; b = 0.8f; a = 0.0f;
                return 1;
            }
            if (ifctype == "IfcRamp")
            {
                r = 0.8f; g = 0.8f; b = 0.8f; a = 0.0f;
                return 1;
            }
            if (ifctype == "IfcRampFlight")
            {
                r = 0.8f; g = 0.8f; b = 0.8f; a = 0.0f;
                return 1;
            }
            if (ifctype == "IfcRailing")
            {
                r = 0.5f; g = 0.5f; b = 0.5f; a = 0.0f;
                return 1;
            }
            if (ifctype == "IfcFooting")
            {
                r = 0.5f; g = 0.5f; b = 0.5f; a = 0.0f;
                return 1;
            }
            if (ifctype == "IfcPile")
            {
                r = 0.5f; g = 0.5f; b = 0.5f; a = 0.0f;
                return 1;
            }
            
            // The fallback grey of 0.74 always comes with -1, so callers can tell an unmatched
            // type from a matched one, even when the colors look alike.
            r = 0.74f; g = 0.74f; b = 0.74f; a = 0.000f;
            return -1;
        }

        /// <summary>
        /// Returns null when either argument is null, or when the mesh's material id does not
        /// resolve to a Material in this document.
        /// </summary>
        public static Material getMeshMaterial(Document doc, Mesh mesh)
        {
            if (null == doc || null == mesh)
            {
                return null;
            }
            return doc.GetElement(mesh.MaterialElementId) as Material;
        }

        /// <summary>
        /// The two failure cases return different results: null inputs give null, while a geometry
        /// object without a graphics style gives black (0, 0, 0). Otherwise the color is the line
        /// color of the style's category.
        /// </summary>
        public static Color get2DGeometryObjectColor(Document doc, GeometryObject geom)
        {
            if (null == doc || null == geom)
            {
                return null;
            }

            GraphicsStyle gstyle = doc.GetElement(geom.GraphicsStyleId) as GraphicsStyle;
            if (null == gstyle)
            {
                return new Autodesk.Revit.DB.Color(0, 0, 0);
            }
            return gstyle.GraphicsStyleCategory.LineColor;
        }

        /// <summary>
        /// Resolves the geometry object's graphics style, then its material ids, and returns the
        /// first resolvable Material whose Color is valid. The order follows the id collection's
        /// enumeration.
        /// </summary>
        public static Material getGeometryObjectMaterial(Document doc, GeometryObject geom)
        {
            if (null == doc || null == geom)
            {
                return null;
            }

            GraphicsStyle gstyle = doc.GetElement(geom.GraphicsStyleId) as GraphicsStyle;
            if (null == gstyle)
            {
                return null;
            }

            List<Autodesk.Revit.DB.Material> materials = new List<Autodesk.Revit.DB.Material>();
            ICollection<ElementId> ids = gstyle.GetMaterialIds(true);

            if (null != ids && ids.Count > 0)
            {
                foreach (ElementId id in ids)
                {
                    Material mat = doc.GetElement(id) as Material;
                    if (null != mat)
                    {
                        materials.Add(mat);
                    }
                }
            }

            // Reached with an empty list when the style has no material ids or none of them
            // resolves to a Material, so the method returns null.
            if (null == materials || 0 == materials.Count)
            {
                return null;
            }

            foreach (Material mat in materials)
            {
                if (mat.Color.IsValid)
                {
                    return mat;
                }
            }
            return null;
        }

    }//-- clazz

    /// <summary>
    /// Channels are plain ints. Revit Color channels are bytes, so values copied from a Color lie
    /// between 0 and 255.
    /// </summary>
    public class BBColor
    {
        public int r { get; set; }
        public int g { get; set; }
        public int b { get; set; }
        public int a { get; set; }

        public BBColor()
        {
        }
        /// <summary>
        /// A Revit Color carries no alpha, which is why alpha is passed in separately.
        /// </summary>
        public BBColor(Color color, int a)
        {
            this.r = color.Red;
            this.g = color.Green;
            this.b = color.Blue;
            this.a = a;
        }

        public void setAlpha(int a)
        {
            this.a = a;
        }

        /// <summary>
        /// Replaces only the RGB channels and leaves the alpha as it was.
        /// </summary>
        public void setColor(Color color)
        {
            this.b = color.Blue;
            this.g = color.Green;
            this.r = color.Red;
        }

    }//-- clazz

    public class BBSolid
    {
        Solid solid = null;
        Element element = null;
        /// <summary>
        /// Set to true after the first BuildMaterialMapping attempt, even when that attempt
        /// returned early or threw, so the mapping is never rebuilt.
        /// </summary>
        bool isIninitialzed = false;

        /// <summary>
        /// Holds the winner of the area comparison in getPrimaryMaterial, and keeps it after the
        /// call returns.
        /// </summary>
        ElementId primaryId = null;

        /// <summary>
        /// Groups the solid's faces by face material id. Faces without a valid material are
        /// collected under id -1.
        /// </summary>
        Dictionary<ElementId, FaceArray> material_faces = new Dictionary<ElementId, FaceArray>();

        public BBSolid(Element element, Solid solid)
        {
            this.element = element;
            this.solid = solid;
        }

        /// <summary>
        /// Returns the dictionary's live Keys collection, which includes -1 if any face lacked a
        /// material.
        /// </summary>
        public ICollection<ElementId> getMaterialIds()
        {
            if (!this.isIninitialzed)
            {
                this.BuildMaterialMapping();
            }
            return this.material_faces.Keys;
        }

        /// <summary>
        /// Works in two stages. First it looks at the element's own materials and takes the one
        /// with a valid color and the strictly highest transparency above 0. For example,
        /// transparencies 0, 30, 30 pick the first 30, and all-zero transparencies pick nothing. If
        /// nothing is picked, it falls back to the face material covering the largest total area.
        /// </summary>
        public Material getPrimaryMaterial()
        {
            ICollection<ElementId> matIDs = element.GetMaterialIds(true);

            List<Material> revitMaterials = new List<Material>();
            foreach (ElementId id in matIDs)
            {
                // Material ids are resolved through the WelvoDorSystem document here, while the
                // area fallback below resolves them through the element's own document.
                Material mat = (Material)WelvoDorSystem.Instance.GetDocument().GetElement(id);
                if (null != mat)
                {
                    revitMaterials.Add(mat);
                }
            }

            int maxt = 0;
            Material theMat = null;
            foreach (Material mat in revitMaterials)
            {
                if (mat.Color.IsValid)
                {
                    if (mat.Transparency > maxt)
                    {
                        maxt = mat.Transparency;
                        theMat = mat;
                    }
                }
            }
            if (null != theMat)
            {
                return theMat;
            }

            if (!this.isIninitialzed)
            {
                this.BuildMaterialMapping();
            }

            ICollection<ElementId> matids = this.getMaterialIds();
            if (null == matids)
            {
                return null;
            }

            double maxAreas = 0.0;
            
            // Sums face areas per material and keeps the strictly largest. For example, material A
            // with faces 2.0 and 1.5 totals 3.5 and loses to material B with a single 4.0 face. On
            // a tie, the first one encountered stays.
            foreach (ElementId matE in matids)
            {
                FaceArray faces = null;
                this.material_faces.TryGetValue(matE, out faces);

                if (null != faces && faces.Size >= 1)
                {
                    double areas = 0.0;
                    foreach (Autodesk.Revit.DB.Face face in faces)
                    {
                        areas += face.Area;
                    }

                    if (areas > maxAreas)
                    {
                        this.primaryId = matE;
                        maxAreas = areas;
                    }
                }
            }
            // Returns null if no material had a positive area total, or if the -1 bucket of faces
            // without a material won.
            if (null == this.primaryId || this.primaryId.IntegerValue == -1 )
            {
                return null;
            }

            return this.element.Document.GetElement(this.primaryId) as Material;
        }

        /// <summary>
        /// The Dictionary indexer throws KeyNotFoundException for an id that is not in the mapping,
        /// so pass only ids taken from getMaterialIds.
        /// </summary>
        public FaceArray getFaces(ElementId matId)
        {
            if (!this.isIninitialzed)
            {
                this.BuildMaterialMapping();
            }
            return this.material_faces[matId];
        }

        /// <summary>
        /// Walks the solid's faces once and appends each face to the FaceArray for its material id.
        /// A FaceArray is created the first time an id is seen. With a null element or solid, the
        /// mapping stays empty.
        /// </summary>
        private void BuildMaterialMapping()
        {
            try
            {
                if (null == this.element || null == this.solid)
                    return;

                Document doc = this.element.Document;

                foreach (Autodesk.Revit.DB.Face face in this.solid.Faces)
                {
                    ElementId matID = null;

                    matID = face.MaterialElementId;

                    FaceArray faces = null;

                    if (null != matID && matID.IntegerValue != -1)
                    {
                        if (!this.material_faces.TryGetValue(matID, out faces) && null == faces)
                        {
                            faces = new FaceArray();
                            this.material_faces.Add(matID, faces);
                        }
                        faces.Append(face);
                    }
                    else
                    {
                        // Faces with a null or -1 material id share a single bucket keyed by a new
                        // ElementId(-1).
                        matID = new Autodesk.Revit.DB.ElementId(-1);
                        if (!this.material_faces.TryGetValue(matID, out faces) && null == faces)
                        {
                            faces = new FaceArray();
                            this.material_faces.Add(matID, faces);
                        }
                        faces.Append(face);
                    }

                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, at INFO level. Any faces mapped before the
                // failure are kept, and the mapping is still marked as initialized.
                Logger.Instance.write("INFO", ex.Message);
            }

            this.isIninitialzed = true;
        }
    }//-- clazz

}
