using COMInterfaces=Mirilix.COM.Interfaces;
using System.Globalization;

namespace Mirilix.Utilities.Plugin
{

	/// <summary>
	/// Core utilities plugin class
	/// </summary>
	public class Utilities
	{
        /// <summary>
        /// Number format for en-US, used to write output in one fixed culture whatever the machine
        /// locale is.
        /// </summary>
        static public NumberFormatInfo NumberFormat;
		
        /// <summary>
		/// Static constructor
		/// </summary>
		static Utilities()
		{
			// If creating the culture fails, the exception is swallowed and NumberFormat stays
			// null.
			try
			{
                NumberFormat = new CultureInfo("en-US", false).NumberFormat;
			}
			catch
			{ }
		}

        // PDF-11793: Standard ToString method does not use invariant culture
        public static string GetString(object value)
        {
            // Null becomes an empty string, and a bool becomes "1" or "0".
            if (value == null)
                return "";
            if (value.GetType() == typeof(bool))
            {
                if ((bool)value)
                    return "1";
                return "0";
            }
            // Doubles, floats and decimals use the fixed format; other types fall through to
            // ToString in the current culture.
            if (value.GetType() == typeof(double))
            {
                return ((double)value).ToString(NumberFormat);
            }
            if (value.GetType() == typeof(float))
            {
                return ((float)value).ToString(NumberFormat);
            }
            if (value.GetType() == typeof(decimal))
            {
                return ((decimal)value).ToString(NumberFormat);
            }
            return value.ToString();
        }
    }
}
