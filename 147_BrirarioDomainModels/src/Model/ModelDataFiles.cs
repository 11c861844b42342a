/*
 * Bundles the file outputs of one model: projection and shape images, drawings, PDF sheets, sheet
 * drawings, drawing views, sheet connections and the 3D data.
 */
using System.Collections.Generic;

namespace Brirario.DomainModels.Model
{
    public class ModelDataFiles
    {
        public List<ProjectionImage> ProjectionImages { get; set; }
        public List<ShapeImage> ShapeImages { get; set; }
        public List<Drawing> Drawings { get; set; }
        public List<SheetPdf> Sheets { get; set; }
        /// <summary>
        /// SheetImages holds SheetDrawing objects, while Sheets holds SheetPdf objects.
        /// </summary>
        public List<SheetDrawing> SheetImages { get; set; }
        public ThreeDData ThreeDData { get; set; }

        public List<DrawingView> DrawingViews { get; set; }
        public List<SheetDrawingConnection> SheetDrawingConnections { get; set; }

        /// <summary>
        /// Creates all seven lists empty, and ThreeDData is the one member left null.
        /// </summary>
        public ModelDataFiles()
        {
            ProjectionImages = new List<ProjectionImage>();
            ShapeImages = new List<ShapeImage>();
            Drawings = new List<Drawing>();
            Sheets = new List<SheetPdf>();
            SheetImages = new List<SheetDrawing>();
            DrawingViews = new List<DrawingView>();
            SheetDrawingConnections = new List<SheetDrawingConnection>();
        }
        /// <summary>
        /// Only the two optional trailing lists fall back to new empty lists when null. The first
        /// five lists and threeDData are stored exactly as passed, null included.
        /// </summary>
        public ModelDataFiles(List<ProjectionImage> projectionImages, List<ShapeImage> shapeImages, List<Drawing> drawings, List<SheetPdf> sheets, List<SheetDrawing> sheetImages, ThreeDData threeDData,  List<DrawingView> drawingViews = null, List<SheetDrawingConnection> sheetDrawingConnections = null)
        {
            ProjectionImages = projectionImages;
            ShapeImages = shapeImages;
            Drawings = drawings;
            Sheets = sheets;
            SheetImages = sheetImages;
            ThreeDData = threeDData;
            DrawingViews = drawingViews ?? new List<DrawingView>();
            SheetDrawingConnections = sheetDrawingConnections ?? new List<SheetDrawingConnection>();
        }
    }
}
