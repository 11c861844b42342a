using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Types.Core.Measurements
{
    /// <summary>
    /// Holds the fixed lists of length, area and volume units and of precisions offered for scales
    /// and measurements, with imperial and metric defaults, and the conversions between decimal
    /// and fractional precision. The unit lists are those of 041_MirilixRevuModelCore's
    /// Mirilix.Revu.Model.Core.Measurements.MeasureUnitHelper, with this generation's units: the foot-and-inch unit is feet' then inches" (what Scale
    /// reads), the fractional inch is inches"; the old yard-foot, square/cubic foot-inch and
    /// yard-foot units have no counterpart here.
    /// </summary>
    public static class MeasureUnitHelper
    {
        private static readonly List<MeasureUnit> _measureUnitsBase;
        private static readonly List<MeasureUnit> _measureUnitsTarget;
        private static readonly List<MeasureUnit> _measureUnitsArea;
        private static readonly List<MeasureUnit> _measureUnitsVolume;
        private static readonly MeasureUnit _defaultBaseMeasureUnit;
        private static readonly MeasureUnit _defaultBaseMeasureUnitMetric;

        private static readonly MeasureUnit _defaultTargetMeasureUnit;
        private static readonly MeasureUnit _defaultTargetMeasureUnitMetric;

        // Decimal precisions are divisors (10 is 0.1, 100 is 0.01); fraction precisions are
        // denominators, each with the decimal precision that shows its step (1/8 = 0.125 needs
        // 1000), capped at the finest decimal precision offered. Both lists run coarse to fine.
        private static readonly List<APrecision> _precisionsDecimal = new List<APrecision>
        {
            new PrecisionDecimal(1),
            new PrecisionDecimal(10),
            new PrecisionDecimal(100),
            new PrecisionDecimal(1000),
            new PrecisionDecimal(10000)
        };

        private static readonly List<APrecision> _precisionsFraction = new List<APrecision>
        {
            new PrecisionFraction(1, 1),
            new PrecisionFraction(2, 10),
            new PrecisionFraction(4, 100),
            new PrecisionFraction(8, 1000),
            new PrecisionFraction(16, 10000),
            new PrecisionFraction(32, 10000),
            new PrecisionFraction(64, 10000)
        };

        /// <summary>
        /// These return the shared lists themselves, so any change a caller makes is seen
        /// everywhere.
        /// </summary>
        public static List<MeasureUnit> BaseMeasureUnits => _measureUnitsBase;
        public static List<MeasureUnit> TargetMeasureUnits => _measureUnitsTarget;
        public static List<MeasureUnit> AreaMeasureUnits => _measureUnitsArea;
        public static List<MeasureUnit> VolumeMeasureUnits => _measureUnitsVolume;

        public static List<APrecision> PrecisionsDecimal => _precisionsDecimal;
        public static List<APrecision> PrecisionsFraction => _precisionsFraction;

        public static MeasureUnit DefaultBaseMeasureUnit => _defaultBaseMeasureUnit;
        public static MeasureUnit DefaultBaseMeasureUnitMetric => _defaultBaseMeasureUnitMetric;

        public static MeasureUnit DefaultTargetMeasureUnit => _defaultTargetMeasureUnit;
        public static MeasureUnit DefaultTargetMeasureUnitMetric => _defaultTargetMeasureUnitMetric;

        /// <summary>
        /// The defaults of the current region: metric regions get centimetres to metres (square
        /// and cubic metres), others inches to feet-and-inches (square and cubic feet).
        /// </summary>
        public static MeasureUnit DefaultBaseUnit => IsMetric ? _defaultBaseMeasureUnitMetric : _defaultBaseMeasureUnit;
        public static MeasureUnit DefaultTargetUnit => IsMetric ? _defaultTargetMeasureUnitMetric : _defaultTargetMeasureUnit;
        public static MeasureUnit DefaultAreaUnit =>
            FindMatchingUnit(IsMetric ? "sq m" : "sf", _measureUnitsArea);
        public static MeasureUnit DefaultVolumeUnit =>
            FindMatchingUnit(IsMetric ? "cu m" : "cu ft", _measureUnitsVolume);

        /// <summary>
        /// 0.01 for decimal units, 1/16 for fractional ones; DefaultPrecision is the one that fits
        /// the region's default target unit.
        /// </summary>
        public static APrecision DefaultPrecisionDecimal => _precisionsDecimal[2];
        public static APrecision DefaultPrecisionFraction => _precisionsFraction[4];
        public static APrecision DefaultPrecision =>
            DefaultTargetUnit.LastMeasureUnit.Fraction ? DefaultPrecisionFraction : DefaultPrecisionDecimal;

        /// <summary>
        /// The characters a typed measurement may hold: digits and decimal separators for every
        /// unit; feet-and-inches also take the tick marks, the dash between feet and inches, the
        /// fraction bar and the space before a fraction.
        /// </summary>
        public static HashSet<char> AllowedCharsAllUnitTypes { get; } =
            new HashSet<char>("0123456789.,");
        public static HashSet<char> AllowedCharsFootInchOnly { get; } =
            new HashSet<char>("0123456789.,'\"-/ ");

        private static bool IsMetric => RegionInfo.CurrentRegion.IsMetric;

        /// <summary>
        /// The defaults are built before they are added to the lists, so the default properties and
        /// the list entries are the same instances. FindMatchingUnit can then return the default
        /// object itself.
        /// </summary>
        static MeasureUnitHelper()
        {
            #region Define base measurement units

            _measureUnitsBase = new List<MeasureUnit>();
            // The second constructor argument is the default precision index of the unit, for
            // example 2 decimals here.
            _defaultBaseMeasureUnit = new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Inch), 2);
            _defaultBaseMeasureUnitMetric = new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Centimeter), 2);
            _measureUnitsBase.Add(_defaultBaseMeasureUnit);
            _measureUnitsBase.Add(_defaultBaseMeasureUnitMetric);
            _measureUnitsBase.Add(new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Millimeter), 2));

            #endregion Define base measurement units

            #region Define target measurement units

            _measureUnitsTarget = new List<MeasureUnit>();

            _measureUnitsTarget.Add(new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Inch), 0));

            // The imperial target default is a compound unit. It is created empty and then given
            // feet and inches, so the order of the two Add calls is the order of its parts.
            _defaultTargetMeasureUnit = new MeasureUnit(0);
            _defaultTargetMeasureUnit.Add(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.FootTick));
            _defaultTargetMeasureUnit.Add(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.InchTick));
            _defaultTargetMeasureUnitMetric = new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Meter), 1);

            // List order is the order the units are offered in, which is why the defaults are
            // inserted mid-list and not appended.
            _measureUnitsTarget.Add(new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.InchTick), 0));
            _measureUnitsTarget.Add(_defaultTargetMeasureUnit);
            _measureUnitsTarget.Add(new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Foot), 4));
            _measureUnitsTarget.Add(new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Yard), 2));
            _measureUnitsTarget.Add(new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Millimeter), 0));
            _measureUnitsTarget.Add(new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Centimeter), 0));
            _measureUnitsTarget.Add(_defaultTargetMeasureUnitMetric);
            _measureUnitsTarget.Add(new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Kilometer), 2));

            #endregion Define target measurement units

            #region Define area measurement units

            // All area units use a precision of 2.
            _measureUnitsArea = new List<MeasureUnit>();
            foreach (var unit in new[]
                     {
                         MeasureUnitItemKnownEnu.SquareInch, MeasureUnitItemKnownEnu.SquareFoot, MeasureUnitItemKnownEnu.SquareYard,
                         MeasureUnitItemKnownEnu.SquareMillimeter, MeasureUnitItemKnownEnu.SquareCentimeter, MeasureUnitItemKnownEnu.SquareMeter,
                         MeasureUnitItemKnownEnu.SquareKilometer, MeasureUnitItemKnownEnu.Acre, MeasureUnitItemKnownEnu.Hectare
                     })
            {
                _measureUnitsArea.Add(new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(unit), 2));
            }

            #endregion Define Area measurement units

            #region Define volume measurement units

            // All volume units use a precision of 2.
            _measureUnitsVolume = new List<MeasureUnit>();
            foreach (var unit in new[]
                     {
                         MeasureUnitItemKnownEnu.CubicInch, MeasureUnitItemKnownEnu.CubicFoot, MeasureUnitItemKnownEnu.CubicYard,
                         MeasureUnitItemKnownEnu.CubicMillimeter, MeasureUnitItemKnownEnu.CubicCentimeter, MeasureUnitItemKnownEnu.CubicMeter
                     })
            {
                _measureUnitsVolume.Add(new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(unit), 2));
            }

            #endregion Define volume measurement units
        }

        /// <summary>
        /// Returns the first unit whose invariant or localized text equals the string, so a saved
        /// invariant name or a displayed name both match. Returns null when none match. The
        /// comparison is ordinal and case-sensitive.
        /// </summary>
        public static MeasureUnit FindMatchingUnit(string unit, IEnumerable<MeasureUnit> units)
        {
            foreach (MeasureUnit measureUnit in units)
            {
                if (measureUnit.ToStringCultureInvariant().Equals(unit) || measureUnit.ToString().Equals(unit))
                {
                    return measureUnit;
                }
            }
            return null;
        }

        /// <summary>
        /// A decimal precision (divisor) to the coarsest fraction (denominator) whose step shows as
        /// finely: 100 (0.01) gives 4 (1/4), 10000 gives 16. Finer than the list: its finest.
        /// </summary>
        public static int ConvertPrecisionToFractional(int pDecimalPrecision)
        {
            var fraction = _precisionsFraction.FirstOrDefault(p => p.PrecisionDecimalAlternate >= pDecimalPrecision)
                           ?? _precisionsFraction[_precisionsFraction.Count - 1];
            return fraction.Precision;
        }

        /// <summary>
        /// A fraction (denominator) to the decimal precision (divisor) that shows its step: 8 (1/8)
        /// gives 1000. A denominator not in the list gets the places that show its step exactly
        /// (capped at the finest decimal precision), or, with <paramref name="pDefaultWhenUnknown"/>, the default
        /// decimal precision.
        /// </summary>
        public static int ConvertPrecisionToDecimal(int pFractionPrecision, bool pDefaultWhenUnknown = false)
        {
            var fraction = _precisionsFraction.FirstOrDefault(p => p.Precision == pFractionPrecision);
            if (fraction != null)
            {
                return fraction.PrecisionDecimalAlternate;
            }
            if (pDefaultWhenUnknown || pFractionPrecision <= 1)
            {
                return pDefaultWhenUnknown ? DefaultPrecisionDecimal.Precision : 1;
            }
            // The first power of ten that the denominator divides shows the step exactly (1/5 needs
            // 10); a step that never ends in decimals (1/3) gets the finest decimal precision.
            var finest = _precisionsDecimal[_precisionsDecimal.Count - 1].Precision;
            var decimalPrecision = 1;
            while (decimalPrecision % pFractionPrecision != 0 && decimalPrecision < finest)
            {
                decimalPrecision *= 10;
            }
            return decimalPrecision;
        }

        /// <summary>
        /// The slope as it is shown: a pitch as rise/run ("5/12"), degrees with two places
        /// ("30.00˚"), a grade as percent ("8.33%").
        /// </summary>
        public static string FormatSlope(SlopeTypeEnum pSlopeType, float pSlope, float pPitchRun)
        {
            switch (pSlopeType)
            {
                case SlopeTypeEnum.Degree:
                    return pSlope.ToString("F2", CultureInfo.CurrentCulture) + "˚";
                case SlopeTypeEnum.Grade:
                    return pSlope.ToString("0.##", CultureInfo.CurrentCulture) + "%";
                default:
                    return pSlope.ToString("0.##", CultureInfo.CurrentCulture) + "/" + pPitchRun.ToString("0.##", CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// Splits "base = target" at the given '=' position into its trimmed sides. False when there
        /// is no '=' or a side is empty.
        /// </summary>
        public static bool ParseRatioDescription(string pDisplayRatio, int pIndexOfEqualSign, out string pLeft, out string pRight)
        {
            pLeft = null;
            pRight = null;
            if (string.IsNullOrEmpty(pDisplayRatio) || pIndexOfEqualSign < 0 || pIndexOfEqualSign >= pDisplayRatio.Length)
            {
                return false;
            }
            pLeft = pDisplayRatio.Substring(0, pIndexOfEqualSign).Trim();
            pRight = pDisplayRatio.Substring(pIndexOfEqualSign + 1).Trim();
            return pLeft.Length > 0 && pRight.Length > 0;
        }
    }
}
