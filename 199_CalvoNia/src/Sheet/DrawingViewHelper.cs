/*
 * Builds DrawingView records for the viewports on a sheet, keeping only floor plan, section and
 * drafting views. For each kept viewport it reads the detail number, title and scale parameters,
 * and computes its outline as a pixel bounding box on the sheet image. Floor plans and sections
 * are also given a floor number from the level name passed in, looked up in the map held by the
 * constructor. The discipline comes from the view, or from the sheet metadata when the view has
 * none.
 */
using Autodesk.Revit.DB;
using Brirario.DomainModels.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using BoundingBox = Brirario.DomainModels.Model.BoundingBox;

namespace CalvoNia.Sheet
{
    public class DrawingViewHelper
    {
        private readonly Document doc;
        private readonly string projectId;
        private readonly Dictionary<string, int> buildingFloorsByLevelNames;

        public DrawingViewHelper(Document doc, string projectId, Dictionary<string, int> buildingFloorsByLevelNames) {
            this.doc = doc;
            this.projectId = projectId;
            this.buildingFloorsByLevelNames = buildingFloorsByLevelNames;
        }

        public List<DrawingView> GetDrawingViewsForSheet(SheetMetadata sheetMetadata, string sheetDrawingId, string levelName) {
            var sheet = sheetMetadata.ViewSheet;
            var drawingViewList = new List<DrawingView>();
            foreach(var viewportId in sheet.GetAllViewports().ToList()) {
                var viewPort = doc.GetElement(viewportId) as Viewport;
                Autodesk.Revit.DB.View view = doc.GetElement(viewPort.ViewId) as Autodesk.Revit.DB.View;
                string viewDiscipline = GetDrawingDiscipline(view);
                // An empty discipline, including the case where GetDrawingDiscipline caught an
                // exception, falls back to the sheet's discipline.
                viewDiscipline = string.IsNullOrEmpty(viewDiscipline) ? sheetMetadata.Discipline : viewDiscipline;
                DrawingType drawingViewType = BimSheetHelper.GetDrawingTypeByViewType(view.ViewType);
                switch(drawingViewType) {
                    // Only Floor Plan, Section and Drafting Views
                    case DrawingType.FloorPlanView:
                    case DrawingType.SectionView:
                    case DrawingType.DraftingView:
                        // Viewport's detail number
                        Parameter detailNumberParameter = viewPort.get_Parameter(BuiltInParameter.VIEWPORT_DETAIL_NUMBER);
                        // A missing parameter is parsed as "0", and a non-numeric detail number
                        // such as "A1" also ends up as 0.
                        if(!int.TryParse(detailNumberParameter != null ? detailNumberParameter.AsString() : "0", out int detailNumber)) {
                            detailNumber = 0;
                        }

                        // View's title
                        Parameter titleParameter = viewPort.get_Parameter(BuiltInParameter.VIEW_NAME);
                        string drawingTitle = titleParameter != null ? titleParameter.AsString() : "------";

                        // View's scale
                        Parameter viewNumberParameter = viewPort.get_Parameter(BuiltInParameter.VIEW_SCALE);
                        // Scale is the integer parameter value written as text, for example "100".
                        // It is an empty string when the parameter is missing.
                        string scale = viewNumberParameter != null ? "" + viewNumberParameter.AsInteger() : "";

                        BoundingBox boundingBoxPx = this.GetDrawingBoundaryPx(viewPort, sheet);

                        string levelForModelDrawings = null;
                        // The floor comes from the levelName argument, not from the view itself,
                        // and is left null for drafting views or for level names that are not in
                        // the map.
                        if(drawingViewType == DrawingType.FloorPlanView || drawingViewType == DrawingType.SectionView) {
                            if(buildingFloorsByLevelNames.TryGetValue(levelName, out int floor)) {
                                levelForModelDrawings = floor + "";
                            }
                        }

                        drawingViewList.Add(new DrawingView(System.Guid.NewGuid().ToString(), this.projectId, sheetDrawingId, detailNumber, drawingTitle, scale, boundingBoxPx, drawingViewType, viewDiscipline, levelForModelDrawings, ""));
                        break;
                    default:
                        continue;
                }
            }
            return drawingViewList;
        }

        /// <summary>
        /// Any exception thrown while reading the discipline is swallowed and an empty string is
        /// returned, which triggers the sheet-level fallback above.
        /// </summary>
        public string GetDrawingDiscipline(Autodesk.Revit.DB.View view) {
            string discipline = "";
            try {
                discipline = view.Discipline.ToString();
            } catch(Exception) {
            }
            return discipline;
        }

        /// <summary>
        /// Takes the min and max point of the viewport outline in sheet space,
        /// transforms them into sheet_img space with the origin in the left upper corner
        /// and returns the bounding box in this space
        /// </summary>
        private BoundingBox GetDrawingBoundaryPx(Viewport viewport, ViewSheet sheet) {
            Autodesk.Revit.DB.Outline outline = viewport.GetBoxOutline();
            XYZ minPointSheetSpaceFt = outline.MinimumPoint; // Min and max point in sheet space
            XYZ maxPointSheetSpaceFt = outline.MaximumPoint;

            Matching2Dto3DHelper matchingHelper = new Matching2Dto3DHelper();
            double[] sheetToSheetImgMatrix = matchingHelper.FindTransformationFromSheetToSheetImage(sheet);

            // Transform point from sheet space to an image
            XYZ minPointSheetImgSpacePx = matchingHelper.ApplyTransformationOnPoint(minPointSheetSpaceFt, sheetToSheetImgMatrix);
            XYZ maxPointSheetImgSpacePx = matchingHelper.ApplyTransformationOnPoint(maxPointSheetSpaceFt, sheetToSheetImgMatrix);

            // Create image bounding box - left, bottom, right, upper
            int minX = (int) minPointSheetImgSpacePx.X;
            int minY = (int) maxPointSheetImgSpacePx.Y;
            int maxX = (int) maxPointSheetImgSpacePx.X;
            int maxY = (int) minPointSheetImgSpacePx.Y;
            return new BoundingBox(minX, minY, maxX, maxY);
        }
    }
}
