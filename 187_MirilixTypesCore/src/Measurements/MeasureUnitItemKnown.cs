/*
 * Holds a fixed catalogue of known length, area and volume units and lets callers find an entry by
 * its culture-invariant key or by its enum value. Each entry carries an invariant key used for
 * lookup, a display string, a short unit string and an alternate unit string. It also carries a
 * conversion factor and a fraction flag, which are stored in inherited fields. The catalogue's
 * display strings are formatted once, when the static list is built on first use of the type, so
 * later changes to the translated strings do not reach them. The area and volume label properties,
 * by contrast, are formatted again on every read from the alternate string.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Localization;

namespace Mirilix.Types.Core.Measurements
{
    /// <summary>
    /// Class that represents a standard measuring unit
    /// </summary>
    public class MeasureUnitItemKnown : AMeasureUnitItem
    {
        #region Private Members
        /// <summary>
		/// The m_e unit
		/// </summary>
		private readonly MeasureUnitItemKnownEnu m_eUnit;
		/// <summary>
		/// The m_s display unit
		/// </summary>
        private readonly string m_sDisplayUnit;
		/// <summary>
		/// The m_s culture invariant unit
		/// </summary>
        private readonly string m_sCultureInvariantUnit;
		/// <summary>
		/// The m_s unit
		/// </summary>
        private readonly string m_sUnit;
		/// <summary>
		/// The m_s unit alternate
		/// </summary>
        private readonly string m_sUnitAlternate;
		
		/// <summary>
		/// The s_units
		/// </summary>
        private static List<MeasureUnitItemKnown> s_units = new List<MeasureUnitItemKnown>()
        {
            new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.Inch, "in", MeasureUnit.StrIn, null, null, 72F / 5184F, false),
            new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.InchTick, "in\"", MeasureUnit.StrInTick, "\"", MeasureUnit.StrIn, 72F / 5184F, true),
            new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.Foot, "ft", MeasureUnit.StrFt, null, null, 72F / 62208F, false),
            new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.FootTick, "ft'", MeasureUnit.StrFtTick, "'", MeasureUnit.StrFt, 72F / 62208F, true),
            new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.Yard, "yd", MeasureUnit.StrYd, null, null, 72F / 186624F, false),
            new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.Mile, "mi", MeasureUnit.StrMi, null, null, 72F / 328458240F, false),
            new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.Millimeter, "mm", MeasureUnit.StrMm, null, null, 0.35277778F, false),
            new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.Centimeter, "cm", MeasureUnit.StrCm, null, null, 0.035277776F, false),
            new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.Meter, "m", MeasureUnit.StrM, null, null, 0.00035277777F, false),
            new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.Kilometer, "km", MeasureUnit.StrKm, null, null, 3.5277776e-07F, false),
            new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.SquareInch, "sq in", string.Format(CoreLoc.Translated.StrMeasureAreaFormatDefault, MeasureUnit.StrIn), null, null, 72F / 5184F, false),
            new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.SquareFoot, "sf", CoreLoc.Translated.StrMeasureAreaFormatFeet, null, null, 72F / 62208F, false),
            new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.SquareYard, "sq yd", string.Format(CoreLoc.Translated.StrMeasureAreaFormatDefault, MeasureUnit.StrYd), null, null, 72F / 186624F, false),
            new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.SquareMile, "sq mi", string.Format(CoreLoc.Translated.StrMeasureAreaFormatDefault, MeasureUnit.StrMi), null, null, 72F / 328458240F, false),
            new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.SquareMillimeter, "sq mm", string.Format(CoreLoc.Translated.StrMeasureAreaFormatDefault, MeasureUnit.StrMm), null, null, 0.35277778F, false),
            new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.SquareCentimeter, "sq cm", string.Format(CoreLoc.Translated.StrMeasureAreaFormatDefault, MeasureUnit.StrCm), null, null, 0.035277776F, false),
            new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.SquareMeter, "sq m", string.Format(CoreLoc.Translated.StrMeasureAreaFormatDefault, MeasureUnit.StrM), null, null, 0.00035277777F, false),
            new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.SquareKilometer, "sq km", string.Format(CoreLoc.Translated.StrMeasureAreaFormatDefault, MeasureUnit.StrKm), null, null, 3.5277776e-07F, false),
            new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.Acre, "ac", MeasureUnit.StrAcre, null, null, 5.5455293e-06F, false),
            new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.Hectare, "ha", MeasureUnit.StrHectare, null, null, 3.5277778e-06F, false),
            new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.Tsubo, "tsubo", MeasureUnit.StrTsuboRoman, MeasureUnit.StrTsubo, null, 0.00019402798F, false),
            new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.CubicInch, "cu in", string.Format(CoreLoc.Translated.StrMeasureVolumeFormatDefault, MeasureUnit.StrIn), null, null, 72F / 5184F, false),
            new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.CubicFoot, "cu ft", string.Format(CoreLoc.Translated.StrMeasureVolumeFormatDefault, MeasureUnit.StrFt), null, null, 72F / 62208F, false),
            new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.CubicYard, "cu yd", string.Format(CoreLoc.Translated.StrMeasureVolumeFormatDefault, MeasureUnit.StrYd), null, null, 72F / 186624F, false),
            new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.CubicMile, "cu mi", string.Format(CoreLoc.Translated.StrMeasureVolumeFormatDefault, MeasureUnit.StrMi), null, null, 72F / 328458240F, false),
            new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.CubicMillimeter, "cu mm", string.Format(CoreLoc.Translated.StrMeasureVolumeFormatDefault, MeasureUnit.StrMm), null, null, 0.35277778F, false),
            new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.CubicCentimeter, "cu cm", string.Format(CoreLoc.Translated.StrMeasureVolumeFormatDefault, MeasureUnit.StrCm), null, null, 0.035277776F, false),
            new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.CubicMeter, "cu m", string.Format(CoreLoc.Translated.StrMeasureVolumeFormatDefault, MeasureUnit.StrM), null, null, 0.00035277777F, false),
            new MeasureUnitItemKnown(MeasureUnitItemKnownEnu.CubicKilometer, "cu km", string.Format(CoreLoc.Translated.StrMeasureVolumeFormatDefault, MeasureUnit.StrKm), null, null, 3.5277776e-07F, false),
        };

        #endregion
        /// <summary>
        /// Returns a measuring unit given its culture invariant unit name
        /// </summary>
        /// <param name="unit">The unit.</param>
        /// <returns>MeasureUnitItemKnown.</returns>
        public static MeasureUnitItemKnown UnitFromCulturallyInvariantString( string unit )
        {
            // Linear scan with ordinal, case-sensitive string equality. It returns null when no
            // entry matches, a null key included, and if two entries ever shared a key the first
            // one in the list would win. For example "ft'" finds FootTick while "FT" finds
            // nothing.
            return s_units.FirstOrDefault(i => i.m_sCultureInvariantUnit == unit);
        }

        /// <summary>
        /// Returns a measuring unit given its enumeration value
        /// </summary>
        /// <param name="unit">The unit.</param>
        /// <returns>MeasureUnitItemKnown.</returns>
        public static MeasureUnitItemKnown UnitFromEnum( MeasureUnitItemKnownEnu unit )
        {
            // Same linear scan over the enum field; a value with no catalogue entry yields null,
            // so callers must check the result before using it.
            return s_units.FirstOrDefault(i => i.m_eUnit == unit);
        }

        #region Constructor Methods
        /// <summary>
		/// Initializes a new instance of the <see cref="MeasureUnitItemKnown"/> class.
		/// </summary>
		/// <param name="unit">The unit.</param>
		/// <param name="invariantUnit">The invariant unit.</param>
		/// <param name="displayUnit">The display unit.</param>
		/// <param name="stringUnit">The string unit.</param>
		/// <param name="stringUnitAlt">The string unit alt.</param>
		/// <param name="conversion">The conversion.</param>
		/// <param name="fraction">if set to <c>true</c> [fraction].</param>
        public MeasureUnitItemKnown(MeasureUnitItemKnownEnu unit, string invariantUnit, string displayUnit, string stringUnit, string stringUnitAlt, float conversion, bool fraction)
        {
            m_eUnit = unit;
            m_sCultureInvariantUnit = invariantUnit;
            m_sDisplayUnit = displayUnit;
            // First link of a fallback chain: a null unit string takes the display string, so this
            // must run after the display field is set.
            m_sUnit = stringUnit == null ? m_sDisplayUnit : stringUnit;
            // A null alternate takes the resolved unit string, not the raw argument, so it depends
            // on the line above. Inch passes both nulls and ends with display, unit and alternate
            // all equal. InchTick keeps the double-quote mark as its unit and MeasureUnit.StrIn as
            // its alternate. Tsubo passes only a unit string, so its alternate equals that unit
            // string.
            m_sUnitAlternate = stringUnitAlt == null ? m_sUnit : stringUnitAlt;
            // Only the two tick entries in the catalogue, InchTick and FootTick, pass true for the
            // fraction flag.
            m_fConversion = conversion;
            m_bFraction = fraction;
        }
        #endregion

        /// <summary>
        /// Gets the display unit.
        /// </summary>
        /// <value>The display unit.</value>
        public override string DisplayUnit
        {
            get { return m_sDisplayUnit; }
        }

        /// <summary>
        /// Gets the culture invariant unit.
        /// </summary>
        /// <value>The culture invariant unit.</value>
        public override string CultureInvariantUnit
        {
            // This is the key UnitFromCulturallyInvariantString compares against, so changing an
            // entry's invariant string changes which lookups find it.
            get { return m_sCultureInvariantUnit; }
        }

        /// <summary>
		/// Gets the unit.
		/// </summary>
		/// <value>The unit.</value>
		public override string Unit
        {
            get { return m_sUnit; }
        }

        /// <summary>
		/// Gets the unit alternate.
		/// </summary>
		/// <value>The unit alternate.</value>
		public override string UnitAlternate
        {
            get { return m_sUnitAlternate; }
        }

        /// <summary>
        /// Gets the unit area.
        /// </summary>
        /// <value>The unit area.</value>
        public override string UnitArea
        {
            get
            {
                // Chosen by the enum value, not by the strings, so only the Foot and FootTick
                // entries get the feet-specific area wording. Every other entry, square and cubic
                // entries included, goes through the default format.
                switch (m_eUnit)
                {
                    case MeasureUnitItemKnownEnu.Foot:
                    case MeasureUnitItemKnownEnu.FootTick:
                        return CoreLoc.Translated.StrMeasureAreaFormatFeet;
                    default:
                        // Formats with the alternate string, so InchTick's area label uses
                        // MeasureUnit.StrIn rather than its tick-mark unit string. The translated
                        // format is read on every call.
                        return string.Format(CoreLoc.Translated.StrMeasureAreaFormatDefault, m_sUnitAlternate);
                }
            }
        }

        /// <summary>
        /// Gets the unit volume.
        /// </summary>
        /// <value>The unit volume.</value>
        public override string UnitVolume
        {
            get
            {
                // No feet special case here: every entry, Foot included, builds its volume label
                // from its alternate string with the default volume format, read afresh on each
                // call.
                return string.Format(CoreLoc.Translated.StrMeasureVolumeFormatDefault, m_sUnitAlternate);
            }
        }
    }
}
