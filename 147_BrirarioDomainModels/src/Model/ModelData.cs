/*
 * Collects a model's identity, creation date text, disciplines, files, coordinate systems, levels
 * and zones. Its export type is kept as an enum value rather than a name string.
 */
using System.Collections.Generic;

namespace Brirario.DomainModels.Model
{
    public class ModelData
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string FileName { get; set; }
        public string CreationDate { get; set; }
        public List<string> Disciplines { get; set; }
        public List<ModelFile> ModelFiles { get; set; }
        public List<CoordinateSystem> CoordinateSystems { get; set; }
        public List<Level> Levels { get; set; }
        public List<Zone> Zones { get; set; }

        public ExportType ExportType { get; set; }

        /// <summary>
        /// Starts every list empty so callers can add items at once, while Id, Name, FileName,
        /// CreationDate and ExportType keep their defaults.
        /// </summary>
        public ModelData()
        {

            ModelFiles = new List<ModelFile>();
            CoordinateSystems = new List<CoordinateSystem>();
            Levels = new List<Level>();
            Zones = new List<Zone>();
            Disciplines = new List<string>();
        }
        /// <summary>
        /// Stores each list reference as given, so a null argument leaves that list null. Unlike
        /// ModelDataFiles, nothing replaces nulls here.
        /// </summary>
        public ModelData(string id, string name, string fileName, string creationDate, List<string> disciplines,  List<ModelFile> modelFiles, List<CoordinateSystem> coordinateSystems, List<Level> levels, List<Zone> zones, ExportType exportType)
        {
            Id = id;
            Name = name;
            FileName = fileName;
            CreationDate = creationDate;
            ModelFiles = modelFiles;
            CoordinateSystems = coordinateSystems;
            Levels = levels;
            Zones = zones;
            Disciplines = disciplines;
            ExportType = exportType;
        }
    }
}
