/*
 * Turns a measure's stored precision index for distance, angle, area or volume into an APrecision.
 * The fraction table is used when the target unit of the measure's first scale is foot-and-inch,
 * and the decimal table otherwise.
 */
using System;
using DradeZa.Measurement;
using Mirilix.Types.Core.Measurements;

namespace Mirilix.Revu.Model.PDF.Core.Measurements
{
    public static class MeasureScaleHelper
    {
        public static APrecision TranslateMeasurePrecisionToAPrecision(this Measure measure, PrecisionType type)
        {
            // A null measure skips the lookup and returns the general default.
            if (measure == null)
            {
                return MeasureUnitHelper.DefaultPrecision;
            }

            // A PrecisionType outside the four listed cases throws NotSupportedException.
            var precision = type switch
            {
                PrecisionType.Distance => measure.RawDistancePrecision,
                PrecisionType.Angle => measure.RawAnglePrecision,
                PrecisionType.Area => measure.RawAreaPrecision,
                PrecisionType.Volume => measure.RawVolumePrecision,
                _ => throw new NotSupportedException()
            };

            // Only the first scale's target unit decides which table applies. A null unit returns
            // the general default.
            var unit = MeasureParser.GetScaleFromMeasure(measure, true).Item1.TargetUnit;

            if (unit == null)
            {
                return MeasureUnitHelper.DefaultPrecision;
            }

            if (unit.IsFootAndInch)
            {
                // An index outside the table, for example -1 or Count, falls back to that table's
                // own default instead of throwing.
                return (precision >= 0 && precision < MeasureUnitHelper.PrecisionsFraction.Count) ? MeasureUnitHelper.PrecisionsFraction[precision] : MeasureUnitHelper.DefaultPrecisionFraction;
            }

            return (precision >= 0 && precision < MeasureUnitHelper.PrecisionsDecimal.Count) ? MeasureUnitHelper.PrecisionsDecimal[precision] : MeasureUnitHelper.DefaultPrecisionDecimal;
        }
    }
}
