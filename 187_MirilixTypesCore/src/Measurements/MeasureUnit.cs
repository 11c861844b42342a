using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;

namespace Mirilix.Types.Core.Measurements
{
    /// <summary>
    /// Two precisions are equal when their Display text matches. The internal constructor keeps
    /// subclasses inside this assembly.
    /// </summary>
    public abstract class APrecision
    {
        internal APrecision()
        {
        }

        public abstract int Precision { get; }
        public abstract int PrecisionDecimalAlternate { get; }

        public abstract string Display { get; }

        public abstract bool IsFractional { get; }

        public override string ToString()
        {
            return Display;
        }

        public override bool Equals(object obj)
        {
            return obj is APrecision i
                && Equals(i);
        }

        public bool Equals(APrecision other)
        {
            return ToString() == other?.ToString();
        }

        public override int GetHashCode()
        {
            return Display.GetHashCode();
        }
    }

    /// <summary>
    /// An ordered chain of units sharing one precision. Earlier items print whole counts, and the
    /// last item prints the remainder.
    /// </summary>
    public sealed class MeasureUnit : IEnumerable<AMeasureUnitItem>
    {
        #region Constants / Statics

        // This is the units string for a count measurement.
        private const string COUNT = "Count";

        [Localizable(false)] public static string StrIn => CoreLoc.Translated.StrIn;

        [Localizable(false)] public static string StrFt => CoreLoc.Regional.UnitsFt;

        [Localizable(false)] public static string StrInTick => CoreLoc.Regional.UnitsInFraction;

        [Localizable(false)] public static string StrFtTick => CoreLoc.Translated.UnitsFtFraction;

        [Localizable(false)] public static string StrYd => CoreLoc.Translated.UnitsYd;

        [Localizable(false)] public static string StrMi => CoreLoc.Regional.UnitsMi;

        // Metric units
        [Localizable(false)] public static string StrMm => CoreLoc.Regional.StrMm;

        [Localizable(false)] public static string StrCm => CoreLoc.Translated.strCM;

        [Localizable(false)] public static string StrM => CoreLoc.Regional.UnitsM;

        [Localizable(false)] public static string StrKm => CoreLoc.Regional.UnitsKm;

        // Area units
        [Localizable(false)] public static string StrAcre => CoreLoc.Translated.UnitsAcre;

        [Localizable(false)] public static string StrHectare => CoreLoc.Regional.UnitsHectare;

        // East Asia units
        [Localizable(false)] public static string StrTsubo => CoreLoc.Regional.UnitsTsuboKanji;

        // Translated to Roman letters
        [Localizable(false)] public static string StrTsuboRoman => CoreLoc.Regional.UnitsTsubo;

        #endregion

        #region Fields

        private List<AMeasureUnitItem> m_oMeasureUnits; // 13.1234-5 ft
        private int m_iDefaultPrecisionIndex;

        #endregion

        #region Constructors

        /// <summary>
        /// The unit list is shared, not copied, so Add on either instance changes both.
        /// </summary>
        public MeasureUnit(MeasureUnit source)
        {
            m_oMeasureUnits = source.m_oMeasureUnits;
            m_iDefaultPrecisionIndex = source.m_iDefaultPrecisionIndex;
            Precision = source.Precision;
        }

        /// <summary>
        /// Precision stays null here, unlike the APrecision overloads, which leave
        /// DefaultPrecisionIndex at 0.
        /// </summary>
        public MeasureUnit(int pDefaultPrecisionIndex)
        {
            m_oMeasureUnits = new List<AMeasureUnitItem>();
            m_iDefaultPrecisionIndex = pDefaultPrecisionIndex;
        }

        public MeasureUnit(AMeasureUnitItem pMeasureItem, int pDefaultPrecisionIndex)
        {
            m_oMeasureUnits = new List<AMeasureUnitItem>();
            Add(pMeasureItem);
            m_iDefaultPrecisionIndex = pDefaultPrecisionIndex;
        }

        public MeasureUnit(APrecision pPrecision)
        {
            m_oMeasureUnits = new List<AMeasureUnitItem>();
            Precision = pPrecision;
        }

        public MeasureUnit(AMeasureUnitItem pMeasureItem, APrecision pPrecision)
            : this(pPrecision)
        {
            Add(pMeasureItem);
        }

