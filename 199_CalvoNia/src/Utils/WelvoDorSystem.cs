using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Autodesk.Revit.DB;
using Brirario.DomainModels.Bim.Colorize;
using Brirario.DomainModels.Matcing;
using Brirario.DomainModels.Model;
using CalvoNia.Config;
using Newtonsoft.Json;
using Level = Autodesk.Revit.DB.Level;

namespace CalvoNia.Utils
{
    /// <summary>
    /// The add-in's shared state for one export: the open model and the Revit application it
    /// runs in, the project and model it is published to, and the folder the output is written to.
    /// </summary>
    public class WelvoDorSystem
    {
        private static WelvoDorSystem instance;

        private Document document;
        private Autodesk.Revit.ApplicationServices.Application application;

        private WelvoDorSystem()
        {
            PluginOutputDir = Path.Combine(Path.GetTempPath(), "PridarioForRevit");
        }

        public static WelvoDorSystem Instance
        {
            get
            {
                if (instance == null)
                    instance = new WelvoDorSystem();
                return instance;
            }
        }

        /// <summary>
        /// The add-in's settings (service addresses, sign-in, disciplines); read by Initialize.
        /// </summary>
        public PluginConfig Config { get; private set; }

        /// <summary>
        /// Reads the settings from Config\PluginConfig.json beside the add-in assembly; without
        /// that file the defaults of PluginConfig hold.
        /// </summary>
        public void Initialize()
        {
            string configFile = Path.Combine(Path.GetDirectoryName(typeof(WelvoDorSystem).Assembly.Location), "Config", "PluginConfig.json");
            Config = File.Exists(configFile) ? JsonConvert.DeserializeObject<PluginConfig>(File.ReadAllText(configFile)) : new PluginConfig();
        }

        public string ProjectId { get; set; }
        public string ModelId { get; set; }

        /// <summary>
        /// The folder the model data, sheets and images of one export are written to.
        /// </summary>
        public string PluginOutputDir { get; set; }

        public void SetDocument(ref Document document)
        {
            this.document = document;
        }

        public Document GetDocument()
        {
            return document;
        }

        /// <summary>
        /// True for a project model (.rvt), false for a family.
        /// </summary>
        public bool IsRevitFile()
        {
            return !document.IsFamilyDocument;
        }

        public string GetRevitFilePathandName()
        {
            return document.PathName;
        }

        public void SetRevitApplication(ref Autodesk.Revit.ApplicationServices.Application application)
        {
            this.application = application;
        }

        /// <summary>
        /// The version number of the running Revit ("2020", ...); empty before the application is set.
        /// </summary>
        public string GetRevitVersion()
        {
            return application != null ? application.VersionNumber : "";
        }

        /// <summary>
        /// The levels of the open model numbered as building floors: in order of elevation, the
        /// lowest level at or above elevation 0 is floor 0, the levels below it count down from -1.
        /// </summary>
        public Dictionary<string, int> GetBuildingFloorsByLevelNames()
        {
            List<Level> levels = new FilteredElementCollector(document)
                .OfClass(typeof(Level))
                .Cast<Level>()
                .OrderBy(level => level.Elevation)
                .ToList();

            int groundFloor = levels.FindIndex(level => level.Elevation >= 0);
            if (groundFloor < 0)
                groundFloor = levels.Count;

            Dictionary<string, int> floors = new Dictionary<string, int>();
            for (int i = 0; i < levels.Count; i++)
            {
                if (!floors.ContainsKey(levels[i].Name))
                    floors.Add(levels[i].Name, i - groundFloor);
            }
            return floors;
        }

