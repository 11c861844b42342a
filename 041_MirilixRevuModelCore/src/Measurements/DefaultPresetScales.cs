/*
 * Builds the built-in drawing scales, each a Scale that pairs a base value and unit with a target
 * value and unit, plus one region-dependent default scale. The constructor makes 25 imperial
 * entries (inch to inch 1:1, fractions of an inch to one foot, and one inch to 10 through 400
 * feet) and 8 metric entries. It then appends both lists, putting first the set that matches
 * RegionInfo.CurrentRegion. Nothing is cached, so every construction and every DefaultScale read
 * creates new Scale objects.
 */
using System.Collections.Generic;
using System.Globalization;
using Mirilix.Types.Core.Measurements;

namespace Mirilix.Revu.Model.Core.Measurements
{
   /// <summary>
   /// Deriving from List&lt;Scale&gt; lets PresetScales append the whole preset set with AddRange
   /// and test an item against it with Contains.
   /// </summary>
   public class DefaultPresetScales : List<Scale>
   {
      /// <summary>
      /// Returns a new Scale on every read, chosen by whether the current region uses the metric
      /// system. In a metric region it is 1 cm to 1 m. Otherwise it is 0.25 of MeasureUnitHelper's
      /// default base unit to 1 of its default target unit.
      /// </summary>
      public static Scale DefaultScale
      {
         get
         {
            // The metric branch passes a plain 0 as each unit's second argument, where the list
            // entries below pass a PrecisionDecimal. So this scale is not built the same way as
            // the 1 cm = 1 m list entry.
            return RegionInfo.CurrentRegion.IsMetric
               ? new Scale(1, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Centimeter), 0), 1, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Meter), 0), true)
               : new Scale(0.25f, MeasureUnitHelper.DefaultBaseMeasureUnit, 1f, MeasureUnitHelper.DefaultTargetMeasureUnit, true);
         }
      }

      public DefaultPresetScales()
      {
         // One compound target unit is built once and passed to all 24 scales that map to feet;
         // only the 1:1 entry has its own inch target. It is feet, with inches added by the
         // collection initializer through MeasureUnit's Add.
         MeasureUnit lTargetUnit = new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Foot),
            new PrecisionDecimal(1000))
         {
            MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Inch)
         };

         // Arguments run base value, base unit, target value, target unit. For example, the 1/4 in
         // = 1' entry maps 0.25 in to 1 ft, and 12 / 0.25 gives 1:48; 1 in = 100' gives 1:1200.
         // The base precision argument is 10000 for 1/32, 1/16, 3/32 and 3/16, and 1000 for the
         // other fractions and 1.5 in. It is 1 for the 1:1 entry and the one-inch-to-tens-of-feet
         // entries, and 0 for 1 in = 1'.
         List<Scale> lImperial = new List<Scale>
         {
            // 1:1
            new Scale(1, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Inch),new PrecisionDecimal(1)), 1, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Inch), new PrecisionDecimal(1)), true),
            // 1/32 in = 1'
            new Scale(0.031250f, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Inch), new PrecisionDecimal(10000)), 1, lTargetUnit, true),
            // 1/16 in = 1'
            new Scale(0.062500f, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Inch), new PrecisionDecimal(10000)), 1, lTargetUnit, true),
            // 3/32 in = 1'
            new Scale(0.093750f, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Inch), new PrecisionDecimal(10000)), 1, lTargetUnit, true),
            // 1/8 in = 1'
            new Scale(0.125000f, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Inch), new PrecisionDecimal(1000)), 1, lTargetUnit, true),
            // 3/16 in = 1'
            new Scale(0.187500f, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Inch), new PrecisionDecimal(10000)), 1, lTargetUnit, true),
            // 1/4 in = 1'
            new Scale(0.25f, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Inch), new PrecisionDecimal(1000)), 1, lTargetUnit, true),
            // 3/8 in = 1'
            new Scale(0.375000f, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Inch), new PrecisionDecimal(1000)), 1, lTargetUnit, true),
            // 1/2 in = 1'
            new Scale(0.5f, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Inch), new PrecisionDecimal(1000)), 1, lTargetUnit, true),
            // 0.75 in = 1'
            new Scale(0.75f, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Inch), new PrecisionDecimal(1000)), 1, lTargetUnit, true),
            // 1 in = 1'
            new Scale(1.00f, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Inch), new PrecisionDecimal(0)), 1.000000f, lTargetUnit, true),
            // 1.5 in = 1'
            new Scale(1.5f, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Inch), new PrecisionDecimal(1000)), 1, lTargetUnit, true),
            // 1 in = 10'
            new Scale(1.000000f, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Inch), new PrecisionDecimal(1)), 10.000000f, lTargetUnit, true),
            // 1 in = 20'
            new Scale(1.000000f, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Inch), new PrecisionDecimal(1)), 20.000000f, lTargetUnit, true),
            // 1 in = 30'
            new Scale(1, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Inch), new PrecisionDecimal(1)), 30, lTargetUnit, true),
            // 1 in = 40'
            new Scale(1, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Inch), new PrecisionDecimal(1)), 40, lTargetUnit, true),
            // 1in = 50'
            new Scale(1, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Inch), new PrecisionDecimal(1)), 50, lTargetUnit, true),
            // 1 in = 60'
            new Scale(1, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Inch), new PrecisionDecimal(1)), 60, lTargetUnit, true),
            // 1 in = 70'
            new Scale(1, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Inch), new PrecisionDecimal(1)), 70, lTargetUnit, true),
            // 1 in = 80'
            new Scale(1, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Inch), new PrecisionDecimal(1)), 80, lTargetUnit, true),
            // 1 in = 90'
            new Scale(1, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Inch), new PrecisionDecimal(1)), 90, lTargetUnit, true),
            // 1 in = 100'
            new Scale(1, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Inch), new PrecisionDecimal(1)), 100, lTargetUnit, true),
            // 1 in = 200'
            new Scale(1, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Inch), new PrecisionDecimal(1)), 200, lTargetUnit, true),
            // 1 in = 300'
            new Scale(1, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Inch), new PrecisionDecimal(1)), 300, lTargetUnit, true),
            // 1 in = 400'
            new Scale(1, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Inch), new PrecisionDecimal(1)), 400, lTargetUnit, true),
         };

         // Every metric entry passes precision 1 on both units: three are millimetre to millimetre
         // and five are centimetre to metre. Read as ratios they ascend. 1 mm = 1, 10 and 20 mm
         // give 1:1, 1:10 and 1:20. 10 cm = 5 m is 1 cm to 0.5 m, so 1:50. The 1, 2, 5 and 10 m
         // entries give 1:100 through 1:1000.
         List<Scale> lMetric = new List<Scale>
         {
            // 1 mm = 1 mm
            new Scale(1, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Millimeter), new PrecisionDecimal(1)), 1, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Millimeter), new PrecisionDecimal(1)), true),
            // 1 mm = 10 mm
            new Scale(1, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Millimeter), new PrecisionDecimal(1)), 10, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Millimeter), new PrecisionDecimal(1)), true),
            // 1 mm = 20 mm
            new Scale(1, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Millimeter), new PrecisionDecimal(1)), 20, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Millimeter), new PrecisionDecimal(1)), true),
            // 10 cm = 5 m
            new Scale(10, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Centimeter), new PrecisionDecimal(1)), 5, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Meter), new PrecisionDecimal(1)), true),
            // 1 cm = 1 m
            new Scale(1, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Centimeter), new PrecisionDecimal(1)), 1, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Meter), new PrecisionDecimal(1)), true),
            // 1 cm = 2 m
            new Scale(1, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Centimeter), new PrecisionDecimal(1)), 2, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Meter), new PrecisionDecimal(1)), true),
            // 1 cm = 5 m
            new Scale(1, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Centimeter), new PrecisionDecimal(1)), 5, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Meter), new PrecisionDecimal(1)), true),
            // 1 cm = 10 m
            new Scale(1, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Centimeter), new PrecisionDecimal(1)), 10, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Meter), new PrecisionDecimal(1)), true)
         };

         // Both sets are always included, and the region only decides which comes first. In a
         // metric region, indices 0–7 are metric and 8–32 imperial. Otherwise, 0–24 are imperial
         // and 25–32 metric. PresetScales appends this order after any custom scales.
         if (RegionInfo.CurrentRegion.IsMetric)
         {
            AddRange(lMetric);
            AddRange(lImperial);
         }
         else
         {
            AddRange(lImperial);
            AddRange(lMetric);
         }
      }
   }
}
