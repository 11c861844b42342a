/*
 * Describes one projection image of the model with its discipline, level, zone, bounding values
 * and sheet file name. It also holds the ids and names of its line and raster files. The full
 * constructor stores the projection type as its enum member name, and the parameterless one leaves
 * every member unset.
 */
using System;
using System.Collections.Generic;

namespace Brirario.DomainModels.Model
{
    public class ProjectionImage
    {

        public string Id { get; set; }

        public string Name { get; set; }

        public string Discipline { get; set; }

        public string LevelName { get; set; }

        /// <summary>
        /// BB is a list of doubles of whatever length the caller supplies, and nothing here fixes
        /// its count or order.
        /// </summary>
        public List<double> BB { get; set; }

        public string SheetFileName { get; set; }
        public string ProjectionLineFileId { get; set; }
        public string ProjectionLineFileName { get; set; }
        public string ProjectionRasterFileId { get; set; }
        public string ProjectionRasterFileName { get; set; }
        public string ZoneName { get; set; }

        public string ProjectionType { get; set; }
        public ProjectionImage()
        {

        }

        /// <summary>
        /// When projectionType is omitted it defaults to FloorPlan, so ProjectionType becomes the
        /// string "FloorPlan".
        /// </summary>
        public ProjectionImage(string id,
            string name,
            string discipline,
            string levelName,
            List<double> bb,
            string sheetFileName,
            string projectionLineFileId,
            string projectionLineFileName,
            string projectionRasterFileId,
            string projectionRasterFileName,
            string zoneName,
            ProjectionType projectionType = Brirario.DomainModels.Model.ProjectionType.FloorPlan)
        {
            Id = id;
            Name = name;
            Discipline = discipline;
            LevelName = levelName;
            BB = bb;
            SheetFileName = sheetFileName;
            ProjectionLineFileId = projectionLineFileId;
            ProjectionLineFileName = projectionLineFileName;
            ProjectionRasterFileId = projectionRasterFileId;
            ProjectionRasterFileName = projectionRasterFileName;
            ZoneName = zoneName;
            ProjectionType = Enum.GetName(typeof(ProjectionType), projectionType);
        }

    }
}