        /// <summary>
        /// The element's IFC GUID form of its unique id: the unique id is the 36-character episode
        /// GUID, a dash and the element id in 8 hex digits; the element id is XORed into the last
        /// 8 hex digits of the episode GUID.
        /// </summary>
        public Guid GetGuidFromUniqueId(string uniqueId)
        {
            Guid episodeId = new Guid(uniqueId.Substring(0, 36));
            int elementId = int.Parse(uniqueId.Substring(37), System.Globalization.NumberStyles.AllowHexSpecifier);

            byte[] bytes = episodeId.ToByteArray();
            // The last 4 bytes of the array are the last 8 hex digits of the GUID, high byte first.
            bytes[12] ^= (byte)(elementId >> 24);
            bytes[13] ^= (byte)(elementId >> 16);
            bytes[14] ^= (byte)(elementId >> 8);
            bytes[15] ^= (byte)elementId;
            return new Guid(bytes);
        }

        public string ProjectName { get; set; }
        public string ModelName { get; set; }
        public List<string> Disciplines { get; set; }

        /// <summary>
        /// The name of the Revit model file, without folder and extension.
        /// </summary>
        public string ModelFileName { get; set; }

        /// <summary>
        /// The building levels of the export, lowest first, with elevations in millimetres.
        /// </summary>
        public List<Brirario.DomainModels.Model.Level> Levels { get; set; } = new List<Brirario.DomainModels.Model.Level>();

        /// <summary>
        /// The zone every floor-plan projection and sheet of the model belongs to.
        /// </summary>
        public string DefaultZoneName { get; set; } = "Default";

        /// <summary>
        /// The custom paper sizes made for printing the sheets, removed after the export.
        /// </summary>
        public List<string> SheetPaperSizeNames { get; } = new List<string>();

        public string OutputDir3D
        {
            get { return Path.Combine(PluginOutputDir, "3d"); }
        }

        public string OutputDirSheets
        {
            get { return Path.Combine(PluginOutputDir, "sheets"); }
        }

        public string OutputDirImages
        {
            get { return Path.Combine(PluginOutputDir, "images"); }
        }

        public Autodesk.Revit.ApplicationServices.Application GetApplication()
        {
            return application;
        }

        public string GetRevitModelName()
        {
            string path = document.PathName;
            return string.IsNullOrEmpty(path) ? document.Title : Path.GetFileNameWithoutExtension(path);
        }

        /// <summary>
        /// The model's levels, lowest first, with their elevations in millimetres.
        /// </summary>
        public List<Brirario.DomainModels.Model.Level> GenerateLevels()
        {
            return new FilteredElementCollector(document)
                .OfClass(typeof(Level))
                .Cast<Level>()
                .OrderBy(level => level.Elevation)
                .Select(level => new Brirario.DomainModels.Model.Level(level.Name, Util.ConvertFeetToMillimetres(level.Elevation)))
                .ToList();
        }

        /// <summary>
        /// Creates the output folder with its 3d folder, the sheets folder when sheets are exported
        /// and the images folder when sheets are connected to the model.
        /// </summary>
        public void CreatePluginOutputDirs(bool hasSheets, bool hasSheetsToBeConnected)
        {
            Directory.CreateDirectory(PluginOutputDir);
            Directory.CreateDirectory(OutputDir3D);
            if (hasSheets)
                Directory.CreateDirectory(OutputDirSheets);
            if (hasSheetsToBeConnected)
                Directory.CreateDirectory(OutputDirImages);
        }

        /// <summary>
        /// Deletes the output folder and everything in it.
        /// </summary>
        public void DeletePluginFiles()
        {
            if (Directory.Exists(PluginOutputDir))
                Directory.Delete(PluginOutputDir, true);
        }

        public string GetBimObjectsFilePath()
        {
            return Path.Combine(PluginOutputDir, "bimObjects.json");
        }

        public void GenerateMatchingJsonFile(List<Matching> matchings)
        {
            WriteJsonFile("matchings.json", new Matchings(matchings));
        }

        /// <summary>
        /// Writes model.json: the model's id, names, creation date, disciplines, its glb file (in
        /// shared coordinates, millimetres), levels and zone.
        /// </summary>
        public void GenerateModelJsonFile()
        {
            string creationDate = DateTime.UtcNow.ToString("o");
            ModelFile modelFile = new ModelFile { Name = (ModelId ?? "model") + ".glb", CreationDate = creationDate };
            ModelData modelData = new ModelData(ModelId, ModelName, ModelFileName, creationDate, Disciplines,
                new List<ModelFile> { modelFile }, new List<CoordinateSystem>(), Levels,
                new List<Zone> { new Zone(DefaultZoneName) }, ExportType.REVIT);
            WriteJsonFile("model.json", modelData);
        }

