/*
 * Builds fixed catalogues of measurement units once and shares them. The static constructor fills
 * the base, target, area and volume lists and the four default units, and read-only properties
 * return those same instances. DefaultScale picks a metric or imperial default from the current
 * region on every read and returns a new Scale each time. FindMatchingUnit maps a unit's text back
 * to a catalogue entry by scanning a given list in order.
 */
using System.Collections.Generic;
using System.Globalization;
using Mirilix.Revu.Model.Core.Structs;
using Mirilix.Types.Core.Measurements;

namespace Mirilix.Revu.Model.Core.Measurements
{
    public static class MeasureUnitHelper
    {
        /// <summary>
        /// The properties return these lists themselves, not copies, so an Add or Remove by any
        /// caller changes the catalogue for every other caller.
        /// </summary>
        private static readonly List<MeasureUnit> _measureUnitsBase;
        private static readonly List<MeasureUnit> _measureUnitsTarget;
        private static readonly List<MeasureUnit> _measureUnitsArea;
        private static readonly List<MeasureUnit> _measureUnitsVolume;
        /// <summary>
        /// Each default unit is also an entry in its list: both base defaults are in the base list
        /// and both target defaults are in the target list.
        /// </summary>
        private static readonly MeasureUnit _defaultBaseMeasureUnit;
        private static readonly MeasureUnit _defaultBaseMeasureUnitMetric;

        private static readonly MeasureUnit _defaultTargetMeasureUnit;
        private static readonly MeasureUnit _defaultTargetMeasureUnitMetric;

        public static List<MeasureUnit> BaseMeasureUnits => _measureUnitsBase;
        public static List<MeasureUnit> TargetMeasureUnits => _measureUnitsTarget;
        public static List<MeasureUnit> AreaMeasureUnits => _measureUnitsArea;
        public static List<MeasureUnit> VolumeMeasureUnits => _measureUnitsVolume;

        public static MeasureUnit DefaultBaseMeasureUnit => _defaultBaseMeasureUnit;
        public static MeasureUnit DefaultBaseMeasureUnitMetric => _defaultBaseMeasureUnitMetric;

        public static MeasureUnit DefaultTargetMeasureUnit => _defaultTargetMeasureUnit;
        public static MeasureUnit DefaultTargetMeasureUnitMetric => _defaultTargetMeasureUnitMetric;

        /// <summary>
        /// Reads RegionInfo.CurrentRegion.IsMetric on each call and returns a fresh Scale. Metric
        /// regions get 2 of the centimeter default against 1 of the meter default. Other regions
        /// get 0.25 inch against 1 of the two-item foot-and-inch default, and 0.25 is one of
        /// Scale's predefined fraction keys.
        /// </summary>
        public static Scale DefaultScale =>
            RegionInfo.CurrentRegion.IsMetric
                ? new Scale(2.0f, DefaultBaseMeasureUnitMetric, 1.0f, DefaultTargetMeasureUnitMetric)
                : new Scale(0.25f, DefaultBaseMeasureUnit, 1.0f, DefaultTargetMeasureUnit);


