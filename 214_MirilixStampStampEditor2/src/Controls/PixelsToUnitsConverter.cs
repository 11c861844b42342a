/*
 * Converts between pixel lengths and centimeters or inches for binding, at a fixed 72 pixels per
 * inch chosen by the Units property. For example, 144 pixels is 2 inches or 5.08 cm, and
 * ConvertBack applies the inverse formula. Any other unit passes the number through unchanged, and
 * the value must be a boxed double.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Mirilix.Stamp.StampEditor2.Controls
{
    public class PixelsToUnitsConverter : IValueConverter
    {
        private const double cmPerInch = 2.54;

        private UnitsEnum m_eUnits;
        public UnitsEnum Units
        {
            get { return m_eUnits; }
            set { m_eUnits = value; }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double pixels = (double)value;

            switch (m_eUnits)
            {
                case UnitsEnum.cm:
                    {
                        return (pixels / Dpi) * cmPerInch;
                    }
                case UnitsEnum.inches:
                    {
                        return pixels / Dpi;
                    }
                default:
                    return pixels;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double unitValue = (double)value;
            switch (m_eUnits)
            {
                case UnitsEnum.cm:
                    {
                        return (unitValue / cmPerInch) * Dpi;
                    }
                case UnitsEnum.inches:
                    {
                        return unitValue * Dpi;
                    }
                default:
                    return unitValue;
            }
        }

        /// <summary>
        /// Fixed at 72 and never changed, so the results do not depend on the screen's real
        /// resolution.
        /// </summary>
        private double Dpi = 72.0;
    }
}
