/*
 * Binding converter that turns an image path string into its light-theme form through
 * ThemeIdentifier.ToLight. Any non-string value, null included, yields null. ConvertBack throws,
 * so only one-way bindings work.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Mirilix.Core.Image;

namespace Mirilix.Windows.UI.WPF.Converters
{
	public class LightImageConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (!(value is string path))
			{
				return null;
			}

			return ThemeIdentifier.ToLight(path);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
