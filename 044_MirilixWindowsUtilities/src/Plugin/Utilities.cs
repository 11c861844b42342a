using System.Globalization;
using System.Windows.Forms;

namespace Mirilix.Windows.Utilities.Plugin
{
	public class Utilities
	{
        /// <summary>
        /// Stays null if the en-US culture cannot be created. double, float and decimal values
        /// then format with the current culture.
        /// </summary>
        public static NumberFormatInfo NFI;
        static Utilities()
        {
            try { NFI = new CultureInfo("en-US", false).NumberFormat; } catch { }
        }

		/// <summary>
		/// Gives a fixed text form for a value: null becomes an empty string and bool becomes "1"
		/// or "0".
		/// </summary>
		public static string GetString(object value)
		{
			if (value == null)
				return "";

			if (value.GetType() == typeof(bool))
				return ((bool)value) ? "1" : "0";
			// An exact double, float or decimal is formatted with NFI; other types fall through
			// to ToString and use the current culture.
			if (value.GetType() == typeof(double))
				return ((double)value).ToString(NFI);
			if (value.GetType() == typeof(float))
				return ((float)value).ToString(NFI);
			if (value.GetType() == typeof(decimal))
				return ((decimal)value).ToString(NFI);

			return value.ToString();
		}
		
	}
}
