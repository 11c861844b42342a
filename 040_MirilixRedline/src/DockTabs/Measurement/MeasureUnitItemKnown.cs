/*
 * Describes one fixed length unit, chosen from a closed set of inch, foot, yard, mile and metric
 * options, for the measurement display. The constructor stores the chosen enum value and fills in
 * every symbol string and the inherited conversion factor and fraction flag in one switch. The
 * overridden properties then only return those cached strings, except the area and volume labels,
 * which are built from the alternate symbol on each call. The two "Tick" variants share their base
 * unit's factor but show a quote mark as the unit and set the fraction flag.
 */
using Mirilix.Redline.Properties;
using DradeZa.Measurement;

namespace Mirilix.Redline.DockTabs.Measurement
{
    /// <summary>
    /// The MeasureUnitItemKnown enumerated type enumerates all known items for the MeasureUnitItemKnown class.
    /// </summary>
    public enum MeasureUnitItemKnownEnu
    {
        /// <summary>0: Display in Inch</summary>
        Inch,
        /// <summary>1: Display in Inch Tick (Fractional)</summary>
        InchTick,
        /// <summary>2: Display in Foot</summary>
        Foot,
        /// <summary>3: Display in Foot Tick (Fractional)</summary>
        FootTick,
        /// <summary>4: Display in Yard</summary>
        Yard,
        /// <summary>5: Display in Mile</summary>
        Mile,
        /// <summary>6: Display in Millimeter</summary>
        Millimeter,
        /// <summary>7: Display in Centimeter</summary>
        Centimeter,
        /// <summary>8: Display in Meter</summary>
        Meter,
        /// <summary>9: Display in Kilometer</summary>
        Kilometer
    }
    
    /// <summary>
    /// The MeasureUnitItemKnown class represents well-known units such as Inch, Foot, Meter, and so on.
    /// </summary>
    public class MeasureUnitItemKnown : AMeasureUnitItem
    {
        /// <summary>
        /// These strings are set once by makeDisplayUnit and never changed afterward. They stay
        /// null for a unit that no switch case handles.
        /// </summary>
        private MeasureUnitItemKnownEnu m_eDisplayUnit;
        private string m_sDisplayUnit;
        private string m_sCultureInvariantUnit;
        private string m_sUnit;
        private string m_sUnitAlternate;

        /// <summary>
        /// The unit cannot change after construction, so every property reflects the value passed
        /// in here.
        /// </summary>
        public MeasureUnitItemKnown(MeasureUnitItemKnownEnu pUnit) {
            m_eDisplayUnit = pUnit;
            makeDisplayUnit();
        }

