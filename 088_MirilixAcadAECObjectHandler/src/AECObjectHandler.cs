/*
 * Converts AutoCAD AEC database objects into trees of AECObject mesh data. Process is the entry
 * point: on first use it fills the lists of exported type names, then routes each object by its
 * runtime type's full name to the multi-view block path, a shared body-extraction path or a
 * type-specific path. Each body set it gets back, paired with an ObjectId and a transform, becomes
 * a child AECObject. The result collapses to the single child when only one survives, and to null
 * when none do. AutoCAD runtime failures are stored in the Exception property instead of being
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Mirilix.AcadAddin;
using Mirilix.Plugin.Localization;
using ObjectId=Autodesk.AutoCAD.DatabaseServices.ObjectId;

namespace Mirilix.AcadAECObjectHandler
{
    /// <summary>
    /// Third party AutoCAD AutoCAD.NET based Architecture,Engineering, and Construction (AEC) objects
    /// exporter.
    /// </summary>
    public partial class AECObjectHandler : IAECObjectHandler
    {
        #region Constants

        protected const string STREAM_COLLECT_BODIES = @"Autodesk.Aec.DatabaseServices.StreamCollectBodies";
        protected const string DICTIONARY_DISPLAY_CONFIGURATION = @"Autodesk.Aec.DatabaseServices.DictionaryDisplayConfiguration";
        /// <summary>
        /// These full type names are compared exactly, and case-sensitively, against
        /// GetType().FullName of the incoming object.
        /// </summary>
        protected const string MASS_ELEMENT_FULL_NAME = @"Autodesk.Aec.DatabaseServices.MassElement";
        protected const string ROOF_FULL_NAME = @"Autodesk.Aec.Arch.DatabaseServices.Roof";
        protected const string MEMBER_FULL_NAME = @"Autodesk.Aec.Structural.DatabaseServices.Member";
        protected const string STAIR_FULL_NAME = @"Autodesk.Aec.Arch.DatabaseServices.Stair";
        protected const string WALL_FULL_NAME = @"Autodesk.Aec.Arch.DatabaseServices.Wall";
        protected const string SLAB_FULL_NAME = @"Autodesk.Aec.Arch.DatabaseServices.Slab";
        protected const string ROOF_SLAB_FULL_NAME = @"Autodesk.Aec.Arch.DatabaseServices.RoofSlab";
        protected const string RAILING_FULL_NAME = @"Autodesk.Aec.Arch.DatabaseServices.Railing";
        protected const string SPACE_FULL_NAME = @"Autodesk.Aec.Arch.DatabaseServices.Space";
        protected const string CURTAIN_WALL_UNIT_FULL_NAME = @"Autodesk.Aec.Arch.DatabaseServices.CurtainWallUnit";
        protected const string DOOR_FULL_NAME = @"Autodesk.Aec.Arch.DatabaseServices.Door";
        protected const string WINDOW_FULL_NAME = @"Autodesk.Aec.Arch.DatabaseServices.Window";
        protected const string WINDOW_ASSEMBLY_FULL_NAME = @"Autodesk.Aec.Arch.DatabaseServices.WindowAssembly";
        protected const string CURTAIN_WALL_LAYOUT_FULL_NAME = @"Autodesk.Aec.Arch.DatabaseServices.CurtainWallLayout";
        /// <summary>
        /// Unlike its neighbours, this constant holds a method name rather than a type name.
        /// </summary>
        protected const string STANDARD_DISPLAY_CONFIGURATION = "GetStandardDisplayConfiguration";
        protected const string DICTIONARY_MATERIAL_DEFINITION = @"Autodesk.Aec.DatabaseServices.DictionaryMaterialDefinition";
        protected const string STREAM_COLLECT_MATERIALS = @"Autodesk.Aec.DatabaseServices.StreamCollectMaterials";
        protected const string CONCRETE_BODY_COUNT = "concreteBodyCount";
        protected const string RISER_BODY_COUNT = "riserBodyCount";
        protected const string LANDING_BODY_COUNT = "landingBodyCount";
        protected const string STRINGER_BODY_COUNT = "stringerBodyCount";
        protected const string TREAD_BODY_COUNT = "treadBodyCount";
        protected const string MULTIVIEWBLOCKREFERENCE = @"Autodesk.Aec.DatabaseServices.MultiViewBlockReference";
        protected const string MATERIAL_PROPERTY = "Material";
        protected const string STYLE_ID_PROPERTY = "StyleId";
        protected const string LAYER_PROPERTY = "Layer";
        protected const string COLOR_PROPERTY = "Color";


        #endregion
        #region Properties

        public Assembly AecBaseMgdAssembly { get; set; }
        /// <summary>
        /// Holds the last AutoCAD runtime exception caught by Process. A later successful call
        /// never clears it.
        /// </summary>
        public System.Exception Exception { get; set; }
        #endregion
        #region Variables

        protected List<string> _commonExport = new List<string>();

        protected List<string> _individualExport = new List<string>();

        protected List<string> _combinedBodiesRequired = new List<string>();
        /// <summary>
        /// Field initializers run before the constructor body, so this culture, built from
        /// AutoCAD's product LCID, is ready when the constructor reads it.
        /// </summary>
        CultureInfo _acadCulture = new CultureInfo(SystemObjects.DynamicLinker.ProductLcid);

        #endregion


        public AECObjectHandler()
        {
            // Only the two-letter language is kept, giving a neutral culture: for example, an LCID
            // for French (Canada) becomes "fr". Localized strings then follow AutoCAD's language
            // rather than the region.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(_acadCulture.TwoLetterISOLanguageName);
        }

        #region Methods
        public AECObject Process(DBObject currentObj)
        {
            dynamic aecEntity = currentObj;
            if (aecEntity == null) return null;

            // The lists are filled lazily, and they are refilled whenever either one is still
            // empty.
            if(_commonExport.Count == 0 || _individualExport.Count == 0)
            {
                GetExportedTypes();
            }

            try
            {
                // The parent takes the entity's own MaterialId. Children below take the ObjectId
                // from each tuple in that same argument position.
                AECObject aecObject = new AECObject(typeof(AECObject), aecEntity, null, aecEntity.MaterialId);

                var bodyCount = 0;
                var children = new List<AECObject>();
                var tupleList = new List<Tuple<List<object>, ObjectId, Matrix3d>>();

                // Multi-view block references bypass body collection and metadata entirely and are
                // meshed from their block entities.
                if (currentObj.GetType().FullName == MULTIVIEWBLOCKREFERENCE)
                {
                    return ExportMultiViewBlockReferences(currentObj, aecEntity, aecObject);
                }

                if (_commonExport.Contains(currentObj.GetType().FullName))
                {
                    tupleList = GetBodiesFromEntity(aecEntity);

                }
                else if (_individualExport.Contains(currentObj.GetType().FullName))
                {
                    tupleList = ProcessSpecificElements(currentObj, aecEntity);

                }
                else return null;

                aecObject.Metadata = GetMetadata(currentObj);
                // A null or empty list returns the parent with its metadata. A list whose bodies
                // are all dropped below returns null instead.
                if (tupleList == null || tupleList.Count == 0) return aecObject;
                foreach (var info in tupleList)
                {
                    if (info.Item1.Count == 0) continue;
                    // bodyCount is passed by reference so CollectBodyData can advance it. It is
                    // reset after each tuple, so counting restarts for every child.
                    AECObject child = new AECObject(typeof(AECObject), aecEntity, CollectBodyData(info.Item3, info.Item1, ref bodyCount), info.Item2);
                    // Metadata is copied to the child only when there is a single tuple, because
                    // that child then replaces the parent as the result.
                    if (tupleList.Count == 1) child.Metadata = GetMetadata(currentObj);
                    AddMaterialToMetadata(child, child.MaterialName);
                    // Children that fail the triangle-face check are discarded.
                    if (IsTriangleFacesFull(child)) children.Add(child);
                    bodyCount = 0;
                }

                tupleList = null;
                aecObject.Children.AddRange(children);
                AddMaterialToMetadata(aecObject, aecObject.MaterialName);
                if (aecObject.Children.Count == 0) return null;
                // A lone child is returned in place of its parent, so callers receive a flat
                // object rather than a one-element tree.
                if (aecObject.Children.Count == 1) return aecObject.Children[0];
                return aecObject;
            }
            catch (Autodesk.AutoCAD.Runtime.Exception exception)
            {
                Exception = exception;
                return null;
            }
        }

        /// <summary>
        /// Virtual hook with an empty body here. Overrides decide how a material name is written
        /// into an object's metadata.
        /// </summary>
        protected virtual void AddMaterialToMetadata(AECObject aecObject, string materialName)
        {
        }

        

        /// <summary>
        /// Gathers the vertices of every entity extracted from the block into one
        /// TriangleFacesInfo, adds it as a single child of parent, and returns it.
        /// </summary>
        private AECObject ExportMultiViewBlockReferences(DBObject currentObj, dynamic aecEntity, AECObject parent)
        {
            Color color = (Color)aecEntity.Color.ColorValue;
            AddMaterialToMetadata(parent, parent.MaterialName);

            var attr = ProcessMultiViewBlockreferences(currentObj);
            List<Entity> entities = ExtractBlockReferences(attr);

            TriangleFacesInfo faceInfo = new TriangleFacesInfo();
            bool isScaled = false;

            // Only the diagonal components of the scale matrix are tested. For example, an X axis
            // of (2,0,0) gives Xaxis.X = 2, which marks the block as scaled.
            if (attr.BlockScaleTransform.CoordinateSystem3d.Xaxis.X != 1 || attr.BlockScaleTransform.CoordinateSystem3d.Yaxis.Y != 1 || attr.BlockScaleTransform.CoordinateSystem3d.Zaxis.Z != 1)
            {
                isScaled = true;
            }

            MeshGenerator meshGenerator = new MeshGenerator();
            foreach (var entity in entities)
            {
                // Each extracted entity is disposed after it has been meshed.
                using (entity)
                {
                    var info = meshGenerator.FromEntity(entity);

                    // Entities that yield no mesh or no vertices contribute nothing.
                    if (info == null || info.Vertices.Count == 0) continue;
                    for (var i = 0; i < info.Vertices.Count; i++)
                    {
                        Point3d vertex = info.Vertices[i];
                        if (isScaled)
                        {
                            // Scale is applied first and the block placement second, so vertices
                            // are scaled in block space before they are positioned.
                            faceInfo.Vertices.Add(vertex.TransformBy(attr.BlockScaleTransform).TransformBy(attr.BlockTransform));
                        }
                        else
                        {
                            faceInfo.Vertices.Add(vertex.TransformBy(attr.BlockTransform));
                        }
                    }

                    faceInfo.Indexes.AddRange(info.Indexes);
                }
            }

            AECObject block = new AECObject(typeof(AECObject), aecEntity, faceInfo, aecEntity.MaterialId);
            AddMaterialToMetadata(block, block.MaterialName);
            parent.Children.Add(block);
            // When the block is the parent's only child, the block itself is returned.
            return parent.Children.Count == 1 ? parent.Children[0] : parent;
        }


#endregion
    }
}
