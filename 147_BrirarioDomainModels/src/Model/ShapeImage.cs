/*
 * Describes one shape image with its discipline, level, zone, bounding values and sheet file name,
 * plus the id of a projection image.
 */
using System.Collections.Generic;

namespace Brirario.DomainModels.Model
{
    public class ShapeImage
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Discipline { get; set; }
        public string LevelName { get; set; }
        public List<double> BB { get; set; }
        /// <summary>
        /// Only the id string is kept, and nothing here checks that a ProjectionImage with that Id
        /// exists.
        /// </summary>
        public string ProjectionImageId { get; set; }

        public string SheetFileName { get; set; }
        public string ZoneName { get; set; }

        public ShapeImage(string id, string name, string discipline, string levelName, List<double> bb, string projectionImageId, string sheetFileName, string zoneName)
        {
            Id = id;
            Name = name;
            Discipline = discipline;
            LevelName = levelName;
            BB = bb;
            ProjectionImageId = projectionImageId;
            SheetFileName = sheetFileName;
            ZoneName = zoneName;

        }

    }
}
