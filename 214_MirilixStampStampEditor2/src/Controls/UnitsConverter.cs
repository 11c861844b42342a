/*
 * Converts a numeric value between a base measure counted at Dpi units per inch and the unit
 * chosen in Units, for WPF data binding. Convert scales the base value into inches or centimetres,
 * and ConvertBack applies the inverse, so a round trip gives back the input up to rounding.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Mirilix.Stamp.StampEditor2.Controls
{
    class UnitsConverter : IValueConverter
    {
        private const double cmPerInch = 2.54;

        private UnitsEnum m_eUnits = UnitsEnum.Points;
        public UnitsEnum Units
        {
            get { return m_eUnits; }
            set { m_eUnits = value; }
        }

        /// <summary>
        /// Read-only and fixed at 72, so one inch is always 72 base units.
        /// </summary>
        private double m_dDpi = 72;
        public double Dpi { get { return m_dDpi; } }

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double dResult = 0;

            double dValue = 0;

            // Text that does not parse as a double returns 0 at once, skipping the unit switch.
            if (!double.TryParse(value.ToString(), out dValue)) return 0;

            switch (this.Units)
            {
                case UnitsEnum.Points:
                    dResult = dValue;
                    break;
                case UnitsEnum.Inches:
                    dResult = dValue / this.Dpi;
                    break;
                case UnitsEnum.Centimeters:
                    // Worked example: 144 / 72 = 2 inches, times 2.54 = 5.08 cm.
                    dResult = (dValue / this.Dpi) * cmPerInch;
                    break;
            }

            return dResult;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double dValue = 0;
            double dResult = 0;

            if (!double.TryParse(value.ToString(), out dValue)) return 0;

            switch (this.Units)
            {
                case UnitsEnum.Points:
                    dResult = dValue;
                    break;
                case UnitsEnum.Inches:
                    dResult = dValue * this.Dpi;
                    break;
                case UnitsEnum.Centimeters:
                    // Inverse of the Centimeters case in Convert: 5.08 / 2.54 = 2 inches, times 72
                    // = 144.
                    dResult = (dValue / cmPerInch) * this.Dpi;
                    break;
            }

            return dResult;
        }

        #endregion
    }
}
