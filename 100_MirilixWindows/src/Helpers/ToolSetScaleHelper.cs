using DradeZa.Measurement;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Measurements;
using Mirilix.Types.Core.Measurements;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.ToolChest;

namespace Mirilix.Windows.Helpers
{
    /// <summary>
    /// Sets the scale of a tool set of the tool chest tab: the tool set's scale picker is shown
    /// (calibrating on the page when asked), and the picked scale becomes the set's scale measure.
    /// </summary>
    public class ToolSetScaleHelper : CheckScaleModel
    {
        private readonly IAnalytics _analytics;
        private readonly ToolSetScaleViewModel _viewModel;
        private readonly ToolChestViewToolSet _toolSet;
        private readonly DockTabToolChest _dockTabToolChest;

        public ToolSetScaleHelper(ICalibrationHelper pCalibrationHelper, IDocumentContextModel pDocumentContextModel, IAnalytics pAnalytics,
            ToolSetScaleViewModel pViewModel, ToolChestViewToolSet pToolSet, DockTabToolChest pDockTabToolChest)
            : base(pCalibrationHelper, pViewModel)
        {
            _analytics = pAnalytics;
            _viewModel = pViewModel;
            _toolSet = pToolSet;
            _dockTabToolChest = pDockTabToolChest;
            SetScale = pViewModel;
            pViewModel.CheckScale = this;
        }

        protected override void DoSetScale()
        {
            _toolSet.SetScaleMeasure(MeasureFromScale(_viewModel.SelectedScale, _viewModel.Precision));
            _dockTabToolChest.Invalidate();
            _analytics.EventTrack(AnalyticsCategory.General_Interaction_Metrics, "DynamicScaleSet");
        }

        /// <summary>
        /// A measure on the program's temporary document that carries the scale, at the given
        /// precision or, without one, the region's default precision.
        /// </summary>
        internal static Measure MeasureFromScale(Scale pScale, APrecision pPrecision)
        {
            Measure measure = new Measure(Mirilix.Framework.Redline.Core.TempDocument);
            MeasureDefinition definition = MeasureParser.MeasureDefinitionFromScale(pScale, pPrecision ?? MeasureUnitHelper.DefaultPrecision);
            Measure.PopulateMeasure(measure, definition, null, null, MeasureUnitHelper.DefaultAreaUnit, MeasureUnitHelper.DefaultVolumeUnit);
            measure.Rebuild();
            return measure;
        }
    }
}