        /// <summary>
        /// A static constructor runs once, before any member of the class is first used, so every
        /// list and default is filled before a property or FindMatchingUnit is reached; the
        /// readonly fields can be assigned only here.
        /// </summary>
        static MeasureUnitHelper()
        {
			#region Define base measurement units

            // Three base units in insertion order: inch, centimeter, millimeter, with the two
            // defaults first.
            _measureUnitsBase = new List<MeasureUnit>();
            _defaultBaseMeasureUnit = new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Inch),
                2);
            _defaultBaseMeasureUnitMetric =
                new MeasureUnit(
                    MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Centimeter), 2);
            _measureUnitsBase.Add(_defaultBaseMeasureUnit);
            _measureUnitsBase.Add(_defaultBaseMeasureUnitMetric);
            _measureUnitsBase.Add(
                new MeasureUnit(
                    MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Millimeter), 2));
			
			#endregion Define base measurement units

			#region Define target measurement units

            // Ten target units in insertion order: inch, fractional inch, the foot-and-inch
            // default, foot, yard-foot, yard, millimeter, centimeter, meter and kilometer. The
            // meter default is created early but appended ninth.
            _measureUnitsTarget = new List<MeasureUnit>();

            _measureUnitsTarget.Add(
                new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Inch), 0));


            // Composite unit created empty by MeasureUnit(0) and then given FootInch and Foot
            // through Add, in that order. Scale.ToString applies its predefined imperial label
            // only to a target made of two items.
            _defaultTargetMeasureUnit = new MeasureUnit(0);
            _defaultTargetMeasureUnit.Add(
                MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.FootInch));
            _defaultTargetMeasureUnit.Add(
                MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Foot));
            _defaultTargetMeasureUnitMetric =
                    new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Meter), 1);


            _measureUnitsTarget.Add(
                new MeasureUnit(
                    MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.FractionalInch), 0));
            _measureUnitsTarget.Add(_defaultTargetMeasureUnit);
            _measureUnitsTarget.Add(
                new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Foot), 4));
            _measureUnitsTarget.Add(
                new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.YardFoot),
                    2));
            _measureUnitsTarget.Add(
                new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Yard), 2));
            _measureUnitsTarget.Add(
                new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Millimeter),
                    0));
            _measureUnitsTarget.Add(
                new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Centimeter),
                    0));
            _measureUnitsTarget.Add(_defaultTargetMeasureUnitMetric);
            _measureUnitsTarget.Add(
                new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.KiloMeter),
                    2));
			
			#endregion Define target measurement units

			#region Define area measurement units

            // Eleven area units: imperial first, then metric, then acre and hectare. None of them
            // is a default.
            _measureUnitsArea = new List<MeasureUnit>();
            _measureUnitsArea.Add(
                new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.SquareInch), 2));
            _measureUnitsArea.Add(
                new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.SquareFoot), 2));
            _measureUnitsArea.Add(
                new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.SquareFootInch), 2));
            _measureUnitsArea.Add(
                new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.SquareYard), 2));
            _measureUnitsArea.Add(
                new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.SquareYardFoot), 2));
            _measureUnitsArea.Add(
                new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.SquareMillimeter), 2));
            _measureUnitsArea.Add(
                new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.SquareCentimeter), 2));
            _measureUnitsArea.Add(
                new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.SquareMeter), 2));
            _measureUnitsArea.Add(
                new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.SquareKiloMeter), 2));
            _measureUnitsArea.Add(
                new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Acre), 2));
            _measureUnitsArea.Add(
                new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Hectare), 2));
			
			#endregion Define Area measurement units

			#region Define volume measurement units
            // Eight volume units, imperial then metric; this list has no default either.
            _measureUnitsVolume = new List<MeasureUnit>();
            _measureUnitsVolume.Add(
                new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.CubicInch), 2));
            _measureUnitsVolume.Add(
                new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.CubicFoot), 2));
            _measureUnitsVolume.Add(
                new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.CubicFootInch), 2));
            _measureUnitsVolume.Add(
                new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.CubicYard), 2));
            _measureUnitsVolume.Add(
                new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.CubicYardFoot), 2));
            _measureUnitsVolume.Add(
                new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.CubicMillimeter), 2));
            _measureUnitsVolume.Add(
                new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.CubicCentimeter), 2));
            _measureUnitsVolume.Add(
                new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.CubicMeter), 2));
			#endregion Define volume measurement units
		}

        /// <summary>
        /// Returns the first entry, in iteration order, whose culture-invariant text or ToString
        /// text equals unit exactly (ordinal and case-sensitive). Returns null when none matches,
        /// which includes a null unit or an empty sequence. Because the first hit wins, list order
        /// decides between entries that render alike.
        /// </summary>
        public static MeasureUnit FindMatchingUnit(string unit, IEnumerable<MeasureUnit> units)
        {
            foreach (MeasureUnit measureUnit in units)
            {
                if ( measureUnit.ToStringCultureInvariant().Equals(unit) || measureUnit.ToString().Equals(unit) )
                {
                    return measureUnit;
                }
            }
            return null;
        }
    }
}
