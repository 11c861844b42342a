/*
 * Carries what is gathered for one sheet: names, type, level, discipline, the Revit ViewSheet,
 * paper size in millimetres and the optional 2D-to-3D matching.
 */
using Autodesk.Revit.DB;
using Brirario.DomainModels.Model;

namespace CalvoNia.Sheet
{
    public class SheetMetadata
    {
        public string SheetName { get; set; }

        public string SheetNumber { get; set; }

        public string SheetTitle
        {
            get
            {
                return SheetNumber + " - " + SheetName;
            }
        }

        public SheetType SheetType { get; set; }

        public string LevelName { get; set; }

        public ViewSheet? ViewSheet { get; set; }

        /// <summary>
        /// Width and height stay 0 until the title-block pass in SheetsMetadataCollector fills
        /// them; for example, 841 and 594 make SheetPaperSizeName "BB 841 x 594".
        /// </summary>
        public float SheetWidthMm { get; set; }

        public float SheetHeightMm { get; set; }

        public string SheetPaperSizeName {
            get
            {
                return $"BB {SheetWidthMm} x {SheetHeightMm}";
            }
        }

        public Matching2Dto3D? Matching2Dto3D { get; set; }

        public string? Discipline { get; set; }
    }
}
