using System.Globalization;

namespace Mirilix.Core.Utilities.Plugin
{
	public class Utilities
	{
        /// <summary>
        /// Stays null if creating the "en-US" culture fails, and then doubles, floats and decimals
        /// format with the current culture.
        /// </summary>
        public static System.Globalization.NumberFormatInfo NFI;

        static Utilities()
        {
            try
            {
                CultureInfo English = new CultureInfo("en-US", false);
                NFI = English.NumberFormat;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Formats values as text: null gives "", booleans give "1" or "0", doubles, floats and
        /// decimals use en-US number format so the decimal point is always ".".
        /// </summary>
        public static string GetString(object value)
        {
            if(value == null)
                return "";
            if(value.GetType() == typeof(bool))
            {
                return ((bool)value) ? "1" : "0";
            }
            if(value.GetType() == typeof(double))
            {
                return ((double)value).ToString(NFI);
            }
            if(value.GetType() == typeof(float))
            {
                return ((float)value).ToString(NFI);
            }
            if(value.GetType() == typeof(decimal))
            {
                return ((decimal)value).ToString(NFI);
            }
            return value.ToString();
        }
    }
}
