/*
 * Builds SheetMetadata for the chosen sheets. Each sheet's type, discipline and level come from
 * its BIM view, and sheets with a BIM view get a projection and a 2D-to-3D point matching. Paper
 * sizes are filled in afterwards from the title blocks. The projection generator's static GUID map
 * is cleared first and refilled as projections are made, so after the call it reflects only this
 * call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Brirario.DomainModels.Bim;
using Brirario.DomainModels.Bim.Colorize;
using Brirario.DomainModels.Model;
using WinForms = System.Windows.Forms;

namespace CalvoNia.Sheet
{
    public class SheetsMetadataCollector
    {
        /// <summary>
        /// Parameter name read from floor-plan views to get LevelName.
        /// </summary>
        private const string AssociatedLevel = "Associated Level";

        public static List<SheetMetadata> GetSheetsMetadata(Document doc, List<ElementId> sheetIds, Dictionary<string, BimObjectSimplified> bimObjectsSimplifiedMap, Dictionary<string, BoundingBox3D> bimObjects3DBoundingBoxMap)
        {
            var sheetMetaData = new List<SheetMetadata>();

            var match2DTo3DHelper = new Matching2Dto3DHelper();

            var projectionGenerator = new SheetProjectionGenerator(doc, bimObjectsSimplifiedMap, bimObjects3DBoundingBoxMap);
            // Cleared before the empty-list check, so even a call with no sheets empties the map.
            SheetProjectionGenerator.ClearObjectIdsToProjectionMap();

            if (sheetIds.Count == 0)
            {
                return sheetMetaData;
            }
            Application.DoEvents();

            //Code to collect sheets
            var collector = new FilteredElementCollector(doc, sheetIds);
            // Only ids that belong to ViewSheets are processed; any other element ids in sheetIds
            // are ignored.
            foreach (var sheet in collector.OfClass(typeof(ViewSheet)))
            {
                var viewSheet = (ViewSheet)sheet;
                var sheetHelper = new BimSheetHelper(doc, viewSheet);
                var associatedView = sheetHelper.GetBimView();
                var willBeConnectedToBim = associatedView != null;
                var sheetType = (associatedView == null) ? 
                    SheetType.Other : // Not attached to BIM View -> Other
                    BimSheetHelper.GetSheetTypeByViewType(associatedView.ViewType);

                // Discipline is read before any downgrade below, so a sheet later switched to
                // Other keeps its discipline text. It is empty only when there is no view or the
                // view's own type maps to Other.
                var discipline = sheetType != SheetType.Other ? associatedView.Discipline.ToString() : "";

                var levelName = "";
                if (sheetType == SheetType.FloorPlan)
                {
                    // The level is looked up by parameter name, so LevelName stays empty when the
                    // view has no such parameter.
                    var level = associatedView.LookupParameter(AssociatedLevel);
                    if(level != null)
                    {
                        levelName = level.AsString();
                    }
                }

                Matching2Dto3D? matchins2Dto3D = null;

                // A sheet with a BIM view falls back to Other when no projection could be built or
                // when the matching returns both point sets null; only otherwise is Matching2Dto3D
                // set.
                if (willBeConnectedToBim)
                {
                    SheetProjectionData sheetProjectionAndShapeImage = null;
                    sheetProjectionAndShapeImage = projectionGenerator.GenerateProjectionAndShapeImage(viewSheet, associatedView);
                    if (sheetProjectionAndShapeImage != null)
                    {
                        // The matching uses the projection's files, transform and view box, so it
                        // runs only after a projection was produced.
                        var (modelPointsMatching, svgPointsMatching) = match2DTo3DHelper.GetSheetToProjectionMatching(doc, viewSheet, associatedView, sheetProjectionAndShapeImage);
                        if (modelPointsMatching == null && svgPointsMatching == null)
                        {
                            var sheetName = viewSheet.SheetNumber + " - " + viewSheet.Name;
                            sheetType = SheetType.Other;
                        }
                        else
                        {
                            matchins2Dto3D = new Matching2Dto3D(sheetProjectionAndShapeImage.ProjectionId,
                                sheetProjectionAndShapeImage.ProjectionImageFileName,
                                sheetProjectionAndShapeImage.ShapeImageFileName,
                                sheetProjectionAndShapeImage.ProjectionImageRasterFileName,
                                modelPointsMatching, svgPointsMatching, sheetProjectionAndShapeImage.ViewBox);
                        }
                    }
                    else
                    {
                        var sheetName = viewSheet.SheetNumber + " - " + viewSheet.Name;
                        sheetType = SheetType.Other;
                    }

                }

                sheetMetaData.Add(new SheetMetadata()
                {
                    SheetName = viewSheet.Name,
                    SheetNumber = viewSheet.SheetNumber,
                    SheetType = sheetType,
                    LevelName = levelName,
                    ViewSheet = viewSheet,
                    Matching2Dto3D = matchins2Dto3D,
                    Discipline = discipline
                });
            }
            WinForms.Application.DoEvents();

            // Second pass: each title block's SHEET_NUMBER links it to the first collected sheet
            // with that number; title blocks on any other sheet are ignored.
            var titleBlocksCollector = new FilteredElementCollector(doc);
            titleBlocksCollector.OfCategory(BuiltInCategory.OST_TitleBlocks);
            titleBlocksCollector.OfClass(typeof(FamilyInstance));

            foreach (var titleBlock in titleBlocksCollector)
            {
                var familyInst = ((FamilyInstance)titleBlock);
                var sheetNumber = familyInst.get_Parameter(BuiltInParameter.SHEET_NUMBER).AsString();
                var paperSize = familyInst.get_Parameter(BuiltInParameter.SHEET_NAME).AsString();
                var paperWidthParam = familyInst.get_Parameter(BuiltInParameter.SHEET_WIDTH);
                var paperHeightParam = familyInst.get_Parameter(BuiltInParameter.SHEET_HEIGHT);
                // Revit internal units are converted to millimetres before the sizes are compared.
                var paperWidthMm = UnitUtils.ConvertFromInternalUnits(paperWidthParam.AsDouble(), UnitTypeId.Millimeters);
                var paperHeightMm = UnitUtils.ConvertFromInternalUnits(paperHeightParam.AsDouble(), UnitTypeId.Millimeters);

                var sheet = sheetMetaData.Where(w => w.SheetNumber == sheetNumber).FirstOrDefault();
                if (sheet != null)
                {
                    // Width and height each keep their own largest value, so a sheet with title
                    // blocks of 841 x 594 and 594 x 841 ends up 841 x 841.
                    sheet.SheetWidthMm = Math.Max(sheet.SheetWidthMm, (float)paperWidthMm);
                    sheet.SheetHeightMm = Math.Max(sheet.SheetHeightMm, (float)paperHeightMm);
                }
            }

            WinForms.Application.DoEvents();

            return sheetMetaData;
        }
    }
}
