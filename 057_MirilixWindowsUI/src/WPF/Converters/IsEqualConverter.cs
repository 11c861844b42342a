/*
 * Turns a bound value into a bool that tells whether it equals the converter parameter, and turns
 * true back into that parameter.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Mirilix.Windows.UI.WPF.Converters
{
	/// <summary>
	/// Checks an instance to see if it equals a fixed value.
	/// </summary>
	[Obsolete("Use more generic EqualityConverter instead.")]
	public class IsEqualConverter : IValueConverter
	{
		#region Methods

		public object Convert(object value, Type targetType, object param, CultureInfo culture)
		{
			if (value == null && param != null)
			{
				return false;
			}

			// A null value with a null parameter gives true. Otherwise Equals decides, so 5
			// against "5" is false.
			return value == null || value.Equals(param);
		}

		public object ConvertBack(object value, Type targetType, object param, CultureInfo culture)
		{
			// False leaves the source untouched.
			if (!(bool)value)
			{
				return Binding.DoNothing;
			}

			return param;
		}

		#endregion 
	}
}
