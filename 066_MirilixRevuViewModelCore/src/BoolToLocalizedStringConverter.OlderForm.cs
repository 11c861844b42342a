/*
 * Maps a Boolean to the localized true or false text and back; ConvertBack returns true only for a
 * string equal to the localized true text, so null or any other string gives false.
 */
using System;
using System.Globalization;
using Mirilix.Core.Localization;

namespace Mirilix.Revu.ViewModel.Core
{
	/// <summary>
	/// Object to convert Booleans to Strings.
	/// </summary>
	public class BoolToLocalizedStringConverter
	{
		public object Convert(
			object value,
			Type targetType,
			object parameter,
			CultureInfo culture)
		{
			return (bool) value ? CoreLoc.Translated.StrTrue : CoreLoc.Translated.StrFalse;
		}

		public object ConvertBack(
			object value,
			Type targetType,
			object parameter,
			CultureInfo culture)
		{
			return (string) value == CoreLoc.Translated.StrTrue;
		}
	}
}