        #endregion //Constructors

        #region Properties

        /// <summary>
        /// Throws when no unit has been added. LastMeasureUnit does the same.
        /// </summary>
        public AMeasureUnitItem FirstMeasureUnit => m_oMeasureUnits[0];

        public AMeasureUnitItem LastMeasureUnit => m_oMeasureUnits[m_oMeasureUnits.Count - 1];

        public int DefaultPrecisionIndex => m_iDefaultPrecisionIndex;

        /// <summary>
        /// When combining multiple MeasureUnitItems into one MeasureUnit, they should all have the same precision.  They might
        /// have different units (like feet and inches), so the precision is held in this class, not the MeasureUnitItem
        /// </summary>
        /// <value>The precision.</value>
        public APrecision Precision
        { get; set; }

        #endregion //Properties

        #region Methods

        public void Add(AMeasureUnitItem pMeasureItem)
        {
            m_oMeasureUnits.Add(pMeasureItem);
        }

        public int Count
        {
            get
            {
                if (m_oMeasureUnits == null)
                {
                    return 0;
                }

                return m_oMeasureUnits.Count;
            }
        }

        public AMeasureUnitItem this[int pIndex] => m_oMeasureUnits[pIndex];
        /// <summary>
        /// True for any two-unit chain. The units themselves are not checked.
        /// </summary>
        public bool IsFootAndInch => Count == 2;

