/*
 * Builds a fixed description of one measurement unit chosen from MeasureUnitItemKnownEnu and
 * exposes it through the string properties that the AMeasureUnitItem base requires. The
 * constructor stores the enum value and immediately runs InitializeUnit, whose switch fills four
 * label strings plus the inherited conversion factor and fraction flag for that one unit. After
 * construction the getters only read those stored values, except UnitArea and UnitVolume, which
 * build their text on each call from the alternate label. Localized labels come from
 * DradeZa.Measurement.Measure and the application's resource strings, while the culture-invariant
 * key is a literal per unit.
 */
namespace Mirilix.Windows.Tabs.Measurement
{
    /// <summary>
    ///     This class contains all of the measurement unit
    ///     properties of the <seealso cref="MeasureUnitItemKnownEnu" /> unit chosen
    /// </summary>
    public class MeasureUnitItemKnown : AMeasureUnitItem
    {
        /// <summary>
        /// The chosen unit; readonly, so it is set once in the constructor and every later switch
        /// in this class reads the same value.
        /// </summary>
        private readonly MeasureUnitItemKnownEnu m_eUnit;
        /// <summary>
        /// Label shown to the user; filled only by InitializeUnit and stays null for an enum value
        /// the switch does not list.
        /// </summary>
        private string m_strDisplayUnit;
        /// <summary>
        /// Literal, non-localized key per unit; every listed unit gets a different key, including
        /// the tick variants, so stored text can name exactly one unit.
        /// </summary>
        private string m_strCultureInvariantUnit;
        /// <summary>
        /// Short unit label; for most units it matches the display label, but the tick units use a
        /// bare quote or apostrophe and Tsubo uses a different Measure string.
        /// </summary>
        private string m_strUnit;
        /// <summary>
        /// Plain label that UnitArea and UnitVolume format into area and volume text; the tick
        /// units point it back at the ordinary inch or foot label.
        /// </summary>
        private string m_strUnitAlternate;

        /// <summary>
        ///     Constructor that takes in a <seealso cref="MeasureUnitItemKnownEnu" /> and setsup the unit with the needed
        ///     information
        /// </summary>
        /// <param name="pUnit"></param>
        public MeasureUnitItemKnown(MeasureUnitItemKnownEnu pUnit)
        {
            // Must be assigned before InitializeUnit runs, because that method switches on this
            // field.
            m_eUnit = pUnit;
            // Fills every label field and the inherited m_fConversion and m_bFraction in one pass,
            // so the object is complete once the constructor returns.
            InitializeUnit();
        }

