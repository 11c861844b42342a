/*
 * Exports the visible entities of the drawing's current space into a U3D scene file and reports
 * progress through an IProgressCallback. Run reads the polyline setting, collects entities
 * (exploding block references, hatches and proxies into parts), turns each one into line points,
 * mesh vertices and indexes, or an AEC object, then builds nodes, materials, shaders, meshes,
 * lights and views in a U3DFile and writes it. The collections filled on the way
 * (_modelSpaceEntities, _polygons, _entityIndexes, _relationshipList, _entityNames, _AECObjects)
 * are shared between the steps, must be filled in that order, and are emptied and disposed by
 * ClearLists. Progress runs from about 0 to 10 while collecting, 10 to 40 while processing, 40 to
 * 70 while building the scene, and from 70 during the save. The abort flag is checked between
 * entities and before each step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Mirilix.Acad22Addin.CollectGeometry;
using Mirilix.Acad22Addin.CollectGeometry.Overrides;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;
using Mirilix.Core.Utilities.GUI;
using Autodesk.AutoCAD.Runtime;
using AcadRuntime = Autodesk.AutoCAD.Runtime;

namespace Mirilix.Acad22Addin
{
    /// <summary>
    /// Holds the state of one export. The constructor only stores its arguments and creates empty
    /// collections. All work happens in Run, which fills the collections step by step.
    /// </summary>
    public class Exporter
    {
        /// <summary>
        /// Read by both GenerateU3DMesh overloads and passed to the mesh builder. It holds the
        /// value left by the most recent material setup, so a material must be set up for an entity
        /// before its mesh is built.
        /// </summary>
        public bool HasTexture
        {
            get { return _hasTexture; }
            set { _hasTexture = value; }
        }

        // =============================================================Fields=============================================================

        private Database _db;
        /// <summary>
        /// Supplies the active viewport id for the lighting and sun lookups and the current view
        /// for the default camera.
        /// </summary>
        private Editor _editor;
        /// <summary>
        /// Filled by the AEC plugin and by geometry capture in ProcessEntities. GenerateU3D writes
        /// these after every _polygons entry.
        /// </summary>
        private List<AECObject> _AECObjects = new List<AECObject>();
        /// <summary>
        /// Triangle indexes for entities meshed by MeshGenerator. GenerateU3DMesh looks the key up
        /// directly, so every entity that reaches the mesh branch must have an entry here.
        /// </summary>
        private Dictionary<Entity, List<int>> _entityIndexes;
        /// <summary>
        /// Material colours by name, handed to AddMaterialResource for every entity and AEC object.
        /// </summary>
        private Dictionary<string, BBColor4> _materials;
        /// <summary>
        /// Passed by reference to AttachShaderModifier for every node that gets a shader.
        /// </summary>
        private Dictionary<string, string> _shadersList;
        /// <summary>
        /// Maps the relationship key of an exploded reference to the parts it produced, except
        /// nested references, hatches and proxies, which are recorded under their own key.
        /// </summary>
        private Dictionary<string, List<Entity>> _relationshipList;
        /// <summary>
        /// Maps a relationship key, or a raw AEC name, to the unique node name given to it.
        /// GenerateModelNode reads it to parent block parts.
        /// </summary>
        private Dictionary<string, string> _entityNames;
        /// <summary>
        /// Entity to point list. The value is null for references, hatches and proxies, line points
        /// for curves, and mesh vertices for other meshable entities.
        /// </summary>
        private Dictionary<Entity, List<Point3d>> _polygons;
        /// <summary>
        /// Maps a layer group node name to the type or block group names already created under it,
        /// so each group node enters the palette once.
        /// </summary>
        private Dictionary<string, List<string>> _layerGroupNodes = new Dictionary<string, List<string>>();
        /// <summary>
        /// Every collected entity: top-level ones, exploded references and their exploded parts.
        /// </summary>
        private List<Entity> _modelSpaceEntities;
        /// <summary>
        /// Namespaces that mark an entity as an AEC object. The entity type's namespace has to
        /// match one of them exactly.
        /// </summary>
        private List<string> _AECTypes;
        private Command _command;
        /// <summary>
        /// When false, curves and hatches that are not AEC types are dropped during collection.
        /// </summary>
        private bool _shouldExportPolylines;
        private IProgressCallback _callback;
        /// <summary>
        /// Created on the first AEC entity met in ProcessEntities and reused for the rest.
        /// </summary>
        private IAECObjectHandler _pluginclass;
        private LineGenerator _lineGenerator;
        private MeshGenerator _meshGenerator;

        /// <summary>
        /// Looked up in the folder of the executing assembly, not on the probing path.
        /// </summary>
        private const string AEC_DLL_NAME = "PbPDF for Acad 22 AECObjectHandler.dll";
        private const string AEC_OBJECT_HANDLER_TYPE = "Mirilix.Acad22AECObjectHandler.AECObjectHandler";
        private bool _hasTexture;
        private string _fileName;
        /// <summary>
        /// Starts at 1 and counts thousands of collected entities. It is both the next collection
        /// progress value and the threshold factor.
        /// </summary>
        private int _multiplier;
        /// <summary>
        /// Snapshot of _modelSpaceEntities.Count after collection, exploded parts included. Zero
        /// makes Run skip processing and writing.
        /// </summary>
        private int _modelSpaceEntitiesCount;

        private const string FILE_TYPE_U3D = ".u3d";
        /// <summary>
        /// Collection progress moves one step for each 1000 counted entities.
        /// </summary>
        private const int ELEMENT_STEP_TO = 1000;
        /// <summary>
        /// The four stage limits add up to 100, the full progress range.
        /// </summary>
        private const int COLLECT_ENTITIES_MAX_PROGRESS = 10;
        private const int PREPARE_ENTITIES_MAX_PROGRESS = 30;
        private const int PROCESS_ENTITIES_MAX_PROGRESS = 30;
        private const int SAVE_U3D_FILE_MAX_PROGRESS = 30;

        /// <summary>
        /// Static, so the handler assembly is loaded once per process and then reused by every
        /// exporter.
        /// </summary>
        private static Assembly _aecObjectHandlerdll;

        // =============================================================Constructor==========================================================

        public Exporter(Database db, Editor editor, string fileName, Command chosenCommand, IProgressCallback callback)
        {
            _db = db;
            _editor = editor;
            _fileName = fileName;
            _command = chosenCommand;
            _callback = callback;

            // Starting at 1 means the first collection progress step happens when 1000 entities
            // have been counted.
            HasTexture = false;
            _multiplier = 1;

            _relationshipList = new Dictionary<string, List<Entity>>();
            _entityNames = new Dictionary<string, string>();
            _modelSpaceEntities = new List<Entity>();

            // Compared against Type.Namespace with List.Contains, so sub-namespaces of these are
            // not treated as AEC types.
            _AECTypes = new List<string>() { "Autodesk.Aec.Arch.DatabaseServices", "Autodesk.Aec.DatabaseServices", "Autodesk.Aec.Structural.DatabaseServices" };
            _polygons = new Dictionary<Entity, List<Point3d>>();
            _entityIndexes = new Dictionary<Entity, List<int>>();
            _lineGenerator = new LineGenerator();
            _meshGenerator = new MeshGenerator();
            _materials = new Dictionary<string, BBColor4>();
            _shadersList = new Dictionary<string, string>();
        }

        // =============================================================Public methods======================================================

        public bool Run()
        {
            // Settings must be loaded before collection, because CollectEntities and
            // AddEntitiesFromReference read _shouldExportPolylines.
            LoadSettings();

            CollectEntities();

            // An empty collection skips processing. The second check also catches an abort raised
            // while processing.
            if (!IsAborting() && _modelSpaceEntitiesCount != 0)
            {
                ProcessEntities();
            }
            // Returns true when collection or processing was aborted or found nothing. After
            // GenerateU3D it returns the abort flag, so false means the scene was built and
            // written.
            if (!IsAborting() && _modelSpaceEntitiesCount != 0)
            {
                GenerateU3D();
            }
            else { return true; }

            return IsAborting();
        }

        // ==============================================================Private methods=====================================================

        private void LoadSettings()
        {
            // The settings object is used only for the ExportPolyLines flag.
            var settings = new ThreeDSettings();
            settings.Load();
            _shouldExportPolylines = settings.ExportPolyLines;
        }

        private void CollectEntities()
        {
            // An open-close transaction is used and never committed, because the objects are only
            // read.
            using (var transaction = _db.TransactionManager.StartOpenCloseTransaction())
            {
                // CurrentSpaceId is whichever space is active, so paper space is exported when it
                // is current.
                var currentSpaceBlockTable = (BlockTableRecord)transaction.GetObject(_db.CurrentSpaceId, OpenMode.ForRead);

                var entitiesCounter = 0;
                _callback.StepTo(1);

                foreach (var objectId in currentSpaceBlockTable)
                {
                    var dbObject = transaction.GetObject(objectId, OpenMode.ForRead);

                    if (dbObject is Entity)
                    {
                        Entity entity = (Entity)dbObject;

                        // Text, dimensions, attribute definitions, cameras and viewports are never
                        // exported, so they are disposed at once.
                        var shouldSkipEntity = entity is MText || entity is DBText || entity is Dimension || entity is AttributeDefinition
                            || entity is Camera || entity is Viewport;

                        if (shouldSkipEntity) { entity.Dispose(); continue; }

                        if (!_shouldExportPolylines && !_AECTypes.Contains(entity.GetType().Namespace))
                        {
                            // Runs only when polyline export is off and the type is not AEC.
                            // Hatches and curves are then dropped, while AEC curves are kept.
                            if (entity is Hatch || entity is Curve) { entity.Dispose(); continue; }
                        }

                        var layerName = entity.Layer;
                        // Frozen, off or hidden layers exclude the entity. A layer name with no
                        // matching record includes it.
                        var includeEntity = ShouldIncludeObject(transaction, layerName);

                        if (includeEntity)
                        {
                            AddEntitiesToList(dbObject, ref entitiesCounter, transaction);
                        }

                        // On abort the collected entities are disposed and the lists emptied
                        // before returning, so Run sees a count of zero.
                        if (IsAborting())
                        {
                            _relationshipList.Clear();
                            foreach (var ent in _modelSpaceEntities) { ent.Dispose(); }
                            _modelSpaceEntities.Clear();
                            currentSpaceBlockTable = null;
                            return;
                        }
                    }
                }

                // Counted after every explosion, so exploded parts are included in the total.
                _modelSpaceEntitiesCount = _modelSpaceEntities.Count();

                // Fills the collection stage to 10 when fewer than 9000 entities were counted.
                // With 2500, steps happen at 1000 and 2000, _multiplier ends at 3, and progress
                // jumps to 10.
                if (_multiplier < COLLECT_ENTITIES_MAX_PROGRESS) { _callback.StepTo(COLLECT_ENTITIES_MAX_PROGRESS); }
            }
        }

        private void ProcessEntities()
        {
            // counter counts entities handled. Each time it reaches progressStep times division,
            // progress moves one percent.
            var counter = 1;
            var division = 1;
            var given = 10.0; //collect entities progress is 10 from 100
            // Entities per percent across the 30-percent processing stage. With 600 entities the
            // step is 20, so given reaches 40 after the last one. With 15 or fewer it rounds to 0,
            // no counter matches, and progress stays at 10.
            var progressStep = Math.Round((_modelSpaceEntitiesCount / (double)PROCESS_ENTITIES_MAX_PROGRESS), 0);

            foreach (var entity in _modelSpaceEntities)
            {
                // The null-conditional gives a null namespace for a null entry, which matches no
                // AEC namespace.
                var entityNamespace = entity?.GetType().Namespace;

                if (_AECTypes.Contains(entityNamespace))
                {
                    if (_pluginclass == null) { _pluginclass = CreateAECObjectHandlerInstance(); }

                    // A null result means the handler produced nothing for this entity. Nothing is
                    // added to _polygons in this branch.
                    AECObject obj = _pluginclass.Process(entity);
                    if (obj != null) { _AECObjects.Add(obj); }
                    if (counter == (int)(progressStep * division))
                    {
                        ++given;
                        ++division;
                    }
                    _callback.StepTo(given); ++counter;
                }
                else if (entity is BlockReference || entity is Hatch || entity is ProxyEntity)
                {
                    // No points are stored for these. GenerateU3D takes them through the block
                    // branch before it reads any point list.
                    _polygons.Add(entity, null);
                }
                else
                {
                    if (entity is Curve)
                    {
                        // ImpCurve entities are captured through drawing, because the line
                        // generator is not used for them.
                        if (IsImpCurve(entity)) { CollectGeometry(entity); }
                        else
                        {
                            // Line points from the curve. A null result falls back to drawing
                            // capture.
                            var result = _lineGenerator.FromEntity(entity);
                            if (result != null)
                            {
                                _polygons.Add(entity, result);
                            }
                            else
                            {
                                CollectGeometry(entity);
                            }
                        }
                    }
                    else
                    {
                        _meshGenerator.GlobalIndex = 0;
                        // A null mesh result falls back to drawing capture, so the entity is then
                        // written as an AEC object.
                        var results = _meshGenerator.FromEntity(entity);                //create mesh from complicated entity types

                        if (results != null)
                        {
                            _polygons.Add(entity, results.Vertices);             //add the point list and entity to the polygon dictionary
                            _entityIndexes.Add(entity, results.Indexes);         //add the index list and entity to the index dictionary
                        }
                        else
                        {
                            CollectGeometry(entity);
                        }
                    }

                    // On abort the per-entity data is dropped and every entity is disposed. Run
                    // then skips writing, because the abort flag is still set.
                    if (IsAborting())
                    {
                        _entityIndexes.Clear(); foreach (var ent in _modelSpaceEntities) { ent.Dispose(); }
                        _lineGenerator = null; _meshGenerator = null;
                        _modelSpaceEntities.Clear(); _polygons.Clear();
                        return;
                    }

                    // Same one-percent step as the AEC branch. For example, with a step of 20, the
                    // 20th, 40th and 60th entities each raise given by one.
                    if (counter == (int)(progressStep * division))
                    {
                        ++given;
                        ++division;
                    }
                    _callback.StepTo(given);
                    ++counter;
                }
            }
            // Entities kept as keys in _polygons are disposed in GenerateU3D. Exploded parts that
            // are not kept there are disposed here before the list is emptied.
            foreach (var ent in _modelSpaceEntities)
            {
                if (!ent.IsDisposed && ent.Id.IsNull && !_polygons.ContainsKey(ent)) { ent.Dispose(); }
            }
            // After this, ClearLists only has to dispose the keys left in _polygons.
            _modelSpaceEntities.Clear();
        }

        private bool IsImpCurve(Entity entity) // ImpCurve cannot be accessed directly, so it is matched by its type name
        {
            return entity.GetType().FullName == "Autodesk.AutoCAD.DatabaseServices.ImpCurve";
        }

        private void CollectGeometry(Entity entity)
        {
            // The collector wraps the entity, and the draw adapters forward the drawn primitives
            // to it.
            using (GeometryCollector captureGeometry = new GeometryCollector(entity))
            {
                // WorldDraw returns false when the entity needs viewport-specific drawing. Only
                // then is ViewportDraw called to get the geometry.
                bool handled = entity.WorldDraw(new GeometryCaptureWorldDraw(captureGeometry));
                if (!handled)
                {
                    entity.ViewportDraw(new GeometryCaptureViewportDraw(captureGeometry));
                }

                // Only a non-null captured object is queued for writing.
                AECObject obj = captureGeometry.GetAECObject();
                if (obj != null)
                {
                    _AECObjects.Add(obj);
                }
            }
        }

        private void GenerateU3D()
        {
            var u3d = new U3DFile();

            // Sets progress counters starting at 40 percent, an empty name-numbering dictionary
            // and the entities-per-percent value.
            SetProgressBar(out var multiplier, out var objectCounter, out var position, out var increment, out var overallProgress, out var currentStep, out var objectNumbersDict, out var progressMax);

            // With default lighting on, one or two distant lights are added and the sun and
            // drawing lights are ignored. With it off, the sun is added if it is on.
            bool isDefaultLightingOn = DetermineLightingMode(u3d);
            if (!isDefaultLightingOn) { GetSunObject(u3d); }

            foreach (var entityDictionary in _polygons)
            {
                string entityName;
                // The entity is disposed when its iteration ends, including after continue and
                // after a cancelling return.
                using (entityDictionary.Key)
                {
                    // Named first so its relationship key is in _entityNames. References are added
                    // to _modelSpaceEntities before their parts, and _polygons is filled in that
                    // order, so parts can find their block's name.
                    entityName = GetEntityName(entityDictionary, objectNumbersDict);
                    var textureGen = new TextureGenerator(_db);

                    var name = entityName;
                    var entityNamespace = entityDictionary.Key.GetType().Namespace;

                    // Every Light is skipped here. It becomes a light node only when default
                    // lighting is off.
                    if (AddLightResourceToU3D(u3d, isDefaultLightingOn, entityDictionary.Key, entityName, name)) { continue; }

                    var modelNode = new U3DBlockModelNode(name, entityName);
                    GenerateModelNode(modelNode, entityDictionary.Key, u3d);

                    // References, hatches and proxies get a node, material and shader but no mesh.
                    // Their exploded parts carry the geometry.
                    if (EntityBlockPermitted(entityDictionary.Key))
                    {
                        MaterialInfo info = SetMaterialResource(u3d, objectCounter, entityDictionary.Key, textureGen, modelNode);
                        textureGen.AttachShaderModifier(u3d, info.MaterialName, info.TextureShader, modelNode, ref _shadersList);
                    }
                    else if (EntityLineTypePermitted(entityDictionary.Key) && !_AECTypes.Contains(entityNamespace) && !IsImpCurve(entityDictionary.Key) && entityDictionary.Value.Count != 0)
                    {
                        WriteLines(u3d, objectCounter, entityDictionary, entityName, name, modelNode);
                    }
                    else if (EntityTypePermitted(entityDictionary.Key) && entityDictionary.Value.Count != 0)
                    {
                        MaterialInfo info = SetMaterialResource(u3d, objectCounter, entityDictionary.Key, textureGen, modelNode);
                        textureGen.AttachShaderModifier(u3d, info.MaterialName, info.TextureShader, modelNode, ref _shadersList);
                        GenerateU3DMesh(u3d, position, entityDictionary, entityName, info.TextureTransformation);
                    }

                    // Steps the progress for each entity and returns early on abort, after
                    // ClearLists has disposed what is left.
                    if (IsCancelling(ref multiplier, ref objectCounter, ref position,
                                     ref increment, ref currentStep, progressMax, objectNumbersDict)) { return; }
                }
            }

            // AEC objects are written after all entities and share the same object numbering, so
            // their names continue the same counters.
            if (_AECObjects.Count != 0)
            {
                foreach (var aecObject in _AECObjects)
                {
                    // objectCounter and position are passed by value, so they are the current
                    // progress values and are not advanced inside.
                    SaveDataToU3dForAECObjects(u3d, aecObject, objectCounter, position, objectNumbersDict);

                    if (IsCancelling(ref multiplier, ref objectCounter, ref position,
                                     ref increment, ref currentStep, progressMax, objectNumbersDict)) { return; }
                }
            }

            // Everything built for the scene is already in the U3DFile, so the entity lists are
            // emptied and disposed before cameras and the save.
            ClearLists(objectNumbersDict);

            SetCameras(u3d);

            // Saving starts at 70 percent and covers the rest of the bar.
            WriteU3DToFile(u3d, overallProgress);
        }

        private MaterialInfo SetMaterialResource(U3DFile u3d, int objectCounter, Entity entity, TextureGenerator textureGen, U3DBlockModelNode modelNode)
        {
            // The material comes from the texture generator using the entity. The global material
            // is treated as having no image.
            var material = textureGen.GetMaterialFromLayer(entity);

            // Metadata is attached to every kind of entity except references and proxies.
            if (!(entity is BlockReference) && !(entity is ProxyEntity))
            {
                textureGen.AttachMetadataToModelNode(modelNode, material, entity);
            }
            var entityMapper = default(Mapper);
            var entityImageTexture = default(MaterialTexture);

            if (material.Name != Properties.Resources.STR_MATERIALTYPE_GLOBAL)
            {
                entityImageTexture = textureGen.GetImageTexture(material, ref entityMapper);
            }

            var materialResource = U3DBlockMaterialResource.GetDefault(u3d);
            textureGen.GetMaterialColor(entity, material, entityImageTexture, materialResource);
            var materialName = material.Name;
            // The returned name is the one registered for the resource. The shader is attached
            // under it, not under the original material name.
            materialName = textureGen.AddMaterialResource(u3d, objectCounter, _materials, material, materialResource, materialName);

            var entityProjection = default(Projection);                 //paint on screen type based on the light and the material
            if (entity.MaterialMapper != null)
            {
                // Without a material mapper the projection stays at its default value.
                entityProjection = entity.MaterialMapper.Projection;    // source surface material paints on destination surface
            }

            var materialTransformMatrix = new Matrix3d();
            var textureShader = U3DBlockLitTextureShader.GetDefault(u3d);
            textureShader.SetName(modelNode.Name);

            // Sets _hasTexture through the out parameter, so the next mesh built reads whether
            // this entity got an image texture. Without an image the flag is reset to false.
            if (entityImageTexture != null) { materialTransformMatrix = textureGen.ProcessImageTexture(u3d, entity, out _hasTexture, entityImageTexture, entityProjection, materialTransformMatrix, entityMapper, material, textureShader); }
            else { _hasTexture = false; }

            return new MaterialInfo(materialName, textureShader, materialTransformMatrix);
        }

        private void WriteLines(U3DFile u3d, int objectCounter, KeyValuePair<Entity, List<Point3d>> entityDict, string entityName, string modelNodeName, U3DBlockModelNode modelNode)
        {
            // The line generator builds the line set resource from the stored points. The node is
            // then shaded with the diffuse attribute only.
            _lineGenerator.CreateLineSet(u3d, entityDict.Value, entityName, objectCounter, entityDict.Key);

            modelNode.SetShadingModifier(modelNodeName, ShaderAttribFlags.Diffuse);
            u3d.NodePalette.Add(modelNodeName, modelNode);
        }

        private void WriteU3DToFile(U3DFile u3d, double overallProgress)
        {
            // Pdf3D appends the .u3d extension, while Share3D and CAD2018 use the name as given.
            // Any other command writes no file.
            switch (_command)
            {
                case Command.Pdf3D:
                    // UpdateProgressbar runs while the arguments are evaluated, so the save text
                    // is shown before writing starts.
                    u3d.WriteToFile(_fileName + FILE_TYPE_U3D, _callback, overallProgress, UpdateProgressbar(u3d));
                    break;
                case Command.Share3D:
                case Command.CAD2018:
                    u3d.WriteToFile(_fileName, _callback, overallProgress, UpdateProgressbar(u3d));
                    break;
            }
        }

        private double UpdateProgressbar(U3DFile u3d)
        {
            // Counts resources in six palettes. With 300 items the step is round(300 / 30) = 10
            // items per percent of the save stage.
            int steps = CountPaletteItems(u3d);
            double progressStep = Math.Round((steps / (double)SAVE_U3D_FILE_MAX_PROGRESS), 0);

            ChangeText(Properties.Resources.STR_SAVE_U3D_FILE);

            return progressStep;
        }

        /// <summary>
        /// Returns true for every Light, so the caller builds no model node for it. The light node
        /// is created only when default lighting is off.
        /// </summary>
        private bool AddLightResourceToU3D(U3DFile u3d, bool isDefaultLightingOn, Entity entity, string entityName, string modelNodeName)
        {
            if (entity is Light)
            {
                if (!isDefaultLightingOn)
                {
                    U3DBlockLightNode lightNode = new U3DBlockLightNode(modelNodeName, modelNodeName);
                    AddLightResourceToU3d(u3d, entity, entityName, lightNode);
                }

                return true;
            }
            else { return false; }
        }

        /// <summary>
        /// Checks for an abort first. If none, it advances the shared progress counters by one
        /// object, and those counters are passed by reference back to GenerateU3D.
        /// </summary>
        private bool IsCancelling(ref int multiplier, ref int objectCounter, ref int position,
                                  ref int increment, ref int currentStep, double progressMax,
                                  Dictionary<string, int> objectNumbersDict)
        {
            if (IsAborting())
            {
                ClearLists(objectNumbersDict);
                return true;
            }

            UpdateProgressBarStatus(ref multiplier, ref objectCounter, ref position,
                                    ref increment, ref currentStep, _modelSpaceEntitiesCount, progressMax);

            return false;
        }

        private void SaveDataToU3dForAECObjects(U3DFile u3d, AECObject aecObject, int objectCounter, int position, Dictionary<string, int> objectNumbersDict)
        {
            // Makes the object's name unique and records it before its children, so the children
            // can be parented to that name.
            var aecEntityName = GetAECEntityName(aecObject.Name, objectNumbersDict);

            // A leaf with faces becomes a single mesh node under its layer group. Anything else
            // becomes a node with material and shader but no mesh, and its children carry the
            // geometry.
            if (aecObject.Children.Count == 0 && aecObject.TriangleFacesInfo != null)
            {
                ProcessChildren(u3d, objectCounter, position, objectNumbersDict, aecEntityName, aecObject, false);
            }
            else
            {
                var modelNodeName = aecEntityName;
                var modelNode = new U3DBlockModelNode(modelNodeName, aecEntityName);
                GenerateModelNode(modelNode, aecObject.LayerName, u3d, false, modelNodeName);

                var textureGen = new TextureGenerator(_db);
                var material = textureGen.GetMaterialFromAECObject(aecObject);
                var info = SetMaterialResourceForAEC(u3d, objectCounter, _materials, aecObject, modelNode, ref _shadersList, false, ref _hasTexture, material);

                textureGen.AttachShaderModifier(u3d, info.MaterialName, info.TextureShader, modelNode, ref _shadersList);
            }

            foreach (var child in aecObject.Children)
            {
                // Children are parented to the unique name of their object, not to a layer group.
                ProcessChildren(u3d, objectCounter, position, objectNumbersDict, aecEntityName, child, true);
            }
        }

        private MaterialInfo SetMaterialResourceForAEC(U3DFile u3d, int counter, Dictionary<string, BBColor4> materials, AECObject aecObject, U3DBlockModelNode modelNode, ref Dictionary<string, string> shadersList, bool isChild, ref bool hasTexture, Material material)
        {
            var textureGen = new TextureGenerator(_db);
            var mapper = default(Mapper);
            MaterialTexture imageTexture = default(MaterialTexture);

            // Metadata is attached only when the object has metadata with properties.
            if (aecObject.Metadata != null && aecObject.Metadata.Properties != null)
            {
                var u3dMetaData = new U3DMetaData(aecObject.Metadata.GenerateMetadata());
                modelNode.AddMetaData(u3dMetaData);
            }

            // As with entities, only non-global materials are searched for an image texture.
            if (material.Name != Properties.Resources.STR_MATERIALTYPE_GLOBAL)
            {
                imageTexture = textureGen.GetImageTexture(material, ref mapper);
            }

            var materialResource = U3DBlockMaterialResource.GetDefault(u3d);
            var materialName = material.Name;
            textureGen.GetMaterialColorAEC(material, materialResource, aecObject.ColorValue, materialName, aecObject.LayerId);
            materialName = textureGen.AddMaterialResource(u3d, counter, materials, material, materialResource, materialName);

            var textureShader = U3DBlockLitTextureShader.GetDefault(u3d);
            textureShader.SetName(modelNode.Name);
            // The object's own texture transform is kept unless an image texture is processed,
            // which replaces it.
            var materialTransformMatrix = aecObject.TextureTransform;

            if (imageTexture != null) { materialTransformMatrix = textureGen.ProcessImageTextureAEC(u3d, out hasTexture, imageTexture, aecObject.TextureProjection, materialTransformMatrix, mapper, material, textureShader); }

            return new MaterialInfo(materialName, textureShader, materialTransformMatrix);
        }

        private void SetProgressBar(out int multiplier, out int objectCounter, out int position,
                                    out int increment, out double overallProgress, out int currentStep,
                                    out Dictionary<string, int> objectNumbersDict, out double progressMax)
        {
            // increment 40 is the percent reached after processing. overallProgress 70 is where
            // the save begins.
            multiplier = 1; objectCounter = 1; position = 0; increment = 40;
            overallProgress = 70.0; currentStep = 1;
            objectNumbersDict = new Dictionary<string, int>();
            _callback.SetText(string.Format(Properties.Resources.STR_PROCESSING_ELEMENT, objectCounter, _modelSpaceEntitiesCount));

            // Objects per percent across the 30-percent build stage. With 900 entities this is 30.
            // With 15 or fewer it rounds to 0, and the bar stays at 40.
            progressMax = Math.Round((_modelSpaceEntitiesCount / (double)PREPARE_ENTITIES_MAX_PROGRESS), 0);
        }

        private void ProcessChildren(U3DFile u3d, int objectCounter, int position, Dictionary<string, int> aecObjectNumbersDict, string aecObjectName, AECObject child, bool isChild)
        {
            // Names come from the same numbering dictionary as the top-level AEC objects, so
            // repeated child names get suffixes.
            var childName = GetAECEntityName(child.Name, aecObjectNumbersDict);
            var modelNodeName = childName;

            var modelNode = new U3DBlockModelNode(modelNodeName, childName);
            GenerateModelNode(modelNode, child.LayerName, u3d, isChild, aecObjectName);
            var textureGen = new TextureGenerator(_db);
            var material = textureGen.GetMaterialFromAECObject(child);
            var info = SetMaterialResourceForAEC(u3d, objectCounter, _materials, child, modelNode, ref _shadersList, false, ref _hasTexture, material);
            textureGen.AttachShaderModifier(u3d, info.MaterialName, info.TextureShader, modelNode, ref _shadersList);
            // The mesh comes straight from the child's triangle data. Callers only pass children
            // here, or leaves whose face data is not null.
            GenerateU3DMesh(u3d, position, child.TriangleFacesInfo.Vertices, child.TriangleFacesInfo.Indexes, childName, info.TextureTransformation);
        }

        private void GenerateU3DMesh(U3DFile u3d, int position, KeyValuePair<Entity, List<Point3d>> entityDict, string entityName, Matrix3d transformMatrix)
        {
            // One texture coordinate set of two dimensions per vertex.
            var coordDimensionsLst = new List<uint>() { 2 };
            var shadingD = new U3DShadingDescription() { OriginalShadingID = (uint)position, TextureCoordDimensions = coordDimensionsLst };

            // Vertices come from the dictionary value and indexes from _entityIndexes under the
            // same key.
            var mesh = _meshGenerator.CreateU3dMesh(u3d, entityName, entityDict.Value, _entityIndexes[entityDict.Key], HasTexture, transformMatrix, shadingD);
            u3d.ModelResourcePalette.Add(mesh.Name, mesh);
        }

        private void GenerateU3DMesh(U3DFile u3d, int position, List<Point3d> points, List<int> indexes, string entityName, Matrix3d transformMatrix)
        {
            var coordDimensionsLst = new List<uint>() { 2 };
            var shadingD = new U3DShadingDescription() { OriginalShadingID = (uint)position, TextureCoordDimensions = coordDimensionsLst };

            var mesh = _meshGenerator.CreateU3dMesh(u3d, entityName, points, indexes, HasTexture, transformMatrix, shadingD);
            u3d.ModelResourcePalette.Add(mesh.Name, mesh);
        }

        private bool EntityTypePermitted(Entity entity)
        {
            // Entities that go through the mesh branch. ImpCurve is included, although
            // ProcessEntities sends ImpCurve to drawing capture instead of _polygons.
            if (entity is Solid3d || entity is Region || entity is Body || entity is Surface
                   || entity is PlaneSurface || entity is SubDMesh || entity is PolyFaceMesh
                   || entity is PolygonMesh || entity is Face || IsImpCurve(entity))
            { return true; }

            return false;
        }

        private bool EntityBlockPermitted(Entity entity)
        {
            // The same three types that ProcessEntities stores with a null point list and that
            // collection explodes.
            if (entity is BlockReference || entity is Hatch || entity is ProxyEntity) { return true; }

            return false;
        }

        private bool EntityLineTypePermitted(Entity entity)
        {
            // Because the list includes Curve, every curve type matches, not only the ones named.
            if (entity is Line || entity is Polyline || entity is Polyline2d || entity is Polyline3d
                   || entity is Spline || entity is Arc || entity is Curve)
            { return true; }

            return false;
        }

        private bool GetSunObject(U3DFile u3d)
        {
            using (var transaction = _db.TransactionManager.StartOpenCloseTransaction())
            {
                // The sun belongs to the active viewport record. A missing record or sun id means
                // no sun is added.
                var vp = transaction.GetObject(_editor.ActiveViewportId, OpenMode.ForRead) as ViewportTableRecord;
                var id = vp?.SunId;

                // Compares the id's text form with the null-id forms as well as checking HasValue.
                if (!id.HasValue || id.Value.ToString().Equals("(0)") || id.Value.ToString().Equals("0"))
                {
                    return false;
                }

                var sun = transaction.GetObject(vp.SunId, OpenMode.ForRead) as Sun;

                if (sun != null && sun.IsOn)
                {
                    var modelNodeName = "Sun";

                    var light = new U3DBlockLightNode(modelNodeName, modelNodeName);
                    var res = U3DBlockLightResource.GetDefault(u3d);
                    res.LightType = U3DBlockLightResource.LightTypeEnum.Directional;
                    // Colour channels in the 0 to 255 range are scaled to 0 to 1, for example 255
                    // becomes 1.0 and 128 becomes about 0.5.
                    res.Color = new BBColor4(((sun.SunColor.Red / 255f)), ((sun.SunColor.Green / 255f)), ((sun.SunColor.Blue / 255f)));
                    res.Intensity = (float)sun.Intensity;
                    res.Attenuation = new U3DLightAttenuation(light, 1, 0, 0);
                    var transformMatrix = new BBMatrix44();

                    // Identity rotation part, with the sun direction stored in the third row.
                    transformMatrix.M11 = 1;
                    transformMatrix.M22 = 1;
                    transformMatrix.M13 = 0;
                    transformMatrix.M21 = 0;
                    transformMatrix.M12 = 0;
                    transformMatrix.M31 = sun.SkyParameters.SunDirection.X;
                    transformMatrix.M32 = sun.SkyParameters.SunDirection.Y;
                    transformMatrix.M33 = sun.SkyParameters.SunDirection.Z;

                    res.SetName(modelNodeName);
                    u3d.LightResourcePalette.Add(modelNodeName, res);
                    light.ResourceName = res.Name;
                    // The light is placed under a group node named after it, and that group node
                    // holds the transform.
                    var modelNodeParentName = modelNodeName + " " + Properties.Resources.GROUP_NAME;
                    var parentNode = new U3DParentNode(modelNodeParentName);
                    var groupNode = new U3DBlockGroupNode(modelNodeParentName, "", transformMatrix);
                    light.SetParentNode(parentNode);
                    light.ParentNodes[0].Matrix = transformMatrix;
                    u3d.NodePalette.Add(modelNodeParentName, groupNode);
                    u3d.NodePalette.Add(light.Name, light);
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        private bool DetermineLightingMode(U3DFile u3d)
        {
            using (var transaction = _db.TransactionManager.StartOpenCloseTransaction())
            {
                var viewportRecord = transaction.GetObject(_editor.ActiveViewportId, OpenMode.ForRead) as ViewportTableRecord;

                // Default lighting adds its lights here and returns true. GenerateU3D then skips
                // the sun and the drawing's lights.
                if (viewportRecord != null && viewportRecord.DefaultLightingOn) { AddDistantLights(u3d, viewportRecord); return true; }
                else { return false; }
            }
        }

        private void AddDistantLights(U3DFile u3d, ViewportTableRecord view)
        {
            var lightsCount = 1;

            // Any other default lighting type gives a single light.
            if (view.DefaultLightingType == DefaultLightingType.TwoDistantLights) { lightsCount = 2; }

            for (var counter = 0; counter < lightsCount; counter++)
            {
                // Names "Default light 0" and "Default light 1" keep the palette keys distinct.
                string modelNodeName = "Default light " + counter;
                var light = new U3DBlockLightNode(modelNodeName, modelNodeName);
                var res = U3DBlockLightResource.GetDefault(u3d);
                res.LightType = U3DBlockLightResource.LightTypeEnum.Directional;
                res.Color = new BBColor4(0.7f, 0.7f, 0.7f);
                res.Intensity = 1;
                res.Attenuation = new U3DLightAttenuation(light, 1, 0, 0);
                var transformMatrix = new BBMatrix44();

                transformMatrix.M11 = 1;
                transformMatrix.M22 = 1;
                transformMatrix.M13 = 0;
                transformMatrix.M21 = 0;
                transformMatrix.M12 = 0;
                transformMatrix.M31 = view.ViewDirection.X;
                transformMatrix.M32 = view.ViewDirection.Y;
                transformMatrix.M33 = view.ViewDirection.Z;

                // The second light uses the view target instead of the view direction for the
                // third row.
                if (counter == 1)
                {
                    transformMatrix.M31 = view.Target.X;
                    transformMatrix.M32 = view.Target.Y;
                    transformMatrix.M33 = view.Target.Z;
                }

                res.SetName(modelNodeName);
                u3d.LightResourcePalette.Add(modelNodeName, res);
                light.ResourceName = res.Name;
                var modelNodeParentName = modelNodeName + " " + Properties.Resources.GROUP_NAME;
                var parentNode = new U3DParentNode(modelNodeParentName);
                var groupNode = new U3DBlockGroupNode(modelNodeParentName, "", transformMatrix);
                light.SetParentNode(parentNode);
                light.ParentNodes[0].Matrix = transformMatrix;
                u3d.NodePalette.Add(modelNodeParentName, groupNode);
                u3d.NodePalette.Add(light.Name, light);
            }
        }

        private void AddLightResourceToU3d(U3DFile u3d, Entity entity, string entityName, U3DBlockLightNode lightNode)
        {
            var light = entity as Light;
            // A light that is off writes nothing, although the caller still skips its model node.
            if (!light.IsOn) { return; }

            var res = U3DBlockLightResource.GetDefault(u3d);
            switch (light.LightType)
            {
                case DrawableType.DistantLight:
                    res.LightType = U3DBlockLightResource.LightTypeEnum.Directional;
                    res.Attenuation = new U3DLightAttenuation(lightNode, 1, 0, 0);
                    break;
                case DrawableType.PointLight:
                case DrawableType.WebLight:
                    res.LightType = U3DBlockLightResource.LightTypeEnum.Point;
                    break;
                case DrawableType.SpotLight:
                    res.LightType = U3DBlockLightResource.LightTypeEnum.Spot;
                    // The hotspot angle is converted from radians to degrees, so π/4 becomes 45.
                    res.SpotAngle = (float)(light.HotspotAngle * (180 / Math.PI));
                    break;
                default:
                    res.LightType = U3DBlockLightResource.LightTypeEnum.Ambiant;
                    res.Attenuation = new U3DLightAttenuation(lightNode, 1, 0, 0);
                    break;
            }

            var color = light.LightColor;
            res.Color = new BBColor4((color.Red / 255f), (color.Green / 255f), (color.Blue / 255f));
            res.Intensity = (float)light.Intensity;

            // Attenuation by falloff type applies only to point, spot and web lights. Other types
            // keep the constant attenuation set above.
            if (light.LightType.Equals(DrawableType.PointLight) || light.LightType.Equals(DrawableType.SpotLight) || light.LightType.Equals(DrawableType.WebLight))
            {
                switch (light.AttenuationType)
                {
                    case AttenuationType.None: res.Attenuation = new U3DLightAttenuation(lightNode, 1, 0, 0); break;
                    case AttenuationType.InverseLinear: res.Attenuation = new U3DLightAttenuation(lightNode, 1, 1, 0); break;
                    case AttenuationType.InverseSquare: res.Attenuation = new U3DLightAttenuation(lightNode, 1, 0, 1); break;
                }
            }

            // The distance uses X, Y and Z, so a height difference between position and target
            // is counted.
            var distSquareX = Math.Pow(light.TargetLocation.X - light.Position.X, 2);
            var distSquareY = Math.Pow(light.TargetLocation.Y - light.Position.Y, 2);
            var distSquareZ = Math.Pow(light.TargetLocation.Z - light.Position.Z, 2);
            var distSquare = distSquareX + distSquareY + distSquareZ;
            // Example: position (0,0,0) and target (3,4,12) give a distance of sqrt(9+16+144) =
            // 13.
            res.Attenuation.Distance = (float)Math.Sqrt(distSquare);
            var transformMatrix = new BBMatrix44();

            transformMatrix.M11 = 1;
            transformMatrix.M22 = 1;
            transformMatrix.M13 = 0;
            transformMatrix.M21 = 0;
            transformMatrix.M12 = 0;
            // The light position is stored in the third row. The group node for a light is created
            // without a matrix, unlike the sun and default lights.
            transformMatrix.M31 = light.Position.X;
            transformMatrix.M32 = light.Position.Y;
            transformMatrix.M33 = light.Position.Z;

            res.SetName(entityName);
            u3d.LightResourcePalette.Add(res.Name, res);
            lightNode.ResourceName = res.Name;
            var modelNodeParentName = entityName + " " + Properties.Resources.GROUP_NAME;
            var parentNode = new U3DParentNode(modelNodeParentName);
            var groupNode = new U3DBlockGroupNode(modelNodeParentName);
            lightNode.SetParentNode(parentNode);
            lightNode.ParentNodes[0].Matrix = transformMatrix;
            u3d.NodePalette.Add(modelNodeParentName, groupNode);
            u3d.NodePalette.Add(lightNode.Name, lightNode);
        }

        /// <summary>
        /// Updates the text for every object and steps the bar to increment. When objectCounter
        /// hits the next per-percent mark, increment becomes round(counter/progressMax) + 40. For
        /// example, with progressMax 100 and counter 200, increment becomes 42.
        /// </summary>
        private void UpdateProgressBarStatus(ref int multiplier, ref int objectCounter, ref int position,
                                             ref int increment, ref int currentStep,
                                             int modelSpaceEntitiesCount, double progressMax)
        {
            // Text and bar are updated only while the counter is within the entity count. AEC
            // objects past that count still advance the counters.
            if (objectCounter <= modelSpaceEntitiesCount)
            {
                _callback.SetText(string.Format(Properties.Resources.STR_PROCESSING_ELEMENT, objectCounter, modelSpaceEntitiesCount));
                _callback.StepTo(increment);
            }
            // With progressMax 0 no counter value matches, so increment stays at 40.
            if (objectCounter == (int)(progressMax * multiplier))
            {
                currentStep = (int)(Math.Round(objectCounter / progressMax, 0));
                increment = currentStep + COLLECT_ENTITIES_MAX_PROGRESS + 30;
                multiplier = multiplier + 1;
            }
            objectCounter = objectCounter + 1; position = position + 1;
        }

        private void ClearLists(Dictionary<string, int> objectNumbersDict)
        {
            // Clears every shared collection and disposes entities not yet disposed. It runs on
            // cancel and once after both build passes.
            objectNumbersDict.Clear(); _entityIndexes.Clear();
            _entityNames.Clear(); _layerGroupNodes.Clear();
            _materials.Clear(); _relationshipList.Clear();
            _shadersList.Clear(); _AECObjects.Clear();
            foreach (var ent in _modelSpaceEntities) { if (!ent.IsDisposed) { ent.Dispose(); } }
            foreach (var readEnt in _polygons.Keys) { if (!readEnt.IsDisposed) { readEnt.Dispose(); } }
            _modelSpaceEntities.Clear(); _polygons.Clear();
        }

        private int CountPaletteItems(U3DFile u3d)
        {
            // The light resource palette is not part of this count.
            var stepsOverall = 0;
            stepsOverall += u3d.ViewNodePalette.Count;
            stepsOverall += u3d.NodePalette.Count;
            stepsOverall += u3d.LitTextureShaderResourcePalette.Count;
            stepsOverall += u3d.ModelResourcePalette.Count;
            stepsOverall += u3d.TextureResourcePalette.Count;
            stepsOverall += u3d.MaterialResourcePalette.Count;

            return stepsOverall;
        }

        private void SetCameras(U3DFile u3d)
        {
            using (var transaction = _db.TransactionManager.StartOpenCloseTransaction())
            {
                // The current view is added first under the default view name, so a named view
                // with the same name is skipped by CreateViewNode.
                using (var defaultView = _editor.GetCurrentView())
                {
                    defaultView.Name = Properties.Resources.DEFAULT_VIEW_NAME;
                    AddViewNode(u3d, defaultView);
                }

                // An AutoCAD exception while reading the home view leaves it out and export
                // continues.
                try
                {
                    var homeView = _db.HomeView;
                    AddHomeViewNode(u3d, homeView);
                }
                catch (AcadRuntime.Exception) { }

                // Each saved named view becomes a camera node under its own name.
                using (var namedViews = transaction.GetObject(_db.ViewTableId, OpenMode.ForRead) as ViewTable)
                {
                    foreach (ObjectId viewRecordId in namedViews)
                    {
                        using (var viewRecord = transaction.GetObject(viewRecordId, OpenMode.ForRead) as ViewTableRecord)
                        {
                            AddViewNode(u3d, viewRecord);
                        }
                    }
                }
            }
        }

        private void AddHomeViewNode(U3DFile u3d, DbHomeView homeView)
        {
            var viewNodeName = Properties.Resources.HOME_VIEW_NAME;
            var up = new BBVector3(homeView.Up.X, homeView.Up.Y, homeView.Up.Z);
            var target = new BBVector3(homeView.Center.X, homeView.Center.Y, homeView.Center.Z);
            var eye = new BBVector3(homeView.Eye.X, homeView.Eye.Y, homeView.Eye.Z);

            CreateViewNode(u3d, viewNodeName, ref up, ref target, ref eye);
        }

        private void AddViewNode(U3DFile u3d, ViewTableRecord viewRecord)
        {
            var viewNodeName = viewRecord.Name;
            // The Y axis is moved into the view plane of the view direction, then rotated by the
            // negative twist about the view direction through the target.
            var upDirection = Vector3d.YAxis.TransformBy(
                Matrix3d.Rotation(-viewRecord.ViewTwist, viewRecord.ViewDirection, viewRecord.Target) *
                Matrix3d.PlaneToWorld(viewRecord.ViewDirection));
            var up = new BBVector3(upDirection.X, upDirection.Y, upDirection.Z);
            var target = new BBVector3(viewRecord.Target.X, viewRecord.Target.Y, viewRecord.Target.Z);
            var vd = viewRecord.ViewDirection.GetNormal();

            // Adding the unit direction times the vector's length puts the eye at target +
            // ViewDirection. For example, target (0,0,0) and direction (0,0,10) give eye (0,0,10).
            var eyeX = viewRecord.Target.X + (vd.X * viewRecord.ViewDirection.Length);
            var eyeY = viewRecord.Target.Y + (vd.Y * viewRecord.ViewDirection.Length);
            var eyeZ = viewRecord.Target.Z + (vd.Z * viewRecord.ViewDirection.Length);
            var eye = new BBVector3(eyeX, eyeY, eyeZ);

            CreateViewNode(u3d, viewNodeName, ref up, ref target, ref eye);
        }

        private static void CreateViewNode(U3DFile u3d, string viewNodeName, ref BBVector3 up, ref BBVector3 target, ref BBVector3 eye)
        {
            // The look-at matrix maps the world to the view. After a half-turn about the vertical
            // axis it is inverted to place the camera in the world.
            BBMatrix44 rot = BBMatrix44.RotationYawPitchRoll((float)Math.PI, 0, 0);
            BBMatrix44 matrix = BBMatrix44.LookAtLH(eye, target, up);
            matrix *= rot;
            matrix.Invert();

            U3DBlockViewNode vnode = new U3DBlockViewNode(viewNodeName, "camera_revit");
            U3DParentNode parent = new U3DParentNode(viewNodeName, matrix.Clone());

            // The first view under a name is kept, and later views with the same name add nothing.
            if (!u3d.ViewNodePalette.ContainsKey(viewNodeName))
            {
                vnode.SetParentNode(parent);
                u3d.ViewNodePalette.Add(viewNodeName, vnode);

                U3DBlockGroupNode fgroup = new U3DBlockGroupNode(viewNodeName);
                u3d.NodePalette.Add(viewNodeName, fgroup);
                u3d.GetViews();
            }
        }

        /// <summary>
        /// Gives each entity a name from its type, such as "Line", "Line_2" or "Line_3". It records
        /// the name against the entity's key so exploded parts can find their block's node name.
        /// </summary>
        private string GetEntityName(KeyValuePair<Entity, List<Point3d>> entityDictionary, Dictionary<string, int> numbersDict)
        {
            // The base name is the entity's class name. The first one keeps it plain and later
            // ones get "_2", "_3" and so on.
            var number = 1; var entityName = entityDictionary.Key.GetType().Name.ToString();
            var returnedName = entityName;
            if (numbersDict.Keys.Contains(entityName))
            {
                numbersDict[entityName]++; number = numbersDict[entityName];
                returnedName = entityName + "_" + number;
            }
            else { numbersDict.Add(entityName, number); }
            // Only the first name per relationship key is recorded.
            if (!_entityNames.ContainsKey(GetRelationshipKey(entityDictionary.Key)))
            {
                _entityNames.Add(GetRelationshipKey(entityDictionary.Key), returnedName);
            }
            return returnedName;
        }

        private string GetAECEntityName(string aecEntityName, Dictionary<string, int> numbersDict)
        {
            // Works like GetEntityName, but keys _entityNames by the raw AEC name, so only the
            // first object with that name is recorded.
            var number = 1;
            var returnedName = aecEntityName;
            if (numbersDict.Keys.Contains(aecEntityName))
            {
                numbersDict[aecEntityName]++; number = numbersDict[aecEntityName];
                returnedName = aecEntityName + "_" + number;
            }
            else { numbersDict.Add(aecEntityName, number); }
            if (!_entityNames.ContainsKey(aecEntityName))
            {
                _entityNames.Add(aecEntityName, returnedName);
            }
            return returnedName;
        }

        private void GenerateModelNode(U3DBlockModelNode modelNode, string layerName, U3DFile u3d, bool isChild, string aecObjectModelNodeName)
        {
            // A child is parented to its parent's node name. Anything else goes under its layer
            // group, which is created once per layer.
            if (isChild)
            {
                var parentNode = new U3DParentNode(aecObjectModelNodeName);
                modelNode.SetParentNode(parentNode);
            }
            else
            {
                layerName += " " + Properties.Resources.GROUP_NAME;
                var layerGroupNode = new U3DParentNode(layerName);
                modelNode.SetParentNode(layerGroupNode);

                if (!_layerGroupNodes.Keys.Contains(layerGroupNode.Name))
                {
                    _layerGroupNodes.Add(layerGroupNode.Name, new List<string>());
                    var node = new U3DBlockModelNode(layerGroupNode.Name, layerGroupNode.Name);
                    u3d.NodePalette.Add(node.Name, node);
                }
            }
        }

        private void GenerateModelNode(U3DBlockModelNode modelNode, Entity entity, U3DFile u3d)
        {
            U3DBlockModelNode node = null;
            var layerName = string.Empty; var groupName = string.Empty;

            // A separate open-close transaction is used only to read the layer name.
            using (var transaction = new OpenCloseTransaction())
            {
                var layerRecord = transaction.GetObject(entity.LayerId, OpenMode.ForRead) as LayerTableRecord;

                layerName = layerRecord.Name;
            }

            // The match is the block key from _relationshipList against the keys in
            // _entityNames. The block therefore has to be named by GetEntityName before its parts.
            foreach (var rel in _relationshipList
                .Where(collection => collection.Value.Contains(entity))
                .SelectMany(collection => _entityNames, (collection, pair) => new { collection, pair })
                .Where(t => t.pair.Key.Equals(t.collection.Key))
                .Select(t => t.pair))
            {
                // A part of an exploded reference is placed under the reference's node and skips
                // the layer and type groups.
                var parentNode = new U3DParentNode(rel.Value);
                modelNode.SetParentNode(parentNode);
                return;
            }

            groupName = string.Empty;

            // References are grouped by block name and layer. Other entities are grouped by their
            // DXF class name and layer.
            if (entity is BlockReference)
            {
                var aecObject = entity as BlockReference;
                groupName = aecObject.Name + " " + layerName + " " + Properties.Resources.GROUP_NAME;
            }
            else
            {
                groupName = entity.GetRXClass().DxfName + " " + layerName + " " + Properties.Resources.GROUP_NAME;
            }

            layerName = layerName + " " + Properties.Resources.GROUP_NAME;
            var layerGroupNode = new U3DParentNode(layerName);
            var groupNode = new U3DParentNode(groupName);
            // The hierarchy is layer group, then type or block group, then the entity's node.
            modelNode.SetParentNode(groupNode);

            if (!_layerGroupNodes.Keys.Contains(layerGroupNode.Name))
            {
                _layerGroupNodes.Add(layerGroupNode.Name, new List<string>());
                var node2 = new U3DBlockModelNode(layerGroupNode.Name, layerGroupNode.Name);
                u3d.NodePalette.Add(node2.Name, node2);
            }

            // Each type group is created once per layer and placed under that layer's group.
            if (!_layerGroupNodes[layerName].Contains(groupNode.Name))
            {
                _layerGroupNodes[layerName].Add(groupNode.Name);
                node = new U3DBlockModelNode(groupNode.Name, groupNode.Name);
                u3d.NodePalette.Add(node.Name, node);
                node.SetParentNode(layerGroupNode);
            }
        }

        private void AddEntitiesToList(DBObject dbObject, ref int entitiesCounter, OpenCloseTransaction transaction)
        {
            try
            {
                // References, hatches and proxies are kept and also exploded. Their parts are
                // added by AddEntitiesFromReference.
                if (dbObject is BlockReference || dbObject is Hatch || dbObject is ProxyEntity)
                {
                    var counter = 1;
                    _modelSpaceEntities.Add((Entity)dbObject);
                    // entitiesCounter counts top-level entities and nested references, but not the
                    // plain parts of an exploded reference.
                    entitiesCounter = entitiesCounter + 1;
                    AddEntitiesFromReference(ref dbObject, ref counter, ref entitiesCounter, transaction);
                }
                else
                {
                    _modelSpaceEntities.Add((Entity)dbObject);
                    entitiesCounter = entitiesCounter + 1;
                }

                // After 10 thousands progress is held at 10. Otherwise each thousand counted moves
                // it one step.
                if (_multiplier > COLLECT_ENTITIES_MAX_PROGRESS) { _callback.StepTo(COLLECT_ENTITIES_MAX_PROGRESS); }
                else if (entitiesCounter >= ELEMENT_STEP_TO * _multiplier)
                {
                    _callback.StepTo(_multiplier); _multiplier = _multiplier + 1;
                }
            }
            catch (System.Exception) { }
        }

        private IAECObjectHandler CreateAECObjectHandlerInstance()
        {
            string AssemblyPath = Assembly.GetExecutingAssembly().Location;
            var assemblyDirectory = Directory.GetParent(AssemblyPath);
            var path = Path.Combine(assemblyDirectory.FullName, AEC_DLL_NAME);
            // The assembly is loaded only while the static cache is empty. Later instances reuse
            // it.
            if (_aecObjectHandlerdll == null) { _aecObjectHandlerdll = Assembly.LoadFrom(path); }
            var myType = _aecObjectHandlerdll.GetType(AEC_OBJECT_HANDLER_TYPE);

            // The handler type is created by its full name. The instance is used only through
            // IAECObjectHandler.
            var plugin = Activator.CreateInstance(myType) as IAECObjectHandler;

            if (plugin.AecBaseMgdAssembly == null)
            {
                var loadAssemblies = AppDomain.CurrentDomain.GetAssemblies();
                // The AecBaseMgd assembly is taken from those already loaded in the domain, and
                // stays null if none is loaded.
                plugin.AecBaseMgdAssembly = loadAssemblies.Where(x => x.GetName().Name == "AecBaseMgd").FirstOrDefault();
            }

            return plugin;
        }

        /// <summary>
        /// Explodes a reference and collects its parts. Nested references, hatches and proxies are
        /// exploded in turn. Text-like parts are disposed. The other parts are recorded under the
        /// block's key so their nodes can be parented to the block.
        /// </summary>
        private void AddEntitiesFromReference(ref DBObject block, ref int counter, ref int entitiesCounter, OpenCloseTransaction transaction)
        {
            var newExplodedBlock = new DBObjectCollection();
            var relatedEntities = new List<Entity>();
            int newBlockCount;
            try
            {
                var entityBlock = block as Entity;
                // Explode fills the collection with new entities that are not in the database, so
                // their Id is null.
                entityBlock.Explode(newExplodedBlock);
            }
            catch (Autodesk.AutoCAD.Runtime.Exception e)
            {
                // If the block can not be exploded do not continue
                SelviDex.PushbuttonPub.log.Err("Acad20Addin.Exporter.AddEntitiesFromReference()", "Reference can't be exploded", e);
                // A reference that cannot be explodeded stays in _modelSpaceEntities and gets no
                // relationship entry.
                return;
            }
            newBlockCount = newExplodedBlock.Count;
            for (var i = 0; i < newBlockCount; i++)
            {
                var obj = newExplodedBlock[i];
                if (obj is BlockReference || obj is Hatch || obj is ProxyEntity)
                {
                    // A nested reference is collected and exploded in turn. Its parts are recorded
                    // under its own key, not the outer block's.
                    _modelSpaceEntities.Add((Entity)obj);
                    entitiesCounter = entitiesCounter + 1;
                    AddEntitiesFromReference(ref obj, ref counter, ref entitiesCounter, transaction);
                }
                else if (obj is MText || obj is DBText || obj is Dimension || obj is AttributeDefinition
                       || obj is Camera || (!_shouldExportPolylines && obj is Curve
                       && !_AECTypes.Contains(obj.GetType().Namespace)))
                { obj.Dispose(); }
                else
                {
                    _modelSpaceEntities.Add((Entity)obj);
                    relatedEntities.Add((Entity)obj);
                }
            }
            // The first set of parts recorded for a key is kept. Later ones under the same key are
            // not stored.
            if (!_relationshipList.ContainsKey(GetRelationshipKey(block)))
            {
                _relationshipList.Add(GetRelationshipKey(block), relatedEntities);
                counter = counter + 1;
            }
            // Clear only empties the collection. The parts stay referenced by the lists and are
            // disposed later.
            newExplodedBlock.Clear();
        }

        /// <summary>
        /// Exploded entities have no database id, so their native object pointer keys them instead.
        /// </summary>
        private static string GetRelationshipKey(DBObject obj)
        {
            return obj.Id.IsNull ? obj.UnmanagedObject.ToString() : obj.Id.ToString();
        }

        private bool ShouldIncludeObject(OpenCloseTransaction transaction, string layerName)
        {
            using (SymbolTable layerTable = (SymbolTable)transaction.GetObject(_db.LayerTableId, OpenMode.ForRead))
            {
                // All layer records are scanned for each entity until one with the entity's layer
                // name is found.
                foreach (var layer in layerTable.Cast<ObjectId>().Select(id => (LayerTableRecord)transaction.GetObject(id, OpenMode.ForRead))
                                                .Where(layer => layer.Name == layerName))
                {
                    using (layer)
                    {
                        // A layer is included only when it is not frozen, not off and not hidden.
                        return !layer.IsFrozen && !layer.IsOff && !layer.IsHidden;
                    }
                }
            }
            // A layer name with no matching record includes the entity.
            return true;
        }

        private void ChangeText(string text)
        {
            if (_callback != null)
            {
                _callback.SetText(text);
            }
        }

        private bool IsAborting()
        {
            // Without a callback, the export is never treated as aborted.
            return (_callback != null && _callback.IsAborting);
        }
    }
}
