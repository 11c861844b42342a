/*
 * Describes one PDF sheet by id, file name, type, number, name, title, discipline, level and zone,
 * with the type kept as its enum member name.
 */
using System;

namespace Brirario.DomainModels.Model
{
    public class SheetPdf
    {
        public string Id { get; set; }
        public string Name { get; set; }

        public string SheetType { get; set; }
        public string SheetName { get; set; }
        public string SheetNumber { get; set; }
        public string SheetTitle { get; set; }

        public string Discipline { get; set; }
        public string LevelName { get; set; }
        public string ZoneName { get; set; }

        public SheetPdf()
        {

        }

        public SheetPdf(string id, SheetType sheetType, string sheetName, string sheetNumber, string discipline, string levelName, string zoneName)
        {

            Id = id;
            SheetType = Enum.GetName(typeof(SheetType), sheetType);
            SheetName = sheetName;
            SheetNumber = sheetNumber;
            Discipline = discipline;
            LevelName = levelName;
            ZoneName = zoneName;

            // Built from the already assigned properties, so number "A-101" and name "Ground
            // Floor" give the title "A-101 - Ground Floor" and the Name "A-101 - Ground
            // Floor.pdf".
            SheetTitle = $"{SheetNumber} - {SheetName}";
            Name = SheetTitle + ".pdf";

        }

        /// <summary>
        /// Uses the supplied name and title verbatim, with no check that they match the number and
        /// name.
        /// </summary>
        public SheetPdf(string id, string name, SheetType sheetType, string sheetName, string sheetNumber, string sheetTitle, string discipline, string levelName, string zoneName)
        {

            Id = id;
            Name = name;
            SheetType = Enum.GetName(typeof(SheetType), sheetType);
            SheetName = sheetName;
            SheetNumber = sheetNumber;
            SheetTitle = sheetTitle;
            Discipline = discipline;
            LevelName = levelName;
            ZoneName = zoneName;

        }
    }
}
