/*
 * Lists the model's printable sheets as Sheet rows, each with its BIM view's sheet type and
 * drawing label resolved through BimSheetHelper, sorted by title.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Collections.Generic;

namespace CalvoNia.Sheet
{
    public class SheetsLoader
    {
        /// <summary>
        /// Currently loads only printable sheets associated with a BIM View
        /// </summary>
        public static List<Sheet> GetSheetsForModel(Document rvtDocument)
        {
            var result = new List<Sheet>();

            FilteredElementCollector collector = new FilteredElementCollector(rvtDocument);
            collector.OfClass(typeof(ViewSheet));

            //Code to collect sheets
            foreach (ViewSheet viewSheet in collector)
            {
                // Non-printable sheets are skipped. Printable sheets without a BIM view are still
                // kept, with type Other, an empty label and Connect to BIM set to No.
                if (viewSheet.CanBePrinted)
                {
                    var viewSheetHelper = new BimSheetHelper(rvtDocument, viewSheet);
                    View? associatedBimView = viewSheetHelper.GetBimView();
                    bool willBeConnectedToBim = associatedBimView != null;
                    var sheetType = willBeConnectedToBim ? BimSheetHelper.GetSheetTypeByViewType(associatedBimView.ViewType) : Brirario.DomainModels.Model.SheetType.Other;
                    var bimViewDrawingLabel = willBeConnectedToBim ? viewSheetHelper.GetViewDrawingLabel(associatedBimView.Id) : "";
                    result.Add(
                        new Sheet(
                            viewSheet.Id, 
                            viewSheet.Name, 
                            viewSheet.SheetNumber, 
                            sheetType, 
                            willBeConnectedToBim,
                            bimViewDrawingLabel));
                }
            }

            // Sorts by the "number - name" title using culture-aware string comparison; for
            // example, "A101 - Plan" comes before "A102 - Plan".
            result.Sort( (s1, s2) => 
            {
                return s1.Title.CompareTo(s2.Title);
            });

            return result;
        }
    }
}
