using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Measurements;
using Mirilix.Windows.Tabs.ToolChest2;

namespace Mirilix.Windows.Helpers
{
    /// <summary>
    /// Sets the scale of a tool set of the newer tool chest (a tool set model): the tool set's
    /// scale picker is shown (calibrating on the page when asked), and the picked scale becomes
    /// the set's scale measure.
    /// </summary>
    public class ToolSetScale2Helper : CheckScaleModel
    {
        private readonly IAnalytics _analytics;
        private readonly ToolSetScaleViewModel _viewModel;
        private readonly AToolSetModel _toolSet;

        public ToolSetScale2Helper(ICalibrationHelper pCalibrationHelper, IDocumentContextModel pDocumentContextModel, IAnalytics pAnalytics,
            ToolSetScaleViewModel pViewModel, AToolSetModel pToolSet)
            : base(pCalibrationHelper, pViewModel)
        {
            _analytics = pAnalytics;
            _viewModel = pViewModel;
            _toolSet = pToolSet;
            SetScale = pViewModel;
            pViewModel.CheckScale = this;
        }

        protected override void DoSetScale()
        {
            _toolSet.SetScaleMeasure(ToolSetScaleHelper.MeasureFromScale(_viewModel.SelectedScale, _viewModel.Precision));
            _analytics.EventTrack(AnalyticsCategory.Revu, "DynamicScaleSet");
        }
    }
}