        IEnumerator<AMeasureUnitItem> IEnumerable<AMeasureUnitItem>.GetEnumerator()
        {
            foreach (var n in m_oMeasureUnits)
            {
                yield return n;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (var n in m_oMeasureUnits)
            {
                yield return n;
            }
        }

        #endregion //Methods

        #region Overridden Methods

        /// <summary>
        /// 13.5 ft 1/2 in
        /// </summary>
        public override string ToString()
        {
            // Labels are joined with single spaces; an empty chain gives an empty string.
            var sb = new StringBuilder();

            for (var i = 0; i < m_oMeasureUnits.Count; i++)
            {
                var measureUnitItem = m_oMeasureUnits[i];
                sb.Append(measureUnitItem.DisplayUnit);

                if (i < m_oMeasureUnits.Count - 1)
                {
                    sb.Append(' ');
                }
            }

            return sb.ToString();
        }

        public string ToStringCultureInvariant()
        {
            var sb = new StringBuilder();

            for (var i = 0; i < m_oMeasureUnits.Count; i++)
            {
                var measureUnitItem = m_oMeasureUnits[i];
                sb.Append(measureUnitItem.CultureInvariantUnit);

                if (i < m_oMeasureUnits.Count - 1)
                {
                    sb.Append(' ');
                }
            }

            return sb.ToString();
        }

        #endregion

        #region Useful Methods

        /// <summary>
        /// This function will produce the format string that shows in the measurement completed balloons.
        /// </summary>
        /// <param name="pValue">The value.</param>
        /// <param name="pPrecision">The precision.</param>
        public string Format(float pValue, int pPrecision, bool appendZeros = true)
        {
            var fConversion = 1.0f;

            // pPrecision is the denominator for fractional units (16 gives sixteenths) and a power
            // of ten for decimal ones (100 gives 2 places). It must be positive, because the
            // fraction step takes a remainder by it.
            var stReturn = new StringBuilder();

            // The sign is written once, at the front, and only the magnitude passes through the
            // unit chain.
            if (pValue < 0)
            {
                stReturn.Append('-');
                pValue *= -1;
            }
            // With no units, only the sign (or nothing) is returned.
            var iCnt = m_oMeasureUnits.Count;
            for (var i = 0; i < iCnt; i++)
            {
                var unitItem = m_oMeasureUnits[i];

                //Last unit
                if (i == iCnt - 1)
                {
                    // For a single unit fConversion is still 1, so the value is used as passed.
                    pValue *= fConversion;

                    var strValue = new StringBuilder();
                    if (unitItem.Fraction)
                    {
                        double wholeValue = pValue;
                        double denominator = pPrecision;
                        // This is the fractional part in precision steps, rounded. With 2.53 at
                        // 16: 40.48 % 16 = 8.48, which rounds to 8, and dividing by the gcd of 8
                        // gives 1/2, so the result prints 2 1/2.
                        double numerator = Math.Round(wholeValue * denominator % denominator);
                        var gcd = BBMath.Gcd(numerator, denominator);
                        numerator /= gcd;
                        denominator /= gcd;

                        //If we divided evenly throw away any fractional, due to rounding errors.
                        if (numerator == denominator)
                        {
                            numerator = 0;
                            denominator = 0;
                            wholeValue++;
                        }

                        //truncated whole value
                        wholeValue = Math.Truncate(wholeValue);
                        // A value that rounds below one step, such as 0.01 at 16, prints as 0.
                        if (wholeValue > 0)
                        {
                            strValue.AppendFormat("{0:#,0}", wholeValue);

                            //Suppressed the < 1/2 getting printed as zero.
                            if (numerator > 0)
                            {
                                strValue.AppendFormat(" {0:0}/{1:0}", numerator, denominator);
                            }
                        }
                        //value < 1 whole unit
                        else if (numerator > 0)
                        {
                            strValue.AppendFormat("{0:0}/{1:0}", numerator, denominator);
                        }
                        //0 unless we did not include lowest measure unit
                        else
                        {
                            strValue.Append('0');
                        }
                    }
                    else
                    {
                        if (appendZeros)
                        {
                            var sbPrecision = new StringBuilder();

                            sbPrecision.Append("{0:N");
                            //compute the number of digits after the decimal
                            
                            float digits = 0;

                            // Counts the divisions by ten: 100 gives 2 places and 1000 gives 3. A
                            // non-power of ten such as 16 gives 1.
                            while (pPrecision > 1)
                            {
                                digits++;
                                pPrecision /= 10;
                            }

                            sbPrecision.Append(digits.ToString());
                            sbPrecision.Append('}');

                            // N keeps trailing zeros and uses the current culture's separators.
                            strValue.AppendFormat(sbPrecision.ToString(), pValue);
                       }
                       else
                        {
                            var digits = 0;
                            while (pPrecision > 1)
                            {
                                digits++;
                                pPrecision /= 10;
                            }
                            // # drops trailing zeros, so 1.50 at precision 100 prints as 1.5.
                            var format = "{0:#,0." + new string('#', digits) + "}";
                            strValue.AppendFormat(format, pValue);
                        }
                    }

                    stReturn.Append(strValue);

                    //The degrees symbol, for example, doesn't need a space before it.
                    if (iCnt == 1 && unitItem.Unit != "\"")
                    {
                        stReturn.Append(' ');
                    }

                    stReturn.Append(unitItem.Unit);
                }
                //Not last unit
                else
                {
                    pValue *= fConversion;

                    //Its a chained conversion to get us from one unit to another
                    fConversion = m_oMeasureUnits[i + 1].Conversion / unitItem.Conversion;

                    //The whole value is the number that is going to be printed 
                    //Example: 13 ft 1/2 => 13
                    double wholeUnits = Math.Truncate(pValue);

                    //Now set the pValue to the decimal part that is left that will be converted and printed in the next unit type.
                    var remainder = pValue - wholeUnits;

                    // Float noise smaller than 0.0001 would otherwise carry into the next unit as
                    // a tiny fraction.
                    if (BBMath.Equals(remainder, 0d, 0.0001))
                    {
                        pValue = 0;
                    }
                    else
                    {

                        pValue = (float)remainder;
                    }

                    //if the next unit is fractional we need to make sure we are selecting the correct value to show for decimal.  Here we take our decimal value and see if it qualifies to be a whole number respecting our pPrecision.

                    if (m_oMeasureUnits[i + 1].Fraction)
                    {
                        // 1.3 32nds should be 1.33333 32nds
                        // 0.99 32nds should be 1 32nds
                        double nextUnitValue = pValue * fConversion;
                        double precision = pPrecision;
                        // Rolls a next-unit value that would round to a full unit up into this
                        // unit. With ratio 12 and precision 16, 1.999 prints 2 then 0 rather than
                        // 1 then 12.
                        if (Math.Round(nextUnitValue * precision % precision) == precision)
                        {
                            nextUnitValue++;

                            //if we ever rolled over then we need to walk this up to take up whole unit space.  We use subtraction to make sure we are not incorrectly rounding.
                            while (nextUnitValue >= fConversion)
                            {
                                wholeUnits++;
                                nextUnitValue -= fConversion;
                            }

                            nextUnitValue = (float)Math.Truncate(nextUnitValue);
                            pValue = (float)(nextUnitValue / fConversion);
                        }
                    }

                    // Whole counts are grouped using the current culture.
                    stReturn.AppendFormat("{0:#,0}", wholeUnits);
                    stReturn.Append(unitItem.Unit);
                    stReturn.Append('-');
                }
            }

            //Change non-breaking spaces to normal spaces.
            stReturn.Replace((char)0xA0, ' ');

            return stReturn.ToString();
        }

        /// <summary>
        /// Formats the measure unit.
        /// </summary>
        /// <param name="unit">The unit.</param>
        /// <returns></returns>
        public static string FormatMeasureUnit(string unit)
        {
            var retval = unit;

            if (unit == COUNT)
            {
                retval = CoreLoc.Translated.StrCountNoun;
            }
            else
            {
                var foundUnit = MeasureUnitItemKnown.UnitFromCulturallyInvariantString(FtInToFt(unit));
                if (foundUnit != null)
                {
                    retval = StripUnitTickmarks(foundUnit.DisplayUnit);
                }
            }

            return retval;
        }

        /// <summary>
        /// An ft-in unit is still feet, so we map it to ft.
        /// </summary>
        private static string FtInToFt(string unit)
        {
            if (unit == "ft' in\"")
            {
                return "ft'";
            }

            return unit;
        }

        private static string StripUnitTickmarks(string unit)
        {
            // Anything beginning with ft', including the combined ft-in label, becomes ft.
            if (unit.StartsWith("ft'"))
            {
                return "ft";
            }
            if (unit == "in\"")
            {
                return "in";
            }

            return unit;
        }


        /// <summary>
        /// In some cases we consider the calibration strings to be compatible, such as ft vs ft'
        /// </summary>
        /// <param name="pUnit1">The punit1.</param>
        /// <param name="pUnit2">The punit2.</param>
        /// <returns></returns>
        public static bool CompareUnits(string pUnit1, string pUnit2)
        {
            // Two nulls count as equal. Any two labels beginning with "ft" (ft, ft', ft-in) match
            // each other.
            if (pUnit1 == pUnit2)
            {
                return true;
            }

            if (pUnit1 != null && pUnit2 != null
                               && pUnit1.Length >= 2 && pUnit2.Length >= 2
                               && pUnit1.Substring(0, 2) == "ft"
                               && pUnit2.Substring(0, 2) == "ft")
            {
                return true;
            }

            return false;
        }

        #endregion

        #region IEquatable<Measure> Members

        /// <summary>
        /// Units are compared position by position, so order matters. Precision and
        /// DefaultPrecisionIndex are not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is MeasureUnit pMeasureUnit)
            {
                if (pMeasureUnit.Count != Count)
                {
                    return false;
                }

                for (var i = 0; i < pMeasureUnit.Count; i++)
                {
                    var mine = m_oMeasureUnits[i];
                    var his = pMeasureUnit.m_oMeasureUnits[i];

                    //also checking for fraction because decimal (12.33 in) and fractional (12 in 17/32)
                    //are represented the same (1 piece of MeasurementUnitItem in List) but the checkbox that 
                    //governs wether the specific value is to be displayed as fraction or decimal is represented
                    //in the unitItem itself.
                    if (mine.DisplayUnit != his.DisplayUnit || mine.Fraction != his.Fraction || Math.Abs(mine.Conversion - his.Conversion) > float.Epsilon)
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        #endregion

        /// <summary>
        /// This hashes the same three fields Equals compares. Fraction is settable, so flipping it
        /// changes the hash.
        /// </summary>
        public override int GetHashCode()
        {
            var hash = 13;
            for (var i = 0; i < Count; i++)
            {
                var unit = m_oMeasureUnits[i];
                hash = (hash * 397) ^ unit.DisplayUnit.GetHashCode();
                hash = (hash * 397) ^ unit.Conversion.GetHashCode();
                hash = (hash * 397) ^ unit.Fraction.GetHashCode();
            }
            return hash;
        }
    }
}
