/*
 * Describes one drawing view on a sheet: its ids, number, scale, integer bounding box,
 * classification strings and optional raster image file references. The full constructor turns the
 * DrawingType enum into its member name, so the view keeps the type as text. The parameterless
 * constructor leaves every member at its default, including DrawingNumber at 0.
 */
using System;

namespace Brirario.DomainModels.Model
{
    public class DrawingView
    {
        public string DrawingViewId { get; set; }
        public string ProjectId { get; set; }
        public string SheetDrawingId { get; set; }
        public int DrawingNumber { get; set; }
        public string DrawingName { get; set; }
        public string DrawingScale { get; set; }
        public BoundingBox DrawingBB { get; set; }
        public string DrawingType { get; set; }
        public string DrawingDiscipline { get; set; }
        public string BuildingFloor { get; set; }
        public string BuildingZone { get; set; }

        public string DrawingRasterImageFileId { get; set; }
        public string DrawingRasterImageFileName { get; set; }

        public string DrawingTransparentRasterImageFileId { get; set; }
        public string DrawingTransparentRasterImageFileName { get; set; }
        public DrawingView()
        {

        }

        /// <summary>
        /// The four image file parameters default to null, so callers may omit them and those
        /// properties stay null.
        /// </summary>
        public DrawingView(string drawingViewId, string projectId, string sheetDrawingId, int drawingNumber, string drawingName, string drawingScale, BoundingBox drawingBB, DrawingType drawingType, string drawingDiscipline, string buildingFloor, string buildingZone, string drawingRasterImageFileId = null, string drawingRasterImageFileName = null,  string drawingTransparentRasterImageFileId = null, string drawingTransparentRasterImageFileName = null)
        {
            DrawingViewId = drawingViewId;
            ProjectId = projectId;
            SheetDrawingId = sheetDrawingId;
            DrawingNumber = drawingNumber;
            DrawingName = drawingName;
            DrawingScale = drawingScale;
            DrawingBB = drawingBB;
            // Enum.GetName gives the member's name as a string, or null for a value that matches
            // no defined member, which would leave DrawingType null. Inside typeof, DrawingType
            // still names the enum type, not the string property of the same name.
            DrawingType = Enum.GetName(typeof(DrawingType), drawingType);
            DrawingDiscipline = drawingDiscipline;
            BuildingFloor = buildingFloor;
            BuildingZone = buildingZone;
            DrawingRasterImageFileId = drawingRasterImageFileId;
            DrawingRasterImageFileName = drawingRasterImageFileName;
            DrawingTransparentRasterImageFileId = drawingTransparentRasterImageFileId;
            DrawingTransparentRasterImageFileName = drawingTransparentRasterImageFileName;
        }

    }
}
