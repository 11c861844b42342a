/*
 * Slope filter for angles given in degrees: it reports Angle as its slope type, uses the rounded
 * slope directly as the angle, and labels values with a regional unit string. It also hides the
 * pitch-run box and keeps the slope box at or below 89.
 */
namespace Mirilix.Windows.Dialogs
{
    using System;
    using Mirilix.Core.Localization;
    using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
    using Mirilix.Types.Core.Enums;
    using Mirilix.Windows.Controls.MeasureInput;
    using JetBrains.Annotations;

    public class DegreeSlopeCustomFilter : SlopeCustomFilter
    {
        public DegreeSlopeCustomFilter()
        {
        }

        public override SlopeTypeEnum TheSlopeType => SlopeTypeEnum.Angle;

        public override string ToString()
        {
            return CoreLoc.Translated.StrDegree;
        }

        public override decimal GetAngle()
        {
            // The slope is already an angle, so it is only rounded to RawAnglePrecision digits and
            // converted to decimal; no trigonometry is applied.
            return new decimal(Math.Round(Slope, RawAnglePrecision));
        }

        public override string Message(NumberBox pNumberBoxSlope, NumberBox pNumberBoxPitchRun)
        {
            if (string.IsNullOrEmpty(pNumberBoxSlope.Text))
            {
                // no slope, so nothing to compute
                return null;
            }

            // Echoes the box text as typed, followed by the unit string, so no parsing or range
            // check happens here.
            return $"{pNumberBoxSlope.Text} {CoreLoc.Regional.Str17}";
        }

        public override void UpdateSlopeControls([NotNull] System.Windows.Forms.Label pLabelSlopeUnits, [NotNull] NumberBox pNumberBoxSlope, [NotNull] NumberBox pNumberBoxPitchRun, [NotNull] SlopeCustomFilter pSelectedSlopeCustomFilter)
        {
            pLabelSlopeUnits.Text = CoreLoc.Regional.Str17;
            pNumberBoxPitchRun.Visible = false;

            // Converts the selected filter's stored slope to an angle before reading it, so the
            // box shows the converted value rather than the number in the previous unit.
            pSelectedSlopeCustomFilter.UpdateSlopeValueToNewType(SlopeTypeEnum.Angle);

            var slope = (float)Math.Round(pSelectedSlopeCustomFilter.Slope, RawAnglePrecision);
            // Capped at 89 to match ConstrainNumberBox; for example, a converted 90.4 is shown as
            // 89.
            pNumberBoxSlope.NumericValue = Math.Min(slope, 89f);
        }

        public override void UpdatePitchRunControlVisibility(NumberBox pNumberBoxPitchRun)
        {
            if (pNumberBoxPitchRun != null)
            {
                pNumberBoxPitchRun.Visible = false;
            }
        }

        public override void ConstrainNumberBox([CanBeNull] NumberBox pNumberBox)
        {
            if (pNumberBox != null && pNumberBox.NumericValue > 89f)
            {
                pNumberBox.NumericValue = 89f;
            }
        }
    }
}
