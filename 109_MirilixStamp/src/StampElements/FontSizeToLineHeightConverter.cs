/*
 * Converts a font size into a line height 1.15 times as large, for one-way WPF bindings only.
 */
using System;
using System.Windows.Data;

namespace Mirilix.Stamp.StampElements
{
	public class FontSizeToLineHeightConverter : IValueConverter
	{
		public object Convert( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
		{
			// Throws unless value is a boxed Double; for example, 12.0 gives 13.8.
			Double nValue = ( Double )value;
			return( nValue * 1.15 );
		}

		public object ConvertBack( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
		{
			throw new NotSupportedException();
		}
	}
}
