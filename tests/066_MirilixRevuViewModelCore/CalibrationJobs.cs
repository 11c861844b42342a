using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Measurements;
using Mirilix.Types.Core.Measurements;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.RevuViewModelCore
{
    // Calibrating a scale: the calibrate tool is started with the helper and a calibration view model, and the
    // line the user draws, measured against the distance typed for it, comes back to the scale check as its scale.
    public class CalibrationJobs
    {
        public CalibrationJobs()
        {
            WinUtilitiesFactory.Create(true);
        }

        [Fact]
        public void A_drawn_calibration_line_becomes_the_checked_scale()
        {
            var tool = new CalibrateTool();
            var interactions = new Interactions(tool);
            var check = new Check();
            var helper = new Helper(interactions)
            {
                CheckScale = check,
                SelectedScale = new Scale(1, MeasureUnitHelper.DefaultBaseMeasureUnit, 1, MeasureUnitHelper.DefaultTargetMeasureUnit)
            };

            helper.Calibrate();

            Assert.Equal("Calibrate", interactions.Started.Single());
            Assert.Same(helper, tool.CalibrationHelper);
            var calibration = Assert.IsType<CalibrateViewModel>(tool.ViewModel);
            calibration.BaseDistanceInPoints = 144;
            calibration.MeasuredDistance = 10;

            helper.CompletedCalibration(true);

            Assert.Equal(1, interactions.Popped);
            Assert.True(check.Success);
            Assert.Equal(2f, check.Scale.BaseValue, 3);
            Assert.Same(MeasureUnitHelper.DefaultBaseMeasureUnit, check.Scale.BaseUnit);
            Assert.Equal(10f, check.Scale.TargetValue, 3);
            Assert.Same(MeasureUnitHelper.DefaultTargetMeasureUnit, check.Scale.TargetUnit);
        }

        [Fact]
        public void A_calibration_cancelled_by_the_tool_hands_back_no_scale()
        {
            var tool = new CalibrateTool();
            var interactions = new Interactions(tool);
            var check = new Check();
            var helper = new Helper(interactions) { CheckScale = check };

            helper.Calibrate();
            helper.CompletedCalibration(false, true);

            Assert.Equal(1, interactions.Popped);
            Assert.True(check.ForcedCancel);
            Assert.Null(check.Scale);
        }

        private class Helper : ACalibrationHelper
        {
            public Helper(IInteractionManager pInteractionManager) : base(pInteractionManager, true, null, null)
            {
            }

            public override bool CanShowCalibrationWarning { get; set; }

            protected override string StrCalibrateInteraction => "Calibrate";
        }

        private class CalibrateTool : IInteraction, ICalibrateInteraction
        {
            public ICalibrateViewModel ViewModel;
            public string Key => "Calibrate";
            public void Reset() { }
            public bool SupportsTempAnnotations => false;
            public ICalibrateViewModel CalibrateVM { set { ViewModel = value; } }
            public ICalibrationHelper CalibrationHelper { get; set; }
        }

        private class Interactions : IInteractionManager
        {
            private readonly IInteraction _tool;
            private IInteraction _current;
            public readonly List<string> Started = new List<string>();
            public int Popped;

            public Interactions(IInteraction pTool)
            {
                _tool = pTool;
            }

            public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }
            public IInteraction CurrentInteraction => _current;
            public void SetCurrentInteraction(string pKey) { SetCurrentInteraction(pKey, false); }
            public void SetCurrentInteraction(string pKey, bool pPush) { Started.Add(pKey); _current = _tool; }
            public void PopInteraction() { Popped++; _current = null; }
            public void ClearInputFlags() { }
            public string DefaultInterractionMode => "Select";
            public void SetSkipFocusOnInteractionChange() { }
        }

        private class Check : ICheckScale
        {
            public bool Success;
            public bool ForcedCancel;
            public Scale Scale;
            public bool UpdateYScale { get; set; }

            public void CompletedCalibration(bool success, Scale pScale, ICalibrateViewModel pCalibrateViewModel, bool shouldForceCancel)
            {
                Success = success;
                ForcedCancel = shouldForceCancel;
                Scale = pScale;
            }
        }
    }
}
