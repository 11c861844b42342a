/*
 * Classifies a Revit sheet by the views placed on it and maps Revit view types onto the domain
 * model's sheet, projection and drawing types. GetBimView picks the sheet's main view by a fixed
 * priority: any floor plan first, otherwise the first elevation or section in placement order.
 * GetBimViewport and GetSectionAndElevationElements build on that choice. GetSheetType applies the
 * same priority, so it agrees with GetSheetTypeByViewType on that view, or gives Picture when
 * there is none.
 */
using Autodesk.Revit.DB;
using Brirario.DomainModels.Model;
using System.Collections.Generic;
using System.Linq;
using ViewType = Autodesk.Revit.DB.ViewType;

namespace CalvoNia.Sheet
{
    /// <summary>
    /// Helper class to organize the views placed on a sheet
    /// into sheet, projection and drawing types.
    /// </summary>
    public class BimSheetHelper
    {
        private readonly Document rvtDocument;
        private readonly ViewSheet sheet;

        public BimSheetHelper(Document rvtDocument, ViewSheet sheet)
        {
            this.rvtDocument = rvtDocument;
            this.sheet = sheet;
        }

        /// <summary>
        /// Gets sheet type
        /// </summary>
        SheetType GetSheetType()
        {
            // Two passes let a floor plan win even when an elevation or section is placed before
            // it, so views [Section, FloorPlan] give Model, not Message.
            var views = this.sheet.GetAllPlacedViews();
            foreach (var viewId in views)
            {
                if ((this.rvtDocument.GetElement(viewId) as View).ViewType == ViewType.FloorPlan)
                    return SheetType.Model;
            }

            // Returns on whichever of elevation or section comes first, so [Elevation, Section]
            // gives Schedule.
            foreach (var viewId in views)
            {
                var view = this.rvtDocument.GetElement(viewId) as View;
                if (view.ViewType == ViewType.Elevation)
                    return SheetType.Schedule;
                if (view.ViewType == ViewType.Section)
                    return SheetType.Message;

            }

            // Reached when no views are placed or none is a floor plan, elevation or section.
            return SheetType.Picture;
        }

	    public View GetBimView()
        {
            // Same priority as GetSheetType; null when the sheet holds none of the three types.
            var views = this.sheet.GetAllPlacedViews();
            foreach (var viewId in views)
            {
                var view = this.rvtDocument.GetElement(viewId) as View;
                if (view.ViewType == ViewType.FloorPlan)
                    return view;
            }
            foreach (var viewId in views)
            {
                var view = this.rvtDocument.GetElement(viewId) as View;
                if (view.ViewType == ViewType.Elevation || view.ViewType == ViewType.Section)
                {
                    return view;
                }
            }
            return null;
        }

        public Viewport GetBimViewport()
        {
            var view = this.GetBimView();
            if (view == null)
                return null;
            var viewportIds = this.sheet.GetAllViewports();
            foreach (var vpId in viewportIds)
            {
                var viewport = this.rvtDocument.GetElement(vpId) as Viewport;
                // Matched by element id integer, so this is the viewport placing the chosen view
                // on this sheet.
                if (viewport.ViewId.IntegerValue == view.Id.IntegerValue)
                {
                    return viewport;
                }
            }
            return null;
        }

        public string GetViewDrawingLabel(ElementId viewId)
        {
            var viewportIds = this.sheet.GetAllViewports();
            foreach (var vpId in viewportIds)
            {
                var viewport = this.rvtDocument.GetElement(vpId) as Viewport;
                if(viewport.ViewId.IntegerValue == viewId.IntegerValue)
                {
                    // Built from the viewport's sheet number and view name parameters, e.g. "A101"
                    // and "Level 1" give "A101 - Level 1".
                    string number = viewport.get_Parameter(BuiltInParameter.VIEWPORT_SHEET_NUMBER).AsString();
                    string name = viewport.get_Parameter(BuiltInParameter.VIEWPORT_VIEW_NAME).AsString();
                    return number + " - " + name;
                }
            }
            // Empty string, not null, when no viewport on this sheet shows the view.
            return "";
        }

        public List<Element> GetSectionAndElevationElements()
        {
            var sectionElevationFamilies = new List<string> { "Section", "Elevation" };
            var view = this.GetBimView();
            // Keeps viewer-category elements in the chosen view whose type's family name is
            // exactly "Section" or "Elevation"; the comparison is case-sensitive.
            return new FilteredElementCollector(this.rvtDocument, view.Id).OfCategory(BuiltInCategory.OST_Viewers)
                .Where(element =>
                    sectionElevationFamilies.Contains(((ElementType)this.rvtDocument.GetElement(element.GetTypeId())).FamilyName))
                .ToList();

        }

        public static SheetType GetSheetTypeByViewType(ViewType viewType)
        {
            switch (viewType)
            {
                case ViewType.FloorPlan:
                    return SheetType.Model;
                case ViewType.Elevation:
                    return SheetType.Schedule;
                case ViewType.Section:
                    return SheetType.Message;
                default:
                    return SheetType.Picture;

            }
        }

        /// <summary>
        /// Chains with GetSheetTypeByViewType: a floor plan gives Model, then Perspective; Picture
        /// gives Unknown.
        /// </summary>
        public static ProjectionType GetProjectionTypeBySheetType(SheetType sheetType)
        {
            switch (sheetType)
            {
                case SheetType.Model:
                    return ProjectionType.Perspective;
                case SheetType.Schedule:
                    return ProjectionType.DrawingSheet;
                case SheetType.Message:
                    return ProjectionType.Orthographic;
                default:
                    return ProjectionType.Unknown;

            }
        }
        /// <summary>
        /// Same cases as GetSheetTypeByViewType, yielding DrawingType members of matching names.
        /// </summary>
        public static DrawingType GetDrawingTypeByViewType(ViewType viewType)
        {
            switch (viewType)
            {
                case ViewType.FloorPlan:
                    return DrawingType.Model;
                case ViewType.Elevation:
                    return DrawingType.Schedule;
                case ViewType.Section:
                    return DrawingType.Message;
                default:
                    return DrawingType.Picture;

            }
        }

    }
}
