using DradeZa;
using DradeZa.Measurement;
using Mirilix.Core.Graphics;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Measurements;
using Mirilix.Windows.Helpers;

namespace Mirilix.Windows.Tabs.Measurement
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Makes the scale checks a measuring tool runs before it keeps a measurement: the check passes
    /// at once where a scale applies, otherwise it asks for one (or for a calibration).
    /// </summary>
    public static class ScaleCheckerFactory
    {
        /// <summary>
        /// The check for a measurement made at a point of the page: a viewport there brings its
        /// own scale. The chosen scale is set on the active page or a range of pages; with
        /// allowUserToChangeDocument it may also be saved in them.
        /// </summary>
        public static CheckScaleOnPageModel CreateLimitedPages(Page pPage, BBPointF pPoint, bool allowUserToChangeDocument, InputManager pInputManager)
        {
            IRevuContextModel revuContext = Redline.Core.RevuContextModel;
            return Create(revuContext.ActiveDocumentContextModel, revuContext.ActiveScaleModel, true, allowUserToChangeDocument,
                new MeasurementInViewportAtPoint(pPage, pPoint), pInputManager);
        }

        /// <summary>
        /// The check for measurements whose place is not known: only the scale of the page or of
        /// the selected viewport counts.
        /// </summary>
        public static CheckScaleOnPageModel CreateLimitedPagesWithoutViewportCheck(IDocumentContextModel pDocumentContextModel, IScaleSource pScaleSource,
            bool allowUserToChangeDocument, InputManager pInputManager)
        {
            return Create(pDocumentContextModel, pScaleSource, true, allowUserToChangeDocument, null, pInputManager);
        }

        /// <summary>
        /// The check of the active document, whose scale may be set on any of its pages.
        /// </summary>
        public static CheckScaleOnPageModel CreateAllPages(InputManager pInputManager)
        {
            IRevuContextModel revuContext = Redline.Core.RevuContextModel;
            return Create(revuContext.ActiveDocumentContextModel, revuContext.ActiveScaleModel, false, true, null, pInputManager);
        }

        private static CheckScaleOnPageModel Create(IDocumentContextModel pDocumentContextModel, IScaleSource pScaleSource, bool pLimitPages,
            bool pAllowUserToChangeDocument, ICheckMeasurementInViewport pCheckMeasurementInViewport, InputManager pInputManager)
        {
            var scaleNotSetViewModel = new ScaleNotSetViewModel(pScaleSource.Precision, pScaleSource.XScale, pScaleSource.YScale,
                pDocumentContextModel, pLimitPages, pScaleSource, Redline.Core.RevuContextModel);
            if (!pAllowUserToChangeDocument)
            {
                // The scale is then set for this session only: no page range, nothing saved.
                scaleNotSetViewModel.CanPageRange = false;
                scaleNotSetViewModel.SaveScaleInPage = false;
            }

            return new CheckScaleOnPageModel(pDocumentContextModel, pScaleSource, new CalibrationHelper(pInputManager),
                scaleNotSetViewModel, pCheckMeasurementInViewport);
        }

        /// <summary>
        /// A measurement at a point lies in a viewport when the viewport the measure tools take at
        /// that point (Page.ViewPortAtPoint) has a scale.
        /// </summary>
        private class MeasurementInViewportAtPoint : ICheckMeasurementInViewport
        {
            private readonly Page _page;
            private readonly BBPointF _point;

            public MeasurementInViewportAtPoint(Page pPage, BBPointF pPoint)
            {
                _page = pPage;
                _point = pPoint;
            }

            public bool IsMeasurementInViewportOnActivePage()
            {
                return _page?.ViewPortAtPoint(_point)?.Measure != null;
            }
        }
    }
}
