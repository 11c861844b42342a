/*
 * Turns AutoCAD Architecture and AEC drawing objects into AECObject trees of triangle meshes.
 * Process picks a route by the runtime type's full name: MultiViewBlockReference objects go to
 * ExportMultiViewBlockReferences, types in _commonExport go to GetBodiesFromEntity, and types in
 * _individualExport go to ProcessSpecificElements. Each body group that comes back becomes a child
 * AECObject. The type lists are filled lazily by GetExportedTypes on first use.
 * AddMaterialToMetadata is a virtual hook that derived handlers can override, and AutoCAD runtime
 * errors are stored in Exception instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;
using System.Threading;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using SystemObjects = Autodesk.AutoCAD.Runtime.SystemObjects;
using Mirilix.AcadAddin;
using System.Drawing;

namespace Mirilix.AcadAECObjectHandler
{
    public partial class AECObjectHandler : IAECObjectHandler
    {
        #region Hardcoded class names in the external assembly 
        /// <summary>
        /// Full type names used for matching against DBObject.GetType().FullName, so they must
        /// match the external assembly's types exactly, including namespace.
        /// </summary>
        protected const string STREAM_COLLECT_BODIES = "Autodesk.Aec.DatabaseServices.StreamCollectBodies";
        protected const string DICTIONARY_DISPLAY_CONFIGURATION = "Autodesk.Aec.DatabaseServices.DictionaryDisplayConfiguration";

        protected const string MASS_ELEMENT_FULL_NAME = "Autodesk.Aec.DatabaseServices.MassElement";
        protected const string ROOF_FULL_NAME = "Autodesk.Aec.Arch.DatabaseServices.Roof";
        protected const string MEMBER_FULL_NAME = "Autodesk.Aec.Structural.DatabaseServices.Member";

        protected const string STAIR_FULL_NAME = "Autodesk.Aec.Arch.DatabaseServices.Stair";
        protected const string WALL_FULL_NAME = "Autodesk.Aec.Arch.DatabaseServices.Wall";
        protected const string SLAB_FULL_NAME = "Autodesk.Aec.Arch.DatabaseServices.Slab";
        protected const string ROOF_SLAB_FULL_NAME = "Autodesk.Aec.Arch.DatabaseServices.RoofSlab";
        protected const string RAILING_FULL_NAME = "Autodesk.Aec.Arch.DatabaseServices.Railing";
        protected const string SPACE_FULL_NAME = "Autodesk.Aec.Arch.DatabaseServices.Space";
        protected const string CURTAIN_WALL_UNIT_FULL_NAME = "Autodesk.Aec.Arch.DatabaseServices.CurtainWallUnit";
        protected const string DOOR_FULL_NAME = "Autodesk.Aec.Arch.DatabaseServices.Door";
        protected const string WINDOW_FULL_NAME = "Autodesk.Aec.Arch.DatabaseServices.Window";
        protected const string WINDOW_ASSEMBLY_FULL_NAME = "Autodesk.Aec.Arch.DatabaseServices.WindowAssembly";
        protected const string CURTAIN_WALL_LAYOUT_FULL_NAME = "Autodesk.Aec.Arch.DatabaseServices.CurtainWallLayout";

        /// <summary>
        /// A method name rather than a type name, looked up by name at runtime.
        /// </summary>
        protected const string STANDARD_DISPLAY_CONFIGURATION = "GetStandardDisplayConfiguration";

        protected const string DICTIONARY_MATERIAL_DEFINITION = "Autodesk.Aec.DatabaseServices.DictionaryMaterialDefinition";
        protected const string STREAM_COLLECT_MATERIALS = "Autodesk.Aec.DatabaseServices.StreamCollectMaterials";

        /// <summary>
        /// Keys that name per-part body counts for stairs, not type names.
        /// </summary>
        protected const string CONCRETE_BODY_COUNT = "concreteBodyCount";
        protected const string RISER_BODY_COUNT = "riserBodyCount";
        protected const string LANDING_BODY_COUNT = "landingBodyCount";
        protected const string STRINGER_BODY_COUNT = "stringerBodyCount";
        protected const string TREAD_BODY_COUNT = "treadBodyCount";
        protected const string MULTIVIEWBLOCKREFERENCE = "Autodesk.Aec.DatabaseServices.MultiViewBlockReference";

        protected const string MATERIAL_PROPERTY = "Material";
        protected const string STYLE_ID_PROPERTY = "StyleId"; //For some reason .net GetType().GetProperty() fails to get the correct StyleId property. Some entities (eg. Space) use Overrides.StyleID instead of StyleId, contradicting documentation.
        protected const string LAYER_PROPERTY = "Layer";
        protected const string COLOR_PROPERTY = "Color";

        /// <summary>
        /// The managed AEC base assembly, which the name-based lookups can be resolved against.
        /// </summary>
        public Assembly AecBaseMgdAssembly { get; set; }
        /// <summary>
        /// Holds the last AutoCAD runtime exception caught by Process, which returns null in that
        /// case; callers must check this after a null result.
        /// </summary>
        public Exception Exception { get; set; } //we can't throw exceptions across assembly borders

        /// <summary>
        /// Type full names handled generically; Process refills both lists whenever either one is
        /// empty.
        /// </summary>
        protected List<string> _commonExport = new List<string>();
        protected List<string> _individualExport = new List<string>();
        //The combined body of these elements is what is required.
        protected List<string> _combinedBodiesRequired = new List<string>();
        #endregion

        /// <summary>
        /// Built from the AutoCAD product LCID when the handler is created.
        /// </summary>
        private CultureInfo _acadCulture = new CultureInfo(SystemObjects.DynamicLinker.ProductLcid);

        /// <summary>
        /// Replaces the current thread's UI culture with a neutral culture that has the same
        /// two-letter language as AutoCAD, so it affects every later UI-culture lookup on this
        /// thread.
        /// </summary>
        public AECObjectHandler()
        {
            //Create new CultureInfo to avoid screwing with the real CultureInfo of our application
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(_acadCulture.TwoLetterISOLanguageName);
        }

        /// <summary>
        /// Returns null for null input, unsupported types, results with no usable mesh, or a caught
        /// AutoCAD exception. Returns the single child directly when exactly one mesh survives,
        /// otherwise a parent that holds all the meshes.
        /// </summary>
        public AECObject Process(DBObject currentObj)
        {
            // The object is used as dynamic, so properties such as MaterialId and Color are
            // resolved at runtime and fail only when the real type lacks them.
            dynamic fromDrawing = currentObj;
            if (fromDrawing == null)
            {
                return null;
            }

            if (_commonExport.Count == 0 || _individualExport.Count == 0)
            {
                GetExportedTypes();
            }

            try
            {
                // The top-level object has no mesh of its own; it carries the entity's own
                // material and collects the per-body children.
                var currentObject = new AECObject(fromDrawing, null, fromDrawing.MaterialId); // All ACAD AECObject begin with default Acad mat
                int totalVerticies = 0;
                List<AECObject> lleroyChildrenList = new List<AECObject>();
                List<Tuple<List<object>, ObjectId, Matrix3d>> bodiesList = new List<Tuple<List<object>, ObjectId, Matrix3d>>();

                // The type is matched by exact full name, so subclasses of MultiViewBlockReference
                // do not take this route.
                if (currentObj.GetType().FullName == MULTIVIEWBLOCKREFERENCE)
                {
                    return ExportMultiViewBlockReferences(currentObj, fromDrawing, currentObject);
                }

                if (_commonExport.Contains(currentObj.GetType().FullName))
                {
                    bodiesList = GetBodiesFromEntity(fromDrawing);
                }
                else if (_individualExport.Contains(currentObj.GetType().FullName))
                {
                    bodiesList = ProcessSpecificElements(currentObj, fromDrawing);
                }
                else
                {
                    return null;
                }

                currentObject.Metadata = GetMetadata(currentObj);

                // Unlike the end of the method, this returns the childless parent with its
                // metadata rather than null.
                if (bodiesList == null || bodiesList.Count == 0)
                {
                    return currentObject;
                }

                // Each tuple is a list of bodies, an ObjectId and a transform. The ObjectId goes
                // in the constructor slot where the parent receives fromDrawing.MaterialId, and
                // the transform is passed to CollectBodyData with the bodies.
                foreach (var bodies in bodiesList)
                {
                    if (bodies.Item1.Count != 0)
                    {
                        // totalVerticies is passed by ref, so CollectBodyData can add to it while
                        // building this body's mesh.
                        var newObject = new AECObject(fromDrawing, CollectBodyData(bodies.Item3, bodies.Item1, ref totalVerticies), bodies.Item2);

                        if (bodiesList.Count == 1)
                        {
                            newObject.Metadata = GetMetadata(currentObj); //When there's only one body, the metadata we want are the accumulated metadata, not the metadata where each body came from.
                        }

                        AddMaterialToMetadata(newObject, newObject.MaterialName);

                        // Only children that pass IsTriangleFacesFull are kept; the rest are
                        // dropped silently.
                        if (IsTriangleFacesFull(newObject))
                        {
                            lleroyChildrenList.Add(newObject);
                        }

                        // Reset so the next body's vertex count starts from zero.
                        totalVerticies = 0;
                    }
                }

                bodiesList = null;

                currentObject.Children.AddRange(lleroyChildrenList);
                AddMaterialToMetadata(currentObject, currentObject.MaterialName);
                // For example, three body groups of which only one passes IsTriangleFacesFull
                // yield that single child rather than a wrapper.
                if (currentObject.Children.Count == 0) { return null; }
                if (currentObject.Children.Count == 1) { return currentObject.Children[0]; }                        
                return currentObject;
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                Exception = ex;
                return null;
            }
        }

        /// <summary>
        /// Empty here, so calling it has no effect unless a derived class overrides it.
        /// </summary>
        protected virtual void AddMaterialToMetadata(AECObject aecObject, string materialName)
        {
            //Not used in Full type. This is Updated in the Light type.
        }

        /// <summary>
        /// Merges the meshes of every block reference behind a multi-view block into one child
        /// mesh, moving vertices into drawing space with the block's transforms.
        /// </summary>
        private AECObject ExportMultiViewBlockReferences(DBObject currentObj, dynamic aecEntity, AECObject parent)
        {
            // The entity's colour is cast to System.Drawing.Color through the dynamic ColorValue.
            Color entityColor = (Color)aecEntity.Color.ColorValue;
            AddMaterialToMetadata(parent, parent.MaterialName);

            var uniqueAttributes = ProcessMultiViewBlockreferences(currentObj);
            List<Entity> blockReferences = ExtractBlockReferences(uniqueAttributes);

            var tempTriangleInfo = new TriangleFacesInfo();
            bool hasScaleTransform = false;
            // The transform counts as scaled when any diagonal axis component differs from exactly
            // 1.0, with no tolerance. For example, an X axis of (2,0,0) turns on the two-step
            // transform.
            if (uniqueAttributes.BlockScaleTransform.CoordinateSystem3d.Xaxis.X != 1.0 || uniqueAttributes.BlockScaleTransform.CoordinateSystem3d.Yaxis.Y != 1.0 || uniqueAttributes.BlockScaleTransform.CoordinateSystem3d.Zaxis.Z != 1.0)
            {
                hasScaleTransform = true;
            }
            MeshGenerator meshGenerator = new MeshGenerator();

            foreach (var tdv in blockReferences)
            {
                // Each extracted entity is disposed once its mesh has been read.
                using (tdv)
                {
                    var nextBoyd = meshGenerator.FromEntity(tdv);
                    if (nextBoyd == null || nextBoyd.Vertices.Count == 0) { continue; }

                    for (int i = 0; i < nextBoyd.Vertices.Count; i++)
                    {
                        var vertex = nextBoyd.Vertices[i];
                        if (hasScaleTransform)
                        {
                            // The scale transform is applied first, then the block placement
                            // transform.
                            tempTriangleInfo.Vertices.Add(vertex.TransformBy(uniqueAttributes.BlockScaleTransform).TransformBy(uniqueAttributes.BlockTransform));
                        }
                        else
                        {
                            tempTriangleInfo.Vertices.Add(vertex.TransformBy(uniqueAttributes.BlockTransform));
                        }
                    }
                    // The indexes are appended as they come from the generator, while the vertices
                    // of all references accumulate in one shared list.
                    tempTriangleInfo.Indexes.AddRange(nextBoyd.Indexes);
                }
            }

            // The merged mesh gets the entity's material id.
            AECObject tempObj = new AECObject(aecEntity, tempTriangleInfo, aecEntity.MaterialId);
            AddMaterialToMetadata(tempObj, tempObj.MaterialName);

            parent.Children.Add(tempObj);
            // When the parent had no other children, the combined mesh itself is returned instead
            // of the wrapper.
            if (parent.Children.Count == 1) { return parent.Children[0]; }
            return parent;
        }
    }
}
