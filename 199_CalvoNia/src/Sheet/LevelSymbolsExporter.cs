/*
 * Exports level markers for the elevation and section views placed on a sheet as a JSON list of
 * LevelSymbol records. For every level visible in such a view, the end of its first view-specific
 * curve is mapped from model space to sheet image pixels. Short fixed pixel offsets from that
 * point give the symbol's start, end and centre. Only levels whose names appear in the building
 * floor map are kept. DrawLevelSymbolsOnProjectionImage renders such records onto the sheet's PNG.
 */
using Autodesk.Revit.DB;
using Brirario.DomainModels.Model;
using ElementOutline;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Point = Brirario.DomainModels.Model.Point;
using Level = Autodesk.Revit.DB.Level;

namespace CalvoNia.Sheet
{
    public class LevelSymbolsExporter
    {
        private readonly Document rvtDocument;
        private readonly ViewSheet sheet;

        public LevelSymbolsExporter(Document rvtDocument, ViewSheet sheet) {
            this.rvtDocument = rvtDocument;
            this.sheet = sheet;
        }

        public bool GenerateLevelSymbolsFile(string sheetDrawingId) {
            // Maps level names to floor numbers; levels missing from it produce no symbol.
            Dictionary<string, int> buildingFloorsByLevelNames = Utils.WelvoDorSystem.Instance.GetBuildingFloorsByLevelNames();
            List<LevelSymbol> levelSymbolsList = new List<LevelSymbol>();
            Matching2Dto3DHelper matchingHelper = new Matching2Dto3DHelper();
            double[] matrixFromSheetToSheetImg = matchingHelper.FindTransformationFromSheetToSheetImage(sheet);
            foreach(ElementId viewId in sheet.GetAllPlacedViews()) {
                Autodesk.Revit.DB.View view = rvtDocument.GetElement(viewId) as Autodesk.Revit.DB.View;
                if(view.ViewType == ViewType.Elevation || view.ViewType == ViewType.Section) {
                    Transform viewTransformation = matchingHelper.GetViewTransformation(view);
                    double[] matrixFromSheetToModelInFeets = matchingHelper.FindTransformationFromSheetToModelInFeets(rvtDocument, sheet, view);
                    double[] matrixFromModelToSheetInFeets = matchingHelper.CalculateInverse(matrixFromSheetToModelInFeets);
                    
                    FilteredElementCollector levelsCollector = new FilteredElementCollector(rvtDocument, view.Id);

                    IList<Element> levels = levelsCollector.OfClass(typeof(Level)).ToElements();
                    foreach(Element element in levels) {
                        // Lets the Windows Forms message loop run between levels so the host UI
                        // keeps responding during long exports.
                        System.Windows.Forms.Application.DoEvents();

                        Level level = element as Level;
                        int currentLevelHeightInMillimeters = Util.ConvertFeetToMillimetres(level.Elevation);

                        // Levels without a view-specific curve in this view are logged as warnings
                        // and skipped.
                        IList<Curve> curves = level.GetCurvesInView(DatumExtentType.ViewSpecific, view);
                        if(curves == null || curves.Count == 0) {
                            Utils.Logger.Instance.write("WARN", "Missing Level line for level " + level.Name + " in view " + view.Name + " in sheet " + sheet.Title);
                            continue;
                        }

                        XYZ curveStartPoint = curves.ElementAt(0).GetEndPoint(0);
                        XYZ curveEndPoint = curves.ElementAt(0).GetEndPoint(1);

                        // Only the curve's end point is mapped. The symbol is anchored at that end
                        // of the level line.
                        XYZ endPoint = matchingHelper.GetTransformedPointFromModelSpaceToSheetImg(curveEndPoint, viewTransformation, matrixFromModelToSheetInFeets, matrixFromSheetToSheetImg);

                        double centerPositionOffset = 12;

                        // Positions are offsets in image pixels from the mapped end point: the
                        // centre is 12 px right of it and the start 60 px left. Example: end
                        // (500.4, 210.6) gives end (500,211), start (440,211), centre (512,211).
                        // Math.Round uses banker's rounding, so 500.5 becomes 500.
                        Point levelCenterPosition = new Point((int) Math.Round(endPoint.X + centerPositionOffset), (int)Math.Round(endPoint.Y));
                        Point levelEndPosition = new Point((int)Math.Round(endPoint.X), (int)Math.Round(endPoint.Y));
                        Point levelStartPosition = new Point((int)Math.Round(endPoint.X-60), (int)Math.Round(endPoint.Y));

                        int floorNumber = 0;
                        if(buildingFloorsByLevelNames.TryGetValue(level.Name, out floorNumber)) {
                            LevelSymbol levelSymbolRecord = new LevelSymbol(level.Name, sheetDrawingId, currentLevelHeightInMillimeters, floorNumber, levelCenterPosition, levelStartPosition, levelEndPosition);
                            levelSymbolsList.Add(levelSymbolRecord);
                        }
                    }
                }
            }
            // The JSON file is written even when the list is empty; the return value reports
            // whether any symbol was found.
            var filename = Utils.EscapeCharsUtil.GetFilenameEscaped(((sheet.SheetNumber) + " - " + sheet.Name).ToString()) + "-levels.json";
            string path = Utils.WelvoDorSystem.Instance.PluginOutputDir +  "\\sheets\\" +filename;
            
            using(StreamWriter file = File.CreateText(path)) {
                JsonSerializer serializer = new JsonSerializer();
                serializer.Serialize(file, levelSymbolsList);
            }
            return levelSymbolsList.Count > 0;
        }

        /// <summary>
        /// Reads "&lt;name&gt;.png" from the sheets folder and draws each symbol: red from start to
        /// end, blue from end to centre. It then saves "&lt;name&gt;-levels_colored.jpeg".
        /// </summary>
        private void DrawLevelSymbolsOnProjectionImage(List<LevelSymbol> levelSymbolsList, string sheetDrawingName) {
            using(Bitmap bmp = new Bitmap(Utils.WelvoDorSystem.Instance.PluginOutputDir + "\\sheets\\" + sheetDrawingName + ".png")) {
                using(Graphics graph = Graphics.FromImage(bmp)) {
                    foreach(LevelSymbol levelSymbol in levelSymbolsList) {
                        graph.DrawLine(Pens.Red, levelSymbol.StartPosition.X, levelSymbol.StartPosition.Y, levelSymbol.EndPosition.X, levelSymbol.EndPosition.Y);
                        graph.DrawLine(Pens.Blue, levelSymbol.EndPosition.X, levelSymbol.EndPosition.Y, levelSymbol.CenterPosition.X, levelSymbol.CenterPosition.Y);
                    }
                }
                bmp.Save(Utils.WelvoDorSystem.Instance.PluginOutputDir + "\\sheets\\" + sheetDrawingName + "-levels_colored.jpeg", System.Drawing.Imaging.ImageFormat.Jpeg);
            }
        }
    }
}
