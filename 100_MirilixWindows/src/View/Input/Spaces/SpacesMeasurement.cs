using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Measurement;
using DradeZa.Spaces;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.Model.Core.Measurements;
using Mirilix.Revu.ViewModel.Core.Measurements;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Measurement;
using Mirilix.Windows.View.Input.Measurement;

namespace Mirilix.Windows.View.Input.Spaces
{
    /// <summary>
    /// Measurements made from spaces: an area measurement over the outline of each space.
    /// </summary>
    public static class SpacesMeasurement
    {
        /// <summary>
        /// Makes an area measurement over the outline of each of the spaces that stand on pPage
        /// (the active page, where the area tool adds its markups), in the scale in force
        /// (pScaleModel: the page's or the selected viewport's). With pCheckScale the page's scale
        /// is checked first, as the measuring tools check it (a page without one is offered one,
        /// saved in the document when pAllowUserToChangeDocument); nothing is made when the user
        /// cancels. The new measurements become the context's active annotations.
        /// </summary>
        public static async Task CreateAreaMeasurement(IEnumerable<Space> pSpaces, Page pPage, IDocumentContextModel pDocumentContextModel,
            ActiveScaleModel pScaleModel, bool pCheckScale, bool pAllowUserToChangeDocument, InputManager pInputManager)
        {
            List<Space> spaces = pSpaces.Where(space => space.Page == pPage && space.Path.Count > 2).ToList();
            MeasureArea areaTool = pInputManager.GetInteraction("Measure.Area") as MeasureArea;
            if (spaces.Count == 0 || areaTool == null)
            {
                return;
            }
            if (pCheckScale)
            {
                CheckScaleOnPageModel scaleChecker = ScaleCheckerFactory.CreateLimitedPagesWithoutViewportCheck(pDocumentContextModel, pScaleModel,
                    pAllowUserToChangeDocument, pInputManager);
                if (!await scaleChecker.CheckScale())
                {
                    return;
                }
            }

            // Without a scale the area tool's own measure is used.
            Measure measure = null;
            if (pScaleModel.XScale != null)
            {
                measure = new Measure(pPage.Document);
                Measure.PopulateMeasure(measure, MeasureParser.MeasureDefinitionFromScale(pScaleModel.XScale, pScaleModel.Precision),
                    MeasureParser.MeasureDefinitionFromScale(pScaleModel.YScale ?? pScaleModel.XScale, pScaleModel.Precision));
                measure.Rebuild();
            }

            HashSet<string> createdKeys = new HashSet<string>();
            pPage.Document.TransactionStart(Resources.StrCreateAreaMeasurement, DocTransRebuildEnum.annot, null);
            try
            {
                foreach (Space space in spaces)
                {
                    List<PolyPointItem> outline = space.Path.Select(point => new PolyPointItem(point.Point)).ToList();
                    AnnotationMeasureArea area = areaTool.CreateAreaMeasurement(outline, PolygonMeasureIntentEnum.MeasureArea, 0f, measure);
                    if (area != null)
                    {
                        createdKeys.Add(area.Key);
                    }
                }
            }
            finally
            {
                pPage.Document.TransactionEnd();
            }

            if (createdKeys.Count > 0 && pDocumentContextModel?.ActivePageModel != null)
            {
                pDocumentContextModel.SyncActiveAnnotations(pDocumentContextModel.ActivePageModel.Annotations.Where(model => createdKeys.Contains(model.Key)).ToList());
            }
        }
    }
}
