/*
 * Runs a Revit export from start to finish through the WelvoDorSystem singleton, which holds the
 * project, model, levels and output directories that every step reads. ProcessBIMData calls SetUp
 * and then GenereateExportData. That step translates the document to a GLB file and object JSON
 * inside a transaction that is rolled back on every path, builds per-level floor-plan projections,
 * prints and images the chosen sheets, and writes the matching, model and projection JSON files.
 * The output directory is then zipped and uploaded with the user's token, posted to an
 * orchestrator URL, or saved to a local folder, depending on the upload type. CleanUp deletes the
 * generated files and paper sizes whatever the outcome, and SetView has to be called first because
 * the steps report progress to the dialog without a null check.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Brirario.DomainModels.Matcing;
using Brirario.DomainModels.Model;
using CalvoNia.Controls;
using CalvoNia.Project;
using CalvoNia.Sheet;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using Autodesk.Revit.DB.Architecture;
using System.Windows.Forms;
using System.Security.AccessControl;
using Brirario.DomainModels.Bim;
using Brirario.DomainModels.Bim.Colorize;
using CalvoNia.Sheet.Connection;
using Autodesk.Revit.Attributes;

namespace CalvoNia.Utils
{
    /// <summary>
    /// Drives one export: sets up the shared WelvoDorSystem state, writes the 3D model, object data,
    /// projections and sheet files into the plugin output directory, then uploads, sends or zips
    /// that directory, and deletes it afterwards.
    /// </summary>
    public class ExportController
    {
        private string projectId;
        private string projectName;
        private string modelId;
        private string modelName;
        private List<string> disciplines;
        /// <summary>
        /// Compared with DbAccessMode.OVERWRITE to decide whether the source-id map file is
        /// written, and sent as text in the standard upload payload.
        /// </summary>
        private int dbAccessMode;
        private List<Sheet.Sheet> sheets;
        /// <summary>
        /// Selects which of the three branches in ProcessBIMData handles the zipped output; any
        /// other value throws.
        /// </summary>
        private UploadType uploadType;
        /// <summary>
        /// Folder that receives the zip, used only for UploadType.Local.
        /// </summary>
        private string localDirectory;

        /// <summary>
        /// These lists collect the records built during a run and are handed to WelvoDorSystem to
        /// write JSON files; they are never cleared here, so a second ProcessBIMData call on the
        /// same instance would add to the first run's entries.
        /// </summary>
        private List<SheetPdf> sheetPdfs = new List<SheetPdf>();
        private List<SheetDrawing> sheetDrawings = new List<SheetDrawing>();
        private List<ProjectionImage> projections = new List<ProjectionImage>();
        private List<ShapeImage> shapeImages = new List<ShapeImage>();
        private List<Matching> matchings = new List<Matching>();
        /// <summary>
        /// Holds level-based entries (flag false) from the 3D pass and sheet-based entries (flag
        /// true) from the sheet pass; the union of their object ids decides which simplified
        /// objects are written.
        /// </summary>
        private List<BimObjectsToProjection> bimOjectsToProjectionList = new List<BimObjectsToProjection>();

        /// <summary>
        /// Stays null unless ProcessBIMData loaded it, which happens only when sheets were chosen
        /// and the plugin is not used as an external plugin; a null list turns off matching
        /// generation.
        /// </summary>
        private List<RevitSheet> revitSheets;
        private Authentication.AuthenticationUtil authenticationUtil;
        private Config.PluginConfig pluginConfig;
        private ThreeDData threeDData;
        private ExportDialog exportDialog;
        /// <summary>
        /// Replaced as a whole by the translator's map after a successful translation; its keys are
        /// matched against projection object ids and used as the source ids in the overwrite map
        /// file.
        /// </summary>
        private Dictionary<string, BimObjectSimplified> bimObjectsSimplifiedMap = new Dictionary<string, BimObjectSimplified>();
        private Dictionary<string, BoundingBox3D> bimObjects3DBoundingBoxMap = new Dictionary<string, BoundingBox3D>();
        private List<DrawingView> drawingViews = new List<DrawingView>();
        private List<SheetDrawingConnection> connections = new List<SheetDrawingConnection>();
        /// <summary>
        /// Set by ReportUploadFailure; when true, the finish notice is not shown.
        /// </summary>
        private bool uploadFailed;

        public ExportController(string project_Id, string project_Name, string model_Id, string model_Name, List<string> disciplines_, int dbAccess_Mode, List<Sheet.Sheet> sheets_, 
            UploadType upload_Type, string local_Directory, Authentication.AuthenticationUtil authentication_Util) 
        {
            this.projectId = project_Id;
            this.projectName = project_Name;
            this.modelId = model_Id;
            this.modelName = model_Name;
            this.disciplines = disciplines_;
            this.dbAccessMode = dbAccess_Mode;
            this.sheets = sheets_;
            this.uploadType = upload_Type;
            this.localDirectory = local_Directory;
            this.authenticationUtil = authentication_Util;
            pluginConfig = WelvoDorSystem.Instance.Config;
        }

        public void SetView(ExportDialog viewDlg)
        {
            // Must be called before ProcessBIMData, because the export steps call the dialog's
            // progress methods without checking it for null.
            this.exportDialog = viewDlg;
        }

        private List<RevitSheet> GetRevitsheets(string projectId)
        {
            // A fresh access token is fetched for each call; the sheet list loaded from the
            // configured URL is what later lets matchings reuse server-side projection and drawing
            // ids.
            string token = authenticationUtil.GetAuthInfo().AccessToken;
            return RevitSheetsLoader.LoadRevitSheets(projectId, pluginConfig.RevitSheetsListURL, token);
        }

        public void ProcessBIMData()
        {
    
            // Server sheets are needed only for matching, so they are not loaded when no sheet is
            // exported or when running as an external plugin; revitSheets then stays null.
            if (sheets.Count > 0 && !pluginConfig.UseAsExternalPlugin)
            {
                revitSheets = GetRevitsheets(projectId);
            }

            // Passed through SetUp to CreatePluginOutputDirs together with hasSheets.
            bool thereAreSheetsToBeConnected = sheets.Any(w => w.WillBeConnectedToBIM);

            bool hasSheets = sheets.Any();

            // The try covers setup, generation and upload, so the finally block's CleanUp removes
            // the output directory and paper sizes even when a step throws; exceptions are not
            // swallowed here.
            try
            {
                //SETUP
                SetUp(projectId, projectName, modelId, modelName, disciplines, hasSheets, thereAreSheetsToBeConnected);  


                //DATA GENERATION
                if (GenereateExportData(projectId, sheets.Select(s => s.Id).ToList(), disciplines, dbAccessMode) == Result.Succeeded)
                {
                    // Reached only when the 3D translation succeeded; a Cancelled or Failed result
                    // skips every upload branch.
                    exportDialog.SetUploadingDrawings2BIM();

                    //EXPORT UPLOAD
                    switch (uploadType)
                    {
                        case UploadType.Standard:
                            try
                            {
                                // A first expired session is handled inside HandleStandardUpload
                                // by a login and one retry; an UnauthorizedAccessException thrown
                                // by that retry, or by any step there outside its try blocks,
                                // reaches the catch below.
                                HandleStandardUpload(projectId, dbAccessMode, hasSheets);
                            }
                            catch (UnauthorizedAccessException)
                            {
                                MessageBox.Show("Your session has expired. Please, login again.");
                                // Clears the stored session after the second expiry.
                                handleSessionExpiredOnUploadAttempt();
                            }
                            break;
                        case UploadType.External:
                            // The external and local branches have no session handling: the
                            // external upload sends no token, and the local branch only writes a
                            // zip.
                            HandleExternalUpload();
                            break;
                        case UploadType.Local:
                            // Exceptions from zipping here are not caught in this method; they
                            // propagate after CleanUp runs.
                            SaveToLocalDirectory(localDirectory);
                            break;
                        default:
                            // An unknown upload type throws before the finish notice; CleanUp
                            // still runs.
                            throw new ArgumentException("Invalid upload type.");
                    }

                    // Only ReportUploadFailure sets uploadFailed, so the local branch and a
                    // successful upload both lead to the finish notice.
                    if (!uploadFailed)
                    {
                        exportDialog.SetFinishUploadDrawings2BIM();
                    }
                }
            }
            finally
            {
                //CleanUp.
                CleanUp();
            }
        }

        /// <summary>
        /// Runs the 3D pass first because the sheet pass reads the simplified object map and
        /// bounding boxes that pass fills. On a non-success result every data-save step is skipped,
        /// but the finish notice is still sent and the result is returned unchanged; an exception
        /// from the 3D pass propagates.
        /// </summary>
        private Autodesk.Revit.UI.Result GenereateExportData(string projectId, List<ElementId> sheetIds, List<string> disciplines, int dbAccessMode)
        {
            Document doc = WelvoDorSystem.Instance.GetDocument();
            exportDialog.SetStartBimDataAnd3DModelProcessing();
            Autodesk.Revit.UI.Result resultTransaction = GenerateThreeDAndBIMData(doc, disciplines);
            if (resultTransaction == Result.Succeeded)
            {
                exportDialog.SetFinishBIMDataAnd3DModelProcessing();
                // Returns at once when no sheets were selected, leaving the sheet lists and
                // matchings empty for the files written below.
                GenerateSheetsData(projectId, doc, sheetIds);
                exportDialog.SetSavingSheetsData();

                if (!pluginConfig.UseAsExternalPlugin)
                {
                    // The colour schema file uses the ModelId stored by SetUp, which SetUp took
                    // from the modelId field, so both hold the same value.
                    DefaultColorPropertySchemaGenerator defaultColorPropertyGenerator = new DefaultColorPropertySchemaGenerator();
                    defaultColorPropertyGenerator.GeneratePropertyColorSchemaFile(projectId, WelvoDorSystem.Instance.ModelId);
                }

                //DATA SAVE
                WelvoDorSystem.Instance.GenerateMatchingJsonFile(matchings);
                WelvoDorSystem.Instance.GenerateModelJsonFile();

                // A new, empty Drawing list is passed in the Drawing position.
                WelvoDorSystem.Instance.GenerateModelDataFiles(sheetPdfs, sheetDrawings, projections, shapeImages, new List<Drawing>(), threeDData, drawingViews, connections);

                HashSet<string> bimObjectsOnProjectionIdsList = new HashSet<string>();
                // Collects the distinct ids of every object placed on any projection, level-based
                // or sheet-based; for example, projections with ids {a, b} and {b, c} give the set
                // {a, b, c}.
                bimOjectsToProjectionList.ForEach(projection => { bimObjectsOnProjectionIdsList.UnionWith(projection.ObjectIds); });

                // Keeps only the simplified objects whose key is in that set: with keys a, b, c
                // and d and the set above, d is dropped, so objects on no projection are left out
                // of the projection JSON.
                var listOfBimObjectsOnProjectionIdsSimplified = bimObjectsSimplifiedMap.Where(item => bimObjectsOnProjectionIdsList.Contains(item.Key)).ToDictionary(item => item.Key, item => item.Value);

                WelvoDorSystem.Instance.GenerateBimObjectsToProjectionJsonFile(bimOjectsToProjectionList, listOfBimObjectsOnProjectionIdsSimplified);


                // Only an overwrite export writes this file, mapping each key of
                // bimObjectsSimplifiedMap to its ObjectId; it covers every translated object, not
                // just those on projections.
                if (dbAccessMode == DbAccessMode.OVERWRITE)
                {
                    //generate the map file of source ids to object ids
                    Dictionary<string, string> houdiniObjectsSourceIdsToIds = bimObjectsSimplifiedMap.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.ObjectId);
                    WelvoDorSystem.Instance.GenerateSourceIdsToObjectIdsMapJsonFile(houdiniObjectsSourceIdsToIds);
                }
            }
            // Sent on every return path, including a failed translation.
            exportDialog.SetFinishSheetProcessing();

            return resultTransaction;
        }

        /// <summary>
        /// Opens a transaction around the translation and rolls it back on every path, success
        /// included, so nothing the translation changes stays in the Revit document. Returns
        /// Cancelled when TranslateDocument reports 0, Failed when no GLB file appears, and
        /// Succeeded otherwise; any exception is logged, cleaned up, shown and rethrown.
        /// </summary>
        private Autodesk.Revit.UI.Result GenerateThreeDAndBIMData(Document doc, List<string> disciplines)
        {

            Autodesk.Revit.DB.Transaction trans = null;
            try
            {

                exportDialog.SetStartProcessBIMData();
                trans = new Autodesk.Revit.DB.Transaction(doc);
                trans.Start("rvt2gltf");

                // The IFC type mapping file is read from a Config folder beside the executing
                // assembly, so it has to be deployed next to the plugin DLL.
                IfcTypeMapper ifcTypeMapper = new IfcTypeMapper(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Config\\exportlayers-ifc-IAI.txt"));
                // Each discipline name maps to the element categories the translator is given for
                // it.
                Dictionary<string, HashSet<string>> disciplinesAndCategories = GetDisciplinesAndCategories();
                RvtTranslator translator = new RvtTranslator(ifcTypeMapper, disciplinesAndCategories);
                translator.SetRvtDocument(doc);
                var gltfWriter = new Bim2glTFWrapper.Bim2glTF();
                gltfWriter.ClearData();
                translator.SetGltfWriter(ref gltfWriter);

                RvtTranslator_Json jsonWriter = new RvtTranslator_Json();
                translator.SetJsonWriter(ref jsonWriter);

                // With ModelId "abc", the output is "abc.glb" in OutputDir3D, and a null ModelId
                // falls back to "model.glb"; only the bare file name is stored in the GlbFile
                // record.
                string outputGlbFileName = (WelvoDorSystem.Instance.ModelId ?? "model") + ".glb";
                string outputGlbFile = WelvoDorSystem.Instance.OutputDir3D + "/" + outputGlbFileName;
                translator.SetGlbFileName(outputGlbFile);

                exportDialog.SetStartProcess3DModel();
                // A result of 0 from TranslateDocument is treated as cancellation; CleanUp runs
                // here and again in ProcessBIMData's finally block.
                if (translator.TranslateDocument() == 0)
                {
                    trans.RollBack();
                    exportDialog.SetProcess3DModelFailed();

                    this.CleanUp();
                    return Result.Cancelled;
                }

                exportDialog.SetStartSavingBIMData();
                translator.SaveGltfFile();
                // The file check is what detects a failed save, since SaveGltfFile returns nothing
                // that is used.
                if (!File.Exists(outputGlbFile))
                {
                    Logger.Instance.write("ERROR", "Fail in translation. output-glTF file does not exist");
                    trans.RollBack();
                    exportDialog.SetSaveBIMDataFailed();

                    return Result.Failed;
                }
                else
                {
                    Logger.Instance.write("INFO", "Success to generate glTF file :" + outputGlbFile);
                }

                // The GLB record gets a new random id on every export.
                GlbFile glbFile = new GlbFile(Guid.NewGuid().ToString(), outputGlbFileName);
                threeDData = new ThreeDData(glbFile);

                // The object JSON is written before the maps below are read from the translator.
                string outputJsonFile = WelvoDorSystem.Instance.GetBimObjectsFilePath();
                translator.SaveJsonFile(outputJsonFile);

                bimObjectsSimplifiedMap = translator.GetObjectsSimplifiedMap();
                bimObjects3DBoundingBoxMap = translator.GetObjects3DBoundingBoxMap();
                var levelsToDisciplinesToObjectIds = translator.GetLevelsToDisciplinesToObjectIds();

                // When the translator returns no level map, no level projections are built and
                // WelvoDorSystem.Levels keeps every generated level.
                if (levelsToDisciplinesToObjectIds != null && levelsToDisciplinesToObjectIds.Any())
                {
                    //projections filtering
                    List<Brirario.DomainModels.Model.Level> levelsWithoutProjections = new List<Brirario.DomainModels.Model.Level>();
                    foreach (var level in WelvoDorSystem.Instance.Levels)
                    {
                        // Looks up the level's disciplines by level name, taking the first
                        // matching entry; a level with no entry counts as having no projection.
                        var disciplinesToObjectIds = levelsToDisciplinesToObjectIds.Where(w => w.Key == level.Name).Select(s => s.Value).FirstOrDefault();
                        if (disciplinesToObjectIds != null && disciplinesToObjectIds.Any())
                        {
                            bool isProjectionCreated = false;
                            // Only the disciplines chosen for this export are tried, in the given
                            // order, even if the translator found objects for others.
                            foreach (var discipline in disciplines)
                            {
                                var objectIds = disciplinesToObjectIds.Where(w => w.Key == discipline).Select(s => s.Value).FirstOrDefault();
                                if (objectIds != null && objectIds.Any())
                                {
                                    // Pumps pending Windows Forms messages so the dialog stays
                                    // responsive during long loops; the same call appears in the
                                    // other loops and upload steps.
                                    Application.DoEvents();
                                    string pId = Guid.NewGuid().ToString(); ;//we don't need a houdini id here;
                                    string pImgPdfId = Guid.NewGuid().ToString(); ;
                                    string pImgAiId = Guid.NewGuid().ToString(); ;
                                    string sId = Guid.NewGuid().ToString(); ;

                                    // Example: discipline "Arch", level "L1" and default zone "Z"
                                    // give the title "Arch_L1_Z" before escaping. The projection
                                    // files are "Projection_Image_Arch_L1_Z" plus the SVG, PNG or
                                    // PDF extension, and the shape file is "Shape_Image_Arch_L1_Z"
                                    // plus the PNG extension.
                                    string title = EscapeCharsUtil.GetFilenameEscaped(discipline + "_" + level.Name + "_" + WelvoDorSystem.Instance.DefaultZoneName);
                                    string projectionImageTitle = "Projection_Image_" + title;
                                    string projectionSvgFileName = projectionImageTitle + Constants.SVG_EXTENSION;
                                    string projectionImagePngFileName = projectionImageTitle + Constants.PNG_EXTENSION;
                                    string projectionImagePdfFileName = projectionImageTitle + Constants.PDF_EXTENSION;
                                    string shapeImageFileName = "Shape_Image_" + title + Constants.PNG_EXTENSION;

                                    // Level projections are always floor plans with an empty view
                                    // box list and the default zone; the shape image refers back
                                    // to the projection through its id.
                                    var projection = new ProjectionImage(pId, projectionSvgFileName, discipline, level.Name, new List<double>(), null, pImgPdfId, projectionImagePdfFileName, pImgAiId, projectionImagePngFileName, WelvoDorSystem.Instance.DefaultZoneName, ProjectionType.FloorPlan);
                                    var shape = new ShapeImage(sId, shapeImageFileName, discipline, level.Name, new List<double>(), projection.Id, null, WelvoDorSystem.Instance.DefaultZoneName);

                                    projections.Add(projection);
                                    shapeImages.Add(shape);
                                    // The false flag marks this entry as level-based; sheet
                                    // projections use true.
                                    bimOjectsToProjectionList.Add(new BimObjectsToProjection(WelvoDorSystem.Instance.ProjectId, WelvoDorSystem.Instance.ModelId, projection.Id, projection.Name, objectIds, false));
                                    isProjectionCreated = true;
                                }
                            }

                            if (!isProjectionCreated)
                            {
                                // Levels that got no projection, whether here or because the
                                // translator has no entry for them, are removed from
                                // WelvoDorSystem.Levels after the loop, so later steps see only
                                // levels with projections.
                                levelsWithoutProjections.Add(level);
                            }
                        }
                        else
                        {
                            levelsWithoutProjections.Add(level);
                        }
                    }

                    //Remove level where no proejctions was created
                    WelvoDorSystem.Instance.Levels.RemoveAll(x => levelsWithoutProjections.Contains(x));
                }

                // The success path also rolls back; the export files are already on disk, so only
                // document changes are discarded.
                trans.RollBack();
            }
            catch (Exception e)
            {
                // The transaction may be null or not started if its constructor or Start threw.
                if (trans != null && trans.HasStarted())
                {
                    trans.RollBack();
                }
                Logger.Instance.write("ERROR", "Fail to process Revit Data");
                Logger.Instance.write("ERROR", e.Message.ToString());
                // CleanUp runs here as well as at the end of ProcessBIMData.
                this.CleanUp();
                exportDialog.ShowErrorMessage("Export failed!");
                // Rethrows so that ProcessBIMData's finally block still runs and the caller sees
                // the original exception.
                throw;
            }

            return Result.Succeeded;
        }

        /// <summary>
        /// Builds a category set for every BimDisciplines name, not only the selected ones. When
        /// building outlines are shown, their categories are added to every discipline's set;
        /// otherwise the empty list adds nothing. Example: a discipline with categories {Walls} and
        /// outline categories {Roofs} gets {Walls, Roofs}.
        /// </summary>
        private Dictionary<string, HashSet<string>> GetDisciplinesAndCategories()
        {
            Dictionary<string, HashSet<string>> disciplinesAndCategories = new Dictionary<string, HashSet<string>>();

            List<string> buildingOutlinesElementCategories = new List<string>();
            if (pluginConfig.ShowBuildingOutlines)
            {
                buildingOutlinesElementCategories = pluginConfig.BuildingOutlinesCategories;
            }

            string[] disciplinesNames = Enum.GetNames(typeof(BimDisciplines));
            foreach (var name in disciplinesNames)
            {
                var elementCategories = new HashSet<string>(pluginConfig.GetElementCategoriesByDiscipline(name));
                elementCategories.UnionWith(buildingOutlinesElementCategories);
                disciplinesAndCategories.Add(name, elementCategories);
            }

            return disciplinesAndCategories;
        }

        /// <summary>
        /// Must run after the 3D pass, since the metadata collector reads the simplified object and
        /// bounding box maps. Sheets are printed and exported to images in OutputDirSheets, and
        /// then each gets a PDF and a drawing record. Sheets whose type maps to a projection type
        /// also get a projection, a shape, an optional matching and an object list.
        /// </summary>
        private void GenerateSheetsData(string projectId, Document doc, List<ElementId> sheetIds)
        {
            if (sheetIds.Count == 0)
            {
                return;
            }
            exportDialog.SetStartSheetsProcessing();

            exportDialog.SetCollectingSheetsMetadata();
            // This local list shadows the sheets field; from here on, sheets means the collected
            // metadata.
            List<SheetMetadata> sheets = SheetsMetadataCollector.GetSheetsMetadata(doc, sheetIds, bimObjectsSimplifiedMap, bimObjects3DBoundingBoxMap);

            //Print and Export Images
            exportDialog.SetProcessingSheets();
            SheetsPrintManager printManager = new SheetsPrintManager();
            printManager.PrintSheets(doc, sheets, WelvoDorSystem.Instance.OutputDirSheets);

            SheetsImageExporter sheetsImageExporter = new SheetsImageExporter();
            sheetsImageExporter.ExportSheetsToImages(doc, sheets, WelvoDorSystem.Instance.OutputDirSheets);

            foreach (var sheet in sheets)
            {
                Application.DoEvents();
                // The PDF record is built first because the drawing stores its id and name as its
                // source.
                SheetPdf sheetPdf = BuildSheetPdf(sheet);
                sheetPdfs.Add(sheetPdf);

                SheetDrawing sheetDrawing = BuildSheetDrawing(sheet, sheetPdf.Id, sheetPdf.Name);

                sheetDrawings.Add(sheetDrawing);

                // Sheet types that map to ProjectionType.Invalid get only a PDF and a drawing.
                ProjectionType projectionType = BimSheetHelper.GetProjectionTypeBySheetType(sheet.SheetType);
                if (projectionType != ProjectionType.Invalid)
                {
                    Matching2Dto3D matching2Dto3D = sheet.Matching2Dto3D;
                    // Only floor plans carry the default zone name; other projection types get a
                    // null floor.
                    string floor = projectionType == ProjectionType.FloorPlan ? WelvoDorSystem.Instance.DefaultZoneName : null;
                    string title = EscapeCharsUtil.GetFilenameEscaped(sheet.SheetTitle);
                    // Unlike level projections, the id, file names and view box come from the
                    // sheet's 2D-to-3D matching, and the title is the escaped sheet title.
                    var projection = new ProjectionImage(matching2Dto3D.ProjectionId, matching2Dto3D.ProjectionImageFileName, sheet.Discipline, sheet.LevelName, matching2Dto3D.ProjectionSvgViewBox, title, null, null, Guid.NewGuid().ToString(), matching2Dto3D.ProjectionImageRasterFileName, floor, projectionType);
                    var shape = new ShapeImage(Guid.NewGuid().ToString(), matching2Dto3D.ShapeImageFileName, sheet.Discipline, sheet.LevelName, matching2Dto3D.ProjectionSvgViewBox, projection.Id, sheet.SheetTitle, floor);

                    projections.Add(projection);
                    shapeImages.Add(shape);

                    //Matching generation
                    RevitSheet revitSheet = null;
                    // No matching is made when revitSheets was never loaded.
                    if (revitSheets != null)
                    {
                        Matching matching = new Matching(projection.Id, projection.Name, sheetDrawing.Id, sheetDrawing.Name, matching2Dto3D.Transformation, matching2Dto3D.InverseTransformation, 0.9F, false, true);
                        // A server sheet matches when its title equals the drawing's sheet title
                        // and its model id equals the current ModelId; Find returns the first such
                        // sheet.
                        Predicate<RevitSheet> findSheet = (RevitSheet candidate) => { return candidate.Title.Equals(sheetDrawing.SheetTitle) && candidate.ModelId.Equals(WelvoDorSystem.Instance.ModelId); };
                        revitSheet = revitSheets.Find(findSheet);
                        if (revitSheet != null)
                        {
                            // With a match, the server's projection and drawing ids replace the
                            // new local ids in the matching; without one, the local ids stay.
                            matching.ProjectionId = revitSheet.ProjectionId;
                            matching.DrawingId = revitSheet.Id;
                        }
                        matchings.Add(matching);
                    }

                    //BIM objects assignment to Projection
                    List<string> objectIds = SheetProjectionGenerator.GetObjectIdsForProjectionMap().TryGetValue(projection.Id, out List<string> ids) ? ids : new List<string>();

                    // Object ids come from SheetProjectionGenerator's map, keyed by the local
                    // projection id, with an empty list when the projection has no entry; the true
                    // flag marks the entry as sheet-based.
                    BimObjectsToProjection objectsToProjection = new BimObjectsToProjection(projectId, WelvoDorSystem.Instance.ModelId, projection.Id, projection.Name, objectIds, true);

                    if (revitSheet != null)
                    {
                        // When a server sheet matched, the object list uses the server projection
                        // id, in line with the matching above.
                        objectsToProjection.ProjectionId = revitSheet.ProjectionId;
                    }

                    bimOjectsToProjectionList.Add(objectsToProjection);
                }
            }

            // Runs after the loop because it looks up drawing records by sheet number in
            // sheetDrawings.
            GetCalloutlinesAndLevelSymbolFromSheetDrawingViews(doc, sheets);
        }

        /// <summary>
        /// Example: sheet number "A101" and name "Plan" give the name "A101 - Plan" and, as file
        /// name, "A101 - Plan" plus the PDF extension, escaped as a whole; the display name is not
        /// escaped. Each call makes a new random id.
        /// </summary>
        private SheetPdf BuildSheetPdf(SheetMetadata sheetMetadata)
        {
            string sheetId = Guid.NewGuid().ToString();
            string zoneName = sheetMetadata.SheetType == SheetType.FloorPlan ? WelvoDorSystem.Instance.DefaultZoneName: null;
            //PDF
            string pdfName = sheetMetadata.SheetNumber + " - " + sheetMetadata.SheetName;
            string pdfFileName = pdfName + Constants.PDF_EXTENSION;
            SheetPdf sheetPdf = new SheetPdf(sheetId, EscapeCharsUtil.GetFilenameEscaped(pdfFileName), sheetMetadata.SheetType, sheetMetadata.SheetName, sheetMetadata.SheetNumber, pdfName, sheetMetadata.Discipline, sheetMetadata.LevelName, zoneName);
            return sheetPdf;
        }
        /// <summary>
        /// Uses the same "number - name" title as BuildSheetPdf, escaped for the PNG raster and SVG
        /// vector file names. The source PDF id and name fill two position pairs of the
        /// constructor, and the trailing values are left null.
        /// </summary>
        private SheetDrawing BuildSheetDrawing(SheetMetadata sheetMetadata, string sourcePdfId, string sourcePdfName)
        {
            string id = Guid.NewGuid().ToString();
            string zoneName = sheetMetadata.SheetType == SheetType.FloorPlan ? WelvoDorSystem.Instance.DefaultZoneName : null;
            string pdfName = sheetMetadata.SheetNumber + " - " + sheetMetadata.SheetName;
            string rasterFileFileId = Guid.NewGuid().ToString();
            string rasterFileFileName = EscapeCharsUtil.GetFilenameEscaped(pdfName) + Constants.PNG_EXTENSION;
            string vectorFileName = EscapeCharsUtil.GetFilenameEscaped(pdfName) + Constants.SVG_EXTENSION;
            //Drawing
            SheetDrawing drawing = new SheetDrawing(id, vectorFileName, sheetMetadata.SheetType, sheetMetadata.SheetName, sheetMetadata.SheetNumber, pdfName, sheetMetadata.LevelName, sheetMetadata.Discipline, sourcePdfId, sourcePdfName, sourcePdfId, sourcePdfName, rasterFileFileId, rasterFileFileName, zoneName, null, null, null, null, null, null, null, null);

            return drawing;
        }

        /// <summary>
        /// Section and elevation sheets get a level symbols file, while floor plan, section and
        /// elevation sheets get a callouts file. Each drawing record is found by sheet number, so
        /// sheetDrawings must already hold one for each of these sheets.
        /// </summary>
        private void GetCalloutlinesAndLevelSymbolFromSheetDrawingViews(Document doc, List<SheetMetadata> sheets)
        {
            foreach (var sheet in sheets)
            {
                if (sheet.SheetType == SheetType.Section || sheet.SheetType == SheetType.Elevation)
                {
                    Application.DoEvents();
                    SheetDrawing sourceSheetDrawing = sheetDrawings.Find(sheetDrawing => (sheetDrawing.SheetNumber.Equals(sheet.SheetNumber)));
                    LevelSymbolsExporter levelSymbolsExporter = new LevelSymbolsExporter(doc, sheet.ViewSheet);
                    levelSymbolsExporter.GenerateLevelSymbolsFile(sourceSheetDrawing.Id);
                }

                if (sheet.SheetType == SheetType.FloorPlan || sheet.SheetType == SheetType.Section || sheet.SheetType == SheetType.Elevation)
                {
                    Application.DoEvents();
                    SheetDrawing sourceSheetDrawing = sheetDrawings.Find(sheetDrawing => (sheetDrawing.SheetNumber.Equals(sheet.SheetNumber)));
                    CalloutLinesExporter calloutLinesExporter = new CalloutLinesExporter(doc, sheet.ViewSheet);
                    // The callouts file id and name are set only when a callouts file was
                    // produced; a drawing titled "A101 - Plan" gets its escaped title followed by
                    // "-callouts.csv".
                    if (calloutLinesExporter.GenerateCalloutsFile())
                    {
                        sourceSheetDrawing.SourcePagePdfCalloutsFileId = Guid.NewGuid().ToString();
                        sourceSheetDrawing.SourcePagePdfCalloutsFileName = EscapeCharsUtil.GetFilenameEscaped(sourceSheetDrawing.SheetTitle) + "-callouts.csv";
                    }
                }
            }
        }

        /// <summary>
        /// For each floor-plan sheet, pairs the section and elevation elements on it with the sheet
        /// they point to, found by that sheet's number and name. A connection is kept only when the
        /// destination drawing and view sheet exist, the element's detail number equals the source
        /// sheet number, drawingViews holds views for the destination drawing, and the helper
        /// returns a connection.
        /// </summary>
        private void GenerateSheetDrawingConnections(Document doc, List<SheetMetadata> sheets)
        {
            foreach (var sheet in sheets)
            {
                if (sheet.SheetType == SheetType.FloorPlan)
                {
                    BimSheetHelper bimSheetHelper = new BimSheetHelper(doc, sheet.ViewSheet);
                    List<Element> connectionElements = bimSheetHelper.GetSectionAndElevationElements();

                    SheetDrawing sourceSheetDrawing = sheetDrawings.Find(sheetDrawing => (sheetDrawing.SheetNumber.Equals(sheet.SheetNumber)));

                    ViewSheet sourceViewSheet = sheet.ViewSheet;
                    foreach (var connectionElement in connectionElements)
                    {
                        // A missing parameter yields an empty string instead of null.
                        string destinationSheetName = connectionElement.get_Parameter(BuiltInParameter.SHEET_NAME) != null ? connectionElement.get_Parameter(BuiltInParameter.SHEET_NAME).AsString() : "";
                        string destinationSheetNumber = connectionElement.get_Parameter(BuiltInParameter.SHEET_NUMBER) != null ? connectionElement.get_Parameter(BuiltInParameter.SHEET_NUMBER).AsString() : "";
                        string referenceSheetNumber = connectionElement.get_Parameter(BuiltInParameter.VIEWPORT_DETAIL_NUMBER) != null ? connectionElement.get_Parameter(BuiltInParameter.VIEWPORT_DETAIL_NUMBER).AsString() : "";


                        SheetDrawing destinationSheetDrawing = sheetDrawings.Find(sheetDrawing => (sheetDrawing.SheetNumber.Equals(destinationSheetNumber)));
                        SheetMetadata destSheetMetadata = sheets.Find(sh => (sh.SheetNumber.Equals(destinationSheetNumber) && sh.SheetName.Equals(destinationSheetName)));
                        ViewSheet destinationViewSheet = destSheetMetadata != null ? destSheetMetadata.ViewSheet : null;

                        if (destinationSheetDrawing != null && destinationViewSheet != null && sourceSheetDrawing.SheetNumber.Equals(referenceSheetNumber))
                        {
                            // The destination projection id comes from a matching whose drawing
                            // name is the destination drawing's name and whose projection name is
                            // that name prefixed with "Projection_Image_"; with no such matching
                            // it is null.
                            Matching destinationSheetMatching = matchings.Find(match => (match.DrawingName.Equals(destinationSheetDrawing.Name) && match.ProjectionName.Equals("Projection_Image_" + destinationSheetDrawing.Name)));
                            string detinationProjectionId = destinationSheetMatching != null ? destinationSheetMatching.ProjectionId : null;
                            SheetDrawingConnectionHelper sheetDrawingConnectionHelper = new SheetDrawingConnectionHelper(doc, connectionElement, sourceSheetDrawing, destinationSheetDrawing, sourceViewSheet, destinationViewSheet, detinationProjectionId);
                            List<DrawingView> connectionDrawingViews = drawingViews.FindAll(dv => (dv.SheetDrawingId.Equals(destinationSheetDrawing.Id))).ToList();
                            if (connectionDrawingViews.Count > 0)
                            {
                                SheetDrawingConnection connection = sheetDrawingConnectionHelper.GetSheetDrawingConnection(connectionDrawingViews);
                                if (connection != null)
                                {
                                    RevitSheet sheetSource = revitSheets.Find(revitSheet => (revitSheet.Title.Equals(sourceSheetDrawing.SheetTitle) && revitSheet.ModelId.Equals(WelvoDorSystem.Instance.ModelId)));
                                    RevitSheet sheetDestination = revitSheets.Find(revitSheet => (revitSheet.Title.Equals(destinationSheetDrawing.SheetTitle) && revitSheet.ModelId.Equals(WelvoDorSystem.Instance.ModelId)));

                                    // Server ids replace the local source and destination ids when
                                    // a server sheet has the same title and model id.
                                    if (sheetSource != null)
                                    {
                                        connection.SheetDrawingSourceId = sheetSource.Id;
                                    }


                                    if (sheetDestination != null)
                                    {
                                        connection.SheetDrawingDestinationId = sheetDestination.Id;
                                        connection.ProjectionId = sheetDestination.ProjectionId;
                                    }

                                    connections.Add(connection);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects drawing views for every sheet that has a drawing record, using the building
        /// floors keyed by level name. The views point to the server sheet id when a server sheet
        /// has the same title and model id, and otherwise to the local drawing id.
        /// </summary>
        private void GenerateDrawingViews(Document doc, List<SheetMetadata> sheets, string projectId)
        {
            var buildingFloors = WelvoDorSystem.Instance.GetBuildingFloorsByLevelNames();
            DrawingViewHelper drawingViewHelper = new DrawingViewHelper(doc, projectId, buildingFloors);

            foreach (var sheet in sheets)
            {
                var sheetDrawing = sheetDrawings.Find(sdr => (sdr.SheetNumber.Equals(sheet.SheetNumber)));
                if (sheetDrawing != null)
                {
                    string sheetDrawingId = sheetDrawing.Id;
                    RevitSheet revitsheet = revitSheets.Find(s => (s.Title.Equals(sheet.SheetTitle) && s.ModelId.Equals(WelvoDorSystem.Instance.ModelId)));
                    if (revitsheet != null)
                    {
                        sheetDrawingId = revitsheet.Id;
                    }


                    var drawingViews = drawingViewHelper.GetDrawingViewsForSheet(sheet, sheetDrawingId, sheetDrawing.LevelName);

                    // The local drawingViews variable shadows the field, hence the explicit this.
                    this.drawingViews.AddRange(drawingViews);
                }
            }
        }


        /// <summary>
        /// Deleting leftover plugin files first keeps files from an earlier run out of this
        /// export's output. The project, model, model file name and levels are stored in the
        /// singleton before the output directories are created, and the later steps read all of
        /// them from there.
        /// </summary>
        private void SetUp(string projectId, string projectName, string modelId, string modelName, List<string> disciplines, bool hasSheets, bool hasSheetsToBeConnected)
        {
            //Delete plugin files. In case they were not properly deleted during last export
            WelvoDorSystem.Instance.DeletePluginFiles();

            //project - model
            WelvoDorSystem.Instance.ProjectId = projectId;
            WelvoDorSystem.Instance.ProjectName = projectName;
            WelvoDorSystem.Instance.ModelId = modelId;
            WelvoDorSystem.Instance.ModelName = modelName;
            WelvoDorSystem.Instance.Disciplines = disciplines;

            //bim model
            WelvoDorSystem.Instance.ModelFileName = WelvoDorSystem.Instance.GetRevitModelName();

            //levels
            WelvoDorSystem.Instance.Levels = WelvoDorSystem.Instance.GenerateLevels();

            //Directories
            WelvoDorSystem.Instance.CreatePluginOutputDirs(hasSheets, hasSheetsToBeConnected);
        }

        /// <summary>
        /// Zips PluginOutputDir to "&lt;ModelName&gt;.zip" in the temp folder, hashes it with MD5
        /// and posts it with the metadata below and the user's access token. An expired session
        /// triggers one login dialog and one retry; any other failure, on the first attempt or the
        /// retry, goes to ReportUploadFailure.
        /// </summary>
        private void HandleStandardUpload(string projectId, int dbAccessMode, bool hasSheets)
        {
            string pluginOutputDirectory = WelvoDorSystem.Instance.PluginOutputDir;

            // Zip the directory to a file
            string tmpDir = Path.GetTempPath();
            string zipFileName = WelvoDorSystem.Instance.ModelName + ".zip";
            // Example: ModelName "Tower" gives "Tower.zip" in the temp path, so every export with
            // that model name writes to the same path.
            string zipOutputFile = tmpDir + "/" + zipFileName;
            Application.DoEvents();

            ArchiveUtil.GenerateArchive(pluginOutputDirectory, zipOutputFile);

            //Calculate MD5 hash
            string fileHash = FileUploadUtil.CalculateMD5(zipOutputFile);

            string url = pluginConfig.UploadURL;
            Application.DoEvents();
            byte[] filedata = File.ReadAllBytes(zipOutputFile);
            Dictionary<string, string> additionalPayload = new Dictionary<string, string>();
            additionalPayload.Add("fileHash", fileHash);
            additionalPayload.Add("projectId", projectId);
            additionalPayload.Add("projectName", WelvoDorSystem.Instance.ProjectName);
            additionalPayload.Add("modelId", WelvoDorSystem.Instance.ModelId);
            additionalPayload.Add("modelName", WelvoDorSystem.Instance.ModelName);
            additionalPayload.Add("modelFileName", WelvoDorSystem.Instance.ModelFileName);
            additionalPayload.Add("dbAccessMode", dbAccessMode.ToString());
            // The "d" format sends the enum's numeric value as text rather than its name;
            // hasSheets is sent as "True" or "False".
            additionalPayload.Add("exportType", ExportType.REVIT.ToString("d"));
            additionalPayload.Add("areSheetsExported", hasSheets.ToString());

            try
            {
                Authentication.AuthenticationInfo authInfo = authenticationUtil.GetAuthInfo();
                // The token is fetched inside the try, so an UnauthorizedAccessException from
                // either GetAuthInfo or the upload starts the login path.
                FileUploadUtil.Upload(url, additionalPayload, "file", zipFileName, filedata, authInfo.AccessToken);
            }
            catch (UnauthorizedAccessException)
            {
                MessageBox.Show("Your session has expired. Please, login again.");

                Controls.Login loginForm = new Controls.Login(pluginConfig);
                // ShowDialog blocks until the login form closes, and the retry then fetches the
                // token again.
                loginForm.ShowDialog();

                try
                {
                    Authentication.AuthenticationInfo authInfo = authenticationUtil.GetAuthInfo();
                    FileUploadUtil.Upload(url, additionalPayload, "file", zipFileName, filedata, authInfo.AccessToken);
                }
                catch (Exception retryEx) when (!(retryEx is UnauthorizedAccessException))
                {
                    // The filter lets an UnauthorizedAccessException from the retry pass on to
                    // ProcessBIMData, which clears the session.
                    ReportUploadFailure(retryEx);
                }
            }
            catch (Exception ex)
            {
                ReportUploadFailure(ex);
                // The console output comes on top of the log entries written by
                // ReportUploadFailure.
                Console.WriteLine(ex.Message);
                Console.WriteLine(ex.StackTrace);
            }
            Application.DoEvents();
        }

        /// <summary>
        /// Names the zip "&lt;new guid&gt;_&lt;today as yyyyMMdd&gt;_&lt;ModelFileName&gt;.zip", so
        /// each export gets a distinct temp file, and posts it to the orchestrator URL without an
        /// access token; failures are reported the same way as for standard uploads.
        /// </summary>
        private void HandleExternalUpload()
        {
            string pluginOutputDirectory = WelvoDorSystem.Instance.PluginOutputDir;

            // Zip the directory to a file
            string tmpDir = Path.GetTempPath();
            string zipFileId = Guid.NewGuid().ToString();
            string today = DateTime.Today.ToString("yyyyMMdd");
            string zipFileName = zipFileId + "_" + today + "_" + WelvoDorSystem.Instance.ModelFileName + ".zip";
            string zipOutputFile = tmpDir + "/" + zipFileName;
            ArchiveUtil.GenerateArchive(pluginOutputDirectory, zipOutputFile);

            string url = pluginConfig.OrchestratorUploadURL;

            byte[] filedata = File.ReadAllBytes(zipOutputFile);
            try
            {
                // Static method
                FileUploadUtil.UploadToOrchestrator(url, "file", zipFileName, filedata);
            }
            catch (Exception ex)
            {
                ReportUploadFailure(ex);
                Console.WriteLine(ex.Message);
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Shows and logs a failed zip upload and marks the upload step as failed, so
        /// ProcessBIMData gives no finish notice.
        /// </summary>
        private void ReportUploadFailure(Exception ex)
        {
            MessageBox.Show("An error occured during zip upload.\nDetails: " + ex.Message);
            exportDialog.SetUpdateDrawing2BIMFailed();
            uploadFailed = true;
            Logger.Instance.write("ERROR", ex.Message);
            Logger.Instance.write("ERROR", ex.StackTrace);
        }

        /// <summary>
        /// Uses the same guid, date and model file name pattern as the external upload, but writes
        /// the zip straight into outputDir and shows a done message; errors are not caught here.
        /// </summary>
        private void SaveToLocalDirectory(string outputDir)
        {
            string pluginOutputDirectory = WelvoDorSystem.Instance.PluginOutputDir;

            // Zip the directory to a file      
            string zipFileId = Guid.NewGuid().ToString();
            string today = DateTime.Today.ToString("yyyyMMdd");
            string zipFileName = zipFileId + "_" + today + "_" + WelvoDorSystem.Instance.ModelFileName + ".zip";
            // outputDir is joined with "/" and is not checked for existence in this method.
            string zipOutputFile = outputDir + "/" + zipFileName;
            ArchiveUtil.GenerateArchive(pluginOutputDirectory, zipOutputFile);

            MessageBox.Show("Done");
        }

        /// <summary>
        /// Can run more than once per export: a cancelled translation and a caught exception call
        /// it before ProcessBIMData's finally block does. It deletes the plugin output and removes
        /// the paper sizes named in SheetPaperSizeNames.
        /// </summary>
        private void CleanUp()
        {
            //Delete plugin directories            
            WelvoDorSystem.Instance.DeletePluginFiles();

            //Delete sheet paper sizes
            SheetsPrintManager.DeleteSheetPaperSizes(WelvoDorSystem.Instance.SheetPaperSizeNames);
        }

        /// <summary>
        /// Called when the session expires again during a standard upload.
        /// </summary>
        private void handleSessionExpiredOnUploadAttempt()
        {
            authenticationUtil.ClearSession();
        }

        public void Retry()
        {
        }

        public void Cancel()
        {
        }
    }
}
