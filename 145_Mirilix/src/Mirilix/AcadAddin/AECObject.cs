/*
 * AECObject is a tree node that pairs an entity's triangle faces with its layer, colour, texture
 * mapping and material names, and keeps child nodes in Children. Both constructors set defaults or
 * copy them from the entity, then resolve MaterialName through GetMaterialName. GetMaterialName
 * reads the material in a short open/close transaction on the working database and can overwrite
 * ColorValue as it goes. The material and override members are reached through dynamic, so they
 * are bound at runtime against the object's actual type.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System.Collections.Generic;
using System.Drawing;

namespace Mirilix.AcadAddin
{
    public class AECObject
    {
        private const string MATERIAL_DEFINITION = "MaterialDefinition";
        private const string OVERRIDE_DISPLAY_PROPERTIES = "OverrideDisplayProperties";
        private const string OVERRIDE_MATERIAL_ASSIGNMENT = "Autodesk.Aec.DatabaseServices.OverrideMaterialAssignment";
        private const string BY_LAYER = "ByLayer";

        public TriangleFacesInfo TriangleFacesInfo { get; set; }
        public ObjectId MaterialId { get; }
        public ObjectId LayerId { get; set; }
        public ElementData Metadata { get; set; }
        public Projection TextureProjection { get; set; }
        public Matrix3d TextureTransform { get; set; }
        public string OverrideMaterialName { get; set; }
        public string MaterialName { get; }
        public string LayerName { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// A public field rather than a property; GetMaterialName may assign it during
        /// construction.
        /// </summary>
        public Color ColorValue;
        public List<AECObject> Children { get; set; }

        public AECObject(TriangleFacesInfo triangleFacesInfo, ObjectId materialId)
        {
            Children = new List<AECObject>();
            TextureTransform = Matrix3d.Identity;
            TextureProjection = Projection.InheritProjection;
            Metadata = new ElementData();

            OverrideMaterialName = string.Empty;
            Name = string.Empty;
            LayerName = string.Empty;
            LayerId = ObjectId.Null;


            // Without an entity, ColorValue stays default(Color) unless the material lookup sets
            // it.
            MaterialName = GetMaterialName(materialId);
            MaterialId = materialId;
            TriangleFacesInfo = triangleFacesInfo;
        }

        public AECObject(Entity entity, TriangleFacesInfo tirangleFacesInfo, ObjectId materialId)
        {
            Children = new List<AECObject>();
            TextureTransform = entity.MaterialMapper != null ? entity.MaterialMapper.Transform : Matrix3d.Identity;
            TextureProjection = entity.MaterialMapper != null ? entity.MaterialMapper.Projection : Projection.InheritProjection;
            Metadata = new ElementData();


            // The entity is passed as dynamic, so its runtime type must expose an enumerable
            // Overrides member.
            OverrideMaterialName = GetOverrideMaterialName(entity);
            // Only the short runtime type name, without namespace.
            Name = entity.GetType().Name.ToString();
            LayerName = entity.Layer;
            LayerId = entity.LayerId;
            ColorValue = entity.Color.ColorValue;



            // This runs after ColorValue is copied from the entity, so a body colour taken from
            // the material replaces the entity colour.
            MaterialName = GetMaterialName(materialId);
            MaterialId = materialId;
            TriangleFacesInfo = tirangleFacesInfo;
        }

        /// <summary>
        /// A node of the given type for an AEC entity: its faces, the entity's layer, colour and
        /// texture mapping, and the name of the material it was collected under.
        /// </summary>
        public AECObject(System.Type type, Entity entity, TriangleFacesInfo triangleFacesInfo, ObjectId materialId)
            : this(entity, triangleFacesInfo, materialId)
        {
        }

        private string GetMaterialName(ObjectId materialId)
        {

            // A null id returns early, so no transaction is opened.
            if (materialId.IsNull)
            {
                return "";
            }

            string materialName = string.Empty;
            using (OpenCloseTransaction tr = HostApplicationServices.WorkingDatabase.TransactionManager.StartOpenCloseTransaction())
            {
                dynamic material = tr.GetObject(materialId, OpenMode.ForRead);
                materialName = material.Name;

                // The check is by short type name only, so any class named MaterialDefinition
                // matches whatever its namespace.
                if (material.GetType().Name == MATERIAL_DEFINITION)
                {
                    foreach (var item in material.Overrides)
                    {
                        // Only the first display-properties override with a non-null id is used,
                        // because every path inside this block breaks out of the loop.
                        if (item.GetType().Name == OVERRIDE_DISPLAY_PROPERTIES && !item.DisplayPropertyId.IsNull)
                        {
                            dynamic args = tr.GetObject(item.DisplayPropertyId, OpenMode.ForRead);

                            // With no surface rendering material, the definition's own name is
                            // kept.
                            if (args.SurfaceRenderingMaterialId.IsNull)
                            {
                                break;
                            }

                            dynamic sramid = tr.GetObject(args.SurfaceRenderingMaterialId, OpenMode.ForRead);
                            materialName = sramid.Name;
                            // A ByLayer material leaves ColorValue as it is, but the returned name
                            // is already "ByLayer".
                            if (sramid.Name == BY_LAYER)
                            {
                                break;
                            }


                            // When the diffuse colour has its own method, the surface material's
                            // name is returned and ColorValue is left alone; only UseDefault falls
                            // through to the body colour.
                            if (sramid.Diffuse.Color.Method != Method.UseDefault)
                            {
                                break;
                            }

                            ColorValue = args.BodyProperties.Color.ColorValue;
                            break;
                        }

                    }
                }
            }

            return materialName;
        }
        private string GetOverrideMaterialName(dynamic currentObject)
        {
            // Stays empty when no override has the material-assignment type.
            string materialName = string.Empty;

            foreach (var item in currentObject.Overrides)
            {
                // The full type name is compared, so this needs the exact namespace-qualified
                // class.
                if (item.GetType().FullName == OVERRIDE_MATERIAL_ASSIGNMENT)
                {
                    using (OpenCloseTransaction tr = HostApplicationServices.WorkingDatabase.TransactionManager.StartOpenCloseTransaction())
                    {
                        dynamic overrideMaterial = tr.GetObject(item.MaterialId, OpenMode.ForRead);
                        // The null-conditional makes the result null rather than empty if the
                        // opened object is null.
                        materialName = overrideMaterial?.Name;
                    }

                    // Returns at the first match, so any later material-assignment overrides are
                    // ignored.
                    return materialName;
                }
            }
            return materialName;

        }
    }
}
