/*
 * Represents lengths in feet and inches and prints them as text such as 3'-6 1/2". Inches holds
 * either whole inches plus a reduced fraction, or a decimal rounded to a 32nd. FootAndInchValue
 * keeps a sign, whole feet and an Inches part. Its NumericValue setter splits a float foot value
 * into these parts, and the getter recombines them.
 */
#region Using Directives

using System;
using Mirilix.Types.Core.Measurements;

#endregion

namespace Mirilix.Core.Application
{
    #region Inches

    // Helper class for simplifying the use of Inch fractions.
    public struct Inches
    {
        int m_nNumerator;
        /// <summary>
        /// Zero marks decimal form, where m_fDecimalInches holds the value; nonzero marks inches
        /// plus numerator over denominator.
        /// </summary>
        int m_nDenominator;
        float m_fDecimalInches;
        int m_nInches;
        string m_sDecimalFormat;

        public bool IsFraction {
            get { return m_nDenominator != 0; }
        }

        public float Value {
            get {
                if (IsFraction)
                    return m_nInches + (float)m_nNumerator / (float)m_nDenominator;
                else
                    return m_fDecimalInches;
            }
        }

        /// <summary>
        /// Does nothing below 12. Otherwise it removes whole feet and returns their count. In
        /// fraction form only whole inches are split, so 27 3/4 returns 2 and keeps 3 3/4; in
        /// decimal form 27.5 returns 2 and keeps 3.5.
        /// </summary>
        public int Normalize() {
            if (Value < 12)
                return 0;
            if (IsFraction)
            {
                int ret = m_nInches / 12;
                m_nInches = m_nInches % 12;
                return ret;
            }
            else
            {
                int ret = (int)m_fDecimalInches / 12;
                m_fDecimalInches = m_fDecimalInches % 12;
                return ret;
            }
        }

        public override string ToString() {
            if (IsFraction)
            {
                return string.Format("{0} {1}/{2}\"", m_nInches, m_nNumerator, m_nDenominator);
            }
            else
            {
                return string.Format(m_sDecimalFormat, m_fDecimalInches);
            }
        }

        /// <summary>
        /// A zero denominator throws before any division. The fraction is reduced by its GCD and
        /// whole inches are carried: 5 and 6/4 becomes 6 1/2. 5 and 8/4 becomes 7 with nothing left
        /// over, so it switches to decimal form.
        /// </summary>
        public Inches(int inches, int numerator, int denominator) {
            m_sDecimalFormat = "{0:0.####}\"";
            
            if (denominator == 0)
                throw new System.DivideByZeroException();

            m_nInches = inches;
            int gcd = FindGcd(numerator, denominator);
            m_nNumerator = numerator / gcd;
            m_nDenominator = denominator / gcd;
            m_fDecimalInches = 0;
            if (m_nNumerator >= m_nDenominator || m_nNumerator == 0)
            {
                m_nInches += m_nNumerator / m_nDenominator;
                m_nNumerator = m_nNumerator % m_nDenominator;
                if (m_nNumerator == 0)
                {
                    m_nDenominator = 0;
                    m_fDecimalInches = m_nInches;
                }
            }
        }

        /// <summary>
        /// Euclid's remainder loop: 6 and 4 leave 2, then 4 and 2 leave 0, so 2 is returned.
        /// </summary>
        private static int FindGcd(int n1, int n2) {
            int tmp = 5;
            while (n2 > 0)
            {
                tmp = n1 % n2;
                if (tmp == 0)
                    return n2;
                n1 = n2;
                n2 = tmp;
            }
            return n1;
        }

        public Inches(float inches, int decimalPrecision = 10000)
        {
            // Rounds to the nearest 32nd whatever the precision: 3.1 becomes 99/32, or 3.09375.
            m_fDecimalInches = (float)Math.Round(inches * 32) / 32;
            
            m_nInches = 0;
            m_nNumerator = 0;
            m_nDenominator = 0;

            // Adds a point for the first digit of the precision and a # for each further digit, so
            // 10000 yields {0:0.####}" and 100 yields {0:0.##}".
            var builder = new System.Text.StringBuilder("{0:0");
            for (var precision = decimalPrecision; precision > 0; precision /= 10)
            {
                if (precision == decimalPrecision)
                {
                    builder.Append(".");
                }
                else
                {
                    builder.Append("#");
                }
            }

            builder.Append("}\"");

            m_sDecimalFormat = builder.ToString();
        }
    }

    #endregion

    #region FootAndInchValue

    public class FootAndInchValue : IMeasurementValue
    {
        public MeasureUnit Unit { get; set; }

        int m_decimalPrecision = 1000;

        public FootAndInchValue(float feet, int decimalPrecision = 10000)
        {
            m_decimalPrecision = decimalPrecision;
            NumericValue = feet;
        }

        public FootAndInchValue(int feet, Inches inches)
        {
            // The sign comes from feet alone and zero feet counts as positive, so the inches only
            // add to the magnitude.
            m_nSign = feet != 0 ? Math.Sign(feet) : 1;
            m_nFeet = Math.Abs(feet);
            m_oInches = inches;
            if (m_oInches.Value >= 12)
            {
                m_nFeet += m_oInches.Normalize();
            }
        }

        /// <summary>
        /// The constructors and setter set this to 1 or -1; the magnitudes live in m_nFeet and
        /// m_oInches.
        /// </summary>
        public int m_nSign;

        public int m_nFeet;

        public Inches m_oInches;

        public float NumericValue {
            get {
                float decimalFeet = m_nFeet + m_oInches.Value / 12;
                return m_nSign * decimalFeet;
            }

            // Splits the absolute value, so -1.5 gives sign -1, 1 foot and 6 inches. If rounding
            // to a 32nd lifts the inches to 12, as for 2.999 feet, Normalize carries one foot to
            // give 3 feet 0 inches.
            set {
                m_nSign = value != 0 ? Math.Sign(value) : 1;
                var decimalFeet = Math.Abs(value);
                m_nFeet = (int)Math.Truncate(decimalFeet);
                var decimalInch = decimalFeet - m_nFeet;
                m_oInches = new Inches(12 * decimalInch, m_decimalPrecision);
                if (m_oInches.Value >= 12)
                {
                    m_nFeet += m_oInches.Normalize();
                }
            }
        }

        public string Text {
            get {
                // The feet value is supposed to have a minus in it, the inches are just a separate part of the value.
                string nFeet = (m_nSign < 0 ? "-" : "") + m_nFeet;
                // The float path always gives decimal inches, so -1.5 feet prints as -1'-6".
                // Fraction text appears only when the Inches value was built from a fraction.
                return string.Format("{0}'-{1}", nFeet, m_oInches.ToString());
            }
        }
    }

    #endregion
}