        public void GenerateModelDataFiles(List<SheetPdf> sheetPdfs, List<SheetDrawing> sheetDrawings, List<ProjectionImage> projections,
            List<ShapeImage> shapeImages, List<Drawing> drawings, ThreeDData threeDData, List<DrawingView> drawingViews,
            List<SheetDrawingConnection> connections)
        {
            WriteJsonFile("modelDataFiles.json", new ModelDataFiles(projections, shapeImages, drawings, sheetPdfs, sheetDrawings, threeDData, drawingViews, connections));
        }

        public void GenerateBimObjectsToProjectionJsonFile(List<BimObjectsToProjection> bimObjectsToProjection, Dictionary<string, BimObjectSimplified> objectsMap)
        {
            WriteJsonFile("bimObjectsToProjection.json", new BimObjectRepresentationsData(bimObjectsToProjection, objectsMap));
        }

        public void GenerateSourceIdsToObjectIdsMapJsonFile(Dictionary<string, string> sourceIdsToObjectIds)
        {
            WriteJsonFile("sourceIdsToObjectIds.json", sourceIdsToObjectIds);
        }

        private void WriteJsonFile(string fileName, object data)
        {
            File.WriteAllText(Path.Combine(PluginOutputDir, fileName), JsonConvert.SerializeObject(data));
        }

        /// <summary>
        /// The survey matrix from the model's internal coordinates to the shared coordinates of the
        /// active project location (turned by its angle about Z, then moved east-west, north-south
        /// and up), column-major, in feet.
        /// </summary>
        public void GetMatrixfromSharedPoint(ref List<float> matrix)
        {
            ProjectPosition position = document.ActiveProjectLocation.get_ProjectPosition(XYZ.Zero);
            float cos = (float)Math.Cos(position.Angle);
            float sin = (float)Math.Sin(position.Angle);
            matrix.Clear();
            matrix.AddRange(new float[]
            {
                cos, sin, 0, 0,
                -sin, cos, 0, 0,
                0, 0, 1, 0,
                (float)position.EastWest, (float)position.NorthSouth, (float)position.Elevation, 1
            });
        }

        /// <summary>
        /// The 3D view the model is exported through: the active view when the option to use the
        /// selected 3D view is on and it is a 3D view, otherwise the first 3D view that is no
        /// template; null when the model has none.
        /// </summary>
        public View3D GetCurrentView3d()
        {
            if (BBOptionManager.Instance.GetUseSelected3DViewOption() && document.ActiveView is View3D)
                return (View3D)document.ActiveView;
            return new FilteredElementCollector(document)
                .OfClass(typeof(View3D))
                .Cast<View3D>()
                .FirstOrDefault(view => !view.IsTemplate);
        }

        private ViewDetailLevel levelOfDetail = ViewDetailLevel.Undefined;

        /// <summary>
        /// Sets the detail the next category is exported with: the detail level of the export's 3D
        /// view (medium without one); a category without an IFC type or without elements is not
        /// exported (Undefined).
        /// </summary>
        public void SetLevelOfDetail(ref BuiltInCategory category, string ifcType, int elementCount)
        {
            if (ifcType == null || elementCount == 0)
            {
                levelOfDetail = ViewDetailLevel.Undefined;
                return;
            }
            View3D view3d = GetCurrentView3d();
            levelOfDetail = view3d != null ? view3d.DetailLevel : ViewDetailLevel.Medium;
        }

        public ViewDetailLevel GetLevelOfDetail()
        {
            return levelOfDetail;
        }

        /// <summary>
        /// Whether parameters of kinds the export does not convert are written to the log; off.
        /// </summary>
        public bool PrintUnProcessedProperty()
        {
            return false;
        }
    }
}