        /// <summary>
        ///     Helper Method to set all the properties in the unit
        /// </summary>
        private void InitializeUnit()
        {
            // No default branch: an unlisted enum value leaves all four strings null and leaves
            // the inherited fields as the base class set them.
            switch (m_eUnit)
            {
                case MeasureUnitItemKnownEnu.Inch:
                    m_strDisplayUnit = DradeZa.Measurement.Measure.StrIn;
                    // Plain key for inches, kept apart from the "in\"" key used by InchTick.
                    m_strCultureInvariantUnit = "in";
                    m_strUnit = DradeZa.Measurement.Measure.StrIn;
                    m_strUnitAlternate = DradeZa.Measurement.Measure.StrIn;
                    // Each imperial factor is the inch factor divided by a whole count: 864 is 12
                    // times 72, 2592 is 3 times 864, and 4561920 is 1760 times 2592.
                    m_fConversion = 1f / 72f;
                    // m_bFraction is false for every unit except the two tick variants.
                    m_bFraction = false;
                    break;
                case MeasureUnitItemKnownEnu.InchTick:
                    m_strDisplayUnit = DradeZa.Measurement.Measure.StrInTick;
                    // Tick key adds a double quote to "in" so it differs from the plain inch key.
                    m_strCultureInvariantUnit = "in\"";
                    // The short label is only the double-quote mark, while the alternate label
                    // below stays the inch label so derived area and volume text still reads in
                    // inches.
                    m_strUnit = "\"";
                    m_strUnitAlternate = DradeZa.Measurement.Measure.StrIn;
                    m_fConversion = 1f / 72f;
                    // One of only two units, with FootTick, that set the fraction flag.
                    m_bFraction = true;
                    break;
                case MeasureUnitItemKnownEnu.Foot:
                    m_strDisplayUnit = DradeZa.Measurement.Measure.StrFt;
                    m_strCultureInvariantUnit = "ft";
                    m_strUnit = DradeZa.Measurement.Measure.StrFt;
                    m_strUnitAlternate = DradeZa.Measurement.Measure.StrFt;
                    // 1/864 equals the inch factor 1/72 divided by 12.
                    m_fConversion = 1f / 864f;
                    m_bFraction = false;
                    break;
                case MeasureUnitItemKnownEnu.FootTick:
                    m_strDisplayUnit = DradeZa.Measurement.Measure.StrFtTick;
                    // Apostrophe suffix keeps the key distinct from the plain foot key "ft".
                    m_strCultureInvariantUnit = "ft'";
                    // Short label is the apostrophe alone; as with InchTick, the alternate label
                    // keeps the ordinary foot label.
                    m_strUnit = "'";
                    m_strUnitAlternate = DradeZa.Measurement.Measure.StrFt;
                    m_fConversion = 1f / 864f;
                    m_bFraction = true;
                    break;
                case MeasureUnitItemKnownEnu.Yard:
                    m_strDisplayUnit = DradeZa.Measurement.Measure.StrYd;
                    m_strCultureInvariantUnit = "yd";
                    m_strUnit = DradeZa.Measurement.Measure.StrYd;
                    m_strUnitAlternate = DradeZa.Measurement.Measure.StrYd;
                    // 1/2592 equals the foot factor 1/864 divided by 3.
                    m_fConversion = 1f / 2592f;
                    m_bFraction = false;
                    break;
                case MeasureUnitItemKnownEnu.Mile:
                    m_strDisplayUnit = DradeZa.Measurement.Measure.StrMi;
                    m_strCultureInvariantUnit = "mi";
                    m_strUnit = DradeZa.Measurement.Measure.StrMi;
                    m_strUnitAlternate = DradeZa.Measurement.Measure.StrMi;
                    // 1/4561920 equals the yard factor 1/2592 divided by 1760.
                    m_fConversion = 1f / 4561920;
                    m_bFraction = false;
                    break;
                case MeasureUnitItemKnownEnu.Millimeter:
                    m_strDisplayUnit = DradeZa.Measurement.Measure.StrMm;
                    m_strCultureInvariantUnit = "mm";
                    m_strUnit = DradeZa.Measurement.Measure.StrMm;
                    m_strUnitAlternate = DradeZa.Measurement.Measure.StrMm;
                    // Equals 25.4/72 to float precision, so this factor is 25.4 times the inch
                    // factor.
                    m_fConversion = 0.35277778f;
                    m_bFraction = false;
                    break;
                case MeasureUnitItemKnownEnu.Centimeter:
                    m_strDisplayUnit = DradeZa.Measurement.Measure.StrCm;
                    m_strCultureInvariantUnit = "cm";
                    m_strUnit = DradeZa.Measurement.Measure.StrCm;
                    m_strUnitAlternate = DradeZa.Measurement.Measure.StrCm;
                    // One tenth of the millimeter factor.
                    m_fConversion = 0.035277776f;
                    m_bFraction = false;
                    break;
                case MeasureUnitItemKnownEnu.Meter:
                    m_strDisplayUnit = DradeZa.Measurement.Measure.StrM;
                    m_strCultureInvariantUnit = "m";
                    m_strUnit = DradeZa.Measurement.Measure.StrM;
                    m_strUnitAlternate = DradeZa.Measurement.Measure.StrM;
                    // One thousandth of the millimeter factor.
                    m_fConversion = 0.00035277777f;
                    m_bFraction = false;
                    break;
                case MeasureUnitItemKnownEnu.Kilometer:
                    m_strDisplayUnit = DradeZa.Measurement.Measure.StrKm;
                    m_strCultureInvariantUnit = "km";
                    m_strUnit = DradeZa.Measurement.Measure.StrKm;
                    m_strUnitAlternate = DradeZa.Measurement.Measure.StrKm;
                    // One thousandth of the meter factor.
                    m_fConversion = 3.5277776e-07f;
                    m_bFraction = false;
                    break;
                case MeasureUnitItemKnownEnu.SquareInch:
                    // The generic area format wraps the linear label; SquareFoot below is the only
                    // area unit that uses a dedicated resource instead.
                    m_strDisplayUnit = string.Format(Mirilix.Windows.Properties.Resources.StrMeasureAreaFormatDefault,
                        DradeZa.Measurement.Measure.StrIn);
                    m_strCultureInvariantUnit = "sq in";
                    // Short and alternate labels copy the finished area label, so all three
                    // strings match for this unit.
                    m_strUnit = m_strDisplayUnit;
                    m_strUnitAlternate = m_strDisplayUnit;
                    // Area units reuse exactly the factor of their linear base unit, so a change
                    // to a linear factor has to be repeated in the matching area and volume cases.
                    m_fConversion = 1f / 72f;
                    m_bFraction = false;
                    break;
                case MeasureUnitItemKnownEnu.SquareFoot:
                    m_strCultureInvariantUnit = "sf";
                    // Chained assignment runs right to left: the feet area resource goes into the
                    // display label first and then into the short label.
                    m_strUnit = m_strDisplayUnit = Mirilix.Windows.Properties.Resources.StrMeasureAreaFormatFeet;
                    // Same feet area resource that UnitArea returns for Foot and FootTick.
                    m_strUnitAlternate = m_strDisplayUnit;
                    m_fConversion = 1f / 864f;
                    m_bFraction = false;
                    break;
                case MeasureUnitItemKnownEnu.SquareYard:
                    m_strDisplayUnit = string.Format(Mirilix.Windows.Properties.Resources.StrMeasureAreaFormatDefault,
                        DradeZa.Measurement.Measure.StrYd);
                    m_strCultureInvariantUnit = "sq yd";
                    m_strUnit = m_strDisplayUnit;
                    m_strUnitAlternate = m_strDisplayUnit;
                    m_fConversion = 1f / 2592f;
                    m_bFraction = false;
                    break;
                case MeasureUnitItemKnownEnu.SquareMile:
                    m_strDisplayUnit = string.Format(Mirilix.Windows.Properties.Resources.StrMeasureAreaFormatDefault,
                        DradeZa.Measurement.Measure.StrMi);
                    m_strCultureInvariantUnit = "sq mi";
                    m_strUnit = m_strDisplayUnit;
                    m_strUnitAlternate = m_strDisplayUnit;
                    m_fConversion = 1f / 4561920;
                    m_bFraction = false;
                    break;
                case MeasureUnitItemKnownEnu.SquareMillimeter:
                    m_strDisplayUnit = string.Format(Mirilix.Windows.Properties.Resources.StrMeasureAreaFormatDefault,
                        DradeZa.Measurement.Measure.StrMm);
                    m_strCultureInvariantUnit = "sq mm";
                    m_strUnit = m_strDisplayUnit;
                    m_strUnitAlternate = m_strDisplayUnit;
                    m_fConversion = 0.35277778f;
                    m_bFraction = false;
                    break;
                case MeasureUnitItemKnownEnu.SquareCentimeter:
                    m_strDisplayUnit = string.Format(Mirilix.Windows.Properties.Resources.StrMeasureAreaFormatDefault,
                        DradeZa.Measurement.Measure.StrCm);
                    m_strCultureInvariantUnit = "sq cm";
                    m_strUnit = m_strDisplayUnit;
                    m_strUnitAlternate = m_strDisplayUnit;
                    m_fConversion = 0.035277776f;
                    m_bFraction = false;
                    break;
                case MeasureUnitItemKnownEnu.SquareMeter:
                    m_strDisplayUnit = string.Format(Mirilix.Windows.Properties.Resources.StrMeasureAreaFormatDefault,
                        DradeZa.Measurement.Measure.StrM);
                    m_strCultureInvariantUnit = "sq m";
                    m_strUnit = m_strDisplayUnit;
                    m_strUnitAlternate = m_strDisplayUnit;
                    m_fConversion = 0.00035277777f;
                    m_bFraction = false;
                    break;
                case MeasureUnitItemKnownEnu.SquareKilometer:
                    m_strDisplayUnit = string.Format(Mirilix.Windows.Properties.Resources.StrMeasureAreaFormatDefault,
                        DradeZa.Measurement.Measure.StrKm);
                    m_strCultureInvariantUnit = "sq km";
                    m_strUnit = m_strDisplayUnit;
                    m_strUnitAlternate = m_strDisplayUnit;
                    m_fConversion = 3.5277776e-07f;
                    m_bFraction = false;
                    break;
                case MeasureUnitItemKnownEnu.Acre:
                    // One shared Measure string fills all three labels.
                    m_strUnit = m_strDisplayUnit = m_strUnitAlternate = DradeZa.Measurement.Measure.StrAcre;
                    m_strCultureInvariantUnit = "ac";
                    // Listed directly rather than derived from a linear unit's factor.
                    m_fConversion = 5.5455293e-06f;
                    m_bFraction = false;
                    break;
                case MeasureUnitItemKnownEnu.Hectare:
                    m_strUnit = m_strDisplayUnit = m_strUnitAlternate = DradeZa.Measurement.Measure.StrHectare;
                    m_strCultureInvariantUnit = "ha";
                    // One hundredth of the meter factor 0.00035277777, to float precision.
                    m_fConversion = 3.5277778e-06f;
                    m_bFraction = false;
                    break;
                case MeasureUnitItemKnownEnu.Tsubo:
                    // Chain sets all three labels to the romanized label first.
                    m_strUnitAlternate = m_strUnit = m_strDisplayUnit = DradeZa.Measurement.Measure.StrTsuboRoman;
                    // Then overwrites only the short label, so Unit differs from DisplayUnit and
                    // UnitAlternate while those two keep the romanized text.
                    m_strUnit = DradeZa.Measurement.Measure.StrTsubo;
                    m_strCultureInvariantUnit = "tsubo";
                    m_fConversion = 0.00019402798f;
                    m_bFraction = false;
                    break;
                case MeasureUnitItemKnownEnu.CubicInch:
                    // Volume units build one string from the volume format and give it to all
                    // three labels at once.
                    m_strUnitAlternate = m_strUnit = m_strDisplayUnit = string.Format(Mirilix.Windows.Properties.Resources.StrMeasureVolumeFormatDefault,
                        DradeZa.Measurement.Measure.StrIn);
                    m_strCultureInvariantUnit = "cu in";
                    // Same factor as Inch and SquareInch; every cubic case below likewise repeats
                    // its linear unit's factor.
                    m_fConversion = 1f / 72f;
                    m_bFraction = false;
                    break;
                case MeasureUnitItemKnownEnu.CubicFoot:
                    m_strUnitAlternate = m_strUnit = m_strDisplayUnit = string.Format(Mirilix.Windows.Properties.Resources.StrMeasureVolumeFormatDefault,
                        DradeZa.Measurement.Measure.StrFt);
                    m_strCultureInvariantUnit = "cu ft";
                    m_fConversion = 1f / 864f;
                    m_bFraction = false;
                    break;
                case MeasureUnitItemKnownEnu.CubicYard:
                    m_strUnitAlternate = m_strUnit = m_strDisplayUnit = string.Format(Mirilix.Windows.Properties.Resources.StrMeasureVolumeFormatDefault,
                        DradeZa.Measurement.Measure.StrYd);
                    m_strCultureInvariantUnit = "cu yd";
                    m_fConversion = 1f / 2592f;
                    m_bFraction = false;
                    break;
                case MeasureUnitItemKnownEnu.CubicMile:
                    m_strUnitAlternate = m_strUnit = m_strDisplayUnit = string.Format(Mirilix.Windows.Properties.Resources.StrMeasureVolumeFormatDefault,
                        DradeZa.Measurement.Measure.StrMi);
                    m_strCultureInvariantUnit = "cu mi";
                    m_fConversion = 1f / 4561920;
                    m_bFraction = false;
                    break;
                case MeasureUnitItemKnownEnu.CubicMillimeter:
                    m_strUnitAlternate = m_strUnit = m_strDisplayUnit = string.Format(Mirilix.Windows.Properties.Resources.StrMeasureVolumeFormatDefault,
                        DradeZa.Measurement.Measure.StrMm);
                    m_strCultureInvariantUnit = "cu mm";
                    m_fConversion = 0.35277778f;
                    m_bFraction = false;
                    break;
                case MeasureUnitItemKnownEnu.CubicCentimeter:
                    m_strUnitAlternate = m_strUnit = m_strDisplayUnit = string.Format(Mirilix.Windows.Properties.Resources.StrMeasureVolumeFormatDefault,
                        DradeZa.Measurement.Measure.StrCm);
                    m_strCultureInvariantUnit = "cu cm";
                    m_fConversion = 0.035277776f;
                    m_bFraction = false;
                    break;
                case MeasureUnitItemKnownEnu.CubicMeter:
                    m_strUnitAlternate = m_strUnit = m_strDisplayUnit = string.Format(Mirilix.Windows.Properties.Resources.StrMeasureVolumeFormatDefault,
                        DradeZa.Measurement.Measure.StrM);
                    m_strCultureInvariantUnit = "cu m";
                    m_fConversion = 0.00035277777f;
                    m_bFraction = false;
                    break;
                case MeasureUnitItemKnownEnu.CubicKilometer:
                    m_strUnitAlternate = m_strUnit = m_strDisplayUnit = string.Format(Mirilix.Windows.Properties.Resources.StrMeasureVolumeFormatDefault,
                        DradeZa.Measurement.Measure.StrKm);
                    m_strCultureInvariantUnit = "cu km";
                    m_fConversion = 3.5277776e-07f;
                    m_bFraction = false;
                    break;
            }
        }