        /// <summary>
        /// This method populates this item with additional knowledge.
        /// </summary>
        private void makeDisplayUnit() {
            switch(m_eDisplayUnit) {
            // This case is reached only by an integer cast to the enum that names none of its ten
            // members. It leaves all four strings null, and the inherited factor and fraction flag
            // keep whatever values the base class gave them.
            default:
                break;
            case MeasureUnitItemKnownEnu.Inch:
                m_sDisplayUnit = PDF.Measurement.Measure.StrIn;
                m_sCultureInvariantUnit = "in";
                m_sUnit = PDF.Measurement.Measure.StrIn;
                m_sUnitAlternate = PDF.Measurement.Measure.StrIn;
                // The factors are related by exact ratios. Foot is the inch factor divided by 12
                // (1/864), yard divides the foot factor by 3 (1/2592), and mile divides the yard
                // factor by 1760, which gives about 2.192e-07.
                m_fConversion = 1.0f / 72.0f;
                m_bFraction = false;
                break;
            case MeasureUnitItemKnownEnu.InchTick:
                m_sDisplayUnit = PDF.Measurement.Measure.StrInTick;
                m_sCultureInvariantUnit = "in\"";
                // The unit shown is the bare double quote, while UnitAlternate keeps the plain
                // inch symbol. This lets area and volume labels read "sq" or "cu" followed by the
                // inch symbol rather than a quote mark.
                m_sUnit = "\"";
                m_sUnitAlternate = PDF.Measurement.Measure.StrIn;
                m_fConversion = 1.0f / 72.0f;
                m_bFraction = true;
                break;
            case MeasureUnitItemKnownEnu.Foot:
                m_sDisplayUnit = PDF.Measurement.Measure.StrFt;
                m_sCultureInvariantUnit = "ft";
                m_sUnit = PDF.Measurement.Measure.StrFt;
                m_sUnitAlternate = PDF.Measurement.Measure.StrFt;
                m_fConversion = 1.0f / 864.0f;
                m_bFraction = false;
                break;
            case MeasureUnitItemKnownEnu.FootTick:
                m_sDisplayUnit = PDF.Measurement.Measure.StrFtTick;
                m_sCultureInvariantUnit = "ft'";
                // The foot-tick unit shows a single quote mark. Its factor and alternate symbol
                // match the plain Foot case, so only the displayed form and the fraction flag
                // differ.
                m_sUnit = "'";
                m_sUnitAlternate = PDF.Measurement.Measure.StrFt;
                m_fConversion = 1.0f / 864.0f;
                m_bFraction = true;
                break;
            case MeasureUnitItemKnownEnu.Yard:
                m_sDisplayUnit = PDF.Measurement.Measure.StrYd;
                m_sCultureInvariantUnit = "yd";
                m_sUnit = PDF.Measurement.Measure.StrYd;
                m_sUnitAlternate = PDF.Measurement.Measure.StrYd;
                m_fConversion = 1.0f / 2592.0f;
                m_bFraction = false;
                break;
            case MeasureUnitItemKnownEnu.Mile:
                m_sDisplayUnit = PDF.Measurement.Measure.StrMi;
                m_sCultureInvariantUnit = "mi";
                m_sUnit = PDF.Measurement.Measure.StrMi;
                m_sUnitAlternate = PDF.Measurement.Measure.StrMi;
                m_fConversion = 2.1920594e-07f;
                m_bFraction = false;
                break;
            case MeasureUnitItemKnownEnu.Millimeter:
                m_sDisplayUnit = PDF.Measurement.Measure.StrMm;
                m_sCultureInvariantUnit = "mm";
                m_sUnit = PDF.Measurement.Measure.StrMm;
                m_sUnitAlternate = PDF.Measurement.Measure.StrMm;
                // The millimetre factor is the inch factor times 25.4 (25.4 / 72 ≈ 0.35278). The
                // centimetre factor is a tenth of that, the metre factor a hundredth of the
                // centimetre factor, and the kilometre factor a thousandth of the metre factor.
                m_fConversion = 0.35277778f;
                m_bFraction = false;
                break;
            case MeasureUnitItemKnownEnu.Centimeter:
                m_sDisplayUnit = PDF.Measurement.Measure.StrCm;
                m_sCultureInvariantUnit = "cm";
                m_sUnit = PDF.Measurement.Measure.StrCm;
                m_sUnitAlternate = PDF.Measurement.Measure.StrCm;
                m_fConversion = 0.035277776f;
                m_bFraction = false;
                break;
            case MeasureUnitItemKnownEnu.Meter:
                m_sDisplayUnit = PDF.Measurement.Measure.StrM;
                m_sCultureInvariantUnit = "m";
                m_sUnit = PDF.Measurement.Measure.StrM;
                m_sUnitAlternate = PDF.Measurement.Measure.StrM;
                m_fConversion = 0.00035277777f;
                m_bFraction = false;
                break;
            case MeasureUnitItemKnownEnu.Kilometer:
                m_sDisplayUnit = PDF.Measurement.Measure.StrKm;
                m_sCultureInvariantUnit = "km";
                m_sUnit = PDF.Measurement.Measure.StrKm;
                m_sUnitAlternate = PDF.Measurement.Measure.StrKm;
                m_fConversion = 3.5277776e-07f;
                m_bFraction = false;
                break;
            }
        }


        // *****
        // Properties
        // *****

        public override string DisplayUnit {
            get {
                return m_sDisplayUnit;
            }
        }

        public override string CultureInvariantUnit {
            get {
                return m_sCultureInvariantUnit;
            }
        }
        
        public override string Unit {
            get {
                return m_sUnit;
            }
        }

        public override string UnitAlternate {
            get {
                return m_sUnitAlternate;
            }
        }

        public override string UnitArea {
            get {
                // Foot and FootTick both give the fixed label "sf". Every other unit gives "sq "
                // followed by its alternate symbol, so InchTick yields "sq " plus the inch symbol
                // rather than a quote mark.
                switch(m_eDisplayUnit) {
                case MeasureUnitItemKnownEnu.Foot:
                case MeasureUnitItemKnownEnu.FootTick:
                    return "sf";
                default:
                    return "sq " + m_sUnitAlternate;
                }
            }
        }

        public override string UnitVolume {
            get {
                // Unlike UnitArea, feet have no special case here, so the volume label is always
                // "cu " followed by the alternate symbol.
                return "cu " + m_sUnitAlternate;
            }
        }
    }
}
