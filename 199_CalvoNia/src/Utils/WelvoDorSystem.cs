using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Autodesk.Revit.DB;
using CalvoNia.Config;
using Newtonsoft.Json;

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
    }
}