        /// <summary>
        ///     String used for displaying the measurement to the user. This unit may contain localized characters
        /// </summary>
        public override string DisplayUnit
        {
            // Stored value; no formatting happens here.
            get { return m_strDisplayUnit; }
        }

        /// <summary>
        ///     A string that is culture invariant. Only for use when storing and retrieving but the unit needs to be known
        /// </summary>
        public override string CultureInvariantUnit
        {
            // Returns the literal key set in InitializeUnit, never a resource string.
            get { return m_strCultureInvariantUnit; }
        }

        /// <summary>
        ///     String of the unit
        /// </summary>
        public override string Unit
        {
            // Stored short label; for InchTick and FootTick this is only the quote or apostrophe
            // mark.
            get { return m_strUnit; }
        }

        /// <summary>
        ///     String of the unit alternate
        /// </summary>
        public override string UnitAlternate
        {
            // Stored alternate label, the input that UnitArea and UnitVolume format.
            get { return m_strUnitAlternate; }
        }

        /// <summary>
        ///     Alternate string of the unit for area
        /// </summary>
        public override string UnitArea
        {
            get
            {
                // Built on every call from the current labels rather than stored.
                switch (m_eUnit)
                {
                    case MeasureUnitItemKnownEnu.Foot:
                    case MeasureUnitItemKnownEnu.FootTick:
                        // Both foot kinds return the dedicated feet area resource, the same text
                        // SquareFoot stores as its display label.
                        return Mirilix.Windows.Properties.Resources.StrMeasureAreaFormatFeet;
                    default:
                        // For Yard this formats StrYd, giving the same text SquareYard stores at
                        // construction; for InchTick the alternate is the inch label, so the
                        // result matches SquareInch's display label.
                        return string.Format(Mirilix.Windows.Properties.Resources.StrMeasureAreaFormatDefault, m_strUnitAlternate);
                }
            }
        }

        /// <summary>
        ///     Alternate string of the unit for volume
        /// </summary>
        public override string UnitVolume
        {
            get
            {
                // No unit is special-cased here: Foot and FootTick both give the same text
                // CubicFoot stores as its display label, and InchTick's result matches
                // CubicInch's.
                return string.Format(Mirilix.Windows.Properties.Resources.StrMeasureVolumeFormatDefault, m_strUnitAlternate);
            }
        }
    }
}
