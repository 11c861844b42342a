using System;
using System.Diagnostics;
using System.Globalization;

namespace Mirilix.Core.Utilities
{
	public class Utilities
	{
		public static NumberFormatInfo NFI;

		/// <summary>
		/// en-US formatting keeps '.' as the decimal separator whatever the user's locale. If
		/// creation fails, NFI stays null and number formatting falls back to the current culture.
		/// </summary>
		static Utilities()
		{
			try
			{
				NFI = (new CultureInfo("en-US", false)).NumberFormat;
			}
			catch
			{
				Debug.WriteLine("Error Initializing Utilities Library Object");
			}
		}

		public static string GetString(object value)
		{
			if (value == null)
				return "";

			// Only exact bool, double, float and decimal get special handling; other types go
			// through ToString() with the current culture. Booleans become "1" or "0".
			if (value.GetType() == typeof(bool))
			{
				if ((bool)value)
					return "1";
				else
					return "0";
			}
			else if (value.GetType() == typeof(double))
			{
				return ((double)value).ToString(NFI);
			}
			else if (value.GetType() == typeof(float))
			{
				return ((float)value).ToString(NFI);
			}
			else if (value.GetType() == typeof(decimal))
			{
				return ((decimal)value).ToString(NFI);
			}
			return value.ToString();
		}
	}
}
