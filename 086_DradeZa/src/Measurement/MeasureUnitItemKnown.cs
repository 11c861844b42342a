/*
 * Holds a fixed, static table of known length, area and volume units. Each row ties an enum value
 * to a culture-invariant key, a display string, a short unit string, an alternate unit string, a
 * conversion factor and a fraction flag. Callers find a row by its invariant key or by its enum
 * value; both lookups scan the one shared list and return null when nothing matches. The area and
 * volume strings are not stored but rebuilt on each read from format resources and the alternate
 * unit string, and feet is the one area case with its own resource.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Utilities;
using CoreMeasureUnit = Mirilix.Types.Core.Measurements.MeasureUnit;

namespace DradeZa.Measurement
{
	/// <summary>
	/// One row of the known-unit table; every instance in this file is built by the static list,
	/// and the fields are set once in the constructor and never changed afterwards.
	/// </summary>
	public class MeasureUnitItemKnown : AMeasureUnitItem
	{
        /// <summary>
        /// Enum identity, matched by UnitFromEnum and used by UnitArea to pick out feet.
        /// </summary>
        private MeasureUnitItemKnownEnu m_eUnit;
        private string m_sDisplayUnit;
        /// <summary>
        /// Key matched by UnitFromCulturallyInvariantString using plain ordinal, case-sensitive
        /// string equality.
        /// </summary>
        private string m_sCultureInvariantUnit;
        private string m_sUnit;
        private string m_sUnitAlternate;
		/// <summary>
		/// Missing unit strings fall back in a chain: a null stringUnit becomes the display string,
		/// and a null stringUnitAlt becomes whatever Unit ended up as. For Inch both are null, so
		/// Unit and UnitAlternate both equal StrIn. For InchTick they are the quote mark and StrIn,
		/// so the short form is the tick while area and volume strings still use StrIn.
		/// </summary>
		public MeasureUnitItemKnown(MeasureUnitItemKnownEnu unit, string invariantUnit, string displayUnit, string stringUnit, string stringUnitAlt, float conversion, bool fraction)
        {
            m_eUnit = unit;
            m_sCultureInvariantUnit = invariantUnit;
            m_sDisplayUnit = displayUnit;
            m_sUnit = stringUnit == null ? m_sDisplayUnit : stringUnit;
            m_sUnitAlternate = stringUnitAlt == null ? m_sUnit : stringUnitAlt;
			
			// Both fields are inherited from AMeasureUnitItem and hold the factor and the flag
			// that says whether the unit is shown as a fraction; only the InchTick and FootTick
			// rows set the flag.
			m_fConversion = conversion;
			m_bFraction = fraction;
		}

		/// <summary>
		/// Each enum value and each invariant key appears once in this list, and both lookups
		/// return the first match, so a duplicate added later would never be found. Area and volume
		/// rows pass an already formatted display string. Tsubo passes a separate Unit string,
		/// which its UnitAlternate then takes over.
		/// </summary>
		private static List<MeasureUnitItemKnown> s_units = new List<MeasureUnitItemKnown>
        {
			new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.Inch, "in", CoreMeasureUnit.StrIn, null, null, 0.013888889f, false),
			new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.InchTick, "in\"", CoreMeasureUnit.StrInTick, "\"", CoreMeasureUnit.StrIn, 0.013888889f, true),        
			new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.Foot, "ft", CoreMeasureUnit.StrFt, null, null, 0.0011574074f, false),
			new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.FootTick, "ft'", CoreMeasureUnit.StrFtTick, "'", CoreMeasureUnit.StrFt, 0.0011574074f, true),        
			new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.Yard, "yd", CoreMeasureUnit.StrYd, null, null, 0.0003858024691358f, false),
			new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.Mile, "mi", CoreMeasureUnit.StrMi, null, null, 0.000000219205944798845f, false),        
			new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.Millimeter, "mm", CoreMeasureUnit.StrMm, null, null, 0.35277777777778f, false),
			new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.Centimeter, "cm", CoreMeasureUnit.StrCm, null, null, 0.0352777777777778f, false),
			new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.Meter, "m", CoreMeasureUnit.StrM, null, null, 0.000352777777777778f, false),
			new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.Kilometer, "km", CoreMeasureUnit.StrKm, null, null, 0.000000352777777777778f, false),          
			new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.SquareInch, "sq in", string.Format(Properties.Resources.StrMeasureAreaFormatDefault, CoreMeasureUnit.StrIn), null, null, 0.013888888888888893f, false),
			new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.SquareFoot, "sf", Properties.Resources.StrMeasureAreaFormatFeet, null, null, 0.0011574074074074079f, false),        
			new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.SquareYard, "sq yd",string.Format(Properties.Resources.StrMeasureAreaFormatDefault, CoreMeasureUnit.StrYd), null, null, 0.0003858024691358028f, false),
			new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.SquareMile, "sq mi", string.Format(Properties.Resources.StrMeasureAreaFormatDefault, CoreMeasureUnit.StrMi), null, null, 0.000000219205944798845f, false),        
			new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.SquareMillimeter, "sq mm", string.Format(Properties.Resources.StrMeasureAreaFormatDefault, CoreMeasureUnit.StrMm), null, null, 0.35277777777778f, false),
			new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.SquareCentimeter, "sq cm", string.Format(Properties.Resources.StrMeasureAreaFormatDefault, CoreMeasureUnit.StrCm), null, null, 0.0352777777777778f, false),
			new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.SquareMeter, "sq m", string.Format(Properties.Resources.StrMeasureAreaFormatDefault, CoreMeasureUnit.StrM), null, null, 0.000352777777777778f, false),
			new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.SquareKilometer, "sq km", string.Format(Properties.Resources.StrMeasureAreaFormatDefault, CoreMeasureUnit.StrKm), null, null, 0.000000352777777777778f, false),                  
			new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.Acre, "ac", CoreMeasureUnit.StrAcre, null, null, 0.00000554552930555556f, false),
			new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.Hectare, "ha", CoreMeasureUnit.StrHectare, null, null, 0.00000352777777777778f, false),
			new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.Tsubo, "tsubo", CoreMeasureUnit.StrTsuboRoman, CoreMeasureUnit.StrTsubo, null, 0.000194027982926216f, false),			            
			new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.CubicInch, "cu in", string.Format(Properties.Resources.StrMeasureVolumeFormatDefault, CoreMeasureUnit.StrIn), null, null, 0.0138888888888889f, false),
			new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.CubicFoot, "cu ft", string.Format(Properties.Resources.StrMeasureVolumeFormatDefault, CoreMeasureUnit.StrFt), null, null, 0.00115740740740741f, false),        
			new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.CubicYard, "cu yd", string.Format(Properties.Resources.StrMeasureVolumeFormatDefault, CoreMeasureUnit.StrYd), null, null, 0.000385802469135803f, false),
			new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.CubicMile, "cu mi", string.Format(Properties.Resources.StrMeasureVolumeFormatDefault, CoreMeasureUnit.StrMi), null, null, 0.000000219205944798845f, false),
			new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.CubicMillimeter, "cu mm", string.Format(Properties.Resources.StrMeasureVolumeFormatDefault, CoreMeasureUnit.StrMm), null, null, 0.35277777777778f, false),        
			new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.CubicCentimeter, "cu cm", string.Format(Properties.Resources.StrMeasureVolumeFormatDefault, CoreMeasureUnit.StrCm), null, null, 0.0352777777777778f, false),
			new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.CubicMeter, "cu m", string.Format(Properties.Resources.StrMeasureVolumeFormatDefault, CoreMeasureUnit.StrM), null, null, 0.000352777777777778f, false),
			new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.CubicKilometer, "cu km", string.Format(Properties.Resources.StrMeasureVolumeFormatDefault, CoreMeasureUnit.StrKm), null, null, 0.000000352777777777778f, false)
        };

		/// <summary>
		/// Returns the first row whose invariant key equals the argument exactly: "ft'" gives
		/// FootTick, while "FT" or null find nothing and return null.
		/// </summary>
		public static MeasureUnitItemKnown UnitFromCulturallyInvariantString(string unit)
		{
			return s_units.FirstOrDefault(i => { return (i.m_sCultureInvariantUnit == unit); });
		}

		/// <summary>
		/// Returns the row for the enum value, or null if that value has no row in the table.
		/// </summary>
		public static MeasureUnitItemKnown UnitFromEnum(MeasureUnitItemKnownEnu unit)
		{
			return s_units.FirstOrDefault(i => { return (i.m_eUnit == unit); });
		}

		public override string DisplayUnit
		{
			get { return m_sDisplayUnit; }
		}

		public override string CultureInvariantUnit
		{
			get { return m_sCultureInvariantUnit; }
		}

		public override string Unit
		{
			get { return m_sUnit; }
		}

        public override string UnitAlternate
        {
            get { return m_sUnitAlternate; }
        }

		/// <summary>
		/// Foot and FootTick return the feet area resource unchanged; every other unit fills the
		/// default area format with its alternate string, so InchTick yields the same text as Inch
		/// because its alternate is StrIn, not the tick mark.
		/// </summary>
		public override string UnitArea
		{
			get
			{
				switch (m_eUnit)
				{
					case MeasureUnitItemKnownEnu.Foot:
				    case MeasureUnitItemKnownEnu.FootTick:
						return Properties.Resources.StrMeasureAreaFormatFeet;

					default:
						return string.Format(Properties.Resources.StrMeasureAreaFormatDefault, m_sUnitAlternate);
				}
			}
		}

        /// <summary>
        /// Unlike UnitArea there is no feet case here, so Foot and FootTick both fill the default
        /// volume format with StrFt.
        /// </summary>
        public override string UnitVolume
        {
            get
            {
                return string.Format(Properties.Resources.StrMeasureVolumeFormatDefault, m_sUnitAlternate);
            }
        }
	}
}
