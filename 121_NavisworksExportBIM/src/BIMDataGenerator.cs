/*
 * Exports the open Navisworks document into a folder: grid levels, one projection and shape record
 * per level and discipline (or per DWG), a binary glTF (.glb) file, and several JSON metadata
 * files. GenerateBimData drives everything in a fixed order. It processes the models, builds
 * levels from the active grid system, and opens the GLB writer. It then runs the BIM and DWG
 * passes, writes the GLB, rewrites clash ends to object ids, and serializes the JSON files. During
 * the passes, MetadataGenerator instances fill the shared collections and the writer. The
 * Generate*File methods only read them afterwards, so they must run last.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.Clash;
using Bim2glTFWrapper;
using Brirario.DomainModels.Bim;
using Brirario.DomainModels.Bim.Colorize;
using Brirario.DomainModels.Clashes;
using Brirario.DomainModels.Model;
using NavisworksExportBIM.Clashes;
using NavisworksExportBIM.Config;
using NavisworksExportBIM.Controls;
using NavisworksExportBIM.Metadata;
using NavisworksExportBIM.Model;
using NavisworksExportBIM.Utils;
using Newtonsoft.Json;
using Utils;
using Mirilix.Core.NORTEVEX;
using Document = Autodesk.Navisworks.Api.Document;
using Orientation = Brirario.DomainModels.Model.Orientation;


namespace NavisworksExportBIM
{
    /// <summary>
    /// The accumulating collections are created once in the constructor and only ever added to.
    /// What they hold is therefore everything processed since construction; only the GLB writer is
    /// reset, in InitializeGlbFile.
    /// </summary>
    public class BIMDataGenerator
    {
        /// <summary>
        /// Base names only: SaveDataToFiles appends ".json", so this becomes model.json. The same
        /// name also serves as the GLB base name ("model.glb") when modelId is null.
        /// </summary>
        public const string ModelFileNameJson = "model";
        public const string ObjectsFileName = "objects";
        public const string PropertiesFileName = "properties";
        public const string ClashesFileName = "clashes";
        public const string ClashSnapshotImagesFileName = "clashSnapshotImages";
        public const string BimObjectsToProjectionFileName = "bimObjectsToProjection";
        public const string ModelFilesFileName = "files";

        /// <summary>
        /// Used as the discipline for the merged per-level DWG projections.
        /// </summary>
        public const string UnknownDiscipline = "Unknown";
        public const string UnknownElementType = "IfcBuildingElementProxy";
        /// <summary>
        /// Read only in the constructor, to seed clashIdsWithSnapshots.
        /// </summary>
        private readonly List<string> clashIdsToExport;
        private readonly string exportDir;
        private readonly Document document;
        private readonly PluginConfig pluginConfig;
        /// <summary>
        /// Not used directly here; it is passed to every MetadataGenerator.
        /// </summary>
        private readonly Dictionary<string, string> revitToIfcTypes;

        private readonly string modelName;
        private readonly string modelFileName;
        private readonly List<string> disciplines;
        /// <summary>
        /// Keyed by clash id, each starting with an empty list. The same dictionary is handed to
        /// the snapshot generator and to every per-projection metadata pass.
        /// </summary>
        private readonly Dictionary<string, List<string>> clashIdsWithSnapshots;

        /// <summary>
        /// Maps an element GUID to its projection color. The first color assigned to a GUID is kept
        /// for the rest of the export.
        /// </summary>
        private readonly Dictionary<string, Color> objectToColorMap;
        private readonly List<ProjectionImage> projectionImages;
        private readonly List<ShapeImage> shapeImages;
        /// <summary>
        /// Equality comes from ClashComparator, not from reference, so adding an equal clash again
        /// from another projection leaves the set unchanged.
        /// </summary>
        private readonly HashSet<Clash> clashes;
        private readonly HashSet<ClashSnapshotImage> clashSnapshotImages;
        /// <summary>
        /// Deduplicated by ObjectComparator. Filled by the metadata passes and later written to
        /// objects.json and used to translate clash ends.
        /// </summary>
        private readonly HashSet<BimObject> objects;
        private readonly string projectId;
        private readonly string modelId;
        /// <summary>
        /// Holds only the default zone here, and every projection is tagged with that zone.
        /// </summary>
        private readonly List<Zone> zones;
        private const string DefaultZone = "Zone 1";
        /// <summary>
        /// Receives one entry per projection that had at least one element.
        /// </summary>
        private readonly List<BimObjectsToProjection> bimObjectsToProjectionList = new List<BimObjectsToProjection>();

        /// <summary>
        /// Assigned in GenerateBimData. The processing methods write to it, so they can only run
        /// while that dialog exists.
        /// </summary>
        private ProgressForm progressDialog;

        //gltf file stuff
        public string glbFilePath { get; set; }


        //bounding box for objects
        // <elementId, bounding box of element>
        public Dictionary<string, BBBoundingBox> elementId2BoundingBoxMap;
        /// <summary>
        /// Passed by ref to every MetadataGenerator. It must be initialized before the passes run
        /// and written only after all of them.
        /// </summary>
        Bim2glTF gltfFileWriter;


        public BIMDataGenerator(List<string> clashIdsToExport, string exportDir, Document document,
            PluginConfig pluginConfig, string modelName, string modelFileName, string projectId, string modelId,
            Dictionary<string, string> revitToIfcTypes, List<string> disciplines)
        {
            this.clashIdsToExport = clashIdsToExport;
            this.exportDir = exportDir;
            this.document = document;
            this.pluginConfig = pluginConfig;
            this.revitToIfcTypes = revitToIfcTypes;
            this.modelName = modelName;
            this.modelFileName = modelFileName;
            objectToColorMap = new Dictionary<string, Color>();
            projectionImages = new List<ProjectionImage>();
            shapeImages = new List<ShapeImage>();
            clashes = new HashSet<Clash>(new ClashComparator());
            clashSnapshotImages = new HashSet<ClashSnapshotImage>();
            objects = new HashSet<BimObject>(new ObjectComparator());
            this.projectId = projectId;
            this.modelId = modelId;
            zones = new List<Zone>
            {
                new Zone(DefaultZone) //always put Zone 1 so Design File can group discipline images for Zone 1
            };
            this.disciplines = disciplines;
            clashIdsWithSnapshots = new Dictionary<string, List<string>>();
            clashIdsToExport.ForEach(f => { clashIdsWithSnapshots.Add(f, new List<string>()); });

            elementId2BoundingBoxMap = new Dictionary<string, BBBoundingBox>();
            gltfFileWriter = new Bim2glTF();
        }

        /// <summary>
        /// Builds the GLB path as exportDir\3d\&lt;modelId or "model"&gt;.glb, for example C:\out
        /// with modelId "abc" gives C:\out\3d\abc.glb. It clears any earlier writer data before
        /// initializing, so a new export does not carry over old geometry.
        /// </summary>
        public void InitializeGlbFile()
        {
            string glbFilename = (modelId ?? BIMDataGenerator.ModelFileNameJson) + ".glb";
            var currentGlbFilePath = this.exportDir + "\\3d\\" + glbFilename;
            this.glbFilePath = currentGlbFilePath;

            this.gltfFileWriter.ClearData();

            // The native writer takes a null-terminated 8-bit string. The trailing "\0" supplies
            // the terminator, and ASCII encoding turns each non-ASCII character into '?'. Every
            // byte is then at most 127, so Convert.ToSByte cannot overflow. The fixed block pins
            // the array only for the duration of the Initialize call.
            unsafe
            {
                sbyte[] w =
                        Array.ConvertAll(System.Text.Encoding.ASCII.GetBytes(currentGlbFilePath + "\0"), q => Convert.ToSByte(q));
                fixed (sbyte* file_path = w)
                {
                    this.gltfFileWriter.Initialize(file_path);
                }
            }

        }

        /// <summary>
        /// Writes whatever geometry the metadata passes handed to the writer since
        /// InitializeGlbFile.
        /// </summary>
        public void WriteGlbFile()
        {
            this.gltfFileWriter.WriteglTFFile();
        }

        /// <summary>
        /// Full export pipeline. The JSON steps depend on the state built by the processing steps,
        /// so the order inside the try block must be kept.
        /// </summary>
        public void GenerateBimData(int projectionHeight, int selectedTest)
        {
            foreach (var system in this.document.Grids.Systems)
            {

                foreach (GridLevel level in system.Levels)
                {
                }
            }

            // Levels come only from the active grid system; the other systems do not contribute
            // levels.
            var gridSystem = document.Grids.ActiveSystem;
            global::NavisworksExportBIM.Model.NavisworksModelProcessor model =
                    new global::NavisworksExportBIM.Model.NavisworksModelProcessor(document.Models, gridSystem);

            // Process selected bim models
            model.Process();
            var levels = GenerateLevels(gridSystem);

            // Must precede the BIM and DWG passes, because those feed geometry into the writer.
            InitializeGlbFile();


            // Show a dialog to indicate data generation is in progress
            var title = "Mirilix Labs";

            var mainWindow = Utils.NavisApplicationWindowUtil.GetNavisAppWindow();
            mainWindow.Activate();
            progressDialog = new ProgressForm(title, "Start Processing...", 0);

            // Show with the main window as owner makes the progress form an owned window of the
            // Navisworks window.
            progressDialog.Show(mainWindow);
            try
            {
                mainWindow.TopMost = false;


                // BIM nodes are processed before DWG nodes. Both passes add to the same projection
                // lists, object set and GLB writer.
                List<ModelItem> bimNodes = model.GetBimNodes();
                ProcessBimNodes(bimNodes, levels, projectionHeight, selectedTest);
                var dwgsPerLevel = model.GetDwgNodes();
                ProcessDwgNodes(dwgsPerLevel, levels, projectionHeight, selectedTest);

                progressDialog.SetMessage("Write glb file ...");
                progressDialog.HideObjectsLabel();
                progressDialog.Update();
                // Written once, after both passes have contributed geometry.
                WriteGlbFile();


                // Needs the fully populated object set, and must run before GenerateClashesFile so
                // clashes.json contains object ids rather than source ids.
                ClashesCollectionSwapSourceIdWithObjectId();
          
                progressDialog.SetMessage("Generate metadata files ...");
                progressDialog.Update();
                GenerateModelFile(levels);
                GenerateObjectsFile();
                GenerateClashesFile();
                // Derived from clash.Snapshots, so it has to follow the clash collection, which
                // happens during the passes.
                GenerateClashSnapshotImagesFile();
                GenerateBimObjectsToProjectionFile();
                GenerateModelDataFiles();
                progressDialog.SetMessage("Processing finished...");
                progressDialog.Update();
            }
            finally
            {
                // Closes the dialog on success and on failure alike. Any exception still
                // propagates to the caller after the dialog closes.
                progressDialog.Close();
            }

        }

        /// <summary>
        /// Runs separately from GenerateBimData and does nothing when the document has no clash
        /// tests. selectedTest indexes the tests collection directly, and the element is cast to
        /// ClashTest. Images go to exportDir\images\clashes.
        /// </summary>
        public void GenerateClashesSnapshots(int selectedTest)
        {
            var clashResultData = document.GetClash();
            var tests = clashResultData.TestsData;
            if (tests?.Tests != null && tests.Tests.Count > 0)
            {
                var clashTest = (ClashTest) tests.Tests[selectedTest];
                var snapshotDir = exportDir + "\\images\\clashes";
                ClashSnapshotsGenerator generator = new ClashSnapshotsGenerator(document, snapshotDir);
                long start = DateTimeOffset.Now.ToUnixTimeMilliseconds();
                generator.GenerateSnapshots(clashTest, clashIdsWithSnapshots);
            }
        }

        private void GenerateClashesFile()
        {
            SaveDataToFiles(ClashesFileName, clashes);
        }

        /// <summary>
        /// Flattens the snapshot ids of every clash into image records. Each record is named
        /// "&lt;id&gt;.png" and tagged with the clash's level name; for example, a clash on "L1"
        /// with snapshots s1 and s2 yields s1.png and s2.png, both with level "L1".
        /// </summary>
        private void GenerateClashSnapshotImagesFile()
        {
            foreach (var clash in clashes)
            foreach (var clashId in clash.Snapshots)
            {
                clashSnapshotImages.Add(new ClashSnapshotImage
                {
                    Id = clashId,
                    FileName = clashId + ".png",
                    LevelName = clash.LevelName
                });
            }

            SaveDataToFiles(ClashSnapshotImagesFileName, clashSnapshotImages);
        }

        /// <summary>
        /// Combines file records, the coordinate system, levels and zones into model.json. The
        /// timestamp uses DateTime.ToString, so its format follows the current culture.
        /// </summary>
        private void GenerateModelFile(List<Level> levels)
        {
           
            List<ModelFile> modelFiles = GetModelFiles();

            List<CoordinateSystem> coordinateSystemList = GetCoordinateSystems();

            ModelData modelData = new ModelData(modelId, modelName, modelFileName, DateTime.Now.ToString(), disciplines,
                modelFiles, coordinateSystemList, levels, zones, ExportType.Full);
            SaveDataToFiles(ModelFileNameJson, modelData);
        }
        
        /// <summary>
        /// Rebuilds the GLB name exactly as InitializeGlbFile does, so files.json names the same
        /// file. The GLB record gets a new GUID on every call, and the drawing and sheet lists are
        /// written empty.
        /// </summary>
        private void GenerateModelDataFiles()
        {
            var img2Ds = this.projectionImages;
            var img3Ds = this.shapeImages;

            // save GLB Id and filename
            string glbFilename = (modelId ?? BIMDataGenerator.ModelFileNameJson) + ".glb";
            var glbFile = new GlbFile(Guid.NewGuid().ToString(), glbFilename);
            var threeDData = new ThreeDData(glbFile);
       
            //write files.json file
            var modelDataFiles = new ModelDataFiles(img2Ds, img3Ds, new List<Drawing>(), new List<SheetPdf>(), new List<SheetDrawing>(), threeDData, null, null);
            SaveDataToFiles(ModelFilesFileName, modelDataFiles);

        }


        private void GenerateObjectsFile()
        {
            SaveDataToFiles(ObjectsFileName, objects);
        }

        /// <summary>
        /// Collects every element GUID referenced by any projection, for example {g1,g2} and
        /// {g2,g3} give {g1,g2,g3}. It then keeps only the objects whose SourceId is in that set,
        /// in simplified form. The result is keyed by SourceId, and Dictionary.Add throws if two
        /// objects in the set share a SourceId.
        /// </summary>
        private void GenerateBimObjectsToProjectionFile()
        {
            HashSet<string> bimObjectsOnProjectionIdsList = new HashSet<string>();
            bimObjectsToProjectionList.ForEach(projection =>
            {
                bimObjectsOnProjectionIdsList.UnionWith(projection.ObjectIds);
            });

            Dictionary<string, BimObjectSimplified> bimObjectsOnProjectionList =
                new Dictionary<string, BimObjectSimplified>();

            foreach (var bimObject in objects)
            {
                if (bimObjectsOnProjectionIdsList.Contains(bimObject.SourceId))
                {
                    bimObjectsOnProjectionList.Add(bimObject.SourceId,
                        new BimObjectSimplified(bimObject.ObjectId, bimObject.Name, bimObject.Type, bimObject.Shape, null));
                }
            }


            BimObjectRepresentationsData bimObjectRepData =
                new BimObjectRepresentationsData(bimObjectsToProjectionList, bimObjectsOnProjectionList);
            
            SaveDataToFiles(BimObjectsToProjectionFileName, bimObjectRepData);
        }


        /// <summary>
        /// The progress bar gets one step per level and discipline pair, for example 3 levels × 2
        /// disciplines = 6 steps. The processor sorts the BIM nodes once, and each pair then asks
        /// it for its elements.
        /// </summary>
        private void ProcessBimNodes(List<ModelItem> bimNodes, List<Level> levels, int projectionHeight, int selectedTest)
        {
            progressDialog.ResetProgresBar(levels.Count * disciplines.Count);

            long start = DateTimeOffset.Now.ToUnixTimeMilliseconds();
            // Generate machine learning (metadata) and images for each level and discipline
            BimElementsProcessorFactory bimElementsProcessorFactory = new BimElementsProcessorFactory();
            BimElementsProcessor bimProcessor = bimElementsProcessorFactory.GetProcessor(bimNodes, levels, pluginConfig);

            bimProcessor.Process();


            foreach (var level in levels)
            foreach (var discipline in disciplines)
            {
                start = DateTimeOffset.Now.ToUnixTimeMilliseconds();

                ModelItemCollection projectionElementsForLevelAndDiscipline =
                    bimProcessor.GetElementsByLevelAndDiscipline(level, discipline);


                progressDialog.SetMessage("Generate projection and metadata for level '" + level.Name +
                                          "' and discipline '" + discipline + "' ...");
                progressDialog.Increment();
                GenerateBimDataForLevelAndDiscipline(discipline, level, projectionHeight,
                    projectionElementsForLevelAndDiscipline, selectedTest);

                // Clears any hidden state left by this pass, so the next level and discipline pair
                // starts with every item visible.
                document.Models.ResetAllHidden();
            }

            // Runs after all pairs to give metadata and 3D output to items that no level and
            // discipline pair picked up.
            GenerateBimDataAnd3DForObjectsNotInSelectedDisciplines(bimNodes);
        }

        /// <summary>
        /// PluginConfig.DwgProjectionPerLevel chooses between one projection per level holding all
        /// its DWGs, and one projection per DWG.
        /// </summary>
        private void ProcessDwgNodes(Dictionary<string, List<ModelItem>> dwgsPerLevel, List<Level> levels, int projectionHeight, int selectedTest)
        {
            if (pluginConfig.DwgProjectionPerLevel)
            {
                ProcessDwgNodesPerLevel(dwgsPerLevel, levels, projectionHeight, selectedTest);
            }
            else
            {
                ProcessDwgNodesSeparately(dwgsPerLevel, levels, projectionHeight, selectedTest);
            }
        }
        
        /// <summary>
        /// Merges the exportable elements of all DWGs on a level into one projection under the
        /// Unknown discipline. A level name with no matching grid level falls back to a Level with
        /// an empty name and elevation 0. ToDictionary throws if two grid levels share a name.
        /// </summary>
        private void ProcessDwgNodesPerLevel(Dictionary<string, List<ModelItem>> dwgsPerLevel, List<Level> levels, int projectionHeight, int selectedTest)
        {
            Dictionary<string, Level> nameToLevel = levels.ToDictionary(x => x.Name, x => x);

            foreach (var pair in dwgsPerLevel)
            {
                var levelName = pair.Key;
                var level = nameToLevel.TryGetValue(levelName, out var levelValue) ? levelValue : new Level("", 0);
                var dwgsForLevel = pair.Value;
                var dwgElementsForLevelForExport = new List<ModelItem>();
                foreach (var dwg in dwgsForLevel)
                {
                    var dwgElementsForExport = DwgProcessor.GetDwgElementsForExport(dwg);
                    dwgElementsForLevelForExport.AddRange(dwgElementsForExport);
                }

                var dwgProjectionElements = new ModelItemCollection();
                dwgProjectionElements.AddRange(dwgElementsForLevelForExport);

                progressDialog.SetMessage("DWG processing: generate projection, 3D and metadata ...");
                GenerateBimDataForLevelAndDiscipline(UnknownDiscipline, level, projectionHeight, dwgProjectionElements,
                    selectedTest);
                document.Models.ResetAllHidden();
            }
        }

        /// <summary>
        /// Creates one projection per DWG and uses the DWG's display name as the discipline.
        /// Unmatched level names get the same empty-name, zero-elevation fallback as the per-level
        /// variant.
        /// </summary>
        private void ProcessDwgNodesSeparately(Dictionary<string, List<ModelItem>> dwgsPerLevel, List<Level> levels,
            int projectionHeight, int selectedTest)
        {
            Dictionary<string, Level> nameToLevel = levels.ToDictionary(x => x.Name, x => x);

            foreach (var pair in dwgsPerLevel)
            {
                var levelName = pair.Key;
                var level = nameToLevel.TryGetValue(levelName, out var levelValue) ? levelValue : new Level("", 0);
                var dwgsForLevel = pair.Value;
                foreach (var dwg in dwgsForLevel)
                {
                    var dwgElementsForExport = DwgProcessor.GetDwgElementsForExport(dwg);
                    var dwgProjectionElements = new ModelItemCollection();
                    dwgProjectionElements.AddRange(dwgElementsForExport);
                    
                    progressDialog.SetMessage("DWG processing: generate projection, 3D and metadata ...");
                    progressDialog.Increment();
                    
                    GenerateBimDataForLevelAndDiscipline(dwg.DisplayName, level, projectionHeight,
                        dwgProjectionElements, selectedTest);
                    document.Models.ResetAllHidden();
                }
            }
        }

        /// <summary>
        /// Records one projection and one linked shape image for the given elements, then runs the
        /// metadata pass on them; an empty collection produces nothing. Discipline "Structural" on
        /// level "L1" gives the base name Projection_Image_Structural_L1_Zone 1, with .pdf, .svg
        /// and .png variants escaped by GetFilenameEscaped.
        /// </summary>
        private void GenerateBimDataForLevelAndDiscipline(string discipline, Level level, int height,
            ModelItemCollection elements, int selectedTest)
        {

            if (elements.Count <= 0) return;
            // Colors are assigned before the metadata pass, so every element of this projection
            // already has an entry in objectToColorMap.
            SetElementsColorForProjection(document, elements);


            var currentZone = DefaultZone; // zone is "Zone 1" for all levels
            var levelAndSubzone = discipline + "_" + level.Name + "_" + currentZone;

            var projectionImageName = "Projection_Image_" + levelAndSubzone;
            var projectionImgPdfFileName = GetFilenameEscaped(projectionImageName + ".pdf");
            var projectionImgSvgFileName = GetFilenameEscaped(projectionImageName + ".svg");
            var projectionImgPngFileName = GetFilenameEscaped(projectionImageName + ".png");

            var shapeImageName = "Shape_Image_" + levelAndSubzone;
            var shapeImgSvgFileName = GetFilenameEscaped(shapeImageName + ".svg");
            var shapeImgPngFileName = GetFilenameEscaped(shapeImageName + ".png");

            // The same empty list object is given to both the projection and the shape image.
            List<double> sheetCutPlane = new List<double>();

            var projectionId = Guid.NewGuid().ToString();
            var shapeId = Guid.NewGuid().ToString();
            var projectionFile3DDrawingId = Guid.NewGuid().ToString();
            var projectionFile3DPdfId = Guid.NewGuid().ToString();

            ProjectionImage projectionImage = new ProjectionImage(
                projectionId,
                projectionImgSvgFileName,
                discipline,
                level.Name,
                sheetCutPlane,
                null,
                projectionFile3DDrawingId,
                projectionImgPdfFileName,
                projectionFile3DPdfId,
                projectionImgPngFileName, DefaultZone, ProjectionType.Overview);

            // The shape image points back to its projection through projectionId.
            ShapeImage shapeImage = new ShapeImage(
                shapeId,
                shapeImgSvgFileName,
                discipline,
                level.Name,
                sheetCutPlane,
                projectionId,
                null, DefaultZone);

            projectionImages.Add(projectionImage);
            shapeImages.Add(shapeImage);

            // Each element is identified by the display string of its Item/GUID property, which is
            // the same key used for colors.
            var entitiesWithBoundingBoxInsideProjection = elements.Select(element =>
                element.PropertyCategories.FindPropertyByDisplayName("Item", "GUID").Value.ToDisplayString()).ToList();

            bimObjectsToProjectionList.Add(
                new BimObjectsToProjection(projectId, modelId, projectionImage.Id, projectionImage.Name,
                    entitiesWithBoundingBoxInsideProjection ?? new List<string>(), false));

            MetadataGenerator metadataForLevelAndDiscipline = new MetadataGenerator(elements, discipline, level,
                objectToColorMap, clashes,
                objects, projectId, modelId, revitToIfcTypes, ref this.gltfFileWriter, ref this.elementId2BoundingBoxMap);
            // The dialog listens only for the duration of this pass, and the handler is detached
            // afterwards. Later generators therefore do not accumulate handlers on the dialog.
            metadataForLevelAndDiscipline.ProgressDlgUpdateProcessedObjectsMsgEvent +=
                progressDialog.UpdateProcessedObjectsMsgEvent;
            metadataForLevelAndDiscipline.PopulateMetadataForProjection(projectionImage.Id, clashIdsWithSnapshots,
                selectedTest, this.elementId2BoundingBoxMap);
            metadataForLevelAndDiscipline.ProgressDlgUpdateProcessedObjectsMsgEvent -=
                progressDialog.UpdateProcessedObjectsMsgEvent;
        }

        /// <summary>
        /// Narrows bimNodes in four chained searches. Each search starts from the previous result:
        /// items of type Category, then Family within those, then Type, and finally instance items
        /// that have a GUID property. The searches run against the active application document. The
        /// resulting instances go through an object-only metadata pass, with no projection, that
        /// also feeds the GLB writer.
        /// </summary>
        private void GenerateBimDataAnd3DForObjectsNotInSelectedDisciplines(
            List<ModelItem> bimNodes)
        {
            // Add metadata and 3d for the objects that are not in the selected levels & discipline
            // e.g. Other category
            Search searchForNoLevelObjects = new Search();
            searchForNoLevelObjects.Selection.CopyFrom(bimNodes);
            searchForNoLevelObjects.SearchConditions.Add(
                SearchCondition.HasPropertyByDisplayName("Item", "Type")
                    .EqualValue(VariantData.FromDisplayString("Category")));
            ModelItemCollection categoryElements =
                searchForNoLevelObjects.FindAll(Autodesk.Navisworks.Api.Application.ActiveDocument, false);

            Search searchForFamilyOfNoLevelObjects = new Search();
            searchForFamilyOfNoLevelObjects.Selection.CopyFrom(categoryElements);
            searchForFamilyOfNoLevelObjects.SearchConditions.Add(
                SearchCondition.HasPropertyByDisplayName("Item", "Type")
                    .EqualValue(VariantData.FromDisplayString("Family")));

            ModelItemCollection familyElements =
                searchForFamilyOfNoLevelObjects.FindAll(Autodesk.Navisworks.Api.Application.ActiveDocument, false);

            Search searchForTypeOfNoLevelObjects = new Search();
            searchForTypeOfNoLevelObjects.Selection.CopyFrom(familyElements);
            searchForTypeOfNoLevelObjects.SearchConditions.Add(
                SearchCondition.HasPropertyByDisplayName("Item", "Type")
                    .EqualValue(VariantData.FromDisplayString("Type")));
            ModelItemCollection typeElements =
                searchForTypeOfNoLevelObjects.FindAll(Autodesk.Navisworks.Api.Application.ActiveDocument, false);

            Search searchForInstanceOfNoLevelObjects = new Search();
            searchForInstanceOfNoLevelObjects.Selection.CopyFrom(typeElements);
            searchForInstanceOfNoLevelObjects.SearchConditions.Add(
                SearchCondition.HasPropertyByDisplayName("Item", "GUID"));
            ModelItemCollection instanceElements =
                searchForInstanceOfNoLevelObjects.FindAll(Autodesk.Navisworks.Api.Application.ActiveDocument, false);

            MetadataGenerator metadataForObjects = new MetadataGenerator(instanceElements, objectToColorMap,
                objects, projectId, modelId, revitToIfcTypes, ref this.gltfFileWriter);


            // The bar is sized to the instance count, because this handler advances it once per
            // processed object.
            progressDialog.ResetProgresBar(instanceElements.Count);
            progressDialog.SetMessage("Process 3D geometry ... ");

            metadataForObjects.ProgressDlgUpdateProcessedObjectsMsgEvent +=
                progressDialog.UpdateProcessedObjectsMsgAndProgresBarEvent;
            metadataForObjects.PopulateMetadataForObjects();
            metadataForObjects.ProgressDlgUpdateProcessedObjectsMsgEvent -=
                progressDialog.UpdateProcessedObjectsMsgAndProgresBarEvent;
        }


        /// <summary>
        /// Gives each element a color from ElementUniqueColorGenerator, keyed by its GUID. A GUID
        /// that already has a color keeps it, so an element appearing in several projections is
        /// colored the same in all of them.
        /// </summary>
        private void SetElementsColorForProjection(Document doc, ModelItemCollection projectionElements)
        {
            ElementUniqueColorGenerator generator = new ElementUniqueColorGenerator();
            foreach (var element in projectionElements)
            {
                string elementId = element.PropertyCategories.FindPropertyByDisplayName("Item", "GUID").Value
                    .ToDisplayString();
                Color colorValue = Color.Empty;
                if (!objectToColorMap.TryGetValue(elementId, out colorValue))
                {
                    colorValue = generator.GetUniqueColorForElement(elementId);
                    objectToColorMap.Add(elementId, colorValue);
                }
            }
        }


        /// <summary>
        /// Splits on every invalid file-name character and rejoins with dashes, so "A/B:C.svg"
        /// becomes "A-B-C.svg" and "a&lt;&gt;b" becomes "a--b". Spaces are allowed and kept.
        /// </summary>
        private string GetFilenameEscaped(string filename)
        {
            return string.Join("-", filename.Split(Path.GetInvalidFileNameChars()));
        }


        /// <summary>
        /// Writes exportDir\&lt;filename&gt;.json, replacing any existing file, with a default
        /// JsonSerializer. The using block flushes and closes the stream even if serialization
        /// throws.
        /// </summary>
        private void SaveDataToFiles(string filename, object data)
        {
            var filenameWithExtension = filename + ".json";
            using (StreamWriter file = File.CreateText(exportDir + "\\" + filenameWithExtension))
            {
                JsonSerializer serializer = new JsonSerializer();
                serializer.Serialize(file, data);
            }
        }

        /// <summary>
        /// Creates one record per item whose Item/Type is "File", with the name, creator and the
        /// item's own matrix. The orientation is taken from the first model's transform for every
        /// record, so all records carry the same axis and angle. First() throws when the document
        /// has no models.
        /// </summary>
        private List<ModelFile> GetModelFiles()
        {
            Search searchForFiles = new Search();
            searchForFiles.Selection.SelectAll();
            searchForFiles.SearchConditions.Add(
                SearchCondition.HasPropertyByDisplayName("Item", "Type").EqualValue(VariantData.FromDisplayString("File")));
            ModelItemCollection fileElements = searchForFiles.FindAll(document, false);

            List<ModelFile> modelFiles = new List<ModelFile>();
            foreach (ModelItem dwg in fileElements)
            {
                var file = dwg.PropertyCategories.FindPropertyByName(PropertyCategoryNames.Item, DataPropertyNames.ItemName).Value.ToDisplayString();
                var modelCreator = dwg.PropertyCategories.FindPropertyByName(PropertyCategoryNames.Item, DataPropertyNames.ItemCreator).Value.ToDisplayString();

                // Compute orientation
                Transform3D transformRotation = document.Models.First().Transform;
                Factor3D transformFactor = transformRotation.Factor();
                Rotation3D rotation = transformFactor.Rotation;
                UnitVector3D orientationAxis = rotation.ToAxisAndAngle().Axis;
                var axisX = orientationAxis.X;
                var axisY = orientationAxis.Y;
                var axisZ = orientationAxis.Z;
                var orientationAngle = rotation.ToAxisAndAngle().Angle;

                modelFiles.Add(new ModelFile
                {
                    Name = file,
                    CreatedBy = modelCreator,
                    TranformationMatrix = GetTransformationMatrix(dwg),
                    Orientation = new Orientation
                    {
                        Axis = new double[3] { axisX, axisY, axisZ },
                        Angle = orientationAngle
                    }
                });
            }

            return modelFiles;
        }

        private List<ModelFile> GetDwgFiles()
        {
            Search searchForDwgs = new Search();
            searchForDwgs.Selection.SelectAll();
            searchForDwgs.SearchConditions.Add(
                SearchCondition.HasPropertyByDisplayName("Item", "Name").DisplayStringContains(".dwg"));
            ModelItemCollection dwgElements = searchForDwgs.FindAll(document, false);

            List<ModelFile> modelFiles = new List<ModelFile>();
            foreach (ModelItem dwg in dwgElements)
            {
                var file = dwg.PropertyCategories.FindPropertyByName(PropertyCategoryNames.Item, DataPropertyNames.ItemName).Value.ToString();
                var modelCreator = dwg.PropertyCategories.FindPropertyByName(PropertyCategoryNames.Item, DataPropertyNames.ItemCreator).Value.ToString();
                modelFiles.Add(new ModelFile
                {
                    Name = file,
                    CreatedBy = modelCreator,
                    TranformationMatrix = GetTransformationMatrix(dwg)
                });
            }

            return modelFiles;
        }

        /// <summary>
        /// Returns a single project coordinate system built from the first model's transform. The
        /// translation becomes the origin, and the rotation, expressed as axis and angle, becomes
        /// the orientation.
        /// </summary>
        private List<CoordinateSystem> GetCoordinateSystems()
        {
            // Just assuming the cooridnate is always inline with project
            List<CoordinateSystem> coordinateSystemList = new List<CoordinateSystem>();
            // Get Translation for origin of coordinate system
            Vector3D translation = document.Models.First().Transform.Factor().Translation;
            // Compute orientation
            Transform3D transformRotation = document.Models.First().Transform;
            Factor3D transformFactor = transformRotation.Factor();
            Rotation3D rotation = transformFactor.Rotation;
            // Get the orientation axis and the angle
            UnitVector3D orientationAxis = rotation.ToAxisAndAngle().Axis;


            CoordinateSystem coordinateSystem = new CoordinateSystem
            {
              Type = "projectcoordinates",
                Origin = new double[3] { translation.X, translation.Y, translation.Z },
                Orientation = new Orientation
                {
                    Axis = new double[3] { orientationAxis.X, orientationAxis.Y, orientationAxis.Z },
                    Angle = rotation.ToAxisAndAngle().Angle
                }
            };
            coordinateSystemList.Add(coordinateSystem);
            return coordinateSystemList;
        }
        
        private double[] GetTransformationMatrix(ModelItem modelItem)
        {
            var linearValues = modelItem.Transform.Linear.ToString()
                .Replace("(", "").Replace(")", "").Replace(Environment.NewLine, ",").Replace("\n", ",").Replace(" ", "");
            var translationValues = modelItem.Transform.Translation.ToString().Replace("(", "").Replace(")", "").Replace(" ", "");

            string[] linearValuesArray = linearValues.Split(',');
            string[] translationValuesArray = translationValues.Split(',');

            return new double[12]
            {
                Convert.ToDouble(linearValuesArray[0]),
                Convert.ToDouble(linearValuesArray[1]),
                Convert.ToDouble(linearValuesArray[2]),
                Convert.ToDouble(linearValuesArray[3]),
                Convert.ToDouble(linearValuesArray[4]),
                Convert.ToDouble(linearValuesArray[5]),
                Convert.ToDouble(linearValuesArray[6]),
                Convert.ToDouble(linearValuesArray[7]),
                Convert.ToDouble(linearValuesArray[8]),
                Convert.ToDouble(translationValuesArray[0]),
                Convert.ToDouble(translationValuesArray[1]),
                Convert.ToDouble(translationValuesArray[2])
            };
        }

        /// <summary>
        /// Keeps the grid order and display names, and converts each elevation from feet to whole
        /// millimetres.
        /// </summary>
        private List<Level> GenerateLevels(GridSystem gridSystem)
        {
            List<Level> levels = new List<Level>();
            foreach (GridLevel level in gridSystem.Levels)
            {
                var elevationInMilimeter = ParseFeetToMilimetersForElevation(level.Elevation);
                levels.Add(new Level(level.DisplayName, elevationInMilimeter));
            }


            return levels;
        }


        /// <summary>
        /// Replaces each clash end that matches an object's SourceId with that object's ObjectId.
        /// An end with no matching object keeps its source id. Each lookup scans the whole object
        /// set, so the cost grows with clashes × objects. The code reads ClashObject[0] and [1], so
        /// every clash needs at least two ends.
        /// </summary>
        private void ClashesCollectionSwapSourceIdWithObjectId()
        {
            foreach (var clash in clashes)
            {
                var clashObjectId0 = objects
                    .Where(w => w.SourceId == clash.ClashObject[0])
                    .FirstOrDefault();

                if (clashObjectId0 != null)
                {
                    clash.ClashObject[0] = clashObjectId0.ObjectId;
                }

                var clashObjectId1 = objects
                    .Where(w => w.SourceId == clash.ClashObject[1])
                    .FirstOrDefault();

                if (clashObjectId1 != null)
                {
                    clash.ClashObject[1] = clashObjectId1.ObjectId;
                }
            }
        }

        /// <summary>
        /// Multiplies by 304.8 mm per foot, so 10.5 ft gives 3200.4, stored as 3200.
        /// Convert.ToInt32 rounds to the nearest integer, and exact halves go to the even
        /// neighbour.
        /// </summary>
        private int ParseFeetToMilimetersForElevation(double elevationInFeet)
        {
            return Convert.ToInt32(elevationInFeet * 304.8);
        }
    }
}
