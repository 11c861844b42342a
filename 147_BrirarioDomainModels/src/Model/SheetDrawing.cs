/*
 * Describes one drawing sheet and the ids and names of its source PDF, page PDF and raster images,
 * plus the page's callout, line and text files. Both full constructors store SheetType as the enum
 * member name. They differ in how Name and SheetTitle are set: the first builds them from the
 * sheet number and name, and the second takes them verbatim. The parameterless constructor leaves
 * every member null.
 */
using System;

namespace Brirario.DomainModels.Model
{
    public class SheetDrawing
    {
        public string Id { get; set; }
        public string Name { get; set; }

        public string SheetType { get; set; }
        public string SheetName { get; set; }
        public string SheetNumber { get; set; }
        public string SheetTitle { get; set; }
        public string LevelName { get; set; }
        public string Discipline { get; set; }

        public string SourcePdfFileId { get; set; }
        public string SourcePdfFileName { get; set; }

        public string SourcePagePdfFileId { get; set; }
        public string SourcePagePdfFileName { get; set; }

        public string RasterImageFileId { get; set; }
        public string RasterImageFileName { get; set; }

        public string SourcePagePdfCalloutsFileId { get; set; }
        public string SourcePagePdfCalloutsFileName { get; set; }
        public string SourcePagePdfLinesFileId { get; set; }
        public string SourcePagePdfLinesFileName { get; set; }
        public string SourcePagePdfTextFileId { get; set; }
        public string SourcePagePdfTextFileName { get; set; }
        public string ZoneName { get; set; }
        public string RedRasterImageFileId { get; set; }
        public string RedRasterImageFileName { get; set; }

        public SheetDrawing()
        {

        }

        /// <summary>
        /// Parameter order differs from property order: zoneName comes before the callout, line and
        /// text file parameters, so positional calls must follow this signature, not the property
        /// list.
        /// </summary>
        public SheetDrawing(string id, SheetType sheetType,
            string sheetName, string sheetNumber, string levelName, string discipline, string sourcePdfFileId, string sourcePdfFileName,
            string sourcePagePdfFileId, string sourcePagePdfFileName, string rasterImageFileId, string rasterImageFileName, string zoneName,
            string sourcePagePdfCalloutsFileId, string sourcePagePdfCalloutsFileName, string sourcePagePdfLinesFileId, string sourcePagePdfLinesFileName,
            string sourcePagePdfTextFileId, string sourcePagePdfTextFileName,
            string redRasterImageFileId,
            string redRasterImageFileName)
        {

            Id = id;
            // Enum.GetName returns the member name as text, or null for a value matching no
            // defined member. Inside typeof, SheetType refers to the enum, not the string property
            // of the same name.
            SheetType = Enum.GetName(typeof(SheetType), sheetType);
            SheetName = sheetName;
            SheetNumber = sheetNumber;
            // This must run after SheetNumber and SheetName are assigned, because it reads the
            // properties, not the parameters. For example, sheetNumber "A-101" and sheetName
            // "Ground Floor" give "A-101 - Ground Floor". A null part becomes empty text, so a
            // null number gives " - Ground Floor".
            SheetTitle = $"{SheetNumber} - {SheetName}";
            // Name depends on SheetTitle being built first, giving "A-101 - Ground Floor.svg" for
            // the example above.
            Name = SheetTitle + ".svg";

            LevelName = levelName;
            Discipline = discipline;
            SourcePdfFileId = sourcePdfFileId;
            SourcePdfFileName = sourcePdfFileName;
            SourcePagePdfFileId = sourcePagePdfFileId;
            SourcePagePdfFileName = sourcePagePdfFileName;
            RasterImageFileId = rasterImageFileId;
            RasterImageFileName = rasterImageFileName;
            ZoneName = zoneName;
            SourcePagePdfCalloutsFileId = sourcePagePdfCalloutsFileId;
            SourcePagePdfCalloutsFileName = sourcePagePdfCalloutsFileName;
            SourcePagePdfLinesFileId = sourcePagePdfLinesFileId;
            SourcePagePdfLinesFileName = sourcePagePdfLinesFileName;
            SourcePagePdfTextFileId = sourcePagePdfTextFileId;
            SourcePagePdfTextFileName = sourcePagePdfTextFileName;
            RedRasterImageFileId = redRasterImageFileId;
            RedRasterImageFileName = redRasterImageFileName;
        }


        /// <summary>
        /// Takes name and sheetTitle as given, so they need not match sheetNumber and sheetName.
        /// With either constructor, nothing recomputes them, so changing SheetNumber or SheetName
        /// later leaves both unchanged.
        /// </summary>
        public SheetDrawing(string id, string name, SheetType sheetType,
            string sheetName, string sheetNumber, string sheetTitle, string levelName, string discipline, string sourcePdfFileId, string sourcePdfFileName,
            string sourcePagePdfFileId, string sourcePagePdfFileName, string rasterImageFileId, string rasterImageFileName, string zoneName,
            string sourcePagePdfCalloutsFileId, string sourcePagePdfCalloutsFileName, string sourcePagePdfLinesFileId, string sourcePagePdfLinesFileName,
            string sourcePagePdfTextFileId, string sourcePagePdfTextFileName,
            string redRasterImageFileId,
            string redRasterImageFileName)
        {

            Id = id;
            Name = name;
            SheetType = Enum.GetName(typeof(SheetType), sheetType);
            SheetName = sheetName;
            SheetNumber = sheetNumber;
            SheetTitle = sheetTitle;
            LevelName = levelName;
            Discipline = discipline;
            SourcePdfFileId = sourcePdfFileId;
            SourcePdfFileName = sourcePdfFileName;
            SourcePagePdfFileId = sourcePagePdfFileId;
            SourcePagePdfFileName = sourcePagePdfFileName;
            RasterImageFileId = rasterImageFileId;
            RasterImageFileName = rasterImageFileName;
            ZoneName = zoneName;
            SourcePagePdfCalloutsFileId = sourcePagePdfCalloutsFileId;
            SourcePagePdfCalloutsFileName = sourcePagePdfCalloutsFileName;
            SourcePagePdfLinesFileId = sourcePagePdfLinesFileId;
            SourcePagePdfLinesFileName = sourcePagePdfLinesFileName;
            SourcePagePdfTextFileId = sourcePagePdfTextFileId;
            SourcePagePdfTextFileName = sourcePagePdfTextFileName;
            RedRasterImageFileId = redRasterImageFileId;
            RedRasterImageFileName = redRasterImageFileName;
        }
    }
}
