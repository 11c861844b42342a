/*
 * Maps a bool to a localized true or false string for display, and back again.
 */
using System;
using System.Globalization;
using Mirilix.Core.Localization;

namespace Mirilix.Revu.ViewModel.Core
{
	public class BoolToLocalizedStringConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return (!(bool)value) ? CoreLoc.Translated.StrFalse : CoreLoc.Translated.StrTrue;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Any text other than the localized true string gives false.
			return (string)value == CoreLoc.Translated.StrTrue;
		}
	}
}
