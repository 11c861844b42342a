/*
 * Slope filter for percent grade: it reports Grade as its slope type, converts the grade to an
 * angle in degrees, labels values with the grade unit string and hides the pitch-run box.
 */
namespace Mirilix.Windows.Dialogs
{
    using System;
    using Mirilix.Core.Localization;
    using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
    using Mirilix.Types.Core.Enums;
    using Mirilix.Windows.Controls.MeasureInput;

    public class GradeSlopeCustomFilter : SlopeCustomFilter
    {
        public GradeSlopeCustomFilter()
        {
        }

        public override SlopeTypeEnum TheSlopeType => SlopeTypeEnum.Grade;

        public override string ToString()
        {
            return CoreLoc.Translated.StrGrade;
        }

        public override decimal GetAngle()
        {
            // Grade is rise over run times 100, so the angle is atan(Slope / 100) in radians,
            // scaled to degrees. For example, 100 gives atan(1) = 45 and 50 gives about 26.57.
            return new decimal(Math.Atan(Slope / 100d) * 180.0 / Math.PI);
        }

        public override string Message(NumberBox pNumberBoxSlope, NumberBox pNumberBoxPitchRun)
        {
            if (string.IsNullOrEmpty(pNumberBoxSlope.Text))
            {
                // no slope, so nothing to compute
                return null;
            }

            return $"{pNumberBoxSlope.Text} {CoreLoc.Translated.StrSlopeGradeUnits}";
        }

        public override void UpdateSlopeControls(System.Windows.Forms.Label pLabelSlopeUnits, NumberBox pNumberBoxSlope, NumberBox pNumberBoxPitchRun, SlopeCustomFilter pSelectedSlopeCustomFilter)
        {
            pLabelSlopeUnits.Text = CoreLoc.Translated.StrSlopeGradeUnits;
            pNumberBoxPitchRun.Visible = false;

            // The selected filter's slope is converted to grade first; unlike the degree filter,
            // the value is shown without rounding or an upper cap.
            pSelectedSlopeCustomFilter.UpdateSlopeValueToNewType(SlopeTypeEnum.Grade);
            pNumberBoxSlope.NumericValue = pSelectedSlopeCustomFilter.Slope;
        }

        public override void UpdatePitchRunControlVisibility(NumberBox pNumberBoxPitchRun)
        {
            if (pNumberBoxPitchRun != null)
            {
                pNumberBoxPitchRun.Visible = false;
            }
        }
    }
}
